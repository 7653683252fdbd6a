// Stand-in for the Composite Application Library (Prism v2), which no package registry serves:
// only the event members EvtaTix calls.
namespace Microsoft.Practices.Composite.Events
{
    /// <summary>
    /// Base of the events kept by an event aggregator.
    /// </summary>
    public abstract class EventBase
    {
    }
}
