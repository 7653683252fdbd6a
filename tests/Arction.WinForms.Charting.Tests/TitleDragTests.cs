using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class TitleDragTests
    {
        /// <summary>
        /// A 500 x 360 chart (graph 400 x 300 at 50,30) has its title (100 x 20) at 200,5. Pressed at its centre
        /// 250,15 and dragged to 290,15, the title's place at the drag start (QO, RO) is the press point, so the free
        /// placement's point (BaseX + ShiftX, BaseY + ShiftY) is 290,15 and the title's left is at 240: 40 px further.
        /// The title, chart and view are made without their constructors (no drag tolerance, no axes), so only the
        /// mouse steps and the placement run.
        /// </summary>
        [Fact]
        public void ADraggedTitleMovesByTheDrag()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.m_rd = Uninitialized.Make<Arction.RenderingEngineGDI.RenderingEngineGDI>();
            chart.m_viewXY.m_iMarginLeft = 50;
            chart.m_viewXY.m_iMarginRight = 50;
            chart.m_viewXY.m_iMarginBottom = 30;
            chart.au = 500;
            chart.at = 360;
            var title = Uninitialized.Make<ChartTitle>();
            title.m_chart = chart;
            title.m_owner = chart.m_viewXY;
            title.m_bMouseInteraction = true;
            title.m_bMoveByMouse = true;
            title.m_rectDraw = new Rectangle(200, 5, 100, 20);
            title.ICB = new RectangleF(0, 0, 100, 20);

            Mouse(title, chart, MouseEventType.Down, 250, 15);
            Mouse(title, chart, MouseEventType.Moved, 256, 15);
            Mouse(title, chart, MouseEventType.Moved, 290, 15);

            Assert.True(title.FreePositioning);
            Assert.Equal(290, title.BaseX + title.ShiftX);
            Assert.Equal(15, title.BaseY + title.ShiftY);
            MethodInfo place = typeof(LightningChartUltimate).GetMethod("GetFreeTitlePosition", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] args = { title, Alignment.Near, Alignment.Near };
            PointFloat position = (PointFloat)place.Invoke(chart, args);
            Assert.Equal(240f, position.X);
        }

        private static void Mouse(TitleBase title, LightningChartUltimate chart, MouseEventType type, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            title.OnMouse(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0), type, ActiveMouseButtons.None, false, false, false);
        }
    }
}
