/*
 * Draws XY-view line collections, and rebuilds the map's geometry and label data for the chart
 * control. DrawMapLines is called for one X-axis and one side of the map item layer. For each
 * visible line collection bound to that axis, it narrows the viewport to the collection's Y
 * segment when needed and draws a cached vertex buffer, masked by a stencil when one is set.
 * PrepareLineCollectionStencilBuffers walks the map's visible items layer by layer: it hands
 * regions to SetupRegionLayer and lines to SetupLinesLayer, places city labels and builds point
 * buffers per population category. Label entries go into CW through GW and city point buffers into
 * HW, after those lists are cleared at the start of the rebuild.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using System;
    using System.Xml.Serialization;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using SharpDX;
    using SharpDX.Direct3D9;
    using SharpDX.DXGI;
    using Rendering;
    using System.Windows.Threading;
    using Arction.WPF.LightningChartUltimate.UISounds;

    using Microsoft.Win32;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY.Annotations;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY.Tools;
    using Arction.WPF.LightningChartUltimate.Views;
    using Arction.WPF.LightningChartUltimate.Views.RenderEngine.Anim;
    using Arction.WPF.LightningChartUltimate.Views.ViewXYZ;
    using Arction.WPF.LightningChartUltimate.Views.ViewCommon;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY.Sides;
    using Arction.WPF.LightningChartUltimate.FileHandling;
    using System.Windows.Documents;
    using Arction.WPF.LightningChartUltimate.FileExport.ExportOptions;
    using System.IO.Packaging;
    using Arction.WPF.LightningChartUltimate.Maps;
    using Arction.WPF.LightningChartUltimate.WPFResources;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY.Axes;


    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate
        : ContentControl, IChartNode
    {
        #region func DrawMapLines(...)
        /// <summary>
        /// Draws the line collections that are assigned to the given X-axis.
        /// </summary>
        private void DrawMapLines(
          Arction.WPF.LightningChartUltimate.Axes.AxisX axX,
          double axX_Minimum,
          double axX_Maximum,
          int xAxisId,
          System.Drawing.RectangleF viewPortRectangle,
          bool bBehindMapItemLayer)
        {
            // Set viewport.
            this.m_rd.SetPVW(viewPortRectangle);

            // Count is read once, so the loop covers the collections present at entry.
            int iLineCollectionCount = m_viewXY.m_listLineCollections.Count;
            // Not reset inside the loop; its value after each RefreshYeAxisVisibilityFlag call
            // decides whether that collection is skipped by the axis filter below.
            bool bYeAxisNotVisible = false;

            // Starts as a copy of the full viewport and is replaced per collection before use.
            System.Drawing.RectangleF view4DViewPortRec = new System.Drawing.RectangleF(viewPortRectangle.Location, viewPortRectangle.Size);
            // Layered is the fallback when the view has no axis layout object; only Stacked and
            // Segmented can narrow a collection's viewport.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;

            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            for (int i = 0; i < iLineCollectionCount; i++)
            {
                Arction.WPF.LightningChartUltimate.SeriesXY.LineCollection lineCollection = m_viewXY.m_listLineCollections[i];
                // A collection with no owner or chart is re-attached to the view before any of its
                // fields are used.
                if (lineCollection.Owner == null || lineCollection.Chart == null)
                {
                    lineCollection.SetSubNodeOwners(m_viewXY);
                }

                // Each collection is drawn in only one of the two passes, the one whose
                // bBehindMapItemLayer matches its m_bBehind flag.
                if (lineCollection.m_bBehind != bBehindMapItemLayer)
                {
                    continue;
                }

                lineCollection.RefreshYeAxisVisibilityFlag(ref bYeAxisNotVisible);

                // Index checks come before the visibility test, so a hidden collection with a
                // removed axis still throws.
                if (!m_viewXY.IsXAxisIndexValid(lineCollection))
                {
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "Series 'AssignXAxisIndex' is invalid. The assigned X-axis is removed.", DateTime.Now);
                }

                if (!m_viewXY.IsYAxisIndexValid(lineCollection))
                {
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "Series 'AssignYAxisIndex' is invalid. The assigned Y-axis is removed.", DateTime.Now);
                }


                // Skip invisible line collections.
                if (lineCollection.m_bVisible == false || lineCollection.m_iAssignXAxisIndex < 0 || lineCollection.m_iAssignYAxisIndex < 0)
                {
                    continue;
                }
                


                // Axis references are re-established when either is missing, even though the
                // indices passed the checks above.
                if (lineCollection.m_xAxis == null || lineCollection.m_yAxis == null)
                {
                    lineCollection.SetSubNodeOwners(m_viewXY);
                }

                // Handle only line collections that belong to this axis.
                if (lineCollection.m_xAxis != axX || bYeAxisNotVisible == true)
                {
                    continue;
                }


                // The X-axis match above is by reference, so a collection assigned to another
                // X-axis is left for that axis's call. This Y-axis supplies the segment bounds and
                // the Y range for the out-of-range test below.
                Axes.AxisY axY = lineCollection.m_yAxis;
                if (axY == null)
                {
                    continue;
                }



                // Reset to the full viewport on each iteration, so a narrowing done for a previous
                // collection does not carry over.
                view4DViewPortRec = viewPortRectangle;

                float axY_segTop;
                float axY_segHeight;
                // Segment top and height are also passed to GetStencilBuffers below.
                axY.GetGraphSegmentTopAndHeight(out axY_segTop, out axY_segHeight);

                // Example: viewport Left 50, Top 20, Width 600, Height 400 with segment top 220
                // and height 150 gives (50, 220, 600, 150). Intersect then clips any part of the
                // segment that lies outside the viewport.
                if ((lineCollection.m_bLimitYToStackSegment == true) && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                {
                    // Set Y-range to the stack segment.
                    view4DViewPortRec = new System.Drawing.RectangleF(viewPortRectangle.Left, axY_segTop, viewPortRectangle.Width, axY_segHeight);
                    view4DViewPortRec.Intersect(viewPortRectangle);
                }

                // Set viewport.
                this.m_rd.SetPVW(view4DViewPortRec);


                // Highlight handling runs when a static highlight is set or the mouse highlight is
                // on. Blink mode interpolates the color for this X-axis pass and increments QZ.
                if (lineCollection.m_highlight != Highlight.None || lineCollection.m_bMouseHighlightActive == true)
                {
                    if (lineCollection.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        lineCollection.InterpolateColorBlink(xAxisId);
                        QZ++;
                    }

                    // Mouse-over highlight is allowed only when the mode is not None or mouse
                    // highlight is already active; with no highlight at all it is cleared.
                    lineCollection.m_bIsMouseOverHighlightAllowed = lineCollection.m_mouseHighlight != MouseOverHighlight.None || lineCollection.m_bMouseHighlightActive;
                }
                else
                {
                    lineCollection.m_bIsMouseOverHighlightAllowed = false;
                }

                // xAxisId selects which of the two copy flags and which target buffer apply; any
                // other id copies nothing.
                if (xAxisId == 0 && lineCollection.m_bCopyToStencilBufferX)
                {
                    lineCollection.CopyDataToStencilBuffer(axX_Minimum, axX_Maximum, 0);
                }
                else if (xAxisId == 1 && lineCollection.m_bCopyToStencilBufferY)
                {
                    lineCollection.CopyDataToStencilBuffer(axX_Minimum, axX_Maximum, 1);
                }

                // Stays false when the statistics are invalid, so such a collection is drawn
                // without a range test.
                bool bLineDataOutOfRange = false;

                if (lineCollection.m_stat.StatDataValid == true)
                {
                    // Out of range means the whole visible extent lies on one side of an axis
                    // range. Example: data X 10..20 with axis 25..100 gives VisibleXMax 20 < 25,
                    // so the collection is skipped.
                    if (lineCollection.m_stat.VisibleXMax < axX_Minimum || lineCollection.m_stat.VisibleXMin > axX_Maximum
                        || lineCollection.m_stat.VisibleYMax < axY.m_dMinimum || lineCollection.m_stat.VisibleYMin > axY.m_dMaximum)
                    {
                        // Series out of visible X or Y range.
                        bLineDataOutOfRange = true;
                    }                    
                }             
                
                if (!bLineDataOutOfRange)
                {
                    // Paint line collection data from stencil buffer or main buffer.
                    RenderBuffer lineCollectionDataBuffer = null;
                    // Only the stencil-skip buffer for the current xAxisId is drawn; when it is
                    // null, nothing is drawn for this collection in this pass.
                    if (xAxisId == 0 && lineCollection.m_vertexDataXAxisStencilBufferSkip != null)
                    {
                        lineCollectionDataBuffer = lineCollection.m_vertexDataXAxisStencilBufferSkip;
                    }
                    else if (xAxisId == 1 && lineCollection.m_vertexDataYAxisStencilBufferSkip != null)
                    {
                        lineCollectionDataBuffer = lineCollection.m_vertexDataYAxisStencilBufferSkip;
                    }
                                               

                    if (lineCollectionDataBuffer != null)
                    {
                        // Antialiasing is set before each collection is drawn, so each collection
                        // gets its own line style setting.
                        this.m_rd.SetAntialiasing(lineCollection.m_lineStyle.m_enumAntiAliasing != LineAntialias.None);

                        // Apply stencil.
                        if (lineCollection.StencilArea != null)
                        {
                            // Clear stencil buffer.
                            this.m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, this.DBB, 1.0f, 0);

                            // The stencil is cleared first so a shape from an earlier collection
                            // does not mask this one; KW is then set before the stencil shape is
                            // built.
                            this.m_rd.SetCoordTransformationBlock(KW);

                            // Prepare for stencil rendering.
                            RenderBuffer stencilOnBuffer = this.GetStencilBuffers(lineCollection, axX_Minimum, axX_Maximum, axY_segTop
                                , axY_segHeight);

                            // The stencil shape from GetStencilBuffers is built for the current X
                            // range and the Y-axis segment.
                            this.m_rd.ApplyStencilBuffer(stencilOnBuffer);
                        }

                        this.m_rd.DrawLineCollectionBuffer(lineCollectionDataBuffer);

                        // Paired with ApplyStencilBuffer above; it runs only when a stencil was
                        // applied for this collection.
                        if (lineCollection.StencilArea != null)
                        {
                            this.m_rd.ClearStencilBuffer();
                        }
                    }

                }
            }

            return;
        }
        #endregion

        #region func PrepareLineCollectionStencilBuffers(...)
        /// <summary>
        /// Rebuilds the map's per-layer region and line data, city labels and city point buffers.
        /// It clears the previous label lists, binds the map to its assigned axes and stores the
        /// visible axis ranges on the map, then walks visible items layer by layer. Intensity grid
        /// and mesh series get their stencils invalidated at the end.
        /// </summary>
        private void PrepareLineCollectionStencilBuffers()
        {
            if (this.m_viewXY == null)
            {
                this.BW = true;
                return;
            }


            Arction.WPF.LightningChartUltimate.Maps.Map map = this.m_viewXY.m_map;
            if (map != null)
            {
                // Map owner links are restored before the map's fields are read.
                if (map.Owner == null || map.Chart == null)
                {
                    map.SetSubNodeOwners(this.m_viewXY);
                }
            }

            // Work continues only while BW is true. A missing map or a map type of None also ends
            // it here, before any cached data is reset.
            if (map == null || map.m_mapType == Arction.WPF.LightningChartUltimate.Maps.Map.MapType.None || this.BW == false)
            {
                return;
            }

            // Previous region arrays and the last hit point are dropped before the rebuild, so an
            // early return below leaves m_lastMap null.
            this.m_viewXY.m_lastMap = null;


            map.m_lastMapHitPoint_DataCoords = null;

            // Within this file, each label appends one entry to each of CW, DW, EW, FW and GW, so
            // index k in those lists refers to the same label.
            this.CW.Clear();
            this.DW.Clear();
            this.EW.Clear();
            this.FW.Clear();
            this.GW.Clear();
            this.HW.Clear();
            this.IW.Clear();

            // Map axis indices must be below the axis counts; otherwise the method returns with
            // the lists already cleared.
            int xAxisCount = this.m_viewXY.m_listXAxes.Count;
            int yAxisCount = this.m_viewXY.m_listYAxes.Count;
            if (xAxisCount <= 0 || yAxisCount <= 0
              || xAxisCount <= map.m_iXAxisIndex
              || yAxisCount <= map.m_iYAxisIndex)
            {
                return;
            }

            map.m_xAxis = this.m_viewXY.m_listXAxes[map.m_iXAxisIndex];
            map.m_yAxis = this.m_viewXY.m_listYAxes[map.m_iYAxisIndex];

            Arction.WPF.LightningChartUltimate.Axes.AxisY axY = map.m_yAxis;
            float axYsegTop, axYsegHeight;
            // Segment top and height go to every data-to-screen conversion and to the region and
            // line setup below.
            axY.GetGraphSegmentTopAndHeight(out axYsegTop, out axYsegHeight);

            // Mapping info is marked for regeneration unless the last stencil creation is marked
            // UpToDate.
            if (this.m_viewXY.m_lastMapStencilCreation != Views.ViewXY.ViewXY.LastMapStencilCreation.UpToDate)
            {
                map.MarkXYAxesMappingInfoToBeGenerated(true);
            }


            // Dispose stencil buffer.
            if (map.Stencil != null)
            {
                // The old stencil is disposed and nulled here; this method assigns no new one.
                map.Stencil.Dispose();
                map.Stencil = null;
            }


            // The visible range is stored as the assigned axes' current minimum and maximum.
            map.m_dVisibleXMax = map.m_xAxis.m_dMaximum;
            map.m_dVisibleXMin = map.m_xAxis.m_dMinimum;

            map.m_dVisibleYMin = axY.m_dMinimum;
            map.m_dVisibleYMax = axY.m_dMaximum;


            Arction.WPF.LightningChartUltimate.Axes.AxisX axX = map.m_xAxis;
            double axX_minimum = axX.m_dMinimum;
            double axX_maximum = axX.m_dMaximum;
            double axY_minimum = axY.m_dMinimum;
            double axY_Maximum = axY.m_dMaximum;


            // A null result ends the rebuild with m_lastMap still null from the reset above.
            Arction.WPF.LightningChartUltimate.Maps.MapItem[][] visibileMapItemsPerLayerData = map.GetVisibleMapItems();
            if (visibileMapItemsPerLayerData == null)
            {
                return;
            }

            int layerCount = visibileMapItemsPerLayerData.Length;
            // One slot per layer; a layer that is skipped keeps a null entry.
            this.m_viewXY.m_lastMap = new Arction.WPF.LightningChartUltimate.Maps.MapItem[layerCount][];
            this.m_viewXY.m_mapLines = new Arction.WPF.LightningChartUltimate.Maps.Line[layerCount][];


            // One screen-point list per population category; these lists collect cities from every
            // layer, not from one layer only.
            int populationCategoryCount = map.m_cityOptions.m_listPopulationCategories.Count;
            List<PointFloat>[] pointsPerPopulationCategory = new List<PointFloat>[populationCategoryCount];
            for (int i = 0; i < populationCategoryCount; i++)
            {
                pointsPerPopulationCategory[i] = new List<PointFloat>(200);
            }


            for (int i = 0; i < layerCount; i++)
            {
                Arction.WPF.LightningChartUltimate.Maps.MapItem[] objects = visibileMapItemsPerLayerData[i];

                // Null item arrays and layers hidden in m_layerOptions leave this layer's slots
                // null.
                if (objects == null)
                {
                    continue;
                }

                if (map.m_layerOptions[i].m_bVisible == false)
                {
                    continue;
                }

                // Starts true for each layer and is passed by ref to both region and line setup.
                bool bMeasureAnnotations = true;
                int objectCount = objects.Length;
                List<Arction.WPF.LightningChartUltimate.Maps.Region> regions = new List<Arction.WPF.LightningChartUltimate.Maps.Region>(objectCount);
                List<Arction.WPF.LightningChartUltimate.Maps.City> cities = new List<Arction.WPF.LightningChartUltimate.Maps.City>(objectCount);
                List<Arction.WPF.LightningChartUltimate.Maps.Line> lines = new List<Arction.WPF.LightningChartUltimate.Maps.Line>(objectCount);
                for (int k = 0; k < objectCount; k++)
                {
                    Arction.WPF.LightningChartUltimate.Maps.MapItem objMapItem = objects[k];
                    // Regions are handled right away by SetupRegionLayer, which receives the
                    // regions list. Cities are gathered only when a city type is set, and lines
                    // are gathered for SetupLinesLayer. Any other item type is ignored.
                    if (objMapItem is Arction.WPF.LightningChartUltimate.Maps.Region)
                    {
                        this.SetupRegionLayer(i, map, axY, axYsegTop, axYsegHeight, axX_minimum, axX_maximum, 
                            axY_minimum, axY_Maximum, regions, ref bMeasureAnnotations
                            , (objMapItem as Arction.WPF.LightningChartUltimate.Maps.Region));
                    }
                    else if (objMapItem is Arction.WPF.LightningChartUltimate.Maps.City && map.m_cityOptions.m_cityType != Arction.WPF.LightningChartUltimate.Maps.CityOptions.CityType.None)
                    {
                        cities.Add(objMapItem as Arction.WPF.LightningChartUltimate.Maps.City);
                    }
                    else if (objMapItem is Arction.WPF.LightningChartUltimate.Maps.Line)
                    {
                        lines.Add(objMapItem as Arction.WPF.LightningChartUltimate.Maps.Line);
                    }
                }                

                this.m_viewXY.m_lastMap[i] = regions.ToArray();
                // SetupLinesLayer returns null when the layer has no lines, is a point layer or
                // has draw style None.
                this.m_viewXY.m_mapLines[i] = this.SetupLinesLayer(i, map, axY, axYsegTop, axYsegHeight, axX_minimum, axX_maximum
                    , axY_minimum, axY_Maximum, lines, ref bMeasureAnnotations);
                


                if (map.m_cityOptions.m_cityType != Arction.WPF.LightningChartUltimate.Maps.CityOptions.CityType.None && 0 < cities.Count)
                {
                    int cityCount = cities.Count;
                    // map.m_cities below keeps this sorted order. It is reassigned for each layer
                    // that has cities, so the cities of the last such layer remain.
                    cities.Sort(map.SortByPopulation);
                    
                    PointFloat[] dataPoints_Data = new PointFloat[cityCount];
                    PointFloat[] points_ViewPortCoords;
                    for (int j = 0; j < cityCount; j++)
                    {
                        dataPoints_Data[j] = cities[j].Location;
                    }

                    // Screen points keep the sorted order, so index j addresses both cities[j] and
                    // points_ViewPortCoords[j].
                    points_ViewPortCoords = this.m_viewXY.ConvertDataPointsToScreenSpace(dataPoints_Data, axYsegTop, axYsegHeight, axX_minimum, axX_maximum, axX, axY);

                    List<Arction.WPF.LightningChartUltimate.Maps.PopulationCategory> cityOptions = map.m_cityOptions.m_listPopulationCategories;

                    map.m_cities = cities.ToArray();
                    

                    for (int j = 0; j < cityCount; j++)
                    {
                        Arction.WPF.LightningChartUltimate.Maps.City city = cities[j];

                        // With the Major type, break ends the loop at the first city below
                        // m_uiMajorCityPopulation in sorted order, so every city after it is
                        // skipped as well.
                        if (map.m_cityOptions.m_cityType == Arction.WPF.LightningChartUltimate.Maps.CityOptions.CityType.Major && city.m_uiPopulation < map.m_cityOptions.m_uiMajorCityPopulation)
                        {
                            break;
                        }

                        Arction.WPF.LightningChartUltimate.Maps.MapItemTitle mapItemPropsList = null;

                        // Searches the categories from the last one down and takes the first whose
                        // MinPopulation is at most the city's Population. Example: minimums 0,
                        // 100000 and 1000000 with a population of 250000 fail at index 2 and match
                        // at index 1. If none match, the index ends at -1 and the title stays
                        // null.
                        int cityTitleIndex = cityOptions.Count - 1;
                        for (; 0 <= cityTitleIndex; cityTitleIndex--)
                        {
                            Arction.WPF.LightningChartUltimate.Maps.PopulationCategory populationCategory = cityOptions[cityTitleIndex];
                            if (populationCategory.MinPopulation <= city.Population)
                            {
                                mapItemPropsList = populationCategory.m_cityTitle;
                                break;
                            }
                        }

                        // A city with no matching or visible title is skipped, so it adds neither
                        // a label nor a point.
                        if (mapItemPropsList == null || mapItemPropsList.m_bVisible == false)
                        {
                            continue;
                        }

                        if (mapItemPropsList.Owner == null || mapItemPropsList.Chart == null)
                        {
                            mapItemPropsList.SetSubNodeOwners(map.m_layerOptions[i]);
                        }
                        
                        float axX_ScreenVector = points_ViewPortCoords[j].X;
                        float axY_ScreenVector = points_ViewPortCoords[j].Y;

                        // Cities whose screen point lies outside the viewport pixel rectangle get
                        // no label and no point.
                        if ((axX_ScreenVector < this.m_viewXY.m_viewPortRectSizePixels.Left) || (this.m_viewXY.m_viewPortRectSizePixels.Right < axX_ScreenVector)
                          || (axY_ScreenVector < this.m_viewXY.m_viewPortRectSizePixels.Top) || (this.m_viewXY.m_viewPortRectSizePixels.Bottom < axY_ScreenVector))
                        {
                            continue;
                        }

                        // The font implementation is created lazily on first use.
                        if (mapItemPropsList.m_font.m_fontWinforms == null)
                        {
                            mapItemPropsList.m_font.InitializeImplementations();
                        }
                        System.Drawing.Font font = mapItemPropsList.m_font.m_fontWinforms;


                        // The city's cached bounding box is passed by ref.
                        HighFrequencyAnnotation highFrqAnnotation = new HighFrequencyAnnotation(city, mapItemPropsList
                            , city.m_strName
                            , new PointFloat(axX_ScreenVector, axY_ScreenVector)
                            , font
                            , mapItemPropsList.m_color
                            , Alignment.Center, Alignment.Center
                            , mapItemPropsList.m_dAngle, ref city.m_lastBB_ScreenCoords);

                        // The box is remeasured only when the city flags it as changed; otherwise
                        // the cached size is reused. Drop shadow grows it by the absolute shadow
                        // offset, e.g. 60 by 14 with offset (3, -2) becomes 63 by 16. High
                        // contrast adds 2 to each side.
                        if (city.m_lastBB_ScreenCoords_Changed == true)
                        {
                            city.m_lastBB_ScreenCoords_Changed = false;

                            // Reset data.
                            city.m_lastBB_ScreenCoords = (System.Drawing.RectangleF)this.m_rd.MeasureString(highFrqAnnotation.Text, highFrqAnnotation.Font);


                            if (mapItemPropsList.m_shadow.m_style == TextShadowStyle.DropShadow)
                            {
                                city.m_lastBB_ScreenCoords.Size = new System.Drawing.SizeF(
                                    city.m_lastBB_ScreenCoords.Width + Math.Abs(mapItemPropsList.m_shadow.m_offset.m_iX),
                                    city.m_lastBB_ScreenCoords.Height + Math.Abs(mapItemPropsList.m_shadow.m_offset.m_iY)
                                    );
                            }
                            else if (mapItemPropsList.m_shadow.m_style == TextShadowStyle.HighContrast)
                            {
                                city.m_lastBB_ScreenCoords.Size = new System.Drawing.SizeF(city.m_lastBB_ScreenCoords.Width + 2, city.m_lastBB_ScreenCoords.Height + 2);
                            }


                            highFrqAnnotation.BoundingBox = city.m_lastBB_ScreenCoords;
                        }

                        
                        // The box is placed centered horizontally on the point, with its bottom
                        // edge on the point. Example: point (400, 300) with a 63 by 16 box gives
                        // location (368.5, 284).
                        city.m_lastBB_ScreenCoords.Location = new System.Drawing.PointF(0f, 0f);
                        city.m_lastBB_ScreenCoords.Offset(axX_ScreenVector - city.m_lastBB_ScreenCoords.Width / 2, axY_ScreenVector - city.m_lastBB_ScreenCoords.Height);


                        // The text position moves up by half the box height so the label sits at
                        // the box center; in the example above, Y 300 becomes 292.
                        highFrqAnnotation.Position.Y -= (city.m_lastBB_ScreenCoords.Height / 2);

                        // Each city label adds one entry to CW, DW, EW, FW and GW, with angle 0,
                        // and its title to IW.
                        this.CW.Add(highFrqAnnotation);
                        DW.Add(city.m_lastBB_ScreenCoords);
                        this.EW.Add(0.0);
                        this.FW.Add(mapItemPropsList.m_shadow);
                        this.GW.Add(i);

                        // Points are truncated to whole pixels and grouped by the matched category
                        // index, which is at least 0 here because a null title was skipped.
                        pointsPerPopulationCategory[cityTitleIndex].Add(new PointFloat((int)axX_ScreenVector, (int)axY_ScreenVector));
                        IW.Add(mapItemPropsList);
                    }
                }
            }


            // Built only when a city type is set. HW receives one buffer per category, in category
            // order, including buffers for empty categories.
            if (map.m_cityOptions.m_cityType != Arction.WPF.LightningChartUltimate.Maps.CityOptions.CityType.None)
            {
                this.m_viewXY.m_map.m_worldCityCoords = pointsPerPopulationCategory;

                for (int i = 0; i < populationCategoryCount; i++)
                {
                    // The third argument is true when map mouse interaction is off.
                    this.HW.Add(this.m_rd.DrawPointsToBufferRHF(
                        pointsPerPopulationCategory[i].ToArray()
                        , m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[i].m_pointStyle
                        , this.m_viewXY.m_map.m_bMouseInteraction == false
                        , false));
                }
            }


            // SZ and RZ are replaced by WZ and VZ only while stencils are invalidated, then
            // restored, so their values after this method equal those before.
            int previousSZ = this.SZ;
            int previousRZ = this.RZ;
            this.SZ = this.WZ;
            this.RZ = this.VZ;

            // Every intensity grid and intensity mesh series is told to invalidate its stencil
            // once the map data has been rebuilt.
            if (this.m_viewXY.m_listIntensityGridSeries != null && 0 < this.m_viewXY.m_listIntensityGridSeries.Count)
            {
                int seriesIntensityGridCount = this.m_viewXY.m_listIntensityGridSeries.Count;
                for (int seriesIdx = 0; seriesIdx < seriesIntensityGridCount; seriesIdx++)
                {
                    this.m_viewXY.m_listIntensityGridSeries[seriesIdx].InvalidateStencil();
                }
            }

            if (this.m_viewXY.m_listIntensityMeshSeries != null && 0 < this.m_viewXY.m_listIntensityMeshSeries.Count)
            {
                int seriesIntensityMeshCount = this.m_viewXY.m_listIntensityMeshSeries.Count;
                for (int seriesIdx = 0; seriesIdx < seriesIntensityMeshCount; seriesIdx++)
                {
                    this.m_viewXY.m_listIntensityMeshSeries[seriesIdx].InvalidateStencil();
                }
            }
            
            this.SZ = previousSZ;
            this.RZ = previousRZ;
        }
        #endregion

        #region func SetupLinesLayer(...)
        /// <summary>
        /// Builds screen-space line buffers and name labels for the map line items of one layer. It
        /// returns the items as an array, or null when the layer has none, is a point layer or has
        /// line draw style None. Buffers are cached on each item in m_lineVertexData0 and rebuilt
        /// only when a redraw condition holds, the item has no buffers yet, or some of its
        /// polylines were out of range last time. Labels go into CW through GW with angles adjusted
        /// to the viewport's axis scaling.
        /// </summary>
        private Arction.WPF.LightningChartUltimate.Maps.Line[] SetupLinesLayer(
        int layerIndex,
        Arction.WPF.LightningChartUltimate.Maps.Map map,
        Arction.WPF.LightningChartUltimate.Axes.AxisY axY, 
        float axYsegTop,
        float axYsegHeight,
        double axX_minimum, 
        double axX_maximum, 
        double axY_minimum,
        double axY_Maximum,
        List<Arction.WPF.LightningChartUltimate.Maps.Line> lineLayers,
        ref bool bMeasureAnnotations)
        {
            if (lineLayers == null || lineLayers.Count == 0 || map.m_layerOptions[layerIndex] is Arction.WPF.LightningChartUltimate.Maps.PointLayer)
            {
                return null;
            }


            // Pre requisites.
            Arction.WPF.LightningChartUltimate.Maps.LineLayer mapItemLayer = map.m_layerOptions[layerIndex] as Arction.WPF.LightningChartUltimate.Maps.LineLayer;
            // The layer is read both as a line layer and as a region layer; the region form
            // supplies the draw style for lake and land layers.
            Arction.WPF.LightningChartUltimate.Maps.RegionLayer mapRegionLayer = map.m_layerOptions[layerIndex] as Arction.WPF.LightningChartUltimate.Maps.RegionLayer;
            Axes.AxisX axX = map.m_xAxis;
            ViewAspectRatio viewAspectRatio = this.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
            if (mapItemLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.None)
            {
                return null;
            }

            // Cached buffers are rebuilt on any of these: a stencil-buffer creation pass,
            // resizing, GDI rendering or a GDI render trigger, the AutoLatitude aspect ratio, or
            // mouse wheel or move on the map.
            bool bRedraw = (this.m_viewXY.m_lastMapStencilCreation == Views.ViewXY.ViewXY.LastMapStencilCreation.GeneralXYDraw_StencilBuffers 
                || this.m_viewXY.m_lastMapStencilCreation == Views.ViewXY.ViewXY.LastMapStencilCreation.InsideViewXYDraw_StencilBuffers
                || this.m_viewXY.m_bResizing == true  
                || m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering == true
                || m_bTriggerGDIRender == true  
                || viewAspectRatio == ViewAspectRatio.AutoLatitude
                || map.DidMouseWheelOrMouseMoveOccur == true);


            // Data to screen coef (single axis multiplier).
            double axX_dataCoef = (axX.m_dMaximum - axX.m_dMinimum) / (axY.m_dMaximum - axY.m_dMinimum);

            // Aspect ratio.
            double viewXY_aspectRatio = (double)this.m_viewXY.m_viewPortRectSizePixels.Width / (double)this.m_viewXY.m_viewPortRectSizePixels.Height;

            // Final adjustment.
            double axis_Ratio = axX_dataCoef / viewXY_aspectRatio;



            // Float copies of the axis ranges are used for the in-range test of polyline points.
            float fXMin = (float)axX_minimum;
            float fXMax = (float)axX_maximum;
            float fYMin = (float)axY_minimum;
            float fYMax = (float)axY_Maximum;



            for (int lineLayerIndex = lineLayers.Count, tmpIndex_1 = 0; tmpIndex_1 < lineLayerIndex; tmpIndex_1++)
            {
                Arction.WPF.LightningChartUltimate.Maps.Line lineLayer = lineLayers[tmpIndex_1];
                // An item is repainted when a redraw is forced, when it has no buffers, or when it
                // had out-of-range polylines last time, since those were never converted.
                bool bPaintData0 = bRedraw || lineLayer.m_lineVertexData0 == null || lineLayer.m_bListObjsNotVisible == true;


                if (bPaintData0 == true)
                {                    
                    // Old buffers are disposed and cleared before new ones are built.
                    if (lineLayer.m_lineVertexData0 != null)
                    {
                        this.DisposeTriangleStripsArray(lineLayer.m_lineVertexData0, (float)map.MapRectX_Min, (float)map.MapRectY_Min);
                    }
                    lineLayer.m_lineVertexData0 = null;
                }


                int polyLineCount = lineLayer.Lines.Length;
                // Collects the screen-space polylines of this item; it is only filled when
                // repainting.
                List<PointFloat[]> highFrqEllipseObjects = new List<PointFloat[]>(polyLineCount);


                bool bListObjsNotVisible = false;

                for (int lineIndex = 0; lineIndex < polyLineCount; lineIndex++)
                {
                    PointFloat[] arrCoord_DataCoords;
                    if (bPaintData0 == true)
                    {
                        arrCoord_DataCoords = lineLayer.Lines[lineIndex];

                        if (arrCoord_DataCoords == null || arrCoord_DataCoords.Length < 1)
                        {
                            continue;
                        }
                                                

                        PointFloat firstPointOnLine = arrCoord_DataCoords[0];
                        // A polyline is kept if its first point, or through AnyPointInRange any
                        // other point, lies in the axis ranges. Otherwise it is skipped and the
                        // item is marked so it repaints on the next call.
                        if (!(fXMin <= firstPointOnLine.X && firstPointOnLine.X <= fXMax
                          && fYMin <= firstPointOnLine.Y && firstPointOnLine.Y <= fYMax) &&
                          !AnyPointInRange(arrCoord_DataCoords, firstPointOnLine, fXMin, fYMax,
                        fXMax, fYMin))
                        {
                            bListObjsNotVisible = true;
                            continue;
                        }


                        PointFloat[] tmpPoints = this.m_viewXY.ConvertDataPointsToScreenSpace(lineLayer.Lines[lineIndex], axYsegTop, axYsegHeight, axX_minimum, axX_maximum, axX, axY);
                        highFrqEllipseObjects.Add(tmpPoints);
                    }


                    // Defaults used when no title style applies.
                    System.Drawing.Font font = null;
                    System.Drawing.Color textColor = System.Drawing.Color.Black;

                    Arction.WPF.LightningChartUltimate.Maps.MapItemTitle mapItemPropsList = null;

                    bool bListItemVisibility = true;

                    // Only Other, River and Road layers have a name text style. For any other
                    // layer type the label part is skipped for this polyline, though its points
                    // were already collected above.
                    if (mapItemLayer.m_layerType == MapLayer.LayerType.Other)
                    {
                        mapItemPropsList = map.m_otherOptions.m_itemNameTextStyle;
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.River)
                    {
                        mapItemPropsList = map.m_riverOptions.m_itemNameTextStyle;
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.Road)
                    {
                        mapItemPropsList = map.m_roadOptions.m_itemNameTextStyle;
                    }
                    else
                    {
                        continue;
                    }


                    if (mapItemPropsList != null)
                    {
                        bListItemVisibility = mapItemPropsList.m_bVisible;

                        if (mapItemPropsList.m_font.m_fontWinforms == null)
                        {
                            mapItemPropsList.m_font.InitializeImplementations();
                        }
                        font = mapItemPropsList.m_font.m_fontWinforms;
                        textColor = mapItemPropsList.m_color;
                    }



                    // Labels are built on every call whether or not buffers are repainted, one per
                    // polyline, each using that polyline's origin point and angle.
                    if (bListItemVisibility)
                    {
                        // Text annotation.
                        if (lineLayer.Name != null && 0 < lineLayer.Name.Length)
                        {
                            // Convert text position to view port coords.
                            PointFloat[] positions = new PointFloat[1];
                            // OriginPoints and Angles are indexed like Lines, one entry per
                            // polyline; the screen position is truncated to whole pixels.
                            positions[0] = lineLayer.OriginPoints[lineIndex];
                            PointFloat annotationScreenCoords = this.m_viewXY.ConvertDataPointsToScreenSpace(positions, axYsegTop, axYsegHeight, axX_minimum, axX_maximum, axX, axY)[0];                            
                            annotationScreenCoords.X = (int)annotationScreenCoords.X;
                            annotationScreenCoords.Y = (int)annotationScreenCoords.Y;

                            // Text angle.
                            double annotationAngle = lineLayer.Angles[lineIndex];

                            // Angle corrections.
                            if ((0 < annotationAngle && annotationAngle % 180 != 90) || (annotationAngle < 0 && annotationAngle % -180 != -90))
                            {
                                // Correct angle so that it would represent angle in visible view ports rect.
                                double axisLineAngleInRad = MathRoutines.DegreesAsRadians(annotationAngle);
                                // The data-space angle is mapped to screen space by scaling its
                                // tangent with axis_Ratio, which is the X-to-Y data span ratio
                                // divided by the viewport's width-to-height ratio. Example: X span
                                // 360, Y span 180 and an 800 by 800 viewport give 2 / 1 = 2, so
                                // 45° becomes atan(2) ≈ 63.4°. Zero and odd multiples of 90° are
                                // left as they are.
                                annotationAngle = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Tan(axisLineAngleInRad) * axis_Ratio));

                                // With a reversed Y-axis the sine is negated, which mirrors the
                                // angle: 63.4° becomes -63.4°.
                                if (map.m_yAxis.m_bReversed)
                                {
                                    double angleRad = MathRoutines.DegreesAsRadians(annotationAngle);
                                    double angleCos = Math.Cos(angleRad);
                                    double angleSin = Math.Sin(angleRad);
                                    angleSin = -angleSin;
                                    annotationAngle = MathRoutines.RadiansAsDegrees(Math.Atan2(angleSin, angleCos));
                                }
                            }


                            HighFrequencyAnnotation highFrqAnnotation = new HighFrequencyAnnotation(lineLayer, null
                                , lineLayer.m_strName
                                , annotationScreenCoords
                                , font
                                , textColor
                                , Alignment.Center, Alignment.Center
                                , annotationAngle, ref lineLayer.m_lastBB_ScreenCoords);

                            // Once true, measuring stays on for the rest of this call, and the
                            // value goes back to the caller by ref.
                            bMeasureAnnotations = bMeasureAnnotations || lineLayer.m_lastBB_ScreenCoords_Changed;
                            if (bMeasureAnnotations == true)
                            {
                                lineLayer.m_lastBB_ScreenCoords_Changed = false;

                                lineLayer.m_lastBB_ScreenCoords = (System.Drawing.RectangleF)this.m_rd.MeasureString(highFrqAnnotation.Text, highFrqAnnotation.Font);

                                highFrqAnnotation.BoundingBox = lineLayer.m_lastBB_ScreenCoords;
                            }

                            // The box is centered on the label point in both directions and
                            // truncated to whole pixels. Example: point (200, 150) with an 80 by
                            // 12 box gives location (160, 144).
                            lineLayer.m_lastBB_ScreenCoords.Location = new System.Drawing.PointF(0f, 0f);
                            lineLayer.m_lastBB_ScreenCoords.Offset((float)(int)(annotationScreenCoords.X - lineLayer.m_lastBB_ScreenCoords.Width / 2),
                              (float)(int)(annotationScreenCoords.Y - lineLayer.m_lastBB_ScreenCoords.Height / 2));

                            this.CW.Add(highFrqAnnotation);
                            this.DW.Add(lineLayer.m_lastBB_ScreenCoords);
                            this.EW.Add(annotationAngle);
                            // mapItemPropsList is not null here, since layer types without a text
                            // style left this iteration earlier.
                            this.FW.Add(mapItemPropsList.m_shadow);
                            this.GW.Add(layerIndex);
                        }
                    }
                }

                // Stored so that out-of-range polylines force a repaint on the next call.
                lineLayer.m_bListObjsNotVisible = bListObjsNotVisible;


                // When painting was needed but no polyline passed the range test, no new buffer
                // array is created and the item's buffer field stays null.
                if (bPaintData0 == false || 0 >= highFrqEllipseObjects.Count)
                {
                    if (lineLayer.m_lineVertexData0 != null)
                    {
                        this.DisposeTriangleStripsArray(lineLayer.m_lineVertexData0, (float)map.MapRectX_Min, (float)map.MapRectY_Min);
                    }
                }
                else
                {
                    // One buffer per collected polyline, in collection order.
                    lineLayer.m_lineVertexData0 = new RenderBuffer[highFrqEllipseObjects.Count];

                    LineStyle lineStyle_Conf = null;
                    // Lake and Land take the draw style from the region form of the layer, River
                    // and Road from the line form, and Other from whichever form is set to
                    // Options. Any other layer type leaves the new buffer array unfilled.
                    if (mapItemLayer.m_layerType == MapLayer.LayerType.Lake)
                    {
                        if (mapRegionLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_lakeOptions.m_lineStyle;
                        }
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.Land)
                    {
                        if (mapRegionLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_landOptions.m_lineStyle;
                        }
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.River)
                    {
                        if (mapItemLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_riverOptions.m_lineStyle;
                        }
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.Road)
                    {
                        if (mapItemLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_roadOptions.m_lineStyle;
                        }
                    }
                    else if (mapItemLayer.m_layerType == MapLayer.LayerType.Other)
                    {
                        if (mapItemLayer != null && mapItemLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_otherOptions.m_lineStyle;
                        }
                        else if (mapRegionLayer != null && mapRegionLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                        {
                            lineStyle_Conf = map.m_otherOptions.m_lineStyle;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    float lineWidthCoeff = mapItemLayer.m_fLineWidthCoeff;
                    // Auto adjust derives the coefficient from the larger axis span and clamps it
                    // to 0.5..10. Example: span 9 gives 18 / 9 = 2; span 360 gives 0.05, raised to
                    // 0.5; span 1 gives 18, lowered to 10.
                    if (mapItemLayer.m_bAutoAdjustLineWidth == true)
                    {
                        double dx = axX_maximum - axX_minimum;
                        if (dx < axY_Maximum - axY_minimum)
                        {
                            dx = axY_Maximum - axY_minimum;
                        }
                        lineWidthCoeff = 18 / (float)dx;

                        // Adjust to allowed bounds.
                        if (lineWidthCoeff < 0.5f)
                        {
                            lineWidthCoeff = 0.5f;
                        }
                        else if (10f < lineWidthCoeff)
                        {
                            lineWidthCoeff = 10f;
                        }
                    }


                    // Individual draw style uses the item's own line style instead of the layer's
                    // option style.
                    if (mapItemLayer.m_lineDrawStyle == Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Individual)
                    {
                        lineStyle_Conf = lineLayer.m_lineStyle;
                    }

                    // The chosen style's width is overwritten for drawing and restored afterwards,
                    // so the configured width is unchanged. The drawn width is the item's width
                    // times the coefficient, or the coefficient alone when that product is 0,
                    // capped at 10; e.g. width 2 with coefficient 2 gives 4.
                    float lineWidth_MemoryState = lineStyle_Conf.m_fWidth;
                    float adjustedLineWidthValue = lineLayer.m_lineStyle.m_fWidth * lineWidthCoeff;
                    if (adjustedLineWidthValue == 0)
                    {
                        adjustedLineWidthValue = lineWidthCoeff;
                    }
                    if (10f < adjustedLineWidthValue)
                    {
                        adjustedLineWidthValue = 10f;
                    }
                    lineStyle_Conf.m_fWidth = adjustedLineWidthValue;

                    for (int tmpIndex_3 = highFrqEllipseObjects.Count, j = 0; j < tmpIndex_3; j++)
                    {
                        lineLayer.m_lineVertexData0[j] = this.m_rd.DrawLineRHFNotInterpolated(highFrqEllipseObjects[j], false, lineStyle_Conf, true, false);
                    }

                    lineStyle_Conf.m_fWidth = lineWidth_MemoryState;
                }

            }


            // All line items of the layer are returned, including those with no polyline in range.
            return lineLayers.ToArray();
        }
        #endregion
    }
}
