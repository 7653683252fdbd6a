using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Arction.Wpf.Charting.Maps
{
    // TileProcessingQueue.cs 

    internal class TileProcessingQueue : IDisposable
    {
        #region --- file Description ---

        // TileProcessing class:	

        //	Fetching  images (tiles) files from Internet into memeory. 
        //	Both "fetching" (reading files from Internet) and "filling gaps" (using LoD tiles) are lengthy operations. 
        // 	As result these operations are excecuted in several threads.
        //	BitmapImage should be filled in UI(main) thread.
        //	The class is the core of comunication between the background threads and the UI(main) thread.

        #endregion --- Description ---

        [NonSerialized] internal TileLayer m_tileLayer;
        [NonSerialized] private ManualResetEvent m_event;
        [NonSerialized] private Thread m_thread;
        [NonSerialized] internal bool m_isQueueProcessingEnabled;
        [NonSerialized] internal HttpWebRequest JB_httpWebreq;

        private List<Tile> m_lstTiles = new List<Tile>(100);
        private object determinesLockingListOfTiles = new object();
        private int m_nActiveTiles;

        // milliseconds before we begin to decode a tile
        private int m_nTileDecodeDelay = 500;

        [NonSerialized]
        private bool m_bDisposed;

        // We use a temporary tile disk cache thread
        [NonSerialized]
        private TileDiskCache m_tileDiskCache;

        #region Constructors
        private TileProcessingQueue()
        {
        }

        public TileProcessingQueue(TileLayer tileLayer, int nNumber)
        {
            SetTileLayer(tileLayer);
            m_isQueueProcessingEnabled = true;

            if (m_tileLayer != null && m_tileLayer.CoordinateSystem != null)
            {
                m_tileDiskCache = new TileDiskCache(this, m_tileLayer.CoordinateSystem.m_strTileDiskCacheFolder);
            }
            else
            {
                // Without a coordinate system, the disk cache uses the system temp folder.
                m_tileDiskCache = new TileDiskCache(this, System.IO.Path.GetTempPath());
            }

            CreateWorkerThread(nNumber);
        }

        #endregion Constructors

        #region Destructors

        public void Dispose()
        {
            // Don't add destructor code to this method !!!

            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag is cleared even when not disposing, so the worker loop stops in both cases.
            m_isQueueProcessingEnabled = false;

            if (disposing)
            {
                // Free other state (managed objects).
                if (!m_bDisposed)
                {
                    // This wakes the waiting worker so it sees the cleared flag and leaves its
                    // loop.
                    m_event.Set();

                    if (m_lstTiles != null)
                    {
                        foreach (Tile tile in m_lstTiles)
                        {
                            // No longer listen to loaded events.
                            tile.Loaded -= Tile_ThreadProcessingDone;

                            tile.StopChildDecoders(true);
                        }
                        m_lstTiles.Clear();
                    }
                   
                    if (m_tileDiskCache != null)
                    {
                        m_tileDiskCache.Dispose();
                    }
                    m_event.Dispose();
                }

            }

            m_event = null;
            m_lstTiles = null;
            m_tileLayer = null;
            m_thread = null;
            m_tileDiskCache = null;
            JB_httpWebreq = null;

            // A second Dispose(true) skips the managed cleanup, so the event is not disposed
            // twice.
            m_bDisposed = true;
        }

        #endregion Destructors

        // Thred Methods

        private void CreateWorkerThread(int nNumber)
        {
            // The event starts unsignaled, so the worker waits until StartWorker is called.
            m_event = new ManualResetEvent(false);
            m_thread = new Thread(DoWork);
            m_thread.Name = "LightningChart Cartography Map Worker Thread: " + nNumber.ToString();
            // A background thread does not keep the process alive on exit.
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        internal bool SetTileLayer(TileLayer tileLayer)
        {
            bool bChanged = false;
            if (m_tileLayer != tileLayer)
            {
                m_tileLayer = tileLayer;
                bChanged = true;
            }

            if (m_tileLayer != null && m_tileLayer.CoordinateSystem != null && m_tileLayer.CoordinateSystem.TileLayers != null)
            {
                // The layer is registered with its coordinate system at most once; RequestStop
                // removes it again.
                if (!m_tileLayer.CoordinateSystem.TileLayers.Contains(m_tileLayer))
                {
                    m_tileLayer.CoordinateSystem.TileLayers.Add(m_tileLayer);
                }
            }

            if (m_tileDiskCache != null)
            {
                // The result is true if either the layer changed or the disk cache reports a
                // change.
                bChanged |= m_tileDiskCache.SetTileProcessingQueue(this);
            }
            return bChanged;
        }

        public void AddTileForDecode(Tile tile)
        {
            lock (determinesLockingListOfTiles)
            {
                // Only the first tile added to an empty queue sets the disk cache hint to its zoom
                // level.
                if (m_lstTiles.Count <= 0)
                {
                    // This is the first item in the (empty) list
                    if (m_tileDiskCache != null)
                    {
                        m_tileDiskCache.HintTile = tile.Zoomlevel;
                    }
                }

                // Tiles with the same level of detail, column, row and zoom level as a queued tile
                // are dropped.
                if (!TileInList(tile))
                {
                    m_lstTiles.Add(tile);
                }
            }
        }

        public void CancelAllTileJb()
        {
            lock (determinesLockingListOfTiles)
            {
                foreach (Tile tile in m_lstTiles)
                {
                    // No longer listen to loaded events.
                    tile.Loaded -= Tile_ThreadProcessingDone;
                    tile.StopChildDecoders(true);
                }
                m_lstTiles.Clear();
            }

        }

        internal void CancelAllTileJbForZoomLevel(bool bZoomTargetHigher)
        {
            lock (determinesLockingListOfTiles)
            {
                if (bZoomTargetHigher)
                {
                    foreach (Tile tile in m_lstTiles)
                    {
                        // Unlike CancelAllTileJb, this keeps the Loaded handlers; when zooming
                        // higher, tiles are only marked CancelRequested, which CheckDiskCacheImage
                        // then skips.
                        tile.State = Tile.ENUM_TileState.CancelRequested;
                    }
                }
                m_lstTiles.Clear();
            }

        }

        public void RemoveTileFromList(Tile tile)
        {
            // Check if we are in the list
            lock (determinesLockingListOfTiles)
            {
                // No longer listen to loaded events.
                tile.Loaded -= Tile_ThreadProcessingDone;

                m_lstTiles.Remove(tile);
            }
        }
        public void StartWorker()
        {
            // Start the decoding thread. 
            m_nActiveTiles = m_lstTiles.Count;

            m_event.Set();
        }

        // Request that tile decoding thread will exit.
        public void RequestStop()
        {
            if (m_tileLayer != null && m_tileLayer.CoordinateSystem != null && m_tileLayer.CoordinateSystem.TileLayers != null)
            {
                m_tileLayer.CoordinateSystem.TileLayers.Remove(m_tileLayer);
            }
            m_isQueueProcessingEnabled = false;
            // Signal the thread.
            m_event.Set();
        }

        private bool TileInList(Tile tile)
        {
            foreach (Tile tileCheck in m_lstTiles)
            {
                if (tile.levelOfDetail == tileCheck.levelOfDetail &&
                    tile.nTileCol == tileCheck.nTileCol &&
                    tile.nTileRow == tileCheck.nTileRow &&
                    tile.Zoomlevel == tileCheck.Zoomlevel)
                {
                    // Found!
                    return true;
                }
            }
            return false;
        }

        private void DoWork()
        {
            // The thread Main function.
            while (m_isQueueProcessingEnabled)
            { 
                // Wait first.
                m_event.WaitOne();
                // RequestStop and Dispose clear the flag before setting the event, so a wake-up
                // caused by them exits here without starting any tiles.
                if (!m_isQueueProcessingEnabled)
                {
                    break;
                }
                // A ManualResetEvent stays signaled until reset, so it is reset here to make the
                // next WaitOne block until StartWorker or RequestStop sets it again.
                m_event.Reset();

                if (m_lstTiles.Count != 0)
                {
                    // Copy the list so that the original items are free to be modified. 
                    var lstTilesCopy = new List<Tile>(m_lstTiles.Count);

                    // The copy is taken under the lock so BeginDecode runs without holding it;
                    // tiles added or removed meanwhile are only seen after the next signal.
                    lock (determinesLockingListOfTiles)
                    {
                        lstTilesCopy.AddRange(m_lstTiles);
                    }

                    // Layer type
                    var tileLayer = m_tileLayer;
                    if (tileLayer == null)
                    {
                        break;
                    }
                    var zoomLevel = tileLayer.m_layerType;

                    for (int i = 0; i < lstTilesCopy.Count; i++)
                    {
                        // Layer type changed?
                        // Stop processing. We have new tiles to download. Old tiles can be forgotten.
                        if (!m_isQueueProcessingEnabled || tileLayer.m_layerType != zoomLevel)
                        {
                            break;
                        }

                        Tile tile = lstTilesCopy[i];
                        // Listen to loaded events.
                        tile.Loaded -= Tile_ThreadProcessingDone;
                        tile.Loaded += Tile_ThreadProcessingDone;

                        // Decoding is staggered per position in the copy: 500 ms plus 100 ms per
                        // index, so index 0 starts at 500 ms and index 3 at 800 ms.
                        tile.BeginDecode(m_nTileDecodeDelay + i * 100);
                        tileLayer.m_activeTilesCount++;
                    }
                }
            }
        }

        internal bool CheckDiskCacheImage(DateTime dtNow, Tile tile)
        {
            if (m_tileLayer != null && m_tileDiskCache != null)
            {
                DateTime dtTile = m_tileDiskCache.GetDownloadTime(tile);
                // Zero ticks means no download time was found, and the tile counts as not cached.
                // A tile in CancelRequested state also returns false.
                if (0 < dtTile.Ticks)
                {
                    if (tile.State != Tile.ENUM_TileState.CancelRequested)
                    {
                        return m_tileDiskCache.AddTile(tile);
                    }   
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        internal void UpdateTileDiskCacheLocation()
        {
            m_tileDiskCache.m_strLocation = m_tileLayer.CoordinateSystem.m_strTileDiskCacheFolder;
            m_tileDiskCache.InitializeFileCacheFiles();
        }
        internal int TilesInQueue()
        {
            return m_nActiveTiles;
        }
        internal void Tile_ThreadProcessingDone(object sender, Tile_LoadedEventArgs e)
        {
            // Process is done

            if (!m_isQueueProcessingEnabled)
            {
                // No longer listen to loaded events.
                e.Source.Loaded -= Tile_ThreadProcessingDone;

                var tileLayer = m_tileLayer;
                if (tileLayer != null)
                {
                    tileLayer.ReleaseTile(e.Source.TileId);
                }
                return;
            }

            // Remove the reference to the tile.
            // First check if state is not cancelled (Cancel all method not called on zoom level change in Maps class):
            if (e.Source.State != Tile.ENUM_TileState.Cancelled)
            {
                e.Source.State = Tile.ENUM_TileState.Loaded;
            }

            int index = -1;
            lock (determinesLockingListOfTiles)
            {
                index = m_lstTiles.IndexOf(e.Source);
                if (0 <= index)
                {
                    m_lstTiles.Remove(e.Source);
                }
            }

            // Only tiles still in the queue are counted down, written to disk (and only when the
            // layer caches images) and reported to the layer.
            if (0 <= index)
            {
                if (!m_tileLayer.m_bCacheImages)
                {
                    e.Cache = false;
                }

                m_nActiveTiles--;

                if (e.Cache)
                {
                    m_tileDiskCache.AddImage(e.Source);
                }

                if (m_tileLayer != null)
                {
                    m_tileLayer.TileLoaded(e.Source);
                }
            }
            else
            {
                // Tile was found from memory cache or maybe it is the fallback tile taken from the lower level.
                lock (m_tileLayer.m_hashtableMemoryCache)
                {
                    e.Source.Loaded -= Tile_ThreadProcessingDone;
                    if (!m_tileLayer.m_hashtableMemoryCache.Contains(e.Source.GetKey()))
                    {
                        m_tileLayer.ReleaseTile(e.Source.TileId);
                    }
                }
            }
        }
    }
}
