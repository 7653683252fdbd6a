using Prism.Events;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.EventAggregator
{
    /// <summary>
    /// A view model reports that the application is busy (true) or idle again (false).
    /// </summary>
    public class IsBusyEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Text the shell appends to its window title.
    /// </summary>
    public class SetTitleEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// A message for the user, shown by the shell.
    /// </summary>
    public class SentGlobalMessageEvent : PubSubEvent<string>
    {
    }
}
