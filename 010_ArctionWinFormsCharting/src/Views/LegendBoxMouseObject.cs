/*
 * Tracks the hit areas of one legend-box entry and the series-like object it stands for, and
 * answers mouse events for that entry. Each MoveItem_* handler tests the event position against
 * either the whole-box rectangle or the series-name rectangle, with inclusive edges. It also tests
 * a second position: view.m_pnMouseDownCoord for presses and clicks, and view.O.JE/view.O.KE for
 * moves. On a hit the handler makes the legend box the view's current mouse item through
 * view.m_eMouseObjectStatus.Item, usually records m_series as the legend box's event target, and
 * returns true. MouseMove also keeps the entry's m_bIsMouseOver flag in step and asks for a
 * repaint only when that flag changes.
 */
using System;
using System.Drawing;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Views
{
	/// <summary>
	/// LegendBoxMouseObject class.
	/// </summary>
	public partial class LegendBoxMouseObject : IDisposable
	{
		// Rectangular area for LightningChart object itself for changing position of the legend box.
		[NonSerialized()]
		internal Rectangle m_rectangle_for_itself = Rectangle.Empty;
		// Rectangular area for SeriesName for mouse moving.
		[NonSerialized()]
		internal Rectangle m_rectangle_for_SeriesName = Rectangle.Empty;
		// Series over which we are
		[NonSerialized()]
		internal object m_series;

		#region Internal

		/// <summary>
		/// The object is stored untyped. MoveItem_MouseMove picks its behavior by testing it
		/// against SeriesBaseXY, SeriesBase3D, PieSlice, SeriesBaseRound and Sector in that order,
		/// and any other type, or null, gets no hover handling.
		/// </summary>
		internal LegendBoxMouseObject(object series)
		{
			m_series = series;
		}

		/// <summary>
		/// Only the series reference is dropped; both rectangles keep their values. Afterwards
		/// MoveItem_MouseMove returns false, while the click and press handlers still record the
		/// now-null m_series as the target on a series-name hit.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			m_series = null;
		}

		#endregion

		#region IDisposable

        /// <summary>
        /// Releases resources associated with this LegendBoxMouseObject instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

		#endregion

        /// <summary>
        /// Returns true only while hover highlighting is enabled and both the move position and
        /// view.O.JE/view.O.KE fall inside the series-name rectangle; every other case returns
        /// false. Edges count as inside: with X = 10 and Width = 50, Right is 60, so x = 60 hits
        /// but x = 61 does not.
        /// </summary>
        internal bool MoveItem_MouseMove(int x, int y, LegendBoxBase legendbox, ViewBase view)
		{
			if (m_series is SeriesBaseXY)
			{
				SeriesBaseXY oSeries = (m_series as SeriesBaseXY);
				bool prevValue = false;
				if (oSeries != null)
				{
					prevValue = oSeries.m_bIsMouseOver;
				}

				// The highlight flag and both coordinate pairs must all pass. With
				// m_bHighlightSeriesWhenMouseOverTitle false the code always takes the leaving
				// branch, which clears any hover flag set earlier.
				if (legendbox.m_bHighlightSeriesWhenMouseOverTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.O.JE >= m_rectangle_for_SeriesName.X && view.O.JE <= m_rectangle_for_SeriesName.Right && view.O.KE >= m_rectangle_for_SeriesName.Y && view.O.KE <= m_rectangle_for_SeriesName.Bottom)
				{
					view.m_eMouseObjectStatus.Item = legendbox;
					legendbox.m_mouseEventTarget = m_series;
					// A repaint is requested only on the move into hover, so staying over the
					// title causes one repaint. On the first move prevValue is false and the
					// request becomes true; on later moves prevValue is true and the request is
					// written back to false.
					legendbox.m_bGraphicsInvalidationNeeded = !prevValue;
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = true;
						if (!prevValue)
						{
							oSeries.Invalidate(false);
						}
					}
					return true;
				}
				else
				{
					// Leaving branch: the hover flag is always cleared, but the target is set and
					// repaints requested only if the flag had been true. Moves elsewhere therefore
					// leave the legend box's target alone.
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = false;
					}
					if (oSeries != null && prevValue != oSeries.m_bIsMouseOver)
					{
						legendbox.m_mouseEventTarget = m_series;
						legendbox.m_bGraphicsInvalidationNeeded = true;
						oSeries.Invalidate(false);
					}
				}
			}
			else if (m_series is Arction.WinForms.Charting.Series3D.SeriesBase3D)
			{
				// Same logic as the XY branch, except that the 3D series is repainted with the
				// parameterless Invalidate().
				Arction.WinForms.Charting.Series3D.SeriesBase3D oSeries = (m_series as Arction.WinForms.Charting.Series3D.SeriesBase3D);
				bool prevValue = false;
				if (oSeries != null)
				{
					prevValue = oSeries.m_bIsMouseOver;
				}

				if (legendbox.m_bHighlightSeriesWhenMouseOverTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.O.JE >= m_rectangle_for_SeriesName.X && view.O.JE <= m_rectangle_for_SeriesName.Right && view.O.KE >= m_rectangle_for_SeriesName.Y && view.O.KE <= m_rectangle_for_SeriesName.Bottom)
				{
					view.m_eMouseObjectStatus.Item = legendbox;
					legendbox.m_mouseEventTarget = m_series;
					legendbox.m_bGraphicsInvalidationNeeded = !prevValue;
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = true;
						if (!prevValue)
						{
							oSeries.Invalidate();
						}
					}
					return true;
				}
				else
				{
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = false;
					}
					if (oSeries != null && prevValue != oSeries.m_bIsMouseOver)
					{
						legendbox.m_mouseEventTarget = m_series;
						legendbox.m_bGraphicsInvalidationNeeded = true;
						oSeries.Invalidate();
					}
				}
			}
			else if (m_series is PieSlice)
			{
				// Pie slices get no Invalidate call here; setting InvalidateSurface is the repaint
				// request on both the entering and the leaving change.
				PieSlice slice = (m_series as PieSlice);
				bool prevValue = false;
				if (slice != null)
				{
					prevValue = slice.m_bIsMouseOver;
				}

				if (legendbox.m_bHighlightSeriesWhenMouseOverTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.O.JE >= m_rectangle_for_SeriesName.X && view.O.JE <= m_rectangle_for_SeriesName.Right && view.O.KE >= m_rectangle_for_SeriesName.Y && view.O.KE <= m_rectangle_for_SeriesName.Bottom)
				{
					view.m_eMouseObjectStatus.Item = legendbox;
					legendbox.m_mouseEventTarget = m_series;
					legendbox.m_bGraphicsInvalidationNeeded = !prevValue;
					if (slice != null)
					{
						slice.m_bIsMouseOver = true;
						if (!prevValue)
						{
							slice.InvalidateSurface = true;
						}
					}
					return true;
				}
				else
				{
					if (slice != null)
					{
						slice.m_bIsMouseOver = false;
					}
					if (slice != null && prevValue != slice.m_bIsMouseOver)
					{
						legendbox.m_mouseEventTarget = m_series;
						legendbox.m_bGraphicsInvalidationNeeded = true;

						slice.InvalidateSurface = true;
					}
				}
			}
			else if (m_series is SeriesBaseRound)
			{
				// Round series follow the XY branch exactly, including Invalidate(false).
				SeriesBaseRound oSeries = (m_series as SeriesBaseRound);
				bool prevValue = false;
				if (oSeries != null)
				{
					prevValue = oSeries.m_bIsMouseOver;
				}

				if (legendbox.m_bHighlightSeriesWhenMouseOverTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.O.JE >= m_rectangle_for_SeriesName.X && view.O.JE <= m_rectangle_for_SeriesName.Right && view.O.KE >= m_rectangle_for_SeriesName.Y && view.O.KE <= m_rectangle_for_SeriesName.Bottom)
				{
					view.m_eMouseObjectStatus.Item = legendbox;
					legendbox.m_mouseEventTarget = m_series;
					legendbox.m_bGraphicsInvalidationNeeded = !prevValue;
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = true;
						if (!prevValue)
						{
							oSeries.Invalidate(false);
						}
					}
					return true;
				}
				else
				{
					if (oSeries != null)
					{
						oSeries.m_bIsMouseOver = false;
					}
					if (oSeries != null && prevValue != oSeries.m_bIsMouseOver)
					{
						legendbox.m_mouseEventTarget = m_series;
						legendbox.m_bGraphicsInvalidationNeeded = true;
						oSeries.Invalidate(false);
					}
				}
			}
			else if (m_series is Sector)
			{
				// Sectors follow the 3D branch and use the parameterless Invalidate().
				Sector sector = (m_series as Sector);
				bool prevValue = false;
				if (sector != null)
				{
					prevValue = sector.m_bIsMouseOver;
				}

				if (legendbox.m_bHighlightSeriesWhenMouseOverTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.O.JE >= m_rectangle_for_SeriesName.X && view.O.JE <= m_rectangle_for_SeriesName.Right && view.O.KE >= m_rectangle_for_SeriesName.Y && view.O.KE <= m_rectangle_for_SeriesName.Bottom)
				{
					view.m_eMouseObjectStatus.Item = legendbox;
					legendbox.m_mouseEventTarget = m_series;
					legendbox.m_bGraphicsInvalidationNeeded = !prevValue;
					if (sector != null)
					{
						sector.m_bIsMouseOver = true;
						if (!prevValue)
						{
							sector.Invalidate();
						}
					}
					return true;
				}
				else
				{
					if (sector != null)
					{
						sector.m_bIsMouseOver = false;
					}
					if (sector != null && prevValue != sector.m_bIsMouseOver)
					{
						legendbox.m_mouseEventTarget = m_series;
						legendbox.m_bGraphicsInvalidationNeeded = true;
						sector.Invalidate();
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The whole-box rectangle is tested first and wins when both regions contain the point;
		/// that hit claims the mouse without setting an event target. The series-name region counts
		/// only when m_bMoveFromSeriesTitle is false. For either region, both the passed position
		/// and view.m_pnMouseDownCoord must lie inside it.
		/// </summary>
		internal bool MoveItem_MouseDown(int x, int y, LegendBoxBase legendbox, ViewBase view)
		{
			if (x >= m_rectangle_for_itself.X && x <= m_rectangle_for_itself.Right && y >= m_rectangle_for_itself.Y && y <= m_rectangle_for_itself.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_itself.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_itself.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_itself.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_itself.Bottom)
			{
				view.m_eMouseObjectStatus.Item = legendbox;
				return true;
			}
			else if (!legendbox.m_bMoveFromSeriesTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_SeriesName.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_SeriesName.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_SeriesName.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_SeriesName.Bottom)
			{
				view.m_eMouseObjectStatus.Item = legendbox;
				legendbox.m_mouseEventTarget = m_series;
				return true;
			}

			return false;
		}


        /// <summary>
        /// Only the series-name region is considered, with the same m_bMoveFromSeriesTitle gate and
        /// two-position test as MoveItem_MouseDown. A hit only claims the mouse and sets the event
        /// target.
        /// </summary>
        internal bool MoveItem_DoubleClick(int x, int y, LegendBoxBase legendbox, ViewBase view)
		{
			if (!legendbox.m_bMoveFromSeriesTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_SeriesName.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_SeriesName.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_SeriesName.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_SeriesName.Bottom)
			{
				view.m_eMouseObjectStatus.Item = legendbox;
				legendbox.m_mouseEventTarget = m_series;

				return true;
			}

			return false;
		}


        /// <summary>
        /// Works like MoveItem_MouseDown, except that a hit on the whole-box rectangle also puts
        /// the legend box into IdleMouseOver state, requests a repaint and records m_series in
        /// m_movedItem.
        /// </summary>
        internal bool MoveItem_Click(int x, int y, LegendBoxBase legendbox, ViewBase view)
		{
            //Check the part of legendbox which allows to move the whole legendbox.
			if (x >= m_rectangle_for_itself.X && x <= m_rectangle_for_itself.Right && y >= m_rectangle_for_itself.Y && y <= m_rectangle_for_itself.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_itself.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_itself.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_itself.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_itself.Bottom)
			{
				// The item that held the mouse before is set back to Idle before the reference
				// below is replaced, because after that assignment it can no longer be reached
				// from here. Items that are not MouseItemBase are replaced as they are.
				MouseItemBase oMouseItem = (view.m_eMouseObjectStatus.Item as MouseItemBase);
				if (oMouseItem != null)
				{
					oMouseItem.m_itemMouseState = MouseItemBase.ObjectMouseState.Idle;
				}
				view.m_eMouseObjectStatus.Item = legendbox;
				legendbox.m_bGraphicsInvalidationNeeded = true;
				legendbox.m_itemMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
				legendbox.m_movedItem = m_series;

				return true;
			}
			else if (!legendbox.m_bMoveFromSeriesTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_SeriesName.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_SeriesName.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_SeriesName.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_SeriesName.Bottom)
			{
				view.m_eMouseObjectStatus.Item = legendbox;
                legendbox.m_mouseEventTarget = m_series;

				return true;
			}

			return false;
		}


		/// <summary>
		/// Mirrors MoveItem_DoubleClick: only the series-name region, under the
		/// m_bMoveFromSeriesTitle gate, with both positions inside.
		/// </summary>
		internal bool MoveItem_RightClick(int x, int y, LegendBoxBase legendbox, ViewBase view)
		{
			if (!legendbox.m_bMoveFromSeriesTitle && x >= m_rectangle_for_SeriesName.X && x <= m_rectangle_for_SeriesName.Right && y >= m_rectangle_for_SeriesName.Y && y <= m_rectangle_for_SeriesName.Bottom && view.m_pnMouseDownCoord.X >= m_rectangle_for_SeriesName.X && view.m_pnMouseDownCoord.X <= m_rectangle_for_SeriesName.Right && view.m_pnMouseDownCoord.Y >= m_rectangle_for_SeriesName.Y && view.m_pnMouseDownCoord.Y <= m_rectangle_for_SeriesName.Bottom)
			{
				view.m_eMouseObjectStatus.Item = legendbox;
                legendbox.m_mouseEventTarget = m_series;
				return true;
			}

			return false;
		}
	}
}
