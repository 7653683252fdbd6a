using System;
using System.Collections.Generic;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its callers (the type is not in the source): where components subscribe to
    /// messages from the licence side. Subscribers are held weakly, so a subscribed component can still be
    /// collected. Nothing in the build sends such messages.
    /// </summary>
    public static class CustomWeakEventAggregator
    {
        private static readonly List<WeakReference> s_subscribers = new List<WeakReference>();

        public static void Subscribe(EventHandler<CustomDataEventArgs> handler)
        {
            lock (s_subscribers)
            {
                s_subscribers.RemoveAll(reference => !reference.IsAlive);
                s_subscribers.Add(new WeakReference(handler));
            }
        }
    }
}
