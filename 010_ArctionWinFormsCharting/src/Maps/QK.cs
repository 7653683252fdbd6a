/*
 * Downloads map tiles for one TileLayer on its own background thread. Callers queue tiles with V
 * and wake the worker with DB; the worker copies the queue under m_syncRoot, attaches KB to each
 * tile's DRB event and starts each tile's BFE with a growing timeout. When a tile reports back, KB
 * removes it from the queue, may store it in the LK disk cache and hands it to the layer. The flag
 * H keeps the worker alive: EB or Dispose clear it and set the signal so the loop ends.
 */
using Arction.WinForms.Charting.Maps;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace A
{
    [Serializable]
    internal class QK : IDisposable
    {
        private QK()
        {
        }

        /// <summary>
        /// U runs while m_diskCache is still null, so its cache step is skipped here. The cache
        /// folder is the layer's configured one or, failing that, the temp path. H is set before
        /// the thread starts so the loop's first check passes.
        /// </summary>
        public QK(TileLayer layer, int index)
        {
            this.U(layer);
            this.H = true;
            if (this.A != null && this.A.ISB != null)
            {
                this.m_diskCache = new LK(this, this.A.ISB.m_strTileDiskCacheFolder);
            }
            else
            {
                this.m_diskCache = new LK(this, Path.GetTempPath());
            }
            this.StartThread(index);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Q(true);
        }

        /// <summary>
        /// H is cleared before the signal is set so the woken worker leaves its loop. Join is
        /// skipped when this runs on the worker itself, which would otherwise wait on its own end.
        /// m_disposed makes a second call skip the cleanup; references are nulled either way.
        /// </summary>
        protected virtual void Q(bool disposing)
        {
            this.H = false;
            if (disposing && !this.m_disposed)
            {
                this.m_signal.Set();
                if (this.m_thread != null && this.m_thread != Thread.CurrentThread)
                {
                    this.m_thread.Join();
                }
                if (this.m_tiles != null)
                {
                    foreach (Tile tile in this.m_tiles)
                    {
                        tile.DRB -= this.KB;
                        tile.YEE(true);
                    }
                    this.m_tiles.Clear();
                }
                if (this.m_diskCache != null)
                {
                    this.m_diskCache.Dispose();
                }
                // Disposed here after the worker has left its loop, so it no longer touches the
                // event.
                this.m_signal.Dispose();
            }
            this.m_signal = null;
            this.m_tiles = null;
            this.A = null;
            this.m_thread = null;
            this.m_diskCache = null;
            this.K = null;
            this.m_disposed = true;
        }

        /// <summary>
        /// The event starts unsignalled, so the worker blocks until the first DB or stop request.
        /// It is a background thread so it does not keep the process running.
        /// </summary>
        private void StartThread(int index)
        {
            this.m_signal = new ManualResetEvent(false);
            this.m_thread = new Thread(new ThreadStart(this.DownloadLoop));
            this.m_thread.Name = (HM.C(68857) + index.ToString());
            this.m_thread.IsBackground = true;
            this.m_thread.Start();
        }

        /// <summary>
        /// Returns true when the layer reference changed or the disk cache reports a change. Also
        /// adds the layer to ISB.TOB when it is missing there.
        /// </summary>
        internal bool U(TileLayer layer)
        {
            bool result = false;
            if (this.A != layer)
            {
                this.A = layer;
                result = true;
            }
            if (this.A != null && this.A.ISB != null && this.A.ISB.TOB != null && !this.A.ISB.TOB.Contains(this.A))
            {
                this.A.ISB.TOB.Add(this.A);
            }
            if (this.m_diskCache != null)
            {
                result |= this.m_diskCache.AB(this);
            }
            return result;
        }

        /// <summary>
        /// The first tile queued into an empty queue sets the cache's H from its WPB. Tiles equal
        /// by ContainsTile are not queued twice.
        /// </summary>
        public void V(Tile tile)
        {
            object obj = this.m_syncRoot;
            lock (obj)
            {
                if (this.m_tiles.Count <= 0 && this.m_diskCache != null)
                {
                    this.m_diskCache.H = tile.WPB;
                }
                if (!this.ContainsTile(tile))
                {
                    this.m_tiles.Add(tile);
                }
            }
        }

        /// <summary>
        /// Detaches KB and calls YEE(true) on each queued tile before emptying the queue, so none
        /// of them calls back into this instance afterwards.
        /// </summary>
        public void AB()
        {
            object obj = this.m_syncRoot;
            lock (obj)
            {
                using (List<Tile>.Enumerator enumerator = this.m_tiles.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Tile t = enumerator.Current;
                        t.DRB -= this.KB;
                        t.YEE(true);
                    }
                }
                this.m_tiles.Clear();
            }
        }

        /// <summary>
        /// Unlike AB, handlers stay attached here, so a download already started still reaches KB,
        /// which then finds the tile missing from the queue and takes its second branch.
        /// </summary>
        internal void BB(bool markTiles)
        {
            object obj = this.m_syncRoot;
            lock (obj)
            {
                if (markTiles)
                {
                    foreach (Tile tile in this.m_tiles)
                    {
                        tile.YQB = Tile.IK.F;
                    }
                }
                this.m_tiles.Clear();
            }
        }

        public void CB(Tile tile)
        {
            object obj = this.m_syncRoot;
            lock (obj)
            {
                tile.DRB -= this.KB;
                this.m_tiles.Remove(tile);
            }
        }

        /// <summary>
        /// Records the current queue length as pending before waking the worker; KB counts it down
        /// as tiles come back.
        /// </summary>
        public void DB()
        {
            this.m_pendingCount = this.m_tiles.Count;
            this.m_signal.Set();
        }

        /// <summary>
        /// Removes the layer from ISB.TOB, then stops the worker the same way Dispose does, but
        /// without joining it or releasing resources.
        /// </summary>
        public void EB()
        {
            if (this.A != null && this.A.ISB != null && this.A.ISB.TOB != null)
            {
                this.A.ISB.TOB.Remove(this.A);
            }
            this.H = false;
            this.m_signal.Set();
        }

        /// <summary>
        /// Tiles match on QQB, RQB, SQB and WPB rather than by reference. Callers hold m_syncRoot.
        /// </summary>
        private bool ContainsTile(Tile tile)
        {
            foreach (Tile queued in this.m_tiles)
            {
                if (tile.QQB == queued.QQB && tile.RQB == queued.RQB && tile.SQB == queued.SQB && tile.WPB == queued.WPB)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A proxy is passed to downloads only when its Address is set; otherwise null is passed.
        /// </summary>
        private void DownloadLoop()
        {
            WebProxy webProxy = null;
            if (this.K == null)
            {
                this.K = new WebProxy();
            }
            if (this.K.Address != null)
            {
                webProxy = this.K;
            }
            while (this.H)
            {
                this.m_signal.WaitOne();
                // H is checked again after waking because EB and Dispose set the signal only to
                // end the loop.
                if (!this.H)
                {
                    break;
                }
                // Reset comes before the snapshot, so a DB arriving during a pass leaves the event
                // set and causes another pass.
                this.m_signal.Reset();
                if (this.m_tiles.Count != 0)
                {
                    List<Tile> list = new List<Tile>(this.m_tiles.Count);
                    object obj = this.m_syncRoot;
                    lock (obj)
                    {
                        // The copy lets V, CB and KB change m_tiles while downloads run outside
                        // the lock.
                        list.AddRange(this.m_tiles);
                    }
                    int num = list.Count;
                    this.m_pendingCount = num;
                    TileLayer.LayerType layerType = this.A.m_layerType;
                    for (int i = 0; i < list.Count; i++)
                    {
                        // A change of layer type or a stop request abandons the rest of the pass.
                        if (this.A.m_layerType != layerType || !this.H)
                        {
                            break;
                        }
                        Tile tile = list[i];
                        // Removing before adding leaves exactly one KB handler, even for a tile
                        // seen in an earlier pass.
                        tile.DRB -= this.KB;
                        tile.DRB += this.KB;
                        // The timeout grows by 100 per position: the first tile gets 500, and the
                        // fourth gets 500 + 3 * 100 = 800.
                        tile.BFE(webProxy, this.m_baseTimeout + i * 100);
                        this.A.FSB++;
                    }
                }
            }
        }

        /// <summary>
        /// A zero timestamp from the cache means no cached file, so false is returned. A tile in
        /// state F also gives false; otherwise the cache's U decides.
        /// </summary>
        internal bool HB(DateTime time, Tile tile)
        {
            if (this.A != null && this.m_diskCache != null)
            {
                DateTime fileTimestampUtc = this.m_diskCache.V(tile);
                if (0L < fileTimestampUtc.Ticks)
                {
                    if (tile.YQB == Tile.IK.F)
                    {
                        return false;
                    }
                    return this.m_diskCache.U(tile);
                }
            }
            return false;
        }

        /// <summary>
        /// Picks up the layer's current cache folder before the cache's P runs; A.ISB must not be
        /// null here.
        /// </summary>
        internal void IB()
        {
            this.m_diskCache.A = this.A.ISB.m_strTileDiskCacheFolder;
            this.m_diskCache.P();
        }

        internal int JB()
        {
            return this.m_pendingCount;
        }

        /// <summary>
        /// After a stop, the tile is only detached and its J is passed to the layer's YGE.
        /// </summary>
        internal void KB(object sender, KJ e)
        {
            if (!this.H)
            {
                e.F.DRB -= this.KB;
                TileLayer layer = this.A;
                if (layer != null)
                {
                    layer.YGE(e.F.J);
                }
                return;
            }
            // Any state other than L becomes H once the tile reports back.
            if (e.F.YQB != Tile.IK.L)
            {
                e.F.YQB = Tile.IK.H;
            }
            int index;
            lock (this.m_syncRoot)
            {
                index = this.m_tiles.IndexOf(e.F);
                if (0 <= index)
                {
                    this.m_tiles.Remove(e.F);
                }
            }
            // Only tiles still queued are counted, cached and passed to XFE. Caching is switched
            // off through e.C when the layer does not cache images.
            if (0 <= index)
            {
                if (!this.A.m_bCacheImages)
                {
                    e.C = false;
                }
                this.m_pendingCount--;
                if (e.C)
                {
                    this.m_diskCache.T(e.F);
                }
                if (this.A != null)
                {
                    this.A.XFE(e.F);
                    return;
                }
            }
            else
            {
                // A tile that has already left the queue is detached. Its J goes to YGE unless KSB
                // still holds its XEE() value.
                lock (this.A.KSB)
                {
                    e.F.DRB -= this.KB;
                    if (!this.A.KSB.Contains(e.F.XEE()))
                    {
                        this.A.YGE(e.F.J);
                    }
                }
            }
        }

        [NonSerialized]
        internal TileLayer A;

        /// <summary>
        /// The download queue. V, AB, BB and CB change it under m_syncRoot, and the worker copies
        /// it under the same lock.
        /// </summary>
        private List<Tile> m_tiles = new List<Tile>(100);

        private ManualResetEvent m_signal;

        private Thread m_thread;

        [NonSerialized]
        internal bool H;

        private object m_syncRoot = new object();

        private int m_baseTimeout = 500;

        [NonSerialized]
        internal WebProxy K;

        [NonSerialized]
        private LK m_diskCache;

        /// <summary>
        /// Set by DB and by the worker, decremented by KB, and read through JB.
        /// </summary>
        private int m_pendingCount;

        [NonSerialized]
        private bool m_disposed;
    }
}
