/*
 * Draws series titles and X-axis content for the XY view. NKC walks every Y axis and its visible
 * series and works out a pixel anchor for each series title from the title's alignment, the view
 * margins, the axis segment and the title's border and offset. It then either draws the title's
 * frame and queues its label into one of two buffers, or hands a substitute descriptor to the
 * view's auto label locator. OKC renders each of the LQ X axes through JLC and flushes its buffer.
 * A sweeping axis is split into a past-values pass and a new-values pass, each in its own
 * rectangle.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate.Utils;
using Arction.LightningChartUltimate.ImageImport;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{	
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Working locals live outside both loops, so horizAlign, vertAlign, pixelPos and
		/// vBufferToAddInto keep the previous series' values whenever a branch below does not
		/// assign them.
		/// </summary>
		void NKC()
		{
			float fChartDrawAreaTopY = 0;
			float fChartDrawAreaHeight = 0;
			Alignment horizAlign = Alignment.Center;
			Alignment vertAlign = Alignment.Center;
			PointFloat pixelPos = new PointFloat();
			PointFloat destPoint = new PointFloat();
			// Titles are split into two buffers. Those with m_bLimitInsideGraphMargins go to
			// vInsideBuffer, which is flushed separately at the end with m_viewXY.YOB passed to
			// ER.NB. All others go to vBuffer.
			List<A.GH> vBuffer = new List<A.GH>();
			List<A.GH> vInsideBuffer = new List<A.GH>();
			List<A.GH> vBufferToAddInto = vBuffer;
			IList<SeriesXY.SeriesBaseXY> listYAxisSeries = null;
			foreach(Axes.AxisY axisY in m_viewXY.m_listYAxes)
			{
				listYAxisSeries = m_viewXY.GetSeriesOfAxisY(axisY);
				// The top and height of this axis's graph segment anchor vertical placement for
				// every series bound to this axis.
				axisY.GetGraphSegmentTopAndHeight(out fChartDrawAreaTopY, out fChartDrawAreaHeight);
				foreach(SeriesXY.SeriesBaseXY yAxisSeries in listYAxisSeries)
				{
					Titles.BorderedFilledTitle titleToDraw = null;
					bool bOnAutoPlacement = true;
					bool bToBeAutoPlaced = false;
					// Hidden series get no title and are not reported to the locator.
					if(yAxisSeries.m_bVisible == false) continue;
					bool usingLocator = false;
					// These four series kinds share the same title layout, driven by margins and
					// alignment. Polygon, ConstantLine and Band are handled in later branches.
					if(yAxisSeries is PointLineSeriesBase || yAxisSeries is BarSeries || yAxisSeries is StockSeries || yAxisSeries is IntensitySeriesBase)
					{
						Titles.SeriesTitle seriesTitle = null;						
						if(yAxisSeries is PointLineSeriesBase) seriesTitle = (yAxisSeries as PointLineSeriesBase).m_title;
						else if(yAxisSeries is BarSeries) seriesTitle = (yAxisSeries as BarSeries).m_title;
						else if(yAxisSeries is StockSeries) seriesTitle = (yAxisSeries as StockSeries).m_title;
						else if(yAxisSeries is IntensitySeriesBase) seriesTitle = (yAxisSeries as IntensitySeriesBase).m_title;
						// The buffer is chosen before the visibility check, but an invisible title
						// skips the series through continue, so the choice has no effect for it.
						if(seriesTitle.m_bLimitInsideGraphMargins) vBufferToAddInto = vInsideBuffer;
						else vBufferToAddInto = vBuffer;
						if(!seriesTitle.m_bVisible) continue;
						
						titleToDraw = seriesTitle;		
						// Clearing the draw rectangle first means a title that ends up unplaced
						// keeps an empty rectangle rather than last frame's.
						seriesTitle.m_rectDraw = Rectangle.Empty;

						// The locator is used only when the title allows auto placement, the
						// view's locator enables series-title placement and BB is false.
						usingLocator = seriesTitle.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !seriesTitle.BB;
						if(!usingLocator)
						{
							bool bHasBorder = (seriesTitle.m_border.m_style == BorderType.Outer);
							float fBorderThickness = seriesTitle.m_border.m_fWidth;


							// bOnAutoPlacement only matters later as an argument to XLC for titles
							// drawn directly.
							bOnAutoPlacement = seriesTitle.m_bLimitInsideGraphMargins;
							float xPixelPos = 0;
							float yPixelPos = 0;
							if(seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
							{
								// Left alignment anchors just inside the left margin. With
								// m_iMarginLeft 50 and an Outer border of width 2, xPixelPos is 50
								// + 1 + 2 = 53. The label is aligned Far from that point.
								xPixelPos = m_viewXY.m_iMarginLeft + 1; // To compensate border line width
								if(bHasBorder) xPixelPos += fBorderThickness;
								horizAlign = Alignment.Far;
							}
							else if(seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
							{
								// With m_iMarginLeft 50, QM 650 and m_iMarginRight 30, the centre
								// anchor is (50 + 650 − 30) / 2 = 335.
								xPixelPos = (m_viewXY.m_iMarginLeft + QM - m_viewXY.m_iMarginRight) / 2;
								horizAlign = Alignment.Center;
							}
							else
							{
								// Right alignment mirrors the left case: 650 − 30 − 1 − 2 = 617
								// with the numbers above, and the label is aligned Near from that
								// point.
								xPixelPos = QM - m_viewXY.m_iMarginRight - 1;
								if(bHasBorder) xPixelPos -= fBorderThickness;
								horizAlign = Alignment.Near;
							}
							// Vertical anchors come from the Y axis segment, not the whole
							// control. Top uses the segment top, Bottom uses top plus height, and
							// each is pulled inward by the border width when the border is Outer.
							if(seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
							{
								yPixelPos = fChartDrawAreaTopY;
								if(bHasBorder) yPixelPos += fBorderThickness;
								vertAlign = Alignment.Far;
							}
							else if(seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
							{
								if(!(yAxisSeries is SeriesXY.PolygonSeries && seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center))
									yPixelPos = fChartDrawAreaTopY + fChartDrawAreaHeight / 2f;
								vertAlign = Alignment.Center;
							}
							else
							{
								yPixelPos = fChartDrawAreaTopY + fChartDrawAreaHeight;
								if(bHasBorder) yPixelPos -= fBorderThickness;
								vertAlign = Alignment.Near;
							}
							// The user offset is applied last, after border compensation, so it
							// shifts the final anchor in pixels.
							xPixelPos += seriesTitle.m_offset.m_iX;
							yPixelPos += seriesTitle.m_offset.m_iY;

							if(seriesTitle.m_shadow.m_style == TextShadowStyle.DropShadow) new PointFloat(xPixelPos + seriesTitle.m_shadow.m_offset.m_iX, yPixelPos + seriesTitle.m_shadow.m_offset.m_iY);
							else if(seriesTitle.m_shadow.m_style == TextShadowStyle.HighContrast) new PointFloat(xPixelPos, yPixelPos);
								
							pixelPos = new PointFloat(xPixelPos, yPixelPos);
						}
						else bToBeAutoPlaced = true;
					}
					else if(yAxisSeries is PolygonSeries)
					{
						// Polygon titles are always flagged for auto placement, so they are never
						// drawn directly here. Their only output is the descriptor given to the
						// locator when usingLocator is true.
						bToBeAutoPlaced = true;
						titleToDraw = ((yAxisSeries as PolygonSeries).m_title);	
						usingLocator = (yAxisSeries as PolygonSeries).m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !titleToDraw.BB;
					}
					else if(yAxisSeries is ConstantLine)
					{
						SeriesXY.ConstantLine constLineSeries = yAxisSeries as ConstantLine;
						Titles.SeriesTitle constLineSeriesTitle = constLineSeries.m_title;
						// Constant-line titles choose their buffer the same way, but this branch
						// has no visibility check; hidden titles are filtered later by the
						// titleToDraw.m_bVisible test.
						if(constLineSeriesTitle.m_bLimitInsideGraphMargins) vBufferToAddInto = vInsideBuffer;
						else vBufferToAddInto = vBuffer;
						titleToDraw = constLineSeriesTitle;
						bOnAutoPlacement = constLineSeries.m_title.m_bLimitInsideGraphMargins;
						usingLocator = constLineSeriesTitle.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !titleToDraw.BB;
						if(!usingLocator)
						{
							float xPixelPos = 0;
							float yPixelPos = 0;
							if(constLineSeriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
							{
								xPixelPos = (m_viewXY.m_iMarginLeft + 1); // To compensate border line width
								if(constLineSeriesTitle.m_border.m_style == BorderType.Outer)
									xPixelPos += constLineSeriesTitle.m_border.m_fWidth;
								horizAlign = Alignment.Far;
							}
							else if(constLineSeriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
							{
								xPixelPos = ((m_viewXY.m_iMarginLeft + QM) - m_viewXY.m_iMarginRight) / 2;
								horizAlign = Alignment.Center;
							}
							else
							{
								xPixelPos = (QM - m_viewXY.m_iMarginRight) - 1;
								if(constLineSeriesTitle.m_border.m_style == BorderType.Outer)
									xPixelPos -= constLineSeriesTitle.m_border.m_fWidth;
								horizAlign = Alignment.Near;
							}
							// The vertical anchor is the constant line's own value converted by
							// DB.BWB into the segment's pixel range and rounded to a whole pixel,
							// so the title follows the line.
							yPixelPos = (float)MathRoutines.RoundToInt(constLineSeries.DB.BWB(constLineSeries.m_dValue, fChartDrawAreaTopY, fChartDrawAreaHeight));
							// Unlike other series titles, Top here maps to Near and Bottom to Far,
							// placing the label relative to the line position rather than the
							// segment edges.
							if(constLineSeriesTitle.m_enumVertAlign == AlignmentVertical.Top)
							{
								vertAlign = Alignment.Near;
								if(constLineSeriesTitle.m_border.m_style == BorderType.Outer)
									yPixelPos += constLineSeriesTitle.m_border.m_fWidth;
							}
							else if(constLineSeriesTitle.m_enumVertAlign == AlignmentVertical.Center)
							{
								vertAlign = Alignment.Center;
							}
							else
							{
								vertAlign = Alignment.Far;
								if(constLineSeriesTitle.m_border.m_style == BorderType.Outer)
									yPixelPos -= constLineSeriesTitle.m_border.m_fWidth;
							}
							xPixelPos += constLineSeriesTitle.m_offset.m_iX;
							yPixelPos += constLineSeriesTitle.m_offset.m_iY;

							if(constLineSeriesTitle.m_shadow.m_style == TextShadowStyle.DropShadow) new PointFloat(xPixelPos + constLineSeriesTitle.m_shadow.m_offset.m_iX, yPixelPos + constLineSeriesTitle.m_shadow.m_offset.m_iY);
							else if(constLineSeriesTitle.m_shadow.m_style == TextShadowStyle.HighContrast) new PointFloat(xPixelPos, yPixelPos);
								
							pixelPos = new PointFloat(xPixelPos, yPixelPos);
						}
						else bToBeAutoPlaced = true;
					}
					else if(yAxisSeries is Band)
					{
						// Band titles, like polygon titles, are only ever placed through the
						// locator.
						bToBeAutoPlaced = true;
						titleToDraw = ((yAxisSeries as Band).m_title);	
						usingLocator = (yAxisSeries as Band).m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !titleToDraw.BB;
					}


					// Do the drawing
					if(titleToDraw != null && titleToDraw.m_bVisible)
					{
						// When BB is set, the title is first passed to the locator's AGD before it
						// is measured.
						if(titleToDraw.BB) m_viewXY.m_autoLabelLocator.AGD(titleToDraw);
						// The label is measured and drawn with a font at 90% of the title's size,
						// so a 10 pt title font gives 9 pt.
						Font drawingFont = new Font(titleToDraw.m_font.FontFamily, titleToDraw.m_font.Size * 0.9f, titleToDraw.m_font.Style);
						// Update title string size and use it for placing - string might have changed
						RectangleF sizeWas = titleToDraw.XT;
						titleToDraw.XT = (RectangleF)ER.WB(titleToDraw.m_strTitleText, drawingFont);
						
						if(titleToDraw.BB && !usingLocator) // If not using locator (otherwise alignment is determined later)						
						{
							titleToDraw.m_rectDraw = Rectangle.Empty;
							// ULC supplies the anchor for BB titles that bypass the locator, and
							// may also change both alignment values through the ref arguments.
							pixelPos = ULC(titleToDraw, ref vertAlign, ref horizAlign); // horizAlign may be changed by this method as a side effect
							new PointFloat(pixelPos.X + titleToDraw.m_shadow.m_offset.m_iX, pixelPos.Y + titleToDraw.m_shadow.m_offset.m_iY);
						}

						// The descriptor receives XT by ref along with the anchor and alignments
						// computed above. J is then set to a fresh measurement of the same text
						// and font.
						A.GH labelDrawDescriptor = new A.GH(yAxisSeries, titleToDraw, titleToDraw.m_strTitleText, pixelPos, drawingFont, titleToDraw.m_color, horizAlign, vertAlign, titleToDraw.m_dAngle, ref titleToDraw.XT);
						labelDrawDescriptor.J = (RectangleF)ER.WB(titleToDraw.m_strTitleText, drawingFont);
						// KCC turns the descriptor into the centre point of the label. destRect is
						// centred on it: with XT 80 × 20 and destPoint (300, 100), the rectangle
						// is (260, 90, 80, 20).
						destPoint = KCC(labelDrawDescriptor, new ZE(ER.WB));
						RectangleF destRect = new RectangleF(destPoint.X - titleToDraw.XT.Width / 2.0f, destPoint.Y - titleToDraw.XT.Height / 2.0f, titleToDraw.XT.Width, titleToDraw.XT.Height);
						// The int casts truncate, so a left edge of 260.7 becomes 260.
						titleToDraw.m_rectDraw = new Rectangle((int)destRect.Left, (int)destRect.Top, (int)destRect.Width, (int)destRect.Height);
						// Only titles placed here, neither locator-managed nor flagged for auto
						// placement, get a frame from XLC and labels in a buffer. For all others
						// the descriptor is set to null.
						if(!usingLocator && !bToBeAutoPlaced)
						{
							XLC(destRect, new PointFloat(.5f, .5f), titleToDraw.m_fill, bOnAutoPlacement, m_viewXY.ZOB, titleToDraw.m_dAngle, titleToDraw.m_border.m_style, titleToDraw.m_border.m_fWidth, titleToDraw.m_border.m_color1, titleToDraw.m_border.m_color2);

							// When this title is the view's YKB item and highlighting is enabled,
							// F is set from NGC before buffering.
							if(titleToDraw == m_viewXY.YKB.Item && titleToDraw.m_mouseHighlight != MouseHighlight.None)
								labelDrawDescriptor.F = NGC(titleToDraw);

							// Items from the shadow's JYC are added before the label itself, so
							// they precede it in the buffer.
							vBufferToAddInto.AddRange(titleToDraw.m_shadow.JYC(labelDrawDescriptor));	
							vBufferToAddInto.Add(labelDrawDescriptor);
						}
						else 
						{							
							labelDrawDescriptor = null;
						}

						// Restore
						titleToDraw.XT = sizeWas;
						// Substitute a series title where the values are correct
						A.SH substituteTitle = null;
						// The substitute keeps the final draw rectangle as its size, with an empty
						// point and centred alignment, for the locator to position.
						RectangleF sizeReference = new RectangleF(titleToDraw.m_rectDraw.Location, titleToDraw.m_rectDraw.Size);
						// Same type dispatch as above; polygon series supply a PolygonSeriesTitle
						// instead of a SeriesTitle.
						if(yAxisSeries is PointLineSeriesBase || yAxisSeries is BarSeries || yAxisSeries is StockSeries || yAxisSeries is IntensitySeriesBase)
						{
							Titles.SeriesTitle seriesTitle = null;						
							if(yAxisSeries is PointLineSeriesBase) seriesTitle = (yAxisSeries as PointLineSeriesBase).m_title;
							else if(yAxisSeries is BarSeries) seriesTitle = (yAxisSeries as BarSeries).m_title;
							else if(yAxisSeries is StockSeries) seriesTitle = (yAxisSeries as StockSeries).m_title;
							else if(yAxisSeries is IntensitySeriesBase) seriesTitle = (yAxisSeries as IntensitySeriesBase).m_title;
							substituteTitle = new A.SH(new A.GH(yAxisSeries, seriesTitle, seriesTitle.m_strTitleText, new PointFloat(), seriesTitle.m_font, seriesTitle.m_color, Alignment.Center, Alignment.Center, seriesTitle.m_dAngle, ref sizeReference));
						}
						else if(yAxisSeries is PolygonSeries)
						{
							SeriesXY.PolygonSeries polygonSeries = yAxisSeries as PolygonSeries;
							Titles.PolygonSeriesTitle polygonSeriesTitle = polygonSeries.m_title;
							substituteTitle = new A.SH(new A.GH(yAxisSeries, polygonSeriesTitle, polygonSeriesTitle.m_strTitleText, new PointFloat(), polygonSeriesTitle.m_font, polygonSeriesTitle.m_color, Alignment.Center, Alignment.Center, polygonSeriesTitle.m_dAngle, ref sizeReference));
						}
						else if(yAxisSeries is ConstantLine)
						{
							SeriesXY.ConstantLine constLineSeries = yAxisSeries as ConstantLine;
							Titles.SeriesTitle constLineSeriesTitle = constLineSeries.m_title;
							substituteTitle = new A.SH(new A.GH(yAxisSeries, constLineSeriesTitle, constLineSeriesTitle.m_strTitleText, new PointFloat(), constLineSeriesTitle.m_font, constLineSeriesTitle.m_color, Alignment.Center, Alignment.Center, constLineSeriesTitle.m_dAngle, ref sizeReference));
						}
						else if(yAxisSeries is Band)
						{
							SeriesXY.Band bandSeries = yAxisSeries as Band;
							Titles.SeriesTitle bandSeriesTitle = bandSeries.m_title;
							substituteTitle = new A.SH(new A.GH(yAxisSeries, bandSeriesTitle, bandSeriesTitle.m_strTitleText, new PointFloat(), bandSeriesTitle.m_font, bandSeriesTitle.m_color, Alignment.Center, Alignment.Center, bandSeriesTitle.m_dAngle, ref sizeReference));
						}
						if(titleToDraw.m_bVisible)
						{
							// Locator-managed titles register the substitute through UED. Directly
							// drawn ones register their real descriptor through VED. Auto-placed
							// titles without the locator register nothing.
							if(usingLocator)
							{
								m_viewXY.m_autoLabelLocator.UED(substituteTitle);
							}
							else if(labelDrawDescriptor != null)
							{
								m_viewXY.m_autoLabelLocator.VED(labelDrawDescriptor);
							}
						}
					}
				}	
			}
			// The outside buffer is flushed first, so inside-margin titles come after it.
			if(vBuffer.Count > 0)
			{
				ER.LB(vBuffer);
			}
			if(vInsideBuffer.Count > 0)
			{
				// The rectangle from ER.MB is saved and passed back to ER.NB after the inside
				// buffer, so later drawing sees the earlier value.
				RectangleF preNegTranslationRect = ER.MB();
				ER.NB((RectangleF)m_viewXY.YOB);
				ER.LB(vInsideBuffer);			
				// Set to original
				ER.NB(preNegTranslationRect);
			}
		}

		/// <summary>
		/// Renders each X axis in turn. Per-axis output is flushed immediately, while
		/// vBufferForRenderingAtEnd gathers items from all axes and is flushed once after the loop.
		/// </summary>
		private void OKC()
		{
			// These flags are constant and passed unchanged to every JLC call.
			bool bForceToNewView = true;
			bool bForceVisible = false;
			bool bVarZoomability = true;
			// MOB is emptied at the start of each pass, before any axis is rendered.
			m_viewXY.MOB.Clear();

			List<A.GH> vBufferForRenderingAtEnd = new List<A.GH>();
			// The rectangle current on entry is saved and restored as the last step.
			RectangleF rectTransformateInto = ER.MB();			
			for(int i = 0; i < LQ; i++)
			{
				Axes.AxisX axisX = DQ[i];
				float fOnViewWeight = MQ[i];
				// Owners are set only when B or A is missing, and this happens before the axis is
				// rendered.
				if(axisX.B == null || axisX.A == null) 
				{
					axisX.SetSubNodeOwners(m_viewXY);
				}
				// v413 - Handle semi static - swallow past values
				if(axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
				{
					int viewMode = 1;
					// Gap in axis units: with min 0, max 10 and 20%, the range is 10 and the gap
					// is 2. A scroll position above 8 switches to the two-pass mode.
					double dSweepingRange = axisX.m_dMaximum - axisX.m_dMinimum;
					double dSweepingGap = (axisX.m_dSweepingGapPercents * dSweepingRange) / 100.0;
					if(axisX.m_dScrollPos > (axisX.m_dMaximum - dSweepingGap))
						viewMode = 2;

					if(viewMode == 1)
					{
						// Mode 1 renders the whole min..max span in one pass with an empty
						// rectangle.
						ER.NB(Rectangle.Empty); // Avoid effects from x axis transformations etc.
						List<A.GH> vBufferThis = new List<A.GH>();
						JLC(axisX, fOnViewWeight, m_viewXY.YOB.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bVarZoomability, bForceToNewView, bForceVisible, true, ref vBufferThis, ref vBufferForRenderingAtEnd);			
						if(vBufferThis.Count > 0)
						{
							ER.LB(vBufferThis);
						}
					}
					else // Sweeping scroll across area edge
					{
						// 1) draw past values - from min to max-sweeping time, until end of screen (at least one draw is done anyway at this time) - use clipping
						double dSweepingPastValuesTo = (axisX.m_dScrollPos - dSweepingRange + dSweepingGap);
						// Gap in pixels: with QM 650, margins 50 and 30 and 20%, this is round(570
						// × 20 / 100) = 114.
						int iSweepingDistancePixels = MathRoutines.RoundToInt((((double)(QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight)) * axisX.m_dSweepingGapPercents) / 100.0);

						// Rectangle is a struct, so this is a copy of YOB taken before RI and SI
						// are changed.
						Rectangle pastSectionRect = m_viewXY.YOB;
						if(axisX.m_bReversed)
						{
							axisX.RI.X = pastSectionRect.X - 1;
							// When reversed, RI runs from just left of the view to the coordinate
							// of dSweepingPastValuesTo. Otherwise it runs from that coordinate to
							// one pixel past the right margin.
							axisX.RI.Width = MathRoutines.RoundToInt(axisX.ValueToCoord(dSweepingPastValuesTo) - m_viewXY.m_iMarginLeft);
						}
						else
						{
							axisX.RI.X = MathRoutines.RoundToInt(axisX.ValueToCoord(dSweepingPastValuesTo));
							axisX.RI.Width = QM - m_viewXY.m_iMarginRight - axisX.RI.X + 1; // To right edge
						}
						// A non-positive width skips the past-values pass entirely.
						if(axisX.RI.Width > 0)
						{
							axisX.RI.Y = 0;
							axisX.RI.Height = PM;
							List<A.GH> vBufferThis = new List<A.GH>();
							ER.NB(axisX.RI);
							JLC(axisX, fOnViewWeight, m_viewXY.YOB.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bVarZoomability, bForceToNewView, bForceVisible, true, ref vBufferThis, ref vBufferForRenderingAtEnd);			
							if(vBufferThis.Count > 0)
							{
								// RI is widened for the flush and then restored afterwards.
								// Reversed, it starts at 0 and grows by the left margin; normal,
								// it extends from origX to QM.
								int origW = axisX.RI.Width;
								int origX = axisX.RI.X;
								if(axisX.m_bReversed)
								{
									axisX.RI.Width = m_viewXY.m_iMarginLeft + origW;
									axisX.RI.X = 0;
								}
								else
								{
									axisX.RI.Width = QM - origX;
								}
								ER.NB(axisX.RI); // Clipping test
								ER.LB(vBufferThis);
								axisX.RI.X = origX;
								axisX.RI.Width = origW;
							}
							// An empty rectangle is passed to ER.NB after each pass so the next
							// pass starts clean.
							ER.NB(Rectangle.Empty);
						}
						
						// 2) draw new values - from max-sweeping time to current, starting at the end and drawing until right screen edge, PLUS:: clipped draw 1 to left of graph view area limit					
						bool bInterruptedV3Product = false; // There may not be enough space to draw current => v3 product
						// The new-values pass uses SI. When the current scroll position plus the
						// gap does not fit in the view, the width shrinks by the gap and
						// bInterruptedV3Product is set.
						int m_viewWidth = QM;
						if(axisX.m_bReversed)
						{
							int fCoord = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - dSweepingRange));
							axisX.SI.X = fCoord;
							if((fCoord - iSweepingDistancePixels) < pastSectionRect.Left)
							{
								axisX.SI.Width = (pastSectionRect.Right - pastSectionRect.Left) - iSweepingDistancePixels;
								bInterruptedV3Product = true;
							}
							else
							{
								axisX.SI.Width = pastSectionRect.Right - fCoord;
							}
						}
						else
						{
							int fCoord = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - dSweepingRange));
							// In the interrupted non-reversed case SI.X is not assigned, so it
							// keeps its earlier value.
							if((fCoord + iSweepingDistancePixels) > (m_viewWidth - m_viewXY.m_iMarginRight))
							{
								axisX.SI.Width = (m_viewWidth - iSweepingDistancePixels) - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
								bInterruptedV3Product = true;
							}
							else
							{
								// Otherwise SI spans from just left of the view to the coordinate
								// of scroll position minus range.
								axisX.SI.X = pastSectionRect.X - 1;
								axisX.SI.Width = fCoord - axisX.SI.X;
							}
						}


						if(axisX.SI.Width > 0)
						{
							List<A.GH> vBufferThis = new List<A.GH>();
							axisX.SI.Y = 0;
							axisX.SI.Height = PM;
							ER.NB(axisX.SI);
							// The axis span is shifted by one range, so 0..10 is rendered as
							// 10..20 and the newest values land in the next sweep window.
							JLC(axisX, fOnViewWeight, m_viewXY.YOB.Height, 0, axisX.m_dMinimum + dSweepingRange, axisX.m_dMaximum + dSweepingRange, bVarZoomability, bForceToNewView, bForceVisible, true, ref vBufferThis, ref vBufferForRenderingAtEnd);			
							if(vBufferThis.Count > 0)
							{
								int origW = axisX.SI.Width;
								int origX = axisX.SI.X;
								if(axisX.m_bReversed)
								{
									// SI is widened for the flush only in the uninterrupted case,
									// then restored to origX and origW.
									if(!bInterruptedV3Product) axisX.SI.Width = m_viewWidth - origX;
								}
								else
								{
									if(!bInterruptedV3Product)
									{
										axisX.SI.X = 0;
										axisX.SI.Width = m_viewXY.m_iMarginLeft + origW;
									}
								}
								ER.NB(axisX.SI); // Clipping test
								ER.LB(vBufferThis);
								axisX.SI.X = origX;
								axisX.SI.Width = origW;
							}
							ER.NB(Rectangle.Empty);
						}
					}
				}
				else
				{
					// Non-sweeping axes use ZOB as RI and render the full min..max span with
					// GDIRectFEmpty passed to ER.NB.
					axisX.RI = m_viewXY.ZOB;
					List<A.GH> vBufferThis = new List<A.GH>();
					ER.NB(GDIRectFEmpty);
					JLC(axisX, fOnViewWeight, m_viewXY.YOB.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bVarZoomability, bForceToNewView, bForceVisible, true, ref vBufferThis, ref vBufferForRenderingAtEnd);			
					if(vBufferThis.Count > 0)
					{
						ER.LB(vBufferThis);
					}
				}
				
				// When NQ is set, each axis gets its title, units, label, alignment and tick
				// settings reassigned from the GQ–KQ arrays at its index after it has been
				// rendered.
				if(NQ) 
				{
					axisX.m_title.m_enumVertAlign = GQ[i];
					axisX.m_units.m_enumVertAlign = HQ[i];
					axisX.m_enumLabelsPos = FQ[i];
					axisX.m_enumAlignment = IQ[i];
					axisX.m_majorTickStyle.m_enumAlignment = JQ[i];
					axisX.m_minorTickStyle.m_enumAlignment = KQ[i];			
				}
				// NQB runs for every axis after its rendering and any settings reassignment.
				axisX.NQB();
			}		

			// Items deferred from all axes are flushed together after the loop with GDIRectFEmpty
			// in effect.
			ER.NB(GDIRectFEmpty);
			if(vBufferForRenderingAtEnd.Count > 0)
			{
				ER.LB(vBufferForRenderingAtEnd);
			}
			ER.NB(rectTransformateInto);
		}
	}
}
