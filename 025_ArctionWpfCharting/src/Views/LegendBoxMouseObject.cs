using System;
using System.Drawing;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.SeriesRound;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewPie3D;

namespace Arction.Wpf.Charting.Views
{
    /// <summary>
    /// Object representing mouse object of legend. The LegendBoxMouseObject includes details about the
    /// series square region in the legend box including the title text rectangle and object reference (series object).
    /// <para>
    /// The rectangles are used for determining which legend item the mouse is currently
    /// over for example when highlighting the series representation.
    /// </para>
    /// </summary>
    public partial class LegendBoxMouseObject : IDisposable
    {
        #region fields

        /// <summary>
        /// Holds the legend item's series, pie slice or sector; cleared on Dispose, so the mouse
        /// handlers only act on it while it is non-null.
        /// </summary>
        [NonSerialized]
        internal Object m_obj = null;

        /// <summary>
        /// Title text bounds in screen pixels; a click here moves ownership of the click to this
        /// item.
        /// </summary>
        [NonSerialized]
        internal Rectangle m_titleRect = Rectangle.Empty;

        /// <summary>
        /// Series symbol square in screen pixels; Right and Bottom are tested inclusively, so a
        /// pixel on the far edge still counts as inside.
        /// </summary>
        [NonSerialized]
        internal Rectangle m_squareRect = Rectangle.Empty;

        // The two rectangles under the names of the round series' and sectors' code (012's A/B, 025's A/C).
        internal Rectangle A { get { return m_squareRect; } set { m_squareRect = value; } }
        internal Rectangle B { get { return m_titleRect; } set { m_titleRect = value; } }
        internal ref Rectangle C { get { return ref m_titleRect; } }
        internal Rectangle m_recLegendBoxIcon { get { return m_squareRect; } set { m_squareRect = value; } }
        internal Rectangle m_recLegendBoxText { get { return m_titleRect; } set { m_titleRect = value; } }
        #endregion fields

        #region ctor

        internal LegendBoxMouseObject(Object obj)
        {
            this.m_obj = obj;
        }
        #endregion

        #region dispose

        protected virtual void Dispose(bool disposing)
        {
            this.m_obj = null;
        }

