using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;

namespace A
{
    /// <summary>
    /// Palette scale helpers of the legend boxes, written for this build from the chart's calls: the label of a
    /// palette step (ZB), whether a palette has labels to show (YB), and the legend layout's steps under the views'
    /// names (WB, TB, UB, AC: LegendBoxLayoutXY's).
    /// </summary>
    internal static class WE
    {
        internal static string ZB(object series, ValueRangePalette palette, int stepIndex)
        {
            return PaletteValueFormatter.FormatStepValue(series, palette, stepIndex);
        }

        /// <summary>Whether the palette has steps whose labels a scale shows.</summary>
        internal static bool YB(ValueRangePalette palette)
        {
            return palette != null && palette.m_listSteps != null && palette.m_listSteps.Count > 0;
        }

        /// <summary>
        /// The palette scale steps of the legend layout under the names the 3D, pie, polar and Smith views call them by
        /// (LegendBoxLayoutXY's): the width of an entry with a palette scale (WB), the scale's measuring (TB) and the
        /// places of its parts (UB), and the box's size and place from its grid (AC).
        /// </summary>
        internal static void WB(LegendBoxBase legendBox, LegendBoxSurfaces surfaceScale, bool noRegularSeries, int spacing,
            LightningChartUltimate.CC measureText, ref int itemWidth, object series, ValueRangePalette palette,
            string text, ref Rectangle titleRect)
        {
            LegendBoxLayoutXY.MeasureIntensityEntryWidth(legendBox, surfaceScale, noRegularSeries, spacing, measureText, ref itemWidth, series, palette, text, ref titleRect);
        }

        internal static void TB(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool noRegularSeries, LegendBoxLayout layout, int spacing,
            Font titleFont, Font unitsFont, Font valueFont, int scaleBorderWidth, object paletteOwner, ValueRangePalette palette,
            Arction.WinForms.Charting.Titles.BorderedFilledTitle title, string units, LightningChartUltimate.CC measureText, ref int titleWidth, ref int titleHeight,
            ref int unitsWidth, ref int unitsHeight, ref int labelWidth, ref int labelHeight, ref int minLabelWidth, ref int maxLabelWidth,
            ref int minLabelHeight, ref int lastLabelWidth, ref int entryWidth, ref int scaleExtent, ref int maxTitleLines)
        {
            LegendBoxLayoutXY.MeasureIntensityScale(legendBox, scale, noRegularSeries, layout, spacing, titleFont, unitsFont, valueFont,
                scaleBorderWidth, paletteOwner, palette, title, units, measureText, ref titleWidth, ref titleHeight, ref unitsWidth,
                ref unitsHeight, ref labelWidth, ref labelHeight, ref minLabelWidth, ref maxLabelWidth, ref minLabelHeight,
                ref lastLabelWidth, ref entryWidth, ref scaleExtent, ref maxTitleLines);
        }

        internal static void UB(LegendBoxBase legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int unitsWidth,
            int unitsHeight, int labelWidth, int labelHeight, int minLabelWidth, int maxLabelWidth, int minLabelHeight, int lastLabelWidth,
            int entryWidth, int scaleExtent, bool hasLabels, Font unitsFont, int scaleBorderWidth, LightningChartUltimate.CC measureText,
            ref Arction.RenderingDefinitions.PointInt titleLocation, ref Arction.RenderingDefinitions.PointInt scaleLocation, ref Arction.RenderingDefinitions.PointInt unitsLocation)
        {
            LegendBoxLayoutXY.CalculateIntensityScaleLocations(legendBox, scale, titleWidth, titleHeight, unitsWidth, unitsHeight,
                labelWidth, labelHeight, minLabelWidth, maxLabelWidth, minLabelHeight, lastLabelWidth, entryWidth, scaleExtent,
                hasLabels, unitsFont, scaleBorderWidth, measureText, ref titleLocation, ref scaleLocation, ref unitsLocation);
        }

        internal static void AC(LightningChartUltimate chart, LegendBoxBase legendBox, int columnCount, int columnWidth, int rowCount,
            int rowHeight, out int x, out int y, out int width, out int height, int padding)
        {
            LegendBoxLayoutXY.UpdateLegendBoxSizeAndPosition(chart, legendBox, columnCount, columnWidth, rowCount, rowHeight,
                out x, out y, out width, out height, padding);
        }
    }
}
