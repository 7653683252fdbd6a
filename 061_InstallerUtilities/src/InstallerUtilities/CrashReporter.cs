using System;

namespace InstallerUtilities
{
    /// <summary>
    /// Reports unhandled exceptions of the installer process to the installer log.
    /// </summary>
    public static class CrashReporter
    {
        private static bool _enabled;

        public static bool EnableCrashReports
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (value != _enabled)
                {
                    if (value)
                    {
                        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                    }
                    else
                    {
                        AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                    }
                    _enabled = value;
                }
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception excp = e.ExceptionObject as Exception;
            Util.DebugReport("Crash: unhandled exception{0}. {1}", e.IsTerminating ? " (terminating)" : string.Empty, excp);
        }
    }
}
