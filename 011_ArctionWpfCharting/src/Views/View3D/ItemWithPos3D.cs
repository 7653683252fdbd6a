// Written from its callers (View3D's mouse picking): an item hit by the mouse ray and the distance along the ray.
using System.Windows.Input;

namespace Arction.Wpf.Charting.Views.View3D
{
    internal class ItemWithPos3D
    {
        /// <summary>The hit item (series, wall, axis, model, rectangle or polygon).</summary>
        internal object m_item;
        /// <summary>Distance from the ray origin to the hit.</summary>
        internal float m_fIntersectionDistance;
        /// <summary>The button of a button event; set only when m_bMouseButtonCaptured.</summary>
        internal MouseButton m_mouseButton;
        internal bool m_bMouseButtonCaptured;
    }
}
