// Written for this build from its callers: the point of the slice the 3D pie annotation's target snaps to, and the
// slice as an item that shows the mouse over it and its legend entry's highlight (A.XB: the mouse object and the pie
// view's legend tell it).
using SharpDX;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class PieSlice : global::A.XB
    {
        /// <summary>Where the mouse ray met the slice in its last hit test (m_collisionPoint).</summary>
        internal Vector3 WV
        {
            get { return m_collisionPoint; }
        }

        /// <summary>The slice is (or no longer is) the item under the mouse.</summary>
        void global::A.XB.ZEC(bool moused)
        {
            m_bMouseOver = moused;
        }

        /// <summary>The slice is highlighted (or not) from its legend entry (AP).</summary>
        void global::A.XB.AFC(bool highlighted)
        {
            m_bHighlight = highlighted;
        }
    }
}
