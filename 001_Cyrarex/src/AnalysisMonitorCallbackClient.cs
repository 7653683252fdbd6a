using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback;
using BRANELOR.Cyrarex.Util;
using System.Diagnostics;
using System.ServiceModel;

/// <summary>Implementation of the IAnalysisMonitorCallback interface</summary>
[DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal class AnalysisMonitorCallbackClient : System.ServiceModel.ClientBase<IAnalysisMonitorCallback>, IAnalysisMonitorCallback
{
	#region Constructors
	/// <summary>Constructor</summary>
	public AnalysisMonitorCallbackClient()
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisMonitorCallbackClient(string endpointConfigurationName)
		: base(endpointConfigurationName)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisMonitorCallbackClient(string endpointConfigurationName, string remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisMonitorCallbackClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisMonitorCallbackClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
		: base(binding, remoteAddress)
	{
	}
	#endregion

	/// <summary>Callback for the analysis monitor, reports that the analysis has finished to the client</summary>
	public void AnalysisFinished()
	{
		base.Channel.AnalysisFinished();
	}

	/// <summary>Callback for the analysis monitor, reports the current state to the client</summary>
	public void SetState(BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback.EEMonitorStates state)
	{
		base.Channel.SetState(state);
	}

	/// <summary>Callback for the analysis monitor, reports the progress to the client</summary>
	public void SetProgress(int progress)
	{
		base.Channel.SetProgress(progress);
	}

	/// <summary>Callback for the analysis monitor, reports the status to the client</summary>
	public void SetStatus(string status)
	{
		base.Channel.SetStatus(status);
	}

	/// <summary>Callback for the analysis monitor, reports an analysis message to the client</summary>
	public void AddMessage(BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback.EEAnalysisMessageTypes type, string message, string source, int line)
	{
		base.Channel.AddMessage(type, message, source, line);
	}

	/// <summary>Callback for the analysis monitor, clears existing analysis messages to the client</summary>
	public void ClearMessages()
	{
		base.Channel.ClearMessages();
	}
}
