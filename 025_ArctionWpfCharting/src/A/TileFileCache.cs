/*
 * Keeps map tile images on disk as PNG files, under a folder built from a root path plus, for
 * Satellite and Street layers, the provider and layer type. The constructors bind the cache to the
 * owner's A layer, take its layer type, and compute the folder. SaveTile and LoadTile then map
 * each tile to a file name from its TEB, SEB and REB values and copy the image held in UEB to or
 * from that file. Both lock on the tile's WEB object and retry a busy file up to 20 times, 50 ms
 * apart.
 */
using System;
using Arction.Wpf.Charting;

namespace A
{
    internal class TileFileCache : IDisposable
    {
        [NonSerialized]
        private string m_cacheFolder;
        [NonSerialized]
        private KF m_owner;
        [NonSerialized]
        internal Arction.Wpf.Charting.Maps.TileLayer.LayerType m_layerType;
        [NonSerialized]
        private Arction.Wpf.Charting.Maps.TileLayer m_tileLayer;
        /// <summary>
        /// After a failed save this holds the folder that failed, so later saves are skipped until
        /// UpdateCacheFolder yields a different folder; a successful save resets it to null.
        /// </summary>
        private string m_lastCacheBase;
        [NonSerialized]
        internal string m_cacheRoot = System.IO.Path.GetTempPath();

        /// <summary>
        /// Without an owner no tile layer is found, so m_cacheFolder stays null and file names
        /// start with the tile values alone.
        /// </summary>
        public TileFileCache()
        {
            initialize();
        }

        public TileFileCache(KF owner)
        {
            this.m_owner = owner;
            if (this.m_owner != null && this.m_owner.A != null)
            {
                m_layerType = this.m_owner.A.m_layerType;
            }
            initialize();
        }

        /// <summary>
        /// A null cacheRoot is allowed here; UpdateCacheFolder replaces it with the temp path.
        /// </summary>
        public TileFileCache(KF owner, string cacheRoot)
        {
            this.m_owner = owner;
            this.m_cacheRoot = cacheRoot;
            if (this.m_owner != null && this.m_owner.A != null)
            {
                m_layerType = this.m_owner.A.m_layerType;
            }
            initialize();
        }

        private static object s_syncRoot = new object();

        /// <summary>
        /// Only drops the layer and owner references; there are no files or streams held open
        /// between calls.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            m_tileLayer = null;
            this.m_owner = null;
        }

        private void initialize()
        {
            UpdateCacheFolder();
            updateTileLayer();
        }

        private void updateTileLayer()
        {
            if (this.m_owner != null && this.m_owner.A != null && this.m_owner.A.KGB != null && this.m_owner.A.KGB.F != null)
            {
                m_tileLayer = this.m_owner.A;
            }
        }

        /// <summary>
        /// Example: with a root R lacking the trailing DM.C(7580) separator and a Street layer, the
        /// folder becomes R, separator, provider, separator, "Street", separator. Any other layer
        /// type gets no subfolder and writes straight into the root.
        /// </summary>
        internal void UpdateCacheFolder()
        {
            if (m_tileLayer == null && this.m_owner != null)
            {
                m_tileLayer = this.m_owner.A;
            }
            if (m_tileLayer != null)
            {
                string subFolder = "";
                if (m_tileLayer.m_layerType == Arction.Wpf.Charting.Maps.TileLayer.LayerType.Satellite || m_tileLayer.m_layerType == Arction.Wpf.Charting.Maps.TileLayer.LayerType.Street)
                {
                    subFolder = m_tileLayer.m_mapProvider.ToString() + DM.C(7580) + m_tileLayer.m_layerType.ToString() + DM.C(7580);
                }
                if (m_cacheRoot == null)
                {
                    m_cacheRoot = System.IO.Path.GetTempPath();
                }
                if (!m_cacheRoot.EndsWith(DM.C(7580)))
                {
                    m_cacheFolder = m_cacheRoot + DM.C(7580) + subFolder;
                    return;
                }
                m_cacheFolder = m_cacheRoot + subFolder;
            }
        }

        /// <summary>
        /// m_cacheFolder already ends with the separator or is empty, so the tile values are
        /// appended directly; a null folder is treated as empty by string.Concat.
        /// </summary>
        internal string GetTargetFileName(Arction.Wpf.Charting.Maps.Tile tile)
        {
            string[] parts = new string[7];
            parts[0] = m_cacheFolder;
            parts[1] = tile.TEB.ToString();
            parts[2] = DM.C(45426);
            parts[3] = tile.SEB.ToString();
            parts[4] = DM.C(45451);
            parts[5] = tile.REB.ToString();
            parts[6] = DM.C(20130);
            return string.Concat(parts);
        }

