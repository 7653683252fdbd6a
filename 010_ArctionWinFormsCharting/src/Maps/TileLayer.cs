/*
 * Keeps a grid of web-map tiles for a chart map and draws them, either as render-device textures
 * or as images. FGE takes each new view. While an update is running it saves the view as pending
 * behind a 1000 ms debounce timer; otherwise it calls UpdateTiles. UpdateTiles picks a zoom level,
 * lists the tiles of the view and hands them round-robin to the loader objects in
 * m_aMapTileLoaderThreads. XFE stores each arriving tile in m_tiles and schedules a chart update
 * through a Windows Forms timer. TEC draws the stored tiles, fills gaps from the last complete
 * view and requeues what is still missing. m_enMapDrawState, guarded by m_oLock, carries the state
 * between these steps, and code that takes both locks takes m_tiles before m_oLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using Timer = System.Windows.Forms.Timer;

namespace Arction.WinForms.Charting.Maps {
    /// <summary>
    /// Map tile layer. Get image to front or back of map.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Map tile layer. Get image to front or back of map.")]
    public partial class TileLayer : ChartNode, A.YB {

        #region Fields

        /// <summary>
        /// Bing settings object. It is created by InitializeTileLayer only when missing, given this
        /// layer as owner in YEC, and disposed with the layer. It is not marked NonSerialized, so a
        /// deserialized layer keeps the instance it was saved with.
        /// </summary>
        internal BingOptions m_bingOptions;

        /// <summary>
        /// Map provider type.
        /// </summary>
        internal MapProviderType m_mapProvider;

        /// <summary>
        /// Layer type.
        /// </summary>
        internal LayerType m_layerType;

        /// <summary>
        /// Exposed read-only through CacheFetchCount; being NonSerialized, it starts at zero again
        /// after deserialization.
        /// </summary>
        [NonSerialized]
        internal int CacheFetchCountPrivate;

        /// <summary>
        /// Exposed read-only through ServerCallCount; like the cache counter it restarts at zero
        /// after deserialization.
        /// </summary>
        [NonSerialized]
        internal int ServerCallCountPrivate;

        /// <summary>
        /// Owning map, set by the Map constructor or by YEC when a Map owner arrives, and cleared
        /// on Dispose and on deserialization. TEC, WEC and the refresh-timer methods return early
        /// or skip work while it is null.
        /// </summary>
        [NonSerialized]
        internal Map m_map;

        /// <summary>
        /// Current tile drawing state.
        /// </summary>
        [NonSerialized]
        internal MapDrawState m_enMapDrawState;

        /// <summary>
        /// Guards changes of m_enMapDrawState. FGE and XFE take it while already holding the
        /// m_tiles lock, so new code that needs both must lock m_tiles first to keep the same order
        /// and avoid a deadlock.
        /// </summary>
        [NonSerialized]
        private object m_oLock;

        /// <summary>
        /// Tiles of the current zoom level, keyed by tile hash key.
        /// </summary>
        [NonSerialized]
        internal Hashtable m_tiles;

        /// <summary>
        /// Tiles of the last completely drawn view. Used to fill areas with missing tiles.
        /// </summary>
        [NonSerialized]
        private Hashtable m_mapCaches_imageDirect;

        /// <summary>
        /// Tiles count by X axis.
        /// </summary>
        [NonSerialized]
        private int m_iTileCountX;

        /// <summary>
        /// Tiles count by Y axis.
        /// </summary>
        [NonSerialized]
        private int m_iTileCountY;

        /// <summary>
        /// Draw region waiting to be drawn.
        /// </summary>
        [NonSerialized]
        private double m_dPendingTopLat;
        /// <summary>
        /// The pending region is written by FGE while an update is running. It is replayed through
        /// FGE by OnTimerForTilesElapsed or by XFE once the state leaves RedrawPending, and a newer
        /// request overwrites an older one.
        /// </summary>
        [NonSerialized]
        private double m_dPendingMinLon;
        [NonSerialized]
        private double m_dPendingLatSpan;
        [NonSerialized]
        private double m_dPendingLonSpan;
        [NonSerialized]
        private double m_dPendingImageWidth;
        [NonSerialized]
        private double m_dPendingImageHeight;

        /// <summary>
        /// Last draw region.
        /// </summary>
        [NonSerialized]
        internal double m_lastDrawTopLat;
        /// <summary>
        /// The last-draw fields are written at the start of UpdateTiles and read by TEC,
        /// RemoveNonvisibleTiles, ResetTiles and GetVisibleNodeCenters. FGE compares a new request
        /// with them, together with m_iOldZoomLevel, to skip an unchanged view.
        /// </summary>
        [NonSerialized]
        internal double m_lastDrawMinLon;
        [NonSerialized]
        internal double m_lastDrawLatSpan;
        [NonSerialized]
        internal double m_lastDrawLonSpan;
        [NonSerialized]
        private double m_lastDrawImageWidth;
        [NonSerialized]
        private double m_lastDrawImageHeight;

        /// <summary>
        /// Tile range of the cached tiles.
        /// </summary>
        [NonSerialized]
        private int m_iCacheZoomLevel;
        /// <summary>
        /// The cache range fields are written only when TEC finds every tile of the view loaded.
        /// TEC then walks this range at m_iCacheZoomLevel to paint cached tiles under a view that
        /// has gaps.
        /// </summary>
        [NonSerialized]
        private int m_iCacheTileXMin;
        [NonSerialized]
        private int m_iCacheTileYMin;
        [NonSerialized]
        private int m_iCacheTileXEnd;
        [NonSerialized]
        private int m_iCacheTileYEnd;

        /// <summary>
        /// Tiles to be fetched.
        /// </summary>
        [NonSerialized]
        private int m_iTileCount;

        /// <summary>
        /// Timer for a pending redraw.
        /// </summary>
        [NonSerialized]
        System.Timers.Timer m_aTimerForTiles;

        /// <summary>
        /// Timer that triggers a chart update when tiles have arrived.
        /// </summary>
        [NonSerialized]
        Timer m_aTimerQuadTreeNodeFetch;

        /// <summary>
        /// Time since the last tile fetch was started.
        /// </summary>
        [NonSerialized]
        private Stopwatch m_stopwatchFetch;

        /// <summary>
        /// Time when tiles were last requested.
        /// </summary>
        [NonSerialized]
        DateTime m_aMapTileLastLooped;

        /// <summary>
        /// Map tile loader threads.
        /// </summary>
        [NonSerialized]
        A.QK[] m_aMapTileLoaderThreads;

        /// <summary>
        /// A number of map tile loader threads in use.
        /// </summary>
        [NonSerialized]
        int m_iMapTileLoaderThreadsCount;

        /// <summary>
        /// A index for to be loaded map tile.
        /// </summary>
        [NonSerialized]
        int m_iTileLoaderIndex;

        /// <summary>
        /// A number of map tile loader threads created.
        /// </summary>
        [NonSerialized]
        int m_iMaxLoaderThreadsCount;

        /// <summary>
        /// Render stopper handles to be cancelled.
        /// </summary>
        [NonSerialized]
        List<int> m_listStopperHandles;

        /// <summary>
        /// Set by XFE when m_tiles holds more than four times the visible tile count. The next
        /// texture pass of TEC clears it and calls RemoveNonvisibleTiles.
        /// </summary>
        [NonSerialized]
        bool m_bRemoveNonvisibleTilesOnNextPass;

        /// <summary>
        /// Re-entry guard for OnTimerQuadTreeNodeFetch_Tick. While an earlier tick's WEC call is
        /// still running, a further tick reschedules itself for 1000 ms instead of notifying the
        /// map again.
        /// </summary>
        [NonSerialized]
        bool m_bInTimerTick;

        /// <summary>
        /// Number of tiles in the visible area.
        /// </summary>
        [NonSerialized]
        int m_iVisibleTileCount;

        /// <summary>
        /// A zoom level for which we draw tiles.
        /// </summary>
        [NonSerialized]
        internal int m_iZoomLevel;

        /// <summary>
        /// Built lazily by GetVisibleNodeCenters and set to null on deserialization, so it is built
        /// again for the restored layer.
        /// </summary>
        [NonSerialized]
        private A.QJ m_nodeCenterCache;

        /// <summary>
        /// True while WEC is running. With m_oIsInCPC as its lock, it makes nested or concurrent
        /// WEC calls return at once instead of notifying the map twice.
        /// </summary>
        private bool m_bIsInCPC;

        /// <summary>
        /// A alpha level for a tile layer.
        /// </summary>
        internal byte m_byAlphaLevel = 255;
        /// <summary>
        /// Is layer drawn above or below vector base map.
        /// </summary>
        internal bool m_bAboveVectorMap = true;
        /// <summary>
        /// A max zoom level to draw tiles. Use to limit the usage of high resolution imagery from big distances.
        /// </summary>
        internal int m_iMaxZoomLevel = 20;
        /// <summary>
        /// When false, TEC returns before drawing; fetching and the cached tiles are left as they
        /// are.
        /// </summary>
        internal bool m_bVisible = true;
        /// <summary>
        /// Enables TEC's fallback that paints tiles of the last complete view where the current
        /// view has gaps. Turning it off through CacheImages for a layer type other than Street or
        /// Satellite also marks fetched tiles for refetching.
        /// </summary>
        internal bool m_bCacheImages = true;
        /// <summary>
        /// HERE credentials, empty by default. HasHereCredentials reports them only when both the
        /// ID and the code are non-empty, and assigning either property resets all tiles.
        /// </summary>
        internal string m_strHEREAppID = "";
        internal string m_strHEREAppCode = "";
        internal bool m_bHEREUseProduction = true;

        /// <summary>
        /// Image shown while tiles are loading.
        /// </summary>
        [NonSerialized]
        internal Image m_imgLoading = ChartTools.ImageFromResource(A.HM.C(68804), Assembly.GetExecutingAssembly());

        /// <summary>
        /// A time limit in ms to end map loop in drawing without fetching new tiles
        /// </summary>
        [NonSerialized]
        internal int m_iTimeLimitToStopTileRenderLoop = 2000;

        [NonSerialized]
        internal int m_iUpdateCount = 1;

        /// <summary>
        /// Tile origin of the previous UpdateTiles pass. It starts at -1000 so that no real tile
        /// index, which is clamped to 0 or more, can equal it before an origin is recorded.
        /// </summary>
        [NonSerialized]
        int m_iOldX = -1000;
        [NonSerialized]
        int m_iOldY = -1000;
        /// <summary>
        /// -1 differs from any zoom UpdateTiles chooses while m_iMaxZoomLevel is not negative. So
        /// the first pass, and the first pass after ResetTiles or deserialization, takes the branch
        /// that clears m_tiles and lists every tile of the view; FGE's unchanged-view shortcut is
        /// skipped as well.
        /// </summary>
        [NonSerialized]
        int m_iOldZoomLevel = -1;

        /// <summary>
        /// Maximum time range in drawing map.
        /// </summary>
        [NonSerialized]
        int m_iMaxDrawTimeRange = 1000;

        /// <summary>
        /// Maximum latitude covered by the tiles.
        /// </summary>
        [NonSerialized]
        double m_dMaxLatitude = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));

        /// <summary>
        /// Lock object for m_bIsInCPC. Dispose sets it to null, and locking a null reference
        /// throws, so WEC cannot run on a disposed layer.
        /// </summary>
        private object m_oIsInCPC = new object();

        #endregion Fields

        /// <summary>
        /// Constructor.
        /// </summary>
        public TileLayer()
        {
            // Without an owner, m_map stays null until YEC receives a Map; the YEC(this) call at
            // the end of InitializeTileLayer does not set it.
            InitializeTileLayer();
        }

        /// <summary>
        /// Constructor with parameter.
        /// </summary>
        /// <param name="owner">Owner map of this tile layer.</param>
        public TileLayer(Map owner) : base(owner)
        {
            // m_map is assigned before InitializeTileLayer, so the YEC(this) call at its end
            // already finds the map and leaves it alone.
            m_map = owner;
            InitializeTileLayer();
        }

        #region Dispose

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing; the reference fields further down are
            // cleared in either case.
            if (disposing)
            {
                // QEC first releases every tile and empties both tile tables under the m_tiles
                // lock, before the timers and loaders are stopped.
                QEC();
                if (m_aTimerQuadTreeNodeFetch != null)
                {
                    m_aTimerQuadTreeNodeFetch.Stop();
                    // The Tick handler is removed before disposal so no later tick reaches this
                    // layer.
                    m_aTimerQuadTreeNodeFetch.Tick -= OnTimerQuadTreeNodeFetch_Tick;
                    m_aTimerQuadTreeNodeFetch.Dispose();
                    m_aTimerQuadTreeNodeFetch = null;
                }
                if (m_aTimerForTiles != null)
                {
                    m_aTimerForTiles.Stop();
                    // System.Timers.Timer raises Elapsed on a thread-pool thread. Removing the
                    // handler keeps later elapses from calling FGE on a disposed layer.
                    m_aTimerForTiles.Elapsed -= OnTimerForTilesElapsed;
                    m_aTimerForTiles.Dispose();
                    m_aTimerForTiles = null;
                }
                if (m_aMapTileLoaderThreads != null)
                {
                    int iTmp = m_aMapTileLoaderThreads.Length;
                    for (int i = 0; i < iTmp; i++)
                    {
                        if (m_aMapTileLoaderThreads[i] != null)
                        {
                            // EB and then AB are called on each loader before its slot is cleared;
                            // the array itself is set to null further down.
                            m_aMapTileLoaderThreads[i].EB();
                            m_aMapTileLoaderThreads[i].AB();
                            m_aMapTileLoaderThreads[i] = null;
                        }
                    }
                }

                if (m_tiles != null)
                {
                    foreach (DictionaryEntry de in m_tiles)
                    {
                        IDisposable disposable = de.Value as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    m_tiles.Clear();
                }
                if (m_mapCaches_imageDirect != null)
                {
                    foreach (DictionaryEntry de in m_mapCaches_imageDirect)
                    {
                        IDisposable disposable = de.Value as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    m_mapCaches_imageDirect.Clear();
                }
                // Removes this layer from the map's TOB collection.
                if (m_map != null && m_map.TOB != null)
                {
                    m_map.TOB.Remove(this);
                }
                // Same drain as CancelRenderStoppers: negative handles are discarded, and each
                // other handle is passed by reference to ExtensionsClass.BC with the chart.
                if (m_listStopperHandles != null)
                {
                    while (m_listStopperHandles.Count > 0)
                    {
                        int iStopperHandle = m_listStopperHandles[0];
                        if (0 <= iStopperHandle)
                        {
                            ExtensionsClass.BC(m_map.IT.O, ref iStopperHandle);
                        }
                        m_listStopperHandles.RemoveAt(0);
                    }
                }
                if (m_bingOptions != null)
                {
                    m_bingOptions.Dispose();
                }

                // AppDomain.UnhandledException is a static event, so a handler left attached would
                // keep this layer reachable for the life of the application domain.
                AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomain_UnhandledException;
            }

            // These are cleared whether or not disposing is true. Afterwards, any method that
            // locks m_oLock or m_oIsInCPC would throw.
            m_map = null;
            m_aMapTileLoaderThreads = null;
            m_oIsInCPC = null;
            m_stopwatchFetch = null;
            m_oLock = null;
            m_bingOptions = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dispose implementations.
        /// </summary>
        void A.YB.QEC()
        {
            QEC();
        }

        /// <summary>
        /// Release tiles.
        /// </summary>
        internal void QEC()
        {
            // Both tables are emptied under the m_tiles lock, which XFE, RemoveNonvisibleTiles and
            // UpdateTiles also take, so no tile is stored while they are being cleared. Each value
            // is cast to Tile, and every value this class stores in them is a Tile.
            lock (m_tiles)
            {
                foreach (object tile in m_tiles.Values)
                {
                    ((Tile)tile).QEC();
                }
                m_tiles.Clear();

                foreach (object tile in m_mapCaches_imageDirect.Values)
                {
                    ((Tile)tile).QEC();
                }
                m_mapCaches_imageDirect.Clear();
            }
        }

        #endregion

        #region Tile handling

        /// <summary>
        /// Cancel all tiles and start fetching again.
        /// </summary>
        private void ResetTiles()
        {
            // Runs when the layer type or HERE credentials change. Current fetches are cancelled
            // first; XFE also drops any tile whose layer type no longer matches, so results for
            // the old settings are not kept.
            CancelTiles(m_tiles);
            // -1 forces UpdateTiles into the full listing branch and makes FGE skip its
            // unchanged-view shortcut, even when the region stays the same.
            m_iOldZoomLevel = -1;
            m_enMapDrawState = MapDrawState.Idle;
            // Layer types other than Street and Satellite get one active loader; GoogleMap has
            // Street's value and so counts as Street. The others use every loader
            // InitializeTileLayer created. WEC sets the count back to the maximum on each call.
            if (m_layerType != LayerType.Street && m_layerType != LayerType.Satellite)
            {
                m_iMapTileLoaderThreadsCount = 1;
            }
            else
            {
                m_iMapTileLoaderThreadsCount = m_iMaxLoaderThreadsCount;
            }
            lock (m_tiles)
            {
                m_tiles.Clear();
                m_mapCaches_imageDirect.Clear();
            }
            RestartLoaderThreads();
            // The state was just set to Idle, so normally the map is notified through WEC. If
            // another thread changed the state in the meantime, the last drawn region is requested
            // again through FGE instead.
            if (m_enMapDrawState != MapDrawState.Idle)
            {
                FGE(m_lastDrawTopLat, m_lastDrawMinLon, m_lastDrawLatSpan, m_lastDrawLonSpan, m_lastDrawImageWidth, m_lastDrawImageHeight);
                return;
            }
            WEC(this, this, 0, "");
        }

        /// <summary>
        /// Attach and restart the tile loader threads.
        /// </summary>
        private void RestartLoaderThreads()
        {
            // Loops up to m_iMaxLoaderThreadsCount, the number of loaders created rather than the
            // active count, so loaders outside the round robin are restarted too. A loader whose A
            // is null is first handed this layer through U.
            for (int i = 0; i < m_iMaxLoaderThreadsCount; i++)
            {
                if (m_aMapTileLoaderThreads[i] != null)
                {
                    if (m_aMapTileLoaderThreads[i].A == null)
                    {
                        m_aMapTileLoaderThreads[i].U(this);
                    }
                    m_aMapTileLoaderThreads[i].IB();
                }
            }
        }

        /// <summary>
        /// Remove tiles that are outside the visible area.
        /// </summary>
        public void RemoveNonvisibleTiles()
        {
            // The kept range is the tile range of the last drawn view, widened by three tiles on
            // each side and clipped at 0. Example: if the view spans columns 10 to 12, iTileXMin
            // is 7 and iColumnCount is 12 + 3 - 7 + 1 = 9, which keeps columns 7 to 15.
            Point pntLeftTop = Tile.JFE(m_lastDrawMinLon, m_lastDrawTopLat, m_iZoomLevel);
            int iTileXMin = pntLeftTop.X - 3;
            int iTileYMin = pntLeftTop.Y - 3;
            if (iTileXMin < 0)
            {
                iTileXMin = 0;
            }
            if (iTileYMin < 0)
            {
                iTileYMin = 0;
            }
            Point pntRightBottom = Tile.JFE(m_lastDrawMinLon + m_lastDrawLonSpan, m_lastDrawTopLat - m_lastDrawLatSpan, m_iZoomLevel);
            int iColumnCount = pntRightBottom.X + 3 - iTileXMin + 1;
            int iRowCount = pntRightBottom.Y + 3 - iTileYMin + 1;
            Hashtable visibleTiles = new Hashtable(iColumnCount * iRowCount);
            // The counts are trimmed so that iTileXMin + iColumnCount and iTileYMin + iRowCount do
            // not exceed Tile.LFE(m_iZoomLevel).
            int iTileCountAtZoomLevel = Tile.LFE(m_iZoomLevel);
            if (iTileCountAtZoomLevel < iTileXMin + iColumnCount)
            {
                iColumnCount = iTileCountAtZoomLevel - iTileXMin;
            }
            if (iTileCountAtZoomLevel < iTileYMin + iRowCount)
            {
                iRowCount = iTileCountAtZoomLevel - iTileYMin;
            }
            lock (m_tiles)
            {
                for (int row = 0; row < iRowCount; row++)
                {
                    for (int column = 0; column < iColumnCount; column++)
                    {
                        int iTileX = column + iTileXMin;
                        int iTileY = row + iTileYMin;
                        // Only keys at m_iZoomLevel are looked up, so tiles of any other zoom
                        // level still in the table are dropped as well.
                        long hashkey = Tile.WEE(iTileX, iTileY, m_iZoomLevel);
                        if (m_tiles.ContainsKey(hashkey))
                        {
                            Tile tile = m_tiles[hashkey] as Tile;
                            visibleTiles.Add(hashkey, tile);
                        }
                    }
                }
                // The table is refilled with the visible tiles only. Tiles outside the margin are
                // dropped without cancelling their fetches.
                m_tiles.Clear();
                foreach (DictionaryEntry de in visibleTiles)
                {
                    m_tiles.Add(de.Key, de.Value);
                }
            }
            // Pending render stoppers are cancelled after every prune.
            CancelRenderStoppers();
        }

        /// <summary>
        /// Cancel the pending render stoppers.
        /// </summary>
        private void CancelRenderStoppers()
        {
            // Drains m_listStopperHandles from the front. Negative handles are discarded without a
            // call, and each other handle goes by reference to ExtensionsClass.BC with the chart.
            // m_map and its IT must be set whenever the list is not empty.
            while (0 < m_listStopperHandles.Count)
            {
                int iStopperHandle = m_listStopperHandles[0];
                if (0 <= iStopperHandle)
                {
                    ExtensionsClass.BC(m_map.IT.O, ref iStopperHandle);
                }
                m_listStopperHandles.RemoveAt(0);
            }
        }

        /// <summary>
        /// Initialize loader threads, caches and timers.
        /// </summary>
        void InitializeTileLayer()
        {
            // ServicePointManager.DefaultConnectionLimit is process-wide, so this sets the
            // per-host HTTP connection limit to 50 for the whole application, not only for tile
            // requests.
            ServicePointManager.DefaultConnectionLimit = 50;

            // Removing before adding leaves a single subscription when this method runs again, as
            // it does from FGE and YEC whenever m_tiles is null.
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomain_UnhandledException;

            // Uses one loader per processor minus one, lowered to LightningChartUltimate.FKC()
            // when that is positive and smaller, and never fewer than 1. Example: 8 processors
            // give 7, or 2 if FKC returns 2; a single processor gives 0, which is raised to 1.
            m_iMapTileLoaderThreadsCount = Environment.ProcessorCount - 1;
            int iLowTilesThreadCount = LightningChartUltimate.FKC();
            if (0 < iLowTilesThreadCount && iLowTilesThreadCount < m_iMapTileLoaderThreadsCount)
            {
                m_iMapTileLoaderThreadsCount = iLowTilesThreadCount;
            }
            if (m_iMapTileLoaderThreadsCount < 1)
            {
                m_iMapTileLoaderThreadsCount = 1;
            }
            // m_iMaxLoaderThreadsCount records how many loaders exist.
            // m_iMapTileLoaderThreadsCount is the active count used for the round robin, which
            // ResetTiles may lower to 1.
            m_iMaxLoaderThreadsCount = m_iMapTileLoaderThreadsCount;

            if (m_aMapTileLoaderThreads != null)
            {
                foreach (A.QK threadTmp in m_aMapTileLoaderThreads)
                {
                    threadTmp.Dispose();
                }
            }

            // A fresh set of loaders is created on each call. Each one gets its slot index, which
            // is the index CancelTile later reads from a tile's XQB.
            m_aMapTileLoaderThreads = new A.QK[m_iMapTileLoaderThreadsCount];
            for (int i = 0; i < m_iMapTileLoaderThreadsCount; i++)
            {
                m_aMapTileLoaderThreads[i] = new A.QK(this, i);
            }

            m_iTileLoaderIndex = 0;

            m_oLock = new object();

            if (m_bingOptions == null)
            {
                m_bingOptions = new BingOptions(this);
            }

            if (m_tiles != null)
            {
                foreach (object tile in m_tiles)
                {
                    ((Tile)tile).Dispose();
                }
                m_tiles.Clear();
            }
            m_tiles = new Hashtable();

            if (m_mapCaches_imageDirect != null)
            {
                foreach (object tile in m_mapCaches_imageDirect)
                {
                    ((Tile)tile).Dispose();
                }
                m_mapCaches_imageDirect.Clear();
            }
            m_mapCaches_imageDirect = new Hashtable();

            // Existing timers are kept and only their handlers are re-attached. The 1000 ms timer
            // is the debounce for pending redraws.
            if (m_aTimerForTiles == null)
            {
                m_aTimerForTiles = new System.Timers.Timer(1000);
            }
            m_aTimerForTiles.Elapsed -= OnTimerForTilesElapsed;
            m_aTimerForTiles.Elapsed += OnTimerForTilesElapsed;

            if (m_aTimerQuadTreeNodeFetch == null)
            {
                m_aTimerQuadTreeNodeFetch = new Timer();
            }
            m_aTimerQuadTreeNodeFetch.Tick -= new EventHandler(OnTimerQuadTreeNodeFetch_Tick);
            m_aTimerQuadTreeNodeFetch.Tick += new EventHandler(OnTimerQuadTreeNodeFetch_Tick);
            // A zero DateTime marks that no fetch round has started yet. It is the timestamp TEC
            // gives to tiles it creates for missing positions until a round is recorded.
            m_stopwatchFetch = new Stopwatch();
            m_aMapTileLastLooped = new DateTime(0);

            m_listStopperHandles = new List<int>();

            // YEC(this) calls InitializeTileLayer only when m_tiles is null, and m_tiles is
            // assigned above, so this call does not recurse.
            YEC(this);
        }

        /// <summary>
        /// Unhandled exceptions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnCurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
        }

        /// <summary>
        /// Get zoom level.
        /// </summary>
        /// <returns></returns>
        public int GetZoomLevel()
        {
            // Returns the zoom chosen by the last UpdateTiles pass: at least 5, then capped by
            // m_iMaxZoomLevel.
            return m_iZoomLevel;
        }

        /// <summary>
        /// Get visible node centers.
        /// </summary>
        /// <returns></returns>
        internal List<A.NJ> GetVisibleNodeCenters()
        {
            // The cache is created on first use. It is checked against the last drawn bounds
            // (minimum longitude, top latitude, minimum longitude plus span, top latitude plus
            // span), and U is called when T returns false, before V supplies the list.
            if (m_nodeCenterCache == null)
            {
                m_nodeCenterCache = new A.QJ(this);
            }
            if (!m_nodeCenterCache.T(m_lastDrawMinLon, m_lastDrawTopLat, m_lastDrawMinLon + m_lastDrawLonSpan, m_lastDrawTopLat + m_lastDrawLatSpan))
            {
                m_nodeCenterCache.U();
            }

            return m_nodeCenterCache.V();
        }

        /// <summary>
        /// Update tiles for the supplied draw region.
        /// </summary>
        /// <param name="dTopLat"></param>
        /// <param name="dMinLon"></param>
        /// <param name="dLatSpan"></param>
        /// <param name="dLonSpan"></param>
        /// <param name="dImageWidth"></param>
        /// <param name="dImageHeight"></param>
        internal void FGE(double dTopLat, double dMinLon, double dLatSpan, double dLonSpan, double dImageWidth, double dImageHeight)
        {
            // m_tiles is NonSerialized, so a deserialized layer that reaches here before YEC gets
            // its tables, loaders and timers now.
            if (m_tiles == null)
            {
                InitializeTileLayer();
            }

            // An identical region at an unchanged zoom needs no work. If nothing is pending, the
            // debounce timer is stopped so it does not fire for an outdated request.
            if (m_lastDrawTopLat == dTopLat && m_lastDrawMinLon == dMinLon && m_lastDrawLatSpan == dLatSpan
                && m_lastDrawLonSpan == dLonSpan && m_lastDrawImageWidth == dImageWidth && m_lastDrawImageHeight == dImageHeight
                && m_iOldZoomLevel == m_iZoomLevel)
            {
                if (m_enMapDrawState == MapDrawState.Idle && m_aTimerForTiles != null)
                {
                    m_aTimerForTiles.Stop();
                }
                return;
            }

            // Stopped is set by HandleTileFetchError and lifted by WEC; while it holds, view
            // changes are ignored.
            if (m_enMapDrawState == MapDrawState.Stopped)
            {
                return;
            }

            // Locks are taken in the same order as in XFE: m_tiles first, then m_oLock. Monitor
            // locks are re-entrant, so the inner lock on m_tiles and CancelTiles' own lock on the
            // table do not block this thread.
            lock (m_tiles)
            lock (m_oLock)
            {
                // While an update is running or a redraw is already waiting, only the newest
                // region is kept. Earlier pending regions are overwritten, so rapid panning leads
                // to a single replay.
                if (m_enMapDrawState == MapDrawState.Updating || m_enMapDrawState == MapDrawState.RedrawPending)
                {
                    m_enMapDrawState = MapDrawState.RedrawPending;
                    m_dPendingTopLat = dTopLat;
                    m_dPendingMinLon = dMinLon;
                    m_dPendingLatSpan = dLatSpan;
                    m_dPendingLonSpan = dLonSpan;
                    m_dPendingImageWidth = dImageWidth;
                    m_dPendingImageHeight = dImageHeight;

                    // If the new region needs another zoom level, fetches for the current tiles
                    // are cancelled at once rather than after the debounce.
                    int iZoomLevel = getZoomLevel(dTopLat, dMinLon, dTopLat + dLatSpan, dMinLon + dLonSpan, dImageWidth, dImageHeight);
                    if (m_iZoomLevel != iZoomLevel)
                    {
                        lock (m_tiles)
                        {
                            CancelTiles(m_tiles);
                        }
                    }
                    // Restarting the 1000 ms timer delays the replay until one second after the
                    // latest request.
                    RestartTimerForTiles();
                    return;
                }
                // Catches a Stop set by another thread after the unlocked check above. The region
                // is stored as pending and the state returns to Idle, so UpdateTiles below can
                // run.
                if (m_enMapDrawState == MapDrawState.Stopped)
                {
                    m_dPendingTopLat = dTopLat;
                    m_dPendingMinLon = dMinLon;
                    m_dPendingLatSpan = dLatSpan;
                    m_dPendingLonSpan = dLonSpan;
                    m_dPendingImageWidth = dImageWidth;
                    m_dPendingImageHeight = dImageHeight;
                    m_enMapDrawState = MapDrawState.Idle;
                }
            }

            UpdateTiles(dTopLat, dMinLon, dLatSpan, dLonSpan, dImageWidth, dImageHeight);
        }

        /// <summary>
        /// Restart the timer for a pending redraw.
        /// </summary>
        private void RestartTimerForTiles()
        {
            // If the timer is null, for instance after Dispose, one is created and started.
            // Otherwise Stop followed by Start restarts the 1000 ms countdown from now.
            if (m_aTimerForTiles == null)
            {
                m_aTimerForTiles = new System.Timers.Timer(1000);
                m_aTimerForTiles.Elapsed += OnTimerForTilesElapsed;
                m_aTimerForTiles.Start();
                return;
            }
            m_aTimerForTiles.Stop();
            m_aTimerForTiles.Start();
        }

        /// <summary>
        /// Compute the tiles of the draw region and hand the missing ones to the loader threads.
        /// </summary>
        /// <param name="dTopLat"></param>
        /// <param name="dMinLon"></param>
        /// <param name="dLatSpan"></param>
        /// <param name="dLonSpan"></param>
        /// <param name="dImageWidth"></param>
        /// <param name="dImageHeight"></param>
        private void UpdateTiles(double dTopLat, double dMinLon, double dLatSpan, double dLonSpan, double dImageWidth, double dImageHeight)
        {
            // Only one pass runs at a time. A call that finds Updating returns without work and
            // relies on FGE having stored the region as pending.
            MapDrawState enState;
            lock (m_oLock)
            {
                if (m_enMapDrawState == MapDrawState.Updating)
                {
                    return;
                }
                m_enMapDrawState = MapDrawState.Updating;
                enState = m_enMapDrawState;
            }

            // The region is recorded before any tiles are computed, so TEC and
            // RemoveNonvisibleTiles use the new view while loading is still in progress.
            m_lastDrawTopLat = dTopLat;
            m_lastDrawMinLon = dMinLon;
            m_lastDrawLatSpan = dLatSpan;
            m_lastDrawLonSpan = dLonSpan;
            m_lastDrawImageWidth = dImageWidth;
            m_lastDrawImageHeight = dImageHeight;

            // The zoom is at least 5, and is forced to 5 when the span covers the full latitude
            // range (180 or more) or the whole globe in longitude (360 or more). It is then capped
            // by m_iMaxZoomLevel, so a cap below 5 wins. Example: a 360-degree span gives zoom 5,
            // a grid of 1 << 5 = 32 tiles per side.
            m_iZoomLevel = getZoomLevel(dTopLat, dMinLon, dTopLat + dLatSpan, dMinLon + dLonSpan, dImageWidth, dImageHeight);
            if (m_iZoomLevel < 5)
            {
                m_iZoomLevel = 5;
            }
            if (180 <= dLatSpan || 360 <= dLonSpan)
            {
                m_iZoomLevel = 5;
            }
            if (m_iMaxZoomLevel < m_iZoomLevel)
            {
                m_iZoomLevel = m_iMaxZoomLevel;
            }

            Tile.HFE(m_iZoomLevel);

            int lTileCountAtZoomLevel = 1 << m_iZoomLevel;
            // Tile.JFE turns the view's top-left corner into a tile column and row, and indices
            // below 0 are clamped to the first tile.
            Point pntLeftTop = Tile.JFE(dMinLon, dTopLat, m_iZoomLevel);
            int iTileXMin = pntLeftTop.X;
            int iTileYMin = pntLeftTop.Y;
            if (iTileXMin < 0)
            {
                iTileXMin = 0;
            }
            if (iTileYMin < 0)
            {
                iTileYMin = 0;
            }

            // The right edge is capped at 180 degrees. A bottom edge south of the grid is pushed
            // 0.01 degree past -m_dMaxLatitude so the last row is still included. m_dMaxLatitude
            // is atan(sinh(pi)) in degrees, about 85.05, the Web Mercator limit.
            double dRightLon = dMinLon + dLonSpan;
            double dBottomLat = dTopLat - dLatSpan;
            if (180 < dRightLon)
            {
                dRightLon = 180;
            }
            if (dBottomLat < -m_dMaxLatitude)
            {
                dBottomLat = -(m_dMaxLatitude + 0.01);
            }
            Point pntRightBottom = Tile.JFE(dRightLon, dBottomLat, m_iZoomLevel);

            // Counts include both corner tiles: columns 3 to 6 give 6 + 1 - 3 = 4.
            int iColumnCount = pntRightBottom.X + 1 - iTileXMin;
            int iRowCount = pntRightBottom.Y + 1 - iTileYMin;

            List<PointInt> toBeDrawnTilepoints = new List<PointInt>(iColumnCount * iRowCount);

            // On a zoom change, the table of the old zoom is emptied and every tile of the view is
            // listed. Otherwise only tiles that are new or need refetching are listed, and only if
            // the top-left tile moved.
            if (m_iOldZoomLevel != m_iZoomLevel)
            {
                m_iOldZoomLevel = m_iZoomLevel;
                lock (m_tiles)
                {
                    m_tiles.Clear();
                }
                m_iTileCountX = iColumnCount;
                m_iTileCountY = iRowCount;

                int lTileCountXtmp = iTileXMin + iColumnCount;
                int lTileCountYtmp = iTileYMin + iRowCount;

                if (lTileCountAtZoomLevel < lTileCountXtmp)
                {
                    lTileCountXtmp = lTileCountAtZoomLevel;
                }
                if (lTileCountAtZoomLevel < lTileCountYtmp)
                {
                    lTileCountYtmp = lTileCountAtZoomLevel;
                }

                // Loops stop at the grid size, 1 << zoom. They skip tiles whose top-left corner
                // from Tile.KFE lies outside longitudes -180 up to but not including 180, or
                // outside latitudes above -m_dMaxLatitude up to m_dMaxLatitude.
                for (int j = iTileXMin; j < lTileCountXtmp; j++)
                {
                    for (int k = iTileYMin; k < lTileCountYtmp; k++)
                    {
                        PointDouble2D pntTopLeft = Tile.KFE(j, k, m_iZoomLevel);

                        if (!(pntTopLeft.X < -180) && !(180 <= pntTopLeft.X) && !(pntTopLeft.Y <= -m_dMaxLatitude) && !(m_dMaxLatitude < pntTopLeft.Y))
                        {
                            toBeDrawnTilepoints.Add(new PointInt(j, k));
                        }
                    }
                }
                m_iOldX = iTileXMin;
                m_iOldY = iTileYMin;
            }
            else
            {
                // The change of origin decides whether to scan at all. With the same top-left tile
                // nothing is listed here, even if the view grew; TEC later requeues tiles it finds
                // missing.
                int iDeltaX = iTileXMin - m_iOldX;
                int iDeltaY = iTileYMin - m_iOldY;

                m_iOldX = iTileXMin;
                m_iOldY = iTileYMin;

                int lTileCountXtmp = iTileXMin + iColumnCount;
                int lTileCountYtmp = iTileYMin + iRowCount;

                if (0 != iDeltaX || 0 != iDeltaY)
                {
                    if (lTileCountAtZoomLevel < lTileCountXtmp)
                    {
                        lTileCountXtmp = lTileCountAtZoomLevel;
                    }
                    if (lTileCountAtZoomLevel < lTileCountYtmp)
                    {
                        lTileCountYtmp = lTileCountAtZoomLevel;
                    }

                    for (int j = iTileXMin; j < lTileCountXtmp; j++)
                    {
                        for (int k = iTileYMin; k < lTileCountYtmp; k++)
                        {
                            PointDouble2D pntTopLeft = Tile.KFE(j, k, m_iZoomLevel);

                            if (!(pntTopLeft.X < -180) && !(180 <= pntTopLeft.X) && !(pntTopLeft.Y <= -m_dMaxLatitude) && !(m_dMaxLatitude < pntTopLeft.Y))
                            {
                                long locTmp = Tile.WEE(j, k, m_iZoomLevel);
                                // A tile already in the table is listed again only when its state
                                // is F or L; tiles in any other state are left to their current
                                // fetch.
                                if (!m_tiles.ContainsKey(locTmp))
                                {
                                    toBeDrawnTilepoints.Add(new PointInt(j, k));
                                }
                                else
                                {
                                    Tile ptiletmp = m_tiles[locTmp] as Tile;
                                    if (ptiletmp.YQB == Tile.IK.F || ptiletmp.YQB == Tile.IK.L)
                                    {
                                        toBeDrawnTilepoints.Add(new PointInt(j, k));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            int iToBeRendered = toBeDrawnTilepoints.Count;
            m_iTileCount = iToBeRendered;
            int zoomLevelTmp = m_iZoomLevel;
            LayerType enLayerType = m_layerType;

            // Before queuing, BB(false) is called on every loader. After all tiles are queued, DB
            // is called on each, and the stopwatch that XFE compares with
            // m_iTimeLimitToStopTileRenderLoop is restarted.
            if (0 < iToBeRendered && enState != MapDrawState.RedrawPending)
            {
                DateTime currentTimeTmp = DateTime.Now;

                foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                {
                    loaderThread.BB(false);
                }
                // The round robin restarts at loader 0 on each pass. Example: with 3 active
                // loaders and 7 tiles, they go to loaders 0, 1, 2, 0, 1, 2, 0 and the index ends
                // at 1.
                m_iTileLoaderIndex = 0;

                for (int i = 0; i < iToBeRendered; i++)
                {
                    PointInt pntTmp = toBeDrawnTilepoints[i];

                    if (doTileFetchLimitCheck(zoomLevelTmp, pntTmp.X, pntTmp.Y))
                    {
                        // Each tile is built with its loader index, the pass timestamp, its
                        // column, row and zoom, and the current layer type. XFE later drops it if
                        // the zoom or layer no longer match.
                        Tile tileTmp = new Tile(this, m_iTileLoaderIndex, currentTimeTmp, pntTmp.X, pntTmp.Y, zoomLevelTmp, enLayerType);
                        m_aMapTileLoaderThreads[m_iTileLoaderIndex].V(tileTmp);
                        m_iTileLoaderIndex = (m_iTileLoaderIndex + 1) % m_iMapTileLoaderThreadsCount;
                    }
                }

                m_aMapTileLastLooped = currentTimeTmp;

                foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                {
                    loaderThread.DB();
                }

                m_stopwatchFetch.Reset();
                m_stopwatchFetch.Start();
            }

            // The state returns to Idle whether or not tiles were queued; a pending region is then
            // replayed by the debounce timer or by XFE.
            lock (m_oLock)
            {
                m_enMapDrawState = MapDrawState.Idle;
            }
        }

        /// <summary>
        /// Do tile fetch limit check.
        /// </summary>
        /// <param name="yZoom"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        private bool doTileFetchLimitCheck(int yZoom, int i, int j)
        {
            // Rejects negative indices and indices greater than 1 << m_iZoomLevel. Example: at
            // zoom 5 the limit is 32, so 33 is rejected.
            if (i < 0 || j < 0)
            {
                return false;
            }
            int lTileCountAtZoomLevel = 1 << m_iZoomLevel;
            if (lTileCountAtZoomLevel < i || lTileCountAtZoomLevel < j)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Is the tile loaded and matching the supplied location, zoom level and layer type.
        /// </summary>
        /// <param name="mapTile"></param>
        /// <param name="tileX"></param>
        /// <param name="tileY"></param>
        /// <param name="zoomLevelTmp"></param>
        /// <param name="enLayerType"></param>
        /// <returns></returns>
        private bool IsTileLoaded(Tile mapTile, int tileX, int tileY, int zoomLevelTmp, LayerType enLayerType)
        {
            // A tile counts as loaded only when all of these hold: it is in state H, matches the
            // requested zoom and layer type, has QQB and RQB equal to the given column and row,
            // and holds an image in TY.
            return mapTile != null && mapTile.YQB == Tile.IK.H && mapTile.SQB == zoomLevelTmp && mapTile.WPB == enLayerType
                && mapTile.QQB == tileX && mapTile.RQB == tileY && mapTile.TY != null;
        }

        /// <summary>
        /// Cancel tiles.
        /// </summary>
        /// <param name="tiles"></param>
        private void CancelTiles(IEnumerable<Tile> tiles)
        {
            foreach (Tile tile in tiles)
            {
                CancelTile(tile);
            }
        }

        /// <summary>
        /// Cancel tiles of a tile table.
        /// </summary>
        /// <param name="tiles"></param>
        private void CancelTiles(Hashtable tiles)
        {
            // An empty table returns without taking the lock. Callers such as FGE already hold the
            // lock on m_tiles, which the re-entrant Monitor allows.
            if (tiles.Keys.Count < 1)
            {
                return;
            }
            lock (tiles)
            {
                IEnumerator enumerator = tiles.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Values that are not Tile instances are skipped.
                    Tile tile = enumerator.Current as Tile;
                    if (tile != null)
                    {
                        CancelTile(tile);
                    }
                }
            }
        }

        /// <summary>
        /// Cancel tile fetching.
        /// </summary>
        /// <param name="tile"></param>
        private void CancelTile(Tile tile)
        {
            if (tile != null)
            {
                // The tile's XQB selects the loader whose CB receives it; YEE(true) and MFE are
                // then called on the tile itself.
                m_aMapTileLoaderThreads[tile.XQB].CB(tile);
                tile.YEE(true);
                tile.MFE();
            }
        }

        /// <summary>
        /// Handle pending redraw timer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerForTilesElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, where System.Timers.Timer raises Elapsed. Only a
            // RedrawPending state is consumed: under m_oLock the timer is stopped and the state
            // set to Idle. FGE is called after the lock is released, because FGE takes m_tiles
            // before m_oLock.
            bool lKickMapUpdate = false;
            lock (m_oLock)
            {
                if (m_enMapDrawState == MapDrawState.RedrawPending)
                {
                    m_aTimerForTiles.Stop();
                    m_enMapDrawState = MapDrawState.Idle;
                    lKickMapUpdate = true;
                }
            }

            if (lKickMapUpdate)
            {
                FGE(m_dPendingTopLat, m_dPendingMinLon, m_dPendingLatSpan, m_dPendingLonSpan, m_dPendingImageWidth, m_dPendingImageHeight);
            }
        }

        /// <summary>
        /// Count tile rows that fit in the supplied height.
        /// </summary>
        /// <param name="dMinLatTmp"></param>
        /// <param name="dHeightTmp"></param>
        /// <param name="_iZougmWithinA"></param>
        /// <returns></returns>
        private static int CalculateZoomWithinA(double dMinLatTmp, double dHeightTmp, int _iZougmWithinA)
        {
            // Counts tile rows at the given zoom, from the row containing dMinLatTmp down to the
            // row containing dMinLatTmp - dHeightTmp. H_FP_TS is the current row's height in
            // degrees: the top latitude of that row minus that of the next, both from Tile.KFE.
            int iRetVal = 0;

            double lat_lat_s = dMinLatTmp - dHeightTmp;

            int mytiles = Tile.JFE(0, dMinLatTmp, _iZougmWithinA).Y;
            int maxtiles = Tile.LFE(_iZougmWithinA);

            PointDouble2D fp = Tile.KFE(0, mytiles, _iZougmWithinA);
            double H_FP_TS = (fp.Y - Tile.KFE(0, mytiles + 1, _iZougmWithinA).Y);
            int i = 1;
            // Each step moves one row south while the target latitude is still below the current
            // row's bottom, and the count stops at Tile.LFE of the zoom. Example: a target inside
            // the third row, counting the start row, returns 3.
            for (; lat_lat_s < fp.Y - H_FP_TS && i < maxtiles; i++)
            {
                mytiles++;
                fp = Tile.KFE(0, mytiles, _iZougmWithinA);
                H_FP_TS = (fp.Y - Tile.KFE(0, mytiles + 1, _iZougmWithinA).Y);
            }

            iRetVal = i;

            return iRetVal;
        }

        /// <summary>
        /// Add tile.
        /// </summary>
        /// <param name="q"></param>
        internal void XFE(Tile q)
        {
            // All of the work runs under the m_tiles lock, so this insertion does not interleave
            // with TEC's lookups or with pruning.
            lock (m_tiles)
            {
                // The pending chart refresh is stopped first. Each exit below then restarts it
                // with some interval, replays a pending region, or starts the debounce timer.
                StopRefreshTimer();

                long iTmp = q.XEE();
                // Any entry under the tile's XEE key is removed first, so the new tile replaces it
                // instead of making Hashtable.Add throw on a duplicate key.
                m_tiles.Remove(iTmp);

                // A tile from a zoom level or layer type other than the current one is dropped,
                // and the refresh timer is restarted; -1 keeps its existing interval.
                if (q.SQB != m_iZoomLevel || q.WPB != m_layerType)
                {
                    StartRefreshTimer(-1);
                    return;
                }

                m_tiles.Add(iTmp, q);

                // A tile has arrived, so a waiting debounce is stopped; it is started again below
                // if a redraw is still pending while loaders are busy.
                if (m_aTimerForTiles != null)
                {
                    m_aTimerForTiles.Stop();
                }

                // Example: with 12 visible tiles, a table of 49 tiles triggers pruning on the next
                // texture pass. m_iVisibleTileCount is written by TEC, so nothing is flagged
                // before the first draw.
                if (0 < m_iVisibleTileCount && m_iVisibleTileCount * 4 < m_tiles.Count)
                {
                    m_bRemoveNonvisibleTilesOnNextPass = true;
                }

                // JB is summed over all loaders, including any outside the active count; a total
                // of zero or less takes the finishing branch.
                int iPendingInTotal = 0;
                foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                {
                    iPendingInTotal += loaderThread.JB();
                }

                if (iPendingInTotal <= 0)
                {
                    // When loading has finished, a pending region is replayed straight away
                    // instead of refreshing the chart. Otherwise the chart is refreshed after 50
                    // ms and the render stoppers are cancelled.
                    bool execNow = false;
                    lock (m_oLock)
                    {
                        execNow = (m_enMapDrawState == MapDrawState.RedrawPending);
                        m_enMapDrawState = MapDrawState.Idle;
                    }

                    if (execNow)
                    {
                        FGE(m_dPendingTopLat, m_dPendingMinLon, m_dPendingLatSpan, m_dPendingLonSpan, m_dPendingImageWidth, m_dPendingImageHeight);
                        return;
                    }

                    if (m_aTimerQuadTreeNodeFetch != null)
                    {
                        // Interval is set here because StartRefreshTimer applies its argument only
                        // when it has to create the timer.
                        m_aTimerQuadTreeNodeFetch.Interval = 50;
                    }
                    StartRefreshTimer(50);
                    CancelRenderStoppers();
                    return;
                }

                // Tiles have been arriving for longer than m_iTimeLimitToStopTileRenderLoop (2000
                // ms by default) since the stopwatch last restarted. The chart is refreshed after
                // 50 ms so partial results appear, and the stopwatch starts a new period.
                if (m_iTimeLimitToStopTileRenderLoop < m_stopwatchFetch.ElapsedMilliseconds)
                {
                    m_stopwatchFetch.Reset();
                    m_stopwatchFetch.Start();

                    if (m_aTimerQuadTreeNodeFetch != null)
                    {
                        m_aTimerQuadTreeNodeFetch.Interval = 50;
                    }
                    StartRefreshTimer(50);
                    return;
                }

                // With a redraw pending and loaders still busy, the 1000 ms debounce timer is
                // started, so the pending region is replayed even if no further tile arrives.
                if (m_enMapDrawState == MapDrawState.RedrawPending)
                {
                    if (m_aTimerForTiles == null)
                    {
                        m_aTimerForTiles = new System.Timers.Timer(1000);
                        m_aTimerForTiles.Elapsed += OnTimerForTilesElapsed;
                    }
                    m_aTimerForTiles.Start();
                    return;
                }

                // Otherwise the refresh waits 2500 ms. Each arrival stops and restarts this
                // countdown, so a steady stream of tiles postpones it until the time-limit branch
                // above fires.
                if (m_aTimerQuadTreeNodeFetch != null)
                {
                    m_aTimerQuadTreeNodeFetch.Interval = 2500;
                }
                StartRefreshTimer(2500);
            }
        }

        /// <summary>
        /// Stop refresh timer.
        /// </summary>
        private void StopRefreshTimer()
        {
            // A Windows Forms timer belongs to the UI thread. A call from another thread is posted
            // to the map's control with BeginInvoke and returns without waiting.
            if (m_map == null || m_map.O == null || m_aTimerQuadTreeNodeFetch == null)
            {
                return;
            }
            if (m_map.O.InvokeRequired)
            {
                m_map.O.BeginInvoke(new MethodInvoker(StopRefreshTimerCore));
                return;
            }
            m_aTimerQuadTreeNodeFetch.Stop();
        }

        /// <summary>
        /// Start refresh timer.
        /// </summary>
        /// <param name="i">Interval, ignored when negative.</param>
        private void StartRefreshTimer(int i)
        {
            // The interval argument is applied only when the timer is created here. For an
            // existing timer, callers set Interval themselves beforehand, and -1 keeps the current
            // value.
            if (m_aTimerQuadTreeNodeFetch == null)
            {
                m_aTimerQuadTreeNodeFetch = new Timer();
                m_aTimerQuadTreeNodeFetch.Tick += new EventHandler(OnTimerQuadTreeNodeFetch_Tick);
                if (0 <= i)
                {
                    m_aTimerQuadTreeNodeFetch.Interval = i;
                }
            }

            // Nothing is started until the map and its chart exist.
            if (m_map == null || m_map.IT == null || m_map.IT.O == null)
            {
                return;
            }
            // Off the control's thread, the start is posted with BeginInvoke to
            // StartRefreshTimerCore and happens later on the UI thread.
            if (m_map.O.InvokeRequired)
            {
                m_map.O.BeginInvoke(new MethodInvoker(StartRefreshTimerCore));
                return;
            }
            m_aTimerQuadTreeNodeFetch.Start();
        }

        /// <summary>
        /// Handle refresh timer tick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerQuadTreeNodeFetch_Tick(object sender, EventArgs e)
        {
            // Each tick stops the timer, so it acts as a one-shot that XFE and StartRefreshTimer
            // arm again.
            lock (m_aTimerQuadTreeNodeFetch)
            {
                m_aTimerQuadTreeNodeFetch.Stop();
                // A tick that arrives while WEC from an earlier tick is still running re-arms the
                // timer for 1000 ms instead of nesting a second notification.
                if (m_bInTimerTick)
                {
                    m_aTimerQuadTreeNodeFetch.Interval = 1000;
                    m_aTimerQuadTreeNodeFetch.Start();
                    return;
                }
                m_bInTimerTick = true;
            }
            WEC(this, this, 0, "");
            m_bInTimerTick = false;
        }

        /// <summary>
        /// Get fetch tile level for supplied region and image size.
        /// </summary>
        /// <param name="dLat1"></param>
        /// <param name="dLon1"></param>
        /// <param name="dLat2"></param>
        /// <param name="dLon2"></param>
        /// <param name="imageSizeX"></param>
        /// <param name="imageSizeY"></param>
        /// <returns></returns>
        internal int getZoomLevel(
            double dLat1,
            double dLon1,
            double dLat2,
            double dLon2,
            double imageSizeX,
            double imageSizeY)
        {
            // Callers pass the top latitude and the top latitude plus the span, so dLatRange
            // equals the latitude span.
            double dLonRange = dLon2 - dLon1;
            double dLatRange = dLat2 - dLat1;
            // The image width and height are divided by Tile.PQB. The scan returns the first zoom
            // from 0 upward at which Tile.HFE(z) times the width ratio is at most twice the
            // longitude range, or Tile.HFE(z) times the height ratio is at most twice the latitude
            // range. If no zoom qualifies, m_iMaxZoomLevel is returned.
            double tmpXRatio = imageSizeX / Tile.PQB;
            double tmpYRatio = imageSizeY / Tile.PQB;

            for (int z = 0; z <= m_iMaxZoomLevel; z++)
            {
                double latSpan = Tile.HFE(z);

                if (latSpan * tmpXRatio <= dLonRange * 2)
                {
                    return z;
                }
                if (latSpan * tmpYRatio <= dLatRange * 2)
                {
                    return z;
                }
            }

            return m_iMaxZoomLevel;
        }

        /// <summary>
        /// Draw visible tiles.
        /// </summary>
        /// <param name="bDataArea">Draw as textures when true, as images otherwise.</param>
        internal void TEC(bool bDataArea)
        {
            // Any exception in the draw pass is caught and ignored, so a failure only cuts this
            // layer's frame short.
            try
            {
                // Pruning happens only in the texture pass (bDataArea true), before the table is
                // read.
                if (bDataArea && m_bRemoveNonvisibleTilesOnNextPass)
                {
                    m_bRemoveNonvisibleTilesOnNextPass = false;
                    RemoveNonvisibleTiles();
                }

                // A SkipRender state suppresses one draw: it is reset to Idle here and the pass
                // returns. Zero tile counts mean UpdateTiles has not yet run a zoom-change pass.
                if (!m_bVisible || m_map == null || m_map.IT == null || m_map.IT.O == null || m_iTileCountX <= 0 || m_iTileCountY <= 0 || m_enMapDrawState == MapDrawState.SkipRender)
                {
                    lock (m_oLock)
                    {
                        if (m_enMapDrawState == MapDrawState.SkipRender)
                        {
                            m_enMapDrawState = MapDrawState.Idle;
                        }
                    }
                    return;
                }
                // Drawing happens only on the chart's thread; a call from any other thread returns
                // without drawing.
                if (m_map.IT.O.InvokeRequired)
                {
                    return;
                }

                RectangleF imgRect = new RectangleF();
                LightningChartUltimate cChart = m_map.IT.O;

                // Zoom and layer type are copied once, so the whole pass uses consistent values
                // even if UpdateTiles changes them on another thread.
                int iTmpZoomLevel = m_iZoomLevel;
                LayerType enLayerType = m_layerType;
                // The tile range is computed as in UpdateTiles, but from the last drawn region.
                Point pntLeftTop = Tile.JFE(m_lastDrawMinLon, m_lastDrawTopLat, iTmpZoomLevel);

                int iTmpTileXMin = pntLeftTop.X;
                int iTmpTileYMin = pntLeftTop.Y;
                if (iTmpTileXMin < 0)
                {
                    iTmpTileXMin = 0;
                }
                if (iTmpTileYMin < 0)
                {
                    iTmpTileYMin = 0;
                }
                double dRightLon = m_lastDrawMinLon + m_lastDrawLonSpan;
                double dBottomLat = m_lastDrawTopLat - m_lastDrawLatSpan;

                if (180 < dRightLon)
                {
                    dRightLon = 180;
                }
                if (dBottomLat < -m_dMaxLatitude)
                {
                    dBottomLat = -(m_dMaxLatitude + 0.01);
                }
                Point pntRightBottom = Tile.JFE(dRightLon, dBottomLat, iTmpZoomLevel);

                int iColumnCount = pntRightBottom.X + 1 - iTmpTileXMin;
                int iRowCount = pntRightBottom.Y + 1 - iTmpTileYMin;

                // This count feeds XFE's rule that prunes m_tiles once it holds more than four
                // times this many tiles.
                m_iVisibleTileCount = iColumnCount * iRowCount;

                bool bTilesMissing = false;
                int lTileCountAtZoomLevel = 1 << iTmpZoomLevel;
                int iTmpTileXEnd = iTmpTileXMin + iColumnCount;
                int iTmpTileYEnd = iTmpTileYMin + iRowCount;
                if (lTileCountAtZoomLevel < iTmpTileXEnd)
                {
                    iTmpTileXEnd = lTileCountAtZoomLevel;
                }
                if (lTileCountAtZoomLevel < iTmpTileYEnd)
                {
                    iTmpTileYEnd = lTileCountAtZoomLevel;
                }

                AxisX axisX = m_map.ZY;
                AxisY axisY = m_map.AZ;

                int iX = int.MinValue;
                int iY = 0;
                int iWidth = 0;
                int iHeight = 0;
                int iXShift = 0;

                // Screen positions of each column and row are computed once per pass and shared by
                // every tile in that column or row. int.MaxValue marks entries that no tile set.
                int[] columnX = new int[iTmpTileXEnd - iTmpTileXMin];
                int[] columnWidth = new int[iTmpTileXEnd - iTmpTileXMin];
                int[] rowY = new int[iTmpTileYEnd - iTmpTileYMin];
                int[] rowHeight = new int[iTmpTileYEnd - iTmpTileYMin];

                int columnsCount = columnX.Length;
                int rowsCount = rowY.Length;
                int iTmpArrayMaxIndex = Math.Max(columnsCount, rowsCount);
                for (int i = 0; i < iTmpArrayMaxIndex; i++)
                {
                    if (i < columnsCount)
                    {
                        columnX[i] = int.MaxValue;
                    }
                    if (i < rowsCount)
                    {
                        rowY[i] = int.MaxValue;
                    }
                }

                bool bFirstTileFound = false;
                bool mirrorX = axisX.m_bReversed;
                bool mirrorY = axisY.m_bReversed;

                // Within a row, the first tile takes its X from the axis and each following
                // adjacent tile starts where the previous one ended. A missing tile resets iX, so
                // the next tile again starts from its exact axis position, and bTilesMissing is
                // set.
                for (int j = iTmpTileYMin; j < iTmpTileYEnd; j++)
                {
                    Tile firstTileOfRow = null;
                    iX = int.MinValue;

                    for (int k = iTmpTileXMin; k < iTmpTileXEnd; k++)
                    {
                        long hashkey = Tile.WEE(k, j, iTmpZoomLevel);
                        if (m_tiles.ContainsKey(hashkey))
                        {
                            Tile tile = m_tiles[hashkey] as Tile;
                            if (tile != null)
                            {
                                if (!bFirstTileFound)
                                {
                                    bFirstTileFound = true;
                                    // iY starts at the top of the first tile found anywhere in the
                                    // grid, and later rows follow by accumulated heights. Rows
                                    // above that first tile keep the int.MaxValue sentinel and are
                                    // placed straight from the axis in the drawing pass.
                                    iY = (int)(axisY.XMD(tile.m_lat) - 0.5f);
                                }

                                if (firstTileOfRow == null)
                                {
                                    firstTileOfRow = tile;
                                }

                                int iTileX = (int)axisX.XMD(tile.m_lon, false);
                                if (iX == int.MinValue)
                                {
                                    iX = iTileX;
                                }
                                else if (mirrorX)
                                {
                                    iX -= iWidth;
                                }
                                else
                                {
                                    iX += iWidth;
                                }

                                // iXShift is the gap between the running edge and the tile's exact
                                // edge, and it is added to the width. Example: a running edge of
                                // 356, exact left of 357 and exact right of 613.4 give a shift of
                                // 1 and a width of (int)(613.4 - 356) + 1 = 258.
                                if (mirrorX)
                                {
                                    iXShift = iX - iTileX;
                                    iWidth = (int)(axisX.XMD(tile.m_lon - tile.NQB, false) - iX);
                                }
                                else
                                {
                                    iXShift = iTileX - iX;
                                    iWidth = (int)(axisX.XMD(tile.m_lon + tile.NQB, false) - iX);
                                }
                                iWidth += iXShift;

                                int iColumn = k - iTmpTileXMin;
                                // On a reversed X axis tiles run right to left, so the stored
                                // column X is the left edge: iX minus the width.
                                if (mirrorX)
                                {
                                    columnX[iColumn] = iX - iWidth;
                                }
                                else
                                {
                                    columnX[iColumn] = iX;
                                }
                                columnWidth[iColumn] = iWidth;
                            }
                        }
                        else
                        {
                            iX = int.MinValue;
                            bTilesMissing = true;
                        }
                    }

                    int iRow = j - iTmpTileYMin;
                    if (bFirstTileFound)
                    {
                        rowY[iRow] = iY;
                    }

                    // The row height comes from the first tile in the row. A row with no tiles
                    // takes its height from the latitudes of tile rows j and j + 1 from Tile.KFE,
                    // and iY is reset to that row's top.
                    if (firstTileOfRow != null)
                    {
                        if (mirrorY)
                        {
                            iHeight = (int)(iY - axisY.XMD(firstTileOfRow.m_lat - firstTileOfRow.OQB) - 0.5f);
                        }
                        else
                        {
                            iHeight = (int)(axisY.XMD(firstTileOfRow.m_lat - firstTileOfRow.OQB) - iY - 0.5f);
                        }
                    }
                    else
                    {
                        PointDouble2D pntTileTop = Tile.KFE(0, j, iTmpZoomLevel);
                        PointDouble2D pntTileBottom = Tile.KFE(0, j + 1, iTmpZoomLevel);
                        iY = (int)axisY.XMD(pntTileTop.Y);

                        double dLatTileThicknessTmp = pntTileTop.Y - pntTileBottom.Y;
                        if (mirrorY)
                        {
                            iHeight = (int)(iY - axisY.XMD(pntTileTop.Y - dLatTileThicknessTmp) - 0.5f);
                        }
                        else
                        {
                            iHeight = (int)(axisY.XMD(pntTileTop.Y - dLatTileThicknessTmp) - iY - 0.5f);
                        }
                    }
                    rowHeight[iRow] = iHeight;

                    // iY then moves by the height to the next row: down the screen, or up when the
                    // Y axis is reversed.
                    if (mirrorY)
                    {
                        iY -= iHeight;
                    }
                    else
                    {
                        iY += iHeight;
                    }
                }

                // Textures are sampled with linear minification and magnification and no mipmap
                // filtering.
                if (bDataArea)
                {
                    cChart.m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                    cChart.m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                    cChart.m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
                }

                // When caching is on and the current view has gaps, tiles of the last complete
                // view are painted first, each at its own position from the axes. Current tiles
                // drawn afterwards cover them, so the older imagery shows only in the gaps. Cached
                // tiles in state L or without a texture (J below 0) are skipped.
                if (m_bCacheImages && bTilesMissing && bDataArea)
                {
                    for (int j = m_iCacheTileXMin; j < m_iCacheTileXEnd; j++)
                    {
                        for (int k = m_iCacheTileYMin; k < m_iCacheTileYEnd; k++)
                        {
                            long hashkey = Tile.WEE(j, k, m_iCacheZoomLevel);
                            if (m_mapCaches_imageDirect.ContainsKey(hashkey))
                            {
                                Tile tiletmp = m_mapCaches_imageDirect[hashkey] as Tile;
                                lock (tiletmp.VQB)
                                {
                                    if (tiletmp != null && 0 <= tiletmp.J)
                                    {
                                        if (tiletmp.YQB == Tile.IK.L)
                                        {
                                            continue;
                                        }

                                        iY = (int)(axisY.XMD(tiletmp.m_lat) - 0.5f);
                                        iX = (int)axisX.XMD(tiletmp.m_lon, false);
                                        iHeight = (int)(axisY.XMD(tiletmp.m_lat - tiletmp.OQB) - iY - 0.5f);
                                        iWidth = (int)(axisX.XMD(tiletmp.m_lon + tiletmp.NQB, false) - iX);

                                        if (bDataArea)
                                        {
                                            cChart.m_rd.DrawTexture(tiletmp.J, iX, iY, iWidth, iHeight);
                                        }
                                        else
                                        {
                                            imgRect.Location = new PointF(iX, iY);
                                            imgRect.Size = new SizeF(iWidth, iHeight);

                                            DrawTileImage(imgRect, cChart, mirrorX, mirrorY, tiletmp.TY);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: each tile of the view is drawn if it has an image and is otherwise
                // listed for fetching, while loaded tiles are gathered into newCache.
                iHeight = 0;
                List<Tile> tilesToFetch = new List<Tile>();
                iY = 0;
                Hashtable newCache = new Hashtable(m_mapCaches_imageDirect.Count);
                bool bAllTilesReady = true;
                int iTexturesDrawn = 0;

                for (int j = iTmpTileYMin; j < iTmpTileYEnd; j++)
                {
                    for (int k = iTmpTileXMin; k < iTmpTileXEnd; k++)
                    {
                        Tile tiletmp = null;
                        long hashkey = Tile.WEE(k, j, iTmpZoomLevel);
                        lock (m_tiles)
                        {
                            if (m_tiles.ContainsKey(hashkey))
                            {
                                tiletmp = m_tiles[hashkey] as Tile;
                            }
                        }

                        // A missing position gets a new Tile with loader index -1 and the
                        // timestamp of the last fetch round. It is queued only if the requeue
                        // condition below holds.
                        if (tiletmp == null)
                        {
                            Tile tilepointNew = new Tile(this, -1, m_aMapTileLastLooped, k, j, iTmpZoomLevel, enLayerType);
                            tilesToFetch.Add(tilepointNew);
                            bAllTilesReady = false;
                            continue;
                        }

                        // Loaded tiles go into the candidate cache. A tile not yet loaded is
                        // listed for fetching but is still drawn if TY holds an older image, which
                        // keeps the previous picture visible during a refetch.
                        if (IsTileLoaded(tiletmp, k, j, iTmpZoomLevel, enLayerType))
                        {
                            if (tiletmp.YQB == Tile.IK.H)
                            {
                                newCache.Add(hashkey, tiletmp);
                            }
                        }
                        else
                        {
                            bAllTilesReady = false;
                            tilesToFetch.Add(tiletmp);
                            if (tiletmp.TY == null)
                            {
                                continue;
                            }
                        }

                        // The position comes from the shared column and row arrays when they are
                        // set, and otherwise straight from the axes for this tile.
                        int iColumn = k - iTmpTileXMin;
                        if (columnX[iColumn] != int.MaxValue)
                        {
                            iX = columnX[iColumn];
                            iWidth = columnWidth[iColumn];
                        }
                        else
                        {
                            iX = (int)axisX.XMD(tiletmp.m_lon, false);

                            if (mirrorX)
                            {
                                iWidth = (int)(axisX.XMD(tiletmp.m_lon + tiletmp.NQB, false) - iX);
                            }
                            else
                            {
                                iWidth = (int)(iX - axisX.XMD(tiletmp.m_lon + tiletmp.NQB, false));
                            }
                        }

                        int iRow = j - iTmpTileYMin;
                        if (rowY[iRow] != int.MaxValue)
                        {
                            iY = rowY[iRow];
                            iHeight = rowHeight[iRow];
                        }
                        else
                        {
                            iY = (int)axisY.XMD(tiletmp.m_lat);

                            if (mirrorY)
                            {
                                iHeight = (int)(axisY.XMD(tiletmp.m_lat + tiletmp.OQB) - iY);
                            }
                            else
                            {
                                iHeight = (int)(iY - axisY.XMD(tiletmp.m_lat + tiletmp.OQB));
                            }
                        }

                        // With a reversed Y axis, iY is moved up by the height so the rectangle is
                        // given by its top edge.
                        if (mirrorY)
                        {
                            iY -= iHeight;
                        }

                        lock (tiletmp.VQB)
                        {
                            if (bDataArea)
                            {
                                // Under the tile's VQB and UQB locks, a texture is created from TY
                                // when the TQB flag is set or no texture exists (J is -1).
                                // AJC(false) is called on the tile first, and TQB is cleared
                                // afterwards.
                                lock (tiletmp.UQB)
                                {
                                    if (tiletmp.TQB || tiletmp.J == -1)
                                    {
                                        if (tiletmp.TY != null)
                                        {
                                            tiletmp.AJC(false);
                                            tiletmp.J = cChart.m_rd.CreateTexture(tiletmp.TY, 255, true);
                                            tiletmp.TQB = false;
                                        }
                                    }

                                    // Only tiles that have a texture are drawn and counted;
                                    // iTexturesDrawn decides the requeue below.
                                    if (0 <= tiletmp.J)
                                    {
                                        iTexturesDrawn++;
                                        imgRect.Location = new PointF(iX, iY);
                                        imgRect.Size = new SizeF(iWidth, iHeight);
                                        cChart.m_rd.DrawTexture(tiletmp.J, iX, iY, iWidth, iHeight, mirrorX, mirrorY);
                                    }
                                }
                            }
                            else
                            {
                                imgRect.Location = new PointF(iX, iY);
                                imgRect.Size = new SizeF(iWidth, iHeight);

                                Image imgTmp = null;

                                try
                                {
                                    // The image is cloned because DrawTileImage flips it in place
                                    // and may dispose it; the clone is disposed here, and any
                                    // drawing error is ignored.
                                    imgTmp = (Bitmap)tiletmp.TY.Clone();
                                    DrawTileImage(imgRect, cChart, mirrorX, mirrorY, imgTmp);
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (imgTmp != null)
                                    {
                                        imgTmp.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }

                // The cache is replaced only when every tile of the view was loaded, so a view
                // with gaps keeps the previous complete view for filling.
                if (bAllTilesReady && tilesToFetch.Count == 0)
                {
                    m_mapCaches_imageDirect.Clear();
                    m_mapCaches_imageDirect = newCache;
                    m_iCacheZoomLevel = iTmpZoomLevel;
                    m_iCacheTileXMin = iTmpTileXMin;
                    m_iCacheTileYMin = iTmpTileYMin;
                    m_iCacheTileXEnd = iTmpTileXEnd;
                    m_iCacheTileYEnd = iTmpTileYEnd;
                }

                // Requeue when some tiles drew but others are missing, or when nothing drew yet,
                // unless fetching is stopped.
                if (m_enMapDrawState != MapDrawState.Stopped && ((!bAllTilesReady && 0 < iTexturesDrawn) || (0 < tilesToFetch.Count && iTexturesDrawn == 0)))
                {
                    // Each loader gets BB(false) before queuing and DB afterwards, as in
                    // UpdateTiles.
                    foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                    {
                        loaderThread.BB(false);
                    }

                    DateTime currentTime = DateTime.Now;
                    // The round robin continues from m_iTileLoaderIndex instead of 0, so repeated
                    // requeues spread over the loaders.
                    int iLoaderIndex = m_iTileLoaderIndex;

                    foreach (Tile tileTmp in tilesToFetch)
                    {
                        // Tiles in state F stay F, L becomes F, and any other state becomes A.
                        // Each tile then gets its loader index and this round's timestamp.
                        if (tileTmp.YQB != Tile.IK.F && tileTmp.YQB != Tile.IK.L)
                        {
                            tileTmp.YQB = Tile.IK.A;
                        }
                        if (tileTmp.YQB == Tile.IK.L)
                        {
                            tileTmp.YQB = Tile.IK.F;
                        }
                        tileTmp.XQB = iLoaderIndex;
                        tileTmp.WQB = currentTime;
                        m_aMapTileLoaderThreads[iLoaderIndex].V(tileTmp);
                        iLoaderIndex = (iLoaderIndex + 1) % m_iMapTileLoaderThreadsCount;
                    }
                    m_iTileLoaderIndex = iLoaderIndex;

                    m_aMapTileLastLooped = currentTime;
                    m_iTileCount = tilesToFetch.Count;

                    foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                    {
                        loaderThread.DB();
                    }
                }

                // A SkipRender set while the pass ran is consumed here, as at the start.
                lock (m_oLock)
                {
                    if (m_enMapDrawState == MapDrawState.SkipRender)
                    {
                        m_enMapDrawState = MapDrawState.Idle;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draw image, flipping image if needed.
        /// </summary>
        /// <param name="imgRect"></param>
        /// <param name="cChart"></param>
        /// <param name="mirrorX"></param>
        /// <param name="mirrorY"></param>
        /// <param name="timg"></param>
        private void DrawTileImage(RectangleF imgRect, LightningChartUltimate cChart, bool mirrorX, bool mirrorY, Image timg)
        {
            // The image is flipped in place: FlipX for a reversed X axis, Rotate180FlipX (a
            // vertical flip) for a reversed Y axis, and a 180-degree rotation when both are
            // reversed.
            if (cChart != null && cChart.GN != null && timg != null)
            {
                if (mirrorX && !mirrorY)
                {
                    timg.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                else if (!mirrorX && mirrorY)
                {
                    timg.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
                else if (mirrorY && mirrorX)
                {
                    timg.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }

                // Below full alpha, the flipped image is replaced by a bitmap from
                // ChartTools.AdjustBitmapAlpha and the passed image is disposed, so the caller
                // must not use that image afterwards.
                if (m_byAlphaLevel != 255)
                {
                    Bitmap bmpAlpha = ChartTools.AdjustBitmapAlpha(timg as Bitmap, m_byAlphaLevel);
                    timg.Dispose();
                    timg = bmpAlpha;
                }

                // Output goes through GN.F.CC when FN.A is A.ZK.J and QE is set, and otherwise
                // through GN.C.DrawImage.
                if (cChart.FN.A == A.ZK.J)
                {
                    if (cChart.QE && cChart.GN.F != null)
                    {
                        cChart.GN.F.CC(timg, imgRect);
                    }
                }
                else if (cChart.GN.C != null)
                {
                    cChart.GN.C.DrawImage(timg, imgRect);
                }
            }
        }

        /// <summary>
        /// Refresh tiles.
        /// </summary>
        public void Refresh()
        {
            // Marks every stored tile for refetching and then notifies the map.
            RefreshTiles(true);
        }

        /// <summary>
        /// Refresh tiles.
        /// </summary>
        /// <param name="bUpdateChart">Update the chart when true, only restart the loader threads otherwise.</param>
        internal void RefreshTiles(bool bUpdateChart)
        {
            // With bUpdateChart false, as CacheImages uses it, only the loaders are restarted and
            // the map is not notified here.
            DeleteFetchedTiles();

            if (bUpdateChart)
            {
                WEC(this, this, 0, "");
                return;
            }
            RestartLoaderThreads();
        }

        /// <summary>
        /// Mark fetched tiles to be fetched again.
        /// </summary>
        internal void DeleteFetchedTiles()
        {
            // Tiles stay in the table, so TEC can still draw their images. State F makes TEC, and
            // UpdateTiles' scan after a move, list them for fetching again.
            lock (m_tiles)
            {
                foreach (DictionaryEntry de in m_tiles)
                {
                    Tile tileTmp = de.Value as Tile;
                    if (tileTmp != null)
                    {
                        tileTmp.YQB = Tile.IK.F;
                    }
                }
            }
        }

        /// <summary>
        /// Handle a failed tile fetch and notify the host app.
        /// </summary>
        /// <param name="pHttpStatus"></param>
        internal void HandleTileFetchError(HttpStatusCode pHttpStatus)
        {
            // A 403 for a layer type other than Street or Satellite stops the layer. The Stopped
            // state makes FGE ignore new views and TEC skip requeuing, and AB is called on every
            // loader. The next WEC call sets the state back to Idle and calls
            // RestartLoaderThreads.
            if (pHttpStatus == HttpStatusCode.Forbidden && m_layerType != LayerType.Satellite && m_layerType != LayerType.Street)
            {
                m_enMapDrawState = MapDrawState.Stopped;

                for (int i = 0, lTmp = m_aMapTileLoaderThreads.Length; i < lTmp; i++)
                {
                    if (m_aMapTileLoaderThreads[i] != null)
                    {
                        m_aMapTileLoaderThreads[i].AB();
                    }
                }
            }

            // TileFetchFailed is raised for every status, whether or not the layer was stopped, on
            // the thread that called this method.
            if (TileFetchFailed != null)
            {
                TileFetchFailedEventArgs mfe = new TileFetchFailedEventArgs();
                mfe.httpStatusCode = pHttpStatus;
                TileFetchFailed(this, mfe);
            }
        }

        /// <summary>
        /// Remove tile.
        /// </summary>
        /// <param name="tile"></param>
        internal void RemoveTile(Tile tile)
        {
            // The key comes from the tile's XEE, the same key XFE uses; the table is not locked
            // here.
            m_tiles.Remove(tile.XEE());
        }

        /// <summary>
        /// Attach the loader threads to this layer.
        /// </summary>
        /// <returns></returns>
        private bool UpdateLoaderThreadOwners()
        {
            // Returns true if U(this) returned true for any loader. Every loader is called, since
            // |= does not short-circuit.
            bool retVal = false;

            if (m_aMapTileLoaderThreads != null)
            {
                foreach (A.QK loaderThread in m_aMapTileLoaderThreads)
                {
                    retVal |= loaderThread.U(this);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Add render stopper handle.
        /// </summary>
        /// <param name="iHandle"></param>
        internal void AddRenderStopperHandle(int iHandle)
        {
            // Handles collected here go to ExtensionsClass.BC through CancelRenderStoppers, after
            // pruning and when loading finishes, and through Dispose; negative values are dropped
            // there without a call.
            m_listStopperHandles.Add(iHandle);
        }

        /// <summary>
        /// Are HERE credentials given.
        /// </summary>
        /// <returns></returns>
        internal bool HasHereCredentials()
        {
            return !string.IsNullOrEmpty(m_strHEREAppCode) && !string.IsNullOrEmpty(m_strHEREAppID);
        }

        /// <summary>
        /// On deserialization of TileLayer.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized()]
        public void OnDeserialized(StreamingContext context)
        {
            // Field initializers do not run for a deserialized object. YEC(this) first rebuilds
            // the NonSerialized tables, loaders and timers through InitializeTileLayer, and the
            // other NonSerialized fields get their initial values below.
            YEC(this);

            m_imgLoading = ChartTools.ImageFromResource(A.HM.C(68804), Assembly.GetExecutingAssembly());
            m_iTimeLimitToStopTileRenderLoop = 2000;
            // The owning map is not restored here; it is set when YEC next receives a Map owner.
            m_map = null;
            m_enMapDrawState = MapDrawState.Idle;
            m_iUpdateCount = 1;
            m_iOldX = -1000;
            m_iOldY = -1000;
            m_iOldZoomLevel = -1;
            m_iMaxDrawTimeRange = 1000;
            m_dMaxLatitude = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));

            m_nodeCenterCache = null;
        }

        #endregion

        #region Chart node

        /// <summary>
        /// Notify the owner map of a change.
        /// </summary>
        internal override void WEC(object sender, object source, uint uiCode, string strText)
        {
            // The arguments are packed into an object so the call can be marshalled to the map's
            // thread through a parameterless MethodInvoker.
            InvokeArguments args = new InvokeArguments();
            args.Owner = this;
            args.Sender = sender;
            args.Source = source;
            args.Code = uiCode;
            args.Text = strText;

            // A call made while another WEC is in progress, on this thread or another, returns at
            // once without notifying the map.
            lock (m_oIsInCPC)
            {
                if (m_bIsInCPC)
                {
                    return;
                }
                m_bIsInCPC = true;
            }

            // Each notification restarts the loaders, lifts a Stopped state left by
            // HandleTileFetchError and restores the full active loader count.
            RestartLoaderThreads();

            if (m_enMapDrawState == MapDrawState.Stopped)
            {
                m_enMapDrawState = MapDrawState.Idle;
            }

            m_iMapTileLoaderThreadsCount = m_iMaxLoaderThreadsCount;
            // The map is notified only when M is set and ExtensionsClass.SB(chart, false) returns
            // true. Under the chart's TE lock, an SE value of GC.H cancels the notification and
            // clears the guard.
            if (m_map != null && m_map.M != null && ExtensionsClass.SB(m_map.IT.O, false))
            {
                lock (m_map.IT.O.TE)
                {
                    if (m_map.IT.O.SE == LightningChartUltimate.GC.H)
                    {
                        lock (m_oIsInCPC)
                        {
                            m_bIsInCPC = false;
                            return;
                        }
                    }
                }

                // Off the map's thread, Control.Invoke waits until the map has handled the change.
                // The guard stays set meanwhile, so WEC calls triggered during it return early.
                if (m_map.O.InvokeRequired)
                {
                    m_map.O.Invoke(new MethodInvoker(args.Invoke));
                }
                else
                {
                    m_map.WEC(args.Sender, args.Source, args.Code, args.Text);
                }
            }

            lock (m_oIsInCPC)
            {
                m_bIsInCPC = false;
            }
        }

        /// <summary>
        /// Set owner and update child nodes.
        /// </summary>
        /// <param name="owner"></param>
        internal override bool YEC(A.JE owner)
        {
            // Returns true when anything changed: a map was assigned, the tables were created, or
            // any child reported a change.
            bool retVal = base.YEC(owner);

            // Only an owner other than this layer sets m_map, and only while it is still null; an
            // owner that is not a Map leaves it null.
            if (!ReferenceEquals(owner, this) && m_map == null)
            {
                retVal = true;
                m_map = owner as Map;
            }

            // Creating the tables here lets a deserialized layer, or one without an owner, recover
            // before use. InitializeTileLayer calls YEC(this) again only after m_tiles is set.
            if (m_tiles == null)
            {
                retVal = true;
                InitializeTileLayer();
            }

            if (m_bingOptions != null)
            {
                retVal |= m_bingOptions.YEC(this);
            }
            retVal |= UpdateLoaderThreadOwners();
            // Stored tiles of both tables are also given this layer as owner, each table under the
            // m_tiles lock.
            lock (m_tiles)
            {
                foreach (DictionaryEntry de in m_tiles)
                {
                    A.JE elem = de.Value as A.JE;
                    if (elem != null)
                    {
                        retVal |= elem.YEC(this);
                    }
                }
            }
            lock (m_tiles)
            {
                foreach (DictionaryEntry de in m_mapCaches_imageDirect)
                {
                    A.JE elem = de.Value as A.JE;
                    if (elem != null)
                    {
                        retVal |= elem.YEC(this);
                    }
                }
            }

            return retVal;
        }

        #endregion

        /// <summary>
        /// To string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Raised when fetching a tile fails.
        /// </summary>
        public event TileFetchFailedEventHandler TileFetchFailed;

        #region Public TileLayer properties.

        /// <summary>
        /// Tile layer alpha level. Valid range is 0..255.
        /// </summary>
        [DefaultValue(typeof(byte), "255")]
        [Description("Tile layer alpha level. Valid range is 0..255.")]
        public byte AlphaLevel
        {
            get
            {
                return m_byAlphaLevel;
            }
            set
            {
                // DrawTileImage applies the alpha on the image path when it is below 255; the map
                // is notified of the change.
                m_byAlphaLevel = value;
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Is layer drawn above or below map. Default is above (true).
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
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Layer type.
        /// </summary>
        [DefaultValue(typeof(TileLayer.LayerType), "Street")]
        [Description("Layer type.")]
        public LayerType Type
        {
            get
            {
                return m_layerType;
            }
            set
            {
                // Assigning the current value does nothing. Since GoogleMap equals Street,
                // switching between those two names never resets the tiles.
                if (value != m_layerType)
                {
                    m_layerType = value;
                    ResetTiles();
                }
            }
        }

        /// <summary>
        /// AppID from Here.
        /// </summary>
        [Description("AppID from Here.")]
        public string HEREAppID
        {
            get
            {
                return m_strHEREAppID;
            }
            set
            {
                // Tiles are reset on every assignment, even to the same value.
                m_strHEREAppID = value;
                ResetTiles();
            }
        }

        /// <summary>
        /// AppCode from Here.
        /// </summary>
        [Description("AppCode from Here.")]
        public string HEREAppCode
        {
            get
            {
                return m_strHEREAppCode;
            }
            set
            {
                // As with the ID, every assignment resets the tiles.
                m_strHEREAppCode = value;
                ResetTiles();
            }
        }

        /// <summary>
        /// Use production server of map provider.
        /// </summary>
        [DefaultValue(true)]
        [Description("Use production server of map provider.")]
        public bool HEREUseProduction
        {
            get
            {
                return m_bHEREUseProduction;
            }
            set
            {
                m_bHEREUseProduction = value;
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Visible.")]
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; WEC(this, this, 0, ""); }
        }

        /// <summary>
        /// Cache images to a file folder. Speeds up the tile fetching when using same zoom levels and regions.
        /// </summary>
        [DefaultValue(true)]
        [Description("Cache images to a file folder. Speeds up the tile fetching when using same zoom levels and regions.")]
        public bool CacheImages
        {
            get
            {
                return m_bCacheImages;
            }
            set
            {
                // Turning caching off for a layer type other than Street or Satellite marks
                // fetched tiles for refetching and restarts the loaders; the map is notified in
                // every case.
                bool bOld = m_bCacheImages;
                m_bCacheImages = value;

                if (m_bCacheImages == false && bOld != m_bCacheImages && m_layerType != LayerType.Satellite && m_layerType != LayerType.Street)
                {
                    RefreshTiles(false);
                }
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Cache fetch count. Use to enhance your cache usage.
        /// </summary>
        [DefaultValue(true)]
        [Description("Cache fetch count. Use to enhance your cache usage.")]
        public int CacheFetchCount
        {
            get { return CacheFetchCountPrivate; }
        }

        /// <summary>
        /// Server call count.
        /// </summary>
        [Description("Server call count.")]
        public int ServerCallCount
        {
            get { return ServerCallCountPrivate; }
        }
        #endregion Public TileLayer properties.

        /// <summary>
        /// Stop.
        /// </summary>
        private void StopRefreshTimerCore()
        {
            m_aTimerQuadTreeNodeFetch.Stop();
        }

        /// <summary>
        /// Start.
        /// </summary>
        private void StartRefreshTimerCore()
        {
            m_aTimerQuadTreeNodeFetch.Start();
        }

        /// <summary>
        /// Arguments for notifying the owner map on its own thread.
        /// </summary>
        private sealed class InvokeArguments
        {
            public TileLayer Owner;
            public object Sender;
            public object Source;
            public uint Code;
            public string Text;

            /// <summary>
            /// Reads Owner.m_map when it runs, not when the arguments were built.
            /// </summary>
            internal void Invoke()
            {
                Owner.m_map.WEC(Sender, Source, Code, Text);
            }
        }

        /// <summary>
        /// Tile layer type.
        /// </summary>
        public enum LayerType : int
        {
            /// <summary>
            /// Street is 0, so every comparison with Street also matches GoogleMap.
            /// </summary>
            Street = 0,
            Satellite = 1,
            /// <summary>OpenStreetMap tiles (the tile cache writer and the disk cache take them).</summary>
            OpenStreetMap = 2,
            /// <summary>The street map, under the name the node-centre cache uses.</summary>
            GoogleMap = Street,
        }

        /// <summary>
        /// Map provider type.
        /// </summary>
        internal enum MapProviderType : int
        {
            Default = 0,
            Alternative = 1,
        }

        /// <summary>
        /// Tile drawing state.
        /// </summary>
        internal enum MapDrawState : int
        {
            /// <summary>
            /// UpdateTiles starts only from a state other than Updating and holds Updating while it
            /// runs. FGE turns Updating into RedrawPending when a new view arrives, and the
            /// debounce timer and XFE return RedrawPending to Idle and replay the pending region.
            /// Stopped comes from HandleTileFetchError and is lifted by WEC or FGE. TEC consumes
            /// SkipRender.
            /// </summary>
            Idle = 0,
            RedrawPending = 1,
            Updating = 2,
            Stopped = 3,
            SkipRender = 4,
        }

        /// <summary>
        /// Tile fetch failed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void TileFetchFailedEventHandler(object sender, TileFetchFailedEventArgs e);
    }
}
