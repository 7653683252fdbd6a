/*
 * Hit-tests one legend box entry during mouse events and updates the legend box and the linked
 * object to match. The entry keeps the object it stands for and two screen rectangles, one around
 * its symbol and one around its title, both empty until assigned. Each handler needs the event
 * point and a point stored on the view, the last move position or the mouse-down position, inside
 * the same rectangle. On a hit it makes the legend box the captured mouse item and returns true.
 * OnMouseMove also switches the linked object's legend-hover highlight and invalidates its styling
 * when that flag flips.
 */
using System;
using System.Drawing;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Styling;
using Arction.LightningChartUltimate.Titles;

namespace Arction.LightningChartUltimate.Views
{
    /// <summary>
    /// Legendbox' mouse object settings
    /// </summary>
    public class LegendBoxMouseObject
    {
        /// <summary>
        /// The object this entry represents. Its runtime type picks the highlight branch in
        /// OnMouseMove, and it is what gets handed to the legend box as pChildItem or pMouseObject.
        /// </summary>
        [NonSerialized]
        internal object m_linkedObject = null;
        /// <summary>
        /// Symbol area, tested only by OnMouseDown and OnMouseUp. Bounds are inclusive, so an empty
        /// rectangle still matches the single point (0,0).
        /// </summary>
        [NonSerialized]
        internal Rectangle m_symbolRectf = Rectangle.Empty;
        /// <summary>
        /// Title area, tested by every handler; in OnMouseMove it drives the hover highlight.
        /// </summary>
        [NonSerialized]
		internal Rectangle m_seriesTitleRectf = Rectangle.Empty;

        internal LegendBoxMouseObject(object linkedObject)        
        {
            // The rectangles keep their empty defaults here and must be assigned before hit tests
            // can match anything beyond (0,0).
            m_linkedObject = linkedObject;
        }

