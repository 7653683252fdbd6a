namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Texts of the service's start, stop and log reports, and the name and address format of its endpoint (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("BRANELOR.Cyrarex.AnalysisExecutionEngine.Resources", typeof(Resources).Assembly);

        internal static string ReportCategory { get { return ResourceManager.GetString("ReportCategory", CultureInfo.CurrentUICulture); } }

        internal static string ReportCategory_Disabled { get { return ResourceManager.GetString("ReportCategory_Disabled", CultureInfo.CurrentUICulture); } }

        internal static string ReportCategoryFormat { get { return ResourceManager.GetString("ReportCategoryFormat", CultureInfo.CurrentUICulture); } }

        internal static string ServiceEndpointName { get { return ResourceManager.GetString("ServiceEndpointName", CultureInfo.CurrentUICulture); } }

        internal static string InterfaceUriFormat { get { return ResourceManager.GetString("InterfaceUriFormat", CultureInfo.CurrentUICulture); } }

        internal static string OnStart { get { return ResourceManager.GetString("OnStart", CultureInfo.CurrentUICulture); } }

        internal static string OnStart_LayerDisabled { get { return ResourceManager.GetString("OnStart_LayerDisabled", CultureInfo.CurrentUICulture); } }

        internal static string OnStop { get { return ResourceManager.GetString("OnStop", CultureInfo.CurrentUICulture); } }

        internal static string ManagersCreateFailed { get { return ResourceManager.GetString("ManagersCreateFailed", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStateBeginLoad { get { return ResourceManager.GetString("ServiceStateBeginLoad", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStateBeginLoadComplete { get { return ResourceManager.GetString("ServiceStateBeginLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStateBeginLoadFailed { get { return ResourceManager.GetString("ServiceStateBeginLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisManagerBeginLoadComplete { get { return ResourceManager.GetString("AnalysisManagerBeginLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisManagerBeginLoadFailed { get { return ResourceManager.GetString("AnalysisManagerBeginLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string ExecutionManagerBeginLoadComplete { get { return ResourceManager.GetString("ExecutionManagerBeginLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string ExecutionManagerBeginLoadFailed { get { return ResourceManager.GetString("ExecutionManagerBeginLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string CallbackManagerBeginLoadComplete { get { return ResourceManager.GetString("CallbackManagerBeginLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string CallbackManagerBeginLoadFailed { get { return ResourceManager.GetString("CallbackManagerBeginLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisManagerEndLoadComplete { get { return ResourceManager.GetString("AnalysisManagerEndLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisManagerEndLoadFailed { get { return ResourceManager.GetString("AnalysisManagerEndLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string ExecutionManagerEndLoadComplete { get { return ResourceManager.GetString("ExecutionManagerEndLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string ExecutionManagerEndLoadFailed { get { return ResourceManager.GetString("ExecutionManagerEndLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string CallbackManagerEndLoadComplete { get { return ResourceManager.GetString("CallbackManagerEndLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string CallbackManagerEndLoadFailed { get { return ResourceManager.GetString("CallbackManagerEndLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisExecutionEngineStateManagerEndLoadComplete { get { return ResourceManager.GetString("AnalysisExecutionEngineStateManagerEndLoadComplete", CultureInfo.CurrentUICulture); } }

        internal static string AnalysisExecutionEngineStateManagerEndLoadFailed { get { return ResourceManager.GetString("AnalysisExecutionEngineStateManagerEndLoadFailed", CultureInfo.CurrentUICulture); } }

        internal static string CreatingServiceHost { get { return ResourceManager.GetString("CreatingServiceHost", CultureInfo.CurrentUICulture); } }

        internal static string ServiceHostBeginOpenFailed { get { return ResourceManager.GetString("ServiceHostBeginOpenFailed", CultureInfo.CurrentUICulture); } }

        internal static string ServiceHostCloseStarted { get { return ResourceManager.GetString("ServiceHostCloseStarted", CultureInfo.CurrentUICulture); } }

        internal static string ServiceHostCloseFailed { get { return ResourceManager.GetString("ServiceHostCloseFailed", CultureInfo.CurrentUICulture); } }

        internal static string CallbackChannelStarted { get { return ResourceManager.GetString("CallbackChannelStarted", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStartComplete_Sucessfully { get { return ResourceManager.GetString("ServiceStartComplete_Sucessfully", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStartComplete_Error { get { return ResourceManager.GetString("ServiceStartComplete_Error", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStateEndLoad_Error { get { return ResourceManager.GetString("ServiceStateEndLoad_Error", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStopComplete_Sucessfully { get { return ResourceManager.GetString("ServiceStopComplete_Sucessfully", CultureInfo.CurrentUICulture); } }

        internal static string ServiceStateEndStop { get { return ResourceManager.GetString("ServiceStateEndStop", CultureInfo.CurrentUICulture); } }

        internal static string SetCrashReporterFailed { get { return ResourceManager.GetString("SetCrashReporterFailed", CultureInfo.CurrentUICulture); } }

        internal static string SetCrashReporterException { get { return ResourceManager.GetString("SetCrashReporterException", CultureInfo.CurrentUICulture); } }

        internal static string DebugingEnabled { get { return ResourceManager.GetString("DebugingEnabled", CultureInfo.CurrentUICulture); } }

        internal static string StartupDebugFileError { get { return ResourceManager.GetString("StartupDebugFileError", CultureInfo.CurrentUICulture); } }

        internal static string DebugingLogEnabledFailure { get { return ResourceManager.GetString("DebugingLogEnabledFailure", CultureInfo.CurrentUICulture); } }

        internal static string EventLogEntryFailure { get { return ResourceManager.GetString("EventLogEntryFailure", CultureInfo.CurrentUICulture); } }
    }
}
