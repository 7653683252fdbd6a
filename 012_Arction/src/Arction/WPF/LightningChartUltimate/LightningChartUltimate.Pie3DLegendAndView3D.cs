/*
 * Measures and draws the legend box of the 3D pie view, and renders the 3D view through a fixed
 * sequence of render-state changes and drawing calls. DrawPie3DLegendBox turns the measured title
 * widths and the chosen layout into a grid of rows and columns, draws the box frame, then places
 * each slice shown in the legend and passes it to DrawPie3DLegendBoxItem. That method stores
 * checkbox and text rectangles on the slice and appends its text to a shared list, which the
 * caller sends to m_rd.QJ in one batch. Render3DView prepares an effect when surface or waterfall
 * series exist, re-sorts the walls only while the view's sorting flag is set, and wraps its middle
 * drawing steps, DrawRectangles3D among them, in six clip planes when clipping is on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
using SharpDX;
using SharpDX.Direct3D9;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
        #region private methods

        /// <summary>
        /// Measures box size and draws legend box item.
        /// </summary>
        private void DrawPie3DLegendBox()
        {
            // Nothing is drawn when there is no renderer or the legend box is missing or hidden;
            // this return comes before DG(false), so this path has nothing to restore.
            if (m_rd == null || m_viewPie3D.m_legendBox3DPie == null || !m_viewPie3D.m_legendBox3DPie.m_bVisible)
            {
                return;
            }

            // DG is called with false here and with true at the very end, so every drawing call in
            // between runs under that setting.
            m_rd.DG(false);
            // The min column width and min row height stay 0, so they only act as lower bounds for
            // the measured sizes below.
            int minColumnWidth = 0;
            int minRowHeight = 0;
            int boxX = 0;
            int boxY = 0;
            int boxWidth = 0;
            int boxHeight = 0;
            int rowCount = 1;
            int rowHeight = 0;
            int columnCount = 1;
            int columnWidth = 0;
            LegendBoxPie3D legendBox3DPie = m_viewPie3D.m_legendBox3DPie;

            // Owner links are set lazily, only when either A or B is still null, before the box
            // reads its settings.
            if (legendBox3DPie.A == null || legendBox3DPie.B == null)
                legendBox3DPie.SetSubNodeOwners(m_viewPie3D);

            // The whole measure-and-draw pass runs once for each entry in m_listPieItems; with an
            // empty list the loop body never runs and only the closing SG and DG calls happen.
            for (int pieCount = m_viewPie3D.m_listPieItems.Count, pieIndex = 0; pieIndex < pieCount; pieIndex++)
            {
                int margin = 4;
                rowCount = 1;
                // Rows are at least 20 pixels tall (a 16-pixel item plus the 4-pixel margin), and
                // the measured text height below can make them taller.
                rowHeight = Math.Max(16 + margin, minRowHeight);
                columnCount = 1;
                columnWidth = minColumnWidth;
                int textGap = 2;
                // The font object is created on demand through VLD whenever it is still null, and
                // this check is repeated before every later use of the font.
                if (legendBox3DPie.m_fontSeriesTitle.m_fontWinforms == null)
                    legendBox3DPie.m_fontSeriesTitle.VLD();

                // Text height comes from the height of the rectangle FJ returns for a fixed sample
                // string, so every row uses one height whatever the title text is.
                int textHeight = m_rd.FJ(A.DK.B(24296), legendBox3DPie.m_fontSeriesTitle.m_fontWinforms).Height;
                rowHeight = ((rowHeight >= textHeight) ? rowHeight : textHeight);
                // Each item reserves 44 pixels in front of its text (16 + 16 + 10 + the 2-pixel
                // gap). Hiding checkboxes drops one 16, leaving 28.
                int itemExtraWidth = 16 + 16 + 10 + textGap;
                if (!legendBox3DPie.m_bShowCheckboxes)
                {
                    itemExtraWidth -= 16;
                }

                int maxTextWidth = minColumnWidth;
                int minItemWidth = minColumnWidth;
                int visibleCount;
                // Horizontal layouts lay items out in a single row of equal columns, each as wide
                // as the widest title plus the extra item width.
                if (legendBox3DPie.m_layout == LegendBoxLayout.Horizontal || legendBox3DPie.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    visibleCount = 0;
                    // Only slices flagged m_bShowInLegendBox are counted and measured. Hidden
                    // slices take no space in either layout.
                    foreach (PieSlice pieItem in m_viewPie3D.m_listPieItems)
                    {

                        SeriesTitle3DBase title = pieItem.m_title;
                        if (pieItem.m_bShowInLegendBox)
                        {
                            visibleCount++;
                            if (legendBox3DPie.m_fontSeriesTitle.m_fontWinforms == null)
                                legendBox3DPie.m_fontSeriesTitle.VLD();

                            Rectangle rectangle = m_rd.FJ(title.m_strTitleText, legendBox3DPie.m_fontSeriesTitle.m_fontWinforms);
                            if (rectangle.Width + itemExtraWidth > maxTextWidth)
                            {
                                maxTextWidth = rectangle.Width + itemExtraWidth;
                            }
                        }
                    }
                    columnWidth = maxTextWidth;
                    columnCount = visibleCount;
                    rowCount = 1;
                    // Wrapping into several rows happens only for HorizontalRowSpan and only when
                    // the total width exceeds SZ. Example: columnWidth 100, 7 items, SZ 250 gives
                    // 700 > 250, rowCount = ceil(2.8) = 3, columnCount = floor(7/3) = 2, then rows
                    // grow to 4 so that 2 × 4 ≥ 7.
                    if (columnWidth * visibleCount > SZ && legendBox3DPie.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        rowCount = (int)Math.Ceiling((float)columnWidth * (float)visibleCount / (float)SZ);
                        // Capping rows at the item count keeps at least one item per row, so the
                        // floor below is never 0 when items exist.
                        if (rowCount > visibleCount)
                        {
                            rowCount = visibleCount;
                        }

                        columnCount = (int)Math.Floor((float)visibleCount / (float)rowCount);
                        // The guard keeps the while loop from spinning forever when columnCount is
                        // 0.
                        if (columnCount > 0)
                        {
                            while (columnCount * rowCount < visibleCount)
                            {
                                rowCount++;
                            }
                        }
                    }
                }
                else if (legendBox3DPie.m_layout == LegendBoxLayout.Vertical || legendBox3DPie.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    int totalHeight = 0;
                    foreach (PieSlice pieItem2 in m_viewPie3D.m_listPieItems)
                    {
                        SeriesTitle3DBase title2 = pieItem2.m_title;
                        if (pieItem2.m_bShowInLegendBox)
                        {
                            if (legendBox3DPie.m_fontSeriesTitle.m_fontWinforms == null)
                                legendBox3DPie.m_fontSeriesTitle.VLD();

                            Rectangle rectangle2 = m_rd.FJ(title2.m_strTitleText, legendBox3DPie.m_fontSeriesTitle.m_fontWinforms);
                            totalHeight += rowHeight;
                            if (rectangle2.Width > maxTextWidth)
                            {
                                maxTextWidth = rectangle2.Width;
                            }
                        }
                    }
                    int columnHeight = totalHeight;
                    // The column width adds the extra item width once, after the widest title has
                    // been found, unlike the horizontal branch, which adds it per title.
                    columnWidth = Math.Max(maxTextWidth + itemExtraWidth, minItemWidth);
                    rowCount = (int)((float)columnHeight / (float)rowHeight);
                    // Spanning into extra columns happens only for VerticalColumnSpan when the
                    // stacked height exceeds RZ. Example: 10 items of height 20 give 200; with RZ
                    // 90, columnCount = ceil(200/90) = 3 and rowCount = (int)(200/3/20) = 3.
                    // Columns then grow to 4 so that 4 × 3 ≥ 10.
                    if (columnHeight > RZ && legendBox3DPie.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        columnCount = (int)Math.Ceiling((float)columnHeight / (float)RZ);
                        rowCount = (int)((float)columnHeight / (float)columnCount / (float)rowHeight);
                        // rowCount can be 0 when 200/columnCount is smaller than one row. The
                        // guard stops the loop from running forever, and no items are drawn in
                        // that case.
                        if (rowCount > 0)
                        {
                            while (columnCount * rowCount < columnHeight / rowHeight)
                            {
                                columnCount++;
                            }
                        }
                    }
                }
                // Box size is the grid plus a 4-pixel margin on each side. Example: 2 rows of 20
                // and 3 columns of 80 give a 248 × 48 box.
                boxHeight = rowCount * rowHeight + 2 * margin;
                boxWidth = columnCount * columnWidth + 2 * margin;
                // UXC turns the configured position, offset, border width, shadow and box size
                // into the box origin.
                PointInt pointInt = UXC(legendBox3DPie.m_position, legendBox3DPie.m_offset.m_iX, legendBox3DPie.m_offset.m_iY, legendBox3DPie.m_iBorderWidth, legendBox3DPie.m_shadow, boxWidth, boxHeight);
                // When HB is set, the origin instead comes from the box's own T, V, U and AB
                // values, and a Drag mouse state also increments QZ.
                if (legendBox3DPie.HB)
                {
                    pointInt = new PointInt(legendBox3DPie.T + legendBox3DPie.V, legendBox3DPie.U + legendBox3DPie.AB);
                    if (legendBox3DPie.K == MouseItemBase.ObjectMouseState.Drag)
                    {
                        QZ++;
                    }
                }

                boxX = pointInt.X;
                boxY = pointInt.Y;
                // The fill colors are saved because the highlight below writes straight into the
                // shared fill object. They are put back right after the frame is drawn, so the
                // change does not build up across redraws.
                Color color = legendBox3DPie.m_fill.m_color;
                Color colorGradient = legendBox3DPie.m_fill.m_colorGradient;
                // Any mouse state other than the zero value changes the fill. Blink mixes the
                // color 50% toward BZ and increments QZ, while Simple passes both fill colors
                // through ChartTools.G.
                if (legendBox3DPie.K != 0)
                {
                    if (legendBox3DPie.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        QZ++;
                        legendBox3DPie.m_fill.m_color = ChartTools.CalcGradient(legendBox3DPie.m_fill.m_color, BZ, 50.0);
                    }
                    else if (legendBox3DPie.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        legendBox3DPie.m_fill.m_color = ChartTools.G(legendBox3DPie.m_fill.m_color);
                        legendBox3DPie.m_fill.m_colorGradient = ChartTools.G(legendBox3DPie.m_fill.m_colorGradient);
                    }
                }

                // VXC draws the frame using the possibly highlighted fill and receives the border
                // rectangle by ref in m_borderRect. TQB is then given the same box bounds.
                VXC(boxX, boxY, boxWidth, boxHeight, margin, ref legendBox3DPie.m_borderRect, legendBox3DPie.m_shadow, legendBox3DPie.m_iBorderWidth, legendBox3DPie.m_colorBorder, legendBox3DPie.m_fill);
                legendBox3DPie.TQB(boxX, boxY, boxWidth, boxHeight);
                legendBox3DPie.m_fill.m_color = color;
                legendBox3DPie.m_fill.m_colorGradient = colorGradient;
                // SG gets the box rectangle for all item drawing and is reset to Rectangle.Empty
                // once the outer loop ends.
                m_rd.SG(new Rectangle(boxX, boxY, boxWidth, boxHeight));
                int itemIndex = 0;
                // titleList is filled only so that its Count bounds the drawing loops.
                // visibleSlices keeps the same order, so itemIndex picks the matching slice.
                List<A.FH> titleList = new List<A.FH>();
                List<PieSlice> visibleSlices = new List<PieSlice>();
                int drawnCount = 0;
                foreach (PieSlice pieItem3 in m_viewPie3D.m_listPieItems)
                {
                    SeriesTitle3DBase title3 = pieItem3.m_title;
                    if (pieItem3.m_bShowInLegendBox)
                    {
                        titleList.Add(new A.FH(title3.m_strTitleText, Rectangle.Empty));
                        visibleSlices.Add(pieItem3);
                    }
                }

                List<A.HH> texts = new List<A.HH>();
                if (legendBox3DPie.m_layout == LegendBoxLayout.Horizontal || legendBox3DPie.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Horizontal layouts fill row by row. The break leaves only the inner loop,
                    // but every later row breaks at once as well, because drawnCount has already
                    // reached the count.
                    for (int row = 0; row < rowCount; row++)
                    {
                        for (int column = 0; column < columnCount; column++)
                        {
                            if (drawnCount >= titleList.Count)
                            {
                                break;
                            }

                            // Titles use the box-wide color unless m_bUseSeriesTitlesColors is
                            // set, in which case each slice's own title color is used.
                            Color titleColor = legendBox3DPie.m_colorSeriesTitle;
                            if (legendBox3DPie.m_bUseSeriesTitlesColors)
                            {
                                titleColor = visibleSlices[itemIndex].m_title.m_color;
                            }

                            // Text starts past the margin, the earlier columns and the reserved
                            // item width. Example: boxX 0, column 0 and width 44 give textX = 4 +
                            // 0 + 44 + 2 = 50. The text is centered vertically in its row using
                            // the shared text height.
                            int textX = margin + column * columnWidth + itemExtraWidth + textGap + boxX;
                            int textY = margin + row * rowHeight + boxY + rowHeight / 2 - textHeight / 2;
                            if (legendBox3DPie.m_fontSeriesTitle.m_fontWinforms == null)
                                legendBox3DPie.m_fontSeriesTitle.VLD();
                            // The item anchor is textX − 15, here 35, at the row's vertical
                            // center. DrawPie3DLegendBoxItem places the checkbox and icon relative
                            // to this anchor and appends the text to texts.
                            DrawPie3DLegendBoxItem(visibleSlices[itemIndex], textX - 8 - 5 - textGap, margin + row * rowHeight + rowHeight / 2 + boxY, 16, 16, legendBox3DPie.m_fontSeriesTitle.m_fontWinforms, textX, textY, titleColor, ref texts);

                            itemIndex++;
                            drawnCount++;
                        }
                    }

                    // All titles collected for this pass are drawn together in one QJ call.
                    m_rd.QJ(texts);
                }
                else if (legendBox3DPie.m_layout == LegendBoxLayout.Vertical || legendBox3DPie.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    // Vertical layouts fill column by column, so items run top to bottom before
                    // moving to the next column.
                    for (int column = 0; column < columnCount; column++)
                    {
                        for (int row = 0; row < rowCount; row++)
                        {
                            if (drawnCount >= titleList.Count)
                            {
                                break;
                            }

                            Color titleColor = legendBox3DPie.m_colorSeriesTitle;
                            if (legendBox3DPie.m_bUseSeriesTitlesColors)
                            {
                                titleColor = visibleSlices[itemIndex].m_title.m_color;
                            }

                            int textX = margin + column * columnWidth + itemExtraWidth + textGap + boxX;
                            int textY = margin + row * rowHeight + boxY + rowHeight / 2 - textHeight / 2;
                            if (legendBox3DPie.m_fontSeriesTitle.m_fontWinforms == null)
                                legendBox3DPie.m_fontSeriesTitle.VLD();
                            // The anchor here subtracts the text gap twice, so in vertical layouts
                            // the item sits 2 pixels further left than in horizontal ones.
                            DrawPie3DLegendBoxItem(visibleSlices[itemIndex], textX - 8 - 5 - textGap * 2, margin + row * rowHeight + rowHeight / 2 + boxY, 16, 16, legendBox3DPie.m_fontSeriesTitle.m_fontWinforms, textX, textY, titleColor, ref texts);

                            itemIndex++;
                            drawnCount++;
                        }
                    }

                    m_rd.QJ(texts);
                }
            }

            m_rd.SG(Rectangle.Empty);
            m_rd.DG(true);
        }

        /// <summary>
        /// Draws legend box item.
        /// </summary>
        /// <param name="refPieSlice">Pie slice reference.</param>
        /// <param name="iCheckBoxPosX">Checkbox position.</param>
        /// <param name="iCheckBoxPosY">Checkbox position.</param>
        /// <param name="iCheckBoxW">Checkbox width.</param>
        /// <param name="iCheckBoxH">Checkbox height.</param>
        /// <param name="font">Text font.</param>
        /// <param name="iTextPosX">Text position X.</param>
        /// <param name="iTextPosY">Text position Y.</param>
        /// <param name="color">Text color.</param>
        /// <param name="lstTexts">Texts.</param>
        private void DrawPie3DLegendBoxItem(PieSlice refPieSlice, int iCheckBoxPosX, int iCheckBoxPosY, int iCheckBoxW, int iCheckBoxH, System.Drawing.Font font, int iTextPosX, int iTextPosY, Color color, ref List<A.HH> lstTexts)
        {
            // The checkbox is placed one and a half widths left of the anchor and centered on it
            // vertically. Example: anchor (35, y) with 16 × 16 gives a box from x 11 to 27. Its
            // rectangle is stored in VE.A, and it is drawn with the slice's m_bExplode state.
            if (m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes)
            {
                refPieSlice.VE.A = new Rectangle(iCheckBoxPosX - iCheckBoxW * 3 / 2, iCheckBoxPosY - iCheckBoxH / 2, iCheckBoxW, iCheckBoxH);
                m_rd.UJ(iCheckBoxPosX - iCheckBoxW * 3 / 2, iCheckBoxPosY - iCheckBoxH / 2, iCheckBoxW, 2, refPieSlice.m_bExplode, m_viewPie3D.m_legendBox3DPie.m_colorCheckBox, m_viewPie3D.m_legendBox3DPie.m_colorCheckMark);
            }

            // CH is built only while it is null and icons are shown, at a point 4 pixels right of
            // the anchor. Later calls reuse the same object.
            if (refPieSlice.CH == null && m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
            {
                refPieSlice.CH = m_rd.FI(new PointFloat(0.5f, 0.5f), new PointFloat(iCheckBoxPosX + 4, iCheckBoxPosY), iCheckBoxW, iCheckBoxH, 0f, refPieSlice.m_colorPie, refPieSlice.m_colorPie);
            }

            // With icons hidden, the text moves left by one item width to close the gap the icon
            // would have used.
            if (!m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
            {
                iTextPosX -= iCheckBoxW;
            }

            m_rd.WI(refPieSlice.CH);
            RectangleF frameBoundsInvalid = RectangleF.Empty;
            // The highlight title color is used when the slice is under the mouse and the box has
            // highlighting enabled, or whenever the slice's SE flag is set.
            if ((refPieSlice.K == MouseItemBase.ObjectMouseState.IdleMouseOver && m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle) || refPieSlice.SE)
            {
                color = m_viewPie3D.m_legendBox3DPie.m_colorHighlightSeriesTitle;
            }

            // The text is only queued here. The caller draws the whole list afterwards.
            lstTexts.Add(new A.HH(refPieSlice.m_title, refPieSlice.m_title, refPieSlice.m_title.m_strTitleText, new PointFloat(iTextPosX, iTextPosY), font, color, Alignment.Far, Alignment.Far, 0.0, ref frameBoundsInvalid));

            // The text rectangle is measured only while VE.B is empty, so its size is kept from
            // the first measurement. Its X and Y are refreshed on every call.
            if (refPieSlice.VE.B == RectangleF.Empty)
            {
                refPieSlice.VE.B = m_rd.FJ(refPieSlice.m_title.m_strTitleText, font);
            }

            refPieSlice.VE.B.X = iTextPosX;
            refPieSlice.VE.B.Y = iTextPosY;
        }

        /// <summary>
        /// Draws 3D charts.
        /// </summary>
        private void Render3DView()
        {
            // Rendering needs both the renderer and the 3D view, and returns before touching any
            // device state otherwise.
            if (m_rd == null || m_view3D == null)
            {
                return;
            }

            if (m_view3D.A == null || m_view3D.B == null)
                m_view3D.SetSubNodeOwners(this);

            // EYC runs with the depth buffer off and Gouraud shading on. The depth buffer is
            // turned back on before anything else is drawn.
            m_rd.TD.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            m_rd.TD.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
            EYC();
            m_rd.TD.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
            m_rd.GG(m_view3D.m_ambientColor, m_view3D.m_bUseFlatShading);
            // The renderer's ME takes the camera's SV matrix, the same value later passed to the
            // effect.
            m_rd.ME = m_view3D.m_camera.SV;
            m_rd.DG(true);
            // The effect is prepared only when at least one surface grid, surface mesh or
            // waterfall series exists.
            bool isDepthClippingRequired = m_view3D.SurfaceGridSeries3D.Count > 0 || m_view3D.SurfaceMeshSeries3D.Count > 0 || m_view3D.WaterfallSeries3D.Count > 0;
            var allSurfaceSeries = m_view3D.GetAll3DSurfaceSeries();

            int iMaxSingleSeries_PaletteSegments = 0;
            // The effect is sized for the series whose palette has the most segments, one more
            // than its step count. Example: palettes with 2 and 4 steps give 5.
            foreach (var surfaceSeries in allSurfaceSeries)
            {
                int paletteSegmentCount = surfaceSeries.m_palette.m_listSteps.Count + 1;
                if (paletteSegmentCount > iMaxSingleSeries_PaletteSegments)
                    iMaxSingleSeries_PaletteSegments = paletteSegmentCount;
            }

            int iDirectionalLightCount = 0;
            int iPointLightCount = 0;
            // Only enabled lights are counted, split into directional and point lights. Other
            // light types are not counted.
            foreach (Light3D light in m_view3D.m_listLights)
            {
                if (light.m_bEnabled)
                {
                    if (light.A == null || light.B == null)
                        light.SetSubNodeOwners(m_view3D);

                    if (light.m_type == LightType.DirectionOfLight)
                    {
                        iDirectionalLightCount++;
                    }
                    else if (light.m_type == LightType.PointOfLight)
                    {
                        iPointLightCount++;
                    }
                }
            }

            // JY holds the clip flag for this frame and is used both in the effect and to turn the
            // clip planes on and off.
            JY = m_view3D.m_bClipDrawingOnAxesRange;
            // With auto-fit on, all three primary axes take the range returned by GetAutoFitRange
            // before anything is drawn. This happens only when that call returns true.
            if (m_view3D.m_zoomPanOptions.m_bAutoFit && m_view3D.m_zoomPanOptions.GetAutoFitRange(out var ptAutoFitMin, out var ptAutoFitMax))
            {
                m_view3D.XAxisPrimary3D.SetRange(ptAutoFitMin.X, ptAutoFitMax.X);
                m_view3D.YAxisPrimary3D.SetRange(ptAutoFitMin.Y, ptAutoFitMax.Y);
                m_view3D.ZAxisPrimary3D.SetRange(ptAutoFitMin.Z, ptAutoFitMax.Z);
            }

            if (isDepthClippingRequired)
            {
                // Per-pixel lighting picks effect variant F, otherwise E. Both variants get the
                // palette and light counts.
                if (m_view3D.m_bUsePerPixelLighting)
                {
                    m_rd.HC = m_rd.CG(A.JJ.h.F, iMaxSingleSeries_PaletteSegments, iDirectionalLightCount, iPointLightCount);
                }
                else
                {
                    m_rd.HC = m_rd.CG(A.JJ.h.E, iMaxSingleSeries_PaletteSegments, iDirectionalLightCount, iPointLightCount);
                }

                // The effect parameters are set only when CG returned an effect. They are the
                // camera's SV and QV, a zero, the negated half-dimensions of the view box on each
                // axis, and the clip flag as 1 or 0. CommitChanges pushes these values before RTC
                // runs.
                if (m_rd.HC != null)
                {
                    m_rd.HC.Technique = (A.DK.B(24856));
                    m_rd.HC.SetValue((A.DK.B(24879)), m_view3D.m_camera.SV);
                    m_rd.HC.SetValue((A.DK.B(24918)), m_view3D.m_camera.QV);
                    m_rd.HC.SetValue((A.DK.B(21400)), 0);
                    m_rd.HC.SetValue((A.DK.B(24941)), -m_view3D.m_dimensions.m_fX / 2f);
                    m_rd.HC.SetValue((A.DK.B(18950)), -m_view3D.m_dimensions.m_fY / 2f);
                    m_rd.HC.SetValue((A.DK.B(24950)), -m_view3D.m_dimensions.m_fZ / 2f);
                    m_rd.HC.SetValue((A.DK.B(24959)), JY ? 1 : 0);
                    m_rd.HC.CommitChanges();
                    RTC(m_view3D);
                }
            }
            // YTC returns a list that is drawn last, after the series texts.
            YTC(out var drawablesOverTwoDimensionsInScene);
            // Sorting work runs only while m_bSortingDirty is set and clears the flag at the end,
            // so it is skipped on frames where nothing has marked it dirty.
            if (m_view3D.m_bSortingDirty)
            {
                // The closest squared distance from the camera position QV to any point returned
                // by TTC is recorded on the view and later passed to KUC. Squared distances avoid
                // square roots and keep the same order.
                m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;
                float distanceSq = float.MaxValue;
                var boundingBoxPoints = TTC();
                int pointCount = boundingBoxPoints.Length;

                for (int i = 0; i < pointCount; i++)
                {
                    distanceSq = (float)Vector3.DistanceSquared(boundingBoxPoints[i], m_view3D.m_camera.QV);
                    if (distanceSq < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                    {
                        m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = distanceSq;
                    }
                }

                // Visible walls are gathered in a fixed order: back, front, bottom, top, left,
                // right. Before a wall is added, its owners are linked if needed, and EPB runs
                // when its SD flag is set.
                List<WallBase> walls = new List<WallBase>();
                if (m_view3D.m_wallBack != null && m_view3D.m_wallBack.m_bVisible)
                {
                    if (m_view3D.m_wallBack.A == null || m_view3D.m_wallBack.B == null)
                        m_view3D.m_wallBack.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallBack);
                    if (m_view3D.m_wallBack.SD)
                    {
                        m_view3D.m_wallBack.EPB();
                    }
                }

                if (m_view3D.m_wallFront != null && m_view3D.m_wallFront.m_bVisible)
                {
                    if (m_view3D.m_wallFront.A == null || m_view3D.m_wallFront.B == null)
                        m_view3D.m_wallFront.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallFront);
                    if (m_view3D.m_wallFront.SD)
                    {
                        m_view3D.m_wallFront.EPB();
                    }
                }

                if (m_view3D.m_wallBottom != null && m_view3D.m_wallBottom.m_bVisible)
                {
                    if (m_view3D.m_wallBottom.A == null || m_view3D.m_wallBottom.B == null)
                        m_view3D.m_wallBottom.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallBottom);
                    if (m_view3D.m_wallBottom.SD)
                    {
                        m_view3D.m_wallBottom.EPB();
                    }
                }

                if (m_view3D.m_wallTop != null && m_view3D.m_wallTop.m_bVisible)
                {
                    if (m_view3D.m_wallTop.A == null || m_view3D.m_wallTop.B == null)
                        m_view3D.m_wallTop.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallTop);
                    if (m_view3D.m_wallTop.SD)
                    {
                        m_view3D.m_wallTop.EPB();
                    }
                }

                if (m_view3D.m_wallLeft != null && m_view3D.m_wallLeft.m_bVisible)
                {

                    if (m_view3D.m_wallLeft.A == null || m_view3D.m_wallLeft.B == null)
                        m_view3D.m_wallLeft.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallLeft);
                    if (m_view3D.m_wallLeft.SD)
                    {
                        m_view3D.m_wallLeft.EPB();
                    }
                }

                if (m_view3D.m_wallRight != null && m_view3D.m_wallRight.m_bVisible)
                {
                    if (m_view3D.m_wallRight.A == null || m_view3D.m_wallRight.B == null)
                        m_view3D.m_wallRight.SetSubNodeOwners(m_view3D);

                    walls.Add(m_view3D.m_wallRight);
                    if (m_view3D.m_wallRight.SD)
                    {
                        m_view3D.m_wallRight.EPB();
                    }
                }

                // KUC receives the walls and the closest series distance, and its result is stored
                // in the view's IJ.
                m_view3D.IJ = KUC(walls, m_view3D.m_fSeriesBoundingBoxClosestDistanceSq);
                m_view3D.m_bSortingDirty = false;
            }

            // WTC is called with false before the clipped drawing steps and with true after
            // clipping is turned off.
            WTC(false);
            if (JY)
            {
                // In Direct3D 9 a point is kept when a·x + b·y + c·z + d ≥ 0. Each pair of planes
                // therefore keeps −X/2 ≤ x ≤ X/2, and likewise for z and y, which is the view's
                // dimension box centered on the origin.
                m_rd.TD.SetClipPlane(0, new Vector4(-1f, 0f, 0f, m_view3D.m_dimensions.m_fX / 2f));
                m_rd.TD.SetClipPlane(1, new Vector4(1f, 0f, 0f, m_view3D.m_dimensions.m_fX / 2f));
                m_rd.TD.SetClipPlane(2, new Vector4(0f, 0f, -1f, m_view3D.m_dimensions.m_fZ / 2f));
                m_rd.TD.SetClipPlane(3, new Vector4(0f, 0f, 1f, m_view3D.m_dimensions.m_fZ / 2f));
                m_rd.TD.SetClipPlane(4, new Vector4(0f, -1f, 0f, m_view3D.m_dimensions.m_fY / 2f));
                m_rd.TD.SetClipPlane(5, new Vector4(0f, 1f, 0f, m_view3D.m_dimensions.m_fY / 2f));
                // The mask sets bits 0 to 5 (value 63), turning on all six planes defined above.
                int clipPlaneMask = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5);
                m_rd.TD.SetRenderState(RenderState.ClipPlaneEnable, clipPlaneMask);
            }

            UUC();
            var seriesTexts = new List<A.HH>();
            // PUC returns the series texts through its out parameter; the list created above is
            // replaced.
            PUC(out seriesTexts);
            DrawRectangles3D();
            OTC();
            // Clip planes are switched off before texts and overlays are drawn, so those are never
            // cut at the axis box.
            if (JY)
            {
                m_rd.TD.SetRenderState(RenderState.ClipPlaneEnable, 0);
            }

            WTC(true);
            XTC();
            // Series texts and the overlay list from YTC are drawn after all 3D content, and DUC
            // runs last.
            m_rd.QJ(seriesTexts);
            m_rd.QJ(drawablesOverTwoDimensionsInScene);
            DUC();
        }

        /// <summary>
        /// Draws visible 3D rectangles, opaque ones first.
        /// </summary>
        private void DrawRectangles3D()
        {
            // Only visible rectangles are considered. A fill color or image alpha below 255 puts a
            // rectangle in the transparent list, otherwise in the opaque list.
            int visibleCount = 0;
            List<Rectangle3D> listTrans = new List<Rectangle3D>(m_view3D.m_listRectangles.Count);

            List<Rectangle3D> listOpaque = new List<Rectangle3D>(m_view3D.m_listRectangles.Count);

            foreach (Rectangle3D item in m_view3D.m_listRectangles)
            {
                if (item.m_bVisible)
                {

                    if (item.m_rectangleFill.m_color.A < 255 || item.m_rectangleFill.m_btImageAlpha < 255)
                    {
                        listTrans.Add(item);
                    }
                    else
                    {
                        listOpaque.Add(item);
                    }

                    // EPB runs on visible rectangles whose SD flag is set, after their owner links
                    // are set when missing.
                    if (item.SD)
                    {
                        if (item.A == null || item.B == null)
                            item.SetSubNodeOwners(m_view3D);

                        item.EPB();
                    }

                    visibleCount++;
                }
            }

            // With no visible rectangles the method returns before changing any device state, so
            // nothing needs restoring.
            if (visibleCount == 0)
            {
                return;
            }

            // Lights, the camera's OV and RV matrices, specular, ambient, no culling, wrap
            // addressing and linear filtering are all set once for every rectangle. Culling is off
            // so that both faces are drawn.
            m_rd.ZK(m_view3D.m_listLights, m_view3D.m_camera.QV);
            m_rd.TD.SetTransform(TransformState.View, m_view3D.m_camera.OV);
            m_rd.TD.SetTransform(TransformState.Projection, m_view3D.m_camera.RV);
            m_rd.TD.SetRenderState(RenderState.SpecularEnable, true);
            m_rd.TD.SetRenderState(RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());
            m_rd.TD.SetRenderState(RenderState.CullMode, Cull.None);
            m_rd.TD.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
            m_rd.TD.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
            m_rd.TD.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Wrap);
            m_rd.TD.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
            m_rd.TD.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
            m_rd.DG(true);

            // Only the transparent rectangles are ordered, using the QTC comparison. Opaque ones
            // keep their list order because they do not blend.
            listTrans.Sort(QTC);

            //opaque ones must be drawn before transparents
            listOpaque.AddRange(listTrans);

            foreach (Rectangle3D item2 in listOpaque)
            {
                // RBC runs first so that the rectangle's DL matrix is ready to be used as the
                // world transform.
                item2.RBC(m_view3D);
                m_rd.TD.SetTransform(TransformState.World, item2.DL);

                Arction.WPF.LightningChartUltimate.Views.View3D.RectangleFill rectangleFill = item2.m_rectangleFill;
                // An image texture is built through JH when an image exists and either no texture
                // is cached or QH reports the cached one. When no texture results, or the fill
                // does not use an image, texture stage 0 is cleared so that no earlier rectangle's
                // texture is reused.
                if (rectangleFill.m_bUseImage)
                {
                    if (rectangleFill.m_image != null && (rectangleFill.TT == null || m_rd.QH(rectangleFill.TT)))
                    {
                        rectangleFill.TT = m_rd.JH(rectangleFill.m_image, rectangleFill.m_btImageAlpha, false);
                    }

                    if (rectangleFill.TT != null)
                    {
                        m_rd.TD.SetTexture(0, rectangleFill.TT.G);
                    }
                    else
                    {
                        m_rd.TD.SetTexture(0, null);
                    }
                }
                else
                {
                    m_rd.TD.SetTexture(0, null);
                }

                // A highlight material is used only for the rectangle under the mouse (VB.Item)
                // and only when highlighting is enabled. Its ambient, diffuse, power and specular
                // are copied from the fill's material, and its emissive comes from CalcGradient at
                // 50 with BZ for Blink or DefaultColors.I for Simple.
                if (m_view3D.VB.Item == item2 && item2.m_mouseHighlight != MouseOverHighlight.NoHighlight)
                {
                    Material material = rectangleFill.m_material.QE;
                    System.Drawing.Color color = material.Emissive.ToColor();

                    if (item2.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        QZ++;
                        color = BZ;
                    }
                    else if (item2.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        color = DefaultColors.I;
                    }

                    var highlightMaterial = new Material();
                    highlightMaterial.Ambient = material.Ambient;
                    highlightMaterial.Diffuse = material.Diffuse;
                    highlightMaterial.Emissive = new SharpDX.Color4(ChartTools.CalcGradient(highlightMaterial.Emissive.ToColor(), color, 50.0));
                    highlightMaterial.Power = material.Power;
                    highlightMaterial.Specular = material.Specular;
                    m_rd.TD.Material = highlightMaterial;
                }
                else
                {
                    m_rd.TD.Material = rectangleFill.m_material.QE;
                }

                // XI draws the rectangle's FL with the world transform, texture and material set
                // above.
                m_rd.XI(item2.FL);
            }

            // The device is returned to the state that later drawing expects: no texture, identity
            // world matrix, specular off, black ambient, the view's DC material, then AL and
            // counterclockwise culling.
            m_rd.TD.SetTexture(0, null);
            m_rd.TD.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.TD.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.TD.SetRenderState(RenderState.Ambient, System.Drawing.Color.Black.ToArgb());
            m_rd.TD.Material = m_view3D.DC;
            m_rd.AL();
            m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
        }
        #endregion

    }
}
