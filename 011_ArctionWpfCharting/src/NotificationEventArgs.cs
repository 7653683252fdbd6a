// Written from its callers: an event raise queued by the chart while a frame is drawn (011's dmwlc queues it, the frame
// pipeline invokes the queued raises after drawing; line series cursors queue their position changes the same way).
// 025 calls a queued raise AfterRenderEvent.
global using AfterRenderEvent = Arction.Wpf.Charting.NotificationEventArgs;

using System;

namespace Arction.Wpf.Charting
{
    internal class NotificationEventArgs
    {
        /// <summary>The handlers to invoke.</summary>
        internal Delegate m_method;
        /// <summary>Their arguments (sender first).</summary>
        internal object[] m_args;

        internal NotificationEventArgs(Delegate method, object[] args)
        {
            m_method = method;
            m_args = args;
        }

        /// <summary>025's names of the raise and its arguments (its after-render events).</summary>
        internal Delegate m_eventDelegate { get { return m_method; } }
        internal object[] m_eventArgs { get { return m_args; } }
    }

    /// <summary>011's name of the queued raise.</summary>
    internal class fxpla : NotificationEventArgs
    {
        internal fxpla(Delegate method, object[] args)
            : base(method, args)
        {
        }
    }
}
