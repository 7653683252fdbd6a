/*
 * Hit-tests mouse positions against two pixel rectangles that belong to one legend entry. On a hit
 * it updates the legend box, the view's current mouse item and the entry's series or slice. The
 * owner object stored by the constructor decides which branch ProcessOnMouseMove takes. That
 * method turns series highlighting on while the pointer is over the entry and off otherwise, and
 * it notifies the series or requests a redraw only when the highlight flag actually flips. The
 * mouse-down methods test the title and move rectangles against both the current point and the
 * view's stored mouse-down point, and they claim the legend box as the view's mouse item on a hit.
 * Every method returns true only when it claimed the mouse.
 */
using System;

using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewPie3D;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using System.Windows;

using Drawing = System.Drawing;
using DrawingDrawing2D = System.Drawing.Drawing2D;
using WMedia = System.Windows.Media;
using DMedia = System.Drawing;


namespace Arction.Wpf.SemibindableCharting.Views
{
    public class LegendBoxMouseObject : IDisposable
    {
        [System.NonSerialized]
        internal object m_objParent = null;

        [System.NonSerialized]
        internal Drawing.Rectangle m_rectTitle = Drawing.Rectangle.Empty;

        [System.NonSerialized]
        internal Drawing.Rectangle m_rectMove = Drawing.Rectangle.Empty;

        /// <summary>
        /// Stores the owner whose runtime type selects the ProcessOnMouseMove branch.
        /// </summary>
        internal LegendBoxMouseObject(object objParent)
        {
            m_objParent = objParent;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only drops the owner reference. After this, ProcessOnMouseMove returns false, and a
            // mouse-down hit stores null as the legend's hovered item.
            m_objParent = null;
        }

