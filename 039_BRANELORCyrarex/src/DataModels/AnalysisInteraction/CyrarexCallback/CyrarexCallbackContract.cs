using System;
using System.ServiceModel;

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback
{
    // The callback service a user interface hosts for the execution engine ("ICyrarexCallback"):
    // the engine tells it about jobs added, removed and changed. Names, values and actions are the
    // engine's.

    public enum EEElementQueueState { None = 0, Queued = 1, Paused = 2 };

    public enum EEJobTypes { Single = 0, Selection = 1, Branch = 2, Folder = 3, Batch = 4, ReverseBranch = 5 };

    public enum EEJobStates { None = -1, Ready = 0, Active = 1, Pausing = 2, Paused = 3, Stopping = 4, Stopped = 5, Finished = 6 };

    public enum EEPriorities { Low = 0, Normal = 1, High = 2, Critical = 3 };

    [ServiceContract(Namespace = "http://BRANELOR.Cyrarex.UI", Name = "ICyrarexCallback", SessionMode = SessionMode.Required)]
    public interface ICyrarexCallback
    {
        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobAdded")]
        void JobAdded(Guid jobID, string name, string projectFile, EEJobTypes type, string root);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobsDeleted")]
        void JobsDeleted(Guid[] jobIDs);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobStateChanged")]
        void JobStateChanged(Guid jobID, EEJobStates state);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobStatusChanged")]
        void JobStatusChanged(Guid jobID, string status);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobPriorityChanged")]
        void JobPriorityChanged(Guid jobID, EEPriorities priority);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobModeChanged")]
        void JobModeChanged(Guid jobID, EEAnalysisModes mode);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsAdded")]
        void JobElementsAdded(Guid jobID, string[] files);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsReset")]
        void JobElementsReset(Guid jobID);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsRemoved")]
        void JobElementsRemoved(Guid jobID, string[] files);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsQueueStateChanged")]
        void JobElementsQueueStateChanged(Guid jobID, string[] files, EEElementQueueState state);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementsSkipped")]
        void JobElementsSkipped(Guid jobID, string[] files, string reason);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobAllElementsRemoved")]
        void JobAllElementsRemoved(Guid jobID);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobElementPriorityChanged")]
        void JobElementPriorityChanged(Guid jobID, string file, EEPriorities priority);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobQueueSizeChanged")]
        void JobQueueSizeChanged(Guid jobID, int queueSize, int queueProgress);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/JobOwnerChanged")]
        void JobOwnerChanged(Guid jobID, string userDomain, string userName);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/ElementsReset")]
        void ElementsReset(string[] files);

        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.UI/ICyrarexCallback/ElementsOutOfDate")]
        void ElementsOutOfDate(string[] files);
    }
}
