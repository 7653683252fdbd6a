// Written for this build from its callers: what the 3D pie view (ViewPie3D.cs) and the pie annotation
// (Annotation3DPie.cs) use of a slice under the other build's names: its legend icon draw data (YV), its draw data
// (EW), the point an annotation targets (WV), its mouse and highlight states as a highlightable item (A.XB), the
// mouse handling with the view's pick ray, and the name its default title shows; PieDrawData.K.
using System.Windows.Forms;
using SharpDX;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class PieSlice : A.XB
    {
        internal object YV;
        internal PieDrawData EW;

        /// <summary>The middle of the slice (of the ring for a donut), where an annotation points.</summary>
        internal Vector3 WV
        {
            get { return m_vectorNorm; }
        }

        internal string Name
        {
            get { return ToString(); }
        }

        void A.XB.ZEC(bool moused)
        {
            m_bMouseOver = moused;
        }

        void A.XB.AFC(bool highlighted)
        {
            m_bHighlight = highlighted;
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