        public void Dispose()
        {
            // Finalization is suppressed before Dispose(true) runs. The order has no effect here
            // because Dispose(bool) only clears a field.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// A hit requires both the current point (x, y) and the view's previous position
        /// m_pntPositionOld to lie in m_rectMove. So the first move event that enters the area from
        /// outside does not count yet. When the test fails, the highlight is cleared, and this also
        /// happens when the legend's highlight-on-hover option is off.
        /// </summary>
        internal bool ProcessOnMouseMove(int x, int y, LegendBoxBase obxLegend, ViewBase viewBase)
        {
            //XY
            if (m_objParent is SeriesBaseXY)
            {
                SeriesBaseXY series = m_objParent as SeriesBaseXY;

                // Highlight state before this move. Comparing against it later makes notifications
                // fire only on a change.
                bool bIsSeriesHighlighted = false;
                if (series != null)
                {
                    bIsSeriesHighlighted = series.m_bHighlightSeries;
                }

                if (obxLegend.m_bHighlightSeriesWhenMouseOverTitle &&
                    x >= m_rectMove.X && x <= m_rectMove.Right &&
                    y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                    viewBase.m_pntPositionOld.X >= m_rectMove.X && viewBase.m_pntPositionOld.Y >= m_rectMove.Y &&
                    viewBase.m_pntPositionOld.X <= m_rectMove.Right && viewBase.m_pntPositionOld.Y <= m_rectMove.Bottom
                    )
                {
                    // Claims the mouse for the legend box and records which entry is hovered.
                    viewBase.mouseItem.Item = obxLegend;
                    obxLegend.m_objMouseOverItem = m_objParent;

                    // A redraw is requested only on the transition into highlight. On a first hit
                    // the old flag is false, so this writes true; on later moves inside the area
                    // the old flag is true, so it writes false.
                    obxLegend.m_bRecalcRenderData = !bIsSeriesHighlighted;

                    if (series != null)
                    {
                        series.m_bHighlightSeries = true;
                        if (bIsSeriesHighlighted == false)
                        {
                            // XY series are notified with false. The 3D and polar branches call
                            // the parameterless overload.
                            series.PropertyChangeMouseEvent(false);
                        }
                    }
                    return true;
                }
                else
                {
                    if (series != null)
                    {
                        // Cleared on every miss, whether or not the series was highlighted.
                        series.m_bHighlightSeries = false;
                    }

                    // Because the flag was just set to false, this holds only for a series that
                    // was highlighted before, i.e. the pointer has just left the area. The legend
                    // then redraws and the series is notified once.
                    if (series != null && bIsSeriesHighlighted != series.m_bHighlightSeries)
                    {
                        obxLegend.m_objMouseOverItem = m_objParent;
                        obxLegend.m_bRecalcRenderData = true;
                        series.PropertyChangeMouseEvent(false);
                    }
                }
            }

            //XYZ
            else if (m_objParent is Arction.Wpf.SemibindableCharting.Series3D.SeriesBase3D)
            {
                Arction.Wpf.SemibindableCharting.Series3D.SeriesBase3D series = m_objParent as Arction.Wpf.SemibindableCharting.Series3D.SeriesBase3D;

                bool bIsSeriesHighlighted = false;
                if (series != null)
                {
                    bIsSeriesHighlighted = series.m_bHighlightSeries;
                }

                if (obxLegend.m_bHighlightSeriesWhenMouseOverTitle &&
                    x >= m_rectMove.X && x <= m_rectMove.Right &&
                    y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                    viewBase.m_pntPositionOld.X >= m_rectMove.X && viewBase.m_pntPositionOld.Y >= m_rectMove.Y &&
                    viewBase.m_pntPositionOld.X <= m_rectMove.Right && viewBase.m_pntPositionOld.Y <= m_rectMove.Bottom
                    )
                {
                    viewBase.mouseItem.Item = obxLegend;
                    obxLegend.m_objMouseOverItem = m_objParent;

                    obxLegend.m_bRecalcRenderData = !bIsSeriesHighlighted;

                    if (series != null)
                    {
                        series.m_bHighlightSeries = true;
                        if (bIsSeriesHighlighted == false)
                        {
                            series.PropertyChangeMouseEvent();
                        }
                    }
                    return true;
                }
                else
                {
                    if (series != null)
                    {
                        series.m_bHighlightSeries = false;
                    }

                    if (series != null && bIsSeriesHighlighted != series.m_bHighlightSeries)
                    {
                        obxLegend.m_objMouseOverItem = m_objParent;
                        obxLegend.m_bRecalcRenderData = true;
                        series.PropertyChangeMouseEvent();
                    }
                }
            }

            //Pie 3D
            else if (m_objParent is PieSlice)
            {
                // Same hover logic as the XY branch, but a pie slice is not notified through a
                // method. Instead its m_bDataChanged flag is set on each transition.
                PieSlice series = m_objParent as PieSlice;

                bool bIsSeriesHighlighted = false;
                if (series != null)
                {
                    bIsSeriesHighlighted = series.m_bHighlightSeries;
                }

                if (obxLegend.m_bHighlightSeriesWhenMouseOverTitle &&
                    x >= m_rectMove.X && x <= m_rectMove.Right &&
                    y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                    viewBase.m_pntPositionOld.X >= m_rectMove.X && viewBase.m_pntPositionOld.Y >= m_rectMove.Y &&
                    viewBase.m_pntPositionOld.X <= m_rectMove.Right && viewBase.m_pntPositionOld.Y <= m_rectMove.Bottom
                    )
                {
                    viewBase.mouseItem.Item = obxLegend;
                    obxLegend.m_objMouseOverItem = m_objParent;

                    obxLegend.m_bRecalcRenderData = !bIsSeriesHighlighted;

                    if (series != null)
                    {
                        series.m_bHighlightSeries = true;
                        if (bIsSeriesHighlighted == false)
                        {
                            series.m_bDataChanged = true;
                        }
                    }
                    return true;
                }
                else
                {
                    if (series != null)
                    {
                        series.m_bHighlightSeries = false;
                    }

                    if (series != null && bIsSeriesHighlighted != series.m_bHighlightSeries)
                    {
                        obxLegend.m_objMouseOverItem = m_objParent;
                        obxLegend.m_bRecalcRenderData = true;
                        series.m_bDataChanged = true;
                    }
                }
            }

            //Round
            else if (m_objParent is Arction.Wpf.SemibindableCharting.SeriesRound.SeriesBaseRound)
            {
                // Same logic as the XY branch; round series are also notified with false.
                Arction.Wpf.SemibindableCharting.SeriesRound.SeriesBaseRound series = m_objParent as Arction.Wpf.SemibindableCharting.SeriesRound.SeriesBaseRound;

                bool bIsSeriesHighlighted = false;
                if (series != null)
                {
                    bIsSeriesHighlighted = series.m_bHighlightSeries;
                }

                if (obxLegend.m_bHighlightSeriesWhenMouseOverTitle &&
                    x >= m_rectMove.X && x <= m_rectMove.Right &&
                    y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                    viewBase.m_pntPositionOld.X >= m_rectMove.X && viewBase.m_pntPositionOld.Y >= m_rectMove.Y &&
                    viewBase.m_pntPositionOld.X <= m_rectMove.Right && viewBase.m_pntPositionOld.Y <= m_rectMove.Bottom
                    )
                {
                    viewBase.mouseItem.Item = obxLegend;
                    obxLegend.m_objMouseOverItem = m_objParent;

                    obxLegend.m_bRecalcRenderData = !bIsSeriesHighlighted;

                    if (series != null)
                    {
                        series.m_bHighlightSeries = true;
                        if (bIsSeriesHighlighted == false)
                        {
                            series.PropertyChangeMouseEvent(false);
                        }
                    }
                    return true;
                }
                else
                {
                    if (series != null)
                    {
                        series.m_bHighlightSeries = false;
                    }

                    if (series != null && bIsSeriesHighlighted != series.m_bHighlightSeries)
                    {
                        obxLegend.m_objMouseOverItem = m_objParent;
                        obxLegend.m_bRecalcRenderData = true;
                        series.PropertyChangeMouseEvent(false);
                    }
                }
            }

            //Polar
            else if (m_objParent is Arction.Wpf.SemibindableCharting.SeriesPolar.Sector)
            {
                // Same logic as the 3D branch; polar sectors are notified through the
                // parameterless call.
                Arction.Wpf.SemibindableCharting.SeriesPolar.Sector series = m_objParent as Arction.Wpf.SemibindableCharting.SeriesPolar.Sector;

                bool bIsSeriesHighlighted = false;
                if (series != null)
                {
                    bIsSeriesHighlighted = series.m_bHighlightSeries;
                }

                if (obxLegend.m_bHighlightSeriesWhenMouseOverTitle &&
                    x >= m_rectMove.X && x <= m_rectMove.Right &&
                    y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                    viewBase.m_pntPositionOld.X >= m_rectMove.X && viewBase.m_pntPositionOld.Y >= m_rectMove.Y &&
                    viewBase.m_pntPositionOld.X <= m_rectMove.Right && viewBase.m_pntPositionOld.Y <= m_rectMove.Bottom
                    )
                {
                    viewBase.mouseItem.Item = obxLegend;
                    obxLegend.m_objMouseOverItem = m_objParent;

                    obxLegend.m_bRecalcRenderData = !bIsSeriesHighlighted;

                    if (series != null)
                    {
                        series.m_bHighlightSeries = true;
                        if (bIsSeriesHighlighted == false)
                        {
                            series.PropertyChangeMouseEvent();
                        }
                    }
                    return true;
                }
                else
                {
                    if (series != null)
                    {
                        series.m_bHighlightSeries = false;
                    }

                    if (series != null && bIsSeriesHighlighted != series.m_bHighlightSeries)
                    {
                        obxLegend.m_objMouseOverItem = m_objParent;
                        obxLegend.m_bRecalcRenderData = true;
                        series.PropertyChangeMouseEvent();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both tests need the current point and the view's recorded mouse-down point
        /// m_pnMouseDownCoord inside the same rectangle. The title test runs first, so a point
        /// inside both rectangles claims the legend without setting the hovered entry. The move
        /// test is skipped entirely while the legend's m_bMoveFromSeriesTitle is true.
        /// </summary>
        internal bool ProcessOnMouseDown(int x, int y, LegendBoxBase obxLegend, ViewBase viewBase)
        {
            if (x >= m_rectTitle.X && x <= m_rectTitle.Right &&
                y >= m_rectTitle.Y && y <= m_rectTitle.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectTitle.X && viewBase.m_pnMouseDownCoord.X <= m_rectTitle.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectTitle.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectTitle.Bottom
                )
            {
                // On a title hit the legend becomes the mouse item, but m_objMouseOverItem keeps
                // its previous value.
                viewBase.mouseItem.Item = obxLegend;
                return true;
            }

            // Reached only after a title miss. A hit here also records this entry's owner as the
            // legend's hovered item.
            if (obxLegend.m_bMoveFromSeriesTitle == false &&
                x >= m_rectMove.X && x <= m_rectMove.Right &&
                y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectMove.X && viewBase.m_pnMouseDownCoord.X <= m_rectMove.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectMove.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectMove.Bottom
                )
            {
                viewBase.mouseItem.Item = obxLegend;
                obxLegend.m_objMouseOverItem = m_objParent;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only the move-rectangle test, with the same condition and effects as the second
        /// test of ProcessOnMouseDown.
        /// </summary>
        internal bool ProcessOnMouseDown1(int x, int y, LegendBoxBase obxLegend, ViewBase viewBase)
        {
            if (obxLegend.m_bMoveFromSeriesTitle == false &&
                x >= m_rectMove.X && x <= m_rectMove.Right &&
                y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectMove.X && viewBase.m_pnMouseDownCoord.X <= m_rectMove.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectMove.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectMove.Bottom
                )
            {
                viewBase.mouseItem.Item = obxLegend;
                obxLegend.m_objMouseOverItem = m_objParent;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like ProcessOnMouseDown, except that a title hit also resets the previous mouse item to
        /// Idle. It then puts the legend into hover state and stores this entry's owner in
        /// m_objNeedToChangeBySeriesToTheseLegendBoxSeries.
        /// </summary>
        internal bool ProcessOnMouseDown2(int x, int y, LegendBoxBase obxLegend, ViewBase viewBase)
        {
            if (x >= m_rectTitle.X && x <= m_rectTitle.Right &&
                y >= m_rectTitle.Y && y <= m_rectTitle.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectTitle.X && viewBase.m_pnMouseDownCoord.X <= m_rectTitle.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectTitle.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectTitle.Bottom
                )
            {
                // The previous item must be read before mouseItem.Item is overwritten below, or it
                // could not be reset. Items that are not MouseItemBase are left untouched.
                MouseItemBase item = viewBase.mouseItem.Item as MouseItemBase;
                if (item != null)
                {
                    item.m_eState = MouseItemBase.ObjectMouseState.Idle;
                }
                viewBase.mouseItem.Item = obxLegend;
                obxLegend.m_objNeedToChangeBySeriesToTheseLegendBoxSeries = m_objParent;
                obxLegend.m_eState = MouseItemBase.ObjectMouseState.IdleMouseOver;
                // The legend is redrawn so that the new state shows.
                obxLegend.m_bRecalcRenderData = true;
                return true;
            }

            else if (obxLegend.m_bMoveFromSeriesTitle == false &&
                x >= m_rectMove.X && x <= m_rectMove.Right &&
                y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectMove.X && viewBase.m_pnMouseDownCoord.X <= m_rectMove.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectMove.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectMove.Bottom
                )
            {
                // Reached only when the title test failed; it has the same effects as
                // ProcessOnMouseDown1.
                viewBase.mouseItem.Item = obxLegend;
                obxLegend.m_objMouseOverItem = m_objParent;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same condition and effects as ProcessOnMouseDown1.
        /// </summary>
        internal bool ProcessOnMouseDown3(int x, int y, LegendBoxBase obxLegend, ViewBase viewBase)
        {
            if (obxLegend.m_bMoveFromSeriesTitle == false &&
                x >= m_rectMove.X && x <= m_rectMove.Right &&
                y >= m_rectMove.Y && y <= m_rectMove.Bottom &&

                viewBase.m_pnMouseDownCoord.X >= m_rectMove.X && viewBase.m_pnMouseDownCoord.X <= m_rectMove.Right &&
                viewBase.m_pnMouseDownCoord.Y >= m_rectMove.Y && viewBase.m_pnMouseDownCoord.Y <= m_rectMove.Bottom
                )
            {
                viewBase.mouseItem.Item = obxLegend;
                obxLegend.m_objMouseOverItem = m_objParent;
                return true;
            }

            return false;
        }
    }
}
