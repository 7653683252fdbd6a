namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Net;
    using System.Windows;
    using System.Windows.Forms;
    using Maps = Arction.Wpf.SemibindableCharting.Maps;


    /// <summary>
    /// Class used to access map tile servers and retrieve tile images.
    /// </summary>
    internal class RF : IDisposable
    {
        /// <summary>
        /// The layer which this thread serves.
        /// </summary>
        [NonSerialized()]
        internal Maps.TileLayer A;
        /// <summary>
        /// Tile cache used by this thread.
        /// </summary>
        [NonSerialized()]
        private NF m_tileCache;

        /// <summary>
        /// Thread work event.
        /// </summary>
        private ManualResetEvent m_workEvent = null;
        /// <summary>
        /// Asynchronous tile download thread.
        /// </summary>
        private Thread m_thread = null;

        [NonSerialized()]
        internal bool H = false;

        /// <summary>
        /// List of tiles that this client downloads.
        /// </summary>
        private List<Maps.Tile> m_tiles = new List<Maps.Tile>(100);
        /// <summary>
        /// Tile list access lock.
        /// </summary>
        private Object m_tilesLock = new Object();
        [NonSerialized()]
        internal WebProxy K = null;
        /// <summary>
        /// Wait time in milliseconds before asking for Tile from server.
        /// </summary>
        private int m_requestDelay = 500;
        /// <summary>
        /// Queued tile count.
        /// </summary>
        private int m_queuedTileCount = 0;
        [NonSerialized()]
        bool m_disposed = false;

        private RF()
            : base()
        {
        }

        /// <summary>
        /// Order matters: the layer is set first so the cache folder can be taken from its owner,
        /// and H is set before the worker starts so the download loop does not exit on its first
        /// check.
        /// </summary>
        public RF(Maps.TileLayer layer, int threadIndex)
        {
            U(layer);
            H = true;
            if (this.A != null && this.A.LGB != null)
            {
                m_tileCache = new NF(this, this.A.LGB.m_strTileDiskCacheFolder);
            }
            else { m_tileCache = new NF(this, System.IO.Path.GetTempPath()); }
            // The thread starts last, after the cache and fields exist; it then blocks on the work
            // event until DB or EB signals it.
            StartThread(threadIndex);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Finalization is suppressed because the only cleanup path runs here with disposing
            // true.
            GC.SuppressFinalize(this);
            Q(true);
        }

        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Q(bool disposing)
        {
            // H is cleared before the event is set so the woken download loop sees the stop flag
            // and returns instead of starting another pass.
            H = false;
            if (disposing && !m_disposed)
            {
                // This wakes a worker blocked in WaitOne; without it the thread would keep waiting
                // on an event that is about to be disposed.
                m_workEvent.Set();
                if (m_tiles != null)
                {
                    foreach (Maps.Tile a in m_tiles)
                    {
                        // Each queued tile is unhooked from KB before CRD so a completion that
                        // arrives late does not call back into this disposed object.
                        a.GFB -= new Maps.Tile.MF(KB);
                        a.CRD(true);
                    }
                    m_tiles.Clear();
                }
                if (m_tileCache != null)
                {
                    m_tileCache.Dispose();
                }
                m_workEvent.Dispose();
            }
            // Fields are nulled even when disposing is false or dispose already ran, so a second
            // call finds m_disposed set and skips releasing anything twice.
            m_workEvent = null;
            m_tiles = null;
            this.A = null;
            m_thread = null;
            m_tileCache = null;
            K = null;
            m_disposed = true;
        }

        /// <summary>
        /// Start thread.
        /// </summary>
        private void StartThread(int index)
        {
            m_workEvent = new ManualResetEvent(false);
            m_thread = new Thread(new ThreadStart(DownloadLoop));
            m_thread.Name = FN.C(54009) + index.ToString();
            // A background thread does not keep the process alive if the layer is never disposed.
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        /// <summary>
        /// Set TileLayer. Returns true if the Layer changed.
        /// </summary>
        /// <param name="layer"></param>
        internal bool U(Maps.TileLayer layer)
        {
            bool retVal = false;
            if (this.A != layer)
            {
                this.A = layer;
                retVal = true;
            }
            // The layer is re-added to its owner's WCB list whenever it is missing, even when the
            // layer itself did not change.
            if (this.A != null && this.A.LGB != null && this.A.LGB.WCB != null && !this.A.LGB.WCB.Contains(this.A))
            {
                this.A.LGB.WCB.Add(this.A);
            }
            if (m_tileCache != null)
            {
                // A change reported by the tile cache also counts as a change, so callers can
                // refresh when only the cache state differs.
                retVal |= m_tileCache.AB(this);
            }
            return retVal;
        }

        /// <summary>
        /// Add new tile to queue.
        /// </summary>
        /// <param name="tile"></param>
        public void V(Maps.Tile tile)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_tilesLock, ref lockTaken);
                // When the queue is empty, the first tile queued sets the cache's H from its SBB
                // value.
                if (m_tiles.Count <= 0 && m_tileCache != null)
                {
                    m_tileCache.H = tile.SBB;
                }
                // Duplicates are skipped by value (SEB, TEB, UEB, SBB), not by reference, so a new
                // Tile object for the same position is not queued twice.
                if (!IsQueued(tile))
                {
                    m_tiles.Add(tile);
                }
            }
            finally { if (lockTaken) System.Threading.Monitor.Exit(m_tilesLock); }
        }

        /// <summary>
        /// Clear thread work list.
        /// </summary>
        public void AB()
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_tilesLock, ref lockTaken);
                foreach (Maps.Tile a in m_tiles)
                {
                    a.GFB -= new Maps.Tile.MF(KB);
                    a.CRD(true);
                }
                m_tiles.Clear();
            }
            finally { if (lockTaken) System.Threading.Monitor.Exit(m_tilesLock); }
        }

        /// <summary>
        /// Clear thread work list. Optionally cancels all pending download requests of cleared tiles.
        /// </summary>
        internal void BB(bool cancelDownloads)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_tilesLock, ref lockTaken);
                if (cancelDownloads)
                {
                    foreach (Maps.Tile a in m_tiles)
                    {
                        // Marking tiles with KF.F makes HB treat them as reload requests, so a
                        // cached image is not used for them.
                        a.BFB = Maps.Tile.KF.F;
                    }
                }
                m_tiles.Clear();
            }
            finally { if (lockTaken) System.Threading.Monitor.Exit(m_tilesLock); }
        }

        /// <summary>
        /// Removes given Tile from the work list. The downloading will not be stopped for the removed Tile.
        /// </summary>
        /// <param name="tile"></param>
        public void CB(Maps.Tile tile)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_tilesLock, ref lockTaken);
                tile.GFB -= new Maps.Tile.MF(KB);
                m_tiles.Remove(tile);
            }
            finally { if (lockTaken) System.Threading.Monitor.Exit(m_tilesLock); }

        }

        /// <summary>
        /// Resume paused work list.
        /// </summary>
        public void DB()
        {
            // m_tiles.Count is read here without m_tilesLock, so the count can be stale while
            // another thread is queueing tiles.
            m_queuedTileCount = m_tiles.Count;
            m_workEvent.Set();
        }

        /// <summary>
        /// Stop downloading thread and remove it from TileLayer thread list.
        /// </summary>
        public void EB()
        {
            // The layer is removed from the owner's list first, so U will add it back only if this
            // layer is set again.
            if (A != null && A.LGB != null && A.LGB.WCB != null)
            {
                A.LGB.WCB.Remove(A);
            }
            H = false;
            m_workEvent.Set();
        }

        /// <summary>
        /// Returns true if given tile is already queued to this thread.
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        private bool IsQueued(Maps.Tile tile)
        {
            foreach (Maps.Tile a in m_tiles)
            {
                if (tile.SEB == a.SEB && tile.TEB == a.TEB && tile.UEB == a.UEB && tile.SBB == a.SBB)
                {
                    return true;
                }
            }
            return false;
        }

        private void DownloadLoop()
        {

            WebProxy proxy = null;

            // The proxy is used only when an address is set; a WebProxy with no address means no
            // proxy is passed to FRD.
            if (K == null)
            {
                K = new WebProxy();
            }
            if (K.Address != null)
            {
                proxy = K;
            }
            Object lock_object = null;
            while (H)
            {
                m_workEvent.WaitOne();
                if (!H)
                {
                    return;
                }
                // The event is reset right after waking, so a DB call made during this pass
                // triggers one more pass once this pass ends.
                m_workEvent.Reset();
                if (m_tiles.Count != 0)
                {
                    List<Maps.Tile> tempList = new List<Maps.Tile>(m_tiles.Count);
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(lock_object = m_tilesLock, ref lockTaken);
                        // The downloads work on a snapshot, so KB can remove finished tiles from
                        // m_tiles under the lock while this loop is still running.
                        tempList.AddRange(m_tiles);
                    }
                    finally { if (lockTaken) System.Threading.Monitor.Exit(lock_object); }
                    m_queuedTileCount = tempList.Count;


                    // If the layer type changes during a pass, the rest of the snapshot is dropped
                    // because those tiles belong to the old type.
                    Maps.TileLayer layer = A;
                    if (layer == null)
                    {
                        return;
                    }
                    Maps.TileLayer.LayerType layerType = layer.m_layerType;
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        if (layer.m_layerType != layerType || !H)
                        {
                            break;
                        }
                        Maps.Tile contentTile = tempList[i];

                        // Removing the handler before adding it means KB is attached only once,
                        // even when a tile is queued again.
                        contentTile.GFB -= new Maps.Tile.MF(KB);
                        contentTile.GFB += new Maps.Tile.MF(KB);
                        // Requests are staggered by 100 ms each: with the 500 ms base, tile 0
                        // waits 500 ms and tile 3 waits 800 ms.
                        contentTile.FRD(proxy, m_requestDelay + i * 100);
                        layer.IGB++;
                        // The dependency property must be set on the UI dispatcher, so the count
                        // update is posted rather than set here.
                        layer.H.Dispatcher.BeginInvoke(new MethodInvoker(UpdateServerCallCount));
                    }
                }
            }
        }

        /// <summary>
        /// Checks the tile cache for the given tile. Returns false if the tile has no cache time or a reload is requested.
        /// </summary>
        /// <param name="accessTime"></param>
        /// <param name="tile"></param>
        internal bool HB(DateTime accessTime, Maps.Tile tile)
        {

            if (A != null && m_tileCache != null)
            {
                System.DateTime time = m_tileCache.V(tile);
                // Zero ticks means the cache holds no entry for this tile, so it has to be
                // downloaded.
                if (0 < time.Ticks)
                {
                    bool isReloadRequested = tile.BFB == Maps.Tile.KF.F;

                    if (!isReloadRequested)
                    {
                        return m_tileCache.U(tile);
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        internal void IB()
        {
            m_tileCache.A = A.LGB.m_strTileDiskCacheFolder;
            m_tileCache.P();
        }

        /// <summary>
        /// Returns the number of queued tiles.
        /// </summary>
        /// <returns></returns>
        internal int JB()
        {
            return m_queuedTileCount;
        }

        internal void KB(object sender, KE e)
        {

            // After a stop, the completed tile is unhooked and handed to ZSD instead of being
            // cached or shown.
            if (!H) //thread stop check
            {
                e.H.GFB -= new Maps.Tile.MF(KB);
                A.ZSD(e.H.RM); return;
            }

            // Every state except KF.L becomes KF.H when the download completes; KF.L is left as it
            // is.
            if (e.H.BFB != Maps.Tile.KF.L)
            {
                e.H.BFB = Maps.Tile.KF.H;
            }

            //remove loaded tile from list
            int index = -1;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_tilesLock, ref lockTaken);
                index = m_tiles.IndexOf(e.H);
                if (0 <= index)
                {
                    m_tiles.Remove(e.H);
                }
            }
            finally { if (lockTaken) System.Threading.Monitor.Exit(m_tilesLock); }

            // Only tiles still in the work list are cached and passed to BSD; a tile removed by CB
            // or a clear is handled in the else branch.
            if (0 <= index)
            {
                //cache layer if enabled.
                if (!A.m_bCacheImages)
                {
                    e.F = false;
                }

                //Store tile in disk cache if requested
                m_queuedTileCount--;
                if (e.F)
                {
                    m_tileCache.T(e.H);
                }
                if (A != null)
                {
                    A.BSD(e.H);
                }
            }
            else
            {
                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(A.NGB, ref lockTaken);
                    e.H.GFB -= new Maps.Tile.MF(KB);
                    // A removed tile goes to ZSD only when its BRD key is not in NGB, so tiles
                    // that are still needed are not released.
                    if (!A.NGB.Contains(e.H.BRD()))
                    {
                        A.ZSD(e.H.RM);
                    }
                }
                finally { if (lockTaken) System.Threading.Monitor.Exit(A.NGB); }
            }
        }
        /// <summary>
        /// ServerCallCount changed. This is called only from the thread which owns this TileLayer (i.e. the thread which owns m_layer.m_plotter)
        /// </summary>
        private void UpdateServerCallCount()
        {
            Maps.TileLayer layer = A;
            if (layer != null)
            {
                layer.SetCurrentValue(Maps.TileLayer.MapQuestServerCallCountProperty,
                    layer.IGB);
            }
        }
    }
}
