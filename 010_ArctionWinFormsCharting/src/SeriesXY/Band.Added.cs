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

        /// <summary>The mouse event the band's moved-by-mouse event passes on.</summary>
        [NonSerialized]
        internal MouseEventArgs m_cursorPosition;
        [NonSerialized]
        internal bool m_bSelected;
        [NonSerialized]
        internal object m_legendBoxIconData;
    }
}
