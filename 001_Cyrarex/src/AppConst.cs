using BRANELOR.Cyrarex.Util;

namespace Analytics
{
    /// <summary>
    /// Names the installer gives the engine's services: the engine itself, under the name the
    /// service takes from the global settings, and its "Debug Helper" companion, which the setup
    /// stops together with it.
    /// </summary>
    internal static class AppConst
    {
        public static string ServiceName
        {
            get { return CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine; }
        }

        public static string ServiceNameProxy
        {
            get { return ServiceName + " Debug Helper"; }
        }
    }
}
