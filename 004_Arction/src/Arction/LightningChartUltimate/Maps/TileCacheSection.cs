/*
 * Maps the tiles of one tile layer to PNG files under a disk cache folder, and reads and writes
 * them there. The constructors take a TileFetcher, copy its layer type and call Initialize.
 * Initialize builds layerCacheFolder through CacheFolderUpdate. TileFileCachePath appends the zoom
 * and tile indexes to that folder, and the save, load and timestamp methods all use that path
 * while holding the tile's locker. Saves and loads act only on tiles whose layer type matches
 * layerType, and only while the layer's m_bCacheImages is set. UpdateSelf switches to another
 * fetcher but leaves layerCacheFolder as it was, so CacheFolderUpdate must run again for the
 * folder to follow the new layer.
 */
namespace Arction.LightningChartUltimate.Maps
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;

    class TileCacheSection
    {
        [NonSerialized()]
        string layerCacheFolder; //autoupdate only on purpose
        [NonSerialized()]
        internal string cacheFolder = Path.GetTempPath();
        [NonSerialized()]
        TileLayer tileLayer;
        /// <summary>
        /// Set to layerCacheFolder after a failed save; while the two are equal SaveTileToCache
        /// skips writing, so saves stay off until CacheFolderUpdate produces a different folder.
        /// </summary>
        string cachedReadFile;
        [NonSerialized()]
        TileFetcher tileFetcher;
        [NonSerialized()]
        internal TileLayer.LayerType layerType;

        /// <summary>
        /// With no fetcher, Initialize finds no tile layer, so layerCacheFolder stays null.
        /// </summary>
        public TileCacheSection() { Initialize(); }

        public TileCacheSection(TileFetcher tileFetcher)
        {
            this.tileFetcher = tileFetcher;
            if (this.tileFetcher != null && this.tileFetcher.tileLayer != null)
            {
                layerType = this.tileFetcher.tileLayer.m_layerType;
            }
            Initialize();
        }

        public TileCacheSection(TileFetcher tileFetcher, string pathTempCacheFolder)
        {
            this.tileFetcher = tileFetcher;
            // A null path is replaced by the temporary folder in CacheFolderUpdate, but only once
            // a tile layer is known.
            this.cacheFolder = pathTempCacheFolder;
            if (this.tileFetcher != null && this.tileFetcher.tileLayer != null)
            {
                layerType = this.tileFetcher.tileLayer.m_layerType;
            }

            Initialize();
        }

        void Initialize()
        {
            // CacheFolderUpdate runs first and takes the fetcher's layer itself when tileLayer is
            // null; TileLayerUpdate then takes it only when the layer has an owner with an
            // ownerView.
            CacheFolderUpdate();
            TileLayerUpdate();
        }

        void TileLayerUpdate()
        {
            if (tileFetcher != null && tileFetcher.tileLayer != null && tileFetcher.tileLayer.owner != null && tileFetcher.tileLayer.owner.ownerView != null)
            {
                tileLayer = tileFetcher.tileLayer;
            }
        }

        /// <summary>
        /// Method that updates variables for temporary cache folder.
        /// </summary>
        internal void CacheFolderUpdate()
        {
            if (tileLayer == null && tileFetcher != null)
            {
                tileLayer = tileFetcher.tileLayer;
            }
            if (tileLayer == null)//if cache section is disabled for now.
            {
                return;
            }
            // Map and satellite layers are grouped as "<provider>\<type>\". Other types go under
            // "WB -<type>\" plus two subfolders named from m_bDrawOverMajorWater and
            // m_bInterpolateImages, so each flag combination keeps its own tiles.
            string mapFolderInfo = "";

            if (tileLayer.m_layerType != TileLayer.LayerType.Satellite && tileLayer.m_layerType != TileLayer.LayerType.Map)
            {
                mapFolderInfo = "WB -" + tileLayer.m_layerType + @"\"
                    + (tileLayer.m_fenteToConfig.m_bDrawOverMajorWater ? "arctic_True" : "arctic_False") + @"\"
                    + (tileLayer.m_fenteToConfig.m_bInterpolateImages ? "smooth_True" : "smooth_False") + @"\";
            }
            else
            {
                mapFolderInfo = tileLayer.m_mapProvider + @"\" + tileLayer.m_layerType + @"\";
            }

            if (this.cacheFolder == null)
            {
                this.cacheFolder = Path.GetTempPath();
            }

            // Example: cacheFolder "C:\Temp" gets a backslash inserted before mapFolderInfo, while
            // "C:\Temp\" is used as it is.
            if (!this.cacheFolder.EndsWith(@"\"))
            {
                layerCacheFolder = this.cacheFolder + @"\" + mapFolderInfo;
            }
            else
            {
                layerCacheFolder = this.cacheFolder + mapFolderInfo;
            }
        }

        /// <summary>
        /// Method that returns string with complete path to tile cache.
        /// </summary>
        /// <param name="tile">Tile that information will be returned about.</param>
        /// <returns></returns>
        internal string TileFileCachePath(Tile tile)
        {
            // Example: zoom level 5, yTile 12, xTile 7 gives layerCacheFolder + "5\12-7.png"; the
            // y index comes before x in the file name.
            return this.layerCacheFolder + tile.zoomLevel + @"\" + tile.yTile + @"-" + tile.xTile + @".png";
        }


        /// <summary>
        /// Attempt to write image to file cache
        /// </summary>
        /// <param name="tile"></param>
        public void SaveTileToCache(Tile tile)
        {
            FileStream stream;
            string path;
            if (tile != null && tile.image != null && (tile.state == Tile.TileState.TileAvailable && tile.layerType == this.layerType && this.tileLayer != null) && this.tileLayer.m_bCacheImages)
            {
                path = this.TileFileCachePath(tile);
                stream = null;
                try
                {
                    lock (tile.locker)
                    {
                        // Skips the write while cachedReadFile marks this folder as failed.
                        if ((tile.image != null) && (this.cachedReadFile != this.layerCacheFolder))
                        {
                            int num = 0;
                            bool flag = false;
                            // Opening is retried up to 20 times, 50 ms apart (about one second),
                            // because a reader or another writer may hold the file. The directory
                            // step is repeated only while it keeps throwing.
                            while (num < 20)
                            {
                                try
                                {
                                    if (!flag)
                                    {
                                        string directoryName = Path.GetDirectoryName(path);
                                        if (!Directory.Exists(directoryName))
                                        {
                                            Directory.CreateDirectory(directoryName);
                                        }
                                        flag = true;
                                    }


                                    // FileMode.Create overwrites an existing file, and
                                    // FileShare.None keeps other streams out until the PNG is
                                    // fully written.
                                    stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                                    break;
                                }
                                catch (Exception)
                                {
                                    if (stream != null)
                                    {
                                        stream.Dispose();
                                        stream = null;
                                    }
                                    Thread.Sleep(50);
                                    num++;
                                }
                            }
                            if (stream == null)
                            {
                                // After 20 failed opens, this throw reaches the outer catch, which
                                // marks the folder as failed.
                                throw new FileNotFoundException("Tile cache file fetching failed.");
                            }
                            tile.image.Save(stream, ImageFormat.Png);
                            stream.Flush();
                            stream.Close();
                            stream = null;
                            this.cachedReadFile = null;

                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure, including one inside Save, lands here; the error is reported
                    // only when the layer has a chart.
                    this.cachedReadFile = this.layerCacheFolder;
                    if (this.tileLayer != null && this.tileLayer.chart != null)
                    {
                        this.tileLayer.chart.ReportError(ErrorType.SaveToFileFailed, this.tileLayer, "Message: cache folder not found", exception.StackTrace, false);
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Method that tries to load image from cache file system.
        /// </summary>
        /// <param name="tile">Tile to fetch cache file for.</param>
        /// <returns></returns>
        public bool FindAndBuildImageFromCache(Tile tile)
        {
            // Returns false at once for another layer type, a missing layer, caching turned off or
            // no file. A true result means tile.image was replaced by the decoded file.
            if ((this.layerType != tile.layerType) || (this.tileLayer == null))
            {
                return false;
            }
            if (!this.tileLayer.m_bCacheImages)
            {
                return false;
            }
            string path = TileFileCachePath(tile);
            if (!File.Exists(path))
            {
                return false;
            }
            const int MAX_ATTEMPTS = 20;
            for (int num = 0; num < MAX_ATTEMPTS; num++)
            {
                FileStream stream = null;
                try
                {
                    lock (tile.locker)
                    {
                        // FileShare.Read lets several readers share the file while a writer using
                        // FileShare.None cannot open it.
                        stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                        if (stream != null)
                        {
                            tile.UpdateRootImageThred(false);
                            // The decoded image is copied into a new Bitmap so the stream can be
                            // closed; a GDI+ Image loaded from a stream needs that stream for its
                            // lifetime.
                            using (Image decoded = Image.FromStream(stream))
                            {
                                tile.image = new Bitmap(decoded);
                            }
                            tile.imageOfHigherZoomAvailable = true;
                            stream.Close();
                            return true;
                        }
                    }
                }
                catch (Exception exception2)
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    // A missing file or folder ends the attempts at once; other errors are retried
                    // up to MAX_ATTEMPTS times, 50 ms apart, and then the method returns false.
                    if (!(exception2 is FileNotFoundException) && !(exception2 is DirectoryNotFoundException))
                    {
                        tile.UpdateRootImageThred(true);
                        tile.imageOfHigherZoomAvailable = true;
                        Thread.Sleep(50);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get File modified DateTime
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        internal DateTime GetFileLastModDateTime(Tile tile)
        {
            DateTime time;
            lock (tile.locker)
            {
                // Holds the tile's locker so the time is not read while a save is writing the same
                // path.
                time = File.GetLastWriteTimeUtc(TileFileCachePath(tile));
            }
            return time;
        }

        /// <summary>
        /// Method to update the tile fetcher, tile layer and layer type associated with this class.
        /// </summary>
        /// <param name="tileFetcher">New tile fetcher</param>
        /// <returns></returns>
        internal bool UpdateSelf(TileFetcher tileFetcher)
        {
            // Only a non-null, different fetcher triggers an update, and the return value says
            // whether one happened. tileLayer and layerType follow only if TileLayerUpdate accepts
            // the new layer, which requires an owner with an ownerView.
            if ((tileFetcher != null) && (this.tileFetcher != tileFetcher))
            {
                this.tileFetcher = tileFetcher;
                this.TileLayerUpdate();
                if (this.tileLayer != null)
                {
                    this.layerType = this.tileLayer.m_layerType;
                }
                return true;
            }
            return false;
        }
    }
}
