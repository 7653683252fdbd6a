// Written from its callers: the 3D camera's location and matrices under the names the chart's 3D frame (011 and 025),
// the 3D views, the data cursor and 012's models read them by, and the camera's messages to its chart. The camera
// keeps its rotation, target and view distance and rebuilds its view matrix from them (Camera3D.cs); these are
// readers of that state.
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class Camera3D
    {
        #region Location

        /// <summary>Camera location in world coordinates.</summary>
        internal ref Vector3 EVB
        {
            get { return ref m_cameraLocation_; }
        }

        internal Vector3 cjkuh
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 m_position
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 Position
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 position
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 m_camerapoint
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 m_camerapointrm
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 m_eye
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 cameraPos3D
        {
            get { return m_cameraLocation_; }
        }

        internal Vector3 CameraLocation
        {
            get { return m_cameraLocation_; }
        }

        /// <summary>The point the camera looks at.</summary>
        internal Vector3 m_lookAtTarget
        {
            get { return m_target != null ? new Vector3(m_target.m_fX, m_target.m_fY, m_target.m_fZ) : Vector3.Zero; }
        }

        internal Vector3 m_relativeLookAt
        {
            get { return m_lookAtTarget; }
        }

        /// <summary>Unit vector from the camera to its target.</summary>
        internal Vector3 viewDirection
        {
            get
            {
                Vector3 direction = m_lookAtTarget - m_cameraLocation_;
                if (direction.LengthSquared() > 0f)
                {
                    direction.Normalize();
                }
                return direction;
            }
        }

        internal Vector3 m_viewV
        {
            get { return viewDirection; }
        }

        /// <summary>The camera's up direction (from its view matrix).</summary>
        internal Vector3 upVector
        {
            get { return new Vector3(m_WorldViewMatrix.M12, m_WorldViewMatrix.M22, m_WorldViewMatrix.M32); }
        }

        /// <summary>A vector the chart's 3D frame computes into (passed by reference).</summary>
        [System.NonSerialized]
        internal Vector3 m_view;

        #endregion

        #region Matrices

        /// <summary>View matrix.</summary>
        internal Matrix cjkuf
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix CVB
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix m_mtxView
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix CameraProjectionMatrix
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix m_matrixViewTransform
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix viewMatrix
        {
            get { return m_WorldViewMatrix; }
        }

        internal Matrix m_matrixViewStandard
        {
            get { return m_WorldViewMatrix; }
        }

        /// <summary>Projection matrix.</summary>
        internal Matrix cjkui
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix FVB
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix mtxProjection
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix RenderingProjectionMatrix
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix m_matrixProjectionTransform
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix projectionMatrix
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix m_matrixProjectionStandard
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix ProjectionMatrix
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix arrowProjectionMatrix
        {
            get { return m_ProjectionMatrix; }
        }

        /// <summary>View and projection combined.</summary>
        internal Matrix MVB
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix cjkup
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix viewProjectionMatrix
        {
            get { return m_WorldViewProjectionMatrix; }
            set { m_WorldViewProjectionMatrix = value; }
        }

        internal Matrix m_matrixViewProjection
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix viewAndProjectionMatrix
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix m_viewprojection
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix MVP_Matrix
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        internal Matrix arrowViewProjectionMatrix
        {
            get { return m_WorldViewProjectionMatrix; }
        }

        /// <summary>Rebuilds the view and projection from the camera's state.</summary>
        internal void HAE()
        {
            reInitViewParameters();
        }

        /// <summary>Sets one of the predefined view points (the 3D pie's name of SetPredefinedCamera).</summary>
        internal void SetPredefinedViewPoint(PredefinedCamera predefinedCamera)
        {
            SetPredefinedCamera(predefinedCamera);
        }

        #endregion

        #region Messages

        /// <summary>The chart the camera belongs to (null when it is not in a chart).</summary>
        internal LightningChart m_CurChart
        {
            get { return FindChart(this); }
        }

        /// <summary>Reports a camera message to the chart (nothing when the camera is not in a chart).</summary>
        private void setCurMessage(MessageSeverity severity, MessageType type, string message, object details, bool throwException, object exception, object tag)
        {
            LightningChart chart = m_CurChart;
            if (chart != null)
            {
                chart.setCurMessage(severity, type, this, message, null, throwException, null);
            }
        }

        #endregion
    }
}
