/*
 * Draws an XY chart's horizontal constant lines, value bands bound to an X or Y axis, the band
 * titles and XY annotations, and does the grid step for an X axis. DLC and ELC draw only the items
 * whose front or back setting matches the layer passed in, so each item is drawn in exactly one of
 * the Background and Foreground passes. ELC builds one rectangle per band, stores it in band.QEB
 * and then calls CLC to fill it and HLC to place its title, and HLC reads that stored rectangle.
 * FLC draws one annotation's shadow, outline parts and fill, then calls GLC for its text. GLC
 * caches the measured text size in aXY.m_rectTextMeasured, which FLC clears before and after each
 * draw. ILC does nothing unless the axis has a visible major grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Draws rectangles with specified style.
        /// </summary>
        private void CLC(List<RectangleF> rects, List<Fill> fillList, int angle, float fBorderWidth,
                                                                   Color colorBorder, bool bHasBevel)
        {
            // rects and fillList are parallel lists: each rectangle is drawn with the fill at the
            // same index, so fillList needs at least as many entries as rects. An empty rects list
            // draws nothing.
            int rectCount = rects.Count;
            // The rectangle from ER.MB is read once, before the loop, and passed unchanged to
            // every XLC call.
            RectangleF clipRect = ER.MB();
            for (int index = 0; index < rectCount; index++)
            {
                RectangleF rect = rects[index];
                Fill fill = fillList[index];
                // Every rectangle gets the same origin of (0.5, 0.5), whatever its size.
                PointFloat brushOrigin = new PointFloat(0.5f, 0.5f);
                // The same border color is given for both border-color arguments, with an inner
                // border and the shared angle and bevel flag.
                XLC(rect, brushOrigin, fill, bHasBevel, clipRect, angle, BorderType.Inner, fBorderWidth, colorBorder, colorBorder);
            }
        }

        /// <summary>
        /// Handles every pair of Y axis and constant line, and acts only on a line whose DB is this
        /// Y axis and whose CB is axisX. Lines that belong to other X axes are left for the calls
        /// made with those axes.
        /// </summary>
        private void DLC(Axes.AxisX axisX, ELayer renderLayer, System.Drawing.Rectangle clipRect)
        {
            float segmentTop = 0.0f;
            float segmentHeight = 0.0f;
            foreach (Axes.AxisY axisY in this.m_viewXY.m_listYAxes)
            {
                foreach (SeriesXY.ConstantLine constantLine in this.m_viewXY.m_listConstantLineSeries)
                {
                    // Both the Y axis and the X axis must match, so a line is processed once per
                    // matching Y axis in the list.
                    if (constantLine.DB == axisY && constantLine.CB == axisX)
                    {
                        // The segment top and height of the line's own Y axis are used for three
                        // things: mapping the value to a pixel, limiting the line to its stack
                        // segment, and building the mask.
                        constantLine.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                        // Lines with m_bIsBehind are drawn only in the Background pass, and all
                        // others only in the Foreground pass.
                        bool inLayer = false;
                        if (constantLine.m_bIsBehind && renderLayer == ELayer.Background)
                            inLayer = true;
                        else if (!constantLine.m_bIsBehind && renderLayer == ELayer.Foreground)
                            inLayer = true;
                        if (inLayer && constantLine.m_bVisible)
                        {
                            // The Y coordinate comes from axisY.BWB with the line value and the
                            // segment bounds, so in a stacked layout the same value maps to a
                            // different height in each segment.
                            float lineY = axisY.BWB(constantLine.m_dValue, segmentTop, segmentHeight);
                            Draw draw = ER;
                            PointFloat[] points = new PointFloat[2];
                            // The line starts one line-width left of 0 and ends one line-width
                            // right of QM, so its ends run past both edges. For example, with QM =
                            // 800 and a width of 2, the line runs from x = -2 to x = 802.
                            points[0] = new PointFloat(-constantLine.m_lineStyle.m_fWidth, lineY);
                            points[1] = new PointFloat(QM + constantLine.m_lineStyle.m_fWidth, lineY);
                            Draw.OC line = draw.IB(points, false, constantLine.m_lineStyle, true);
                            // The segment rectangle is used only when the line asks for it and the
                            // Y axes are Stacked or Segmented. In every other case clipRect is
                            // passed instead.
                            if (constantLine.m_bLimitYToStackSegment)
                            {
                                if (this.m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked ||
                                    this.m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                                {
                                    // The rectangle takes its horizontal extent from clipRect and
                                    // its vertical extent from the segment, and is then
                                    // intersected with clipRect. For example, clipRect (10, 5,
                                    // 200, 300) with segment top 100 and height 80 gives (10, 100,
                                    // 200, 80).
                                    RectangleF segmentRect = new RectangleF((float) clipRect.Left, segmentTop, (float) clipRect.Width, segmentHeight);
                                    segmentRect.Intersect(clipRect);
                                    ER.NB(segmentRect);
                                }
                                else
                                    ER.NB(clipRect);
                            }
                            else
                                ER.NB(clipRect);
                            // Masking steps run only when HCB is set. The mask is built from the
                            // full X axis range and the segment bounds, and ER.CB is called before
                            // it is passed to ER.DB.
                            if (constantLine.HCB != null)
                            {
                                Draw.OC mask = this.MLC(constantLine, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                                ER.CB();
                                ER.DB(mask);
                            }
                            ER.V(line);
                        }

                        // CQB runs for every matched line, including lines that are hidden or
                        // belong to the other layer.
                        constantLine.CQB();
                    }
                }
            }
        }

        /// <summary>
        /// Draws visible bands.
        /// </summary>
        private void ELC(Axes.AxisX axisX, ELayer renderLayer, double xAxisValueMin, double xAxisValueMax,
                         System.Drawing.Rectangle clipRect)
        {
            float segmentTop;
            float segmentHeight;
            float stackTop;
            float bandTop;
            float bandBottom;
            float xRight;
            float xLeft;
            // This rectangle is read before any band changes it and is passed back to ER.NB after
            // the loop.
            RectangleF previousClip = ER.MB();
            // Layered is used whenever the view has no axis layout object.
            YAxesLayout layout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                layout = m_viewXY.m_axisLayout.m_YAxesLayout;
            foreach (SeriesXY.Band band in this.m_viewXY.m_listBands)
            {
                // Hidden bands are skipped at once. These early skips do not reach CQB at the end
                // of the loop.
                if (!band.m_bVisible)
                    continue;
                // Only X-bound bands must belong to axisX. Bands of any other binding are
                // considered in every call, whatever X axis is passed.
                if (band.CB != axisX && band.m_enumBinding == AxisBinding.XAxis)
                    continue;
                // An X-bound band is skipped when its value range lies wholly outside the visible
                // X range. For example, with a visible range of 0 to 10, a band from 12 to 15 is
                // skipped, while a band from 8 to 15 is kept.
                if (band.m_enumBinding == AxisBinding.XAxis &&
                    (xAxisValueMax < band.m_dValueBegin || band.m_dValueEnd < xAxisValueMin))
                    continue;
                Rectangle bandClip;

                // X-bound bands use the clipRect passed in, and all other bands use m_viewXY.ZOB.
                if (band.m_enumBinding == AxisBinding.XAxis)
                    bandClip = clipRect;
                else
                    bandClip = m_viewXY.ZOB;
                Axes.AxisY axisY = band.DB;
                bool hasAxisY = axisY != null;
                // With a Y axis, the stack-segment limit and a Stacked or Segmented layout, the
                // rectangle passed to ER.NB spans ZOB horizontally and the axis segment
                // vertically, intersected with the band rectangle. Otherwise the band rectangle
                // itself is passed.
                if (hasAxisY && band.m_bLimitYToStackSegment)
                {
                    axisY.GetGraphSegmentTopAndHeight(out stackTop, out segmentHeight);
                    if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
                    {
                        RectangleF segmentRect = new RectangleF((float) m_viewXY.ZOB.Left, stackTop, (float) m_viewXY.ZOB.Width, segmentHeight);
                        segmentRect.Intersect(bandClip);
                        ER.NB(segmentRect);
                    }
                    else
                    {
                        ER.NB(bandClip);
                    }
                    
                }
                else
                {
                    ER.NB(bandClip);
                }


                // A Y-bound band whose range lies wholly outside its axis minimum and maximum is
                // skipped, after ER.NB has already been called for it.
                if (band.DB != null && band.m_enumBinding == AxisBinding.YAxis &&
                    (band.DB.m_dMaximum < band.m_dValueBegin || band.m_dValueEnd < band.DB.m_dMinimum))
                    continue;
                // The fill colors are saved so they can be put back on the early-exit paths below
                // and when the band is being dragged.
                Color savedColor = band.m_fill.m_color;
                Color savedGradientColor = band.m_fill.m_colorGradient;
                Color savedTintColor = band.m_fill.m_bitmapFill.m_imageTintColor;
                // axisY was taken from band.DB, so this branch is chosen by the YAxis binding
                // alone.
                if (band.DB == axisY && band.m_enumBinding == AxisBinding.YAxis)
                {
                    band.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                    bool inLayer = false;
                    if (band.m_bIsBehind && renderLayer == ELayer.Background)
                        inLayer = true;
                    else if (!band.m_bIsBehind && renderLayer == ELayer.Foreground)
                        inLayer = true;
                    if (inLayer && band.m_bVisible)
                    {
                        float yBegin = axisY.BWB(band.m_dValueBegin, segmentTop, segmentHeight);
                        float yEnd = axisY.BWB(band.m_dValueEnd, segmentTop, segmentHeight);
                        // Whichever mapped Y is smaller becomes the top, so the height stays
                        // non-negative whatever the direction of the axis.
                        if (yBegin > yEnd)
                        {
                            bandBottom = yBegin;
                            bandTop = yEnd;
                        }
                        else
                        {
                            bandTop = yBegin;
                            bandBottom = yEnd;
                        }
                        // The overlap is the border width truncated to a whole number, plus 1. The
                        // rectangle runs from the left margin minus the overlap to QM minus the
                        // right margin plus the overlap. For example, QM = 800, margins of 60 and
                        // 20 and a border of 2.7 give an overlap of 3, x = 57 and a width of 726.
                        float overlap = (int) band.m_fBorderWidth + 1.0f;
                        RectangleF bandRect = new RectangleF(m_viewXY.m_iMarginLeft - overlap, bandTop,
                                                        QM - m_viewXY.m_iMarginRight - (float) m_viewXY.m_iMarginLeft +
                                                        2.0f*overlap, bandBottom - bandTop + 0.5f);
                        // The rectangle is stored on the band because HLC reads it from QEB to
                        // place the title.
                        band.QEB = bandRect;
                        List<RectangleF> rects = new List<RectangleF>();
                        rects.Add(bandRect);
                        List<Fill> fills = new List<Fill>();
                        fills.Add(band.m_fill);
                        if (band.HCB != null)
                        {
                            Draw.OC mask = MLC(band, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                            // When masking, a white rectangle covering (0, 0, QM, PM) is made with
                            // ER.KB and passed to ER.AB after an ER.BB call. Then ER.CB runs and
                            // the band mask goes to ER.DB.
                            Draw.OC fullArea = ER.KB(new RectangleF(0, 0, QM, PM), 0.0d, Color.White, Color.White, 0.0d);
                            ER.BB();
                            ER.AB(fullArea);
                            ER.CB();
                            ER.DB(mask);
                        }
                        // CLC receives single-entry lists with angle 0 and no bevel, so the band
                        // fill and border are drawn through XLC.
                        CLC(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, false);
                        if (band.m_title.m_bVisible)
                            HLC(band, clipRect);
                        // A second ER.BB call follows the drawing whenever the first one was made
                        // for the mask.
                        if (band.HCB != null)
                            ER.BB();
                    }
                }
                else if (band.m_enumBinding == AxisBinding.XAxis)
                {
                    bool inLayer = false;
                    if (band.m_bIsBehind && renderLayer == ELayer.Background)
                        inLayer = true;
                    else if (!band.m_bIsBehind && renderLayer == ELayer.Foreground)
                        inLayer = true;
                    if (inLayer && band.m_bVisible)
                    {
                        // The X positions come from axisX.BWB with the visible value range. The
                        // two results are then ordered so that the left edge never exceeds the
                        // right edge.
                        float xBegin = axisX.BWB(band.m_dValueBegin, xAxisValueMin, xAxisValueMax);
                        float xEnd = axisX.BWB(band.m_dValueEnd, xAxisValueMin, xAxisValueMax);
                        if (xEnd > xBegin)
                        {
                            xRight = xEnd;
                            xLeft = xBegin;
                        }
                        else
                        {
                            xLeft = xEnd;
                            xRight = xBegin;
                        }
                        // A band that lies wholly left of the left margin or right of the right
                        // margin gives its title to AGD, has its colors restored and is skipped
                        // without calling CQB.
                        if (xRight < m_viewXY.m_iMarginLeft || QM - (float) m_viewXY.m_iMarginRight < xLeft)
                        {
                            m_viewXY.m_autoLabelLocator.AGD(band.m_title);
                            band.m_fill.m_color = savedColor;
                            band.m_fill.m_colorGradient = savedGradientColor;
                            band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                            continue;
                        }
                        // Here the overlap is the raw border width. The rectangle spans the full
                        // ZOB height plus one overlap above and one below, and 0.5 is added to the
                        // width.
                        float overlap = band.m_fBorderWidth;
                        RectangleF bandRect = new RectangleF(xLeft, m_viewXY.ZOB.Top - overlap, xRight - xLeft + 0.5f,
                                                        m_viewXY.ZOB.Height + overlap*2.0f);
                        // The rectangle is intersected with clipRect only when the locator and the
                        // title both have auto-placement enabled.
                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
                            bandRect.Intersect(clipRect);
                        // An intersection can leave nothing, so an empty result is handled like an
                        // off-screen band: the title goes to AGD, the colors are restored and the
                        // band is skipped.
                        if (bandRect.Width <= 0 || bandRect.Height <= 0)
                        {
                            m_viewXY.m_autoLabelLocator.AGD(band.m_title);
                            band.m_fill.m_color = savedColor;
                            band.m_fill.m_colorGradient = savedGradientColor;
                            band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                            continue;
                        }
                        band.QEB = bandRect;
                        List<RectangleF> rects = new List<RectangleF>();
                        rects.Add(bandRect);
                        List<Fill> fills = new List<Fill>();
                        fills.Add(band.m_fill);
                        if (band.HCB != null)
                        {
                            // For X-bound bands the mask uses the ZOB top and height instead of
                            // the band's Y-axis segment.
                            Draw.OC mask = MLC(band, axisX.m_dMinimum, axisX.m_dMaximum, m_viewXY.ZOB.Top, m_viewXY.ZOB.Height);
                            Draw.OC fullArea = ER.KB(new RectangleF(0, 0, QM, PM), 0.0d, Color.White, Color.White, 0.0d);
                            ER.BB();
                            ER.AB(fullArea);
                            ER.CB();
                            ER.DB(mask);
                        }
                        CLC(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, false);
                        if (band.m_title.m_bVisible)
                            HLC(band, clipRect);
                        if (band.HCB != null)
                            ER.BB();
                    }
                }
                // Colors are restored while the band is in the Drag state. In other states the
                // fill colors are left as they are after drawing.
                if (band.C == MouseItemBase.ObjectMouseState.Drag)
                {
                    band.m_fill.m_color = savedColor;
                    band.m_fill.m_colorGradient = savedGradientColor;
                    band.m_fill.m_bitmapFill.m_imageTintColor = savedTintColor;
                }
                band.CQB();
            }
            // The rectangle saved before the loop is passed back to ER.NB, so callers see the same
            // value as before ELC ran.
            ER.NB(previousClip);
        }

        /// <summary>
        /// Draws one annotation in a fixed order: shadow, outline parts with the mask, fill, the FC
        /// item, then text. Each step uses either drawClip or maskClip, chosen below.
        /// </summary>
        private void FLC(double xAxisValueMin, double xAxisValueMax, int xAxisLeft, int xAxisWidth,
                         System.Drawing.Rectangle clipRect, Annotations.AnnotationXY aXY)
        {
            // Sub-node owners are set only when A or B is missing.
            if (aXY.A == null || aXY.B == null)
                aXY.SetSubNodeOwners(this.m_viewXY);
            // The measured text rectangle is cleared before ZSB and again at the end, so GLC
            // measures the text again on every draw.
            aXY.m_rectTextMeasured = Rectangle.Empty;
            aXY.ZSB(xAxisValueMin, xAxisValueMax, xAxisLeft);
            Rectangle drawClip = System.Drawing.Rectangle.Empty;
            Rectangle maskClip = Rectangle.Empty;
            // There are three cases. In the first, the annotation is kept inside the graph
            // margins: drawClip is ZOB, or ZOB intersected with clipRect when clipping is asked
            // for and the axis is in Sweeping mode, and maskClip is clipRect. In the second, the
            // axis is wider than one pixel, and a margin-extended rectangle is used. In the third,
            // the whole control is used.
            if (aXY.m_bLimitInsideGraphMargins)
            {
                if (aXY.m_bClipWhenXAxisSweeping && aXY.CB.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    drawClip = Rectangle.Intersect(this.m_viewXY.ZOB, clipRect);
                else
                    drawClip = this.m_viewXY.ZOB;
                maskClip = clipRect;
            }
            else if (1 < xAxisWidth)
            {
                // The rectangle keeps clipRect's horizontal span, covers the full height from 0 to
                // PM, and is widened into one side margin. Which margin depends on whether
                // xAxisLeft is 0 and whether the axis is reversed. For example, clipRect X = 60
                // and width 300 with a 60-pixel left margin and a non-zero xAxisLeft on a forward
                // axis gives X = 0 and width 360.
                Rectangle marginRect = new Rectangle(clipRect.Location, clipRect.Size);
                marginRect.Y = 0;
                marginRect.Height = this.PM;
                if (xAxisLeft == 0)
                {
                    if (aXY.CB.m_bReversed)
                    {
                        marginRect.X = 0;
                        marginRect.Width += this.m_viewXY.m_iMarginLeft;
                    }
                    else
                        marginRect.Width += this.m_viewXY.m_iMarginRight;
                }
                else if (aXY.CB.m_bReversed)
                    marginRect.Width += this.m_viewXY.m_iMarginRight;
                else
                {
                    marginRect.X = 0;
                    marginRect.Width += this.m_viewXY.m_iMarginLeft;
                }
                // A sweeping axis without the sweep-clip option draws over the whole control,
                // while the mask still uses the margin rectangle.
                if (!aXY.m_bClipWhenXAxisSweeping && aXY.CB.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    drawClip = new Rectangle(0, 0, this.QM, this.PM);
                else
                    drawClip = marginRect;
                maskClip = marginRect;
            }
            else
            {
                maskClip = new Rectangle(0, 0, this.QM, this.PM);
                drawClip = maskClip;
            }
            // The shadow is drawn only when it is visible and HC exists. It has the annotation's
            // size MD, is centered on KD and is moved by the shadow offset.
            if (aXY.m_shadow.m_bVisible && aXY.HC != null)
            {
                this.ER.NB(drawClip);
                this.ER.BB();
                this.YKC(aXY.HC);
                this.ER.CB();
                RectangleF shadowRect =
                    new RectangleF(aXY.KD.X - aXY.MD.Width/2.0f + aXY.m_shadow.m_offset.m_iX,
                                   aXY.KD.Y - aXY.MD.Height/2.0f + aXY.m_shadow.m_offset.m_iY,
                                   aXY.MD.Width, aXY.MD.Height);
                // The shadow gets its own solid fill with no owner node, so the annotation's fill
                // settings are not touched.
                Fill shadowFill = new Fill((IChartNode)null);
                shadowFill.m_color = aXY.m_shadow.m_color;
                shadowFill.m_enumGradientFillType = GradientFill.Solid;
                this.XLC(shadowRect, aXY.OD, shadowFill, false, drawClip, aXY.m_dAngle, BorderType.None, 0.0f, Color.Transparent,
                         Color.Transparent);
            }
            // The CC part, with DC and EC when present, is drawn after a full-control white
            // rectangle has been given to YKC, with GC passed to ER.DB.
            if (aXY.CC != null)
            {
                this.ER.NB(maskClip);
                this.ER.BB();
                Draw.OC fullArea = this.ER.KB(new RectangleF(0, 0, this.QM, this.PM), 0.0d, Color.White, Color.White, 0.0d);
                this.YKC(fullArea);
                this.ER.CB();
                this.ER.DB(aXY.GC);
                this.ER.V(aXY.CC);
                if (aXY.DC != null)
                    this.ER.V(aXY.DC);
                if (aXY.EC != null)
                    this.ER.V(aXY.EC);
            }
            // drawClip is passed again here because the outline step above may have passed
            // maskClip.
            this.ER.NB(drawClip);
            if (aXY.GC != null)
            {
                this.ER.BB();
                this.YKC(aXY.GC);
                this.ER.CB();
                // The fill rectangle is centered on KD with size MD, like the shadow rectangle but
                // without the offset.
                RectangleF fillRect = new RectangleF(aXY.KD.X - aXY.MD.Width/2.0f, aXY.KD.Y - aXY.MD.Height/2.0f,
                                               aXY.MD.Width, aXY.MD.Height);
                this.XLC(fillRect, aXY.OD, aXY.m_fill, false, drawClip, aXY.m_dAngle, BorderType.None, 0.0f, Color.Transparent,
                         Color.Transparent);
            }
            if (aXY.FC != null)
                this.ER.V(aXY.FC);
            // The text goes through GLC using ZC as the anchor and BD as the origin inside the
            // text block.
            if (aXY.m_textStyle.m_bVisible)
                this.GLC(aXY, aXY.ZC, aXY.BD);
            // Only the first case, inside the graph margins, passes GDIRectFEmpty at the end.
            if (aXY.m_bLimitInsideGraphMargins)
                this.ER.NB(GDIRectFEmpty);
            aXY.m_rectTextMeasured = Rectangle.Empty;
        }

        private void GLC(Annotations.AnnotationXY aXY, PointFloat _point,
                         PointFloat textOrigin)
        {
            // The anchor is truncated to whole pixels before the text is laid out.
            PointFloat origin = new PointFloat((int) _point.X, (int) _point.Y);
            Font font = aXY.m_textStyle.m_font;
            PointFloat linePoint;
            A.GH textItem;
            RectangleF textRect = aXY.m_rectTextMeasured;
            string[] lines = null;
            int lineCount = 0;
            // The text is split on '\n' only, so a '\r' before a break stays part of the line.
            // Null or empty text gives no lines, and nothing is drawn.
            if (aXY.m_strText != null && 0 < aXY.m_strText.Length)
            {
                lines = aXY.m_strText.Split('\n');
                lineCount = lines.Length;
            }
            // The whole text is measured with ER.WB when there is more than one line or the cached
            // size is empty. Otherwise the cached size is used.
            if (1 < lineCount || textRect.Height <= 0 || textRect.Width <= 0)
            {
                if (aXY.m_strText != null && 0 < aXY.m_strText.Length)
                    textRect = ER.WB(aXY.m_strText, font);
            }
            // The cache is written only when the measured width or height differs from the stored
            // one.
            if (textRect.Height != aXY.m_rectTextMeasured.Height || textRect.Width != aXY.m_rectTextMeasured.Width)
            {
                aXY.m_rectTextMeasured = textRect;
            }
            
            // The text origin picks which point of the block sits on the anchor. (0.5, 0.5) gives
            // no shift, while (0, 0) with an 80×20 block moves the center by (40, 10), so the
            // anchor becomes the block's top-left corner.
            PointFloat offset = new PointFloat(textRect.Width*(0.5f - textOrigin.X), textRect.Height*(0.5f - textOrigin.Y));
            float centerX = origin.X + MathRoutines.RoundToInt(offset.X);
            float centerY = origin.Y + MathRoutines.RoundToInt(offset.Y);
            float halfWidth = textRect.Width/2.0f;
            float textRectLeft = centerX - halfWidth;
            float textRectRight = centerX + halfWidth;
            PointFloat alignmentOrigin = new PointFloat(0.5f, 0.5f);
            float angleRad = SharpDX.MathUtil.DegreesToRadians((float) aXY.m_dAngle);
            // lineY starts at the top of the block. The first line adds half its own height, and
            // each line then advances by its full height. For example, centerY 100 with two
            // 20-pixel lines in a 40-pixel block gives line centers at 90 and 110.
            float lineY = centerY - textRect.Height/2.0f;
            if (0 < lineCount)
            {
                // All shadows are produced in a first pass, and lineY is reset afterwards, so the
                // text items follow every shadow item.
                if (aXY.m_textStyle.m_shadow.m_style != TextShadowStyle.NoShadow)
                {
                    for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
                    {
                        string line = lines[lineIndex];
                        RectangleF lineRect = ER.WB(line, font);
                        if (lineIndex == 0)
                            lineY += lineRect.Height/2.0f;
                        float lineX;
                        // Multi-line alignment places each line against the block's left edge, its
                        // right edge, or its center, using that line's own measured width.
                        if (aXY.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                            lineX = textRectLeft + lineRect.Width/2.0f;
                        else if (aXY.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                            lineX = textRectRight - lineRect.Width/2.0f;
                        else
                            lineX = centerX;
                        linePoint = new PointFloat(lineX, lineY);
                        // When the angle is not a multiple of 360, the line point is passed by
                        // reference to IWB with the truncated anchor and the angle in radians.
                        if (aXY.m_dAngle%360.0d != 0.0f)
                            Axes.AxisPolar.IWB(origin, ref linePoint, angleRad);
                        if (aXY.m_textStyle.m_shadow.m_style != TextShadowStyle.NoShadow)
                        {
                            TextShadow shadow = aXY.m_textStyle.m_shadow;
                            if (aXY.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                            {
                                // A drop shadow is one copy of the line moved by the shadow offset
                                // and drawn in the shadow color.
                                PointFloat shadowPoint = new PointFloat(linePoint.X + shadow.m_offset.m_iX, linePoint.Y + shadow.m_offset.m_iY);
                                // With layer grouping, the items are queued on aXY.VD instead of
                                // going to ER.SB. Each new item gets origin (0.5, 0.5).
                                RectangleF shadowRect = new RectangleF(lineRect.Location, lineRect.Size);
                                // With layer grouping, the text items are queued on the annotation
                                // instead of being drawn immediately. Queued shadow items carry
                                // the shadow color.
                                if (aXY.m_bLayerGrouping)
                                {
                                    textItem = new A.GH(aXY, null, line, shadowPoint, font, aXY.m_textStyle.m_shadow.m_color, Alignment.Center,
                                                  Alignment.Center, aXY.m_dAngle, ref shadowRect);
                                    textItem.M = alignmentOrigin;
                                    aXY.VD.Add(textItem);
                                }
                                else
                                {
                                    ER.SB(line, shadowPoint, alignmentOrigin, font, aXY.m_textStyle.m_shadow.m_color, aXY.m_dAngle, ref shadowRect);
                                }
                            }
                            else if (aXY.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                            {
                                // High contrast draws the line eight times, once at each of the
                                // eight pixels around the line point, in the contrast color.
                                int[] offsetsX = {1, 1, 1, 0, -1, -1, -1, 0};
                                int[] offsetsY = {-1, 0, 1, 1, 1, 0, -1, -1};
                                for (int direction = 0; direction < 8; direction++)
                                {
                                    // A new rectangle is made for each direction because it is
                                    // passed by reference to the item or the draw call.
                                    RectangleF shadowRect = new RectangleF(lineRect.Location, lineRect.Size);
                                    PointFloat contrastPoint = new PointFloat(linePoint.X + offsetsX[direction], linePoint.Y + offsetsY[direction]);
                                    if (aXY.m_bLayerGrouping)
                                    {
                                        textItem = new A.GH(aXY, null, line, contrastPoint, font, aXY.m_textStyle.m_shadow.m_contrastColor,
                                                      Alignment.Center, Alignment.Center, aXY.m_dAngle, ref shadowRect);
                                        textItem.M = alignmentOrigin;
                                        aXY.VD.Add(textItem);
                                    }
                                    else
                                    {
                                        ER.SB(line, contrastPoint, alignmentOrigin, font, aXY.m_textStyle.m_shadow.m_contrastColor,
                                              aXY.m_dAngle, ref shadowRect);
                                    }
                                }
                            }
                        }
                        lineY += lineRect.Height;
                    }
                    lineY = centerY - textRect.Height/2.0f;
                }
                for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
                {
                    string line = lines[lineIndex];
                    RectangleF lineRect = ER.WB(line, font);
                    if (lineIndex == 0)
                        lineY += lineRect.Height/2.0f;
                    float lineX;
                    if (aXY.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                        lineX = textRectLeft + lineRect.Width/2.0f;
                    else if (aXY.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                        lineX = textRectRight - lineRect.Width/2.0f;
                    else
                        lineX = centerX;
                    linePoint = new PointFloat(lineX, lineY);
                    if (aXY.m_dAngle%360.0d != 0.0f)
                        Axes.AxisPolar.IWB(origin, ref linePoint, angleRad);
                    // The main text uses the text color and the same rule: queued on aXY.VD under
                    // layer grouping, otherwise drawn at once through ER.SB.
                    if (aXY.m_bLayerGrouping)
                    {
                        textItem = new A.GH(aXY, null, line, linePoint, font, aXY.m_textStyle.m_color, Alignment.Center,
                                      Alignment.Center, aXY.m_dAngle, ref lineRect);
                        textItem.M = alignmentOrigin;
                        aXY.VD.Add(textItem);
                    }
                    else
                    {
                        ER.SB(line, linePoint, alignmentOrigin, font, aXY.m_textStyle.m_color, aXY.m_dAngle, ref lineRect);
                    }
                    lineY += lineRect.Height;
                }
            }
        }

        /// <summary>
        /// Draws banner titles
        /// </summary>
        private void HLC(SeriesXY.Band band, System.Drawing.Rectangle clipRect)
        {
            // The title anchor is taken from the rectangle ELC stored in QEB. Left and Top
            // alignment sit one pixel inside the border with Far alignment. Center uses the
            // midpoint. Right and Bottom sit one pixel inside the far border with Near alignment.
            // For example, X 57, width 726 and border 2 give nx = 60 for Left and 780 for Right.
            int nx = 0;
            int ny = 0;
            Alignment nax;
            Alignment nay;
            PointFloat _point;
            RectangleF bandRect = band.QEB;
            if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Left)
            {
                nx = MathRoutines.RoundToInt(bandRect.X + band.m_fBorderWidth) + 1;
                nax = Alignment.Far;
            }
            else if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Center)
            {
                nx = MathRoutines.RoundToInt(bandRect.X + bandRect.Width/2.0f);
                nax = Alignment.Center;
            }
            else
            {
                nx = MathRoutines.RoundToInt(bandRect.X + bandRect.Width - band.m_fBorderWidth) - 1;
                nax = Alignment.Near;
            }
            if (band.m_title.m_enumVertAlign == AlignmentVertical.Top)
            {
                ny = MathRoutines.RoundToInt(bandRect.Y + band.m_fBorderWidth) + 1;
                nay = Alignment.Far;
            }
            else if (band.m_title.m_enumVertAlign == AlignmentVertical.Center)
            {
                ny = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height/2.0f);
                nay = Alignment.Center;
            }
            else
            {
                ny = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height - band.m_fBorderWidth) - 1;
                nay = Alignment.Near;
            }
            // The title offset is added after alignment, so it moves the title from its aligned
            // position.
            nx += band.m_title.m_offset.m_iX;
            ny += band.m_title.m_offset.m_iY;
            _point = new PointFloat(nx, ny);
            // When BB is set, ULC replaces the point and may change both alignments through the
            // ref arguments.
            if (band.m_title.BB)
                _point = ULC(band.m_title, ref nay, ref nax);
            // The title is drawn with a new font at 90% of the configured size, keeping its family
            // and style.
            Font titleFont = new System.Drawing.Font(band.m_title.m_font.FontFamily, band.m_title.m_font.Size*0.9f,
                                              band.m_title.m_font.Style);
            List<A.GH> textItems = new List<A.GH>();
            // XT is replaced for the duration of this call by the size measured with the smaller
            // font, and the old value is put back before the items are drawn.
            RectangleF savedTitleRect = band.m_title.XT;
            band.m_title.XT = ER.WB(band.m_title.m_strTitleText, titleFont);
            A.GH titleItem = new A.GH(band.m_title, band.m_title, band.m_title.m_strTitleText, _point, titleFont, band.m_title.m_color,
                             nax, nay, band.m_title.m_dAngle, ref band.m_title.XT);
            titleItem.J = ER.WB(band.m_title.m_strTitleText, titleFont);
            // Shadow items from JYC are added to the list before the title item, so ER.LB receives
            // them first.
            textItems.AddRange(band.m_title.m_shadow.JYC(titleItem));
            textItems.Add(titleItem);
            // The background rectangle has the measured title size and is centered on the point
            // that KCC returns for the title item.
            PointFloat titleCenter = KCC(titleItem, ER.WB);
            RectangleF titleRect = new RectangleF(titleCenter.X - band.m_title.XT.Width/2.0f, titleCenter.Y - band.m_title.XT.Height/2.0f,
                                           band.m_title.XT.Width, band.m_title.XT.Height);
            PointFloat brushOrigin = new PointFloat(0.5f, 0.5f);
            XLC(titleRect, brushOrigin, band.m_title.m_fill, band.m_title.m_bLimitInsideGraphMargins, m_viewXY.ZOB, band.m_title.m_dAngle,
                band.m_title.m_border.m_style, band.m_title.m_border.m_fWidth, band.m_title.m_border.m_color1, band.m_title.m_border.m_color2);
            // The rectangle from ER.MB is saved and passed back after the title is drawn. In
            // between, the value passed to ER.NB depends on the margin limit and the binding: YOB
            // for limited Y bands, the clipRect span over the YOB height for limited X bands, the
            // clipRect span over the full height for unlimited X bands, and GDIRectFEmpty
            // otherwise.
            RectangleF previousClip = ER.MB();
            if (band.m_title.m_bLimitInsideGraphMargins)
            {
                Rectangle graphArea = m_viewXY.YOB;
                if (band.m_enumBinding == AxisBinding.YAxis)
                {
                    ER.NB(graphArea);
                }
                else
                {
                    ER.NB(new Rectangle(clipRect.X, graphArea.Y, clipRect.Width, graphArea.Height));
                }
            }
            else if (band.m_enumBinding == AxisBinding.XAxis)
            {
                ER.NB(new Rectangle(clipRect.X, 0, clipRect.Width, PM));
            }
            else
            {
                ER.NB(GDIRectFEmpty);
            }
            band.m_title.XT = savedTitleRect;

            
            // ER.LB receives the shadow items and the title item together, after the background
            // rectangle has been drawn.
            ER.LB(textItems);
            ER.NB(previousClip);
        }

        /// <summary>
        /// Returns at once when the axis has no major grid or the grid is hidden. Otherwise JLC is
        /// called with the top margin and YOB height, and the two text lists stay local and are not
        /// used after the call.
        /// </summary>
        private void ILC(Axes.AxisX axisX, double xAxisValueMin, double xAxisValueMax)
        {
            if (axisX.m_majorGrid == null || !axisX.m_majorGrid.m_bVisible)
                return;
            List<A.GH> textItems = new List<A.GH>();
            List<A.GH> extraTextItems = new List<A.GH>();
            this.JLC(axisX, this.m_viewXY.m_iMarginTop, this.m_viewXY.YOB.Height, 0, xAxisValueMin, xAxisValueMax, false,
                     false, true, false, ref textItems, ref extraTextItems);
        }
    }

}
