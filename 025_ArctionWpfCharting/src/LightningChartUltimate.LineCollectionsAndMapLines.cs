/*
 * Draws the XY view's line collections and prepares map layers (regions, lines and city titles)
 * for rendering. GED runs once per X axis and draw pass; for each line collection it sets a clip
 * rectangle and, when needed, a stencil, then draws the cached draw data. HED rebuilds the visible
 * map items and clears and refills the shared title collections (WY, YY, ZY, AZ, BZ, DZ) and the
 * point data in CZ. HED hands regions to JED and lines to IED, and IED adds line titles to the
 * same collections. Cached line geometry (line.YBB) is reused across calls unless a zoom, resize,
 * GDI render or an earlier clipped sub-line forces a rebuild.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using XLine = Arction.RenderingDefinitions.PointFloat;
using IK = Arction.Wpf.Charting.Views.View2D.IK;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Maps;
using System;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views;

#pragma warning disable 1591


namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart
	{
        #region PrivateMethods
        /// <summary>
        /// Draw line collection series.
        /// </summary>
        /// <param name="axisX">X Axis.</param>
        /// <param name="visibleMinX">Visible minimum x.</param>
        /// <param name="visibleMaxX">Visible maximum x.</param>
        /// <param name="iDrawPass">Draw pass: 0 = data, 1 = mouse highlight.</param>
        /// <param name="rdCanvasRectangle">Rendering canvas available rectangle.</param>
        /// <param name="bDrawBehind">True to draw only series that are drawn behind the chart.</param>
        /// <param name="bDrawLastPixelValuesInYMerging">True if draw last pixel values in Y merging.</param>
        private void GED(Arction.Wpf.Charting.Axes.AxisX axisX, double visibleMinX, double visibleMaxX, int iDrawPass, System.Drawing.RectangleF rdCanvasRectangle, bool bDrawBehind, bool bDrawLastPixelValuesInYMerging)
        {
            // A null or empty collection list ends the call before any axis-layout or clipping
            // state is read.
            int iCountLineColls = m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0;
            if (iCountLineColls < 1)
            {
                return;
            }

            // ITD receives this flag by reference; once it turns true, the check below skips
            // drawing for every remaining collection in this call.
            bool bErrorAlreadyThrown = false;
            // Keeps the full canvas rectangle so each collection starts from it, because the
            // stack-segment limit below may shrink rdCanvasRectangle.
            System.Drawing.RectangleF rdAvailableRectOriginal = new System.Drawing.RectangleF(rdCanvasRectangle.Location, rdCanvasRectangle.Size);

            //Default layout is used if AxisLayout is not defined.
            YAxesLayout enumYMultiAxisLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                enumYMultiAxisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            for (int lineCollIndex = 0; lineCollIndex < iCountLineColls; lineCollIndex++)
            {
                LineCollection lineColl = m_viewXY.m_listLineCollections[lineCollIndex];

                // TDC is invoked whenever F or H is unset, so the collection is prepared before
                // any of its flags are read.
                if (lineColl.F == null || lineColl.H == null)
                {
                    lineColl.TDC(m_viewXY);
                }

                //Filter using DrawBehind-property.
                if (lineColl.m_bBehind == bDrawBehind)
                {
                    // These checks run before the visibility test, so a hidden collection in the
                    // current behind/front group still throws if they fail.
                    if (m_viewXY.DNE(lineColl) == false)
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(28485), false);
                    }
                    if (m_viewXY.ENE(lineColl) == false)
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(28619), false);
                    }
                    if (lineColl.m_bVisible && lineColl.m_iAssignXAxisIndex >= 0 && lineColl.m_iAssignYAxisIndex >= 0)
                    {
                        if (lineColl.MB == null || lineColl.NB == null)
                        {
                            lineColl.TDC(m_viewXY);
                        }

                        // Only collections whose MB is the axis passed in are drawn, so a
                        // collection is drawn once per call for its matching X axis.
                        if (lineColl.MB == axisX && bErrorAlreadyThrown == false)
                        {
                            Arction.Wpf.Charting.Axes.AxisY axisY = lineColl.NB;
                            if (axisY != null)
                            {
                                lineColl.ITD(ref bErrorAlreadyThrown);
                                // Resets the clip area, which a previous collection may have
                                // narrowed to its own segment.
                                rdCanvasRectangle = rdAvailableRectOriginal;

                                float fYGraphSegmentTop;
                                float fYGraphSegmentHeight;
                                axisY.GetGraphSegmentTopAndHeight(out fYGraphSegmentTop, out fYGraphSegmentHeight);

                                //Limit y to stack segment size.
                                if (lineColl.m_bLimitYToStackSegment)
                                {
                                    if (enumYMultiAxisLayout == YAxesLayout.Stacked ||
                                        enumYMultiAxisLayout == YAxesLayout.Segmented)
                                    {
                                        // With Stacked or Segmented layout the clip becomes the Y
                                        // axis segment band across the full canvas width, e.g. a
                                        // canvas (0,0,800,600) and a segment top 300 with height
                                        // 150 give (0,300,800,150); the intersection keeps it
                                        // inside the canvas.
                                        rdCanvasRectangle = new System.Drawing.RectangleF(
                                            rdAvailableRectOriginal.Left, fYGraphSegmentTop,
                                            rdAvailableRectOriginal.Width, fYGraphSegmentHeight);
                                        rdCanvasRectangle.Intersect(rdAvailableRectOriginal);
                                    }
                                }
                                m_rd.SetClipRect(rdCanvasRectangle);

                                if (lineColl.IsHighlighted())
                                {
                                    if (lineColl.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        // GEC and the increment happen only for Blink
                                        // highlighting; other highlight modes only set HB.
                                        lineColl.GEC(iDrawPass);
                                        IS++;
                                    }
                                    lineColl.HB = true;
                                }
                                else
                                {
                                    lineColl.HB = false;
                                }

                                bool bDrawCoarseData = false;
                                // Coarse data is forced only in pass 0 when last-pixel Y merging
                                // is requested and axisX.TK is not negative.
                                if (bDrawLastPixelValuesInYMerging && iDrawPass == 0 && 0 <= axisX.TK)
                                {
                                    bDrawCoarseData = true;
                                }
                                // && binds tighter than ||, so this reads (pass 0 and WQB) or
                                // bDrawCoarseData, and DGC runs for coarse data even when WQB is
                                // false.
                                if (iDrawPass == 0 && lineColl.WQB || bDrawCoarseData)
                                {
                                    lineColl.DGC(visibleMinX, visibleMaxX, iDrawPass);
                                }
                                else if (iDrawPass == 1 && lineColl.XQB)
                                {
                                    lineColl.DGC(visibleMinX, visibleMaxX, iDrawPass);
                                }

                                //Skip drawing if the data lies outside the visible range.
                                bool bOutsideVisibleRange = false;
                                // The range test is used only when statistics are valid; otherwise
                                // the collection is always treated as visible.
                                if (lineColl.m_stat.StatDataValid)
                                {
                                    // The Y test applies only when the collection is limited to
                                    // its stack segment; without that limit, data outside the Y
                                    // range is still drawn.
                                    if (lineColl.m_stat.VisibleXMax < visibleMinX || lineColl.m_stat.VisibleXMin > visibleMaxX ||
                                        lineColl.m_bLimitYToStackSegment && (lineColl.m_stat.VisibleYMax < axisY.m_dMinimum || lineColl.m_stat.VisibleYMin > axisY.m_dMaximum))
                                    {
                                        bOutsideVisibleRange = true;
                                    }
                                }

                                if (!bOutsideVisibleRange)
                                {
                                    DrawData drawData = null;
                                    if (iDrawPass == 0 && lineColl.QQB != null)
                                    {
                                        foreach (global::A.XH drawDataSet in lineColl.QQB)
                                        {
                                            if (!bDrawLastPixelValuesInYMerging || drawDataSet.I(lineColl.MB.AL))
                                            {
                                                drawData = drawDataSet.L[0];
                                                break;
                                            }
                                        }
                                    }
                                    else if (iDrawPass == 1 && lineColl.RQB != null)
                                    {
                                        drawData = lineColl.RQB;
                                    }

                                    if (drawData != null)
                                    {
                                        m_rd.EnableAntiAlias(lineColl.m_lineStyle.m_enumAntiAliasing != LineAntialias.None);
                                        // With ZKB set, the stencil is cleared, FZ is written into
                                        // it, and the data built by VDD is removed from it before
                                        // drawing; the stencil stays active for DrawWithDrawData
                                        // and is disabled afterwards.
                                        if (lineColl.ZKB != null)
                                        {
                                            m_rd.ClearStencil(SU, 0);
                                            m_rd.DrawDataAsStencil(FZ);
                                            DrawData stencilData = VDD(lineColl, visibleMinX, visibleMaxX, fYGraphSegmentTop, fYGraphSegmentHeight);
                                            m_rd.ClearDataFromStencil(stencilData);
                                            // The stencil data is built for this one draw and
                                            // disposed right after use.
                                            Arction.RenderingEngine.DrawData.Dispose(stencilData);
                                        }
                                        m_rd.DrawWithDrawData(drawData);
                                        if (lineColl.ZKB != null)
                                        {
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
		private void HED()
		{
			// With no view, VY is set so the rebuild runs on the next call that has a view.
			if(m_viewXY == null)
			{
				VY = true;
                return;
			}
			Arction.Wpf.Charting.Maps.Map map = m_viewXY.m_map;
			if(map != null)
			{
				// TDC is invoked for the map when F or H is unset, before the Off and VY checks.
				if(map.F == null || map.H == null)
				{
					map.TDC(m_viewXY);
				}
			}
			if(map == null || map.m_mapType == Maps.Map.MapType.Off || VY == false)
			{
				return;
			}

			// The outputs and title collections are reset before the axis-index check, so an early
			// return below leaves them empty rather than stale.
			m_viewXY.BDC = null;
			map.XCB = null;
			
			WY.GB();
			YY.Clear();
			ZY.Clear();
			AZ.GB();
			BZ.Clear();
			CZ.GB();
			DZ.Clear();

			int iCountXAxes = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
			int iCountYAxes = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
			// The map's axis indexes must be inside both axis lists; otherwise nothing is built.
			if(iCountXAxes <= 0 || iCountYAxes <= 0 || iCountXAxes <= map.m_iXAxisIndex ||	iCountYAxes <= map.m_iYAxisIndex)
			{
				return;
			}

			map.CF = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[map.m_iXAxisIndex] : null;
			map.DF = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[map.m_iYAxisIndex] : null;
			AxisY axisY = map.DF;

			//Stack segment size.
			float fYGraphSegmentTop;
			float fYGraphSegmentHeight;
			axisY.GetGraphSegmentTopAndHeight(out fYGraphSegmentTop, out fYGraphSegmentHeight);

			// LND(true) is skipped only while ZoomPanState is IK.K.
			if(m_viewXY.ZoomPanState != IK.K)
			{
				map.LND(true);
			}

			if(0 <= map.LCB)
			{
				ExtensionsClass.CC(this, ref map.LCB);
			}

			//Visible In 2D-coords.
			map.PCB = map.CF.m_dMaximum;
			map.OCB = map.CF.m_dMinimum;
			map.QCB = axisY.m_dMinimum;
			map.RCB = axisY.m_dMaximum;
			Arction.Wpf.Charting.Axes.AxisX axisX = map.CF;
			double dVisibleMinX = axisX.m_dMinimum;
			double dVisibleMaxX = axisX.m_dMaximum;
			double dVisibleMinY = axisY.m_dMinimum;
			double dVisibleMaxY = axisY.m_dMaximum;

			// A null result leaves BDC null and skips all per-layer work, including the point-data
			// step below.
			MapItem[][] mapItems = map.GetVisibleMapItems();
			if(mapItems == null)
			{
				return;
			}

			int iCountCategories = mapItems.Length;

			// One entry per map layer; layers that are skipped keep null entries in BDC and CDC.
			m_viewXY.BDC = new MapItem[iCountCategories][];
			m_viewXY.CDC = new Maps.Line[iCountCategories][];

			City[][] allShownCities = new City[iCountCategories][];
            int iPopulationCategoryCount = map.m_cityOptions.m_listPopulationCategories.Count;

            //Lists for all pointdata
            List<PointFloat>[] categoryPoints = new List<PointFloat>[iPopulationCategoryCount];
            for (int categoryIndex = 0; categoryIndex < iPopulationCategoryCount; categoryIndex++)
            {
                categoryPoints[categoryIndex] = new List<PointFloat>(200);
            }

			for(int i = 0; i < iCountCategories; i++)
			{
				// NCB[i] is the layer for mapItems[i]; both are indexed by the same i.
				if(mapItems[i] != null && map.NCB[i].m_bVisible)
				{
					// One flag per layer is passed by reference to JED and IED; once either sets
					// it, every later line title in the layer is measured again.
					bool bDrawChartOpenGLFix = true;

					int iItems = mapItems[i].Length;
					List<Maps.Region> regions = new List<Maps.Region>(iItems);
					List<City> cities = new List<City>(iItems);
					List<Maps.Line> lines = new List<Arction.Wpf.Charting.Maps.Line>(iItems);
					for(int j = 0; j < iItems; j++)
					{
						MapItem mapItem = mapItems[i][j];
						// Regions are handled at once by JED; cities are gathered only when city
						// display is not Off, and lines are gathered for IED.
						if(mapItem is Maps.Region)
						{
							JED(i, map, axisY, fYGraphSegmentTop, fYGraphSegmentHeight, dVisibleMinX, dVisibleMaxX, dVisibleMinY, dVisibleMaxY, regions, ref bDrawChartOpenGLFix, mapItem as Maps.Region);
						}
						else if(mapItem is City && map.m_cityOptions.m_cityType != Maps.CityOptions.CityType.Off)
						{
							cities.Add(mapItem as Maps.City);
						}
						else if(mapItem is Maps.Line)
						{
							lines.Add(mapItem as Maps.Line);
						}
					}
					m_viewXY.BDC[i] = regions.ToArray();
					// IED returns null for point layers, empty line lists or lines drawn Off, so
					// CDC[i] may be null.
					m_viewXY.CDC[i] = IED(i, map, axisY, fYGraphSegmentTop, fYGraphSegmentHeight, dVisibleMinX, dVisibleMaxX, dVisibleMinY, dVisibleMaxY, lines, ref bDrawChartOpenGLFix);
				    
					//Cities
					if(map.m_cityOptions.m_cityType != CityOptions.CityType.Off && 0 < cities.Count)
					{
						int iCityCount = cities.Count;
						// Sorting before the conversion keeps points[j] matched to cities[j].
						cities.Sort(map.KND);
						PointFloat[] d2Coords = new PointFloat[iCityCount];
						for(int j = 0; j < iCityCount; j++)
						{
							d2Coords[j] = cities[j].Location;
						}
						// The conversion is done once for the whole sorted list; later index j
						// reads the pixel position of city j.
						XLine[] points = m_viewXY.LPC(d2Coords.ToRenderingEng(), fYGraphSegmentTop, fYGraphSegmentHeight, dVisibleMinX, dVisibleMaxX, axisX, axisY);
						IList<PopulationCategory> listPopulationCategories = map.m_cityOptions.m_listPopulationCategories;

						map.VCB = cities.ToArray();

						for(int j = 0; j < iCityCount; j++)
						{
							City city = cities[j];
							// break, not continue: the first city below the major-city population
							// ends the loop, so the result depends on the order left by the sort
							// with KND.
							if(map.m_cityOptions.m_cityType == CityOptions.CityType.Major && city.m_uiPopulation < map.m_cityOptions.m_uiMajorCityPopulation)
							{
								break;
							}

							MapItemTitle cityTitle = null;
							int k;
							// Scans from the last category down and takes the first whose
							// MinPopulation is not above the city's population; if none qualifies,
							// k ends at -1, cityTitle stays null and the city is skipped.
							for(k = listPopulationCategories.Count - 1; 0 <= k; k--)
							{
								if(listPopulationCategories[k].MinPopulation <= city.Population)
								{
									cityTitle = listPopulationCategories[k].m_cityTitle;
									break;
								}
							}
							if(cityTitle != null && cityTitle.m_bVisible)
							{
								if(cityTitle.F == null || cityTitle.H == null)
								{
									cityTitle.TDC(map.NCB[i]);
								}
								float fX = points[j].X;
								float fY = points[j].Y;

								// Titles whose anchor falls outside the XCC rectangle are skipped
								// and add nothing to the collections or point lists.
								if(fX < m_viewXY.XCC.Left || m_viewXY.XCC.Right < fX || fY < m_viewXY.XCC.Top || m_viewXY.XCC.Bottom < fY)
								{
									continue;
								}

								if(cityTitle.m_font.m_fontWinforms == null)
								{
									cityTitle.m_font.PNE();
								}
								//Titles are collected here and drawn together later.
								System.Drawing.Font font = cityTitle.m_font.m_fontWinforms;
								BatchTextDrawItem drawText = new BatchTextDrawItem(city, cityTitle, city.m_strName, 
									new PointFloat(fX, fY), font, cityTitle.m_color, 
									Alignment.Far, Alignment.Far, cityTitle.m_dAngle, ref city.TBB);

                                // Measures the text again only when UBB is set; otherwise TBB
                                // keeps its earlier size. A drop shadow widens the box by the
                                // absolute offset, e.g. offset (3,-2) adds 3 to the width and 2 to
                                // the height.
                                if(city.UBB)
                                {
                                    city.UBB = false;
                                    city.TBB = (System.Drawing.RectangleF)TV(drawText.m_strText, drawText.m_font.qiqwy());

                                    if (cityTitle.m_shadow.m_style == TextShadowStyle.DropShadow)
                                    {
                                        city.TBB.Size = new System.Drawing.SizeF(city.TBB.Width + Math.Abs(cityTitle.m_shadow.m_offset.m_iX), city.TBB.Height + Math.Abs(cityTitle.m_shadow.m_offset.m_iY));
                                    }
                                    else if (cityTitle.m_shadow.m_style == TextShadowStyle.HighContrast)
                                    {
                                        city.TBB.Size = new System.Drawing.SizeF(city.TBB.Width + 2, city.TBB.Height + 2);
                                    }

                                    drawText.m_rectFTextMeasured = city.TBB;
                                }
								//Bounding rectangle is placed above the point.
								city.TBB.Location = new System.Drawing.PointF(0, 0);
								// The box is centered on fX with its bottom edge on fY; a 40x12
								// box at (100,50) becomes (80,38,40,12).
								city.TBB.Offset(fX - city.TBB.Width / 2, fY - city.TBB.Height);

								// Moves the text anchor up by half the box height, e.g. 50 becomes
								// 44 for a 12-pixel box.
								drawText.m_pnLocation.Y = drawText.m_pnLocation.Y - city.TBB.Height / 2;

								//Title all together.
								WY.Add(drawText);
								// WY, YY, ZY, AZ and BZ each get one entry per title here and in
								// IED, so one index refers to the same title in each; city titles
								// use angle 0, and DZ is appended only for cities.
								YY.Add(city.TBB);
								ZY.Add(0);

								AZ.Add(cityTitle.m_shadow);

								BZ.Add(i);

								// The point is truncated to whole pixels and stored under the
								// population category k found above.
								categoryPoints[k].Add(new XLine((int)fX, (int)fY));

								DZ.Add(cityTitle);
							}

						}

						allShownCities[i] = cities.ToArray();
					}
				}
			}

			// The per-category point lists are stored on the map and turned into one shape draw
			// data per non-empty category; empty categories add nothing to CZ, so CZ indexes do
			// not follow category indexes.
			if(map.m_cityOptions.m_cityType != CityOptions.CityType.Off)
			{
				m_viewXY.m_map.UCB = categoryPoints;
                for (int categoryIndex = 0; categoryIndex < iPopulationCategoryCount; categoryIndex++)
                {
                    var pointStyle = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[categoryIndex].m_pointStyle;
                    if (0 < categoryPoints[categoryIndex].Count)
                    {
                        DrawData cache = null;
                        // The mouse-interaction flag is passed negated.
                        m_rd.MakeShapeListDrawData(ref cache, categoryPoints[categoryIndex].ToArray().ToRenderingEng(), Charting.ExtensionsClass.YC(pointStyle), !m_viewXY.m_map.m_bMouseInteraction, false, null, 0);
                        CZ.Add(cache);
                    }
                }
			}
			
            // KS and JS are saved, set to US and TS while the intensity grid and mesh stencils are
            // invalidated, and restored after both loops.
            int i_iFillXFULLHD   = KS;
            int i_iFillYFULLHD   = JS;
            KS  = US;
            JS  = TS;
            if (m_viewXY.m_listIntensityGridSeries != null && 0 < m_viewXY.m_listIntensityGridSeries.Count)
            {
                int iNumSeries = m_viewXY.m_listIntensityGridSeries.Count;
                for (int i = 0; i < iNumSeries; i++)
                    m_viewXY.m_listIntensityGridSeries[i].InvalidateStencil();
            }
            if (m_viewXY.m_listIntensityMeshSeries != null && 0 < m_viewXY.m_listIntensityMeshSeries.Count)
            {
                int iNumSeries = m_viewXY.m_listIntensityMeshSeries.Count;
                for (int i = 0; i < iNumSeries; i++)
                    m_viewXY.m_listIntensityMeshSeries[i].InvalidateStencil();
            }
            KS  = i_iFillXFULLHD;
            JS  = i_iFillYFULLHD;
		}
		private Maps.Line[] IED(int iLayerIndex, Maps.Map map, Arction.Wpf.Charting.Axes.AxisY axisY, float fYGraphSegmentTop,
               float fYGraphSegmentHeight, double dVisibleMinX, double dVisibleMaxX, double dVisibleMinY, double dVisibleMaxY, List<Maps.Line> lines, ref bool bDrawChartOpenGLFix)
		{
			// Point layers and empty line lists yield null, with no titles or draw data created.
			if(lines == null || lines.Count == 0 || map.NCB[iLayerIndex] is PointLayer)
			{
				return null;
			}
			LineLayer lineLayer = map.NCB[iLayerIndex] as LineLayer;
			RegionLayer regionLayer = map.NCB[iLayerIndex] as RegionLayer;
			AxisX axisX = map.CF;
			ViewAspectRatio viewAspectRatio = m_viewXY.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio;

			if(lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Off)
			{
				return null;
			}

			// Any of these conditions discards every cached line geometry in this layer and
			// rebuilds it.
			bool bRecalculateAllVisibleItems = m_viewXY.ZoomPanState == IK.F ||
				m_viewXY.ZoomPanState == IK.H ||
				m_viewXY.m_bResizing ||
				m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering ||
				m_bTriggerGDIRender ||
				viewAspectRatio == ViewAspectRatio.AutoLatitude ||
				map.SCB;

			// Scales text angles from axis units to pixels: X span 360 and Y span 180 give 2; an
			// 800x800 window gives 1, so the pixel ratio is 2.
			double dWidthToHeightRatioNormal = (axisX.m_dMaximum - axisX.m_dMinimum) / (axisY.m_dMaximum - axisY.m_dMinimum);
			double dWidthToHeightRatioWindow = m_viewXY.XCC.Width / (double)m_viewXY.XCC.Height;
			double dWdithToHeightPixel = dWidthToHeightRatioNormal / dWidthToHeightRatioWindow;


			float minX = (float)dVisibleMinX;
			float maxX = (float)dVisibleMaxX;
			float minY = (float)dVisibleMinY;
			float maxY = (float)dVisibleMaxY;

			for(int i = 0, iCountLines = lines.Count; i < iCountLines; i++)
			{
				Maps.Line line = lines[i];

				// A line is rebuilt when a full recalculation is forced, when it has no cached
				// draw data, or when a sub-line was rejected last time (RBB), so a partly clipped
				// line is rebuilt on every call.
				bool bChartOpenGLFix = bRecalculateAllVisibleItems || line.YBB == null || line.RBB;
				if(bChartOpenGLFix)
				{
					DrawData.Dispose(line.YBB);
					line.YBB = null;
				}

				int iSubLines = line.VBB.Length;
				List<XLine[]> visibleSubLines = new List<XLine[]>(iSubLines);
				bool bSubLinesOutsideVisibleAxisRange = false;
				for(int subLineIndex = 0; subLineIndex < iSubLines; subLineIndex++)
				{
					if(bChartOpenGLFix)
					{
						PointFloat[] segment = line.VBB[subLineIndex];

						// Null or empty sub-lines are skipped and are not counted as outside the
						// range.
						if(segment == null || segment.Length < 1)
						{
							continue;
						}

						PointFloat p = segment[0];

						// Only the first point is tested directly; when it lies outside the
						// visible axis box, MED decides whether the sub-line is kept, and a
						// rejected one marks the line for rebuilding.
						if(!(minX <= p.X && p.X <= maxX && minY <= p.Y && p.Y <= maxY))
						{
							if(!MED(segment, p, minX, maxY, maxX, minY))
							{
								bSubLinesOutsideVisibleAxisRange = true;
								continue;
							}
						}

						XLine[] points = m_viewXY.LPC(line.VBB[subLineIndex].ToRenderingEng(), fYGraphSegmentTop,
							fYGraphSegmentHeight, dVisibleMinX, dVisibleMaxX, axisX, axisY);

						// Only kept sub-lines are collected, so YBB indexes below follow this
						// list, not VBB.
						visibleSubLines.Add(points);
					}

					//Titles
					System.Drawing.Font fontLine = null;
					System.Drawing.Color fontColor = System.Drawing.Color.Black;
					MapItemTitle mapItemTitle = null;
					bool bTextVisible = true;
					if(lineLayer.m_layerType == Maps.MapLayer.LayerType.Other)
					{
						mapItemTitle = map.m_otherOptions.m_itemNameTextStyle;
					}
					else if(lineLayer.m_layerType == Maps.MapLayer.LayerType.River)
					{
						mapItemTitle = map.m_riverOptions.m_itemNameTextStyle;
					}
					else if(lineLayer.m_layerType == Maps.MapLayer.LayerType.Road)
					{
						mapItemTitle = map.m_roadOptions.m_itemNameTextStyle;
					}
					else
					{
						// Layer types other than Other, River and Road get no titles; the sub-line
						// gathered above is still kept.
						continue;
					}

					if(mapItemTitle != null)
					{
						bTextVisible = mapItemTitle.m_bVisible;
						if(mapItemTitle.m_font.m_fontWinforms == null)
						{
							mapItemTitle.m_font.PNE();
						}
						fontLine = mapItemTitle.m_font.m_fontWinforms;
						fontColor = mapItemTitle.m_color;
					}

					if(bTextVisible && line.Name != null && 0 < line.Name.Length)
					{
						// The title anchor for sub-line subLineIndex is WBB at that index,
						// converted to pixels and then truncated.
						XLine[] points = m_viewXY.LPC(new XLine[] { line.WBB[subLineIndex] }, fYGraphSegmentTop,
							fYGraphSegmentHeight, dVisibleMinX, dVisibleMaxX, axisX, axisY);
						XLine textPosition = points[0];

						textPosition.X = (int)textPosition.X;
						textPosition.Y = (int)textPosition.Y;

						double dAngle = line.XBB[subLineIndex];
						// Only angles whose tangent is finite are rescaled; 0, 90 and -90 (and
						// 270, -270) stay as they are. With pixel ratio 2, 30 degrees becomes
						// atan(tan 30 x 2), about 49.1 degrees.
						if(0 < dAngle && dAngle % 180 != 90 || dAngle < 0 && dAngle % -180 != -90)
						{
							double dRadianAngle = MathRoutines.DegreesAsRadians(dAngle);
							dAngle = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Tan(dRadianAngle) * dWdithToHeightPixel));
							if(map.DF.m_bReversed)
							{
								//Y axis is reversed: mirror the angle.
								double dRInvert = MathRoutines.DegreesAsRadians(dAngle);
								double dCos = Math.Cos(dRInvert);
								double dSin = Math.Sin(dRInvert);
								// Negating the sine and taking atan2 turns the angle into its
								// negative, e.g. 49.1 becomes -49.1.
								dSin *= -1;
								dAngle = MathRoutines.RadiansAsDegrees(Math.Atan2(dSin, dCos));
							}
						}

						BatchTextDrawItem drawText = new BatchTextDrawItem(line, null, line.m_strName,
							textPosition, fontLine, fontColor,
							Alignment.Far, Alignment.Far, dAngle, ref line.TBB);

						// The layer-wide flag is raised by this line's UBB and stays raised for
						// the layer's remaining lines.
						bDrawChartOpenGLFix |= line.UBB;
						if (bDrawChartOpenGLFix)
						{
							line.UBB = false;
							line.TBB = (System.Drawing.RectangleF)TV(drawText.m_strText, drawText.m_font.qiqwy());
                            drawText.m_rectFTextMeasured = line.TBB;
						}
                        line.TBB.Location = new System.Drawing.PointF(0, 0);
                        // The box is centered on the text anchor and truncated: a 60x14 box at
                        // (200,100) is placed at (170,93).
                        line.TBB.Offset((int)(textPosition.X - line.TBB.Width / 2), (int)(textPosition.Y - line.TBB.Height / 2));

                        WY.Add(drawText);
						YY.Add(line.TBB);
						ZY.Add(dAngle);

						AZ.Add(mapItemTitle.m_shadow);

						BZ.Add(iLayerIndex);

					}
				}

				// Records whether any sub-line was rejected, which forces a rebuild on the next
				// call.
				line.RBB = bSubLinesOutsideVisibleAxisRange;

				if(bChartOpenGLFix && 0 < visibleSubLines.Count)
				{
					// One draw data slot per kept sub-line, filled in the loop below.
					line.YBB = new DrawData[visibleSubLines.Count];
					LineStyle lineStyle = null;
					switch(lineLayer.m_layerType)
					{
						case MapLayer.LayerType.Lake:
							if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_lakeOptions.m_lineStyle;
							}
							break;
						case MapLayer.LayerType.Land:
							if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_landOptions.m_lineStyle;
							}
							break;
						case MapLayer.LayerType.River:
							if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_riverOptions.m_lineStyle;
							}
							break;
						case MapLayer.LayerType.Road:
							if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_roadOptions.m_lineStyle;
							}
							break;
						case MapLayer.LayerType.Other:
							if(lineLayer != null && lineLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_otherOptions.m_lineStyle;
							}
							else if(regionLayer != null && regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
							{
								lineStyle = map.m_otherOptions.m_lineStyle;
							}
							break;
						default:
							// continue inside the switch moves on to the next line, so no width
							// change or draw data building happens for other layer types.
							continue;
					}

					//LineWidthCoeff for certain world-scale
					float fStyleWidth = lineLayer.m_fLineWidthCoeff;
					if (lineLayer.m_bAutoAdjustLineWidth)
					{
						double dX = dVisibleMaxX - dVisibleMinX;
						if (dX < dVisibleMaxY - dVisibleMinY)
						{
							dX = dVisibleMaxY - dVisibleMinY;
						}
						// The width factor is 18 divided by the larger visible span, clamped to
						// 0.5 to 10: a 360-degree span gives 0.05, raised to 0.5; a span of 9
						// gives 2; a span of 1 gives 18, cut to 10.
						fStyleWidth = 18f / (float)dX;
						if (fStyleWidth < 0.5f)
						{
							fStyleWidth = 0.5f;
						}
						else if (10f < fStyleWidth)
						{
							fStyleWidth = 10f;
						}
					}

					if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                    {
						lineStyle = line.m_lineStyle; //Is source and not a new allocation... danger of screwing up the original!
					}
					
					//LineWidthCoeff
					float fOldStyleWidth = lineStyle.m_fWidth;
					// The width always starts from the line's own style width, whichever style was
					// selected; zero uses the factor alone, e.g. width 2 with factor 2 gives 4.
					float fNewStyleWidth = line.m_lineStyle.m_fWidth * fStyleWidth;
					if (fNewStyleWidth == 0)
                    {
						fNewStyleWidth = fStyleWidth;
					}
					//Limit line width to 10.
					if (10 < fNewStyleWidth)
					{
						fNewStyleWidth = 10;
					}
					// The chosen style's width is changed only while the draw data below is built
					// and is set back afterwards.
					lineStyle.m_fWidth = fNewStyleWidth;

					for(int j = 0, iCountElements = visibleSubLines.Count; j < iCountElements; j++)
					{
						line.YBB[j] = m_rd.MakeLineDrawData(visibleSubLines[j], false,
							lineStyle.m_fWidth, 
							lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing,
							lineStyle.m_color.ToArgb(), lineStyle.KBB, true, false);
					}
					//Restore the original width.
					lineStyle.m_fWidth = fOldStyleWidth;
				}
				else if(line.YBB != null)
				{
					// When nothing was rebuilt, the cached draw data is passed to KED with the
					// map's FDB and GDB.
					KED(line.YBB, map.FDB, map.GDB);
				}
			}
			// Every line passed in is returned, including lines with no visible sub-lines.
			return lines.ToArray();
		}
        #endregion

    }
}

#pragma warning restore 1591
