using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media;

namespace A
{
   #region TileDownloader

   /// <summary>
   /// Downloads imagery tiles of a tile layer in a background thread.
   /// </summary>
   internal class TileDownloader : IDisposable
   {
      /// <summary>
      /// Tile layer the data download is made for.
      /// </summary>
      [NonSerializedAttribute]
      internal Arction.Wpf.Charting.Maps.TileLayer m_layer = null;

      ///<summary>
      ///Signal that wakes up the thread.
      ///</summary>
      System.Threading.ManualResetEvent m_wakeUpEvent = null;

      ///<summary>
      ///The thread object
      ///</summary>
      System.Threading.Thread m_thread = null;

      ///<summary>
      ///If true, the object is running its process.
      ///</summary>
      [NonSerializedAttribute]
      internal bool m_bRunning = false;

      ///<summary>
      ///Web proxy for downloading imagery tiles.
      ///</summary>
      [NonSerializedAttribute]
      internal System.Net.WebProxy m_webProxy = null;

      [NonSerializedAttribute]
      GF m_diskCache = null;

      int m_iPendingCount;

      [NonSerializedAttribute]
      bool m_bDisposed = false;

      /// <summary>
      /// Only read or written under m_queueLock, except the unlocked Count reads in StartLoading
      /// and ThreadProc.
      /// </summary>
      List<Arction.Wpf.Charting.Maps.Tile> m_queue = new List<Arction.Wpf.Charting.Maps.Tile>(100);

      object m_queueLock = new object();

      /// <summary>
      /// Delay passed to the first tile of a batch; each later tile in the same batch adds 100
      /// more, so the fourth tile (i = 3) gets 500 + 3 * 100 = 800.
      /// </summary>
      int m_iBaseDelay = 500;

      /// <summary>
      /// Parameterless constructor leaves the event and thread null, so Stop, StartLoading and
      /// Dispose would throw on such an instance.
      /// </summary>
      TileDownloader() { }

      ///<summary>
      ///Constructor.
      ///</summary>
      ///<param name="layer">Defines which TileLayer the data download is made for.</param>
      ///<param name="threadId">Number appended to the thread name.</param>
      public TileDownloader(Arction.Wpf.Charting.Maps.TileLayer layer, int threadId)
      {
         // The layer must be set before the disk cache is chosen, because the cache folder is read
         // from it.
         SetLayer(layer);

         // Set before the thread starts, otherwise ThreadProc would see false and exit at once.
         m_bRunning = true;

         if (m_layer is Arction.Wpf.Charting.Maps.TileLayer && m_layer.KGB != null)
            m_diskCache = new GF(this, m_layer.KGB.m_strTileDiskCacheFolder);
         else
            m_diskCache = new GF(this, Path.GetTempPath());

         StartThread(threadId);
      }

      public void Dispose()
      {
         // SuppressFinalize comes first; no finalizer is declared here, so Dispose(bool) runs only
         // through this call.
         GC.SuppressFinalize(this);
         Dispose(true);
      }

      protected virtual void Dispose(bool disposing)
      {
         // Cleared before the event is set, so the woken thread sees false and returns instead of
         // loading.
         m_bRunning = false; //shut down the timer thread

         if (disposing == true)
         {
            if (m_bDisposed == false)
            {
               // Wakes a thread blocked in WaitOne so it can see m_bRunning is false and leave.
               m_wakeUpEvent.Set(); //just in case...
               
               if (m_queue != null)
               {
                  foreach (Arction.Wpf.Charting.Maps.Tile tile in m_queue)
                  {      
                     tile.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);
                     tile.ROD(true);
                  }
               
                  m_queue.Clear();
               }

               if (m_diskCache != null)
                  m_diskCache.Dispose();

               // The thread may still be inside WaitOne or Reset on this event when it is disposed
               // here.
               m_wakeUpEvent.Dispose();
            }
         }
         // Fields are nulled even on the second call; m_bDisposed only guards the disposing block
         // above.
         m_wakeUpEvent = null;
         m_queue = null;
         m_layer = null;
         m_thread = null;
         m_diskCache = null;
         m_webProxy = null;
         m_bDisposed = true;
      }

