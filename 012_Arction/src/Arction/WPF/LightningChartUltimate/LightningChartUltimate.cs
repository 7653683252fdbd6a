/*
 * Draws one frame of the XY view for the chart control's partial class. The shared renderer m_rd
 * and the view's axis lists carry state through every step. Owner links are repaired and margins
 * and layout are settled before anything is drawn. Maps, background grids and the first series
 * pass come next. Each X axis is then drawn in one segment, or in up to two segments while
 * sweeping. The second series pass, cursors, overlays and zoom rectangles follow. Fields that
 * persist between frames are read, cleared or reset along the way: the last Y-axis count, the
 * layout-recalculation flag, the saved Y-axis alignments and the temporary annotation lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// Renders one frame of the XY view. Order matters: layout and margins, then maps,
		/// background grids, series behind annotations, X-axis segments, foreground series,
		/// alignment restore, then cursors, overlays and zoom rectangles. Every path that starts
		/// rendering must reach EndRender. The empty-axis returns below and the too-small-size
		/// path call it explicitly.
		/// </summary>
		void RenderViewXY()
		{
			// Called before any validation, so each early exit below has an open frame to close
			// with EndRender even when nothing is drawn.
			BeginRender();

			// With no view there is nothing to draw, so the frame is closed empty.
			if (m_viewXY == null)
			{
				EndRender();
				return;
			}
			// Parent links are repaired lazily: if either the owner or the chart reference is
			// missing, the view's whole subtree is re-linked to this chart before any axis is
			// read.
			if (m_viewXY.m_owner == null || m_viewXY.m_chart == null)
				m_viewXY.SetSubNodeOwners(this);
			// An XY frame needs at least one X axis and one Y axis. If either list is null or
			// empty, the frame closes empty instead of drawing a partial graph.
			if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1)
			{
				EndRender();
				return;
			}
			if (m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
			{
				EndRender();
				return;
			}
			// Each axis gets the same owner repair, linked to the view rather than to the chart.
			foreach (AxisX axis in m_viewXY.m_listXAxes)
			{
				if (axis.m_owner == null || axis.m_chart == null)
					axis.SetSubNodeOwners(m_viewXY);
			}
			foreach (AxisY axis in m_viewXY.m_listYAxes)
			{
				if (axis.m_owner == null || axis.m_chart == null)
					axis.SetSubNodeOwners(m_viewXY);
			}

			// *****
			// 1. Solve graph margins, inner rectangles, layouts and other pre-calculations
			int layoutCountX = m_iLayoutCountX;
			// The layout counts and the four margins are captured before CalculateLayout, so the
			// comparison below can tell whether layout moved them.
			int layoutCountY = m_iLayoutCountY;
			int left = m_viewXY.m_iMarginLeft;
			int right = m_viewXY.m_iMarginRight;
			int top = m_viewXY.m_iMarginTop;
			int bottom = m_viewXY.m_iMarginBottom;

			// Prepare rendering.
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
			// A negative index means every Y axis names a valid segment. Any index of 0 or more
			// stops the frame with a ChartException that carries that index.
			int invalidSegmentIndex = m_viewXY.GetInvalidSegmentIndex();
			if (0 <= invalidSegmentIndex)
				throw new ChartException(ErrorType.InvalidSegmentForYAxis, StringTable.Get(19407) + invalidSegmentIndex.ToString(), DateTime.Now);
			// Segment info is read again right after CalculateLayout because layout can change it.
			// Later steps use the fresh copy.
			CalculateLayout(true);
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();

			// Calculate new Margins & Inner Rectangle
			if (m_iLayoutCountX != layoutCountX || m_iLayoutCountY != layoutCountY || left != m_viewXY.m_iMarginLeft
				|| top != m_viewXY.m_iMarginTop || right != m_viewXY.m_iMarginRight
				|| bottom != m_viewXY.m_iMarginBottom)
			{
				// Margins are recalculated only when a layout count or one of the four margins
				// changed during CalculateLayout. For example, a left margin of 40 before and 55
				// after triggers it.
				m_viewXY.RecalculateMargins();
			}
			// A pending recalculation request repeats margins, segment info and layout in full.
			// The flag is cleared only after this second pass, so each request is honoured once.
			if (m_bLayoutRecalcRequired)
			{
				m_viewXY.RecalculateMargins();
				m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
				CalculateLayout(true);
				m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
				m_bLayoutRecalcRequired = false;
			}

			// The renderer receives the same four margins as the view, so clipping and coordinates
			// in m_rd agree with the view's layout.
			m_rd.m_iMarginLeft = m_viewXY.m_iMarginLeft;
			m_rd.m_iMarginTop = m_viewXY.m_iMarginTop;
			m_rd.m_iMarginRight = m_viewXY.m_iMarginRight;
			m_rd.m_iMarginBottom = m_viewXY.m_iMarginBottom;
			var thickness = new Thickness();
			thickness.Left = m_rd.m_iMarginLeft;
			thickness.Top = m_rd.m_iMarginTop;
			thickness.Right = m_rd.m_iMarginRight;
			thickness.Bottom = m_rd.m_iMarginBottom;
			// SetCurrentValue changes the Margins dependency property's effective value without
			// replacing its value source, such as a binding.
			m_viewXY.SetCurrentValue(ViewXY.MarginsProperty, thickness);
			m_viewXY.m_rectMargins = m_viewXY.GetMarginsRect();
			// A margins rectangle with zero or negative width or height cannot hold a graph. The
			// frame is closed first and the error is reported afterwards.
			if (m_viewXY.m_rectMargins.Width <= 0 || m_viewXY.m_rectMargins.Height <= 0)
			{
				EndRender();
				ReportError(ErrorType.Unspecified, this, "Chart size is too small to render in local graphics.", "", false);
				return;
			}
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
			m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes.Count;
			m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes.Count;
			// For PrepareGraphArea the inner area equals the margins rectangle. It shrinks only
			// after the graph border has been drawn.
			m_viewXY.m_rectInnerArea = new Rectangle(m_viewXY.m_rectMargins.X,
				m_viewXY.m_rectMargins.Y,
				m_viewXY.m_rectMargins.Width,
				m_viewXY.m_rectMargins.Height);
			PrepareGraphArea();

			// *****
			// 2. Render graph margin.
			Rectangle moveTo = m_viewXY.m_rectMargins;
			// moveTo keeps the unshrunk margins rectangle, which is written back near the end so
			// the next frame starts from the full size.
			RenderGraphMargins();
			// The inner area loses one pixel on every side, so drawing stays inside the border.
			// For example, margins X=50 and Width=300 give inner X=51 and Width=298.
			m_viewXY.m_rectInnerArea = new Rectangle(m_viewXY.m_rectMargins.X + 1,
				m_viewXY.m_rectMargins.Y + 1,
				m_viewXY.m_rectMargins.Width - 2,
				m_viewXY.m_rectMargins.Height - 2);
			// The margins rectangle moves in by one pixel but shrinks by only one, so its right
			// and bottom edges stay put. For example, X=50 and W=300 becomes X=51 and W=299, with
			// the right edge at 350 both times.
			m_viewXY.m_rectMargins = new Rectangle(m_viewXY.m_rectMargins.X + 1,
				m_viewXY.m_rectMargins.Y + 1,
				m_viewXY.m_rectMargins.Width - 1,
				m_viewXY.m_rectMargins.Height - 1);

			// *****
			// 3. Recalculate Y-Axes if count of them changed.
			int yCount = m_viewXY.m_listYAxes.Count;
			// Without an axis-layout object, Layered is assumed.
			YAxesLayout layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			// Y axes are rearranged only when the count changed and the layout is Stacked or
			// Segmented. In Layered layout the stored count is left as it was, so a later switch
			// to Stacked still sees a difference and arranges the axes.
			if (m_iLastYAxisCount != yCount)
			{
				if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
				{
					m_iLastYAxisCount = yCount;
					ArrangeYAxes();
				}
			}

			// *****
			// 3.1. Recalculate YAxis scrolling and other limiting properties.
			UpdateYAxisScrollLimits();

			// *****
			// 4. Draw maps, series and X-axis segments.
			bool bOpenGLThreeNeeded = true;
			// Map work runs only when a map is set. The tile drawing phase is switched off before
			// the tiles and on after them, and map texts, lines and points are drawn last.
			if (m_viewXY.m_map != null)
			{
				// Calculate map-to-screen and screen-to-map parameters.
				CalculateMapToScreenParameters();
				CalculateScreenToMapParameters();

				// Set tile drawing phase to before strips.
				SetTileDrawingPhase(false);

				// Render geo-map tiles.
				if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
				{
					// Default GeoMap
					RenderMapTiles();
				}
				else
				{
					// Custom GeoMap with intensity series.
					bOpenGLThreeNeeded = false;
					// A non-negative intensity-series layer index clears bOpenGLThreeNeeded. After
					// that, scrolling shapes are drawn once per axis in the grid loop below, and
					// XAxisDrawObjects is skipped in every segment.
					RenderMapTilesWithIntensitySeries();
				}

				// Set tile drawing phase to after strips.
				SetTileDrawingPhase(true);

				// Draw all texts and lines and points of the map.
				RenderMapContent();
			}

			// Calculate locations for series and axis labels.
			m_viewXY.m_autoLabelLocator.LocateLabels();

			// Set inner area as clipping rectangle to renderer.
			m_rd.SetClipRect(m_viewXY.m_rectInnerArea);

			// Background triggering grids are drawn before any series, so they sit behind. They
			// are drawn only for axes in Triggering mode whose static major grid is visible. The
			// minor grid also needs its own visible and behind flags.
			foreach (AxisX axis in m_viewXY.m_listXAxes)
			{
				if (axis.m_enumScrollMode == XAxisScrollMode.Triggering && axis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
				{
					// Render Background XAxis Grids (Major, Minor)
					if (axis.m_triggering.m_staticXGridMinorOptions.m_bVisible && axis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
						RenderTriggeringMinorGrid(axis);
					if (axis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
						RenderTriggeringMajorGrid(axis);
				}
				// This is the only place scrolling shapes are drawn when the map uses intensity
				// series. Otherwise they are drawn inside each segment.
				if (!bOpenGLThreeNeeded)
					RenderScrollingShapes(axis);
			}

			// PHASE 1. Render series that are behind annotations.
			RenderSeries(false, true);

			// Check what highlight is needed by series.
			IList<PointLineSeriesBase> plSeries = m_viewXY.GetAllLineSeries();
			IList<HighLowSeriesBase> hlSeries = m_viewXY.GetAllHighLowSeries();
			// A line series with Blink highlight updates its blink when hashing is not None or it
			// is already blinking.
			foreach (PointLineSeriesBase series in plSeries)
			{
				if (series.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					if (series.m_enumSeriesHashing != SeriesHashing.None || series.IsBlinking)
						series.UpdateBlink();
				}
			}
			// Because && binds tighter than ||, a high-low series that is already blinking updates
			// whatever its highlight mode. Otherwise it needs both Blink highlight and hashing
			// other than None.
			foreach (HighLowSeriesBase series in hlSeries)
			{
				if (series.m_mouseHighlight == MouseOverHighlight.Blink && series.m_enumSeriesHashing != SeriesHashing.None || series.IsBlinking)
					series.UpdateBlink();
			}

			// *****
			// 4.2. Sort annotations into lists by sorting-order settings.
			m_viewXY.m_tempAnnotationPendingUpdates.Clear();
			// The annotation lists persist between frames and are cleared here, so each frame
			// sorts from scratch.
			m_tempAnnotationSortedAllList.Clear();
			int annCount = m_viewXY.m_listAnnotations.Count;
			List<AnnotationXY> bothLimitations = new List<AnnotationXY>(annCount);
			List<AnnotationXY> annQueue1 = new List<AnnotationXY>(annCount);
			// Hidden annotations are dropped. Visible ones limited inside the graph margins are
			// queued ahead of unlimited ones.
			foreach (AnnotationXY item in m_viewXY.m_listAnnotations)
			{
				if (item.m_bVisible)
				{
					if (item.m_bLimitInsideGraphMargins)
						bothLimitations.Add(item);
					else
						annQueue1.Add(item);
				}
			}
			m_tempAnnotationMap.Clear();
			m_tempTitleMap.Clear();
			// Each queue splits into behind annotations and in-front ones. The limited queue goes
			// first in both halves.
			foreach (AnnotationXY item in bothLimitations)
			{
				if (item.m_bBehind)
					m_tempAnnotationMap.Add(item);
				else
					m_tempTitleMap.Add(item);
			}
			foreach (AnnotationXY item in annQueue1)
			{
				if (item.m_bBehind)
					m_tempAnnotationMap.Add(item);
				else
					m_tempTitleMap.Add(item);
			}
			// The combined order is: behind-limited, behind-unlimited, front-limited,
			// front-unlimited.
			m_tempAnnotationSortedAllList.AddRange(m_tempAnnotationMap);
			m_tempAnnotationSortedAllList.AddRange(m_tempTitleMap);
			// The rectangle shape is created once, with the inner area as it is in the first frame
			// that reaches here. After that the stored field is reused.
			if (m_annotationUpdateListInitialized == null)
				m_annotationUpdateListInitialized = m_rd.CreateRectangleShape(m_viewXY.m_rectInnerArea, 0.0, Color.White, Color.White);

			// *****
			// 4.3. Render X-axis segments.
			bool scrollTextRendered = false;
			// Each X axis is drawn in its own clipped segment or segments. Segment index 0 means
			// the normal range and index 1 the sweep range shifted by one full span.
			int len = m_viewXY.m_listXAxes.Count;
			for (int xAxisIndex = 0; xAxisIndex < len; xAxisIndex++)
			{
				AxisX axis = m_viewXY.m_listXAxes[xAxisIndex];

				// Handle sweeping gap and XAxisScrollMode
				bool xSweepingBars = false;
				xSweepingBars = axis.m_enumScrollMode == XAxisScrollMode.Sweeping;
				// Becomes true if any axis uses a scroll mode other than None. The value is later
				// passed to RenderOverlays.
				scrollTextRendered |= axis.m_enumScrollMode != XAxisScrollMode.None;
				if (xSweepingBars)
				{
					// direction 2 means the sweep position has entered the gap at the end of the
					// range, so the old and new sweeps both need a segment. Example: min 0, max 10
					// and a 10% gap give gapAmount 1. A scroll position of 9.5 is above 9, so
					// direction is 2. A position of 5 keeps direction 1.
					int direction = 1;
					double unitDiff = axis.m_dMaximum - axis.m_dMinimum;
					double gapAmount = axis.m_dSweepingGapPercents * unitDiff / 100.0;
					if (axis.m_dScrollPos > axis.m_dMaximum - gapAmount)
						direction = 2;
					if (direction == 1)
					{
						// In direction 1 the whole inner area is one segment. When borders are not
						// drawn over series, it grows by one pixel on each side.
						axis.m_rectSegmentNormal = m_viewXY.m_rectInnerArea;
						if (m_viewXY.m_bGraphBordersOverSeries == false)
						{
							axis.m_rectSegmentNormal.X -= 1;
							axis.m_rectSegmentNormal.Y -= 1;
							axis.m_rectSegmentNormal.Width += 2;
							axis.m_rectSegmentNormal.Height += 2;
						}

						// The clip is set again before each group of draws instead of relying on
						// the clip left by the previous helper.
						m_rd.SetClipRect(axis.m_rectSegmentNormal);
						IndicatorsTickStripSetup(axis, axis.m_dMinimum, axis.m_dMaximum, xAxisIndex);
						m_rd.SetClipRect(axis.m_rectSegmentNormal);

						// LineBoxes
						XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectSegmentNormal, true);

						// Titles and Units
						XAxisDrawTitleAndUnits(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, direction);
						XAxisDrawTitleAndUnits2D(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, direction);

						// Labels are clipped to the segment's columns but across the full window
						// height, so axis labels outside the inner area stay visible.
						m_rd.SetClipRect(new Rectangle(
							axis.m_rectSegmentNormal.X,
							0,
							axis.m_rectSegmentNormal.Width,
							m_iWindowHeight));
						// Labels are drawn in two passes: with true before the grids, and with
						// false after the foreground objects.
						XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, true);

						m_rd.SetClipRect(axis.m_rectSegmentNormal);
						XAxisRenderCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
						XAxisRenderNonCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
						XAxisLineDrawing(axis, RenderLayer.Behind, axis.m_rectSegmentNormal);
						XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, true);
						XAxisMarginTickStripClipRect(axis, axis.m_rectSegmentNormal);

						m_rd.SetClipRect(axis.m_rectSegmentNormal);
						if (bOpenGLThreeNeeded)
						{
							XAxisDrawObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
								axis.m_dMinimum, direction);
							// Scrolling shapes
							RenderScrollingShapes(axis);
						}

						m_rd.SetClipRect(axis.m_rectSegmentNormal);
						XAxisPrepareStripObjects(axis);

						// Scrolling Text
						XAxisRenderScrollingTitleValues(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, direction);
						// Strip objects are drawn in two passes, with true and then false, around
						// the strip markers.
						XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
							axis.m_dMinimum, direction, true);
						XAxisDrawStripMarkers(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, direction);
						XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
							axis.m_dMinimum, direction, false);
						XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, false);
						XAxisLineDrawing(axis, RenderLayer.InFront, axis.m_rectSegmentNormal);

						m_rd.SetClipRect(axis.m_rectSegmentNormal);
						XAxisRenderNonCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
						XAxisRenderCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
						foreach (GraphShape shape in m_viewXY.m_graphShapes)
							RenderGraphShape((RectangleF)axis.m_rectSegmentNormal, shape);

						m_rd.SetClipRect(new Rectangle(
							axis.m_rectSegmentNormal.X,
							0,
							axis.m_rectSegmentNormal.Width,
							m_iWindowHeight));
						XAxisDrawForegroundObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0);
						m_rd.SetClipRect(new Rectangle(
							axis.m_rectSegmentNormal.X,
							0,
							axis.m_rectSegmentNormal.Width,
							m_iWindowHeight));
						XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, false);

						// Clear clipping.
						m_rd.SetClipRect(Rectangle.Empty);

						XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectSegmentNormal, false);
					}
					else
					{
						// The start of the old sweep's visible remainder. With min 0, max 10, gap
						// 1 and scroll position 9.5, the result is 9.5 - 10 + 1 = 0.5.
						double scroll = axis.m_dScrollPos - unitDiff + gapAmount;

						axis.m_rectSegmentNormal.X = MathRoutines.RoundToInt(axis.ValueToCoord(scroll));
						axis.m_rectSegmentNormal.Y = m_viewXY.m_rectInnerArea.Y;
						axis.m_rectSegmentNormal.Height = m_viewXY.m_rectInnerArea.Height;
						axis.m_rectSegmentNormal.Width = m_iWindowWidth - m_viewXY.m_iMarginRight - axis.m_rectSegmentNormal.X - 1;
						// If the axis is reversed, the normal segment starts at the inner-area
						// left and ends one pixel before the coordinate of scroll. Otherwise it
						// runs from that coordinate to one pixel before the window's right margin.
						if (axis.m_bReversed)
						{
							int oldX0 = m_viewXY.m_rectInnerArea.X;
							axis.m_rectSegmentNormal.X = oldX0;
							axis.m_rectSegmentNormal.Width = MathRoutines.RoundToInt(axis.ValueToCoord(scroll)) - oldX0 - 1;
						}
						else
						{
							axis.m_rectSegmentNormal.X = MathRoutines.RoundToInt(axis.ValueToCoord(scroll));
							axis.m_rectSegmentNormal.Width = m_iWindowWidth - m_viewXY.m_iMarginRight - axis.m_rectSegmentNormal.X - 1;
						}
						axis.m_rectSegmentNormal.Y = m_viewXY.m_rectInnerArea.Y;
						axis.m_rectSegmentNormal.Height = m_viewXY.m_rectInnerArea.Height;
						// Here the segment grows vertically and one pixel to the right, but does
						// not move left.
						if (m_viewXY.m_bGraphBordersOverSeries == false)
						{
							axis.m_rectSegmentNormal.Y -= 1;
							axis.m_rectSegmentNormal.Height += 2;
							axis.m_rectSegmentNormal.Width += 1;
						}

						// *****
						Rectangle scrollRectOld = m_viewXY.m_rectInnerArea;
						// The sweep gap converted to pixels across the plot width. A window of 800
						// with margins 60 and 40 and a 10% gap gives round(700 × 0.1) = 70.
						int gapPixels = MathRoutines.RoundToInt((m_iWindowWidth - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100.0);
						if (axis.m_bReversed)
						{
							// If the axis is reversed, the scroll segment runs from the coordinate
							// of scrollPos - unitDiff to the inner right edge. If that point minus
							// the gap falls left of the inner area, the width becomes the inner
							// width minus the gap.
							int endX = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - unitDiff));
							axis.m_rectScrollSegment.X = endX;

							// Avoid problems that may be caused by rects of width of less than 1 pixels.
							if (endX - gapPixels < scrollRectOld.Left)
								axis.m_rectScrollSegment.Width = scrollRectOld.Right - scrollRectOld.Left - gapPixels;
							else
								axis.m_rectScrollSegment.Width = scrollRectOld.Right - endX;
						}
						else
						{
							// If not reversed, the scroll segment runs from the inner left edge to
							// startX. When startX plus the gap passes the right margin edge, the
							// start is pushed right by the overshoot. Example: edge 760, startX
							// 720, gap 70 give an overshoot of 30, so X goes from 60 to 90 and
							// Width is 630.
							int startX = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - unitDiff));
							axis.m_rectScrollSegment.X = scrollRectOld.X;

							// Avoid problems that may be caused by rects of width of less than 1 pixels.
							if (startX + gapPixels > m_iWindowWidth - m_viewXY.m_iMarginRight)
							{
								// Limit the overlap only to margin area.
								axis.m_rectScrollSegment.X += (startX + gapPixels) - (m_iWindowWidth - m_viewXY.m_iMarginRight);
							}
							axis.m_rectScrollSegment.Width = startX - axis.m_rectScrollSegment.X;
						}
						axis.m_rectScrollSegment.Y = scrollRectOld.Y;
						axis.m_rectScrollSegment.Height = scrollRectOld.Height;
						if (m_viewXY.m_bGraphBordersOverSeries == false)
						{
							axis.m_rectScrollSegment.X -= 1;
							axis.m_rectScrollSegment.Y -= 1;
							axis.m_rectScrollSegment.Height += 2;
							axis.m_rectScrollSegment.Width += 1;
						}

						// 2. Draw new and old sweeping tickstrip graphs
						if (axis.m_rectSegmentNormal.Width > 0)
						{
							// ********************
							// Normal Segment - first segment

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							IndicatorsTickStripSetup(axis, axis.m_dMinimum, axis.m_dMaximum, xAxisIndex);

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							// LineBoxes
							XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, direction, axis.m_rectSegmentNormal, true);
							// Titles and Units
							XAxisDrawTitleAndUnits(axis, axis.m_dMinimum, axis.m_dMaximum, 0, scroll, direction);
							XAxisDrawTitleAndUnits2D(axis, axis.m_dMinimum, axis.m_dMaximum, 0, scroll, direction);

							m_rd.SetClipRect(new Rectangle(
								axis.m_rectSegmentNormal.X,
								0,
								axis.m_rectSegmentNormal.Width,
								m_iWindowHeight));
							XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, true);

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							XAxisRenderCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
							XAxisRenderNonCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
							// In this path the behind axis line is clipped to the margins
							// rectangle rather than to the segment.
							m_rd.SetClipRect(m_viewXY.m_rectMargins);
							XAxisLineDrawing(axis, RenderLayer.Behind, axis.m_rectSegmentNormal);
							XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, true);
							XAxisMarginTickStripClipRect(axis, axis.m_rectSegmentNormal);

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							if (bOpenGLThreeNeeded)
							{
								XAxisDrawObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
									scroll, direction);
								// Scrolling shapes
								RenderScrollingShapes(axis);
							}

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							XAxisPrepareStripObjects(axis);

							// Scrolling Text
							XAxisRenderScrollingTitleValues(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
								scroll, direction);
							XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
								scroll, direction, true);
							XAxisDrawStripMarkers(axis, axis.m_dMinimum, axis.m_dMaximum, 0, scroll, direction);
							XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
								scroll, direction, false);
							XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, false);
							// The in-front axis line is drawn here only when there is no scroll
							// segment. Otherwise the scroll-segment block draws it over the whole
							// inner area.
							if (axis.m_rectScrollSegment.Width <= 0)
							{
								m_rd.SetClipRect(m_viewXY.m_rectInnerArea);
								XAxisLineDrawing(axis, RenderLayer.InFront, axis.m_rectSegmentNormal);
							}

							m_rd.SetClipRect(axis.m_rectSegmentNormal);
							XAxisRenderNonCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
							XAxisRenderCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
							foreach (GraphShape shape in m_viewXY.m_graphShapes)
								RenderGraphShape((RectangleF)axis.m_rectSegmentNormal, shape);

							m_rd.SetClipRect(new Rectangle(
								axis.m_rectSegmentNormal.X,
								0,
								axis.m_rectSegmentNormal.Width,
								m_iWindowHeight));
							XAxisDrawForegroundObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0);
							m_rd.SetClipRect(new Rectangle(
								axis.m_rectSegmentNormal.X,
								0,
								axis.m_rectSegmentNormal.Width,
								m_iWindowHeight));
							XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, false);

							// Clear clipping.
							m_rd.SetClipRect(Rectangle.Empty);
							XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, direction,
								axis.m_rectSegmentNormal, false);

							// After drawing, the stored normal segment covers the full window
							// height and extends to the window's right edge. If reversed, its
							// width becomes the window width minus its current right edge. The
							// axis keeps this rectangle after the frame.
							axis.m_rectSegmentNormal.Y = 0;
							axis.m_rectSegmentNormal.Height = m_iWindowHeight;
							if (axis.m_bReversed)
								axis.m_rectSegmentNormal.Width = m_iWindowWidth - axis.m_rectSegmentNormal.Right;
							else
								axis.m_rectSegmentNormal.Width = m_iWindowWidth - axis.m_rectSegmentNormal.X;
							m_rd.SetClipRect(Rectangle.Empty);
						}
						// The second segment draws the new sweep. It uses the range shifted by one
						// full span, from min + unitDiff to max + unitDiff, with segment index 1.
						if (axis.m_rectScrollSegment.Width > 0)
						{
							// *****
							// Scroll Segment - second segment

							m_rd.SetClipRect(axis.m_rectScrollSegment);
							IndicatorsTickStripSetup(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, xAxisIndex);
							// Line Boxes
							XAxisRenderLineIntensities(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, direction, axis.m_rectScrollSegment, true);
							// Titles and Units
							XAxisDrawTitleAndUnits(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, axis.m_dMinimum + unitDiff, direction);
							XAxisDrawTitleAndUnits2D(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, axis.m_dMinimum + unitDiff, direction);

							// Unlike the normal segment, labels here are clipped to the scroll
							// segment itself, not to the full window height.
							m_rd.SetClipRect(axis.m_rectScrollSegment);
							XAxisDrawLabels(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, true);

							m_rd.SetClipRect(axis.m_rectScrollSegment);
							XAxisRenderCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, (RectangleF)axis.m_rectScrollSegment);
							XAxisRenderNonCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, axis.m_rectScrollSegment);
							XAxisLineDrawing(axis, RenderLayer.Behind, axis.m_rectScrollSegment);
							XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, (RectangleF)axis.m_rectScrollSegment, true);

							m_rd.SetClipRect(axis.m_rectScrollSegment);
							if (bOpenGLThreeNeeded)
							{
								XAxisDrawObjects(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1,
									axis.m_dMinimum + unitDiff, direction);
								// Scrolling shapes
								RenderScrollingShapes(axis);
							}

							// Scrolling Text
							XAxisRenderScrollingTitleValues(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1,
								axis.m_dMinimum + unitDiff, direction);
							XAxisDrawStripObjects(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1,
								axis.m_dMinimum + unitDiff, direction, true);
							XAxisDrawStripMarkers(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1,
								axis.m_dMinimum + unitDiff, direction);
							XAxisDrawStripObjects(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1,
								axis.m_dMinimum + unitDiff, direction, false);
							XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, (RectangleF)axis.m_rectScrollSegment, false);
							// The in-front axis line spans the whole inner area, which covers the
							// case skipped in the first segment.
							XAxisLineDrawing(axis, RenderLayer.InFront, m_viewXY.m_rectInnerArea);

							// In-front grids, shapes, foreground objects and labels are clipped to
							// the scroll segment's columns over the full window height.
							Rectangle scrollWindowRect = new Rectangle(
								axis.m_rectScrollSegment.X,
								0,
								axis.m_rectScrollSegment.Width,
								m_iWindowHeight);
							m_rd.SetClipRect(scrollWindowRect);
							XAxisRenderNonCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, scrollWindowRect);
							XAxisRenderCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, (RectangleF)scrollWindowRect);
							foreach (GraphShape shape in m_viewXY.m_graphShapes)
								RenderGraphShape((RectangleF)scrollWindowRect, shape);
							m_rd.SetClipRect(Rectangle.Empty);

							m_rd.SetClipRect(scrollWindowRect);
							XAxisDrawForegroundObjects(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1);
							m_rd.SetClipRect(scrollWindowRect);
							XAxisDrawLabels(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, false);

							// Clear clipping.
							m_rd.SetClipRect(Rectangle.Empty);
							XAxisRenderLineIntensities(axis, axis.m_dMinimum + unitDiff, axis.m_dMaximum + unitDiff, 1, direction,
								axis.m_rectScrollSegment, false);

							// The stored scroll segment is stretched to the full window height
							// after drawing.
							axis.m_rectScrollSegment.Height = m_iWindowHeight;
							m_rd.SetClipRect(Rectangle.Empty);
						}
					}
				}
				else
				{
					// No sweeping.

					axis.m_rectSegmentNormal = m_viewXY.m_rectInnerArea;
					if (m_viewXY.m_bGraphBordersOverSeries == false)
					{
						axis.m_rectSegmentNormal.X -= 1;
						axis.m_rectSegmentNormal.Y -= 1;
						axis.m_rectSegmentNormal.Width += 2;
						axis.m_rectSegmentNormal.Height += 2;
					}

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					IndicatorsTickStripSetup(axis, axis.m_dMinimum, axis.m_dMaximum, xAxisIndex);

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					// LineBoxes
					XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectSegmentNormal, true);
					// Titles and Units
					XAxisDrawTitleAndUnits(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
					XAxisDrawTitleAndUnits2D(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);

					m_rd.SetClipRect(new Rectangle(
						axis.m_rectSegmentNormal.X,
						0,
						axis.m_rectSegmentNormal.Width,
						m_iWindowHeight));
					XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, true);

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					XAxisRenderCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
					XAxisRenderNonCustomGrids(axis, RenderLayer.Behind, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
					XAxisLineDrawing(axis, RenderLayer.Behind, axis.m_rectSegmentNormal);
					XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, true);
					XAxisMarginTickStripClipRect(axis, axis.m_rectSegmentNormal);

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					if (bOpenGLThreeNeeded)
					{
						XAxisDrawObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
							axis.m_dMinimum, 1);
						// Scrolling shapes
						RenderScrollingShapes(axis);
					}

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					XAxisPrepareStripObjects(axis);

					// Scrolling Text
					XAxisRenderScrollingTitleValues(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
						axis.m_dMinimum, 1);
					XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
						axis.m_dMinimum, 1, true);
					XAxisDrawStripMarkers(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
					XAxisDrawStripObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0,
						axis.m_dMinimum, 1, false);
					XAxisIndicatorsInFrontSweeping(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal, false);
					XAxisLineDrawing(axis, RenderLayer.InFront, axis.m_rectSegmentNormal);

					m_rd.SetClipRect(axis.m_rectSegmentNormal);
					XAxisRenderNonCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_rectSegmentNormal);
					XAxisRenderCustomGrids(axis, RenderLayer.InFront, axis.m_dMinimum, axis.m_dMaximum, 0, (RectangleF)axis.m_rectSegmentNormal);
					foreach (GraphShape shape in m_viewXY.m_graphShapes)
						RenderGraphShape((RectangleF)axis.m_rectSegmentNormal, shape);

					m_rd.SetClipRect(new Rectangle(
						axis.m_rectSegmentNormal.X,
						0,
						axis.m_rectSegmentNormal.Width,
						m_iWindowHeight));
					XAxisDrawForegroundObjects(axis, axis.m_dMinimum, axis.m_dMaximum, 0);
					m_rd.SetClipRect(new Rectangle(
						axis.m_rectSegmentNormal.X,
						0,
						axis.m_rectSegmentNormal.Width,
						m_iWindowHeight));
					XAxisDrawLabels(axis, axis.m_dMinimum, axis.m_dMaximum, false);

					// Clear clipping.
					m_rd.SetClipRect(Rectangle.Empty);
					XAxisRenderLineIntensities(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1,
						axis.m_rectSegmentNormal, false);
				}

				// Render Foreground XAxis Grids (Major, Minor)
				if (axis.m_triggering != null && axis.m_triggering.m_staticXGridMajorOptions != null && axis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
				{
					if (axis.m_triggering.m_staticXGridMinorOptions.m_bVisible && !axis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
						RenderTriggeringMinorGrid(axis);
					if (!axis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
						RenderTriggeringMajorGrid(axis);
				}
			}

			// The static foreground is drawn after all X-axis segments and before the second
			// series pass.
			RenderStaticForeground();

			// PHASE 2. Render series that are in front of annotations.
			RenderSeries(true, false);

			// *****
			// 5. Restore saved Y-axis alignments.
			if (m_bRestoreYAxisAlignments && 0 < m_savedYAxisTitleAlignments.Count)
			{
				// The flag is cleared first, so saved alignments are restored once. The title,
				// units and tick lists use their own counters, which advance only for axes that
				// have that sub-object. The axis alignment list is indexed directly by axis
				// position.
				m_bRestoreYAxisAlignments = false;
				int titleIndex = 0;
				int unitsIndex = 0;
				int majorTickIndex = 0;
				int minorTickIndex = 0;
				for (int yAxisIndex = 0; yAxisIndex < m_iLayoutCountY; yAxisIndex++)
				{
					AxisY yAxis = m_savedAlignmentYAxes[yAxisIndex];
					if (yAxis.m_title != null)
						yAxis.m_title.m_enumHorizAlign = m_savedYAxisTitleAlignments[titleIndex++];
					if (yAxis.m_units != null)
						yAxis.m_units.m_enumHorizAlign = m_savedYAxisUnitsAlignments[unitsIndex++];
					yAxis.m_enumAlignment = m_savedYAxisAlignments[yAxisIndex];
					if (yAxis.m_majorTickStyle != null)
						yAxis.m_majorTickStyle.m_enumAlignment = m_savedMajorTickAlignments[majorTickIndex++];
					if (yAxis.m_minorTickStyle != null)
						yAxis.m_minorTickStyle.m_enumAlignment = m_savedMinorTickAlignments[minorTickIndex++];
				}
			}
			// The segments-rendered flag is reset on every X axis at the end of each frame.
			foreach (AxisX ax in m_viewXY.m_listXAxes)
				ax.m_bSegmentsRendered = false;

			// *****
			// 6. Zoom rectangles and other overlays.
			RectangleF clipRect = m_rd.GetClipRect();
			// The current clip is read and applied again unchanged before cursors and overlays are
			// drawn.
			m_rd.SetClipRect(clipRect);
			RenderCursors();
			RenderOverlays(scrollTextRendered);
			// While zooming, each rectangle is filled only if it is non-empty and its fill style
			// is not None. Both border line sets are drawn regardless.
			if (m_viewXY.m_mouseInteractionState == ViewXY.MouseInteractionState.Zooming)
			{
				if (m_viewXY.m_zoomRect != RectangleF.Empty && m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
					RenderRectFill(m_viewXY.m_zoomRect, m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, m_viewXY.m_rectMargins);
				if (m_viewXY.m_zoomOutRect != RectangleF.Empty && m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
					RenderRectFill(m_viewXY.m_zoomOutRect, m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, m_viewXY.m_rectMargins);
				m_rd.DrawLines(m_viewXY.m_zoomRectBorder);
				m_rd.DrawLines(m_viewXY.m_zoomOutRectBorder);
			}

			// Reset margin rect back to original.
			m_viewXY.m_rectMargins = moveTo;

			// Check that data areas are allocated.
			if (m_rd != null && m_rd.m_device != null && m_viewXY != null
				&& m_viewXY.m_listYAxes != null && m_viewXY.m_listXAxes != null
				&& m_viewXY.m_map != null && m_viewXY.m_map.m_tileCache != null
				&& m_viewXY.m_map.m_tileLoader != null && m_viewXY.m_map.m_layers != null)
			{
				// The map-rendered flags are reset only when the renderer, its device, the view,
				// both axis lists and the map's tile cache, tile loader and layers are all
				// present.
				m_bMapRendered = false;
				m_viewXY.m_map.m_bTilesRendered = false;
			}

			// The overlay is drawn before EndRender closes the frame. The resizing flag is cleared
			// only after that.
			RenderViewXYOverlay();
			EndRender();
			if (m_viewXY != null)
				m_viewXY.m_bResizing = false;
		}
	}
}