        /// <summary>
        /// Returns true only when the legend box allows highlighting by title and both the current
        /// point and viewBase.m_lastMouseCoord lie in the title rectangle. On a miss, a highlighted
        /// object is un-highlighted and false is returned. The five branches differ only in the
        /// linked object's type and, for pie slices, in how the change is flagged. An object of any
        /// other type is left untouched.
        /// </summary>
        internal bool OnMouseMove(int iX, int iY, LegendBoxBase lb, ViewBase viewBase)
        {
            // XY series branch. mouseHighlight keeps the flag as it was before this event so the
            // code can tell whether the highlight state actually changes.
            if (m_linkedObject is SeriesXY.SeriesBaseXY)
            {
                SeriesXY.SeriesBaseXY linkedObject = m_linkedObject as SeriesXY.SeriesBaseXY;
                bool mouseHighlight = false;
                if (linkedObject != null)
                {
                    mouseHighlight = linkedObject.m_doHighlightByLegendMouseOver;
                }

                // Inclusive bounds test: with X=10 and Width=50, Right is 60, so iX=60 counts as
                // inside and iX=61 does not. The same test must also pass for m_lastMouseCoord.
                if (lb.m_bHighlightSeriesWhenMouseOverTitle && 
                    (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) && 
                    (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                    (viewBase.m_lastMouseCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_lastMouseCoord.X <= m_seriesTitleRectf.Right) &&
                    (viewBase.m_lastMouseCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_lastMouseCoord.Y <= m_seriesTitleRectf.Bottom)
                    )
                {
                    // Capturing the legend box and naming the hovered entry in pChildItem happens
                    // on every hit, even when the highlight was already on.
                    viewBase.m_mouseItemCaptured.Item = lb;
                    lb.pChildItem = m_linkedObject;
                    // The legend box is marked changed only on the step from not highlighted to
                    // highlighted; repeated moves inside the title leave it false.
                    lb.m_bLegendBoxChanged = !mouseHighlight;
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = true;
                        if (!mouseHighlight)
                        {
                            // Styling is rebuilt only when the highlight is new, so staying over
                            // the title does not invalidate it on every move.
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                    return true;
                }
                else
                {
                    if (linkedObject != null)
                    {
                        // Cleared on every miss, whether or not it was set.
                        linkedObject.m_doHighlightByLegendMouseOver = false;
                    }
                    if (linkedObject != null)
                    {
                        // True only when the object was highlighted before this event, that is,
                        // the pointer has just left the title. The legend box is then marked
                        // changed and styling invalidated once.
                        if (mouseHighlight != linkedObject.m_doHighlightByLegendMouseOver)
                        {
                            lb.pChildItem = m_linkedObject;
                            lb.m_bLegendBoxChanged = true;
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                }
            }
            else if (m_linkedObject is Series3D.SeriesBase3D)
            {
                // 3D series branch; same steps as the XY branch.
                Series3D.SeriesBase3D linkedObject = m_linkedObject as Series3D.SeriesBase3D;
                bool mouseHighlight = false;
                if (linkedObject != null)
                {
                    mouseHighlight = linkedObject.m_doHighlightByLegendMouseOver;
                }

                if (lb.m_bHighlightSeriesWhenMouseOverTitle &&
                    (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) &&
                    (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                    (viewBase.m_lastMouseCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_lastMouseCoord.X <= m_seriesTitleRectf.Right) &&
                    (viewBase.m_lastMouseCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_lastMouseCoord.Y <= m_seriesTitleRectf.Bottom)
                    )
                {
                    viewBase.m_mouseItemCaptured.Item = lb;
                    lb.pChildItem = m_linkedObject;
                    lb.m_bLegendBoxChanged = !mouseHighlight;
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = true;
                        if (!mouseHighlight)
                        {
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                    return true;
                }
                else
                {
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = false;
                    }
                    if (linkedObject != null)
                    {
                        if (mouseHighlight != linkedObject.m_doHighlightByLegendMouseOver)
                        {
                            lb.pChildItem = m_linkedObject;
                            lb.m_bLegendBoxChanged = true;
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                }
            }
            else if (m_linkedObject is Views.ViewPie3D.PieSlice)
            {
                // Pie slice branch: same hit logic, but a change is signalled by setting
                // m_bHighlightChanged on the slice instead of invalidating series styling.
                Views.ViewPie3D.PieSlice linkedObject = m_linkedObject as Views.ViewPie3D.PieSlice;
                bool mouseHighlight = false;
                if (linkedObject != null)
                {
                    mouseHighlight = linkedObject.m_doHighlightByLegendMouseOver;
                }

                if (lb.m_bHighlightSeriesWhenMouseOverTitle && 
                    (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) && 
                    (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                    (viewBase.m_lastMouseCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_lastMouseCoord.X <= m_seriesTitleRectf.Right) &&
                    (viewBase.m_lastMouseCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_lastMouseCoord.Y <= m_seriesTitleRectf.Bottom)
                    )
                {
                    viewBase.m_mouseItemCaptured.Item = lb;
                    lb.pChildItem = m_linkedObject;
                    lb.m_bLegendBoxChanged = !mouseHighlight;
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = true;
                        if (!mouseHighlight)
                        {
                            // Set only when the slice was not highlighted before this event;
                            // otherwise the flag is left as it is.
                            linkedObject.m_bHighlightChanged = true;
                        }
                    }
                    return true;
                }
                else
                {
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = false;
                    }
                    if (linkedObject != null)
                    {
                        if (mouseHighlight != linkedObject.m_doHighlightByLegendMouseOver)
                        {
                            lb.pChildItem = m_linkedObject;
                            lb.m_bLegendBoxChanged = true;
                            // Leaving the title flags the slice the same way entering it does, so
                            // one flag covers both directions.
                            linkedObject.m_bHighlightChanged = true;
                        }
                    }
                }
            }
            else if (m_linkedObject is SeriesPolar.SeriesBasePolar)
            {
                // Polar series branch; same steps as the XY branch.
                SeriesPolar.SeriesBasePolar linkedObject = m_linkedObject as SeriesPolar.SeriesBasePolar;
                bool mouseHighlight = false;
                if (linkedObject != null)
                {
                    mouseHighlight = linkedObject.m_doHighlightByLegendMouseOver;
                }

                if (lb.m_bHighlightSeriesWhenMouseOverTitle && 
                    (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) && 
                    (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                    (viewBase.m_lastMouseCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_lastMouseCoord.X <= m_seriesTitleRectf.Right) &&
                    (viewBase.m_lastMouseCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_lastMouseCoord.Y <= m_seriesTitleRectf.Bottom)
                    )
                {
                    viewBase.m_mouseItemCaptured.Item = lb;
                    lb.pChildItem = m_linkedObject;
                    lb.m_bLegendBoxChanged = !mouseHighlight;
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = true;
                        if (!mouseHighlight)
                        {
							linkedObject.InvalidateSeriesStyling();
                        }
                    }
                    return true;
                }
                else
                {
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = false;
                    }
                    if (linkedObject != null)
                    {
                        if (mouseHighlight != linkedObject.m_doHighlightByLegendMouseOver)
                        {
                            lb.pChildItem = m_linkedObject;
                            lb.m_bLegendBoxChanged = true;
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                }
            }
            else if (m_linkedObject is SeriesPolar.Sector)
            {
                // Polar sector branch; same steps as the XY branch.
                SeriesPolar.Sector linkedObject = m_linkedObject as SeriesPolar.Sector;
                bool mouseHighlight = false;
                if (linkedObject != null)
                {
                    mouseHighlight = linkedObject.m_doHighlightByLegendMouseOver;
                }

                if (lb.m_bHighlightSeriesWhenMouseOverTitle && 
                    (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) && 
                    (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                    (viewBase.m_lastMouseCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_lastMouseCoord.X <= m_seriesTitleRectf.Right) &&
                    (viewBase.m_lastMouseCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_lastMouseCoord.Y <= m_seriesTitleRectf.Bottom)
                    )
                {
                    viewBase.m_mouseItemCaptured.Item = lb;
                    lb.pChildItem = m_linkedObject;
                    lb.m_bLegendBoxChanged = !mouseHighlight;
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = true;
                        if (!mouseHighlight)
                        {
							linkedObject.InvalidateSeriesStyling();
                        }
                    }
                    return true;
                }
                else
                {
                    if (linkedObject != null)
                    {
                        linkedObject.m_doHighlightByLegendMouseOver = false;
                    }
                    if (linkedObject != null)
                    {
                        if (mouseHighlight != linkedObject.m_doHighlightByLegendMouseOver)
                        {
                            lb.pChildItem = m_linkedObject;
                            lb.m_bLegendBoxChanged = true;
                            linkedObject.InvalidateSeriesStyling();
                        }
                    }
                }
            }
            // Reached for a miss in any branch and for linked objects of a type not listed above.
            return false;
        }

        /// <summary>
        /// The symbol rectangle is tested before the title rectangle, so a point inside both counts
        /// as a symbol hit. Both tests use viewBase.m_pnMouseDownCoord as the second point.
        /// </summary>
        internal bool OnMouseDown(int iX, int iY, LegendBoxBase lb, ViewBase viewBase)
        {
            if ((iX >= m_symbolRectf.X) && (iX <= m_symbolRectf.Right) &&
                (iY >= m_symbolRectf.Y) && (iY <= m_symbolRectf.Bottom) &&
                (viewBase.m_pnMouseDownCoord.X >= m_symbolRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_symbolRectf.Right) &&
                (viewBase.m_pnMouseDownCoord.Y >= m_symbolRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_symbolRectf.Bottom)
                )
            {
                // A symbol hit only captures the legend box; pChildItem is not set.
                viewBase.m_mouseItemCaptured.Item = lb;
                return true;
            }
            else if ((lb.m_bMoveFromSeriesTitle == false) &&
                (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) &&
                (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                (viewBase.m_pnMouseDownCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_seriesTitleRectf.Right) &&
                (viewBase.m_pnMouseDownCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_seriesTitleRectf.Bottom)
                )
            {
                // Reached only when lb.m_bMoveFromSeriesTitle is false and the title rectangle
                // holds both points; while that flag is true, title presses return false.
                viewBase.m_mouseItemCaptured.Item = lb;
                lb.pChildItem = m_linkedObject;    //through this pChildItem, we know which series title is hit
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same title test as OnMouseDown with the mouse-down position as the second point; the
        /// symbol rectangle is not tested here.
        /// </summary>
        internal bool OnMouseDoubleClick(int iX, int iY, LegendBoxBase lb, ViewBase viewBase)
        {
            if ((lb.m_bMoveFromSeriesTitle == false) &&
                (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) &&
                (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                (viewBase.m_pnMouseDownCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_seriesTitleRectf.Right) &&
                (viewBase.m_pnMouseDownCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_seriesTitleRectf.Bottom)
                )
            {
                viewBase.m_mouseItemCaptured.Item = lb;
                lb.pChildItem = m_linkedObject;    //through this pChildItem, we know which title item is hit
                return true;
            }
            return false;
        }

        /// <summary>
        /// A symbol hit hands the linked object to the legend box as pMouseObject and sets the
        /// IdleMouseOver state. A title hit instead sets pChildItem, as on mouse down. Symbol wins
        /// when both match.
        /// </summary>
        internal bool OnMouseUp(int iX, int iY, LegendBoxBase lb, ViewBase viewBase)
        {
			if ((iX >= m_symbolRectf.X) && (iX <= m_symbolRectf.Right) &&
				(iY >= m_symbolRectf.Y) && (iY <= m_symbolRectf.Bottom) &&
				(viewBase.m_pnMouseDownCoord.X >= m_symbolRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_symbolRectf.Right) &&
				(viewBase.m_pnMouseDownCoord.Y >= m_symbolRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_symbolRectf.Bottom)
				)
			{
				// The previously captured item is set back to Idle before the legend box takes
				// over the capture. A captured item that is not a MouseItemBase is simply
				// replaced.
				MouseItemBase mib = viewBase.m_mouseItemCaptured.Item as MouseItemBase;
				if (mib != null)
				{
					mib.m_MouseState = MouseItemBase.ObjectMouseState.Idle;
				}
				viewBase.m_mouseItemCaptured.Item = lb;
				lb.pMouseObject = m_linkedObject;
				lb.m_MouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
				// Marked changed on every symbol release, unlike the hover path in OnMouseMove,
				// which marks it only when the highlight flips.
				lb.m_bLegendBoxChanged = true;

				return true;
			}
			else if ((lb.m_bMoveFromSeriesTitle == false) &&
				(iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) &&
				(iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
				(viewBase.m_pnMouseDownCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_seriesTitleRectf.Right) &&
				(viewBase.m_pnMouseDownCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_seriesTitleRectf.Bottom)
				)
			{
				viewBase.m_mouseItemCaptured.Item = lb;
				lb.pChildItem = m_linkedObject;    //through this pChildItem, we know which title item is hit
				return true;
			}

			return false;
        }

        /// <summary>
        /// Same test as OnMouseDoubleClick: only the title rectangle counts, and the second point
        /// is the mouse-down position, so a press that began outside the title never matches here.
        /// </summary>
        internal bool OnMouseClick(int iX, int iY, LegendBoxBase lb, ViewBase viewBase)
        {
            if ((lb.m_bMoveFromSeriesTitle == false) &&
                (iX >= m_seriesTitleRectf.X) && (iX <= m_seriesTitleRectf.Right) &&
                (iY >= m_seriesTitleRectf.Y) && (iY <= m_seriesTitleRectf.Bottom) &&
                (viewBase.m_pnMouseDownCoord.X >= m_seriesTitleRectf.X) && (viewBase.m_pnMouseDownCoord.X <= m_seriesTitleRectf.Right) &&
                (viewBase.m_pnMouseDownCoord.Y >= m_seriesTitleRectf.Y) && (viewBase.m_pnMouseDownCoord.Y <= m_seriesTitleRectf.Bottom)
                )
            {
                viewBase.m_mouseItemCaptured.Item = lb;
                lb.pChildItem = m_linkedObject;    //through this pChildItem, we know which title item is hit
                return true;
            }
            return false;
        }
    }   // class LegendBoxMouseObject
}   // namespace
