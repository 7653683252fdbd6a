using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
    /// A 500 x 360 chart (graph X 50..450, 40 px per X unit, X 0..10; Y 0..100 over 30..330, 3 px per unit) with the GDI
    /// engine, a high-low series of 5 points (X 0, 2, .., 8; high 60.., low 20.., lines and points shown) and an area
    /// series of 4 (X 0, 3, 6, 9; high 50..; its line and high points shown), each frame run through the frame's per-axis
    /// series pass as it calls it: the build (OXC) and then the draw (PZC), with the arguments PaintViewAxisX gives them.
    /// What the engine got is read back from the draw data the draw combined and drew (it keeps it in the series' lists).
    /// </summary>
    public class HighLowFrameTests
    {
        /// <summary>
        /// Frame 1 hands the engine the high-low series' high and low lines through its 5 points and 5 + 5 markers at
        /// their pixels, and the area series' line and 4 markers; after a new point (X 10) the lines reach it and there
        /// are 6 + 6 and 5 markers (the solves go on from the last point they consumed, YHB and BIB, and the build makes
        /// new lines and markers when these move).
        /// </summary>
        [Fact]
        public void FrameOneAndANewPointHandTheEngineTheLinesAndMarkers()
        {
            AxisX axis;
            HighLowSeries highLow;
            AreaSeries area;
            LightningChartUltimate chart = HighLowChart.Make(XAxisScrollMode.None, out axis, out highLow, out area);
            using (chart.m_rd)
            {
                HighLowChart.Frame(chart, axis);
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Line(highLow.HEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Line(highLow.FEB));
                Assert.Equal(5, HighLowChart.Markers(highLow.TEB).Length);
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Markers(highLow.TEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Markers(highLow.REB));
                Assert.Equal(4, HighLowChart.Markers(area.TEB).Length);
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Line(area.HEB));
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Markers(area.TEB));

                HighLowChart.Add(highLow, 10);
                HighLowChart.Add(area, 10);
                HighLowChart.Frame(chart, axis);
                Assert.Equal(6, HighLowChart.Markers(highLow.TEB).Length);
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Line(highLow.HEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Line(highLow.FEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Markers(highLow.TEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Markers(highLow.REB));
                Assert.Equal(5, HighLowChart.Markers(area.TEB).Length);
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Line(area.HEB));
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Markers(area.TEB));
            }
        }

        /// <summary>
        /// On a Scrolling X axis, frame 1, a frame with a new point (X 10), then two frames that each add a point (X 11,
        /// 12) and scroll by 1 as the scroll step does (range 1..11, then 2..12, the range-changed flag QYB set): the
        /// old lines and markers move by the shift the build computes from the X and pixel its solves recorded (SIB and
        /// TIB, XHB and UIB) and keeps in AFB and BFB, so every point of the range is in place, 7 + 7 high-low markers
        /// and the area's 6, and the lines through them (the draw moves them by AFB and BFB, which it reads as
        /// m_fScrollingXAxisMax and m_fScrollingXAxisMaxPoints).
        /// </summary>
        [Fact]
        public void ScrolledFramesMoveTheDrawnLinesAndMarkersWithTheAxis()
        {
            AxisX axis;
            HighLowSeries highLow;
            AreaSeries area;
            LightningChartUltimate chart = HighLowChart.Make(XAxisScrollMode.Scrolling, out axis, out highLow, out area);
            using (chart.m_rd)
            {
                HighLowChart.Frame(chart, axis);
                for (int x = 10; x <= 12; x++)
                {
                    HighLowChart.Add(highLow, x);
                    HighLowChart.Add(area, x);
                    if (x > 10)
                    {
                        axis.m_dMinimum++;
                        axis.m_dMaximum++;
                        axis.QYB = true;
                    }
                    HighLowChart.Frame(chart, axis);
                }

                Assert.Equal(7, HighLowChart.Markers(highLow.TEB).Length);
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Markers(highLow.TEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Markers(highLow.REB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Line(highLow.HEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Line(highLow.FEB));
                Assert.Equal(6, HighLowChart.Markers(area.TEB).Length);
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Markers(area.TEB));
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Line(area.HEB));
            }
        }

        /// <summary>
        /// A high-low and an area series with one point (X 0) on frame 1 and one new point a frame (X 1 .. 5): the lines
        /// reach every point from X 0 on, as they do when frame 1 has two points (the piece whose step back stops at
        /// the first point draws all its columns), and there is one marker a point.
        /// </summary>
        [Fact]
        public void LinesStartedWithOnePointAndGivenOneAFrameDrawEverySegment()
        {
            AxisX axis;
            HighLowSeries highLow;
            AreaSeries area;
            LightningChartUltimate chart = HighLowChart.Make(XAxisScrollMode.None, out axis, out highLow, out area);
            using (chart.m_rd)
            {
                highLow.m_iPointCount = area.m_iPointCount = 1;
                for (int x = 1; x <= 5; x++)
                {
                    HighLowChart.Frame(chart, axis);
                    HighLowChart.Add(highLow, x);
                    HighLowChart.Add(area, x);
                }
                HighLowChart.Frame(chart, axis);

                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Line(highLow.HEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, false), HighLowChart.Line(highLow.FEB));
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Line(area.HEB));
                Assert.Equal(HighLowChart.Expected(highLow, axis, true), HighLowChart.Markers(highLow.TEB));
                Assert.Equal(HighLowChart.Expected(area, axis, true), HighLowChart.Markers(area.TEB));
            }
        }

        /// <summary>
        /// A cursor that does not snap, 10 px right of the high-low series' last point (X 8 at pixel 370, high 80 at
        /// 90, low 40 at 210), where the solve returns that point alone: the cursor's low and high
        /// (SolveHighLowCursorCoords) are that point's, and its X moves onto it; they do not stay at 0, the top edge.
        /// </summary>
        [Fact]
        public void ACursorPastTheLastPointTracksThatPoint()
        {
            AxisX axis;
            HighLowSeries highLow;
            AreaSeries area;
            LightningChartUltimate chart = HighLowChart.Make(XAxisScrollMode.None, out axis, out highLow, out area);
            using (chart.m_rd)
            {
                var solved = new LineSeriesCoordinateSolveResult { MinIndex = 4, PointCount = 1, NearestX = 370, CoordTop = 90, CoordBottom = 210 };
                float x = 380, low = 0, high = 0;
                chart.SolveHighLowCursorCoords(highLow, ref x, solved, true, ref low, ref high, axis.m_dMinimum, axis.m_dMaximum);

                Assert.Equal(370f, x);
                Assert.Equal(210f, low);
                Assert.Equal(90f, high);
            }
        }
    }

    /// <summary>The drawn chart of the tests above, its frame and what the engine got.</summary>
    internal static class HighLowChart
    {
        internal static LightningChartUltimate Make(XAxisScrollMode scrollMode, out AxisX axis, out HighLowSeries highLow, out AreaSeries area)
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Rectangle(0, 0, 500, 360));
            chart.au = 500;
            chart.m_rd = new RenderingEngineGDI.RenderingEngineGDI(new Control { ClientSize = new Size(500, 360) }, RenderingEngineGDI.RenderDestination.TM, null);
            var view = Uninitialized.Make<ViewXY>();
            chart.m_viewXY = view;
            view.m_iMarginLeft = 50;
            view.m_iMarginRight = 49;
            view.WT = Uninitialized.Make<GraphSegmentInfo>();
            axis = Uninitialized.Make<AxisX>();
            axis.m_chart = chart;
            axis.m_dMaximum = 10;
            axis.m_enumScrollMode = scrollMode;
            var axisY = Uninitialized.Make<AxisY>();
            axisY.ZZB = view;
            axisY.m_dMaximum = 100;
            axisY.PAC = true;
            axisY.RAC = 30;
            axisY.QAC = 301;
            view.m_listXAxes = new List<AxisX> { axis };
            view.m_listYAxes = new List<AxisY> { axisY };
            highLow = Series<HighLowSeries>(chart, 5, 2, 60, 20);
            area = Series<AreaSeries>(chart, 4, 3, 50, 0);
            area.m_bLineVisibleLow = area.m_bPointsVisibleLow = false;
            view.m_listHighLowSeries = new List<HighLowSeries> { highLow };
            view.m_listAreaSeries = new List<AreaSeries> { area };
            return chart;
        }

        /// <summary>A series of count points step apart (high from high, low from low, each 5 up a point), with its
        /// draw state as the series' reset (QEC) leaves it.</summary>
        private static T Series<T>(LightningChartUltimate chart, int count, double step, double high, double low) where T : HighLowSeriesBase
        {
            var series = Uninitialized.Make<T>();
            series.m_chart = chart;
            series.m_owner = chart.m_viewXY;
            series.m_axisX = chart.m_viewXY.m_listXAxes[0];
            series.m_axisY = chart.m_viewXY.m_listYAxes[0];
            series.m_bVisible = true;
            series.m_lockDataPoints = new object();
            series.m_stat = new LineSeriesStat();
            series.m_aHasPointsChangedSinceLastDrawdataUpdate = new[] { true, true };
            series.YHB = series.BIB = -1;
            series.SIB = series.XHB = double.MinValue;
            series.ZHB = double.PositiveInfinity;
            series.KIB = new List<A.HE>();
            series.OIB = new List<A.HE>();
            foreach (string name in new[] { "JEB", "LEB", "FEB", "HEB", "REB", "TEB" })
                typeof(HighLowSeriesBase).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new List<A.HE>());
            series.m_palette = Uninitialized.Make<ValueRangePalette>();
            series.m_palette.m_listSteps = new List<PaletteStep>();
            typeof(ValueRangePalette).GetField("m_listValidSteps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series.m_palette, new List<PaletteStep>());
            series.m_fill = series.m_fillReverse = Uninitialized.Make<Fill>();
            series.m_lineStyle = Uninitialized.Make<LineStyle>();
            series.m_lineStyle.m_fWidth = 1;
            series.m_lineStyle.m_color = Color.Lime;
            series.m_lineStyleLow = series.m_lineStyle;
            series.m_bLineVisible = series.m_bLineVisibleLow = true;
            series.m_pointStyleHigh = series.m_pointStyleLow = Uninitialized.Make<PointShapeStyle>();
            series.m_pointStyleHigh.m_fWidth = series.m_pointStyleHigh.m_fHeight = 7;
            series.m_pointStyleHigh.m_color1 = Color.Blue;
            series.m_bPointsVisibleHigh = series.m_bPointsVisibleLow = true;
            series.m_aPoints = new HighLowSeriesPoint[20];
            for (int i = 0; i < count; i++)
                series.m_aPoints[i] = new HighLowSeriesPoint(i * step, high + 5 * i, low + 5 * i);
            series.m_iPointCount = count;
            return series;
        }

        /// <summary>A new point at X (high 70, low 30; an area's low is its base), as AddValues adds it.</summary>
        internal static void Add(HighLowSeriesBase series, double x)
        {
            series.m_aPoints[series.m_iPointCount++] = new HighLowSeriesPoint(x, 70, 30);
            series.m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
        }

        /// <summary>One frame's series pass of the X axis (PaintViewAxisX2D's OXC and PZC); the frame then clears the
        /// axis' range-changed flag.</summary>
        internal static void Frame(LightningChartUltimate chart, AxisX axis)
        {
            chart.OXC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
            chart.PZC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
            axis.QYB = false;
        }

        /// <summary>The pixels of the series' points in the X range, of their highs or of their lows (the area's base).</summary>
        internal static string[] Expected(HighLowSeriesBase series, AxisX axis, bool high)
        {
            var pixels = new List<string>();
            for (int i = 0; i < series.m_iPointCount; i++)
            {
                HighLowSeriesPoint point = series.m_aPoints[i];
                double y = series is AreaSeries && !high ? 0 : high ? point.YHigh : point.YLow;
                if (axis.m_dMinimum <= point.X && point.X <= axis.m_dMaximum)
                    pixels.Add((50 + 40 * (point.X - axis.m_dMinimum)) + "/" + (330 - 3 * y));
            }
            return pixels.ToArray();
        }

        /// <summary>The vertices of the line the engine got, in the graph (X 50..450), each once from left to right.</summary>
        internal static string[] Line(List<A.HE> slots)
        {
            return Drawn(slots).Distinct().ToArray();
        }

        /// <summary>The centres of the markers the engine got, in the graph, from left to right.</summary>
        internal static string[] Markers(List<A.HE> slots)
        {
            return Drawn(slots).ToArray();
        }

        private static IEnumerable<string> Drawn(List<A.HE> slots)
        {
            var points = new List<PointF>();
            foreach (DrawData drawData in slots.SelectMany(slot => slot.L))
                Collect((GdiDrawData)drawData, points);
            return points.Where(p => 50 <= p.X && p.X <= 450).OrderBy(p => p.X).Select(p => p.X + "/" + p.Y);
        }

        private static void Collect(GdiDrawData drawData, List<PointF> points)
        {
            if (drawData.Store == GdiDrawData.DataStore.List)
                foreach (GdiDrawData item in drawData.Items)
                    Collect(item, points);
            else if (drawData.Store == GdiDrawData.DataStore.LineStrip)
                points.AddRange(drawData.Points);
            else if (drawData.Store == GdiDrawData.DataStore.Polygon)
                points.Add(new PointF((float)System.Math.Round(drawData.Points.Average(p => p.X), 1), (float)System.Math.Round(drawData.Points.Average(p => p.Y), 1)));
        }
    }
}
