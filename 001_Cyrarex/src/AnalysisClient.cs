using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

/// <summary>Implementation of the IAnalysis interface</summary>
[DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal class AnalysisClient : System.ServiceModel.ClientBase<IAnalysis>, IAnalysis
{
	#region Constructors
	/// <summary>A constructor</summary>
	public AnalysisClient()
	{
	}

	/// <summary>A constructor</summary>
	public AnalysisClient(string endpointConfigurationName)
		: base(endpointConfigurationName)
	{
	}

	/// <summary>A constructor</summary>
	public AnalysisClient(string endpointConfigurationName, string remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>A constructor</summary>
	public AnalysisClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>A constructor</summary>
	public AnalysisClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
		: base(binding, remoteAddress)
	{
	}
	#endregion

	/// <summary>Starts monitoring callbacks to the given URI</summary>
	public void StartReporting(string callbackEndpointAddress)
	{
		base.Channel.StartReporting(callbackEndpointAddress);
	}

	/// <summary>Stops monitoring callbacks to the given URI</summary>
	public void StopReporting()
	{
		base.Channel.StopReporting();
	}

	/// <summary>Gets the name of the analysed file.</summary>
	public string GetFileName()
	{
		return base.Channel.GetFileName();
	}

	/// <summary>Sets the next command to take </summary>
	/// <param name="command">The command</param>
	public void SetCommand(AnalysisCommands command)
	{
		base.Channel.SetCommand(command);
	}
}
