/*
 * Draws one legend-box entry for an XY series: an icon picked by the series' runtime type, the
 * series text, and an optional visibility checkbox. Icon geometry is cached in fields on the
 * series. The cache is rebuilt when it is empty, when the legend box flag cjklq is set, or when
 * either legend scroll bar has a nonzero cjkmf. Series style values are overridden only while draw
 * data is built, then put back. Each draw through m_rd saves the clip rectangle, sets it from
 * dmwzd or dmwzc, and restores it afterwards. The text is not drawn here but added to the caller's
 * textItems batch, and the text and checkbox rectangles are stored on series.cjktm for later
 * clicks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;
using SharpDX;
using Rectangle = Arction.RenderingDefinitions.RectangleRD;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Legend
        //Render one legend item.
        private void dmwze(LegendBoxBase legendBox, SeriesBaseXY series, string text, ColorRD textColor, SharedFont font,
            int checkBoxX, int itemY, int checkBoxSize, int iconX, int iconCenterY,
            int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox,
            ref List<BatchTextDrawItem> textItems)
        {
            #region Render References
            // Passed by ref into the BatchTextDrawItem at the end. It is set to Rectangle.Empty
            // just before that, so the batch item always gets an empty background rectangle from
            // this method.
            Rectangle textBackground;
            // Filled from an `as` cast of legendBox and used only to pick the highlight text color
            // near the end.
            LegendBoxXY legendBoxXY;
            #endregion //Render References

            #region Render

            //Render shape in series.
            if (legendBox.m_bShowIcons)
            {
                //Determine if scroll bars are used.
                bool scrollBarsUsed = false;
                // A scroll bar counts only when it exists and its cjkmf is nonzero. A null scroll
                // bar or a zero value leaves the flag false. The icon draw data below is built
                // from absolute points (iconX, iconCenterY), so a cached copy keeps whatever
                // positions it was made with. With this flag true, every cached line and shape
                // icon is rebuilt on each call.
                if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.cjkmf != 0)
                {
                    // One active scroll bar is enough; the vertical check below can only set the
                    // flag, never clear it.
                    scrollBarsUsed = true;
                }
                // Same test for the vertical scroll bar. With neither bar present or active, the
                // cached draw data is reused unless it is null or cjklq is set.
                if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.cjkmf != 0)
                {
                    // Both checks run even when the first has already set the flag; the result is
                    // the same.
                    scrollBarsUsed = true;
                }

                //Render line series legend icon.
                if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
                {
                    #region Render PointLineSeriesBase

                    // AreaSeries and HighLowSeries are excluded from this branch even when they
                    // derive from PointLineSeriesBase, so they fall through to the later type
                    // tests. The else-if chain is order sensitive: a series matching several tests
                    // is drawn only by the first matching branch, and a series matching none gets
                    // no icon, only text and checkbox.
                    PointLineSeriesBase pointLineSeries = (series as PointLineSeriesBase);

                    //Render line.
                    if (pointLineSeries.m_bLineVisible)
                    {
                        //Create draw data for line.
                        if ((pointLineSeries.cjlch == null || legendBox.cjklq) | scrollBarsUsed)
                        {
                            // The joint mode is saved and forced to Disabled only while the icon
                            // draw data is built, and restored right after. The series' own line
                            // style keeps its setting. The icon is one horizontal segment from
                            // (iconX, iconCenterY) to (iconX + iconWidth, iconCenterY), using the
                            // series width, pattern, antialiasing and color.
                            LineJointMode savedJointMode = pointLineSeries.m_lineStyle.cjkkw;
                            pointLineSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                            // The previous cached icon draw data is released before the new one is
                            // assigned to cjlch, so repeated rebuilds, such as every call while a
                            // scroll bar is active, do not keep old draw data alive.
                            DrawData.DisposeAndNull(ref pointLineSeries.cjlch);
                            pointLineSeries.cjlch = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(iconX, iconCenterY), new PointFloat(iconX + iconWidth, iconCenterY)},
                                false, (float) pointLineSeries.m_lineStyle.m_dWidth, pointLineSeries.m_lineStyle.m_enumPattern,
                                pointLineSeries.m_lineStyle.m_enumAntiAliasing, pointLineSeries.m_lineStyle.cjkkl.ToArgb(), pointLineSeries.m_lineStyle.cjkkw, true, false);
                            // Restores the joint mode saved above; the draw data just built keeps
                            // Disabled because the value was read before this line.
                            pointLineSeries.m_lineStyle.cjkkw = savedJointMode;
                        }
                        //Render.
                        var scrolledBar = dmwzd(legendBox);
                        // dmwzd(legendBox) gives the clip rectangle for the legend contents. When
                        // its width or height is zero or negative, nothing is drawn, but the
                        // cached draw data stays for the next call.
                        if (scrolledBar.Width > 0 && scrolledBar.Height > 0)
                        {
                            // The caller's clip rectangle is saved and restored after the draw, so
                            // clipping set here never leaks into later drawing.
                            Rectangle oldClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(scrolledBar);
                            m_rd.DrawWithDrawData(pointLineSeries.cjlch);
                            m_rd.SetClipRect(oldClipRect);
                        }
                    }

                    //Render shapes.
                    if (pointLineSeries.m_bPointsVisible)
                    {
                        #region Shapes

                        //Create bitmap image texture if shape is bitmap.
                        if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            // For bitmap shapes the texture handle in cjkmc is created when it is
                            // negative, meaning none yet, or when the renderer reports it
                            // disposed. Otherwise the existing texture is reused across calls.
                            if (pointLineSeries.m_pointStyle.cjkmc < 0 || m_rd.IsTextureDisposed(pointLineSeries.m_pointStyle.cjkmc))
                            {
                                pointLineSeries.m_pointStyle.cjkmc = m_rd.CreateTexture(pointLineSeries.m_pointStyle.cjkke,
                                    pointLineSeries.m_pointStyle.m_iBitmapAlphaLevel);
                            }
                        }

                        //Create draw data for shape.
                        if ((pointLineSeries.cjlii == null || legendBox.cjklq) | scrollBarsUsed)
                        {
                            //Calculate maximum point width and height.
                            float pointWidth = (float) pointLineSeries.m_pointStyle.m_dWidth;
                            // Width, height and border width are kept in locals so the series' own
                            // point style can be restored after the icon-sized values are used.
                            float pointHeight = (float) pointLineSeries.m_pointStyle.m_dHeight;
                            float borderWidth = (float) pointLineSeries.m_pointStyle.m_dBorderWidth;

                            // The shape is scaled to fit half the icon while keeping its
                            // proportions. Example with iconWidth 20 and iconHeight 12: a 10x20
                            // point has ratio 0.5, giving width 0.5*20*0.5 = 5 and height 0.5*12 =
                            // 6. A 20x10 point has ratio 2, giving width 10 and height 0.5*12/2 =
                            // 3. With float division, a zero height gives an infinite ratio, so
                            // the else branch runs and height becomes 0.
                            float aspectRatio = (float) pointWidth/pointHeight;
                            if (aspectRatio < 1f)
                            {
                                pointLineSeries.m_pointStyle.m_dWidth = 0.5f*iconWidth*aspectRatio;
                                pointLineSeries.m_pointStyle.m_dHeight = 0.5f* iconHeight;
                            }
                            else
                            {
                                pointLineSeries.m_pointStyle.m_dWidth = 0.5f* iconWidth;
                                pointLineSeries.m_pointStyle.m_dHeight = 0.5f* iconHeight / aspectRatio;
                            }

                            // Any positive border width is replaced by exactly 2.0 for the icon,
                            // including widths below 2. Zero or negative borders are left as they
                            // are. The saved value is written back after the draw data is made.
                            if (0 < pointLineSeries.m_pointStyle.m_dBorderWidth)
                            {
                                //Max 2 pixel line width
                                pointLineSeries.m_pointStyle.m_dBorderWidth = 2.0;
                            }

                            // The shape anchor starts at the icon's left edge and vertical center.
                            // The point passed below adds iconWidth/2, so the shape sits at the
                            // horizontal middle of the icon.
                            int shapeX = iconX;
                            int shapeY = iconCenterY;
                            // Flag shapes get an extra offset. The vector (0, iconHeight) is
                            // rotated by the point angle about Z, quartered, subtracted from X and
                            // added to Y, with both truncated to int. Example: angle 0 and
                            // iconHeight 12 give offset (0, 3), so the anchor moves 3 pixels down.
                            if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Flag || pointLineSeries.m_pointStyle.m_enumShape == Shape.FlagLightning)
                            {
                                float angle = (float) MathRoutines.DegreesAsRadians(pointLineSeries.m_pointStyle.m_dAngle);
                                Vector2 offset = new Vector2(0, iconHeight);
                                Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(angle));
                                offset.X = rotated.X/4;
                                offset.Y = rotated.Y/4;
                                shapeX -= (int) offset.X;
                                shapeY += (int) offset.Y;
                            }

                            // For a bitmap shape, a texture is created here only when the handle
                            // is still negative.
                            if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Bitmap && pointLineSeries.m_pointStyle.cjkmc < 0)
                                pointLineSeries.m_pointStyle.cjkmc = m_rd.CreateTexture(pointLineSeries.m_pointStyle.cjkke,
                                    pointLineSeries.m_pointStyle.m_iBitmapAlphaLevel);

                            // MakeShapeListDrawData fills cjlii by ref from a single point.
                            // qiqwl() is called while width, height and border hold the icon-sized
                            // overrides, so the draw data reflects those values, not the series'
                            // normal point size.
                            m_rd.MakeShapeListDrawData(
                                ref pointLineSeries.cjlii,
                                new Arction.RenderingDefinitions.PointFloat[]
                                {
                                    new PointFloat(shapeX + iconWidth/2, shapeY)
                                },
                                pointLineSeries.m_pointStyle.qiqwl(), true, false, null, PointColoringTarget.Fill);

                            //Revert point width and height.
                            pointLineSeries.m_pointStyle.m_dWidth = pointWidth;
                            // Restores the original point size and border, so scaling for the
                            // legend never changes how the series draws in the chart.
                            pointLineSeries.m_pointStyle.m_dHeight = pointHeight;
                            pointLineSeries.m_pointStyle.m_dBorderWidth = borderWidth;
                        }

                        //Render.
                        var scrollBar = dmwzd(legendBox);
                        // Same clip gate as for the line: an empty or negative dmwzd rectangle
                        // skips drawing the shape.
                        if (scrollBar.Width > 0 && scrollBar.Height > 0)
                        {
                            Rectangle oldClipRect = m_rd.GetClipRect();

                            // Antialiasing is forced on for the shape and put back to its earlier
                            // state afterwards, after the clip has also been restored.
                            bool antiAliasWasActive = m_rd.AntiAliasActive();
                            m_rd.EnableAntiAlias(true);

                            m_rd.SetClipRect(scrollBar);
                            m_rd.DrawWithDrawData(pointLineSeries.cjlii);
                            m_rd.SetClipRect(oldClipRect);

                            // Restores the antialias state read before drawing; skipping this
                            // would leave antialiasing on for whatever the caller draws next.
                            m_rd.EnableAntiAlias(antiAliasWasActive);
                        }
                        
                        #endregion
                    }

                    #endregion
                }
                    //Render block series legend icon.
                else if (series is BlockSeriesBase)
                {
                    #region BlockSeriesBase

                    // The block icon is drawn only while the series is visible. Unlike the line
                    // branch, the line uses fixed settings (solid pattern, normal antialiasing,
                    // miter joints), with width m_dLineWidth and the series' own cjkkl color.
                    BlockSeriesBase blockSeries = (series as BlockSeriesBase);
                    if (blockSeries.m_bVisible)
                    {
                        //Create draw data for line.
                        if ((blockSeries.cjlch == null || legendBox.cjklq) | scrollBarsUsed)
                        {
                            // The cached line icon is released and rebuilt under the same three
                            // conditions as the point-line icon.
                            DrawData.DisposeAndNull(ref blockSeries.cjlch);
                            blockSeries.cjlch = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(iconX, iconCenterY), new PointFloat(iconX + iconWidth, iconCenterY)},
                                false, (float) blockSeries.m_dLineWidth, LinePattern.Solid, LineAntialias.Normal, blockSeries.cjkkl.ToArgb(), LineJointMitering.Miter, true, false);
                        }
                        //Render.
                        var scrollBar = dmwzd(legendBox);
                        // Draws the cached block icon clipped to the dmwzd rectangle, skipped when
                        // that rectangle has no area.
                        if (scrollBar.Width > 0 && scrollBar.Height > 0)
                        {
                            Rectangle oldClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(scrollBar);
                            m_rd.DrawWithDrawData(blockSeries.cjlch);
                            m_rd.SetClipRect(oldClipRect);
                        }
                    }

                    #endregion
                }
                    //Render LineCollection legend icon.
                else if (series is LineCollection)
                {
                    #region LineCollection

                    // LineCollection has no visibility test here, so its icon is drawn whenever
                    // icons are shown. The icon is cached in cjlgv, not in cjlch as the other line
                    // icons are.
                    LineCollection lineCollection = (series as LineCollection);
                    //Create draw data for line.
                    if ((lineCollection.cjlgv == null || legendBox.cjklq) | scrollBarsUsed)
                    {
                        // The joint mode is disabled only for building the icon and restored at
                        // once. The old cjlgv is disposed before the new draw data replaces it.
                        LineJointMode savedJointMode = lineCollection.m_lineStyle.cjkkw;
                        lineCollection.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                        DrawData.Dispose(lineCollection.cjlgv);
                        lineCollection.cjlgv = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(iconX, iconCenterY), new PointFloat(iconX + iconWidth, iconCenterY)},
                            false, (float) lineCollection.m_lineStyle.m_dWidth, lineCollection.m_lineStyle.m_enumPattern, lineCollection.m_lineStyle.m_enumAntiAliasing, lineCollection.m_lineStyle.cjkkl.ToArgb(),
                            lineCollection.m_lineStyle.cjkkw, true, false);
                        lineCollection.m_lineStyle.cjkkw = savedJointMode;
                    }
                    //Render.
                    var scrollBar = dmwzd(legendBox);
                    // Clip gate and clip save/restore, the same as in the other line icons.
                    if (scrollBar.Width > 0 && scrollBar.Height > 0)
                    {
                        Rectangle oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(scrollBar);
                        m_rd.DrawWithDrawData(lineCollection.cjlgv);
                        m_rd.SetClipRect(oldClipRect);
                    }

                    #endregion
                }
                    //Render ConstantLine legend icon.
                else if (series is ConstantLine)
                {
                    #region ConstantLine

                    // ConstantLine uses the same horizontal segment, but with a line width tied to
                    // the icon height instead of the series width.
                    ConstantLine constantLine = (series as ConstantLine);
                    //Create draw data for line.
                    if ((constantLine.cjlch == null || legendBox.cjklq) | scrollBarsUsed)
                    {
                        LineJointMode savedJointMode = constantLine.m_lineStyle.cjkkw;
                        float savedWidth = (float) constantLine.m_lineStyle.m_dWidth;
                        // Integer division: iconHeight 12 gives width 3, and any iconHeight below
                        // 4 gives 0. Both the width and the joint mode are restored after the draw
                        // data is built.
                        constantLine.m_lineStyle.m_dWidth = iconHeight/4;
                        constantLine.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                        DrawData.DisposeAndNull(ref constantLine.cjlch);
                        constantLine.cjlch = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(iconX, iconCenterY), new PointFloat(iconX + iconWidth, iconCenterY)},
                            false, (float) constantLine.m_lineStyle.m_dWidth, constantLine.m_lineStyle.m_enumPattern, constantLine.m_lineStyle.m_enumAntiAliasing, constantLine.m_lineStyle.cjkkl.ToArgb(),
                            constantLine.m_lineStyle.cjkkw, true, false);
                        constantLine.m_lineStyle.cjkkw = savedJointMode;
                        constantLine.m_lineStyle.m_dWidth = savedWidth;
                    }
                    //Render.
                    var scrollBar = dmwzd(legendBox);
                    // Draws the cached constant line icon inside the dmwzd clip, skipped when that
                    // rectangle is empty.
                    if (scrollBar.Width > 0 && scrollBar.Height > 0)
                    {
                        Rectangle oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(scrollBar);
                        m_rd.DrawWithDrawData(constantLine.cjlch);
                        m_rd.SetClipRect(oldClipRect);
                    }

                    #endregion
                }
                    //Render BarSeries legend icon.
                else if (series is BarSeries)
                {
                    #region BarSeries

                    //Create fill for legend icon.
                    BarSeries barSeries = (series as BarSeries);
                    // The bar icon fill is rebuilt only when it is missing or cjklq is set; an
                    // active scroll bar does not force a rebuild here. Any old icon fill is
                    // disposed first.
                    if (barSeries.m_fillLegendIcon == null || legendBox.cjklq)
                    {
                        if (barSeries.m_fillLegendIcon != null)
                        {
                            barSeries.m_fillLegendIcon.Dispose();
                        }
                        // A new Fill is created and its settings are copied one by one from the
                        // series fill: bitmap, smoothing filter, color, gradient color, direction,
                        // gradient type and style.
                        barSeries.m_fillLegendIcon = new Fill(barSeries);

                        //Clone fill setting.
                        //Bitmap
                        if (barSeries.m_fillLegendIcon.m_bitmapFill != null)
                        {
                            barSeries.m_fillLegendIcon.m_bitmapFill.Dispose();
                        }
                        // A bitmap fill the new Fill may already hold is disposed before being
                        // replaced with the result of qkoyn on the series' bitmap fill.
                        barSeries.m_fillLegendIcon.m_bitmapFill = BitmapFill.qkoyn(barSeries.m_fill.m_bitmapFill);
                        //Bitmap filtering.
                        barSeries.m_fillLegendIcon.m_bitmapSmoothingFilter = barSeries.m_fill.m_bitmapSmoothingFilter;
                        //Color
                        barSeries.m_fillLegendIcon.cjkkl = barSeries.m_fill.cjkkl;
                        //Color gradient
                        barSeries.m_fillLegendIcon.cjkkp = barSeries.m_fill.cjkkp;
                        //Gradient direction
                        barSeries.m_fillLegendIcon.m_dGradientDirection = barSeries.m_fill.m_dGradientDirection;
                        //Gradient fill type.
                        barSeries.m_fillLegendIcon.m_enumGradientFillType = barSeries.m_fill.m_enumGradientFillType;
                        //Style
                        barSeries.m_fillLegendIcon.m_enumStyle = barSeries.m_fill.m_enumStyle;
                        // For bitmap-styled fills, the icon's bitmap layout is set to Stretch
                        // after the copy.
                        if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }

                    // The icon rectangle is centered on iconCenterY. dmwzc takes it by ref and
                    // returns whether anything remains to draw.
                    Rectangle iconRect = new Rectangle(iconX, iconCenterY - iconHeight/2, iconWidth, iconHeight);
                    // When dmwzc allows it, the bar is drawn by dmwvw. The bar is inset 3 pixels
                    // on each side horizontally (iconX + 3, width iconWidth - 6) and takes the
                    // checkbox-height row from itemY, with iconRect passed as the last argument.
                    if (dmwzc(legendBox, ref iconRect))
                    {
                        //Render bar.
                        dmwvw(new Rectangle(iconX + 3, itemY, iconWidth - 6, checkBoxSize), barSeries.m_fillLegendIcon, true, iconRect);

                        //Render base line.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            // Vertical bars get a black 2-pixel-high base line along the bottom of
                            // the checkbox row, at itemY + checkBoxSize - 2, across the full icon
                            // width and clipped to dmwzd.
                            Rectangle oldClipRect = m_rd.GetClipRect();
                            Rectangle legendClipRect = dmwzd(legendBox);
                            m_rd.SetClipRect(legendClipRect);
                            m_rd.DrawRect(new Rectangle(iconX, itemY + checkBoxSize - 2, iconWidth, 2), ColorRD.Black);
                            m_rd.SetClipRect(oldClipRect);
                        }
                        else
                        {
                            // Horizontal bars get a black 2-pixel-wide base line at iconX + 1,
                            // iconWidth tall and centered on the checkbox row.
                            Rectangle oldClipRect = m_rd.GetClipRect();
                            Rectangle legendClipRect = dmwzd(legendBox);
                            m_rd.SetClipRect(legendClipRect);
                            // Example: iconWidth 20 and checkBoxSize 12 give top itemY - 4 and
                            // height 20, spanning itemY-4 to itemY+16. Its center, itemY+6,
                            // matches the middle of the 12-pixel row.
                            m_rd.DrawRect(new Rectangle(iconX + 1, itemY - (iconWidth - checkBoxSize)/2, 2, iconWidth), ColorRD.Black);
                            m_rd.SetClipRect(oldClipRect);
                        }
                    }

                    #endregion
                }
                    //Render BandSeries legend icon.
                else if (series is Band)
                {
                    #region BandSeries

                    //Create fill for legend icon.
                    Band band = series as Band;
                    // The band icon fill is built from band.m_fill by Fill.ctbrg only when the
                    // field is null. Neither cjklq nor an active scroll bar rebuilds it in this
                    // method.
                    if (band.m_fillLegendIcon == null)
                    {
                        band.m_fillLegendIcon = Fill.ctbrg(band.m_fill);
                        // Bitmap-styled band icons have their bitmap layout set to Stretch.
                        if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }

                    // Same vertical centering and dmwzc gate as the bar icon, with the same
                    // 3-pixel inset for the drawn fill.
                    Rectangle iconRect = new Rectangle(iconX, iconCenterY - iconHeight/2, iconWidth, iconHeight);
                    if (dmwzc(legendBox, ref iconRect))
                    {
                        //Render bar.
                        dmwvw(new Rectangle(iconX + 3, itemY, iconWidth - 6, checkBoxSize), band.m_fillLegendIcon, true, iconRect);
                    }

                    #endregion
                }
                    //Render StockSeries legend icon.
                else if (series is StockSeries)
                {
                    #region StockSeries

                    //Create styles for legend icon.
                    StockSeries stockSeries = series as StockSeries;
                    // Two icon fills are created once and then kept: cjljz from the rising fill
                    // m_fillUp, and cjlka from the falling fill m_fillDown. Bitmap ones get
                    // Stretch layout.
                    if (stockSeries.cjljz == null)
                    {
                        stockSeries.cjljz = Fill.ctbrg(stockSeries.m_fillUp);
                        if (stockSeries.cjljz.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.cjljz.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // Same lazy creation for the falling fill; later changes to m_fillDown are not
                    // copied while cjlka is non-null.
                    if (stockSeries.cjlka == null)
                    {
                        stockSeries.cjlka = Fill.ctbrg(stockSeries.m_fillDown);
                        if (stockSeries.cjlka.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.cjlka.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }

                    // The stock icon is two candles or two bars side by side, the left one drawn
                    // with the up colors and the right one with the down colors.
                    Rectangle iconRect = new Rectangle(iconX, iconCenterY - iconHeight/2, iconWidth, iconHeight);
                    if (dmwzc(legendBox, ref iconRect))
                    {
                        // Each candle body takes half of the icon less one pixel. Example:
                        // iconWidth 20 gives (20 - 2)/2 = 9, so the bodies span iconX..iconX+9 and
                        // iconX+10..iconX+19.
                        int bodyWidth = (iconWidth - 2)/2;

                        // Both CandleStick and OptimizedCandleStick get the candle icon; every
                        // other style goes to the bar-style branch below.
                        if (stockSeries.m_style == StockStyle.CandleStick || stockSeries.m_style == StockStyle.OptimizedCandleStick)
                        {
                            // The left wick is centered at a quarter of the icon width and shifted
                            // one pixel left. Example: iconWidth 20 and m_iStickWidth 3 give x =
                            // iconX + 5 - 1 - 1 = iconX + 3. It is drawn in cjljv only when dmwzc
                            // leaves part of it visible.
                            Rectangle stickRect = new Rectangle(iconX + iconWidth/4 - stockSeries.m_iStickWidth/2 - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1);
                            if (dmwzc(legendBox, ref stickRect))
                            {
                                m_rd.DrawRect(stickRect, stockSeries.cjljv);
                            }
                            // The body starts a third of the icon height above center (minus one)
                            // and is three quarters of the icon height tall, filled with cjljz and
                            // limited by iconRect.
                            Rectangle bodyRect = new Rectangle(iconX, iconCenterY - iconHeight/3 - 1, bodyWidth, 3*iconHeight/4);
                            dmwvw(bodyRect, stockSeries.cjljz, true, iconRect);

                            // The right wick is mirrored at three quarters of the width. With the
                            // same numbers, x = iconX + 20 - 5 - 1 - 1 = iconX + 13. It is drawn
                            // in cjljw.
                            stickRect = new Rectangle(iconX + iconWidth - iconWidth/4 - stockSeries.m_iStickWidth/2 - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1);
                            if (dmwzc(legendBox, ref stickRect))
                            {
                                m_rd.DrawRect(stickRect, stockSeries.cjljw);
                            }
                            // The right body starts at the icon's horizontal middle and uses the
                            // falling fill cjlka.
                            bodyRect = new Rectangle(iconX + iconWidth/2, iconCenterY - iconHeight/3 - 1, bodyWidth, 3*iconHeight/4);
                            dmwvw(bodyRect, stockSeries.cjlka, true, iconRect);
                        }
                        else
                        {
                            // The bar-style icon uses fixed 2-pixel-wide sticks, the left one
                            // ending two pixels before the quarter point, with heights tied to
                            // iconHeight.
                            int stickX = iconX + iconWidth/4 - 2;
                            // The stick runs from itemY - 2 and is iconHeight - 1 tall, drawn in
                            // cjljv when dmwzc leaves room for it.
                            Rectangle stickRect = new Rectangle(stickX, itemY - 2, 2, iconHeight - 1);
                            if (dmwzc(legendBox, ref stickRect))
                            {
                                m_rd.DrawRect(stickRect, stockSeries.cjljv);
                            }

                            // Open and close ticks form one polyline: a left tick near the bottom
                            // at itemY + iconHeight - 6, a short step, and a right tick at itemY +
                            // 9. Fixed pixel offsets are used, so the ticks do not scale with the
                            // icon.
                            DrawData tickDrawData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(stickX - 3, itemY + iconHeight - 6), new PointFloat(stickX, itemY + iconHeight - 6), new PointFloat(stickX + 1, itemY + 9), new PointFloat(stickX + 5, itemY + 9)},
                                true, 2, LinePattern.Solid, 1, LineAntialias.None, stockSeries.cjljv.ToArgb(), LineJointMitering.None, false, false);
                            Rectangle oldClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(iconRect);
                            m_rd.DrawWithDrawData(tickDrawData);
                            // The tick draw data is built and disposed on every call instead of
                            // being cached on the series; the clip is set to iconRect for the draw
                            // and then restored.
                            DrawData.Dispose(tickDrawData);
                            m_rd.SetClipRect(oldClipRect);

                            // The second stick sits at three quarters of the width and uses the
                            // falling color cjljw.
                            stickX = iconX + iconWidth - iconWidth/4 - 2;
                            stickRect = new Rectangle(stickX, itemY - 2, 2, iconHeight - 1);
                            if (dmwzc(legendBox, ref stickRect))
                            {
                                m_rd.DrawRect(stickRect, stockSeries.cjljw);
                            }

                            // The second polyline is mirrored: the left tick is high at itemY + 3
                            // and the right tick is low at itemY + iconHeight - 6.
                            tickDrawData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(stickX - 3, itemY + 3), new PointFloat(stickX, itemY + 3), new PointFloat(stickX + 1, itemY + iconHeight - 6), new PointFloat(stickX + 5, itemY + iconHeight - 6)},
                                true, 2, LinePattern.Solid, 1, LineAntialias.None, stockSeries.cjljw.ToArgb(), LineJointMitering.None, false, false);
                            oldClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(iconRect);
                            m_rd.DrawWithDrawData(tickDrawData);
                            DrawData.Dispose(tickDrawData);
                            m_rd.SetClipRect(oldClipRect);
                        }
                    }

                    #endregion
                }
                    //Render HighLowSeriesBase legend icon.
                else if (series is HighLowSeriesBase)
                {
                    #region HighLowSeriesBase

                    // Series reaching here are HighLowSeriesBase types not matched earlier,
                    // including HighLowSeries, which the first branch excluded.
                    var highLowSeries = series as HighLowSeriesBase;

                    // Example with iconCenterY 50 and iconHeight 12: top 44, upperQuarter 47,
                    // centerY 50, lowerQuarter 53, bottom 56. Because bottom is top + iconHeight,
                    // bottom - top always equals iconHeight, even when the height is odd.
                    int left = iconX;
                    int middle = left + iconWidth/2;
                    int right = left + iconWidth;
                    int top = iconCenterY - iconHeight/2;
                    int upperQuarter = top + iconHeight/4;
                    int centerY = top + iconHeight/2;
                    int bottom = top + iconHeight;
                    int lowerQuarter = bottom - iconHeight/4;

                    //Main area.
                    Rectangle iconRect = new Rectangle(left, top, iconWidth + 2, iconHeight + 2);
                    // The rectangle is two pixels larger than the icon in each direction. If dmwzc
                    // rejects it, no fill, lines or points are drawn, and the clip and antialias
                    // state are not touched.
                    if (dmwzc(legendBox, ref iconRect))
                    {
                        Rectangle oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(iconRect);

                        // Twelve vertices form four triangles. For HighLowSeries the fill lies
                        // between the high polyline (left upperQuarter, middle top, right centerY)
                        // and the low polyline (left bottom, middle lowerQuarter, right
                        // lowerQuarter), the same paths the lines below follow.
                        Arction.RenderingDefinitions.PointFloat[] triangles = new Arction.RenderingDefinitions.PointFloat[0];
                        if (series is HighLowSeries)
                        {
                            triangles = new Arction.RenderingDefinitions.PointFloat[]
                                {
                                    new PointFloat(left, upperQuarter),
                                    new PointFloat(left, bottom),
                                    new PointFloat(middle, lowerQuarter),
                                    new PointFloat(left, upperQuarter),
                                    new PointFloat(middle, lowerQuarter),
                                    new PointFloat(middle, top),
                                    new PointFloat(middle, lowerQuarter),
                                    new PointFloat(right, centerY),
                                    new PointFloat(middle, top),
                                    new PointFloat(middle, lowerQuarter),
                                    new PointFloat(right, lowerQuarter),
                                    new PointFloat(right, centerY)
                                };
                        }
                        else
                        {
                            // For other HighLowSeriesBase types the area under the high polyline
                            // is filled down to the bottom edge.
                            triangles = new Arction.RenderingDefinitions.PointFloat[]
                                {
                                    new PointFloat(left, upperQuarter),
                                    new PointFloat(left, bottom),
                                    new PointFloat(middle, bottom),
                                    new PointFloat(left, upperQuarter),
                                    new PointFloat(middle, bottom),
                                    new PointFloat(middle, top),
                                    new PointFloat(middle, bottom),
                                    new PointFloat(right, bottom),
                                    new PointFloat(middle, top),
                                    new PointFloat(middle, top),
                                    new PointFloat(right, bottom),
                                    new PointFloat(right, centerY)
                                };
                        }

                        //Gradient colors.
                        int vertexCount = triangles.Length;
                        // Each vertex gets its own color, so the renderer blends the fill
                        // vertically.
                        ColorRD[] vertexColors = new ColorRD[vertexCount];
                        for (int i = 0; i < vertexCount; i++)
                        {
                            // The percent measures a vertex's height above the bottom edge. With
                            // the numbers above: bottom gives 0, upperQuarter gives 100*(56-47)/12
                            // = 75, and top gives 100. Y is float, so the division keeps
                            // fractions.
                            double gradientPercent = 100*(((bottom - triangles[i].Y)/iconHeight));
                            vertexColors[i] = highLowSeries.m_fill.cjkkl.CalculateGradient(highLowSeries.m_fill.cjkkp, gradientPercent);
                        }

                        //Render as triangles.
                        bool antiAliasWasActive = m_rd.AntiAliasActive();
                        // Antialiasing is turned on here and stays on for the lines and points
                        // that follow, until it is restored at the end of this branch.
                        m_rd.EnableAntiAlias(true);
                        DrawData triangleDrawData = null;
                        m_rd.MakeTriangleDrawData(ref triangleDrawData, triangles, vertexColors, false);
                        m_rd.DrawWithDrawData(triangleDrawData);
                        // The triangle draw data is made, drawn and disposed on every call, unlike
                        // the cached line and point data.
                        DrawData.Dispose(triangleDrawData);

                        //Low line
                        if (highLowSeries.m_bLineVisibleLow && series is HighLowSeries)
                        {
                            //Create draw data for low line.
                            if ((highLowSeries.cjldv == null || legendBox.cjklq) | scrollBarsUsed)
                            {
                                // The low line is drawn only for HighLowSeries with
                                // m_bLineVisibleLow set, cached in cjldv, and rebuilt under the
                                // usual three conditions.
                                LineJointMode savedJointMode = highLowSeries.m_lineStyleLow.cjkkw;
                                highLowSeries.m_lineStyleLow.cjkkw = LineJointMitering.Disabled;

                                float savedWidth = (float) highLowSeries.m_lineStyleLow.m_dWidth;
                                // The icon width is capped at 2: a width of 5 draws as 2, and a
                                // width of 1.5 is kept. The width and joint mode are restored
                                // after building.
                                if (savedWidth > 2)
                                {
                                    highLowSeries.m_lineStyleLow.m_dWidth = 2;
                                }

                                DrawData.Dispose(highLowSeries.cjldv);
                                // The low line traces the lower boundary of the fill: left bottom,
                                // middle lowerQuarter, right lowerQuarter.
                                highLowSeries.cjldv = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(left, bottom), new PointFloat(middle, lowerQuarter), new PointFloat(right, lowerQuarter)}, false,
                                    (float) highLowSeries.m_lineStyleLow.m_dWidth, highLowSeries.m_lineStyleLow.m_enumPattern, highLowSeries.m_lineStyleLow.m_iPatternScale, highLowSeries.m_lineStyleLow.m_enumAntiAliasing, highLowSeries.m_lineStyleLow.cjkkl.ToArgb(),
                                    highLowSeries.m_lineStyleLow.cjkkw, true, false);
                                highLowSeries.m_lineStyleLow.cjkkw = savedJointMode;
                                highLowSeries.m_lineStyleLow.m_dWidth = savedWidth;
                            }
                            // No separate dmwzd check here; the clip set from the iconRect that
                            // dmwzc returned already limits the drawing.
                            m_rd.DrawWithDrawData(highLowSeries.cjldv);
                        }

                        //Line.
                        if (highLowSeries.m_bLineVisible)
                        {
                            //Create draw data for line.
                            if ((highLowSeries.cjlch == null || legendBox.cjklq) | scrollBarsUsed)
                            {
                                LineJointMode savedJointMode = highLowSeries.m_lineStyle.cjkkw;

                                // The high line follows the same save, cap at 2, disable joints,
                                // build, restore pattern, cached in cjlch.
                                float savedWidth = (float) highLowSeries.m_lineStyle.m_dWidth;
                                if (2 < savedWidth)
                                {
                                    highLowSeries.m_lineStyle.m_dWidth = 2;
                                }

                                highLowSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                                DrawData.Dispose(highLowSeries.cjlch);
                                // The high line traces the upper boundary of the fill: left
                                // upperQuarter, middle top, right centerY.
                                highLowSeries.cjlch = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[] {new PointFloat(left, upperQuarter), new PointFloat(middle, top), new PointFloat(right, centerY)}, false, (float) highLowSeries.m_lineStyle.m_dWidth,
                                    highLowSeries.m_lineStyle.m_enumPattern, highLowSeries.m_lineStyle.m_iPatternScale, highLowSeries.m_lineStyle.m_enumAntiAliasing, highLowSeries.m_lineStyle.cjkkl.ToArgb(), highLowSeries.m_lineStyle.cjkkw, true, false);
                                highLowSeries.m_lineStyle.cjkkw = savedJointMode;
                                highLowSeries.m_lineStyle.m_dWidth = savedWidth;
                            }
                            m_rd.DrawWithDrawData(highLowSeries.cjlch);
                        }

                        //Low points.
                        float pointAreaSize = iconWidth/2f;
                        // The point area is half the icon width (iconWidth/2f). Each marker is
                        // scaled to at most half of that. Example: iconWidth 20 gives an area of
                        // 10, so a square point becomes 5x5, smaller than the point-line icon's
                        // markers.
                        if (highLowSeries.m_bPointsVisibleLow)
                        {
                            #region Shapes

                            //Create bitmap image texture if shape is bitmap.
                            if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Bitmap)
                            {
                                // Low point bitmaps use the texture handle cjkkd and get a new
                                // texture when it is negative or disposed.
                                if (highLowSeries.m_pointStyleLow.cjkkd < 0 || m_rd.IsTextureDisposed(highLowSeries.m_pointStyleLow.cjkkd))
                                {
                                    highLowSeries.m_pointStyleLow.cjkkd = m_rd.CreateTexture(highLowSeries.m_pointStyleLow.cjkke,
                                        highLowSeries.m_pointStyleLow.m_iBitmapAlphaLevel);
                                }
                            }

                            //Create draw data for shape.
                            if ((highLowSeries.cjldw == null || legendBox.cjklq) | scrollBarsUsed)
                            {
                                //Calculate maximum point width and height.
                                float pointWidth = (float) highLowSeries.m_pointStyleLow.m_dWidth;
                                float pointHeight = (float) highLowSeries.m_pointStyleLow.m_dHeight;
                                float borderWidth = (float) highLowSeries.m_pointStyleLow.m_dBorderWidth;

                                // Same aspect-preserving scaling as for line series, but limited
                                // by pointAreaSize in both directions. Example: a 10x20 point with
                                // area 10 becomes 2.5 wide and 5 high.
                                float aspectRatio = pointWidth/pointHeight;
                                if (aspectRatio < 1)
                                {
                                    highLowSeries.m_pointStyleLow.m_dWidth = 0.5f*pointAreaSize*aspectRatio;
                                    highLowSeries.m_pointStyleLow.m_dHeight = 0.5f*pointAreaSize;
                                }
                                else
                                {
                                    highLowSeries.m_pointStyleLow.m_dWidth = 0.5f*pointAreaSize;
                                    highLowSeries.m_pointStyleLow.m_dHeight = 0.5f*pointAreaSize/aspectRatio;
                                }

                                if (0 < borderWidth)
                                {
                                    //max 2 pixel line width
                                    highLowSeries.m_pointStyleLow.m_dBorderWidth = 2.0;
                                }

                                // The low marker is placed at the icon's horizontal middle and
                                // shifted down by iconHeight/2, which lands on the bottom edge.
                                // Flags also get the rotated quarter offset and are raised 4 more
                                // pixels.
                                int shapeX = iconX;
                                int shapeY = iconCenterY;
                                if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                                {
                                    float angle = (float) MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleLow.m_dAngle);
                                    Vector2 offset = new Vector2(0, iconHeight);
                                    Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(angle));
                                    offset.X = rotated.X/4;
                                    offset.Y = rotated.Y/4;
                                    shapeX -= (int) offset.X;
                                    shapeY += (int) offset.Y - 4;
                                }

                                if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Bitmap && highLowSeries.m_pointStyleLow.cjkkd < 0)
                                    highLowSeries.m_pointStyleLow.cjkkd = m_rd.CreateTexture(highLowSeries.m_pointStyleLow.cjkke,
                                        highLowSeries.m_pointStyleLow.m_iBitmapAlphaLevel);

                                // The low-point draw data is written into cjldw by ref while the
                                // size overrides are active; the original width, height and border
                                // are restored right after.
                                m_rd.MakeShapeListDrawData(
                                    ref highLowSeries.cjldw,
                                    new Arction.RenderingDefinitions.PointFloat[]
                                    {
                                        new PointFloat(shapeX + iconWidth/2, shapeY + iconHeight/2)
                                    },
                                    highLowSeries.m_pointStyleLow.qiqwl(), true, false, null, PointColoringTarget.Fill);

                                //Revert point width and height.
                                highLowSeries.m_pointStyleLow.m_dWidth = pointWidth;
                                highLowSeries.m_pointStyleLow.m_dHeight = pointHeight;
                                highLowSeries.m_pointStyleLow.m_dBorderWidth = borderWidth;
                            }

                            //Render.
                            m_rd.DrawWithDrawData(highLowSeries.cjldw);
                            #endregion
                        }

                        // High points are handled like low points but use m_pointStyleHigh, cache
                        // their draw data in cjlii, and have no extra 4-pixel flag shift.
                        if (highLowSeries.m_bPointsVisibleHigh)
                        {
                            #region Shapes

                            //Create bitmap image texture if shape is bitmap.
                            if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
                            {
                                // Same texture reuse rule as the low points, but for the high
                                // style's own cjkkd handle.
                                if (highLowSeries.m_pointStyleHigh.cjkkd < 0 || m_rd.IsTextureDisposed(highLowSeries.m_pointStyleHigh.cjkkd))
                                {
                                    highLowSeries.m_pointStyleHigh.cjkkd = m_rd.CreateTexture(highLowSeries.m_pointStyleHigh.cjkke,
                                        highLowSeries.m_pointStyleHigh.m_iBitmapAlphaLevel);
                                }
                            }

                            //Create draw data for shape.
                            if ((highLowSeries.cjlii == null || legendBox.cjklq) | scrollBarsUsed)
                            {
                                //Calculate maximum point width and height.
                                float pointWidth = (float) highLowSeries.m_pointStyleHigh.m_dWidth;
                                float pointHeight = (float) highLowSeries.m_pointStyleHigh.m_dHeight;
                                float borderWidth = (float) highLowSeries.m_pointStyleHigh.m_dBorderWidth;

                                // Same scaling as the low points; a zero height again gives an
                                // infinite ratio and a zero icon height.
                                float aspectRatio = pointWidth/pointHeight;
                                if (aspectRatio < 1)
                                {
                                    highLowSeries.m_pointStyleHigh.m_dWidth = 0.5f*pointAreaSize*aspectRatio;
                                    highLowSeries.m_pointStyleHigh.m_dHeight = 0.5f*pointAreaSize;
                                }
                                else
                                {
                                    highLowSeries.m_pointStyleHigh.m_dWidth = 0.5f*pointAreaSize;
                                    highLowSeries.m_pointStyleHigh.m_dHeight = 0.5f*pointAreaSize/aspectRatio;
                                }

                                if (0 < borderWidth)
                                {
                                    //max 2 pixel line width
                                    highLowSeries.m_pointStyleHigh.m_dBorderWidth = 2.0;
                                }

                                // The high marker sits at the middle of the icon, raised by
                                // iconHeight/2 from the center so that it lands on the top edge.
                                int shapeX = left;
                                int shapeY = iconCenterY;
                                if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                                {
                                    float angle = (float) MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleHigh.m_dAngle);
                                    Vector2 offset = new Vector2(0, iconHeight);
                                    Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(angle));
                                    offset.X = rotated.X/4;
                                    offset.Y = rotated.Y/4;
                                    shapeX -= (int) offset.X;
                                    shapeY += (int) offset.Y;
                                }

                                if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Bitmap && highLowSeries.m_pointStyleHigh.cjkkd < 0)
                                    highLowSeries.m_pointStyleHigh.cjkkd = m_rd.CreateTexture(highLowSeries.m_pointStyleHigh.cjkke,
                                        highLowSeries.m_pointStyleHigh.m_iBitmapAlphaLevel);

                                // The point is built while the high style's sizes are overridden;
                                // the sizes are restored right after the draw data is made.
                                m_rd.MakeShapeListDrawData(
                                    ref highLowSeries.cjlii,
                                    new Arction.RenderingDefinitions.PointFloat[]
                                    {
                                        new PointFloat(shapeX + iconWidth/2, shapeY - iconHeight/2)
                                    },
                                    highLowSeries.m_pointStyleHigh.qiqwl(), true, false, null, PointColoringTarget.Fill);

                                //Revert point width and height.
                                highLowSeries.m_pointStyleHigh.m_dWidth = pointWidth;
                                highLowSeries.m_pointStyleHigh.m_dHeight = pointHeight;
                                highLowSeries.m_pointStyleHigh.m_dBorderWidth = borderWidth;
                            }

                            //Render.
                            m_rd.DrawWithDrawData(highLowSeries.cjlii);
                            #endregion
                        }

                        // Restores the antialias state saved before the triangle fill and then the
                        // caller's clip, so nothing set in this branch outlasts it.
                        m_rd.EnableAntiAlias(antiAliasWasActive);
                        m_rd.SetClipRect(oldClipRect);
                    }

                    #endregion
                }
                    //Render PolygonSeries legend icon.
                else if (series is PolygonSeries)
                {
                    #region PolygonSeries

                    // Uses the same icon coordinates as the high-low branch, so the example values
                    // given there also apply here.
                    var polygonSeries = series as PolygonSeries;

                    int left = iconX;
                    int middle = left + iconWidth/2;
                    int right = left + iconWidth;
                    int top = iconCenterY - iconHeight/2;
                    int upperQuarter = top + iconHeight/4;
                    int centerY = top + iconHeight/2;
                    int bottom = top + iconHeight;
                    int lowerQuarter = bottom - iconHeight/4;

                    //Main area.
                    Rectangle iconRect = new Rectangle(left, top, iconWidth + 2, iconHeight + 2);
                    // Same enlarged iconRect and dmwzc gate. When it is rejected, the polygon icon
                    // is skipped entirely.
                    if (dmwzc(legendBox, ref iconRect))
                    {
                        Rectangle oldClipRect = m_rd.GetClipRect();
                        // Four triangles fill a six-sided shape: left bottom, left upperQuarter,
                        // middle top, right centerY, right lowerQuarter, middle bottom.
                        m_rd.SetClipRect(iconRect);

                        //Main area.
                        Arction.RenderingDefinitions.PointFloat[] triangles = new Arction.RenderingDefinitions.PointFloat[]
                            {
                                new PointFloat(left, upperQuarter),
                                new PointFloat(left, bottom),
                                new PointFloat(middle, bottom),
                                new PointFloat(left, upperQuarter),
                                new PointFloat(middle, bottom),
                                new PointFloat(middle, top),
                                new PointFloat(middle, bottom),
                                new PointFloat(right, centerY),
                                new PointFloat(middle, top),
                                new PointFloat(middle, bottom),
                                new PointFloat(right, lowerQuarter),
                                new PointFloat(right, centerY)
                            };


                        //Gradient colors.
                        int vertexCount = triangles.Length;
                        // Vertex colors use the same bottom-to-top percent as the high-low fill,
                        // blending the polygon fill's cjkkl toward cjkkp.
                        ColorRD[] vertexColors = new ColorRD[vertexCount];
                        for (int i = 0; i < vertexCount; i++)
                        {
                            double gradientPercent = 100*(((bottom - triangles[i].Y)/iconHeight));
                            vertexColors[i] = polygonSeries.m_fill.cjkkl.CalculateGradient(polygonSeries.m_fill.cjkkp, gradientPercent);
                        }

                        //Render as triangles.
                        bool antiAliasWasActive = m_rd.AntiAliasActive();
                        // Antialiasing is turned on before the fill and left on through the border
                        // draw; it is restored at the end of the branch.
                        m_rd.EnableAntiAlias(true);
                        DrawData triangleDrawData = null;
                        m_rd.MakeTriangleDrawData(ref triangleDrawData, triangles, vertexColors, false);
                        m_rd.DrawWithDrawData(triangleDrawData);
                        // The fill's draw data is not cached; it is rebuilt and disposed on every
                        // call.
                        DrawData.Dispose(triangleDrawData);

                        // The border is drawn only when m_bBorderVisible is set. It is cached in
                        // cjlgw and rebuilt under the same three conditions as the other icons.
                        if (polygonSeries.m_bBorderVisible)
                        {
                            //Create draw data for line.
                            if ((polygonSeries.cjlgw == null || legendBox.cjklq) | scrollBarsUsed)
                            {
                                DrawData.Dispose(polygonSeries.cjlgw);

                                LineJointMode savedJointMode = polygonSeries.m_lineStyle.cjkkw;
                                polygonSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;

                                float savedWidth = (float) polygonSeries.m_lineStyle.m_dWidth;
                                // The border width is capped at 2 for the icon, and the joint mode
                                // is disabled while building; both are restored right after.
                                if (savedWidth > 2)
                                {
                                    polygonSeries.m_lineStyle.m_dWidth = 2;
                                }

                                // The outline has seven points, with the first repeated at the
                                // end, and follows the edge of the filled shape so the border
                                // closes around it.
                                polygonSeries.cjlgw = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[]
                                {
                                    new PointFloat(left, bottom),
                                    new PointFloat(left, upperQuarter),
                                    new PointFloat(middle, top),
                                    new PointFloat(right, centerY),
                                    new PointFloat(right, lowerQuarter),
                                    new PointFloat(middle, bottom),
                                    new PointFloat(left, bottom)
                                }, false,
                                    (float) polygonSeries.m_lineStyle.m_dWidth, polygonSeries.m_lineStyle.m_enumPattern, polygonSeries.m_lineStyle.m_iPatternScale, polygonSeries.m_lineStyle.m_enumAntiAliasing, polygonSeries.m_lineStyle.cjkkl.ToArgb(),
                                    polygonSeries.m_lineStyle.cjkkw, true, false);

                                polygonSeries.m_lineStyle.cjkkw = savedJointMode;
                                polygonSeries.m_lineStyle.m_dWidth = savedWidth;
                            }
                            if (polygonSeries.m_lineStyle.m_enumAntiAliasing == LineAntialias.None)
                            {
                                m_rd.DrawWithDrawData(polygonSeries.cjlgw);
                            }
                            else
                            {
                                m_rd.EnableAntiAlias(true);
                                m_rd.DrawWithDrawData(polygonSeries.cjlgw);
                            }
                        }

                        // Restores antialiasing and the clip rectangle that were in place before
                        // the polygon icon was drawn.
                        m_rd.EnableAntiAlias(antiAliasWasActive);
                        m_rd.SetClipRect(oldClipRect);
                    }

                    #endregion
                }
            }

            //Background rectangle of text.
            textBackground = Rectangle.Empty;

            //Check if series is highlighted => Use mouse over legend box background.
            legendBoxXY = (legendBox as LegendBoxXY);
            // The text uses the legend box color cjknh when the series is being hovered (IdleOver)
            // and the box enables title-hover highlighting, or when the series reports itself
            // highlighted. Otherwise the textColor passed in is kept.
            if ((series.cjkkx == UserInteractiveObject.InteractionState.IdleOver &&
                 legendBoxXY.m_bHighlightSeriesWhenMouseOverTitle) || series.IsHighlighted())
            {
                textColor = legendBoxXY.cjknh;
            }

            //Series text rectangle.
            var textSize = wtejf(text, font);
            // The text size comes from wtejf for this text and font, and the rectangle starts at
            // (textX, textY).
            Rectangle textRect = new Rectangle(textX, textY, textSize.Width, textSize.Height);

            // When dmwzc accepts the text rectangle, the text is queued and the rectangle is
            // stored for clicks. Otherwise the stored rectangle is cleared, so a hidden item
            // cannot be clicked.
            if (dmwzc(legendBox, ref textRect))
            {
                //Clip series name if cannot fit to available space. Use EntireLine mode.
                if (textRect.Width < textSize.Width)
                {
                    // The width check after dmwzc shows the rectangle may come back narrower than
                    // the measured text. In that case dmwza shortens the text and its rectangle by
                    // ref, using the same measuring function. The shortened text then goes into
                    // the batch item, which is drawn later by whoever consumes textItems.
                    dmwza(ref text, font, wtejf, ref textRect, textX);
                }

                //Render legend box item text.
                textItems.Add(new BatchTextDrawItem(legendBox, null, text, new PointFloat(textX, textY), font, textColor, Alignment.Far, Alignment.Far, 0, ref textBackground));

                //Store series text rectangle from which it can be clicked.
                series.cjktm.vufjt = new Rectangle((int) textRect.X, (int) textRect.Y, (int) textRect.Width, (int) textRect.Height);
            }
            else
            {
                //No text space. Use empty rectangle.
                series.cjktm.vufjt = Rectangle.Empty;
            }

            // When showCheckBox is false, no checkbox is drawn and the stored checkbox rectangle
            // is not changed in this call.
            if (showCheckBox)
            {
                // The checkbox is square, checkBoxSize on each side, at (checkBoxX, itemY), which
                // is the same row that the bar and band icons use.
                Rectangle checkBoxRect = new Rectangle(checkBoxX, itemY, checkBoxSize, checkBoxSize);
                if (dmwzc(legendBox, ref checkBoxRect))
                {
                    //Render checkbox.
                    Rectangle
                        oldClipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(checkBoxRect);
                    // The checked state comes from series.m_bVisible, and the other three
                    // arguments are legend box settings. Drawing is clipped to the rectangle that
                    // dmwzc returned.
                    m_rd.DrawCheckBox(checkBoxX, itemY, checkBoxSize, legendBox.cjkno, series.m_bVisible, legendBox.cjkni, legendBox.cjknj);
                    m_rd.SetClipRect(oldClipRect);

                    //Store series checkbox rectangle from which it can be checked / unchecked.
                    series.cjktm.vufjs = new Rectangle((int) checkBoxRect.X, (int) checkBoxRect.Y, (int) checkBoxRect.Width, (int) checkBoxRect.Height);
                }
                else
                {
                    //No space for checkboxes. Do not store rectangle.
                    series.cjktm.vufjs = Rectangle.Empty;
                }
            }

            #endregion
        }
        #endregion //Legend

    }
}
