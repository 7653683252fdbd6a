// Written from its callers (the polar view's legend box layout, ViewPolar.VFE, and the polar drawing): the polar legend
// box's measured layout.
using System.Drawing;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace A
{
    internal class RH : OH
    {
        /// <summary>Set while no series but the palette series has a legend text (NC); a palette scale is shown (OC).</summary>
        internal bool NC = true;
        internal bool OC;
        /// <summary>Measured category titles: point-line series (GC), area series (LC), sectors (MC).</summary>
        internal Rectangle GC;
        internal Rectangle LC;
        internal Rectangle MC;

        internal RH(LegendBoxPolar box, LightningChart.BD from, float dpiScaling)
            : base(box, from, dpiScaling)
        {
            // One column of entries unless VFE spreads them over more (its column layouts set no count otherwise).
            L = 1;
            if (box != null && box.m_fontCategory != null)
                GB = FontOf(box.m_fontCategory);
        }
    }
}
