/// <summary>
/// Counts active monitors, returns a file's AnalysisMonitorService, and starts one file's analysis
/// in a mode.
/// </summary>
internal interface IMonitorHost {
    int GetActiveMonitorCount();
    BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisMonitorService GetMonitorService(string file);
    bool StartAnalysis(string file, BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisModes mode, AnalysisOptions options, string userName, string userDomain);
}
