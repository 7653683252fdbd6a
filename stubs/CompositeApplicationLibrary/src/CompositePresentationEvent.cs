// Stand-in for the Composite Application Library (Prism v2), which no package registry serves:
// only the event members EvtaTix calls.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// Thread on which a subscriber is called.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// An event with a payload of type TPayload; subscribers are called on the thread they asked for.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// A UI-thread subscriber is called through the synchronization context of the thread that subscribed.
        /// </summary>
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription
                {
                    Action = action,
                    ThreadOption = threadOption,
                    Context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null
                });
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }
            foreach (var subscription in subscriptions)
            {
                var action = subscription.Action;
                switch (subscription.ThreadOption)
                {
                    case ThreadOption.UIThread when subscription.Context != null:
                        subscription.Context.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        private class Subscription
        {
            public Action<TPayload> Action;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
        }
    }
}
