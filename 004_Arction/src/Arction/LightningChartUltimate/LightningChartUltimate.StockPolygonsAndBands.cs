/*
 * Draws the XY view's stock series, constant lines and bands for one render pass, as part of the
 * chart control class. DrawTracingStockSeriesPoints either rebuilds or shifts the cached geometry
 * of one part of a stock series (iStockSeriesType 0 is the main part, 1 the volume part) and
 * stores the result back into the series' lists. DrawStockSeriesPoints draws what those lists
 * hold, with per-range fills and mouse-over highlight. DrawPolySeriesGraphics and
 * DrawBandsAndTitles take a draw mode from A.EC and draw only items whose m_bIsBehind matches it
 * (true with A.EC.A, false with A.EC.B), so each must run once per mode to draw every item. Colors
 * written into shared Fill objects for drawing are restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;

using LCException = Arction.LightningChartUltimate.ChartException;

namespace Arction.LightningChartUltimate
{
#pragma warning disable 1591
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
        /// <summary>
        /// Decides between a full rebuild through series.GRB and a shift of the existing cached
        /// objects by fTranslate pixels. A rebuild happens when the UFB flag for this part is set,
        /// when the part's cached lists are empty, or when the X axis has TI set and series.XIB
        /// lies below the last data point's axis value. Either way each list ends up holding at
        /// most one entry, taken from m_rd.XH/WH and series.HYC/IYC. newMin is stored in series.NCB
        /// at the end, and the next call measures its shift from that value.
        /// </summary>
        private void DrawTracingStockSeriesPoints(
           StockSeries series,
           double oldMin, double newMin,
           int iStockSeriesType,
           double dDataMax)
        {

            // SetSubNodeOwners gets one chance to fill CB and DB; if either is still null, the
            // method returns without touching any cache.
            if (series.CB == null || series.DB == null)
            {
                series.SetSubNodeOwners(m_viewXY);
            }

            if (series.CB == null || series.DB == null)
                return;

            bool bPan = false;
            float fTranslate = 0;
            // UFB holds one flag per part, indexed by iStockSeriesType; a set flag forces a
            // rebuild and is cleared once the rebuild starts.
            bool bRefreshFull = series.UFB[iStockSeriesType];
            bool bForceComplete = false;
            if (iStockSeriesType == 0)         //0 main series  1 volume series
            {

                // && binds tighter than ||, so the NIB test only applies together with BJB and the
                // OptimizedCandleStick style; empty MIB and LIB alone are enough to force a
                // rebuild.
                if (series.MIB.Count + series.LIB.Count < 1 ||
                   series.BJB &&
                   series.m_style == StockStyle.OptimizedCandleStick && series.NIB.Count < 1)
                {
                    bRefreshFull = true;
                }
            }
            else
            {
                // Same emptiness test for the volume part, using PIB, OIB and QIB.
                if ((series.PIB.Count + series.OIB.Count) < 1 ||
                    series.BJB && series.m_style == StockStyle.OptimizedCandleStick && series.QIB.Count < 1)
                {
                    bRefreshFull = true;
                }
            }

            AxisX xAxis = series.CB;
            // Stays -1 unless TI is set and FIB is at least 1; FIB - 1 is used as the index of the
            // last data point.
            double xFullMaxVal = -1;
            if (xAxis.TI && series.FIB > 0)
            {
                xFullMaxVal = xAxis.DateTimeToAxisValue(series.m_aDataPoints[(series.FIB - 1)].Date);

                //recalculation
                if (series.XIB < xFullMaxVal)
                {
                    // Example: the last point maps to 100 and XIB is 90, so the rebuild is forced
                    // and covers data only up to 90 instead of the dDataMax passed in.
                    bForceComplete = true;
                    dDataMax = series.XIB;
                }
            }

            // WZ is true when the mouse is over the series with a category other than None and
            // highlight not Off, or when ZZ is set; in the regular style DrawStockSeriesPoints
            // overwrites it per point.
            series.WZ = (series.m_bMouseOver && series.C != MouseOverTargetCategory.None && series.m_mouseHighlight != MouseOverHighlight.Off) || series.ZZ;

            if (bRefreshFull || bForceComplete)
            {
                // CJB records the data maximum this rebuild used, after any replacement by XIB
                // above.
                series.CJB = dDataMax;
                series.UFB[iStockSeriesType] = false;

                // iMultiplier and dOffset reach GRB as zero for both parts.
                int iMultiplier = 0;
                double dSeriesMax = 0;
                if (iStockSeriesType == 0)        //Main
                {
                    iMultiplier = 0;
                    dSeriesMax = series.XIB;
                }
                else if (iStockSeriesType == 1)    //volume
                {
                    iMultiplier = 0;
                    dSeriesMax = series.YIB;
                }
                double dOffset = 0;

                // GRB builds the point coordinates from the old and new minimum, QM, both view
                // margins, the part index and dDataMax; it may return null.
                StockSeriesPointCoordinates[] points = series.GRB(oldMin, newMin, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iStockSeriesType, dDataMax, iMultiplier, dOffset);

                double dCompareMax = 0;
                if (iStockSeriesType == 0)
                    dCompareMax = series.XIB;
                else
                    dCompareMax = series.YIB;

                // A shift is computed only when the axis has TI set, scrolls in Scrolling mode and
                // dSeriesMax is not double.MinValue.
                if (xAxis.TI && dSeriesMax != double.MinValue && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (bForceComplete)
                    {
                        // In a forced rebuild the shift is the pixel distance from the previous
                        // minimum NCB to newMin; if NCB maps to pixel 120 and newMin to 100,
                        // fTranslate is 20.
                        fTranslate = xAxis.ValueToCoord(series.NCB) - xAxis.ValueToCoord(newMin);
                    }
                    else
                    {
                        fTranslate = xAxis.ValueToCoord(dSeriesMax) - xAxis.ValueToCoord(dCompareMax);
                    }
                }

                // BYC takes the array by ref and is skipped when GRB returned null.
                if (points != null)
                    series.BYC(iStockSeriesType, ref points);
            }
            else if (xAxis.TI)
            {
                // No rebuild but a TI axis: this is a pan. In Scrolling mode the shift from NCB to
                // newMin is passed through JIC and its result is used; in other modes fTranslate
                // stays 0, yet bPan is still set.
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    fTranslate = xAxis.ValueToCoord(series.NCB) - xAxis.ValueToCoord(newMin);
                    fTranslate = JIC(series, fTranslate);
                }
                // bPan is only set on this path, so the XH/HYC branch below runs only when no
                // rebuild happened in this call.
                bPan = true;
            }

            // Each of these receives one result; a null result leaves its list empty after the
            // Clear calls below.
            A.U llLows = null;
            A.U llHighs = null;
            A.U llHighsOptimized = null;
            StockSeriesPointCoordinates[] spcScalingSections = null;
            if (iStockSeriesType == 0)
            {

                // In Scrolling mode a pan applies XH and HYC to the existing content, while a
                // rebuild goes through WH and IYC.
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)         //Scrolling
                {
                    if (bPan)
                    {
                        llLows = m_rd.XH(series.LIB, fTranslate);
                        llHighs = m_rd.XH(series.MIB, fTranslate);
                        llHighsOptimized = m_rd.XH(series.NIB, fTranslate);
                        spcScalingSections = series.HYC(series.RIB, fTranslate);
                    }
                    else
                    {

                        // After a rebuild, the shift is dropped to 0 when the previous minimum NCB
                        // lies above newMin. NCB still holds the earlier value here because it is
                        // only overwritten at the end.
                        if (series.NCB > newMin)
                            fTranslate = 0;

                        llLows = m_rd.WH(series.LIB, fTranslate);
                        llHighs = m_rd.WH(series.MIB, fTranslate);
                        llHighsOptimized = m_rd.WH(series.NIB, fTranslate);
                        spcScalingSections = series.IYC(series.RIB, fTranslate);
                    }
                    // GYC receives the same shift once the four lists have been processed.
                    series.GYC(fTranslate);
                }
                else
                {
                    // Both shift computations above require Scrolling mode, so fTranslate is 0
                    // here, and IYC gets no shift either.
                    llLows = m_rd.WH(series.LIB);
                    llHighs = m_rd.WH(series.MIB);
                    llHighsOptimized = m_rd.WH(series.NIB);
                    spcScalingSections = series.IYC(series.RIB, fTranslate);
                }

                // The lists are cleared only after the calls above have read them, then refilled
                // with at most one entry each; DrawStockSeriesPoints reads only index 0.
                series.LIB.Clear();
                series.MIB.Clear();
                series.NIB.Clear();
                series.RIB.Clear();

                if (llLows != null)
                    series.LIB.Add(llLows);

                if (llHighs != null)
                    series.MIB.Add(llHighs);

                if (llHighsOptimized != null)
                    series.NIB.Add(llHighsOptimized);
                if (spcScalingSections != null)
                    series.RIB.Add(spcScalingSections);

            }
            else
            {
                // The volume part has no separate pan branch: WH and IYC take fTranslate whether
                // bPan is set or not.
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {

                    llLows = m_rd.WH(series.OIB, fTranslate);
                    llHighs = m_rd.WH(series.PIB, fTranslate);
                    llHighsOptimized = m_rd.WH(series.QIB, fTranslate);
                    series.GYC(fTranslate);
                    spcScalingSections = series.IYC(series.SIB, fTranslate);
                }
                else
                {
                    llLows = m_rd.WH(series.OIB);
                    llHighs = m_rd.WH(series.PIB);
                    llHighsOptimized = m_rd.WH(series.QIB);
                    spcScalingSections = series.IYC(series.SIB, fTranslate);
                }

                series.OIB.Clear();
                series.PIB.Clear();
                series.QIB.Clear();
                series.SIB.Clear();

                if (llLows != null)
                    series.OIB.Add(llLows);

                if (llHighs != null)
                    series.PIB.Add(llHighs);

                if (llHighsOptimized != null)
                    series.QIB.Add(llHighsOptimized);
                if (spcScalingSections != null)
                    series.SIB.Add(spcScalingSections);

            }
            // Stored last so that the next call measures its shift from this view minimum.
            series.NCB = newMin;

        }

        /// <summary>
        /// Draws one part of a stock series from the cached lists inside iPlotRect. Entry 0 of the
        /// low and high lists is drawn first. With BJB set, the optimized form follows: one filled
        /// range per entry for OptimizedLines, or the NIB/QIB object for OptimizedCandleStick.
        /// Otherwise every range of RIB/SIB is drawn with its own width from DJB and its own colors
        /// from GJB, HJB, IJB and JJB. Fill colors are swapped in before each JGC call and put back
        /// after it.
        /// </summary>
        private void DrawStockSeriesPoints(int iStockSeriesType, StockSeries series, RectangleF iPlotRect)
        {
            // iPlotRect goes to m_rd.UF before anything is drawn; the other methods here call UF
            // with the rectangle each item is limited to.
            m_rd.UF(iPlotRect);

            if (iStockSeriesType == 0)
            {
                if (0 < series.LIB.Count)
                {
                    m_rd.YH(series.LIB[0]);
                }
                if (0 < series.MIB.Count)
                {
                    m_rd.YH(series.MIB[0]);
                }
            }
            else
            {
                if (0 < series.OIB.Count)
                {
                    m_rd.YH(series.OIB[0]);
                }
                if (0 < series.PIB.Count)
                {
                    m_rd.YH(series.PIB[0]);
                }
            }

            if (series.BJB)
            {

                // OptimizedLines uses one color pair per direction, TIB/UIB for close above open
                // and VIB/WIB otherwise, instead of per-point arrays.
                if (series.m_style == StockStyle.OptimizedLines)
                {
                    StockSeriesPointCoordinates[] spcArr = null;

                    if (iStockSeriesType == 0 && 0 < series.RIB.Count)
                        spcArr = series.RIB[0];
                    else if (iStockSeriesType == 1 && 0 < series.SIB.Count)
                        spcArr = series.SIB[0];

                    // A missing array ends the whole method, because nothing is drawn after this
                    // style branch.
                    if (spcArr == null) return;
                    int iSpcLength = spcArr.Length;

                    for (int i = 0; i < iSpcLength; ++i)
                    {
                        StockSeriesPointCoordinates spc = spcArr[i];

                        // The same point (0.5, 0.5) is passed to JGC for every range.
                        PointFloat fP = new PointFloat(0.5f, 0.5f);
                        Fill fill = (spc.CloseAboveOpen) ? series.m_fillUp : series.m_fillDown;
                        Color orColor1 = fill.m_color;
                        Color orColor2 = fill.m_colorGradient;

                        // The series' up or down Fill object itself is overwritten, so the
                        // original colors saved just above must be written back after drawing.
                        fill.m_color = (spc.CloseAboveOpen) ? series.TIB : series.VIB;
                        fill.m_colorGradient = (spc.CloseAboveOpen) ? series.UIB : series.WIB;
                        // The last argument is true only when HCB is set.
                        JGC(spc.Range, fP, fill, true, iPlotRect, 0, series.m_border.Style,
                            series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.HCB != null);

                        fill.m_color = orColor1;
                        fill.m_colorGradient = orColor2;


                    }
                }
                else if (series.m_style == StockStyle.OptimizedCandleStick)
                {
                    if (iStockSeriesType == 0)
                    {
                        if (0 < series.NIB.Count)
                            m_rd.YH(series.NIB[0]);
                    }
                    else
                    {
                        if (0 < series.QIB.Count)
                            m_rd.YH(series.QIB[0]);
                    }

                }
            }
            else
            {     //Regular StockSeries
                // DJB, GJB, HJB, IJB and JJB are indexed with the same i as spcArr, so each must
                // hold at least as many entries as the array.
                StockSeriesPointCoordinates[] spcArr = null;

                if (iStockSeriesType == 0 && 0 < series.RIB.Count)
                    spcArr = series.RIB[0];
                else if (iStockSeriesType == 1 && 0 < series.SIB.Count)
                    spcArr = series.SIB[0];

                if (spcArr == null) return;
                int iSpcLength = spcArr.Length;

                for (int i = 0; i < iSpcLength; ++i)
                {
                    StockSeriesPointCoordinates spc = spcArr[i];

                    PointFloat fP = new PointFloat(0.5f, 0.5f);
                    Fill fill = (spc.CloseAboveOpen) ? series.m_fillUp : series.m_fillDown;
                    Color orColor1 = fill.m_color;
                    Color orColor2 = fill.m_colorGradient;
                    RectangleF rangeInfo = spcArr[i].Range;
                    // Re-centers the range on its own middle with width DJB[i]; X 100, Width 10
                    // and DJB[i] 6 give center 105, X 102 and Width 6.
                    rangeInfo.X = rangeInfo.X + rangeInfo.Width / 2f - series.DJB[i] / 2f;
                    rangeInfo.Width = (float)series.DJB[i];

                    if (spc.CloseAboveOpen)
                    {
                        // The per-point colors are stored as ARGB integers and converted here.
                        fill.m_color = Color.FromArgb(series.GJB[i]);
                        fill.m_colorGradient = Color.FromArgb(series.HJB[i]);
                    }
                    else
                    {
                        fill.m_color = Color.FromArgb(series.IJB[i]);
                        fill.m_colorGradient = Color.FromArgb(series.JJB[i]);
                    }

                    // Blink mixes the fill 50 percent toward ZL and increments OM; Simple mixes it
                    // toward SimpleHighlightGradient; any other mode, or no mouse category and no
                    // ZZ, sets WZ false. WZ ends up with the value from the last range drawn.
                    if (series.C != MouseOverTargetCategory.None || series.ZZ)
                    {
                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            series.WZ = true;
                            OM++;
                            fill.m_color = ChartTools.CalcGradient(fill.m_color, ZL, 50.0);
                            fill.m_colorGradient = ChartTools.CalcGradient(fill.m_colorGradient, ZL, 50.0);
                        }
                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            series.WZ = true;
                            fill.m_color = ChartTools.CalcGradient(fill.m_color, DefaultColors.SimpleHighlightGradient, 50.0);
                            fill.m_colorGradient = ChartTools.CalcGradient(fill.m_colorGradient, DefaultColors.SimpleHighlightGradient, 50.0);
                        }
                        else
                        {
                            series.WZ = false;
                        }
                    }
                    else
                    {
                        series.WZ = false;
                    }

                    JGC(rangeInfo, fP, fill, true, iPlotRect, 0, series.m_border.Style,
                        series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.HCB != null);

                    // Restoring after each range keeps m_fillUp and m_fillDown at their own colors
                    // for the next range and for any other user.
                    fill.m_color = orColor1;
                    fill.m_colorGradient = orColor2;

                }
            }
        }

        /// <summary>
        /// Loops over every Y axis and, for each, over every constant line, drawing the lines bound
        /// to that Y axis and to defaultXAxis in this draw mode. Each line's geometry is cached in
        /// cl.XAB and rebuilt when XAB is null, which happens whenever a highlight or a category
        /// change is active. The renderer's antialiasing state is saved first and restored at the
        /// end.
        /// </summary>
        private void DrawPolySeriesGraphics(
            AxisX defaultXAxis, 
            A.EC yAxisDrawMode, 
            Rectangle viewRect)
        {
            // Saved because FF is set per line below; restored after the loops.
            bool bAntialiasSts = m_rd.EC;

            float seg = 0, segHeight = 0;
            float fVal1Coord = 0;
            bool bDisposed = false;

            // Layered is used when the view has no axis layout object.
            Arction.LightningChartUltimate.YAxesLayout enumYAxesLayout = Arction.LightningChartUltimate.YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (AxisY axisY in m_viewXY.m_listYAxes)
            {
                // seg and segHeight for this axis are used both to map line values and to bound
                // the drawing area.
                axisY.GetGraphSegmentTopAndHeight(out seg, out segHeight);

                foreach (ConstantLine cl in m_viewXY.m_listConstantLineSeries)
                {
                    if (cl.A == null || cl.B == null)
                    {
                        cl.SetSubNodeOwners(m_viewXY);
                    }
                    // A line failing BJD or CJD throws ChartException with
                    // InvalidAxisIndexForSeries, which ends the whole draw. These checks run again
                    // for every Y axis iteration.
                    if (m_viewXY.BJD(cl) == false)
                        throw new LCException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(23845), DateTime.Now);
                    if (m_viewXY.CJD(cl) == false)
                        throw new LCException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(23975), DateTime.Now);

                    if (cl.DB == axisY && cl.CB == defaultXAxis)
                    {
                        bool bContinue = false;
                        // Behind lines are drawn in pass A, front lines in pass B; other
                        // combinations are skipped.
                        if (cl.m_bIsBehind == true && yAxisDrawMode == A.EC.A)
                            bContinue = true;
                        else if (cl.m_bIsBehind == false && yAxisDrawMode == A.EC.B)
                            bContinue = true;

                        // AVC reports through bDisposed, and a true value skips drawing.
                        cl.AVC(ref bDisposed);
                        if (bContinue && cl.m_bVisible && bDisposed == false)
                        {
                            // The cached geometry is dropped when the line is highlighted, when C
                            // differs from F, or when ZZ is set, forcing a rebuild below.
                            if ((cl.C != MouseOverTargetCategory.None && cl.m_mouseHighlight != MouseOverHighlight.Off) || (cl.C != cl.F || cl.ZZ == true))
                            {
                                cl.XAB = null;
                            }

                            // Antialiasing is on for this line only when its style asks for
                            // Normal.
                            m_rd.FF(cl.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                            {
                                if (cl.XAB == null)
                                {
                                    // BWB maps the line value to a vertical coordinate within this
                                    // axis's segment.
                                    fVal1Coord =
                                        axisY.BWB(cl.m_dValue, seg, segHeight);

                                    // Blink and Simple add 2 to the width and mix the color 50
                                    // percent toward ZL or SimpleHighlightGradient; any other mode
                                    // mixes the line color with itself and adds no width.
                                    if (cl.C != MouseOverTargetCategory.None || cl.ZZ == true)
                                    {
                                        Color highlightColor = DefaultColors.SimpleHighlightGradient;
                                        float lineWidth = 0;
                                        if (cl.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            cl.WZ = true;
                                            highlightColor = ZL;
                                            OM++;
                                            lineWidth = 2;
                                        }
                                        else if (cl.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            cl.WZ = true;
                                            highlightColor = DefaultColors.SimpleHighlightGradient;
                                            lineWidth = 2;
                                        }
                                        else
                                        {
                                            highlightColor = cl.m_lineStyle.m_color;
                                            cl.WZ = false;
                                        }

                                        // A separate LineStyle is built so that highlighting never
                                        // changes cl.m_lineStyle.
                                        LineStyle highLightLineStyle = new LineStyle((IChartNode)null);
                                        highLightLineStyle.m_fWidth = cl.m_lineStyle.m_fWidth + lineWidth;
                                        highLightLineStyle.m_enumPattern = cl.m_lineStyle.m_enumPattern;
                                        highLightLineStyle.m_iPatternScale = cl.m_lineStyle.m_iPatternScale;
                                        highLightLineStyle.m_enumJointMitering = cl.m_lineStyle.m_enumJointMitering;
                                        highLightLineStyle.m_color = cl.m_lineStyle.m_color;
                                        highLightLineStyle.m_color =
                                            ChartTools.CalcGradient(highLightLineStyle.m_color, highlightColor, 50.0);
                                        highLightLineStyle.m_enumAntiAliasing = cl.m_lineStyle.m_enumAntiAliasing;

                                        // The line runs from minus its width to QM plus its width,
                                        // so its ends reach past both edges; width 2 and QM 800
                                        // give x from -2 to 802.
                                        cl.XAB = m_rd.BG(
                                            new PointFloat[] { new PointFloat(-cl.m_lineStyle.m_fWidth, fVal1Coord), new PointFloat(QM + cl.m_lineStyle.m_fWidth, fVal1Coord) }, false,
                                            highLightLineStyle, true, false);
                                    }
                                    else
                                    {
                                        cl.WZ = false;
                                        cl.XAB = m_rd.BG(
                                            new PointFloat[] { new PointFloat(-cl.m_lineStyle.m_fWidth, fVal1Coord), new PointFloat(QM + cl.m_lineStyle.m_fWidth, fVal1Coord) }, false,
                                            cl.m_lineStyle, true, false);
                                    }

                                    // DFB spans the area between the margins and is centered on
                                    // the line; fVal1Coord 200 and width 3 give top (int)198.5 =
                                    // 198 and height 3.
                                    cl.DFB = new Rectangle(m_viewXY.m_iMarginLeft, (int)(fVal1Coord - cl.m_lineStyle.m_fWidth / 2.0f), QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, (int)(cl.m_lineStyle.m_fWidth));
                                }

                                // Limiting to the stack segment takes effect only for Stacked or
                                // Segmented layouts; the segment band is intersected with viewRect
                                // first.
                                if (cl.m_bLimitYToStackSegment && (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented))
                                {
                                    RectangleF newRect = new RectangleF(viewRect.Left, seg, viewRect.Width, segHeight);
                                    newRect.Intersect(viewRect);
                                    m_rd.UF(newRect);
                                }
                                else
                                {
                                    m_rd.UF(viewRect);
                                }

                                // With HCB set, the stencil is cleared through m_rd.SD with YN, WF
                                // gets SP, and the result of AFC goes to XF before drawing; YF
                                // after YH closes that state for each line.
                                if (cl.HCB != null)
                                {
                                    m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
                                    m_rd.WF(SP);
                                    A.U llTmpShader = AFC(cl, defaultXAxis.m_dMinimum, defaultXAxis.m_dMaximum, seg, segHeight);
                                    m_rd.XF(llTmpShader);
                                }

                                m_rd.YH(cl.XAB);

                                if (cl.HCB != null)
                                {
                                    m_rd.YF();
                                }
                            }

                        }
                    }
                }
            }

            // Restores the antialiasing state saved at the start.
            m_rd.FF(bAntialiasSts);

        }

        /// <summary>
        /// Filters each band through owner setup, index checks that throw, visibility, the
        /// defaultXAxis binding, the minVal..maxVal overlap and the AVC disposal report. Y-bound
        /// bands span the width between the margins at their axis's segment coordinates. X-bound
        /// bands span the height of ZOB between their mapped X coordinates. seriesIdx selects
        /// whether the X band's rectangle is stored in QEB or REB and is passed to UIC. Highlight
        /// colors written into band.m_fill are restored on every path that reaches drawing.
        /// </summary>
        private void DrawBandsAndTitles(AxisX defaultXAxis, A.EC yAxisDrawMode,
            double minVal,
            double maxVal,
            int seriesIdx, Rectangle viewRect)
        {
            bool bDisposed = false;

            float seg = 0, segHeight = 0;
            float fVal1Coord = 0, fVal2Coord = 0;

            Arction.LightningChartUltimate.YAxesLayout enumYAxesLayout = Arction.LightningChartUltimate.YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;


            foreach (Band band in m_viewXY.m_listBands)
            {
                // Begin and end may be given in either order; bandMin and bandMax feed the overlap
                // test below.
                double bandMin = Math.Min(band.m_dValueBegin, band.m_dValueEnd);
                double bandMax = Math.Max(band.m_dValueBegin, band.m_dValueEnd);
                // The null test applies only to the axis matching the binding, so a Y-bound band
                // with a null CB is still drawn.
                if ((band.CB == null && band.m_enumBinding == AxisBinding.XAxis) || (band.DB == null && band.m_enumBinding == AxisBinding.YAxis)) //either sX or sY is null
                {
                    band.SetSubNodeOwners(m_viewXY);
                }
                if ((band.CB == null && band.m_enumBinding == AxisBinding.XAxis) || (band.DB == null && band.m_enumBinding == AxisBinding.YAxis)) //either sX or sY is null
                    continue;

                //Check positioning index conformity
                if (band.m_enumBinding == AxisBinding.XAxis && m_viewXY.BJD(band) == false)
                    throw new LCException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(24105), DateTime.Now);

                // An X-bound band failing BJD or a Y-bound band failing CJD throws ChartException,
                // ending the draw for all remaining bands.
                if (band.m_enumBinding == AxisBinding.YAxis && m_viewXY.CJD(band) == false)
                    throw new LCException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(24164), DateTime.Now);

                if ((band.CB == null && band.m_enumBinding == AxisBinding.XAxis) || (band.DB == null && band.m_enumBinding == AxisBinding.YAxis))
                    continue;

                if (band.m_bVisible == false)
                    continue;

                //if series belongs to overview (axis binding is different from overview's m_defaultXAxis), continue
                if (band.CB != defaultXAxis && band.m_enumBinding == AxisBinding.XAxis)
                    continue;

                if (bDisposed)
                    continue;

                //Check continuity
                if (band.m_enumBinding == AxisBinding.XAxis && bandMax < minVal)
                    continue;
                // Example with minVal 10 and maxVal 20: a band 25..30 is skipped, while a band
                // 18..25 is kept because it overlaps.
                if (band.m_enumBinding == AxisBinding.XAxis && bandMin > maxVal)
                    continue;

                band.AVC(ref bDisposed);
                if (bDisposed)
                    continue;

                {
                    // X-bound bands use the passed viewRect, and Y-bound bands use m_viewXY.ZOB.
                    Rectangle newViewRect;
                    if (band.m_enumBinding == AxisBinding.XAxis)
                    {
                        newViewRect = viewRect;
                    }
                    else
                    {
                        newViewRect = m_viewXY.ZOB;
                    }



                    AxisY tmpAxisY = band.DB;

                    bool bHasAxisY = tmpAxisY != null;

                    if (bHasAxisY)
                    {
                        // Segment limiting applies only in Stacked or Segmented layouts; the
                        // rectangle is ZOB's left and width with the segment's top and height,
                        // intersected with newViewRect.
                        if (band.m_bLimitYToStackSegment)
                        {
                            tmpAxisY.GetGraphSegmentTopAndHeight(out seg, out segHeight);
                            if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                            {
                                var rect = new RectangleF(m_viewXY.ZOB.Left, seg, m_viewXY.ZOB.Width, segHeight);
                                rect.Intersect(newViewRect);
                                m_rd.UF(rect);
                            }
                            else
                            {

                                m_rd.UF(newViewRect);
                            }
                        }
                        else
                        {
                            m_rd.UF(newViewRect);
                        }
                    }
                    else
                    {
                        m_rd.UF(newViewRect);
                    }

                    // Saved because highlighting writes into the band's own fill. The final
                    // restore is bypassed by the continue statements below, so each of those
                    // restores the colors itself.
                    Color orColor = band.m_fill.m_color;
                    Color orColor2 = band.m_fill.m_colorGradient;
                    Color orColor3 = band.m_fill.m_bitmapFill.m_imageTintColor;

                    // Highlight mixes at 40 percent here, not the 50 percent used for stock points
                    // and constant lines; Blink also increments OM.
                    if (band.C != MouseOverTargetCategory.None || band.ZZ == true)
                    {
                        if (band.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            band.WZ = true;
                            band.m_fill.m_color = ChartTools.CalcGradient(band.m_fill.m_color, ZL, 40.0);
                            band.m_fill.m_colorGradient = ChartTools.CalcGradient(band.m_fill.m_colorGradient, ZL, 40.0);
                            band.m_fill.m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(band.m_fill.m_bitmapFill.m_imageTintColor, ZL, 40.0);
                            OM++;
                        }
                        else if (band.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            band.WZ = true;
                            band.m_fill.m_color = ChartTools.CalcGradient(band.m_fill.m_color, DefaultColors.SimpleHighlightGradient, 40.0);
                            band.m_fill.m_colorGradient = ChartTools.CalcGradient(band.m_fill.m_colorGradient, DefaultColors.SimpleHighlightGradient, 40.0);
                            band.m_fill.m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(band.m_fill.m_bitmapFill.m_imageTintColor, DefaultColors.SimpleHighlightGradient, 40.0);
                        }
                        else
                        {
                            band.WZ = false;
                        }

                    }
                    else
                    {
                        band.WZ = false;
                    }

                    if (band.m_enumBinding == AxisBinding.YAxis)
                    {
                        bool bHorizontalPosDraw = false;
                        if (band.m_bIsBehind == true && yAxisDrawMode == A.EC.A)
                            bHorizontalPosDraw = true;
                        else if (band.m_bIsBehind == false && yAxisDrawMode == A.EC.B)
                            bHorizontalPosDraw = true;

                        if (bHorizontalPosDraw)
                        {
                            // The segment is read again here, whether or not
                            // m_bLimitYToStackSegment is set.
                            band.DB.GetGraphSegmentTopAndHeight(out seg, out segHeight);
                            var v1 = band.DB.BWB(band.m_dValueBegin, seg, segHeight);
                            var v2 = band.DB.BWB(band.m_dValueEnd, seg, segHeight);
                            // The two mapped values are ordered so that fVal1Coord holds the
                            // smaller coordinate.
                            if (v1 > v2)
                            {
                                fVal2Coord = v1;
                                fVal1Coord = v2;
                            }
                            else
                            {
                                fVal1Coord = v1;
                                fVal2Coord = v2;
                            }

                            // Border width truncated to an integer plus 1; 2.7 gives 3.
                            float wLimitF = (int)band.m_fBorderWidth + 1.0f;


                            // The draw rectangle reaches wLimitF past both margins; margins 50 and
                            // 30, QM 800 and wLimitF 3 give X 47 and width 726.
                            RectangleF aTemp = new RectangleF(m_viewXY.m_iMarginLeft - wLimitF, fVal1Coord, QM - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft + wLimitF * 2.0F, fVal2Coord - fVal1Coord + 0.5F);

                            // SEB has no border extension and is 2 pixels narrower; it is cut to
                            // ZOB when auto placement is enabled both on the view's locator and on
                            // the title.
                            band.SEB = new RectangleF(
                                m_viewXY.m_iMarginLeft, fVal1Coord, QM - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft - 2, aTemp.Height);

                            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
                                band.SEB.Intersect(m_viewXY.ZOB);

                            List<RectangleF> rectflist = new List<RectangleF>();
                            rectflist.Add(aTemp);

                            List<Fill> fill = new List<Fill>();
                            fill.Add(band.m_fill);

                            bool bUseShader = band.HCB != null;

                            // In shader mode, the band rectangle is drawn in white through BH into
                            // WF, and AFC receives the segment bounds before XF.
                            if (bUseShader)
                            {
                                m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
                                m_rd.WF(m_rd.BH(rectflist.ToArray(), Color.White, Color.White, Direction.None, 0, Color.White));
                                A.U llTmpShader = AFC(band, minVal, maxVal, seg, segHeight);
                                m_rd.XF(llTmpShader);
                            }

                            // TIC draws the rectangle list with the matching fill list, the border
                            // width and the border color.
                            TIC(rectflist, fill, 0, band.m_fBorderWidth, band.m_colorBorder, bUseShader);

                            // A hidden title is passed to m_autoLabelLocator.AGD instead of being
                            // drawn by UIC.
                            if (band.m_title.m_bVisible)
                            {
                                UIC(band, seriesIdx, viewRect);
                            }
                            else
                            {
                                m_viewXY.m_autoLabelLocator.AGD(band.m_title);
                            }

                            if (bUseShader)
                            {
                                m_rd.YF();
                            }

                        }
                    }
                    else if (band.m_enumBinding == AxisBinding.XAxis)//axisXBounded
                    {
                        bool bHorizontalPosDraw = false;
                        if (band.m_bIsBehind == true && yAxisDrawMode == A.EC.A)
                            bHorizontalPosDraw = true;
                        else if (band.m_bIsBehind == false && yAxisDrawMode == A.EC.B)
                            bHorizontalPosDraw = true;

                        if (bHorizontalPosDraw)
                        {
                            // X values are mapped against minVal and maxVal, and the two results
                            // are ordered so that fVal1Coord is the smaller.
                            var v1 = defaultXAxis.BWB(band.m_dValueBegin, minVal, maxVal);
                            var v2 = defaultXAxis.BWB(band.m_dValueEnd, minVal, maxVal);
                            if (v2 > v1)
                            {
                                fVal2Coord = v2;
                                fVal1Coord = v1;
                            }
                            else
                            {
                                fVal1Coord = v2;
                                fVal2Coord = v1;
                            }

                            // A band lying entirely left of the left margin or right of QM minus
                            // the right margin is skipped.
                            if (fVal2Coord < m_viewXY.m_iMarginLeft || fVal1Coord > QM - m_viewXY.m_iMarginRight)
                            {
                                m_viewXY.m_autoLabelLocator.AGD(band.m_title);
                                band.m_fill.m_color = orColor;
                                band.m_fill.m_colorGradient = orColor2;
                                band.m_fill.m_bitmapFill.m_imageTintColor = orColor3;
                                continue;
                            }

                            // The border width is used as is here, not truncated and increased as
                            // for Y bands.
                            float wLimitF = band.m_fBorderWidth;

                            // The vertical extent is ZOB's height plus the border above and below.
                            var renderRect = new RectangleF(fVal1Coord, m_viewXY.ZOB.Top - wLimitF, fVal2Coord - fVal1Coord + 0.5F, m_viewXY.ZOB.Height + wLimitF * 2);

                            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
                            {
                                renderRect.Intersect(viewRect);
                            }

                            // An empty rectangle after intersection means nothing visible, so the
                            // title goes to AGD and the band is skipped.
                            if (renderRect.Width <= 0 || renderRect.Height <= 0)
                            {
                                m_viewXY.m_autoLabelLocator.AGD(band.m_title);

                                band.m_fill.m_color = orColor;
                                band.m_fill.m_colorGradient = orColor2;
                                band.m_fill.m_bitmapFill.m_imageTintColor = orColor3;
                                continue;
                            }

                            // renderRect is rebuilt without the intersection, so that intersection
                            // only decides whether the band is skipped; the full rectangle is what
                            // gets drawn.
                            renderRect = new RectangleF(fVal1Coord, m_viewXY.ZOB.Top - wLimitF, fVal2Coord - fVal1Coord + 0.5F, m_viewXY.ZOB.Height + wLimitF * 2);

                            List<RectangleF> rectflist = new List<RectangleF>();

                            rectflist.Add(renderRect);

                            List<Fill> fill = new List<Fill>();
                            fill.Add(band.m_fill);

                            bool bUseShader = band.HCB != null;
                            if (bUseShader)
                            {
                                m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
                                m_rd.WF(m_rd.BH(rectflist.ToArray(), Color.White, Color.White, Direction.None, 0, Color.White));

                                A.U llTmpShader = AFC(band, minVal, maxVal, m_viewXY.ZOB.Top, m_viewXY.ZOB.Height);
                                m_rd.XF(llTmpShader);
                            }

                            TIC(rectflist, fill, 0, band.m_fBorderWidth, band.m_colorBorder, bUseShader);

                            // The full rectangle is stored before UIC runs and replaced below by
                            // its intersection with viewRect.
                            if (seriesIdx == 0)
                            {
                                band.QEB = renderRect;
                            }
                            else
                            {
                                band.REB = renderRect;
                            }

                            if (band.m_title.m_bVisible)
                            {
                                UIC(band, seriesIdx, viewRect);
                            }
                            else
                            {
                                m_viewXY.m_autoLabelLocator.AGD(band.m_title);
                            }

                            // After title placement, the stored rectangle keeps only the part
                            // inside viewRect.
                            renderRect.Intersect(viewRect);

                            if (seriesIdx == 0)
                            {
                                band.QEB = renderRect;
                            }
                            else
                            {
                                band.REB = renderRect;
                            }

                            if (bUseShader)
                            {
                                m_rd.YF();
                            }
                        }
                    }

                    // Writing the saved colors back keeps the highlight from persisting into the
                    // next frame.
                    band.m_fill.m_color = orColor;
                    band.m_fill.m_colorGradient = orColor2;
                    band.m_fill.m_bitmapFill.m_imageTintColor = orColor3;
                }
            }
        }

    }
}
