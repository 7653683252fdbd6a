/*
 * Routes DispatcherTimer Tick events and the system session-switch event to listeners through
 * WPF's weak event pattern, so the event source does not hold listeners strongly. CurrentManager
 * creates one shared instance on first use, and the static AddListener and RemoveListener methods
 * register against it. A null source stands for the session-switch event, and a DispatcherTimer
 * source stands for that timer's Tick. WeakEventManager calls StartListening when a source gains
 * its first listener and StopListening when it loses its last.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// A class providing weak event facilities for dispatcher timer ticks and session switches.
    /// </summary>
    public class ChartWeakEventManager : WeakEventManager
    {
        #region Public constructor
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public ChartWeakEventManager() { }
        #endregion


        #region Public  interfaces

        #region Add/Remove listeners
        /// <summary>
        /// Registers under the null source, which subscribes the listener to session switches.
        /// </summary>
        public static void AddListener(IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(null, listener);
        }

        /// <summary>
        /// The Type argument is not used; the listener is removed from the null source, which
        /// undoes the one-argument AddListener.
        /// </summary>
        public static void RemoveListener(Type source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(null, listener);
        }

        public static void AddListener(DispatcherTimer source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(DispatcherTimer source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }
        #endregion
        #endregion




        #region Private implementation

        #region WeakEventManager Strategic implementation
        /// <summary>
        /// Sources that are neither null nor a DispatcherTimer are ignored here and in
        /// StopListening.
        /// </summary>
        protected override void StartListening(object source)
        {
            if (source == null)
            {
                SystemEvents.SessionSwitch += new SessionSwitchEventHandler(OnGlobalSessionSwitch);
            }
            else if (source is DispatcherTimer)
            {
                DispatcherTimer timer = source as DispatcherTimer;
                timer.Tick += new EventHandler(OnDispatcherTimedRedraw);
            }
        }

        void OnDispatcherTimedRedraw(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }


        void OnGlobalSessionSwitch(object sender, EventArgs e)
        {
            // Delivers with a null sender so that the event reaches listeners registered under the
            // null source rather than under the SystemEvents sender.
            DeliverEvent(null, e);
        }


        protected override void StopListening(object source)
        {
            if (source == null)
            {
                // A new delegate over the same instance and method compares equal, so this removes
                // the handler added in StartListening.
                SystemEvents.SessionSwitch -= new SessionSwitchEventHandler(OnGlobalSessionSwitch);
            }
            else if (source is DispatcherTimer)
            {
                DispatcherTimer timer = source as DispatcherTimer;
                timer.Tick -= new EventHandler(OnDispatcherTimedRedraw);
            }
        }
        #endregion

        #region Commonplace CurrentManager
        /// <summary>
        /// We need only one of these managers. Let's register always a single shared manager in this case.
        /// </summary>
        private static ChartWeakEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(ChartWeakEventManager);

                ChartWeakEventManager m = (ChartWeakEventManager)GetCurrentManager(managerType);

                // The first access creates the manager and registers it with SetCurrentManager,
                // and later accesses get that registered instance back.
                if (m == null)
                {
                    m = new ChartWeakEventManager();
                    SetCurrentManager(managerType, m);
                }
                return m;
            }
        }
        #endregion

        #endregion
    }
}
