/*
 * Draws the contents of one ViewXY legend box and provides the text and rectangle helpers that
 * drawing uses. The draw method first builds two lists: the entries to show, and the series or
 * layer objects those entries stand for. It then walks a grid of rows and columns, placing one
 * entry per cell, and collects rotated text so it can be drawn in a single batch clipped to the
 * box content area. Entries are taken row by row for the two horizontal layouts and column by
 * column otherwise. The helpers shorten text with an ellipsis, gather entries grouped by series
 * type, and compute or clip to the content rectangle inside the border and scroll bars.
 */
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart
	{
		/// <summary>
		/// Draws the content of the given legend box of ViewXY.
		/// </summary>
		private void DrawLegendBoxXY(int legendBoxIndex)
		{
			// The index is used directly on m_listLegendBoxes, so it must be within that list's
			// range.
			LegendBoxXY legendBoxBase = m_viewXY.m_listLegendBoxes[legendBoxIndex];
			if (legendBoxBase.m_bVisible)
			{
				// Visible pixels are computed first, and the TBC values below are read only after
				// this call.
				CalculateLegendBoxVisiblePixels(legendBoxBase);
				int legendBoxOffsetX = legendBoxBase.TBC.A;
				int legendBoxOffsetY = legendBoxBase.TBC.C;
				// The stored offset is added only when LB is false and an offset exists. For
				// example, TBC.A = 10 and m_offset.X = 5 give legendBoxOffsetX = 15.
				if (!legendBoxBase.LB && legendBoxBase.m_offset != null)
				{
					legendBoxOffsetX += legendBoxBase.m_offset.X;
					legendBoxOffsetY += legendBoxBase.m_offset.Y;
				}
				// The content margin is the border width plus TBC.I. For example, a border of 2
				// and I = 4 put content 6 pixels inside the box edge.
				int contentMargin = legendBoxBase.m_iBorderWidth + legendBoxBase.TBC.I;
				LegendBoxContentAligner_LeftRightTopBottom(legendBoxBase, legendBoxOffsetX, legendBoxOffsetY, legendBoxBase.TBC.F, legendBoxBase.TBC.H, contentMargin, false);
				// Entries are built and drawn only when PB or QB holds at least one element;
				// otherwise only the aligner call above runs.
				if ((legendBoxBase.TBC.PB != null && legendBoxBase.TBC.PB.Count > 0) || (legendBoxBase.TBC.QB != null && legendBoxBase.TBC.QB.Count > 0))
				{
					// Stays true unless PB holds a non-intensity series that is shown in this
					// legend box, and also stays true when PB is null. Only the column-by-column
					// branch passes it on to its aligner.
					bool onlyIntensitySeries = true;
					if (legendBoxBase.TBC.PB != null)
					{
						using (IEnumerator<SeriesBaseXY> enumerator = legendBoxBase.TBC.PB.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								SeriesBaseXY series = enumerator.Current;
								if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
								{
									onlyIntensitySeries = false;
									break;
								}
							}
						}
					}
					// The two lists run in parallel but not one-to-one: texts can hold entries
					// created with true as the third argument that have no matching object, so
					// textIndex and objectIndex advance separately in the drawing loops.
					List<ZG> texts = new List<ZG>();
					List<object> list = new List<object>();
					string text = "";
					// Three ways to fill the lists: grouped by series type, grouped under each Y
					// axis, or a flat list of PB in its own order.
					if (legendBoxBase.m_enumCategorization == LegendBoxCategorization.SeriesType)
					{
						AddSeriesTypeCategorizedItems(ref legendBoxBase.TBC, texts, list, legendBoxIndex);
					}
					else if (legendBoxBase.m_enumCategorization == LegendBoxCategorization.YAxes)
					{
						// axisIndex is the position of axisY in m_listYAxes and is matched against
						// each series' m_iAssignYAxisIndex.
						int axisIndex = 0;
						foreach (AxisY axisY in m_viewXY.m_listYAxes ?? new AxisY[0])
						{
							// Adds the axis title once, flagged true, but only if some series in
							// PB is assigned to this axis and shown in this box. The break stops a
							// second copy.
							foreach (SeriesBaseXY series in legendBoxBase.TBC.PB)
							{
								if (axisIndex == series.m_iAssignYAxisIndex && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
								{
									texts.Add(new ZG(axisY.m_title.m_strTitleText, Rectangle.Empty, true));
									break;
								}
							}

							// Series of this axis are added when GetSeriesTitle succeeds and both
							// the box index and the axis index match.
							IList<SeriesBaseXY> seriesOfAxisY = m_viewXY.GetSeriesOfAxisY(axisY);
							foreach (SeriesBaseXY axisSeries in seriesOfAxisY)
							{
                                if (axisSeries.GetSeriesTitle(out text) && axisSeries.m_iLegendBoxIndex == legendBoxIndex && axisSeries.m_iAssignYAxisIndex == axisIndex)
								{
									texts.Add(new ZG(text, Rectangle.Empty, false));
									list.Add(axisSeries);
								}
							}
							axisIndex++;
						}

						//series from intensity layers		
						foreach (PersistentSeriesRenderingLayerBase persistentLayer in m_viewXY.YCC)
						{
							if (persistentLayer is PersistentSeriesRenderingIntensityLayer)
							{
								PersistentSeriesRenderingIntensityLayer intensityLayer = persistentLayer as PersistentSeriesRenderingIntensityLayer;
								if (intensityLayer.m_bShowTextInLegendBox)
								{
									texts.Add(new ZG(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
									list.Add(persistentLayer);
								}
							}
						}
					}
					else
					{
						// Every PB series whose GetSeriesTitle returns true is listed, paired with
						// its title, followed by the visible intensity layers.
						foreach (SeriesBaseXY series in legendBoxBase.TBC.PB)
						{
                            if (series.GetSeriesTitle(out text))
							{
								texts.Add(new ZG(text, Rectangle.Empty, false));
								list.Add(series);
							}
						}						
						//series from intensity layers						
						foreach (PersistentSeriesRenderingLayerBase persistentLayer in m_viewXY.YCC)
						{
							if (persistentLayer is PersistentSeriesRenderingIntensityLayer)
							{
								PersistentSeriesRenderingIntensityLayer intensityLayer = persistentLayer as PersistentSeriesRenderingIntensityLayer;
								if (intensityLayer.m_bShowTextInLegendBox)
								{
									texts.Add(new ZG(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
									list.Add(persistentLayer);
								}
							}
						}
					}
					int textIndex = 0;
					int objectIndex = 0;
					// hasIntensitySeries depends only on QB; showIntensityScale also requires the
					// box's intensity scale to be visible.
					bool hasIntensitySeries = legendBoxBase.TBC.QB != null && legendBoxBase.TBC.QB.Count > 0;
					bool showIntensityScale = hasIntensitySeries && legendBoxBase.m_legendBoxIntensityScale.m_bVisible;
					// The two horizontal layouts fill the grid row by row, with columns in the
					// inner loop.
					if (legendBoxBase.m_layout == LegendBoxLayout.HorizontalBinary || legendBoxBase.m_layout == LegendBoxLayout.HorizontalRowSpan)
					{
						// Scroll positions are truncated to whole pixels and are 0 when a scroll
						// bar is absent.
						int horizontalScrollValue = (legendBoxBase.m_horizontalScrollBar != null) ? ((int)legendBoxBase.m_horizontalScrollBar.Value) : 0;
						int verticalScrollValue = (legendBoxBase.m_verticalScrollBar != null) ? ((int)legendBoxBase.m_verticalScrollBar.Value) : 0;
						// Rotated text from every cell is gathered here and drawn once after the
						// loops, so all of it shares one clip rectangle.
						List<BatchTextDrawItem> rotatedTextItems = new List<BatchTextDrawItem>();
						for (int row = 0; row < legendBoxBase.TBC.J; row++)
						{
							for (int column = 0; column < legendBoxBase.TBC.L; column++)
							{
								// This break leaves only the column loop; later rows re-enter and
								// break at once. Placement ends when either list runs out.
								if (textIndex >= texts.Count || objectIndex >= list.Count)
								{
									break;
								}
								bool objectConsumed;
								// Entries with F set go to the category aligner, which reports
								// through objectConsumed whether an object was used.
								if (texts[textIndex].F)
								{
									LegendBoxContentAligner_Category(legendBoxBase, legendBoxOffsetX, legendBoxOffsetY, column, row, legendBoxBase.TBC.M, legendBoxBase.TBC.K, horizontalScrollValue, verticalScrollValue, contentMargin, legendBoxBase.TBC.GB, legendBoxBase.m_colorCategory, texts, textIndex, out objectConsumed, rotatedTextItems);
								}
								else
								{
									objectConsumed = true;																		
									object legendObject = list[objectIndex];
									// Default title colour; with m_bUseSeriesTitlesColors, a
									// series uses GetTitleBackColor and an intensity layer uses
									// its title item colour.
									Color color = legendBoxBase.m_colorSeriesTitle;
									if (legendBoxBase.m_bUseSeriesTitlesColors)
									{
										if (legendObject is SeriesBaseXY)
										{
											color = (legendObject as SeriesBaseXY).GetTitleBackColor();
										}
										else if (legendObject is PersistentSeriesRenderingIntensityLayer)
										{
											color = (legendObject as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
										}
									}
									uint checkBoxX;
									uint checkBoxY;
									uint itemX;
									uint itemY;
									int iconSize;
									float iconScale;
									int scaleX;
									int scaleY;
									// Returns the checkbox, item and scale positions plus the icon
									// size and scale for this cell; TBC.KB is passed by reference
									// and may change.
									LegendBoxContentAligner_SeriesText(legendBoxBase, legendBoxOffsetX, legendBoxOffsetY, contentMargin, horizontalScrollValue, verticalScrollValue, row, column, legendBoxBase.TBC.K, legendBoxBase.TBC.M, legendBoxBase.TBC.O, showIntensityScale, hasIntensitySeries, out checkBoxX, out checkBoxY, out itemX, out itemY, out iconSize, out iconScale, out scaleX, out scaleY, ref legendBoxBase.TBC.KB);
									// Grid and mesh series are drawn as intensity items, using
									// their own visibility, contour width, tone colour, fill
									// style, palette and units.
									if (legendObject is IntensityGridSeries || legendObject is IntensityMeshSeries)
									{
										IntensitySeriesBase intensitySeriesBase = legendObject as IntensitySeriesBase;
										DrawIntensityLegendItem(scaleX, scaleY, itemX, itemY, intensitySeriesBase, legendBoxBase.TBC.HB, intensitySeriesBase.m_bVisible, intensitySeriesBase.m_bShowInLegendBox, intensitySeriesBase.m_contourLineStyle.m_fWidth, intensitySeriesBase.m_toneColor, IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeriesBase), intensitySeriesBase.m_title, intensitySeriesBase.m_palette, intensitySeriesBase.m_strUnitsText, 4, legendBoxBase.TBC.P, ref legendBoxBase.TBC.KB, ref legendBoxBase.TBC.LB, ref legendBoxBase.TBC.MB, texts, rotatedTextItems, legendBoxBase);
									}
									else
									{
										if (legendObject is PersistentSeriesRenderingIntensityLayer)
										{
											PersistentSeriesRenderingIntensityLayer intensityLayerSeries = legendObject as PersistentSeriesRenderingIntensityLayer;
											// Intensity layers are drawn with visibility forced
											// true, contour width 0, white tone and PalettedByY
											// fill, since they are not IntensitySeriesBase
											// objects.
											DrawIntensityLegendItem(scaleX, scaleY, itemX, itemY, intensityLayerSeries, legendBoxBase.TBC.HB, true, intensityLayerSeries.m_bShowTextInLegendBox, 0, Color.White, SurfaceFillStyle.PalettedByY, intensityLayerSeries.m_titleItem.ZSB, intensityLayerSeries.m_palette, intensityLayerSeries.m_strUnitsText, 4, legendBoxBase.TBC.P, ref legendBoxBase.TBC.KB, ref legendBoxBase.TBC.LB, ref legendBoxBase.TBC.MB, texts, rotatedTextItems, legendBoxBase);
										}
										else
										{
                                            // Any other object is drawn as a SeriesBaseXY, and its
                                            // text is appended to rotatedTextItems.
                                            SeriesText_Standard(legendBoxBase, legendObject as SeriesBaseXY, texts[textIndex].A, color, legendBoxBase.TBC.HB, itemX, itemY, legendBoxBase.MTB, iconSize, iconScale, legendBoxBase.NTB, legendBoxBase.OTB, checkBoxX, checkBoxY, legendBoxBase.m_bShowCheckboxes, ref rotatedTextItems);
										}
									}
								}
								// objectIndex moves only when an object was used; textIndex always
								// moves. For example, with texts [heading, A, B] and list [A, B],
								// if the heading reports no object, the next cell pairs A with
								// list[0].
								if (objectConsumed)
								{
									objectIndex++;
								}
								textIndex++;
							}
						}
						// The unconditional break makes this loop an if: the batch is drawn only
						// when the content rectangle has positive width and height, and the
						// previous clip rectangle is restored afterwards.
						for (var rectangle = GetLegendBoxContentRect(legendBoxBase, false); rectangle.Height > 0 && rectangle.Width > 0; )
						{
							RectangleF clipRect = m_rd.GetClipRect();
							m_rd.SetClipRect(rectangle);
							m_rd.DrawRotatedStringBatch(rotatedTextItems, false);
							m_rd.SetClipRect(clipRect);
                            break;
						}
                        // Each item is disposed after the batch, including when an empty content
                        // rectangle meant nothing was drawn.
                        foreach (BatchTextDrawItem textItem in rotatedTextItems)
                        {
                            textItem.Dispose();
                        }							
					}
					else
					{
						// Every other layout fills column by column, with rows in the inner loop;
						// the rest mirrors the horizontal branch.
						int horizontalScrollValue2 = (legendBoxBase.m_horizontalScrollBar != null) ? ((int)legendBoxBase.m_horizontalScrollBar.Value) : 0;
						int verticalScrollValue2 = (legendBoxBase.m_verticalScrollBar != null) ? ((int)legendBoxBase.m_verticalScrollBar.Value) : 0;
                        List<BatchTextDrawItem> rotatedTextItems = new List<BatchTextDrawItem>();	
						for (int column = 0; column < legendBoxBase.TBC.L; column++)
						{
							for (int row = 0; row < legendBoxBase.TBC.J; row++)
							{
								if (textIndex >= texts.Count || objectIndex >= list.Count)
								{
									break;
								}
								bool objectConsumed2;
								if (texts[textIndex].F)
								{
									LegendBoxContentAligner_Category(legendBoxBase, legendBoxOffsetX, legendBoxOffsetY, column, row, legendBoxBase.TBC.M, legendBoxBase.TBC.K, horizontalScrollValue2, verticalScrollValue2, contentMargin, legendBoxBase.TBC.GB, legendBoxBase.m_colorCategory, texts, textIndex, out objectConsumed2, rotatedTextItems);
								}
								else
								{
									object legendObject2 = list[objectIndex];
									objectConsumed2 = true;
									Color color2 = legendBoxBase.m_colorSeriesTitle;
									// Here only SeriesBaseXY objects take their own title colour;
									// intensity layers keep m_colorSeriesTitle.
									if (legendBoxBase.m_bUseSeriesTitlesColors && legendObject2 is SeriesBaseXY)
									{										
										color2 = (legendObject2 as SeriesBaseXY).GetTitleBackColor();
									}
									uint checkBoxX2;
									uint checkBoxY2;
									uint itemX2;
									uint itemY2;
									int iconSize2;
									float iconScale2;
									int scaleX2;
									int scaleY2;
									// The horizontal aligner is passed onlyIntensitySeries where
									// the row-by-row branch passes hasIntensitySeries.
									LegendBoxContentAligner_SeriesText_Horizontal(legendBoxBase, legendBoxOffsetX, legendBoxOffsetY, contentMargin, horizontalScrollValue2, verticalScrollValue2, row, column, legendBoxBase.TBC.K, legendBoxBase.TBC.M, legendBoxBase.TBC.O, showIntensityScale, onlyIntensitySeries, out checkBoxX2, out checkBoxY2, out itemX2, out itemY2, out iconSize2, out iconScale2, out scaleX2, out scaleY2, ref legendBoxBase.TBC.KB);
									if (legendObject2 is IntensityGridSeries || legendObject2 is IntensityMeshSeries)
									{
										IntensitySeriesBase intensitySeriesBase2 = legendObject2 as IntensitySeriesBase;
										// The horizontal intensity drawer also takes TBC.T and
										// false in addition to the arguments of the row-by-row
										// version.
										DrawIntensityLegendItem_Horizontal(scaleX2, scaleY2, intensitySeriesBase2, legendBoxBase.TBC.HB, legendBoxBase.TBC.T, false, itemX2, itemY2, intensitySeriesBase2.m_bVisible, intensitySeriesBase2.m_bShowInLegendBox, intensitySeriesBase2.m_contourLineStyle.m_fWidth, intensitySeriesBase2.m_toneColor, IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeriesBase2), intensitySeriesBase2.m_title, intensitySeriesBase2.m_palette, intensitySeriesBase2.m_strUnitsText, 4, legendBoxBase.TBC.P, ref legendBoxBase.TBC.KB, ref legendBoxBase.TBC.LB, ref legendBoxBase.TBC.MB, texts, rotatedTextItems, legendBoxBase);
									}
									else
									{
										if (legendObject2 is PersistentSeriesRenderingIntensityLayer)
										{
											PersistentSeriesRenderingIntensityLayer intensityLayerSeries2 = legendObject2 as PersistentSeriesRenderingIntensityLayer;
											DrawIntensityLegendItem_Horizontal(scaleX2, scaleY2, intensityLayerSeries2, legendBoxBase.TBC.HB, legendBoxBase.TBC.T, false, itemX2, itemY2, true, intensityLayerSeries2.m_bShowTextInLegendBox, 0, Color.White, SurfaceFillStyle.PalettedByY, intensityLayerSeries2.m_titleItem.ZSB, intensityLayerSeries2.m_palette, intensityLayerSeries2.m_strUnitsText, 4, legendBoxBase.TBC.P, ref legendBoxBase.TBC.KB, ref legendBoxBase.TBC.LB, ref legendBoxBase.TBC.MB, texts, rotatedTextItems, legendBoxBase);
										}
										else
										{
                                            SeriesText_Standard(legendBoxBase, legendObject2 as SeriesBaseXY, texts[textIndex].A, color2, legendBoxBase.TBC.HB, itemX2, itemY2, legendBoxBase.MTB, iconSize2, iconScale2, legendBoxBase.NTB, legendBoxBase.OTB, checkBoxX2, checkBoxY2, legendBoxBase.m_bShowCheckboxes, ref rotatedTextItems);
										}
									}
								}
								if (objectConsumed2)
								{
									objectIndex++;
								}
								textIndex++;
							}
						}
						// Same draw-once-if-non-empty pattern as the row-by-row branch, restoring
						// the earlier clip afterwards.
						for (RectangleF rectangleF2 = GetLegendBoxContentRect(legendBoxBase, false); rectangleF2.Height > 0 && rectangleF2.Width > 0; )
						{
							RectangleF clipRect2 = m_rd.GetClipRect();
							m_rd.SetClipRect(rectangleF2);
							m_rd.DrawRotatedStringBatch(rotatedTextItems, false);
							m_rd.SetClipRect(clipRect2);
                            break;
						}

                        foreach (BatchTextDrawItem textItem in rotatedTextItems)
                        {
                            textItem.Dispose();
                        }							
					}
				}
			}
		}

		/// <summary>
		/// Cuts text and adds '...' in the end if it doesn't fit in textRect.
		/// Rectangle height is ignored
		/// </summary>
		private void FitTextToWidth(ref string text, Font font, BD measureText, ref RectangleF textRect)
		{
			// Null text is left unchanged.
			if (text == null)
			{
				return;
			}			
			// The full text is never measured; the first candidate already drops the last
			// character before appending the ellipsis.
			int length = text.Length - 1;			
			if (0 < length)
			{
				string cutText = text.Substring(0, length) + "...";
				Rectangle rectangle = measureText(cutText, font);
				// Removes one character per step and re-measures until the width fits; only the
				// width is compared. For example, for "Voltage" the candidates are "Voltag...",
				// "Volta..." and so on.
				while ((float)rectangle.Width > textRect.Width && 0 < length)
				{
					length--;
					if (0 < length)
					{
						cutText = text.Substring(0, length) + "...";
						rectangle = measureText(cutText, font);
					}
					else
					{
						// When no characters remain, the result is only the ellipsis, which is not
						// measured and may still be wider than the rectangle.
						cutText = "...";
						break;
					}
				}
				text = cutText;
				return;
			}
			// Text of zero or one character becomes the ellipsis alone.
			text = "...";
		}

		/// <summary>
		/// For each series type in a fixed order, adds a flagged label when its layoutData flag is
		/// set, then each series of that type shown in this box. layoutData is only read here.
		/// Intensity layers come last and are filtered only by m_bShowTextInLegendBox.
		/// </summary>
		private void AddSeriesTypeCategorizedItems(ref OH layoutData, List<ZG> texts, List<object> objects, int legendBoxIndex)
		{
			if (layoutData.RB)
			{
				texts.Add(new ZG("Free-form point-line series", Rectangle.Empty, true));
			}
			// Lists combined with ?? treat null as empty; the lists iterated directly are expected
			// to be non-null.
			foreach (FreeformPointLineSeries item in m_viewXY.m_listFreeformPointLineSeries ?? new FreeformPointLineSeries[0])
			{
				if (item.m_bShowInLegendBox && item.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item);
				}
			}
			if (layoutData.SB)
			{
				texts.Add(new ZG("Point-line series", Rectangle.Empty, true));
			}
			// Each series-type block adds a title entry and its object together, so texts and
			// objects stay aligned apart from the flagged labels.
			foreach (PointLineSeries pointLineSeries in m_viewXY.m_listPointLineSeries)
			{
				if (pointLineSeries.m_bShowInLegendBox && pointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(pointLineSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(pointLineSeries);
				}
			}
			if (layoutData.TB)
			{
				texts.Add(new ZG("Sample Data series", Rectangle.Empty, true));
			}
			foreach (SampleDataSeries item2 in m_viewXY.m_listSampleDataSeries ?? new SampleDataSeries[0])
			{
				if (item2.m_bShowInLegendBox && item2.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item2.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item2);
				}
			}
			if (layoutData.UB)
			{
				texts.Add(new ZG("Constant line series", Rectangle.Empty, true));
			}
			foreach (ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
			{
				if (constantLine.m_bShowInLegendBox && constantLine.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(constantLine.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(constantLine);
				}
			}
			if (layoutData.VB)
			{
				texts.Add(new ZG("Bar series", Rectangle.Empty, true));
			}
			foreach (BarSeries item3 in m_viewXY.m_listBarSeries ?? new BarSeries[0])
			{
				if (item3.m_bShowInLegendBox && item3.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item3.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item3);
				}
			}
			if (layoutData.WB)
			{
				texts.Add(new ZG("Bands", Rectangle.Empty, true));
			}
			foreach (Band item4 in m_viewXY.m_listBands ?? new Band[0])
			{
				if (item4.m_bShowInLegendBox && item4.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item4.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item4);
				}
			}
			if (layoutData.XB)
			{
				texts.Add(new ZG("Area series", Rectangle.Empty, true));
			}
			foreach (AreaSeries areaSeries in m_viewXY.m_listAreaSeries)
			{
				if (areaSeries.m_bShowInLegendBox && areaSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(areaSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(areaSeries);
				}
			}
			if (layoutData.YB)
			{
				texts.Add(new ZG("High-Low series", Rectangle.Empty, true));
			}
			foreach (HighLowSeries highLowSeries in m_viewXY.m_listHighLowSeries)
			{
				if (highLowSeries.m_bShowInLegendBox && highLowSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(highLowSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(highLowSeries);
				}
			}
			if (layoutData.ZB)
			{
				texts.Add(new ZG("Intensity-Grid series", Rectangle.Empty, true));
			}
			foreach (IntensityGridSeries item5 in m_viewXY.m_listIntensityGridSeries ?? new IntensityGridSeries[0])
			{
				if (item5.m_bShowInLegendBox && item5.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item5.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item5);
				}
			}
			if (layoutData.AC)
			{
				texts.Add(new ZG("Intensity-Mesh series", Rectangle.Empty, true));
			}
			foreach (IntensityMeshSeries meshSeries in m_viewXY.m_listIntensityMeshSeries)
			{
				if (meshSeries.m_bShowInLegendBox && meshSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(meshSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(meshSeries);
				}
			}
			if (layoutData.BC)
			{
				texts.Add(new ZG("Polygon series", Rectangle.Empty, true));
			}
			foreach (PolygonSeries item6 in m_viewXY.m_listPolygonSeries ?? new PolygonSeries[0])
			{
				if (item6.m_bShowInLegendBox && item6.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item6.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item6);
				}
			}
			if (layoutData.CC)
			{
				texts.Add(new ZG("Stock series", Rectangle.Empty, true));
			}
			foreach (StockSeries item7 in m_viewXY.m_listStockStickSeries ?? new StockSeries[0])
			{
				if (item7.m_bShowInLegendBox && item7.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item7.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item7);
				}
			}
			if (layoutData.FC)
			{
				texts.Add(new ZG("Constant line series", Rectangle.Empty, true));
			}
			foreach (LineCollection item8 in m_viewXY.m_listLineCollections ?? new LineCollection[0])
			{
				if (item8.m_bShowInLegendBox && item8.m_iLegendBoxIndex == legendBoxIndex)
				{
					texts.Add(new ZG(item8.m_title.m_strTitleText, Rectangle.Empty, false));
					objects.Add(item8);
				}
			}
			if (layoutData.DC)
			{
				texts.Add(new ZG("Intensity Layer", Rectangle.Empty, true));
			}
			//add Intensity Layer series			
			foreach (PersistentSeriesRenderingLayerBase persistentLayer in m_viewXY.YCC)
			{
				if (persistentLayer is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = persistentLayer as PersistentSeriesRenderingIntensityLayer;
					if (intensityLayer.m_bShowTextInLegendBox)
					{
						texts.Add(new ZG(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
						objects.Add(persistentLayer);
					}
				}
			}
		}

		/// <summary>
		/// Keeps textRect inside the legend box content area and returns true if there is space to draw rectangle.
		/// If the content area grows then textRect won't grow.
		/// </summary>
		private static bool FitRectInsideLegendBox(LegendBoxBase legendBox, ref RectangleF textRect, bool ignoreScrollBars = false)
		{
			// Clips textRect edge by edge against the content area and returns false as soon as
			// the rectangle lies wholly outside on one side.
			RectangleF rectangleF = GetLegendBoxContentRect(legendBox, ignoreScrollBars);
			if (textRect.X < rectangleF.X)
			{
				// Left edge: for a content area at X = 10 and text at X = 5 with width 20, the
				// width becomes 15 and X becomes 10.
				if (textRect.X + textRect.Width - 1f <= rectangleF.X)
				{
					return false;
				}
				textRect.Width -= rectangleF.X - textRect.X;
				textRect.X = rectangleF.X;
			}
			// Right edge: for a content area at X = 10 with width 100, text at X = 100 with width
			// 20 is cut to width 10.
			if (textRect.X + textRect.Width - 1f > rectangleF.X + rectangleF.Width - 1f)
			{
				if (textRect.X >= rectangleF.X + rectangleF.Width - 1f)
				{
					return false;
				}
				textRect.Width = rectangleF.X + rectangleF.Width - textRect.X;
			}
			// Top and bottom edges use the same checks on Y and Height.
			if (textRect.Y < rectangleF.Y)
			{
				if (textRect.Y + textRect.Height - 1f <= rectangleF.Y)
				{
					return false;
				}
				textRect.Height -= rectangleF.Y - textRect.Y;
				textRect.Y = rectangleF.Y;
			}
			if (textRect.Y + textRect.Height - 1f > rectangleF.Y + rectangleF.Height - 1f)
			{
				if (textRect.Y >= rectangleF.Y + rectangleF.Height - 1f)
				{
					return false;
				}
				textRect.Height = rectangleF.Y + rectangleF.Height - textRect.Y;
			}
			// Returns true only when both sides of the clipped rectangle remain positive.
			if (textRect.Height > 0f && textRect.Width > 0f)
			{
				return true;
			}
			return false;
		}

		private static RectangleF GetLegendBoxContentRect(LegendBoxBase legendBox, bool ignoreScrollBars = false)
		{
			// Starts from the border rectangle shrunk by the border width on each side. For
			// example, a 200×100 rectangle at 0,0 with border 2 becomes 196×96 at 2,2.
			var boundsRectangle = (RectangleF)legendBox.m_borderRect;
			boundsRectangle.X += legendBox.m_iBorderWidth;
			boundsRectangle.Y += legendBox.m_iBorderWidth;
			boundsRectangle.Width -= legendBox.m_iBorderWidth * 2;
			boundsRectangle.Height -= legendBox.m_iBorderWidth * 2;
			// Space for scroll bars is removed only for boxes that are not auto-sized, and only
			// when ignoreScrollBars is false.
			if (!legendBox.m_bAutoSize && !ignoreScrollBars)
			{
				if (legendBox.m_scrollBarVisibility == Arction.Wpf.Charting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Both || legendBox.m_scrollBarVisibility == Arction.Wpf.Charting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal)
				{
					// A horizontal bar takes its height plus twice its border width from the
					// bottom.
					boundsRectangle.Height -= legendBox.m_horizontalScrollBar.m_size.Height + 2f * legendBox.m_horizontalScrollBar.m_border.m_fWidth;
				}
				if (legendBox.m_scrollBarVisibility == Arction.Wpf.Charting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Both || legendBox.m_scrollBarVisibility == Arction.Wpf.Charting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Vertical)
				{
					boundsRectangle.Width -= legendBox.m_verticalScrollBar.m_size.Width + 2f * legendBox.m_verticalScrollBar.m_border.m_fWidth;
				}
			}
			// A negative origin is moved to 0 and its overhang taken from the size, which is
			// floored at 0. For example, X = -5 with width 20 gives X = 0 and width 15.
			if (boundsRectangle.X < 0f)
			{
				boundsRectangle.Width -= -boundsRectangle.X;
				if (boundsRectangle.Width < 0f)
				{
					boundsRectangle.Width = 0f;
				}
				boundsRectangle.X = 0f;
			}
			if (boundsRectangle.Y < 0f)
			{
				boundsRectangle.Height -= -boundsRectangle.Y;
				if (boundsRectangle.Height < 0f)
				{
					boundsRectangle.Height = 0f;
				}
				boundsRectangle.Y = 0f;
			}
			return boundsRectangle;
		}
	}
}
