// Written for this build from its callers: the camera's place and matrices under the names the main control's 3D
// and 3D pie frames (LightningChartUltimate.14.cs, .18.cs) read them by.
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class Camera3D
    {
        /// <summary>The camera's place (the engine may move it while it places the axes).</summary>
        internal ref Vector3 m_eyePosition { get { return ref m_vCameraLocation; } }

        internal Matrix m_view { get { return m_ViewMatrix; } }
        internal Matrix m_viewMatrix { get { return m_ViewMatrix; } }
        internal Matrix m_projection { get { return m_ProjectionMatrix; } }
        internal Matrix m_projectionMatrix { get { return m_ProjectionMatrix; } }
    }
}
