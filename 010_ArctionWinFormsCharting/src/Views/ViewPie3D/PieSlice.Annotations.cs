// Written for this build from its callers: the point of the slice the 3D pie annotation's target snaps to.
using SharpDX;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class PieSlice
    {
        /// <summary>Where the mouse ray met the slice in its last hit test (m_collisionPoint).</summary>
        internal Vector3 WV
        {
            get { return m_collisionPoint; }
        }
    }
}
