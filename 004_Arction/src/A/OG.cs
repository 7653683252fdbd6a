/*
 * Queues map tiles and loads them on one background thread, either from the disk cache held in LG
 * or by starting a request on the tile itself. Callers add tiles with P and call V to wake the
 * thread. The thread copies the queue under m_itemsLock. For each tile it either completes the
 * tile from cache through GB, or attaches GB to the tile's AV event and calls CQC with a staggered
 * delay. GB then removes the tile from the queue, lowers the pending count, may hand it to the
 * cache and passes it to the layer. Layers other than Satellite and Street are throttled, and AB
 * stops the thread by clearing F and signaling the event.
 */
using Arction.LightningChartUltimate.Maps;
using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	/// <summary>
	/// Description of FenteToTileLoader.
	/// </summary>
	internal class OG
	{
		#region fields

		// The layer used for calculating the weather data acquisition parameters.
		[NonSerialized]
		internal TileLayer A;

		// Wait handle for tile work thread.
		private ManualResetEvent m_workEvent;

		// Tile work thread.
		private Thread m_workThread;

		// Whether the work thread keeps running.
		[NonSerialized]
		internal bool F = false;

		// Work items.
		private List<Tile> m_workItems = new List<Tile>(100);

		// Thread synchronizing object for items.
		private object m_itemsLock = new object();

		// Web proxy object.
		[NonSerialized]
		internal WebProxy I;

		// Base delay for tile requests in milliseconds.
		private int m_requestDelay = 500;

		// Disk caching provider object.
		[NonSerialized]
		private LG m_diskCache; // DiskCachingProvider.

		// Count of tiles still being loaded.
		private int m_pendingCount;

		#endregion

		#region constructor

		private OG()
		{
		}

		// Constructor.
		public OG(TileLayer layer, int index)
		{
			// O runs before m_diskCache exists, so its cache branch is skipped here; it only
			// stores the layer and adds it to KW.PT.
			this.O(layer);

			F = true;
			// The cache folder comes from the layer's KW settings when present, otherwise from the
			// system temp path.
			if (this.A != null && this.A.KW != null)
				m_diskCache = new LG(this, this.A.KW.m_strTileDiskCacheFolder);
			else
				m_diskCache = new LG(this, Path.GetTempPath());

			// The thread starts last, so A, F and the cache are set before WorkThread runs; F must
			// already be true or its loop would exit at once.
			StartThread(index);
		}

		// Starts work thread.
		private void StartThread(int index)
		{
			// The event starts unsignaled, so the thread blocks in WaitOne until V or AB sets it.
			m_workEvent = new ManualResetEvent(false);
			m_workThread = new Thread(new ThreadStart(WorkThread));
			m_workThread.Name = "FenteToTileLoader " + index.ToString();
			m_workThread.IsBackground = true;
			m_workThread.Start();
		}

		// Destructor.
		~OG()
		{
			// The finalizer calls AB, so the layer is taken out of PT and a waiting WorkThread
			// wakes and returns.
			AB();
		}

		#endregion

		#region methods

		// Tile layer.
		internal bool O(TileLayer layer)
		{
			// The result is true if the layer reference changed or the cache's T reports a change.
			bool changed = false;

			if (this.A != layer)
			{
				this.A = layer;
				changed = true;
			}

			if (this.A != null)
			{
				if (this.A.KW != null)
				{
					if (this.A.KW.PT != null)
					{
						// The Contains check keeps the layer in PT at most once; AB removes it.
						if (!this.A.KW.PT.Contains(this.A))
							this.A.KW.PT.Add(this.A);
					}
				}
			}

			if (m_diskCache != null)
				changed |= m_diskCache.T(this);

			return changed;
		}

		// Adds tile to work queue.
		public void P(Tile tile)
		{
			// Synchronized code.
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(m_itemsLock, ref lockTaken);
				// The cache's F is set only when the queue is empty, so the first tile of a new
				// batch sets it from its TR.
				if (m_workItems.Count <= 0)
				{
					if (m_diskCache != null)
						m_diskCache.F = tile.TR;
				}
				// Duplicates are matched on RU, SU, TU and TR, not by reference, so a second Tile
				// object for the same values is dropped.
				if (!ContainsTile(tile))
				{
					m_workItems.Add(tile);
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(m_itemsLock);
				}
			}
		}

		// Clears queue.
		public void Q()
		{
			// Synchronized code.
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(m_itemsLock, ref lockTaken);
				foreach (Tile tile in m_workItems)
				{
					// GB is detached from the tile's AV event before YPC(true) runs on it.
					tile.AV -= new Arction.LightningChartUltimate.Maps.Tile.IG(this.GB);
					tile.YPC(true);
				}
				m_workItems.Clear();
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(m_itemsLock);
				}
			}
		}

		// Clears queue.
		internal void T(bool resetState)
		{
			// Synchronized code.
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(m_itemsLock, ref lockTaken);
				// Unlike Q, this leaves GB attached and only resets state to JG.C on request; DB
				// then reloads such non-weather tiles instead of using the cache.
				if (resetState)
				{
					foreach (Tile tile in m_workItems)
					{
						tile.BV = Tile.JG.C;
					}
				}
				m_workItems.Clear();
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(m_itemsLock);
				}
			}
		}

		// Removes item.
		public void U(Tile tile)
		{
			// Synchronized code.
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(m_itemsLock, ref lockTaken);
				tile.AV -= new Arction.LightningChartUltimate.Maps.Tile.IG(this.GB);
				m_workItems.Remove(tile);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(m_itemsLock);
				}
			}
		}

		// Starts loading.
		public void V()
		{
			// WorkThread sets this count again from its own copy of the queue.
			m_pendingCount = m_workItems.Count;
			m_workEvent.Set();
		}

		// Finishes work thread.
		public void AB()
		{
			if (A != null)
			{
				if (A.KW != null)
				{
					if (A.KW.PT != null)
						A.KW.PT.Remove(A);
				}
			}
			F = false;
			// F is cleared before the event is set, so WorkThread wakes, sees F false after
			// WaitOne and returns.
			m_workEvent.Set();
		}

		private bool ContainsTile(Tile tile)
		{
			// Called only from P, with m_itemsLock held.
			foreach (Tile item in m_workItems)
				if (tile.RU == item.RU)
					if (tile.SU == item.SU)
						if (tile.TU == item.TU)
							if (tile.TR == item.TR)
								return true;
			return false;
		}

		// Receiving thread that process work list.
		private void WorkThread()
		{
			WebProxy proxy = null;

			// The proxy is passed to CQC only if it has an Address; otherwise requests get null.
			if (I == null)
				I = new WebProxy();

			if (I.Address != null)
				proxy = I;

			DateTime lastRequestTime = DateTime.Now;

			while (F)
			{
				m_workEvent.WaitOne();

				if (F == false)
					return;

				// If tiles are queued and V is called during a batch, the event is set again and
				// the next pass picks them up.
				m_workEvent.Reset();

				if (m_workItems.Count == 0)
					continue;

				// The loop works on a copy taken under the lock, so GB can remove finished tiles
				// from m_workItems while the loop runs.
				List<Tile> items = new List<Tile>(m_workItems.Count);

				// Synchronized code.
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(m_itemsLock, ref lockTaken);
					items.AddRange(m_workItems);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(m_itemsLock);
					}
				}

				m_pendingCount = items.Count;

				// If the layer type changes mid-batch, the loop breaks and the remaining tiles
				// stay queued.
				var layerType = A.m_layerType;

				bool isWeatherLayer = layerType != TileLayer.LayerType.Satellite && layerType != TileLayer.LayerType.Street;
				if (isWeatherLayer)
				{
					// Make sure we don't request weather data too often.
					TimeSpan elapsed = new TimeSpan(DateTime.Now.Ticks - lastRequestTime.Ticks);
					// If the last batch ended 400 ms ago, this still sleeps a full 1000 ms, not
					// the remaining 600 ms.
					if (elapsed.TotalMilliseconds < 1000)
						System.Threading.Thread.Sleep(1000);
				}

				// Loop through items and request tile data.
				int requestCount = 0;

				for (int index = 0; index < items.Count; index++)
				{
					if (A.m_layerType != layerType)
						break;

					if (F == false)
						break;

					Tile tile = items[index];

					// Detaching first keeps GB attached at most once, even when a tile shows up in
					// a later batch again.
					tile.AV -= new Arction.LightningChartUltimate.Maps.Tile.IG(this.GB);

					// On a cache hit the tile completes here through GB with saveToCache false and
					// is counted in GW.
					if (DB(this.A.WX, tile))
					{
						tile.BV = Tile.JG.F;

						A.GW++;
						GB(tile, false);
					}
					else
					{
						tile.AV += new Arction.LightningChartUltimate.Maps.Tile.IG(this.GB); // Event
						// The delays are staggered: index 0 waits 500 ms and index 3 waits 800 ms.
						tile.CQC(proxy, m_requestDelay + index * 100);

						if (isWeatherLayer)
						{
							// Avoid making too frequent requests.
							requestCount++;

							A.m_fenteToConfig.MY++;

							A.m_fenteToConfig.m_iTotalRequestCount++;

							// With the default limit of 20, the 20th request in a batch triggers a
							// 2 s sleep and the counter restarts; it does not carry over between
							// batches.
							if (A.m_fenteToConfig.m_iRequestCountPerSecond <= requestCount)
							{
								System.Threading.Thread.Sleep(2000);
								requestCount = 0;
							}
						}
						else
							A.HW++;
					}
				}

				lastRequestTime = DateTime.Now;
			} // while
		}

		internal bool DB(DateTime time, Tile tile)
		{
			if (this.A != null)
			{
				if (this.A.m_fenteToConfig != null)
				{
					if (m_diskCache != null)
					{
						DateTime cachedTime = m_diskCache.Q(tile);

						// Zero ticks means the cache has no time for the tile, so it must be
						// loaded.
						if (0 < cachedTime.Ticks)
						{
							TimeSpan age = new TimeSpan(time.ToUniversalTime().Ticks - cachedTime.Ticks);
							double ageMs = age.TotalMilliseconds;

							// A non-positive age becomes interval × 1001 × threshold, which is
							// above the reload limit when that product is positive: 300 s and
							// threshold 1 give 300300 ms against 300000.
							if (ageMs <= 0)
								ageMs = this.A.m_fenteToConfig.m_iRefreshInterval * 1001 * this.A.m_fenteToConfig.m_fAutoUpdateThreshold;

							bool isWeatherLayer = this.A.m_layerType != TileLayer.LayerType.Satellite && this.A.m_layerType != TileLayer.LayerType.Street;
							// A tile reloads if it is non-weather in state JG.C, or if it is
							// weather with AutoUpdate on and older than interval × 1000 ×
							// threshold ms.
							bool reload = !isWeatherLayer && tile.BV == Tile.JG.C ||
							isWeatherLayer && this.A.m_fenteToConfig.m_bRealTime && (this.A.m_fenteToConfig.m_iRefreshInterval) * 1000 * this.A.m_fenteToConfig.m_fAutoUpdateThreshold < ageMs;

							if (!reload)
							{// Return tile true only if loaded. Tile data loading is triggered by the caller if fails.
								// Without a reload, the result is whether the cache's P succeeded
								// for the tile.
								return m_diskCache.P(tile);
							}
						}
						else
						{
							return false;
						}
					}
				}
			}

			return false;
		}

		internal void EB()
		{
			m_diskCache.A = A.KW.m_strTileDiskCacheFolder;
			m_diskCache.L();
		}

		internal int FB()
		{
			return m_pendingCount;
		}

		// Tile is finished.
		// tile : Finished tile.
		// saveToCache : Save to disk cache.
		internal void GB(Tile tile, bool saveToCache)
		{
			// After shutdown the tile is detached and handed to the layer's DSC instead of being
			// processed.
			if (!F)
			{
				tile.AV -= new Arction.LightningChartUltimate.Maps.Tile.IG(GB);
				this.A.DSC(tile.YJ);
				return;
			}

			// State JG.J is kept; any other state becomes JG.F.
			if (tile.BV != Tile.JG.J)
				tile.BV = Tile.JG.F;

			// Remove from thread work queue.
			int index = -1;

			// Synchronized code.
			bool lockTaken = false;
			try
			{
				Monitor.Enter(m_itemsLock, ref lockTaken);
				index = m_workItems.IndexOf(tile);
				if (0 <= index)
					m_workItems.Remove(tile);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(m_itemsLock);
				}
			}

			Hashtable tileTable = null;

			// If was in the work queue.
			if (0 <= index)
			{
				// Only tiles still queued are counted and passed on; saving is skipped when the
				// layer's m_bCacheImages is off.
				if (!this.A.m_bCacheImages)
					saveToCache = false;

				m_pendingCount--;

				// Add tile to cache queue.
				if (saveToCache)
					m_diskCache.O(tile);

				if (this.A != null)
					this.A.XQC(tile);
			}
			else
			{
				// Synchronized code.
				lockTaken = false;
				try
				{
					// The tile was not queued, for example because U, Q or T removed it. With the
					// layer's OW table locked, DSC is called only if OW has no key XPC().
					Monitor.Enter(tileTable = this.A.OW, ref lockTaken);
					tile.AV -= new Arction.LightningChartUltimate.Maps.Tile.IG(GB);

					if (!this.A.OW.Contains(tile.XPC()))
					    this.A.DSC(tile.YJ);
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(tileTable);
					}
				}	
			}
		}

		#endregion
	}
}
