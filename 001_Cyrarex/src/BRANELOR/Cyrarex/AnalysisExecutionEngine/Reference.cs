/*
 * Defines the WCF service contracts and the enums they carry for an analysis execution engine;
 * nothing here has an implementation or holds state. IExecutionEngineService is a request-reply
 * surface covering limits, restart, jobs, the files (elements) inside jobs, file relations, and
 * start, stop, pause, resume and skip control. Most of its operations return a bool and pass
 * details back through out parameters. IMonitorService receives a callback address through
 * StartReporting inside a required session, and IAnalysisCallbackService declares the finish,
 * state, progress, status and message calls. Several enums repeat the names and numbers of their
 * EE and PK counterparts, so an int cast maps member to member.
 */
namespace BRANELOR.Cyrarex.AnalysisExecutionEngine {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// DataContract with EnumMember on every member sends values over the wire by member name.
    /// Renaming a member therefore breaks peers that still use the old name, and an int with no
    /// named member here cannot be serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    internal enum AnalysisMessageTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debug = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Info = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 3,
    }
    
    /// <summary>
    /// Values -3 to 8 have the same names and numbers as PKAnalysisStates, so a cast from that enum
    /// lands on the matching member. Values -6 to -4 and 9 exist only here: casting RerunRequired
    /// (9) to PKAnalysisStates gives an unnamed value. default(MonitorStates) is Initialised, not
    /// Unknown.
    /// </summary>
    internal enum MonitorStates : int {
        
        Analysis_Disconnected = -6,
        
        Analysis_FailedToConnect = -5,
        
        Analysis_AwaitingResponce = -4,
        
        FailedToExecute = -3,
        
        Terminated = -2,
        
        Unknown = -1,
        
        Initialised = 0,
        
        Running = 1,
        
        RunningWarnings = 2,
        
        Paused = 3,
        
        Stopped = 4,
        
        Succeeded = 5,
        
        SucceededWarnings = 6,
        
        Failed = 7,
        
        NoLicense = 8,
        
        RerunRequired = 9,
    }
    
    /// <summary>
    /// Names and numbers match EEJobTypes one for one.
    /// </summary>
    public enum JobTypes : int {
        
        Single = 0,
        
        Selection = 1,
        
        Branch = 2,
        
        Folder = 3,
        
        Batch = 4,
        
        ReverseBranch = 5,
    }
    
    /// <summary>
    /// None is -1, so a zero-initialised field or default(JobStates) reads as Ready, not None;
    /// assign None explicitly where no state is meant. Names and numbers match EEJobStates.
    /// </summary>
    public enum JobStates : int {
        
        None = -1,
        
        Ready = 0,
        
        Active = 1,
        
        Pausing = 2,
        
        Paused = 3,
        
        Stopping = 4,
        
        Stopped = 5,
        
        Finished = 6,
    }
    
    public enum AnalysisModes : int {
        
        Full = 0,
        
        PostProcessing = 1,
    }
    
    /// <summary>
    /// Numbers rise from Low 0 to Critical 3, so an int comparison orders priorities; names and
    /// numbers match EEPriorities.
    /// </summary>
    public enum Priorities : int {
        
        Low = 0,
        
        Normal = 1,
        
        High = 2,
        
        Critical = 3,
    }
    
    /// <summary>
    /// Name and Namespace fix the contract's identity on the wire as IAnalysisExecutionEngine, so
    /// the C# interface can be renamed, but changing either attribute value breaks existing
    /// clients. No operation is one-way, so every out parameter comes back in the reply message.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.ExecutionEngine", Name="IAnalysisExecutionEngine")]
    internal interface IExecutionEngineService {
        
        [System.ServiceModel.OperationContractAttribute()]
        void SetMaxProcesses(uint userSetting, uint numCPUCores, uint numLicencedCores);

        [System.ServiceModel.OperationContractAttribute()]
        void SetMinDiskSpace(uint userSetting);
        
        [System.ServiceModel.OperationContractAttribute()]
        void Restart(bool resetDatabase);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid[] GetAllJobs();
        
        [System.ServiceModel.OperationContractAttribute()]
        string[] GetJobElements(System.Guid jobID, int skip, int take);
        
        /// <summary>
        /// One reply carries the bool and all ten out values, so a single round trip fetches the
        /// whole job record.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool GetJobDetails(System.Guid jobID, out string jobName, out string projectFile, out JobTypes jobType, out string jobRoot, out Priorities jobPriority, out JobStates jobState, out AnalysisModes jobMode, out string jobStatus, out string ownerDomain, out string ownerName);

        [System.ServiceModel.OperationContractAttribute()]
        Priorities GetJobElementPriority(System.Guid jobID, string file);
        
        [System.ServiceModel.OperationContractAttribute()]
        string[] GetProjectElements(string projectRoot, int skip, int take, bool looseElementsOnly);

        [System.ServiceModel.OperationContractAttribute()]
        bool GetElementDetails(string file, out MonitorStates elementState, out string elementStatus);

        /// <summary>
        /// Only one message comes back per call, selected by msgIndex, so reading every message for
        /// a file takes one round trip each. The four out values match AddMessage's parameters in
        /// order.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool GetElementMessage(string file, int msgIndex, out AnalysisMessageTypes msgType, out string msgText, out string msgSource, out int msgLine);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool ResetElements(string[] files);

        [System.ServiceModel.OperationContractAttribute()]
        bool MarkElementsOutOfDate(string[] files);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool GetJob(string jobName, string projectFile, JobTypes jobType, string jobRoot, out System.Guid jobID, out string error);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool DeleteJobs(System.Guid[] jobID);

        [System.ServiceModel.OperationContractAttribute()]
        bool SetJobPriority(System.Guid jobID, Priorities priority);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool AddFilesToJob(System.Guid jobID, string[] files);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool RemoveAllFilesFromJob(System.Guid jobID);

        [System.ServiceModel.OperationContractAttribute()]
        bool SetJobElementPriority(System.Guid jobID, string file, Priorities priority);

        [System.ServiceModel.OperationContractAttribute()]
        bool SetFileRelations(string file, string[] parents, string[] children);

        [System.ServiceModel.OperationContractAttribute()]
        bool AddFileRelations(string file, string[] parents, string[] children);

        [System.ServiceModel.OperationContractAttribute()]
        bool SetFileRunsLast(string file, bool runsLast);

        /// <summary>
        /// The acting user travels as two strings, name then domain, here and in every run-control
        /// call below; JobOwnerChanged in ICyrarexCallback lists them domain first.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool StartJob(System.Guid jobID, bool postProcessingOnly, bool verbose, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool StopJob(System.Guid jobID, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool PauseJob(System.Guid jobID, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool ResumeJob(System.Guid jobID, string userName, string userDomain);

        /// <summary>
        /// The IEnumerable&lt;string&gt; is enumerated when the request is serialized, so a lazy
        /// sequence runs on the calling side at call time. This applies to every file-set operation
        /// below.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool StartFiles(System.Guid jobID, System.Collections.Generic.IEnumerable<string> files, bool postProcessingOnly, bool runDependents, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool StopFiles(System.Collections.Generic.IEnumerable<string> files, string userName, string userDomain);

        [System.ServiceModel.OperationContractAttribute()]
        bool SkipFiles(System.Guid jobID, System.Collections.Generic.IEnumerable<string> files, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool PauseFiles(System.Collections.Generic.IEnumerable<string> files, string userName, string userDomain);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool ResumeFiles(System.Collections.Generic.IEnumerable<string> files, string userName, string userDomain);
    }
    
    /// <summary>
    /// SessionMode.Required makes opening fail on a binding without session support, and keeps
    /// calls from one channel in one session. No CallbackContract is declared; the callback
    /// endpoint arrives only as the address string.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Name="IMonitor", Namespace="http://BRANELOR.Cyrarex.ExecutionEngine", SessionMode=System.ServiceModel.SessionMode.Required)]
    internal interface IMonitorService {
        
        [System.ServiceModel.OperationContractAttribute()]
        void StartReporting(string callbackEndpointAddress);
    }
}

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Same names and numbers as AnalysisMessageTypes, but with no DataContract attribute.
    /// </summary>
    internal enum PKAnalysisMessageTypes : int {
        
        Debug = 0,
        
        Info = 1,
        
        Warning = 2,
        
        Error = 3,
    }
    
    /// <summary>
    /// Covers only -3 to 8 of MonitorStates, with the same names.
    /// </summary>
    internal enum PKAnalysisStates : int {
        
        FailedToExecute = -3,
        
        Terminated = -2,
        
        Unknown = -1,
        
        Initialised = 0,
        
        Running = 1,
        
        RunningWarnings = 2,
        
        Paused = 3,
        
        Stopped = 4,
        
        Succeeded = 5,
        
        SucceededWarnings = 6,
        
        Failed = 7,
        
        NoLicense = 8,
    }
    
    /// <summary>
    /// No operation here is IsOneWay, so each call blocks until the receiver replies, whereas
    /// ICyrarexCallback marks all of its operations one-way. The default actions built from this
    /// Namespace and Name differ from the explicit actions of IAnalysisMonitorCallback, even where
    /// operation names match.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Name="IAnalysisCallback", Namespace="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback", SessionMode=System.ServiceModel.SessionMode.Required)]
    internal interface IAnalysisCallbackService {
        
        [System.ServiceModel.OperationContractAttribute()]
        void AnalysisFinished();
        
        [System.ServiceModel.OperationContractAttribute()]
        void SetState(PKAnalysisStates state);
        
        /// <summary>
        /// progress is a plain int; the contract sets no range.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void SetProgress(int progress);
        
        [System.ServiceModel.OperationContractAttribute()]
        void SetStatus(string status);
        
        [System.ServiceModel.OperationContractAttribute()]
        void AddMessage(PKAnalysisMessageTypes type, string message, string source, int line);
        
        [System.ServiceModel.OperationContractAttribute()]
        void ClearMessages();
    }
}
