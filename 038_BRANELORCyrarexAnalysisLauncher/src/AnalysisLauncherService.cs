namespace BRANELOR.Cyrarex.AnalysisLauncher
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using BRANELOR.Cyrarex.Util;

    /// <summary>
    /// The launcher's WCF service: one instance serves every call, so the trackers of the
    /// processes it started live as long as the launcher.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    class AnalysisLauncherService : IAnalysisLauncherService
    {
        /// <summary>
        /// Set by Stop; the launcher's main thread waits on it.
        /// </summary>
        public static readonly ManualResetEvent StopWaitHandle = new ManualResetEvent(false);

        readonly Dictionary<Guid, AnalysisProcessTracker> _trackers = new Dictionary<Guid, AnalysisProcessTracker>();

        public bool RunAnalysis(out Guid processGuid, string args)
        {
            processGuid = Guid.Empty;
            string program = CyrarexGlobalConfig.Default.AnalysisEngineBinary;
            try
            {
                ServiceHostManager.DebugReport(string.Format(CultureInfo.CurrentCulture, "Info: RunAnalysis {0} {1}", program, args));
                ProcessStartInfo startInfo = new ProcessStartInfo(program, args)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    WorkingDirectory = Path.GetDirectoryName(program),
                };
                Process process = Process.Start(startInfo);

                AnalysisProcessTracker tracker = new AnalysisProcessTracker(process);
                process.BeginErrorReadLine();
                lock (_trackers)
                {
                    _trackers[tracker.ID] = tracker;
                }
                processGuid = tracker.ID;
                return true;
            }
            catch (Exception ex)
            {
                ServiceHostManager.ExceptionReport(string.Format(CultureInfo.CurrentCulture, "RunAnalysis failed to start {0}", program), ex);
                return false;
            }
        }

        public bool GetAnalysisProcessStatus(out bool hasExited, out string error, out int processExitCode, Guid processGuid)
        {
            hasExited = false;
            error = null;
            processExitCode = 0;

            AnalysisProcessTracker tracker;
            lock (_trackers)
            {
                if (!_trackers.TryGetValue(processGuid, out tracker))
                    return false;
            }

            hasExited = tracker.HasExited;
            error = tracker.Error;
            processExitCode = tracker.ExitCode;
            return true;
        }

        public void StopTrackingAnalysisProcess(Guid processGuid)
        {
            AnalysisProcessTracker tracker;
            lock (_trackers)
            {
                if (!_trackers.TryGetValue(processGuid, out tracker))
                    return;
                _trackers.Remove(processGuid);
            }
            tracker.Dispose();
        }

        public void Stop()
        {
            ServiceHostManager.DebugReport("Info: Stop requested.");
            StopWaitHandle.Set();
        }
    }
}
