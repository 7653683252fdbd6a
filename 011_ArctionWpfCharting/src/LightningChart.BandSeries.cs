/*
 * Positions and draws the title of a band series, and supplies z-index comparers and an
 * orientation-based dispatcher for band drawing. The title method first picks a reference
 * rectangle: the widest zoned rectangle for X-bound bands, or the value range for Y-bound bands,
 * optionally narrowed to the graph margins or a stack segment. It then derives an anchor point
 * from the horizontal and vertical alignments and adds the user offset. Next it measures and
 * caches the text size and stores the resulting title rectangles on the title. Finally it either
 * hands the title to the view's auto label locator, or draws shadows, fill and text at once under
 * a temporary clip rectangle, which is restored afterwards.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Microsoft.Win32.SafeHandles;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;
using wpf = System.Windows;
using gdi = System.Drawing;
using System.Windows.Media;
using wpfcontrols = System.Windows.Controls;
namespace Arction.Wpf.Charting
{
    /// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// A zero iHELPS_POSITION reads m_listZonedRects and any other value reads
        /// m_listZonedReversedRects. rectSeriesRange bounds the clip horizontally for X-bound
        /// bands.
        /// </summary>
        private void DrawBandSeriesTitle(Arction.Wpf.Charting.SeriesXY.Band band, int iHELPS_POSITION, RectangleRD rectSeriesRange)
        {
            Arction.Wpf.Charting.Titles.SeriesTitle title = band.m_title;
            // Auto placement needs both the title's own flag and the view-level locator flag;
            // below, a title with a shadow is still drawn directly.
            bool bAutoLabel =  title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
            int titleX = 0, titleY = 0;
            AlignmentHorizontal titleHorizAlign = AlignmentHorizontal.Right;
            AlignmentVertical titleVertAlign = AlignmentVertical.Top;
            Alignment alignment = titleHorizAlign.ToAlignment();
            Alignment vAlignment = titleVertAlign.ToAlignment();
 
            PointFloat vpt;
            RectangleRD drawRange = RectangleRD.Empty;
            AxisY axisY = band.m_axisY;
            // yBottom = -1 marks the segment bounds as not yet read. When filled, the second value
            // is a height, not a bottom coordinate, as the margin fallback shows.
            float yTop = 0, yBottom = -1;
 
            // Only an Outer title border adds to the inset. For example, a band border of 1 and an
            // outer title border of 2 give 3; any other border style gives 1.
            double borderWidth = band.m_dBorderWidth + ((title.m_border.m_style == BorderType.Outer) ? title.m_border.m_dWidth : 0);
     
            if (band.m_bLimitYToStackSegment)
            {
                // Without an axis reference, the axis is resolved by index. An index outside the
                // list leaves axisY null, and the view margins are used instead.
                if (axisY == null)
                {
                    int yAxesCount = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.Count : 0;
                    if (band.m_iAssignYAxisIndex >= 0 && band.m_iAssignYAxisIndex < yAxesCount)	
                        axisY = m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
                }

                if (axisY != null)
                    axisY.GetGraphSegmentTopAndHeight(out yTop, out yBottom);
                else
                {
                    yTop = m_viewXY.m_iMarginTop;
                    yBottom = m_iChartHeight - yTop - m_viewXY.m_iMarginBottom;
                }					
            }

			// For X-bound bands the widest zoned rectangle wins. Because the comparison is strict,
			// the first of equal widths is kept, and an empty list leaves drawRange Empty.
			if (band.m_enumBinding == AxisBinding.XAxis)
			{
				if (iHELPS_POSITION == 0)
				{
					foreach( RectangleRD rectZoned in band.m_listZonedRects )
					{
						if( drawRange.Width < rectZoned.Width ){
							drawRange = rectZoned;
						}
					}
				}
				else
				{
					foreach( RectangleRD rectZoned in band.m_listZonedReversedRects )
					{
						if( drawRange.Width < rectZoned.Width ){
							drawRange = rectZoned;
						}
					}
				}
			}
			else
			{		
				drawRange = band.m_rectValueRange;
				
                if (band.m_title.m_bLimitInsideGraphMargins )
                {
					// Limits the range to the full chart width, between the drawing top and the
					// bottom margin.
					drawRange.Intersect( new RectangleRD( 0, m_iChartDrawingPosY, m_iChartWidth, m_iChartHeight - m_iMarginBottom - m_iChartDrawingPosY ) );
				}

                if (band.m_bLimitYToStackSegment)
                {
                    // Reads the axis again only while yBottom still holds the -1 marker. The
                    // intersection treats yBottom as a height.
                    if (yBottom == -1 && axisY != null)
                        axisY.GetGraphSegmentTopAndHeight(out yTop, out yBottom);
                    drawRange.Intersect(new RectangleRD(0, yTop, m_iChartWidth, yBottom) );
				}
			}	

			{ 
			
				switch (title.m_enumHorizAlign)
				{
					// Left alignment anchors at the band's left edge, inset by the border. Without
					// limits, an X-bound band uses the screen position of its smaller value, or of
					// its larger value when the axis is reversed, because that value then lies on
					// the left.
					case AlignmentHorizontal.Left:
					{ //Allow the use of the full limit			
                        if (band.m_title.m_bLimitInsideGraphMargins || band.m_enumBinding == AxisBinding.YAxis)
						{
							titleX = MathRoutines.RoundToInt(drawRange.X + borderWidth);
                        }
						else
						{
                            if (band.m_axisX.m_bReversed)                            
                                titleX = MathRoutines.RoundToInt(band.m_axisX.GetScreenPositionNotRounded(Math.Max(band.m_dValueBegin, band.m_dValueEnd), band.m_axisX.GetBoundsRect()) + borderWidth);
                            else 
                                titleX = MathRoutines.RoundToInt(band.m_axisX.GetScreenPositionNotRounded(Math.Min(band.m_dValueBegin, band.m_dValueEnd), band.m_axisX.GetBoundsRect()) + borderWidth);
						}

						// A one-pixel nudge inward. For example, drawRange.X 100 and border 3 give
						// 103, then 104.
						titleX++;
						alignment = Alignment.Far;
						break;
					}

					case AlignmentHorizontal.Center:
					{
						// Example: X 100 and width 50 give an anchor at 125.
						titleX = MathRoutines.RoundToInt(drawRange.X + drawRange.Width/2.0f);
						alignment = Alignment.Center;
						break;
					}

					case AlignmentHorizontal.Right:
					{
						if (band.m_title.m_bLimitInsideGraphMargins ||  band.m_enumBinding == AxisBinding.YAxis)
						{ //allow the use of the full limit
							// Example: X 100, width 50 and border 3 give RoundToInt(147) - 1 =
							// 146.
							titleX = MathRoutines.RoundToInt(drawRange.X + drawRange.Width - borderWidth)-1;
						}
						else
						{
                            if (band.m_axisX.m_bReversed)
                                titleX = MathRoutines.RoundToInt(band.m_axisX.GetScreenPositionNotRounded(Math.Min(band.m_dValueBegin, band.m_dValueEnd), band.m_axisX.GetBoundsRect()) + 0.5 - borderWidth);
                            else
                                titleX = MathRoutines.RoundToInt(band.m_axisX.GetScreenPositionNotRounded(Math.Max(band.m_dValueBegin,band.m_dValueEnd), band.m_axisX.GetBoundsRect()) + 0.5 - borderWidth);
						}
					  
						alignment = Alignment.Near;

						break;
					}
				}

                switch (title.m_enumVertAlign)
                {

                    case AlignmentVertical.Top:
                        {
                            // bottomY is the top edge of drawRange inset by the border. A
                            // stack-segment title starts at yTop plus border but is pushed down to
                            // bottomY if it would sit above it: yTop 20, border 3 and drawRange.Y
                            // 40 give 43.
                            vAlignment = Alignment.Far;
                            int bottomY = MathRoutines.RoundToInt(drawRange.Y + borderWidth);
                            if (band.m_bLimitYToStackSegment)
                            {
                                titleY = MathRoutines.RoundToInt(yTop + borderWidth);
                                if (titleY < bottomY)
                                    titleY = bottomY;
                            }
                            else if (band.m_enumBinding == AxisBinding.YAxis)
                            {
                                // A Y-bound band anchors at its upper value: the larger value
                                // normally, the smaller value on a reversed axis.
                                if (band.m_axisY.m_bReversed)
                                    titleY = MathRoutines.RoundToInt(band.m_axisY.GetScreenPositionNotRounded(Math.Min(band.m_dValueBegin, band.m_dValueEnd)) + 0.5 + borderWidth);
                                else
                                    titleY = MathRoutines.RoundToInt(band.m_axisY.GetScreenPositionNotRounded(Math.Max(band.m_dValueBegin, band.m_dValueEnd)) + 0.5 + borderWidth);
                                
                                // Clamps into the range from drawing top plus border to chart
                                // height minus bottom margin minus border.
                                if (band.m_title.m_bLimitInsideGraphMargins)
                                {
                                    if (titleY < m_iChartDrawingPosY + borderWidth)
                                        titleY = MathRoutines.RoundToInt(m_iChartDrawingPosY + borderWidth);
                                    if (m_iChartHeight - m_iMarginBottom - borderWidth < titleY)
                                        titleY = MathRoutines.RoundToInt(m_iChartHeight - m_iMarginBottom - borderWidth);
                                }
                            }
                            else
                                titleY = bottomY;
                            // Moves one pixel down, away from the edge.
                            titleY++;
                            break;
                    }

                    case AlignmentVertical.Center:
                    {
                        vAlignment = Alignment.Center;
                        // yBottom is a height here, so yTop + yBottom / 2 is the segment middle,
                        // truncated by the cast: top 20 and height 100 give 70.
                        if (band.m_bLimitYToStackSegment)
                            titleY = (int)( yTop + yBottom / 2.0f);
                        else	
                        	titleY = MathRoutines.RoundToInt(drawRange.Y + drawRange.Height/2f);                        
						break;
					}

					case AlignmentVertical.Bottom:
                    {
                        vAlignment = Alignment.Near;
                        // topY is drawRange's bottom edge inset by the border. A stack-segment
                        // title uses the segment bottom but never goes below topY: top 20, height
                        // 100 and border 3 give 117, while a range bottom at 110 makes it 107.
                        int topY = MathRoutines.RoundToInt(drawRange.Y + drawRange.Height - borderWidth);
                        if (band.m_bLimitYToStackSegment)
                        {
                            titleY = MathRoutines.RoundToInt(yTop + yBottom - borderWidth);
                            if (topY < titleY)
                                titleY = topY;
                        }
                        else if (band.m_enumBinding == AxisBinding.YAxis) {

                            if (band.m_axisY.m_bReversed)
                                titleY = MathRoutines.RoundToInt(band.m_axisY.GetScreenPositionNotRounded(Math.Max(band.m_dValueBegin, band.m_dValueEnd)) + 0.5 - borderWidth);
                            else
                                titleY = MathRoutines.RoundToInt(band.m_axisY.GetScreenPositionNotRounded(Math.Min(band.m_dValueBegin, band.m_dValueEnd)) + 0.5 - borderWidth);

                            // Unlike the Top case, this clamp does not inset by the border width.
                            if (band.m_title.m_bLimitInsideGraphMargins)
                            {
                                if (titleY < m_iChartDrawingPosY)
                                    titleY = m_iChartDrawingPosY;
                                if (m_iChartHeight - m_iMarginBottom < titleY)
                                    titleY = m_iChartHeight - m_iMarginBottom;
                            }
                        }
                        else
                            titleY = topY;
                        // Moves one pixel up, away from the bottom edge.
                        titleY--;
                        break;
                    }
                }

                //Apply offset
                titleX += title.m_offset.m_iX;
                // The offset is added after all clamping, so it can move the title outside those
                // limits.
                titleY += title.m_offset.m_iY;

		        vpt = new PointFloat(titleX, titleY);
				
                SharedFont font = title.FontResource;
                
                // The measured size is cached on the title and reused while it is not Empty. It is
                // also passed by ref into the batch item.
                if( title._textRectangle == RectangleRD.Empty ){
                	title._textRectangle = m_fnMeasureStringHandler( title.m_strTitleText, font );
                }

                if (title._bHasShadow)
                {
                    // The shadow path replaces the anchor point and may change both alignments
                    // through the ref arguments.
                    PointFloat ptI = ApplyTitleShadowOffsetBand(title, ref vAlignment, ref alignment);
                    vpt.X = ptI.X;
                    vpt.Y = ptI.Y;
                }

                List<BatchTextDrawItem> textBatch = new List<BatchTextDrawItem>();
                BatchTextDrawItem bTextItem = new BatchTextDrawItem(band, title, title.m_strTitleText, vpt, font, title.m_colorText, alignment, vAlignment, title.m_dAngle, ref title._textRectangle);

                // The highlight color applies only when this title is the view's highlighted
                // object and its highlight mode is not None.
                if ( ReferenceEquals(title, m_viewXY.m_axisSharedXYView.m_highlightedObject) && title.m_mouseHighlight != MouseOverHighlight.None)
                {
                    bTextItem.m_color = GetEffectiveMouseHighlightColor(title);
                }

                // The adjusted point accounts for rotation; draw_range centers the cached text
                // size on it.
                PointFloat vAdjPoint = TextStringMeasureRotateBatchPoint(bTextItem, m_fnMeasureStringHandler);

                RectangleRD draw_range = new RectangleRD(vAdjPoint.X -  title._textRectangle.Width/2.0f, vAdjPoint.Y - title._textRectangle.Height/2.0f, title._textRectangle.Width, title._textRectangle.Height);
                // Coordinates are truncated to whole pixels; the relative title rectangle receives
                // the same value.
                title._titleRectangleAbsolute = new RectangleRD((int)draw_range.Location.X, (int)draw_range.Location.Y, (int)draw_range.Size.Width, (int)draw_range.Size.Height);
                title._titleRectangle = title._titleRectangleAbsolute;
                
                // The locator takes over drawing of auto-placed titles. All other titles are drawn
                // here and registered as obstacles the locator must avoid.
                if (bAutoLabel && !(title._bHasShadow))
                {                    
                    m_viewXY.m_autoLabelLocator.Add(new AxisBandTitleLocator(bTextItem));
                }
                else
                {
                    m_viewXY.m_autoLabelLocator.AddAsObstacle(title);

                    // Shadow copies are added before the main item, so they are drawn beneath the
                    // text.
                    textBatch.AddRange(title.m_shadow.ApplyPropertiesAndReturnArray(bTextItem));
                    textBatch.Add(bTextItem);

                    // The fill and border are drawn before the text batch so the text lies on top.
                    SeriesAreaFill(draw_range, new PointFloat(0.5F, 0.5f), title.m_fill, title.m_bLimitInsideGraphMargins, m_viewXY.m_recLastBoundsRect, title.m_dAngle, title.m_border.m_style, (float)title.m_border.m_dWidth, title.m_border.ActualRoundShape, title.m_border.m_colorStroke, false);

                    // The current clip is saved and restored after drawing.
                    RectangleRD clip_rect = m_rd.GetClipRect();
                    if (title.m_bLimitInsideGraphMargins)
                    {
                        RectangleRD new_clip = m_viewXY.m_recGraphClipRect;
                        // With margin limits, a Y-bound title uses the graph clip; an X-bound
                        // title also narrows it horizontally to the series range. Without limits,
                        // an X-bound title is clipped only horizontally over the full chart
                        // height, and a Y-bound title gets an Empty clip.
                        if (band.m_enumBinding == AxisBinding.YAxis)
                            m_rd.SetClipRect(new_clip);
                        else
                            m_rd.SetClipRect(new RectangleRD(rectSeriesRange.X, new_clip.Y, rectSeriesRange.Width, new_clip.Height));
                    }
                    else
                    {
                        if (band.m_enumBinding == AxisBinding.XAxis)
                            m_rd.SetClipRect(new RectangleRD(rectSeriesRange.X, 0, rectSeriesRange.Width, m_iChartHeight));
                        else
                            m_rd.SetClipRect(RectangleRD.Empty);
                    }

                    m_rd.DrawRotatedStringBatch(textBatch, false);
                    // Drawn items are also kept in the view's list of batch-drawn series titles.
                    m_viewXY.m_viewBatchDrawnTextSeriesTitles.AddRange(textBatch);                    
                    m_rd.SetClipRect(clip_rect);

                    // Only this local list is cleared; the view's list still holds the items.
                    textBatch.Clear();
                }                
			}
        }
                
        /// <summary>
        /// Sorts ascending by m_iZIndex with the Comparison&lt;T&gt; contract. Equal indices return
        /// 0, and because List.Sort is not stable, such items may change order.
        /// </summary>
        private static int CompareSeriesRegionZOnly(ZIndexer seriesRegionQ, ZIndexer seriesRegionR)
        {
			if (seriesRegionQ.m_iZIndex < seriesRegionR.m_iZIndex)
				return -1;
			else if (seriesRegionQ.m_iZIndex == seriesRegionR.m_iZIndex)
				return 0;
			return 1;
		}
		
        /// <summary>
        /// Same contract, in descending order, so higher z-indices come first.
        /// </summary>
        private static int CompareSeriesRegionZOnlyDescending(ZIndexer seriesRegionQ, ZIndexer seriesRegionR)
        {
			if (seriesRegionQ.m_iZIndex > seriesRegionR.m_iZIndex)
				return -1;
			else if (seriesRegionQ.m_iZIndex == seriesRegionR.m_iZIndex)
				return 0;
			return 1;
		}
        
        
        /// <summary>
        /// Returns early when the view has no bar series and otherwise branches on bar orientation;
        /// an orientation other than the two checked draws nothing. The optional comparer is passed
        /// on unchanged.
        /// </summary>
        private void DrawBand(Arction.Wpf.Charting.Axes.AxisX axisX, RectangleRD rectSeriesRange, bool bLimitYToStackSegment, BarSeriesComparer comparer = null)
        {
            if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
                return;

            if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Horizontal)
            {
                DrawBandHorizontal(axisX, rectSeriesRange, bLimitYToStackSegment, comparer);
            }
            else if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
            {
                DrawBandVertical(axisX, rectSeriesRange, bLimitYToStackSegment, comparer);
            }                
        }      

      
        
    }
}