        public void Dispose()
        {
            // Suppressing finalization before Dispose(true) has no effect on the result, because
            // no finalizer is declared here.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        #endregion dispose

        // The mouse handlers under the polar view's names: I and K test the symbol square (the check box), J and
        // L the square or the title.
        internal bool I(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv) { return OnMouseDown2(xScreen, yScreen, legendBox, mdv); }
        internal bool J(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv) { return OnMouseDown(xScreen, yScreen, legendBox, mdv); }
        internal bool K(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv) { return OnMouseClick2(xScreen, yScreen, legendBox, mdv); }
        internal bool L(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv) { return OnMouseClick(xScreen, yScreen, legendBox, mdv); }

        #region methods

        /// <summary>
        /// Called when mouse is over a legendbox series representation,
        /// Highlight src if required. 
        /// </summary>
        /// <returns> True if series is highlighted. </returns>
        internal bool OnMouseOver(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv)
        {
            // Each type branch repeats the same pattern and differs only in how it marks the
            // legend dirty, because the types share no common highlight member.
            if (this.m_obj is SeriesBaseXY)
            {
                SeriesBaseXY ser = this.m_obj as SeriesBaseXY;
                // Keeps the old highlight state so the code below can tell whether it changed and
                // repaint only on a change.
                bool bLegendHighlight = false;
                if (ser != null)
                {
                    bLegendHighlight = ser.m_bLegendHighlight;
                }

                // The cursor and the last button-up point must both lie inside the square; if the
                // button was released elsewhere, hover alone does not highlight.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle
                 && xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
                 && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
                 && mdv.m_MouseLocationWhenButtonUp.X >= this.m_squareRect.X
                 && mdv.m_MouseLocationWhenButtonUp.X <= this.m_squareRect.Right
                 && mdv.m_MouseLocationWhenButtonUp.Y >= this.m_squareRect.Y
                 && mdv.m_MouseLocationWhenButtonUp.Y <= this.m_squareRect.Bottom)
                {
                    // set mouse cursor to this series representation, so that it is highlighted
                    mdv.m_mouseItem.Item = legendBox;

                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    // True only when this series was not highlighted already, so the owner can
                    // spot the change from unhighlighted to highlighted.
                    legendBox.m_bMouseAssignedToNewSeries = !(bLegendHighlight);

                    if (ser != null)
                    {
                        ser.m_bLegendHighlight = true;
                        if (!bLegendHighlight)
                        {
                            // Dirtied only on the first highlight, to avoid repeated invalidation
                            // while the mouse stays over the square.
                            ser.SeriesSetTitleAndLegendDirty(false); // no need to invalidate chart, because we will request a repaint early
                        }
                    }

                    // True tells the caller that this item took the mouse, so it can stop testing
                    // other legend items.
                    return true;
                }

                // check if we need to turn of highlight now
                if (ser != null)
                {
                    // Clearing the flag before comparing means the test below fires only when the
                    // item was highlighted and the mouse has just left.
                    ser.m_bLegendHighlight = false;
                }

                if (ser != null && bLegendHighlight != ser.m_bLegendHighlight)
                {
                    // The legend owner is set again on un-highlight so the legend box repaints the
                    // item that lost its highlight.
                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = true;
                    ser.SeriesSetTitleAndLegendDirty(false);
                }
            }
            else if (this.m_obj is SeriesBase3D)
            {
                SeriesBase3D ser = this.m_obj as SeriesBase3D;
                bool bLegendHighlight = false;
                if (ser != null)
                {
                    bLegendHighlight = ser.m_bLegendHighlight;
                }

                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle
                 && xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
                 && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
                 && mdv.m_MouseLocationWhenButtonUp.X >= this.m_squareRect.X
                 && mdv.m_MouseLocationWhenButtonUp.X <= this.m_squareRect.Right
                 && mdv.m_MouseLocationWhenButtonUp.Y >= this.m_squareRect.Y
                 && mdv.m_MouseLocationWhenButtonUp.Y <= this.m_squareRect.Bottom)
                {
                    // set mouse cursor to this series representation, so that it is highlighted
                    mdv.m_mouseItem.Item = legendBox;

                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = !(bLegendHighlight);

                    if (ser != null)
                    {
                        ser.m_bLegendHighlight = true;
                        if (!bLegendHighlight)
                        {
                            // 3D series use SetTitleAndLegendDirty with no argument, unlike the XY
                            // and round branches.
                            ser.SetTitleAndLegendDirty(); // no need to invalidate chart, because we will request a repaint early
                        }
                    }

                    return true;
                }

                // check if we need to turn of highlight now
                if (ser != null)
                {
                    ser.m_bLegendHighlight = false;
                }

                if (ser != null && bLegendHighlight != ser.m_bLegendHighlight)
                {
                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = true;
                    ser.SetTitleAndLegendDirty();
                }
            }
            else if (this.m_obj is PieSlice)
            {
                PieSlice ser = this.m_obj as PieSlice;
                bool bLegendHighlight = false;
                if (ser != null)
                {
                    bLegendHighlight = ser.m_bLegendHighlight;
                }

                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle
                 && xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
                 && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
                 && mdv.m_MouseLocationWhenButtonUp.X >= this.m_squareRect.X
                 && mdv.m_MouseLocationWhenButtonUp.X <= this.m_squareRect.Right
                 && mdv.m_MouseLocationWhenButtonUp.Y >= this.m_squareRect.Y
                 && mdv.m_MouseLocationWhenButtonUp.Y <= this.m_squareRect.Bottom)
                {
                    // set mouse cursor to this series representation, so that it is highlighted
                    mdv.m_mouseItem.Item = legendBox;

                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = !(bLegendHighlight);

                    if (ser != null)
                    {
                        ser.m_bLegendHighlight = true;
                        if (!bLegendHighlight)
                        {
                            // A pie slice is not dirtied directly; it sets a flag that makes the
                            // legend box invalidate on its next index update.
                            ser.m_bInvalidateViewLegendBoxWhenIndexSet = true;
                        }
                    }

                    return true;
                }