        public void SaveTile(Arction.Wpf.Charting.Maps.Tile tile)
        {
            // Saves only a finished tile (AFB equal to DF.H) whose layer type matches this cache,
            // and only while the layer has image caching switched on.
            if (tile != null && tile.UEB != null && tile.AFB == Arction.Wpf.Charting.Maps.Tile.DF.H && tile.SBB == m_layerType && m_tileLayer != null && m_tileLayer.m_bCacheImages)
            {
                string fileName = GetTargetFileName(tile);
                System.IO.FileStream writer = null;
                try
                {
                    lock (tile.WEB)
                    {
                        // UEB is checked again inside the lock because another thread may have
                        // cleared it between the first check and taking the lock.
                        if (tile.UEB != null && m_lastCacheBase != m_cacheFolder)
                        {
                            int attempt = 0;
                            bool bFolderChecked = false;
                            // The folder is created on the first pass only; later passes retry
                            // just the open, which can fail while another stream holds the file.
                            while (attempt < 20)
                            {
                                try
                                {
                                    if (!bFolderChecked)
                                    {
                                        string sFolder = System.IO.Path.GetDirectoryName(fileName);
                                        if (!System.IO.Directory.Exists(sFolder))
                                        {
                                            System.IO.Directory.CreateDirectory(sFolder);
                                        }
                                        bFolderChecked = true;
                                    }
                                    writer = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                                    break;
                                }
                                catch (Exception)
                                {
                                    if (writer != null)
                                    {
                                        writer.Dispose();
                                        writer = null;
                                    }
                                    System.Threading.Thread.Sleep(50);
                                    attempt++;
                                }
                            }
                            if (writer == null)
                            {
                                // Thrown after all 20 tries fail, roughly one second of waiting;
                                // the outer catch turns it into the skip state and an information
                                // message.
                                throw new System.IO.FileNotFoundException(DM.C(45377));
                            }
                            tile.UEB.Save(writer, System.Drawing.Imaging.ImageFormat.Png);
                            writer.Flush();
                            writer.Close();
                            writer = null;
                            m_lastCacheBase = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Marks this folder as failed; saves stay off until the folder changes or a
                    // save succeeds.
                    m_lastCacheBase = m_cacheFolder;
                    if (m_tileLayer != null && ExtensionsClass.TB(m_tileLayer.H, false))
                    {
                        m_tileLayer.H.CIC(MessageSeverity.Information, MessageType.SaveToFileFailed, m_tileLayer, DM.C(45454), e.StackTrace, false, e);
                    }
                }
                finally
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false on a layer type mismatch, no tile layer, caching switched off, or no file;
        /// true only once the image is loaded.
        /// </summary>
        public bool LoadTile(Arction.Wpf.Charting.Maps.Tile tile)
        {
            if (m_layerType == tile.SBB && m_tileLayer != null)
            {
                if (!m_tileLayer.m_bCacheImages)
                {
                    return false;
                }
                string fileName = GetTargetFileName(tile);
                if (!System.IO.File.Exists(fileName))
                {
                    return false;
                }
                int attempt = 0;
                while (attempt < 20)
                {
                    System.IO.FileStream reader = null;
                    try
                    {
                        lock (tile.WEB)
                        {
                            // FileShare.Read lets other readers open the same file but makes a
                            // concurrent write fail and retry.
                            reader = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                            tile.TOD(false);
                            // The decoded image is copied into a new Bitmap and then disposed, so
                            // UEB does not depend on the stream that is closed right after.
                            using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(reader))
                            {
                                tile.UEB = new System.Drawing.Bitmap(loaded);
                            }
                            tile.VEB = true;
                            reader.Close();
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        if (reader != null)
                        {
                            reader.Close();
                        }
                        // A file or folder deleted after the Exists check is not retried, since
                        // waiting would not bring it back.
                        if (e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException)
                        {
                            break;
                        }
                        // Other errors, such as a locked or partly written file, mark the tile
                        // with TOD(true) and VEB before the next try.
                        tile.TOD(true);
                        tile.VEB = true;
                        System.Threading.Thread.Sleep(50);
                        attempt++;
                    }
                }
            }
            return false;
        }

        internal DateTime GetLastWriteTimeUtc(Arction.Wpf.Charting.Maps.Tile tile)
        {
            // Locking on WEB keeps the time read from racing a save or load of the same tile.
            lock (tile.WEB)
            {
                return System.IO.File.GetLastWriteTimeUtc(GetTargetFileName(tile));
            }
        }

        internal bool SetOwner(KF owner)
        {
            // Returns true only for a new non-null owner; the layer type is refreshed only if
            // updateTileLayer finds a layer with KGB and F set.
            if (owner != null && this.m_owner != owner)
            {
                this.m_owner = owner;
                updateTileLayer();
                if (m_tileLayer != null)
                {
                    m_layerType = m_tileLayer.m_layerType;
                }
                return true;
            }
            return false;
        }
    }
}
