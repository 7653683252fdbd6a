/*
 * Renders chart elements that are drawn over or beside the main plot: rotated overlay labels with
 * their shadow, border and text; an intensity-series effect rendered off-screen and copied back
 * into the margins area; the chart title's anchor position; and the 3D pie scene with its slice
 * titles. The overlay label and pie passes set clip, transform, render-state and material values
 * before drawing and set them back afterward, so later drawing starts from the earlier state. The
 * pie pass first sorts slices with CompareSortInfo and then walks that order from its end to its
 * start.
 */
namespace Arction.WPF.LightningChartUltimate {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Drawing;
    using System.ComponentModel;
    using Axes;
    using OverlayElements;
    using Titles;
    using SeriesXY;
    using Views;
    using Views.ViewPie3D;
    using Views.ViewXY;
    using SharpDX;
    using SharpDX.Direct3D9;
    using A;
    using Color = System.Drawing.Color;
    using Rectangle = System.Drawing.Rectangle;
    using RectangleF = System.Drawing.RectangleF;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode {

        #region rendering methods

        /// <summary>
        /// Draws one overlay label centred on m_pnLocation, in this order: optional solid shadow,
        /// then the filled and bordered box, then text shadow or contrast ring, then the main text,
        /// all rotated by m_dAngle about m_pnAnchor. Hidden labels return before any clip value is
        /// changed.
        /// </summary>
        private void DrawOverlayLables(OverlayLabel overlay) {
            if (!overlay.m_bVisible) {
                return;
            }

            // get size
            float sizeWidth = overlay.m_size.m_fWidth;
            // Box geometry is centred on the location: location (100,50) with size 40x20 gives a
            // rectangle at (80,40) of 40x20.
            float sizeHeight = overlay.m_size.m_fHeight;

            // Stays Empty unless the label is limited to the graph margins; it then holds the
            // HY.w() value from before this call, which is passed back to HY.NB at the end.
            RectangleF bordersRect = RectangleF.Empty;
            // The previous HY.w() value must be read before HY.NB replaces it, otherwise the end
            // of the method could not put it back.
            if(overlay.m_bLimitInsideGraphMargins) {
                // Set asix rect.
                bordersRect = HY.w();
                HY.NB(m_viewXY.CFB);
            }
            // rotation anchor
            PointFloat anchor = new PointFloat(overlay.m_pnAnchor.m_fX, overlay.m_pnAnchor.m_fY);

            // shadow
            if(overlay.m_shadow.m_bVisible) {
                // The shadow always uses a solid fill in the shadow colour, with no gradient,
                // whatever the label's own fill is.
                Fill shadowFill = new Fill(null) {
                                        m_color = overlay.m_shadow.m_color,
                                        m_enumGradientFillType = GradientFill.Solid
                                    };
                // Same centred rectangle as the main box, moved by the shadow's integer offset, so
                // an offset of (3,3) puts it 3 pixels right and down.
                RectangleF shadowRect = new RectangleF(overlay.m_pnLocation.m_fX - sizeWidth / 2.0f + overlay.m_shadow.m_offset.m_iX,
                                                       overlay.m_pnLocation.m_fY - sizeHeight / 2.0f + overlay.m_shadow.m_offset.m_iY,
                                                       sizeWidth,
                                                       sizeHeight);
                ISC(shadowRect, anchor, overlay.m_dAngle, shadowFill, true);
            }
            // main
            RectangleF rect = new RectangleF(overlay.m_pnLocation.m_fX - sizeWidth/2.0f,
                overlay.m_pnLocation.m_fY - sizeHeight/2.0f,
                sizeWidth,
                sizeHeight);
            // The box is drawn after the shadow so it overlaps it; DFB and the margins flag are
            // passed along with the angle and both border colours.
            BSC(rect, anchor, overlay.m_fill, overlay.m_bLimitInsideGraphMargins,
                m_viewXY.DFB, overlay.m_dAngle, overlay.m_border.m_style,
                overlay.m_border.m_fWidth, overlay.m_border.m_color1, overlay.m_border.m_color2);

            // Filled by LF.C from size, location, anchor, alignments, angle and text distance;
            // both are used by every text draw below.
            PointFloat textLocation = new PointFloat();
            PointFloat translation = new PointFloat();
            global::A.LF.C(new SizeFloat(overlay.m_size),
                new PointFloat(overlay.m_pnLocation.m_fX, overlay.m_pnLocation.m_fY),
                anchor,
                overlay.m_textStyle.m_enumHorizAlign,
                overlay.m_textStyle.m_enumVertAlign,
                overlay.m_dAngle, overlay.m_textStyle.m_iDistance,
                out textLocation,
                out translation);

            // Edge cutting applies only when the label angle is a whole multiple of 90, e.g. 0, 90
            // or -180 give true while 45 gives false, even if CutOnEdges is set.
            bool mustCutOnEdges = overlay.m_textStyle.m_bCutOnEdges && (overlay.m_dAngle % 90 == 0);
            if (overlay.m_textStyle.m_bVisible)
            {
                if (mustCutOnEdges)
                {
                    // The clip rectangle comes from m_rd.YJ for the rotated box; with margins
                    // limiting on, it is narrowed to its overlap with the current HY.w() value.
                    RectangleF rr = m_rd.YJ(new SizeFloat(sizeWidth, sizeHeight), overlay.m_dAngle, anchor,
                         new PointFloat(overlay.m_pnLocation.m_fX, overlay.m_pnLocation.m_fY));
                    if (overlay.m_bLimitInsideGraphMargins)
                    {
                        HY.NB(RectangleF.Intersect(HY.w(), rr));
                    }
                    else
                    {
                        HY.NB(rr);
                    }
                }

                // Drop shadow draws the text once in the shadow colour, moved by both the text
                // offset and the shadow offset; the text angle is the sum of the text-style angle
                // and the label angle.
                if (overlay.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    RectangleF r = new RectangleF();
                    PointFloat pnt = new PointFloat(textLocation.X + overlay.m_textStyle.m_offset.m_iX + overlay.m_textStyle.m_shadow.m_offset.m_iX,
                                                    textLocation.Y + overlay.m_textStyle.m_offset.m_iY + overlay.m_textStyle.m_shadow.m_offset.m_iY);
                    HY.SB(overlay.m_strText, pnt, translation, overlay.m_textStyle.m_font.m_fontWinforms, overlay.m_textStyle.m_shadow.m_color,
                        overlay.m_textStyle.m_dAngle + overlay.m_dAngle, ref r);
                }
                else if (overlay.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    RectangleF r = new RectangleF();
                    // These paired offsets walk the eight neighbouring pixels around the text
                    // position, from (1,-1) clockwise to (0,-1), so the contrast colour forms a
                    // one-pixel ring.
                    int[] dx = { 1, 1, 1, 0, -1, -1, -1, 0 };
                    int[] dy = { -1, 0, 1, 1, 1, 0, -1, -1 };
                    for (int i = 0; i < 8; i++)
                    {
                        PointFloat pnt = new PointFloat(textLocation.X + overlay.m_textStyle.m_offset.m_iX + dx[i],
                                                        textLocation.Y + overlay.m_textStyle.m_offset.m_iY + dy[i]);
                        HY.SB(overlay.m_strText, pnt, translation, overlay.m_textStyle.m_font.m_fontWinforms,
                            overlay.m_textStyle.m_shadow.m_contrastColor, overlay.m_textStyle.m_dAngle + overlay.m_dAngle, ref r);
                    }
                }

                // The main text pass comes after any shadow or ring pass, and it is the only call
                // that writes its measured rectangle into the text style's GC field.
                HY.SB(overlay.m_strText,
                    new PointFloat(textLocation.X + overlay.m_textStyle.m_offset.m_iX, textLocation.Y + overlay.m_textStyle.m_offset.m_iY),
                    translation, overlay.m_textStyle.m_font.m_fontWinforms,
                    overlay.m_textStyle.m_color, overlay.m_textStyle.m_dAngle + overlay.m_dAngle, ref overlay.m_textStyle.GC);
            }

            // Puts back the value saved in bordersRect whenever either earlier branch changed the
            // clip; when neither did, HY.NB is not called.
            if (overlay.m_bLimitInsideGraphMargins || mustCutOnEdges)
            {
                // Set view port
                HY.NB(bordersRect);
            }
        }

        /// <summary>
        /// Draws the intensity series of one X axis into a separate render target at the size of
        /// the current one, turns the result into a bitmap, and copies its plot-area part back into
        /// the current view size. Returns early when GY.A equals CG.H, when there are no intensity
        /// grid or mesh series, or when none of them is visible.
        /// </summary>
        private void DrawGridIntensityEffect(AxisX xAxis, double zmin, double zmax, int intensityMin, double intensityPower, int blurAmount) {
            if (GY.A == global::A.CG.H) {
                return;
            }

            // Counts both the grid and the mesh lists, since either may hold the series to draw.
            int seriesCount = m_viewXY.m_listIntensityGridSeries.Count + m_viewXY.m_listIntensityMeshSeries.Count;
            if (seriesCount == 0) {
                return;
            }

            bool hasVisibleSeries = false;
            foreach (IntensitySeriesBase iseries in m_viewXY.m_listIntensityGridSeries) {
                if (iseries.m_bVisible) {
                    hasVisibleSeries = true;
                    break;
                }
            }
            if (!hasVisibleSeries) {
                foreach (IntensitySeriesBase iseries in m_viewXY.m_listIntensityMeshSeries) {
                    if (iseries.m_bVisible) {
                        hasVisibleSeries = true;
                        break;
                    }
                }
                if (!hasVisibleSeries) {
                    return;
                }
            }

            // The current render target is kept so it can be set again at the end; the new surface
            // copies its width, height and multisample settings.
            using (Surface surfaceOld = m_rd.TD.GetRenderTarget(0)) {
                using (Surface surfaceMain2D = Surface.CreateRenderTarget(m_rd.TD, surfaceOld.Description.Width, surfaceOld.Description.Height, Format.A8R8G8B8,
                    surfaceOld.Description.MultiSampleType, surfaceOld.Description.MultiSampleQuality, false)) {
                    // Clearing to zero colour with zero alpha lets the later MakeTransparent call,
                    // which uses this colour's RGB, remove the untouched background.
                    ColorBGRA col = new ColorBGRA(0, 0, 0, 0);

                    m_rd.TD.SetRenderTarget(0, surfaceMain2D);
                    m_rd.TD.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, col, 0.0f, 0);
                    // XOB is called on every intensity series in both lists before the draw, not
                    // only on those of the given axis.
                    foreach (IntensitySeriesBase intensitySeries in m_viewXY.m_listIntensityGridSeries) {
                        intensitySeries.XOB();
                    }
                    foreach (IntensitySeriesBase intensitySeries in m_viewXY.m_listIntensityMeshSeries) {
                        intensitySeries.XOB();
                    }

                    // Original sizes are kept because SZ and RZ are set to the surface size while
                    // drawing, and CFB and BFB are recomputed from them both before and after.
                    int iVPWidthOriginal = SZ, iVPHeightOriginal = RZ;
                    SZ = surfaceOld.Description.Width;
                    RZ = surfaceOld.Description.Height;
                    m_viewXY.CFB = m_viewXY.GetMarginsRect();
                    m_viewXY.BFB = m_viewXY.GetGraphSegmentInfo();

                    // Draw intensity series
                    IList<IntensitySeriesBase> intensitySeriesCollection = m_viewXY.GetIntensitySeriesOfAxisX(xAxis);
                    int iseriesCount = intensitySeriesCollection.Count;
                    // Each series' mouse-over highlight is saved and set to None so NNC runs
                    // without highlight, then put back in the same index order once NNC returns.
                    MouseOverHighlight[] iseriesSavedMouseOverHighlight = new MouseOverHighlight[iseriesCount];
                    for (int i = 0; i < iseriesCount; i++) {
                        IntensitySeriesBase iseries = intensitySeriesCollection[i];
                        iseriesSavedMouseOverHighlight[i] = iseries.m_mouseHighlight;
                        iseries.m_mouseHighlight = MouseOverHighlight.None;
                    }
                    NNC(xAxis, zmin, zmax, intensityMin, intensityPower, blurAmount);
                    for (int i = 0; i < iseriesCount; i++) {
                        IntensitySeriesBase iseries = intensitySeriesCollection[i];
                        iseries.m_mouseHighlight = iseriesSavedMouseOverHighlight[i];
                    }

                    Bitmap bitmapFull = m_rd.UK();
                    // MakeTransparent turns every pixel of that colour transparent, so pure black
                    // drawn by the series also becomes see-through.
                    bitmapFull.MakeTransparent(Color.FromArgb(col.R, col.G, col.B));
                    surfaceMain2D.Dispose();
                    // Source area is the plot area at surface size, inset one pixel per side:
                    // surface 1000x600 with margins left 50, top 30, right 20, bottom 40 gives
                    // (51,31) sized 928x528.
                    Rectangle rectOriginal = new Rectangle(m_viewXY.m_iMarginLeft + 1, m_viewXY.m_iMarginTop + 1,
                        SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - 2, RZ - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - 2);
                    // Destination is the same inset area at the original size; with an original
                    // 800x500 and the same margins it is (51,31) sized 728x428, so DrawImage
                    // scales the source into it.
                    Rectangle recNew = new Rectangle(m_viewXY.m_iMarginLeft + 1, m_viewXY.m_iMarginTop + 1,
                        iVPWidthOriginal - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - 2, iVPHeightOriginal - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - 2);
                    HY.B.DrawImage(bitmapFull, recNew, rectOriginal, GraphicsUnit.Pixel);
                    bitmapFull.Dispose();
                    // SZ and RZ are set back before CFB and BFB are recomputed so later drawing
                    // sees the original size again.
                    SZ = iVPWidthOriginal;
                    RZ = iVPHeightOriginal;
                    m_viewXY.CFB = m_viewXY.GetMarginsRect();
                    m_viewXY.BFB = m_viewXY.GetGraphSegmentInfo();

                    // Restore rendering target
                    m_rd.TD.SetRenderTarget(0, surfaceOld);
                }
            }
        }

