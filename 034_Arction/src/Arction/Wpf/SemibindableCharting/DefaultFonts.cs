/*
 * Maps each DefaultFontName code to a face name, a size and bold/italic flags, and builds
 * ready-to-use fonts from those values for WPF and for System.Drawing. GetFontProperties holds the
 * single lookup table. GetDefaultWpfFont and GetDefaultNetFont both call it and differ only in how
 * they turn its result into a font object. The WPF path scales and rounds the size, while the
 * System.Drawing path passes the size unchanged and folds the flags into a FontStyle. Nothing is
 * cached or shared, so every call recomputes from the switch.
 */
using System.ComponentModel;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Default fonts.
    /// </summary>
    [Description("Default fonts.")]
    static partial class DefaultFonts
    {
        /// <summary>
        /// Central table behind both font factories; changing a size or flag here changes the
        /// default for both the WPF and the System.Drawing fonts of that code.
        /// </summary>
        internal static void GetFontProperties(DefaultFontName fontCode, out string name, out float sizePx, out bool isBold, out bool isItalic)
        {
            // The flags and face name are set before the switch so each case only has to assign
            // sizePx and whichever flag differs. Together with the default branch, this ensures
            // every out parameter is assigned on every path, as C# requires.
            isBold = false;
            isItalic = false;
            // The face name is the same for every code; only size and style vary per case.
            name = "Microsoft Sans Serif";

            switch (fontCode)
            {
                case DefaultFontName.Annotation3D: sizePx = 13.0f; isBold = true; break;
                case DefaultFontName.AxisTickText: sizePx = 12.0f; break;
                // The explicit isBold = false here and in a few other cases repeats the value set
                // above and has no effect.
                case DefaultFontName.ChartLegend: sizePx = 10.0f; isBold = false; break;
                case DefaultFontName.ChartTitle: sizePx = 14f; isBold = true; break;
                case DefaultFontName.Chart3DTitle: sizePx = 14f; isBold = true; break;
                case DefaultFontName.PointLineSeriesCursorValuePointer: sizePx = 10f; isBold = false; isItalic = true; break;
                case DefaultFontName.PointLineSeriesXAxisCursorValuePointer: sizePx = 10f; isBold = false; isItalic = true; break;
                case DefaultFontName.ValueAxisDefaultTitle: sizePx = 12f; break;
                case DefaultFontName.ValueAxisDefaultTitle3D: sizePx = 10f; break;
                case DefaultFontName.ChartLogoText: sizePx = 10f; isBold = true; break;
                case DefaultFontName.ChartLogoTextSmall: sizePx = 10f; isBold = true; break;
                case DefaultFontName.BasicIndicator: sizePx = 12f; break;
                case DefaultFontName.BasicIndicatorInformation3D: sizePx = 10f; isBold = true; break;
                case DefaultFontName.AmplitudeAxis: sizePx = 12f; break;
                case DefaultFontName.VolumeBarIndicator: sizePx = 10f; break;
                case DefaultFontName.VolumeValueAxis: sizePx = 9f; break;
                case DefaultFontName.AmplitudeValueAxis: sizePx = 9f; break;
                case DefaultFontName.ChartDefaultFontSmall: sizePx = 10f; break;
                case DefaultFontName.DataGridHeaderText: sizePx = 10f; isBold = true; break;
                case DefaultFontName.DataGridCellText: sizePx = 12f; break;
                case DefaultFontName.DragMarker: sizePx = 9f; break;
                case DefaultFontName.CursorGridCellText: sizePx = 12f; break;
                case DefaultFontName.CursorValueTable: sizePx = 10f; break;
                case DefaultFontName.CursorValueTableTitle: sizePx = 10f; break;
                case DefaultFontName.PointLineCursorValuesTableTitle: sizePx = 10f; break;
                case DefaultFontName.PointLineCursorValuesTableTextSeries: sizePx = 10f; break;
                case DefaultFontName.PointLineCursorValuesTableText: sizePx = 10f; break;
                case DefaultFontName.MarkerText: sizePx = 10f; break;
                case DefaultFontName.AnnotationDefault: sizePx = 10f; break;
                case DefaultFontName.TickMarkLabel: sizePx = 12f; break;
                case DefaultFontName.AxisTitle: sizePx = 12f; isBold = true; break;
                case DefaultFontName.CursorValueLabel: sizePx = 10f; isItalic = true; break;
                case DefaultFontName.HorizontalTickMarker: sizePx = 9f; isItalic = true; break;
                case DefaultFontName.VerticalTickMarker: sizePx = 9f; isItalic = true; break;
                case DefaultFontName.PolarCursor: sizePx = 9f; break;
                case DefaultFontName.PolarValueLabel: sizePx = 10f; break;
                case DefaultFontName.GaugeTitle: sizePx = 9f; isBold = true; break;
                case DefaultFontName.GaugeLabel: sizePx = 9f; isBold = true; break;
                case DefaultFontName.GaugeValue: sizePx = 9f; isBold = true; break;
                case DefaultFontName.SmithValueCursor: sizePx = 10f; isBold = true; break;
                case DefaultFontName.SubTitle: sizePx = 11f; isBold = true; break;
                case DefaultFontName.Smithlegend: sizePx = 12f; isBold = true; break;
                case DefaultFontName.LEDText: sizePx = 9f; break;
                case DefaultFontName.ChartDefaultFont: sizePx = 10f; break;
                case DefaultFontName.AxisMinorTickText: sizePx = 9f; break;
                case DefaultFontName.AxisMajorTickText: sizePx = 9f; break;
                case DefaultFontName.LegendBoxSmall: sizePx = 9f; break;
                case DefaultFontName.LegendBoxTitle: sizePx = 12f; break;
                case DefaultFontName.LegendBoxText: sizePx = 10f; break;
                case DefaultFontName.ScaleBreakLabel: sizePx = 9f; break;
                case DefaultFontName.BandLabel: sizePx = 10f; break;
                case DefaultFontName.LineSeriesCursorLabel: sizePx = 9f; break;
                case DefaultFontName.ConstantLineLabel: sizePx = 9f; break;
                case DefaultFontName.StripLabel: sizePx = 9f; break;
                case DefaultFontName.ViewTitle3D: sizePx = 12f; break;
                case DefaultFontName.ViewText3D: sizePx = 10f; break;
                case DefaultFontName.PieTitle: sizePx = 12f; break;
                case DefaultFontName.PieSliceLabel: sizePx = 10f; break;
                case DefaultFontName.DataBreakLabel: sizePx = 9f; break;

                // Any value not listed, including an integer cast to the enum that matches no
                // member, gets size 10 with no bold or italic.
                default: //Unknown font
                    sizePx = 10.0f; break;
            }
        }

        /// <summary>
        /// Produces the WPF font for a code by reading the table and converting the size before
        /// constructing the WpfFont.
        /// </summary>
        internal static WpfFont GetDefaultWpfFont(DefaultFontName name)
        {
            float sizePx;
            string name1;
            bool isBold, isItalic;
            GetFontProperties(name, out name1, out sizePx, out isBold, out isItalic);
            // The size is multiplied by 4/3 and rounded half up, because adding 0.5 and then
            // casting to int truncates positive values. For example, 10 gives 13.83 and becomes
            // 13, 12 gives 16.5 and becomes 16, and 14 gives 19.17 and becomes 19.
            double size = (int)(1.3333333333333333 * sizePx + 0.5); //There is rounding
            return new WpfFont(name1, size, isBold, isItalic);
        }

        /// <summary>
        /// Produces the System.Drawing font for the same code, using the table's size unscaled and
        /// unrounded.
        /// </summary>
        internal static Font GetDefaultNetFont(DefaultFontName name)
        {
            float sizePx;
            string name1;
            bool isBold, isItalic;
            GetFontProperties(name, out name1, out sizePx, out isBold, out isItalic);
            // The style starts as Regular, and each flag is OR-ed in, so a code with both flags
            // set would get a bold italic font.
            FontStyle style = FontStyle.Regular;
            if (isBold) style |= FontStyle.Bold;
            if (isItalic) style |= FontStyle.Italic;
            // The three-argument Font constructor treats sizePx as its em size in its default
            // unit, which is points.
            return new Font(name1, sizePx, style);
        }
    }
}
