/*
 * Queues map tiles for one TileLayer and fills them on a background reader thread, either from a
 * TileDiskCache or by asking each tile to download itself. Callers add tiles with AddTile, then
 * call StartRequesting to wake the reader. The reader copies the queue under m_requestTileLock and
 * works through the copy, throttling layers other than street and satellite. Each finished tile,
 * whether from the cache or a download, passes through tile_TileReady, which removes it from the
 * queue, saves downloads and hands it to the owning layer. EndRequesting or Dispose clears
 * m_bRunning and wakes the reader so it exits.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    internal class TileProvider : IDisposable
    {
        [NonSerialized]
        internal TileLayer m_owner;

        //List of tiles to be requested.
        private System.Collections.Generic.List<Tile> m_listRequestedTiles = new System.Collections.Generic.List<Tile>(100);
        /// <summary>
        /// Guards m_listRequestedTiles, which callers change while the reader thread copies it and
        /// tile_TileReady removes from it.
        /// </summary>
        private object m_requestTileLock = new object();
        /// <summary>
        /// Manual-reset event. StartRequesting, EndRequesting and Dispose set it to wake the
        /// reader, and the reader resets it after waking.
        /// </summary>
        private ManualResetEvent m_eventWaitForRequestStart;
		private Thread m_threadReader;
		/// <summary>
		/// Cleared to stop the reader loop. tile_TileReady also checks it, so callbacks arriving
		/// after shutdown only release textures.
		/// </summary>
		[NonSerialized]
        internal bool m_bRunning;
        
		/// <summary>
		/// Base timeout passed to Tile.Request; each later tile in a batch gets 100 more.
		/// </summary>
		private int m_iTimeOut = 500;

        /// <summary>
        /// Tiles still outstanding, reported by GetTileCount. It is set from the queue size when a
        /// batch starts and decremented for each tile that tile_TileReady finds in the queue.
        /// </summary>
        private int m_iRequestCount;

		/// <summary>
        /// Connection to the internet via proxy
        /// </summary>
        [NonSerialized]
        internal WebProxy m_webProxy;
        [NonSerialized]
        private TileDiskCache m_tileDiskCache;

        private TileProvider() : base()
        {
        }

		/// <summary>
		/// Order matters. SetOwner runs while m_tileDiskCache is still null, so it only registers
		/// the layer with the map. m_bRunning is set and the cache created before the thread
		/// starts, so the thread's loop runs and finds a cache. The cache folder comes from the map
		/// when there is one, otherwise the temp folder.
		/// </summary>
		public TileProvider(TileLayer owner, int index) : this( )
        {
            SetOwner(owner);
            m_bRunning = true;
            if (m_owner != null && m_owner.m_map != null)
            {
                m_tileDiskCache = new TileDiskCache(this, m_owner.m_map.m_strTileDiskCacheFolder);
            }
            else
            {
                m_tileDiskCache = new TileDiskCache(this, System.IO.Path.GetTempPath());
            }
            CreateReaderThread(index);
		}


        #region IDisposable Members

        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources used.
            GC.SuppressFinalize(this);

            // Call the internal, protected Dispose (bool) method 
            // This method can be called explicitly by the application or implicitly 
            // during the finalize phase. Indicate that object should not 
            // be disposed during the finalize phase since it has already 
            // been taken care of
            Dispose(true);
        }

        /// <summary>
        /// This Dispose(bool) method takes care of all unmanaged objects
        /// </summary>
        /// <param name="disposing">false implies called from finalize</param>
        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first disposal, whether from code or the finalizer, return here.
            if (m_bIsDisposed)
            {
                return;
            }

            //End thread.
            m_bRunning = false;
            // Wakes the reader blocked in WaitOne so it sees m_bRunning false and exits.
            m_eventWaitForRequestStart.Set();
            // The reader must finish its current batch before its state is released below.
            if (m_threadReader != null && m_threadReader != Thread.CurrentThread)
            {
                // Skipped when Dispose runs on the reader thread itself, since a thread cannot
                // wait for its own end.
                m_threadReader.Join();
            }


            // If disposing, the method has been called directly or indirectly by
            // user's code. Managed and unmanaged resources can be disposed.
            // If disposing equals false, the method has been called by the runtime from
            // inside the finalize and only unmanaged resources can be disposed.
            if (disposing)
            {
                //Handle managed resources

                //Remove pending tiles.
                if (m_listRequestedTiles != null)
                {
                    // Pending tiles are unhooked before being disposed, so a late download does
                    // not call back into this provider.
                    foreach (Tile tile in m_listRequestedTiles)
                    {
                        tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);
                        tile.DisposeInternal(true);
                    }
                    m_listRequestedTiles.Clear();
                }

                if (m_tileDiskCache != null)
                {
                    m_tileDiskCache.Dispose();
                }
            }

            m_eventWaitForRequestStart.Dispose();
            m_eventWaitForRequestStart = null;

            m_listRequestedTiles = null;
            m_owner = null;
            m_threadReader = null;
            m_tileDiskCache = null;
            m_webProxy = null;

            m_bIsDisposed = true;
        }


        /// <summary> 
        /// Destructor 
        /// </summary>
        ~TileProvider()
        {
            Dispose(false);
        }
        #endregion //IDisposable 

		private void CreateReaderThread(int index)
        {
            // Starts unsignaled, so the new thread blocks until the first StartRequesting.
            m_eventWaitForRequestStart = new ManualResetEvent(false);
            m_threadReader = new Thread(RequestTilesMainThread);
            m_threadReader.Name = "RequestTilesMainThread_" + index;
            m_threadReader.Start();
		}

        
        /// <summary>
        /// Reports if the object has been disposed
        /// </summary>
        [NonSerialized]
        private bool m_bIsDisposed = false;     

        
        /// <summary>
        /// Registers the owning layer in the map's m_listTileProviderTileLayers even when the owner
        /// is unchanged, so a layer removed by EndRequesting is added back, and it is never added
        /// twice. Returns true if the owner changed or the disk cache accepted this provider as a
        /// new owner.
        /// </summary>
        internal bool SetOwner(TileLayer owner)
        {
            bool bChanged = false;
            if (m_owner != owner)
            {
                this.m_owner = owner;
                bChanged = true;
            }

            //Add it to map object provider list
            if (m_owner != null)
            {
                if (m_owner.m_map != null)
                {
                    if (m_owner.m_map.m_listTileProviderTileLayers != null && !m_owner.m_map.m_listTileProviderTileLayers.Contains(m_owner))
                    {
                        m_owner.m_map.m_listTileProviderTileLayers.Add(m_owner);
                    }
                }
            }

            if (m_tileDiskCache != null)
            {
                bChanged = m_tileDiskCache.SetOwner(this) || bChanged;
            }
            return bChanged;
        }

        /// <summary>
        /// Queues a tile unless one with the same X, Y, zoom level and layer type is already
        /// queued. A tile arriving while the queue is empty sets the cache's layer type, so the
        /// first tile of a batch decides which layer the cache reads and writes. This does not wake
        /// the reader; StartRequesting does.
        /// </summary>
        public void AddTile(Tile tile)
		{
            lock (m_requestTileLock)
            {
                if (m_listRequestedTiles.Count <= 0)
                {
                    if (m_tileDiskCache != null)
                    {
                        m_tileDiskCache.m_layerType = tile.m_layerType;
                    }
                }

                if (!TileInList(tile))
                {
                    m_listRequestedTiles.Add(tile);
                }
            }
		}

        /// <summary>
        /// Unhooks and disposes every queued tile, unlike ClearRequestTileList, which only empties
        /// the queue.
        /// </summary>
        public void RemoveAllTiles()
        {
            lock (m_requestTileLock)
            {
                foreach (Tile tile in m_listRequestedTiles)
                {
                    tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);
                    tile.DisposeInternal(true);
                }
                m_listRequestedTiles.Clear();
            }
        }

        /// <summary>
        /// Empties the queue without disposing or unhooking tiles. With refresh true, each dropped
        /// tile is first marked RequireRefresh. That makes TileFromCache skip the disk cache for
        /// street and satellite tiles when they are requested again.
        /// </summary>
        internal void ClearRequestTileList(bool refresh)
        {
            lock (m_requestTileLock)
            {
                if (refresh)
                {
                    foreach (Tile tile in m_listRequestedTiles)
                    {
                        tile.m_fetchStatus = Tile.FetchStatus.RequireRefresh;
                    }
                }
                m_listRequestedTiles.Clear();
            }
        }

        /// <summary>
        /// Drops one tile from the queue and detaches the callback without disposing the tile, so a
        /// download already running for it no longer reaches this provider.
        /// </summary>
        public void RemoveTile(Tile tile)
        {
            lock (m_requestTileLock)
            {
                tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);
                m_listRequestedTiles.Remove(tile);
            }
        }

        /// <summary>
        /// Records the queue size for GetTileCount and wakes the reader for one pass over the
        /// queue.
        /// </summary>
        public void StartRequesting()
		{
            m_iRequestCount = m_listRequestedTiles.Count;
            m_eventWaitForRequestStart.Set();
        }

        /// <summary>
        /// Unregisters the owning layer from the map and stops the reader once it wakes. Unlike
        /// Dispose, it neither waits for the thread nor releases queued tiles.
        /// </summary>
        public void EndRequesting()
        {
            if (m_owner != null)
            {
                if (m_owner.m_map != null)
                {
                    if (m_owner.m_map.m_listTileProviderTileLayers != null)
                    {
                        m_owner.m_map.m_listTileProviderTileLayers.Remove(m_owner);
                    }
                }
            }
            m_bRunning = false;
            m_eventWaitForRequestStart.Set();
        }

        /// <summary>
        /// Linear scan comparing coordinates, zoom and layer type rather than object identity, so
        /// two Tile objects for the same tile count as duplicates.
        /// </summary>
        private bool TileInList(Tile tile)
        {
		    foreach(Tile listTile in m_listRequestedTiles)
            {
			    if( tile.m_iTileX == listTile.m_iTileX    &&  
                    tile.m_iTileY == listTile.m_iTileY    &&  
                    tile.m_iZoomLevel == listTile.m_iZoomLevel &&   
                    tile.m_layerType == listTile.m_layerType)
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Reader thread body. Each wake-up processes one snapshot of the queue. Tiles queued
        /// during a pass are picked up on the next wake-up.
        /// </summary>
        private void RequestTilesMainThread()
		{
            WebProxy webProxy = null;

            // Request
            if (m_webProxy == null)
            {
                m_webProxy = new WebProxy();
            }
            // A proxy is passed to Tile.Request only when one with an address has been configured;
            // otherwise null is passed.
            if (m_webProxy.Address != null)
            {
                webProxy = m_webProxy;
            }

            DateTime dtLastRequestTime = DateTime.Now;
            while (m_bRunning)
            {
                //Wait until something is in the list
                m_eventWaitForRequestStart.WaitOne();

                if (!m_bRunning)
                {
                    return;
                }

                // The event is manual-reset, so without this Reset, WaitOne would return at once
                // and the loop would spin.
                m_eventWaitForRequestStart.Reset();

                if (m_listRequestedTiles.Count != 0)
                {
                    List<Tile> listTiles;
                    // The queue is copied under the lock so callers and tile_TileReady can change
                    // it while this thread works through the copy. A tile removed after the copy
                    // is still visited.
                    lock (m_requestTileLock)
                    {
                        listTiles = new List<Tile>(m_listRequestedTiles.Count);
                        listTiles.AddRange(m_listRequestedTiles);
                    }

                    this.m_iRequestCount = listTiles.Count;

                    TileLayer.LayerType layerType = this.m_owner.m_layerType;

                    bool bRequestWatherBugServer = layerType != TileLayer.LayerType.Satellite && layerType != TileLayer.LayerType.Street;

                    // For layers other than street and satellite, a batch starting less than a
                    // second after the previous one ended waits a full second, not the remainder.
                    // For example, 300 ms after the last batch gives a 1300 ms gap.
                    if (bRequestWatherBugServer)
                    {
                        //Avoid weather server requests in less than 1 second interval
                        TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - dtLastRequestTime.Ticks);
                        if (ts.TotalMilliseconds < 1000)
                        {
                            Thread.Sleep(1000);
                        }
                    }

                    int iWBServerFetchCount = 0;

                    for (int iListIndex = 0; iListIndex < listTiles.Count; iListIndex++)
                    {
                        // Ends the pass if the layer's type changed; the remaining tiles are left
                        // in the queue.
                        if (m_owner.m_layerType != layerType)
                        {
                            break;
                        }

                        if (!m_bRunning)
                        {//Break because user is disposing control
                            break;
                        }
                        
                        Tile tile = listTiles[iListIndex];

                        // Detaching first means the handler is attached at most once, even if the
                        // tile was requested in an earlier pass.
                        tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);


                        // m_dateTimeFenteToRefreshStart is the reference time TileFromCache
                        // measures the file's age against.
                        if (TileFromCache(m_owner.m_dateTimeFenteToRefreshStart, tile))
                        {
                            tile.m_fetchStatus = Tile.FetchStatus.Fetched;
                            m_owner.m_iCacheFetchCount++;

                            // The dependency property must be set on the chart's dispatcher
                            // thread, so the update is posted. The delegate reads the counter when
                            // it runs, which may already include later hits.
                            m_owner.m_chart.Dispatcher.BeginInvoke(new MethodInvoker(delegate()
                            {
                                m_owner.SetCurrentValue(TileLayer.CacheFetchCountProperty, m_owner.m_iCacheFetchCount);
                            }));

                            TileDataReadyEventArgs eventArgs = new TileDataReadyEventArgs();
                            // AddToCache false keeps a bitmap just read from disk from being
                            // written back. tile_TileReady is called directly on this thread
                            // instead of through the event.
                            eventArgs.AddToCache = false;
                            eventArgs.Tile = tile;
                            this.tile_TileReady(this, eventArgs);
                        }
                        else
                        {
                            tile.TileReady += new Tile.TileDataReadyHandler(tile_TileReady);
                            
                            // Later tiles get longer timeouts: with m_iTimeOut 500, the tile at
                            // index 3 gets 500 + 3 * 100 = 800.
                            tile.Request(webProxy, (m_iTimeOut + iListIndex*100)); 

                            if (bRequestWatherBugServer) //fenteto
                            {
                                iWBServerFetchCount++;
                                m_owner.m_fenteToConfig.m_iWBServerFetchCount++;
                                m_owner.m_fenteToConfig.m_iTotalRequestCount++;

                                m_owner.m_chart.Dispatcher.BeginInvoke(new MethodInvoker(delegate()
                                {
                                    m_owner.SetCurrentValue(FenteToOptions.FenteToServerCallCountProperty, m_owner.m_fenteToConfig.m_iWBServerFetchCount);
                                    m_owner.SetCurrentValue(FenteToOptions.TotalRequestCountProperty, m_owner.m_fenteToConfig.m_iTotalRequestCount);
                                }));

                                // Pauses two seconds after every m_iRequestCountPerSecond
                                // downloads within the pass; with a limit of 5 that is after the
                                // 5th, 10th and so on. Cache hits do not count.
                                if (m_owner.m_fenteToConfig.m_iRequestCountPerSecond <= iWBServerFetchCount)
                                {
                                    Thread.Sleep(2000);
                                    iWBServerFetchCount = 0;
                                }
                            }
                            else //openstreetmap
                            {
                                m_owner.m_iMQServerFetchCount++;
                                m_owner.m_chart.Dispatcher.BeginInvoke(new MethodInvoker(delegate()
                                {
                                    m_owner.SetCurrentValue(TileLayer.MapQuestServerCallCountProperty, m_owner.m_iMQServerFetchCount);
                                }));
                            }
                        }
                    }
                    // Marks the end of the pass for the one-second spacing check above.
                    dtLastRequestTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Returns true only if the bitmap was loaded from disk. Street and satellite tiles use the
        /// cache unless marked RequireRefresh. Weather tiles in real-time mode use it only while
        /// the file's age is within m_iRefreshInterval * 1000 * m_fAutoUpdateThreshold ms; for
        /// example, 60 and 0.5 give 30000 ms. Weather tiles outside real-time mode always use it.
        /// m_fenteToConfig must be set even for street layers.
        /// </summary>
        internal bool TileFromCache(DateTime dtFetchTime, Tile tile)
        {
            if (m_owner != null)
            {
                if (m_owner.m_fenteToConfig != null)
                {
                    if (m_tileDiskCache != null)
                    {
                        DateTime dtRefreshTime = m_tileDiskCache.GetTileLastWriteTimeUTC(tile);
                        if (dtRefreshTime.Ticks <= 0)
                        {
                            return false;
                        }
                        // Age is dtFetchTime, converted to UTC, minus the file's last write time.
                        // For a missing file's 1601 time it is very large.
                        System.TimeSpan tsAge = new TimeSpan(dtFetchTime.ToUniversalTime().Ticks - dtRefreshTime.Ticks);
                        double dAge = tsAge.TotalMilliseconds;
                        // A file written at or after dtFetchTime gets an age of m_iRefreshInterval
                        // * 1001 * m_fAutoUpdateThreshold, just above the limit checked below.
                        // With 60 and 0.5 that is 30030 against 30000 ms, so a real-time weather
                        // tile is fetched again.
                        if (dAge <= 0)
                        {
                            dAge = m_owner.m_fenteToConfig.m_iRefreshInterval * 1001 * m_owner.m_fenteToConfig.m_fAutoUpdateThreshold;
                        }

                        bool bCheckTileAge = m_owner.m_layerType != TileLayer.LayerType.Satellite && m_owner.m_layerType != TileLayer.LayerType.Street;
                        bool bFetchTile = (!bCheckTileAge && tile.m_fetchStatus == Maps.Tile.FetchStatus.RequireRefresh)
                            || (bCheckTileAge && m_owner.m_fenteToConfig.m_bRealTime && m_owner.m_fenteToConfig.m_iRefreshInterval * 1000 * m_owner.m_fenteToConfig.m_fAutoUpdateThreshold < dAge);
                        if (bFetchTile)
                        {
                            return false;
                        }
                        else
                        {
                            // Even when no refetch is required, GetTileBitmapFromCache returns
                            // false for a missing or unreadable file, and the reader then
                            // downloads the tile.
                            return m_tileDiskCache.GetTileBitmapFromCache(tile);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Points the cache at the map's current folder and rebuilds the prefix. A new prefix also
        /// lets writes resume after a failure in the old folder. Needs m_owner and its map to be
        /// set.
        /// </summary>
        internal void UpdateDiskCacheFolder()
        {
            m_tileDiskCache.m_strPath = m_owner.m_map.m_strTileDiskCacheFolder;
            m_tileDiskCache.UpdatePathWithBackslash();
        }

        /// <summary>
        /// Outstanding tiles in the current pass, as set by StartRequesting or the reader and
        /// decremented in tile_TileReady.
        /// </summary>
        internal int GetTileCount()
        {
            return m_iRequestCount;
        }

        /// <summary>
        /// Completion handler, called by the Tile event after a download and directly by the reader
        /// thread after a cache hit. A tile still queued is removed and counted down, then saved to
        /// disk if e.AddToCache and caching allow, and passed to the owning layer. A failed
        /// download is passed on too, but AddTileBitmapToCache skips it because its status is not
        /// Fetched.
        /// </summary>
        internal void tile_TileReady(object sender, TileDataReadyEventArgs e)
        {
            // After shutdown nothing is forwarded; only the texture is queued for disposal.
            // m_owner is read through a local because Dispose clears the field.
            if (!m_bRunning)
            {
                //!!! No further updates. Dispose event and texture
                e.Tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);
                TileLayer owner = m_owner;
                if (owner != null)
                {
                    owner.AddTileTextureToToBeDisposedList(e.Tile.m_texture);
                }
                return;
            }

            //Tile requested successfully?
            if (e.Tile.m_fetchStatus != Maps.Tile.FetchStatus.DownloadFailed)
            {
                e.Tile.m_fetchStatus = Maps.Tile.FetchStatus.Fetched;
            }


            #region Check if tile is among current tiles
            int index = -1;
            // IndexOf and Remove run under one lock, so only one caller takes a given tile out of
            // the queue.
            lock (m_requestTileLock)
            {
                index = m_listRequestedTiles.IndexOf(e.Tile);
                if (0 <= index)
                {
                    m_listRequestedTiles.Remove(e.Tile);
                }
            }
            #endregion Check if tile is among current tiles

            if (0 <= index)
            {
                if(!m_owner.m_bCacheImages)
                {
                    e.AddToCache = false;
                }

                m_iRequestCount--;

                //Add bitmap to cache file
                if (e.AddToCache)
                {
                    m_tileDiskCache.AddTileBitmapToCache((Tile)e.Tile);
                }

                //Fire event to notify that we have MAP TILE OBJECT available
                if (m_owner != null)
                {
                    m_owner.tile_TileReady(e.Tile);
                }
            }
            else
            {
                // The tile is no longer queued, for example after ClearRequestTileList. Its
                // texture is queued for disposal only if the layer's m_hashTiles no longer holds
                // the tile's key, so a tile still in use keeps its texture.
                lock (m_owner.m_hashTiles)
                {
                    e.Tile.TileReady -= new Tile.TileDataReadyHandler(tile_TileReady);
                    if (!m_owner.m_hashTiles.Contains(e.Tile.HashKey()))
                    {
                        m_owner.AddTileTextureToToBeDisposedList(e.Tile.m_texture);
                    }
                }
            }
        }
    }
}
