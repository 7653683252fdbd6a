using System;
using System.ServiceModel;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction
{
    /// <summary>
    /// The callback service this program hosts for the execution engine: each notification goes
    /// to the AnalysisManager's job list. Notifications about what the list does not hold
    /// (priorities, modes, owners, queue sizes, skipped, reset or outdated files) are taken and
    /// dropped.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class CyrarexCallbackService : ICyrarexCallback
    {
        private readonly AnalysisManager _manager;

        public CyrarexCallbackService(AnalysisManager manager)
        {
            _manager = manager;
        }

        public void JobAdded(Guid jobID, string name, string projectFile, EEJobTypes type, string root)
        {
            _manager.AddJob(new AnalysisJobDM(jobID, name, projectFile, root));
        }

        public void JobsDeleted(Guid[] jobIDs)
        {
            foreach (var jobID in jobIDs)
                _manager.RemoveJob(jobID);
        }

        public void JobStateChanged(Guid jobID, EEJobStates state)
        {
            _manager.UpdateJob(jobID, job => job.State = state);
        }

        public void JobStatusChanged(Guid jobID, string status)
        {
            _manager.UpdateJob(jobID, job => job.Status = status);
        }

        public void JobElementsQueueStateChanged(Guid jobID, string[] files, EEElementQueueState state)
        {
            _manager.UpdateJob(jobID, job =>
            {
                foreach (var file in files)
                {
                    job.QueuedFiles.Remove(file);
                    job.PausedFiles.Remove(file);
                    if (state == EEElementQueueState.Queued)
                        job.QueuedFiles.Add(file);
                    else if (state == EEElementQueueState.Paused)
                        job.PausedFiles.Add(file);
                }
            });
        }

        public void JobElementsRemoved(Guid jobID, string[] files)
        {
            _manager.UpdateJob(jobID, job =>
            {
                foreach (var file in files)
                {
                    job.QueuedFiles.Remove(file);
                    job.PausedFiles.Remove(file);
                }
            });
        }

        public void JobAllElementsRemoved(Guid jobID)
        {
            _manager.UpdateJob(jobID, job =>
            {
                job.QueuedFiles.Clear();
                job.PausedFiles.Clear();
            });
        }

        public void JobElementsReset(Guid jobID)
        {
            JobAllElementsRemoved(jobID);
        }

        public void JobPriorityChanged(Guid jobID, EEPriorities priority) { }

        public void JobModeChanged(Guid jobID, EEAnalysisModes mode) { }

        public void JobElementsAdded(Guid jobID, string[] files) { }

        public void JobElementsSkipped(Guid jobID, string[] files, string reason) { }

        public void JobElementPriorityChanged(Guid jobID, string file, EEPriorities priority) { }

        public void JobQueueSizeChanged(Guid jobID, int queueSize, int queueProgress) { }

        public void JobOwnerChanged(Guid jobID, string userDomain, string userName) { }

        public void ElementsReset(string[] files) { }

        public void ElementsOutOfDate(string[] files) { }
    }
}
