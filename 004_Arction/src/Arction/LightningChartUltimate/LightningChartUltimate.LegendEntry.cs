/*
 * Builds one legend entry for an XY series. When the legend box shows icons, it draws an icon
 * picked by the series' runtime type. It then always queues a text item and, if asked, passes
 * check box data on. Icon drawing briefly changes the series' own style fields (joint mitering,
 * line width, point size, border width) so they fit the small icon, passes them to the ER calls,
 * and puts the saved values back. The fill-based icons also replace m_viewXY.ZOB with the icon
 * rectangle and restore it afterwards.
 */
namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        #region Private methods --------------------------------------------------------------------------------
        
        /// <summary>
        /// Draws the icon centered vertically on iconY, spanning iconX to iconX + iconWidth. The
        /// text is not drawn here: an A.GH for it is appended to textItems, which the caller owns;
        /// only Add is used, never reassignment. legendBox is read only for m_bShowIcons. Because
        /// series styles are changed in place while an icon is drawn, nothing else should read
        /// those styles between the override and the restore.
        /// </summary>
        private void ZMC(Views.LegendBoxBase legendBox, SeriesXY.SeriesBaseXY series, string text, System.Drawing.Color textColor, System.Drawing.Font font, int checkBoxX, int checkBoxY, int checkBoxSize, int iconX, int iconY, int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox, ref System.Collections.Generic.List<A.GH> textItems)
        {
            // Only the icon depends on this flag; the text item and check box below are handled
            // either way.
            if (legendBox.m_bShowIcons)
            {
                {
                   
                    // AreaSeries and HighLowSeries derive from PointLineSeriesBase but are
                    // excluded here, so they fall through to the later type checks; a
                    // HighLowSeries is handled by the HighLowSeriesBase branch.
                    if (series is SeriesXY.PointLineSeriesBase && !(series is SeriesXY.AreaSeries) && !(series is SeriesXY.HighLowSeries))
                    {
                        SeriesXY.PointLineSeriesBase pointLineSeries = series as SeriesXY.PointLineSeriesBase;
                        if (pointLineSeries.m_bLineVisible)
                        {
                            // Mitering is saved, forced to Mitered for the icon, and restored
                            // right after ER.IB, so the series' own setting is unchanged when the
                            // method returns.
                            LineJointMitering lineJointMitering = pointLineSeries.m_lineStyle.m_enumJointMitering;
                            pointLineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            // The icon line is horizontal at iconY, from iconX to iconX +
                            // iconWidth.
                            A.OC oc = ER.IB(new PointFloat[2] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)iconY) }, false, pointLineSeries.m_lineStyle, true);
                            pointLineSeries.m_lineStyle.m_enumJointMitering = lineJointMitering;
                            ER.V(oc);
                        }
                        if (pointLineSeries.m_bPointsVisible)
                        {
                            // Width, height and border width are saved so they can be restored
                            // after the icon point is passed to ER.QB.
                            float fW = pointLineSeries.m_pointStyle.m_fWidth;
                            float fH = pointLineSeries.m_pointStyle.m_fHeight;
                            float fBorderWidth = pointLineSeries.m_pointStyle.m_fBorderWidth;
                            // Keeps the point's aspect ratio but fits the longer side to half the
                            // icon. Example: fW 10, fH 20 gives ratio 0.5; with a 20 by 10 icon
                            // the point becomes 5 by 5. With fW 20 and fH 10 the ratio is 2,
                            // giving 10 by 2.5. If fH is 0 the ratio is infinite or NaN, so the
                            // else branch runs.
                            float ratio = fW / fH;
                            if (ratio < 1)
                            {
                                pointLineSeries.m_pointStyle.m_fWidth = 0.5f * (float)iconWidth * ratio;
                                pointLineSeries.m_pointStyle.m_fHeight = 0.5f * (float)iconHeight;
                            }
                            else
                            {
                                pointLineSeries.m_pointStyle.m_fWidth = 0.5f * (float)iconWidth;
                                pointLineSeries.m_pointStyle.m_fHeight = 0.5f * (float)iconHeight / ratio;
                            }
                            // A positive border is set to 2 for the icon, and a border of 0 stays
                            // 0.
                            if (0 < pointLineSeries.m_pointStyle.m_fBorderWidth)
                                pointLineSeries.m_pointStyle.m_fBorderWidth = 2;
                            int X = iconX;
                            int Y = iconY;
                            // Flag has a stalk that increases the point tip Y position.
                            if (pointLineSeries.m_pointStyle.m_enumShape == Shape.Flag || pointLineSeries.m_pointStyle.m_enumShape == Shape.FlagLightning)
                            {
                                // The unit (0, iconHeight) is rotated by the flag angle and a
                                // quarter of it is applied. At angle 0 with iconHeight 12, X is
                                // unchanged and Y moves down by 3. The (int) casts truncate toward
                                // zero.
                                float fAngleRad = (float)MathRoutines.DegreesAsRadians(pointLineSeries.m_pointStyle.m_fAngle);
                                SharpDX.Vector2 vec = new SharpDX.Vector2(0f, iconHeight);
                                SharpDX.Vector4 trans = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fAngleRad));
                                vec.X = trans.X / 4;
                                vec.Y = trans.Y / 4;
                                X -= (int)vec.X;
                                Y += (int)vec.Y; // Y increases downwards.
                            }
                            // The point is centered horizontally in the icon at X + iconWidth / 2.
                            A.OC oc = ER.QB(new PointFloat[1] { new PointFloat((float)(X + iconWidth / 2), (float)Y) }, pointLineSeries. m_pointStyle);
                            // The saved size and border values are restored in the order they were
                            // saved, and PAB is then cleared.
                            pointLineSeries.m_pointStyle.m_fWidth = fW;
                            pointLineSeries.m_pointStyle.m_fHeight = fH;
                            pointLineSeries.m_pointStyle.m_fBorderWidth = fBorderWidth;
                            pointLineSeries.PAB = null;
                            ER.V(oc);
                        }
                    }
                    // LineCollection.
                    else if (series is SeriesXY.LineCollection)
                    {
                        SeriesXY.LineCollection lineSeries = series as SeriesXY.LineCollection;
                        // Same save, force Mitered and restore pattern as above, with the same
                        // horizontal segment. Here the restore happens after ER.V.
                        LineJointMitering lineJointMitering = lineSeries.m_lineStyle.m_enumJointMitering;
                        lineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                        A.OC oc = ER.IB(new PointFloat[2] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)iconY) }, false, lineSeries.m_lineStyle, false);
                        ER.V(oc);
                        lineSeries.m_lineStyle.m_enumJointMitering = lineJointMitering;
                    }
                    // ConstantLine.
                    else if (series is SeriesXY.ConstantLine)
                    {
                        SeriesXY.ConstantLine constantLineSeries = series as SeriesXY.ConstantLine;
                        LineJointMitering lineJointMitering = constantLineSeries.m_lineStyle.m_enumJointMitering;
                        constantLineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                        float fWTmp = constantLineSeries.m_lineStyle.m_fWidth;
                        // The line width becomes a quarter of the icon height. This is integer
                        // division, so an iconHeight of 10 gives width 2. The series width is
                        // restored after ER.IB.
                        constantLineSeries.m_lineStyle.m_fWidth = iconHeight / 4;
                        A.OC oc = ER.IB(new PointFloat[2] { new PointFloat((float)iconX, (float)iconY), new PointFloat((float)(iconX + iconWidth), (float)iconY) }, false, constantLineSeries.m_lineStyle, false);
                        constantLineSeries.m_lineStyle.m_enumJointMitering = lineJointMitering;
                        constantLineSeries.m_lineStyle.m_fWidth = fWTmp;
                        ER.V(oc);
                    }
                    // BarSeries.
                    else if (series is SeriesXY.BarSeries)
                    {
                        SeriesXY.BarSeries barSeries = series as Arction.LightningChartUltimate.SeriesXY.BarSeries;
                        // The legend icon fill is built from m_fill through Fill.VXB only when it
                        // is null, then reused on later calls. A bitmap fill is given the Stretch
                        // layout.
                        if (barSeries.m_fillLegendIcon == null)
                        {
                            barSeries.m_fillLegendIcon = Fill.VXB(barSeries.m_fill, true);
                            if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            {
                                barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                            }
                        }
                        // ZOB is saved here, set to the icon rectangle (top at iconY - iconHeight
                        // / 2) for the DMC call, and restored at the end of this branch.
                        System.Drawing.Rectangle rectTmp = new System.Drawing.Rectangle(m_viewXY.ZOB.Location.X, m_viewXY.ZOB.Location.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
                        m_viewXY.ZOB = new System.Drawing.Rectangle(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        // The filled rectangle is inset 3 pixels on each side horizontally and
                        // takes the check box row's top and height.
                        DMC(new System.Drawing.Rectangle(iconX + 3, checkBoxY, iconWidth - 6, checkBoxSize), barSeries.m_fillLegendIcon, true);
                        // Draws a 2-pixel black strip. For vertical bars it lies along the bottom
                        // of the check box row. For horizontal bars it is a vertical strip at
                        // iconX + 1, centered on the check box: with iconWidth 20 and checkBoxSize
                        // 12 it spans checkBoxY - 4 to checkBoxY + 16.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            ER.OB(new System.Drawing.RectangleF(iconX, checkBoxY + checkBoxSize - 2, iconWidth, 2), System.Drawing.Color.Black);
                        }
                        else
                        {
                            ER.OB(new System.Drawing.RectangleF(iconX + 1, checkBoxY - (iconWidth - checkBoxSize) / 2, 2, iconWidth), System.Drawing.Color.Black);
                        }
                        // Restores ZOB so code after this entry sees the original rectangle.
                        m_viewXY.ZOB = rectTmp;
                    }
                    // Band.
                    else if (series is SeriesXY.Band)
                    {
                        SeriesXY.Band bandSeries = series as SeriesXY.Band;
                        // Same lazy fill build, Stretch layout and ZOB swap as the BarSeries
                        // branch, but without the black strip.
                        if (bandSeries.m_fillLegendIcon == null)
                        {
                            bandSeries.m_fillLegendIcon = Fill.VXB(bandSeries.m_fill, true);
                            if (bandSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            {                               
                                bandSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                            }
                        }
                        System.Drawing.Rectangle rectTmp = new System.Drawing.Rectangle(m_viewXY.ZOB.Location.X, m_viewXY.ZOB.Location.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
                        m_viewXY.ZOB = new System.Drawing.Rectangle(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        DMC(new System.Drawing.Rectangle(iconX + 3, checkBoxY, iconWidth - 6, checkBoxSize), bandSeries.m_fillLegendIcon, true);
                        m_viewXY.ZOB = rectTmp;
                    }
                    // StockSeries.
                    else if (series is SeriesXY.StockSeries)
                    {
                        SeriesXY.StockSeries stockSeries = series as SeriesXY.StockSeries;
                        // GIB and HIB are built once, from m_fillUp and m_fillDown respectively,
                        // and used for the left and right halves of the icon.
                        if (stockSeries.GIB == null)
                        {
                            stockSeries.GIB = Fill.VXB(stockSeries.m_fillUp, true);
                            if (stockSeries.GIB.m_enumStyle == RectFillStyle.Bitmap)
                            {
                                stockSeries.GIB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                            }
                        }
                        if (stockSeries.HIB == null)
                        {
                            stockSeries.HIB = Fill.VXB(stockSeries.m_fillDown, true);
                            if (stockSeries.HIB.m_enumStyle == RectFillStyle.Bitmap)
                            {
                                stockSeries.HIB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                            }
                        }
                        System.Drawing.Rectangle rectTmp = new System.Drawing.Rectangle(m_viewXY.ZOB.Location.X, m_viewXY.ZOB.Location.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
                        m_viewXY.ZOB = new System.Drawing.Rectangle(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        // Each half-width body gets (iconWidth - 2) / 2 pixels, so iconWidth 20
                        // gives 9.
                        int rectWidth = (iconWidth - 2) / 2;
                        {
                            // Bar style puts an up stick at one quarter of the icon and a down
                            // stick at three quarters, each centered on m_iStickWidth. A body 3/4
                            // of iconHeight tall is filled beside each stick, the up body starting
                            // at iconX and the down body at the icon's center.
                            if (stockSeries.m_style == StockStyle.Bar)
                            {
                                ER.OB(new System.Drawing.RectangleF(iconX + iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, checkBoxY - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.m_colorStickUp);
                                DMC(new System.Drawing.Rectangle(iconX, iconY - iconHeight / 3 - 1, rectWidth, 3 * iconHeight / 4), stockSeries.GIB, true);
                                ER.OB(new System.Drawing.RectangleF(iconX + iconWidth - iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, checkBoxY - 2, stockSeries.m_iStickWidth, iconHeight - 1), stockSeries.m_colorStickDown);
                                DMC(new System.Drawing.Rectangle(iconX + iconWidth / 2, iconY - iconHeight / 3 - 1, rectWidth, 3 * iconHeight / 4), stockSeries.HIB, true);
                            }
                            else
                            {
                                // Other styles use a local LineStyle with no owner node and width
                                // 2. Its color is changed between the up and down drawings.
                                LineStyle ls = new LineStyle((IChartNode)null);
                                ls.m_color = stockSeries.m_colorStickUp;
                                ls.m_fWidth = 2;
                                int stickX = iconX + iconWidth / 4 - 2;
                                ER.OB(new System.Drawing.RectangleF(stickX, checkBoxY - 2, 2, iconHeight - 1), stockSeries.m_colorStickUp);
                                // The up tick runs from a left tick near the bottom (checkBoxY +
                                // iconHeight - 6) to a right tick near the top (checkBoxY + 9).
                                // Since Y grows downward, it reads as rising.
                                A.OC oc = ER.IB(new PointFloat[4] { new PointFloat(stickX - 3, checkBoxY + iconHeight - 6), new PointFloat(stickX, checkBoxY + iconHeight - 6), new PointFloat(stickX + 1, checkBoxY + 9), new PointFloat(stickX + 5, checkBoxY + 9) }, true, ls, false);
                                ER.V(oc);
                                stickX = iconX + iconWidth - iconWidth / 4 - 2;
                                ER.OB(new System.Drawing.RectangleF(stickX, checkBoxY - 2, 2, iconHeight - 1), stockSeries.m_colorStickDown);
                                // The down stick reverses the ticks: left at checkBoxY + 3, right
                                // at checkBoxY + iconHeight - 6.
                                ls.m_color = stockSeries.m_colorStickDown;
                                oc = ER.IB(new PointFloat[4] { new PointFloat(stickX - 3, checkBoxY + 3), new PointFloat(stickX, checkBoxY + 3), new PointFloat(stickX + 1, checkBoxY + iconHeight - 6), new PointFloat(stickX + 5, checkBoxY + iconHeight - 6) }, true, ls, false);
                                ER.V(oc);
                            }
                        }
                        m_viewXY.ZOB = rectTmp;
                    }
                    // HighLowSeries.
                    else if (series is SeriesXY.HighLowSeriesBase)
                    {
                        SeriesXY.HighLowSeriesBase highLowSeries = series as SeriesXY.HighLowSeriesBase;
                        System.Drawing.Rectangle rectTmp = new System.Drawing.Rectangle(m_viewXY.ZOB.Location.X, m_viewXY.ZOB.Location.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
                        // ZOB is swapped to the icon rectangle for this branch and restored at the
                        // end.
                        m_viewXY.ZOB = new System.Drawing.Rectangle(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        int X = iconX;
                        int CenterLineX = X + iconWidth / 2;
                        int xRight = X + iconWidth;
                        // Example with iconY 20 and iconHeight 16: Y 12, YHigh 16, YMid 20, YLow
                        // 24, YBase 28. The icon spans 12 to 28.
                        int Y = iconY - iconHeight / 2;
                        int YHigh = Y + iconHeight / 4;
                        int YMid = Y + iconHeight / 2;
                        int YBase = Y + iconHeight;
                        int YLow = YBase - iconHeight / 4;
                        PointFloat[] pA = new PointFloat[0];
                        // For HighLowSeries the shape's lower edge follows the low line drawn
                        // below (X,YBase to center,YLow to right,YLow). Other HighLowSeriesBase
                        // types use a flat lower edge at YBase. Both use the high line's vertices
                        // on top.
                        if (series is SeriesXY.HighLowSeries)
                        {
                            pA = new PointFloat[12] { new PointFloat(X, YHigh), new PointFloat(X, YBase), new PointFloat(CenterLineX, YLow),
                            new PointFloat(X, YHigh), new PointFloat(CenterLineX, YLow), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, YLow), new PointFloat(xRight, YMid), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, YLow), new PointFloat(xRight, YLow), new PointFloat(xRight, YMid) };
                        }
                        else
                        {
                            pA = new PointFloat[12] { new PointFloat(X, YHigh), new PointFloat(X, YBase), new PointFloat(CenterLineX, YBase),
                            new PointFloat(X, YHigh), new PointFloat(CenterLineX, YBase), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, YBase), new PointFloat(xRight, YBase), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, Y), new PointFloat(xRight, YBase), new PointFloat(xRight, YMid) };
                        }
                        // Only the fill's main color is passed, with no gradient color.
                        ER.V(ER.UB(pA, highLowSeries.m_fill. m_color, false));
                        // The low line is drawn only for HighLowSeries, not for other
                        // HighLowSeriesBase types.
                        if (highLowSeries.m_bLineVisibleLow)
                        {
                            if (series is SeriesXY.HighLowSeries)
                            {
                                LineJointMitering lineJointMitering = highLowSeries.m_lineStyleLow.m_enumJointMitering;
                                highLowSeries.m_lineStyleLow.m_enumJointMitering = LineJointMitering.Mitered;
                                float fWTmp = highLowSeries.m_lineStyleLow.m_fWidth;
                                // Widths above 2 are capped at 2 so the line fits the icon; the
                                // saved width is restored after ER.IB.
                                if (2 < fWTmp)
                                {
                                    highLowSeries.m_lineStyleLow.m_fWidth = 2;
                                }
                                A.OC oc = ER.IB(new PointFloat[3] { new PointFloat(X, YBase), new PointFloat(CenterLineX, YLow), new PointFloat(xRight, YLow) }, false, highLowSeries.m_lineStyleLow, false);
                                highLowSeries.m_lineStyleLow.m_enumJointMitering = lineJointMitering;
                                highLowSeries.m_lineStyleLow.m_fWidth = fWTmp;
                                ER.V(oc);
                            }
                        }
                        if (highLowSeries.m_bLineVisible)
                        {
                            LineJointMitering lineJointMitering = highLowSeries.m_lineStyle.m_enumJointMitering;
                            float fWTmp = highLowSeries.m_lineStyle.m_fWidth;
                            if (2 < fWTmp)
                            {
                                highLowSeries.m_lineStyle.m_fWidth = 2;
                            }
                            highLowSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            // The high line runs from the left at YHigh up to the icon top at the
                            // center, then down to YMid at the right.
                            A.OC oc = ER.IB(new PointFloat[3] { new PointFloat(X, YHigh), new PointFloat(CenterLineX, Y), new PointFloat(xRight, YMid) }, false, highLowSeries.m_lineStyle, false);
                            highLowSeries.m_lineStyle.m_enumJointMitering = lineJointMitering;
                            highLowSeries.m_lineStyle.m_fWidth = fWTmp;
                            ER.V(oc);
                        }
                        // HighLowSeries: draw points.
                        float pointX = (float)iconWidth / 2;
                        // Low and high points are sized from pointX, half the icon width, so the
                        // longer side becomes a quarter of iconWidth. iconWidth 20 gives a square
                        // 5 by 5 point.
                        if (highLowSeries.m_bPointsVisibleLow)
                        {
                            float fW = highLowSeries.m_pointStyleLow.m_fWidth;
                            float fH = highLowSeries.m_pointStyleLow.m_fHeight;
                            float fBorderWidth = highLowSeries.m_pointStyleLow.m_fBorderWidth;
                            float ratio = fW / fH;
                            if (ratio < 1f)
                            {
                                highLowSeries.m_pointStyleLow.m_fWidth = 0.5f * pointX * ratio;
                                highLowSeries.m_pointStyleLow.m_fHeight = 0.5f * pointX;
                            }
                            else
                            {
                                highLowSeries.m_pointStyleLow.m_fWidth = 0.5f * pointX;
                                highLowSeries.m_pointStyleLow.m_fHeight = 0.5f * pointX / ratio;
                            }
                            if (0 < fBorderWidth)
                                highLowSeries.m_pointStyleLow.m_fBorderWidth = 2;
                            int pointXPos = iconX;
                            int pointYPos = iconY;
                            // Flag has a stalk that increases the point tip Y position.
                            if (highLowSeries.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                            {
                                float fAngleRad = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleLow.m_fAngle);
                                SharpDX.Vector2 vec = new SharpDX.Vector2(0f, iconHeight);
                                SharpDX.Vector4 trans = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fAngleRad));
                                vec.X = trans.X / 4;
                                vec.Y = trans.Y / 4;
                                pointXPos -= (int)vec.X;
                                // The low flag uses the same rotated quarter-height offset as
                                // above, lifted 4 pixels more.
                                pointYPos += (int)vec.Y - 4;
                            }
                            // The low point sits half an icon height below iconY, so it lands in
                            // the lower half of the icon.
                            A.OC oc = ER.QB(new PointFloat[1] { new PointFloat((float)(pointXPos + iconWidth / 2), (float)(pointYPos + iconHeight / 2)) }, highLowSeries.m_pointStyleLow);
                            highLowSeries.m_pointStyleLow.m_fWidth = fW;
                            highLowSeries.m_pointStyleLow.m_fHeight = fH;
                            highLowSeries.m_pointStyleLow.m_fBorderWidth = fBorderWidth;
                            ER.V(oc);
                        }
                        // HighLowSeries: draw points.
                        if (highLowSeries.m_bPointsVisibleHigh)
                        {
                            float fW = highLowSeries.m_pointStyleHigh.m_fWidth;
                            float fH = highLowSeries.m_pointStyleHigh.m_fHeight;
                            float fBorderWidth = highLowSeries.m_pointStyleHigh.m_fBorderWidth;
                            float ratio = fW / fH;
                            if (ratio < 1f)
                            {
                                highLowSeries.m_pointStyleHigh.m_fWidth = 0.5f * pointX * ratio;
                                highLowSeries.m_pointStyleHigh.m_fHeight = 0.5f * pointX;
                            }
                            else
                            {
                                highLowSeries.m_pointStyleHigh.m_fWidth = 0.5f * pointX;
                                highLowSeries.m_pointStyleHigh.m_fHeight = 0.5f * pointX / ratio;
                            }
                            if (0 < fBorderWidth)
                                highLowSeries.m_pointStyleHigh.m_fBorderWidth = 2;
                            int pointXPos = iconX;
                            int pointYPos = iconY;
                            // Flag has a stalk that increases the point tip Y position.
                            if (highLowSeries.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSeries.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                            {
                                float fAngleRad = (float)MathRoutines.DegreesAsRadians(highLowSeries.m_pointStyleHigh.m_fAngle);
                                SharpDX.Vector2 vec = new SharpDX.Vector2(0f, iconHeight);
                                SharpDX.Vector4 trans = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fAngleRad));
                                vec.X = trans.X / 4;
                                vec.Y = trans.Y / 4;
                                pointXPos -= (int)vec.X;
                                pointYPos += (int)vec.Y;
                            }
                            // The high point sits half an icon height above iconY, mirroring the
                            // low point.
                            A.OC oc = ER.QB(new PointFloat[1] { new PointFloat((float)(pointXPos + iconWidth / 2), (float)(pointYPos - iconHeight / 2)) }, highLowSeries.m_pointStyleHigh);
                            highLowSeries.m_pointStyleHigh.m_fWidth = fW;
                            highLowSeries.m_pointStyleHigh.m_fHeight = fH;
                            highLowSeries.m_pointStyleHigh.m_fBorderWidth = fBorderWidth;
                            ER.V(oc);
                        }
                        // Restores ZOB after all high-low parts have been passed on.
                        m_viewXY.ZOB = rectTmp;
                    }
                    // PolygonSeries.
                    else if (series is SeriesXY.PolygonSeries)
                    {
                        SeriesXY.PolygonSeries polygonSeries = series as SeriesXY.PolygonSeries;
                        System.Drawing.Rectangle rectTmp = new System.Drawing.Rectangle(m_viewXY.ZOB.Location.X, m_viewXY.ZOB.Location.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
                        // Uses the same coordinate grid as the HighLowSeriesBase branch.
                        m_viewXY.ZOB = new System.Drawing.Rectangle(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        int X = iconX;
                        int CenterLineX = X + iconWidth / 2;
                        int xRight = X + iconWidth;
                        int Y = iconY - iconHeight / 2;
                        int YHigh = Y + iconHeight / 4;
                        int YMid = Y + iconHeight / 2;
                        int YBase = Y + iconHeight;
                        int YLow = YBase - iconHeight / 4;
                        // Same vertices as the HighLowSeries shape, except the lower-center
                        // vertices sit at YBase rather than YLow.
                        PointFloat[] pfA = new PointFloat[12] { new PointFloat(X, YHigh), new PointFloat(X, YBase), new PointFloat(CenterLineX, YBase),
                            new PointFloat(X, YHigh), new PointFloat(CenterLineX, YBase), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, YBase), new PointFloat(xRight, YMid), new PointFloat(CenterLineX, Y),
                            new PointFloat(CenterLineX, YBase), new PointFloat(xRight, YLow), new PointFloat(xRight, YMid) };
                        PointFloat[] pfA2 = pfA;
                        int iA2Len = pfA2.Length;
                        System.Drawing.Color[] clA = new System.Drawing.Color[iA2Len];
                        for (int iPt = 0; iPt < iA2Len; iPt++)
                        {
                            float value = 100 * ((YBase - pfA2[iPt].Y) / iconHeight);
                            clA[iPt] = ChartTools.CalcGradient(polygonSeries.m_fill.m_color, polygonSeries.m_fill.m_colorGradient, value);
                        }
                        // The shape gets the fill's main color as one solid color.
                        ER.V(ER.UB(pfA, polygonSeries.m_fill.m_color, false));
                        if (polygonSeries.m_bBorderVisible)
                        {
                            LineJointMitering lineJointMitering = polygonSeries.m_lineStyle.m_enumJointMitering;
                            polygonSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            float fWTmp = polygonSeries.m_lineStyle.m_fWidth;
                            if (2 < fWTmp)
                            {
                                polygonSeries.m_lineStyle.m_fWidth = 2;
                            }
                            // Seven points close the outline by returning to (X, YBase), tracing
                            // left edge, peak, right side and bottom. The width is capped at 2 and
                            // mitering forced, both restored afterwards.
                            A.OC oc = ER.IB(new PointFloat[7] { new PointFloat(X, YBase), new PointFloat(X, YHigh), new PointFloat(CenterLineX, Y),
                                new PointFloat(xRight, YMid), new PointFloat(xRight, YLow), new PointFloat(CenterLineX, YBase),
                                new PointFloat(X, YBase)}, false, polygonSeries.m_lineStyle, false);
                            polygonSeries.m_lineStyle.m_enumJointMitering = lineJointMitering;
                            polygonSeries.m_lineStyle.m_fWidth = fWTmp;
                            ER.V(oc);
                        }
                        m_viewXY.ZOB = rectTmp;
                    }
                }
            } // m_bShowIcons
            

            // rc1 starts empty and is passed by reference into the A.GH constructor.
            System.Drawing.RectangleF rc1 = System.Drawing.RectangleF.Empty;
            // The text item is anchored at (textX, textY) with Far alignment on both axes and uses
            // m_viewXY.m_legendBox.
            A.GH gh = new A.GH(m_viewXY.m_legendBox, null, text, new PointFloat(textX, textY), font, textColor, Alignment.Far, Alignment.Far, 0, ref rc1);
            // J is then set from ER.WB for this text and font.
            gh.J = (System.Drawing.RectangleF)ER.WB(text, font);
            textItems.Add(gh);
            
            // ER.VB gets the check box origin and size, series.m_bVisible and the legend box's
            // check box and check mark colors.
            if (showCheckBox)
            {
                ER.VB(checkBoxX, checkBoxY, checkBoxSize, 2, series.m_bVisible, m_viewXY.m_legendBox.m_colorCheckBox, m_viewXY.m_legendBox.m_colorCheckMark);
                // A square of checkBoxSize at the check box origin is stored on series.VZ.A. It is
                // set only when the check box is shown.
                series.VZ.A = new System.Drawing.Rectangle(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
            }
        }
        
        #endregion ---------------------------------------------------------------------------------------------
        
    }
}
