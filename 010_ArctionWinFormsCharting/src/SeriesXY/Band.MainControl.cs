// Written for this build from its callers: the band's drawn areas under the names the main control's band
// drawing (LightningChartUltimate.23.cs, .37.cs) uses, and the join of an X band over scale-break segments.
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class Band
    {
        /// <summary>The next segment is the first one drawn in this frame (ADB), and the edge where the previous
        /// segment ended (BDB), from which the band goes on in the next segment.</summary>
        internal bool ADB = true;
        internal int BDB;

        /// <summary>The drawn rectangles of the first segment and of the others (the mouse tests read them).</summary>
        internal List<RectangleF> SCB
        {
            get { return m_bandRectangleAreaOuter; }
        }

        internal List<RectangleF> TCB
        {
            get { return m_bandRectangleAreaInner; }
        }

        /// <summary>The rectangle of a Y band over the graph.</summary>
        internal ref RectangleF UCB
        {
            get { return ref m_bandRectangleAreaOuterMinBounds; }
        }
    }
}
