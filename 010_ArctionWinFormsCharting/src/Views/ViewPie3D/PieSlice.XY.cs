// Written for this build from its callers: what the 3D pie view (ViewPie3D.cs) uses of a slice under the other
// build's names: its legend icon draw data (YV), its draw data (EW), the mouse handling with the view's pick ray, and
// the name its default title shows (004's PieSlice); PieDrawData.K.
using System.Windows.Forms;
using SharpDX;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class PieSlice
    {
        internal object YV;
        internal PieDrawData EW;

        internal string Name
        {
            get { return ToString(); }
        }

        /// <summary>Keeps the view's pick ray for the hit test (IsMouseOver) and handles the mouse as DoMouse does.</summary>
        internal bool EFC(MouseEventArgs e, MouseEventType type, Ray mouseRay, A.MB buttons)
        {
            m_touchVector = mouseRay;
            return EFC(e, type, buttons, true, false, false);
        }
    }

    internal partial class PieDrawData
    {
        /// <summary>DisposeDrawData under the name the view calls it by.</summary>
        internal void K()
        {
            DisposeDrawData();
        }
    }
}
