// Written from its callers (012's constant line mouse handling): the objects under the mouse, passed along to the
// series' mouse handling (which reads none of them).
namespace Arction.Wpf.Charting
{
    internal class MouseOverObjects
    {
    }
}
