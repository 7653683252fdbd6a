using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class View3DZoomDragTests
    {
        /// <summary>
        /// A 3D view of a 100-unit box looked at along +Z, the left button set to ZoomXY: the press at pixel (100, 100)
        /// (its ray and centre-plane hit (-20, -10) set as the press's zoom-zone test leaves them in MAB and NAB) marks
        /// the drag, so the move step goes on to the drag zoom (DoMouseWheelSpecific, which stops at the ChartNode
        /// owner, calls DoMouseWheelZoomPerspective, whose box step UpdateZoomBox runs here; its change report stops at
        /// ChartNode too). A move of 3 by 3 pixels stays inside the 4 x 4 threshold and
        /// draws no box; at (200, 160), with the pointer's ray through (30, 20), the box runs from the press's hit to
        /// the pointer's on the box's front face, across the whole depth, in the style the release zooms to and the
        /// frame draws (JAB: the engine's box tube). The view,
        /// chart, camera and options are made without their constructors.
        /// </summary>
        [Fact]
        public void ZoomDragDrawsTheBoxPastTheThreshold()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_rd = Uninitialized.Make<RenderingEngineGDI.RenderingEngineGDI>();
            var view = Uninitialized.Make<View3D>();
            view.m_chart = chart;
            view.m_camera = Uninitialized.Make<Camera3D>();
            view.m_camera.m_target = Uninitialized.Make<PointFloatXYZ>();
            view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            view.m_dimensions.m_fX = view.m_dimensions.m_fY = view.m_dimensions.m_fZ = 100f;
            var options = view.m_zoomPanOptions = Uninitialized.Make<ZoomPanOptions3D>();
            options.m_bLimitZoomInsideGraph = true;
            options.m_rectangleZoomingThreshold = Uninitialized.Make<PointIntXY>();
            options.m_rectangleZoomingThreshold.m_iX = options.m_rectangleZoomingThreshold.m_iY = 4;
            options.m_lineStyleEdgeZoomIn = Uninitialized.Make<LineStyle>();
            view.m_pnMouseDownCoord = new PointInt(100, 100);
            view.MAB = new Ray(new Vector3(-20, -10, -200), Vector3.UnitZ);
            view.NAB = new Vector3(-20, -10, 0);

            view.StartPanZoomRotationOperation(100, 100, MouseButtonAction3D.ZoomXY);
            Assert.Equal(MouseButtonAction3D.ZoomXY, view.m_enumMouseDragAction);

            view.m_rayMouseWorldSpace = new Ray(new Vector3(-17, -7, -200), Vector3.UnitZ);
            view.UpdateZoomBox(103, 103);
            Assert.Equal(ZoomBoxStyle.None, view.m_zoomBoxStyle);

            view.m_rayMouseWorldSpace = new Ray(new Vector3(30, 20, -200), Vector3.UnitZ);
            view.UpdateZoomBox(200, 160);
            Assert.Equal(ZoomBoxStyle.ZoomXY, view.m_zoomBoxStyle);
            Assert.Equal(ZoomBoxStyle.EdgeTube, view.JAB);
            Assert.Equal(new Vector3(-20, -10, -50), view.m_pos3DMouseDown);
            Assert.Equal(new Vector3(30, 20, 50), view.m_pos3DCurrent);
        }
    }
}
