/*
 * Runs one background thread that loads map tiles for a tile layer. Callers queue tiles with
 * AddTile, which drops any tile whose x, y, zoom and bitmap flag are already queued, and then call
 * FlushTiles to wake the thread. Run snapshots the queue and first tries the disk cache through
 * CheckDiskCacheHit. Otherwise it hooks OnTileStatusChanged and starts a staggered download,
 * throttling requests for layer types other than Satellite and Street. OnTileStatusChanged removes
 * a finished tile, may write it to the disk cache and refreshes the layer. Counters are pushed to
 * the layer's dependency properties through its Dispatcher, and Quit ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Arction.WPF.LightningChartUltimate.Maps;
using SharpDX;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace A
{
    class TileCacheThread
    {
        [NonSerialized]
        internal TileLayer m_layer;
        /// <summary>
        /// FlushTiles and Quit set this event; Run waits on it and resets it after each wake-up.
        /// </summary>
        ManualResetEvent m_mre;
        Thread m_thread;
        [NonSerialized]
        internal bool m_bIsRunning;
        /// <summary>
        /// Pending tiles. Every change to this list is made under m_lock, because the loader thread
        /// and callers touch it concurrently.
        /// </summary>
        private List<Tile> m_tileList = new List<Tile>(100);
        private object m_lock = new object();
        /// <summary>
        /// Base delay passed to DownloadTile; each later tile in a batch adds 100 ms to it.
        /// </summary>
        private int m_PauseTimeMS = 500;
        [NonSerialized]
        internal System.Net.WebProxy m_webProxy;
        [NonSerialized]
        private TileFileCache m_tileFileCache;
        /// <summary>
        /// Tiles still unfinished in the current batch. FlushTiles and Run set it,
        /// OnTileStatusChanged decrements it, and GetListLeftCount reads it.
        /// </summary>
        private int m_iTilesLeftInList;

        private TileCacheThread() { }

        /// <summary>
        /// The order matters: layer, running flag and file cache are all set before Start, so Run
        /// sees them. The file cache uses the map's folder, or the system temp path when there is
        /// no layer or map.
        /// </summary>
        public TileCacheThread(TileLayer layer, int iIndex)
        {
            SetTileLayer(layer);
            m_bIsRunning = true;
            if (m_layer != null && m_layer.m_map != null)
            {
                m_tileFileCache = new TileFileCache(this, m_layer.m_map.m_strTileDiskCacheFolder);
            }
            else
                m_tileFileCache = new TileFileCache(this, System.IO.Path.GetTempPath());

            Start(iIndex);
        }

        private void Start(int index)
        {
            m_mre = new ManualResetEvent(false);
            m_thread = new Thread(new ThreadStart(Run));
            m_thread.Name = "Tile load thread " + index.ToString();
            // A background thread does not keep the process alive on exit.
            m_thread.IsBackground = true;
            m_thread.Start();
        }
        /// <summary>
        /// Calls Quit when the object is finalized, so the wait loop in Run can end.
        /// </summary>
        ~TileCacheThread()
        {
            Quit();
        }

        /// <summary>
        /// Returns true if the layer changed or the file cache reports a new owner. It also re-adds
        /// the layer to the map's layer list when it is missing, undoing the removal done in Quit.
        /// </summary>
        internal bool SetTileLayer(TileLayer layer)
        {
            bool bRet = false;
            if (m_layer != layer)
            {
                m_layer = layer;
                bRet = true;
            }

            if (m_layer != null && m_layer.m_map != null && m_layer.m_map.m_tileLayers != null && !m_layer.m_map.m_tileLayers.Contains(m_layer))
                m_layer.m_map.m_tileLayers.Add(m_layer);
            
            if (m_tileFileCache != null)
                bRet |= m_tileFileCache.SetOwner(this);
            return bRet;
        }

        public void AddTile(Tile tile)
        {
            lock (m_lock)
            {
                // When the queue is empty, the cache's m_bListChanged flag takes the bitmap flag
                // of the first tile added.
                if (m_tileList.Count <= 0 && m_tileFileCache != null)
                    m_tileFileCache.m_bListChanged = tile.m_bBmpFile;
                // Duplicates are matched by coordinates, zoom and bitmap flag, not by reference,
                // so a second equal tile object is ignored.
                if (!Contains(tile))
                    m_tileList.Add(tile);
            }
        }
        /// <summary>
        /// Unhooks and cancels every queued tile before emptying the queue, so no later status
        /// change reaches this thread.
        /// </summary>
        public void FlushTileList()
        {
            lock (m_lock)
            {
                foreach (Tile tile in m_tileList)
                {
                    tile.TileStatusChanged -= new Tile.TileStatusChangedHandler(OnTileStatusChanged);
                    tile.CancelLoading(true);
                }
                m_tileList.Clear();
            }
        }
        /// <summary>
        /// Does not unhook handlers. A tile that finishes later is no longer found in the list, so
        /// OnTileStatusChanged takes its unhooking branch. RefreshNeeded makes CheckDiskCacheHit
        /// skip the cache for Satellite and Street layers.
        /// </summary>
        internal void ClearTileList(bool bMarkRefreshNeeded)
        {
            lock (m_lock)
            {
                if (bMarkRefreshNeeded)
                {
                    foreach (Tile tile in m_tileList)
                    {
                        tile.m_eStatus = Tile.Status.RefreshNeeded;
                    }
                }
                m_tileList.Clear();
            }
        }
        public void RemoveTile(Tile tile)
        {
            lock (m_lock)
            {
                tile.TileStatusChanged -= new Tile.TileStatusChangedHandler(OnTileStatusChanged);
                m_tileList.Remove(tile);
            }
        }
        /// <summary>
        /// Reads Count without the lock; Run overwrites this count with its own snapshot size after
        /// waking.
        /// </summary>
        public void FlushTiles()
        {
            m_iTilesLeftInList = m_tileList.Count;
            m_mre.Set();
        }
        /// <summary>
        /// Clears the running flag before setting the event, so a waiting Run sees false and
        /// returns.
        /// </summary>
        public void Quit()
        {
            if (m_layer != null && m_layer.m_map != null && m_layer.m_map.m_tileLayers != null)
            {
                m_layer.m_map.m_tileLayers.Remove(m_layer);
            }
            m_bIsRunning = false;
            m_mre.Set();
        }

        private bool Contains(Tile tile)
        {
            foreach (Tile tlItem in m_tileList)
            {
                if ((tile.m_iX == tlItem.m_iX) && (tile.m_iY == tlItem.m_iY) && (tile.m_iZoom == tlItem.m_iZoom) && (tile.m_bBmpFile == tlItem.m_bBmpFile))
                    return true;
            }
            return false;
        }

        private void Run()
        {
            System.Net.WebProxy webproxy = null;
            if (m_webProxy == null)
            {
                m_webProxy = new System.Net.WebProxy();
            }
            // A proxy is passed to downloads only when it has an address; otherwise null is
            // passed.
            if (m_webProxy.Address != null)
            {
                webproxy = m_webProxy;
            }

            DateTime RunStartTime = DateTime.Now;
            while (m_bIsRunning)
            {
                m_mre.WaitOne();
                // Checked right after waking, so Quit ends the thread without processing the
                // queue.
                if (m_bIsRunning == false)
                    return;
                // Reset after waking, so the next WaitOne blocks until another FlushTiles or Quit.
                m_mre.Reset();

                if (m_tileList.Count == 0)
                {
                    continue;
                }

                List<Tile> tempTiles;
                lock (m_lock)
                {
                    // Works on a copy so the loop runs without holding the lock while
                    // OnTileStatusChanged removes tiles from the list.
                    tempTiles = new List<Tile>(m_tileList.Count);
                    tempTiles.AddRange(m_tileList);
                }
                m_iTilesLeftInList = tempTiles.Count;

                TileLayer.LayerType currentDataType = this.m_layer.m_layerType;
                bool bRequestCountControl = currentDataType != TileLayer.LayerType.Satellite && currentDataType != TileLayer.LayerType.Street;

                if (bRequestCountControl)
                {
                    // If under one second has passed since the last batch ended, it sleeps a full
                    // 1000 ms, not the remainder.
                    TimeSpan diff = new TimeSpan(DateTime.Now.Ticks - RunStartTime.Ticks);
                    if (diff.TotalMilliseconds < 1000.0)
                    {
                        Thread.Sleep(1000);
                    }
                }
                int fenteToCallCount = 0;

                for (int i = 0; i < tempTiles.Count; i++)
                {
                    // Stops the batch when the layer type changes or Quit is called.
                    if (this.m_layer.m_layerType != currentDataType || m_bIsRunning == false) //Process is changed. No more background downloads with the old data. Stop immediately!
                        break;
                    Tile tl = tempTiles[i];

                    // Unhooking first means the += below attaches the handler once even if the
                    // tile was queued before.
                    tl.TileStatusChanged -= new Tile.TileStatusChangedHandler(OnTileStatusChanged);
                    if (CheckDiskCacheHit(this.m_layer.m_dtLastUpdate, tl))
                    {
                        tl.m_eStatus = Tile.Status.Loaded;
                        this.m_layer.m_iCacheFetchCount++;

                        // SetCurrentValue on the layer must run on its dispatcher thread, so the
                        // counter update is queued there asynchronously.
                        this.m_layer.m_owner.Dispatcher.BeginInvoke(new MethodInvoker(this.CacheCountChanged));

                        // A cache hit passes false so the image is not written back to disk.
                        OnTileStatusChanged(tl, false);
                    }
                    else
                    {
                        tl.TileStatusChanged += new Tile.TileStatusChangedHandler(OnTileStatusChanged);
                        // Staggers start times: with the 500 ms base, tile i = 3 gets 800 ms.
                        tl.DownloadTile(webproxy, m_PauseTimeMS + i * 100);

                        if (bRequestCountControl)
                        {
                            fenteToCallCount++;
                            this.m_layer.m_fenteToConfig.m_iServerCallCount ++;
                            this.m_layer.m_fenteToConfig.m_iTotalRequestCount ++;
                            this.m_layer.m_owner.Dispatcher.BeginInvoke(new MethodInvoker(this.CallCountChanged));

                            // After m_iRequestCountPerSecond downloads, it pauses 2 s and restarts
                            // the count. With a limit of 5, every fifth download pauses.
                            if (this.m_layer.m_fenteToConfig.m_iRequestCountPerSecond <= fenteToCallCount)
                            {
                                Thread.Sleep(2000);
                                fenteToCallCount = 0;
                            }
                        }
                        else
                        {
                            this.m_layer.m_iMapQuestCallCount ++;
                            this.m_layer.m_owner.Dispatcher.BeginInvoke(new MethodInvoker(this.CallCountChanged_MapQuest));
                        }
                    }
                }
                // Marks the end of the batch for the one-second check at the start of the next
                // one.
                RunStartTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Returns true only when a cache stamp exists, the tile needs no update and ReadDiskCache
        /// succeeds.
        /// </summary>
        internal bool CheckDiskCacheHit(DateTime locallyConfiguredTimeStap, Tile tl)
        {
            if (this.m_layer != null && this.m_layer.m_fenteToConfig != null && m_tileFileCache != null)
            {
                DateTime diskCaheStamp = m_tileFileCache.GetTimeStamp(tl);
                // A stamp of zero or fewer ticks returns false without reading the disk.
                if (0 < diskCaheStamp.Ticks)
                {
                    // Age of the cached copy in ms: the configured time in UTC minus the cache
                    // stamp.
                    TimeSpan diff = new TimeSpan(locallyConfiguredTimeStap.ToUniversalTime().Ticks - diskCaheStamp.Ticks); 
                    double milliSeconds = diff.TotalMilliseconds;

                    // A non-positive age is replaced by interval × 1001 × threshold, just above
                    // the interval × 1000 × threshold limit below. With interval 10 and threshold
                    // 1, 10010 > 10000, so such a tile counts as stale for real-time layers.
                    if (milliSeconds <= 0)
                        milliSeconds = this.m_layer.m_fenteToConfig.m_iRefreshInterval * 1001 * this.m_layer.m_fenteToConfig.m_fAutoUpdateThreshold;

                    bool bLastUpdated = this.m_layer.m_layerType != TileLayer.LayerType.Satellite 
                        && this.m_layer.m_layerType != TileLayer.LayerType.Street;

                    // Satellite and Street tiles need an update only when marked RefreshNeeded.
                    // Other types need one only in real-time mode, when the age exceeds the
                    // refresh limit.
                    bool bNeedingUpdate = (!bLastUpdated && tl.m_eStatus == Tile.Status.RefreshNeeded)
                        || bLastUpdated && this.m_layer.m_fenteToConfig.m_bRealTime
                        && (this.m_layer.m_fenteToConfig.m_iRefreshInterval * 1000 * this.m_layer.m_fenteToConfig.m_fAutoUpdateThreshold < milliSeconds);

                    if (!bNeedingUpdate)
                    {
                        return m_tileFileCache.ReadDiskCache(tl);
                    }
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Copies the map's cache folder into the file cache before telling it the proxy changed.
        /// </summary>
        internal void SetProxy()
        {
            m_tileFileCache.m_strCacheDiskFolder = m_layer.m_map.m_strTileDiskCacheFolder;
            m_tileFileCache.OnProxyChange();
        }

        internal int GetListLeftCount()
        {
            return m_iTilesLeftInList;
        }

        internal void OnTileStatusChanged(Tile tile, bool bCache)
        {
            // After Quit, the tile is unhooked and its level returned through AllowOutside instead
            // of being processed.
            if (!m_bIsRunning)
            {
                tile.TileStatusChanged -= new Tile.TileStatusChangedHandler(OnTileStatusChanged);
                this.m_layer.AllowOutside(tile.m_level); //Return level back to original list.
                return;
            }

            // Any status other than Downloaded is set to Loaded.
            if (tile.m_eStatus != Tile.Status.Downloaded)
                tile.m_eStatus = Tile.Status.Loaded;

            int index = -1;
            lock (m_lock)
            {
                index = m_tileList.IndexOf(tile);
                if (0 <= index)
                    m_tileList.Remove(tile);
            }

            if (0 <= index)
            {
                // The layer's m_bCacheImages setting overrides the caller's request to cache.
                if (!m_layer.m_bCacheImages)
                    bCache = false;
                m_iTilesLeftInList--;
                if (bCache)
                    m_tileFileCache.WriteTileImage(tile);
                if (this.m_layer != null)
                    this.m_layer.RefreshLayer(tile);
            }
            else // The tile has been removed from the load list, unhook it
            {
                // Only a tile not found in the queue reaches here. Its level is returned through
                // AllowOutside unless its primary name is in the layer's standby list.
                lock (this.m_layer.m_lstTileStandBy)
                {
                    tile.TileStatusChanged -= new Tile.TileStatusChangedHandler(OnTileStatusChanged);

                    if (!this.m_layer.m_lstTileStandBy.Contains(tile.GetPrimaryName()))
                        this.m_layer.AllowOutside(tile.m_level);
                }
            }
        }
        /// <summary>
        /// Runs on the dispatcher and copies the cache fetch counter into its dependency property.
        /// </summary>
        private void CacheCountChanged()
        {
            this.m_layer.SetCurrentValue(TileLayer.CacheFetchCountProperty, this.m_layer.m_iCacheFetchCount);
        }
        /// <summary>
        /// Copies both server request counters into their dependency properties on the dispatcher.
        /// </summary>
        private void CallCountChanged()
        {
            this.m_layer.SetCurrentValue(FenteToOptions.FenteToServerCallCountProperty, this.m_layer.m_fenteToConfig.m_iServerCallCount);
            this.m_layer.SetCurrentValue(FenteToOptions.TotalRequestCountProperty, this.m_layer.m_fenteToConfig.m_iTotalRequestCount);
        }
        private void CallCountChanged_MapQuest()
        {
            this.m_layer.SetCurrentValue(TileLayer.MapQuestServerCallCountProperty, this.m_layer.m_iMapQuestCallCount);
        }
    }
}
