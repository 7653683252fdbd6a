// Written for this build from its callers: what the 3D annotation's target dragging asks of the view.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D : View3DBase
    {
        /// <summary>
        /// Brings the world rotation and scale up to date before a mouse ray is cast. This build keeps no separate
        /// world rotation or scale: the ray is cast through the camera's current view and projection matrix, so there
        /// is nothing to update.
        /// </summary>
        internal void GetWorldRotationAndScaling()
        {
        }
    }
}