                // check if we need to turn of highlight now
                if (ser != null)
                {
                    ser.m_bLegendHighlight = false;
                }

                if (ser != null && bLegendHighlight != ser.m_bLegendHighlight)
                {
                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = true;
                    ser.m_bInvalidateViewLegendBoxWhenIndexSet = true;
                }
            }
            else if (this.m_obj is SeriesBaseRound)
            {
                SeriesBaseRound ser = this.m_obj as SeriesBaseRound;
                bool bLegendHighlight = false;
                if (ser != null)
                {
                    bLegendHighlight = ser.m_bLegendHighlight;
                }

                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle
                 && xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
                 && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
                 && mdv.m_MouseLocationWhenButtonUp.X >= this.m_squareRect.X
                 && mdv.m_MouseLocationWhenButtonUp.X <= this.m_squareRect.Right
                 && mdv.m_MouseLocationWhenButtonUp.Y >= this.m_squareRect.Y
                 && mdv.m_MouseLocationWhenButtonUp.Y <= this.m_squareRect.Bottom)
                {
                    // set mouse cursor to this series representation, so that it is highlighted
                    mdv.m_mouseItem.Item = legendBox;

                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = !(bLegendHighlight);

                    if (ser != null)
                    {
                        ser.m_bLegendHighlight = true;
                        if (!bLegendHighlight)
                        {
                            ser.SeriesSetTitleAndLegendDirty(false); // no need to invalidate chart, because we will request a repaint early
                            // The round legend reports the mouse coming over the entry and leaving it (the pie's legend does from its view).
                            ((ViewRound.LegendBoxRound)legendBox).FireSeriesTitleMouseMoveEvents(true, ser);
                        }
                    }

                    return true;
                }

                // check if we need to turn of highlight now
                if (ser != null)
                {
                    ser.m_bLegendHighlight = false;
                }

