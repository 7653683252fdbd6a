/*
 * Renders one frame of the XY view through the m_rd render device. RenderGDI runs its steps in a
 * fixed order. It prepares the view and its draw objects, refreshes scale breaks and item counts,
 * lays out margins and Y axes, and derives the graph rectangle. It then computes ticks and draws
 * the heat map, grids, each X axis's series (in two clip regions when a sweeping axis wraps),
 * chart items, axes, zoom rectangles and front annotations. The exits after the layout call
 * ResetCalculatedValues before returning, and m_viewXY.m_rectGraph is shrunk by a pixel for
 * drawing and restored from a stored copy once the full path completes.
 */
using ZoomPanStateKind = Arction.Wpf.Charting.Views.View2D.ZoomPanStateKind;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{

	/// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		#region GDI -render

		/// <summary>
		/// Renders the XY view.
		/// </summary>
		void RenderGDI()
		{
			// The device's XY draw setup runs first, before the view is prepared, so every later
			// draw call in this method goes through an initialized m_rd.
			m_rd.InitializeXYDraw();

			// PrepareViewXY can leave m_viewXY null; in that case the frame ends here with nothing
			// drawn and no calculated values reset.
			PrepareViewXY();
			if (m_viewXY == null) return;

			//Ensure that we have draw object references
			if (m_viewXY.RenderData == null || m_viewXY.RenderObjects == null) m_viewXY.CreateDrawObjects(this);

			// Layout needs at least one X and one Y axis; with either list null or empty the
			// method returns before any layout or drawing.
			if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 ||
				m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
				return;

			//Set up axis scalings
			bool bHasVisibleLogAxis = false;

			//X-Axis
			IList<AxisX> listXAxes = m_viewXY.m_listXAxes;
			// A null axis list is replaced by an empty array so the loop below runs zero times
			// instead of throwing; the same pattern is used for every list walked in this method.
			if (listXAxes == null)
				listXAxes = new AxisX[] { };

			double dTmpAdjMax, dTmpAdjMin;
			// For each X axis, missing draw objects are created, a visible logarithmic axis is
			// noted, and the active scale breaks are rebuilt over the full double range; the
			// adjusted minimum and maximum outputs are discarded.
			foreach (AxisX axisx in listXAxes)
			{
				if (axisx.RenderData == null || axisx.RenderObjects == null) axisx.CreateDrawObjects(m_viewXY);
				if (axisx.m_bVisible == true) bHasVisibleLogAxis |= (axisx.m_scaleType == ScaleType.Logarithmic);
				// The previous frame's breaks are disposed through ClearAndDispose before the list
				// reference is replaced, so their resources are not left behind.
				if (axisx.m_listActiveScaleBreaks != null)
					ExtensionsClass.ClearAndDispose(axisx.m_listActiveScaleBreaks);
				axisx.m_listActiveScaleBreaks = axisx.GetScaleBreaks(Double.MinValue, Double.MaxValue, out dTmpAdjMin, out dTmpAdjMax, true);
			}

			//Y-Axis
			IList<AxisY> listYAxes = m_viewXY.m_listYAxes;
			if (listYAxes == null)
				listYAxes = new AxisY[] { };

			// Y axes only get their draw objects and the logarithmic check; unlike X axes they get
			// no scale-break rebuild here.
			foreach (AxisY axisy in listYAxes)
			{
				if (axisy.RenderData == null || axisy.RenderObjects == null) axisy.CreateDrawObjects(m_viewXY);
				if (axisy.m_bVisible) bHasVisibleLogAxis |= (axisy.m_scaleType == ScaleType.Logarithmic);
			}

			// When any visible X or Y axis is logarithmic, the view's aspect ratio setting is
			// written to Off; the option object itself is changed, so it stays Off after the log
			// axis is gone.
			if (bHasVisibleLogAxis && m_viewXY.m_zoomPanOptions != null && m_viewXY.m_zoomPanOptions.m_aspectRatio != null &&
				m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
				m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;

			// The layout origin is copied once and passed to CalcEech2DYAxisLayout further down.
			int iLayoutOriginX = m_iLayoutOriginX;
			int iLayoutOriginY = m_iLayoutOriginY;

			//Samples
			IList<SeriesBaseXY> listSeries = m_viewXY.GetAll2DSeries();
			// Series, visible series, annotation, cursor and chart event marker counts are cached
			// on the view for this frame; each count is 0 when its list is null.
			m_viewXY.m_iSeriesCount = listSeries.Count;
			m_viewXY.m_iCountVisibleSeries = m_viewXY.CountVisibleSeries();
			foreach (SeriesBaseXY series in listSeries)
			{
				// Only point-line series carry event markers; their count falls back to 0 when the
				// marker list is null.
				if (series is PointLineSeriesBase)
				{
					PointLineSeriesBase pls = series as PointLineSeriesBase;
					if (pls != null)
						pls.m_iEventMarkerCount = pls.m_listSeriesEventMarkers != null ? pls.m_listSeriesEventMarkers.Count : 0;
				}
			}

			m_viewXY.m_iAnnotationCount = m_viewXY.m_listAnnotations != null ? m_viewXY.m_listAnnotations.Count : 0;
			m_viewXY.m_iCursorCount = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;

			//Chart Event Markers
			m_viewXY.m_iChartEventMarkerCount = m_viewXY.m_listChartEventMarkers != null ? m_viewXY.m_listChartEventMarkers.Count : 0;

			//temporarily direct the margin values to graph margin properties
			int iTmp_m_iMarginLeft = m_viewXY.m_iMarginLeft;
			int iTmp_m_iMarginRight = m_viewXY.m_iMarginRight;
			int iTmp_m_iMarginTop = m_viewXY.m_iMarginTop;
			int iTmp_m_iMarginBottom = m_viewXY.m_iMarginBottom;
			// The saved integer margins go to CalcEech2DYAxisLayout, while the live fields take
			// the values of m_margins truncated by the int cast, so a left margin of 10.7 becomes
			// 10.
			m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
			m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
			m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
			m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;

			// The size and horizontal render margins before layout are recorded as the previous
			// values; they are recorded again just before the per-axis rendering loop.
			m_nPreviousRenderHeight = m_nRenderHeight;
			m_nPreviousRenderWidth = m_nRenderWidth;
			m_iPreviousRenderMarginLeft = m_iRenderMarginLeft;
			m_iPreviousRenderMarginRight = m_iRenderMarginRight;

			IList<AxisX> listXAxesLayout = m_viewXY.m_listXAxes;
			if (listXAxesLayout == null)
				listXAxesLayout = new AxisX[] { };

			// A label area size of -1 marks each X axis label area as not measured, so the margin
			// layout below computes it afresh.
			foreach (AxisX axisx in listXAxesLayout)
			{
				axisx.m_fLabelAreaSize = -1f;
			}

			//Get title text widths
			if (m_title != null && m_title.m_bVisible == true && !m_title.m_bFixedSize)
			{
				// The title's Winforms font is created only on demand, and the text width is
				// measured only while m_fTextWidth is negative, so a measured width is reused
				// until something resets it; fixed-size titles are never measured here.
				if (m_title.m_font.m_fontWinforms == null) m_title.m_font.UpdateWinformsFont();
				if (m_title.m_fTextWidth < 0f)
					m_title.m_fTextWidth = AxisX.GetTextWidth(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, m_measureGraphics);
			}

			//Update y-axes width data.
			//Update rotation and auto width
			m_viewXY.UpdateYAxesWidths(m_nRenderWidth - m_iRenderMarginLeft - m_iRenderMarginRight, m_measureGraphics);
			// The width handed to the Y axis width and rotation updates is the render width minus
			// both render margins, e.g. 800 - 40 - 20 = 740 pixels.
			m_viewXY.UpdateYAxesRotation(m_nRenderWidth - m_iRenderMarginLeft - m_iRenderMarginRight, m_measureGraphics);
			m_marginLayout.Calculate(m_viewXY, m_measureGraphics, m_nRenderWidth, m_nRenderHeight, 5, m_marginLayoutOptions);

			// Segment info must exist before the index check; an invalid Y axis segment index
			// stops the frame with a ChartException whose text carries the offending index.
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
			//check y-axis segment count validity to be -1..count
			int n = m_viewXY.FindInvalidYAxisSegmentIndex();
			if (n >= 0) throw new ChartException(this, MessageType.InvalidSegmentForYAxis, "yseg_invidx=" + n.ToString(), false);

			// Layered is the fallback when the view has no axis layout object; the chosen layout
			// also decides below whether a Y axis count change triggers RecalculateView.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			// Segment info is taken again right before the Y axis layout so that
			// CalcEech2DYAxisLayout works on current segments.
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
			CalcEech2DYAxisLayout(iLayoutOriginX, iLayoutOriginY, iTmp_m_iMarginLeft, iTmp_m_iMarginRight, iTmp_m_iMarginTop, iTmp_m_iMarginBottom, yAxesLayout);

			IList<AxisY> yAxes = m_viewXY.m_listYAxes;
			if (yAxes == null)
				yAxes = new AxisY[] { };

			foreach (AxisY axisy in yAxes)
			{
				axisy.m_bAutoScaleLayoutValid = false; //need to reset to ensure correct auto scaling layout
				axisy.m_iPixelMappingSize = -1; //need to reset to ensure correct pixel mapping from user coords
				if (axisy.m_bCustomTicksEnabled == false)
					axisy.m_ticks = null; //need to reset, this will be overwritten by custom ticks at all other cases.
			}

			// Rotation is updated a second time because the Y axis layout and the resets above can
			// change what the first pass computed.
			m_viewXY.UpdateYAxesRotation(m_nRenderWidth - m_iRenderMarginLeft - m_iRenderMarginRight, m_measureGraphics);
			m_viewXY.UpdateAxesLayout();

			//Do the calculations to rendering area
			m_rd.SetMargins(m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginTop, m_viewXY.m_iMarginRight, m_viewXY.m_iMarginBottom);
			// The layout has settled the view's margins for this frame: MarginsChanged is raised once when they differ
			// from the last ones reported (010's RaiseMarginsChangedEvent after its margin layout).
			m_viewXY.CheckMarginChanges();

			//Initialize draw rectangles
			m_viewXY.m_rectGraph = ExtensionsClass.ToRectangle(m_viewXY.GetGraphRect());
			//-rectview was empty.
			if (m_viewXY.m_rectGraph.Width <= 0 || m_viewXY.m_rectGraph.Height <= 0)
			{
				// Empty plot area path: error info is drawn when _featureNumbers[8] is positive
				// and the rectangle is taken again.
				if (_featureNumbers[8] > 0)
					RenderErrorUserInfo();

				m_viewXY.m_rectGraph = ExtensionsClass.ToRectangle(m_viewXY.GetGraphRect());

				// The informational message is raised only when margins are not auto-adjusted and
				// the render size exceeds 1 by 1 pixel, so a collapsed or minimized control stays
				// silent.
				if (m_viewXY.m_axisLayout.m_bAutoAdjustMargins == false && m_nRenderWidth > 1 && m_nRenderHeight > 1)
				{
					raiseChartMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, "Chart could not be drawn correctly because the plotting area is too small or the resolution is too high. Please refer to recommendations in help.", "", false, null);
				}
				// ************** Reset all calc'd values to ensure there is no dependency left when rendering starts again. *************
				ResetCalculatedValues();
				return;
			}

			//Graph segments if multiple ones
			m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();

			//store properties
			m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
			m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;

			// While UpdateViewLayout and the background render run, the inner rectangle equals the
			// full graph rectangle.
			m_viewXY.m_rectGraphInner.X = m_viewXY.m_rectGraph.X;
			m_viewXY.m_rectGraphInner.Y = m_viewXY.m_rectGraph.Y;
			m_viewXY.m_rectGraphInner.Width = m_viewXY.m_rectGraph.Width;
			m_viewXY.m_rectGraphInner.Height = m_viewXY.m_rectGraph.Height;

			UpdateViewLayout();

			// The unmodified graph rectangle is kept here and written back near the end, after the
			// one-pixel inset below has served series and zoom drawing.
			Rectangle rectGraphStored = m_viewXY.m_rectGraph;
			RenderGraphBackground();

			// After the background is drawn, the inner rectangle is inset one pixel on every side
			// and the graph rectangle is shifted one pixel with width and height reduced by one,
			// e.g. graph (50,20,700,400) gives inner (51,21,698,398) and graph (51,21,699,399).
			m_viewXY.m_rectGraphInner.X = m_viewXY.m_rectGraph.X + 1;
			m_viewXY.m_rectGraphInner.Y = m_viewXY.m_rectGraph.Y + 1;
			m_viewXY.m_rectGraphInner.Width = m_viewXY.m_rectGraph.Width - 2;
			m_viewXY.m_rectGraphInner.Height = m_viewXY.m_rectGraph.Height - 2;
			m_viewXY.m_rectGraph.X = m_viewXY.m_rectGraph.X + 1;
			m_viewXY.m_rectGraph.Y = m_viewXY.m_rectGraph.Y + 1;
			m_viewXY.m_rectGraph.Width = m_viewXY.m_rectGraph.Width - 1;
			m_viewXY.m_rectGraph.Height = m_viewXY.m_rectGraph.Height - 1;

			int nCurrentYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
			// When the Y axis count differs from the last recorded one and the layout is Stacked
			// or Segmented, the count is recorded and RecalculateView runs; with Layered the
			// recorded count is left unchanged.
			if (m_iLastYAxisCount != nCurrentYAxisCount)
			{
				if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
				{
					m_iLastYAxisCount = nCurrentYAxisCount;
					RecalculateView();
				}
			}

			// When ProceedWithEqualLayout returns true the frame ends here, after resetting the
			// calculated values.
			if (ProceedWithEqualLayout())
			{
				ResetCalculatedValues();
				return;
			}

			//Ticks might fail due to unsupported time scale (long dates etc.) or something
			bool bAxesAvailableToRender = false;
			
			IList<AxisX> listXAxesInfo = m_viewXY.m_listXAxes;
			if (listXAxesInfo == null)
				listXAxesInfo = new AxisX[] { };

			// Ticks are calculated for every X axis against the render size and margins; the frame
			// goes on only if at least one axis ends up with non-empty current sweep data.
			foreach (AxisX axisx in listXAxesInfo)
			{
				axisx.CalculateTicks(m_nRenderWidth, m_nRenderHeight, m_iRenderMarginLeft, m_iRenderMarginTop, m_iRenderMarginRight, m_iRenderMarginBottom);
				if (axisx.m_sweepData.Current != null && axisx.m_sweepData.Current.Count > 0)
					bAxesAvailableToRender = true;
			}

			if (bAxesAvailableToRender == false)
			{
				ResetCalculatedValues();
				return;
			}

			bool bRenderIntensitySeries = true;
			// Heat map steps run only when a map exists and _featureNumbers[9] is positive: grid
			// indices, clearing level data, Z indices without and then with the flag, and the
			// floor last.
			if (m_viewXY.m_map != null && _featureNumbers[9] > 0)
			{
				CalculateMapGridIndices();

				//clear grid ranges
				FreeHeatRangeLevelData();
				CalculateHeatRangeZIndices(false);

				// With a non-negative layer index the map draws particles instead of the surface
				// and clears bRenderIntensitySeries, so intensity series are then drawn per X axis
				// in the loop below; the flag is also handed to each RenderAsSweeping call.
				if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
					RenderHeatRangeSurface();
				else
				{
					bRenderIntensitySeries = false;
					DrawHeatRangeParticles(true);
				}

				CalculateHeatRangeZIndices(true);
				RenderMapFloor();
			}

			// The label locator is emptied and the clip set to the inset inner rectangle before
			// any grid or series is drawn.
			m_viewXY.m_autoLabelLocator.Clear();
            m_rd.SetClipRect(m_viewXY.m_rectGraphInner);
			
			IList<AxisX> listRenderXAxes = m_viewXY.m_listXAxes;
			if (listRenderXAxes == null)
				listRenderXAxes = new AxisX[] { };

			foreach (AxisX axisx in listRenderXAxes)
			{
				// Static grids flagged to be behind are drawn here, before series, and only for
				// axes in Triggering scroll mode with the major static grid visible.
				if (axisx.m_enumScrollMode == XAxisScrollMode.Triggering && axisx.m_triggering.m_staticXGridMajorOptions.m_bVisible == true)
				{
					if (axisx.m_triggering.m_staticXGridMinorOptions.m_bVisible && axisx.m_triggering.m_staticXGridMinorOptions.m_bBehind == true)
						RenderStaticXGridMinor(axisx);
					if (axisx.m_triggering.m_staticXGridMajorOptions.m_bBehind == true)
						RenderStaticXGridMajor(axisx);
				}
				if (!bRenderIntensitySeries)
				{
					if (_featureNumbers[9] > 0)
						RenderIntensitySeries(axisx);
				}
			}

			// If any X axis is in Sweeping mode this flag turns false; with grids behind series,
			// RenderGrids is then skipped here, and the flag is passed to every RenderAsSweeping
			// call.
			bool bSweepingScreenClearNeeded = true;

			int iXAxesCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
			for (int i = 0; i < iXAxesCount; i++)
			{
				if (m_viewXY.m_listXAxes[i].m_enumScrollMode == XAxisScrollMode.Sweeping)
					bSweepingScreenClearNeeded = false;
			}

			if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.BehindSeries)
			{
				if (bSweepingScreenClearNeeded)
					RenderGrids(iXAxesCount);
				RenderAxes(false, true);
			}

			IList<PointLineSeriesBase> listLineSeries = m_viewXY.GetAllLineSeries();
			IList<HighLowSeriesBase> listHighLowSeries = m_viewXY.GetAllHighLowSeries();
			// Line series set to blink on mouse-over have their blink switched off when it is
			// running or the series is highlighted, before series are drawn again.
			foreach (PointLineSeriesBase lineSeries in listLineSeries)
			{
				if (lineSeries.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					if (lineSeries.m_blinkState != HighlightBlinkState.Off || lineSeries.IsHighlighted())
						lineSeries.SetHighlightBlink(false);
				}
			}
			foreach (HighLowSeriesBase highLowSeries in listHighLowSeries)
			{
				if (highLowSeries.m_mouseHighlight == MouseOverHighlight.Blink && highLowSeries.m_blinkState != HighlightBlinkState.Off || highLowSeries.IsHighlighted())
					highLowSeries.SetHighlightBlink(false);
			}

			// Hit test items from the previous frame are dropped before any series is drawn.
			m_viewXY.m_listHitTestItems.Clear();

			IList<Band> listBands = m_viewXY.m_listBands;
			if (listBands == null)
				listBands = new Band[] { };

			// Every band is marked to be rendered again and its hit rectangles and polygons are
			// emptied.
			foreach (Band band in listBands)
			{
				band.m_bNeedsRender = true;
				if (band.m_listHitRects != null)
					band.m_listHitRects.Clear();
				if (band.m_listHitPolygons != null)
					band.m_listHitPolygons.Clear();
				// The rectangles the band is drawn with on each sweep page, which its hit test reads.
				band.WNB.Clear();
				band.XNB.Clear();
			}

			IList<ConstantLine> listConstantLines = m_viewXY.m_listConstantLineSeries;
			if (listConstantLines == null)
				listConstantLines = new ConstantLine[] { };

			foreach (ConstantLine constantLine in listConstantLines)
			{
				constantLine.m_bNeedsRender = true;
			}

			IList<LineSeriesCursor> listCursors = m_viewXY.m_listCursors;
			if (listCursors == null)
				listCursors = new LineSeriesCursor[] { };

			// Each cursor's vertical line rectangle is reset to zero size at -1,-1 before this
			// frame's drawing.
			foreach (LineSeriesCursor cursor in listCursors)
			{
				cursor.m_rectVerticalLine = new RectangleF(-1f, -1f, 0f, 0f);
			}

			PrepareSeriesRendering();

			// The plot area rectangle data is created only when it is still null, in white, from
			// the current inner rectangle.
			if (m_plotAreaRectData == null)
				m_rd.MakeRectangle(m_viewXY.m_rectGraphInner, 0d, Color.White, Color.White, ref m_plotAreaRectData);

			bool bAnyAutoScrollAxis = false;
			m_nPreviousRenderHeight = m_nRenderHeight;
			m_nPreviousRenderWidth = m_nRenderWidth;
			m_iPreviousRenderMarginLeft = m_iRenderMarginLeft;
			m_iPreviousRenderMarginRight = m_iRenderMarginRight;

			for (int i = 0; i < iXAxesCount; i++)
			{
				AxisX mAxis = m_viewXY.m_listXAxes[i];

				//Does any of axis request sweeping scrolling mode
				bool bThisAxisSweeping = false;
				bThisAxisSweeping = mAxis.m_enumScrollMode == XAxisScrollMode.Sweeping;

                // Any scroll mode other than None sets bAnyAutoScrollAxis, which is later passed
                // to RenderUserInterfaceItems.
                bAnyAutoScrollAxis |= !(mAxis.m_enumScrollMode == XAxisScrollMode.None); 

				if (bThisAxisSweeping)
				{
					// - AXIS SWEEPING SYSTEM -----
					//Need to draw in 2 phases, does sweeping position require rendering for phase 2?
					int nSweepingDrawState = 1;

					// The sweeping gap is a percentage of the axis range, e.g. minimum 0, maximum
					// 100 and a 10 percent gap give a gap of 10; a scroll position above 90 then
					// selects draw state 2.
					double dXGapMax = mAxis.m_dMaximum - mAxis.m_dMinimum;
					double dSweepingGapWidth = mAxis.m_dSweepingGapPercents * dXGapMax / 100.0;
					if (mAxis.m_dScrollPos > mAxis.m_dMaximum - dSweepingGapWidth)
						nSweepingDrawState = 2;

					if (nSweepingDrawState == 1)
					{
						// State 1 uses one render region, the inner rectangle grown by a pixel on
						// each side when the margin border is visible.
						mAxis.m_rectRender = m_viewXY.m_rectGraphInner;
						if (m_viewXY.m_tbMarginBorder.IsVisible())
						{
							mAxis.m_rectRender.X -= 1;
							mAxis.m_rectRender.Y -= 1;
							mAxis.m_rectRender.Width += 2;
							mAxis.m_rectRender.Height += 2;
						}

                        // With a valid grid segment index the clip keeps the region's horizontal
                        // extent but takes its top and bottom from that segment; otherwise the
                        // whole region is the clip.
                        int seg = mAxis.m_iGridSegmentIndex;
                        if (seg >= 0 && seg < m_viewXY.m_graphSegmentInfo.SegmentCount)
                        {
                            RectangleF r = new RectangleF(
                              mAxis.m_rectRender.Left,
                              m_viewXY.m_graphSegmentInfo.SegmentTops[seg],
                              mAxis.m_rectRender.Width,
                              m_viewXY.m_graphSegmentInfo.SegmentBottoms[seg] - m_viewXY.m_graphSegmentInfo.SegmentTops[seg]
                              );
                            m_rd.SetClipRect(r);
                        }
                        else
                            m_rd.SetClipRect(mAxis.m_rectRender);

						// State 1 draws the current sweep data in one pass with index 0.
						RenderAsSweeping(0, nSweepingDrawState, bRenderIntensitySeries, bSweepingScreenClearNeeded, i, mAxis, mAxis.m_sweepData.Current);
					}
					else
					{
						// In state 2 the current page starts at the value scrollPos - range + gap,
						// e.g. 95 - 100 + 10 = 5, and its region runs from that coordinate to the
						// right edge inside the margin, or on a reversed axis from the inner left
						// edge up to it.
						double dTmpDstMin = mAxis.m_dScrollPos - dXGapMax + dSweepingGapWidth;
						//the actual rendering region
						mAxis.m_rectRender.X = MathRoutines.RoundToInt(mAxis.ValueToCoord(dTmpDstMin, false));
						mAxis.m_rectRender.Y = m_viewXY.m_rectGraphInner.Y;
						mAxis.m_rectRender.Height = m_viewXY.m_rectGraphInner.Height;
						mAxis.m_rectRender.Width = m_nRenderWidth - m_viewXY.m_iMarginRight - mAxis.m_rectRender.X - 1;

						if (mAxis.m_bReversed)
						{
							int nNewViewAreaLeft = m_viewXY.m_rectGraphInner.X;
							mAxis.m_rectRender.X = nNewViewAreaLeft;
							mAxis.m_rectRender.Width = MathRoutines.RoundToInt(mAxis.ValueToCoord(dTmpDstMin, false)) - nNewViewAreaLeft - 1;
						}
						else
						{
							mAxis.m_rectRender.X = MathRoutines.RoundToInt(mAxis.ValueToCoord(dTmpDstMin, false));
							mAxis.m_rectRender.Width = m_nRenderWidth - m_viewXY.m_iMarginRight - mAxis.m_rectRender.X - 1;
						}

						mAxis.m_rectRender.Y = m_viewXY.m_rectGraphInner.Y;
						mAxis.m_rectRender.Height = m_viewXY.m_rectGraphInner.Height;

						if (m_viewXY.m_tbMarginBorder.IsVisible())
						{
							mAxis.m_rectRender.Y -= 1;
							mAxis.m_rectRender.Height += 2;
							mAxis.m_rectRender.Width += 1;
						}

						//Register 2 axes sweeping draw rectangles for current axis.
						Rectangle tmpRect = m_viewXY.m_rectGraphInner;

						// The gap width in pixels is the width between the view margins times the
						// percentage, e.g. (800 - 50 - 30) * 10 / 100 = 72.
						int iGapWidthTmp = MathRoutines.RoundToInt((m_nRenderWidth - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * mAxis.m_dSweepingGapPercents / 100.0);

						if (mAxis.m_bReversed)
						{
							// On a reversed axis the previous-page region starts at the coordinate
							// of scrollPos - range; when that point minus the gap would pass the
							// inner left edge, its width is the inner width minus the gap,
							// otherwise it reaches the inner right edge.
							int nGap1R = MathRoutines.RoundToInt(mAxis.ValueToCoord(mAxis.m_dScrollPos - dXGapMax, false));
							mAxis.m_rectRenderGap.X = nGap1R;
							if (nGap1R - iGapWidthTmp < tmpRect.Left)
								mAxis.m_rectRenderGap.Width = tmpRect.Right - tmpRect.Left - iGapWidthTmp;
							else
								mAxis.m_rectRenderGap.Width = tmpRect.Right - nGap1R;
						}
						else
						{
							// Otherwise the previous-page region runs from the inner left edge to
							// the coordinate of scrollPos - range; if that coordinate plus the gap
							// passes the right limit its left side moves right by the overshoot,
							// e.g. limit 770, coordinate 720, gap 72 moves it 22 pixels.
							int nGap1R = MathRoutines.RoundToInt(mAxis.ValueToCoord(mAxis.m_dScrollPos - dXGapMax, false));
							mAxis.m_rectRenderGap.X = tmpRect.X;
							if (nGap1R + iGapWidthTmp > m_nRenderWidth - m_viewXY.m_iMarginRight)
								mAxis.m_rectRenderGap.X += nGap1R + iGapWidthTmp - (m_nRenderWidth - m_viewXY.m_iMarginRight);
							mAxis.m_rectRenderGap.Width = nGap1R - mAxis.m_rectRenderGap.X;
						}

						mAxis.m_rectRenderGap.Y = tmpRect.Y;
						mAxis.m_rectRenderGap.Height = tmpRect.Height;

						if (m_viewXY.m_tbMarginBorder.IsVisible())
						{
							mAxis.m_rectRenderGap.X -= 1;
							mAxis.m_rectRenderGap.Y -= 1;
							mAxis.m_rectRenderGap.Height += 2;
							mAxis.m_rectRenderGap.Width += 1;
						}

						if (mAxis.m_rectRender.Width > 0)
						{
                            int seg = mAxis.m_iGridSegmentIndex;
                            if (seg >= 0 && seg < m_viewXY.m_graphSegmentInfo.SegmentCount)
                            {
                                RectangleF r = new RectangleF(
                                  mAxis.m_rectRender.Left,
                                  m_viewXY.m_graphSegmentInfo.SegmentTops[seg],
                                  mAxis.m_rectRender.Width,
                                  m_viewXY.m_graphSegmentInfo.SegmentBottoms[seg] - m_viewXY.m_graphSegmentInfo.SegmentTops[seg]
                                  );
                                m_rd.SetClipRect(r);
                            }
                            else
                            m_rd.SetClipRect(mAxis.m_rectRender);

							// The current page is drawn first as pass 0 with the current sweep
							// data; afterwards the region is stretched to the full render height,
							// its width is recomputed from the render width, and the clip is
							// cleared.
							mAxis.m_iRenderPass = 0;

							RenderAsSweeping(0, nSweepingDrawState, bRenderIntensitySeries, bSweepingScreenClearNeeded, i, mAxis, mAxis.m_sweepData.Current);

							mAxis.m_rectRender.Y = 0;
							mAxis.m_rectRender.Height = m_nRenderHeight;
							if (mAxis.m_bReversed)
								mAxis.m_rectRender.Width = m_nRenderWidth - mAxis.m_rectRender.Right;
							else
								mAxis.m_rectRender.Width = m_nRenderWidth - mAxis.m_rectRender.X;

							m_rd.SetClipRect(Rectangle.Empty);
						}

						if (mAxis.m_rectRenderGap.Width > 0)
						{
                            int seg = mAxis.m_iGridSegmentIndex;
                            if (seg >= 0 && seg < m_viewXY.m_graphSegmentInfo.SegmentCount)
                            {
                                RectangleF r = new RectangleF(
                                  mAxis.m_rectRenderGap.Left,
                                  m_viewXY.m_graphSegmentInfo.SegmentTops[seg],
                                  mAxis.m_rectRenderGap.Width,
                                  m_viewXY.m_graphSegmentInfo.SegmentBottoms[seg] - m_viewXY.m_graphSegmentInfo.SegmentTops[seg]
                                  );
                                m_rd.SetClipRect(r);
                            }
                            else
                            m_rd.SetClipRect(mAxis.m_rectRenderGap);

							// The previous page is drawn as pass 1 with the previous sweep data
							// inside the gap region, whose height is then set to the full render
							// height.
							RenderAsSweeping(1, nSweepingDrawState, bRenderIntensitySeries, bSweepingScreenClearNeeded, i, mAxis, mAxis.m_sweepData.Previous);

							mAxis.m_rectRenderGap.Height = m_nRenderHeight;

							m_rd.SetClipRect(Rectangle.Empty);
						}
					}

				}
				else
				{//No sweeping
					// A non-sweeping axis gets its region from GetAxisRenderArea and is drawn as a
					// single state-1 pass only when it has current sweep data.
					mAxis.m_rectRender = GetAxisRenderArea(mAxis);

                    int seg = mAxis.m_iGridSegmentIndex;
                    if (seg >= 0 && seg < m_viewXY.m_graphSegmentInfo.SegmentCount)
                    {
                        RectangleF r = new RectangleF(
                          mAxis.m_rectRender.Left,
                          m_viewXY.m_graphSegmentInfo.SegmentTops[seg],
                          mAxis.m_rectRender.Width,
                          m_viewXY.m_graphSegmentInfo.SegmentBottoms[seg] - m_viewXY.m_graphSegmentInfo.SegmentTops[seg]
                          );
                        m_rd.SetClipRect(r);
                    }
                    else
                    m_rd.SetClipRect(mAxis.m_rectRender);
					
					if (mAxis.m_sweepData.Current != null && mAxis.m_sweepData.Current.Count > 0)
					{
						// Render and view margins are saved before the pass and written back after
						// it, so the next axis and the later axis drawing see the values from
						// before the call.
						int iTmp_RenderMarginLeft = m_iRenderMarginLeft;
						int iTmp_RenderMarginRight = m_iRenderMarginRight;
						int iSaved_m_iMarginLeft = m_viewXY.m_iMarginLeft;
						int iSaved_m_iMarginRight = m_viewXY.m_iMarginRight;

						RenderAsSweeping(0, 1, bRenderIntensitySeries, bSweepingScreenClearNeeded, i, mAxis, mAxis.m_sweepData.Current);

						m_iRenderMarginLeft = iTmp_RenderMarginLeft;
						m_iRenderMarginRight = iTmp_RenderMarginRight;
						m_viewXY.m_iMarginLeft = iSaved_m_iMarginLeft;
						m_viewXY.m_iMarginRight = iSaved_m_iMarginRight;
					}
				}

				// Static grids not flagged as behind are drawn after this axis's series; unlike
				// the earlier behind pass, this check does not test the scroll mode.
				if (mAxis.m_triggering != null && mAxis.m_triggering.m_staticXGridMajorOptions != null
					&& mAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible == true)
				{
					if (mAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible && mAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind == false)
						RenderStaticXGridMinor(mAxis);
					if (mAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind == false)
						RenderStaticXGridMajor(mAxis);
				}
			}


			// With grids in front of series, the grids and the first axis pass are drawn after all
			// series, and here RenderGrids does not depend on the sweeping flag.
			if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
			{
				RenderGrids(iXAxesCount);
				//Draw some axes based on visibility settings
				RenderAxes(false, true);
			}

			// Chart items come before the second axis pass; then the clip is cleared and
			// calculated values are reset.
			RenderChartItems();

			//Draw some axes based on visibility settings
			RenderAxes(true, false);
			m_rd.SetClipRect(Rectangle.Empty);
			ResetCalculatedValues();

			IList<AxisX> listXAxesClearRender = m_viewXY.m_listXAxes;
			if (listXAxesClearRender == null)
				listXAxesClearRender = new AxisX[] { };

			foreach (AxisX axisx in listXAxesClearRender)
			{
				// The pending render flag is cleared on every X axis once its frame has been
				// drawn.
				axisx.m_bRenderPending = false;
			}

			RectangleF rectClipArea = m_rd.GetClipRect();
			m_rd.SetClipRect(rectClipArea);

			// Triggering axis items and user interface items are drawn only when
			// _featureNumbers[8] is positive.
			if (_featureNumbers[8] > 0)
			{
				RenderTriggeringAxesItems();
				RenderUserInterfaceItems(bAnyAutoScrollAxis);
			}

			//  Draw zoom/pan zooming rectangle
			if (m_viewXY.ZoomPanState == ZoomPanStateKind.RectangleZooming)
			{

				// The zoom rectangle gets its fill only when a fill style is set, then its
				// outline; the zoom-out rectangle draws both the zoom outline data and the
				// zoom-out data.
				if (m_viewXY.m_rectZoom != RectangleF.Empty)
				{
					if (m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
						DrawFill(m_viewXY.m_rectZoom, m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, m_viewXY.m_rectGraph);
					m_rd.DrawWithDrawData(m_viewXY.m_zoomRectDrawData);
				}

				if (m_viewXY.m_rectZoomOut != RectangleF.Empty)
				{
					if (m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
						DrawFill(m_viewXY.m_rectZoomOut, m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, m_viewXY.m_rectGraph);
					m_rd.DrawWithDrawData(m_viewXY.m_zoomRectDrawData);
					m_rd.DrawWithDrawData(m_viewXY.m_zoomOutDrawData);
				}
			}

			//restore this to what it needs to be
			m_viewXY.m_rectGraph = rectGraphStored;

			//remove the heat map backup if it exists
			if (m_rd != null && m_rd.IsValidDevice() &&
				m_viewXY != null && m_viewXY.m_listYAxes != null && m_viewXY.m_listXAxes != null
				&& m_viewXY.m_map != null && m_viewXY.m_map.m_heatData != null && m_viewXY.m_map.m_heatTexture != null
				&& m_viewXY.m_map.m_heatBackup != null)
			{
				// When the device is valid and the map has heat data, texture and backup, both
				// backup valid flags are cleared.
				m_bHeatMapBackupValid = false;
				m_viewXY.m_map.m_bBackupValid = false;
			}

			IList<AnnotationXY> beforeAllListAnnotations = m_viewXY.m_listAnnotations;
			if (beforeAllListAnnotations == null)
				beforeAllListAnnotations = new AnnotationXY[] { };

			// Visible annotations not flagged to render behind axes are drawn here, after the
			// axes; those with no assigned X axis use the first X axis range, and each drawn one
			// is appended to m_listRenderedAnnotations.
			foreach (AnnotationXY anno in beforeAllListAnnotations)
			{
				if (anno.m_bVisible == true && anno.m_bRenderBehindAxes == false)
				{
					if (anno.AssignedXAxis != null)
						RenderAnnotationResolveYAxis(
							anno.AssignedXAxis.m_dMinimum,
							anno.AssignedXAxis.m_dMaximum,
							0,
							1,
							Rectangle.Empty,
							anno,
							null);
					else
						RenderAnnotationResolveYAxis(
							m_viewXY.m_listXAxes[0].m_dMinimum,
							m_viewXY.m_listXAxes[0].m_dMaximum,
							0,
							1,
							Rectangle.Empty,
							anno,
							null);

					//store rendered orders
					m_listRenderedAnnotations.Add(anno);
				}

			}
			
			// Error info is drawn after every other item of the frame.
			if (_featureNumbers[8] > 0)
				RenderErrorUserInfo();

			// The resizing flag is cleared and FinalizeRender closes the view's frame as the last
			// step.
			m_viewXY.m_bResizing = false;
			m_viewXY.FinalizeRender();
        }

		#endregion
	}
}
