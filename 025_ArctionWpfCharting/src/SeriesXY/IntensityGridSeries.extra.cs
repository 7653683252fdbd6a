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
	using System.ComponentModel;
	using System.Windows;
	using D = Arction.Wpf.Charting.LightningChart;
	using F = System.Math;
	#endregion

	#region IntensityGridSeries

	/// <summary>
	/// IntensityGridSeries.
	/// </summary>
	public partial class IntensityGridSeries
	{
		#region Public Properties (5) 

		/// <summary>
		/// Maximum X range value.
		/// </summary>
		[Description("Maximum X range value.")]
		[DefaultValue(typeof(double), "100")]
		public double RangeMaxX
		{
			get
			{
				return m_dXMax;
			}
			set
			{
				// Setting one bound never swaps or validates it; min may end up above max until
				// the other bound is set. Use SetRangesXY for a checked update.
				m_dXMax = value;
				// Without data there is nothing to place, so both the update and the event are
				// skipped.
				if (m_data != null)
				{
					if (!m_bPixelRendering)
					{
						UpdateRange();
					}
					// Only this setter flags both draw-data slots for release. The other range
					// setters rely on the BoundsChanged event alone.
					m_unallocateDrawData[0] = true;
					m_unallocateDrawData[1] = true;

					TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
				}
			}
		}// RangeMaxX 

		/// <summary>
		/// Minimum X range value.
		/// </summary>
		[Description("Minimum X range value.")]
		[DefaultValue(typeof(double), "0")]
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
						UpdateRange();
					}

					TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
				}
			}
		}// RangeMinX 

		/// <summary>
		/// Maximum Y range value.
		/// </summary>
		[Description("Maximum Y range value.")]
		[DefaultValue(typeof(double), "100")]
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
						UpdateRange();
					}

					TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
				}
			}
		}// RangeMaxY 

		/// <summary>
		/// Minimum Y range value.
		/// </summary>
		[Description("Minimum Y range value.")]
		[DefaultValue(typeof(double), "0")]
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
						UpdateRange();
					}

					TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
				}
			}
		}// RangeMinY 

		/// <summary>
		/// Render as non-interpolated bitmap, data point in the middle of each cell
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
				// Points are not moved here; the range update is deferred to the next
				// PrepareDataForDrawY so the mode change and placement happen in one pass.
				m_bStatusUpdateRange = true;
				TriggerAppearanceEvent(this, this, AppearanceChangeKind.BoundsChanged, "");
			}
		}// PixelRendering 
		#endregion 

		#region Public Overrides (1) 

		/// <summary>
		/// Creates new float empty data array.
		/// Note that this clear previous data.
		/// </summary>
		/// <param name="sizeX">X matrix size.</param>
		/// <param name="sizeY">Y matrix size.</param>
		public override void CreateNewDataArray(int sizeX, int sizeY)
		{
			base.CreateNewDataArray(sizeX, sizeY);
			
			// Fresh points get evenly spread X and Y at once in interpolated mode; pixel mode
			// leaves them as the base created them.
			if (!m_bPixelRendering)
			{
				// Update X and Y arrays.
				UpdateRange();
			}
		}// CreateNewDataArray() 
		#endregion

		#region Internal Methods (1)

		/// <summary>
		/// Spreads the data points evenly over the X and Y ranges.
		/// </summary>
		internal void UpdateRange()
		{
			int xsizeM1 = 0;
			int ysizeM1 = 0;
			if (m_data != null)
			{
				xsizeM1 = this.m_data.GetLength(0);
				ysizeM1 = this.m_data.GetLength(1);

				for (int iy = 0; iy < ysizeM1; iy++)
				{
					for (int ix = 0; ix < xsizeM1; ix++)
					{
						// With a single column every point sits at the minimum; this also avoids
						// dividing by zero. Example: 11 columns over 0..100 gives X = 0, 10, …,
						// 100.
						if (xsizeM1 > 1)
						{
							m_data[ix, iy].X = m_dXMin + ((ix) * (m_dXMax - m_dXMin) / (xsizeM1 - 1));
						}
						else
						{
							m_data[ix, iy].X = m_dXMin;
						}


						// Y follows the same rule: one row means Y equals the minimum, otherwise
						// equal steps of (max - min) / (rows - 1).
						if (ysizeM1 > 1)
						{
							m_data[ix, iy].Y = m_dYMin + (iy) * (this.m_dYMax - this.m_dYMin) / (ysizeM1 - 1);
						}
						else
						{
							m_data[ix, iy].Y = m_dYMin;
						}
					}
				}
			}
		}// UpdateRange() 
		#endregion
	}
	#endregion IntensityGridSeries
}
