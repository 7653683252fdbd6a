// Written for this build from its callers: an item of the main control's 3D pie depth sort
// (LightningChartUltimate.Bars3DAndPie3D.cs): its slice, draw data, normal and barycentre vectors and distance from the camera.
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting
{
    internal class DrawItem
    {
        internal Views.ViewPie3D.PieSlice m_pieSlice;
        internal DrawData m_3dDrawData;
        internal Vector3 m_transformedNormalCenter;
        internal Vector3 VectorToTriangleBarycenterExploded;
        internal float AverageDistanceToCameraBegin;

        /// <summary>The item's distance along the view direction.</summary>
        internal void ProjectTransform(Vector3 cameraToViewPoint)
        {
            AverageDistanceToCameraBegin = Vector3.Dot(VectorToTriangleBarycenterExploded, cameraToViewPoint);
        }
    }
}
