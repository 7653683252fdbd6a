/*
 * Maps each FontUsage value to a default font description. GetFromUsage holds the table of face,
 * size and bold or italic flags, and the two factories turn one entry into a font object. Create
 * scales the table size by a fixed factor and rounds it before building a WpfFont.
 * CreateSystemDrawingFont passes the table size unchanged to System.Drawing.Font, with a FontStyle
 * built from the flags. Every entry uses the same face, so usages differ only in size and style.
 */
using System.ComponentModel;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Gdi;

namespace Arction.Wpf.SemibindableCharting
{
    [Description("Default fonts.")]
    internal static partial class DefaultFonts
    {
        /// <summary>
        /// Fills all four out values for one usage. The switch sets size in every branch, and sets
        /// bold or italics only where they differ from the regular defaults. No branch sets both
        /// bold and italics, and the sizes run from 9 to 14.
        /// </summary>
        internal static void GetFromUsage(FontUsage usage, out string fontName, out float size, out bool bold, out bool italics)
        {
            // Regular style and the face are preset so that each case only overrides what differs.
            // Size has no preset, so the compiler requires every branch to assign it.
            bold = false;
            italics = false;
            fontName = "Segoe UI";
            switch (usage)
            {
                // The chart title is the only entry at 13 and is bold. Only the trial notice, at
                // 14, is larger.
                case FontUsage.ChartTitle:
                    size = 13.0f;
                    bold = true;
                    break;
                case FontUsage.ChartHint:
                    size = 12.0f;
                    break;
                // Setting bold to false again restates the preset, so this entry is 10 regular.
                case FontUsage.RenderingDebugInfo:
                    size = 10.0f;
                    bold = false;
                    break;
                // At 14 bold, this is the largest size in the table.
                case FontUsage.TrialNag:
                    size = 14.0f;
                    bold = true;
                    break;
                case FontUsage.PieSliceTitle:
                    size = 12.0f;
                    break;
                case FontUsage.MiniScaleLabel:
                    size = 10.0f;
                    break;
                // The polar, XY and 3D legend box category entries all use 10 bold.
                case FontUsage.LegendBoxPolarCategory:
                    size = 10.0f;
                    bold = true;
                    break;
                case FontUsage.LegendBoxXYCategory:
                    size = 10.0f;
                    bold = true;
                    break;
                case FontUsage.TitleBase:
                    size = 12.0f;
                    break;
                case FontUsage.LegendBox3DCategory:
                    size = 10.0f;
                    bold = true;
                    break;
                case FontUsage.SeriesTitle:
                    size = 12.0f;
                    break;
                case FontUsage.LegendBoxItemTitle:
                    size = 10.0f;
                    break;
                case FontUsage.LegendBoxBaseValues:
                    size = 9.0f;
                    break;
                case FontUsage.LegendBoxBaseUnits:
                    size = 9.0f;
                    break;
                case FontUsage.LegendBoxBaseSeriesTitle:
                    size = 10.0f;
                    break;
                case FontUsage.OverlayElement:
                    size = 10.0f;
                    bold = true;
                    break;
                case FontUsage.PolygonSeriesTitle:
                    size = 12.0f;
                    break;
                case FontUsage.BarLabels:
                    size = 9.0f;
                    break;
                case FontUsage.SeriesBaseRoundTitle:
                    size = 12.0f;
                    break;
                case FontUsage.HighLowSeriesTitle:
                    size = 10.0f;
                    break;
                case FontUsage.HighLowSeriesBaseTitle:
                    size = 10.0f;
                    break;
                case FontUsage.BandTitle:
                    size = 10.0f;
                    break;
                case FontUsage.PolarSectorTitle:
                    size = 10.0f;
                    break;
                case FontUsage.SurfaceSeries3DTitle:
                    size = 10.0f;
                    break;
                case FontUsage.PointLineSeries3DTitle:
                    size = 10.0f;
                    break;
                case FontUsage.BarSeries3DLabels:
                    size = 10.0f;
                    break;
                case FontUsage.BarSeries3DTitle:
                    size = 12.0f;
                    break;
                case FontUsage.MapFenteToLegendValue:
                    size = 9.0f;
                    break;
                case FontUsage.MapFenteToLegendTitle:
                    size = 10.0f;
                    bold = true;
                    break;
                // Only four entries are italic: this one and the lake, river and road options. All
                // other usages are upright.
                case FontUsage.MapFenteToLegendUnits:
                    size = 9.0f;
                    italics = true;
                    break;
                case FontUsage.MapLandOptions:
                    size = 12.0f;
                    bold = true;
                    break;
                case FontUsage.MapLakeOptions:
                    size = 10.0f;
                    italics = true;
                    break;
                case FontUsage.MapRiverOptions:
                    size = 9.0f;
                    italics = true;
                    break;
                case FontUsage.MapRoadOptions:
                    size = 9.0f;
                    italics = true;
                    break;
                case FontUsage.MapOtherOptions:
                    size = 9.0f;
                    break;
                case FontUsage.MapCityTitle:
                    size = 10f;
                    break;
                // Population categories 1 to 3 share 9 bold. From category 4 on, the size grows by
                // one per category: 10, 11 and 12 for categories 4, 5 and 6.
                case FontUsage.MapPopulationCategory1:
                    size = 9f;
                    bold = true;
                    break;
                case FontUsage.MapPopulationCategory2:
                    size = 9f;
                    bold = true;
                    break;
                case FontUsage.MapPopulationCategory3:
                    size = 9f;
                    bold = true;
                    break;
                case FontUsage.MapPopulationCategory4:
                    size = 10f;
                    bold = true;
                    break;
                case FontUsage.MapPopulationCategory5:
                    size = 11f;
                    bold = true;
                    break;
                case FontUsage.MapPopulationCategory6:
                    size = 12f;
                    bold = true;
                    break;
                case FontUsage.AnnotationMapPowered:
                    size = 9f;
                    break;
                case FontUsage.AnnotationMapPoweredFenteTo:
                    size = 9f;
                    break;
                case FontUsage.AxisRoundBaseTitle:
                    size = 10f;
                    break;
                case FontUsage.EventMarkerTitle:
                    size = 9f;
                    break;
                case FontUsage.EventMarkerCommonBaseLabel:
                    size = 9f;
                    break;
                case FontUsage.AnnotationBase:
                    size = 9f;
                    break;
                case FontUsage.AnnotationTextStyle:
                    size = 12f;
                    break;
                case FontUsage.Axis3DBaseTitle:
                    size = 10f;
                    break;
                case FontUsage.Axis3DBaseUnits:
                    size = 9f;
                    break;
                case FontUsage.AxisBaseLabels:
                    size = 10f;
                    break;
                case FontUsage.AxisPolarBaseLabels:
                    size = 9f;
                    break;
                case FontUsage.AxisRoundBaseUnits:
                    size = 9f;
                    break;
                case FontUsage.AxisSmithBaseLabels:
                    size = 9f;
                    break;
                case FontUsage.AxisXTitle:
                    size = 12f;
                    break;
                case FontUsage.AxisXUnits:
                    size = 10f;
                    break;
                case FontUsage.AxisYTitle:
                    size = 12f;
                    break;
                case FontUsage.AxisYUnits:
                    size = 10f;
                    break;
                // Any usage without its own case gets 10 regular, including a value cast from an
                // integer that no listed name covers.
                default:
                    size = 10.0f;
                    break;
            }
        }

