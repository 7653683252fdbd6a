/*
 * Draws one legend entry for an XY series: an icon chosen by series type, the series title and an
 * optional visibility checkbox. Line, point, polygon and high-low icons are built into draw data
 * cached on the series and reused. That cache is rebuilt when it is null, when the legend asks for
 * icons to be drawn always, or while a legend scrollbar is moving. Each drawing step saves the
 * renderer's clip rectangle, clips to the legend or icon area, draws, and then restores it. The
 * title is not drawn here; it is queued in the caller's batch text list. The title and checkbox
 * hit rectangles are stored on the series for later mouse tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using SharpDX.Mathematics;

namespace Arction.Wpf.SemibindableCharting
{
    #region public class LightningChartUltimate : System.Windows.Controls.ContentControl
    /// <summary>
    /// LightningChartUltimate Control
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, IViewCallbackHandler, IDisposable
    {
        /// <summary>
        /// x, y and size give the checkbox square, which also serves as the row band for bar and
        /// stock icons. iconX, iconY, iconWidth and iconHeight give the icon box, with iconY as its
        /// vertical centre: the rectangles below start at iconY - iconHeight / 2. textX and textY
        /// give the title origin. Icons and the checkbox are drawn at once through m_rd, but the
        /// title is only appended to drawList. The method also updates series.m_legendHitAreas on
        /// every call.
        /// </summary>
        private void DrawItems(LegendBoxBase legend, SeriesBaseXY series, string seriesTitle, Color seriesTitleColor, Font seriesTitleFont, int x, int y, int size, int iconX, int iconY, int iconWidth, int iconHeight, int textX, int textY, bool checkboxVisible, ref List<BatchTextDrawItem> drawList)
        {
            //if legend icons are really shown
            if (legend.m_bShowIcons)
            {
                //flag for drawing programs to redraw data objects when scrolling
                bool forceScrollRedraw = false;
                // Cached icon draw data is built from absolute pixel points such as (iconX,
                // iconY). So while either scrollbar is in any state other than Idle, entries move
                // between frames, and each cache below that tests this flag is rebuilt on every
                // call instead of reused.
                if (legend.m_horizontalScrollBar != null && legend.m_horizontalScrollBar.ScrollState != ScrollBarState.Idle) forceScrollRedraw = true;
                if (legend.m_verticalScrollBar != null && legend.m_verticalScrollBar.ScrollState != ScrollBarState.Idle) forceScrollRedraw = true;

                #region point/line series
                // The first type test that matches decides the icon, so the order of these
                // branches matters. AreaSeries and HighLowSeries are kept out of this branch
                // explicitly, which lets a HighLowSeries reach the HighLowSeriesBase branch
                // further down.
                if ((series is PointLineSeriesBase) && (!(series is AreaSeries)) && !(series is HighLowSeries))
                {
                    PointLineSeriesBase pls = (PointLineSeriesBase)series;
                    //draw line samples
                    if (pls.m_bLineVisible)
                    {
                        #region line series line drawing
                        // The line icon is one horizontal segment from (iconX, iconY) to (iconX +
                        // iconWidth, iconY). It uses the series' own line width, pattern,
                        // anti-aliasing and colour.
                        if ((pls.m_drawDataLegend == null) || (legend.m_legendBoxDrawIconsAlways) || forceScrollRedraw)
                        {
                            LineColorEffect distancecalculationvariable;
                            // The series' colour effect is set to Automatic only while the icon
                            // draw data is built, and the saved value is put back afterwards. So
                            // the icon is always built with Automatic, and the series' own line
                            // style is left as it was once this block finishes.
                            distancecalculationvariable = pls.m_lineStyle.m_dColorEffectAutoValue;
                            pls.m_lineStyle.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                            // The previous cached draw data is disposed and the field nulled
                            // before the new one is assigned. This releases its renderer resources
                            // instead of just overwriting the reference.
                            DrawData.DisposeAndNull(ref pls.m_drawDataLegend);
                            pls.m_drawDataLegend = m_rd.MakeLegendIconLineDrawData(iconWidth, new PointFloat[] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)(iconY)) }, false, pls.m_lineStyle.m_fWidth, pls.m_lineStyle.m_enumPattern, pls.m_lineStyle.m_enumAntiAliasing, pls.m_lineStyle.m_color.ToArgb(), pls.m_lineStyle.m_dColorEffectAutoValue, true, false);
                            pls.m_lineStyle.m_dColorEffectAutoValue = distancecalculationvariable;
                        }
                        //draw the licon
                        RectangleF newClipRect = GetLegendClipRect(legend, false);
                        // A clip area with zero or negative width or height means the entry lies
                        // outside the visible part of the legend, so nothing is drawn. Otherwise
                        // the clip is narrowed to the legend and restored afterwards, so later
                        // chart drawing is not confined to the legend box.
                        if (newClipRect.Width > 0 && newClipRect.Height > 0)
                        {
                            RectangleF previousClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(newClipRect);
                            m_rd.DrawWithDrawData(pls.m_drawDataLegend);
                            m_rd.SetClipRect(previousClipRect);
                        }
                        #endregion
                    }
                    //draw point samples
                    if (pls.m_bPointsVisible)
                    {
                        #region line series point drawing
                        //load bitmap if needed
                        if (pls.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            // Bitmap point shapes need a renderer texture. One is created when the
                            // stored index is negative, meaning none was created yet, or when the
                            // renderer reports the texture at that index as disposed.
                            if (pls.m_pointStyle.m_drawDataIndex < 0 || m_rd.IsTextureDisposed(pls.m_pointStyle.m_drawDataIndex))
                            {
                                pls.m_pointStyle.m_drawDataIndex = m_rd.CreateTexture(pls.m_pointStyle.m_bitmapImage, pls.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }
                        //create shape icons if needed
                        if (pls.m_drawDataLegendPointIndicators == null || (legend.m_legendBoxDrawIconsAlways) || forceScrollRedraw)
                        {
                            // The point style is resized to fit the icon while the shape list is
                            // built, and width, height and border width are restored afterwards. A
                            // positive border width becomes 2 for the icon. Example in a 20×10
                            // icon: a 10×5 point (ratio 2) becomes 0.5·20 = 10 wide and 0.5·10/2 =
                            // 2.5 high. A 4×8 point (ratio 0.5) becomes 0.5·20·0.5 = 5 wide and
                            // 0.5·10 = 5 high.
                            float originalpointwidth = pls.m_pointStyle.m_fWidth;
                            float originalpointheight = pls.m_pointStyle.m_fHeight;
                            float originalborderWidth = pls.m_pointStyle.m_fBorderWidth;
                            float aspectratio = originalpointwidth / originalpointheight;
                            if (aspectratio < 1)
                            {
                                pls.m_pointStyle.m_fWidth = 0.5f * (iconWidth) * (aspectratio);
                                pls.m_pointStyle.m_fHeight = 0.5f * (iconHeight);
                            }
                            else
                            {
                                pls.m_pointStyle.m_fWidth = 0.5f * (iconWidth);
                                pls.m_pointStyle.m_fHeight = 0.5f * (iconHeight) / (aspectratio);
                            }
                            //point border control
                            if (0 < pls.m_pointStyle.m_fBorderWidth)
                                pls.m_pointStyle.m_fBorderWidth = 2;
                            int newx = iconX;
                            int newy = iconY;
                            // Flag shapes are shifted by a quarter of the vector (0, iconHeight)
                            // rotated by the style's angle. At angle 0 the vector stays (0,
                            // iconHeight), so x is unchanged and y grows by iconHeight / 4. For a
                            // 12-pixel icon that is 3 pixels.
                            if (pls.m_pointStyle.m_enumShape == Shape.Flag || pls.m_pointStyle.m_enumShape == Shape.FlagLightning)
                            {
                                float angle = (float)(MathRoutines.DegreesAsRadians(pls.m_pointStyle.m_fAngle));
                                var c = Vector2.Transform(new Vector2(0, iconHeight), Matrix.RotationZ(angle));
                                var moved = new Vector2(c.X / 4F, c.Y / 4F);
                                newx -= (int)moved.X;
                                newy += (int)moved.Y;
                            }

                            // This second texture check tests only for a negative index. The
                            // disposed-texture case for Bitmap shapes is already handled at the
                            // top of this block.
                            if (pls.m_pointStyle.m_enumShape == Shape.Bitmap && pls.m_pointStyle.m_drawDataIndex < 0)
                            {
                                pls.m_pointStyle.m_drawDataIndex = m_rd.CreateTexture(pls.m_pointStyle.m_bitmapImage, pls.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                            // The single marker sits at the icon's horizontal centre, newx +
                            // iconWidth / 2 with integer division, on the icon's centre line. The
                            // draw data is written straight into the series' cached field through
                            // ref.
                            m_rd.MakeShapeListDrawData(ref pls.m_drawDataLegendPointIndicators, new PointFloat[] { new PointFloat(newx + iconWidth / 2, newy) }, pls.m_pointStyle.ConvertToShapeConfig(), true, false, null, PointColoringTarget.Point);
                            pls.m_pointStyle.m_fWidth = originalpointwidth;
                            pls.m_pointStyle.m_fHeight = originalpointheight;
                            pls.m_pointStyle.m_fBorderWidth = originalborderWidth;
                        }
                        //draw the icons
                        RectangleF newClipRect = GetLegendClipRect(legend, false);
                        if (newClipRect.Width > 0 && newClipRect.Height > 0)
                        {
                            RectangleF previousClipRect = m_rd.GetClipRect();
                            // Anti-aliasing is switched on for the point icons. Its previous state
                            // is restored after drawing, together with the clip rectangle, so the
                            // rest of the chart keeps its own setting.
                            bool previousAA = m_rd.AntiAliasActive();
                            //hack	- was forced to set anti-AA to true here, for certain driver versions if AA was not already true, icons would appear blocky.
                            m_rd.EnableAntiAlias(true);
                            m_rd.SetClipRect(newClipRect);
                            m_rd.DrawWithDrawData(pls.m_drawDataLegendPointIndicators);
                            m_rd.SetClipRect(previousClipRect);
                            m_rd.EnableAntiAlias(previousAA);
                        }
                        #endregion
                    }
                }
                #endregion
                #region line collection
                else if (series is LineCollection)
                {
                    // A LineCollection gets the same horizontal segment icon as a line series,
                    // cached in its own m_drawDataLegendLines field.
                    LineCollection pls = (LineCollection)series;
                    #region line series line drawing
                    if ((pls.m_drawDataLegendLines == null) || (legend.m_legendBoxDrawIconsAlways) || forceScrollRedraw)
                    {
                        LineColorEffect distancecalculationvariable;
                        distancecalculationvariable = pls.m_lineStyle.m_dColorEffectAutoValue;
                        pls.m_lineStyle.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                        // Here the old cache is disposed without being nulled first. The field is
                        // then overwritten on the next line.
                        DrawData.Dispose(pls.m_drawDataLegendLines);
                        pls.m_drawDataLegendLines = m_rd.MakeLegendIconLineDrawData(iconWidth, new PointFloat[] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)(iconY)) }, false, pls.m_lineStyle.m_fWidth, pls.m_lineStyle.m_enumPattern, pls.m_lineStyle.m_enumAntiAliasing, pls.m_lineStyle.m_color.ToArgb(), pls.m_lineStyle.m_dColorEffectAutoValue, true, false);
                        pls.m_lineStyle.m_dColorEffectAutoValue = distancecalculationvariable;
                    }
                    //draw the licon
                    RectangleF newClipRect = GetLegendClipRect(legend, false);
                    if (newClipRect.Width > 0 && newClipRect.Height > 0)
                    {
                        RectangleF previousClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(newClipRect);
                        m_rd.DrawWithDrawData(pls.m_drawDataLegendLines);
                        m_rd.SetClipRect(previousClipRect);
                    }
                    #endregion
                }
                #endregion
                #region constant lines
                else if (series is ConstantLine)
                {
                    // Constant lines use the same segment icon, but the line width is temporarily
                    // set to iconHeight / 4 with integer division, e.g. 3 for a 12-pixel icon. The
                    // icon's thickness therefore follows the icon size, not the line's own width.
                    // Width and colour effect are restored after building.
                    ConstantLine theLine = series as ConstantLine;
                    #region constant line drawing
                    if ((theLine.m_drawDataLegend == null) || (legend.m_legendBoxDrawIconsAlways) || forceScrollRedraw)
                    {
                        LineColorEffect distancecalculationvariable;
                        float lineThickness;
                        distancecalculationvariable = theLine.m_lineStyle.m_dColorEffectAutoValue;
                        lineThickness = theLine.m_lineStyle.m_fWidth;
                        theLine.m_lineStyle.m_fWidth = iconHeight / 4;
                        theLine.m_lineStyle.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                        DrawData.DisposeAndNull(ref theLine.m_drawDataLegend);
                        theLine.m_drawDataLegend = m_rd.MakeLegendIconLineDrawData(iconWidth, new PointFloat[] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)(iconY)) }, false, theLine.m_lineStyle.m_fWidth, theLine.m_lineStyle.m_enumPattern, theLine.m_lineStyle.m_enumAntiAliasing, theLine.m_lineStyle.m_color.ToArgb(), theLine.m_lineStyle.m_dColorEffectAutoValue, true, false);
                        theLine.m_lineStyle.m_dColorEffectAutoValue = distancecalculationvariable;
                        theLine.m_lineStyle.m_fWidth = lineThickness;
                    }
                    //draw the constant line icon;
                    RectangleF newClipRect = GetLegendClipRect(legend, false);
                    if (newClipRect.Width > 0 && newClipRect.Height > 0)
                    {
                        RectangleF previousClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(newClipRect);
                        m_rd.DrawWithDrawData(theLine.m_drawDataLegend);
                        m_rd.SetClipRect(previousClipRect);
                    }
                    #endregion
                }
                #endregion
                #region bars
                else if (series is BarSeries)
                {
                    BarSeries theBars = series as BarSeries;
                    #region bars drawing
                    // The bar icon uses its own Fill copied field by field from the series fill.
                    // It is rebuilt only when missing or when the legend draws icons always;
                    // scrolling alone does not rebuild it. The fill settings hold no icon
                    // position, because the rectangle is passed in when drawing.
                    if (theBars.m_fillLegendIcon == null || legend.m_legendBoxDrawIconsAlways)
                    {
                        if (theBars.m_fillLegendIcon != null) theBars.m_fillLegendIcon.Dispose();
                        theBars.m_fillLegendIcon = new Fill(theBars);
                        if (theBars.m_fillLegendIcon.m_bitmapFill != null) theBars.m_fillLegendIcon.m_bitmapFill.Dispose();
                        // Any bitmap fill the new Fill created is disposed before being replaced
                        // by BitmapFill.Copy of the series' bitmap fill. This keeps one bitmap per
                        // legend fill.
                        theBars.m_fillLegendIcon.m_bitmapFill = BitmapFill.Copy(theBars.m_fill.m_bitmapFill, true);
                        theBars.m_fillLegendIcon.m_bitmapSmoothingFilter = theBars.m_fill.m_bitmapSmoothingFilter;
                        theBars.m_fillLegendIcon.m_color = theBars.m_fill.m_color;
                        theBars.m_fillLegendIcon.m_colorGradient = theBars.m_fill.m_colorGradient;
                        theBars.m_fillLegendIcon.m_dGradientDirection = theBars.m_fill.m_dGradientDirection;
                        theBars.m_fillLegendIcon.m_enumGradientFillType = theBars.m_fill.m_enumGradientFillType;
                        theBars.m_fillLegendIcon.m_enumStyle = theBars.m_fill.m_enumStyle;
                        // Bitmap fills are switched to Stretch, so the whole image fits the small
                        // icon rectangle whatever layout the series fill itself uses.
                        if (theBars.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            theBars.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // itemRect is the icon box centred on iconY. GetClippedRectF receives it by
                    // reference against the legend area, and drawing goes ahead only when it
                    // returns true.
                    RectangleF itemRect = new RectangleF((float)iconX, (float)(iconY - iconHeight / 2), (float)iconWidth, (float)iconHeight);
                    // The bar fill is drawn in a rectangle inset by 3 pixels on each side
                    // horizontally, spanning the row from y to y + size. The clipped itemRect is
                    // passed as its bound.
                    if (GetClippedRectF(legend, ref itemRect, false))
                    {
                        //Draw something
                        this.RectangleFillCodeNew(new Rectangle(iconX + 3, y, iconWidth - 6, size), theBars.m_fillLegendIcon, true, itemRect);
                        //draw orientation mark
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            // Vertical bars get a 2-pixel black strip along the bottom of the row,
                            // at y + size - 2, drawn under the legend clip.
                            RectangleF originalClip = m_rd.GetClipRect();
                            RectangleF newClip = GetLegendClipRect(legend, false);
                            m_rd.SetClipRect(newClip);
                            m_rd.DrawRect(new RectangleF(iconX, y + size - 2, iconWidth, 2), Color.Black);
                            m_rd.SetClipRect(originalClip);
                        }
                        else
                        {
                            // Horizontal bars get a 2-pixel-wide black strip at iconX + 1,
                            // iconWidth tall and centred on the row. With size 12 and iconWidth 20
                            // it runs from y - (20 - 12) / 2 = y - 4 to y + 16. Its middle, y + 6,
                            // is the middle of the row.
                            RectangleF originalClip = m_rd.GetClipRect();
                            RectangleF newClip = GetLegendClipRect(legend, false);
                            m_rd.SetClipRect(newClip);
                            m_rd.DrawRect(new RectangleF(iconX + 1, y - (iconWidth - size) / 2, 2, iconWidth), Color.Black);
                            m_rd.SetClipRect(originalClip);
                        }
                    }
                    #endregion
                }
                #endregion
                #region bands
                else if (series is Band)
                {
                    Band theBand = series as Band;
                    #region bands drawing ****************************************************
                    // Band icons build their fill copy only when the cache is null. Neither the
                    // always-draw flag nor scrolling rebuilds it in this branch.
                    if (theBand.m_fillLegendIcon == null)
                    {
                        theBand.m_fillLegendIcon = Fill.Copy(theBand.m_fill, true);
                        if (theBand.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            theBand.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // Same inset fill rectangle as for bars, without an orientation mark.
                    RectangleF itemRect = new RectangleF((float)iconX, (float)(iconY - iconHeight / 2), (float)iconWidth, (float)iconHeight);
                    if (GetClippedRectF(legend, ref itemRect, false))
                    {
                        //Draw something
                        this.RectangleFillCodeNew(new Rectangle(iconX + 3, y, iconWidth - 6, size), theBand.m_fillLegendIcon, true, itemRect);
                    }
                    #endregion
                }
                #endregion
                #region stock chart
                else if (series is StockSeries)
                {
                    StockSeries theSeries = series as StockSeries;
                    #region fillUp&Down fills and overall legend rect cache
                    // Stock series keep two cached fills, one copied from m_fillUp and one from
                    // m_fillDown. Each is built once when null, with bitmap layouts set to Stretch
                    // like the bar icon.
                    if (theSeries.m_fillLegendIconUpCache == null)
                    {
                        theSeries.m_fillLegendIconUpCache = Fill.Copy(theSeries.m_fillUp, true);
                        if (theSeries.m_fillLegendIconUpCache.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            theSeries.m_fillLegendIconUpCache.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    if (theSeries.m_fillLegendIconDownCache == null)
                    {
                        theSeries.m_fillLegendIconDownCache = Fill.Copy(theSeries.m_fillDown, true);
                        if (theSeries.m_fillLegendIconDownCache.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            theSeries.m_fillLegendIconDownCache.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    #endregion
                    RectangleF itemRect = new RectangleF((float)iconX, (float)(iconY - iconHeight / 2), (float)iconWidth, (float)iconHeight);
                    if (GetClippedRectF(legend, ref itemRect, false))
                    {
                        #region draw up and down hats.
                        // wH2 is half the icon width less one pixel and xw4 is a quarter of it.
                        // For iconWidth 20 they are 9 and 5, so the up body covers iconX to iconX
                        // + 9 and the down body starts at iconX + 10.
                        int wH2 = (iconWidth - 2) / 2, xw4 = (iconWidth) / 4;
                        // Candlestick styles draw a stick plus a filled body in each half of the
                        // icon. The other styles draw a stick plus a stepped tick line.
                        if (theSeries.m_style == StockStyle.CandleStick || theSeries.m_style == StockStyle.OptimizedCandleStick)
                        {
                            //open up resion
                            RectangleF foo = new RectangleF(iconX + xw4 - theSeries.m_iStickWidth / 2 - 1, y - 2, theSeries.m_iStickWidth, iconHeight - 1);
                            // The up stick is m_iStickWidth wide, centred near the quarter point
                            // (iconX + xw4, minus half the stick and one pixel). It is drawn only
                            // where it survives clipping. The up body is 3/4 of the icon high and
                            // starts iconHeight / 3 + 1 above iconY.
                            if (GetClippedRectF(legend, ref foo, false))
                            {
                                m_rd.DrawRect(foo, theSeries.m_colorStickUp);
                            }
                            this.RectangleFillCodeNew(new Rectangle(iconX, iconY - iconHeight / 3 - 1, wH2, 3 * iconHeight / 4), theSeries.m_fillLegendIconUpCache, true, itemRect);
                            //close up region.
                            foo = new RectangleF(iconX + iconWidth - xw4 - theSeries.m_iStickWidth / 2 - 1, y - 2, theSeries.m_iStickWidth, iconHeight - 1);
                            // The down stick mirrors the up stick a quarter from the right edge in
                            // the down colour. The down fill body takes the right half of the
                            // icon.
                            if (GetClippedRectF(legend, ref foo, false))
                            {
                                m_rd.DrawRect(foo, theSeries.m_colorStickDown);
                            }
                            this.RectangleFillCodeNew(new Rectangle(iconX + iconWidth / 2, iconY - iconHeight / 3 - 1, wH2, 3 * iconHeight / 4), theSeries.m_fillLegendIconDownCache, true, itemRect);
                        }
                        else
                        {
                            //open up region line
                            int xt = iconX + xw4 - 2;
                            // Non-candlestick styles use a 2-pixel stick placed two pixels left of
                            // the quarter point.
                            RectangleF foo = new RectangleF(xt, y - 2, 2, iconHeight - 1);
                            if (GetClippedRectF(legend, ref foo, false))
                            {
                                m_rd.DrawRect(foo, theSeries.m_colorStickUp);
                            }
                            // This tick line is built for the current call only and disposed right
                            // after drawing, unlike the cached series icons. It runs from a short
                            // left tick at y + iconHeight - 6 across the stick to a right tick at
                            // y + 9, clipped to itemRect.
                            object drawData = m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat(xt - 3, y + iconHeight - 6), new PointFloat(xt, y + iconHeight - 6), new PointFloat(xt + 1, y + 9), new PointFloat(xt + 5, y + 9) }, true, 2, unchecked((LinePattern)(-1)), 1, LineAntialias.None, theSeries.m_colorStickUp.ToArgb(), LineJointMitering.Normal, false, false);
                            // The clip rectangle is saved here and restored after the temporary
                            // draw data is disposed.
                            RectangleF kala = m_rd.GetClipRect();
                            m_rd.SetClipRect(itemRect);
                            m_rd.DrawWithDrawData(drawData);
                            DrawData.Dispose(drawData);
                            m_rd.SetClipRect(kala);

                            //close up region line
                            xt = iconX + iconWidth - xw4 - 2;
                            // The down side reverses the ticks: the left tick is at y + 3 and the
                            // right tick is at y + iconHeight - 6.
                            foo = new RectangleF(xt, y - 2, 2, iconHeight - 1);
                            if (GetClippedRectF(legend, ref foo, false))
                            {
                                m_rd.DrawRect(foo, theSeries.m_colorStickDown);
                            }
                            drawData = m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat(xt - 3, y + 3), new PointFloat(xt, y + 3), new PointFloat(xt + 1, y + iconHeight - 6), new PointFloat(xt + 5, y + iconHeight - 6) }, true, 2, unchecked((LinePattern)(-1)), 1, LineAntialias.None, theSeries.m_colorStickDown.ToArgb(), LineJointMitering.Normal, false, false);
                            kala = m_rd.GetClipRect();
                            m_rd.SetClipRect(itemRect);
                            m_rd.DrawWithDrawData(drawData);
                            DrawData.Dispose(drawData);
                            m_rd.SetClipRect(kala);
                        }
                        #endregion
                    }
                }
                #endregion
                #region High low series
                else if (series is HighLowSeriesBase)
                {
                    HighLowSeriesBase theLegend = series as HighLowSeriesBase;

                    #region constants and helpers
                    // The icon grid has columns x1, x2, x3 (left, middle, right) and rows yt
                    // (top), ym (a quarter down), y2 (middle), yq (three quarters) and yb
                    // (bottom). Example with iconX 0, iconWidth 20, iconY 10 and iconHeight 12: x
                    // = 0, 10, 20 and yt, ym, y2, yq, yb = 4, 7, 10, 13, 16.
                    int x1 = iconX;
                    int x2 = x1 + iconWidth / 2;
                    int x3 = x1 + iconWidth;

                    int yt = iconY - iconHeight / 2;
                    int ym = yt + iconHeight / 4;
                    int y2 = yt + iconHeight / 2;
                    int yb = yt + iconHeight;
                    int yq = yb - iconHeight / 4;
                    #endregion

                    //work out whether all the thingies are inside the rectangle.
                    RectangleF itemRect = new RectangleF((float)x1, (float)yt, (float)(iconWidth + 2), (float)(iconHeight + 2));
                    // The clip box reaches two pixels past the icon's right and bottom edges.
                    // Lines, fill and markers are drawn only when it is at least partly visible.
                    if (GetClippedRectF(legend, ref itemRect, false))
                    {
                        //draw the symbol.
                        RectangleF previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(itemRect);
                        // Four triangles (twelve vertices) fill the icon. For HighLowSeries they
                        // fill the band between the upper path x1,ym → x2,yt → x3,y2 and the lower
                        // path x1,yb → x2,yq → x3,yq. For other HighLowSeriesBase types the fill
                        // goes down to yb.
                        PointFloat[] theIconTriangles = new PointFloat[0];
                        if (series is HighLowSeries)
                        {
                            theIconTriangles = new PointFloat[]{		new PointFloat((float)x1, (float)ym), new PointFloat((float)x1, (float)yb), new PointFloat((float)x2, (float)yq),
																		new PointFloat((float)x1, (float)ym), new PointFloat((float)x2, (float)yq), new PointFloat((float)x2, (float)yt),
                                                                        new PointFloat((float)x2, (float)yq), new PointFloat((float)x3, (float)y2), new PointFloat((float)x2, (float)yt),
                                                                        new PointFloat((float)x2, (float)yq), new PointFloat((float)x3, (float)yq), new PointFloat((float)x3, (float)y2) };
                        }
                        else
                        {//Produce fill triangles for open close chart
                            theIconTriangles = new PointFloat[]{		new PointFloat((float)x1, (float)ym), new PointFloat((float)x1, (float)yb), new PointFloat((float)x2, (float)yb),
																		new PointFloat((float)x1, (float)ym), new PointFloat((float)x2, (float)yb), new PointFloat((float)x2, (float)yt),
                                                                        new PointFloat((float)x2, (float)yb), new PointFloat((float)x3, (float)yb), new PointFloat((float)x2, (float)yt),
																		new PointFloat((float)x2, (float)yt), new PointFloat((float)x3, (float)yb), new PointFloat((float)x3, (float)y2) };
                        }
                        int iconVertexCount = theIconTriangles.Length;
                        Color[] theColors = new Color[iconVertexCount];
                        for (int a = 0; a < iconVertexCount; a++)
                        {
                            // Each vertex gets a colour from CalculateGradient with a percentage
                            // based on its height: 100 · (yb − Y) / iconHeight, computed in
                            // floating point because Y is a float. With the example grid, a vertex
                            // at yb gets 0, at ym 75 and at yt 100.
                            double fraction = 100f * ((yb - theIconTriangles[a].Y) / iconHeight);
                            theColors[a] = theLegend.m_fill.m_color.CalculateGradient(theLegend.m_fill.m_colorGradient, fraction);
                        }
                        bool previousAA = m_rd.AntiAliasActive();
                        m_rd.EnableAntiAlias(true);
                        // The triangle draw data is temporary. It is disposed straight after
                        // drawing and never stored on the series.
                        object fillDrawData = m_rd.MakeTriangleDrawData(theIconTriangles, theColors, false);
                        m_rd.DrawWithDrawData(fillDrawData);
                        DrawData.Dispose(fillDrawData);
                        //draw open marker
                        if (theLegend.m_bLineVisibleLow && (series is HighLowSeries))
                        {
                            // The low line is drawn only for HighLowSeries. It follows the lower
                            // edge of the fill, x1,yb → x2,yq → x3,yq. Any width above 2 is capped
                            // at 2 while the cache is built, and the width and colour effect are
                            // restored afterwards.
                            if ((theLegend.m_drawDataLegendLow == null) || legend.m_legendBoxDrawIconsAlways || forceScrollRedraw)
                            {
                                LineColorEffect distancecalculationvariable;
                                float lineThickness;
                                distancecalculationvariable = theLegend.m_lineStyleLow.m_dColorEffectAutoValue;
                                theLegend.m_lineStyleLow.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                                lineThickness = theLegend.m_lineStyleLow.m_fWidth;
                                if (lineThickness > 2) { theLegend.m_lineStyleLow.m_fWidth = 2; }
                                DrawData.Dispose(theLegend.m_drawDataLegendLow);
                                theLegend.m_drawDataLegendLow = m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat(x1, yb), new PointFloat(x2, yq), new PointFloat(x3, yq) }, false, theLegend.m_lineStyleLow.m_fWidth, theLegend.m_lineStyleLow.m_enumPattern, theLegend.m_lineStyleLow.m_iPatternScale, theLegend.m_lineStyleLow.m_enumAntiAliasing, theLegend.m_lineStyleLow.m_color.ToArgb(), theLegend.m_lineStyleLow.m_dColorEffectAutoValue, true, false);
                                theLegend.m_lineStyleLow.m_dColorEffectAutoValue = distancecalculationvariable;
                                theLegend.m_lineStyleLow.m_fWidth = lineThickness;
                            }
                            m_rd.DrawWithDrawData(theLegend.m_drawDataLegendLow);
                        }
                        //draw close marker
                        if (theLegend.m_bLineVisible)
                        {
                            // The high line is drawn for any HighLowSeriesBase with
                            // m_bLineVisible. It follows the upper path x1,ym → x2,yt → x3,y2,
                            // with the same cap of width 2 and the same restore of the style.
                            if ((theLegend.m_drawDataLegend == null) || legend.m_legendBoxDrawIconsAlways || forceScrollRedraw)
                            {
                                LineColorEffect dca_store;
                                float lt;
                                dca_store = theLegend.m_lineStyle.m_dColorEffectAutoValue;
                                lt = theLegend.m_lineStyle.m_fWidth;
                                if (2 < lt) { theLegend.m_lineStyle.m_fWidth = 2; }
                                theLegend.m_lineStyle.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                                DrawData.Dispose(theLegend.m_drawDataLegend);
                                theLegend.m_drawDataLegend = m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat(x1, ym), new PointFloat(x2, yt), new PointFloat(x3, y2) }, false, theLegend.m_lineStyle.m_fWidth, theLegend.m_lineStyle.m_enumPattern, theLegend.m_lineStyle.m_iPatternScale, theLegend.m_lineStyle.m_enumAntiAliasing, theLegend.m_lineStyle.m_color.ToArgb(), theLegend.m_lineStyle.m_dColorEffectAutoValue, true, false);
                                theLegend.m_lineStyle.m_dColorEffectAutoValue = dca_store;
                                theLegend.m_lineStyle.m_fWidth = lt;
                            }
                            m_rd.DrawWithDrawData(theLegend.m_drawDataLegend);
                        }
                        #region point indicators
                        // Markers in this branch are sized from pw2 = iconWidth / 2 rather than
                        // from the icon height. The longer side becomes half of pw2, a quarter of
                        // the icon width. With a 20-pixel icon: a 6×3 marker (ratio 2) becomes
                        // 5×2.5, and a 3×6 marker becomes 2.5×5.
                        float pw2 = iconWidth / 2f;
                        if (theLegend.m_bPointsVisibleLow)
                        {
                            #region lowpoints
                            if (theLegend.m_pointStyleLow.m_enumShape == Shape.Bitmap)
                            {
                                if (theLegend.m_pointStyleLow.m_iBitmapTextureIndex < 0 || m_rd.IsTextureDisposed(theLegend.m_pointStyleLow.m_iBitmapTextureIndex))
                                {
                                    theLegend.m_pointStyleLow.m_iBitmapTextureIndex = m_rd.CreateTexture(theLegend.m_pointStyleLow.m_bitmapImage, theLegend.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                }
                            }
                            // The low marker cache is rebuilt under the same conditions as the
                            // line caches. Width, height and border width are saved, changed for
                            // the icon (positive border becomes 2) and restored.
                            if ((theLegend.m_drawDataLegendPointIndicatorsLow == null) || legend.m_legendBoxDrawIconsAlways || forceScrollRedraw)
                            {
                                float originalamaxpointwidth;
                                float originalamaxpointheight;
                                float originalborderWidth;
                                float aspectratio;
                                originalamaxpointwidth = theLegend.m_pointStyleLow.m_fWidth;
                                originalamaxpointheight = theLegend.m_pointStyleLow.m_fHeight;
                                originalborderWidth = theLegend.m_pointStyleLow.m_fBorderWidth;
                                aspectratio = originalamaxpointwidth / originalamaxpointheight;
                                if (aspectratio < 1)
                                {
                                    theLegend.m_pointStyleLow.m_fWidth = 0.5f * (pw2) * (aspectratio);
                                    theLegend.m_pointStyleLow.m_fHeight = 0.5f * (pw2);
                                }
                                else
                                {
                                    theLegend.m_pointStyleLow.m_fWidth = 0.5f * (pw2);
                                    theLegend.m_pointStyleLow.m_fHeight = 0.5f * (pw2) / (aspectratio);
                                }

                                //point border control
                                if (0 < theLegend.m_pointStyleLow.m_fBorderWidth)
                                    theLegend.m_pointStyleLow.m_fBorderWidth = 2;
                                int newx = iconX;
                                int newy = iconY;
                                // Low markers sit at the bottom edge, newy + iconHeight / 2, in
                                // the centre column. Flags shift as in the point/line branch but
                                // move up 4 pixels more. At angle 0 with iconHeight 12 that gives
                                // +3 − 4 = −1.
                                if (theLegend.m_pointStyleLow.m_enumShape == Shape.Flag || theLegend.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                                {
                                    float angle = (float)(MathRoutines.DegreesAsRadians(theLegend.m_pointStyleLow.m_fAngle));
                                    var c = Vector2.Transform(new Vector2(0, iconHeight), Matrix.RotationZ(angle));
                                    var moved = new Vector2(c.X / 4F, c.Y / 4F);
                                    newx -= (int)moved.X;
                                    newy += (int)moved.Y - 4;
                                }

                                // As in the point/line branch, this later check only creates a
                                // texture when the index is still negative.
                                if (theLegend.m_pointStyleLow.m_enumShape == Shape.Bitmap && theLegend.m_pointStyleLow.m_iBitmapTextureIndex < 0)
                                {
                                    theLegend.m_pointStyleLow.m_iBitmapTextureIndex = m_rd.CreateTexture(theLegend.m_pointStyleLow.m_bitmapImage, theLegend.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                }
                                m_rd.MakeShapeListDrawData(ref theLegend.m_drawDataLegendPointIndicatorsLow, new PointFloat[] { new PointFloat(newx + iconWidth / 2, newy + iconHeight / 2) }, theLegend.m_pointStyleLow.ConvertToShapeConfig(), true, false, null, PointColoringTarget.Point);
                                theLegend.m_pointStyleLow.m_fWidth = originalamaxpointwidth;
                                theLegend.m_pointStyleLow.m_fHeight = originalamaxpointheight;
                                theLegend.m_pointStyleLow.m_fBorderWidth = originalborderWidth;

                            }
                            m_rd.DrawWithDrawData(theLegend.m_drawDataLegendPointIndicatorsLow);
                            #endregion
                        }
                        if (theLegend.m_bPointsVisibleHigh)
                        {
                            #region highpoints
                            if (theLegend.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
                            {
                                if (theLegend.m_pointStyleHigh.m_iBitmapTextureIndex < 0 || m_rd.IsTextureDisposed(theLegend.m_pointStyleHigh.m_iBitmapTextureIndex))
                                {
                                    theLegend.m_pointStyleHigh.m_iBitmapTextureIndex = m_rd.CreateTexture(theLegend.m_pointStyleHigh.m_bitmapImage, theLegend.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                }
                            }
                            // High markers are cached in m_drawDataLegendPointIndicators, the same
                            // field the high line's neighbour cache naming follows. They sit at
                            // the top edge, newy - iconHeight / 2, and flags get the plain
                            // quarter-vector shift.
                            if ((theLegend.m_drawDataLegendPointIndicators == null) || legend.m_legendBoxDrawIconsAlways || forceScrollRedraw)
                            {
                                float originalamaxpointwidth;
                                float originalamaxpointheight;
                                float originalborderWidth;
                                float aspectratio;
                                originalamaxpointwidth = theLegend.m_pointStyleHigh.m_fWidth;
                                originalamaxpointheight = theLegend.m_pointStyleHigh.m_fHeight;
                                originalborderWidth = theLegend.m_pointStyleHigh.m_fBorderWidth;
                                aspectratio = originalamaxpointwidth / originalamaxpointheight;
                                if (aspectratio < 1)
                                {
                                    theLegend.m_pointStyleHigh.m_fWidth = 0.5f * (pw2) * (aspectratio);
                                    theLegend.m_pointStyleHigh.m_fHeight = 0.5f * (pw2);
                                }
                                else
                                {
                                    theLegend.m_pointStyleHigh.m_fWidth = 0.5f * (pw2);
                                    theLegend.m_pointStyleHigh.m_fHeight = 0.5f * (pw2) / (aspectratio);
                                }

                                //point border control
                                if (0 < theLegend.m_pointStyleHigh.m_fBorderWidth)
                                    theLegend.m_pointStyleHigh.m_fBorderWidth = 2;
                                int newx = iconX;
                                int newy = iconY;

                                if (theLegend.m_pointStyleHigh.m_enumShape == Shape.Flag || theLegend.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                                {
                                    float angle = (float)(MathRoutines.DegreesAsRadians(theLegend.m_pointStyleHigh.m_fAngle));
                                    var c = Vector2.Transform(new Vector2(0, iconHeight), Matrix.RotationZ(angle));
                                    var moved = new Vector2(c.X / 4F, c.Y / 4F);
                                    newx -= (int)moved.X;
                                    newy += (int)moved.Y;
                                }
                                if (theLegend.m_pointStyleHigh.m_enumShape == Shape.Bitmap && theLegend.m_pointStyleHigh.m_iBitmapTextureIndex < 0)
                                {
                                    theLegend.m_pointStyleHigh.m_iBitmapTextureIndex = m_rd.CreateTexture(theLegend.m_pointStyleHigh.m_bitmapImage, theLegend.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                }
                                m_rd.MakeShapeListDrawData(ref theLegend.m_drawDataLegendPointIndicators, new PointFloat[] { new PointFloat(newx + iconWidth / 2, newy - iconHeight / 2) }, theLegend.m_pointStyleHigh.ConvertToShapeConfig(), true, false, null, PointColoringTarget.Point);
                                theLegend.m_pointStyleHigh.m_fWidth = originalamaxpointwidth;
                                theLegend.m_pointStyleHigh.m_fHeight = originalamaxpointheight;
                                theLegend.m_pointStyleHigh.m_fBorderWidth = originalborderWidth;

                            }
                            m_rd.DrawWithDrawData(theLegend.m_drawDataLegendPointIndicators);
                            #endregion
                        }
                        #endregion
                        //return to original situation after drawing the thingies.
                        m_rd.EnableAntiAlias(previousAA);
                        // Anti-aliasing and clip are restored only inside this visible branch,
                        // which is the only place they were changed.
                        m_rd.SetClipRect(previousClip);
                    }
                }
                #endregion
                #region Polygon series
                else if (series is PolygonSeries)
                {
                    // The polygon icon uses the same grid. Its fill is the area under the outline
                    // x1,ym → x2,yt → x3,y2 → x3,yq → x2,yb, split into four triangles and
                    // coloured with the same height-based gradient as the high-low icon.
                    PolygonSeries theLegend = series as PolygonSeries;

                    #region constants and helpers
                    int x1 = iconX;
                    int x2 = x1 + iconWidth / 2;
                    int x3 = x1 + iconWidth;

                    int yt = iconY - iconHeight / 2;
                    int ym = yt + iconHeight / 4;
                    int y2 = yt + iconHeight / 2;
                    int yb = yt + iconHeight;
                    int yq = yb - iconHeight / 4;
                    #endregion

                    //work out whether all the thingies are inside the rectangle.
                    RectangleF itemRect = new RectangleF((float)x1, (float)yt, (float)(iconWidth + 2), (float)(iconHeight + 2));
                    if (GetClippedRectF(legend, ref itemRect, false))
                    {
                        //draw the fill symbol
                        RectangleF previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(itemRect);
                        PointFloat[] theIconTriangles = new PointFloat[]{	new PointFloat((float)x1,	(float)ym),
                                                                            new PointFloat((float)x1,	(float)yb),
																			new PointFloat((float)x2,	(float)yb),
																			new PointFloat((float)x1,	(float)ym),
                                                                            new PointFloat((float)x2,	(float)yb),
																			new PointFloat((float)x2,	(float)yt),
                                                                            new PointFloat((float)x2,	(float)yb),
                                                                            new PointFloat((float)x3,	(float)y2),
																			new PointFloat((float)x2,	(float)yt),
                                                                            new PointFloat((float)x2,	(float)yb),
                                                                            new PointFloat((float)x3,	(float)yq),
                                                                            new PointFloat((float)x3,	(float)y2)  };
                        int iconVertexCount = theIconTriangles.Length;
                        Color[] theColors = new Color[iconVertexCount];
                        for (int a = 0; a < iconVertexCount; a++)
                        {
                            double fraction = 100f * ((yb - theIconTriangles[a].Y) / iconHeight);
                            theColors[a] = theLegend.m_fill.m_color.CalculateGradient(theLegend.m_fill.m_colorGradient, fraction);
                        }
                        bool previousAA = m_rd.AntiAliasActive();
                        m_rd.EnableAntiAlias(true);

                        object fillDrawData = m_rd.MakeTriangleDrawData(theIconTriangles, theColors, false);
                        m_rd.DrawWithDrawData(fillDrawData);
                        DrawData.Dispose(fillDrawData);
                        //draw border
                        if (theLegend.m_bBorderVisible)
                        {
                            // The border cache is one closed seven-point path around the fill,
                            // starting and ending at (x1, yb). Any width above 2 is capped while
                            // it is built, and width and colour effect are restored afterwards.
                            if ((theLegend.m_drawDataLegendBorder == null) || legend.m_legendBoxDrawIconsAlways || forceScrollRedraw)
                            {
                                DrawData.Dispose(theLegend.m_drawDataLegendBorder);
                                LineColorEffect distancecalculationvariable;
                                float lineThickness;
                                distancecalculationvariable = theLegend.m_lineStyle.m_dColorEffectAutoValue;
                                theLegend.m_lineStyle.m_dColorEffectAutoValue = LineColorEffect.Automatic;
                                lineThickness = theLegend.m_lineStyle.m_fWidth;
                                if (lineThickness > 2) { theLegend.m_lineStyle.m_fWidth = 2; }
                                theLegend.m_drawDataLegendBorder = m_rd.MakeLineDrawData(new PointFloat[] { new PointFloat(x1, yb), new PointFloat(x1, ym), new PointFloat(x2, yt), new PointFloat(x3, y2), new PointFloat(x3, yq), new PointFloat(x2, yb), new PointFloat(x1, yb) }, false, theLegend.m_lineStyle.m_fWidth, theLegend.m_lineStyle.m_enumPattern, theLegend.m_lineStyle.m_iPatternScale, theLegend.m_lineStyle.m_enumAntiAliasing, theLegend.m_lineStyle.m_color.ToArgb(), theLegend.m_lineStyle.m_dColorEffectAutoValue, true, false);
                                theLegend.m_lineStyle.m_dColorEffectAutoValue = distancecalculationvariable;
                                theLegend.m_lineStyle.m_fWidth = lineThickness;
                            }
                            // Anti-aliasing was already enabled for the fill above. When the line
                            // style asks for anti-aliasing, this branch enables it again before
                            // drawing the border.
                            if (theLegend.m_lineStyle.m_enumAntiAliasing == LineAntialias.None)
                            {
                                m_rd.DrawWithDrawData(theLegend.m_drawDataLegendBorder);
                            }
                            else
                            {
                                m_rd.EnableAntiAlias(true);
                                m_rd.DrawWithDrawData(theLegend.m_drawDataLegendBorder);
                            }
                        }
                        m_rd.EnableAntiAlias(previousAA);
                        m_rd.SetClipRect(previousClip);
                    }
                }
                #endregion
            }
            #region color decision
            //final text color decision.
            RectangleF itemRect1 = RectangleF.Empty;
            LegendBoxXY legendXY = legend as LegendBoxXY;
            // The title switches to the legend's highlight colour in two cases. Either the series
            // is in the IdleMouseOver state and the legend highlights on title hover, or the
            // series reports itself as highlighted.
            if ((series.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legendXY.m_bHighlightSeriesWhenMouseOverTitle) || series.IsHighlighted())
                seriesTitleColor = legendXY.m_colorHighlightSeriesTitle;
            #endregion
            #region text drawing
            // The title is measured with the shared text measurer. The rectangle at (textX, textY)
            // with that size is then clipped to the legend.
            Rectangle textSizef = m_textSizeMeasurer(seriesTitle, seriesTitleFont);
            RectangleF textRectf = new RectangleF(textX, textY, textSizef.Width, textSizef.Height);
            if (GetClippedRectF(legend, ref textRectf, false))
            {
                // If clipping left the rectangle narrower than the measured text,
                // GetShortClippedText shortens seriesTitle to fit textRectf. The queued item still
                // starts at (textX, textY).
                if (textRectf.Width < textSizef.Width)
                {
                    GetShortClippedText(ref seriesTitle, seriesTitleFont, m_textSizeMeasurer, ref textRectf);
                }
                // The title is queued rather than drawn, with itemRect1 (starting Empty) passed by
                // reference. The caller draws the whole drawList later.
                drawList.Add(new BatchTextDrawItem(legend, null,
                    seriesTitle, new PointFloat(textX, textY), seriesTitleFont, seriesTitleColor, Alignment.Beginning, Alignment.Beginning,
                    0.0, ref itemRect1));
                // The hit area stores the clipped rectangle truncated to integers. When the title
                // is clipped out entirely, it is reset to Empty, so mouse tests do not match an
                // area from an earlier pass.
                series.m_legendHitAreas.TitleArea = new Rectangle((int)textRectf.X, (int)textRectf.Y, (int)textRectf.Width, (int)textRectf.Height);
            }
            else
            {
                series.m_legendHitAreas.TitleArea = Rectangle.Empty;
            }
            #endregion
            #region draw checkbox
            if (checkboxVisible)
            {
                // The checkbox is a size×size square at (x, y). Its checked state comes from
                // series.m_bVisible and its colours from the legend, and it is drawn clipped to
                // its own visible part. When checkboxVisible is false, CheckBoxArea is left
                // untouched here.
                RectangleF boxRectf = new RectangleF(x, y, size, size);
                if (GetClippedRectF(legend, ref boxRectf, false))
                {
                    RectangleF theClipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(boxRectf);
                    m_rd.DrawCheckBox(x, y, size, legend.StateNew, series.m_bVisible, legend.m_colorCheckBox, legend.m_colorCheckMark);
                    m_rd.SetClipRect(theClipRect);
                    series.m_legendHitAreas.CheckBoxArea = new Rectangle((int)boxRectf.X, (int)boxRectf.Y, (int)boxRectf.Width, (int)boxRectf.Height);
                }
                else
                {
                    // A fully clipped checkbox clears its hit area, so clicks cannot toggle a
                    // series whose box is not shown.
                    series.m_legendHitAreas.CheckBoxArea = Rectangle.Empty;
                }
            }
            #endregion
        }		//End of function DrawItems.
    }		//End of class.
    #endregion
}		//End of namespace
