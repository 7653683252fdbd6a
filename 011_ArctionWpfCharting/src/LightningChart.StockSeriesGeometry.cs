/*
 * Builds and draws stock series geometry and constant lines for an XY view. dmwye prepares the
 * draw data for one pass of a stock series. It either rebuilds coordinates from the data through
 * series.hhfua, or reuses the cached draw data shifted along X in scrolling mode. It then writes
 * the combined result back: pass 0 goes into the buffers selected by series.hhfuh(), pass 1 into
 * plain lists. dmwyf later draws what dmwye stored for the same pass, so dmwye must run first.
 * dmwyg draws the constant lines assigned to one X axis and caches each line's draw data in
 * line.cjlcq between calls.
 */
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl , System.Windows.IWeakEventListener , IChartNode , IChartNodeInt , System.IDisposable
    {
    #region def
    /// <summary>
    /// Prepares the up, down and candle draw data and the point coordinate arrays for one pass,
    /// then records maximum in series.cjlhs. The next call uses that value to work out how far the
    /// cached geometry must be shifted.
    /// </summary>
    void dmwye(Arction.Wpf.Charting.SeriesXY.StockSeries series, double minimum, double maximum, int pass, double startValue)
    {
        // If either axis reference of the series is missing, series.yvwgk is asked to resolve it
        // against the view.
        if ((series.cjklr == null) || (series.cjkls == null))
        {
            series.yvwgk(m_viewXY);
        }
        // If an axis is still unresolved, the method returns without building anything, so the
        // buffers keep their previous contents.
        if ((series.cjklr == null) || (series.cjkls == null))
        {
            return;
        }
        var shiftOnly = false;
        var shiftX = 0.0f;
        var axisX = series.cjklr;
        // The per-pass rebuild flag series.cjlcj is set here only for pass 0, and only when
        // axisX.cjlzo is non-negative. In pass 1, cuikb has no effect at this point.
        if (axisX.cuikb(pass))
        {
            if ((pass == 0) && (axisX.cjlzo >= 0))
            {
                series.cjlcj[pass] = true;
            }
        }
        var rebuild = series.cjlcj[pass];
        var bufferIndex = series.hhfuh();
        if (pass == 0)
        {
            // For pass 0, a rebuild is forced when both the up and down buffers are empty, or when
            // either buffer starts with a null entry. When cjlkw is set, it is also forced if the
            // candle buffer is empty or starts with null. The last two clauses together apply to
            // every style.
            if (((series.cjlkh[bufferIndex].bwbgt.Count + series.cjlkg[bufferIndex].bwbgt.Count) < 1) || ((series.cjlkh[bufferIndex].bwbgt.Count > 0) && (series.cjlkh[bufferIndex].bwbgt[0] == null)) || ((series.cjlkg[bufferIndex].bwbgt.Count > 0) && (series.cjlkg[bufferIndex].bwbgt[0] == null)) || ((series.cjlkw == true) && (series.m_style == StockStyle.OptimizedCandleStick) && ((series.cjlki[bufferIndex].bwbgt.Count < 1) || (series.cjlki[bufferIndex].bwbgt[0] == null))) || ((series.cjlkw == true) && (series.m_style != StockStyle.OptimizedCandleStick) && ((series.cjlki[bufferIndex].bwbgt.Count < 1) || (series.cjlki[bufferIndex].bwbgt[0] == null))))
            {
                rebuild = true;
            }
        }
        else
        {
            // Pass 1 checks its lists directly. Here the candle list only matters for
            // OptimizedCandleStick.
            if (((series.cjlkk.Count + series.cjlkj.Count) < 1) || ((series.cjlkw == true) && (series.m_style == StockStyle.OptimizedCandleStick) && (series.cjlkl.Count < 1)))
            {
                rebuild = true;
            }
        }
        var lastDataValue = -1.0;
        var dataBehind = false;
        // When axisX.cjlzq is set and the series holds points, the date of the last point is
        // converted to an axis value. If series.cjlks lies before it, a rebuild starts from cjlks.
        // For example, cjlks = 100 and a last value of 105 give dataBehind = true and startValue =
        // 100.
        if ((axisX.cjlzq == true) && (series.cjljy > 0))
        {
            lastDataValue = axisX.DateTimeToAxisValue(series.m_aDataPoints[series.cjljy - 1].Date);
            if (series.cjlks < lastDataValue)
            {
                dataBehind = true;
                startValue = series.cjlks;
            }
        }
        // The highlight state is cached on the series before the geometry is built.
        series.cjkks = series.IsHighlighted();
        if ((rebuild == true) || (dataBehind == true))
        {
            // The start value is recorded in cjlkx, and the pass flag is cleared, so the rebuild
            // is not repeated on the next call unless cuikb sets the flag again.
            series.cjlkx = startValue;
            series.cjlcj[pass] = false;
            var startIndex = 0;
            var referenceValue = 0.0;
            // Pass 0 takes its reference value from cjlks and pass 1 from cjlkt. Any other pass
            // leaves it at 0. The start index is 0 in every case.
            if (pass == 0)
            {
                startIndex = 0;
                referenceValue = series.cjlks;
            }
            else if (pass == 1)
            {
                startIndex = 0;
                referenceValue = series.cjlkt;
            }
            var offset = 0.0;
            // hhfua computes the coordinates from the visible range, wtefr and the view margins.
            // When it returns null, nothing is handed to hhfuf below.
            var coordinates = series.hhfua(minimum, maximum, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, pass, startValue, startIndex, offset);
            var currentValue = 0.0;
            if (pass == 0)
            {
                currentValue = series.cjlks;
            }
            else
            {
                currentValue = series.cjlkt;
            }
            // A shift is only computed in scrolling mode, when cjlzq is set and the reference
            // value is not double.MinValue. For passes 0 and 1, referenceValue and currentValue
            // are read from the same field, so the non-behind branch yields 0.
            if ((axisX.cjlzq == true) && (referenceValue != double.MinValue) && (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling))
            {
                if (dataBehind == true)
                {
                    // When the data was behind, the shift is the pixel distance between the
                    // previous maximum and the new one.
                    shiftX = (float)(axisX.cuike(series.cjlhs, false, null) - axisX.cuike(maximum, false, null));
                }
                else
                {
                    shiftX = (float)(axisX.cuike(referenceValue, false, null) - axisX.cuike(currentValue, false, null));
                }
            }
            if (coordinates != null)
            {
                // The rebuilt coordinates are passed by reference to series.hhfuf for this pass.
                series.hhfuf(pass, ref coordinates);
            }
        }
        else
        {
            // Without a rebuild, the cached data is reused. In scrolling mode the shift is the
            // pixel difference between the previous maximum cjlhs and the new maximum, adjusted by
            // dmwya. For example, pixels 500 and 480 give a shift of 20 before dmwya.
            if (axisX.cjlzq == true)
            {
                if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    shiftX = (float)(axisX.cuike(series.cjlhs, false, null) - axisX.cuike(maximum, false, null));
                    shiftX = (float)(dmwya(series, shiftX));
                }
                // shiftOnly is set even outside scrolling mode. The non-scrolling branches below
                // do not read it.
                shiftOnly = true;
            }
        }
        Arction.RenderingEngine.DrawData upData = null;
        Arction.RenderingEngine.DrawData downData = null;
        Arction.RenderingEngine.DrawData candleData = null;
        Arction.RenderingDefinitions.StockSeriesPointCoordinates[] points = null;
        if (pass == 0)
        {
            // In scrolling mode for pass 0, the cached data is either only shifted or merged with
            // the shift applied. In both cases series.hhful is then told the shift.
            if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
            {
                if (shiftOnly == true)
                {
                    // Shift-only path: the existing draw data is moved by shiftX. The first point
                    // array is taken out of cjlkm and the list is cleared. The array is shifted in
                    // place by hhfum and added back further down.
                    upData = m_rd.ShiftDataX(series.cjlkg[bufferIndex].bwbgt, shiftX);
                    downData = m_rd.ShiftDataX(series.cjlkh[bufferIndex].bwbgt, shiftX);
                    candleData = m_rd.ShiftDataX(series.cjlki[bufferIndex].bwbgt, shiftX);
                    points = series.cjlkm[bufferIndex][0];
                    series.cjlkm[bufferIndex].Clear();
                    series.hhfum(ref points, shiftX);
                }
                else
                {
                    // If the previous maximum lies beyond the new one, the shift is reset to 0
                    // before merging.
                    if (series.cjlhs > maximum)
                    {
                        shiftX = 0;
                    }
                    upData = m_rd.CombineDrawData(series.cjlkg[bufferIndex].bwbgt, shiftX, true);
                    downData = m_rd.CombineDrawData(series.cjlkh[bufferIndex].bwbgt, shiftX, true);
                    candleData = m_rd.CombineDrawData(series.cjlki[bufferIndex].bwbgt, shiftX, true);
                    points = series.hhfun(series.cjlkm[bufferIndex], shiftX);
                }
                series.hhful(shiftX);
            }
            else
            {
                // Outside scrolling mode shiftX is still 0, because it is only assigned under the
                // scrolling condition. The data is merged without a shift.
                upData = m_rd.CombineDrawData(series.cjlkg[bufferIndex].bwbgt, false, true);
                downData = m_rd.CombineDrawData(series.cjlkh[bufferIndex].bwbgt, false, true);
                candleData = m_rd.CombineDrawData(series.cjlki[bufferIndex].bwbgt, false, true);
                points = series.hhfun(series.cjlkm[bufferIndex], shiftX);
            }
            // Each non-null merged result replaces the buffer contents through hxvel. A null
            // result leaves that buffer as it was.
            if (upData != null)
            {
                series.cjlkg[bufferIndex].hxvel(upData);
            }
            if (downData != null)
            {
                series.cjlkh[bufferIndex].hxvel(downData);
            }
            if (candleData != null)
            {
                series.cjlki[bufferIndex].hxvel(candleData);
            }
            if (points != null)
            {
                series.cjlkm[bufferIndex].Add(points);
            }
        }
        else
        {
            // Pass 1 uses the plain lists cjlkj, cjlkk, cjlkl and cjlkn instead of the buffers
            // selected by hhfuh(). Here hhful is called before the points are merged.
            if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
            {
                upData = m_rd.CombineDrawData(series.cjlkj, shiftX, true);
                downData = m_rd.CombineDrawData(series.cjlkk, shiftX, true);
                candleData = m_rd.CombineDrawData(series.cjlkl, shiftX, true);
                series.hhful(shiftX);
                points = series.hhfun(series.cjlkn, shiftX);
            }
            else
            {
                upData = m_rd.CombineDrawData(series.cjlkj, false, true);
                downData = m_rd.CombineDrawData(series.cjlkk, false, true);
                candleData = m_rd.CombineDrawData(series.cjlkl, false, true);
                points = series.hhfun(series.cjlkn, shiftX);
            }
            // The merged results are appended to the pass-1 lists. dmwyf draws element 0 of each
            // list.
            if (upData != null)
            {
                series.cjlkj.Add(upData);
            }
            if (downData != null)
            {
                series.cjlkk.Add(downData);
            }
            if (candleData != null)
            {
                series.cjlkl.Add(candleData);
            }
            if (points != null)
            {
                series.cjlkn.Add(points);
            }
        }
        // The current maximum is remembered, so the next call can compute the scroll shift from
        // it.
        series.cjlhs = maximum;
    }

    /// <summary>
    /// Draws the geometry that dmwye stored for a pass, clipped to clipArea. Up and down data are
    /// drawn first, then bar ranges, optimized candle data, or per-point filled ranges, depending
    /// on cjlkw and the style.
    /// </summary>
    void dmwyf(int pass, Arction.Wpf.Charting.SeriesXY.StockSeries series, Arction.RenderingDefinitions.RectangleRD clipArea)
    {
        // When the series is limited to its stack segment in a Stacked or Segmented layout, the
        // renderer clip becomes the segment band across the clip width. clipArea itself is
        // narrowed by the intersection, and that narrowed value is what dmwvx receives later.
        if (series.m_bLimitYToStackSegment == true)
        {
            var segmentTop = 0.0f;
            var segmentHeight = 0.0f;
            series.cjkls.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            // Without an axis layout object, the layout is treated as Layered, which means the
            // plain clip area is used.
            var layout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                layout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            if ((layout == YAxesLayout.Stacked) || (layout == YAxesLayout.Segmented))
            {
                var segmentRect = new Arction.RenderingDefinitions.RectangleRD(clipArea.Left, segmentTop, clipArea.Width, segmentHeight);
                clipArea.Intersect(segmentRect);
                m_rd.SetClipRect(segmentRect);
            }
            else
            {
                m_rd.SetClipRect(clipArea);
            }
        }
        else
        {
            m_rd.SetClipRect(clipArea);
        }
        var bufferIndex = series.hhfuh();
        if (pass == 0)
        {
            // The buffer lists are checked for entries, then indexed by hhfuh(). Only the first
            // draw data of each buffer is drawn.
            if ((series.cjlkg.Count > 0) && (series.cjlkg[bufferIndex].bwbgt.Count > 0))
            {
                m_rd.DrawWithDrawData(series.cjlkg[bufferIndex].bwbgt[0]);
            }
            if ((series.cjlkh.Count > 0) && (series.cjlkh[bufferIndex].bwbgt.Count > 0))
            {
                m_rd.DrawWithDrawData(series.cjlkh[bufferIndex].bwbgt[0]);
            }
        }
        else
        {
            if ((series.cjlkj.Count > 0))
            {
                m_rd.DrawWithDrawData(series.cjlkj[0]);
            }
            if (series.cjlkk.Count > 0)
            {
                m_rd.DrawWithDrawData(series.cjlkk[0]);
            }
        }
        // With cjlkw set, the style decides the rest of the drawing. Styles other than Bars and
        // OptimizedCandleStick draw nothing more.
        if (series.cjlkw == true)
        {
            switch (series.m_style)
            {
                case StockStyle.Bars:
                    {
                        var points = (Arction.RenderingDefinitions.StockSeriesPointCoordinates[])null;
                        // The point array comes from the pass-0 buffer or the pass-1 list. Without
                        // one, the method ends after the up and down data.
                        if ((pass == 0) && (series.cjlkm.Count > 0) && (series.cjlkm[bufferIndex].Count > 0))
                        {
                            points = series.cjlkm[bufferIndex][0];
                        }
                        else if ((pass == 1) && (series.cjlkn.Count > 0))
                        {
                            points = series.cjlkn[0];
                        }
                        if (points == null)
                        {
                            return;
                        }
                        var count = points.Length;
                        for (var index = 0; index < count; index += 1)
                        {
                            var point = points[index];
                            // A half-pixel offset is passed to dmwvx with each range.
                            var offset = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
                            var fill = (point.CloseAboveOpen == true) ? series.m_fillUp : series.m_fillDown;
                            // The fill is the series' own up or down fill object. Its two colors
                            // are overwritten for this point and restored afterwards, so the
                            // stored fill settings survive the loop.
                            var oldColor = fill.cjkkl;
                            var oldGradientColor = fill.cjkkp;
                            // Up bars use cjlko and cjlkp, and down bars use cjlkq and cjlkr.
                            fill.cjkkl = (point.CloseAboveOpen == true) ? series.cjlko : series.cjlkq;
                            fill.cjkkp = (point.CloseAboveOpen == true) ? series.cjlkp : series.cjlkr;
                            dmwvx(point.Range, offset, fill, true, clipArea, 0.0, series.m_border.Style, (float)series.m_border.m_dWidth, series.m_border.cjkkf, series.m_border.cjkkg, (series.cjljn != null));
                            fill.cjkkl = oldColor;
                            fill.cjkkp = oldGradientColor;
                        }
                        return;
                    }
                // The optimized style draws one prebuilt candle draw data instead of looping over
                // points. It falls through to break if none exists.
                case StockStyle.OptimizedCandleStick:
                    {
                        if (pass == 0)
                        {
                            if ((series.cjlki.Count > 0) && (series.cjlki[bufferIndex].bwbgt.Count > 0))
                            {
                                m_rd.DrawWithDrawData(series.cjlki[bufferIndex].bwbgt[0]);
                                return;
                            }
                        }
                        else
                        {
                            if (series.cjlkl.Count > 0)
                            {
                                m_rd.DrawWithDrawData(series.cjlkl[0]);
                                return;
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            // Without cjlkw, each point is drawn as a filled range. Its width and colors come from
            // per-index arrays, which must be at least as long as the point array.
            var points = (Arction.RenderingDefinitions.StockSeriesPointCoordinates[])null;
            if ((pass == 0) && (series.cjlkm.Count > 0) && (series.cjlkm[bufferIndex].Count > 0))
            {
                points = series.cjlkm[bufferIndex][0];
            }
            else if ((pass == 1) && (series.cjlkn.Count > 0))
            {
                points = series.cjlkn[0];
            }
            if (points == null)
            {
                return;
            }
            var count = points.Length;
            for (var index = 0; index < count; index += 1)
            {
                var point = points[index];
                var offset = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
                var fill = (point.CloseAboveOpen == true) ? series.m_fillUp : series.m_fillDown;
                var oldColor = fill.cjkkl;
                var oldGradientColor = fill.cjkkp;
                var range = points[index].Range;
                // The range is re-centred to the width stored in cjlky. For example, X = 10, Width
                // = 8 and cjlky = 4 give X = 12 and Width = 4, so the centre stays at 14.
                range.X = range.X + (range.Width / 2f) - (series.cjlky[index] / 2f);
                range.Width = series.cjlky[index];
                if (point.CloseAboveOpen == true)
                {
                    // The colors are stored as ARGB integers. cjllb and cjllc are used for up
                    // points, cjlld and cjlle for down points.
                    fill.cjkkl = Arction.RenderingDefinitions.ColorRD.FromArgb(series.cjllb[index]);
                    fill.cjkkp = Arction.RenderingDefinitions.ColorRD.FromArgb(series.cjllc[index]);
                }
                else
                {
                    fill.cjkkl = Arction.RenderingDefinitions.ColorRD.FromArgb(series.cjlld[index]);
                    fill.cjkkp = Arction.RenderingDefinitions.ColorRD.FromArgb(series.cjlle[index]);
                }
                // A highlighted series blends both colors 50 toward wteew in Blink mode, and
                // increments wtefo for every point. Otherwise it blends toward
                // DefaultColors.gwssh. cjkks is rewritten for every point.
                if (series.IsHighlighted() == true)
                {
                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        series.cjkks = true;
                        wtefo++;
                        fill.cjkkl = fill.cjkkl.CalculateGradient(wteew, 50);
                        fill.cjkkp = fill.cjkkp.CalculateGradient(wteew, 50);
                    }
                    else
                    {
                        series.cjkks = true;
                        fill.cjkkl = fill.cjkkl.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50);
                        fill.cjkkp = fill.cjkkp.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50);
                    }
                }
                else
                {
                    series.cjkks = false;
                }
                // The last argument tells dmwvx whether series.cjljn is set.
                dmwvx(range, offset, fill, true, clipArea, 0.0, series.m_border.Style, (float)series.m_border.m_dWidth, series.m_border.cjkkf, series.m_border.cjkkg, (series.cjljn != null));
                fill.cjkkl = oldColor;
                fill.cjkkp = oldGradientColor;
            }
        }
    }

    /// <summary>
    /// Draws the constant lines whose X axis is axisX and whose behind flag matches drawType. Each
    /// line's draw data is cached in line.cjlcq and rebuilt when the axis or mouse state requires
    /// it.
    /// </summary>
    void dmwyg(Arction.Wpf.Charting.Axes.AxisX axisX, fxpkc drawType, int pass, Arction.RenderingDefinitions.RectangleRD graphArea)
    {
        // There is nothing to draw without constant lines, and the anti-alias state is left
        // untouched.
        if ((m_viewXY.m_listConstantLineSeries == null) || (m_viewXY.m_listConstantLineSeries.Count < 1))
        {
            return;
        }
        // The renderer's anti-alias state is saved, because each line sets its own. It is restored
        // at the end.
        var antiAlias = m_rd.AntiAliasActive();
        var segmentTop = 0.0f;
        var segmentHeight = 0.0f;
        var lineY = 0.0f;
        var skip = false;
        var layout = YAxesLayout.Layered;
        if (m_viewXY.m_axisLayout != null)
        {
            layout = m_viewXY.m_axisLayout.m_YAxesLayout;
        }
        foreach (var line in m_viewXY.m_listConstantLineSeries)
        {
            // Lines with a negative X or Y axis index, and hidden lines, are skipped.
            if ((line.m_iAssignXAxisIndex >= 0) && (line.m_iAssignYAxisIndex >= 0) && (line.m_bVisible == true))
            {
                // When ompaj reports that the line's axes do not match the view, yvwgk re-resolves
                // them.
                if (!line.ompaj(m_viewXY))
                {
                    line.yvwgk(m_viewXY);
                }
                // A failed axis index check raises a ChartException instead of drawing with a
                // wrong axis.
                if (m_viewXY.tfaei(line) == false)
                {
                    //Invalid axis index
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(6977), false);
                }
                if (line.cjklr == axisX)
                {
                    if (m_viewXY.tfaej(line) == false)
                    {
                        //Invalid axis index
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(6915), false);
                    }
                    // Lines marked behind are drawn only in the cajoa call, and all others only in
                    // the cajoe call. Each line is therefore drawn once across the two calls.
                    if (((line.m_bIsBehind == true) && (drawType == fxpkc.cajoa)) || ((!(line.m_bIsBehind == true)) && (drawType == fxpkc.cajoe)))
                    {
                        var axisY = line.cjkls;
                        axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                        // ompas may set skip, which leaves the line undrawn.
                        line.ompas(ref skip);

                        if (skip == false)
                        {
                            // The cached draw data is dropped when the mouse state is not Idle
                            // while highlighting is enabled. It is also dropped when the state
                            // differs from cjkky, or when the line is highlighted. This forces the
                            // rebuild below, so the highlight look follows the mouse.
                            if (((line.cjkkx != MouseItemBase.ObjectMouseState.Idle) && (line.m_mouseHighlight != MouseOverHighlight.None)) || ((line.cjkkx != line.cjkky) || (line.IsHighlighted() == true)))
                            {
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref line.cjlcq);
                            }
                            m_rd.EnableAntiAlias((line.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal) ? true : false);
                            var gap = -1.0f;
                            var reversed = axisX.m_bReversed;
                            // The gap comes from the cjmad entry selected by cjlzv.jrduk. It stays
                            // -1 when cjlzv is absent or its index is negative.
                            if (axisX.cjlzv != null && 0 <= axisX.cjlzv.jrduk)
                            {
                                gap = (float)(axisX.cjmad[axisX.cjlzv.jrduk].m_dGap);
                            }
                            // The horizontal extent starts from the axis rectangle cjlzm in pass 0
                            // and from cjlzn otherwise.
                            float left = ((pass == 0) ? line.cjklr.cjlzm.Left : line.cjklr.cjlzn.Left);
                            float right = ((pass == 0) ? line.cjklr.cjlzm.Right : line.cjklr.cjlzn.Right);
                            var rebuild = axisX.cuikb(pass);
                            // The geometry is rebuilt when there is no cache or when the axis
                            // reports cuikb for this pass.
                            if ((line.cjlcq == null) || (rebuild == true))
                            {
                                if (line.cjlcq != null)
                                {
                                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref line.cjlcq);
                                }
                                // The line's Y pixel is computed within the Y axis segment and
                                // rounded to an integer.
                                lineY = MathRoutines.RoundToInt(axisY.tgprl(line.m_dValue, segmentTop, segmentHeight));
                                // On an axis rebuild with cjlzv, one edge comes from cjlzv.jrdul
                                // plus or minus the gap, and cjlad records it. The other edge
                                // reuses the previous cjlad unless cjlac is set. For example,
                                // Right = 300 and gap = 5, not reversed, give right = 305 and
                                // cjlad = 305.
                                if ((axisX.cjlzv != null) && (rebuild == true))
                                {
                                    if (reversed == true)
                                    {
                                        if (line.cjlac == false)
                                        {
                                            right = line.cjlad;
                                        }
                                        left = (int)(axisX.cjlzv.jrdul.Left - gap);
                                        line.cjlad = (int)left;
                                    }
                                    else
                                    {
                                        if (line.cjlac == false)
                                        {
                                            left = line.cjlad;
                                        }
                                        right = axisX.cjlzv.jrdul.Right + gap;
                                        line.cjlad = (int)right;
                                    }
                                }
                                // Both passes build the same rectangle, centred on lineY with the
                                // line width as its height. For example, lineY = 100 and width 3
                                // give top 98 and height 3.
                                if (pass == 0)
                                {
                                    line.cjkzq = new Arction.RenderingDefinitions.RectangleRD(wtefu, (int)(lineY - (line.m_lineStyle.m_dWidth / 2)), wteft - wtefu - wtefv, (int)(line.m_lineStyle.m_dWidth));
                                }
                                else
                                {
                                    line.cjkzq = new Arction.RenderingDefinitions.RectangleRD(wtefu, (int)(lineY - (line.m_lineStyle.m_dWidth / 2)), wteft - wtefu - wtefv, (int)(line.m_lineStyle.m_dWidth));
                                }
                                // A highlighted line is 2 pixels wider, and its color is blended
                                // 50 toward wteew in Blink mode or toward DefaultColors.gwssh
                                // otherwise.
                                if (line.IsHighlighted() == true)
                                {
                                    var highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);
                                    var extraWidth = 0.0f;
                                    if (line.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        line.cjkks = true;
                                        highlightColor = wteew;
                                        wtefo = wtefo + 1;
                                        extraWidth = 2.0f;
                                    }
                                    else
                                    {
                                        line.cjkks = true;
                                        highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);
                                        extraWidth = 2;
                                    }
                                    // The line runs from wtemx to wtefr minus wtemz at lineY, so
                                    // its length does not depend on left and right. Those two
                                    // values only shape the clip.
                                    line.cjlcq = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[2] { new Arction.RenderingDefinitions.PointFloat(wtemx, lineY), new Arction.RenderingDefinitions.PointFloat(wtefr - wtemz, lineY) }, false, (float)(line.m_lineStyle.m_dWidth + extraWidth), line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, line.m_lineStyle.cjkkl.CalculateGradient(highlightColor, 50).ToArgb(), line.m_lineStyle.cjkkw, true, false);
                                }
                                else
                                {
                                    line.cjkks = false;
                                    line.cjlcq = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[2] { new Arction.RenderingDefinitions.PointFloat(wtemx, lineY), new Arction.RenderingDefinitions.PointFloat(wtefr - wtemz, lineY) }, false, (float)(line.m_lineStyle.m_dWidth), line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, line.m_lineStyle.cjkkl.ToArgb(), line.m_lineStyle.cjkkw, true, false);
                                }
                            }
                            // The clip keeps the graph area's vertical extent but takes its
                            // horizontal extent from left and right.
                            var clip = graphArea;
                            clip.X = left;
                            clip.Width = right - left;
                            // cjlac is cleared after every drawn line.
                            line.cjlac = false;
                            if (line.m_bLimitYToStackSegment == true)
                            {
                                if ((layout == YAxesLayout.Stacked) || (layout == YAxesLayout.Segmented))
                                {
                                    var segmentClip = new Arction.RenderingDefinitions.RectangleRD(clip.Left, segmentTop, clip.Width, segmentHeight);
                                    segmentClip.Intersect(graphArea);
                                    m_rd.SetClipRect(segmentClip);
                                }
                                else
                                {
                                    m_rd.SetClipRect(clip);
                                }
                            }
                            else
                            {
                                m_rd.SetClipRect(clip);
                            }
                            // When cjljn is set, the stencil is cleared and wtemm is drawn into
                            // it. The data from dmwuo is then removed from the stencil and
                            // disposed before the line is drawn. Otherwise cjljo is reset to null.
                            if (line.cjljn != null)
                            {
                                m_rd.ClearStencil(wteif, 0);
                                m_rd.DrawDataAsStencil(wtemm);
                                var stencilData = dmwuo(line, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                                m_rd.ClearDataFromStencil(stencilData);
                                Arction.RenderingEngine.DrawData.Dispose(stencilData);
                            }
                            else
                            {
                                line.cjljo = null;
                            }
                            m_rd.DrawWithDrawData(line.cjlcq);
                            // The stencil is turned off again, so it does not affect the next line
                            // or later drawing.
                            if (line.cjljn != null)
                            {
                                m_rd.DisableStencil();
                            }
                            // Geometry built because of an axis rebuild is disposed right after
                            // drawing, so the next call builds it again.
                            if (rebuild == true)
                            {
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref line.cjlcq);
                            }
                        }
                    }
                }
            }
        }
        // The anti-alias state saved at the start is restored after all lines.
        m_rd.EnableAntiAlias(antiAlias);
    }
    #endregion

    }
 }
