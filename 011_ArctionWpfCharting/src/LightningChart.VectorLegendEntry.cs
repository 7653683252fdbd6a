/*
 * Draws one legend-box entry for an XY series: an icon picked by the series' runtime type, a label
 * queued for batched text drawing, and an optional check box showing the series' visibility.
 * DrawLegendBoxEntry tests the series against a chain of type checks, and the first match decides
 * the icon. Each branch builds a RenderingPath through wtenx and draws it inside a clip from dmwzd
 * or an area accepted by dmwzc. Along the way it may briefly override fields of the series' own
 * line, point or fill styles, or the view's cjkrp rectangle, and it puts the saved values back
 * afterwards. The label is not drawn here; it is appended as a BatchTextDrawItem to the caller's
 * list. The check box writes its final rectangle, or Empty, into series.cjktm.vufjs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Color = System.Windows.Media.Color;
using ColorRD = Arction.RenderingDefinitions.ColorRD;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
        #region Rendering of batched text elements

        /// <summary>
        /// Every position is an integer pixel value from the caller. checkBoxX, itemTop and
        /// itemHeight place the check box square; iconX, iconCenterY, iconWidth and iconHeight
        /// bound the icon; textX and textY give the label origin. Icons are drawn at once, but the
        /// label only goes into textItems, so the caller must draw that list later. When icons are
        /// off, or no type test matches, no icon is drawn, but the text and check box are still
        /// handled.
        /// </summary>
        private void DrawLegendBoxEntry(LegendBoxBase legendBox, SeriesBaseXY series, string text, ColorRD textColor, SharedFont font, int checkBoxX, int itemTop, int itemHeight, int iconX, int iconCenterY, int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox, ref List<BatchTextDrawItem> textItems)
        {
            // Only the icon section depends on m_bShowIcons; the text and check-box steps after it
            // run either way.
            if (legendBox.m_bShowIcons)
            {
                // AreaSeries and HighLowSeries are excluded here, so they go on down the else-if
                // chain. Order matters because the first matching type test wins.
                if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
                {
                    // The line and the point marker are tested separately, so an entry may show
                    // either one, both or neither.
                    PointLineSeriesBase pointLineSeries = series as PointLineSeriesBase;
                    if (pointLineSeries.m_bLineVisible)
                    {
                        // The series' own line style object is used, not a new one. So cjkkw is
                        // saved, forced to LineJointMitering.Disabled only while wtenx.qpniy
                        // builds the path, and then put back; the series itself keeps its setting.
                        HardEdgesMode hardEdges = pointLineSeries.m_lineStyle.cjkkw;
                        pointLineSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                        // The path is one horizontal segment across the whole icon at its vertical
                        // center. For iconX 10, iconWidth 30 and iconCenterY 20 it runs from (10,
                        // 20) to (40, 20).
                        RenderingPath linePath = wtenx.qpniy(iconWidth, new RenderingDefinitions.PointFloat[]
                        {
                            new RenderingDefinitions.PointFloat(iconX, iconCenterY),
                            new RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
                        }, pointLineSeries.m_lineStyle);
                        pointLineSeries.m_lineStyle.cjkkw = hardEdges;
                        // A clip from dmwzd with zero or negative width or height means the
                        // segment is skipped, not drawn unclipped.
                        RectangleRD clipRect = this.dmwzd(legendBox, true);
                        if (clipRect.Width > 0f && clipRect.Height > 0f)
                        {
                            // The value read with wtenx.qpnie is handed back to qpnif after
                            // drawing. The clip set for this icon therefore does not carry into
                            // later drawing.
                            RectangleRD previousClip = wtenx.qpnie();
                            wtenx.qpnif(clipRect);
                            wtenx.qpnhr(linePath, true);
                            wtenx.qpnif(previousClip);
                        }
                    }
                    if (pointLineSeries.m_bPointsVisible)
                    {
                        // The marker is sized for the legend by writing into the series' own point
                        // style. The three values are saved first so they can be restored once the
                        // path exists.
                        double width = pointLineSeries.m_pointStyle.m_dWidth;
                        double height = pointLineSeries.m_pointStyle.m_dHeight;
                        double borderWidth = pointLineSeries.m_pointStyle.m_dBorderWidth;
                        // The marker keeps the series' width-to-height ratio. Below 1, the height
                        // becomes half the icon height and the width half the icon width times the
                        // ratio; otherwise the width is half the icon width and the height half
                        // the icon height divided by the ratio. For iconWidth 30 and iconHeight
                        // 16, a 10 x 20 marker (ratio 0.5) gives 7.5 x 8, and a 20 x 10 marker
                        // (ratio 2) gives 15 x 4.
                        float aspectRatio = (float)(width / height);
                        if (aspectRatio < 1f)
                        {
                            pointLineSeries.m_pointStyle.m_dWidth = 0.5 * iconWidth * aspectRatio;
                            pointLineSeries.m_pointStyle.m_dHeight = 0.5 * iconHeight;
                        }
                        else
                        {
                            pointLineSeries.m_pointStyle.m_dWidth = 0.5 * iconWidth;
                            pointLineSeries.m_pointStyle.m_dHeight = iconHeight / 2.0 / (double)aspectRatio;
                        }
                        // Any positive border becomes a fixed 2, while a zero border stays zero.
                        if (0.0 < pointLineSeries.m_pointStyle.m_dBorderWidth)
                        {
                            pointLineSeries.m_pointStyle.m_dBorderWidth = 2.0;
                        }
                        int pointX = iconX;
                        int pointY = iconCenterY;
                        // Flag shapes are shifted. The vector (0, iconHeight) is rotated by the
                        // style's angle, and a quarter of it moves the marker. At angle 0 with
                        // iconHeight 16 the rotated vector is (0, 16), so pointX stays the same
                        // and pointY grows by 4.
                        if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Flag || pointLineSeries.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            float angle = (float)MathRoutines.DegreesAsRadians(pointLineSeries.m_pointStyle.m_dAngle);
                            SharpDX.Vector2 offset = new SharpDX.Vector2(0f, iconHeight);
                            SharpDX.Vector4 rotated = SharpDX.Vector2.Transform(offset, SharpDX.Matrix.RotationZ(angle));
                            offset.X = rotated.X / 4f;
                            offset.Y = rotated.Y / 4f;
                            pointX -= (int)offset.X;
                            pointY += (int)offset.Y;
                        }
                        // The marker is placed at the horizontal middle of the icon, pointX +
                        // iconWidth / 2. qiqwc is called while the legend sizes are still set, so
                        // this call must come before the restore that follows.
                        RenderingPath pointPath = wtenx.qpnii(new RenderingDefinitions.PointFloat[]
                        {
                            new RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY)
                        }, pointLineSeries.m_pointStyle.qiqwc());
                        // Putting the saved sizes back keeps the series' configured marker size
                        // for its normal plotting.
                        pointLineSeries.m_pointStyle.m_dWidth = width;
                        pointLineSeries.m_pointStyle.m_dHeight = height;
                        pointLineSeries.m_pointStyle.m_dBorderWidth = borderWidth;
                        // This clip is fetched again rather than reused from the line step,
                        // because that step may not have run.
                        RectangleRD pointClipRect = this.dmwzd(legendBox, true);
                        if (pointClipRect.Width > 0f && pointClipRect.Height > 0f)
                        {
                            RectangleRD previousClip = wtenx.qpnie();
                            wtenx.qpnif(pointClipRect);
                            wtenx.qpnhr(pointPath, true);
                            wtenx.qpnif(previousClip);
                        }
                        // The marker path is disposed whether or not the clip test let it be
                        // drawn.
                        if (pointPath != null)
                        {
                            pointPath.Dispose();
                        }
                    }
                }
                else if (series is BlockSeriesBase)
                {
                    BlockSeriesBase blockSeries = series as BlockSeriesBase;
                    // Block series get an icon only while visible, drawn with a fresh LineStyle
                    // taken from the series' m_dLineWidth and cjkkl, with a solid pattern and
                    // normal antialiasing.
                    if (blockSeries.m_bVisible)
                    {
                        // This LineStyle is local, so no save and restore is needed; it is
                        // disposed along with its path after drawing.
                        LineStyle lineStyle = new LineStyle(null);
                        lineStyle.Width = (float)blockSeries.m_dLineWidth;
                        lineStyle.Pattern = LinePattern.Solid;
                        lineStyle.Color = (Color)blockSeries.cjkkl;
                        lineStyle.AntiAliasing = LineAntialias.Normal;
                        lineStyle.cjkkw = LineJointMitering.Disabled;
                        RenderingPath linePath = wtenx.qpniy(iconWidth, new RenderingDefinitions.PointFloat[]
                        {
                            new RenderingDefinitions.PointFloat(iconX, iconCenterY),
                            new RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
                        }, lineStyle);
                        // Unlike the other line icons, this branch passes false to dmwzd.
                        RectangleRD clipRect = this.dmwzd(legendBox, false);
                        if (clipRect.Width > 0f && clipRect.Height > 0f)
                        {
                            RectangleRD previousClip = wtenx.qpnie();
                            wtenx.qpnif(clipRect);
                            wtenx.qpnhr(linePath, true);
                            wtenx.qpnif(previousClip);
                        }
                        lineStyle.Dispose();
                        linePath.Dispose();
                    }
                }
                else if (series is LineCollection)
                {
                    LineCollection lineCollection = series as LineCollection;
                    // LineCollection icons do not check a visibility flag. They use the same save,
                    // disable and restore of cjkkw as the point-line branch, except that here the
                    // value is put back after the draw step, not right after the path is built.
                    HardEdgesMode hardEdges = lineCollection.m_lineStyle.cjkkw;
                    lineCollection.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                    RenderingPath linePath = wtenx.qpniy(iconWidth, new RenderingDefinitions.PointFloat[]
                    {
                        new RenderingDefinitions.PointFloat(iconX, iconCenterY),
                        new RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
                    }, lineCollection.m_lineStyle);
                    RectangleRD clipRect = this.dmwzd(legendBox, true);
                    if (clipRect.Width > 0f && clipRect.Height > 0f)
                    {
                        RectangleRD previousClip = wtenx.qpnie();
                        wtenx.qpnif(clipRect);
                        wtenx.qpnhr(linePath, true);
                        wtenx.qpnif(previousClip);
                    }
                    lineCollection.m_lineStyle.cjkkw = hardEdges;
                }
                else if (series is ConstantLine)
                {
                    ConstantLine constantLine = series as ConstantLine;
                    HardEdgesMode hardEdges = constantLine.m_lineStyle.cjkkw;
                    constantLine.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                    // The width is set to a quarter of the icon height using integer division, so
                    // 16 gives 4 and 15 gives 3. The icon's thickness thus follows the icon size,
                    // not the series width, and the original width is put back once the path
                    // exists.
                    float lineWidth = (float)constantLine.m_lineStyle.m_dWidth;
                    constantLine.m_lineStyle.m_dWidth = iconHeight / 4;
                    RenderingPath linePath = wtenx.qpniy(iconWidth, new RenderingDefinitions.PointFloat[]
                    {
                        new RenderingDefinitions.PointFloat(iconX, iconCenterY),
                        new RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
                    }, constantLine.m_lineStyle);
                    constantLine.m_lineStyle.cjkkw = hardEdges;
                    constantLine.m_lineStyle.m_dWidth = (double)lineWidth;
                    RectangleRD clipRect = this.dmwzd(legendBox, true);
                    if (clipRect.Width > 0f && clipRect.Height > 0f)
                    {
                        RectangleRD previousClip = wtenx.qpnie();
                        wtenx.qpnif(clipRect);
                        wtenx.qpnhr(linePath, true);
                        wtenx.qpnif(previousClip);
                    }
                }
                else if (series is BarSeries)
                {
                    BarSeries barSeries = series as BarSeries;
                    // The legend fill is made lazily from m_fill via Fill.ctbrg and cached on the
                    // series. A non-null cache is reused as is, so the Stretch layout for bitmap
                    // fills is set only when the copy is created.
                    if (barSeries.m_fillLegendIcon == null)
                    {
                        barSeries.m_fillLegendIcon = Fill.ctbrg(barSeries.m_fill, true);
                        if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // The view's cjkrp rectangle is copied before it is replaced by the icon
                    // rectangle during dmxch, and the copy is restored at the end of the accepted
                    // branch.
                    RectangleRD savedGraphArea = new RectangleRD(m_viewXY.cjkrp.Location.X, m_viewXY.cjkrp.Location.Y, m_viewXY.cjkrp.Width, m_viewXY.cjkrp.Height);
                    // The icon rectangle is centered vertically on iconCenterY; center 20 with
                    // height 16 gives top 12. dmwzc may adjust it by ref, and a false result skips
                    // the icon.
                    RectangleRD iconRect = new RectangleRD(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
                    if (this.dmwzc(legendBox, ref iconRect, true))
                    {
                        m_viewXY.cjkrp = new RectangleRD((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        // The bar fill is inset by 3 on each side horizontally, so iconWidth 30
                        // gives a 24-wide bar spanning the full item height.
                        this.dmxch(new RectangleRD(iconX + 3, itemTop, iconWidth - 6, itemHeight), barSeries.m_fillLegendIcon, true);
                        // A 2-unit black strip is added to the bar icon, placed according to the
                        // chart's bar orientation.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            RectangleRD previousClip = wtenx.qpnie();
                            RectangleRD clipRect = this.dmwzd(legendBox, true);
                            wtenx.qpnif(clipRect);
                            // With vertical bars the strip runs across the icon width, starting at
                            // itemTop + itemHeight - 2, along the bottom of the item.
                            wtenx.qpnig(new RectangleRD(iconX, itemTop + itemHeight - 2, iconWidth, 2f), RenderingDefinitions.ColorRD.Black);
                            wtenx.qpnif(previousClip);
                        }
                        else
                        {
                            RectangleRD previousClip = wtenx.qpnie();
                            RectangleRD clipRect = this.dmwzd(legendBox, false);
                            wtenx.qpnif(clipRect);
                            // With horizontal bars the strip is 2 wide and iconWidth tall at iconX
                            // + 1, centered on the item; iconWidth 30 and itemHeight 16 put its
                            // top at itemTop - 7.
                            wtenx.qpnig(new RectangleRD(iconX + 1, itemTop - (iconWidth - itemHeight) / 2, 2f, iconWidth), RenderingDefinitions.ColorRD.Black);
                            wtenx.qpnif(previousClip);
                        }
                        m_viewXY.cjkrp = savedGraphArea;
                    }
                }
                else if (series is Band)
                {
                    Band band = series as Band;
                    // Bands use the same cached-fill pattern as bar series, but without the strip.
                    if (band.m_fillLegendIcon == null)
                    {
                        band.m_fillLegendIcon = Fill.ctbrg(band.m_fill, true);
                        if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    RectangleRD iconRect = new RectangleRD(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
                    if (this.dmwzc(legendBox, ref iconRect, true))
                    {
                        // Here cjkrp is copied only after dmwzc accepts the icon, then restored
                        // right after dmxch.
                        RectangleRD savedGraphArea = new RectangleRD(m_viewXY.cjkrp.Location.X, m_viewXY.cjkrp.Location.Y, m_viewXY.cjkrp.Width, m_viewXY.cjkrp.Height);
                        m_viewXY.cjkrp = new RectangleRD((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        this.dmxch(new RectangleRD(iconX + 3, itemTop, iconWidth - 6, itemHeight), band.m_fillLegendIcon, true);
                        m_viewXY.cjkrp = savedGraphArea;
                    }
                }
                else if (series is StockSeries)
                {
                    StockSeries stockSeries = series as StockSeries;
                    // Two fills are cached: cjljz from m_fillUp and cjlka from m_fillDown, each
                    // created once and reused after that.
                    if (stockSeries.cjljz == null)
                    {
                        stockSeries.cjljz = Fill.ctbrg(stockSeries.m_fillUp, true);
                        if (stockSeries.cjljz.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.cjljz.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    if (stockSeries.cjlka == null)
                    {
                        stockSeries.cjlka = Fill.ctbrg(stockSeries.m_fillDown, true);
                        if (stockSeries.cjlka.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.cjlka.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    RectangleRD iconRect = new RectangleRD(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
                    if (this.dmwzc(legendBox, ref iconRect, true))
                    {
                        RectangleRD savedGraphArea = new RectangleRD(m_viewXY.cjkrp.Location.X, m_viewXY.cjkrp.Location.Y, m_viewXY.cjkrp.Width, m_viewXY.cjkrp.Height);
                        m_viewXY.cjkrp = new RectangleRD((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        // Each half of the icon shows one item; halfWidth = (iconWidth - 2) / 2,
                        // so iconWidth 30 gives 14.
                        int halfWidth = (iconWidth - 2) / 2;
                        if (stockSeries.m_style == StockStyle.Candlestick)
                        {
                            // Each half gets a stick m_iStickWidth wide plus a body. For iconX 10,
                            // iconWidth 30 and stick width 3, the left stick starts at 10 + 7 - 1
                            // - 1 = 15 and the right at 10 + 30 - 7 - 1 - 1 = 31. The left pair
                            // uses cjljv and cjljz; the right pair uses cjljw and cjlka.
                            wtenx.qpnig(new RectangleRD(iconX + iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, itemTop - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.cjljv);
                            // Bodies start at iconX and iconX + iconWidth / 2. Their top is
                            // iconCenterY - iconHeight / 3 - 1 and their height 3 * iconHeight /
                            // 4, which gives 14 and 12 for center 20 and height 16.
                            this.dmxch(new RectangleRD(iconX, iconCenterY - iconHeight / 3 - 1, halfWidth, 3 * iconHeight / 4), stockSeries.cjljz, true);
                            wtenx.qpnig(new RectangleRD(iconX + iconWidth - iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, itemTop - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.cjljw);
                            this.dmxch(new RectangleRD(iconX + iconWidth / 2, iconCenterY - iconHeight / 3 - 1, halfWidth, 3 * iconHeight / 4), stockSeries.cjlka, true);
                        }
                        else
                        {
                            // The other style uses one local LineStyle of width 2. Its cjkkl is
                            // switched from cjljv to cjljw between the halves, so each tick path
                            // takes the color of its half.
                            LineStyle lineStyle = new LineStyle(null);
                            lineStyle.cjkkl = stockSeries.cjljv;
                            lineStyle.m_dWidth = 2.0;
                            // Left half: a 2-wide stick at a quarter of the icon width minus 2,
                            // then a four-point path from wtenx.qpnhv running from itemTop +
                            // iconHeight - 6 up to itemTop + 9.
                            int stickX = iconX + iconWidth / 4 - 2;
                            wtenx.qpnig(new RectangleRD(stickX, itemTop - 2, 2f, iconHeight - 1), stockSeries.cjljv);
                            RenderingPath linePath = wtenx.qpnhv(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(stickX - 3, itemTop + iconHeight - 6),
                                new RenderingDefinitions.PointFloat(stickX, itemTop + iconHeight - 6),
                                new RenderingDefinitions.PointFloat(stickX + 1, itemTop + 9),
                                new RenderingDefinitions.PointFloat(stickX + 5, itemTop + 9)
                            }, true, lineStyle, false);
                            wtenx.qpnhr(linePath, true);
                            // The right half mirrors the left at three quarters of the width. Its
                            // path runs the opposite vertical way, from itemTop + 3 to itemTop +
                            // iconHeight - 6, and reuses the linePath variable.
                            stickX = iconX + iconWidth - iconWidth / 4 - 2;
                            wtenx.qpnig(new RectangleRD(stickX, itemTop - 2, 2f, iconHeight - 1), stockSeries.cjljw);
                            lineStyle.cjkkl = stockSeries.cjljw;
                            linePath = wtenx.qpnhv(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(stickX - 3, itemTop + 3),
                                new RenderingDefinitions.PointFloat(stickX, itemTop + 3),
                                new RenderingDefinitions.PointFloat(stickX + 1, itemTop + iconHeight - 6),
                                new RenderingDefinitions.PointFloat(stickX + 5, itemTop + iconHeight - 6)
                            }, true, lineStyle, false);
                            wtenx.qpnhr(linePath, true);
                            lineStyle.Dispose();
                        }
                        // The view rectangle is restored for both stock styles before the branch
                        // ends.
                        m_viewXY.cjkrp = savedGraphArea;
                    }
                }
                else if (series is HighLowSeriesBase)
                {
                    HighLowSeriesBase highLowSeries = series as HighLowSeriesBase;
                    // The icon box is cut at quarter heights. iconX 10, iconWidth 30, iconCenterY
                    // 20 and iconHeight 16 give left 10, centerX 25, right 40, top 12, upperY 16,
                    // middleY 20, lowerY 24 and bottom 28.
                    int left = iconX;
                    int centerX = left + iconWidth / 2;
                    int right = left + iconWidth;
                    int top = iconCenterY - iconHeight / 2;
                    int upperY = top + iconHeight / 4;
                    int middleY = top + iconHeight / 2;
                    int bottom = top + iconHeight;
                    int lowerY = bottom - iconHeight / 4;
                    // The area checked by dmwzc is two units larger than the icon in each
                    // direction.
                    RectangleRD iconRect = new RectangleRD(left, top, iconWidth + 2, iconHeight + 2);
                    if (this.dmwzc(legendBox, ref iconRect, true))
                    {
                        RectangleRD savedGraphArea = new RectangleRD(m_viewXY.cjkrp.Location.X, m_viewXY.cjkrp.Location.Y, m_viewXY.cjkrp.Width, m_viewXY.cjkrp.Height);
                        m_viewXY.cjkrp = new RectangleRD((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        // This empty array is always replaced by one of the two twelve-point lists
                        // below.
                        RenderingDefinitions.PointFloat[] points = new RenderingDefinitions.PointFloat[0];
                        // The two lists differ only in the lower vertices. The HighLowSeries list
                        // uses lowerY at centerX and for one right vertex, where the other list
                        // uses bottom.
                        if (series is HighLowSeries)
                        {
                            points = new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(left, bottom),
                                new RenderingDefinitions.PointFloat(centerX, lowerY),
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(centerX, lowerY),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(centerX, lowerY),
                                new RenderingDefinitions.PointFloat(right, middleY),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(centerX, lowerY),
                                new RenderingDefinitions.PointFloat(right, lowerY),
                                new RenderingDefinitions.PointFloat(right, middleY)
                            };
                        }
                        else
                        {
                            points = new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(left, bottom),
                                new RenderingDefinitions.PointFloat(centerX, bottom),
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(centerX, bottom),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(centerX, bottom),
                                new RenderingDefinitions.PointFloat(right, bottom),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(right, bottom),
                                new RenderingDefinitions.PointFloat(right, middleY)
                            };
                        }
                        // The points go to wtenx.qpnio with the series fill's cjkkl value, and the
                        // resulting path is drawn once.
                        RenderingPath fillPath = wtenx.qpnio(points, highLowSeries.m_fill.cjkkl, false);
                        wtenx.qpnhr(fillPath, true);
                        // The low line is drawn only for HighLowSeries. Its width is capped at 2
                        // (5 becomes 2, 1.5 stays), and both width and cjkkw are restored after
                        // the path is built, before it is drawn.
                        if (highLowSeries.m_bLineVisibleLow && series is HighLowSeries)
                        {
                            HardEdgesMode hardEdges = highLowSeries.m_lineStyleLow.cjkkw;
                            highLowSeries.m_lineStyleLow.cjkkw = LineJointMitering.Disabled;
                            float lineWidth = (float)highLowSeries.m_lineStyleLow.m_dWidth;
                            if (2.0 < (double)lineWidth)
                            {
                                highLowSeries.m_lineStyleLow.m_dWidth = 2.0;
                            }
                            // The low line follows the lower outline from (left, bottom) through
                            // (centerX, lowerY) to (right, lowerY).
                            RenderingPath linePath = wtenx.qpnhv(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(left, bottom),
                                new RenderingDefinitions.PointFloat(centerX, lowerY),
                                new RenderingDefinitions.PointFloat(right, lowerY)
                            }, false, highLowSeries.m_lineStyleLow, false);
                            highLowSeries.m_lineStyleLow.cjkkw = hardEdges;
                            highLowSeries.m_lineStyleLow.m_dWidth = (double)lineWidth;
                            wtenx.qpnhr(linePath, true);
                        }
                        // The high line applies to every type in this branch and follows the upper
                        // outline through upperY, top and middleY, with the same cap of 2 and the
                        // same restore.
                        if (highLowSeries.m_bLineVisible)
                        {
                            HardEdgesMode hardEdges = highLowSeries.m_lineStyle.cjkkw;
                            float lineWidth = (float)highLowSeries.m_lineStyle.m_dWidth;
                            if ((double)lineWidth > 2.0)
                            {
                                highLowSeries.m_lineStyle.m_dWidth = 2.0;
                            }
                            highLowSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                            RenderingPath linePath = wtenx.qpnhv(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(right, middleY)
                            }, false, highLowSeries.m_lineStyle, false);
                            highLowSeries.m_lineStyle.cjkkw = hardEdges;
                            highLowSeries.m_lineStyle.m_dWidth = (double)lineWidth;
                            wtenx.qpnhr(linePath, true);
                        }
                        // Markers here are sized from half the icon width. For iconWidth 30 and a
                        // square marker, both sides become 0.5 * 15 = 7.5; other ratios scale as
                        // in the point-line branch.
                        float halfIconWidth = iconWidth / 2f;
                        // The low and high markers each save and restore their own style's width,
                        // height and border width around path building.
                        if (highLowSeries.m_bPointsVisibleLow)
                        {
                            double width = highLowSeries.m_pointStyleLow.m_dWidth;
                            double height = highLowSeries.m_pointStyleLow.m_dHeight;
                            double borderWidth = highLowSeries.m_pointStyleLow.m_dBorderWidth;
                            float aspectRatio = (float)(width / height);
                            if (aspectRatio < 1f)
                            {
                                highLowSeries.m_pointStyleLow.m_dWidth = 0.5 * halfIconWidth * aspectRatio;
                                highLowSeries.m_pointStyleLow.m_dHeight = (double)(0.5f * halfIconWidth);
                            }
                            else
                            {
                                highLowSeries.m_pointStyleLow.m_dWidth = (double)(0.5f * halfIconWidth);
                                highLowSeries.m_pointStyleLow.m_dHeight = 0.5 * halfIconWidth / aspectRatio;
                            }
                            if (0.0 < highLowSeries.m_pointStyleLow.m_dBorderWidth)
                            {
                                highLowSeries.m_pointStyleLow.m_dBorderWidth = 2.0;
                            }
                            int pointX = iconX;
                            int pointY = iconCenterY;
                            if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                            {
                                float angle = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleLow.m_dAngle);
                                SharpDX.Vector2 offset = new SharpDX.Vector2(0f, iconHeight);
                                SharpDX.Vector4 rotated = SharpDX.Vector2.Transform(offset, SharpDX.Matrix.RotationZ(angle));
                                offset.X = rotated.X / 4f;
                                offset.Y = rotated.Y / 4f;
                                pointX -= (int)offset.X;
                                // For the low marker, the flag shift also takes 4 more off pointY
                                // than the high marker's shift does.
                                pointY += (int)offset.Y - 4;
                            }
                            // The low marker sits at the bottom center of the icon, (pointX +
                            // iconWidth / 2, pointY + iconHeight / 2), which is (25, 28) in the
                            // example without a flag shift.
                            RenderingPath pointPath = wtenx.qpnii(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY + iconHeight / 2)
                            }, highLowSeries.m_pointStyleLow.qiqwc());
                            // The sizes are restored before the path is drawn, the same order used
                            // for the lines above.
                            highLowSeries.m_pointStyleLow.m_dWidth = width;
                            highLowSeries.m_pointStyleLow.m_dHeight = height;
                            highLowSeries.m_pointStyleLow.m_dBorderWidth = borderWidth;
                            wtenx.qpnhr(pointPath, true);
                        }
                        if (highLowSeries.m_bPointsVisibleHigh)
                        {
                            double width = highLowSeries.m_pointStyleHigh.m_dWidth;
                            double height = highLowSeries.m_pointStyleHigh.m_dHeight;
                            double borderWidth = highLowSeries.m_pointStyleHigh.m_dBorderWidth;
                            float aspectRatio = (float)(width / height);
                            if (aspectRatio < 1f)
                            {
                                highLowSeries.m_pointStyleHigh.m_dWidth = 0.5 * halfIconWidth * aspectRatio;
                                highLowSeries.m_pointStyleHigh.m_dHeight = (double)(0.5f * halfIconWidth);
                            }
                            else
                            {
                                highLowSeries.m_pointStyleHigh.m_dWidth = (double)(0.5f * halfIconWidth);
                                highLowSeries.m_pointStyleHigh.m_dHeight = 0.5 * halfIconWidth / aspectRatio;
                            }
                            if (0.0 < highLowSeries.m_pointStyleHigh.m_dBorderWidth)
                            {
                                highLowSeries.m_pointStyleHigh.m_dBorderWidth = 2.0;
                            }
                            int pointX = iconX;
                            int pointY = iconCenterY;
                            if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                            {
                                float angle = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleHigh.m_dAngle);
                                SharpDX.Vector2 offset = new SharpDX.Vector2(0f, iconHeight);
                                SharpDX.Vector4 rotated = SharpDX.Vector2.Transform(offset, SharpDX.Matrix.RotationZ(angle));
                                offset.X = rotated.X / 4f;
                                offset.Y = rotated.Y / 4f;
                                pointX -= (int)offset.X;
                                pointY += (int)offset.Y;
                            }
                            // The high marker sits at the top center, (pointX + iconWidth / 2,
                            // pointY - iconHeight / 2), which is (25, 12) in the example.
                            RenderingPath pointPath = wtenx.qpnii(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY - iconHeight / 2)
                            }, highLowSeries.m_pointStyleHigh.qiqwc());
                            highLowSeries.m_pointStyleHigh.m_dWidth = width;
                            highLowSeries.m_pointStyleHigh.m_dHeight = height;
                            highLowSeries.m_pointStyleHigh.m_dBorderWidth = borderWidth;
                            wtenx.qpnhr(pointPath, true);
                        }
                        // Restoring cjkrp ends the temporary icon area for the high-low branch.
                        m_viewXY.cjkrp = savedGraphArea;
                    }
                }
                else if (series is PolygonSeries)
                {
                    PolygonSeries polygonSeries = series as PolygonSeries;
                    // Polygon icons reuse the high-low box geometry. Their twelve-point list
                    // matches the HighLowSeries list except that the centerX vertices use bottom
                    // instead of lowerY.
                    int left = iconX;
                    int centerX = left + iconWidth / 2;
                    int right = left + iconWidth;
                    int top = iconCenterY - iconHeight / 2;
                    int upperY = top + iconHeight / 4;
                    int middleY = top + iconHeight / 2;
                    int bottom = top + iconHeight;
                    int lowerY = bottom - iconHeight / 4;
                    RectangleRD iconRect = new RectangleRD(left, top, iconWidth + 2, iconHeight + 2);
                    if (this.dmwzc(legendBox, ref iconRect, true))
                    {
                        RectangleRD savedGraphArea = new RectangleRD(m_viewXY.cjkrp.Location.X, m_viewXY.cjkrp.Location.Y, m_viewXY.cjkrp.Width, m_viewXY.cjkrp.Height);
                        m_viewXY.cjkrp = new RectangleRD((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        RenderingDefinitions.PointFloat[] points = new RenderingDefinitions.PointFloat[]
                        {
                            new RenderingDefinitions.PointFloat(left, upperY),
                            new RenderingDefinitions.PointFloat(left, bottom),
                            new RenderingDefinitions.PointFloat(centerX, bottom),
                            new RenderingDefinitions.PointFloat(left, upperY),
                            new RenderingDefinitions.PointFloat(centerX, bottom),
                            new RenderingDefinitions.PointFloat(centerX, top),
                            new RenderingDefinitions.PointFloat(centerX, bottom),
                            new RenderingDefinitions.PointFloat(right, middleY),
                            new RenderingDefinitions.PointFloat(centerX, top),
                            new RenderingDefinitions.PointFloat(centerX, bottom),
                            new RenderingDefinitions.PointFloat(right, lowerY),
                            new RenderingDefinitions.PointFloat(right, middleY)
                        };
                        // The fill path is built from m_fill's cjkkl value and drawn in one call.
                        wtenx.qpnhr(wtenx.qpnio(points, polygonSeries.m_fill.cjkkl, false), true);
                        // The border is optional and uses the series' own line style, saved and
                        // restored around path building like the high-low lines.
                        if (polygonSeries.m_bBorderVisible)
                        {
                            HardEdgesMode hardEdges = polygonSeries.m_lineStyle.cjkkw;
                            polygonSeries.m_lineStyle.cjkkw = LineJointMitering.Disabled;
                            float lineWidth = (float)polygonSeries.m_lineStyle.m_dWidth;
                            if ((double)lineWidth > 2.0)
                            {
                                polygonSeries.m_lineStyle.m_dWidth = 2.0;
                            }
                            // The border is a seven-point outline that starts and ends at (left,
                            // bottom): up the left side, over top to middleY, down to lowerY and
                            // back along the bottom. Its width is capped at 2.
                            RenderingPath borderPath = wtenx.qpnhv(new RenderingDefinitions.PointFloat[]
                            {
                                new RenderingDefinitions.PointFloat(left, bottom),
                                new RenderingDefinitions.PointFloat(left, upperY),
                                new RenderingDefinitions.PointFloat(centerX, top),
                                new RenderingDefinitions.PointFloat(right, middleY),
                                new RenderingDefinitions.PointFloat(right, lowerY),
                                new RenderingDefinitions.PointFloat(centerX, bottom),
                                new RenderingDefinitions.PointFloat(left, bottom)
                            }, false, polygonSeries.m_lineStyle, false);
                            polygonSeries.m_lineStyle.cjkkw = hardEdges;
                            polygonSeries.m_lineStyle.m_dWidth = (double)lineWidth;
                            wtenx.qpnhr(borderPath, true);
                        }
                        // The view rectangle is restored before leaving the polygon branch.
                        m_viewXY.cjkrp = savedGraphArea;
                    }
                }
            }

            // The label is measured with wtejf, and the full measured size seeds the bounds that
            // dmwzc may shrink; a false result leaves the label out of the batch.
            RectangleRD textSize = wtejf.Invoke(text, font);
            RectangleRD textBounds = new RectangleRD(textX, textY, textSize.Width, textSize.Height);
            if (this.dmwzc(legendBox, ref textBounds, false))
            {
                // If dmwzc returns bounds narrower than the measured text, dmwza gets the text and
                // bounds by ref, along with wtejf wrapped as an mvkdn delegate, so the text itself
                // may change here.
                if (textBounds.Width < textSize.Width)
                {
                    this.dmwza(ref text, font, new mvkdn(wtejf.Invoke), ref textBounds, textX);
                }
                // The same alignment constant is passed for both alignment arguments of the batch
                // item.
                const RenderingDefinitions.Alignment textAlignment = (RenderingDefinitions.Alignment)3;
                RectangleRD emptyRect = RectangleRD.Empty;
                // The item keeps the original textX, textY origin rather than the adjusted bounds,
                // and an empty rectangle is passed by ref.
                BatchTextDrawItem textItem = new BatchTextDrawItem(legendBox, null, text, new RenderingDefinitions.PointFloat(textX, textY), font, textColor, textAlignment, textAlignment, 0.0, ref emptyRect);
                // The text is measured again because dmwza may have replaced it, and the stored
                // size must match the text actually queued.
                textItem.m_rectFTextMeasured = wtejf.Invoke(text, font);
                textItems.Add(textItem);
            }

            // When showCheckBox is false, nothing is drawn and series.cjktm.vufjs is left as it
            // was.
            if (showCheckBox)
            {
                // The check box is a square with side itemHeight at (checkBoxX, itemTop); dmwzc
                // may adjust it or reject it.
                RectangleRD checkBoxRect = new RectangleRD(checkBoxX, itemTop, itemHeight, itemHeight);
                if (this.dmwzc(legendBox, ref checkBoxRect, true))
                {
                    // As with the icons, the clip is set to the check-box rectangle, and the value
                    // from qpnie is restored after wtenx.qpniq is called with the series'
                    // m_bVisible state and the legend box's cjkno, cjkni and cjknj values.
                    RectangleRD checkBoxClip = wtenx.qpnie();
                    wtenx.qpnif(checkBoxRect);
                    wtenx.qpniq(checkBoxX, itemTop, itemHeight, legendBox.cjkno, series.m_bVisible, legendBox.cjkni, legendBox.cjknj);
                    wtenx.qpnif(checkBoxClip);
                    // The accepted rectangle is truncated to integers and stored on the series.
                    series.cjktm.vufjs = new RectangleRD((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
                }
                else
                {
                    // A rejected check box stores RectangleRD.Empty, so no rectangle from an
                    // earlier layout stays behind.
                    series.cjktm.vufjs = RectangleRD.Empty;
                }
            }
        }

        #endregion
    }
}
