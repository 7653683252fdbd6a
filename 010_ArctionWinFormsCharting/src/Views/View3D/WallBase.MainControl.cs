// Written for this build from its callers: the wall's draw data, dirty state, rebuild and camera distance under the
// names the main control's 3D frame (LightningChartUltimate.ChartInfoAndRender3D.cs, .Annotations3DAndWalls.cs, .LegendBox3D.cs, LightningChartUltimate3D.cs) uses.
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class WallBase
    {
        /// <summary>The wall is to be made again (IZ, IsDirty), and makes it (GHC, CreateGeometry).</summary>
        internal bool IZ { get { return m_bGraphicsDataDirty; } }
        internal bool IsDirty { get { return m_bGraphicsDataDirty; } }

        internal void GHC()
        {
            UpdateGraphicsData();
        }

        internal void CreateGeometry()
        {
            UpdateGraphicsData();
        }

        /// <summary>The wall's face, and its major and minor grid lines of X and Y.</summary>
        internal DrawData RBB { get { return m_wallDrawData as DrawData; } }
        internal DrawData TBB { get { return m_majorGridXDrawData as DrawData; } }
        internal DrawData VBB { get { return m_minorGridXDrawData as DrawData; } }
        internal DrawData SBB { get { return m_majorGridYDrawData as DrawData; } }
        internal DrawData UBB { get { return m_minorGridYDrawData as DrawData; } }

        /// <summary>The wall's distance from the camera, as the engine works it out.</summary>
        internal ref float WBB { get { return ref m_fCameraDistance; } }

        internal bool SWD(Vector3 camera)
        {
            return IsWallBehindCamera(camera);
        }

        /// <summary>The mouse hit test under the view's name.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            return IsMouseOver(x, y, ray, out depth);
        }

        /// <summary>The wall lies on the camera's side of the graph (it is not drawn there, so it is not hit).</summary>
        internal bool IsWallOppositeToCameraDirection(Vector3 cameraLocation)
        {
            return Vector3.Dot(m_vWallCenter, cameraLocation - m_vWallCenter) > 0f;
        }
    }
}
