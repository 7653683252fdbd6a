using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
using BRANELOR.Cyrarex.Util;

/// <summary>Implementation of the ICyrarexCallback interface</summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[DebuggerStepThrough]
internal class CyrarexCallbackClient : System.ServiceModel.ClientBase<ICyrarexCallback>, ICyrarexCallback
{
	#region Constructors
	/// <summary>Constructor</summary>
	public CyrarexCallbackClient()
	{
	}

	/// <summary>Constructor</summary>
	public CyrarexCallbackClient(string endpointConfigurationName)
		: base(endpointConfigurationName)
	{
	}

	/// <summary>Constructor</summary>
	public CyrarexCallbackClient(string endpointConfigurationName, string remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public CyrarexCallbackClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public CyrarexCallbackClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
		: base(binding, remoteAddress)
	{
	}
	#endregion

	/// <summary>Informs us that a job was added to the queue</summary>
	/// <param name="jobID">The job ID of the job</param>
	/// <param name="name">The name of the job</param>
	/// <param name="projectFile">The file containing the job</param>
	/// <param name="type">The type of job</param>
	/// <param name="root">The root directory of the project files</param>
	public void JobAdded(Guid jobID, string name, string projectFile, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobTypes type, string root)
	{
		base.Channel.JobAdded(jobID, name, projectFile, type, root);
	}

	/// <summary>Informs us that some jobs were removed from the queue</summary>
	/// <param name="jobIDs">The job IDs of all of the jobs</param>
	public void JobsDeleted(Guid[] jobIDs)
	{
		base.Channel.JobsDeleted(jobIDs);
	}

	/// <summary>Informs us that a job has changed state</summary>
	/// <param name="jobID">The job ID of the job</param>
	/// <param name="state">The states</param>
	public void JobStateChanged(Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobStates state)
	{
		base.Channel.JobStateChanged(jobID, state);
	}

	/// <summary>Informs us that a job's status string has changed</summary>
	/// <param name="jobID">The job ID of the job</param>
	/// <param name="status">The status string</param>
	public void JobStatusChanged(Guid jobID, string status)
	{
		base.Channel.JobStatusChanged(jobID, status);
	}

	/// <summary>Informs us that a job has changed its priority</summary>
	/// <param name="jobID">The job ID of the job</param>
	/// <param name="priority">The new priority</param>
	public void JobPriorityChanged(Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEPriorities priority)
	{
		base.Channel.JobPriorityChanged(jobID, priority);
	}

	/// <summary>Informs us that a job has changed its analysis mode</summary>
	/// <param name="jobID">The job ID of the job</param>
	/// <param name="mode">The new mode</param>
	public void JobModeChanged(Guid jobID, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEAnalysisModes mode)
	{
		base.Channel.JobModeChanged(jobID, mode);
	}

	/// <summary>Informs us that elements are added to an existing job</summary>
	public void JobElementsAdded(Guid jobID, string[] files)
	{
		base.Channel.JobElementsAdded(jobID, files);
	}

	/// <summary>Informs us that a job's elements have all been reset to the default state</summary>
	public void JobElementsReset(Guid jobID)
	{
		base.Channel.JobElementsReset(jobID);
	}

	/// <summary>Informs us that elements are removed from an existing job</summary>
	public void JobElementsRemoved(Guid jobID, string[] files)
	{
		base.Channel.JobElementsRemoved(jobID, files);
	}

	/// <summary>Informs us that some elements have changed their queue state</summary>
	public void JobElementsQueueStateChanged(Guid jobID, string[] files, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEElementQueueState state)
	{
		base.Channel.JobElementsQueueStateChanged(jobID, files, state);
	}

	/// <summary>Informs us that some elements have been skipped from the analysis run</summary>
	public void JobElementsSkipped(Guid jobID, string[] files, string reason)
	{
		base.Channel.JobElementsSkipped(jobID, files, reason);
	}

	/// <summary>Informs us that all elements are removed from an existing job</summary>
	public void JobAllElementsRemoved(Guid jobID)
	{
		base.Channel.JobAllElementsRemoved(jobID);
	}

	/// <summary>Informs us about a change in an element's priority</summary>
	public void JobElementPriorityChanged(Guid jobID, string file, BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEPriorities priority)
	{
		base.Channel.JobElementPriorityChanged(jobID, file, priority);
	}

	/// <summary>Informs us about a change in the queue or queue progress</summary>
	public void JobQueueSizeChanged(Guid jobID, int queueSize, int queueProgress)
	{
		base.Channel.JobQueueSizeChanged(jobID, queueSize, queueProgress);
	}

	/// <summary>Informs us about a change in a job's user</summary>
	public void JobOwnerChanged(Guid jobID, string userDomain, string userName)
	{
		base.Channel.JobOwnerChanged(jobID, userDomain, userName);
	}

	/// <summary>Informs us that the elements are reset based on callback information</summary>
	public void ElementsReset(string[] files)
	{
		base.Channel.ElementsReset(files);
	}

	/// <summary>Informs us that the elements are outdated based on callback information</summary>
	public void ElementsOutOfDate(string[] files)
	{
		base.Channel.ElementsOutOfDate(files);
	}
}
