/*
 * Draws one legend entry for an XY series: an icon chosen by the series type, the entry text, and
 * an optional checkbox that shows the series' visibility. The icon branches are tested in a fixed
 * order, and the first type test that matches picks the icon. Most branches temporarily overwrite
 * fields on the series' own style objects, or the view's AU rectangle, then build drawing items
 * through GN and draw them with HB. Before the branch ends, every overwritten value is put back so
 * the series and view keep their settings. The text is not drawn here; it is appended to the
 * caller's batchTextItems list. The checkbox rectangle is stored on the series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;

using Matrix = SharpDX.Matrix;
using Vector2 = SharpDX.Vector2;
using Vector4 = SharpDX.Vector4;


namespace Arction.WinForms.Charting
{

    public sealed partial class LightningChartUltimate : UserControl, IChartNode, global::A.JE
    {

        #region Methods.Private.DrawLegendBox

        /// <summary>
        /// Adds one legend row inside toComponent. iconRectY is used as the icon's vertical middle:
        /// the branches that build a bounding rectangle put its top at iconRectY - iconRectHeight /
        /// 2. The boxRect_* values place the checkbox, and several icon branches also use
        /// boxRect_top and boxRect_width_height as their vertical reference. Text and checkbox
        /// handling run whether or not icons are shown.
        /// </summary>
        private void DrawLegendItem(LegendBoxBase toComponent, SeriesBaseXY series, String text, System.Drawing.Color color, Font font, int boxRect_left, int boxRect_top, int boxRect_width_height, int iconRectX, int iconRectY, int iconRectWidth, int iconRectHeight, int textRect_left, int textRect_top, bool isShowingCheckBox, ref List<BatchTextDrawItem> batchTextItems
)
        {

            // Only the icon is conditional; the text and checkbox below are handled even when
            // m_bShowIcons is false. An AreaSeries or HighLowSeries is kept out of the first
            // branch, so it goes on to the later type tests.
            if (toComponent.m_bShowIcons)
            {
                // Check series type.
                if (series is PointLineSeriesBase && series is AreaSeries == false && series is HighLowSeries == false)
                {
                    // Draw icons.
                    //
                    // Series.
                    PointLineSeriesBase seriesProbe = series as PointLineSeriesBase;
                    //
                    // Condition check for line graphics.
                    if (seriesProbe.m_bLineVisible)
                    {

                        // Create point for line.
                        global::A.JB patternBackup = seriesProbe.m_lineStyle.KO;
                        // The pattern is swapped on the series' own line style, so it must be
                        // restored (next lines) or the series itself would keep the legend-only
                        // pattern.
                        seriesProbe.m_lineStyle.KO = global::A.JB.C;
                        // Builds a horizontal segment across the full icon width at iconRectY, the
                        // icon's vertical middle. iconRectWidth is passed as the first argument,
                        // alongside the two end points.
                        global::A.CL itemLine = GN.PC(iconRectWidth, new PointFloat[] { new PointFloat(iconRectX, iconRectY), new PointFloat(iconRectX + iconRectWidth, iconRectY) }, seriesProbe.m_lineStyle);
                        // Restored right after PC builds the item, so the series' style differs
                        // from its own setting only for that one call.
                        seriesProbe.m_lineStyle.KO = patternBackup;

                        // Measure icon bounds.
                        RectangleF rectF = FZC(toComponent, true);

                        // Check bounds are inside the legend bounds.
                        if (rectF.Width > 0 && rectF.Height > 0)
                        {
                            // Cache clip rect.
                            RectangleF rectClip = GN.XB();
                            // Set clip rectangle.
                            GN.YB(rectF);
                            // Icons should be always drawn.
                            GN.HB(itemLine, true);
                            // Reset clip rect.
                            GN.YB(rectClip);
                        }

                    }

                    // Condition check for point graphics.
                    if (seriesProbe.m_bPointsVisible)
                    {
                        // Create point
                        float f_backupPointsWidth = seriesProbe.m_pointStyle.m_fWidth;
                        // Width, height and border width are all saved because each may be
                        // overwritten below, and all three are written back once the marker item
                        // is built.
                        float f_backupPointsHeight = seriesProbe.m_pointStyle.m_fHeight;
                        // Saved even when unchanged; the restore at the end writes this value back
                        // unconditionally.
                        float f_backupBorderWidth = seriesProbe.m_pointStyle.m_fBorderWidth;

                        // Keep aspect ratio same all time as well as possible.
                        float f_aspectRatio = f_backupPointsWidth / f_backupPointsHeight;
                        // Fits the marker into half the icon box while keeping the series'
                        // width:height ratio. Example: a 5x10 point (ratio 0.5) in a 20x16 icon
                        // becomes width 20*0.5*0.5 = 5 and height 8.
                        if (f_aspectRatio < 1)
                        {
                            // Taller than wide: the height takes the full half-box, and the width
                            // is scaled down by the ratio.
                            seriesProbe.m_pointStyle.m_fWidth = iconRectWidth * 0.5f * f_aspectRatio;
                            // Height is half the icon height, e.g. 16 gives 8.
                            seriesProbe.m_pointStyle.m_fHeight = iconRectHeight * 0.5f;
                        }
                        else
                        {
                            // Wider than or as wide as tall: the width takes half the icon width.
                            // Example: a 10x5 point (ratio 2) in a 20x16 icon gets width 10.
                            seriesProbe.m_pointStyle.m_fWidth = iconRectWidth * 0.5f;
                            // ...and height 16*0.5/2 = 4, so the 2:1 shape is kept.
                            seriesProbe.m_pointStyle.m_fHeight = iconRectHeight * 0.5f / f_aspectRatio;
                        }

                        // Modify border width.
                        if (0 < seriesProbe.m_pointStyle.m_fBorderWidth)
                            seriesProbe.m_pointStyle.m_fBorderWidth = 2;

                        // By default the marker is centred horizontally at iconRectY (see the BC
                        // call); the flag case below moves this anchor.
                        int i_probeX = iconRectX;
                        // Starts at the icon's vertical middle.
                        int i_probeY = iconRectY;

                        // Modify centre position if flag pointer shape is used.
                        if (seriesProbe.m_pointStyle.m_enumShape == Shape.Flag || seriesProbe.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            // m_fAngle is in degrees; the conversion gives radians for the
                            // rotation matrix.
                            float f_angleRadians = (float)MathRoutines.DegreesAsRadians(seriesProbe.m_pointStyle.m_fAngle);
                            // A vector of icon height pointing along +Y, which is rotated by the
                            // flag angle.
                            Vector2 v = new Vector2(0, iconRectHeight);
                            // SharpDX returns a Vector4 from Vector2.Transform; only X and Y are
                            // used.
                            Vector4 vTransformed = Vector2.Transform(v, Matrix.RotationZ(f_angleRadians));
                            // A quarter of the rotated vector becomes the shift. At angle 0 the
                            // vector stays (0, h), so with h = 16 the shift is X 0, Y 4.
                            v.X = vTransformed.X / 4.0f; v.Y = vTransformed.Y / 4.0f;
                            // X is subtracted and Y added below, so the anchor moves against the
                            // rotated X component and along the rotated Y component.
                            i_probeX = i_probeX - (int)v.X;
                            // The (int) casts truncate, so fractions of a pixel in the shift are
                            // dropped.
                            i_probeY = i_probeY + (int)v.Y;
                        }
                        // The marker sits at probeX + iconRectWidth / 2 using integer division,
                        // e.g. width 21 gives +10. The style is converted through
                        // ExtensionsClass.SC while the temporary sizes are still set.
                        global::A.CL itemMarker = GN.BC(new PointFloat[] { new PointFloat(i_probeX + iconRectWidth / 2, i_probeY) }, ExtensionsClass.SC(seriesProbe.m_pointStyle), default(PointColoringTarget), null);

                        // Restore settings.
                        seriesProbe.m_pointStyle.m_fWidth = f_backupPointsWidth;
                        // Restored after BC has built the item and before drawing, so the series'
                        // point style is altered only around the item-building call.
                        seriesProbe.m_pointStyle.m_fHeight = f_backupPointsHeight;
                        // The border width is restored even when it was never changed, which is
                        // harmless because the backup holds the same value.
                        seriesProbe.m_pointStyle.m_fBorderWidth = f_backupBorderWidth;

                        // Measure icon bounds.
                        RectangleF rectF = FZC(toComponent, true);

                        // Check bounds are inside the legend bounds.
                        if (rectF.Width > 0 && rectF.Height > 0)
                        {
                            // Cache clip rect.
                            RectangleF rectClip = GN.XB();
                            // Set clip rectangle.
                            GN.YB(rectF);

                            // Icons should be always drawn.
                            GN.HB(itemMarker, true);

                            // Reset clip rect.
                            GN.YB(rectClip);
                        }


                        // Free memory.
                        if (itemMarker != null)
                            itemMarker.Dispose();

                    }



                }
                else if (series is LineCollection)
                {
                    // LineCollection draws only a line icon, with the same horizontal segment
                    // geometry as the point-line branch.
                    LineCollection seriesProbe = series as LineCollection;

                    // Create point for line.
                    global::A.JB patternBackup = seriesProbe.m_lineStyle.KO;
                    // Same temporary pattern swap as above. Here the restore happens only after
                    // drawing (see the later assignment), but the style is still back to normal
                    // before the branch ends.
                    seriesProbe.m_lineStyle.KO = global::A.JB.C;
                    // The segment runs from (iconRectX, iconRectY) to (iconRectX + iconRectWidth,
                    // iconRectY).
                    global::A.CL itemLine = GN.PC(iconRectWidth, new PointFloat[] { new PointFloat(iconRectX, iconRectY), new PointFloat(iconRectX + iconRectWidth, iconRectY) }, seriesProbe.m_lineStyle);

                    // Measure icon bounds.
                    RectangleF rectF = FZC(toComponent, true);

                    // Check bounds are inside the legend bounds.
                    if (rectF.Width > 0 && rectF.Height > 0)
                    {

                        // Cache clip rect.
                        RectangleF rectClip = GN.XB();
                        // Set clip rectangle.
                        GN.YB(rectF);

                        // Icons should be always drawn.
                        GN.HB(itemLine, true);

                        // Reset clip rect.
                        GN.YB(rectClip);
                    }

                    // Restores the pattern saved at the top of this branch; skipping it would
                    // leave the collection's own style with the legend pattern.
                    seriesProbe.m_lineStyle.KO = patternBackup;

                }
                else if (series is ConstantLine)
                {
                    // Constant line icon.
                    ConstantLine seriesProbe = series as ConstantLine;

                    // Create point for line.
                    global::A.JB patternBackup = seriesProbe.m_lineStyle.KO;
                    // Two style fields are changed on the constant line's own style: the pattern
                    // and, next, the width. Both are restored before the line is clipped and
                    // drawn.
                    seriesProbe.m_lineStyle.KO = global::A.JB.C;
                    // The user's width is saved so it can be written back once the item is built.
                    float f_widthOriginal = seriesProbe.m_lineStyle.m_fWidth;
                    // The icon line thickness follows the icon height rather than the series
                    // width. This is integer division before the float assignment, e.g. height 14
                    // gives 14 / 4 = 3.
                    seriesProbe.m_lineStyle.m_fWidth = iconRectHeight / 4;
                    // Same horizontal segment across the icon at iconRectY.
                    global::A.CL itemLine = GN.PC(iconRectWidth, new PointFloat[] { new PointFloat(iconRectX, iconRectY), new PointFloat(iconRectX + iconRectWidth, iconRectY) }, seriesProbe.m_lineStyle);
                    // Both overrides are undone immediately after PC, so the series keeps its own
                    // pattern and width.
                    seriesProbe.m_lineStyle.KO = patternBackup;
                    // Must come after PC has used the temporary width.
                    seriesProbe.m_lineStyle.m_fWidth = f_widthOriginal;

                    // Measure icon bounds.
                    RectangleF rectF = FZC(toComponent, true);

                    // Check bounds are inside the legend bounds.
                    if (rectF.Width > 0 && rectF.Height > 0)
                    {
                        // Cache clip rect.
                        RectangleF rectClip = GN.XB();
                        // Set clip rectangle.
                        GN.YB(rectF);
                        // Icons should be always drawn.
                        GN.HB(itemLine, true);
                        // Reset clip rect.
                        GN.YB(rectClip);
                    }
                }
                else if (series is BarSeries)
                {
                    // Bar icon.
                    BarSeries seriesProbe = series as BarSeries;
                    // The legend fill is created only when missing and then stays on the series,
                    // so later calls reuse it instead of rebuilding it from m_fill.
                    if (seriesProbe.m_fillLegendIcon == null)
                    {
                        // The fill is derived from the series' m_fill through Fill.FJC.
                        seriesProbe.m_fillLegendIcon = Fill.FJC(seriesProbe.m_fill, true);
                        // For a bitmap fill, the legend copy's bitmap layout is forced to Stretch;
                        // this changes only the legend fill object, not m_fill.
                        if (seriesProbe.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            seriesProbe.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // Temp. alter .
                    Rectangle r_temp = new Rectangle(m_viewXY.AU.Location.X, m_viewXY.AU.Location.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);

                    // The icon's bounding box is centred vertically on iconRectY. Example: Y = 20
                    // and H = 15 give top 20 - 7 = 13 (integer division).
                    RectangleF rectF_temp = new RectangleF(iconRectX, iconRectY - iconRectHeight / 2, iconRectWidth, iconRectHeight);

                    // Measure icon bounds.
                    if (EZC(toComponent, ref rectF_temp, true))
                    {

                        // The view's AU rectangle is replaced with the rectangle EZC returned,
                        // truncated to ints. It is put back from r_temp at the end of this branch,
                        // so any new exit added in between would leave the view altered.
                        m_viewXY.AU = new Rectangle((int)(rectF_temp.X), (int)(rectF_temp.Y), (int)(rectF_temp.Width), (int)(rectF_temp.Height));

                        // The fill block is inset 3 px on each side horizontally (e.g. width 20
                        // gives x + 3, width 14), and its vertical span is the checkbox row, from
                        // boxRect_top for boxRect_width_height.
                        CCD(new System.Drawing.Rectangle(iconRectX + 3, boxRect_top, iconRectWidth - 6, boxRect_width_height), seriesProbe.m_fillLegendIcon, true);

                        // Draw a rectangle to represent the stack direction.
                        if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
                        {
                            // The clip saved here is restored right after the strip is drawn, so
                            // the legend clip does not leak into later drawing.
                            RectangleF rectClipTemp = GN.XB();
                            // FZC is called with true here, but with false in the horizontal case
                            // below.
                            RectangleF rectF = FZC(toComponent, true);
                            // The FZC result becomes the clip for the direction marker.
                            GN.YB(rectF);
                            // A 2 px black strip along the bottom of the checkbox-high row marks
                            // vertical bar orientation: y = boxRect_top + boxRect_width_height -
                            // 2.
                            GN.ZB(new RectangleF(iconRectX, boxRect_top + boxRect_width_height - 2, iconRectWidth, 2), Color.Black);
                            // Puts back the clip saved before the strip.
                            GN.YB(rectClipTemp);
                        }
                        else
                        {
                            // Horizontal bars use the same save/clip/restore sequence around a
                            // vertical strip.
                            RectangleF rectClipTemp = GN.XB();
                            // Unlike the vertical case, FZC is called with false here.
                            RectangleF rectF = FZC(toComponent, false);
                            // The FZC result becomes the clip for the vertical strip.
                            GN.YB(rectF);
                            // A 2 px wide black strip at iconRectX + 1, iconRectWidth tall and
                            // centred on the row. Example: width 20 and row height 12 give top
                            // boxRect_top - 4, running to boxRect_top + 16, centred at boxRect_top
                            // + 6.
                            GN.ZB(new RectangleF(iconRectX + 1, boxRect_top - (iconRectWidth - boxRect_width_height) / 2, 2, iconRectWidth), Color.Black);
                            // Restores the clip saved before the strip.
                            GN.YB(rectClipTemp);
                        }

                        // Restores the view rectangle saved at the top of this branch.
                        m_viewXY.AU = r_temp;
                    }
                }
                else if (series is Band)
                {
                    // Band icon.
                    Band seriesProbe = series as Band;
                    // Same cache-once legend fill as for bars, built from the band's m_fill.
                    if (seriesProbe.m_fillLegendIcon == null)
                    {
                        // Built only on the first call while the field is null.
                        seriesProbe.m_fillLegendIcon = Fill.FJC(seriesProbe.m_fill, true);
                        // Bitmap layout is stretched in the legend copy only.
                        if (seriesProbe.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            seriesProbe.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // The icon box is centred on iconRectY, as in the bar branch.
                    RectangleF rectF_temp = new RectangleF(iconRectX, iconRectY - iconRectHeight / 2, iconRectWidth, iconRectHeight);

                    // Measure icon bounds.
                    if (EZC(toComponent, ref rectF_temp, true))
                    {

                        // Temp. alter .
                        Rectangle r_temp = new Rectangle(m_viewXY.AU.Location.X, m_viewXY.AU.Location.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);


                        // The view's AU is temporarily the EZC-adjusted icon box; r_temp holds the
                        // old value for the restore below.
                        m_viewXY.AU = new Rectangle((int)(rectF_temp.X), (int)(rectF_temp.Y), (int)(rectF_temp.Width), (int)(rectF_temp.Height));

                        // The band icon is the fill alone, drawn with the same 3 px horizontal
                        // inset on the checkbox-high row as bars, with no direction strip.
                        CCD(new System.Drawing.Rectangle(iconRectX + 3, boxRect_top, iconRectWidth - 6, boxRect_width_height), seriesProbe.m_fillLegendIcon, true);

                        // Restores the view rectangle.
                        m_viewXY.AU = r_temp;
                    }
                }
                else if (series is StockSeries)
                {
                    // Stock icon.
                    StockSeries seriesProbe = series as StockSeries;
                    // A stock icon needs two cached legend fills: BKB from the up fill and CKB
                    // from the down fill. Each is created independently when null.
                    if (seriesProbe.BKB == null)
                    {
                        // Derived from m_fillUp.
                        seriesProbe.BKB = Fill.FJC(seriesProbe.m_fillUp, true);
                        // A bitmap up fill is stretched in the legend copy.
                        if (seriesProbe.BKB.m_enumStyle == RectFillStyle.Bitmap)
                            seriesProbe.BKB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }
                    // Checked separately, so one cached fill can exist without the other.
                    if (seriesProbe.CKB == null)
                    {
                        // Derived from m_fillDown.
                        seriesProbe.CKB = Fill.FJC(seriesProbe.m_fillDown, true);
                        // A bitmap down fill is stretched in the legend copy.
                        if (seriesProbe.CKB.m_enumStyle == RectFillStyle.Bitmap)
                            seriesProbe.CKB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    }

                    // The icon box is centred on iconRectY.
                    RectangleF rectF_temp = new RectangleF(iconRectX, iconRectY - iconRectHeight / 2, iconRectWidth, iconRectHeight);

                    // Measure icon bounds.
                    if (EZC(toComponent, ref rectF_temp, true))
                    {

                        // Temp. alter .
                        Rectangle r_temp = new Rectangle(m_viewXY.AU.Location.X, m_viewXY.AU.Location.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);


                        // AU is replaced for the drawing below and restored from r_temp when the
                        // branch ends.
                        m_viewXY.AU = new Rectangle((int)(rectF_temp.X), (int)(rectF_temp.Y), (int)(rectF_temp.Width), (int)(rectF_temp.Height));

                        // Each of the two candles gets a body of half the icon width, less 2 px
                        // shared between them. Example: width 20 gives (20 - 2) / 2 = 9.
                        int i_halfWidth = (iconRectWidth - 2) / 2;
                        // The candle centres sit a quarter in from each edge, e.g. width 20 gives
                        // 5.
                        int i_quaterWidth = iconRectWidth / 4;
                        #region stockstyle native

                        // Compares against the enum's default value. That value gets filled
                        // candles; any other style gets tick-mark bars.
                        if (seriesProbe.m_style == default(StockStyle))
                        {
                            
                            // Draw stick.
                            GN.ZB(new RectangleF(iconRectX + i_quaterWidth - seriesProbe.m_iStickWidth / 2 - 1, boxRect_top - 2, seriesProbe.m_iStickWidth, iconRectHeight - 1), seriesProbe.m_colorStickUp);
                            // Up candle: a stick at x + quarter width, shifted left by half the
                            // stick width plus 1, then a filled body from iconRectX of half width.
                            // The body top is iconRectY - H/3 - 1 and its height is 3H/4, e.g. H =
                            // 16 gives top iconRectY - 6 and height 12.
                            CCD(new System.Drawing.Rectangle(iconRectX, iconRectY - iconRectHeight / 3 - 1, i_halfWidth, 3 * iconRectHeight / 4), seriesProbe.BKB, true);

                            // Draw stick.
                            GN.ZB(new RectangleF(iconRectX + iconRectWidth - i_quaterWidth - seriesProbe.m_iStickWidth / 2 - 1, boxRect_top - 2, seriesProbe.m_iStickWidth, iconRectHeight - 1), seriesProbe.m_colorStickDown);
                            // Down candle: the body starts at the horizontal middle and uses the
                            // down fill CKB, and its stick is a quarter in from the right edge.
                            CCD(new System.Drawing.Rectangle(iconRectX + iconRectWidth / 2, iconRectY - iconRectHeight / 3 - 1, i_halfWidth, 3 * iconRectHeight / 4), seriesProbe.CKB, true);
                        }
                        #endregion
                        #region stockstyle oldstyle
                        else
                        {

                            #region Up

                            // Create temp. style.
                            LineStyle tempLineStyleCT = new LineStyle(null);

                            // Line color.
                            tempLineStyleCT.m_color = seriesProbe.m_colorStickUp;
                            // Tick lines are fixed at 2 px, independent of series settings,
                            // because this style object is local.
                            tempLineStyleCT.m_fWidth = 2;

                            // Despite its name, this holds the x coordinate of the up bar's 2 px
                            // stick, a quarter in from the left edge, less 2.
                            int i_quadterWidth = iconRectX + i_quaterWidth - 2;

                            // Draw candle stick.
                            // Draw MidStick.
                            GN.ZB(new RectangleF(i_quadterWidth, boxRect_top - 2, 2, iconRectHeight - 1), seriesProbe.m_colorStickUp);

                            // Draw Up.
                            global::A.CL itemLinePoints = GN.SB(new PointFloat[] { new PointFloat(i_quadterWidth - 3, boxRect_top + iconRectHeight - 6), new PointFloat(i_quadterWidth, boxRect_top + iconRectHeight - 6), new PointFloat(i_quadterWidth + 1, boxRect_top + 9), new PointFloat(i_quadterWidth + 5, boxRect_top + 9) }, true, tempLineStyleCT, false);

                            // The up bar's polyline puts the left tick near the bottom
                            // (boxRect_top + H - 6) and the right tick near the top (boxRect_top +
                            // 9).
                            GN.HB(itemLinePoints, true);


                            // Down.
                            i_quadterWidth = iconRectX + iconRectWidth - i_quaterWidth - 2;

                            // Draw candle stick.
                            // Draw MidStick.
                            GN.ZB(new RectangleF(i_quadterWidth, boxRect_top - 2, 2, iconRectHeight - 1), seriesProbe.m_colorStickDown);

                            // The same temporary style is reused for the down bar with only its
                            // color changed, so it must not be disposed before this point.
                            tempLineStyleCT.m_color = seriesProbe.m_colorStickDown;
                            // Draw Down.
                            itemLinePoints = GN.SB(new PointFloat[] { new PointFloat(i_quadterWidth - 3, (boxRect_top + 3)), new PointFloat(i_quadterWidth, boxRect_top + 3), new PointFloat(i_quadterWidth + 1, boxRect_top + iconRectHeight - 6), new PointFloat(i_quadterWidth + 5, boxRect_top + iconRectHeight - 6) }, true, tempLineStyleCT, false);

                            // The down bar's ticks are mirrored: the left tick is near the top
                            // (boxRect_top + 3) and the right tick near the bottom.
                            GN.HB(itemLinePoints, true);

                            // Disposed only after both items have been built from it, since both
                            // use this object.
                            tempLineStyleCT.Dispose();

                            #endregion
                        }
                        #endregion

                        // Restores the view rectangle in both stock styles.
                        m_viewXY.AU = r_temp;

                    }
                }
                else if (series is HighLowSeriesBase)
                {
                    // Point marker icon.
                    HighLowSeriesBase seriesProbe = series as HighLowSeriesBase;

                    // Possible icon points.
                    int x0 = iconRectX;
                    // With iconRectX = X and width 20: x0 = X, x1 = X + 10, x2 = X + 20.
                    int x1 = x0 + iconRectWidth / 2;
                    // The right edge of the icon.
                    int x2 = x0 + iconRectWidth;

                    // With iconRectY = 20 and height 16: y0 = 12 (top).
                    int y0 = iconRectY - iconRectHeight / 2;
                    // y1 = 16, a quarter down.
                    int y1 = y0 + iconRectHeight / 4;
                    // y2 = 20, the middle.
                    int y2 = y0 + iconRectHeight / 2;
                    // y3 = 28, the bottom.
                    int y3 = y0 + iconRectHeight;
                    // y4 = 24, a quarter up from the bottom.
                    int y4 = y3 - iconRectHeight / 4;

                    // The box is 2 px larger than the icon on the right and bottom, so lines drawn
                    // on the x2 and y3 edges are still inside it.
                    RectangleF rectF_temp = new RectangleF(x0, y0, iconRectWidth + 2, iconRectHeight + 2);

                    // Measure icon bounds.
                    if (EZC(toComponent, ref rectF_temp, true))
                    {

                        // Temp. alter .
                        Rectangle r_temp = new Rectangle(m_viewXY.AU.Location.X, m_viewXY.AU.Location.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);


                        // The view's AU is the adjusted box during drawing and is restored from
                        // r_temp at the end of this branch.
                        m_viewXY.AU = new Rectangle((int)(rectF_temp.X),  (int)(rectF_temp.Y),  (int)(rectF_temp.Width),  (int)(rectF_temp.Height));

                        // Icon points.
                        PointFloat[] icon1Points = new PointFloat[ 0];

                        // Read in threes, the twelve points cover the area under the upper path
                        // (x0,y1)-(x1,y0)-(x2,y2), which the main line below also follows. For
                        // HighLowSeries the lower edge runs through y4, matching the low line; for
                        // other series types it lies on y3.
                        if (series is HighLowSeries)
                            icon1Points = new PointFloat[] { new PointFloat(x0, y1), new PointFloat(x0, y3),
                                                          new PointFloat(x1, y4), new PointFloat(x0, y1),
                                                          new PointFloat(x1, y4), new PointFloat(x1, y0),
                                                          new PointFloat(x1, y4), new PointFloat(x2, y2),
                                                          new PointFloat(x1, y0), new PointFloat(x1, y4),
                                                          new PointFloat(x2, y4), new PointFloat(x2, y2)};

                        else
                            icon1Points = new PointFloat[] { new PointFloat(x0, y1), new PointFloat(x0, y3),
                                                          new PointFloat(x1, y3), new PointFloat(x0, y1),
                                                          new PointFloat(x1, y3), new PointFloat(x1, y0),
                                                          new PointFloat(x1, y3), new PointFloat(x2, y3),
                                                          new PointFloat(x1, y0), new PointFloat(x1, y0),
                                                          new PointFloat(x2, y3), new PointFloat(x2, y2)};


                        // Draw icon area.
                        GN.HB(GN.GC(icon1Points, seriesProbe.m_fill.m_color, false), true);


                        #region Low line

                        // A low line is drawn only for HighLowSeries, even when another
                        // HighLowSeriesBase type has m_bLineVisibleLow set.
                        if (seriesProbe.m_bLineVisibleLow && series is HighLowSeries)
                        {
                            // The low style's pattern and width are both overridden and restored
                            // after SB builds the item.
                            global::A.JB patternBackupLow = seriesProbe.m_lineStyleLow.KO;
                            // The pattern is temporarily replaced for the legend item.
                            seriesProbe.m_lineStyleLow.KO = global::A.JB.C;
                            // The original width is saved for the restore.
                            float lineWidthHighlow = seriesProbe.m_lineStyleLow.m_fWidth;
                            // Widths above 2 are capped at 2 so a thick series line still fits the
                            // small icon; thinner widths stay as they are.
                            if (lineWidthHighlow > 2) seriesProbe.m_lineStyleLow.m_fWidth = 2;

                            // The low path runs from the bottom-left corner (x0,y3) up to (x1,y4)
                            // and across to (x2,y4).
                            global::A.CL itemLineLow = GN.SB(new PointFloat[] { new PointFloat(x0, y3), new PointFloat(x1, y4), new PointFloat(x2, y4) }, false, seriesProbe.m_lineStyleLow, false);
                            // Restored before drawing; the item is already built.
                            seriesProbe.m_lineStyleLow.KO = patternBackupLow;
                            // Puts back the user's low-line width.
                            seriesProbe.m_lineStyleLow.m_fWidth = lineWidthHighlow;
                            // Drawn after the area fill so the line sits on top of it.
                            GN.HB(itemLineLow, true);
                        }

                        #endregion


                        #region Line
                        // The main line follows the top edge of the area polygon.
                        if (seriesProbe.m_bLineVisible)
                        {
                            // The saved pattern and width are written back right after SB builds
                            // the item.
                            global::A.JB patternBackup = seriesProbe.m_lineStyle.KO;
                            // The original width is saved so the cap below can be undone.
                            float linewidthMain = seriesProbe.m_lineStyle.m_fWidth;

                            // Alter line width for common icon size. Points are highly scaled later.
                            if (linewidthMain > 2) seriesProbe.m_lineStyle.m_fWidth = 2;
                            // The pattern is replaced only for building this item.
                            seriesProbe.m_lineStyle.KO = global::A.JB.C;
                            // The path runs (x0,y1) to (x1,y0) to (x2,y2): up to the top centre,
                            // then down to the middle right.
                            global::A.CL itemLine = GN.SB(new PointFloat[] { new PointFloat(x0, y1), new PointFloat(x1, y0), new PointFloat(x2, y2) }, false, seriesProbe.m_lineStyle, false);
                            // Restored before drawing.
                            seriesProbe.m_lineStyle.KO = patternBackup;
                            // Puts back the main line width.
                            seriesProbe.m_lineStyle.m_fWidth = linewidthMain;

                            // Draw line.
                            GN.HB(itemLine, true);

                        }



                        #endregion


                        #region Low point

                        // Markers here fit a half-width square, and the aspect code halves it
                        // again. Example: width 20 gives 10, and a square point becomes 5x5.
                        float pointDiameter = iconRectWidth / 2f;

                        // The low marker is placed in the lower half of the icon (+H/2 in the BC
                        // call).
                        if (seriesProbe.m_bPointsVisibleLow)
                        {
                            // Create point
                            float f_backupPointsWidth = seriesProbe.m_pointStyleLow.m_fWidth;
                            // The height is saved with the width for the restore.
                            float f_backupPointsHeight = seriesProbe.m_pointStyleLow.m_fHeight;
                            float f_backupBorderWidth = seriesProbe.m_pointStyle.m_fBorderWidth;

                            // Keep aspect ratio same all time as well as possible.
                            float f_aspectRatio = f_backupPointsWidth / f_backupPointsHeight;
                            // Keeps the low point's width:height ratio inside pointDiameter/2, as
                            // in the point-line branch.
                            if (f_aspectRatio < 1)
                            {
                                // Tall shape: the width is scaled by the ratio.
                                seriesProbe.m_pointStyleLow.m_fWidth = pointDiameter * 0.5f * f_aspectRatio;
                                // Height is pointDiameter * 0.5, e.g. 5.
                                seriesProbe.m_pointStyleLow.m_fHeight = pointDiameter * 0.5f;
                            }
                            else
                            {
                                // Wide or square shape: the width takes pointDiameter * 0.5.
                                seriesProbe.m_pointStyleLow.m_fWidth = pointDiameter * 0.5f;
                                // The height is divided by the ratio, e.g. ratio 2 gives 2.5.
                                seriesProbe.m_pointStyleLow.m_fHeight = pointDiameter * 0.5f / f_aspectRatio;
                            }

                            // Modify border width.
                            if (0 < f_backupBorderWidth)
                                seriesProbe.m_pointStyle.m_fBorderWidth = 2;

                            // The anchor starts at the left edge; BC adds iconRectWidth / 2 to
                            // centre it.
                            int i_probeX = x0;
                            // Starts at the vertical middle before the +H/2 offset below.
                            int i_probeY = iconRectY;

                            // Modify centre position if flag pointer shape is used.
                            if (seriesProbe.m_pointStyleLow.m_enumShape == Shape.Flag || seriesProbe.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
                            {
                                // The flag shift uses the low style's own angle.
                                float f_angleRadians = (float)MathRoutines.DegreesAsRadians(seriesProbe.m_pointStyleLow.m_fAngle);
                                // The icon height is rotated, as in the point-line branch.
                                Vector2 v = new Vector2(0, iconRectHeight);
                                // Only X and Y of the transformed vector are used.
                                Vector4 vTransformed = Vector2.Transform(v, Matrix.RotationZ(f_angleRadians));
                                // A quarter of the rotated vector is the shift.
                                v.X = vTransformed.X / 4.0f; v.Y = vTransformed.Y / 4.0f;
                                // The X shift is subtracted, as in the other flag cases.
                                i_probeX = i_probeX - (int)v.X;
                                // An extra 4 px upward shift applies only to the low flag.
                                i_probeY = i_probeY + (int)v.Y - 4;
                            }

                            // Centred horizontally and moved half the icon height down, e.g.
                            // iconRectY 20 with height 16 gives y 28 (before the flag offset),
                            // which equals y3.
                            global::A.CL itemMarker = GN.BC(new PointFloat[] { new PointFloat(i_probeX + iconRectWidth / 2, i_probeY + iconRectHeight / 2) }, ExtensionsClass.SC(seriesProbe.m_pointStyleLow), default(PointColoringTarget), null);

                            // Restore settings.
                            seriesProbe.m_pointStyleLow.m_fWidth = f_backupPointsWidth;
                            // Restores the saved low-point size after the item is built and before
                            // drawing.
                            seriesProbe.m_pointStyleLow.m_fHeight = f_backupPointsHeight;
                            seriesProbe.m_pointStyle.m_fBorderWidth = f_backupBorderWidth;

                            // Draw.
                            GN.HB(itemMarker, true);

                        }


                        #endregion
                        #region High point

                        // The high marker mirrors the low marker but sits half the icon height
                        // above iconRectY.
                        if (seriesProbe.m_bPointsVisibleHigh)
                        {
                            // Create point
                            float f_backupPointsWidth = seriesProbe.m_pointStyleHigh.m_fWidth;
                            // The height is saved for the restore.
                            float f_backupPointsHeight = seriesProbe.m_pointStyleHigh.m_fHeight;
                            // The high style's border width is saved because it may be set to 2
                            // below.
                            float f_backupBorderWidth = seriesProbe.m_pointStyleHigh.m_fBorderWidth;

                            // Keep aspect ratio same all time as well as possible.
                            float f_aspectRatio = f_backupPointsWidth / f_backupPointsHeight;
                            // Same aspect-preserving fit into pointDiameter/2 as for the low
                            // point.
                            if (f_aspectRatio < 1)
                            {
                                // Tall shape: the width is scaled by the ratio.
                                seriesProbe.m_pointStyleHigh.m_fWidth = pointDiameter * 0.5f * f_aspectRatio;
                                // The height takes half the diameter.
                                seriesProbe.m_pointStyleHigh.m_fHeight = pointDiameter * 0.5f;
                            }
                            else
                            {
                                // Wide or square shape: the width takes half the diameter.
                                seriesProbe.m_pointStyleHigh.m_fWidth = pointDiameter * 0.5f;
                                // The height is divided by the ratio.
                                seriesProbe.m_pointStyleHigh.m_fHeight = pointDiameter * 0.5f / f_aspectRatio;
                            }
                            // Modify border width.
                            if (0 < f_backupBorderWidth)
                                seriesProbe.m_pointStyleHigh.m_fBorderWidth = 2;


                            // Horizontal centring is added in the BC call.
                            int i_probeX = x0;
                            // The vertical base is iconRectY; BC subtracts H/2, e.g. 20 - 8 = 12,
                            // which equals y0.
                            int i_probeY = iconRectY;

                            // Modify centre position if flag pointer shape is used.
                            if (seriesProbe.m_pointStyleHigh.m_enumShape == Shape.Flag || seriesProbe.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
                            {
                                // The flag shift uses the high style's angle.
                                float f_angleRadians = (float)MathRoutines.DegreesAsRadians(seriesProbe.m_pointStyleHigh.m_fAngle);
                                // The icon height is rotated.
                                Vector2 v = new Vector2(0, iconRectHeight);
                                // Only X and Y are used.
                                Vector4 vTransformed = Vector2.Transform(v, Matrix.RotationZ(f_angleRadians));
                                // A quarter of the rotated vector is the shift.
                                v.X = vTransformed.X / 4.0f; v.Y = vTransformed.Y / 4.0f;
                                // The X shift is subtracted.
                                i_probeX = i_probeX - (int)v.X;
                                // No extra 4 px here, unlike the low flag.
                                i_probeY = i_probeY + (int)v.Y;
                            }



                            // Draw icons point.
                            global::A.CL itemMarker = GN.BC(new PointFloat[] { new PointFloat(i_probeX + iconRectWidth / 2, i_probeY - iconRectHeight / 2) }, ExtensionsClass.SC(seriesProbe.m_pointStyleHigh), default(PointColoringTarget), null);

                            // Restore settings.
                            seriesProbe.m_pointStyleHigh.m_fWidth = f_backupPointsWidth;
                            // Restores the user's marker size after BC built the item.
                            seriesProbe.m_pointStyleHigh.m_fHeight = f_backupPointsHeight;
                            // Restores the border width, whether or not it was changed.
                            seriesProbe.m_pointStyleHigh.m_fBorderWidth = f_backupBorderWidth;

                            // Draw.
                            GN.HB(itemMarker, true);

                        }


                        #endregion
                        // Restores the view rectangle after all high-low parts are drawn.
                        m_viewXY.AU = r_temp;

                    }

                }
                else if (series is PolygonSeries)
                {


                    // Polygon icon.
                    PolygonSeries seriesProbe = series as PolygonSeries;

                    // Possible icon points.
                    int x0 = iconRectX;
                    // Same grid as the high-low icon: with width 20, x1 = x0 + 10.
                    int x1 = x0 + iconRectWidth / 2;
                    // The right edge of the icon.
                    int x2 = x0 + iconRectWidth;

                    // The top of the icon box, centred on iconRectY.
                    int y0 = iconRectY - iconRectHeight / 2;
                    // y1 is a quarter down from the top.
                    int y1 = y0 + iconRectHeight / 4;
                    // y2 is the middle.
                    int y2 = y0 + iconRectHeight / 2;
                    // y3 is the bottom.
                    int y3 = y0 + iconRectHeight;
                    // y4 is a quarter up from the bottom.
                    int y4 = y3 - iconRectHeight / 4;

                    // 2 px of extra room on the right and bottom, as in the high-low branch.
                    RectangleF rectF_temp = new RectangleF(x0, y0, iconRectWidth + 2, iconRectHeight + 2);


                    // Measure icon bounds.
                    if (EZC(toComponent, ref rectF_temp, true))
                    {

                        // Temp. alter .
                        Rectangle r_temp = new Rectangle(m_viewXY.AU.Location.X, m_viewXY.AU.Location.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);


                        // The view's AU is temporarily the adjusted icon box and is restored at
                        // the end of this branch.
                        m_viewXY.AU = new Rectangle((int)(rectF_temp.X),  (int)(rectF_temp.Y),  (int)(rectF_temp.Width),  (int)(rectF_temp.Height));

                        // Polygon icon points.
                        PointFloat[] icon1Points = new PointFloat[] { new PointFloat(x0, y1), new PointFloat(x0, y3), new PointFloat(x1, y3), 
                                                              new PointFloat(x0, y1), new PointFloat(x1, y3), new PointFloat(x1, y0),
                                                              new PointFloat(x1, y3), new PointFloat(x2, y2), new PointFloat(x1, y0),
                                                              new PointFloat(x1, y3), new PointFloat(x2, y4), new PointFloat(x2, y2) };


                        int n = icon1Points.Length;

                        // Calculate colors for side wall faces.
                        Color[] faceColor = new Color[n];
                        for (int i = 0; i < n; i++)
                        {
                            double d_height = 100f * ((y3 - icon1Points[i].Y) / (iconRectHeight));
                            faceColor[i] = ExtensionsClass.CalculateGradient(seriesProbe.m_fill.m_color, seriesProbe.m_fill.m_colorGradient, d_height);
                        }

                        // The polygon area uses the single fill color m_fill.m_color.
                        global::A.CL itemGrid = GN.GC(icon1Points, seriesProbe.m_fill.m_color, false);

                        // Draw item.
                        GN.HB(itemGrid, true);


                        #region Border

                        // The border is drawn only when the series shows one, with the same capped
                        // width and temporary pattern as the high-low lines.
                        if (seriesProbe.m_bBorderVisible)
                        {
                            // The pattern is swapped on the series' own style for the legend item
                            // only.
                            global::A.JB patternBackup = seriesProbe.m_lineStyle.KO;
                            // This pattern replacement is undone once SB has built the item.
                            seriesProbe.m_lineStyle.KO = global::A.JB.C;
                            // The variable name aside, this saves the polygon border width for the
                            // restore.
                            float lineWidthHighlow = seriesProbe.m_lineStyle.m_fWidth;
                            // Widths above 2 are capped so the outline fits the icon.
                            if (lineWidthHighlow > 2) seriesProbe.m_lineStyle.m_fWidth = 2;

                            // The path starts and ends at (x0,y3), so the outline is closed around
                            // the icon shape.
                            global::A.CL itemLineLow = GN.SB(new PointFloat[] { new PointFloat(x0, y3), new PointFloat(x0, y1),
                                                                                                new PointFloat(x1, y0), new PointFloat(x2, y2), new PointFloat(x2, y4),
                                                                                                new PointFloat(x1, y3), new PointFloat(x0, y3)}, false, seriesProbe.m_lineStyle, false);
                            // Restores the pattern before drawing.
                            seriesProbe.m_lineStyle.KO = patternBackup;
                            // Restores the border width.
                            seriesProbe.m_lineStyle.m_fWidth = lineWidthHighlow;

                            // Draw items.
                            GN.HB(itemLineLow, true);
                        }

                        #endregion

                        // Restores the view rectangle after fill and border.
                        m_viewXY.AU = r_temp;


                    }
                }

            }



            // Measure text.
            Rectangle textBounds = BG(text, font);
            // The text rectangle starts at the full measured size of the unmodified text.
            RectangleF textRect = new RectangleF(textRect_left, textRect_top, textBounds.Width, textBounds.Height);
            // EZC takes the rectangle by ref. When it returns false the text is skipped entirely,
            // but the checkbox below is still handled.
            if (EZC(toComponent, ref textRect, false))
            {
                // When EZC narrowed the rectangle below the measured width, CZC receives the text
                // and the rectangle by ref, so the string queued below may differ from the one
                // passed in.
                if (textRect.Width < textBounds.Width)
                    CZC(ref text, font, new CC(BG.Invoke), ref textRect, textRect_left);

                // Draw text.
                RectangleF tempR1 = RectangleF.Empty;
                // The text is queued with Far/Far alignment at (textRect_left, textRect_top). The
                // caller's batchTextItems owns the item and draws it later; tempR1 is only a ref
                // placeholder.
                BatchTextDrawItem batchLegendXyText = new BatchTextDrawItem(toComponent, null, text, new PointFloat(textRect_left, textRect_top), font, color, Alignment.Far, Alignment.Far, 0, ref tempR1);

                // Measured again from the possibly changed text, so the stored size matches what
                // is queued rather than the original string.
                batchLegendXyText.m_rectFTextMeasured = (RectangleF)BG(text, font);
                // Adding to the list is the only output for the text.
                batchTextItems.Add(batchLegendXyText);
            }

            // Draw checkbox.
            if (isShowingCheckBox)
            {
                // The checkbox is a square of side boxRect_width_height at the box origin.
                RectangleF checkRect = new RectangleF(boxRect_left, boxRect_top, boxRect_width_height, boxRect_width_height);
                // EZC may shrink or reject the square. Only when it returns true is the checkbox
                // drawn and its hit area recorded.
                if (EZC(toComponent, ref checkRect, true))
                {
                    // The current clip is saved and restored around the checkbox so later legend
                    // drawing keeps the original clip.
                    RectangleF rectClip = GN.XB();
                    // The EZC-adjusted square becomes the clip.
                    GN.YB(checkRect);
                    // The check state shown is series.m_bVisible, with toComponent's QQ, checkbox
                    // color and check mark color.
                    GN.HC(boxRect_left, boxRect_top, boxRect_width_height, toComponent.QQ, series.m_bVisible, toComponent.m_colorCheckBox, toComponent.m_colorCheckMark);
                    // Puts back the clip saved before the checkbox.
                    GN.YB(rectClip);
                    // The stored rectangle is the EZC-adjusted one, truncated to ints. A checkbox
                    // that fails EZC instead gets Rectangle.Empty, so its previous rectangle is
                    // not kept.
                    series.XV.A = new Rectangle((int)(checkRect.X), (int)(checkRect.Y), (int)(checkRect.Width), (int)(checkRect.Height));
                }
                else
                    series.XV.A = Rectangle.Empty;
            }


        }

        #endregion


    }
}
