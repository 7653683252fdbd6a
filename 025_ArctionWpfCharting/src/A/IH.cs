// Written from its callers (View3D's parallel picking): a series hit by the mouse ray.
using System.Windows.Input;

namespace A
{
    internal struct IH
    {
        /// <summary>The hit series.</summary>
        internal object A;
        /// <summary>Length of the mouse ray to the hit, in the view's coordinate system.</summary>
        internal float C;
        /// <summary>The button of a button event (valid when H is set).</summary>
        internal MouseButton F;
        internal bool H;
    }
}
