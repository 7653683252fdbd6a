// Written for this build from its callers: one mouse hit of the 3D views' picking (the item, its distance along
// the pick ray, the mouse button).
using System.Windows.Forms;

namespace A
{
    internal struct SD
    {
        /// <summary>The item hit.</summary>
        internal object A;
        /// <summary>Its distance from the eye along the pick ray.</summary>
        internal float C;
        /// <summary>The mouse button of the pick.</summary>
        internal MouseButtons F;
    }
}