                if (ser != null && bLegendHighlight != ser.m_bLegendHighlight)
                {
                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = true;
                    ser.SeriesSetTitleAndLegendDirty(false);
                    ((ViewRound.LegendBoxRound)legendBox).FireSeriesTitleMouseMoveEvents(false, ser);
                }

            }
            else if (this.m_obj is Sector)
            {
                Sector ser = this.m_obj as Sector;
                bool bLegendHighlight = false;
                if (ser != null)
                {
                    bLegendHighlight = ser.m_bLegendHighlight;
                }

                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle
                 && xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
                 && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
                 && mdv.m_MouseLocationWhenButtonUp.X >= this.m_squareRect.X
                 && mdv.m_MouseLocationWhenButtonUp.X <= this.m_squareRect.Right
                 && mdv.m_MouseLocationWhenButtonUp.Y >= this.m_squareRect.Y
                 && mdv.m_MouseLocationWhenButtonUp.Y <= this.m_squareRect.Bottom)
                {
                    // set mouse cursor to this series representation, so that it is highlighted
                    mdv.m_mouseItem.Item = legendBox;

                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = !(bLegendHighlight);

                    if (ser != null)
                    {
                        ser.m_bLegendHighlight = true;
                        if (!bLegendHighlight)
                        {
                            ser.SetTitleAndLegendDirty(); // no need to invalidate chart, because we will request a repaint early
                            ((ViewRound.LegendBoxRound)legendBox).FireSeriesTitleMouseMoveEvents(true, ser);
                        }
                    }
                    return true;
                }

                // check if we need to turn of highlight now
                if (ser != null)
                {
                    ser.m_bLegendHighlight = false;
                }

                if (ser != null && bLegendHighlight != ser.m_bLegendHighlight)
                {
                    legendBox.m_mouseSeriesOwner = this.m_obj;
                    legendBox.m_bMouseAssignedToNewSeries = true;
                    ser.SetTitleAndLegendDirty();
                    ((ViewRound.LegendBoxRound)legendBox).FireSeriesTitleMouseMoveEvents(false, ser);
                }
            }

            // Returns false for unknown object types and whenever no highlight was taken, even if
            // a highlight was just cleared.
            return false;
        }

        /// <summary>
        /// Called when mouse down on series representation, then prepare to drag that hotspot
        /// </summary>
        /// <returns> True if we prepare to drag hotspot </returns>
        internal bool OnMouseDown(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv)
        {
            // The title hit wins over the square: it is tested first and does not set
            // m_mouseSeriesOwner. Title hits are ignored when the legend is set to move from
            // series titles, so a press there starts a move of the box.
            if (!legendBox.m_bMoveFromSeriesTitle
             && xScreen >= this.m_titleRect.X && xScreen <= this.m_titleRect.Right
             && yScreen >= this.m_titleRect.Y && yScreen <= this.m_titleRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_titleRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_titleRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_titleRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_titleRect.Bottom)
            {
                // prepare to move the hotspot
                mdv.m_mouseItem.Item = legendBox;
                // The title's item, as a title click records it: the view raises the series title's mouse event.
                legendBox.m_clickedSeriesOwner = this.m_obj;
                return true;
            }

            if (xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
             && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_squareRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_squareRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_squareRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_squareRect.Bottom)
            {
                // prepare to move the hotspot
                mdv.m_mouseItem.Item = legendBox;
                legendBox.m_mouseSeriesOwner = this.m_obj;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the square test in OnMouseDown, without the title check.
        /// </summary>
        internal bool OnMouseDown2(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv)
        {
            if (xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
             && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_squareRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_squareRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_squareRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_squareRect.Bottom)
            {
                // prepare to move the hotspot
                mdv.m_mouseItem.Item = legendBox;
                legendBox.m_mouseSeriesOwner = this.m_obj;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when mouse is released after mouse down on the legend box item.
        /// </summary>
        internal bool OnMouseClick(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv)
        {
            // when mouse was released within src title bar 
            if (!legendBox.m_bMoveFromSeriesTitle
             && xScreen >= this.m_titleRect.X && xScreen <= this.m_titleRect.Right
             && yScreen >= this.m_titleRect.Y && yScreen <= this.m_titleRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_titleRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_titleRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_titleRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_titleRect.Bottom)
            {
                // reset the previous mouse item and set new mouse cursor
                MouseItemBase previousItem = mdv.m_mouseItem.Item as MouseItemBase;
                // The earlier item is reset to Idle first so that two items are never left showing
                // mouse-over state.
                if (previousItem != null)
                {
                    previousItem.m_mouseState = MouseItemBase.ObjectMouseState.Idle;
                }
                mdv.m_mouseItem.Item = legendBox;
                // A title click records the clicked owner, separately from the hover owner used by
                // the square path.
                legendBox.m_clickedSeriesOwner = this.m_obj;
                legendBox.m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
                // Forces the legend to treat this as a fresh assignment even when the same series
                // is clicked again.
                legendBox.m_bMouseAssignedToNewSeries = true;
                return true;
            }

            if (xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
             && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_squareRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_squareRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_squareRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_squareRect.Bottom)
            {
                mdv.m_mouseItem.Item = legendBox;
                legendBox.m_mouseSeriesOwner = this.m_obj;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Square-only form of OnMouseClick; it does not reset the previous mouse item.
        /// </summary>
        internal bool OnMouseClick2(Int32 xScreen, Int32 yScreen, LegendBoxBase legendBox, ViewBase mdv)
        {
            if (xScreen >= this.m_squareRect.X && xScreen <= this.m_squareRect.Right
             && yScreen >= this.m_squareRect.Y && yScreen <= this.m_squareRect.Bottom
             && mdv.m_pnMouseDownCoord.X >= this.m_squareRect.X
             && mdv.m_pnMouseDownCoord.X <= this.m_squareRect.Right
             && mdv.m_pnMouseDownCoord.Y >= this.m_squareRect.Y
             && mdv.m_pnMouseDownCoord.Y <= this.m_squareRect.Bottom)
            {
                // set new mouse cursor
                mdv.m_mouseItem.Item = legendBox;
                legendBox.m_mouseSeriesOwner = this.m_obj;
                return true;
            }

            return false;
        }

        #endregion methods
    }
}