      ///<summary>
      ///Start timer thread.
      ///This function is called only in constructor.
      ///</summary>
      void StartThread(int threadId)
      {
         m_wakeUpEvent = new System.Threading.ManualResetEvent(false);
         m_thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));
         // Thread name is a fixed prefix plus the id, so several downloaders can be told apart in
         // a debugger.
         m_thread.Name = DM.C(45630) + threadId.ToString();
         // Background thread, so it never keeps the process alive after the application exits.
         m_thread.IsBackground = true;
         m_thread.Start();
      }

      ///<summary>
      ///Sets the object to TileLayer.
      ///</summary>
      internal bool SetLayer(Arction.Wpf.Charting.Maps.TileLayer layer)
      {   
         bool result = false;

         if (m_layer != layer)
         {
            m_layer = layer;
            result = true;
         }

         // Registers the layer with the owner's list only once; Stop removes it again.
         if (m_layer is Arction.Wpf.Charting.Maps.TileLayer && m_layer.KGB != null && m_layer.KGB.WCB != null &&
            !m_layer.KGB.WCB.Contains(m_layer))
            m_layer.KGB.WCB.Add(m_layer);

         if (m_diskCache is GF)
            result |= m_diskCache.AB(this);

         return result;
      }

      ///<summary>
      ///Adds tile to download queue.
      ///</summary>
      ///<param name="tile">Detailed data frame object that is downloaded.</param>
      public void Enqueue(Arction.Wpf.Charting.Maps.Tile tile)
      {
         lock (m_queueLock)
         {
            // The tile's SBB is handed to the disk cache only when the first tile goes into an
            // empty queue.
            if (m_queue.Count <= 0 && m_diskCache is GF)
               m_diskCache.H = tile.SBB;

            // Duplicates are rejected by tile key (REB, SEB, TEB, SBB), not by reference, so a new
            // Tile object with the same key is not added twice.
            if (IsQueued(tile) == false)
               m_queue.Add(tile);
         }
      }

      ///<summary>
      ///Cancels current queue.
      ///</summary>
      public void CancelQueue()
      {
         lock (m_queueLock)
         {
            // Unhooks the handler before ROD so a download that finishes later does not reach this
            // downloader.
            foreach (Arction.Wpf.Charting.Maps.Tile tile in m_queue)
            {
               tile.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);
               tile.ROD(true);
            }

            m_queue.Clear();
         }
      }

      ///<summary>
      ///Clears current queue.
      ///</summary>
      ///<param name="changeState">If true, the state of the queued tiles is changed before clearing.</param>
      internal void ClearQueue(bool changeState)
      {
         lock (m_queueLock)
         {
            if (changeState)
            {
               foreach (Arction.Wpf.Charting.Maps.Tile tile in m_queue)
               {
                  // Marking tiles DF.F makes LoadFromDiskCache skip the cached copy for them
                  // later.
                  tile.AFB = Arction.Wpf.Charting.Maps.Tile.DF.F;
               }
            }

            m_queue.Clear(); //must clear anyway
         }
      }

      ///<summary>
      ///Removes a single tile from download queue.
      ///</summary>
      ///<param name="tile">Spesifies tile that is removed form download queue</param>
      public void Remove(Arction.Wpf.Charting.Maps.Tile tile)
      {
         lock (m_queueLock)
         {
            tile.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);
            m_queue.Remove(tile);
         }
      }

      public void StartLoading()
      {
         // Read without the lock, so the count may already be out of date; ThreadProc sets it
         // again from its snapshot.
         m_iPendingCount = m_queue.Count;

         m_wakeUpEvent.Set();
      }

      public void Stop() //stop timing
      {
         //make sure that TileLayer does not reference this object
         if (m_layer is Arction.Wpf.Charting.Maps.TileLayer && m_layer.KGB != null && m_layer.KGB.WCB != null)
            m_layer.KGB.WCB.Remove(m_layer);
			
         m_bRunning = false;
         m_wakeUpEvent.Set();
      }

      ///<summary>
      ///Checks wheter tile is in request queue.
      ///</summary>
      ///<param name="tile">Spesifies tile that is wanted queue status.</param>
      ///<returns>True indicates that tile is in request queue.</returns>
      bool IsQueued(Arction.Wpf.Charting.Maps.Tile tile)
      {
         foreach (Arction.Wpf.Charting.Maps.Tile queued in m_queue)
            if (tile.REB == queued.REB && tile.SEB == queued.SEB && tile.TEB == queued.TEB && tile.SBB == queued.SBB)
               return true;

         return false;
      }

      /// <summary>
      /// Timer thread process. 
      /// </summary>
      void ThreadProc()
      {  
         System.Net.WebProxy webProxy = null;

         // The proxy is read once at thread start; a later change to m_webProxy does not affect
         // this thread.
         if (m_webProxy == null) 
            m_webProxy = new System.Net.WebProxy();

         // A proxy without an address is replaced by null before it is handed to the tiles.
         if (m_webProxy.Address != null)
            webProxy = m_webProxy;
         else
            webProxy = null;

         while (m_bRunning == true)
         {
            m_wakeUpEvent.WaitOne(); //wait until someone wakes us up

            // Checked right after waking, because Stop and Dispose signal the event only to end
            // the loop.
            if (m_bRunning == false)
               return;

            // Reset comes before the queue is read, so an Enqueue plus StartLoading during the
            // batch signals the event again and runs another pass.
            m_wakeUpEvent.Reset(); //reset the signal - usually happens within 1 ms of being signaled

            if (0 < m_queue.Count)
            {
               List<Arction.Wpf.Charting.Maps.Tile> loadQueue;

               // The copy lets handlers and other threads change m_queue while this loop blocks on
               // each download.
               lock (m_queueLock)
               {
                  loadQueue = new List<Arction.Wpf.Charting.Maps.Tile>(m_queue.Count);
                  loadQueue.AddRange(m_queue);
               }
   
               m_iPendingCount = loadQueue.Count;

               // If the layer type changes while the batch runs, the rest of the batch is dropped;
               // those tiles stay in m_queue.
               Arction.Wpf.Charting.Maps.TileLayer.LayerType layerType = m_layer.m_layerType;

               int count = loadQueue.Count;
               for (int i = 0; i < count; i++)
               {
                  if (m_layer.m_layerType != layerType || m_bRunning == false)
                     break;

                  Arction.Wpf.Charting.Maps.Tile tile = loadQueue[i];

                  // Removing the handler before adding it keeps it from being attached twice when
                  // a tile is processed again.
                  tile.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);
                  tile.FFB += new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);

                  tile.UOD(webProxy, m_iBaseDelay + i * 100); //this will block until complete

                  m_layer.HGB++;
               }
            } //if (0 < m_queue.Count)
         }
      }

      /// <summary>
      /// Load tile image from disk cache.
      /// </summary>
      ///<returns>True if tile turned out to be valid after all...</returns>
      internal bool LoadFromDiskCache(DateTime now, Arction.Wpf.Charting.Maps.Tile tile)
      {
         if (m_layer is Arction.Wpf.Charting.Maps.TileLayer && m_diskCache is GF)
         {
            DateTime tileDateTime = m_diskCache.V(tile);

            // A timestamp of zero ticks means the cache has no entry for this tile.
            if (0 < tileDateTime.Ticks)
            {
               bool forceDownload = tile.AFB == Arction.Wpf.Charting.Maps.Tile.DF.F ? true : false;
               if (!forceDownload)
               {
                  return m_diskCache.U(tile); //don't update the dates - no changes were made, so the file date and age are still valid
               }
            }
            else
            {
               return false;
            }
         }
         
         return false;
      }

      /// <summary>
      /// Updates the disk cache folder from the layer.
      /// </summary>
      internal void RefreshDiskCacheFolder()
      {
         m_diskCache.A = m_layer.KGB.m_strTileDiskCacheFolder;
         m_diskCache.P();
      }

      /// <summary>
      /// Gets the count of tiles waiting for download.
      /// </summary>
      internal int GetPendingCount()
      {
         return m_iPendingCount;
      }

      /// <summary>
      /// Event handler for tile content received, that is triggered from within the download thread.
      /// </summary>
      internal void OnTileContentReceived(object sender, FE args)
      {
         // After Stop or Dispose the tile is only unhooked and handed back to the layer; nothing
         // is written to disk.
         if (m_bRunning == false)
         {
            args.H.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);
            m_layer.OQD(args.H.OM);
            return;
         }

         // Any state other than DF.L becomes DF.H.
         if (args.H.AFB != Arction.Wpf.Charting.Maps.Tile.DF.L)
            args.H.AFB = Arction.Wpf.Charting.Maps.Tile.DF.H;

         int index = -1;
         lock (m_queueLock)
         {
            index = m_queue.IndexOf(args.H);
            if (index >= 0)
            {
               m_queue.Remove(args.H);
            }
         }

         // A negative index means the tile was removed or cancelled while it downloaded, so its
         // content is not cached or shown.
         if (0 <= index) //stil alive, we need to write image to disk and update GUI coordinates
         {
            // When image caching is off for the layer, args.F is forced to false before the disk
            // write check.
            if (m_layer.m_bCacheImages == false)
               args.F = false;

            // Decremented without a lock, while the UI thread may read it through GetPendingCount.
            m_iPendingCount--;

            if (args.F == true)
            {
               m_diskCache.T(args.H);
            }

            if (m_layer is Arction.Wpf.Charting.Maps.TileLayer)
               m_layer.QPD(args.H);
         }
         else
         {
            // Locks the layer's MGB collection, which is checked by the tile's QOD key just below.
            lock (m_layer.MGB)
            {
               args.H.FFB -= new Arction.Wpf.Charting.Maps.Tile.FF(OnTileContentReceived);

               if (m_layer.MGB.Contains(args.H.QOD()) == false) //no new data on disk cache! Don't invalidate!
                  m_layer.OQD(args.H.OM);
            }
         }
      }
   }
   #endregion

   #region Matrix

   /// <summary>
   ///   Simple Matrix class that is capable of basic matrix calculations.
   /// </summary>
   internal class Matrix
   {
      private double[][] m_data;

      private int m_columns;

      private int m_rows;

      internal Matrix(int rows, int columns)
      {
         m_columns = columns;
         m_rows = rows;

         m_data = new double[rows][];
         for (int i = 0; i < rows; i++)
         {
            m_data[i] = new double[columns];
         }
      }

      /// <summary>
      /// Wraps the array without copying, so later changes to data are seen by this matrix. Column
      /// count comes from the first row only.
      /// </summary>
      internal Matrix(double[][] data)
      {
         if (data != null)
         {
            m_rows = data.Length;

            if (0 < m_rows)
               m_columns = data[0].Length;

            m_data = data;
         }
      }

      /// <summary>
      /// Reads values column by column: values[a + j * rows]. With values {1,2,3,4,5,6} and rows 2,
      /// the rows are {1,3,5} and {2,4,6}. If the length is not a multiple of rows, the matrix is
      /// left empty with null data.
      /// </summary>
      internal Matrix(double[] values, int rows)
      {
         int i = values.Length;

         if (i % rows != 0)
            return;

         m_columns = i / rows;
         m_rows = rows;

         m_data = new double[m_rows][];

         for (int a = 0; a < m_rows; a++)
         {
            double[] array = new double[m_columns];

            for (int j = 0; j < m_columns; j++)
            {
               array[j] = values[a + j * m_rows];
            }

            m_data[a] = array;
         }
      }

      internal double[][] Data
      {
         get { return m_data; }
      }

      internal int Columns
      {
         get { return m_columns; }
      }

      internal int Rows
      {
         get { return m_rows; }
      }

      //Make a deep copy of the matrix
      internal double[][] Copy()
      {
         double[][] array = new double[m_rows][];
         for (int i = 0; i < m_rows; i++)
         {
            array[i] = new double[m_columns];

            for (int j = 0; j < m_columns; j++)
            {
               array[i][j] = m_data[i][j];
            }
         }

         return array;
      }

      internal bool SetRow(double[] row, int rowIndex)
      {
         if (row == null)
            return false;

         int i = row.Length;

         if (rowIndex < 0 || m_rows <= rowIndex || m_data == null || i != m_columns)
            return false;

         // Stores the caller's array itself, not a copy.
         m_data[rowIndex] = row;
         return true;
      }

      /// <summary>
      /// Gets column from matrix
      /// </summary>
      internal double[] GetColumn(int column)
      {
         if (column < 0 || m_columns <= column)
            return null;

         double[] array = new double[m_rows];

         for(int i = 0; i < m_rows; i++)
         {
            array[i] = m_data[i][column];
         }

         return array;
      }

      /// <summary>
      /// Transpose the given matrix.
      /// </summary>
      internal static Matrix Transpose(Matrix matrix)
      {
         // Result has swapped dimensions: a 3x2 input gives a 2x3 output.
         Matrix result = new Matrix(matrix.m_columns, matrix.m_rows);

         for (int i = 0; i < matrix.m_rows; i++)
         {
            for (int j = 0; j < matrix.m_columns; j++)
            {
               result.m_data[j][i] = matrix.m_data[i][j];
            }
         }
               
         return result;
      }

      internal Matrix GetSubMatrix(int firstRow, int lastRow, int firstColumn, int lastColumn)
      {
         int num = lastRow - firstRow + 1;
         int num2 = lastColumn - firstColumn + 1;
         double[][] array = new double[num][];

         for (int i = 0; i < num; i++)
         {
            array[i] = new double[num2];
         }

         // An out-of-range bound is swallowed; the remaining cells stay zero.
         try
         {
            for (int j = firstRow; j <= lastRow; j++)
            {
               for (int k = firstColumn; k <= lastColumn; k++)
               {
                  array[j - firstRow][k - firstColumn] = m_data[j][k];
               }
            }
         }
         catch (IndexOutOfRangeException)
         {
         }

         return new Matrix(array);
      }

      /// <summary>
      /// Returns null when other is null or its row count differs from this matrix's column count.
      /// </summary>
      internal Matrix Multiply(Matrix other)
      {
         if (other == null)
            return null;

         if (other.m_rows != m_columns)
            return null;

         double[][] array = new double[m_rows][];

         for (int i = 0; i < m_rows; i++)
         {
            array[i] = new double[other.m_columns];
         }

         // Copies column j once so the inner loop reads a plain array.
         for (int j = 0; j < other.m_columns; j++)
         {
            double[] array2 = new double[m_columns];

            for (int k = 0; k < m_columns; k++)
            {
               array2[k] = other.m_data[k][j];
            }

            for (int l = 0; l < m_rows; l++)
            {
               double num = 0.0;

               for (int m = 0; m < m_columns; m++)
               {
                  num += m_data[l][m] * array2[m];
               }

               array[l][j] = num;
            }
         }

         return new Matrix(array);
      }

      public static Matrix operator *(Matrix left, Matrix right)
      {
         return left.Multiply(right);
      }

      internal Matrix Solve(Matrix right)
      {
         // A new QR decomposition is built on every call; this matrix is copied, not changed.
         QRDecomposition decomposition = new QRDecomposition(this);

         return decomposition.Solve(right);
      }
   }
   #endregion Matrix

   internal class PolynomialRegression
   {
      private double[] m_x;

      private double[] m_y;

      private double[] m_coefficients;

      /// <summary>
      /// Degree of the fitted polynomial; there are order + 1 coefficients, lowest power first.
      /// </summary>
      private int m_order;

      internal PolynomialRegression(double[] x, double[] y, int order)
      {
         if (x.Length != y.Length)
         {
            throw new IndexOutOfRangeException();
         }

         m_x = x;
         m_y = y;
         m_order = order;

         int num = x.Length;
         // Design matrix row i holds x[i]^0 to x[i]^order. For x = 2 and order 2 that row is {1,
         // 2, 4}.
         Matrix design = new Matrix(num, order + 1);

         for (int i = 0; i < num; i++)
         {
            design.SetRow(GetPowers(x[i]), i);
         }

         Matrix transposed = Matrix.Transpose(design);
         Matrix values = new Matrix(y, num);
         // Solves the normal equations (XᵀX)c = Xᵀy by QR. It needs more distinct x values than
         // order, otherwise XᵀX is singular and the diagonal used for division has a zero.
         m_coefficients = (transposed * design).Solve(transposed * values).GetColumn(0);
      }

      private double[] GetPowers(double value)
      {
         double[] array = new double[m_order + 1];

         for (int i = 0; i <= m_order; i++)
         {
            array[i] = Math.Pow(value, i);
         }

         return array;
      }
      
      internal double Evaluate(double x)
      {
         double[] array = GetPowers(x);
         double num = 0.0;

         // Sums coefficient times power. With coefficients {1, 0, 2} and x = 3, the result is 1 +
         // 0 + 2*9 = 19.
         for (int i = array.Length, j = 0; j < i; j++)
         {
            num += array[j] * m_coefficients[j];
         }

         return num;
      }
      
      internal double[] Evaluate(double[] x)
      {
         int num = x.Length;
         double[] array = new double[num];

         for (int i = 0; i < num; i++)
         {
            double[] array2 = GetPowers(x[i]);

            for (int j = array2.Length, k = 0; k < j; k++)
            {
               array[i] += array2[k] * m_coefficients[k];
            }
         }

         return array;
      }

      internal int Order
      {
         get { return m_order; }
      }

      internal double[] Coefficients
      {
         get { return m_coefficients; }
      }

      internal double[] X
      {
         get { return m_x; }
      }

      internal double[] Y
      {
         get { return m_y; }
      }
   }

   ///<summary>
   ///SUject to change without notice! This class is not public by design.
   ///</summary>
   internal class QRDecomposition
   {
      private double[][] m_qr;

      private double[] m_diagonal;

      /// <summary>
      /// Householder QR on a copy of the matrix. Below the diagonal, m_qr keeps the reflection
      /// vectors, and R's diagonal goes to m_diagonal.
      /// </summary>
      internal QRDecomposition(Matrix matrix)
      {
         m_qr = matrix.Copy();

         int i = m_qr.Length;
         int j = m_qr[0].Length;
         m_diagonal = new double[j];

         for (int k = 0; k < j; k++)
         {
            double num = 0.0;

            for (int l = k; l < i; l++)
            {
               // Column norm built as a running hypot, which avoids overflow from squaring large
               // entries.
               num = Math.Sqrt(num * num + m_qr[l][k] * m_qr[l][k]);
            }

            if (num != 0.0)
            {
               // The sign of the norm follows the diagonal entry, which avoids cancellation when
               // adding 1 below.
               if (m_qr[k][k] < 0.0)
               {
                  num = -num;
               }

               for (int m = k; m < i; m++)
               {
                  m_qr[m][k] /= num;
               }

               m_qr[k][k]++;

               for (int n = k + 1; n < j; n++)
               {
                  double num2 = 0.0;

                  for (int num3 = k; num3 < i; num3++)
                  {
                     num2 += m_qr[num3][k] * m_qr[num3][n];
                  }

                  num2 = -num2 / m_qr[k][k];

                  for (int num4 = k; num4 < i; num4++)
                  {
                     m_qr[num4][n] += num2 * m_qr[num4][k];
                  }
               }
            }

            // m_diagonal[k] is zero if the column is all zero, and Solve then divides by it.
            m_diagonal[k] = -num;
         }
      }

      internal Matrix Solve(Matrix right)
      {
         int i = right.Columns;
         double[][] array = right.Copy();
         int j = m_qr.Length;
         int k = m_qr[0].Length;

         // Applies each stored reflection to the right-hand side, which gives Qᵀb.
         for (int l = 0; l < k; l++)
         {
            for (int m = 0; m < i; m++)
            {
               double num = 0.0;

               for (int n = l; n < j; n++)
               {
                  num += m_qr[n][l] * array[n][m];
               }

               num = -num / m_qr[l][l];

               for (int num2 = l; num2 < j; num2++)
               {
                  array[num2][m] += num * m_qr[num2][l];
               }
            }
         }

         // Back substitution with R, from the last unknown upward.
         for (int num3 = k - 1; num3 >= 0; num3--)
         {
            for (int num4 = 0; num4 < i; num4++)
            {
               array[num3][num4] /= m_diagonal[num3];
            }

            for (int num5 = 0; num5 < num3; num5++)
            {
               for (int num6 = 0; num6 < i; num6++)
               {
                  array[num5][num6] -= array[num3][num6] * m_qr[num5][num3];
               }
            }
         }

         // Only the first k rows are kept; the rest hold the least-squares residual part.
         return new Matrix(array).GetSubMatrix(0, k - 1, 0, i - 1);
      }
   }

   /// <summary>
   /// Combines several lists into single For Each-list.
   /// It automatically takes into account any list that is externally modified.
   /// Elements can be removed without risk of leaving For Each loop early.
   /// </summary>
   internal class MultiListEnumerable : System.Collections.IEnumerable, System.IDisposable
   {
      protected bool m_bReverse;
      protected List<System.Collections.IList> m_lists = new List<System.Collections.IList>();

      /// <summary>
      /// Constructor
      /// </summary>
      public MultiListEnumerable()
      {
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="externalList">External list to add.</param>
      public MultiListEnumerable(System.Collections.IList externalList)
      {
         m_lists.Add(externalList);
      }

      #region IDisposable Members

      /// <summary>
      /// Disposes object
      /// </summary>
      #pragma warning disable 628
      public void Dispose()
#pragma warning restore 628
      {
         Dispose(true);
      }

      #endregion

      /// <summary>
      /// Add external list to this object.
      /// </summary>
      /// <param name="externalList"></param>
      public void Add(System.Collections.IList externalList)
      {
         if (externalList != null)
            m_lists.Add(externalList);
      }

      /// <summary>
      /// Add external lists to this object.
      /// </summary>
      /// <param name="externalLists"></param>
      public void Add(IEnumerable<System.Collections.IList> externalLists)
      {
         if (externalLists != null)
            m_lists.AddRange(externalLists);
      }

      void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Clears only this object's list of lists; the external lists themselves are
            // untouched.
            m_lists.Clear(); //paranoid...
         }
         m_lists = null;
      }

      /// <summary>
      /// Clear the lists
      /// </summary>
      public void Clear()
      {
         if (m_lists == null)
            return;

         foreach (System.Collections.IList list in m_lists)
         {
            list.Clear();
         }

         m_lists.Clear();
      }

      /// <summary>
      /// Dispose the items and clear the lists
      /// </summary>
      public void DisposeItemsAndClear()
      {
         foreach (object obj in this)
         {
            if (obj is IDisposable)
               ((IDisposable)obj).Dispose();
         }

         Clear();
      }

      /// <summary>
      /// Experimental: iterate lists in reverse order
      /// </summary>
      public bool Reverse
      {
         get { return m_bReverse; }
         set { m_bReverse = value; }
      }

      #region IEnumerable Members

      /// <summary>
      /// Returns an IEnumerator for this custom IEnumerable class
      /// </summary>      
      public System.Collections.IEnumerator GetEnumerator()
      {
         // Copies the list array, so lists added after this call are not seen by the running
         // enumerator.
         return new MultiListEnumerator(m_lists.ToArray(), m_bReverse);
      }
   
      #endregion         
   }

   internal class MultiListEnumerable<T> : MultiListEnumerable, System.Collections.Generic.IEnumerable<T>
   {
      public MultiListEnumerable()
         : base()
      {
      }

      public MultiListEnumerable(System.Collections.IList externalList)
         : base(externalList)
      {
      }

      #region IEnumerable<T> Members

      /// <summary>
      /// Returns an IEnumerator for this custom IEnumerable class
      /// </summary>      
      System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
      {
         return new MultiListEnumerator<T>(m_lists.ToArray(), m_bReverse);
      }

      #endregion
   }

   ///<summary>
   ///Subject to change without notice! This class is not public by design.
   ///</summary>
   internal class MeasuredTileMessage : SF
   {
      public MeasuredTileMessage(Arction.Wpf.Charting.LightningChart chart)
      {
         string text = DM.C(45734);

         Arction.Wpf.Charting.WpfFont font = UB.C(TB.I);

         // The size comes from measuring the text in that font, so the message box fits the text.
         Arction.Wpf.Charting.PointInt pointInt = chart.MeasureText(text, font);

         // The default size and font objects are disposed before they are replaced, so they are
         // not leaked.
         if (XHB.m_size != null) XHB.m_size.Dispose();
         if (XHB.m_textStyle.m_font != null) XHB.m_textStyle.m_font.Dispose();

         XHB.m_size = new Arction.Wpf.Charting.SizeFloatXY(pointInt.X, pointInt.Y);
         XHB.m_strText = text;
         XHB.m_textStyle.m_font = font;
      }

      protected override void MFC(bool disposing)
      {
         base.MFC(disposing);
      }
   }
   /// <summary>
   ///   Subject to change without notice! This class is not public by design.
   /// </summary>
   internal class FormattedTileMessage : SF
   {
      public FormattedTileMessage()
      {
         XHB.m_strText = String.Format(DM.C(45922), DM.C(45993));
      }

      protected override void MFC(bool disposing)
      {
         base.MFC(disposing);
      }
   }
   /// <summary>
   ///   Subject to change without notice! This class is not public by design.
   /// </summary>
   internal class RedTileMessage : SF
   {
      public RedTileMessage()
      {
         XHB.m_textStyle.m_color = System.Drawing.Color.Red;
      }

      protected override void MFC(bool disposing)
      {
         base.MFC(disposing);
      }
   }
   ///<summary>
   ///Subject to change without notice! This class is not public by design.
   ///</summary>
   internal class MeasuredRedTileMessage : SF
   {
      public MeasuredRedTileMessage(Arction.Wpf.Charting.LightningChart chart)
      {
         string text = DM.C(46042);
         Arction.Wpf.Charting.WpfFont font = UB.C(TB.J);
         Arction.Wpf.Charting.PointInt pointInt = chart.MeasureText(text, font);

         if (XHB.m_size != null) XHB.m_size.Dispose();
         if (XHB.m_textStyle.m_font != null) XHB.m_textStyle.m_font.Dispose();

         XHB.m_size = new Arction.Wpf.Charting.SizeFloatXY(pointInt.X, pointInt.Y);
         XHB.m_strText = text;
         XHB.m_textStyle.m_color = System.Drawing.Color.Red;
         XHB.m_textStyle.m_font = font;
      }

      protected override void MFC(bool disposing)
      {
         base.MFC(disposing);
      }
   }
}
