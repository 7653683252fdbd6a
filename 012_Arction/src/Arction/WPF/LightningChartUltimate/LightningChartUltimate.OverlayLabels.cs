/*
 * Draws overlay labels and places the chart title. PaintOverlayLabel draws one visible label in a
 * fixed order: an optional shadow box through TWC, the label body through OMC, and then its text
 * through LJ, with an optional drop shadow or eight-way contrast halo behind the text. Text
 * positions come from A.LF.C. CalculateTitlePosition reads the title, the view margins and, for
 * ViewXY, the first matching visible X axis, and returns an A.MH point clamped vertically inside
 * 0..RZ. AlignmentToAnchor maps a horizontal and a vertical Alignment to anchor fractions of 0,
 * 0.5 or 1. Both drawing paths call VLD before reading a WinForms font whenever that font is still
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.OverlayElements;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
using Arction.WPF.LightningChartUltimate.Axes;



namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {

        #region PRIVATE & INTERNAL METHODS


        /// <summary>
        /// A label whose m_bVisible is false draws nothing and leaves m_rd untouched. Each shape
        /// and text call uses the same anchor and the same label angle, so the shadow box, the body
        /// and the text turn together.
        /// </summary>
        void PaintOverlayLabel(OverlayLabel label)
        {
            if (label.m_bVisible)
            {
                float fWidth = label.m_size.m_fWidth;
                float fHeight = label.m_size.m_fHeight;

                // This stays Empty unless the label limits itself to the graph margins. The final
                // SG call near the end hands this same value back.
                RectangleF rectOldClip = RectangleF.Empty;

                // The default rectangle starts at the origin and is SZ by RZ. When there is a
                // ViewXY it is replaced by that view's CFB, and OMC also receives it.
                Rectangle rect = new Rectangle(0, 0, SZ, RZ);
                if (m_viewXY != null)
                {
                    rect = m_viewXY.CFB;
                }
                // limit graph margins
                if (label.m_bLimitInsideGraphMargins)
                {
                    // The value read from TG is stored first so the final SG call can pass it back
                    // once text drawing is done.
                    rectOldClip = m_rd.TG();
                    m_rd.SG(rect);
                }

                PointFloat pnAnchor = new PointFloat(label.m_pnAnchor.m_fX, label.m_pnAnchor.m_fY);

                // paint shadow		
                if (label.m_shadow.m_bVisible)
                {
                    Fill fill = new Fill(null);
                    fill.m_color = label.m_shadow.m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;

                    // Both boxes are centred on m_pnLocation. For a location of (100, 50) and a
                    // size of 40 by 20, the body box is (80, 40, 40, 20). A shadow offset of (3,
                    // 3) moves the shadow box to (83, 43).
                    RectangleF rect1 = new RectangleF(
                        label.m_pnLocation.X - fWidth / 2 + label.m_shadow.m_offset.m_iX,
                        label.m_pnLocation.Y - fHeight / 2 + label.m_shadow.m_offset.m_iY,
                        fWidth,
                        fHeight);

                    // The shadow box is drawn before the body, so the body covers it wherever the
                    // two overlap.
                    TWC(rect1, pnAnchor, label.m_dAngle, fill, true, true);
                }

                // paint inside
                RectangleF rect2 = new RectangleF(label.m_pnLocation.m_fX - fWidth / 2, label.m_pnLocation.m_fY - fHeight / 2, fWidth, fHeight);
                OMC(
                    rect2,
                    pnAnchor,
                    label.m_fill,
                    label.m_bLimitInsideGraphMargins,
                    rect,
                    label.m_dAngle,
                    label.m_border.m_style,
                    label.m_border.m_fWidth,
                    label.m_border.m_color1,
                    label.m_border.m_color2,
                    false);


                // calc display position for text and cut on edges for text(if is enabled)
                PointFloat p1 = new PointFloat();
                PointFloat p2 = new PointFloat();

                // C fills p1 and p2 from the label size, location, anchor, text alignment, angle
                // and distance. Every text draw below starts from p1 and passes p2 unchanged.
                global::A.LF.C(
                    new SizeFloat(label.m_size),
                    new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY),
                    pnAnchor,
                    label.m_textStyle.m_enumHorizAlign,
                    label.m_textStyle.m_enumVertAlign,
                    label.m_dAngle,
                    label.m_textStyle.m_iDistance,
                    out p1,
                    out p2);

                // The remainder uses a double modulo, so only exact multiples of 90 pass. Angles
                // of 0, -90 and 270 select this path, while 45 or 90.5 do not. The box from YJ is
                // used only for those angles.
                bool bCutOnEdgesByClipping = (label.m_textStyle.m_bCutOnEdges && ((label.m_dAngle % 90) == 0));

                // paint text
                if (label.m_textStyle.m_bVisible)
                {
                    if (bCutOnEdgesByClipping)
                    {
                        // calc possibly rotated box for text				
                        RectangleF rectTextBox = m_rd.YJ(
                            new SizeFloat(fWidth, fHeight),
                            label.m_dAngle,
                            pnAnchor,
                            new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY));


                        // When the label is limited to the margins, SG receives the overlap of the
                        // current TG value and the text box. Otherwise it receives the text box
                        // alone.
                        if (label.m_bLimitInsideGraphMargins)
                        {
                            m_rd.SG(RectangleF.Intersect(m_rd.TG(), rectTextBox));
                        }
                        else
                        {
                            m_rd.SG(rectTextBox);
                        }
                    }

                    // paint shadow and text
                    RectangleF rectBoundsBack = new RectangleF();

                    // VLD runs first so that the font field below is read only after VLD has had a
                    // chance to set it.
                    if (label.m_textStyle.m_font.m_fontWinforms == null)
                        label.m_textStyle.m_font.VLD();

                    System.Drawing.Font font = label.m_textStyle.m_font.m_fontWinforms;
                    // Every shadow variant is drawn before the main text, so the main text is
                    // painted last and sits on top. The text angle is the label angle plus the
                    // text style's own angle.
                    if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                    {
                        PointFloat pn = new PointFloat(
                              p1.X + label.m_textStyle.m_offset.m_iX + label.m_textStyle.m_shadow.m_offset.m_iX,
                              p1.Y + label.m_textStyle.m_offset.m_iY + label.m_textStyle.m_shadow.m_offset.m_iY);

                        m_rd.LJ(label.m_strText, pn, p2, font, label.m_textStyle.m_shadow.m_color, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectBoundsBack);
                    }
                    else if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                    {
                        // Read together, the two arrays give eight one-pixel offsets: (1,-1),
                        // (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1) and (0,-1). These are the
                        // eight neighbours of the text origin.
                        int[] dirx = { 1, 1, 1, 0, -1, -1, -1, 0 };
                        int[] diry = { -1, 0, 1, 1, 1, 0, -1, -1 };

                        // The text is drawn eight times in the contrast colour, once at each
                        // neighbouring offset, which surrounds the glyphs with a one-pixel ring.
                        for (int i = 0; i < 8; i++)
                        {
                            PointFloat pn = new PointFloat(
                                   p1.X + label.m_textStyle.m_offset.m_iX + dirx[i],
                                   p1.Y + label.m_textStyle.m_offset.m_iY + diry[i]);

                            m_rd.LJ(label.m_strText, pn, p2, font, label.m_textStyle.m_shadow.m_contrastColor, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectBoundsBack);
                        }
                    }

                    // Every LJ call in this method shares rectBoundsBack by reference, including
                    // the shadow and halo calls above.
                    m_rd.LJ(label.m_strText, new PointFloat(
                        p1.X + label.m_textStyle.m_offset.m_iX, p1.Y + label.m_textStyle.m_offset.m_iY),
                        p2,
                        font,
                        label.m_textStyle.m_color,
                        label.m_textStyle.m_dAngle + label.m_dAngle,
                        ref rectBoundsBack);
                }

                // The same condition covers both earlier SG changes. When only the cut-on-edges
                // path changed it, rectOldClip is still Empty.
                if (label.m_bLimitInsideGraphMargins || bCutOnEdgesByClipping)
                {
                    m_rd.SG(rectOldClip);
                }
            }
        }

        /// <summary>
        /// A null view returns a default A.MH, with neither A nor B set. For alignments 0 to 4 and
        /// 7 to 11, the vertical line comes from view margins and axis extents. Other alignments
        /// use RZ / 2. Border width and title offsets are then added per alignment, and fY is
        /// clamped.
        /// </summary>
        global::A.MH CalculateTitlePosition(ViewBase viewBase)
        {
            global::A.MH chartTitlePosition = new global::A.MH();

            if (viewBase == null)
            {
                return chartTitlePosition;
            }

            // view related params.			
            chartTitlePosition.A = Alignment.Center;
            float fChartMarginTop = 0;
            float fChartMarginBottom = 0;
            float fChartMarginLeft = 0;
            float fChartMarginRight = 0;
            bool bValidView = false;
            // The margins start at 0. Only ViewXY and ViewPolar mark the view as valid. Any other
            // view type uses the fallback lines based on the title height.
            if (viewBase is ViewXY)
            {
                ViewXY view = viewBase as ViewXY;
                bValidView = true;
                fChartMarginTop = view.m_iMarginTop;
                fChartMarginBottom = view.m_iMarginBottom;
                fChartMarginLeft = view.m_iMarginLeft;
                fChartMarginRight = view.m_iMarginRight;

                // For ViewXY, LX is subtracted from the top margin before it is halved below.
                fChartMarginTop -= LX;
            }
            else if (viewBase is ViewPolar)
            {
                ViewPolar view = viewBase as ViewPolar;
                bValidView = true;
                fChartMarginTop = view.m_iMarginTop;
                fChartMarginBottom = view.m_iMarginBottom;
                fChartMarginLeft = view.m_iMarginLeft;
                fChartMarginRight = view.m_iMarginRight;
            }

            // find line, that alignment is depended of			
            float fAlignLine = 0;
            int iAxisTotalShift = 0;
            int iAxisLabelMaxHeight = 0;
            float fTitleHeight2 = 0;

            if (m_title.m_font.m_fontWinforms == null)
                m_title.m_font.VLD();
            System.Drawing.Font font = m_title.m_font.m_fontWinforms;

            // GC is refilled from FJ only when it is empty or has zero height. A GC that already
            // has a size is reused as is.
            if (m_title.GC == RectangleF.Empty || m_title.GC.Height == 0)
            {
                m_title.GC = m_rd.FJ(m_title.m_strTitleText, font);
            }

            // The height is cast to int before it is halved, so a height of 25.7 gives 12.5. This
            // half height sets the clamp bounds at the end.
            fTitleHeight2 = (int)m_title.GC.Height / 2f;

            // topleft, topcenter, topright
            if ((int)m_title.m_enumAlign >= 0 && (int)m_title.m_enumAlign <= 4)
            {
                if (bValidView)
                {
                    if (viewBase is ViewXY)
                    {
                        // The loop walks m_viewXY's axes rather than viewBase's. Only the first
                        // visible axis at position 0 counts, and the break below stops the loop
                        // there.
                        foreach (AxisX axis in m_viewXY.m_listXAxes)
                        {
                            if (axis.m_bVisible && axis.m_dPositionInPercents == 0)
                            {
                                if (axis.m_labelsFont.m_fontWinforms == null)
                                    axis.m_labelsFont.VLD();

                                Rectangle rectAxisLabel = m_rd.FJ("Ty", axis.m_labelsFont.m_fontWinforms);
                                iAxisLabelMaxHeight = rectAxisLabel.Height;
                                // The shift adds up the axis thickness and the major tick length
                                // when ticks are visible with Near or Center alignment. It then
                                // adds the label extent. Near labels add the gap plus the height
                                // of "Ty". Center labels add half that height minus the tick
                                // travel, but only when QC / 2 is greater than that travel. All of
                                // this uses integer arithmetic.
                                iAxisTotalShift += (int)axis.m_dAxisThickness;
                                if (axis.m_majorTickStyle != null)
                                {
                                    if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                    {
                                        iAxisTotalShift += axis.m_majorTickStyle.m_iLineLength;
                                    }
                                    else if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                    {
                                        iAxisTotalShift += axis.m_majorTickStyle.m_iLineLength;
                                    }
                                }
                                int iTravelLine1 = iAxisTotalShift;
                                if (axis.m_enumLabelsPos == Alignment.Near)
                                {
                                    iAxisTotalShift += axis.m_iLabelTickGap + iAxisLabelMaxHeight;
                                }
                                else if (axis.m_enumLabelsPos == Alignment.Center && axis.QC / 2 > iTravelLine1)
                                {
                                    iAxisTotalShift += (iAxisLabelMaxHeight / 2 - iTravelLine1);
                                }
                                break;

                            }
                        }
                    }
                    // Worked example: a top margin of 60 with LX of 10 gives 50, and half of that
                    // is 25. Thickness 2, Near ticks of 5, a gap of 3 and a label height of 14
                    // make a shift of 24. The align line is therefore 1, and the clamp below later
                    // raises it.
                    fAlignLine = fChartMarginTop / 2 - iAxisTotalShift;
                }
                else
                {
                    // Without a valid view, the line sits at half the title height, so the title's
                    // top edge is at 0.
                    fAlignLine = (m_title.GC.Height / 2);
                }
            }
            else if ((int)m_title.m_enumAlign >= 7 && (int)m_title.m_enumAlign <= 11) // bottomLeft, bottomCenter, bottomRight 
            {
                if (bValidView)
                {
                    if (viewBase is ViewXY)
                    {
                        // This mirrors the top case, but it matches axes at position 100 and
                        // counts Far ticks and Far labels instead of Near.
                        foreach (AxisX axis in m_viewXY.m_listXAxes)
                        {
                            if (axis.m_bVisible && axis.m_dPositionInPercents == 100)
                            {
                                if (axis.m_labelsFont.m_fontWinforms == null)
                                    axis.m_labelsFont.VLD();

                                Rectangle rectAxisLabel = m_rd.FJ("Ty", axis.m_labelsFont.m_fontWinforms);
                                int iAxisMaxLabelHeight = rectAxisLabel.Height;
                                iAxisTotalShift += (int)axis.m_dAxisThickness;
                                if (axis.m_majorTickStyle != null)
                                {
                                    if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                                    {
                                        iAxisTotalShift += axis.m_majorTickStyle.m_iLineLength;
                                    }
                                    else if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                    {
                                        iAxisTotalShift += axis.m_majorTickStyle.m_iLineLength;
                                    }
                                }

                                // The tick travel is kept before any label extent is added,
                                // because the Center-label test compares QC / 2 against it.
                                float fTravelLine2 = iAxisTotalShift;

                                if (axis.m_enumLabelsPos == Alignment.Far)
                                {
                                    iAxisTotalShift += axis.m_iLabelTickGap + iAxisMaxLabelHeight;
                                }
                                else if (axis.m_enumLabelsPos == Alignment.Center && axis.QC / 2 > fTravelLine2)
                                {
                                    iAxisTotalShift += (iAxisMaxLabelHeight / 2 - (int)fTravelLine2);
                                }
                                break;
                            }
                        }
                    }

                    // Here the shift is added rather than subtracted, because the line is measured
                    // upward from RZ. With RZ of 400, a bottom margin of 40 and a shift of 10, the
                    // line is 400 - 20 + 10 = 390.
                    fAlignLine = RZ - fChartMarginBottom / 2 + iAxisTotalShift;
                }
                else
                {
                    fAlignLine = RZ - m_title.GC.Height / 2;
                }
            }
            else
            {
                // Alignments outside both ranges, such as 5, 6 or 12 and above, centre the line
                // vertically at RZ / 2.
                fAlignLine = RZ / 2f;
            }

            // calc x,y; some position
            float fX = 0;
            float fY = fAlignLine;
            float fExtraMarginFromBorder = 0;
            {
                BorderType BorderType = m_title.m_border.m_style;

                // Any nonzero border style sets the extra margin to the border width. In the top
                // cases that width is always added to fY, and Outer borders add it a second time.
                // Bottom cases subtract it only for Outer. X shifts inward only for Outer.
                if (BorderType != 0)
                {
                    fExtraMarginFromBorder = m_title.m_border.m_fWidth;
                }

                // An alignment with no case here leaves fX at 0 and fY at the align line. In that
                // case B keeps its default value.
                switch (m_title.m_enumAlign)
                {
                    case ChartTitleAlignment.TopLeft:
                        {
                            // Example: an Outer border of width 2 with offset (5, 3) gives fX = 7
                            // and fY = line + 2 + 3 + 2.
                            fX = m_title.m_offset.m_iX + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + fExtraMarginFromBorder + m_title.m_offset.m_iY + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0); ;
                            chartTitlePosition.B = Alignment.Far;
                        }
                        break;

                    case ChartTitleAlignment.BottomLeft:
                        {
                            fX = m_title.m_offset.m_iX + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Far;
                        }
                        break;

                    case ChartTitleAlignment.TopLeftMargin:
                        {
                            fX = fChartMarginLeft + m_title.m_offset.m_iX + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + fExtraMarginFromBorder + m_title.m_offset.m_iY + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0); ;
                            chartTitlePosition.B = Alignment.Far;
                        }

                        break;

                    case ChartTitleAlignment.BottomLeftMargin:
                        {
                            fX = fChartMarginLeft + m_title.m_offset.m_iX + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Far;
                        }

                        break;

                    case ChartTitleAlignment.TopCenter:
                        {
                            // Centre cases use SZ / 2 plus the offset. Their X is not shifted by
                            // the border, and B is set to Center.
                            fX = SZ / 2f + m_title.m_offset.m_iX;
                            fY = fAlignLine + fExtraMarginFromBorder + m_title.m_offset.m_iY + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Center;
                        }

                        break;

                    case ChartTitleAlignment.BottomCenter:
                        {
                            fX = SZ / 2f + m_title.m_offset.m_iX;
                            fY = fAlignLine + m_title.m_offset.m_iY - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Center;
                        }

                        break;

                    case ChartTitleAlignment.TopRightMargin:
                        {
                            // Right-margin cases measure from SZ minus the right margin. An Outer
                            // border pulls X left by the border width, and B is set to Near.
                            fX = SZ - fChartMarginRight + m_title.m_offset.m_iX - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + fExtraMarginFromBorder + m_title.m_offset.m_iY + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0); ;
                            chartTitlePosition.B = Alignment.Near;
                        }

                        break;

                    case ChartTitleAlignment.BottomRightMargin:
                        {
                            fX = SZ - fChartMarginRight + m_title.m_offset.m_iX - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Near;
                        }

                        break;

                    case ChartTitleAlignment.TopRight:
                        {
                            fX = SZ + m_title.m_offset.m_iX - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + fExtraMarginFromBorder + m_title.m_offset.m_iY + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0); ;
                            chartTitlePosition.B = Alignment.Near;
                        }

                        break;

                    case ChartTitleAlignment.BottomRight:
                        {
                            fX = SZ + m_title.m_offset.m_iX - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            chartTitlePosition.B = Alignment.Near;
                        }

                        break;

                    // The left and right centre cases shift only X for Outer borders. Their Y is
                    // the align line plus the offset, with no border term.
                    case ChartTitleAlignment.LeftCenter:
                        {
                            fX = m_title.m_offset.m_iX + ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY;
                            chartTitlePosition.B = Alignment.Far;
                        }

                        break;

                    case ChartTitleAlignment.RightCenter:
                        {
                            fX = SZ + m_title.m_offset.m_iX - ((BorderType == BorderType.Outer) ? fExtraMarginFromBorder : 0);
                            fY = fAlignLine + m_title.m_offset.m_iY;
                            chartTitlePosition.B = Alignment.Near;
                        }

                        break;
                }
            }

            // fY is clamped so that half the title height fits above and below it, with the lower
            // bound applied first. If RZ is smaller than the full title height, the upper bound
            // wins. For example, RZ of 20 and a half height of 15 give 5.
            if (fY < fTitleHeight2)
            {
                fY = fTitleHeight2;
            }

            if (RZ - fTitleHeight2 < fY)
            {
                fY = RZ - fTitleHeight2;
            }

            // The casts truncate toward zero, so 12.9 becomes 12 and -3.7 becomes -3.
            chartTitlePosition.C.X = (int)fX;
            chartTitlePosition.C.Y = (int)fY;

            // When HB is set, the computed point is replaced by KNC's result. KNC receives A and B
            // by reference, so it may change them as well.
            if (m_title.HB)
            {
                chartTitlePosition.C = KNC(m_title, ref chartTitlePosition.A, ref chartTitlePosition.B);
            }

            return chartTitlePosition;
        }

        /// <summary>
        /// Near maps to 1, Far maps to 0, and any other value, including Center, maps to 0.5. Each
        /// axis is handled independently, so (Near, Far) gives (1, 0).
        /// </summary>
        PointFloat AlignmentToAnchor(Alignment horizontal, Alignment vertical)
        {
            PointFloat anchor = new PointFloat();

            if (horizontal == Alignment.Near)
            {
                anchor.X = 1;
            }
            else if (horizontal == Alignment.Far)
            {
                anchor.X = 0;

            }
            else
            {
                anchor.X = 0.5f;
            }

            if (vertical == Alignment.Near)
            {
                anchor.Y = 1;
            }
            else if (vertical == Alignment.Far)
            {
                anchor.Y = 0;
            }
            else
            {
                anchor.Y = 0.5f;
            }
            return anchor;
        }

        #endregion
    }
}
