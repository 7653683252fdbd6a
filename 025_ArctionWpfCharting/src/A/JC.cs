// Written from its callers: one loading task of a tile layer (012's TileLayer keeps one per worker thread, hands
// tiles to them round-robin and wakes them). The task's thread takes each queued tile from the disk cache (the map's
// tile cache folder) or else from its server, and hands it back to the layer (TileLayer.AHD); a lost tile is marked
// J, and a server's refusal is reported to the layer (TileLayer.OKD).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Arction.Wpf.Charting.Maps;

namespace A
{
    internal class JC
    {
        /// <summary>The layer the task loads tiles for.</summary>
        internal TileLayer A;

        internal WebProxy m_webProxy;

        private readonly List<Tile> m_tiles = new List<Tile>(100);

        private readonly object m_lock = new object();

        private ManualResetEvent m_wakeUp;

        private Thread m_thread;

        private volatile bool m_bRunning;

        private int m_iPending;

        private string m_strCacheFolder;

        /// <summary>Download time-out in ms; each further tile of a pass may take 100 ms longer.</summary>
        private const int DownloadTimeout = 10000;

        internal JC(TileLayer layer, int index)
        {
            O(layer);
            EB();
            m_bRunning = true;
            m_wakeUp = new ManualResetEvent(false);
            m_thread = new Thread(Run);
            m_thread.Name = "Tile load thread " + index;
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        /// <summary>Sets the layer; true when it changed.</summary>
        internal bool O(TileLayer layer)
        {
            if (A == layer)
                return false;
            A = layer;
            return true;
        }

        /// <summary>Takes the disk cache folder from the layer's map again.</summary>
        internal void EB()
        {
            string folder = A != null && A.ULB != null ? A.ULB.m_strTileDiskCacheFolder : null;
            m_strCacheFolder = string.IsNullOrEmpty(folder) ? Path.GetTempPath() : folder;
        }

        /// <summary>Queues a tile (a tile of the same place and zoom is queued once).</summary>
        internal void P(Tile tile)
        {
            lock (m_lock)
            {
                foreach (Tile queued in m_tiles)
                {
                    if (queued.XNB == tile.XNB && queued.YNB == tile.YNB && queued.NMB == tile.NMB && queued.RR == tile.RR)
                        return;
                }
                m_tiles.Add(tile);
            }
        }

        /// <summary>Wakes the thread to load the queued tiles.</summary>
        internal void V()
        {
            lock (m_lock)
            {
                m_iPending = m_tiles.Count;
            }
            if (m_wakeUp != null)
                m_wakeUp.Set();
        }

        /// <summary>Empties the queue; with bMarkForReload the tiles are marked to be made again.</summary>
        internal void T(bool bMarkForReload)
        {
            lock (m_lock)
            {
                if (bMarkForReload)
                {
                    foreach (Tile tile in m_tiles)
                        tile.EOB = Tile.TI.C;
                }
                m_tiles.Clear();
            }
        }

        /// <summary>Removes a tile from the queue.</summary>
        internal void U(Tile tile)
        {
            lock (m_lock)
            {
                m_tiles.Remove(tile);
            }
        }

        /// <summary>Cancels the queued tiles and empties the queue.</summary>
        internal void AB()
        {
            lock (m_lock)
            {
                foreach (Tile tile in m_tiles)
                    tile.WJD(false);
                m_tiles.Clear();
            }
        }

        /// <summary>Stops the thread.</summary>
        internal void Q()
        {
            m_bRunning = false;
            if (m_wakeUp != null)
                m_wakeUp.Set();
        }

        /// <summary>Tiles of the last pass not loaded yet.</summary>
        internal int FB()
        {
            return m_iPending;
        }

        private string CacheFileName(Tile tile)
        {
            return Path.Combine(m_strCacheFolder, tile.RR.ToString(), tile.NMB.ToString(), tile.XNB.ToString(), tile.YNB + ".png");
        }

        /// <summary>
        /// Takes the tile's image from the disk cache; false when the disk does not hold it or it is to be fetched
        /// again: a street or satellite tile when it is marked to be made again, a weather tile in real-time mode
        /// when its file is older than the refresh interval (times the update threshold) before lastUpdate.
        /// </summary>
        internal bool DB(DateTime lastUpdate, Tile tile)
        {
            if (A == null || tile == null)
                return false;
            string fileName = CacheFileName(tile);
            if (!File.Exists(fileName))
                return false;
            bool weather = tile.RR != TileLayer.LayerType.Satellite && tile.RR != TileLayer.LayerType.Street;
            FenteToOptions options = A.m_fenteToConfig;
            bool reload;
            if (weather)
            {
                double ageMilliseconds = (lastUpdate.ToUniversalTime() - File.GetLastWriteTimeUtc(fileName)).TotalMilliseconds;
                reload = options != null && options.m_bRealTime && options.m_iRefreshInterval * 1000.0 * options.m_fAutoUpdateThreshold < ageMilliseconds;
            }
            else
            {
                reload = tile.EOB == Tile.TI.C;
            }
            if (reload)
                return false;
            try
            {
                System.Drawing.Image image;
                using (FileStream stream = File.OpenRead(fileName))
                {
                    MemoryStream data = new MemoryStream();
                    stream.CopyTo(data);
                    data.Position = 0;
                    image = System.Drawing.Image.FromStream(data);
                }
                lock (tile.AOB)
                {
                    tile.ZDB = image;
                    tile.ZNB = true;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void WriteToCache(Tile tile)
        {
            try
            {
                string fileName = CacheFileName(tile);
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                lock (tile.AOB)
                {
                    if (tile.ZDB != null)
                        tile.ZDB.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception)
            {
                // A cache that cannot be written only costs a new download next time.
            }
        }

        private void Run()
        {
            while (m_bRunning)
            {
                m_wakeUp.WaitOne();
                if (!m_bRunning)
                    return;
                m_wakeUp.Reset();

                List<Tile> pass;
                lock (m_lock)
                {
                    pass = new List<Tile>(m_tiles);
                }
                m_iPending = pass.Count;
                TileLayer layer = A;
                if (layer == null)
                    continue;
                TileLayer.LayerType layerType = layer.m_layerType;
                WebProxy proxy = m_webProxy != null && m_webProxy.Address != null ? m_webProxy : null;

                for (int i = 0; i < pass.Count; i++)
                {
                    // A change of layer type or a stop ends the pass: old downloads are not wanted.
                    if (!m_bRunning || layer.m_layerType != layerType)
                        break;
                    Tile tile = pass[i];
                    lock (m_lock)
                    {
                        if (!m_tiles.Contains(tile))
                            continue;
                    }
                    bool loaded = DB(layer.ANB, tile);
                    if (!loaded)
                    {
                        loaded = tile.Download(proxy, DownloadTimeout + i * 100);
                        if (loaded && layer.m_bCacheImages)
                            WriteToCache(tile);
                        if (!loaded && tile.m_statusCode != HttpStatusCode.OK)
                            layer.OKD(tile.m_statusCode);
                    }
                    lock (m_lock)
                    {
                        m_tiles.Remove(tile);
                    }
                    m_iPending--;
                    if (loaded)
                    {
                        tile.EOB = Tile.TI.F;
                        layer.AHD(tile);
                    }
                    else
                    {
                        tile.EOB = Tile.TI.J;
                    }
                }
            }
        }
    }
}
