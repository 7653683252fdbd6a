/*
 * Collects the outline data that a stencil masks with. For each listed map layer index, it
 * deep-copies the region shapes of that layer into PGB. The custom polygons added through
 * AddPolygon or AddPolygons are converted to screen points and added as one more entry. QGB runs
 * parallel to PGB and holds one flag array per entry. JBD rebuilds both lists from scratch, and it
 * needs the owner in RGB to reach a chart, its XY view and its map; without them the lists stay
 * empty. Changes to IgnoreHoles and MapLayers go through FQB, which forwards a change notice up
 * the node tree and invalidates the chart once the outermost notice ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using A;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// Stencil area, when added to a <see cref="IntensitySeriesStencil"/> object using 
    /// <see cref="IntensitySeriesStencil.StencilAreas"/> collection,
    /// can mask areas in or out when showing intensity data.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Stencil area used to mask in/out areas when drawing data.")]
    #region public class StencilArea
    public partial class StencilArea : ChartNode
    {
        #region Internal members

        /// <summary>
        /// Cached copy of the IgnoreHoles dependency property. IgnoreHolesChanged writes it and
        /// compares against it, so setting an unchanged value raises no notice.
        /// </summary>
        internal bool m_bIgnoreHoles = false;
        /// <summary>
        /// Rebuilt by JBD: one array per qualifying region of each listed visible map layer, then
        /// at most one array holding all custom polygons. Entry k here pairs with entry k of QGB,
        /// so both lists must be added to and cleared together, as JBD and JFD do.
        /// </summary>
        [NonSerialized]
        internal List<XI[]> PGB;
        /// <summary>
        /// Flag arrays parallel to PGB: a region's ILB array for map entries, or the closed flag of
        /// each custom polygon for the custom entry.
        /// </summary>
        [NonSerialized]
        internal List<bool[]> QGB;
        /// <summary>
        /// Owning stencil. It is set by the owner constructor and reset by SetSubNodeOwners and
        /// ClonePrivates. JBD reaches the chart and map through it; while it is null, JBD only
        /// clears the lists.
        /// </summary>
        [NonSerialized]
        internal IntensitySeriesStencil RGB;

        /// <summary>
        /// Collection for added custom polygons.
        /// </summary>
        [NonSerialized]
        private List<PointDouble2D[]> m_listCustomPolygons;
        /// <summary>
        /// Collection for added custom polygons flags.
        /// </summary>
        [NonSerialized]
        private List<bool> m_listCustomPolygonFlags;
        /// <summary>
        /// The indexes of map layers where the states are added. The layer indexes are changed e.g. by adding WMS layer(s).
        /// </summary>
        internal intObservableCollection m_listMapLayers;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        ///</summary>
        public StencilArea()
        {
            // The default constructor leaves RGB null, so JBD builds nothing until
            // SetSubNodeOwners links an IntensitySeriesStencil owner.
            InitMembers();
        }

        /// <summary>
        /// Constructor
        ///</summary>
        ///<param name="owner">ChartNode object which owns this instance</param>
        public StencilArea(IntensitySeriesStencil owner)
            : base(owner)
        {
            RGB = owner;
            InitMembers();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// If ignore holes. Default value is false.
        /// This is a dependency property.
        ///</summary>
        public static readonly DependencyProperty IgnoreHolesProperty =
           DependencyProperty.Register("IgnoreHoles", typeof(bool), typeof(StencilArea),
           new PropertyMetadata(false, new PropertyChangedCallback(IgnoreHolesChanged)));

        /// <summary>
        /// The default is null, and InitMembers replaces it with the instance's own collection, so
        /// each StencilArea starts with its own empty list rather than sharing a metadata default.
        /// </summary>
        public static readonly DependencyProperty MapLayersProperty =
            DependencyProperty.Register("MapLayers", typeof(intObservableCollection), typeof(StencilArea),
            new PropertyMetadata(null, new PropertyChangedCallback(MapLayersChanged)));

        #endregion

        private void InitMembers()
        {
            // The field is assigned before SetCurrentValue, so MapLayersChanged sees newVal equal
            // to m_listMapLayers and only sets the collection's owner, without raising a change
            // notice during construction.
            m_listMapLayers = new intObservableCollection(this);
            this.SetCurrentValue(MapLayersProperty, m_listMapLayers);
            // Each instance gets fresh empty lists. A clone made through CreateInstanceCore also
            // starts here, because ClonePrivates in this class copies only RGB.
            PGB = new List<XI[]>();
            QGB = new List<bool[]>();
            m_listCustomPolygons = new List<PointDouble2D[]>();
            m_listCustomPolygonFlags = new List<bool>();
        }

        /// <summary>
        /// Adds a new map layer index to the stencil layer.
        /// </summary>
        /// <param name="mapLayer">The map layer index to add to the current stencil layer.</param>
        public void AddMapLayerIndex(int mapLayer)
        {
            // Indexes are kept unique, but JBD runs even when nothing was added, so every call
            // rebuilds the stencil data. Example: with [0, 2], AddMapLayerIndex(2) keeps [0, 2]
            // and rebuilds. AddMapLayerIndex(5) gives [0, 2, 5] even if the map has fewer layers,
            // and JBD then skips 5.
            if (-1 == m_listMapLayers.IndexOf(mapLayer))
                m_listMapLayers.Add(mapLayer);
            JBD();
        }

        internal void JBD()
        {
            // Clearing first makes every call a full rebuild, so repeated calls never pile up
            // duplicate entries. If the early return below is taken, the lists stay empty.
            JFD();

            LightningChart chart = null;
            Map map = null;
            if (RGB != null && RGB.RDB != null && RGB.RDB.B != null)
            {
                chart = RGB.RDB.B;
                if (RGB.RDB.B.m_viewXY != null)
                {
                    map = RGB.RDB.B.m_viewXY.m_map;
                }
            }

            // Missing any of these stops both the map-layer part and the custom part; chart.m_rd
            // is the object that later turns custom points into stencil data.
            if (map == null || chart == null || chart.m_rd == null)
            {
                return;
            }

            MapLayer[] aLayers = map.BI;
            if (aLayers != null)
            {
                int n = m_listMapLayers.Count;
                for (int i = 0; i < n; i++)
                {
                    // Duplicates cannot occur here through AddMapLayerIndex, but the MapLayers
                    // property can be given any collection, and each listed index is processed as
                    // often as it appears.
                    int layerIndex = m_listMapLayers[i];
                    // Listed indexes outside the map layer array are skipped; the others must lie
                    // within LFB. Hidden layers add nothing.
                    if (layerIndex >= 0 && layerIndex < aLayers.Length && aLayers[layerIndex].m_bVisible)
                    {
                        if (chart.m_viewXY.LFB != null)
                        {
                            // LFB is read at the same layer index as the map's layer array. Of its
                            // items, only Region objects with a non-null, non-empty HLB array are
                            // copied.
                            MapItem[] PSMapLayerObjects = chart.m_viewXY.LFB[layerIndex];
                            if (PSMapLayerObjects != null && PSMapLayerObjects.Length >= 1)
                            {
                                int PSMLength = PSMapLayerObjects.Length;
                                for (int ii = 0; ii < PSMLength; ii++)
                                {
                                    Region region = PSMapLayerObjects[ii] as Region;
                                    if (null != region && null != region.HLB)
                                    {
                                        int lengthBC = region.HLB.Length;
                                        if (lengthBC >= 1)
                                        {
                                            int j = 0;
                                            XI[] regionData = region.HLB;
                                            // Each element is rebuilt with new XI() and new inner
                                            // arrays rather than reusing the region's arrays. Of
                                            // the F, C, B and H arrays in each element, only the
                                            // first non-null one, checked in that order, is
                                            // copied.
                                            XI[] pdsDataDim502101 = new XI[lengthBC];
                                            // Every copied line, area and polygon gets this white
                                            // ARGB value in place of its own color; the vector
                                            // branch carries no color.
                                            int colorClosed = System.Drawing.Color.White.ToArgb();
                                            for (j = 0; j < lengthBC; j++)
                                            {
                                                pdsDataDim502101[j] = new XI();
                                                pdsDataDim502101[j].A = regionData[j].A;
                                                if (regionData[j].F != null)
                                                {
                                                    SharpDX.Vector2[] vecArray = regionData[j].F;
                                                    int lengthVecArray = vecArray.Length;
                                                    // The vector array gets its own storage, so later
                                                    // changes to the region's F array do not reach the
                                                    // stencil copy.
                                                    pdsDataDim502101[j].F = new SharpDX.Vector2[lengthVecArray];
                                                    SharpDX.Vector2[] parray = pdsDataDim502101[j].F;
                                                    for (int p = 0; p < lengthVecArray; p++)
                                                    {
                                                        // custom structs don't have automatic implicit copy constructors
                                                        parray[p].X = vecArray[p].X;
                                                        parray[p].Y = vecArray[p].Y;
                                                    }
                                                }
                                                else if (regionData[j].C != null)
                                                {
                                                    YI[] lineArray = regionData[j].C;
                                                    int lineArrayLength = lineArray.Length;
                                                    pdsDataDim502101[j].C = new YI[lineArrayLength];
                                                    YI[] parrayLine = pdsDataDim502101[j].C;
                                                    for (int p = 0; p < lineArrayLength; p++)
                                                    {
                                                        parrayLine[p].F = colorClosed;
                                                        parrayLine[p].B = lineArray[p].B;
                                                        parrayLine[p].C = lineArray[p].C;
                                                    }
                                                }
                                                else if (regionData[j].B != null)
                                                {
                                                    AJ[] areaArray = regionData[j].B;
                                                    int areaArrayLength = areaArray.Length;
                                                    pdsDataDim502101[j].B = new AJ[areaArrayLength];
                                                    AJ[] parrayArea = pdsDataDim502101[j].B;
                                                    for (int p = 0; p < areaArrayLength; p++)
                                                    {
                                                        parrayArea[p].H = colorClosed;
                                                        parrayArea[p].G = areaArray[p].G;
                                                        parrayArea[p].B = areaArray[p].B;
                                                        parrayArea[p].C = areaArray[p].C;
                                                        parrayArea[p].F = areaArray[p].F;
                                                    }
                                                }
                                                else if (regionData[j].H != null)
                                                {
                                                    LE[] polyArray = regionData[j].H;
                                                    int polyArrayLength = polyArray.Length;
                                                    pdsDataDim502101[j].H = new LE[polyArrayLength];
                                                    LE[] parrayPoly = pdsDataDim502101[j].H;
                                                    for (int p = 0; p < polyArrayLength; p++)
                                                    {
                                                        parrayPoly[p].H = colorClosed;
                                                        parrayPoly[p].I = polyArray[p].I;
                                                        parrayPoly[p].J = polyArray[p].J;
                                                        parrayPoly[p].B = polyArray[p].B;
                                                        parrayPoly[p].C = polyArray[p].C;
                                                        parrayPoly[p].F = polyArray[p].F;
                                                    }
                                                }
                                            }

                                            // The copy and the region's ILB flags are appended
                                            // together, keeping PGB and QGB index-aligned. The ILB
                                            // array itself is added by reference, not copied.
                                            PGB.Add(pdsDataDim502101);
                                            QGB.Add(region.ILB);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Custom

            if (0 < m_listCustomPolygons.Count)
            {
                AxisX rayaxisx = null;
                AxisY rayaxisy = null;
                // The axes come from the series reached through A when A is an
                // IntensitySeriesStencil. If either axis is missing, the custom polygons are left
                // out of this build.
                if (A is IntensitySeriesStencil)
                {
                    SeriesBaseXY intensityxyseries = (A as IntensitySeriesStencil).A;
                    if (null != intensityxyseries)
                    {
                        rayaxisx = intensityxyseries.IB;
                        rayaxisy = intensityxyseries.JB;
                    }
                }

                if (null != rayaxisx && null != rayaxisy)
                {
                    float dTopPixels = 0.0f;
                    float dHeightPixels = 0.0f;
                    // The Y axis's graph segment top and height, in pixels, are passed to ZFC
                    // together with the X axis minimum and maximum for every polygon's conversion.
                    rayaxisy.GetGraphSegmentTopAndHeight(out dTopPixels, out dHeightPixels);
                    int szCustom = m_listCustomPolygons.Count;
                    XI[] aCustomPDS = new XI[szCustom];
                    bool[] aCustomPDSClosed = new bool[szCustom];
                    // All custom polygons become one PGB entry, one XI per polygon, with a bool[]
                    // of the same length in QGB. Example: three polygons with closed flags true,
                    // false, true give a three-element XI array and the flags [true, false, true].
                    for (int i = 0; i < szCustom; ++i)
                    {
                        // m_listCustomPolygonFlags lines up with m_listCustomPolygons because both
                        // AddPolygon overloads append to both lists together.
                        bool closed = m_listCustomPolygonFlags[i];

                        PointFloat[] pts = chart.m_viewXY.ZFC(m_listCustomPolygons[i], dTopPixels, dHeightPixels, rayaxisx.m_dMinimum, rayaxisx.m_dMaximum, rayaxisx, rayaxisy).ToChartPoints();

                        // Each polygon's stencil data is built in white with its own closed flag,
                        // matching the color given to copied map regions.
                        aCustomPDS[i] = chart.m_rd.EI(pts, System.Drawing.Color.White, closed);
                        aCustomPDSClosed[i] = closed;
                    }

                    PGB.Add(aCustomPDS);
                    QGB.Add(aCustomPDSClosed);
                }
            }
        }


        /// <summary>
        /// Adds a custom polygon to the stencil.
        /// </summary>
        /// <param name="aPoints">The point coordinates of the polygon. The first and last point are never equal.</param>
        public void AddPolygon(PointDouble2D[] aPoints)
        {
            // LB fills points and sets closed, and both are appended at the same index. Nothing is
            // rebuilt here: the polygon reaches PGB only when JBD next runs, for example through
            // AddMapLayerIndex.
            MapConverter converter = new MapConverter(true);
            // A null aPoints fails here with a NullReferenceException before anything is added.
            List<PointDouble2D> points = new List<PointDouble2D>(aPoints.Length);
            bool closed = false;

            converter.LB(aPoints, points, out closed);

            m_listCustomPolygons.Add(points.ToArray());
            m_listCustomPolygonFlags.Add(closed);
        }

        /// <summary>
        /// Adds multiple custom polygons to the stencil.
        /// </summary>
        /// <param name="aaPoints">The array including the array of point coordinates of the polygons (array of arrays). The first and last point are never equal.</param>
        public void AddPolygons(PointDouble2D[][] aaPoints)
        {
            // Each inner array goes through AddPolygon in order, so a failure on one polygon
            // leaves the earlier ones already added.
            int szPolygons = aaPoints.Length;
            for (int i = 0; i < szPolygons; ++i)
                AddPolygon(aaPoints[i]);
        }

        /// <summary>
        /// Adds a custom polygon to the stencil.
        /// </summary>
        /// <param name="aPoints">The point coordinates of the polygon. The first and last point are never equal.</param>
        public void AddPolygon(PointFloat[] aPoints)
        {
            MapConverter converter = new MapConverter(true);
            List<PointDouble2D> points = new List<PointDouble2D>(aPoints.Length);
            bool closed = false;
            int szPoints = aPoints.Length;
            // Each float point is widened to a PointDouble2D first, so this overload then follows
            // the same path as the double overload.
            PointDouble2D[] dPts = new PointDouble2D[szPoints];
            for (int i = 0; i < szPoints; ++i)
            {
                dPts[i] = new PointDouble2D(aPoints[i].X, aPoints[i].Y);
            }


            converter.LB(dPts, points, out closed);

            m_listCustomPolygons.Add(points.ToArray());
            m_listCustomPolygonFlags.Add(closed);
        }

        /// <summary>
        /// Adds multiple custom polygons to the stencil.
        /// </summary>
        /// <param name="aaPoints">The array including the array of point coordinates of the polygons (array of arrays). The first and last point are never equal.</param>
        public void AddPolygons(PointFloat[][] aaPoints)
        {
            // Same loop as the double overload; each polygon keeps its own closed flag and is
            // stored as a separate entry.
            int szPolygons = aaPoints.Length;
            for (int i = 0; i < szPolygons; ++i)
                AddPolygon(aaPoints[i]);
        }

        /// <summary>
        /// Removes all map layer indices from the stencil.
        /// </summary>
        public void ClearData()
        {
            // Only the layer index list is emptied. Custom polygons stay, and PGB and QGB keep
            // their current content until JBD runs again.
            m_listMapLayers.Clear();
        }

        internal void JFD()
        {
            // Both lists are cleared in the same call so they stay index-aligned.
            PGB.Clear();
            QGB.Clear();
        }

        #region Generic interface implementations

        public override string ToString()
        {
            return "";
        }

        #endregion

        #region SetSubNodeOwners()

        /// <summary>
        /// Sets this object's owner to given ChartNode and also makes the call
        /// for all subobjects. If owner is already set, it will continue to
        /// set the sub objects.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>If the owner node of the object changed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // RGB follows the new owner on every call. An owner that is not an
            // IntensitySeriesStencil sets RGB to null, after which JBD returns without building.
            bool bOwnerChanged = base.SetSubNodeOwners(ownerNode);

            RGB = ownerNode as IntensitySeriesStencil;

            return bOwnerChanged;
        }

        #endregion

        #region DependencyProperty callbacks

        internal static void IgnoreHolesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StencilArea stencilArea = (StencilArea)d;
            bool ignoreHoles = (bool)e.NewValue;
            // The cached field, not the old property value, decides whether anything changed;
            // equal values return without a notice.
            if (stencilArea.m_bIgnoreHoles == ignoreHoles)
                return;

            stencilArea.m_bIgnoreHoles = ignoreHoles;
            // Uses the same flag value as MapLayersChanged, but goes through FQB so the chart is
            // also invalidated.
            stencilArea.FQB(16384u);
        }

        internal static void MapLayersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StencilArea pdsa = (StencilArea)d;
            intObservableCollection newVal = (intObservableCollection)e.NewValue;

            // Same instance and not null: only the owner link is refreshed and no notice is sent.
            // This is the path taken when InitMembers sets the property.
            if (pdsa.m_listMapLayers == newVal && newVal != null)
            {
                newVal.SetSubNodeOwners(pdsa);
                return;
            }

            // A null value is stored as is and gets no owner. Any other new collection is owned by
            // this area before the change is reported.
            pdsa.m_listMapLayers = newVal;
            if (pdsa.m_listMapLayers != null)
            {
                pdsa.m_listMapLayers.SetSubNodeOwners(pdsa);
            }

            pdsa.FQB(16384u);
        }

        #endregion

        internal void FQB(uint flags)
        {
            // If no chart is found, no notice is forwarded at all.
            LightningChart chart = ChartNode.EQB(this);
            if (chart != null)
            {
                // ACB counts notices in progress under the CBB lock. Nested FQB calls raised while
                // ChildPropertyChanged runs increase it further, so only the call that brings it
                // back to zero invalidates the chart. Example: the outer call raises ACB to 1 and
                // a nested call to 2, then back to 1 without invalidating; the outer call then
                // drops it to 0 and invalidates once.
                lock (chart.CBB)
                {
                    chart.ACB++;
                }
                ChildPropertyChanged(this, this, flags, "");
                lock (chart.CBB)
                {
                    chart.ACB--;
                }
                if (chart.ACB == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }

        private void m_listMapLayers_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Forwards the notice directly, without FQB's counter and chart invalidation.
            ChildPropertyChanged(this, this, 16384u, "");
        }

        #region public properties

        /// <summary>
        /// Gets or sets if ignore holes in the area. Default value is false.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if ignore holes in the area. This is a dependency property.")]
        public bool IgnoreHoles
        {
            get
            {
                return (bool)GetValue(IgnoreHolesProperty);
            }
            set
            {
                SetValue(IgnoreHolesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets map layer indexes.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets map layer indexes. This is a dependency property.")]
        public intObservableCollection MapLayers
        {
            get
            {
                return (intObservableCollection)GetValue(MapLayersProperty);
            }
            set
            {
                SetValue(MapLayersProperty, value);
            }
        }
        #endregion

        #region Freezable
        /// <summary>
        /// Freezable
        /// </summary>
        /// <returns>Freezable</returns>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // The clone starts from the default constructor, so it gets fresh empty lists and its
            // own MapLayers collection.
            return new StencilArea { };
        }

        /// <summary>
        /// =ClonePrivates
        /// </summary>
        /// <param name="sourceFreezable">source freezable</param>
        protected override void ClonePrivates(System.Windows.Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);
            // The clone shares the source's owning stencil, so JBD on the clone reads the same
            // chart and map.
            RGB = (sourceFreezable as StencilArea).RGB;
        }
        #endregion

    }
    #endregion public class StencilArea
}
