/*
 * Loads vector maps from compressed binary map files, imports shapefile layers, and keeps the
 * layers, drawing options, tile layers and backgrounds in step with WPF dependency properties.
 * Setting Type or FileName resets the latitude and longitude bounds. When a ViewXY owner with both
 * axes is present, it also calls LoadMap, which reads the header, decompresses the layer block and
 * builds the MapLayer array through ReadLayers and ReadLayer. The public Import methods only check
 * shapefiles and queue them; ProcessPendingImports applies the queue after a successful layer
 * load, or when SetSubNodeOwners finds entries waiting. Property callbacks store the new value in
 * an m_ field, then MapPropertyHandler relays a change flag through ChildPropertyChanged and
 * invalidates the chart, while Fit, Center and the pan helpers move the X and Y axes picked from
 * the owning view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Windows;
using AxisX = Arction.Wpf.Charting.Axes.AxisX;
using AxisY = Arction.Wpf.Charting.Axes.AxisY;
using GeneralTypeConverter = Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter;
using MapBackgroundObservableCollection = Arction.Wpf.Charting.Views.ViewXY.MapBackgroundObservableCollection;
using TileLayerObservableCollection = Arction.Wpf.Charting.Views.ViewXY.TileLayerObservableCollection;
using TitleBase = Arction.Wpf.Charting.Titles.TitleBase;
using ViewXYView = Arction.Wpf.Charting.Views.ViewXY.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>Map container.</summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Map container.")]
    public partial class Map : ChartNode, IDisposable
    {
        /// <summary>
        /// Queue of shapefile imports accepted by the Import methods but not yet applied;
        /// ProcessPendingImports runs the entries in order and then clears the list. It is not
        /// serialized, so a deserialized map has null here until SetSubNodeOwners creates a new
        /// list.
        /// </summary>
        [NonSerialized]
        private List<LayerImport> m_listPendingImports;
        /// <summary>
        /// Header of the map or converted file read most recently, filled through its A method by
        /// ReadMapFile and the two import paths. It is not serialized, so OnDeserialized creates a
        /// fresh one.
        /// </summary>
        [NonSerialized]
        internal MapHeader m_mapHeader;
        /// <summary>
        /// Direct3D9 surface that ReleaseMapTexture and ClonePrivates dispose and set to null; null
        /// means no surface is held.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Direct3D9.Surface m_mapTexture;
        /// <summary>
        /// Most methods refresh this from A before use, because the owner can change between calls;
        /// it is null whenever A is not a ViewXY.
        /// </summary>
        [NonSerialized]
        internal ViewXYView m_view;
        /// <summary>
        /// Serialized map type, set from the Type property or derived from the file name by
        /// UpdateMapTypeFromFileName; ReadMapNames returns null while it is Off.
        /// </summary>
        internal MapType m_mapType;
        /// <summary>
        /// Latest result of ReadMapNames, published through the read-only Names property.
        /// </summary>
        [NonSerialized]
        internal List<MapHeader> m_listMapNames;
        /// <summary>
        /// Folder that holds the map files; PathChanged strips trailing backslashes before storing,
        /// and LoadMap and ReadMapNames join it to a file name with the text from DK.B(6151).
        /// </summary>
        internal string m_strPath;
        /// <summary>
        /// Bare file name, with no folder or extension. SetMapType writes the MapType name here, so
        /// LoadMap opens a file named after the chosen type.
        /// </summary>
        internal string m_strFileName;
        /// <summary>
        /// Drawing options for each kind of map content. Each Set*Options method replaces a null
        /// assignment with the styled defaults of the matching Init*Options method, and
        /// SetSubNodeOwners creates plain instances for any still null.
        /// </summary>
        internal CityOptions m_cityOptions;
        internal RegionOptions m_landOptions;
        internal RegionOptions m_lakeOptions;
        internal LineOptions m_riverOptions;
        internal LineOptions m_roadOptions;
        internal RegionOptions m_otherOptions;
        /// <summary>
        /// Field copy of OverlapLabels, written by OverlapLabelsChanged.
        /// </summary>
        internal bool m_bOverlapLabels;
        /// <summary>
        /// Indexes into the view's Y and X axis lists. The setters fall back to 0 for an index out
        /// of range, and SetSubNodeOwners resets an index that no longer fits the list.
        /// </summary>
        internal int m_iYAxisIndex;
        internal int m_iXAxisIndex;
        /// <summary>
        /// Current vector layers, where each layer's priority equals its index. An entry can be
        /// null after ClearLayer, and the whole array is null before a load and after ClearLayers;
        /// changes are republished through the Layers property.
        /// </summary>
        [NonSerialized]
        internal MapLayer[] m_aLayers;
        /// <summary>
        /// Raised whenever content, bounds, axes or item visibility change; in this file it is only
        /// set to true or ORed with another flag.
        /// </summary>
        [NonSerialized]
        internal bool m_bUpdateRequired;
        /// <summary>
        /// Set by Fit after both axis ranges are replaced.
        /// </summary>
        [NonSerialized]
        internal bool m_bForceRedraw;
        /// <summary>
        /// Copied by reference in ClonePrivates.
        /// </summary>
        [NonSerialized]
        internal List<PointFloat>[] m_aLabelPoints;
        /// <summary>
        /// ClearLayers clears each city's value dictionary and drops the array; InvalidateCities
        /// sets UIB on every entry.
        /// </summary>
        [NonSerialized]
        internal City[] m_aCities;

        /// <summary>
        /// The three mouse events are raised by OnMouseOverMapItemEvent, OnMouseOutMapItemEvent and
        /// OnMouseDownMapItemEvent through the chart's YXC. The backing fields are marked
        /// NonSerialized, so subscribers are not written out with the map.
        /// </summary>
        [field: NonSerialized]
        [Description("Event for mouse on a map item.")]
        public event MouseOverOnMapItemHandler MouseOverOnMapItem;

        [field: NonSerialized]
        [Description("Event for mouse off a map item.")]
        public event MouseOverOffMapItemHandler MouseOverOffMapItem;

        [field: NonSerialized]
        [Description("Event for mouse click on a map item.")]
        public event MouseDownOnMapItemHandler MouseDownOnMapItem;

        /// <summary>
        /// Set to null by MouseInteractionChanged when mouse interaction is switched off.
        /// </summary>
        [NonSerialized]
        internal MapItem m_mouseOverMapItem;
        [NonSerialized]
        internal MapLayer m_mouseOverMapLayer;
        [NonSerialized]
        internal bool m_bMouseFlagA;
        [NonSerialized]
        internal bool m_bMouseFlagB;
        /// <summary>
        /// Two lists whose entries get K and C set to null and which are then emptied by
        /// ClearLayers.
        /// </summary>
        [NonSerialized]
        internal List<global::A.HH> m_listLabelCacheFirst;
        [NonSerialized]
        internal List<global::A.HH> m_listLabelCacheSecond;

        /// <summary>
        /// Raised by SetMapType and FileNameChanged, carrying the file name before and after the
        /// change.
        /// </summary>
        [field: NonSerialized]
        [Description("Event for map change.")]
        public event MapChangedHandler MapChanged;

        /// <summary>
        /// Raised by LoadMap when opening or reading the map file throws. With no subscriber or a
        /// null B, a message box shows the same title and text instead.
        /// </summary>
        [field: NonSerialized]
        [Description("Event for map file load error.")]
        public event LoadErrorHandler LoadError;

        /// <summary>
        /// Full path of the file whose layers are loaded; LoadMap returns at once when asked for
        /// this path again while layers exist.
        /// </summary>
        [NonSerialized]
        internal string m_strLoadedFilePath;
        /// <summary>
        /// Path whose last load threw. LoadMap skips this path at once, so one failure produces one
        /// error report; the mark is cleared by the next successful load.
        /// </summary>
        [NonSerialized]
        internal string m_strFailedFilePath;
        /// <summary>
        /// Axes the map is drawn against: Fit and Center treat X as longitude and Y as latitude.
        /// </summary>
        [NonSerialized]
        internal AxisY m_axisY;
        [NonSerialized]
        internal AxisX m_axisX;
        /// <summary>
        /// Running id handed to each item by ReadLayer. It is reset to 0 before every layer, so ids
        /// are unique only within one layer.
        /// </summary>
        private int m_iMapItemId;
        /// <summary>
        /// Pixel movement since the previous pan event, computed by UpdatePanDelta and set to zero
        /// by ResetPanDelta.
        /// </summary>
        [NonSerialized]
        internal int m_iPanDeltaX;
        [NonSerialized]
        internal int m_iPanDeltaY;
        /// <summary>
        /// Number of UpdatePanDelta calls since StartPan; zero makes the next delta measure from
        /// the pan start point.
        /// </summary>
        [NonSerialized]
        private int m_iPanMoveCount;
        /// <summary>
        /// Dispose drains this list by releasing its first entry until the list is empty.
        /// </summary>
        [NonSerialized]
        internal List<TileLayer> m_listActiveTileLayers;
        /// <summary>
        /// These defaults match the registered defaults of the matching properties, except two. The
        /// highlight color property is set to the same Lime color by Init. The tile cache folder
        /// field starts at the system temp folder while its property default is null.
        /// </summary>
        internal RenderingOptimization m_drawOptimization = RenderingOptimization.CombinedLayers;
        internal string m_strTileDiskCacheFolder = System.IO.Path.GetTempPath();
        internal MouseOverHighlight m_mouseOverHighLight = MouseOverHighlight.Simple;
        internal bool m_bMouseInteraction = true;
        /// <summary>
        /// Lime at alpha 100, written again through SetSimpleHighlightColor in Init so the property
        /// agrees with this field instead of its White registered default.
        /// </summary>
        internal System.Drawing.Color m_colorSimpleHighlight = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Lime);
        /// <summary>
        /// -1 means no layer is chosen; the coerce callback keeps the property between -1 and the
        /// last layer index.
        /// </summary>
        internal int m_iRenderIntensitySeriesBeforeLayerIndex = -1;
        internal int m_iMouseOverMapItemLayer = -1;
        /// <summary>
        /// View bounds in degrees used by IsItemVisible and IsCityVisible. They reset to the whole
        /// globe, -180 to 180 in longitude and -90 to 90 in latitude, whenever the map type or file
        /// name changes.
        /// </summary>
        [NonSerialized]
        internal double m_dViewMinLongitude = -180d;
        [NonSerialized]
        internal double m_dViewMaxLongitude = 180d;
        [NonSerialized]
        internal double m_dViewMinLatitude = -90d;
        [NonSerialized]
        internal double m_dViewMaxLatitude = 90d;
        /// <summary>
        /// Data bounds of the map. ReadLayers replaces them with the values in the file, while the
        /// two import paths only ever widen them.
        /// </summary>
        [NonSerialized]
        internal double m_dMinLongitude = -180d;
        internal double m_dMaxLongitude = 180d;
        internal double m_dMinLatitude = -90d;
        [NonSerialized]
        internal double m_dMaxLatitude = 90d;
        /// <summary>
        /// StartPan sets the start point, and UpdatePanDelta records every position it receives as
        /// the last point.
        /// </summary>
        [NonSerialized]
        private PointInt m_pointPanStart = new PointInt(0, 0);
        [NonSerialized]
        private PointInt m_pointPanLast = default(PointInt);
        /// <summary>
        /// Both collections exist from construction onward. Init replaces the background list with
        /// one owned by this map and publishes the tile layer list through the TileLayers property.
        /// </summary>
        internal MapBackgroundObservableCollection m_listBackground = new MapBackgroundObservableCollection();
        internal TileLayerObservableCollection m_listTileLayers = new TileLayerObservableCollection();

        // This empty constructor is used by WPF control properties serializer.
        public Map()
        {
            // Init needs no owner: it builds the option defaults, reads the map names and sets the
            // current property values.
            Init();
        }

        public Map(IChartNode owner, AxisX axisX, AxisY axisY) : base(owner)
        {
            m_axisY = axisY;
            m_axisX = axisX;
            // The view comes from A cast to ViewXY; it stays null when A is some other kind of
            // node.
            m_view = (object)this.A as ViewXYView;
            if (m_view != null && m_view.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
            {
                // Mouse scaling of both axes is allowed only while the aspect ratio mode is Off,
                // since the other modes tie X and Y ranges together as Fit shows.
                m_axisX.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
                m_axisY.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
            }
            // Init runs after the base constructor has attached the owner and after the axes are
            // stored.
            Init();
        }

        /// <summary>
        /// Default colors used by the Init*Options methods.
        /// </summary>
        internal static System.Drawing.Color DefaultLandColor = System.Drawing.Color.White;
        internal static System.Drawing.Color DefaultLandGradientColor = System.Drawing.Color.Gray;
        internal static System.Drawing.Color DefaultLandLineColor = System.Drawing.Color.Black;
        internal static System.Drawing.Color DefaultLakeColor = System.Drawing.Color.FromArgb(255, 0, 128, 255);
        internal static System.Drawing.Color DefaultLakeGradientColor = System.Drawing.Color.FromArgb(255, 0, 128, 192);
        /// <summary>
        /// The river default is the lake gradient color forced to full alpha 255.
        /// </summary>
        internal static System.Drawing.Color DefaultRiverColor = System.Drawing.Color.FromArgb(255, DefaultLakeGradientColor);
        internal static System.Drawing.Color DefaultRoadColor = System.Drawing.Color.Black;
        internal static System.Drawing.Color DefaultOtherColor = System.Drawing.Color.FromArgb(255, 255, 255);
        internal static System.Drawing.Color DefaultOtherGradientColor = System.Drawing.Color.FromArgb(200, 200, 200);

        //Dependency properties
        /// <summary>Identified the Type Dependency Property.</summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(global::A.DK.B(1382), typeof(MapType), typeof(Map), new PropertyMetadata(MapType.Off, new PropertyChangedCallback(TypeChanged)));
        /// <summary>Identified the Optimization Dependency Property.</summary>
        public static readonly DependencyProperty OptimizationProperty = DependencyProperty.Register(global::A.DK.B(5849), typeof(RenderingOptimization), typeof(Map), new PropertyMetadata(RenderingOptimization.CombinedLayers, new PropertyChangedCallback(OptimizationChanged)));
        /// <summary>Identified the Names Dependency Property.</summary>
        public static readonly DependencyProperty NamesProperty = DependencyProperty.Register(global::A.DK.B(7132), typeof(List<MapHeader>), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(NamesChanged)));
        /// <summary>Identified the Backgrounds Dependency Property.</summary>
        public static readonly DependencyProperty BackgroundsProperty = DependencyProperty.Register(global::A.DK.B(7143), typeof(MapBackgroundObservableCollection), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(BackgroundsChanged)));
        /// <summary>Identified the TileLayers Dependency Property.</summary>
        public static readonly DependencyProperty TileLayersProperty = DependencyProperty.Register(global::A.DK.B(7166), typeof(TileLayerObservableCollection), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(TileLayersChanged)));
        /// <summary>Identified the TileCacheFolder Dependency Property.</summary>
        public static readonly DependencyProperty TileCacheFolderProperty = DependencyProperty.Register(global::A.DK.B(7187), typeof(string), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(TileCacheFolderChanged)));
        /// <summary>Identified the Path Dependency Property.</summary>
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(global::A.DK.B(7218), typeof(string), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(PathChanged)));
        /// <summary>Identified the FileName Dependency Property.</summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(global::A.DK.B(7227), typeof(string), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(FileNameChanged)));
        /// <summary>Identified the CityOptions Dependency Property.</summary>
        public static readonly DependencyProperty CityOptionsProperty = DependencyProperty.Register(global::A.DK.B(7244), typeof(CityOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(CityOptionsChanged)));
        /// <summary>Identified the LandOptions Dependency Property.</summary>
        public static readonly DependencyProperty LandOptionsProperty = DependencyProperty.Register(global::A.DK.B(7267), typeof(RegionOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(LandOptionsChanged)));
        /// <summary>Identified the LakeOptions Dependency Property.</summary>
        public static readonly DependencyProperty LakeOptionsProperty = DependencyProperty.Register(global::A.DK.B(7290), typeof(RegionOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(LakeOptionsChanged)));
        /// <summary>Identified the RiverOptions Dependency Property.</summary>
        public static readonly DependencyProperty RiverOptionsProperty = DependencyProperty.Register(global::A.DK.B(7313), typeof(LineOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(RiverOptionsChanged)));
        /// <summary>Identified the RoadOptions Dependency Property.</summary>
        public static readonly DependencyProperty RoadOptionsProperty = DependencyProperty.Register(global::A.DK.B(7338), typeof(LineOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(RoadOptionsChanged)));
        /// <summary>Identified the OtherOptions Dependency Property.</summary>
        public static readonly DependencyProperty OtherOptionsProperty = DependencyProperty.Register(global::A.DK.B(7361), typeof(RegionOptions), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(OtherOptionsChanged)));
        /// <summary>Identified the MouseHighlight Dependency Property.</summary>
        public static readonly DependencyProperty MouseHighlightProperty = DependencyProperty.Register(global::A.DK.B(47), typeof(MouseOverHighlight), typeof(Map), new PropertyMetadata(MouseOverHighlight.Simple, new PropertyChangedCallback(MouseHighlightChanged)));
        /// <summary>Identified the MouseInteraction Dependency Property.</summary>
        public static readonly DependencyProperty MouseInteractionProperty = DependencyProperty.Register(global::A.DK.B(14), typeof(bool), typeof(Map), new PropertyMetadata(true, new PropertyChangedCallback(MouseInteractionChanged)));
        /// <summary>Identified the SimpleHighlightColor Dependency Property.</summary>
        public static readonly DependencyProperty SimpleHighlightColorProperty = DependencyProperty.Register(global::A.DK.B(7386), typeof(System.Windows.Media.Color), typeof(Map), new PropertyMetadata(System.Windows.Media.Colors.White, new PropertyChangedCallback(SimpleHighlightColorChanged)));
        /// <summary>Identified the OverlapLabels Dependency Property.</summary>
        public static readonly DependencyProperty OverlapLabelsProperty = DependencyProperty.Register(global::A.DK.B(7427), typeof(bool), typeof(Map), new PropertyMetadata(false, new PropertyChangedCallback(OverlapLabelsChanged)));
        /// <summary>Identified the Description Dependency Property.</summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(global::A.DK.B(7454), typeof(string), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(DescriptionChanged)));
        /// <summary>Identified the YAxisIndex Dependency Property.</summary>
        public static readonly DependencyProperty YAxisIndexProperty = DependencyProperty.Register(global::A.DK.B(7477), typeof(int), typeof(Map), new PropertyMetadata(0, new PropertyChangedCallback(YAxisIndexChanged)));
        /// <summary>Identified the XAxisIndex Dependency Property.</summary>
        public static readonly DependencyProperty XAxisIndexProperty = DependencyProperty.Register(global::A.DK.B(7498), typeof(int), typeof(Map), new PropertyMetadata(0, new PropertyChangedCallback(XAxisIndexChanged)));
        /// <summary>Identified the RenderIntensitySeriesBeforeLayerIndex Dependency Property.</summary>
        public static readonly DependencyProperty RenderIntensitySeriesBeforeLayerIndexProperty = DependencyProperty.Register(global::A.DK.B(7519), typeof(int), typeof(Map), new PropertyMetadata(-1, new PropertyChangedCallback(RenderIntensitySeriesBeforeLayerIndexChanged), new CoerceValueCallback(new CoerceHandler(CoerceRenderIntensitySeriesBeforeLayerIndex).Invoke)));
        /// <summary>Identified the MouseOverMapItemLayer Dependency Property.</summary>
        public static readonly DependencyProperty MouseOverMapItemLayerProperty = DependencyProperty.Register(global::A.DK.B(7594), typeof(int), typeof(Map), new PropertyMetadata(-1, new PropertyChangedCallback(MouseOverMapItemLayerChanged)));
        /// <summary>Identified the Layers Dependency Property.</summary>
        public static readonly DependencyProperty LayersProperty = DependencyProperty.Register(global::A.DK.B(7637), typeof(MapLayer[]), typeof(Map), new PropertyMetadata(null, new PropertyChangedCallback(LayersPropertyChanged)));
        //Dependency properties ends

        private void SetMapType(MapType mapType)
        {
            // The old name is kept before it is overwritten so MapChanged can report both names.
            string strOldMapName = m_strFileName;
            m_mapType = mapType;
            // Initialize map range to default values for all types:
            m_dMaxLatitude = 90d;
            m_dMinLatitude = -90d;
            m_dMinLongitude = -180d;
            m_dMaxLongitude = 180d;
            m_dViewMinLatitude = -90d;
            m_dViewMaxLatitude = 90d;
            m_dViewMinLongitude = -180d;
            m_dViewMaxLongitude = 180d;
            // The file name becomes the enum name, e.g. WorldMid, so LoadMap looks for a file of
            // that name in m_strPath.
            m_strFileName = m_mapType.ToString();
            m_view = (object)this.A as ViewXYView;
            // The map loads only with a ViewXY owner that has zoom-pan options, a type other than
            // Off, and both axes set; otherwise only the state above changes.
            if (m_view != null && m_view.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
            {
                m_axisX.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
                m_axisY.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
                LoadMap(true);
            }
            // Flag 1024 is relayed for every type change, whether or not a load took place.
            m_bUpdateRequired = true;
            ChildPropertyChanged(this, this, 1024u, "");
            // MapChanged needs a subscriber and a non-null B; the handler and a one-element
            // argument array go to YXC on that chart.
            if (MapChanged != null && this.B != null)
            {
                LightningChart chart = this.B;
                MapChangedHandler handler = MapChanged;
                object[] args = new object[1];
                args[0] = new MapChangedEventArgs(strOldMapName, m_strFileName);
                chart.YXC(handler, args);
            }
        }

        private void UpdateMapTypeFromFileName()
        {
            // Compares the file name with the ToString text of each tested MapType using ordinal,
            // case-sensitive string equality, and the first match wins. Only the names tested
            // below are recognized; any other name, including the remaining MapType names, maps to
            // Other. Because no branch yields Off, a derived type never blocks LoadMap.
            if (MapType.AustraliaMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.AustraliaMid;
                return;
            }
            if (MapType.CanadaUSAStatesMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.CanadaUSAStatesMid;
                return;
            }
            if (MapType.EuropeLow.ToString() == m_strFileName)
            {
                m_mapType = MapType.EuropeLow;
                return;
            }
            if (MapType.EuropeMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.EuropeMid;
                return;
            }
            if (MapType.EuropeHigh.ToString() == m_strFileName)
            {
                m_mapType = MapType.EuropeHigh;
                return;
            }
            if (MapType.NorthAmericaLow.ToString() == m_strFileName)
            {
                m_mapType = MapType.NorthAmericaLow;
                return;
            }
            if (MapType.NorthAmericaMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.NorthAmericaMid;
                return;
            }
            if (MapType.NorthAmericaHigh.ToString() == m_strFileName)
            {
                m_mapType = MapType.NorthAmericaHigh;
                return;
            }
            if (MapType.USALakesRiversMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.USALakesRiversMid;
                return;
            }
            if (MapType.USALakesRiversHigh.ToString() == m_strFileName)
            {
                m_mapType = MapType.USALakesRiversHigh;
                return;
            }
            if (MapType.USAStatesLakesRiversMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.USAStatesLakesRiversMid;
                return;
            }
            if (MapType.USAStatesLakesRiversHigh.ToString() == m_strFileName)
            {
                m_mapType = MapType.USAStatesLakesRiversHigh;
                return;
            }
            if (MapType.USAStatesLakesRiversRoadsMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.USAStatesLakesRiversRoadsMid;
                return;
            }
            if (MapType.WorldMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.WorldMid;
                return;
            }
            if (MapType.WorldHigh.ToString() == m_strFileName)
            {
                m_mapType = MapType.WorldHigh;
                return;
            }
            if (MapType.WorldLakesRiversLow.ToString() == m_strFileName)
            {
                m_mapType = MapType.WorldLakesRiversLow;
                return;
            }
            if (MapType.WorldLakesRiversMid.ToString() == m_strFileName)
            {
                m_mapType = MapType.WorldLakesRiversMid;
                return;
            }
            m_mapType = MapType.Other;
        }

        private void SetFileName(string fileName)
        {
            // GetFileNameWithoutExtension drops both folder and extension, so a value such as
            // folder\EuropeMid.ext is stored as EuropeMid.
            m_strFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            m_bUpdateRequired = true;
            // The type is derived before the load check below; since it is never Off, the check
            // then depends only on the view, its zoom-pan options and the axes.
            UpdateMapTypeFromFileName();
            // Bounds reset to the whole globe before the load, as in SetMapType.
            m_dMaxLatitude = 90d;
            m_dMinLatitude = -90d;
            m_dMinLongitude = -180d;
            m_dMaxLongitude = 180d;
            m_dViewMinLatitude = -90d;
            m_dViewMaxLatitude = 90d;
            m_dViewMinLongitude = -180d;
            m_dViewMaxLongitude = 180d;
            m_view = (object)this.A as ViewXYView;
            if (m_view != null && m_view.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
            {
                m_axisX.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
                m_axisY.m_bAllowMouseScaling = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
                LoadMap(true);
            }
        }

        private void SetCityOptions(CityOptions options)
        {
            // A non-null value is adopted and its sub-nodes are given this map as owner; null is
            // replaced with fresh defaults.
            m_cityOptions = options;
            if (m_cityOptions != null)
            {
                m_cityOptions.SetSubNodeOwners(this);
                return;
            }
            // InitCityOptions assigns the field before writing the property, so the callback it
            // triggers finds an equal value and returns without recursing into this method.
            InitCityOptions();
        }

        private void SetLandOptions(RegionOptions options)
        {
            // Same pattern as SetCityOptions, falling back to the land defaults of
            // InitLandOptions.
            m_landOptions = options;
            if (m_landOptions != null)
            {
                m_landOptions.SetSubNodeOwners(this);
                return;
            }
            InitLandOptions();
        }

        private void SetLakeOptions(RegionOptions options)
        {
            // Same pattern, falling back to the lake defaults of InitLakeOptions.
            m_lakeOptions = options;
            if (m_lakeOptions != null)
            {
                m_lakeOptions.SetSubNodeOwners(this);
                return;
            }
            InitLakeOptions();
        }

        private void SetRiverOptions(LineOptions options)
        {
            // Same pattern, falling back to the river defaults of InitRiverOptions.
            m_riverOptions = options;
            if (m_riverOptions != null)
            {
                m_riverOptions.SetSubNodeOwners(this);
                return;
            }
            InitRiverOptions();
        }

        private void SetRoadOptions(LineOptions options)
        {
            // Same pattern, falling back to the road defaults of InitRoadOptions.
            m_roadOptions = options;
            if (m_roadOptions != null)
            {
                m_roadOptions.SetSubNodeOwners(this);
                return;
            }
            InitRoadOptions();
        }

        private void SetOtherOptions(RegionOptions options)
        {
            // Same pattern, falling back to the defaults of InitOtherOptions.
            m_otherOptions = options;
            if (m_otherOptions != null)
            {
                m_otherOptions.SetSubNodeOwners(this);
                return;
            }
            InitOtherOptions();
        }

        private void SetYAxisIndex(int index)
        {
            // An index outside the view's Y axis list falls back to 0; e.g. with two axes, both 5
            // and -1 select axis 0. With no view or an empty list, the index and axis stay as they
            // were.
            m_view = (object)this.A as ViewXYView;
            if (m_view != null && 0 < m_view.m_listYAxes.Count)
            {
                if (0 <= index && index < m_view.m_listYAxes.Count)
                {
                    m_iYAxisIndex = index;
                }
                else
                {
                    m_iYAxisIndex = 0;
                }
                m_axisY = m_view.m_listYAxes[m_iYAxisIndex];
            }
            // The update flag is raised even when the axis could not be changed.
            m_bUpdateRequired = true;
        }

        private void SetXAxisIndex(int index)
        {
            // Same rule for the X axis list: an index out of range selects axis 0, and no view or
            // no axes leaves the state unchanged.
            m_view = (object)this.A as ViewXYView;
            if (m_view != null && 0 < m_view.m_listXAxes.Count)
            {
                if (0 <= index && index < m_view.m_listXAxes.Count)
                {
                    m_iXAxisIndex = index;
                }
                else
                {
                    m_iXAxisIndex = 0;
                }
                m_axisX = m_view.m_listXAxes[m_iXAxisIndex];
            }
            m_bUpdateRequired = true;
        }

        private void Init()
        {
            // SetCurrentValue changes each property's effective value without replacing a local
            // value or binding set on it.
            m_mapHeader = new MapHeader();
            InitBackgrounds();
            InitCityOptions();
            InitLandOptions();
            InitLakeOptions();
            InitRiverOptions();
            InitRoadOptions();
            InitOtherOptions();
            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The map folder is the common application data folder followed by the text from
            // DK.B(6124).
            m_strPath = strPath + global::A.DK.B(6124);
            // For a new map m_mapType still holds its default Off at this point, so ReadMapNames
            // returns null and Names starts out null.
            m_listMapNames = ReadMapNames();
            this.SetCurrentValue(PathProperty, m_strPath);
            this.SetCurrentValue(NamesProperty, m_listMapNames);
            // Lime at alpha 100, the same color the m_colorSimpleHighlight field starts with, so
            // property and field agree.
            this.SetCurrentValue(SimpleHighlightColorProperty, System.Windows.Media.Color.FromArgb(100, System.Windows.Media.Colors.Lime.R, System.Windows.Media.Colors.Lime.G, System.Windows.Media.Colors.Lime.B));
            this.SetCurrentValue(TileLayersProperty, m_listTileLayers);
            // Created last so that Dispose and the Import methods find non-null lists.
            m_listActiveTileLayers = new List<TileLayer>();
            m_listPendingImports = new List<LayerImport>();
        }

        // Init background properties
        private void InitBackgrounds()
        {
            // The new collection is owned by this map. When the property is set to it,
            // BackgroundsChanged sees the field already equal and only re-owns it.
            m_listBackground = new MapBackgroundObservableCollection(this);
            this.SetCurrentValue(BackgroundsProperty, m_listBackground);
        }

        // Init City draw options properties
        private void InitCityOptions()
        {
            m_cityOptions = new CityOptions(this);
            this.SetCurrentValue(CityOptionsProperty, m_cityOptions);
        }

        // Init Land draw options properties
        private void InitLandOptions()
        {
            // Land gets a linear gradient from white to gray, a black antialiased outline 1.8
            // wide, and 12-point bold sans-serif names.
            m_landOptions = new RegionOptions(this);
            m_landOptions.m_fill.m_enumGradientFillType = GradientFill.Linear;
            m_landOptions.m_fill.m_color = DefaultLandColor;
            m_landOptions.m_fill.m_colorGradient = DefaultLandGradientColor;
            m_landOptions.m_itemNameTextStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12d, System.Drawing.FontStyle.Bold);
            m_landOptions.m_lineStyle.m_color = DefaultLandLineColor;
            m_landOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_landOptions.m_lineStyle.m_fWidth = 1.8f;
            // The font is owned by the text style and then written to its Font property, so
            // property and field hold the same font object.
            m_landOptions.m_itemNameTextStyle.m_font.SetSubNodeOwners(m_landOptions.m_itemNameTextStyle);
            m_landOptions.m_itemNameTextStyle.SetCurrentValue(TitleBase.FontProperty, m_landOptions.m_itemNameTextStyle.m_font);
            this.SetCurrentValue(LandOptionsProperty, m_landOptions);
        }

        // Init Lake draw options properties
        private void InitLakeOptions()
        {
            // Lakes get a radial blue gradient and 10-point italic names; the outline is hidden,
            // and the hidden state is also written to LineVisible so field and property agree.
            m_lakeOptions = new RegionOptions(this);
            m_lakeOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
            m_lakeOptions.m_fill.m_color = DefaultLakeColor;
            m_lakeOptions.m_fill.m_colorGradient = DefaultLakeGradientColor;
            m_lakeOptions.m_itemNameTextStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10d, System.Drawing.FontStyle.Italic);
            m_lakeOptions.m_bShowLine = false;
            m_lakeOptions.m_lineStyle.m_color = DefaultLakeGradientColor;
            m_lakeOptions.m_itemNameTextStyle.m_font.SetSubNodeOwners(m_lakeOptions.m_itemNameTextStyle);
            m_lakeOptions.m_itemNameTextStyle.SetCurrentValue(TitleBase.FontProperty, m_lakeOptions.m_itemNameTextStyle.m_font);
            m_lakeOptions.SetCurrentValue(RegionOptions.LineVisibleProperty, m_lakeOptions.m_bShowLine);
            this.SetCurrentValue(LakeOptionsProperty, m_lakeOptions);
        }

        // Init River draw options properties
        private void InitRiverOptions()
        {
            // River lines use DefaultRiverColor with antialiasing and 9-point italic names.
            m_riverOptions = new LineOptions(this);
            m_riverOptions.m_lineStyle.m_color = DefaultRiverColor;
            m_riverOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_riverOptions.m_itemNameTextStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9d, System.Drawing.FontStyle.Italic);
            m_riverOptions.m_itemNameTextStyle.m_font.SetSubNodeOwners(m_riverOptions.m_itemNameTextStyle);
            m_riverOptions.m_itemNameTextStyle.SetCurrentValue(TitleBase.FontProperty, m_riverOptions.m_itemNameTextStyle.m_font);
            this.SetCurrentValue(RiverOptionsProperty, m_riverOptions);
        }

        // Init Road draw options properties
        private void InitRoadOptions()
        {
            // Roads are black antialiased lines with 9-point italic names and a translucent white
            // text shadow, alpha 60, with contrast alpha 200.
            m_roadOptions = new LineOptions(this);
            m_roadOptions.m_lineStyle.m_color = DefaultRoadColor;
            m_roadOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_roadOptions.m_itemNameTextStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9d, System.Drawing.FontStyle.Italic);
            m_roadOptions.m_itemNameTextStyle.m_shadow.m_color = System.Drawing.Color.FromArgb(60, 255, 255, 255);
            m_roadOptions.m_itemNameTextStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(200, 255, 255, 255);
            m_roadOptions.m_itemNameTextStyle.m_font.SetSubNodeOwners(m_roadOptions.m_itemNameTextStyle);
            m_roadOptions.m_itemNameTextStyle.SetCurrentValue(TitleBase.FontProperty, m_roadOptions.m_itemNameTextStyle.m_font);
            this.SetCurrentValue(RoadOptionsProperty, m_roadOptions);
        }

        // Init Other map type draw options properties
        private void InitOtherOptions()
        {
            // Other maps get a radial white-to-light-gray gradient, a light gray outline and
            // 8-point regular names.
            m_otherOptions = new RegionOptions(this);
            m_otherOptions.m_itemNameTextStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 8d, System.Drawing.FontStyle.Regular);
            m_otherOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
            m_otherOptions.m_fill.m_color = DefaultOtherColor;
            m_otherOptions.m_fill.m_colorGradient = DefaultOtherGradientColor;
            m_otherOptions.m_lineStyle.m_color = DefaultOtherGradientColor;
            m_otherOptions.m_itemNameTextStyle.m_font.SetSubNodeOwners(m_otherOptions.m_itemNameTextStyle);
            m_otherOptions.m_itemNameTextStyle.SetCurrentValue(TitleBase.FontProperty, m_otherOptions.m_itemNameTextStyle.m_font);
            this.SetCurrentValue(OtherOptionsProperty, m_otherOptions);
        }

        // Call MouseOverOnMapItem event handlers
        internal void OnMouseOverMapItemEvent(MapItem item, int layerIndex)
        {
            m_view = (object)this.A as ViewXYView;
            // The event goes out only with a subscriber and a non-null B; the handler and a
            // one-element argument array holding the item and its layer index are passed to YXC on
            // that chart.
            if (MouseOverOnMapItem != null && this.B != null)
            {
                LightningChart chart = this.B;
                MouseOverOnMapItemHandler handler = MouseOverOnMapItem;
                object[] args = new object[1];
                args[0] = new MouseOverMapItemEventArgs(item, layerIndex);
                chart.YXC(handler, args);
            }
        }

        // Call MouseOverOffMapItem event handlers
        internal void OnMouseOutMapItemEvent(MapItem item, int layerIndex)
        {
            // Same dispatch as OnMouseOverMapItemEvent, for the item the mouse has left.
            m_view = (object)this.A as ViewXYView;
            if (MouseOverOffMapItem != null && this.B != null)
            {
                LightningChart chart = this.B;
                MouseOverOffMapItemHandler handler = MouseOverOffMapItem;
                object[] args = new object[1];
                args[0] = new MouseOverMapItemEventArgs(item, layerIndex);
                chart.YXC(handler, args);
            }
        }

        // Call MouseDownOnMapItem event handlers
        internal void OnMouseDownMapItemEvent(MapItem item, int layerIndex)
        {
            // Same dispatch again, wrapping the pressed item and its layer index in
            // MouseDownOnMapItemEventArgs.
            m_view = (object)this.A as ViewXYView;
            if (MouseDownOnMapItem != null && this.B != null)
            {
                LightningChart chart = this.B;
                MouseDownOnMapItemHandler handler = MouseDownOnMapItem;
                object[] args = new object[1];
                args[0] = new MouseDownOnMapItemEventArgs(item, layerIndex);
                chart.YXC(handler, args);
            }
        }

        public void Fit(MapItem mapItem)
        {
            // A null item is ignored; otherwise GI, NR, MR and HI are passed as xMin, yMin, xMax
            // and yMax.
            if (mapItem == null)
            {
                return;
            }
            Fit(mapItem.GI, mapItem.NR, mapItem.MR, mapItem.HI);
        }

        public void Fit()
        {
            // Delegates to the view's FitView; without a ViewXY owner nothing happens.
            m_view = (object)this.A as ViewXYView;
            if (m_view != null)
            {
                m_view.FitView();
            }
        }

        public void Fit(double xMin, double yMin, double xMax, double yMax)
        {
            m_view = (object)this.A as ViewXYView;
            // Without a view, a B or zoom-pan options the axes are left untouched.
            if (m_view == null || this.B == null || m_view.m_zoomPanOptions == null)
            {
                return;
            }
            // With aspect ratio Off the requested box is applied unchanged; in the other modes it
            // is grown around its centre until it matches the ratio of the plot area.
            ViewAspectRatio aspectRatio = m_view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
            if (aspectRatio != ViewAspectRatio.Off)
            {
                double selectedLongitudeWidth = xMax - xMin;
                double selectedLatitudeWidth = yMax - yMin;
                double newMapCenterX = (xMax + xMin) / 2d;
                double newMapCenterY = (yMax + yMin) / 2d;
                // allowedViewWidth is B.SZ less the left and right margins, allowedViewHeight is
                // B.RZ less the top and bottom margins, and ratio is width divided by height.
                double allowedViewWidth = this.B.SZ - m_view.m_iMarginLeft - m_view.m_iMarginRight;
                double allowedViewHeight = this.B.RZ - m_view.m_iMarginTop - m_view.m_iMarginBottom;
                double ratio = allowedViewWidth / allowedViewHeight;
                if (aspectRatio == ViewAspectRatio.Manual)
                {
                    // Manual mode multiplies the pixel ratio by the manual width-to-height factor;
                    // e.g. ratio 2 with factor 1.5 gives 3.
                    ratio *= m_view.m_zoomPanOptions.m_aspectRatio.m_dManualAspectRatioWH;
                }
                else if (aspectRatio == ViewAspectRatio.AutoLatitude)
                {
                    // AutoLatitude scales the ratio for the latitude of the box centre, so boxes
                    // far from the equator come out wider in degrees.
                    ratio = AdjustAspectRatioForLatitude(ratio, newMapCenterY);
                }
                // For a plot taller than wide the height is grown to cover the width; for example
                // width 10 and ratio 0.5 give height 20.
                if (ratio < 1d)
                {
                    selectedLatitudeWidth = Math.Max(selectedLatitudeWidth, selectedLongitudeWidth / ratio);
                    selectedLongitudeWidth = selectedLatitudeWidth * ratio;
                }
                else
                {
                    // Worked case: ratio 2 and a 10 by 10 degree box give width max(10, 20) = 20
                    // and height 20 / 2 = 10.
                    selectedLongitudeWidth = Math.Max(selectedLongitudeWidth, selectedLatitudeWidth * ratio); // Width is always visible with same height, otherwise choose bigger width
                    selectedLatitudeWidth = selectedLongitudeWidth / ratio;                                   // Size height according to width
                }
                // The grown box keeps the original centre; e.g. centre x 5 with width 20 gives a
                // longitude range of -5 to 15.
                xMax = newMapCenterX + selectedLongitudeWidth / 2d;
                xMin = newMapCenterX - selectedLongitudeWidth / 2d;
                yMax = newMapCenterY + selectedLatitudeWidth / 2d;
                yMin = newMapCenterY - selectedLatitudeWidth / 2d;
            }
            // Both ranges and the redraw flag are set between BeginUpdate and EndUpdate on B.
            this.B.BeginUpdate();
            m_axisX.SetRange(xMin, xMax);
            m_axisY.SetRange(yMin, yMax);
            m_bForceRedraw = true;
            this.B.EndUpdate();
        }

        internal static double AdjustAspectRatioForLatitude(double ratio, double latitude)
        {
            // Divides the ratio by the cosine of the latitude in radians; e.g. ratio 2 at latitude
            // 60 gives 2 / 0.5 = 4. Latitudes beyond 89 or -89 are clamped so the divisor never
            // reaches the near-zero cosine at the poles.
            if (89d < latitude)
            {
                ratio /= Math.Cos(89d / 180d * Math.PI);
            }
            else if (latitude < -89d)
            {
                ratio /= Math.Cos(-89d / 180d * Math.PI);
            }
            else
            {
                ratio /= Math.Cos(latitude / 180d * Math.PI);
            }
            return ratio;
        }

        public void Center(float longitude, float latitude)
        {
            // Moves both axis ranges so their centre lands on the target while keeping each span.
            // E.g. an X range 0 to 10 has centre 5, and longitude 8 shifts it by 3 to 3 to 13. The
            // axis fields are written directly, and the change is reported with flag 1024 instead
            // of through SetRange.
            double centerX = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2d;
            double centerY = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2d;
            double deltaX = longitude - centerX;
            double deltaY = latitude - centerY;
            m_axisX.m_dMaximum += deltaX;
            m_axisX.m_dMinimum += deltaX;
            m_axisY.m_dMaximum += deltaY;
            m_axisY.m_dMinimum += deltaY;
            ChildPropertyChanged(this, this, 1024u, "");
        }

        public void Center(MapItem mapItem)
        {
            // Same shift, aimed at the centre of the item's box: the mean of MR and GI in X, and
            // of HI and NR in Y.
            double centerX = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2d;
            double centerY = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2d;
            double deltaX = (mapItem.MR + mapItem.GI) / 2d - centerX;
            double deltaY = (mapItem.HI + mapItem.NR) / 2d - centerY;
            m_axisX.m_dMaximum += deltaX;
            m_axisX.m_dMinimum += deltaX;
            m_axisY.m_dMaximum += deltaY;
            m_axisY.m_dMinimum += deltaY;
            ChildPropertyChanged(this, this, 1024u, "");
        }

        // Get currently visible map items in all layers
        public MapItem[][] GetVisibleMapItems()
        {
            // Returns null when no layers are loaded. Otherwise the result has one slot per layer,
            // left null for a null layer, a layer with no items, or a layer with no visible item.
            if (m_aLayers == null)
            {
                return null;
            }
            int layerCount = m_aLayers.Length;
            MapItem[][] result = new MapItem[layerCount][];
            for (int i = 0; i < layerCount; i++)
            {
                if (m_aLayers[i] != null)
                {
                    MapItem[] items = m_aLayers[i].m_aMapItems;
                    if (items != null && 0 < items.Length)
                    {
                        int itemCount = items.Length;
                        // Capacity is the layer's item count, the most that can be visible.
                        List<MapItem> visibleItems = new List<MapItem>(itemCount);
                        for (int j = 0; j < itemCount; j++)
                        {
                            // IsItemVisible also updates each item's visibility flags, so this
                            // query can raise m_bUpdateRequired as a side effect.
                            if (IsItemVisible(items[j]))
                            {
                                visibleItems.Add(items[j]);
                            }
                        }
                        if (0 < visibleItems.Count)
                        {
                            result[i] = visibleItems.ToArray();
                        }
                    }
                }
            }
            return result;
        }

        public void RefreshMapList()
        {
            // Rereads the map headers from m_strPath and republishes them as Names; the list is
            // null while the type is Off.
            m_listMapNames = ReadMapNames();
            this.SetCurrentValue(NamesProperty, m_listMapNames);
        }

        internal int ComparePopulation(City first, City second)
        {
            // Orders cities by population, largest first: 500 against 2000 returns 1, 2000 against
            // 500 returns -1, and equal populations return 0.
            if (first.Population < second.Population)
            {
                return 1;
            }
            if (second.Population < first.Population)
            {
                return -1;
            }
            return 0;
        }

        internal void LoadMap(bool loadLayers)
        {
            // The full path is m_strPath, then the text from DK.B(6151), the file name and the
            // text from DK.B(6154); IsMapFile checks file endings against that last text.
            string strFilePath = m_strPath + global::A.DK.B(6151) + m_strFileName + global::A.DK.B(6154);
            // A repeat call for the file already loaded, with layers present, does nothing.
            if (m_strLoadedFilePath == strFilePath && m_aLayers != null)
            {
                return;
            }
            // A path that failed last time is not retried, so one bad path yields one error report
            // instead of one per call.
            if (m_strFailedFilePath == strFilePath)
            {
                return;
            }
            Stream stream = null;
            try
            {
                // FileShare.Read lets other readers open the same file while it is being read.
                stream = File.Open(strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // Existing items are released through ClearLayers only when layers are to be read.
                if (loadLayers)
                {
                    ClearLayers();
                }
                ReadMapFile(stream, loadLayers);
                // ReadMapFile leaves m_aLayers null for a version above 1 or a header-only read;
                // the path is then marked neither loaded nor failed, so a later call tries it
                // again.
                if (m_aLayers == null)
                {
                    return;
                }
                if (loadLayers)
                {
                    // The loaded path is recorded only for a full layer read, so a header-only
                    // call cannot cause the early return above.
                    m_strLoadedFilePath = strFilePath;
                }
                m_strFailedFilePath = null;
                // Pending imports run only after a successful layer read, so their Add and Replace
                // indexes refer to the freshly loaded array.
                ProcessPendingImports();
            }
            catch (Exception ex)
            {
                // Any exception marks the path failed and forgets the loaded path. The exception
                // type selects the title and message strings, and unlisted types get ex.Message
                // inserted into their message.
                m_strFailedFilePath = strFilePath;
                m_strLoadedFilePath = null;
                string strTitle, strMessage;
                if (ex is DirectoryNotFoundException)
                {
                    strTitle = global::A.DK.B(6161);
                    strMessage = global::A.DK.B(6204);
                }
                else if (ex is DriveNotFoundException)
                {
                    strTitle = global::A.DK.B(6235);
                    strMessage = global::A.DK.B(6300);
                }
                else if (ex is FileNotFoundException)
                {
                    strTitle = global::A.DK.B(6381);
                    strMessage = global::A.DK.B(6410);
                }
                else if (ex is FileLoadException)
                {
                    strTitle = global::A.DK.B(6441);
                    strMessage = global::A.DK.B(6480);
                }
                else if (ex is UnauthorizedAccessException)
                {
                    strTitle = global::A.DK.B(6722);
                    strMessage = global::A.DK.B(6757);
                }
                else
                {
                    strTitle = global::A.DK.B(6722);
                    strMessage = global::A.DK.B(6893) + ex.Message + global::A.DK.B(6924);
                }
                // A LoadError subscriber with a non-null B receives title, message and path
                // through YXC; otherwise a Windows Forms message box shows the message with the
                // title.
                if (LoadError != null && this.B != null)
                {
                    LightningChart chart = this.B;
                    LoadErrorHandler handler = LoadError;
                    object[] args = new object[1];
                    args[0] = new LoadErrorEventArgs(strTitle, strMessage, strFilePath);
                    chart.YXC(handler, args);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(strMessage, strTitle);
                }
            }
            finally
            {
                // The stream is closed in every outcome; closing a stream that ReadMapFile's
                // reader already closed has no effect.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        private void ProcessPendingImports()
        {
            // Applies the queued imports in the order they were accepted; each runs once and its
            // conversion result is not returned to anyone.
            if (m_listPendingImports == null)
            {
                return;
            }
            // The count is read once before the loop, and the list is cleared only after all
            // entries have run.
            int count = m_listPendingImports.Count;
            for (int i = 0; i < count; i++)
            {
                LayerImport import = m_listPendingImports[i];
                if (import.Mode == LayerImportMode.Add)
                {
                    ImportAsNewLayer(import);
                }
                else
                {
                    ImportAsReplacingLayer(import);
                }
                try
                {
                    // A temporary configuration file made by the converter is deleted after use; a
                    // failed delete is ignored so the remaining imports still run.
                    if (import.IsTempConfigFile)
                    {
                        File.Delete(import.ConfigFileName);
                    }
                }
                catch (Exception)
                {
                }
            }
            m_listPendingImports.Clear();
        }

        public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex)
        {
            // A map with no layers gets an empty array, so index 0 can be used to append the first
            // layer.
            if (m_aLayers == null)
            {
                m_aLayers = new MapLayer[0];
            }
            // Valid indexes run from 0 to the layer count inclusive: the count appends, a smaller
            // index inserts before the layer at that position. E.g. with 3 layers, 0 to 3 are
            // accepted and 4 is rejected.
            if (targetLayerIndex < 0 || m_aLayers.Length < targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }
            if (!File.Exists(shpFilename))
            {
                // A missing shapefile clears the target entry, leaving null at that index; the count
                // index has no entry to clear.
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            // The shapefile is converted here to check it; ImportAsNewLayer converts it again when
            // the queue is processed.
            MapConverter mapConverter = new MapConverter(true);
            MapConverter.ConversionResult result = mapConverter.L(shpFilename, targetLayerIndex);
            if (result != MapConverter.ConversionResult.OK)
            {
                return result;
            }
            FileStream fileStream = mapConverter.GetConvertedMap();
            // An empty converted stream means the shapefile produced no data, and nothing is
            // queued.
            if (fileStream.Length < 1L)
            {
                fileStream.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            fileStream.Close();
            // ConfigFileName and IsTempConfigFile take the converter's F and G; when G is true,
            // ProcessPendingImports deletes that file after the import.
            LayerImport import = default(LayerImport);
            import.Mode = LayerImportMode.Add;
            import.ShpFileName = shpFilename;
            import.LayerIndex = targetLayerIndex;
            import.ConfigFileName = mapConverter.F;
            import.IsTempConfigFile = mapConverter.G;
            // The import is queued, not applied; it is applied once a map is loaded or an owner
            // is set.
            m_listPendingImports.Add(import);
            return MapConverter.ConversionResult.OK;
        }

        // The shapefile data will be added as a new layer, with a corresponding configuration file specified in the last parameter.
        public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex, string configFile)
        {
            // Same checks as the two-argument form, with the extra rule that the config file must
            // exist; a missing config also clears the target entry.
            if (m_aLayers == null)
            {
                m_aLayers = new MapLayer[0];
            }
            if (targetLayerIndex < 0 || m_aLayers.Length < targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }
            if (!File.Exists(shpFilename))
            {
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            if (!File.Exists(configFile))
            {
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.ConfigurationFileNotFound;
            }
            MapConverter mapConverter = new MapConverter(true);
            // Conversion goes through M with the given config file, and only the converted
            // stream's length decides whether the data is empty.
            mapConverter.M(shpFilename, configFile);
            FileStream fileStream = mapConverter.GetConvertedMap();
            if (fileStream.Length < 1L)
            {
                fileStream.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            fileStream.Close();
            // The caller's config file is marked as not temporary, so it is never deleted after
            // the import.
            LayerImport import = default(LayerImport);
            import.Mode = LayerImportMode.Add;
            import.ShpFileName = shpFilename;
            import.LayerIndex = targetLayerIndex;
            import.ConfigFileName = configFile;
            import.IsTempConfigFile = false;
            m_listPendingImports.Add(import);
            return MapConverter.ConversionResult.OK;
        }

        public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex, string configFile)
        {
            // Range check for targetLayerIndex
            if (targetLayerIndex < 0 || m_aLayers.Length <= targetLayerIndex)
            {
                // Replacement needs an existing entry, so valid indexes run from 0 to count minus
                // 1; e.g. with 3 layers, 3 is rejected here although ImportNewLayer accepts it.
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }
            // Check that shape and config files exist
            if (!File.Exists(shpFilename))
            {
                // A missing shapefile clears the entry that would have been replaced.
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            if (!File.Exists(configFile))
            {
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.ConfigurationFileNotFound;
            }
            MapConverter mapConverter = new MapConverter(true);
            mapConverter.M(shpFilename, configFile);
            FileStream fileStream = mapConverter.GetConvertedMap();
            // Unlike ImportNewLayer, an empty conversion here also clears the target entry.
            if (fileStream.Length < 1L)
            {
                fileStream.Close();
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            fileStream.Close();
            LayerImport import = default(LayerImport);
            import.Mode = LayerImportMode.Replace;
            import.ShpFileName = shpFilename;
            import.LayerIndex = targetLayerIndex;
            import.ConfigFileName = configFile;
            import.IsTempConfigFile = false;
            m_listPendingImports.Add(import);
            return MapConverter.ConversionResult.OK;
        }

        public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex)
        {
            // Two-argument form: L converts using the layer index, and its config file details
            // come from the converter as in ImportNewLayer.
            if (targetLayerIndex < 0 || m_aLayers.Length <= targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }
            if (!File.Exists(shpFilename))
            {
                ClearLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            MapConverter mapConverter = new MapConverter(true);
            MapConverter.ConversionResult result = mapConverter.L(shpFilename, targetLayerIndex);
            if (result != MapConverter.ConversionResult.OK)
            {
                return result;
            }
            FileStream fileStream = mapConverter.GetConvertedMap();
            if (fileStream.Length < 1L)
            {
                fileStream.Close();
                // An empty conversion sets the target entry to null, wrapped in BeginUpdate and
                // EndUpdate with wtemd set when B exists, and republishes Layers.
                if (this.B != null)
                {
                    this.B.BeginUpdate();
                    m_aLayers[targetLayerIndex] = null;
                    this.B.wtemd = true;
                    this.B.EndUpdate();
                }
                else
                {
                    m_aLayers[targetLayerIndex] = null;
                }
                this.SetCurrentValue(LayersProperty, m_aLayers);
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            fileStream.Close();
            LayerImport import = default(LayerImport);
            import.Mode = LayerImportMode.Replace;
            import.ShpFileName = shpFilename;
            import.LayerIndex = targetLayerIndex;
            import.ConfigFileName = mapConverter.F;
            import.IsTempConfigFile = mapConverter.G;
            m_listPendingImports.Add(import);
            return MapConverter.ConversionResult.OK;
        }

        private void ClearLayer(int layerIndex)
        {
            // The layer count, where a new layer may be appended, has no entry to clear.
            if (m_aLayers.Length <= layerIndex)
            {
                return;
            }
            // The entry is set to null between BeginUpdate and EndUpdate with wtemd set when B
            // exists, or directly otherwise; Layers is republished in both cases.
            if (this.B != null)
            {
                this.B.BeginUpdate();
                m_aLayers[layerIndex] = null;
                this.B.wtemd = true;
                this.B.EndUpdate();
            }
            else
            {
                m_aLayers[layerIndex] = null;
            }
            this.SetCurrentValue(LayersProperty, m_aLayers);
        }

        // Convert shape file to map structure and insert it as a new layer
        private MapConverter.ConversionResult ImportAsNewLayer(LayerImport import)
        {
            // ImportAsNewLayer applies one queued Add import: it converts the shapefile, reads the
            // single layer from the converted stream, and inserts it at the target index.
            int layerIndex = import.LayerIndex;
            string strShpFileName = import.ShpFileName;
            string strConfigFileName = import.ConfigFileName;
            MapConverter mapConverter = new MapConverter(true);
            MapConverter.ConversionResult result = MapConverter.ConversionResult.OK;
            // A null config name converts with L and the layer index; otherwise ConvertFromFile is
            // used and result takes the converter's B.
            if (strConfigFileName == null)
            {
                result = mapConverter.L(strShpFileName, layerIndex);
            }
            else
            {
                mapConverter.ConvertFromFile(strShpFileName, strConfigFileName);
                result = mapConverter.B;
            }
            if (result != MapConverter.ConversionResult.OK)
            {
                return result;
            }
            FileStream fileStream = mapConverter.GetConvertedMap();
            BinaryReader mapFileReader = new BinaryReader(fileStream);
            // Converted data follows the map file layout: an Int32 version, the header, an Int32
            // byte count and a deflated block. Versions above 1 are refused.
            int version = mapFileReader.ReadInt32();
            if (1 < version)
            {
                mapFileReader.Close();
                return MapConverter.ConversionResult.FileVersionNotSupported;
            }
            // Reading the header also updates Description to the imported file's description.
            m_mapHeader.A(mapFileReader);
            this.SetCurrentValue(DescriptionProperty, m_mapHeader.m_strDescription);
            int byteCount = mapFileReader.ReadInt32();
            byte[] compressedBytes = new byte[byteCount];
            mapFileReader.Read(compressedBytes, 0, byteCount);
            mapFileReader.Close();
            MemoryStream memoryStream = new MemoryStream(compressedBytes);
            // The count is not smaller than the layer data: a map file holds the uncompressed
            // length here (as ReadMapFile reads it), and MapConverter writes the length of data
            // deflated without compression.
            byte[] uncompressedBytes = new byte[byteCount];
            DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress, true);
            deflateStream.Read(uncompressedBytes, 0, byteCount);
            deflateStream.Close();
            memoryStream = new MemoryStream(uncompressedBytes);
            Dictionary<MapLayer.LayerType, float> minLineWidths = new Dictionary<MapLayer.LayerType, float>();
            BinaryReader layerReader = new BinaryReader(memoryStream);
            if (layerReader != null)
            {
                // Bounds are stored as floats and only widen the map's bounds; e.g. a minimum
                // longitude of -200 against the current -180 lowers the minimum to -200, while
                // -170 leaves it.
                double minLongitude = layerReader.ReadSingle();
                double minLatitude = layerReader.ReadSingle();
                double maxLongitude = layerReader.ReadSingle();
                double maxLatitude = layerReader.ReadSingle();
                if (minLongitude < m_dMinLongitude)
                {
                    m_dMinLongitude = minLongitude;
                }
                if (minLatitude < m_dMinLatitude)
                {
                    m_dMinLatitude = minLatitude;
                }
                if (m_dMaxLongitude < maxLongitude)
                {
                    m_dMaxLongitude = maxLongitude;
                }
                if (m_dMaxLatitude < maxLatitude)
                {
                    m_dMaxLatitude = maxLatitude;
                }
                // The block's layer count is read and skipped, and exactly one layer is taken from
                // it.
                layerReader.ReadInt32();
                // Item ids restart at 0 for the new layer.
                m_iMapItemId = 0;
                MapLayer mapLayer = ReadLayer(layerReader, minLineWidths);
                layerReader.Close();
                mapLayer.m_iPriority = layerIndex;
                // The new array is one longer. Entries before the index stay, and the new layer
                // takes the index. Later entries shift up one and get a priority equal to their
                // new index; e.g. [L0, L1, L2] with index 1 becomes [L0, new, L1, L2] with
                // priorities 0 to 3.
                int newLayerCount = m_aLayers.Length + 1;
                MapLayer[] newLayers = new MapLayer[newLayerCount];
                for (int i = 0; i < layerIndex; i++)
                {
                    newLayers[i] = m_aLayers[i];
                }
                newLayers[layerIndex] = mapLayer;
                for (int i = layerIndex + 1; i < newLayerCount; i++)
                {
                    newLayers[i] = m_aLayers[i - 1];
                    newLayers[i].m_iPriority = i;
                }
                // The array swap happens between BeginUpdate and EndUpdate with wtemd set when B
                // exists.
                if (this.B != null)
                {
                    this.B.BeginUpdate();
                    m_aLayers = newLayers;
                    this.B.wtemd = true;
                    this.B.EndUpdate();
                }
                else
                {
                    m_aLayers = newLayers;
                }
                this.SetCurrentValue(LayersProperty, m_aLayers);
                // A layer without items is still inserted; the SHPFileEmpty result only reports
                // it.
                if (mapLayer.m_aMapItems == null || mapLayer.m_aMapItems.Length < 1)
                {
                    return MapConverter.ConversionResult.SHPFileEmpty;
                }
                return MapConverter.ConversionResult.OK;
            }
            if (memoryStream != null)
            {
                memoryStream.Close();
            }
            return MapConverter.ConversionResult.SHPFileEmpty;
        }

        // Convert shape file to map structure and replace an existing layer with it
        private MapConverter.ConversionResult ImportAsReplacingLayer(LayerImport import)
        {
            // Converts and reads exactly as ImportAsNewLayer does, then puts the layer in place of
            // the entry at the index, keeping the array length and the other priorities.
            int layerIndex = import.LayerIndex;
            string strShpFileName = import.ShpFileName;
            string strConfigFileName = import.ConfigFileName;
            MapConverter mapConverter = new MapConverter(true);
            MapConverter.ConversionResult result = MapConverter.ConversionResult.OK;
            if (strConfigFileName == null)
            {
                result = mapConverter.L(strShpFileName, layerIndex);
            }
            else
            {
                mapConverter.ConvertFromFile(strShpFileName, strConfigFileName);
                result = mapConverter.B;
            }
            if (result != MapConverter.ConversionResult.OK)
            {
                return result;
            }
            FileStream fileStream = mapConverter.GetConvertedMap();
            BinaryReader mapFileReader = new BinaryReader(fileStream);
            int version = mapFileReader.ReadInt32();
            if (1 < version)
            {
                mapFileReader.Close();
                return MapConverter.ConversionResult.FileVersionNotSupported;
            }
            m_mapHeader.A(mapFileReader);
            this.SetCurrentValue(DescriptionProperty, m_mapHeader.m_strDescription);
            int byteCount = mapFileReader.ReadInt32();
            byte[] compressedBytes = new byte[byteCount];
            mapFileReader.Read(compressedBytes, 0, byteCount);
            mapFileReader.Close();
            MemoryStream memoryStream = new MemoryStream(compressedBytes);
            byte[] uncompressedBytes = new byte[byteCount];
            DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress, true);
            deflateStream.Read(uncompressedBytes, 0, byteCount);
            deflateStream.Close();
            memoryStream = new MemoryStream(uncompressedBytes);
            Dictionary<MapLayer.LayerType, float> minLineWidths = new Dictionary<MapLayer.LayerType, float>();
            BinaryReader layerReader = new BinaryReader(memoryStream);
            if (layerReader != null)
            {
                // Bounds only widen here too, never shrink.
                double minLongitude = layerReader.ReadSingle();
                double minLatitude = layerReader.ReadSingle();
                double maxLongitude = layerReader.ReadSingle();
                double maxLatitude = layerReader.ReadSingle();
                if (minLongitude < m_dMinLongitude)
                {
                    m_dMinLongitude = minLongitude;
                }
                if (minLatitude < m_dMinLatitude)
                {
                    m_dMinLatitude = minLatitude;
                }
                if (m_dMaxLongitude < maxLongitude)
                {
                    m_dMaxLongitude = maxLongitude;
                }
                if (m_dMaxLatitude < maxLatitude)
                {
                    m_dMaxLatitude = maxLatitude;
                }
                layerReader.ReadInt32();
                m_iMapItemId = 0;
                MapLayer mapLayer = ReadLayer(layerReader, minLineWidths);
                layerReader.Close();
                mapLayer.m_iPriority = layerIndex;
                // The entry is overwritten between BeginUpdate and EndUpdate with wtemd set when B
                // exists.
                if (this.B != null)
                {
                    this.B.BeginUpdate();
                    m_aLayers[layerIndex] = mapLayer;
                    this.B.wtemd = true;
                    this.B.EndUpdate();
                }
                else
                {
                    m_aLayers[layerIndex] = mapLayer;
                }
                this.SetCurrentValue(LayersProperty, m_aLayers);
                // As with insertion, an empty layer is still put in place and only reported as
                // SHPFileEmpty.
                if (mapLayer.m_aMapItems == null || mapLayer.m_aMapItems.Length < 1)
                {
                    return MapConverter.ConversionResult.SHPFileEmpty;
                }
                return MapConverter.ConversionResult.OK;
            }
            if (memoryStream != null)
            {
                memoryStream.Close();
            }
            return MapConverter.ConversionResult.SHPFileEmpty;
        }

        private void ReadMapFile(Stream stream, bool loadLayers)
        {
            // File layout: an Int32 version, the header, an Int32 uncompressed length, then the
            // deflated layer block.
            BinaryReader mapFileReader = new BinaryReader(stream);
            int version = mapFileReader.ReadInt32();
            // m_aLayers is set to null first, so every early return leaves no layers; LoadMap
            // relies on that to tell success from refusal.
            m_aLayers = null;
            if (1 < version)
            {
                this.SetCurrentValue(LayersProperty, m_aLayers);
                mapFileReader.Close();
                return;
            }
            m_mapHeader.A(mapFileReader);
            this.SetCurrentValue(DescriptionProperty, m_mapHeader.m_strDescription);
            // A header-only read stops after publishing Description and does not republish Layers.
            if (!loadLayers)
            {
                mapFileReader.Close();
                return;
            }
            // The stored Int32 is the uncompressed size. The compressed buffer is sized to the
            // whole file length, which exceeds the remaining bytes, and Read fills only what is
            // left.
            int uncompressedBytesLength = mapFileReader.ReadInt32();
            int fileStreamLength = (int)stream.Length;
            byte[] compressedBytes = new byte[fileStreamLength];
            mapFileReader.Read(compressedBytes, 0, fileStreamLength);
            mapFileReader.Close();
            MemoryStream memoryStream = new MemoryStream(compressedBytes);
            byte[] uncompressedBytes = new byte[uncompressedBytesLength];
            DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress, true);
            // Decompression fills at most the declared uncompressed length.
            deflateStream.Read(uncompressedBytes, 0, uncompressedBytesLength);
            memoryStream.Close();
            memoryStream = new MemoryStream(uncompressedBytes);
            m_aLayers = ReadLayers(memoryStream);
            this.SetCurrentValue(LayersProperty, m_aLayers);
        }

        private List<MapHeader> ReadMapNames()
        {
            // Returns null while the type is Off, when m_strPath is missing or holds no files, or
            // on any exception; otherwise a header for each file that IsMapFile accepts.
            if (m_mapType == MapType.Off)
            {
                return null;
            }
            try
            {
                if (!Directory.Exists(m_strPath))
                {
                    return null;
                }
                string[] files = Directory.GetFiles(m_strPath);
                if (files == null || files.Length < 1)
                {
                    return null;
                }
                List<MapHeader> mapNames = new List<MapHeader>();
                string strFileName;
                MapHeader mapHeader;
                BinaryReader reader;
                foreach (string strFile in files)
                {
                    // The name is the text after the last DK.B(6151); when that text is absent
                    // LastIndexOf gives -1, so the +1 starts at 0 and the whole string is kept.
                    strFileName = strFile.Substring(strFile.LastIndexOf(global::A.DK.B(6151)) + 1);
                    if (strFileName == null)
                    {
                        strFileName = strFile;
                    }
                    if (IsMapFile(m_strPath + global::A.DK.B(6151) + strFileName))
                    {
                        mapHeader = new MapHeader();
                        // Each header read skips the Int32 version, matching the map file layout.
                        // Description is set for every file read, so it ends holding the
                        // description of the last map file listed.
                        reader = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read));
                        if (reader != null)
                        {
                            reader.ReadInt32();
                            mapHeader.A(reader);
                            this.SetCurrentValue(DescriptionProperty, mapHeader.m_strDescription);
                            reader.Close();
                        }
                        // The display name is the file name up to the last DK.B(1753) text; the
                        // full path goes into the header's m_strFileName.
                        mapHeader.m_strName = strFileName.Substring(0, strFileName.LastIndexOf(global::A.DK.B(1753)));
                        mapHeader.m_strFileName = strFile;
                        mapNames.Add(mapHeader);
                    }
                }
                return mapNames;
            }
            catch (Exception)
            {
            }
            return null;
        }

        private MapLayer[] ReadLayers(Stream stream)
        {
            // Layout after decompression: four floats for minimum longitude, minimum latitude,
            // maximum longitude and maximum latitude, an Int32 layer count, then that many layers.
            // These bounds replace the map's bounds.
            if (stream == null)
            {
                return null;
            }
            MapLayer[] layers = null;
            BinaryReader reader = new BinaryReader(stream);
            if (reader != null)
            {
                m_dMinLongitude = reader.ReadSingle();
                m_dMinLatitude = reader.ReadSingle();
                m_dMaxLongitude = reader.ReadSingle();
                m_dMaxLatitude = reader.ReadSingle();
                int totalLayerAmount = reader.ReadInt32();
                layers = new MapLayer[totalLayerAmount];
                Dictionary<MapLayer.LayerType, float> minLineWidths = new Dictionary<MapLayer.LayerType, float>();
                for (int i = 0; i < totalLayerAmount; i++)
                {
                    // Item ids restart at 0 for each layer, and each layer's priority equals its
                    // position.
                    m_iMapItemId = 0;
                    layers[i] = ReadLayer(reader, minLineWidths);
                    layers[i].m_iPriority = i;
                }
                // Line widths are normalized only after all layers are read, because minLineWidths
                // must first hold the smallest width over every layer of the same type.
                for (int i = 0; i < totalLayerAmount; i++)
                {
                    MapLayer.LayerType layerType = layers[i].m_layerType;
                    if (layerType == MapLayer.LayerType.River || layerType == MapLayer.LayerType.Road)
                    {
                        NormalizeLineWidths(layers, minLineWidths, i, layerType);
                    }
                }
            }
            return layers;
        }

        private static void NormalizeLineWidths(MapLayer[] layers, Dictionary<MapLayer.LayerType, float> minLineWidths, int layerIndex, MapLayer.LayerType layerType)
        {
            // Divides every Line's width by the smallest width recorded for the layer type, so the
            // thinnest line of that type becomes 1. E.g. a smallest width of 0.5 gives multiplier
            // 2, and a width of 1.5 becomes 3. ReadLayer never records 0, so the division is
            // always defined.
            float minWidth;
            if (minLineWidths.TryGetValue(layerType, out minWidth))
            {
                float multiplier = 1f / minWidth;
                int itemCount = layers[layerIndex].m_aMapItems.Length;
                for (int i = 0; i < itemCount; i++)
                {
                    Line line = layers[layerIndex].m_aMapItems[i] as Line;
                    if (line != null)
                    {
                        line.m_lineStyle.m_fWidth *= multiplier;
                    }
                }
                return;
            }
            // With no recorded minimum the widths are multiplied by 1 and stay as read.
            float defaultMultiplier = 1f;
            int count = layers[layerIndex].m_aMapItems.Length;
            for (int i = 0; i < count; i++)
            {
                Line line = layers[layerIndex].m_aMapItems[i] as Line;
                if (line != null)
                {
                    line.m_lineStyle.m_fWidth *= defaultMultiplier;
                }
            }
        }

        private MapLayer ReadLayer(BinaryReader reader, Dictionary<MapLayer.LayerType, float> minLineWidths)
        {
            // Layer layout: a length-prefixed name string, an Int32 layer type, an Int32 shape
            // type, then an Int32 item count followed by the items, each read by calling DHD on a
            // new item with the reader.
            string strName = reader.ReadString();
            MapLayer.LayerType layerType = (MapLayer.LayerType)reader.ReadInt32();
            MapConverter.VD shapeType = (MapConverter.VD)reader.ReadInt32();
            // Starts at float.MaxValue so the first line width read always becomes the minimum.
            float minLineWidth = float.MaxValue;
            MapLayer mapLayer = null;
            switch (shapeType)
            {
                case MapConverter.VD.A:
                    {
                        // VD.A builds a point layer of City items.
                        PointLayer pointLayer = new PointLayer(this);
                        mapLayer = pointLayer;
                        int cityCount = reader.ReadInt32();
                        City[] cities = new City[cityCount];
                        for (int i = 0; i < cityCount; i++)
                        {
                            City city = new City(pointLayer, m_iMapItemId++);
                            city.DHD(reader);
                            cities[i] = city;
                        }
                        mapLayer.m_aMapItems = cities;
                        break;
                    }
                case MapConverter.VD.B:
                    {
                        // VD.B builds a line layer and tracks the smallest line width for
                        // normalization.
                        LineLayer lineLayer = new LineLayer(this);
                        mapLayer = lineLayer;
                        int lineCount = reader.ReadInt32();
                        Line[] lines = new Line[lineCount];
                        for (int i = 0; i < lineCount; i++)
                        {
                            Line line = new Line(lineLayer, layerType, m_iMapItemId++);
                            line.DHD(reader);
                            lines[i] = line;
                            if (line.m_lineStyle.m_fWidth < minLineWidth)
                            {
                                minLineWidth = line.m_lineStyle.m_fWidth;
                            }
                        }
                        mapLayer.m_aMapItems = lines;
                        break;
                    }
                case MapConverter.VD.C:
                    {
                        // VD.C builds a region layer.
                        RegionLayer regionLayer = new RegionLayer(this);
                        mapLayer = regionLayer;
                        int regionCount = reader.ReadInt32();
                        Region[] regions = new Region[regionCount];
                        for (int i = 0; i < regionCount; i++)
                        {
                            Region region = new Region(regionLayer, layerType, m_iMapItemId++);
                            region.DHD(reader);
                            regions[i] = region;
                        }
                        mapLayer.m_aMapItems = regions;
                        break;
                    }
            }
            // Name, type and items are written both to the layer's fields and to its dependency
            // properties.
            mapLayer.m_strName = strName;
            mapLayer.m_layerType = layerType;
            mapLayer.SetCurrentValue(MapLayer.ItemsProperty, mapLayer.m_aMapItems);
            mapLayer.SetCurrentValue(MapLayer.NameProperty, strName);
            mapLayer.SetCurrentValue(MapLayer.TypeProperty, layerType);
            if (layerType == MapLayer.LayerType.River || layerType == MapLayer.LayerType.Road)
            {
                // A zero minimum, or none at all because no line was read, is recorded as 1, which
                // keeps NormalizeLineWidths from dividing by zero.
                if (minLineWidth == 0f || minLineWidth == float.MaxValue)
                {
                    minLineWidth = 1f;
                }
                // The dictionary keeps the smallest minimum per layer type across layers; e.g.
                // river layers with minima 2 and 0.5 leave 0.5.
                if (minLineWidths.ContainsKey(layerType))
                {
                    float existingValue;
                    minLineWidths.TryGetValue(layerType, out existingValue);
                    if (minLineWidth < existingValue)
                    {
                        minLineWidths.Remove(layerType);
                        minLineWidths.Add(layerType, minLineWidth);
                    }
                }
                else
                {
                    minLineWidths.Add(layerType, minLineWidth);
                }
            }
            // River line layers get automatic line width adjustment turned on, in both the field
            // and the property.
            if (layerType == MapLayer.LayerType.River && mapLayer is LineLayer)
            {
                LineLayer riverLayer = mapLayer as LineLayer;
                riverLayer.m_bAutoAdjustLineWidth = true;
                riverLayer.SetCurrentValue(LineLayer.AutoAdjustLineWidthProperty, true);
            }
            return mapLayer;
        }

        private bool IsItemVisible(MapItem item)
        {
            // An item is visible unless its box lies wholly outside the view: MR below the minimum
            // longitude, HI below the minimum latitude, GI above the maximum longitude, or NR
            // above the maximum latitude. PR receives the result. QR is ORed on when the item
            // turns from hidden to visible and is not cleared here; any set QR also raises
            // m_bUpdateRequired.
            bool wasVisible = item.PR;
            item.PR = !(item.MR < m_dViewMinLongitude) && !(item.HI < m_dViewMinLatitude) && !(m_dViewMaxLongitude < item.GI) && !(m_dViewMaxLatitude < item.NR);
            item.QR |= item.PR && !wasVisible;
            m_bUpdateRequired |= item.QR;
            return item.PR;
        }

        internal bool IsCityVisible(City city)
        {
            // Inclusive point test against the view bounds, so a city lying exactly on an edge
            // counts as visible.
            if (m_dViewMinLongitude <= city.m_pointLocation.X && city.m_pointLocation.X <= m_dViewMaxLongitude && m_dViewMinLatitude <= city.m_pointLocation.Y && city.m_pointLocation.Y <= m_dViewMaxLatitude)
            {
                return true;
            }
            return false;
        }

        private bool IsMapFile(string fileName)
        {
            // The file must exist, and its last three characters must equal the DK.B(6154) text,
            // ignoring case.
            if (fileName == null || !File.Exists(fileName))
            {
                return false;
            }
            return fileName.Substring(fileName.Length - 3).Equals(global::A.DK.B(6154), StringComparison.InvariantCultureIgnoreCase);
        }

        internal void UpdatePanDelta(int x, bool updateX, int y, bool updateY)
        {
            // The first move after StartPan measures from the start point, and later moves measure
            // from the previous position. E.g. start (100, 50), then moves to (110, 55) and (115,
            // 55), give deltas (10, 5) and then (5, 0). An axis not flagged for update keeps its
            // old delta, but the last position is recorded for both axes.
            if (m_iPanMoveCount == 0)
            {
                if (updateX)
                {
                    m_iPanDeltaX = x - m_pointPanStart.X;
                }
                if (updateY)
                {
                    m_iPanDeltaY = y - m_pointPanStart.Y;
                }
            }
            else
            {
                if (updateX)
                {
                    m_iPanDeltaX = x - m_pointPanLast.X;
                }
                if (updateY)
                {
                    m_iPanDeltaY = y - m_pointPanLast.Y;
                }
            }
            m_pointPanLast.X = x;
            m_pointPanLast.Y = y;
            m_iPanMoveCount++;
        }

        internal void StartPan(PointInt point)
        {
            // Resetting the count makes the next UpdatePanDelta measure from this point.
            m_pointPanStart = point;
            m_iPanMoveCount = 0;
        }

        internal void ResetPanDelta()
        {
            // Zeroes both deltas and leaves the start and last points as they are.
            m_iPanDeltaX = 0;
            m_iPanDeltaY = 0;
        }

        ~Map()
        {
            // Finalization runs the full Dispose.
            Dispose();
        }

        public virtual void Dispose()
        {
            // Tile layers in the collection are released through WJD first; then the active list
            // is drained by calling WJD on its first entry until its count reaches zero.
            foreach (TileLayer tileLayer in m_listTileLayers)
            {
                tileLayer.WJD();
            }
            if (m_listActiveTileLayers != null)
            {
                while (0 < m_listActiveTileLayers.Count)
                {
                    m_listActiveTileLayers[0].WJD();
                }
            }
            // ReleaseMapTexture also marks every city through InvalidateCities and raises the
            // update flag.
            ReleaseMapTexture();
            // Each background is disposed before the list is emptied.
            if (m_listBackground != null && 0 < m_listBackground.Count)
            {
                foreach (MapBackground mapBackground in m_listBackground)
                {
                    mapBackground.Dispose();
                }
                m_listBackground.Clear();
            }
            // Layers, cities and label caches are released last.
            ClearLayers();
        }

        private void ClearLayers()
        {
            // Every item of every non-null layer is released, each item array is dropped, and the
            // layer array is set to null and republished. Cities and both label caches are emptied
            // afterwards. Each step skips a null field, so a second call finds nothing left to do.
            if (m_aLayers != null)
            {
                foreach (MapLayer mapLayer in m_aLayers)
                {
                    if (mapLayer != null && mapLayer.m_aMapItems != null)
                    {
                        foreach (MapItem mapItem in mapLayer.m_aMapItems)
                        {
                            ReleaseMapItem(mapItem);
                        }
                        mapLayer.m_aMapItems = null;
                    }
                }
                m_aLayers = null;
                this.SetCurrentValue(LayersProperty, m_aLayers);
            }
            if (m_aCities != null)
            {
                foreach (City city in m_aCities)
                {
                    city.m_dictValues.Clear();
                }
                m_aCities = null;
            }
            if (m_listLabelCacheFirst != null)
            {
                foreach (global::A.HH label in m_listLabelCacheFirst)
                {
                    label.K = null;
                    label.C = null;
                }
                m_listLabelCacheFirst.Clear();
            }
            if (m_listLabelCacheSecond != null)
            {
                foreach (global::A.HH label in m_listLabelCacheSecond)
                {
                    label.K = null;
                    label.C = null;
                }
                m_listLabelCacheSecond.Clear();
            }
        }

        internal static void ReleaseMapItem(MapItem mapItem)
        {
            // Drops the references an item holds, chosen by its runtime type. Regions dispose
            // their fill area and clear their collections, lines set their references to null, and
            // cities clear their value dictionary. Other item types are left as they are.
            if (mapItem is Region)
            {
                Region region = mapItem as Region;
                region.m_fillArea.Dispose();
                region.HLB = null;
                region.JLB = null;
                region.GLB = null;
                region.ELB = null;
                region.FLB = null;
                region.KLB.Clear();
                region.m_dictValues.Clear();
                region.A = null;
                return;
            }
            if (mapItem is Line)
            {
                Line line = mapItem as Line;
                line.RKB = null;
                line.SKB = null;
                line.TKB = null;
                line.UKB = null;
                line.A = null;
                return;
            }
            if (mapItem is City)
            {
                City city = mapItem as City;
                city.m_dictValues.Clear();
                city.A = null;
            }
        }

        internal void ReleaseMapTexture()
        {
            // A missing surface is skipped, but cities are still invalidated and the update flag
            // raised.
            if (m_mapTexture != null)
            {
                m_mapTexture.Dispose();
                m_mapTexture = null;
            }
            InvalidateCities();
            m_bUpdateRequired = true;
        }

        internal void InvalidateCities()
        {
            // Sets UIB on every city; a null array is skipped.
            if (m_aCities != null)
            {
                int count = m_aCities.Length;
                for (int i = 0; i < count; i++)
                {
                    m_aCities[i].UIB = true;
                }
            }
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // m_mapHeader is not serialized, so a fresh header is created; SetSubNodeOwners then
            // rebuilds ownership, missing options and the pending import list.
            m_mapHeader = new MapHeader();
            SetSubNodeOwners(this);
        }

        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            // Relays list changes with flag 0 and the sender as the source.
            ChildPropertyChanged(this, sender, 0u, "");
        }

        public override string ToString()
        {
            return "";
        }

        public void ClearTileCacheFolder()
        {
            // Clears the disk cache folder of each tile layer, taken from its
            // ULB.m_strTileDiskCacheFolder, skipping folders that do not exist.
            string strFolder;
            foreach (TileLayer tileLayer in m_listTileLayers)
            {
                strFolder = tileLayer.ULB.m_strTileDiskCacheFolder;
                if (Directory.Exists(strFolder))
                {
                    DeleteCacheDirectory(strFolder);
                }
            }
        }

        private void DeleteCacheDirectory(string directory)
        {
            // Deletes files matching the search patterns from DK.B(7045) and DK.B(7078) and
            // recurses into subfolders. It then deletes one more file named by the folder path
            // plus DK.B(7111), and removes the folder only if it is empty. Failed deletes are
            // ignored, a failed listing stops work on that folder, and files outside the patterns
            // keep the folder in place.
            if (!Directory.Exists(directory))
            {
                return;
            }
            string[] tileFiles = null;
            string[] tempFiles = null;
            try
            {
                tileFiles = Directory.GetFiles(directory, global::A.DK.B(7045));
                tempFiles = Directory.GetFiles(directory, global::A.DK.B(7078));
            }
            catch
            {
                return;
            }
            foreach (string file in tileFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }
            }
            foreach (string file in tempFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }
            }
            string[] subDirectories = null;
            try
            {
                subDirectories = Directory.GetDirectories(directory);
            }
            catch
            {
                return;
            }
            // Subfolders are handled depth first, so an emptied child folder is removed before its
            // parent is checked.
            foreach (string subDirectory in subDirectories)
            {
                DeleteCacheDirectory(subDirectory);
            }
            try
            {
                File.Delete(directory + global::A.DK.B(7111));
            }
            catch
            {
            }
            // Entries are counted after deletion; a folder with anything left in it stays.
            int fileCount = Directory.GetFiles(directory).Length;
            int directoryCount = Directory.GetDirectories(directory).Length;
            if (fileCount == 0 && directoryCount == 0)
            {
                try
                {
                    Directory.Delete(directory);
                }
                catch
                {
                }
            }
        }

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Adds flag 16384 for changes coming from a map layer, relayed by a map item, or
            // relayed by the background list or any of the six option objects; the map always
            // passes itself on as relayer.
            if (source is MapLayer || relayer is MapItem)
            {
                flags |= 16384u;
            }
            else if (relayer == m_listBackground || relayer == m_cityOptions || relayer == m_landOptions || relayer == m_lakeOptions || relayer == m_riverOptions || relayer == m_roadOptions || relayer == m_otherOptions)
            {
                flags |= 16384u;
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // When the owner changed, m_view and both axes are taken again from the view, and an
            // index past the end of its axis list falls back to 0.
            bool changed = base.SetSubNodeOwners(ownerNode);
            if (changed)
            {
                m_view = (object)this.A as ViewXYView;
                if (0 < m_view.m_listYAxes.Count)
                {
                    if (m_view.m_listYAxes.Count <= m_iYAxisIndex)
                    {
                        m_iYAxisIndex = 0;
                    }
                    m_axisY = m_view.m_listYAxes[m_iYAxisIndex];
                }
                if (0 < m_view.m_listXAxes.Count)
                {
                    if (m_view.m_listXAxes.Count <= m_iXAxisIndex)
                    {
                        m_iXAxisIndex = 0;
                    }
                    m_axisX = m_view.m_listXAxes[m_iXAxisIndex];
                }
            }
            // Option objects still null, e.g. after deserialization, are created with plain
            // defaults here, not the styled defaults of the Init*Options methods.
            if (m_cityOptions == null)
            {
                m_cityOptions = new CityOptions(this);
            }
            if (m_landOptions == null)
            {
                m_landOptions = new RegionOptions(this);
            }
            if (m_lakeOptions == null)
            {
                m_lakeOptions = new RegionOptions(this);
            }
            if (m_riverOptions == null)
            {
                m_riverOptions = new LineOptions(this);
            }
            if (m_roadOptions == null)
            {
                m_roadOptions = new LineOptions(this);
            }
            if (m_otherOptions == null)
            {
                m_otherOptions = new RegionOptions(this);
            }
            // changed collects whether the owner of any option object, background or tile layer
            // changed.
            changed |= m_cityOptions.SetSubNodeOwners(this);
            changed |= m_landOptions.SetSubNodeOwners(this);
            changed |= m_lakeOptions.SetSubNodeOwners(this);
            changed |= m_riverOptions.SetSubNodeOwners(this);
            changed |= m_roadOptions.SetSubNodeOwners(this);
            changed |= m_otherOptions.SetSubNodeOwners(this);
            if (m_listBackground != null)
            {
                foreach (MapBackground mapBackground in m_listBackground)
                {
                    changed |= mapBackground.SetSubNodeOwners(this);
                }
            }
            // A deserialized map gets its pending import list here; imports queued before this
            // point are processed once an owner is set.
            if (m_listPendingImports == null)
            {
                m_listPendingImports = new List<LayerImport>();
            }
            else if (0 < m_listPendingImports.Count)
            {
                ProcessPendingImports();
            }
            // Layers are re-owned, but their results do not feed into changed.
            if (m_aLayers != null)
            {
                int layerCount = m_aLayers.Length;
                for (int i = 0; i < layerCount; i++)
                {
                    // ClearLayer can leave null entries in the array; they are skipped.
                    if (m_aLayers[i] != null)
                        m_aLayers[i].SetSubNodeOwners(this);
                }
            }
            if (m_listTileLayers != null)
            {
                foreach (TileLayer tileLayer in m_listTileLayers)
                {
                    changed |= tileLayer.SetSubNodeOwners(this);
                }
            }
            // Any ownership change raises the update flag.
            m_bUpdateRequired |= changed;
            return changed;
        }

        internal static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // There is no equality check here; WPF calls a property changed callback only when the
            // effective value differs.
            Map map = (Map)d;
            map.SetMapType((MapType)e.NewValue);
        }

        internal static void OptimizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stores the new mode and relays flag 16384 only when it differs from the field.
            Map map = (Map)d;
            RenderingOptimization renderingOptimization = (RenderingOptimization)e.NewValue;
            if (map.m_drawOptimization == renderingOptimization)
            {
                return;
            }
            map.m_drawOptimization = renderingOptimization;
            map.MapPropertyHandler(16384u);
        }

        /// <summary>
        /// Names is written by Init and RefreshMapList through SetCurrentValue; nothing reacts to a
        /// change here.
        /// </summary>
        internal static void NamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        internal static void BackgroundsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting the same non-null collection only re-owns it. A different collection is
            // adopted and each background re-owned; null is replaced in the field by an empty
            // collection owned by the map, while the property keeps null.
            Map map = (Map)d;
            MapBackgroundObservableCollection backgrounds = (MapBackgroundObservableCollection)e.NewValue;
            if (map.m_listBackground == backgrounds && backgrounds != null)
            {
                map.m_listBackground.SetSubNodeOwners(map);
                return;
            }
            map.m_listBackground = backgrounds;
            if (map.m_listBackground != null)
            {
                map.m_listBackground.SetSubNodeOwners(map);
                foreach (MapBackground mapBackground in map.m_listBackground)
                {
                    mapBackground.SetSubNodeOwners(map);
                }
            }
            else
            {
                map.m_listBackground = new MapBackgroundObservableCollection(map);
            }
            map.MapPropertyHandler(16384u);
        }

        internal static void TileLayersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same handling as BackgroundsChanged for tile layers, relaying flag 0 instead of
            // 16384.
            Map map = (Map)d;
            TileLayerObservableCollection tileLayers = (TileLayerObservableCollection)e.NewValue;
            if (map.m_listTileLayers == tileLayers && tileLayers != null)
            {
                map.m_listTileLayers.SetSubNodeOwners(map);
                return;
            }
            map.m_listTileLayers = tileLayers;
            if (map.m_listTileLayers != null)
            {
                map.m_listTileLayers.SetSubNodeOwners(map);
                foreach (TileLayer tileLayer in map.m_listTileLayers)
                {
                    tileLayer.SetSubNodeOwners(map);
                }
            }
            else
            {
                map.m_listTileLayers = new TileLayerObservableCollection(map);
            }
            map.MapPropertyHandler(0u);
        }

        internal static void TileCacheFolderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stores the new folder and relays flag 0; a value equal to the field does nothing.
            Map map = (Map)d;
            string value = (string)e.NewValue;
            if (map.m_strTileDiskCacheFolder == value)
            {
                return;
            }
            map.m_strTileDiskCacheFolder = value;
            map.MapPropertyHandler(0u);
        }

        internal static void PathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Trailing backslashes are stripped before storing, so a value ending in two
            // backslashes loses both. The property keeps the value as given, and the map list is
            // reread from the trimmed path.
            Map map = (Map)d;
            string strPath = (string)e.NewValue;
            if (map.m_strPath == strPath)
            {
                return;
            }
            map.m_strPath = strPath;
            while (map.m_strPath != null && (0 < map.m_strPath.Length && map.m_strPath[map.m_strPath.Length - 1] == '\\'))
            {
                map.m_strPath = map.m_strPath.Substring(0, map.m_strPath.Length - 1);
            }
            map.m_bUpdateRequired = true;
            map.RefreshMapList();
            map.MapPropertyHandler(1024u);
        }

        internal static void FileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            string strFileName = (string)e.NewValue;
            // The comparison is against the stored bare name. SetFileName strips the new value and
            // may load it; flag 1024 is then relayed, and MapChanged reports the old and the
            // stripped new name.
            if (map.m_strFileName == strFileName)
            {
                return;
            }
            string strOldFileName = map.m_strFileName;
            map.SetFileName(strFileName);
            map.MapPropertyHandler(1024u);
            map.m_view = (object)map.A as ViewXYView;
            if (map.MapChanged != null && map.B != null)
            {
                LightningChart chart = map.B;
                MapChangedHandler handler = map.MapChanged;
                object[] args = new object[1];
                args[0] = new MapChangedEventArgs(strOldFileName, map.m_strFileName);
                chart.YXC(handler, args);
            }
        }

        internal static void CityOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each options callback ignores the current object, otherwise passes the value to the
            // matching Set*Options method, which replaces null with defaults, and relays flag
            // 16384.
            Map map = (Map)d;
            CityOptions cityOptions = (CityOptions)e.NewValue;
            if (map.m_cityOptions == cityOptions)
            {
                return;
            }
            map.SetCityOptions(cityOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void LandOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Same handling for land options.
            RegionOptions regionOptions = (RegionOptions)e.NewValue;
            if (map.m_landOptions == regionOptions)
            {
                return;
            }
            map.SetLandOptions(regionOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void LakeOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Same handling for lake options.
            RegionOptions regionOptions = (RegionOptions)e.NewValue;
            if (map.m_lakeOptions == regionOptions)
            {
                return;
            }
            map.SetLakeOptions(regionOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void RiverOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Same handling for river options.
            LineOptions lineOptions = (LineOptions)e.NewValue;
            if (map.m_riverOptions == lineOptions)
            {
                return;
            }
            map.SetRiverOptions(lineOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void RoadOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Same handling for road options.
            LineOptions lineOptions = (LineOptions)e.NewValue;
            if (map.m_roadOptions == lineOptions)
            {
                return;
            }
            map.SetRoadOptions(lineOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void OtherOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Same handling for options of other map types.
            RegionOptions regionOptions = (RegionOptions)e.NewValue;
            if (map.m_otherOptions == regionOptions)
            {
                return;
            }
            map.SetOtherOptions(regionOptions);
            map.MapPropertyHandler(16384u);
        }

        internal static void MouseHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Stores the highlight mode and relays flag 0 when it changes.
            MouseOverHighlight mouseOverHighlight = (MouseOverHighlight)e.NewValue;
            if (map.m_mouseOverHighLight == mouseOverHighlight)
            {
                return;
            }
            map.m_mouseOverHighLight = mouseOverHighlight;
            map.MapPropertyHandler(0u);
        }

        internal static void MouseInteractionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Turning interaction off also forgets the item currently under the mouse.
            Map map = (Map)d;
            bool enabled = (bool)e.NewValue;
            if (map.m_bMouseInteraction == enabled)
            {
                return;
            }
            map.m_bMouseInteraction = enabled;
            if (!map.m_bMouseInteraction)
            {
                map.m_mouseOverMapItem = null;
            }
            map.MapPropertyHandler(0u);
        }

        internal static void SimpleHighlightColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // The WPF color is converted with ConversionRoutines.B before being compared with the
            // stored System.Drawing color.
            System.Drawing.Color simpleHighlightColor = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (map.m_colorSimpleHighlight == simpleHighlightColor)
            {
                return;
            }
            map.m_colorSimpleHighlight = simpleHighlightColor;
            map.MapPropertyHandler(0u);
        }

        internal static void OverlapLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Map map = (Map)d;
            // Stores the label overlap setting and relays flag 16384 when it changes.
            bool overlapLabels = (bool)e.NewValue;
            if (map.m_bOverlapLabels == overlapLabels)
            {
                return;
            }
            map.m_bOverlapLabels = overlapLabels;
            map.MapPropertyHandler(16384u);
        }

        /// <summary>
        /// Description is written by the header readers; nothing reacts to it here.
        /// </summary>
        internal static void DescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        internal static void YAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Hands the new index to SetYAxisIndex, which may fall back to 0, then relays flag
            // 16384.
            Map map = (Map)d;
            int index = (int)e.NewValue;
            if (map.m_iYAxisIndex == index)
            {
                return;
            }
            map.SetYAxisIndex(index);
            map.MapPropertyHandler(16384u);
        }

        internal static void XAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Hands the new index to SetXAxisIndex, which may fall back to 0, then relays flag
            // 16384.
            Map map = (Map)d;
            int index = (int)e.NewValue;
            if (map.m_iXAxisIndex == index)
            {
                return;
            }
            map.SetXAxisIndex(index);
            map.MapPropertyHandler(16384u);
        }

        internal static void RenderIntensitySeriesBeforeLayerIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Receives the coerced value, so the index lies between -1 and the last layer index
            // when a layer array exists.
            Map map = (Map)d;
            int index = (int)e.NewValue;
            if (map.m_iRenderIntensitySeriesBeforeLayerIndex == index)
            {
                return;
            }
            map.m_iRenderIntensitySeriesBeforeLayerIndex = index;
            map.m_bUpdateRequired = true;
            map.MapPropertyHandler(16384u);
        }

        /// <summary>
        /// Nothing reacts to a change of this read-only property.
        /// </summary>
        internal static void MouseOverMapItemLayerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Layers mirrors m_aLayers through SetCurrentValue; nothing reacts to it here.
        /// </summary>
        internal static void LayersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        internal static object CoerceRenderIntensitySeriesBeforeLayerIndex(DependencyObject d, object value)
        {
            // Values below -1 become -1, and with a layer array, values past its end become the
            // last index. E.g. with 3 layers, 7 becomes 2 and -4 becomes -1. With no layer array,
            // any value of -1 or more passes, and with an empty array, 0 becomes -1.
            Map map = (Map)d;
            int index = (int)value;
            if (index < -1)
            {
                index = -1;
            }
            else if (map.m_aLayers != null && map.m_aLayers.Length <= index)
            {
                index = map.m_aLayers.Length - 1;
            }
            return index;
        }

        internal void MapPropertyHandler(uint flags)
        {
            // Without a chart from EQB nothing is relayed. Otherwise ACB is raised under a lock on
            // CBB around the ChildPropertyChanged call and lowered afterwards. InvalidateVisual
            // runs only when ACB is back at zero, so a call nested inside another's relay leaves
            // the invalidation to the outer call.
            LightningChart chart = ChartNode.EQB(this);
            if (chart != null)
            {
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

        /// <summary> Gets or sets map type. This is a dependency property. </summary>
        [Description("Gets or sets map type. This is a dependency property.")]
        [DefaultValue(MapType.Off)]
        public MapType Type
        {
            // Setting Type runs TypeChanged, which resets the bounds and loads the map named after
            // the type.
            get { return (MapType)this.GetValue(TypeProperty); }
            set { this.SetValue(TypeProperty, value); }
        }

        /// <summary> Gets or sets rendering optimization. This is a dependency property. </summary>
        [Description("Gets or sets rendering optimization. This is a dependency property.")]
        public RenderingOptimization Optimization
        {
            get { return (RenderingOptimization)this.GetValue(OptimizationProperty); }
            set { this.SetValue(OptimizationProperty, value); }
        }

        /// <summary> Get internal area name list. This is a dependency property. </summary>
        [Description("Get internal area name list. This is a dependency property.")]
        public List<MapHeader> Names
        {
            // Read-only; filled from ReadMapNames by Init and RefreshMapList.
            get { return (List<MapHeader>)this.GetValue(NamesProperty); }
        }

        /// <summary> Gets or sets map backgrounds. This is a dependency property. </summary>
        [Description("Gets or sets map backgrounds. This is a dependency property.")]
        public MapBackgroundObservableCollection Backgrounds
        {
            get { return (MapBackgroundObservableCollection)this.GetValue(BackgroundsProperty); }
            set { this.SetValue(BackgroundsProperty, value); }
        }

        /// <summary> Gets or sets map tile layers. This is a dependency property. </summary>
        [Description("Gets or sets map tile layers. This is a dependency property.")]
        public TileLayerObservableCollection TileLayers
        {
            get { return (TileLayerObservableCollection)this.GetValue(TileLayersProperty); }
            set { this.SetValue(TileLayersProperty, value); }
        }

        /// <summary> Gets or sets tile cache folder. This is a dependency property. </summary>
        [Description("Gets or sets tile cache folder. This is a dependency property.")]
        public string TileCacheFolder
        {
            get { return (string)this.GetValue(TileCacheFolderProperty); }
            set { this.SetValue(TileCacheFolderProperty, value); }
        }

        /// <summary> Gets or sets map folder. This is a dependency property. </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("Gets or sets map folder. This is a dependency property.")]
        public string Path
        {
            // Setting Path trims trailing backslashes internally and rereads the map list.
            get { return (string)this.GetValue(PathProperty); }
            set { this.SetValue(PathProperty, value); }
        }

        /// <summary> Gets or sets map file name. Use with Path value to indicate map file. This is a dependency property. </summary>
        [Description("Gets or sets map file name. Use with Path value to indicate map file. This is a dependency property.")]
        [RefreshProperties(RefreshProperties.All)]
        public string FileName
        {
            // Only the bare name is kept internally; the folder and extension of the given value
            // are dropped.
            get { return (string)this.GetValue(FileNameProperty); }
            set { this.SetValue(FileNameProperty, value); }
        }

        /// <summary> Gets or sets city draw options. This is a dependency property. </summary>
        [Description("Gets or sets city draw options. This is a dependency property.")]
        public CityOptions CityOptions
        {
            get { return (CityOptions)this.GetValue(CityOptionsProperty); }
            set { this.SetValue(CityOptionsProperty, value); }
        }

        /// <summary> Gets or sets land draw options. This is a dependency property. </summary>
        [Description("Gets or sets land draw options. This is a dependency property.")]
        public RegionOptions LandOptions
        {
            get { return (RegionOptions)this.GetValue(LandOptionsProperty); }
            set { this.SetValue(LandOptionsProperty, value); }
        }

        /// <summary> Gets or sets lake draw options. This is a dependency property. </summary>
        [Description("Gets or sets lake draw options. This is a dependency property.")]
        public RegionOptions LakeOptions
        {
            get { return (RegionOptions)this.GetValue(LakeOptionsProperty); }
            set { this.SetValue(LakeOptionsProperty, value); }
        }

        /// <summary> Gets or sets river options. This is a dependency property. </summary>
        [Description("Gets or sets river options. This is a dependency property.")]
        public LineOptions RiverOptions
        {
            get { return (LineOptions)this.GetValue(RiverOptionsProperty); }
            set { this.SetValue(RiverOptionsProperty, value); }
        }

        /// <summary> Gets or sets road options. This is a dependency property. </summary>
        [Description("Gets or sets road options. This is a dependency property.")]
        public LineOptions RoadOptions
        {
            get { return (LineOptions)this.GetValue(RoadOptionsProperty); }
            set { this.SetValue(RoadOptionsProperty, value); }
        }

        /// <summary> Gets or sets other map type draw options. This is a dependency property. </summary>
        [Description("Gets or sets other map type draw options. This is a dependency property.")]
        public RegionOptions OtherOptions
        {
            get { return (RegionOptions)this.GetValue(OtherOptionsProperty); }
            set { this.SetValue(OtherOptionsProperty, value); }
        }

        /// <summary> Gets or sets if highlight map item when mouse over. This is a dependency property. </summary>
        [Description("Gets or sets if highlight map item when mouse over. This is a dependency property.")]
        [DefaultValue(MouseOverHighlight.Simple)]
        public MouseOverHighlight MouseHighlight
        {
            get { return (MouseOverHighlight)this.GetValue(MouseHighlightProperty); }
            set { this.SetValue(MouseHighlightProperty, value); }
        }

        /// <summary> Gets or sets if mouse interaction is enabled. This is a dependency property. </summary>
        [DefaultValue(true)]
        [Description("Gets or sets if mouse interaction is enabled. This is a dependency property.")]
        public bool MouseInteraction
        {
            get { return (bool)this.GetValue(MouseInteractionProperty); }
            set { this.SetValue(MouseInteractionProperty, value); }
        }

        /// <summary> Gets or sets simple highlight map item color when mouse over. This is a dependency property. </summary>
        [Description("Gets or sets simple highlight map item color when mouse over. This is a dependency property.")]
        public System.Windows.Media.Color SimpleHighlightColor
        {
            get { return (System.Windows.Media.Color)this.GetValue(SimpleHighlightColorProperty); }
            set { this.SetValue(SimpleHighlightColorProperty, value); }
        }

        /// <summary> Gets or sets if show all labels, even if they overlap each other. This is a dependency property. </summary>
        [DefaultValue(false)]
        [Description("Gets or sets if show all labels, even if they overlap each other. This is a dependency property.")]
        public bool OverlapLabels
        {
            get { return (bool)this.GetValue(OverlapLabelsProperty); }
            set { this.SetValue(OverlapLabelsProperty, value); }
        }

        /// <summary> Gets map description. This is a dependency property. </summary>
        [Description("Gets map description. This is a dependency property.")]
        public string Description
        {
            // Read-only; holds the description from the header read most recently.
            get { return (string)this.GetValue(DescriptionProperty); }
        }

        /// <summary> Gets or sets index of Y axis related to map. This is a dependency property. </summary>
        [Description("Gets or sets index of Y axis related to map. This is a dependency property.")]
        [DefaultValue(0)]
        public int YAxisIndex
        {
            get { return (int)this.GetValue(YAxisIndexProperty); }
            set { this.SetValue(YAxisIndexProperty, value); }
        }

        /// <summary> Gets or sets index of X axis related to map. This is a dependency property. </summary>
        [DefaultValue(0)]
        [Description("Gets or sets index of X axis related to map. This is a dependency property.")]
        public int XAxisIndex
        {
            get { return (int)this.GetValue(XAxisIndexProperty); }
            set { this.SetValue(XAxisIndexProperty, value); }
        }

        /// <summary> Gets or sets layer index before intensity series will be drawn. Use -1 to draw intensity series after all map layers. This is a dependency property. </summary>
        [DefaultValue(-1)]
        [Description("Gets or sets layer index before intensity series will be drawn. Use -1 to draw intensity series after all map layers. This is a dependency property.")]
        public int RenderIntensitySeriesBeforeLayerIndex
        {
            // Values are coerced into the range from -1 to the last layer index.
            get { return (int)this.GetValue(RenderIntensitySeriesBeforeLayerIndexProperty); }
            set { this.SetValue(RenderIntensitySeriesBeforeLayerIndexProperty, value); }
        }

        /// <summary> Gets layer index of item on which mouse is. This is a dependency property. </summary>
        [Description("Gets layer index of item on which mouse is. This is a dependency property.")]
        [DefaultValue(-1)]
        public int MouseOverMapItemLayer
        {
            // Read-only, with a registered default of -1.
            get { return (int)this.GetValue(MouseOverMapItemLayerProperty); }
        }

        /// <summary> Get map layers. This is a dependency property. </summary>
        [Description("Get map layers. This is a dependency property.")]
        [NotifyParentProperty(true)]
        public MapLayer[] Layers
        {
            // Read-only mirror of m_aLayers, republished after loads, imports and clears.
            get { return (MapLayer[])this.GetValue(LayersProperty); }
        }

        /// <summary> Freezable (and thus dependency properties) require this override to be defined. </summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning starts from a new Map built by the parameterless constructor,
            // which runs Init.
            return new Map();
        }

        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            // Copies state held outside properties. Arrays and objects are copied by reference, so
            // the clone shares its layer array, header, names and axes with the source. The clone
            // disposes its own surface, if any, and does not take the source's surface.
            base.ClonePrivates(sourceFreezable);
            Map source = sourceFreezable as Map;
            m_view = source.m_view;
            m_listMapNames = source.m_listMapNames;
            m_aLabelPoints = source.m_aLabelPoints;
            m_aLayers = source.m_aLayers;
            m_iMapItemId = source.m_iMapItemId;
            m_mapHeader = source.m_mapHeader;
            m_pointPanStart = source.m_pointPanStart;
            m_pointPanLast = source.m_pointPanLast;
            if (m_mapTexture != null)
            {
                m_mapTexture.Dispose();
                m_mapTexture = null;
            }
            m_axisX = source.m_axisX;
            m_axisY = source.m_axisY;
        }

        /// <summary>Draw style.</summary>
        [Description("Draw style.")]
        public enum DrawStyle : int
        {
            /// <summary> Draw style off: Item is not drawn. </summary>
            Off = 0,
            /// <summary> Draw style options: Settings from Map dependency properties are used for drawing. </summary>
            Options = 1,
            /// <summary> Draw style individual: Individual settings are used for every item. </summary>
            Individual = 2,
        }

        /// <summary>
        /// Add inserts the layer at the index; Replace overwrites the entry there.
        /// </summary>
        private enum LayerImportMode : int
        {
            Add = 0,
            Replace = 1,
        }

        /// <summary>
        /// One queued import: the shapefile, an optional config file, whether that config is
        /// temporary and deleted after use, the target index and the mode.
        /// </summary>
        private struct LayerImport
        {
            public string ShpFileName;
            public string ConfigFileName;
            public bool IsTempConfigFile;
            public int LayerIndex;
            public LayerImportMode Mode;
        }

        /// <summary>Event for map file load error.</summary>
        public delegate void LoadErrorHandler(LoadErrorEventArgs args);

        /// <summary>
        /// Same signature as CoerceValueCallback; the RenderIntensitySeriesBeforeLayerIndex
        /// registration wraps its Invoke method in one.
        /// </summary>
        internal delegate object CoerceHandler(DependencyObject d, object e);

        /// <summary>Event for map change.</summary>
        public delegate void MapChangedHandler(MapChangedEventArgs args);

        /// <summary>Map type.</summary>
        [Description("Map type.")]
        public enum MapType : int
        {
            /// <summary> Map type unknown. </summary>
            Off = 0,
            /// <summary> Australia map medium detail. </summary>
            AustraliaMid = 1,
            /// <summary> Canada, USA, and its states map medium detail. </summary>
            CanadaUSAStatesMid = 2,
            /// <summary> Europe map low detail. </summary>
            EuropeLow = 3,
            /// <summary> Europe map medium detail. </summary>
            EuropeMid = 4,
            /// <summary> Europe map high detail. </summary>
            EuropeHigh = 5,
            /// <summary> Custom map. </summary>
            Other = 6,
            /// <summary> USA lakes and rivers map medium detail. </summary>
            USALakesRiversMid = 7,
            /// <summary> USA lakes and rivers map high detail. </summary>
            USALakesRiversHigh = 8,
            /// <summary> USA states lakes and rivers map medium detail. </summary>
            USAStatesLakesRiversMid = 9,
            /// <summary> USA states lakes and rivers map high detail. </summary>
            USAStatesLakesRiversHigh = 10,
            /// <summary> USA states lakes, rivers and roads map medium detail. </summary>
            USAStatesLakesRiversRoadsMid = 11,
            /// <summary> World map low detail. </summary>
            WorldLow = 12,
            /// <summary> World map medium detail. </summary>
            WorldMid = 13,
            /// <summary> World map high detail. </summary>
            WorldHigh = 14,
            /// <summary> World lakes and rivers map low detail. </summary>
            WorldLakesRiversLow = 15,
            /// <summary> World lakes and rivers map medium detail. </summary>
            WorldLakesRiversMid = 16,
            /// <summary> North America map low detail. </summary>
            NorthAmericaLow = 17,
            /// <summary> North America map medium detail. </summary>
            NorthAmericaMid = 18,
            /// <summary> North America map high detail. </summary>
            NorthAmericaHigh = 19,
        }

        /// <summary>Event for mouse click on a map item.</summary>
        [Description("Event for mouse click on a map item.")]
        public delegate void MouseDownOnMapItemHandler(MouseDownOnMapItemEventArgs args);

        /// <summary>Event for mouse off a map item.</summary>
        [Description("Event for mouse over off from a map item.")]
        public delegate void MouseOverOffMapItemHandler(MouseOverMapItemEventArgs args);

        /// <summary>Event for mouse on a map item.</summary>
        [Description("Event for mouse over on a map item.")]
        public delegate void MouseOverOnMapItemHandler(MouseOverMapItemEventArgs args);

        /// <summary>Rendering optimization.</summary>
        [Description("Rendering optimization.")]
        public enum RenderingOptimization : int
        {
            /// <summary> No optimization: Original layer by layer size rendering. </summary>
            None = 0,
            /// <summary> Combine layers which have same color and line style. </summary>
            CombinedLayers = 1,
        }
    }
}
