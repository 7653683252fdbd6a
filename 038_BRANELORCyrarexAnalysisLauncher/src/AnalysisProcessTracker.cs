/*
 * Wraps an already-started process so it can be tracked under a new Guid, keeping its most recent
 * error output line and its exit code. The constructor either records the exit code at once, if
 * the process has already ended, or subscribes to the Exited and ErrorDataReceived events. Both
 * the exit handler and Dispose detach those handlers, so either can run first. Each step is logged
 * through ServiceHostManager, and failures in the handlers are reported rather than thrown.
 */
namespace BRANELOR.Cyrarex.AnalysisLauncher
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    class AnalysisProcessTracker : IDisposable
    {
            #region members
        /// <summary>
        /// Dispose only detaches handlers from this process and never disposes it.
        /// </summary>
        Process _process = null;

            #endregion

            #region public methods
        /// <summary>
        /// The Guid is created per tracker and not taken from the process, so two trackers over one
        /// process get different IDs.
        /// </summary>
        public Guid ID { get; private set; }

        public int ProcessID 
        {
            get { return _process.Id; }
        }

        public string Error { get; private set; }

        public int ExitCode { get; private set; }

        public bool HasExited
        {
            get 
            { 
                // Exited is raised on another thread a moment after the process ends, so the exit
                // code is also read here, before an exit is reported.
                if (_process.HasExited)
                    ExitCode = _process.ExitCode;
                return _process.HasExited; 
            }
        }
        public AnalysisProcessTracker(Process process)
        {
            _process = process;
            ID = Guid.NewGuid();
            ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Info: AnalysisProcessTracker created for process {0}.", ID));
            // A process that has already ended gets no handlers, so the exit code recorded here
            // stays fixed for the tracker's lifetime.
            if (HasExited)
            {
                ExitCode = process.ExitCode;
                ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Warning: AnalysisProcessTracker, process {0} has already exited. Exit code {1}.", ID, ExitCode));
            }
            else
            {
                // Exited is raised only while EnableRaisingEvents is true, so it is set before the
                // handler is attached.
                process.EnableRaisingEvents = true;
                process.Exited += OnAnalysisProcessExited;
                process.ErrorDataReceived += OnAnalysisProcessErrorDataReceived;
            }
        }

        private void OnAnalysisProcessErrorDataReceived(object sender, DataReceivedEventArgs args)
        {
            try
            {
                // Each call replaces the value, so Error holds only the most recent line of error
                // output. Data is null once the stream closes, which keeps the last line.
                Error = args.Data ?? Error;
                ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Warning: AnalysisProcessTracker, process {0} has error '{1}'.", ID, Error));
            }
            catch (Exception ex)
            {
                ServiceHostManager.ExceptionReport("AnalysisProcessTracker failed to handle Process.ErrorDataReceived event", ex);
            }
        }

        private void OnAnalysisProcessExited(object sender, EventArgs args)
        {
            try
            {
                // Detaching first means a later Dispose finds nothing left to remove.
                _process.Exited -= OnAnalysisProcessExited;
                _process.ErrorDataReceived -= OnAnalysisProcessErrorDataReceived;

                ExitCode = _process.ExitCode;
                ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Info: AnalysisProcessTracker, process {0} exited with code {1}.", ID, ExitCode));
            }
            catch (Exception ex)
            {
                ServiceHostManager.ExceptionReport("AnalysisProcessTracker failed to handle Process.Exited event", ex);
            }
        }

        public void Dispose()
        {
            try
            {
                ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Info: AnalysisProcessTracker for process {0} disposed.", ID));
                // Removing a handler that is no longer attached does nothing, so this is harmless
                // after OnAnalysisProcessExited has already run.
                _process.Exited -= OnAnalysisProcessExited;
                _process.ErrorDataReceived -= OnAnalysisProcessErrorDataReceived;
            }
            catch (Exception ex)
            {
                ServiceHostManager.ExceptionReport(string.Format(CultureInfo.CurrentCulture, "AnalysisProcessTracker for process {0} failed to dispose", ID), ex);
            }
        }
    }
}
#endregion
