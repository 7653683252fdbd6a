// Written for this build from its callers: what the main control's 3D frame and touch handling
// (LightningChartUltimate.View3DShapesAndLights.cs, .Annotations3DAndWalls.cs, .Axis3DDrawData.cs, .Series3DPlotting.cs, .Bars3DAndPie3D.cs, .TouchAndCapture.cs) read of a 3D view under their names: default materials, the
// camera look point's draw data, the corners of the dimension box, projection of a world point, touch panning.
using Arction.RenderingEngine;
using SharpDX;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;

namespace Arction.WinForms.Charting.Views.View3D
{
    public abstract partial class View3DBase
    {
        /// <summary>The material of series coloured per point (white, so the point colours show).</summary>
        internal Material NBB = new Material { Diffuse = System.Drawing.Color.White, Ambient = System.Drawing.Color.White };

        /// <summary>The box drawn at the camera's look point.</summary>
        internal DrawData EBB;

        /// <summary>The corners of the view's dimension box (centred at the origin; front is toward -Z).</summary>
        internal BoxCorners GetBoxCorners()
        {
            float x = m_dimensions.m_fX / 2f, y = m_dimensions.m_fY / 2f, z = m_dimensions.m_fZ / 2f;
            BoxCorners corners;
            corners.TopFrontLeft = new Vector3(-x, y, -z);
            corners.TopFrontRight = new Vector3(x, y, -z);
            corners.BottomFrontLeft = new Vector3(-x, -y, -z);
            corners.BottomFrontRight = new Vector3(x, -y, -z);
            corners.TopBackLeft = new Vector3(-x, y, z);
            corners.TopBackRight = new Vector3(x, y, z);
            corners.BottomBackLeft = new Vector3(-x, -y, z);
            corners.BottomBackRight = new Vector3(x, -y, z);
            return corners;
        }

        internal Vector2 WorldToViewProjection(Vector3 world, bool unused)
        {
            return SVD(world, unused);
        }

        /// <summary>The view ray through a screen place (VVD), under the names the 3D series and rectangles use.</summary>
        internal Ray ProjectPointToRay(Vector2 point)
        {
            return VVD(point);
        }

        internal Ray GetRayFrom2DPoint(Vector2 point)
        {
            return VVD(point);
        }

        /// <summary>A touch pan starts at the place, as a mouse pan does.</summary>
        internal void RGC(int x, int y, MouseButtonAction3D action)
        {
            View3D view = this as View3D;
            if (view != null)
                view.MouseButtonActionPanZoomStarted(x, y, action);
        }

        /// <summary>
        /// A touch pan moves to the place: the world move under the finger since the pan started, taken at the depth of
        /// the camera's target with the camera as it was then, pans the view the other way (OnMouseMoveForPanAndZoom), so
        /// the scene follows the finger.
        /// </summary>
        internal void CWD(int x, int y)
        {
            System.Drawing.RectangleF area = m_rectfView;
            if (m_camera == null || area.Width <= 0 || area.Height <= 0)
                return;
            Matrix viewProjection = m_matViewStart * m_matProjectionStart;
            float depth = Vector3.Project(m_vPanZoomStartCamTarget, area.X, area.Y, area.Width, area.Height, 0f, 1f, viewProjection).Z;
            Vector3 from = Vector3.Unproject(new Vector3(m_pointLastDragPos.X, m_pointLastDragPos.Y, depth), area.X, area.Y, area.Width, area.Height, 0f, 1f, viewProjection);
            Vector3 to = Vector3.Unproject(new Vector3(x, y, depth), area.X, area.Y, area.Width, area.Height, 0f, 1f, viewProjection);
            OnMouseMoveForPanAndZoom(from - to, x, y);
        }

        internal void ResetViewDocumentSize()
        {
            // Nothing calls this on a 3D view: the chart resets the document size of its XY and round views only, and a 3D view keeps none.
        }

        /// <summary>A touch gesture ended: the camera's new view is reported (CameraViewChanged).</summary>
        internal override void AGC()
        {
            RaiseCameraViewChangedEvent();
        }

        /// <summary>The wheel over the view: the base zooms the camera (OnMouseWheel).</summary>
        internal virtual bool OnMouseWheelScrolledLocal(System.Windows.Forms.MouseEventArgs e, LightningChartUltimate chart)
        {
            return OnMouseWheel(e, chart);
        }

        /// <summary>A pan or zoom started at the place: the place and the camera's target, location and matrices then are
        /// kept, since the moves work from them (the 3D view also keeps the axis ranges).</summary>
        internal virtual void MouseButtonActionPanZoomStarted(int xClientCoord, int yClientCoord, MouseButtonAction3D panZoomAction)
        {
            if (m_camera == null)
                return;
            m_pointLastDragPos = new Arction.RenderingDefinitions.PointInt(xClientCoord, yClientCoord);
            m_vPanZoomStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
            m_vPanZoomStartCamLocation = m_camera.m_vLocation;
            m_matViewStart = m_camera.m_matViewModelTruck;
            m_matProjectionStart = m_camera.m_matProjection;
        }

        /// <summary>The pointer moved while panning: the camera's target moves by the world delta from where the pan started
        /// (DoMouseWheelPanPerspective); the 3D view moves its camera or axes by its operation.</summary>
        internal virtual void OnMouseMoveForPanAndZoom(Vector3 mouseDelta, int xClientCoord, int yClientCoord)
        {
            DoMouseWheelPanPerspective(mouseDelta, xClientCoord, yClientCoord);
        }

        /// <summary>The view's wheel handling (ViewBase.ZFC) is the 3D views' OnMouseWheelScrolledLocal.</summary>
        internal override bool ZFC(System.Windows.Forms.MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            return OnMouseWheelScrolledLocal(eventArguments, chart);
        }
    }
}
