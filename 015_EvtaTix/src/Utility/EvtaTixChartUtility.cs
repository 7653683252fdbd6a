using System;
using System.Linq;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using EvtaTix.Ascent.Common.Wpf.Utility;

namespace EvtaTix.Utility
{
    /// <summary>
    /// Provided for compatibility with advanced scripting users
    /// </summary>
    public static class EvtaTixChartUtility
    {
        /// <summary>
        /// Creates a chart with the deployment key, its first X and Y axis and the theme (Print).
        /// The chart is left between BeginUpdate and EndUpdate: the caller adds its series, applies
        /// the theme and ends the update.
        /// </summary>
        public static void CreateChart(LightningChartOptions options, out LightningChart chart, out LightningChartTheme theme, out AxisX xAxis, out AxisY yAxis)
        {
            chart = LightningChartHelper.GetLightningChart();
            chart.BeginUpdate();
            theme = LightningChartTheme.Create();

            chart.Title.Text = options.ChartTitle ?? string.Empty;
            chart.Title.Visible = options.ChartTitle != null;

            xAxis = chart.ViewXY.XAxes[0];
            yAxis = chart.ViewXY.YAxes[0];

            if (!options.AllowUserZoom)
            {
                chart.ViewXY.ZoomPanOptions.LeftMouseButtonAction = MouseButtonAction.None;
                chart.ViewXY.ZoomPanOptions.RightMouseButtonAction = MouseButtonAction.None;
                chart.ViewXY.ZoomPanOptions.MouseWheelZooming = MouseWheelZooming.Off;
            }

            if (options.AllowUserHorizontalScroll)
            {
                chart.HorizontalScrollBars.Add(new HorizontalScrollBar(chart));
            }

            // A stored recording is shown whole; only the live trace scrolls.
            if (options.Review)
            {
                xAxis.ScrollMode = XAxisScrollMode.None;
            }
        }

        /// <summary>
        /// Apply user settings such as line color for trace, x-axis banding
        /// Call after changing x axis, scrolling, or exercise times
        /// </summary>
        public static void ApplyUserGraphSettings(LightningChart chart)
        {
            // Every setting sits between BeginUpdate and EndUpdate so the chart redraws once, not
            // once per property.
            chart.BeginUpdate();

            // Hide all strips
            chart.ViewXY.AxisLayout.AxisGridStrips = Arction.Wpf.Charting.XYAxisGridStrips.None;

            // X Axis Banding
            if (LocalAppSettings.Current.XAxisBanding)
            {
                chart.ViewXY.XAxes[0].MajorGrid.Visible = true;
                chart.ViewXY.XAxes[0].MajorGrid.Color = System.Windows.Media.Colors.Gray;
                chart.ViewXY.XAxes[0].MajorGrid.Pattern = Arction.RenderingDefinitions.LinePattern.Solid;
                // One major division per x-axis unit draws a vertical gridline at every whole unit
                // of time.
                chart.ViewXY.XAxes[0].MajorDiv = 1.0;
            }

            // Trace Line Color
            if (chart.ViewXY.PointLineSeries.Any())
            {
                // Only the first series of each kind takes the user color; further series keep
                // their own.
                chart.ViewXY.PointLineSeries[0].LineStyle.Color = LocalAppSettings.Current.LineColor;
            }
            if (chart.ViewXY.SampleDataSeries.Any())
            {
                chart.ViewXY.SampleDataSeries[0].LineStyle.Color = LocalAppSettings.Current.LineColor;
            }

            chart.EndUpdate();

        }

        /// <summary>
        /// Supports autoscaling by resetting the min max range of the axis.
        /// </summary>
        /// <remarks>The range keeps its size and is centered on the median of the visible samples.</remarks>
        public static void MakeChartYScaleIdeal(LightningChart chart)
        {
            var xaxis = chart.ViewXY.XAxes[0];
            var yaxis = chart.ViewXY.YAxes[0];

            // The current span is kept. Only the center moves, so the user's vertical zoom
            // survives autoscaling.
            var scaleRange = yaxis.Maximum - yaxis.Minimum;

            double sampleRate = chart.ViewXY.SampleDataSeries.Any()
                ? chart.ViewXY.SampleDataSeries[0].SamplingFrequency
                : PointLineSampleRate(chart);

            // Visible x span times sample rate gives the number of visible samples. For example, 4
            // units at 252 Hz is 1008 samples.
            double appliedZoom = (xaxis.Maximum - xaxis.Minimum) * sampleRate;

            float[] samples;

            var startIndex = (int)(xaxis.Minimum * sampleRate);
            var count = (int)appliedZoom;

            if (chart.ViewXY.SampleDataSeries.Any())
            {
                // Our first series is the ECG. 
                var pointCount = chart.ViewXY.SampleDataSeries[0].PointCount;
                // When the visible window runs past the recorded data, the last count samples are
                // used instead, so the view follows the newest data.
                if (pointCount >= startIndex + count)
                {
                    samples = chart.ViewXY.SampleDataSeries[0].SamplesSingle.Skip(startIndex).Take(count).ToArray();
                }
                else
                {
                    // Chart is not zoomed in and is showing the entire dataset, so we take from the end.
                    samples = chart.ViewXY.SampleDataSeries[0].SamplesSingle.Skip(pointCount - count).Take(count).ToArray();
                }
            }
            else if (chart.ViewXY.PointLineSeries.Any())
            {
                var pointCount = chart.ViewXY.PointLineSeries[0].Points.Length;

                var samplesTemp = pointCount >= startIndex + count
                    ? chart.ViewXY.PointLineSeries[0].Points.Skip(startIndex).Take(count)
                    : chart.ViewXY.PointLineSeries[0].Points.Skip(pointCount - count).Take(count).ToArray();

                samples = samplesTemp.Select(b => (float)b.Y).ToArray();
            }
            else
            {
                throw new Exception("Unsupported series");
            }
            
            // Sorts and takes index (n-1)/2, which is the lower median for an even count. For
            // example, 6 samples gives index 2. With no samples it falls back to 512.
            var median = samples.Any() ? samples.OrderBy(b=>b).Skip((samples.Length - 1)/2).Take(1).Single() : 512f;

            // A median that truncates to 0 (anything between -1 and 1) is handled like no data and
            // replaced by 512.
            if ((int) median == 0)
            {
                median = 512;
            }

            yaxis.SetRange(median - (scaleRange / 2), median + (scaleRange / 2));
        }

        /// <summary>
        /// Points per x-axis unit of the first point-line series, from the spacing of its first two points.
        /// </summary>
        private static double PointLineSampleRate(LightningChart chart)
        {
            if (!chart.ViewXY.PointLineSeries.Any() || chart.ViewXY.PointLineSeries[0].Points.Length < 2)
            {
                return 0;
            }
            var points = chart.ViewXY.PointLineSeries[0].Points;
            return 1.0 / (points[1].X - points[0].X);
        }
    }
}
