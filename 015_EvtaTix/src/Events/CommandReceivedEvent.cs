using EvtaTix.Communication;
using Microsoft.Practices.Composite.Presentation.Events;

namespace EvtaTix.Events
{
    /// <summary>
    /// A command received from the host program (see BreezeCommandReceiver).
    /// </summary>
    public class CommandReceivedEvent : CompositePresentationEvent<CommonEventArgs>
    {
    }
}
