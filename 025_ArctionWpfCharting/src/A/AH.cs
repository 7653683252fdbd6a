// Written from its callers (the chart's 3D axis drawing takes the 3D box's corners from View3DBase.KCE): the eight
// corners of the box under the letters the drawing uses. X axes run A->C (top front), I->J (top back), F->H (bottom
// front), K->L (bottom back); Y axes from a bottom corner to the top one above it; Z axes from front to back.
using SharpDX;

namespace A
{
    internal class AH
    {
        /// <summary>Top left front.</summary>
        internal Vector3 A;
        /// <summary>Top right front.</summary>
        internal Vector3 C;
        /// <summary>Bottom left front.</summary>
        internal Vector3 F;
        /// <summary>Bottom right front.</summary>
        internal Vector3 H;
        /// <summary>Top left back.</summary>
        internal Vector3 I;
        /// <summary>Top right back.</summary>
        internal Vector3 J;
        /// <summary>Bottom left back.</summary>
        internal Vector3 K;
        /// <summary>Bottom right back.</summary>
        internal Vector3 L;
    }
}
