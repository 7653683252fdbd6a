/*
 * Renders XY-chart legend boxes. RenderLegendBoxXY builds a list of entries for one box, choosing
 * them by series type, by Y axis or straight from the box's series list. It then walks a grid
 * whose order depends on the layout, handing each entry to a helper and gathering text into one
 * batch. The batch is drawn once, clipped to the content rectangle that GetLegendBoxContentRect
 * derives from the border rectangle, border width and scroll bars, and is then disposed.
 * CollectItemsBySeriesType supplies entries in a fixed type order, ClipToLegendBoxContent trims a
 * rectangle to the same content area, and FitTextToWidth shortens a string until it fits.
 */
using System;
using System.Drawing;
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, JE
    {
		/// <summary>
		/// Draws the legend box at legendBoxIndex in m_viewXY.m_listLegendBoxes. Entry text is
		/// collected into a batch rather than drawn per item, so that all of it is clipped to the
		/// content rectangle in a single call.
		/// </summary>
		private void RenderLegendBoxXY(int legendBoxIndex)
		{
			LegendBoxXY legendBox = m_viewXY.m_listLegendBoxes[legendBoxIndex];
			// A hidden box returns before LMC or MNC runs, so nothing about it is touched.
			if (!legendBox.m_bVisible)
			{
				return;
			}
			LMC(legendBox);
			int x = legendBox.QS.A;
			int y = legendBox.QS.C;
			// The stored offset is applied only when CP is false and an offset exists; otherwise
			// the box is drawn at the QS position as is.
			if (!legendBox.CP && legendBox.m_offset != null)
			{
				x += legendBox.m_offset.X;
				y += legendBox.m_offset.Y;
			}
			// Border width plus QS.I; the same margin is passed to MNC and to every placement
			// helper.
			int margin = legendBox.m_iBorderWidth + legendBox.QS.I;
			MNC(legendBox, x, y, legendBox.QS.F, legendBox.QS.H, margin, false);
			// When both lists are null or empty, only LMC and MNC run and no entries are built.
			if (legendBox.QS.PB != null && legendBox.QS.PB.Count > 0 || legendBox.QS.QB != null && legendBox.QS.QB.Count > 0)
			{
				// Stays true unless PB holds a non-intensity series shown in this box. Only the
				// column-by-column path passes it on, to PMC.
				bool onlyIntensitySeries = true;
				if (legendBox.QS.PB != null)
				{
					foreach (SeriesBaseXY series in legendBox.QS.PB)
					{
						if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
						{
							onlyIntensitySeries = false;
							break;
						}
					}
				}
				// items and itemObjects are read in step, but items may also hold entries with no
				// object behind them, so items can be longer than itemObjects.
				var items = new System.Collections.Generic.List<global::A.JD>();
				var itemObjects = new System.Collections.Generic.List<object>();
				// Receives each title through VGC's out parameter; its starting value is never
				// read.
				string title = "";
				if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
				{
					CollectItemsBySeriesType(ref legendBox.QS, items, itemObjects, legendBoxIndex);
				}
				else if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes)
				{
					// Counts the position in m_listYAxes and is compared with each series'
					// m_iAssignYAxisIndex, so axes are matched by list order, not by reference.
					int yAxisIndex = 0;
					if (m_viewXY.m_listYAxes != null)
					{
						foreach (AxisY axisY in m_viewXY.m_listYAxes)
						{
							// Adds at most one entry for the axis, and only when some series in PB
							// on that axis is shown in this box; break prevents a repeat per
							// matching series.
							foreach (SeriesBaseXY series in legendBox.QS.PB)
							{
								if (yAxisIndex == series.m_iAssignYAxisIndex && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
								{
									items.Add(new global::A.JD(axisY.m_title.m_strTitleText, Rectangle.Empty, true));
									break;
								}
							}
							System.Collections.Generic.IEnumerable<SeriesBaseXY> seriesOfAxisY = m_viewXY.GetSeriesOfAxisY(axisY);
							foreach (SeriesBaseXY axisSeries in seriesOfAxisY)
							{
								// A series is listed under the axis only if VGC returns true, it
								// belongs to this box, and its assigned index matches the current
								// axis.
								if (axisSeries.VGC(out title) && axisSeries.m_iLegendBoxIndex == legendBoxIndex && axisSeries.m_iAssignYAxisIndex == yAxisIndex)
								{
									items.Add(new global::A.JD(title, Rectangle.Empty, false));
									itemObjects.Add(axisSeries);
								}
							}
							yAxisIndex++;
						}
					}
					// Intensity layers are appended after all axes and are not filtered by
					// legendBoxIndex, so every box categorized this way lists them.
					foreach (PersistentSeriesRenderingLayerBase layerBase in m_viewXY.BU)
					{
						if (layerBase is PersistentSeriesRenderingIntensityLayer)
						{
							PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
							if (intensityLayer.m_bShowTextInLegendBox)
							{
								items.Add(new global::A.JD(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
								itemObjects.Add(layerBase);
							}
						}
					}
				}
				else
				{
					// Here only VGC decides; the series' legend box index is not checked.
					foreach (SeriesBaseXY series in legendBox.QS.PB)
					{
						if (series.VGC(out title))
						{
							items.Add(new global::A.JD(title, Rectangle.Empty, false));
							itemObjects.Add(series);
						}
					}
					foreach (PersistentSeriesRenderingLayerBase layerBase in m_viewXY.BU)
					{
						if (layerBase is PersistentSeriesRenderingIntensityLayer)
						{
							PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
							if (intensityLayer.m_bShowTextInLegendBox)
							{
								items.Add(new global::A.JD(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
								itemObjects.Add(layerBase);
							}
						}
					}
				}
				// itemIndex walks items and objectIndex walks itemObjects. They diverge whenever
				// an entry has no object.
				int itemIndex = 0;
				int objectIndex = 0;
				bool hasIntensityScales = legendBox.QS.QB != null && legendBox.QS.QB.Count > 0;
				// The scale is shown only when the box has intensity scales and its
				// intensity-scale setting is visible.
				bool showIntensityScale = hasIntensityScales && legendBox.m_legendBoxIntensityScale.m_bVisible;
				// Horizontal layouts fill row by row through OMC and RMC; every other layout takes
				// the column-by-column path below through PMC and QMC.
				if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					// Scroll positions are truncated to whole pixels and default to 0 when a
					// scroll bar is absent.
					int hScroll = (legendBox.m_horizontalScrollBar != null) ? ((int)legendBox.m_horizontalScrollBar.Value) : 0;
					int vScroll = (legendBox.m_verticalScrollBar != null) ? ((int)legendBox.m_verticalScrollBar.Value) : 0;
					var batchItems = new System.Collections.Generic.List<BatchTextDrawItem>();
					for (int row = 0; row < legendBox.QS.J; row++)
					{
						for (int col = 0; col < legendBox.QS.L; col++)
						{
							// break leaves only the inner loop; later rows re-check and break at
							// once, so running out of either list ends placement.
							if (itemIndex >= items.Count || objectIndex >= itemObjects.Count)
							{
								break;
							}
							bool advanceObject;
							// Entries with F set go to BNC, which decides through advanceObject
							// whether an object is consumed; every other entry consumes exactly
							// one object.
							if (items[itemIndex].F)
							{
								BNC(legendBox, x, y, col, row, legendBox.QS.M, legendBox.QS.K, hScroll, vScroll, margin, legendBox.QS.GB, legendBox.m_colorCategory, items, itemIndex, out advanceObject, batchItems);
							}
							else
							{
								advanceObject = true;
								object item = itemObjects[objectIndex];
								Color titleColor = legendBox.m_colorSeriesTitle;
								// With series title colors enabled, a series supplies its color
								// through WGC and an intensity layer through its title item;
								// otherwise the box's shared title color is used.
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									if (item is SeriesBaseXY)
									{
										titleColor = (item as SeriesBaseXY).WGC();
									}
									else if (item is PersistentSeriesRenderingIntensityLayer)
									{
										titleColor = (item as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
									}
								}
								// Computes the checkbox, text, icon and scale coordinates for this
								// cell; the same coordinates drive all three branches below.
								OMC(legendBox, x, y, margin, hScroll, vScroll, row, col, legendBox.QS.K, legendBox.QS.M, legendBox.QS.O, showIntensityScale, hasIntensityScales, out var checkboxX, out var checkboxY, out var textX, out var textY, out var iconX, out var iconY, out var scaleX, out var scaleY, ref legendBox.QS.KB);
								// Grid and mesh series pass their own visibility, contour width,
								// tone color, fill style, title, palette and units to RMC.
								if (item is IntensityGridSeries || item is IntensityMeshSeries)
								{
									IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
									RMC(scaleX, scaleY, textX, textY, intensitySeries, legendBox.QS.HB, intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox, intensitySeries.m_contourLineStyle.m_fWidth, intensitySeries.m_toneColor, IntensityMeshSeries.QYD(intensitySeries), intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strUnitsText, 4, legendBox.QS.P, ref legendBox.QS.KB, ref legendBox.QS.LB, ref legendBox.QS.MB, items, batchItems, legendBox);
								}
								else if (item is PersistentSeriesRenderingIntensityLayer)
								{
									PersistentSeriesRenderingIntensityLayer layer = item as PersistentSeriesRenderingIntensityLayer;
									// A layer has no such properties, so it passes fixed values:
									// visible true, contour width 0, white tone and PalettedByY
									// fill.
									RMC(scaleX, scaleY, textX, textY, layer, legendBox.QS.HB, true, layer.m_bShowTextInLegendBox, 0.0, Color.White, SurfaceFillStyle.PalettedByY, layer.m_titleItem.JCB, layer.m_palette, layer.m_strUnitsText, 4, legendBox.QS.P, ref legendBox.QS.KB, ref legendBox.QS.LB, ref legendBox.QS.MB, items, batchItems, legendBox);
								}
								else
								{
									// Any other object is treated as a SeriesBaseXY and drawn by
									// GZC with the entry's A text.
									GZC(legendBox, item as SeriesBaseXY, items[itemIndex].A, titleColor, legendBox.QS.HB, textX, textY, legendBox.RQ, iconX, iconY, legendBox.SQ, legendBox.TQ, checkboxX, checkboxY, legendBox.m_bShowCheckboxes, ref batchItems);
								}
							}
							// Advancing the object cursor only when told keeps itemObjects aligned
							// with the entries that consume an object.
							if (advanceObject)
							{
								objectIndex++;
							}
							itemIndex++;
						}
					}
					RectangleF contentRect = GetLegendBoxContentRect(legendBox, false);
					// An empty or inverted content area skips drawing, but the clip region is
					// untouched and the batch is still disposed.
					if (contentRect.Height > 0f && contentRect.Width > 0f)
					{
						RectangleF clipRect = m_rd.GetClipRect();
						// The previous clip rectangle is saved and restored, so later chart
						// drawing is not limited to the legend.
						m_rd.SetClipRect(contentRect);
						m_rd.DrawRotatedStringBatch(batchItems, false);
						m_rd.SetClipRect(clipRect);
					}
					// Every batch item is disposed whether or not it was drawn.
					foreach (BatchTextDrawItem batchTextDrawItem in batchItems)
					{
						batchTextDrawItem.Dispose();
					}
					// Returning here keeps the column-by-column path from running a second pass
					// for horizontal layouts.
					return;
				}
				int hScrollValue = (legendBox.m_horizontalScrollBar != null) ? ((int)legendBox.m_horizontalScrollBar.Value) : 0;
				int vScrollValue = (legendBox.m_verticalScrollBar != null) ? ((int)legendBox.m_verticalScrollBar.Value) : 0;
				var columnBatchItems = new System.Collections.Generic.List<BatchTextDrawItem>();
				// Column-major order: a column is filled top to bottom before the next one starts.
				for (int col = 0; col < legendBox.QS.L; col++)
				{
					for (int row = 0; row < legendBox.QS.J; row++)
					{
						if (itemIndex >= items.Count || objectIndex >= itemObjects.Count)
						{
							break;
						}
						bool advanceObject;
						if (items[itemIndex].F)
						{
							BNC(legendBox, x, y, col, row, legendBox.QS.M, legendBox.QS.K, hScrollValue, vScrollValue, margin, legendBox.QS.GB, legendBox.m_colorCategory, items, itemIndex, out advanceObject, columnBatchItems);
						}
						else
						{
							object item = itemObjects[objectIndex];
							advanceObject = true;
							Color titleColor = legendBox.m_colorSeriesTitle;
							// Unlike the row-by-row path, only SeriesBaseXY items take their own
							// title color; intensity layers keep the box's color.
							if (legendBox.m_bUseSeriesTitlesColors && item is SeriesBaseXY)
							{
								titleColor = (item as SeriesBaseXY).WGC();
							}
							// PMC gets onlyIntensitySeries where OMC got hasIntensityScales.
							PMC(legendBox, x, y, margin, hScrollValue, vScrollValue, row, col, legendBox.QS.K, legendBox.QS.M, legendBox.QS.O, showIntensityScale, onlyIntensitySeries, out var checkboxX, out var checkboxY, out var textX, out var textY, out var iconX, out var iconY, out var scaleX, out var scaleY, ref legendBox.QS.KB);
							if (item is IntensityGridSeries || item is IntensityMeshSeries)
							{
								IntensitySeriesBase intensitySeries2 = item as IntensitySeriesBase;
								QMC(scaleX, scaleY, intensitySeries2, legendBox.QS.HB, legendBox.QS.T, false, textX, textY, intensitySeries2.m_bVisible, intensitySeries2.m_bShowInLegendBox, intensitySeries2.m_contourLineStyle.m_fWidth, intensitySeries2.m_toneColor, IntensityMeshSeries.QYD(intensitySeries2), intensitySeries2.m_title, intensitySeries2.m_palette, intensitySeries2.m_strUnitsText, 4, legendBox.QS.P, ref legendBox.QS.KB, ref legendBox.QS.LB, ref legendBox.QS.MB, items, columnBatchItems, legendBox);
							}
							else if (item is PersistentSeriesRenderingIntensityLayer)
							{
								PersistentSeriesRenderingIntensityLayer layer2 = item as PersistentSeriesRenderingIntensityLayer;
								QMC(scaleX, scaleY, layer2, legendBox.QS.HB, legendBox.QS.T, false, textX, textY, true, layer2.m_bShowTextInLegendBox, 0.0, Color.White, SurfaceFillStyle.PalettedByY, layer2.m_titleItem.JCB, layer2.m_palette, layer2.m_strUnitsText, 4, legendBox.QS.P, ref legendBox.QS.KB, ref legendBox.QS.LB, ref legendBox.QS.MB, items, columnBatchItems, legendBox);
							}
							else
							{
								GZC(legendBox, item as SeriesBaseXY, items[itemIndex].A, titleColor, legendBox.QS.HB, textX, textY, legendBox.RQ, iconX, iconY, legendBox.SQ, legendBox.TQ, checkboxX, checkboxY, legendBox.m_bShowCheckboxes, ref columnBatchItems);
							}
						}
						if (advanceObject)
						{
							objectIndex++;
						}
						itemIndex++;
					}
				}
				RectangleF columnContentRect = GetLegendBoxContentRect(legendBox, false);
				// Same clip-draw-restore-dispose sequence as the horizontal path.
				if (columnContentRect.Height > 0f && columnContentRect.Width > 0f)
				{
					RectangleF clipRect = m_rd.GetClipRect();
					m_rd.SetClipRect(columnContentRect);
					m_rd.DrawRotatedStringBatch(columnBatchItems, false);
					m_rd.SetClipRect(clipRect);
				}
				foreach (BatchTextDrawItem batchTextDrawItem in columnBatchItems)
				{
					batchTextDrawItem.Dispose();
				}
			}
		}
		
			/// <summary>
			/// Shortens text one character at a time until its measured width fits within bounds.X
			/// + bounds.Width - margin, appending the HM.C(28832) suffix. With X = 10, Width = 100
			/// and margin 5 the limit is 105; a ten-character string too wide for it is tried as
			/// nine characters plus suffix, then eight, and so on.
			/// </summary>
			private void FitTextToWidth(ref string text, Font font, CC measureText, ref RectangleF bounds, int margin)
			{
				// Null text is left as null.
				if (text != null)
				{
					int length = text.Length - 1;
					// length starts at Length - 1, so text of zero or one character skips
					// measuring and becomes the suffix alone.
					if (0 < length)
					{
						string truncated = text;
						Rectangle size = measureText(truncated, font);
						while (bounds.Width + bounds.X - margin < size.Width && 0 < length)
						{
							length--;
							// Once no characters remain, the suffix alone is used without
							// re-measuring; length is then 0 and the loop ends even if the suffix
							// is still too wide.
							if (0 < length)
							{
								truncated = text.Substring(0, length) + global::A.HM.C(28832);
								size = measureText(truncated, font);
							}
							else
							{
								truncated = global::A.HM.C(28832);
							}
						}
						text = truncated;
						return;
					}
					text = global::A.HM.C(28832);
				}
		}
			
		/// <summary>
		/// Appends entries in a fixed type order: freeform point-line, point-line, sample data,
		/// constant lines, bars, bands, areas, high-low, intensity grid, intensity mesh, polygons,
		/// stock, line collections, then intensity layers. Each group may be preceded by a header
		/// entry when its flag in legendData is set; series are listed only if shown in the legend
		/// and assigned to legendBoxIndex. Header entries add nothing to itemObjects, which is why
		/// the two lists can differ in length.
		/// </summary>
		private void CollectItemsBySeriesType(ref global::A.YD legendData, System.Collections.Generic.List<global::A.JD> items, System.Collections.Generic.List<object> itemObjects, int legendBoxIndex)
		{
			if (legendData.RB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28835), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listFreeformPointLineSeries != null)
			{
				foreach (FreeformPointLineSeries freeformPointLineSeries in m_viewXY.m_listFreeformPointLineSeries)
				{
					if (freeformPointLineSeries.m_bShowInLegendBox && freeformPointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(freeformPointLineSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(freeformPointLineSeries);
					}
				}
			}
			if (legendData.SB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28864), Rectangle.Empty, true));
			}
			foreach (PointLineSeries pointLineSeries in m_viewXY.m_listPointLineSeries)
			{
				if (pointLineSeries.m_bShowInLegendBox && pointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					items.Add(new global::A.JD(pointLineSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					itemObjects.Add(pointLineSeries);
				}
			}
			if (legendData.TB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28887), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listSampleDataSeries != null)
			{
				foreach (SampleDataSeries sampleDataSeries in m_viewXY.m_listSampleDataSeries)
				{
					if (sampleDataSeries.m_bShowInLegendBox && sampleDataSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(sampleDataSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(sampleDataSeries);
					}
				}
			}
			if (legendData.UB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28910), Rectangle.Empty, true));
			}
			foreach (ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
			{
				if (constantLine.m_bShowInLegendBox && constantLine.m_iLegendBoxIndex == legendBoxIndex)
				{
					items.Add(new global::A.JD(constantLine.m_title.m_strTitleText, Rectangle.Empty, false));
					itemObjects.Add(constantLine);
				}
			}
			if (legendData.VB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28939), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listBarSeries != null)
			{
				foreach (BarSeries barSeries in m_viewXY.m_listBarSeries)
				{
					if (barSeries.m_bShowInLegendBox && barSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(barSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(barSeries);
					}
				}
			}
			if (legendData.WB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28948), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listBands != null)
			{
				foreach (Band band in m_viewXY.m_listBands)
				{
					if (band.m_bShowInLegendBox && band.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(band.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(band);
					}
				}
			}
			if (legendData.XB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28959), Rectangle.Empty, true));
			}
			foreach (AreaSeries areaSeries in m_viewXY.m_listAreaSeries)
			{
				if (areaSeries.m_bShowInLegendBox && areaSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					items.Add(new global::A.JD(areaSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					itemObjects.Add(areaSeries);
				}
			}
			if (legendData.YB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28970), Rectangle.Empty, true));
			}
			foreach (HighLowSeries highLowSeries in m_viewXY.m_listHighLowSeries)
			{
				if (highLowSeries.m_bShowInLegendBox && highLowSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					items.Add(new global::A.JD(highLowSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					itemObjects.Add(highLowSeries);
				}
			}
			if (legendData.ZB)
			{
				items.Add(new global::A.JD(global::A.HM.C(28991), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listIntensityGridSeries != null)
			{
				foreach (IntensityGridSeries intensityGridSeries in m_viewXY.m_listIntensityGridSeries)
				{
					if (intensityGridSeries.m_bShowInLegendBox && intensityGridSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(intensityGridSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(intensityGridSeries);
					}
				}
			}
			if (legendData.AC)
			{
				items.Add(new global::A.JD(global::A.HM.C(29022), Rectangle.Empty, true));
			}
			foreach (IntensityMeshSeries intensityMeshSeries in m_viewXY.m_listIntensityMeshSeries)
			{
				if (intensityMeshSeries.m_bShowInLegendBox && intensityMeshSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					items.Add(new global::A.JD(intensityMeshSeries.m_title.m_strTitleText, Rectangle.Empty, false));
					itemObjects.Add(intensityMeshSeries);
				}
			}
			if (legendData.BC)
			{
				items.Add(new global::A.JD(global::A.HM.C(29055), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listPolygonSeries != null)
			{
				foreach (PolygonSeries polygonSeries in m_viewXY.m_listPolygonSeries)
				{
					if (polygonSeries.m_bShowInLegendBox && polygonSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(polygonSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(polygonSeries);
					}
				}
			}
			if (legendData.CC)
			{
				items.Add(new global::A.JD(global::A.HM.C(29072), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listStockStickSeries != null)
			{
				foreach (StockSeries stockSeries in m_viewXY.m_listStockStickSeries)
				{
					if (stockSeries.m_bShowInLegendBox && stockSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(stockSeries.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(stockSeries);
					}
				}
			}
			if (legendData.FC)
			{
				items.Add(new global::A.JD(global::A.HM.C(28910), Rectangle.Empty, true));
			}
			if (m_viewXY.m_listLineCollections != null)
			{
				foreach (LineCollection lineCollection in m_viewXY.m_listLineCollections)
				{
					if (lineCollection.m_bShowInLegendBox && lineCollection.m_iLegendBoxIndex == legendBoxIndex)
					{
						items.Add(new global::A.JD(lineCollection.m_title.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(lineCollection);
					}
				}
			}
			if (legendData.DC)
			{
				items.Add(new global::A.JD(global::A.HM.C(29083), Rectangle.Empty, true));
			}
			// Intensity layers are listed whenever their text is enabled, with no legend box index
			// check.
			foreach (PersistentSeriesRenderingLayerBase layerBase in m_viewXY.BU)
			{
				if (layerBase is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
					if (intensityLayer.m_bShowTextInLegendBox)
					{
						items.Add(new global::A.JD(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
						itemObjects.Add(layerBase);
					}
				}
			}
		}
			
			/// <summary>
			/// Trims rect in place to the legend's content rectangle, treating right and bottom
			/// edges as inclusive pixels. With content X = 10, Width = 100 (last pixel 109), a rect
			/// at X = 5, Width = 20 becomes X = 10, Width = 15; one at X = 100, Width = 20 becomes
			/// Width = 10. Returns false when rect lies wholly outside or ends up empty.
			/// </summary>
			private static bool ClipToLegendBoxContent(LegendBoxBase legendBox, ref RectangleF rect, bool ignoreScrollBars = false)
			{
				RectangleF contentRect = GetLegendBoxContentRect(legendBox, ignoreScrollBars);
				if (rect.X < contentRect.X)
				{
					// A rect whose last pixel is at or left of the content's first pixel is wholly
					// outside, so clipping stops.
					if (rect.X + rect.Width - 1f <= contentRect.X)
					{
						return false;
					}
					rect.Width -= contentRect.X - rect.X;
					rect.X = contentRect.X;
				}
				// Right edge past the content's last pixel: width is cut to end at the content's
				// right edge, unless rect starts at or beyond that last pixel.
				if (rect.X + rect.Width - 1f > contentRect.X + contentRect.Width - 1f)
				{
					if (rect.X >= contentRect.X + contentRect.Width - 1f)
					{
						return false;
					}
					rect.Width = contentRect.X + contentRect.Width - rect.X;
				}
				if (rect.Y < contentRect.Y)
				{
					if (rect.Y + rect.Height - 1f <= contentRect.Y)
					{
						return false;
					}
					rect.Height -= contentRect.Y - rect.Y;
					rect.Y = contentRect.Y;
				}
				if (rect.Y + rect.Height - 1f > contentRect.Y + contentRect.Height - 1f)
				{
					if (rect.Y >= contentRect.Y + contentRect.Height - 1f)
					{
						return false;
					}
					rect.Height = contentRect.Y + contentRect.Height - rect.Y;
				}
				// Reached only when rect overlapped on every side; clipping may still leave zero
				// size.
				return rect.Height > 0f && rect.Width > 0f;
			}
	
				/// <summary>
				/// Shrinks m_borderRect by the border width on every side, then by visible scroll
				/// bars, then clamps a negative origin to 0. A border rect at (-5, 20) sized 50 x
				/// 30 with border 2 becomes (-3, 22, 46, 26), then (0, 22, 43, 26).
				/// </summary>
				private static RectangleF GetLegendBoxContentRect(LegendBoxBase legendBox, bool ignoreScrollBars = false)
				{
					RectangleF rectangleF = legendBox.m_borderRect;
					rectangleF.X += legendBox.m_iBorderWidth;
					rectangleF.Y += legendBox.m_iBorderWidth;
					rectangleF.Width -= legendBox.m_iBorderWidth * 2;
					rectangleF.Height -= legendBox.m_iBorderWidth * 2;
					// Scroll bar space is reserved only for fixed-size boxes and only when the
					// caller does not ask to ignore it; visibility is taken from the setting, not
					// from the bars' state.
					if (!legendBox.m_bAutoSize && !ignoreScrollBars)
					{
						if (legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Both || legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal)
						{
							// The horizontal bar takes its height plus two border widths from the
							// bottom.
							rectangleF.Height -= legendBox.m_horizontalScrollBar.m_size.Height + 2f * legendBox.m_horizontalScrollBar.m_border.m_fWidth;
						}
						if (legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Both || legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Vertical)
						{
							rectangleF.Width -= legendBox.m_verticalScrollBar.m_size.Width + 2f * legendBox.m_verticalScrollBar.m_border.m_fWidth;
						}
					}
					// A negative origin is moved to 0 and the overhang taken off the size, floored
					// at 0, so the rectangle never starts off the drawing area.
					if (rectangleF.X < 0f)
					{
						rectangleF.Width -= -rectangleF.X;
						if (rectangleF.Width < 0f)
						{
							rectangleF.Width = 0f;
						}
						rectangleF.X = 0f;
					}
					if (rectangleF.Y < 0f)
					{
						rectangleF.Height -= -rectangleF.Y;
						if (rectangleF.Height < 0f)
						{
							rectangleF.Height = 0f;
						}
						rectangleF.Y = 0f;
					}
					return rectangleF;
				}
			
	}
}
