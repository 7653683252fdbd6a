// Written for this build from its callers (the round and Smith series): what PropagateEvents passes on, the node the
// events go to (every A.JE node is one; the series compare it with their owner node).
namespace Arction.WinForms.Charting
{
    internal interface EventsState
    {
    }
}
