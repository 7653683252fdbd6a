using Prism.Events;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Services
{
    /// <inheritdoc/>
    public class MessageService : IMessageService
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Initialize of an instance of MessageService class.
        /// </summary>
        /// <param name="eventAggregator">Event Aggregator.</param>
        public MessageService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <inheritdoc/>
        public void SendMessage(string message)
        {
            // Publishes to every subscriber of SentGlobalMessageEvent; with no subscribers the
            // message is dropped.
            _eventAggregator.GetEvent<EventAggregator.SentGlobalMessageEvent>().Publish(message);
        }
    }
}
