/*
 * Renders high-low series for one X axis, with their fills, low and high outlines, points and
 * series event markers, and sends bar series to a horizontal or vertical renderer.
 * RenderHighLowSeriesOfAxisX walks the high-low series of the axis. For each one it builds fill,
 * outline and point vertex lists from the segments WTD returns, and narrows the clip rectangle to
 * the stack segment or scale-break segment. It then submits fills, outlines and points in that
 * order and finally calls RenderSeriesEventMarkersOfSingleSeries for the same series. When a fill
 * image is set, fills go through a stencil sequence that ends in RenderHighLowStencilFill. All
 * output goes through QAB, whose clip rectangle is reset to the full KS by JS area after the loop.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.EventMarkers;
using RED = Arction.RenderingDefinitions;
using Arction.RenderingDefinitions;

#pragma warning disable 1591

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Private methods

        /// <summary>
        /// Collects the event markers of a point-line or stock series, sorts each visible marker
        /// into an unclipped or a clipped batch, and submits the two batches once at the end. Two
        /// validations throw ChartException with InvalidAxisIndexForSeries, and a series missing NB
        /// or MB returns without drawing anything.
        /// </summary>
        private void RenderSeriesEventMarkersOfSingleSeries(double minX, double maxX, Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, int verticalAxisIndex)
        {
            // When GTD reports false for this view, TDC runs first, so that the DNE and ENE checks
            // below see the series after that call.
            if (!series.GTD(m_viewXY))
            {
                series.TDC(m_viewXY);
            }

            if (!m_viewXY.DNE(series))
            {
                // The DNE and ENE failures throw rather than skip, so an invalid series aborts
                // this render call for the caller as well.
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(33572), false);
            }
            if (!m_viewXY.ENE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(33724), false);
            }
            //check axes existence
            if (series.NB == null || series.MB == null)
            {
                return;
            }
            
            float graphSegmentTop, graphSegmentHeight;
            series.NB.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);


            bool bInvalidDataXAxis = false;
            bool bXAxisNotTrackable = false;

            // Markers are split by their m_bClipInsideGraph flag: unclipped ones go to
            // backgroundMarkerData and clipped ones to graphMarkerData, and each list is submitted
            // once after the loop.
            List<RED.BatchTextDrawItem> backgroundMarkerData = new List<RED.BatchTextDrawItem>();
            List<RED.BatchTextDrawItem> graphMarkerData = new List<RED.BatchTextDrawItem>();
            // Series types other than the two checked below keep this empty list, so the Count
            // test further down skips all marker work for them.
            IList<SeriesEventMarker> eventMarkers = new List<SeriesEventMarker>();
            ND renderXMarkerSlave = null;
            bool bPlotAllPoints = false;
 
            //get series eventmarkers by series type, skip the rest...
            if (series is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase)
            {
                Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase pls = series as Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase;
                // A null m_listSeriesEventMarkers is replaced with A.VB<SeriesEventMarker>.A, so
                // eventMarkers is never null when its Count is read.
                eventMarkers = pls.m_listSeriesEventMarkers == null ? A.VB<SeriesEventMarker>.A : pls.m_listSeriesEventMarkers;
                renderXMarkerSlave = new ND(pls.LGC);
                // bPlotAllPoints is taken from JMB only for point-line series; stock series leave
                // it false.
                bPlotAllPoints = pls.JMB;
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.StockSeries)
            {
                StockSeries ss = series as Arction.Wpf.Charting.SeriesXY.StockSeries;
                eventMarkers = ss.m_listSeriesEventMarkers == null ? A.VB<SeriesEventMarker>.A : ss.m_listSeriesEventMarkers;
                renderXMarkerSlave = new ND(ss.LGC);
            }

            if (eventMarkers.Count > 0)
            {
                // The clip rectangle is captured once here, before any marker calls QAB.YB, and is
                // used again when the clipped batch is submitted.
                System.Drawing.RectangleF clipRect = QAB.XB();

                // Example: KS = 800, QZ = 50 and SZ = 30 give a length of 720, a top of 50 and a
                // bottom of 770. ZZC may then change all three through its ref parameters.
                int xAxisGraphSegmentLength = KS - QZ - SZ;
                float xAxisGraphSegmentTop = QZ;
                float xAxisGraphSegmentBottom = KS - SZ;

                Arction.Wpf.Charting.Axes.AxisX xAxis = null;
                double ticksStart = 0.0;
                double ticksEnd = 0.0;
                double ticksRange = 0.0;

                // xAxis is still null here, so this test only asks whether series.MB is set. The
                // early return above already guarantees that, so ZZC runs here and fills xAxis and
                // ticksRange through its out parameters.
                if (series.MB != xAxis)
                {
                    ZZC(series, minX, maxX, verticalAxisIndex, ref xAxisGraphSegmentLength, ref xAxisGraphSegmentTop, ref xAxisGraphSegmentBottom, out xAxis, ref ticksStart, ref ticksEnd, out ticksRange);
                }

                bool bMarker;
                float pointSize;
                float pointY;
                float pointX2;


                #region Iterate through event markers
                foreach (SeriesEventMarker sem in eventMarkers)
                {
                    // bMarker is reset for each marker so that a second position from an earlier
                    // marker is never reused.
                    bMarker = false;

                    if ((sem.F == null) || (sem.H == null))
                    {
                        // A marker with F or H unset gets TDC(series) before CSC evaluates it.
                        sem.TDC(series);
                    }

                    // CSC decides whether the marker is drawn. It outputs pointSize, pointY and
                    // pointX2, and sets bMarker when a second copy belongs at pointX2. The two
                    // flags passed by ref only ever accumulate across markers, so a problem seen
                    // on any marker is reported once after the loop.
                    if (sem.CSC(renderXMarkerSlave, 
                                m_viewXY,
                                series,
                                xAxis,
                                minX,
                                maxX,
                                verticalAxisIndex,
                                1,
                                xAxisGraphSegmentLength,
                                xAxisGraphSegmentTop,
                                xAxisGraphSegmentBottom,
                                graphSegmentTop,
                                graphSegmentHeight,
                                ticksRange,
                                ticksStart,
                                ticksEnd,
                                bPlotAllPoints,
                                ref bInvalidDataXAxis,
                                ref bXAxisNotTrackable,
                                out bMarker,
                                out pointSize,
                                out pointY,
                                out pointX2))
                    {
                        //if clippping not enabled, render without clipping
                        if (sem.m_bClipInsideGraph == false)
                        {
                            // An empty rectangle is passed to YB for unclipped markers, matching
                            // the empty rectangle used when backgroundMarkerData is submitted
                            // below.
                            QAB.YB(System.Drawing.RectangleF.Empty);

                            DrawMarkerPlain(pointSize, pointY, sem, verticalAxisIndex, ref backgroundMarkerData, false);
                            if (bMarker)
                                DrawMarkerPlain(pointSize, pointX2, sem, verticalAxisIndex, ref backgroundMarkerData, false);
                        }
                        else
                        {
                            //if clipping enabled, render with clipping
                            QAB.YB(clipRect);

                            DrawMarkerPlain(pointSize, pointY, sem, verticalAxisIndex, ref graphMarkerData, false);
                            if (bMarker)
                                DrawMarkerPlain(pointSize, pointX2, sem, verticalAxisIndex, ref graphMarkerData, false);
                        }
                    }
                }
                #endregion

                // Unclipped markers are submitted before clipped ones, so clipped markers sit on
                // top where the two overlap.
                if (0 < backgroundMarkerData.Count)
                {
                    QAB.YB(System.Drawing.RectangleF.Empty);
                    QAB.WB(backgroundMarkerData);
                }


                if (graphMarkerData.Count > 0)
                {
                    QAB.YB(clipRect);
                    QAB.WB(graphMarkerData);
                }

                // These Information messages go out only once per call, and only when the series
                // had at least one marker, because the flags are set only inside the loop.
                if ( bInvalidDataXAxis )
                    CIC(MessageSeverity.Information,
                                MessageType.InvalidSeriesResolverDataWithSeriesEventMarker,
                                this,
                                global::A.DM.C(32484),
                                "",
                                false,
                                null );

                if ( bXAxisNotTrackable )
                    CIC(MessageSeverity.Information,
                                MessageType.SeriesIsNotTrackable,
                                this,
                                global::A.DM.C(32956),
                                "",
                                false,
                                null );
            }
        }


        /// <summary>
        /// Draws every high-low series bound to refX, one series at a time, with fills, then
        /// outlines, then points, then that series' event markers. Series that are hidden (unless
        /// forceDraw is true), that lack NB, or that have WLB set are skipped before any
        /// validation.
        /// </summary>
        private void RenderHighLowSeriesOfAxisX(Arction.Wpf.Charting.Axes.AxisX refX, double minX, double maxX, int verticalAxisIndex, double widthBetweenPixelsForMinMaxDraw, int yCustomStackAxisBottom, bool forceDraw)
        {
            if (QAB == null)
                return;
        

            // An empty list returns before any clip rectangle is set, so the reset at the end of
            // the method is skipped as well.
            IList<Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase> highLowSeries = m_viewXY.GetHighLowSeriesOfAxisX(refX);
            
            if (highLowSeries.Count <= 0)
                return;

            System.Drawing.RectangleF axisRect;
            // A vertical axis index of 0 selects refX.RK as the base clip area; any other index
            // selects refX.SK.
            if (verticalAxisIndex == 0)
            {
                axisRect = refX.RK;
            }
            else
            {
                axisRect = refX.SK;
            }

            #region Iterate through high low series
        
            // With no axis layout object the layout is treated as Layered.
            YAxesLayout yLayout = YAxesLayout.Layered;           
            if (m_viewXY.m_axisLayout != null)
                yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (HighLowSeriesBase hilo in highLowSeries)
            {
                //check series existence
                if (hilo.F == null || hilo.H == null)
                {
                    // TDC can run twice for one series: here when F or H is unset, and again below
                    // when GTD still reports false.
                    hilo.TDC(m_viewXY);
                }

                if ((hilo.m_bVisible == false) && (forceDraw == false) )
                    continue;

                if (hilo.NB == null)
                    continue;

                if (hilo.WLB == true)
                    continue;


                if (!hilo.GTD(m_viewXY))
                {
                    hilo.TDC(m_viewXY);
                }

                if (!m_viewXY.DNE(hilo))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(33876), false);
                }
                if (!m_viewXY.ENE(hilo))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(34003), false);
                }
                
               
                // In Layered layout the index is forced to 0, so the skip below never applies
                // there. In other layouts a series whose NB is missing from m_listYAxes, or a view
                // with no Y axis list, gives -1 and the series is skipped.
                int yAxisIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(hilo.NB) : -1;
                if (yLayout == YAxesLayout.Layered)
                    yAxisIndex = 0;

                if (yAxisIndex < 0)
                    continue;

                bool xAxisReversed = hilo.MB.m_bReversed;

                #region Rendering Lists

                // The lists are created per series, so every series submits only its own vertices.
                // The forward and reverse fill lists are kept apart because they get different
                // colors and stencil passes.
                List<global::A.QC> fillsGradients = new List<global::A.QC>();
                List<global::A.QC> fillsGradientsReverse = new List<global::A.QC>();
                List<global::A.QC> borderlineLow = new List<global::A.QC>();
                List<global::A.QC> borderline = new List<global::A.QC>();

                List<global::A.QC> pointsLow = new List<global::A.QC>();
                List<global::A.QC> pointsHigh = new List<global::A.QC>();

                #endregion

                // Each MG segment returned by WTD carries an array of DrawColumnForArea in A. That
                // array feeds both the fill triangles and the outline vertices below.
                List<HighLowSeriesBase.MG> seriesSegments = hilo.WTD(minX, maxX, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, widthBetweenPixelsForMinMaxDraw, 1, 0d);

                for (int i = 0; i < seriesSegments.Count; i++)
                {
                    RED.DrawColumnForArea[] arrBorder = seriesSegments[i].A;
                  
                    if (arrBorder != null)
                    {
                        List<global::A.QC> arrGradiEvenOddReverse = null;
                        // FC returns the fill vertices for m_fill and, through its out parameter,
                        // those for m_fillReverse. The image flag passed here is the same TNB/UNB
                        // test used later as hasFillImage.
                        List<global::A.QC> arrGradiEvenOdd =
                            QAB.FC(arrBorder,
                                   hilo.PNB,
                                   hilo.ONB,
                                   xAxisReversed,
                                   hilo.TNB || hilo.UNB,
                                   hilo.m_fill.m_color,
                                   hilo.m_fillReverse.m_color,
                                   out arrGradiEvenOddReverse);


                        fillsGradients.AddRange(arrGradiEvenOdd);
                        fillsGradientsReverse.AddRange(arrGradiEvenOddReverse);

                        if (hilo.m_bLineVisible || hilo.m_bLineVisibleLow)
                        {
                            bool l_showLineHigh = hilo.m_bLineVisible;
                            bool l_showLineLow = hilo.m_bLineVisibleLow;
                            // The result is indexed by position: element 0 goes to borderlineLow
                            // and element 1 to borderline, matching the low-then-high order of the
                            // show flags and line styles.
                            List<global::A.QC> lineVertices = QAB.SB(arrBorder, l_showLineLow, l_showLineHigh, hilo.m_lineStyleLow, hilo.m_lineStyle);

                            if (lineVertices[0] != null)
                                borderlineLow.Add(lineVertices[0]);

                            if (lineVertices[1] != null)
                                borderline.Add(lineVertices[1]);
                        }
                    }

                    // A segment skips point building when neither point flag is on or when both
                    // point styles are null. Fills and outlines for the segment are already
                    // collected by then.
                    if ((!hilo.m_bPointsVisibleHigh && !hilo.m_bPointsVisibleLow) || (hilo.m_pointStyleHigh == null && hilo.m_pointStyleLow == null))
                        continue;


                    RED.PointFloat[] ptsLow = null;
                    int[] indexesHigh = null;

                    // KGC returns the high points and supplies the low points through ptsLow. The
                    // indexesHigh array it outputs is passed to both the low and high point
                    // builds.
                    RED.PointFloat[] arrBorderAll = hilo.KGC(minX,
                                                             maxX,
                                                             KS,
                                                             m_viewXY.m_iMarginLeft,
                                                             m_viewXY.m_iMarginRight,
                                                             0,
                                                             widthBetweenPixelsForMinMaxDraw,
                                                             1,
                                                             out ptsLow,                               
                                                             0d,
                                                             out indexesHigh);
                  

                    if (arrBorderAll != null)
                    {
                        // Low points are never built for AreaSeries, even when m_bPointsVisibleLow
                        // is true.
                        PointShapeStyle ptStyleLow = hilo.m_bPointsVisibleLow && !(hilo is AreaSeries) ? hilo.m_pointStyleLow : null;
                        PointShapeStyle ptStyleHigh = hilo.m_bPointsVisibleHigh ? hilo.m_pointStyleHigh : null;
                        RED.PointColoringTarget cctx = hilo != null ? ((global::A.LG)hilo).QGC : default(RED.PointColoringTarget);

                        if (ptStyleLow != null)
                            pointsLow.Add( QAB.BC(ptsLow, ExtensionsClass.TC(ptStyleLow), cctx, indexesHigh ) );

                        if (ptStyleHigh != null)
                            pointsHigh.Add(QAB.BC(arrBorderAll, ExtensionsClass.TC(ptStyleHigh), cctx, indexesHigh));
                    }
                
                }

                #region Limit signal to Y axis Segment in 'segment stacking' and 'stacked' modes
                float fY;
                float fY2;
                // fY receives the graph segment top and fY2 its height. Both are used for stack
                // clipping and are also passed to IKD.
                hilo.NB.GetGraphSegmentTopAndHeight(out fY, out fY2);

                System.Drawing.RectangleF rectGraphRenderArea = axisRect;

                if (hilo.m_bLimitYToStackSegment)
                {
                    if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
                    {
                        // Example: axisRect (50, 20, 400, 300) with fY = 120 and fY2 = 80 gives
                        // (50, 120, 400, 80). That lies inside axisRect, so the intersection
                        // leaves it unchanged. It is applied only in Stacked or Segmented layout.
                        System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF(axisRect.Left, fY, axisRect.Width, fY2);

                        segmentRect.Intersect(axisRect);

                        rectGraphRenderArea = segmentRect;
                    }
                }
                #endregion


                #region Limit signal to scale break segment
                
                // The scale-break rectangle replaces any stack-segment rectangle chosen above; it
                // is not intersected with it. It applies only for vertical axis index 0, when GPC
                // is true and TK is a valid index into WK.A.
                if (verticalAxisIndex == 0 && refX.GPC(verticalAxisIndex) && 0 <= refX.TK && refX.TK < refX.WK.A.Count)
                {
                    global::A.VH refAxisSegment = refX.WK.A[refX.TK];
                    System.Drawing.RectangleF segment = refAxisSegment.J;                 

                    if (hilo.m_bContinuousOverScaleBreak && 0 <= refAxisSegment.I)
                    {
                        // Example: segment X = 100 and Width = 200 with a gap of 10 gives Width
                        // 210. On a reversed axis X also moves to 90, so the extra width lies on
                        // the left side instead.
                        float gapSize = refX.IL[refAxisSegment.I].m_fGap;
                        segment.Width += gapSize;//since backgroud fits exactly inside gap border, we have to make it little wider to get "cut off cross lines" to same same coordinate

                        if (refX.m_bReversed)
                            segment.X -= gapSize;
                    }
                    
                    segment.Intersect(axisRect);
                    rectGraphRenderArea = segment;
                }
                #endregion


                QAB.YB(rectGraphRenderArea);



                global::A.QC curHiLo3DGradiXHl = null;

                // IKD runs only when ZKB is set. Its non-null result switches the fill blocks
                // below between their stencil and solid-color paths.
                if (hilo.ZKB != null)
                {//render fill image in background
                    curHiLo3DGradiXHl = IKD(hilo, minX, maxX, fY, fY2);

                }
  
                //hilo curve area fill
                bool hasFillImage = hilo.UNB || hilo.TNB;

                // There are three paths. Without a fill image the gradient triangles are submitted
                // directly. With an image, the stencil sequence (KB, DrawStencilArea, MB when IKD
                // gave a result, LB, RenderHighLowStencilFill) runs unless PAB.A equals NC.J and
                // IKD gave a result. In that case every triangle gets a solid brush of m_fill's
                // color instead.
                if (0 < fillsGradients.Count)
                {
                    if (!hasFillImage)
                    {
                        QAB.HB(fillsGradients);
                    }
                    else if (PAB.A != global::A.NC.J || (PAB.A == global::A.NC.J && curHiLo3DGradiXHl == null))
                    {
                        QAB.KB();
                        DrawStencilArea(fillsGradients);

                        if (curHiLo3DGradiXHl != null)
                        {
                            QAB.MB(curHiLo3DGradiXHl);
                        }

                        QAB.LB();
                        RenderHighLowStencilFill(hilo, false);
                    }
                    else
                    {
                        // This replaces each triangle's brush in place, so the gradient brushes
                        // built by FC are no longer used in this pass.
                        foreach (global::A.QC triangles in fillsGradients)
                        {
                            triangles.J = new System.Drawing.SolidBrush(hilo.m_fill.m_color);
                        }
                        QAB.HB(fillsGradients);
                    }
                }

                if (0 < fillsGradientsReverse.Count)
                {
                    // The clip rectangle is passed again so the reverse fills use
                    // rectGraphRenderArea, whatever the forward block above went through.
                    QAB.YB(rectGraphRenderArea);

                    if (hasFillImage == false)
                    {
                        QAB.HB(fillsGradientsReverse);
                    }
                    else if (PAB.A != global::A.NC.J || (PAB.A == global::A.NC.J && curHiLo3DGradiXHl == null))
                    {
                        QAB.KB();
                        DrawStencilArea(fillsGradientsReverse);

                        if (curHiLo3DGradiXHl != null)
                        {
                            QAB.MB(curHiLo3DGradiXHl);
                        }

                        QAB.LB();
                        // The reverse flag makes RenderHighLowStencilFill swap between m_fill and
                        // m_fillReverse.
                        RenderHighLowStencilFill(hilo, true);
                    }
                    else
                    {
                        foreach (global::A.QC triangles in fillsGradientsReverse)
                        {
                            triangles.J = new System.Drawing.SolidBrush(hilo.m_fillReverse.m_color);
                        }
                        QAB.HB(fillsGradientsReverse);
                    }
                }

                // QAB.NB is called once after both fill blocks, and only when an image fill was
                // used.
                if (hasFillImage == true)
                    QAB.NB();

                QAB.YB(rectGraphRenderArea);

                if (curHiLo3DGradiXHl != null)
                {
                    // The rectangle covers the whole KS by JS area in white. It goes through the
                    // same KB, IB, MB, LB sequence as the stencil fills, after the clip is set
                    // back to rectGraphRenderArea and before the outlines.
                    global::A.QC xBGclearFull = QAB.VB(new System.Drawing.RectangleF(0f, 0f, KS, JS), 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d);

                    QAB.KB();
                    QAB.IB(xBGclearFull);
                    QAB.MB(curHiLo3DGradiXHl);
                    QAB.LB();
                }

                // Outlines come after fills and points after outlines, so each sits on top of the
                // previous layer. Event markers are drawn last, for the same part.
                if (0 < borderlineLow.Count)
                    QAB.HB(borderlineLow);

                if (0 < borderline.Count)
                    QAB.HB(borderline);

                // The outer flag test repeats the segment-level test, so point lists filled
                // earlier are submitted only while a point flag is on.
                if ((hilo.m_bPointsVisibleLow || hilo.m_bPointsVisibleHigh))
                {
                    if (0 < pointsLow.Count)
                        QAB.HB(pointsLow);

                    if (0 < pointsHigh.Count)
                        QAB.HB(pointsHigh);
                }

                // Markers are drawn per series right after its points, under whatever clip state
                // the series left.
                RenderSeriesEventMarkersOfSingleSeries(minX, maxX, hilo, verticalAxisIndex);
            } 
            #endregion


            // After all series, the clip is reset to the full KS by JS area, so later rendering
            // starts from the whole chart.
            QAB.NB();
            QAB.YB(new System.Drawing.RectangleF(0f, 0f, KS, JS));

        }


        /// <summary>
        /// Paints the fill for a high-low series over the WCC rectangle, using m_fill or
        /// m_fillReverse as chosen by the XOR of the Y axis reversal and the reverse flag. Example:
        /// an unreversed NB with reverse true gives m_fillReverse. With m_bUseLimits, the fill
        /// covers only the band between PNB and ONB, a highlight overlay follows when the series is
        /// highlighted, and exceed and deceed bands are added outside the limits.
        /// </summary>
        private void RenderHighLowStencilFill(HighLowSeriesBase series, bool reverse)
        {
            float pixelTop = series.PNB;
            float pixelBottom = series.ONB;

            int left = m_viewXY.WCC.Left;
            int selTop = m_viewXY.WCC.Top;
            int right = m_viewXY.WCC.Right;
            int selBottom = m_viewXY.WCC.Bottom;

            System.Drawing.Color selectorColor = series.m_colorSimpleHighlight;

            // In Blink mode every call with the series highlighted increments IS and takes its
            // color from VR. Otherwise m_colorSimpleHighlight is used.
            bool high =  series.IsHighlighted();

            if (high)
            {
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                { 
                    IS++; 
                    selectorColor = VR; 
                }
                else 
                    selectorColor = series.m_colorSimpleHighlight;
            }



            // min and pixelSpan make the band independent of which of PNB and ONB is larger.
            // Example: 300 and 100 give a rectangle starting at 100 with height 200.
            float min = pixelTop < pixelBottom ? pixelTop : pixelBottom;
            float pixelSpan = Math.Abs(pixelTop - pixelBottom);

            if (series.m_bUseLimits)
            {
                System.Drawing.Rectangle blue = new System.Drawing.Rectangle(left, (int)min, right - left, (int)(pixelSpan));

                if (series.NB.m_bReversed ^ reverse)
                    YKD(blue, series.m_fillReverse, false);
                else
                    YKD(blue, series.m_fill, false);


                if (high == true)
                {
                    // The highlight Fill is solid and ColorOnly, covers the whole WCC rectangle,
                    // and is disposed right after YKD uses it. Without m_bUseLimits no highlight
                    // overlay is passed.
                    Fill high2 = new Fill(null);
                    high2.m_color = selectorColor;
                    high2.m_enumStyle = RectFillStyle.ColorOnly;
                    high2.m_enumGradientFillType = GradientFill.Solid;

                    YKD(m_viewXY.WCC, high2, false);
                    high2.Dispose();
                }

                //draw overexceed and deceed color sections
                if (series.NB.m_bReversed)
                {
                    QAB.ZB(new System.Drawing.RectangleF(left, pixelBottom - 0.5f, right - left, (selBottom - pixelBottom) + 1), series.m_colorExceed);
                    QAB.ZB(new System.Drawing.RectangleF(left, selTop, right - left, (pixelTop - selTop) + 0.5f), series.m_colorDeceed);
                }
                else
                {
                    // Example for an unreversed axis with selTop = 0, selBottom = 400, PNB = 300
                    // and ONB = 100: the exceed rectangle spans y 0 to 100.5 and the deceed
                    // rectangle spans y 299.5 to 400.5. The half-pixel overlaps make the bands
                    // meet the limit edges. On a reversed axis the two colors swap sides.
                    QAB.ZB(new System.Drawing.RectangleF(left, selTop, right - left, (pixelBottom - selTop) + 0.5f), series.m_colorExceed);
                    QAB.ZB(new System.Drawing.RectangleF(left, pixelTop - 0.5f, right - left, (selBottom - pixelTop) + 1), series.m_colorDeceed);

                }


            }
            else
            {
                // Without limits the selected fill covers the whole WCC rectangle.
                System.Drawing.Rectangle blue2 = new System.Drawing.Rectangle(left, selTop, right - left, selBottom - selTop);

                if (series.NB.m_bReversed ^ reverse)
                    YKD(blue2, series.m_fillReverse, false);
                else
                    YKD(blue2, series.m_fill, false);
            }


        }

        /// <summary>
        /// The three DrawStencilArea overloads forward a rectangle, a vertex list or a single
        /// vertex set to QAB.IB unchanged.
        /// </summary>
        private void DrawStencilArea(System.Drawing.Rectangle area)
        {
            QAB.IB(area);
        }

        private void DrawStencilArea(List<global::A.QC> vertices)
        {
            QAB.IB(vertices);
        }

        private void DrawStencilArea(global::A.QC vertices)
        {
            QAB.IB(vertices);
        }

        /// <summary>
        /// Does nothing when the view has no bar series. Horizontal orientation goes to VJD and
        /// vertical to WJD, and any other orientation value reaches neither call. The optional
        /// segment is passed through unchanged.
        /// </summary>
        private void RenderBarSeries(Arction.Wpf.Charting.Axes.AxisX refX, System.Drawing.Rectangle area, global::A.VH segment = null)
        {
            if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
                return;

            if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
            {
                VJD(refX, area, segment);
                return;
            }

            if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
                WJD(refX, area, segment);
        }

        #endregion

    }
}

#pragma warning restore 1591
