/*
 * Draws the high-low series bound to one X axis, and sends bar chart drawing to the X or Y variant
 * depending on orientation. For each series that is visible or forced and has a usable Y axis,
 * Draw_HighLowSeriesX checks the axis assignment and asks the series to precompute column bands.
 * It turns those bands into fill polylines, line polylines and point markers through wtenx, then
 * picks a clip rectangle from the stack-segment and scale-break settings. Drawing runs in a fixed
 * order: high fill, low fill, axis cutoff mask, high and low strokes, low and high points, then
 * value labels. Ribbon and opacity-gradient fills are drawn as masks that
 * DrawGraphics_fillHighLowSeries paints through with the band and limit colors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNodeInt
	{
        /// <summary>
        /// Renders every high-low series of axisX between the pixel bounds axX1 and axX2. bForce
        /// draws series even when they are not visible, and iMinMaxToCheck selects which graph
        /// segment bounds and whether scale-break clipping applies.
        /// </summary>
        private void Draw_HighLowSeriesX(Axes.AxisX axisX, double axX1, double axX2,
        int iMinMaxToCheck, double dUnit, int iFirstDataIndex, bool bForce)
        {
            // Without wtenx nothing can be built or drawn, so the method returns before touching
            // any series or clipping state.
            if (wtenx == null)
            {
                return;
            }

            IList<HighLowSeriesBase> listSeries = m_viewXY.GetHighLowSeriesOfAxisX(axisX);

            if (listSeries.Count <= 0)
            {
                return;
            }

            RectangleRD rectGraph;

            // A value of 0 clips to GraphSegmentMinMax, and any other value clips to
            // GraphSegmentLimitMinMax. Only 0 also enables the scale-break clip further down.
            if (iMinMaxToCheck == 0)
                rectGraph = axisX.GraphSegmentMinMax;
            else
                rectGraph = axisX.GraphSegmentLimitMinMax;

            // Layered is the fallback when the view has no axis layout object, which also forces
            // the Y axis index to 0 below.
            YAxesLayout layout = YAxesLayout.Layered;

            if (m_viewXY.m_axisLayout != null)
            {
                layout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            foreach (HighLowSeriesBase highLowSeries in listSeries)
            {
                if (highLowSeries != null)
                {
                    //Check Y-axis
                    highLowSeries.CheckYAxisAssignment(m_viewXY);
                }

                // bForce lets a hidden series through. The Y-axis visibility test on the next line
                // still applies to it.
                if (highLowSeries.m_bVisible || bForce)
                {
                    // A series is drawn only when it has a Y axis, and either m_bHideWhenYAxisNotVisible
                    // is false or that Y axis is visible.
                    if (highLowSeries.m_yAxis != null && (!highLowSeries.m_bHideWhenYAxisNotVisible || highLowSeries.m_yAxis.Visible))
                    {
                        if (!highLowSeries.IsYAxisAssigned(m_viewXY))
                        {
                            highLowSeries.CheckYAxisAssignment(m_viewXY);
                        }

                        // An unassigned axis throws a ChartException instead of skipping the
                        // series, so one bad series stops drawing for the whole axis.
                        if (!m_viewXY.IsSeriesAssignedToXAxis(highLowSeries))
                        {
                            throw new ChartException(
                                this, MessageType.InvalidAxisIndexForSeries,
                                Auxialiary.GetUIText(169), false);
                        }

                        if (!m_viewXY.IsSeriesAssignedToYAxis(highLowSeries))
                        {
                            throw new ChartException(
                                this, MessageType.InvalidAxisIndexForSeries,
                                Auxialiary.GetUIText(105), false);
                        }

                        // IndexOf yields -1 when the axis is not in the list, and -1 is also used
                        // when the list is null. Either way the series is skipped unless the
                        // layout is Layered.
                        int iYAxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(highLowSeries.m_yAxis) : -1;

                        // In Layered layout the index is forced to 0, so the iYAxis >= 0 test
                        // passes whatever IndexOf returned.
                        if (layout == YAxesLayout.Layered)
                        {
                            iYAxis = 0;
                        }

                        if (iYAxis >= 0)
                        {
                            // A reversed X axis is passed to the polyline builder so that the fill
                            // geometry follows the reversed direction.
                            bool bInvertData = highLowSeries.m_axisX.m_bReversed;

                            // Items are gathered across all precompute items first, so each kind
                            // is drawn in one call with one clip and mask setup.
                            List<GraphicsItem> listFillHigh = new List<GraphicsItem>();
                            List<GraphicsItem> listFillLow = new List<GraphicsItem>();
                            List<GraphicsItem> listStrokeHigh = new List<GraphicsItem>();
                            List<GraphicsItem> listStrokeLow = new List<GraphicsItem>();
                            List<GraphicsItem> listPointsLow = new List<GraphicsItem>();
                            List<GraphicsItem> listPointsHigh = new List<GraphicsItem>();

                            List<HighLowSeriesBase.YPreComputeItem> listYPreComputes =
                                highLowSeries.PreCompute(
                                    axX1, axX2, wtefr, m_viewXY.m_iMarginLeft,
                                    m_viewXY.m_iMarginRight, 0, dUnit,
                                    1, 0);

                            // Each precompute item may carry a SingleBand of columns. The point
                            // block further down runs for every item, even when SingleBand is
                            // null.
                            for (int zz = 0; zz < listYPreComputes.Count; zz++)
                            {
                                DrawColumnForArea[] columns = listYPreComputes[zz].SingleBand;

                                if (columns != null)
                                {
                                    List<GraphicsItem> listOutLineLow = null;
                                    // The returned list is the high-side fill, and the out
                                    // parameter receives the low-side outline. Ribbon or gradient
                                    // styles switch the builder to its varying-brush mode.
                                    List<GraphicsItem> listFillX = wtenx.CreateOpenGlPolyline2DVaryingBrushForSeriesRenderingHighLow(
                                        columns, highLowSeries.LowLimitCoord, highLowSeries.HighLimitCoord, bInvertData,
                                        highLowSeries.m_bRibbonStyle || highLowSeries.m_bOpacityGradient,
                                        highLowSeries.m_fill.m_color,
                                        highLowSeries.m_fillReverse.m_color,
                                        out listOutLineLow);

                                    listFillHigh.AddRange(listFillX);
                                    listFillLow.AddRange(listOutLineLow);

                                    // Stroke polylines are built only when at least one line flag
                                    // is set. graphs[0] goes to the high list and graphs[1] to the
                                    // low list, and null entries are dropped.
                                    if (highLowSeries.m_bLineVisible || highLowSeries.m_bLineVisibleLow)
                                    {
                                        List<GraphicsItem> graphs = wtenx.CreateLinePolylines2d(
                                            columns, highLowSeries.m_bLineVisibleLow, highLowSeries.m_bLineVisible,
                                            highLowSeries.m_lineStyleLow, highLowSeries.m_lineStyle);

                                        if (graphs[0] != null)
                                        {
                                            listStrokeHigh.Add(graphs[0]);
                                        }

                                        if (graphs[1] != null)
                                        {
                                            listStrokeLow.Add(graphs[1]);
                                        }
                                    }
                                }

                                if (highLowSeries.m_bPointsVisibleHigh || highLowSeries.m_bPointsVisibleLow)
                                {
                                    if (highLowSeries.m_pointStyleHigh != null || highLowSeries.m_pointStyleLow != null)
                                    {
                                        Arction.RenderingDefinitions.PointFloat[] arLocationYLow = null;
                                        int[] arYIndexes = null;

                                        // The high locations are the return value and the low
                                        // locations come back through the out parameter.
                                        // arYIndexes is shared by both point sets for per-point
                                        // coloring.
                                        Arction.RenderingDefinitions.PointFloat[] arLocationYHigh = highLowSeries.CreatePointArray(
                                            axX1, axX2, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, axX1, 1,
                                            out arLocationYLow, 0, out arYIndexes);

                                        if (arLocationYHigh != null)
                                        {
                                            // Low-side points are never drawn for an AreaSeries,
                                            // even when m_bPointsVisibleLow is set.
                                            PointShapeStyle pointStyleLow = highLowSeries.m_bPointsVisibleLow && highLowSeries as AreaSeries == null ? highLowSeries.m_pointStyleLow : null;
                                            PointShapeStyle pointStyleHigh = highLowSeries.m_bPointsVisibleHigh ? highLowSeries.m_pointStyleHigh : null;
                                            PointColoringTarget perPointColoringTarget = highLowSeries != null ? highLowSeries.PointColoringTaget : default(PointColoringTarget);

                                            if (pointStyleLow != null)
                                            {
                                                listPointsLow.Add(wtenx.CreatePoints(arLocationYLow, pointStyleLow.ToRenderingShape(), perPointColoringTarget, arYIndexes));
                                            }

                                            if (pointStyleHigh != null)
                                            {
                                                listPointsHigh.Add(wtenx.CreatePoints(arLocationYHigh, pointStyleHigh.ToRenderingShape(), perPointColoringTarget, arYIndexes));
                                            }
                                        }
                                    }
                                }
                            }

                            float fGraphSegmentTop;
                            float fGraphSegmentHeight;
                            // The Y axis segment top and height feed both the stacked clip
                            // rectangle and the axis cutoff geometry.
                            highLowSeries.m_yAxis.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

                            RectangleRD rectGraphClip = rectGraph;

                            // In Stacked or Segmented layout the clip shrinks to the Y axis
                            // segment band. For example, a graph spanning 0..600 with a segment
                            // top of 200 and a height of 150 clips to 200..350, intersected with
                            // rectGraph.
                            if (highLowSeries.m_bLimitYToStackSegment)
                            {
                                if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
                                {
                                    RectangleRD rectLimit = new RectangleRD(rectGraph.Left, fGraphSegmentTop, rectGraph.Width, fGraphSegmentHeight);
                                    rectLimit.Intersect(rectGraph);
                                    rectGraphClip = rectLimit;
                                }
                            }

                            // The scale-break clip applies only for iMinMaxToCheck 0, with the
                            // feature enabled and the step index inside Steps. It then replaces
                            // any stack-segment clip chosen above.
                            if (iMinMaxToCheck == 0 && axisX.FeatureScaleBreaks_IsEnabled(iMinMaxToCheck) && axisX.m_iStepIndexForScaleBreakStyleChecking >= 0 && axisX.m_iStepIndexForScaleBreakStyleChecking < axisX.m_ScaleBreakStepList.Steps.Count)
                            {
                                ScaleBreakStep interval = axisX.m_ScaleBreakStepList.Steps[axisX.m_iStepIndexForScaleBreakStyleChecking];
                                RectangleRD rectScaleBreakWindow = interval.GraphSegmentMinMax;

                                //Continuous ScaleBreak is special case because this data-line will draw over the Scale Break window.
                                if (highLowSeries.m_bContinuousOverScaleBreak && interval.m_iIntervalIndexForScaleBreakGraphics >= 0)
                                {
                                    // The scale-break gap widens the window so that a continuous
                                    // line can run across the break. A width of 40 with a gap of
                                    // 10 becomes 50, and on a reversed X axis the left edge also
                                    // moves 10 to the left.
                                    float fMarginInsideScaleBreakInPixels = (float)axisX.AxisScaleBreaks[interval.m_iIntervalIndexForScaleBreakGraphics].m_dGap;
                                    rectScaleBreakWindow.Width += fMarginInsideScaleBreakInPixels;
                                    if (axisX.m_bReversed)
                                    {
                                        rectScaleBreakWindow.X -= fMarginInsideScaleBreakInPixels;
                                    }
                                }

                                rectScaleBreakWindow.Intersect(rectGraph);
                                rectGraphClip = rectScaleBreakWindow;
                            }

                            //Axis Cutoff.
                            GraphicsItem axisCutoff = null;
                            // The cutoff item exists only when a cutoff style is set. It is
                            // subtracted from each fill mask and used again for the mask before
                            // the strokes.
                            if (highLowSeries.m_axisCuttOffStyle != null)
                            {
                                axisCutoff = CreateAxisCutoff(highLowSeries, axX1, axX2, fGraphSegmentTop, fGraphSegmentHeight);
                            }

                            // Ribbon and opacity-gradient fills go through a mask instead of
                            // drawing the fill polylines directly.
                            bool bFillThroughMask = highLowSeries.m_bOpacityGradient || highLowSeries.m_bRibbonStyle;

                            // This flag is true when GraphicesRasterization is anything other than
                            // Rendering. It selects between painting through the mask and drawing
                            // the polylines with solid brushes.
                            bool bRasteringIsRendering = !(wtenw.GraphicesRasterization == XYGraphRasterizing.Rendering);

                            //Draw "high" data.
                            if (listFillHigh.Count > 0)
                            {
                                // A plain fill is clipped and drawn as built, with the brushes
                                // chosen by the polyline builder.
                                if (!bFillThroughMask)
                                {
                                    wtenx.SetClipping(rectGraphClip);
                                    wtenx.DrawGraphics(listFillHigh);
                                }
                                else
                                {
                                    if (bRasteringIsRendering)
                                    {
                                        wtenx.SetClipping(rectGraphClip);
                                    }

                                    // The high fill polylines are drawn into the mask, and the
                                    // cutoff region is removed from it before the mask is closed.
                                    wtenx.BeginMask();
                                    DrawGraphics_PolylineAs2DPolywithQuads(listFillHigh);

                                    if (axisCutoff != null)
                                    {
                                        wtenx.SubtractFromMask(axisCutoff);
                                    }

                                    wtenx.EndMask();

                                    if (bRasteringIsRendering)
                                    {
                                        // The high side is painted through the mask. false selects
                                        // m_fill unless the Y axis is reversed.
                                        DrawGraphics_fillHighLowSeries(highLowSeries, false);
                                    }
                                    else
                                    {
                                        wtenx.SetClipping(rectGraphClip);
                                        foreach (GraphicsItem graph in listFillHigh)
                                        {
                                            // In this mode the varying brushes are replaced by a
                                            // new solid brush in the high fill color on every
                                            // item, and the items are drawn directly.
                                            graph.m_cliBrush = new System.Drawing.SolidBrush(highLowSeries.m_fill.m_color.ToWinFormsColor());
                                        }

                                        wtenx.DrawGraphics(listFillHigh);
                                    }
                                }
                            }

                            // After a masked fill the clipping is reset to identity, so the
                            // low-side pass starts from a known state.
                            if (bFillThroughMask)
                            {
                                wtenx.SetClippingIdentity();
                            }

                            //Draw "low" data.
                            if (listFillLow.Count > 0)
                            {
                                if (!bFillThroughMask)
                                {
                                    wtenx.SetClipping(rectGraphClip);
                                    wtenx.DrawGraphics(listFillLow);
                                }
                                else
                                {
                                    if (bRasteringIsRendering)
                                    {
                                        wtenx.SetClipping(rectGraphClip);
                                    }

                                    // This mirrors the high-side mask steps for the low outline.
                                    wtenx.BeginMask();
                                    DrawGraphics_PolylineAs2DPolywithQuads(listFillLow);

                                    if (axisCutoff != null)
                                    {
                                        wtenx.SubtractFromMask(axisCutoff);
                                    }

                                    wtenx.EndMask();

                                    if (bRasteringIsRendering)
                                    {
                                        // true marks the low side, which uses m_fillReverse unless
                                        // the Y axis is reversed.
                                        DrawGraphics_fillHighLowSeries(highLowSeries, true);
                                    }
                                    else
                                    {
                                        wtenx.SetClipping(rectGraphClip);
                                        foreach (GraphicsItem graph in listFillLow)
                                        {
                                            graph.m_cliBrush = new System.Drawing.SolidBrush(highLowSeries.m_fillReverse.m_color.ToWinFormsColor());
                                        }

                                        wtenx.DrawGraphics(listFillLow);
                                    }
                                }
                            }

                            if (bFillThroughMask)
                            {
                                wtenx.SetClippingIdentity();
                            }

                            // The graph clip is applied again before the cutoff mask and the
                            // strokes.
                            if (bRasteringIsRendering)
                            {
                                wtenx.SetClipping(rectGraphClip);
                            }

                            //AxisCutoff for HighLowSeries
                            if (axisCutoff != null)
                            {
                                // A full-size white rectangle with the cutoff subtracted forms a
                                // mask that covers everything except the cutoff area. The strokes
                                // and points drawn next come after it.
                                GraphicsItem axisCutoffBackground = wtenx.CreateFillRect(
                                new RectangleRD(0, 0, wtefr, wtefq), 0,
                                ColorRD.White, ColorRD.White, 0);

                                wtenx.BeginMask();
                                wtenx.DrawPolylineAs2DPolyWithQuads(axisCutoffBackground);
                                wtenx.SubtractFromMask(axisCutoff);
                                wtenx.EndMask();
                            }

                            //Restore.
                            if (!bRasteringIsRendering)
                            {
                                wtenx.SetClipping(rectGraphClip);
                            }

                            //Draw "high" stroke
                            if (listStrokeHigh.Count > 0)
                            {
                                // Strokes come after the fills so that lines stay on top of the
                                // filled areas.
                                wtenx.DrawGraphics(listStrokeHigh);
                            }
                            //Draw "low" stroke
                            if (listStrokeLow.Count > 0)
                            {
                                wtenx.DrawGraphics(listStrokeLow);
                            }

                            // Low points are drawn before high points, so high markers cover low
                            // ones where they overlap.
                            if (highLowSeries.m_bPointsVisibleLow || highLowSeries.m_bPointsVisibleHigh)
                            {
                                //Draw low points.
                                if (listPointsLow.Count > 0)
                                {
                                    wtenx.DrawGraphics(listPointsLow);
                                }

                                //Draw high points.
                                if (listPointsHigh.Count > 0)
                                {
                                    wtenx.DrawGraphics(listPointsHigh);
                                }
                            }

                            // Value labels come last for each series and are drawn over its fills,
                            // lines and points.
                            DrawValueLabelsForHighLowSeries(axX1, axX2, highLowSeries, iMinMaxToCheck);
                        }
                    }
                }
            }

            // Once all series are done, clipping is reset and set to the full rectangle, whatever
            // clip the last series left behind.
            wtenx.SetClippingIdentity();
            wtenx.SetClipping(new RectangleRD(0, 0, wtefr, wtefq));
        }

		/// <summary>
		/// Paints the fill that shows through a high-low mask. bLowSide and the Y axis direction
		/// decide between m_fill and m_fillReverse, and with limits enabled it adds a band, an
		/// optional highlight and limit-colored areas.
		/// </summary>
		private void DrawGraphics_fillHighLowSeries(HighLowSeriesBase highLowSeries, bool bLowSide)
		{
			float fLowLimit = highLowSeries.LowLimitCoord;
			float fHighLimit = highLowSeries.HighLimitCoord;
			int iLeft = m_viewXY.GraphArea.Left;
			int iTop = m_viewXY.GraphArea.Top;
			int iRight = m_viewXY.GraphArea.Right;
			int iBottom = m_viewXY.GraphArea.Bottom;
			int iWidth = iRight - iLeft;

			ColorRD highlightColor = highLowSeries.HighlightColor;
			bool bHighlighted = highLowSeries.IsHighlighted();
			// In blink highlight mode wtefo is incremented and the highlight color is taken from
			// wteex instead of HighlightColor.
			if (bHighlighted && highLowSeries.m_mouseHighlight == MouseOverHighlight.Blink)
			{
				wtefo++;
				highlightColor = wteex;
			}

			// The XOR flips the choice of fill: a normal axis uses the reverse fill for the low
			// side, and a reversed axis uses it for the high side.
			bool bUseReverseFill = highLowSeries.m_yAxis.m_bReversed ^ bLowSide;

			// Without limits the whole graph area is filled with the chosen fill, and no highlight
			// or limit colors are drawn.
			if (!highLowSeries.m_bUseLimits)
			{
				RectangleRD rectGraph = new RectangleRD(iLeft, iTop, iWidth, iBottom - iTop);
				DrawFill(rectGraph, bUseReverseFill ? highLowSeries.m_fillReverse : highLowSeries.m_fill, false);
				return;
			}

			// The band spans the two limit coordinates in either order. For example, low 300 and
			// high 100 give a top of 100 and a height of 200, truncated to whole pixels.
			float fBandTop = fLowLimit < fHighLimit ? fLowLimit : fHighLimit;
			float fBandHeight = Math.Abs(fLowLimit - fHighLimit);
			RectangleRD rectBand = new RectangleRD(iLeft, (int)fBandTop, iWidth, (int)fBandHeight);
			DrawFill(rectBand, bUseReverseFill ? highLowSeries.m_fillReverse : highLowSeries.m_fill, false);

			// The highlight covers the whole graph area with a temporary solid fill, which is
			// disposed right after drawing.
			if (bHighlighted)
			{
				Fill highlightFill = new Fill(null);
				highlightFill.m_color = highlightColor;
				highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
				highlightFill.m_enumGradientFillType = GradientFill.Solid;
				DrawFill(m_viewXY.GraphArea, highlightFill, false);
				highlightFill.Dispose();
			}

			// The limit colors fill from each limit to the graph edge on its side, overlapping the
			// limit by half a pixel. For a normal axis with top 20, bottom 400, high 100 and low
			// 300, the high area runs from 20 with height 80.5 and the low area from 299.5 with
			// height 101.
			if (highLowSeries.m_yAxis.m_bReversed)
			{
				wtenx.FillRect(new RectangleRD(iLeft, fHighLimit - 0.5f, iWidth, iBottom - fHighLimit + 1f), highLowSeries.HighLimitColor);
				wtenx.FillRect(new RectangleRD(iLeft, iTop, iWidth, fLowLimit - iTop + 0.5f), highLowSeries.LowLimitColor);
			}
			else
			{
				wtenx.FillRect(new RectangleRD(iLeft, iTop, iWidth, fHighLimit - iTop + 0.5f), highLowSeries.HighLimitColor);
				wtenx.FillRect(new RectangleRD(iLeft, fLowLimit - 0.5f, iWidth, iBottom - fLowLimit + 1f), highLowSeries.LowLimitColor);
			}
		}

		/// <summary>
		/// Thin wrappers that pass a rectangle or polylines straight to wtenx.
		/// </summary>
		private void DrawGraphics_RectFill(RectangleRD rectSegment)
		{
			wtenx.DrawFillRect(rectSegment);
		}

		private void DrawGraphics_PolylineAs2DPolywithQuads(List<GraphicsItem> listGraphics)
		{
			wtenx.DrawPolylinesAs2DPolyWithQuads(listGraphics);
		}

		private void DrawGraphics_PolylineAs2DPolywithQuads(GraphicsItem graphics)
		{
			wtenx.DrawPolylineAs2DPolyWithQuads(graphics);
		}

		/// <summary>
		/// Draws bar series for axisX when the view has any. Horizontal orientation goes to
		/// DrawBarChartX and Vertical to DrawBarChartY, and any other value draws nothing.
		/// </summary>
		private void Draw_BarChart(Axes.AxisX axisX, RectangleRD rectGraph, ScaleBreakStep scaleBreakStep = null)
		{
			if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
			{
				return;
			}
			if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
			{
				DrawBarChartX(axisX, rectGraph, scaleBreakStep);
				return;
			}
			if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
			{
				DrawBarChartY(axisX, rectGraph, scaleBreakStep);
			}
		}
	}
}
