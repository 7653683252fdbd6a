/*
 * Stores map tile bitmaps as PNG files under a cache root and reads them back, keyed by layer
 * settings, zoom level and tile coordinates. Each cache belongs to a TileProvider. The
 * constructors and SetOwner take the provider's TileLayer, whose type and settings
 * UpdatePathWithBackslash turns into a folder prefix. CreateTileFilename adds zoom and coordinates
 * to that prefix for both AddTileBitmapToCache and GetTileBitmapFromCache. Both lock the Tile
 * object's own bitmap lock and retry file opens that fail. A failed write marks the current
 * prefix, so later writes there are skipped and the error is reported once.
 */
using System;
using System.IO;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    internal class TileDiskCache : IDisposable
    {
        /// <summary>
        /// Cache root. It is the temp folder unless a constructor or
        /// TileProvider.UpdateDiskCacheFolder replaces it, and UpdatePathWithBackslash falls back
        /// to the temp folder again if it is null.
        /// </summary>
        [NonSerialized]
        internal string m_strPath = Path.GetTempPath();

        /// <summary>
        /// Root plus the layer-specific subfolders, ending in a backslash. UpdatePathWithBackslash
        /// sets it only while a TileLayer is known, so it stays null until then.
        /// </summary>
        [NonSerialized]
        private string m_strPathWithBackslash;

        [NonSerialized]
        private TileProvider m_tileProvider;

        /// <summary>
        /// Only tiles whose layer type equals this value are written or read. The constructors and
        /// SetOwner copy it from the owning layer. TileProvider.AddTile overwrites it with the type
        /// of the first tile queued into an empty request list.
        /// </summary>
        [NonSerialized]
        internal TileLayer.LayerType m_layerType;
        [NonSerialized]
        private TileLayer m_tileLayer;

        /// <summary>
        /// Prefix of the folder where the last write failed. While it equals
        /// m_strPathWithBackslash, AddTileBitmapToCache skips writing, so a bad folder gives one
        /// error rather than one per tile. When UpdatePathWithBackslash computes a new prefix it no
        /// longer matches, and writing resumes.
        /// </summary>
        private string m_strLastFetchFailedPath;

        private static Object m_updateLock = new Object();

        public TileDiskCache()
        {
            Construct();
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
        /// This Dispose(bool) method releases the references held by the cache
        /// </summary>
        /// <param name="disposing">false implies called from finalize</param>
        protected virtual void Dispose(bool disposing)
        {
            // Remove references
            m_tileLayer = null;
            m_tileProvider = null;
        }


        /// <summary> 
        /// Destructor 
        /// </summary>
        ~TileDiskCache()
        {
            Dispose(false);
        }

        #endregion //IDisposable 


        /// <summary>
        /// Takes the layer type from the provider's owning layer when there is one; otherwise
        /// m_layerType keeps its default value.
        /// </summary>
        public TileDiskCache(TileProvider tileProvider)
        {
            m_tileProvider = tileProvider;
            if (m_tileProvider != null && m_tileProvider.m_owner != null)
            {
                m_layerType = m_tileProvider.m_owner.m_layerType;
            }
            Construct();
        }

        public TileDiskCache(TileProvider tileProvider, string path)
        {
            m_tileProvider = tileProvider;
            m_strPath = path;
            if (m_tileProvider != null && m_tileProvider.m_owner != null)
            {
                m_layerType = m_tileProvider.m_owner.m_layerType;
            }
            Construct();
        }

        /// <summary>
        /// Shared by the three constructors. UpdatePathWithBackslash also adopts the provider's
        /// owner as m_tileLayer if none is set, so after construction the layer is known whenever
        /// the provider has an owner.
        /// </summary>
        private void Construct()
        {
            UpdatePathWithBackslash();

            SetChartAndTileLayerFromOwner();
        }

        /// <summary>
        /// Assigns the provider's owning layer only when owner, its map and the map's owner all
        /// exist. It never clears m_tileLayer.
        /// </summary>
        private void SetChartAndTileLayerFromOwner()
        {
            if (m_tileProvider != null && m_tileProvider.m_owner != null && m_tileProvider.m_owner.m_map != null && m_tileProvider.m_owner.m_map.m_owner != null)
            {
                this.m_tileLayer = m_tileProvider.m_owner;
            }
        }

        /// <summary>
        /// Builds the folder prefix from the root and the layer. Street and satellite layers use
        /// the layer's m_mapProvider and type. Other layers use a fixed first folder, the type, and
        /// two folders chosen by the m_bDrawOverMajorWater and m_bInterpolateImages flags, so tiles
        /// made with different settings never share files. Does nothing while no layer is known.
        /// </summary>
        internal void UpdatePathWithBackslash()
        {
            if (this.m_tileLayer == null && m_tileProvider != null)
            {
                m_tileLayer = m_tileProvider.m_owner;
            }
            if (this.m_tileLayer != null)
            {
                String strServerName = "";
                if (m_tileLayer.m_layerType == TileLayer.LayerType.Satellite
                    || m_tileLayer.m_layerType == TileLayer.LayerType.Street)
                {
                    strServerName = this.m_tileLayer.m_mapProvider + "\\" + m_tileLayer.m_layerType + "\\";
                }
                else
                {
                    strServerName = "FenteTo" + "\\" + m_tileLayer.m_layerType + "\\" + (m_tileLayer.m_fenteToConfig.m_bDrawOverMajorWater ? "MW" : "noMW") + "\\" + (m_tileLayer.m_fenteToConfig.m_bInterpolateImages ? "Interpolate" : "NoInterpolate") + "\\";
                }

                if (m_strPath == null)
                {
                    m_strPath = Path.GetTempPath();
                }
                // The separator is added only when the root lacks one: roots R and R\ both give
                // R\P\Street\ for a Street layer whose m_mapProvider is P.
                if (!m_strPath.EndsWith("\\"))
                {
                    m_strPathWithBackslash = m_strPath + "\\" + strServerName;
                }
                else
                {
                    m_strPathWithBackslash = m_strPath + strServerName;
                }
                
            }
        }

        /// <summary>
        /// With prefix R\P\Street\, zoom 12, Y 1400 and X 2200 the result is
        /// R\P\Street\12\_tilecache_1400_2200.png. There is one folder per zoom level, and Y comes
        /// before X in the name.
        /// </summary>
        internal string CreateTileFilename(Tile tile)
        {
            //Storage format that avoids a lot of folders and files in the same directory
            return m_strPathWithBackslash + tile.m_iZoomLevel + "\\" + "_tilecache_" + tile.m_iTileY + "_" + tile.m_iTileX + ".png";
        }


        /// <summary>
        /// Writes only when the tile has a bitmap, is marked Fetched, matches m_layerType, and its
        /// layer has m_bCacheImages set, so tiles whose download failed are never written. Errors
        /// are not passed to the caller. They are caught, recorded in m_strLastFetchFailedPath and
        /// reported through the chart's HandleError when the chart reference is valid.
        /// </summary>
        public void AddTileBitmapToCache(Tile tile)
        {
            if (tile != null)
            {
                if (tile.m_bitmap != null && tile.m_fetchStatus == Tile.FetchStatus.Fetched
                    && tile.m_layerType == this.m_layerType && m_tileLayer != null && m_tileLayer.m_bCacheImages)
                {
                    string strFileName = CreateTileFilename(tile);
                    System.IO.FileStream bitmapFileStream = null;
                    try
                    {
                        // The tile's bitmap lock keeps the bitmap from being replaced while it is
                        // encoded and excludes a GetTileBitmapFromCache on the same Tile object.
                        // The bitmap is checked again inside the lock because another thread may
                        // have cleared it after the first check.
                        lock (tile.m_bitmapLock)
                        {
                            if (tile.m_bitmap != null && this.m_strLastFetchFailedPath != this.m_strPathWithBackslash)
                            {

                                int fileOpenCount = 0;
                                bool bCreatedDirectory = false;
                                // Up to 20 attempts 50 ms apart, about one second in all, to wait
                                // out another thread or process holding the file. The directory is
                                // created once; after that only the open is retried.
                                while (fileOpenCount < 20)
                                {
                                    try
                                    {
                                        if (!bCreatedDirectory)
                                        {
                                            string folder = System.IO.Path.GetDirectoryName(strFileName);
                                            if (!System.IO.Directory.Exists(folder))
                                            {
                                                System.IO.Directory.CreateDirectory(folder);
                                            }
                                            bCreatedDirectory = true;
                                        }

                                        // Create truncates an existing file, and FileShare.None
                                        // keeps readers out until the PNG is complete.
                                        bitmapFileStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        if (bitmapFileStream != null)
                                        {
                                            bitmapFileStream.Dispose();
                                            bitmapFileStream = null;
                                        }
                                        System.Threading.Thread.Sleep(50);
                                        fileOpenCount++;
                                    }
                                }
                                if (bitmapFileStream == null)
                                {
                                    // Reached only when all 20 opens failed. The exception goes to
                                    // the outer catch, which marks this folder as failing.
                                    throw new FileNotFoundException("Cannot add tile to cache");
                                }
                                tile.m_bitmap.Save(bitmapFileStream, System.Drawing.Imaging.ImageFormat.Png);

                                bitmapFileStream.Flush();
                                bitmapFileStream.Close();
                                bitmapFileStream = null;
                                m_strLastFetchFailedPath = null;
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        m_strLastFetchFailedPath = this.m_strPathWithBackslash;

                        //show error about this just once
                        if (m_tileLayer != null && ExtensionsClass.IsValidRef(m_tileLayer.m_chart, false))
                        {
                            m_tileLayer.m_chart.HandleError(ErrorType.SaveToFileFailed, this.m_tileLayer, "Could not save map tile to cache. Please update cache folder.", err.StackTrace, false);
                        }
                    }
                    finally
                    {
                        // Closes the stream if Save or Flush threw after the file was opened.
                        if (bitmapFileStream != null)
                        {
                            bitmapFileStream.Close();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns true after replacing the tile's bitmap with one decoded from its cache file.
        /// Returns false without touching the tile when the layer type differs, no layer is known,
        /// caching is off or the file does not exist. A file or folder that disappears between the
        /// check and the open also gives false.
        /// </summary>
        public bool GetTileBitmapFromCache(Tile tile)
        {	
            if (this.m_layerType == tile.m_layerType)
            {
                if (m_tileLayer != null)
                {
                    if (!m_tileLayer.m_bCacheImages)
                    {
                        return false;
                    }

                    string strFileName = CreateTileFilename(tile);
                    if (!File.Exists(strFileName))
                    {
                        return false;
                    }

                    Exception fileException = null;
                    int fileOpenCount = 0;
                    // Other failures, such as the file being held open by a writer with
                    // FileShare.None or a decode error, are retried up to 20 times 50 ms apart.
                    // After the last attempt the method returns false.
                    while (fileOpenCount < 20)
                    {
                        System.IO.FileStream bitmapFileStream = null;
                        try
                        {
                            lock (tile.m_bitmapLock)
                            {
                                //Open the file in read-only mode
                                bitmapFileStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Open,
                                                                     System.IO.FileAccess.Read, System.IO.FileShare.Read);

                                if (bitmapFileStream != null)
                                {
                                    //Load drawing stream
                                    tile.DisposeBitmap(false);
                                    using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(bitmapFileStream))
                                    {
                                        // Copying into a new Bitmap detaches it from the stream. A
                                        // GDI+ image made with FromStream needs its stream kept
                                        // open, and this stream is closed just below.
                                        tile.m_bitmap = new System.Drawing.Bitmap(decoded);
                                    }
                                    tile.m_bRefreshTexture = true;

                                    bitmapFileStream.Close();

                                    return true;
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            if (err is FileNotFoundException || err is DirectoryNotFoundException)
                            {
                                break;
                            }
                            else
                            {
                                if (bitmapFileStream != null)
                                {
                                    bitmapFileStream.Close();
                                }
                                // The tile's bitmap is released before the next attempt, so a
                                // failed decode leaves no half-loaded image behind.
                                tile.DisposeBitmap(true);
                                tile.m_bRefreshTexture = true;
                                System.Threading.Thread.Sleep(50);
                                fileException = err;
                            }
                        }
                        fileOpenCount++;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the file time under the tile's bitmap lock, so it is not taken while this cache
        /// writes that file. For a missing file .NET returns 1601-01-01 UTC instead of throwing,
        /// which TileProvider.TileFromCache then treats as a very old file.
        /// </summary>
        internal DateTime GetTileLastWriteTimeUTC(Tile tile)
        {
            DateTime dtFetchTime;
            lock (tile.m_bitmapLock)
            {
                dtFetchTime = System.IO.File.GetLastWriteTimeUtc(CreateTileFilename(tile));
            }
            return dtFetchTime;
        }

        /// <summary>
        /// Returns true only for a non-null provider different from the current one. Then the layer
        /// and m_layerType are taken from it again. The folder prefix is not recomputed here.
        /// </summary>
        internal bool SetOwner(TileProvider ownerNode)
        {
            if (ownerNode != null)
            {
                if (this.m_tileProvider != ownerNode)
                {
                    this.m_tileProvider = ownerNode;
                    SetChartAndTileLayerFromOwner();
                    if (this.m_tileLayer != null)
                    {
                        this.m_layerType = this.m_tileLayer.m_layerType;
                    }
                    return true;
                }
            }
            return false;
        }

    }
}
