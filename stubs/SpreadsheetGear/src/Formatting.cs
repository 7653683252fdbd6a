// Stand-in for SpreadsheetGear's colours and data-bar conditional formats (not served), over NPOI's conditional
// formatting. NPOI writes no data-bar border, so the border's type and colour are kept here only. Deleted or inserted
// rows and columns move the formats' ranges with them.
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear
{
    public struct Color
    {
        public byte R, G, B;

        public static Color FromArgb(int red, int green, int blue) =>
            new Color { R = (byte)red, G = (byte)green, B = (byte)blue };

        public override string ToString() => R + "," + G + "," + B;
    }

    public enum DataBarBorderType { Solid }
    public enum ConditionValueTypes { Number }

    public interface IFormatConditions
    {
        /// <summary>Removes the conditional formats that overlap the range.</summary>
        void Delete();
        /// <summary>Adds a data bar over the range.</summary>
        IFormatCondition AddDatabar();
    }

    public interface IFormatCondition
    {
        IDatabar Databar { get; }
    }

    public interface IDatabar
    {
        IDataBarBorder BarBorder { get; }
        IConditionValue MinPoint { get; }
        IConditionValue MaxPoint { get; }
    }

    public interface IDataBarBorder
    {
        DataBarBorderType Type { get; set; }
        IColorFormat Color { get; }
    }

    public interface IColorFormat
    {
        ColorSchemeIndex ThemeColor { get; set; }
    }

    public interface IConditionValue
    {
        /// <summary>Sets where the bar starts (MinPoint) or is full (MaxPoint).</summary>
        void Modify(ConditionValueTypes type, object value);
    }

    internal sealed class FormatConditions : IFormatConditions
    {
        private readonly Worksheet owner;
        private readonly CellRangeAddress area;

        internal FormatConditions(Worksheet owner, CellRangeAddress area)
        {
            this.owner = owner;
            this.area = area;
        }

        public void Delete()
        {
            ISheetConditionalFormatting formats = owner.Sheet.SheetConditionalFormatting;
            for (int i = formats.NumConditionalFormattings - 1; i >= 0; i--)
                if (formats.GetConditionalFormattingAt(i).GetFormattingRanges().Any(r => r.Intersects(area)))
                    formats.RemoveConditionalFormatting(i);
        }

        public IFormatCondition AddDatabar()
        {
            ISheetConditionalFormatting formats = owner.Sheet.SheetConditionalFormatting;
            IConditionalFormattingRule rule = formats.CreateConditionalFormattingRule(new XSSFColor(new byte[] { 0x63, 0x8E, 0xC6 }));
            formats.AddConditionalFormatting(new[] { area }, rule);
            return new DataBarCondition(rule.DataBarFormatting);
        }

        /// <summary>Runs shift, which moves the sheet's cells for count rows (or columns) inserted (count &gt; 0) or
        /// deleted (count &lt; 0) at index, and moves the formats' ranges the same way: a range inside the deleted ones
        /// goes, one across them shrinks, one across the inserted ones grows, one reaching the sheet's end keeps
        /// reaching it. NPOI's own shift of the formats fails on a data bar (its rule has no formula), so the formats
        /// are off the sheet while shift runs.</summary>
        internal static void Move(Worksheet owner, bool rows, int index, int count, Action shift)
        {
            CT_Worksheet sheet = ((XSSFSheet)owner.Sheet).GetCTWorksheet();
            List<CT_ConditionalFormatting> formats = sheet.conditionalFormatting;
            sheet.conditionalFormatting = new List<CT_ConditionalFormatting>();
            try
            {
                shift();
            }
            finally
            {
                int end = (rows ? Worksheet.MaxRows : Worksheet.MaxColumns) - 1;
                foreach (CT_ConditionalFormatting format in formats ?? new List<CT_ConditionalFormatting>())
                {
                    var moved = new List<string>();
                    foreach (string reference in format.sqref.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        CellRangeAddress range = CellRangeAddress.ValueOf(reference);
                        int first = rows ? range.FirstRow : range.FirstColumn, last = rows ? range.LastRow : range.LastColumn;
                        if (count > 0)
                        {
                            if (first >= index) first += count;
                            if (last >= index && last < end) last = Math.Min(end, last + count);
                        }
                        else
                        {
                            int after = index - count;
                            if (first >= after) first += count;
                            else if (first > index) first = index;
                            if (last >= after && last < end) last += count;
                            else if (last >= index && last < after) last = index - 1;
                        }
                        if (first > last || first > end) continue;
                        moved.Add((rows ? new CellRangeAddress(first, last, range.FirstColumn, range.LastColumn)
                            : new CellRangeAddress(range.FirstRow, range.LastRow, first, last)).FormatAsString());
                    }
                    format.sqref = string.Join(" ", moved);
                    if (moved.Count > 0) sheet.conditionalFormatting.Add(format);
                }
            }
        }
    }

    internal sealed class DataBarCondition : IFormatCondition, IDatabar, IDataBarBorder, IColorFormat
    {
        private readonly IDataBarFormatting formatting;

        internal DataBarCondition(IDataBarFormatting formatting)
        {
            this.formatting = formatting;
        }

        public IDatabar Databar => this;
        public IDataBarBorder BarBorder => this;
        public IConditionValue MinPoint => new Threshold(formatting.MinThreshold);
        public IConditionValue MaxPoint => new Threshold(formatting.MaxThreshold);
        public DataBarBorderType Type { get; set; }
        public IColorFormat Color => this;
        public ColorSchemeIndex ThemeColor { get; set; }

        private sealed class Threshold : IConditionValue
        {
            private readonly IConditionalFormattingThreshold threshold;

            internal Threshold(IConditionalFormattingThreshold threshold)
            {
                this.threshold = threshold;
            }

            public void Modify(ConditionValueTypes type, object value)
            {
                threshold.RangeType = RangeType.NUMBER;
                threshold.Value = System.Convert.ToDouble(value);
            }
        }
    }
}

namespace SpreadsheetGear.Themes
{
    public enum ColorSchemeIndex { Accent1 }
}
