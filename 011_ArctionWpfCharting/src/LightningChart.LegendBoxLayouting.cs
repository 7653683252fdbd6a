/*
 * Draws the legend boxes of the XY view. RenderLegendBox lays out one box by index and draws its
 * frame. It then collects a list of titles and a list of the series or intensity layers they
 * belong to, according to the box's categorization. It walks a grid of cells, placing one title
 * per cell, and gathers the text into a batch drawn once, clipped to the box content area.
 * AddSeriesByType builds the two lists grouped by series kind. GetLegendBoxContentRect and
 * FitRectangleToLegendBox compute and clip to the inner box area, and FitTextToRectangle shortens
 * text to fit a width.
 */
namespace Arction.Wpf.Charting
{
	using System;
	using System.Linq;
	using System.Runtime.Remoting.Messaging;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Automation.Peers;
	using System.Windows.Media;
	using System.Collections.Generic;
	using System.Windows.Threading;

	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.Views;
	using Arction.Wpf.Charting.Views.ViewPie3D;
	using Arction.Wpf.Charting.Views.View3D;
	using Arction.Wpf.Charting.Titles;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;


	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region RenderLegendBox (private)

		/// <summary>
		/// Legend box layouting.
		/// </summary>
		private void RenderLegendBox(int legendBoxIndex)
		{
			// The index goes straight into m_listLegendBoxes with no range check here, so the
			// caller must pass an index of an existing box.
			LegendBoxXY legendBox = m_viewXY.m_listLegendBoxes[legendBoxIndex];

			// A hidden box returns before dmwjt runs, so its layout data in cjkpo is not refreshed
			// and nothing is drawn, not even the frame.
			if (!legendBox.m_bVisible)
				return;

			// Layout the legend box.
			dmwjt(legendBox);

			#region Render the layouted legend box content

			// Calculate the total box position & size.
			int totalLegendBoxX = legendBox.cjkpo.esaow;
			// The layout position from cjkpo is the base position; every frame, cell and clip
			// computation below starts from totalLegendBoxX/Y.
			int totalLegendBoxY = legendBox.cjkpo.esaox;
			// The user offset is added only when cjklq is false and m_offset exists. For example,
			// a layout position (100, 50) with offset (10, -5) gives (110, 45).
			if (!legendBox.cjklq && legendBox.m_offset != null)
			{
				totalLegendBoxX += legendBox.m_offset.X;
				totalLegendBoxY += legendBox.m_offset.Y;
			}

			// The box's own border width is combined with esapa from the layout. For example, 2 +
			// 3 gives 5. The same sum is passed to the frame drawing and to every cell placement
			// call.
			int borderWidth = legendBox.m_iBorderWidth + legendBox.cjkpo.esapa;
			// The frame is drawn before the item check below, so a box with no items still shows
			// its frame.
			dmwkw(legendBox, totalLegendBoxX, totalLegendBoxY, legendBox.cjkpo.esaoy, legendBox.cjkpo.esaoz, borderWidth, false);

			// Continue rendering only if there are items to show.
			if ((legendBox.cjkpo.esaqa != null && legendBox.cjkpo.esaqa.Count > 0) || (legendBox.cjkpo.esaqb != null && legendBox.cjkpo.esaqb.Count > 0))
			{
				// Stays true only when no non-intensity series in esaqa is shown in this box. Only
				// the second layout branch passes it on, to dmwjx.
				bool bUseWholeViewBoundary = true;
				if (legendBox.cjkpo.esaqa != null)
				{
					foreach (SeriesBaseXY series in legendBox.cjkpo.esaqa)
					{
						if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
						{
							bUseWholeViewBoundary = false;
							break;
						}
					}
				}

				// The two lists run in parallel but are not equal in length. Entries added with a
				// true third argument (group or axis titles) have no counterpart in listSeries,
				// while every other title is followed by adding its series or layer.
				List<fxplb> listTitles = new List<fxplb>();
				List<object> listSeries = new List<object>();
				// Receives each series' legend text from yvwgm; it is only used when yvwgm returns
				// true.
				string text = "";

				// SeriesType groups entries by kind through AddSeriesByType, and YAxes groups them
				// under Y axis titles. Any other value keeps the order of esaqa.
				switch (legendBox.m_enumCategorization)
				{
					case LegendBoxCategorization.SeriesType:
					{
						// Categorize by series type.
						AddSeriesByType(ref legendBox.cjkpo, listTitles, listSeries, legendBoxIndex);
						break;
					}
					case LegendBoxCategorization.YAxes:
					{
						#region Y axes -categorization

						// Categorize by Y axes.
						int iY = 0;
						// iY is the position of the axis in m_listYAxes and is compared with each
						// series' m_iAssignYAxisIndex, so it must advance for every axis,
						// including axes that add nothing.
						if (m_viewXY.m_listYAxes != null)
						{
							foreach (AxisY axisY in m_viewXY.m_listYAxes ?? fxpjw<AxisY>.fiqbw)
							{
								// Add axis title if any series of the box is linked to this axis.
								foreach (SeriesBaseXY series in legendBox.cjkpo.esaqa)
								{
									// At most one axis title is added per axis, and only if some
									// series in esaqa on this axis is shown in this box. For
									// example, two such series on axis 0 produce one axis title,
									// followed by both series titles from the loop below.
									if (iY == series.m_iAssignYAxisIndex && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
									{
										listTitles.Add(new fxplb(axisY.m_title.m_strTitleText, RectangleRD.Empty, true));
										break;
									}
								}

								// Add title for each linked series.
								foreach (SeriesBaseXY series in m_viewXY.GetSeriesOfAxisY(axisY))
								{
									// Series returned for the axis are filtered again by box index
									// and by axis index. Only those for which yvwgm returns true
									// get a title entry and a series entry.
									if (series.yvwgm(out text) && series.m_iLegendBoxIndex == legendBoxIndex && series.m_iAssignYAxisIndex == iY)
									{
										listTitles.Add(new fxplb(text, RectangleRD.Empty, false));
										listSeries.Add(series);
									}
								}

								iY++;
							}
						}

						// Add titles for each intensity layer.
						foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.cjkrr)
						{
							// Intensity layers are appended after all axes. They are not filtered
							// by box index; only m_bShowTextInLegendBox decides whether they are
							// listed.
							if (layer is PersistentSeriesRenderingIntensityLayer)
							{
								PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
								if (intensityLayer.m_bShowTextInLegendBox)
								{
									listTitles.Add(new fxplb(intensityLayer.m_titleItem.m_strTitleText, RectangleRD.Empty, false));
									listSeries.Add(layer);
								}
							}
						}

						break;

						#endregion
					}
					default:
					{
						#region No categorization

						//
						// No categorization - render the series of the box in the order they are in a collection.
						//

						// Series.
						foreach (SeriesBaseXY series in legendBox.cjkpo.esaqa)
						{
							// With no categorization, yvwgm alone decides whether a series in
							// esaqa gets an entry; there is no box index check in this loop.
							if (series.yvwgm(out text))
							{
								listTitles.Add(new fxplb(text, RectangleRD.Empty, false));
								listSeries.Add(series);
							}
						}

						// Intensity layers.
						foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.cjkrr)
						{
							if (layer is PersistentSeriesRenderingIntensityLayer)
							{
								PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
								if (intensityLayer.m_bShowTextInLegendBox)
								{
									listTitles.Add(new fxplb(intensityLayer.m_titleItem.m_strTitleText, RectangleRD.Empty, false));
									listSeries.Add(layer);
								}
							}
						}

						break;

						#endregion
					}
				}

				// Continue rendering only if there are items to show.
				int iLastTitleIndex = 0;
				// iLastTitleIndex advances on every filled cell, and iLastSeriesIndex only when a
				// cell consumed a series. For example, titles [axis, A, B] with series [A, B]:
				// cell 0 draws the axis title (series index stays 0), cell 1 draws A, and cell 2
				// draws B.
				int iLastSeriesIndex = 0;
				// The scale flag depends on esaqb having entries; the visible flag additionally
				// needs the box's intensity scale to be visible. Both feed the cell position
				// calculation.
				bool useIntensityLegendScale	= legendBox.cjkpo.esaqb != null && legendBox.cjkpo.esaqb.Count > 0;
				bool intensityScaleVisible		= useIntensityLegendScale && legendBox.m_legendBoxIntensityScale.m_bVisible;
				
				// In this branch the outer loop counts rows up to esapb and the inner loop counts
				// cols up to esapd. Consecutive items therefore take consecutive cols values
				// within one rows value.
				if (legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					// Categorize to columns first from top to bottom and then begin new column.
					int hsv = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					// Scroll positions are truncated to whole pixels (12.7 becomes 12) and are 0
					// when the bar object is absent. They shift each cell's computed position.
					int vsv = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
					// Text from all cells, titles included, is collected here and drawn in one
					// call after the loops. Each item is disposed afterwards.
					List<BatchTextDrawItem> itemsToRender = new List<BatchTextDrawItem>();
					// Set by dmwkj for text cells and forced to true for series cells. It decides
					// whether the series index moves on.
					bool bContinueLoop = false;

					// At most esapb × esapd cells are visited. For example, 2 × 3 cells show at
					// most 6 entries, and any further titles are not drawn.
					for (int rows = 0; rows < legendBox.cjkpo.esapb; rows++)
					{
						for (int cols = 0; cols < legendBox.cjkpo.esapd; cols++)
						{
							// This break leaves only the inner loop. Each later pass of the outer
							// loop breaks again at once, so the remaining cells stay empty.
							if (iLastTitleIndex >= listTitles.Count || iLastSeriesIndex >= listSeries.Count)
								break;

							//
							// Render the current item (title or series).
							//

							if (listTitles[iLastTitleIndex].pfvgb)
							{
								// Render text.
								dmwkj(
									legendBox,
									totalLegendBoxX, totalLegendBoxY,
									cols, rows,
									legendBox.cjkpo.esape, legendBox.cjkpo.esapc,
									hsv, vsv,
									borderWidth,
									legendBox.cjkpo.esapr, legendBox.cjkpn,
									listTitles,
									iLastTitleIndex,
									out bContinueLoop,
									itemsToRender);
							}
							else
							{
								#region Render series

								// A series cell always consumes one series, so the series index
								// advances after it.
								bContinueLoop = true;
								object series = listSeries[iLastSeriesIndex];
								// cjknk is the default text color. With m_bUseSeriesTitlesColors
								// set, a series uses yvwgn and an intensity layer uses its title
								// item's cjkkl.
								ColorRD titleColor = legendBox.cjknk;
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									if (series is SeriesBaseXY)
										titleColor = (series as SeriesBaseXY).yvwgn();
									else if (series is PersistentSeriesRenderingIntensityLayer)
										titleColor = (series as PersistentSeriesRenderingIntensityLayer).m_titleItem.cjkkl;
								}
								
								// All of these are filled by dmwjw: start, marker, text offset and
								// span, and scale positions for the current cell.
								int startX, startY, markerX, markerY, textOffset, textSpan, scaleX, scaleY;
								
								// The cell position comes from the grid indices, the box position,
								// border, scroll offsets and the sizes esapc, esape and esapf from
								// the layout. esapv is updated in place and passed on to the scale
								// drawing below.
								dmwjw(
									legendBox,
									totalLegendBoxX, totalLegendBoxY,
									borderWidth,
									hsv, vsv,
									rows, cols,
									legendBox.cjkpo.esapc, legendBox.cjkpo.esape,
									legendBox.cjkpo.esapf,
									intensityScaleVisible, useIntensityLegendScale,
									out startX, out startY,
									out markerX, out markerY,
									out textOffset, out textSpan,
									out scaleX, out scaleY,
									ref legendBox.cjkpo.esapv);


								//
								// Color scale box color range legend (mesh and grid series).
								//

								if (series is IntensityGridSeries || series is IntensityMeshSeries)
								{
									// Grid and mesh series get a color scale drawn by dmwjz at the
									// scale and marker positions instead of a regular marker. The
									// series' own visibility, contour width, palette, title and
									// units are passed in.
									IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;

									dmwjz(
										scaleX, scaleY,
										markerX, markerY,
										intensitySeries,
										legendBox.cjkpo.esaps,
										intensitySeries.m_bVisible,
										intensitySeries.m_bShowInLegendBox,
										intensitySeries.m_contourLineStyle.m_dWidth,
										intensitySeries.cjlfj,
										IntensityMeshSeries.ltcfc(intensitySeries),
										intensitySeries.m_title,
										intensitySeries.m_palette,
										intensitySeries.m_strUnitsText,
										4,
										legendBox.cjkpo.esapg,
										ref legendBox.cjkpo.esapv,
										ref legendBox.cjkpo.esapw,
										ref legendBox.cjkpo.esapx,
										listTitles,
										itemsToRender,
										legendBox);
								}
								else if (series is PersistentSeriesRenderingIntensityLayer)
								{
									// A layer goes through the same dmwjz path as an intensity
									// series. Fixed values stand in for the properties a layer
									// lacks: visible true, contour width 0, white, PalettedByY.
									PersistentSeriesRenderingIntensityLayer layer = series as PersistentSeriesRenderingIntensityLayer;

									dmwjz(
										scaleX, scaleY,
										markerX, markerY,
										layer,
										legendBox.cjkpo.esaps,
										// USING EXISTING CODE FROM SERIES:
										true, layer.m_bShowTextInLegendBox, 0, ColorRD.White, SurfaceFillStyle.PalettedByY, layer.m_titleItem.cjkzl,
										layer.m_palette,
										layer.m_strUnitsText,
										4,
										legendBox.cjkpo.esapg,
										ref legendBox.cjkpo.esapv,
										ref legendBox.cjkpo.esapw,
										ref legendBox.cjkpo.esapx,
										listTitles,
										itemsToRender,
										legendBox);
								}
								else
								{
									//
									// Regular series.
									//

									dmwze(
										legendBox,
										series as SeriesBaseXY,
										listTitles[iLastTitleIndex].pfvfz,
										titleColor,
										legendBox.cjkpo.esaps,
										markerX,
										markerY,
										legendBox.cjkoe,
										textOffset, textSpan,
										legendBox.cjknp, legendBox.cjknq,
										startX, startY,
										legendBox.m_bShowCheckboxes,
										ref itemsToRender);
								}

								#endregion
							}

							// Move next series only if series title was rendered.
							if (bContinueLoop)
								iLastSeriesIndex++;
							// The title index moves for every filled cell, whether the cell held a
							// title or a series.
							iLastTitleIndex++;
						}
					}
					
					// Render all text at once - including titles!
					RectangleRD oldClipRect2 = GetLegendBoxContentRect(legendBox);
					// The batch is drawn only when the content area has positive width and height.
					// Otherwise nothing is drawn, but the items are still disposed below.
					if (oldClipRect2.Height > 0 && oldClipRect2.Width > 0)
					{
						// Set clip region to prevent rendering outside the box.
						RectangleRD currentClipRect = m_rd.GetClipRect();
						// The previous clip rectangle is saved and restored after the draw, so
						// later chart drawing is not limited to the legend box.
						m_rd.SetClipRect(oldClipRect2);

						// Render.
						m_rd.DrawRotatedStringBatch(itemsToRender, false);

						// Restore clip region.
						m_rd.SetClipRect(currentClipRect);
					}
					
					// Every collected item is disposed whether or not it was drawn.
					foreach (BatchTextDrawItem item in itemsToRender)
						item.Dispose();
				}
				else
				{
					// Categorize to rows first from left to right and then begin new row.
					int hsv = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					// Same scroll truncation as the other branch: 0 without a bar, fractional
					// values cut off.
					int vsv = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
					List<BatchTextDrawItem> itemsToRender = new List<BatchTextDrawItem>();
					bool bContinueLoop = false;

					// In this branch cols is the outer loop and rows the inner one, so consecutive
					// items fill one cols value across all rows before moving on.
					for (int cols = 0; cols < legendBox.cjkpo.esapd; cols++)
					{
						for (int rows = 0; rows < legendBox.cjkpo.esapb; rows++)
						{
							// As above, this breaks only the inner loop, and the remaining passes
							// stop at once.
							if (iLastTitleIndex >= listTitles.Count || iLastSeriesIndex >= listSeries.Count)
								break;

							//
							// Render the current item (title or series).
							//

							if (listTitles[iLastTitleIndex].pfvgb)
							{
								// Render text.
								dmwkj(
									legendBox,
									totalLegendBoxX, totalLegendBoxY,
									cols, rows,
									legendBox.cjkpo.esape, legendBox.cjkpo.esapc,
									hsv, vsv,
									borderWidth,
									legendBox.cjkpo.esapr, legendBox.cjkpn,
									listTitles,
									iLastTitleIndex,
									out bContinueLoop,
									itemsToRender);
							}
							else
							{
								#region Render series

								object series = listSeries[iLastSeriesIndex];
								bContinueLoop = true;

								ColorRD titleColor = legendBox.cjknk;
								// In this branch only SeriesBaseXY entries take their own title
								// color; intensity layers keep cjknk.
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									if (series is SeriesBaseXY)
										titleColor = (series as SeriesBaseXY).yvwgn();
								}
								
								int startX, startY, markerX, markerY, textOffset, textSpan, scaleX, scaleY;

								// dmwjx takes bUseWholeViewBoundary where dmwjw took
								// useIntensityLegendScale; the rest of the arguments match the
								// other branch.
								dmwjx(
									legendBox,
									totalLegendBoxX, totalLegendBoxY,
									borderWidth,
									hsv, vsv,
									rows, cols,
									legendBox.cjkpo.esapc, legendBox.cjkpo.esape,
									legendBox.cjkpo.esapf,
									intensityScaleVisible, bUseWholeViewBoundary,
									out startX, out startY,
									out markerX, out markerY,
									out textOffset, out textSpan,
									out scaleX, out scaleY,
									ref legendBox.cjkpo.esapv);


								//
								// Color scale box color range legend (mesh and grid series).
								//

								if (series is IntensityGridSeries || series is IntensityMeshSeries)
								{
									IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;

									// dmwjy takes esapi and a false flag in addition to the values
									// passed to dmwjz in the other branch.
									dmwjy(
										scaleX, scaleY,
										intensitySeries,
										legendBox.cjkpo.esaps,
										legendBox.cjkpo.esapi,
										false,
										markerX, markerY,
										intensitySeries.m_bVisible,
										intensitySeries.m_bShowInLegendBox,
										intensitySeries.m_contourLineStyle.m_dWidth,
										intensitySeries.cjlfj,										
										IntensityMeshSeries.ltcfc(intensitySeries),
										intensitySeries.m_title,
										intensitySeries.m_palette,
										intensitySeries.m_strUnitsText,
										4,
										legendBox.cjkpo.esapg,
										ref legendBox.cjkpo.esapv,
										ref legendBox.cjkpo.esapw,
										ref legendBox.cjkpo.esapx,
										listTitles,
										itemsToRender,
										legendBox);
								}
								else if (series is PersistentSeriesRenderingIntensityLayer)
								{
									PersistentSeriesRenderingIntensityLayer layer = series as PersistentSeriesRenderingIntensityLayer;

									dmwjy(
										scaleX, scaleY,
										layer,
										legendBox.cjkpo.esaps,
										legendBox.cjkpo.esapi,
										false,
										markerX, markerY,
										// USING EXISTING CODE FROM SERIES:
										true, layer.m_bShowTextInLegendBox, 0, ColorRD.White, SurfaceFillStyle.PalettedByY, layer.m_titleItem.cjkzl,
										layer.m_palette,
										layer.m_strUnitsText,
										4,
										legendBox.cjkpo.esapg,
										ref legendBox.cjkpo.esapv,
										ref legendBox.cjkpo.esapw,
										ref legendBox.cjkpo.esapx,
										listTitles,
										itemsToRender,
										legendBox);
								}
								else
								{
									//									
									// Regular series.
									//
									
									dmwze(
										legendBox,
										series as SeriesBaseXY,
										listTitles[iLastTitleIndex].pfvfz,
										titleColor,
										legendBox.cjkpo.esaps,
										markerX,
										markerY,
										legendBox.cjkoe,
										textOffset, textSpan,
										legendBox.cjknp, legendBox.cjknq,
										startX, startY,
										legendBox.m_bShowCheckboxes,
										ref itemsToRender);
								}

								#endregion
							}

							 // Move next series only if series title was rendered.
							if (bContinueLoop)
								iLastSeriesIndex++;
							// Title index advances on every cell, as in the other branch.
							iLastTitleIndex++;
						}
					}
					
