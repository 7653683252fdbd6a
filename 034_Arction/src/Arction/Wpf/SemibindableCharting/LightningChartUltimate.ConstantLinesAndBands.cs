/*
 * Draws the constant lines and bands of the XY view for one X axis, one layer and one pass. OJD
 * builds or reuses a cached horizontal line draw object per constant line, clips it to the pass's
 * X span (or, on scale-broken axes, to one segment) and optionally to the Y axis stack segment,
 * then draws it. PJD draws each visible band as a filled rectangle, spanning a Y range when bound
 * to a Y axis and an X range when bound to an X axis, and then places its title. Both methods take
 * a layer value and draw an item only in the matching layer pass: the FC.I pass when the item is
 * marked behind, otherwise the FC.C pass. When an item's BLB is set, both carve data produced by
 * CGD out of a stencil before drawing. Highlighted items are drawn wider or colour-blended; a
 * blinking highlight also increments IS.
 */
namespace Arction.Wpf.SemibindableCharting {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using global::System.Windows.Input;

    using System.Drawing;
    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;
    using System.Collections.Generic;
    using Arction.Wpf.SemibindableCharting.Titles;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using d = Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;
    using System.ComponentModel.Composition.Hosting;
    using System.Collections;
    using System.Drawing.Drawing2D;

    public sealed partial class LightningChartUltimate {

