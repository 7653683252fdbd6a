using System;
using System.ServiceProcess;
using BRANELOR.Cyrarex.Util;
using System.Threading;
using System.Diagnostics;

/// <summary>
/// Данный класс производит всю работу сервиса
/// </summary>
sealed class ServiceWatchdog
{
    Func<EventLog> ServicePort;
    internal SafeTimer m_timer;
    int m_checkCounter;
    State m_infoLevel;

    enum State
    {
	    Disabled,
	    Enabled,
	    LazyCheck,
    }
    Mutex mutex;

    string m_Service;

    public ServiceWatchdog(string service, Func<EventLog> port)
    {
    	SetService(service);
    	ServicePort = port;
    	// Checks run every 10000 ms, about 10 seconds, until a missing service switches to the
    	// lazy interval.
    	m_timer = new SafeTimer(WTF, null, 10000);
    	m_checkCounter = 0;
    	m_infoLevel = State.Disabled;
		// Guards against overlapping timer callbacks; WaitOne(0) skips a tick instead of queueing
		// it.
		mutex = new Mutex();
	}

    EventLog GetPort()
    {
    	return ServicePort();
    }

    public string GetServiceName()
	{
		return m_Service;
	}

	void SetService(string Service)
	{
		this.m_Service = Service;
	}

	public void Start()
	{
		if (Bootstrap.IsStopped)
			return;
		
		m_infoLevel = State.Enabled;
		m_checkCounter = 0;

		// Пишем в журнал ОС
		WriteLog(EventLogEntryType.Information, Strings.sEnableTheseus, GetServiceName());
		m_timer.Start(true);
	}

	public void Stop()
	{
		if (Bootstrap.IsStopped)
			return;

		// Пишем в журнал ОС
		WriteLog(EventLogEntryType.Information, Strings.sDisableTheseus, GetServiceName());
		m_timer.Stop();
		m_infoLevel = State.Disabled;
	}

	/// <summary>
	/// Основной рабочий метод. Он проверяет состояние сервиса и если Theseus включен,
	/// то пытается запустить сервис если он выключен. В случае невозможности запустить
	/// сервис, Theseus попытается проверить состояние сервиса после длительного таймаута.
	/// </summary>
	/// <param name="obj"></param>
	private void WTF(object obj)
	{
		try {
			// A tick already running means this one is dropped.
			if (!mutex.WaitOne(0))
				return;
		}
		catch { return; }

		try {
			ServiceController ctrl = null;
			try
			{
				ctrl = new ServiceController(GetServiceName());
				
				// A name mismatch means the lookup resolved to another service, which is treated
				// as missing.
				if (ctrl.ServiceName != GetServiceName())
				{
					ctrl.Close();
					WriteLog(EventLogEntryType.Error, Strings.sTheseusServiceExpected, GetServiceName());
					ctrl = null;
				}
			}
			catch {
				if (ctrl != null)
					ctrl.Close();
				ctrl = null;
			}

			if (ctrl == null)
			{
				// Only an enabled watchdog switches mode, so the warning is logged once per loss,
				// not on every lazy tick.
				if (m_infoLevel == State.Enabled)
				{
					WriteLog(EventLogEntryType.Warning, Strings.sTheseusEnteringLazyCheckMode, GetServiceName());
					// 30 × 60 × 1000 = 1,800,000 ms, a recheck every half hour.
					m_timer.SetInterval(30.0 * 60.0 * 1000.0);
					m_infoLevel = State.LazyCheck;
				}

				return;
			}
			else if (m_infoLevel == State.LazyCheck)
			{
				// The service is back, so normal 10-second polling resumes.
				m_timer.SetInterval(10000.0);
				m_infoLevel = State.Enabled;
			}

			try {
				if (ctrl.Status == ServiceControllerStatus.Stopped)
				{
					ctrl.Start();
					// A successful start resets the failure count, so only consecutive failures
					// reach the limit.
					m_checkCounter = 0;
					WriteLog(EventLogEntryType.Warning, Strings.sTheseusLaunched, GetServiceName());
				}
			}
			catch (Exception e)
			{
				WriteLog(EventLogEntryType.Error, Strings.sTheseusLaunchFailure, GetServiceName(), e.Message);
				m_checkCounter += 1;
			}

			// After ten consecutive failed starts the watchdog stops itself and needs Start to run
			// again.
			if (m_checkCounter >= 10)
			{
				WriteLog(EventLogEntryType.Error, Strings.sTheseusCantLaunch, GetServiceName());
				Stop();
			}

			ctrl.Close();
		}
		finally {
			mutex.ReleaseMutex();
		}
	}

	/// <summary>
	/// Производит запись в журнал ОС.
	/// </summary>
	/// <param name="eventLvl">Уровень оповещения.</param>
	/// <param name="sMsg">Формат строки сообщения.</param>
	/// <param name="args">Аргументы.</param>
	public void WriteLog(EventLogEntryType eventLvl, string sMsg, params object[] args)
	{
		try
		{
			GetPort().WriteEntry(String.Format(sMsg, args), eventLvl);
		}
		catch { }
	}
}
