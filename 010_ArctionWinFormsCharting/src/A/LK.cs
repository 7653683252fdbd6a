/*
 * Stores and loads map tile images as PNG files in a disk cache for one tile layer. The
 * constructors take a service whose layer supplies the layer type. P builds the layer folder from
 * a base folder, which is the temp path unless one is given, and Q maps each tile to
 * folder/SQB/RQB/QQB.png. T writes a tile image and U reads one back; both run under the tile's
 * own UQB lock and retry a locked file up to 20 times at 50 ms steps. AB swaps in a new service
 * and rebuilds the folder and type, which lets writes resume once the folder differs from one that
 * failed.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Arction.RenderingDefinitions;

namespace A
{
    internal class LK : IDisposable
    {
        /// <summary>
        /// Base cache folder; P falls back to the temp path again if this is null.
        /// </summary>
        [NonSerialized]
        internal string A = Path.GetTempPath();
        /// <summary>
        /// Folder this layer's tiles are written to and read from, built by P; it stays null while
        /// no layer is known.
        /// </summary>
        [NonSerialized]
        private string m_layerFolder;
        [NonSerialized]
        private QK m_mapService;
        /// <summary>
        /// Layer type that a tile's WPB must match before T or U touches the tile; taken from the
        /// service's layer.
        /// </summary>
        [NonSerialized]
        internal TileLayer.LayerType H;
        [NonSerialized]
        private TileLayer m_layer;

        /// <summary>
        /// Set to the layer folder after a failed write so later writes to that same folder are
        /// skipped; a successful write clears it.
        /// </summary>
        private string m_failedFolder;

        public LK() { Initialize(); }
        public LK(QK mapService) { this.m_mapService = mapService; if (this.m_mapService != null && this.m_mapService.A != null) { this.H = this.m_mapService.A.m_layerType; } Initialize(); }
        /// <summary>
        /// The given folder replaces the temp path default before Initialize builds the layer
        /// folder from it.
        /// </summary>
        public LK(QK mapService, string cacheFolder) { this.m_mapService = mapService; this.A = cacheFolder; if (this.m_mapService != null && this.m_mapService.A != null) { this.H = this.m_mapService.A.m_layerType; } Initialize(); }

        static Object s_lockObject = new Object();
        /// <summary>
        /// L(true) drops the service and layer references, after which T and U do nothing, as both
        /// need a layer.
        /// </summary>
        public void Dispose() { GC.SuppressFinalize(this); L(true); }
        protected virtual void L(bool disposing) { this.m_layer = null; this.m_mapService = null; }
        private void Initialize()
        {
            // P already takes the layer from the service; AttachLayer only assigns it again when
            // its ISB.M chain is present.
            P();
            AttachLayer();
        }
        private void AttachLayer()
        {
            if (m_mapService != null && m_mapService.A != null && m_mapService.A.ISB != null && m_mapService.A.ISB.M != null) { m_layer = m_mapService.A; }
        }

        internal void P()
        {
            if (m_layer == null && m_mapService != null) { m_layer = m_mapService.A; }
            if (m_layer != null)
            {
                string sLayer = "";
                // Only Satellite and OpenStreetMap get a provider/type subfolder; other types
                // write straight into the base folder.
                if (m_layer.m_layerType == TileLayer.LayerType.Satellite || m_layer.m_layerType == TileLayer.LayerType.OpenStreetMap)
                {
                    // With Satellite this gives the provider name, then Satellite, with a trailing
                    // separator, so the folder becomes A/provider/Satellite/.
                    sLayer = Path.Combine(m_layer.m_mapProvider.ToString(), m_layer.m_layerType.ToString()) + Path.DirectorySeparatorChar;
                }
                if (A == null) { A = Path.GetTempPath(); }

                m_layerFolder = Path.Combine(A, sLayer);
            }
        }

        /// <summary>
        /// P must have set m_layerFolder first, since Path.Combine rejects a null part.
        /// </summary>
        internal string Q(Tile tile) { return Path.Combine(m_layerFolder, tile.SQB.ToString(), tile.RQB.ToString(), tile.QQB.ToString() + ".png"); }

        public void T(Arction.WinForms.Charting.Maps.Tile tile)
        {
            // Only loaded images (TY set, state IK.H) of this layer type are saved, and only when
            // the layer caches images.
            if (tile != null && tile.TY != null && tile.YQB == Tile.IK.H && tile.WPB == H && m_layer != null && m_layer.m_bCacheImages)
            {
                string sFile = Q(tile);

                FileStream oFile = null;
                try
                {
                    lock (tile.UQB)
                    {
                        if (tile.TY != null && m_failedFolder != m_layerFolder)
                        {
                            // Up to 20 tries 50 ms apart, about one second of waiting, before
                            // giving up.
                            int cnt = 0;
                            bool bDirCreated = false;
                            //try to write to file int 50mS intervals and check if no system file lock exists.
                            while (cnt < 20)
                            {
                                try
                                {
                                    if (!bDirCreated)//check only once
                                    {
                                        //Create tile folder if it does not exist already.
                                        string sDirectory = Path.GetDirectoryName(sFile);
                                        if (!Directory.Exists(sDirectory)) { Directory.CreateDirectory(sDirectory); }
                                        bDirCreated = true;
                                    }
                                    // FileMode.Create overwrites an existing tile, and
                                    // FileShare.None keeps readers out until the stream is closed.
                                    oFile = new FileStream(sFile, FileMode.Create, FileAccess.Write, FileShare.None);
                                    break;
                                }
                                catch (Exception)
                                {
                                    if (oFile != null) { oFile.Dispose(); oFile = null; }
                                    Thread.Sleep(50);
                                    cnt++;
                                }
                            }
                            // Thrown so that the outer catch records the failed folder and reports
                            // it.
                            if (oFile == null) { throw new FileNotFoundException("Cannot create tile cache file."); }

                            tile.TY.Save(oFile, ImageFormat.Png);

                            oFile.Flush();
                            oFile.Close();
                            oFile = null;
                            m_failedFolder = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Marks the folder as failing, so T skips writes here until the layer folder
                    // changes.
                    m_failedFolder = m_layerFolder;
                    // The message goes to the layer's O only when ExtensionsClass.SB accepts it.
                    if (m_layer != null && ExtensionsClass.SB(m_layer.O, false))
                    {
                        m_layer.O.GJC(MessageSeverity.Information, MessageType.SaveToFileFailed, m_layer, "Failed writing to tile cache file.", ex.StackTrace, false, ex);
                    }
                }
                finally
                {
                    if (oFile != null) { oFile.Close(); }
                }
            }
        }
        #region Load from file
        public bool U(Arction.WinForms.Charting.Maps.Tile tile)
        {
            // tile must not be null, since its WPB is read before any check.
            if (H == tile.WPB && m_layer != null)
            {
                if (!m_layer.m_bCacheImages) { return false; }
                
                string sFile = Q(tile);

                // A missing file ends here with false instead of running the retry loop.
                if (!File.Exists(sFile)) { return false; }

                Exception oException = null;

                int cnt = 0;
                //try to read the file int 50mS intervals and check if no system file lock exists.
                while (cnt < 20)
                {
                    FileStream oFile = null;
                    try
                    {
                        lock (tile.UQB)
                        {
                            // FileShare.Read admits other readers but fails while a writer holds
                            // the file, and the retry loop waits that out.
                            oFile = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.Read);

                            if (oFile != null)
                            {
                                tile.AFE(false);

                                // The image is copied from the decoded one, so it does not need
                                // the stream, which is closed below.
                                using (Image decoded = Image.FromStream(oFile))
                                    tile.TY = new Bitmap(decoded);


                                // TQB is set both on success and on each failed try.
                                tile.TQB = true;
                                oFile.Close();

                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (oFile != null) { oFile.Close(); oFile = null; }
                        //really no such directory
                        if (ex is FileNotFoundException || ex is DirectoryNotFoundException) { break; }

                        // Other errors, such as a lock held by a writer, mark the tile through
                        // AFE(true) and are retried after 50 ms; after 20 failures the method
                        // returns false.
                        tile.AFE(true);

                        tile.TQB = true;

                        Thread.Sleep(50);
                        oException = ex;
                        cnt++;
                    }
                }
            }
            return false;
        }
        #endregion
        #region Last write time

        /// <summary>
        /// Returns the date and time the directory or file was last written to in UTC format.
        /// </summary>
        /// <returns>The date and time the directory or file was last written to.</returns>
        internal DateTime V(Arction.WinForms.Charting.Maps.Tile tile) { lock (tile.UQB) { return File.GetLastWriteTimeUtc(Q(tile)); } }

        #endregion
        /// <summary>
        /// Returns true only when a different non-null service is attached, refreshing the layer,
        /// its folder and its type.
        /// </summary>
        internal bool AB(QK mapService) { if (mapService != null && m_mapService != mapService) { m_mapService = mapService; m_layer = null; Initialize(); if (m_layer != null) { H = m_layer.m_layerType; } return true; } return false; }


    }


}//end of namespace
