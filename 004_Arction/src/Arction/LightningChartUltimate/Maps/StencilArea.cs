/*
 * Builds the stencil geometry that an intensity stencil series uses to mask drawing. The geometry
 * comes from two sources: regions on chosen map layers, and polygons added directly in data
 * coordinates. Layer indexes and added polygons are inputs that persist. BuildStencilMapGeometry
 * empties the two output lists and fills them again from the current map items and axes.
 * AddMapLayerIndex triggers that rebuild at once, while AddPolygon and AddPolygons only store
 * processed points until the next build. A build produces nothing unless the owner chain leads to
 * a chart with a map and a render device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.TypeConverters;


namespace Arction.LightningChartUltimate.Maps
{
    [global::System.Serializable]
    [Description("Stencil area used to mask in/out areas when drawing data.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class StencilArea : ChartNode
    {
        /// <summary>
        /// Serialized value behind the IgnoreHoles property; the build code here takes its
        /// per-polygon flags from regions and from MapConverter instead.
        /// </summary>
        internal bool m_bIgnoreHoles;
        /// <summary>
        /// Build output: one array per contributing region holding white copies of its render
        /// objects, then one array for all added polygons. Not serialized, so it must be rebuilt
        /// after deserialization.
        /// </summary>
        [NonSerialized()]
        internal List<ChartMaps_RenderObject[]> m_listStencilPolygonsROB;
        /// <summary>
        /// Parallel to m_listStencilPolygonsROB: entry k holds the hole flags for the render
        /// objects in entry k.
        /// </summary>
        [NonSerialized()]
        internal List<bool[]> m_listStencilPolyIgnoreHole;
        /// <summary>
        /// Start of the owner chain (stencil, then intensity map series, then chart) that the build
        /// needs to reach the map and render device.
        /// </summary>
        [NonSerialized()]
        internal IntensitySeriesStencil m_intensityStencilOwner;
        /// <summary>
        /// Serialized map layer indexes; each one indexes both the map's layers and the view's
        /// per-layer map item arrays.
        /// </summary>
        internal List<Int32> m_listMapLayers;

        /// <summary>
        /// Polygons added through AddPolygon, already processed by MapConverter and still in data
        /// coordinates; they are projected only during a build and kept until ClearData.
        /// </summary>
        [NonSerialized()]
        List<PointDouble2D[]> m_listProjectedStencilAreaPoints;
        /// <summary>
        /// Parallel to m_listProjectedStencilAreaPoints, one hole flag per added polygon.
        /// </summary>
        [NonSerialized()]
        List<bool> m_listIgnoreStencilHoles;

        /// <summary>
        /// Leaves m_intensityStencilOwner null, so builds return without geometry until
        /// SetSubNodeOwners supplies a stencil owner.
        /// </summary>
        public StencilArea()
        {
            this.Initialize();
        }

        public StencilArea(IntensitySeriesStencil owner) : base(owner)
        {
            this.m_intensityStencilOwner = owner;
            this.Initialize();
        }

        /// <summary>
        /// Called by both constructors so that every list exists before any Add or build call.
        /// </summary>
        private void Initialize()
        {
            this.m_listMapLayers = new List<Int32>();
            this.m_listStencilPolygonsROB = new List<ChartMaps_RenderObject[]>();
            this.m_listStencilPolyIgnoreHole = new List<bool[]>();

            this.m_listProjectedStencilAreaPoints = new List<PointDouble2D[]>();
            this.m_listIgnoreStencilHoles = new List<bool>();
        }

        /// <summary>
        /// Adds map layer to intensity masking stencil area.
        /// </summary>
        /// <param name="mapLayer">Map layer index.</param>
        public void AddMapLayerIndex(Int32 mapLayer)
        {
            // Skips duplicate indexes, but the rebuild below still runs when the index was already
            // present.
            if (-1 == this.m_listMapLayers.IndexOf(mapLayer))
            {
                this.m_listMapLayers.Add(mapLayer);
            }
            // Rebuilds at once, so the new layer's regions show up immediately; polygons added
            // earlier are projected in the same pass.
            this.BuildStencilMapGeometry();
           
        }

        internal void BuildStencilMapGeometry()
        {
            // Clears first, so any early return below leaves the stencil with no geometry rather
            // than stale geometry.
            this.ReleaseStencilROBs();

            LightningChartUltimate lc = null;
            Map map = null;

            if (this.m_intensityStencilOwner != null && this.m_intensityStencilOwner.m_intensityMapSeries != null && this.m_intensityStencilOwner.m_intensityMapSeries.m_lightningChartOwner != null)
            {
                lc = this.m_intensityStencilOwner.m_intensityMapSeries.m_lightningChartOwner;

                if (this.m_intensityStencilOwner.m_intensityMapSeries.m_lightningChartOwner.m_viewXY != null)
                {
                    map = this.m_intensityStencilOwner.m_intensityMapSeries.m_lightningChartOwner.m_viewXY.m_map;
                }
            }

            // Stops when the chart has no XY map or no render device lc.m_rd, because both copying
            // and path conversion need them.
            if (map == null || lc == null || lc.m_rd == null)
            {
                return;
            }

            MapLayer[] layers = map.m_mapLayers;
            if (layers != null)
            {
                //Go thru all map layers index to draw
                int count = this.m_listMapLayers.Count;
                for (int subIndex = 0; subIndex < count; subIndex++)
                {
                    Int32 mapItemLayerIndex = this.m_listMapLayers[subIndex];

                    // Layers marked not visible contribute nothing; the same index then selects
                    // that layer's item array from lc.m_viewXY.m_mapItems.
                    if (layers[mapItemLayerIndex].m_bVisible && lc.m_viewXY.m_mapItems != null)
                    {
                        MapItem[] mapItems = lc.m_viewXY.m_mapItems[mapItemLayerIndex];

                        if (mapItems != null && mapItems.Length >= 1)
                        {
                            int mapItemsCount = mapItems.Length;
                            for (int subMapItemIndex = 0; subMapItemIndex < mapItemsCount; subMapItemIndex++)
                            {
                                // Only Region items with render objects are used; other map item
                                // types on the layer are ignored.
                                Region region = mapItems[subMapItemIndex] as Region;
                                if (region != null && region.m_regionROBs != null)
                                {
                                    int regionPolyCount = region.m_regionROBs.Length;

                                    if (regionPolyCount >= 1)
                                    {
                                        ChartMaps_RenderObject[] regionROBs = region.m_regionROBs;
                                        // Builds new render objects instead of sharing the
                                        // region's arrays, so recoloring for the stencil leaves
                                        // the region's own drawing untouched.
                                        var newRegionROBs = new ChartMaps_RenderObject[regionPolyCount];

                                        // Every copied line and thick line gets opaque white, the
                                        // same color later passed for the added polygons.
                                        var color = Color.White.ToArgb();

                                        for (int regionIndex = 0; regionIndex < regionPolyCount; regionIndex++)
                                        {
                                            var regionROB = newRegionROBs[regionIndex] = new ChartMaps_RenderObject();
                                            // The kinds of geometry are tested in order: 2D
                                            // points, then lines, then thick lines, then 3D thick
                                            // lines. Only the first non-null kind is copied, and
                                            // m_count is carried over as is.
                                            regionROB.m_count = regionROBs[regionIndex].m_count;

                                            //Lines
                                            if (regionROBs[regionIndex].m_lines2D != null)
                                            {
                                                var linePoints = regionROBs[regionIndex].m_lines2D;
                                                var count1 = linePoints.Length;
                                                regionROB.m_lines2D = new SharpDX.Vector2[count1];

                                                var newPoints = regionROB.m_lines2D;
                                                // Point-only geometry has no color field, so only X
                                                // and Y are copied.
                                                for (int i = 0; i < count1; i++)
                                                {
                                                    newPoints[i].X = linePoints[i].X;
                                                    newPoints[i].Y = linePoints[i].Y;
                                                }
                                            }
                                                //Lines
                                            else if (regionROBs[regionIndex].m_lines != null)
                                            {
                                                var lines = regionROBs[regionIndex].m_lines;
                                                var count1 = lines.Length;
                                                regionROB.m_lines = new ChartMaps_RenderObject_Line[count1];

                                                var newLines = regionROB.m_lines;
                                                for (int i = 0; i < count1; i++)
                                                {
                                                    newLines[i].m_color = color;
                                                    newLines[i].m_p1 = lines[i].m_p1;
                                                    newLines[i].m_p2 = lines[i].m_p2;
                                                }
                                            }
                                                //ThickLines
                                            else if (regionROBs[regionIndex].m_thickLines != null)
                                            {
                                                var thickLines = regionROBs[regionIndex].m_thickLines;
                                                var count1 = thickLines.Length;
                                                regionROB.m_thickLines = new ChartMaps_RenderObject_ThickLine[count1];

                                                var newThickLines = regionROB.m_thickLines;
                                                for (int i = 0; i < count1; i++)
                                                {
                                                    newThickLines[i].m_color = color;
                                                    newThickLines[i].m_buffer = thickLines[i].m_buffer;
                                                    newThickLines[i].m_p1 = thickLines[i].m_p1;
                                                    newThickLines[i].m_p2 = thickLines[i].m_p2;
                                                    newThickLines[i].m_thickness = thickLines[i].m_thickness;
                                                }
                                            }
                                                //ThickLines3D
                                            else if (regionROBs[regionIndex].m_thickLines3D != null)
                                            {
                                                var thickLines3D = regionROBs[regionIndex].m_thickLines3D;
                                                var count1 = thickLines3D.Length;
                                                regionROB.m_thickLines3D = new ChartMaps_RenderObject_ThickLine3D[count1];

                                                var newThickLines3D = regionROB.m_thickLines3D;
                                                for (int i = 0; i < count1; i++)
                                                {
                                                    newThickLines3D[i].m_color = color;
                                                    newThickLines3D[i].m_buffer = thickLines3D[i].m_buffer;
                                                    newThickLines3D[i].m_z = thickLines3D[i].m_z;
                                                    newThickLines3D[i].m_p1 = thickLines3D[i].m_p1;
                                                    newThickLines3D[i].m_p2 = thickLines3D[i].m_p2;
                                                    newThickLines3D[i].m_thickness = thickLines3D[i].m_thickness;
                                                }
                                            }
                                        }

                                        // One entry per region. Its hole flags come straight from
                                        // the region, so both output lists stay the same length.
                                        this.m_listStencilPolygonsROB.Add(newRegionROBs);
                                        this.m_listStencilPolyIgnoreHole.Add(region.m_bIgnoreHoles);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Added polygons are projected only when at least one exists.
            if (0 < this.m_listProjectedStencilAreaPoints.Count)
            {
                AxisX axisX = null;
                AxisY axisY = null;
                // Axes are found through the stencil's own owner, which must be a SeriesBaseXY;
                // otherwise the added polygons are skipped silently.
                if (this.Owner is IntensitySeriesStencil)
                {
                    var series = (this.Owner as IntensitySeriesStencil).Owner as SeriesBaseXY;
                    if (series != null)
                    {
                        axisX = series.AxisX;
                        axisY = series.AxisY;
                    }
                }

                if (axisX != null && axisY != null)
                {
                    float yTop = 0.0f;
                    float yHeight = 0.0f;
                    // The Y axis graph segment's top and height, together with the X axis range,
                    // define the mapping from data to chart coordinates.
                    axisY.GetGraphSegmentTopAndHeight(out yTop, out yHeight);

                    int count = this.m_listProjectedStencilAreaPoints.Count;
                    var newRegionROBs = new ChartMaps_RenderObject[count];
                    var ignoreHoles = new bool[count];

                    for (int i = 0; i < count; i++)
                    {
                        var bIgnoreHole = this.m_listIgnoreStencilHoles[i];
                        // Projection happens at build time, so axis range changes only reach the
                        // stencil when BuildStencilMapGeometry runs again.
                        var pointsChartCoords = lc.m_viewXY.ProjectPointsToDoubleChartCoords(this.m_listProjectedStencilAreaPoints[i], yTop, yHeight, axisX.m_dMinimum, axisX.m_dMaximum, axisX, axisY);
                        // Each polygon becomes a white path object, and its hole flag is passed on
                        // so the path can ignore holes.
                        newRegionROBs[i] = lc.m_rd.ConvertPointsToPathObject(pointsChartCoords, Color.White, bIgnoreHole);
                        ignoreHoles[i] = bIgnoreHole;
                    }


                    // All added polygons go in as one final entry, after the region entries.
                    this.m_listStencilPolygonsROB.Add(newRegionROBs);
                    this.m_listStencilPolyIgnoreHole.Add(ignoreHoles);
                }
            }
        }

        /// <summary>
        /// Add polygon geometry with double coords directly. Does not need Map.ShapeFile nor it's MapFileShape
        /// </summary>
        /// <param name="aPoints">Polygon points.</param>
        public void AddPolygon(PointDouble2D[] aPoints)
        {
            // The points pass through MapConverter, which writes the points to keep into pointList
            // and reports whether holes are ignored. A null aPoints throws NullReferenceException
            // when .Length is read.
            var converter = new MapConverter(true);
            var pointList = new List<PointDouble2D>(aPoints.Length);
            bool bIgnoreHole = false;
            converter.ProcessProjectedPoints(aPoints, pointList, out bIgnoreHole);

            this.m_listProjectedStencilAreaPoints.Add(pointList.ToArray());
            this.m_listIgnoreStencilHoles.Add(bIgnoreHole);
        }

        /// <summary>
        /// Each polygon is processed and stored separately with its own hole flag; nothing is
        /// rebuilt until the next BuildStencilMapGeometry.
        /// </summary>
        public void AddPolygons(PointDouble2D[][] aaPoints)
        {
            var count = aaPoints.Length;
            for (int i = 0; i < count; i++)
            {
                this.AddPolygon(aaPoints[i]);
            }
        }

        /// <summary>
        /// Float overload: widens each point to PointDouble2D, then follows the same path as the
        /// double overload.
        /// </summary>
        public void AddPolygon(PointFloat[] aPoints)
        {
            var converter = new MapConverter(true);
            var pointList = new List<PointDouble2D>(aPoints.Length);
            bool bIgnoreHole = false;
            var count = aPoints.Length;
            var points = new PointDouble2D[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new PointDouble2D(aPoints[i].X, aPoints[i].Y);
            }

            converter.ProcessProjectedPoints(points, pointList, out bIgnoreHole);

            this.m_listProjectedStencilAreaPoints.Add(pointList.ToArray());
            this.m_listIgnoreStencilHoles.Add(bIgnoreHole);
        }

        public void AddPolygons(PointFloat[][] aaPoints)
        {
            var count = aaPoints.Length;
            for (int i = 0; i < count; i++)
            {
                this.AddPolygon(aaPoints[i]);
            }
        }

        /// <summary>
        /// Clears intensity masking stencil area data.
        /// </summary>
        public void ClearData()
        {
            // The layer index list and the added polygons are cleared here; geometry built earlier
            // stays in place until the next rebuild.
            m_listMapLayers.Clear();
            m_listProjectedStencilAreaPoints.Clear();
            m_listIgnoreStencilHoles.Clear();
        }

        /// <summary>
        /// Clears only the built output; layer indexes and added polygons stay for the next build.
        /// </summary>
        internal void ReleaseStencilROBs()
        {
            this.m_listStencilPolygonsROB.Clear();
            this.m_listStencilPolyIgnoreHole.Clear();
        }

        public override string ToString()
        {
            // Returns an empty string for every instance.
            return "";
        }


        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Base owner handling runs first. An owner that is not an IntensitySeriesStencil sets
            // the stencil owner to null, so later builds produce no geometry.
            bool bRes = base.SetSubNodeOwners(ownerNode);

            this.m_intensityStencilOwner = ownerNode as IntensitySeriesStencil;

            return bRes;
        }

        [Description("Ignore holes in the area.")]
        public bool IgnoreHoles
        {
            get { return m_bIgnoreHoles; }

            set
            {
                this.m_bIgnoreHoles = value;
                // Raises a change notification only; geometry is not rebuilt here.
                this.ChildPropertyChanged(this, this, 16384u, "");
            }
        }

        [Description("Map layer indexes.")]
        public List<Int32> MapLayers
        {
            // Returns the live list, so callers can edit layer indexes directly without going
            // through AddMapLayerIndex and without a rebuild.
            get { return m_listMapLayers; }

            set
            {
                // Replaces the list reference as given; a null value makes later AddMapLayerIndex,
                // ClearData and build calls throw.
                this.m_listMapLayers = value;
                this.ChildPropertyChanged(this, this, 16384u, "");
            }
        }
    }
}
