// Written from its callers: the chart registers itself when it is built and leaves when it is disposed. The list
// holds the charts weakly, so a chart that is never disposed is not kept alive by it.
using System;
using System.Collections.Generic;

namespace Arction.Licensing
{
    internal static class CustomWeakEventManager
    {
        private static readonly List<WeakReference> s_listeners = new List<WeakReference>();

        internal static void AddListener(object listener)
        {
            lock (s_listeners)
            {
                s_listeners.RemoveAll(reference => !reference.IsAlive);
                s_listeners.Add(new WeakReference(listener));
            }
        }

        internal static void RemoveListener(object listener)
        {
            lock (s_listeners)
            {
                s_listeners.RemoveAll(reference => !reference.IsAlive || reference.Target == listener);
            }
        }
    }
}
