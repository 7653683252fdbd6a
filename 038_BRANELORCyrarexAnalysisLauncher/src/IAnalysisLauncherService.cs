namespace BRANELOR.Cyrarex.AnalysisLauncher
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Starts analysis processes as the logged-on user and tracks them. The engine's client copy
    /// of this contract is in the execution engine (PreKey/Reference.cs): same name, namespace,
    /// actions and parameter names.
    /// </summary>
    [ServiceContract(Namespace = "http://BRANELOR.Cyrarex.AnalysisLauncher")]
    public interface IAnalysisLauncherService
    {
        /// <summary>
        /// Starts the analysis program with the arguments; false when it could not be started.
        /// </summary>
        [OperationContract]
        bool RunAnalysis(out Guid processGuid, string args);

        /// <summary>
        /// Whether the process has exited, its exit code and last error line; false for an
        /// unknown process.
        /// </summary>
        [OperationContract]
        bool GetAnalysisProcessStatus(out bool hasExited, out string error, out int processExitCode, Guid processGuid);

        [OperationContract]
        void StopTrackingAnalysisProcess(Guid processGuid);

        /// <summary>
        /// Ends the launcher.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Stop();
    }
}
