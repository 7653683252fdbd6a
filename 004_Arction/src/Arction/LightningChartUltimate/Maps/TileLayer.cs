/*
 * Keeps one map layer of square image tiles matched to the map's visible geographic extent.
 * MapViewChanged receives each new view, and RequestPhase picks a zoom level, then lists tile
 * coordinates that are not held yet or need refreshing. It deals those tiles round-robin to an
 * array of TileService workers. Workers return finished tiles through TileFetched, which stores
 * them in a hashtable keyed by tile index and schedules repaints on a UI timer. PreloadLayers lays
 * out pixel cells during drawing, draws the tiles and requeues missing or stale ones.
 * m_refreshLogic, guarded by m_objFetching, lets only one request phase run and parks view changes
 * that arrive meanwhile for a later replay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map tile layer. Get image to front or back of map.
	/// </summary>
	[Serializable]
	[Description("Map tile layer. Get image to front or back of map.")]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	public class TileLayer : ChartNode
	{
		/// <summary>
		/// Layer type.
		/// </summary>
		public enum LayerType
		{
			/// <summary>
			/// Street.
			/// </summary>
			Street = 0, 
			/// <summary>
			/// Satellite.
			/// </summary>
			Satellite, 
			/// <summary>
			/// Humidity.
			/// </summary>
			Humidity, 
			/// <summary>
			/// Pressure.
			/// </summary>
			Pressure, 
			/// <summary>
			/// Temperature.
			/// </summary>
			Temperature,
			/// <summary>
			/// Temperature with contours.
			/// </summary>
			TemperatureWithContours,
			/// <summary>
			/// Radar.
			/// </summary>
			Radar
		} 

		/// <summary>
		/// Tile fetching state.
		/// </summary>
		internal enum RefreshLogics
		{
			/// <summary>
			/// No request phase is running, so the next MapViewChanged that passes its checks may
			/// start one.
			/// </summary>
			Initial = 0,
			/// <summary>
			/// A view change arrived during a fetch. Its extent is parked in the m_prev fields and
			/// replayed by the re-fetch timer or by TileFetched.
			/// </summary>
			RefreshRequestPhase,
			/// <summary>
			/// RequestPhase has claimed the layer and is building and dispatching a fetch queue.
			/// Concurrent RequestPhase calls return at once.
			/// </summary>
			Fetching,
			/// <summary>
			/// Entered when a weather layer receives HTTP Forbidden. MapViewChanged then ignores
			/// view changes until the weather timer or a switch to a base layer sets Initial again.
			/// </summary>
			ServiceForbidden,
			/// <summary>
			/// PreloadLayers skips drawing in this state and returns it to Initial.
			/// </summary>
			MapResourcesBusy
		}

		/// <summary>
		/// Tile fetch failed handler.
		/// </summary>
		/// <param name="httpStatusCode">HTTP status code of the failed fetch.</param>
		public delegate void TileFetchFailedHandler(System.Net.HttpStatusCode httpStatusCode);

		/// <summary>
		/// Lower bound for the zoom chosen in RequestPhase. Views spanning 180 degrees of latitude
		/// or 360 of longitude are also forced to this level.
		/// </summary>
		private const int MinZoomLevel = 5;
		/// <summary>
		/// CalculateZoomLevel accepts a level whose scaled span is up to this factor times the view
		/// span. For example, a 90-degree view accepts a scaled span of at most 108 degrees.
		/// </summary>
		private const float ZoomLevelScaling = 1.2f;

		/// <summary>
		/// Weather options: real-time flag, refresh interval in seconds and legend box.
		/// InitializeFields creates default options when none were supplied.
		/// </summary>
		internal FenteToOptions m_fenteToConfig = null;
		internal BingOptions m_bingOptions = null;
		internal MapProvider m_mapProvider = MapProvider.MapQuest;
		/// <summary>
		/// Street and Satellite are handled as base layers. Every other value counts as a weather
		/// layer, which uses one worker and time-based refresh.
		/// </summary>
		internal LayerType m_layerType = LayerType.Street;
		/// <summary>
		/// Image loaded from an embedded resource of this assembly. It is excluded from
		/// serialization.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.Image m_imgExpired = ChartTools.ImageFromResource(global::A.TI.B(36909), System.Reflection.Assembly.GetExecutingAssembly());
		/// <summary>
		/// Upper clamp for the zoom chosen in RequestPhase and the last level CalculateZoomLevel
		/// tries.
		/// </summary>
		internal int m_iMaxZoomLevel = 23;
		/// <summary>
		/// Zoom level the tile table was last rebuilt for. The value -1 makes the next RequestPhase
		/// clear m_fetchedTiles and queue the whole view; the Type setter relies on this.
		/// </summary>
		[NonSerialized]
		private int m_cachedZoomLevel = -1;
		/// <summary>
		/// Exposed read-only through CacheFetchCount; this class only reads it.
		/// </summary>
		[NonSerialized]
		internal int m_iCacheFetchCount = 0;
		/// <summary>
		/// Exposed read-only through MapQuestServerCallCount; this class only reads it.
		/// </summary>
		[NonSerialized]
		internal int m_iMapQuestServerCallCount = 0;
		/// <summary>
		/// 255 is opaque. RawDrawImage builds an alpha-adjusted copy only when the value differs
		/// from 255.
		/// </summary>
		internal byte m_byAlphaLevel = 255;
		internal bool m_bAboveVectorMap = true;
		/// <summary>
		/// When false, PreloadLayers returns before drawing anything.
		/// </summary>
		internal bool m_bVisible = true;
		/// <summary>
		/// When true, PreloadLayers draws the last complete tile set under the current view while
		/// any visible tile is missing.
		/// </summary>
		internal bool m_bCacheImages = true;
		/// <summary>
		/// Backing delegate for TileFetchFailed. SetTransitionsToPreserveView invokes it with the
		/// failing HTTP status.
		/// </summary>
		TileFetchFailedHandler m_tileFetchFailed;

		/// <summary>
		/// Applied as the minify and magnify sampler filter when PreloadLayers draws through the
		/// device. Mip filtering is turned off there.
		/// </summary>
		private SharpDX.Direct3D9.TextureFilter m_textureFilter = SharpDX.Direct3D9.TextureFilter.Linear;

		/// <summary>
		/// Map provider.
		/// </summary>
		public enum MapProvider
		{
			/// <summary>
			/// MapQuest.
			/// </summary>
			MapQuest = 0, 
			/// <summary>
			/// Bing.
			/// </summary>
			Bing
		} 
		
		/// <summary>
		/// Owning map. It is set by the owner constructor or adopted in SetSubNodeOwners, and every
		/// draw and notify path starts from it.
		/// </summary>
		[NonSerialized]
		internal Map m_map = null;
		/// <summary>
		/// Makes Dispose run its body once, whether it is called directly or from the finalizer.
		/// </summary>
		[NonSerialized]
		bool m_bDisposed = false;
		/// <summary>
		/// Request-phase state, mostly read and written under m_objFetching.
		/// </summary>
		[NonSerialized]
		internal RefreshLogics m_refreshLogic = RefreshLogics.Initial;
		/// <summary>
		/// Lock for m_refreshLogic, created in InitializeFields. MapViewChanged takes it before
		/// m_fetchedTiles, while TileFetched takes it inside the m_fetchedTiles lock.
		/// </summary>
		[NonSerialized]
		object m_objFetching = null;
		/// <summary>
		/// Tiles at the current zoom and type, keyed by Tile.ConvertTileCoordToIndex, whether
		/// fetched or still pending. Callers lock the table object itself, and
		/// RemoveNonvisibleTiles swaps in a new instance.
		/// </summary>
		[NonSerialized]
		internal System.Collections.Hashtable m_fetchedTiles;
		/// <summary>
		/// Tiles from the last frame in which every visible tile drew. They are painted underneath
		/// while replacements load, addressed by the m_iCacheFetch bounds.
		/// </summary>
		[NonSerialized]
		System.Collections.Hashtable m_transitionTiles;
		/// <summary>
		/// Column count of the view when the table was last rebuilt. PreloadLayers draws nothing
		/// while this or the row count is zero.
		/// </summary>
		[NonSerialized]
		int m_iCachedTileColumns = 0;
		[NonSerialized]
		int m_iCachedTileRows = 0;
		/// <summary>
		/// Number of tiles handed to workers in the latest dispatch.
		/// </summary>
		[NonSerialized]
		int m_iNumberOfTilesToFetch = 0;
		/// <summary>
		/// Zoom chosen by RequestPhase, clamped to MinZoomLevel..m_iMaxZoomLevel.
		/// </summary>
		[NonSerialized]
		int m_iZoomLevel = 0;
		/// <summary>
		/// Zoom level of m_transitionTiles, used to rebuild their keys when they are redrawn.
		/// </summary>
		[NonSerialized]
		int m_iCacheFetchFolderTag = 0;
		/// <summary>
		/// Tile column and row bounds of m_transitionTiles. Left and top are inclusive, right and
		/// bottom exclusive.
		/// </summary>
		[NonSerialized]
		int m_iCacheFetchPLeft = 0, m_iCacheFetchPTop = 0, m_iCacheFetchPRight = 0, m_iCacheFetchPBottom = 0;
		/// <summary>
		/// Top-left tile of the previous request. With an unchanged zoom, RequestPhase rescans the
		/// view only when this moves.
		/// </summary>
		[NonSerialized]
		int m_iPrevCacheTLeft = -1000, m_iPrevCacheTTop = -1000;
		[NonSerialized]
		internal int m_iPreLoadDistance = 1;
		/// <summary>
		/// Milliseconds after a dispatch beyond which TileFetched forces a quick repaint even
		/// though workers still have pending tiles.
		/// </summary>
		[NonSerialized]
		internal int m_iDrawHangTimeout = 2000;
		[NonSerialized]
		int m_iFetchRefreshInterval = 1000;
		/// <summary>
		/// View extent parked by MapViewChanged during a fetch or a forbidden state, and replayed
		/// later.
		/// </summary>
		[NonSerialized]
		double m_prevTop = 0, m_prevLeft = 0, m_prevHeight = 0, m_prevWidth = 0, m_prevWidthPixels = 0, m_prevHeightPixels = 0;
		/// <summary>
		/// Current view in degrees and pixels, written by RequestPhase. Top is the northern
		/// latitude and height extends southward.
		/// </summary>
		[NonSerialized]
		double m_dWidth = 0, m_dHeight = 0;
		[NonSerialized]
		double m_dLeft = 0;
		[NonSerialized]
		double m_dTop = 0;
		[NonSerialized]
		double m_dWidthPixels = 0;
		[NonSerialized]
		double m_dHeightPixels = 0;
		/// <summary>
		/// Time of the latest dispatch. Tick 0 at start makes the first time-based refresh check
		/// see a long gap.
		/// </summary>
		[NonSerialized]
		System.DateTime m_dtLastFetchStart = new DateTime(0);
		/// <summary>
		/// One-second thread-pool timer that replays a parked view.
		/// </summary>
		[NonSerialized]
		System.Timers.Timer m_tmrReFetchTransitionTiles;
		/// <summary>
		/// Windows Forms timer whose Tick runs on the UI thread and asks the map to redraw.
		/// </summary>
		[NonSerialized]
		System.Windows.Forms.Timer m_tmrInvalidator;
		/// <summary>
		/// Periodic timer for real-time weather layers. Each tick marks every held tile for
		/// refetch.
		/// </summary>
		[NonSerialized]
		System.Timers.Timer m_tmrWeatherRefresh;
		/// <summary>
		/// Measures time since the latest dispatch for the hang check in TileFetched.
		/// </summary>
		[NonSerialized]
		System.Diagnostics.Stopwatch m_swDrawHangDetection;
		/// <summary>
		/// Start time of the latest weather refresh, passed to workers from PreloadLayers.
		/// </summary>
		[NonSerialized]
		internal DateTime m_dtRefreshRunning = System.DateTime.Now;
		/// <summary>
		/// Fetch workers. Tiles are dealt to the first m_iTileServicesCount of them only.
		/// </summary>
		[NonSerialized]
		TileService[] m_tileservices;
		/// <summary>
		/// Workers in use: 1 for weather layers, otherwise m_iTileServicesMaxCount.
		/// </summary>
		[NonSerialized]
		int m_iTileServicesCount = 0;
		/// <summary>
		/// Next worker index in the round-robin deal.
		/// </summary>
		[NonSerialized]
		int m_tileServiceCurrent;
		/// <summary>
		/// Length of m_tileservices, kept so base layers can restore the full count after a weather
		/// layer used one.
		/// </summary>
		[NonSerialized]
		int m_iTileServicesMaxCount = 0;
		/// <summary>
		/// Device images waiting to be unregistered from the renderer. The queue is drained by
		/// RemoveReleasedMemoryFromMap or Dispose.
		/// </summary>
		[NonSerialized]
		List<DeviceImage> m_tilesToRemoveFromResources;
		/// <summary>
		/// Set by TileFetched when held tiles exceed four times the visible count. The next
		/// full-layer PreloadLayers prunes the table.
		/// </summary>
		[NonSerialized]
		bool m_bRemoveNonvisibleTiles = false;
		/// <summary>
		/// Stops overlapping redraw requests from the invalidator tick.
		/// </summary>
		[NonSerialized]
		bool m_bInvalidating = false;
		/// <summary>
		/// Visible tile count from the latest PreloadLayers layout.
		/// </summary>
		[NonSerialized]
		int m_iVisibleTileCount = 0;
		[NonSerialized]
		internal bool m_bServiceForbidden = false;
		/// <summary>
		/// atan(sinh(pi)) in degrees, about 85.0511. This is the latitude limit of the square Web
		/// Mercator tile grid and is used to filter and clip tiles.
		/// </summary>
		[NonSerialized]
		double m_dLastZoomLevelCalcRatio = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));
		/// <summary>
		/// Re-entry guard for ChildPropertyChanged, guarded by the lock object below.
		/// </summary>
		bool m_bIsInCPC = false;
		readonly object m_oIsInCPC = new object();

		/// <summary>
		/// Constructor.
		/// </summary>
		public TileLayer()
		{
			// InitializeFields builds workers, tables and timers before any view arrives.
			InitializeFields();
			// Fills the legend title and units for the current type when a legend box already
			// exists.
			UpdateLayerTypeUI();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner map.</param>
		public TileLayer(Map owner) : base(owner) 
		{
			// The owner is stored first, so the SetSubNodeOwners call at the end of
			// InitializeFields sees the map.
			m_map = owner;
			InitializeFields();
		}

		/// <summary>
		/// A null value is replaced by fresh default options, and a supplied instance is
		/// re-parented to this layer.
		/// </summary>
		void SetFenteToConfig(FenteToOptions options)
		{
			m_fenteToConfig = options;
			if (m_fenteToConfig == null)
			{
				m_fenteToConfig = new FenteToOptions(this);
			}
			else
			{
				m_fenteToConfig.SetSubNodeOwners(this);
			}
		}

		/// <summary>
		/// TileFetchFiled event.
		/// </summary>
		[Description("Tile fetch failed event.")]
		public event TileFetchFailedHandler TileFetchFailed
		{
			add
			{
				// Handlers are combined into the private field that SetTransitionsToPreserveView
				// invokes.
				m_tileFetchFailed = (TileFetchFailedHandler)TileFetchFailedHandler.Combine(m_tileFetchFailed, value);
			}
			remove
			{
				m_tileFetchFailed = (TileFetchFailedHandler)TileFetchFailedHandler.Remove(m_tileFetchFailed, value);
			}
		}

		/// <summary>
		/// The finalizer falls back on Dispose, which returns at once if it already ran.
		/// </summary>
		~TileLayer()
		{
			Dispose();
		}

		/// <summary>
		/// Loops to the maximum count, not the active count, so idle workers are reset too. A
		/// worker whose owner was cleared is re-attached before resetting.
		/// </summary>
		void ZeroUpdatingTiles()
		{
			for (int iTileService = 0; iTileService < m_iTileServicesMaxCount; iTileService++)
			{
				if (m_tileservices[iTileService] != null)
				{
					if (m_tileservices[iTileService].m_tileLayer == null)
					{
						m_tileservices[iTileService].SetOwner(this);
					}
					m_tileservices[iTileService].ZeroUpdatingTiles();
				}
			}
		}

		/// <summary>
		/// The legend title becomes the enum name and the units depend on the type.
		/// TemperatureWithContours overrides the title as well, and other types get empty units.
		/// </summary>
		void UpdateLayerTypeUI()
		{
			if (m_fenteToConfig != null)
			{
				if (m_fenteToConfig.m_fenteToLegendBox != null)
				{
					m_fenteToConfig.m_fenteToLegendBox.m_strTitle = m_layerType.ToString();
					switch(this.m_layerType)
					{
						case LayerType.Humidity:
							m_fenteToConfig.m_fenteToLegendBox.m_strUnits = global::A.TI.B(7408);
							break;
						case LayerType.Pressure:
							m_fenteToConfig.m_fenteToLegendBox.m_strUnits = global::A.TI.B(36872);
							break;
						case LayerType.TemperatureWithContours:
							m_fenteToConfig.m_fenteToLegendBox.m_strTitle = global::A.TI.B(36881);
							m_fenteToConfig.m_fenteToLegendBox.m_strUnits = global::A.TI.B(36904);
							break;
						case LayerType.Temperature:
							m_fenteToConfig.m_fenteToLegendBox.m_strUnits = global::A.TI.B(36904);
							break;
						default:
							m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "";
							break;
					}
				}
			}
		}

		/// <summary>
		/// Remove nonvisible tiles from map view.
		/// </summary>
		public void RemoveNonvisibleTiles()
		{
			// Keeps only tiles within three tiles of the view. If the view spans tiles (10,7) to
			// (14,9), then x=7, y=4, w=17-7+1=11 and h=12-4+1=9.
			System.Drawing.Point upLeftXY = Tile.ConvertPosition(m_dLeft, m_dTop, m_iZoomLevel);
			int x = upLeftXY.X - 3;
			int y = upLeftXY.Y - 3;
			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;
			System.Drawing.Point downRightXY = Tile.ConvertPosition(m_dLeft + m_dWidth, m_dTop - m_dHeight, m_iZoomLevel);
			int w = (downRightXY.X + 3) - x + 1;
			int h = (downRightXY.Y + 3) - y + 1;
			System.Collections.Hashtable newTiles = new System.Collections.Hashtable(w * h);

			// Clips the rectangle to the grid so the loop does not build indexes past its last
			// column or row.
			int iMaxTilesOnSingleZoomCount = Tile.MaximumTilesOnSingleZoomCount(m_iZoomLevel);
			if (iMaxTilesOnSingleZoomCount < x + w)
			{
				w = iMaxTilesOnSingleZoomCount - x;
			}
			if (iMaxTilesOnSingleZoomCount < y + h)
			{
				h = iMaxTilesOnSingleZoomCount - y;
			}

			// The lock is on the current table instance, which is swapped for the pruned one
			// before release.
			lock (m_fetchedTiles)
			{
				for (int j = 0; j < h; j++)
				{
					for (int i = 0; i < w; i++)
					{
						int nTX = i + x;
						int nTY = j + y;
						long lTileIndex = Tile.ConvertTileCoordToIndex(nTX, nTY, m_iZoomLevel);
						if (m_fetchedTiles.ContainsKey(lTileIndex))
						{
							Tile t = m_fetchedTiles[lTileIndex] as Tile;
							newTiles.Add(lTileIndex, t);
						}
					}
				}

				// Tiles outside the margin are dropped from the table here without being disposed.
				m_fetchedTiles.Clear();
				m_fetchedTiles = newTiles;
			}

			// Unregisters device images queued by InvalidateTileFetch.
			RemoveReleasedMemoryFromMap();
		}
		
		/// <summary>
		/// Unregisters queued images front to back and skips null entries. It expects m_map, its
		/// view and its chart renderer to be set.
		/// </summary>
		private void RemoveReleasedMemoryFromMap()
		{
			while (0 < m_tilesToRemoveFromResources.Count)
			{
				DeviceImage res = m_tilesToRemoveFromResources[0];
				if (res != null)
					m_map.m_view.m_chart.m_rd.Unregister(res);
				m_tilesToRemoveFromResources.RemoveAt(0);
			}
		}

		/// <summary>
		/// Releases in order: exception hook, timers, workers, held tiles, map link and queued
		/// images, then options. Each timer step has its own try, so a failure there does not skip
		/// later steps.
		/// </summary>
		internal void Dispose()
		{
			if (m_bDisposed)
				return;
			m_bDisposed = true;
			// Removes the hook InitializeFields added.
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;

			try
			{
				StopInvalidator();
				m_tmrInvalidator.Tick -= new EventHandler(m_tmrInvalidator_Tick);
			}
			catch
			{
			}
			try
			{
				if (m_tmrReFetchTransitionTiles != null)
				{
					m_tmrReFetchTransitionTiles.Stop();
					m_tmrReFetchTransitionTiles.Elapsed -= new System.Timers.ElapsedEventHandler(m_tmrReFetchTransitionTiles_Elapsed);
				}
			}
			catch
			{
			}
			try
			{
				if (m_tmrWeatherRefresh != null)
				{
					m_tmrWeatherRefresh.Elapsed -= new System.Timers.ElapsedEventHandler(m_tmrWeatherRefresh_Elapsed);
					m_tmrWeatherRefresh.Stop();
				}
			}
			catch
			{
			}
			// Workers are cancelled and stopped before their tiles are disposed below.
			if (m_tileservices != null)
			{
				int iServiceCount = m_tileservices.Length;
				for (int iTileService = 0; iTileService < iServiceCount; iTileService++)
				{
					if (m_tileservices[iTileService] != null)
					{
						m_tileservices[iTileService].Cancel();
						m_tileservices[iTileService].Stop();
					}
				}
			}

			if (m_fetchedTiles != null)
			{
				foreach (System.Collections.DictionaryEntry item in m_fetchedTiles)
				{
					Tile tDispose = item.Value as Tile;

					if (tDispose != null)
					{
						tDispose.Dispose(true);
					}
				}
			}
			if (m_transitionTiles != null)
			{
				foreach (System.Collections.DictionaryEntry item in m_transitionTiles)
				{
					Tile tDispose = item.Value as Tile;

					if (tDispose != null)
					{
						tDispose.Dispose(true);
					}
				}
			}
			// Detaches from the map's child list, then unregisters queued images only when the
			// renderer chain exists.
			if (m_map != null && m_map.m_vChildren != null)
			{
				m_map.m_vChildren.Remove(this);
				if (m_map.m_view != null && m_map.m_view.m_chart != null && m_map.m_view.m_chart.m_rd != null && m_tilesToRemoveFromResources != null)
				{
					while (0 < m_tilesToRemoveFromResources.Count)
					{
						DeviceImage res = m_tilesToRemoveFromResources[0];
						if (res != null)
							m_map.m_view.m_chart.m_rd.Unregister(res);
						m_tilesToRemoveFromResources.RemoveAt(0);
					}
				}
			}
			// Options are disposed last, after no tile can refresh the legend any more.
			if (m_fenteToConfig != null)
			{
				m_fenteToConfig.Dispose();
			}
		}

		void InitializeFields()
		{
			//http://support.microsoft.com/kb/q313981/
			System.Net.ServicePointManager.DefaultConnectionLimit = 50;
			// Remove-then-add keeps a single subscription when InitializeFields runs again, as it
			// does from MapViewChanged and SetSubNodeOwners.
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// One worker per processor minus one. For example, 8 cores give 7 workers, a forced
			// count of 4 lowers that to 4, and a single core gives 0, which is raised to 1.
			m_iTileServicesCount = System.Environment.ProcessorCount - 1;

			int iForcedProcessorCount = LightningChartUltimate.GetProcessorCount();
			if (0 < iForcedProcessorCount && iForcedProcessorCount < m_iTileServicesCount)
			{
				m_iTileServicesCount = iForcedProcessorCount;
			}
			if (m_iTileServicesCount < 1)
			{
				m_iTileServicesCount = 1;
			}

			// Remembered so the Type setter and ChildPropertyChanged can restore the full count
			// after a weather layer.
			m_iTileServicesMaxCount = m_iTileServicesCount;

			// A fresh worker array is allocated on every call.
			m_tileservices = new TileService[m_iTileServicesCount];
			for (int iTileService = 0; iTileService < m_iTileServicesCount; iTileService++)
			{
				m_tileservices[iTileService] = new TileService(this, iTileService);
			}

			m_tileServiceCurrent = 0;
			m_objFetching = new object();
			if (m_fenteToConfig == null)
				m_fenteToConfig = new FenteToOptions(this);
			if (m_bingOptions == null)
				m_bingOptions = new BingOptions(this);

			m_fetchedTiles = new System.Collections.Hashtable();
			m_transitionTiles = new System.Collections.Hashtable();

			// Timers are created only when missing, and the handlers are removed before being
			// added so repeated initialisation keeps one subscription each.
			if (m_tmrReFetchTransitionTiles == null)
				m_tmrReFetchTransitionTiles = new System.Timers.Timer(1000);
			m_tmrReFetchTransitionTiles.Elapsed -= new System.Timers.ElapsedEventHandler(m_tmrReFetchTransitionTiles_Elapsed);
			m_tmrReFetchTransitionTiles.Elapsed += new System.Timers.ElapsedEventHandler(m_tmrReFetchTransitionTiles_Elapsed);
			if (m_tmrInvalidator == null)
				m_tmrInvalidator = new System.Windows.Forms.Timer();
			m_tmrInvalidator.Tick -= new EventHandler(m_tmrInvalidator_Tick);
			m_tmrInvalidator.Tick += new EventHandler(m_tmrInvalidator_Tick);
			m_swDrawHangDetection = new System.Diagnostics.Stopwatch();
			m_dtRefreshRunning = System.DateTime.Now;
			m_dtLastFetchStart = new DateTime(0);
			m_tilesToRemoveFromResources = new List<DeviceImage>();

			// With this as the owner, SetSubNodeOwners keeps m_map. m_fetchedTiles is already set,
			// so it does not call back into InitializeFields.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Empty handler. InitializeFields subscribes it and Dispose unsubscribes it.
		/// </summary>
		void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
		}

		/// <summary>
		/// Returns zoom level (0..18).
		/// </summary>
		/// <returns>Zoom level.</returns>
		public int GetZoomLevel()
		{
			// Returns the level last chosen by RequestPhase, or 0 before any request.
			return m_iZoomLevel;
		}

		/// <summary>
		/// Entry point for a new view: top latitude, left longitude, height and width in degrees,
		/// plus pixel size.
		/// </summary>
		internal void MapViewChanged(double top, double left, double height, double width, double widthPixels, double heightPixels)
		{
			// NonSerialized fields are null after deserialization, so they are rebuilt before use.
			if (m_fetchedTiles == null)
				InitializeFields();

			// The view counts as unchanged only if every extent matches and the table was built
			// for the current zoom.
			bool bGeoExtentsAreEqual = m_dTop == top && m_dLeft == left && m_dHeight == height && m_dWidth == width &&
				m_dWidthPixels == widthPixels && m_dHeightPixels == heightPixels && m_cachedZoomLevel == m_iZoomLevel;

			// Only weather layers with real-time on and a positive interval have tiles that expire
			// over time.
			bool bCachesExpireBasedOnTime = m_layerType != LayerType.Satellite && m_layerType != LayerType.Street &&
				m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval;

			// Unchanged view with no expiry: nothing to fetch. The replay timer is stopped when
			// idle so it cannot refire.
			if (bGeoExtentsAreEqual)
			{
				if (!bCachesExpireBasedOnTime)
				{
					if (m_refreshLogic == RefreshLogics.Initial && m_tmrReFetchTransitionTiles != null)
					{
						m_tmrReFetchTransitionTiles.Stop();
					}
					return;
				}
			}

			// A forbidden service ignores view changes until the weather timer or a layer switch
			// clears it.
			if (m_refreshLogic == RefreshLogics.ServiceForbidden)
			{
				return;
			}

			DateTime dtMapViewChangedTime = System.DateTime.Now;
			TimeSpan tsMapViewChangedTime = new TimeSpan(dtMapViewChangedTime.Ticks - m_dtLastFetchStart.Ticks);
			if (bGeoExtentsAreEqual)
			{
				// An unchanged weather view refetches only after the interval. For example, 60
				// seconds means 60000 ms since the last dispatch.
				if (bCachesExpireBasedOnTime && tsMapViewChangedTime.TotalMilliseconds < m_fenteToConfig.m_iRefreshInterval * 1000)
				{
					return;
				}
			}

			lock (m_objFetching)
			{
				// A fetch is under way, so the view is parked and the replay timer restarted
				// instead of starting a second phase.
				if (m_refreshLogic == RefreshLogics.Fetching || m_refreshLogic == RefreshLogics.RefreshRequestPhase)
				{
					m_refreshLogic = RefreshLogics.RefreshRequestPhase;

					m_prevTop = top;
					m_prevLeft = left;
					m_prevHeight = height;
					m_prevWidth = width;
					m_prevWidthPixels = widthPixels;
					m_prevHeightPixels = heightPixels;

					System.TimeSpan refreshPhaseTimeSpanInMs = new System.TimeSpan(dtMapViewChangedTime.Ticks - m_dtLastFetchStart.Ticks);
					// Computed without RequestPhase's clamps. If the level differs from the
					// current one, held tiles are disposed now.
					int iZoomLevel = CalculateZoomLevel(top, left, top + height, left + width, widthPixels, heightPixels);

					if (m_iZoomLevel != iZoomLevel)
					{
						// Lock order here is m_objFetching, then m_fetchedTiles.
						bool bLocked = false;
						try
						{
							System.Threading.Monitor.Enter(m_fetchedTiles, ref bLocked);
							ReFetchTransitionTilesOfAList(m_fetchedTiles);
						}
						finally
						{
							if (bLocked)
								System.Threading.Monitor.Exit(m_fetchedTiles);
						}
					}

					if (refreshPhaseTimeSpanInMs.TotalMilliseconds < this.m_iFetchRefreshInterval)
					{
						ExtendedRefreshRunning();
						return;
					}

					// Restarting the timer postpones the replay until one second after the latest
					// parked change.
					ExtendedRefreshRunning();
					return;
				}

				// Parks the view and stays forbidden until the refresh interval in seconds has
				// passed since the last dispatch.
				if (m_refreshLogic == RefreshLogics.ServiceForbidden)
				{
					m_prevTop = top;
					m_prevLeft = left;
					m_prevHeight = height;
					m_prevWidth = width;
					m_prevWidthPixels = widthPixels;
					m_prevHeightPixels = heightPixels;

					System.TimeSpan forbiddenTimeSpan = new System.TimeSpan(dtMapViewChangedTime.Ticks - m_dtLastFetchStart.Ticks);
					if (forbiddenTimeSpan.TotalSeconds < m_fenteToConfig.m_iRefreshInterval)
					{
						return;
					}

					m_refreshLogic = RefreshLogics.Initial;
				}
			}

			// Reached only when no fetch is running, after any forbidden state has timed out.
			RequestPhase(top, left, height, width, widthPixels, heightPixels);
		}

		/// <summary>
		/// Stop followed by Start resets the one-second countdown, so a burst of view changes
		/// replays just once after it settles.
		/// </summary>
		void ExtendedRefreshRunning()
		{
			if (m_tmrReFetchTransitionTiles == null)
			{
				m_tmrReFetchTransitionTiles = new System.Timers.Timer(1000);
				m_tmrReFetchTransitionTiles.Elapsed += new System.Timers.ElapsedEventHandler(m_tmrReFetchTransitionTiles_Elapsed);
				m_tmrReFetchTransitionTiles.Start();
			}
			else
			{
				m_tmrReFetchTransitionTiles.Stop();
				m_tmrReFetchTransitionTiles.Start();
			}
		}

		/// <summary>
		/// Chooses the zoom, lists tiles to fetch, deals them to workers and starts them, then
		/// returns the state to Initial.
		/// </summary>
		void RequestPhase(double top, double left, double height, double width, double widthPixels, double heightPixels)
		{
			RefreshLogics currentRefreshLogic = RefreshLogics.Initial;
			bool bLocked = false;
			try
			{
				// Claims the fetching state atomically, and a concurrent caller that finds it
				// taken returns.
				System.Threading.Monitor.Enter(m_objFetching, ref bLocked);
				if (m_refreshLogic == RefreshLogics.Fetching)
				{
					return;
				}
				m_refreshLogic = RefreshLogics.Fetching;
				currentRefreshLogic = m_refreshLogic;
			}
			finally
			{
				if (bLocked)
					System.Threading.Monitor.Exit(m_objFetching);
			}

			// Extents are stored outside the lock. PreloadLayers lays out from these values.
			m_dTop = top;
			m_dLeft = left;
			m_dHeight = height;
			m_dWidth = width;
			m_dWidthPixels = widthPixels;
			m_dHeightPixels = heightPixels;

			// Clamps the zoom. For example, a computed 3 becomes 5, any view 180 degrees high
			// becomes 5, and 25 becomes 23.
			m_iZoomLevel = CalculateZoomLevel(top, left, top + height, left + width, widthPixels, heightPixels);
			if (m_iZoomLevel < MinZoomLevel)
				m_iZoomLevel = MinZoomLevel;
			if (180 <= height || 360 <= width)
				m_iZoomLevel = MinZoomLevel;
			if (m_iMaxZoomLevel < m_iZoomLevel)
				m_iZoomLevel = m_iMaxZoomLevel;

			// Weather layers fetch through a single worker.
			bool bWeatherLayer = m_layerType != LayerType.Street && m_layerType != LayerType.Satellite;
			if (bWeatherLayer)
			{
				m_iTileServicesCount = 1;
			}

			Tile.GetZoomLevelSpan(m_iZoomLevel);
			// Tiles per side of the grid at this zoom, e.g. 32 at level 5.
			int tileMapWidth = 1 << m_iZoomLevel;
			System.Drawing.Point upLeftXY = Tile.ConvertPosition(left, top, m_iZoomLevel);
			int x = upLeftXY.X;
			int y = upLeftXY.Y;

			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;

			// Clips the right edge to 180. A bottom past the grid's southern limit is pushed just
			// beyond it, so the last row is included.
			double right = left + width;
			double bottom = top - height;
			if (180 < right)
				right = 180;
			if (bottom < -m_dLastZoomLevelCalcRatio)
				bottom = -(m_dLastZoomLevelCalcRatio + 0.01);

			System.Drawing.Point downRightXY = Tile.ConvertPosition(right, bottom, m_iZoomLevel);
			// Inclusive counts, so columns 3 through 6 give w = 6 - 3 + 1 = 4.
			int w = (downRightXY.X) - x + 1;
			int h = (downRightXY.Y) - y + 1;

			List<PointInt> fetchpriorityqueue = new List<PointInt>(w * h);

			// Zoom changed: the table is cleared and every grid tile in the clipped view is
			// queued.
			if (m_cachedZoomLevel != m_iZoomLevel)
			{
				m_cachedZoomLevel = m_iZoomLevel;

				bool bLocked1 = false;
				try
				{
					System.Threading.Monitor.Enter(m_fetchedTiles, ref bLocked1);
					m_fetchedTiles.Clear();
				}
				finally
				{
					if (bLocked1)
						System.Threading.Monitor.Exit(m_fetchedTiles);
				}
				// Records the view size that PreloadLayers requires to be non-zero.
				m_iCachedTileColumns = w;
				m_iCachedTileRows = h;
				int x1 = x + w, y1 = y + h;
				if (tileMapWidth < x1) x1 = tileMapWidth;
				if (tileMapWidth < y1) y1 = tileMapWidth;
				// Create new cache list
				for (int i = x; i < x1; i++)
				{
					for (int j = y; j < y1; j++)
					{
						PointDouble2D upLeftLonLat = Tile.ConvertTileCoordToPosition(i, j, m_iZoomLevel);
						// Keeps only tiles whose upper-left corner lies inside the grid's
						// longitude and latitude range.
						if (-180 <= upLeftLonLat.X && upLeftLonLat.X < 180 && -m_dLastZoomLevelCalcRatio < upLeftLonLat.Y && upLeftLonLat.Y <= m_dLastZoomLevelCalcRatio)
						{
							fetchpriorityqueue.Add(new PointInt(i, j));
						}
					}
				}

				m_iPrevCacheTLeft = x;
				m_iPrevCacheTTop = y;
			}
			else
			{
				// Same zoom: the view is rescanned only when its top-left tile moved. Absent
				// tiles, and those marked WaitingRefresh or Expired, are queued.
				int iDiffX = x - m_iPrevCacheTLeft;
				int iDiffY = y - m_iPrevCacheTTop;
				m_iPrevCacheTLeft = x;
				m_iPrevCacheTTop = y;
				int x1 = x + w, y1 = y + h;
				if (iDiffX != 0 || iDiffY != 0)
				{
					if (tileMapWidth < x1) x1 = tileMapWidth;
					if (tileMapWidth < y1) y1 = tileMapWidth;
					for (int i = x; i < x1; i++)
					{
						for (int j = y; j < y1; j++)
						{
							PointDouble2D upLeftLonLat = Tile.ConvertTileCoordToPosition(i, j, m_iZoomLevel);
							if (-180 <= upLeftLonLat.X && upLeftLonLat.X < 180 && -m_dLastZoomLevelCalcRatio < upLeftLonLat.Y && upLeftLonLat.Y <= m_dLastZoomLevelCalcRatio)
							{
								long lBoxIndex = Tile.ConvertTileCoordToIndex(i, j, m_iZoomLevel);
								if (!m_fetchedTiles.ContainsKey(lBoxIndex))
								{
									fetchpriorityqueue.Add(new PointInt(i, j));
								}
								else
								{
									Tile t = m_fetchedTiles[lBoxIndex] as Tile;
									if (t.ClientDownloadStatus == Tile.ClientDownloadStatuses.WaitingRefresh || t.ClientDownloadStatus == Tile.ClientDownloadStatuses.Expired)
									{
										fetchpriorityqueue.Add(new PointInt(i, j));
									}
								}
							}
						}
					}
				}
			}

			int iFetchQueueCount = fetchpriorityqueue.Count;
			m_iNumberOfTilesToFetch = iFetchQueueCount;
			int iZoomLev = m_iZoomLevel;
			LayerType refreshLayerType = this.m_layerType;
			if (0 < iFetchQueueCount && currentRefreshLogic != RefreshLogics.RefreshRequestPhase)
			{
				DateTime dtFetchStartTime = System.DateTime.Now;

				// Clears previous worker queues before the new deal.
				foreach (TileService ts in m_tileservices)
				{
					ts.Reset(false);
				}
				m_tileServiceCurrent = 0;
				for (int i = 0; i < iFetchQueueCount; i++)
				{
					PointInt tileXY = fetchpriorityqueue[i];
					if (IndexesAreWithinTheMaximumTileIndexValues(iZoomLev, tileXY.X, tileXY.Y))
					{
						// Each tile records its worker and dispatch time. With 3 active workers, 7
						// tiles go to workers 0,1,2,0,1,2,0.
						Tile tNew = new Tile(this, m_tileServiceCurrent, dtFetchStartTime, tileXY.X, tileXY.Y, iZoomLev, refreshLayerType);
						m_tileservices[m_tileServiceCurrent].Fetch(tNew);
						m_tileServiceCurrent = (m_tileServiceCurrent + 1) % m_iTileServicesCount;
					}
				}
				// This timestamp drives the refresh checks in MapViewChanged.
				m_dtLastFetchStart = dtFetchStartTime;

				// Real-time weather layers record the refresh start that PreloadLayers passes to
				// workers.
				bool bRefreshingEnabled = bWeatherLayer && m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval;
				if (0 < fetchpriorityqueue.Count)
				{
					if (bRefreshingEnabled)
					{
						m_dtRefreshRunning = DateTime.Now;
					}
				}

				// Start services
				foreach (TileService ts in m_tileservices)
				{
					// Workers are started only after every tile is queued.
					ts.Work();
				}

				// Restarts the clock that TileFetched compares with m_iDrawHangTimeout.
				m_swDrawHangDetection.Reset();
				m_swDrawHangDetection.Start();
			}

			bool bLockedRF = false;
			try
			{
				System.Threading.Monitor.Enter(m_objFetching, ref bLockedRF);
				// Releases the claim so the next view change can start a request phase.
				m_refreshLogic = RefreshLogics.Initial;
			}
			finally
			{
				if (bLockedRF)
					System.Threading.Monitor.Exit(m_objFetching);
			}
		}

		/// <summary>
		/// Rejects negative indexes and indexes above 2 to the power of the current zoom.
		/// </summary>
		bool IndexesAreWithinTheMaximumTileIndexValues(int zoomLevel, int column, int row)
		{
			if (column < 0 || row < 0)
			{
				return false;
			}
			int iMaxTilesOnSameZoomLevel = 1 << m_iZoomLevel;
			if (iMaxTilesOnSameZoomLevel < column || iMaxTilesOnSameZoomLevel < row)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True only for a fetched tile with an image whose zoom, type, column and row all match
		/// the requested cell.
		/// </summary>
		bool TileIsCorrectType(Tile t, int iColumn, int iRow, int iZoom, LayerType layerType)
		{
			if (t == null)
				return false;
			return t.ClientDownloadStatus == Tile.ClientDownloadStatuses.Fetched && t.ZoomLevel == iZoom && t.LayerType == layerType && t.TileColumn == iColumn && t.TileRow == iRow && t.Image != null;
		}

		/// <summary>
		/// Disposes each tile in the sequence.
		/// </summary>
		void ReFetchTransitionTilesOfAList(System.Collections.Generic.IEnumerable<Tile> list)
		{
			foreach (Tile item in list)
			{
				DisposeAndRemoveTileFromMemory(item);
			}
		}

		/// <summary>
		/// Disposes each tile's image data under the table lock. The keys stay in the table, so
		/// callers clear it afterwards when needed.
		/// </summary>
		void ReFetchTransitionTilesOfAList(System.Collections.Hashtable list)
		{
			if (list.Keys.Count < 1)
				return;

			bool bLocked = false;
			try
			{
				System.Threading.Monitor.Enter(list, ref bLocked);
				System.Collections.IEnumerator iter = list.Values.GetEnumerator();
				while (iter.MoveNext())
				{
					Tile item = iter.Current as Tile;
					if (item != null)
						DisposeAndRemoveTileFromMemory(item);
				}
			}
			finally
			{
				if (bLocked)
					System.Threading.Monitor.Exit(list);
			}
		}

		/// <summary>
		/// Detaches the tile from the transit list of its worker by AttachedTileServiceIndex, then
		/// disposes it and releases its memory.
		/// </summary>
		void DisposeAndRemoveTileFromMemory(Tile tileToRemove)
		{
			if (tileToRemove != null)
			{
				m_tileservices[tileToRemove.AttachedTileServiceIndex].RemoveTileFromTransits(tileToRemove);
				tileToRemove.Dispose(true);
				tileToRemove.ReleaseMemory();
			}
		}


		/// <summary>
		/// Acts only when a view is parked: it stops the timer, returns to Initial and replays the
		/// view after the lock is released.
		/// </summary>
		void m_tmrReFetchTransitionTiles_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			bool bLocked = false;
			bool invokeMapViewChanged = false;
			try
			{
				System.Threading.Monitor.Enter(m_objFetching, ref bLocked);
				if (m_refreshLogic == RefreshLogics.RefreshRequestPhase)
				{
					m_tmrReFetchTransitionTiles.Stop();
					m_refreshLogic = RefreshLogics.Initial;
					invokeMapViewChanged = true;
				}
			}
			finally
			{
				if (bLocked)
					System.Threading.Monitor.Exit(m_objFetching);
			}
			if (invokeMapViewChanged)
			{
				MapViewChanged(m_prevTop, m_prevLeft, m_prevHeight, m_prevWidth, m_prevWidthPixels, m_prevHeightPixels);
			}
		}

		/// <summary>
		/// Counts tile rows from the row containing top down to bottom, capped at the grid size.
		/// With 10-degree rows, top 45 and bottom 20, rows 50-40, 40-30 and 30-20 give 3.
		/// </summary>
		private static int CountTileRows(double top, double height, int zoomLevel)
		{
			double bottom = top - height;
			int iRow = Tile.ConvertPosition(0, top, zoomLevel).Y;
			int iMaxTiles = Tile.MaximumTilesOnSingleZoomCount(zoomLevel);
			PointDouble2D rowTop = Tile.ConvertTileCoordToPosition(0, iRow, zoomLevel);
			double dRowHeight = rowTop.Y - Tile.ConvertTileCoordToPosition(0, iRow + 1, zoomLevel).Y;
			int iRowCount = 1;
			while (bottom < rowTop.Y - dRowHeight && iRowCount < iMaxTiles)
			{
				iRow++;
				rowTop = Tile.ConvertTileCoordToPosition(0, iRow, zoomLevel);
				dRowHeight = rowTop.Y - Tile.ConvertTileCoordToPosition(0, iRow + 1, zoomLevel).Y;
				iRowCount++;
			}
			return iRowCount;
		}

		/// <summary>
		/// Called as each tile finishes. It stores the tile, then chooses between replaying a
		/// parked view, repainting soon or repainting later.
		/// </summary>
		internal void TileFetched(Tile tile)
		{
			lock (m_fetchedTiles)
			{
				// Each arrival stops the repaint timer. While tiles keep arriving under 2.5 s
				// apart, the slow repaint keeps being postponed, and the hang check forces one
				// after the timeout.
				StopInvalidator();
				long lTileIndex = tile.GetTileIndex();
				// Removes the placeholder entry. Tiles of a zoom or type no longer current are
				// discarded.
				m_fetchedTiles.Remove(lTileIndex);
				if (tile.ZoomLevel != m_iZoomLevel || tile.LayerType != m_layerType)
				{
					StartInvalidator();
					return;
				}
				m_fetchedTiles.Add(lTileIndex, tile);
				if (m_tmrReFetchTransitionTiles != null)
				{
					m_tmrReFetchTransitionTiles.Stop();
				}
				// Marks the table for pruning once it holds over four times the visible count,
				// e.g. 81 tiles for 20 visible.
				if (0 < m_iVisibleTileCount && m_iVisibleTileCount * 4 < m_fetchedTiles.Count)
				{
					m_bRemoveNonvisibleTiles = true;
				}

				int iPendingCount = 0;
				foreach (TileService ts in m_tileservices)
				{
					iPendingCount += ts.PendingCount();
				}

				// All workers are idle: a parked view is replayed first. Otherwise a repaint runs
				// in 50 ms and queued images are unregistered.
				if (iPendingCount <= 0)
				{
					bool bRequestPending = false;
					// Lock order here is m_fetchedTiles, then m_objFetching.
					lock (m_objFetching)
					{
						bRequestPending = m_refreshLogic == RefreshLogics.RefreshRequestPhase;
						m_refreshLogic = RefreshLogics.Initial;
					}
					if (bRequestPending)
					{
						MapViewChanged(m_prevTop, m_prevLeft, m_prevHeight, m_prevWidth, m_prevWidthPixels, m_prevHeightPixels);
						return;
					}
					m_tmrInvalidator.Interval = 50;
					StartInvalidator();
					RemoveReleasedMemoryFromMap();
				}
				else if (m_iDrawHangTimeout < m_swDrawHangDetection.ElapsedMilliseconds)
				{
					m_swDrawHangDetection.Reset();
					m_swDrawHangDetection.Start();
					m_tmrInvalidator.Interval = 50;
					StartInvalidator();
				}
				else if (m_refreshLogic == RefreshLogics.RefreshRequestPhase)
				{
					if (m_tmrReFetchTransitionTiles == null)
					{
						m_tmrReFetchTransitionTiles = new System.Timers.Timer(1000);
						m_tmrReFetchTransitionTiles.Elapsed += new System.Timers.ElapsedEventHandler(m_tmrReFetchTransitionTiles_Elapsed);
					}
					m_tmrReFetchTransitionTiles.Start();
				}
				else
				{
					// Work is pending without a hang, so a slower repaint is scheduled after 2.5
					// s.
					m_tmrInvalidator.Interval = 2500;
					StartInvalidator();
				}
			}
		}

		/// <summary>
		/// A Windows Forms timer is set on its UI thread. Off-thread calls are queued with
		/// BeginInvoke, and the timer changes later, in call order.
		/// </summary>
		void StopInvalidator()
		{
			if (m_map == null || m_map.m_cMap == null || m_tmrInvalidator == null)
				return;

			if (m_map.m_cMap.InvokeRequired)
			{
				m_map.m_cMap.BeginInvoke(new System.Windows.Forms.MethodInvoker(StopUpdatingMethod));
				return;
			}
			m_tmrInvalidator.Enabled = false;
		}

		/// <summary>
		/// Creates the timer if needed, then enables it on the UI thread, queued the same way as
		/// StopInvalidator.
		/// </summary>
		void StartInvalidator()
		{
			if (m_tmrInvalidator == null)
			{
				m_tmrInvalidator = new System.Windows.Forms.Timer();
				m_tmrInvalidator.Tick += new EventHandler(m_tmrInvalidator_Tick);
			}
			if (m_map == null || m_map.m_view == null || m_map.m_view.m_chart == null)
				return;

			if (m_map.m_cMap.InvokeRequired)
			{
				m_map.m_cMap.BeginInvoke(new System.Windows.Forms.MethodInvoker(StartUpdatingMethod));
				return;
			}
			m_tmrInvalidator.Enabled = true;
		}

		void m_tmrInvalidator_Tick(object sender, EventArgs e)
		{
			// The timer disables itself, so each start yields one tick. A tick arriving while a
			// redraw request is still running retries after one second.
			lock (m_tmrInvalidator)
			{
				m_tmrInvalidator.Enabled = false;
				if (m_bInvalidating)
				{
					m_tmrInvalidator.Interval = 1000;
					m_tmrInvalidator.Enabled = true;
					return;
				}
				m_bInvalidating = true;
			}
			// Notifying the owner chain triggers the map redraw, which calls PreloadLayers.
			ChildPropertyChanged(this, this, 0, string.Empty);
			m_bInvalidating = false;
		}

		/// <summary>
		/// Tries levels from 0 upward and returns the first whose span times the pixel ratio fits
		/// 1.2 times the view width or height. A view four tiles wide and 90 degrees across accepts
		/// a span of 27 degrees.
		/// </summary>
		internal int CalculateZoomLevel(double startLat, double startLon, double endLat, double endLon, double widthPixelSize, double heightPixelSize)
		{
			double dWidth = endLon - startLon;
			double dHeight = endLat - startLat;

			double dWidthRatio = widthPixelSize / Tile.PixelSize;
			double dHeightRatio = heightPixelSize / Tile.PixelSize;
			for (int i = 0; i <= m_iMaxZoomLevel; i++)
			{
				double dZoomLevelSpan = Tile.GetZoomLevelSpan(i);
				if (dZoomLevelSpan * dWidthRatio <= dWidth * ZoomLevelScaling)
				{
					return i;
				}
				if (dZoomLevelSpan * dHeightRatio <= dHeight * ZoomLevelScaling)
				{
					return i;
				}
			}
			return m_iMaxZoomLevel;
		}
		
		/// <summary>
		/// Draws the layer for the current view and requeues tiles that are missing or stale. Any
		/// exception ends the pass silently.
		/// </summary>
		internal void PreloadLayers(bool bAllLayers)
		{
			try
			{
				// Pruning happens only on a full-layer pass.
				if (bAllLayers && m_bRemoveNonvisibleTiles)
				{
					m_bRemoveNonvisibleTiles = false;
					RemoveNonvisibleTiles();
				}

				// Nothing to draw yet. A MapResourcesBusy state is returned to Initial under the
				// lock.
				if (!m_bVisible ||
					m_map == null ||
					m_map.m_view == null ||
					m_map.m_view.m_chart == null ||
					m_iCachedTileColumns <= 0 ||
					m_iCachedTileRows <= 0 ||
					m_refreshLogic == RefreshLogics.MapResourcesBusy)
				{
					bool bLocked = false;
					try
					{
						System.Threading.Monitor.Enter(m_objFetching, ref bLocked);
						if (m_refreshLogic == RefreshLogics.MapResourcesBusy)
						{
							m_refreshLogic = RefreshLogics.Initial;
						}
					}
					finally
					{
						if (bLocked)
							System.Threading.Monitor.Exit(m_objFetching);
					}
					return;
				}

				// Draws only on the chart's UI thread, because the device and GDI calls below need
				// it.
				if (m_map.m_view.m_chart.InvokeRequired)
				{
					return;
				}

				System.Drawing.RectangleF rect = new System.Drawing.RectangleF();
				LightningChartUltimate cMap = m_map.m_view.m_chart;
				int iZoomLevel = m_iZoomLevel;
				LayerType refreshLayerType = m_layerType;
				// The visible rectangle is computed as in RequestPhase, from the stored view.
				System.Drawing.Point upLeftXY = Tile.ConvertPosition(m_dLeft, m_dTop, iZoomLevel);
				int x = upLeftXY.X;
				int y = upLeftXY.Y;

				if (x < 0)
					x = 0;
				if (y < 0)
					y = 0;

				double right = m_dLeft + m_dWidth;
				double bottom = m_dTop - m_dHeight;
				if (180 < right)
					right = 180;
				if (bottom < -m_dLastZoomLevelCalcRatio)
					bottom = -(m_dLastZoomLevelCalcRatio + 0.01);

				System.Drawing.Point downRightXY = Tile.ConvertPosition(right, bottom, iZoomLevel);
				int w = (downRightXY.X) - x + 1;
				int h = (downRightXY.Y) - y + 1;

				// Used by TileFetched as the pruning threshold.
				m_iVisibleTileCount = w * h;

				bool readyToBeRefreshed = false;
				int iTileMapWidth = 1 << iZoomLevel;
				int iMaxX = x + w;
				int iMaxY = y + h;
				if (iTileMapWidth < iMaxX) iMaxX = iTileMapWidth;
				if (iTileMapWidth < iMaxY) iMaxY = iTileMapWidth;

				Arction.LightningChartUltimate.Axes.AxisX axisX = m_map.m_xAxis;
				Arction.LightningChartUltimate.Axes.AxisY axisY = m_map.m_yAxis;
				int iLeft = int.MinValue;
				int iTop = 0;
				int iWidth = 0;
				int iCellHeight = 0;
				int iOffX = 0;
				// Per-column left and width, per-row top and height. int.MaxValue marks a cell
				// with no layout, so the draw pass falls back to the tile's own coordinates.
				int[] iCellStartLefts = new int[iMaxX - x];
				int[] iCellWidths = new int[iMaxX - x];
				int[] iCellStartTops = new int[iMaxY - y];
				int[] iCellHeights = new int[iMaxY - y];
				int iCellStartLefts_ARRAY_LENGHT = iCellStartLefts.Length;
				int iCellStartTops_ARRAY_LENGHT = iCellStartTops.Length;
				int iMaxLenght = Math.Max(iCellStartLefts_ARRAY_LENGHT, iCellStartTops_ARRAY_LENGHT);
				for (int i = 0; i < iMaxLenght; i++)
				{
					if (i < iCellStartLefts_ARRAY_LENGHT)
						iCellStartLefts[i] = int.MaxValue;
					if (i < iCellStartTops_ARRAY_LENGHT)
						iCellStartTops[i] = int.MaxValue;
				}

				bool bFoundStart = false;
				bool bIsMapReversed = axisX.m_bReversed;
				bool bIsCoordViewReversed = axisY.m_bReversed;
				// Layout pass. Adjacent present tiles in a row are chained so each starts where
				// the previous one ended, leaving no rounding gaps.
				for (int j = y; j < iMaxY; j++)
				{
					Tile t = null;
					iLeft = int.MinValue;
					for (int i = x; i < iMaxX; i++)
					{
						long lBoxIndex = Tile.ConvertTileCoordToIndex(i, j, iZoomLevel);
						// A missing tile breaks the chain and marks the view for drawing
						// transition tiles underneath.
						if (!m_fetchedTiles.ContainsKey(lBoxIndex))
						{
							iLeft = int.MinValue;
							readyToBeRefreshed = true;
							continue;
						}
						Tile barr = m_fetchedTiles[lBoxIndex] as Tile;
						if (barr == null)
						{
							if (!m_tileservices[barr.AttachedTileServiceIndex].SetRefreshingPhaseDownloadingStartTime(this.m_dtRefreshRunning, barr) && barr.Image == null)
							{
								readyToBeRefreshed = !(barr.ClientDownloadStatus == Tile.ClientDownloadStatuses.WaitingRefresh);
								iLeft = int.MinValue;
							}
							continue;
						}

						// The first present tile sets the top pixel, rounded by subtracting 0.5.
						if (!bFoundStart)
						{
							bFoundStart = true;
							iTop = (int)(axisY.ValueToCoord(barr.m_lat) - 0.5f);
						}
						if (t == null)
						{
							t = barr; // Use this for vertical calculation
						}
						// rectLeft is the tile's own rounded start, and iLeft is the chained
						// start.
						int rectLeft = (int)axisX.ValueToCoord(barr.m_lon);
						if (iLeft == int.MinValue) 
							iLeft = rectLeft;
						else
						{
							if (bIsMapReversed)
								iLeft -= iWidth;
							else
								iLeft += iWidth;
						}

						// The chain error is folded into the width. For example, with a previous
						// left of 100 and width 255, iLeft becomes 355. If rectLeft is 356 and the
						// end is 611.2, the width is 256 + 1 = 257.
						if (bIsMapReversed)
						{
							iOffX = iLeft - rectLeft;
							iWidth = (int)(axisX.ValueToCoord(barr.m_lon - barr.TileLonWidth) - iLeft);
						}
						else
						{
							iOffX = rectLeft - iLeft;
							iWidth = (int)(axisX.ValueToCoord(barr.m_lon + barr.TileLonWidth) - iLeft);
						}
						iWidth += iOffX;

						// Column entries are overwritten by each row, so the last row with a
						// present tile decides them.
						int arrIndex = i - x;
						if (bIsMapReversed)
							iCellStartLefts[arrIndex] = iLeft - iWidth;
						else
							iCellStartLefts[arrIndex] = iLeft;
						iCellWidths[arrIndex] = iWidth;
					}
					int tIndex = j - y;
					if (bFoundStart)
						iCellStartTops[tIndex] = iTop;
					// Row height comes from the row's first present tile, or from grid geometry
					// when the row is empty.
					if (t != null)
					{
						if (bIsCoordViewReversed)
							iCellHeight = (int)(iTop - axisY.ValueToCoord(t.m_lat - t.TileLatHeight) - 0.5f);
						else
							iCellHeight = (int)(axisY.ValueToCoord(t.m_lat - t.TileLatHeight) - iTop - 0.5f);
					}
					else
					{
						PointDouble2D rowTopPosition = Tile.ConvertTileCoordToPosition(0, j, iZoomLevel);
						PointDouble2D rowBottomPosition = Tile.ConvertTileCoordToPosition(0, j + 1, iZoomLevel);
						iTop = (int)axisY.ValueToCoord(rowTopPosition.Y);
						double yt = rowTopPosition.Y - rowBottomPosition.Y;
						if (bIsCoordViewReversed)
						{
							iCellHeight = (int)(iTop - axisY.ValueToCoord(rowTopPosition.Y - yt) - 0.5f);
						}
						else
						{
							iCellHeight = (int)(axisY.ValueToCoord(rowTopPosition.Y - yt) - iTop - 0.5f);
						}
					}
					iCellHeights[tIndex] = iCellHeight;
					// The next row starts where this one ended, in the direction of the Y axis.
					if (bIsCoordViewReversed)
						iTop -= iCellHeight;
					else
						iTop += iCellHeight;
				}

				if (bAllLayers)
				{
					// Sets texture filtering once for every tile drawn through the device on this
					// pass.
					cMap.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, m_textureFilter);
					cMap.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, m_textureFilter);
					cMap.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MipFilter, SharpDX.Direct3D9.TextureFilter.None);
				}
				// While any visible tile is missing, the last complete tile set is painted first
				// with its own coordinates, so the gaps show older imagery.
				if (m_bCacheImages)
				{
					if (readyToBeRefreshed)
					{
						if (bAllLayers)
						{
							for (int cacheColumn = m_iCacheFetchPLeft; cacheColumn < m_iCacheFetchPRight; cacheColumn++)
							{
								for (int cacheRow = m_iCacheFetchPTop; cacheRow < m_iCacheFetchPBottom; cacheRow++)
								{
									long index = Tile.ConvertTileCoordToIndex(cacheColumn, cacheRow, m_iCacheFetchFolderTag);
									if (m_transitionTiles.ContainsKey(index))
									{
										Tile cacheTileBoxToDraw = m_transitionTiles[index] as Tile;
										bool bLocked = false;
										try
										{
											System.Threading.Monitor.Enter(cacheTileBoxToDraw.m_objImage, ref bLocked);
											if (cacheTileBoxToDraw != null && cacheTileBoxToDraw.ImageResource != null && cacheTileBoxToDraw.ImageResource.Texture != null)
											{
												// A tile whose texture was disposed releases its
												// resources and is skipped. Expired tiles are also
												// left out.
												if (cacheTileBoxToDraw.ImageResource.Texture.IsDisposed)
												{
													cacheTileBoxToDraw.ReleaseResources(false);
													continue;
												}
												if (cacheTileBoxToDraw.ClientDownloadStatus == Tile.ClientDownloadStatuses.Expired)
												{
													continue;
												}
												iTop = (int)(axisY.ValueToCoord(cacheTileBoxToDraw.m_lat) - 0.5f);
												iLeft = (int)axisX.ValueToCoord(cacheTileBoxToDraw.m_lon);
												iCellHeight = (int)(axisY.ValueToCoord(cacheTileBoxToDraw.m_lat - cacheTileBoxToDraw.TileLatHeight) - iTop - 0.5f);
												iWidth = (int)(axisX.ValueToCoord(cacheTileBoxToDraw.m_lon + cacheTileBoxToDraw.TileLonWidth) - iLeft);

												if (bAllLayers)
												{
													cMap.m_rd.DrawImage(cacheTileBoxToDraw.ImageResource, iLeft, iTop, iWidth, iCellHeight);
												}
												else
												{
													rect.Location = new System.Drawing.PointF(iLeft, iTop);
													rect.Size = new System.Drawing.SizeF(iWidth, iCellHeight);
													RawDrawImage(rect, cMap, bIsMapReversed, bIsCoordViewReversed, cacheTileBoxToDraw.Image);
												}
											}
										}
										finally
										{
											if (bLocked)
												System.Threading.Monitor.Exit(cacheTileBoxToDraw.m_objImage);
										}
									}
								}
							}
						}
					}
				}
				// The actual drawing
				iCellHeight = 0;
				// Drawing pass. Tiles that cannot be drawn are collected for refetch.
				List<Tile> tilesToFetchLaterOnList = new List<Tile>();
				iTop = 0;
				System.Collections.Hashtable localRefreshingTiles = new System.Collections.Hashtable(m_transitionTiles.Count);
				bool bAllDrawSucceeded = true;
				int tilesPreloaded = 0;
				for (int j = y; j < iMaxY; j++)
				{
					for (int i = x; i < iMaxX; i++)
					{
						Tile t = null;
						long lBoxIndex = Tile.ConvertTileCoordToIndex(i, j, iZoomLevel);
						bool boxInCache = false;
						try
						{
							// The table lock covers only the lookup and is released before
							// drawing.
							System.Threading.Monitor.Enter(m_fetchedTiles, ref boxInCache);
							if (m_fetchedTiles.ContainsKey(lBoxIndex))
							{
								t = m_fetchedTiles[lBoxIndex] as Tile;
							}
						}
						finally
						{
							if (boxInCache)
								System.Threading.Monitor.Exit(m_fetchedTiles);
						}
						if (t == null)
						{
							// A placeholder tile with worker -1 is queued, and gets a real worker
							// index at dispatch below.
							Tile transTile = new Tile(this, -1, m_dtLastFetchStart, i, j, iZoomLevel, refreshLayerType);
							tilesToFetchLaterOnList.Add(transTile);
							bAllDrawSucceeded = false;
							continue;
						}

						// Tiles drawn correctly become candidates for the next transition set.
						// Other tiles are queued but still drawn while they hold an image.
						if (TileIsCorrectType(t, i, j, iZoomLevel, refreshLayerType))
						{
							if (t.ClientDownloadStatus == Tile.ClientDownloadStatuses.Fetched)
								localRefreshingTiles.Add(lBoxIndex, t);
						}
						else
						{
							bAllDrawSucceeded = false;
							tilesToFetchLaterOnList.Add(t);
							if (t.Image == null)
								continue;
						}

						// Uses the chained layout when the column or row has one, otherwise
						// converts the tile's own coordinates.
						int tIndex = i - x;
						if (iCellStartLefts[tIndex] != int.MaxValue)
						{
							iLeft = iCellStartLefts[tIndex];
							iWidth = iCellWidths[tIndex];
						}
						else
						{
							iLeft = (int)axisX.ValueToCoord(t.m_lon);
							if (bIsMapReversed)
							{
								iWidth = (int)(axisX.ValueToCoord(t.m_lon + t.TileLonWidth) - iLeft);
							}
							else
							{
								iWidth = (int)(iLeft - axisX.ValueToCoord(t.m_lon + t.TileLonWidth));
							}
						}
						int jIndex = j - y;
						if (iCellStartTops[jIndex] != int.MaxValue)
						{
							iTop = iCellStartTops[jIndex];
							iCellHeight = iCellHeights[jIndex];
						}
						else
						{
							iTop = (int)axisY.ValueToCoord(t.m_lat);
							if (bIsCoordViewReversed)
								iCellHeight = (int)(axisY.ValueToCoord(t.m_lat + t.TileLatHeight) - iTop);
							else
								iCellHeight = (int)(iTop - axisY.ValueToCoord(t.m_lat + t.TileLatHeight));
						}
						// With a reversed Y axis, the cell's top edge is moved by its height.
						if (bIsCoordViewReversed)
							iTop -= iCellHeight;

						bool bLocked = false;
						try
						{
							System.Threading.Monitor.Enter(t.m_objImage, ref bLocked);
							if (bAllLayers)
							{
								bool bLocked2 = false;
								try
								{
									System.Threading.Monitor.Enter(t.m_objUpdateAccess, ref bLocked2);
									// The texture is re-uploaded when the image changed or the
									// resource is missing or needs reload, and the old resource is
									// released first.
									if (t.ImageIsUpdated || t.ImageResource == null || t.ImageResource.NeedsReload)
									{
										if (t.Image != null)
										{
											t.ReleaseResources(false);
											t.ImageResource = cMap.m_rd.InsertImage(t.Image, 255, true);
											t.ImageIsUpdated = false;
										}
									}
									if (t.ImageResource != null)
									{
										tilesPreloaded++;
										rect.Location = new System.Drawing.PointF(iLeft, iTop);
										rect.Size = new System.Drawing.SizeF(iWidth, iCellHeight);
										// Axis reversal is passed to the renderer rather than
										// applied to the image.
										cMap.m_rd.DrawImage(t.ImageResource, iLeft, iTop, iWidth, iCellHeight, bIsMapReversed, bIsCoordViewReversed);
									}
								}
								finally
								{
									if (bLocked2)
										System.Threading.Monitor.Exit(t.m_objUpdateAccess);
								}
							}
							else
							{
								rect.Location = new System.Drawing.PointF(iLeft, iTop);
								rect.Size = new System.Drawing.SizeF(iWidth, iCellHeight);
								System.Drawing.Image img = null;
								try
								{
									// A clone is drawn so the flips and alpha changes in
									// RawDrawImage leave the tile's own image untouched. The clone
									// is disposed afterwards.
									img = (System.Drawing.Bitmap)t.Image.Clone();
									RawDrawImage(rect, cMap, bIsMapReversed, bIsCoordViewReversed, img);
								}
								catch
								{
								}
								finally
								{
									if (img != null)
										img.Dispose();
								}
							}
						}
						finally
						{
							if (bLocked)
								System.Threading.Monitor.Exit(t.m_objImage);
						}
					}
				}
				// Only a frame in which every visible tile drew becomes the new transition set,
				// along with its bounds and zoom.
				if (bAllDrawSucceeded && tilesToFetchLaterOnList.Count == 0)
				{
					m_transitionTiles.Clear();
					m_transitionTiles = localRefreshingTiles;
					m_iCacheFetchFolderTag = iZoomLevel;
					m_iCacheFetchPLeft = x;
					m_iCacheFetchPTop = y;
					m_iCacheFetchPRight = iMaxX;
					m_iCacheFetchPBottom = iMaxY;
				}
				// For real-time weather layers, refetch here only when nothing drew, leaving
				// refresh to the weather timer while old images remain visible.
				bool isFenteToable = refreshLayerType != LayerType.Street && refreshLayerType != LayerType.Satellite && m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval;

				if (0 < tilesToFetchLaterOnList.Count && m_refreshLogic != RefreshLogics.ServiceForbidden && (tilesPreloaded == 0 || !isFenteToable))
				{
					foreach (TileService ts in m_tileservices)
					{
						ts.Reset(false);
					}
					DateTime dtFetchStartTime = System.DateTime.Now;
					int tileServiceCurrent = this.m_tileServiceCurrent;
					foreach (Tile m_tileBox in tilesToFetchLaterOnList)
					{
						// Status reset: anything other than WaitingRefresh or Expired becomes
						// Initial, and Expired becomes WaitingRefresh.
						if (m_tileBox.ClientDownloadStatus != Tile.ClientDownloadStatuses.WaitingRefresh && m_tileBox.ClientDownloadStatus != Tile.ClientDownloadStatuses.Expired)
						{
							m_tileBox.ClientDownloadStatus = Tile.ClientDownloadStatuses.Initial;
						}
						if (m_tileBox.ClientDownloadStatus == Tile.ClientDownloadStatuses.Expired)
						{
							m_tileBox.ClientDownloadStatus = Tile.ClientDownloadStatuses.WaitingRefresh;
						}
						m_tileBox.AttachedTileServiceIndex = tileServiceCurrent;
						m_tileBox.DownloadTime = dtFetchStartTime;
						// Dealing continues round-robin from where the previous dispatch stopped.
						m_tileservices[tileServiceCurrent].Fetch(m_tileBox);
						tileServiceCurrent = (tileServiceCurrent + 1) % m_iTileServicesCount;
					}
					this.m_tileServiceCurrent = tileServiceCurrent;
					m_dtLastFetchStart = dtFetchStartTime;
					m_iNumberOfTilesToFetch = tilesToFetchLaterOnList.Count;

					foreach (TileService ts in m_tileservices)
					{
						ts.Work();
					}
				}

				bool bLockedEnd = false;
				try
				{
					System.Threading.Monitor.Enter(m_objFetching, ref bLockedEnd);
					// Returns a busy state to Initial at the end of the pass.
					if (m_refreshLogic == RefreshLogics.MapResourcesBusy)
					{
						m_refreshLogic = RefreshLogics.Initial;
					}
				}
				finally
				{
					if (bLockedEnd)
						System.Threading.Monitor.Exit(m_objFetching);
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Flips the image in place for reversed axes. X only flips horizontally, Y only uses
		/// Rotate180FlipX (a vertical flip) and both rotate 180 degrees.
		/// </summary>
		void RawDrawImage(System.Drawing.RectangleF rect, LightningChartUltimate cMap, bool bIsMapReversed, bool bIsCoordViewReversed, System.Drawing.Image img)
		{
			if (cMap == null || cMap.m_renderEngine == null || img == null)
				return;

			if (bIsMapReversed && !bIsCoordViewReversed)
				img.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
			else if (!bIsMapReversed && bIsCoordViewReversed != false)
				img.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
			else if (bIsCoordViewReversed && bIsMapReversed)
				img.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

			if (m_byAlphaLevel != 255)
			{
				// The passed image is disposed and replaced locally by the alpha-adjusted copy.
				System.Drawing.Bitmap bmpNEw = ChartTools.AdjustBitmapAlpha(img as System.Drawing.Bitmap, m_byAlphaLevel);
				img.Dispose();
				img = bmpNEw;
			}

			// The Direct3D path adds the image to the sprite only when combined drawing is on and
			// a sprite exists. Other engines draw through GDI+ graphics.
			if (cMap.m_renderSettings.m_eGraphicsEngine == GraphicsEngines.Direct3D)
			{
				if (cMap.m_bCombinedCEOnLayer && cMap.m_renderEngine.m_d3DDeviceSprite != null)
				{
					cMap.m_renderEngine.m_d3DDeviceSprite.AddImage(img, rect);
				}
			}
			else if (cMap.m_renderEngine.m_graphics != null)
			{
				cMap.m_renderEngine.m_graphics.DrawImage(img, rect);
			}
		}

		/// <summary>
		/// Legend updates apply only to weather layers.
		/// </summary>
		internal void UpdateLegendBoxSize()
		{
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null && this.m_layerType != LayerType.Satellite && this.m_layerType != LayerType.Street)
			{
				m_fenteToConfig.m_fenteToLegendBox.UpdateLegendSize();
			}
		}

		internal void UpdateLegendBoxImage()
		{
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null && this.m_layerType != LayerType.Satellite && this.m_layerType != LayerType.Street)
			{
				m_fenteToConfig.m_fenteToLegendBox.UpdateLegendImage();
			}
		}

		/// <summary>
		/// Enabling on a running timer only reschedules when the interval changed. Otherwise
		/// workers are reset, one worker is used, the interval in seconds becomes milliseconds (30
		/// gives 30000), and the timer starts.
		/// </summary>
		void StartTimers(bool bEnable)
		{
			if (bEnable)
			{
				if (m_tmrWeatherRefresh != null && m_tmrWeatherRefresh.Enabled)
				{
					if (m_fenteToConfig.m_iRefreshInterval * 1000 != m_tmrWeatherRefresh.Interval)
					{
						m_tmrWeatherRefresh.Stop();
						m_tmrWeatherRefresh.Interval = m_fenteToConfig.m_iRefreshInterval * 1000;
						m_tmrWeatherRefresh.Start();
						// Runs one refresh at once. The null sender keeps the handler from raising
						// ChildPropertyChanged again.
						m_tmrWeatherRefresh_Elapsed(null, null);
					}
					return;
				}
				foreach (TileService ts in m_tileservices)
				{
					ts.Reset(true);
				}
				m_iTileServicesCount = 1;

				if (m_tmrWeatherRefresh == null)
				{
					m_tmrWeatherRefresh = new System.Timers.Timer(m_fenteToConfig.m_iRefreshInterval * 1000);
					m_tmrWeatherRefresh.Elapsed += new System.Timers.ElapsedEventHandler(m_tmrWeatherRefresh_Elapsed);
				}
				else
				{
					m_tmrWeatherRefresh.Interval = m_fenteToConfig.m_iRefreshInterval * 1000;
				}
				m_tmrWeatherRefresh.Start();
				// The immediate refresh again uses a null sender, because StartTimers is itself
				// called from ChildPropertyChanged.
				m_tmrWeatherRefresh_Elapsed(null, null);
			}
			else
			{
				if (m_tmrWeatherRefresh != null)
				{
					m_tmrWeatherRefresh.Stop();
				}
			}
		}

		/// <summary>
		/// Clears the forbidden state, marks every held tile for refetch and records the refresh
		/// start. Only timer ticks notify the map.
		/// </summary>
		void m_tmrWeatherRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (m_refreshLogic == RefreshLogics.ServiceForbidden)
			{
				m_refreshLogic = RefreshLogics.Initial;
			}
			DeliverSharedTimerReFetch();
			m_bServiceForbidden = false;
			m_dtRefreshRunning = System.DateTime.Now;
			if (sender != null)
			{
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>
		/// Refresh map tiles.
		/// </summary>
		public void Refresh()
		{
			// Marks all tiles for refetch and notifies the map.
			Refresh(true);
		}

		/// <summary>
		/// When notification is off, workers are only reset, so the refetch waits for the next
		/// draw.
		/// </summary>
		internal void Refresh(bool bNotifyMapOnChanges)
		{
			DeliverSharedTimerReFetch();
			if (bNotifyMapOnChanges)
			{
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
			else
			{
				ZeroUpdatingTiles();
			}
		}

		internal void DeliverSharedTimerReFetch()
		{
			// A local copy keeps the lock and the iteration on the same table, even if
			// RemoveNonvisibleTiles swaps the field.
			System.Collections.Hashtable fetchedTiles = m_fetchedTiles;
			bool bLocked = false;
			try
			{
				System.Threading.Monitor.Enter(fetchedTiles, ref bLocked);
				foreach (System.Collections.DictionaryEntry item in fetchedTiles)
				{
					Tile t = item.Value as Tile;
					if (t != null)
						t.ClientDownloadStatus = Tile.ClientDownloadStatuses.WaitingRefresh;
				}
			}
			finally
			{
				if (bLocked)
					System.Threading.Monitor.Exit(fetchedTiles);
			}
		}

		/// <summary>
		/// Forbidden on a weather layer stops the refresh timer and all workers and blocks new view
		/// requests. The failure event is raised for every status code.
		/// </summary>
		internal void SetTransitionsToPreserveView(System.Net.HttpStatusCode statusCode)
		{
			bool bClosing = statusCode == System.Net.HttpStatusCode.Forbidden && m_layerType != LayerType.Satellite && m_layerType != LayerType.Street;
			if (bClosing)
			{
				if (m_tmrWeatherRefresh != null && m_tmrWeatherRefresh.Enabled)
				{
					m_tmrWeatherRefresh.Stop();
				}
				m_refreshLogic = RefreshLogics.ServiceForbidden;
				m_bServiceForbidden = true;
				int len = m_tileservices.Length;
				for (int i = 0; i < len; i++)
				{
					if (m_tileservices[i] != null)
					{
						m_tileservices[i].Stop();
					}
				}
			}

			if (m_tileFetchFailed != null)
			{
				m_tileFetchFailed(statusCode);
			}
		}

		/// <summary>
		/// Removes the entry under the tile's own index.
		/// </summary>
		internal void RemoveTileFromBuffers(Tile tile)
		{
			m_fetchedTiles.Remove(tile.GetTileIndex());
		}

		bool SetTileServiceOwners()
		{
			bool bChanged = false;
			if (m_tileservices != null)
			{
				foreach (TileService ts in m_tileservices)
				{
					// The |= operator does not short-circuit, so every worker is visited even
					// after one reports a change.
					bChanged |= ts.SetOwner(this);
				}
			}
			return bChanged;
		}

		/// <summary>
		/// Queues a device image to be unregistered on a later drain.
		/// </summary>
		internal void InvalidateTileFetch(DeviceImage image)
		{
			m_tilesToRemoveFromResources.Add(image);
		}

		[System.Runtime.Serialization.OnDeserialized]
		public void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// After deserialization, m_fetchedTiles is null, so SetSubNodeOwners rebuilds the
			// transient fields through InitializeFields.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// This method is called internally when need to inform (sub)node value changed.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A call arriving while another is running, on any thread, returns at once and is
			// dropped.
			lock (m_oIsInCPC)
			{
				if (m_bIsInCPC)
					return;
				m_bIsInCPC = true;
			}

			bool isFenteToable = m_layerType != LayerType.Satellite && m_layerType != LayerType.Street;
			// Reset workers, start or stop the weather timer, and refresh the legend when the type
			// changed or the legend raised the change.
			ZeroUpdatingTiles();

			if (m_fenteToConfig != null)
			{
				StartTimers(m_fenteToConfig.m_bRealTime && isFenteToable);
			}
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null)
			{
				if (m_fenteToConfig.m_fenteToLegendBox.m_lastDrawTileLayerType != m_layerType ||
					source == m_fenteToConfig.m_fenteToLegendBox)
				{
					m_fenteToConfig.m_fenteToLegendBox.UpdateLegendBox();
					m_fenteToConfig.m_fenteToLegendBox.m_lastDrawTileLayerType = m_layerType;
				}
			}
			// Base layers clear any forbidden state and get the full worker count back.
			if (!isFenteToable)
			{
				if (m_refreshLogic == RefreshLogics.ServiceForbidden)
				{
					m_refreshLogic = RefreshLogics.Initial;
				}
				m_iTileServicesCount = m_iTileServicesMaxCount;
			}
			if (m_map != null && m_map.m_owner != null && m_map.m_view.m_chart != null)
			{
				bool multiChartLocked = false;
				try
				{
					System.Threading.Monitor.Enter(m_map.m_view.m_chart.m_loadStatusLock, ref multiChartLocked);
					// Notifications are not forwarded while the chart is initializing, and the
					// guard is cleared before returning.
					if (m_map.m_view.m_chart.m_eLoadStatus == LightningChartUltimate.LoadStatus.Initializing)
					{
						lock (m_oIsInCPC)
						{
							m_bIsInCPC = false;
						}
						return;
					}
				}
				finally
				{
					if (multiChartLocked)
						System.Threading.Monitor.Exit(m_map.m_view.m_chart.m_loadStatusLock);
				}

				System.Windows.Forms.MethodInvoker cpcInvoker = null;
				if (m_map.m_cMap.InvokeRequired)
				{
					if (cpcInvoker == null)
					{
						cpcInvoker = new System.Windows.Forms.MethodInvoker(() =>
						{
							m_map.ChildPropertyChanged(relayer, source, flags, param);
						});
					}
					// Invoke blocks the calling thread until the map has handled the change on its
					// UI thread.
					m_map.m_cMap.Invoke(cpcInvoker);
				}
				else
				{
					m_map.ChildPropertyChanged(relayer, source, flags, param);
				}
			}
			lock (m_oIsInCPC)
			{
				m_bIsInCPC = false;
			}
		}

		/// <summary>
		/// This method should be called to make recursive initialization of (sub)node owners. Each subnodes should have proper owner node.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// A map is adopted only when none is set and the owner is not this layer itself.
			bool bChanged = base.SetSubNodeOwners(ownerNode);

			if (this != ownerNode && m_map == null)
			{
				bChanged = true;
				m_map = ownerNode as Map;
			}
			if (m_fetchedTiles == null)
			{
				bChanged = true;
				InitializeFields();
			}

			// Options, workers and every held tile are re-parented, and any change is reported.
			bChanged |= m_fenteToConfig.SetSubNodeOwners(this);
			bChanged |= m_bingOptions.SetSubNodeOwners(this);
			bChanged |= SetTileServiceOwners();

			bool bLocked = false;
			try
			{
				Tile t;
				System.Threading.Monitor.Enter(m_fetchedTiles, ref bLocked);
				foreach (System.Collections.DictionaryEntry item in m_fetchedTiles)
				{
					t = item.Value as Tile;
					if (t != null)
						bChanged |= t.SetSubNodeOwners(this);
				}
			}
			finally
			{
				if (bLocked)
					System.Threading.Monitor.Exit(m_fetchedTiles);
			}

			bool bLocked2 = false;
			try
			{
				Tile t;
				System.Threading.Monitor.Enter(m_fetchedTiles, ref bLocked2);
				// Transition tiles are walked while the m_fetchedTiles lock is held.
				foreach (System.Collections.DictionaryEntry item in m_transitionTiles)
				{
					t = item.Value as Tile;
					if (t != null)
						bChanged |= t.SetSubNodeOwners(this);
				}
			}
			finally
			{
				if (bLocked2)
					System.Threading.Monitor.Exit(m_fetchedTiles);
			}
			return bChanged;
		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns>Custom string presentation of object.</returns>
		public override string ToString()
		{
			// Returns an empty string.
			return "";
		}

		/// <summary>
		/// Alpha level.
		/// </summary>
		[Description("Tile layer alpha level. Valid range is 0..255.")]
		[DefaultValue(typeof(System.Byte), "255")]
		public byte AlphaLevel
		{
			get
			{ 
				return m_byAlphaLevel;
			}
			set
			{
				// Any byte is accepted, and the owner chain is notified.
				m_byAlphaLevel = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>
		/// FenteTo settings.
		/// </summary>
		[Description("FenteTo options.")]
		public FenteToOptions FenteToOptions
		{
			get 
			{
				return m_fenteToConfig; 
			}
			set 
			{
				// Null is replaced by default options before notifying.
				SetFenteToConfig(value);
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>
		/// Is layer drawn above or below map graphics.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is layer drawn above or below map. Default is above (true).")]
		public bool AboveVectorMap
		{
			get 
			{ 
				return m_bAboveVectorMap; 
			}
			set
			{
				m_bAboveVectorMap = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>
		/// Layer type. MapQuest street (default) or satellite. FenteTo - humidity, pressure, temperature, temperatureWithContours.
		/// </summary>
		[DefaultValue(typeof(LayerType), "Street")]
		[Description("Layer type.")]
		public LayerType Type
		{
			get 
			{
				return m_layerType; 
			}
			// A real change disposes held tiles, forces a full rebuild, resets the state and
			// worker count, and clears both tables. Then workers are reset and the owner notified.
			set
			{
				if (value != m_layerType)
				{
					m_layerType = value;
					if (this.m_layerType != LayerType.Satellite && this.m_layerType != LayerType.Street)
					{
						UpdateLayerTypeUI();
					}
					ReFetchTransitionTilesOfAList(m_fetchedTiles);
					// Makes the next RequestPhase treat the zoom as changed and queue the whole
					// view.
					m_cachedZoomLevel = -1;

					m_refreshLogic = RefreshLogics.Initial;
					if (m_layerType != LayerType.Satellite && m_layerType != LayerType.Street)
					{
						m_iTileServicesCount = 1;
					}
					else
					{
						m_iTileServicesCount = m_iTileServicesMaxCount;
					}

					bool bLocked = false;
					try
					{
						System.Threading.Monitor.Enter(m_fetchedTiles, ref bLocked);
						m_fetchedTiles.Clear();
						m_transitionTiles.Clear();
					}
					finally
					{
						if (bLocked)
							System.Threading.Monitor.Exit(m_fetchedTiles);
					}

					ZeroUpdatingTiles();

					if (m_refreshLogic != RefreshLogics.Initial)
					{
						MapViewChanged(m_dTop, m_dLeft, m_dHeight, m_dWidth, m_dWidthPixels, m_dHeightPixels);
					}
					else
					{
						ChildPropertyChanged(this, this, 0, string.Empty);
					}
				}
			}
		} // Type

		/// <summary>
		/// Are tiles visible. Default is true.
		/// </summary>
		[Description("Visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get 
			{ 
				return m_bVisible; 
			}
			set
			{
				// PreloadLayers checks this before drawing.
				m_bVisible = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}
		/// <summary>
		/// Use caching or not. Default is true.
		/// </summary>
		[Description("Cache images to a file folder. Speeds up the tile fetching when using same zoom levels and regions.")]
		[DefaultValue(true)]
		public bool CacheImages
		{
			get
			{
				return m_bCacheImages;
			}
			set
			{
				// Turning caching off on a weather layer marks all tiles for refetch without
				// notifying. The single notification follows.
				bool old = m_bCacheImages;
				m_bCacheImages = value;
				if (!m_bCacheImages && old != m_bCacheImages)
				{
					if (this.m_layerType != LayerType.Satellite && this.m_layerType != LayerType.Street)
					{
						Refresh(false);
					}
				}
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>
		/// Cache fetch count. Use to tweak your caching experience with needs.
		/// </summary>
		[Description("Cache fetch count. Use to enhance your cache usage.")]
		[DefaultValue(true)]
		public int CacheFetchCount
		{
			get { return m_iCacheFetchCount; }
		}

		/// <summary>
		/// MapQuest server fetch count.
		/// </summary>
		[Description("MapQuest server call count.")]
		public int MapQuestServerCallCount
		{
			get { return m_iMapQuestServerCallCount; }
		}

		/// <summary>
		/// UI-thread target for StopInvalidator's BeginInvoke.
		/// </summary>
		void StopUpdatingMethod()
		{
			this.m_tmrInvalidator.Enabled = false;
		}
		/// <summary>
		/// UI-thread target for StartInvalidator's BeginInvoke.
		/// </summary>
		void StartUpdatingMethod()
		{
			this.m_tmrInvalidator.Enabled = true; 
		}
	}
}
