/*
 * Defines two intensity series and a stencil node for a ViewXY chart. IntensityGridSeries places
 * its m_data points on an evenly spaced grid between the X and Y range fields. It either renders
 * through the base class or, in pixel mode, builds a 4-byte-per-cell bitmap from surface colors,
 * palette indices filled by parallel workers, or one tone color; it keeps a texture and a screen
 * rectangle for each buffer index 0 and 1. IntensityMeshSeries takes its extents from each point's
 * own X and Y, and IntensitySeriesStencil holds additive and subtractive StencilArea lists whose
 * owner it keeps pointing at itself.
 */
using Arction.LightningChartUltimate.Maps;
using SharpDX;
using SharpDX.Direct3D9;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;

namespace Arction.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// <para>Intensity grid series.</para>
	/// </summary>
	[Serializable]
	[Description("Intensity grid series.")]
	public class IntensityGridSeries : IntensitySeriesBase
	{
		/// <summary>
		/// <para>Maximum X range value.</para>
		/// </summary>
		[DefaultValue(100.0)]
		[Description("Maximum X range value.")]
		public double RangeMaxX
		{
			get
			{
				return m_dXMax;
			}
			set
			{
				// Unlike SetRangesXY, the setter does not swap a minimum and maximum given in the
				// wrong order; the new value is stored as is.
				m_dXMax = value;
				if (m_data != null)
				{
					// Grid coordinates are regenerated only outside pixel mode; in pixel mode they
					// are refreshed later by CRB, once m_bCoordinatesChanged is set.
					if (!m_bPixelRendering)
					{
						GenerateCoordinatesForDataPoints();
					}
					UFB[0] = true;
					UFB[1] = true;
					ChildPropertyChanged(this, this, 32u, "");
				}
			}
		}

		/// <summary>
		/// <para>Minimum X range value.</para>
		/// </summary>
		[DefaultValue(0.0)]
		[Description("Minimum X range value.")]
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
						GenerateCoordinatesForDataPoints();
					}
					ChildPropertyChanged(this, this, 32u, "");
				}
			}
		}

		/// <summary>
		/// <para>Maximum Y range value.</para>
		/// </summary>
		[DefaultValue(100.0)]
		[Description("Maximum Y range value.")]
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
						GenerateCoordinatesForDataPoints();
					}
					ChildPropertyChanged(this, this, 32u, "");
				}
			}
		}

		/// <summary>
		/// <para>Minimum Y range value.</para>
		/// </summary>
		[DefaultValue(0.0)]
		[Description("Minimum Y range value.")]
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
						GenerateCoordinatesForDataPoints();
					}
					ChildPropertyChanged(this, this, 32u, "");
				}
			}
		}

		/// <summary>
		/// <para>Render as non-interpolated bitmap, data point in the middle of each cell</para>
		/// </summary>
		[DefaultValue(false)]
		[Description("Render as non-interpolated bitmap, data point in the middle of each cell")]
		public bool PixelRendering
		{
			get
			{
				return m_bPixelRendering;
			}
			set
			{
				m_bPixelRendering = value;
				// Switching modes marks coordinates stale, so the next non-pixel CRB pass
				// regenerates them even though the range setters skipped that work while pixel
				// mode was on.
				m_bCoordinatesChanged = true;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Set by PixelRendering and cleared at the end of every CRB pass; tells CRB to rebuild
		/// grid coordinates before base rendering.
		/// </summary>
		[NonSerialized]
		internal bool m_bCoordinatesChanged;

		/// <summary>
		/// Per-buffer result of RenderPixelTexture; index 0 and index 1 each keep their own, and
		/// CRB drops the reference for its buffer when pixel mode is off.
		/// </summary>
		[NonSerialized]
		internal global::A.U m_pixelTexture0;

		[NonSerialized]
		internal global::A.U m_pixelTexture1;

		[NonSerialized]
		internal global::A.OC m_cachedData0;

		[NonSerialized]
		internal global::A.OC m_cachedData1;

		/// <summary>
		/// Intensity bounds taken from the first and last palette step; FillPaletteIndicesPart
		/// reads them from every worker, so they are set before the workers start.
		/// </summary>
		[NonSerialized]
		internal float m_fPaletteMin;

		[NonSerialized]
		internal float m_fPaletteMax;

		/// <summary>
		/// Screen-space rectangle covered by the series range for buffer 0 and buffer 1, written by
		/// UpdateScreenRectangle.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF m_screenRect0;

		[NonSerialized]
		internal System.Drawing.RectangleF m_screenRect1;

		internal double m_dXMin;

		internal double m_dYMin;

		internal bool m_bPixelRendering;

		/// <summary>
		/// The maxima start at 100 and the minima at 0, matching the DefaultValue attributes on the
		/// range properties.
		/// </summary>
		internal double m_dXMax = 100.0;

		internal double m_dYMax = 100.0;

		/// <summary>
		/// <para>Default constructor.</para>
		/// </summary>
		public IntensityGridSeries()
		{
			Construct();
		}

		/// <summary>
		/// <para>Force constructor.</para>
		/// </summary>
		/// <param name="owner">ViewXY object.</param>
		/// <param name="axisX">X axis.</param>
		/// <param name="axisY">Y axis.</param>
		public IntensityGridSeries(Views.ViewXY.ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY) : base(owner)
		{
			DB = axisY;
			CB = axisX;
			ZUC(owner);
			Construct();
		}

		/// <summary>
		/// <para>Default finalizer.</para>
		/// </summary>
		~IntensityGridSeries()
		{
			// Both buffer indices are released because the series keeps separate render state for
			// index 0 and index 1.
			DisposeStaticBuffers(0);
			DisposeStaticBuffers(1);
		}

		protected override void Construct()
		{
			base.Construct();
			m_title.m_strTitleText = global::A.TI.B(40118);
		}

		/// <summary>
		/// <para>Sets minimums and maximums of x and y axis.</para>
		/// </summary>
		/// <param name="minX">New minimum X value.</param>
		/// <param name="maxX">New maximum X value.</param>
		/// <param name="minY">New minimum Y value.</param>
		/// <param name="maxY">New maximum Y value.</param>
		public void SetRangesXY(double minX, double maxX, double minY, double maxY)
		{
			// Reversed input is swapped, so SetRangesXY(10, 0, 0, 5) stores X as 0..10 and Y as
			// 0..5.
			if (minX > maxX)
			{
				double num = maxX;
				maxX = minX;
				minX = num;
			}
			m_dXMin = minX;
			m_dXMax = maxX;
			if (minY > maxY)
			{
				double num2 = maxY;
				maxY = minY;
				minY = num2;
			}
			m_dYMin = minY;
			m_dYMax = maxY;
			// Unlike the single-property setters, this runs even when m_data is null;
			// GenerateCoordinatesForDataPoints then loops over nothing.
			if (!m_bPixelRendering)
			{
				GenerateCoordinatesForDataPoints();
			}
			ChildPropertyChanged(this, this, 32u, "");
		}

		/// <summary>
		/// <para>This function gets min and max values of X and Y axis and intensity.</para>
		/// </summary>
		/// <param name="minX">Reference to return variable of min value.</param>
		/// <param name="maxX">Reference to return variable of max value.</param>
		/// <param name="minValue">Reference to intensity min value.</param>
		/// <param name="maxValue">Reference to intensity max value.</param>
		/// <returns>True if succeeds, false otherwise.</returns>
		public override bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
		{
			// The X and Y extents come from the range fields, not from the points; only the
			// intensity bounds are scanned from the data.
			minX = m_dXMin;
			maxX = m_dXMax;
			minY = m_dYMin;
			maxY = m_dYMax;
			minValue = 0.0;
			maxValue = 0.0;
			if (m_data == null)
			{
				return false;
			}
			int length = m_data.GetLength(0);
			int length2 = m_data.GetLength(1);
			// Starting from the opposite extremes lets the first point set both bounds; an array
			// with zero elements leaves minValue at double.MaxValue and maxValue at
			// double.MinValue while still returning true.
			minValue = double.MaxValue;
			maxValue = double.MinValue;
			for (int i = 0; i < length; i++)
			{
				for (int j = 0; j < length2; j++)
				{
					IntensityPoint intensityPoint = m_data[i, j];
					if (intensityPoint.Value > maxValue)
					{
						maxValue = intensityPoint.Value;
					}
					if (intensityPoint.Value < minValue)
					{
						minValue = intensityPoint.Value;
					}
				}
			}
			return true;
		}

		internal override void CRB(double factorX, double factorY, int bufferIndex, float originX, float originY)
		{
			// In pixel mode the data is drawn as a bitmap stretched over the range; otherwise the
			// base class renders the points using the X and Y that
			// GenerateCoordinatesForDataPoints wrote.
			if (m_bPixelRendering)
			{
				EXC(bufferIndex);
				RenderPixelTexture(factorX, factorY, bufferIndex, originX, originY);
			}
			else
			{
				if (bufferIndex == 0)
				{
					m_pixelTexture0 = null;
				}
				else
				{
					m_pixelTexture1 = null;
				}
				// Needed because range changes made while pixel mode was on skipped coordinate
				// generation, so the stored X and Y may no longer match the current range.
				if (m_bCoordinatesChanged)
				{
					GenerateCoordinatesForDataPoints();
				}
				base.CRB(factorX, factorY, bufferIndex, originX, originY);
			}
			// Runs in both modes, so the screen rectangle for this buffer always matches the range
			// at the current scale and origin.
			UpdateScreenRectangle(originX, originY, factorX, factorY, bufferIndex);
			m_bCoordinatesChanged = false;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (m_pixelTexture0 != null && m_pixelTexture0.I != null && !m_pixelTexture0.I.IsDisposed)
			{
				m_pixelTexture0.I.Dispose();
				m_pixelTexture0.I = null;
			}
			if (m_pixelTexture1 != null && m_pixelTexture1.I != null && !m_pixelTexture1.I.IsDisposed)
			{
				m_pixelTexture1.I.Dispose();
				m_pixelTexture1.I = null;
			}
		}

		internal unsafe void RenderPixelTexture(double factorX, double factorY, int bufferIndex, float originX, float originY)
		{
			// Returns only when no source at all is set; the following check also needs the
			// renderer and view before anything is built.
			if (m_data == null && SGB == null && TGB == null)
			{
				return;
			}
			if (base.B == null || base.B.m_rd == null || base.B.m_viewXY == null)
			{
				return;
			}
			int sizeX = m_iSizeX;
			int sizeY = m_iSizeY;
			// One 4-byte pixel per cell, laid out row by row along Y: for sizeX 3 and sizeY 2 the
			// array is 24 bytes and cell (2,1) starts at 4*(1*3+2) = 20. Any fill style not
			// handled below leaves the array zeroed.
			int num2 = 4 * sizeY * sizeX;
			byte[] array2 = new byte[num2];
			if (m_fillStyle == IntensityFillStyle.FromSurfacePoints)
			{
				fixed (byte* ptr = array2)
				{
					for (int j = 0; j < sizeX; j++)
					{
						for (int k = 0; k < sizeY; k++)
						{
							int num4 = 4 * (k * sizeX + j);
							if (TGB != null)
							{
								// TGB supplies ready color ints, indexed [column][row] for
								// ColumnsRows and [row][column] otherwise; without TGB each m_data
								// point's Color goes through ConversionRoutines.C.
								if (UGB == IntensityGridValuesDataOrder.ColumnsRows)
								{
									*(int*)(ptr + num4) = TGB[j][k];
								}
								else
								{
									*(int*)(ptr + num4) = TGB[k][j];
								}
							}
							else
							{
								*(int*)(ptr + num4) = ConversionRoutines.C(m_data[j, k].Color);
							}
						}
					}
				}
			}
			else if (m_fillStyle == IntensityFillStyle.Paletted && 0 < m_palette.PJB.Count)
			{
				// The first and last steps' m_dMaxValue set the mapped range; values outside it
				// are clamped in FillPaletteIndicesPart.
				m_fPaletteMin = (float)m_palette.PJB[0].m_dMaxValue;
				m_fPaletteMax = (float)m_palette.PJB[m_palette.PJB.Count - 1].m_dMaxValue;
				float fFillRange_Alpha_Max = 1.67772153E+07f;
				FillPaletteIndices(array2, m_fPaletteMin, m_fPaletteMax, fFillRange_Alpha_Max, sizeX, sizeY);
			}
			else if (m_fillStyle == IntensityFillStyle.Toned)
			{
				fixed (byte* ptr2 = array2)
				{
					// Toned fill writes the same ARGB int into every pixel, so the data values
					// play no part.
					int num5 = m_toneColor.ToArgb();
					for (int l = 0; l < num2; l += 4)
					{
						*(int*)(ptr2 + l) = num5;
					}
				}
			}
			global::A.NB reusedTexture = null;
			// The existing texture for this buffer is reused only if it is present, not disposed,
			// and its level 0 width and height equal sizeX and sizeY; a resized grid falls through
			// to LG.
			if (bufferIndex == 0)
			{
				if (m_pixelTexture0 != null && m_pixelTexture0.I != null && !m_pixelTexture0.I.IsDisposed)
				{
					SurfaceDescription levelDescription = m_pixelTexture0.I.GetLevelDescription(0);
					if (levelDescription.Width == sizeX && levelDescription.Height == sizeY)
					{
						reusedTexture = new global::A.NB(m_pixelTexture0.I);
					}
				}
			}
			else if (m_pixelTexture1 != null && m_pixelTexture1.I != null && !m_pixelTexture1.I.IsDisposed)
			{
				SurfaceDescription levelDescription2 = m_pixelTexture1.I.GetLevelDescription(0);
				if (levelDescription2.Width == sizeX && levelDescription2.Height == sizeY)
				{
					reusedTexture = new global::A.NB(m_pixelTexture1.I);
				}
			}
			global::A.NB fillTexture;
			if (reusedTexture != null)
			{
				// The reused texture receives the new bytes through TH.O; otherwise the bytes go
				// to the renderer's LG call.
				global::A.TH.O(reusedTexture.G, array2, sizeX, sizeY);
				fillTexture = reusedTexture;
			}
			else
			{
				fillTexture = base.B.m_rd.LG(array2, sizeX, sizeY);
			}
			// The range corners (m_dXMin,m_dYMin) and (m_dXMax,m_dYMax) are passed through BWB,
			// and AG receives both axes' reversal flags. Without both axes the stored pixel
			// texture for this buffer is left unchanged.
			if (CB != null && DB != null)
			{
				PointFloat pointFloat = base.B.m_viewXY.BWB(m_dXMin, m_dYMin, originX, originY, factorX, factorY, CB, DB);
				PointFloat pointFloat2 = base.B.m_viewXY.BWB(m_dXMax, m_dYMax, originX, originY, factorX, factorY, CB, DB);
				global::A.U texture2 = base.B.m_rd.AG(fillTexture, pointFloat.X, pointFloat2.X, pointFloat.Y, pointFloat2.Y, CB.m_bReversed, DB.m_bReversed);
				if (bufferIndex == 0)
				{
					m_pixelTexture0 = texture2;
				}
				else
				{
					m_pixelTexture1 = texture2;
				}
			}
		}

		/// <summary>
		/// Runs on its own thread started by FillPaletteIndices; joining that thread is how the
		/// caller waits for every pool task's event.
		/// </summary>
		private void WaitAllEvents(object state)
		{
			WaitHandle[] array = state as WaitHandle[];
			WaitHandle.WaitAll(array);
		}

		private void FillPaletteIndices(byte[] buffer, float minValue, float maxValue, float maxIndex, int sizeX, int sizeY)
		{
			int i;
			// With no owner the method returns without filling, so the buffer keeps its zero
			// bytes.
			if (base.B == null)
			{
				return;
			}
			// Columns, not rows, are divided into ranges; each part fills only its own columns
			// across all rows.
			ArrayProcessThreadInfo[] array = ChartTools.DivideArrayForThreads(sizeX, base.B.DZB());
			int num = array.Length;
			bool flag = true;
			if (base.B.m_renderOptions != null)
			{
				// The thread pool is used unless render options exist and turn it off.
				flag = base.B.m_renderOptions.m_bUseThreadPool;
			}
			Thread[] threads = null;
			ManualResetEvent[] array2 = null;
			Thread thread = null;
			if (flag)
			{
				array2 = new ManualResetEvent[num];
				for (i = 0; i < num; i++)
				{
					array2[i] = new ManualResetEvent(false);
				}
				thread = new Thread(WaitAllEvents);
				thread.Name = global::A.TI.B(40147);
				// WaitHandle.WaitAll does not accept multiple handles on an STA thread, so the
				// waiter runs as MTA and the caller's apartment does not matter.
				thread.SetApartmentState(ApartmentState.MTA);
				thread.Start(array2);
			}
			else
			{
				threads = new Thread[num];
			}
			int num2 = 0;
			while (num2 < num)
			{
				PaletteFillTask task = new PaletteFillTask();
				task.MaxIndex = maxIndex;
				task.Buffer = buffer;
				task.SizeY = sizeY;
				task.SizeX = sizeX;
				task.StartIndex = array[num2].StartIndex;
				task.Count = array[num2].Count;
				// Pool tasks report completion through their event; dedicated threads get no event
				// and are joined below instead.
				if (flag)
				{
					task.DoneEvent = array2[num2];
					ThreadPool.QueueUserWorkItem(FillPaletteIndicesPart, task);
				}
				else
				{
					task.DoneEvent = null;
					ParameterizedThreadStart start = FillPaletteIndicesPart;
					Thread thread2 = new Thread(start);
					thread2.Name = global::A.TI.B(40216);
					threads[num2] = thread2;
					thread2.Start(task);
				}
				num2++;
			}
			if (flag)
			{
				// Both paths return only after every part has written its columns, so
				// RenderPixelTexture can use the finished buffer right away.
				thread.Join();
				return;
			}
			i = 0;
			while (i < num)
			{
				threads[i].Join();
				i++;
			}
		}

		private unsafe void FillPaletteIndicesPart(object state)
		{
			PaletteFillTask task = (PaletteFillTask)state;
			int num = task.Count + task.StartIndex;
			byte[] f = task.Buffer;
			float num2 = task.MaxIndex;
			int g = task.SizeY;
			int h = task.SizeX;
			// Width of one index step: with palette bounds 0 and 10, a value of 5 gives
			// (5-0)/num3, half of MaxIndex, truncated to an int when stored.
			float num3 = (m_fPaletteMax - m_fPaletteMin) / num2;
			fixed (byte* ptr = f)
			{
				// The three branches differ only in the source: SGB indexed [column][row] for
				// ColumnsRows, SGB indexed [row][column] for RowsColumns, otherwise m_data values.
				if (SGB != null && UGB == IntensityGridValuesDataOrder.ColumnsRows)
				{
					for (int i = task.StartIndex; i < num; i++)
					{
						for (int j = 0; j < g; j++)
						{
							float num4 = (float)SGB[i][j];
							// Same row-major layout as RenderPixelTexture, so each column range
							// writes bytes that no other range touches.
							int num5 = 4 * (j * h + i);
							if (num4 > m_fPaletteMax)
							{
								num4 = m_fPaletteMax;
							}
							if (num4 < m_fPaletteMin)
							{
								num4 = m_fPaletteMin;
							}
							float num6 = (num4 - m_fPaletteMin) / num3;
							// The clamp to MaxIndex keeps rounding at the top of the range from
							// producing an index one past the limit.
							if (num6 > num2)
							{
								num6 = num2;
							}
							*(int*)(ptr + num5) = (int)num6;
						}
					}
				}
				else if (SGB != null && UGB == IntensityGridValuesDataOrder.RowsColumns)
				{
					for (int k = task.StartIndex; k < num; k++)
					{
						for (int l = 0; l < g; l++)
						{
							float num7 = (float)SGB[l][k];
							int num8 = 4 * (l * h + k);
							if (num7 > m_fPaletteMax)
							{
								num7 = m_fPaletteMax;
							}
							if (num7 < m_fPaletteMin)
							{
								num7 = m_fPaletteMin;
							}
							float num9 = (num7 - m_fPaletteMin) / num3;
							if (num9 > num2)
							{
								num9 = num2;
							}
							*(int*)(ptr + num8) = (int)num9;
						}
					}
				}
				else
				{
					for (int m = task.StartIndex; m < num; m++)
					{
						for (int n = 0; n < g; n++)
						{
							float num10 = (float)m_data[m, n].Value;
							int num11 = 4 * (n * h + m);
							if (num10 > m_fPaletteMax)
							{
								num10 = m_fPaletteMax;
							}
							if (num10 < m_fPaletteMin)
							{
								num10 = m_fPaletteMin;
							}
							float num12 = (num10 - m_fPaletteMin) / num3;
							if (num12 > num2)
							{
								num12 = num2;
							}
							*(int*)(ptr + num11) = (int)num12;
						}
					}
				}
			}
			if (task.DoneEvent != null)
			{
				// Signals the waiter thread that this part is done; dedicated threads have no
				// event and are joined instead.
				task.DoneEvent.Set();
			}
		}

		/// <summary>
		/// Spreads points evenly across the range with both ends included: 3 columns over X 0..100
		/// get X 0, 50 and 100. A single column or row takes the minimum, which avoids dividing by
		/// zero.
		/// </summary>
		internal void GenerateCoordinatesForDataPoints()
		{
			int num = 0;
			int num2 = 0;
			if (m_data != null)
			{
				num = m_data.GetLength(0);
				num2 = m_data.GetLength(1);
			}
			for (int i = 0; i < num2; i++)
			{
				for (int j = 0; j < num; j++)
				{
					if (num > 1)
					{
						m_data[j, i].X = m_dXMin + (double)j * (m_dXMax - m_dXMin) / (double)(num - 1);
					}
					else
					{
						m_data[j, i].X = m_dXMin;
					}
					if (num2 > 1)
					{
						m_data[j, i].Y = m_dYMin + (double)i * (m_dYMax - m_dYMin) / (double)(num2 - 1);
					}
					else
					{
						m_data[j, i].Y = m_dYMin;
					}
				}
			}
		}

		public override void CreateNewDataArray(int sizeX, int sizeY)
		{
			base.CreateNewDataArray(sizeX, sizeY);
			// In pixel mode coordinate generation is left to the next CRB pass, once
			// PixelRendering has marked coordinates as changed.
			if (!m_bPixelRendering)
			{
				GenerateCoordinatesForDataPoints();
			}
		}

		private void UpdateScreenRectangle(float originX, float originY, double factorX, double factorY, int bufferIndex)
		{
			if (base.B == null || base.B.m_viewXY == null || CB == null || DB == null)
			{
				return;
			}
			PointFloat pointFloat = base.B.m_viewXY.BWB(m_dXMin, m_dYMin, originX, originY, factorX, factorY, CB, DB);
			PointFloat pointFloat2 = base.B.m_viewXY.BWB(m_dXMax, m_dYMax, originX, originY, factorX, factorY, CB, DB);
			// The corners are sorted per axis because reversed axes or a downward screen Y can put
			// the maximum corner left of or above the minimum: corners (50,300) and (250,100) give
			// x 50, y 100, width 200, height 200.
			float x = pointFloat.X;
			if (pointFloat2.X < x)
			{
				x = pointFloat2.X;
			}
			float x2 = pointFloat.X;
			if (pointFloat2.X > x2)
			{
				x2 = pointFloat2.X;
			}
			float y = pointFloat.Y;
			if (pointFloat2.Y < y)
			{
				y = pointFloat2.Y;
			}
			float y2 = pointFloat.Y;
			if (pointFloat2.Y > y2)
			{
				y2 = pointFloat2.Y;
			}
			System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(x, y, x2 - x, y2 - y);
			if (bufferIndex == 0)
			{
				m_screenRect0 = rectangleF;
			}
			else
			{
				m_screenRect1 = rectangleF;
			}
		}

		/// <summary>
		/// Work item for one column range of a palette fill; DoneEvent is null when the part runs
		/// on a dedicated thread.
		/// </summary>
		internal class PaletteFillTask
		{
			internal float MaxIndex;

			internal int Count;

			internal int StartIndex;

			internal byte[] Buffer;

			internal int SizeY;

			internal int SizeX;

			internal ManualResetEvent DoneEvent;
		}
	}

	/// <summary>
	/// <para>Intensity mesh series.</para>
	/// </summary>
	[Serializable]
	[Description("Intensity mesh series.")]
	public class IntensityMeshSeries : IntensitySeriesBase
	{
		/// <summary>
		/// <para>Default constructor.</para>
		/// </summary>
		public IntensityMeshSeries()
		{
			Construct();
		}

		/// <summary>
		/// <para>Force constructor.</para>
		/// </summary>
		/// <param name="owner">ViewXY object.</param>
		/// <param name="axisX">X axis.</param>
		/// <param name="axisY">Y axis.</param>
		public IntensityMeshSeries(Views.ViewXY.ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY) : base(owner)
		{
			DB = axisY;
			CB = axisX;
			ZUC(owner);
			Construct();
		}

		/// <summary>
		/// <para>Default finalizer.</para>
		/// </summary>
		~IntensityMeshSeries()
		{
			DisposeStaticBuffers(0);
			DisposeStaticBuffers(1);
		}

		protected override void Construct()
		{
			base.Construct();
			m_title.m_strTitleText = global::A.TI.B(40285);
		}

		/// <summary>
		/// <para>This function gets min and max values of X and Y axis and intensity.</para>
		/// </summary>
		/// <param name="minX">Reference to return variable of min value.</param>
		/// <param name="maxX">Reference to return variable of max value.</param>
		/// <param name="minValue">Reference to intensity min value.</param>
		/// <param name="maxValue">Reference to intensity max value.</param>
		/// <returns>True if succeeds, false otherwise.</returns>
		public override bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
		{
			// Extents are found by scanning every point's X, Y and value, because mesh points
			// carry their own coordinates instead of a range.
			minX = 0.0;
			maxX = 0.0;
			minY = 0.0;
			maxY = 0.0;
			minValue = 0.0;
			maxValue = 0.0;
			if (m_data == null)
			{
				return false;
			}
			int length = m_data.GetLength(0);
			int length2 = m_data.GetLength(1);
			minValue = double.MaxValue;
			maxValue = double.MinValue;
			minX = double.MaxValue;
			maxX = double.MinValue;
			minY = double.MaxValue;
			maxY = double.MinValue;
			for (int i = 0; i < length; i++)
			{
				for (int j = 0; j < length2; j++)
				{
					IntensityPoint intensityPoint = m_data[i, j];
					if (intensityPoint.Value > maxValue)
					{
						maxValue = intensityPoint.Value;
					}
					if (intensityPoint.Value < minValue)
					{
						minValue = intensityPoint.Value;
					}
					if (intensityPoint.X > maxX)
					{
						maxX = intensityPoint.X;
					}
					if (intensityPoint.X < minX)
					{
						minX = intensityPoint.X;
					}
					if (intensityPoint.Y > maxY)
					{
						maxY = intensityPoint.Y;
					}
					if (intensityPoint.Y < minY)
					{
						minY = intensityPoint.Y;
					}
				}
			}
			return true;
		}

		internal static SurfaceFillStyle ToSurfaceFillStyle(IntensitySeriesBase series)
		{
			// Fill styles with no case below map to SurfaceFillStyle.None.
			SurfaceFillStyle result = SurfaceFillStyle.None;
			switch (series.m_fillStyle)
			{
			case IntensityFillStyle.Paletted:
				result = SurfaceFillStyle.Paletted;
				break;
			case IntensityFillStyle.Toned:
				result = SurfaceFillStyle.Toned;
				break;
			case IntensityFillStyle.FromSurfacePoints:
				result = SurfaceFillStyle.FromSurfacePoints;
				break;
			}
			return result;
		}
	}

	/// <summary>
	/// <para>IntensitySeries stencil. Use to mask drawable regions in/out.</para>
	/// </summary>
	[Serializable]
	[Description("IntensitySeries stencil. Use to mask drawable regions in/out.")]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public class IntensitySeriesStencil : ChartNode
	{
		/// <summary>
		/// <para>Additive stencil areas. Used like positive mask.</para>
		/// </summary>
		[Description("Additive stencil areas. Used like positive mask.")]
		public System.Collections.Generic.List<StencilArea> AdditiveAreas
		{
			get
			{
				return m_listAdditiveStencilData;
			}
			set
			{
				// Null is accepted and skipped; each area in a non-null list has its owner set to
				// this stencil before the change is reported.
				m_listAdditiveStencilData = value;
				if (m_listAdditiveStencilData != null)
				{
					foreach (StencilArea item in m_listAdditiveStencilData)
					{
						item.SetSubNodeOwners(this);
					}
				}
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// <para>Subtractive stencil areas. Used like negative mask.</para>
		/// </summary>
		[Description("Subtractive stencil areas. Used like negative mask.")]
		public System.Collections.Generic.List<StencilArea> SubtractiveAreas
		{
			get
			{
				return m_listSubtractiveStencilData;
			}
			set
			{
				m_listSubtractiveStencilData = value;
				if (m_listSubtractiveStencilData != null)
				{
					foreach (StencilArea item in m_listSubtractiveStencilData)
					{
						item.SetSubNodeOwners(this);
					}
				}
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[NonSerialized]
		internal IntensitySeriesBase m_ownerSeries;

		internal System.Collections.Generic.List<StencilArea> m_listAdditiveStencilData;

		internal System.Collections.Generic.List<StencilArea> m_listSubtractiveStencilData;

		/// <summary>
		/// <para>Default constructor.</para>
		/// </summary>
		public IntensitySeriesStencil()
		{
			Construct();
		}

		/// <summary>
		/// <para>Force constructor.</para>
		/// </summary>
		/// <param name="owner">IntensitySeries object.</param>
		public IntensitySeriesStencil(IntensitySeriesBase owner) : base(owner)
		{
			// Records the owner series directly; SetSubNodeOwners later replaces it with A cast to
			// IntensitySeriesBase, which is null if A is of another type.
			m_ownerSeries = owner;
			Construct();
		}

		/// <summary>
		/// m_ownerSeries is not serialized, so owners are re-linked after loading, which also
		/// reassigns every area's owner.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Calls UPC on each area, additive areas first and then subtractive; null lists are
		/// skipped.
		/// </summary>
		internal void UpdateAreas()
		{
			if (m_listAdditiveStencilData != null)
			{
				int count = m_listAdditiveStencilData.Count;
				for (int i = 0; i < count; i++)
				{
					m_listAdditiveStencilData[i].UPC();
				}
			}
			if (m_listSubtractiveStencilData == null)
			{
				return;
			}
			int count2 = m_listSubtractiveStencilData.Count;
			for (int j = 0; j < count2; j++)
			{
				m_listSubtractiveStencilData[j].UPC();
			}
		}

		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			ChildPropertyChanged(this, sender, 0u, "");
		}

		/// <summary>
		/// <para>This function sets new ownerNode to every subnode of the current node and its subnodes.</para>
		/// </summary>
		/// <param name="ownerNode">New owner.</param>
		/// <returns>True if allocation succeeds, false otherwise..</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The result is true if the base call or any area's call returns true.
			bool num = base.SetSubNodeOwners(ownerNode);
			m_ownerSeries = this.A as IntensitySeriesBase;
			if (m_listAdditiveStencilData != null)
			{
				int count = m_listAdditiveStencilData.Count;
				for (int i = 0; i < count; i++)
				{
					num |= m_listAdditiveStencilData[i].SetSubNodeOwners(this);
				}
			}
			if (m_listSubtractiveStencilData != null)
			{
				int count2 = m_listSubtractiveStencilData.Count;
				for (int j = 0; j < count2; j++)
				{
					num |= m_listSubtractiveStencilData[j].SetSubNodeOwners(this);
				}
			}
			return num;
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Both lists start empty, so they are null only if a caller assigns null through a
		/// property.
		/// </summary>
		protected void Construct()
		{
			m_listAdditiveStencilData = new System.Collections.Generic.List<StencilArea>();
			m_listSubtractiveStencilData = new System.Collections.Generic.List<StencilArea>();
		}
	}
}
