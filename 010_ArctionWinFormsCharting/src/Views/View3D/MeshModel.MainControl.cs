// Written for this build from its callers: the model's rebuild, wireframe colours and world matrix under
// the names the main control's 3D frame (LightningChartUltimate.17.cs) uses.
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

        /// <summary>The wireframe's colours follow the model's settings.</summary>
        internal void DSD()
        {
            UpdateMeshModelWireFrameColor();
        }

        internal Matrix HZ { get { return m_matrixMesh; } }
    }
}