        /// <summary>
        /// Draws every visible constant line whose X axis is axisX. The cached draw data in
        /// line.KJB is kept across calls unless highlighting or per-segment drawing forces a
        /// rebuild. The EOB/DOB fields carry segment edges from one call to the next. passIndex 0
        /// reads the X span from UK, any other value from VK.
        /// </summary>
        private void OJD(d.AxisX axisX, global::A.FC layer, Int32 passIndex, Rectangle graphRect) {
            if(this.m_viewXY.m_listConstantLineSeries == null || this.m_viewXY.m_listConstantLineSeries.Count < 1) {
                return;
            }
            // Each line switches anti-aliasing to its own style, so the state on entry is saved
            // here and put back after the loop.
            bool antiAliasWas = this.m_rd.AntiAliasActive();
            Single segmentTop = 0F;
            Single segmentHeight = 0F;
            Single lineY;
            bool hidden = false;
            // Layered is the fallback when no axis layout object exists; only Stacked and
            // Segmented enable the per-segment Y clipping below.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if(this.m_viewXY.m_axisLayout != null) {
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            foreach(ConstantLine line in this.m_viewXY.m_listConstantLineSeries) {
                // Lines with a negative X or Y axis index, or hidden lines, are skipped silently
                // rather than raising an error.
                if(line.m_iAssignXAxisIndex >= 0 && line.m_iAssignYAxisIndex >= 0 && line.m_bVisible) {
                    // When FWD reports false, XDC is run before the axis checks. ZRE must then
                    // succeed or an exception is thrown, so a bad X axis index aborts the whole
                    // draw.
                    if(!line.FWD(this.m_viewXY)) {
                        line.XDC(this.m_viewXY);
                    }
                    if(!this.m_viewXY.ZRE(line)) {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Could not resolve X axis for Constant line", false);
                    }
                    // The Y axis is resolved only for lines on the axis being drawn, so a line
                    // with a bad Y index throws only when its X axis comes up.
                    if(line.MB == axisX) {
                        if(!this.m_viewXY.ASE(line)) {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Could not resolve Y axis for Constant line", false);
                        }
                        Boolean drawNow;
                        // Behind lines are drawn only in the FC.I layer pass, and other lines only
                        // in the FC.C pass. Each line is therefore drawn once per pair of layer
                        // calls.
                        if(!line.m_bIsBehind || layer != global::A.FC.I) {
                            if(!line.m_bIsBehind) {
                                drawNow = layer == global::A.FC.C;
                            }else {
                                drawNow = false;
                            }
                        }else {
                            drawNow = true;
                        }
                        if(drawNow) {
                            d.AxisY axisY = line.NB;
                            // segmentTop and segmentHeight are reused after the rebuild block,
                            // both for Y clipping and for the CGD stencil call.
                            axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                            line.HWD(ref hidden);
                            if(!hidden) {
                                // Any of these conditions throws away the cached geometry, so it
                                // is rebuilt below with the current colour and width. Without
                                // this, a line would keep its old highlight look after the mouse
                                // leaves.
                                if(line.I != PaletteColors.None && line.m_mouseHighlight != MouseOverHighlight.None || line.I != line.J || line.IsHighlighted()) {
                                    DrawData.DisposeAndNull(ref line.KJB);
                                }
                                this.m_rd.EnableAntiAlias(line.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                // gap stays -1 when the axis has no active scale break. It only
                                // matters on the perSegment path, where it widens the segment
                                // edge.
                                Single gap = -1;
                                Boolean reversed = axisX.m_bReversed;
                                if(0 <= axisX.DL.I) {
                                    d.ScaleBreak scaleBreak = axisX.LL[axisX.DL.I];
                                    gap = scaleBreak.m_fGap;
                                }
                                Single left = passIndex == 0 ? line.MB.UK.Left : line.MB.VK.Left;
                                Single right = passIndex == 0 ? line.MB.UK.Right : line.MB.VK.Right;
                                Boolean perSegment = axisX.BRC(passIndex);
                                // A rebuild happens when nothing is cached, and on every
                                // per-segment pass. Per-segment geometry is also thrown away after
                                // drawing, so it is never reused for a different segment.
                                if(line.KJB == null || perSegment) {
                                    if(line.KJB != null) {
                                        DrawData.DisposeAndNull(ref line.KJB);
                                    }
                                    lineY = axisY.APC(line.m_dValue, segmentTop, segmentHeight);
                                    // Consecutive segments are made to abut. The far edge comes
                                    // from the current segment's rectangle plus the gap, and is
                                    // stored in EOB. The near edge is taken from the EOB left by
                                    // the previous segment unless DOB is set. Example, not
                                    // reversed: segment right 200, gap 10 gives right 210 and EOB
                                    // 210; the next segment then starts at left 210.
                                    if(axisX.DL != null && perSegment) {
                                        if(reversed) {
                                            if(!line.DOB) {
                                                right = line.EOB;
                                            }
                                            left = (Int32)(axisX.DL.J.Left - gap);
                                            line.EOB = (Int32)left;
                                        }else {
                                            if(!line.DOB) {
                                                left = line.EOB;
                                            }
                                            right = axisX.DL.J.Right + gap;
                                            line.EOB = (Int32)right;
                                        }
                                    }
                                    // The hit rectangle is centred on lineY and as tall as the
                                    // line width. Example: width 3 and lineY 100.4 give top
                                    // (Int32)98.9 = 98 and height 3.
                                    if(passIndex == 0) {
                                        line.MOB = new Rectangle(this.NS, (Int32)(lineY - line.m_lineStyle.m_fWidth / 2F), (Int32)(this.MS - this.NS - this.PS), (Int32)(line.m_lineStyle.m_fWidth));
                                    }else {
                                        line.MOB = new Rectangle(this.NS, (Int32)(lineY - line.m_lineStyle.m_fWidth / 2F), (Int32)(this.MS - this.NS - this.PS), (Int32)(line.m_lineStyle.m_fWidth));
                                    }
                                    // Highlighted lines are drawn 2 pixels wider, with their
                                    // colour blended halfway toward the highlight colour (weight
                                    // 50). Blink uses UR and counts up IS; other modes blend
                                    // toward DefaultColors.K.
                                    if(line.IsHighlighted()) {
                                        Color highlightColor = DefaultColors.K;
                                        Single width = 0;
                                        if(line.m_mouseHighlight == MouseOverHighlight.Blink) {
                                            line.HB = true;
                                            highlightColor = UR;
                                            this.IS = this.IS + 1;
                                            width = 2;
                                        }else {
                                            line.HB = true;
                                            highlightColor = DefaultColors.K;
                                            width = 2;
                                        }
                                        // The geometry is a single horizontal segment from QZ to
                                        // KS minus SZ at lineY. The visible extent is set by the
                                        // clip rectangle, not by these end points.
                                        line.KJB = this.m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat((float) this.QZ, lineY), new PointFloat((float) (this.KS - this.SZ), lineY) }, false, line.m_lineStyle.m_fWidth + width, line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(line.m_lineStyle.m_color, highlightColor, 50).ToArgb(), line.m_lineStyle.KBB, true, false);
                                    }else {
                                        line.HB = false;
                                        line.KJB = this.m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat((float) this.QZ, lineY), new PointFloat((float) (this.KS - this.SZ), lineY) }, false, line.m_lineStyle.m_fWidth, line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, line.m_lineStyle.m_color.ToArgb(), line.m_lineStyle.KBB, true, false);
                                    }
                                }
                                // Only the X range of graphRect is replaced: left and right come
                                // from the pass span, or from the segment edges computed above.
                                RectangleF lineClip = graphRect;
                                lineClip.X = left;
                                lineClip.Width = right - left;
                                // DOB is cleared after every drawn line, so later per-segment
                                // calls take their near edge from the stored EOB.
                                line.DOB = false;
                                // Stack limiting applies only for Stacked or Segmented layouts.
                                // There the clip is also cut to the Y axis segment and intersected
                                // with graphRect, so the line cannot bleed into a neighbouring
                                // stack.
                                if(line.m_bLimitYToStackSegment) {
                                    if(yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented) {
                                        RectangleF rect = new RectangleF(lineClip.Left, segmentTop, lineClip.Width, segmentHeight);
                                        rect.Intersect(graphRect);
                                        this.m_rd.SetClipRect(rect);
                                    }else {
                                        this.m_rd.SetClipRect(lineClip);
                                    }
                                }else {
                                    this.m_rd.SetClipRect(lineClip);
                                }
                                // Stencil order matters: clear the stencil, draw FZ into it, then
                                // remove CGD's data. The line is then drawn through the stencil,
                                // and the stencil is disabled only after drawing.
                                if(line.BLB != null) {
                                    this.m_rd.ClearStencil(this.SU, 0);
                                    this.m_rd.DrawDataAsStencil(this.FZ);
                                    Object data = CGD(line, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                                    this.m_rd.ClearDataFromStencil(data);
                                    DrawData.Dispose(data);
                                }
                                this.m_rd.DrawWithDrawData(line.KJB);
                                if(line.BLB != null) {
                                    this.m_rd.DisableStencil();
                                }
                                // Per-segment geometry depends on this segment's edges, so it is
                                // freed here and never carried into the next call.
                                if(perSegment) {
                                    DrawData.DisposeAndNull(ref line.KJB);
                                }
                            }
                        }
                    }
                }
            }
            // Restores the anti-alias state saved on entry, because each drawn line switched it to
            // match its own style.
            this.m_rd.EnableAntiAlias(antiAliasWas);
        }

