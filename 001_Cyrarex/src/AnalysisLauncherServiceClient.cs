using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.Util;
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Principal;

/// <summary>The implementation of the IAnalysisLauncherService</summary>
[DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal class AnalysisLauncherServiceClient : System.ServiceModel.ClientBase<IAnalysisLauncherService>, IAnalysisLauncherService
{
	#region Constructors
	/// <summary>Constructor</summary>
	public AnalysisLauncherServiceClient()
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisLauncherServiceClient(string endpointConfigurationName)
		: base(endpointConfigurationName)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisLauncherServiceClient(string endpointConfigurationName, string remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisLauncherServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
		: base(endpointConfigurationName, remoteAddress)
	{
	}

	/// <summary>Constructor</summary>
	public AnalysisLauncherServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
		: base(binding, remoteAddress)
	{
	}
	#endregion

	/// <summary>Implementation of the IAnalysisLauncherService RunAnalysis method</summary>
	public bool RunAnalysis(out Guid processGuid, string args)
	{

		return base.Channel.RunAnalysis(out processGuid, args);
	}

	/// <summary>Implementation of the IAnalysisLauncherService GetAnalysisProcessStatus method</summary>
	public bool GetAnalysisProcessStatus(out bool hasExited, out string error, out int processExitCode, Guid processGuid)
	{

		return base.Channel.GetAnalysisProcessStatus(out hasExited, out error, out processExitCode, processGuid);
	}

	/// <summary>Implementation of the IAnalysisLauncherService StopTrackingAnalysisProcess method</summary>
	public void StopTrackingAnalysisProcess(Guid processGuid)
	{
		base.Channel.StopTrackingAnalysisProcess(processGuid);
	}

	/// <summary>Implementation of the IAnalysisLauncherService Stop method</summary>
	public void Stop()
	{
		base.Channel.Stop();
	}
}
