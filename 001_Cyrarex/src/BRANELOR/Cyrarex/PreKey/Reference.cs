namespace BRANELOR.Cyrarex.PreKey {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.PreKey", Name="AnalysisCommands")]
    internal enum AnalysisCommands : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pause = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resume = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stop = 3,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.AnalysisLauncher", ConfigurationName="IAnalysisLauncherService")]
internal interface IAnalysisLauncherService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/RunAnalysis", ReplyAction="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/RunAnalysisResponse")]
    bool RunAnalysis(out System.Guid processGuid, string args);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/GetAnalysisProcess" +
        "Status", ReplyAction="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/GetAnalysisProcessSta" +
        "tusResponse")]
    bool GetAnalysisProcessStatus(out bool hasExited, out string error, out int processExitCode, System.Guid processGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/StopTrackingAnalysi" +
        "sProcess", ReplyAction="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/StopTrackingAnalys" +
        "isProcessResponse")]
    void StopTrackingAnalysisProcess(System.Guid processGuid);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/Stop")]
    void Stop();
}

[System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.Analysis", ConfigurationName="IAnalysis", SessionMode=System.ServiceModel.SessionMode.Required)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal interface IAnalysis {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.Analysis/IAnalysis/StartReporting", ReplyAction="http://BRANELOR.Cyrarex.Analysis/IAnalysis/StartReportingResponse")]
    void StartReporting(string callbackEndpointAddress);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.Analysis/IAnalysis/StopReporting", ReplyAction="http://BRANELOR.Cyrarex.Analysis/IAnalysis/StopReportingResponse")]
    void StopReporting();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.Analysis/IAnalysis/GetFileName", ReplyAction="http://BRANELOR.Cyrarex.Analysis/IAnalysis/GetFileNameResponse")]
    string GetFileName();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.Analysis/IAnalysis/SetCommand", ReplyAction="http://BRANELOR.Cyrarex.Analysis/IAnalysis/SetCommandResponse")]
    void SetCommand(BRANELOR.Cyrarex.PreKey.AnalysisCommands command);
}

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.AnalysisMonitorCallback", Name="EEAnalysisMessageTypes")]
    internal enum EEAnalysisMessageTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debug = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Info = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.AnalysisMonitorCallback", Name="EEMonitorStates")]
    internal enum EEMonitorStates : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Analysis_Disconnected = -6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Analysis_FailedToConnect = -5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Analysis_AwaitingResponce = -4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToExecute = -3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Terminated = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Initialised = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningWarnings = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Succeeded = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SucceededWarnings = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLicense = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RerunRequired = 9,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.UI", ConfigurationName="IAnalysisMonitorCallback", SessionMode=System.ServiceModel.SessionMode.Required)]
internal interface IAnalysisMonitorCallback {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/AnalysisFinished", ReplyAction="htt" +
        "p://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/AnalysisFinishedResponse")]
    void AnalysisFinished();

    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/SetState", ReplyAction="http://BRANELOR." +
        "Cyrarex.UI/IAnalysisMonitorCallback/SetStateResponse")]
    void SetState(BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback.EEMonitorStates state);

    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/SetProgress", ReplyAction="http://" +
        "BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/SetProgressResponse")]
    void SetProgress(int progress);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/SetStatus", ReplyAction="http://BRANELOR.Cyrar" +
        "ex.UI/IAnalysisMonitorCallback/SetStatusResponse")]
    void SetStatus(string status);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/AddMessage", ReplyAction="http://BRANELOR" +
        ".Cyrarex.UI/IAnalysisMonitorCallback/AddMessageResponse")]
    void AddMessage(BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback.EEAnalysisMessageTypes type, string message, string source, int line);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/ClearMessages", ReplyAction="http://" +
        "BRANELOR.Cyrarex.UI/IAnalysisMonitorCallback/ClearMessagesResponse")]
    void ClearMessages();
}

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.CyrarexCallback", Name="EEAnalysisModes")]
    internal enum EEAnalysisModes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Full = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PostProcessing = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.CyrarexCallback", Name="EEElementQueueState")]
    internal enum EEElementQueueState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.CyrarexCallback", Name="EEJobTypes")]
    internal enum EEJobTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Single = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Selection = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Branch = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Batch = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReverseBranch = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.CyrarexCallback", Name="EEJobStates")]
    internal enum EEJobStates : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pausing = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopping = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.DataModels.AnalysisInteract" +
        "ion.CyrarexCallback", Name="EEPriorities")]
    internal enum EEPriorities : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Low = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        High = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 3,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.UI", ConfigurationName="ICyrarexCallback", SessionMode=System.ServiceModel.SessionMode.Required)]
internal interface ICyrarexCallback {
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobAdded")]
    void JobAdded(System.Guid jobID, string name, string projectFile, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobTypes type, string root);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobsDeleted")]
    void JobsDeleted(System.Guid[] jobIDs);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobStateChanged")]
    void JobStateChanged(System.Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobStates state);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobStatusChanged")]
    void JobStatusChanged(System.Guid jobID, string status);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobPriorityChanged")]
    void JobPriorityChanged(System.Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEPriorities priority);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobModeChanged")]
    void JobModeChanged(System.Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEAnalysisModes mode);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsAdded")]
    void JobElementsAdded(System.Guid jobID, string[] files);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsReset")]
    void JobElementsReset(System.Guid jobID);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsRemoved")]
    void JobElementsRemoved(System.Guid jobID, string[] files);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsQueueStateChang" +
        "ed")]
    void JobElementsQueueStateChanged(System.Guid jobID, string[] files, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEElementQueueState state);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsSkipped")]
    void JobElementsSkipped(System.Guid jobID, string[] files, string reason);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobAllElementsRemoved")]
    void JobAllElementsRemoved(System.Guid jobID);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementPriorityChanged")]
    void JobElementPriorityChanged(System.Guid jobID, string file, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEPriorities priority);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobQueueSizeChanged")]
    void JobQueueSizeChanged(System.Guid jobID, int queueSize, int queueProgress);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobOwnerChanged")]
    void JobOwnerChanged(System.Guid jobID, string userDomain, string userName);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/ElementsReset")]
    void ElementsReset(string[] files);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://BRANELOR.Cyrarex.UI/ICyrarexCallback/ElementsOutOfDate")]
    void ElementsOutOfDate(string[] files);
}
