using System;
using System.Collections.Generic;

using Microsoft.Practices.Composite.Events;

namespace EvtaTix.Ascent.Common
{
    /// <summary>
    /// Implement a non-thread-safe event aggregator
    /// </summary>
    public sealed class EventAggregator
    {
        /// <summary>
        /// Private constructor - assist in the implementation of the singleton pattern
        /// </summary>
        private EventAggregator()
        {
            // hide the default constructor and allow only private
            _events = new Dictionary<Type, object>();
        }

        /// <summary>
        /// Gets or initializes the event aggregator singleton global instance
        /// </summary>
        public static EventAggregator Instance
        {
            get { return _instance; }
        }


        /// <summary>
        /// Get (or Create/Init) an event by its type; if the event does not yet exist,
        /// it will be instantiated using a reflection call.
        /// </summary>
        /// <typeparam name="TEventType">the event type</typeparam>
        /// <returns>the instance of the specify event</returns>
        public static TEventType GetEvent<TEventType>() where TEventType : EventBase
        {
            // Keeps one shared instance per event type, created on the first request. TEventType
            // needs a public parameterless constructor; without one, GetConstructor returns null
            // and Invoke throws NullReferenceException. Nothing is locked here.
            Type eventType = typeof(TEventType);

            if (!_events.ContainsKey(eventType))
            {
                TEventType newEvent = (TEventType)eventType.GetConstructor(new Type[0]).Invoke(null);
                _events.Add(eventType, newEvent);
            }
            return (TEventType)_events[eventType];
        }

        #region INSTANCE_VARIABLES

        private static readonly EventAggregator _instance = new EventAggregator();
        /// <summary>
        /// The constructor run by _instance's initializer sets this field. Static initializers run
        /// in textual order, so an initializer added here would replace that dictionary.
        /// </summary>
        private static Dictionary<Type, object> _events;
        #endregion 
        #region SUBSCRIBER_MANAGEMENT

        /// <summary>
        /// Contains a collection of subscribers
        /// </summary>
        private static Dictionary<Type, List<object>> _subscribers =
            new Dictionary<Type, List<object>>();

        #endregion
    }
}
