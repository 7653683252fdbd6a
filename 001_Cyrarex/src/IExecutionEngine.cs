/// <summary>
/// Declares in-process engine operations over ExecutionJob and ExecutionElement objects, looked up
/// by Guid or, for elements, also by file. Several mirror IExecutionEngineService, but GetElements
/// returns element objects where GetProjectElements returns strings, and DeleteJobs accepts any
/// enumerable of Guids and returns nothing.
/// </summary>
internal interface IExecutionEngine {
    void SetMaxProcesses(uint userSetting, uint numCPUCores, uint numLicencedCores);
    void SetMinDiskSpace(uint userSetting);
    System.Guid[] GetAllJobs();
    void UpdateJobFlag(BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionJob job, bool flag);
    void DeleteJobs(System.Collections.Generic.IEnumerable<System.Guid> jobIDs);
    BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionJob FindJob(System.Guid jobID);
    void UpdateElementFlag(BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionElement element, bool flag);
    void ClearJobElements(System.Guid jobID);
    BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionElement FindElement(System.Guid elementID);
    BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionElement FindElementByFile(string file);
    BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionElement[] GetElements(string projectRoot, int skip, int take, bool looseElementsOnly);
    bool AddElementToJob(BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionJob job, BRANELOR.Cyrarex.AnalysisExecutionEngine.ExecutionElement element);
}
