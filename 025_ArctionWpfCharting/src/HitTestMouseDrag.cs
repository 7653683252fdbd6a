// Written from its callers: what a mouse drag hit, passed by the mouse handling to an item's mouse move
// (012's polar sector passes it on to its base).
namespace Arction.Wpf.Charting
{
    internal enum HitTestMouseDrag
    {
        None
    }
}
