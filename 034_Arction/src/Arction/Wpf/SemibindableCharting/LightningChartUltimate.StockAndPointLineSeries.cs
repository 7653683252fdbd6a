/*
 * Draws event markers with their labels and marker lines, stock series as sticks with candle
 * bodies or open/close ticks, and point-line series as error bars, lines and points, all through
 * QAB. Each series method narrows the clip rectangle with QAB.YB to the axis, Y segment or
 * scale-break segment before drawing. Where a series has a non-null BLB, the PMD result is
 * rendered between QAB.KB, QAB.IB with a white brush, QAB.MB and QAB.LB before each stroke. Some
 * series fields (range start, index fields) are overwritten before the series is asked for screen
 * coordinates and written back afterwards. DrawEventMarker calls DrawMarkerLine, and
 * DrawPointLineSeries calls BuildErrorBars.
 */
using Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Draw event marker.
        /// </summary>
        /// <param name="fX">Symbol's X coordinate.</param>
        /// <param name="fY">Symbol's Y coordinate.</param>
        /// <param name="marker">Series event marker.</param>
        /// <param name="page">Render page number.</param>
        /// <param name="textItems">Batch text draw items.</param>
        /// <param name="testVisibility">Should we do visibility test.</param>
        void DrawEventMarker<T>(float fX, float fY, EventMarkers.EventMarkerCommonBase<T> marker, int page, ref System.Collections.Generic.List<RenderingDefinitions.BatchTextDrawItem> textItems, bool testVisibility) where T : ChartNode
        {
            //Do not draw invalid values.
            if (ChartTools.JB(fX) || ChartTools.JB(fY))
                return;

            // The highlight branch below writes blended colors into symbol and writes the saved
            // ones back once the symbol is drawn, so the marker's colors are the same after this
            // call as before it.
            global::A.II symbol = marker.SymbolData;
            // BB only affects hAlign, the horizontal shift applied to flag shapes, both for the
            // hit rectangle and for the label position.
            float fOutlineExtra = symbol.BB;

            //Visibility test, if asked. Invisible symbol is not drawn, but its rectangle and label are still handled.
            if (!testVisibility || (fX + symbol.A / 2f >= m_viewXY.m_iMarginLeft && fX - symbol.A / 2f <= KS - m_viewXY.m_iMarginRight))
            {
                // The visibility test above passes when any part of the symbol's width A overlaps
                // the span from the left margin to KS minus the right margin; with fX = 5, A = 20
                // and a left margin of 10, the right edge 15 is past 10, so the symbol is drawn.
                // The X is rounded once, so the symbol and DrawMarkerLine use the same pixel
                // column.
                int iX = MathRoutines.RoundToInt(fX);

                //Draw the marker symbol.
                if (symbol.P == Shape.Bitmap && symbol.Q != null)
                {
                    //Bitmap filling.
                    BitmapFill fillImage = new BitmapFill((IChartNode)null);
                    // The bitmap branch draws through QAB.MC with a new BitmapFill that holds a
                    // clone of Q and is disposed right after. DrawMarkerLine is not called here,
                    // so a bitmap symbol gets no marker line.
                    fillImage.m_image = (System.Drawing.Image)symbol.Q.Clone();
                    fillImage.m_enumLayout = BitmapFillLayout.Stretch;
                    fillImage.m_imageTintColor = System.Drawing.Color.White;

                    QAB.MC(new RenderingDefinitions.PointFloat(0.5f, 0.5f), new RenderingDefinitions.PointFloat(fX, fY), new SizeFloat(symbol.A, symbol.C), fillImage, symbol.J, 0);
                    fillImage.Dispose();
                }
                else if (marker.I != EventMarkerHighlight.None)
                {
                    //Modify symbol colors while highlighted.
                    //Backup symbol colors.
                    System.Drawing.Color bSymbolColor = symbol.F;
                    // All five colors are saved before blending. Without restoring them, each
                    // redraw would blend the already blended colors again, and the marker would
                    // drift further toward the highlight color every frame.
                    System.Drawing.Color bGradientColor = symbol.H;
                    System.Drawing.Color bBorder = symbol.I;
                    System.Drawing.Color bTextColor = symbol.O;
                    System.Drawing.Color bIndicatorColor = symbol.U;

                    //Select highlight color to use.
                    System.Drawing.Color highlightColor = DefaultColors.K;

                    // In Blink mode, IS is incremented and UR is used as the blend target. Every
                    // other highlight mode blends toward DefaultColors.K.
                    if (marker.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        ++IS;
                        highlightColor = UR;
                    }

                    //Set symbol colors.
                    symbol.F = symbol.F.CalculateGradient(highlightColor, 50);
                    // The same blend is applied to the gradient, border, text and indicator
                    // colors, so the whole symbol shifts toward the highlight color together.
                    symbol.H = symbol.H.CalculateGradient(highlightColor, 50);
                    symbol.I = symbol.I.CalculateGradient(highlightColor, 50);
                    symbol.O = symbol.O.CalculateGradient(highlightColor, 50);
                    symbol.U = symbol.U.CalculateGradient(highlightColor, 50);

                    //Draw symbol.
                    QAB.KC(symbol, iX, MathRoutines.RoundToInt(fY));

                    //Draw colored line.
                    if ((object)marker is EventMarkers.SeriesEventMarker)
                        DrawMarkerLine((object)marker as EventMarkers.SeriesEventMarker, symbol, marker.NB, iX);

                    //Restore symbol colors.
                    symbol.F = bSymbolColor;
                    // The colors are written back in the same order they were saved, after both
                    // the symbol and the marker line have used the blended colors.
                    symbol.H = bGradientColor;
                    symbol.I = bBorder;
                    symbol.O = bTextColor;
                    symbol.U = bIndicatorColor;
                }
                else
                {
                    //Just draw symbol.
                    QAB.KC(symbol, iX, MathRoutines.RoundToInt(fY));

                    //Draw colored line.
                    if ((object)marker is EventMarkers.SeriesEventMarker)
                        DrawMarkerLine((object)marker as EventMarkers.SeriesEventMarker, symbol, marker.NB, iX);
                }
            }

            //Calculate symbol rectangle.
            int vAlign = -(int)(symbol.C / 2.0f);
            // The hit rectangle is computed and stored even when the visibility test skipped
            // drawing. It is the A by C box padded by M on each side. For flag shapes it is moved
            // right by hAlign and up by vAlign: with A = 20, C = 10, BB = 2 and M = 1, vAlign is
            // -5 and hAlign is 11, giving (fX, fY - 11, 22, 12) instead of the centred (fX - 11,
            // fY - 6, 22, 12).
            int hAlign = (int)((symbol.A / 2.0f) + fOutlineExtra / 2.0f);
            float halfLineAntialias = symbol.M;
            System.Drawing.RectangleF rectSymbol;
            if (symbol.P == Shape.Flag || symbol.P == Shape.FlagLightning)
            {
                rectSymbol = new System.Drawing.RectangleF(fX + hAlign - symbol.A / 2 - halfLineAntialias, fY + vAlign - symbol.C / 2 - halfLineAntialias, symbol.A + 2 * halfLineAntialias, symbol.C + 2 * halfLineAntialias);
            }
            else
            {
                rectSymbol = new System.Drawing.RectangleF(fX - symbol.A / 2 - halfLineAntialias, fY - symbol.C / 2 - halfLineAntialias, symbol.A + 2 * halfLineAntialias, symbol.C + 2 * halfLineAntialias);
            }

            //Save marker rectangle.
            if (page == 1)
                marker.m_rectSymbolPage1 = rectSymbol;
            else
                marker.m_rectSymbolPage0 = rectSymbol;

            //Draw marker label.
            if (marker.m_label != null && marker.m_label.m_bVisible)
            {
                // The defaults put the label at the symbol point, centred vertically and
                // near-aligned horizontally. Any alignment value other than those tested below
                // keeps these defaults.
                Alignment vertAlign = Alignment.Center;
                Alignment horizAlign = Alignment.Near;
                float labelX = fX;
                float labelY = fY;
                float distance = marker.m_label.m_iDistance;

                // Bottom moves the anchor below the symbol by half its height plus the distance,
                // truncated to an integer. For example, fY = 100, C = 10 and distance 4 give
                // labelY = 109.
                if (marker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    vertAlign = Alignment.Far;
                    labelY = (int)(fY + symbol.C / 2.0f + distance);
                }
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    vertAlign = Alignment.Center;
                }
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    vertAlign = Alignment.Near;
                    labelY = (int)(fY - symbol.C / 2.0f - distance);
                }

                // Left and Right move the anchor past the symbol's half width plus the distance,
                // truncated to an integer. For example, fX = 50, A = 20 and distance 3 give 37 for
                // Left and 63 for Right.
                if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    horizAlign = Alignment.Near;
                    labelX = (int)(fX - symbol.A / 2.0f - distance);
                }
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    horizAlign = Alignment.Center;
                }
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    horizAlign = Alignment.Far;
                    labelX = (int)(fX + symbol.A / 2.0f + distance);
                }

                // The flag offsets are recomputed with the same formulas used for the hit
                // rectangle and added to the anchor, so the label follows the shifted flag box
                // rather than the symbol point.
                if (symbol.P == Shape.Flag || symbol.P == Shape.FlagLightning)
                {
                    //Take flag symbol bouding box into account.
                    vAlign = -(int)(symbol.C / 2.0f);
                    hAlign = (int)((symbol.A / 2.0f) + fOutlineExtra / 2.0f);
                    labelY += vAlign;
                    labelX += hAlign;
                }

                //Create batch text draw item.
                RenderingDefinitions.BatchTextDrawItem item = new RenderingDefinitions.BatchTextDrawItem(marker, null, marker.m_label.m_strTitleText, new RenderingDefinitions.PointFloat(labelX, labelY),
                    marker.m_label.m_font.m_fontWinforms, marker.m_label.m_color, horizAlign, vertAlign, marker.m_label.m_dAngle, ref marker.m_label.XDB);

                //Use correct delegate for measuring string.
                item.m_rectFTextMeasured = (System.Drawing.RectangleF)TV(marker.m_label.m_strTitleText, marker.m_label.m_font.m_fontWinforms);

                //Create shadow.
                if (marker.m_label.m_shadow != null)
                    textItems.AddRange(marker.m_label.m_shadow.RAE(item));
                // Any shadow items from RAE are appended before the label item, so they come
                // earlier in textItems than the label they belong to.
                textItems.Add(item);

                //Measure marker label bouding rectangle using smaller font size. This way we can build a smaller rectangle behind the marker label title because otherwise rectangle is a bit bigger than expected because of the
                //glyph left and right indents.
                System.Drawing.Font tempFont = new System.Drawing.Font(marker.m_label.m_font.m_fontWinforms.FontFamily, marker.m_label.m_font.m_fontWinforms.Size * 0.9f, marker.m_label.m_font.m_fontWinforms.Style);
                // XDB was passed by ref into the item constructor and is overwritten here with the
                // measurement at 90% of the font size. The background rectangle below takes its
                // size from this smaller measurement.
                marker.m_label.XDB = (System.Drawing.RectangleF)TV(marker.m_label.m_strTitleText, tempFont);

                //Calculate center.
                RenderingDefinitions.PointFloat center = QBD(item, TV);

                //Calculate region rectangle.
                System.Drawing.RectangleF regionRect = new System.Drawing.RectangleF(center.X - marker.m_label.XDB.Width / 2.0f, center.Y - marker.m_label.XDB.Height / 2.0f, marker.m_label.XDB.Width, marker.m_label.XDB.Height);

                //Render filling.
                ZMD(regionRect, new RenderingDefinitions.PointFloat(0.5f, 0.5f), marker.m_label.m_fill, false, System.Drawing.RectangleF.Empty, marker.m_label.m_dAngle,
                    marker.m_label.m_border.m_style, marker.m_label.m_border.m_fWidth, marker.m_label.m_border.m_color1, marker.m_label.m_border.m_color2);
            }
        }

        /// <summary>
        /// Draw marker line for series event marker.
        /// </summary>
        /// <param name="marker">Series event marker.</param>
        /// <param name="symbol">Symbol data.</param>
        /// <param name="axisY">Y-axis.</param>
        /// <param name="x">X-coordinate for event marker.</param>
        void DrawMarkerLine(EventMarkers.SeriesEventMarker marker, global::A.II symbol, Axes.AxisY axisY, int x)
        {
            // JN is set to -1000 before any check, so a marker whose line is not drawn keeps
            // -1000, and only a drawn line stores its X column.
            marker.JN = -1000;
            if (axisY != null && marker.CUC())
            {
                marker.JN = x; //Save x-coordinate.

                float top;
                float height;
                int[] intListBegIdxs;

                // FCD fills in top, height and the start indices used below. It returns the line
                // points for this symbol, axis and column.
                RenderingDefinitions.PointFloat[] pA = FCD(symbol, axisY, x, out top, out height, out intListBegIdxs);

                global::A.UC markerLine = null;
                // With exactly one start index, the SB overload that returns the stroke is used.
                // Otherwise the overload that takes the whole index list fills markerLine through
                // ref.
                if (intListBegIdxs != null && intListBegIdxs.Length == 1)
                {
                    markerLine = QAB.SB(pA, true, 1, RenderingDefinitions.LinePattern.Solid,
                            1, default(RenderingDefinitions.LineAntialias), intListBegIdxs[0],
                            RenderingDefinitions.LineJointMitering.Rounded, false, false);
                }
                else
                {
                    QAB.SB(pA, true, 1, RenderingDefinitions.LinePattern.Solid,
                            1, default(RenderingDefinitions.LineAntialias), intListBegIdxs[0],
                            RenderingDefinitions.LineJointMitering.Rounded, false, false, intListBegIdxs, ref markerLine);
                }

                // The current clip is saved so it can be put back after the line is drawn. The new
                // clip runs from QZ + 1 and is KS - QZ - SZ - 2 wide. For example, QZ = 50, KS =
                // 800 and SZ = 30 give x = 51 and width 718, so the right edge is 769. Its
                // vertical span is top and height from FCD.
                System.Drawing.RectangleF bck = m_rd.GetClipRect();
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(QZ + 1, top, KS - QZ - SZ - 2, height);
                //If local y-axis marker exists then use its bounds.
                if (marker.MB != null && global::A.FI.O(marker.MB.DL, null))
                {
                    // When MB is set and the FI.O check on MB.DL passes, only the horizontal span
                    // is replaced by DL.J. The vertical span from FCD is kept.
                    rect.X = marker.MB.DL.J.Left;
                    rect.Width = marker.MB.DL.J.Width;
                }

                QAB.YB(rect);
                QAB.HB(markerLine, true);
                QAB.YB(bck);
                // The stroke is disposed after the previous clip has been restored, so markerLine
                // is not reused between calls.
                markerLine.Dispose();
            }
        }

        /// <summary>
        /// Draw stock series.
        /// </summary>
        /// <param name="axisX">XAxis.</param>
        /// <param name="dMin">XAxis minimum.</param>
        /// <param name="dMax">XAxis maximum.</param>
        /// <param name="iSegment">Segment index.</param>
        /// <param name="dXScale">XScale (zoom level).</param>
        /// <param name="iXOffset">X-offset.</param>
        /// <param name="bBehindLineSeries">In order to draw all lines first, draw them after render.</param>
        void DrawStockSeries(Axes.AxisX axisX, double dMin, double dMax, int iSegment, double dXScale, int iXOffset, bool bBehindLineSeries)
        {
            // Both early returns happen before any clip is set, so the surface state is untouched
            // when nothing is drawn.
            if (QAB == null) //Do not allow to draw without surface.
                return;

            int iStockCount = m_viewXY.m_listStockStickSeries.Count;
            if (iStockCount < 1) //Do not bother if there are no series.
                return;

            System.Drawing.RectangleF clipRect;

            // Segment 0 clips to UK and any other segment clips to VK.
            if (iSegment == 0)
                clipRect = (System.Drawing.RectangleF)axisX.UK;
            else
                clipRect = (System.Drawing.RectangleF)axisX.VK;

            // BRC is evaluated once per call and only decides whether segment 0 is narrowed
            // further to the current scale-break segment.
            bool bClipSegment = axisX.BRC(iSegment); //Check that segment number valid.

            //Invariant fill - use white.
            global::A.UC m_grindInvariantCol = QAB.VB(clipRect, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);
            // When no axis layout is set, Layered is assumed, which turns off the per-Y-axis index
            // check and the stack-segment clipping below.
            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            //Draw all stock series.
            foreach (SeriesXY.StockSeries item in m_viewXY.m_listStockStickSeries)
            {
                // A stock series is drawn here only if it is visible, bound to this X axis, has a
                // Y axis, matches the requested behind-line-series pass, and has a nonzero SRB.
                // The behind flag lets the caller draw stock series in two passes.
                if (item.m_bVisible && item.MB == axisX && item.NB != null &&
                    item.m_bBehindLineSeries == bBehindLineSeries && item.SRB != 0)
                {
                    //Test that series has valid yAxisIndex.
                    int iIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(item.NB) : -1;
                    // In Layered layout the index from IndexOf is replaced with 0, so the series
                    // is drawn even when its Y axis is not found in m_listYAxes.
                    if (enumYAxesLayout == YAxesLayout.Layered)
                        iIndex = 0;

                    if (iIndex >= 0)
                    {
                        float top;
                        float height;

                        item.NB.GetGraphSegmentTopAndHeight(out top, out height);
                        System.Drawing.RectangleF clipRectCurrent, clipRect2;
                        clipRectCurrent = clipRect;
                        clipRect2 = clipRect;

                        //Limit to the segment it is rendered in if segmented view.
                        if (iSegment == 0 && bClipSegment && axisX.ZK.A.Count > axisX.WK && 0 <= axisX.WK)
                        {
                            //Limit clipping area to current segment.
                            System.Drawing.RectangleF segRect = axisX.ZK.A[axisX.WK].J;
                            // WK must be a valid index into ZK.A, as checked above. The segment
                            // rectangle is intersected with the axis clip, so it can only shrink
                            // the clip.
                            segRect.Intersect(clipRect2);
                            clipRect2 = segRect;
                        }

                        // KSB and MSB are set to dMin and -1 only for the QGC call and restored
                        // right after it, so the series keeps its own values between frames.
                        double initialX = item.KSB;
                        item.KSB = dMin;
                        int id = item.MSB;
                        item.MSB = -1;
                        RenderingDefinitions.StockSeriesPointCoordinates[] points = item.QGC(dMin, dMax, KS,
                            m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, dMin, 0, 0);
                        item.KSB = initialX;
                        item.MSB = id;

                        if (points != null)
                        {
                            // The up and down stick and fill colors are read once per series
                            // before the point loop. Candle bodies take their colors from these
                            // copies and not from the fills as they change.
                            System.Drawing.Color colorCloseAboveOpenLine = item.m_colorStickUp;
                            System.Drawing.Color colorCloseBelowOpenLine = item.m_colorStickDown;
                            System.Drawing.Color colorCloseAboveOpenCurrent = item.m_fillUp.m_color;
                            System.Drawing.Color colorCloseBelowOpenCurrent = item.m_fillDown.m_color;
                            System.Drawing.Color colorCloseAboveOpenCurrentGradient = item.m_fillUp.m_colorGradient;
                            System.Drawing.Color colorCloseBelowOpenCurrentGradient = item.m_fillDown.m_colorGradient;

                            // One LineStyle is reused for every stick and tick of this series,
                            // with its color and width changed per point. It is disposed after the
                            // loop.
                            LineStyle lineStyle = new LineStyle((IChartNode)null);

                            //Clip range inside stack segment if required.
                            if (item.m_bLimitYToStackSegment && (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented))
                            {
                                // With stack-segment limiting in Stacked or Segmented layout, the
                                // clip is cut vertically to this Y axis's top and height within
                                // the segment-narrowed rectangle. Otherwise the whole segment
                                // rectangle is used.
                                clipRectCurrent = new System.Drawing.RectangleF(clipRect2.Left, top, clipRect2.Width, height);
                                clipRectCurrent.Intersect(clipRect2);
                                QAB.YB(clipRectCurrent);
                            }
                            else
                            {
                                QAB.YB(clipRect2);
                            }

                            global::A.UC fillGridstroke = null;
                            if (item.BLB != null)
                            {
                                // The PMD result depends only on the series, the range and the Y
                                // segment, so it is built once and rendered again before each
                                // stick.
                                fillGridstroke = PMD(item, dMin, dMax, top, height);
                            }

                            for (int i = 0; i < points.Length; ++i)
                            {
                                RenderingDefinitions.StockSeriesPointCoordinates p = points[i];

                                // Each point gets the up or down stick color from its
                                // CloseAboveOpen flag. The width is taken from m_iStickWidth.
                                lineStyle.m_color = points[i].CloseAboveOpen ? colorCloseAboveOpenLine : colorCloseBelowOpenLine;
                                lineStyle.m_fWidth = item.m_iStickWidth;

                                // The vertical stick runs from the High point to the Low point,
                                // and it is drawn for every style.
                                global::A.UC gridStroke = QAB.SB(new RenderingDefinitions.PointFloat[] { p.High, p.Low },
                                    true, lineStyle, false);

                                if (fillGridstroke != null)
                                {
                                    QAB.KB();
                                    QAB.IB(m_grindInvariantCol);
                                    //Render fill.
                                    QAB.MB(fillGridstroke);
                                    QAB.LB();
                                }

                                QAB.HB(gridStroke, true);

                                // The two candle styles fill the Range rectangle. Any other style
                                // draws two short horizontal ticks instead.
                                if (item.m_style == StockStyle.CandleStick || item.m_style == StockStyle.OptimizedCandleStick)
                                {
                                    RenderingDefinitions.PointFloat origin = new RenderingDefinitions.PointFloat(0.5f, 0.5f);
                                    Fill fillClose = points[i].CloseAboveOpen ? item.m_fillUp : item.m_fillDown;
                                    System.Drawing.Color orgCol = fillClose.m_color;
                                    System.Drawing.Color orgColGradient = fillClose.m_colorGradient;
                                    fillClose.m_color = (points[i].CloseAboveOpen ? colorCloseAboveOpenCurrent : colorCloseBelowOpenCurrent);
                                    fillClose.m_colorGradient = (points[i].CloseAboveOpen ? colorCloseAboveOpenCurrentGradient : colorCloseBelowOpenCurrentGradient);
                                    // CandleStick draws the body with the series border.
                                    // OptimizedCandleStick uses BorderType.None with width 0, so
                                    // only the fill is drawn.
                                    if (item.m_style == StockStyle.CandleStick)
                                        ZMD(p.Range, origin, fillClose, false, (System.Drawing.RectangleF)m_viewXY.BDC, 0, item.m_border.m_style, item.m_border.m_fWidth, item.m_border.m_color1, item.m_border.m_color2);
                                    else
                                        ZMD(p.Range, origin, fillClose, false, (System.Drawing.RectangleF)m_viewXY.BDC, 0, BorderType.None, 0, item.m_border.m_color1, item.m_border.m_color2);
                                    //Restore original filling.
                                    fillClose.m_color = orgCol;
                                    fillClose.m_colorGradient = orgColGradient;
                                }
                                else
                                {
                                    if (points[i].CloseAboveOpen)
                                    {
                                        // For an up point, the left tick is at Range.Bottom and
                                        // the right tick at Range.Top, both meeting the stick X.
                                        // With Range 10..20 wide, Top 40, Bottom 60 and Low.X 15,
                                        // the ticks are (10,60)-(15,60) and (15,40)-(20,40). A
                                        // reversed X axis swaps the outer ends to 20 and 10.
                                        RenderingDefinitions.PointFloat p11 = new RenderingDefinitions.PointFloat(p.Range.Left, p.Range.Bottom);
                                        if (axisX.m_bReversed)
                                            p11.X = p.Range.Right;
                                        RenderingDefinitions.PointFloat p12 = new RenderingDefinitions.PointFloat(p.Low.X, p.Range.Bottom);
                                        gridStroke = QAB.SB(new RenderingDefinitions.PointFloat[] { p11, p12 }, true, lineStyle, false);
                                        QAB.HB(gridStroke, true);

                                        RenderingDefinitions.PointFloat p21 = new RenderingDefinitions.PointFloat(p.Low.X, p.Range.Top);
                                        RenderingDefinitions.PointFloat p22 = new RenderingDefinitions.PointFloat(p.Range.Right, p.Range.Top);
                                        if (axisX.m_bReversed)
                                            p22.X = p.Range.Left;
                                        gridStroke = QAB.SB(new RenderingDefinitions.PointFloat[] { p21, p22 }, true, lineStyle, false);
                                        QAB.HB(gridStroke, true);
                                    }
                                    else
                                    {
                                        // For a down point, the sides are mirrored: the left tick
                                        // is at Range.Top and the right tick at Range.Bottom. A
                                        // reversed X axis again swaps the outer ends.
                                        RenderingDefinitions.PointFloat p13 = new RenderingDefinitions.PointFloat(p.Range.Left, p.Range.Top);
                                        if (axisX.m_bReversed)
                                            p13.X = p.Range.Right;
                                        RenderingDefinitions.PointFloat p14 = new RenderingDefinitions.PointFloat(p.High.X, p.Range.Top);
                                        gridStroke = QAB.SB(new RenderingDefinitions.PointFloat[] { p13, p14 }, true, lineStyle, false);
                                        QAB.HB(gridStroke, true);

                                        RenderingDefinitions.PointFloat p23 = new RenderingDefinitions.PointFloat(p.Low.X, p.Range.Bottom);
                                        RenderingDefinitions.PointFloat p24 = new RenderingDefinitions.PointFloat(p.Range.Right, p.Range.Bottom);
                                        if (axisX.m_bReversed)
                                            p24.X = p.Range.Left;
                                        gridStroke = QAB.SB(new RenderingDefinitions.PointFloat[] { p23, p24 }, true, lineStyle, false);
                                        QAB.HB(gridStroke, true);
                                    }
                                }
                            }

                            lineStyle.Dispose();
                        }

                        // XLD and KEC(false) run for every series that passed the axis check, even
                        // when QGC returned no points.
                        XLD(axisX.m_dMinimum, axisX.m_dMaximum, item, 0);
                        item.KEC(false);
                    }
                }
            }
        }

        /// <summary>
        /// Draw line and point series.
        /// </summary>
        /// <param name="axisX">XAxis</param>
        /// <param name="dMin">XAxis minimum</param>
        /// <param name="dMax">XAxis maximum</param>
        /// <param name="iSegment">Segment index</param>
        /// <param name="dXScale">XScale (zoom level)</param>
        /// <param name="iXOffset">X-offset</param>
        void DrawPointLineSeries(Axes.AxisX axisX, double dMin, double dMax, int iSegment, double dXScale, int iXOffset)
        {
            if (QAB == null) //Do not allow to draw without surface.
                return;

            // Only the line series bound to this X axis are walked. Visibility and axis indices
            // are still checked for each item.
            System.Collections.Generic.IList<SeriesXY.PointLineSeriesBase> m_listPointLineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);

            // Here the white brush spans the current clip from XB, not the axis rectangle used by
            // the stock drawing.
            System.Drawing.RectangleF bckRect = QAB.XB();
            //Invariant fill - use white.
            global::A.UC m_grindInvariantCol = QAB.VB(bckRect, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);
            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            System.Drawing.RectangleF clipRect = (System.Drawing.RectangleF)axisX.UK;

            foreach (SeriesXY.PointLineSeriesBase item in m_listPointLineSeries)
            {
                // Invisible series, series with a negative X or Y axis index, and series with YLB
                // set are skipped before any sorting or validation.
                if (!item.m_bVisible || item.m_iAssignXAxisIndex < 0 || item.m_iAssignYAxisIndex < 0 || item.YLB)
                    continue;

                //Make sure series has sorted data for rendering and checkVisibleBounds.
                if (!(item.FWD(m_viewXY)))
                    item.XDC(m_viewXY);

                // If ZRE or ASE fails, a ChartException is thrown in the middle of the loop, so
                // series later in the list are not drawn in this call.
                if (!m_viewXY.ZRE(item))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(35785), false);
                if (!m_viewXY.ASE(item))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(35917), false);

                if (item.MB == null)
                    continue;

                //Get y axis paried with point line series.
                Axes.AxisY axisY = item.NB;
                if (axisY == null)
                    continue;

                System.Drawing.RectangleF clipRectCurrent = clipRect;

                float top;
                float height;
                axisY.GetGraphSegmentTopAndHeight(out top, out height);

                // Stack-segment limiting only takes effect in Stacked or Segmented layout. It
                // keeps the horizontal span of BDC, takes the vertical span from this Y axis's
                // segment, and intersects the result with the axis clip.
                if (item.m_bLimitYToStackSegment)
                {
                    if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                    {
                        System.Drawing.RectangleF r = new System.Drawing.RectangleF((float)m_viewXY.BDC.Left, top, (float)m_viewXY.BDC.Width, height);
                        r.Intersect(clipRect);
                        clipRectCurrent = r;
                    }
                }

                if (iSegment == 0)
                {
                    // The current scale-break segment narrows the clip only for segment 0 and only
                    // when WK is a valid index into ZK.A.
                    int axisBreaks = axisX.ZK.A.Count;
                    if (axisBreaks > axisX.WK && 0 <= axisX.WK)
                    {
                        //Limit clipping area to current segment.
                        global::A.FI segment = axisX.ZK.A[axisX.WK];
                        System.Drawing.RectangleF segRect = segment.J;

                        //Expand only if not on last segment.
                        if (item.m_bContinuousOverScaleBreak && 0 <= segment.I)
                        {
                            // For a continuous line the segment is widened by the next gap so the
                            // line can reach across the break. With X = 100, width 200 and gap 10,
                            // the width becomes 210, and a reversed axis also moves X to 90.
                            float gapSize = axisX.LL[segment.I].m_fGap;
                            segRect.Width += gapSize;
                            if (axisX.m_bReversed)
                                segRect.X -= gapSize;
                        }

                        segRect.Intersect(clipRectCurrent);
                        clipRectCurrent = segRect;
                    }
                }

                // After the intersections the clip can have no width. In that case nothing of this
                // series, including its error bars, is drawn.
                if (clipRectCurrent.Width <= 0)
                    continue;

                QAB.YB(clipRectCurrent);

                global::A.UC fillGridstroke = null;
                if (item.BLB != null)
                {
                    fillGridstroke = PMD(item, dMin, dMax, top, height);
                }

                // Error bars are only considered for PointLineSeries and FreeformPointLineSeries,
                // and only when their settings show X or Y error.
                bool bErrorBarsEnabled = false;
                SeriesXY.PointLineSeries pls = null;
                SeriesXY.FreeformPointLineSeries fpls = null;

                if (item is SeriesXY.PointLineSeries)
                {
                    pls = item as SeriesXY.PointLineSeries;
                    bErrorBarsEnabled = pls.m_errorBarSettings.m_bShowXError || pls.m_errorBarSettings.m_bShowYError;
                }
                else if (item is SeriesXY.FreeformPointLineSeries)
                {
                    fpls = item as SeriesXY.FreeformPointLineSeries;
                    bErrorBarsEnabled = fpls.m_errorBarSettings.m_bShowXError || fpls.m_errorBarSettings.m_bShowYError;
                }

                //Draw error bars.
                if (bErrorBarsEnabled && item.DJB > 0)
                {
                    // Error bars are drawn before the line and the points, with the optional fill
                    // rendered first and QAB.KB called afterwards when a fill was used.
                    var errorBars = BuildErrorBars(item, dMin, dMax, 0, dMin, 0);

                    if (fillGridstroke != null)
                    {
                        QAB.KB();
                        QAB.IB(m_grindInvariantCol);
                        //Render fill.
                        QAB.MB(fillGridstroke);
                        QAB.LB();
                    }

                    QAB.HB(errorBars);

                    if (fillGridstroke != null)
                        QAB.KB();
                }

                //Draw line.
                if (item.m_bLineVisible && item.DJB > 0)
                {
                    // The clip is set again because the error-bar drawing came after the first
                    // QAB.YB call.
                    QAB.YB(clipRectCurrent);

                    bool bClipSegment = axisX.BRC(iSegment); //Check that segment number valid.

                    //Overwrite x-range and offset temporarily. Back original values later.
                    double backupX = item.IMB;
                    // IMB and NLB, plus QOB for freeform series, are overwritten so PGC works from
                    // dMin. They are written back inside the loop below, only when bClipSegment is
                    // false.
                    int backupSeries = item.NLB;
                    int backupX2 = 0;
                    if (fpls != null)
                    {
                        backupX2 = fpls.QOB;
                        fpls.QOB = 0;
                    }
                    item.NLB = -1;
                    item.IMB = dMin;

                    //Find out if line is dashed or something and in segmented view we should not connect the dashed line between 2 segments.
                    bool lineHasComplexLinePattern = item.UUD();

                    //Split line series using data source index if requested.
                    int iSplit = 0;
                    // Split mode 1 is only requested for segment 0 when BMB is empty. Otherwise
                    // PGC gets 0.
                    if (iSegment == 0 && item.BMB.Count == 0)
                        iSplit = 1;

                    System.Collections.Generic.List<int[]> indexRange = null;
                    // PGC returns several polylines, with their index ranges in indexRange, and
                    // each polyline is stroked separately.
                    System.Collections.Generic.List<RenderingDefinitions.PointFloat[]> points = item.PGC(dMin, dMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iSegment, dXScale, iSplit, 0, false, out indexRange, true);

                    // When PGC returns null, the loop moves straight to the next series, so
                    // neither points nor XLD are drawn for this one.
                    if (points == null)
                        continue;

                    //Render with display list.
                    for (int i = 0; i < points.Count; ++i)
                    {
                        RenderingDefinitions.PointFloat[] pTemp = points[i];

                        // A polyline with fewer than two points cannot be stroked and is skipped.
                        if (pTemp == null || pTemp.Length < 2)
                            continue;

                        float lineWidthBackup = item.m_lineStyle.m_fWidth;

                        // In the GDI path, the width is capped so dense data does not overdraw:
                        // the smaller of VLB - ULB and XLB - WLB is divided by half the point
                        // count. For example, 300 over 600 points gives 1. The result never
                        // exceeds the original width and is never below 0.05.
                        bool useGDILine = m_renderOptions != null && m_renderOptions.m_renderOptionsViewXY != null && !m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression;
                        if (useGDILine && m_bTriggerGDIRender && 0 < pTemp.Length) //Tweak a bit, because line join mitering now works better.
                        {
                            //Set max point width so that line does not go over points.
                            float maxWidth = item.VLB - item.ULB;
                            if (item.XLB - item.WLB < maxWidth)
                                maxWidth = item.XLB - item.WLB;
                            item.m_lineStyle.m_fWidth = maxWidth / (pTemp.Length / 2.0f);

                            if (lineWidthBackup < item.m_lineStyle.m_fWidth)
                                item.m_lineStyle.m_fWidth = lineWidthBackup;

                            //Clamp min width.
                            if (item.m_lineStyle.m_fWidth < 0.05f)
                                item.m_lineStyle.m_fWidth = 0.05f;
                        }

                        if (fillGridstroke != null)
                        {
                            QAB.KB();
                            QAB.IB(m_grindInvariantCol);
                            //Render fill.
                            QAB.MB(fillGridstroke);
                            QAB.LB();
                        }

                        // The width set for this polyline is used by SB. The backup is written
                        // back after the stroke is drawn, and the stroke is disposed right away.
                        global::A.UC gridStroke = QAB.SB(pTemp, lineHasComplexLinePattern, item.m_lineStyle, true);

                        if (gridStroke != null)
                        {
                            QAB.HB(gridStroke, true);
                            item.m_lineStyle.m_fWidth = lineWidthBackup;
                            gridStroke.Dispose();
                        }

                        //Restore x-range and data source index.
                        if (!bClipSegment)
                        {
                            item.IMB = backupX;
                            item.NLB = backupSeries;

                            if (fpls != null)
                                fpls.QOB = backupX2;
                        }
                    }
                }

                //Draw points.
                if (item.m_bPointsVisible && item.DJB > 0)
                {
                    // The clip is set again before the points, since the line loop may have run
                    // QAB calls in between.
                    QAB.YB(clipRectCurrent);

                    //Overwrite values temporary.
                    double backupX2 = item.MLB;
                    // MLB and QLB are set to dMin and -1 for the QGC call and restored after
                    // drawing. For freeform series, SOB is set to 0 and is not restored here.
                    int backupSeriesIndex = item.QLB;
                    item.MLB = dMin;
                    item.QLB = -1;

                    if (item is SeriesXY.FreeformPointLineSeries)
                        (item as SeriesXY.FreeformPointLineSeries).SOB = 0;

                    int[] dataSrcIndex = null;
                    // QGC also returns the data-source index of each point. That index list is
                    // passed to BC together with WGC when the series is a UG, so points can be
                    // colored per source point.
                    RenderingDefinitions.PointFloat[] points = item.QGC(dMin, dMax, KS,
                        m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, dMin, 1, item.MMB, out dataSrcIndex);

                    if (fillGridstroke != null)
                    {
                        QAB.KB();
                        QAB.IB(m_grindInvariantCol);
                        //Render fill.
                        QAB.MB(fillGridstroke);
                        QAB.LB();
                    }

                    QAB.HB(QAB.BC(points, ExtensionsClass.TC(item.m_pointStyle), item is global::A.UG ? (item as global::A.UG).WGC : default(RenderingDefinitions.PointColoringTarget), dataSrcIndex), true);

                    //Restore values.
                    item.QLB = backupSeriesIndex;
                    item.MLB = backupX2;
                }

                // After all parts of the series are drawn, XLD runs with the visible range, QAB.KB
                // is called, and the stats record dMin as the visible X minimum.
                XLD(dMin, dMax, item, 0);

                QAB.KB();
                item.m_stat.VisibleXMin = dMin;
            }
        }

        /// <summary>
        /// Build error bar immediate mode commands.
        /// </summary>
        /// <param name="series">Point line series.</param>
        /// <param name="dMin">XAxis minimum.</param>
        /// <param name="dMax">XAxis maximum.</param>
        /// <param name="iSegment">Segment index.</param>
        /// <param name="dXScale">XScale (zoom level).</param>
        /// <param name="iXOffset">X-offset.</param>
        /// <returns>Immediate mode commands.</returns>
        System.Collections.Generic.List<global::A.UC> BuildErrorBars(SeriesXY.PointLineSeriesBase series, double dMin, double dMax, int iSegment, double dXScale, int iXOffset)
        {
            // An empty list is returned when the series is neither supported type, has no
            // settings, is not in ErrorPoints mode, or shows no error in either direction.
            System.Collections.Generic.List<global::A.UC> errorBars = new System.Collections.Generic.List<global::A.UC>();

            if (series is SeriesXY.PointLineSeries || series is SeriesXY.FreeformPointLineSeries)
            {
                SeriesXY.PointLineSeries pls = series as SeriesXY.PointLineSeries;
                SeriesXY.FreeformPointLineSeries fpls = series as SeriesXY.FreeformPointLineSeries;
                Views.ViewXY.ErrorBarSettings errorBarSettings = null;

                System.Collections.Generic.List<global::A.UC> listtempXError = new System.Collections.Generic.List<global::A.UC>();
                System.Collections.Generic.List<global::A.UC> listtempYError = new System.Collections.Generic.List<global::A.UC>();
                bool bPointsTypeErrorPoints = false;

                if (pls != null)
                {
                    errorBarSettings = pls.m_errorBarSettings;
                    bPointsTypeErrorPoints = pls.m_pointsType == Arction.Wpf.SemibindableCharting.Views.ViewXY.PointsType.ErrorPoints;
                }
                else if (fpls != null)
                {
                    errorBarSettings = fpls.m_errorBarSettings;
                    bPointsTypeErrorPoints = fpls.m_pointsType == Arction.Wpf.SemibindableCharting.Views.ViewXY.PointsType.ErrorPoints;
                }

                if (errorBarSettings != null)
                {
                    if (bPointsTypeErrorPoints)
                    {
                        //Draw error bars.
                        if (errorBarSettings.m_bShowXError || errorBarSettings.m_bShowYError)
                        {
                            int iEndLength = errorBarSettings.m_iEndLength;

                            SeriesErrorPoint[] points = null;

                            if (pls != null)
                            {
                                // BRB, DRB and CRB are set to 0, -1 and dMin only for the XGC call
                                // and then restored. For freeform series, only UOB is reset and
                                // restored.
                                int segmentIndexBackup = pls.BRB;
                                int rangeIndexBackup = pls.DRB;
                                double rangeOffsetBackup = pls.CRB;

                                pls.BRB = 0;
                                pls.DRB = -1;
                                pls.CRB = dMin;
                                points = pls.XGC(dMin, dMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iSegment, dXScale, iXOffset);

                                pls.BRB = segmentIndexBackup;
                                pls.DRB = rangeIndexBackup;
                                pls.CRB = rangeOffsetBackup;
                            }
                            else
                            {
                                int rangeOffsetBackup = fpls.UOB;
                                fpls.UOB = 0;
                                points = fpls.XGC(dMin, dMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iSegment, dXScale, iXOffset);

                                fpls.UOB = rangeOffsetBackup;
                            }

                            // A null result from XGC is treated as zero points, so no arrays are
                            // built and the list stays empty.
                            int count = 0;
                            if (points != null)
                                count = points.Length;

                            if (errorBarSettings.m_bShowXError && 0 < count)
                            {
                                // Each point takes six entries: entries 0-1 are the bar, 2-3 the
                                // cap at the minus end, and 4-5 the cap at the plus end. With fx =
                                // 100, minus 10, plus 20, thickness 4 and end length 6, the bar
                                // runs from 92 to 118 and the caps are at x = 90 and x = 120, from
                                // fy - 3 to fy + 3.
                                RenderingDefinitions.PointFloat[] listX = new RenderingDefinitions.PointFloat[count * 6];

                                float xThickness = errorBarSettings.m_iXThickness / 2.0f;

                                for (int i = 0; i < count; ++i)
                                {
                                    //Start and end of error bar (X).
                                    float fx = (float)points[i].X;
                                    float fy = (float)points[i].Y;

                                    listX[i * 6].X = (float)(fx - points[i].ErrorXMinus + xThickness);
                                    listX[i * 6].Y = fy;

                                    listX[i * 6 + 1].X = (float)(fx + points[i].ErrorXPlus - xThickness);
                                    listX[i * 6 + 1].Y = fy;

                                    //Horizontal end marker.
                                    listX[i * 6 + 2].X = (float)(fx - points[i].ErrorXMinus);
                                    // iEndLength / 2 is integer division, so an odd length such as
                                    // 7 gives caps from fy - 3 to fy + 4.
                                    listX[i * 6 + 2].Y = fy - iEndLength / 2;

                                    listX[i * 6 + 3].X = (float)(fx - points[i].ErrorXMinus);
                                    listX[i * 6 + 3].Y = listX[i * 6 + 2].Y + iEndLength;

                                    listX[i * 6 + 4].X = (float)(fx + points[i].ErrorXPlus);
                                    listX[i * 6 + 4].Y = listX[i * 6 + 2].Y;

                                    listX[i * 6 + 5].X = (float)(fx + points[i].ErrorXPlus);
                                    listX[i * 6 + 5].Y = listX[i * 6 + 3].Y;
                                }

                                //Draw error line.
                                LineStyle lsErrorBar = new LineStyle((IChartNode)null);
                                lsErrorBar.m_fWidth = errorBarSettings.m_iXThickness;
                                lsErrorBar.m_color = errorBarSettings.m_colorX;

                                // A highlighted series blends its X error color toward UR in Blink
                                // mode, which also increments IS, or toward DefaultColors.K
                                // otherwise. The series settings themselves are not changed.
                                if (series.IsHighlighted())
                                {
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        ++IS;
                                        lsErrorBar.m_color = lsErrorBar.m_color.CalculateGradient(UR, 50);
                                    }
                                    else
                                    {
                                        lsErrorBar.m_color = lsErrorBar.m_color.CalculateGradient(DefaultColors.K, 50);
                                    }
                                }

                                listtempXError.Add(QAB.SB(listX, true, lsErrorBar, true));
                                lsErrorBar.Dispose();
                            }

                            if (errorBarSettings.m_bShowYError && points != null && 0 < count)
                            {
                                RenderingDefinitions.PointFloat[] listY = new RenderingDefinitions.PointFloat[count * 6];

                                float yThickness = errorBarSettings.m_iYThickness / 2.0f;
                                // On a reversed Y axis the half thickness is negated, so the bar
                                // is still shortened toward the point. For example, with fy = 200,
                                // plus 15, minus 5 and thickness 4 on a normal axis, the bar runs
                                // from 213 to 197 and the caps are at 215 and 195.
                                if (series.NB.m_bReversed)
                                    yThickness = -yThickness;

                                for (int i = 0; i < count; ++i)
                                {
                                    //Start and end of error bar (Y).
                                    float fx = (float)points[i].X;
                                    float fy = (float)points[i].Y;

                                    listY[i * 6].X = fx;
                                    listY[i * 6].Y = (float)(fy + points[i].ErrorYPlus - yThickness);

                                    listY[i * 6 + 1].X = fx;
                                    listY[i * 6 + 1].Y = (float)(fy - points[i].ErrorYMinus + yThickness);

                                    //Horizontal end marker.
                                    listY[i * 6 + 2].X = fx - iEndLength / 2;
                                    // The Y caps are horizontal, centred on fx with the same
                                    // integer half-length rule as the X caps. They sit at the full
                                    // plus and minus ends, past the shortened bar.
                                    listY[i * 6 + 2].Y = (float)(fy + points[i].ErrorYPlus);

                                    listY[i * 6 + 3].X = listY[i * 6 + 2].X + iEndLength;
                                    listY[i * 6 + 3].Y = (float)(fy + points[i].ErrorYPlus);

                                    listY[i * 6 + 4].X = listY[i * 6 + 2].X;
                                    listY[i * 6 + 4].Y = (float)(fy - points[i].ErrorYMinus);

                                    listY[i * 6 + 5].X = listY[i * 6 + 3].X;
                                    listY[i * 6 + 5].Y = (float)(fy - points[i].ErrorYMinus);
                                }

                                //Draw error line.
                                LineStyle lsErrorBar = new LineStyle((IChartNode)null);
                                lsErrorBar.m_fWidth = errorBarSettings.m_iYThickness;
                                lsErrorBar.m_color = errorBarSettings.m_colorY;

                                if (series.IsHighlighted())
                                {
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        ++IS;
                                        lsErrorBar.m_color = lsErrorBar.m_color.CalculateGradient(UR, 50);
                                    }
                                    else
                                    {
                                        lsErrorBar.m_color = lsErrorBar.m_color.CalculateGradient(DefaultColors.K, 50);
                                    }
                                }

                                listtempYError.Add(QAB.SB(listY, true, lsErrorBar, true));
                                lsErrorBar.Dispose();
                            }
                        }
                    }
                }

                // All X error strokes come before all Y error strokes in the returned list, so Y
                // bars are drawn over X bars when the list is rendered in order.
                errorBars.AddRange(listtempXError);
                errorBars.AddRange(listtempYError);
            }

            return errorBars;
        }
    }
}
