using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System.Collections.Generic;
using System.IO;  //Directory, Path, File
using System.Threading;
using System.Net;
using A;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// Class to write certain map area and zoom levels to file system folder.
    /// </summary>
    [Serializable()]
    [Description("Class to write certain map area and zoom levels to file system folder.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class TileCacheWriter : IChartNode, A.A
    {
        #region fetchTiles

        /// <summary>
        /// Method to start writing tiles from current view and zoom level.
        /// </summary>
        /// <param name="dLonMin">Minimal longitude.</param>
        /// <param name="dLonMax">Maximal longitude.</param>
        /// <param name="dLatMin">Minimal latitude.</param>
        /// <param name="dLatMax">Maximal latitude.</param>
        /// <param name="startZoomLevel">Start zoom level.</param>
        /// <param name="endZoomLevel">End zoom level.</param>
        /// <param name="layerType">Type of tile layer Street or Satellite maps.</param>
        /// <returns>True is returned if specified input parameters are valid othrwise False.</returns>
        public bool StartWriting(double dLonMin, double dLonMax, //Max and Min longitude in degrees.
                                 double dLatMin, double dLatMax, //Max and Min latitude in degrees.
                                 int startZoomLevel, //Start zoom level.
                                 int endZoomLevel, //End zoom level.
                                 TileLayer.LayerType layerType) //Layer type (street, satellite..
        {
            // Stopping first keeps a second fetch thread from running against the same tile list
            // and counters.
            StopWriting(); //Stop any current fetching first.
            if ((layerType != TileLayer.LayerType.Satellite )&& 
                (layerType != TileLayer.LayerType.Street))
            { //Only street and satellite imagery supported.
                return false;
            }

            // Each layer type gets its own subfolder under the cache folder, so street and
            // satellite tiles never overwrite each other.
            m_cacheFolder = cachefolder + DM.C(45321) + layerType.ToString() + DM.C(7580);
            m_layerType = layerType;
            //Precaution to handle swapped max and min values.
            dLatitudeMin = Math.Min(dLatMin, dLatMax);
            dLatitudeMax = Math.Max(dLatMin, dLatMax);
            dLongitudeMin = Math.Min(dLonMin, dLonMax);
            dLongitudeMax = Math.Max(dLonMin, dLonMax);
            // maxLat is the latitude where the square Web Mercator projection ends, about 85.05
            // degrees, so tiles beyond it do not exist.
            if (dLatitudeMin < -maxLat)
                dLatitudeMin = -maxLat - 0.01;
            if (maxLat < dLatitudeMax)
                dLatitudeMax = maxLat;
            if (dLongitudeMin < -180)
                dLongitudeMin = -180;
            if (180 < dLongitudeMax)
                dLongitudeMax = 180;

            // Zoom bounds may be given in either order. They are clamped to 0..23, and negative or
            // too-high values are pulled into range instead of rejected.
            nZoomMin = Math.Min(startZoomLevel, endZoomLevel);
            nZoomMax = Math.Max(startZoomLevel, endZoomLevel);
            if (nZoomMin < 0)
                nZoomMin = 0;
            if (23 < nZoomMax)
                nZoomMax = 23;
            //Start from the lowest zoom level.
            zoomCurrent = nZoomMin;

            //Kick off.
            m_tilesLoading.Clear();
            // The list must be compiled before the total is known and before the thread starts, so
            // the first wake-up has tiles to fetch.
            compileTilesList(true); //'true' tells that fetch should start from the first tile of the area.
            // The total counts the tiles of the requested area at each zoom level.
            m_nTilesTotal = getTilesTotal(nZoomMin, nZoomMax);
            m_nTilesFetched = 0;
            startFetchingTiles();
            // The fetch thread waits on this event, and nothing is fetched until it is set.
            threadEvent.Set(); //enable fetch thread.
            return true;
        }

        /// <summary>
        /// Method to stop tile writing.
        /// </summary>
        public void StopWriting()
        {
            // The fetch thread checks isRunning after each wake-up, so clearing it alone does not
            // stop a thread that is blocked waiting.
            isRunning = false; //Disable fetchThread.
            stopRefreshTimer();
            if (threadEvent != null)
            {
                threadEvent.Set(); //Wake up thread to notice that isRunning = false.
            }
        }

        /// <summary>
        /// Sums the tiles of the requested area per level, its corners clamped as compileTilesList
        /// clamps them.
        /// </summary>
        private int getTilesTotal(int startZoomLevel, int endZoomLevel)
        {
            long nTD = 0;

            for (int i = startZoomLevel; i <= endZoomLevel; i++)
            {
                System.Drawing.Point tileMin = Tile.CPD(dLongitudeMin, dLatitudeMax, i);
                System.Drawing.Point tileMax = Tile.CPD(dLongitudeMax, dLatitudeMin, i);
                int tilesPerLevel = Tile.EPD(i) - 1;
                nTD += (long)(Math.Min(tileMax.X, tilesPerLevel) - tileMin.X + 1) * (Math.Min(tileMax.Y, tilesPerLevel) - tileMin.Y + 1);
            }
            return (int)Math.Min(nTD, int.MaxValue);
        }

        /// <summary>
        /// Adds up to FETCH_LOOP_MAXIMUM tiles per call. currentMin_X/Y carry the resume position
        /// between calls, and a call with false continues where the last batch stopped.
        /// </summary>
        private void compileTilesList(bool bStartFromOrigo)
        {
            //Calculate tile range in X and Y directions..
            System.Drawing.Point tileMin = Tile.CPD(dLongitudeMin, dLatitudeMax, zoomCurrent);
            // The top-left corner uses max latitude and the bottom-right uses min latitude,
            // because tile Y grows southwards.
            System.Drawing.Point tileMax = Tile.CPD(dLongitudeMax, dLatitudeMin, zoomCurrent);
            //Minmize range in x and Y direction
            int tilesPerLevel = Tile.EPD(zoomCurrent) - 1;
            // Clamping to the last tile index keeps the far edge (180 degrees, minimum latitude)
            // from producing an index one past the grid.
            if (tilesPerLevel < tileMax.X) tileMax.X = tilesPerLevel;
            if (tilesPerLevel < tileMax.Y) tileMax.Y = tilesPerLevel;
            if (bStartFromOrigo)
            {
                currentMin_X = tileMin.X;
                currentMin_Y = tileMin.Y;
            }

            //Compile tile list.
            int nTileCount = 0;
            if (zoomCurrent <= nZoomMax)
                nTileCount = gettilesProp(tileMin.Y, tileMax.X, tileMax.Y);
            else
            {
                // Past the last zoom level the work is complete, so progress is reported as 100%.
                m_tileFetchedProgress = 1;
                if (Progress != null)
                {
                    TileFetchProgressEventArgs args = new TileFetchProgressEventArgs();
                    args.Percentage = m_tileFetchedProgress * 100;
                    Progress(this, args);
                }
                // Completion always ends the run, whether or not a handler sets Cancel.
                isRunning = false;
                threadEvent.Set();

                return;
            }
            // Batches move on to the next zoom level until the batch is full or the levels run
            // out.
            while (nTileCount < FETCH_LOOP_MAXIMUM && zoomCurrent <= nZoomMax)
            {
                // The resume position has reached the bottom-right tile, so this level is
                // finished.
                if (tileMax.X <= currentMin_X && tileMax.Y <= currentMin_Y)
                {
                    zoomCurrent++;
                    if (zoomCurrent <= nZoomMax)
                    {
                        tileMin = Tile.CPD(dLongitudeMin, dLatitudeMax, zoomCurrent);
                        tileMax = Tile.CPD(dLongitudeMax, dLatitudeMin, zoomCurrent);
                        currentMin_X = tileMin.X;
                        currentMin_Y = tileMin.Y;
                        tilesPerLevel = Tile.EPD(zoomCurrent) - 1;
                        if (tilesPerLevel < tileMax.X) tileMax.X = tilesPerLevel;
                        if (tilesPerLevel < tileMax.Y) tileMax.Y = tilesPerLevel;
                    } else
                    {
                        return;
                    }
                }
                nTileCount = gettilesProp(tileMin.Y, tileMax.X, tileMax.Y);
            }
        }

        /// <summary>
        /// Walks columns and then rows from the resume position, and stops once the list holds
        /// FETCH_LOOP_MAXIMUM tiles. The count includes tiles already pending.
        /// </summary>
        private int gettilesProp(int yMin, int maxX, int maxY)
        {
            int nTileCount = m_tilesLoading.Count;
            DateTime dt = DateTime.Now;
            bool bTileCountMaximumReached = false;
            lock (m_tilesLoading)
            {
                int xCounter, yCounter;
                for (xCounter = currentMin_X; xCounter <= maxX; xCounter++)
                {
                    for (yCounter = currentMin_Y; yCounter <= maxY; yCounter++)
                    {
                        Tile t = new Tile(this, 1, dt, xCounter, yCounter, zoomCurrent,
                                        m_layerType);
                        m_tilesLoading.Add(t);
                        nTileCount++;
                        if (FETCH_LOOP_MAXIMUM <= nTileCount)
                        { //Break loops.
                            // The next call resumes in the same column at the next row.
                            currentMin_Y = yCounter + 1; //Remember current minimal limits
                            bTileCountMaximumReached = true;
                            break;
                        }
                    }
                    if (bTileCountMaximumReached)
                    {
                        currentMin_X = xCounter; //Remember current min limit.
                        //Break the outer for-loop.
                        break;
                    }
                    else
                    {
                        // After a full column, the next column starts again from the top row of
                        // the area.
                        currentMin_Y = yMin;
                    }
                }
            }
            if (!bTileCountMaximumReached)
            {
                // The whole level has been queued, so the position is set to the bottom-right
                // tile. This is the condition compileTilesList checks to advance the zoom.
                currentMin_X = maxX;
                currentMin_Y = maxY;
            }

            return nTileCount;
        }

        private void startFetchingTiles()
        {
            isRunning = true;
            // A new event is created for each run, so a Set left over from an earlier run cannot
            // wake the new thread.
            threadEvent = new ManualResetEvent(false);
            threadFetch = new Thread(new ThreadStart(doTileFetching));
            threadFetch.Name = DM.C(45334);
            threadFetch.Start();
        }

        private void doTileFetching()
        {
            WebProxy proxy = null;
            // A proxy is used only if an address has been given. An empty WebProxy means a direct
            // connection.
            if (WebProxyProvider == null)
                WebProxyProvider = new WebProxy();
            if (WebProxyProvider.Address != null)
                proxy = WebProxyProvider;

            List<Tile> tileQueue = new List<Tile>(FETCH_LOOP_MAXIMUM);
            int a;
            while (isRunning && threadFetch == Thread.CurrentThread)
            {
                // The thread sleeps until a new batch is ready or a stop is requested.
                threadEvent.WaitOne();
                if (!isRunning || threadFetch != Thread.CurrentThread)
                {
                    return;
                }
                threadEvent.Reset();
                lock (m_tilesLoading)
                {
                    if (m_tilesLoading.Count == 0)
                    {
                        // Skipping with nothing pending leaves the event reset, so the thread
                        // waits for the next Set.
                        continue;
                    }
                    tileQueue.Clear();
                    // A copy is taken so that downloads can be started outside the lock while
                    // completion handlers remove tiles from the live list.
                    tileQueue.AddRange(m_tilesLoading);
                }

                for (a = 0; a < tileQueue.Count && threadFetch == Thread.CurrentThread; ++a)
                {
                    Tile i = tileQueue[a];
                    // Removing the handler before adding it keeps a tile seen in two passes from
                    // being subscribed twice.
                    i.FFB -= tileDownloadFinished;

                    // Tiles already on disk count as fetched and are not downloaded again.
                    if (tileCached(i))
                    {
                        i.AFB = Tile.DF.H;
                        m_nTilesFetched++;
                        lock (m_tilesLoading)
                        {
                            m_tilesLoading.Remove(i);
                        }
                    }
                    else
                    {
                        i.FFB += tileDownloadFinished;
                        // The timeout grows by 2 s per position in the batch, so later requests
                        // get longer, for example 1000 + 5*2000 = 11000 ms for the sixth tile.
                        i.WOD(this, proxy,
                                FETCH_TIMEOUT_MS + a * 2000,
                                m_layerType);
                    }
                }

                if (threadFetch != Thread.CurrentThread)
                {
                    return;
                }
                // When the batch is empty the next one is queued at once. Otherwise the timer
                // queues it after 5 s of no completed downloads.
                lock (m_tilesLoading)
                {
                    if (m_tilesLoading.Count == 0)
                        startRefreshTimer();
                    else
                        resetRefreshTimer();
                }
            }
        }

        private void startRefreshTimer()
        {
            compileTilesList(false); //'false' start fetching from tile stored in currentMin_X/Y
            threadEvent.Set(); //Wake up delegate thread by setting it in running state.
        }

        private bool tileCached(Tile t)
        {
            return File.Exists(getTargetFileName(t));
        }

        /// <summary>
        /// Called on the download's thread when a tile download finishes. Every completion pushes
        /// the 5 s refresh timer back.
        /// </summary>
        internal void tileDownloadFinished
                    (object sender, FE args)
        {
            resetRefreshTimer();
            if (!isRunning)
            {
                args.H.FFB -= tileDownloadFinished;
                return;
            }
            // A tile counts as done unless its state is DF.L. It is removed from the pending list
            // either way, and the next batch starts when none remain.
            if (args.H.AFB != Tile.DF.L)
            {
                args.H.AFB = Tile.DF.H;
                lock (m_tilesLoading)
                {
                    if (m_tilesLoading.Contains(args.H))
                        m_tilesLoading.Remove(args.H);

                    if (m_tilesLoading.Count == 0)
                        startRefreshTimer();
                    else
                        resetRefreshTimer();
                }
            } else
            {
                resetRefreshTimer();
            }
            saveTile(args.H);
        }

        private void saveTile(Tile tile)
        {

            // Only tiles with an image in the completed state are written.
            if (tile != null && tile.UEB != null && tile.AFB == Tile.DF.H)
            {
                //Write image data to file system.
                string fileName = getTargetFileName(tile);
                FileStream writer = null;
                try
                {
                    // The lock on the tile's WEB object keeps the image from being replaced or
                    // read while it is encoded to disk.
                    lock (tile.WEB)
                    {
                        // A write error does not stop later saves; each tile is tried on its own.
                        if (tile.UEB != null && m_cacheFolder != null)
                        {
                            //Try several times (with 50 ms interval) unless directory and image file were successfully created.
                            int i = 0;
                            bool bFolderChecked = false;
                            // Up to 20 tries with 50 ms between them, so about 1 s, to get past a
                            // file held open by another reader or writer.
                            while (i < 20)
                            {
                                try
                                {
                                    if (!bFolderChecked)
                                    { //Ensure folder existence only once.
                                        string sFolder = Path.GetDirectoryName(fileName);
                                        if (!Directory.Exists(sFolder))
                                        {
                                            Directory.CreateDirectory(sFolder);
                                        }
                                        bFolderChecked = true;
                                    }
                                    //Try to open file for writing. FileMode.Create = create or overwrites existing file.
                                    writer = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                                    break;
                                }
                                catch (Exception)
                                {
                                    if (writer != null)
                                    {
                                        writer.Dispose();
                                        writer = null;
                                    }
                                    Thread.Sleep(50);
                                    i++;
                                    //Wait before next try.
                                }
                            }
                            if (writer == null)
                            {
                                throw new FileNotFoundException(DM.C(45377));
                            }

                            //Write the map tile (image) to the file system.
                            tile.UEB.Save(writer, System.Drawing.Imaging.ImageFormat.Png);
                            writer.Flush();
                            writer.Close();
                            writer = null;
                            m_nTilesFetched++;
                            // This is a fraction from 0 to 1. Tiles found already cached were
                            // counted too, so it can go past the total only if the total is wrong.
                            m_tileFetchedProgress = m_nTilesFetched / (double)m_nTilesTotal;
                            bool cancel = false;
                            if (Progress != null)
                            {
                                TileFetchProgressEventArgs args = new TileFetchProgressEventArgs();
                                args.Cancel = cancel;
                                args.Percentage = m_tileFetchedProgress * 100;
                                Progress(this, args);
                                cancel = args.Cancel;
                            }
                            // Here Cancel set by a handler stops the run, and the event wakes the
                            // thread so it can exit.
                            if (cancel)
                                isRunning = false;
                            if (!isRunning)
                            {
                                threadEvent.Set();
                            }
                        }
                    }
                }
                catch (Exception)
                { //Folder or file could not be created or written,
                    //e.g. file is locked by another thread. Later tiles are still written.
                }
                finally
                {
                    if (writer != null)
                    { //Writer left open on error, write not finished.
                        writer.Close();
                    }
                }
            }
        }

        private void stopRefreshTimer()
        {
            // A due time of -1 disables the timer. The period does not matter while it is
            // disabled.
            threadRefreshTimer.Change(-1, 5000);
        }

        private void resetRefreshTimer()
        {
            // This restarts the 5 s countdown, so the timer fires only after 5 s with no
            // completions.
            threadRefreshTimer.Change(5000, 5000);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It disables itself first so it cannot fire again while the
        /// next batch is being compiled.
        /// </summary>
        private void threadRefreshTimerCallback(Object objectArgs)
        {
            stopRefreshTimer();
            startRefreshTimer();
        }

        internal string getTargetFileName(Tile t)
        {
            // The file path is built from the tile's TEB, SEB and REB values with fixed
            // separators.
            return m_cacheFolder + t.TEB + DM.C(45426) + t.SEB + DM.C(45451) + t.REB + DM.C(20130);
        }

        void A.A.SDC(object sender, object value, uint code, string name)
        {
        }

        bool A.A.TDC(A.A node)
        {
            return false;
        }

        LightningChart A.A.RDC
        {
            get
            {
                return null;
            }
        }

        A.A A.A.QDC
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The delegate to use for handlers that receive the TileFetchProgress event.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Event arguments object.</param>
        [Description("The delegate to use for handlers that receive the TileFetchProgress event.")]
        public delegate void TileFetchProgressEventHandler(object sender, TileFetchProgressEventArgs e);

        /// <summary>
        /// Occurs during tile fetching.
        /// </summary>
        [field: NonSerialized]
        [Description("Occurs during tile fetching.")]
        public virtual event TileFetchProgressEventHandler Progress;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cacheFolder">Cache folder where fetched tiles should be saved to.</param>
        public TileCacheWriter(string cacheFolder)
        {
            //Simplify later calculations.
            cachefolder = cacheFolder;
            // The trailing separator is added once so later path building can simply join strings.
            if (!cachefolder.EndsWith( DM.C(7580)))
            {
                cachefolder += DM.C(7580);
            }

            // This uses the original argument, so a path without a trailing separator makes its
            // parent folder, not the folder itself.
            string theDirectory = Path.GetDirectoryName(cacheFolder);
            //Ensure the folder exists.
            if (!string.IsNullOrEmpty(theDirectory) && !Directory.Exists(theDirectory))
            {
                Directory.CreateDirectory(theDirectory);
            }

            //Setup flush timer.
            threadRefreshTimer = new Timer(new TimerCallback(threadRefreshTimerCallback));
        }

        [NonSerialized] private bool isRunning;
        [NonSerialized] private ManualResetEvent threadEvent;
        [NonSerialized] private Thread threadFetch;
        [NonSerialized] internal WebProxy WebProxyProvider;
        [NonSerialized] private TileLayer.LayerType m_layerType;

        //Target
        [NonSerialized] private string cachefolder = "";
        [NonSerialized] private string m_cacheFolder;

        //Extent of and status of fetching.
        [NonSerialized] private double m_tileFetchedProgress;
        [NonSerialized] private int m_nTilesTotal;
        [NonSerialized] private int m_nTilesFetched;

        //Complete range.
        [NonSerialized] private int zoomCurrent;
        [NonSerialized] private int nZoomMax = 1;
        [NonSerialized] private int nZoomMin = 1;

        [NonSerialized] private Timer threadRefreshTimer;

        [NonSerialized] private List<Tile> m_tilesLoading = new List<Tile>(1000);

        [NonSerialized] private int FETCH_LOOP_MAXIMUM = 100;

        /// <summary>
        /// Fetch timeout.
        /// </summary>
        [NonSerialized]
        private int FETCH_TIMEOUT_MS = 1000;

        [NonSerialized]
        internal int m_nFetchStep = 1;

        [NonSerialized] private double dLongitudeMin = -180;
        [NonSerialized] private double dLongitudeMax = 180;
        [NonSerialized] private double dLatitudeMin = -90;
        [NonSerialized] private double dLatitudeMax = 90;

        /// <summary>
        /// Current min tile X and Y value.
        /// </summary>
        [NonSerialized] private int currentMin_X;
        [NonSerialized] private int currentMin_Y;

        /// <summary>
        /// This is the Web Mercator latitude limit, atan(sinh(pi)), about 85.0511 degrees.
        /// </summary>
        [NonSerialized] private double maxLat = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));
    }  //End of public class
}  //End of namespace
