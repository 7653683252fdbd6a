// Written for this build from its callers: the polygon's draw data, rebuild, model matrix and axes under the names
// the main control's 3D frame (LightningChartUltimate.View3DShapesAndLights.cs) uses.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class Polygon3D
    {
        internal bool IZ { get { return m_bNeedRebuild; } }

        internal void GHC()
        {
            InvalidateAnimated();
        }

        /// <summary>The fill and the lines.</summary>
        internal DrawData VS { get { return m_drawDataFill; } }
        internal DrawData MZ { get { return m_drawDataLines; } }

        internal Matrix HZ { get { return m_currentModelMatrix; } }

        internal void SSD(View3D view)
        {
            CalcModelMatrix(view);
        }

        /// <summary>The axes the polygon uses, and its place (the offset of its model) the frame sorts by.</summary>
        internal Axis3DBase ZY { get { return m_xAxisUsed; } }
        internal Axis3DBase AZ { get { return m_yAxisUsed; } }
        internal Axis3DBase BZ { get { return m_zAxisUsed; } }
        internal PointFloatXYZ QZ { get { return m_normalizedModelOffset; } }

        /// <summary>The mouse hit test under the view's name.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            return IsMouseOverPolygon(x, y, ray, out depth);
        }

        /// <summary>The view the item belongs to (its owner).</summary>
        internal void Instance_SetView3D(View3D view)
        {
            YEC(view);
        }
    }
}
