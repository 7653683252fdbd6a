/*
 * Draws overlay labels and computes where the chart title goes, as part of the chart control.
 * DrawOverlayLabelGeneric measures the label text and may narrow the renderer clip. It then draws
 * an optional shadow box and the body through JMC and FWC, places the text from the values A.KE.F
 * returns, and draws the text with an optional drop or high-contrast shadow. Last, it restores the
 * clip saved at the start. GetChartTitleDrawData reads the view margins, measures the title once
 * and caches it on the title, and picks a vertical anchor from the alignment group, the X axes and
 * the legend boxes. It then adds offsets and border widths for each alignment, keeps the result
 * inside the height at, and returns it in an A.QD; GetAlignmentFactors maps an alignment pair to
 * 0, 0.5 or 1 factors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
    {
        #region Drawing functions for overlays
        
        /// <summary>
        /// Draws OverlayLabel for generic view 
        /// </summary>
        /// <param name="ol">Overlay label to draw.</param>
        private void DrawOverlayLabelGeneric(Arction.WinForms.Charting.OverlayElements.OverlayLabel ol)
        {
            // A hidden label is skipped completely: no measuring, no clip change, and m_size keeps
            // its previous value.
            if (ol.m_bVisible)
            {
                //Calculate text measurements
                Rectangle rectText = this.BG(ol.m_strText, ol.m_textStyle.m_font);

                // The measured size is written back into the label's m_size, which the text
                // placement call below reads; w and h are float copies used for the box
                // rectangles.
                float w = ol.m_size.Width = rectText.Width;
                float h = ol.m_size.Height = rectText.Height;

                // The anchor is copied into a rendering PointFloat and passed as the rotation
                // pivot to the shadow, the body, the text clip bounds and the text placement, so
                // all of them rotate about the same point.
                PointFloat pnAnchor = new PointFloat(ol.m_pnAnchor.m_fX, ol.m_pnAnchor.m_fY);

                #region Draw OverlayLabel box
                //Reduce clip to graph area
                RectangleF clip1F = this.m_rd.GetClipRect();

                // The default rectangle spans (0,0) to (au,at); when an XY view exists,
                // m_viewXY.ZT replaces it. FWC receives this rectangle even when the clip is not
                // narrowed.
                System.Drawing.Rectangle rect = new Rectangle(0, 0, au, at);


                if(m_viewXY!=null)
                {
                    rect = m_viewXY.ZT;
                }

                
                // The clip is narrowed only for labels limited to the graph margins; clip1F
                // already holds the earlier clip for the restore at the end.
                if (ol.m_bLimitInsideGraphMargins)
                {
                    this.m_rd.SetClipRect(rect);
                }

                // rect1F is reused, first for the shadow box and then for the body box.
                RectangleF rect1F;
                

                //Draw shadow
                if (ol.m_shadow.m_bVisible)
                {
                    // A new solid fill in the shadow color is built for each draw and disposed
                    // right after JMC uses it.
                    Fill fill = new Fill(null);
                    fill.m_color = ol.m_shadow.m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;

                    // The shadow box is centered on m_pnLocation and shifted by the shadow offset.
                    // Example: location (100,50), w=40, h=20 and offset (3,3) give (83,43,40,20).
                    rect1F = new RectangleF(ol.m_pnLocation.X - w / 2f - 0 + ol.m_shadow.m_offset.m_iX, ol.m_pnLocation.Y - h / 2f - 0 + ol.m_shadow.m_offset.m_iY, w + 0, h + 0);
                    // The label angle and the same anchor are passed, so the shadow rotates
                    // together with the body drawn next.
                    this.JMC(rect1F, pnAnchor, ol.m_dAngle, fill, true, true);
                    fill.Dispose();
                }
                // The body box is centered the same way without the shadow offset; with the
                // numbers above it is (80,40,40,20), so the shadow shows 3 px down and right.
                rect1F = new RectangleF(ol.m_pnLocation.m_fX - w / 2f, ol.m_pnLocation.m_fY - h / 2f, w, h);
                

                //Draw body
                this.FWC(rect1F, pnAnchor, ol.m_fill, ol.m_bLimitInsideGraphMargins, rect, ol.m_dAngle, ol.m_border.m_style, ol.m_border.m_fWidth, ol.m_border.m_color1, ol.m_border.m_color2, false);
                #endregion
                

                // pnPosition and pnAlign are filled by the A.KE.F call. Its inputs are the label
                // size, location, anchor, text alignments, label angle and text distance, and
                // every text draw below uses its outputs.
                PointFloat pnPosition = new PointFloat();
                PointFloat pnAlign = new PointFloat();
                global::A.KE.F(new SizeFloat(ol.m_size.m_fWidth, ol.m_size.m_fHeight), new PointFloat(ol.m_pnLocation.m_fX, ol.m_pnLocation.m_fY), pnAnchor, ol.m_textStyle.m_enumHorizAlign, ol.m_textStyle.m_enumVertAlign, ol.m_dAngle, ol.m_textStyle.m_iDistance, out pnPosition, out pnAlign);
                // The alignment result is copied into the PointFloat type that DrawRotatedString
                // takes as its alignment argument.
                Arction.RenderingDefinitions.PointFloat pnAlg = new Arction.RenderingDefinitions.PointFloat(pnAlign.X, pnAlign.Y);

                // Text is cut at the label border only when m_bCutOnEdges is set and the angle is
                // a whole multiple of 90. For example 180 % 90 and -90 % 90 are both zero, so the
                // text is clipped, but 45 leaves it unclipped.
                bool bClipTextToBorder = ol.m_textStyle.m_bCutOnEdges && ((ol.m_dAngle % 90) == 0.0);


                #region Draw text
                // Text visibility is separate from label visibility, so the box and its shadow are
                // still drawn when the text is hidden.
                if (ol.m_textStyle.m_bVisible)
                {
                    // The clip becomes the bounds of the label box rotated about the anchor.
                    if (bClipTextToBorder)
                    {
                        //Reclip to border
                        RectangleF rectClip = this.m_rd.CalcRotatedRectBoundsRect(new Arction.RenderingDefinitions.SizeFloat(w, h), ol.m_dAngle, new Arction.RenderingDefinitions.PointFloat(pnAnchor.X, pnAnchor.Y), new Arction.RenderingDefinitions.PointFloat(ol.m_pnLocation.m_fX, ol.m_pnLocation.m_fY));
                        // When the clip was already narrowed to the graph rectangle, the two are
                        // intersected, so the text stays inside both the label box and the graph
                        // area.
                        if (ol.m_bLimitInsideGraphMargins)
                        {
                            this.m_rd.SetClipRect(RectangleF.Intersect(this.m_rd.GetClipRect(), rectClip));
                        }
                        else
                        {
                            this.m_rd.SetClipRect(rectClip);
                        }
                    }

                    // One rectClip2 is passed by ref to every DrawRotatedString call below and is
                    // shared by the shadow draws and the main draw.
                    RectangleF rectClip2 = new RectangleF();

                    Font font = ol.m_textStyle.m_font;
                    // A drop shadow is a single extra copy shifted by both the text offset and the
                    // shadow offset. It is drawn before the main text, so the main text paints
                    // over it.
                    if (ol.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                    {
                        Arction.RenderingDefinitions.PointFloat pnPostitionShadow = new Arction.RenderingDefinitions.PointFloat(pnPosition.X + ol.m_textStyle.m_offset.m_iX + ol.m_textStyle.m_shadow.m_offset.m_iX, pnPosition.Y + ol.m_textStyle.m_offset.m_iY + ol.m_textStyle.m_shadow.m_offset.m_iY);
                        this.m_rd.DrawRotatedString(ol.m_strText, pnPostitionShadow, pnAlg, font, ol.m_textStyle.m_shadow.m_color, ol.m_textStyle.m_dAngle + ol.m_dAngle, ref rectClip2);
                    }
                    else if(ol.m_textStyle.m_shadow.m_style==TextShadowStyle.HighContrast)
                    {
                        // The paired entries give all eight neighbouring one-pixel offsets:
                        // (1,-1), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1) and (0,-1). Eight
                        // copies drawn in m_contrastColor at these offsets form an outline around
                        // the text.
                        int[] shifts_x = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                        int[] shifts_y = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

                        for (int i = 0; i < 8; i++)
                        {
                            Arction.RenderingDefinitions.PointFloat pnPostitionShadow = new Arction.RenderingDefinitions.PointFloat(pnPosition.X + ol.m_textStyle.m_offset.m_iX + shifts_x[i], pnPosition.Y + ol.m_textStyle.m_offset.m_iY + shifts_y[i]);
                            this.m_rd.DrawRotatedString(ol.m_strText, pnPostitionShadow, pnAlg, font, ol.m_textStyle.m_shadow.m_contrastColor, ol.m_textStyle.m_dAngle + ol.m_dAngle, ref rectClip2);
                        }
                    }

                    // The main text is drawn last, on top of any shadow copies, rotated by the
                    // text angle plus the label angle.
                    this.m_rd.DrawRotatedString(ol.m_strText, new Arction.RenderingDefinitions.PointFloat(pnPosition.X + ol.m_textStyle.m_offset.m_iX, pnPosition.Y + ol.m_textStyle.m_offset.m_iY), pnAlg, font, ol.m_textStyle.m_color, ol.m_textStyle.m_dAngle + ol.m_dAngle, ref rectClip2);
                }
                #endregion

                //Restore clip
                if (ol.m_bLimitInsideGraphMargins || bClipTextToBorder)
                {
                    // clip1F holds the clip that was set before the label narrowed it.
                    this.m_rd.SetClipRect(clip1F);
                }
            }
        }

        #endregion

        #region Chart Title drawing function

        /// <summary>
        /// Returns data to draw main ChartTitle of LightningChart:
        /// alignments of the text and the position of text and border.
        /// </summary>
        /// <param name="view">View the title is drawn for.</param>
        /// <param name="MeasureStringCallBack">Callback that measures text.</param>
        /// <returns>Title drawing data.</returns>
        private A.QD GetChartTitleDrawData(Arction.WinForms.Charting.Views.ViewBase view, LightningChartUltimate.CC MeasureStringCallBack)
        {
            // For a null view or a null title, the data is returned as constructed, before any
            // field is set.
            var data = new A.QD();
            if (view == null)
            {
                return data;
            }

            if (this.m_title == null)
            {
                return data;
            }

            // The horizontal alignment is always Center here; only the free-positioning call at
            // the end can change it, through its ref argument.
            data.A = Alignment.Center;

            // Margins stay zero for views that are neither XY nor polar, and those views then take
            // the branches based on the title height and at.
            float iMarginTop = 0;
            float iMarginBottom = 0;
            float iMarginLeft = 0;
            float iMarginRight = 0;


            bool bViewXYTitle = false;
            if (view is Arction.WinForms.Charting.Views.ViewXY.ViewXY)
            {
                var vxy = (Arction.WinForms.Charting.Views.ViewXY.ViewXY)view;
                bViewXYTitle = true;


                iMarginTop = vxy.m_iMarginTop;
                iMarginBottom = vxy.m_iMarginBottom;
                iMarginLeft = vxy.m_iMarginLeft;
                iMarginRight = vxy.m_iMarginRight;
                // The XY top margin is reduced by WM before it is used to center top titles.
                iMarginTop -= WM;
            }
            else if (view is Arction.WinForms.Charting.Views.ViewPolar.ViewPolarBase)
            {
                var vp = (Arction.WinForms.Charting.Views.ViewPolar.ViewPolarBase)view;
                // Polar views also set the flag, so they use the margin-based formulas, but the
                // axis and legend checks below run only for ViewXY.
                bViewXYTitle = true;

                iMarginTop = vp.m_iMarginTop;
                iMarginBottom = vp.m_iMarginBottom;
                iMarginLeft = vp.m_iMarginLeft;
                iMarginRight = vp.m_iMarginRight;
            }

            //Get top of the title. For bottom titles computer from bottom of the ViewXY
            float fTop = 0;

            int iHeightTop = 0;
            int iHeightBottom = 0;
            float fSpaceLeft = 0;


            float fHalfMaxHeight = 0;
            Font font = m_title.m_font;
            // The measured title rectangle is cached in m_title.ICB and is measured again only
            // when it is empty or has zero height.
            if (m_title.ICB == Rectangle.Empty || m_title.ICB.Height == 0)
            {
                //Desired font cannot be measured yet measurements are done directly from Graphics object. This cannot be done in draw thread
                m_title.ICB = MeasureStringCallBack(m_title.m_strTitleText, font);
            }

            // The height is cast to int before halving, so a height of 25 gives 12.5. This value
            // bounds fTop near the end.
            fHalfMaxHeight = (int)m_title.ICB.Height / 2.0f;

            BorderType borderType;
            float fBorderSize = 0;

            //Top aligned titles
            if ((int)m_title.m_enumAlign >= 0 && (int)m_title.m_enumAlign <= 4)
            {
                // This group handles the m_enumAlign values 0 to 4; values 7 to 11 form the bottom
                // group, and all other values fall to the middle branch.
                if (bViewXYTitle)
                {
                    if (view is Arction.WinForms.Charting.Views.ViewXY.ViewXY)
                    {
                        Arction.WinForms.Charting.Views.ViewXY.ViewXY viewXY = (Arction.WinForms.Charting.Views.ViewXY.ViewXY)view;

                        if (viewXY.m_listXAxes != null)
                        {
                            // Only the first visible X axis at position 0 percent counts, because
                            // of the break below. It adds its thickness, the major tick length for
                            // Near or Center ticks, and, for Near labels, the label gap plus the
                            // label height.
                            foreach (Arction.WinForms.Charting.Axes.AxisX axisX in viewXY.m_listXAxes ?? global::A.FB<Arction.WinForms.Charting.Axes.AxisX>.A)
                            {
                                if (axisX.m_bVisible)
                                {
                                    if (axisX.m_dPositionInPercents == 0)
                                    {
                                        // Only the height of the string that A.HM.C returns,
                                        // measured in the axis label font, is used.
                                        Rectangle axisXMeasure = MeasureStringCallBack(global::A.HM.C(24788), axisX.m_labelsFont);

                                        int XaxisSize = axisXMeasure.Height;

                                        iHeightTop += (int)axisX.m_dAxisThickness;

                                        if (axisX.m_majorTickStyle != null && axisX.m_majorTickStyle.m_bVisible)
                                        {
                                            if (axisX.m_majorTickStyle.m_bVisible && axisX.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                            {
                                                iHeightTop += axisX.m_majorTickStyle.m_iLineLength;
                                            }
                                            else if (axisX.m_majorTickStyle.m_bVisible && axisX.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                            {
                                                iHeightTop += axisX.m_majorTickStyle.m_iLineLength;
                                            }
                                        }

                                        // result keeps the height before the labels are added, for
                                        // the Center-label comparison below.
                                        int result = iHeightTop;

                                        if (axisX.m_enumLabelsPos == Alignment.Near)
                                        {
                                            iHeightTop += (int)axisX.m_fLabelTickGap + XaxisSize;
                                        }
                                        else if (axisX.m_enumLabelsPos == Alignment.Center)
                                        {
                                            // For Center labels, height is added only when NVB/2
                                            // exceeds result. Example: result 5 and NVB 20 give 10
                                            // > 5, so with a label height of 16 the total grows by
                                            // 8 - 5 = 3.
                                            if (axisX.NVB / 2 > result)
                                            {
                                                iHeightTop += XaxisSize / 2 - result;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        if (viewXY.m_listLegendBoxes != null && 0 < viewXY.m_listLegendBoxes.Count)
                        {
                            bool LegendBoxFound = false;
                            if (viewXY.m_listLegendBoxes != null)
                            {
                                foreach (Arction.WinForms.Charting.Views.ViewXY.LegendBoxXY legendBoxXY in viewXY.m_listLegendBoxes ?? global::A.FB<Arction.WinForms.Charting.Views.ViewXY.LegendBoxXY>.A)
                                {
                                    if (legendBoxXY.m_bVisible)
                                    {
                                        // The first visible legend box with a position value from
                                        // 0 to 2 sets fTop to OCB/2 and ignores the axis height.
                                        if ((int)legendBoxXY.m_position >= 0 && (int)legendBoxXY.m_position <= 2)
                                        {
                                            fTop = m_title.OCB / 2f;
                                            LegendBoxFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Without such a box, the title is centered in the top margin and
                            // lifted by the axis height. Example: a top margin of 60 after WM and
                            // 12 px of axis give 30 - 12 = 18.
                            if (LegendBoxFound == false)
                                fTop = iMarginTop / 2 - iHeightTop;
                        }
                        else
                        {
                            fTop = iMarginTop / 2 - iHeightTop;
                        }
                    }
                    else
                    {
                        fTop = iMarginTop / 2 - iHeightTop;//Centered in the middle of rid margin
                    }
                }
                else
                {
                    // For views that don't use margins, the title center sits half its height
                    // below the top edge.
                    fTop = m_title.ICB.Height / 2f;//Centered at edge of clip/view 
                }

            }
            //Bottom aligned titles
            else if ((int)m_title.m_enumAlign >= 7 && (int)m_title.m_enumAlign <= 11)
            {
                // The bottom group mirrors the top one: axes at 100 percent, Far or Center ticks,
                // Far labels, legend positions 5 to 7, and distances measured upward from at.
                if (bViewXYTitle)
                {
                    if (view is Arction.WinForms.Charting.Views.ViewXY.ViewXY)
                    {
                        Arction.WinForms.Charting.Views.ViewXY.ViewXY viewXY = (Arction.WinForms.Charting.Views.ViewXY.ViewXY)view;


                        if (viewXY.m_listXAxes != null)
                        {
                            foreach (Arction.WinForms.Charting.Axes.AxisX axisX in viewXY.m_listXAxes ?? global::A.FB<Arction.WinForms.Charting.Axes.AxisX>.A)
                            {
                                if (axisX.m_bVisible)
                                {
                                    if (axisX.m_dPositionInPercents == 100)
                                    {
                                        Rectangle axisXMeasure = MeasureStringCallBack(global::A.HM.C(24788), axisX.m_labelsFont);

                                        int XaxisSize = axisXMeasure.Height;

                                        iHeightBottom += (int)axisX.m_dAxisThickness;

                                        if (axisX.m_majorTickStyle != null && axisX.m_majorTickStyle.m_bVisible)
                                        {
                                            if (axisX.m_majorTickStyle.m_bVisible && axisX.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                                            {
                                                iHeightBottom += axisX.m_majorTickStyle.m_iLineLength;
                                            }
                                            else if (axisX.m_majorTickStyle.m_bVisible && axisX.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                            {
                                                iHeightBottom += axisX.m_majorTickStyle.m_iLineLength;
                                            }
                                        }

                                        int result = iHeightBottom;

                                        if (axisX.m_enumLabelsPos == Alignment.Far)
                                        {
                                            iHeightBottom += (int)axisX.m_fLabelTickGap + XaxisSize;
                                        }
                                        else if (axisX.m_enumLabelsPos == Alignment.Center)
                                        {
                                            if (axisX.NVB / 2 > result)
                                            {
                                                iHeightBottom += XaxisSize / 2 - result;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        if (viewXY.m_listLegendBoxes != null && 0 < viewXY.m_listLegendBoxes.Count)
                        {
                            bool LegendBoxFound = false;
                            if (viewXY.m_listLegendBoxes != null)
                            {
                                foreach (Arction.WinForms.Charting.Views.ViewXY.LegendBoxXY legendBoxXY in viewXY.m_listLegendBoxes ?? global::A.FB<Arction.WinForms.Charting.Views.ViewXY.LegendBoxXY>.A)
                                {
                                    if (legendBoxXY.m_bVisible)
                                    {
                                        if ((int)legendBoxXY.m_position >= 5 && (int)legendBoxXY.m_position <= 7)
                                        {
                                            // A bottom legend box places the title center OCB/2
                                            // above at.
                                            fTop = at - m_title.OCB / 2f;
                                            LegendBoxFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (LegendBoxFound == false)
                                fTop = at - iMarginBottom / 2 + iHeightBottom;
                        }
                        else
                        {
                            fTop = at - iMarginBottom / 2 + iHeightBottom;//Side aligned titles start from center of bottom border
                        }
                    }
                    else
                    {
                        fTop = at - iMarginBottom / 2 + iHeightBottom;
                    }
                }
                else
                {
                    fTop = at - m_title.ICB.Height / 2f;
                }
            }
            //Middle aligned titles
            else
            {
                // Middle titles start at the vertical center of at, and each case below adds only
                // its Y offset.
                fTop = at / 2f;
            }


            // The border width counts only when the style is not None. Outer borders add it once
            // more in the per-alignment cases below.
            borderType = m_title.m_border.m_style;
            fBorderSize = 0;
            if (borderType != BorderType.None)
            {
                fBorderSize = m_title.m_border.m_fWidth;
            }

            // fSpaceLeft is the horizontal anchor. data.C is Far for left cases, Center for center
            // cases and Near for right cases. An alignment value without a case keeps fSpaceLeft
            // at 0 and data.C at its default.
            switch (m_title.m_enumAlign)
            {
                //Top aligned titles
                case ChartTitleAlignment.TopLeft:
                    fSpaceLeft = m_title.m_offset.m_iX + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    // Top cases always add the border width and add it again for Outer borders.
                    // Example: an Outer width of 2, a Y offset of 5 and fTop 18 give 18 + 2 + 5 +
                    // 2 = 27.
                    fTop += fBorderSize + m_title.m_offset.m_iY + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Far;
                    break;

                case ChartTitleAlignment.BottomLeft:
                    fSpaceLeft = m_title.m_offset.m_iX + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    // Bottom cases add no base border width and subtract the border width only for
                    // Outer borders.
                    fTop += m_title.m_offset.m_iY - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Far;
                    break;

                case ChartTitleAlignment.TopLeftMargin:
                    // The margin variants start from the left margin instead of the control edge.
                    fSpaceLeft = iMarginLeft + m_title.m_offset.m_iX + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += fBorderSize + m_title.m_offset.m_iY + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Far;
                    break;

                case ChartTitleAlignment.BottomLeftMargin:
                    fSpaceLeft = iMarginLeft + m_title.m_offset.m_iX + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += m_title.m_offset.m_iY - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Far;
                    break;


                case ChartTitleAlignment.TopCenter:
                    // Center titles take only the X offset around au/2; the border width is not
                    // added to the horizontal position.
                    fSpaceLeft = au / 2f + m_title.m_offset.m_iX;
                    fTop += fBorderSize + m_title.m_offset.m_iY + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Center;
                    break;

                case ChartTitleAlignment.BottomCenter:
                    fSpaceLeft = au / 2f + m_title.m_offset.m_iX;
                    fTop += m_title.m_offset.m_iY - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Center;
                    break;

                case ChartTitleAlignment.TopRightMargin:
                    // Right-margin variants start at au minus the right margin and move left by
                    // the border width for Outer borders.
                    fSpaceLeft = au - iMarginRight + m_title.m_offset.m_iX - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += fBorderSize + m_title.m_offset.m_iY + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Near;
                    break;

                case ChartTitleAlignment.BottomRightMargin:
                    fSpaceLeft = au - iMarginRight + m_title.m_offset.m_iX - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += m_title.m_offset.m_iY - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Near;
                    break;


                case ChartTitleAlignment.TopRight:
                    // Right variants start at the full width au.
                    fSpaceLeft = au + m_title.m_offset.m_iX - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += fBorderSize + m_title.m_offset.m_iY + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Near;
                    break;

                case ChartTitleAlignment.BottomRight:
                    fSpaceLeft = au + m_title.m_offset.m_iX - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += m_title.m_offset.m_iY - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    data.C = Alignment.Near;
                    break;


                case ChartTitleAlignment.LeftCenter:
                    // LeftCenter and RightCenter keep the middle fTop and add only the Y offset,
                    // with no border adjustment.
                    fSpaceLeft = m_title.m_offset.m_iX + ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += m_title.m_offset.m_iY;
                    data.C = Alignment.Far;
                    break;

                case ChartTitleAlignment.RightCenter:
                    fSpaceLeft = au + m_title.m_offset.m_iX - ((borderType == BorderType.Outer) ? fBorderSize : 0);
                    fTop += m_title.m_offset.m_iY;
                    data.C = Alignment.Near;
                    break;
            }

            // fTop is kept between fHalfMaxHeight and at - fHalfMaxHeight. The upper bound is
            // checked last, so it wins when at is less than twice the half height. With at=400 and
            // a half height of 12.5, 5 becomes 12.5 and 395 becomes 387.5.
            if (fTop < fHalfMaxHeight)
            {
                fTop = fHalfMaxHeight;
            }
            if (at - fHalfMaxHeight < fTop)
            {
                fTop = at - fHalfMaxHeight;
            }

            // Both coordinates are truncated toward zero by the int cast.
            data.F.X = (int)fSpaceLeft;
            data.F.Y = (int)fTop;


            //Free positioning
            if (this.m_title.CP)
            {
                // When CP is set, the DXC result replaces the computed point, and DXC may also
                // change both alignments through ref.
                PointFloat ptMove = DXC(this.m_title, ref data.A, ref data.C);
                data.F.X = ptMove.X;
                data.F.Y = ptMove.Y;
            }

            return data;
        }


        /// <summary>
        /// Converts horizontal and vertical alignments to relative factors (0, 0.5 or 1).
        /// </summary>
        /// <param name="A">Horizontal alignment.</param>
        /// <param name="C">Vertical alignment.</param>
        /// <returns>Alignment factors.</returns>
        private PointFloat GetAlignmentFactors(Alignment A, Alignment C)
        {
            // Each direction is mapped on its own: Near gives 1, Far gives 0, and any other value
            // gives 0.5. For example, (Near, Center) gives (1, 0.5).
            PointFloat sizeF = new PointFloat();

            if (A == Alignment.Near)
            {
                sizeF.X = 1;
            }
            else if (A == Alignment.Far)
            {
                sizeF.X = 0;
            }
            else
            {
                sizeF.X = 0.5F;
            }

            if (C == Alignment.Near)
            {
                sizeF.Y = 1;
            }
            else if (C == Alignment.Far)
            {
                sizeF.Y = 0;
            }
            else
            {
                sizeF.Y = 0.5F;
            }

            return sizeF;

        }
        #endregion
    }
}
