// Written from its callers (the 3D pie view collects the slices its mouse ray hits and sorts them closest first;
// View3D.sortByClosestHit_intersection compares them).
using System.Windows.Input;

namespace Arction.Wpf.Charting.Views
{
    /// <summary>One item hit by a mouse ray.</summary>
    internal class RayHitTestResult
    {
        /// <summary>The item hit.</summary>
        internal object Item;

        /// <summary>Distance along the ray to the hit.</summary>
        internal float HitDistance;

        /// <summary>The mouse button of the event.</summary>
        internal MouseButton Button;

        /// <summary>Whether the hit test was made for a tool tip (a button event).</summary>
        internal bool ToolTipHit;
    }
}
