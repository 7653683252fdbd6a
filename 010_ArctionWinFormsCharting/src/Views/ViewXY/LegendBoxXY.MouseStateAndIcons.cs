using System;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the legend box's mouse hit state and the items under the mouse as the XY view's
    /// mouse handling keeps them, its icon sizes, and the bullet show/hide of a series.
    /// </summary>
    public partial class LegendBoxXY
    {
        /// <summary>Frees the draw data the box keeps (its fill's); the next frame makes it again.</summary>
        internal void QEC()
        {
            if (m_fill != null)
                m_fill.QEC();
        }

        [NonSerialized]
        internal bool m_bObjectHandledHitTestForState;
        [NonSerialized]
        internal bool m_bForceLastHitKnowledgeAbandon;
        [NonSerialized]
        internal bool m_bPositionRelativeToAxisPlot;
        [NonSerialized]
        internal bool m_bPositionSetLocation;
        [NonSerialized]
        internal ObjectMouseState m_stateMouseInteraction;
        /// <summary>The series whose check box or entry title was pressed: the subjects of CheckBoxStateChanged and of
        /// the series title mouse events.</summary>
        internal object m_checkboxSeriesMouseDown
        {
            get { return m_relatedSeriesForVisibility; }
            set { m_relatedSeriesForVisibility = value; }
        }

        internal object m_entrySeriesMouseDown
        {
            get { return m_relatedSeriesForTitleAction; }
            set { m_relatedSeriesForTitleAction = value; }
        }
        [NonSerialized]
        internal object m_drawItemMouseDown;
        [NonSerialized]
        internal object m_drawItemMouseMove;
        internal int m_iIconMargin = 4;
        internal int m_iIconWidth = 16;
        internal int m_iIconHeight = 10;

        /// <summary>Shows or hides the series of the legend entry.</summary>
        internal void ShowHideBulletsOnCollection(bool show, SeriesXY.SeriesBaseXY series)
        {
            if (series != null)
                series.Visible = show;
        }

        /// <summary>Whether the legend box's look changed with the mouse (a hovered entry or check box, NO).</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            return NO;
        }
    }
}
