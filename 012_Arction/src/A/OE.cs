using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;

namespace A
{
	/// <summary>
	/// Simple disk based provider for the map cache.
	/// </summary>
	internal class OE
	{
		#region constructors

		/// <summary>
		/// Default constructor. 
		/// </summary>
		public OE()
		{
			Initialize();
		}

		/// <summary>
		/// Initializes cach provider with given tile bitmap cache.
		/// </summary>
		public OE( JC aTransformer )
		{
			m_transformer = aTransformer;
			if (m_transformer != null && m_transformer.A != null)
			{
				F = m_transformer.A.m_layerType;
			}

			Initialize();
		}

		/// <summary>
		/// Initializes cach provider with given tile bitmap cache.
		/// </summary>
		public OE( JC aTransformer, string aPath )
		{
			m_transformer = aTransformer;
			A = aPath;
			if (m_transformer != null && m_transformer.A != null)
			{
				F = m_transformer.A.m_layerType;
			}

			Initialize();
		}
		#endregion

		#region private classes
		[NonSerialized]
		internal string A = Path.GetTempPath();
		[NonSerialized]
		private string m_strCachePath;
		[NonSerialized]
		private JC m_transformer;
		[NonSerialized]
		internal Arction.WPF.LightningChartUltimate.Maps.TileLayer.LayerType F;
		[NonSerialized]
		private Arction.WPF.LightningChartUltimate.Maps.TileLayer m_tileLayer;
		/// <summary>
		/// Holds the cache path whose last save failed. O skips saving while the current cache path
		/// equals it. A different path from L lets saves run again.
		/// </summary>
		private string m_strFailedPath;

		private static object s_syncRoot = new object();
		#endregion


		#region private functions
		private void Initialize()
		{
			// L runs first and takes the tile layer from the transformer whenever it is unset.
			// UpdateTileLayer then replaces it only when the ULB chain and its A are present.
			L();
			UpdateTileLayer();
		}

		private void UpdateTileLayer()
		{
            if( m_transformer != null && m_transformer.A != null && m_transformer.A.ULB != null && m_transformer.A.ULB.A != null )
            {
			    m_tileLayer = m_transformer.A;
            }
		}

