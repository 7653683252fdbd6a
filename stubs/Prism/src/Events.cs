// Stand-in for Prism 6 (not served by any registry): the event aggregator and PubSubEvent.
// Publish calls every subscriber on the publisher's thread (Prism's default ThreadOption.PublisherThread);
// subscribers are held by strong reference.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Action<TPayload>>> _subscriptions =
            new List<KeyValuePair<SubscriptionToken, Action<TPayload>>>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            var token = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(new KeyValuePair<SubscriptionToken, Action<TPayload>>(token, action));
            }
            return token;
        }

        public void Publish(TPayload payload)
        {
            List<KeyValuePair<SubscriptionToken, Action<TPayload>>> subscribers;
            lock (_subscriptions)
            {
                subscribers = new List<KeyValuePair<SubscriptionToken, Action<TPayload>>>(_subscriptions);
            }
            foreach (var subscriber in subscribers)
            {
                subscriber.Value(payload);
            }
        }
    }
}
