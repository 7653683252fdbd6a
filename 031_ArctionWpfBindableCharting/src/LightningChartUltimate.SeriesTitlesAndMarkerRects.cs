/*
 * Draws the XY view's series titles, and draws a rotated, bordered rectangle with optional bitmap
 * fill for event markers. DrawRotatedRectBordered_Ex converts its inputs to rendering types and
 * draws the fill and border in one renderer call, then adds a textured pass for bitmap fills,
 * clipping each pass to the view area when asked. DrawSeriesTitles walks every Y axis and the
 * series assigned to it. For each visible series with a visible title, it decides whether the
 * title position comes from alignment, a user lock or the auto label locator, then queues a text
 * item into one of three batches chosen by clipping. Titles left to the auto label locator are
 * handed to it instead of being drawn. The batches are drawn at the end; the renderer m_rd,
 * m_viewXY, its auto label locator and its SeriesTitleDrawItems list are the state shared across
 * all of this.
 */
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.BindableCharting.SeriesXY;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.Titles;

using Arction.RenderingDefinitions;
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.BindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        #region Drawing

        /// <summary>
        /// Used by EventMarkers to Draw Rectangle with Rotation Angle and specified Border.
        /// </summary>
        /// <param name="v2i_rotCenter">Rotation center coordinate</param>
        /// <param name="v2f_position">Rectangle position in 2D chart screen</param>
        /// <param name="sRectSize">Rectangle size</param>
        /// <param name="fill_rectangle">Fill specification</param>
        /// <param name="bRestrictToViewArea">When true the rectangle is restricted inside view area</param>
        /// <param name="angle">Rectangle Rotation Angle</param>
        /// <param name="border_style">Rectangle Border Style</param>
        /// <param name="border_width">Rectangle Border Width</param>
        /// <param name="border_color_rectangle">Rectangle Border Color</param>
        /// <param name="border_color_outline">Rectangle Border Secondary Color</param>
        void DrawRotatedRectBordered_Ex(PointInt v2i_rotCenter,
                                           PointFloat v2f_position,
                                           SizeInt sRectSize,
                                           EventMarkerFill fill_rectangle,
                                           bool bRestrictToViewArea,
                                           double angle,
                                           BorderType border_style,
                                           float border_width,
                                           Color border_color_rectangle,
                                           Color border_color_outline)
        {
            // Without a renderer nothing can be drawn, so the method returns before it reads or
            // changes any clip state.
            if (m_rd == null) return;

            //Don't draw anything when no fill and no border.
            if (fill_rectangle.m_enumStyle == RectFillStyle.None)
            {
                // With no fill, only a border can show. A border style of None, or a width of zero
                // or less, leaves nothing visible, so the call ends here.
                if (border_style == BorderType.None || border_width <= 0) return;
            }

            //Restrict Drawing into viewArea
            RectangleF clip_previus = RectangleF.Empty;
            // The current clip rectangle is saved before it is narrowed to the view area and put
            // back after the draw. Without the restore, every later drawing call would stay
            // clipped to the view area.
            if (bRestrictToViewArea)
            {
                clip_previus = m_rd.GetClipRect();
                m_rd.SetClipRect(m_viewXY.ViewAreaRect);
            }

            // Colours and gradient direction come from the fill. For a None style the main colour
            // becomes transparent and the direction None, so the call below draws only the border.
            Color col1 = fill_rectangle.m_color;
            Color col2 = fill_rectangle.m_colorGradient;
            Direction dir = fill_rectangle.m_enumGradientDirection;
            if (fill_rectangle.m_enumStyle == RectFillStyle.None)
            {
                col1 = Color.Transparent;
                dir = Direction.None;
            }

            // The caller's point and size values are copied into RD types, because the renderer
            // call takes RD.PointFloat and RD.SizeFloat. The integer center and size are cast to
            // float forms in the call itself.
            RD.PointInt v2i_center = new RD.PointInt(v2i_rotCenter.X, v2i_rotCenter.Y);
            RD.SizeInt s_rectSize = new RD.SizeInt(sRectSize.Width, sRectSize.Height);
            RD.PointFloat v2f_pos = new RD.PointFloat(v2f_position.X, v2f_position.Y);

            // Fill and border are drawn together, rotated by angle around the given center. Both
            // border colours are passed on unchanged.
            m_rd.DrawRotatedRectBordered(v2f_pos, (RD.PointFloat)v2i_center, (RD.SizeFloat)s_rectSize, col1, col2, dir, angle, border_style, border_width, border_color_rectangle, border_color_outline);

            // The clip is restored right after the fill pass. The bitmap pass below saves and
            // narrows it again on its own.
            if (bRestrictToViewArea)
                m_rd.SetClipRect(clip_previus);


            //Draw Fill Bitmap if Fill Style is Bitmap
            if (fill_rectangle.m_enumStyle == RectFillStyle.Bitmap)
            {
                // The bitmap is drawn as a second pass over the same rectangle. Just before
                // drawing, the texture is created when its id is negative or the renderer reports
                // it disposed, and the new id is stored back on the fill so later calls reuse it.
                RectangleF clip_texture = RectangleF.Empty;
                if (bRestrictToViewArea)
                {
                    clip_texture = m_rd.GetClipRect();
                    m_rd.SetClipRect(m_viewXY.ViewAreaRect);
                }

                //Texture is created or updated at this point, this needs to work also in designtime, and when chart is not yet initialized.
                if (fill_rectangle.m_bitmapFill.TextureId < 0 || m_rd.IsTextureDisposed(fill_rectangle.m_bitmapFill.TextureId))
                    fill_rectangle.m_bitmapFill.TextureId = m_rd.CreateTexture(fill_rectangle.m_bitmapFill.m_image, fill_rectangle.m_bitmapFill.m_btImageAlpha, false);

                // Only an Inner border passes its width to the texture call. Every other border
                // style passes 0.
                float fBorderWidth = 0;
                if (border_style == BorderType.Inner)
                    fBorderWidth = border_width;

                // The texture uses the same position, center, size and angle as the fill, so the
                // bitmap turns with the rectangle. The call's return value is stored in JU.
                JU = m_rd.DrawRotatedTexturedRect(v2f_pos, new RD.PointFloat(v2i_center.X, v2i_center.Y), new RD.SizeFloat(s_rectSize.Width, s_rectSize.Height),
                    fill_rectangle.m_bitmapFill.TextureId,
                    fill_rectangle.m_bitmapFill.m_enumLayout,
                    fill_rectangle.m_bitmapFill.TextureWidth,
                    fill_rectangle.m_bitmapFill.TextureHeight,
                    fill_rectangle.m_bitmapFill.m_imageTintColor, angle, fBorderWidth);

                // Put back the clip saved for the texture pass.
                if (bRestrictToViewArea)
                    m_rd.SetClipRect(clip_texture);
            }
        }

        /// <summary>
        /// Draw all ViewXY's series titles.
        /// </summary>
        void DrawSeriesTitles()
        {
            // These position and alignment variables are shared by every series in both loops.
            // Each branch below overwrites only the values its positioning mode needs.
            float x, y;
            Alignment EnumVerticalAlignment = Alignment.Center;
            Alignment EnumHorizontalAlignment = Alignment.Center;
            PointFloat v2pos = new PointFloat(0, 0);

            //Titles are collected per clipping: none, view area, stack segment of the series.
            List<BatchTextDrawItem> listBatchDrawItems = new List<BatchTextDrawItem>();
            // Titles are sorted into three lists by clipping: no clip change, the graph area, or
            // the Y stack segment of their own series.
            List<BatchTextDrawItem> listBatchDrawItemsLimitedToViewArea = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listBatchDrawItemsLimitedToStackSegment = new List<BatchTextDrawItem>();
            // coll_batch points at the list the current title goes into. It is reassigned for
            // title-bearing series before use and starts at the unclipped list.
            List<BatchTextDrawItem> coll_batch = listBatchDrawItems;

            // The list of directly drawn title items is rebuilt from empty on each pass. Titles
            // left to the auto label locator are not added to it.
            m_viewXY.SeriesTitleDrawItems.Clear();

            // A null Y axis list is replaced by an empty list, so the loop runs zero times and
            // only the empty final batches are checked.
            IList<AxisY> ilistYAxes = m_viewXY.m_listYAxes;
            if (ilistYAxes == null)
                ilistYAxes = EmptyList<AxisY>.Instance;

            foreach (AxisY axisY in ilistYAxes)
            {
                // Titles are handled axis by axis, so each series is placed within the stack
                // segment of its own Y axis.
                IList<SeriesBaseXY> ilistSeries = m_viewXY.GetSeriesOfAxisY(axisY);

                float stackSegmentTop;
                float stackSegmentHeight;
                // The segment's top and height bound the alignment positions, the conversion of
                // axis values to coordinates, and the clip rectangles used below.
                axisY.GetGraphSegmentTopAndHeight(out stackSegmentTop, out stackSegmentHeight);

                //Loop through Y Axis's series
                foreach (SeriesBaseXY series in ilistSeries)
                {
                    // seriesTitle stays null for series types with no title. That skips the whole
                    // drawing block for the series.
                    BorderedFilledTitle seriesTitle = null;

                    // This flag decides later whether the fill and border of a title not limited
                    // to its stack segment are clipped to the graph area.
                    bool bRestrictViewAreaInc = true;

                    // Visible series are positioned and queued here. Hidden series only have their
                    // title registered with the label locator in the else branch.
                    if (series.m_bVisible)
                    {
                        //Update not yet updated Title colors of series
                        if (!series.AreTitleColorsDefined(m_viewXY))
                            series.UpdateSeriesTitleColors(m_viewXY);

                        //Handle Axes
                        if (!m_viewXY.IsAxisYIndexValidForViewXYView(series)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, LocalizationManager.Get(34930), false);
                        // Both axis indices are checked before any title work. A series with an
                        // invalid X or Y axis index aborts the whole pass with a ChartException.
                        if (!m_viewXY.IsAxisXIndexValidForViewXYView(series)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, LocalizationManager.Get(35055), false);

                        //Get series title based on series type
                        //Some series have no title
                        bool bIsLockable = false;
                        // bIsLockable is set only for PolygonSeries and Band. Their titles skip
                        // the recording of the drawn rectangle and the direct drawing below.
                        LockedSeriesTitlePositionType titleLockType = LockedSeriesTitlePositionType.None;
                        // These five series types each expose a SeriesTitle in m_title, picked by
                        // a type test in the order written.
                        if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                        {
                            SeriesTitle title = null;
                            if (series is PointLineSeriesBase)
                                title = (series as PointLineSeriesBase).m_title;
                            else if (series is BarSeries)
                                title = (series as BarSeries).m_title;
                            else if (series is StockSeries)
                                title = (series as StockSeries).m_title;
                            else if (series is IntensitySeriesBase)
                                title = (series as IntensitySeriesBase).m_title;
                            else if (series is LineCollection)
                                title = (series as LineCollection).m_title;


                            // The stack-segment limit of the series takes precedence over the
                            // title's graph-margin limit when the batch is chosen.
                            if (series.m_bLimitYToStackSegment == true)
                                coll_batch = listBatchDrawItemsLimitedToStackSegment;
                            else if (title.m_bLimitInsideGraphMargins)
                                coll_batch = listBatchDrawItemsLimitedToViewArea;
                            else
                                coll_batch = listBatchDrawItems;

                            // A hidden title is never drawn. With auto-placement on, the shapes of
                            // point-line and line-collection series are still registered with the
                            // locator before the series is skipped.
                            if (!title.m_bVisible)
                            {
                                if (!m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement) continue;
                                if (series is PointLineSeriesBase) m_viewXY.m_autoLabelLocator.AddLabelLockOfShapes(series as PointLineSeriesBase);
                                else if (series is LineCollection) m_viewXY.m_autoLabelLocator.AddLabelLockOfShapes(series as LineCollection);

                                continue;
                            }

                            seriesTitle = title;
                            bRestrictViewAreaInc = title.m_bLimitInsideGraphMargins;

                            //Is position of title locked
                            if (title.PositionLocked == true)
                            {
                                // An explicit lock wins over everything else. With auto-placement
                                // enabled, an auto-placed title is either fixed at its stored auto
                                // position or left for the locator to move. All other cases fall
                                // back to alignment.
                                titleLockType = LockedSeriesTitlePositionType.LockedByUserOrAPIPosition;
                            }
                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                if (title.m_bAutoPlacement == true)
                                {
                                    if (title.m_bLockAutoPosition == true)
                                        titleLockType = LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn;
                                    else
                                        titleLockType = LockedSeriesTitlePositionType.TitleToMove;
                                }
                                else
                                {
                                    titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                                }
                            }
                            else
                            {
                                titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                            }

                            if (titleLockType == LockedSeriesTitlePositionType.PositionedByAlignment)
                            {
                                // With an Outer border the anchor is moved inward by the border
                                // width, so the border stays inside the margins.
                                bool bIsOuter = title.m_border.m_style == BorderType.Outer;
                                float borderW = title.m_border.m_fWidth;
                                bRestrictViewAreaInc = title.m_bLimitInsideGraphMargins;

                                //Get aligment based on title vertical and horizontal aligments:

                                x = 0;
                                y = 0;
                                //Aligment int x coordinate:
                                if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    // Left is anchored one pixel inside the left margin. The
                                    // alignment value is the opposite of the side's name: Left
                                    // maps to Far and Right maps to Near.
                                    x = m_viewXY.m_iMarginLeft + 1;
                                    if (bIsOuter)
                                        x += borderW;
                                    EnumHorizontalAlignment = Alignment.Far;
                                }
                                else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    // The center lies halfway between the margins. For example,
                                    // left margin 50, right margin 30 and KS 800 give x = (50 +
                                    // 800 - 30) / 2 = 410.
                                    x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                    EnumHorizontalAlignment = Alignment.Center;
                                }
                                else
                                {
                                    // Right is anchored one pixel inside the right margin, taken
                                    // from KS.
                                    x = KS - m_viewXY.m_iMarginRight - 1;
                                    if (bIsOuter)
                                        x -= borderW;
                                    EnumHorizontalAlignment = Alignment.Near;
                                }

                                //Aligment int y coordinate:
                                if (title.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    // Top anchors to the segment top, moved by the outer border
                                    // width, with Far alignment.
                                    y = stackSegmentTop;
                                    if (bIsOuter)
                                        y += borderW;
                                    EnumVerticalAlignment = Alignment.Far;
                                }
                                else if (title.m_enumVertAlign == AlignmentVertical.Center)
                                {
                                    // Center uses the segment midpoint. For example, top 100 and
                                    // height 200 give (100 + 100 + 200) / 2 = 200.
                                    if ((series as PolygonSeries == null) || (title.m_enumHorizAlign != AlignmentHorizontal.Center))
                                        y = (stackSegmentTop + stackSegmentTop + stackSegmentHeight) / 2;
                                    EnumVerticalAlignment = Alignment.Center;
                                }
                                else
                                {
                                    // Bottom anchors to the segment bottom, moved back by the
                                    // outer border width, with Near alignment.
                                    y = stackSegmentTop + stackSegmentHeight;
                                    if (bIsOuter)
                                        y -= borderW;
                                    EnumVerticalAlignment = Alignment.Near;
                                }

                                // The user offset is added last, after alignment and border
                                // adjustments.
                                x += title.m_offset.m_iX;
                                y += title.m_offset.m_iY;

                                v2pos = new PointFloat(x, y);
                            }
                        }
                        else if (series is PolygonSeries)
                        {
                            // Polygon titles compute no alignment position here. Their placement
                            // is left to the lock handling and the stored rectangle.
                            bIsLockable = true;
                            titleLockType = LockedSeriesTitlePositionType.None;

                            var titlePolygon = (series as PolygonSeries).m_title;

                            // A hidden polygon title skips the series outright, without
                            // registering anything with the locator.
                            if (!titlePolygon.m_bVisible)
                                continue;

                            seriesTitle = titlePolygon;

                            //Is position of title locked
                            if (titlePolygon.PositionLocked == true)
                            {
                                titleLockType = LockedSeriesTitlePositionType.LockedByUserOrAPIPosition;
                            }
                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                if (titlePolygon.m_bAutoPlacement == true)
                                {
                                    if (titlePolygon.m_bLockAutoPosition == true)
                                        titleLockType = LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn;
                                    else
                                        titleLockType = LockedSeriesTitlePositionType.TitleToMove;
                                }
                                else
                                {
                                    titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                                }
                            }
                            else
                            {
                                titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                            }
                        }
                        else if (series is ConstantLine)
                        {
                            //Handle and Draw Constant Line Title
                            ConstantLine constantLine = series as ConstantLine;
                            // A constant line title follows its line's value vertically instead of
                            // being placed within the segment by alignment.
                            SeriesTitle title = constantLine.m_title;

                            //Title must be set to visible
                            if (!title.m_bVisible)
                                continue;

                            // Batch choice follows the same precedence as for the other series
                            // titles.
                            if (series.m_bLimitYToStackSegment == true)
                                coll_batch = listBatchDrawItemsLimitedToStackSegment;
                            else if (title.m_bLimitInsideGraphMargins)
                                coll_batch = listBatchDrawItemsLimitedToViewArea;
                            else
                                coll_batch = listBatchDrawItems;

                            seriesTitle = title;

                            bRestrictViewAreaInc = title.m_bLimitInsideGraphMargins;

                            //Is position of title locked
                            if (title.PositionLocked == true)
                            {
                                titleLockType = LockedSeriesTitlePositionType.LockedByUserOrAPIPosition;
                            }
                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                if (title.m_bAutoPlacement == true)
                                {
                                    if (title.m_bLockAutoPosition == true)
                                        titleLockType = LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn;
                                    else
                                        titleLockType = LockedSeriesTitlePositionType.TitleToMove;
                                }
                                else
                                {
                                    titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                                }
                            }
                            else
                            {
                                titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                            }

                            if (titleLockType == LockedSeriesTitlePositionType.PositionedByAlignment)
                            {
                                // Horizontal placement repeats the series-title rules: Left maps
                                // to Far and Right to Near, each moved inward by an outer border.
                                if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    x = m_viewXY.m_iMarginLeft + 1;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        x += title.m_border.m_fWidth;
                                    EnumHorizontalAlignment = Alignment.Far;
                                }
                                else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                    EnumHorizontalAlignment = Alignment.Center;
                                }
                                else
                                {
                                    x = KS - m_viewXY.m_iMarginRight - 1;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        x -= title.m_border.m_fWidth;
                                    EnumHorizontalAlignment = Alignment.Near;
                                }

                                // y is the line's value converted to a coordinate within the stack
                                // segment and rounded to an integer.
                                y = MathRoutines.RoundToInt(constantLine.AssignedAxisY.ValueToCoord(constantLine.m_dValue, stackSegmentTop, stackSegmentHeight));

                                // The vertical mapping here is the reverse of the series-title
                                // case: Top gives Near and adds the outer border width, Bottom
                                // gives Far and subtracts it.
                                if (title.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    EnumVerticalAlignment = Alignment.Near;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        y += title.m_border.m_fWidth;
                                }
                                else if (title.m_enumVertAlign == AlignmentVertical.Center)
                                    EnumVerticalAlignment = Alignment.Center;
                                else
                                {
                                    EnumVerticalAlignment = Alignment.Far;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        y -= title.m_border.m_fWidth;
                                }

                                // For a segment-limited line, the title is skipped when y lies
                                // more than half the text height outside the segment. Top 100,
                                // height 200 and text height 20 allow y from 90 to 310.
                                if (constantLine.m_bLimitYToStackSegment)
                                {
                                    // The font and the measured text size are created only when
                                    // missing, and then cached on the title for later passes.
                                    if (seriesTitle.m_font.m_fontWinforms == null)
                                        seriesTitle.m_font.Update();
                                    Font font = seriesTitle.m_font.m_fontWinforms;
                                    if (seriesTitle.m_rectangleFStringSize == RectangleF.Empty)
                                        seriesTitle.m_rectangleFStringSize = TV.Invoke(seriesTitle.m_strTitleText, font);

                                    float halfLetterHeight = seriesTitle.m_rectangleFStringSize.Height / 2;

                                    //Only draw title if constant line is visible.
                                    if ((y < stackSegmentTop - halfLetterHeight) ||
                                        ((stackSegmentTop + stackSegmentHeight + halfLetterHeight) < y))
                                    {
                                        continue;
                                    }
                                }

                                // The offset is applied after the visibility test, so it does not
                                // affect whether the title is skipped.
                                x += title.m_offset.m_iX;
                                y += title.m_offset.m_iY;

                                v2pos = new PointFloat(x, y);
                            }
                        }
                        else if (series is Band)
                        {
                            // Band titles are lockable like polygon titles and get no alignment
                            // position here.
                            bIsLockable = true;

                            SeriesTitle title = (series as Band).m_title;
                            if (!title.m_bVisible)
                                continue;

                            seriesTitle = title;

                            //Is position of title locked
                            if (title.PositionLocked == true)
                            {
                                titleLockType = LockedSeriesTitlePositionType.LockedByUserOrAPIPosition;
                            }
                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                if (title.m_bAutoPlacement == true)
                                {
                                    if (title.m_bLockAutoPosition == true)
                                        titleLockType = LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn;
                                    else
                                        titleLockType = LockedSeriesTitlePositionType.TitleToMove;
                                }
                                else
                                {
                                    titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                                }
                            }
                            else
                            {
                                titleLockType = LockedSeriesTitlePositionType.PositionedByAlignment;
                            }
                        }

                        //Draw series title
                        if (seriesTitle != null)
                        {
                            // A user-locked title is registered as a fixed label with the locator,
                            // together with the shapes of point-line and line-collection series,
                            // so automatic placement can account for them.
                            if (titleLockType == LockedSeriesTitlePositionType.LockedByUserOrAPIPosition && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                m_viewXY.m_autoLabelLocator.AddLabelLockOfUserLabel(seriesTitle);

                                if (series is PointLineSeriesBase) m_viewXY.m_autoLabelLocator.AddLabelLockOfShapes(series as PointLineSeriesBase);
                                else if (series is LineCollection) m_viewXY.m_autoLabelLocator.AddLabelLockOfShapes(series as LineCollection);

                            }

                            //Initialize title font and text size
                            if (seriesTitle.m_font.m_fontWinforms == null)
                                seriesTitle.m_font.Update();
                            // Lazy initialisation as above. The cached size feeds both the batch
                            // item and the on-screen rectangle.
                            Font font = seriesTitle.m_font.m_fontWinforms;
                            if (seriesTitle.m_rectangleFStringSize == RectangleF.Empty)
                                seriesTitle.m_rectangleFStringSize = TV.Invoke(seriesTitle.m_strTitleText, font);

                            // The rectangle from the previous pass is restored first. Lockable
                            // titles, which skip the update below, keep reporting their last drawn
                            // area.
                            if (seriesTitle.m_rectDrawPrevious != Rectangle.Empty)
                                seriesTitle.m_rectDraw = seriesTitle.m_rectDrawPrevious;

                            if (titleLockType == LockedSeriesTitlePositionType.LockedByUserOrAPIPosition)
                            {
                                // For a user lock, the position and both alignments come from
                                // GetVertex2DOfTitleString through the ref parameters.
                                v2pos = GetVertex2DOfTitleString(seriesTitle, ref EnumVerticalAlignment, ref EnumHorizontalAlignment);
                            }
                            else if (titleLockType == LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn)
                            {
                                // A locked auto position is stored in axis values. It is converted
                                // to screen coordinates, truncated to int, and centered on both
                                // axes.
                                v2pos.X = (int)series.AssignedAxisX.ValueToCoord(seriesTitle.AutoPlacementPosition.X, false);
                                v2pos.Y = (int)series.AssignedAxisY.ValueToCoord(seriesTitle.AutoPlacementPosition.Y, stackSegmentTop, stackSegmentHeight);
                                EnumHorizontalAlignment = Alignment.Center;
                                EnumVerticalAlignment = Alignment.Center;
                            }

                            // The batch item is created from the resolved position, font, colour
                            // and angle. The cached text size is passed by reference.
                            BatchTextDrawItem seriesTitleBatchItem = new BatchTextDrawItem(series, seriesTitle,
                                seriesTitle.m_strTitleText,
                                new RD.PointFloat(v2pos.X, v2pos.Y),
                                font,
                                seriesTitle.m_color, EnumHorizontalAlignment, EnumVerticalAlignment, seriesTitle.m_dAngle, ref seriesTitle.m_rectangleFStringSize);

                            // The on-screen rectangle is centered on the title's computed center.
                            // A center of (200, 150) with size 60 by 20 gives (170, 140, 60, 20).
                            PointFloat v2f_titleCenter = GetTitleCenter(seriesTitleBatchItem, TV);

                            RectangleF rectangleDrawnOnScreen = new RectangleF(
                                v2f_titleCenter.X - seriesTitle.m_rectangleFStringSize.Width / 2,
                                v2f_titleCenter.Y - seriesTitle.m_rectangleFStringSize.Height / 2,
                                seriesTitle.m_rectangleFStringSize.Width,
                                seriesTitle.m_rectangleFStringSize.Height);

                            // For non-lockable titles, the drawn rectangle is stored as integers
                            // (fractions truncated), tagged, and kept as the previous rectangle
                            // for the next pass.
                            if (!bIsLockable)
                            {
                                seriesTitle.m_rectDraw = new Rectangle((int)rectangleDrawnOnScreen.Left, (int)rectangleDrawnOnScreen.Top,
                                    (int)rectangleDrawnOnScreen.Width, (int)rectangleDrawnOnScreen.Height);

                                //Set the tag and p-index for this title. 
                                seriesTitle.SetTitleTagAndIndexOfInsertion();

                                //Save this title position for future calls
                                seriesTitle.m_rectDrawPrevious = seriesTitle.m_rectDraw;
                            }

                            //Titles to move will be drawn when AutoLabelLocator is ready
                            if (!bIsLockable && titleLockType != LockedSeriesTitlePositionType.TitleToMove)
                            {
                                // This clip spans the graph area horizontally and only the series'
                                // stack segment vertically.
                                RectangleF rectF_clipGraph = new RectangleF(m_viewXY.GraphAreaRect.X, stackSegmentTop, m_viewXY.GraphAreaRect.Width, stackSegmentHeight);

                                // Segment-limited titles always clip their fill and border to the
                                // segment. Other titles clip to the graph area only when their
                                // graph-margin limit is set.
                                if (series.m_bLimitYToStackSegment)
                                {
                                    DrawFillAndBorder(
                                        rectangleDrawnOnScreen,
                                        new PointFloat(0.5f, 0.5f),
                                        seriesTitle.m_fill,
                                        true,
                                        rectF_clipGraph,
                                        seriesTitle.m_dAngle,
                                        seriesTitle.m_border.m_style,
                                        seriesTitle.m_border.m_fWidth,
                                        seriesTitle.m_border.m_color1,
                                        seriesTitle.m_border.m_color2,
                                        false);
                                }
                                else
                                {
                                    DrawFillAndBorder(
                                        rectangleDrawnOnScreen,
                                        new PointFloat(0.5f, 0.5f),
                                        seriesTitle.m_fill,
                                        bRestrictViewAreaInc,
                                        m_viewXY.GraphAreaRect,
                                        seriesTitle.m_dAngle,
                                        seriesTitle.m_border.m_style,
                                        seriesTitle.m_border.m_fWidth,
                                        seriesTitle.m_border.m_color1,
                                        seriesTitle.m_border.m_color2,
                                        false);
                                }

                                //Highlight Title with LifeLight
                                if (seriesTitle == m_viewXY.m_titleHighlighted.Item)
                                {
                                    // The highlight colour replaces only the text colour of this
                                    // item, and only when mouse highlighting is not None. The fill
                                    // and border above were already drawn with their normal
                                    // colours.
                                    if (seriesTitle.m_mouseHighlight != MouseType.None)
                                    {
                                        seriesTitleBatchItem.m_color = GetMouseHighlightColor(seriesTitle);
                                    }
                                }

                                // Shadow items are queued before the title item, so the text is
                                // drawn over its shadow within the same batch.
                                coll_batch.AddRange(seriesTitle.m_shadow.GetSeriesTitleShadow(seriesTitleBatchItem));
                                coll_batch.Add(seriesTitleBatchItem);
                            }
                            else
                            {
                                // A null item marks the title as not queued. The registration step
                                // at the end of this block then skips it.
                                seriesTitleBatchItem = null;
                            }

                            TitleLabelData ltd = null;
                            // This rectangle, from the stored drawn area, is the size given to
                            // newly created label data.
                            RectangleF titleRect = new RectangleF(seriesTitle.m_rectDraw.Location, seriesTitle.m_rectDraw.Size);

                            // Label data is kept only for titles the locator moves or places at a
                            // locked auto position.
                            if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                            {
                                SeriesTitle title = null;
                                if (series is PointLineSeriesBase)
                                    title = (series as PointLineSeriesBase).m_title;
                                else if (series is BarSeries)
                                    title = (series as BarSeries).m_title;
                                else if (series is StockSeries)
                                    title = (series as StockSeries).m_title;
                                else if (series is IntensitySeriesBase)
                                    title = (series as IntensitySeriesBase).m_title;
                                else if (series is LineCollection)
                                    title = (series as LineCollection).m_title;


                                if (titleLockType == LockedSeriesTitlePositionType.TitleToMove || titleLockType == LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn)
                                {
                                    // Label data is created once, with centered alignment and an
                                    // empty position. On later passes it is updated in place from
                                    // the title's current text, font, colour and angle.
                                    if (title.LabelData == null)
                                    {
                                        title.LabelData = new TitleLabelData(
                                            new BatchTextDrawItem(series, title, title.m_strTitleText,
                                             new RD.PointFloat(),
                                             font,
                                             title.m_color,
                                             Alignment.Center,
                                             Alignment.Center,
                                             title.m_dAngle,
                                             ref titleRect));

                                    }
                                    else
                                    {
                                        //Update existing label data
                                        title.LabelData.m_batchTextDrawItem.m_color = title.m_color;
                                        title.LabelData.m_batchTextDrawItem.m_dAngle = title.m_dAngle;
                                        title.LabelData.m_batchTextDrawItem.m_font = font;
                                        title.LabelData.m_batchTextDrawItem.m_objectRelated = series;
                                        title.LabelData.m_batchTextDrawItem.m_strText = title.m_strTitleText;
                                        title.LabelData.m_batchTextDrawItem.m_titleRelated = title;

                                        // Unless the auto position is locked, the stored desired
                                        // position and rotation are cleared to NaN and null. A
                                        // locked title keeps its stored values.
                                        if (!title.m_bLockAutoPosition)
                                        {
                                            title.LabelData.m_titleDesiredPosition = new PointDouble2D(double.NaN, double.NaN);
                                            title.LabelData.m_desiredRotation = null;
                                        }
                                    }

                                    ltd = title.LabelData;
                                }
                            }
                            else if (series is ConstantLine)
                            {
                                // Constant line titles keep their label data the same way as the
                                // series titles above.
                                SeriesTitle title = (series as ConstantLine).m_title;

                                if (titleLockType == LockedSeriesTitlePositionType.TitleToMove || titleLockType == LockedSeriesTitlePositionType.LockedTitlePlacedWithAutoPlacementBySn)
                                {
                                    if (title.LabelData == null)
                                    {
                                        title.LabelData = new TitleLabelData(
                                            new BatchTextDrawItem(series, title, title.m_strTitleText,
                                             new RD.PointFloat(),
                                             font,
                                             title.m_color,
                                             Alignment.Center,
                                             Alignment.Center,
                                             title.m_dAngle,
                                             ref titleRect));

                                    }
                                    else
                                    {
                                        //Update existing label data
                                        title.LabelData.m_batchTextDrawItem.m_color = title.m_color;
                                        title.LabelData.m_batchTextDrawItem.m_dAngle = title.m_dAngle;
                                        title.LabelData.m_batchTextDrawItem.m_font = font;
                                        title.LabelData.m_batchTextDrawItem.m_objectRelated = series;
                                        title.LabelData.m_batchTextDrawItem.m_strText = title.m_strTitleText;
                                        title.LabelData.m_batchTextDrawItem.m_titleRelated = title;

                                        if (!title.m_bLockAutoPosition)
                                        {
                                            title.LabelData.m_titleDesiredPosition = new PointDouble2D(double.NaN, double.NaN);
                                            title.LabelData.m_desiredRotation = null;
                                        }
                                    }

                                    ltd = title.LabelData;
                                }
                            }

                            // Titles to move are handed to the locator as label data. Other queued
                            // titles are registered as fixed labels and recorded in
                            // SeriesTitleDrawItems; lockable titles to move have no label data and
                            // are not added.
                            if (titleLockType == LockedSeriesTitlePositionType.TitleToMove)
                            {
                                if (ltd != null)
                                {
                                    m_viewXY.m_autoLabelLocator.AddLockedLabelData(ltd);
                                }
                            }
                            else
                            {
                                if (seriesTitleBatchItem != null)
                                {
                                    m_viewXY.m_autoLabelLocator.AddLabelLockOfUserLabelLineOrPlotData(seriesTitleBatchItem);

                                    m_viewXY.SeriesTitleDrawItems.Add(seriesTitleBatchItem);
                                }
                            }

                        }
                    }
                    else
                    {
                        //Series is not visible, register its title with the label locator.
                        BorderedFilledTitle title = null;

                        // For a hidden series the title is looked up across all eight
                        // title-bearing types, whether or not the title itself is visible.
                        if (series is PointLineSeriesBase)
                            title = (series as PointLineSeriesBase).m_title;
                        else if (series is BarSeries)
                            title = (series as BarSeries).m_title;
                        else if (series is StockSeries)
                            title = (series as StockSeries).m_title;
                        else if (series is IntensitySeriesBase)
                            title = (series as IntensitySeriesBase).m_title;
                        else if (series is ConstantLine)
                            title = (series as ConstantLine).m_title;
                        else if (series is Band)
                            title = (series as Band).m_title;
                        else if (series is PolygonSeries)
                            title = (series as PolygonSeries).m_title;
                        else if (series is LineCollection)
                            title = (series as LineCollection).m_title;



                        // The hidden series' title is still registered as a user label with the
                        // locator.
                        if (title != null)
                        {
                            m_viewXY.m_autoLabelLocator.AddLabelLockOfUserLabel(title);
                        }
                    }
                }

            }

            //Draw titles without clipping changes
            if (listBatchDrawItems.Count > 0)
            {
                // Unclipped titles are drawn in one batch under the current clip, and the list is
                // then released.
                m_rd.DrawRotatedStringBatch(listBatchDrawItems, false);
                listBatchDrawItems.ReleaseAndClear();
            }

            //Draw titles limited to the stack segment of their series
            if (listBatchDrawItemsLimitedToStackSegment.Count > 0)
            {
                // Segment-limited titles are drawn one at a time, because each may belong to a
                // different axis and need its own clip rectangle.
                RectangleF clipPrevious = m_rd.GetClipRect();

                foreach (var batchItem in listBatchDrawItemsLimitedToStackSegment)
                {
                    var title = batchItem.m_titleRelated as SeriesTitle;
                    // The series is reached through the title's m_serie. Items whose title has no
                    // XY series are skipped.
                    var series = title.m_serie as SeriesBaseXY;
                    if (series != null)
                    {
                        // The default clip runs from the top margin down to JS minus the bottom
                        // margin. It is replaced by the axis stack segment when a Y axis is
                        // assigned.
                        float graph_margins_top = m_viewXY.m_iMarginTop;
                        float graph_margins_height = JS - graph_margins_top - m_viewXY.m_iMarginBottom;
                        if (series.AssignedAxisY != null)
                            series.AssignedAxisY.GetGraphSegmentTopAndHeight(out graph_margins_top, out graph_margins_height);

                        // The clip covers the graph area horizontally and the series' segment
                        // vertically.
                        RectangleF clip_series_ = new RectangleF(m_viewXY.GraphAreaRect.X, graph_margins_top, m_viewXY.GraphAreaRect.Width, graph_margins_height);

                        m_rd.SetClipRect(clip_series_);
                        m_rd.DrawRotatedString(batchItem);
                    }

                }
                // The clip saved before the loop is restored once, after all segment-limited items
                // are drawn.
                m_rd.SetClipRect(clipPrevious);

                listBatchDrawItemsLimitedToStackSegment.ReleaseAndClear();
            }

            //Draw LimitedToViewArea 
            if (listBatchDrawItemsLimitedToViewArea.Count > 0)
            {
                // Graph-margin-limited titles share one clip, the graph area, so they are drawn as
                // a single batch.
                RectangleF clipPreviousRestore = m_rd.GetClipRect();

                m_rd.SetClipRect(m_viewXY.GraphAreaRect);

                //Finally draw all graph margins limited titles
                m_rd.DrawRotatedStringBatch(listBatchDrawItemsLimitedToViewArea, false);
                // The clip saved before this batch is restored, and the list is then released.
                m_rd.SetClipRect(clipPreviousRestore);

                listBatchDrawItemsLimitedToViewArea.ReleaseAndClear();
            }
        }

        #endregion
    }
}
