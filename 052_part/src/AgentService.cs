/*
 * Defines a Windows service named by the loader string whose start and stop handlers do nothing;
 * disposing it releases the optional component container.
 */
using System.ComponentModel;
using System.ServiceProcess;

/// <summary>
/// Данный класс не используется
/// </summary>
sealed class AgentService : ServiceBase
{
	private IContainer components;

	public AgentService()
	{
		InitializeComponent();
	}

	protected override void OnStart(string[] args)
	{
	}

	protected override void OnStop()
	{
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ServiceName = Strings.sServiceLoader;
	}
}