#region Bands
        /// <summary>
        /// Draws the visible bands for one X axis, layer and pass. segmentIndex, when 0 or more,
        /// selects a scale-break segment from ZK.A on pass 0 or from ZK.C otherwise. It then limits
        /// drawing to that segment. KS, QZ and SZ are saved on entry and written back, along with
        /// the view's left and right margins, before every exception and at exit.
        /// </summary>
        private void PJD(d.AxisX axisX, global::A.FC layer, Double xMin, Double xMax, Int32 passIndex, Rectangle graphRect, Int32 segmentIndex = -1) {
            Single segmentTop;
            Single segmentHeight;
            Single bandBottom;
            Single bandTop;
            Single bandRight;
            Single bandLeft;
            Boolean hidden = false;
            Int32 savedWidth = this.KS;
            Int32 savedMarginLeft = this.QZ;
            Int32 savedMarginRight = this.SZ;
            global::A.FI segment = null;
            if(0 <= segmentIndex) {
                if(passIndex == 0) {
                    segment = axisX.ZK.A[segmentIndex];
                }else {
                    segment = axisX.ZK.C[segmentIndex];
                }
            }
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if(this.m_viewXY.m_axisLayout != null) {
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            IList<Band> bands = this.m_viewXY.m_listBands;
            // A null band list is treated as empty, so the restore code at the end still runs.
            if(bands == null) { bands = new Band[0]; }
            foreach(Band band in bands) {
                if(band.m_bVisible) {
                    // XDC is run only when the axis the band is bound to has not been resolved
                    // yet. The other axis reference may stay null, which is why hasYAxis is tested
                    // further down.
                    if(band.MB == null && band.m_enumBinding == AxisBinding.XAxis || band.NB == null && band.m_enumBinding == AxisBinding.YAxis) {
                        band.XDC(this.m_viewXY);
                    }
                    if(band.m_enumBinding == AxisBinding.XAxis && !this.m_viewXY.ZRE(band)) {
                        this.KS = savedWidth;
                        this.QZ = savedMarginLeft;
                        this.SZ = savedMarginRight;
                        this.m_viewXY.m_iMarginLeft = this.QZ;
                        this.m_viewXY.m_iMarginRight = this.SZ;
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Could not resolve X axis for Band", false);
                    }
                    Double valueMin = band.m_dValueBegin;
                    Double valueMax = band.m_dValueEnd;
                    // The range is put in order for the overlap test. Example: begin 5 and end 2
                    // give valueMin 2 and valueMax 5, which overlaps xMin 0 to xMax 3.
                    if(band.m_dValueEnd < band.m_dValueBegin) {
                        valueMin = band.m_dValueEnd;
                        valueMax = band.m_dValueBegin;
                    }
                    // Y-bound bands always go on. X-bound bands go on only when bound to axisX and
                    // their range touches xMin to xMax. Touching ends count as overlap.
                    if(band.m_enumBinding != AxisBinding.XAxis || band.MB == axisX && !(xMax < valueMin) && !(valueMax < xMin)) {
                        if(band.m_enumBinding == AxisBinding.YAxis && !this.m_viewXY.ASE(band)) {
                            this.KS = savedWidth;
                            this.QZ = savedMarginLeft;
                            this.SZ = savedMarginRight;
                            this.m_viewXY.m_iMarginLeft = this.QZ;
                            this.m_viewXY.m_iMarginRight = this.SZ;
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Could not resolve Y axis for Band", false);
                        }
                        d.AxisY axisY = band.NB;
                        band.HWD(ref hidden);
                        if(!hidden) {
                            Rectangle bandClip;
                            // X-bound bands start from graphRect as their clip, and Y-bound bands
                            // from the view's BDC rectangle. The Y branch later replaces this clip
                            // with its own.
                            if(band.m_enumBinding == AxisBinding.XAxis) {
                                bandClip = graphRect;
                            }else {
                                bandClip = this.m_viewXY.BDC;
                            }
                            Boolean hasYAxis = axisY != null;
                            // Stack limiting cuts the clip to the Y axis segment's top and height
                            // within BDC's horizontal span. It applies only in Stacked or
                            // Segmented layout, and only when the band has a Y axis.
                            if(hasYAxis && band.m_bLimitYToStackSegment) {
                                Single stackTop;
                                axisY.GetGraphSegmentTopAndHeight(out stackTop, out segmentHeight);
                                if(yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented) {
                                    RectangleF stackClip = new RectangleF(this.m_viewXY.BDC.Left, stackTop, this.m_viewXY.BDC.Width, segmentHeight);
                                    stackClip.Intersect(bandClip);
                                    this.m_rd.SetClipRect(stackClip);
                                }else {
                                    this.m_rd.SetClipRect(bandClip);
                                }
                            }else {
                                this.m_rd.SetClipRect(bandClip);
                            }
                            // The fill colours are saved because highlighting changes band.m_fill
                            // in place. They are put back before every continue and after drawing.
                            // Without that, the 40% blend would build up on every redraw.
                            Color fillColor = band.m_fill.m_color;
                            Color gradientColor = band.m_fill.m_colorGradient;
                            Color tintColor = band.m_fill.m_bitmapFill.m_imageTintColor;
                            if(band.IsHighlighted()) {
                                // Blink blends toward UR and counts up IS; other highlight modes
                                // blend toward DefaultColors.K. Both use weight 40 on the fill,
                                // gradient and bitmap tint colours.
                                if(band.m_mouseHighlight == MouseOverHighlight.Blink) {
                                    band.HB = true;
                                    band.m_fill.m_color = ExtensionsClass.CalculateGradient(band.m_fill.m_color, UR, 40);
                                    band.m_fill.m_colorGradient = ExtensionsClass.CalculateGradient(band.m_fill.m_colorGradient, UR, 40);
                                    band.m_fill.m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(band.m_fill.m_bitmapFill.m_imageTintColor, UR, 40);
                                    this.IS++;
                                }else {
                                    band.HB = true;
                                    band.m_fill.m_color = ExtensionsClass.CalculateGradient(band.m_fill.m_color, DefaultColors.K, 40);
                                    band.m_fill.m_colorGradient = ExtensionsClass.CalculateGradient(band.m_fill.m_colorGradient, DefaultColors.K, 40);
                                    band.m_fill.m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(band.m_fill.m_bitmapFill.m_imageTintColor, DefaultColors.K, 40);
                                }
                            }else {
                                band.HB = false;
                            }
                            if(band.m_enumBinding == AxisBinding.YAxis) {
                                Boolean drawNow = false;
                                // The same layer rule as for constant lines: behind bands are
                                // drawn in the FC.I pass, others in the FC.C pass.
                                if(band.m_bIsBehind && layer == global::A.FC.I) {
                                    drawNow = true;
                                }else if(!band.m_bIsBehind && layer == global::A.FC.C) {
                                    drawNow = true;
                                }
                                if(drawNow) {
                                    band.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                                    Single yBegin = axisY.APC(band.m_dValueBegin, segmentTop, segmentHeight);
                                    Single yEnd = axisY.APC(band.m_dValueEnd, segmentTop, segmentHeight);
                                    // Values are ordered so that bandTop is the smaller pixel
                                    // coordinate, whichever value is larger. After rounding, the
                                    // height bandBottom - bandTop + 1 counts both edge rows.
                                    // Example: yBegin 120.6 and yEnd 40.2 round to top 40 and
                                    // bottom 121, a height of 82.
                                    if(yBegin > yEnd) {
                                        bandBottom = yBegin;
                                        bandTop = yEnd;
                                    }else {
                                        bandTop = yBegin;
                                        bandBottom = yEnd;
                                    }
                                    bandTop = MathRoutines.RoundToInt(bandTop);
                                    bandBottom = MathRoutines.RoundToInt(bandBottom);
                                    Single clipLeft = passIndex == 0 ? axisX.UK.Left : axisX.VK.Left;
                                    Single clipRight = passIndex == 0 ? axisX.UK.Right : axisX.VK.Right;
                                    Boolean reversed = axisX.m_bReversed;
                                    // The border margin is the border width truncated to whole
                                    // pixels plus 1. Example: a width of 2.5 gives 3. In the
                                    // non-segment case it widens the clip on both sides, so the
                                    // border is not cut off.
                                    Single borderMargin = (Int32) band.m_fBorderWidth + 1;
                                    Single gap = -1;
                                    RectangleF clip;
                                    // With a segment, the clip edges chain through EOB and DOB as
                                    // for constant lines. On a reversed axis the left edge is
                                    // moved a further 0.5 pixel.
                                    if(segment != null) {
                                        if(0 <= segment.I) {
                                            d.ScaleBreak scaleBreak = axisX.LL[segment.I];
                                            gap = scaleBreak.m_fGap;
                                        }
                                        if(reversed) {
                                            if(!band.DOB) {
                                                clipRight = band.EOB;
                                            }
                                            clipLeft = axisX.DL.J.Left - gap - 0.5F;
                                            band.EOB = (Int32)clipLeft;
                                        }else {
                                            if(!band.DOB) {
                                                clipLeft = band.EOB;
                                            }
                                            clipRight = axisX.DL.J.Right + gap;
                                            band.EOB = (Int32)clipRight;
                                        }
                                        clip = new RectangleF(clipLeft, bandTop, clipRight - clipLeft, bandBottom - bandTop + 1);
                                    }else {
                                        clipLeft = this.NS - borderMargin;
                                        clipRight = this.MS - this.PS - this.NS + 2 * borderMargin;
                                        clip = new RectangleF(this.NS - borderMargin, bandTop, (this.MS - this.PS - this.NS + (2 * borderMargin)), (bandBottom - bandTop + 1));
                                    }
                                    band.DOB = false;
                                    // AOB keeps the band's full-width rectangle, inset by one
                                    // pixel on the left and two in width. When auto title
                                    // placement is on, it is cut to BDC.
                                    band.AOB = new RectangleF((Single)(this.NS + 1), bandTop, (this.MS - this.PS - this.NS - 2), bandBottom - bandTop + 1);
                                    if(this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement) {
                                        band.AOB.Intersect(this.m_viewXY.BDC);
                                    }
                                    // The filled area takes AOB's horizontal extent and the band's
                                    // rows, cut to BDC, so the fill never goes outside the view's
                                    // BDC area.
                                    RectangleF fillRect = new RectangleF();
                                    fillRect.X = band.AOB.X;
                                    fillRect.Y = bandTop;
                                    fillRect.Width = band.AOB.Width;
                                    fillRect.Height = bandBottom - bandTop + 1;
                                    fillRect.Intersect(this.m_viewXY.BDC);
                                    List<RectangleF> rects = new List<RectangleF>();
                                    rects.Add(fillRect);
                                    List<Fill> fills = new List<Fill>();
                                    fills.Add(band.m_fill);
                                    this.m_rd.SetClipRect(clip);
                                    // The stencil is first filled with the fill rectangle itself,
                                    // then CGD's data is removed from it, so SJD fills only what
                                    // is left. useStencil is also passed to SJD.
                                    Boolean useStencil = band.BLB != null;
                                    if(useStencil) {
                                        this.m_rd.ClearStencil(this.SU, 0);
                                        Object stencilData = this.m_rd.MakeRectListDrawData(rects.ToArray(), Color.White, Color.White, default(Arction.RenderingDefinitions.Direction), 0, Color.White);
                                        this.m_rd.DrawDataAsStencil(stencilData);
                                        DrawData.Dispose(stencilData);
                                        Object clearData = CGD(band, xMin, xMax, segmentTop, segmentHeight);
                                        this.m_rd.ClearDataFromStencil(clearData);
                                        DrawData.Dispose(clearData);
                                    }
                                    SJD(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, useStencil);
                                    if(band.m_title.m_bVisible) {
                                        TJD(band, passIndex, graphRect);
                                    }else {
                                        // Bands with a hidden title still pass the title to the
                                        // label locator's OOE.
                                        this.m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                    }
                                    if(useStencil) {
                                        this.m_rd.DisableStencil();
                                    }
                                }
                            }else if(band.m_enumBinding == AxisBinding.XAxis) {
                                Boolean drawNow = false;
                                if(band.m_bIsBehind && layer == global::A.FC.I) {
                                    drawNow = true;
                                }else if(!band.m_bIsBehind && layer == global::A.FC.C) {
                                    drawNow = true;
                                }
                                if(drawNow) {
                                    global::A.EI scaleState;
                                    if(passIndex == 0) {
                                        scaleState = axisX.ZK.F;
                                    }else {
                                        scaleState = axisX.ZK.H;
                                    }
                                    Double scaleParam = scaleState.I;
                                    Int32 pixelWidth = this.KS - this.QZ - this.SZ;
                                    Single pixelLeft = this.QZ;
                                    Single pixelRight = this.KS - this.SZ;
                                    // A segment narrows the pixel range. The left edge is the
                                    // segment's left, truncated. The right edge is the smaller of
                                    // the full right edge and the segment right plus 0.5,
                                    // truncated. Example: full right 800 and segment right 400
                                    // give 400.5, stored as 400.
                                    if(segment != null) {
                                        pixelLeft = (Int32)segment.J.Left;
                                        pixelRight = (Int32)(pixelRight < segment.J.Right ? pixelRight : segment.J.Right + 0.5);
                                        pixelWidth = (Int32)(pixelRight - pixelLeft);
                                    }
                                    Single xBegin = (Single)axisX.ERC(xMin, axisX.ZLC(xMin), axisX.ZLC(xMax), band.m_dValueBegin, scaleParam, pixelWidth, pixelLeft, pixelRight);
                                    Single xEnd = (Single)axisX.ERC(xMin, axisX.ZLC(xMin), axisX.ZLC(xMax), band.m_dValueEnd, scaleParam, pixelWidth, pixelLeft, pixelRight);
                                    xBegin = MathRoutines.RoundToInt(xBegin);
                                    xEnd = MathRoutines.RoundToInt(xEnd);
                                    // Begin and end are put in order after rounding, so bandLeft
                                    // is never greater than bandRight, whatever the order of the
                                    // values or the axis direction.
                                    if(xEnd > xBegin) {
                                        bandRight = xEnd;
                                        bandLeft = xBegin;
                                    }else {
                                        bandLeft = xEnd;
                                        bandRight = xBegin;
                                    }

                                    // A band lying wholly left of the left margin or right of KS
                                    // minus the right margin is skipped. Its title goes to OOE and
                                    // its colours are put back first, because continue bypasses
                                    // the restore at the end.
                                    if(bandRight < this.m_viewXY.m_iMarginLeft || this.KS - this.m_viewXY.m_iMarginRight < bandLeft) {
                                        this.m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                        band.m_fill.m_color = fillColor;
                                        band.m_fill.m_colorGradient = gradientColor;
                                        band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
                                        continue;
                                    }


                                    Single borderWidth = band.m_fBorderWidth;
                                    // The rectangle covers the full BDC height, extended by the
                                    // border width above and below. Its width includes both edge
                                    // columns.
                                    RectangleF bandRect = new RectangleF(bandLeft, this.m_viewXY.BDC.Top - borderWidth, bandRight - bandLeft + 1, this.m_viewXY.BDC.Height + (borderWidth * 2));

                                    if(this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement) {
                                        bandRect.Intersect(graphRect);
                                    }

                                    // An empty result of the auto-placement intersection also
                                    // skips the band, with the same title and colour handling as
                                    // the off-screen case.
                                    if(bandRect.Width <= 0 || bandRect.Height <= 0) {
                                        this.m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                        band.m_fill.m_color = fillColor;
                                        band.m_fill.m_colorGradient = gradientColor;
                                        band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
                                        continue;
                                    }

                                    // The drawn rectangle is rebuilt from the unclipped values, so
                                    // the intersection above only decides whether the band is
                                    // skipped.
                                    bandRect = new RectangleF(bandLeft, this.m_viewXY.BDC.Top - borderWidth, bandRight - bandLeft + 1, this.m_viewXY.BDC.Height + (borderWidth * 2));
                                    List<RectangleF> rects = new List<RectangleF>();
                                    rects.Add(bandRect);
                                    List<Fill> fills = new List<Fill>();
                                    fills.Add(band.m_fill);
                                    Boolean useStencil = band.BLB != null;
                                    if(useStencil) {
                                        this.m_rd.ClearStencil(this.SU, 0);
                                        Object stencilData = this.m_rd.MakeRectListDrawData(rects.ToArray(), Color.White, Color.White, default(Arction.RenderingDefinitions.Direction), 0, Color.White);
                                        this.m_rd.DrawDataAsStencil(stencilData);
                                        DrawData.Dispose(stencilData);
                                        Object clearData = CGD(band, xMin, xMax, this.m_viewXY.BDC.Top, this.m_viewXY.BDC.Height);
                                        this.m_rd.ClearDataFromStencil(clearData);
                                        DrawData.Dispose(clearData);
                                    }
                                    SJD(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, useStencil);

                                    // Pass 0 records rectangles in YNB and other passes in ZNB.
                                    // Both the full rectangle here and its graph-clipped form
                                    // below are appended.
                                    if(passIndex == 0) {
                                        band.YNB.Add(bandRect);
                                    }else {
                                        band.ZNB.Add(bandRect);
                                    }

                                    if(band.m_title.m_bVisible) {
                                        TJD(band, passIndex, graphRect);
                                    }else {
                                        this.m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                    }

                                    bandRect.Intersect(graphRect);

                                    if(passIndex == 0) {
                                        band.YNB.Add(bandRect);
                                    }else {
                                        band.ZNB.Add(bandRect);
                                    }

                                    if(useStencil) {
                                        this.m_rd.DisableStencil();
                                    }
                                }
                            }
                            // Normal exit for a drawn or skipped-by-layer band: the highlight
                            // blend is undone so the band's stored fill is unchanged between
                            // frames.
                            band.m_fill.m_color = fillColor;
                            band.m_fill.m_colorGradient = gradientColor;
                            band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
                        }
                    }
                }
            }
            // Writes back the saved values. The view's margin fields are set from them as well, so
            // the next drawing step sees the state as it was on entry.
            this.KS = savedWidth;
            this.QZ = savedMarginLeft;
            this.SZ = savedMarginRight;
            this.m_viewXY.m_iMarginLeft = this.QZ;
            this.m_viewXY.m_iMarginRight = this.SZ;
        }
#endregion


    }
}
