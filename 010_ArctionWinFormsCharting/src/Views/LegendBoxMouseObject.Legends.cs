// Written for this build from its callers (the 3D, pie and round views' legend box mouse handling): the entry's
// series and its hit tests on the entry's check box (A) and title (C) rectangles.
using System.Drawing;

namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxMouseObject
    {
        /// <summary>The series (or slice) of the entry.</summary>
        internal object m_item
        {
            get { return m_series; }
        }

        internal object F
        {
            get { return m_series; }
        }

        /// <summary>The entry's title rectangle and its value text rectangle (the round views' entries).</summary>
        internal Rectangle m_rectLegendBoxItem
        {
            get { return C; }
            set { C = value; }
        }

        internal Rectangle m_rectLegendBoxValues;

        /// <summary>Whether the point is on the entry's title (H, the pie view's name).</summary>
        internal bool MouseOnTitle(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return C.Contains(x, y);
        }

        internal bool H(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return MouseOnTitle(x, y, legendBox, view);
        }

        /// <summary>A press on the entry's check box: the box keeps the entry's series as the check box under the
        /// mouse; true when hit (I, the pie view's name).</summary>
        internal bool HandleCheckBoxMouseDown(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            if (!A.Contains(x, y))
                return false;
            legendBox.CheckBoxUnderMouse = m_series;
            return true;
        }

        internal bool I(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleCheckBoxMouseDown(x, y, legendBox, view);
        }

        /// <summary>A press on the entry's title: the box keeps the entry's series as the item under the mouse;
        /// true when hit (J).</summary>
        internal bool HandleLegendMouseDown(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            if (!C.Contains(x, y))
                return false;
            legendBox.ItemUnderMouse = m_series;
            return true;
        }

        internal bool J(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleLegendMouseDown(x, y, legendBox, view);
        }

        /// <summary>The button released on the entry's check box (K) or title (L), as the presses above.</summary>
        internal bool HandleCheckBoxMouseUp(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleCheckBoxMouseDown(x, y, legendBox, view);
        }

        internal bool K(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleCheckBoxMouseUp(x, y, legendBox, view);
        }

        internal bool HandleLegendMouseUp(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleLegendMouseDown(x, y, legendBox, view);
        }

        internal bool L(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return HandleLegendMouseUp(x, y, legendBox, view);
        }

        /// <summary>A press on the entry's check box (title): the box keeps this entry as the one pressed on while
        /// the mouse moves; true when hit.</summary>
        internal bool OnMouseDownOnCheckbox(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            if (!A.Contains(x, y))
                return false;
            legendBox.CB_MouseMoveObject = this;
            return true;
        }

        internal bool OnMouseDownOnTitle(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            if (!C.Contains(x, y))
                return false;
            legendBox.TitleMouseMoveObject = this;
            return true;
        }
    }
}
