/*
 * Draws the legend entries of round views and renders the Smith chart, including its grid, series
 * backgrounds, axis labels and titles, legend and event markers. DrawSmithChart runs the whole
 * Smith pass in a fixed order. It updates the layout first, then draws the grid behind the series,
 * the series backgrounds and titles, the axis labels, the grid in front, the legend, the axis
 * titles, the event markers and the special labels. After that it releases invalidated series and
 * resets invalidation. Draw data is cached on the series, axis and title objects and rebuilt only
 * when it is missing, dirty or invalidated. Text is collected into BatchTextDrawItem lists and
 * drawn in batches through m_rd. Each drawn title or legend item stores its rectangle so that
 * later mouse handling can find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using System.Drawing;
using System.Diagnostics;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Charts;
using Arction.Wpf.SemibindableCharting.Charts.Dimensional2D;
using Arction.Wpf.SemibindableCharting.SeriesCartesian;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.SeriesRound;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.LegendBoxes;
using Arction.Wpf.SemibindableCharting.SeriesSmith;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Licensing;
using Arction.Wpf.SemibindableCharting.Views.ViewSmith;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Views.ViewRound;
namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl
    {
        #region TMP
        /// <summary>
        /// Draws one legend entry: an icon, the title text and an optional check box. Only
        /// SeriesBaseRound and Sector items get icons and stored rectangles; any other item gets
        /// text only. The text is not drawn here but appended to listBatchTextDraw for the caller
        /// to draw. iIconYPt is the vertical centre of the icon, because every icon rectangle
        /// starts at iIconYPt - iIconHPx/2.
        /// </summary>
        private void DrawLegendBoxItem( LegendBoxBase legendBox,
            object objItem,
            string strText, 
            System.Drawing.Color colorText,
            System.Drawing.Font font,
            int iRectX, 
            int iRectY, 
            int iRectSizePx,
            int iIconXPt, 
            int iIconYPt, 
            int iIconWPx,
            int iIconHPx,
            int iTextX, 
            int iTextYPt,
            bool bDrawRect,
            ref List<BatchTextDrawItem> listBatchTextDraw
            )
        {
            // Legend settings are read from viewBase.m_legendBox, so when NR is not a
            // ViewRoundBase the method returns before drawing anything, including the text and the
            // check box.
            ViewRoundBase viewBase = null;
            if (!( NR is ViewRoundBase ) )
            {
                return;
            }
            viewBase = NR as ViewRoundBase;

            // Icons depend on m_bShowIcons. The highlight colour, the text and the check box below
            // are handled either way.
            if ( viewBase.m_legendBox.m_bShowIcons )
            {
                #region DrawIcons

                #region Series

                if ( objItem is SeriesBaseRound)
                {
                    SeriesBaseRound series = objItem as SeriesBaseRound;



                    #region AreaBackgroundLine

                    // An AreaSeriesPolar gets a fill icon in addition to the line and point icons.
                    // The fill is drawn first, so the line and point icons end up on top of it.
                    if ( objItem is AreaSeriesPolar )
                    {
                        // The cached draw data is rebuilt when it is missing or when the legend is
                        // flagged invalid; otherwise it is reused on every frame. The rectangle is
                        // centred on the icon: with iIconXPt 10 and iIconWPx 20, the centre x is
                        // 20 and the fill spans 10 to 30.
                        if ( series.m_legendIconFillDrawData == null || viewBase.m_legendBox.m_bLegendDataInvalidated )
                        {
                            m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat( 0.5f, 0.5f ), new Arction.RenderingDefinitions.PointFloat( iIconXPt + iIconWPx / 2, iIconYPt ), iIconWPx, iIconHPx, 0f, ( objItem as AreaSeriesPolar ).m_fillColor, ( objItem as AreaSeriesPolar ).m_fillColor, ref series.m_legendIconFillDrawData );
                        }

                        // Integer division sets the top edge. With iIconYPt 50 and iIconHPx 16,
                        // the rectangle runs from y 42 to 58.
                        System.Drawing.RectangleF legendIconRect = new System.Drawing.RectangleF(iIconXPt, iIconYPt - iIconHPx/2, iIconWPx, iIconHPx);
                        // The rectangle is passed by ref to the intersection test, and whatever it
                        // holds afterwards becomes the clip. When the test returns false, the icon
                        // is skipped.
                        if (RectangleIntersectsWithLegendRenderClipRect(legendBox, ref legendIconRect, false))
                        {
                            // The current clip is saved, narrowed to the icon and restored
                            // afterwards. This keeps the icon inside its cell and gives later
                            // drawing the original clip back. Every icon, and the check box,
                            // follows this same save, set and restore pattern.
                            System.Drawing.RectangleF currentClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(legendIconRect);

                            m_rd.DrawWithDrawData(series.m_legendIconFillDrawData);

                            m_rd.SetClipRect(currentClipRect);
                        }
                    }

                    #endregion

                    #region LineIcon

                    // The line icon is a horizontal segment from iIconXPt to iIconXPt + iIconWPx
                    // at height iIconYPt. It uses the series' own line width, pattern,
                    // anti-aliasing and colour.
                    if ( series.m_bLineVisible )
                    {
                        if ( series.m_legendIconLineDrawData == null || viewBase.m_legendBox.m_bLegendDataInvalidated)
                        {
                            // The previous draw data is disposed before it is replaced, so its
                            // render resources are not left behind.
                            DrawData.DisposeAndNull( ref series.m_legendIconLineDrawData );
                            series.m_legendIconLineDrawData = m_rd.MakeLegendIconLineDrawData( iIconWPx, new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat( iIconXPt, iIconYPt ), new Arction.RenderingDefinitions.PointFloat( iIconXPt + iIconWPx, iIconYPt ) }, false, series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_enumAntiAliasing, series.m_lineStyle.m_color.ToArgb(), LineJointMitering.ProjectedMaximumTieBreaker, true, false );
                        }

                        System.Drawing.RectangleF legendIconRect = new System.Drawing.RectangleF(iIconXPt, iIconYPt - iIconHPx / 2, iIconWPx, iIconHPx);
                        if (RectangleIntersectsWithLegendRenderClipRect(legendBox, ref legendIconRect, false))
                        {
                            System.Drawing.RectangleF currentClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(legendIconRect);

                            m_rd.DrawWithDrawData(series.m_legendIconLineDrawData);

                            m_rd.SetClipRect(currentClipRect);
                        }
                    }

                    #endregion

                    #region PointIcon

                    if ( series.m_bPointsVisible )
                    {
                        #region handle bitmap point

                        // For bitmap-shaped points, the texture is created when its handle is
                        // negative or the renderer reports it disposed. This must happen before
                        // the point draw data below is built from ShapeProps().
                        if ( series.m_pointStyle.m_enumShape == Shape.Bitmap )
                        {
                            if ( series.m_pointStyle.m_iDefaultTextureHandle < 0 || m_rd.IsTextureDisposed( series.m_pointStyle.m_iDefaultTextureHandle ) )
                            {
                                series.m_pointStyle.m_iDefaultTextureHandle = m_rd.CreateTexture( series.m_pointStyle.m_bitmapImage, series.m_pointStyle.m_btBitmapAlphaLevel, false );
                            }
                        }

                        #endregion

                        if ( series.m_legendIconPointDrawData == null || viewBase.m_legendBox.m_bLegendDataInvalidated )
                        {
                            // The point size is overridden only while ShapeProps() is read for the
                            // legend marker, then put back, so points in the plot keep their own
                            // size. The marker is two thirds of the icon box: a 24 x 18 icon gives
                            // a 16 x 12 marker.
                            float fOrgWidth =  series.m_pointStyle.m_fWidth;
                            float fOrgHeight = series.m_pointStyle.m_fHeight;

                            series.m_pointStyle.m_fWidth  = 2f * iIconWPx / 3f;
                            series.m_pointStyle.m_fHeight = 2f * iIconHPx / 3f;


                            // A single marker is placed at the icon centre, (iIconXPt +
                            // iIconWPx/2, iIconYPt).
                            m_rd.MakeShapeListDrawData( ref series.m_legendIconPointDrawData , new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat( iIconXPt + iIconWPx/2,  iIconYPt ) } , series.m_pointStyle.ShapeProps() , ! series.m_bMouseInteraction , false, null, PointColoringTarget.Border );

                            series.m_pointStyle.m_fWidth  = fOrgWidth;
                            series.m_pointStyle.m_fHeight = fOrgHeight;
                        } 

                        System.Drawing.RectangleF legendIconRect = new System.Drawing.RectangleF(iIconXPt, iIconYPt - iIconHPx / 2, iIconWPx, iIconHPx);
                        if (RectangleIntersectsWithLegendRenderClipRect(legendBox, ref legendIconRect, false))
                        {
                            System.Drawing.RectangleF currentClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(legendIconRect);

                            // Anti-aliasing is switched on only for the marker and then switched
                            // off again, so the renderer leaves this block with it disabled.
                            m_rd.EnableAntiAlias( true );
                            m_rd.DrawWithDrawData( series.m_legendIconPointDrawData );
                            m_rd.EnableAntiAlias( false );

                            m_rd.SetClipRect(currentClipRect);
                        }
                    }

                    #endregion
                }

                #endregion

                #region Sector

                else if ( objItem is Sector )
                {
                    // The sector's fill is copied into a separate legend fill, so that changing
                    // the layout to stretch does not alter the fill used for the sector itself.
                    // The old copy is disposed before it is replaced.
                    Sector sector = objItem as Sector;
                    if ( sector.m_fillLegendIcon == null || viewBase.m_legendBox.m_bLegendDataInvalidated  )
                    {
                        if ( sector.m_fillLegendIcon != null )
                        {
                            sector.m_fillLegendIcon.Dispose( );
                        }

                        sector.m_fillLegendIcon = Fill.CreateCopy( sector.m_fill, true );
                        // A bitmap fill is stretched so that the whole image appears in the small
                        // icon.
                        if (sector.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            sector.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }

                    System.Drawing.RectangleF legendIconRect = new System.Drawing.RectangleF(iIconXPt, iIconYPt - iIconHPx / 2, iIconWPx, iIconHPx);
                    if (RectangleIntersectsWithLegendRenderClipRect(legendBox, ref legendIconRect, false))
                    {
                        // The fill is inset 3 pixels on each side horizontally: with iIconXPt 10
                        // and iIconWPx 20, it is drawn at x 13 with width 14. Its top comes from
                        // legendIconRect after the by-ref test.
                        DrawFillRect( new System.Drawing.Rectangle( iIconXPt + 3, (int)legendIconRect.Y, iIconWPx - 6, iIconHPx ) , sector.m_fillLegendIcon, true, legendIconRect );
                    }
                }

                #endregion

                #endregion
            }

            #region Highlight text color

            // Only the local colorText changes. A series or sector is shown in the legend
            // highlight colour when it is highlighted, or when the mouse is idle over it and the
            // legend box has m_bHighlightSeriesWhenMouseOverTitle set.
            if ( objItem is SeriesBaseRound )
            {
                SeriesBaseRound series = objItem as SeriesBaseRound;
                if ( ( series.m_mouseOverState == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle ) || series.IsHighlighted( ))
                {
                    colorText = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if ( objItem is Sector )
            {
                Sector series = objItem as Sector;
                if ( ( series.m_mouseOverState == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle ) || series.IsHighlighted( ))
                {
                    colorText = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            #endregion

            
            // The Width and Height of the rectangle returned by TV set the text size. Because the
            // text uses Near alignment, (iTextX, iTextYPt) is its top-left corner.
            System.Drawing.Rectangle sizeText = TV( strText, font );
            
            
            System.Drawing.RectangleF textRect = new System.Drawing.RectangleF( iTextX, iTextYPt, sizeText.Width, sizeText.Height );
            // The by-ref test can narrow textRect. When it ends up narrower than the measured
            // width, TrimStringToFitWidth shortens strText and adjusts textRect to the space that
            // is left.
            if ( RectangleIntersectsWithLegendRenderClipRect( legendBox, ref textRect, false ) )
            {
                if ( textRect.Width < sizeText.Width )
                {
                    TrimStringToFitWidth(ref strText, font, TV, ref textRect);
                }



                #region Save the location of the text
                #region series
                // The text rectangle is stored with its coordinates truncated to integers, so the
                // entry's text area is known after this frame.
                if ( objItem is SeriesBaseRound )
                {
                    SeriesBaseRound series = objItem as SeriesBaseRound;
                    series.m_legendItemRects.TextRect  = new System.Drawing.Rectangle( (int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height );
                }
                #endregion
                #region sector
                else if ( objItem is Sector )
                {
                    Sector series = objItem as Sector;
                    series.m_legendItemRects.TextRect = new System.Drawing.Rectangle( (int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height );
                }
                #endregion
                #endregion

                // The queued item keeps the possibly trimmed text and the clipped textRect. The
                // caller draws it together with the other batched text.
                listBatchTextDraw.Add( new BatchTextDrawItem(legendBox, null , strText, new Arction.RenderingDefinitions.PointFloat( iTextX, iTextYPt ), font, colorText, Alignment.Near, Alignment.Near, 0, ref textRect ) );
            }
            else
            {
                #region clear
                // When the text falls outside the clip, TextRect is set to Empty so that a
                // position from an earlier frame does not remain.
                if ( objItem is SeriesBaseRound )
                {
                    (objItem as SeriesBaseRound ).m_legendItemRects.TextRect = System.Drawing.Rectangle.Empty;
                }
                else if ( objItem is Sector )
                {
                    (objItem as Sector ).m_legendItemRects.TextRect = System.Drawing.Rectangle.Empty;
                }
                #endregion
            }

            // The check box rectangle is stored whether or not it falls inside the clip. The check
            // mark follows the item's m_bVisible, and for item types other than SeriesBaseRound
            // and Sector bVisible stays false.
            if ( bDrawRect )
            {
                bool bVisible = false;
                #region Save check box location
                #region series
                if ( objItem is SeriesBaseRound )
                {
                    bVisible = ( objItem as SeriesBaseRound ).m_bVisible;
                    ( objItem as SeriesBaseRound ).m_legendItemRects.CheckBoxRect = new System.Drawing.Rectangle( iRectX, iRectY, iRectSizePx , iRectSizePx ); 
                }
                #endregion
                #region sector
                else if ( objItem is Sector )
                {
                    bVisible = ( objItem as Sector ).m_bVisible;
                    ( objItem as Sector ).m_legendItemRects.CheckBoxRect = new System.Drawing.Rectangle( iRectX, iRectY, iRectSizePx, iRectSizePx );
                }
                #endregion
                #endregion

                System.Drawing.RectangleF boxRect = new System.Drawing.RectangleF(iRectX, iRectY, iRectSizePx, iRectSizePx);
                if (RectangleIntersectsWithLegendRenderClipRect(legendBox, ref boxRect, false))
                {
                    System.Drawing.RectangleF currentClipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(boxRect);

                    m_rd.DrawCheckBox( iRectX, iRectY, iRectSizePx, legendBox.OverallVisible , bVisible, viewBase.m_legendBox.m_colorCheckBox, viewBase.m_legendBox.m_colorCheckMark );
                    m_rd.SetClipRect(currentClipRect);
                }
            }
        }
        /// <summary>
        /// Draws a Smith series title near the series' amplitude start point. The title's shadow
        /// items are placed ahead of the title itself. The method updates the title's draw
        /// rectangle and hit area, draws its border and fill, records the text in
        /// view.m_listBatchTextDrawRadar, and draws the text straight away.
        /// </summary>
        private void DrawRoundAxisDiamTitle( Axes.AxisRoundBase axis , SeriesBaseRound series )
        {
            // draw series title only if series has points.
            PointFloat ptFirst = series.AmplitudeStartPointFirstRevolution;
            // The point is compared with itself, and the title is skipped only when that
            // comparison reports inequality, as happens with NaN coordinates under float equality.
            if ( series.AmplitudeStartPointFirstRevolution != series.AmplitudeStartPointFirstRevolution ) 
            { 
                return; 
            }

            RoundSeriesTitle title = series.m_title;
            var view = axis.m_ViewBase;

            List<BatchTextDrawItem> listBatchTextDraw = new List<BatchTextDrawItem>();


            // The text size is measured only while m_rectOriginalText is Empty, and the cached
            // size is reused after that.
            if ( title.m_rectOriginalText == System.Drawing.Rectangle.Empty )
            {
                title.m_rectOriginalText = TV( title.m_strTitleText, title.m_font.m_fontWinforms );
            }

            // The title offset is added to the start point: a start of (100, 80) with an offset of
            // (5, -10) gives (105, 70).
            Arction.RenderingDefinitions.PointFloat ptStartPoint = new Arction.RenderingDefinitions.PointFloat( ptFirst.X + title.m_pointOffset.m_iX, ptFirst.Y + title.m_pointOffset.m_iY );
            Alignment alignText1 = Alignment.Center;
            Alignment alignText2 = Alignment.Center;



            // When user interaction is allowed, the position from the axis replaces the computed
            // point, so the offset is not applied.
            if (title.m_bAllowUserInteraction)
            {
                ptStartPoint = axis.GetSeriesTitlePosition(title);

            }


            BatchTextDrawItem tjob1 = new BatchTextDrawItem(title, title, title.m_strTitleText, ptStartPoint, title.m_font.m_fontWinforms, title.m_color, alignText1, alignText2, title.m_dAngle, ref title.m_rectOriginalText);
            // The highlight colour is applied only to this batch item; title.m_color itself is
            // left unchanged.
            if (view.m_mouseOverTitle.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                tjob1.m_color = CalculateTitleHighLightColor(title);
            }

            // Shadow items are added before the main item, so they are drawn beneath it.
            listBatchTextDraw.AddRange( title.m_shadow.AddTitleShadow( tjob1 ) );

            listBatchTextDraw.Add( tjob1 );

            // The returned point is used as the centre of the draw rectangle. With pt at (200,
            // 150) and a 60 x 20 text, the rectangle's left is 170 and its top is 140.
            PointFloat pt = Arction.Wpf.SemibindableCharting.LightningChartUltimate.UpdateTitleRectWithHittableRect( tjob1, TV );

            // Update title location with infor from batchtextjob.
            // This is so that mouse clicks can be detected.

            var batchRect = new System.Drawing.RectangleF( pt.X - title.m_rectOriginalText.Width / 2f, pt.Y - title.m_rectOriginalText.Height / 2f, title.m_rectOriginalText.Width, title.m_rectOriginalText.Height );
            title.m_rectDraw = new System.Drawing.Rectangle( (int)batchRect.Left, (int)batchRect.Top, (int)batchRect.Width, (int)batchRect.Height );

            // The hit area is updated only after m_rectDraw holds the new rectangle.
            title.UpdateHitArea();
            // The border and fill are rotated about the rectangle's centre (0.5, 0.5) by the title
            // angle.
            AddRectRotatedBorder( batchRect, new PointFloat( 0.5f, 0.5f ), title.m_fill, false, System.Drawing.RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false );

            // Draw the title of text
            view.m_listBatchTextDrawRadar.AddRange( listBatchTextDraw );
            // The same items are recorded in the view list above and also drawn right away here.
            m_rd.DrawRotatedStringBatch( listBatchTextDraw, false );

        }
        /// <summary>
        /// Renders one Smith chart frame. The render lock is decreased at the end even when a step
        /// throws, but not when m_viewSmith is null.
        /// </summary>
        private void DrawSmithChart()
        {

            // The renderer is initialised before the null check, so it runs even when there is no
            // Smith view.
            m_rd.InitializeXYDraw();

            if ( m_viewSmith == null )
            {
                return;
            }

            // A missing parent node or owner chart causes the view's render link to be refreshed
            // before it is used.
            if ( m_viewSmith.ParentNode == null || m_viewSmith.OwnerChart == null )
            {
                m_viewSmith.UpdateRenderLink( this );
            }

            // The drawing centre and diameter are updated first, because the grid, the series, the
            // titles and the infinity path are all placed from them.
            m_viewSmith.UpdateDrawingCenterPointAndDiameter();
            // Anti-aliasing is on for the frame only when the anti-alias level is above 1, and it
            // is switched off again after the try block.
            m_rd.EnableAntiAlias( m_renderOptions.m_uiAntiAliasLevel > 1 );
            if ( m_viewSmith.IsInfinityPathDirty() )
            {
                m_viewSmith.BuildInfinityPath();
            }

            try
            {
                // When CV is true, clipping is limited to the full view size starting at (0, 0).
                if ( CV )
                {
                    RectangleF clipRect = new RectangleF( 0, 0, m_viewSmith.ViewSize.X, m_viewSmith.ViewSize.Y );
                    m_rd.SetClipRect( clipRect );
                }

                DrawChartFillBG();

                // The series returned here are released by ReleaseInvalidatedSeries near the end
                // of the pass.
                var aSeriesInvalidated = m_viewSmith.MakePointLineSeriesDrawDataAsNecessary( XU, TV );


                m_rd.SetMargins( m_viewSmith.m_iMarginLeft, m_viewSmith.m_iMarginTop, m_viewSmith.m_iMarginRight, m_viewSmith.m_iMarginBottom );

                // Copies m_viewSmith.DiameterForScaling into UY.
                UpdateDiameterForScaling();

                // The indicator rectangle is saved here and written back after the event markers
                // are drawn, so any value set by the steps in between is overwritten by the one
                // from before.
                RectangleF depth3dGraphBoundsRectangle = m_viewSmith.GetIndicatorRectOuterNoScrollBars();

                DrawOppositeAxisTitle( m_viewSmith );

                // DrawGrid runs twice, once before the series with true and once after the labels
                // with false. It draws only in the pass that matches the axis'
                // GridVisibilityOrder, so the grid appears once, either behind or in front of the
                // series.
                DrawGrid( true );

                DrawSmithSeriesBackground();

                DrawSmithAxisLabels();

                DrawGrid( false );

                DrawLegendBox( m_viewSmith );

                DrawSmithAxisTitles();

                DrawSmithEventMarkers( );

                m_viewSmith.SetIndicatorRectOuterNoScrollBars( depth3dGraphBoundsRectangle );

                m_viewSmith.CalculateMinAndMaxFor4TargetsXY();

                DrawSpecialLabels();

                // The invalidated series are released and the invalidation is reset only when
                // every earlier step succeeds. If a step throws, both are skipped and the view
                // stays invalidated for the next pass.
                ReleaseInvalidatedSeries( aSeriesInvalidated );

                m_viewSmith.ResetInvalidation();

            }
            catch ( Exception error )
            {
                // Exceptions are reported as a warning message and are not rethrown, so the
                // cleanup after the try block still runs.
                UpdateMessage( MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, error.ToString(), error.StackTrace, false, error );
            }

            m_rd.EnableAntiAlias( false );
            m_viewSmith.DecreaseRenderLock();
        }
        /// <summary>
        /// Draws red lines at the client rectangle's edges and at its horizontal and vertical
        /// centres, then draws each DrawData in ViewSmith.m_topLayer. With a 400 x 300 view and
        /// margins of 10, the rectangle is (10, 10, 380, 280) and the centre lines sit at x 200 and
        /// y 150.
        /// </summary>
        private void DrawPanelRectangle()
        {
            System.Windows.Thickness margins = m_viewSmith.Margins;


            RectangleF clientRectangle = new RectangleF(
                (float)margins.Left,
                (float)margins.Top,
                (float)( m_viewSmith.ViewSize.X - margins.Right - margins.Left ),
                (float)( m_viewSmith.ViewSize.Y - margins.Bottom - margins.Top ) );

            float fCenterPos = clientRectangle.Width / 2 + clientRectangle.Left;
            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( fCenterPos, clientRectangle.Top ), new Arction.RenderingDefinitions.PointFloat( fCenterPos, clientRectangle.Bottom ), System.Drawing.Color.Red );

            float fCenterVert = clientRectangle.Height / 2 + clientRectangle.Top;
            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( clientRectangle.Left, fCenterVert ), new Arction.RenderingDefinitions.PointFloat( clientRectangle.Right, fCenterVert ), System.Drawing.Color.Red );

            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( clientRectangle.Left, clientRectangle.Top ), new Arction.RenderingDefinitions.PointFloat( clientRectangle.Left, clientRectangle.Bottom ), System.Drawing.Color.Red );


            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( clientRectangle.Left, clientRectangle.Top ), new Arction.RenderingDefinitions.PointFloat( clientRectangle.Right, clientRectangle.Top ), System.Drawing.Color.Red );

            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( clientRectangle.Left, clientRectangle.Bottom ), new Arction.RenderingDefinitions.PointFloat( clientRectangle.Right, clientRectangle.Bottom ), System.Drawing.Color.Red );

            DoDrawLine( new Arction.RenderingDefinitions.PointFloat( clientRectangle.Right, clientRectangle.Top ), new Arction.RenderingDefinitions.PointFloat( clientRectangle.Right, clientRectangle.Bottom ), System.Drawing.Color.Red );


            if ( ViewSmith.m_topLayer != null )
            {
                foreach ( DrawData draw in ViewSmith.m_topLayer )
                {
                    m_rd.DrawWithDrawData( draw );
                }
            }
        }
        /// <summary>
        /// Copies the view's DiameterForScaling into UY.
        /// </summary>
        private void UpdateDiameterForScaling()
        {
            UY = m_viewSmith.DiameterForScaling;
        }
        /// <summary>
        /// Draws the Smith grid layers in this order: resistance, reactance, outer circle,
        /// horizontal line, minor grid, angular grid, border and labels. When the axis is hidden,
        /// nothing is drawn and no draw data is rebuilt.
        /// </summary>
        private void DrawGrid( bool bBehindSeries )
        {
            AxisSmith axis = m_viewSmith.Axis;
            if ( !axis.m_bVisible )
            {
                return;
            }

            // A pass draws only when its flag matches the axis setting. With BehindSeries, the
            // call with true gives true == true and draws, while the call with false gives false
            // == true and returns.
            bool bDrawNow = bBehindSeries == ( axis.GridVisibilityOrder == GridVisibilityOrder.BehindSeries );
            // Dirty grid draw data is rebuilt even on the pass that does not draw, so it is ready
            // before either pass uses it.
            if ( axis.IsGridDrawDataDirty )
            {
                axis.CreateGridDrawData();
            }

            if ( !bDrawNow )
            {
                return;
            }

            m_rd.EnableAntiAlias( axis.m_bAntialiasing );
            if ( axis.m_listResistanceGridDrawData != null )
            {
                foreach ( object drawData in axis.m_listResistanceGridDrawData )
                {
                    m_rd.DrawWithDrawData( drawData );
                }
            }

            if ( axis.m_listReactanceGridDrawData != null )
            {
                foreach ( object drawData in axis.m_listReactanceGridDrawData )
                {
                    m_rd.DrawWithDrawData( drawData );
                }
            }

            // The outer circle and the horizontal line are drawn without a null check, unlike the
            // other layers.
            m_rd.DrawWithDrawData( axis.m_outerCircleDrawData );
            m_rd.DrawWithDrawData( axis.m_horizontalLineDrawData );

            if ( axis.m_minorGridDrawData != null )
            {
                m_rd.DrawWithDrawData( axis.m_minorGridDrawData );
            }

            // The angular grid is drawn only when its options exist and are visible and its draw
            // data has been built.
            if ( axis.m_gridOptionsAngular != null && axis.m_gridOptionsAngular.m_bVisible && axis.m_angularGridDrawData != null )
            {
                m_rd.DrawWithDrawData( axis.m_angularGridDrawData );
            }

            if ( axis.m_gridBorderDrawData != null )
            {
                m_rd.DrawWithDrawData( axis.m_gridBorderDrawData );
            }

            if ( axis.m_listGridLabels != null )
            {
                // The grid labels are drawn last, so they appear above the grid lines.
                m_rd.DrawRotatedStringBatch( axis.m_listGridLabels, false );
            }
        }
        /// <summary>
        /// Draws a line with given two endpoints
        /// </summary>
        /// <param name="pointStart">The coordinate of the first endpoint of the line</param>
        /// <param name="pointEnd">The coordinate of the second endpoint of the line</param>
        /// <param name="color">The color of the line</param>
        internal void DoDrawLine( Arction.RenderingDefinitions.PointFloat pointStart, Arction.RenderingDefinitions.PointFloat pointEnd, System.Drawing.Color color )
        {
            // The line's draw data is built, drawn and disposed on every call, so nothing is
            // cached between lines.
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[ 2 ]
            {
                pointStart, pointEnd
            };
            DrawData ddata = m_rd.MakeLineDrawData( points, false, 5, Arction.RenderingDefinitions.LinePattern.None, 1, Arction.RenderingDefinitions.LineAntialias.Normal, color.ToArgb(), LineJointMitering.ProjectedMaximumTieBreaker, false, false );
            m_rd.DrawWithDrawData( ddata );
            ddata.Dispose();
        }
        /// <summary>
        /// Draws the Smith axis title and units text, then the axis line and the maximum scale nib.
        /// When the axis is hidden, the axis mark text list is cleared and nothing is drawn. The
        /// title and units are placed by DrawSmithAxisTitle, and their draw rectangles, hit areas
        /// and draw angles are updated.
        /// </summary>
        private void DrawSmithAxisTitles()
        {
            Views.ViewSmith.ViewSmith view = m_viewSmith;

            AxisSmith axis = view.Axis;

            if ( axis == null )
            {
                return;
            }

            if ( !axis.Visible )
            {
                axis.m_listBatchTextDrawAxisMarks.Clear();
                return;
            }

            Arction.RenderingDefinitions.PointFloat ptCenter = view.DrawingCenter;

            double dEffDim = view.Diameter;

            // The angle offset is 0, so currentDrawAngle is 0 + 0 = 0 radians, and the angles
            // computed below equal each title's own m_dAngle.
            double dAngleOffset = 0;

            double dMinAngle = dAngleOffset;


            if ( axis.ParentNode == null || axis.OwnerChart == null )
            {
                axis.UpdateRenderLink( view );
            }

            // A single list is filled by reference for both the title and the units, and it is
            // drawn in one batch at the end when it has any items.
            List<BatchTextDrawItem> batchTextJobs = new List<BatchTextDrawItem>();

            double currentDrawAngle = dMinAngle + dAngleOffset;
            if ( axis.m_title != null )
            {
                if ( axis.m_title.m_bVisible )
                {


                    // The text size is measured once while it is Empty, and the cached value is
                    // used to centre the rectangle below.
                    if ( axis.m_title.m_rectOriginalText == System.Drawing.Rectangle.Empty )
                    {
                        axis.m_title.m_rectOriginalText = TV( axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms );
                    }


                    BatchTextDrawItem tjob1 = DrawSmithAxisTitle( view, axis, axis.m_title, ptCenter, dEffDim, currentDrawAngle, 0d, ref batchTextJobs );

                    view.m_listBatchTextDrawSmith.AddRange( batchTextJobs );




                    // The returned point is the rectangle's centre: the top-left is the point
                    // minus half the cached text size.
                    PointFloat pt = Arction.Wpf.SemibindableCharting.LightningChartUltimate.UpdateTitleRectWithHittableRect( tjob1, TV );

                    // Update title location with infor from batchtextjob.
                    // This is so that mouse clicks can be detected.

                    var batchRect = new System.Drawing.RectangleF( pt.X - axis.m_title.m_rectOriginalText.Width / 2f, pt.Y - axis.m_title.m_rectOriginalText.Height / 2f, axis.m_title.m_rectOriginalText.Width, axis.m_title.m_rectOriginalText.Height );
                    axis.m_title.m_rectDraw = new System.Drawing.Rectangle( (int)batchRect.Left, (int)batchRect.Top, (int)batchRect.Width, (int)batchRect.Height );


                    // The hit area is refreshed right after m_rectDraw is updated, so mouse
                    // handling uses this frame's position.
                    axis.m_title.UpdateHitArea();

                    // The draw angle is the title angle plus currentDrawAngle converted to
                    // degrees. It is stored in m_dDrawAngle after the rotated border is drawn.
                    double dTitleAngle = axis.m_title.m_dAngle;
                    dTitleAngle += MathRoutines.RadiansAsDegrees( currentDrawAngle );

                    AddRectRotatedBorder( batchRect, new PointFloat( 0.5f, 0.5f ), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, dTitleAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false );

                    axis.m_title.m_dDrawAngle = dTitleAngle;
                }
            }

            if ( axis.m_units != null )
            {
                if ( axis.m_units.m_bVisible )
                {

                    if ( axis.m_units.m_rectOriginalText == System.Drawing.Rectangle.Empty )
                    {
                        axis.m_units.m_rectOriginalText = TV( axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms );
                    }



                    BatchTextDrawItem tjob1 = DrawSmithAxisTitle( view, axis, axis.m_units, ptCenter, dEffDim, currentDrawAngle, 0d, ref batchTextJobs );

                    view.m_listBatchTextDrawSmith.AddRange( batchTextJobs );




                    PointFloat pt = Arction.Wpf.SemibindableCharting.LightningChartUltimate.UpdateTitleRectWithHittableRect( tjob1, TV );

                    // Update title location with infor from batchtextjob.
                    // This is so that mouse clicks can be detected.

                    var batchRect = new System.Drawing.RectangleF( pt.X - axis.m_units.m_rectOriginalText.Width / 2f, pt.Y - axis.m_units.m_rectOriginalText.Height / 2f, axis.m_units.m_rectOriginalText.Width, axis.m_units.m_rectOriginalText.Height );
                    axis.m_units.m_rectDraw = new System.Drawing.Rectangle( (int)batchRect.Left, (int)batchRect.Top, (int)batchRect.Width, (int)batchRect.Height );


                    axis.m_units.UpdateHitArea();

                    // The units use the same angle rule as the title, their own m_dAngle plus
                    // currentDrawAngle in degrees, and the result is stored in m_dDrawAngle.
                    double dNewAngle = axis.m_units.m_dAngle + MathRoutines.RadiansAsDegrees( currentDrawAngle );

                    AddRectRotatedBorder( batchRect, new PointFloat( 0.5f, 0.5f ), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, dNewAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false );

                    axis.m_units.m_dDrawAngle = dNewAngle;
                }
            }


            // The tick list is built here only when it is flagged as needed, before the axis line
            // is drawn.
            if ( axis.NeedCreateTickList )
            {
                axis.CreateTickList();
            }


            m_rd.EnableAntiAlias( axis.m_bAntialiasing );
            // The axis path draw data is drawn only when it exists. The rotated axis line
            // rectangle in the block below is drawn whenever the diameter axis line is visible.
            if ( axis.m_bDiamAxisLineVisible )
            {
                if ( axis.m_axisPathDrawData != null )
                    m_rd.DrawWithDrawData( axis.m_axisPathDrawData );

                {
                    // axis line

                    Arction.RenderingDefinitions.PointFloat pointCenter = new Arction.RenderingDefinitions.PointFloat( 0.5f, 0.5f );

                    Arction.RenderingDefinitions.PointFloat pointLocation = new Arction.RenderingDefinitions.PointFloat( axis.m_rectAxisLine.X, axis.m_rectAxisLine.Y);
                    SizeFloat sizeRectangle = new SizeFloat( axis.m_rectAxisLine.Width, axis.m_rectAxisLine.Height );
                    System.Drawing.Color colorFill = axis.m_axisColor;
                    // The highlight branch applies when mouse interaction and highlighting are on
                    // and the mouse is over the axis. Simple blends the axis colour 50% toward
                    // white, and Blink increments IS and blends 50% toward UR. Any other highlight
                    // mode keeps the plain axis colour. Without a highlight, the colour is blended
                    // 50% toward black.
                    if ( axis.m_bMouseInteraction && axis.m_mouseHighlight != MouseOverHighlight.None
                        && ( axis.m_mouseInGraphArea == AxisRoundBase.MouseInGraphAreaState.InGraphAxis ||
                         ( axis.m_mouseOverState == AxisRoundBase.MouseOverState.InGraphAxis && axis.m_mouseInGraphArea == AxisRoundBase.MouseInGraphAreaState.None && axis.m_bAllowMouseScaling ) )
                         )
                    {
                        if ( axis.m_mouseHighlight == MouseOverHighlight.Simple )
                        {
                            colorFill = ExtensionsClass.CalculateGradient( axis.m_axisColor, System.Drawing.Color.White, 50 );
                        }
                        else if ( axis.m_mouseHighlight == MouseOverHighlight.Blink )
                        {
                            IS++;
                            colorFill = ExtensionsClass.CalculateGradient( axis.m_axisColor, UR, 50 );
                        }
                    }
                    else
                    {
                        colorFill = ExtensionsClass.CalculateGradient( axis.m_axisColor, System.Drawing.Color.Black, 50 );
                    }
                    m_rd.DrawRotatedRectBordered(
                        pointCenter,
                        pointLocation, // draw location in pixels
                        sizeRectangle,
                        colorFill,
                        colorFill,
                        Direction.Vertical,
                        axis.AmplitudeAxisRenderedAngle,
                        BorderType.Outer,
                        0,
                        axis.m_axisColor,
                        axis.m_axisColor
                    );


                    // The maximum scale nib is drawn only when mouse scaling is allowed. It is
                    // blended 50% toward white while the mouse is over the maximum marker, and 50%
                    // toward black otherwise.
                    if ( axis.m_bAllowMouseScaling )
                    {
                        // maximum
                        pointLocation = new Arction.RenderingDefinitions.PointFloat( axis.m_rectScaleNibMax.Left, axis.m_rectScaleNibMax.Top );
                        pointCenter = new Arction.RenderingDefinitions.PointFloat( 0.5f, 0.5f );
                        sizeRectangle = new SizeFloat( axis.m_rectScaleNibMin.Size.Width, axis.m_rectScaleNibMin.Size.Height );
                        if ( axis.m_bMouseInteraction )
                        {
                            if ( axis.m_mouseInGraphArea == AxisRoundBase.MouseInGraphAreaState.InGraphMaximumScaleMarker ||
                                ( axis.m_mouseOverState == AxisRoundBase.MouseOverState.InGraphMaximumScaleMarker && axis.m_mouseInGraphArea == AxisRoundBase.MouseInGraphAreaState.None ) )
                            {
                                colorFill = ExtensionsClass.CalculateGradient( axis.m_scaleNib.m_color, System.Drawing.Color.White, 50 );
                            }
                            else
                            {
                                colorFill = ExtensionsClass.CalculateGradient( axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50 );
                            }
                        }
                        else
                        {
                            colorFill = ExtensionsClass.CalculateGradient( axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50 );
                        }
                        sizeRectangle = new SizeFloat( axis.m_rectScaleNibMax.Size.Width, axis.m_rectScaleNibMax.Size.Height );
                        m_rd.DrawRotatedRectBordered(
                            pointCenter,
                            pointLocation, // draw location in pixels
                            sizeRectangle,
                            colorFill,
                            colorFill,
                            Direction.Vertical,
                            axis.m_dAngleScaleNib,
                            BorderType.Outer,
                            1,
                            axis.m_scaleNib.m_color,
                            axis.m_scaleNib.m_color
                        );


                    }
                }
            }

            // The collected title and units text is drawn in one batch, and only when there is at
            // least one item.
            if ( 0 < batchTextJobs.Count )
            {
                m_rd.DrawRotatedStringBatch( batchTextJobs, false );
            }

        }
        /// <summary>
        /// Draws the background and line draw data of each visible Smith series that belongs to the
        /// view's axis, and each series' title. A highlighted series gets a temporary blended line
        /// colour, which is restored once its draw data is built. When ClipInsideGraph is set, a
        /// stencil limits drawing to the graph's path. The loop still runs when the axis is hidden.
        /// </summary>
        private void DrawSmithSeriesBackground()
        {
            // Any SeriesBaseRound under the mouse-over title sets focusSeries. It is used only as
            // a non-null flag that forces every series path to be rebuilt.
            SeriesBaseRound focusSeries = null;
            if ( m_viewSmith.m_mouseOverTitle.Item is SeriesBaseRound )
            {
                focusSeries = (SeriesBaseRound)m_viewSmith.m_mouseOverTitle.Item;
            }

            AxisSmith axis = m_viewSmith.Axis;

            if ( !axis.Visible )
            {
                axis.m_listBatchTextDrawAxisMarks.Clear();
            }



            foreach ( SeriesBaseSmith series in m_viewSmith.m_listSmithLineSeries )
            {
                if ( series.m_bVisible && series.ParentAxis == axis )
                {
                    if ( series.ParentNode == null || series.OwnerChart == null )
                    {
                        series.UpdateRenderLink( m_viewSmith );
                    }

                    #region Init focus series

                    bool bFocusSeries = false;
                    // Violet is read back only when bFocusSeries is true, and by then it has been
                    // replaced with the series' own colour.
                    System.Drawing.Color colorFoucusOrgSeries = System.Drawing.Color.Violet;

                    if ( series.IsHighlighted() )
                    {
                        bFocusSeries = true;

                        colorFoucusOrgSeries = series.m_lineStyle.m_color;

                        System.Drawing.Color colorNext;
                        if ( series.m_mouseHighlight == MouseOverHighlight.Blink )
                        {
                            IS++;
                            series.m_bMouseOverBlinkActive = true;
                            colorNext = UR;
                        }
                        else
                        {
                            series.m_bMouseOverBlinkActive = true;
                            colorNext = DefaultColors.HighlightColor;
                        }

                        // The line colour is a 50% blend of the original colour and either UR or
                        // DefaultColors.HighlightColor. It is written into the line style so the
                        // path built below uses it, and it is put back after drawing.
                        series.m_lineStyle.m_color = ExtensionsClass.CalculateGradient( colorFoucusOrgSeries, colorNext, 50 );


                    }
                    else
                    {
                        series.m_bMouseOverBlinkActive = false;
                    }
                    #endregion


                    // The path is rebuilt when the series is dirty, when any series title is under
                    // the mouse, or when this series is highlighted.
                    if ( series.m_DirtySeries || focusSeries != null || bFocusSeries )
                    {
                        series.PrepareDrawingPathForSmith( 0 );
                    }




                    // The stencil is cleared and filled from the view's circular or square drawing
                    // path, so the series drawing stays inside the graph. It is disabled again
                    // after the title is drawn.
                    if ( series.ClipInsideGraph )
                    {
                        DrawData clipDraw = ViewSmith.CircularOrSquareDrawingPathDrawData();
                        m_rd.ClearStencil( SU, 0 );
                        m_rd.DrawDataAsStencil( clipDraw ); // update stencil buffer
                    }

                    m_rd.EnableAntiAlias( series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal );



                    if ( series.m_chartBGDrawData != null )
                    {
                        m_rd.DrawWithDrawData(series.m_chartBGDrawData);
                    }


                    // line
                    if ( series.m_seriesBackgroundLineDrawData != null )
                    {
                        m_rd.DrawWithDrawData(series.m_seriesBackgroundLineDrawData);
                    }


                    m_rd.EnableAntiAlias( false );



                    // The series title is drawn while the stencil is still active, and its render
                    // link is refreshed first when it has no parent or owner.
                    if ( series.m_title.m_bVisible )
                    {
                        if ( series.m_title.ParentNode == null || series.m_title.OwnerChart == null )
                        {
                            series.m_title.UpdateRenderLink( series );
                        }

                        DrawRoundAxisDiamTitle( axis, series );
                    }


                    if ( bFocusSeries )
                    {
                        series.m_lineStyle.m_color = colorFoucusOrgSeries;
                    }

                    if ( series.ClipInsideGraph )
                    {
                        m_rd.DisableStencil();
                    }

                    // A highlighted series stays dirty, so its path is rebuilt on the next pass as
                    // well. After the highlight ends, that one rebuild uses the restored colour,
                    // and then the flag becomes false.
                    series.m_DirtySeries = bFocusSeries;
                }
            }
        }
        /// <summary>
        /// Draws the axis mark text and then the axis value text, each only when its list exists.
        /// </summary>
        private void DrawSmithAxisLabels()
        {
            AxisSmith axis = m_viewSmith.Axis;

            if ( axis.m_listBatchTextDrawAxisMarks != null )
            {
                m_rd.DrawRotatedStringBatch( axis.m_listBatchTextDrawAxisMarks, false );
            }

            if ( axis.m_listBatchTextDrawAxisValues != null )
            {
                m_rd.DrawRotatedStringBatch( axis.m_listBatchTextDrawAxisValues, false );
            }
        }
        /// <summary>
        /// Draws event markers on Smith chart
        /// </summary>
        private void DrawSmithEventMarkers()
        {


            List<BatchTextDrawItem> listBatchTextEventMarker = new List<BatchTextDrawItem>();
            PointFloat pointRotationCenter = new PointFloat( 0.5f, 0.5f );


            // Marker positions are refreshed from the series only when they are flagged dirty,
            // before any marker is drawn.
            if ( m_viewSmith.EventMarkerPositionsDirty )
            {
                m_viewSmith.UpdateMarkerPointsFromSeries();
            }

            // Each marker's render link is refreshed when needed, even for hidden markers. Visible
            // markers add their text to a per-marker list, which is collected and drawn in a
            // single batch at the end.
            foreach ( RoundEventMarkerBase marker in m_viewSmith.m_listEventMarkers )
            {
                if ( marker.ParentNode == null || marker.OwnerChart == null )
                {
                    marker.UpdateRenderLink( m_viewSmith );
                }

                if ( marker.m_bVisible ) // if marker visibility is true
                {
                    List<BatchTextDrawItem> listBatchTextDraw = new List<BatchTextDrawItem>();
                    DrawSmithSingleEventMarker( marker as SmithEventMarker, listBatchTextDraw, pointRotationCenter ); // draw single marker
                    listBatchTextEventMarker.AddRange( listBatchTextDraw );
                }
            }

            if ( listBatchTextEventMarker.Count > 0 )
            {
                m_rd.DrawRotatedStringBatch( listBatchTextEventMarker, false );
            }
        } 
        #endregion
    }
}
