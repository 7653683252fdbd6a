// Written from its callers (the static X grid drawing of 011's LightningChartLib.cs and 025's
// LightningChartUltimate.AxisGridsAndMiniScale.cs, and ViewXY's freeing of it): the draw data of the triggering's minor and major
// static X grid, kept between frames, under the names of both drawings.
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    public partial class Triggering
    {
        /// <summary>Minor static X grid lines.</summary>
        internal DrawData cjkmz;

        /// <summary>Major static X grid lines.</summary>
        internal DrawData cjkna;

        internal ref DrawData m_minorGridDrawData => ref cjkmz;

        internal ref DrawData m_majorGridDrawData => ref cjkna;

        internal ref DrawData KI => ref cjkmz;

        internal ref DrawData JI => ref cjkna;
    }
}
