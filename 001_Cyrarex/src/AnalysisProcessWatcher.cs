using BRANELOR.Cyrarex.Util;
using System;
using System.ServiceModel;
using System.Threading;

/// <summary>
/// Polls the launcher service every 2000 ms for the exit status of one job and raises the exited
/// event once it has exited; only polls while communications are enabled.
/// </summary>
internal sealed class AnalysisProcessWatcher : IDisposable
{
	private bool m_isRunning;
	private bool m_isDone;
	private Guid m_jobID;
	private string m_fileName;
	private string m_baseAddress;
	private SafeTimer m_processTimer;
	private Mutex m_appDomainLock;
	private IDebugReporter m_debug;

	private EventHandler<MessageEventArgs> ElementExited;

	/// <summary>Constructor</summary>
	/// <param name="jobId">Job ID for the analysis to watch</param>
	/// <param name="fileName">Name of the file being watched</param>
	/// <param name="baseAddr">Base address to use for discovering the AL service</param>
	public AnalysisProcessWatcher(Guid jobId, string fileName, string baseAddr, IDebugReporter debug)
	{
		m_fileName = fileName;
		m_baseAddress = baseAddr;
		m_jobID = jobId;
		m_debug = debug;

		m_isRunning = false;
		m_appDomainLock = new Mutex();

		m_processTimer = new SafeTimer(CheckElement, this, 2000);

		// On any change, re-apply start/stop operations
		CyrarexGlobalConfig.Default.Updated += OnCyrarexConfigUpdated;

		// In case the settings property values have changed directly, so our settings events don't fire, use this...
		CyrarexGlobalConfig.Default.SettingChanged += new System.ComponentModel.PropertyChangedEventHandler(OnCyrarexSettingChanged);

		// Start status
		m_debug.DebugReport(string.Format("ElementWatcher({0}) is initialized.", m_jobID), new object[0]);
	}

	#region Public API

	/// <summary>Signals that we are monitoring a process</summary>
	public void StartWatching()
	{
		m_isRunning = true;
		m_debug.DebugReport(string.Format("ElementWatcher({0}) is starting.", m_jobID), new object[0]);
		m_processTimer.Start(true);
	}

	/// <summary>Signals that we are no longer monitoring a process</summary>
	/// <param name="terminateAnalysis">TRUE to also stop the analysis from running if it has not yet finished</param>
	public void StopWatching(bool terminateAnalysis)
	{
		if (m_isRunning)
		{
			m_isRunning = false;
			m_debug.DebugReport(string.Format("ElementWatcher({0}) is stopping.", m_jobID), new object[0]);

			// Stop the timers
			m_processTimer.Stop();

			if (terminateAnalysis)
			{
				// Stop the process
				DebugTerminateProcess();
			}
		}
	}

	#endregion

