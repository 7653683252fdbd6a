/*
 * Holds an intensity series as a 2-D grid of points, each with its own X, Y and value. Both
 * constructors end in Construct, which sets the default title text in the field and in the
 * matching dependency property. The axis constructor first stores the axes and calls PVB with the
 * owner. GetMinimumsAndMaximums scans every grid cell for the data bounds, and a static helper
 * translates the series fill style into a surface fill style.
 */
using A;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Arction.WPF.LightningChartUltimate.SeriesXY
{
    /// <summary>
    /// Intensity mesh series.
    /// </summary>
    [Serializable]
    [Description("Intensity mesh series.")]
    public class IntensityMeshSeries : IntensitySeriesBase
    {
        public IntensityMeshSeries()
        {
            Construct();
        }

        public IntensityMeshSeries(Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            this.JB = axisY;
            this.IB = axisX;
            PVB(owner);
            Construct();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~IntensityMeshSeries()
        {
            // The finalizer releases the static buffers at indices 0 and 1. It runs on the
            // finalizer thread at collection time.
            DisposeStaticBuffers(0);
            DisposeStaticBuffers(1);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            // base.Construct runs first, so this title text replaces any text set there.
            // SetCurrentValue updates the dependency property's effective value without replacing
            // its value source, such as a binding.
            this.m_title.m_strTitleText = DK.B(12930);
            this.m_title.SetCurrentValue(Arction.WPF.LightningChartUltimate.Titles.TitleBase.TextProperty, m_title.m_strTitleText);
        }

        /// <summary>
        /// Get data point series minimum and maximum X, Y and Value coordinates.
        /// </summary>
        /// <param name="minX">Result: Minimum value X coordinate.</param>
        /// <param name="maxX">Result: Maximum value X coordinate.</param>
        /// <param name="minY">Result: Minimum value Y coordinate.</param>
        /// <param name="maxY">Result: Maximum value Y coordinate.</param>
        /// <param name="minValue">Result: Minimum value.</param>
        /// <param name="maxValue">Result: Maximum value.</param>
        /// <returns>True if valid data found in data set.</returns>
        public override bool GetMinimumsAndMaximums(out double minX, out double maxX,
            out double minY, out double maxY,
            out double minValue, out double maxValue)
        {
            minX = 0.0;
            maxX = 0.0;
            minY = 0.0;
            maxY = 0.0;
            minValue = 0.0;
            maxValue = 0.0;

            // A null grid returns false with every bound left at 0.
            if (this.m_data == null)
            {
                return false;
            }

            int iUnitsX = this.m_data.GetLength(0);
            int iUnitsY = this.m_data.GetLength(1);

            // Each minimum starts at the largest double and each maximum at the smallest, so the
            // first point scanned replaces all of them.
            minValue = double.MaxValue;
            maxValue = double.MinValue;
            minX = double.MaxValue;
            maxX = double.MinValue;
            minY = double.MaxValue;
            maxY = double.MinValue;

            for (int i = 0; i < iUnitsX; i++)
            {
                for (int j = 0; j < iUnitsY; j++)
                {
                    // For values 3, −1, 5 and 0 in a 2×2 grid, the scan ends with minValue −1 and
                    // maxValue 5.
                    IntensityPoint point = m_data[i, j];

                    // The min and max tests are separate ifs, not else-if, so one point can set
                    // both bounds: a 1×1 grid with X = 4 gives minX = maxX = 4. A NaN coordinate
                    // fails every comparison and never changes a bound.
                    if (point.Value > maxValue)
                    {
                        maxValue = point.Value;
                    }

                    if (point.Value < minValue)
                    {
                        minValue = point.Value;
                    }

                    if (point.X > maxX)
                    {
                        maxX = point.X;
                    }

                    if (point.X < minX)
                    {
                        minX = point.X;
                    }

                    if (point.Y > maxY)
                    {
                        maxY = point.Y;
                    }

                    if (point.Y < minY)
                    {
                        minY = point.Y;
                    }
                }
            }

            return true;
        }

        internal static SurfaceFillStyle GetSurfaceMeshFillStyle(IntensitySeriesBase surfaceSeries)
        {
            SurfaceFillStyle eStyle = SurfaceFillStyle.None;

            // Only FromSurfacePoints, Paletted and Toned have matches. Any other fill style yields
            // SurfaceFillStyle.None.
            switch (surfaceSeries.m_fillStyle)
            {
                case IntensityFillStyle.FromSurfacePoints:
                    eStyle = SurfaceFillStyle.FromSurfacePoints;
                    break;
                case IntensityFillStyle.Paletted:
                    eStyle = SurfaceFillStyle.Paletted;
                    break;
                case IntensityFillStyle.Toned:
                    eStyle = SurfaceFillStyle.Toned;
                    break;
            }

            return eStyle;
        }
    }
}
