// Written from its callers (the polar marker's common mouse handler passes it on): the last mouse state handed to
// an event marker's mouse handling; the callers read nothing of it.
namespace Arction.Wpf.Charting.EventMarkers
{
    internal class CMouse
    {
    }
}
