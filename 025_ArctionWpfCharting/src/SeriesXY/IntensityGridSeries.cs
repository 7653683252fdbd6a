namespace Arction.Wpf.Charting.SeriesXY
{
	#region using
	using A;
	using Arction.RenderingDefinitions;
	using Arction.Wpf.Charting;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting.Views.ViewXY;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows;
	using D = Arction.Wpf.Charting.LightningChart;
	using F = System.Math;
	#endregion

	#region IntensityGridSeries
	/// <summary>
	/// IntensityGridSeries. IntensitySeries created from matrix IntensityPoints. 
	/// </summary>
	[Serializable]
	[Description("Intensity grid series.")]
	public partial class IntensityGridSeries : IntensitySeriesBase
	{
		#region Constructors (2) 

		/// <summary>
		/// Constructs IntensityGridSeries.
		/// </summary>
		public IntensityGridSeries()
		{
			Construct();
		}

		/// <summary>
		/// Constructs IntensityGridSeries.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="axisX"></param>
		/// <param name="axisY"></param>
		public IntensityGridSeries(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// Axes are stored before Construct so the base construction already sees them; the
			// parameterless constructor leaves both unset, and drawing code skips work while they
			// are null.
			this.m_axisY = axisY;
			this.m_axisX = axisX;

			// The palette is configured from the owner view before Construct, so it is never built
			// when there is no owner.
			this.ConfigureDefaultPalette(owner);
			Construct();
		}

		#endregion 

		#region Protected Overrides (2) 

		/// <summary>
		/// Construct.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			base.m_title.m_strTitleText = DM.C(50666);
		}

		/// <summary>
		/// Called by Dispose methods of derived classes.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only managed disposal releases the draw data; the fields are nulled on both
				// paths so a finalizer pass never touches them again.
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_pixelTextureDrawData);
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_subPixelTextureDrawData);
			}
			m_pixelTextureDrawData = null;
			m_subPixelTextureDrawData = null;
			base.Dispose(disposing);
		}// Dispose() 
		#endregion 

		#region Public Methods (2) 

		/// <summary>
		/// Resets the minimum and maximum X and Y range values.
		/// </summary>
		/// <param name="minX">Minimum value</param>
		/// <param name="maxX">Maximum value</param>
		/// <param name="minY">Minimum value</param>
		/// <param name="maxY">Maximum value</param>
		public void SetRangesXY(double minX, double maxX, double minY, double maxY)
		{
			// Reversed bounds are swapped, so after this call min is always no greater than max on
			// both axes. For example (100, 0) is stored as 0..100.
			if (minX > maxX)
			{
				double swap = maxX;
				maxX = minX;
				minX = swap;
			}
			this.m_dXMin = minX;
			this.m_dXMax = maxX;

			if (minY > maxY)
			{
				double swap = maxY;
				maxY = minY;
				minY = swap;
			}

			this.m_dYMin = minY;
			this.m_dYMax = maxY;

			// Pixel rendering places the texture from the range itself, so point X and Y need
			// recomputing only in interpolated mode.
			if (!m_bPixelRendering)
			{
				this.UpdateRange();
			}

			this.TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
		}

		/// <summary>
		/// Returns true if values defined. Override this method in derivative series.
		/// </summary>
		/// <param name="minX">Returned minimum X value</param>
		/// <param name="maxX">Returned maximum X value</param>
		/// <param name="minY">Returned minimum Y value</param>
		/// <param name="maxY">Returned maximum Y value</param>
		/// <param name="minValue">Returned minimum value</param>
		/// <param name="maxValue">Returned maximum value</param>
		public override bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
		{
			minX = m_dXMin;
			maxX = m_dXMax;
			minY = m_dYMin;
			maxY = m_dYMax;
			// With no data the value range is reported as 0..0 and false is returned, while X and
			// Y still carry the set ranges.
			minValue = 0;
			maxValue = 0;

			if (m_data == null)
			{
				return false;
			}

			// These are the full dimension lengths, not lengths minus one. A 0 by N array leaves
			// the loops empty and returns true with min double.MaxValue and max double.MinValue.
			int xSizeM1 = m_data.GetLength(0);
			int ySizeM1 = m_data.GetLength(1);

			minValue = double.MaxValue;
			maxValue = double.MinValue;

			for (int index1 = 0; index1 < xSizeM1; index1++)
			{
				for (int index2 = 0; index2 < ySizeM1; index2++)
				{
					IntensityPoint pt = m_data[index1, index2];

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
		}// GetMinimumsAndMaximums() 
		#endregion 

		#region Internal Overrides (2) 

		/// <summary>
		/// Releases the draw data.
		/// </summary>
		/// <param name="all"></param>
		internal override void UnallocateDrawYasBufferData(bool all = false)
		{
			// Palette colour objects are disposed only on a full release; a partial release leaves
			// them for the next draw.
			if (all)
			{
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_pixelTextureDrawData);
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_subPixelTextureDrawData);

				if (m_lowPaletteColorValue != null)
				{
					m_lowPaletteColorValue.Dispose();
				}

				if (m_highPaletteColorValue != null)
				{
					m_highPaletteColorValue.Dispose();
				}
			}

			base.UnallocateDrawYasBufferData(all);
		}// UnallocateDrawYasBufferData() 

		/// <summary>
		/// Called during painting. Used to prepare data to be drawn.
		/// </summary>
		/// <param name="viewMinXValue"></param>
		/// <param name="viewMaxXValue"></param>
		/// <param name="subpixelX"></param>
		/// <param name="subpixelY"></param>
		/// <param name="subpixelDevider"></param>
		internal override void PrepareDataForDrawY(double viewMinXValue, double viewMaxXValue, int subpixelDevider, float subpixelX, float subpixelY)
		{
			// Pixel mode builds its own texture, so the base interpolated preparation is skipped
			// entirely.
			if (m_bPixelRendering)
			{
				RenderAsPixelRendering(viewMinXValue, viewMaxXValue, subpixelDevider, subpixelX, subpixelY);
			}
			else
			{
				// Switching to interpolated drawing releases the texture for this pass kind, so a
				// stale pixel texture is not drawn over the mesh. Divider 0 is the normal pass;
				// nonzero is the sub-pixel pass.
				if (subpixelDevider == 0)
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_pixelTextureDrawData);
				}
				else
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_subPixelTextureDrawData);
				}

				// A range update left pending by the PixelRendering setter is applied here, before
				// base preparation reads point X and Y.
				if (m_bStatusUpdateRange)
				{
					this.UpdateRange();
				}
				base.PrepareDataForDrawY(viewMinXValue, viewMaxXValue, subpixelDevider, subpixelX, subpixelY);
			}
			// Clip bounds are refreshed on every pass in both modes, and only after that is the
			// pending flag cleared.
			MaintainDrawClipBounds(subpixelX, subpixelY, viewMinXValue, viewMaxXValue, subpixelDevider);
			m_bStatusUpdateRange = false;
		}// PrepareDataForDrawY() 
		#endregion 

		#region Internal Fields (14) 

		/// <summary>
		/// Texture drawdata.
		/// </summary>
		[NonSerialized]
		internal Arction.RenderingEngine.DrawData m_pixelTextureDrawData = null;

		/// <summary>
		/// Texture drawdata.
		/// </summary>
		[NonSerialized]
		internal Arction.RenderingEngine.DrawData m_subPixelTextureDrawData = null;

		/// <summary>
		/// Range update pending.
		/// </summary>
		[NonSerialized]
		internal bool m_bStatusUpdateRange = false;

		/// <summary>
		/// Low palette color value.
		/// </summary>
		[NonSerialized]
		internal QC m_lowPaletteColorValue = null;

		/// <summary>
		/// High palette color value.
		/// </summary>
		[NonSerialized]
		internal QC m_highPaletteColorValue = null;

		/// <summary>
		/// Low value by palette.
		/// </summary>
		[NonSerialized]
		internal float m_paletteMinimumValue = 0;

		/// <summary>
		/// High palette.
		/// </summary>
		[NonSerialized]
		internal float m_paletteMaximumValue = 0;

		/// <summary>
		/// Contains all x divided grid cell bounds.
		/// </summary>
		[NonSerialized]
		internal List<RectangleF> m_gridDrawClipBoundsList = new List<RectangleF>();

		/// <summary>
		/// Grid bounds of sub-pixel drawing.
		/// </summary>
		[NonSerialized]
		internal RectangleF m_gridSubDrawClipBounds;

		/// <summary>
		/// Minimum x range.
		/// </summary>
		internal double m_dXMin = 0;

		/// <summary>
		/// Maximum x range value.
		/// </summary>
		internal double m_dXMax = 100;

		/// <summary>
		/// Minimum y range.
		/// </summary>
		internal double m_dYMin = 0;

		/// <summary>
		/// Maximum y range value.
		/// </summary>
		internal double m_dYMax = 100;

		/// <summary>
		/// Set to true to renderer as non-interpolated pixel bitmap.
		/// </summary>
		internal bool m_bPixelRendering = false;
		#endregion 
	}// IntensityGridSeries 
	#endregion IntensityGridSeries
}
