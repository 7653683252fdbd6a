/*
 * Routes two kinds of event to WPF weak-event listeners, so the event sources do not keep
 * listeners alive. The system-wide session-switch event is keyed by a null source, and each
 * DispatcherTimer's Tick is keyed by that timer. All static calls share one lazily created
 * manager. WeakEventManager calls StartListening and StopListening to hook and unhook the real
 * event for each source, and incoming events go to DeliverEvent under the key they were registered
 * with.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Resources;
using Microsoft.Win32;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.Windows.Automation.Peers;

namespace Arction.Wpf.SemibindableCharting
{
    public class ChartWeakEventManager : WeakEventManager
    {
        #region Constructor

        public ChartWeakEventManager()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers under the null source, which StartListening maps to
        /// SystemEvents.SessionSwitch.
        /// </summary>
        public static void AddListener(IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(null, listener);
        }

        /// <summary>
        /// The source argument is not used, and the listener is always removed from the null-source
        /// (session-switch) list.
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

        /// <summary>
        /// A null source hooks session switching, a DispatcherTimer hooks its Tick, and any other
        /// source hooks nothing.
        /// </summary>
        protected override void StartListening(object source)
        {
            if (source == null)
            {
                SystemEvents.SessionSwitch += new SessionSwitchEventHandler(HandleSessionSwitch);
            }
            else
            {
                if (source is DispatcherTimer)
                {
                    DispatcherTimer timer = (DispatcherTimer)source;
                    timer.Tick += new EventHandler(HandleTimerTick);
                }
            }
        }

        void HandleTimerTick(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// Passes a null sender so the event reaches listeners registered under the null source
        /// rather than under the object that raised it.
        /// </summary>
        void HandleSessionSwitch(object sender, EventArgs e)
        {
            DeliverEvent(null, e);
        }

        protected override void StopListening(object source)
        {
            if (source == null)
            {
                SystemEvents.SessionSwitch -= new SessionSwitchEventHandler(HandleSessionSwitch);
            }
            else
            {
                if (source is DispatcherTimer)
                {
                    DispatcherTimer timer = (DispatcherTimer)source;
                    timer.Tick -= new EventHandler(HandleTimerTick);
                }
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Returns the manager registered for this type, creating and registering one on first use
        /// so that later calls share it.
        /// </summary>
        private static ChartWeakEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(ChartWeakEventManager);
                ChartWeakEventManager manager = (ChartWeakEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new ChartWeakEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }

        #endregion
    }
}
