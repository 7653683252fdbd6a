// Written from its callers (012's walls and mouse items pass it with a mouse event: where the item was hit).
namespace Arction.Wpf.Charting
{
    internal class MouseHitInfo
    {
        /// <summary>Distance along the mouse ray to the hit.</summary>
        internal float Distance = float.MaxValue;
        internal object Item;
    }
}
