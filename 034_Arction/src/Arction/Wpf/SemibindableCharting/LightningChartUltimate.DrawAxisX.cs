/*
 * Draws one X axis of the XY view, along with its labels, grid and extras. Major tick values come
 * from QRC when custom ticks are enabled and from the axis cache otherwise; ERC maps each value to
 * a pixel x. Each tick becomes a two-point segment in pLines, and labels that neither overlap nor
 * leave the view are queued into baseBatchRenderingItems. Minor divisions are then derived.
 * bDrawGrid gates grid strips and minor/major grid lines, bDraw gates the axis band, ticks and
 * scale break, and bDrawTitles gates title and units. When axisPart is given, the horizontal range
 * shrinks to axisPart.J and each QAB clip setup is closed with QAB.NB. The method writes state
 * back to the axis (SJ, RF, BK, PJ) and refills the shared HZ list.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;

    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// dStart and dEnd give the value range shown. fAxisXStart4 and fAxisXWidth fix the axis's
        /// vertical screen position. iSetIndex chooses which cache set supplies the format, title
        /// and tick values. Tick labels are appended to baseBatchRenderingItems. Title and units
        /// items are appended through NMD to topBatchRenderingItems_ToBeDrawnAfterAllAxisXAxisYs.
        /// </summary>
        private void DrawAxisX(
            Axes.AxisX axis,

            int iSetIndex,
            int iDrawArea,
            
            float fAxisXStart4,
            float fAxisXWidth,
            int iAxisIndex,
            double dStart,
            double dEnd,
            bool bDrawMajor,
            bool bMeasureMinor,

            bool bDraw,
            bool bDrawGrid,
            bool bDrawTitles,
            
            ref List<Arction.RenderingDefinitions.BatchTextDrawItem> baseBatchRenderingItems,
            ref List<Arction.RenderingDefinitions.BatchTextDrawItem> topBatchRenderingItems_ToBeDrawnAfterAllAxisXAxisYs,
            ref List<Arction.RenderingDefinitions.BatchTextDrawItem> outerBatchRenderingItems,
            AxisPartPoint axisPart = null)
        {
            // A hidden axis returns before anything is computed, so SJ, RF, PJ and BK keep
            // whatever values earlier calls left on the axis.
            if (!axis.m_bVisible)
            {
                return;
            }

            // Without an axis layout, auto placement counts as Off, and the position-in-percents
            // setting is used.
            AxisLayout axisLayout = m_viewXY.m_axisLayout;
            XAxisAutoPlacement xAxisAutoPlacement = XAxisAutoPlacement.Off;
            if (axisLayout != null)
            {
                xAxisAutoPlacement = axisLayout.m_XAxisAutoPlacement;
            }
            // With placement Off, the y is the start plus a percentage of the width, truncated to
            // int. For example, start 50, width 400 and 25 percent give 50 + 100 = 150. With any
            // auto placement, the y is one pixel above fAxisXStart4.
            float fChartYAxisY = (int)(xAxisAutoPlacement == XAxisAutoPlacement.Off
                                           ? fAxisXStart4 + (float)(axis.m_dPositionInPercents / 100.0 * fAxisXWidth)
                                           : fAxisXStart4 - 1);

            int iMLen = 0;
            int iOLen = 0;
            int l;
            int o;
            string strKind;

            // The label gap is truncated to whole pixels here, but SJ.Height and the title
            // distance use the float value.
            int iLGap = (int)axis.m_fLabelTickGap;


            double[] dMTs = null;
            bool[] bLTs = null;
            double[] dCLs = null;
            int[] iLS = null;
            double dLvls = 0.0;

            // In custom mode QRC returns the tick values and fills bLTs, dCLs, iLS and dLvls
            // through ref. dCLs later sets per-tick lengths, and iLS and bLTs feed the major grid
            // and tick drawing.
            if (axis.m_bCustomTicksEnabled)
            {
                dMTs = axis.QRC(dStart, dEnd, ref bLTs, ref dCLs, ref iLS, bDrawGrid, bDraw, ref dLvls);
            }

            // In custom mode the major tick length is the dLvls from QRC, truncated; otherwise it
            // is the style's line length. It stays 0 without a major tick style.
            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_bCustomTicksEnabled)
                {
                    iMLen = (int) dLvls;
                }
                else
                {
                    iMLen = axis.m_majorTickStyle.m_iLineLength;
                }
            }
            if (axis.m_minorTickStyle != null)
            {
                iOLen = axis.m_minorTickStyle.m_iLineLength;
            }
            int iOffset = 0;
            // iOffset moves everything to the top edge of the axis band. For Top the band lies
            // entirely above fChartYAxisY, for Center it straddles it, and for Bottom the offset
            // stays 0.
            if (axis.m_enumAlignment == AlignmentVertical.Top)
            {
                iOffset = (int)(-axis.m_dAxisThickness);
            }
            else if (axis.m_enumAlignment == AlignmentVertical.Center)
            {
                iOffset = (int)(-axis.m_dAxisThickness / 2);
            }
            // SJ spans the horizontal range KS - QZ - SZ. Its height is the band thickness plus
            // the gap, plus a second gap and DG when labels are visible. It is then raised to at
            // least the major and minor tick lengths. For example, thickness 3, gap 5 and DG 12
            // give 25, unless a tick is longer.
            axis.SJ.X = QZ;
            axis.SJ.Width = KS - QZ - SZ;
            if (axis.m_bLabelsVisible)
            {
                axis.SJ.Height = (int)(axis.m_dAxisThickness + (2 * axis.m_fLabelTickGap) + axis.DG);
            }
            else
            {
                axis.SJ.Height = (int)(axis.m_dAxisThickness + axis.m_fLabelTickGap);
            }
            axis.SJ.Height = Math.Max(axis.SJ.Height, iMLen);
            axis.SJ.Height = Math.Max(axis.SJ.Height, iOLen);


            // By default major ticks hang down from the band top by iMLen. Near makes them end at
            // the band's lower edge, so they rise above it. Center centres them on the band's
            // middle. With no major style iMLen is 0, so the else branch also gives the band top.
            float fStart = fChartYAxisY + iOffset;
            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    fStart = fChartYAxisY - (iMLen / 2) + iOffset + ((int)(axis.m_dAxisThickness / 2));
                }
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    fStart = fChartYAxisY - iMLen + iOffset + ((int)axis.m_dAxisThickness);
                }
            }
            else
            {
                fStart = fChartYAxisY - iMLen + iOffset;
            }
            // The half-pixel shift applies only to major tick endpoints; minor tick endpoints are
            // not shifted.
            fStart += 0.5f;

            // fEnd is the far end of a full-length major tick. Custom per-tick lengths are
            // measured from fStart instead.
            float fEnd = fStart + iMLen;
            float fLabelsPosStart = fChartYAxisY;
            // Near labels sit the gap above the tick start and Far labels the gap below the tick
            // end. Any other setting leaves them on the axis y.
            if (axis.m_enumLabelsPos == Alignment.Near)
            {
                fLabelsPosStart = fStart - iLGap;
            }
            if (axis.m_enumLabelsPos == Alignment.Far)
            {
                fLabelsPosStart = fEnd + iLGap;
            }

            // Minor tick endpoints use the same alignment rules as the major ticks, but with the
            // minor length and without the half-pixel shift.
            float fStartM = fChartYAxisY + iOffset;
            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    fStartM = fChartYAxisY - (iOLen / 2) + iOffset + ((int)(axis.m_dAxisThickness / 2));
                }
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    fStartM = fChartYAxisY - iOLen + iOffset + ((int)axis.m_dAxisThickness);
                }
            }
            float fEndM = fStartM + iOLen;

            int i = 0;

            string strFormat, strTitle;
            Axes.AxisX.Cache cacheSc;
            // Set 0 reads cache F and the tick array at index WK. Other sets read cache H and
            // index XK, and only when that list is non-empty; otherwise dMTs stays null and no
            // ticks are produced. Custom mode keeps the QRC values.
            if (iSetIndex == 0)
            {
                cacheSc = axis.ZK.F;
                if ( !axis.m_bCustomTicksEnabled)
                {
                    dMTs = axis.ZK.A[axis.WK].L;
                }
            }
            else
            {
                cacheSc = axis.ZK.H;
                if ( !axis.m_bCustomTicksEnabled && 0 < axis.ZK.C.Count)
                {
                    dMTs = axis.ZK.C[axis.XK].L;
                }
            }
            strFormat = cacheSc.C;
            strTitle = cacheSc.F;
            // RF is computed before label placement because half of it seeds iLastLabelEdge below.
            axis.RF = axis.YQC(false);



            // Precalculation for Log mode.
            bool isLog = (axis.m_scaleType == ScaleType.Logarithmic);

            // xWPosLeft and xWPosRight bound both the ERC mapping and the label, grid and strip
            // clipping.
            int iViewWidth = KS - QZ - SZ;
            float xWPosLeft = QZ;
            float xWPosRight = KS - SZ;
            if (axisPart != null)
            {
                // With an axis part, the left bound becomes the part's left edge. The right bound
                // becomes the smaller of the view's right bound and the part's right edge plus
                // half a pixel, truncated to int, and the width is recomputed from the two.
                xWPosLeft = (int) axisPart.J.Left;
                xWPosRight = (int) (xWPosRight < axisPart.J.Right ? xWPosRight : (axisPart.J.Right) + 0.5f);
                iViewWidth = (int)(xWPosRight - xWPosLeft);
            }

            int iMTsLength2 = 0;
            if (dMTs != null) iMTsLength2 = dMTs.Length;


            // pLines holds a start point and an end point for every tick value, whether or not a
            // label is printed for it.
            int iStop = iMTsLength2 * 2; // 2 for x and y in each item.

            Arction.RenderingDefinitions.PointFloat[] pLines = new Arction.RenderingDefinitions.PointFloat[iStop];
            Arction.RenderingDefinitions.PointFloat xy = new Arction.RenderingDefinitions.PointFloat();


            // LSE must run before the font is dereferenced on the next line, because the label
            // font may not have been created yet.
            if (axis.m_labelsFont.m_fontWinforms == null)
            {
                axis.m_labelsFont.LSE();
            }

            // Labels are measured and queued with a copy of the label font at 90 percent of its
            // size.
            System.Drawing.Font fontWinforms = new Font(axis.m_labelsFont.m_fontWinforms.FontFamily, axis.m_labelsFont.m_fontWinforms.Size * 0.9F, axis.m_labelsFont.m_fontWinforms.Style);
            System.Drawing.Color m_labelsFontColor = axis.m_labelsFontColor;

            RectangleF rectFTitle = RectangleF.Empty;
            double dValue;
            float fTickPos;
            int iSMLen = 0;
            //Test area characters
            int iTestArea = 0;
            int iPossibleWantedascii = 0;

            if (strFormat != cacheSc.C)
            {
                strFormat = cacheSc.C;
            }
            if (strTitle != cacheSc.F)
            {
                strTitle = cacheSc.F;
            }
            // DID returns the label skip interval. It also sets iTestArea and
            // iPossibleWantedascii, whose ratio is used below to estimate each label's pixel
            // width.
            int skip = DID(axis, dStart, dEnd, strFormat, strTitle, dMTs, iMTsLength2, fontWinforms, TV, ref iTestArea, ref iPossibleWantedascii);



            // The edge starts half of RF before the left of the view, or half of RF past the right
            // (KS, or the part's right edge) when reversed. This lets the first label pass the
            // overlap test.
            int iLastLabelEdge = -(axis.RF / 2);
            if (axis.m_bReversed)
            {
                if (axisPart != null)
                {
                    iLastLabelEdge = (int)(axisPart.J.Right + (axis.RF / 2));
                }
                else
                {
                    iLastLabelEdge = KS + (axis.RF / 2);
                }
            }

            // bNoSkips holds only in custom-tick mode with division reduction off, and then every
            // in-range label is printed.
            bool bNoSkips = (axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction);

            // We need something simple just to see if label shapes overlap.
            int iMinLabelSpacing = 4;



            // mt comes from the selected cache. Log bounds are computed only for a logarithmic
            // scale and stay 0 otherwise; both are passed to ERC for every tick.
            double mt = cacheSc.I;
            double logMinimum = 0;
            double logMaximum = 0;
            if (axis.m_scaleType == ScaleType.Logarithmic)
            {
                logMinimum = axis.ZLC(dStart);
                logMaximum = axis.ZLC(dEnd);
            }


            int i_dStart_perKind = 0;
            for (i_dStart_perKind = 0; i_dStart_perKind < iMTsLength2; i_dStart_perKind++)
            { // Count labels.
                dValue = dMTs[i_dStart_perKind];

                {
                    // Ticks.
                    fTickPos = (float)(axis.ERC(dStart, logMinimum, logMaximum, dValue, mt, iViewWidth, xWPosLeft, xWPosRight));
                    // The rounded x serves both as the tick's x and as the label centre that the
                    // overlap tests use.
                    l = MathRoutines.RoundToInt(fTickPos);
                    pLines[i].X = l;
                    pLines[i].Y = fStart;
                    pLines[i + 1].X = l;

                    // In custom mode a tick with length dCLs[k] ends at fStart + dCLs[k]. For
                    // example, iMLen 10 and dCLs[k] 6 give fEnd - 4.
                    if (axis.m_bCustomTicksEnabled && dCLs.Length > 0)
                    {
                        pLines[i + 1].Y = fEnd - (iMLen - (float)dCLs[i_dStart_perKind]);
                    }
                    else
                    {
                        pLines[i + 1].Y = fEnd;
                    }

                    iSMLen++;


                    // Labels are considered only inside [dStart, dEnd]. Tick segments are still
                    // stored for values outside that range.
                    if (bDraw && axis.m_bLabelsVisible && dStart <= dValue && dValue <= dEnd)
                    {
                        // A non-empty IMC result wins; FormatAxisValue is the fallback.
                        strKind = axis.IMC(dValue); // Do custom formatting locally.
                        if (string.IsNullOrEmpty(strKind))
                        {
                            strKind = axis.FormatAxisValue(dValue, strTitle, strFormat);
                        }

                        if (!string.IsNullOrEmpty(strKind))
                        {
                            // The label width o is the character count times iPossibleWantedascii
                            // divided by iTestArea. For example, 5 characters with 70 over 10 give
                            // 35 pixels. An empty label or a non-positive iTestArea gives 0, and
                            // then the label is dropped.
                            if (0 < iTestArea)
                            {
                                o = (int)(((float)(strKind.Length) * (float)(iPossibleWantedascii)) / (float)(iTestArea));
                            }
                            else
                            {
                                o = 0;
                            }
                        }
                        else
                        {
                            o = 0;
                        }



                        if (o > 0)
                        {



                            int iHalfsize = o / 2;

                            bool bPrint = false;
                            // In custom-tick mode the first tick always prints. Later ticks print
                            // only if their left edge, minus 4 pixels of spacing, clears the last
                            // printed edge with one pixel of slack; in reversed mode the right
                            // edge is mirrored.
                            if (axis.m_bCustomTicksEnabled)
                            { // Custom ticks mode.
                                if (bNoSkips || i_dStart_perKind == 0)
                                {
                                    bPrint = true;
                                }
                                // Positive mode.
                                else if (!axis.m_bReversed)
                                {
                                    // Example: the last label ended at 120 and this one has l 140
                                    // and half-width 20. Then 119 < 116 fails and it is skipped,
                                    // while l 150 gives 119 < 126 and prints.
                                    if (iLastLabelEdge - 1 < l - iHalfsize - iMinLabelSpacing)
                                    {
                                        bPrint = true;
                                    }
                                }
                                else if (l + iHalfsize + iMinLabelSpacing < iLastLabelEdge + 1)
                                { // Negative mode.
                                    bPrint = true;
                                }
                                // The edge moves only when a label is accepted: to the label's
                                // right edge normally, or to its left edge when reversed.
                                if (bPrint)
                                {
                                    // Positive mode.
                                    if (axis.m_bReversed)
                                    {
                                        iLastLabelEdge = l - iHalfsize;
                                    }
                                    else
                                    {
                                        iLastLabelEdge = l + iHalfsize;
                                    }
                                }
                            }
                            else if (bNoSkips || i_dStart_perKind % skip == 0 || (i_dStart_perKind == iMTsLength2 - 1 && skip == 1))
                            { // All other modes.
                                // Without custom ticks, only ticks whose index is a multiple of
                                // skip are candidates. With skip 1 the last index is also let
                                // through. For example, skip 3 tries indices 0, 3, 6. Each
                                // candidate must also pass the overlap test, which here has no
                                // one-pixel slack.
                                if (bNoSkips)
                                {
                                    bPrint = true;
                                    // Positive mode.
                                    if (axis.m_bReversed)
                                    {
                                        iLastLabelEdge = l - iHalfsize;
                                    }
                                    else
                                    {
                                        iLastLabelEdge = l + iHalfsize;
                                    }
                                }
                                else if (axis.m_bReversed)
                                { // Negative mode.
                                    // Reversed axes place labels from right to left, so the new
                                    // label's right edge plus spacing must lie left of the
                                    // previous left edge.
                                    if (l + iHalfsize + iMinLabelSpacing < iLastLabelEdge)
                                    {
                                        bPrint = true;
                                        iLastLabelEdge = l - iHalfsize;
                                    }
                                }
                                else if (iLastLabelEdge < (l - iHalfsize - iMinLabelSpacing)) 
                                {
                                    bPrint = true;
                                    iLastLabelEdge = l + iHalfsize;
                                }
                            }

                            // Accepted labels outside the clip window (with a one-pixel margin)
                            // are not queued, though the last edge has already moved past them.
                            if (bPrint && (xWPosLeft <= l + 1) && (l - 1 <= xWPosRight))
                            {
                                xy.X = l;
                                // Labels are centred horizontally on the tick. Vertically they are
                                // anchored at the rounded label position, with the alignment taken
                                // from m_enumLabelsPos.
                                xy.Y = MathRoutines.RoundToInt(fLabelsPosStart);

                                if (axis.m_bLabelsVisible)
                                {
                                    baseBatchRenderingItems.Add(new BatchTextDrawItem
                                                                      (
                                                                      axis.m_majorTickStyle,
                                                                      axis.m_title,
                                                                      strKind,
                                                                      xy, fontWinforms, m_labelsFontColor,
                                                                      Arction.RenderingDefinitions.Alignment.Center,
                                                                      axis.m_enumLabelsPos,
                                                                      axis.m_dLabelsAngle,
                                                                      ref rectFTitle
                                                                      ));
                                }
                            }
                        }
                    }
                }
                // i indexes pLines, which holds two points per tick, so it advances by 2 for every
                // tick, skipped or not.
                i += 2;
            } // Count labels ends.

            // Collect minor divs.
            Arction.RenderingDefinitions.PointFloat[] pLinesMinorTemp = null;
            // Minor divisions are built only if a minor grid or minor ticks are visible and at
            // least one major tick exists. Otherwise pLinesMinorTemp stays null.
            if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
            {
                if (0 < iMTsLength2)
                {
                    // The log scale derives minor positions from the major pixel positions in
                    // pLines and the log base. The linear scale uses KKD, which takes the values
                    // and the mapping inputs.
                    if (isLog)
                    {
                        pLinesMinorTemp = LKD(pLines, dMTs, true, axis.m_iMinorDivCount, (float)fStartM, (float)fEndM, xWPosLeft, xWPosRight, axis.m_bReversed, axis.m_dLogBase, axis);
                    }
                    else
                    {
                        pLinesMinorTemp = KKD(dMTs, axis, dStart, dEnd, mt, iViewWidth, fStartM, fEndM, xWPosLeft, xWPosRight);
                    }
                }
            }

            int i_pLinesLength = pLines.Length;




            // Axis grids.
            if (axisLayout != null && iAxisIndex == axisLayout.m_iXGridAxisIndex)
            {
                // Grid strips are built only for the axis whose index matches the layout's grid
                // axis index, and only when the layout asks for X or Both strips.
                if (bDrawGrid)
                {
                    // Calculate grid strips.
                    if (axisLayout.m_axisGridStrips == XYAxisGridStrips.Both ||
                        axisLayout.m_axisGridStrips == XYAxisGridStrips.X)
                    {
                        // Custom.
                        if (axis.m_bCustomTicksEnabled)
                        {
                            int iLen2 = axis.AG.Count;
                            // Custom ticks are taken in pairs (0,1), (2,3) and so on, and each
                            // pair forms one strip. With fewer than two custom ticks, HZ is
                            // neither cleared nor refilled here.
                            if (1 < iLen2)
                            {
                                HZ.Clear();
                                for (int t = 0; t < iLen2; t++) // Two values to a grid strip: start & end.
                                {
                                    // A.
                                    Axes.CustomAxisTick CTA = axis.AG[t];
                                    float fValueA = (float)(axis.ERC(dStart, axis.ZLC(dStart), axis.ZLC(dEnd), CTA.m_dValue, mt, iViewWidth, xWPosLeft, xWPosRight));
                                    int iValueA = MathRoutines.RoundToInt(fValueA);
                                    // This inner increment and the loop's own increment move t by
                                    // 2 per strip. An odd last tick has no partner and yields no
                                    // strip.
                                    t++;
                                    if (t < iLen2)
                                    {
                                        // B.
                                        Axes.CustomAxisTick CTB = axis.AG[t];
                                        float fValueB = (float)(axis.ERC(dStart, axis.ZLC(dStart), axis.ZLC(dEnd), CTB.m_dValue, mt, iViewWidth, xWPosLeft, xWPosRight));
                                        int iValueB = MathRoutines.RoundToInt(fValueB);

                                        float fSX = 0;
                                        float fSW = 0;

                                        bool bm_rectFGridsItemExists = false;

                                        // If both values pass dMTs.BC, the strip spans the two
                                        // ticks. If only A passes, the strip runs from A to the
                                        // position of m_dMaximum. If only B passes, it runs from
                                        // the position of m_dMinimum to B. If neither passes, no
                                        // strip is added.
                                        if (dMTs.BC(CTA.m_dValue) && dMTs.BC(CTB.m_dValue))
                                        {
                                            fSX = iValueA;
                                            fSW = iValueB;
                                            bm_rectFGridsItemExists = true;
                                        }
                                        else if (dMTs.BC(CTA.m_dValue) && !dMTs.BC(CTB.m_dValue))
                                        {
                                            fSX = iValueA;
                                            float fValueB2 = (float)(axis.ERC(dStart, axis.ZLC(dStart), axis.ZLC(dEnd), axis.m_dMaximum, mt, iViewWidth, xWPosLeft, xWPosRight));
                                            fSW = MathRoutines.RoundToInt(fValueB2);
                                            bm_rectFGridsItemExists = true;
                                        }
                                        else if (!dMTs.BC(CTA.m_dValue) && dMTs.BC(CTB.m_dValue))
                                        {
                                            float fValueA2 = (float)(axis.ERC(dStart, axis.ZLC(dStart), axis.ZLC(dEnd), axis.m_dMinimum, mt, iViewWidth, xWPosLeft, xWPosRight));
                                            fSX = MathRoutines.RoundToInt(fValueA2);
                                            fSW = iValueB;
                                            bm_rectFGridsItemExists = true;
                                        }

                                        if (bm_rectFGridsItemExists)
                                        {
                                            RectangleF rectF;
                                            rectF = new RectangleF();
                                            rectF.Y = RZ;
                                            rectF.Height = JS - TZ - RZ;


                                            // Taking the absolute difference and the smaller x
                                            // keeps the width positive whichever order the two x
                                            // values come in, for example on a reversed axis.
                                            rectF.Width = System.Math.Abs(fSX - fSW);
                                            rectF.X = System.Math.Min(fSX, fSW);
                                            HZ.Add(rectF);
                                        }
                                    }
                                }
                            }
                        }
                        else // Auto.
                        {
                            // Auto strips need at least two ticks, which is more than two points
                            // in pLines, because the spacing comes from dMTs[0] and dMTs[1].
                            if (2 < i_pLinesLength)
                            {
                                int t1 = 0;
                                int t2 = dMTs.Length;

                                // BK persists on the axis between calls. A zero BK, or one for
                                // which ChartTools.JB is true, is replaced by tick values in order
                                // until one is neither.
                                while ((ChartTools.JB(axis.BK) || axis.BK == 0.0) && t1 < t2)
                                {
                                    axis.BK = dMTs[t1++];
                                }

                                // Strips alternate every other gap, so their period is twice the
                                // tick spacing. Example: ticks 20, 30, 40 and BK 10 give a period
                                // of 20. Then |20 % 20 - 10 % 20| = 10 exceeds 2.5, so the strips
                                // start one tick later and BK becomes 30. On the next call with
                                // ticks 30, 40, 50 the phases match and the strips start at tick
                                // 0. BK thus keeps the strips on the same values while scrolling.
                                double dDistance = (dMTs[1] - dMTs[0]) * 2;
                                int i_dStart = 0;
                                if (dDistance / 8 < Math.Abs(
                                          Math.Abs(dMTs[0] % dDistance)
                                          - Math.Abs(axis.BK % dDistance)
                                    )
                                )
                                {
                                    axis.BK = dMTs[1];
                                    i_dStart = 2;
                                }
                                else
                                {
                                    axis.BK = dMTs[0];
                                }


                                RectangleF rectF = new RectangleF();
                                rectF.Y = RZ;
                                rectF.Height = JS - TZ - RZ;

                                int i_dStart_quot11 = i_dStart;
                                HZ.Clear();
                                float left = (int)xWPosLeft;
                                float right = (int)xWPosRight;
                                int i_pLinesLength_ = pLines.Length;
                                // The rectangle starts with zero width at the second tick's x, so
                                // that the bounds test passes on the first pass of the loop.
                                rectF.X = pLines[2].X;
                                // dWidth is the pixel spacing of the first two ticks. It is used
                                // to extrapolate strips before the first tick and beyond the last
                                // one.
                                float dWidth = System.Math.Abs(pLines[0].X - pLines[2].X);
                                // fMult flips the extrapolation direction on a reversed axis.
                                float fMult = axis.m_bReversed ? -1 : 1;
                                for (; left <= rectF.X + rectF.Width &&
                                        right >= rectF.X &&
                                        i_dStart_quot11 <= i_pLinesLength_ + 2; i_dStart_quot11 += 4)
                                {
                                    float fPL1 = 0,
                                       fPL2 = 0;
                                    // The index steps by 4, that is two ticks, and each strip
                                    // spans from the previous tick to this one. Past the end of
                                    // pLines, the strip is placed by extrapolating from the
                                    // current rectangle. The loop stops once a strip leaves the
                                    // view or the index passes the array length plus 2.
                                    fPL2 = (i_dStart_quot11 < i_pLinesLength_) ? pLines[i_dStart_quot11].X : rectF.X + ((rectF.Width + 2f * dWidth) * fMult);
                                    // Before the first tick, or past the end, the strip's other
                                    // edge is one tick spacing back from fPL2.
                                    fPL1 = (i_dStart_quot11 < 2 || i_dStart_quot11 > i_pLinesLength_) ? fPL2 - dWidth * fMult :
                                           pLines[i_dStart_quot11 - 2].X;

                                    rectF.Width = System.Math.Abs(fPL2 - fPL1);
                                    rectF.X = System.Math.Min(fPL1, fPL2);

                                    HZ.Add(rectF);
                                }
                            }
                        }


                        // The viewport returned by QAB.XB is saved before the clip is set to the
                        // part's rectangle or to the view's rectangle, and restored afterwards.
                        // Strip fill and both colours use the grid colour.
                        if (0 < HZ.Count)
                        {
                            // Render the grid strips within the view bounds.
                            RectangleF rectFBoundsOld = QAB.XB();
                            if (axisPart != null)
                            {
                                QAB.YB(axisPart.J);
                            }
                            else
                            {
                                QAB.YB(new RectangleF(QZ, RZ, iViewWidth, JS - RZ - TZ));
                            }

                            DrawDataItem drawData = QAB.DC(HZ.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0.0f, axis.m_colorGrid);
                            QAB.HB(drawData, true);

                            //Restore rendering viewport
                            QAB.YB(rectFBoundsOld);

                            Arction.RenderingEngine.DrawData.Dispose(drawData);
                        }
                    }
                }

            }

            // Axis shapes.
            if (bDrawGrid)
            {
                // Minor Grids.
                if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    // The minor grid is skipped for custom ticks. The grid lines use the minor
                    // grid's colour, with a fixed 1-pixel width and a solid pattern.
                    LineStyle lineStyleMinor = new LineStyle(null);
                    lineStyleMinor.m_enumAntiAliasing = LineAntialias.None;
                    lineStyleMinor.m_color = axis.m_minorGrid.m_color;
                    lineStyleMinor.m_enumPattern = axis.m_minorGrid.m_enumPattern;
                    lineStyleMinor.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
                    lineStyleMinor.m_fWidth = 1F;

                    // UHD restricts the minor segments to the horizontal window before they are
                    // turned into draw data.
                    Arction.RenderingDefinitions.PointFloat[] pLinesPerline = UHD(pLinesMinorTemp, xWPosLeft, xWPosRight);
                    DrawDataItem drawData = QAB.SB(MKD(pLinesPerline, true, axis.m_minorGrid), true, 1F, Arction.RenderingDefinitions.LinePattern.Solid, 1, 0, axis.m_minorGrid.m_color.ToArgb(), 0, true, false);

                    // With an axis part, the VB/JB/LB setup on the part's rectangle runs before
                    // the draw and is closed by QAB.NB after it. The two must stay paired.
                    if (axisPart != null)
                    {
                        DrawDataItem gradientFillDrawData = QAB.VB(axisPart.J, 0, Color.White, Color.White, 0);
                        QAB.JB(gradientFillDrawData);
                        QAB.LB();
                        gradientFillDrawData.Dispose();
                    }


                    QAB.HB(drawData, true);
                    drawData.Dispose();
                    lineStyleMinor.Dispose();

                    if (axisPart != null)
                    {
                        QAB.NB();
                    }
                }



                // Major grid lines reuse the tick x positions in pLines, filtered with half a
                // pixel of extra tolerance on each side.
                if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
                {
                    Arction.RenderingDefinitions.PointFloat[] pLinesPerM = UHD(pLines, xWPosLeft -0.5f, xWPosRight+0.5f);
                    LineStyle l_ls = new LineStyle(null);
                    l_ls.m_enumAntiAliasing = LineAntialias.None;
                    l_ls.m_color = axis.m_majorGrid.m_color;
                    l_ls.m_enumPattern = axis.m_majorGrid.m_enumPattern;
                    l_ls.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
                    l_ls.m_fWidth = 1F;

                    DrawDataItem drawData;
                    if (axis.m_bCustomTicksEnabled)
                    {
                        // In custom mode RRC derives an int array from the tick points, iLS and
                        // bLTs, and TB takes it in addition to the line style.
                        int[] intZ2 = axis.RRC(pLines, iLS, bLTs, m_viewXY, JS, KS, axis.m_majorGrid);
                        drawData = QAB.TB(XMD(pLinesPerM, true), true, l_ls, false, intZ2);
                    }
                    else
                    {
                        drawData = QAB.SB(XMD(pLinesPerM, true), true, l_ls, false);
                    }

                    // The major grid adds QAB.KB before the same clip setup that the minor grid
                    // uses, and the setup is again closed with NB.
                    if (axisPart != null)
                    {
                        DrawDataItem gradientFillDrawData = QAB.VB(axisPart.J, 0, Color.White, Color.White, 0);
                        QAB.KB();
                        QAB.JB(gradientFillDrawData);
                        QAB.LB();
                        gradientFillDrawData.Dispose();
                    }

                    QAB.HB(drawData, true);

                    if (axisPart != null)
                    {
                        QAB.NB();
                    }
                    l_ls.Dispose();
                    drawData.Dispose();
                }
            }


            // Draw axis and others.
            if (bDraw)
            { // Axis draw is here.
                RectangleF rectAxis = new RectangleF();

                // The band's top is derived from the same alignment rule as iOffset. Its height is
                // the axis thickness and its width the current view width.
                if (axis.m_enumAlignment == AlignmentVertical.Bottom)
                {
                    rectAxis.Y = fChartYAxisY;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Center)
                {
                    rectAxis.Y = (float)fChartYAxisY - ((float)axis.m_dAxisThickness / 2);
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Top)
                {
                    rectAxis.Y = (float)fChartYAxisY - (float)axis.m_dAxisThickness;
                }
                rectAxis.Width = iViewWidth;
                rectAxis.Height = (float)axis.m_dAxisThickness;

                // Axis draw is here.
                if (axisPart != null)
                {
                    // With an axis part, the band starts at the part's left edge and is cut at the
                    // clipped right bound.
                    rectAxis.X = axisPart.J.Left;
                    if (xWPosRight < rectAxis.Right)
                    {
                        rectAxis.Width = xWPosRight - rectAxis.Left;
                    }
                    // Left
                    RectangleF rectFFortCut = axisPart.J;
                    // The clip set up here uses the part's horizontal extent with y from 0 and
                    // height LS. It stays active for the axis band and both tick sets until the
                    // QAB.NB below.
                    rectFFortCut.Y = 0;
                    rectFFortCut.Height = LS;
                    DrawDataItem drawData = QAB.VB(rectFFortCut, 0, Color.White, Color.White, 0);
                    QAB.JB(drawData);
                    QAB.LB();
                    drawData.Dispose();
                }
                else
                {
                    rectAxis.X = QZ;
                }
                
                    
                // For measuring.
                axis.PJ = rectAxis;
                // Indicator.
                QAB.ZB(rectAxis, axis.m_axisColor);


                // Minor ticks.
                if (pLinesMinorTemp != null && pLinesMinorTemp.Length > 0 && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    // Minor ticks are filtered to the range QZ to KS - SZ rather than to the part
                    // window. They are not drawn in custom-tick mode or when no minor divisions
                    // were built.
                    Arction.RenderingDefinitions.PointFloat[] pLinesPerM = UHD(pLinesMinorTemp, QZ, KS - SZ);
                    DrawDataItem drawData = QAB.SB(pLinesPerM, true, 1F, Arction.RenderingDefinitions.LinePattern.Solid, 1, 0, axis.m_minorTickStyle.m_color.ToArgb(), 0, true, false);
                    QAB.HB(drawData, true);
                    drawData.Dispose();
                }
                
                
                // Major ticks.
                if (pLines != null && pLines.Length > 0 && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                {
                    // This LineStyle is built and disposed, but the SB calls below take their
                    // style values as explicit arguments.
                    LineStyle lineStyle = new LineStyle(null);
                    lineStyle.m_enumAntiAliasing = LineAntialias.None;
                    lineStyle.m_color = axis.m_majorTickStyle.m_color;
                    lineStyle.m_enumPattern = LinePattern.Solid;
                    lineStyle.m_iPatternScale = 1;
                    lineStyle.m_fWidth = 1F;

                    DrawDataItem drawData = null;

                    Arction.RenderingDefinitions.PointFloat[] pLinesPerM = UHD(pLines, QZ, KS - SZ);
                    // In custom mode the SB overload takes iLS and returns the draw data through
                    // ref, so drawData may stay null; the non-null check before Dispose depends on
                    // this.
                    if (axis.m_bCustomTicksEnabled)
                    {
                        QAB.SB(pLinesPerM, true, 1F, Arction.RenderingDefinitions.LinePattern.Solid, 1, 0, 0, 0, true, false, iLS, ref drawData);
                    }
                    else
                    {
                        drawData = QAB.SB(pLinesPerM, true, 1F, Arction.RenderingDefinitions.LinePattern.Solid, 1, 0, axis.m_majorTickStyle.m_color.ToArgb(), 0, true, false);
                    }
                    QAB.HB(drawData, true);
                    lineStyle.Dispose();

                    if (drawData != null)
                    {
                        drawData.Dispose();
                    }
                }


                // This closes the clip opened for the axis part before the band was drawn.
                if (axisPart != null)
                {
                    QAB.NB();
                }

                // Scale breaks.
                bool bMeasure = axis.BRC(iSetIndex);
                // A scale break is drawn only if BRC allows it for this set, the axis part has a
                // non-negative index into LL, and the break's style is not None.
                if (bMeasure && axisPart != null && 0 <= axisPart.I)
                {
                    Axes.ScaleBreak sb = axis.LL[axisPart.I];
                    if (sb.m_style != AxisRangeGapStyle.None)
                    {
                        DrawAxisXScaleBreak(axis, axisPart, sb);
                    }
                }
            } // Axis draw is here ^.




            // Titles and units.
            if (bDrawTitles)
            {
                float fTempStart;
                bool m_bXAxisTitleAutoplacement = false;
                if (axisLayout != null)
                {
                    m_bXAxisTitleAutoplacement = axisLayout.m_bXAxisTitleAutoplacement;
                }
                int iMTickLength = 0;
                if (axis.m_majorTickStyle != null)
                {
                    iMTickLength = axis.m_majorTickStyle.m_iLineLength;
                }

                // TITLE.
                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    // The user's distance is saved because auto placement sets it to 0 while NMD
                    // runs. It is restored right after.
                    int iTempDistance = axis.m_title.m_iDistanceFromAxis;
                    int dist;
                    fTempStart = fChartYAxisY; // Zero in "this" (proper) screen coordinate system.

                    if (m_bXAxisTitleAutoplacement)
                    {
                        // The auto distance clears the band or the major tick, whichever is
                        // larger, plus the gap and GL, plus DG when labels show. Example: max(3,
                        // 6) + 5 + 10 + 12 = 33. The major tick length here is always the style's
                        // line length, even in custom mode.
                        dist = (int)(Math.Max(axis.m_dAxisThickness, iMTickLength) + axis.m_fLabelTickGap + axis.GL);
                        if (axis.m_bLabelsVisible)
                        {
                            dist += (int)axis.DG;
                        }

                        // Screen y grows downward, so Top moves the title down by the distance
                        // less VDB, and Bottom moves it up by the full distance.
                        if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                        {
                            fTempStart += (dist - axis.m_title.VDB);
                        }
                        else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                        {
                            fTempStart -= dist;
                        }
                        axis.m_title.m_iDistanceFromAxis = 0;
                    }


                    // NMD appends the title item to the list drawn after all axes and returns it,
                    // so that its measured rectangle can be overwritten below.
                    BatchTextDrawItem batchTextTitle = NMD(axis, axis.m_title, fTempStart, ref topBatchRenderingItems_ToBeDrawnAfterAllAxisXAxisYs, false);

                    axis.m_title.m_iDistanceFromAxis = iTempDistance;
                    // The title is re-measured with a 90 percent copy of its font, as the labels
                    // are.
                    Font tempFont = new Font(axis.m_title.m_font.m_fontWinforms.FontFamily, axis.m_title.m_font.m_fontWinforms.Size * 0.9F, axis.m_title.m_font.m_fontWinforms.Style);

                    batchTextTitle.m_rectFTextMeasured =
                         (RectangleF)TV(axis.m_title.m_strTitleText, tempFont);
                    
                    // QBD gives the title's centre point, and the fill and border rectangle is
                    // centred on it.
                    PointFloat p = QBD(batchTextTitle, TV);

                    // XDB is swapped for the measured size only while the fill rectangle is built
                    // and drawn. The saved value is put back at the end of the block.
                    RectangleF tempTitleRect = axis.m_title.XDB;
                    axis.m_title.XDB =
                        (RectangleF)TV(axis.m_title.m_strTitleText, tempFont);

                     RectangleF rectF = new RectangleF(
                        p.X - (axis.m_title.XDB.Width / 2),
                        p.Y - (axis.m_title.XDB.Height / 2),
                        axis.m_title.XDB.Width, axis.m_title.XDB.Height);

                    // ZMD draws the title's fill and border, rotated by the title angle about the
                    // rectangle's centre.
                    ZMD(
                        rectF,
                        new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle,
                        axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2);

                    axis.m_title.XDB = tempTitleRect;


                }

                // UNITS.
                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    // Units follow the same steps as the title, but they use HL instead of GL, do
                    // not subtract VDB for Top, and pass true to NMD.
                    fTempStart = fChartYAxisY; // Zero in "this" (proper) screen coordinate system.
                    int iTempDistance = axis.m_units.m_iDistanceFromAxis;
                    int dist;
                    if (m_bXAxisTitleAutoplacement)
                    {
                        dist = (int)(Math.Max(axis.m_dAxisThickness, iMTickLength) + axis.m_fLabelTickGap + axis.HL);
                        if (axis.m_bLabelsVisible)
                        {
                            dist += (int)axis.DG;
                        }
                        if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                        {
                            fTempStart += dist;
                        }
                        else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                        {
                            fTempStart -= dist;
                        }
                        axis.m_units.m_iDistanceFromAxis = 0;
                    }


                    // NMD adds the units item to the same after-all-axes list as the title.
                    BatchTextDrawItem batchTextUnit = NMD(axis, axis.m_units, fTempStart, ref topBatchRenderingItems_ToBeDrawnAfterAllAxisXAxisYs, true);
                    axis.m_units.m_iDistanceFromAxis = iTempDistance;
                    Font tempFont = new Font(axis.m_units.m_font.m_fontWinforms.FontFamily, axis.m_units.m_font.m_fontWinforms.Size * 0.9F, axis.m_units.m_font.m_fontWinforms.Style);
                    batchTextUnit.m_rectFTextMeasured =
                        (RectangleF)TV(axis.m_units.m_strTitleText, tempFont);
                    PointFloat p = QBD(batchTextUnit, TV);
                    RectangleF tempUnitRect = axis.m_units.XDB;
                    axis.m_units.XDB =
                        (RectangleF)TV(axis.m_units.m_strTitleText, tempFont);
                    RectangleF rectF = new RectangleF(
                        p.X - (axis.m_units.XDB.Width / 2),
                        p.Y - (axis.m_units.XDB.Height / 2),
                        axis.m_units.XDB.Width, axis.m_units.XDB.Height);
                    ZMD(
                        rectF,
                        new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle,
                        axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2);
                    axis.m_units.XDB = tempUnitRect;
                }
            }

        }

        /// <summary>
        /// Draws the gap region of one scale break, either as a solid fill or as diagonal lines,
        /// across the vertical extent of ADC. It is called only after the axis band and ticks of a
        /// part have been drawn.
        /// </summary>
        private void DrawAxisXScaleBreak(Axes.AxisX axis, AxisPartPoint axisPart, Axes.ScaleBreak scaleBreak)
        {
            // Both break styles span vertically from ADC's top to its bottom.
            float yStart = m_viewXY.ADC.Y;
            float yEnd = m_viewXY.ADC.Bottom;
            float rectLeftX = 0;
            float rectRightX = 0;
            float fGap = scaleBreak.m_fGap;
            // Without an axis part, the gap width is derived from the pixel position that DRC
            // gives for the break's end value, measured from ADC's left edge, or from its right
            // edge minus 1 when reversed.
            if (axisPart == null)
            {
                if (axis.m_bReversed)
                {
                    rectRightX = m_viewXY.ADC.Right - 1;
                    fGap = (float)(rectRightX - axis.DRC(scaleBreak.m_dEnd, false));
                    rectLeftX = rectRightX - fGap;
                }
                else
                {
                    rectLeftX = m_viewXY.ADC.X;
                    fGap = (float)(axis.DRC(scaleBreak.m_dEnd, false) - rectLeftX);
                    rectRightX = rectLeftX + fGap;
                }
            }
            else
            {
                // With an axis part, the configured gap sits just before the part's left edge when
                // reversed, or just after its right edge otherwise. The latter case is one pixel
                // narrower.
                if (axis.m_bReversed)
                {
                    rectLeftX = axisPart.J.Left - fGap;
                    rectRightX = axisPart.J.Left;
                }
                else
                {
                    rectLeftX = axisPart.J.Right;
                    fGap--;
                    rectRightX = rectLeftX + fGap;
                }
            }


            // The fill covers the gap width over ADC's height minus one pixel, and is skipped when
            // the width is not positive.
            if (scaleBreak.m_style == AxisRangeGapStyle.Fill)
            {
                RectangleF rectF;
                rectF = new RectangleF();
                rectF.X = rectLeftX;
                rectF.Width = fGap;
                rectF.Y = (float)m_viewXY.ADC.Y;
                rectF.Height = m_viewXY.ADC.Height - 1;
                if (0f < rectF.Width)
                {
                    FND(rectF, scaleBreak.m_fill, true);
                }
            }
            else if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown || scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
            {
                float fLineSpacing = scaleBreak.m_fDiagonalLineSpacing;

                // Lines start one configured gap above the top, so that slanted segments also
                // cover the top corner.
                float fPrecalcY = yStart - scaleBreak.m_fGap;


                // One two-point segment per spacing step. Example: top 0, bottom 100, gap 10 and
                // spacing 10 start at -10 and give 110 / 10 + 1 = 12 segments, or 24 points.
                Arction.RenderingDefinitions.PointFloat[] pts = new Arction.RenderingDefinitions.PointFloat[((int)((yEnd - fPrecalcY) / fLineSpacing + 1)) * 2];
                // Up lines start one gap lower and rise by the gap across the break. Down lines
                // fall by the gap.
                if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
                {
                    fPrecalcY += fGap;
                }
                for (int i = 0; i < pts.Length / 2; i++)
                {
                    pts[i * 2].X = rectLeftX;
                    pts[i * 2].Y = fPrecalcY;
                    pts[i * 2 + 1].X = rectRightX;
                    if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
                    {
                        pts[i * 2 + 1].Y = fPrecalcY + fGap;
                    }
                    else
                    {
                        pts[i * 2 + 1].Y = fPrecalcY - fGap;
                    }
                    fPrecalcY += fLineSpacing;
                }

                // All the segments go into one draw-data item that uses the break's line style
                // colours and pattern.
                DrawDataItem diagLineDrawData = QAB.SB(pts, true, scaleBreak.m_lineStyle.m_fWidth, scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale, scaleBreak.m_lineStyle.m_enumAntiAliasing, scaleBreak.m_lineStyle.JBB, scaleBreak.m_lineStyle.KBB, false, false);

                // The clip rectangle is limited to ADC horizontally. The lines are drawn only if
                // some width remains, and the previous viewport is restored afterwards.
                if (m_viewXY.ADC.Right < rectRightX)
                {
                    rectRightX = m_viewXY.ADC.Right;
                }
                if (rectLeftX < m_viewXY.ADC.Left)
                {
                    rectLeftX = m_viewXY.ADC.Left;
                }
                if (rectLeftX < rectRightX)
                {
                    RectangleF rectFBoundsOld = QAB.XB();
                    QAB.YB(new RectangleF(rectLeftX, yStart, rectRightX - rectLeftX, yEnd - yStart - 1));
                    QAB.HB(diagLineDrawData, true);
                    diagLineDrawData.Dispose();
                    QAB.YB(rectFBoundsOld);
                }
            }
            else if (scaleBreak.m_style != AxisRangeGapStyle.None)
            {
                // Any style other than None, Fill or the two diagonal styles draws nothing and is
                // reported through IIC as an invalid property setting.
                IIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, string.Format(Res.GetString("msgInvalidScaleBreakStyle"), scaleBreak.m_style), "", false, null);
            }
        }
    }
}
