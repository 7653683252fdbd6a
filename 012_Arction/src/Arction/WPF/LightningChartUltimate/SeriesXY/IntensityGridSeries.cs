/*
 * Holds an intensity grid of values over a rectangular X/Y data range and turns it into a texture
 * or a gradient fill for an XY chart. The four range dependency properties and SetRangesXY keep
 * the m_dXMin to m_dYMax fields in step. While pixel rendering is off, each range change respaces
 * the X/Y coordinates of the m_data points through RecalculateDataCoordinates. RenderGradientFills
 * picks the path: in pixel mode RenderPixelBitmap builds a buffer with 4 bytes per cell,
 * quantizing palette values on worker threads, and uploads it as a texture; otherwise the base
 * class draws from the recalculated points. Textures and screen rectangles come in a small and big
 * pair, chosen by whether oversampleMask is zero.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Drawing;
using System.Threading;



using Microsoft.Win32;


using Arction.WPF.LightningChartUltimate.RenderingCore;


namespace Arction.WPF.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// Intensity grid series, i.e. colors, for example inside spectrograms.
	/// </summary>
	[Serializable] 
	[Description("Intensity grid series.")]

	public class IntensityGridSeries : IntensitySeriesBase
	{
		#region DependencyProperties

		/// <summary> Gets or sets maximum X range value. This is a dependency property. </summary>
		[DefaultValue(typeof(double), "100")]
		[Description("Gets or sets maximum X range value. This is a dependency property.")]
		public double RangeMaxX
		{
			get
			{
				return (double)this.GetValue(IntensityGridSeries.RangeMaxXProperty);
			}
			set
			{
				this.SetValue(IntensityGridSeries.RangeMaxXProperty, value);
			}
		}
		/// <summary> Identifies the RangeMaxX dependency property. </summary>
		public static readonly DependencyProperty RangeMaxXProperty = DependencyProperty.Register("RangeMaxX", typeof(double), typeof(IntensityGridSeries), new PropertyMetadata((double)100, new PropertyChangedCallback(RangeMaxXChanged)));
		internal static void RangeMaxXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensityGridSeries ser = (IntensityGridSeries)d;
			double val = (double)e.NewValue;
			// Returning when the field already holds the value lets SetRangesXY write the fields
			// first and then push the dependency properties without this callback recomputing or
			// notifying again.
			if (ser.m_dXMax == val) return;
			ser.m_dXMax = val;
			// Coordinates can only be respaced when a data array exists; with no data only the
			// general notification with flag 0 is sent.
			if (ser.m_data != null)
			{
				// In pixel mode the bitmap is placed from the range corners alone, so the
				// per-point X/Y values are not refreshed here; leaving pixel mode sets
				// m_bUpdateRGBParams, so they are recomputed on the next render.
				if (ser.m_bPixelRendering == false)
				{
					ser.RecalculateDataCoordinates();
				}
				// Both change slots are flagged so the next update sees that the X extent moved.
				ser.m_asChanged[0] = true;
				ser.m_asChanged[1] = true;
				ser.NotifyChanged(32u);
			}
			ser.NotifyChanged(0u);
		}

		/// <summary> Gets or sets minimum X range value. This is a dependency property. </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets minimum X range value. This is a dependency property.")]
		public double RangeMinX
		{
			get
			{
				return (double)this.GetValue(IntensityGridSeries.RangeMinXProperty);
			}
			set
			{
				this.SetValue(IntensityGridSeries.RangeMinXProperty, value);
			}
		}
		/// <summary> Identifies the RangeMinX dependency property. </summary>
		public static readonly DependencyProperty RangeMinXProperty = DependencyProperty.Register("RangeMinX", typeof(double), typeof(IntensityGridSeries), new PropertyMetadata((double)0, new PropertyChangedCallback(RangeMinXChanged)));
		internal static void RangeMinXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensityGridSeries ser = (IntensityGridSeries)d;
			double val = (double)e.NewValue;
			if (ser.m_dXMin == val) return;
			ser.m_dXMin = val;
			if (ser.m_data != null)
			{
				if (ser.m_bPixelRendering == false)
				{
					ser.RecalculateDataCoordinates();
				}
				ser.m_asChanged[0] = true;
				ser.m_asChanged[1] = true;
				ser.NotifyChanged(32u);
			}
			ser.NotifyChanged(0u);
		}





		/// <summary> Gets or sets maximum Y range value. This is a dependency property. </summary>
		[DefaultValue(typeof(double), "100")]
		[Description("Gets or sets maximum Y range value. This is a dependency property.")]
		public double RangeMaxY
		{
			get
			{
				return (double)this.GetValue(IntensityGridSeries.RangeMaxYProperty);
			}
			set
			{
				this.SetValue(IntensityGridSeries.RangeMaxYProperty, value);
			}
		}
		/// <summary> Identifies the RangeMaxY dependency property. </summary>
		public static readonly DependencyProperty RangeMaxYProperty = DependencyProperty.Register("RangeMaxY", typeof(double), typeof(IntensityGridSeries), new PropertyMetadata((double)100, new PropertyChangedCallback(RangeMaxYChanged)));
		internal static void RangeMaxYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensityGridSeries ser = (IntensityGridSeries)d;
			double val = (double)e.NewValue;
			// Same flow as the X range callbacks: skip unchanged values, respace points outside
			// pixel mode, notify with flag 32 when data exists and then with flag 0.
			if (ser.m_dYMax == val) return;
			ser.m_dYMax = val;
			if (ser.m_data != null)
			{
				if (ser.m_bPixelRendering == false)
				{
					ser.RecalculateDataCoordinates();
				}
				ser.NotifyChanged(32u);
			}
			ser.NotifyChanged(0u);
		}

		/// <summary> Gets or sets minimum Y range value. This is a dependency property. </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets minimum Y range value. This is a dependency property.")]
		public double RangeMinY
		{
			get
			{
				return (double)this.GetValue(IntensityGridSeries.RangeMinYProperty);
			}
			set
			{
				this.SetValue(IntensityGridSeries.RangeMinYProperty, value);
			}
		}
		/// <summary> Identifies the RangeMinY dependency property. </summary>
		public static readonly DependencyProperty RangeMinYProperty = DependencyProperty.Register("RangeMinY", typeof(double), typeof(IntensityGridSeries), new PropertyMetadata((double)0, new PropertyChangedCallback(RangeMinYChanged)));
		internal static void RangeMinYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensityGridSeries ser = (IntensityGridSeries)d;
			double val = (double)e.NewValue;
			if (ser.m_dYMin == val) return;
			ser.m_dYMin = val;
			if (ser.m_data != null)
			{
				if (ser.m_bPixelRendering == false)
				{
					ser.RecalculateDataCoordinates();
				}
				ser.NotifyChanged(32u);
			}
			ser.NotifyChanged(0u);
		}










		/// <summary> Gets or sets if render as non-interpolated bitmap, data point in the middle of each cell. This is a dependency property. </summary>
		[DefaultValue(false)]
		[Description("Gets or sets if render as non-interpolated bitmap, data point in the middle of each cell. This is a dependency property.")]
		public bool PixelRendering
		{
			get
			{
				return (bool)this.GetValue(IntensityGridSeries.PixelRenderingProperty);
			}
			set
			{
				this.SetValue(IntensityGridSeries.PixelRenderingProperty, value);
			}
		}
		/// <summary> Identifies the PixelRendering dependency property. </summary>
		public static readonly DependencyProperty PixelRenderingProperty = DependencyProperty.Register("PixelRendering", typeof(bool), typeof(IntensityGridSeries), new PropertyMetadata((bool)false, new PropertyChangedCallback(PixelRenderingChanged)));
		internal static void PixelRenderingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensityGridSeries ser = (IntensityGridSeries)d;
			bool val = (bool)e.NewValue;
			// Besides storing the mode, the flag set below makes the next non-pixel
			// RenderGradientFills call RecalculateDataCoordinates, because coordinates were not
			// kept current while pixel mode was on.
			if (ser.m_bPixelRendering == val) return;
			ser.m_bPixelRendering = val;
			ser.m_bUpdateRGBParams = true;
			ser.NotifyChanged(32u);
		}




		#endregion

		protected override Freezable CreateInstanceCore()
		{
			return new IntensityGridSeries();
		}

		

		#region Private Members

		#region Nonstatic Private Variables

		/// <summary>
		/// Field mirrors of the dependency properties; the render and coordinate code reads these
		/// fields rather than calling GetValue.
		/// </summary>
		internal bool m_bPixelRendering = false;
		internal double m_dXMin = 0;
		internal double m_dXMax = 100;
		internal double m_dYMin = 0;
		internal double m_dYMax = 100;
		[NonSerialized]
		internal bool m_bUpdateRGBParams = false;
		/// <summary>
		/// Each small/big pair is selected by oversampleMask: index 0 or the Small member when the
		/// mask is zero, the Big member otherwise.
		/// </summary>
		[NonSerialized]
		internal RenderResource m_textureSmall;
		[NonSerialized]
		internal RenderResource m_textureBig;
		[NonSerialized]
		internal BitmapResource m_bitmapSmall;
		[NonSerialized]
		internal BitmapResource m_bitmapBig;
		/// <summary>
		/// Palette span written by RenderPixelBitmap before quantizing and read by every
		/// QuantizeValuesThread worker, so it must be set before the workers start.
		/// </summary>
		[NonSerialized]
		internal float m_fMinValue = 0;
		[NonSerialized]
		internal float m_fMaxValue = 0;
		/// <summary>
		/// Screen-space rectangle of the data range from the last render, stored by
		/// CalculateRGBParams for the matching oversample mode.
		/// </summary>
		[NonSerialized]
		internal RectangleF m_rectRangeSmall;
		[NonSerialized]
		internal RectangleF m_rectRangeBig;
		#endregion



		#endregion

		/// <summary> 
		/// Sets data ranges in X and Y.
		/// </summary>
		/// <param name="minX">Corresponds to first column of values in vector</param>
		/// <param name="maxX">Corresponds to last column of values in vector</param>
		/// <param name="minY">Corresponds to first row of values in vector</param>
		/// <param name="maxY">Corresponds to last row of values in vector</param>
		public void SetRangesXY(double minX, double maxX, double minY, double maxY)
		{
			// Reversed bounds are swapped so each stored minimum is never above its maximum; for
			// example minX 10 and maxX 0 become 0 and 10.
			if (minX > maxX)
			{
				double val = maxX;
				maxX = minX;
				minX = val;
			}
			this.m_dXMin = minX;
			this.m_dXMax = maxX;

			if (minY > maxY)
			{
				double val = maxY;
				maxY = minY;
				minY = val;
			}
			this.m_dYMin = minY;
			this.m_dYMax = maxY;
			this.SetCurrentValue(IntensityGridSeries.RangeMinXProperty, minX);
			this.SetCurrentValue(IntensityGridSeries.RangeMaxXProperty, maxX);
			this.SetCurrentValue(IntensityGridSeries.RangeMinYProperty, minY);
			this.SetCurrentValue(IntensityGridSeries.RangeMaxYProperty, maxY);
			
			// Unlike the property setters, this writes the fields first, so the dependency
			// property callbacks return early, and notifies once for all four ranges.
			if (m_bPixelRendering == false)
			{
				RecalculateDataCoordinates();
			}

			// A single notification with flag 32 covers all four ranges changed above.
			ChildPropertyChanged(this, this, 32u, "");
		}
		/// <summary> 
		/// Initializes new instance of IntensityGridSeries.
		/// </summary>
		public IntensityGridSeries(Views.ViewXY.ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY)
			: base(owner)
		{
			// The axes are assigned before Construct runs, so they are already in place once
			// construction is complete.
			m_axisY = axisY;
			m_axisX = axisX;
			QueryOwnerView(owner);			
			Construct();
		}
		/// <summary>
		/// Initializes new instance of IntensityGridSeries.
		/// </summary>
		public IntensityGridSeries()
		{
			Construct();
		}
		~IntensityGridSeries()
		{
			DisposeStaticBuffers(0);
			DisposeStaticBuffers(1);
		}
		/// <summary>
		/// Constructs the object for general use.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			m_title.m_strTitleText = "Intensity Grid Series";
			m_title.SetCurrentValue(Arction.WPF.LightningChartUltimate.Titles.TitleBase.TextProperty, m_title.m_strTitleText);
		}



		/// <summary>
		/// The X/Y outputs are always the configured ranges, not the extent of the data points.
		/// Value extremes come only from m_data: with no array the method returns false and both
		/// values are 0, and an array with no cells returns true with minValue at double.MaxValue
		/// and maxValue at double.MinValue.
		/// </summary>
		public override bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
		{
			minX = m_dXMin;
			maxX = m_dXMax;
			minY = m_dYMin;
			maxY = m_dYMax;
            
			minValue = 0;
			maxValue = 0;

			if (m_data == null) return false;

			int sizeX = m_data.GetLength(0);
			int sizeY = m_data.GetLength(1);

			minValue = double.MaxValue;
			maxValue = double.MinValue;
			for (int jj = 0; jj < sizeY; jj++)
			{
				for (int ii = 0; ii < sizeX; ii++)
				{
					IntensityPoint dPoint = m_data[ii, jj];
                    
					if (dPoint.Value > maxValue) maxValue = dPoint.Value;
					if (dPoint.Value < minValue) minValue = dPoint.Value;
				}
			}

			return true;
		}


		internal override void RenderGradientFills(double x0, double y0, int oversampleMask, float view3dX, float view3dY)
		{

			// The pixel path rebuilds the bitmap texture on every render. The gradient path drops
			// the cached pixel texture for this oversample mode, so a later switch back to pixel
			// mode creates a fresh texture.
			if (m_bPixelRendering == true)
			{
				Generate32bitDataStrips(oversampleMask);
				RenderPixelBitmap(x0, y0, oversampleMask, view3dX, view3dY);
			}
			else
			{
				if (oversampleMask == 0)
				{
					m_textureSmall = null;
				}
				else
				{
					m_textureBig = null;
				}

				// This flag is set when PixelRendering changes; recomputing here restores point
				// coordinates that were not kept current while pixel mode was active.
				if (m_bUpdateRGBParams)
				{
					RecalculateDataCoordinates();
				}
				base.RenderGradientFills(x0, y0, oversampleMask, view3dX, view3dY);
			}
			// Runs on both paths, so the screen rectangle for this oversample mode is refreshed on
			// every render.
			CalculateRGBParams(x0, y0, oversampleMask, view3dX, view3dY);
			m_bUpdateRGBParams = false;
		}



		public override void Dispose()
		{
			base.Dispose();






			// Each texture is disposed only if present and not already disposed, and the reference
			// is cleared, so calling Dispose again skips it.
			if (m_textureSmall != null && m_textureSmall.Texture != null && m_textureSmall.Texture.IsDisposed == false)
			{
				m_textureSmall.Texture.Dispose();
				m_textureSmall.Texture = null;
			}
		
			if (m_textureBig != null && m_textureBig.Texture != null && m_textureBig.Texture.IsDisposed == false)
			{
				m_textureBig.Texture.Dispose();
				m_textureBig.Texture = null;
			}
		}



		/// <summary>
		/// Renders non-interpolated bitmap with data point in the middle of each cell.
		/// </summary>
		internal unsafe void RenderPixelBitmap(double x0, double y0, int oversampleMask, float view3dX, float view3dY)
		{
			// Nothing is drawn when none of the three data sources exists, or when the chart, its
			// renderer or its XY view is missing.
			if ((m_data == null) && (m_valuesData == null) && (m_colorsData == null)) return;

			if (m_chart == null || m_chart.m_rd == null || m_chart.m_viewXY == null) return;


			int colors_num = m_palette.m_listSteps.Count;
			int[] iClrs = new int[colors_num];
			int ii;
			for (ii = 0; ii < colors_num; ii++)
			{
				iClrs[ii] = m_palette.m_listSteps[ii].m_color.ToArgb();
			}


			int iSizeX = this.m_iSizeX, iSizeY = this.m_iSizeY;

			// Four bytes per cell, one 32-bit color or quantized value, laid out row by row with
			// rows iSizeX cells wide.
			int buffSize = 4 * iSizeY * iSizeX;
			byte[] buffer = new byte[buffSize];


			fixed (byte* pB = buffer)
			{
				if (this.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
				{
					int y, index;
					int nindex;
					for (y = 0; y < iSizeX; y++)
					{
						for (index = 0; index < iSizeY; index++)
						{
							// The byte offset is (row * width + column) * 4 and the int pointer
							// uses that offset divided by 4; for example with iSizeX 3, column 2
							// of row 1 is cell 5, byte 20.
							nindex = 4 * (index * iSizeX + y);
							if (m_colorsData != null)
							{
								// With ColumnsRows the outer color array is indexed by column,
								// otherwise by row; either way the pixel lands in the same buffer
								// cell.
								if (m_eOrder == IntensityGridValuesDataOrder.ColumnsRows)
								{
									int* asqwe = (int*)pB;
									asqwe[nindex / 4] = m_colorsData[y][index];
								}
								else
								{
									int* asqwe = (int*)pB;
									asqwe[nindex / 4] = m_colorsData[index][y];
								}
							}
							else
							{
								int* asqwe = (int*)pB;
								asqwe[nindex / 4] = ConversionRoutines.FromWPFRGB(m_data[y, index].Color);
							}
						}
					}
				}
				else if (m_fillStyle == IntensityFillStyle.Paletted && 0 < m_palette.m_listSteps.Count)
				{
                    // The span runs from the first palette step's max value to the last step's;
                    // values outside it are clamped in the workers, so every cell ends in the
                    // range 0 to fStep.
                    m_fMinValue = (float)m_palette.m_listSteps[0].m_dMaxValue;
                    m_fMaxValue = (float)m_palette.m_listSteps[m_palette.m_listSteps.Count - 1].m_dMaxValue;
                    const float fStep = 16777215.0f;

                    QuantizeValues(buffer, m_fMinValue, m_fMaxValue, fStep, iSizeX, iSizeY);
				}

				else if (m_fillStyle == IntensityFillStyle.Toned)
				{
					// Toned fill writes the same tone color into every cell, ignoring the data
					// values.
					int iStart = m_toneColor.ToArgb();
					for (int i = 0; i < buffSize; i += 4)
					{
						int* asqwe = (int*)pB;
						asqwe[i / 4] = iStart;
					}
				}
			}

			BitmapData pData = null;

			if (oversampleMask == 0)
			{
				if (m_textureSmall != null && m_textureSmall.Texture != null && m_textureSmall.Texture.IsDisposed == false)
				{
					// An existing texture is reused only when its top level matches the grid size;
					// otherwise a new texture is created from the buffer, so resizing the grid
					// never writes into a mismatched surface.
					SharpDX.Direct3D9.SurfaceDescription desc = m_textureSmall.Texture.GetLevelDescription(0);
					if (desc.Width == iSizeX && desc.Height == iSizeY)
					{
						pData = new BitmapData(m_textureSmall.Texture);
					}
				}

			}
			else
			{
				if (m_textureBig != null && m_textureBig.Texture != null && m_textureBig.Texture.IsDisposed == false)
				{
					SharpDX.Direct3D9.SurfaceDescription desc = m_textureBig.Texture.GetLevelDescription(0);
					if (desc.Width == iSizeX && desc.Height == iSizeY)
					{
						pData = new BitmapData(m_textureBig.Texture);
					}
				}
			}



			if (pData != null)
			{
				LockableResourceManager.WriteToSurface(pData.LockedObject, buffer, iSizeX, iSizeY);
			}
			else
			{
				pData = m_chart.m_rd.CreateTextureFromData(buffer, iSizeX, iSizeY);
			}


			// The texture is placed by mapping the minimum and maximum range corners to screen
			// coordinates; without both axes no render resource is made and the stored texture is
			// left as it was.
			if (this.m_axisX != null && this.m_axisY != null)
			{
				PointFloat pnt1 = this.m_chart.m_viewXY.Make3DCoords((double)this.m_dXMin, (double)this.m_dYMin, view3dX, view3dY, x0, y0, this.m_axisX, this.m_axisY);
				PointFloat pnt2 = this.m_chart.m_viewXY.Make3DCoords((double)this.m_dXMax, (double)this.m_dYMax, view3dX, view3dY, x0, y0, this.m_axisX, this.m_axisY);


				RenderResource pNewData = this.m_chart.m_rd.CreateTextureFromBitmapData(pData, pnt1.X, pnt2.X, pnt1.Y, pnt2.Y, this.m_axisX.m_bReversed, this.m_axisY.m_bReversed);
				if (oversampleMask == 0)
				{
					m_textureSmall = pNewData;
				}
				else
				{
					m_textureBig = pNewData;
				}
			}				
			
		}
		/// <summary>
		/// Work slice for one quantizing worker: grid columns iStart up to but not including iEnd,
		/// all size_y rows, n as the row stride in cells, and an optional event set when the slice
		/// is done.
		/// </summary>
		internal class ValueRenderParams
		{
			internal float fStep;
			internal int iStart;
			internal int iEnd;
			internal byte[] pBuff;
			internal int n;
			internal int size_y;
			internal ManualResetEvent eventHandle;
		}
		private void GenerateRGBEventDispatcher(object target)
		{
			// Blocks until every worker in thread pool mode has set its event; QuantizeValues
			// joins this thread to wait for the whole grid.
			ManualResetEvent[] resetEvents = target as ManualResetEvent[];
			WaitHandle.WaitAll(resetEvents);
		}
		private void QuantizeValues(byte[] buffer, float minValue, float maxValue, float stepSize, int size_x, int size_y)
		{			
			if (this.m_chart == null) return;


			// Columns are divided among as many slices as CheckProcessors reports; each slice
			// writes only its own columns of the shared buffer, so workers never touch the same
			// cell.
			ArrayProcessThreadInfo[] threadInfos = ChartTools.DivideArrayForThreads(size_x, this.m_chart.CheckProcessors());
			int threadCount = threadInfos.Length;

			bool useMultipleThreads = true;
			if(m_chart.m_renderOptions != null)
			{
				useMultipleThreads = m_chart.m_renderOptions.m_bUseThreadPool;
			}

			ManualResetEvent[] resetEvents = null;
			Thread[] mainThreads = null;
			Thread mainThread = null;

			// With m_bUseThreadPool each slice runs as a pool work item that signals its own
			// event; otherwise each slice gets a dedicated thread that is joined directly. Either
			// way the method returns only after every slice is written.
			if(useMultipleThreads)
			{
				resetEvents = new ManualResetEvent[threadCount];	
				for (int jj = 0; jj < threadCount; jj++)
				{
					resetEvents[jj] = new ManualResetEvent(false);
				}
				mainThread = new Thread(new ParameterizedThreadStart(GenerateRGBEventDispatcher));
				mainThread.Name = "LCX.SeriesXY.IntensityGridSeries.GenerateRGBEventDispatcher";
				// WaitHandle.WaitAll on several handles is not supported on an STA thread, so the
				// waiting is done on a separate MTA thread instead of the caller's.
				mainThread.SetApartmentState(System.Threading.ApartmentState.MTA);
				mainThread.Start(resetEvents);
			}
			else
			{
				mainThreads = new Thread[threadCount];
			}		

			ValueRenderParams[] renderArgs = new ValueRenderParams[threadCount];
			for (int iTrd = 0; iTrd < threadCount; iTrd++)
			{
				ValueRenderParams newArgs = new ValueRenderParams();
				newArgs.fStep = stepSize;
				newArgs.pBuff = buffer;
				newArgs.n = size_x;
				newArgs.size_y = size_y;
				newArgs.iStart = threadInfos[iTrd].StartIndex; 
				newArgs.iEnd = newArgs.iStart + threadInfos[iTrd].Count;

				renderArgs[iTrd] = newArgs;
				if(useMultipleThreads)
				{
					newArgs.eventHandle = resetEvents[iTrd];
					ThreadPool.QueueUserWorkItem(new WaitCallback(QuantizeValuesThread), newArgs);
				}
				else
				{
					newArgs.eventHandle = null;
					ParameterizedThreadStart start = new ParameterizedThreadStart(QuantizeValuesThread);
					Thread mThread = new Thread(start);
					mThread.Name = "LCX.SeriesXY.IntensityGridSeries.QuantizeValuesThread";
					mainThreads[iTrd] = mThread;
					mThread.Start(newArgs);
				}			
			}
			if (useMultipleThreads)
			{
				mainThread.Join();
			}
			else
			{
				for (int kk = 0; kk < threadCount; kk++)
				{
					mainThreads[kk].Join();
				}
			}
		}
		private unsafe void QuantizeValuesThread(object target)
		{
			ValueRenderParams rParams = (ValueRenderParams)target;
			byte[] pBuff;
			float val, step;
			int r, newIndex;
			int iStart, iEnd, n, size_y;
			iStart = rParams.iStart;
			iEnd = rParams.iEnd;
			n = rParams.n;
			size_y = rParams.size_y;
			step = rParams.fStep;
			pBuff = rParams.pBuff;
            // diff is the value width of one quantization step, so (val - min) / diff scales the
            // clamped value onto 0 to step; a value halfway between min and max maps to about half
            // of step.
            float diff = (this.m_fMaxValue - this.m_fMinValue) / step;
            fixed (byte* pB = pBuff)
            {
                if (this.m_valuesData != null && this.m_eOrder == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    for (int y = iStart; y < iEnd; y++)
                    {
                        for (int x = 0; x < size_y; x++)
                        {
                            val = (float)m_valuesData[y][x];
                            // Same cell layout as RenderPixelBitmap: column y and row x go to int
                            // index x * n + y.
                            newIndex = 4 * (x * n + y);
                            
							if( val > this.m_fMaxValue)
							{ 
								val = m_fMaxValue; 
							}
							if( val < this.m_fMinValue)
							{ 
								val = m_fMinValue; 
							}

                            r = (int)((val - this.m_fMinValue) / diff);
                            
                            // Guards the top of the scale, where rounding in the float division
                            // could push r past step.
                            if (r > step)
                            {
                                r = (int)step;
                            }
                            int* asqwe = (int*)pB;
                            asqwe[newIndex / 4] = r;
                        }
                    }
                }



				else if(this.m_valuesData != null && this.m_eOrder == IntensityGridValuesDataOrder.RowsColumns)
				{
					for(int y = iStart; y < iEnd; y++)
					{
						for(int x = 0; x < size_y; x++)
						{
							// In RowsColumns order the outer array is indexed by row, so the
							// indices are swapped while the output cell stays the same.
							val = (float)m_valuesData[x][y];
							newIndex = 4 * (x * n + y);
							
							if( val > this.m_fMaxValue)
							{ 
								val = m_fMaxValue; 
							}
							if( val < this.m_fMinValue)
							{ 
								val = m_fMinValue; 
							}

							r = (int)((val - this.m_fMinValue) / diff);
							
							if(r > step)
							{
								r = (int)step; 
							}
							int* asqwe = (int*)pB;
							asqwe[newIndex / 4] = r;
						}
					}
				}
				else
				{
					for (int y = iStart; y < iEnd; y++)
					{
						for (int x = 0; x < size_y; x++)
						{
							// With no value arrays the values come from m_data, which is indexed
							// column first.
							val = (float)m_data[y, x].Value;
							newIndex = 4 * (x * n + y);
							
							if( val > this.m_fMaxValue)
							{ 
								val = m_fMaxValue; 
							}
							if( val < this.m_fMinValue)
							{ 
								val = m_fMinValue; 
							}

                            r = (int)((val - this.m_fMinValue) / diff);
							
							if(r > step)
							{
								r = (int)step;
							}
							int* asqwe = (int*)pB;
							asqwe[newIndex / 4] = r;
						}
					}
				}
				// Only pool work items carry an event; dedicated threads are waited on by Join
				// instead.
				if(rParams.eventHandle != null)
				{
					rParams.eventHandle.Set();
				}
			}
		}
		internal void RecalculateDataCoordinates()
		{
			int width = 0;
			int height = 0;
			// With no data array width and height stay 0 and the loops do nothing.
			if (this.m_data != null)
			{
				width = m_data.GetLength(0);
				height = m_data.GetLength(1);
			}
			
			{
				int y, x;				
				for (y = 0; y < height; y++)
				{
					for (x = 0; x < width; x++)
					{
						if(width > 1)
						{
							// Points are spaced evenly so the first column sits on m_dXMin and the
							// last on m_dXMax; for example with width 5 over 0 to 100, column 2
							// gets 0 + 2 * 100 / 4 = 50. A single column is placed at the minimum
							// to avoid dividing by zero.
							m_data[x, y].X = this.m_dXMin + x * (this.m_dXMax - this.m_dXMin) / (width - 1);
						}
						else
						{
							m_data[x, y].X = this.m_dXMin;
						}
						if(height > 1)
						{
							m_data[x, y].Y = this.m_dYMin + y * (this.m_dYMax - this.m_dYMin) / (height - 1);
						}
						else
						{
							m_data[x, y].Y = this.m_dYMin;
						}
					}
				}
			}
		}
		public override void CreateNewDataArray(int sizeX, int sizeY)
		{
			base.CreateNewDataArray(sizeX, sizeY);
			// A freshly created array gets its X/Y coordinates at once, except in pixel mode where
			// they are not used.
			if (m_bPixelRendering == false)
			{
				RecalculateDataCoordinates();
			}
		}
		private void CalculateRGBParams(double x0, double y0, int oversampleMask, float view3dX, float view3dY)
		{
			if((m_chart == null) || (m_chart.m_viewXY == null)) return;		
			
			if(this.m_axisX == null || this.m_axisY == null) return;
		
			PointFloat ptMin = m_chart.m_viewXY.Make3DCoords((double)this.m_dXMin, (double)this.m_dYMin, view3dX, view3dY, x0, y0, this.m_axisX, this.m_axisY);
			PointFloat ptMax = m_chart.m_viewXY.Make3DCoords((double)this.m_dXMax, (double)this.m_dYMax, view3dX, view3dY, x0, y0, this.m_axisX, this.m_axisY);
			
			// The mapped corners are ordered so the rectangle always has non-negative width and
			// height, even when an axis is reversed; for example corners (300, 50) and (100, 200)
			// give x 100, y 50, width 200, height 150.
			float minX = ptMin.X;	if( ptMax.X < minX ) minX = ptMax.X;
			float maxX = ptMin.X;	if( ptMax.X > maxX ) maxX = ptMax.X;
			float minY = ptMin.Y;	if( ptMax.Y < minY ) minY = ptMax.Y;
			float maxY = ptMin.Y;	if( ptMax.Y > maxY ) maxY = ptMax.Y;

			RectangleF rect = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			if(oversampleMask == 0)
			{
				m_rectRangeSmall = rect;
			}
			else
			{
				m_rectRangeBig = rect;
			}
		}
	}
}
