using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI.Core;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    /// <summary>
    /// The frame's point-line series step (SXC, which runs DrawPointLineSeries) and its draw of the axis' series (QXC)
    /// on a 500 x 360 chart (X 0..10, Y 0..100, margins 0) with the GDI engine: a 100-point PointLineSeries (point i at
    /// X i / 10, value i) or a 100-sample SampleDataSeries (10 per unit, sample i of value i), as the frame calls them
    /// (part 0, the X axis' minimum as the value offset, no cache reset). Point i stands at x (X - minimum) * 49.9,
    /// y 359 - 3.59 * value.
    /// </summary>
    public class PointLineFrameTests
    {
        /// <summary>Frame 1 hands the engine one line through the 100 points, from (0, 359) to (494, 3.59) (the point-line
        /// series' solve cuts y to the pixel: 3).</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FirstFrameHandsTheEngineOneLineThroughEveryPoint(bool samples)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                PointLineSeriesBase series = chart.Series(samples, 100, true, false);

                List<GdiDrawData> lines = chart.Frame(series).Where(DrawnChart.IsLine).ToList();

                Assert.Single(lines);
                Assert.Equal(100, lines[0].Points.Count);
                Assert.Equal(new PointF(0, 359), lines[0].Points[0]);
                Assert.Equal(494, lines[0].Points[99].X);
                Assert.InRange(lines[0].Points[99].Y, 3, 3.59f);
            }
        }

        /// <summary>With points shown (the line hidden and shown), frame 1 hands the engine 100 markers, one at each point.</summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void FirstFrameHandsTheEngineAMarkerAtEveryPoint(bool samples, bool lineVisible)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                PointLineSeriesBase series = chart.Series(samples, 100, lineVisible, true);

                List<GdiDrawData> markers = chart.Frame(series).Where(DrawnChart.IsMarker).ToList();

                Assert.Equal(Enumerable.Range(0, 100), markers.Select(marker => chart.PointAt(series, marker)));
            }
        }

        /// <summary>
        /// The markers the frame hands the engine are filled in the point style's colour (red), or, with the series'
        /// IndividualPointColoring on Fill, in each point's own colour (blue), as the frame's points step reads the
        /// series' colouring target.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MarkersAreFilledInTheStyleOrThePointsOwnColour(bool ownColours)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                var series = (PointLineSeries)chart.Series(false, 0, false, true);
                if (ownColours)
                    series.m_eColoringSource = Arction.RenderingDefinitions.PointColoringTarget.Fill;
                series.AddPoints(Enumerable.Range(0, 100).Select(i => new SeriesPoint(i / 10.0, i, Color.Blue)).ToArray(), false);

                List<GdiDrawData> markers = chart.Frame(series).Where(DrawnChart.IsMarker).ToList();

                Assert.Equal(100, markers.Count);
                Assert.All(markers, marker => Assert.Equal((ownColours ? Color.Blue : Color.Red).ToArgb(), marker.Colors[0].ToArgb()));
            }
        }

        /// <summary>
        /// On a scrolling X axis, after 10 new points (X 10.0..10.9) the axis stands at 0.9..10.9, after 10 more at
        /// 1.9..11.9: the frame moves the old markers by -44.91 px, then by -49.9 px (where the last drawn point now stands
        /// less the pixel it was drawn at), so every marker it hands the engine stands on its point, those on the chart too
        /// (points 9..109, then 19..119).
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void ScrolledFramesKeepEveryMarkerOnItsPoint(bool samples, bool lineVisible)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.Scrolling))
            {
                PointLineSeriesBase series = chart.Series(samples, 100, lineVisible, true);
                chart.Frame(series);
                for (int frame = 1; frame <= 2; frame++)
                {
                    DrawnChart.Add(series, 90 + 10 * frame, 10);
                    chart.ScrollTo(frame - 0.1);

                    List<GdiDrawData> markers = chart.Frame(series).Where(DrawnChart.IsMarker).ToList();

                    Assert.Equal(Enumerable.Range(0, 100 + 10 * frame), markers.Select(marker => chart.PointAt(series, marker)));
                    Assert.Equal(101, markers.Count(marker => marker.Points.Average(p => p.X) >= -0.5f));
                }
            }
        }

        /// <summary>
        /// One new point a frame (X 10.0..10.4; on a Scrolling axis the axis ends at the new point): the lines the frame
        /// hands the engine run unbroken through every point drawn, each piece from the last point of the one before (on
        /// a None axis through points 0..100, X 10.0 the last on the chart, at x 499; scrolled, through points 0..104).
        /// </summary>
        [Theory]
        [InlineData(false, XAxisScrollMode.None)]
        [InlineData(false, XAxisScrollMode.Scrolling)]
        [InlineData(true, XAxisScrollMode.None)]
        [InlineData(true, XAxisScrollMode.Scrolling)]
        public void NewPointsJoinTheLineDrawnBefore(bool samples, XAxisScrollMode scrollMode)
        {
            using (var chart = new DrawnChart(scrollMode))
            {
                PointLineSeriesBase series = chart.Series(samples, 100, true, false);
                chart.Frame(series);
                List<GdiDrawData> lines = null;
                for (int n = 100; n <= 104; n++)
                {
                    DrawnChart.Add(series, n, 1);
                    if (scrollMode == XAxisScrollMode.Scrolling)
                        chart.ScrollTo((n - 100) / 10.0);
                    lines = chart.Frame(series).Where(DrawnChart.IsLine).ToList();
                }

                for (int i = 1; i < lines.Count; i++)
                    Assert.Equal(lines[i - 1].Points.Last(), lines[i].Points[0]);
                List<int> drawn = lines.SelectMany(line => line.Points).Select(p => chart.PointAt(series, p.X, p.Y)).ToList();
                drawn = drawn.Where((index, i) => i == 0 || index != drawn[i - 1]).ToList();
                Assert.Equal(Enumerable.Range(0, scrollMode == XAxisScrollMode.None ? 101 : 105), drawn);
            }
        }

        /// <summary>
        /// With old data dropped (DropOldSeriesData, keep level 5), 20 scrolled frames of 10 new points each (the axis at
        /// 0.9..10.9, then 1.9..11.9, .. 19.9..29.9): the X axis' scroll step (ReCalcSeriesAndRanges) drops the points
        /// before the minimum once the first lies more than half a range behind it, and the frame goes on from the line
        /// and markers it keeps, so each frame hands the engine a marker on each of the 101 points on the chart.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void ScrolledFramesKeepEveryMarkerOnItsPointWithOldDataDropped(bool samples, bool lineVisible)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.Scrolling))
            {
                PointLineSeriesBase series = chart.Series(samples, 100, lineVisible, true);
                chart.Chart.m_renderOptions = Uninitialized.Make<Arction.WinForms.Charting.Views.RenderOptionsCommon>();
                chart.Chart.m_viewXY.m_listBarSeries = new List<BarSeries>();
                chart.Chart.m_viewXY.m_listSampleDataSeries = new List<SampleDataSeries>();
                chart.Chart.m_viewXY.m_bDropOldSeriesData = true;
                if (samples)
                {
                    chart.Chart.m_viewXY.m_listSampleDataSeries.Add((SampleDataSeries)series);
                    ((SampleDataSeries)series).m_btScrollModePointsKeepLevel = 5;
                }
                else
                    ((PointLineSeries)series).m_btScrollModePointsKeepLevel = 5;
                chart.Frame(series);
                for (int frame = 1; frame <= 20; frame++)
                {
                    DrawnChart.Add(series, 90 + 10 * frame, 10);
                    chart.ScrollTo(frame - 0.1);
                    chart.X.ReCalcSeriesAndRanges();

                    List<GdiDrawData> markers = chart.Frame(series).Where(DrawnChart.IsMarker).Where(marker => marker.Points.Average(p => p.X) >= -0.5f).ToList();

                    int first = series.PointCount - 101;
                    Assert.Equal(Enumerable.Range(first, 101), markers.Select(marker => chart.PointAt(series, marker)));
                }
            }
        }

        /// <summary>
        /// On a stacked Y layout, a series limited to its Y segment with the border drawn behind series, and an X axis with
        /// no segment laid out at its outlined index: the frame clips the series to the margins (as with the border in
        /// front) and hands the engine its line.
        /// </summary>
        [Fact]
        public void BorderBehindSeriesWithoutTheOutlinedSegmentClipsToTheMargins()
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                PointLineSeriesBase series = chart.Series(false, 100, true, false);
                series.m_bLimitYToStackSegment = true;
                chart.Chart.m_viewXY.m_axisLayout = Uninitialized.Make<AxisLayout>();
                chart.Chart.m_viewXY.m_axisLayout.m_YAxesLayout = YAxesLayout.Stacked;
                var border = Uninitialized.Make<ThinBorderXY>();
                border.m_bBehindSeries = true;
                chart.Chart.m_viewXY.m_tbMarginBorder = border;
                chart.Chart.m_viewXY.AU = new Rectangle(0, 0, 500, 360);

                Assert.Single(chart.Frame(series), DrawnChart.IsLine);
            }
        }
    }

    /// <summary>
    /// A drawn chart for the frame's series step: a 500 x 360 chart of X 0..10 and Y 0..100 without margins, made without
    /// its constructor, drawing through a GDI engine whose draw calls are kept (what the frame hands the engine), and its
    /// point-line series, made the same way with the fields the steps read.
    /// </summary>
    internal sealed class DrawnChart : IDisposable
    {
        private readonly Control surface = new Control { ClientSize = new Size(500, 360) };
        private readonly Arction.RenderingEngineGDI.RenderingEngineGDI engine;
        private readonly Recorder recorder;
        internal readonly LightningChartUltimate Chart = Uninitialized.Make<LightningChartUltimate>();
        internal readonly AxisX X = Uninitialized.Make<AxisX>();

        internal DrawnChart(XAxisScrollMode scrollMode)
        {
            engine = new Arction.RenderingEngineGDI.RenderingEngineGDI(surface, Arction.RenderingEngineGDI.RenderDestination.TM, null);
            recorder = new Recorder(engine);
            Chart.m_rd = (IRenderingEngine)recorder.GetTransparentProxy();
            Chart.au = 500;
            Chart.at = 360;
            // The axes map through the chart's width (Control.Width, which reads the bounds the constructor sets).
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Chart, new Rectangle(0, 0, 500, 360));
            Chart.m_viewXY = Uninitialized.Make<ViewXY>();
            X.m_chart = Chart;
            X.m_dMaximum = 10;
            X.m_enumScrollMode = scrollMode;
            X.ViewPortIndex = -1;
            X.RYB = new A.DE();
            X.MYB = new Rectangle(0, 0, 500, 360);
            AxisY y = Uninitialized.Make<AxisY>();
            y.m_dMaximum = 100;
            y.PAC = true;
            y.QAC = 360;
            Chart.m_viewXY.m_listXAxes = new List<AxisX> { X };
            Chart.m_viewXY.m_listYAxes = new List<AxisY> { y };
            Chart.m_viewXY.m_listPointLineSeries = new List<PointLineSeries>();
        }

        /// <summary>A PointLineSeries of count points or a SampleDataSeries of count samples, as a new series stands.</summary>
        internal PointLineSeriesBase Series(bool samples, int count, bool lineVisible, bool pointsVisible)
        {
            PointLineSeriesBase series;
            if (samples)
            {
                var sampleSeries = Uninitialized.Make<SampleDataSeries>();
                sampleSeries.m_dSamplingFrequency = 10;
                sampleSeries.m_aSamplesDouble = new double[0];
                series = sampleSeries;
            }
            else
            {
                var pointSeries = Uninitialized.Make<PointLineSeries>();
                pointSeries.m_points = new SeriesPoint[0];
                pointSeries.m_renderStartPointIndexPre = -1;
                pointSeries.m_errorBarSettings = Uninitialized.Make<ErrorBarSettings>();
                pointSeries.m_drawListBackTraceXShadow = new List<ColumnRecord<PointColumn>>();
                pointSeries.m_drawListBackTraceYShadow = new List<ColumnRecord<PointColumn>>();
                Chart.m_viewXY.m_listPointLineSeries.Add(pointSeries);
                series = pointSeries;
            }
            Setup(series, lineVisible, pointsVisible);
            var progressive = (ProgressiveSingleLineSeriesBase)series;
            progressive.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            progressive.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            Add(series, 0, count);
            return series;
        }

        /// <summary>Gives the series the chart, its axes and the fields the steps read, as a new series stands.</summary>
        internal void Setup(PointLineSeriesBase series, bool lineVisible, bool pointsVisible)
        {
            series.m_axisX = X;
            series.m_axisY = Chart.m_viewXY.m_listYAxes[0];
            series.m_chart = Chart;
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetMethod("ResetNonSerializedState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(series, null);
            series.m_stat = new LineSeriesStat();
            series.m_dataBreaking = Uninitialized.Make<DataBreakingOptions>();
            series.m_dataBreaking.m_dValue = double.NaN;
            series.m_dataBreaking.m_bValueIsNaN = true;
            series.m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];
            series.m_geometryBuffers = new List<GeometryBuffer> { new GeometryBuffer() };
            series.geometry_markers_data_points_x_drawData = new List<GeometryBuffer> { new GeometryBuffer() };
            series.geometry_data_lines_y_drawData = new List<DrawData>();
            series.geometry_data_points_y_drawData = new List<DrawData>();
            series.m_listSeriesEventMarkers = new List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker>();
            series.m_palette = Uninitialized.Make<ValueRangePalette>();
            typeof(ValueRangePalette).GetField("m_listValidSteps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series.m_palette, new List<PaletteStep>());
            series.m_lineStyle = Uninitialized.Make<LineStyle>();
            series.m_lineStyle.m_color = Color.Yellow;
            series.m_lineStyle.m_fWidth = 1;
            series.m_pointStyle = Uninitialized.Make<PointShapeStyle>();
            series.m_pointStyle.m_enumShape = Arction.RenderingDefinitions.Shape.Rectangle;
            series.m_pointStyle.m_fWidth = 4;
            series.m_pointStyle.m_fHeight = 4;
            series.m_pointStyle.m_color1 = Color.Red;
            series.m_bVisible = true;
            series.m_bLineVisible = lineVisible;
            series.m_bPointsVisible = pointsVisible;
        }

        /// <summary>Adds the points (samples) from..from + count - 1, point i at X i / 10 of value i.</summary>
        internal static void Add(PointLineSeriesBase series, int from, int count)
        {
            var points = series as PointLineSeries;
            if (points != null)
                points.AddPoints(Enumerable.Range(from, count).Select(i => new SeriesPoint(i / 10.0, i)).ToArray(), false);
            else
                ((SampleDataSeries)series).AddSamples(Enumerable.Range(from, count).Select(i => (double)i).ToArray(), false);
        }

        /// <summary>The X axis scrolled to minimum..minimum + 10 (the range changed since the last frame).</summary>
        internal void ScrollTo(double minimum)
        {
            X.m_dMinimum = minimum;
            X.m_dMaximum = minimum + 10;
            X.QYB = true;
        }

        /// <summary>One frame of the series: its step and the draw of the axis' series; the shapes the engine was handed
        /// (lines and marker polygons). The frame clears the range change once it has drawn.</summary>
        internal List<GdiDrawData> Frame(PointLineSeriesBase series)
        {
            recorder.Drawn.Clear();
            Chart.SXC(series, 0, X.m_dMinimum, X.m_dMaximum, X.m_dMinimum, 0, false);
            Chart.QXC(new List<PointLineSeriesBase> { series }, 0, X, X.m_dMinimum, X.m_dMaximum, false, 0, -1);
            X.QYB = false;
            var shapes = new List<GdiDrawData>();
            foreach (object drawn in recorder.Drawn)
                AddShapes(drawn as GdiDrawData, shapes);
            return shapes;
        }

        private static void AddShapes(GdiDrawData drawn, List<GdiDrawData> shapes)
        {
            if (drawn == null)
                return;
            if (drawn.Items == null)
                shapes.Add(drawn);
            else
                foreach (GdiDrawData item in drawn.Items)
                    AddShapes(item, shapes);
        }

        internal static bool IsLine(GdiDrawData shape)
        {
            return shape.Store == GdiDrawData.DataStore.LineStrip;
        }

        internal static bool IsMarker(GdiDrawData shape)
        {
            return shape.Store == GdiDrawData.DataStore.Polygon;
        }

        /// <summary>The index of the point whose pixel the marker's centre stands on (within a pixel), -1 for none.</summary>
        internal int PointAt(PointLineSeriesBase series, GdiDrawData marker)
        {
            return PointAt(series, marker.Points.Average(p => p.X), marker.Points.Average(p => p.Y));
        }

        /// <summary>The index of the point whose pixel (x, y) is (within a pixel), -1 for none.</summary>
        internal int PointAt(PointLineSeriesBase series, float x, float y)
        {
            var points = series as PointLineSeries;
            for (int i = 0; i < series.PointCount; i++)
            {
                double value = points != null ? points.m_points[i].Y : ((SampleDataSeries)series).m_aSamplesDouble[i];
                double xValue = points != null ? points.m_points[i].X : ((SampleDataSeries)series).m_dFirstSampleTimeStamp + i / 10.0;
                if (Math.Abs(x - (xValue - X.m_dMinimum) * 49.9) <= 1 && Math.Abs(y - (359 - 3.59 * value)) <= 1)
                    return i;
            }
            return -1;
        }

        public void Dispose()
        {
            engine.Dispose();
            surface.Dispose();
        }

        /// <summary>The engine, keeping what each DrawWithDrawData call hands it.</summary>
        private sealed class Recorder : RealProxy
        {
            private readonly IRenderingEngine engine;
            internal readonly List<object> Drawn = new List<object>();

            internal Recorder(IRenderingEngine engine) : base(typeof(IRenderingEngine))
            {
                this.engine = engine;
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                object[] args = call.Args;
                if (call.MethodName == "DrawWithDrawData")
                    Drawn.Add(args[0]);
                try
                {
                    return new ReturnMessage(call.MethodBase.Invoke(engine, args), args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }
    }
}
