// Written from its callers (the Smith view makes its legend layout with the box, the text measuring and the display
// scaling; the XY layout measures line heights with PC).
using System;
using System.Drawing;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views;

namespace A
{
    internal partial class NH
    {
        internal NH(LegendBoxBase box, LightningChart.BD from, float dpiScaling)
        {
            I = (int)Math.Round(4 * (dpiScaling > 0 ? dpiScaling : 1f));
            if (box != null)
                HB = OH.FontOf(box.m_fontSeriesTitle);
        }

        /// <summary>Height (pixels) of a text line in the font.</summary>
        internal static int PC(Font font, LightningChart.BD from)
        {
            if (font == null || from == null)
                return 0;
            return from("Ag", font).Height;
        }
    }
}
