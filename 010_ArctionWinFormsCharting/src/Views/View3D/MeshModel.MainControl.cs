// Written for this build from its callers: the model's meshes, rebuild, world matrix and texture addressing under
// the names the main control's 3D frame (LightningChartUltimate.Series3DPlotting.cs) uses.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class MeshModel
    {
        internal bool IZ { get { return m_bRecreateGeometryRequired; } }

        internal void GHC()
        {
            UpdateGeometry();
        }

        /// <summary>The fill and the wireframe mesh.</summary>
        internal EngineMesh CZ { get { return m_engineMeshModel; } }
        internal EngineMesh DZ { get { return m_engineMeshWireframe; } }

        /// <summary>The wireframe's colours follow the model's settings.</summary>
        internal void DSD()
        {
            UpdateMeshModelWireFrameColor();
        }

        internal Matrix HZ { get { return m_matrixMesh; } }

        internal TextureAddress UY
        {
            get { return m_textureWrapMode == TextureWrapMode.Border ? TextureAddress.Border : TextureAddress.Wrap; }
        }

        /// <summary>The mouse hit test under the view's name.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            return IsMouseOver_Modified(x, y, ray, out depth);
        }

        /// <summary>A mouse event with the mouse's world ray, under the 3D view's name: the model's own pass, which traces the triangle.</summary>
        internal override bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, Ray ray, MouseCoordinateSpace space)
        {
            return IsMouseClicked_Modified(e, type, ray, new PointDIP());
        }

        /// <summary>The view the item belongs to (its owner).</summary>
        internal void SetView3D(View3D view)
        {
            YEC(view);
        }
    }
}
