// Written for this build from its callers: the camera's place and matrices under the names the main control's 3D
// and 3D pie frames (LightningChartUltimate.Axis3DDrawData.cs, .Bars3DAndPie3D.cs) read them by.
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class Camera3D
    {
        /// <summary>The camera's place (the engine may move it while it places the axes).</summary>
        internal ref Vector3 m_eyePosition { get { return ref m_vCameraLocation; } }
        /// <summary>The camera location the engine's 3D rectangle drawing takes (the 3D rectangle's name).</summary>
        internal Vector3 ViewFrustum_left_bottom_near_point { get { return m_vCameraLocation; } }

        internal Matrix m_view { get { return m_ViewMatrix; } }
        internal Matrix m_viewMatrix { get { return m_ViewMatrix; } }
        internal Matrix m_projection { get { return m_ProjectionMatrix; } }
        internal Matrix m_projectionMatrix { get { return m_ProjectionMatrix; } }

        /// <summary>A message of the camera, given to its chart's messages (none without a chart).</summary>
        internal void RaiseMessage(MessageSeverity severity, MessageType type, string details, string stackTrace, bool forceThrow, object source, System.Exception internalError)
        {
            if (OwnerChart != null)
                OwnerChart.RaiseMessage(severity, type, source ?? this, details, stackTrace, forceThrow, internalError);
        }

        /// <summary>Sets a predefined camera without a change report (a view making its camera): SetPredefinedCamera_i.</summary>
        internal void TQD(PredefinedCamera type)
        {
            SetPredefinedCamera_i(type);
        }
    }
}
