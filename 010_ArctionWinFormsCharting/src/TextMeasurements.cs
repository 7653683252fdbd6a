using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Text measuring of the annotations (written for this build from their use): the height of a text row in a
    /// font, measured with the chart's measuring method, or the font's own height when the chart has none.
    /// </summary>
    internal static class TextMeasurements
    {
        internal static float GetFontHeightInPixels(Font font, LightningChartUltimate.CC measure)
        {
            if (font == null)
                return 0f;
            if (measure == null)
                return font.GetHeight();
            return measure("Ag", font).Height;
        }
    }
}
