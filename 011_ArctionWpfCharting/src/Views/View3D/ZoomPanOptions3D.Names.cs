// Written from its callers (025's 3D view reads these zoom and pan settings; 012's options do not declare them).
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class ZoomPanOptions3DBase
    {
        /// <summary>The view the options belong to (025's name).</summary>
        internal object F
        {
            get { return (object)m_view3D ?? m_owner; }
        }
    }

    public partial class ZoomPanOptions3D
    {
        /// <summary>Action of the middle mouse button.</summary>
        internal MouseButtonAction3D m_mouseButtonActionMiddle = MouseButtonAction3D.None;

        /// <summary>Whether zooming keeps the zoomed range inside the axes' ranges.</summary>
        internal bool m_bLimitZoomInsideGraph = true;

        /// <summary>Edge styles of the zoom box when zooming in and out, and its colour.</summary>
        internal LineStyle3DZoomBox m_lineStyleEdgeZoomIn = new LineStyle3DZoomBox();
        internal LineStyle3DZoomBox m_lineStyleEdgeZoomOut = new LineStyle3DZoomBox();
        internal Color m_colorZoomBox = Color.FromArgb(128, Color.White);
        internal ColorRD m_frustimTransparent = new ColorRD(0x40FFFFFF);

        /// <summary>Mouse movement (pixels in X and Y) below which a drag is not a rectangle zoom (4 x 4, as the XY options).</summary>
        internal PointIntXY m_rectangleZoomingThreshold = new PointIntXY(4, 4);

        /// <summary>What a right-to-left drag does, and whether the zoom-out cross is drawn in front.</summary>
        internal RightToLeftZoomAction3D m_rightToLeftZoomAction = RightToLeftZoomAction3D.ZoomOut;
        internal bool m_bDrawFrontCrossWhenZoomingOut = true;

        /// <summary>Factor an axis range grows by when zooming out.</summary>
        internal double m_dAxisZoomOutFactor = 2.0;
    }
}
