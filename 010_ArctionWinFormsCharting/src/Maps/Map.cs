/*
 * Holds a geographic map inside an XY chart view. It reads layered map data from compressed .lcm
 * files in a map folder, keeps the layers, their items and the visible window, and exposes style
 * options, backgrounds and tile layers. Setting Type or FileName resets the coordinate ranges,
 * resolves the file and calls LoadMap, which inflates the file and builds layers through
 * ReadLayers and ReadLayer. Shapefile imports are checked at once but only queued;
 * ProcessPendingImports converts them again and inserts or replaces layers after a successful
 * load, or when YEC attaches the map to an owner. Property setters report changes through WEC, Fit
 * and Center move the assigned X and Y axis ranges, and Dispose, ClearMapData and
 * DisposeRenderData release item and render data at different depths.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Map container.
	/// </summary>
	[Serializable, Description("Map container."), TypeConverter(typeof(GeneralTypeConverter))]
	public partial class Map : ChartNode
	{
		/// <summary>
		/// Map type.
		/// </summary>
		[Description("Map type.")]
		public enum MapType
		{
			Off,
			AustraliaMid,
			CanadaUSAStatesMid,
			EuropeLow,
			EuropeMid,
			EuropeHigh,
			Other,
			USALakesRiversMid,
			USALakesRiversHigh,
			USAStatesLakesRiversMid,
			USAStatesLakesRiversHigh,
			USAStatesLakesRiversRoadsMid,
			WorldLow,
			WorldMid,
			WorldHigh,
			WorldLakesRiversLow,
			WorldLakesRiversMid,
			NorthAmericaLow,
			NorthAmericaMid,
			NorthAmericaHigh,
			// The chart's other spellings of Off (written for this build from its callers).
			None = Off,
			Disabled = Off,
		}

		/// <summary>
		/// Rendering optimization.
		/// </summary>
		[Description("Rendering optimization.")]
		public enum RenderingOptimization
		{
			/// <summary>
			/// No optimization rendering.
			/// </summary>
			None,

			/// <summary>
			/// Use combined layers rendering. For large maps with many map layers use combined layers rendering to reduce
			/// texture switching.
			/// </summary>
			CombinedLayers
		}

		/// <summary>
		/// The delegate to use for handlers that receive the LoadError event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the LoadError event.")]
		public delegate void LoadErrorEventHandler(object sender, LoadErrorEventArgs e);
		/// <summary>
		/// The delegate to use for handlers that receive the MapChanged event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MapChanged event.")]
		public delegate void MapChangedEventHandler(object sender, MapChangedEventArgs e);
		/// <summary>
		/// The delegate to use for handlers that receive the MouseDownOnMapItem event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MouseDownOnMapItem event.")]
		public delegate void MouseDownOnMapItemEventHandler(object sender, MapItemMouseActionEventArgs e);
		/// <summary>
		/// The delegate to use for handlers that receive the MouseOverOffMapItem event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MouseOverOffMapItem event.")]
		public delegate void MouseOverOffMapItemEventHandler(object sender, MapItemMouseActionEventArgs e);
		/// <summary>
		/// The delegate to use for handlers that receive the MouseOverOnMapItem event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MouseOverOnMapItem event.")]
		public delegate void MouseOverOnMapItemEventHandler(object sender, MapItemMouseActionEventArgs e);


		/// <summary>
		/// Draw style.
		/// </summary>
		[Description("Draw style.")]
		public enum DrawStyle
		{
			/// <summary>
			/// Method = Off, Don't draw.
			/// </summary>
			Off,
			/// <summary>
			/// Method = Options, Use Map options.
			/// </summary>
			Options,
			/// <summary>
			/// Method = Individual, Use item options.
			/// </summary>
			Individual,
			// The chart's other spelling of Off (written for this build from its callers).
			Disabled = Off
		}

		/// <summary>
		/// Tells ProcessPendingImports how to apply a queued import: NewLayer goes through
		/// InsertImportedLayer, which shifts later layers up by one, and ReplaceLayer goes through
		/// ReplaceImportedLayer, which overwrites the layer at LayerIndex in place.
		/// </summary>
		private enum ImportAction
		{
			NewLayer,
			ReplaceLayer
		}

		/// <summary>
		/// One queued shapefile import, as recorded by ImportNewLayer or ImportReplaceLayer. It
		/// holds only paths, the target index and the action, so ProcessPendingImports runs the
		/// conversion again when it replays the entry.
		/// </summary>
		private struct PendingImport
		{
			public string ShpFile;
			public string ConfigFile;
			/// <summary>
			/// When true, ProcessPendingImports deletes ConfigFile after applying the import. The
			/// overloads without a config file copy this flag from the converter, and the overloads
			/// that take a caller's config file always set it to false, so a caller's file is never
			/// deleted.
			/// </summary>
			public bool DeleteConfigFile;
			public int LayerIndex;
			public ImportAction Action;
		}

		/// <summary>
		/// Highest map file version accepted. ReadMapStream, InsertImportedLayer and
		/// ReplaceImportedLayer read a leading int and stop when it is larger; for example, a file
		/// whose version is 2 is rejected.
		/// </summary>
		private const int MaxMapFileVersion = 1;

		internal static Color s_colorLandFill = Color.White;
		internal static Color s_colorLandGradient = Color.Gray;
		internal static Color s_colorLandLine = Color.Black;
		internal static Color s_colorLakeFill = Color.FromArgb(255, 0, 128, 255);
		internal static Color s_colorLakeGradient = Color.FromArgb(255, 0, 128, 192);
		/// <summary>
		/// River lines use the lake gradient color with its alpha forced to 255.
		/// </summary>
		internal static Color s_colorRiver = Color.FromArgb(255, s_colorLakeGradient);
		internal static Color s_colorRoad = Color.Black;
		internal static Color s_colorOtherFill = Color.FromArgb(255, 255, 255);
		internal static Color s_colorOtherGradient = Color.FromArgb(200, 200, 200);

		/// <summary>
		/// Queue that the Import methods fill and ProcessPendingImports empties. It is not
		/// serialized; OnDeserialized leaves it null, and YEC recreates it when it is null.
		/// </summary>
		[NonSerialized]
		private List<PendingImport> m_listPendingImports;
		[NonSerialized]
		internal MapHeader m_mapHeader;
		[NonSerialized]
		internal ViewXY m_viewXY;
		/// <summary>
		/// Serialized, and defaults to Off. While it is Off, ReadMapHeaders returns null, and
		/// SetMapType and SetFileName skip LoadMap.
		/// </summary>
		internal MapType m_mapType;
		[NonSerialized]
		internal List<MapHeader> m_listMapHeaders;
		internal string m_strPath;
		internal string m_strFileName;
		internal CityOptions m_cityOptions;
		internal RegionOptions m_landOptions;
		internal RegionOptions m_lakeOptions;
		internal LineOptions m_riverOptions;
		internal LineOptions m_roadOptions;
		internal RegionOptions m_otherOptions;
		/// <summary>
		/// Fit sets this when it cannot apply a range, because there is no view, no zoom options or
		/// too small an O.au. Fit clears it when it goes on to set the axis ranges.
		/// </summary>
		internal bool m_bChartHasFaultySize;
		internal bool m_bOverlapLabels;
		internal int m_iYAxisIndex;
		internal int m_iXAxisIndex;
		[NonSerialized]
		internal MapLayer[] m_aChartLayers;
		[NonSerialized]
		internal bool m_bUpdateRenderList;
		[NonSerialized]
		internal bool m_bForceYAxisScaling;
		[NonSerialized]
		internal List<PointFloat>[] m_aPointLists;
		[NonSerialized]
		internal City[] m_aCities;
		[NonSerialized]
		internal List<TileLayer> m_listActiveTileLayers;
		[NonSerialized]
		internal bool m_bFaultyDataExists;
		[NonSerialized]
		internal bool m_bDisposeMapOnRedraw;
		[NonSerialized]
		internal MapItem m_mouseOverMapItem;
		[NonSerialized]
		internal MapLayer m_mouseOverLayer;
		[NonSerialized]
		internal bool m_bInternalStateA;
		[NonSerialized]
		internal bool m_bInternalStateB;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_listBatchTexts;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_listBatchTextsSecondary;
		[NonSerialized]
		internal string m_strLoadedMapFile;
		[NonSerialized]
		internal string m_strFailedMapFile;
		[NonSerialized]
		internal AxisY m_axisY;
		[NonSerialized]
		internal AxisX m_axisX;
		/// <summary>
		/// Item id counter for ReadLayer. It is reset to 0 before each layer is read, so item ids
		/// are numbered from 0 within each layer rather than across the map.
		/// </summary>
		private int m_iMapItemId;
		[NonSerialized]
		internal int m_iMouseDeltaX;
		[NonSerialized]
		internal int m_iMouseDeltaY;
		[NonSerialized]
		private int m_iMouseMoveCount;
		[NonSerialized]
		private PointInt m_pointLastMouse;
		[NonSerialized]
		internal int m_iCombinedLayersId = -1;
		internal RenderingOptimization m_drawOptimization = RenderingOptimization.CombinedLayers;
		/// <summary>
		/// The tile cache folder defaults to the system temporary folder.
		/// </summary>
		internal string m_strTileDiskCacheFolder = System.IO.Path.GetTempPath();
		internal MouseOverHighlight m_mouseOverHighLight = MouseOverHighlight.Simple;
		internal bool m_bMouseInteraction = true;
		internal Color m_colorSimpleHighlight = Color.FromArgb(100, Color.Lime);
		internal int m_iRenderIntensitySeriesBeforeLayerIndex = -1;
		internal int m_iMouseOverMapItemLayer = -1;
		[NonSerialized]
		internal double m_dViewXMin = -180.0;
		[NonSerialized]
		internal double m_dViewXMax = 180.0;
		[NonSerialized]
		internal double m_dViewYMin = -90.0;
		[NonSerialized]
		internal double m_dViewYMax = 90.0;
		[NonSerialized]
		internal double m_dXMin = -180.0;
		[NonSerialized]
		internal double m_dXMax = 180.0;
		[NonSerialized]
		internal double m_dYMin = -90.0;
		[NonSerialized]
		internal double m_dYMax = 90.0;
		/// <summary>
		/// Used only by Fit, to skip the first call that arrives while O.au equals 1000.
		/// </summary>
		private bool firstime = true;
		[NonSerialized]
		private PointInt m_pointMouseStart = new PointInt(0, 0);
		internal List<MapBackground> m_listBackground = new List<MapBackground>();
		internal List<TileLayer> m_listTileLayers = new List<TileLayer>();

		public Map()
		{
			// Parameterless path: no axes are assigned, so Fit, Center and the LoadMap calls in
			// the setters find them null.
			Initialize();
		}

		public Map(IChartNode owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// The axes are stored before the view is resolved so that the aspect-ratio check below
			// can see them.
			m_axisY = axisY;
			m_axisX = axisX;

			m_viewXY = M as ViewXY;
			if (m_viewXY != null)
			{
				if (m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
				{
					// Mouse scaling on each axis is allowed exactly when the view's aspect ratio
					// setting is Off; any other ratio setting turns it off for both axes.
					m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
					m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
				}
			}

			Initialize();
		}

		private void SetMapType(MapType mapType)
		{
			// The old name is kept so that MapChanged can report the old and new map names.
			string oldFileName = m_strFileName;
			m_mapType = mapType;
			// The data bounds and the view window go back to the full globe before the new map is
			// loaded, so ranges left over from the previous map do not carry into the new one.
			m_dYMax = 90.0;
			m_dYMin = -90.0;
			m_dXMin = -180.0;
			m_dXMax = 180.0;
			m_dViewYMin = -90.0;
			m_dViewYMax = 90.0;
			m_dViewXMin = -180.0;
			m_dViewXMax = 180.0;
			// The enum name becomes the file name that LoadMap looks for; for example, WorldMid
			// loads WorldMid.lcm from m_strPath.
			m_strFileName = m_mapType.ToString();
			m_viewXY = M as ViewXY;
			if (m_viewXY != null)
			{
				if (m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
				{
					m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
					m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
					// A load happens only when the map sits in a ViewXY with zoom options, the
					// type is not Off and both axes are set; otherwise only the fields change.
					LoadMap(true);
				}
			}
			m_bUpdateRenderList = true;
			// Reports the change with the same 0x400 flag that the FileName and Path setters pass.
			WEC(this, this, 0x400 | 0, "");
			if (MapChanged != null)
			{
				// MapChanged is raised only when it has handlers and ExtensionsClass.SB(O, false)
				// returns true; the handlers are reached through O.QNC with this map as the
				// sender.
				if (ExtensionsClass.SB(O, false))
				{
					MapChangedEventArgs eventArgs = new MapChangedEventArgs();
					eventArgs.NewMapName = m_strFileName;
					eventArgs.OldMapName = oldFileName;
					O.QNC(MapChanged, new object[] { this, eventArgs });
				}
			}
		}

		private void ResolveMapTypeFromFileName()
		{
			// The comparison is exact and case sensitive against enum names. Any name not listed
			// here, for example "worldmid" or a custom file such as "Harbor", leaves the type as
			// Other.
			if (MapType.AustraliaMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.AustraliaMid;
			}
			else if (MapType.CanadaUSAStatesMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.CanadaUSAStatesMid;
			}
			else if (MapType.EuropeLow.ToString() == m_strFileName)
			{
				m_mapType = MapType.EuropeLow;
			}
			else if (MapType.EuropeMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.EuropeMid;
			}
			else if (MapType.EuropeHigh.ToString() == m_strFileName)
			{
				m_mapType = MapType.EuropeHigh;
			}
			else if (MapType.NorthAmericaLow.ToString() == m_strFileName)
			{
				m_mapType = MapType.NorthAmericaLow;
			}
			else if (MapType.NorthAmericaMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.NorthAmericaMid;
			}
			else if (MapType.NorthAmericaHigh.ToString() == m_strFileName)
			{
				m_mapType = MapType.NorthAmericaHigh;
			}
			else if (MapType.USALakesRiversMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.USALakesRiversMid;
			}
			else if (MapType.USALakesRiversHigh.ToString() == m_strFileName)
			{
				m_mapType = MapType.USALakesRiversHigh;
			}
			else if (MapType.USAStatesLakesRiversMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.USAStatesLakesRiversMid;
			}
			else if (MapType.USAStatesLakesRiversHigh.ToString() == m_strFileName)
			{
				m_mapType = MapType.USAStatesLakesRiversHigh;
			}
			else if (MapType.USAStatesLakesRiversRoadsMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.USAStatesLakesRiversRoadsMid;
			}
			else if (MapType.WorldMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.WorldMid;
			}
			else if (MapType.WorldHigh.ToString() == m_strFileName)
			{
				m_mapType = MapType.WorldHigh;
			}
			else if (MapType.WorldLakesRiversLow.ToString() == m_strFileName)
			{
				m_mapType = MapType.WorldLakesRiversLow;
			}
			else if (MapType.WorldLakesRiversMid.ToString() == m_strFileName)
			{
				m_mapType = MapType.WorldLakesRiversMid;
			}
			else
			{
				m_mapType = MapType.Other;
			}
		}

		private void SetFileName(string fileName)
		{
			// Only the bare name is kept; for example, a value of "C:\Maps\EuropeMid.lcm" stores
			// "EuropeMid", the type resolves to EuropeMid, and LoadMap then combines that name
			// with m_strPath and ".lcm".
			m_strFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
			// The type is resolved before the axes are checked, because a resolved type of Off
			// would block the load below.
			m_bUpdateRenderList = true;
			ResolveMapTypeFromFileName();
			m_dYMax = 90.0;
			m_dYMin = -90.0;
			m_dXMin = -180.0;
			m_dXMax = 180.0;
			m_dViewYMin = -90.0;
			m_dViewYMax = 90.0;
			m_dViewXMin = -180.0;
			m_dViewXMax = 180.0;
			m_viewXY = M as ViewXY;

			if (m_viewXY != null)
			{
				if (m_viewXY.m_zoomPanOptions != null && m_mapType != MapType.Off && m_axisY != null && m_axisX != null)
				{
					m_axisX.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
					m_axisY.m_bAllowMouseScaling = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off;
					LoadMap(true);
				}
			}
		}

		private void SetCityOptions(CityOptions options)
		{
			// Assigning the object already held does nothing; without this check, the object would
			// be disposed and then reattached.
			if (options == m_cityOptions)
			{
				return;
			}
			// The map owns its option objects: the one being replaced is disposed, even if a
			// caller still holds a reference to it.
			if (m_cityOptions != null && m_cityOptions != options)
			{
				m_cityOptions.Dispose();
			}
			m_cityOptions = options;

			if (m_cityOptions != null)
			{
				// A new options object is attached to this map through YEC; null is never stored,
				// because a fresh default set takes its place.
				m_cityOptions.YEC(this);
			}
			else
			{
				CreateDefaultCityOptions();
			}
		}

		private void SetLandOptions(RegionOptions options)
		{
			if (options == m_landOptions)
			{
				return;
			}
			if (m_landOptions != null && m_landOptions != options)
			{
				m_landOptions.Dispose();
			}
			m_landOptions = options;

			if (m_landOptions != null)
			{
				m_landOptions.YEC(this);
			}
			else
			{
				CreateDefaultLandOptions();
			}

		}

		private void SetLakeOptions(RegionOptions options)
		{
			if (options == m_lakeOptions)
			{
				return;
			}
			if (m_lakeOptions != null && m_lakeOptions != options)
			{
				m_lakeOptions.Dispose();
			}
			m_lakeOptions = options;

			if (m_lakeOptions != null)
			{
				m_lakeOptions.YEC(this);
			}
			else
			{
				CreateDefaultLakeOptions();
			}

		}

		private void SetRiverOptions(LineOptions options)
		{
			if (options == m_riverOptions)
			{
				return;
			}

			if (m_riverOptions != null && m_riverOptions != options)
			{
				m_riverOptions.Dispose();
			}
			m_riverOptions = options;
			if (m_riverOptions != null)
			{
				m_riverOptions.YEC(this);
			}
			else
			{
				CreateDefaultRiverOptions();
			}
		}

		private void SetRoadOptions(LineOptions options)
		{
			if (options == m_roadOptions)
				return;

			if (m_roadOptions != null && m_roadOptions != options)
				m_roadOptions.Dispose();
			m_roadOptions = options;

			if (m_roadOptions != null)
				m_roadOptions.YEC(this);
			else
				CreateDefaultRoadOptions();
		}

		private void SetOtherOptions(RegionOptions options)
		{
			if (options == m_otherOptions)
			{
				return;
			}
			if (m_otherOptions != null && m_otherOptions != options)
			{
				m_otherOptions.Dispose();
			}
			m_otherOptions = options;

			if (m_otherOptions != null)
			{
				m_otherOptions.YEC(this);
			}
			else
			{
				CreateDefaultOtherOptions();
			}
		}

		private void SetYAxisIndex(int index)
		{
			// The index is resolved against the owning view's Y axes. An index outside 0..Count-1
			// falls back to 0; for example, with 3 Y axes, an index of 5 or -1 stores 0 and
			// selects the first axis.
			m_viewXY = M as ViewXY;
			if (m_viewXY != null)
			{
				// When the view has no Y axes, or the map is not in a ViewXY, both the stored
				// index and the axis stay as they were.
				if (m_viewXY.m_listYAxes != null && m_viewXY.m_listYAxes.Count > 0)
				{
					if (index >= 0 && index < m_viewXY.m_listYAxes.Count)
					{
						m_iYAxisIndex = index;
					}
					else
					{
						m_iYAxisIndex = 0;
					}
					m_axisY = m_viewXY.m_listYAxes[m_iYAxisIndex];
				}
			}
			m_bUpdateRenderList = true;
		}

		private void SetXAxisIndex(int index)
		{
			// Same rule as SetYAxisIndex, applied to the view's X axes; an out-of-range index
			// stores 0.
			m_viewXY = M as ViewXY;
			if (m_viewXY != null)
			{
				if (m_viewXY.m_listXAxes != null && m_viewXY.m_listXAxes.Count > 0)
				{
					if (index >= 0 && index < m_viewXY.m_listXAxes.Count)
					{
						m_iXAxisIndex = index;
					}
					else
					{
						m_iXAxisIndex = 0;
					}
					m_axisX = m_viewXY.m_listXAxes[m_iXAxisIndex];
				}
			}
			m_bUpdateRenderList = true;
		}

		private void Initialize()
		{
			// Builds all the state that a new map needs before any property setter runs: a header,
			// a background list, the six default option sets, the map folder, the header list, and
			// the queues.
			m_mapHeader = new MapHeader();
			m_listBackground = new List<MapBackground>();
			CreateDefaultCityOptions();
			CreateDefaultLandOptions();
			CreateDefaultLakeOptions();
			CreateDefaultRiverOptions();
			CreateDefaultRoadOptions();
			CreateDefaultOtherOptions();

			string Text;
			Text = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			// Default map folder: a fixed subfolder of the common application data folder. The
			// Path setter can replace it.
			m_strPath = System.IO.Path.Combine(Text, "LorroNix", "LightningChartUltimate", "Maps");
			// m_mapType has not been assigned at this point, so it is Off and this returns null;
			// Names stays null until RefreshMapList or the Path setter reads the folder again.
			m_listMapHeaders = ReadMapHeaders();
			m_listActiveTileLayers = new List<TileLayer>();
			m_listPendingImports = new List<PendingImport>();
		}

		private void CreateDefaultCityOptions()
		{
			// Each CreateDefault method first disposes any options object already held, so it can
			// also be used to reset a set.
			if (m_cityOptions != null)
			{
				m_cityOptions.Dispose();
			}
			m_cityOptions = new CityOptions(this);
		}

		private void CreateDefaultLandOptions()
		{
			if (m_landOptions != null)
			{
				m_landOptions.Dispose();
			}
			m_landOptions = new RegionOptions(this);
			// Land is drawn with a linear gradient from white to gray and antialiased black
			// outlines 1.8 wide.
			m_landOptions.m_fill.m_enumGradientFillType = GradientFill.Linear;
			m_landOptions.m_fill.m_color = s_colorLandFill;
			m_landOptions.m_fill.m_colorGradient = s_colorLandGradient;
			// The font that the new RegionOptions created is disposed before it is replaced, so
			// each default set holds only one font.
			if (m_landOptions.m_itemNameTextStyle.m_font != null)
			{
				m_landOptions.m_itemNameTextStyle.m_font.Dispose();
			}
			m_landOptions.m_itemNameTextStyle.m_font = EB.C(DB.MC);
			m_landOptions.m_lineStyle.m_color = s_colorLandLine;
			m_landOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			m_landOptions.m_lineStyle.m_fWidth = 1.8f;
		}

		private void CreateDefaultLakeOptions()
		{
			if (m_lakeOptions != null)
			{
				m_lakeOptions.Dispose();
			}
			m_lakeOptions = new RegionOptions(this);
			// Lakes use a radial blue gradient and no outline; the outline color still gets the
			// gradient color in case the outline is turned on.
			m_lakeOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
			m_lakeOptions.m_fill.m_color = s_colorLakeFill;
			m_lakeOptions.m_fill.m_colorGradient = s_colorLakeGradient;
			if (m_lakeOptions.m_itemNameTextStyle.m_font != null)
			{
				m_lakeOptions.m_itemNameTextStyle.m_font.Dispose();
			}
			m_lakeOptions.m_itemNameTextStyle.m_font = EB.C(DB.NC);
			m_lakeOptions.m_bShowLine = false;
			m_lakeOptions.m_lineStyle.m_color = s_colorLakeGradient;
		}

		private void CreateDefaultRiverOptions()
		{
			if (m_riverOptions != null)
			{
				m_riverOptions.Dispose();
			}
			m_riverOptions = new LineOptions(this);
			// Rivers take s_colorRiver; their label font is replaced in the same
			// dispose-then-assign way as the region options.
			m_riverOptions.m_lineStyle.m_color = s_colorRiver;
			m_riverOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			if (m_riverOptions.m_itemNameTextStyle.m_font != null)
			{
				m_riverOptions.m_itemNameTextStyle.m_font.Dispose();
			}
			m_riverOptions.m_itemNameTextStyle.m_font = EB.C(DB.OC);
		}

		private void CreateDefaultRoadOptions()
		{
			if (m_roadOptions != null)
			{
				m_roadOptions.Dispose();
			}
			m_roadOptions = new LineOptions(this);

			m_roadOptions.m_lineStyle.m_color = s_colorRoad;
			m_roadOptions.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			if (m_roadOptions.m_itemNameTextStyle.m_font != null)
			{
				m_roadOptions.m_itemNameTextStyle.m_font.Dispose();
			}
			m_roadOptions.m_itemNameTextStyle.m_font = EB.C(DB.PC);
			// Road labels get a translucent white shadow: alpha 60 for the shadow color and alpha
			// 200 for the contrast color.
			m_roadOptions.m_itemNameTextStyle.m_shadow.m_color = Color.FromArgb(60, 255, 255, 255);
			m_roadOptions.m_itemNameTextStyle.m_shadow.m_contrastColor = Color.FromArgb(200, 255, 255, 255);
		}

		private void CreateDefaultOtherOptions()
		{
			if (m_otherOptions != null)
			{
				m_otherOptions.Dispose();
			}
			m_otherOptions = new RegionOptions(this);
			if (m_otherOptions.m_itemNameTextStyle.m_font != null)
			{
				m_otherOptions.m_itemNameTextStyle.m_font.Dispose();
			}
			m_otherOptions.m_itemNameTextStyle.m_font = EB.C(DB.QC);
			// Other regions use a radial white-to-light-gray fill, and their outline uses the
			// gradient color.
			m_otherOptions.m_fill.m_enumGradientFillType = GradientFill.Radial;
			m_otherOptions.m_fill.m_color = s_colorOtherFill;
			m_otherOptions.m_fill.m_colorGradient = s_colorOtherGradient;
			m_otherOptions.m_lineStyle.m_color = s_colorOtherGradient;
		}

		internal void OnMouseOverOnMapItem(MapItem mapItem, int layer)
		{
			// Raised by the mouse handling for the item and layer index that the pointer has
			// entered. It is skipped when there is no handler or when ExtensionsClass.SB(O, false)
			// returns false.
			m_viewXY = M as ViewXY;
			if (MouseOverOnMapItem != null)
			{
				if (ExtensionsClass.SB(O, false))
				{
					MapItemMouseActionEventArgs eventArgs = new MapItemMouseActionEventArgs();
					eventArgs.Layer = layer;
					eventArgs.MapItem = mapItem;
					O.QNC(MouseOverOnMapItem, new object[] { this, eventArgs });
				}
			}
		}

		internal void OnMouseOverOffMapItem(MapItem mapItem, int layer)
		{
			// Counterpart for the item that the pointer has left; it is raised under the same
			// conditions as OnMouseOverOnMapItem.
			m_viewXY = M as ViewXY;
			if (MouseOverOffMapItem != null)
			{
				if (ExtensionsClass.SB(O, false))
				{
					MapItemMouseActionEventArgs eventArgs = new MapItemMouseActionEventArgs();
					eventArgs.Layer = layer;
					eventArgs.MapItem = mapItem;
					O.QNC(MouseOverOffMapItem, new object[] { this, eventArgs });
				}
			}
		}

		internal void OnMouseDownOnMapItem(MapItem mapItem, int layer)
		{
			// Raised for a mouse button press on an item, under the same conditions as the
			// mouse-over events.
			m_viewXY = M as ViewXY;
			if (MouseDownOnMapItem != null)
			{
				if (ExtensionsClass.SB(O, false))
				{
					MapItemMouseActionEventArgs eventArgs = new MapItemMouseActionEventArgs();
					eventArgs.Layer = layer;
					eventArgs.MapItem = mapItem;
					O.QNC(MouseDownOnMapItem, new object[] { this, eventArgs });
				}
			}
		}

		/// <summary>
		/// Fit map show inside the area of specific map item. Map item must have latitude longitude in EPSG:4326 coordinate system.
		/// </summary>
		public void Fit(MapItem mapItem)
		{
			// A null item is ignored. Otherwise the item's LOB, NOB, MOB and OOB are passed as
			// xMin, yMin, xMax and yMax.
			if (mapItem == null)
			{
				return;
			}
			Fit(mapItem.LOB, mapItem.NOB, mapItem.MOB, mapItem.OOB);
		}

		/// <summary>
		/// Fit map show inside the chart area.
		/// </summary>
		public void Fit()
		{
			// Outside a ViewXY this does nothing; inside one it delegates to the view's ZoomToFit.
			m_viewXY = M as ViewXY;
			if (m_viewXY != null)
			{
				m_viewXY.ZoomToFit();
			}
		}

		/// <summary>
		/// Fit map to display the specific area (specific area defined in world coordinate).
		/// </summary>
		public void Fit(double xMin, double yMin, double xMax, double yMax)
		{
			m_viewXY = M as ViewXY;
			// Without a view, an owner, zoom options, or an O.au of at least 2, nothing is
			// changed; the request is only marked through m_bChartHasFaultySize.
			if (m_viewXY == null || O == null || m_viewXY.m_zoomPanOptions == null || O.au < 2)
			{
				m_bChartHasFaultySize = true;
				return;
			}
			// The first call that arrives while O.au is 1000 is also deferred in this way;
			// firstime is then false, so later calls with the same value go ahead.
			if (O.au == 1000 && firstime)
			{
				firstime = false;
				m_bChartHasFaultySize = true;
				return;
			}
			m_bChartHasFaultySize = false;
			ViewAspectRatio enumAspectRato = m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
			// With the aspect ratio Off, the requested box is applied as given. Otherwise the box
			// is grown around its center until it matches the plot's width-to-height ratio, so
			// that the whole requested area stays visible.
			if (enumAspectRato != ViewAspectRatio.Off)
			{
				double deltaX = xMax - xMin;
				double deltaY = yMax - yMin;
				double dWorldX = (xMax + xMin) / 2.0;
				double dWorldY = (yMax + yMin) / 2.0;
				// dW and dH take O.au and O.at minus the view's margins; their quotient is the
				// plot ratio. A Manual setting scales it by the configured ratio, and AutoLatitude
				// corrects it for the latitude at the box center.
				double dW = O.au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
				double dH = O.at - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
				double dReal = dW / dH;
				if (enumAspectRato == ViewAspectRatio.Manual)
				{
					dReal *= m_viewXY.m_zoomPanOptions.m_aspectRatio.m_dManualAspectRatioWH;
				}
				else if (enumAspectRato == ViewAspectRatio.AutoLatitude)
				{
					dReal = AdjustAspectRatioForLatitude(dReal, dWorldY);
				}
				// For a tall plot the height is grown as needed so the requested width still fits;
				// for a wide plot the width is widened as needed so the requested height still fits.
				// Example: ratio 2 with a 10 by 10 box gives 20 by 10.
				if (dReal < 1)
				{
					// Tall example: ratio 0.5 with a 10 by 10 box gives deltaY = max(10, 10 / 0.5)
					// = 20 and deltaX = 20 * 0.5 = 10.
					deltaY = Math.Max(deltaY, deltaX / dReal);
					deltaX = deltaY * dReal;
				}
				else
				{
					deltaX = Math.Max(deltaX, deltaY * dReal);
					deltaY = deltaX / dReal;
				}
				// The adjusted spans are placed around the original center; for example, center
				// longitude 20 with deltaX 40 gives an X range of 0..40.
				xMax = dWorldX + (deltaX / 2);
				xMin = dWorldX - (deltaX / 2);
				yMax = dWorldY + (deltaY / 2);
				yMin = dWorldY - (deltaY / 2);
			}
			// Both axis ranges are set between O.MLC and O.NLC, and m_bForceYAxisScaling is raised
			// for the next update. This code needs m_axisX and m_axisY to be set.
			O.MLC();
			m_axisX.SetRange(xMin, xMax);
			m_axisY.SetRange(yMin, yMax);
			m_bForceYAxisScaling = true;
			O.NLC();
		}

		internal static double AdjustAspectRatioForLatitude(double aspectRatio, double latitude)
		{
			// Divides the ratio by the cosine of the latitude, with the latitude clamped to ±89
			// degrees so that the cosine cannot reach zero. For example, ratio 2 at latitude 60
			// gives 2 / 0.5 = 4, and any latitude above 89 uses cos 89° ≈ 0.01745, which
			// multiplies the ratio by about 57.3.
			if (89 < latitude)
			{
				aspectRatio /= Math.Cos(89.0 / 180 * Math.PI);
			}
			else if (latitude < -89)
			{
				aspectRatio /= Math.Cos(-89.0 / 180 * Math.PI);
			}
			else
			{
				aspectRatio /= Math.Cos(latitude / 180 * Math.PI);
			}
			return aspectRatio;
		}

		/// <summary>
		/// Center map to the specific coordinate.
		/// </summary>
		public void Center(float longitude, float latitude)
		{
			// Shifts both axes by the distance between the requested point and the current
			// midpoint, so the spans stay the same. For example, an X range of -10..30 has
			// midpoint 10; centering on longitude 50 adds 40 and gives 30..70.
			double dMid_x = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2.0;
			double dMid_y = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2.0;
			double dMid_deltaX = longitude - dMid_x;
			double dMid_deltaY = latitude - dMid_y;
			m_axisX.m_dMaximum += dMid_deltaX;
			m_axisX.m_dMinimum += dMid_deltaX;
			m_axisY.m_dMaximum += dMid_deltaY;
			m_axisY.m_dMinimum += dMid_deltaY;
			// The axis fields are written directly rather than through a range setter, so the
			// change is reported here with the 0x400 flag.
			WEC(this, this, 0x400 | 0, "");
		}

		/// <summary>
		/// Center map to the specific map item. Map item must have latitude longitude in EPSG:4326 coordinate system.
		/// </summary>
		public void Center(MapItem mapItem)
		{
			double dMid_x = (m_axisX.m_dMaximum + m_axisX.m_dMinimum) / 2.0;
			double dMid_y = (m_axisY.m_dMaximum + m_axisY.m_dMinimum) / 2.0;
			// The target is the midpoint of the item's bounds: the MOB/LOB average for X and the
			// OOB/NOB average for Y. The shift then works as in the coordinate overload.
			double dMid_deltaX = (mapItem.MOB + mapItem.LOB) / 2.0 - dMid_x;
			double dMid_deltaY = (mapItem.OOB + mapItem.NOB) / 2.0 - dMid_y;
			m_axisX.m_dMaximum += dMid_deltaX;
			m_axisX.m_dMinimum += dMid_deltaX;
			m_axisY.m_dMaximum += dMid_deltaY;
			m_axisY.m_dMinimum += dMid_deltaY;
			WEC(this, this, 0x400 | 0, "");
		}

		/// <summary>
		/// Get visible map items. 
		/// MapItem array is array of layers with visible map items inside the layer.
		/// </summary>
		public MapItem[][] GetVisibleMapItems()
		{
			// Returns null only when no map is loaded. Otherwise the outer array has one slot per
			// layer, and a slot stays null when its layer is null, has no items, or has no item in
			// view.
			if (m_aChartLayers == null)
			{
				return null;
			}
			int layerCount = m_aChartLayers.Length;
			MapItem[][] visibleItems = new MapItem[layerCount][];
			for (int i = 0; i < layerCount; i++)
			{
				if (m_aChartLayers[i] != null)
				{
					MapItem[] items = m_aChartLayers[i].m_aMapItems;
					if (items == null || items.Length == 0)
					{
						continue;
					}
					int itemCount = items.Length;
					List<MapItem> visible = new List<MapItem>(itemCount);
					for (int k = 0; k < itemCount; k++)
					{
						// UpdateItemVisibility also updates each item's visibility flags and may
						// request a render list update, so this query has side effects on the
						// items.
						if (UpdateItemVisibility(items[k]))
						{
							visible.Add(items[k]);
						}
					}
					if (0 < visible.Count)
					{
						visibleItems[i] = visible.ToArray();
					}
				}
			}
			return visibleItems;
		}

		/// <summary>
		/// Refresh list of available map from current folder. 
		/// Internal areas from that list can be used setting FileName value.
		/// </summary>
		public void RefreshMapList()
		{
			m_listMapHeaders = ReadMapHeaders();
		}

		/// <summary>
		/// As a comparison, this sorts cities by falling population: a city of 500 against one of
		/// 1000 returns 1, so the larger city comes first, and equal populations return 0.
		/// </summary>
		internal int CompareCitiesByPopulation(City city1, City city2)
		{
			if (city1.Population < city2.Population)
				return 1;
			else if (city2.Population < city1.Population)
				return -1;
			return 0;
		}

		internal void LoadMap(bool loadLayers)
		{
			// An empty file name means there is nothing to load. The full path is m_strPath, then
			// the name, then ".lcm"; for example, "Maps" and "WorldMid" give "Maps\WorldMid.lcm".
			if (string.IsNullOrEmpty(m_strFileName))
			{
				return;
			}
			string Text = System.IO.Path.Combine(m_strPath, m_strFileName + ".lcm");
			// The same file is not read again while its layers are still held; ClearMapData or
			// ReadMapStream set the layers to null, which allows a reload.
			if (m_strLoadedMapFile == Text && m_aChartLayers != null)
			{
				return;
			}
			// A path that has failed is not opened again while it is still the recorded failure; a
			// later successful load clears the record.
			if (m_strFailedMapFile == Text)
			{
				return;
			}

			System.IO.Stream stream = null;
			try
			{
				stream = System.IO.File.Open(Text, FileMode.Open, FileAccess.Read, FileShare.Read);
				if (stream != null)
				{
					if (loadLayers)
					{
						// Old items are released before the stream is parsed, because
						// ReadMapStream replaces m_aChartLayers without releasing what it held.
						ClearMapData();
					}
					ReadMapStream(stream, loadLayers);
					// A version that is too new, or a read of the header only, leaves the layers
					// null. The method then returns without recording the file as loaded or
					// clearing the failure record.
					if (m_aChartLayers == null)
					{
						return;
					}
					if (loadLayers)
					{
						m_strLoadedMapFile = Text;
					}
					m_strFailedMapFile = null;
					// Queued imports are applied only after the base map is in place, because they
					// insert into or replace entries of m_aChartLayers.
					ProcessPendingImports();
				}
			}
			catch (Exception ex)
			{
				// Any exception marks this path as failed and forgets the loaded file, so the next
				// LoadMap for the same path returns at once instead of retrying.
				m_strFailedMapFile = Text;
				m_strLoadedMapFile = null;
				string str1;
				string str2;
				// Each exception type is mapped to a short title and a longer description; any
				// other exception includes its own message in the description.
				if (ex is System.IO.DirectoryNotFoundException)
				{
					str1 = "错误-目录未找见";
					str2 = "";
				}
				else if (ex is System.IO.DriveNotFoundException)
				{
					str1 = "错误-驱动器错误";
					str2 = "错误-驱动器未发现，指定驱动器不存在.";
				}
				else if (ex is System.IO.FileNotFoundException)
				{
					str1 = "错误-文件未发现";
					str2 = "错误-文件未发现,指定文件不存在.";
				}
				else if (ex is System.IO.FileLoadException)
				{
					str1 = "错误-文件加载错误";
					str2 = "错误-文件未加载，目录不存在.";
				}
				else if (ex is System.UnauthorizedAccessException)
				{
					str1 = "错误-无权限访问";
					str2 = "错误-无权限访问,指定目录不存在.";
				}
				else
				{
					str1 = "错误-无权限访问";
					str2 = "未知内部异常\n" + ex.Message + "\n检查Map.Path和Map.FileName值.";
				}
				// With no LoadError handler, or when ExtensionsClass.SB(O, false) returns false,
				// the error is shown in a message box instead, with the short text as the caption.
				if (LoadError != null && ExtensionsClass.SB(O, false))
				{
					LoadErrorEventArgs eventArgs = new LoadErrorEventArgs();
					eventArgs.Description = str2;
					eventArgs.MapName = Text;
					eventArgs.ShortError = str1;
					O.QNC(LoadError, new object[] { this, eventArgs });
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(str2, str1);
				}
			}
			finally
			{
				// The stream is closed on every path, including the early returns inside the try
				// block.
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		private void ProcessPendingImports()
		{
			// Entries are replayed in the order they were queued, so a later import sees the layer
			// indexes left by earlier ones; for example, two new layers queued at index 0 end up
			// with the second queued one first.
			if (m_listPendingImports == null)
			{
				return;
			}
			int importCount = m_listPendingImports.Count;
			for (int i = 0; i < importCount; i++)
			{
				PendingImport import = m_listPendingImports[i];
				if (import.Action == ImportAction.NewLayer)
				{
					// The result of each conversion is not checked here; a failed replay changes
					// nothing or leaves a cleared or empty layer, and the loop moves on.
					InsertImportedLayer(import);
				}
				else
				{
					ReplaceImportedLayer(import);
				}
				// Deleting the configuration file is best effort; a file that cannot be deleted is
				// left in place without an error.
				try
				{
					if (import.DeleteConfigFile)
					{
						System.IO.File.Delete(import.ConfigFile);
					}
				}
				catch (Exception)
				{
				}
			}
			m_listPendingImports.Clear();
		}

		/// <summary>
		/// Create new layer from ESRI Shapefile (.shp).
		/// </summary>
		/// <param name="shpFilename">Path and filename of the file to convert.</param>
		/// <param name="targetLayerIndex">Layer index for new layer.</param>
		public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex)
		{
			// With no map loaded, an empty array is used, so index 0 is the only valid target.
			if (m_aChartLayers == null)
			{
				m_aChartLayers = new MapLayer[0];
			}
			// A new layer may go at any index from 0 to the current count; the count itself
			// appends. For example, with 3 layers, index 3 is accepted and 4 returns
			// InvalidLayerIndex.
			if (targetLayerIndex < 0 || m_aChartLayers.Length < targetLayerIndex)
			{
				return MapConverter.ConversionResult.InvalidLayerIndex;
			}
			if (!File.Exists(shpFilename))
			{
				// A missing file also clears the layer at the target index through ClearLayer; an
				// index equal to the count has no layer, so nothing is cleared in that case.
				ClearLayer(targetLayerIndex);
				return MapConverter.ConversionResult.SHPFileNotFound;
			}
			MapConverter converter = new MapConverter(true);
			// This conversion only checks that the shapefile converts to a non-empty result; the
			// layer itself is built later, when ProcessPendingImports converts the file again.
			MapConverter.ConversionResult result = converter.O(shpFilename, targetLayerIndex);
			if (result != MapConverter.ConversionResult.OK)
			{
				return result;
			}
			System.IO.FileStream FileResult = converter.GetConvertedMap();
			if (FileResult.Length < 1)
			{
				FileResult.Close();
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
			FileResult.Close();
			PendingImport import;
			import.Action = ImportAction.NewLayer;
			import.ShpFile = shpFilename;
			import.LayerIndex = targetLayerIndex;
			import.ConfigFile = converter.H;
			import.DeleteConfigFile = converter.I;
			// The layer does not appear yet. It is added on the next successful LoadMap, or when
			// YEC runs with imports queued.
			m_listPendingImports.Add(import);
			return MapConverter.ConversionResult.OK;
		}

		/// <summary>
		/// Create new layer from ESRI Shapefile (.shp).
		/// </summary>
		/// <param name="shpFilename">Path and filename of the file to convert.</param>
		/// <param name="targetLayerIndex">Layer index for new layer.</param>
		/// <param name="configFile">Path and filename of the configuration file.</param>
		public MapConverter.ConversionResult ImportNewLayer(string shpFilename, int targetLayerIndex, string configFile)
		{
			if (m_aChartLayers == null)
			{
				m_aChartLayers = new MapLayer[0];
			}
			if (targetLayerIndex < 0 || m_aChartLayers.Length < targetLayerIndex)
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

			MapConverter converter = new MapConverter(true);
			// The result of P is not checked; only an empty converted stream is reported, as
			// SHPFileEmpty.
			converter.P(shpFilename, configFile);
			FileStream FileResult = converter.GetConvertedMap();
			if (FileResult.Length < 1)
			{
				FileResult.Close();
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
			FileResult.Close();

			PendingImport import;
			import.Action = ImportAction.NewLayer;
			import.ShpFile = shpFilename;
			import.LayerIndex = targetLayerIndex;
			import.ConfigFile = configFile;
			import.DeleteConfigFile = false;
			// The caller's configuration file is kept after the import, because DeleteConfigFile
			// is false.
			m_listPendingImports.Add(import);
			return MapConverter.ConversionResult.OK;
		}

		/// <summary>
		/// Create new layer form ESRI Shapefile (.shp) and replace current layer.
		/// </summary>
		/// <param name="shpFilename">Path and filename of the file to convert.</param>
		/// <param name="targetLayerIndex">Current layer index.</param>
		/// <param name="configFile">Path and filename of the configuration file.</param>
		public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex, string configFile)
		{
			// Unlike ImportNewLayer there is no null check here, so this needs a loaded map.
			if (targetLayerIndex < 0 || m_aChartLayers.Length <= targetLayerIndex)
			{
				// Replacing needs an existing slot, so the valid range is 0 to count minus 1, one
				// less than for ImportNewLayer.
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

			MapConverter converter = new MapConverter(true);
			converter.P(shpFilename, configFile);
			FileStream FileResult = converter.GetConvertedMap();
			if (FileResult.Length < 1)
			{
				FileResult.Close();
				// Unlike ImportNewLayer, an empty conversion here also clears the target layer
				// right away.
				ClearLayer(targetLayerIndex);
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
			FileResult.Close();

			PendingImport import;
			import.Action = ImportAction.ReplaceLayer;
			import.ShpFile = shpFilename;
			import.LayerIndex = targetLayerIndex;
			import.ConfigFile = configFile;
			import.DeleteConfigFile = false;
			m_listPendingImports.Add(import);
			return MapConverter.ConversionResult.OK;
		}

		/// <summary>
		/// Create new layer form ESRI Shapefile (.shp) and replace current layer.
		/// </summary>
		/// <param name="shpFilename">Path and filename of the file to convert.</param>
		/// <param name="targetLayerIndex">Current layer index.</param>
		public MapConverter.ConversionResult ImportReplaceLayer(string shpFilename, int targetLayerIndex)
		{
			if (targetLayerIndex < 0 || m_aChartLayers.Length <= targetLayerIndex)
			{
				return MapConverter.ConversionResult.InvalidLayerIndex;
			}
			if (!File.Exists(shpFilename))
			{
				ClearLayer(targetLayerIndex);
				return MapConverter.ConversionResult.SHPFileNotFound;
			}
			MapConverter converter = new MapConverter(true);
			// The converter's own result is returned when it is not OK, and then the target layer
			// is left untouched.
			MapConverter.ConversionResult result = converter.O(shpFilename, targetLayerIndex);
			if (result != MapConverter.ConversionResult.OK)
			{
				return result;
			}
			FileStream FileResult = converter.GetConvertedMap();
			if (FileResult.Length < 1)
			{
				FileResult.Close();
				// An empty result sets the slot to null with the same O.MLC, O.ML, O.NLC
				// bracketing that ClearLayer uses.
				if (ExtensionsClass.SB(O, false))
				{
					O.MLC();
					m_aChartLayers[targetLayerIndex] = null;
					O.ML = true;
					O.NLC();
				}
				else
				{
					m_aChartLayers[targetLayerIndex] = null;
				}
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
			FileResult.Close();
			PendingImport import;
			import.Action = ImportAction.ReplaceLayer;
			import.ShpFile = shpFilename;
			import.LayerIndex = targetLayerIndex;
			import.ConfigFile = converter.H;
			import.DeleteConfigFile = converter.I;
			m_listPendingImports.Add(import);
			return MapConverter.ConversionResult.OK;
		}

		/// <summary>
		/// Set layer to null.
		/// </summary>
		private void ClearLayer(int layerIndex)
		{
			// Indexes outside the array are ignored, so callers can pass an append index or call
			// this before any map is loaded.
			if (m_aChartLayers == null || layerIndex < 0 || m_aChartLayers.Length <= layerIndex)
			{
				return;
			}
			// When ExtensionsClass.SB(O, false) returns true, the slot is set to null between
			// O.MLC and O.NLC, and O.ML is set; the same bracketing is used wherever layers are
			// swapped.
			if (ExtensionsClass.SB(O, false))
			{
				O.MLC();
				m_aChartLayers[layerIndex] = null;
				O.ML = true;
				O.NLC();
			}
			else
			{
				m_aChartLayers[layerIndex] = null;
			}
		}

		private MapConverter.ConversionResult InsertImportedLayer(PendingImport import)
		{
			int layerIndex = import.LayerIndex;
			string shpFile = import.ShpFile;
			string configFile = import.ConfigFile;

			// Convert
			MapConverter converter = new MapConverter(true);
			MapConverter.ConversionResult result = MapConverter.ConversionResult.OK;
			// With no config file, the converter's O overload is used with the layer index; a
			// supplied config file goes through ConvertFromFile, and its status is read from
			// converter.C.
			if (configFile == null)
			{
				result = converter.O(shpFile, layerIndex);
			}
			else
			{
				converter.ConvertFromFile(shpFile, configFile);
				result = converter.C;
			}
			if (result != MapConverter.ConversionResult.OK)
			{
				return result;
			}

			// Read map header and data
			System.IO.BinaryReader Reader = new System.IO.BinaryReader(converter.GetConvertedMap());
			// The converted stream has the same layout as an .lcm file: a version int, a header, a
			// length int and a deflated body.
			int iVersionH = Reader.ReadInt32();
			int iVersion = iVersionH;
			if (MaxMapFileVersion < iVersion)
			{
				Reader.Close();
				return MapConverter.ConversionResult.FileVersionNotSupported;
			}

			// The import's header overwrites the map's header, so Description reports the imported
			// data afterwards.
			m_mapHeader.ReadFromStream(Reader);
			int Length = Reader.ReadInt32();
			byte[] Data = new byte[Length];
			Reader.Read(Data, 0, Length);
			Reader.Close();

			MemoryStream ms = new MemoryStream(Data);
			// The count is not smaller than the layer data: the converter writes the uncompressed
			// length here (MapConverter.SaveFile), as ReadMapStream reads it.
			byte[] uncompressedData = new byte[Length];
			System.IO.Compression.DeflateStream sGZip = new DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress, true);
			sGZip.Read(uncompressedData, 0, Length);
			sGZip.Close();
			ms = new MemoryStream(uncompressedData);
			Dictionary<MapLayer.LayerType, float> dict = new Dictionary<MapLayer.LayerType, float>();
			BinaryReader BR = new BinaryReader(ms);
			if (BR != null)
			{
				// The body starts with four floats for the layer bounds. They only widen the map's
				// data bounds; for example, a current maxX of 180 and an imported maxX of 200 give
				// m_dXMax = 200.
				double minX = BR.ReadSingle();
				double minY = BR.ReadSingle();
				double maxX = BR.ReadSingle();
				double maxY = BR.ReadSingle();
				if (minX < m_dXMin)
				{
					m_dXMin = minX;
				}
				if (minY < m_dYMin)
				{
					m_dYMin = minY;
				}
				if (m_dXMax < maxX)
				{
					m_dXMax = maxX;
				}
				if (m_dYMax < maxY)
				{
					m_dYMax = maxY;
				}
				// The layer count int is read and discarded, because an import always carries a
				// single layer.
				BR.ReadInt32();
				m_iMapItemId = 0;
				// This dictionary is fresh and is not passed on to NormalizeLineWidths, so
				// imported line widths stay as read and are not scaled like those of a loaded map.
				MapLayer Layer = ReadLayer(BR, dict);
				BR.Close();
				Layer.m_iPriority = layerIndex;
				// Insert the new layer at the target index.
				int id = m_aChartLayers.Length + 1;
				// Builds an array one longer and places the new layer at layerIndex. For example,
				// [A, B, C] with index 1 becomes [A, New, B, C]: A keeps priority 0, and B and C
				// are renumbered to 2 and 3.
				MapLayer[] layerArr = new MapLayer[id];
				for (int i = 0; i < layerIndex; i++)
				{
					layerArr[i] = m_aChartLayers[i];
				}
				layerArr[layerIndex] = Layer;
				//Insert remaining elements.
				for (int i = layerIndex + 1; i < id; i++)
				{
					// Every layer after the insertion point moves up one slot, and its priority
					// follows its new index.
					layerArr[i] = m_aChartLayers[i - 1];
					layerArr[i].m_iPriority = i;
				}
				if (ExtensionsClass.SB(O, false))
				{
					O.MLC();
					m_aChartLayers = layerArr;
					O.ML = true;
					O.NLC();
				}
				else
				{
					m_aChartLayers = layerArr;
				}
				// The layer stays in the array even when this reports SHPFileEmpty because it has
				// no items.
				if (Layer.m_aMapItems == null || Layer.m_aMapItems.Length < 1)
				{
					return MapConverter.ConversionResult.SHPFileEmpty;
				}
				return MapConverter.ConversionResult.OK;
			}
			else
			{
				if (ms != null)
				{
					ms.Close();
				}
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
		}

		private MapConverter.ConversionResult ReplaceImportedLayer(PendingImport import)
		{
			// Follows the same steps as InsertImportedLayer up to reading the layer, then writes
			// it into the existing slot instead of growing the array.
			int layerIndex = import.LayerIndex;
			string shpFile = import.ShpFile;
			string configFile = import.ConfigFile;

			// Convert
			MapConverter converter = new MapConverter(true);
			MapConverter.ConversionResult result = MapConverter.ConversionResult.OK;
			if (configFile == null)
			{
				result = converter.O(shpFile, layerIndex);
			}
			else
			{
				converter.ConvertFromFile(shpFile, configFile);
				result = converter.C;
			}
			if (result != MapConverter.ConversionResult.OK)
			{
				return result;
			}

			System.IO.BinaryReader Reader = new System.IO.BinaryReader(converter.GetConvertedMap());
			int iVersionH = Reader.ReadInt32();
			int iVersion = iVersionH;
			if (MaxMapFileVersion < iVersion)
			{
				Reader.Close();
				return MapConverter.ConversionResult.FileVersionNotSupported;
			}

			// Read map header and data
			m_mapHeader.ReadFromStream(Reader);
			int Length = Reader.ReadInt32();
			byte[] Data = new byte[Length];
			Reader.Read(Data, 0, Length);
			Reader.Close();

			MemoryStream ms = new MemoryStream(Data);
			byte[] uncompressedData = new byte[Length];
			DeflateStream sGZip = new DeflateStream(ms, CompressionMode.Decompress, true);
			sGZip.Read(uncompressedData, 0, Length);
			sGZip.Close();
			ms = new MemoryStream(uncompressedData);
			Dictionary<MapLayer.LayerType, float> dict = new Dictionary<MapLayer.LayerType, float>();
			System.IO.BinaryReader BR = new System.IO.BinaryReader(ms);
			if (BR != null)
			{
				double minX = BR.ReadSingle();
				double minY = BR.ReadSingle();
				double maxX = BR.ReadSingle();
				double maxY = BR.ReadSingle();
				if (minX < m_dXMin)
				{
					m_dXMin = minX;
				}
				if (minY < m_dYMin)
				{
					m_dYMin = minY;
				}
				if (m_dXMax < maxX)
				{
					m_dXMax = maxX;
				}
				if (m_dYMax < maxY)
				{
					m_dYMax = maxY;
				}
				BR.ReadInt32();
				m_iMapItemId = 0;
				MapLayer Layer = ReadLayer(BR, dict);
				BR.Close();
				Layer.m_iPriority = layerIndex;
				// Only the target slot changes, so the other layers keep their indexes and
				// priorities.
				if (ExtensionsClass.SB(O, false))
				{
					O.MLC();
					m_aChartLayers[layerIndex] = Layer;
					O.ML = true;
					O.NLC();
				}
				else
				{
					m_aChartLayers[layerIndex] = Layer;
				}

				if (Layer.m_aMapItems == null || Layer.m_aMapItems.Length < 1)
				{
					return MapConverter.ConversionResult.SHPFileEmpty;
				}
				return MapConverter.ConversionResult.OK;
			}
			else
			{
				if (ms != null)
				{
					ms.Close();
				}
				return MapConverter.ConversionResult.SHPFileEmpty;
			}
		}

		private void ReadMapStream(System.IO.Stream stream, bool readLayers)
		{
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
			// The layers are set to null before the version check, so a rejected version leaves no
			// layers, and LoadMap sees the null.
			int iVersionH = reader.ReadInt32();
			int iVersion = iVersionH;
			m_aChartLayers = null;
			if (MaxMapFileVersion < iVersion)
			{
				reader.Close();
				return;
			}
			// The header is read into the shared m_mapHeader even when only the header was
			// requested.
			m_mapHeader.ReadFromStream(reader);
			if (!readLayers)
			{
				reader.Close();
				return;
			}
			// iLength is the number of uncompressed bytes requested from the inflater for the
			// layer data.
			int iLength = reader.ReadInt32();

			// The rest of the file is read into a buffer sized to the whole stream length; Read
			// copies only the bytes that remain after the header.
			int nReadToEnd = (int)stream.Length;
			byte[] data = new byte[nReadToEnd];
			reader.Read(data, 0, nReadToEnd);
			reader.Close();
			MemoryStream ms = new System.IO.MemoryStream(data);
			// Use decompression stream to decompress the data.
			byte[] uncompressedData = new byte[iLength];
			DeflateStream sGZip = new DeflateStream(ms, CompressionMode.Decompress, true);
			sGZip.Read(uncompressedData, 0, iLength);
			ms.Close();
			ms = new MemoryStream(uncompressedData);
			// The inflated bytes are parsed by ReadLayers, which replaces the data bounds and
			// builds every layer.
			m_aChartLayers = ReadLayers(ms);
		}

		private List<MapHeader> ReadMapHeaders()
		{
			// Returns null for the Off type, a missing or empty folder, or any exception while
			// reading, so Names can be null.
			if (m_mapType == MapType.Off)
			{
				return null;
			}

			try
			{
				if (!System.IO.Directory.Exists(m_strPath))
				{
					return null;
				}
				string[] aFiles = System.IO.Directory.GetFiles(m_strPath);
				if (aFiles == null || aFiles.Length < 1)
				{
					return null;
				}

				List<MapHeader> list = new List<MapHeader>();
				foreach (string iFile in aFiles)
				{
					string sFile = System.IO.Path.GetFileName(iFile);
					if (sFile == null)
					{
						sFile = iFile;
					}

					// IsMapFile accepts existing files whose path ends in "lcm", ignoring letter
					// case; other files in the folder are skipped.
					if (IsMapFile(System.IO.Path.Combine(m_strPath, sFile)))
					{
						MapHeader header = new MapHeader();
						System.IO.BinaryReader BR = new System.IO.BinaryReader(System.IO.File.Open(iFile, FileMode.Open, FileAccess.Read, FileShare.Read));
						if (BR != null)
						{
							// The leading version int is skipped without a check; only the header
							// that follows is read.
							BR.ReadInt32();
							header.ReadFromStream(BR);
							BR.Close();
						}
						// The display name is the file name up to its last dot, and the full path
						// is kept beside it; for example, "EuropeMid.lcm" gives the name
						// "EuropeMid".
						header.m_strName = sFile.Substring(0, sFile.LastIndexOf("."));
						header.m_strFileName = iFile;
						list.Add(header);
					}
				}
				return list;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private MapLayer[] ReadLayers(System.IO.Stream stream)
		{
			if (stream == null)
			{
				return null;
			}
			MapLayer[] array = null;
			System.IO.BinaryReader BR = new System.IO.BinaryReader(stream);
			if (BR != null)
			{
				// Unlike the import paths, a loaded map replaces the data bounds outright with the
				// four floats at the start of the body.
				m_dXMin = BR.ReadSingle();
				m_dYMin = BR.ReadSingle();
				m_dXMax = BR.ReadSingle();
				m_dYMax = BR.ReadSingle();
				int iLayers = BR.ReadInt32();
				array = new MapLayer[iLayers];
				// One dictionary is shared by all layers, so it ends up holding the thinnest line
				// width for River and for Road across the whole file.
				Dictionary<MapLayer.LayerType, float> dict = new Dictionary<MapLayer.LayerType, float>();
				int i;
				for (i = 0; i < iLayers; i++)
				{
					// The id counter restarts for each layer, and each layer's priority is its
					// position in the file.
					m_iMapItemId = 0;
					array[i] = ReadLayer(BR, dict);
					array[i].m_iPriority = i;
				}

				// Normalizing waits for a second pass because the thinnest width per type is known
				// only after every layer has been read.
				for (i = 0; i < iLayers; i++)
				{
					MapLayer.LayerType layerType = array[i].m_layerType;
					if (layerType == MapLayer.LayerType.River || layerType == MapLayer.LayerType.Road)
					{
						NormalizeLineWidths(array, dict, i, layerType);
					}
				}
			}
			return array;
		}

		private static void NormalizeLineWidths(MapLayer[] layers, Dictionary<MapLayer.LayerType, float> minWidths, int layerIndex, MapLayer.LayerType layerType)
		{
			float minWidth;
			// Scales every Line in the layer so that the thinnest line of this layer type becomes
			// width 1. For example, a river minimum of 0.5 gives a scale of 2, so a 1.5-wide river
			// becomes 3.0.
			if (minWidths.TryGetValue(layerType, out minWidth))
			{
				float fScale;
				// ReadLayer never records 0 or float.MaxValue as a width (both become 1), so this
				// scale is finite.
				fScale = 1 / minWidth;
				int itemCount = layers[layerIndex].m_aMapItems.Length;
				for (int i = 0; i < itemCount; i++)
				{
					Line line = layers[layerIndex].m_aMapItems[i] as Line;
					if (line != null)
					{
						line.m_lineStyle.m_fWidth *= fScale;
					}
				}
			}
			else
			{
				// A type with no recorded width keeps its widths, because the scale is 1.
				float fScale = 1;
				int itemCount = layers[layerIndex].m_aMapItems.Length;
				for (int i = 0; i < itemCount; i++)
				{
					Line line = layers[layerIndex].m_aMapItems[i] as Line;
					if (line != null)
					{
						line.m_lineStyle.m_fWidth *= fScale;
					}
				}
			}
		}

		private MapLayer ReadLayer(System.IO.BinaryReader reader, Dictionary<MapLayer.LayerType, float> minWidths)
		{
			// Layer layout: a length-prefixed name, the layer type as an int, the shape kind as an
			// int, then a count and that many items, each item reading itself through StreamRead.
			string strName = reader.ReadString();
			MapLayer.LayerType type = (MapLayer.LayerType)reader.ReadInt32();
			MapConverter.WJ shapeType = (MapConverter.WJ)reader.ReadInt32();
			// Starts at float.MaxValue so that the first line's width becomes the minimum; a layer
			// with no lines keeps this sentinel value.
			float thickness = float.MaxValue;

			MapLayer result = null;
			switch (shapeType)
			{
				// MapConverter.WJ.A builds a PointLayer of City items, WJ.C a LineLayer of Line
				// items, and WJ.F a RegionLayer of Region items; each item gets the next id from
				// m_iMapItemId.
				case MapConverter.WJ.A:
					PointLayer layer = new PointLayer(this);
					result = layer;
					int length = reader.ReadInt32();
					City[] aCity = new City[length];
					for (int i = 0; i < length; i++)
					{
						City city = new City(layer, m_iMapItemId++);
						city.StreamRead(reader);
						aCity[i] = city;
					}
					result.m_aMapItems = aCity;
					break;

				case MapConverter.WJ.C:
					{
						LineLayer layer2 = new LineLayer(this);

						result = layer2;
						int iLineLayerLength = reader.ReadInt32();
						Line[] aLineLayer = new Line[iLineLayerLength];
						for (int i = 0; i < iLineLayerLength; i++)
						{
							Line line = new Line(layer2, type, m_iMapItemId++);
							line.StreamRead(reader);
							aLineLayer[i] = line;
							// Tracks the thinnest line width in this layer for the width
							// normalization that ReadLayers runs later.
							if (line.m_lineStyle.m_fWidth < thickness)
							{
								thickness = line.m_lineStyle.m_fWidth;
							}
						}
						result.m_aMapItems = aLineLayer;
					}
					break;
				case MapConverter.WJ.F:
					{
						RegionLayer layer3 = new RegionLayer(this);

						result = layer3;
						int regionCount = reader.ReadInt32();
						Region[] aRegion = new Region[regionCount];
						for (int i = 0; i < regionCount; i++)
						{
							Region region = new Region(layer3, type, m_iMapItemId++);
							region.StreamRead(reader);
							aRegion[i] = region;
						}
						result.m_aMapItems = aRegion;
					}
					break;
			}

			result.m_strName = strName;
			result.m_layerType = type;
			if (type == MapLayer.LayerType.River || type == MapLayer.LayerType.Road)
			{
				// A River or Road layer with no lines, or with a zero-width thinnest line, records
				// width 1; the dictionary keeps the smallest width seen per type across layers,
				// e.g. 0.8 then 0.5 leaves 0.5.
				if (thickness == 0 || thickness == float.MaxValue)
				{
					thickness = 1;
				}
				if (minWidths.ContainsKey(type))
				{
					float value;
					minWidths.TryGetValue(type, out value);
					if (thickness < value)
					{
						minWidths.Remove(type);
						minWidths.Add(type, thickness);
					}
				}
				else
				{
					minWidths.Add(type, thickness);
				}
			}
			// River line layers are set to adjust their line width automatically; road layers are
			// not.
			if (type == MapLayer.LayerType.River)
			{
				if (result is LineLayer)
				{
					(result as LineLayer).m_bAutoAdjustLineWidth = true;
				}
			}
			return result;
		}

		private bool UpdateItemVisibility(MapItem mapItem)
		{
			// The previous state is kept so that a change from hidden to visible can be detected
			// below.
			bool wasVisible = mapItem.UPB;
			// An item is hidden only when its bounds lie wholly outside the view window on at
			// least one side. For example, with a view X max of 180, an item whose LOB is 190 is
			// hidden, while one that reaches 170..190 stays visible.
			if (m_dViewXMax < mapItem.LOB || m_dViewYMax < mapItem.NOB || mapItem.MOB < m_dViewXMin || mapItem.OOB < m_dViewYMin)
			{
				mapItem.UPB = false;
			}
			else
			{
				mapItem.UPB = true;
			}
			// VPB only ever gets set here, never cleared, when an item becomes visible. Any such
			// item also requests a render list update through m_bUpdateRenderList.
			mapItem.VPB |= mapItem.UPB && !wasVisible;
			m_bUpdateRenderList |= mapItem.VPB;
			return mapItem.UPB;
		}

		internal bool IsCityVisible(City city)
		{
			// Bounds are inclusive, so a city lying exactly on the edge of the view counts as
			// visible.
			if (m_dViewXMin <= city.m_pointLocation.X && city.m_pointLocation.X <= m_dViewXMax && m_dViewYMin <= city.m_pointLocation.Y && city.m_pointLocation.Y <= m_dViewYMax)
			{
				return true;
			}
			return false;
		}

		private bool IsMapFile(string fileName)
		{
			if (fileName == null || !System.IO.File.Exists(fileName))
			{
				return false;
			}
			// Only the last three characters are compared, ignoring case; for example, "Map.LCM"
			// passes, and so does "Map.xlcm".
			if (fileName.Substring(fileName.Length - 3).Equals("lcm", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		internal void UpdateMouseDelta(int x, bool updateX, int y, bool updateY)
		{
			// The first move after StartMouseTracking is measured from the start point, and later
			// moves from the previous point. For example, start (100, 50), then (110, 55) gives
			// 10, 5, and then (115, 55) gives 5, 0.
			if (m_iMouseMoveCount == 0)
			{
				if (updateX)
				{
					m_iMouseDeltaX = x - m_pointMouseStart.X;
				}
				if (updateY)
				{
					m_iMouseDeltaY = y - m_pointMouseStart.Y;
				}
			}
			else
			{
				if (updateX)
				{
					m_iMouseDeltaX = x - m_pointLastMouse.X;
				}
				if (updateY)
				{
					m_iMouseDeltaY = y - m_pointLastMouse.Y;
				}
			}
			// The last point is updated for both coordinates even when a delta is not updated, so
			// a skipped axis keeps its old delta but starts from the new position next time.
			m_pointLastMouse.X = x;
			m_pointLastMouse.Y = y;
			m_iMouseMoveCount++;
		}

		internal void StartMouseTracking(PointInt startPoint)
		{
			// Resetting the count makes the next UpdateMouseDelta measure from this start point.
			m_pointMouseStart = startPoint;
			m_iMouseMoveCount = 0;
		}

		internal void ResetMouseDelta()
		{
			m_iMouseDeltaX = 0;
			m_iMouseDeltaY = 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Item data is released first; after that, the references below are disposed or
				// cleared, and outside the disposing branch they are only set to null.
				ClearMapData();

				if (m_listMapHeaders != null)
					m_listMapHeaders.Clear();

				if (m_aPointLists != null)
				{
					int listCount = m_aPointLists.Length;
					for (int i = 0; i < listCount; i++)
					{
						m_aPointLists[i].Clear();
					}
				}
				if (m_aCities != null)
				{
					ExtensionsClass.JC(m_aCities);
				}
				ExtensionsClass.JC(m_aChartLayers);
				// After disposal the layer array is left empty rather than null, so Layers returns
				// an empty array.
				m_aChartLayers = new MapLayer[0];
				if (m_cityOptions != null)
				{
					m_cityOptions.Dispose();
				}
				if (m_landOptions != null)
				{
					m_landOptions.Dispose();
				}
				if (m_lakeOptions != null)
				{
					m_lakeOptions.Dispose();
				}
				if (m_riverOptions != null)
				{
					m_riverOptions.Dispose();
				}
				if (m_roadOptions != null)
				{
					m_roadOptions.Dispose();
				}
				if (m_otherOptions != null)
				{
					m_otherOptions.Dispose();
				}
				if (m_listBackground != null)
				{
					ExtensionsClass.FB(m_listBackground);
				}
				if (m_listPendingImports != null)
				{
					m_listPendingImports.Clear();
				}
				if (m_listBatchTexts != null)
				{
					ExtensionsClass.FB(m_listBatchTexts);
				}
				if (m_listBatchTextsSecondary != null)
				{
					ExtensionsClass.FB(m_listBatchTextsSecondary);
				}
				ExtensionsClass.FB(m_listTileLayers);
				if (m_listActiveTileLayers != null)
				{
					ExtensionsClass.FB(m_listActiveTileLayers);
				}
				if (m_mouseOverLayer != null)
				{
					m_mouseOverLayer.Dispose();
				}
				if (m_mouseOverMapItem != null)
				{
					m_mouseOverMapItem.Dispose();
				}
				// The combined-layers resource is released only while an owner is present; the id
				// is set to -1 below either way.
				if (m_iCombinedLayersId >= 0)
				{
					if (O != null)
					{
						ExtensionsClass.BC(O, ref m_iCombinedLayersId);
					}
				}
			}
			m_lakeOptions = null;
			m_landOptions = null;
			m_mapHeader = null;
			m_mouseOverLayer = null;
			m_mouseOverMapItem = null;
			m_otherOptions = null;
			m_viewXY = null;
			m_riverOptions = null;
			m_roadOptions = null;
			m_iCombinedLayersId = -1;
			m_axisX = null;
			m_axisY = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Mark that map has changed and need to be redrawn next rendering cycle.
		/// When changing layer properties, set disposeMap to false.
		/// When changing map type, path or filename set disposeMap to true.
		/// </summary>
		/// <param name="disposeMap">Has map changed (path, file name changed)</param>
		internal void MarkMapChanged(bool disposeMap = false)
		{
			// Marks the map for rebuilding. DisposeRenderData reads m_bDisposeMapOnRedraw to
			// decide whether background textures must also be released.
			m_bFaultyDataExists = true;
			m_bDisposeMapOnRedraw = disposeMap;
			m_bUpdateRenderList = true;
		}

		internal void DisposeRenderData()
		{
			// Releases render-side data while keeping the map items. Layers, tile layers and the
			// land, lake and other options are reset, and cities must recalculate their label
			// offsets.
			bool disposeMap = m_bDisposeMapOnRedraw;

			// Dispose combined layers.
			if (0 <= m_iCombinedLayersId)
			{
				ExtensionsClass.BC(O, ref m_iCombinedLayersId);
			}

			ExtensionsClass.KC(m_aChartLayers);
			ExtensionsClass.KC(m_listTileLayers);
			if (m_landOptions != null)
			{
				m_landOptions.QEC();
			}
			if (m_lakeOptions != null)
			{
				m_lakeOptions.QEC();
			}
			if (m_otherOptions != null)
			{
				m_otherOptions.QEC();
			}
			// Dispose map backgrounds if core map changed.
			if (disposeMap)
			{
				// Release textures from GPU memory.
				RenderingEngineBase rd = O != null && O.m_rd is RenderingEngineBase ? O.m_rd as RenderingEngineBase : null;
				// Background textures are disposed through the rendering engine only when the core
				// map changed; each texture id is then set to -1, even without an engine.
				foreach (MapBackground background in m_listBackground)
				{
					if (rd != null)
						rd.DisposeTexture(background.J);
					background.J = -1;
				}
			}
			// Label offsets depend on the rendered layout, so every city is told to recompute its
			// offset.
			InvalidateCityTextOffsets();
			m_bUpdateRenderList = true;
		}

		private void ClearMapData()
		{
			// Every item is released and each layer drops its item array before the layer array
			// itself is set to null, so items held elsewhere no longer reference the render data.
			if (m_aChartLayers != null)
			{
				foreach (MapLayer layer in m_aChartLayers)
				{
					if (layer != null && layer.m_aMapItems != null)
					{
						foreach (MapItem item in layer.m_aMapItems)
						{
							ReleaseMapItem(item);
						}
						layer.m_aMapItems = null;
					}
				}
				m_aChartLayers = null;
			}
			if (m_aCities != null)
			{
				foreach (City item in m_aCities)
				{
					item.m_dictValues.Clear();
				}
				m_aCities = null;
			}

			if (m_listBatchTexts != null)
			{
				// Batched label items give up their related object and font before the lists are
				// cleared.
				foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in m_listBatchTexts)
				{
					item.m_objectRelated = null;
					item.m_font = null;
				}
				m_listBatchTexts.Clear();
			}
			if (m_listBatchTextsSecondary != null)
			{
				foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in m_listBatchTextsSecondary)
				{
					item.m_objectRelated = null;
					item.m_font = null;
				}
				m_listBatchTextsSecondary.Clear();
			}
		}

		internal void ReleaseMapItem(MapItem mapItem)
		{
			// Regions dispose their fill area and their three DrawData buffers; lines drop their
			// cached data and dispose SNB; cities clear their value dictionaries.
			if (mapItem is Region)
			{
				Region region = mapItem as Region;
				if (region.m_fillArea != null)
				{
					region.m_fillArea.Dispose();
					region.m_fillArea = null;
				}
				DrawData.Dispose(region.BQB);
				DrawData.Dispose(region.DQB);
				DrawData.Dispose(region.AQB);
				region.BQB = null;
				region.DQB = null;
				region.AQB = null;
				region.YPB = null;
				region.ZPB = null;
				region.EQB.Clear();
				region.m_dictValues.Clear();
			}
			else if (mapItem is Line)
			{
				(mapItem as Line).PNB = null;
				(mapItem as Line).QNB = null;
				(mapItem as Line).RNB = null;
				Line line = mapItem as Line;
				DrawData.Dispose(line.SNB);
				line.SNB = null;
			}
			else if (mapItem is City)
			{
				(mapItem as City).m_dictValues.Clear();
			}
			// Every item is finally detached from its owner with YEC(null), whatever its kind.
			mapItem.YEC(null);
		}

		internal void InvalidateCityTextOffsets()
		{
			if (m_aCities != null)
			{
				int cityCount = m_aCities.Length;
				for (int i = 0; i < cityCount; i++)
				{
					// The offsets are only marked as stale here; the label code recomputes them
					// when it next uses them.
					m_aCities[i].m_bRecalculateTextOffset = true;
				}
			}
		}

		/// <summary>
		/// Called when deserialized.
		/// </summary>
		[OnDeserialized]
		public void OnDeserialized(StreamingContext context)
		{
			// Binary deserialization does not run the constructors or field initializers, so the
			// non-serialized state comes back as defaults. This restores a header, the -1 resource
			// id, full-globe ranges and the tile list.
			m_mapHeader = new MapHeader();
			m_iCombinedLayersId = -1;
			m_dViewXMin = -180;
			m_dViewXMax = 180;
			m_dViewYMin = -90;
			m_dViewYMax = 90;
			m_dXMin = -180;
			m_dXMax = 180;
			m_dYMax = 90;
			m_dYMin = -90;
			m_listActiveTileLayers = new List<TileLayer>();
			// The serialized m_mapType is restored by now, so the header list can be read unless
			// the type is Off.
			m_listMapHeaders = ReadMapHeaders();
		}

		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			// A list change is reported with flags 0 and the list's sender as the source.
			WEC(this, sender, 0, "");
		}

		public override string ToString()
		{
			// The map shows no text when it is converted to a string.
			return "";
		}

		/// <summary>
		/// Delete the cached tiles of all tile layers.
		/// </summary>
		public void ClearTileCacheFolder()
		{
			// Each tile layer's own cache folder is emptied through DeleteCacheFolder; layers
			// whose folder does not exist are skipped.
			foreach (TileLayer tileLayer in m_listTileLayers)
			{
				string folder = tileLayer.ISB.m_strTileDiskCacheFolder;
				if (System.IO.Directory.Exists(folder))
				{
					DeleteCacheFolder(folder);
				}
			}
		}

		internal Tuple<string, string, string> GetTileSourceInfo()
		{
			// Collects tile sources from all tile layers in order, keeping only the first source
			// for each non-empty C value.
			if (m_listTileLayers != null && 0 < m_listTileLayers.Count)
			{
				List<NJ> sources = new List<NJ>();
				List<string> sourceNames = new List<string>();
				foreach (TileLayer tileLayer in m_listTileLayers)
				{
					foreach (NJ source in tileLayer.EGE())
					{
						if (!string.IsNullOrEmpty(source.C) && !sourceNames.Contains(source.C))
						{
							sources.Add(source);
							sourceNames.Add(source.C);
						}
					}
				}
				if (0 < sources.Count)
				{
					// The first string starts with a fixed prefix and joins the C values. The
					// second joins the F values, and the third joins only the non-empty H values
					// after the first source's H. All separators come from HM.C.
					string first = HM.C(65949) + sources[0].C;
					string second = sources[0].F;
					string third = sources[0].H;
					for (int i = 1; i < sources.Count; i++)
					{
						first = first + HM.C(65954) + sources[i].C;
						second = second + HM.C(65963) + sources[i].F;
						if (!string.IsNullOrEmpty(sources[i].H))
						{
							third = third + HM.C(15596) + sources[i].H;
						}
					}
					return new Tuple<string, string, string>(first, second, third);
				}
			}
			// With no tile layers or no named sources, three fixed strings from HM.C are returned.
			return new Tuple<string, string, string>(HM.C(65968), HM.C(65981), HM.C(65990));
		}

		private void DeleteCacheFolder(string folder)
		{
			// Deletes files matching two patterns, then the subfolders recursively, then one fixed
			// file; the folder itself is removed only when it is left empty.
			if (!System.IO.Directory.Exists(folder))
			{
				return;
			}
			string[] tileFiles = null;
			string[] otherFiles = null;
			try
			{
				// If either listing fails, the folder is left as it is.
				tileFiles = System.IO.Directory.GetFiles(folder, HM.C(66045));
				otherFiles = System.IO.Directory.GetFiles(folder, HM.C(66078));
			}
			catch
			{
				return;
			}
			// A file that cannot be deleted is skipped without an error, so a partly deleted cache
			// is possible.
			foreach (string file in tileFiles)
			{
				try
				{
					System.IO.File.Delete(file);
				}
				catch
				{
				}
			}
			foreach (string file in otherFiles)
			{
				try
				{
					System.IO.File.Delete(file);
				}
				catch
				{
				}
			}
			string[] subFolders = null;
			try
			{
				subFolders = System.IO.Directory.GetDirectories(folder);
			}
			catch
			{
				return;
			}
			foreach (string subFolder in subFolders)
			{
				DeleteCacheFolder(subFolder);
			}
			try
			{
				System.IO.File.Delete(folder + HM.C(66111));
			}
			catch
			{
			}
			// The folder is removed only when no files or subfolders remain, so anything that
			// could not be deleted keeps the folder in place.
			int fileCount = System.IO.Directory.GetFiles(folder).Length;
			int folderCount = System.IO.Directory.GetDirectories(folder).Length;
			if (fileCount == 0 && folderCount == 0)
			{
				try
				{
					System.IO.Directory.Delete(folder);
				}
				catch
				{
				}
			}
		}

		internal override void WEC(object sender, object source, uint flags, string propertyName)
		{
			// Changes coming from a layer, a map item, the background list or any of the six
			// option objects are tagged with 0x4000 before being passed on.
			if (source is MapLayer || sender is MapItem)
			{
				flags |= 0x4000;
			}
			else if (sender == m_listBackground || sender == m_cityOptions || sender == m_landOptions || sender == m_lakeOptions || sender == m_riverOptions || sender == m_roadOptions || sender == m_otherOptions)
			{
				flags |= 0x4000;
			}
			// This map is always passed up as the sender, whatever object started the change.
			base.WEC(this, source, flags, propertyName);
		}

		internal override bool YEC(JE owner)
		{
			// base.YEC reports whether the owner changed. Only then are the axes resolved again
			// from the stored indexes, with an index past the end falling back to 0.
			bool changed = base.YEC(owner);
			if (changed)
			{
				m_viewXY = M as ViewXY;
				if (m_viewXY.m_listYAxes != null && m_viewXY.m_listYAxes.Count > 0)
				{
					if (m_viewXY.m_listYAxes.Count <= m_iYAxisIndex)
					{
						m_iYAxisIndex = 0;
					}
					m_axisY = m_viewXY.m_listYAxes[m_iYAxisIndex];
				}
				if (m_viewXY.m_listXAxes != null && m_viewXY.m_listXAxes.Count > 0)
				{
					if (m_viewXY.m_listXAxes.Count <= m_iXAxisIndex)
					{
						m_iXAxisIndex = 0;
					}
					m_axisX = m_viewXY.m_listXAxes[m_iXAxisIndex];
				}
			}
			// Options missing here are created bare, without the colors and fonts that the
			// CreateDefault methods apply.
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
			// Each option set and background is attached to this map, and any change it reports is
			// added to the result.
			changed |= m_cityOptions.YEC(this);
			changed |= m_landOptions.YEC(this);
			changed |= m_lakeOptions.YEC(this);
			changed |= m_riverOptions.YEC(this);
			changed |= m_roadOptions.YEC(this);
			changed |= m_otherOptions.YEC(this);
			if (m_listBackground != null)
			{
				foreach (MapBackground background in m_listBackground)
				{
					changed |= background.YEC(this);
				}
			}
			// Queued imports are applied whenever the map is attached with entries waiting, even
			// if no map file load has happened.
			if (m_listPendingImports == null)
			{
				m_listPendingImports = new List<PendingImport>();
			}
			else if (0 < m_listPendingImports.Count)
			{
				ProcessPendingImports();
			}
			if (m_aChartLayers != null)
			{
				int layerCount = m_aChartLayers.Length;
				for (int i = 0; i < layerCount; i++)
				{
					// A layer cleared by a failed import is skipped.
					if (m_aChartLayers[i] != null)
					{
						m_aChartLayers[i].YEC(this);
					}
				}
			}
			if (m_listTileLayers != null)
			{
				foreach (TileLayer tileLayer in m_listTileLayers)
				{
					changed |= tileLayer.YEC(this);
				}
			}
			// Any reported change also requests a render list rebuild.
			m_bUpdateRenderList |= changed;
			return changed;
		}

		/// <summary>
		/// Occurs when mouse position over on map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Occurs when the mouse pointer is moved over on the map item.")]
		public event MouseOverOnMapItemEventHandler MouseOverOnMapItem;

		/// <summary>
		/// Occurs when mouse position over off map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Occurs when the mouse pointer is moved out over the map item.")]
		public event MouseOverOffMapItemEventHandler MouseOverOffMapItem;

		/// <summary>
		/// Occurs when a mouse button is pressed while the mouse pointer is on map item.
		/// </summary>
		[field: NonSerialized]
		[Description("Occurs when a mouse button is pressed down while the mouse pointer is on the map item.")]
		public event MouseDownOnMapItemEventHandler MouseDownOnMapItem;

		/// <summary>
		/// Occurs when a map has changed, e.g by setting FileName or Path values.
		/// </summary>
		[field: NonSerialized]
		[Description("Occurs when the map changes.")]
		public event MapChangedEventHandler MapChanged;

		/// <summary>
		/// Occurs when a loading map error occurs.
		/// </summary>
		[field: NonSerialized]
		[Description("Occurs when a map loading error occurs.")]
		public event LoadErrorEventHandler LoadError;

		/// <summary>
		/// Map type.
		/// </summary>
		[Description("Map type."), DefaultValue(MapType.Off)]
		public MapType Type
		{
			get
			{
				return m_mapType;
			}
			set
			{
				// Setting the type also sets FileName to the enum name, resets the ranges, may
				// load the map and raises MapChanged.
				SetMapType(value);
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
				// Only the stored value changes; the setter then reports the change.
				m_drawOptimization = value;
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Return area name list list provided with LightningChart Ultimate.
		/// </summary>
		[Description("Internal area name list.")]
		public List<MapHeader> Names
		{
			get
			{
				return m_listMapHeaders;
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
				// Each background is attached to this map; assigning null stores an empty list
				// instead, so the getter never returns null.
				m_listBackground = value;
				if (m_listBackground != null)
				{
					foreach (MapBackground B in m_listBackground)
					{
						if (B != null)
						{
							B.YEC(this);
						}
					}
				}
				else
				{
					m_listBackground = new List<MapBackground>();
				}
				WEC(this, this, 0x4000, "");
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
				// As with Backgrounds, null is replaced by an empty list, and each tile layer is
				// attached to this map.
				m_listTileLayers = value;
				if (m_listTileLayers != null)
				{
					foreach (TileLayer B in m_listTileLayers)
					{
						if (B != null)
						{
							B.YEC(this);
						}
					}
				}
				else
				{
					m_listTileLayers = new List<TileLayer>();
				}
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Tile caching folder.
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
				// Changing this does not move or delete the files already cached.
				m_strTileDiskCacheFolder = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Maps path.
		/// </summary>
		[Description("Map folder."), RefreshProperties(RefreshProperties.All)]
		public string Path
		{
			get
			{
				return m_strPath;
			}
			set
			{
				// Trailing backslashes are removed; for example, "D:\Maps\\" becomes "D:\Maps".
				// The header list is then read again, but the current map is not reloaded.
				m_strPath = value;
				while (m_strPath != null && 0 < m_strPath.Length && m_strPath[m_strPath.Length - 1] == '\\')
				{
					m_strPath = m_strPath.Substring(0, m_strPath.Length - 1);
				}
				m_bUpdateRenderList = true;
				RefreshMapList();
				WEC(this, this, 0x400, "");
			}
		}

		/// <summary>
		/// Map file name.
		/// </summary>
		[Description("Map file name. Use with Path value to indicate map file."), RefreshProperties(RefreshProperties.All)]
		public string FileName
		{
			get
			{
				return m_strFileName;
			}
			set
			{
				// Same flow as the Type setter, but SetFileName takes the type from the name
				// instead of the name from the type.
				string oldFileName = m_strFileName;
				SetFileName(value);
				WEC(this, this, 0x400 | 0, "");
				if (MapChanged != null)
				{
					if (ExtensionsClass.SB(O, false))
					{
						MapChangedEventArgs eventArgs = new MapChangedEventArgs();
						eventArgs.NewMapName = m_strFileName;
						eventArgs.OldMapName = oldFileName;
						O.QNC(MapChanged, new object[] { this, eventArgs });
					}
				}
			}
		}

		/// <summary>
		/// City option.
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
				// The setter goes through SetCityOptions, so the old options are disposed and null
				// installs a default set.
				SetCityOptions(value);
				WEC(this, this, 0x4000, "");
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
				SetLandOptions(value);
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Lake options.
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
				SetLakeOptions(value);
				WEC(this, this, 0x4000, "");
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
				SetRiverOptions(value);
				WEC(this, this, 0x4000, "");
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
				SetRoadOptions(value);
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Other map type options.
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
				SetOtherOptions(value);
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Mouse over highlight. 
		/// </summary>
		[Description("Highlight map item when mouse over."), DefaultValue(MouseOverHighlight.Simple)]
		public MouseOverHighlight MouseHighlight
		{
			get
			{
				return m_mouseOverHighLight;
			}
			set
			{
				m_mouseOverHighLight = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Mouse interaction. 
		/// </summary>
		[Description("Mouse interaction."), DefaultValue(true)]
		public bool MouseInteraction
		{
			get
			{
				return m_bMouseInteraction;
			}
			set
			{
				m_bMouseInteraction = value;
				if (!m_bMouseInteraction)
				{
					// Turning mouse interaction off also forgets the item under the pointer.
					m_mouseOverMapItem = null;
				}
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Simple highlight map item color. Live mouse over map item to see changes.
		/// </summary>
		[Description("Simple highlight map item color when mouse over.")]
		public Color SimpleHighlightColor
		{
			get
			{
				return m_colorSimpleHighlight;
			}
			set
			{
				m_colorSimpleHighlight = value;
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Get or set overlap labels.
		/// </summary>
		[Description("Show all labels, even if they overlap each other."), DefaultValue(false)]
		public bool OverlapLabels
		{
			get
			{
				return m_bOverlapLabels;
			}
			set
			{
				m_bOverlapLabels = value;
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Get map description.
		/// </summary>
		[Description("Map description.")]
		public string Description
		{
			get
			{
				return m_mapHeader.m_strDescription;
			}
		}

		/// <summary>
		/// Y axis index, which is related to map.
		/// If YAxis related to map doesn't exist in Chart, then map will not be drawn.
		/// </summary>
		[Description("Index of Y axis related to map."), DefaultValue(0)]
		public int YAxisIndex
		{
			get
			{
				return m_iYAxisIndex;
			}
			set
			{
				SetYAxisIndex(value);
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// X axis index, which is related to map.
		/// If XAxis related to map doesn't exist in Chart, then map will not be drawn.
		/// </summary>
		[Description("Index of X axis related to map."), DefaultValue(0)]
		public int XAxisIndex
		{
			get
			{
				return m_iXAxisIndex;
			}
			set
			{
				SetXAxisIndex(value);
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Layer index before intensity series will be drawn.
		/// -1 = draw intensity series after all map layers.
		/// </summary>
		[Description("Layer index before intensity series will be drawn. Use -1 to draw intensity series after all map layers."), DefaultValue(-1)]
		public int RenderIntensitySeriesBeforeLayerIndex
		{
			get
			{
				return m_iRenderIntensitySeriesBeforeLayerIndex;
			}
			set
			{
				// Clamped to -1..count-1. For example, with 4 layers, 10 becomes 3 and -5 becomes
				// -1. With no layers loaded, any value of -1 or more is kept.
				if (value < -1)
				{
					value = -1;
				}
				else if (m_aChartLayers != null && m_aChartLayers.Length <= value)
				{
					value = m_aChartLayers.Length - 1;
				}
				m_iRenderIntensitySeriesBeforeLayerIndex = value;
				m_bUpdateRenderList = true;
				WEC(this, this, 0x4000, "");
			}
		}

		/// <summary>
		/// Layer index of item on which mouse is. -1 = not on any item.
		/// </summary>
		[Description("Layer index of item on which mouse is."), DefaultValue(-1)]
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
		[Description("Map layers."), NotifyParentProperty(true)]
		public MapLayer[] Layers
		{
			get
			{
				// Returns the live array, so changes to its entries affect the map directly;
				// entries can be null.
				return m_aChartLayers;
			}
		}
	}
}
