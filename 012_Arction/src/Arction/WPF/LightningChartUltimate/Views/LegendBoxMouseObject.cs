/*
 * Decides whether the mouse is over one legend entry, or over the series title inside it, and
 * records the outcome on the legend box and on the series, slice or sector behind the entry. Each
 * LegendBoxMouseObject holds two pixel rectangles that are filled in elsewhere. The hit-test
 * methods compare a pixel point, and also a coordinate stored on the view, against those
 * rectangles using inclusive bounds. On a hit they make the legend box the view's mouse target and
 * store the hovered object on the legend box. The highlight method also flips the series'
 * in-name-area flag and asks for a redraw only when that flag changes.
 */
namespace Arction.WPF.LightningChartUltimate.Views
{
    using System;
    using System.Drawing;
    using Arction.WPF.LightningChartUltimate.Series3D;
    using Arction.WPF.LightningChartUltimate.SeriesXY;
    using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
    using Arction.WPF.LightningChartUltimate.SeriesPolar;

    /// <summary>
    /// Links one legend entry to the object it stands for and to the screen areas that respond to
    /// the mouse. The fields are internal so the legend box can set the rectangles after layout.
    /// </summary>
    public class LegendBoxMouseObject
    {
        /// <summary>
        /// The series, pie slice or sector this entry represents. UpdateSeriesTitleHighlight tests
        /// it against five types, and any other type leaves the highlight untouched.
        /// </summary>
        [NonSerialized]
        internal object pseriesOrSlice;

        /// <summary>
        /// Pixel area of the whole entry, used by HitTestMouseDown and HitTestMouseMove. It stays
        /// Rectangle.Empty, so zero size at the origin, until it is set. With the inclusive tests
        /// below, that matches only the point (0,0).
        /// </summary>
        [NonSerialized]
        internal System.Drawing.Rectangle prctMouseArea = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// Pixel area of the series title within the entry. The title hover, title press and title
        /// move tests all read it.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.Rectangle prctSeriesTitleMouseArea = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// Only the represented object is set here, so both rectangles stay empty until layout
        /// assigns them.
        /// </summary>
        internal LegendBoxMouseObject(object series)
        {
            this.pseriesOrSlice = series;
        }

