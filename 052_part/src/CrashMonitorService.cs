/*
 * Hosts a Windows service that makes itself the silent crash reporter and keeps one watchdog per
 * entry in a fixed target list. OnStart starts every watchdog, OnStop stops them, and each then
 * logs to the service's event log, which watchdogs read through a delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Analytics;

public sealed class CrashMonitorService : ServiceBase, ICrashReporter
{
    /// <summary>
    /// Holds one entry: the service name formatted into the target template, giving one watchdog.
    /// </summary>
    private static readonly string[] defaultTheseus = new string[] 
    { 
		String.Format(Strings.sDefaultTheseus, Strings.sDefaultTheseusService),
	};
	public static readonly string HostLabel = String.Format(Strings.sHeader, 
		SystemInfo.GetLocalHostName(), Strings.sVersionSrv);
	private static readonly string HEADER_OOPS = HostLabel + Strings.sHeaderFail;

	private HashSet<ServiceWatchdog> m_Theseuses;
	private IContainer components;

	public CrashMonitorService()
	{
		// Crash reporting is wired before the watchdogs exist; reports carry no state, since both
		// report methods return null.
		CrashReporting.CrashReporter = this;
		CrashReporting.GenerateCrashReports = true;
		CrashReporting.SilentMode = true;

		m_Theseuses = new HashSet<ServiceWatchdog>();

		// Инициализируем Теseусы
		foreach (var ctx in defaultTheseus)
			m_Theseuses.Add(new ServiceWatchdog(ctx, () => EventLog));

		InitializeComponent();
	}

	protected override void OnStart(string[] args)
	{
		foreach (var theseus in m_Theseuses)
		{
			theseus.Start();
		}

		this.WriteEventLog(EventLogEntryType.Information, Strings.sStarted, ServiceName);
	}

	protected override void OnStop()
	{
		foreach (var theseus in m_Theseuses)
		{
			theseus.Stop();
		}

		this.WriteEventLog(EventLogEntryType.Information, Strings.sStopped, ServiceName);
	}

	public string GetApplicationState(bool full)
	{
		return null;
	}

	public string GetCrashReportAttachment(bool full)
	{
		return null;
	}

	/// <summary>
	/// Производит запись в журнал ОС.
	/// </summary>
	/// <param name="eventLvl">Уровень оповещения.</param>
	/// <param name="sMsg">Формат строки сообщения.</param>
	/// <param name="args">Аргументы.</param>
	public void WriteEventLog(EventLogEntryType eventLvl, string sMsg, params object[] args)
	{
		// Failures in formatting or writing are swallowed, so logging never aborts start or stop.
		try
		{
			EventLog.WriteEntry(String.Format(sMsg, args), eventLvl);
		}
		catch { }
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ServiceName = Strings.sServiceWatcherLoader;
	}
}
