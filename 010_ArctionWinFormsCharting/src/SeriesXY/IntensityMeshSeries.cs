namespace Arction.WinForms.Charting.SeriesXY
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Security.Permissions;
	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.RenderingEngine;
	using Arction.RenderingEngine9;
	using Arction.RenderingEngine11;
	using Arction.RenderingDefinitions;
	using Arction.Licensing;

	/// <summary>
	/// Intensity mesh series.
	/// </summary>
	[Serializable()]
	[Description("Intensity mesh series.")]
	public partial class IntensityMeshSeries : IntensitySeriesBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public IntensityMeshSeries()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner View XY.</param>
		/// <param name="axisX">X Axis for new series.</param>
		/// <param name="axisY">Y Axis for new series.</param>
		public IntensityMeshSeries(ViewXY owner, AxisX axisX, AxisY axisY)
		: base(owner)
		{
			EP = axisY;
			DP = axisX;
			OAE(owner);
			Construct();
		}

		/// <summary>
		/// Dispose the resources in use.
		/// </summary>
		/// <param name="disposing">Indicates does this method call come from a Dispose method (its value is true) or from a finalizer (its value is false).</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize default values.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			m_title.m_strTitleText = global::A.HM.C(54520);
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
			// Unlike the grid series, the X and Y bounds come from the point coordinates, because
			// mesh points can sit anywhere.
			minX = 0;
			maxX = 0;
			minY = 0;
			maxY = 0;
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

			// These start values are replaced by the first point. An empty dimension leaves them
			// inverted while still returning true.
			minValue = Double.MaxValue;
			maxValue = Double.MinValue;
			minX = Double.MaxValue;
			maxX = Double.MinValue;
			minY = Double.MaxValue;
			maxY = Double.MinValue;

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
		}

        /// <summary>
        /// Resolve surface fill style from intensity fill style.
        /// </summary>
        /// <param name="baseSeries">Series whose fill style is resolved.</param>
        /// <returns>Matching surface fill style.</returns>
        internal static SurfaceFillStyle QYD(IntensitySeriesBase baseSeries)
        {
            SurfaceFillStyle result = SurfaceFillStyle.None;
            switch (baseSeries.m_fillStyle)
            {
                case IntensityFillStyle.FromSurfacePoints:
                    result = SurfaceFillStyle.FromSurfacePoints;
                    break;
                case IntensityFillStyle.Paletted:
                    // The paletted intensity style maps to a surface palette keyed by Y.
                    result = SurfaceFillStyle.PalettedByY;
                    break;
                case IntensityFillStyle.Toned:
                    result = SurfaceFillStyle.Toned;
                    break;
                case IntensityFillStyle.None:
                // Any style without a match falls back to no fill.
                default:
                    break;
            }
            return result;
        }
	}
}
