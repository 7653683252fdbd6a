using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Arction.WinForms.Charting.SeriesPolar;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class RoundSeriesClipTests
    {
        /// <summary>
        /// The round views' mouse pass, ProcessMouseEvent(.., MouseActionSorce, ..), reaches the round series' own step:
        /// a series clipped inside the graph (ClipInsideGraph, the default) that is hovered goes idle when the pointer
        /// is outside the graph, and reports no change. The series and chart are made without their constructors
        /// (ChartNode does not load here); the chart has a GDI engine, so only the clip rule stops the series.
        /// </summary>
        [Fact]
        public void ClippedSeriesIsIdleOutsideTheGraph()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                var chart = (LightningChartUltimate)FormatterServices.GetUninitializedObject(typeof(LightningChartUltimate));
                GC.SuppressFinalize(chart);
                chart.m_rd = engine;
                var series = (PointLineSeriesPolar)FormatterServices.GetUninitializedObject(typeof(PointLineSeriesPolar));
                GC.SuppressFinalize(series);
                series.m_chart = chart;
                series.m_bMouseInteraction = true;
                series.m_objectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;

                // The pointer at (20, 100), left of a 400 x 300 graph that starts at x 50: the view passes it as outside.
                bool changed = series.ProcessMouseEvent(new MouseEventArgs(MouseButtons.None, 0, 20, 100, 0), MouseEventType.Moved, MouseActionSorce.Control, true, true, false);

                Assert.True(series.ClipInsideGraph);
                Assert.False(changed);
                Assert.Equal(MouseItemBase.ObjectMouseState.Idle, series.m_objectMouseState);
            }
        }
    }
}
