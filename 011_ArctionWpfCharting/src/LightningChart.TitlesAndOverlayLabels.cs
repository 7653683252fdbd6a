/*
 * Lays out and draws the chart's main title, series titles and overlay labels onto the render
 * device `m_rd`. `_DrawTitle` gets a cached placement from `_CalcTitleLocation`, measures the text
 * with `wtejf`, and draws the frame, the shadow and the text. `_CalcTitleLocation` turns the
 * view's margins, the visible X axes at the top or bottom edge and any legend boxes into a centre
 * point with text alignments. Every draw method saves the device's clip rectangle, changes it only
 * while its own item is drawn, and puts it back before returning, so later drawing is not clipped
 * by it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.OverlayElements;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using ViewBase = Arction.Wpf.Charting.Views.ViewBase;

namespace Arction.Wpf.Charting
{
    
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Title Stuff

        /// <summary>
        /// Draws `m_title` for the given view. It returns at once if the view, the render device or
        /// the title is missing, or the title is hidden. The placement in `wtegs` is reused between
        /// calls and is recalculated only when it is null or the title is the one held by the
        /// view's graph area.
        /// </summary>
        private void _DrawTitle(ViewBase viewBase)
        {
            if (viewBase == null || m_rd == null || m_title == null || m_title.m_bVisible == false)
                return;

            if (m_title != null)
            {
                // Lets the title work out its cut-on-edges limit for this chart before its
                // placement is computed, since `_CalcTitleLocation` reads `m_bCutOnEdges`.
                m_title.CalcCutOnEdgesLimit(this);
            }

            // The clip rectangle is saved here and restored only at the end of the method, so any
            // early exit added after this point must restore it too.
            RectangleRD rdClipRectSave = m_rd.GetClipRect();
            m_rd.SetClipRect(RectangleRD.Empty); // Allow title to draw outside graph's margins.

            // Cleared so that a title that fails to draw below does not keep the rectangle from an
            // earlier frame.
            m_title.m_rectTitleActual = RectangleRD.Empty;

            if (viewBase.m_rectangleGraphAreaWithMargins == null)
            {
                // `_CalcTitleLocation` and the highlight check below read
                // `m_rectangleGraphAreaWithMargins.m_title`, so that object must exist before
                // either runs.
                viewBase.CalculateGraphRect();
            }

            // Calculate location for title.
            if (wtegs == null || viewBase != null && m_title == viewBase.m_rectangleGraphAreaWithMargins.m_title)
            {
                // `wtejf` is passed in as the text-measuring handler, so the placement uses the
                // same measurements as the drawing below.
                wtegs = _CalcTitleLocation(viewBase, wtejf);
            }

            // Collects the shadow items and the title item so that one batch call draws them all;
            // every item is disposed after that call.
            List<BatchTextDrawItem> listItems = new List<BatchTextDrawItem>();
            SharedFont fonti = m_title.m_titleFontI;

            // The measured text box is cached on the title and measured only when it is empty.
            // `_CalcTitleLocation` refills it when its height is zero.
            if(m_title.m_locatorBmpText == RectangleRD.Empty)
                m_title.m_locatorBmpText = wtejf(m_title.m_strTitleText, fonti);

            // Create first title item.
            BatchTextDrawItem tempBti = new BatchTextDrawItem(m_title, 
                m_title, m_title.m_strTitleText, wtegs.relativePosition, fonti, 
                m_title.m_titleColor, wtegs.alignmentHoriz, wtegs.alignmentVert, 
                m_title.m_dAngle, ref m_title.m_locatorBmpText);


            // `pn` is the centre of the text bitmap after the alignment in `wtegs` is applied. The
            // title rectangle below is built around this point.
            PointFloat pn = Get_ASuitablePositionForBitmapTextDrawing(tempBti, wtejf); //offset bitmap to suit for its own centering
                                                                                                                          

            // The rectangle is centred on `pn`. For example, `pn` (400, 20) with a 120×24 text box
            // gives a rectangle at (340, 8), 120×24.
            RectangleRD rectTitle = new RectangleRD(pn.X - m_title.m_locatorBmpText.Width / 2, 
                pn.Y - m_title.m_locatorBmpText.Height / 2, 
                m_title.m_locatorBmpText.Width, 
                m_title.m_locatorBmpText.Height); // Calculate title rectangle.

            // Snap to whole pixels.
            m_title.m_rectTitleActual = new RectangleRD((int)rectTitle.Location.X,
                (int)rectTitle.Location.Y,
                (int)rectTitle.Size.Width,
                (int)rectTitle.Size.Height);

            // Fills the title background and draws its border before any text, so that the text is
            // drawn over them. The fill uses the unsnapped rectangle, with the rotation centre at
            // its middle (0.5, 0.5).
            DrawFill_Internal_RectClosed_WaferLineJoined(rectTitle, new PointFloat(0.5f, 0.5f), 
                m_title.m_fill, false, RectangleRD.Empty, m_title.m_dAngle, m_title.m_border.m_style, 
                (float)m_title.m_border.m_dWidth, m_title.m_border.m_colorLeftTop, 
                m_title.m_border.m_colorRightBottom, false);

            // Create shadow and add to list.
            listItems.AddRange(m_title.m_shadow.ApplyTextShadow(tempBti));

            // Highlight title if mouse is over it.
            if (viewBase != null &&
                m_title == viewBase.m_rectangleGraphAreaWithMargins.m_title && 
                m_title.m_mouseHighlight != MouseOverHighlight.None)
            {
                // The highlight colour is set on `tempBti` only after the shadow items have been
                // made from it. It applies only when the title is the view's graph-area title and
                // its highlight mode is not `None`.
                tempBti.m_color = CalculateTitleHighlightColor(m_title);
            }

            // Save the locations of axes in the corner titles.
            if (viewBase != null && viewBase is Views.ViewXY.ViewXY)
            {
                // Corner titles on an XY view record where they stand in axis values, so their
                // position can be read in data terms.
                Views.ViewXY.ViewXY viewXYi = viewBase as Views.ViewXY.ViewXY;
                double cornerX, cornerY;
                AxisX xAxis = m_title.m_axisX;
                AxisY yAxis = m_title.m_axisY;
                // A title with no assigned axes falls back to the first X axis and the first Y
                // axis of the view.
                if (xAxis == null && viewXYi.m_listXAxes != null && viewXYi.m_listXAxes.Count > 0)
                    xAxis = viewXYi.m_listXAxes[0];
                if (yAxis == null && viewXYi.m_listYAxes != null && viewXYi.m_listYAxes.Count > 0)
                    yAxis = viewXYi.m_listYAxes[0];

                // The axis position is stored only when both axes are found; otherwise
                // `m_locationInAxisValues` keeps its earlier value.
                if (xAxis != null && yAxis != null)
                {

                    // Converts the placement point shifted by half the snapped title width and
                    // half its height. For example, X 340 with width 120 gives pixel 400, and that
                    // pixel is converted to an X axis value.
                    xAxis.PixelToAxisCoordinates((int)(wtegs.relativePosition.X + m_title.m_rectTitleActual.Width / 2), out cornerX, false);
                    yAxis.PixelToAxisCoordinatesSpecial((wtegs.relativePosition.Y + m_title.m_rectTitleActual.Height / 2), out cornerY);
                    m_title.m_locationInAxisValues = new PointDouble2D(cornerX, cornerY);
                }
            }

            // The title item is added after its shadow items, so it comes last in the batch list.
            listItems.Add(tempBti);

            // Draw title.
            m_rd.SetClipRect(RectangleRD.Empty); // Allow title to draw outside graph's margins.
            m_rd.DrawRotatedStringBatch(listItems, false);

            // Each `BatchTextDrawItem` is disposed once the batch has been drawn, including the
            // shadow items.
            foreach (var itm in listItems)
                itm.Dispose();

            // Restores the clip rectangle saved at the start of the method.
            m_rd.SetClipRect(rdClipRectSave); // Disable draw outside graph's margins.
        }

        #region CalculateTitleHighlightColor

        /// <summary>
        /// Picks the mouse-over colour for a title. In `Blink` mode it increments the counter
        /// `wtefo` and returns the result of `CalculateGradient` with `wteew` and 50.0. Otherwise
        /// it inverts each RGB channel and keeps alpha, so (200, 50, 0) becomes (55, 205, 255). A
        /// near-middle grey, with all channels within 5 of each other and R within 10 of 128, would
        /// invert to almost the same grey, so it returns white instead; for example (128, 128, 128)
        /// gives white.
        /// </summary>
        internal ColorRD CalculateTitleHighlightColor(BorderedFilledTitle titlei)
        {
            int R = titlei.m_titleColor.R;
            int G = titlei.m_titleColor.G;
            int B = titlei.m_titleColor.B;

            // Blink title with white.
            if (titlei.m_mouseHighlight == MouseOverHighlight.Blink)
            {
                wtefo++;
                return titlei.m_titleColor.CalculateGradient(wteew, 50.0);
            }

            // Invert the colors.
            if (Math.Abs(R - G) < 5 && Math.Abs(R - B) < 5 && Math.Abs(R - 128) < 10)
                return ColorRD.White;
            else
                return ColorRD.FromArgb(titlei.m_titleColor.A,
                                                255 - R,
                                                255 - G,
                                                255 - B);
        }
        #endregion


        #region _DrawSeriesTitles
        /// <summary>
        /// Places and draws the series titles only when auto-placement is enabled and the locator
        /// has at least one point; otherwise nothing is drawn.
        /// </summary>
        private void _DrawSeriesTitles(bool isXAxisScrolling)
        {
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && m_viewXY.m_autoLabelLocator.m_locatorPoints.Count > 0)
            {
                // `wtefe` is set to `fxpkg.None` only while the locations are calculated, and is
                // then put back. Anything `CalculateLocations` reads from it therefore sees
                // `None`.
                fxpkg stateBefore = wtefe;
                wtefe = fxpkg.None;

                // Tells the locator whether the X axis is scrolling before it calculates the
                // locations, since `CalculateLocations` runs right after.
                m_viewXY.m_autoLabelLocator.m_bXAxisScrolling = isXAxisScrolling;
                m_viewXY.m_autoLabelLocator.CalculateLocations();
                wtefe = stateBefore;

                RectangleRD rectClipRectWas = m_rd.GetClipRect();
                // Series titles are clipped to the graph area while they are drawn, and the
                // previous clip is restored afterwards.
                m_rd.SetClipRect(m_viewXY.m_rectangleGraphArea);
                m_viewXY.m_autoLabelLocator._DrawTitles();
                m_rd.SetClipRect(rectClipRectWas);
            }
        }
        #endregion _DrawSeriesTitles



        #region _DrawOverlayLabel
        /// <summary>
        /// Draws one overlay label: its optional shadow box, its filled and bordered box, then its
        /// text with an optional text shadow. All parts rotate around the label's anchor, and the
        /// box is centred on `m_pnLocation`.
        /// </summary>
        private void _DrawOverlayLabel(OverlayLabel labeli)
        {
            // A hidden label changes nothing, not even its stored size or `wtehi`.
            if (labeli.m_bVisible == false)
                return;

            // Calculate title width and height.
            RectangleRD locator;
            // The box size comes from the measured text. When the text is empty, the size of the
            // fill bitmap is used instead, so an empty-text label needs `m_fill.Bitmap` to be set.
            if (labeli.m_strText != "")
            {
                locator = wtejf(labeli.m_strText, labeli.m_textStyle.m_font);
            }
            else
            {
                locator = new RectangleRD(0, 0, labeli.m_fill.Bitmap.bitmapWidth, labeli.m_fill.Bitmap.bitmapHeight);
            }

            // The measured size is written back to the label because the text placement below
            // reads `m_size`.
            labeli.m_size.Width = locator.Width;
            float w = (float)labeli.m_size.Width;
            labeli.m_size.Height = locator.Height;
            float h = (float)labeli.m_size.Height;


            // Disable drawing outside graph's margins.
            RectangleRD rectClipRectWas = m_rd.GetClipRect();
            // The default limit is the whole area `(0, 0, wtefr, wtefq)`; an XY view replaces it
            // with its view area. It is applied to the device only when the label is limited
            // inside the graph margins, but it is always passed to the box fill below.
            RectangleRD rectClipRectNew = new RectangleRD(0, 0, wtefr, wtefq);
            if (m_viewXY != null)
                rectClipRectNew = m_viewXY.m_rectangleViewArea;
            if (labeli.m_bLimitInsideGraphMargins)
            {
                m_rd.SetClipRect(rectClipRectNew);
            }


            // Rotation point.
            PointFloat pntRotationCenterRelative = new PointFloat((float)labeli.m_pnAnchor.m_dX, (float)labeli.m_pnAnchor.m_dY);

            // Draw shadow.
            if (labeli.m_shadow.m_bVisible)
            {
                // The shadow box has the label's size, is centred on the label's location and is
                // moved by the shadow offset. For example, location (100, 50), size 40×20 and
                // offset (3, 3) give (83, 43, 40, 20).
                RectangleRD rectangle = new RectangleRD(
                    (float)(labeli.m_pnLocation.X - w / 2 + labeli.m_shadow.m_offset.m_iX),
                    (float)(labeli.m_pnLocation.Y - h / 2 + labeli.m_shadow.m_offset.m_iY), w, h);

                // A temporary solid fill in the shadow colour is used only for this draw and is
                // disposed right after.
                Fill tempFill_forShadow = new Fill(null);
                tempFill_forShadow.m_color = labeli.m_shadow.m_color;
                tempFill_forShadow.m_enumGradientFillType = GradientFill.Solid;

                DrawFill_Internal_RectClosed_WaferLine(rectangle, pntRotationCenterRelative,
                    labeli.m_dAngle, tempFill_forShadow, true, true);

                tempFill_forShadow.Dispose();
            }
            // `wtehi` keeps the label's box, centred on its location. For example, location (100,
            // 50) and size 40×20 give (80, 40, 40, 20).
            wtehi = new RectangleRD(
                (float)(labeli.m_pnLocation.m_dX - w / 2),
                (float)(labeli.m_pnLocation.m_dY - h / 2), w, h);
            // The label box is drawn after its shadow, so it covers the shadow except where the
            // shadow is offset out from under it.
            DrawFill_Internal_RectClosed_WaferLineJoined(wtehi,
                pntRotationCenterRelative, labeli.m_fill, labeli.m_bLimitInsideGraphMargins,
                rectClipRectNew, labeli.m_dAngle, labeli.m_border.m_style, (float)labeli.m_border.m_dWidth,
                labeli.m_border.m_colorLeftTop, labeli.m_border.m_colorRightBottom, false);

            // Calculate title rotation point and alignment coordinates.
            PointFloat pntTitleLocAligned = new PointFloat();
            PointFloat pnt2 = new PointFloat();
            // Works out where the aligned text starts (`pntTitleLocAligned`) and the point it
            // rotates around (`pnt2`), from the label size, its location, the anchor, the text
            // alignments, the label angle and the text distance.
            TextRotationHelper.CalcRotatedTextStartPointAndRotationPoint(
                new SizeFloat((float)labeli.m_size.m_dWidth, (float)labeli.m_size.m_dHeight),
                new PointFloat((float)labeli.m_pnLocation.m_dX, (float)labeli.m_pnLocation.m_dY),
                pntRotationCenterRelative, labeli.m_textStyle.m_enumHorizAlign,
                labeli.m_textStyle.m_enumVertAlign, labeli.m_dAngle,
                labeli.m_textStyle.m_iDistance, out pntTitleLocAligned, out pnt2);
            PointFloat pnt3 = new PointFloat(pnt2.X, pnt2.Y);

            // Draw text.
            bool cutEdges = labeli.m_textStyle.m_bCutOnEdges && labeli.m_dAngle % 90 == 0.0;
            // Text is clipped to the label's bounds only when cut-on-edges is set and the label
            // angle is a whole multiple of 90 degrees. For example 0, 90 and −180 qualify, and 45
            // does not.
            if (labeli.m_textStyle.m_bVisible)
            {
                if (cutEdges)
                {
                    // `clipRect` is the bounding box of the label box rotated around its anchor.
                    RectangleRD clipRect = m_rd.CalcRotatedRectBoundsRect(
                        new SizeFloat(w, h), labeli.m_dAngle,
                        new PointFloat(pntRotationCenterRelative.X,
                        pntRotationCenterRelative.Y),
                        new PointFloat((float)labeli.m_pnLocation.m_dX,
                        (float)labeli.m_pnLocation.m_dY));

                    // When the label is already limited to the margins, the clip becomes the
                    // overlap of both areas, so the text is never drawn outside either of them.
                    if (labeli.m_bLimitInsideGraphMargins)
                        m_rd.SetClipRect(RectangleRD.Intersect(m_rd.GetClipRect(), clipRect));
                    else
                        m_rd.SetClipRect(clipRect);
                }

                RectangleRD tempRect = new RectangleRD();
                SharedFont fontii = labeli.m_textStyle.m_font;


                // Shadow.
                if (labeli.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    // The drop shadow is placed at the text offset plus the shadow offset, and is
                    // turned by the text angle added to the label angle, like the text itself.
                    PointFloat pnt4 = new PointFloat(pntTitleLocAligned.X + labeli.m_textStyle.m_offset.m_iX + labeli.m_textStyle.m_shadow.m_offset.m_iX, pntTitleLocAligned.Y + labeli.m_textStyle.m_offset.m_iY + labeli.m_textStyle.m_shadow.m_offset.m_iY);
                    m_rd.DrawRotatedString(labeli.m_strText, pnt4,
                        pnt3, fontii,
                        labeli.m_textStyle.m_shadow.m_color,
                        labeli.m_textStyle.m_dAngle + labeli.m_dAngle,
                        ref tempRect);
                }
                else if (labeli.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    // The eight entries pair into one-pixel steps to all eight neighbours,
                    // starting at (1, −1) and going round. The text is drawn once at each
                    // neighbour in `m_color2`, which gives an outline one pixel wide.
                    int[] offsetsX = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                    int[] offsetsY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };
                    for (int i = 0; i < 8; i++)
                    {
                        PointFloat pnt5 = new PointFloat(pntTitleLocAligned.X + labeli.m_textStyle.m_offset.m_iX + offsetsX[i], pntTitleLocAligned.Y + labeli.m_textStyle.m_offset.m_iY + offsetsY[i]);
                        m_rd.DrawRotatedString(labeli.m_strText, pnt5,
                            pnt3, fontii, labeli.m_textStyle.m_shadow.m_color2,
                            labeli.m_textStyle.m_dAngle + labeli.m_dAngle,
                            ref tempRect);
                    }
                }

                // Actual text.
                m_rd.DrawRotatedString(labeli.m_strText,
                    new PointFloat(pntTitleLocAligned.X + labeli.m_textStyle.m_offset.m_iX,
                    pntTitleLocAligned.Y + labeli.m_textStyle.m_offset.m_iY),
                    pnt3,
                    fontii,
                    labeli.m_textStyle.m_color,
                    labeli.m_textStyle.m_dAngle + labeli.m_dAngle,
                    ref tempRect);
            }

            // The clip is restored only in the cases above that changed it: the margin limit or
            // cut-on-edges.
            if (labeli.m_bLimitInsideGraphMargins || cutEdges)
                m_rd.SetClipRect(rectClipRectWas);
        }
        #endregion

        #region _CalcTitleLocation

        /// <summary>
        /// Returns the title's centre point in control pixels together with its horizontal and
        /// vertical text alignments. If the view or the title is missing, it returns a default
        /// `TitleLocationInfo`. Later steps override the placement in this order: edge alignment,
        /// then the border and offsets, then clamping, then cut-on-edges, then a mouse drag.
        /// </summary>
        private TitleLocationInfo _CalcTitleLocation(ViewBase viewBase, TextSizeMeasureHandler handler)
        {
            TitleLocationInfo resLocInfo = new TitleLocationInfo();
            if (viewBase == null || m_title == null)
                return resLocInfo;

            // The vertical alignment is centred for every case; only the cut-on-edges step below
            // can change it.
            resLocInfo.alignmentVert = Alignment.Center;

            // `iOffsetX` holds the view's bottom margin, `iOffsetY` its top margin, and the other
            // two the side margins. In this method `bottom` ends up as the X coordinate and `top`
            // as the Y coordinate.
            float iOffsetX = 0, iOffsetY = 0, iOffsetRight = 0, iOffsetLeft = 0;
            bool bRecalculateOffsets = false;
            if (viewBase is Views.ViewXY.ViewXY)
            {
                // Uses MarginTop and MarginBottom variables.
                bRecalculateOffsets = true;
                Views.ViewXY.ViewXY viewxyi = viewBase as Views.ViewXY.ViewXY;
                iOffsetY = viewxyi.m_iMarginTop;
                iOffsetRight = viewxyi.m_iMarginRight;
                iOffsetLeft = viewxyi.m_iMarginLeft;
                iOffsetX = viewxyi.m_iMarginBottom;

                // On an XY view, `wtenm` is subtracted from the top margin before the title's
                // height is worked out from it.
                iOffsetY -= wtenm;
            }
            else if (viewBase is Views.ViewPolar.ViewPolarBase)
            {
                // Uses MarginTop and MarginBottom variables.
                bRecalculateOffsets = true;
                Views.ViewPolar.ViewPolarBase viewPlr = viewBase as Views.ViewPolar.ViewPolarBase;
                iOffsetY = viewPlr.m_iMarginTop;
                iOffsetRight = viewPlr.m_iMarginRight;
                iOffsetLeft = viewPlr.m_iMarginLeft;
                iOffsetX = viewPlr.m_iMarginBottom;
            }

            float top = 0;
            float bottom = 0;

            int dAxisThickness = 0;
            int iYShift = 0;

            // Half of the title text height, used to keep the title inside the control.
            SharedFont fonti = m_title.m_titleFontI;
            // The text is measured again when the cache is empty or has zero height, so the
            // clamping below never uses a zero height by mistake.
            if (m_title.m_locatorBmpText == RectangleRD.Empty || m_title.m_locatorBmpText.Height == 0f)
                m_title.m_locatorBmpText = handler(m_title.m_strTitleText, fonti);
            // The height is cut to whole pixels before it is halved. For example, 25.6 becomes 25
            // and then 12.5.
            float halfTitleHeight = (int)m_title.m_locatorBmpText.Height / 2f;

            // Top alignments are found by integer value, so this check depends on every top member
            // lying between `TopLeft` and `TopRight` in the enum.
            if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.TopLeft &&
                (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.TopRight)
            {
                if (bRecalculateOffsets)
                {
                    if (viewBase is Views.ViewXY.ViewXY)
                    {
                        Views.ViewXY.ViewXY view = viewBase as Views.ViewXY.ViewXY;
                        if (view.m_listXAxes != null)
                        {
                            foreach (AxisX xAxis in view.m_listXAxes)
                            {
                                // Only the first visible X axis at 0 percent (the top edge) is
                                // measured; every path inside this block ends the loop. Its line
                                // thickness is counted, then the major tick length when ticks are
                                // `Near` or `Center`. Label gap plus label height is added for
                                // `Near` labels. For `Center` labels, half the label height minus
                                // the thickness so far is added, but only when half the maximum
                                // label height is greater than that thickness.
                                if (xAxis.m_bVisible && xAxis.m_dPositionInPercents == 0)
                                {
                                    RectangleRD tempLoc = handler(AXLIB.TEMP.XA_TOP, xAxis.m_font);
                                    int iMaxH = (int)tempLoc.Height;


                                    dAxisThickness = dAxisThickness + (int)xAxis.m_dAxisThickness;
                                    if (xAxis.m_majorTickStyle != null && xAxis.m_majorTickStyle.m_bVisible)
                                    {
                                        if (xAxis.m_majorTickStyle.m_bVisible && xAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                        {
                                            dAxisThickness = dAxisThickness + xAxis.m_majorTickStyle.m_iLineLength;
                                        }
                                        else if (xAxis.m_majorTickStyle.m_bVisible && xAxis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                        {
                                            dAxisThickness = dAxisThickness + xAxis.m_majorTickStyle.m_iLineLength;
                                        }
                                    }
                                    iYShift = dAxisThickness;
                                    if (xAxis.m_enumLabelsPos == Alignment.Near)
                                    {
                                        dAxisThickness = dAxisThickness + (int)xAxis.m_dLabelTickGap + iMaxH;
                                        break;
                                    }
                                    else if (xAxis.m_enumLabelsPos == Alignment.Center && xAxis.m_iMaxLabelHeight / 2 > iYShift)
                                    {
                                        dAxisThickness = dAxisThickness + iMaxH / 2 - iYShift;
                                        break;
                                    }
                                    break;
                                }
                            }
                        }

                        // A visible legend box at a top position puts the title at half its title
                        // height from the top edge. Otherwise it sits at half the top margin, less
                        // the axis thickness; for example, a margin of 60 and a thickness of 20
                        // give 10.
                        if (view.m_listLegendBoxes != null && 0 < view.m_listLegendBoxes.Count)
                        {
                            bool bFoundLegendBoxPlaced = false;
                            if (view.m_listLegendBoxes != null)
                            {
                                foreach (LegendBoxXY legBox in view.m_listLegendBoxes)
                                {
                                    if (legBox.m_bVisible && LegendBoxXY.EnumChartLocation_0_13.TopHorizontal <= legBox.m_position && legBox.m_position <= LegendBoxXY.EnumChartLocation_0_13.TopVertical)
                                    {
                                        top = m_title.m_iTitleHeight / 2f;
                                        bFoundLegendBoxPlaced = true;
                                        break;
                                    }
                                }
                            }
                            if (bFoundLegendBoxPlaced == false)
                            {
                                top = iOffsetY / 2f - dAxisThickness;
                            }
                        }
                        else
                        {
                            top = iOffsetY / 2f - dAxisThickness;
                        }
                    }
                    else
                    {
                        top = iOffsetY / 2f - dAxisThickness;
                    }
                }
                else
                {
                    // Views without margin handling centre the title half its text height below
                    // the top edge.
                    top = m_title.m_locatorBmpText.Height / 2f;
                }
            }
            else if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.BottomLeft &&
                (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.BottomRight)
            {
                if (bRecalculateOffsets)
                {
                    if (viewBase is Views.ViewXY.ViewXY)
                    {
                        Views.ViewXY.ViewXY view = viewBase as Views.ViewXY.ViewXY;
                        if (view.m_listXAxes != null)
                        {
                            foreach (AxisX xAxis in view.m_listXAxes)
                            {
                                // The mirror of the top case: the first visible X axis at 100
                                // percent (the bottom edge) is measured, with `Far` taking the
                                // place of `Near`.
                                if (xAxis.m_bVisible && xAxis.m_dPositionInPercents == 100)
                                {
                                    RectangleRD tempLoc = handler(AXLIB.TEMP.XA_TOP, xAxis.m_font);
                                    int iMaxH = (int)tempLoc.Height;

                                    dAxisThickness = dAxisThickness + (int)xAxis.m_dAxisThickness;
                                    if (xAxis.m_majorTickStyle != null && xAxis.m_majorTickStyle.m_bVisible)
                                    {
                                        if (xAxis.m_majorTickStyle.m_bVisible && xAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                                        {
                                            dAxisThickness = dAxisThickness + xAxis.m_majorTickStyle.m_iLineLength;
                                        }
                                        else if (xAxis.m_majorTickStyle.m_bVisible && xAxis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                        {
                                            dAxisThickness = dAxisThickness + xAxis.m_majorTickStyle.m_iLineLength;
                                        }
                                    }
                                    iYShift = dAxisThickness;
                                    if (xAxis.m_enumLabelsPos == Alignment.Far)
                                    {
                                        dAxisThickness = dAxisThickness + (int)xAxis.m_dLabelTickGap + iMaxH;
                                        break;
                                    }
                                    else if (xAxis.m_enumLabelsPos == Alignment.Center && xAxis.m_iMaxLabelHeight / 2 > iYShift)
                                    {
                                        dAxisThickness = dAxisThickness + iMaxH / 2 - iYShift;
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        if (view.m_listLegendBoxes != null && 0 < view.m_listLegendBoxes.Count)
                        {
                            bool bFoundLegenBoxPlaced = false;
                            if (view.m_listLegendBoxes != null)
                            {
                                foreach (LegendBoxXY legBox in view.m_listLegendBoxes)
                                {
                                    if (legBox.m_bVisible && LegendBoxXY.EnumChartLocation_0_13.BottomHorizontal <= legBox.m_position && legBox.m_position <= LegendBoxXY.EnumChartLocation_0_13.BottomVertical)
                                    {
                                        // With a bottom legend box, the title centre is half its
                                        // title height above `wtefq`.
                                        top = wtefq - m_title.m_iTitleHeight / 2f;
                                        bFoundLegenBoxPlaced = true;
                                        break;
                                    }
                                }
                            }
                            if (bFoundLegenBoxPlaced == false)
                            {
                                // Without one, the title centre is measured from `wtefq`. For
                                // example, `wtefq` 400, a bottom margin of 60 and an axis
                                // thickness of 20 give 400 − 30 + 20 = 390.
                                top = wtefq - iOffsetX / 2 + dAxisThickness;
                            }

                        }
                        else
                        {
                            top = wtefq - iOffsetX / 2 + dAxisThickness;
                        }
                    }
                    else
                    {
                        top = wtefq - iOffsetX / 2 + dAxisThickness;
                    }
                }
                else
                {
                    top = wtefq - m_title.m_locatorBmpText.Height / 2f;
                }
            }
            else
            {
                // Alignments that are neither top nor bottom, such as `LeftCenter` and
                // `RightCenter`, are centred vertically at half of `wtefq`.
                top = wtefq / 2f;
            }

            // Set offsets and alignment.
            float dSize;
            // The border width counts only when there is a border. An `Outer` border is counted
            // once more, moving top titles down and bottom titles up.
            BorderType borderStyle = m_title.m_border.m_style;
            if (borderStyle != BorderType.None)
                dSize = (float)m_title.m_border.m_dWidth;
            else
                dSize = 0;

            // Left alignments start X at the offset (plus the left margin for the margin variants)
            // and use `Far`. Center alignments use half of `wtefr`, for example 400 when it is
            // 800, and use `Center`. Right alignments start from `wtefr` (less the right margin
            // for the margin variants) and use `Near`. Offsets from the title are added in every
            // case.
            switch (m_title.m_enumAlign)
            {
                case ChartTitleAlignment.TopLeft:
                    bottom = m_title.m_offset.m_iX +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + dSize + m_title.m_offset.m_iY +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    resLocInfo.alignmentHoriz = Alignment.Far;
                    break;
                case ChartTitleAlignment.BottomLeft:
                    bottom = m_title.m_offset.m_iX +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY -
                                (borderStyle == BorderType.Outer ? dSize : 0);

                    resLocInfo.alignmentHoriz = Alignment.Far;
                    break;
                case ChartTitleAlignment.TopLeftMargin:
                    bottom = iOffsetLeft + m_title.m_offset.m_iX +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + dSize + m_title.m_offset.m_iY +
                                (borderStyle == BorderType.Outer ? dSize : 0);

                    resLocInfo.alignmentHoriz = Alignment.Far;
                    break;
                case ChartTitleAlignment.BottomLeftMargin:
                    bottom = iOffsetLeft + m_title.m_offset.m_iX +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY -
                                (borderStyle == BorderType.Outer ? dSize : 0);

                    resLocInfo.alignmentHoriz = Alignment.Far;
                    break;
                case ChartTitleAlignment.TopCenter:
                    bottom = wtefr / 2f + m_title.m_offset.m_iX;
                    top = top + dSize + m_title.m_offset.m_iY +
                                (borderStyle == BorderType.Outer ? dSize : 0);

                    resLocInfo.alignmentHoriz = Alignment.Center;
                    break;
                case ChartTitleAlignment.BottomCenter:
                    bottom = wtefr / 2f + m_title.m_offset.m_iX;
                    top = top + m_title.m_offset.m_iY -
                                (borderStyle == BorderType.Outer ? dSize : 0);

                    resLocInfo.alignmentHoriz = Alignment.Center;
                    break;
                case ChartTitleAlignment.TopRightMargin:
                    bottom = wtefr - iOffsetRight + m_title.m_offset.m_iX -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + dSize + m_title.m_offset.m_iY +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    resLocInfo.alignmentHoriz = Alignment.Near;
                    break;
                case ChartTitleAlignment.BottomRightMargin:
                    bottom = wtefr - iOffsetRight + m_title.m_offset.m_iX -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    resLocInfo.alignmentHoriz = Alignment.Near;
                    break;
                case ChartTitleAlignment.TopRight:
                    bottom = wtefr + m_title.m_offset.m_iX -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + dSize + m_title.m_offset.m_iY +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    resLocInfo.alignmentHoriz = Alignment.Near;
                    break;
                case ChartTitleAlignment.BottomRight:
                    bottom = wtefr + m_title.m_offset.m_iX -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    resLocInfo.alignmentHoriz = Alignment.Near;
                    break;
                case ChartTitleAlignment.LeftCenter:
                    bottom = m_title.m_offset.m_iX +
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY;
                    resLocInfo.alignmentHoriz = Alignment.Far;
                    break;
                case ChartTitleAlignment.RightCenter:
                    bottom = wtefr + m_title.m_offset.m_iX -
                                (borderStyle == BorderType.Outer ? dSize : 0);
                    top = top + m_title.m_offset.m_iY;
                    resLocInfo.alignmentHoriz = Alignment.Near;
                    break;
            }

            // Clamps the centre Y into the range from half the title height to `wtefq` less that
            // half. For example, with `wtefq` 300 and a half height of 12.5, 5 becomes 12.5 and
            // 295 becomes 287.5. When `wtefq` is smaller than the title height, the second check
            // wins.
            if (top < halfTitleHeight)
                top = halfTitleHeight;
            if (wtefq - halfTitleHeight < top)
                top = wtefq - halfTitleHeight;


            // Both coordinates are cut to whole pixels, toward zero.
            resLocInfo.relativePosition.X = (int)bottom;
            resLocInfo.relativePosition.Y = (int)top;

            if (m_title.m_bCutOnEdges)
            {
                // For cut-on-edges titles, the point and both alignments are replaced with those
                // from `_CalcTitleLocationForCutOnEdges`, which gets the alignments by reference.
                PointFloat pnt = _CalcTitleLocationForCutOnEdges(m_title,
                    ref resLocInfo.alignmentVert, ref resLocInfo.alignmentHoriz);
                resLocInfo.relativePosition.X = pnt.X;
                resLocInfo.relativePosition.Y = pnt.Y;
            }

            // A title moved by the mouse stands where the drag put it (as 010 places a moved title freely): its place at
            // the drag start plus the mouse's movement from the press.
            if (m_title.m_bMovedByMouse)
            {
                // Applied last, so a drag overrides every placement above, including the clamping.
                resLocInfo.relativePosition.X = (float)m_title.m_ptDragStart.X + m_title.m_iMouseXChange;
                resLocInfo.relativePosition.Y = (float)m_title.m_ptDragStart.Y + m_title.m_iMouseYChange;
            }

            return resLocInfo;
        }
        /// <summary>
        /// Maps a horizontal and a vertical alignment to fractions of the text box: `Near` gives 1,
        /// `Far` gives 0, and any other value gives 0.5. For example, `Near` with `Center` returns
        /// (1, 0.5).
        /// </summary>
        private PointFloat _CalcTitleTextAlignment(Alignment enumAlignHoriz, Alignment enumAlignVert)
        {
            PointFloat pnt = new PointFloat();
            if (enumAlignHoriz == Alignment.Near)
                pnt.X = 1f;
            else if (enumAlignHoriz == Alignment.Far)
                pnt.X = 0;
            else
                pnt.X = 0.5f;

            if (enumAlignVert == Alignment.Near)
                pnt.Y = 1f;
            else if (enumAlignVert == Alignment.Far)
                pnt.Y = 0f;
            else
                pnt.Y = 0.5f;

            return pnt;
        }
        #endregion
        #endregion


    }
    
}
