namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Debug log texts of the analysis monitor callbacks (StrRes.resx).
    /// </summary>
    internal static class StrRes
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("BRANELOR.Cyrarex.AnalysisExecutionEngine.StrRes", typeof(StrRes).Assembly);

        internal static string DebugReportTemplate { get { return ResourceManager.GetString("DebugReportTemplate", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportRequestIsMonitoring { get { return ResourceManager.GetString("DebugReportRequestIsMonitoring", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportRequestAddConnection { get { return ResourceManager.GetString("DebugReportRequestAddConnection", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportCommunicationsDisabledCannotConnect { get { return ResourceManager.GetString("DebugReportCommunicationsDisabledCannotConnect", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportRequestRemoveConnection { get { return ResourceManager.GetString("DebugReportRequestRemoveConnection", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportRequestCloseAllCallbacks { get { return ResourceManager.GetString("DebugReportRequestCloseAllCallbacks", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportCommunicationsWaitError { get { return ResourceManager.GetString("DebugReportCommunicationsWaitError", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingCloseToMonitor { get { return ResourceManager.GetString("DebugReportSendingCloseToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingCloseToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingCloseToMonitorFailed", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingStateToMonitor { get { return ResourceManager.GetString("DebugReportSendingStateToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingStateToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingStateToMonitorFailed", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingProgressToMonitor { get { return ResourceManager.GetString("DebugReportSendingProgressToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingProgressToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingProgressToMonitorFailed", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingStatusToMonitor { get { return ResourceManager.GetString("DebugReportSendingStatusToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingStatusToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingStatusToMonitorFailed", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingMessageToMonitor { get { return ResourceManager.GetString("DebugReportSendingMessageToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingMessageToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingMessageToMonitorFailed", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingClearMessagesToMonitor { get { return ResourceManager.GetString("DebugReportSendingClearMessagesToMonitor", CultureInfo.CurrentUICulture); } }

        internal static string DebugReportSendingClearMessagesToMonitorFailed { get { return ResourceManager.GetString("DebugReportSendingClearMessagesToMonitorFailed", CultureInfo.CurrentUICulture); } }
    }
}
