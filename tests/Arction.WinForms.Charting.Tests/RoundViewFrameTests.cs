using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewSmith;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class RoundViewFrameTests
    {
        /// <summary>
        /// The Smith frame's grid step (GUC, in front of the series by default) hands the engine the grid lines the axis'
        /// grid step made (DrawBaseAxis' line lists): a red grid line from (100, 100) to (200, 100) reaches the frame
        /// bitmap. Chart, view and axis are made without their constructors; the axis' grid is up to date.
        /// </summary>
        [Fact]
        public void SmithGridStepHandsTheEngineTheAxisGridLines()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                var axis = Uninitialized.Make<AxisSmith>();
                axis.m_bVisible = true;
                axis.m_AngularTickStyle = Uninitialized.Make<AxisTickStyleRound>();
                axis.m_gridLinesHardKey_DrawData = new List<object>
                {
                    engine.MakeLineDrawData(new[] { new PointFloat(100, 100), new PointFloat(200, 100) }, false, 3, LinePattern.Solid, 1,
                        LineAntialias.Aliased, Color.Red.ToArgb(), LineJointMitering.Miter, false, false)
                };
                chart.m_viewSmith = Uninitialized.Make<ViewSmith>();
                typeof(ViewSmith).GetField("m_Axis", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart.m_viewSmith, axis);
                engine.Clear(ColorRD.White);

                chart.GUC(false);

                using (Bitmap frame = BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null)))
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(150, 100).ToArgb());
            }
        }
    }
}
