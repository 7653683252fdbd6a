namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Debug log and user texts of the execution engine service, read by key (Rsx.resx).
    /// </summary>
    internal static class Rsx
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("BRANELOR.Cyrarex.AnalysisExecutionEngine.Rsx", typeof(Rsx).Assembly);

        internal static string GetString(string name)
        {
            return ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
