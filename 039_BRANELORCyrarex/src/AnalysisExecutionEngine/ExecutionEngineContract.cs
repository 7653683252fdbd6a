using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    // Client side of the execution engine's service (AnalysisExecutionEngine.exe): the contract
    // "IAnalysisExecutionEngine" with the operations the user interfaces call, and the enums they
    // carry (same names and values as the engine's).

    public enum JobTypes
    {
        Single = 0,
        Selection = 1,
        Branch = 2,
        Folder = 3,
        Batch = 4,
        ReverseBranch = 5,
    }

    public enum JobStates
    {
        None = -1,
        Ready = 0,
        Active = 1,
        Pausing = 2,
        Paused = 3,
        Stopping = 4,
        Stopped = 5,
        Finished = 6,
    }

    public enum Priorities
    {
        Low = 0,
        Normal = 1,
        High = 2,
        Critical = 3,
    }

    [ServiceContract(Namespace = "http://BRANELOR.Cyrarex.ExecutionEngine", Name = "IAnalysisExecutionEngine")]
    public interface IAnalysisExecutionEngine
    {
        [OperationContract]
        void SetMaxProcesses(uint userSetting, uint numCPUCores, uint numLicencedCores);

        [OperationContract]
        void Restart(bool resetDatabase);

        [OperationContract]
        Guid[] GetAllJobs();

        [OperationContract]
        bool GetJobDetails(Guid jobID, out string jobName, out string projectFile, out JobTypes jobType, out string jobRoot, out Priorities jobPriority, out JobStates jobState, out AnalysisModes jobMode, out string jobStatus, out string ownerDomain, out string ownerName);

        [OperationContract]
        bool GetJob(string jobName, string projectFile, JobTypes jobType, string jobRoot, out Guid jobID, out string error);

        [OperationContract]
        bool AddFilesToJob(Guid jobID, string[] files);

        [OperationContract]
        bool StopJob(Guid jobID, string userName, string userDomain);

        [OperationContract]
        bool PauseJob(Guid jobID, string userName, string userDomain);

        [OperationContract]
        bool ResumeJob(Guid jobID, string userName, string userDomain);

        [OperationContract]
        bool StartFiles(Guid jobID, IEnumerable<string> files, bool postProcessingOnly, bool runDependents, string userName, string userDomain);
    }

    /// <summary>
    /// A connection to the engine at one address.
    /// </summary>
    public class ExecutionEngineClient : ClientBase<IAnalysisExecutionEngine>
    {
        public ExecutionEngineClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public IAnalysisExecutionEngine Engine
        {
            get { return Channel; }
        }
    }
}
