namespace BRANELOR.Cyrarex.AnalysisLauncher
{
    using System;
    using System.ServiceModel;
    using System.Security.Permissions;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using BRANELOR.Cyrarex.Util;
    using Microsoft.Win32;
    using BRANELOR.Analytics;

    class Program
    {
        #region static methods
        static void Main(string[] args)
        {
            // Runs before any other startup step, so the working folder is set before the worker
            // starts the service.
            ProcessHelper.SetWorkingFolder(null);
            Worker worker = new Worker(args);
            worker.Run();
        }
        #endregion
    }

    class Worker : ICrashReporter
    {
        #region constructor/destructor
        public Worker(string[] args)
        {
            // Registers this worker as the crash reporter. SilentMode keeps crash reports from
            // showing any UI, since this is a background host.
            CrashReporting.CrashReporter = this;
            CrashReporting.SilentMode = true;
        }
        #endregion

        /// <summary>
        /// Main worker function
        /// </summary>
        internal void Run()
        {
            // Blocks until the service signals StopWaitHandle. Any exception is swallowed, and the
            // finally block always stops the host, so the process can exit.
            try
            {
                ServiceHostManager.Start();
                AnalysisLauncherService.StopWaitHandle.WaitOne();
            }
            catch
            {
            }
            finally
            {
                ServiceHostManager.Stop();
            }
        }

        /// <summary>
        /// Returns the current application's state, which will help the 
        /// Internal team to recreate the current issue environment
        /// </summary>
        /// <param name="internalReport">bool if it is an internal report</param>
        /// <returns>application state to be attached in the crash report</returns>
        public string GetApplicationState(bool internalReport)
        {
            // Always returns an empty string, so crash reports carry no application state.
            return String.Empty;
        }

        /// <summary>
        /// Returns a crash report attachment
        /// </summary>
        /// <param name="internalReport">bool if it is an internal report</param>
        /// <returns>crash report attachment</returns>
        public string GetCrashReportAttachment(bool internalReport)
        {
            return String.Empty;
        }
    }
}
