namespace BRANELOR.Cyrarex.AnalysisLauncher
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using BRANELOR.Cyrarex.Util;

    /// <summary>
    /// Hosts the launcher service at the well-known address
    /// (net.tcp://&lt;host&gt;:&lt;port&gt;/AnalysisLauncherService from the global settings) and
    /// writes the launcher's debug log.
    /// </summary>
    static class ServiceHostManager
    {
        public const string ServiceName = "AnalysisLauncherService";

        static ServiceHost _host;
        static Mutex _logLock;
        static string _logName;

        public static string ServiceAddress
        {
            get { return CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress() + ServiceName; }
        }

        public static void Start()
        {
            _host = new ServiceHost(new AnalysisLauncherService());
            _host.AddServiceEndpoint(typeof(IAnalysisLauncherService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), ServiceAddress);
            _host.Open();
            DebugReport("Info: Analysis launcher listening at " + ServiceAddress);
        }

        public static void Stop()
        {
            if (_host == null)
                return;
            try
            {
                _host.Close();
            }
            catch (Exception)
            {
                _host.Abort();
            }
            _host = null;
            DebugReport("Info: Analysis launcher stopped.");
        }

        public static void DebugReport(string message)
        {
            if (!PrepareLog())
                return;
            DebugReporting.AppendToReport(_logLock, _logName, "{0}", new object[] { message });
        }

        public static void ExceptionReport(string message, Exception e)
        {
            if (!PrepareLog())
                return;
            DebugReporting.AppendExceptionToReport(_logLock, _logName, message, e, true);
        }

        static bool PrepareLog()
        {
            if (!DebugReporting.IsEnabled)
                return false;
            if (_logName == null)
            {
                _logName = DebugReporting.GenerateLogName("AnalysisLauncher", null);
                _logLock = MutexHelper.SafeCreateMutex(false, _logName, false);
                DebugReporting.PrepareLogFile(_logLock, _logName);
            }
            return true;
        }
    }
}
