// Written from its callers (012's mouse items, the mouse items' view step): how a mouse event is tested against an item.
namespace A
{
    internal enum HI
    {
        /// <summary>No hit test: the item is not under the mouse.</summary>
        A = 0,
        /// <summary>Full hit test.</summary>
        C = 2
    }
}
