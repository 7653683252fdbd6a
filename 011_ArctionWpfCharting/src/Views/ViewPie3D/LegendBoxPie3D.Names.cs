// Written from its callers (025's ViewPie3D tracks which slice title and scroll bar of the legend box the mouse is
// over).
using System;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    public partial class LegendBoxPie3D
    {
        /// <summary>The slice whose legend box check box was released on (null when none).</summary>
        [NonSerialized]
        internal PieSlice MouseOverPieTitle;

        /// <summary>The legend box scroll bar under the mouse (null when none).</summary>
        [NonSerialized]
        internal object MouseOverLegendBoxScrollBar;

        /// <summary>A slice title of the legend box is under the mouse.</summary>
        [NonSerialized]
        internal bool m_isMouseOverLegendBoxTitle;

        /// <summary>The mouse state before the mouse came over a slice title.</summary>
        [NonSerialized]
        internal MouseItemBase.ObjectMouseState m_mouseStatePrev;

        /// <summary>Raises the mouse-over-title event on or off for the slice.</summary>
        internal void MouseOverSeries(bool mouseOver, PieSlice slice)
        {
            XQB(mouseOver, slice);
        }

        /// <summary>The text style of a highlighted slice title (its fill is the highlighted title colour).</summary>
        internal Arction.Wpf.Charting.Titles.TitleTextStyle m_mouseHighlightTextStyle
        {
            get { return new Arction.Wpf.Charting.Titles.TitleTextStyle(Arction.RenderingDefinitions.ColorRD.FromArgb(m_colorHighlightSeriesTitle.ToArgb())); }
        }

        /// <summary>The legend box is laid out again on the next draw.</summary>
        internal void InvalidateReferences()
        {
            m_bInvalidated = true;
        }
    }
}