        /// <summary>
        /// Builds the WPF font for a usage from the same table as the other factory, but with the
        /// size rescaled.
        /// </summary>
        internal static WpfFont Create(FontUsage usage)
        {
            float sizePixels;
            string name;
            bool bold, italics;
            GetFromUsage(usage, out name, out sizePixels, out bold, out italics);

            // Multiplies by the factor and adds 0.5 before truncating to int, which rounds half up
            // to a whole number. For example, 10 gives 12.78 + 0.5 = 13.28, stored as 13. The
            // value 9 gives 11.5 + 0.5 = 12. The value 13 gives 16.61 + 0.5 = 17.11, stored as 17.
            double sizePoints = (int)(1.2777777777777777 * sizePixels + 0.5);

            return new WpfFont(name, sizePoints, bold, italics);
        }

        /// <summary>
        /// Builds a GDI+ font from the table. Unlike Create, it uses the table size as is, so a 10
        /// entry becomes a 10-point System.Drawing.Font, the constructor's default unit.
        /// </summary>
        internal static System.Drawing.Font CreateSystemDrawingFont(FontUsage usage)
        {
            float sizePixels;
            string name;
            bool bold, italics;
            GetFromUsage(usage, out name, out sizePixels, out bold, out italics);
            // Starts from Regular and ORs in the Bold and Italic flags, so a usage with both flags
            // would get Bold | Italic. The current table sets at most one.
            var fs = System.Drawing.FontStyle.Regular;
            if (bold) fs |= System.Drawing.FontStyle.Bold;
            if (italics) fs |= System.Drawing.FontStyle.Italic;

            return new System.Drawing.Font(name, sizePixels, fs);
        }
    }
}
