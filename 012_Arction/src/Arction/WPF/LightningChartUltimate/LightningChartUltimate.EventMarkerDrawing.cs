/*
 * Draws one event marker's symbol centred on (x1, y1), stores a hit-test rectangle for it on the
 * event for the page being rendered and, when the label is visible, queues the label text and then
 * draws the label's fill and border. Mouse-over highlighting changes the symbol's colours only for
 * the length of one draw call and then puts them back. Label text is not drawn here: it is
 * appended to the caller's listTextList, with any shadow items ahead of the main item. The symbol
 * draw comes first, then the rectangle is stored, then the label is handled, and each step reads
 * fields of the same evt.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel.Design.Serialization;
using System.Windows.Markup;
using Microsoft.Win32;
using System.Windows.Media.TextFormatting;

using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Draw event marker.
        /// </summary>
        /// <param name="x1">Symbol mid</param>
        /// <param name="y1">Symbol mid</param>
        private void AddEventMarker(float x1, float y1, EventMarkers.EventMarkerCommonBase evt, int iRenderedPage, ref List<A.HH> listTextList, bool antialiasingMargins, bool drawOutsideMargins)
        {
            // Only feeds xOffset, where half of it adds 0.5 before truncation.
            float borderAdjustment = 1.0f;
            // Set anti aliasing.
            this.m_rd.DG(evt.m_symbol.m_bAntialiasing);
            // With antialiasingMargins false the symbol is always drawn. Otherwise it is drawn
            // only if its horizontal extent reaches the range from the left margin to SZ minus the
            // right margin: with width 10 and left margin 50, x1 = 45 gives 45 + 5 = 50 and is
            // drawn, while x1 = 44 is skipped. The hit rectangle and label below are handled
            // either way.
            if (!antialiasingMargins || (x1 + (evt.m_symbol.m_fWidth / 2.0f) >= m_viewXY.m_iMarginLeft && x1 - (evt.m_symbol.m_fWidth / 2.0f) <= SZ - m_viewXY.m_iMarginRight))
            {
                // Create images for Image shapes.
                if (evt.m_symbol.m_enumShape == Shape.Bitmap)
                {
                    // A bitmap texture is rebuilt when a source image is set and either none
                    // exists yet or the renderer reports the current one.
                    if ((evt.m_symbol.TT == null || this.m_rd.QH(evt.m_symbol.TT)) && evt.m_symbol.m_bitmapImage != null)
                    {
                        // Check for alpha level.
                        evt.m_symbol.TT = this.m_rd.JH(evt.m_symbol.m_bitmapImage, evt.m_symbol.m_btBitmapAlphaLevel, false);
                    }
                }

                // Highlight with mouse over?
                if (evt.K != MouseItemBase.ObjectMouseState.Idle && evt.m_mouseHighlight != MouseOverHighlight.None)
                {
                    // The five colours are saved because the lines below overwrite the symbol's
                    // own fields. Without the restore after drawing, the mixing would build up on
                    // every repaint.
                    Color color1BU = evt.m_symbol.m_color1;
                    Color color2BU = evt.m_symbol.m_color2;
                    Color color3BU = evt.m_symbol.m_color3;
                    Color colorBorderBU = evt.m_symbol.m_colorBorder;
                    Color colorBitmapImageTintBU = evt.m_symbol.m_colorBitmapImageTint;

                    // For Blink the mix colour is taken from BZ, and QZ is incremented on each
                    // such draw.
                    Color blinkColor = DefaultColors.I;
                    if (evt.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        this.QZ++;
                        blinkColor = this.BZ;
                    }
                    // Each colour is replaced by CalcGradient of itself and blinkColor with 50.
                    evt.m_symbol.m_color1 = ChartTools.CalcGradient(evt.m_symbol.m_color1, blinkColor, 50);
                    evt.m_symbol.m_color2 = ChartTools.CalcGradient(evt.m_symbol.m_color2, blinkColor, 50);
                    evt.m_symbol.m_color3 = ChartTools.CalcGradient(evt.m_symbol.m_color3, blinkColor, 50);
                    evt.m_symbol.m_colorBorder = ChartTools.CalcGradient(evt.m_symbol.m_colorBorder, blinkColor, 50);
                    evt.m_symbol.m_colorBitmapImageTint = ChartTools.CalcGradient(evt.m_symbol.m_colorBitmapImageTint, blinkColor, 50);

                    this.m_rd.DH(evt.m_symbol, MathRoutines.RoundToInt(x1), MathRoutines.RoundToInt(y1));

                    // Restoring right after DH limits the changed colours to this single draw.
                    evt.m_symbol.m_color1 = color1BU;
                    evt.m_symbol.m_color2 = color2BU;
                    evt.m_symbol.m_color3 = color3BU;
                    evt.m_symbol.m_colorBorder = colorBorderBU;
                    evt.m_symbol.m_colorBitmapImageTint = colorBitmapImageTintBU;

                }
                else
                {
                    this.m_rd.DH(evt.m_symbol, MathRoutines.RoundToInt(x1), MathRoutines.RoundToInt(y1));
                }
            }

            // Truncation toward zero: width 10 and height 7 give yOffset = -(int)3.5 = -3 and
            // xOffset = (int)(5 + 0.5) = 5.
            int yOffset = -(int)(evt.m_symbol.m_fHeight / 2.0f);
            int xOffset = (int)((evt.m_symbol.m_fWidth / 2.0f) + (borderAdjustment / 2.0f));
            float borderWidth = evt.m_symbol.m_fBorderWidth;

            // Calculate the rectangle for current event marker symbol. The rectangle is used with mouse over test.
            RectangleF rectSymbolPage = new RectangleF();
            // Flag shapes get a rectangle shifted right by xOffset and up by 3. At (100, 100) with
            // width 10, height 7 and border 1, the rectangle is x = 100 + 5 - 5 - 1 = 99, y = 100
            // - 3 - 3.5 - 1 = 92.5, size 12 x 9. Other shapes give x = 94, y = 95.5 with the same
            // size.
            if (evt.m_symbol.m_enumShape == Shape.Flag || evt.m_symbol.m_enumShape == Shape.FlagLightning)
            {
                rectSymbolPage = new RectangleF(
                    x1 + xOffset - (evt.m_symbol.m_fWidth / 2.0f) - borderWidth,
                    y1 + yOffset - (evt.m_symbol.m_fHeight / 2.0f) - borderWidth,
                    evt.m_symbol.m_fWidth + (2.0f * borderWidth),
                    evt.m_symbol.m_fHeight + (2.0f * borderWidth));
            }
            else
            {
                rectSymbolPage = new RectangleF(
                    x1 - (evt.m_symbol.m_fWidth / 2.0f) - borderWidth,
                    y1 - (evt.m_symbol.m_fHeight / 2.0f) - borderWidth,
                    evt.m_symbol.m_fWidth + (2.0f * borderWidth),
                    evt.m_symbol.m_fHeight + (2.0f * borderWidth));
            }

            // Page 1 writes m_rectSymbolPage1, and any other page value writes m_rectSymbolPage0.
            if (iRenderedPage == 1)
            {
                evt.m_rectSymbolPage1 = rectSymbolPage;
            }
            else
            {
                evt.m_rectSymbolPage0 = rectSymbolPage;
            }

            #region Label
            if (evt.m_label.m_bVisible == true)
            {
                // With Center on an axis, the anchor stays at the symbol centre on that axis.
                // Bottom, Top, Left and Right move it out by half the symbol size plus distance
                // and truncate to int: for Bottom with height 7, distance 4 and y1 = 100, y =
                // (int)107.5 = 107.
                Alignment textVertAlign = Alignment.Center;
                Alignment textHorizAlign = Alignment.Near;
                float x = x1;
                float y = y1;
                // Calculate text alignment.
                float distance = evt.m_label.m_iDistance;
                if (evt.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    textVertAlign = Alignment.Far;
                    y = (int)(y1 + (evt.m_symbol.m_fHeight / 2.0f) + distance);
                }
                else if (evt.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    textVertAlign = Alignment.Center;
                }
                else if (evt.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    textVertAlign = Alignment.Near;
                    y = (int)(y1 - (evt.m_symbol.m_fHeight / 2.0f) - distance);
                }

                if (evt.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    textHorizAlign = Alignment.Near;
                    x = (int)(x1 - (evt.m_symbol.m_fWidth / 2.0f) - distance);
                }
                else if (evt.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    textHorizAlign = Alignment.Center;
                }
                else if (evt.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    textHorizAlign = Alignment.Far;
                    x = (int)(x1 + (evt.m_symbol.m_fWidth / 2.0f) + distance);
                }

                // Add yOffset and xOffset to flags.
                if (evt.m_symbol.m_enumShape == Shape.Flag || evt.m_symbol.m_enumShape == Shape.FlagLightning)
                {
                    // These are the same offsets used for the flag hit rectangle, so a flag's
                    // label moves with the flag body rather than staying at the symbol point.
                    yOffset = -(int)(evt.m_symbol.m_fHeight / 2.0f);
                    xOffset = (int)((evt.m_symbol.m_fWidth / 2.0f) + (borderAdjustment / 2.0f));

                    y += yOffset;
                    x += xOffset;
                }

                // Add title text.
                if (evt.m_label.m_font.m_fontWinforms == null)
                {
                    evt.m_label.m_font.VLD();
                }

                // Add text to the list.
                A.HH textItem = new A.HH(evt, null, evt.m_label.m_strTitleText,
                    new PointFloat(x, y),
                    evt.m_label.m_font.m_fontWinforms,
                    evt.m_label.m_color,
                    textHorizAlign, textVertAlign, evt.m_label.m_dAngle, ref evt.m_label.GC);

                // Check for shadow effect.
                if (evt.m_label.m_shadow != null)
                {
                    // Shadow items enter listTextList ahead of the text item they were built from.
                    listTextList.AddRange(evt.m_label.m_shadow.VRB(textItem));
                }

                listTextList.Add(textItem);

                // Calc and cache bounding box.
                if (evt.m_label.m_font.m_fontWinforms == null)
                {
                    evt.m_label.m_font.VLD();
                }
                // GC is computed from the title text and font only while it is still Empty, so
                // later calls reuse the stored value.
                if (evt.m_label.GC == RectangleF.Empty)
                {
                    evt.m_label.GC = this.m_rd.FJ(evt.m_label.m_strTitleText, evt.m_label.m_font.m_fontWinforms);
                }

                // Draw label fill and border.
                var mid = HZC(textItem, new LightningChartUltimate.YC(this.m_rd.FJ));

                // The label rectangle has GC's width and height and is centred on mid. For
                // example, mid (120, 80) with size 40 x 14 gives left 100, top 73.
                var rectLabel = new RectangleF(
                    mid.X - evt.m_label.GC.Width / 2f,
                    mid.Y - evt.m_label.GC.Height / 2f,
                    evt.m_label.GC.Width,
                    evt.m_label.GC.Height);

                // The (0.5, 0.5) point and the label angle are passed with the rectangle, together
                // with the label's fill and border settings. drawOutsideMargins is forwarded
                // unchanged.
                this.OMC(rectLabel, new PointFloat(0.5f, 0.5f), evt.m_label.m_fill,
                    false, RectangleF.Empty, evt.m_label.m_dAngle,
                    evt.m_label.m_border.m_style, evt.m_label.m_border.m_fWidth,
                    evt.m_label.m_border.m_color1, evt.m_label.m_border.m_color2, drawOutsideMargins);
            }
            #endregion
        }
    }
}
