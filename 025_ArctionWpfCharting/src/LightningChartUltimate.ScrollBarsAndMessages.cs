/*
 * Lays out and draws the chart's horizontal and vertical scroll bars, and routes chart messages
 * and update notifications. Each scroll-bar method places the bar using its offset and, in ViewXY,
 * the view margins. It then sizes the two end buttons and a thumb proportional to LargeChange and
 * stores the resulting rectangles on the bar. Any missing draw data is built through m_rd, and
 * border, background, buttons, symbols and thumb are drawn inside a widened clip rectangle that is
 * restored at the end. HandleError maps an ErrorType to a MessageType and severity and hands it to
 * HandleChartMessage. That method either raises it through RaiseChartMessage when MW is set or
 * stores it in fields, and it may throw a ChartException. The explicit global::A.A.SDC
 * implementation reacts to update notifications by sender type and flag bits, and decides whether
 * to request a redraw.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.EventMarkers;

using System.ComponentModel.Composition;

using System.Runtime.Serialization;

#pragma warning restore 1591


using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    using Arction.Wpf.Charting.Views.ViewXY;
    using System.Windows.Threading;
    
    using Arction.RenderingEngine;

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        #region private Methods

        /// <summary>
        /// Lays out and draws one horizontal scroll bar, returning at once when it is hidden.
        /// Cached draw data in VN, QN, RN, SN, TN and UN is built here only while null. A layout
        /// change computed below therefore reaches the rectangles stored on the bar, but not draw
        /// data that already exists.
        /// </summary>
        void HorizontalScrollBarPinchBug( HorizontalScrollBar a_scrollBar )
        {
            if( a_scrollBar.m_bVisible == false )
                return;

            // When F or H is null, TDC is called with this chart before any layout value is read.
            if( a_scrollBar.F == null || a_scrollBar.H == null )
            {
                a_scrollBar.TDC( this );
            }

            // Layout starts from the bar's own offset and size. Only ViewXY adjusts them below;
            // any other chart type keeps them as they are.
            int iX = a_scrollBar.m_offset.m_iX;
            int iW = a_scrollBar.m_size.Width;

            int iY = a_scrollBar.m_offset.m_iY;
            int iH = a_scrollBar.m_size.Height;

            switch( m_chartType )
            {
                case ActiveView.ViewXY:
                    {
                        // In every ViewXY alignment the bar starts at the left margin and spans KS
                        // minus the left and right margins. The alignments differ only in vertical
                        // position.
                        switch( a_scrollBar.m_alignment )
                        {
                            case HorizontalScrollBarAlignment.AboveGraph:
                                {
                                    iX += m_viewXY.m_iMarginLeft;
                                    iW = KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

                                    // The bar's bottom edge meets the top margin. Example: offset
                                    // Y 0, top margin 40, bar height 16 gives iY = 24.
                                    iY += m_viewXY.m_iMarginTop - a_scrollBar.m_size.Height;
                                    break;
                                }
                            case HorizontalScrollBarAlignment.BelowGraph:
                                {
                                    iX += m_viewXY.m_iMarginLeft;
                                    iW = KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

                                    // The bar's top edge sits at JS minus the bottom margin,
                                    // directly under the graph area.
                                    iY += JS - m_viewXY.m_iMarginBottom;
                                    break;
                                }
                            case HorizontalScrollBarAlignment.GraphCenter:
                                {
                                    iX += m_viewXY.m_iMarginLeft;
                                    iW = KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

                                    // Centres the bar between the top margin and JS minus the
                                    // bottom margin, using integer division. Example: top margin
                                    // 40, JS 440, bottom margin 40, height 16 gives (40 + 400) / 2
                                    // - 8 = 212.
                                    iY += (m_viewXY.m_iMarginTop + JS - m_viewXY.m_iMarginBottom) / 2 - a_scrollBar.m_size.Height / 2;
                                    break;
                                }
                        }
                        break;
                    }
            }

            // bShowT controls both the thumb layout and whether the thumb is drawn. While it is
            // false, iB1X, iB1Y, iB1W and iB1H stay 0, so YJB becomes an empty rectangle.
            bool bShowT = true;

            float fPtX, fPtY;

            int iB1X = 0, iB1Y = 0;
            int iB1W = 0, iB1H = 0;
            int iB2W = 0;

            // Buttons take their size from the options, and iTopM centres them vertically in the
            // bar. Example: bar height 16, button height 12 gives iTopM = iY + 2.
            int iButtonWidth = a_scrollBar.m_buttonOptions.m_iWidth;
            int iButtonHeight = a_scrollBar.m_buttonOptions.m_iHeight;


            int iTopM = iY + (iH - iButtonHeight) / 2;

            // Auto-sized buttons become squares with side equal to the bar height, flush with the
            // bar's top.
            if( a_scrollBar.m_buttonOptions.m_bAutoSize == true )
            {
                iButtonWidth = iH;
                iButtonHeight = iButtonWidth;
                iTopM = iY;
            }

            // The button shape is shrunk by twice its border width, truncated to int, so the
            // border fits inside the button. Example: button 16, border 1.5 gives 16 - 3 = 13.
            a_scrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iButtonWidth - (int)(2.0f * a_scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
            a_scrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iButtonHeight - (int)(2.0f * a_scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);

            // Track length between the two buttons. Example: bar width 400, button width 16 gives
            // 368.
            int iSBX = iW - iButtonWidth * 2;

            // When LargeChange exceeds the value range, or the range is zero, no thumb is built or drawn, and bShowT
            // stays false for the rest of the method.
            if( a_scrollBar.m_ulLargeChange > a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum || a_scrollBar.m_ulMaximum == a_scrollBar.m_ulMinimum )
                bShowT = false;

            if( bShowT )
            {
                // The thumb length is the share of the track that LargeChange takes of the value
                // range. Example: track 368, LargeChange 10, range 100 gives 36.8.
                double dLX = (ulong)(iSBX * (long)a_scrollBar.m_ulLargeChange) / (double)(a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum);

                // Rounds to the nearest pixel, 36.8 becomes 37, and keeps at least 1.
                iB2W = (int)(dLX + 0.5);
                if( iB2W < 1 )
                    iB2W = 1;

                iB1W = iB2W;

                // The drawn thumb is never narrower than 10 pixels. Example: track 368,
                // LargeChange 1, range 1000 gives 0.368, which becomes 1 and then 10.
                if( iB1W < 10 )
                    iB1W = 10;

                int iBW = (int)a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;

                // Offset of the thumb's left edge inside the track: (Value - Minimum) * track /
                // range, with integer division. Example: Value 50, Minimum 0, range 100, track 368
                // gives 184.
                int iML = (int)((ulong)((long)(a_scrollBar.m_ulValue - a_scrollBar.m_ulMinimum) * iSBX) / (a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum));

                // Keeps the thumb's right edge inside the track. This matters when the thumb was
                // widened to its minimum, or when Value is near Maximum. Example: Value 100 gives
                // 368; with thumb 37 it is clamped to 331.
                if( iML > iSBX - iB1W )
                {
                    iML = iSBX - iB1W;
                }

                // The thumb's x position skips past the left button.
                iB1X = iX + iButtonWidth + iML;

                iB1H = a_scrollBar.m_scrollThumbOptions.m_iHeight;

                // Auto size makes the thumb as tall as the bar; otherwise its height comes from
                // the thumb options, and iB1Y centres it vertically.
                if( a_scrollBar.m_scrollThumbOptions.m_bAutoSize == true )
                {
                    iB1H = iH;
                }

                // Unlike the buttons, the thumb's border width is truncated to int before
                // doubling. Example: border 1.5 gives 1, so the shape is 2 pixels smaller than the
                // thumb.
                a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fWidth = iB1W - 2 * iBW;
                a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fHeight = iB1H - 2 * iBW;

                iB1Y = iY + (iH - iB1H) / 2;

            }

            // Saves the current clip rectangle and widens clipping to (0, 0, KS, JS), so a bar
            // placed in the margins is not cut off. The saved rectangle is put back as the last
            // step.
            System.Drawing.RectangleF rectClip = m_rd.GetClipRect();
            m_rd.SetClipRect(new System.Drawing.Rectangle(0, 0, KS, JS));

            // Stores the layout on the bar: WN is the whole bar, UJB the left button, VJB the
            // right button and YJB the thumb.
            a_scrollBar.WN = new System.Drawing.Rectangle(iX, iY, iW, iH);
            a_scrollBar.UJB = new System.Drawing.Rectangle(iX, iTopM, iButtonWidth, iButtonHeight);
            a_scrollBar.VJB = new System.Drawing.Rectangle(iX + iW - iButtonWidth, iTopM, iButtonWidth, iButtonHeight);
            a_scrollBar.YJB = new System.Drawing.Rectangle(iB1X, iB1Y, iB1W, iB1H);

            // create border drawdata
            if( a_scrollBar.ON == true && a_scrollBar.VN == null )
            {
                float fBorder = a_scrollBar.m_lineStyle.m_fWidth / 2.0f, fOuterOffset = 0;

                if( a_scrollBar.m_border.m_style == BorderType.Outer )
                {
                    fBorder += a_scrollBar.m_border.m_fWidth;
                    fOuterOffset = a_scrollBar.m_border.m_fWidth;
                }

                DrawData.Dispose( a_scrollBar.VN );

                a_scrollBar.VN = m_rd.MakeBorderRectDrawData( new System.Drawing.RectangleF(
                    iX - fBorder,
                    iY - fBorder,
                    iW + 2.0f * fOuterOffset + a_scrollBar.m_lineStyle.m_fWidth,
                    iH + 2.0f * fOuterOffset + a_scrollBar.m_lineStyle.m_fWidth ),
                                                                   true,
                                                                   a_scrollBar.m_lineStyle.m_fWidth,
                                                                   a_scrollBar.m_lineStyle.m_enumPattern,
                                                                   a_scrollBar.m_lineStyle.m_iPatternScale,
                                                                   a_scrollBar.m_lineStyle.m_enumAntiAliasing,
                                                                   a_scrollBar.m_lineStyle.m_color.ToArgb(),
                                                                   a_scrollBar.m_lineStyle.KBB );
            }

            System.Drawing.Color cB1Color1, cB1Color2;

            // Both button draw data objects are rebuilt together whenever either is missing. The
            // shared button shape options are read and written on the way.
            if( a_scrollBar.QN == null || a_scrollBar.RN == null )
            {
                cB1Color1 = a_scrollBar.m_buttonOptions.m_buttonShape.m_color1;
                cB1Color2 = a_scrollBar.m_buttonOptions.m_buttonShape.m_color2;

                // When PN equals XC.C and LJ equals WC.C, the left button is built with its two
                // colours swapped. The originals are restored right after, so the right button
                // starts from the configured colours.
                if( a_scrollBar.PN == ScrollBarBase.XC.C && a_scrollBar.LJ == ScrollBarBase.WC.C )
                {
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color2;
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color1;
                }

                // create button 1 drawdata
                m_rd.MakeShapeListDrawData(
                     ref a_scrollBar.QN,
                     new[] { new Arction.RenderingDefinitions.PointFloat(iX + iButtonWidth / 2.0f, iTopM + iButtonHeight / 2.0f) },
                     a_scrollBar.m_buttonOptions.m_buttonShape.YC(),
                     false,
                     false,
                     null,
                     Arction.RenderingDefinitions.PointColoringTarget.Single);

                // Restoring here matters because the swap writes into the shared button options,
                // which would otherwise keep the swapped colours.
                a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color1;
                a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color2;

                // The same swap applies to the right button when PN equals XC.F and LJ equals
                // WC.F, and it is undone again after the build.
                if( a_scrollBar.PN == ScrollBarBase.XC.F && a_scrollBar.LJ == ScrollBarBase.WC.F)
                {
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color2;
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color1;
                }

                // create button 2 drawdata
                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.RN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW - iButtonWidth / 2.0f, iTopM + iButtonHeight / 2.0f) },
                    a_scrollBar.m_buttonOptions.m_buttonShape.YC(),
                   false,
                   false,
                   null,
                   Arction.RenderingDefinitions.PointColoringTarget.Single);

                a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color1;
                a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color2;
            }

            // The symbol draw data objects are rebuilt together when either is missing. The first
            // symbol is built rotated 180 degrees relative to the second, and the angle is
            // restored afterwards.
            if( a_scrollBar.SN == null || a_scrollBar.TN == null )
            {
                // create symbol 1 drawdata
                float fRot = a_scrollBar.m_buttonOptions.m_symbol.m_fAngle;
                a_scrollBar.m_buttonOptions.m_symbol.m_fAngle += 180.0f;

                int iShdX = 0, iShdY = 0;


                // When PN equals XC.C, the left symbol is shifted one pixel right and down; the
                // right symbol gets the same shift for XC.F.
                if( a_scrollBar.PN == ScrollBarBase.XC.C )
                {
                    iShdX = 1;
                    iShdY = 1;
                }

                // A bitmap symbol needs a texture. One is created when OM is negative or its
                // texture has been disposed, and the handle is kept in OM for later builds.
                if( a_scrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap )
                {
                    if( a_scrollBar.m_buttonOptions.m_symbol.OM < 0 ||
                        m_rd.IsTextureDisposed( a_scrollBar.m_buttonOptions.m_symbol.OM ) )
                    {
                        a_scrollBar.m_buttonOptions.m_symbol.OM = m_rd.CreateTexture(
                            a_scrollBar.m_buttonOptions.m_symbol.m_bitmapImage,
                            a_scrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false );
                    }
                }

                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.SN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iX + iButtonWidth / 2.0f + iShdX, iTopM + iButtonHeight / 2.0f + iShdY) },
                    a_scrollBar.m_buttonOptions.m_symbol.YC(), false, false, null,
                    Arction.RenderingDefinitions.PointColoringTarget.Single );

                // Puts the configured angle back before building the second symbol, so the options
                // are left unchanged.
                a_scrollBar.m_buttonOptions.m_symbol.m_fAngle = fRot;
                iShdX = 0; iShdY = 0;

                if( a_scrollBar.PN == ScrollBarBase.XC.F )
                {
                    iShdX = 1;
                    iShdY = 1;
                }

                // create symbol 2 drawdata
                m_rd.MakeShapeListDrawData(
                     ref a_scrollBar.TN,
                     new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW - iButtonWidth / 2.0f + iShdX, iTopM + iButtonHeight / 2.0f + iShdY) },
                     a_scrollBar.m_buttonOptions.m_symbol.YC(),
                     false,
                     false,
                     null,
                     Arction.RenderingDefinitions.PointColoringTarget.Single );
            }

            // The thumb draw data is centred on the thumb rectangle with integer halves. Example:
            // thumb at x 347, width 37 gives a centre at 347 + 18.
            if( a_scrollBar.UN == null )
            {
                // create thumb drawdata
                System.Drawing.Color cTColor1, cTColor2;
                cTColor1 = a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1;
                cTColor2 = a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2;

                bool bState = a_scrollBar.PN == ScrollBarBase.XC.H || 
                              a_scrollBar.I == MouseItemBase.ObjectMouseState.Selecting &&
                              a_scrollBar.LJ == ScrollBarBase.WC.H;

                if( bState )
                {
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = cTColor2;
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = cTColor1;
                }

                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.UN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iB1X + iB1W / 2, iB1Y + iB1H / 2) },
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.YC(),
                    false,
                    false,
                    null,
                    Arction.RenderingDefinitions.PointColoringTarget.Single );

                // Puts the thumb colours back so the shared thumb options keep their configured
                // order.
                if( bState )
                {
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = cTColor1;
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = cTColor2;
                }
            }

            // Drawing order is border, background fill, buttons, symbols, then thumb; each later
            // item is painted over the earlier ones.
            if( a_scrollBar.ON == true )
            {
                m_rd.DrawWithDrawData( a_scrollBar.VN );
            }

            fPtX = 0.5f;
            fPtY = 0.5f;

            System.Drawing.RectangleF rect1 = new System.Drawing.RectangleF( iX, iY, iW, iH );

            // Paints the bar background and its border style over the rectangle (iX, iY, iW, iH),
            // which excludes the outward offset the line border used.
            BFD(
              rect1, new PointFloat( fPtX, fPtY ), a_scrollBar.m_backgroundFill,
              false, System.Drawing.RectangleF.Empty, 0.0d,
              a_scrollBar.m_border.m_style, a_scrollBar.m_border.m_fWidth,
              a_scrollBar.m_border.m_color1, a_scrollBar.m_border.m_color2, false );

            // Oval buttons are drawn with anti-aliasing; other styles are drawn without it.
            // Anti-aliasing is on for the symbols in both cases and is switched off before the
            // thumb.
            bool bA = false;
            if( a_scrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval )
            {
                bA = true;
            }
            if( bA == true )
            {
                m_rd.EnableAntiAlias( true );
            }
            m_rd.DrawWithDrawData( a_scrollBar.QN );
            m_rd.DrawWithDrawData( a_scrollBar.RN );
            if( bA == false )
            {
                m_rd.EnableAntiAlias( true );
            }
            m_rd.DrawWithDrawData( a_scrollBar.SN );
            m_rd.DrawWithDrawData( a_scrollBar.TN );

            m_rd.EnableAntiAlias( false );

            // The thumb is drawn only when bShowT is true. It is anti-aliased only for the Oval
            // style, and anti-aliasing is turned off again afterwards.
            if( bShowT == true )
            {
                bool bB = false;
                if( a_scrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval )
                {
                    bB = true;
                }
                if( bB == true )
                {
                    m_rd.EnableAntiAlias( true );
                }
                m_rd.DrawWithDrawData( a_scrollBar.UN );
                if( bB == true )
                {
                    m_rd.EnableAntiAlias( false );
                }
            }

            // Restores the clip rectangle saved before drawing, so later chart drawing is clipped
            // as before.
            m_rd.SetClipRect( rectClip );
        }

        /// <summary>
        /// Lays out and draws one vertical scroll bar, mirroring the horizontal method along Y. The
        /// track and thumb length run down the bar, and the buttons and thumb are centred across
        /// its width.
        /// </summary>
        void VerticalScrollBarPinchBug( VerticalScrollBar a_scrollBar )
        {
            if( a_scrollBar.m_bVisible == false )
                return;

            // When F or H is null, TDC is called with this chart before any layout value is read.
            if( a_scrollBar.F == null || a_scrollBar.H == null )
            {
                a_scrollBar.TDC( this );
            }

            int iX = a_scrollBar.m_offset.m_iX;
            int iY = a_scrollBar.m_offset.m_iY;

            int iW = a_scrollBar.m_size.Width;
            int iH = a_scrollBar.m_size.Height;

            // Only ViewXY adjusts the offset and size. In every ViewXY alignment the bar is JS
            // minus the top and bottom margins tall and starts at the top margin.
            switch( m_chartType )
            {
                case ActiveView.ViewXY:
                    switch( a_scrollBar.m_alignment )
                    {
                        case VerticalScrollBarAlignment.RightToGraph:
                            iH = JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;

                            // RightToGraph puts the bar's left edge at KS minus the right margin.
                            iX += KS - m_viewXY.m_iMarginRight;
                            iY += m_viewXY.m_iMarginTop;
                            break;
                        case VerticalScrollBarAlignment.LeftToGraph:
                            iH = JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;

                            // LeftToGraph puts the bar's right edge on the left margin.
                            iX += m_viewXY.m_iMarginLeft - iW;
                            iY += m_viewXY.m_iMarginTop;
                            break;
                        case VerticalScrollBarAlignment.GraphCenter:
                            iH = JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;

                            // GraphCenter centres the bar on KS / 2, not on the midpoint between
                            // the margins. Example: KS 600, width 16 gives x 292 plus the offset.
                            iX += KS / 2 - iW / 2;
                            iY += m_viewXY.m_iMarginTop;

                            break;
                    }
                    break;
            }

            bool bShowT = true;

            int iB1X = 0, iB1Y = 0;
            int iB1W = 0, iB1H = 0;

            int iButtonWidth = a_scrollBar.m_buttonOptions.m_iWidth;
            int iButtonHeight = a_scrollBar.m_buttonOptions.m_iHeight;


            // iTopM is the top button's y position and iBottomM the bottom button's, flush with
            // the bar's bottom.
            int iBottomM = iY + iH - iButtonHeight;
            int iTopM = iY;

            // Auto-sized buttons become squares with side equal to the bar width, so iBottomM has
            // to be recomputed with the new height.
            if( a_scrollBar.m_buttonOptions.m_bAutoSize == true )
            {
                iButtonWidth = iW;
                iButtonHeight = iButtonWidth;
                iBottomM = iY + iH - iButtonHeight;
            }


            a_scrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iButtonWidth - (int)(2.0f * a_scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
            a_scrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iButtonHeight - (int)(2.0f * a_scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);

            if( a_scrollBar.m_ulLargeChange > a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum || a_scrollBar.m_ulMaximum == a_scrollBar.m_ulMinimum )
                bShowT = false;

            if( bShowT )
            {
                // Track length between the buttons. Example: bar height 400, button height 16
                // gives 368.
                int iSBY = iH - iButtonHeight * 2;

                // The proportional length is first rounded into iB1W, as in the horizontal case.
                // Example: track 368, LargeChange 10, range 100 gives 37.
                double dLY = (ulong)(iSBY * (long)a_scrollBar.m_ulLargeChange) / (double)(a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum);

                iB1W = (int)(dLY + 0.5);
                if( iB1W < 1 )
                    iB1W = 1;

                // iB1H takes that length with a minimum of 10. iB1W is reassigned below to the
                // thumb's breadth.
                if( iB1W < 10 )
                    iB1H = 10;
                else
                    iB1H = iB1W;

                // Thumb offset down the track is (Value - Minimum) * track / range, clamped so the
                // thumb's bottom stays above the lower button. Example: Value 100 of range 100
                // gives 368, clamped to 331 for thumb 37.
                int iML = (int)((ulong)((long)(a_scrollBar.m_ulValue - a_scrollBar.m_ulMinimum) * iSBY) / (a_scrollBar.m_ulMaximum - a_scrollBar.m_ulMinimum));

                if( iML > iSBY - iB1H )
                {
                    iML = iSBY - iB1H;
                }

                // The thumb's y position skips the top button.
                iB1Y = iY + iML + iButtonHeight;

                // The thumb's breadth is the bar width when auto-sized; otherwise it is the thumb
                // options' m_iHeight.
                if( a_scrollBar.m_scrollThumbOptions.m_bAutoSize == true )
                {
                    iB1W = iW;
                }
                else
                    iB1W = a_scrollBar.m_scrollThumbOptions.m_iHeight;

                int iBW = (int)a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;

                a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fWidth = iB1W - 2 * iBW;
                a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_fHeight = iB1H - 2 * iBW;

                iB1X = iX;

            }

            System.Drawing.RectangleF rectClip = m_rd.GetClipRect();
            m_rd.SetClipRect( new System.Drawing.Rectangle( 0, 0, KS, JS ) );

            a_scrollBar.WN = new System.Drawing.Rectangle( iX, iY, iW, iH );
            // Both buttons are centred across the bar: (iW - iButtonWidth) / 2 from its left edge.
            a_scrollBar.UJB = new System.Drawing.Rectangle( iX + (iW - iButtonWidth) / 2, iTopM, iButtonWidth, iButtonHeight );
            a_scrollBar.VJB = new System.Drawing.Rectangle( iX + (iW - iButtonWidth) / 2, iBottomM, iButtonWidth, iButtonHeight );
            a_scrollBar.YJB = new System.Drawing.Rectangle( iB1X, iB1Y, iB1W, iB1H );

            // Border draw data is built only while ON is true and VN is null. Example: line width
            // 2 with an outer border 3 starts the rectangle 4 pixels up and left and makes it iH +
            // 8 tall.
            if( a_scrollBar.ON == true )
            {
                // create border drawdata
                if( a_scrollBar.VN == null )
                {
                    float fBorder = a_scrollBar.m_lineStyle.m_fWidth / 2.0f, fOuterOffset = 0;

                    if( a_scrollBar.m_border.m_style == BorderType.Outer )
                    {
                        fBorder += a_scrollBar.m_border.m_fWidth;
                        fOuterOffset = a_scrollBar.m_border.m_fWidth;
                    }

                    DrawData.Dispose( a_scrollBar.VN );

                    a_scrollBar.VN = m_rd.MakeBorderRectDrawData( new System.Drawing.RectangleF(
                        iX - fBorder,
                        iY - fBorder,
                        iW + 2.0f * fOuterOffset + a_scrollBar.m_lineStyle.m_fWidth,
                        iH + 2.0f * fOuterOffset + a_scrollBar.m_lineStyle.m_fWidth ),
                                                                       true,
                                                                       a_scrollBar.m_lineStyle.m_fWidth,
                                                                       a_scrollBar.m_lineStyle.m_enumPattern,
                                                                       a_scrollBar.m_lineStyle.m_iPatternScale,
                                                                       a_scrollBar.m_lineStyle.m_enumAntiAliasing,
                                                                       a_scrollBar.m_lineStyle.m_color.ToArgb(),
                                                                       a_scrollBar.m_lineStyle.KBB );
                }
            }
            System.Drawing.Color cB1Color1, cB1Color2;

            if( a_scrollBar.QN == null || a_scrollBar.RN == null )
            {
                cB1Color1 = a_scrollBar.m_buttonOptions.m_buttonShape.m_color1;
                cB1Color2 = a_scrollBar.m_buttonOptions.m_buttonShape.m_color2;

                // When PN equals XC.C and LJ equals WC.C, the top button's colours are swapped for
                // its build and restored right after.
                if( a_scrollBar.PN == ScrollBarBase.XC.C && a_scrollBar.LJ == ScrollBarBase.WC.C )
                {
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color2;
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color1;
                }

                // create button 1 drawdata
                m_rd.MakeShapeListDrawData(
                     ref a_scrollBar.QN,
                     new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW / 2.0f, iTopM + iButtonHeight / 2.0f) },
                     a_scrollBar.m_buttonOptions.m_buttonShape.YC(),
                     false,
                     false,
                     null,
                     Arction.RenderingDefinitions.PointColoringTarget.Single);

                a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color1;
                a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color2;

                // The bottom button gets the swap when PN equals XC.F and LJ equals WC.F, and the
                // colours are restored after it too.
                if( a_scrollBar.PN == ScrollBarBase.XC.F && a_scrollBar.LJ == ScrollBarBase.WC.F)
                {
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color2;
                    a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color1;
                }

                // create button 2 drawdata
                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.RN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW / 2.0f, iBottomM + iButtonHeight / 2.0f) },
                    a_scrollBar.m_buttonOptions.m_buttonShape.YC(),
                   false,
                   false,
                   null,
                   Arction.RenderingDefinitions.PointColoringTarget.Single);

                a_scrollBar.m_buttonOptions.m_buttonShape.m_color1 = cB1Color1;
                a_scrollBar.m_buttonOptions.m_buttonShape.m_color2 = cB1Color2;
            }

            if( a_scrollBar.SN == null || a_scrollBar.TN == null )
            {
                // create symbol 1 drawdata
                float fRot = a_scrollBar.m_buttonOptions.m_symbol.m_fAngle;
                // The top symbol is built rotated 180 degrees relative to the bottom one; the
                // angle is restored after its build.
                a_scrollBar.m_buttonOptions.m_symbol.m_fAngle += 180.0f;

                int iShdX = 0, iShdY = 0;

                if( a_scrollBar.PN == ScrollBarBase.XC.C )
                {
                    iShdX = 1;
                    iShdY = 1;
                }

                // A bitmap symbol gets a new texture only when OM is negative or its texture has
                // been disposed.
                if( a_scrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap )
                {
                    if( a_scrollBar.m_buttonOptions.m_symbol.OM < 0 ||
                        m_rd.IsTextureDisposed( a_scrollBar.m_buttonOptions.m_symbol.OM ) )
                    {
                        a_scrollBar.m_buttonOptions.m_symbol.OM = m_rd.CreateTexture(
                            a_scrollBar.m_buttonOptions.m_symbol.m_bitmapImage,
                            a_scrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false );
                    }
                }

                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.SN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW / 2.0f + iShdX, iTopM + iButtonHeight / 2.0f + iShdY) },
                    a_scrollBar.m_buttonOptions.m_symbol.YC(), false, false, null,
                    Arction.RenderingDefinitions.PointColoringTarget.Single );

                a_scrollBar.m_buttonOptions.m_symbol.m_fAngle = fRot;
                iShdX = 0; iShdY = 0;

                if( a_scrollBar.PN == ScrollBarBase.XC.F )
                {
                    iShdX = 1;
                    iShdY = 1;
                }

                // create symbol 2 drawdata
                m_rd.MakeShapeListDrawData(
                     ref a_scrollBar.TN,
                     new[] { new Arction.RenderingDefinitions.PointFloat(iX + iW / 2.0f + iShdX, iBottomM + iButtonHeight / 2.0f + iShdY) },
                     a_scrollBar.m_buttonOptions.m_symbol.YC(),
                     false,
                     false,
                     null,
                     Arction.RenderingDefinitions.PointColoringTarget.Single );
            }

            if( a_scrollBar.UN == null )
            {
                // create thumb drawdata
                System.Drawing.Color cTColor1, cTColor2;

                cTColor1 = a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1;
                cTColor2 = a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2;

                bool bState = a_scrollBar.PN == ScrollBarBase.XC.H || 
                              a_scrollBar.I == MouseItemBase.ObjectMouseState.Selecting && 
                              a_scrollBar.LJ == ScrollBarBase.WC.H;

                if( bState )
                {
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = cTColor2;
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = cTColor1;
                }

                // The thumb centre uses the bar's width, iX + iW / 2, because iB1X equals iX; the
                // thumb is centred across the bar whatever its breadth.
                m_rd.MakeShapeListDrawData(
                    ref a_scrollBar.UN,
                    new[] { new Arction.RenderingDefinitions.PointFloat(iB1X + iW / 2.0f, iB1Y + iB1H / 2) },
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.YC(),
                    false,
                    false,
                    null,
                    Arction.RenderingDefinitions.PointColoringTarget.Single );

                if( bState )
                {
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = cTColor1;
                    a_scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = cTColor2;
                }
            }

            if( a_scrollBar.ON == true )
            {
                m_rd.DrawWithDrawData( a_scrollBar.VN );
            }

            float fPtX = 0.5f;
            float fPtY = 0.5f;

            System.Drawing.RectangleF rect1 = new System.Drawing.RectangleF( iX, iY, iW, iH );

            BFD(
              rect1, new PointFloat( fPtX, fPtY ), a_scrollBar.m_backgroundFill,
              false, System.Drawing.RectangleF.Empty, 0.0d,
              a_scrollBar.m_border.m_style, a_scrollBar.m_border.m_fWidth,
              a_scrollBar.m_border.m_color1, a_scrollBar.m_border.m_color2, false );


            // Oval buttons are anti-aliased; symbols are always anti-aliased; anti-aliasing is off
            // again before the thumb.
            bool bA = false;
            if( a_scrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval )
            {
                bA = true;
            }
            if( bA == true )
            {
                m_rd.EnableAntiAlias( true );
            }
            m_rd.DrawWithDrawData( a_scrollBar.QN );
            m_rd.DrawWithDrawData( a_scrollBar.RN );
            if( bA == false )
            {
                m_rd.EnableAntiAlias( true );
            }
            m_rd.DrawWithDrawData( a_scrollBar.SN );
            m_rd.DrawWithDrawData( a_scrollBar.TN );

            m_rd.EnableAntiAlias( false );

            if( bShowT == true )
            {
                bool bB = false;
                if( a_scrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval )
                {
                    bB = true;
                }
                if( bB == true )
                {
                    m_rd.EnableAntiAlias( true );
                }
                m_rd.DrawWithDrawData( a_scrollBar.UN );
                if( bB == true )
                {
                    m_rd.EnableAntiAlias( false );
                }
            }

            // Restores the clip rectangle saved before drawing.
            m_rd.SetClipRect( rectClip );
        }

        /// <summary>
        /// Redraw requests are dropped once the chart is disposing or disposed; otherwise ZUC is
        /// called.
        /// </summary>
        internal void RequestRedraw( object sender )
        {
            if( m_bDisposing || m_bDisposed )
                return;

            ZUC();
        }

        /// <summary>
        /// Returns KV. RaiseChartMessage sets it to true after MW has been called, and
        /// HandleChartMessage sets it to false when MW is null. A message filtered out by the
        /// minimum level leaves it unchanged.
        /// </summary>
        internal bool IsMessageHandled()
        {
            return KV;
        }
        #endregion

        #region Error and Message Handling
        /// <summary>
        /// Deprecated. For internal usage only.
        /// </summary>
        [Obsolete("HandleError is obsolete. Use HandleChartMessage instead.")]
        internal void HandleError( ErrorType errorType, object source, string details, string stackTrace, bool throwException, Exception internalError = null )
        {
            // LV is reset here and set to true only after LW has been called below. This tells
            // HandleChartMessage not to call LW a second time for the same message.
            LV = false;

            MessageType _messageType = MessageType.Unknown;
            MessageSeverity _messageSeverity = MessageSeverity.Information;

            // Maps by enum name: an ErrorType whose name matches a MessageType member becomes that
            // type. When no name matches, TryParse sets the out value to MessageType's zero value.
            Enum.TryParse<MessageType>( errorType.ToString(), out _messageType );

            // Warning gives Warning severity; any type listed in the switch below overrides it,
            // and unlisted types keep it.
            if( errorType == ErrorType.Warning )
                _messageSeverity = MessageSeverity.Warning;

            // Fixes severity per message type. For example, PerformanceWarning becomes Warning and
            // LicensingError becomes RecoverableError, whatever errorType implied.
            switch( _messageType )
            {
                case MessageType.SeriesIsNotTrackable:
                case MessageType.SampleFormatMismatch:
                case MessageType.DataPointTypeMismatch:
                case MessageType.InvalidLogAxisOperation:
                case MessageType.CancelSVGRendering:
                case MessageType.VolumeModelNotFound:
                case MessageType.FrontBufferAvailable:
                case MessageType.FrontBufferNotAvailable:
                    _messageSeverity = MessageSeverity.Information;
                    break;

                case MessageType.InvalidPropertySetting:
                case MessageType.InvalidSeriesResolverDataWithSeriesEventMarker:
                case MessageType.SaveToFileFailed:
                case MessageType.CopyToClipboardFailed:
                case MessageType.InvalidAxisIndexForSeries:
                case MessageType.DrawingOfImageFailed:
                case MessageType.ShaderLoadingFailed:
                case MessageType.PerformanceWarning:

                    _messageSeverity = MessageSeverity.Warning;
                    break;

                case MessageType.MemoryAllocationError:
                case MessageType.ShaderModel3NotSupported:
                case MessageType.RenderDeviceCreateFailed:
                case MessageType.BeginUpdateEndUpdateCallCountMismatch:
                case MessageType.InvalidSaveFileFormat:
                case MessageType.AssemblyNotFound:
                case MessageType.DataBindingCollectionMisuse:
                case MessageType.InvalidOwnerViewForItem:
                case MessageType.VolumeModelError:
                case MessageType.LicensingError:
                case MessageType.EventSystemError:
                case MessageType.MissingImplementation:
                case MessageType.RenderDeviceIsLost:
                case MessageType.RenderInvalidCall:
                case MessageType.TextureCreateError:
                case MessageType.SharpDXBufferCreationError:
                case MessageType.RequirementsNotMet:
                case MessageType.ResourceHandlingError:
                case MessageType.ImagePresentationTimeout:
                case MessageType.RenderingDeviceBlacklisted:
                    _messageSeverity = MessageSeverity.RecoverableError;
                    break;
            }

            // When LW is set, it receives the original ErrorType and its text before the message
            // is forwarded.
            if ( LW != null)
            {
                LW(errorType, ChartTools.ErrorTypeToString(errorType), details, this, source, DateTime.Now);
                LV = true;
            }

            HandleChartMessage(
                _messageSeverity,
                _messageType,
                source,
                details,
                stackTrace,
                throwException,
                internalError );
        }

        /// <summary>
        /// For internal usage only.
        /// </summary>
        internal void HandleChartMessage( MessageSeverity severity, MessageType messageType, Object source, string details, string stackTrace, bool throwException, Exception internalError = null )
        {
            // Builds a text summary of the message, using the source's type name or "NONE " when
            // source is null.
            string _inDebug = string.Format( "ChartMessage. MessageType: {0}, Severity: {1}, Details:{2}, Source:{3}. StackTrace:{4}", 
                messageType, 
                severity, 
                details,
                source != null ? source.GetType().Name : "NONE ",
                stackTrace );

            // With MW set, the message goes out through RaiseChartMessage. Without it, the values
            // are stored in EV through JV with the current time, and KV is set to false.
            if( MW != null )
            {
                RaiseChartMessage( severity, messageType, SharedExtensions.ToString<MessageType>( messageType ), details, stackTrace, this, source, DateTime.Now, internalError );
            }
            else
            {
                // If message handler not set by user, store message values 
                EV = severity;
                FV = messageType;
                GV = source;
                HV = details;
                IV = stackTrace;
                JV = DateTime.Now;

                KV = false;

                // Relies on the enum's numeric order: any severity at or above RecoverableError
                // forces a throw when no MW handler is set.
                if(severity >= MessageSeverity.RecoverableError)
                {
                    // always throw if recoverable or critical
                    throwException = true;
                }
            }

            ErrorType enErrorType;
            // LW is called here only when HandleError has not already called it for this message.
            // The MessageType is mapped back to ErrorType by name, and LV is cleared so the next
            // message starts fresh.
            if (LW != null && !LV )
            {
                Enum.TryParse<ErrorType>( messageType.ToString(), out enErrorType );
                LW(enErrorType, SharedExtensions.ToString<ErrorType>(enErrorType), details, this, source, DateTime.Now);
            }
            LV = false;

            // Malfunction in chart control. Throw the exception
            if( ( m_chartOptions != null && m_chartOptions.m_bThrowOnError && severity > MessageSeverity.Warning ) || throwException || severity == MessageSeverity.Critical )
            {
                var chartMessageInfo = new ChartMessageInfo
                {
                    MessageSeverity = severity,
                    MessageType = messageType,
                    Description = SharedExtensions.ToString<MessageType>(messageType),
                    Details = details,
                    Chart = this,
                    Source = source,
                    TimeStamp = DateTime.Now,
                    StackTrace = stackTrace,
                    InternalError = internalError,
                };
                
                throw new ChartException( this, chartMessageInfo, true);
            }
        }

        /// <summary>
        /// Passes a message to MW after two filters. A severity of Unknown is raised to Warning
        /// with a note appended to the details.
        /// </summary>
        private void RaiseChartMessage( MessageSeverity severity, MessageType messageType, String description, String details,
                          String stackTrace, LightningChart chart, Object source, DateTime timeStamp, Exception internalError = null)
        {
            if( MW == null )
                return;

            // Passed-in message filters
            if( severity == MessageSeverity.Unknown )
            {
                severity = MessageSeverity.Warning;

                details += ". Pass-in message severity was Unknown. Unknown is unacceptable. Using Warning-level.";
            }

            // Drops messages below the configured minimum level; Critical always passes. Example:
            // a minimum of Warning drops Information messages.
            if ( (int)severity < (int)m_chartOptions.m_eChartMessageMinimumLevel && severity != MessageSeverity.Critical )
            {
                return;
            }

            var chartMessageInfo = new ChartMessageInfo
            {
                MessageSeverity = severity,
                MessageType = messageType,
                Description = description,
                Details = details,
                Chart = chart,
                Source = source,
                StackTrace = stackTrace,
                TimeStamp = timeStamp,
                InternalError = internalError,
            };

            // KV is set to true only after MW has returned, so IsMessageHandled reports true only
            // when a handler actually received the message.
            MW(chartMessageInfo);
            KV = true;
        }

        #endregion

        #region object methods overloads

        /// <summary>
        /// The serializer calls this before serializing the chart; the body is empty, so it changes
        /// no state.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]

        private void OnSerializingChart( StreamingContext context )
        {
        }

        #endregion

        #region Events from other updatable objects

        /// <summary>
        /// Handles changes of item lists.
        /// </summary>
        private void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            // Forwards list changes with flags 0, so no flag-bit branch in SDC runs. Only the
            // type-based checks and the redraw decision apply.
            NotifyUpdate(this, sender, 0, "");
        }

        private void NotifyUpdate(object sender, object item, uint updateFlags, String details)
        {
            ((global::A.A)this).SDC(sender, item, updateFlags, details);
        }

        /// <summary>
        /// Reacts to update notifications. Redraw permission is computed first: true when IS is
        /// zero, or when m_effectControllerTimer exists and is enabled. Exactly one type branch can
        /// run, then every flag bit is tested on its own.
        /// </summary>
        void global::A.A.SDC(object sender, object item, uint updateFlags, String details)
        {
            bool bState = IS == 0 || (IS != 0 && m_effectControllerTimer != null && m_effectControllerTimer.IsEnabled);

            // A ChartTitle sender calls UUC and, in ViewXY, also YGC. Note this test uses sender
            // while the next ones use item.
            if( sender is ChartTitle )
            {
                UUC();
                if( m_chartType == ActiveView.ViewXY )
                {
                    YGC();
                }
            }
            else if( item == m_fillBackground)
            {
                // Caches the background colour as ARGB whenever the background fill object itself
                // reports a change.
                m_iColorRenderDeviceClear = m_fillBackground.m_color.ToArgb();
            }
            else if( item is AxisX )
            {
                // An AxisX item calls UUC only when bit 2 is set.
                if( ( updateFlags & 2u ) == 2u )
                {
                    UUC();
                }
            }
            else if ( sender is HorizontalScrollBar)
            {
                // A scroll bar sender is invalidated when bit 512 is set. The same bit then also
                // invalidates every scroll bar below, this one included.
                if ( ( updateFlags & 512u ) == 512u)
                {
                    ( sender as HorizontalScrollBar ).GEC();
                }
            }
            else if( sender is VerticalScrollBar )
            {
                if( ( updateFlags & 512u ) == 512u )
                {
                    ( sender as VerticalScrollBar ).GEC();
                }
            }

            // The flag bits act independently: 1 calls ZGC, 1024 calls PYC, and 512 invalidates
            // all scroll bars.
            if ( ( updateFlags & 1u ) == 1u )
            {
                ZGC();
            }
            if( ( updateFlags & 1024u ) == 1024u )
            {
                PYC();
            }
            if( ( updateFlags & 512u ) == 512u )
            {
                InvalidateScrollBars();
            }
            if ( item is AutoLabelLocator )
            {
                m_viewXY.m_autoLabelLocator.PIE();
            }

            // Bit 32768 suppresses the redraw request after all the invalidation above has run.
            if ((updateFlags & 32768u) == 32768u)
            {
                return;
            }

            // Requests a redraw when the permission computed at the start holds or QU is true.
            if ( bState || QU)
            {
                RequestRedraw(sender);
            }
        }
        
        /// <summary>
        /// Always reports false.
        /// </summary>
        bool global::A.A.TDC(global::A.A node)
        {
            return false;
        }

        /// <summary>
        /// Both RDC and QDC return this chart itself.
        /// </summary>
        LightningChart global::A.A.RDC
        {
            get { return this; }
        }

        global::A.A global::A.A.QDC
        {
            get { return this; }
        }
        #endregion
                
        #region Methods

        /// <summary>
        /// Calls GEC on the background fill and on ES, FS and GS, skipping any that is null.
        /// </summary>
        private void InvalidateFills()
        {
            if( m_fillBackground != null )
             m_fillBackground.GEC();
            if ( ES != null )
              ES.GEC();
            if ( FS != null )
              FS.GEC();
            if ( GS != null )
                GS.GEC();
        }

        /// <summary>
        /// Calls GEC on every horizontal and vertical scroll bar. A list that is null is skipped.
        /// </summary>
        private void InvalidateScrollBars()
        {
            if (m_listHorizontalScrollBars != null)
            {
                foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars)
                {
                    scrollBar.GEC();
                }
            }

            if (m_listVerticalScrollBars != null)
            {
                foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars)
                {
                    scrollBar.GEC();
                }
            }
        }

        #endregion
    }
}
