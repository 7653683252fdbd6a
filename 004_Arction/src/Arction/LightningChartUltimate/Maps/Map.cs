/*
 * Loads vector map data into layers of regions, lines and cities for an XY chart view, binds the
 * map to one X axis (longitude) and one Y axis (latitude), and tracks which items fall inside the
 * visible bounds. Setting Type or FileName resets the geographic extents and calls _loadMaps.
 * _loadMaps opens the file under Path, inflates its compressed body and parses it into m_layers
 * through _readGeoDataPackage and _readMapLayer. Shapefile imports are only checked and queued in
 * m_toBeLoaded; _processImportedFIles applies them after the next successful map load, or when
 * SetSubNodeOwners finds the queue non-empty. Changes go upward through ChildPropertyChanged with
 * RANGE, RESTYLE or VALUE flags, and user events are raised through the owning chart's
 * _invokeEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;

using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map container.
	/// </summary>
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("Map container.")]
	public class Map : ChartNode, IDisposable
	{
		/// <summary>
		/// Map type.
		/// </summary>
		[Description("Map type.")]
		public enum MapType
		{
			/// <summary>
			/// Not set.
			/// </summary>
			Off,
            /// <summary>
            /// Australia map.
            /// </summary>
            AustraliaMid,
            /// <summary>
            /// Canada-USA map.
            /// </summary>
            CanadaUSAStatesMid,
            /// <summary>
            /// Europe (low-resolution) map.
            /// </summary>
            EuropeLow,
            /// <summary>
            /// Europe (mid-resolution) map.
            /// </summary>
            EuropeMid,
            /// <summary>
            /// Europe (high-resolution) map.
            /// </summary>
            EuropeHigh,
            /// <summary>
            /// Other map.
            /// </summary>
            Other,
            /// <summary>
            /// USA (mid-resolution) map.
            /// </summary>
            USALakesRiversMid,
            /// <summary>
            /// USA (high-resolution) map.
            /// </summary>
            USALakesRiversHigh,
            /// <summary>
            /// USA (mid-resolution) map.
            /// </summary>
            USAStatesLakesRiversMid,
            /// <summary>
            /// USA (high-resolution) map.
            /// </summary>
            USAStatesLakesRiversHigh,
            /// <summary>
            /// USA (mid-resolution) map.
            /// </summary>
            USAStatesLakesRiversRoadsMid,
            /// <summary>
            /// World (low-resolution) map.
            /// </summary>
            WorldLow,
            /// <summary>
            /// World (mid-resolution) map.
            /// </summary>
            WorldMid,
            /// <summary>
            /// World (high-resolution) map.
            /// </summary>
            WorldHigh,
            /// <summary>
            /// World lakes and rivers (low-resolution) map.
            /// </summary>
            WorldLakesRiversLow,
            /// <summary>
            /// World lakes and rivers (mid-resolution) map.
            /// </summary>
            WorldLakesRiversMid,
            /// <summary>
            /// North America (low-resolution) map.
            /// </summary>
            NorthAmericaLow,
            /// <summary>
            /// North America (mid-resolution) map.
            /// </summary>
            NorthAmericaMid,
            /// <summary>
            /// North America (high-resolution) map.
            /// </summary>
            NorthAmericaHigh,
		}

		/// <summary>
		/// Draw style.
		/// </summary>
		[Description("Draw style.")]
		public enum DrawStyle
		{
			/// <summary>
			/// Not used.
			/// </summary>
			Off,
			/// <summary>
			/// Options will be used (name text, city size values will have effect).
			/// </summary>
			Options,
			/// <summary>
			/// Individual draw options.
			/// </summary>
			Individual
		};

		#region Pending imports
		/// <summary>
		/// Chooses how a queued import is applied: SHP inserts a new layer at the target index and
		/// shifts later layers up, while MAP overwrites the layer already at that index.
		/// </summary>
		private enum LoadSource { SHP, MAP }
		/// <summary>
		/// One queued shapefile import, recorded by ImportNewLayer or ImportReplaceLayer and
		/// consumed later by _processImportedFIles.
		/// </summary>
		private struct CCA
		{
			/// <summary>
			/// Shapefile given to the import method; the converter reads it again when the entry is
			/// applied.
			/// </summary>
			public string shpFilename;
			/// <summary>
			/// Either the converter's output file or the configuration file, depending on the
			/// import overload; when null, the apply step converts the shapefile directly instead.
			/// </summary>
			public string sourceFilename;
			/// <summary>
			/// When true, _processImportedFIles deletes sourceFilename once the entry has been
			/// applied; it is copied from the converter's shouldCloseFile.
			/// </summary>
			public bool shouldCloseFile;
			/// <summary>
			/// Target layer index, which also becomes the new layer's m_iPriority.
			/// </summary>
			public int iPriority;
			/// <summary>
			/// Selects insert (SHP) or replace (MAP) when the entry is applied.
			/// </summary>
			public LoadSource serie;
		}
		#endregion //Pending imports

		#region Fields
		/// <summary>
		/// Import queue, created in SetSubNodeOwners, filled by the Import methods and emptied by
		/// _processImportedFIles.
		/// </summary>
		[NonSerialized]
		private List<CCA> m_toBeLoaded;
		/// <summary>
		/// Header of the most recently read map file; Description reads its m_strDescription, and
		/// OnDeserialized recreates it because it is not serialized.
		/// </summary>
		[NonSerialized]
		internal MapHeader m_header;
		/// <summary>
		/// Direct3D surface that _cleanUpRLs disposes and sets to null.
		/// </summary>
		[NonSerialized]
		internal SharpDX.Direct3D9.Surface m_bm;
		[NonSerialized]
		internal ViewXY m_viewXY;
		/// <summary>
		/// Serialized map type; it is set through _map_type, or derived from the file name by
		/// _mapTypeselect.
		/// </summary>
		internal MapType m_mapType;
		/// <summary>
		/// Headers of the map files found under m_strPath, built by _createList; null while Type is
		/// Off, when the folder is missing or empty, or when the scan fails.
		/// </summary>
		[NonSerialized]
		internal List<MapHeader> m_listNames;
		/// <summary>
		/// Map folder, kept without trailing backslashes when set through Path; _loadMaps joins it
		/// with m_strFileName.
		/// </summary>
		internal string m_strPath;
		/// <summary>
		/// File name without folder or extension; for a built-in Type it equals the enum name.
		/// </summary>
		internal string m_strFileName;
		internal CityOptions m_cityOptions;
		internal RegionOptions m_landOptions;
		internal RegionOptions m_lakeOptions;
		internal LineOptions m_riverOptions;
		internal LineOptions m_roadOptions;
		internal RegionOptions m_otherOptions;
		internal bool m_bOverlapLabels;
		/// <summary>
		/// Index into the view's Y axes; out-of-range values fall back to 0 in _y_axisIndex and
		/// SetSubNodeOwners.
		/// </summary>
		internal int m_iYAxisIndex;
		internal int m_iXAxisIndex;
		[NonSerialized]
		internal MapLayer[] m_layers;
		[NonSerialized]
		internal bool m_bChanged;
		/// <summary>
		/// Set by Fit after it has changed the axis ranges.
		/// </summary>
		[NonSerialized]
		internal bool m_bRangeChanged;
		[NonSerialized]
		internal List<PointFloat>[] m_aPointLists;
		[NonSerialized]
		internal City[] m_cities;
		/// <summary>
		/// Item currently under the mouse for highlighting; switching MouseInteraction off clears
		/// it.
		/// </summary>
		[NonSerialized]
		internal MapItem m_mapItemHighLightedThroughMoveMe;
		[NonSerialized]
		internal MapLayer m_mapLayerHighLightedThroughMoveMe;
		[NonSerialized]
		internal bool m_bMouseOverActive;
		[NonSerialized]
		internal bool m_bMouseDownActive;
		/// <summary>
		/// Event ranges whose two callback references _releaseItems clears; m_fcaList is handled
		/// the same way.
		/// </summary>
		[NonSerialized]
		internal List<MAPEventRange> m_vcaList;
		[NonSerialized]
		internal List<MAPEventRange> m_fcaList;
		/// <summary>
		/// Full path of the last file loaded with withFull; _loadMaps does not reload it while the
		/// layers still exist.
		/// </summary>
		[NonSerialized]
		internal string m_lastMap;
		/// <summary>
		/// Full path whose last load attempt threw; _loadMaps does not retry it until a later load
		/// succeeds or a different path fails.
		/// </summary>
		[NonSerialized]
		internal string m_badPath;
		[NonSerialized]
		internal AxisY m_axisY;
		[NonSerialized]
		internal AxisX m_axisX;
		/// <summary>
		/// Running item id, reset to 0 before each layer is read, so ids restart in every layer.
		/// </summary>
		private int m_iMapItemId;
		[NonSerialized]
		internal int mapDragXD;
		[NonSerialized]
		internal int mapDragYD;
		[NonSerialized]
		private int m_cMoveMouse;
		/// <summary>
		/// Generated tile layers; Dispose drains this list by calling _cleanUp on its first entry
		/// until the list is empty.
		/// </summary>
		[NonSerialized]
		internal List<TileLayer> m_genTileLayers;
		internal RenderingOptimization m_drawOptimization = RenderingOptimization.CombinedLayers;
		/// <summary>
		/// Defaults to the system temporary folder.
		/// </summary>
		internal string m_strTileDiskCacheFolder = System.IO.Path.GetTempPath();
		internal MouseOverHighlight m_mouseOverHighLight = MouseOverHighlight.Simple;
		internal bool m_bMouseInteraction = true;
		internal Color m_colorSimpleHighlight = Color.FromArgb(100, Color.Lime);
		/// <summary>
		/// -1 draws intensity series after all map layers; the property setter clamps the value to
		/// the loaded layers.
		/// </summary>
		internal int m_iRenderIntensitySeriesBeforeLayerIndex = -1;
		internal int m_iMouseOverMapItemLayer = -1;
		[NonSerialized]
		internal double m_dSeenYMin = -180;
		[NonSerialized]
		internal double m_dSeenYMax = 180;
		[NonSerialized]
		internal double m_dSeenXMin = -90;
		[NonSerialized]
		internal double m_dSeenXMax = 90;
		[NonSerialized]
		internal double m_MinLongitude = -180;
		internal double m_dMaxLongitude = 180;
		internal double m_dMinLatitude = -90;
		[NonSerialized]
		internal double m_MaxLatitude = 90;
		[NonSerialized]
		private PointInt m_dragPosition = new PointInt(0, 0);
		/// <summary>
		/// Mouse position passed to the previous _setDragDistance call.
		/// </summary>
		[NonSerialized]
		private PointInt m_ptOldMousePosition = new PointInt();
		internal List<MapBackground> m_listBackground = new List<MapBackground>();
		internal List<TileLayer> m_listTileLayers = new List<TileLayer>();

		/// <summary>
		/// Default colours that the _init methods give to freshly created option objects.
		/// </summary>
		internal static Color s_LandColor = Color.White;
		internal static Color s_LandColorGradient = Color.Gray;
		internal static Color s_LandLineColor = Color.Black;
		internal static Color s_LakeColor = Color.FromArgb(255, 0, 128, 255);
		internal static Color s_LakeColorGradient = Color.FromArgb(255, 0, 128, 192);
		/// <summary>
		/// The river colour is the lake gradient colour at full alpha.
		/// </summary>
		internal static Color s_RiverColor = Color.FromArgb(255, s_LakeColorGradient);
		internal static Color s_RoadColor = Color.Black;
		internal static Color s_OtherColor = Color.FromArgb(255, 255, 255);
		internal static Color s_OtherColorGradient = Color.FromArgb(200, 200, 200);
		#endregion //Fields

		#region THE PUBLIC EVENTS
		/// <summary>
		/// Event for mouse on a map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Event for mouse on a map item.")]
		public event MouseOverOnMapItemHandler MouseOverOnMapItem;
		/// <summary>
		/// Event for mouse off a map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Event for mouse off a map item.")]
		public event MouseOverOffMapItemHandler MouseOverOffMapItem;
		/// <summary>
		/// Event for mouse click on a map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Event for mouse click on a map item.")]
		public event MouseDownOnMapItemHandler MouseDownOnMapItem;
		/// <summary>
		/// Event for map change.
		/// </summary>
		[field: NonSerialized]
		[Description("Event for map change.")]
		public event MapChangedHandler MapChanged;
		/// <summary>
		/// Event for map file load error.
		/// </summary>
		[field: NonSerialized]
		[Description("Event for map file load error.")]
		public event LoadErrorHandler LoadError;

		/// <summary>
		/// Map file load error handler.
		/// </summary>
		public delegate void LoadErrorHandler(LoadErrorEventArgs args);
		/// <summary>
		/// Map change handler.
		/// </summary>
		public delegate void MapChangedHandler(MapChangedEventArgs args);
		/// <summary>
		/// Event for mouse click on a map item.
		/// </summary>
		[Description("Event for mouse click on a map item.")]
		public delegate void MouseDownOnMapItemHandler(MouseDownOnMapItemEventArgs args);
		/// <summary>
		/// Event for mouse over off from a map item.
		/// </summary>
		[Description("Event for mouse over off from a map item.")]
		public delegate void MouseOverOffMapItemHandler(MouseOverMapItemEventArgs args);
		/// <summary>
		/// Event for mouse over on a map item.
		/// </summary>
		[Description("Event for mouse over on a map item.")]
		public delegate void MouseOverOnMapItemHandler(MouseOverMapItemEventArgs args);
		#endregion //THE PUBLIC EVENTS

		#region THE BODY

		/// <summary>
		/// Shared setup for both constructors: a fresh header, option objects with their default
		/// colours and fonts, the default map folder, the map list and an empty generated
		/// tile-layer list.
		/// </summary>
		private void _construct()
		{
			m_header = new MapHeader();

			_initBackgrounds();
			_initCityOptions();
			_initLandOptions();
			_initLakeOptions();
			_initRiverOptions();
			_initRoadOptions();
			_initOtherOptions();

			// Construct paths.
			string pComAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The default map folder lies under the common application data folder; the separator
            // and folder name come from Assembly.StrData.
            m_strPath = pComAppData + Assembly.StrData.w + Assembly.StrData.Map;
			// _createList returns null while Type is Off; RefreshMapList and the Path setter
			// rebuild the list later.
			m_listNames = _createList();
			m_genTileLayers = new List<TileLayer>();
		}

		private void _initBackgrounds()
		{
			m_listBackground = new List<MapBackground>();
		}
		private void _initCityOptions()
		{
			m_cityOptions = new CityOptions(this);
		}
		/// <summary>
		/// Land defaults: linear gradient fill from white to gray, bold 12-point names, and a
		/// 1.8-pixel anti-aliased black outline.
		/// </summary>
		private void _initLandOptions()
		{
			m_landOptions = new RegionOptions(this);
			m_landOptions.m_fill.m_enumGradientFillType = GradientFill.Linear;
			m_landOptions.m_fill.m_color = s_LandColor;
			m_landOptions.m_fill.m_colorGradient = s_LandColorGradient;

			m_landOptions.m_itemNameTextStyle.m_font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);

			m_landOptions.m_lineStyle.m_color = Color.Black;
			m_landOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			m_landOptions.m_lineStyle.m_fWidth = 1.8f;
		}
		/// <summary>
		/// Lake defaults: radial blue gradient fill, italic 10-point names, and an outline hidden
		/// by m_bShowLine although its colour is set to the lake gradient.
		/// </summary>
		private void _initLakeOptions()
		{
			m_lakeOptions = new RegionOptions(this);

			m_lakeOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
			m_lakeOptions.m_fill.m_color = s_LakeColor;
			m_lakeOptions.m_fill.m_colorGradient = s_LakeColorGradient;

			m_lakeOptions.m_itemNameTextStyle.m_font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Italic);

			m_lakeOptions.m_bShowLine = false;
			m_lakeOptions.m_lineStyle.m_color = s_LakeColorGradient;
		}

		/// <summary>
		/// River defaults: anti-aliased lines in the river colour and italic 9-point names.
		/// </summary>
		private void _initRiverOptions()
		{
			m_riverOptions = new LineOptions(this);

			m_riverOptions.m_lineStyle.m_color = s_RiverColor;
			m_riverOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;

			m_riverOptions.m_itemNameTextStyle.m_font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Italic);
		}

		/// <summary>
		/// Road defaults: anti-aliased black lines and italic 9-point names with a faint white
		/// shadow and a stronger white contrast colour.
		/// </summary>
		private void _initRoadOptions()
		{
			m_roadOptions = new LineOptions(this);

			m_roadOptions.m_lineStyle.m_color = s_RoadColor;
			m_roadOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;

			m_roadOptions.m_itemNameTextStyle.m_font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Italic);
			m_roadOptions.m_itemNameTextStyle.m_shadow.m_color = Color.FromArgb(60, 255, 255, 255);
			m_roadOptions.m_itemNameTextStyle.m_shadow.m_contrastColor = Color.FromArgb(200, 255, 255, 255);
		}
		/// <summary>
		/// Defaults for other region types: radial white-to-light-gray fill, light-gray outline and
		/// regular 8-point names.
		/// </summary>
		private void _initOtherOptions()
		{
			m_otherOptions = new RegionOptions(this);

			m_otherOptions.m_itemNameTextStyle.m_font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			m_otherOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
			m_otherOptions.m_fill.m_color = s_OtherColor;
			m_otherOptions.m_fill.m_colorGradient = s_OtherColorGradient;
			m_otherOptions.m_lineStyle.m_color = s_OtherColorGradient;
		}

		/// <summary>
		/// Construct Map.
		/// </summary>
		public Map()
		{
			// No owner is given, so the axes stay unset until SetSubNodeOwners resolves them from
			// the view.
			_construct();
		}

		/// <summary>
		/// Construct Map.
		/// </summary>
		/// <param name="owner">Map's owner.</param>
		/// <param name="axisX">X axis for map.</param>
		/// <param name="axisY">Y axis for map.</param>
		public Map(IChartNode owner, AxisX axisX, AxisY axisY) :
		base(owner)
		{
			// The axes are stored before _construct runs, so the mouse-scaling rule below can use
			// them.
			m_axisY = axisY;
			m_axisX = axisX;
			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null && m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
			{
				// Mouse scaling on each axis is allowed only when the view's aspect ratio is Off.
				m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
				m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
			}
			_construct();
		}

		/// <summary>
		/// Maps the current file name back to a MapType by exact, case-sensitive comparison with
		/// enum names; a name that matches none of the tests gives Other. Example: 'EuropeMid'
		/// gives EuropeMid, while 'europemid' gives Other.
		/// </summary>
		private MapType _mapTypeselect()
		{
			if (MapType.AustraliaMid.ToString() == m_strFileName)
				return MapType.AustraliaMid;

			if (MapType.CanadaUSAStatesMid.ToString() == m_strFileName)
				return MapType.CanadaUSAStatesMid;

			if (MapType.EuropeLow.ToString() == m_strFileName)
				return MapType.EuropeLow;

			if (MapType.EuropeMid.ToString() == m_strFileName)
				return MapType.EuropeMid;
			if (MapType.EuropeHigh.ToString() == m_strFileName)
				return MapType.EuropeHigh;

			if (MapType.NorthAmericaLow.ToString() == m_strFileName)
				return MapType.NorthAmericaLow;
			if (MapType.NorthAmericaMid.ToString() == m_strFileName)
				return MapType.NorthAmericaMid;
			if (MapType.NorthAmericaHigh.ToString() == m_strFileName)
				return MapType.NorthAmericaHigh;

			if (MapType.USALakesRiversMid.ToString() == m_strFileName)
				return MapType.USALakesRiversMid;
			if (MapType.USALakesRiversHigh.ToString() == m_strFileName)
				return MapType.USALakesRiversHigh;

			if (MapType.USAStatesLakesRiversMid.ToString() == m_strFileName)
				return MapType.USAStatesLakesRiversMid;
			if (MapType.USAStatesLakesRiversHigh.ToString() == m_strFileName)
				return MapType.USAStatesLakesRiversHigh;

			if (MapType.USAStatesLakesRiversRoadsMid.ToString() == m_strFileName)
				return MapType.USAStatesLakesRiversRoadsMid;

			if (MapType.WorldMid.ToString() == m_strFileName)
				return MapType.WorldMid;
			if (MapType.WorldHigh.ToString() == m_strFileName)
				return MapType.WorldHigh;

			if (MapType.WorldLakesRiversLow.ToString() == m_strFileName)
				return MapType.WorldLakesRiversLow;
			if (MapType.WorldLakesRiversMid.ToString() == m_strFileName)
				return MapType.WorldLakesRiversMid;

			return MapType.Other;
		}

		/// <summary>
		/// Applies a new Type. It resets the extents and visible bounds to the whole globe and
		/// takes the enum name as the file name. It loads the file when a view with zoom options
		/// and both axes exist and the type is not Off. It then sets m_bChanged, reports a RANGE
		/// change and raises MapChanged with the old and new file names.
		/// </summary>
		private void _map_type(MapType mapType)
		{
			string oldMap = m_strFileName;
			m_mapType = mapType;

			m_MaxLatitude = 90;
			m_dMinLatitude = -90;
			m_MinLongitude = -180;
			m_dMaxLongitude = 180;
			m_dSeenXMin = -90;
			m_dSeenXMax = 90;
			m_dSeenYMin = -180;
			m_dSeenYMax = 180;

			// The file name follows the type; for example, WorldMid loads the file built from
			// m_strPath and the name WorldMid.
			m_strFileName = m_mapType.ToString();

			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null && m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
			{
				m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
				m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;

				// Passing true releases the current items and reads the full layer data, not just
				// the header.
				_loadMaps(true);
			}
			m_bChanged = true;

			ChildPropertyChanged(this, this, PROPERTY_BITS.RANGE, "");

			// MapChanged is raised even when loading failed, because load errors are reported
			// separately through LoadError or a message box.
			if (MapChanged != null && m_LC != null)
			{
				LightningChartUltimate lc = (LightningChartUltimate)m_LC;
				lc._invokeEvent(MapChanged, new object[] { new MapChangedEventArgs(oldMap, m_strFileName) });
			}
		}

		/// <summary>
		/// Applies a new file name: it drops the folder and extension, derives the type through
		/// _mapTypeselect, resets the extents, and loads the file under the same conditions as
		/// _map_type. The RANGE notice and MapChanged are left to the FileName setter.
		/// </summary>
		private void _map_fileName(string filename)
		{
			// Example: a name such as dir/EuropeMid.xyz becomes EuropeMid.
			m_strFileName = System.IO.Path.GetFileNameWithoutExtension(filename);
			m_bChanged = true;

			m_mapType = _mapTypeselect();
			m_MaxLatitude = 90;
			m_dMinLatitude = -90;
			m_MinLongitude = -180;
			m_dMaxLongitude = 180;
			m_dSeenXMin = -90;
			m_dSeenXMax = 90;
			m_dSeenYMin = -180;
			m_dSeenYMax = 180;

			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null && m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
			{
				m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
				m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
				_loadMaps(true);
			}
		}

		/// <summary>
		/// Takes the caller's object and reparents it; null is replaced by fresh defaults, so
		/// m_cityOptions is never left null. The land, lake, river, road and other setups below
		/// follow the same pattern with their own _init method.
		/// </summary>
		private void _citySetup(CityOptions cityOps)
		{
			m_cityOptions = cityOps;
			if (m_cityOptions != null)
				m_cityOptions.SetSubNodeOwners(this);
			else
				_initCityOptions();
		}

		private void _landSetup(RegionOptions landOps)
		{
			m_landOptions = landOps;
			if (m_landOptions != null)
				m_landOptions.SetSubNodeOwners(this);
			else
				_initLandOptions();
		}

		private void _lakeSetup(RegionOptions lakeOps)
		{
			m_lakeOptions = lakeOps;
			if (m_lakeOptions != null)
				m_lakeOptions.SetSubNodeOwners(this);
			else
				_initLakeOptions();
		}

		private void _riverSetup(LineOptions riverOps)
		{
			m_riverOptions = riverOps;
			if (m_riverOptions != null)
				m_riverOptions.SetSubNodeOwners(this);
			else
				_initRiverOptions();
		}

		private void _roadSetup(LineOptions roadOps)
		{
			m_roadOptions = roadOps;
			if (m_roadOptions != null)
				m_roadOptions.SetSubNodeOwners(this);
			else
				_initRoadOptions();
		}

		private void _otherSetup(RegionOptions otherOps)
		{
			m_otherOptions = otherOps;
			if (m_otherOptions != null)
				m_otherOptions.SetSubNodeOwners(this);
			else
				_initOtherOptions();
		}

		/// <summary>
		/// Selects the Y axis by index within the current view; an index outside 0 to count-1 falls
		/// back to 0. Example: with two Y axes, 5 selects axis 0. With no view or no Y axes, index
		/// and axis are left unchanged but m_bChanged is still set.
		/// </summary>
		private void _y_axisIndex(int index)
		{
			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null && 0 < m_viewXY.m_listYAxes.Count)
			{
				if (0 <= index && index < m_viewXY.m_listYAxes.Count)
				{
					m_iYAxisIndex = index;
				}
				else
				{
					m_iYAxisIndex = 0;
				}
				m_axisY = m_viewXY.m_listYAxes[m_iYAxisIndex];
			}
			m_bChanged = true;
		}

		/// <summary>
		/// Same rule as _y_axisIndex, applied to the X axes.
		/// </summary>
		private void _x_axisIndex(int index)
		{
			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null && 0 < m_viewXY.m_listXAxes.Count)
			{
				if (0 <= index && index < m_viewXY.m_listXAxes.Count)
				{
					m_iXAxisIndex = index;
				}
				else
				{
					m_iXAxisIndex = 0;
				}
				m_axisX = m_viewXY.m_listXAxes[m_iXAxisIndex];
			}
			m_bChanged = true;
		}
		#endregion //THE BODY

		#region THE PROTECTED EVENT MANAGEMENT METHODS

		/// <summary>
		/// Event for mouse on an map item.
		/// </summary>
		/// <param name="mapItem">Map item mouse on.</param>
		/// <param name="itemIndex">Index of map item</param>
        internal void RaiseMouseOverOnMapItem(MapItem mapItem, int itemIndex)
		{
			// Refreshes the cached view; the event is raised only when it has subscribers and the
			// map belongs to a chart, and it goes through the chart's _invokeEvent.
			m_viewXY = this.m_view as ViewXY;
			if (MouseOverOnMapItem != null && m_LC != null)
			{
				LightningChartUltimate lc = (LightningChartUltimate)m_LC;
				lc._invokeEvent(MouseOverOnMapItem, new object[] { new MouseOverMapItemEventArgs(mapItem, itemIndex) });
			}
		}

		/// <summary>
		/// Event for mouse off a map item.
		/// </summary>
		/// <param name="mapItem">Map item mouse off.</param>
		/// <param name="itemIndex">Index of map item</param>
        internal void RaiseMouseOverOffMapItem(MapItem mapItem, int itemIndex)
		{
			// Same pattern as RaiseMouseOverOnMapItem, for the mouse leaving an item.
			m_viewXY = this.m_view as ViewXY;
			if (MouseOverOffMapItem != null && m_LC != null)
			{
				LightningChartUltimate lc = (LightningChartUltimate)m_LC;
				lc._invokeEvent(MouseOverOffMapItem, new object[] { new MouseOverMapItemEventArgs(mapItem, itemIndex) });
			}
		}

		/// <summary>
		/// Event for mouse click on an map item.
		/// </summary>
		/// <param name="mapItem">Map item click on.</param>
		/// <param name="itemIndex">Index of map item</param>
        internal void RaiseMouseDownOnMapItem(MapItem mapItem, int itemIndex)
		{
			// Same pattern, for a mouse press on an item.
			m_viewXY = this.m_view as ViewXY;
			if (MouseDownOnMapItem != null && m_LC != null)
			{
				LightningChartUltimate lc = (LightningChartUltimate)m_LC;
				lc._invokeEvent(MouseDownOnMapItem, new object[] { new MouseDownOnMapItemEventArgs(mapItem, itemIndex) });
			}
		}
		#endregion

		#region THE PUBLIC MAP MANIPULATION METHODS

		/// <summary>
		/// Fit map to given map item.
		/// </summary>
		/// <param name="mapItem">Map item which is fitted.</param>
		public void Fit(MapItem mapItem)
		{
			// A null item is ignored; otherwise the item's bounding box is fitted.
			if (mapItem == null)
				return;
			Fit(mapItem.m_dMinLongitude, mapItem.m_dMinLatitude, mapItem.m_dMaxLongitude, mapItem.m_dMaxLatitude);
		}
		/// <summary>
		/// Fit map to current map area.
		/// </summary>
		public void Fit()
		{
			// Delegates to the view's FitView and does nothing when the map is not in an XY view.
			m_viewXY = this.m_view as ViewXY;
			if (m_viewXY != null)
			{
				m_viewXY.FitView();
			}
		}
		/// <summary>
		/// Fit map area.
		/// </summary>
		/// <param name="xMin">Longitude min.</param>
		/// <param name="yMin">Latitude min.</param>
		/// <param name="xMax">Longitude max.</param>
		/// <param name="yMax">Latitude max.</param>
		public void Fit(double xMin, double yMin, double xMax, double yMax)
		{
			// Sets the X axis to the longitude span and the Y axis to the latitude span. When the
			// view keeps an aspect ratio, the span is first widened about its centre to match the
			// plot area's width-to-height ratio; it is never narrowed. Nothing happens without a
			// view, a chart or zoom options.
			m_viewXY = this.m_view as ViewXY;
			ViewXY view = m_viewXY;

			if (view == null || m_LC == null || view.m_zoomPanOptions == null)
				return;

			ViewAspectRatio mAR = view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;

			if (mAR != ViewAspectRatio.Off)
			{
				double xDist = xMax - xMin;
				double yDist = yMax - yMin;
				double xCenter = (xMax + xMin) / 2;
				double yCenter = (yMax + yMin) / 2;

				// Plot area size in pixels: the chart size minus the view margins.
				double wi = m_LC.m_iWidth - view.m_iMarginLeft - view.m_iMarginRight;
				double hi = m_LC.m_iHeight - view.m_iMarginTop - view.m_iMarginBottom;
				double newAspectRatioWH = wi / hi;
				// Manual mode scales the pixel ratio by the user's ratio; for example, pixel ratio
				// 2 with manual ratio 1.5 gives 3.
				if (mAR == ViewAspectRatio.Manual)
				{
					//allowed unit aspect ratio varying
					newAspectRatioWH = newAspectRatioWH
						* view.m_zoomPanOptions.m_aspectRatio.m_dManualAspectRatioWH;
				}
				else if (mAR == ViewAspectRatio.AutoLatitude)
				{
					// AutoLatitude stretches the ratio according to the latitude at the centre of
					// the area; see _getLATAR.
					newAspectRatioWH = _getLATAR(newAspectRatioWH, yCenter);
				}

				// With a ratio below 1, the height is grown to cover the width first. For example,
				// ratio 0.5 and width 10 give height 20.
				if (newAspectRatioWH < 1)
				{
					yDist = Math.Max(yDist, xDist / newAspectRatioWH);
					xDist = yDist * newAspectRatioWH;
				}
				else
				{
					// Example: a plot area of 800 by 400 gives ratio 2; fitting 0..10 by 0..10
					// gives xDist max(10, 20) = 20 and yDist 10, so X becomes -5..15 and Y stays
					// 0..10.
					xDist = Math.Max(xDist, yDist * newAspectRatioWH);
					yDist = xDist / newAspectRatioWH;
				}
				xMax = xCenter + xDist / 2;
				// The range is rebuilt symmetrically around the centre of the requested area.
				xMin = xCenter - xDist / 2;
				yMax = yCenter + yDist / 2;
				yMin = yCenter - yDist / 2;
			}
			// Both range changes are made inside one BeginUpdate/EndUpdate pair.
			m_LC.BeginUpdate();
			m_axisX.SetRange(xMin, xMax);
			m_axisY.SetRange(yMin, yMax);
			m_bRangeChanged = true;
			m_LC.EndUpdate();
		}
		
		/// <summary>
		/// Divides the width-to-height ratio by the cosine of the centre latitude, because a degree
		/// of longitude covers less ground away from the equator. Latitudes beyond ±89 are clamped
		/// to 89, so the divisor never reaches zero. Example: ratio 1.5 at latitude 60 gives 1.5 /
		/// 0.5 = 3.
		/// </summary>
		internal static double _getLATAR(double aspectRatioWH, double wyCenter)
		{
			//aspect of longitude to latitude depends on latitude
			if (89 < wyCenter)
			{
				aspectRatioWH /= Math.Cos(89 * (Math.PI / 180));
			}
			else if (wyCenter < -89)
			{
				aspectRatioWH /= Math.Cos(-89 * (Math.PI / 180));
			}
			else
			{
				aspectRatioWH /= Math.Cos(wyCenter * (Math.PI / 180));
			}
			return aspectRatioWH;
		}

		/// <summary>
		/// Center map to wanted longitude and latitude.
		/// </summary>
		/// <param name="longitude">Longitude (X axis).</param>
		/// <param name="latitude">Latitude (Y axis).</param>
		public void Center(float longitude, float latitude)
		{
			// Shifts both axes by the distance from their current centres to the target, so the
			// spans stay the same. Example: X range 0..20 has centre 10; longitude 25 gives delta
			// 15 and range 15..35. The axis fields are written directly, not through SetRange, and
			// a RANGE change notice follows.
			double xCenter = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2;
			double yCenter = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2;
			double xDelta = longitude - xCenter;
			double yDelta = latitude - yCenter;

			m_axisX.m_dMaximum += xDelta;
			m_axisX.m_dMinimum += xDelta;
			m_axisY.m_dMaximum += yDelta;
			m_axisY.m_dMinimum += yDelta;
			ChildPropertyChanged(this, this, PROPERTY_BITS.RANGE, "");
		}

		/// <summary>
		/// Center map to wanted map item.
		/// </summary>
		/// <param name="mapItem">Wanted map item.</param>
		public void Center(MapItem mapItem)
		{
			// Same shift, aimed at the centre of the item's bounding box.
			double xCenter = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2;
			double yCenter = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2;
			double xDelta = (mapItem.m_dMaxLongitude + mapItem.m_dMinLongitude) / 2 - xCenter;
			double yDelta = (mapItem.m_dMaxLatitude + mapItem.m_dMinLatitude) / 2 - yCenter;

			m_axisX.m_dMaximum += xDelta;
			m_axisX.m_dMinimum += xDelta;
			m_axisY.m_dMaximum += yDelta;
			m_axisY.m_dMinimum += yDelta;
			ChildPropertyChanged(this, this, PROPERTY_BITS.RANGE, "");
		}

		#endregion


		#region THE PUBLIC MAP ITEM VISIBILITY MANAGEMENT METHODS

		/// <summary>
		/// Get visible map items.
		/// </summary>
		/// <returns>Visble map items.</returns>
		public MapItem[][] GetVisibleMapItems()
		{
			// Returns null when no layers are loaded.
			if (m_layers == null)
				return null;

			int mapsCount = this.m_layers.Length;
			// One slot per layer, matching m_layers by index; a slot stays null when its layer is
			// null or empty, or has nothing in view.
			MapItem[][] retVisible = new MapItem[mapsCount][];

			for (int mapInd = 0; mapInd < mapsCount; mapInd++)
			{
				if (m_layers[mapInd] != null)
				{
					MapItem[] mapItems = m_layers[mapInd].m_aMapItems;
					if (mapItems != null && 0 < mapItems.Length)
					{
						int mapItemsCount = mapItems.Length;
						List<MapItem> visibleMapItems = new List<MapItem>(mapItemsCount);
						for (int iMapItem = 0; iMapItem < mapItemsCount; iMapItem++)
						{
							// The test also updates each item's m_bVisible and m_bBecameVisible
							// flags and may set m_bChanged, so this query has side effects.
							if (_selectForPrepareViewMap(mapItems[iMapItem]))
								visibleMapItems.Add(mapItems[iMapItem]);
						}
						if (0 < visibleMapItems.Count)
							retVisible[mapInd] = visibleMapItems.ToArray();
					}
				}
			}
			return retVisible;
		}

        /// <summary>
        /// Refresh internal map list. Run when map list files are deleted or new are set.
        /// </summary>
        public void RefreshMapList()
        {
            // Rescans m_strPath; the result is null while Type is Off.
            m_listNames = _createList();
        }

		#endregion

		#region INTERNAL MAP ITEM SORTING METHODS

		/// <summary>
		/// Comparison that sorts cities by descending population. Example: 100 against 200 returns
		/// 1, so the city with 200 comes first; equal populations return 0.
		/// </summary>
		internal int _handlePopulationCompare(City cityOne, City cityTwo)
		{
			if (cityOne.Population < cityTwo.Population)
			{
				return 1;
			}
			else if (cityTwo.Population < cityOne.Population)
			{
				return -1;
			}
			return 0;
		}
		#endregion

		#region INTERNAL GENERAL FILE READING METHODS


        /// <summary>
        /// Loads the file built from m_strPath, StrData.WD, m_strFileName and StrData.Map. With
        /// withFull true all layers are replaced; with false only the header is read, m_layers ends
        /// up null and the call returns without recording the file. Any exception, including
        /// InvalidDataException from the size checks, goes to LoadError, or to a message box when
        /// there are no subscribers or no chart.
        /// </summary>
        internal void _loadMaps(bool withFull)
		{
			string dgpsFile = m_strPath + Assembly.StrData.WD + m_strFileName + Assembly.StrData.Map;
            // Skips the read when this file is already loaded and its layers still exist.
            if (m_lastMap == dgpsFile && m_layers != null)
				return;
            // A path that failed last time is skipped until m_badPath is cleared by a successful
            // load or overwritten by another failure.
            if (m_badPath == dgpsFile)
				return;
			Stream mapStream = null;
			try
			{
				mapStream = File.Open(dgpsFile, FileMode.Open, FileAccess.Read, FileShare.Read);
				if (mapStream != null)
				{
                    if (withFull)
                    {
                        // Per-item resources are freed before _readMap drops the old layer array.
                        _releaseItems();
                    }
                    _readMap(mapStream,withFull);
					// A file version above 1 leaves m_layers null, and the call then ends without
					// an error report.
					if (m_layers == null)
						return;
					if (withFull)
						m_lastMap = dgpsFile;
					m_badPath = null;
					// Queued shapefile imports are applied on top of the freshly loaded layers.
					_processImportedFIles();
				}
			}
			catch(Exception e)
			{
				// Marking the path as bad and clearing m_lastMap makes the next call with this
				// path return at once, while any other path is loaded anew.
				m_badPath = dgpsFile;
				m_lastMap = null;
				string tBar;
				string msg;
				if (e is DirectoryNotFoundException)
				{
					tBar = "Directory not found";
					msg = "Locate the file.\r\n\r\nError message von System.IO.DirectoryNotFoundException";
				}
				else if (e is DriveNotFoundException)
				{
					tBar = "Drive not found";
					msg = "Locate the file.\r\n\r\nError message: System.IO.DriveNotFoundException";
				}
				else if (e is FileNotFoundException)
				{
					tBar = "File not found";
					msg = "Locate the file.\r\n\r\nError message: System.IO.FileNotFoundException";
				}
				else if (e is FileLoadException)
				{
					tBar = "File load error";
					msg = "Locate the file.\r\n\r\nError message: System.IO.FileLoadException";
				}
				else if (e is UnauthorizedAccessException)
				{
					tBar = "File Access Error";
                    msg = "UnauthorizedAccessException.\r\n\r\nError message: System.UnauthorizedAccessException";
				}
				else
				{
					tBar = "File Access Error";
					msg = "Expected message: Unable to open specified file. \r\n\r\nError message: " + e.Message;
				}
				// The error is raised through the chart's event mechanism only when there are
				// subscribers and a chart; otherwise the user sees a message box.
				if (LoadError != null && m_LC != null)
				{
					LightningChartUltimate lc = (LightningChartUltimate)m_LC;
					lc._invokeEvent(LoadError, new object[] { new LoadErrorEventArgs(tBar, msg, dgpsFile) });
				}
				else
					MessageBox.Show(msg, tBar);
			}
			finally
			{
				// The stream is closed on every path, including the early return inside try.
				if (mapStream != null)
					mapStream.Close();
			}
		}


		#endregion 

        void _processImportedFIles()
        {
            // Load the data queued for import after the .map file has been loaded.
            if (m_toBeLoaded != null && 0 < m_toBeLoaded.Count)
            {
                // Each entry is dispatched by its kind: SHP entries insert a layer through
                // ConvertFromSHP, and MAP entries replace one through ConvertFromMAP.
                foreach (CCA cca in m_toBeLoaded)
                {
                    if (cca.serie == LoadSource.SHP)
                    {
                        ConvertFromSHP(cca);
                    }
                    else
                    {
                        ConvertFromMAP(cca);
                    }
                    // Delete the temporary file if it was created.
                    if (cca.shouldCloseFile)
                    {
                        // A failed delete is ignored, so the remaining entries are still applied.
                        try { File.Delete(cca.sourceFilename); }
                        catch (Exception) { }
                    }
                }
                // The queue is cleared only after the loop, because changing a List during foreach
                // throws.
                m_toBeLoaded.Clear();
            }
        }

        #region IMPORT DATA FROM SHAPE FILE

        /// <summary>
        /// Imports new layer from shape (.shp) file.
        /// </summary>
        /// <param name="shpFilename">Source shape file name.</param>
        /// <param name="targetLayerIndex">Index of target layer.</param>
        /// <returns></returns>
        public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex)
        {
            // With no layers yet, an empty array lets index 0 act as the append position.
            if (m_layers == null) m_layers = new MapLayer[0];

            // Valid targets are 0 to Length, where Length appends after the last layer. Example:
            // with 3 layers, 3 is accepted and 4 returns InvalidLayerIndex.
            if (targetLayerIndex < 0 || m_layers.Length < targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }

            // A missing source file clears the target slot. The append index has no slot to
            // clear.
            if (!File.Exists(shpFilename))
            {
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }


            // The shapefile is converted now only to check it; the layer itself is built when the
            // queue is processed.
            MapConverter mc = new MapConverter(true);
            MapConverter.ConversionResult res = mc.Convert(shpFilename, targetLayerIndex);

            if (res != MapConverter.ConversionResult.OK)
            {
                return res;
            }

            FileStream inDGPS = mc.GetConvertedMap();

            // An empty converted file is rejected before anything is queued.
            if (inDGPS.Length < 1)
            {
                inDGPS.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            inDGPS.Close();

            CCA cca;

            cca.serie = LoadSource.SHP;
            cca.shpFilename = shpFilename;
            cca.iPriority = targetLayerIndex;
            cca.sourceFilename = mc.dgpsFile;
            // The converter's output becomes the source for the later pass, and it is deleted
            // after use when the converter marks it for closing.
            cca.shouldCloseFile = mc.shouldCloseFile;

            // Only queued here; m_layers is unchanged until _processImportedFIles runs.
            m_toBeLoaded.Add(cca);

            return MapConverter.ConversionResult.OK;
        }

        /// <summary>
        /// Imports new layer from shape (.shp) file using custom configuration file.
        /// </summary>
        /// <param name="shpFilename">Source shape file name.</param>
        /// <param name="targetLayerIndex">Index of target layer.</param>
        /// <param name="configFile">Shape file configuration file.</param>
        /// <returns></returns>
        public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex, string configFile)
        {
            // Same checks as the two-argument overload, plus a missing configuration file, which
            // also clears the target slot.
            if (m_layers == null) m_layers = new MapLayer[0];

            if (targetLayerIndex < 0 || m_layers.Length < targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }

            if (!File.Exists(shpFilename))
            {
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            if (!File.Exists(configFile))
            {
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.ConfigurationFileNotFound;
            }

            MapConverter mc = new MapConverter(true);
            // The configuration file, not the converter output, is queued as the source, and it is
            // not deleted after use.
            mc.ConvertWithConfigFile(shpFilename, configFile);

            FileStream inDGPS = mc.GetConvertedMap();

            if (inDGPS.Length < 1)
            {
                inDGPS.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            inDGPS.Close();

            CCA cca;

            cca.serie = LoadSource.SHP;
            cca.shpFilename = shpFilename;
            cca.iPriority = targetLayerIndex;
            cca.sourceFilename = configFile;
            cca.shouldCloseFile = false;
            m_toBeLoaded.Add(cca);

            return MapConverter.ConversionResult.OK;
        }

        /// <summary>
        /// Imports new layer as a replacement for current target layer from shape (.shp) file using custom configuration file.
        /// </summary>
        /// <param name="shpFilename">Source shape file name.</param>
        /// <param name="targetLayerIndex">Index of target layer.</param>
        /// <param name="configFile">Shape file configuration file.</param>
        /// <returns></returns>
        public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex, string configFile)
        {
            // Replacement needs an existing slot, so valid targets are 0 to Length-1. Example:
            // with 3 layers, 3 returns InvalidLayerIndex.
            if (targetLayerIndex < 0 || m_layers.Length <= targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }

            if (!File.Exists(shpFilename))
            {
                // A missing source clears the slot that was to be replaced.
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }
            if (!File.Exists(configFile))
            {
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.ConfigurationFileNotFound;
            }

            MapConverter mc = new MapConverter(true);
            mc.ConvertWithConfigFile(shpFilename, configFile);
            FileStream inDGPS = mc.GetConvertedMap();

            if (inDGPS.Length < 1)
            {
                inDGPS.Close();
                // An empty conversion also clears the slot that was to be replaced.
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            inDGPS.Close();

            CCA cca;

            // MAP marks the entry as a replacement, which ConvertFromMAP performs.
            cca.serie = LoadSource.MAP;
            cca.shpFilename = shpFilename;
            cca.iPriority = targetLayerIndex;
            cca.sourceFilename = configFile;
            cca.shouldCloseFile = false;
            m_toBeLoaded.Add(cca);

            return MapConverter.ConversionResult.OK;
        }

        /// <summary>
        /// Imports new layer as a replacement of current target layer from shape (.shp) file.
        /// </summary>
        /// <param name="shpFilename">Source shape file name.</param>
        /// <param name="targetLayerIndex">Index of target layer.</param>
        /// <returns></returns>
        public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex)
        {
            if (targetLayerIndex < 0 || m_layers.Length <= targetLayerIndex)
            {
                return MapConverter.ConversionResult.InvalidLayerIndex;
            }

            if (!File.Exists(shpFilename))
            {
                _removeLayer(targetLayerIndex);
                return MapConverter.ConversionResult.SHPFileNotFound;
            }


            MapConverter mc = new MapConverter(true);
            MapConverter.ConversionResult res = mc.Convert(shpFilename, targetLayerIndex);


            if (res != MapConverter.ConversionResult.OK)
            {
                return res;
            }

            FileStream inDGPS = mc.GetConvertedMap();

            if (inDGPS.Length < 1)
            {

                inDGPS.Close();
                // With a chart attached, the slot is cleared inside BeginUpdate/EndUpdate with
                // m_bJustPropertyChanged set; without one, it is cleared directly.
                if (m_LC != null)
                {
                    m_LC.BeginUpdate();
                    m_layers[targetLayerIndex] = null;
                    m_LC.m_bJustPropertyChanged = true;
                    m_LC.EndUpdate();
                }
                else
                {
                    m_layers[targetLayerIndex] = null;
                }
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
            inDGPS.Close();

            CCA cca;

            cca.serie = LoadSource.MAP;
            cca.shpFilename = shpFilename;
            cca.iPriority = targetLayerIndex;
            cca.sourceFilename = mc.dgpsFile;
            cca.shouldCloseFile = mc.shouldCloseFile;

            m_toBeLoaded.Add(cca);

            return MapConverter.ConversionResult.OK;
        }

        /// <summary>
        /// Empties one layer slot without shrinking the array; with a chart attached, the change is
        /// made inside BeginUpdate/EndUpdate and flagged through m_bJustPropertyChanged.
        /// </summary>
        private void _removeLayer(int index)
        {
            // The append index, one past the last layer, has no slot to clear.
            if (m_layers.Length <= index)
                return;
            if (m_LC != null)
            {
                m_LC.BeginUpdate();
                m_layers[index] = null;
                m_LC.m_bJustPropertyChanged = true;
                m_LC.EndUpdate();
            }
            else
            {
                m_layers[index] = null;
            }
        }

        /// <summary>
        /// Applies a queued insert: it converts again, reads the converted file, and inserts its
        /// single layer at the target index, shifting later layers up by one. It returns
        /// SHPFileEmpty when the new layer has no items, although that empty layer has already been
        /// inserted.
        /// </summary>
        MapConverter.ConversionResult ConvertFromSHP(CCA cca)
        {
            int layerIndex = cca.iPriority;
            string shpFilename = cca.shpFilename;
            string sourceFilename = cca.sourceFilename;

            MapConverter mc = new MapConverter(true);
            MapConverter.ConversionResult res = MapConverter.ConversionResult.OK;

            // With a queued source file the converter reads that file; otherwise it converts the
            // shapefile directly.
            if (sourceFilename == null)
            {
                res = mc.Convert(shpFilename, layerIndex);
            }
            else
            {
                // ConvertFromFile reports its outcome through dlgLastResult rather than a return
                // value.
                mc.ConvertFromFile(shpFilename, sourceFilename);
                res = mc.dlgLastResult;
            }

            if (res != MapConverter.ConversionResult.OK)
            {
                return res;
            }

            FileStream inDGPS = mc.GetConvertedMap();
            BinaryReader br = new BinaryReader(inDGPS);

            // The converted file holds a version, the header, the uncompressed size and then the
            // deflated body.
            int fileVersion = br.ReadInt32();
            // Only versions up to 1 are read.
            if (1 < fileVersion)
            {
                br.Close();
                return MapConverter.ConversionResult.FileVersionNotSupported;
            }
            m_header._LOAD(br);
            // _readUncompressedSize checks the size before any buffer is allocated from it.
            int uncompressedSize = _readUncompressedSize(br);
            byte[] compressedBuffer = new byte[uncompressedSize];
            br.Read(compressedBuffer, 0, uncompressedSize);
            br.Close();
            MemoryStream dgpsCompressedStream = new MemoryStream(compressedBuffer);
            byte[] dgpsFileBuf = new byte[uncompressedSize];
            // leaveOpen is true, so closing the deflate stream leaves the memory stream open.
            DeflateStream decompressionStream = new DeflateStream(dgpsCompressedStream, CompressionMode.Decompress, true);
            decompressionStream.Read(dgpsFileBuf, 0, uncompressedSize);
            decompressionStream.Close();
            // The inflated bytes become the stream that the layer is parsed from.
            dgpsCompressedStream = new MemoryStream(dgpsFileBuf);

            Dictionary<MapLayer.LayerType, float> dictMinLineWideBy = new Dictionary<MapLayer.LayerType, float>();
            BinaryReader binR = new BinaryReader(dgpsCompressedStream);
            if (binR != null)
            {
                // The body starts with the layer's bounding box as four floats; each value can
                // only widen the stored extents, never narrow them.
                double left = binR.ReadSingle();
                double bottom = binR.ReadSingle();
                double right = binR.ReadSingle();
                double top = binR.ReadSingle();
                if (left < m_MinLongitude)
                    m_MinLongitude = left;
                if (bottom < m_dMinLatitude)
                    m_dMinLatitude = bottom;
                if (m_dMaxLongitude < right)
                    m_dMaxLongitude = right;
                if (m_MaxLatitude < top)
                    m_MaxLatitude = top;

                // Ignore map item count
                binR.ReadInt32();


                // Item ids in the new layer restart at 0.
                m_iMapItemId = 0;
                MapLayer mapLayer = _readMapLayer(binR, dictMinLineWideBy);
                binR.Close();
                mapLayer.m_iPriority = layerIndex;


                // Example: with three layers and target 1, the new array has four slots holding
                // old 0, the new layer, old 1 and old 2, and the shifted layers get priorities 2
                // and 3.
                int N = m_layers.Length + 1;
                MapLayer[] layers = new MapLayer[N];
                for (int b = 0; b < layerIndex; b++)
                {
                    layers[b] = m_layers[b];
                }
                layers[layerIndex] = mapLayer;
                for (int b = layerIndex + 1; b < N; b++)
                {
                    layers[b] = m_layers[b - 1];
                    layers[b].m_iPriority = b;
                }
                // With a chart attached, the array is swapped inside BeginUpdate/EndUpdate.
                if (m_LC != null)
                {
                    m_LC.BeginUpdate();
                    m_layers = layers;
                    m_LC.m_bJustPropertyChanged = true;
                    m_LC.EndUpdate();
                }
                else
                {
                    m_layers = layers;
                }

                // The emptiness check comes after the layer has been placed, so an empty layer
                // still occupies its slot.
                if (mapLayer.m_aMapItems == null || mapLayer.m_aMapItems.Length < 1)
                {
                    return MapConverter.ConversionResult.SHPFileEmpty;
                }
                return MapConverter.ConversionResult.OK;
            }
            else
            {
                if (dgpsCompressedStream != null)
                    dgpsCompressedStream.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
        }

        /// <summary>
        /// Applies a queued replacement. It reads the file with the same steps as ConvertFromSHP,
        /// but the layer overwrites the slot at the target index and the array keeps its length.
        /// </summary>
        MapConverter.ConversionResult ConvertFromMAP(CCA cca)
        {
            int layerIndex = cca.iPriority;
            string shpFilename = cca.shpFilename;
            string sourceFilename = cca.sourceFilename;

            MapConverter mc = new MapConverter(true);
            MapConverter.ConversionResult res = MapConverter.ConversionResult.OK;

            if (sourceFilename == null)
            {
                res = mc.Convert(shpFilename, layerIndex);
            }
            else
            {
                mc.ConvertFromFile(shpFilename, sourceFilename);
                res = mc.dlgLastResult;
            }

            if (res != MapConverter.ConversionResult.OK)
            {
                return res;
            }

            FileStream inDGPS = mc.GetConvertedMap();
            BinaryReader br = new BinaryReader(inDGPS);

            int fileVersion = br.ReadInt32();
            if (1 < fileVersion)
            {
                br.Close();
                return MapConverter.ConversionResult.FileVersionNotSupported;
            }
            m_header._LOAD(br);
            int uncompressedSize = _readUncompressedSize(br);
            byte[] compressedBuffer = new byte[uncompressedSize];
            br.Read(compressedBuffer, 0, uncompressedSize);
            br.Close();
            MemoryStream dgpsCompressedStream = new MemoryStream(compressedBuffer);
            byte[] dgpsFileBuf = new byte[uncompressedSize];
            DeflateStream decompressionStream = new DeflateStream(dgpsCompressedStream, CompressionMode.Decompress, true);
            decompressionStream.Read(dgpsFileBuf, 0, uncompressedSize);
            decompressionStream.Close();
            dgpsCompressedStream = new MemoryStream(dgpsFileBuf);

            Dictionary<MapLayer.LayerType, float> dictMinLineWideBy = new Dictionary<MapLayer.LayerType, float>();
            BinaryReader binR = new BinaryReader(dgpsCompressedStream);
            if (binR != null)
            {
                double left = binR.ReadSingle();
                double bottom = binR.ReadSingle();
                double right = binR.ReadSingle();
                double top = binR.ReadSingle();
                if (left < m_MinLongitude)
                    m_MinLongitude = left;
                if (bottom < m_dMinLatitude)
                    m_dMinLatitude = bottom;
                if (m_dMaxLongitude < right)
                    m_dMaxLongitude = right;
                if (m_MaxLatitude < top)
                    m_MaxLatitude = top;

                // Ignore map item count
                binR.ReadInt32();


                m_iMapItemId = 0;
                MapLayer mapLayer = _readMapLayer(binR, dictMinLineWideBy);
                binR.Close();
                mapLayer.m_iPriority = layerIndex;

                if (m_LC != null)
                {
                    m_LC.BeginUpdate();
                    // Replaces the slot; the old layer's items are not passed through
                    // _cleanUpMapItemRL here.
                    m_layers[layerIndex] = mapLayer;
                    m_LC.m_bJustPropertyChanged = true;
                    m_LC.EndUpdate();
                }
                else
                {
                    m_layers[layerIndex] = mapLayer;
                }

                if (mapLayer.m_aMapItems == null || mapLayer.m_aMapItems.Length < 1)
                {
                    return MapConverter.ConversionResult.SHPFileEmpty;
                }
                return MapConverter.ConversionResult.OK;
            }
            else
            {
                if (dgpsCompressedStream != null)
                    dgpsCompressedStream.Close();
                return MapConverter.ConversionResult.SHPFileEmpty;
            }
        }
        #endregion

		#region INTERNAL GENERAL FILE READING METHODS

        /// <summary>
        /// Reads a map stream: the version, the header and, with withFull, the uncompressed size
        /// and the deflated layer package. m_layers is set to null first, so it stays null for a
        /// version above 1 or a header-only read.
        /// </summary>
        internal void _readMap(Stream mapStream,bool withFull)
		{
			BinaryReader bReader = new BinaryReader(mapStream);
			int fileVersion = bReader.ReadInt32();
			m_layers = null;
			if (1 < fileVersion)
			{
                bReader.Close();
				return;
			}

            m_header._LOAD(bReader);

            if (false == withFull)
            {
                bReader.Close();
                return;
            }

            int uncompressedSize = _readUncompressedSize(bReader);
			// The buffer is sized to the whole stream; Read fills only as many bytes as remain
			// after the header.
			int compressedStreamSize = (int)mapStream.Length;
			byte[] compressedBuffer = new byte[compressedStreamSize];
			bReader.Read(compressedBuffer, 0, compressedStreamSize);
			bReader.Close();
            MemoryStream dgpsCompressedStream = new MemoryStream(compressedBuffer);
			byte[] dgpsFileBuf = new byte[uncompressedSize];
			DeflateStream decompressionStream = new DeflateStream(dgpsCompressedStream, CompressionMode.Decompress, true);
			// Inflates up to uncompressedSize bytes into dgpsFileBuf.
			decompressionStream.Read(dgpsFileBuf, 0, uncompressedSize);
			dgpsCompressedStream.Close();
			dgpsCompressedStream = new MemoryStream(dgpsFileBuf);
			// The parsed layers replace m_layers in one assignment.
			m_layers = _readGeoDataPackage(dgpsCompressedStream);
		}


        /// <summary>
        /// Builds the list of map files under m_strPath. Each file that passes _isValidDGPSFile
        /// adds its header, named by the file name up to the last Assembly.StrData.n, with the full
        /// path in m_strFileName. Returns null when Type is Off, the folder is missing or empty, or
        /// any exception occurs; an exception also drops the entries already collected.
        /// </summary>
        List<MapHeader> _createList()
        {
            if (m_mapType == MapType.Off)
                return null;

            try
            {
                if (!Directory.Exists(m_strPath))
                {
                    return null;
                }

                string[] dgpsFiles = Directory.GetFiles(m_strPath);
                if (dgpsFiles == null || dgpsFiles.Length < 1)
                {
                    return null;
                }

                List<MapHeader> namesMap = new List<MapHeader>();
                foreach (string fPath in dgpsFiles)
                {
                    // Keeps the part after the last Assembly.StrData.w; when there is none,
                    // LastIndexOf gives -1 and the whole path is kept.
                    string fileName = fPath.Substring(fPath.LastIndexOf(Assembly.StrData.w) + 1);
                    if (fileName == null)
                        fileName = fPath;

                    if (_isValidDGPSFile(m_strPath + Assembly.StrData.w + fileName))
                    {
                        MapHeader mh = new MapHeader();

                        BinaryReader bReader = new BinaryReader(File.Open(fPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                        if (bReader != null)
                        {
                            // File version.
                            bReader.ReadInt32();

                            // Only the header is read; the layer data is left unread.
                            mh._LOAD(bReader);
                            bReader.Close();
                        }

                        // Cuts at the last Assembly.StrData.n; a name without it makes Substring
                        // throw, which ends the whole scan with null.
                        string visibleFileName = fileName.Substring(0, fileName.LastIndexOf(Assembly.StrData.n));

                        mh.m_strName = visibleFileName;
                        mh.m_strFileName = fPath;
                        namesMap.Add(mh);
                    }
                }  // of foreach

                return namesMap;

            } // of try
            catch (Exception)
            {
            }

            return null;
        }

		#endregion END OF INTERNAL GENERAL FILE READING METHODS


        #region INTERNAL GEO DATA PACKAGE READING METHODS
		/// <summary>
		/// Parses the inflated package: the overall extents, which overwrite the stored ones, then
		/// the layer count, then each layer in order with its priority set to its index. River and
		/// road line widths are then scaled so that the thinnest line of each type across all
		/// layers becomes 1.
		/// </summary>
		internal MapLayer[] _readGeoDataPackage(Stream streamChart)
		{
			if (streamChart == null)
				return null;

			MapLayer[] mapLayers = null;

			BinaryReader bReader = new BinaryReader(streamChart);
			if (bReader != null)
			{
				m_MinLongitude = bReader.ReadSingle();
				m_dMinLatitude = bReader.ReadSingle();
				m_dMaxLongitude = bReader.ReadSingle();
				m_MaxLatitude = bReader.ReadSingle();

				// A negative count, or one larger than the remaining bytes, throws
				// InvalidDataException.
				int numOfLayers = _readCount(bReader);
				mapLayers = new MapLayer[numOfLayers];
				
				Dictionary<MapLayer.LayerType, float> dictMinLineWideBy = new Dictionary<MapLayer.LayerType, float>();
				for (int i = 0; i < numOfLayers; i++)
				{
					m_iMapItemId = 0;
					mapLayers[i] = _readMapLayer(bReader, dictMinLineWideBy);
					mapLayers[i].m_iPriority = i;
				}
				// Normalisation waits until every layer has been read, because the minimum for
				// each type covers all layers.
				for (int i = 0; i < numOfLayers; i++)
				{
					MapLayer.LayerType layerType = mapLayers[i].m_layerType;
					if (layerType == MapLayer.LayerType.River || layerType == MapLayer.LayerType.Road)
					{
						_setupWidthOnLines(mapLayers, dictMinLineWideBy, i, layerType);
					}
				}
			}
			return mapLayers;
		}

		/// <summary>
		/// Multiplies every line width in one layer by 1 divided by the smallest width recorded for
		/// its type. Example: a smallest road width of 0.5 gives multiplier 2, so a width of 1.5
		/// becomes 3. Without a recorded minimum, the widths are multiplied by 1.
		/// </summary>
		private static void _setupWidthOnLines(MapLayer[] mapLayers, Dictionary<MapLayer.LayerType, float> dictMinLineWideBy, int index, MapLayer.LayerType eType)
		{
            float minDefLineWide;
            float reducingMultiplier;
            if (dictMinLineWideBy.TryGetValue(eType, out minDefLineWide))
            {
                reducingMultiplier = 1.0f / minDefLineWide;
                int mapItemsCount = mapLayers[index].m_aMapItems.Length;
                for (int iMI = 0; iMI < mapItemsCount; iMI++)
                {
                    Line miRoad = mapLayers[index].m_aMapItems[iMI] as Line;
                    if (miRoad != null)
                        miRoad.m_lineStyle.m_fWidth *= reducingMultiplier;
                }
            }
            else
            {
                reducingMultiplier = 1.0f;
                int mapItemsCount = mapLayers[index].m_aMapItems.Length;
                for (int iMI = 0; iMI < mapItemsCount; iMI++)
                {
                    Line miRiver = mapLayers[index].m_aMapItems[iMI] as Line;
                    if (miRiver != null)
                        miRiver.m_lineStyle.m_fWidth *= reducingMultiplier;
                }
            }
		}

        /// <summary>
        /// Reads one layer: its name, layer type and geometry kind, then the item count and the
        /// items. Points become City items, lines become Line items and regions become Region
        /// items, each taking the next id from m_iMapItemId. For river and road layers, the
        /// smallest line width is merged into dictMinLineWideBy.
        /// </summary>
        private MapLayer _readMapLayer(BinaryReader bReader, Dictionary<MapLayer.LayerType, float> dictMinLineWideBy)
		{
			string layerName = bReader.ReadString();
			MapLayer.LayerType eType = (MapLayer.LayerType)bReader.ReadInt32();
			MapConverter.WF eWF = (MapConverter.WF)bReader.ReadInt32();
			// Starts at MaxValue so that any width read is smaller; a value still at MaxValue
			// means no line was read.
			float minLineWide = float.MaxValue;
			MapLayer mapLayer = null;

			switch (eWF)
			{
				case MapConverter.WF.Points:
					PointLayer ptLayer = new PointLayer(this);
					mapLayer = ptLayer;
					
                    {// enter to {} code block
					    int numItems = _readCount(bReader);
					    // The array's element type follows the geometry kind, so a point layer's
					    // items are held in a City array.
					    MapItem[] mapItems = new City[numItems];
					    for (int index = 0; index < numItems; index++)
					    {
						    City ct = new City(ptLayer, m_iMapItemId++);
						    ct._LOAD(bReader);
						    mapItems[index] = ct;
					    }
					    mapLayer.m_aMapItems = mapItems;
                    } // exit {} code block
					break;

				case MapConverter.WF.Lines:
					LineLayer lLayer = new LineLayer(this);
					mapLayer = lLayer;
					
                    {// enter to {} code block
					    int numItems = _readCount(bReader);
					    MapItem[] mapItems = new Line[numItems];
					    for (int index = 0; index < numItems; index++)
					    {
						    Line line = new Line(lLayer, eType, m_iMapItemId++);
						    line._LOAD(bReader);
						    mapItems[index] = line;
    						
						    // Tracks the thinnest line of this layer for width normalisation.
						    if (line.m_lineStyle.m_fWidth < minLineWide)
							    minLineWide = line.m_lineStyle.m_fWidth;
					    }
					    mapLayer.m_aMapItems = mapItems;
                    } // exit {} code block
					break;
				
                case MapConverter.WF.Regions:
					RegionLayer rLayer = new RegionLayer(this);
					mapLayer = rLayer;
                    {// enter to {} code block
					    int numItems = _readCount(bReader);
					    MapItem[] mapItems = new Region[numItems];
						for (int index = 0; index < numItems; index++)
						{
							Region region = new Region(rLayer, eType, m_iMapItemId++);
							region._LOAD(bReader);
							mapItems[index] = region;
						}
						mapLayer.m_aMapItems = mapItems;
                    } // exit {} code block
					break;
			}
			mapLayer.m_strName = layerName;
			mapLayer.m_layerType = eType;

			if (eType == MapLayer.LayerType.River || eType == MapLayer.LayerType.Road)
			{
				// A zero minimum would make the multiplier in _setupWidthOnLines infinite, and
				// MaxValue means no lines were read, so both fall back to 1.
				if (minLineWide == 0f || minLineWide == float.MaxValue)
					minLineWide = 1.0f;
				
                float currentMinValue;
				// Keeps the smallest minimum for each type. Example: one road layer at 2 and
				// another at 0.5 leave 0.5.
				if (dictMinLineWideBy.ContainsKey(eType))
				{
					dictMinLineWideBy.TryGetValue(eType, out currentMinValue);
					if (minLineWide < currentMinValue)
					{
						dictMinLineWideBy.Remove(eType);
						dictMinLineWideBy.Add(eType, minLineWide);
					}
				}
				else
					dictMinLineWideBy.Add(eType, minLineWide);
			}

			if (eType == MapLayer.LayerType.River && mapLayer is LineLayer)
			{
				LineLayer riverLayer = mapLayer as LineLayer;
				// River layers have automatic line-width adjustment turned on.
				riverLayer.m_bAutoAdjustLineWidth = true;
			}
            return mapLayer;
        }
		#endregion

		#region INTERNAL SPECIAL SMALL METHODS

		/// <summary>
		/// Bounding-box overlap test against the visible bounds: an item counts as visible unless
		/// it lies wholly left of, below, right of or above them. A hidden item that becomes
		/// visible gets m_bBecameVisible, which this method never clears, and sets m_bChanged.
		/// Example: with longitude bounds -10..10, an item spanning 5..20 is visible and one
		/// spanning 11..20 is not.
		/// </summary>
		internal bool _selectForPrepareViewMap(MapItem mapItem)
		{
			bool bWasVisible = mapItem.m_bVisible;
			mapItem.m_bVisible = !(mapItem.m_dMaxLongitude < m_dSeenYMin				// No visible if ends longitude in left.
									|| mapItem.m_dMaxLatitude < m_dSeenXMin				// No visible if ends latitude in bottom.
									|| m_dSeenYMax < mapItem.m_dMinLongitude				// No visible if starts longitude in right.
									|| m_dSeenXMax < mapItem.m_dMinLatitude				// No visible if starts latitude in top.
									);
			// here it means the item became visible.
			mapItem.m_bBecameVisible |= (mapItem.m_bVisible && !bWasVisible);

			// in case we had invisible and becomimg visible region items.
			m_bChanged |= mapItem.m_bBecameVisible;

			return mapItem.m_bVisible;
		}

		/// <summary>
		/// Inclusive point test: the location's X (longitude) must lie within the SeenY bounds and
		/// its Y (latitude) within the SeenX bounds, so a city exactly on an edge counts as in
		/// view.
		/// </summary>
		internal bool _selectForPrePrepareCityItems(City city)
		{
			if (m_dSeenYMin <= city.m_pointLocation.X && city.m_pointLocation.X <= m_dSeenYMax
					&& m_dSeenXMin <= city.m_pointLocation.Y && city.m_pointLocation.Y <= m_dSeenXMax)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts an existing file whose last three characters equal Assembly.StrData.Map,
		/// ignoring case.
		/// </summary>
		private bool _isValidDGPSFile(string fileName)
		{
			if (fileName == null || !File.Exists(fileName))
				return false;

            return fileName.Substring(fileName.Length - 3).Equals(Assembly.StrData.Map, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Reads an item or layer count and rejects it before an array is sized from it. A negative
		/// count, or on a seekable stream a count larger than the bytes left, throws
		/// InvalidDataException. Example: with 10 bytes left, 11 throws; on a stream that cannot
		/// seek, only the sign is checked.
		/// </summary>
		private static int _readCount(BinaryReader reader)
		{
			int count = reader.ReadInt32();
			Stream s = reader.BaseStream;
			if (count < 0 || (s.CanSeek && s.Length - s.Position < count))
				throw new InvalidDataException();
			return count;
		}

		/// <summary>
		/// Reads an uncompressed size and rejects a negative value, or one beyond what the
		/// remaining bytes could inflate to. Example: 100 bytes left allow at most 103200.
		/// </summary>
		private static int _readUncompressedSize(BinaryReader reader)
		{
			int size = reader.ReadInt32();
			Stream s = reader.BaseStream;
			// Deflate cannot expand data by more than about 1032:1.
			if (size < 0 || (s.CanSeek && (s.Length - s.Position) * 1032L < size))
				throw new InvalidDataException();
			return size;
		}

        /// <summary>
        /// Computes the drag delta on each axis whose flag is true: the first move after
        /// _prepareMovingMap is measured from the drag start, later moves from the previous move.
        /// Example: a start at (100, 50) with moves to (110, 55) and then (112, 55) gives (10, 5)
        /// and then (2, 0). An axis with a false flag keeps its previous delta, but both
        /// coordinates are stored.
        /// </summary>
        internal void _setDragDistance(int xDragP, bool xvc, int yDragP, bool yvc)
		{
			//no history no valuable delta
            if (m_cMoveMouse == 0)
            {
                if (xvc)
                {
                    mapDragXD = xDragP - m_dragPosition.X;
                }
                if (yvc)
                {
                    mapDragYD = yDragP - m_dragPosition.Y;
                }
            }
            else
            {
                if (xvc)
                {
                    mapDragXD = xDragP - m_ptOldMousePosition.X;
                }
                if (yvc)
                {
                    mapDragYD = yDragP - m_ptOldMousePosition.Y;
                }
            }

            m_ptOldMousePosition.X = xDragP;
            m_ptOldMousePosition.Y = yDragP;
            ++m_cMoveMouse;
		}

        /// <summary>
        /// Starts a drag: it stores the start point and resets the move counter.
        /// </summary>
        internal void _prepareMovingMap(PointInt locationP)
		{
			m_dragPosition = locationP;
			m_cMoveMouse = 0;
		}
        /// <summary>
        /// Zeroes the deltas; only the next _prepareMovingMap resets the move counter.
        /// </summary>
        internal void _draggingStopped()
		{
			mapDragXD = 0;
			mapDragYD = 0;
		}

		~Map()
		{
			// The finalizer runs the same cleanup as an explicit Dispose call.
			Dispose();
		}
		/// <summary>
		/// Release all resources.
		/// </summary>
		public virtual void Dispose()
		{
            // Cleanup order: tile layers, generated tile layers, the rendering surface and city
            // flags, the backgrounds, and finally the loaded items.
            foreach (TileLayer layer in m_listTileLayers)
            {
                layer._cleanUp();
            }
            if (m_genTileLayers != null)
            {
                // The loop ends only if each _cleanUp call removes that layer from
                // m_genTileLayers.
                while (0 < m_genTileLayers.Count)
                {
                    m_genTileLayers[0]._cleanUp();
                }
            }

			_cleanUpRLs();
			if (m_listBackground != null && 0 < m_listBackground.Count)
			{
				foreach (MapBackground mb in m_listBackground)
				{
					mb.Dispose();
				}
				// The list is emptied after each background has been disposed, so the same objects
				// are not disposed by a later Dispose call.
				m_listBackground.Clear();
			}
			_releaseItems();
		}

        /// <summary>
        /// Drops all loaded item data: per-item resources through _cleanUpMapItemRL, the item
        /// arrays, the layers, the city value dictionaries, and the callback references in both
        /// event-range lists. It runs before a full reload and from Dispose.
        /// </summary>
        private void _releaseItems()
        {
            #region CLEANUP ALL MEMORY
            if (m_layers != null)
            {
                foreach (MapLayer mLayer in m_layers)
                {
                    if (mLayer != null && mLayer.m_aMapItems != null )
                    {
                        foreach (MapItem mapItem in mLayer.m_aMapItems)
                        {
                            _cleanUpMapItemRL(mapItem);
                        }
                        // Each layer's item array is cut loose after its items are cleaned, even
                        // though the layer array itself is then dropped.
                        mLayer.m_aMapItems = null;
                    }
                }
                m_layers = null;
            }

            if (m_cities != null)
            {
                foreach (City city in m_cities)
                {
                    city.m_dictValues.Clear();
                }
                m_cities = null;
            }

            if (m_vcaList != null)
            {
                foreach (MAPEventRange ere in m_vcaList)
                {
                    ere.m_plcbR = null;
                    ere.m_plcbC = null;
                }
                m_vcaList.Clear();
            }
            if (m_fcaList != null)
            {
                foreach (MAPEventRange ere in m_fcaList)
                {
                    ere.m_plcbR = null;
                    ere.m_plcbC = null;
                }
                m_fcaList.Clear();
            }
            #endregion
        }


		/// <summary>
		/// Frees per-item resources by kind. Regions dispose their fill area and drop their cached
		/// data, point list, values and header. Lines drop their cached data and header. Cities
		/// clear their values and header. Any other kind is left as it is.
		/// </summary>
		internal static void _cleanUpMapItemRL(MapItem mapItem)
		{
			if (mapItem is Region) 
			{
				Region miRegion = mapItem as Region;
				miRegion.m_fillArea.Dispose();

				miRegion.m_calFIN = null;
				miRegion.m_calVIN = null;
				miRegion.m_calEIN = null;
				miRegion.m_picFIN = null;
				miRegion.m_picVIN = null;

				miRegion.m_geoPoints.Clear();

				miRegion.m_dictValues.Clear();
				miRegion.m_header = null;
			}
			else if (mapItem is Line) 
			{
				Line miLine = mapItem as Line;

				miLine.mpdFIN = null;
				miLine.mpdVIN = null;
				miLine.mpdEIN = null;
				miLine.mpdUIN = null;

				miLine.m_header = null;
			}
            else if (mapItem is City)
            {
                City miCity = mapItem as City;
                miCity.m_dictValues.Clear();
                miCity.m_header = null;
            }
		}
        /// <summary>
        /// Clear resources of all map items, so that they can be re-prepared.
        /// </summary>
        internal void _cleanUpRLs()
        {
            // Disposes the rendering surface, marks every city for repreparation and sets
            // m_bChanged.
            if (this.m_bm != null)
            {
                this.m_bm.Dispose();
                this.m_bm = null;
            }
            _handleForPreparePopFlag();
            m_bChanged = true;
        }

		/// <summary>
		/// Clear resources of all city items, so that they can be re-prepared. Does not clear map graphics, so city updates will be considerable faster.
		/// </summary>
		internal void _handleForPreparePopFlag()
		{
            // Cities keep their data and are only flagged, which avoids rebuilding the map
            // graphics.
            if (m_cities != null)
            {
                for (int i = 0, N = m_cities.Length; i < N; i++)
                {
                    m_cities[i].m_bNeedToPreparePopulation = true;
                }
            }
		}

		/// <summary>
		/// Fields marked NonSerialized are not restored, so the header is recreated here and
		/// SetSubNodeOwners rebuilds owner links, missing options and the import queue.
		/// </summary>
		[OnDeserialized()]
		public void OnDeserialized(StreamingContext context)
		{
            m_header = new MapHeader();

            SetSubNodeOwners(this);
		}

		/// <summary>
		/// List changes are forwarded as a VALUE change coming from this map.
		/// </summary>
		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			ChildPropertyChanged(this, sender, PROPERTY_BITS.VALUE, "");
		}

		#endregion  // General stuff

		#region - PUBLIC METHODS -
        /// <summary>
        /// Returns text presentation.
        /// </summary>
        public override string ToString()
        {
            // The map has no text form, so an empty string is returned.
            return "";
        }

        /// <summary>
        /// Clear tile cache folder.
        /// </summary>
        public void ClearTileCacheFolder()
        {
            // Deletes cached tiles in each tile layer's cache folder, walking the subfolders
            // through _recursiveFolderDelete.
            string folder;
            foreach (TileLayer tl in this.m_listTileLayers)
            {
                folder = tl.m_GD.m_strTileDiskCacheFolder;
                if (Directory.Exists(folder))
                {
                    _recursiveFolderDelete(folder);
                }
            }

        }

        /// <summary>
        /// Within one folder tree, it deletes files matching the two patterns from AnyHello and
        /// AnyHello2 and the file whose path is the folder followed by RemoteHello. It then removes
        /// each folder left empty, deepest first. A failure to list a folder stops that branch, and
        /// failures to delete a file are ignored.
        /// </summary>
        private void _recursiveFolderDelete(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            string[] notDeletedTilesPNGOnRemovedAreas = null;
            string[] notDeletedTilesBINOnRemovedAreas = null;
            try
            {
                notDeletedTilesPNGOnRemovedAreas = Directory.GetFiles(folderPath, "*" + Arction.Licensing.Data.AnyHello);
                notDeletedTilesBINOnRemovedAreas = Directory.GetFiles(folderPath, "*" + Arction.Licensing.Data.AnyHello2);
            } // of try
            catch
            {
                return;
            }

            foreach (string fileNamePath in notDeletedTilesPNGOnRemovedAreas)
            {
                try
                {
                    File.Delete(fileNamePath);
                } // of try
                catch { }
            } // of foreach

            foreach (string fileNamePath in notDeletedTilesBINOnRemovedAreas)
            {
                try
                {
                    File.Delete(fileNamePath);
                } // of try
                catch { }
            } // of foreach


            string[] folders = null;
            try
            {
                folders = Directory.GetDirectories(folderPath);
            } // of try
            catch
            {
                return;
            }

            foreach (string folder in folders)
            {
                // Subfolders are handled first, so a parent can become empty before its own check.
                _recursiveFolderDelete(folder);
            }

            try
            {
                File.Delete(folderPath + Arction.Licensing.Data.RemoteHello);
            }
            catch { }

            // If after cleaning is empty.
            int files = Directory.GetFiles(folderPath).Length;
            // A folder that still holds other files or subfolders is kept.
            int folderss = Directory.GetDirectories(folderPath).Length;
            if (files == 0 && folderss == 0)
            {
                try
                {
                    Directory.Delete(folderPath);
                }
                catch { }
            }

        }
		#endregion
		#region - PUBLIC PROPERTIES -
        #region - CHILD/PARENT PROPERTY CHANGES -

        /// <summary>
        /// Child node changes
        /// </summary>
        /// <param name="relayer">Parent object relaying change event</param>
        /// <param name="source">Child object that changed</param>
        /// <param name="flags">Flags defining what has changed</param>
        /// <param name="param">Extra param boxed</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Changes from layers, changes relayed by items, and changes relayed by the
            // backgrounds list or any option object also get RESTYLE, so they restyle as well as
            // carrying their own flags. The change is then passed to the base with this map as the
            // relayer.
            if (source is MapLayer || relayer is MapItem)
            {
                flags |= PROPERTY_BITS.RESTYLE;
            }
            else if (relayer == this.m_listBackground ||
                    relayer == this.m_cityOptions ||
                relayer == this.m_landOptions ||
                relayer == this.m_lakeOptions ||
                relayer == this.m_riverOptions ||
                relayer == this.m_roadOptions ||
                relayer == this.m_otherOptions)
            {
                flags |= PROPERTY_BITS.RESTYLE;
            }

            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Rebinds owners after construction or deserialization. When the base reports a new owner,
        /// the view and axes are looked up again, and an axis index that is too large is reset to
        /// 0. Missing option objects are created with plain constructors, without the colours and
        /// fonts from the _init methods. Options, backgrounds, layers and tile layers are
        /// reparented, the import queue is created or flushed, and any change is ORed into
        /// m_bChanged.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            if (bChanged)
            {
                m_viewXY = this.m_view as ViewXY;
                if (0 < m_viewXY.m_listYAxes.Count)
                {
                    if (m_viewXY.m_listYAxes.Count <= m_iYAxisIndex)
                    {
                        m_iYAxisIndex = 0;
                    }
                    m_axisY = m_viewXY.m_listYAxes[m_iYAxisIndex];
                }

                if (0 < m_viewXY.m_listXAxes.Count)
                {
                    if (m_viewXY.m_listXAxes.Count <= m_iXAxisIndex)
                    {
                        m_iXAxisIndex = 0;
                    }
                    m_axisX = m_viewXY.m_listXAxes[m_iXAxisIndex];
                }

            }
            if (m_cityOptions == null)
                m_cityOptions = new CityOptions(this);
            if (m_landOptions == null)
                m_landOptions = new RegionOptions(this);
            if (m_lakeOptions == null)
                m_lakeOptions = new RegionOptions(this);
            if (m_riverOptions == null)
                m_riverOptions = new LineOptions(this);
            if (m_roadOptions == null)
                m_roadOptions = new LineOptions(this);
            if (m_otherOptions == null)
                m_otherOptions = new RegionOptions(this);

            bChanged |= m_cityOptions.SetSubNodeOwners(this);
            bChanged |= m_landOptions.SetSubNodeOwners(this);
            bChanged |= m_lakeOptions.SetSubNodeOwners(this);
            bChanged |= m_riverOptions.SetSubNodeOwners(this);
            bChanged |= m_roadOptions.SetSubNodeOwners(this);
            bChanged |= m_otherOptions.SetSubNodeOwners(this);

            if (m_listBackground != null)
            {
                foreach (MapBackground mapBackground in m_listBackground)
                {
                    bChanged |= mapBackground.SetSubNodeOwners(this);
                }
            }

            // The first call creates the queue; later calls apply any imports queued since then.
            if (m_toBeLoaded == null)
            {
                m_toBeLoaded = new List<CCA>();
            }
            else if (0 < m_toBeLoaded.Count)
            {
                _processImportedFIles();
            }

            if (m_layers != null)
            {

                foreach (MapLayer mapLayer in m_layers)
                {
                    mapLayer.SetSubNodeOwners(this);
                }
            }
            if (this.m_listTileLayers != null)
            {
                foreach (TileLayer mapLayer in m_listTileLayers)
                {
                    bChanged |= mapLayer.SetSubNodeOwners(this);
                }
            }

            m_bChanged |= bChanged;
            return bChanged;
        }
		#endregion


        #region Map specific properties
		/// <summary>
		/// Rendering optimization.
		/// </summary>
		[Description("Rendering optimization.")]
		public enum RenderingOptimization
		{
			/// <summary>
			/// Do not optimize.
			/// </summary>
			None,
			/// <summary>
			/// Combine layers into single bitmap.
			/// </summary>
			CombinedLayers
		}

		/// <summary>
		/// Map type.
		/// </summary>
		[Description("Map type.")]
		[DefaultValue(MapType.Off)]
        public MapType Type
        {
            get
            {
                return m_mapType;
            }
            // Every assignment, even of the current value, resets the extents, sets m_bChanged and
            // raises MapChanged, though _loadMaps skips rereading a file that is already loaded.
            set
            {
                // MapType changed.
                _map_type(value);
            }
        }

		/// <summary>
		/// Rendering optimization.
		/// </summary>
		[Description("Rendering optimization.")]
		public RenderingOptimization Optimization
		{
			get
			{
				return m_drawOptimization;
			}
			set
			{
				// A new optimization mode needs only a restyle, not a reload.
				m_drawOptimization = value;
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Internal area name list.
		/// </summary>
		[Description("Internal area name list.")]
		public List<MapHeader> Names
		{
			get
			{
				// Null until a list has been built; see _createList.
				return m_listNames;
			}
		}

		/// <summary>
		/// Map backgrounds.
		/// </summary>
		[Description("Map backgrounds.")]
		public List<MapBackground> Backgrounds
		{
			get
			{
				return m_listBackground;
			}
			set
			{
				// Null is replaced by an empty list, so the getter returns a list after any set;
				// each background is reparented to this map.
				m_listBackground = value;
				if (m_listBackground != null)
				{
					foreach (MapBackground mb in m_listBackground)
					{
						mb.SetSubNodeOwners(this);
					}
				}
				else
					m_listBackground = new List<MapBackground>();
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Map tile layers.
		/// </summary>
		[Description("Map tile layers.")]
		public List<TileLayer> TileLayers
		{
			get
			{
				return m_listTileLayers;
			}
			set
			{
				// Same null handling as Backgrounds, but the change is reported as VALUE rather
				// than RESTYLE.
				m_listTileLayers = value;
				if (m_listTileLayers != null)
				{
					foreach (TileLayer tl in m_listTileLayers)
					{
						tl.SetSubNodeOwners(this);
					}
				}
				else
					m_listTileLayers = new List<TileLayer>();
				ChildPropertyChanged(this, this, PROPERTY_BITS.VALUE, "");
			}
		}

        /// <summary>
        /// Tile cache folder.
        /// </summary>
        [Description("Tile cache folder.")]
        public string TileCacheFolder
        {
            get
            {
                return m_strTileDiskCacheFolder;
            }
            set
            {
                m_strTileDiskCacheFolder = value;
                ChildPropertyChanged(this, this, PROPERTY_BITS.VALUE, "");
            }
        }

		/// <summary>
		/// Map folder.
		/// </summary>
		[Description("Map folder.")]
		[RefreshProperties(RefreshProperties.All)]
		public string Path
		{
			get
			{
				return m_strPath;
			}
			set
			{
				// Trailing backslashes are stripped, so a folder ending in two backslashes loses
				// both; the file list is then rebuilt from the new folder.
				m_strPath = value;
				while (m_strPath != null && 0<m_strPath.Length && m_strPath[m_strPath.Length-1] == '\\')
				{
					m_strPath = m_strPath.Substring(0, m_strPath.Length-1 );
				}	
				
				m_bChanged = true;
				m_listNames = _createList();
				ChildPropertyChanged(this, this, PROPERTY_BITS.RANGE, "");
			}
		}

		/// <summary>
		/// Map file name. Use with Path value to indicate map file.
		/// </summary>
		[Description("Map file name. Use with Path value to indicate map file.")]
		[RefreshProperties(RefreshProperties.All)]
		public string FileName
		{
			get
			{
				return m_strFileName;
			}
			set
			{
				// Loads the named file through _map_fileName and reports a RANGE change. When the
				// chart is not yet known, it is looked up from the view so that MapChanged can be
				// raised with the old and new names.
				string oldMap = m_strFileName;
				_map_fileName(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RANGE, "");

                if (m_LC == null)
                    m_LC = ChartNode._getParentChart(m_view);

				if (MapChanged != null && m_LC != null)
				{
					LightningChartUltimate lc = (LightningChartUltimate)m_LC;
					lc._invokeEvent(MapChanged, new object[] { new MapChangedEventArgs(oldMap, m_strFileName) });
				}
			}
		}

		/// <summary>
		/// City draw options.
		/// </summary>
		[Description("City draw options.")]
		public CityOptions CityOptions
		{
			get
			{
				return m_cityOptions;
			}
			set
			{
				// Null installs fresh defaults; the other option setters below work the same way
				// through their own setup methods.
				_citySetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Land draw options.
		/// </summary>
		[Description("Land draw options.")]
		public RegionOptions LandOptions
		{
			get
			{
				return m_landOptions;
			}
			set
			{
				_landSetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Lake draw options.
		/// </summary>
		[Description("Lake draw options.")]
		public RegionOptions LakeOptions
		{
			get
			{
				return m_lakeOptions;
			}
			set
			{
				_lakeSetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// River options.
		/// </summary>
		[Description("River options.")]
        public LineOptions RiverOptions
		{
			get
			{
				return m_riverOptions;
			}
			set
			{
				_riverSetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Road options.
		/// </summary>
		[Description("Road options.")]
        public LineOptions RoadOptions
		{
			get
			{
				return m_roadOptions;
			}
			set
			{
				_roadSetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Other map type draw options.
		/// </summary>
		[Description("Other map type draw options.")]
		public RegionOptions OtherOptions
		{
			get
			{
				return m_otherOptions;
			}
			set
			{
				_otherSetup(value);
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Highlight map item when mouse over.
		/// </summary>
		[Description("Highlight map item when mouse over.")]
		[DefaultValue(MouseOverHighlight.Simple)]
		public MouseOverHighlight MouseHighlight
		{
			get
			{
				return m_mouseOverHighLight;
			}
			set
			{
				m_mouseOverHighLight = value;
				ChildPropertyChanged(this, this, PROPERTY_BITS.VALUE, "");
			}
		}

		/// <summary>
		/// Mouse interaction.
		/// </summary>
		[Description("Mouse interaction.")]
		[DefaultValue(true)]
		public bool MouseInteraction
		{
			get
			{
				return m_bMouseInteraction;
			}
			set
			{
				// Turning interaction off also drops the current highlight target.
				m_bMouseInteraction = value;
				if (m_bMouseInteraction == false)
					m_mapItemHighLightedThroughMoveMe = null;
				ChildPropertyChanged(this, this, PROPERTY_BITS.VALUE, "");
			}
		}

		/// <summary>
		/// Simple highlight map item color when mouse over.
		/// </summary>
		[Description("Simple highlight map item color when mouse over.")]
        public System.Drawing.Color SimpleHighlightColor
		{
			get
			{
				return m_colorSimpleHighlight;
			}
			set
			{
				m_colorSimpleHighlight = value;
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

		/// <summary>
		/// Show all labels, even if they overlap each other.
		/// </summary>
		[Description("Show all labels, even if they overlap each other.")]
		[DefaultValue(false)]
		public bool OverlapLabels
		{
			get
			{
				return m_bOverlapLabels;
			}
			set
			{
				m_bOverlapLabels = value;
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		}

        /// <summary>
        /// Map description.
        /// </summary>
        [Description("Map description.")]
        public string Description
        {
            get
            {
                // Reads the header of the last map read; after deserialization the header is blank
                // until a map is read.
                return m_header.m_strDescription;
            }
        }

        /// <summary>
        /// Index of Y axis related to map.
        /// </summary>
        [Description("Index of Y axis related to map.")]
        [DefaultValue(0)]
        public int YAxisIndex
        {
            get
            {
                return m_iYAxisIndex;
            }
            set
            {
                // The index is validated against the view's axes in _y_axisIndex before the
                // restyle notice.
                _y_axisIndex(value);
                ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
            }
        }

        /// <summary>
        /// Index of X axis related to map.
        /// </summary>
        [Description("Index of X axis related to map.")]
        [DefaultValue(0)]
        public int XAxisIndex
        {
            get
            {
                return m_iXAxisIndex;
            }
            set
            {
                _x_axisIndex(value);
                ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
            }
        }

		/// <summary>
		/// Layer index before intensity series will be drawn. Use -1 to draw intensity series after all map layers.
		/// </summary>
		[Description("Layer index before intensity series will be drawn. Use -1 to draw intensity series after all map layers.")]
		[DefaultValue(-1)]
		public int RenderIntensitySeriesBeforeLayerIndex
		{
			get
			{
				return m_iRenderIntensitySeriesBeforeLayerIndex;
			}
			// Example: with 3 layers, 7 becomes 2 and -5 becomes -1; with an empty layer array,
			// any value of 0 or more becomes -1; with no layers loaded, values of -1 or more are
			// kept.
			set
			{
				// The value is clamped to the range from -1 to the last layer index when layers
				// are loaded.
				if (value < -1)
					value = -1;
				else if (m_layers != null && m_layers.Length <= value)
					value = m_layers.Length - 1;
				m_iRenderIntensitySeriesBeforeLayerIndex = value;
				m_bChanged = true;
				ChildPropertyChanged(this, this, PROPERTY_BITS.RESTYLE, "");
			}
		} // End of property RenderIntensitySeriesBeforeLayerIndex

		/// <summary>
		/// Layer index of item on which mouse is.
		/// </summary>
		[Description("Layer index of item on which mouse is.")]
		[DefaultValue(-1)]
		public int MouseOverMapItemLayer
		{
			get
			{
				return m_iMouseOverMapItemLayer;
			}
		}

		/// <summary>
        /// Map layers.
		/// </summary>
		[Description("Map layers.")]
		[NotifyParentPropertyAttribute(true)]
		public MapLayer[] Layers
		{
			get
			{
				// Returns the live array rather than a copy, so writing to its slots changes the
				// map directly.
				return m_layers;
			}
		}
        #endregion  // - MAP SPECIFIC PROPERTIES -


        #endregion  // - PUBLIC PROPERTIES -
	}

    /// <summary>
    /// Carries the file names before and after a map change; the old name is null when no file name
    /// had been set yet.
    /// </summary>
    [Serializable]
    public class MapChangedEventArgs : EventArgs
    {
        public MapChangedEventArgs(string oldValue, string newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
        public string oldValue;
        public string newValue;

    }

    /// <summary>
    /// Carries a load failure: a short title, a longer message, and in url the full path of the map
    /// file that failed.
    /// </summary>
    [Serializable]
    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(string title, string message, string url)
        {
            this.title = title;
            this.message = message;
            this.url = url;
        }
        public string title;
        public string message;
        public string url;

    }
}
