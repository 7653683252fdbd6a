// Written for this build from its callers: the polar legend box's layout record (ViewPolar.EPD), read by the main
// control's polar legend drawing.
using System;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewPolar;

namespace A
{
    /// <summary>
    /// Polar legend layout: the base record plus the headings present and the palette flags.
    /// </summary>
    internal class BE : XD
    {
        /// <summary>Headings present: line series, area series, sectors.</summary>
        internal bool GC;
        internal bool LC;
        internal bool MC;
        /// <summary>Every series is a line series coloured by a palette.</summary>
        internal bool NC = true;
        /// <summary>Some line series is coloured by a palette (the palette scale is laid out).</summary>
        internal bool OC;

        internal BE(LegendBoxPolar legendBox, LightningChartUltimate.CC measureText, float scale)
            : base(legendBox, measureText, scale)
        {
            GB = legendBox.m_fontCategory;
            if (legendBox.m_enumCategorization != PolarLegendBoxCategorization.None)
            {
                K = Math.Max(K, PC(GB, measureText));
            }
            J = 1;
            L = 1;
        }
    }
}