		/// <summary>
		/// Generates cache fingerprint based on current transformer parameters.
		/// </summary>
		internal void L()
		{
			string sFingerPrint;

			if (m_tileLayer == null && m_transformer != null)
			{
				m_tileLayer = m_transformer.A;
			}
			if (m_tileLayer != null)
			{
				sFingerPrint = "";
				// Satellite and FenteTo layers use provider and layer type only. Every other
				// layer type also puts both weather flags into the path, so toggling either flag
				// switches to a separate folder.
				if (m_tileLayer.m_layerType != Arction.WPF.LightningChartUltimate.Maps.TileLayer.LayerType.Satellite && m_tileLayer.m_layerType != Arction.WPF.LightningChartUltimate.Maps.TileLayer.LayerType.FenteTo)
				{
					sFingerPrint = m_tileLayer.m_mapProvider.ToString() + @"\" + m_tileLayer.m_layerType.ToString() + @"\" +
						@"DrawOverMajorWater=" + (m_tileLayer.m_fenteToConfig.m_bDrawOverMajorWater ? "true" : "false") + @"\" +
						@"InterpolateImages=" + (m_tileLayer.m_fenteToConfig.m_bInterpolateImages ? "true" : "false") + @"\";
				}
				// Standard folder structure
				else
				{
					sFingerPrint = m_tileLayer.m_mapProvider.ToString() + @"\" + m_tileLayer.m_layerType.ToString() + @"\";
				}

				if (A == null)
					A = Path.GetTempPath();

				// A root without a trailing backslash gets one, so root and fingerprint are always
				// joined by exactly one separator.
				if (!A.EndsWith(@"\"))
				{
					m_strCachePath = A + @"\" + sFingerPrint;
				}
				else
				{
					m_strCachePath = A + sFingerPrint;
				}
			}
		}

		/// <summary>
		/// Generates file name for given tile.
		/// </summary>
		internal string M(Arction.WPF.LightningChartUltimate.Maps.Tile tile)
		{
			// The cache path already ends with a backslash. Three tile values become two folder
			// levels and the file name, giving cachePath\NMB\YNB\XNB.png.
			return this.m_strCachePath + tile.NMB + @"\" + tile.YNB + @"\" + tile.XNB + @".png";
		}
		#endregion

		#region public funcions
		/// <summary>
		/// Stores tile in the disk cache, if needed.
		/// </summary>
		public void O(Arction.WPF.LightningChartUltimate.Maps.Tile tile)
		{
			if (tile != null && tile.ZDB != null && tile.EOB == Arction.WPF.LightningChartUltimate.Maps.Tile.TI.F && tile.RR == F && m_tileLayer != null && m_tileLayer.m_bCacheImages)
			{
				// Save to disk
				string sFilePath = M(tile);

				System.IO.FileStream fileStream = null;
				try
				{
					// P and Q take the same tile lock, so within this process a tile's file is not
					// read while this writes it.
					lock (tile.AOB)
					{
						if (tile.ZDB != null && m_strFailedPath != m_strCachePath)
						{
							int n = 0;
							bool bDir = false;
							// Makes up to 20 attempts 50 ms apart, about one second, to wait out
							// the file being held elsewhere. The directory is created only once.
							while (n < 20)
							{
								try
								{
									if (!bDir)
									{
										string sPath = Path.GetDirectoryName(sFilePath);
										if (!System.IO.Directory.Exists(sPath))
										{
											System.IO.Directory.CreateDirectory(sPath);
										}

										bDir = true;
									}

									fileStream = new System.IO.FileStream(sFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
									break;
								}
								catch (Exception)
								{
									if (fileStream != null)
									{
										fileStream.Dispose();
										fileStream = null;
									}
									System.Threading.Thread.Sleep(50);
									n++;
								}
							}

							if (fileStream == null)
							{
								throw new System.IO.FileNotFoundException("Error saving tile image to disk");
							}

							tile.ZDB.Save(fileStream, ImageFormat.Png);
							fileStream.Flush();
							fileStream.Close();
							fileStream = null;

							m_strFailedPath = null;
						}
					}
				}
				catch (Exception exception)
				{
					m_strFailedPath = m_strCachePath;
					if( m_tileLayer != null && m_tileLayer.B != null )
                        m_tileLayer.B.ZYC(Arction.WPF.LightningChartUltimate.ErrorType.SaveToFileFailed, m_tileLayer, "", exception.StackTrace, false);
				}
				finally
				{
					if (fileStream != null)
						fileStream.Close();
				}
			}
		}

		/// <summary>
		/// Loads image from file and stores it into the memory cache, if the tile exists in file cache.
		/// </summary>
		public bool P(Arction.WPF.LightningChartUltimate.Maps.Tile tile)
		{
			// tile is dereferenced before any check and must not be null.
			if (F == tile.RR && m_tileLayer != null)
			{
				if (!m_tileLayer.m_bCacheImages)
					return false;

				string sFilePath = M(tile);
				if (!System.IO.File.Exists(sFilePath))
					return false;

				int n = 0;
				bool bLoaded = false;
				while (n < 20)
				{
					System.IO.FileStream fileStream = null;
					try
					{
						lock (tile.AOB)
						{
							fileStream = new System.IO.FileStream(sFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
							if (fileStream != null)
							{
								tile.UBD( false);
								using (Image decoded = Image.FromStream(fileStream))
									tile.ZDB = new Bitmap(decoded);
								tile.ZNB = true;
								fileStream.Close();
								bLoaded = true;
								break;
							}
						}
					}
					catch (System.Exception e)
					{
						if (fileStream != null)
							fileStream.Close();
						// A missing file or folder ends the attempts at once. Other errors are
						// retried up to 20 times.
						if (e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException)
						{
							break;
						}
						tile.UBD( true);
						tile.ZNB = true;
						System.Threading.Thread.Sleep(50);
						n++;
					}
				}

				if (bLoaded)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Return time of file last write.
		/// </summary>
		/// <param name="tile"></param>
		/// <returns></returns>
		internal DateTime Q(Arction.WPF.LightningChartUltimate.Maps.Tile tile)
		{
			DateTime rDate;
			lock (tile.AOB)
			{
				// For a file that does not exist, this returns a fixed placeholder time instead of
				// throwing.
				rDate = System.IO.File.GetLastWriteTimeUtc(M(tile));
			}
			return rDate;
		}

		/// <summary>
		/// Updates cache provider according to current setup.
		/// </summary>
		internal bool T(JC aTransformer)
		{
			// Only a different, non-null transformer is taken. The cache path is not recomputed
			// here.
			if (aTransformer != null && m_transformer != aTransformer)
			{
				// New trf config
				this.m_transformer = aTransformer;
				UpdateTileLayer();

				if (m_tileLayer != null)
				{
					F = m_tileLayer.m_layerType;
				}

				return true;
			}

			return false;
		}
		#endregion
	}
}
