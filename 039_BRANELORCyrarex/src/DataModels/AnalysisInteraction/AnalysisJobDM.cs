using System;
using System.Collections.Generic;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction
{
    /// <summary>
    /// What a user interface runs a job's files with. The execution engine runs its analysis
    /// program (the Cyrarex solver) on every file; a job of files picked by the user is a
    /// "selection" job to the engine.
    /// </summary>
    public enum JobTypes
    {
        CyrarexSolver
    }

    /// <summary>
    /// A job of the execution engine as the engine last reported it.
    /// </summary>
    public class AnalysisJobDM
    {
        internal AnalysisJobDM(Guid jobID, string name, string projectFile, string root)
        {
            JobID = jobID;
            Name = name;
            ProjectFile = projectFile;
            Root = root;
            State = EEJobStates.Ready;
            QueuedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            PausedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        public Guid JobID { get; private set; }

        public string Name { get; private set; }

        public string ProjectFile { get; private set; }

        public string Root { get; private set; }

        public EEJobStates State { get; internal set; }

        public string Status { get; internal set; }

        /// <summary>
        /// The job's files waiting in the engine's queue.
        /// </summary>
        internal HashSet<string> QueuedFiles { get; private set; }

        internal HashSet<string> PausedFiles { get; private set; }
    }
}
