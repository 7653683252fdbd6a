/*
 * Renders one legend-box entry for an XY series: an icon shaped by the series type, a caption
 * queued for batched text drawing, and an optional visibility check box. The icon branches build
 * render data from the series' own line and point styles. Before doing so they overwrite some
 * style fields (KBB, widths, border widths) with legend-sized values, and they put the saved
 * values back right after the data is built, so the series keeps its plot styling. Several
 * branches also set m_viewXY.BDC to the icon rectangle while filling, then restore the saved
 * rectangle. Likewise, the value read through QAB.XB before QAB.YB receives a rectangle is handed
 * back to QAB.YB once the icon data has been passed to QAB.HB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using SharpDX.Mathematics;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        /// <summary>
        /// Lays out one entry from coordinates computed by the caller. iconX is the icon's left end
        /// and iconY its vertical middle, since icon rectangles start at iconY - iconHeight / 2.
        /// itemY and itemHeight give the row, textX and textY the caption origin, and checkBoxX the
        /// check box. Nothing is returned: the caption becomes a BatchTextDrawItem appended to
        /// textItems, and when showCheckBox is set the check box rectangle, or Empty, is stored in
        /// series.HIB.A.
        /// </summary>
        private void COD(Views.LegendBoxBase legendBox, SeriesBaseXY series, string text, System.Drawing.Color textColor, System.Drawing.Font font, int checkBoxX, int itemY, int itemHeight, int iconX, int iconY, int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            // When m_bShowIcons is false no icon branch runs, but the caption and check box below
            // are still handled.
            if (legendBox.m_bShowIcons)
            {
                // Branch order matters. AreaSeries and HighLowSeries are kept out of this branch
                // by name, so they are tested against the later type checks instead. Only the
                // first matching branch produces an icon, and a series that matches none gets only
                // the caption and check box.
                if ((series is PointLineSeriesBase) && !(series is AreaSeries) && !(series is HighLowSeries))
                {
                    var pointLineSeries = series as PointLineSeriesBase;
                    if (pointLineSeries.m_bLineVisible)
                    {
                        // The line icon is a horizontal segment across the full icon width at
                        // iconY. KBB is set to DC.C only while QAB.PC builds the data and is put
                        // back on the next line, so the series keeps its own value.
                        var savedLineMode = pointLineSeries.m_lineStyle.KBB;
                        pointLineSeries.m_lineStyle.KBB = global::A.DC.C;
                        var lineData = QAB.PC(iconWidth, new PointFloat[] { new PointFloat(iconX, iconY), new PointFloat(iconX + iconWidth, iconY) }, pointLineSeries.m_lineStyle);
                        pointLineSeries.m_lineStyle.KBB = savedLineMode;
                        // The rectangle from IKD must have positive width and height. Otherwise
                        // the line data is never passed to QAB.HB.
                        var clipRect = IKD(legendBox, true);
                        if (clipRect.Width > 0 && clipRect.Height > 0)
                        {
                            // The value from QAB.XB is kept and handed back to QAB.YB right after
                            // QAB.HB, so the earlier value is reinstated once the icon data is
                            // passed on.
                            var savedClip = QAB.XB();
                            QAB.YB(clipRect);
                            QAB.HB(lineData, true);
                            QAB.YB(savedClip);
                        }
                    }
                    if (pointLineSeries.m_bPointsVisible)
                    {
                        // Width, height and border width of the point style are overwritten to
                        // size the marker for the icon, and restored as soon as QAB.BC has built
                        // the point data.
                        var savedWidth = pointLineSeries.m_pointStyle.m_fWidth;
                        var savedHeight = pointLineSeries.m_pointStyle.m_fHeight;
                        var savedBorderWidth = pointLineSeries.m_pointStyle.m_fBorderWidth;
                        // Each side is derived from half the matching icon side, and the style's
                        // smaller side is also scaled by the ratio. Example: a 10x20 style in a
                        // 20x10 icon gives ratio 0.5, so width 0.5*20*0.5 = 5 and height 0.5*10 =
                        // 5. A 20x10 style in the same icon gives ratio 2, width 10 and height
                        // 0.5*10/2 = 2.5.
                        var aspectRatio = savedWidth / savedHeight;
                        if (aspectRatio < 1)
                        {
                            pointLineSeries.m_pointStyle.m_fWidth = 0.5f * iconWidth * aspectRatio;
                            pointLineSeries.m_pointStyle.m_fHeight = 0.5f * iconHeight;
                        }
                        else
                        {
                            pointLineSeries.m_pointStyle.m_fWidth = 0.5f * iconWidth;
                            pointLineSeries.m_pointStyle.m_fHeight = 0.5f * iconHeight / aspectRatio;
                        }
                        // Any positive border width becomes 2 for the icon; a zero border width
                        // stays zero.
                        if (0 < pointLineSeries.m_pointStyle.m_fBorderWidth)
                        {
                            pointLineSeries.m_pointStyle.m_fBorderWidth = 2f;
                        }
                        var pointX = iconX;
                        var pointY = iconY;
                        // For flag shapes, the vector (0, iconHeight) is rotated by the style's
                        // angle, and a quarter of it shifts the anchor: X is subtracted, Y is
                        // added, and each is truncated to int. At angle 0 with iconHeight 16, the
                        // shift is 0 in X and +4 in Y.
                        if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Flag || pointLineSeries.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            var angle = (float)MathRoutines.DegreesAsRadians(pointLineSeries.m_pointStyle.m_fAngle);
                            var offset = new System.Windows.Vector(0, iconHeight);
                            var rotated = Vector2.Transform(new Vector2((float)offset.X, (float)offset.Y), Matrix.RotationZ(angle));
                            offset.X = rotated.X / 4;
                            offset.Y = rotated.Y / 4;
                            pointX -= (int)offset.X;
                            pointY += (int)offset.Y;
                        }
                        // The single marker is centred horizontally in the icon. pointX +
                        // iconWidth / 2 uses integer division, so iconWidth 21 places it 10 px
                        // right of pointX. The style passes through ExtensionsClass.TC before it
                        // reaches QAB.BC.
                        var pointData = QAB.BC(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY) }, ExtensionsClass.TC(pointLineSeries.m_pointStyle), default(Arction.RenderingDefinitions.PointColoringTarget), null);
                        // Restoring right after QAB.BC means the clip check and the rest of the
                        // chart see the series' own marker size again.
                        pointLineSeries.m_pointStyle.m_fWidth = savedWidth;
                        pointLineSeries.m_pointStyle.m_fHeight = savedHeight;
                        pointLineSeries.m_pointStyle.m_fBorderWidth = savedBorderWidth;
                        // Same positive-size requirement on the IKD rectangle as for the line
                        // segment.
                        var pointClipRect = IKD(legendBox, true);
                        if (pointClipRect.Width > 0 && pointClipRect.Height > 0)
                        {
                            var savedClip = QAB.XB();
                            QAB.YB(pointClipRect);
                            QAB.HB(pointData, true);
                            QAB.YB(savedClip);
                        }
                        // pointData is created in this method and disposed here, after it has been
                        // passed to QAB.HB.
                        if (pointData != null)
                        {
                            pointData.Dispose();
                        }
                    }
                }
                else if ((series is LineCollection))
                {
                    // Same horizontal segment as the point-line case. Here, though, KBB is
                    // restored only after the clip and QAB.HB steps, not right after QAB.PC.
                    var lineCollection = series as LineCollection;
                    var savedLineMode = lineCollection.m_lineStyle.KBB;
                    lineCollection.m_lineStyle.KBB = global::A.DC.C;
                    var lineData = QAB.PC(iconWidth, new PointFloat[] { new PointFloat(iconX, iconY), new PointFloat(iconX + iconWidth, iconY) }, lineCollection.m_lineStyle);
                    var clipRect = IKD(legendBox, true);
                    if (clipRect.Width > 0 && clipRect.Height > 0)
                    {
                        var savedClip = QAB.XB();
                        QAB.YB(clipRect);
                        QAB.HB(lineData, true);
                        QAB.YB(savedClip);
                    }
                    lineCollection.m_lineStyle.KBB = savedLineMode;
                }
                else if ((series is ConstantLine))
                {
                    // Besides KBB, the line width is replaced by iconHeight / 4 while the segment
                    // is built. This uses integer division, so iconHeight 14 gives 3. Both values
                    // are restored before the clip step.
                    var constantLine = series as ConstantLine;
                    var savedLineMode = constantLine.m_lineStyle.KBB;
                    constantLine.m_lineStyle.KBB = global::A.DC.C;
                    var savedLineWidth = constantLine.m_lineStyle.m_fWidth;
                    constantLine.m_lineStyle.m_fWidth = iconHeight / 4;
                    var lineData = QAB.PC(iconWidth, new PointFloat[] { new PointFloat(iconX, iconY), new PointFloat(iconX + iconWidth, iconY) }, constantLine.m_lineStyle);
                    constantLine.m_lineStyle.KBB = savedLineMode;
                    constantLine.m_lineStyle.m_fWidth = savedLineWidth;
                    var clipRect = IKD(legendBox, true);
                    if (clipRect.Width > 0 && clipRect.Height > 0)
                    {
                        var savedClip = QAB.XB();
                        QAB.YB(clipRect);
                        QAB.HB(lineData, true);
                        QAB.YB(savedClip);
                    }
                }
                else if ((series is BarSeries))
                {
                    var barSeries = series as BarSeries;
                    // The icon fill is made from m_fill through Fill.CTC only while
                    // m_fillLegendIcon is null and is then kept on the series, so an existing
                    // value is reused as is. In the resulting fill, a bitmap layout is set to
                    // Stretch.
                    if (barSeries.m_fillLegendIcon == null)
                    {
                        barSeries.m_fillLegendIcon = Fill.CTC(barSeries.m_fill, true);
                        if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // BDC is saved before the HKD check and restored at the end of the if block,
                    // the only place it is replaced by the icon rectangle.
                    var savedViewport = new System.Drawing.Rectangle(m_viewXY.BDC.Location.X, m_viewXY.BDC.Location.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
                    var iconRect = new System.Drawing.RectangleF(iconX, iconY - (iconHeight / 2), iconWidth, iconHeight);
                    // HKD receives iconRect by ref and may change it. Its result decides whether
                    // anything is drawn, and the rectangle it leaves becomes the temporary BDC.
                    if (HKD(legendBox, ref iconRect, true))
                    {
                        m_viewXY.BDC = new System.Drawing.Rectangle((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        // The fill rectangle spans the full item row and is inset 3 px on each
                        // side. For example, iconWidth 30 gives a 24 px wide rectangle starting at
                        // iconX + 3.
                        FND(new System.Drawing.Rectangle(iconX + 3, itemY, iconWidth - 6, itemHeight), barSeries.m_fillLegendIcon, true);
                        // A 2 px black strip is added next to the fill. For vertical bars it is a
                        // horizontal strip along the bottom of the item row, at itemY + itemHeight
                        // - 2.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            var savedClip = QAB.XB();
                            var clipRect = IKD(legendBox, true);
                            QAB.YB(clipRect);
                            QAB.ZB(new System.Drawing.RectangleF(iconX, itemY + itemHeight - 2, iconWidth, 2), System.Drawing.Color.Black);
                            QAB.YB(savedClip);
                        }
                        else
                        {
                            var savedClip = QAB.XB();
                            var clipRect = IKD(legendBox, false);
                            QAB.YB(clipRect);
                            // For horizontal bars the strip is vertical: 2 px wide at iconX + 1
                            // and iconWidth tall, centred on the row. With iconWidth 30 and
                            // itemHeight 16 it runs from itemY - 7 to itemY + 23, around the row
                            // middle itemY + 8. This case takes its clip from IKD with false
                            // rather than true.
                            QAB.ZB(new System.Drawing.RectangleF(iconX + 1, itemY - (iconWidth - itemHeight) / 2, 2, iconWidth), System.Drawing.Color.Black);
                            QAB.YB(savedClip);
                        }
                        m_viewXY.BDC = savedViewport;
                    }
                }
                else if ((series is Band))
                {
                    var band = series as Band;
                    // Same lazily created, cached fill as for bars, built from m_fill, but no
                    // strip is added.
                    if (band.m_fillLegendIcon == null)
                    {
                        band.m_fillLegendIcon = Fill.CTC(band.m_fill, true);
                        if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    var iconRect = new System.Drawing.RectangleF(iconX, iconY - (iconHeight / 2), iconWidth, iconHeight);
                    if (HKD(legendBox, ref iconRect, true))
                    {
                        // Unlike the bar branch, BDC is saved only after HKD has accepted the
                        // rectangle; it is still restored before leaving the block.
                        var savedViewport = new System.Drawing.Rectangle(m_viewXY.BDC.Location.X, m_viewXY.BDC.Location.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
                        m_viewXY.BDC = new System.Drawing.Rectangle((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        FND(new System.Drawing.Rectangle(iconX + 3, itemY, iconWidth - 6, itemHeight), band.m_fillLegendIcon, true);
                        m_viewXY.BDC = savedViewport;
                    }
                }
                else if ((series is StockSeries))
                {
                    var stockSeries = series as StockSeries;
                    // Up and down fills are created from m_fillUp and m_fillDown only while TRB
                    // and URB are null, and are then reused; bitmap fills are set to Stretch.
                    if (stockSeries.TRB == null)
                    {
                        stockSeries.TRB = Fill.CTC(stockSeries.m_fillUp, true);
                        if (stockSeries.TRB.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.TRB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    if (stockSeries.URB == null)
                    {
                        stockSeries.URB = Fill.CTC(stockSeries.m_fillDown, true);
                        if (stockSeries.URB.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            stockSeries.URB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    var iconRect = new System.Drawing.RectangleF(iconX, iconY - (iconHeight / 2), iconWidth, iconHeight);
                    if (HKD(legendBox, ref iconRect, true))
                    {
                        var savedViewport = new System.Drawing.Rectangle(m_viewXY.BDC.Location.X, m_viewXY.BDC.Location.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
                        m_viewXY.BDC = new System.Drawing.Rectangle((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        // The icon is split in two, up on the left and down on the right. With
                        // iconWidth 30, bodyWidth = 14 and quarterWidth = 7, so the sticks sit
                        // around iconX + 7 and iconX + 23.
                        var bodyWidth = (iconWidth - 2) / 2;
                        var quarterWidth = iconWidth / 4;
                        if (stockSeries.m_style == StockStyle.CandleStick)
                        {
                            // Each candlestick stick is m_iStickWidth wide, centred one pixel left
                            // of its quarter line, and starts 2 px above the row. Each body is
                            // bodyWidth wide, starts iconHeight / 3 + 1 above iconY and is three
                            // quarters of iconHeight tall. For example, iconHeight 12 gives a top
                            // at iconY - 5 and a height of 9. The down body starts at the icon's
                            // horizontal middle.
                            QAB.ZB(new System.Drawing.RectangleF(iconX + quarterWidth - (stockSeries.m_iStickWidth / 2) - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.m_colorStickUp);
                            FND(new System.Drawing.Rectangle(iconX, iconY - (iconHeight / 3) - 1, bodyWidth, (3 * iconHeight) / 4), stockSeries.TRB, true);
                            QAB.ZB(new System.Drawing.RectangleF(iconX + iconWidth - quarterWidth - (stockSeries.m_iStickWidth / 2) - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.m_colorStickDown);
                            FND(new System.Drawing.Rectangle(iconX + (iconWidth / 2), iconY - (iconHeight / 3) - 1, bodyWidth, (3 * iconHeight) / 4), stockSeries.URB, true);
                        }
                        else
                        {
                            // The non-candlestick style uses a temporary LineStyle, not tied to
                            // any chart node, with width 2. Its colour is switched from the up
                            // colour to the down colour between the two sticks, and it is disposed
                            // at the end.
                            var tickStyle = new LineStyle((IChartNode)null);
                            tickStyle.m_color = stockSeries.m_colorStickUp;
                            tickStyle.m_fWidth = 2f;
                            var stickX = iconX + quarterWidth - 2;
                            QAB.ZB(new System.Drawing.RectangleF(stickX, itemY - 2, 2, iconHeight - 1), stockSeries.m_colorStickUp);
                            // The up stick is a 2 px bar with a point path from 3 px left of the
                            // stick at itemY + iconHeight - 6 to 5 px right of it at itemY + 9.
                            var tickData = QAB.SB(new PointFloat[]
                            {
                                new PointFloat(stickX - 3, itemY + iconHeight - 6),
                                new PointFloat(stickX, itemY + iconHeight - 6),
                                new PointFloat(stickX + 1, itemY + 9),
                                new PointFloat(stickX + 5, itemY + 9),
                            }, true, tickStyle, false);
                            QAB.HB(tickData, true);
                            // The down stick sits quarterWidth in from the right edge. Its path
                            // mirrors the up one: from itemY + 3 on the left to itemY + iconHeight
                            // - 6 on the right.
                            stickX = iconX + iconWidth - quarterWidth - 2;
                            QAB.ZB(new System.Drawing.RectangleF(stickX, itemY - 2, 2, iconHeight - 1), stockSeries.m_colorStickDown);
                            tickStyle.m_color = stockSeries.m_colorStickDown;
                            tickData = QAB.SB(new PointFloat[]
                            {
                                new PointFloat(stickX - 3, itemY + 3),
                                new PointFloat(stickX, itemY + 3),
                                new PointFloat(stickX + 1, itemY + iconHeight - 6),
                                new PointFloat(stickX + 5, itemY + iconHeight - 6),
                            }, true, tickStyle, false);
                            QAB.HB(tickData, true);
                            tickStyle.Dispose();
                        }
                        m_viewXY.BDC = savedViewport;
                    }
                }
                else if ((series is HighLowSeriesBase))
                {
                    var highLowSeries = series as HighLowSeriesBase;
                    // Icon geometry, worked with iconY 20 and iconHeight 16: top 12, upperY 16,
                    // middleY 20, lowerY 24, bottom 28. upperY and lowerY are a quarter of the
                    // height in from top and bottom. The rectangle checked by HKD is 2 px larger
                    // than the icon in both directions.
                    var left = iconX;
                    var centerX = left + (iconWidth / 2);
                    var right = left + iconWidth;
                    var top = iconY - (iconHeight / 2);
                    var upperY = top + (iconHeight / 4);
                    var middleY = top + (iconHeight / 2);
                    var bottom = top + iconHeight;
                    var lowerY = bottom - (iconHeight / 4);
                    var iconRect = new System.Drawing.RectangleF(left, top, iconWidth + 2, iconHeight + 2);
                    if (HKD(legendBox, ref iconRect, true))
                    {
                        var savedViewport = new System.Drawing.Rectangle(m_viewXY.BDC.Location.X, m_viewXY.BDC.Location.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
                        m_viewXY.BDC = new System.Drawing.Rectangle((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        var areaPoints = new Arction.RenderingDefinitions.PointFloat[0];
                        if ((series is HighLowSeries))
                        {
                            // The twelve points, in four groups of three, cover the area between
                            // the high outline and the low outline. The high outline is (left,
                            // upperY)-(centerX, top)-(right, middleY). The low outline is (left,
                            // bottom)-(centerX, lowerY)-(right, lowerY), the same path stroked for
                            // HighLowSeries below.
                            areaPoints = new Arction.RenderingDefinitions.PointFloat[]
                            {
                                new Arction.RenderingDefinitions.PointFloat(left, upperY),
                                new Arction.RenderingDefinitions.PointFloat(left, bottom),
                                new Arction.RenderingDefinitions.PointFloat(centerX, lowerY),
                                new Arction.RenderingDefinitions.PointFloat(left, upperY),
                                new Arction.RenderingDefinitions.PointFloat(centerX, lowerY),
                                new Arction.RenderingDefinitions.PointFloat(centerX, top),
                                new Arction.RenderingDefinitions.PointFloat(centerX, lowerY),
                                new Arction.RenderingDefinitions.PointFloat(right, middleY),
                                new Arction.RenderingDefinitions.PointFloat(centerX, top),
                                new Arction.RenderingDefinitions.PointFloat(centerX, lowerY),
                                new Arction.RenderingDefinitions.PointFloat(right, lowerY),
                                new Arction.RenderingDefinitions.PointFloat(right, middleY),
                            };
                        }
                        else
                        {
                            // For other HighLowSeriesBase types the area's lower edge is the flat
                            // icon bottom, and no low line is stroked for them.
                            areaPoints = new Arction.RenderingDefinitions.PointFloat[]
                            {
                                new Arction.RenderingDefinitions.PointFloat(left, upperY),
                                new Arction.RenderingDefinitions.PointFloat(left, bottom),
                                new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                                new Arction.RenderingDefinitions.PointFloat(left, upperY),
                                new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                                new Arction.RenderingDefinitions.PointFloat(centerX, top),
                                new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                                new Arction.RenderingDefinitions.PointFloat(right, bottom),
                                new Arction.RenderingDefinitions.PointFloat(centerX, top),
                                new Arction.RenderingDefinitions.PointFloat(centerX, top),
                                new Arction.RenderingDefinitions.PointFloat(right, bottom),
                                new Arction.RenderingDefinitions.PointFloat(right, middleY),
                            };
                        }
                        // The area data is built from m_fill.m_color only, and the result of
                        // QAB.GC goes straight to QAB.HB.
                        QAB.HB(QAB.GC(areaPoints, highLowSeries.m_fill.m_color, false), true);
                        // The low line is stroked only for HighLowSeries. KBB and width are
                        // overridden while QAB.SB builds the three-point path, with width capped
                        // at 2, so 5 becomes 2 and 1.5 stays. Both are restored before QAB.HB.
                        if (highLowSeries.m_bLineVisibleLow && (series is HighLowSeries))
                        {
                            var savedLowLineMode = highLowSeries.m_lineStyleLow.KBB;
                            highLowSeries.m_lineStyleLow.KBB = global::A.DC.C;
                            var savedLowLineWidth = highLowSeries.m_lineStyleLow.m_fWidth;
                            if (2 < savedLowLineWidth)
                            {
                                highLowSeries.m_lineStyleLow.m_fWidth = 2;
                            }
                            var lowLineData = QAB.SB(new PointFloat[] { new PointFloat(left, bottom), new PointFloat(centerX, lowerY), new PointFloat(right, lowerY) }, false, highLowSeries.m_lineStyleLow, false);
                            highLowSeries.m_lineStyleLow.KBB = savedLowLineMode;
                            highLowSeries.m_lineStyleLow.m_fWidth = savedLowLineWidth;
                            QAB.HB(lowLineData, true);
                        }
                        if (highLowSeries.m_bLineVisible)
                        {
                            // Same treatment for the high outline. Here the width cap comes before
                            // KBB is replaced, which makes no difference because both are restored
                            // right after QAB.SB.
                            var savedLineMode = highLowSeries.m_lineStyle.KBB;
                            var savedLineWidth = highLowSeries.m_lineStyle.m_fWidth;
                            if (savedLineWidth > 2)
                            {
                                highLowSeries.m_lineStyle.m_fWidth = 2;
                            }
                            highLowSeries.m_lineStyle.KBB = global::A.DC.C;
                            var highLineData = QAB.SB(new PointFloat[] { new PointFloat(left, upperY), new PointFloat(centerX, top), new PointFloat(right, middleY) }, false, highLowSeries.m_lineStyle, false);
                            highLowSeries.m_lineStyle.KBB = savedLineMode;
                            highLowSeries.m_lineStyle.m_fWidth = savedLineWidth;
                            QAB.HB(highLineData, true);
                        }
                        // Markers here are sized from pointSize = iconWidth / 2f rather than from
                        // the icon sides, using the same ratio rule as the point-line icon. For
                        // example, iconWidth 20 gives pointSize 10, so the style's larger side
                        // becomes 5 px and the other shrinks by the ratio.
                        var pointSize = iconWidth / 2f;
                        if (highLowSeries.m_bPointsVisibleLow)
                        {
                            var savedWidth = highLowSeries.m_pointStyleLow.m_fWidth;
                            var savedHeight = highLowSeries.m_pointStyleLow.m_fHeight;
                            var savedBorderWidth = highLowSeries.m_pointStyleLow.m_fBorderWidth;
                            var aspectRatio = savedWidth / savedHeight;
                            if (aspectRatio < 1)
                            {
                                highLowSeries.m_pointStyleLow.m_fWidth = 0.5f * pointSize * aspectRatio;
                                highLowSeries.m_pointStyleLow.m_fHeight = 0.5f * pointSize;
                            }
                            else
                            {
                                highLowSeries.m_pointStyleLow.m_fWidth = 0.5f * pointSize;
                                highLowSeries.m_pointStyleLow.m_fHeight = 0.5f * pointSize / aspectRatio;
                            }
                            if (0 < savedBorderWidth)
                            {
                                highLowSeries.m_pointStyleLow.m_fBorderWidth = 2;
                            }
                            var pointX = iconX;
                            var pointY = iconY;
                            // For flag shapes the low marker gets the same rotated quarter-height
                            // offset as the point-line icon, plus an extra 4 px subtracted in Y.
                            if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                            {
                                var angle = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleLow.m_fAngle);
                                var offset = new System.Windows.Vector(0, iconHeight);
                                var rotated = Vector2.Transform(new Vector2((float)offset.X, (float)offset.Y), Matrix.RotationZ(angle));
                                offset.X = rotated.X / 4;
                                offset.Y = rotated.Y / 4;
                                pointX -= (int)offset.X;
                                pointY += (int)offset.Y - 4;
                            }
                            // The low marker is centred horizontally at pointY + iconHeight / 2.
                            // Without a flag offset that is the icon bottom, 28 in the example.
                            var lowPointData = QAB.BC(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(pointX + (iconWidth / 2), pointY + (iconHeight / 2)) }, ExtensionsClass.TC(highLowSeries.m_pointStyleLow), default(Arction.RenderingDefinitions.PointColoringTarget), null);
                            highLowSeries.m_pointStyleLow.m_fWidth = savedWidth;
                            highLowSeries.m_pointStyleLow.m_fHeight = savedHeight;
                            highLowSeries.m_pointStyleLow.m_fBorderWidth = savedBorderWidth;
                            QAB.HB(lowPointData, true);
                        }
                        if (highLowSeries.m_bPointsVisibleHigh)
                        {
                            var savedWidth = highLowSeries.m_pointStyleHigh.m_fWidth;
                            var savedHeight = highLowSeries.m_pointStyleHigh.m_fHeight;
                            var savedBorderWidth = highLowSeries.m_pointStyleHigh.m_fBorderWidth;
                            var aspectRatio = savedWidth / savedHeight;
                            if (aspectRatio < 1)
                            {
                                highLowSeries.m_pointStyleHigh.m_fWidth = 0.5f * pointSize * aspectRatio;
                                highLowSeries.m_pointStyleHigh.m_fHeight = 0.5f * pointSize;
                            }
                            else
                            {
                                highLowSeries.m_pointStyleHigh.m_fWidth = 0.5f * pointSize;
                                highLowSeries.m_pointStyleHigh.m_fHeight = 0.5f * pointSize / aspectRatio;
                            }
                            if (0 < savedBorderWidth)
                            {
                                highLowSeries.m_pointStyleHigh.m_fBorderWidth = 2;
                            }
                            var pointX = iconX;
                            var pointY = iconY;
                            if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                            {
                                var angle = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleHigh.m_fAngle);
                                var offset = new System.Windows.Vector(0, iconHeight);
                                var rotated = Vector2.Transform(new Vector2((float)offset.X, (float)offset.Y), Matrix.RotationZ(angle));
                                offset.X = rotated.X / 4;
                                offset.Y = rotated.Y / 4;
                                pointX -= (int)offset.X;
                                pointY += (int)offset.Y;
                            }
                            // The high marker goes at pointY - iconHeight / 2, the icon top (12 in
                            // the example). Flags get no extra 4 px shift here.
                            var highPointData = QAB.BC(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(pointX + (iconWidth / 2), pointY - (iconHeight / 2)) }, ExtensionsClass.TC(highLowSeries.m_pointStyleHigh), default(Arction.RenderingDefinitions.PointColoringTarget), null);
                            highLowSeries.m_pointStyleHigh.m_fWidth = savedWidth;
                            highLowSeries.m_pointStyleHigh.m_fHeight = savedHeight;
                            highLowSeries.m_pointStyleHigh.m_fBorderWidth = savedBorderWidth;
                            QAB.HB(highPointData, true);
                        }
                        // BDC is restored only inside the accepted block, the only place it was
                        // replaced.
                        m_viewXY.BDC = savedViewport;
                    }
                }
                else if ((series is PolygonSeries))
                {
                    var polygonSeries = series as PolygonSeries;
                    // The polygon icon reuses the high-low geometry and a twelve-point area whose
                    // lower edge runs (left, bottom)-(centerX, bottom)-(right, lowerY).
                    var left = iconX;
                    var centerX = left + (iconWidth / 2);
                    var right = left + iconWidth;
                    var top = iconY - (iconHeight / 2);
                    var upperY = top + (iconHeight / 4);
                    var middleY = top + (iconHeight / 2);
                    var bottom = top + iconHeight;
                    var lowerY = bottom - (iconHeight / 4);
                    var iconRect = new System.Drawing.RectangleF(left, top, iconWidth + 2, iconHeight + 2);
                    if (HKD(legendBox, ref iconRect, true))
                    {
                        var savedViewport = new System.Drawing.Rectangle(m_viewXY.BDC.Location.X, m_viewXY.BDC.Location.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
                        m_viewXY.BDC = new System.Drawing.Rectangle((int)iconRect.X, (int)iconRect.Y, (int)iconRect.Width, (int)iconRect.Height);
                        var areaPoints = new Arction.RenderingDefinitions.PointFloat[]
                        {
                            new Arction.RenderingDefinitions.PointFloat(left, upperY),
                            new Arction.RenderingDefinitions.PointFloat(left, bottom),
                            new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                            new Arction.RenderingDefinitions.PointFloat(left, upperY),
                            new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                            new Arction.RenderingDefinitions.PointFloat(centerX, top),
                            new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                            new Arction.RenderingDefinitions.PointFloat(right, middleY),
                            new Arction.RenderingDefinitions.PointFloat(centerX, top),
                            new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
                            new Arction.RenderingDefinitions.PointFloat(right, lowerY),
                            new Arction.RenderingDefinitions.PointFloat(right, middleY),
                        };
                        QAB.HB(QAB.GC(areaPoints, polygonSeries.m_fill.m_color, false), true);
                        // The border is a closed seven-point outline that starts and ends at
                        // (left, bottom) and passes through the top and right corners. Its width
                        // is capped at 2 as for the high-low lines, and KBB and width are restored
                        // before QAB.HB.
                        if (polygonSeries.m_bBorderVisible)
                        {
                            var savedLineMode = polygonSeries.m_lineStyle.KBB;
                            polygonSeries.m_lineStyle.KBB = global::A.DC.C;
                            var savedLineWidth = polygonSeries.m_lineStyle.m_fWidth;
                            if (savedLineWidth > 2)
                            {
                                polygonSeries.m_lineStyle.m_fWidth = 2;
                            }
                            var borderData = QAB.SB(new PointFloat[]
                            {
                                new PointFloat(left, bottom),
                                new PointFloat(left, upperY),
                                new PointFloat(centerX, top),
                                new PointFloat(right, middleY),
                                new PointFloat(right, lowerY),
                                new PointFloat(centerX, bottom),
                                new PointFloat(left, bottom),
                            }, false, polygonSeries.m_lineStyle, false);
                            polygonSeries.m_lineStyle.KBB = savedLineMode;
                            polygonSeries.m_lineStyle.m_fWidth = savedLineWidth;
                            QAB.HB(borderData, true);
                        }
                        m_viewXY.BDC = savedViewport;
                    }
                }
            }
            // Caption handling runs for every series, with or without an icon. The rectangle
            // starts at the size returned by TV.Invoke, and HKD may change it. If it comes back
            // narrower than that size, FKD receives both text and rectangle by ref, so the queued
            // text can differ from the input.
            var textSize = TV.Invoke(text, font);
            var textRect = new System.Drawing.RectangleF(textX, textY, textSize.Width, textSize.Height);
            if (HKD(legendBox, ref textRect, false))
            {
                if (textRect.Width < textSize.Width)
                {
                    FKD(ref text, font, new GD(TV.Invoke), ref textRect);
                }
                var emptyRect = System.Drawing.RectangleF.Empty;
                // The caption is queued in textItems at (textX, textY) with Near alignment on both
                // axes rather than drawn here. m_rectFTextMeasured comes from TV.Invoke on the
                // final text, which may differ from the first result after FKD.
                var textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, text, new Arction.RenderingDefinitions.PointFloat(textX, textY), font, textColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0, ref emptyRect);
                textItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(text, font);
                textItems.Add(textItem);
            }
            // With showCheckBox false, series.HIB.A is left untouched and keeps its previous
            // value.
            if (showCheckBox)
            {
                // The check box is a square with itemHeight sides at (checkBoxX, itemY). QAB.YB
                // receives the rectangle HKD leaves, and QAB.HC receives series.m_bVisible plus
                // the legend's check box settings. That same rectangle is stored in series.HIB.A,
                // which is set to Empty when HKD rejects it.
                var checkBoxRect = new System.Drawing.RectangleF(checkBoxX, itemY, itemHeight, itemHeight);
                if (HKD(legendBox, ref checkBoxRect, true))
                {
                    var savedClip = QAB.XB();
                    QAB.YB(checkBoxRect);
                    QAB.HC(checkBoxX, itemY, itemHeight, legendBox.OTB, series.m_bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
                    QAB.YB(savedClip);
                    series.HIB.A = new System.Drawing.Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
                }
                else
                    series.HIB.A = System.Drawing.Rectangle.Empty;
            }
        }
    }
}
