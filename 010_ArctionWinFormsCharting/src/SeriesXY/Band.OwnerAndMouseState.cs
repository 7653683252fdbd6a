using System;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the band's chart and mouse state under the names its code reads them by.
    /// </summary>
    public partial class Band
    {
        /// <summary>The chart (this class' code reads its owner as the chart).</summary>
        internal new LightningChartUltimate m_owner
        {
            get { return m_chart; }
        }

        /// <summary>The mouse is over the band's drag point (the view clears it for the items it leaves).</summary>
        [NonSerialized]
        internal bool m_bDragPointOver;

        /// <summary>The chart's drawing of the band over the X axis' stretches: ADB is set at the start of a
        /// frame (the first piece starts at its own edge), BDB keeps the edge where the next piece starts, UCB is
        /// the band's rectangle in the graph, SCB and TCB collect the drawn rectangles of the first and the other
        /// Y segments; the three are the band's hit areas (m_bandRectangleAreaOuterMinBounds, m_bandRectangleAreaOuter,
        /// m_bandRectangleAreaInner), which IsMouseOver and OverBandBorder test.</summary>
        [NonSerialized]
        internal bool ADB = true;
        [NonSerialized]
        internal float BDB;
        internal ref System.Drawing.RectangleF UCB => ref m_bandRectangleAreaOuterMinBounds;
        internal System.Collections.Generic.List<System.Drawing.RectangleF> SCB { get { return m_bandRectangleAreaOuter; } set { m_bandRectangleAreaOuter = value; } }
        internal System.Collections.Generic.List<System.Drawing.RectangleF> TCB { get { return m_bandRectangleAreaInner; } set { m_bandRectangleAreaInner = value; } }

        /// <summary>The band's drawn areas in the graph (the title placement keeps titles inside them): an X bound band
        /// the pieces of its first and second Y segment (empty when none was drawn), a Y bound band its rectangle.</summary>
        internal System.Drawing.RectangleF m_rectXBindingArea1
        {
            get { return SCB != null && SCB.Count > 0 ? SCB[0] : System.Drawing.RectangleF.Empty; }
        }

        internal System.Drawing.RectangleF m_rectXBindingArea2
        {
            get { return TCB != null && TCB.Count > 0 ? TCB[0] : System.Drawing.RectangleF.Empty; }
        }

        internal System.Drawing.RectangleF m_rectYBindingArea
        {
            get { return UCB; }
        }

        /// <summary>The band shows the indicator of the series under it (the XY view clears it for the others).</summary>
        internal bool m_bIndicateParentItemOverBand;

        /// <summary>Items of the band under the mouse that it handles itself; none in this build.</summary>
        internal System.Collections.Generic.List<object> m_listMouse_handledItems;

        internal bool CanResize
        {
            get { return m_bMouseResize; }
        }

        internal ObjectMouseState m_mouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_mouseStateOld
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal bool m_bMouseStateWasChanged
        {
            get { return m_bObjectChanged; }
            set { m_bObjectChanged = value; }
        }

        internal int m_mouseLeftDownX
        {
            get { return MouseDownX; }
            set { MouseDownX = value; }
        }

        internal int m_mouseLeftDownY
        {
            get { return MouseDownY; }
            set { MouseDownY = value; }
        }

        /// <summary>The mouse event the band's moved-by-mouse event passes on: the item's last mouse event.</summary>
        internal MouseEventArgs m_cursorPosition
        {
            get { return mouseEventArgs; }
            set { mouseEventArgs = value; }
        }
        [NonSerialized]
        internal bool m_bSelected;
        [NonSerialized]
        internal object m_legendBoxIconData;
    }
}
