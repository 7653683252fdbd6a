using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ChartEventMarkerDragTests
    {
        private static T Make<T>()
        {
            object item = FormatterServices.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(item);
            return (T)item;
        }

        /// <summary>
        /// A chart marker at X 2 (pixel 130) at the graph centre (180) of a 400 x 300 graph at 50,30, X 0..10, is drawn
        /// with its 10 x 10 symbol's top left at 125,175. Pressed at 131,181, it starts its drag at 141,186 and is dragged
        /// to 171,201: the frame draws a dragged marker with no Y axis at RO + TO + GCB, the marker's grab shift (FCB)
        /// is added to the pointer's X, so the marker stands under the pointer as it was grabbed (its centre at
        /// 170,200), not short by the way before the drag started. The marker, its chart and view are made without
        /// their constructors (no drag tolerance, no axes, the chart not visible), so only the mouse steps run.
        /// </summary>
        [Fact]
        public void ADraggedMarkerIsMeasuredFromThePress()
        {
            var chart = Make<LightningChartUltimate>();
            chart.m_viewXY = Make<ViewXY>();
            chart.m_rd = Make<Arction.RenderingEngineGDI.RenderingEngineGDI>();
            var symbol = Make<PointShapeStyle>();
            symbol.m_fWidth = 10;
            symbol.m_fHeight = 10;
            var marker = Make<ChartEventMarker>();
            marker.m_chart = chart;
            marker.m_owner = chart.m_viewXY;
            marker.m_bMouseInteraction = true;
            marker.m_bMoveByMouse = true;
            marker.m_symbol = symbol;
            marker.WTB = 125;
            marker.XTB = 175;

            Mouse(marker, chart, MouseEventType.Down, 131, 181);
            Mouse(marker, chart, MouseEventType.Moved, 141, 186);
            Mouse(marker, chart, MouseEventType.Moved, 171, 201);

            Assert.True(marker.CP);
            Assert.Equal(170, 171 + (int)marker.FCB);
            Assert.Equal(200, marker.RO + marker.TO + (int)marker.GCB);
        }

        private static void Mouse(ChartEventMarker marker, LightningChartUltimate chart, MouseEventType type, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            marker.OnMouse(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0), type, ActiveMouseButtons.None, false, false, false);
        }
    }
}
