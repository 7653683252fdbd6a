namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Gets a reference to the static application-based dispatcher, or if available, the 
    /// command-line-initialized Dispatcher object.
    /// </summary>
    public class RootDispatcherFetcher
    {
        /// <summary>
        /// Gets the Dispatcher instance belonging to the static application (or the current command-line initialized version if not found).
        /// </summary>
        /// <value>
        /// The Dispatcher instance belonging to the owning WPF System.Windows.Application object.
        /// </value>
        public static Dispatcher RootDispatcher
        {
            get
            {
                // Resolved once and cached. If no Application exists on first access, the first
                // caller's thread dispatcher is kept for all later calls, even after an
                // Application is created.
                return _rootDispatcher ?? (_rootDispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
            }
        }

        /// <summary>
        /// Indicates the "root" the current App dispatcher.
        /// </summary>
        private static Dispatcher _rootDispatcher;
    }
}
