// Written from its callers (011's XY legend box layout, nhven): text measuring helpers of the layout.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static class nhvdr
    {
        /// <summary>Height (pixels) of a text line in the font.</summary>
        internal static int qhppp(SharedFont font, LightningChart.mvkdn measureText)
        {
            if (font == null || measureText == null)
                return 0;
            return (int)System.Math.Ceiling(measureText("Ag", font).Height);
        }
    }
}
