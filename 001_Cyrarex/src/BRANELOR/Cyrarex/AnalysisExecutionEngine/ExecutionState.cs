namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    /// <summary>
    /// Execution state of one element (analysis file), stored with the element as an integer.
    /// </summary>
    internal enum ExecutionState : int
    {
        Unknown = 0,

        ExecutionInProgress,

        Succeeded,

        FailedToExecute,

        Stopped,

        Paused,

        Cancelled,

        TimedOut,

        Completed,
    }
}
