/*
 * Lays out and draws the palette color scale of a surface legend box: colored value steps,
 * optional one-pixel gaps, a wireframe or dot overlay on each step, value labels, a border frame,
 * and around it the title, unit label and visibility checkbox. UpdateSurfaceScaleTitle_Horizontal
 * and UpdateSurfaceScaleTitle_Vertical are the entry points; they queue title lines, call the
 * matching scale drawer, then queue unit-label lines and the checkbox. Every text item is built in
 * two parts: an A.EH entry appended to m_aRef and an A.GH appended to m_aText that gets a ref to
 * that entry's m_rectBounds. Because value labels are placed only when CollisionTest finds their
 * rectangle free among entries already in m_aRef, whatever is queued first takes precedence.
 * UpdatePaletteScale divides the scale length among LUT steps by value share, and UpdateWireframe
 * routes each step to the grid or dot builders, whose line geometries go to ER.
 */
namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Charting control for cross-resolution, high performance applications.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Updates palette scale.
        /// </summary>
        private void UpdatePaletteScale(int controlX, int controlY, int iScaleSideDistance, object objChart, bool bVertical, double dCrossAxisPosition, System.Drawing.Color colorLabelText, SurfaceFillStyle enumFillStyle, ValueRangePalette palette, Views.LegendBoxBase legendbox,
            PointInt ptOffsetContent, System.Collections.Generic.List<A.EH> m_aRef, System.Collections.Generic.List<A.GH> m_aText)
        {
            // Size and position.
            Views.LegendBoxSurfaces legendSurfaces = GetLegendSurfaces(legendbox);
            // Despite the name, colorRegionBorder is the legend's series-value color; together
            // with fontTitle, the value font, it styles every value label in this method.
            System.Drawing.Color colorRegionBorder = legendbox.m_colorSeriesValue;
            System.Drawing.Font fontTitle = legendbox.m_fontValueText;
            int iScaleBorderWidth = legendSurfaces.m_iScaleBorderWidth;
            System.Drawing.Size sizeGrid = legendSurfaces.m_sizeGrid;
            // controlTopY is the top of the scale content area. startX and startY are relative to
            // controlX and controlY and sit one border width inside the frame.
            float controlTopY = ptOffsetContent.Y + iScaleSideDistance;
            float fCrossAxisPosition = (float)dCrossAxisPosition;
            float fBorder = iScaleBorderWidth;
            // Dim1 is the scale length along the value direction and is the pixel range shared by
            // the steps; Dim2 is the thickness and becomes the width of every step rectangle.
            float fScaleHeight = legendSurfaces.m_iScaleSizeDim2;
            float fScaleWidth = legendSurfaces.m_iScaleSizeDim1;
            float startX = ptOffsetContent.X + fBorder;
            float startY = controlTopY + fBorder;
            // For these four series kinds the passed cross-axis position is replaced by a gap
            // size: 1 pixel between steps when contour lines are on, 0 when they are off. For any
            // other object the caller's value is kept.
            if (objChart is Series3D.WaterfallSeries3D)
            {
                fCrossAxisPosition = ((objChart as Series3D.WaterfallSeries3D).m_contourLineStyle == Series3D.ContourLineStyle.None) ? 0 : 1;
            }
            else if (objChart is Series3D.SurfaceGridSeries3D)
            {
                fCrossAxisPosition = ((objChart as Series3D.SurfaceGridSeries3D).m_contourLineType == Series3D.ContourLineType.None) ? 0 : 1;
            }
            else if (objChart is Series3D.SurfaceMeshSeries3D)
            {
                fCrossAxisPosition = ((objChart as Series3D.SurfaceMeshSeries3D).m_contourLineType == Series3D.ContourLineType.None) ? 0 : 1;
            }
            else if (objChart is SeriesXY.IntensitySeriesBase)
            {
                fCrossAxisPosition = ((objChart as SeriesXY.IntensitySeriesBase).m_contourLineType == SeriesXY.ContourLineType.None) ? 0 : 1;
            }

            // In the non-vertical layout drawing starts at the bottom end of the scale and each
            // step is placed above the previous one by decreasing startY; in the vertical layout
            // startY grows and steps run downward from the top.
            if (!bVertical)
            {
                startY += fScaleWidth;
            }
            float fRectStartX = controlX + startX;

            // The LUT is rebuilt when the source step count no longer matches the step list, so
            // the stepsLut read next reflects the current steps.
            if (palette.m_listStepsSource.Count != palette.m_listSteps.Count)
            {
                palette.CalculateLutSteps();
            }

            System.Collections.Generic.List<PaletteStep> stepsLut = palette.m_listStepsLut;
            int iStepCount = stepsLut.Count;

            // With no LUT steps the method returns before drawing any step, label or frame.
            if (iStepCount < 1)
            {
                return;
            }
            // The value range runs from the palette minimum to the last step's maximum, so the
            // first step covers minimum to its own maximum.
            double dTotalValueRange = stepsLut[iStepCount - 1].m_dMaxValue - palette.m_dMinValue;
            // One gap is reserved between each pair of steps. Example: length 200, 5 steps, gap 1
            // gives 196 pixels to share.
            double dTotalPixelRange = fScaleWidth - (iStepCount - 1) * fCrossAxisPosition;
            string strTitleText = "";
            System.Drawing.Rectangle rectTextBounds = System.Drawing.Rectangle.Empty;

            // If the gaps use up the whole length, nothing is drawn.
            if (dTotalPixelRange <= 0)
            {
                return;
            }

            // Calculation of the scale remainder.
            double dRoundOff = 0;

            // Top down.
            // Top color.
            double dValueRange = System.Math.Abs(stepsLut[0].m_dMaxValue - palette.m_dMinValue);
            // Each step gets its value share of the pixels, truncated to whole pixels; the dropped
            // fraction is carried in dRoundOff. Example: 100 pixels, range 0 to 8, first step max
            // 3 gives 37.5, so width 37 and carry 0.5.
            dRoundOff = dTotalPixelRange * dValueRange / dTotalValueRange;

            var stepWidth = (int)(dTotalPixelRange * dValueRange / dTotalValueRange);
            dRoundOff -= stepWidth;

            // The non-vertical layout moves up by the step width so the rectangle spans from its
            // new top down to the previous bottom.
            if (!bVertical)
            {
                startY -= stepWidth;
            }

            // fScaleStepBottomY stays the bottom of the whole scale in the non-vertical layout and
            // feeds the frame; fScaleTextBottomY is the content top and becomes the frame top in
            // the vertical layout.
            float fScaleStepBottomY = controlY + startY + stepWidth;
            float fScaleTextBottomY = controlY + controlTopY;
            System.Drawing.Rectangle rectScaleStep = new System.Drawing.Rectangle(
                (int)(fRectStartX),
                (int)(controlY + startY),
                (int)fScaleHeight, (int)(stepWidth));
            // RectScale is overwritten for every step, so after the loop it holds the last step's
            // rectangle.
            m_viewXY.RectScale = new System.Drawing.Rectangle(rectScaleStep.X, rectScaleStep.Y, rectScaleStep.Width, rectScaleStep.Height);

            // Draw.
            Fill fillScaleStep = GetSurfacePaletteScaleStepFillStyle(
                enumFillStyle,
                palette,
                stepsLut,
                colorLabelText,
                0,
                false,
                bVertical);
            // Step 0 is filled with the style built for LUT index 0; the same rectangle is passed
            // as region and parent.
            PolygonFill_FillStyle(enumFillStyle, rectScaleStep, fillScaleStep, rectScaleStep);
            // The legend grid cell size becomes the line spacing of the wireframe drawn over each
            // step.
            float textAreaWidth = sizeGrid.Width;
            float textAreaHeight = sizeGrid.Height;

            // The wireframe is anchored at the step's bottom edge and given one pixel less than
            // the step height.
            UpdateWireframe(objChart, fRectStartX, controlY + startY + stepWidth, textAreaWidth, textAreaHeight,
                fScaleHeight, stepWidth - 1, stepsLut, 0, bVertical);
            // With a gap, a solid rectangle in the cross-axis color is drawn next to step 0, above
            // it in the non-vertical layout and below it in the vertical one. The fill object is
            // reused and mutated here, which is why later steps request a fresh one.
            if (0 < fCrossAxisPosition)
            {
                if (!bVertical)
                {
                    startY -= fCrossAxisPosition;
                }
                else
                {
                    startY += stepWidth;
                }
                rectScaleStep = new System.Drawing.Rectangle((int)fRectStartX,
                    (int)(controlY + startY),
                    (int)fScaleHeight,
                    (int)(fCrossAxisPosition));
                fillScaleStep.m_color = GetCrossAxisFillColor(objChart, stepsLut, 0);
                fillScaleStep.m_enumGradientFillType = GradientFill.Solid;
                fillScaleStep.m_enumStyle = RectFillStyle.ColorOnly;
                PolygonFill_Rectangle(rectScaleStep, fillScaleStep, true);
                if (bVertical)
                {
                    startY += fCrossAxisPosition;
                }
            }
            else
            {
                // Without a gap only the vertical layout needs to advance past the step; the
                // non-vertical cursor already sits at its top.
                if (bVertical)
                    startY += stepWidth;
            }

            // The minimum-value label is queued first, so later step labels are tested against it.
            strTitleText = GetTextForPaletteSurfaceScaleLabel(objChart, palette.m_dMinValue);
            rectTextBounds = ER.GetTextSize(strTitleText, fontTitle);

            // Despite the Y in its name, fBottomY is the label X: to the right of the scale by the
            // thickness, side distance and border, shared by every value label.
            float fBottomY = fRectStartX + fScaleHeight + iScaleSideDistance + fBorder;
            // The minimum sits at the bottom end in the non-vertical layout and at the top in the
            // vertical one.
            float fTopY = controlY + controlTopY + fScaleWidth + fBorder;
            if (bVertical)
            {
                fTopY = controlY + controlTopY + fBorder;
            }
            // Only the location of the measured text rectangle is set here; this rectangle is what
            // CollisionTest compares later.
            rectTextBounds.Location = new System.Drawing.Point((int)(fBottomY), (int)(fTopY));

            // Labels.
            if (palette.m_bShowMinValueLegendLabel)
            {
                // The entry is appended before the text object so the ref can address the newly
                // added entry's bounds field.
                m_aRef.Add(new A.EH(strTitleText, rectTextBounds));
                m_aText.Add(new A.GH(legendSurfaces, null, strTitleText, new PointFloat(fBottomY, fTopY),
                fontTitle, colorRegionBorder, Alignment.Far, Alignment.Center, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds));
            }

            // Middle colors.
            for (int iStep = 1; iStep < iStepCount; iStep++)
            {
                // Each further step spans from the previous step's maximum to its own.
                dValueRange = stepsLut[iStep].m_dMaxValue - stepsLut[iStep - 1].m_dMaxValue;
                // The fractional carry accumulates and adds one pixel to a step when it reaches a
                // whole pixel, keeping the summed widths close to the pixel range. Continuing the
                // example: next span 3 gives 37.5, carry 0.5 + 0.5 = 1.0, so this step is 38
                // pixels and the carry returns to 0.
                dRoundOff += dValueRange * dTotalPixelRange / dTotalValueRange;

                stepWidth = (int)(dValueRange * dTotalPixelRange / dTotalValueRange);
                dRoundOff -= stepWidth;
                // Remainder overflow.
                if (1 <= dRoundOff)
                {
                    stepWidth++;
                    dRoundOff -= 1;
                }

                if (!bVertical)
                {
                    startY -= stepWidth;
                }
                fTopY = controlY + startY;
                // The step rectangle uses integer coordinates; fractional cursor positions are
                // truncated.
                rectScaleStep = new System.Drawing.Rectangle((int)(fRectStartX), (int)fTopY, (int)fScaleHeight, (int)(stepWidth));

                fillScaleStep = GetSurfacePaletteScaleStepFillStyle(
                    enumFillStyle,
                    palette,
                    stepsLut,
                    colorLabelText,
                    iStep, false,
                    bVertical);
                // This keeps RectScale tracking the most recently drawn step.
                m_viewXY.RectScale = new System.Drawing.Rectangle(rectScaleStep.X, rectScaleStep.Y, rectScaleStep.Width, rectScaleStep.Height);
                PolygonFill_FillStyle(enumFillStyle, rectScaleStep, fillScaleStep, rectScaleStep);
                // The wireframe for this step uses its own LUT index so paletted lines take this
                // step's color.
                UpdateWireframe(objChart, fRectStartX, fTopY + stepWidth, textAreaWidth, textAreaHeight, fScaleHeight, stepWidth - 1, stepsLut, iStep, bVertical);

                // Gap.
                if (!bVertical)
                {
                    // The cursor moves past the gap in the non-vertical layout, or past the step
                    // in the vertical one, where the gap is added after the label.
                    startY -= fCrossAxisPosition;
                }
                else
                {
                    startY += stepWidth;
                }
                fTopY = controlY + startY;
                // Gaps are drawn only between steps; after the last step no gap rectangle is
                // drawn.
                if (0 < fCrossAxisPosition && iStep < iStepCount - 1)
                {
                    rectScaleStep = new System.Drawing.Rectangle((int)(fRectStartX), (int)(fTopY), (int)fScaleHeight, (int)(fCrossAxisPosition));
                    fillScaleStep.m_color = GetCrossAxisFillColor(objChart, stepsLut, iStep);
                    // Gap rectangles are solid single-color fills regardless of the chosen surface
                    // fill style.
                    fillScaleStep.m_enumStyle = RectFillStyle.ColorOnly; fillScaleStep.m_enumGradientFillType = GradientFill.Solid;
                    PolygonFill_Rectangle(rectScaleStep, fillScaleStep, false);
                }

                /* Label. */
                fTopY = controlY + startY;
                // The label for step iStep shows the previous step's maximum, the boundary value
                // between the two steps.
                strTitleText = GetTextForPaletteSurfaceScaleLabel(objChart, stepsLut[iStep - 1].m_dMaxValue);
                rectTextBounds = ER.GetTextSize(strTitleText, fontTitle);
                // The label is placed near the boundary: in the non-vertical layout at the current
                // step's bottom plus half a gap, which is the middle of the gap below it; in the
                // vertical layout half a gap past the current step's top.
                if (!bVertical)
                {
                    fTopY += fCrossAxisPosition + stepWidth + fCrossAxisPosition / 2;
                }
                else
                {
                    fTopY += -stepWidth + fCrossAxisPosition / 2;
                }
                // Boundary labels of inner steps are queued only when their rectangle collides
                // with nothing already in m_aRef, including title lines and the minimum label; a
                // skipped label is not retried. The step before the last is handled by the next
                // branch instead.
                rectTextBounds.Location = new System.Drawing.Point((int)(fBottomY), (int)(fTopY));

                // Labels.
                // Overlap.
                if (iStep < iStepCount - 1 && !CollisionTest(m_aRef, rectTextBounds))
                {
                    // Whether the boundary label is shown is decided by the earlier step's own
                    // label flag.
                    if (stepsLut[iStep - 1].m_bShowLegendLabel)
                    {
                        m_aRef.Add(new A.EH(strTitleText, rectTextBounds));
                        A.GH gtext = new A.GH(legendSurfaces, null, strTitleText, new PointFloat(fBottomY, fTopY),
                            fontTitle, colorRegionBorder, Alignment.Far, Alignment.Center, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds);
                        gtext.m_rectBoundsOnScreen = ER.GetTextSize(strTitleText, fontTitle);
                        m_aText.Add(gtext);
                    }
                }
                // Show last label.
                else if (iStep == iStepCount - 1)
                {
                    // For the last step, the space the maximum label will need is worked out first
                    // so the preceding boundary label can yield to it.
                    double dValue = stepsLut[iStepCount - 1].m_dMaxValue;
                    string strTmp = GetTextForPaletteSurfaceScaleLabel(objChart, dValue);
                    System.Drawing.Rectangle bounds = ER.GetTextSize(strTmp, fontTitle);

                    // The reserved rectangle sits near the content top shifted by half a text
                    // height, downward in the vertical layout and upward otherwise.
                    float fYbot = controlY + controlTopY + iScaleSideDistance;
                    if (bVertical)
                    {
                        fYbot += bounds.Height / 2f;
                    }
                    else
                    {
                        fYbot -= bounds.Height / 2f;
                    }

                    bounds.Location = new System.Drawing.Point((int)(fBottomY), (int)(fYbot));
                    // This boundary label needs the last step's label flag, a free spot among
                    // queued labels, and no overlap with the reserved maximum-label rectangle.
                    if (stepsLut[iStepCount - 1].m_bShowLegendLabel && !CollisionTest(m_aRef, rectTextBounds))
                    {
                        // A one-entry list lets CollisionTest compare the boundary label against
                        // the reserved rectangle alone.
                        System.Collections.Generic.List<A.EH> listLabels = new System.Collections.Generic.List<A.EH>();
                        listLabels.Add(new A.EH(strTitleText, rectTextBounds));
                        if (!CollisionTest(listLabels, bounds))
                        {
                            m_aRef.Add(new A.EH(strTitleText, rectTextBounds));
                            A.GH gtext = new A.GH(legendSurfaces, null, strTitleText, new PointFloat(fBottomY, fTopY),
                                fontTitle, colorRegionBorder, Alignment.Far, Alignment.Center, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds);
                            gtext.m_rectBoundsOnScreen = ER.GetTextSize(strTitleText, fontTitle);
                            m_aText.Add(gtext);
                        }
                    }

                }

                // The vertical cursor now steps past the gap.
                if (bVertical)
                {
                    startY += fCrossAxisPosition;
                }
            }

            /* Last label. */
            if (!bVertical)
            {
                // After the loop rectScaleStep is the last step's rectangle, since no gap follows
                // it. Non-vertical: its top is the far end of the scale and the frame top;
                // vertical: its bottom is the far end and the frame bottom, while the frame top
                // becomes the content top plus border.
                fScaleTextBottomY = rectScaleStep.Y;
                fTopY = fScaleTextBottomY;
            }
            else
            {
                fScaleTextBottomY += fBorder;
                fScaleStepBottomY = rectScaleStep.Y + rectScaleStep.Height;
                fTopY = fScaleStepBottomY;
            }
            // The maximum-value label is queued without a collision test, so when its flag is set
            // it is always shown.
            if (stepsLut[iStepCount - 1].m_bShowLegendLabel)
            {
                strTitleText = GetTextForPaletteSurfaceScaleLabel(objChart, stepsLut[iStepCount - 1].m_dMaxValue);
                rectTextBounds = ER.GetTextSize(strTitleText, fontTitle);
                // Its entry starts with empty bounds and does not take part in collision tests for
                // labels already placed.
                m_aRef.Add(new A.EH(strTitleText, System.Drawing.Rectangle.Empty));
                A.GH gtext = new A.GH(legendSurfaces, null, strTitleText, new PointFloat(fBottomY, fTopY), fontTitle, colorRegionBorder, Alignment.Far, Alignment.Center, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds);
                gtext.m_rectBoundsOnScreen = ER.GetTextSize(strTitleText, fontTitle);
                m_aText.Add(gtext);
            }

            // Frame.
            LineStyle lineStyle = new LineStyle((IChartNode)null);
            // The frame lines are centered half a border width outside the scale rectangle so
            // their full width lies around the colored area.
            float iY = fScaleTextBottomY - fBorder / 2;
            float fX = fRectStartX - fBorder / 2;
            float fMaxX = fRectStartX + fScaleHeight + fBorder / 2;
            float fMaxY = fScaleStepBottomY + fBorder / 2;

            //Outer border.
            lineStyle.m_color = legendSurfaces.m_scaleBorderColor;
            lineStyle.m_fWidth = fBorder;
            lineStyle.m_enumPattern = LinePattern.Solid;
            lineStyle.m_enumAntiAliasing = LineAntialias.None;
            lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
            // The horizontal edges extend half a border width past the sides so the thick lines
            // meet at square corners.
            ER.AddLine(ER.AddPolyline(new PointFloat[] {
                new PointFloat(fX - fBorder / 2, iY),
                new PointFloat(fMaxX + fBorder / 2, iY),
                new PointFloat(fMaxX, iY), new PointFloat(fMaxX, fMaxY),
                new PointFloat(fX - fBorder / 2, fMaxY), new PointFloat(fMaxX + fBorder / 2, fMaxY),
                new PointFloat(fX, fMaxY), new PointFloat(fX, iY)}, true, lineStyle, false));
        }

        /// <summary>
        /// Update wireframe. User can set line color, dash style, thickness.
        /// </summary>
        private void UpdateWireframe(object obj, float x, float y, float textAreaWidth, float textAreaHeight, float hw,
            float stepWidth, System.Collections.Generic.List<PaletteStep> stepsLut, int lutIndex, bool bVertical)
        {
            // Only four series kinds get a wireframe, and only when their wireframe type is not
            // None; blending is asked for when the series palette is a gradient. Any other object
            // draws nothing.
            System.Collections.Generic.List<A.OC> geoms = null;
            if (obj is Series3D.SurfaceGridSeries3D)
            {
                Series3D.SurfaceGridSeries3D series3d = (obj as Series3D.SurfaceGridSeries3D);
                if (series3d.m_wireframeType != SurfaceWireframeType.None)
                {
                    geoms = GetLinesForColorScaleSurface(x, y, hw, stepWidth,
                        series3d.m_lineStyleWireframe, series3d.m_wireframeType, stepsLut, lutIndex, textAreaWidth, textAreaHeight,
                        series3d.m_palette.m_type == PaletteType.Gradient, bVertical);
                }
            }
            else if (obj is Series3D.SurfaceMeshSeries3D)
            {
                Series3D.SurfaceMeshSeries3D series3d = (obj as Series3D.SurfaceMeshSeries3D);
                if (series3d.m_wireframeType != SurfaceWireframeType.None)
                {
                    geoms = GetLinesForColorScaleSurface(x, y, hw, stepWidth,
                        series3d.m_lineStyleWireframe, series3d.m_wireframeType, stepsLut, lutIndex, textAreaWidth, textAreaHeight,
                        series3d.m_palette.m_type == PaletteType.Gradient, bVertical);
                }
            }
            else if (obj is Series3D.WaterfallSeries3D)
            {
                Series3D.WaterfallSeries3D series3d = (obj as Series3D.WaterfallSeries3D);
                if (series3d.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    // Waterfall series use their own wireframe enum, so they go through the
                    // overload that maps it to the grid builders.
                    geoms = GetLinesForColorScaleSurface(x, y, hw, stepWidth, textAreaWidth, textAreaHeight,
                        series3d.m_lineStyleWireframe, series3d.m_wireframeStyle, stepsLut, lutIndex, textAreaWidth, textAreaHeight,
                        series3d.m_palette.m_type == PaletteType.Gradient, bVertical);
                }
            }
            else if (obj is SeriesXY.IntensitySeriesBase)
            {
                SeriesXY.IntensitySeriesBase series3d = (obj as SeriesXY.IntensitySeriesBase);
                if (series3d.m_wireframeType != SurfaceWireframeType.None)
                {
                    geoms = GetLinesForColorScaleSurface(x, y, hw, stepWidth,
                        series3d.m_lineStyleWireframe, series3d.m_wireframeType, stepsLut, lutIndex, textAreaWidth, textAreaHeight,
                        series3d.m_palette.m_type == PaletteType.Gradient, bVertical);
                }
            }
            // The builders return line geometries for the step, each of which is handed to
            // ER.AddLine; a null list adds nothing.
            if (geoms != null)
            {
                foreach (A.OC geom in geoms)
                {
                    ER.AddLine(geom);
                }
            }
        }

        /// <summary>
        /// Update surface scale visible status checkbox.
        /// </summary>
        private void UpdateScaleCheckbox(object chart, int x, int y, int width, Views.LegendBoxBase legendBox)
        {
            // Nothing is drawn unless the legend shows checkboxes.
            if (legendBox.m_bShowCheckboxes)
            {
                bool bVisible = false;
                // The square checkbox of size JK sits left of x by JK plus width, and 7 pixels
                // below y.
                int rectx = x - JK - width;
                int recty = y + 7;
                // For 3D and XY series the checkbox rectangle is stored in the series'
                // m_ptarget.m_ptbutton and its state follows m_bVisible; other objects get an
                // unchecked box and no stored rectangle.
                if (chart is Series3D.SeriesBase3D)
                {
                    bVisible = (chart as Series3D.SeriesBase3D).m_bVisible;
                    (chart as Series3D.SeriesBase3D).m_ptarget.m_ptbutton = new System.Drawing.Rectangle(rectx, recty, JK, JK);
                }
                else if (chart is SeriesXY.SeriesBaseXY)
                {
                    bVisible = (chart as SeriesXY.SeriesBaseXY).m_bVisible;
                    (chart as SeriesXY.SeriesBaseXY).m_ptarget.m_ptbutton = new System.Drawing.Rectangle(rectx, recty, JK, JK);
                }
                ER.CheckBox(rectx, recty, JK, 2, bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
            }
        }

        /// <summary>
        /// Builds the overlay for one palette step of a surface or intensity series. The series
        /// line style is copied into a new style with mitered joins, so later color changes never
        /// touch the series' own style.
        /// </summary>
        private System.Collections.Generic.List<A.OC> GetLinesForColorScaleSurface(float x, float y, float width, float height,
            LineStyle line, SurfaceWireframeType wireframeType, System.Collections.Generic.List<PaletteStep> stepsLut, int lutIndex,
            float totalWidth, float totalHeight, bool blend, bool bVertical)
        {
            LineStyle tmp = new LineStyle((IChartNode)null);
            tmp.m_color = line.m_color;
            tmp.m_enumPattern = line.m_enumPattern;
            tmp.m_enumJointMitering = LineJointMitering.Mitered;
            tmp.m_fWidth = line.m_fWidth;
            // Paletted types replace the line color with this step's LUT color.
            if (wireframeType == SurfaceWireframeType.WireframePaletted)
            {
                tmp.m_color = stepsLut[lutIndex].m_color;
            }

            // Draw step.
            switch (wireframeType)
            {
                case SurfaceWireframeType.None:
                    return null;
                case SurfaceWireframeType.DotsSourcePointColored:
                    // Dot types get the step's top edge, y minus height, and a width shortened by
                    // half the spacing; plain Dots never blend.
                    return GetSurfaceDotsColored(false,
                        x, y - height, width - totalWidth / 2f, height, totalWidth, totalHeight);
                case SurfaceWireframeType.DotsPaletted:
                    return GetSurfaceDots(false,
                        x, y - height, totalWidth, totalHeight, width - totalWidth / 2f, height, wireframeType,
                        tmp.m_color, stepsLut, lutIndex, blend, bVertical);
                case SurfaceWireframeType.Dots:
                    return GetSurfaceDots(false,
                        x, y - height, totalWidth, totalHeight, width - totalWidth / 2f, height, wireframeType,
                        tmp.m_color, stepsLut, lutIndex, false, bVertical);
                case SurfaceWireframeType.Wireframe:
                case SurfaceWireframeType.WireframePaletted:
                    // Both grid types share one builder, which uses the type to decide between the
                    // line color and the step color.
                    return GetSurfaceGrid(x, y, width, height, totalWidth, totalHeight,
                        wireframeType, stepsLut, lutIndex, tmp, blend, bVertical);
                case SurfaceWireframeType.WireframeSourcePointColored:
                    return GetSurfaceGridColored(x, y, width, height, totalWidth, totalHeight, wireframeType, tmp);
            }
            return null;
        }

        /// <summary>
        /// Waterfall variant: the enum is mapped onto the matching surface wireframe type, and grid
        /// spacing comes from textAreaWidth and textareaHeight; types without a grid mapping return
        /// null.
        /// </summary>
        private System.Collections.Generic.List<A.OC> GetLinesForColorScaleSurface(float x, float y, float width, float height,
            float textAreaWidth, float textareaHeight, LineStyle tmp, WaterfallWireframeType wireframeType,
            System.Collections.Generic.List<PaletteStep> stepsLut, int lutIndex, float totalWidth, float totalHeight, bool blend, bool bVertical)
        {
            // Copying into a new style keeps the waterfall series' line style unchanged when the
            // grid builder recolors it.
            LineStyle line = new LineStyle((IChartNode)null);
            line.m_color = tmp.m_color;
            line.m_enumPattern = tmp.m_enumPattern;
            line.m_enumJointMitering = LineJointMitering.Mitered;
            line.m_fWidth = tmp.m_fWidth;
            if (wireframeType == WaterfallWireframeType.WireframePaletted)
            {
                line.m_color = stepsLut[lutIndex].m_color;
            }
            WaterfallWireframeType surfaceType = wireframeType;
            switch (surfaceType)
            {
                case WaterfallWireframeType.Wireframe:
                    return GetSurfaceGrid(x, y, width, height, textAreaWidth, textareaHeight, SurfaceWireframeType.Wireframe, stepsLut, lutIndex, line, blend, bVertical);
                case WaterfallWireframeType.WireframePaletted:
                    return GetSurfaceGrid(x, y, width, height, textAreaWidth, textareaHeight, SurfaceWireframeType.WireframePaletted, stepsLut, lutIndex, line, blend, bVertical);
                case WaterfallWireframeType.WireframeSourcePointColored:
                    return GetSurfaceGridColored(x, y, width, height, textAreaWidth, textareaHeight, SurfaceWireframeType.WireframeSourcePointColored, line);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Draws a grid whose color varies only with x: the width is split into TL.Length - 1 equal
        /// segments and each line is colored by interpolating between the two TL entries of the
        /// segment it falls in.
        /// </summary>
        private System.Collections.Generic.List<A.OC> GetSurfaceGridColored(float x, float y, float width, float height, float stepX, float stepY,
            SurfaceWireframeType surfaceType, LineStyle tmp)
        {
            System.Collections.Generic.List<A.OC> geoms = new System.Collections.Generic.List<A.OC>();
            System.Drawing.Color dimensionColor1 = System.Drawing.Color.Red,
                dimensionColor2 = System.Drawing.Color.Violet;
            PointFloat[] path = new PointFloat[2];

            // The grid is raised by one pixel from the passed bottom edge.
            y--;
            int stepCount = TL.Length;
            // Example: width 100 and TL.Length 5 give segments of 25 pixels.
            float labelStep = width / (stepCount - 1);
            float prevX = x;
            int iStepIndex = 0;

            // Vertical lines.
            for (float x2 = x; x2 < x + width; x2 += stepX)
            {
                // Set bounds.
                if (prevX + labelStep < x2)
                {
                    // The segment index advances at most once per column. Example: at x + 30 the
                    // index becomes 1 with prevX at x + 25.
                    prevX += labelStep;
                    iStepIndex++;
                }
                // s is the position within the segment in percent; for x + 30 it is 5 / 25 × 100 =
                // 20, so the color is 20% of the way from TL[1] to TL[2].
                double s = (x2 - prevX) / (labelStep) * 100f;

                dimensionColor1 = TL[iStepIndex];
                dimensionColor2 = TL[iStepIndex + 1];

                path[0] = new PointFloat(x2, y);
                path[1] = new PointFloat(x2, y - height);

                // Add the line.
                LineStyle tmp2 = new LineStyle((IChartNode)null)
                {
                    m_color = ChartTools.CalcGradient(dimensionColor1, dimensionColor2, s),
                    m_enumAntiAliasing = tmp.m_enumAntiAliasing,
                    m_enumJointMitering = tmp.m_enumJointMitering,
                    m_enumPattern = tmp.m_enumPattern,
                    m_fWidth = tmp.m_fWidth,
                    m_iPatternScale = tmp.m_iPatternScale,
                };
                geoms.Add(ER.AddPolyline(path, true, tmp2, false));
            }

            // Horizontal lines.
            for (float y2 = y; y - height < y2; y2 -= stepY)
            {
                // Each row restarts the segment tracking from the left edge.
                prevX = x;
                iStepIndex = 0;

                for (float x2 = x; x2 < x + width; x2 += stepX)
                {
                    // Set bounds.
                    if (x + width < x2 + stepX)
                    {
                        // The last piece of a row is pulled back so it ends exactly at the right
                        // edge; the following increment then stops the loop.
                        x2 = x + width - stepX;
                    }

                    // Set bounds.
                    if (prevX + labelStep < x2)
                    {
                        prevX += labelStep;
                        iStepIndex++;
                    }
                    double s = (x2 - prevX) / (labelStep) * 100f;

                    dimensionColor1 = TL[iStepIndex];
                    dimensionColor2 = TL[iStepIndex + 1];

                    // Each row is drawn as pieces of one spacing each, so every piece can take the
                    // color of its own x position.
                    path[0] = new PointFloat(x2, y2);
                    path[1] = new PointFloat(x2 + stepX, y2);

                    // Add the line.
                    LineStyle tmp2 = new LineStyle((IChartNode)null)
                    {
                        m_color = ChartTools.CalcGradient(dimensionColor1, dimensionColor2, s),
                        m_enumAntiAliasing = tmp.m_enumAntiAliasing,
                        m_enumJointMitering = tmp.m_enumJointMitering,
                        m_enumPattern = tmp.m_enumPattern,
                        m_fWidth = tmp.m_fWidth,
                        m_iPatternScale = tmp.m_iPatternScale,
                    };
                    geoms.Add(ER.AddPolyline(path, true, tmp2, false));
                }
            }
            return geoms;
        }

        /// <summary>
        /// Builds vertical and horizontal grid lines over one step, spaced by stepX and stepY. When
        /// blending, colors run from the previous step's color toward this step's color, so the
        /// grid continues smoothly across step boundaries.
        /// </summary>
        private System.Collections.Generic.List<A.OC> GetSurfaceGrid(float x, float y, float width, float height, float stepX, float stepY,
            SurfaceWireframeType surfaceType, System.Collections.Generic.List<PaletteStep> stepsLut, int lutIndex, LineStyle tmp, bool blend, bool bVertical)
        {
            System.Collections.Generic.List<A.OC> geoms = new System.Collections.Generic.List<A.OC>();
            // Step 0 has no previous step, so both ends of its gradient use its own color.
            System.Drawing.Color dimensionColor1 = stepsLut[lutIndex].m_color,
                dimensionColor2 = lutIndex >= 1 ? stepsLut[lutIndex - 1].m_color : dimensionColor1;
            double range = 0.0;
            // iStepCount is the number of grid rows in the step; it scales the blend percentage so
            // the row count spans 0 to 100.
            double iStepCount = height / stepY;
            // A plain wireframe never blends and keeps the series line color.
            if (surfaceType == SurfaceWireframeType.Wireframe)
            {
                blend = false;
                dimensionColor1 = tmp.m_color;
            }
            else if (surfaceType == SurfaceWireframeType.WireframePaletted)
            {
                // Paletted lines take the step color; in the vertical layout the previous step
                // lies above rather than below, so the two colors are swapped to keep the gradient
                // pointing toward it.
                tmp.m_color = dimensionColor1;
                if (bVertical)
                {
                    System.Drawing.Color tmp2 = System.Drawing.Color.FromArgb(dimensionColor1.ToArgb());
                    dimensionColor1 = dimensionColor2;
                    dimensionColor2 = tmp2;
                }
            }
            PointFloat[] path = new PointFloat[2];

            // Vertical lines.
            y--;
            // stepY may be shortened below for the vertical lines; it is saved here and restored
            // before the horizontal lines.
            float verStep = stepY;
            for (float x2 = x; x2 < x + width; x2 += stepX)
            {
                // With blending each vertical line is split into pieces one row tall, colored by
                // row, so color changes along the line.
                if (blend)
                {
                    range = 0;
                    // A step shorter than one row becomes a single piece covering its full height.
                    if (height < stepY)
                    {
                        stepY = height;
                    }
                    bool condition = true;
                    for (float y2 = y; y - height < y2 && condition != false; y2 -= stepY)
                    {
                        if (y2 - stepY < y - height)
                        {
                            // The last piece is pulled down so it ends exactly at the top edge,
                            // and the loop stops after it.
                            y2 = y - height + stepY;
                            condition = false;
                        }
                        // Example: height 40 and stepY 10 give 4 rows, so the pieces take 0, 25,
                        // 50 and 75 percent from the previous color toward this one, bottom to
                        // top.
                        double s = 100.0 * range / iStepCount;
                        path[0] = new PointFloat(x2, y2);
                        path[1] = new PointFloat(x2, y2 - stepY);

                        // Add the line.
                        LineStyle dsc = new LineStyle((IChartNode)null)
                        {
                            m_color = ChartTools.CalcGradient(dimensionColor2, dimensionColor1, s),
                            m_enumAntiAliasing = tmp.m_enumAntiAliasing,
                            m_enumJointMitering = tmp.m_enumJointMitering,
                            m_enumPattern = tmp.m_enumPattern,
                            m_fWidth = tmp.m_fWidth,
                            m_iPatternScale = tmp.m_iPatternScale,
                        };
                        geoms.Add(ER.AddPolyline(path, true, dsc, false));
                        range++;
                    }
                }
                else
                {
                    path[0] = new PointFloat(x2, y);
                    path[1] = new PointFloat(x2, y - height);
                    // Add the line.
                    geoms.Add(ER.AddPolyline(path, true, tmp, false));
                }
            }
            // The row counter restarts so horizontal lines blend in the same bottom-to-top order.
            range = 0;
            stepY = verStep;
            // Horizontal lines run from the bottom edge upward at every stepY while they stay
            // below the top edge.
            for (float y2 = y; y - height < y2; y2 -= stepY)
            {
                // Add the step.
                LineStyle dsc = new LineStyle((IChartNode)null)
                {
                    m_enumAntiAliasing = tmp.m_enumAntiAliasing,
                    m_enumJointMitering = tmp.m_enumJointMitering,
                    m_enumPattern = tmp.m_enumPattern,
                    m_fWidth = tmp.m_fWidth,
                    m_iPatternScale = tmp.m_iPatternScale,
                };

                // Set bounds.
                path[0] = new PointFloat(x, y2);
                path[1] = new PointFloat(x + width, y2);
                if (blend)
                {
                    // Blended rows use the same percentage as the matching vertical pieces;
                    // unblended rows use the line color chosen above.
                    double s = 100.0 * range / iStepCount;
                    dsc.m_color = ChartTools.CalcGradient(dimensionColor2, dimensionColor1, s);
                    geoms.Add(ER.AddPolyline(path, true, dsc, false));
                    range++;
                }
                else
                {
                    dsc.m_color = tmp.m_color;
                    geoms.Add(ER.AddPolyline(path, true, dsc, false));
                }
            }
            return geoms;
        }

        /// <summary>
        /// Fills a scale step region with the given fill style.
        /// </summary>
        private void PolygonFill_FillStyle(SurfaceFillStyle fillStyle, System.Drawing.Rectangle region, Fill fillRgba, System.Drawing.Rectangle parent)
        {
            // FromSurfacePoints splits the region into TL.Length - 1 equal-width slices, each
            // filled from one TL entry to the next; other styles fill the region once. Example:
            // width 30 and TL.Length 4 give three 10-pixel slices.
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float width = (float)region.Width / (float)(TL.Length - 1);
                // Add the step.
                float startX = (float)region.X;
                for (int i = 0; i < TL.Length - 1; i++)
                {
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(startX, (float)region.Y, (float)width, (float)region.Height);
                    // The passed fill object is mutated, so its color afterwards is the last
                    // slice's; callers overwrite it before reuse.
                    fillRgba.m_color = TL[i];
                    fillRgba.m_colorGradient = TL[i + 1];
                    PolygonFill_Rectangle(rect, fillRgba, true);
                    startX += width;
                }
            }
            else
            {
                PolygonFill_Rectangle(region, fillRgba, true);
            }
        }

        /// <summary>
        /// Update surface scale title.
        /// </summary>
        private void UpdateSurfaceScaleTitle_Horizontal(
            int x, int y,
            object objChart,
            System.Drawing.Font fontAxisTitle,
            int iFontSizeAxis,
            bool bVertical,
            int iCheckBoxX, int iCheckBoxY,
            bool bShowScale,
            bool bShowLegendBoxes,
            double dCrossAxisPosition,
            System.Drawing.Color colorLabelText, SurfaceFillStyle enumFillStyle, Titles.BorderedFilledTitle objTitle, ValueRangePalette objPalette,
            string strUnitLabel, int iScaleSideDistance,
            int iRowCount,
            ref PointInt ptOffsetTitle, ref PointInt ptOffsetContent, ref PointInt ptOffsetUnits,
            System.Collections.Generic.List<A.EH> m_aRef,
            System.Collections.Generic.List<A.GH> m_aText,
            Views.LegendBoxBase legendbox
            )
        {
            // Nothing is queued or drawn unless legend boxes are shown.
            if (bShowLegendBoxes)
            {
                // Size and position.
                Views.LegendBoxSurfaces legendSurfaces = GetLegendSurfaces(legendbox);

                // Title.
                string strTitle = objTitle.m_strTitleText;
                // The title is split at line breaks; each line becomes a separate text item.
                string[] arrayTitleLines = strTitle.Split('\n');
                System.Drawing.Font fontTitle = objTitle.m_font, fontUnits = legendbox.m_fontUnitsText;
                // The height of this value text is used only to lower the checkbox by half of it.
                System.Drawing.Rectangle rectTmp = ER.GetTextSize(global::A.TI.B(341), legendbox.m_fontValueText);
                int iValueTextHeight = rectTmp.Height;
                // Height of a text line.
                int iLineHeight = ER.GetTextSize(arrayTitleLines[0], fontTitle).Height;
                // iRowOffset pushes a title with fewer lines than iRowCount down by the missing
                // rows. Example: iRowCount 3 and a one-line title place it on row 2.
                int iRowOffset = iRowCount - arrayTitleLines.Length;
                // With series title colors enabled, the color comes from LegendBoxMinMaxIntColor;
                // otherwise the legend's series title color is used.
                System.Drawing.Color colorTitle = !legendbox.m_bUseSeriesTitlesColors ? legendbox.m_colorSeriesTitle : LegendBoxMinMaxIntColor(objChart, legendbox.m_colorSeriesTitle);

                int rectX = 0;
                int rectY = 0;
                int rectMaxWidth = 0;
                int rectsHeight = 0;
                iCheckBoxY += iValueTextHeight / 2;

                // Titles.
                if (legendSurfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    // Top position: lines are stacked downward one line height apart, unrotated.
                    // Line height is measured with the title font, while the lines are drawn with
                    // fontAxisTitle.
                    rectX = x + ptOffsetTitle.X;
                    rectY = y + iRowOffset * iLineHeight + ptOffsetTitle.Y;
                    for (int iLine = 0; iLine < arrayTitleLines.Length; iLine++)
                    {
                        var strTitleLine = arrayTitleLines[iLine];
                        m_aRef.Add(new A.EH(strTitleLine, System.Drawing.Rectangle.Empty));
                        m_aText.Add(new A.GH(legendSurfaces, null, strTitleLine,
                            new PointFloat((float)(x + ptOffsetTitle.X),
                            (float)(y + (iLine + iRowOffset) * iLineHeight + ptOffsetTitle.Y)),
                            fontAxisTitle, colorTitle, Alignment.Far, Alignment.Far, 0.0, ref m_aRef[iLine].m_rectBounds));
                        // The title's bounding box collects the summed line heights and the widest
                        // line.
                        rectsHeight += iLineHeight;
                        System.Drawing.Rectangle size = ER.GetTextSize(strTitleLine, fontAxisTitle);
                        int tmp = size.Width;
                        if (rectMaxWidth < tmp)
                        {
                            rectMaxWidth = tmp;
                        }
                    }
                }
                else
                {
                    if (legendSurfaces.m_iScaleSizeDim1 < iFontSizeAxis)
                    {
                        iCheckBoxY += iFontSizeAxis - legendSurfaces.m_iScaleSizeDim1;
                    }
                    // Side position: lines are rotated 90 degrees and stepped along x, shifted
                    // left by half a line height.
                    rectX = x + iRowOffset * iLineHeight + ptOffsetTitle.X - iLineHeight / 2;
                    rectY = y + ptOffsetTitle.Y;
                    // Draw title elements.
                    for (int i = 0; i < arrayTitleLines.Length; i++)
                    {
                        var strTitleLine = arrayTitleLines[i];
                        m_aRef.Add(new A.EH(strTitleLine, System.Drawing.Rectangle.Empty));
                        // The ref goes to m_aRef[i], which is this line's own entry only if m_aRef
                        // was empty on entry.
                        m_aText.Add(new A.GH(legendSurfaces, null, strTitleLine,
                            new PointFloat((float)(x + (i + iRowOffset) * iLineHeight + ptOffsetTitle.X - iLineHeight / 2), (float)(y + ptOffsetTitle.Y)),
                            fontAxisTitle, colorTitle, Alignment.Far, Alignment.Near, 90.0, ref m_aRef[i].m_rectBounds));
                        // Here the height is read from the entry's bounds after the text object
                        // has been constructed with a ref to them.
                        rectsHeight += (int)m_aRef[i].m_rectBounds.Height;
                        int tmp = ER.GetTextSize(strTitleLine, fontAxisTitle).Width;
                        if (rectMaxWidth < tmp)
                        {
                            rectMaxWidth = tmp;
                        }
                    }
                }

                {
                    // The title's bounding box is stored on 3D and XY series in
                    // m_ptarget.m_ptEdges. The palette scale is drawn after the title, so its
                    // value labels are tested against the already queued title lines.
                    if (objChart is SeriesXY.SeriesBaseXY)
                    {
                        (objChart as SeriesXY.SeriesBaseXY).m_ptarget.m_ptEdges = new System.Drawing.Rectangle(rectX, rectY, rectMaxWidth, rectsHeight);
                    }
                    else if (objChart is Series3D.SeriesBase3D)
                    {
                        (objChart as Series3D.SeriesBase3D).m_ptarget.m_ptEdges = new System.Drawing.Rectangle(rectX, rectY, rectMaxWidth, rectsHeight);
                    }

                    // Update palette scale.
                    UpdatePaletteScale(x, y, iScaleSideDistance, objChart, bVertical, dCrossAxisPosition, colorLabelText, enumFillStyle, objPalette, legendbox, ptOffsetContent, m_aRef, m_aText);

                    // Unit label.
                    {
                        string strUnitLabel2 = strUnitLabel;
                        string[] array = strUnitLabel2.Split('\n');
                        System.Drawing.Rectangle size;
                        {
                            // Line height.
                            size = ER.GetTextSize(array[0], fontUnits);
                            // Every unit-label line uses the height of the first line.
                            int unitLabelLineHeight = size.Height;

                            // Unit label.
                            int tmpX = ptOffsetUnits.X;
                            // Lines start half a line height below the units offset and continue
                            // downward.
                            int iYOffset = ptOffsetUnits.Y + unitLabelLineHeight / 2;

                            for (int i = 0; i < array.Length; i++)
                            {
                                var tmpStr = array[i];
                                m_aRef.Add(new A.EH(tmpStr, System.Drawing.Rectangle.Empty));
                                var tmpGtext = new A.GH(legendSurfaces, null, tmpStr, new PointFloat((float)(x + tmpX), (float)(y + iYOffset)),
                                    fontUnits, legendbox.m_colorUnits, Alignment.Far, Alignment.Far, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds);
                                tmpGtext.m_rectBoundsOnScreen = ER.GetTextSize(tmpStr, fontUnits);
                                m_aText.Add(tmpGtext);
                                iYOffset += unitLabelLineHeight;
                            }
                            // Checkboxes.
                            if (legendbox.m_bShowCheckboxes)
                            {
                                // UpdateScaleCheckbox checks the checkbox flag itself as well.
                                UpdateScaleCheckbox(objChart, iCheckBoxX, iCheckBoxY, iScaleSideDistance, legendbox);
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Update surface scale title.
        /// </summary>
        private void UpdateSurfaceScaleTitle_Vertical(
            int x, int y,
            int iWidth, int iHeight,
            object objChart,
            System.Drawing.Font fontAxisTitle,
            int iCheckBoxX, int iCheckBoxY,
            bool bShowScale,
            bool bShowLegendBoxes,
            double dCrossAxisPosition,
            System.Drawing.Color colorLabelText, SurfaceFillStyle enumFillStyle, Titles.BorderedFilledTitle objTitle, ValueRangePalette objPalette,
            string strSourceDesc, string strUnitLabel, int iScaleSideDistance,
            int iRowCount,
            ref PointInt ptOffsetTitle, ref PointInt ptOffsetContent, ref PointInt ptOffsetUnits,
            System.Collections.Generic.List<A.EH> m_aRef, System.Collections.Generic.List<A.GH> m_aText, Views.LegendBoxBase legendbox)
        {
            if (bShowLegendBoxes)
            {
                // Size and position.
                Views.LegendBoxSurfaces legendSurfaces = GetLegendSurfaces(legendbox);

                // Title.
                string strTitle = objTitle.m_strTitleText;
                string[] arrayTitleLines = strTitle.Split('\n');
                System.Drawing.Font fontUnits = legendbox.m_fontUnitsText;
                // Line amount.
                int iRowOffset = iRowCount - arrayTitleLines.Length;
                // Height of a text line.
                System.Drawing.Rectangle rectTextSize = ER.GetTextSize(arrayTitleLines[0], objTitle.m_font);
                // As in the horizontal variant, iRowOffset bottom-aligns a short title across
                // iRowCount rows and the line height comes from the title font; here no title
                // bounds are recorded.
                int iLineHeight = rectTextSize.Height;

                System.Drawing.Color colorTitle = !legendbox.m_bUseSeriesTitlesColors ? legendbox.m_colorSeriesTitle : LegendBoxMinMaxIntColor(objChart, legendbox.m_colorSeriesTitle);

                // Titles.
                if (legendSurfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    // Top position: unrotated lines stacked downward, each with its measured size
                    // as screen bounds; the ref again goes to m_aRef[i].
                    for (int i = 0; i < arrayTitleLines.Length; i++)
                    {
                        var tmpStr = arrayTitleLines[i];
                        m_aRef.Add(new A.EH(tmpStr, System.Drawing.Rectangle.Empty));
                        var tmpGtext = new A.GH(legendSurfaces, null, tmpStr,
                        new PointFloat((float)(x + ptOffsetTitle.X), (float)(y + (i + iRowOffset) * iLineHeight + ptOffsetTitle.Y)),
                        fontAxisTitle, colorTitle, Alignment.Far, Alignment.Far, 0.0, ref m_aRef[i].m_rectBounds);
                        tmpGtext.m_rectBoundsOnScreen = ER.GetTextSize(tmpStr, fontAxisTitle);
                        m_aText.Add(tmpGtext);
                    }
                }
                else
                {
                    // Side position: lines are rotated 90 degrees and placed side by side along x.
                    for (int i = 0; i < arrayTitleLines.Length; i++)
                    {
                        var strTitleLine = arrayTitleLines[i];
                        m_aRef.Add(new A.EH(strTitleLine, System.Drawing.Rectangle.Empty));
                        var tmpgtext = new A.GH(legendSurfaces, null, strTitleLine,
                        new PointFloat((float)(x + (i + iRowOffset) * iLineHeight + ptOffsetTitle.X), (float)(y + ptOffsetTitle.Y)),
                        fontAxisTitle, colorTitle, Alignment.Far, Alignment.Near, 90.0, ref m_aRef[i].m_rectBounds);
                        tmpgtext.m_rectBoundsOnScreen = ER.GetTextSize(strTitleLine, fontAxisTitle);
                        m_aText.Add(tmpgtext);
                    }
                }

                // Update palette.
                UpdatePaletteScaleVertical(x, y, iScaleSideDistance, objChart, dCrossAxisPosition, colorLabelText, enumFillStyle, strSourceDesc, objPalette, legendbox, ptOffsetContent, m_aRef, m_aText);

                // Unit label.
                {
                    // The scale itself is drawn by UpdatePaletteScaleVertical before the units, so
                    // unit lines do not block its labels.
                    string strUnitLabel2 = strUnitLabel;
                    string[] array = strUnitLabel2.Split('\n');
                    int tmpX = ptOffsetUnits.X;
                    // Starting point.
                    int currentY = ptOffsetUnits.Y;
                    int unitLabelLineHeight = ER.GetTextSize(array[0], fontUnits).Height;

                    for (int i = 0; i < array.Length; i++)
                    {
                        // Unit lines are taken last to first while the y cursor moves upward, so
                        // the last line sits at the units offset and earlier lines stack above it
                        // in reading order.
                        var tmpStr = array[array.Length - i - 1];
                        m_aRef.Add(new A.EH(tmpStr, System.Drawing.Rectangle.Empty));
                        var tmpGtext = new A.GH(legendSurfaces, null, tmpStr,
                            new PointFloat((float)(x + tmpX), (float)(y + currentY)),
                            fontUnits, legendbox.m_colorUnits, Alignment.Far, Alignment.Far, 0.0, ref m_aRef[m_aRef.Count - 1].m_rectBounds);
                        tmpGtext.m_rectBoundsOnScreen = ER.GetTextSize(tmpStr, fontUnits);
                        m_aText.Add(tmpGtext);
                        currentY -= unitLabelLineHeight;
                    }
                }

                // Checkboxes.
                UpdateScaleCheckbox(objChart, iCheckBoxX, iCheckBoxY, iScaleSideDistance, legendbox);
            }
        }
    }
}
