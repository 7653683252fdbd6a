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

        /// <summary>
        /// A polar line series is hit on the line the polar frame draws (m_drawDataLine, LightningChartUltimate.19.cs):
        /// a line from (300, 180) to (250, 130), stored where UpdateDrawData stores it (UpdateDrawData itself does not
        /// compile under Mono: its Color to ColorRD conversion names PresentationCore). The mouse pass at its middle
        /// (275, 155) hovers the series, and a left press there selects it.
        /// </summary>
        [Fact]
        public void PolarLineSeriesHoversAndTakesAPressOnTheDrawnLine()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                var chart = (LightningChartUltimate)FormatterServices.GetUninitializedObject(typeof(LightningChartUltimate));
                GC.SuppressFinalize(chart);
                chart.m_rd = engine;
                chart.m_iMouseX = 275;
                chart.m_iMouseY = 155;
                var series = (PointLineSeriesPolar)FormatterServices.GetUninitializedObject(typeof(PointLineSeriesPolar));
                GC.SuppressFinalize(series);
                series.m_chart = chart;
                series.m_owner = chart;
                series.m_bLineVisible = true;
                series.m_bMouseInteraction = true;
                series.m_DrawDataLine = engine.MakeLineDrawData(new[] { new PointFloat(300, 180), new PointFloat(250, 130) }, false, 3,
                    LinePattern.Solid, 1, LineAntialias.None, -1, LineJointMitering.None, false, false);

                Assert.Same(series.m_DrawDataLine, series.m_drawDataLine);
                series.ProcessMouseEvent(new MouseEventArgs(MouseButtons.None, 0, 275, 155, 0), MouseEventType.Moved, MouseActionSorce.Control, false, false, false);
                Assert.Equal(MouseItemBase.ObjectMouseState.IdleMouseOver, series.m_objectMouseState);
                series.ProcessMouseEvent(new MouseEventArgs(MouseButtons.Left, 1, 275, 155, 0), MouseEventType.Down, MouseActionSorce.Control, false, false, false);
                Assert.Equal(MouseItemBase.ObjectMouseState.Selecting, series.m_objectMouseState);
            }
        }
    }
}
