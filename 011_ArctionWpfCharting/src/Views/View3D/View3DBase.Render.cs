// Written from its callers (the chart's 3D drawing: 011's LightningChart partials under readable names, 025's under
// letters): the 3D box's corners, positions moved towards the camera, projection to the control, the camera target
// marker and the overlay material.
using System;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting
{
    /// <summary>The eight corners of a 3D view's box (world coordinates; front is the -Z side). In the chart's
    /// namespace, where the chart's axis drawing reads them.</summary>
    internal class View3DCorners
    {
        internal Vector3 m_topLeftFront;
        internal Vector3 m_topRightFront;
        internal Vector3 m_topLeftBack;
        internal Vector3 m_topRightBack;
        internal Vector3 m_bottomLeftFront;
        internal Vector3 m_bottomRightFront;
        internal Vector3 m_bottomLeftBack;
        internal Vector3 m_bottomRightBack;
    }
}

namespace Arction.Wpf.Charting.Views.View3D
{
    public abstract partial class View3DBase
    {
        /// <summary>The camera target marker box (built once, dropped when the target moves); 011 calls it cjkye.</summary>
        [NonSerialized] internal DrawData RXB;

        internal DrawData cjkye
        {
            get { return RXB; }
            set { RXB = value; }
        }

        /// <summary>Material of the overlay items drawn over the 3D scene.</summary>
        [NonSerialized] internal RenderingEngineBase.Material YXB = new RenderingEngineBase.Material();

        /// <summary>The item the mouse is over in the view: the 3D view's mouse item (RUB), the pie view's priority item.</summary>
        internal MouseItemReference m_mouseOverProperties
        {
            get
            {
                ViewPie3D.ViewPie3D pie = this as ViewPie3D.ViewPie3D;
                if (pie != null)
                    return pie.m_highlightObject_priorityOutOfBorder;
                View3D view = this as View3D;
                m_mouseOver.Item = view != null ? view.RUB.Item : null;
                return m_mouseOver;
            }
        }

        [NonSerialized] private MouseItemReference m_mouseOver = new MouseItemReference();

        /// <summary>The box's corners: the view's dimensions centred on the origin.</summary>
        internal View3DCorners GetCorners()
        {
            float x = m_dimensions != null ? m_dimensions.m_fX / 2f : 50f;
            float y = m_dimensions != null ? m_dimensions.m_fY / 2f : 25f;
            float z = m_dimensions != null ? m_dimensions.m_fZ / 2f : 50f;
            View3DCorners corners = new View3DCorners();
            corners.m_topLeftFront = new Vector3(-x, y, -z);
            corners.m_topRightFront = new Vector3(x, y, -z);
            corners.m_topLeftBack = new Vector3(-x, y, z);
            corners.m_topRightBack = new Vector3(x, y, z);
            corners.m_bottomLeftFront = new Vector3(-x, -y, -z);
            corners.m_bottomRightFront = new Vector3(x, -y, -z);
            corners.m_bottomLeftBack = new Vector3(-x, -y, z);
            corners.m_bottomRightBack = new Vector3(x, -y, z);
            return corners;
        }

        /// <summary>The same corners under 025's letters.</summary>
        internal global::A.AH KCE()
        {
            View3DCorners corners = GetCorners();
            global::A.AH vertices = new global::A.AH();
            vertices.A = corners.m_topLeftFront;
            vertices.C = corners.m_topRightFront;
            vertices.I = corners.m_topLeftBack;
            vertices.J = corners.m_topRightBack;
            vertices.F = corners.m_bottomLeftFront;
            vertices.H = corners.m_bottomRightFront;
            vertices.K = corners.m_bottomLeftBack;
            vertices.L = corners.m_bottomRightBack;
            return vertices;
        }

        /// <summary>The position moved the distance towards the camera (axis lines drawn over the walls).</summary>
        internal Vector3 JCE(Vector3 position, float distance)
        {
            return VertexOffsetPosition(position, distance);
        }

        /// <summary>The world point's location in the control (pixels, or DIPs).</summary>
        internal Vector2 ProjectAndScaleTo2DClipped(Vector3 world, bool useDIP)
        {
            return ToScreen(world, useDIP);
        }
        /// <summary>A pinch on a touch screen: the camera moves away by the factor (direction -1, pinch in) or closer
        /// (direction 1).</summary>
        internal void ZoomViewMultiTouch(double factor, int direction)
        {
            if (m_camera == null || factor <= 0)
                return;
            double distance = direction < 0 ? m_camera.m_dViewDistance * factor : m_camera.m_dViewDistance / factor;
            m_camera.ViewDistance = distance;
        }
        /// <summary>
        /// The chart's steps around its segment drawing (dmwky calls vwhve after the margins change, dmwkz vwhvf to free
        /// the views' draw data): the viewport and camera follow the margins; the items' draw data is dropped and made
        /// again on the next frame (releaseData makes no difference to a 3D view).
        /// </summary>
        internal void vwhve()
        {
            UpdateGraphLayout();
        }

        internal void vwhvf(bool releaseData)
        {
            FreeAll();
        }

        /// <summary>
        /// The view taken by the chart (025's view setters call it before TDC): draw data made by another chart's engine
        /// is dropped, so this chart's engine makes it again.
        /// </summary>
        internal void BHC()
        {
            FreeAll();
        }
    }
}
