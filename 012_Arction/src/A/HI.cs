// Written from its callers (012's mouse items): how a mouse event is tested against an item.
namespace A
{
    internal enum HI
    {
        /// <summary>Full hit test.</summary>
        C = 2
    }
}