        /// <summary>
        /// Updates the title hover state for the represented object and returns true only while the
        /// title is highlighted. The result is true only when highlighting is enabled on the legend
        /// box and both (pnx, pny) and the view's current mouse coordinates lie inside the title
        /// rectangle. In every other case it returns false. If the mouse has just left the title,
        /// it still records the hover, marks the cursor as changed and asks for a redraw, so the
        /// highlight can be removed.
        /// </summary>
        internal bool UpdateSeriesTitleHighlight(int pnx, int pny, LegendBoxBase legendBox, ViewBase view)
        {
            // The five branches differ only in the concrete type. The pie slice branch also
            // differs in how it requests a redraw.
            if (this.pseriesOrSlice is SeriesBaseXY)
            {
                SeriesBaseXY s = this.pseriesOrSlice as SeriesBaseXY;

                // Captures the previous in-name-area state before anything is changed. Entering
                // and leaving are detected by comparing against this value.
                bool bMouseInNameAreaWas = false;

                if (s != null)
                {
                    bMouseInNameAreaWas = s.m_bMouseInNameArea;
                }

                // Mouse over series title.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                {
                    // Bounds are inclusive on both sides. For a title rect at X=10, Y=20,
                    // Width=30, Height=15, Right is 40 and Bottom is 35, so x=40 or y=35 still
                    // counts as inside. Both the passed point and the view's current coordinate
                    // must pass.
                    if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                    {
                        if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                        {
                            if (view.m_mouseCoordinates.CurrentX >= this.prctSeriesTitleMouseArea.X && view.m_mouseCoordinates.CurrentX <= this.prctSeriesTitleMouseArea.Right)
                            {
                                if (view.m_mouseCoordinates.CurrentY >= this.prctSeriesTitleMouseArea.Y && view.m_mouseCoordinates.CurrentY <= this.prctSeriesTitleMouseArea.Bottom)
                                {
                                    view.m_mouseTarget.Item = legendBox;
                                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                    // True on the first frame inside the title, false while the
                                    // mouse stays inside. The cursor is therefore updated once per
                                    // entry, not on every move.
                                    legendBox.m_bMouseCursorChanged = !bMouseInNameAreaWas;

                                    if (s != null)
                                    {
                                        s.m_bMouseInNameArea = true;

                                        // A redraw is requested only on entry, so repeated moves
                                        // within the title do not trigger one each.
                                        if (!bMouseInNameAreaWas)
                                        {
                                            s.forceInvalidate();
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                // Reaching here means no hit, either because highlighting is off or the mouse is
                // outside. The flag is always cleared in that case.
                if (s != null)
                {
                    s.m_bMouseInNameArea = false;
                }

                // True only when the flag was set and has just been cleared, meaning the mouse
                // left the title. For example, was=true and now false: the hover is recorded, the
                // cursor is marked as changed and the series is redrawn once. If it was=false,
                // nothing happens.
                if (s != null && bMouseInNameAreaWas != s.m_bMouseInNameArea)
                {
                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                    legendBox.m_bMouseCursorChanged = true;
                    s.forceInvalidate();
                }
            }
            else if (this.pseriesOrSlice is SeriesBase3D)
            {
                // Same entry and exit logic for 3D series.
                SeriesBase3D s = this.pseriesOrSlice as SeriesBase3D;

                bool bMouseInNameAreaWas = false;

                if (s != null)
                {
                    bMouseInNameAreaWas = s.m_bMouseInNameArea;
                }

                // Mouse over series title.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                {
                    if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                    {
                        if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                        {
                            if (view.m_mouseCoordinates.CurrentX >= this.prctSeriesTitleMouseArea.X && view.m_mouseCoordinates.CurrentX <= this.prctSeriesTitleMouseArea.Right)
                            {
                                if (view.m_mouseCoordinates.CurrentY >= this.prctSeriesTitleMouseArea.Y && view.m_mouseCoordinates.CurrentY <= this.prctSeriesTitleMouseArea.Bottom)
                                {
                                    view.m_mouseTarget.Item = legendBox;
                                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                    legendBox.m_bMouseCursorChanged = !bMouseInNameAreaWas;

                                    if (s != null)
                                    {
                                        s.m_bMouseInNameArea = true;

                                        if (!bMouseInNameAreaWas)
                                        {
                                            s.forceInvalidate();
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                if (s != null)
                {
                    s.m_bMouseInNameArea = false;
                }

                if (s != null && bMouseInNameAreaWas != s.m_bMouseInNameArea)
                {
                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                    legendBox.m_bMouseCursorChanged = true;
                    s.forceInvalidate();
                }
            }
            else if (this.pseriesOrSlice is ViewPie3D.PieSlice)
            {
                // Same logic for pie slices, but the redraw is requested through a flag instead of
                // forceInvalidate.
                ViewPie3D.PieSlice s = this.pseriesOrSlice as ViewPie3D.PieSlice;

                bool bMouseInNameAreaWas = false;

                if (s != null)
                {
                    bMouseInNameAreaWas = s.m_bMouseInNameArea;
                }


                // Mouse over series title.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                {
                    if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                    {
                        if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                        {
                            if (view.m_mouseCoordinates.CurrentX >= this.prctSeriesTitleMouseArea.X && view.m_mouseCoordinates.CurrentX <= this.prctSeriesTitleMouseArea.Right)
                            {
                                if (view.m_mouseCoordinates.CurrentY >= this.prctSeriesTitleMouseArea.Y && view.m_mouseCoordinates.CurrentY <= this.prctSeriesTitleMouseArea.Bottom)
                                {
                                    view.m_mouseTarget.Item = legendBox;
                                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                    legendBox.m_bMouseCursorChanged = !bMouseInNameAreaWas;

                                    if (s != null)
                                    {
                                        s.m_bMouseInNameArea = true;

                                        if (!bMouseInNameAreaWas)
                                        {
                                            // Sets the slice's data-and-layout invalidation flag
                                            // in place of a direct redraw call.
                                            s.m_bInvalidateUpdateDataAndLayout = true;
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                if (s != null)
                {
                    s.m_bMouseInNameArea = false;
                }

                if (s != null && bMouseInNameAreaWas != s.m_bMouseInNameArea)
                {
                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                    legendBox.m_bMouseCursorChanged = true;
                    s.m_bInvalidateUpdateDataAndLayout = true;
                }
            }
            else if (this.pseriesOrSlice is SeriesBasePolar)
            {
                // Same entry and exit logic for polar series.
                SeriesBasePolar s = this.pseriesOrSlice as SeriesBasePolar;

                bool bMouseInNameAreaWas = false;

                if (s != null)
                {
                    bMouseInNameAreaWas = s.m_bMouseInNameArea;
                }

                // Mouse over series title.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                {
                    if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                    {
                        if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                        {
                            if (view.m_mouseCoordinates.CurrentX >= this.prctSeriesTitleMouseArea.X && view.m_mouseCoordinates.CurrentX <= this.prctSeriesTitleMouseArea.Right)
                            {
                                if (view.m_mouseCoordinates.CurrentY >= this.prctSeriesTitleMouseArea.Y && view.m_mouseCoordinates.CurrentY <= this.prctSeriesTitleMouseArea.Bottom)
                                {
                                    view.m_mouseTarget.Item = legendBox;
                                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                    legendBox.m_bMouseCursorChanged = !bMouseInNameAreaWas;

                                    if (s != null)
                                    {
                                        s.m_bMouseInNameArea = true;

                                        if (!bMouseInNameAreaWas)
                                        {
                                            s.forceInvalidate();
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                if (s != null)
                {
                    s.m_bMouseInNameArea = false;
                }

                if (s != null && bMouseInNameAreaWas != s.m_bMouseInNameArea)
                {
                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                    legendBox.m_bMouseCursorChanged = true;
                    s.forceInvalidate();
                }
            }
            else if (this.pseriesOrSlice is Sector)
            {
                // Same entry and exit logic for sectors.
                Sector s = this.pseriesOrSlice as Sector;

                bool bMouseInNameAreaWas = false;

                if (s != null)
                {
                    bMouseInNameAreaWas = s.m_bMouseInNameArea;
                }

                // Mouse over series title.
                if (legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                {
                    if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                    {
                        if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                        {
                            if (view.m_mouseCoordinates.CurrentX >= this.prctSeriesTitleMouseArea.X && view.m_mouseCoordinates.CurrentX <= this.prctSeriesTitleMouseArea.Right)
                            {
                                if (view.m_mouseCoordinates.CurrentY >= this.prctSeriesTitleMouseArea.Y && view.m_mouseCoordinates.CurrentY <= this.prctSeriesTitleMouseArea.Bottom)
                                {
                                    view.m_mouseTarget.Item = legendBox;
                                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                    legendBox.m_bMouseCursorChanged = !bMouseInNameAreaWas;

                                    if (s != null)
                                    {
                                        s.m_bMouseInNameArea = true;

                                        if (!bMouseInNameAreaWas)
                                        {
                                            s.forceInvalidate();
                                        }
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                if (s != null)
                {
                    s.m_bMouseInNameArea = false;
                }

                if (s != null && bMouseInNameAreaWas != s.m_bMouseInNameArea)
                {
                    legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                    legendBox.m_bMouseCursorChanged = true;
                    s.forceInvalidate();
                }
            }

            // Reached on a miss in any branch, including exit from the title, and for objects of
            // none of the five types.
            return false;
        }

        /// <summary>
        /// Tests a mouse press against the whole entry first and then against the title. A
        /// whole-entry hit needs both (pnx, pny) and the view's stored mouse-down coordinate inside
        /// prctMouseArea. It only sets the legend box as the mouse target and does not record the
        /// hovered object.
        /// </summary>
        internal bool HitTestMouseDown(int pnx, int pny, LegendBoxBase legendBox, ViewBase view)
        {
            if (pnx >= this.prctMouseArea.X && pnx <= this.prctMouseArea.Right)
            {
                if (pny >= this.prctMouseArea.Y && pny <= this.prctMouseArea.Bottom)
                {
                    if (view.m_pnMouseDownCoord.X >= this.prctMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctMouseArea.Right)
                    {
                        if (view.m_pnMouseDownCoord.Y >= this.prctMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctMouseArea.Bottom)
                        {
                            view.m_mouseTarget.Item = legendBox;
                            // Mouse over ItemName.
                            return true;
                        }
                    }
                }
            }

            // The title is tested only when m_bMoveFromSeriesTitle is off. On a title hit the
            // represented object is stored as the hovered series.
            if (!legendBox.m_bMoveFromSeriesTitle)
            {
                if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                {
                    if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                    {
                        if (view.m_pnMouseDownCoord.X >= this.prctSeriesTitleMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctSeriesTitleMouseArea.Right)
                        {
                            if (view.m_pnMouseDownCoord.Y >= this.prctSeriesTitleMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctSeriesTitleMouseArea.Bottom)
                            {
                                view.m_mouseTarget.Item = legendBox;
                                legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same as the title part of HitTestMouseDown but without the whole-entry test. It returns
        /// false whenever m_bMoveFromSeriesTitle is set.
        /// </summary>
        internal bool HitTestSeriesTitleMouseDown(int pnx, int pny, LegendBoxBase legendBox, ViewBase view)
        {
            if (!legendBox.m_bMoveFromSeriesTitle)
            {
                if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                {
                    if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                    {
                        if (view.m_pnMouseDownCoord.X >= this.prctSeriesTitleMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctSeriesTitleMouseArea.Right)
                        {
                            if (view.m_pnMouseDownCoord.Y >= this.prctSeriesTitleMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctSeriesTitleMouseArea.Bottom)
                            {
                                view.m_mouseTarget.Item = legendBox;
                                legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles mouse movement over the entry. Both (pnx, pny) and the view's stored mouse-down
        /// coordinate must lie inside the area being tested. A whole-entry hit moves mouse focus to
        /// the legend box. Otherwise the title area is tried, in the same way as HitTestMouseDown.
        /// </summary>
        internal bool HitTestMouseMove(int pnx, int pny, LegendBoxBase legendBox, ViewBase view)
        {
            if (pnx >= this.prctMouseArea.X && pnx <= this.prctMouseArea.Right)
            {
                if (pny >= this.prctMouseArea.Y && pny <= this.prctMouseArea.Bottom)
                {
                    if (view.m_pnMouseDownCoord.X >= this.prctMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctMouseArea.Right)
                    {
                        if (view.m_pnMouseDownCoord.Y >= this.prctMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctMouseArea.Bottom)
                        {
                            // The previous mouse target is reset to Idle before it is replaced, so
                            // two items do not both stay in a hover state. A target that is not a
                            // MouseItemBase is replaced without a reset.
                            MouseItemBase previousItem = view.m_mouseTarget.Item as MouseItemBase;

                            if (previousItem != null)
                            {
                                previousItem.m_objectMouseState = MouseItemBase.ObjectMouseState.Idle;
                            }

                            view.m_mouseTarget.Item = legendBox;
                            legendBox.m_itemMouseHover = this.pseriesOrSlice;
                            // Puts the legend box into its mouse-over state and flags a cursor
                            // change. This happens on every whole-entry hit, not only on entry.
                            legendBox.m_objectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
                            legendBox.m_bMouseCursorChanged = true;
                            return true;
                        }
                    }
                }
            }

            // Title fallback, skipped when m_bMoveFromSeriesTitle is set. It records
            // m_seriesMouseHover, whereas the whole-entry hit above records m_itemMouseHover.
            if (!legendBox.m_bMoveFromSeriesTitle)
            {
                if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                {
                    if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                    {
                        if (view.m_pnMouseDownCoord.X >= this.prctSeriesTitleMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctSeriesTitleMouseArea.Right)
                        {
                            if (view.m_pnMouseDownCoord.Y >= this.prctSeriesTitleMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctSeriesTitleMouseArea.Bottom)
                            {
                                view.m_mouseTarget.Item = legendBox;
                                legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Title-only variant for mouse moves. Its logic matches HitTestSeriesTitleMouseDown, using
        /// the view's stored mouse-down coordinate.
        /// </summary>
        internal bool HitTestSeriesTitleMouseMove(int pnx, int pny, LegendBoxBase legendBox, ViewBase view)
        {
            if (!legendBox.m_bMoveFromSeriesTitle)
            {
                if (pnx >= this.prctSeriesTitleMouseArea.X && pnx <= this.prctSeriesTitleMouseArea.Right)
                {
                    if (pny >= this.prctSeriesTitleMouseArea.Y && pny <= this.prctSeriesTitleMouseArea.Bottom)
                    {
                        if (view.m_pnMouseDownCoord.X >= this.prctSeriesTitleMouseArea.X && view.m_pnMouseDownCoord.X <= this.prctSeriesTitleMouseArea.Right)
                        {
                            if (view.m_pnMouseDownCoord.Y >= this.prctSeriesTitleMouseArea.Y && view.m_pnMouseDownCoord.Y <= this.prctSeriesTitleMouseArea.Bottom)
                            {
                                view.m_mouseTarget.Item = legendBox;
                                legendBox.m_seriesMouseHover = this.pseriesOrSlice;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
