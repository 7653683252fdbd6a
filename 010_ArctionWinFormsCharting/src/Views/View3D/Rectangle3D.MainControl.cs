// Written for this build from its callers: the rectangle's draw data, rebuild, transformation and axes under the
// names the main control's 3D frame (LightningChartUltimate.View3DShapesAndLights.cs) uses.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class Rectangle3D
    {
        internal bool IZ { get { return m_bNeedRecreateDrawData; } }

        internal void GHC()
        {
            CreateDrawData();
        }

        internal DrawData VS { get { return m_drawDataBuffer_ref; } }

        internal Matrix HZ { get { return m_transformation; } }

        internal void SSD(View3D view)
        {
            UpdateTransformationMatrix(view);
        }

        internal Axis3DBase ZY { get { return XAxis3D; } }
        internal Axis3DBase AZ { get { return YAxis3D; } }
        internal Axis3DBase BZ { get { return ZAxis3D; } }

        /// <summary>The mouse hit test under the view's name.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            return IsMouseOver_hittest(x, y, ray, out depth);
        }

        /// <summary>The view the item belongs to (its owner).</summary>
        internal void Instance_SetView3D(View3D view)
        {
            YEC(view);
        }
    }
}
