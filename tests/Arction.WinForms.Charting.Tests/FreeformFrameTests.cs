using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class FreeformFrameTests
    {
        /// <summary>
        /// A FreeformPointLineSeries of (1,10), (5,50), (9,90), its line shown, given to the frame's series step (SXC ->
        /// DrawPointLineSeries, as the frame calls it: part 0, X 0..10, the minimum as the value offset, no cache reset) on
        /// a 500 x 360 chart with the GDI engine: the step's non-finite check reads the series' own Y values (A.KI's EHC),
        /// finds them finite and goes on to the series' line solve, which asks the series' chart (ChartNode's
        /// chartAccessor) and so stops at the ChartNode type initializer here. The chart, view, axes and series are made
        /// without their constructors, with the fields the step reads.
        /// </summary>
        [Fact]
        public void TheFrameGoesOnFromItsNonFiniteCheckToTheFreeformSolve()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new Arction.RenderingEngineGDI.RenderingEngineGDI(surface, Arction.RenderingEngineGDI.RenderDestination.TM, null))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                chart.m_viewXY = Uninitialized.Make<ViewXY>();
                var series = Uninitialized.Make<FreeformPointLineSeries>();
                series.m_chart = chart;
                series.m_axisX = Uninitialized.Make<AxisX>();
                series.m_axisX.m_dMaximum = 10;
                series.m_axisY = Uninitialized.Make<AxisY>();
                series.m_axisY.m_dMaximum = 100;
                chart.m_viewXY.m_listXAxes = new List<AxisX> { series.m_axisX };
                chart.m_viewXY.m_listYAxes = new List<AxisY> { series.m_axisY };
                series.KIB = new List<A.HE>();
                series.OIB = new List<A.HE>();
                series.m_geometryBuffers = new List<GeometryBuffer> { new GeometryBuffer() };
                series.geometry_markers_data_points_x_drawData = new List<GeometryBuffer> { new GeometryBuffer() };
                series.m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];
                series.m_errorBarSettings = Uninitialized.Make<ErrorBarSettings>();
                series.m_bLineVisible = true;
                series.m_lockDataPoints = new object();
                series.m_aPointsWithErrors = new SeriesErrorPoint[0];
                series.Points = new[] { new SeriesPoint(1, 10), new SeriesPoint(5, 50), new SeriesPoint(9, 90) };

                Exception stop = Record.Exception(() => chart.SXC(series, 0, 0, 10, 0, 1, false));

                Assert.False(series.m_bHasNonFiniteData);
                Assert.IsType<TypeInitializationException>(stop);
                Assert.Contains("FreeformPointLineSeries.SolveLinePoints", stop.StackTrace);
            }
        }

        /// <summary>
        /// The series of (1,10), (5,50), (9,90), points shown (its line hidden or shown, or a point (9 + frame / 10, 90)
        /// added each frame), on a Scrolling X axis moved 0.1 a frame (DrawnChart's frame): each frame hands the engine
        /// one marker a point, and with the line shown one line through every point, where that frame's solves put them.
        /// The series' solves stop at ChartNode here, so the series given to the step solves as its own solves do on this
        /// chart (x (X - minimum) * 49.9, y 359 - 3.59 Y): its points all, its line from the last point it solved before.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(true, true)]
        public void ScrolledFramesHandTheEngineOneMarkerOnEachPoint(bool lineVisible, bool addPoints)
        {
            using (var chart = new DrawnChart(XAxisScrollMode.Scrolling))
            {
                var series = Uninitialized.Make<SolvedSeries>();
                chart.Setup(series, lineVisible, true);
                series.m_errorBarSettings = Uninitialized.Make<ErrorBarSettings>();
                var points = new List<SeriesPoint> { new SeriesPoint(1, 10), new SeriesPoint(5, 50), new SeriesPoint(9, 90) };
                for (int frame = 1; frame <= 10; frame++)
                {
                    if (addPoints)
                        points.Add(new SeriesPoint(9 + frame / 10.0, 90));
                    series.Points = points.ToArray();
                    chart.ScrollTo(frame / 10.0);

                    var shapes = chart.Frame(series);
                    var markers = shapes.Where(DrawnChart.IsMarker).ToList();

                    Assert.Equal(points.Count, markers.Count);
                    for (int i = 0; i < points.Count; i++)
                    {
                        Assert.InRange(markers[i].Points.Average(p => p.X) - series.Solved[i].X, -0.5f, 0.5f);
                        Assert.InRange(markers[i].Points.Average(p => p.Y) - series.Solved[i].Y, -0.5f, 0.5f);
                    }
                    if (lineVisible)
                        Assert.Equal(series.Solved.Select(p => new PointF(p.X, p.Y)), Assert.Single(shapes, DrawnChart.IsLine).Points);
                }
            }
        }

        /// <summary>A freeform series whose solves do not ask the chart (the step's own next calls past the stop).</summary>
        private sealed class SolvedSeries : FreeformPointLineSeries
        {
            internal Arction.RenderingDefinitions.PointFloat[] Solved;

            internal override Arction.RenderingDefinitions.PointFloat[] SolvePointsCoordinates(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] pointColors)
            {
                pointColors = new int[0];
                return Solved = Solve(x1, 0);
            }

            internal override List<Arction.RenderingDefinitions.PointFloat[]> SolveLinePoints(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] indices, bool calculateSegmentIndices, out List<int[]> segmentIndices, bool makeCopyForDrawdata = true)
            {
                indices = null;
                segmentIndices = null;
                var line = Solve(x1, m_iLineViewPathStartIndex);
                m_iLineViewPathStartIndex = Points.Length - 1;
                return new[] { line }.Where(l => l.Length > 1).ToList();
            }

            private Arction.RenderingDefinitions.PointFloat[] Solve(double x1, int first)
            {
                return Points.Skip(first).Select(p => new Arction.RenderingDefinitions.PointFloat((float)((p.X - x1) * 49.9), (float)(359 - 3.59 * p.Y))).ToArray();
            }
        }
    }
}
