// Written from its callers (the chart's touch pan, LightningChartUltimate.59): the pan by fingers as an emulated mouse.
// The press starts the pan as a mouse press does (the pending action, and KHC keeps the start camera and ranges); each
// move pans by the world distance the fingers moved in the plane through the start target, facing the camera (LHC).
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D
    {
        internal void HandleMouseDown3D(int x, int y, MouseButtonAction3D action)
        {
            TXB = action;
            KHC(x, y, action);
        }

        internal void HandleMouseMove3D(int x, int y)
        {
            if (m_camera == null || TXB == MouseButtonAction3D.None)
                return;
            Vector3 normal = m_vPanZoomStartViewDirection != Vector3.Zero ? m_vPanZoomStartViewDirection : m_camera.viewDirection;
            Plane plane = new Plane(m_vPanZoomStartCamTarget, normal);
            // Both rays use the camera as it is now: a pan moves camera and target together, so the difference of the
            // two hits is the fingers' move since the press.
            Ray start = GetRayFromScreenPosition(new Vector2(lastMousePoint.X, lastMousePoint.Y));
            UWB = GetRayFromScreenPosition(new Vector2(x, y));
            Vector3 startHit;
            Vector3 currentHit;
            if (!start.Intersects(ref plane, out startHit) || !UWB.Intersects(ref plane, out currentHit))
                return;
            LHC(startHit - currentHit, lastMousePoint.X, lastMousePoint.Y);
            InvalidateChart();
        }
    }
}
