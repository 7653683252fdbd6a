using System;
using System.Collections.Generic;
using System.Drawing;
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
    }
}
