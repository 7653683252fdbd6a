/*
 * Draws the point-line series and block series bound to one X axis, together with the error bars
 * and series event markers they carry. DrawLineSeriesOfAxisX builds a clip rectangle for each line
 * series from the axis part, the Y segment and the X layout range. It then draws error bars, lines
 * and points through wtenx, saving and restoring the series' limit fields around each fetch.
 * DrawBlockSeries gathers per-series geometry into one mvkeb object, sequentially or with
 * Parallel.For. It then draws either one series at a time or all of them in a single batched call.
 * DrawSeriesEventMarkers runs after each drawn line series and, in per-series block mode, after
 * each drawn block series; it collects marker text into a clipped batch and an unclipped batch.
 */
#pragma warning disable CS0162 // Unreachable code detected
#pragma warning disable CS0219 // Variable is assigned but its value is never used

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.EventMarkers;

using rd = Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable
    {
        #region Private methods
        /// <summary>
        /// Takes the line series from m_viewXY.GetLineSeriesOfAxisX. axisPart 0 uses cjlzm as the
        /// base clip and any other value uses cjlzn; only part 0 narrows the clip further to the
        /// axis's current layout range.
        /// </summary>
        private void DrawLineSeriesOfAxisX(Arction.Wpf.Charting.Axes.AxisX axisX, 
            double minX, 
            double maxX, 
            int axisPart, 
            double scrollPosition, 
            int drawPass)
        {
            // Without wtenx there is nothing to draw into, so the method returns before any series
            // state is touched.
            if (wtenx == null)
            {
                return;
            }
            IList<PointLineSeriesBase> list = m_viewXY.GetLineSeriesOfAxisX(axisX);
            RectangleRD rectangleData = wtenx.qpnie();
            // clipRects is built from the full wtenx.qpnie() rectangle and is passed to qpnhk in
            // every brush sequence below.
            fxpqn clipRects = wtenx.qpnib(rectangleData, 0.0, rd.ColorRD.White, rd.ColorRD.White, 0.0);
            // Layered is the default when the view has no axis layout; only Stacked and Segmented
            // narrow the clip to a Y segment.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            RectangleRD rectangleData2 = ((axisPart == 0) ? axisX.cjlzm : axisX.cjlzn);
            wtenx.qpnif(wteob);
            // When wtenw.yphqk differs from fxpkg.wayrw, the clip rectangle is applied before the
            // four-call brush sequence; otherwise it is applied after it. Each drawing step below
            // follows this order.
            bool clipFirst = wtenw.yphqk != fxpkg.wayrw;
            foreach (PointLineSeriesBase item in list)
            {
                // Series that are hidden, have a negative axis index, or have cjlib set are
                // skipped entirely, including their event markers.
                if (item.m_bVisible && item.m_iAssignXAxisIndex >= 0 && item.m_iAssignYAxisIndex >= 0 && !item.cjlib)
                {
                    // A series for which ompaj reports false is re-bound to the view with yvwgk
                    // before its axis indexes are checked.
                    if (!item.ompaj(m_viewXY))
                    {
                        item.yvwgk(m_viewXY);
                    }
                    // A failed axis check throws instead of skipping, so the remaining series of
                    // this axis are not drawn in this pass.
                    if (!m_viewXY.tfaei(item))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(26128), false);
                    }
                    if (!m_viewXY.tfaej(item))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(26334), false);
                    }
                    if (item.cjklr == null)
                    {
                        continue;
                    }
                    // cjkls supplies the Y axis used for the segment band and for the brush; a
                    // null value or a null cjklr skips the series.
                    Arction.Wpf.Charting.Axes.AxisY axisY = item.cjkls;
                    if (axisY == null)
                    {
                        continue;
                    }
                    RectangleRD clipRect = rectangleData2;
                    axisY.GetGraphSegmentTopAndHeight(out var top, out var height);
                    // The Y-segment band applies only when the series asks for it and the layout
                    // stacks or segments the Y axes. The band spans the horizontal extent of cjkrp
                    // and is intersected with the axis-part rectangle.
                    if (item.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                    {
                        RectangleRD rectangleData3 = new RectangleRD(m_viewXY.cjkrp.Left, top, m_viewXY.cjkrp.Width, height);
                        rectangleData3.Intersect(rectangleData2);
                        clipRect = rectangleData3;
                    }
                    if (axisPart == 0)
                    {
                        // A cjlzo index outside cjlzr.nwegk leaves the clip unchanged.
                        int layoutRangeCount = axisX.cjlzr.nwegk.Count;
                        if (0 <= axisX.cjlzo && axisX.cjlzo < layoutRangeCount)
                        {
                            fxplx layoutRange = axisX.cjlzr.nwegk[axisX.cjlzo];
                            RectangleRD rectangleData4 = layoutRange.jrdul;
                            // With continuous drawing over a scale break, the range rectangle is
                            // widened by that break's gap. For example, X=100 and width 200 with a
                            // gap of 10 gives 100..310; on a reversed axis X also moves to 90,
                            // giving 90..300.
                            if (item.m_bContinuousOverScaleBreak && 0 <= layoutRange.jrduk)
                            {
                                float width = (float)axisX.cjmad[layoutRange.jrduk].m_dGap;
                                rectangleData4.Width += width;
                                if (axisX.m_bReversed)
                                {
                                    rectangleData4.X -= width;
                                }
                            }
                            rectangleData4.Intersect(clipRect);
                            clipRect = rectangleData4;
                        }
                    }
                    // When the intersections leave no width, the series is skipped, and so are its
                    // points and markers.
                    if (clipRect.Width <= 0f)
                    {
                        continue;
                    }
                    fxpqn brush = null;
                    // The brush exists only when cjljn is set. It is built by dmxbr from the X
                    // range and the segment top and height, and is disposed near the end of the
                    // loop body.
                    if (item.cjljn != null)
                    {
                        brush = dmxbr(item, minX, maxX, top, height);
                    }
                    // flag is true only for PointLineSeries or FreeformPointLineSeries with X or Y
                    // error display enabled. The freeform reference is kept so its cjlcu can be
                    // saved and restored below.
                    bool flag = false;
                    FreeformPointLineSeries freeformPointLineSeries = null;
                    if (item is PointLineSeries)
                    {
                        PointLineSeries pointLineSeries = item as PointLineSeries;
                        flag = pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError;
                    }
                    else if (item is FreeformPointLineSeries)
                    {
                        freeformPointLineSeries = item as FreeformPointLineSeries;
                        flag = freeformPointLineSeries.m_errorBarSettings.m_bShowXError || freeformPointLineSeries.m_errorBarSettings.m_bShowYError;
                    }
                    if (flag && 0 < item.cjkws)
                    {
                        // axisPart 0, scrollPosition minX and drawPass 0 are passed here
                        // regardless of this method's own arguments.
                        List<fxpqn> shapes = CreateErrorBarLines(item, minX, maxX, 0, minX, 0);
                        if (clipFirst)
                        {
                            wtenx.qpnif(clipRect);
                        }
                        if (brush != null)
                        {
                            // The same qpnhl, qpnhk, qpnhn, qpnhm sequence precedes error bars,
                            // lines and points whenever a brush exists, and qpnhl is called again
                            // after the error bars are drawn.
                            wtenx.qpnhl();
                            wtenx.qpnhk(clipRects);
                            wtenx.qpnhn(brush);
                            wtenx.qpnhm();
                        }
                        if (!clipFirst)
                        {
                            wtenx.qpnif(clipRect);
                        }
                        wtenx.qpnhf(shapes);
                        if (brush != null)
                        {
                            wtenx.qpnhl();
                        }
                    }
                    if (item.m_bLineVisible && 0 < item.cjkws)
                    {
                        // When cuikb returns false for this axis part, the saved limit fields are
                        // restored after every drawn array rather than left at their reset values.
                        bool flag2 = axisX.cuikb(axisPart);
                        // cjlik, cjlce and, for freeform series, cjlcu are saved and then reset to
                        // minX, -1 and 0, so that wcwmp works from the start of the visible range.
                        double limitX = item.cjlik;
                        int limitIndexHi = item.cjlce;
                        int limitSamplingCount = 0;
                        if (freeformPointLineSeries != null)
                        {
                            limitSamplingCount = freeformPointLineSeries.cjlcu;
                            freeformPointLineSeries.cjlcu = 0;
                        }
                        item.cjlce = -1;
                        item.cjlik = minX;
                        bool segmentMode = item.wcwls();
                        int num = 0;
                        // num is 1 only for axis part 0 when cjlic is empty; otherwise wcwmp
                        // receives 0.
                        if (axisPart == 0 && item.cjlic.Count == 0)
                        {
                            num = 1;
                        }
                        List<int[]> batches = null;
                        List<Arction.RenderingDefinitions.PointFloat[]> list2 = item.wcwmp(minX, maxX, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, axisPart, scrollPosition, num, 0.0, false, out batches, true);
                        // A null result restores the saved limit fields and is replaced by an
                        // empty list, so no line is drawn but points and markers still are.
                        if (list2 == null)
                        {
                            item.cjlik = limitX;
                            item.cjlce = limitIndexHi;
                            if (freeformPointLineSeries != null)
                            {
                                freeformPointLineSeries.cjlcu = limitSamplingCount;
                            }
                            list2 = new List<Arction.RenderingDefinitions.PointFloat[]>();
                        }
                        for (int i = 0; i < list2.Count; i++)
                        {
                            Arction.RenderingDefinitions.PointFloat[] array = list2[i];
                            // A line needs at least two points, so null arrays and one-point
                            // arrays are skipped.
                            if (array == null || array.Length < 2)
                            {
                                continue;
                            }
                            // width2 keeps the configured line width so it can be put back after
                            // the narrowed width below has been used.
                            float width2 = (float)item.m_lineStyle.m_dWidth;
                            // With GDI line compression off and m_bTriggerGDIRender set, the width
                            // becomes the smaller of cjlhy-cjlhx and cjlia-cjlhz, divided by half
                            // the point count. It is capped at the configured width and floored at
                            // 0.05. For example, 400 over 2000 points gives 0.4, while 400 over
                            // 20000 points gives 0.04, which is raised to 0.05.
                            if (m_renderOptions != null && m_renderOptions.m_renderOptionsViewXY != null && !m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression && m_bTriggerGDIRender && array.Length != 0)
                            {
                                float num2 = item.cjlhy - item.cjlhx;
                                if (item.cjlia - item.cjlhz < num2)
                                {
                                    num2 = item.cjlia - item.cjlhz;
                                }
                                item.m_lineStyle.m_dWidth = num2 / (array.Length / 2.0);
                                if (width2 < item.m_lineStyle.m_dWidth)
                                {
                                    item.m_lineStyle.m_dWidth = width2;
                                }
                                if (item.m_lineStyle.m_dWidth < 0.05)
                                {
                                    item.m_lineStyle.m_dWidth = 0.05;
                                }
                            }
                            if (clipFirst)
                            {
                                wtenx.qpnif(clipRect);
                            }
                            if (brush != null)
                            {
                                wtenx.qpnhl();
                                wtenx.qpnhk(clipRects);
                                wtenx.qpnhn(brush);
                                wtenx.qpnhm();
                            }
                            if (!clipFirst)
                            {
                                wtenx.qpnif(clipRect);
                            }
                            // segmentMode comes from wcwls. The primitive is drawn with qpnhr,
                            // then the configured width is restored and the primitive is disposed.
                            fxpqn drawingPrimitive = wtenx.qpnhv(array, segmentMode, item.m_lineStyle, true);
                            if (drawingPrimitive != null)
                            {
                                wtenx.qpnhr(drawingPrimitive, true);
                                item.m_lineStyle.m_dWidth = width2;
                                drawingPrimitive.Dispose();
                            }
                            if (!flag2)
                            {
                                item.cjlik = limitX;
                                item.cjlce = limitIndexHi;
                                if (freeformPointLineSeries != null)
                                {
                                    freeformPointLineSeries.cjlcu = limitSamplingCount;
                                }
                            }
                        }
                    }
                    // qpnho runs after the line step whether or not any line was drawn.
                    wtenx.qpnho();
                    if (item.m_bPointsVisible && 0 < item.cjkws)
                    {
                        // cjlhr and cjlhu are saved and reset to minX and -1 (and cjlcw to 0 for
                        // freeform series) for the point fetch, then restored after drawing.
                        double limitPointsX = item.cjlhr;
                        int limitPointsIndexHi = item.cjlhu;
                        item.cjlhr = minX;
                        item.cjlhu = -1;
                        if (item is FreeformPointLineSeries)
                        {
                            (item as FreeformPointLineSeries).cjlcw = 0;
                        }
                        int[] batches2 = null;
                        Arction.RenderingDefinitions.PointFloat[] floats2 = item.wcwmr(minX, maxX, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, minX, 1, item.cjlim, out batches2);
                        if (clipFirst)
                        {
                            wtenx.qpnif(clipRect);
                        }
                        if (brush != null)
                        {
                            wtenx.qpnhl();
                            wtenx.qpnhk(clipRects);
                            wtenx.qpnhn(brush);
                            wtenx.qpnhm();
                        }
                        if (!clipFirst)
                        {
                            wtenx.qpnif(clipRect);
                        }
                        // Series that do not implement IPerPointColoredSeries color by Point.
                        PointColoringTarget pointColoringTarget = ((item as IPerPointColoredSeries)?.PointColoringTaget ?? PointColoringTarget.Point);
                        wtenx.qpnhr(wtenx.qpnii(floats2, ExtensionsClass.qiqwc(item.m_pointStyle), pointColoringTarget, batches2), true);
                        item.cjlhu = limitPointsIndexHi;
                        item.cjlhr = limitPointsX;
                    }
                    DrawData.Dispose(brush);
                    DrawSeriesEventMarkers(minX, maxX, item, 0);
                    wtenx.qpnhl();
                    wtenx.qpnho();
                    // VisibleXMin records the minX of the last draw for each series that reaches
                    // this line.
                    item.m_stat.VisibleXMin = minX;
                }
            }
        }
        /// <summary>
        /// tfaeb decides whether anything is drawn and, through drawPerSeries, whether each series
        /// is drawn separately or all are submitted in one batched qpnjg call.
        /// </summary>
        private void DrawBlockSeries(List<BlockSeriesBase> seriesList, 
            Arction.Wpf.Charting.Axes.AxisX axisX, 
            double minX, 
            double maxX, 
            int axisPart, 
            int drawPass)
        {
            // Inputs and the per-series output arrays are gathered in one mvkeb so that the
            // Parallel.For body parameters.xojbh can reach them by index.
            mvkeb parameters = new mvkeb();
            parameters.rykhc = seriesList;
            parameters.rykhd = minX;
            parameters.rykhe = maxX;
            parameters.rykhf = axisPart;
            parameters.rykhg = drawPass;
            parameters.rykhp = this;
            bool drawPerSeries = false;
            if (!m_viewXY.tfaeb<BlockSeriesBase>(parameters.rykhd, parameters.rykhe, wtenx, parameters.rykhf, parameters.rykhg, parameters.rykhc, out drawPerSeries))
            {
                return;
            }
            RectangleRD rectangleData;
            if (parameters.rykhf == 0)
            {
                rectangleData = axisX.cjlzm;
            }
            else
            {
                rectangleData = axisX.cjlzn;
            }
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // The flag set here with qpnja is turned off again with qpnja(false) at the end of the
            // method.
            wtenx.qpnja(!wtenx.qpniz());
            // rykhn is the width left after removing wtemx and wtemz from wtefr; for example, 1000
            // - 60 - 20 = 920.
            parameters.rykhn = wtefr - wtemx - wtemz;
            parameters.rykho = axisX.m_bReversed;
            int count = parameters.rykhc.Count;
            // wtent is reused while its AllStartIndex length matches the series count, and is
            // reallocated whenever the count changes.
            if (wtent == null || wtent.AllStartIndex.GetLength(0) != count)
            {
                wtent = new MultiSeriesCommonProperties(count);
            }
            parameters.rykhh = new ColorRD[count];
            parameters.rykhi = new float[count][];
            parameters.rykhj = new double[count][,];
            parameters.rykhk = new float[count][][];
            parameters.rykhl = new float[count][][,];
            parameters.rykhm = new double[count][][,];
            parameters.rykhq = new fxpmc(count);
            // The sequential loop below shows the work done for each index. It sets cjlcc, lets
            // ycwnq fill slot i of the ref arrays, and stores color, limit mode, segment top and
            // height, axes and the X range into rykhq and wtent.
            if (m_viewXY.m_bUseMultithreadingForBlockSeries)
            {
                Parallel.For(0, count, fxpmj.akidr, parameters.xojbh);
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    parameters.rykhc[i].cjlcc = true;
                    parameters.rykhc[i].ycwnq(parameters.rykhd, parameters.rykhe, parameters.rykhf, parameters.rykhg, 
                        ref parameters.rykhh, ref parameters.rykhi, ref parameters.rykhj, ref parameters.rykhk, ref parameters.rykhl, ref parameters.rykhm, 
                        parameters.rykhn, parameters.rykho, wtent, true, i);
                    parameters.rykhc[i].cjkls.GetGraphSegmentTopAndHeight(out var top, out var height);
                    wtent.Color[i] = parameters.rykhc[i].cjkkl;
                    parameters.rykhq.fbtiu[i] = parameters.rykhc[i].m_eLimitYToSegment;
                    parameters.rykhq.fbtip[i] = height;
                    parameters.rykhq.fbtio[i] = top;
                    parameters.rykhq.fbtis[i] = parameters.rykhc[i].cjklr;
                    parameters.rykhq.fbtit[i] = parameters.rykhc[i].cjkls;
                    parameters.rykhq.fbtiq[i] = parameters.rykhd;
                    parameters.rykhq.fbtir[i] = parameters.rykhe;
                }
            }
            bool clipFirst = wtenw.yphqk != fxpkg.wayrw;
            DrawData drawData = null;
            // qpnji builds drawData from the gathered arrays before the drawing loop, so every
            // series' geometry has to be ready at this point.
            wtenx.qpnji(ref drawData, parameters.rykhj, parameters.rykhk, parameters.rykhm, 
                wtent, parameters.rykhq);
            for (int j = 0; j < count; j++)
            {
                BlockSeriesBase blockSeriesBase = parameters.rykhc[j];
                // Hidden series, unassigned series, and series with cjlas below 1 that fail oukbx
                // are skipped.
                if (!blockSeriesBase.m_bVisible || blockSeriesBase.m_iAssignXAxisIndex < 0 || blockSeriesBase.m_iAssignYAxisIndex < 0 || blockSeriesBase.cjlas < 1 && !blockSeriesBase.oukbx(parameters.rykhd, parameters.rykhe))
                {
                    continue;
                }
                Arction.Wpf.Charting.Axes.AxisY axisY = blockSeriesBase.cjkls;
                if (axisY == null || blockSeriesBase.cjklr == null)
                {
                    continue;
                }
                int layoutRangeCount = axisX.cjlzr.nwegk.Count;
                bool hasLayoutRange = 0 <= axisX.cjlzo && axisX.cjlzo < layoutRangeCount;
                // layoutRange is null when cjlzo is outside cjlzr.nwegk; it is only dereferenced
                // when hasLayoutRange is true.
                fxplx layoutRange = hasLayoutRange ? axisX.cjlzr.nwegk[axisX.cjlzo] : null;
                RectangleRD clipRect = rectangleData;
                // The drawing body runs only when cjlas is above 1, so a series with cjlas of 1
                // passes the filter but draws nothing here.
                if (1 < blockSeriesBase.cjlas)
                {
                    axisY.GetGraphSegmentTopAndHeight(out var top, out var height);
                    // Clip mode narrows the series to its Y-segment band in stacked or segmented
                    // layouts, intersected with the axis-part rectangle.
                    if (blockSeriesBase.m_eLimitYToSegment == LimitYToSegment.Clip && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                    {
                        RectangleRD rectangleData3 = default(RectangleRD);
                        // With the border rendered behind series and a layout range at cjlzo, the band
                        // takes the layout range's horizontal extent instead of cjkrp.
                        if (!m_viewXY.Border.m_RenderBehindSeries || !hasLayoutRange)
                        {
                            rectangleData3 = new RectangleRD(m_viewXY.cjkrp.Left, top, m_viewXY.cjkrp.Width, height);
                        }
                        else
                        {
                            rectangleData3 = new RectangleRD(layoutRange.jrdul.X, top, layoutRange.jrdul.Width, height);
                        }
                        rectangleData3.Intersect(rectangleData);
                        clipRect = rectangleData3;
                    }
                    if (parameters.rykhf == 0 && hasLayoutRange)
                    {
                        RectangleRD rectangleData4 = layoutRange.jrdul;
                        rectangleData4.Intersect(clipRect);
                        clipRect = rectangleData4;
                    }
                    // A series whose clip has no width is skipped before any clip, brush or width
                    // value is stored for it.
                    if (clipRect.Width <= 0f)
                    {
                        continue;
                    }
                    if (drawPerSeries && clipFirst)
                    {
                        wtenx.qpnif(clipRect);
                    }
                    fxpqn clipArea = null;
                    // In per-series mode the clipArea brush is applied and disposed at once. In
                    // batched mode it is stored in wtent.ClipAreas[j] for the final call instead.
                    if (blockSeriesBase.cjljn != null)
                    {
                        clipArea = dmxbr(blockSeriesBase, parameters.rykhd, parameters.rykhe, top, height);
                        if (drawPerSeries)
                        {
                            wtenx.qpnjd(wteif);
                            wtenx.qpnhl();
                            wtenx.qpnhi(wtenz);
                            wtenx.qpnhn(clipArea);
                            wtenx.qpnhm();
                            object disposable = clipArea;
                            DrawData.DisposeAndNull(ref disposable);
                        }
                    }
                    if (drawPerSeries && !clipFirst)
                    {
                        wtenx.qpnif(clipRect);
                    }
                    // Without ClampToSegment the Y limits are the full double range;
                    // ClampToSegment uses the Y axis minimum and maximum.
                    double num = double.MinValue;
                    double num2 = double.MaxValue;
                    if (blockSeriesBase.m_eLimitYToSegment == LimitYToSegment.ClampToSegment)
                    {
                        num = blockSeriesBase.cjkls.m_dMinimum;
                        num2 = blockSeriesBase.cjkls.m_dMaximum;
                    }
                    wtent.YAxisMinMax[j, 0] = num;
                    wtent.YAxisMinMax[j, 1] = num2;
                    // A highlighted series is drawn 2 pixels wider; for example, 1.5 becomes 3.5.
                    float num3 = (float)blockSeriesBase.m_dLineWidth;
                    if (blockSeriesBase.IsHighlighted())
                    {
                        num3 += 2f;
                    }
                    wtent.LineWidth[j] = num3;
                    if (drawPerSeries)
                    {
                        wtenx.qpnjg(drawData, wtent, clipFirst, j);
                    }
                    else
                    {
                        // In batched mode only the clip, brush, fill and stencil clear color are
                        // recorded here; all drawing happens in the qpnjg call with index -1 after
                        // the loop.
                        wtent.ClipRects[j] = clipRect;
                        wtent.ClipAreas[j] = clipArea;
                        wtent.Fill = wtemm;
                        wtent.StencilClearColor = wteif;
                    }
                    if (blockSeriesBase.cjljn != null)
                    {
                        wtenx.qpnho();
                    }
                    // Event markers for block series are drawn only in per-series mode; the
                    // batched path calls DrawSeriesEventMarkers for no series.
                    if (drawPerSeries)
                    {
                        DrawSeriesEventMarkers(parameters.rykhd, parameters.rykhe, blockSeriesBase, parameters.rykhf);
                    }
                }
            }
            if (!drawPerSeries)
            {
                wtenx.qpnjg(drawData, wtent, clipFirst, -1);
            }
            // The clip is reset to the axis-part rectangle and the cull mode to CounterClockwise
            // so that later drawing starts from a known state.
            wtenx.qpnif(rectangleData);
            wtenx.qpnja(false);
            wtenx.qpnjf(RenderState.CullMode, Cull.CounterClockwise);
        }
        /// <summary>
        /// Returns the X-error primitives first, then the Y-error ones. The list is empty for other
        /// series types, for points that are not ErrorPoints, or when neither error direction is
        /// shown.
        /// </summary>
        private List<fxpqn> CreateErrorBarLines(PointLineSeriesBase series, double minX, double maxX, int axisPart, double scrollPosition, int drawPass)
        {
            List<fxpqn> list = new List<fxpqn>();
            if (series is PointLineSeries || series is FreeformPointLineSeries)
            {
                PointLineSeries pointLineSeries = series as PointLineSeries;
                FreeformPointLineSeries freeformPointLineSeries = series as FreeformPointLineSeries;
                ErrorBarSettings errorBarSettings = null;
                List<fxpqn> list2 = new List<fxpqn>();
                List<fxpqn> list3 = new List<fxpqn>();
                bool flag = false;
                if (pointLineSeries != null)
                {
                    errorBarSettings = pointLineSeries.m_errorBarSettings;
                    flag = pointLineSeries.m_pointsType == PointsType.ErrorPoints;
                }
                else if (freeformPointLineSeries != null)
                {
                    errorBarSettings = freeformPointLineSeries.m_errorBarSettings;
                    flag = freeformPointLineSeries.m_pointsType == PointsType.ErrorPoints;
                }
                if (errorBarSettings != null & flag && (errorBarSettings.m_bShowXError || errorBarSettings.m_bShowYError))
                {
                    int iEndLength = errorBarSettings.m_iEndLength;
                    SeriesErrorPoint[] array = null;
                    if (pointLineSeries != null)
                    {
                        // cjlhd, cjlhf and cjlhe are set to 0, -1 and minX only for the ufqkk
                        // fetch, then restored so the series' own drawing state is unchanged.
                        int iPointLimitHi = pointLineSeries.cjlhd;
                        int iPointLimitLo = pointLineSeries.cjlhf;
                        double fLimitPointsX = pointLineSeries.cjlhe;
                        pointLineSeries.cjlhd = 0;
                        pointLineSeries.cjlhf = -1;
                        pointLineSeries.cjlhe = minX;
                        array = pointLineSeries.ufqkk(minX, maxX, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, axisPart, scrollPosition, drawPass);
                        pointLineSeries.cjlhd = iPointLimitHi;
                        pointLineSeries.cjlhf = iPointLimitLo;
                        pointLineSeries.cjlhe = fLimitPointsX;
                    }
                    else
                    {
                        // Freeform series reset only cjlcy for the fetch and restore it
                        // afterwards.
                        int iLimitSamplingCountPoints = freeformPointLineSeries.cjlcy;
                        freeformPointLineSeries.cjlcy = 0;
                        array = freeformPointLineSeries.ufqkk(minX, maxX, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, axisPart, scrollPosition, drawPass);
                        freeformPointLineSeries.cjlcy = iLimitSamplingCountPoints;
                    }
                    int num = 0;
                    if (array != null)
                    {
                        num = array.Length;
                    }
                    if (errorBarSettings.m_bShowXError && 0 < num)
                    {
                        // Each error point yields six points passed in segment mode: the bar, then
                        // a cap at each end. For example, x=100, minus 10, plus 20 and thickness 4
                        // give a bar from 92 to 118 with caps at 90 and 120.
                        Arction.RenderingDefinitions.PointFloat[] array2 = new Arction.RenderingDefinitions.PointFloat[num * 6];
                        float num2 = errorBarSettings.m_iXThickness / 2f;
                        for (int i = 0; i < num; i++)
                        {
                            float x = (float)array[i].X;
                            float y = (float)array[i].Y;
                            array2[i * 6].X = (float)((double)x - array[i].ErrorXMinus + (double)num2);
                            array2[i * 6].Y = y;
                            array2[i * 6 + 1].X = (float)((double)x + array[i].ErrorXPlus - (double)num2);
                            array2[i * 6 + 1].Y = y;
                            array2[i * 6 + 2].X = (float)((double)x - array[i].ErrorXMinus);
                            // iEndLength / 2 is integer division, so an end length of 5 gives a
                            // cap from y-2 to y+3.
                            array2[i * 6 + 2].Y = y - iEndLength / 2;
                            array2[i * 6 + 3].X = (float)((double)x - array[i].ErrorXMinus);
                            array2[i * 6 + 3].Y = array2[i * 6 + 2].Y + iEndLength;
                            array2[i * 6 + 4].X = (float)((double)x + array[i].ErrorXPlus);
                            array2[i * 6 + 4].Y = array2[i * 6 + 2].Y;
                            array2[i * 6 + 5].X = (float)((double)x + array[i].ErrorXPlus);
                            array2[i * 6 + 5].Y = array2[i * 6 + 3].Y;
                        }
                        LineStyle lineStyle = new LineStyle(null);
                        lineStyle.m_dWidth = errorBarSettings.m_iXThickness;
                        lineStyle.cjkkl = errorBarSettings.cjkpl;
                        // A highlighted series blends the bar color 50 toward wteew in Blink mode,
                        // incrementing wtefo, and toward DefaultColors.gwssh otherwise.
                        if (series.IsHighlighted())
                        {
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                wtefo++;
                                lineStyle.cjkkl = lineStyle.cjkkl.CalculateGradient(wteew, 50.0);
                            }
                            else
                            {
                                lineStyle.cjkkl = lineStyle.cjkkl.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
                            }
                        }
                        // The primitive is built before lineStyle is disposed; the caller draws
                        // the returned primitives with qpnhf.
                        list2.Add(wtenx.qpnhv(array2, true, lineStyle, true));
                        lineStyle.Dispose();
                    }
                    if (errorBarSettings.m_bShowYError && array != null && 0 < num)
                    {
                        Arction.RenderingDefinitions.PointFloat[] array3 = new Arction.RenderingDefinitions.PointFloat[num * 6];
                        float num3 = errorBarSettings.m_iYThickness / 2f;
                        // On a reversed Y axis the half-thickness inset is negated. For example,
                        // with y=50, plus 10, minus 5 and half-thickness 1, the bar runs 59..46,
                        // or 61..44 when reversed.
                        if (series.cjkls.m_bReversed)
                        {
                            num3 = 0f - num3;
                        }
                        for (int j = 0; j < num; j++)
                        {
                            float x2 = (float)array[j].X;
                            float y2 = (float)array[j].Y;
                            array3[j * 6].X = x2;
                            array3[j * 6].Y = (float)((double)y2 + array[j].ErrorYPlus - (double)num3);
                            array3[j * 6 + 1].X = x2;
                            array3[j * 6 + 1].Y = (float)((double)y2 - array[j].ErrorYMinus + (double)num3);
                            // As with the X caps, the horizontal cap offset uses integer division
                            // of iEndLength.
                            array3[j * 6 + 2].X = x2 - iEndLength / 2;
                            array3[j * 6 + 2].Y = (float)((double)y2 + array[j].ErrorYPlus);
                            array3[j * 6 + 3].X = array3[j * 6 + 2].X + iEndLength;
                            array3[j * 6 + 3].Y = (float)((double)y2 + array[j].ErrorYPlus);
                            array3[j * 6 + 4].X = array3[j * 6 + 2].X;
                            array3[j * 6 + 4].Y = (float)((double)y2 - array[j].ErrorYMinus);
                            array3[j * 6 + 5].X = array3[j * 6 + 3].X;
                            array3[j * 6 + 5].Y = (float)((double)y2 - array[j].ErrorYMinus);
                        }
                        LineStyle lineStyle2 = new LineStyle(null);
                        lineStyle2.m_dWidth = errorBarSettings.m_iYThickness;
                        lineStyle2.cjkkl = errorBarSettings.cjkpm;
                        if (series.IsHighlighted())
                        {
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                wtefo++;
                                lineStyle2.cjkkl = lineStyle2.cjkkl.CalculateGradient(wteew, 50.0);
                            }
                            else
                            {
                                lineStyle2.cjkkl = lineStyle2.cjkkl.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
                            }
                        }
                        list3.Add(wtenx.qpnhv(array3, true, lineStyle2, true));
                        lineStyle2.Dispose();
                    }
                }
                list.AddRange(list2);
                list.AddRange(list3);
            }
            return list;
        }
        /// <summary>
        /// Validates the series the same way the line drawing does, then returns early when an axis
        /// is null or the series has no markers. The xIndexes source depends on the series type and
        /// stays null for other types.
        /// </summary>
        private void DrawSeriesEventMarkers(double minX, double maxX, SeriesBaseXY series, int axisPart)
        {
            if (!series.ompaj(m_viewXY))
            {
                series.yvwgk(m_viewXY);
            }
            if (!m_viewXY.tfaei(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(26268), false);
            }
            if (!m_viewXY.tfaej(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25888), false);
            }
            if (series.cjkls == null || series.cjklr == null)
            {
                return;
            }
            series.cjkls.GetGraphSegmentTopAndHeight(out var top, out var height);
            bool invalidResolverData = false;
            bool notTrackable = false;
            List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> list2 = new List<BatchTextDrawItem>();
            IList<SeriesEventMarker> list3 = new List<SeriesEventMarker>();
            mvkea xIndexes = null;
            bool convertTime = false;
            if (series is PointLineSeriesBase)
            {
                PointLineSeriesBase pointLineSeriesBase = series as PointLineSeriesBase;
                // A null marker list becomes an empty one, so the Count check below returns
                // without drawing.
                list3 = (IList<SeriesEventMarker>)pointLineSeriesBase.m_listSeriesEventMarkers ?? new List<SeriesEventMarker>();
                if (series is HighLowSeriesBase)
                {
                    xIndexes = new mvkea((series as HighLowSeriesBase).xaysx);
                }
                else if (series is ProgressiveSingleLineSeriesBase)
                {
                    xIndexes = new mvkea((series as ProgressiveSingleLineSeriesBase).hvvar);
                }
                convertTime = pointLineSeriesBase.cjlck;
            }
            else if (series is BlockSeriesBase)
            {
                BlockSeriesBase blockSeriesBase = series as BlockSeriesBase;
                list3 = blockSeriesBase.m_listSeriesEventMarkers ?? new List<SeriesEventMarker>();
                xIndexes = new mvkea(blockSeriesBase.oukbr);
                convertTime = blockSeriesBase.cjlck;
            }
            else if (series is StockSeries)
            {
                StockSeries stockSeries = series as StockSeries;
                list3 = (IList<SeriesEventMarker>)stockSeries.m_listSeriesEventMarkers ?? new List<SeriesEventMarker>();
                xIndexes = new mvkea(stockSeries.hhfud);
            }
            if (list3.Count <= 0)
            {
                return;
            }
            // rectangleData is the clip used for markers that clip inside the graph, both when
            // placing them and when drawing their batched text.
            RectangleRD rectangleData = wtenx.qpnie();
            // num is the width between the margins, left is wtemx and num2 is the right edge. For
            // example, 1000, 60 and 20 give 920, 60 and 980.
            int num = wtefr - wtemx - wtemz;
            float left = wtemx;
            float num2 = wtefr - wtemz;
            Arction.Wpf.Charting.Axes.AxisX parentAxis = null;
            double graphOriginPixel = 0.0;
            double parentAxisEffectiveScaleParamRelativePixels = 0.0;
            double parentAxisOrigin = 0.0;
            // parentAxis is still null and cjklr was checked non-null above, so dmwqf runs on
            // every call that reaches this point. It adjusts the span and fills parentAxis and the
            // origin and scale values.
            if (series.cjklr != parentAxis)
            {
                dmwqf(series, minX, maxX, axisPart, ref num, ref left, ref num2, out parentAxis, ref graphOriginPixel, ref parentAxisEffectiveScaleParamRelativePixels, out parentAxisOrigin);
            }
            foreach (SeriesEventMarker item in list3)
            {
                if (item == null)
                {
                    continue;
                }
                item.yvwgk(series);
                // dowso returns false for markers that are not to be drawn. Its ref flags
                // accumulate across all markers, and bUsesTwoPoints adds a second marker at y2
                // with the same x.
                if (item.dowso(xIndexes, m_viewXY, series, parentAxis, minX, maxX, axisPart, 1, num, left, num2, top, height, parentAxisOrigin, graphOriginPixel, parentAxisEffectiveScaleParamRelativePixels, convertTime, ref invalidResolverData, ref notTrackable, out var bUsesTwoPoints, out var x0, out var y, out var y2))
                {
                    // Markers that do not clip inside the graph are drawn with an empty clip, and
                    // their text is batched into list; clipped markers go into list2.
                    if (!item.m_bClipInsideGraph)
                    {
                        wtenx.qpnif(RectangleRD.Empty);
                        DrawMarkerPlain(x0, y, item, axisPart, ref list, false);
                        if (bUsesTwoPoints)
                        {
                            DrawMarkerPlain(x0, y2, item, axisPart, ref list, false);
                        }
                    }
                    else
                    {
                        wtenx.qpnif(rectangleData);
                        DrawMarkerPlain(x0, y, item, axisPart, ref list2, false);
                        if (bUsesTwoPoints)
                        {
                            DrawMarkerPlain(x0, y2, item, axisPart, ref list2, false);
                        }
                    }
                }
            }
            // Each text batch is drawn once after the loop, with the clip it was collected under.
            if (0 < list.Count)
            {
                wtenx.qpnif(RectangleRD.Empty);
                wtenx.qpnid(list);
            }
            if (list2.Count > 0)
            {
                wtenx.qpnif(rectangleData);
                wtenx.qpnid(list2);
            }
            // Each condition is reported once per call as an Information message, not as an
            // exception.
            if (invalidResolverData)
            {
                dmwob(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, fxpqt.yfrbm(26100), "", false, null);
            }
            if (notTrackable)
            {
                dmwob(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, fxpqt.yfrbm(25831), "", false, null);
            }
        }
        #endregion Private methods
    }
}
