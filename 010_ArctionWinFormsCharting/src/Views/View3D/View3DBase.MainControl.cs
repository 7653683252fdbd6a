// Written for this build from its callers: what the main control's 3D frame and touch handling
// (LightningChartUltimate.11/.12/.14/.17/.18/.59.cs) read of a 3D view under their names: default materials, the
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

        /// <summary>A touch pan moves (the touch handling moves the camera itself in this build).</summary>
        internal void CWD(int x, int y)
        {
        }

        /// <summary>A 3D view keeps no document size of its own (the round views reset their zoom).</summary>
        internal void ResetViewDocumentSize()
        {
        }

        /// <summary>A touch gesture ended.</summary>
        internal void AGC()
        {
        }

        /// <summary>The wheel over the view: the base zooms the camera (OnMouseWheel).</summary>
        internal virtual bool OnMouseWheelScrolledLocal(System.Windows.Forms.MouseEventArgs e, LightningChartUltimate chart)
        {
            return OnMouseWheel(e, chart);
        }

        /// <summary>A mouse pan or zoom started; the 3D view keeps the ranges it works from.</summary>
        internal virtual void MouseButtonActionPanZoomStarted(int xClientCoord, int yClientCoord, MouseButtonAction3D panZoomAction)
        {
        }

        /// <summary>The mouse moved while panning or zooming; the 3D view moves its camera or axes.</summary>
        internal virtual void OnMouseMoveForPanAndZoom(Vector3 mouseDelta, int xClientCoord, int yClientCoord)
        {
        }

        /// <summary>The view's wheel handling (ViewBase.ZFC) is the 3D views' OnMouseWheelScrolledLocal.</summary>
        internal override bool ZFC(System.Windows.Forms.MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            return OnMouseWheelScrolledLocal(eventArguments, chart);
        }
    }
}
