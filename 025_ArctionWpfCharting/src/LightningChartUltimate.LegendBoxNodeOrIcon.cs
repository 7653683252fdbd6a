/*
 * Draws one legend-box entry for an XY series: an optional icon that imitates the series' look,
 * the series label, and an optional visibility checkbox. The icon is chosen by testing the series'
 * runtime type in a fixed order, and it is built from renderer shapes. To do that, the method
 * temporarily overwrites fields of the series' own line, point or fill styles and writes the old
 * values back once each shape exists. Each drawing step first asks AdjustToClip or
 * LocateTransformApply for an area inside the legend box and skips itself when that area is empty.
 * Several branches also swap the XY view's chart viewport or the renderer viewport and restore it
 * afterwards. Text is not drawn here; it is appended to the caller's batch list, and checkbox
 * bounds are written back onto the series.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using System.Drawing.Drawing2D;
using System.ComponentModel.Composition;
using System.Windows;
using System.Linq;
using WPF = System.Windows;
using SharpDX.Mathematics.Interop;
using System.Windows.Documents;
using Image = System.Windows.Controls.Image;
using Arction.Wpf.Charting.Views;
using Arction.Wpf;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Series3D;
using Point = System.Windows.Point;
using System.Windows.Threading;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart class.
    /// </summary>
    public sealed partial class LightningChart
    {
        // Legend Box
        void DrawLegendBoxNodeOrIcon(LegendBoxBase legendBox, SeriesBaseXY series, string label, Color colorText, Font font, int iCheckBoxX, int iItemY, int iItemHeight, int ptx, int pty, int iWidthLine, int iHeightLine, int iTextX, int iTextY, bool bShowCheckBox, ref List<BatchTextDrawItem> batchTextDrawItems)
        {
            // When icons are off, only the label and checkbox below are handled. ptx is the icon's
            // left edge and pty its vertical centre. Icons therefore span ptx to ptx+iWidthLine
            // horizontally and roughly pty-iHeightLine/2 to pty+iHeightLine/2 vertically, which is
            // the clip rectangle most branches below build.
            if (legendBox.m_bShowIcons)
            {
                // The branches are tested top to bottom and only the first match draws. AreaSeries
                // and HighLowSeries are excluded here so that they can reach a later branch whose
                // type test they satisfy instead of getting a plain line icon.
                if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
                {
                    // PointLine series.
                    PointLineSeriesBase serie = series as PointLineSeriesBase;

                    //Line.
                    if (serie.m_bLineVisible)
                    {
                        // The band is forced to Undefined only while the icon shape is built and
                        // is put back right after. This keeps the series' own plotting unaffected
                        // by the legend.
                        LineBand bandPrev = serie.m_lineStyle.m_bandLocal1;
                        serie.m_lineStyle.m_bandLocal1 = LineBand.Undefined;
                        
                        // The icon line is a two-point horizontal segment at the icon's vertical
                        // centre, exactly iWidthLine long.
                        _Shape shape = m_renderer.SeriesLineSerieswithpoinst(iWidthLine, new PointFloat[] {
                            new PointFloat(ptx,pty),
                            new PointFloat(ptx+iWidthLine,pty)},
                            serie.m_lineStyle);

                        serie.m_lineStyle.m_bandLocal1 = bandPrev;

                        // The shape is already built at this point, but it is only drawn when the
                        // returned area has a positive width and height. A zero or negative size
                        // means the icon is clipped away.
                        RectangleF rectfShapeBoundsOld = LocateTransformApply(legendBox, true);
                        if (rectfShapeBoundsOld.Width > 0 && rectfShapeBoundsOld.Height > 0)
                        {
                            // Draw line.
                            RectangleF rectfViewportTemp = m_renderer.GetViewport();
                            // The renderer viewport is narrowed to the legend area for this one
                            // draw and then restored, so later drawing in the chart uses the
                            // previous viewport.
                            m_renderer.SetViewport(rectfShapeBoundsOld);
                            m_renderer.Shape3D_to_Shapes3D(shape, true);
                            m_renderer.SetViewport(rectfViewportTemp);
                        }
                    }

                    //Point.
                    if (serie.m_bPointsVisible)
                    {
                        // Width, height and border width are saved because they are scaled down to
                        // icon size below and must be restored after the point shape is built.
                        float fWidthTemp = serie.m_pointStyle.m_fWidth;
                        float fHeightTemp = serie.m_pointStyle.m_fHeight;
                        float fBorderWidthTemp = serie.m_pointStyle.m_fBorderWidth;
                        // The aspect ratio is kept while fitting the marker to half the icon size.
                        // For example, with iWidthLine 20 and iHeightLine 12, a 10x5 marker has
                        // ratio 2, which gives width 10 and height 3. A 4x8 marker has ratio 0.5,
                        // which gives width 5 and height 6. A zero height makes the float ratio
                        // infinite, which takes the else branch and yields height 0.
                        float fRatio = fWidthTemp / fHeightTemp;
                        if (fRatio < 1)
                        {
                            serie.m_pointStyle.m_fWidth = 0.5f * iWidthLine * fRatio;
                            serie.m_pointStyle.m_fHeight = 0.5f * iHeightLine;
                        }
                        else
                        {
                            serie.m_pointStyle.m_fWidth = 0.5f * iWidthLine;
                            serie.m_pointStyle.m_fHeight = 0.5f * iHeightLine / fRatio;
                        }

                        // Any positive border becomes exactly 2, so a 1-pixel border also grows to
                        // 2. A zero border stays zero.
                        if (0 < serie.m_pointStyle.m_fBorderWidth) serie.m_pointStyle.m_fBorderWidth = 2;

                        int x1 = ptx;
                        int y = pty;

                        // Flag shapes are shifted by a quarter of the icon height, rotated by the
                        // point angle. At angle 0 with iHeightLine 12, the vector (0,12) stays
                        // (0,12), so x is unchanged and y grows by 3. Casting to int truncates the
                        // shift toward zero.
                        if (serie.m_pointStyle.m_enumShape == Shape.Flag || serie.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            float fAngle = (float)MathRoutines.DegreesAsRadians(serie.m_pointStyle.m_fAngle);
                            SharpDX.Vector2 heightShift = new SharpDX.Vector2(0, iHeightLine);
                            SharpDX.Vector4 rotatedHeight = SharpDX.Vector2.Transform(heightShift, SharpDX.Matrix.RotationZ(fAngle));
                            heightShift.X = rotatedHeight.X / 4f;
                            heightShift.Y = rotatedHeight.Y / 4f;
                            x1 -= (int)heightShift.X;
                            y += (int)heightShift.Y;
                        }

                        // The marker is centred horizontally on the icon line; integer division
                        // makes iWidthLine 21 give an offset of 10. A clone of the temporarily
                        // scaled style is passed, so the restore below does not affect the shape
                        // being built.
                        _Shape shapePoint = m_renderer.SeriesPoint(new PointFloat[] { new PointFloat(x1 + iWidthLine / 2, y) }, serie.m_pointStyle.Clone(), PointColoringTarget.PointShape, null);

                        // The original sizes go back immediately after the shape is built, before
                        // any drawing, so the series' own points keep their real size.
                        serie.m_pointStyle.m_fWidth = fWidthTemp;
                        serie.m_pointStyle.m_fHeight = fHeightTemp;
                        serie.m_pointStyle.m_fBorderWidth = fBorderWidthTemp;
                        RectangleF rectfShapeBoundsOld = LocateTransformApply(legendBox, true);
                        if (rectfShapeBoundsOld.Width > 0 && rectfShapeBoundsOld.Height > 0)
                        {
                            // Draw point.
                            RectangleF rectfViewportTemp = m_renderer.GetViewport();
                            m_renderer.SetViewport(rectfShapeBoundsOld);
                            m_renderer.Shape3D_to_Shapes3D(shapePoint, true);
                            m_renderer.SetViewport(rectfViewportTemp);
                        }
                        // The point shape is disposed after drawing, whether or not the legend
                        // area allowed it to be drawn.
                        if (shapePoint != null) shapePoint.Dispose();
                    }
                }

                else if (series is LineCollection)
                {
                    // A LineCollection gets the same single-segment icon as a point-line series
                    // without markers. Here the band is restored only after drawing, which follows
                    // the build-and-draw step below.
                    LineCollection serie = series as LineCollection;
                    LineBand bandPrev = serie.m_lineStyle.m_bandLocal1;
                    serie.m_lineStyle.m_bandLocal1 = LineBand.Undefined;
                    
                    // Line.
                    _Shape shape = m_renderer.SeriesLineSerieswithpoinst(iWidthLine, new PointFloat[] {
                        new PointFloat(ptx,pty),
                        new PointFloat(ptx+iWidthLine,pty)},
                        serie.m_lineStyle);

                    RectangleF rectfShapeBoundsOld = LocateTransformApply(legendBox, true);
                    if (rectfShapeBoundsOld.Width > 0 && rectfShapeBoundsOld.Height > 0)
                    {
                        // Draw line.
                        RectangleF rectfViewportTemp = m_renderer.GetViewport();
                        m_renderer.SetViewport(rectfShapeBoundsOld);
                        m_renderer.Shape3D_to_Shapes3D(shape, true);
                        m_renderer.SetViewport(rectfViewportTemp);
                    }
                    serie.m_lineStyle.m_bandLocal1 = bandPrev;
                }

                else if (series is ConstantLine)
                {
                    // A ConstantLine icon uses the same horizontal segment, but its width is
                    // derived from the icon height instead of the series width.
                    ConstantLine serieCL = series as ConstantLine;
                    LineBand bandPrev = serieCL.m_lineStyle.m_bandLocal1;
                    serieCL.m_lineStyle.m_bandLocal1 = LineBand.Undefined;
                    float fLineWidthPrv = serieCL.m_lineStyle.m_fWidth;
                    // Integer division applies before conversion to float. For example,
                    // iHeightLine 14 gives width 3, and any height below 4 gives width 0. The
                    // original width is restored right after the shape is built.
                    serieCL.m_lineStyle.m_fWidth = iHeightLine / 4;

                    // Line.
                    _Shape shape = m_renderer.SeriesLineSerieswithpoinst(iWidthLine, new PointFloat[] {
                        new PointFloat(ptx,pty),
                        new PointFloat(ptx+iWidthLine,pty)},
                        serieCL.m_lineStyle);

                    serieCL.m_lineStyle.m_bandLocal1 = bandPrev;
                    serieCL.m_lineStyle.m_fWidth = fLineWidthPrv;
 

                    RectangleF rectfShapeBoundsOld = LocateTransformApply(legendBox, true);
                    if (rectfShapeBoundsOld.Width > 0 && rectfShapeBoundsOld.Height > 0)
                    {
                        // Draw line.
                        RectangleF rectfViewportTemp = m_renderer.GetViewport();
                        m_renderer.SetViewport(rectfShapeBoundsOld);
                        m_renderer.Shape3D_to_Shapes3D(shape, true);
                        m_renderer.SetViewport(rectfViewportTemp);
                    }
                }

                // Bar series.
                else if (series is BarSeries)
                {
                    // Bar icons are drawn as a filled rectangle plus a dark 2-pixel edge whose
                    // side depends on bar orientation.
                    BarSeries serie = series as BarSeries;

                    // Bitmap fill icon need to be created separately
                    // because otherwise it will look weird.
                    if (serie.m_fillLegendIcon == null)
                    {
                        // The icon fill is derived from the series fill only when the cached field
                        // is null. Later calls reuse the stored object, so this happens once per
                        // series unless something resets the field.
                        serie.m_fillLegendIcon = Fill.GetLegendIconFill(serie.m_fill, true);
                        // Bitmap fills are switched to Stretch so the whole image fits the small
                        // icon rectangle.
                        if (serie.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            serie.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // Backup.
                    System.Drawing.Rectangle rectChartViewTemp = new System.Drawing.Rectangle(m_viewXY.m_rectfViewportChart.Location.X, m_viewXY.m_rectfViewportChart.Location.Y, m_viewXY.m_rectfViewportChart.Width, m_viewXY.m_rectfViewportChart.Height);                

                    // Setup for own drawing.
                    RectangleF rectfClip = new RectangleF(ptx, pty - iHeightLine / 2, iWidthLine, iHeightLine);
                    // AdjustToClip can shrink the rectangle through ref and returns false when
                    // nothing of it lies inside the legend box. In that case nothing is drawn for
                    // the bar, and the backup taken above is simply unused.
                    if (AdjustToClip(legendBox, ref rectfClip, true))
                    {
                        // The chart viewport is replaced by the clipped icon rectangle, truncated
                        // to ints, for the drawing below and restored afterwards. The fill that
                        // follows is inset by 3 pixels on each side: with iWidthLine 30 it starts
                        // at ptx+3 and is 24 wide, over the full item height.
                        m_viewXY.m_rectfViewportChart = new System.Drawing.Rectangle((int)rectfClip.X, (int)rectfClip.Y, (int)rectfClip.Width, (int)rectfClip.Height);

                        // Fill.
                        DrawRect(new System.Drawing.Rectangle(ptx + 3, iItemY, iWidthLine - 6, iItemHeight), serie.m_fillLegendIcon, true);

                        // Draw the line.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            // For vertical bars, a 2-pixel black strip is drawn along the bottom
                            // of the item, at iItemY+iItemHeight-2, across the full icon width.
                            RectangleF rectfViewportTemp = m_renderer.GetViewport();
                            RectangleF rectfViewport = LocateTransformApply(legendBox, true);
                            m_renderer.SetViewport(rectfViewport);
                            m_renderer.FillRect(new System.Drawing.RectangleF(ptx, iItemY + iItemHeight - 2, iWidthLine, 2), System.Drawing.Color.Black);
                            m_renderer.SetViewport(rectfViewportTemp);
                        }
                        else
                        {
                            RectangleF rectfViewportTemp = m_renderer.GetViewport();
                            // For horizontal bars, the strip is vertical at ptx+1 and iWidthLine
                            // tall, centred on the item. With iWidthLine 30 and iItemHeight 14, it
                            // starts at iItemY-8 and ends at iItemY+22, so its middle is iItemY+7,
                            // the same as the item's.
                            RectangleF rectfViewport = LocateTransformApply(legendBox, false);
                            m_renderer.SetViewport(rectfViewport);
                            m_renderer.FillRect(new System.Drawing.RectangleF(ptx + 1, iItemY - (iWidthLine - iItemHeight) / 2, 2, iWidthLine), System.Drawing.Color.Black);
                            m_renderer.SetViewport(rectfViewportTemp);
                        }

                        // Restore.
                        m_viewXY.m_rectfViewportChart = rectChartViewTemp;
                    }
                }

                // Band.
                else if (series is Band)
                {
                    // Band icons reuse the bar icon fill logic but draw no edge strip. The chart
                    // viewport is backed up only after the clip test passes.
                    Band serie = series as Band;

                    // Bitmap fill icon need to be created separately
                    // because otherwise it will look weird.
                    if (serie.m_fillLegendIcon == null)
                    {
                        // The fill is built and cached once, as for bars, with bitmap fills
                        // stretched to the icon.
                        serie.m_fillLegendIcon = Fill.GetLegendIconFill(serie.m_fill, true);
                        if (serie.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            serie.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // Setup for own drawing.
                    RectangleF rectfClip = new RectangleF(ptx, pty - iHeightLine / 2, iWidthLine, iHeightLine);
                    if (AdjustToClip(legendBox, ref rectfClip, true))
                    {

                        // Backup.
                        System.Drawing.Rectangle rectfChartViewport = new System.Drawing.Rectangle(m_viewXY.m_rectfViewportChart.Location.X, m_viewXY.m_rectfViewportChart.Location.Y, m_viewXY.m_rectfViewportChart.Width, m_viewXY.m_rectfViewportChart.Height);
                        m_viewXY.m_rectfViewportChart = new System.Drawing.Rectangle((int)rectfClip.X, (int)rectfClip.Y, (int)rectfClip.Width, (int)rectfClip.Height);

                        // Fill.
                        DrawRect(new System.Drawing.Rectangle(ptx + 3, iItemY, iWidthLine - 6, iItemHeight), serie.m_fillLegendIcon, true);

                        // Restore.
                        m_viewXY.m_rectfViewportChart = rectfChartViewport;
                    }
                }

                // Stock series.
                else if (series is StockSeries)
                {
                    // Stock icons show two candles, an up one on the left half and a down one on
                    // the right half, each with its own cached fill.
                    StockSeries serie = series as StockSeries;

                    // Bitmap fill icon need to be created separately
                    // because otherwise it will look weird.
                    if (serie.m_fillLegendIconUp == null)
                    {
                        serie.m_fillLegendIconUp = Fill.GetLegendIconFill(serie.m_fillUp, true);
                        if (serie.m_fillLegendIconUp.m_enumStyle == RectFillStyle.Bitmap)
                            serie.m_fillLegendIconUp.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }
                    // The down fill is cached independently of the up fill, so either field can be
                    // created without the other.
                    if (serie.m_fillLegendIconDown == null)
                    {
                        serie.m_fillLegendIconDown = Fill.GetLegendIconFill(serie.m_fillDown, true);
                        if (serie.m_fillLegendIconDown.m_enumStyle == RectFillStyle.Bitmap)
                            serie.m_fillLegendIconDown.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // Setup for own drawing.
                    RectangleF rectfClip = new RectangleF(ptx, pty - iHeightLine / 2, iWidthLine, iHeightLine);
                    // Nothing is drawn when the clip test fails; otherwise the chart viewport is
                    // narrowed to the clipped icon area until the restore at the end.
                    if (AdjustToClip(legendBox, ref rectfClip, true))
                    {
                        // Backup.
                        System.Drawing.Rectangle rectTemp = new System.Drawing.Rectangle(m_viewXY.m_rectfViewportChart.Location.X, m_viewXY.m_rectfViewportChart.Location.Y, m_viewXY.m_rectfViewportChart.Width, m_viewXY.m_rectfViewportChart.Height);
                        m_viewXY.m_rectfViewportChart = new System.Drawing.Rectangle((int)rectfClip.X, (int)rectfClip.Y, (int)rectfClip.Width, (int)rectfClip.Height);

                        // iW is the width of each half-icon box. With iWidthLine 30 it is 14,
                        // leaving a 1-pixel gap between the two boxes.
                        int iW = (iWidthLine - 2) / 2;

                        // Draw open-close box.
                        if (serie.m_style == StockSeriesDrawingStyle.Bar)
                        {
                            // Stick.
                            m_renderer.FillRect(new System.Drawing.RectangleF(ptx + iWidthLine / 4 - serie.m_iStickWidth / 2 - 1, iItemY - 2, serie.m_iStickWidth, iHeightLine - 1), serie.m_colorStickUp);
                            // The up candle has its stick centred near a quarter of the icon width
                            // and its box on the left half. With iWidthLine 30, stick width 2 and
                            // iHeightLine 12, the stick x is ptx+5, and the box is at x ptx, y
                            // pty-5, size 14x9.
                            DrawRect(new System.Drawing.Rectangle(ptx, pty - iHeightLine / 3 - 1, iW, 3 * iHeightLine / 4), serie.m_fillLegendIconUp, true);

                            // Stick.
                            m_renderer.FillRect(new System.Drawing.RectangleF(ptx + iWidthLine - iWidthLine / 4 - serie.m_iStickWidth / 2 - 1, iItemY - 2, serie.m_iStickWidth, iHeightLine - 1), serie.m_colorStickDown);
                            // The down candle mirrors it at three quarters of the width: with the
                            // same numbers, the stick x is ptx+21 and the box starts at ptx+15.
                            DrawRect(new System.Drawing.Rectangle(ptx + iWidthLine / 2, pty - iHeightLine / 3 - 1, iW, 3 * iHeightLine / 4), serie.m_fillLegendIconDown, true);
                        }
                        else
                        {
                            // For non-bar styles, a temporary 2-pixel LineStyle supplies the tick
                            // polylines. Its colour is switched between the up and down stick
                            // colours, and it is disposed once both are built.
                            LineStyle lineStyle = new LineStyle(null);
                            lineStyle.m_color = serie.m_colorStickUp;
                            lineStyle.m_fWidth = 2;


                            // Up.
                            int x1 = ptx + iWidthLine / 4 - 2;
                            // The up stick is a 2-pixel vertical rectangle at x1, starting 2
                            // pixels above the item top.
                            m_renderer.FillRect(new System.Drawing.RectangleF(x1, iItemY - 2, 2, iHeightLine - 1), serie.m_colorStickUp);

                            // Four points draw a leftward tick from x1-3 to x1 at y
                            // iItemY+iHeightLine-6, a short step to x1+1 at y iItemY+9, and a
                            // rightward tick to x1+5. With iItemY 0 and iHeightLine 20, the left
                            // tick is at y 14 and the right at y 9.
                            _Shape shape = m_renderer.SeriesPolyline(new PointFloat[] { new PointFloat(x1 - 3, iItemY + iHeightLine - 6),
                        new PointFloat(x1, iItemY + iHeightLine - 6),
                        new PointFloat(x1 + 1, iItemY + 9),
                        new PointFloat(x1 + 5, iItemY + 9)},
                    true,
                    lineStyle,
                    false);
                            m_renderer.Shape3D_to_Shapes3D(shape, true);


                            // Dn.
                            x1 = ptx + iWidthLine - iWidthLine / 4 - 2;
                            // The down stick sits at three quarters of the icon width. Its ticks
                            // below swap heights: the left tick is at iItemY+3 and the right tick
                            // at iItemY+iHeightLine-6.
                            m_renderer.FillRect(new System.Drawing.RectangleF(x1, iItemY - 2, 2, iHeightLine - 1), serie.m_colorStickDown);

                            // The colour is changed only after the up polyline was built, so the
                            // same LineStyle object can serve both ticks.
                            lineStyle.m_color = serie.m_colorStickDown;

                            shape = m_renderer.SeriesPolyline(new PointFloat[] { new PointFloat(x1 - 3, iItemY + 3),
                        new PointFloat(x1, iItemY + 3),
                        new PointFloat(x1 + 1, iItemY + iHeightLine - 6),
                        new PointFloat(x1 + 5, iItemY + iHeightLine - 6)},
                    true,
                    lineStyle,
                    false);
                            m_renderer.Shape3D_to_Shapes3D(shape, true);

                            // Both polyline shapes were built and drawn before this point, so
                            // releasing the temporary style here does not affect them.
                            lineStyle.Dispose();
                        }

                        // Restore.
                        m_viewXY.m_rectfViewportChart = rectTemp;
                    }
                }

                // High-low series.
                else if (series is HighLowSeriesBase)
                {
                    // A 3x5 grid of icon coordinates is shared by the fill, lines and points
                    // below. For example, with pty 20 and iHeightLine 12, y1 (top) is 14, y2 is
                    // 17, y3 (middle) is 20, y5 is 23 and y4 (bottom) is 26. x1, x2 and x3 are the
                    // left, middle and right of the icon.
                    HighLowSeriesBase serie = series as HighLowSeriesBase;

                    int x1 = ptx;
                    int x2 = ptx + iWidthLine / 2;
                    int x3 = ptx + iWidthLine;
                    int y1 = pty - iHeightLine / 2;
                    int y2 = pty - iHeightLine / 2 + iHeightLine / 4;
                    int y3 = pty - iHeightLine / 2 + iHeightLine / 2;
                    int y4 = pty - iHeightLine / 2 + iHeightLine;
                    int y5 = y4 - iHeightLine / 4;

                    // The clip rectangle is 2 pixels larger than the icon in each dimension,
                    // leaving room for the 2-pixel lines drawn along its right and bottom edges.
                    RectangleF rectfClip = new RectangleF(x1, y1, iWidthLine + 2, iHeightLine + 2);
                    if (AdjustToClip(legendBox, ref rectfClip, true))
                    {

                        // Backup.
                        System.Drawing.Rectangle rectfChartViewport = new System.Drawing.Rectangle(m_viewXY.m_rectfViewportChart.Location.X, m_viewXY.m_rectfViewportChart.Location.Y, m_viewXY.m_rectfViewportChart.Width, m_viewXY.m_rectfViewportChart.Height);
                        m_viewXY.m_rectfViewportChart = new System.Drawing.Rectangle((int)rectfClip.X, (int)rectfClip.Y, (int)rectfClip.Width, (int)rectfClip.Height);

                        PointFloat[] VertexPosition;

                        // Each group of three vertices is one triangle, four in all. For
                        // HighLowSeries, they fill the band between the upper path x1,y2 to x2,y1
                        // to x3,y3 and the lower path x1,y4 to x2,y5 to x3,y5.
                        if (series is HighLowSeries)
                        {
                            VertexPosition = new PointFloat[] {
                        new PointFloat(x1,y2),
                        new PointFloat(x1,y4),
                        new PointFloat(x2,y5),
                        new PointFloat(x1,y2),
                        new PointFloat(x2,y5),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y5),
                        new PointFloat(x3,y3),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y5),
                        new PointFloat(x3,y5),
                        new PointFloat(x3,y3) }; 
                        }
                        else
                        {
                            // For other types derived from HighLowSeriesBase, the four triangles
                            // fill from the same upper path down to the bottom edge y4, drawing an
                            // area shape instead of a band.
                            VertexPosition = new PointFloat[] 
                        {
                        new PointFloat(x1,y2),
                        new PointFloat(x1,y4),
                        new PointFloat(x2,y4),
                        new PointFloat(x1,y2),
                        new PointFloat(x2,y4),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y4),
                        new PointFloat(x3,y4),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y1),
                        new PointFloat(x3,y4),
                        new PointFloat(x3,y3)                                     
                        };
                        }

                        // Fill.
                        m_renderer.Shape3D_to_Shapes3D(m_renderer.FillTriangles(VertexPosition, serie.m_fill.m_color, false), true);

                        // The low line is drawn only for HighLowSeries, and its width is capped at
                        // 2 only while the shape is built. A width of 1 stays 1, while 5 becomes 2
                        // and is restored afterwards.
                        if (serie.m_bLineVisibleLow && series is HighLowSeries)
                        {
                            // Lines.
                            LineBand bandPrev = serie.m_lineStyleLow.m_bandLocal1;
                            serie.m_lineStyleLow.m_bandLocal1 = LineBand.Undefined;
                            float fWidthPrev = serie.m_lineStyleLow.m_fWidth;
                            if (2 < fWidthPrev) serie.m_lineStyleLow.m_fWidth = 2;
                            
                            // This path is exactly the lower edge of the HighLowSeries fill
                            // triangles, so the line outlines the band.
                            _Shape shape_line2 = m_renderer.SeriesPolyline(new PointFloat[] { 
                        new PointFloat(x1,y4), 
                        new PointFloat(x2,y5),
                        new PointFloat(x3,y5)}, false, serie.m_lineStyleLow, false);

                            serie.m_lineStyleLow.m_bandLocal1 = bandPrev;
                            serie.m_lineStyleLow.m_fWidth = fWidthPrev;
                     
                            m_renderer.Shape3D_to_Shapes3D(shape_line2, true);
                        }

                        // The high line is drawn for every type derived from HighLowSeriesBase and
                        // follows the upper edge shared by both fill variants. Its width and band
                        // are overridden and restored the same way as for the low line.
                        if (serie.m_bLineVisible)
                        {
                            // Lines.
                            LineBand bandPrev = serie.m_lineStyle.m_bandLocal1;
                            float fWidthPrev = serie.m_lineStyle.m_fWidth;
                            if (fWidthPrev > 2) serie.m_lineStyle.m_fWidth = 2;
                            serie.m_lineStyle.m_bandLocal1 = LineBand.Undefined;

                           
                            _Shape shape_line1 = m_renderer.SeriesPolyline(new PointFloat[] { 
                        new PointFloat(x1,y2), 
                        new PointFloat(x2,y1),
                        new PointFloat(x3,y3)}, false, serie.m_lineStyle, false);

                            serie.m_lineStyle.m_bandLocal1 = bandPrev;
                            serie.m_lineStyle.m_fWidth = fWidthPrev;

                            m_renderer.Shape3D_to_Shapes3D(shape_line1, true);
                        }

                        // Points.
                        float dWidthTemp;
                        float dHeightTemp;
                        float dBorderWidthTemp;
                        float dRatio;

                        // Point markers here are fitted to half the icon width, not to the full
                        // line size used for point-line icons. With iWidthLine 30, halfWidth is
                        // 15, so a square marker becomes 7.5x7.5.
                        float halfWidth = (float)iWidthLine / 2;

                        // The low marker is resized with the same ratio rule as the point-line
                        // icon. It is then centred at the icon's bottom middle, at
                        // pty+iHeightLine/2, which equals y4 for even heights.
                        if (serie.m_bPointsVisibleLow)
                        {
                            dWidthTemp = serie.m_pointStyleLow.m_fWidth;
                            dHeightTemp = serie.m_pointStyleLow.m_fHeight;
                            dBorderWidthTemp = serie.m_pointStyleLow.m_fBorderWidth;
                            dRatio = dWidthTemp / dHeightTemp;
                            if (dRatio < 1)
                            {
                                serie.m_pointStyleLow.m_fWidth = 0.5f * halfWidth * dRatio;
                                serie.m_pointStyleLow.m_fHeight = 0.5f * halfWidth;
                            }
                            else
                            {
                                serie.m_pointStyleLow.m_fWidth = 0.5f * halfWidth;
                                serie.m_pointStyleLow.m_fHeight = 0.5f * halfWidth / dRatio;
                            }

                            if (0 < serie.m_pointStyleLow.m_fBorderWidth) serie.m_pointStyleLow.m_fBorderWidth = 2;

                            int x = ptx;
                            int y = pty;

                            if (serie.m_pointStyleLow.m_enumShape == Shape.Flag || serie.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                            {
                                float fAngle = (float)MathRoutines.DegreesAsRadians(serie.m_pointStyleLow.m_fAngle);
                                SharpDX.Vector2 heightShift = new SharpDX.Vector2(0, iHeightLine);
                                SharpDX.Vector4 rotatedHeight = SharpDX.Vector2.Transform(heightShift, SharpDX.Matrix.RotationZ(fAngle));
                                heightShift.X = rotatedHeight.X / 4f;
                                heightShift.Y = rotatedHeight.Y / 4f;
                                x -= (int)heightShift.X;
                                // The low flag gets the same rotated quarter-height shift as other
                                // flags plus 4 pixels upward, keeping it from hanging below the
                                // icon.
                                y += (int)heightShift.Y - 4;
                            }

                            _Shape shapePoint = m_renderer.SeriesPoint(new PointFloat[] { new PointFloat(x + iWidthLine / 2, y + iHeightLine / 2) }, serie.m_pointStyleLow.Clone(), PointColoringTarget.PointShape, null);

                            serie.m_pointStyleLow.m_fWidth = dWidthTemp;
                            serie.m_pointStyleLow.m_fHeight = dHeightTemp;
                            serie.m_pointStyleLow.m_fBorderWidth = dBorderWidthTemp;

                            m_renderer.Shape3D_to_Shapes3D(shapePoint, true);
                        }

                        // The high marker mirrors the low one but is centred at pty-iHeightLine/2,
                        // the top middle (y1). Its style is restored right after the shape is
                        // built.
                        if (serie.m_bPointsVisibleHigh)
                        {
                            dWidthTemp = serie.m_pointStyleHigh.m_fWidth;
                            dHeightTemp = serie.m_pointStyleHigh.m_fHeight;
                            dBorderWidthTemp = serie.m_pointStyleHigh.m_fBorderWidth;

                            dRatio = dWidthTemp / dHeightTemp;
                            if (dRatio < 1)
                            {
                                serie.m_pointStyleHigh.m_fWidth = 0.5f * halfWidth * dRatio;
                                serie.m_pointStyleHigh.m_fHeight = 0.5f * halfWidth;
                            }
                            else
                            {
                                serie.m_pointStyleHigh.m_fWidth = 0.5f * halfWidth;
                                serie.m_pointStyleHigh.m_fHeight = 0.5f * halfWidth / dRatio;
                            }

                            if (0 < serie.m_pointStyleHigh.m_fBorderWidth) serie.m_pointStyleHigh.m_fBorderWidth = 2;
                            int x = ptx;
                            int y = pty;

                            if (serie.m_pointStyleHigh.m_enumShape == Shape.Flag || serie.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                            {
                                float fAngle = (float)MathRoutines.DegreesAsRadians(serie.m_pointStyleHigh.m_fAngle);
                                SharpDX.Vector2 heightShift = new SharpDX.Vector2(0, iHeightLine);
                                SharpDX.Vector4 rotatedHeight = SharpDX.Vector2.Transform(heightShift, SharpDX.Matrix.RotationZ(fAngle));
                                heightShift.X = rotatedHeight.X / 4f;
                                heightShift.Y = rotatedHeight.Y / 4f;
                                x -= (int)heightShift.X;
                                y += (int)heightShift.Y;
                            }

                            _Shape shapePoint = m_renderer.SeriesPoint(new PointFloat[] { new PointFloat(x + iWidthLine / 2, y - iHeightLine / 2) }, serie.m_pointStyleHigh.Clone(), PointColoringTarget.PointShape, null);

                            serie.m_pointStyleHigh.m_fWidth = dWidthTemp;
                            serie.m_pointStyleHigh.m_fHeight = dHeightTemp;
                            serie.m_pointStyleHigh.m_fBorderWidth = dBorderWidthTemp;

                            m_renderer.Shape3D_to_Shapes3D(shapePoint, true);
                        }

                        // Restore.
                        m_viewXY.m_rectfViewportChart = rectfChartViewport;
                    }
                }
                else if (series is PolygonSeries)// Polygon series.
                {
                    // Polygon icons use the same coordinate grid and enlarged clip rectangle as
                    // the high-low icons.
                    PolygonSeries serie = series as PolygonSeries;

                    int x1 = ptx;
                    int x2 = ptx + iWidthLine / 2;
                    int x3 = ptx + iWidthLine;
                    int y1 = pty - iHeightLine / 2;
                    int y2 = pty - iHeightLine / 2 + iHeightLine / 4;
                    int y3 = pty - iHeightLine / 2 + iHeightLine / 2;
                    int y4 = pty - iHeightLine / 2 + iHeightLine;
                    int y5 = y4 - iHeightLine / 4;

                    RectangleF rectfClip = new RectangleF(x1, y1, iWidthLine + 2, iHeightLine + 2);
                    if (AdjustToClip(legendBox, ref rectfClip, true))
                    {

                        // Backup.
                        System.Drawing.Rectangle rectfChartViewport = new System.Drawing.Rectangle(m_viewXY.m_rectfViewportChart.Location.X, m_viewXY.m_rectfViewportChart.Location.Y, m_viewXY.m_rectfViewportChart.Width, m_viewXY.m_rectfViewportChart.Height);
                        m_viewXY.m_rectfViewportChart = new System.Drawing.Rectangle((int)rectfClip.X, (int)rectfClip.Y, (int)rectfClip.Width, (int)rectfClip.Height);

                        // The four triangles fill the hexagon x1,y2 to x2,y1 to x3,y3 to x3,y5 to
                        // x2,y4 to x1,y4, which is the same outline the border below traces.
                        PointFloat[] VertexPosition = new PointFloat[]
                        {
                        new PointFloat(x1,y2),
                        new PointFloat(x1,y4),
                        new PointFloat(x2,y4),
                        new PointFloat(x1,y2),
                        new PointFloat(x2,y4),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y4),
                        new PointFloat(x3,y3),
                        new PointFloat(x2,y1),
                        new PointFloat(x2,y4),
                        new PointFloat(x3,y5),
                        new PointFloat(x3,y3)
                        };

                        m_renderer.Shape3D_to_Shapes3D(m_renderer.FillTriangles(VertexPosition, serie.m_fill.m_color, false), true);

                        // Border polyline.
                        if (serie.m_bBorderVisible)
                        {
                            // The border line's band and width are overridden only while the
                            // polyline is built. Widths above 2 are capped at 2, and both values
                            // are restored before drawing.
                            LineBand bandPrev = serie.m_lineStyle.m_bandLocal1;
                            float lineWidthPrev = serie.m_lineStyle.m_fWidth;

                            serie.m_lineStyle.m_bandLocal1 = LineBand.Undefined;
                            if (lineWidthPrev > 2) serie.m_lineStyle.m_fWidth = 2;


                            // The outline repeats its first point at the end, so the open polyline
                            // closes the hexagon.
                            _Shape shape_line1 = m_renderer.SeriesPolyline(new PointFloat[] { 
                        new PointFloat(x1,y4), 
                        new PointFloat(x1,y2), 
                        new PointFloat(x2,y1),
                        new PointFloat(x3,y3),
                        new PointFloat(x3,y5),
                        new PointFloat(x2,y4),
                        new PointFloat(x1,y4)
                        }, false, serie.m_lineStyle, false);

                            serie.m_lineStyle.m_bandLocal1 = bandPrev;
                            serie.m_lineStyle.m_fWidth = lineWidthPrev;

                            m_renderer.Shape3D_to_Shapes3D(shape_line1, true);
                        }

                        // Restore.
                        m_viewXY.m_rectfViewportChart = rectfChartViewport;
                    }
                }

            }

            // The label is measured with the chart's text measuring delegate and rounded to whole
            // pixels, then placed at the text origin.
            System.Drawing.Rectangle rectLabel = System.Drawing.Rectangle.Round(m_measureText.Invoke(label, font));
            RectangleF rectfLabel = new RectangleF(iTextX, iTextY, rectLabel.Width, rectLabel.Height);

            // AdjustToClip may shrink the label rectangle to the part inside the legend box; false
            // means the label is entirely outside and is not queued.
            bool draw = AdjustToClip(legendBox, ref rectfLabel, false);

            if (draw)
            {
                // When clipping made the rectangle narrower than the measured text, ConstructLabel
                // rewrites the label and rectangle through refs so the text fits the remaining
                // space.
                if (rectfLabel.Width < rectLabel.Width)
                    ConstructLabel(ref label, font, m_measureText.Invoke, ref rectfLabel);
                RectangleF rectfTextBounds = RectangleF.Empty;
                // The item is anchored at the original text origin rather than at the clipped
                // rectangle's position, with minimum alignment on both axes.
                BatchTextDrawItem item = new BatchTextDrawItem(legendBox, null, label, new PointFloat(iTextX, iTextY), font, colorText, Alignment.Min, Alignment.Min, 0.0, ref rectfTextBounds);
                // The text is measured again because the label may have been shortened above, and
                // the stored size must match the text actually queued.
                item.m_rectFTextMeasured = m_measureText.Invoke(label, font);
                // The label is only queued here; the list is passed by ref and collects items from
                // every legend entry drawn with it.
                batchTextDrawItems.Add(item);
             }

            if (bShowCheckBox)
            {
                // The checkbox is a square with side iItemHeight, at the same top as the item.
                RectangleF rectfCheckBox = new RectangleF(iCheckBoxX, iItemY, iItemHeight, iItemHeight);
                if (AdjustToClip(legendBox, ref rectfCheckBox, true))
                {
                    RectangleF rectViewportOld = m_renderer.GetViewport();
                    m_renderer.SetViewport(rectfCheckBox);
                    // The check mark reflects series.m_bVisible, and the renderer viewport is
                    // limited to the clipped checkbox area for this draw only.
                    m_renderer.Shape_checkbox(iCheckBoxX, iItemY, iItemHeight, legendBox.m_backStyleCheckBox, series.m_bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
                    m_renderer.SetViewport(rectViewportOld);

                    // The stored bounds are the clipped rectangle, truncated to ints, not the full
                    // square. The return skips the reset below.
                    series.m_legendItemBounds.CheckBox = new System.Drawing.Rectangle((int)rectfCheckBox.X, (int)rectfCheckBox.Y, (int)rectfCheckBox.Width, (int)rectfCheckBox.Height);
                    return;
                }
                // A checkbox that is wanted but lies fully outside the legend box gets empty
                // bounds. When bShowCheckBox is false, the previous bounds are left unchanged.
                series.m_legendItemBounds.CheckBox = System.Drawing.Rectangle.Empty;
            }
        }
    }
}
