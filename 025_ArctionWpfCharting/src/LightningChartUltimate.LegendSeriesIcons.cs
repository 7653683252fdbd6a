/*
 * Draws one series row of a chart legend box: an icon chosen by the series type when
 * legendBox.m_bShowIcons is set, then the series title, then an optional visibility checkbox. The
 * type tests run in a fixed order, so the first matching branch wins. Line, point and border icons
 * are built into DrawData cached on the series and rebuilt only when the cache is missing, when
 * legendBox.LB is true, or when either scroll bar has a nonzero PN. Style fields are overwritten
 * while an icon is built and restored afterwards. Each draw saves the renderer's clip rectangle
 * and puts it back; the title is only queued into textItems, and the title and checkbox rectangles
 * are written back to series.GIB.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
	/// <summary>
    /// Chart control.
	/// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
	{
        /// <summary>
        /// Positions arrive already laid out: iconX and iconCenterY place the icon, textX and textY
        /// the title, and checkBoxX, rowY and rowHeight the checkbox row. Icons and the checkbox
        /// are drawn at once through m_rd, but the title is not drawn here; it is appended to
        /// textItems. The method also changes the series: it replaces cached icon DrawData, may
        /// create textures and fills, and sets series.GIB.C on every call, plus GIB.A when
        /// showCheckBox is true.
        /// </summary>
        private void CID(LegendBoxBase legendBox, SeriesBaseXY series, String text, System.Drawing.Color textColor, System.Drawing.Font font, int checkBoxX, int rowY, int rowHeight, int iconX, int iconCenterY, int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            #region ICONS
            // With icons hidden the whole icon block is skipped, so no icon cache is built or
            // refreshed and the row gets only its text and checkbox.
            if (legendBox.m_bShowIcons)
            {
                // Find out if it is going to be necessary to update the legend icon and
                // materials that are involved.
                bool bLegendIconUpdateNecessary = false;
                // A nonzero PN on either scroll bar forces the line, point and border caches below
                // to be rebuilt on this call even when they exist; the two checks are independent,
                // so either bar alone is enough.
                if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.PN != 0) bLegendIconUpdateNecessary = true;
                if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.PN != 0) bLegendIconUpdateNecessary = true;

                // AreaSeries and HighLowSeries are excluded here, so they fall through to the
                // later type tests instead of getting this line-and-points icon.
                if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
                {
                    PointLineSeriesBase pts = (series as PointLineSeriesBase);

                    // Line draw
                    if (pts.m_bLineVisible)
                    {
                        // Update the data for icon, only if it is necessary.
                        if (pts.UIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                        {
                            // The line style's KBB is switched to ZB.C only while the icon data is
                            // built and is put back right after, so the series keeps its own
                            // setting for normal rendering.
                            global::A.ZB effectTemp = pts.m_lineStyle.KBB;
                            pts.m_lineStyle.KBB = global::A.ZB.C;

                            // The old cache is disposed and nulled before the replacement is
                            // built, so each rebuild releases the previous DrawData.
                            DrawData.DisposeAndNull(ref pts.UIB);
                            // The icon line runs horizontally across the full icon width at the
                            // vertical centre, e.g. iconX 10, iconWidth 30 and iconCenterY 20 give
                            // a segment from (10,20) to (40,20), drawn with the series' own width,
                            // pattern, anti-aliasing and colour.
                            pts.UIB = m_rd.MakeLegendIconLineDrawData(
                                iconWidth,
                                new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(iconX, iconCenterY),
                                    new PointFloat(iconX + iconWidth, iconCenterY)},
                                false,
                                pts.m_lineStyle.m_fWidth,
                                pts.m_lineStyle.m_enumPattern,
                                pts.m_lineStyle.m_enumAntiAliasing,
                                pts.m_lineStyle.m_color.ToArgb(),
                                pts.m_lineStyle.KBB,
                                true,
                                false);

                            pts.m_lineStyle.KBB = effectTemp;
                        } // if (pts.UIB == null || legendBox.LB || bLegendIconUpdateNecessary)

                        // Drawing is skipped when the rectangle returned by BID has zero or
                        // negative width or height; the cached data is still kept for a later
                        // call.
                        RectangleF iconRect = BID(legendBox, false);
                        if (iconRect.Width > 0 && iconRect.Height > 0)
                        {
							// The previous clip is restored after the draw so that later legend
							// content is not clipped to this icon.
							RectangleF rectOldC = m_rd.GetClipRect();
                            m_rd.SetClipRect(iconRect);
                            m_rd.DrawWithDrawData(pts.UIB);
                            m_rd.SetClipRect(rectOldC);
                        }

                    } // if(pts.m_bLineVisible)


                    // Points draw
                    if (pts.m_bPointsVisible)
                    {
                        // BitmapPoints can't work without a texture!
                        if (pts.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            // A texture handle below zero, or one the renderer reports as
                            // disposed, is recreated from the bitmap and its alpha level before
                            // the icon is built or drawn.
                            if (pts.m_pointStyle.DIB < 0 || m_rd.IsTextureDisposed(pts.m_pointStyle.DIB))
                            {
                                pts.m_pointStyle.DIB = m_rd.CreateTexture(pts.m_pointStyle.m_bitmapImage, pts.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }

                        // Update the data for icon, only if it is necessary.
                        if (pts.VIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                        {
                            // The style's real width, height and border width are saved because
                            // they are overwritten with icon-sized values for the build and must
                            // be put back afterwards.
                            float temp_m_fPointWidth = pts.m_pointStyle.m_fWidth;
                            float temp_m_fPointHeight = pts.m_pointStyle.m_fHeight;
                            float temp_m_fPointBorderWidth = pts.m_pointStyle.m_fBorderWidth;

                            // The larger side is fitted to half the icon and the other scaled by
                            // the aspect ratio: width 10 and height 20 give ratio 0.5, so with
                            // iconWidth 30 and iconHeight 16 the icon point is 7.5 by 8; width 20
                            // and height 10 give ratio 2 and a 15 by 4 point. A zero height with
                            // positive width gives an infinite ratio, which takes the second
                            // branch and yields zero height.
                            float ratio = temp_m_fPointWidth / temp_m_fPointHeight;
                            if (ratio < 1f)
                            {
                                pts.m_pointStyle.m_fWidth = 0.5f * iconWidth * Convert.ToSingle(ratio);
                                pts.m_pointStyle.m_fHeight = 0.5f * iconHeight;
                            }
                            else
                            {
                                pts.m_pointStyle.m_fWidth = 0.5f * iconWidth;
                                pts.m_pointStyle.m_fHeight = 0.5f * iconHeight / Convert.ToSingle(ratio);
                            }
                            // Any positive border becomes exactly 2 for the icon whatever the
                            // series uses; a zero or negative border is left as it is.
                            if (0 < pts.m_pointStyle.m_fBorderWidth)
                            {
                                pts.m_pointStyle.m_fBorderWidth = 2;
                            }

                            // The shape is anchored at the icon's left edge and vertical centre;
                            // half the icon width is added when the draw data is made.
                            int origoX = iconX;
                            int origoY = iconCenterY;

                            // Flag point shape offset
                            if (pts.m_pointStyle.m_enumShape == Shape.Flag || pts.m_pointStyle.m_enumShape == Shape.FlagLightning)
                            {
                                // For flag shapes the vector (0, iconHeight) is rotated by the
                                // flag angle and a quarter of it shifts the anchor, with the int
                                // casts truncating toward zero: at angle 0 and iconHeight 16 the
                                // rotated vector is (0,16), so origoX is unchanged and origoY
                                // grows by 4.
                                float fRad = Convert.ToSingle(MathRoutines.DegreesAsRadians(Convert.ToDouble(pts.m_pointStyle.m_fAngle)));

                                SharpDX.Vector2 zero = new SharpDX.Vector2(0, iconHeight);

                                SharpDX.Vector4 v = SharpDX.Vector2.Transform(zero, SharpDX.Matrix.RotationZ(fRad));

                                zero.X = v.X / 4;
                                zero.Y = v.Y / 4;
                                origoX -= (int)zero.X;
                                origoY += (int)zero.Y;
                            }

                            // Make sure texture is allocated correctly for rendering engine.
                            if (pts.m_pointStyle.m_enumShape == Shape.Bitmap && pts.m_pointStyle.DIB < 0)
                            {
                                pts.m_pointStyle.DIB = m_rd.CreateTexture(pts.m_pointStyle.m_bitmapImage, pts.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }

                            // The single point is placed at the horizontal middle of the icon,
                            // e.g. iconX 10 and iconWidth 30 give x 25 with integer halving.
                            // ExtensionsClass.YC is given the point style while it still holds the
                            // icon sizes set above, and the result goes into pts.VIB by reference.
                            m_rd.MakeShapeListDrawData(ref pts.VIB, new Arction.RenderingDefinitions.PointFloat[] { new PointFloat(origoX + iconWidth / 2, origoY) },
                                ExtensionsClass.YC(pts.m_pointStyle), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.Fill);

                            // restore width and height state
                            pts.m_pointStyle.m_fWidth = temp_m_fPointWidth;
                            // Restoring after the build keeps the series' plotted points at their
                            // configured size and border.
                            pts.m_pointStyle.m_fHeight = temp_m_fPointHeight;
                            pts.m_pointStyle.m_fBorderWidth = temp_m_fPointBorderWidth;

                        } // if (pts.VIB == null || legendBox.LB || bLegendIconUpdateNecessary)

                        // Draw.
                        // Clipping prevents 'bleed' from icons outside of proper line.
                        RectangleF iconRect = BID(legendBox, false);
                        // Both the clip and the anti-aliasing state are saved and restored around
                        // the draw; anti-aliasing is forced on for the point icon whatever the
                        // chart's current setting.
                        if (iconRect.Width > 0 && iconRect.Height > 0)
                        {
                            RectangleF clipRectangleOld = m_rd.GetClipRect();
                            bool antiAliasOld = m_rd.AntiAliasActive();
                            m_rd.EnableAntiAlias(true);
                            m_rd.SetClipRect(iconRect);
                            m_rd.DrawWithDrawData(pts.VIB);
                            m_rd.SetClipRect(clipRectangleOld);
                            m_rd.EnableAntiAlias(antiAliasOld);
                        }
                    } // if(pts.m_bPointsVisible)

                }
                else if (series is LineCollection)
                {
                    #region LINE COLLECTION SERIES ICON

                    // Update the data for icon in LineCollection case
                    LineCollection line = (series as LineCollection);

                    // Same rebuild rule as the line icon: a missing cache, legendBox.LB, or a
                    // nonzero scroll bar PN.
                    if (line.UQB == null || legendBox.LB || bLegendIconUpdateNecessary)
                    {
                        global::A.ZB effectTemp = line.m_lineStyle.KBB;
                        line.m_lineStyle.KBB = global::A.ZB.C;

                        // Here the old data is disposed but not nulled before the new value is
                        // assigned over it.
                        DrawData.Dispose(line.UQB);
                        line.UQB = m_rd.MakeLegendIconLineDrawData(iconWidth,
                            new Arction.RenderingDefinitions.PointFloat[]{
                            new PointFloat(iconX, iconCenterY),
                            new PointFloat(iconX + iconWidth, iconCenterY)},
                        false,
                        line.m_lineStyle.m_fWidth,
                        line.m_lineStyle.m_enumPattern,
                        line.m_lineStyle.m_enumAntiAliasing,
                        line.m_lineStyle.m_color.ToArgb(),
                        line.m_lineStyle.KBB,
                        true,
                        false);

                        // Only KBB needs restoring here; the line collection's width is used as
                        // configured.
                        line.m_lineStyle.KBB = effectTemp;

                    } // if (line.UQB == null || legendBox.LB || bLegendIconUpdateNecessary)

                    // Drawn only when BID yields a rectangle with positive width and height, like
                    // the line icon above.
                    System.Drawing.RectangleF iconRect = BID(legendBox, false);
                    if (iconRect.Width > 0 && iconRect.Height > 0)
                    {
						System.Drawing.RectangleF rectOldC = m_rd.GetClipRect();
                        m_rd.SetClipRect(iconRect);
                        m_rd.DrawWithDrawData(line.UQB);
                        m_rd.SetClipRect(rectOldC);
                    }


                    #endregion
                }
                else if (series is ConstantLine)
                {
                    #region CONSTANT LINE ICON

                    // Update the data for icon in constant line case
                    ConstantLine cline = (series as ConstantLine);

                    if (cline.UIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                    {
                        global::A.ZB effectTemp = cline.m_lineStyle.KBB;

                        // The line width is replaced by a quarter of the icon height,
                        // integer-divided before it becomes a float: iconHeight 16 gives 4,
                        // iconHeight 10 gives 2. Both the width and KBB are restored after the
                        // build so the plotted constant line keeps its own style.
                        float iTempLineWidth = cline.m_lineStyle.m_fWidth;
                        cline.m_lineStyle.m_fWidth = iconHeight / 4;

                        cline.m_lineStyle.KBB = global::A.ZB.C;

                        DrawData.DisposeAndNull(ref cline.UIB);
                        cline.UIB = m_rd.MakeLegendIconLineDrawData(
                            iconWidth,
                            new Arction.RenderingDefinitions.PointFloat[]{
                            new PointFloat(iconX, iconCenterY),
                            new PointFloat(iconX + iconWidth, iconCenterY)},
                        false,
                        cline.m_lineStyle.m_fWidth,
                        cline.m_lineStyle.m_enumPattern,
                        cline.m_lineStyle.m_enumAntiAliasing,
                        cline.m_lineStyle.m_color.ToArgb(),
                        cline.m_lineStyle.KBB,
                        true,
                        false);

                        cline.m_lineStyle.KBB = effectTemp;
                        cline.m_lineStyle.m_fWidth = iTempLineWidth;
                    } // if (cline.UIB == null || legendBox.LB || bLegendIconUpdateNecessary)

                    System.Drawing.RectangleF iconRect = BID(legendBox, false);
                    if (iconRect.Width > 0 && iconRect.Height > 0)
                    {
						System.Drawing.RectangleF rectOldC = m_rd.GetClipRect();
                        m_rd.SetClipRect(iconRect);
                        m_rd.DrawWithDrawData(cline.UIB);
                        m_rd.SetClipRect(rectOldC);
                    }

                    #endregion
                }
                else if (series is BarSeries)
                {
                    #region RECTANGLE (BAR) LEGENDICON

                    // The bar's icon fill is rebuilt only when missing or when legendBox.LB is
                    // true; a scroll bar PN does not trigger it.
                    BarSeries bar = (series as BarSeries);

                    // Update bar fill
                    if ((bar.m_fillLegendIcon == null) || legendBox.LB)
                    {
                        #region Create a temporary fill for LegendIcons
                        // The previous icon fill is disposed before being replaced.
                        if (bar.m_fillLegendIcon != null)
                        {
                            bar.m_fillLegendIcon.Dispose();
                        }

                        // A new Fill is created for the bar; any bitmap fill it starts with is
                        // disposed at once because it is overwritten by BitmapFill.DRC applied to
                        // the bar's own bitmap fill.
                        bar.m_fillLegendIcon = new Fill(bar);

                        if (bar.m_fillLegendIcon.m_bitmapFill != null) 
						{
							bar.m_fillLegendIcon.m_bitmapFill.Dispose();
						}
                        bar.m_fillLegendIcon.m_bitmapFill = BitmapFill.DRC(bar.m_fill.m_bitmapFill, true);
						
						// Smoothing filter, colours, gradient direction, gradient type and fill
						// style are copied one by one from the bar's main fill, so the icon
						// matches the bar's look at the time of the rebuild.
						bar.m_fillLegendIcon.m_bitmapSmoothingFilter	=
							bar.m_fill.m_bitmapSmoothingFilter;
						
						bar.m_fillLegendIcon.m_color =
							bar.m_fill.m_color;
						
						bar.m_fillLegendIcon.m_colorGradient =
							bar.m_fill.m_colorGradient;

						bar.m_fillLegendIcon.m_dGradientDirection =
							bar.m_fill.m_dGradientDirection;

						bar.m_fillLegendIcon.m_enumGradientFillType =
							bar.m_fill.m_enumGradientFillType;

						bar.m_fillLegendIcon.m_enumStyle =
							bar.m_fill.m_enumStyle;

                        // With a bitmap style the layout of the icon's bitmap fill is set to
                        // Stretch.
                        if (bar.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            bar.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;

                        #endregion
                    }
                    
                    // Draw icon
                    System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(iconX, iconCenterY - (iconHeight / 2), iconWidth, iconHeight);
                    // AID receives rcf by reference and may change it; its result decides whether
                    // anything is drawn. The fill rectangle passed to AFD is inset 3 pixels on
                    // each side and spans the whole row height: iconX 10 and iconWidth 30 give x
                    // from 13 to 37.
                    if (AID(legendBox, ref rcf, false))
                    {
                        AFD	((System.Drawing.RectangleF)new System.Drawing.Rectangle(iconX + 3, rowY, iconWidth - 6, rowHeight),
							bar.m_fillLegendIcon, true, rcf);

                        // For vertical bars the black strip lies along the bottom two pixels of
                        // the row, e.g. rowY 20 and rowHeight 16 give y from 34 to 36, across the
                        // full icon width.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {	//  Horizontal base line visualization
							RectangleF clipStoreOLD = m_rd.GetClipRect();
                            RectangleF biconRectOLD = BID(legendBox, false);
                            m_rd.SetClipRect(biconRectOLD);
                            m_rd.DrawRect(new System.Drawing.RectangleF(iconX, rowY + rowHeight - 2, iconWidth, 2), System.Drawing.Color.Black);
                            m_rd.SetClipRect(clipStoreOLD);
                        }
                        else
                        {	//  Vertical base line visualization
							// For any other orientation the strip is 2 pixels wide at iconX + 1
							// and iconWidth tall, centred on the row: iconWidth 30, rowHeight 16
							// and rowY 20 give y from 13 to 43, whose middle 28 is the row's
							// middle.
							RectangleF clipStoreOLD = m_rd.GetClipRect();
                            RectangleF biconRectOLD = BID(legendBox, false);
                            m_rd.SetClipRect(biconRectOLD);
                            m_rd.DrawRect(new System.Drawing.RectangleF(iconX + 1, rowY - ((iconWidth - rowHeight) / 2), 2, iconWidth), System.Drawing.Color.Black);
                            m_rd.SetClipRect(clipStoreOLD);
                        }
                    } // if (AID(legendBox, ref rcf, false))

                    #endregion
                }
                else if (series is Band)
                {
                    #region RECTANGLE (BAND) LEGENDICON

                    Band band = (series as Band);

                    // The band's icon fill is made once from band.m_fill through Fill.DRC; unlike
                    // the bar, it is not rebuilt when legendBox.LB is true or a scroll bar moves.
                    if (band.m_fillLegendIcon == null)
                    {
                        band.m_fillLegendIcon = Fill.DRC(band.m_fill, true);
                        if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;

                    }
                    System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(iconX, iconCenterY - (iconHeight / 2), iconWidth, iconHeight);
                    if (AID(legendBox, ref rcf, false))
                    {
                        // Same inset fill rectangle as the bar icon, without a base line.
                        AFD	((System.Drawing.RectangleF)new System.Drawing.Rectangle(iconX + 3, rowY, iconWidth - 6, rowHeight),
							band.m_fillLegendIcon, true, rcf);
                    }

                    #endregion
                }
                else if (series is StockSeries)
                {
                    #region STOCK LEGEND ICON

                    StockSeries stock = (series as StockSeries);

                    // The up and down icon fills are made once each, from m_fillUp into RRB and
                    // from m_fillDown into SRB, with bitmap layouts set to Stretch; neither is
                    // rebuilt on legendBox.LB or scrolling.
                    if (stock.RRB == null)
                    {
                        stock.RRB = Fill.DRC(stock.m_fillUp, true);
                        if (stock.RRB.m_enumStyle == RectFillStyle.Bitmap)
                            stock.RRB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;

                    }
                    if (stock.SRB == null)
                    {
                        stock.SRB = Fill.DRC(stock.m_fillDown, true);
                        if (stock.SRB.m_enumStyle == RectFillStyle.Bitmap)
                            stock.SRB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;

                    }
                    System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(iconX, iconCenterY - (iconHeight / 2), iconWidth, iconHeight);
                    if (AID(legendBox, ref rcf, false))
                    {
                        // Each body is just under half the icon width: iconWidth 30 gives 14, so
                        // the up body covers iconX to iconX + 14 and the down body starts at the
                        // midpoint iconX + 15.
                        int iStepX = (iconWidth - 2) / 2;

						if (stock.m_style == StockStyle.CandleStick ||
								(stock.m_style == StockStyle.OptimizedCandleStick))
						{
							// The up stick sits near the first quarter of the icon: iconX 10,
							// iconWidth 30 and stick width 3 give x = 10 + 7 - 1 - 1 = 15. It
							// starts 2 pixels above rowY and is drawn before its body, so the body
							// painted afterwards covers the stick where they overlap.
							System.Drawing.RectangleF rectUp =
								new System.Drawing.RectangleF(iconX + (iconWidth / 4) - (stock.m_iStickWidth / 2) -1,
								rowY -2, stock.m_iStickWidth, iconHeight-1);
							// Each stick rectangle is also passed by reference to AID and drawn in
							// its stick colour only when AID returns true.
							if ( AID(legendBox, ref rectUp, false) )
							{
								m_rd.DrawRect(rectUp,
									(stock.m_colorStickUp));
							}
							// The body's y is iconCenterY - iconHeight/3 - 1 and its height is
							// three quarters of the icon height: iconCenterY 20 and iconHeight 16
							// give y 14 and height 12.
							AFD	((System.Drawing.RectangleF)new System.Drawing.Rectangle(iconX, iconCenterY - (iconHeight / 3) -1, iStepX, 3 * iconHeight / 4),
								stock.RRB, true, rcf);

							// The down stick mirrors the up one from the right quarter: with the
							// same numbers x = 10 + 30 - 7 - 1 - 1 = 31.
							System.Drawing.RectangleF rectDown =
								new System.Drawing.RectangleF(iconX + iconWidth - (iconWidth / 4) - (stock.m_iStickWidth / 2) -1,
								rowY -2, stock.m_iStickWidth, iconHeight-1);

							if ( AID(legendBox, ref rectDown, false) )
							{
								m_rd.DrawRect(rectDown,
									(stock.m_colorStickDown));
							}
							AFD	((System.Drawing.RectangleF)new System.Drawing.Rectangle(iconX + iconWidth / 2, iconCenterY - (iconHeight / 3) -1, iStepX, 3 * iconHeight / 4),
								stock.SRB, true, rcf);
						}
						else
						{
							// For the other stock styles each side gets a 2-pixel stick plus a
							// four-point polyline with open and close ticks; iconX 10 and
							// iconWidth 30 give x = 10 + 7 - 2 = 15.
							int x = iconX + (iconWidth / 4) -2;
							System.Drawing.RectangleF rectUp =
								new System.Drawing.RectangleF(x,
								rowY -2, 2, iconHeight-1);
							if ( AID(legendBox, ref rectUp, false) )
							{
								m_rd.DrawRect(rectUp,
									(stock.m_colorStickUp));
							}
                            // The up polyline starts with a left tick at rowY + iconHeight - 6,
                            // moves to rowY + 9 and ends with a right tick 5 pixels past x. This
                            // DrawData is built and disposed on every call rather than cached on
                            // the series.
                            DrawData lineDataUp = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(x - 3, rowY + iconHeight - 6),
                                    new PointFloat(x, rowY + iconHeight - 6),
                                    new PointFloat(x + 1, rowY + 9),
                                    new PointFloat(x + 5, rowY + 9)}, true, 2,
                                    Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, stock.m_colorStickUp.ToArgb(),
                                    Arction.RenderingDefinitions.LineJointMitering.Sharp, false, false);
                            // The temporary line data is drawn clipped to the adjusted icon
                            // rectangle, then disposed, then the old clip is restored.
                            System.Drawing.RectangleF clipStoreUp = m_rd.GetClipRect();
                            m_rd.SetClipRect(rcf);
                            m_rd.DrawWithDrawData(lineDataUp);
                            DrawData.Dispose(lineDataUp);
                            m_rd.SetClipRect(clipStoreUp);

							// The down side uses the mirrored quarter, x2 = 10 + 30 - 7 - 2 = 31
							// for the same numbers, and its polyline runs the other way, from a
							// left tick at rowY + 3 to a right tick at rowY + iconHeight - 6.
							int x2 = iconX + iconWidth - (iconWidth / 4) -2;
							System.Drawing.RectangleF rectDown =
								new System.Drawing.RectangleF(x2, rowY -2, 2, iconHeight-1);

							if ( AID(legendBox, ref rectDown, false) )
							{
								m_rd.DrawRect(rectDown,
									(stock.m_colorStickDown));
							}

                            DrawData lineDataDown = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(x2 - 3, rowY + 3),
                                    new PointFloat(x2, rowY + 3),
                                    new PointFloat(x2 + 1, rowY + iconHeight - 6),
                                    new PointFloat(x2 + 5, rowY + iconHeight - 6)}, true, 2,
                                    Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, stock.m_colorStickDown.ToArgb(),
                                    Arction.RenderingDefinitions.LineJointMitering.Sharp, false, false);
                            System.Drawing.RectangleF clipStoreDown = m_rd.GetClipRect();
                            m_rd.SetClipRect(rcf);
                            m_rd.DrawWithDrawData(lineDataDown);
                            DrawData.Dispose(lineDataDown);
                            m_rd.SetClipRect(clipStoreDown);
						}
                    }

                    #endregion
                }
                else if (series is HighLowSeriesBase)
                {
                    #region HIGHLOW LEGENDICON

                    HighLowSeriesBase hls = (series as HighLowSeriesBase);

                    // Icon geometry for iconCenterY 20 and iconHeight 16: top 12, topQ 16, middle
                    // 20, bottomQ 24, bottom 28; with iconX 10 and iconWidth 30, left 10, center
                    // 25, right 40.
                    int left = iconX;
                    int center = left + (iconWidth / 2);
                    int right = left + iconWidth;
                    int top = iconCenterY - (iconHeight / 2);
                    int topQ = top + (iconHeight / 4);
                    int middle = top + (iconHeight / 2);
                    int bottom = top + iconHeight;
                    int bottomQ = bottom - (iconHeight / 4);

                    // The clip rectangle extends two pixels past the icon's right and bottom
                    // edges, so content drawn exactly on those edges stays inside the clip.
                    System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(left, top, iconWidth + 2, iconHeight + 2);
                    if (AID(legendBox, ref rcf, false))
                    {
                        System.Drawing.RectangleF clipStoreOLD = m_rd.GetClipRect();
                        m_rd.SetClipRect(rcf);

                        #region DrawFilledTriangles
                        // Twelve points form four triangles of three vertices each, filling the
                        // icon's silhouette.
                        PointFloat[] pf = new PointFloat[] { };

						// A HighLowSeries gets a lower edge from (left,bottom) up to bottomQ at
						// the centre and right, the same path as its low line drawn later; other
						// HighLowSeriesBase types fill down to bottom across the whole width. The
						// upper edge, topQ to top to middle, matches the high line in both cases.
						if ((series is HighLowSeries)) 
						{
							pf = new PointFloat[] {
                                        // X         Y
                                        new PointFloat(left, topQ),
                                        new PointFloat(left, bottom),
                                        new PointFloat(center, bottomQ),
                                        new PointFloat(left, topQ),
                                        new PointFloat(center, bottomQ),
                                        new PointFloat(center, top),
                                        new PointFloat(center, bottomQ),
                                        new PointFloat(right, middle),
                                        new PointFloat(center, top),
                                        new PointFloat(center, bottomQ),
                                        new PointFloat(right, bottomQ),
                                        new PointFloat(right, middle) };
						}
						else
						{
							pf = new PointFloat[] {
                                        // X         Y
                                        new PointFloat(left, topQ),
                                        new PointFloat(left, bottom),
                                        new PointFloat(center, bottom),
                                        new PointFloat(left, topQ),
                                        new PointFloat(center, bottom),
                                        new PointFloat(center, top),
                                        new PointFloat(center, bottom),
                                        new PointFloat(right, bottom),
                                        new PointFloat(center, top),
                                        new PointFloat(center, top),
                                        new PointFloat(right, bottom),
                                        new PointFloat(right, middle) };
						}

                        #region GRADIENT
                        int L = pf.Length;

                        System.Drawing.Color[] ColorArray = new System.Drawing.Color[L];
                        // One colour per vertex, so ColorArray has the same length as pf, twelve
                        // here.
                        for (int f2 = 0; f2 < L; f2++)
                        {                                   
                            // Each vertex gets a percentage from its height above the icon bottom,
                            // computed in floating point because pf[f2].Y is a float: bottom gives
                            // 0, topQ 16 gives 100 × 12 / 16 = 75, top gives 100.
                            double gradA = 100 * ((bottom - pf[f2].Y) / iconHeight);

                            ColorArray[f2] = ExtensionsClass.CalculateGradient(hls.m_fill.m_color,
                                hls.m_fill.m_colorGradient, gradA);
                        }

                        // Anti-aliasing is forced on here; the previous state, kept in aa, is
                        // restored only after all lines and points of this icon are drawn.
                        bool aa = m_rd.AntiAliasActive();
                        m_rd.EnableAntiAlias(true);
                        // The triangle DrawData is temporary: built, drawn and disposed within
                        // this call.
                        DrawData outData = m_rd.MakeTriangleDrawData(pf, ColorArray, false);
                        m_rd.DrawWithDrawData(outData);
                        DrawData.Dispose(outData);

                        #endregion
                        #endregion

                        #region lowLine
                        // The low line is drawn only for HighLowSeries and follows the lower fill
                        // edge from (left,bottom) through (center,bottomQ) to (right,bottomQ).
                        if (hls.m_bLineVisibleLow &&
                            ((series is HighLowSeries)))
                        {
                            if (hls.GNB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            {
                                global::A.ZB colorEffTemp = hls.m_lineStyleLow.KBB;
                                hls.m_lineStyleLow.KBB = global::A.ZB.C;
                                // Widths above 2 are capped at 2 for the icon and the original is
                                // restored after the build; width 5 becomes 2, while thinner lines
                                // keep their width.
                                float tickness = hls.m_lineStyleLow.m_fWidth;
                                // just cap if larger
                                if (tickness > 2)
                                    hls.m_lineStyleLow.m_fWidth = 2;

                                // The previous low-line data is disposed before the new one is
                                // assigned.
                                DrawData.Dispose(hls.GNB);
                                hls.GNB = m_rd.MakeLineDrawData(
                                    new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(left, bottom),
                                    new PointFloat(center, bottomQ),
                                    new PointFloat(right, bottomQ)},
                                    false,
                                    hls.m_lineStyleLow.m_fWidth,
                                    hls.m_lineStyleLow.m_enumPattern,
                                    hls.m_lineStyleLow.m_iPatternScale,
                                    hls.m_lineStyleLow.m_enumAntiAliasing,
                                    hls.m_lineStyleLow.m_color.ToArgb(),
                                    hls.m_lineStyleLow.KBB,
                                    true,
                                    false);

                                // KBB and width are restored together so the plotted low line
                                // keeps its style.
                                hls.m_lineStyleLow.KBB = colorEffTemp;
                                hls.m_lineStyleLow.m_fWidth = tickness;
                            }

                            // There is no BID check in this branch; the low line is drawn under
                            // the clip set for the whole icon.
                            m_rd.DrawWithDrawData(hls.GNB);
                        }//if (hls.m_bLineVisibleLow && ((series is HighLowSeries)))

                        #endregion
                        #region highLine
                        // The high line traces the upper fill edge, (left,topQ) to (center,top) to
                        // (right,middle), and is drawn for any HighLowSeriesBase with
                        // m_bLineVisible.
                        if (hls.m_bLineVisible)
                        {
                            if (hls.UIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            {
                                global::A.ZB colorEffTemp = hls.m_lineStyle.KBB;
                                float tickness = hls.m_lineStyle.m_fWidth;
                                // just cap if larger
                                if (2 < tickness)
                                    hls.m_lineStyle.m_fWidth = 2;
								hls.m_lineStyle.KBB = global::A.ZB.C;

                                DrawData.Dispose(hls.UIB);
                                hls.UIB = m_rd.MakeLineDrawData(
                                    new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(left, topQ),
                                    new PointFloat(center, top),
                                    new PointFloat(right, middle)},
                                    false,
                                    hls.m_lineStyle.m_fWidth,
                                    hls.m_lineStyle.m_enumPattern,
                                    hls.m_lineStyle.m_iPatternScale,
                                    hls.m_lineStyle.m_enumAntiAliasing,
                                    hls.m_lineStyle.m_color.ToArgb(), 
                                    hls.m_lineStyle.KBB,
                                    true,
                                    false);

                                hls.m_lineStyle.KBB = colorEffTemp;
                                hls.m_lineStyle.m_fWidth = tickness;
                            }

                            m_rd.DrawWithDrawData(hls.UIB);
                        }
                        #endregion

                        #region points draw
                        // Point icons here are sized from s, half the icon width, so the larger
                        // side of a point becomes a quarter of iconWidth: iconWidth 30 gives s 15
                        // and a 7.5-pixel side, half of what the line-series branch uses.
                        float s = iconWidth / 2f;

                        if (hls.m_bPointsVisibleLow)
                        {
                            // BitmapPoints can't work without a texture!
                            if (hls.m_pointStyleLow.m_enumShape == Shape.Bitmap)
                            {
                                // The low point style keeps its texture handle in OM; a negative
                                // or disposed handle is recreated before the point is built or
                                // drawn.
                                if ( hls.m_pointStyleLow.OM < 0 ||
									 m_rd.IsTextureDisposed( hls.m_pointStyleLow.OM ) )
                                {
                                    hls.m_pointStyleLow.OM = m_rd.CreateTexture( hls.m_pointStyleLow.m_bitmapImage,
										hls.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                }
                            }

                            // Rebuilt under the same three conditions as the line icons; HNB holds
                            // the low point icon and VIB the high one.
                            if (hls.HNB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            {
                                float temp_m_fPointWidth = hls.m_pointStyleLow.m_fWidth;
                                float temp_m_fPointHeight = hls.m_pointStyleLow.m_fHeight;
                                float temp_m_fPointBorderWidth = hls.m_pointStyleLow.m_fBorderWidth;

                                // Same aspect-ratio rule as the line-series points, but scaled
                                // from s instead of the full icon size.
                                float ratio = temp_m_fPointWidth / temp_m_fPointHeight;
                                if (ratio < 1f)
                                {
                                    hls.m_pointStyleLow.m_fWidth = 0.5f * s * Convert.ToSingle(ratio);
                                    hls.m_pointStyleLow.m_fHeight = 0.5f * s;
                                }
                                else
                                {
                                    hls.m_pointStyleLow.m_fWidth = 0.5f * s;
                                    hls.m_pointStyleLow.m_fHeight = 0.5f * s / Convert.ToSingle(ratio);
                                }
                                if (0 < temp_m_fPointBorderWidth)
                                {
                                    hls.m_pointStyleLow.m_fBorderWidth = 2;
                                }

                                int origoX = iconX;
                                int origoY = iconCenterY;

                                // Flag point shape offset
                                if (hls.m_pointStyleLow.m_enumShape == Shape.Flag || hls.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                                {
                                    // The flag offset is computed as for line series, but an extra
                                    // 4 is subtracted from the low point's y; at angle 0 with
                                    // iconHeight 16 the net change to origoY is 4 - 4 = 0.
                                    float fRad = Convert.ToSingle(MathRoutines.DegreesAsRadians(Convert.ToDouble(hls.m_pointStyleLow.m_fAngle)));

                                    SharpDX.Vector2 zero = new SharpDX.Vector2(0, iconHeight);

                                    SharpDX.Vector4 v = SharpDX.Vector2.Transform(zero, SharpDX.Matrix.RotationZ(fRad));

                                    zero.X = v.X / 4;
                                    zero.Y = v.Y / 4;
                                    origoX -= (int)zero.X;
                                    origoY += (int)zero.Y - 4; // keeps the flag icon inside the box
                                }

                                // Make sure texture is allocated correctly for rendering engine.
                                if (hls.m_pointStyleLow.m_enumShape == Shape.Bitmap &&
									hls.m_pointStyleLow.OM < 0)
                                {
                                    hls.m_pointStyleLow.OM = m_rd.CreateTexture(hls.m_pointStyleLow.m_bitmapImage,
                                        hls.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                }

                                // The low point sits on the icon's bottom edge before any flag
                                // offset: origoY + iconHeight/2, e.g. 20 + 8 = 28, which equals
                                // bottom; x is the icon's middle.
                                m_rd.MakeShapeListDrawData(ref hls.HNB, new Arction.RenderingDefinitions.PointFloat[] { new PointFloat((origoX + (iconWidth / 2)), origoY + (iconHeight / 2)) },
                                    ExtensionsClass.YC(hls.m_pointStyleLow), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.Fill);

                                // restore width and height state
                                hls.m_pointStyleLow.m_fWidth = temp_m_fPointWidth;
                                hls.m_pointStyleLow.m_fHeight = temp_m_fPointHeight;
                                hls.m_pointStyleLow.m_fBorderWidth = temp_m_fPointBorderWidth;

                            } // if (hls.HNB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            // Drawn from the cache on every call, whether or not it was just
                            // rebuilt.
                            m_rd.DrawWithDrawData(hls.HNB);
                        }




                        if (hls.m_bPointsVisibleHigh)
                        {
                            // BitmapPoints can't work without a texture!
                            if (hls.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
                            {
                                // The high point style has its own OM handle, checked and
                                // recreated independently of the low style.
                                if (hls.m_pointStyleHigh.OM < 0 || m_rd.IsTextureDisposed(hls.m_pointStyleHigh.OM))
                                {
                                    hls.m_pointStyleHigh.OM = m_rd.CreateTexture(hls.m_pointStyleHigh.m_bitmapImage, hls.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                }
                            }

                            if (hls.VIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            {
                                float temp_m_fPointWidth = hls.m_pointStyleHigh.m_fWidth;
                                float temp_m_fPointHeight = hls.m_pointStyleHigh.m_fHeight;
                                float temp_m_fPointBorderWidth = hls.m_pointStyleHigh.m_fBorderWidth;

                                float ratio = temp_m_fPointWidth / temp_m_fPointHeight;
                                if (ratio < 1f)
                                {
                                    hls.m_pointStyleHigh.m_fWidth = 0.5f * s * Convert.ToSingle(ratio);
                                    hls.m_pointStyleHigh.m_fHeight = 0.5f * s;
                                }
                                else
                                {
                                    hls.m_pointStyleHigh.m_fWidth = 0.5f * s;
                                    hls.m_pointStyleHigh.m_fHeight = 0.5f * s / Convert.ToSingle(ratio);
                                }
                                if (0 < hls.m_pointStyleHigh.m_fBorderWidth)
                                {
                                    hls.m_pointStyleHigh.m_fBorderWidth = 2;
                                }

                                int origoX = iconX;
                                int origoY = iconCenterY;

                                // Flag point shape offset
                                if (hls.m_pointStyleHigh.m_enumShape == Shape.Flag || hls.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                                {
                                    // The high flag offset uses the plain quarter-vector shift,
                                    // without the extra 4 applied to the low point.
                                    float fRad = Convert.ToSingle(MathRoutines.DegreesAsRadians(Convert.ToDouble(hls.m_pointStyleHigh.m_fAngle)));

                                    SharpDX.Vector2 zero = new SharpDX.Vector2(0, iconHeight);
                                    SharpDX.Vector4 v = SharpDX.Vector2.Transform(zero, SharpDX.Matrix.RotationZ(fRad));

                                    zero.X = v.X / 4;
                                    zero.Y = v.Y / 4;
                                    origoX -= (int)zero.X;
                                    origoY += (int)zero.Y;
                                }


                                // Make sure texture is allocated correctly for rendering engine.
                                if (hls.m_pointStyleHigh.m_enumShape == Shape.Bitmap && hls.m_pointStyleHigh.OM < 0)
                                {
                                    hls.m_pointStyleHigh.OM = m_rd.CreateTexture(hls.m_pointStyleHigh.m_bitmapImage, hls.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                }

                                // The high point sits on the icon's top edge, origoY -
                                // iconHeight/2, e.g. 20 - 8 = 12, which equals top, mirroring the
                                // low point.
                                m_rd.MakeShapeListDrawData(ref hls.VIB, new Arction.RenderingDefinitions.PointFloat[] { new PointFloat((origoX + (iconWidth / 2)), origoY - (iconHeight / 2)) },
                                    ExtensionsClass.YC(hls.m_pointStyleHigh), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.Fill);

                                // restore width and height state
                                hls.m_pointStyleHigh.m_fWidth = temp_m_fPointWidth;
                                hls.m_pointStyleHigh.m_fHeight = temp_m_fPointHeight;
                                hls.m_pointStyleHigh.m_fBorderWidth = temp_m_fPointBorderWidth;
                            } // if (hls.VIB == null || legendBox.LB || bLegendIconUpdateNecessary)
                            m_rd.DrawWithDrawData(hls.VIB);
                        }
                        #endregion

                        // This restore and the clip restore run only inside the AID branch, which
                        // is also the only place where the two states were changed.
                        m_rd.EnableAntiAlias(aa);

                        m_rd.SetClipRect(clipStoreOLD);
                    }

                    #endregion
                }
                else if (series is PolygonSeries)
                {
                    #region POLYGON ICON

                    {
                        // Same icon geometry as the high-low branch, e.g. iconCenterY 20 and
                        // iconHeight 16 give top 12, topQ 16, middle 20, bottomQ 24, bottom 28.
                        int left = iconX;
                        int center = left + (iconWidth / 2);
                        int right = left + iconWidth;
                        int top = iconCenterY - (iconHeight / 2);
                        int topQ = top + (iconHeight / 4);
                        int middle = top + (iconHeight / 2);
                        int bottom = top + iconHeight;
                        int bottomQ = bottom - (iconHeight / 4);

                        PolygonSeries ps = (series as PolygonSeries);

                        System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(left, top, iconWidth + 2, iconHeight + 2);
                        if (AID(legendBox, ref rcf, false))
                        {
                            System.Drawing.RectangleF clipStoreOLD = m_rd.GetClipRect();
                            m_rd.SetClipRect(rcf);

                            #region DrawFilledTriangles
                            // The four triangles cover a six-sided shape with corners
                            // (left,bottom), (left,topQ), (center,top), (right,middle),
                            // (right,bottomQ) and (center,bottom).
                            PointFloat[] pf = new PointFloat[]{
                            // X         Y
                            new PointFloat(left,   topQ),
                            new PointFloat(left,   bottom),
                            new PointFloat(center, bottom),

                            new PointFloat(left,   topQ),
                            new PointFloat(center, bottom),
                            new PointFloat(center, top),

                            new PointFloat(center, bottom),
                            new PointFloat(right,  middle),
                            new PointFloat(center, top),

                            new PointFloat(center, bottom),
                            new PointFloat(right,  bottomQ),
                            new PointFloat(right,  middle)};
                            #endregion

                            #region GRADIENT
                            int L = pf.Length;

                            System.Drawing.Color[] ColorArray = new System.Drawing.Color[L];
                            for (int f2 = 0; f2 < L; f2++)
                            {
                                // Vertex colours use the same 0 to 100 height percentage as the
                                // high-low icon, blending ps.m_fill.m_color with m_colorGradient.
                                double gradA = 100 * ((bottom - pf[f2].Y) / iconHeight); 
								ColorArray[f2] = ExtensionsClass.CalculateGradient(ps.m_fill.m_color,
                                    ps.m_fill.m_colorGradient, gradA);
                            }

                            bool aa = m_rd.AntiAliasActive();
                            m_rd.EnableAntiAlias(true);
                            DrawData outData = m_rd.MakeTriangleDrawData(pf, ColorArray, false);
                            m_rd.DrawWithDrawData(outData);
                            DrawData.Dispose(outData);

                            // Antialiasing for legend series border.
                            if(ps.m_bBorderVisible)
                            {
                                // The border is rebuilt when missing, when LB is set, or when a
                                // scroll bar has a nonzero PN.
                                if(null == ps.VQB || legendBox.LB || bLegendIconUpdateNecessary)
                                {
                                    // The old border data is disposed first; the new outline is a
                                    // closed loop of seven points that starts and ends at
                                    // (left,bottom) and follows the edge of the filled shape.
                                    DrawData.Dispose(ps.VQB);

                                    global::A.ZB effectTemp = ps.m_lineStyle.KBB;
                                    ps.m_lineStyle.KBB = global::A.ZB.C;

                                    // Widths above 2 are capped at 2 for the icon; the original
                                    // width and KBB are restored once the border data is built.
                                    float tickness = ps.m_lineStyle.m_fWidth;
                                    // just cap if larger
                                    if(2 < tickness)
                                        ps.m_lineStyle.m_fWidth = 2;

                                    ps.VQB = m_rd.MakeLineDrawData(
                                        new Arction.RenderingDefinitions.PointFloat[]{
                                            new PointFloat(left,   bottom),
                                            new PointFloat(left,   topQ),
                                            new PointFloat(center, top),
                                            new PointFloat(right,  middle),
                                            new PointFloat(right,  bottomQ),
                                            new PointFloat(center, bottom),
                                            new PointFloat(left,   bottom)},
                                        false,
                                        ps.m_lineStyle.m_fWidth,
                                        ps.m_lineStyle.m_enumPattern,
                                        ps.m_lineStyle.m_iPatternScale,
                                        ps.m_lineStyle.m_enumAntiAliasing,
                                        ps.m_lineStyle.m_color.ToArgb(),
                                        ps.m_lineStyle.KBB,
                                        true,
                                        false);

                                    ps.m_lineStyle.KBB = effectTemp;
                                    ps.m_lineStyle.m_fWidth = tickness;
                                }
                                // Anti-aliasing is still on from the fill step, so both paths draw
                                // the border with it enabled; the state saved in aa is restored
                                // right after.
                                if(ps.m_lineStyle.m_enumAntiAliasing != Arction.RenderingDefinitions.LineAntialias.Disabled)
                                {
                                    m_rd.EnableAntiAlias(true);
                                    m_rd.DrawWithDrawData(ps.VQB);
                                }
                                else
                                    m_rd.DrawWithDrawData(ps.VQB);
                            }
                            m_rd.EnableAntiAlias(aa);
                            #endregion

                            // The outer clip is restored inside the AID branch, matching where it
                            // was changed.
                            m_rd.SetClipRect(clipStoreOLD);
                        }
                    }

                    #endregion
                }
            } // if (legendBox.m_bShowIcons)

            #endregion


            #region TEXT

            // bicon starts empty and is passed by reference into the queued text item.
            System.Drawing.RectangleF bicon = System.Drawing.RectangleF.Empty;

            // The title and checkbox are handled whether or not icons are shown; the cast result
            // is read only when the highlight test below needs it.
            LegendBoxXY lb = legendBox as LegendBoxXY;
            
            // Highlight it if mouse is over the title or just highlighted.
            if (((series.I == MouseItemBase.ObjectMouseState.IdleMouseOver) && (lb.m_bHighlightSeriesWhenMouseOverTitle == true)) ||
                (series.IsHighlighted()))
            {
                // The highlight colour applies when the mouse is over the title and the legend
                // enables that option, or when the series is highlighted in any case; textColor is
                // a by-value parameter, so only this row's text changes.
                textColor = lb.m_colorHighlightSeriesTitle;
            }

            // Clip text if not fitting in
            System.Drawing.Rectangle bounds = TV(text, font);
            // The text rectangle starts at textX, textY and takes the width and height that TV
            // measures for this text and font.
            System.Drawing.RectangleF rcf1 = new System.Drawing.RectangleF(textX, textY, bounds.Width, bounds.Height);
            // When AID accepts the rectangle but returns it narrower than the measured text, e.g.
            // 80 against a measured 120, YHD gets the text and rectangle by reference to fit them;
            // an equal width skips that step.
            if (AID(legendBox, ref rcf1, false))
            {
                if (rcf1.Width < bounds.Width)
                    YHD(ref text, font, TV, ref rcf1);

                // The text item is queued at the original textX, textY even when rcf1 was
                // adjusted; the text is drawn later from textItems, not here.
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, text, new PointFloat(textX, textY), font, textColor, Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Left, 0, ref bicon));

                // The final text rectangle, truncated to integers, goes into series.GIB.C; when
                // AID rejects it, GIB.C is set to empty so no rectangle from an earlier call
                // remains.
                series.GIB.C = new System.Drawing.Rectangle((int)rcf1.X, (int)rcf1.Y, (int)rcf1.Width, (int)rcf1.Height);
            }
            else
            {
                series.GIB.C = System.Drawing.Rectangle.Empty;
            }
            #endregion

            #region CHECKBOX
            // Checkbox
            if (showCheckBox)
            {
                // The checkbox is a rowHeight square at checkBoxX, rowY, e.g. rowHeight 16 gives a
                // 16 by 16 box.
                System.Drawing.RectangleF rcf = new System.Drawing.RectangleF(checkBoxX, rowY, rowHeight, rowHeight);
                if (AID(legendBox, ref rcf, false))
                {
                    System.Drawing.RectangleF clipStoreOLD = m_rd.GetClipRect();
                    m_rd.SetClipRect(rcf);

                    // The checked state comes from series.m_bVisible, drawn with the legend box's
                    // checkbox and check-mark colours and clipped to the accepted rectangle.
                    m_rd.DrawCheckBox(checkBoxX, rowY, rowHeight, legendBox.LTB, series.m_bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
                    m_rd.SetClipRect(clipStoreOLD);

                    // The accepted checkbox rectangle goes into series.GIB.A, or an empty one when
                    // AID rejects it; with showCheckBox false, GIB.A keeps its previous value.
                    series.GIB.A = new System.Drawing.Rectangle((int)rcf.X, (int)rcf.Y, (int)rcf.Width, (int)rcf.Height);
                }
                else
                {
                    series.GIB.A = System.Drawing.Rectangle.Empty;
                }
            }
            #endregion

        }

    }
}
