// Stand-in for SpreadsheetGear's colours and data-bar conditional formats (not served), over NPOI's conditional
// formatting. NPOI writes no data-bar border, so the border's type and colour are kept here only.
using System.Linq;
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
