/*
 * Fetches map tiles for a longitude/latitude box over a range of zoom levels and saves each tile's
 * bitmap as a PNG under the cache folder, skipping tiles whose file already exists. StartWriting
 * clamps the box and zooms and fills a shared list with a batch of tiles in column order. It then
 * starts a background thread that waits on a ManualResetEvent, snapshots the list and calls Start
 * on each uncached tile. Results come back through TS3_TileCompleted, which removes the tile,
 * queues the next batch once the list is empty and passes the bitmap to GetImageData for saving
 * and progress reporting. A 5-second timer, restarted on every completion, forces a refill when
 * completions stall. StopWriting, or a cancel from Progress, clears m_bRunning and sets the event
 * so the thread exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;

using Arction.WPF.LightningChartUltimate.Collections;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Globalization;
using Arction.Metafiles;
using Arction.WPF;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Maps;

namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>
    /// Class to write certain map area and zoom levels to file system folder.
    /// </summary>
    [Serializable()]
    [Description("Class to write certain map area and zoom levels to file system folder.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class TileCacheWriter : IChartNode
    {

#region "Nested Classes/Structures"

        /// <summary>Delegate for event Tile data ready.</summary>
        [Description("Delegate for event Tile data ready.")]
        public delegate void ProgressHandler(double percentage, ref bool cancel);

#endregion

#region "Fields"

        /// <summary>
        /// Root folder, always ending in a backslash after the constructor, so file paths can be
        /// built by plain concatenation.
        /// </summary>
        [NonSerialized]
        string m_strCacheFolder = "";
        
        /// <summary>
        /// Shared batch of pending tiles: FillUrlList adds to it, the writer thread copies it and
        /// removes cached tiles, and TS3_TileCompleted removes finished ones, each under a lock on
        /// the list.
        /// </summary>
        [NonSerialized]
        private List<Tile> m_tileListCreatingUrls = new List<Tile>(1000);

        /// <summary>Minimum url count to wait for before next request.</summary>
        [NonSerialized]
        int m_intMinimumCountRequest = 100;
        [NonSerialized]
        internal int m_intMaxServerThreadCount = 1;
        [NonSerialized]
        double m_dLonMin = -180.0f;
        [NonSerialized]
        double m_dLonMax = 180.0f;
        [NonSerialized]
        double m_dLatMin = -90.0;
        [NonSerialized]
        double m_dLatMax = 90.0;
        [NonSerialized]
        int m_intStartZoomLevel = 1;
        [NonSerialized]
        int m_intEndZoomLevel = 1;
        [NonSerialized]
        int m_intUrlReadTimeOut = 1000;
        /// <summary>
        /// Latitude in degrees where the Web Mercator square map ends, atan(sinh(pi)) ≈ 85.0511;
        /// StartWriting clamps the area to it.
        /// </summary>
        [NonSerialized]
        double MAX_LAT = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));
        [NonSerialized]
        bool m_bRunning;
        /// <summary>
        /// Wakes the writer thread; it is set after refills, on stop and on cancel, and the thread
        /// resets it after each wake.
        /// </summary>
        [NonSerialized]
        ManualResetEvent m_mreNewData;
        [NonSerialized]
        Thread m_threadWriter;
        [NonSerialized]
        internal WebProxy m_proxy;
        [NonSerialized]
        TileLayer.LayerType layerType;
        /// <summary>
        /// Per-layer folder, the cache folder plus Tiles\&lt;layerType&gt;\, set by StartWriting.
        /// </summary>
        [NonSerialized]
        string m_strCachingFolder;
        [NonSerialized]
        double m_dPercDone = 0.0;
        /// <summary>
        /// Total tiles expected over all zoom levels, used as the progress divisor.
        /// </summary>
        [NonSerialized]
        int m_intCalculatedMaxCount;
        /// <summary>
        /// Tiles finished so far, counting both tiles found already cached and tiles saved.
        /// </summary>
        [NonSerialized]
        int m_intCalculatedCount;
        /// <summary>
        /// Cursor of the next tile to queue at m_intProgressZoomLevel. FillUrlList resumes from
        /// this column and row, and RenewCalcualtedMinXMinY moves the cursor to the next zoom once
        /// it passes the area's bottom-right tile.
        /// </summary>
        [NonSerialized]
        int m_intProgressMinX;
        [NonSerialized]
        int m_intProgressMinY;
        [NonSerialized]
        int m_intProgressZoomLevel;
        /// <summary>
        /// Watchdog that fires 5 seconds after its last restart, refilling the list and waking the
        /// thread, so a batch whose tiles never complete does not halt the run.
        /// </summary>
        [NonSerialized]
        System.Threading.Timer m_timerUpdateThreads;

#endregion

#region "Constructors"

        /// <summary>TileCacheWriter Constructor.</summary>
        public TileCacheWriter(string cacheFolder)
        {
            m_strCacheFolder = cacheFolder;
            // With the trailing separator, Path.GetDirectoryName returns the folder itself rather
            // than its parent, so the cache folder itself is created below.
            if(!m_strCacheFolder.EndsWith(@"\"))
                m_strCacheFolder += @"\";

            string directory = Path.GetDirectoryName(m_strCacheFolder);
            if(!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // The single-argument Timer constructor leaves the timer stopped until TimerStart
            // gives it a due time.
            m_timerUpdateThreads = new System.Threading.Timer(new TimerCallback(SlotTimerUpdateThreads));
        }

#endregion

#region "Events"

        /// <summary>Tile fetching progressing.</summary>
        [Description("Tile fetching progressing.")]
        public virtual event ProgressHandler Progress = null;

        
        /// <summary>
        /// Runs on a thread-pool thread; pausing first keeps it from firing again while the refill
        /// runs.
        /// </summary>
        void SlotTimerUpdateThreads(object stateInfo)
        {
            TimerPause();
            UpdateThreads();
        }

        void TimerPause()
        {
            // A due time of -1 (Timeout.Infinite) stops the timer until it is restarted.
            m_timerUpdateThreads.Change(-1, 5000);
        }

        void TimerStart()
        {
            // Change restarts the countdown, so each call pushes the next firing 5 seconds later;
            // the timer fires only after 5 seconds with no call.
            m_timerUpdateThreads.Change(5000, 5000);
        }

#endregion

#region "UI/CODE"

        /// <summary>Begin writing data to the cache system.</summary>
        public bool StartWriting(double dLonMin, double dLonMax, double dLatMin, double dLatMax, int startZoomLevel, int endZoomLevel, TileLayer.LayerType layerType)
        {
            // Signals any earlier run's thread to exit; that thread also exits once it finds it is
            // no longer m_threadWriter.
            StopWriting();
            // Only these two layer types are cached; any other type returns false without
            // starting.
            if(layerType != TileLayer.LayerType.Satellite && layerType != TileLayer.LayerType.Street)
                return false;
            m_strCachingFolder = m_strCacheFolder + @"Tiles\"+layerType.ToString()+@"\";
            this.layerType = layerType;

            // Min/Max order the bounds, so the corners may be passed in either order.
            m_dLatMin = Math.Min(dLatMin, dLatMax);
            m_dLatMax = Math.Max(dLatMin, dLatMax);
            m_dLonMin = Math.Min(dLonMin, dLonMax);
            m_dLonMax = Math.Max(dLonMin, dLonMax);
            // Latitudes beyond the Mercator limit and longitudes beyond ±180 are pulled back
            // inside, e.g. a dLatMax of 89 becomes about 85.0511.
            if(m_dLatMin < -MAX_LAT)
                m_dLatMin = -(MAX_LAT+0.01);
            if(MAX_LAT < m_dLatMax)
                m_dLatMax = MAX_LAT;
            if(m_dLonMin < -180.0)
                m_dLonMin = -180.0;
            if(180.0 < m_dLonMax)
                m_dLonMax = 180.0;
            // Zoom levels are ordered and limited to 0..23, e.g. a start of 25 and an end of 3
            // give 3..23.
            m_intStartZoomLevel = Math.Min(startZoomLevel, endZoomLevel);
            m_intEndZoomLevel = Math.Max(startZoomLevel, endZoomLevel);
            if(m_intStartZoomLevel < 0)
                m_intStartZoomLevel = 0;
            if(23 < m_intEndZoomLevel)
                m_intEndZoomLevel = 23;

            // Resets the cursor to the first zoom, queues the first batch and then sizes the
            // progress total.
            m_intProgressZoomLevel = m_intStartZoomLevel;
            m_tileListCreatingUrls.Clear();
            RenewCalcualtedMinXMinY(true);
            m_intCalculatedMaxCount = CalculateMaxTilesCount(m_intStartZoomLevel, m_intEndZoomLevel);
            m_intCalculatedCount = 0;

            // Run the reading url thread.
            StartWritingThread();
            // Wakes the new thread so it picks up the batch queued above.
            m_mreNewData.Set();						
            return true;
        }

        /// <summary>Stop writing data to the file system.</summary>
        public void StopWriting()
        {
            // The thread sees the cleared flag after Set wakes it and returns; completions that
            // arrive later are detached in TS3_TileCompleted.
            m_bRunning = false;

            TimerPause();
            if(m_mreNewData != null)
                m_mreNewData.Set();
        }



        /// <summary>
        /// Sums the tiles of the chosen area per zoom level, its corners clamped as
        /// RenewCalcualtedMinXMinY clamps them.
        /// </summary>
        int CalculateMaxTilesCount(int startZoomLevel, int endZoomLevel)
        {
            // Summed in a long so that large areas at deep zooms cannot overflow before the final
            // clamp to int.MaxValue.
            long result = 0;
            for(int i = startZoomLevel; i <= endZoomLevel; i++)
            {
                // Top-left (west, north) and bottom-right (east, south) corners in tile indices;
                // the bottom-right corner is then clamped to the last index.
                System.Drawing.Point minXY = Tile.LonLatZoomToMinXY(m_dLonMin, m_dLatMax, i);
                System.Drawing.Point maxXY = Tile.LonLatZoomToMinXY(m_dLonMax, m_dLatMin, i);
                int maxY = Tile.CompMinMaxXYZoomFactor(i) - 1;
                // For example, minXY (2,3), maxXY (5,4) and last index 7 add (5-2+1)*(4-3+1) = 8
                // tiles.
                result += (long)(Math.Min(maxXY.X, maxY) - minXY.X + 1)*(Math.Min(maxXY.Y, maxY) - minXY.Y + 1);
            }
            return (int)Math.Min(result, int.MaxValue);
        }

        /// <summary>Calculate minimum x and y of tiles that for given maximum area.</summary>
        void RenewCalcualtedMinXMinY(bool initializing)
        {
            System.Drawing.Point minXY = Tile.LonLatZoomToMinXY(m_dLonMin, m_dLatMax, m_intProgressZoomLevel);
            System.Drawing.Point maxXY = Tile.LonLatZoomToMinXY(m_dLonMax, m_dLatMin, m_intProgressZoomLevel);
            int maxY = Tile.CompMinMaxXYZoomFactor(m_intProgressZoomLevel) - 1;
            if(maxY < maxXY.X) maxXY.X = maxY;
            if(maxY < maxXY.Y) maxXY.Y = maxY;

            // Only a fresh start moves the cursor to the top-left; a refill resumes from where
            // FillUrlList stopped.
            if(initializing)
            {
                m_intProgressMinX = minXY.X;
                m_intProgressMinY = minXY.Y;
            }

            int countOfTiles = 0;
            if(m_intProgressZoomLevel <= m_intEndZoomLevel)
                countOfTiles = FillUrlList(minXY.Y, maxXY.X, maxXY.Y);
            else
            {
                // Once past the last zoom level, progress is reported as 100.
                m_dPercDone = 1.0;
                bool cancelled = false;
                if(Progress != null)
                    Progress(m_dPercDone*100.0, ref cancelled);
                // Completion always stops the writer; the event is set so the waiting thread
                // wakes, sees m_bRunning false and exits.
                m_bRunning = false;
                m_mreNewData.Set();
                return;
            }

            // Complete fill as leave bottom right tiles and go to next zoom level.
            while(countOfTiles < m_intMinimumCountRequest && m_intProgressZoomLevel <= m_intEndZoomLevel)
            {
                // The cursor has reached the bottom-right tile, so this zoom is done: move to the
                // next level and reset the cursor to its top-left. Past the last level, return and
                // let the next call report completion.
                if(maxXY.X <= m_intProgressMinX && maxXY.Y <= m_intProgressMinY)
                {
                    m_intProgressZoomLevel++;
                    if(m_intProgressZoomLevel <= m_intEndZoomLevel)
                    {
                        minXY = Tile.LonLatZoomToMinXY(m_dLonMin, m_dLatMax, m_intProgressZoomLevel);
                        maxXY = Tile.LonLatZoomToMinXY(m_dLonMax, m_dLatMin, m_intProgressZoomLevel);
                        m_intProgressMinX = minXY.X;
                        m_intProgressMinY = minXY.Y;
                        maxY = Tile.CompMinMaxXYZoomFactor(m_intProgressZoomLevel) - 1;
                        if(maxY < maxXY.X) maxXY.X = maxY;
                        if(maxY < maxXY.Y) maxXY.Y = maxY;
                    }
                    else
                        return;
                }

                // Keeps filling until the list holds m_intMinimumCountRequest tiles, so one call
                // can span several small zoom levels.
                countOfTiles = FillUrlList(minXY.Y, maxXY.X, maxXY.Y);
            }
            return;
        }

        /// <summary>Fills remaining parts of list until maximum count reached.</summary>
        int FillUrlList(int startY, int maxX, int maxY)
        {
            // Counting starts from the tiles already pending, so a fill tops the list up to
            // m_intMinimumCountRequest rather than adding that many.
            int countOfTiles = m_tileListCreatingUrls.Count;

            DateTime dtNow = DateTime.Now;
            bool endReached = false;

            // Held while adding, so the writer thread's copy never sees a half-added batch;
            // Monitor is re-entrant, so callers that already hold this lock can call in.
            lock(m_tileListCreatingUrls)
            {
                // Walks column by column (X outer, Y inner), resuming from the cursor.
                for(int xPos = m_intProgressMinX; xPos <= maxX; xPos++)
                {
                    for(int yPos = m_intProgressMinY; yPos <= maxY; yPos++)
                    {
                        // Create object.
                        Tile tile = new Tile(this, 1, dtNow, (int)xPos, (int)yPos, m_intProgressZoomLevel, layerType);
                        m_tileListCreatingUrls.Add(tile);
                        countOfTiles++;

                        if(m_intMinimumCountRequest <= countOfTiles)
                        {
                            // Saves the next row in this column as the resume point; if yPos was
                            // the last row, the next fill's inner loop is empty and it moves on to
                            // the next column.
                            m_intProgressMinY = yPos+1;
                            endReached = true;
                            break;
                        }
                    }

                    if(endReached)
                    {
                        m_intProgressMinX = xPos;
                        break;
                    }

                    // A finished column resets the row to the area's top for the next column.
                    m_intProgressMinY = startY;
                }
            }

            // The whole area at this zoom is queued; parking the cursor on the bottom-right tile
            // makes RenewCalcualtedMinXMinY advance to the next zoom.
            if(!endReached)
            {
                m_intProgressMinX = maxX;
                m_intProgressMinY = maxY;
            }

            return countOfTiles;
        }

        /// <summary>Creates and starts the writing thread.</summary>
        void StartWritingThread()
        {
            // Each run gets a fresh event and thread; m_bRunning is set before Start so the new
            // thread's loop runs.
            m_mreNewData = new ManualResetEvent(false);
            m_threadWriter = new Thread(new ThreadStart(StartWritingThreadFunction));
            m_threadWriter.Name = global::A.DK.B(39901);
            m_bRunning = true;
            m_threadWriter.Start();
        }

        /// <summary>Function for thread.</summary>
        void StartWritingThreadFunction()
        {
            // Set proxy information.
            WebProxy proxy = null;
            // Without a proxy address, null is passed to each tile rather than the empty WebProxy.
            if(m_proxy == null)
                m_proxy = new WebProxy();
            if(m_proxy.Address != null)
                proxy = m_proxy;

            // Reused for each batch as a snapshot, so tiles can be started without holding the
            // list lock.
            List<Tile> listTiles = new List<Tile>((int)m_intMinimumCountRequest);

						while(m_bRunning)
						{
                // Blocks until a refill, stop or cancel sets the event.
                m_mreNewData.WaitOne();
                // A thread from an earlier run exits here once StartWriting has replaced
                // m_threadWriter, even if m_bRunning is true again.
                if(m_threadWriter != Thread.CurrentThread)
                    return;
								if(!m_bRunning)
										return;
								// Reset before the snapshot is taken, so any Set made while this
								// batch is processed wakes the loop again.
								m_mreNewData.Reset();

                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_tileListCreatingUrls, ref lockTaken);

                    // continue leaves through finally, which releases the lock, and goes back to
                    // waiting.
                    if(m_tileListCreatingUrls.Count == 0)
                        continue;

                    listTiles.Clear();
                    listTiles.AddRange(m_tileListCreatingUrls);
                }
                finally
                {
                    if(lockTaken) Monitor.Exit(m_tileListCreatingUrls);
                }

                // Every pending tile is handled, including tiles started in an earlier pass that
                // have not yet completed.
                for(int i = 0; i < listTiles.Count; i++)
                {
                    Tile tile = listTiles[i];
                    // Removing before adding keeps at most one TS3_TileCompleted subscription on a
                    // tile that is handled in several passes.
                    tile.Completed -= new Tile.TileCompletedHandler(TS3_TileCompleted);
                    // An existing file counts as done without any request, so a rerun over the
                    // same area only fetches missing tiles.
                    if(CheckTileAlreadyCached(tile))
                    {
                        // Tile already exists, continue with next tile.
                        tile.status = Tile.Status.Complete;
                        m_intCalculatedCount++;
                        lockTaken = false;
                        try
                        {
                            Monitor.Enter(m_tileListCreatingUrls, ref lockTaken);
                            m_tileListCreatingUrls.Remove(tile);
                        }
                        finally
                        {
                            if(lockTaken) Monitor.Exit(m_tileListCreatingUrls);
                        }
                    }
                    else
                    {
                        // Request/move tile to next process.
                        tile.Completed += new Tile.TileCompletedHandler(TS3_TileCompleted);
                        // The timeout grows with position in the batch: 1000 ms for the first
                        // tile, 3000 ms for the second and 199000 ms for the hundredth.
                        tile.Start(this, proxy, m_intUrlReadTimeOut+i*2000, layerType);
                    }
                }

                lockTaken = false;
                try
                {
                    Monitor.Enter(m_tileListCreatingUrls, ref lockTaken);
                    // If every tile was already cached, the list is empty, so the next batch is
                    // queued and the event set at once; otherwise the timer waits for completions.
                    if(m_tileListCreatingUrls.Count == 0)
                        UpdateThreads();
                    else
                        TimerStart();
                }
                finally
                {
                    if(lockTaken) Monitor.Exit(m_tileListCreatingUrls);
                }
            }
        }

        void UpdateThreads()
        {
            // Called from the timer, the writer thread and TS3_TileCompleted; when the caller
            // already holds the list lock, FillUrlList re-enters it.
            RenewCalcualtedMinXMinY(false);
            m_mreNewData.Set();
        }


        private bool CheckTileAlreadyCached(Tile tile)
        {
            // Uses the same path that GetFilename builds for saving, so the check and the write
            // agree.
            return File.Exists(GetFilename(tile));
        }


        /// <summary>TileDataChanged completed handler.</summary>
        internal void TS3_TileCompleted(Tile tileObject, bool success)
        {
            // Every completion restarts the watchdog, postponing a forced refill.
            TimerStart();

            // After a stop, the handler detaches and skips saving.
            if(!m_bRunning)
            {
                tileObject.Completed -= new Tile.TileCompletedHandler(TS3_TileCompleted);
                return;
            }

            // Every non-cancelled result, with success true or false, is marked Complete and
            // dropped from the list; GetImageData skips a tile that has no bitmap.
            if(tileObject.status != Tile.Status.Cancelled)
            {
                tileObject.status = Tile.Status.Complete;
                lock(m_tileListCreatingUrls)
                {
                    if(m_tileListCreatingUrls.Contains(tileObject))
                        m_tileListCreatingUrls.Remove(tileObject);
                    // Removing the last pending tile triggers the next batch.
                    if(m_tileListCreatingUrls.Count == 0)
                        UpdateThreads();
                    else
                        TimerStart();
                }
            }
            else
                TimerStart();

            // Also runs for cancelled tiles, but GetImageData returns at once for any status other
            // than Complete.
            GetImageData(tileObject);
        }

        void GetImageData(Tile tileObject)
        {
            if(tileObject == null || tileObject.m_bmp == null || tileObject.status != Tile.Status.Complete)
                return;

            string data = GetFilename(tileObject);

            FileStream fs = null;           
            try 
            {   
                // Held on the tile's callbackLock while saving, so other code locking it waits
                // until the bitmap is written.
                lock(tileObject.callbackLock)
                {
                    // A failed save does not stop later saves; each tile is tried on its own.
                    if(tileObject.m_bmp != null && m_strCachingFolder != null)
                    {
                        int countOfTries = 0;
                        
                        // Create directory if does not exist.
                        bool directoryChecked = false;
                        // Up to 20 attempts 50 ms apart, about a second in all, since the open
                        // fails while another handle conflicts with FileShare.None.
                        while(countOfTries < 20)                            
                        {
                            try
                            {
                                // The directory is created once; a failure there counts as a try
                                // and is retried.
                                if(!directoryChecked)
                                {
                                    string directory = Path.GetDirectoryName(data);
                                    if(!Directory.Exists(directory))
                                        Directory.CreateDirectory(directory);
                                    directoryChecked = true;
                                }

                                fs = new System.IO.FileStream(data, FileMode.Create, FileAccess.Write, FileShare.None);
                                break;
                            }
                            catch(Exception except)
                            {
                                if(fs != null)
                                {
                                    fs.Dispose();
                                    fs = null;
                                }
                                Thread.Sleep(50);
                                countOfTries++;

                            }
                        }
                        // After 20 failed tries the exception is caught below and the tile is
                        // skipped without incrementing the count.
                        if(fs == null)
                            throw new FileNotFoundException("Could not open file.");
                        tileObject.m_bmp.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
                        fs.Flush();
                        fs.Close();
                        fs = null;

                        m_intCalculatedCount++;
                        // Fraction done, e.g. 100 of 400 tiles gives 0.25, which is reported to
                        // Progress as 25.
                        m_dPercDone = (double)m_intCalculatedCount/(double)m_intCalculatedMaxCount;
                        bool cancelled = false;
                        if(Progress != null)
                            Progress(m_dPercDone*100.0, ref cancelled);
                        // A handler that sets cancel stops the whole run; the event is set so the
                        // writer thread wakes and exits.
                        if(cancelled)
                            m_bRunning = false;
                        if(!m_bRunning)
                            m_mreNewData.Set();
                    }
                }
            }
            catch(Exception except)
            {
                // Later tiles are still written.
            }
            finally
            {
                // Closes the stream if Save or Flush threw after it was opened.
                if(fs != null)
                {
                    fs.Close();
                }
            }
        }

        internal string GetFilename(Tile tileObject)
        {
            // The path is the caching folder plus zoom\x\y.png, e.g. zoom 5, x 17 and y 11 give
            // ...\5\17\11.png.
            return m_strCachingFolder+tileObject.ZoomLevel+@"\"+tileObject.XPosition+@"\"+tileObject.YPosition+".png";
        }

#endregion


#region "Implement ILightningChart Methods"
        /// <summary>
        /// These IChartNode members do nothing: property changes are ignored and SetSubNodeOwners
        /// returns false.
        /// </summary>
        public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
        }

        public bool SetSubNodeOwners(IChartNode ownerNode)
        {
            return false;
        }
#endregion
    }
}
