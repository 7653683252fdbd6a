// Written from its callers (the 3D pie view keeps the item that holds the mouse, e.g. while it is dragged, in
// m_highlightObject_priorityOutOfBorder.Item).
namespace Arction.Wpf.Charting.Views
{
    /// <summary>A replaceable reference to the mouse item currently given priority.</summary>
    internal class MouseItemReference
    {
        /// <summary>The item (null when none).</summary>
        internal object Item;
    }
}
