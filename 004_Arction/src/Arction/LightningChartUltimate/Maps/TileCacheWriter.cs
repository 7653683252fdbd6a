/*
 * Downloads the map tiles of one longitude/latitude box over a range of zoom levels and writes
 * each one as a PNG under cacheFolder + "_" + layer type. StartWriting clamps the area and zoom
 * levels and queues a first batch of up to numTasksToDownload tiles in taskList. It then starts a
 * thread that waits on m_mreContinue, skips tiles whose file already exists and starts an async
 * fetch for the rest. Each finished fetch comes back through CacheWriter_WorkDone, which drops the
 * tile from taskList, saves it with SaveTileToFile and reports progress. When the list empties,
 * TaskTestAndUpdate queues the next batch from a saved x, y and zoom cursor and wakes the thread;
 * a five-second timer does the same when fetches stop reporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Runtime.InteropServices;

using System.IO;

namespace Arction.LightningChartUltimate.Maps
{
    [System.ComponentModel.TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Class to write certain map area and zoom levels to file system folder.")]
    [System.Serializable()]
    public class TileCacheWriter : IChartNode
    {
        /// <summary>
        /// Class to write certain map area and zoom levels to file system folder.
        /// </summary>
        /// <param name="cacheFolder">Full path to folder where write tile images into.</param>
        public TileCacheWriter(string cacheFolder)
        {
            // The trailing backslash lets StartWriting append "_<type>\" directly to build
            // cacheWriteFolder.
            this.cacheFolder = cacheFolder;
            if (!this.cacheFolder.EndsWith(@"\"))
                this.cacheFolder += @"\";

            string dir = Path.GetDirectoryName(cacheFolder);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // The timer is created without a due time, so it does not fire until TimerStart is
            // called.
            taskCreateTimer = new System.Threading.Timer(new TimerCallback(OnTimerTimer));
        }

        /// <summary>
        /// Delegate for event Tile data ready.
        /// </summary>
        /// <param name="percentage">Map layer fetching completion percentage.</param>
        /// <param name="cancel">Whether or not to cancel map fetching.</param>
        [System.ComponentModel.Description("Delegate for event Tile data ready.")]
        public delegate void ProgressHandler(double percentage, ref bool cancel);

        /// <summary>
        /// Tile fetching progressing.
        /// Callback method is called when part or whole map layer fetching has completed.
        /// </summary>
        [field: NonSerialized()]
        [System.ComponentModel.Description("Tile fetching progressing.")]
        public virtual event ProgressHandler Progress;


        [NonSerialized()]
        string cacheFolder = "";
        [NonSerialized()]
        TileLayer.LayerType layerTypeCache;
        [NonSerialized()]
        ManualResetEvent m_mreContinue;
        [NonSerialized()]
        List<Tile> taskList = new List<Tile>(1000);
        [NonSerialized()]
        Thread m_tileFetchThread = null;
        [NonSerialized()]
        int numMaxTasks = 1000;

        [NonSerialized()]
        string cacheWriteFolder;

        [NonSerialized()]
        internal int numTasksCreateLimit = 1;


        [NonSerialized()]
        double latitudeMin_InitDeg = -180, latitudeMax_InitDeg = 180, latitudeMin_InitDegPos = -90, latitudeMax_InitDegPos = 90;
        [NonSerialized()]
        int zoomLevelMin = 1, zoomLevelMax = 1;

        [NonSerialized()]
        int numTasksToDownload = 100;



        [NonSerialized()]
        double Mercator_LatMaxMin = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));


        [NonSerialized()]
        string cachedWriteFile;



        [NonSerialized()]
        int initialRequiredTasks;
        [NonSerialized()]
        int tasksDone;
        [NonSerialized()]
        double progress;

        [NonSerialized()]
        bool writeThreadContinue;


        /// <summary>
        /// Scan cursor: the zoom level plus the x column and y row where the next batch starts;
        /// PrepareAndCreateTasks_TilesToDowload and CreateNewWriteTasks advance it between batches.
        /// </summary>
        [NonSerialized()]
        int zoomLevelCurrent;




        [NonSerialized()]
        int xTileMinCurrent, yTileMinCurrnet;

        [NonSerialized()]
        System.Threading.Timer taskCreateTimer;

        void OnTimerTimer(object stateInfo)
        {
            // The timer is stopped first so each TimerStart yields one callback. TaskTestAndUpdate
            // then queues more tiles and wakes the thread even when no fetch has reported back.
            TimerStop();
            //check if more work to be started...
            TaskTestAndUpdate();
        }

        void TimerStop()
        {
            taskCreateTimer.Change(Timeout.Infinite, PROGRESS_UPDATE_INTERVAL);
        }

        void TimerStart()
        {
            // Change resets the due time, so each call pushes the next callback five seconds
            // ahead.
            taskCreateTimer.Change(PROGRESS_UPDATE_INTERVAL, PROGRESS_UPDATE_INTERVAL);
        }

        /// <summary>
        /// Write map layer for certain area and zoom levels to file system folder.
        /// </summary>
        /// <param name="dLonMin">Minimum longitude in degrees.</param>
        /// <param name="dLonMax">Maximum longitude in degrees.</param>
        /// <param name="dLatMin">Minimum latitude in degrees.</param>
        /// <param name="dLatMax">Maximum latitude in degrees.</param>
        /// <param name="startZoomLevel">Start zoom level value. Zoom level varies from 0 to 23.</param>
        /// <param name="endZoomLevel">End zoom level value. Zoom level varies from 0 to 23.</param>
        /// <param name="layerType">Layer type to be saved to cache. Only map and satellite layers are supported.</param>
        /// <returns></returns>
        public bool StartWriting(double dLonMin, double dLonMax, double dLatMin, double dLatMax,
            int startZoomLevel, int endZoomLevel,
            TileLayer.LayerType layerType)
        {
            // Stopping first ends any earlier run: its thread wakes on the old event. Once
            // StartFetchingTiles replaces m_tileFetchThread, that thread sees it is no longer
            // current and exits, even though writeThreadContinue is true again.
            StopWriting();
            // Other layer types return false with nothing started; any earlier run has already
            // been stopped.
            if ((layerType != TileLayer.LayerType.Satellite) && (layerType != TileLayer.LayerType.Map)) return false;
            this.cacheWriteFolder = cacheFolder + @"_" + layerType.ToString() + @"\";

            layerTypeCache = layerType;

            // Each pair is ordered with Min and Max, so the bounds can be given in either order.
            latitudeMin_InitDegPos = Math.Min(dLatMin, dLatMax);
            latitudeMax_InitDegPos = Math.Max(dLatMin, dLatMax);
            latitudeMin_InitDeg = Math.Min(dLonMin, dLonMax);
            latitudeMax_InitDeg = Math.Max(dLonMin, dLonMax);

            if (latitudeMin_InitDegPos < -Mercator_LatMaxMin)
                latitudeMin_InitDegPos = -(Mercator_LatMaxMin + 0.01);
            if (Mercator_LatMaxMin < latitudeMax_InitDegPos)
                latitudeMax_InitDegPos = Mercator_LatMaxMin;

            if (latitudeMin_InitDeg < -180)
                latitudeMin_InitDeg = -180;
            if (180 < latitudeMax_InitDeg)
                latitudeMax_InitDeg = 180;



            // Zoom levels are ordered the same way and clamped to 0..23; the scan starts at the
            // lowest level.
            zoomLevelMin = Math.Min(startZoomLevel, endZoomLevel);
            zoomLevelMax = Math.Max(startZoomLevel, endZoomLevel);

            if (zoomLevelMin < 0)
                zoomLevelMin = 0;
            if (23 < zoomLevelMax)
                zoomLevelMax = 23;

            zoomLevelCurrent = zoomLevelMin;
            // The old queue is dropped and the first batch is queued, with the cursor reset to the
            // start tile of the lowest zoom, before the thread exists.
            taskList.Clear();
            //before start writing new tasks. Dare have already created ones
            PrepareAndCreateTasks_TilesToDowload(true);

            // This is the progress denominator. It counts the tiles inside the requested area at
            // each zoom level.
            initialRequiredTasks = TilesFoundStartAndEndZo(zoomLevelMin, zoomLevelMax);
            tasksDone = 0;
            // The thread starts blocked on a fresh event; the Set that follows lets it process the
            // first batch.
            StartFetchingTiles();
            //unblock wait
            m_mreContinue.Set();
            return true;
        }

        /// <summary>
        /// Stop map writing to cache.
        /// </summary>
        public void StopWriting()
        {
            // Only signals: the thread is not joined, and fetches already started may still call
            // back, where CacheWriter_WorkDone unsubscribes once it sees the flag cleared.
            writeThreadContinue = false;
            TimerStop();
            if (m_mreContinue != null)
                m_mreContinue.Set(); //unblock wait
        }

        /// <summary>
        /// Sums width times height of the tile rectangle at each zoom. Example: start tile (3, 5)
        /// and clamped end (4, 7) add 2 x 3 = 6. The sum is kept in a long and capped at
        /// int.MaxValue because high zoom levels can exceed int.
        /// </summary>
        int TilesFoundStartAndEndZo(int zoStart, int zoEnd)
        {
            long ret = 0;
            for (int zoom = zoStart; zoom <= zoEnd; zoom++)
            {
                // The end tile is clamped as PrepareAndCreateTasks_TilesToDowload clamps it.
                Point tile_X_Y_Start = Tile.GetTileXY_From_LonLat(latitudeMin_InitDeg, latitudeMax_InitDegPos, zoom);
                Point tile_X_Y_End = Tile.GetTileXY_From_LonLat(latitudeMax_InitDeg, latitudeMin_InitDegPos, zoom);
                int maxTile = Tile.MaxCoordInTiles(zoom) - 1;
                ret += (long)(Math.Min(tile_X_Y_End.X, maxTile) - tile_X_Y_Start.X + 1) * (Math.Min(tile_X_Y_End.Y, maxTile) - tile_X_Y_Start.Y + 1);
            }
            return (int)Math.Min(ret, int.MaxValue);
        }

        /// <summary>
        /// Queues the next batch and moves the cursor. resetStartTile is true only from
        /// StartWriting, so later calls continue where the previous batch stopped. The start tile
        /// comes from the west and north bounds, the end tile from the east and south bounds, and
        /// the end is clamped to the zoom's last tile index.
        /// </summary>
        void PrepareAndCreateTasks_TilesToDowload(bool resetStartTile)
        {
            Point tile_X_Y_Start = Tile.GetTileXY_From_LonLat(latitudeMin_InitDeg, latitudeMax_InitDegPos, zoomLevelCurrent);
            Point tile_X_Y_End = Tile.GetTileXY_From_LonLat(latitudeMax_InitDeg, latitudeMin_InitDegPos, zoomLevelCurrent);
            int maxTile = Tile.MaxCoordInTiles(zoomLevelCurrent) - 1;
            if (maxTile < tile_X_Y_End.X)
                tile_X_Y_End.X = maxTile;

            if (maxTile < tile_X_Y_End.Y)
                tile_X_Y_End.Y = maxTile;


            if (resetStartTile)
            {
                xTileMinCurrent = tile_X_Y_Start.X;
                yTileMinCurrnet = tile_X_Y_Start.Y;
            }
            // Past the last zoom level nothing is left, so progress is reported as 100 and the run
            // ends.
            if (zoomLevelCurrent > zoomLevelMax)
            {
                progress = 1;
                bool cancel = false;
                if (Progress != null)
                    Progress(progress * 100, ref cancel);


                // Completion always ends the run, whether or not a handler sets cancel, and the
                // thread is released to finish.
                writeThreadContinue = false;
                m_mreContinue.Set();
                return;
            }

            int tasksInList = CreateNewWriteTasks(tile_X_Y_Start.Y, tile_X_Y_End.X, tile_X_Y_End.Y);
            // Keeps filling while the batch is short. A cursor on the end corner means the zoom is
            // done, so the next zoom's rectangle is computed and the cursor reset to its start.
            // Running past zoomLevelMax returns, and the next call takes the completion branch.
            while (tasksInList < numTasksToDownload && zoomLevelCurrent <= zoomLevelMax)
            {
                if (tile_X_Y_End.X <= xTileMinCurrent && tile_X_Y_End.Y <= yTileMinCurrnet)
                {
                    zoomLevelCurrent++;
                    if (zoomLevelCurrent <= zoomLevelMax)
                    {

                        tile_X_Y_Start = Tile.GetTileXY_From_LonLat(latitudeMin_InitDeg, latitudeMax_InitDegPos, zoomLevelCurrent);
                        tile_X_Y_End = Tile.GetTileXY_From_LonLat(latitudeMax_InitDeg, latitudeMin_InitDegPos, zoomLevelCurrent);

                        xTileMinCurrent = tile_X_Y_Start.X;
                        yTileMinCurrnet = tile_X_Y_Start.Y;
                        maxTile = Tile.MaxCoordInTiles(zoomLevelCurrent) - 1;
                        if (maxTile < tile_X_Y_End.X)
                            tile_X_Y_End.X = maxTile;

                        if (maxTile < tile_X_Y_End.Y)
                            tile_X_Y_End.Y = maxTile;
                    }
                    else
                    {
                        return;
                    }
                }
                tasksInList = CreateNewWriteTasks(tile_X_Y_Start.Y, tile_X_Y_End.X, tile_X_Y_End.Y);
            }

        }

        /// <summary>
        /// Create tasks to be completed and return number of tasks in list.
        /// </summary>
        /// <param name="yTileMin"></param>
        /// <param name="xTileMax"></param>
        /// <param name="yTileMax"></param>
        /// <returns></returns>
        int CreateNewWriteTasks(int yTileMin, int xTileMax, int yTileMax)
        {

            // tilesLeft starts from the tiles already queued, so the return value is the list size
            // after adding, not the number added.
            int tilesLeft = taskList.Count;
            DateTime dateTime = DateTime.Now;
            bool loopBreak = false;
            lock (taskList)
            {
                // Scans column by column from the cursor; the first column resumes at
                // yTileMinCurrnet and later columns start at yTileMin.
                for (int x = xTileMinCurrent; x <= xTileMax; x++)
                {
                    for (int y = yTileMinCurrnet; y <= yTileMax; y++)
                    {
                        Tile tile = new Tile(this, state: Tile.TileState.DoesNotExist, accessDatetime: dateTime, xTile: x, yTile: y,
                            zoomLevel: zoomLevelCurrent, layerType: layerTypeCache);

                        taskList.Add(tile);
                        tilesLeft++;
                        // Example: with room for 100 and 98 queued, a cursor at (4, 10) adds (4,
                        // 10) and (4, 11) and leaves the cursor at x 4, y 12. If 12 is past
                        // yTileMax, the next call adds nothing in column 4 and moves on to column
                        // 5.
                        if (numTasksToDownload <= tilesLeft)
                        {
                            yTileMinCurrnet = y + 1;
                            loopBreak = true;
                            break;
                        }
                    }
                    if (loopBreak)
                    {
                        xTileMinCurrent = x;
                        break;
                    }
                    else
                    {
                        yTileMinCurrnet = yTileMin;
                    }
                }
            }
            // A scan that ran out before the batch filled parks the cursor on the end corner,
            // which PrepareAndCreateTasks_TilesToDowload reads as this zoom being done.
            if (loopBreak == false)
            {
                xTileMinCurrent = xTileMax;
                yTileMinCurrnet = yTileMax;
            }
            return tilesLeft;

        }

        void StartFetchingTiles()
        {
            writeThreadContinue = true;
            // The event starts unset, so the new thread waits for the Set in StartWriting.
            m_mreContinue = new ManualResetEvent(false);
            m_tileFetchThread = new Thread(new ThreadStart(TileDownloadTask));
            m_tileFetchThread.Name = "TileCacheWriter_TileFetchThread";
            m_tileFetchThread.Start();
        }

        [NonSerialized()]
        internal WebProxy proxy = null;

        /// <summary>
        /// Task to download narrow images with light http request.
        /// </summary>
        void TileDownloadTask()
        {
            WebProxy proxyCopy = null; //required when outside main thead;
            // When no proxy is set, a default WebProxy is created; fetches receive it only when it
            // has an Address and get null otherwise.
            if (proxy == null)
                proxy = new WebProxy();
            if (proxy.Address != null)
                proxyCopy = proxy;

            List<Tile> tasksToDownload = new List<Tile>(numTasksToDownload);

            // The identity check ends a thread from an earlier run once a newer thread has been
            // started.
            while (writeThreadContinue && m_tileFetchThread == Thread.CurrentThread)
            {
                m_mreContinue.WaitOne();

                if (!writeThreadContinue || m_tileFetchThread != Thread.CurrentThread)
                    return;

                // Reset right after waking, so a Set that arrives during the pass triggers one
                // more pass.
                m_mreContinue.Reset();

                lock (taskList)
                {
                    if (taskList.Count == 0)
                        continue;

                    tasksToDownload.Clear();
                    // The queue is copied so fetches start without holding the lock, which the
                    // callbacks also take.
                    tasksToDownload.AddRange(taskList);
                }

                for (int i = 0; i < tasksToDownload.Count; i++)
                {
                    Tile tile = tasksToDownload[i];

                    // Each pass walks every queued tile, including ones whose fetch is still
                    // running, so the handler is removed before it is added to keep one
                    // subscription per tile.
                    tile.WorkDone -= CacheWriter_WorkDone;

                    //check if such data exists in cache already.
                    if (IsTileFound(tile))
                    {
                        // A tile whose file already exists counts as done without a fetch.
                        tile.state = Tile.TileState.TileAvailable;
                        tasksDone++;
                        lock (taskList)
                            taskList.Remove(tile);
                    }
                    else
                    {
                        tile.WorkDone += CacheWriter_WorkDone;
                        tile.SaveTileToCacheAsync(this, proxyCopy, numMaxTasks + i * 2000, layerTypeCache);
                    }
                }

                // An empty queue gets the next batch at once; otherwise the timer gives
                // outstanding fetches five seconds before TaskTestAndUpdate runs anyway.
                lock (taskList)
                {
                    if (taskList.Count == 0)
                    {
                        TaskTestAndUpdate();
                    }
                    else
                    {
                        TimerStart();
                    }
                }
            }
        }


        const int PROGRESS_UPDATE_INTERVAL = 5000;//ms

        void TaskTestAndUpdate()
        {
            // Also called while the caller holds the taskList lock; CreateNewWriteTasks locks it
            // again, which the same thread may do.
            PrepareAndCreateTasks_TilesToDowload(false);
            m_mreContinue.Set();
        }

        bool IsTileFound(Tile tile)
        {
            // An existing file is taken as complete; its contents are not checked.
            return File.Exists(GetTileCacheFilePath(tile));
        }

        /// <summary>
        /// Event: Called when tile fetching completes.
        /// </summary>
        /// <param name="tile"></param>
        internal void CacheWriter_WorkDone(Tile tile, bool success)
        {
            // Every reply restarts the five-second timer, so the timer refill happens only after a
            // quiet period.
            TimerStart();
            if (!writeThreadContinue)
            {
                tile.WorkDone -= CacheWriter_WorkDone;
                return;
            }
            // A failed fetch keeps its tile in taskList so a later pass tries it again;
            // SaveTileToFile then returns without writing because the tile is not TileAvailable.
            if (tile.state != Tile.TileState.TileFetchingFailed)
            {
                tile.state = Tile.TileState.TileAvailable;
                lock (taskList)
                {
                    if (taskList.Contains(tile))
                        taskList.Remove(tile);

                    // The last tile of a batch triggers the next batch.
                    if (taskList.Count == 0)
                    {
                        TaskTestAndUpdate();
                    }
                    else
                    {
                        TimerStart();
                    }
                }
            }
            else
            {
                TimerStart();
            }
            SaveTileToFile(tile);
        }

        void SaveTileToFile(Tile tile)
        {

            string filepath;
            // Only available tiles that have an image are written.
            if (tile == null || tile.image == null || tile.state != Tile.TileState.TileAvailable)
                return;

            filepath = GetTileCacheFilePath(tile);

            FileStream fileStream = null;
            try
            {
                lock (tile.locker)
                {
                    // cachedWriteFile is cleared after a write error, so later saves are still
                    // attempted.
                    if (tile.image != null && cachedWriteFile != cacheWriteFolder)
                    {
                        const int MAX_ATTEMPTS = 20;
                        int tryNumber = 0;
                        bool dirChecked = false;
                        // Opening is retried up to 20 times, 50 ms apart, and the directory is
                        // checked only until one check succeeds.
                        while (tryNumber < MAX_ATTEMPTS)
                        {
                            try
                            {
                                if (!dirChecked)
                                {
                                    string dir = Path.GetDirectoryName(filepath);
                                    if (!Directory.Exists(dir))
                                        Directory.CreateDirectory(dir);
                                    dirChecked = true;
                                }
                                fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write,
                                      FileShare.None);
                                break;
                            }
                            catch (Exception)
                            {
                                if (fileStream != null)
                                {
                                    fileStream.Dispose();
                                    fileStream = null;
                                }
                                Thread.Sleep(50);
                                tryNumber++;
                            }
                        }

                        // The throw reaches the outer catch, so the tile is skipped without
                        // counting toward progress.
                        if (fileStream == null)
                            throw new FileNotFoundException("Tile cache file fetching failed.");

                        tile.image.Save(fileStream, System.Drawing.Imaging.ImageFormat.Png);

                        fileStream.Flush();
                        fileStream.Close();
                        fileStream = null;

                        cachedWriteFile = null; //mark that.

                        tasksDone++;

                        {
                            // Example: 30 tiles done of 120 required reports 25; tiles the thread
                            // found already on disk count too.
                            progress = tasksDone / (double)initialRequiredTasks;
                            bool cancel = false;
                            if (Progress != null)
                                Progress(progress * 100, ref cancel);

                            //whether to continue
                            if (cancel)
                                writeThreadContinue = false;
                            // A handler that sets cancel stops the run; the Set wakes the thread
                            // so it sees the cleared flag and returns.
                            if (!writeThreadContinue)
                                m_mreContinue.Set();
                        }
                    }
                }
            }
            catch (Exception)
            {
                cachedWriteFile = null;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        internal string GetTileCacheFilePath(Tile tile)
        {
            // Example: constructor folder "C:\cache" and a Map run give cacheWriteFolder
            // "C:\cache\_Map\", so zoom 5, yTile 12, xTile 7 maps to "C:\cache\_Map\5\12-7.png".
            return cacheWriteFolder + tile.zoomLevel + @"\" + tile.yTile + @"-" + tile.xTile + @".png";
        }

        /// <summary>
        /// The writer has no child nodes: property changes are ignored, and SetSubNodeOwners sets
        /// no owners and returns false.
        /// </summary>
        public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
        }

        public bool SetSubNodeOwners(IChartNode ownerNode)
        {
            return false;
        }
    }





}
