/*
 * Draws the XY view's constant lines and bands for one X axis, one X segment and one layer, and
 * applies highlight styling to them. LYC walks m_viewXY.m_listConstantLineSeries and MYC walks
 * m_viewXY.m_listBands. Each method first checks an item's axis assignment through the view's RND
 * or SND and throws ChartException with MessageType.InvalidAxisIndexForSeries when that check
 * fails. It then draws only items whose m_bIsBehind flag matches the layer: behind items in the
 * pass where layer is default(LB), front items in the LB.C pass. Both narrow drawing with clip
 * rectangles, and with a stencil built from XUC's mask when XJB is set. When the X axis's VYB or
 * the given range applies, both carry an edge position across calls in BDB, guarded by ADB, so
 * each call starts where the previous one stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using A;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
    {
        #region Highlight

        /// <summary>
        ///   Method that highlight single constant line.
        /// </summary>
        private void LYC(AxisX axisX, global::A.LB layer, int segmentIndex, Rectangle graphArea)
        {
            // With no constant lines there is nothing to draw, and returning here happens before
            // the anti-alias state is read, so nothing has to be restored.
            if (m_viewXY.m_listConstantLineSeries == null || m_viewXY.m_listConstantLineSeries.Count < 1)
            {
                return;
            }

            // Each drawn line switches anti-aliasing to its own style setting, so the state found
            // on entry is saved here and put back after the loop.
            bool antiAliasWasActive = m_rd.AntiAliasActive();
            float segmentTop = 0f;
            float segmentHeight = 0f;
            float lineY;
            // skip is passed by reference to each line's TAE, and its value decides whether that
            // line is drawn.
            bool skip = false;
            // Layered is assumed when the view has no axis layout; only Stacked and Segmented turn
            // on the per-segment vertical clipping further down.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            foreach (ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
            {
                // Lines that are hidden or that lack either axis index are passed over without any
                // validation.
                if (constantLine.m_iAssignXAxisIndex >= 0 &&
                    constantLine.m_iAssignYAxisIndex >= 0 &&
                    constantLine.m_bVisible)
                {
                    // When PAE reports false for the view, YEC is run with the view before the
                    // line's axis assignment is validated.
                    if (!constantLine.PAE(m_viewXY))
                    {
                        constantLine.YEC(m_viewXY);
                    }
                    // This check runs before the comparison with axisX, so an invalid assignment
                    // aborts the whole pass even for a line that belongs to another X axis.
                    if (!m_viewXY.RND(constantLine))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27088), false);
                    }
                    // Only lines whose DP is the X axis being drawn continue, and only those get
                    // the Y-axis check through SND.
                    if (ReferenceEquals(constantLine.DP, axisX))
                    {
                        if (!m_viewXY.SND(constantLine))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27211), false);
                        }
                        // && binds tighter than ||, so a front line draws only in the LB.C pass
                        // and a behind line only in the default(LB) pass; any other layer value
                        // draws no constant line.
                        if (!constantLine.m_bIsBehind && layer == global::A.LB.C ||
                            constantLine.m_bIsBehind && layer == default(global::A.LB))
                        {
                            AxisY axisY = constantLine.EP;
                            // The segment top and height of the line's own Y axis feed both the Y
                            // conversion and the stacked-layout clip below.
                            axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                            constantLine.TAE(ref skip);
                            if (!skip)
                            {
                                // Drops the cached LDB so the block below rebuilds it when LO is
                                // nonzero with a highlight mode other than None, when LO and MO
                                // differ, or when the line is highlighted. A highlighted line is
                                // built with a blended color and a wider pen, so a cached plain
                                // version cannot be reused.
                                if (constantLine.LO != 0 && constantLine.m_mouseHighlight != MouseOverHighlight.None ||
                                    constantLine.LO != constantLine.MO ||
                                    constantLine.IsHighlighted())
                                {
                                    DrawData.DisposeAndNull(ref constantLine.LDB);
                                }
                                // Anti-aliasing follows this line's style and is on only for
                                // LineAntialias.Normal.
                                m_rd.EnableAntiAlias(constantLine.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                // gap stays -1 unless VYB is set with a non-negative index; in
                                // that case the gap of that DZB entry is used instead.
                                float gap = -1f;
                                bool reversed = axisX.m_bReversed;
                                if (global::A.FE.O(axisX.VYB, null) && 0 <= axisX.VYB.I)
                                {
                                    gap = axisX.DZB[axisX.VYB.I].m_fGap;
                                }
                                // Segment 0 takes its horizontal edges from DP.MYB and other
                                // segments from DP.NYB. These edges bound the clip rectangle,
                                // while the line's own points always run from GM to au - IM.
                                int leftEdge;
                                if (segmentIndex != 0)
                                {
                                    leftEdge = constantLine.DP.NYB.Left;
                                }
                                else
                                {
                                    leftEdge = constantLine.DP.MYB.Left;
                                }
                                float left = leftEdge;
                                int rightEdge;
                                if (segmentIndex != 0)
                                {
                                    rightEdge = constantLine.DP.NYB.Right;
                                }
                                else
                                {
                                    rightEdge = constantLine.DP.MYB.Right;
                                }
                                float right = rightEdge;
                                // When JLE reports true for this segment, the draw data is rebuilt
                                // on every call and disposed right after drawing instead of being
                                // kept in LDB.
                                bool rebuildEachTime = axisX.JLE(segmentIndex);
                                RectangleF clipRect;
                                if (constantLine.LDB == null || rebuildEachTime)
                                {
                                    // LDB can still be set here only when rebuildEachTime forced
                                    // the rebuild, so it is released before being replaced.
                                    if (constantLine.LDB != null)
                                    {
                                        DrawData.DisposeAndNull(ref constantLine.LDB);
                                    }
                                    // PJE turns the line's value into the Y coordinate within its
                                    // Y axis segment, and both points of the line use that Y.
                                    lineY = axisY.PJE(constantLine.m_dValue, segmentTop, segmentHeight);
                                    // The edge chaining applies only when VYB is set and draw data
                                    // is rebuilt per call; otherwise the clip keeps the MYB or NYB
                                    // edges.
                                    if (global::A.FE.O(axisX.VYB, null) && rebuildEachTime)
                                    {
                                        if (reversed)
                                        {
                                            if (!constantLine.ADB)
                                            {
                                                right = constantLine.BDB;
                                            }
                                            // On a reversed axis the pieces advance leftwards: the
                                            // new left edge is VYB.J.Left minus the gap, truncated
                                            // to int, and it is stored in BDB to become the right
                                            // edge of the next call.
                                            left = (int)(axisX.VYB.J.Left - gap);
                                            constantLine.BDB = left;
                                        }
                                        else
                                        {
                                            // Unless ADB is set, the left edge continues from the
                                            // BDB stored by the previous call. For example, with
                                            // VYB.J.Right 200 and gap 5, right becomes 205 and BDB
                                            // 205, so the next call's clip starts at x 205.
                                            if (!constantLine.ADB)
                                            {
                                                left = constantLine.BDB;
                                            }
                                            right = axisX.VYB.J.Right + gap;
                                            constantLine.BDB = (int)right;
                                        }
                                    }
                                    // NDB is a rectangle centred on lineY whose height is the line
                                    // width truncated to int; lineY 100 and width 3 give top
                                    // (int)98.5 = 98 and height 3. It starts at az with width aw -
                                    // az - ba.
                                    if (segmentIndex == 0)
                                    {
                                        constantLine.NDB = new Rectangle(az,
                                            (int)(lineY - constantLine.m_lineStyle.m_fWidth / 2f),
                                            aw - az - ba,
                                            (int)constantLine.m_lineStyle.m_fWidth);
                                    }
                                    else
                                    {
                                        constantLine.NDB = new Rectangle(az,
                                            (int)(lineY - constantLine.m_lineStyle.m_fWidth / 2f),
                                            aw - az - ba,
                                            (int)constantLine.m_lineStyle.m_fWidth);
                                    }
                                    // AB records on the line whether its current draw data was
                                    // built highlighted.
                                    if (constantLine.IsHighlighted())
                                    {
                                        Color highlightColor = DefaultColors.SimpleHighlightGradient;
                                        float extraWidth = 0f;
                                        // Blink mode blends toward the color in ad and increments
                                        // ar; the other modes blend toward
                                        // DefaultColors.SimpleHighlightGradient. Both make the pen
                                        // 2 wider.
                                        if (constantLine.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            constantLine.AB = true;
                                            highlightColor = ad;
                                            ar = ar + 1;
                                            extraWidth = 2f;
                                        }
                                        else
                                        {
                                            constantLine.AB = true;
                                            highlightColor = DefaultColors.SimpleHighlightGradient;
                                            extraWidth = 2f;
                                        }
                                        // The line is a two-point horizontal segment at lineY from
                                        // GM to au - IM, and its color is the style color blended
                                        // by CalculateGradient toward highlightColor with factor
                                        // 50.
                                        constantLine.LDB = m_rd.MakeLineDrawData(new[]
                                            {
                                                new PointFloat(GM, lineY),
                                                new PointFloat(au - IM, lineY)
                                            }, false,
                                            constantLine.m_lineStyle.m_fWidth + extraWidth,
                                            constantLine.m_lineStyle.m_enumPattern,
                                            constantLine.m_lineStyle.m_iPatternScale,
                                            constantLine.m_lineStyle.m_enumAntiAliasing,
                                            constantLine.m_lineStyle.m_color.CalculateGradient(highlightColor, 50d).ToArgb(),
                                            (LineJointMitering)constantLine.m_lineStyle.KO,
                                            true,
                                            false);
                                    }
                                    else
                                    {
                                        // The plain variant uses the style's own width and color
                                        // unchanged.
                                        constantLine.AB = false;
                                        constantLine.LDB = m_rd.MakeLineDrawData(new[]
                                            {
                                                new PointFloat(GM, lineY),
                                                new PointFloat(au - IM, lineY)
                                            }, false,
                                            constantLine.m_lineStyle.m_fWidth,
                                            constantLine.m_lineStyle.m_enumPattern,
                                            constantLine.m_lineStyle.m_iPatternScale,
                                            constantLine.m_lineStyle.m_enumAntiAliasing,
                                            constantLine.m_lineStyle.m_color.ToArgb(),
                                            (LineJointMitering)constantLine.m_lineStyle.KO,
                                            true,
                                            false);
                                    }
                                }
                                // The clip is graphArea cut horizontally to left..right, which
                                // decides how much of the full-width line actually appears.
                                clipRect = graphArea;
                                clipRect.X = left;
                                clipRect.Width = right - left;
                                // ADB is cleared once a line has passed through here, so later
                                // calls in the chain take their starting edge from BDB.
                                constantLine.ADB = false;
                                // For stacked or segmented Y axes with m_bLimitYToStackSegment,
                                // the clip is also cut vertically to the line's segment and kept
                                // inside graphArea.
                                if (constantLine.m_bLimitYToStackSegment &&
                                    (YAxesLayout.Stacked == yAxesLayout || YAxesLayout.Segmented == yAxesLayout))
                                {
                                    RectangleF segmentClip = new RectangleF(clipRect.Left, segmentTop, clipRect.Width, segmentHeight);
                                    segmentClip.Intersect(graphArea);
                                    m_rd.SetClipRect(segmentClip);
                                }
                                else
                                {
                                    m_rd.SetClipRect(clipRect);
                                }
                                // With XJB set, the stencil is cleared, filled from VL, and then
                                // has XUC's mask data cleared out of it before the line is drawn.
                                if (constantLine.XJB != null)
                                {
                                    m_rd.ClearStencil(AF, 0);
                                    m_rd.DrawDataAsStencil(VL);
                                    object maskData = XUC(constantLine, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                                    m_rd.ClearDataFromStencil(maskData);
                                    // The mask draw data is released right away because only its
                                    // effect on the stencil is needed.
                                    DrawData.Dispose(maskData);
                                }
                                m_rd.DrawWithDrawData(constantLine.LDB);
                                // The stencil is switched off again so later drawing is not
                                // limited by it.
                                if (constantLine.XJB != null)
                                {
                                    m_rd.DisableStencil();
                                }
                                // Per-call draw data is not kept, so the next call rebuilds it
                                // with the next chained edge.
                                if (rebuildEachTime)
                                {
                                    DrawData.DisposeAndNull(ref constantLine.LDB);
                                }
                            }
                        }
                    }
                }
            }
            // Restores the anti-alias state saved on entry after every line has had its own
            // setting applied.
            m_rd.EnableAntiAlias(antiAliasWasActive);
        }

        /// <summary>
        ///   Method that highlight single band.
        /// </summary>
        private void MYC(AxisX axisX, global::A.LB layer, double minimum, double maximum, int segmentIndex,
                         Rectangle graphArea, int rangeIndex = -1)
        {
            float segmentTop;
            float segmentHeight;
            float bandBottom;
            float bandTop;
            float bandRight;
            float bandLeft;
            bool skip = false;
            // au, GM and IM are saved on entry and written back, together with the view's margin
            // fields, before each exception thrown here and at the end. Any change the calls in
            // between make to them therefore does not outlive this method.
            int savedWidth = au;
            int savedMarginLeft = GM;
            int savedMarginRight = IM;
            global::A.FE range = null;
            // The default rangeIndex of -1 means no range is used; otherwise range comes from
            // RYB.A for segment 0 and from RYB.C for other segments.
            if (0 <= rangeIndex)
            {
                if (segmentIndex == 0)
                {
                    range = axisX.RYB.A[rangeIndex];
                }
                else
                {
                    range = axisX.RYB.C[rangeIndex];
                }
            }
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // With a null band list nothing is drawn, but the restoring code at the end still
            // runs.
            if (m_viewXY.m_listBands != null)
            {
                foreach (Band band in m_viewXY.m_listBands)
                {
                    if (band.m_bVisible)
                    {
                        // YEC is run with the view when the axis reference matching the band's
                        // binding is missing.
                        if (band.DP == null && band.m_enumBinding == AxisBinding.XAxis ||
                            band.EP == null && band.m_enumBinding == AxisBinding.YAxis)
                        {
                            band.YEC(m_viewXY);
                        }
                        // An X-bound band with an invalid assignment stops the pass, and the saved
                        // values are written back first so the exception leaves them as they were
                        // on entry.
                        if (band.m_enumBinding == AxisBinding.XAxis && !m_viewXY.RND(band))
                        {
                            au = savedWidth;
                            GM = savedMarginLeft;
                            IM = savedMarginRight;
                            m_viewXY.m_iMarginLeft = GM;
                            m_viewXY.m_iMarginRight = IM;
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27334), false);
                        }
                        // valueMin and valueMax hold the band's ends in ascending order whatever
                        // order they were set in.
                        double valueMin = band.m_dValueBegin;
                        double valueMax = band.m_dValueEnd;
                        if (band.m_dValueEnd < band.m_dValueBegin)
                        {
                            valueMin = band.m_dValueEnd;
                            valueMax = band.m_dValueBegin;
                        }
                        // Y-bound bands always pass this test. X-bound bands pass only for this
                        // axisX and only if they overlap minimum..maximum; with 0..10 shown, a
                        // band from 12 to 15 is skipped because 10 < 12.
                        if (band.m_enumBinding != AxisBinding.XAxis ||
                            ReferenceEquals(band.DP, axisX) && !(maximum < valueMin) && !(valueMax < minimum))
                        {
                            // Y-bound bands get their Y-axis check through SND, with the same
                            // restore-before-throw order.
                            if (band.m_enumBinding == AxisBinding.YAxis && !m_viewXY.SND(band))
                            {
                                au = savedWidth;
                                GM = savedMarginLeft;
                                IM = savedMarginRight;
                                m_viewXY.m_iMarginLeft = GM;
                                m_viewXY.m_iMarginRight = IM;
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27395), false);
                            }
                            AxisY bandAxisY = band.EP;
                            // When TAE sets skip, the band is neither drawn nor recolored.
                            band.TAE(ref skip);
                            if (!skip)
                            {
                                Rectangle clipArea;
                                // X-bound bands clip to graphArea and Y-bound bands to
                                // m_viewXY.AU.
                                if (band.m_enumBinding == AxisBinding.XAxis)
                                {
                                    clipArea = graphArea;
                                }
                                else
                                {
                                    clipArea = m_viewXY.AU;
                                }
                                // With m_bLimitYToStackSegment and a stacked or segmented layout,
                                // the clip spans AU's width but only the segment's rows,
                                // intersected with the clip area.
                                if (bandAxisY != null && band.m_bLimitYToStackSegment)
                                {
                                    float segmentClipTop;
                                    bandAxisY.GetGraphSegmentTopAndHeight(out segmentClipTop, out segmentHeight);
                                    if (YAxesLayout.Stacked == yAxesLayout || YAxesLayout.Segmented == yAxesLayout)
                                    {
                                        RectangleF segmentClip = new RectangleF(m_viewXY.AU.Left, segmentClipTop,
                                                                                m_viewXY.AU.Width, segmentHeight);
                                        segmentClip.Intersect(clipArea);
                                        m_rd.SetClipRect(segmentClip);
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
                                // Highlighting edits the band's own fill, so the three colors are
                                // saved here and written back after drawing and before each early
                                // continue.
                                Color savedColor = band.m_fill.m_color;
                                Color savedGradientColor = band.m_fill.m_colorGradient;
                                Color savedTintColor = band.m_fill.m_bitmapFill.m_imageTintColor;
                                // Highlighted fills are blended by CalculateGradient with factor
                                // 40, toward ad in Blink mode and toward
                                // DefaultColors.SimpleHighlightGradient otherwise.
                                if (band.IsHighlighted())
                                {
                                    if (band.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        band.AB = true;
                                        band.m_fill.m_color = savedColor.CalculateGradient(ad, 40d);
                                        band.m_fill.m_colorGradient = savedGradientColor.CalculateGradient(ad, 40d);
                                        band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor.CalculateGradient(ad, 40d);
                                        // Blink mode also increments ar, as the constant-line path
                                        // does.
                                        ar++;
                                    }
                                    else
                                    {
                                        band.AB = true;
                                        band.m_fill.m_color = savedColor.CalculateGradient(DefaultColors.SimpleHighlightGradient, 40d);
                                        band.m_fill.m_colorGradient = savedGradientColor.CalculateGradient(DefaultColors.SimpleHighlightGradient, 40d);
                                        band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor.CalculateGradient(DefaultColors.SimpleHighlightGradient, 40d);
                                    }
                                }
                                else
                                {
                                    band.AB = false;
                                }
                                if (band.m_enumBinding == AxisBinding.YAxis)
                                {
                                    // The layer rule matches the constant-line path: behind bands
                                    // draw in the default(LB) pass and front bands in the LB.C
                                    // pass.
                                    bool drawOnThisLayer = false;
                                    if (band.m_bIsBehind && layer == default(global::A.LB))
                                    {
                                        drawOnThisLayer = true;
                                    }
                                    else if (!band.m_bIsBehind && layer == global::A.LB.C)
                                    {
                                        drawOnThisLayer = true;
                                    }
                                    if (drawOnThisLayer)
                                    {
                                        band.EP.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                                        float beginY = bandAxisY.PJE(band.m_dValueBegin, segmentTop, segmentHeight);
                                        float endY = bandAxisY.PJE(band.m_dValueEnd, segmentTop, segmentHeight);
                                        // bandTop is set to the smaller Y whatever order the ends
                                        // map to, and both are then rounded to whole pixels.
                                        if (beginY > endY)
                                        {
                                            bandBottom = beginY;
                                            bandTop = endY;
                                        }
                                        else
                                        {
                                            bandTop = beginY;
                                            bandBottom = endY;
                                        }
                                        bandTop = MathRoutines.RoundToInt(bandTop);
                                        bandBottom = MathRoutines.RoundToInt(bandBottom);
                                        // The default horizontal edges come from MYB for segment 0
                                        // and from NYB for other segments.
                                        float left = segmentIndex == 0 ? axisX.MYB.Left : axisX.NYB.Left;
                                        float right = segmentIndex == 0 ? axisX.MYB.Right : axisX.NYB.Right;
                                        bool reversed = axisX.m_bReversed;
                                        // borderMargin is the border width truncated plus one, so
                                        // a border of 2.5 gives 3.
                                        float borderMargin = (int)band.m_fBorderWidth + 1f;
                                        RectangleF bandClip;
                                        float gap = -1f;
                                        // With a range, the edges chain through BDB and ADB as for
                                        // constant lines, except that the reversed left edge is
                                        // pulled a further 0.5 left.
                                        if (global::A.FE.O(range, null))
                                        {
                                            if (0 <= range.I)
                                            {
                                                gap = axisX.DZB[range.I].m_fGap;
                                            }
                                            if (reversed)
                                            {
                                                if (!band.ADB)
                                                {
                                                    right = band.BDB;
                                                }
                                                left = axisX.VYB.J.Left - gap - 0.5f;
                                                band.BDB = (int)left;
                                            }
                                            else
                                            {
                                                if (!band.ADB)
                                                {
                                                    left = band.BDB;
                                                }
                                                right = axisX.VYB.J.Right + gap;
                                                band.BDB = (int)right;
                                            }
                                            // The height adds 1 so both edge rows are covered; a
                                            // top of 40 and a bottom of 60 give height 21.
                                            bandClip = new RectangleF(left, bandTop, right - left, bandBottom - bandTop + 1f);
                                        }
                                        else
                                        {
                                            // Without a range, the clip starts at az and is
                                            // widened by borderMargin on each side so the border
                                            // is not cut off.
                                            left = az - borderMargin;
                                            right = aw - ba - az + 2 * borderMargin;
                                            bandClip = new RectangleF(az - borderMargin, bandTop,
                                                                      aw - ba - az + 2 * borderMargin,
                                                                      bandBottom - bandTop + 1f);
                                        }
                                        // ADB is cleared so the next chained call starts from the
                                        // stored BDB.
                                        band.ADB = false;
                                        // UCB keeps the band's horizontal strip on the band after
                                        // this call, and it is cut to AU when series-title auto
                                        // placement is on for both the view and this title.
                                        band.UCB = new RectangleF(az + 1, bandTop, aw - ba - (az + 2), bandBottom - bandTop + 1f);
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement &&
                                            band.m_title.m_bAutoPlacement)
                                        {
                                            band.UCB.Intersect(m_viewXY.AU);
                                        }
                                        // The fill rectangle takes UCB's horizontal extent and is
                                        // kept inside AU.
                                        RectangleF fillRect = new RectangleF(band.UCB.Left, bandTop, band.UCB.Width,
                                                                             bandBottom - bandTop + 1f);
                                        fillRect.Intersect(m_viewXY.AU);
                                        List<RectangleF> rects = new List<RectangleF>();
                                        rects.Add(fillRect);
                                        List<Fill> fills = new List<Fill>();
                                        fills.Add(band.m_fill);
                                        // bandClip replaces the clip set earlier, so it is the
                                        // clip in force while the fill is drawn.
                                        m_rd.SetClipRect(bandClip);
                                        // With XJB set, the stencil is built from the band
                                        // rectangle itself, and then XUC's mask, computed over
                                        // this segment's rows, is cleared out of it.
                                        bool useStencil = band.XJB != null;
                                        if (useStencil)
                                        {
                                            m_rd.ClearStencil(AF, 0);
                                            object stencilData = m_rd.MakeRectListDrawData(rects.ToArray(), Color.White, Color.White,
                                                                                           default(Arction.RenderingDefinitions.Direction),
                                                                                           0f, Color.White);
                                            m_rd.DrawDataAsStencil(stencilData);
                                            DrawData.Dispose(stencilData);
                                            object maskData = XUC(band, minimum, maximum, segmentTop, segmentHeight);
                                            m_rd.ClearDataFromStencil(maskData);
                                            DrawData.Dispose(maskData);
                                        }
                                        // PYC fills the rectangle list with the matching fill list
                                        // and draws the border with the band's width and color,
                                        // honouring the stencil when useStencil is true.
                                        PYC(rects, fills, 0d, band.m_fBorderWidth, band.m_colorBorder, useStencil);
                                        // A hidden title is handed to the auto label locator's MJD
                                        // instead of being drawn by QYC.
                                        if (band.m_title.m_bVisible)
                                        {
                                            QYC(band, segmentIndex, graphArea);
                                        }
                                        else
                                        {
                                            m_viewXY.m_autoLabelLocator.MJD(band.m_title);
                                        }
                                        if (useStencil)
                                        {
                                            m_rd.DisableStencil();
                                        }
                                    }
                                }
                                else if (band.m_enumBinding == AxisBinding.XAxis)
                                {
                                    bool drawOnThisLayer = false;
                                    if (band.m_bIsBehind && layer == default(global::A.LB))
                                    {
                                        drawOnThisLayer = true;
                                    }
                                    else if (!band.m_bIsBehind && layer == global::A.LB.C)
                                    {
                                        drawOnThisLayer = true;
                                    }
                                    if (drawOnThisLayer)
                                    {
                                        global::A.EE scale;
                                        if (segmentIndex == 0)
                                        {
                                            scale = axisX.RYB.F;
                                        }
                                        else
                                        {
                                            scale = axisX.RYB.H;
                                        }
                                        double scaleValue = scale.I;
                                        // By default the pixel extent runs from GM to au - IM.
                                        int plotWidth = au - GM - IM;
                                        float plotLeft = GM;
                                        float plotRight = au - IM;
                                        // A range narrows the extent to its J rectangle. For
                                        // example, with plotRight 800 and J.Right 300.2, plotRight
                                        // becomes (int)300.7 = 300 and plotWidth becomes 300 -
                                        // plotLeft.
                                        if (global::A.FE.O(range, null))
                                        {
                                            plotLeft = (int)range.J.Left;
                                            plotRight = (int)(plotRight < range.J.Right ? plotRight : range.J.Right + 0.5f);
                                            plotWidth = (int)(plotRight - plotLeft);
                                        }
                                        // LLE maps each band end to an X pixel from the shown
                                        // minimum, the SIE values of minimum and maximum, the
                                        // scale and the pixel extent.
                                        float beginX = (float)axisX.LLE(minimum, axisX.SIE(minimum), axisX.SIE(maximum),
                                                                         band.m_dValueBegin, scaleValue, plotWidth, plotLeft, plotRight);
                                        float endX = (float)axisX.LLE(minimum, axisX.SIE(minimum), axisX.SIE(maximum),
                                                                       band.m_dValueEnd, scaleValue, plotWidth, plotLeft, plotRight);
                                        // After rounding, the ends are ordered so that bandLeft ≤
                                        // bandRight.
                                        beginX = MathRoutines.RoundToInt(beginX);
                                        endX = MathRoutines.RoundToInt(endX);
                                        if (endX > beginX)
                                        {
                                            bandRight = endX;
                                            bandLeft = beginX;
                                        }
                                        else
                                        {
                                            bandLeft = endX;
                                            bandRight = beginX;
                                        }
                                        // A band wholly outside the margins is skipped. With
                                        // m_iMarginLeft 50, au 800 and m_iMarginRight 20, the
                                        // visible span is 50..780, so a band from 10 to 40 is
                                        // skipped.
                                        if (bandRight < m_viewXY.m_iMarginLeft || au - m_viewXY.m_iMarginRight < bandLeft)
                                        {
                                            m_viewXY.m_autoLabelLocator.MJD(band.m_title);
                                            // The skip path restores the fill colors itself
                                            // because continue bypasses the restore at the end of
                                            // the loop body.
                                            band.m_fill.m_color = savedColor;
                                            band.m_fill.m_colorGradient = savedGradientColor;
                                            band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                                            continue;
                                        }
                                        // The band runs the full AU height, extended by the border
                                        // width above and below, and its width adds 1 to include
                                        // both edge columns.
                                        float borderWidth = band.m_fBorderWidth;
                                        RectangleF bandRect = new RectangleF(bandLeft, m_viewXY.AU.Top - borderWidth,
                                                                             bandRight - bandLeft + 1f,
                                                                             m_viewXY.AU.Height + borderWidth * 2);
                                        // This intersection only feeds the emptiness test below;
                                        // the rectangle is rebuilt at full size before drawing.
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement &&
                                            band.m_title.m_bAutoPlacement)
                                        {
                                            bandRect.Intersect(graphArea);
                                        }
                                        // A band with nothing left inside graphArea hands its
                                        // title to MJD, restores its colors and is skipped.
                                        if (bandRect.Width <= 0 || bandRect.Height <= 0)
                                        {
                                            m_viewXY.m_autoLabelLocator.MJD(band.m_title);
                                            band.m_fill.m_color = savedColor;
                                            band.m_fill.m_colorGradient = savedGradientColor;
                                            band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                                            continue;
                                        }
                                        // The rebuilt rectangle undoes the earlier intersection so
                                        // the band is drawn at its full height.
                                        bandRect = new RectangleF(bandLeft, m_viewXY.AU.Top - borderWidth,
                                                                  bandRight - bandLeft + 1f,
                                                                  m_viewXY.AU.Height + borderWidth * 2);
                                        List<RectangleF> rects = new List<RectangleF>();
                                        rects.Add(bandRect);
                                        List<Fill> fills = new List<Fill>();
                                        fills.Add(band.m_fill);
                                        bool useStencil = band.XJB != null;
                                        if (useStencil)
                                        {
                                            m_rd.ClearStencil(AF, 0);
                                            object stencilData = m_rd.MakeRectListDrawData(rects.ToArray(), Color.White, Color.White,
                                                                                           default(Arction.RenderingDefinitions.Direction),
                                                                                           0f, Color.White);
                                            m_rd.DrawDataAsStencil(stencilData);
                                            DrawData.Dispose(stencilData);
                                            // The X-bound mask uses AU's top and height because
                                            // the band covers the whole graph height rather than
                                            // one segment.
                                            object maskData = XUC(band, minimum, maximum, m_viewXY.AU.Top, m_viewXY.AU.Height);
                                            m_rd.ClearDataFromStencil(maskData);
                                            DrawData.Dispose(maskData);
                                        }
                                        PYC(rects, fills, 0d, band.m_fBorderWidth, band.m_colorBorder, useStencil);
                                        // After drawing, the rectangle is cut to graphArea and
                                        // appended to SCB for segment 0 or to TCB otherwise; this
                                        // method does not clear those lists.
                                        bandRect.Intersect(graphArea);
                                        if (segmentIndex == 0)
                                        {
                                            band.SCB.Add(bandRect);
                                        }
                                        else
                                        {
                                            band.TCB.Add(bandRect);
                                        }
                                        if (band.m_title.m_bVisible)
                                        {
                                            QYC(band, segmentIndex, graphArea);
                                        }
                                        else
                                        {
                                            m_viewXY.m_autoLabelLocator.MJD(band.m_title);
                                        }
                                        if (useStencil)
                                        {
                                            m_rd.DisableStencil();
                                        }
                                    }
                                }
                                // Writes back the fill colors so a highlight blend applies only to
                                // this draw and does not build up over later calls.
                                band.m_fill.m_color = savedColor;
                                band.m_fill.m_colorGradient = savedGradientColor;
                                band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                            }
                        }
                    }
                }
            }
            // Restores the saved values and keeps the view's margin fields in step with GM and IM.
            au = savedWidth;
            GM = savedMarginLeft;
            IM = savedMarginRight;
            m_viewXY.m_iMarginLeft = GM;
            m_viewXY.m_iMarginRight = IM;
        }
        #endregion
    }
}
