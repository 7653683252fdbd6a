using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;

namespace A
{
    /// <summary>
    /// Palette scale helpers of the legend boxes, written for this build from the chart's calls: the label of a
    /// palette step (ZB), whether a palette has labels to show (YB), and the width of a 3D legend entry with a
    /// palette scale (WB, plain).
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
        /// The width a 3D legend box entry takes for its palette scale; plain here (the entry keeps its width).
        /// </summary>
        internal static void WB(LegendBox3D legendBox, LegendBoxSurfaces surfaceScale, bool skipIcon, int spacing,
            LightningChartUltimate.CC measureText, ref int itemWidth, SeriesBase3D series, ValueRangePalette palette,
            string text, ref Rectangle titleRect)
        {
        }
    }
}
