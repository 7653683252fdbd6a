/*
 * Draws the XY view's line collections and prepares map content for rendering.
 * LineCollection_DrawPass runs once per pass for one X axis: it clips each matching collection to
 * its graph area or stack segment, draws fills and then the line data, and masks the line with the
 * stencil when single-line filling is set. PrepareMapToRendering resets map layers after an axis
 * inversion, and PrepareMapToRendering_DoWork rebuilds the map output. DoWork splits the visible
 * map items into regions, cities and lines, converts them to pixel coordinates, and fills the
 * shared lists wteme, wtemf, wtemg, wtemh and wtemi with one entry per label. It also builds
 * per-category city point draw data in wtemj, and LineCollection_CreateDrawDataNLabels supplies
 * the road, river and other line labels and line draw data.
 */
namespace Arction.Wpf.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Linq;
	using System.Drawing;
	using System.ComponentModel.Composition;
	using System.Windows.Controls;
	using System.Collections.Concurrent;


	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.Views;
	using Arction.Wpf.Charting.Views.View3D;
	using Arction.Wpf.Charting.Views.ViewPolar;
	using Arction.Wpf.Charting.Views.ViewSmith;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.Series3D;

	using PointColoringTarget = Arction.RenderingDefinitions.PointColoringTarget;
	using PointFloatRD = Arction.RenderingDefinitions.PointFloat;



	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		//draw pass on line collections - either on lower or upper pass
		void LineCollection_DrawPass(Arction.Wpf.Charting.Axes.AxisX axis, double dMin, double dMax, int iPass, RectangleRD rectGraphArea, bool bDrawPassUpper, bool bLimitToStackSegment)
		{
			int iCount = m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0;

			if (iCount < 1) return;

			// Starts false once per call and is shared by every collection drawn in this call.
			bool bVertOffsetsCalculated = false;

			// Working clip rectangle; it is reassigned for each drawn collection before it is
			// used.
			RectangleRD rectGraphAreaClip = new RectangleRD(rectGraphArea.X, rectGraphArea.Y, rectGraphArea.Width, rectGraphArea.Height);

			// Layered is the default when the view has no axis layout object.
			YAxesLayout layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			//go over all line collections
			for (int iLine = 0; iLine < iCount; iLine++)
			{
				LineCollection line = m_viewXY.m_listLineCollections[iLine];

				//visible lines of this pass only
				if (line != null && line.m_bBehind == bDrawPassUpper && line.m_bVisible)
				{
					// Runs for every visible collection of this pass before its axis indexes are
					// checked. A collection is drawn in the pass whose flag equals its m_bBehind.
					line.AttachAssignedItems(m_viewXY);
					//check that we have valid axes assigned
					if (line.m_iAssignXAxisIndex >= 0 && line.m_iAssignYAxisIndex >= 0)
					{
						// An invalid index throws, which ends the whole pass, so the remaining
						// collections are not drawn either.
						if (m_viewXY.ValidateXAssignIndex(line) == false)
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Properties.StringResources.MessageText_InvalidAxisIndexForSeriesX, false);
						}
						if (m_viewXY.ValidateYAssignIndex(line) == false)
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Properties.StringResources.MessageText_InvalidAxisIndexForSeriesY, false);
						}
						//resolve assigned axes
						if (line.m_assignedXAxis == null || line.m_assignedYAxis == null)
						{
							// A second attach happens only when either axis is still unresolved
							// after the first.
							line.AttachAssignedItems(m_viewXY);
						}

						// bVertOffsetsCalculated goes by ref into GetY0NBoundariesNGraphArea. Every
						// collection on the axis is drawn.
						if (line.m_assignedXAxis == axis)
						{
							//get Y axis of the series
							Arction.Wpf.Charting.Axes.AxisY renderingAxisY = line.m_assignedYAxis;
							if (renderingAxisY != null)
							{
								line.GetY0NBoundariesNGraphArea(ref bVertOffsetsCalculated);

								// Resets to the full graph area for each collection, so a segment
								// clip narrowed for the previous collection does not carry over.
								rectGraphAreaClip = rectGraphArea;

								//constraining Y axis range by vertical stacking
								float fSegmentTop; float fSegmentHeight;
								// Fetched even when no segment limit applies, because the top and
								// height are also needed for the stencil ground data below.
								renderingAxisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
								if (line.m_bLimitYToStackSegment &&
										(layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
								{
									// Example: graph area Y 50, height 400 and segment top 250,
									// height 100 give a clip from 250 to 350. The intersect keeps
									// it inside the graph area.
									rectGraphAreaClip = new RectangleRD(rectGraphArea.Left, fSegmentTop, rectGraphArea.Width, fSegmentHeight);
									rectGraphAreaClip.Intersect(rectGraphArea);
								}

								m_rd.SetClipRect(rectGraphAreaClip);

								//highlighting single series : blink it
								if (line.IsHighlighted())
								{
									if (line.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										// Only Blink mode blinks the series, and wtefo counts each
										// blinking collection. The m_bMouseHighlight flag below is
										// set for any highlight mode.
										line.MakeBlinkingPassThru(iPass, false);
										wtefo++;
									}
									line.m_bMouseHighlight = true;
								}
								else
								{
									line.m_bMouseHighlight = false;
								}
								bool reducedPaintingFlag2 = false;
								// Forces a back fill in pass 0 when limiting to a stack segment
								// and the axis' m_max_preceding_fillLT is non-negative, even if
								// m_bFill is false.
								if (bLimitToStackSegment && iPass == 0 && 0 <= axis.m_max_preceding_fillLT)
								{
									reducedPaintingFlag2 = true;
								}
								// Pass 0 draws the back fill when m_bFill is set and pass 1 draws
								// the front fill when m_bFillFront is set. Any other pass value
								// draws no fill.
								if ((iPass == 0 &&
											line.m_bFill) || reducedPaintingFlag2)
								{
									line.DrawBackFill(dMin, dMax, iPass);
								}
								else if (iPass == 1 &&
											line.m_bFillFront)
								{
									line.DrawBackFill(dMin, dMax, iPass);
								}

								bool bOutsideVisibleRange = false;
								// A collection is skipped only when its statistics are valid.
								// Example: visible X 10..20 with dMin 25 lies outside. The Y test
								// against the axis range applies only when the collection is
								// limited to its stack segment.
								if (line.m_stat.StatDataValid &&
									(line.m_stat.VisibleXMax < dMin ||
									 line.m_stat.VisibleXMin > dMax ||
									(line.m_bLimitYToStackSegment && (line.m_stat.VisibleYMax < renderingAxisY.m_dMinimum ||
									 line.m_stat.VisibleYMin > renderingAxisY.m_dMaximum))))
								{
									bOutsideVisibleRange = true;
								}
								if (!bOutsideVisibleRange)
								{
									//decide on draw data to use
									DrawData drawDataForMain = null;
									// Pass 0 uses the first data set, or with bLimitToStackSegment
									// the first whose fill level matches the X axis'
									// m_fillLevelLT, and takes its dataArray[0]. Pass 1 uses the
									// overlap data. Any other pass leaves this null, and nothing
									// is drawn.
									if (iPass == 0 && line.m_drawDataMain != null)
									{
										foreach (DrawDataSetD dataItem2 in line.m_drawDataMain)
										{
											if (!bLimitToStackSegment || dataItem2.MatchesFillLevel(line.m_assignedXAxis.m_fillLevelLT))
											{
												drawDataForMain = dataItem2.dataArray[0];
												break;
											}
										}
									}
									else if (iPass == 1 && line.m_drawDataOverlap != null)
									{
										drawDataForMain = line.m_drawDataOverlap;
									}

									if (drawDataForMain != null)
									{
										// Antialiasing is enabled unless the line style's mode is
										// None.
										m_rd.EnableAntiAlias(line.m_lineStyle.m_enumAntiAliasing != LineAntialias.None);
										//enable stencil writing and draw an area into stencil buffer which will be seen by drawing data
										if (line.m_drawDataSingleLineFilling != null)
										{
											// The stencil is cleared and wtemm is drawn into it.
											// Ground data made from the X range and the stack
											// segment is then removed from the mask, and that
											// temporary draw data is disposed at once.
											m_rd.ClearStencil(wteif, 0);
											m_rd.DrawDataAsStencil(wtemm);

											//remove clipped data out of the active mask so nothing will be drawn
											DrawData drawDataCstaencil = LineCollection_MakeCSTgroundData(line, dMin, dMax, fSegmentTop, fSegmentHeight);
											m_rd.ClearDataFromStencil(drawDataCstaencil);
											DrawData.Dispose(drawDataCstaencil);
										}
										else
										{
											line.m_drawDataStencilMask = null;
										}

										// When stencil masking is active, only the masked area
										// receives this data.
										m_rd.DrawWithDrawData(drawDataForMain);

										if (line.m_drawDataSingleLineFilling != null)
										{
											// The stencil is disabled only on the branch that
											// enabled it, so later draws are not masked.
											m_rd.DisableStencil();
										}
									}
								}
							}
						}
					}
				}
			}
		}





		//resets map layers after an axis inversion
		void PrepareMapToRendering()
		{
			// Without a view, wtemd is set true and nothing else is done.
			if (m_viewXY == null)
			{
				wtemd = true;
				return;
			}
			Arction.Wpf.Charting.Maps.Map map = m_viewXY.m_map;

			if (map != null)
			{
				// Layers are reset once per inversion, and clearing the flag keeps later frames
				// from resetting them again.
				if (map.m_bAxisInversionDirty)
				{
					map.ResetLayers();
					map.m_bAxisInversionDirty = false;
				}
			}

		}


		//all map draw data is recomputed in here whenever needed
		void PrepareMapToRendering_DoWork()
		{
			// Same guard as PrepareMapToRendering, and it also sets wtemd true.
			if (m_viewXY == null)
			{
				wtemd = true;
				return;
			}
			Arction.Wpf.Charting.Maps.Map map = m_viewXY.m_map;

			if (map != null)
			{
				// Attach runs before the map type check, so it also runs for a map whose type is
				// Off.
				map.AttachAssignedItems(m_viewXY);
			}

			// Continues only for an existing map whose type is not Off and while wtemd is true.
			// This method does not clear wtemd itself.
			if (map == null || map.m_mapType == Arction.Wpf.Charting.Maps.Map.MapType.Off || wtemd == false)
			{
				return;
			}

			//reset previously prepared data
			m_viewXY.m_drawStyledMapItems = null;
			map.listBlinkKeys = null;

			// All outputs of the previous run are dropped first, so an early return below leaves
			// no map labels or city shapes to draw.
			ExtensionsClass.ClearOutImages(wteme);
			wtemf.Clear();
			wtemg.Clear();
			ExtensionsClass.ClearOutImages(wtemh);
			wtemi.Clear();
			ExtensionsClass.ClearOutImages(wtemj);
			wtemk.Clear();

			int iNumAxesX = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
			int iNumAxesY = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
			// Returns when either axis list is empty or the map's axis index is past the end of
			// its list.
			if (iNumAxesX <= 0 || iNumAxesY <= 0 || iNumAxesX <= map.m_iXAxisIndex || iNumAxesY <= map.m_iYAxisIndex)
			{
				return;
			}
			map.m_xAxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[map.m_iXAxisIndex] : null;
			map.m_yAxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[map.m_iYAxisIndex] : null;
			Arction.Wpf.Charting.Axes.AxisY axisY = map.m_yAxis;
			float fGraphSegTop, fGraphSegHeight;
			// This segment top and height are used for every pixel conversion below.
			axisY.GetGraphSegmentTopAndHeight(out fGraphSegTop, out fGraphSegHeight);

			//store / reset previous axes data
			if (m_viewXY.m_interactionState != View2D.InteractionState.Idle)
			{
				// Ranges are preserved only while the view is not idle, for example during panning
				// or zooming.
				map.PreserveAxisRanges(true);
			}

			if (0 <= map.m_maxLT)
			{
				// Called only when m_maxLT is non-negative. It takes the value by ref.
				ExtensionsClass.GetNextMaxEnum(this, ref map.m_maxLT);
			}

			// The current axis ranges are recorded on every run that gets this far.
			map.m_dMaxXValuePreserved = map.m_xAxis.m_dMaximum;
			map.m_dMinXValuePreserved = map.m_xAxis.m_dMinimum;
			map.m_dMinYValuePreserved = axisY.m_dMinimum;
			map.m_dMaxYValuePreserved = axisY.m_dMaximum;

			Arction.Wpf.Charting.Axes.AxisX axisX = map.m_xAxis;
			double dMinX = axisX.m_dMinimum;
			double dMaxX = axisX.m_dMaximum;
			double dMinY = axisY.m_dMinimum;
			double dMaxY = axisY.m_dMaximum;


			Arction.Wpf.Charting.Maps.MapItem[][] data = map.GetVisibleMapItems();
			if (data == null)
			{
				// With no visible items, m_drawStyledMapItems stays null and the output lists stay
				// empty.
				return;
			}
			int mapDataLen = data.Length;

			// Arrays hold one entry per data layer. Entries for null or hidden layers stay null.
			m_viewXY.m_drawStyledMapItems = new Maps.MapItem[mapDataLen][];
			m_viewXY.m_drawStyledLines = new Maps.Line[mapDataLen][];
			Maps.City[][] allCities = new Maps.City[mapDataLen][];
			int iCityLayerSegments = map.m_cityOptions.m_listPopulationCategories.Count;
			// One screen-point list per population category, each starting with a capacity of 200.
			List<PointFloatRD>[] cityLayerSegments = new List<PointFloatRD>[iCityLayerSegments];
			//allocate memory
			for (int iSegment = 0; iSegment < iCityLayerSegments; iSegment++)
			{
				cityLayerSegments[iSegment] = new List<PointFloatRD>(200);
			}

			for (int iDataLayer = 0; iDataLayer < mapDataLen; iDataLayer++)
			{
				// m_mapLayers is indexed with the same index as data, so it must be at least as
				// long as data.
				if (data[iDataLayer] != null && map.m_mapLayers[iDataLayer].m_bVisible)
				{
					// Starts true for each layer and is passed by ref to both the region and line
					// handlers. In LineCollection_CreateDrawDataNLabels it decides whether line
					// labels are measured again.
					bool bNoOutOfRangeCoords = true;
					int mapDataItemLen = data[iDataLayer].Length;
					List<Arction.Wpf.Charting.Maps.Region> tempRegions = new List<Maps.Region>(mapDataItemLen);
					List<Arction.Wpf.Charting.Maps.City> tempCities = new List<Maps.City>(mapDataItemLen);
					List<Arction.Wpf.Charting.Maps.Line> tempLines = new List<Maps.Line>(mapDataItemLen);
					//divide map data into separate arrays by type
					for (int iDataItem = 0; iDataItem < mapDataItemLen; iDataItem++)
					{
						Arction.Wpf.Charting.Maps.MapItem mapItem = data[iDataLayer][iDataItem];
						// Items are split by runtime type. Cities are kept only when city type is
						// not Off, and items of any other type are ignored.
						if (mapItem is Arction.Wpf.Charting.Maps.Region)
						{
							LineCollection_DoWork_Regions(iDataLayer, map, axisY, fGraphSegTop, fGraphSegHeight, dMinX, dMaxX, dMinY, dMaxY, tempRegions, ref bNoOutOfRangeCoords, (mapItem as Maps.Region));
						}
						else if (mapItem is Arction.Wpf.Charting.Maps.City && map.m_cityOptions.m_cityType != Arction.Wpf.Charting.Maps.CityOptions.CityType.Off)
						{
							tempCities.Add(mapItem as Arction.Wpf.Charting.Maps.City);
						}
						else if (mapItem is Arction.Wpf.Charting.Maps.Line)
						{
							tempLines.Add(mapItem as Arction.Wpf.Charting.Maps.Line);
						}
					}
					//save shape-styled map data
					m_viewXY.m_drawStyledMapItems[iDataLayer] = tempRegions.ToArray();
					// Null when the layer is a point layer, has no lines, or its line draw style
					// is Off.
					m_viewXY.m_drawStyledLines[iDataLayer] = LineCollection_CreateDrawDataNLabels(iDataLayer, map, axisY, fGraphSegTop, fGraphSegHeight, dMinX, dMaxX, dMinY, dMaxY, tempLines, ref bNoOutOfRangeCoords);

					if (map.m_cityOptions.m_cityType != Arction.Wpf.Charting.Maps.CityOptions.CityType.Off && 0 < tempCities.Count)
					{
						int iCityNum = tempCities.Count;
						//visibility is evaluated after screen coordinates are computed


						//need to sort cities by population now or the layers will be unsorted
						tempCities.Sort(new Comparison<Maps.City>(map.SortCitiesLayerTypeUpdate));

						//compute on screen coords, even if is out of range
						PointFloat[] cityPoints = new PointFloat[iCityNum];
						for (int j = 0; j < iCityNum; j++)
						{
							// All locations are converted in one batch call, including those that
							// later fall outside the graph area.
							cityPoints[j] = tempCities[j].Location.ToPointFloat();
						}
						PointFloatRD[] cityScreenPoints = m_viewXY.UserCoordToPixelCoord(cityPoints.ToRenderingEng(), fGraphSegTop, fGraphSegHeight, dMinX, dMaxX, axisX, axisY);
						var cityCategorySettings = map.m_cityOptions.m_listPopulationCategories;
						//store cities for later access
						map.m_arrayVisibleCities = tempCities.ToArray();

						for (int j = 0; j < iCityNum; j++)
						{
							Maps.City city = tempCities[j];
							//only major cities, when so selected
							if (map.m_cityOptions.m_cityType == Arction.Wpf.Charting.Maps.CityOptions.CityType.Major &&
								city.m_uiPopulation < map.m_cityOptions.m_uiMajorCityPopulation)
							{
								break;
							}


							//check if we have a population range which overrides the previous settings
							Maps.MapItemTitle cityTitle = null;
							// Categories are scanned from last to first, and the first whose
							// MinPopulation does not exceed the population wins. Example: minimums
							// 0, 100000 and 1000000 with a city of 250000 pick index 1. If none
							// matches, cityTitle stays null and the city is skipped.
							int iCatIndex = cityCategorySettings.Count - 1;
							for (; 0 <= iCatIndex; iCatIndex--)
							{
								if (cityCategorySettings[iCatIndex].MinPopulation <= city.Population)
								{
									cityTitle = cityCategorySettings[iCatIndex].m_cityTitle;

									cityTitle.AttachAssignedItems(cityCategorySettings[iCatIndex]);
									break;
								}
							}

							if (cityTitle != null && cityTitle.m_bVisible)
							{
								float fx = cityScreenPoints[j].X;
								float fy = cityScreenPoints[j].Y;

								// Cities whose screen point lies outside the graph area get
								// neither a label nor a point.
								if (fx < m_viewXY.m_rectGraphArea.Left || m_viewXY.m_rectGraphArea.Right < fx || fy < m_viewXY.m_rectGraphArea.Top || m_viewXY.m_rectGraphArea.Bottom < fy)
									continue;

								SharedFont myStEasyFont = cityTitle.m_font;

								BatchTextDrawItem city_bitem = new BatchTextDrawItem(city, cityTitle, city.m_strName, new PointFloatRD(fx, fy), myStEasyFont,
								cityTitle.m_color, Alignment.Center, Alignment.Center, cityTitle.m_dAngle, ref city.measureIt);
								// Measured only once per city until m_bNeedsMeasure is set again.
								// Example: a DropShadow offset of (3, -2) widens the rectangle by
								// 3 and heightens it by 2, and HighContrast adds 2 to each
								// dimension.
								if (city.m_bNeedsMeasure)
								{
									city.m_bNeedsMeasure = false;
									city.measureIt = wtejf(city_bitem.m_strText, city_bitem.m_font);
									//patch for shadow visibility
									if (cityTitle.m_shadow.m_style == TextShadowStyle.DropShadow)
									{
										city.measureIt.Size = new SizeFloat(city.measureIt.Width + Math.Abs(cityTitle.m_shadow.m_offset.m_iX), city.measureIt.Height + Math.Abs(cityTitle.m_shadow.m_offset.m_iY));
									}
									else if (cityTitle.m_shadow.m_style == TextShadowStyle.HighContrast)
									{
										city.measureIt.Size = new SizeFloat(city.measureIt.Width + 2, city.measureIt.Height + 2);
									}

									// The measured rectangle is handed to the item only when
									// measured now. Otherwise the item was built from the cached
									// city.measureIt passed by ref.
									city_bitem.m_rectFTextMeasured = city.measureIt;
								}

								city.measureIt.Location = new PointFloatRD(0, 0);
								// Centers the rectangle horizontally and puts its bottom on the
								// point. Example: width 40 and height 12 at (100, 200) give left
								// 80 and top 188.
								city.measureIt.Offset(fx - city.measureIt.Width / 2, fy - city.measureIt.Height); //vert and horz align done

								//add space for point
								city_bitem.m_pnLocation.Y -= (city.measureIt.Height / 2);

								//city title
								wteme.Add(city_bitem);
								wtemf.Add(city.measureIt);
								wtemg.Add(0);
								wtemh.Add(cityTitle.m_shadow);
								wtemi.Add(iDataLayer);

								//and the city point
								cityLayerSegments[iCatIndex].Add(new PointFloatRD((int)fx, (int)fy));

								wtemk.Add(cityTitle);
							}
						}
						allCities[iDataLayer] = tempCities.ToArray();
					}
				}
			}

			//create city shapes
			if (map.m_cityOptions.m_cityType != Arction.Wpf.Charting.Maps.CityOptions.CityType.Off)
			{
				// Copies each category's point list into m_cityPoints after converting the points
				// to PointFloat.
				m_viewXY.m_map.m_cityPoints = Array.ConvertAll(cityLayerSegments, segment => segment.ConvertAll(point => (PointFloat)point));
				for (int iSegment = 0; iSegment < iCityLayerSegments; iSegment++)
				{
					PointShapeStyle pointStyle = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[iSegment].m_pointStyle;
					// Empty categories produce no draw data, so wtemj can hold fewer entries than
					// there are categories.
					if (0 < cityLayerSegments[iSegment].Count)
					{
						DrawData drawDataCities = null;
						// The mouse-interaction setting is passed negated to the shape builder.
						m_rd.MakeShapeListDrawData(ref drawDataCities, cityLayerSegments[iSegment].ToArray(), pointStyle.GetShapeType(), !m_viewXY.m_map.m_bMouseInteraction, false, null, default(PointColoringTarget));
						wtemj.Add(drawDataCities);
					}
				}
			}

			// wtefr and wtefq hold wtega and wtefz only while the stencils are invalidated and are
			// restored right after.
			int iPrevPrevStage = wtefr;
			int iPrevStage = wtefq;
			wtefr = wtega;
			wtefq = wtefz;
			// Every intensity grid and mesh series has its stencil invalidated.
			if (m_viewXY.m_listIntensityGridSeries != null && m_viewXY.m_listIntensityGridSeries.Count > 0)
			{
				int iSize0 = m_viewXY.m_listIntensityGridSeries.Count;
				for (int i2 = 0; i2 < iSize0; i2++)
					m_viewXY.m_listIntensityGridSeries[i2].InvalidateStencil();
			}
			if (m_viewXY.m_listIntensityMeshSeries != null && 0 < m_viewXY.m_listIntensityMeshSeries.Count)
			{
				int iSize0 = m_viewXY.m_listIntensityMeshSeries.Count;
				for (int i2 = 0; i2 < iSize0; i2++)
					m_viewXY.m_listIntensityMeshSeries[i2].InvalidateStencil();
			}
			wtefr = iPrevPrevStage;
			wtefq = iPrevStage;
		}





		//create line layer drawing data and line titles
		Maps.Line[] LineCollection_CreateDrawDataNLabels(int iLayerIndex, Maps.Map map, Arction.Wpf.Charting.Axes.AxisY axisY,
					float fGraphLayerTop, float fGraphLayerHeight,
					double dMinX, double dMaxX, double dMinY, double dMaxY, List<Maps.Line> lines, ref bool _bResetMap)
		{
			// Returns null for an empty or null line list and for point layers.
			if (lines == null || lines.Count == 0 || map.m_mapLayers[iLayerIndex] is Maps.PointLayer)
			{
				return null;
			}
			Maps.LineLayer lineLayer = map.m_mapLayers[iLayerIndex] as Maps.LineLayer;
			Maps.RegionLayer regionLayer = map.m_mapLayers[iLayerIndex] as Maps.RegionLayer;
			Arction.Wpf.Charting.Axes.AxisX axisX = map.m_xAxis;
			ViewAspectRatio viewAspectRatio = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
			if (lineLayer.m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Off)
			{
				return null;
			}
			//create new data items only if needed
			bool bCoordsNeedRecreate = m_viewXY.m_interactionState == View2D.InteractionState.Panning ||
					m_viewXY.m_interactionState == View2D.InteractionState.Zooming ||
					m_viewXY.m_bResizing || m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering || m_bTriggerGDIRender ||
					(viewAspectRatio == ViewAspectRatio.AutoLatitude) || map.m_bRecreateCoords;

			// Example: X range 40 and Y range 20 give 2. An 800 by 400 graph area also gives 2, so
			// invAspect is 1. It is used to re-project title angles.
			double invAxisAspectRatio = ((axisX.m_dMaximum - axisX.m_dMinimum) / (axisY.m_dMaximum - axisY.m_dMinimum));
			//calculate rendering rectangle aspect ratio
			double graphAreaAspectRatio = (((double)m_viewXY.m_rectGraphArea.Width) / m_viewXY.m_rectGraphArea.Height);
			double invAspect = invAxisAspectRatio / graphAreaAspectRatio;
			//coords needed for clipping computation
			float fMinXRectNow = (float)dMinX;
			float fMaxYRectNow = (float)dMaxY;
			float fMaxXRectNow = (float)dMaxX;
			float fMinYRectNow = (float)dMinY;
			for (int j = lines.Count, iOuterLines = 0; iOuterLines < j; iOuterLines++)
			{
				Maps.Line line = lines[iOuterLines];
				//create items only if needed
				bool bCoordsNeedRecreateNow = bCoordsNeedRecreate || line.m_listDrawDatas == null || line.m_bOffScreenClipped;
				if (bCoordsNeedRecreateNow)
				{
					// Old draw data is disposed before it is rebuilt.
					DrawData.Dispose(line.m_listDrawDatas);
					line.m_listDrawDatas = null;
				}

				//create pass
				int listSegmentCountCached = line.m_listSegmentVertexesActual.Length;
				List<PointFloatRD[]> visibleVertexPassThrough = new List<PointFloatRD[]>(listSegmentCountCached);
				bool bOffScreenClip = false;
				for (int iSegment = 0; iSegment < listSegmentCountCached; iSegment++)
				{
					// Vertex work runs only when rebuilding. The label code below runs on every
					// call.
					if (bCoordsNeedRecreateNow)
					{
						PointFloat[] arraySegmentNow = line.m_listSegmentVertexesActual[iSegment];
						if (arraySegmentNow == null || arraySegmentNow.Length < 1)
						{
							continue;
						}
						PointFloat ptF1 = arraySegmentNow[0];
						// A segment is kept when its first vertex is in range or PassThroughCheck
						// accepts it. Otherwise it is marked clipped and skipped, and its label is
						// skipped as well.
						if (!(fMinXRectNow <= ptF1.X && ptF1.X <= fMaxXRectNow && fMinYRectNow <= ptF1.Y && ptF1.Y <= fMaxYRectNow))
						{
							if (!PassThroughCheck(arraySegmentNow, ptF1, fMinXRectNow, fMaxYRectNow, fMaxXRectNow, fMinYRectNow))
							{
								bOffScreenClip = true;
								continue;
							}
						}
						PointFloatRD[] vertexDataTransformed = m_viewXY.UserCoordToPixelCoord(line.m_listSegmentVertexesActual[iSegment].ToRenderingEng(), fGraphLayerTop, fGraphLayerHeight, dMinX, dMaxX, axisX, axisY);
						visibleVertexPassThrough.Add(vertexDataTransformed);
					}

					//name
					SharedFont layerMainFont = null;
					ColorRD layerMainFontColor = ColorRD.Black;
					Maps.MapItemTitle layerTitle = null;
					bool bLayerVisible = true;

					// Titles come from the Other, River or Road options. Any other layer type
					// skips the label for this segment.
					if (lineLayer.m_layerType == Maps.MapLayer.LayerType.Other)
					{
						layerTitle = map.m_otherOptions.m_itemNameTextStyle;
					}
					else if (lineLayer.m_layerType == Maps.MapLayer.LayerType.River)
					{
						layerTitle = map.m_riverOptions.m_itemNameTextStyle;
					}
					else if (lineLayer.m_layerType == Maps.MapLayer.LayerType.Road)
					{
						layerTitle = map.m_roadOptions.m_itemNameTextStyle;
					}
					else continue;

					if (layerTitle != null)
					{
						bLayerVisible = layerTitle.m_bVisible;
						layerMainFont = layerTitle.m_font;
						layerMainFontColor = layerTitle.m_color;
					}

					// The check uses Name, while the label text uses m_strName.
					if (bLayerVisible && line.Name != null && 0 < line.Name.Length)
					{
						PointFloat[] arrayNamePoint = new PointFloat[] { line.m_arrayNamePoints[iSegment] };
						PointFloatRD ptName = m_viewXY.UserCoordToPixelCoord(arrayNamePoint, fGraphLayerTop, fGraphLayerHeight, dMinX, dMaxX, axisX, axisY)[0];
						ptName.X = (int)ptName.X;
						ptName.Y = (int)ptName.Y;

						double dAngle = line.m_arrayTitleAngles[iSegment];
						// Angles that are odd multiples of 90 and zero are left as they are.
						// Others are re-projected. Example: 45 degrees with invAspect 2 gives
						// atan(2), about 63.4 degrees.
						if ((dAngle > 0 && dAngle % 180 != 90) ||
								(dAngle < 0 && dAngle % (-180) != (-90)))
						{
							//rotate text accordingly, except allow vertical as vertical
							dAngle = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Tan(MathRoutines.DegreesAsRadians(dAngle)) * invAspect));

							// With a reversed Y axis the angle is mirrored, so 63.4 becomes -63.4.
							if (map.m_yAxis.m_bReversed)
							{
								double dRad = MathRoutines.DegreesAsRadians(dAngle);
								double dCos = Math.Cos(dRad);
								dAngle = MathRoutines.RadiansAsDegrees(Math.Atan2(-Math.Sin(dRad), dCos));
							}
						}

						BatchTextDrawItem line_bitem = new BatchTextDrawItem(line, null, line.m_strName, ptName, layerMainFont,
											layerMainFontColor, Alignment.Center, Alignment.Center, dAngle, ref line.measureIt);
						// Once true, the flag stays true for later lines and is also seen by the
						// caller because it is passed by ref.
						_bResetMap = _bResetMap | line.m_bNeedsMeasure;
						if (_bResetMap)
						{
							line.m_bNeedsMeasure = false;
							line.measureIt = wtejf(line_bitem.m_strText, line_bitem.m_font);
							line_bitem.m_rectFTextMeasured = line.measureIt;
						}
						line.measureIt.Location = new PointFloatRD(0, 0);
						// Centers the rectangle on the name point, truncating its position to
						// whole pixels.
						line.measureIt.Offset((int)(ptName.X - line.measureIt.Width / 2), (int)(ptName.Y - line.measureIt.Height / 2));

						// Line labels go into the same lists as city labels, with their rotated
						// angle and no entry in wtemk.
						wteme.Add(line_bitem);
						wtemf.Add(line.measureIt);
						wtemg.Add(dAngle);
						wtemh.Add(layerTitle.m_shadow);
						wtemi.Add(iLayerIndex);
					}
				}
				// Recording the clip state forces a rebuild on the next call for any line that was
				// clipped.
				line.m_bOffScreenClipped = bOffScreenClip;

				//finally create the draw data for this line and store it
				if (bCoordsNeedRecreateNow && 0 < visibleVertexPassThrough.Count)
				{
					// One slot per visible segment.
					line.m_listDrawDatas = new DrawData[visibleVertexPassThrough.Count];

					LineStyle localLineStyle = null;
					// The style follows the layer type and its draw style. The default case skips
					// this line and leaves its new array with null entries.
					switch (lineLayer.m_layerType)
					{
					case Maps.MapLayer.LayerType.Lake:
						if (regionLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_lakeOptions.m_lineStyle;
						}
						break;
					case Maps.MapLayer.LayerType.Land:
						if (regionLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_landOptions.m_lineStyle;
						}
						break;
					case Maps.MapLayer.LayerType.River:
						if (lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_riverOptions.m_lineStyle;
						}
						break;
					case Maps.MapLayer.LayerType.Road:
						if (lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_roadOptions.m_lineStyle;
						}
						break;
					case Maps.MapLayer.LayerType.Other:
						if (lineLayer != null && lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_otherOptions.m_lineStyle;
						}
						else if (regionLayer != null && regionLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
						{
							localLineStyle = map.m_otherOptions.m_lineStyle;
						}
						break;
					default:
						continue;
					}
					float fTmpLineWidth = (float)lineLayer.m_dLineWidthCoeff;
					// Auto width is 18 divided by the larger axis range, clamped to between 0.5
					// and 10. Example: ranges 36 and 20 give 0.5, and a range of 3 gives 6.
					if (lineLayer.m_bAutoAdjustLineWidth)
					{
						double dRange = dMaxX - dMinX;
						if (dRange < dMaxY - dMinY)
						{
							dRange = dMaxY - dMinY;
						}
						fTmpLineWidth = (float)18.0 / (float)dRange;
						if (fTmpLineWidth < 0.5)
						{
							fTmpLineWidth = (float)0.5;
						}
						else if (10 < fTmpLineWidth)
						{
							fTmpLineWidth = 10;
						}
					}
					// Individual draw style uses the line's own style.
					if (lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual)
					{
						localLineStyle = line.m_lineStyle;
					}

					//store old
					float fOldWidth = (float)localLineStyle.m_dWidth;
					float fNewWidth = (float)(line.m_lineStyle.m_dWidth * fTmpLineWidth);

					if (fNewWidth == 0)
					{
						fNewWidth = fTmpLineWidth;
					}

					if (10 < fNewWidth)
					{
						fNewWidth = 10;
					}
					localLineStyle.m_dWidth = fNewWidth;

					//create draw datas
					int iDrawStepsCount = visibleVertexPassThrough.Count;
					for (int iStep = 0; iStep < iDrawStepsCount; iStep++)
					{
						// One draw data is built per visible segment, in the same order as the
						// segments were kept.
						line.m_listDrawDatas[iStep] = m_rd.MakeLineDrawData(visibleVertexPassThrough[iStep], false,
															(float)localLineStyle.m_dWidth, localLineStyle.m_enumPattern,
															localLineStyle.m_iPatternScale, localLineStyle.m_enumAntiAliasing, localLineStyle.m_color.ToArgb(),
															localLineStyle.m_enumPatternLineCaps, true, false);
					}
					//return old attributes
					localLineStyle.m_dWidth = fOldWidth;
				}
				else if (line.m_listDrawDatas != null)
				{
					// When no rebuild happens, the cached draw data is handed to ReleaseDrawDatas
					// together with the map's release list and sync object.
					ReleaseDrawDatas(line.m_listDrawDatas, map.m_releasedDrawDatas, map.m_releaseSync);
				}
			}

			// Returns every line passed in, including those clipped off screen.
			return lines.ToArray();
		}
	}
}
