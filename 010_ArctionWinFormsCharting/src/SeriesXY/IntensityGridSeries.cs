namespace Arction.WinForms.Charting.SeriesXY
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;
	using System.Threading.Tasks;
	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.RenderingEngine;
	using Arction.RenderingEngine9;
	using Arction.RenderingEngine11;
	using Arction.RenderingDefinitions;
	using Arction.Licensing;

	/// <summary>
	/// Intensity grid series.
	/// </summary>
	[Serializable()]
	[Description("Intensity grid series.")]
	public unsafe partial class IntensityGridSeries : IntensitySeriesBase
	{
		[NonSerialized]
		internal bool FFB = false;
		[NonSerialized]
		internal List<RectangleF> MFB = new List<RectangleF>();
		[NonSerialized]
		internal Arction.RenderingEngine.DrawData GFB = null;
		[NonSerialized]
		internal Arction.RenderingEngine.DrawData HFB = null;
		[NonSerialized]
		internal global::A.CL IFB = null;
		[NonSerialized]
		internal global::A.CL JFB = null;
		[NonSerialized]
		internal float KFB = 0;
		[NonSerialized]
		internal float LFB = 0;

		//Data array
		internal double m_dXMin = 0;
		internal double m_dXMax = 100;
		internal double m_dYMin = 0;
		internal double m_dYMax = 100;
		internal bool m_bPixelRendering = false;
		//End of data array

		[NonSerialized]
		internal RectangleF NFB;

		/// <summary>
		/// Constructor.
		/// </summary>
		public IntensityGridSeries()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner View XY.</param>
		/// <param name="axisX">X Axis for new series.</param>
		/// <param name="axisY">Y Axis for new series.</param>
		public IntensityGridSeries(ViewXY owner, AxisX axisX, AxisY axisY)
		: base(owner)
		{
			EP = axisY;
			DP = axisX;

			OAE(owner);

			Construct();

		}

		/// <summary>
		/// Initialize default values.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			m_title.m_strTitleText = global::A.HM.C(54491);
		}

		/// <summary>
		/// Dispose resources of this Series.
		/// </summary>
		/// <param name="bGraphicsOnly">True to dispose the graphics related resources only, false to dispose all data.</param>
		internal override void QEC(bool bGraphicsOnly = false)
		{
			if (bGraphicsOnly)
			{
				//Dispose draw data
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref GFB);
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref HFB);

				if (IFB != null)
				{
					IFB.Dispose();
				}
				if (IFB != null)
				{
					IFB.Dispose();
				}
				if (JFB != null)
				{
					JFB.Dispose();
				}
			}

			base.QEC(bGraphicsOnly);
		}

		#region Methods - Public, Protected, private, .NET callbacks, Event handlers, overrides

		/// <summary>
		/// Sets the minimum and maximum range values for X and Y axes at once, to optimize performance.
		/// </summary>
		/// <param name="minX">Minimum value for X axis range.</param>
		/// <param name="maxX">Maximum value for X axis range.</param>
		/// <param name="minY">Minimum value for Y axis range.</param>
		/// <param name="maxY">Maximum value for Y axis range.</param>
		public void SetRangesXY(double minX, double maxX, double minY, double maxY)
		{
			// Reversed bounds are swapped rather than rejected, so the stored range always has min
			// <= max, e.g. (100, 0) is stored as 0..100.
			if (minX > maxX)
			{
				double swap = maxX;
				maxX = minX;
				minX = swap;
			}
			m_dXMin = minX;
			m_dXMax = maxX;

			if (minY > maxY)
			{
				double swap = maxY;
				maxY = minY;
				minY = swap;
			}
			m_dYMin = minY;
			m_dYMax = maxY;

			// In pixel rendering the grid points keep their X and Y, because the bitmap is
			// stretched over the range rectangle instead of placed point by point.
			if (!m_bPixelRendering)
			{
				OYD();
			}

			// The change is raised even when there is no data, so the new range is applied on the
			// next draw.
			WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
		}

		/// <summary>
		/// Define X and Y axis ranges based on the data points.
		/// MinValue and maxValue are also defined but using X and Y are most important here.
		/// </summary>
		/// <param name="minX">Min X value from data set.</param>
		/// <param name="maxX">Max X value from data set.</param>
		/// <param name="minY">Min Y value from data set.</param>
		/// <param name="maxY">Max Y value from data set.</param>
		/// <param name="minValue">Min Intensity value from data set.</param>
		/// <param name="maxValue">Max Intensity value from data set.</param>
		/// <returns>Data exist or not.</returns>
		public override bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
		{
			// The X and Y bounds come from the set ranges, not from point coordinates, because
			// this series spaces its points evenly over those ranges.
			minX = m_dXMin;
			maxX = m_dXMax;
			minY = m_dYMin;
			maxY = m_dYMax;
			minValue = 0;
			maxValue = 0;
			if (m_data == null)
			{
				// No data points.
				return false;
			}

			int dataCountX, dataCountY;
			dataCountX = m_data.GetLength(0);
			dataCountY = m_data.GetLength(1);

			// These start values are replaced by the first point. With a zero-length dimension the
			// loop never runs, and true is returned with min above max.
			minValue = Double.MaxValue;
			maxValue = Double.MinValue;

			// specific for this series class... Only min and max values are defined based on data
			for (int counterX = 0; counterX < dataCountX; counterX++)
			{
				for (int counterY = 0; counterY < dataCountY; counterY++)
				{
					IntensityPoint pt = m_data[counterX, counterY];

					if (pt.Value > maxValue)
					{
						maxValue = pt.Value;
					}
					if (pt.Value < minValue)
					{
						minValue = pt.Value;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Make the graphic data for the intensity grid.
		/// </summary>
		internal override void GHC(double max, double min, int index, float width, float height)
		{
			// Pixel rendering builds its own texture draw data and skips the base mesh path.
			if (m_bPixelRendering)
			{
				MYD(max, min, index, width, height);
			}
			else
			{
				// Only the draw data for the requested index is dropped, so the other slot stays
				// valid.
				if (index == 0)
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref GFB);
				}
				else
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref HFB);
				}
				// Coordinates are recomputed once after the rendering mode changes, because pixel
				// mode leaves them untouched.
				if (FFB)
				{
					
					OYD();
				}
				base.GHC(max, min, index, width, height);
			}

			// This runs in both modes, so the hit rectangle follows the current range after every
			// rebuild.
			UpdateSeriesRectangle(width, height, max, min, index);

			// This is cleared last so a pending recompute in the non-pixel branch is not lost.
			FFB = false;
		}

		/// <summary>
		/// Dispose the resources in use.
		/// </summary>
		/// <param name="disposing">Indicates does this method call come from a Dispose method (its value is true) or from a finalizer (its value is false).</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			    // Dispose managed resources
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref GFB);
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref HFB);
			}
			GFB = null;
			HFB = null;

			// Dispose unmanaged resources
			base.Dispose(disposing);
		}

		/// <summary>
		/// Make the graphic data for the intensity grid with pixel rendering.
		/// </summary>
		/// <param name="max">Maximum value passed to the axis conversion.</param>
		/// <param name="min">Minimum value passed to the axis conversion.</param>
		/// <param name="index">Index of the draw data to build.</param>
		/// <param name="width">Width passed to the coordinate conversion.</param>
		/// <param name="height">Height passed to the coordinate conversion.</param>
		internal void MYD(double max, double min, int index, float width, float height)
		{
			// With no source at all there is nothing to fill, and the existing texture is kept.
			if (m_data == null && OFB == null && PFB == null)
			{
				return;
			}

			if (O == null || O.m_rd == null || O.m_viewXY == null)
			{
				// No rendering engine.
				return;
			}

			int iDataCountX, iDataCountY;
			iDataCountX = m_iSizeX;
			iDataCountY = m_iSizeY;
			int index2;
			int paletteItemCount = m_palette.NQ.Count;
			int[] paletteArgbs = new int[paletteItemCount];
			for (int a = 0; a < paletteItemCount; a++)
			{
				// #AARRGGBB
				paletteArgbs[a] = m_palette.NQ[a].m_color.ToArgb();
			}

			// The buffer holds four bytes per cell, one 32-bit ARGB integer each, e.g. 200 x 100
			// cells take 80000 bytes.
			int DFB = 4 * iDataCountY * iDataCountX;
			byte[] bytes = new byte[DFB];
			bool dataOrderDifferent = false;

			//Parallelize data copying with Parallel.For:
			//data must be fill to bitmap RGBA-bytes
			if (m_fillStyle == IntensityFillStyle.FromSurfacePoints)
			{
				if (PFB != null)
				{
					// Each source row is copied in one block. Column-ordered colors therefore land
					// transposed, and width and height are swapped for every later texture call.
					if (QGB == IntensityGridValuesDataOrder.ColumnsRows)
					{
						Parallel.For(0, iDataCountX, global::A.NE.I, delegate(int x)
						{
							fixed (byte* BytesAsFixed2 = bytes)
							{
								// Each source array fills iDataCountY consecutive integers, so
								// array x starts at byte 4 * iDataCountY * x.
								byte* target = BytesAsFixed2 + (4 * (iDataCountY * x));
								Marshal.Copy(PFB[x], 0, (IntPtr)target, iDataCountY);
							}
						});
						dataOrderDifferent = true;
					}
					else
					{
						Parallel.For(0, iDataCountY, global::A.NE.I, delegate(int y)
						{
							fixed (byte* BytesAsFixed2 = bytes)
							{
								byte* target = BytesAsFixed2 + (4 * (iDataCountX * y));
								Marshal.Copy(PFB[y], 0, (IntPtr)target, iDataCountX);
							}
						});
						//no modification needed, row-based implementation canonically copies data to
						//drawn texture bitmap
					}
				}
				else
				{
					Parallel.For(0, iDataCountX, global::A.NE.I, delegate(int x)
					{
						fixed (byte* BytesAsFixed = bytes)
						{
							// The bytes are written row-major, with y selecting the row, to match
							// the non-transposed texture size of X by Y.
							for (int y = 0; y < iDataCountY; y++)
							{
								//Write integer.
								int index22 = 4 * (y * iDataCountX + x);
								
								*(int*)(BytesAsFixed + index22) = ConversionRoutines.F(m_data[x, y].Color);
							}
						}
					});
				}
			}
			else if (m_fillStyle == IntensityFillStyle.Paletted && m_palette.NQ.Count > 0)
			{
				// The first and last palette steps bound the value range. Values outside it are
				// clamped to these ends.
				KFB = (float)m_palette.NQ[0].m_dMaxValue;
				LFB = (float)m_palette.NQ[m_palette.NQ.Count - 1].m_dMaxValue;
				// This local hides the field of the same name. It is the largest value a color
				// integer can take in the paletted fill.
				float FFB = 0xFFFFFF;
				FillPalettedBytes(bytes, KFB, LFB, FFB, iDataCountX, iDataCountY);
			}
			else if (m_fillStyle == IntensityFillStyle.Toned)
			{
				// Every cell gets the same tone, so no data is read here.
				fixed (byte* BytesAsFixed = bytes)
				{
					index2 = m_toneColor.ToArgb();
					for (int i = 0; i < DFB; i += 4)
					{
						//Write integer.
						*(int*)(BytesAsFixed + i) = index2;
					}
				}
			}

			int indexTurn = -1;
			// Index 0 and the other index each keep separate draw data, so two targets can be
			// built independently.
			if (index == 0)
			{
				if (dataOrderDifferent)
				{
					O.m_rd.UpdateIntensityGridPixelTexture(GFB, out indexTurn, iDataCountY, iDataCountX);
				}
				else
				{
					O.m_rd.UpdateIntensityGridPixelTexture(GFB, out indexTurn, iDataCountX, iDataCountY);
				}
			}
			else
			{
				if (dataOrderDifferent)
				{
					O.m_rd.UpdateIntensityGridPixelTexture(HFB, out indexTurn, iDataCountY, iDataCountX);
				}
				else
				{
					O.m_rd.UpdateIntensityGridPixelTexture(HFB, out indexTurn, iDataCountX, iDataCountY);
				}
			}

			int texture = -1;

			// A non-negative index means an existing texture can be reused, so its bytes are
			// overwritten instead of creating a new texture.
			if (0 <= indexTurn)
			{
				if (dataOrderDifferent)
				{
					O.m_rd.SetTextureBytes(indexTurn, bytes, iDataCountY, iDataCountX);
				}
				else
				{
					O.m_rd.SetTextureBytes(indexTurn, bytes, iDataCountX, iDataCountY);
				}
				texture = indexTurn;
			}
			else
			{
				if (dataOrderDifferent)
				{
					texture = O.m_rd.CreateTexture(bytes, iDataCountY, iDataCountX);
				}
				else
				{
					texture = O.m_rd.CreateTexture(bytes, iDataCountX, iDataCountY);
				}
			}

			//Calculate orientated rectangle.
			if (DP != null && EP != null && 
				DP.UYB != null && global::A.FE.O(DP.VYB, null))
			{
				// Adding 0.5 before Floor rounds the axis positions to whole pixels, e.g. 10.6
				// becomes 11.
				float seriesLeft = (float)Math.Floor(DP.LLE(max, 
					DP.VYB.F, DP.VYB.H, m_dXMin, DP.UYB.I, DP.VYB.J.Width, DP.VYB.J.Left, DP.VYB.J.Right) + 0.5d);
				float seriesRight = (float)Math.Floor(DP.LLE(max, 
					DP.VYB.F, DP.VYB.H, m_dXMax, DP.UYB.I, DP.VYB.J.Width, DP.VYB.J.Left, DP.VYB.J.Right) + 0.5d);
				
				float seriesTop = (float)Math.Floor(EP.XMD(m_dYMin) + 0.5f);
				float seriesBottom = (float)Math.Floor(EP.XMD(m_dYMax) + 0.5f);

				// The extra pixel goes on the far edge in screen terms, which depends on whether
				// the axis is reversed.
				if (DP.m_bReversed)
				{
					seriesLeft += LightningChartUltimate.JF;
				}
				else
				{
					seriesRight += LightningChartUltimate.JF;
				}

				if (EP.m_bReversed)
				{
					seriesBottom += LightningChartUltimate.JF;
				}
				else
				{
					seriesTop += LightningChartUltimate.JF;
				}

				if (index == 0)
				{
					O.m_rd.MakeRectangleTextureDrawData(ref GFB, texture, seriesLeft, seriesRight,
						seriesTop, seriesBottom, DP.m_bReversed, EP.m_bReversed, dataOrderDifferent);
				}
				else
				{
					O.m_rd.MakeRectangleTextureDrawData(ref HFB, texture, seriesLeft, seriesRight,
						seriesTop, seriesBottom, DP.m_bReversed, EP.m_bReversed, dataOrderDifferent);
				}
			}

			// Only a texture created in this call is released here. A reused texture stays with
			// the rendering engine.
			if (0 <= texture && indexTurn < 0)
			{
				KJC().DisposeTexture(texture);
			}

			// This marks the draw data for this index as current.
			RFB[index] = false;
		}

		/// <summary>
		/// Fill matrix bytes with paletted color values.
		/// </summary>
		/// <param name="bytes">Array in which to write color integers.</param>
		/// <param name="minValue">Minimum palette value.</param>
		/// <param name="maxValue">Maximum palette value.</param>
		/// <param name="maxARGB">Maximum color integer.</param>
		/// <param name="iDataCountX">Data count in X direction.</param>
		/// <param name="iDataCountY">Data count in Y direction.</param>
		private void FillPalettedBytes(byte[] bytes, float minValue, float maxValue, float maxARGB, int iDataCountX, int iDataCountY)
		{
			if (O == null)
			{
				return;
			}
			
			// With a single palette step, or equal first and last values, this is zero. The later
			// division then does not produce a finite step.
			float maxByMin = maxValue - minValue;

			//Value range per color step.
			float maxByMinBySettingsMax = maxByMin / maxARGB;

			if (OFB != null && QGB == IntensityGridValuesDataOrder.ColumnsRows)
			{
				// Each y iteration writes only its own row of the buffer, so the parallel
				// iterations do not overlap.
				Parallel.For(0, iDataCountY, global::A.NE.I, delegate(int y)
				{
					fixed (byte* BytesAsFixed = bytes)
					{
						float helper_value;
						int index;
						float helper_value2;
						for (int x = 0; x < iDataCountX; x++)
						{
							//Drawing every pixel: manual indexing.
							helper_value = (float)this.OFB[x][y];
							index = 4 * (y * iDataCountX + x);
							//Color average: in different steps regarding min and max.
							if (helper_value > LFB)
							{
								helper_value = LFB;
							}
							if (helper_value < KFB)
							{
								helper_value = KFB;
							}
							// This maps the clamped value linearly onto 0..maxARGB. The cap
							// catches float rounding just above the top.
							helper_value2 = (helper_value - KFB) / maxByMinBySettingsMax;
							if (helper_value2 > maxARGB)
							{
								helper_value2 = maxARGB;
							}
							
							//Write integer.
							*(int*)(BytesAsFixed + index) = (int)helper_value2;
						}
					}
				});
			}
			else if (OFB != null && QGB == IntensityGridValuesDataOrder.RowsColumns)
			{
				Parallel.For(0, iDataCountY, global::A.NE.I, delegate(int y)
					{
						fixed (byte* BytesAsFixed = bytes)
						{
							float helper_value;
							int index;
							float helper_value2;
							for (int x = 0; x < iDataCountX; x++)
							{
								//Drawing every pixel: manual indexing.
								helper_value = (float)this.OFB[y][x];
								index = 4 * (y * iDataCountX + x);
								//Color average: in different steps regarding min and max.
								if (helper_value > LFB)
								{
									helper_value = LFB;
								}
								if (helper_value < KFB)
								{
									helper_value = KFB;
								}
								helper_value2 = (helper_value - KFB) / maxByMinBySettingsMax;
								if (helper_value2 > maxARGB)
								{
									helper_value2 = maxARGB;
								}

								//Write integer.
								*(int*)(BytesAsFixed + index) = (int)helper_value2;
							}
						}
					});
			}
			else
			{
				Parallel.For(0, iDataCountY, global::A.NE.I, delegate(int y)
					{
						fixed (byte* BytesAsFixed = bytes)
						{
							float helper_value;
							int index;
							float helper_value2;
							for (int x = 0; x < iDataCountX; x++)
							{
								//Grid values divided by X axiss.
								helper_value = (float)this.m_data[x, y].Value;
								index = 4 * (y * iDataCountX + x);
								//Color average: in different steps regarding min and max.
								if (helper_value > LFB)
								{
									helper_value = LFB;
								}
								if (helper_value < KFB)
								{
									helper_value = KFB;
								}
								helper_value2 = (helper_value - KFB) / maxByMinBySettingsMax;
								if (helper_value2 > maxARGB)
								{
									helper_value2 = maxARGB;
								}

								//Write integer.
								*(int*)(BytesAsFixed + index) = (int)helper_value2;
							}
						}
					});
			}
		}

		/// <summary>
		/// Define default values for X and Y values of data points.
		/// </summary>
		internal void OYD()
		{
			// With no data the counts stay zero and nothing is changed.
			long dataCountX = 0;
			long dataCountY = 0;
			if (m_data != null)
			{
				// the X and Y size of the data
				dataCountX = m_data.GetLength(0);
				dataCountY = m_data.GetLength(1);
				for (int counterY = 0; counterY < dataCountY; counterY++)
				{
					for (int counterX = 0; counterX < dataCountX; counterX++)
					{
						// first define X value for each point based on current range
						if (dataCountX > 1)
						{
							m_data[counterX, counterY].X = m_dXMin + counterX * (m_dXMax - m_dXMin) / (dataCountX - 1);
						}
						else
						{
							m_data[counterX, counterY].X = m_dXMin;
						}
						if (dataCountY > 1)
						{
							m_data[counterX, counterY].Y = m_dYMin + counterY * (m_dYMax - m_dYMin) / (dataCountY - 1);
						}
						else
						{
							m_data[counterX, counterY].Y = m_dYMin;
						}
					}
				}
			}
		}

		private void UpdateSeriesRectangle(float width, float height, double max, double min, int index)
		{
			if (O == null || O.m_viewXY == null || DP == null || EP == null)
			{
				return;
			}
			//Initiate series area.
			PointFloat helper1;
			PointFloat helper2;
			helper1 = O.m_viewXY.XMD(m_dXMin, m_dYMin, width, height, max, min, DP, EP);
			helper2 = O.m_viewXY.XMD(m_dXMax, m_dYMax, width, height, max, min, DP, EP);
			// The corners are ordered after conversion because reversed axes can swap them on
			// screen.
			float x = helper1.X;
			if (helper2.X < x)
			{
				x = helper2.X;
			}
			float right = helper1.X;
			if (helper2.X > right)
			{
				right = helper2.X;
			}
			float y = helper1.Y;
			if (helper2.Y < y)
			{
				y = helper2.Y;
			}
			float bottom = helper1.Y;
			if (helper2.Y > bottom)
			{
				bottom = helper2.Y;
			}
			RectangleF seriesRectangle3D = new RectangleF(x, y, right - x, bottom - y);
			if (index == 0)
			{
				List<RectangleF> rects = MFB;
				// Index 0 keeps one rectangle per DP.OYB slot. The list grows by one when the slot
				// is new, otherwise the slot is overwritten.
				if (rects.Count < DP.OYB + 1)
				{
					rects.Add(seriesRectangle3D);
				}
				else
				{
					rects[DP.OYB] = seriesRectangle3D;
				}
			}
			else
			{
				NFB = seriesRectangle3D;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Maximum X range value.
		/// </summary>
		[
			System.ComponentModel.DefaultValue(typeof(double), "100"),
			Description("Maximum X range value.")
		]
		public double RangeMaxX
		{
			get
			{
				return m_dXMax;
			}
			set
			{
				m_dXMax = value;
				
				// Without data only the field is stored, and no change is raised.
				if (m_data != null)
				{						
					if (!m_bPixelRendering)
					{
						OYD();
					}
					// Only this setter flags both draw data for rebuild. The other range setters
					// rely on the raised change alone.
					RFB[0] = true;
					RFB[1] = true;

					WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
				}
			}
		}

		/// <summary>
		/// Minimum X range value.
		/// </summary>
		[
			System.ComponentModel.DefaultValue(typeof(double), "0"),
			Description("Minimum X range value.")
		]
		public double RangeMinX
		{
			get
			{
				return m_dXMin;
			}
			set
			{
				m_dXMin = value;
				
				if (m_data != null)
				{

					if (!m_bPixelRendering)
					{
						OYD();
					}

					WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
				}
			}
		}

		/// <summary>
		/// Maximum Y range value.
		/// </summary>
		[
			System.ComponentModel.DefaultValue(typeof(double), "100"),
			Description("Maximum Y range value.")
		]
		public double RangeMaxY
		{
			get
			{
				return m_dYMax;
			}
			set
			{
				m_dYMax = value;
				
				if (m_data != null)
				{						
					if (!m_bPixelRendering)
					{
						OYD();
					}

					WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
				}
			}
		}

		/// <summary>
		/// Minimum Y range value.
		/// </summary>
		[
			System.ComponentModel.DefaultValue(typeof(double), "0"),
			Description("Minimum Y range value.")
		]
		public double RangeMinY
		{
			get
			{
				return m_dYMin;
			}
			set
			{
				m_dYMin = value;
				
				if (m_data != null)
				{						
					if (!m_bPixelRendering)
					{
						OYD();
					}

					WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
				}
			}
		}

		/// <summary>
		/// Render as non-interpolated bitmap, data point in the middle of each cell
		/// </summary>
		[
			System.ComponentModel.DefaultValue(false),
			Description("Render as non-interpolated bitmap, data point in the middle of each cell")
		]
		public bool PixelRendering
		{
			get
			{
				return m_bPixelRendering;
			}
			set
			{
				m_bPixelRendering = value;
	
				// This makes the next non-pixel build recompute point coordinates that pixel mode
				// left untouched.
				FFB = true;

				WEC(this, this, (uint)InternalChangeEventMask.ChangeIntensitySeriesDataRange, "");
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Create this.m_data as a new matrix.
		/// </summary>
		/// <param name="sizeX">New size X of the matrix.</param>
		/// <param name="sizeY">New size Y of the matrix.</param>
		public override void CreateNewDataArray(int sizeX, int sizeY)
		{
			base.CreateNewDataArray(sizeX, sizeY);

			// New points get grid coordinates straight away, unless pixel mode is on and does not
			// use them.
			if (!m_bPixelRendering)
			{
				OYD();
			}
		}

		#endregion
	}
}