					// Render all text at once - including titles!
					RectangleRD oldClipRect = GetLegendBoxContentRect(legendBox);
					// Drawn only for a positive content area; the current clip is saved, replaced
					// and restored around the single batch draw.
					if (oldClipRect.Height > 0 && oldClipRect.Width > 0)
					{
						// Set clip region to prevent rendering outside the box.
						RectangleRD currentClipRect = m_rd.GetClipRect();
						m_rd.SetClipRect(oldClipRect);

						// Render.
						m_rd.DrawRotatedStringBatch(itemsToRender, false);

						// Restore clip region.
						m_rd.SetClipRect(currentClipRect);
					}
					
					// Disposal follows the draw and also runs when the content area was empty.
					foreach (BatchTextDrawItem item in itemsToRender)
						item.Dispose();
				}
			}

			#endregion
		}

		#endregion

		#region FitTextToRectangle (private)

		/// <summary>
		/// Adjust string to fit into rectangle horizontally.
		/// </summary>
		/// <param name="text">text.</param>
		/// <param name="font">Font.</param>
		/// <param name="stringMeasurer">String measurer.</param>
		/// <param name="rectangle">Rectangle.</param>
		/// <param name="rightBorder">Right border.</param>
		private void FitTextToRectangle(ref string text, SharedFont font, LightningChart.mvkdn stringMeasurer, ref RectangleRD rectangle, int rightBorder)
		{
			// A null string is left unchanged. The rectangle is passed by reference but only read.
			if (text != null)
			{
				// oldlen starts one below the length. A string of length 0 or 1 skips measuring
				// and is replaced by the suffix string directly.
				int oldlen = text.Length - 1;
				if (0 < oldlen)
				{
					string strTryText = text;
					// Only the Width of the measured RectangleRD is used.
					RectangleRD size = stringMeasurer(strTryText, font);
					// The space available is rectangle.X + rectangle.Width - rightBorder. For
					// example, X 10, width 100 and border 20 allow 90. While the text is wider,
					// one more character is dropped and the fxpqt.yfrbm(6387) suffix is appended.
					// A string that fits on the first measure is returned unchanged.
					while (rectangle.Width + rectangle.X - rightBorder < size.Width && 0 < oldlen)
					{
						oldlen--;
						// When no characters remain, the text becomes just the suffix and the loop
						// stops without measuring it.
						if (0 < oldlen)
						{
							strTryText = text.Substring(0, oldlen) + fxpqt.yfrbm(6387);
							size = stringMeasurer(strTryText, font);
						}
						else
						{
							strTryText = fxpqt.yfrbm(6387);
							break;
						}
					}
					// The last candidate is written back even if it still does not fit, which can
					// happen only when it is the bare suffix.
					text = strTryText;
				}
				else
				{
					text = fxpqt.yfrbm(6387);
				}
			}
		}

		/// <summary>
		/// Collect the titles and series of the legend box, categorized by series type.
		/// </summary>
		/// <param name="layout">Legend box layout.</param>
		/// <param name="titles">List to add the titles to.</param>
		/// <param name="seriesList">List to add the series to.</param>
		/// <param name="legendBoxIndex">Legend box index.</param>
		private void AddSeriesByType(ref fxplq layout, List<fxplb> titles, List<object> seriesList, int legendBoxIndex)
		{
			// FreeformPointLineSeries.
			if (layout.esaqc)
				titles.Add(new fxplb(fxpqt.yfrbm(6399), RectangleRD.Empty,
					true)); 

			// Each group below has the same shape. First a header entry is added if its esaq flag
			// in layout is set, regardless of whether any series in that group matches. Then each
			// series with m_bShowInLegendBox set and this box index is added as a title entry and
			// a series entry. The group order here is the display order.
			if (m_viewXY.m_listFreeformPointLineSeries != null)
			{
				foreach (FreeformPointLineSeries seriesTmp in m_viewXY.m_listFreeformPointLineSeries ?? fxpjw<FreeformPointLineSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// PointLineSeries.
			if (layout.esaqd)
				titles.Add(new fxplb(fxpqt.yfrbm(6336), RectangleRD.Empty,
					true)); 
			// This list is iterated without a null check, so it must exist when the legend is
			// rendered; the same holds for the constant line, area, high-low and mesh lists.
			foreach (PointLineSeries seriesTmp in m_viewXY.m_listPointLineSeries)
			{
				if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
				{
					titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
						false));
					seriesList.Add(seriesTmp);
				}
			}

			// SampleDataSeries.
			if (layout.esaqe)
				titles.Add(new fxplb(fxpqt.yfrbm(6356), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listSampleDataSeries != null)
			{
				foreach (SampleDataSeries seriesTmp in m_viewXY.m_listSampleDataSeries ?? fxpjw<SampleDataSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// SampleDataBlockSeries.
			if (layout.esaqf)
				titles.Add(new fxplb(fxpqt.yfrbm(6360), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listSampleDataBlockSeries != null)
			{
				foreach (SampleDataBlockSeries seriesTmp in m_viewXY.m_listSampleDataBlockSeries ?? fxpjw<SampleDataBlockSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// ConstantLine.
			if (layout.esaqg)
				titles.Add(new fxplb(fxpqt.yfrbm(6326), RectangleRD.Empty,
					true)); 
			foreach (ConstantLine seriesTmp in m_viewXY.m_listConstantLineSeries)
			{
				if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
				{
					titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
						false));
					seriesList.Add(seriesTmp);
				}
			}

			// BarSeries.
			if (layout.esaqh)
				titles.Add(new fxplb(fxpqt.yfrbm(6279), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listBarSeries != null)
			{
				foreach (BarSeries seriesTmp in m_viewXY.m_listBarSeries ?? fxpjw<BarSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// Band.
			if (layout.esaqi)
				titles.Add(new fxplb(fxpqt.yfrbm(6274), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listBands != null)
			{
				foreach (Band seriesTmp in m_viewXY.m_listBands ?? fxpjw<Band>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// AreaSeries.
			if (layout.esaqj)
				titles.Add(new fxplb(fxpqt.yfrbm(6284), RectangleRD.Empty,
					true)); 
			foreach (AreaSeries seriesTmp in m_viewXY.m_listAreaSeries)
			{
				if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
				{
					titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
						false));
					seriesList.Add(seriesTmp);
				}
			}

			// HighLowSeries.
			if (layout.esaqk)
				titles.Add(new fxplb(fxpqt.yfrbm(6294), RectangleRD.Empty,
					true)); 
			foreach (HighLowSeries seriesTmp in m_viewXY.m_listHighLowSeries)
			{
				if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
				{
					titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
						false));
					seriesList.Add(seriesTmp);
				}
			}

			// IntensityGridSeries.
			if (layout.esaql)
				titles.Add(new fxplb(fxpqt.yfrbm(6299), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listIntensityGridSeries != null)
			{
				foreach (IntensityGridSeries seriesTmp in m_viewXY.m_listIntensityGridSeries ?? fxpjw<IntensityGridSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// IntensityMeshSeries.
			if (layout.esaqm)
				titles.Add(new fxplb(fxpqt.yfrbm(26475), RectangleRD.Empty,
					true)); 
			foreach (IntensityMeshSeries seriesTmp in m_viewXY.m_listIntensityMeshSeries)
			{
				if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
				{
					titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
						false));
					seriesList.Add(seriesTmp);
				}
			}

			// PolygonSeries.
			if (layout.esaqn)
				titles.Add(new fxplb(fxpqt.yfrbm(26490), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listPolygonSeries != null)
			{
				foreach (PolygonSeries seriesTmp in m_viewXY.m_listPolygonSeries ?? fxpjw<PolygonSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// StockStickSeries.
			if (layout.esaqo)
				titles.Add(new fxplb(fxpqt.yfrbm(26433), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listStockStickSeries != null)
			{
				foreach (StockSeries seriesTmp in m_viewXY.m_listStockStickSeries ?? fxpjw<StockSeries>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// LineCollection.
			if (layout.esaqr)
				titles.Add(new fxplb(fxpqt.yfrbm(6326), RectangleRD.Empty,
					true)); 
			if (m_viewXY.m_listLineCollections != null)
			{
				foreach (LineCollection seriesTmp in m_viewXY.m_listLineCollections ?? fxpjw<LineCollection>.fiqbw)
				{
					if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
					{
						titles.Add(new fxplb(seriesTmp.m_title.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(seriesTmp);
					}
				}
			}

			// PersistentSeriesRenderingIntensityLayers.
			if (layout.esaqp)
				titles.Add(new fxplb(fxpqt.yfrbm(26443), RectangleRD.Empty,
					true)); 
			// Intensity layers come last and are not filtered by box index; only
			// m_bShowTextInLegendBox decides.
			foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.cjkrr)
			{
				if (layer is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
					if (intensityLayer.m_bShowTextInLegendBox)
					{
						titles.Add(new fxplb(intensityLayer.m_titleItem.m_strTitleText, RectangleRD.Empty,
							false));
						seriesList.Add(layer);
					}
				}
			}
		}

		#endregion
		
		#region FitRectangleToLegendBox (private)

		/// <summary>
		/// Fit rectangle on legend box.
		/// </summary>
		/// <param name="legendBox">Legend box.</param>
		/// <param name="rectangle">Rectangle.</param>
		/// <param name="ignoreScrollBars">Do not exclude the scroll bars from the legend box area.</param>
		private static bool FitRectangleToLegendBox(LegendBoxBase legendBox, ref RectangleRD rectangle, bool ignoreScrollBars = false)
		{
			// Clips the rectangle in place to the content area, treating X + Width - 1 as the last
			// pixel. It returns false when the rectangle lies wholly outside or ends up empty.
			RectangleRD legendBoxRect = GetLegendBoxContentRect(legendBox, ignoreScrollBars);

			// A left overhang is cut off. For example, content X 10 and a rectangle at X 4 with
			// width 20 become X 10 with width 14.
			if (rectangle.X < legendBoxRect.X)
			{
				if (rectangle.X + rectangle.Width - 1 <= legendBoxRect.X)
					return false;
				rectangle.Width -= (legendBoxRect.X - rectangle.X);
				rectangle.X = legendBoxRect.X;
			}
			// A right overhang shrinks the width to end at the content edge. For example, content
			// X 10 and width 100 end at pixel 109, so a rectangle at X 100 with width 30 becomes
			// width 10.
			if (rectangle.X + rectangle.Width - 1 > legendBoxRect.X + legendBoxRect.Width - 1)
			{
				// A rectangle starting at or after the content area's last pixel column is
				// rejected.
				if (rectangle.X >= legendBoxRect.X + legendBoxRect.Width - 1)
					return false;
				rectangle.Width = legendBoxRect.X + legendBoxRect.Width - rectangle.X;
			}
			// The vertical checks mirror the horizontal ones. If one fails after an earlier side
			// was already adjusted, the rectangle stays partly modified, so callers should not use
			// it after a false result.
			if (rectangle.Y < legendBoxRect.Y)
			{
				if (rectangle.Y + rectangle.Height - 1 <= legendBoxRect.Y)
					return false;
				rectangle.Height -= (legendBoxRect.Y - rectangle.Y);
				rectangle.Y = legendBoxRect.Y;
			}
			if (rectangle.Y + rectangle.Height - 1 > legendBoxRect.Y + legendBoxRect.Height - 1)
			{
				if (rectangle.Y >= legendBoxRect.Y + legendBoxRect.Height - 1)
					return false;
				rectangle.Height = (legendBoxRect.Y + legendBoxRect.Height) - rectangle.Y;
			}
			// The final check catches rectangles that arrived with zero or negative size.
			if (rectangle.Height > 0 && rectangle.Width > 0)
				return true;
			
			return false;
		}
		
		#endregion
		
		#region GetLegendBoxContentRect (private)

		static RectangleRD GetLegendBoxContentRect(LegendBoxBase legendBox, bool ignoreScrollBars = false)
		{
			// Starts from cjknn and removes the border on all four sides. For example, (50, 20) at
			// 200 × 100 with border 2 gives (52, 22) at 196 × 96.
			RectangleRD legendBoxRect = legendBox.cjknn;

			legendBoxRect.X = legendBoxRect.X + legendBox.m_iBorderWidth;
			legendBoxRect.Y = legendBoxRect.Y + legendBox.m_iBorderWidth;
			legendBoxRect.Width -= (legendBox.m_iBorderWidth * 2);
			legendBoxRect.Height -= (legendBox.m_iBorderWidth * 2);


			// Handle scrollbars.
			if (!legendBox.m_bAutoSize && !ignoreScrollBars)
			{
				// Scroll bar space is removed only for a box that is not auto-sized, and only when
				// the caller does not ask to ignore it. A horizontal bar takes its height plus
				// twice its border width from the height; for example, 16 + 2 × 1 = 18.
				if (legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Both ||
					legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal)
				{
					legendBoxRect.Height -= (float)(legendBox.m_horizontalScrollBar.m_size.Height +
						2 * legendBox.m_horizontalScrollBar.m_border.m_dWidth);
				}

				// A vertical bar similarly takes its width plus twice its border width from the
				// width. The bar object is read without a null check whenever the visibility
				// setting includes it.
				if (legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Both ||
					legendBox.m_scrollBarVisibility == LegendBoxBase.LegendBoxScrollBarVisibility.Vertical)
				{
					legendBoxRect.Width -= (float)(legendBox.m_verticalScrollBar.m_size.Width +
						2 * legendBox.m_verticalScrollBar.m_border.m_dWidth);
				}
			}

			// A negative origin is moved to 0 and the size shrinks by the overhang, never below 0.
			// For example, X -30 with width 100 becomes X 0 with width 70. The right and bottom
			// edges are not clamped.
			if (legendBoxRect.X < 0)
			{
				legendBoxRect.Width -= -legendBoxRect.X;
				if (legendBoxRect.Width < 0)
					legendBoxRect.Width = 0;
				legendBoxRect.X = 0;
			}
			if (legendBoxRect.Y < 0)
			{
				legendBoxRect.Height -= -legendBoxRect.Y;
				if (legendBoxRect.Height < 0)
					legendBoxRect.Height = 0;
				legendBoxRect.Y = 0;
			}

			// The result serves as the clip rectangle for the batched legend text and as the
			// bounds for FitRectangleToLegendBox.
			return legendBoxRect;
		}

		#endregion
	}
}
