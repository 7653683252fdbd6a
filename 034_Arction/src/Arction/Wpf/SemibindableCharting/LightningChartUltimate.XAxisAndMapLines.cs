/*
 * Draws line-collection series bound to one X axis and rebuilds the render data for a map in an XY
 * view. NGD walks the view's line collections and keeps those that match the requested behind flag
 * and X axis. For each, it sets a clip rectangle, refreshes render data for pass 0 or 1 when
 * flagged, skips series whose statistics lie outside the view, and draws the cached render object,
 * optionally through the stencil. OGD binds the map to its axes, sorts each visible layer's items
 * into regions, lines and cities, and queues city titles. It also builds point-shape draw data per
 * population category and invalidates the intensity series stencils. PGD builds line draw data and
 * line titles for one layer; both map methods append to WY, YY, ZY, AZ and BZ in step, so one
 * index describes one title.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.Maps;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Views;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;

    /// <summary>
    /// Chart control
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener
    {
        /// <summary>
        /// The pass argument picks which cached render object is drawn: 0 searches SQB and 1 uses
        /// TQB. The useZoomHistory flag affects both the forced IGC call and the SQB choice.
        /// </summary>
        private void NGD(AxisX xAxis, double xMin, double xMax, int pass, RectangleF clipRect, bool behind, bool useZoomHistory)
        {
            // A null collection list counts as zero series, so the method returns without setting
            // any clip rectangle.
            int numberOfSeries = this.m_viewXY.m_listLineCollections != null ? this.m_viewXY.m_listLineCollections.Count : 0;
            if (numberOfSeries < 1)
                return;
            bool blinkedSegment = false;
            // Copy of the caller's clip, so each series starts again from the full area after an
            // earlier series narrowed clipRect to its Y segment.
            RectangleF rectClip = new RectangleF (clipRect.Location, clipRect.Size);

            // Layered is used when the view has no axis layout; in that case no series is narrowed
            // to a Y segment.
            YAxesLayout axesLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
                axesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

            for (int i = 0; i < numberOfSeries; i++)
            {
                LineCollection lineCollection = this.m_viewXY.m_listLineCollections[i];

                // XDC runs before the behind filter, so every collection whose F or H is unset
                // gets it, even ones not drawn in this call.
                if (lineCollection.F == null || lineCollection.H == null)
                    lineCollection.XDC(this.m_viewXY);

                // Only collections whose behind flag equals the requested one are handled here.
                if (lineCollection.m_bBehind != behind)
                    continue;

                // The two axis checks throw a ChartException of type InvalidAxisIndexForSeries.
                // They run for every collection that passes the behind filter, visible or not.
                if (!this.m_viewXY.ZRE(lineCollection))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(34662), false);

                if (!this.m_viewXY.ASE(lineCollection))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(34796), false);

                // A negative X or Y axis index leaves the series undrawn without an error.
                if (lineCollection.m_bVisible && 0 <= lineCollection.m_iAssignXAxisIndex && 0 <= lineCollection.m_iAssignYAxisIndex)
                {
                    if (lineCollection.MB == null || lineCollection.NB == null)
                        lineCollection.XDC(this.m_viewXY);

                    // Only series whose MB is the X axis passed in are drawn. HWD takes
                    // blinkedSegment by reference, and once it is true every later collection in
                    // this call fails this test.
                    if (lineCollection.MB == xAxis && !blinkedSegment)
                    {
                        AxisY axisY = lineCollection.NB;
                        if (axisY == null)
                            continue;

                        // HWD is only called here, after the series has passed the axis match and
                        // the null Y axis check.
                        lineCollection.HWD(ref blinkedSegment);
                        
                        // Reset RectangleF
                        clipRect = rectClip;

                        // Y clipping.
                        float top, height;
                        // top and height give the Y axis's graph segment in screen coordinates;
                        // they are reused below for the out-of-view test inputs and for the
                        // stencil data.
                        axisY.GetGraphSegmentTopAndHeight(out top, out height);
                        if (lineCollection.m_bLimitYToStackSegment)
                        {
                            // Example: clip top 0 and height 400 with a segment at top 200 and
                            // height 100 gives a clip of (left, 200, width, 100). With the Layered
                            // layout the full clip stays.
                            if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented)
                            {
                                clipRect = new RectangleF (rectClip.Left, top, rectClip.Width, height);
                                clipRect.Intersect(rectClip);
                            }
                        }
                        // The clip is set for every drawn series, even when not narrowed, which
                        // undoes a narrower clip left by the previous series.
                        m_rd.SetClipRect(clipRect);

                        if (lineCollection.IsHighlighted())
                        {
                            // Blink highlighting calls KEC with the current pass and increments
                            // IS; other highlight modes only set HB.
                            if (lineCollection.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                lineCollection.KEC(pass);

                                IS++;
                            }
                            lineCollection.HB = true;
                        }
                        else
                            lineCollection.HB = false;

                        bool zoomInY = false;
                        // In pass 0 with zoom history, a non-negative WK on the X axis forces IGC
                        // even when YQB is false.
                        if (0 == pass && useZoomHistory && 0 <= xAxis.WK)
                            zoomInY = true;

                        // Render data is refreshed only when flagged: in pass 0 by YQB or the zoom
                        // case, and in pass 1 by ZQB. Otherwise the cached objects are drawn as
                        // they are.
                        if ((0 == pass && lineCollection.YQB) || (zoomInY == true))
                            lineCollection.IGC(xMin, xMax, pass);
                        else if (1 == pass && lineCollection.ZQB)
                            lineCollection.IGC(xMin, xMax, pass);

                        // The series potentially out of visible view bounds...
                        bool isSeriesOutOfView = false;
                        // Without valid statistics the series is treated as visible. Example:
                        // VisibleXMax 5 with xMin 10 skips it. The Y range is compared with the
                        // axis minimum and maximum only for series limited to their stack segment.
                        if (lineCollection.m_stat.StatDataValid)
                        {
                            if (lineCollection.m_stat.VisibleXMax < xMin
                                        || lineCollection.m_stat.VisibleXMin > xMax
                                        || (lineCollection.m_bLimitYToStackSegment && (lineCollection.m_stat.VisibleYMax < axisY.m_dMinimum || lineCollection.m_stat.VisibleYMin > axisY.m_dMaximum)))
                            {
                                isSeriesOutOfView = true;
                            }
                        }

                        if (!isSeriesOutOfView)
                        {
                            object renderObject = null;
                            if (0 == pass && lineCollection.SQB != null)
                            {
                                foreach (A.HI item in lineCollection.SQB)
                                {
                                    if (!useZoomHistory || (item.I(lineCollection.MB.DL)))
                                    {
                                        renderObject = item.L[0];
                                        break;
                                    }
                                }
                            }
                            else if (1 == pass && lineCollection.TQB != null)
                                renderObject = lineCollection.TQB;

                            // When no render object is found, nothing is drawn and the stencil is
                            // untouched.
                            if (renderObject != null)
                            {
                                // Anti-aliasing is on for every anti-aliasing setting except None.
                                m_rd.EnableAntiAlias(!(lineCollection.m_lineStyle.m_enumAntiAliasing == LineAntialias.None));
                                // With BLB set, the stencil is cleared with SU, FZ is drawn into
                                // it, and the data from CGD for this range and segment is cleared
                                // from it. That data is disposed at once, before the series draw.
                                if (lineCollection.BLB != null)
                                {
                                    m_rd.ClearStencil(this.SU, 0);
                                    m_rd.DrawDataAsStencil(FZ);
                                    object drawData = CGD(lineCollection, xMin, xMax, top, height);
                                    m_rd.ClearDataFromStencil(drawData);
                                    RenderingEngine.DrawData.Dispose(drawData);
                                }
                                m_rd.DrawWithDrawData(renderObject);

                                // DisableStencil must follow DrawWithDrawData, so the stencil
                                // affects only this series and not the next ones.
                                if (lineCollection.BLB != null)
                                    m_rd.DisableStencil();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Map data is rebuilt only when VY is true; with no view, VY is set true and nothing else
        /// happens.
        /// </summary>
        private void OGD()
        {
            if (this.m_viewXY == null)
            {
                this.VY = true;
                return;
            }

            Map map = this.m_viewXY.m_map;
            if (map != null)
            {
                // XDC runs whenever F or H is unset, even if the map type is None or VY is false.
                if (map.F == null || map.H == null)
                    map.XDC(this.m_viewXY);
            }

            // On these returns FDC, XCB and the title lists keep their previous contents.
            if (map == null || map.m_mapType == Map.MapType.None || !this.VY)
                return;

            //Reset FDC and XCB
            this.m_viewXY.FDC = null;
            map.XCB = null;

            //Remove last batch of map item titles
            ExtensionsClass.GB(this.WY);
            this.YY.Clear();
            this.ZY.Clear();
            ExtensionsClass.GB(this.AZ);
            this.BZ.Clear();
            ExtensionsClass.GB(this.CZ);
            this.DZ.Clear();


            int countOfXAxes = this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes.Count : 0;
            int countOfYAxes = this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes.Count : 0;


            // The map's axis indices must fall within both axis lists; otherwise the method
            // returns with FDC and XCB null.
            if (countOfXAxes <= 0 || countOfYAxes <= 0 || countOfXAxes <= map.m_iXAxisIndex || countOfYAxes <= map.m_iYAxisIndex)
                return;

            map.CF = this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes[map.m_iXAxisIndex] : null;
            map.DF = this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes[map.m_iYAxisIndex] : null;

            AxisY axisY = map.DF;

            // Y clipping.
            float top, height;
            axisY.GetGraphSegmentTopAndHeight(out top, out height);


            // TPD(true) is called in every zoom-pan state other than K.
            if (this.m_viewXY.ZoomPanState != View2D.WK.K)
                map.TPD(true);

            // CC may change LCB, because it is passed by reference.
            if (0 <= map.LCB)
                this.CC(ref map.LCB);

            // Stores the current X and Y axis ranges on the map in PCB, OCB, QCB and RCB.
            map.PCB = map.CF.m_dMaximum;
            map.OCB = map.CF.m_dMinimum;
            map.QCB = axisY.m_dMinimum;
            map.RCB = axisY.m_dMaximum;

            AxisX axisX = map.CF;
            double graphXMin = axisX.m_dMinimum;
            double graphXMax = axisX.m_dMaximum;
            double graphYMin = axisY.m_dMinimum;
            double graphYMax = axisY.m_dMaximum;

            // Scan all title texts and limit them to the axis area.
            MapItem[][] visibleMapItems = map.GetVisibleMapItems();

            // A null item array ends the rebuild with no titles queued and FDC still null.
            if (visibleMapItems == null)
                return;

            int totalLayers = visibleMapItems.Length;
            // One slot per layer; layers that are skipped keep a null entry in FDC and GDC.
            m_viewXY.FDC = new MapItem[totalLayers][];
            m_viewXY.GDC = new Line[totalLayers][];

            // One point list per population category, shared across all layers, so cities of the
            // same category from different layers end up in one shape batch.
            int categories = map.m_cityOptions.m_listPopulationCategories.Count;
            System.Collections.Generic.List<PointFloat>[] listPointList = new System.Collections.Generic.List<PointFloat>[categories];
            for (int i = 0; i < categories; i++)
                listPointList[i] = new System.Collections.Generic.List<PointFloat>(200);

            for (int layer = 0; layer < totalLayers; layer++)
            {
                if (visibleMapItems[layer] == null)
                    continue;
                if (!map.NCB[layer].m_bVisible)
                    continue;

                // Starts true for each layer and is passed by reference to QGD and PGD. In PGD it
                // is the measureTitles flag, so unless QGD clears it, every line title in the
                // layer is measured again.
                bool regionEntireLayerVisible = true;

                int totalRegionPoints = visibleMapItems[layer].Length;

                // Region
                System.Collections.Generic.List<Maps.Region> visibleRegions = new System.Collections.Generic.List<Maps.Region>(totalRegionPoints);
                // City
                System.Collections.Generic.List<City> listCity = new System.Collections.Generic.List<City>(totalRegionPoints);
                // Line
                System.Collections.Generic.List<Line> listLines = new System.Collections.Generic.List<Line>(totalRegionPoints);

                for (int i = 0; i < totalRegionPoints; i++)
                {
                    MapItem item = visibleMapItems[layer][i];

                    // Regions go straight to QGD. Cities are kept only when the city type is not
                    // None, lines are gathered for PGD, and any other item type is ignored.
                    if (item is Maps.Region)
                    {
                        this.QGD(layer, map, axisY, top, height, graphXMin, graphXMax, graphYMin, graphYMax, visibleRegions, ref regionEntireLayerVisible, item as Maps.Region);
                    }
                    else if (item is City && map.m_cityOptions.m_cityType != CityOptions.CityType.None)
                    {
                        listCity.Add(item as City);
                    }
                    else if (item is Line)
                    {
                        listLines.Add(item as Line);
                    }
                }

                //Update these lines
                m_viewXY.FDC[layer] = visibleRegions.ToArray();
                // PGD returns null when the layer has no lines, is a PointLayer, or its line draw
                // style is None.
                m_viewXY.GDC[layer] = PGD(layer, map, axisY, top, height, graphXMin, graphXMax, graphYMin, graphYMax, listLines, ref regionEntireLayerVisible);

                //Cities
                if (map.m_cityOptions.m_cityType != CityOptions.CityType.None && 0 < listCity.Count)
                {
                    int cityCount = listCity.Count;
                    // The Major check below stops the loop at the first city under the threshold,
                    // so which cities get titles depends on the order SPD gives here.
                    listCity.Sort(map.SPD);

                    PointFloat[] pointFloatArray = new PointFloat[cityCount];
                    for (int i = 0; i < cityCount; i++)
                        pointFloatArray[i] = listCity[i].Location;

                    //Transform Arr array.
                    PointFloat[] points = m_viewXY.GRC(pointFloatArray, top, height, graphXMin, graphXMax, axisX, axisY);

                    System.Collections.Generic.IList<PopulationCategory> listPopulationCategories = map.m_cityOptions.m_listPopulationCategories;

                    // Assigned for each layer with cities, so after the loop it holds the sorted
                    // cities of the last such layer.
                    map.VCB = listCity.ToArray();

                    for (int i = 0; i < cityCount; i++)
                    {
                        City city = listCity[i];

                        if (map.m_cityOptions.m_cityType == CityOptions.CityType.Major && city.m_uiPopulation < map.m_cityOptions.m_uiMajorCityPopulation)
                            break;

                        //Find city title for current population
                        MapItemTitle mapItemTitle = null;
                        int categoryIndex;
                        // Searches from the last category down and takes the first one whose
                        // MinPopulation is at most the population. Example: minimums 0, 100000 and
                        // 1000000 with a population of 250000 give index 1. When none match, the
                        // index ends at -1, the title stays null, and the city adds no title or
                        // point.
                        for (categoryIndex = listPopulationCategories.Count - 1; 0 <= categoryIndex; categoryIndex--)
                        {
                            if (listPopulationCategories[categoryIndex].MinPopulation <= city.Population)
                            {
                                mapItemTitle = listPopulationCategories[categoryIndex].m_cityTitle;
                                break;
                            }
                        }

                        if (mapItemTitle != null && mapItemTitle.m_bVisible)
                        {
                            // XDC is given this city's map layer, not the view.
                            if (mapItemTitle.F == null || mapItemTitle.H == null)
                                mapItemTitle.XDC(map.NCB[layer]);

                            float pointX = points[i].X;
                            float pointY = points[i].Y;

                            // A city whose screen point lies outside BDC gets no title and no
                            // shape point.
                            if (pointX < this.m_viewXY.BDC.Left ||
                                this.m_viewXY.BDC.Right < pointX ||
                                pointY < this.m_viewXY.BDC.Top ||
                                this.m_viewXY.BDC.Bottom < pointY)
                                continue;

                            // Draw city title text
                            if (mapItemTitle.m_font.m_fontWinforms == null)
                                mapItemTitle.m_font.LSE();
                            Font font = mapItemTitle.m_font.m_fontWinforms;
                            BatchTextDrawItem titleDrawItem = new BatchTextDrawItem(city, mapItemTitle, city.m_strName, new PointFloat(pointX, pointY), font, mapItemTitle.m_color, Alignment.Center, Alignment.Center, mapItemTitle.m_dAngle, ref city.TBB);

                            // The text is measured only while UBB is set; the size is then cached
                            // in TBB. A DropShadow offset of (3, -2) turns a 40x12 box into 43x14,
                            // and HighContrast adds 2 to each side.
                            if (city.UBB)
                            {
                                // Measure this title text rect.
                                city.UBB = false;
                                city.TBB = (RectangleF)this.TV.Invoke(titleDrawItem.m_strText, titleDrawItem.m_font);
                                // Adjust the rectangle with shadows size
                                if (mapItemTitle.m_shadow.m_style == TextShadowStyle.DropShadow)
                                    city.TBB.Size = new SizeF(city.TBB.Width + Math.Abs(mapItemTitle.m_shadow.m_offset.m_iX), city.TBB.Height + Math.Abs(mapItemTitle.m_shadow.m_offset.m_iY));
                                else if (mapItemTitle.m_shadow.m_style == TextShadowStyle.HighContrast)
                                    city.TBB.Size = new SizeF(city.TBB.Width + 2, city.TBB.Height + 2);

                                titleDrawItem.m_rectFTextMeasured = city.TBB;
                            }
                            // The box sits centred above the point. Example: point (100, 50) with
                            // a 40x12 box gives location (80, 38). The text is drawn half a box
                            // higher, at (100, 44), which is the box's centre.
                            city.TBB.Location = new PointF(0, 0);
                            city.TBB.Offset(pointX - city.TBB.Width / 2f, pointY - city.TBB.Height);
                            titleDrawItem.m_pnLocation.Y -= city.TBB.Height / 2;


                            this.WY.Add(titleDrawItem);
                            this.YY.Add(city.TBB);
                            // City titles always record an angle of 0; line titles record their
                            // own angle.
                            this.ZY.Add(0);
                            this.AZ.Add(mapItemTitle.m_shadow);
                            this.BZ.Add(layer);
                            // The point is truncated to whole pixels and filed under the city's
                            // category. DZ is filled only for city titles.
                            listPointList[categoryIndex].Add(new PointFloat((int)pointX, (int)pointY));

                            DZ.Add(mapItemTitle);

                        }

                    }
                }
            }

            //Draw map cities
            if (map.m_cityOptions.m_cityType != CityOptions.CityType.None)
            {
                // UCB receives the per-category point lists even when some of them are empty.
                m_viewXY.m_map.UCB = listPointList;

                for (int cat = 0; cat < categories; cat++)
                {
                    PointShapeStyle pointShape = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[cat].m_pointStyle;

                    // Empty categories produce no render object, so CZ entries do not line up
                    // one-to-one with categories.
                    if (0 < listPointList[cat].Count)
                    {
                        object citiesRenderObject = null;
                        m_rd.MakeShapeListDrawData(ref citiesRenderObject, listPointList[cat].ToArray(), pointShape.ZC(), !(m_viewXY.m_map.m_bMouseInteraction), false, null, PointColoringTarget.None);
                        CZ.Add(citiesRenderObject);
                    }
                }
            }

            //Trigger rebuilding of intensity grid stencil buffer.
            int saveStencilInvalidationFlags0, saveStencilInvalidationFlags1;
            // KS and JS are saved and swapped for US and TS while the intensity series stencils
            // are invalidated, then restored afterwards.
            saveStencilInvalidationFlags0 = this.KS;
            saveStencilInvalidationFlags1 = this.JS;
            this.KS = this.US;
            this.JS = this.TS;
            //For maps.
            if (m_viewXY.m_listIntensityGridSeries != null && m_viewXY.m_listIntensityGridSeries.Count > 0)
            {
                int numberOfGridSeries = m_viewXY.m_listIntensityGridSeries.Count;
                for (int i = 0; i < numberOfGridSeries; i++)
                {
                    m_viewXY.m_listIntensityGridSeries[i].InvalidateStencil();
                }
            }
            //Trigger rebuilding of intensity mesh stencil buffer.
            //For maps.
            if (m_viewXY.m_listIntensityMeshSeries != null && 0 < m_viewXY.m_listIntensityMeshSeries.Count)
            {
                int numberOfMeshSeries = m_viewXY.m_listIntensityMeshSeries.Count;
                for (int i = 0; i < numberOfMeshSeries; i++)
                {
                    m_viewXY.m_listIntensityMeshSeries[i].InvalidateStencil();
                }
            }

            this.KS = saveStencilInvalidationFlags0;
            this.JS = saveStencilInvalidationFlags1;
        }
        /// <summary>
        /// Returns null when there is nothing to draw. Otherwise it returns the layer's lines after
        /// rebuilding or reusing each line's draw data and queueing its segment titles.
        /// </summary>
        private Line[] PGD(int layer, Map map, AxisY axisY, float top, float height, double graphXMin, double graphXMax, double graphYMin, double graphYMax, System.Collections.Generic.List<Line> lines, ref bool measureTitles)
        {
            if (lines == null || lines.Count == 0 || map.NCB[layer] is PointLayer)
                return null;

            // Both casts are kept because the style switch below checks the region layer's draw
            // style for Lake, Land and Other layers.
            LineLayer layerLine = map.NCB[layer] as LineLayer;
            RegionLayer regionLayer = map.NCB[layer] as RegionLayer;
            AxisX axisX = map.CF;
            ViewAspectRatio aspect = this.m_viewXY.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio;
            if (layerLine.m_lineDrawStyle == Map.DrawStyle.None)
                return null;
            // Any of these states forces every line's draw data to be rebuilt instead of reused.
            bool renderAgain = this.m_viewXY.ZoomPanState == View2D.WK.F ||
                this.m_viewXY.ZoomPanState == View2D.WK.H ||
                this.m_viewXY.m_bResizing ||
                m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering ||
                m_bTriggerGDIRender ||
                aspect == ViewAspectRatio.AutoLatitude || map.SCB;

            // Data aspect divided by screen aspect. Example: a 360 by 180 range on an 800x400 area
            // gives 2 / 2 = 1, so angles stay unchanged; on an 800x800 area the stretch is 2.
            double aspectRatioX = (axisX.m_dMaximum - axisX.m_dMinimum) / (axisY.m_dMaximum - axisY.m_dMinimum);
            double scrAspect = (double)this.m_viewXY.BDC.Width / (double)this.m_viewXY.BDC.Height;
            double stretchMetersPerLatitude = aspectRatioX / scrAspect;

            // Draw lines.
            float xMin = (float)graphXMin, xMax = (float)graphXMax, yMin = (float)graphYMin, yMax = (float)graphYMax;
            for (int o = lines.Count, p = 0; p < o; p++)
            {
                Line line = lines[p];

                // A line is also rebuilt when it has no draw data, or when RBB shows that a
                // segment was skipped last time. The old data is disposed first.
                bool hasDrawData = renderAgain || line.YBB == null || line.RBB;
                if (hasDrawData)
                {
                    RenderingEngine.DrawData.Dispose(line.YBB);
                    line.YBB = null;
                }

                PointFloat[][] renderArr = line.VBB;
                int visibleLines = renderArr.Length;
                System.Collections.Generic.List<PointFloat[]> drawList = new System.Collections.Generic.List<PointFloat[]>(visibleLines);

                bool skipFirst = false;

                // The segment loop runs even when draw data is reused, because titles are queued
                // again on every call.
                for (int c = 0; c < visibleLines; c++)
                {
                    if (hasDrawData)
                    {

                        PointFloat[] arrPoints = line.VBB[c];

                        if (arrPoints == null || arrPoints.Length < 1)
                            continue;

                        PointFloat pn = arrPoints[0];
                        // When the first point lies outside the graph range, TGD decides whether
                        // the segment is kept. A skipped segment sets skipFirst, which later makes
                        // the line rebuild on the next call.
                        if (!(xMin <= pn.X && pn.X <= xMax && yMin <= pn.Y && pn.Y <= yMax))
                        {
                            if (!this.TGD(arrPoints, pn, xMin, yMax, xMax, yMin))
                            {
                                skipFirst = true;
                                continue;
                            }
                        }

                        PointFloat[] renderPoints = this.m_viewXY.GRC(line.VBB[c], top, height, graphXMin, graphXMax, axisX, axisY);
                        drawList.Add(renderPoints);
                    }

                    Alignment horizontalAlignment = Alignment.Center;
                    Alignment verticalAlignment = Alignment.Center;

                    Font txtFontToUse = null;
                    Color textColorToUse = Color.Black;
                    MapItemTitle mapItemTitleCopyToUse = null;
                    bool titleVisible = true;
                    // Titles use the style of Other, River or Road layers; for any other layer
                    // type this segment gets no title.
                    if (layerLine.m_layerType == MapLayer.LayerType.Other)
                    {
                        mapItemTitleCopyToUse = map.m_otherOptions.m_itemNameTextStyle;
                    }
                    else if (layerLine.m_layerType == MapLayer.LayerType.River)
                    {
                        mapItemTitleCopyToUse = map.m_riverOptions.m_itemNameTextStyle;
                    }
                    else if (layerLine.m_layerType == MapLayer.LayerType.Road)
                    {
                        mapItemTitleCopyToUse = map.m_roadOptions.m_itemNameTextStyle;
                    }
                    else
                    {
                        continue;
                    }
                    if (mapItemTitleCopyToUse != null)
                    {
                        titleVisible = mapItemTitleCopyToUse.m_bVisible;
                        if (mapItemTitleCopyToUse.m_font.m_fontWinforms == null)
                            mapItemTitleCopyToUse.m_font.LSE();
                        txtFontToUse = mapItemTitleCopyToUse.m_font.m_fontWinforms;
                        textColorToUse = mapItemTitleCopyToUse.m_color;
                    }


                    // A title needs a visible style and a non-empty name. WBB[c] gives its
                    // position and XBB[c] its angle for segment c.
                    if (titleVisible && line.Name != null && 0 < line.Name.Length)
                    {
                        PointFloat[] fArrOut;
                        PointFloat[] fArr = new PointFloat[1];
                        fArr[0] = line.WBB[c];

                        fArrOut = this.m_viewXY.GRC(fArr, top, height, graphXMin, graphXMax, axisX, axisY);
                        PointFloat pnTransform = fArrOut[0];
                        // The transformed title point is truncated to whole pixels.
                        pnTransform.X = (int)pnTransform.X;
                        pnTransform.Y = (int)pnTransform.Y;


                        //Avoid extreme angles
                        double dAngle = line.XBB[c];
                        // Zero and odd multiples of 90 degrees skip the correction, where the
                        // tangent is undefined. Example: 45 degrees with a stretch of 2 gives
                        // atan(2), about 63.4 degrees. A reversed Y axis negates the sine, giving
                        // about -63.4.
                        if (0 < dAngle && ((dAngle % 180) != 90) || 0 > dAngle && ((dAngle % -180) != -90))
                        {
                            //now recalculate the angle so drawing will be correct on streched images
                            double dAngleRadians = MathRoutines.DegreesAsRadians(dAngle);
                            dAngle = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Tan(dAngleRadians) * stretchMetersPerLatitude));

                            if (map.DF.m_bReversed)
                            {
                                double dLabelAngleRadians = MathRoutines.DegreesAsRadians(dAngle);
                                double dCosinus = Math.Cos(dLabelAngleRadians);
                                double dSinus = Math.Sin(dLabelAngleRadians);

                                dSinus = -dSinus;

                                dAngle = MathRoutines.RadiansAsDegrees(Math.Atan2(dSinus, dCosinus));
                            }
                        }

                        //Create BatchTextDrawItem
                        BatchTextDrawItem txtDrawItem = new BatchTextDrawItem(line, null, line.m_strName, pnTransform, txtFontToUse, textColorToUse, horizontalAlignment, verticalAlignment, dAngle, ref line.TBB);

                        // Once true, the flag stays true for the rest of this layer and goes back
                        // to the caller by reference.
                        measureTitles |= line.UBB;
                        if (measureTitles)
                        {
                            // Measure this title text rect.
                            line.UBB = false;
                            line.TBB = (RectangleF)TV.Invoke(txtDrawItem.m_strText, txtDrawItem.m_font);
                            txtDrawItem.m_rectFTextMeasured = line.TBB;
                        }
                        // The box is centred on the point. Example: point (200, 100) with a 60x14
                        // box gives location (170, 93).
                        line.TBB.Location = new PointF(0, 0);
                        line.TBB.Offset((int)(pnTransform.X - line.TBB.Width / 2f), (int)(pnTransform.Y - line.TBB.Height / 2f));

                        //Add this item to batch for later draw
                        this.WY.Add(txtDrawItem);
                        this.YY.Add(line.TBB);
                        this.ZY.Add(dAngle);
                        this.AZ.Add(mapItemTitleCopyToUse.m_shadow);
                        this.BZ.Add(layer);
                    }
                }
                // RBB is true when any segment was skipped in this build; it is written only here,
                // after all segments.
                line.RBB = skipFirst;

                // Render this map layer.
                if (hasDrawData && 0 < drawList.Count)
                {
                    line.YBB = new object[drawList.Count];

                    LineStyle lineStyleToUse = null;
                    // A shared options style is used only when the layer's draw style is Options;
                    // Lake and Land read the region layer's style.
                    switch (layerLine.m_layerType)
                    {
                        case MapLayer.LayerType.Lake:
                            if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_lakeOptions.m_lineStyle;
                            break;
                        case MapLayer.LayerType.Land:
                            if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_landOptions.m_lineStyle;
                            break;
                        case MapLayer.LayerType.River:
                            if (layerLine.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_riverOptions.m_lineStyle;
                            break;
                        case MapLayer.LayerType.Road:
                            if (layerLine.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_roadOptions.m_lineStyle;
                            break;
                        case MapLayer.LayerType.Other:
                            if (layerLine != null && layerLine.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_otherOptions.m_lineStyle;
                            else if (regionLayer != null && regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
                                lineStyleToUse = map.m_otherOptions.m_lineStyle;
                            break;
                        default:
                            continue;
                    }



                    //Get latitude line width coeff.
                    float fLatitudeLineWidthCoeff = layerLine.m_fLineWidthCoeff;
                    // Auto width divides 18 by the larger of the X and Y ranges, clamped to 0.5 to
                    // 10. Example: ranges 36 and 20 give 0.5, range 3 gives 6, and range 1 gives
                    // 18, which is clamped to 10.
                    if (layerLine.m_bAutoAdjustLineWidth)
                    {
                        double xRange = graphXMax - graphXMin;
                        if (xRange < graphYMax - graphYMin)
                            xRange = graphYMax - graphYMin;
                        fLatitudeLineWidthCoeff = 18f / (float)xRange;
                        if (fLatitudeLineWidthCoeff < 0.5f)
                            fLatitudeLineWidthCoeff = 0.5f;
                        else if (10f < fLatitudeLineWidthCoeff)
                            fLatitudeLineWidthCoeff = 10f;
                    }


                    //Update LineWidth based on coeff. 
                    if (layerLine.m_lineDrawStyle == Map.DrawStyle.Individual)
                        lineStyleToUse = line.m_lineStyle;

                    // The width is written onto the chosen style only while the draw data is
                    // built, then restored. It is the line's own width times the coefficient,
                    // replaced by the coefficient when that width is 0, and capped at 10. Example:
                    // width 2 with coefficient 6 gives 12, capped to 10.
                    float oldLineWidth = lineStyleToUse.m_fWidth;
                    float lineWidthToUse = line.m_lineStyle.m_fWidth * fLatitudeLineWidthCoeff;
                    if (lineWidthToUse == 0f)
                    {
                        lineWidthToUse = fLatitudeLineWidthCoeff;
                    }
                    if (10f < lineWidthToUse)
                    {
                        lineWidthToUse = 10f;
                    }
                    lineStyleToUse.m_fWidth = lineWidthToUse;

                    for (int c = drawList.Count, w = 0; w < c; w++)
                        line.YBB[w] = m_rd.MakeLineDrawData(drawList[w], false, lineStyleToUse.m_fWidth, lineStyleToUse.m_enumPattern, lineStyleToUse.m_iPatternScale, lineStyleToUse.m_enumAntiAliasing, lineStyleToUse.m_color.ToArgb(), lineStyleToUse.KBB, true, false);

                    lineStyleToUse.m_fWidth = oldLineWidth;
                }
                else if (line.YBB != null)
                {
                    // Reused draw data goes to RGD with the map's FDB and GDB instead of being
                    // rebuilt.
                    RGD(line.YBB, (float)map.FDB, (float)map.GDB);
                }
            }

            return lines.ToArray();
        }

    }
}
