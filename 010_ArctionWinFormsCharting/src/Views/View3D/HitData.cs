// Written for this build from its callers (the 3D view's mouse hit list): no file of the tree declares it.
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// An item that the mouse ray hits: the item, the depth of the hit and the mouse buttons.
    /// </summary>
    internal struct HitData
    {
        internal object Item;
        internal float Depth;
        internal MouseButtons MouseButtons;
    }
}
