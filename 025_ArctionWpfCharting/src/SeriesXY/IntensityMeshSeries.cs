namespace Arction.Wpf.Charting.SeriesXY
{
	#region using
	using A;
	using System;
	using Arction.RenderingDefinitions;
	using System.ComponentModel;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting;
	using System.Windows;
	#endregion

	#region IntensityMeshSeries

	/// <summary>
	/// Interpolated surface series.
	/// </summary>
	[Serializable]
	[Description("Intensity mesh series.")]
	public partial class IntensityMeshSeries : IntensitySeriesBase
	{
		#region Constructors (2) 

		/// <summary>
		/// Constructs IntensityMeshSeries.
		/// </summary>
		public IntensityMeshSeries()
		{
			Construct();
		}

		/// <summary>
		/// Constructs IntensityMeshSeries.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="axisX"></param>
		/// <param name="axisY"></param>
		public IntensityMeshSeries(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			this.m_axisY = axisY;
			this.m_axisX = axisX;

			this.ConfigureDefaultPalette(owner);
			Construct();
		}

		#endregion 

		#region Protected Overrides (3) 

		/// <summary>
		/// Called by the Dispose methods of derived classes.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}// Dispose() 

		/// <summary>
		/// Constructs the IntensityMeshSeries.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			m_title.m_strTitleText = DM.C(50695);
		}// Construct() 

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
			// With no data, all bounds and values are reported as zero and false is returned.
			minX = 0;
			maxX = 0;
			minY = 0;
			maxY = 0;
			minValue = 0;
			maxValue = 0;

			if (m_data == null)
			{
				return false;
			}

			// Unlike the grid series, X and Y bounds come from the points themselves, since mesh
			// points are placed freely.
			int xSizeM1 = m_data.GetLength(0);
			int ySizeM1 = m_data.GetLength(1);

			minValue = double.MaxValue;
			maxValue = double.MinValue;

			// A 0-size array leaves these at double.MaxValue / double.MinValue while still
			// returning true.
			minX = double.MaxValue;
			maxX = double.MinValue;

			minY = double.MaxValue;
			maxY = double.MinValue;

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

					if (pt.X > maxX)
					{
						maxX = pt.X;
					}

					if (pt.X < minX)
					{
						minX = pt.X;
					}

					if (pt.Y > maxY)
					{
						maxY = pt.Y;
					}

					if (pt.Y < minY)
					{
						minY = pt.Y;
					}
				}
			}
			return true;
		}// GetMinimumsAndMaximums() 
		#endregion 
		#region Internal Methods (1)
		/// <summary>
		/// Maps the intensity fill style onto the surface-mesh style. Paletted maps to PalettedByY,
		/// and None or any unlisted style gives None.
		/// </summary>
		internal static SurfaceFillStyle GetSurfaceMeshFillStyle(IntensitySeriesBase surfaceSeries)
		{
			SurfaceFillStyle m_surfaceMeshFillStyle = SurfaceFillStyle.None;

			switch (surfaceSeries.m_fillStyle)
			{
				case IntensityFillStyle.FromSurfacePoints:
					m_surfaceMeshFillStyle = SurfaceFillStyle.FromSurfacePoints;
					break;
				case IntensityFillStyle.Paletted:
					m_surfaceMeshFillStyle = SurfaceFillStyle.PalettedByY;
					break;
				case IntensityFillStyle.Toned:
					m_surfaceMeshFillStyle = SurfaceFillStyle.Toned;
					break;
				case IntensityFillStyle.None:
					break;
			}

			return m_surfaceMeshFillStyle;
		}// GetSurfaceMeshFillStyle() 
		#endregion
	} // IntensityMeshSeries 
	#endregion
}
