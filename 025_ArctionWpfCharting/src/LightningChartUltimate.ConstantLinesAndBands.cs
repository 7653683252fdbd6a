/*
 * Draws the XY view's constant lines and bands that belong to one X axis during one drawing pass,
 * either behind or in front of the series. Render_HorzConstantLines walks the view's constant-line
 * list and skips lines on other axes or in the other pass. It rebuilds a line's cached draw data
 * in JJB when that data is missing or the axis is gapped, clips to the axis's horizontal extent
 * and, when asked, to a stacked Y segment, then draws through m_rd, optionally through a stencil.
 * Render_HorzConstantBands draws Y-bound bands as horizontal strips and X-bound bands as vertical
 * strips that overlap fFrom..fTo, tinting fill colours for highlight and restoring them
 * afterwards. The band method saves KS, QZ and SZ on entry and writes them back, also into the
 * view's margins, on exit and before each throw, while COB and BOB carry a gap-edge coordinate
 * from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using A;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using DrawColor = System.Drawing.Color;

using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChart : ContentControl, IChartNode, System.Windows.IWeakEventListener, IDisposable
	{
        #region Render_HorzConstantHeadlines
        /// <summary>
        /// Draws each visible constant line whose MB is axisX and whose behind flag matches ePass.
        /// iXAxisIndex chooses the horizontal extent from MB.RK when it is 0 and from MB.SK
        /// otherwise, and DestRz supplies the vertical clip bounds. A ChartException is thrown when
        /// DNE or ENE rejects a line's axis assignment, and anti-aliasing is put back to its entry
        /// state at the end.
        /// </summary>
        private void Render_HorzConstantLines(AxisX axisX, LinesAndBands ePass, int iXAxisIndex, Rectangle DestRz)
        {
            // A null or empty list returns before anti-aliasing is read or changed, so there is
            // nothing to restore.
            if (m_viewXY.m_listConstantLineSeries == null || m_viewXY.m_listConstantLineSeries.Count < 1)
                return;

            // Saved so the final EnableAntiAlias call can undo the per-line anti-aliasing settings
            // made inside the loop.
            bool bAntialias = m_rd.AntiAliasActive();

            // Declared outside the loop and overwritten for each drawn line by that line's Y axis
            // before use.
            float iConstAreaTop = 0;
            float iConstAreaHeight = 0;

            float fGraphY;

            // Render all constant lines
            bool bMouseOverLinesExist = false;
            // Layered is the fallback when the view has no axis layout; only Stacked and Segmented
            // later narrow the clip to the Y segment.
            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (SeriesXY.ConstantLine cs in m_viewXY.m_listConstantLineSeries)
            {
                // A negative axis index or a hidden line is skipped without error, and the checks
                // below never run for it.
                if (cs.m_iAssignXAxisIndex < 0 || cs.m_iAssignYAxisIndex < 0 || cs.m_bVisible == false)
                    continue;

                // TDC is called with the view only when GTD returns false, and it runs before the
                // DNE check so that the check sees its effect.
                if (cs.GTD(m_viewXY) == false)
                    cs.TDC(m_viewXY);

                // Runs for every visible line, including lines on other X axes, so a bad
                // assignment throws whichever axis is being rendered.
                if (m_viewXY.DNE(cs) == false)
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(31303));

                // Only lines whose MB is this axis reach the ENE check, the pass filter and the
                // drawing code.
                if (cs.MB == axisX)
                {
                    if(m_viewXY.ENE(cs) == false)
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(31426));

                    // A line with m_bIsBehind true is drawn only in the behind pass, and one with
                    // false only in the in-front pass, so across both passes each line is drawn
                    // once.
                    if (!((cs.m_bIsBehind == true && ePass == LinesAndBands.LinesAndBandsBehindSeries) ||
                          (cs.m_bIsBehind == false && ePass == LinesAndBands.LinesAndBandsInfrontOfSeries)))
                        continue;

                    // The segment top and height read here are used both to map m_dValue to a
                    // pixel Y and for the stacked-segment clip.
                    AxisY axisY = cs.NB;
                    axisY.GetGraphSegmentTopAndHeight(out iConstAreaTop, out iConstAreaHeight);

                    // The flag is passed by reference and shared across the loop; ITD sets it
                    // afresh for each line.
                    cs.ITD(ref bMouseOverLinesExist);
                    // When the flag comes back true, the line is skipped for this pass and its
                    // cached JJB is left as it is.
                    if (bMouseOverLinesExist)
                        continue;

                    if ((cs.m_mouseOverNormal == MouseOverEffectLinesNormal.Line ||
                        cs.m_mouseHighlight == MouseOverHighlight.Blink))
                    {
                        if (cs.I != cs.J || cs.IsHighlighted())
                            DrawData.DisposeAndNull(ref cs.JJB);
                    }

                    //Draw graph
                    m_rd.EnableAntiAlias(cs.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                    // Stays -1 when the axis has no AL or AL.I is negative; it is read only in the
                    // gapped branch, which also requires AL.
                    float fGap = -1.0f;
                    bool bReversed = axisX.m_bReversed;
                    if (axisX.AL != null && 0 <= axisX.AL.I)
                    {
                        // AL.I is treated as an index into IL whenever it is 0 or more.
                        ScaleBreak sb = axisX.IL[axisX.AL.I];
                        fGap = sb.m_fGap;
                    }
                    // Default horizontal extent, RK for index 0 and SK otherwise; the gapped
                    // branch may replace one side, and the result becomes the clip rectangle.
                    float fLeft = (iXAxisIndex == 0 ? cs.MB.RK.Left : cs.MB.SK.Left);
                    float fRight = (iXAxisIndex == 0 ? cs.MB.RK.Right : cs.MB.SK.Right);
                    // On a gapped axis the draw data is rebuilt on every call and disposed after
                    // drawing, so nothing is cached across frames for it.
                    bool bIsGapped = axisX.GPC(iXAxisIndex);

                    // Otherwise an existing JJB is reused unchanged and only the clip rectangle is
                    // worked out again.
                    if ((cs.JJB == null) || (bIsGapped == true))
                    {
                        if (cs.JJB != null)
                            DrawData.DisposeAndNull(ref cs.JJB);
                        // Pixel Y of the line's value inside its Y axis segment.
                        fGraphY = axisY.MNC(cs.m_dValue, iConstAreaTop, iConstAreaHeight);

                        if (axisX.AL != null && bIsGapped == true)
                        {
                            // With a reversed axis, the gap edge gives the left bound and COB
                            // gives the right one unless BOB is set. Example: AL.J.Left 300 and
                            // fGap 10 give fLeft 290, which is stored in COB and becomes fRight on
                            // a later call that finds BOB false.
                            if (bReversed)
                            {
                                if (cs.BOB == false) fRight = cs.COB; //restorePreviousValue;
                                fLeft = (int)(axisX.AL.J.Left - fGap);
                                cs.COB = (int)fLeft;
                            }
                            else
                            {
                                // Mirror case: fLeft comes from COB, and fRight is the gap's right
                                // edge plus fGap, for example 500 + 10 = 510, which is stored in
                                // COB.
                                if (cs.BOB == false) fLeft = cs.COB;
                                fRight = axisX.AL.J.Right + fGap;
                  cs.COB = (int)fRight;
                            }
                        }

                 if (iXAxisIndex == 0)
                 {
                  // Rectangle centred on fGraphY with the line's width as its height. Example:
                  // fGraphY 120 and width 3 give top (int)118.5 = 118 and height 3; horizontally
                  // it starts at NS with width MS - NS - PS.
                  cs.KOB = new Rectangle(NS, (int)(fGraphY - cs.m_lineStyle.m_fWidth / 2), MS - NS - PS, (int)cs.m_lineStyle.m_fWidth);
                 }
                 else
                 {
                  cs.KOB = new Rectangle(NS, (int)(fGraphY - cs.m_lineStyle.m_fWidth / 2), MS - NS - PS, (int)cs.m_lineStyle.m_fWidth);
                 }

                        //Make draw data
                        if (cs.IsHighlighted())
                        {
                            // Blink highlight uses UR and increments IS, while other highlight
                            // uses the default mouse-over colour; both widen the line by 2.
                            DrawColor mouseOverColor = DefaultColors.DefaultMouseOverColor;
                            float fLineWidth = 0;
                            if (cs.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                cs.HB = true;
                                mouseOverColor = UR;
                                IS++;
                                fLineWidth = 2;
                            }
                            else
                            {
                                cs.HB = true;
                                mouseOverColor = DefaultColors.DefaultMouseOverColor;
                                fLineWidth = 2;
                            }

                            // The segment runs from x = QZ to KS - SZ at fGraphY, and the clip
                            // rectangle set below trims it to the axis extent. Its colour is the
                            // line colour blended toward the mouse-over colour by
                            // CalculateGradient with 50.
                            cs.JJB = m_rd.MakeLineDrawData(
                                new Arction.RenderingDefinitions.PointFloat[] { new PointFloat(QZ, fGraphY), new PointFloat(KS - SZ, fGraphY) },
                                false, cs.m_lineStyle.m_fWidth + fLineWidth, cs.m_lineStyle.m_enumPattern, cs.m_lineStyle.m_iPatternScale,
                                cs.m_lineStyle.m_enumAntiAliasing,
                                DrawColor.FromArgb(cs.m_lineStyle.m_color.A, cs.m_lineStyle.m_color).CalculateGradient(mouseOverColor, 50).ToArgb(),
                                cs.m_lineStyle.KBB, true, false);
                        }
                        else
                        {
                            // HB records the highlight state at the time the draw data was built.
                            cs.HB = false;
                            cs.JJB = m_rd.MakeLineDrawData(
                                new Arction.RenderingDefinitions.PointFloat[] { new PointFloat(QZ, fGraphY), new PointFloat(KS - SZ, fGraphY) },
                                false, cs.m_lineStyle.m_fWidth, cs.m_lineStyle.m_enumPattern, cs.m_lineStyle.m_iPatternScale,
                                cs.m_lineStyle.m_enumAntiAliasing,
                                cs.m_lineStyle.m_color.ToArgb(), cs.m_lineStyle.KBB, true, false);
                        }
                    }

                    // Clip to the x-axis range
                    var rectf = (RectangleF)DestRz;
                    // Keeps DestRz's vertical bounds and takes the horizontal extent from
                    // fLeft..fRight; for example fLeft 40 and fRight 640 give X 40 and width 600.
                    rectf.X = fLeft;
                    rectf.Width = fRight - fLeft;
                    // Cleared after every drawn line, so the next gapped rebuild takes its saved
                    // side from COB.
                    cs.BOB = false;


                    // The segment clip is used only for stacked or segmented layouts, and it is
                    // intersected with DestRz so it never goes past the destination area.
                    if (cs.m_bLimitYToStackSegment)
                    {
                        if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                        {
                            var rSeg = new RectangleF(rectf.Left, iConstAreaTop, rectf.Width, iConstAreaHeight);
                            rSeg.Intersect((RectangleF)DestRz);
                            m_rd.SetClipRect(rSeg);
                        }
                        else
                        {
                            m_rd.SetClipRect(rectf);
                        }
                    }
                    else
                    {
                        m_rd.SetClipRect(rectf);
                    }

                    // With ZKB set, the stencil is cleared, filled from FZ, and the regions from
                    // CreateStencilClearingData are removed before the line is drawn; the stencil
                    // is disabled right after drawing.
                    if (cs.ZKB != null)
                    {
                        m_rd.ClearStencil(SU, 0);
                        m_rd.DrawDataAsStencil(FZ);

                        // Built from the axis minimum and maximum and the segment top and height,
                        // then disposed as soon as it has been applied.
                        var drawStencils = CreateStencilClearingData(cs, axisX.m_dMinimum, axisX.m_dMaximum, iConstAreaTop, iConstAreaHeight);
                        m_rd.ClearDataFromStencil(drawStencils);
                        DrawData.Dispose(drawStencils);
                    }

                    // Draws the cached or newly built data under the clip rectangle set above.
                    m_rd.DrawWithDrawData(cs.JJB);

                    if (cs.ZKB != null)
                        m_rd.DisableStencil();

                    //optimalization to save memory
                    if (bIsGapped == true) DrawData.DisposeAndNull(ref cs.JJB);
                }
            }

            // Puts anti-aliasing back to the value read on entry.
            m_rd.EnableAntiAlias(bAntialias);
        }
        #endregion

        #region Render_HorzConstantHeadlines
        /// <summary>
        /// Draws visible bands for axisX in the ePass pass. Y-bound bands become horizontal strips,
        /// and X-bound bands become vertical strips only when MB is axisX and their value range
        /// overlaps fFrom..fTo. When iIndexOfAssignedXAxisSegment is 0 or more, it selects al from
        /// WK.A for index 0 or from WK.C otherwise.
        /// </summary>
        private void Render_HorzConstantBands(AxisX axisX, LinesAndBands ePass, double fFrom, double fTo, int iXAxisIndex, Rectangle DestRz, int iIndexOfAssignedXAxisSegment = -1)
        {
            float fTop, fHeight;
            bool bMouseOverBandsExist = false;
            // Snapshot of KS, QZ and SZ, written back at the end and before each throw, so the
            // caller finds them unchanged.
            int iParentMarginLeft = QZ;
            int iParentMarginRight = SZ;
            int iParentWidth = KS;

            VH al = null;
            // With the default of -1, al stays null: horizontal bands then span NS..MS-PS, and
            // vertical bands use the full QZ..KS-SZ range.
            if (0 <= iIndexOfAssignedXAxisSegment)
            {
                if (iXAxisIndex == 0)
                    al = axisX.WK.A[iIndexOfAssignedXAxisSegment];
                else
                    al = axisX.WK.C[iIndexOfAssignedXAxisSegment];
            }

            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            IEnumerable<Band> listBands = m_viewXY.m_listBands;
            // A null list is replaced by an empty array, so the loop does nothing and the restore
            // at the end still runs.
            if (listBands == null) listBands = new Band[0];


            foreach (SeriesXY.Band bnd in listBands)
            {
                if (bnd.m_bVisible == false)
                    continue;

                // TDC is called only when the band lacks the axis its binding needs: MB for X
                // binding, NB for Y binding.
                if ((bnd.MB == null && bnd.m_enumBinding == AxisBinding.XAxis) ||
                    (bnd.NB == null && bnd.m_enumBinding == AxisBinding.YAxis))
                    bnd.TDC(m_viewXY);

                //Check for error
                if (bnd.m_enumBinding == AxisBinding.XAxis && m_viewXY.DNE(bnd) == false)
                {
                    // Restore margins before throwing
                    KS = iParentWidth;
                    QZ = iParentMarginLeft;
                    SZ = iParentMarginRight;
                    m_viewXY.m_iMarginLeft = QZ;
                    m_viewXY.m_iMarginRight = SZ;
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(31549));
                }

                // Sorted so fTempBand0 <= fTempBand1; for example begin 8 and end 3 give 3 and 8.
                // Only the overlap test uses them.
                double fTempBand0 = bnd.m_dValueBegin;
                double fTempBand1 = bnd.m_dValueEnd;
                if (bnd.m_dValueEnd < bnd.m_dValueBegin)
                {
                    fTempBand0 = bnd.m_dValueEnd;
                    fTempBand1 = bnd.m_dValueBegin;
                }

                // Y-bound bands always go on. X-bound bands need MB to be axisX and an overlap;
                // with fFrom 0 and fTo 10, a band 12..15 is skipped, while 8..15 or 10..15 is
                // drawn, since touching ends count as overlap.
                if (bnd.m_enumBinding != AxisBinding.XAxis ||
                    (bnd.MB == axisX && !(fTo < fTempBand0 || fTempBand1 < fFrom)))
                {
                    // Y-bound bands are checked with ENE only here, after the filter, with the
                    // same restore before the throw.
                    if (bnd.m_enumBinding == AxisBinding.YAxis && m_viewXY.ENE(bnd) == false)
                    {
                        KS = iParentWidth;
                        QZ = iParentMarginLeft;
                        SZ = iParentMarginRight;
                        m_viewXY.m_iMarginLeft = QZ;
                        m_viewXY.m_iMarginRight = SZ;

                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(31610));
                    }

                    AxisY axisY = bnd.NB;

                    // A skipped band needs no colour restore, because its fill has not been
                    // changed yet at this point.
                    bnd.ITD(ref bMouseOverBandsExist);
                    if (bMouseOverBandsExist)
                        continue;

                    // Clipping for axes handled in render phase only (does not affect on axis mouse detection)

                    Rectangle rConstAreaMax;
                    // X-bound bands clip to DestRz and Y-bound bands to the whole graph draw
                    // rectangle; stacked or segmented layouts may narrow this to the Y segment
                    // below.
                    if (bnd.m_enumBinding == AxisBinding.XAxis)
                        rConstAreaMax = DestRz;
                    else
                        rConstAreaMax = m_viewXY.m_rectangleGraphDraw;

                    if (axisY != null && bnd.m_bLimitYToStackSegment)
                    {
                        axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);
                        if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                        {
                            var rSeg = new RectangleF(m_viewXY.m_rectangleGraphDraw.Left, fTop, m_viewXY.m_rectangleGraphDraw.Width, fHeight);
                            rSeg.Intersect((RectangleF)rConstAreaMax);
                            m_rd.SetClipRect(rSeg);
                        }
                        else
                            m_rd.SetClipRect(rConstAreaMax);
                    }
                    else
                        m_rd.SetClipRect(rConstAreaMax);

                    // The band's own fill is tinted for highlight, so these originals are written
                    // back before every continue that follows and after drawing.
                    var cFillColor = bnd.m_fill.m_color;
                    var cFillColor2 = bnd.m_fill.m_colorGradient;
                    var cFillColor3 = bnd.m_fill.m_bitmapFill.m_imageTintColor;

                    if (bnd.IsHighlighted())
                    {
                        DrawColor colorMouseOver = DefaultColors.DefaultMouseOverColor;
                        // Blink blends toward UR and increments IS; other highlight blends toward
                        // the default mouse-over colour, in both cases with 40.
                        if (bnd.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            bnd.HB = true;
                            bnd.m_fill.m_color = bnd.m_fill.m_color.CalculateGradient(UR, 40);
                            bnd.m_fill.m_colorGradient = bnd.m_fill.m_colorGradient.CalculateGradient(UR, 40);
                            bnd.m_fill.m_bitmapFill.m_imageTintColor = bnd.m_fill.m_bitmapFill.m_imageTintColor.CalculateGradient(UR, 40);
                            IS++;
                        }
                        else
                        {
                            bnd.HB = true;
                            bnd.m_fill.m_color = bnd.m_fill.m_color.CalculateGradient(colorMouseOver, 40);
                            bnd.m_fill.m_colorGradient = bnd.m_fill.m_colorGradient.CalculateGradient(colorMouseOver, 40);
                            bnd.m_fill.m_bitmapFill.m_imageTintColor = bnd.m_fill.m_bitmapFill.m_imageTintColor.CalculateGradient(colorMouseOver, 40);
                        }
                    }
                    else
                    {
                        bnd.HB = false;
                    }

                    if (bnd.m_enumBinding == AxisBinding.YAxis)
                    {
                        // Set whenever the band's behind flag matches ePass, in either pass.
                        bool bHorzBandBehind = false;

                        if (bnd.m_bIsBehind && ePass == LinesAndBands.LinesAndBandsBehindSeries)
                            bHorzBandBehind = true;
                        else if (!bnd.m_bIsBehind && ePass == LinesAndBands.LinesAndBandsInfrontOfSeries)
                            bHorzBandBehind = true;

                        if (bHorzBandBehind == true)
                        {
                            //get y-coordinates
                            float fYOffsetFrom, fYOffsetTo, fY2, fY1;
                            // The two out values are the segment top and height, despite their
                            // names.
                            bnd.NB.GetGraphSegmentTopAndHeight(out fYOffsetFrom, out fYOffsetTo);

                            // Pixel Y of the begin and end values, then sorted so that fY1 is at
                            // least fY2.
                            float fGraphDY1 = axisY.MNC(bnd.m_dValueBegin, fYOffsetFrom, fYOffsetTo);
                            float fGraphDY2 = axisY.MNC(bnd.m_dValueEnd, fYOffsetFrom, fYOffsetTo);
                            if (fGraphDY1 > fGraphDY2)
                            {
                                fY1 = fGraphDY1;
                                fY2 = fGraphDY2;
                            }
                            else
                            {
                                fY2 = fGraphDY1;
                                fY1 = fGraphDY2;
                            }

                            // Rounded to whole pixels; the height fY1 - fY2 + 1 includes both edge
                            // rows, so fY2 100 and fY1 140 give a height of 41.
                            fY2 = MathRoutines.RoundToInt(fY2);
                            fY1 = MathRoutines.RoundToInt(fY1);

                            float fLeft = (iXAxisIndex == 0 ? axisX.RK.Left : axisX.SK.Left);
                            float fRight = (iXAxisIndex == 0 ? axisX.RK.Right : axisX.SK.Right);

                            // Here the flag is taken from axisX.m_bReversed and decides which side
                            // of the strip comes from the gap edge.
                            bool bIsGapped = axisX.m_bReversed;

                            // Integer part of the border width plus one; for example 2.5 gives 3.
                            // It widens the default rectangle on both sides.
                            float fBorderWidthOnOSD = (int)bnd.m_fBorderWidth + 1;

                            RectangleF rf;
                            float fGap = -1.0f;
                            // With a segment, the horizontal extent uses the gap edge and COB as
                            // in the line method; the reversed side also subtracts 0.5.
                            if (al != null)
                            {
                                if (0 <= al.I)
                                {
                                    ScaleBreak sb = axisX.IL[al.I];
                                    fGap = sb.m_fGap;
                                }
                                if (bIsGapped)
                                {
                                    if (bnd.BOB == false) fRight = bnd.COB; //restorePreviousValue;
                                    fLeft = axisX.AL.J.Left - fGap - 0.5f;
                  bnd.COB = (int)fLeft;
                                }
                                else
                                {
                                    if (bnd.BOB == false) fLeft = bnd.COB;
                                    fRight = axisX.AL.J.Right + fGap;
                  bnd.COB = (int)fRight;
                                }

                                rf = new RectangleF(fLeft, fY2, fRight - fLeft, fY1 - fY2 + 1);
                            }
                            else
                            {
                                // Without a segment, with NS 50, MS 700, PS 20 and border value 3,
                                // rf gets X 47 and width 636.
                                fLeft = NS - fBorderWidthOnOSD;
                                fRight = MS - PS - NS + 2 * fBorderWidthOnOSD;
                                rf = new RectangleF(NS - fBorderWidthOnOSD, fY2, MS - PS - NS + 2 * fBorderWidthOnOSD, fY1 - fY2 + 1);
                            }
                            // Cleared so the next call takes its saved side from COB.
                            bnd.BOB = false;

                            // Inset by 1 on each side horizontally; intersected with the graph
                            // draw rectangle only when title auto placement is on in both the view
                            // and the title.
                            bnd.m_rectVertical = new RectangleF(NS + 1, fY2, MS - PS - NS - 2, fY1 - fY2 + 1);

                            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && bnd.m_title.m_bAutoPlacement)
                            {
                                bnd.m_rectVertical.Intersect((RectangleF)m_viewXY.m_rectangleGraphDraw);
                            }

                            // The filled rectangle spans the same area as m_rectVertical's X and
                            // width and the rounded Y range, clipped to the graph draw rectangle;
                            // rf serves only as the clip.
                            RectangleF rAutoPlaceArea = new RectangleF();
                            rAutoPlaceArea.X = bnd.m_rectVertical.X;
                            rAutoPlaceArea.Y = fY2;
                            rAutoPlaceArea.Width = bnd.m_rectVertical.Width;
                            rAutoPlaceArea.Height = fY1 - fY2 + 1;

                            rAutoPlaceArea.Intersect((RectangleF)m_viewXY.m_rectangleGraphDraw);

                            var rects = new List<RectangleF> { rAutoPlaceArea };

                            var fills = new List<Fill> { bnd.m_fill };

                            m_rd.SetClipRect(rf);

                            // Add Stencil support
                            bool useStencil = bnd.ZKB != null;
                            // Stencil sequence: clear, draw the band rectangle in white as the
                            // stencil, dispose it, remove the regions from
                            // CreateStencilClearingData, then render with useStencil set and
                            // disable the stencil at the end.
                            if (useStencil)
                            {
                                m_rd.ClearStencil(SU, 0);

                                var stencilDrawData = m_rd.MakeRectListDrawData(
                                          rects.ToArray().ToRectangleRD(),
                                          System.Drawing.Color.White, System.Drawing.Color.White,
                                          Arction.RenderingDefinitions.Direction.TopToBottomGradient, 0.0f, System.Drawing.Color.White);

                                m_rd.DrawDataAsStencil(stencilDrawData);
                                DrawData.Dispose(stencilDrawData);

                                var drawStencils = CreateStencilClearingData(bnd, fFrom, fTo, fYOffsetFrom, fYOffsetTo);
                                m_rd.ClearDataFromStencil(drawStencils);
                                DrawData.Dispose(drawStencils);
                            }

                            RenderHorizontalBand(rects, fills, 0d, bnd.m_fBorderWidth, bnd.m_colorBorder, useStencil);

                            // When the title is hidden, YJE is called with it instead of drawing
                            // it.
                            if (bnd.m_title.m_bVisible)
                                RenderBandTitle(bnd, iXAxisIndex, DestRz);
                            else
                                m_viewXY.m_autoLabelLocator.YJE(bnd.m_title);

                            // Disable stencil render states
                            if (useStencil)
                                m_rd.DisableStencil();
                        }
                    }
                    else if (bnd.m_enumBinding == AxisBinding.XAxis)
                    {
                        bool bVertBandBehind = false;

                        if (bnd.m_bIsBehind && ePass == LinesAndBands.LinesAndBandsBehindSeries)
                            bVertBandBehind = true;
                        else if (!bnd.m_bIsBehind && ePass == LinesAndBands.LinesAndBandsInfrontOfSeries)
                            bVertBandBehind = true;

                        if (bVertBandBehind == true)
                        {
                            //get x-coordinates
                            UH axisLayout;
                            if (iXAxisIndex == 0)
                                axisLayout = axisX.WK.F;
                            else
                                axisLayout = axisX.WK.H;

                            double graphWidth = axisLayout.I;
                            // The default range is QZ..KS-SZ. With a segment, KS 800 and SZ 20
                            // give a right limit of 780; al.J from 300 to 500.2 gives right
                            // (int)500.7 = 500, left 300 and width 200.
                            int m_iGraphConstAreaWidth = KS - QZ - SZ;
                            int iRenderAreaRight = KS - SZ;
                            int iRenderAreaLeft = QZ;
                            if (al != null)
                            {
                                m_iGraphConstAreaWidth = (int)(iRenderAreaRight < al.J.Right ? iRenderAreaRight : al.J.Right + 0.5f) - (int)(al.J.Left);
                                iRenderAreaLeft = (int)al.J.Left;
                                iRenderAreaRight = (int)(iRenderAreaRight < al.J.Right ? iRenderAreaRight : al.J.Right + 0.5f);
                            }

                            // Pixel X of the band's begin and end, computed by JPC from fFrom, the
                            // ILC results for fFrom and fTo, graphWidth and the render range
                            // above.
                            float iGX1 = (float)axisX.JPC(fFrom, axisX.ILC(fFrom), axisX.ILC(fTo), bnd.m_dValueBegin, graphWidth, m_iGraphConstAreaWidth, iRenderAreaLeft, iRenderAreaRight);
                            float iGX2 = (float)axisX.JPC(fFrom, axisX.ILC(fFrom), axisX.ILC(fTo), bnd.m_dValueEnd, graphWidth, m_iGraphConstAreaWidth, iRenderAreaLeft, iRenderAreaRight);

                            iGX1 = MathRoutines.RoundToInt(iGX1);
                            iGX2 = MathRoutines.RoundToInt(iGX2);

                            float right, left;
                            // Sorted so that left <= right whatever the order of begin and end.
                            if (iGX2 > iGX1)
                            {
                                right = iGX2;
                                left = iGX1;
                            }
                            else
                            {
                                left = iGX2;
                                right = iGX1;
                            }

                            // A band lying wholly left of m_iMarginLeft or right of KS -
                            // m_iMarginRight has its title passed to YJE, its colours restored and
                            // is skipped. For example right 30 with a left margin of 50 is
                            // skipped.
                            if (right < m_viewXY.m_iMarginLeft || KS - m_viewXY.m_iMarginRight < left)
                            {
                                m_viewXY.m_autoLabelLocator.YJE(bnd.m_title);
                                bnd.m_fill.m_color = cFillColor;
                                bnd.m_fill.m_colorGradient = cFillColor2;
                                bnd.m_fill.m_bitmapFill.m_imageTintColor = cFillColor3;
                                continue;
                            }

                            // Extends the strip by the border width above and below the graph draw
                            // rectangle, and makes it right - left + 1 wide.
                            float borderWidhtForTopMarginAdjustment = bnd.m_fBorderWidth;
                            var rf = new RectangleF(left, m_viewXY.m_rectangleGraphDraw.Top - borderWidhtForTopMarginAdjustment, right - left + 1, m_viewXY.m_rectangleGraphDraw.Height + borderWidhtForTopMarginAdjustment * 2);

                            // This intersection feeds only the emptiness test; rf is rebuilt right
                            // after the test, so drawing uses the unintersected rectangle.
                            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && bnd.m_title.m_bAutoPlacement)
                            {
                                rf.Intersect((RectangleF)DestRz);
                            }

                            // An empty rectangle gets the same cleanup as a band outside the
                            // margins.
                            if (rf.Width <= 0 || rf.Height <= 0)
                            {
                                m_viewXY.m_autoLabelLocator.YJE(bnd.m_title);
                                bnd.m_fill.m_color = cFillColor;
                                bnd.m_fill.m_colorGradient = cFillColor2;
                                bnd.m_fill.m_bitmapFill.m_imageTintColor = cFillColor3;
                                continue;
                            }

                            rf = new RectangleF(left, m_viewXY.m_rectangleGraphDraw.Top - borderWidhtForTopMarginAdjustment, right - left + 1, m_viewXY.m_rectangleGraphDraw.Height + borderWidhtForTopMarginAdjustment * 2);

                            var rects = new List<RectangleF> { rf };

                            var fills = new List<Fill> { bnd.m_fill };

                            // Add Stencil support
                            bool useStencil = bnd.ZKB != null;
                            if (useStencil)
                            {
                                m_rd.ClearStencil(SU, 0);

                                var stencilDrawData = m_rd.MakeRectListDrawData(
                                          rects.ToArray().ToRectangleRD(),
                                          System.Drawing.Color.White, System.Drawing.Color.White,
                                          Arction.RenderingDefinitions.Direction.TopToBottomGradient, 0.0f, System.Drawing.Color.White);

                                m_rd.DrawDataAsStencil(stencilDrawData);
                                DrawData.Dispose(stencilDrawData);

                                var drawStencils = CreateStencilClearingData(bnd, fFrom, fTo, m_viewXY.m_rectangleGraphDraw.Top, m_viewXY.m_rectangleGraphDraw.Height);
                                m_rd.ClearDataFromStencil(drawStencils);
                                DrawData.Dispose(drawStencils);
                            }

                            RenderHorizontalBand(rects, fills, 0d, bnd.m_fBorderWidth, bnd.m_colorBorder, useStencil);

                            // The full rectangle is added to WNB for index 0 or to XNB otherwise;
                            // after intersecting with DestRz a second copy is added, so each drawn
                            // band adds two rectangles.
                            if (iXAxisIndex == 0)
                                bnd.WNB.Add(rf);
                            else
                                bnd.XNB.Add(rf);

                            if (bnd.m_title.m_bVisible)
                                RenderBandTitle(bnd, iXAxisIndex, DestRz);
                            else
                                m_viewXY.m_autoLabelLocator.YJE(bnd.m_title);

                            rf.Intersect((RectangleF)DestRz);

                            if (iXAxisIndex == 0)
                                bnd.WNB.Add(rf);
                            else
                                bnd.XNB.Add(rf);

                            // Disable stencil render states
                            if (useStencil)
                                m_rd.DisableStencil();
                        }
                    }

                    // Restores the untinted colours so that highlight blending starts from the
                    // original fill next time instead of building on the previous tint.
                    bnd.m_fill.m_color = cFillColor;
                    bnd.m_fill.m_colorGradient = cFillColor2;
                    bnd.m_fill.m_bitmapFill.m_imageTintColor = cFillColor3;
                }
            }

            // Final restore of the values saved on entry, mirrored into the view's margins.
            KS = iParentWidth;
            QZ = iParentMarginLeft;
            SZ = iParentMarginRight;
            m_viewXY.m_iMarginLeft = QZ;
            m_viewXY.m_iMarginRight = SZ;
        }
        #endregion

    } // class LightningChartUltimate
} // namespace Arction.Wpf.Charting
