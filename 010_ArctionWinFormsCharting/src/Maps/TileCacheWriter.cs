using System;
using System.Collections.Generic;
using System.Net;
using Arction.WinForms.Charting;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using System.Threading;
using System.IO;
using System.Drawing.Imaging;
namespace Arction.WinForms.Charting.Maps
{
    //------------------------------------------------------------------------------------------------
    // Class for writing tile cache files.
    //------------------------------------------------------------------------------------------------    
    #region public class TileCacheWriter : IChartNode

    /// <summary>
    /// Class to write certain map area and zoom levels to file system folder.
    /// </summary>
    [Serializable, Description("Class to write certain map area and zoom levels to file system folder.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class TileCacheWriter : IChartNode, A.JE
    {
        ///<summary>The delegate to use for handlers that receive the TileFetchProgress event.</summary>
        [Description("The delegate to use for handlers that receive the TileFetchProgress event.")]
        public delegate void TileFetchProgressEventHandler(object sender, TileFetchProgressEventArgs e);
        ///<summary>Occurs during tile fetching.</summary>
        [Description("Occurs during tile fetching.")]
        public virtual event TileFetchProgressEventHandler Progress;
        /// <summary>
        /// Constructor for TileCacheWriter class.
        /// </summary>
        /// <param name="cacheFolder">Tile cache folder in file system where "OpenStreetMap", "Satellite" and other folders are created.</param>
        public TileCacheWriter(string cacheFolder)
        {
            m_cacheFolder = cacheFolder;
            // Normalizes the folder to end with a directory separator so layer subfolder names can be
            // appended directly.
            if (!m_cacheFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) { m_cacheFolder = m_cacheFolder + System.IO.Path.DirectorySeparatorChar; }
            // The parent is taken from the argument as passed, so a trailing separator makes the
            // folder itself the "parent" and it gets created here.
            string parentFolder = System.IO.Path.GetDirectoryName(cacheFolder);
            if (!string.IsNullOrEmpty(parentFolder) && !System.IO.Directory.Exists(parentFolder)) { System.IO.Directory.CreateDirectory(parentFolder); }

            // Created with no due time, so it does not fire until EnableTimer arms it; it acts as
            // a watchdog while downloads are pending.
            m_timer = new System.Threading.Timer(OnTimer);
        }

        void OnTimer(object state)
        {
            // Disarms first so the callback is not re-entered while the next batch is being
            // queued.
            DisableTimer();
            DownloadFinshed();
        }

        void DisableTimer()
        {
            // A due time of -1 stops the timer from firing.
            m_timer.Change(-1, (int)TIMER_TIMEOUT);
        }

        void EnableTimer()
        {
            // Fires after TIMER_TIMEOUT (5000 ms) with no tile activity, then every 5000 ms until
            // disarmed.
            m_timer.Change((int)TIMER_TIMEOUT, (int)TIMER_TIMEOUT);
        }
        #region public bool StartWriting(double dLonMin, double dLonMax, double dLatMin, double dLatMax, int startZoomLevel, int endZoomLevel, TileLayer.LayerType layerType)

        /// <summary>
        /// Starts writing tiles to file system folder.
        /// Any previous write or read operation are restarted.
        /// If layer type is MapNotUsed, false is returned.
        /// </summary>
        /// <param name="dLonMin">Minimum longitude.</param>
        /// <param name="dLonMax">Maximum longitude.</param>
        /// <param name="dLatMin">Minimum latitude.</param>
        /// <param name="dLatMax">Maximum latitude.</param>
        /// <param name="startZoomLevel">Zoom level where writing starts from.</param>
        /// <param name="endZoomLevel">Zoom level where writing ends to. Higher zoom levels mean deaper write levels.</param>
        /// <param name="layerType">Layer type to use.</param>
        /// <returns>Returns true if operation was started successfully and false otherwise.</returns>
        public bool StartWriting(double dLonMin, double dLonMax, double dLatMin, double dLatMax, int startZoomLevel, int endZoomLevel, TileLayer.LayerType layerType)
        {
            // Ends any running worker loop before the shared state below is reset.
            StopWriting();

            if (layerType != TileLayer.LayerType.Satellite && layerType != TileLayer.LayerType.OpenStreetMap) { return false; }

            m_cacheFolderTemp = System.IO.Path.Combine(m_cacheFolder, layerType.ToString()) + System.IO.Path.DirectorySeparatorChar;
            m_layerType = layerType;

            // Bounds may arrive in either order; min/max makes the later clamping and tile
            // indexing order-independent.
            m_dLatMin = Math.Min(dLatMin, dLatMax);
            m_dLatMax = Math.Max(dLatMin, dLatMax);
            m_dLonMin = Math.Min(dLonMin, dLonMax);
            m_dLonMax = Math.Max(dLonMin, dLonMax);

            // Clamps latitude to the Web Mercator limit m_dMaxLat (about 85.0511 degrees), beyond
            // which tile projection is undefined.
            if (m_dLatMin < -m_dMaxLat) { m_dLatMin = -m_dMaxLat - 0.01; }
            if (m_dMaxLat < m_dLatMax) { m_dLatMax = m_dMaxLat; }
            if (m_dLonMin < -180) { m_dLonMin = -180; }
            if (180 < m_dLonMax) { m_dLonMax = 180; }
            
            // Zoom levels may also arrive reversed; they are then clamped to 0..23.
            m_iStartZoomLevel = Math.Min(startZoomLevel, endZoomLevel);
            m_iEndZoomLevel = Math.Max(startZoomLevel, endZoomLevel);

            if (m_iStartZoomLevel < 0) { m_iStartZoomLevel = 0; }
            if (23 < m_iEndZoomLevel) { m_iEndZoomLevel = 23; }

            m_iCurrentZoomLevel = m_iStartZoomLevel;

            m_tiles.Clear();

            // True seeds the row/column cursor at the upper-left tile of the start zoom level.
            CalculateTileIndices(true);
            // The total counts the tiles of the area at each zoom level.
            m_iMaxNumberOfTiles = GetTotalNumberOfTiles(m_iStartZoomLevel, m_iEndZoomLevel);
            m_iTilesWritten = 0;

            // The worker thread blocks on the reset event until the Set below releases it for the
            // first batch.
            DoWork();
            m_resetEvent.Set();
            return true;
        }
        #endregion
        #region public void StopWriting()

        /// <summary>
        /// Stops current reading or writing operation.
        /// </summary>
        public void StopWriting()
        {
            // The worker loop and TileReady both check this flag to stop work.
            m_bAlive = false;

            DisableTimer();

            // Wakes the worker so it sees m_bAlive false and exits instead of waiting forever.
            if (m_resetEvent != null) { m_resetEvent.Set(); }
        }
        #endregion

        long GetTotalNumberOfTiles(int startZoomLevel, int endZoomLevel)
        {
            long iNum = 0;
            for (int n = startZoomLevel; n <= endZoomLevel; n++)
            {
                Point p1 = Tile.JFE(m_dLonMin, m_dLatMax, n);//Left Upper corner
                Point p2 = Tile.JFE(m_dLonMax, m_dLatMin, n);//Right Lower corner
                int iMaxIndex = Tile.LFE(n) - 1;
                // Each level adds the area's tiles, its corners clamped as CalculateTileIndices
                // clamps them.
                iNum = iNum + ((long)(Math.Min(p2.X, iMaxIndex) - p1.X + 1) * (Math.Min(p2.Y, iMaxIndex) - p1.Y + 1));
            }
            return iNum;
        }
        
        /// <summary>
        /// Queues up to m_iMaxTilesHandled new tiles, resuming from the saved cursor and moving on
        /// to deeper zoom levels when one is exhausted.
        /// </summary>
        void CalculateTileIndices(bool bStartCalculation)
        {            
            Point p1 = Tile.JFE(m_dLonMin, m_dLatMax, m_iCurrentZoomLevel);//Left Upper corner
            Point p2 = Tile.JFE(m_dLonMax, m_dLatMin, m_iCurrentZoomLevel);//Right Lower corner

            // Clamps the lower-right corner so tiles outside the 2^zoom grid are never requested.
            int iMaxIndex = Tile.LFE(m_iCurrentZoomLevel) - 1;//index range is 0..(2^iZoom - 1)
            if (iMaxIndex < p2.X) { p2.X = iMaxIndex; }
            if (iMaxIndex < p2.Y) { p2.Y = iMaxIndex; }

            if (bStartCalculation) 
            { 
                m_iRowIndex = p1.X;
                m_iColumnIndex = p1.Y; 
            }

            int iTileCount = 0;
            if (m_iCurrentZoomLevel <= m_iEndZoomLevel)
            {
                iTileCount = CalculateIndex(p1.Y, p2.X, p2.Y);
            }
            else
            {
                // Past the last zoom level: progress is reported as 100% and the loop is stopped.
                m_dWriteProgress = 1;

                if (Progress != null)
                {
                    TileFetchProgressEventArgs args = new TileFetchProgressEventArgs();
                    args.Percentage = m_dWriteProgress*100;
                    Progress(this, args);
                }
                m_bAlive = false;

                // Releases the worker so it sees the stop flag and leaves its wait.
                m_resetEvent.Set();
                return;
            }

            // Keeps filling across zoom levels until a batch is full or all levels are done.
            while (iTileCount < m_iMaxTilesHandled && m_iCurrentZoomLevel <= m_iEndZoomLevel)
            {
                // The cursor has reached the lower-right tile, so the next zoom level starts from
                // its own upper-left corner.
                if (p2.X <= m_iRowIndex && p2.Y <= m_iColumnIndex)//index overflow.
                {
                    m_iCurrentZoomLevel++;
                    if (m_iCurrentZoomLevel <= m_iEndZoomLevel)
                    {
                        p1 = Tile.JFE(m_dLonMin, m_dLatMax, m_iCurrentZoomLevel);//Left Upper corner
                        p2 = Tile.JFE(m_dLonMax, m_dLatMin, m_iCurrentZoomLevel);//Right Lower corner

                        m_iRowIndex = p1.X; m_iColumnIndex = p1.Y;//set current position to next zoom interval start position

                        iMaxIndex = Tile.LFE(m_iCurrentZoomLevel) - 1;
                        if (iMaxIndex < p2.X) { p2.X = iMaxIndex; }
                        if (iMaxIndex < p2.Y) { p2.Y = iMaxIndex; }
                    }
                    else
                    {
                        break;
                    }
                }
                iTileCount = CalculateIndex(p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Adds tiles column by column from the cursor; when the batch limit is hit it saves the
        /// next position so the following call resumes there.
        /// </summary>
        int CalculateIndex(int iStartRow, int iEndColumn, int iEndRow)
        {
            int iTileCount = m_tiles.Count;

            DateTime dtNow = DateTime.Now;
            bool bStop = false;

            lock (m_tiles)
            {
                for (int c = m_iRowIndex; c <= iEndColumn; c++)
                {
                    for (int r = m_iColumnIndex; r <= iEndRow; r++)
                    {
                        Tile tile = new Tile(this, 1, dtNow, c, r, m_iCurrentZoomLevel, m_layerType);
                        m_tiles.Add(tile);
                        iTileCount++;

                        // The cap counts tiles already in the list, so batches never exceed
                        // m_iMaxTilesHandled.
                        if (m_iMaxTilesHandled <= iTileCount) { m_iColumnIndex = r + 1; bStop = true; break; }
                    }
                    if (bStop) { m_iRowIndex = c; break; }
                    else { m_iColumnIndex = iStartRow; }
                }
            }

            // The whole area was added; parking the cursor on the last tile makes the caller
            // detect end of level.
            if (!bStop) { m_iRowIndex = iEndColumn; m_iColumnIndex = iEndRow; }
            
            return iTileCount;
        }

        void DoWork()
        {
            m_bAlive = true;

            m_resetEvent = new ManualResetEvent(false);
            m_thread = new Thread(RunThread);
            m_thread.Name = "Arction_TileCacheWriter_Thread";
            m_thread.Start();
        }

        /// <summary>
        /// Worker loop: waits for a signal, then handles a snapshot of the queued tiles in turn.
        /// </summary>
        void RunThread()
        {
            WebProxy webProxy = null;

            // A proxy without an address is treated as no proxy.
            if (m_webProxy == null) { m_webProxy = new WebProxy(); }
            if (m_webProxy.Address != null) { webProxy = m_webProxy; }

            List<Tile> tilesCopy = new List<Tile>(m_iMaxTilesHandled);
            while (m_bAlive && m_thread == Thread.CurrentThread)
            {
                m_resetEvent.WaitOne();
                if (!m_bAlive || m_thread != Thread.CurrentThread) { break; }

                // Reset before processing so a Set raised during this pass is not lost and wakes
                // the next pass.
                m_resetEvent.Reset();

                // make copy of list because m_Tiles list may be modified during iteration.
                lock (m_tiles)
                {
                    if (m_tiles.Count == 0)
                    {
                        // Nothing queued; go back to waiting.
                        continue;
                    }
                    tilesCopy.Clear();
                    tilesCopy.AddRange(m_tiles);
                }


                
                for (int i = 0; i < tilesCopy.Count && m_thread == Thread.CurrentThread; i++)
                {
                    Tile tile = tilesCopy[i];
                    // Detached first so a tile handled again in a later pass never has TileReady
                    // attached twice.
                    tile.DRB -= new Tile.KK(TileReady);
                    if (TileExistsOnDisk(tile))//Tile already on disk
                    {
                        // Tiles already on disk count as written and are not fetched again.
                        tile.YQB = Tile.IK.H;
                        m_iTilesWritten++;

                        lock (m_tiles)
                        {
                            m_tiles.Remove(tile);
                        }

                    }
                    else//Tile does not exist on disk - make new request
                    {
                        tile.DRB += new Tile.KK(TileReady);
                        // Fetch timeouts grow with position in the batch, e.g. the 4th tile (i =
                        // 3) gets 1000 + 3 * 2000 = 7000 ms.
                        tile.DFE(this, webProxy, m_iFetchTimeout + i * TIMEOUT_MULTIPLIER, m_layerType);
                    }
                }
                if (m_thread != Thread.CurrentThread) { break; }
                lock (m_tiles)
                {
                    if (m_tiles.Count == 0)
                    {
                        // Every tile of this batch was already cached, so the next batch is queued
                        // straight away.
                        DownloadFinshed();
                        continue;
                    }
                    else
                    {
                        // Arms the watchdog; if no tile completes within the timeout the batch is
                        // abandoned and the next one queued.
                        EnableTimer();
                    }
                }
            }
        }
        void DownloadFinshed()
        {
            CalculateTileIndices(false);
            m_resetEvent.Set();      
        }

        bool TileExistsOnDisk(Tile tile)
        {
            return File.Exists(GetPath(tile));
        }

        internal void TileReady(object sender, A.KJ args)
        {
            // Any completion, even one being skipped, restarts the watchdog countdown.
            EnableTimer();
            if (!m_bAlive) //Skip this tile
            { 
                args.F.DRB -= TileReady; 
                return; 
            }

            // Tiles not in state L are marked H, dequeued, and saved below; a state-L tile stays
            // queued.
            if (args.F.YQB != Tile.IK.L)
            {
                args.F.YQB = Tile.IK.H;
                lock (m_tiles)
                {
                    if (m_tiles.Contains(args.F)) { m_tiles.Remove(args.F); }
                    if (m_tiles.Count == 0)
                    {
                        // The last tile of the batch finished, so the next batch is computed and
                        // the worker is woken.
                        DownloadFinshed();
                    }
                    else
                    {
                        EnableTimer();
                    }
                }
            }
            else
            {
                EnableTimer();
            }   
            WriteToFile(args.F);
        }

        void WriteToFile(Tile tile)
        {
            if (tile != null && tile.TY != null && tile.YQB == Tile.IK.H)
            {
                string sFile = GetPath(tile);

                FileStream oFile = null;
                try
                {
                    lock (tile.UQB)
                    {
                        // A write error does not stop later saves; each tile is tried on its own.
                        if (tile.TY != null && m_cacheFolderTemp != null)
                        {
                            int cnt = 0;
                            bool bDirCreated = false;
                            //try to write to file int 50mS intervals and check if no system file lock exists.
                            while (cnt < FILE_ACCESS_RETRY_COUNT)
                            {
                                try
                                {
                                    if (!bDirCreated)//check only once
                                    {
                                        //Create tile folder if it does not exist already.
                                        string sDirectory = System.IO.Path.GetDirectoryName(sFile);
                                        if (!Directory.Exists(sDirectory)) { Directory.CreateDirectory(sDirectory); }
                                        bDirCreated = true;
                                    }                                    
                                    // FileShare.None makes this fail while another handle has the
                                    // file open; such failures are retried below.
                                    oFile = new FileStream(sFile, FileMode.Create, FileAccess.Write, FileShare.None);
                                    break;
                                }
                                catch (Exception)
                                {
                                    // After 20 attempts 50 ms apart (about 1 second) with no
                                    // success, the write gives up.
                                    if (oFile != null) { oFile.Dispose(); oFile = null; }
                                    Thread.Sleep(FILE_ACCESS_RETRY_DELAY);
                                    cnt++;
                                }
                            }
                            if (oFile == null) { throw new FileNotFoundException("Cannot create tile cache file."); }
                        
                            tile.TY.Save(oFile, ImageFormat.Png);

                            oFile.Flush();
                            oFile.Close();
                            oFile = null;

                            m_iTilesWritten++;
                            // Shared counter, also bumped by the worker for tiles already on disk.
                            m_dWriteProgress = m_iTilesWritten / (double)m_iMaxNumberOfTiles;
                            bool bIscanceled = false;
                            if (Progress != null)
                            {
                                TileFetchProgressEventArgs args = new TileFetchProgressEventArgs();
                                args.Cancel = bIscanceled;
                                args.Percentage = m_dWriteProgress * 100;
                                Progress(this, args);
                                bIscanceled = args.Cancel;
                            }

                            // A handler that sets Cancel stops the run, and the worker is woken so
                            // it can exit.
                            if (bIscanceled) { m_bAlive = false; }
                            if (!m_bAlive) { m_resetEvent.Set(); }
                        }
                    }
                }
                catch (Exception)
                {
                    // Later tiles are still written.
                    return;
                }
                finally
                {
                    if (oFile != null) { oFile.Close(); }
                }
            }
        }

        internal string GetPath(Tile tile)
        {
            // Path layout is folder/SQB/RQB/QQB.png.
            return System.IO.Path.Combine(m_cacheFolderTemp, tile.SQB.ToString(), tile.RQB.ToString(), tile.QQB.ToString() + ".png");
        }

        #region Private code

        #region Class properties and variables

        //Cache folder where tiles are written to
        [NonSerialized]
        private string m_cacheFolder = "";
        //Folder for current layer cache
        [NonSerialized]
        private string m_cacheFolderTemp;
        [NonSerialized]
        private List<Tile> m_tiles = new List<Tile>(1000);
        [NonSerialized]
        private int m_iMaxTilesHandled = 100; //max number of tiles being processed concurrently to reduce the memory footprint
        //base timeout for tile fetching
        [NonSerialized]
        private int m_iFetchTimeout = 1000;

        [NonSerialized]
        internal int m_iThreadCount = 1;
        //Map extensions
        [NonSerialized]
        private double m_dLonMin = -180;
        [NonSerialized]
        private double m_dLonMax = 180;
        [NonSerialized]
        private double m_dLatMin = -90;
        [NonSerialized]
        private double m_dLatMax = 90;
        //first zoom level to write
        [NonSerialized]
        private int m_iStartZoomLevel = 1;
        //last zoom level to write
        [NonSerialized]
        private int m_iEndZoomLevel = 1;
        //current zoom level to tile writing.
        [NonSerialized]
        private int m_iCurrentZoomLevel;
        //current row index.
        [NonSerialized]
        private int m_iRowIndex;
        //current column index.
        [NonSerialized]
        private int m_iColumnIndex;
        //write progress, 0..1
        [NonSerialized]
        private double m_dWriteProgress;
        [NonSerialized]
        private ManualResetEvent m_resetEvent;
        [NonSerialized]
        private Thread m_thread;
        //boolean to determine if service loop is active or not
        [NonSerialized]
        private bool m_bAlive;
        [NonSerialized]
        internal WebProxy m_webProxy;

        /// <summary>The proxy, under the name the tiles lock it by while they take the next server number.</summary>
        internal WebProxy IRB
        {
            get { return m_webProxy; }
        }

        /// <summary>The tile server the next cache download goes to (the tiles count it on).</summary>
        internal int QRB = 1;
        //layer for which is written
        [NonSerialized]
        private TileLayer.LayerType m_layerType;
        [NonSerialized]
        //total number of tiles to write
        private long m_iMaxNumberOfTiles = 0;
        [NonSerialized]
        //number of tiles written
        private int m_iTilesWritten = 0;

        [NonSerialized]
        private System.Threading.Timer m_timer;

        /// <summary>
        /// Latitude where Web Mercator y reaches pi: atan(sinh(pi)) in degrees.
        /// </summary>
        [NonSerialized]
        private double m_dMaxLat = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));//85.0511287798066
        [NonSerialized]
        private const double TIMER_TIMEOUT = 5 * 1000;
        private const int TIMEOUT_MULTIPLIER = 2000;
        private const int FILE_ACCESS_RETRY_COUNT = 20;
        private const int FILE_ACCESS_RETRY_DELAY = 50;
        #endregion

        #endregion

        #region INode

        void A.JE.WEC(object sender, object caller, uint lineNum, string namespaceName)
        {
        }

        bool A.JE.YEC(A.JE caller)
        {
            return false;
        }

        LightningChartUltimate A.JE.IFC
        {
            get { return null; }
        }

        A.JE A.JE.HFC
        {
            get { return null; }
        }


        #endregion

    }
    #endregion  
}//end of file