        /// <summary>
        /// Works out the chart title's anchor point and alignments in pixels from its alignment
        /// setting, the margins in XY view, the first visible X axis at the matching edge, the
        /// border and the offset. Only the ViewXY chart type uses margins and axis sizes; other
        /// views place the title from its own measured height.
        /// </summary>
        private MH CalcOuterRectAreaForChartTitle(ViewBase view) {
            MH titleBordersRect = new MH();
            titleBordersRect.A = Alignment.Center;

            //  NOTE! No functionality for "Pie3D" view is provided because actually this feature is not necessary to have there.
            float distToMarginTop = 0;
            // Margins stay zero outside ViewXY, so the Margin alignments then act like their plain
            // left or right forms.
            float distToMarginBottom = 0;
            float distToMarginLeft = 0;
            float distToMarginRight = 0;

            bool isXYview = false;
            if (m_chartType == ActiveView.ViewXY) {
                isXYview = true;

                distToMarginTop = m_viewXY.m_iMarginTop;
                distToMarginBottom = m_viewXY.m_iMarginBottom;
                distToMarginLeft = m_viewXY.m_iMarginLeft;
                distToMarginRight = m_viewXY.m_iMarginRight;

                // The top distance is reduced by LX before being halved below.
                distToMarginTop -= LX;
            }

            float titleBordersTopY = 0;
            int iAxisThickness = 0;
            int iAxisTick = 0;
            float minCut = 0.0f;

            {
                m_title.GC = HY.WB(m_title.m_strTitleText, m_title.m_font.m_fontWinforms);
                // Half the measured title height is the least distance the anchor Y keeps from the
                // top and from the bottom, applied after the switch below.
                minCut = m_title.GC.Height / 2.0f;

                if (m_title.m_enumAlign == ChartTitleAlignment.TopLeft ||
                    m_title.m_enumAlign == ChartTitleAlignment.TopLeftMargin ||
                    m_title.m_enumAlign == ChartTitleAlignment.TopCenter ||
                    m_title.m_enumAlign == ChartTitleAlignment.TopRightMargin ||
                    m_title.m_enumAlign == ChartTitleAlignment.TopRight) {
                    if (isXYview) {
                        if (view is Views.ViewXY.ViewXY) {
                            // Only the first visible X axis at 0 percent position counts; the
                            // break stops after it, and if there is none the thickness stays 0.
                            foreach (AxisX axisX in m_viewXY.m_listXAxes) {
                                if (axisX.m_bVisible) {
                                    if (axisX.m_dPositionInPercents == 0.0) {
                                        Rectangle labelRect = HY.WB(global::A.DK.B(20783), axisX.m_labelsFont.m_fontWinforms);
                                        int ih = labelRect.Height;
                                        // Thickness adds the axis line, then the major tick length
                                        // for Near or Center ticks, then the label gap and label
                                        // height for Near labels. Axis 2, tick 5 and Near labels
                                        // with gap 3 and height 14 give 24.
                                        iAxisThickness += (int)axisX.m_dAxisThickness;
                                        if (axisX.m_majorTickStyle.m_bVisible && (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Near)) {
                                            iAxisThickness += axisX.m_majorTickStyle.m_iLineLength;
                                        }
                                        else if (axisX.m_majorTickStyle.m_bVisible && (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Center)) {
                                            iAxisThickness += axisX.m_majorTickStyle.m_iLineLength;
                                        }

                                        iAxisTick = iAxisThickness;

                                        if (axisX.m_enumLabelsPos == Alignment.Near) {
                                            iAxisThickness += axisX.m_iLabelTickGap + ih;
                                        }
                                        else if (axisX.m_enumLabelsPos == Alignment.Center) {
                                            // Centred labels only add the part of half the label
                                            // height that extends past the tick, and only when
                                            // QC/2 exceeds the tick size.
                                            if ((axisX.QC / 2) > iAxisTick) {
                                                iAxisThickness += (labelRect.Height / 2) - iAxisTick;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        
                        // Example: top margin 60 and LX 10 give 50, so with thickness 24 the Y
                        // becomes 25 - 24 = 1 before offsets and clamping.
                        titleBordersTopY = distToMarginTop / 2.0f - iAxisThickness;
                    }
                    else {
                        titleBordersTopY = m_title.GC.Height/2.0f;
                    }
                }
                else if (m_title.m_enumAlign == ChartTitleAlignment.BottomLeft ||
                    m_title.m_enumAlign == ChartTitleAlignment.BottomLeftMargin ||
                    m_title.m_enumAlign == ChartTitleAlignment.BottomCenter ||
                    m_title.m_enumAlign == ChartTitleAlignment.BottomRightMargin ||
                    m_title.m_enumAlign == ChartTitleAlignment.BottomRight) {
                    if (isXYview) {
                        if (view is Views.ViewXY.ViewXY) {
                            // Mirror of the top case: the axis at 100 percent, with Far ticks and
                            // Far labels adding to the thickness.
                            foreach (AxisX axisX in m_viewXY.m_listXAxes) {
                                if (axisX.m_bVisible) {
                                    if (axisX.m_dPositionInPercents == 100.0) {
                                        Rectangle labelRect = HY.WB(global::A.DK.B(20783), axisX.m_labelsFont.m_fontWinforms);
                                        int ih = labelRect.Height;
                                        iAxisThickness += (int)axisX.m_dAxisThickness;
                                        if (axisX.m_majorTickStyle.m_bVisible && (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Far)) {
                                            iAxisThickness += axisX.m_majorTickStyle.m_iLineLength;
                                        }
                                        else if (axisX.m_majorTickStyle.m_bVisible && (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Center)) {
                                            iAxisThickness += axisX.m_majorTickStyle.m_iLineLength;
                                        }

                                        iAxisTick = iAxisThickness;

                                        if (axisX.m_enumLabelsPos == Alignment.Far) {
                                            iAxisThickness += axisX.m_iLabelTickGap + ih;
                                        }
                                        else if (axisX.m_enumLabelsPos == Alignment.Center) {
                                            if ((axisX.QC / 2) > iAxisTick) {
                                                iAxisThickness += (labelRect.Height / 2) - iAxisTick;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        // Measured up from RZ: bottom margin 40 and thickness 24 on RZ 500 give
                        // 500 - 20 + 24 = 504, which the clamp below then pulls back inside.
                        titleBordersTopY = RZ - distToMarginBottom / 2.0f + iAxisThickness;
                    }
                    else {
                        titleBordersTopY = RZ - m_title.GC.Height / 2.0f;
                    }
                }
                else {
                    // Left-centre, right-centre and any other alignment start from the vertical
                    // middle.
                    titleBordersTopY = RZ / 2.0f;
                }

                {
                    float titleBordersX = 0;
                    float offsetBorder = 0;

                    // Get border offsets
                    BorderType bordType = m_title.m_border.m_style;
                    // Border width counts only when a border style is set; Outer borders add the
                    // width a second time in the cases below.
                    if (bordType != BorderType.None) {
                        offsetBorder = m_title.m_border.m_fWidth;
                    }

                    // X starts at the left edge, the left margin, the centre, the right margin or
                    // the right edge; B is Far for left cases, Center for centred and Near for
                    // right. Top cases move Y down by the border, bottom cases move it up only for
                    // Outer borders.
                    switch (m_title.m_enumAlign) {
                        case ChartTitleAlignment.TopLeft:
                            titleBordersX = m_title.m_offset.m_iX + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += offsetBorder + m_title.m_offset.m_iY + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Far;
                            break;
                        case ChartTitleAlignment.BottomLeft:
                            titleBordersX = m_title.m_offset.m_iX + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Far;
                            break;
                        case ChartTitleAlignment.TopLeftMargin:
                            titleBordersX = distToMarginLeft + m_title.m_offset.m_iX + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += offsetBorder + m_title.m_offset.m_iY + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Far;
                            break;
                        case ChartTitleAlignment.BottomLeftMargin:
                            titleBordersX = distToMarginLeft + m_title.m_offset.m_iX + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Far;
                            break;

                        case ChartTitleAlignment.TopCenter:
                            titleBordersX = SZ / 2.0f + m_title.m_offset.m_iX;
                            titleBordersTopY += offsetBorder + m_title.m_offset.m_iY + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Center;
                            break;
                        case ChartTitleAlignment.BottomCenter:
                            titleBordersX = SZ / 2.0f + m_title.m_offset.m_iX;
                            titleBordersTopY += m_title.m_offset.m_iY - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Center;
                            break;

                        case ChartTitleAlignment.TopRightMargin:
                            titleBordersX = SZ - distToMarginRight + m_title.m_offset.m_iX - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += offsetBorder + m_title.m_offset.m_iY + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Near;
                            break;
                        case ChartTitleAlignment.BottomRightMargin:
                            titleBordersX = SZ - distToMarginRight + m_title.m_offset.m_iX - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Near;
                            break;
                        case ChartTitleAlignment.TopRight:
                            titleBordersX = SZ + m_title.m_offset.m_iX - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += offsetBorder + m_title.m_offset.m_iY + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Near;
                            break;
                        case ChartTitleAlignment.BottomRight:
                            titleBordersX = SZ + m_title.m_offset.m_iX - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersRect.B = Alignment.Near;
                            break;

                        case ChartTitleAlignment.LeftCenter:
                            titleBordersX = m_title.m_offset.m_iX + (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY;
                            titleBordersRect.B = Alignment.Far;
                            break;
                        case ChartTitleAlignment.RightCenter:
                            titleBordersX = SZ + m_title.m_offset.m_iX - (bordType == BorderType.Outer ? offsetBorder : 0);
                            titleBordersTopY += m_title.m_offset.m_iY;
                            titleBordersRect.B = Alignment.Near;
                            break;

                        // Unlisted alignments keep X at 0, and B keeps the value MH starts with.
                        default:
                            break;
                    }

                    // Clamps Y to [minCut, RZ - minCut]; with title height 20, a Y of 1 becomes
                    // 10. If RZ is below twice minCut, the second check wins and Y ends below
                    // minCut.
                    if (titleBordersTopY < minCut) {
                        titleBordersTopY = minCut;
                    }
                    if (RZ - minCut < titleBordersTopY) {
                        titleBordersTopY = RZ - minCut;
                    }

                    // Casts to int drop the fraction, so 12.7 becomes 12.
                    titleBordersRect.C.X = (int)titleBordersX;
                    titleBordersRect.C.Y = (int)titleBordersTopY;

                    // When HB is set, the title is measured again and C is replaced by YRC, which
                    // receives both alignments by reference.
                    if (m_title.HB) {
                        m_title.GC = HY.WB(m_title.m_strTitleText, m_title.m_font.m_fontWinforms);
                        titleBordersRect.C = YRC(m_title, ref titleBordersRect.A, ref titleBordersRect.B);
                    }
                    return titleBordersRect;
                }
            }
        }

        /// <summary>
        /// Draws with the depth buffer off for EYC and back on afterward, then, only when a pie
        /// view exists, sets its owners if missing, sets scene values from its ambient colour and
        /// camera, and renders the pie scene followed by XTC and KTC.
        /// </summary>
        internal void Render3D_HighPerformance_Overlays() {
            // Disable Z-buffer
            m_rd.TD.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            EYC();
            // Restore.
            m_rd.TD.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);

            // NOTE! Do not delete! It is necessary to check because LightningChartUltimate control is used for 3 purposes: ViewPie3D, XY and 3D view.
            if (m_viewPie3D == null) {
                // The depth buffer is already back on at this point, so returning here leaves the
                // device as it was found.
                return;
            }

            if (m_viewPie3D.A == null || m_viewPie3D.B == null) // Optimization
            {
                m_viewPie3D.SetSubNodeOwners(this);
            }

            #region Set scene parameters
            m_rd.GG(m_viewPie3D.m_ambientColor, false);
            m_rd.ME = m_viewPie3D.m_camera.SV;

            m_rd.DG(true);
            #endregion
            Render3DProjection_HighPerformance_PieScene();
            XTC();
            KTC();
        }

        /// <summary>
        /// Renders the 3D pie: sets view and projection from the camera, prepares each slice's sort
        /// info using the running total of earlier slice values, sorts, draws every slice with its
        /// own world transform and material, resets the device, then projects and draws each
        /// visible slice title.
        /// </summary>
        private void Render3DProjection_HighPerformance_PieScene() {
            m_rd.TD.SetTransform(TransformState.View, m_viewPie3D.m_camera.OV);
            m_rd.TD.SetTransform(TransformState.Projection, m_viewPie3D.m_camera.RV);

            if (m_viewPie3D.VAD()) {
                m_viewPie3D.XYC();
            }
            m_viewPie3D.UAD();

            // Slices are read by index up to JDB, so it must not exceed m_listPieItems.Count.
            int pieItemsCount = m_viewPie3D.JDB;
            double lastValue = 0;
            var renderQue = new List<SF>(pieItemsCount);
            for (int i = 0; i < pieItemsCount; ++i) {
                PieSlice pi = m_viewPie3D.m_listPieItems[i];
                if (pi.A == null || pi.B == null) { // Optimization 
                    pi.SetSubNodeOwners(m_viewPie3D);
                }

                // EPB receives the sum of the values of all earlier slices: values 10, 20, 30 pass
                // 0, 10 and 30.
                if (pi.LJB) {
                    pi.EPB(lastValue);
                }

                // The running total grows for every slice, whether or not EPB was called for it.
                lastValue += pi.m_dValue;
                pi.KJB.I(m_viewPie3D.m_camera.QV);

                renderQue.Add(pi.KJB);
            }

            Comparison<SF> comparison = CompareSortInfo;
            // Sorting uses CompareSortInfo, which reads the camera's QV, so the order depends on
            // the current camera.
            renderQue.Sort(comparison);

            m_rd.ZK(m_viewPie3D.m_listLights, m_viewPie3D.m_camera.QV);
            m_rd.TD.SetRenderState(RenderState.SpecularEnable, true);
            m_rd.TD.SetRenderState(RenderState.Ambient, m_viewPie3D.m_ambientColor.ToArgb());

            int renderQueCount = renderQue.Count;
            Matrix world = m_mtxIdentity;
            // Walks the sorted list from its end, so entries that compare highest are drawn first
            // and those that compare lowest are drawn last.
            for (int i = renderQueCount - 1; i >= 0; --i) {
                SF sortInfo = renderQue[i];
                PieSlice pi = sortInfo.H;
                if (pi.m_bExplode) {
                    // Exploded slices are moved by their HJB vector; others use the identity
                    // matrix, so no translation carries over from the previous slice.
                    world = Matrix.Translation(pi.HJB);
                }
                else {
                    world = m_mtxIdentity;
                }
                m_rd.TD.SetTransform(TransformState.World, world);

                Material tmpMaterial = m_viewPie3D.m_material.QE;
                // The emissive colour is kept so it can be set back after the draw call, once the
                // highlight tint is no longer needed.
                Color4 colEmissiveOriginal = tmpMaterial.Emissive;

                // A slice is tinted when it is VB.Item with a highlight mode set, or when SE is
                // true; RE records whether that slice has a highlight mode.
                if ((ReferenceEquals(pi, m_viewPie3D.VB.Item) && pi.m_mouseHighlight != MouseOverHighlight.None) || pi.SE) {
                    pi.RE = pi.m_mouseHighlight != MouseOverHighlight.None;

                    Color colTo = DefaultColors.I;
                    if (pi.m_bBlinkOnMouseOver) {
                        // Blinking slices increase QZ on each draw and blend toward BZ instead of
                        // DefaultColors.I.
                        QZ++;
                        colTo = BZ;
                    }
                    // CalcGradient blends the emissive colour toward the target with a value of
                    // 50.
                    tmpMaterial.Emissive = new Color4(ChartTools.CalcGradient(tmpMaterial.Emissive.ToColor(), colTo, 50));
                }
                else {
                    pi.RE = false;
                }

                m_rd.TD.Material = tmpMaterial;
                m_rd.XI(sortInfo.A);
                tmpMaterial.Emissive = colEmissiveOriginal;
            }

            // Resets world, specular, ambient and material so later drawing does not pick up the
            // last slice's state.
            m_rd.TD.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.TD.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.TD.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
            m_rd.TD.Material = m_viewPie3D.DC;
            m_rd.AL();

            // render 2D objects
            for (int i = 0; i < pieItemsCount; i++) {
                PieSlice item = m_viewPie3D.m_listPieItems[i];
                if (item.m_title.m_bVisible) {
                    Vector3 point = new Vector3();
                    switch (item.m_titleAlign) {
                        // Center uses IJB and Outside uses JJB; any other alignment leaves the
                        // point at the origin.
                        case AlignmentPie3DTitle.Center:
                            point = item.IJB;
                            break;
                        case AlignmentPie3DTitle.Outside:
                            point = item.JJB;
                            break;
                        default:
                            break;
                    }

                    point.X += item.m_title.m_worldOffset.m_fX;
                    // Half the pie's Y dimension is added on top of the title's own world offset.
                    point.Y += item.m_title.m_worldOffset.m_fY + (m_viewPie3D.m_dimensions.m_fY / 2);
                    point.Z += item.m_title.m_worldOffset.m_fZ;

                    Vector2 pointResult = VY.NRB(point);
                    var result = new PointFloat(pointResult.X, pointResult.Y);

                    // The user text is kept and set back after drawing, so a value or percent
                    // title never replaces it.
                    string strTemp = item.m_title.m_strTitleText;
                    item.m_title.GC = System.Drawing.RectangleF.Empty;
                    if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Values)
                    {
                        item.m_title.m_strTitleText = item.m_dValue.ToString(m_viewPie3D.m_strTitlesNumberFormat);
                    }
                    else if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Percents)
                    {
                        // Percent is value over KDB times 100: 25 of a total of 200 gives 12.5.
                        double v = (item.m_dValue / m_viewPie3D.KDB) * 100;
                        item.m_title.m_strTitleText = v.ToString(m_viewPie3D.m_strTitlesNumberFormat) + global::A.DK.B(24851);
                    }
                    VUC(result, item.m_title);
                    item.m_title.m_strTitleText = strTemp;
                }
            }
        }

        /// <summary>
        /// Orders two pie sort entries for drawing. For each entry it counts how many of its two
        /// dot products with the camera's QV are positive, 0 to 2; the lower count sorts first, and
        /// equal counts are ordered by G ascending, with 0 when both are equal. Example: an entry
        /// with both products positive sorts after one with neither.
        /// </summary>
        private int CompareSortInfo(SF first, SF second) {
            float distA = Vector3.Dot(first.C, m_viewPie3D.m_camera.QV);
            float distB = Vector3.Dot(second.C, m_viewPie3D.m_camera.QV);

            float distNormalFrontA = Vector3.Dot(first.F, m_viewPie3D.m_camera.QV);
            float distNormalFrontB = Vector3.Dot(second.F, m_viewPie3D.m_camera.QV);

            int nPlusA = (0.0f < distA ? 1 : 0) + (0.0f < distNormalFrontA ? 1 : 0);
            int nPlusB = (0.0f < distB ? 1 : 0) + (0.0f < distNormalFrontB ? 1 : 0);

            if (nPlusA < nPlusB) {
                return -1;
            }
            if (nPlusB < nPlusA) {
                return 1;
            }
            if (first.G < second.G) {
                return -1;
            }
            if (second.G < first.G) {
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