	/// <summary>The exited event</summary>
	public void AddProcessExited(EventHandler<MessageEventArgs> value)
	{
		// Lock-free add: retry the compare-exchange until no other thread has swapped the delegate
		// between the read and the write.
		EventHandler<MessageEventArgs> handler = this.ElementExited;
		EventHandler<MessageEventArgs> assumed;
		do
		{
			assumed = handler;
			EventHandler<MessageEventArgs> newHandler = assumed + value;
			handler = System.Threading.Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this.ElementExited, newHandler, assumed);
		} while (handler != assumed);
	}
	public void RemoveProcessExited(EventHandler<MessageEventArgs> value)
	{
		EventHandler<MessageEventArgs> handler = this.ElementExited;
		EventHandler<MessageEventArgs> assumed;
		do
		{
			assumed = handler;
			EventHandler<MessageEventArgs> newHandler = assumed - value;
			handler = System.Threading.Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this.ElementExited, newHandler, assumed);
		} while (handler != assumed);
	}

	/// <summary>Config update handler</summary>
	private void OnCyrarexConfigUpdated(object sender, EventArgs e)
	{
		UpdateMonitoringState();
	}
	/// <summary>Settings event handler</summary>
	private void OnCyrarexSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (nameof(CyrarexGlobalConfig.IsEnabledCommunications) == e.PropertyName)
		{
			UpdateMonitoringState();
		}
	}
	/// <summary>Checks the status of the given process</summary>
	/// <param name="state">The watcher instance being watched</param>
	private void CheckElement(object state)
	{
		// Zero timeout, so a tick that arrives while the previous check still holds the mutex is
		// skipped and does not queue up behind it.
		if (m_appDomainLock.WaitOne(0))
		{
			AnalysisLauncherServiceClient client = null;
			try
			{
				client = ClientFactory.CreateClient(m_baseAddress, m_fileName);
				if (null == client)
					return;

				bool hasExited;
				int exitCode;
				string error;

				if (client.GetAnalysisProcessStatus(out hasExited, out error, out exitCode, m_jobID))
				{
					if (hasExited)
					{
						m_debug.DebugReport(string.Format("ElementWatcher({0}) detected process exit.", m_jobID, exitCode), new object[0]);

						// Done monitoring.  We don't need to tell stop it...
						client.StopTrackingAnalysisProcess(m_jobID);

						// Stop local monitoring
						m_isDone = true;
						StopWatching(false);

						// Try and notify the completion
						try
						{
							// Even if the timers aren't running, perform the completion callback
							(this.ElementExited)?.Invoke(this, new MessageEventArgs(exitCode, error));
						}
						catch (Exception e)
						{
							m_debug.ExceptionReport("ElementWatcher({0}) failed reporting to ElementWatcherExited subscribers.", e);
						}
					}
				}
			}
			catch (Exception e)
			{
				m_debug.ExceptionReport("ElementWatcher({0}) failed in CheckElement.", e);
			}
			finally
			{
				// Clean-up our client interface
				try
				{
					// Close can throw on a faulted channel; Abort then tears it down without the
					// graceful handshake.
					client?.Close();
				}
				catch
				{
					client?.Abort();
				}

				// Finished
				try
				{
					// Release can throw when this thread does not own the mutex; that is swallowed
					// so the tick ends quietly.
					m_appDomainLock.ReleaseMutex();
				}
				catch
				{
				}
			}
		}
	}

	/// <summary>Disposes of the resources used</summary>
	public void Dispose()
	{
		m_debug.DebugReport("ElementWatcher({0}) is being disposed.", new object[0]);
		m_isDone = true;
		CyrarexGlobalConfig.Default.Updated -= OnCyrarexConfigUpdated;
		CyrarexGlobalConfig.Default.SettingChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnCyrarexSettingChanged);
		m_jobID = Guid.Empty;

		if (null != m_processTimer)
		{
			m_processTimer.Stop();
			m_processTimer.Dispose();
		}

		if (null != m_appDomainLock)
		{
			try
			{
				// Waits up to 2 seconds for an in-flight CheckElement before disposing the mutex;
				// on timeout the mutex is disposed anyway.
				if (m_appDomainLock.WaitOne(2000))
					m_appDomainLock.ReleaseMutex();
				else
					m_debug.DebugReport("Timed out waiting for the appdomain lock in ElementWatcher({0})::Dispose.", new object[0]);
				m_appDomainLock.Dispose();
			}
			catch
			{
				// Ignore
			}
		}
	}
	#region Internal AL Management

	/// <summary>Internal method to manage if we need to start or stop monitoring</summary>
	private void UpdateMonitoringState()
	{
		// Toggles only on a real transition, so repeated setting events do not restart a running
		// timer or stop an idle one.
		if (m_isDone)
			return;
		if (m_isRunning)
		{
			if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
			{
				// Were running and no longer can communicate, reset and stop
				StopWatching(false);
			}
		}
		else if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
		{
			// We're now enabled start our monitoring
			StartWatching();
		}
	}

	/// <summary>Tells the launcher service to stop tracking our analysis process</summary>
	private void DebugTerminateProcess()
	{
		// With communications disabled, no launcher call is made and the process is left running.
		if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
		{
			AnalysisLauncherServiceClient client = null;
			try
			{
				m_debug.DebugReport(string.Format("ElementWatcher({0}) is terminating our process.", m_jobID), new object[0]);

				client = ClientFactory.CreateClient(m_baseAddress, m_fileName);
				if (null != client)
					client.StopTrackingAnalysisProcess(m_jobID);
			}
			catch (Exception e)
			{
				m_debug.ExceptionReport(string.Format("ElementWatcher({0}) exception in DebugTerminateProcess", m_jobID), e);
			}
			finally
			{
				// Clean-up our client interface
				try
				{
					client?.Close();
				}
				catch
				{
					client?.Abort();
				}
			}
		}
	}
	#endregion
}
