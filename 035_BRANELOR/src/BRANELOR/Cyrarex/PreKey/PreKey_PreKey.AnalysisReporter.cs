/*
 * Tracks one external analysis run through the native functions of the RtBB library and relays
 * what it learns to a remote client callback. AttachExternalSource starts a background thread that
 * polls the analysis handle each second. It copies state, progress, stage, status and messages
 * into lock-guarded properties, whose setters queue matching calls on the callback communicator.
 * DetachExternalSource tells that thread to stop, waits for it through the thread mutex, then
 * writes a final summary status. StartReporting and StopReporting open and close the callback
 * link, and FinalizeCommunications waits a bounded time for a client after ExpectClientConnection
 * before sending the finish notice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.ServiceModel;
using System.Threading;
using Wintellect.Threading.ResourceLocks;

using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.PreKey
{
	/// <summary>
	/// With a single instance context, WCF sends every service call to this one object, so callers
	/// and the monitor thread can reach the same fields at once; the reader-writer lock guards most
	/// of them.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
	internal class AnalysisReporter : IDebugReporter, IAnalysisService, IDisposable
	{
		#region Constants For API for RtBB
		/// <summary>
		/// Every native import below loads its entry points from this library.
		/// </summary>
		public const string RTBB_DLL = "mcsfl3rtbb.dll";
		#endregion

		/// <summary>
		/// Delay in milliseconds between two polls of the analysis handle in the monitor loop.
		/// </summary>
		private const int THREAD_INTERVAL = 1000;
		/// <summary>
		/// Longest time, in milliseconds, counted from ExpectClientConnection, that
		/// FinalizeCommunications waits for StartReporting to be called.
		/// </summary>
		private const int CLIENT_CONNECTION_WAIT_TIMEOUT = 20000;
		/// <summary>
		/// Longest time, in milliseconds, that FinalizeCommunications waits for queued callback
		/// calls to drain.
		/// </summary>
		private const int CLIENT_DISCONNECT_WAIT_TIMEOUT = 120000;

		#region Simple Imports Declarations for API for RtBB
		/// <summary>
		/// Returns the integer handle that the other imports take; the reporter opens it as a
		/// Consumer.
		/// </summary>
		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern int GETANALYSISHANDLE(string fileName,
			[MarshalAs(UnmanagedType.I4)]AnalysisInfoAccessTypes accessType);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool ISVALIDANALYSISHANDLE(int handle);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool CLOSEANALYSISHANDLE(int handle);

		/// <summary>
		/// The string imports below share one pattern: the caller passes a StringBuilder, and the
		/// out size reports how much room the text needs, which the monitor uses to grow the buffer
		/// and try again.
		/// </summary>
		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool GETANALYSISSTATUS(int handle, [Out]StringBuilder status, out int statusSize);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern int GETANALYSISPROGRESS(int handle);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern int GETANALYSISTOTALSTAGES(int handle);		

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool GETANALYSISCURRENTSTAGE(int handle, [Out]StringBuilder stageName, out int stageNameSize,
			out int stageNumber);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern AnalysisStates GETANALYSISSTATE(int handle);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool HASANALYSISMESSAGE(int handle);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool GETANALYSISMESSAGE(int handle, 
			[MarshalAs(UnmanagedType.I4)]out AnalysisMessageTypes messageType, out int lineNumber, [Out]StringBuilder location,
			out int locationSize, [Out]StringBuilder message, out int messageSize);

		[DllImport(RTBB_DLL, CallingConvention = CallingConvention.StdCall)]
		private static extern bool SETANALYSISCOMMAND(int handle,
			[MarshalAs(UnmanagedType.I4)]AnalysisCommands command);
		#endregion

		#region Constructors and Destructor
		/// <summary>
		/// State starts as Unknown, which the monitor loop treats as an analysis that has not yet
		/// reported.
		/// </summary>
		public AnalysisReporter()
		{
			_attachProcedureLock = new object();
			_resourceLock = new ReaderWriterResourceLock();
			_messages = new List<AnalysisMessage>();
			_state = AnalysisStates.Unknown;
			_threadMutex = new Mutex();
			_commsEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
			_fileName = string.Empty;
		}
		#endregion

		#region Public Properties
		public bool IsDisposed { get; private set; }

		public string FileName
		{
			// Every public property reads and writes its field under the shared reader-writer
			// lock, so a poll and a service call never see a half-written update.
			get { using (_resourceLock.WaitToRead()) return _fileName; }

			set
			{
				using (_resourceLock.WaitToWrite())
				{
					// Setting an equal value is a no-op, so repeated polls do not cause repeated
					// work.
					if (_fileName == value)
						return;

					_fileName = value;
				}
			}
		}

		public AnalysisStates State
		{
			get { using (_resourceLock.WaitToRead()) return _state; }

			set
			{
				using (_resourceLock.WaitToWrite())
				{
					if (_state == value)
						return;

					_state = value;
				}

				// Logging and the callback run after the write lock is released; only a real
				// change reaches here, so the client gets one SetState per transition.
				DebugReport("State changed to \"{0}\".{1}", value,
					_analysisCallbackCommunicator != null ? " Invoking callback." : string.Empty);

				if (_analysisCallbackCommunicator != null)
					_analysisCallbackCommunicator.AddCommunicationTask(
						client => client.SetState((AnalysisExecutionEngine.AnalysisCallback.PKAnalysisStates)value));
			}
		}

		public string Status
		{
			get { using (_resourceLock.WaitToRead()) return _status; }

			set
			{
				using (_resourceLock.WaitToWrite())
				{
					// Null or empty text is dropped, so a status already shown is never wiped by
					// an empty poll result.
					if (_status == value || string.IsNullOrEmpty(value))
						return;

					_status = value;
				}

				DebugReport("Status changed to \"{0}\".{1}", value,
					_analysisCallbackCommunicator != null ? " Invoking callback." : string.Empty);

				if (_analysisCallbackCommunicator != null)
					_analysisCallbackCommunicator.AddCommunicationTask(
						client => client.SetStatus(value));
			}
		}

		public int Progress
		{
			get { using (_resourceLock.WaitToRead()) return _progress; }

			set
			{
				// The callback lambda below captures this local copy of the new value.
				int newValue = value;

				using (_resourceLock.WaitToWrite())
				{
					if (_progress == newValue)
						return;

					_progress = newValue;
				}

				DebugReport("Progress changed to {0}.{1}", newValue,
					_analysisCallbackCommunicator != null ? " Invoking callback." : string.Empty);

				if (_analysisCallbackCommunicator != null)
					_analysisCallbackCommunicator.AddCommunicationTask(
						client => client.SetProgress(newValue));
			}
		}

		public int TotalStages
		{
			get { using (_resourceLock.WaitToRead()) return _totalStages; }

			private set
			{
				using (_resourceLock.WaitToWrite())
				{
					// Zero is ignored, so a poll that returns 0 stages keeps the last nonzero
					// count.
					if (_totalStages == value || value == 0)
						return;

					_totalStages = value;
				}
			}
		}

		public int StageNumber
		{
			get { using (_resourceLock.WaitToRead()) return _stageNumber; }

			private set
			{
				using (_resourceLock.WaitToWrite())
				{
					// Zero is ignored in the same way as in TotalStages.
					if (_stageNumber == value || value == 0)
						return;

					_stageNumber = value;
				}
			}
		}

		public string StageName
		{
			get { using (_resourceLock.WaitToRead()) return _stageName; }

			private set
			{
				using (_resourceLock.WaitToWrite())
				{
					if (_stageName == value || string.IsNullOrEmpty(value))
						return;

					_stageName = value;
				}
			}
		}
		

		public IEnumerable<AnalysisMessage> Messages
		{
			// Returns an array copy made under the read lock, so callers can enumerate it while
			// the monitor keeps adding messages.
			get { using (_resourceLock.WaitToRead()) { return _messages.ToArray(); } }
		}

		public bool HasErrors
		{	get { using (_resourceLock.WaitToRead()) return _hasErrors; } }

		public bool HasWarnings
		{
			get { using (_resourceLock.WaitToRead()) return _hasWarnings; }
		}

		internal AnalysisCommands UserCommand
		{
			get
			{
				// Read-once: the stored command is returned and reset to None, so a second read
				// gives None until SetCommand stores a new one.
				AnalysisCommands cmd = _userCommand;
				_userCommand = AnalysisCommands.None;
				return cmd;
			}
		}
		#endregion
		
		#region Private Methods
		private void AnalysisMonitorThread()
		{
			try
			{
				// The mutex is held for the whole life of this thread; DetachExternalSource learns
				// that the thread has ended when it can acquire the mutex itself.
				_threadMutex.WaitOne();

				StringBuilder stageName = new StringBuilder();
				int stageNameSize;
				int stageNumber;
				StringBuilder status = new StringBuilder();
				int statusSize;
				StringBuilder location = new StringBuilder();
				int locationSize;
				int lineNumber;
				StringBuilder message = new StringBuilder();
				int messageSize;
				AnalysisMessageTypes messageType;
				AnalysisStates state = AnalysisStates.Unknown;
				bool success;

				bool shouldExit = false;
				while (!shouldExit)
				{
					// The flag is checked before the sleep and the poll, so one more full poll
					// runs after DetachExternalSource sets it, collecting the last updates.
					if (_dropConnection)
						shouldExit = true;

					Thread.Sleep(THREAD_INTERVAL);

					state = GETANALYSISSTATE(_analysisHandle);

					// While the state is still Unknown, nothing is copied and the loop keeps
					// polling until the state becomes known or the drop flag is set.
					if (state != AnalysisStates.Unknown)
					{
						State = state;
						Progress = GETANALYSISPROGRESS(_analysisHandle);
						TotalStages = GETANALYSISTOTALSTAGES(_analysisHandle);

						// Pass the current capacity; if the call fails and reports a larger size,
						// the buffer grows to that size and the call is retried once.
						stageNameSize = stageName.Capacity;
						success = GETANALYSISCURRENTSTAGE(_analysisHandle, stageName, out stageNameSize, out stageNumber);
						if (!success && stageName.Capacity < stageNameSize)
						{
							stageName.Capacity = stageNameSize;
							success = GETANALYSISCURRENTSTAGE(_analysisHandle, stageName, out stageNameSize, out stageNumber);
						}

						if (success)
						{
							StageName = stageName.ToString();
							StageNumber = stageNumber;
						}


						statusSize = status.Capacity;
						success = GETANALYSISSTATUS(_analysisHandle, status, out statusSize);
						if (!success && status.Capacity < statusSize)
						{
							status.Capacity = statusSize;
							success = GETANALYSISSTATUS(_analysisHandle, status, out statusSize);
						}

						if (success)
							Status = string.Format("Stage {0} of {1}: {2}", stageNumber, TotalStages, status);

						// Drains every pending message on each poll; on a failed call the buffer
						// that was too small, location or message, is grown before one retry, and
						// a second failure ends the drain until the next poll.
						while (HASANALYSISMESSAGE(_analysisHandle))
						{
							success = GETANALYSISMESSAGE(_analysisHandle, out messageType, out lineNumber, location, out locationSize, 
								message, out messageSize);
							if (!success && (message.Capacity < messageSize || location.Capacity < locationSize))
							{
								if (message.Capacity < messageSize)
									message.Capacity = messageSize;
								if (location.Capacity < locationSize)
									location.Capacity = locationSize;
								success = GETANALYSISMESSAGE(_analysisHandle, out messageType, out lineNumber, location, out locationSize,
									message, out messageSize);
								if (!success)
									break;
							}
							if (success)
								AddMessage(messageType, message.ToString(), location.ToString(), lineNumber);
						}

						// Running, RunningWarnings and Paused keep the loop polling; any other
						// known state is final, so the loop ends after this last copy of data.
						if (state == AnalysisStates.Unknown || state == AnalysisStates.Running ||
							state == AnalysisStates.RunningWarnings || state == AnalysisStates.Paused)
							continue;

						break;
					}
				}
				// The process ended but its state was never seen, so the run is marked
				// FailedToExecute with a message that SetFinalStatus will show.
				if (_analysisProcessFinished && state == AnalysisStates.Unknown)
				{
					_analysisDidNotStartMessage = string.Format("Unable to access execution monitor for input file \"{0}\".", FileName);
					State = AnalysisStates.FailedToExecute;
				}
			}
			catch (Exception ex)
			{
				ExceptionReport("Analysis monitor thread crashed.", ex);
			}
			finally
			{
				// Cleanup runs on every exit, even after a crash, so the handle is closed, reset
				// to -1 and the mutex released for DetachExternalSource.
				try { CLOSEANALYSISHANDLE(_analysisHandle); }
				catch { }

				_analysisHandle = -1;
				_monitorThread = null;
				try { _threadMutex.ReleaseMutex(); }
				catch (Exception ex) { ExceptionReport("Unable to release thread mutex.", ex); }
				DebugReport("Analysis monitor thread finished.");
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Returns false when no file is set, or when the handle already reports a known state, in
		/// which case the handle is closed at once. Returns true when the state is Unknown, and
		/// also when the native call throws, since that exception is swallowed.
		/// </summary>
		internal bool InitializeExternalSource()
		{
			if (string.IsNullOrEmpty(FileName))
				return false;
			
			try
			{ 
				_analysisHandle = GETANALYSISHANDLE(FileName, AnalysisInfoAccessTypes.Consumer);
				if (GETANALYSISSTATE(_analysisHandle) != AnalysisStates.Unknown)
				{
					CLOSEANALYSISHANDLE(_analysisHandle);
					_analysisHandle = -1;
					return false;
				}
			}
			catch { }

			return true;
		}

		internal void AttachExternalSource()
		{
			if (string.IsNullOrEmpty(FileName))
				return;

			try
			{
				// Both flags are reset before the thread starts, so a second attach does not see
				// the exit request of the first.
				_dropConnection = false;
				_analysisProcessFinished = false;
				_monitorThread = new Thread(AnalysisMonitorThread);
				_monitorThread.Name = string.Format("Analysis monitor thread for \"{0}\".", FileName);
				_monitorThread.Start();
				DebugReport("Requested AnalysisMonitorThread.");
			}
			catch (Exception ex)
			{
				ExceptionReport("Exception on AttachExternalSource.", ex);
				// If the thread cannot start, the run is marked FailedToExecute with the error
				// text, which SetFinalStatus later uses as the status.
				_analysisDidNotStartMessage = string.Format("Unable to access execution monitor for input file \"{0}\": {1}.",
					FileName, ex.Message);
				State = AnalysisStates.FailedToExecute;
				_analysisHandle = -1;
			}
		}

		/// <summary>
		/// processFinished tells the monitor whether the process really ended, so a state still
		/// Unknown at exit is turned into FailedToExecute.
		/// </summary>
		internal void DetachExternalSource(bool processFinished)
		{
			if (string.IsNullOrEmpty(FileName))
				return;

			try
			{
				DebugReport("Disconnecting Callback IPC.");
				_analysisProcessFinished = processFinished;
				_dropConnection = true;
				// Waits up to 60 seconds for the monitor to release its mutex, which marks its
				// exit, then releases the mutex at once; on timeout it only logs and goes on.
				if (_threadMutex.WaitOne(TimeSpan.FromSeconds(60))) _threadMutex.ReleaseMutex();
				else DebugReport("Analysis Execution Monitor thread approached time out.");
			}
			catch (Exception ex)
			{
				ExceptionReport("Communications disconnection crashed", ex);
			}
			DebugReport("Communication Disconnected.");
			// Runs after the monitor has stopped, or the wait timed out, so the final state is
			// used to build the closing status.
			SetFinalStatus();
		}

		internal void ExpectClientConnection()
		{
			_servingStartTimestamp = DateTime.Now;
		}

		internal void FinalizeCommunications()
		{
			DebugReport("Waiting for Client Connection.");

			// Time left equals 20 s minus the time since ExpectClientConnection: after 5 s the
			// wait lasts up to 15 s, and after 20 s or more there is no wait at all.
			TimeSpan timeLeftToConnect = TimeSpan.FromMilliseconds(CLIENT_CONNECTION_WAIT_TIMEOUT) - (DateTime.Now - _servingStartTimestamp);
			// The event is auto-reset and set by StartReporting, so one client connection lets one
			// wait go through.
			if (timeLeftToConnect.TotalMilliseconds > 0 && !_commsEvent.WaitOne(timeLeftToConnect))
				DebugReport("Ignoring Client Connection.");

			if (_analysisCallbackCommunicator != null)
			{
				DebugReport("Sending AnalysisFinished to Client Callback.");
				_analysisCallbackCommunicator.AddCommunicationTask(client => client.AnalysisFinished());
				// AnalysisFinished is queued after all earlier updates, and the communicator is
				// closed only after the queue drains or 120 s pass.
				if (!_analysisCallbackCommunicator.WaitForAllCommunicationsToFinish(CLIENT_DISCONNECT_WAIT_TIMEOUT))
					DebugReport("Ignoring close of Client Callback communications.");
				DebugReport("Callback communications finished.");
				CloseCallbackCommunicator();
			}
		}

		/// <summary>
		/// A lineNumber of -1 means no line; the debug text then leaves out the "at" part.
		/// </summary>
		internal void AddMessage(AnalysisMessageTypes type, string message, 
			string location = "Preprocessor", int lineNumber = -1)
		{
			AnalysisMessageTypes messageType = type;
			string messageString = message;
			string locationString = location;
			int pLineNumber = lineNumber;

			using (_resourceLock.WaitToWrite())
			{
				AnalysisMessage entry = new AnalysisMessage(messageType, pLineNumber, locationString, messageString);
				_messages.Add(entry);
				// The flags only ever turn on, so HasErrors and HasWarnings stay true once any
				// such message is added.
				_hasWarnings |= (messageType == AnalysisMessageTypes.Warning);
				_hasErrors |= (messageType == AnalysisMessageTypes.Error);
				DebugReport("Added message \"{0}\" for location \"{1}\" {2} of type \"{3}\".{4}", 
					messageType, locationString, lineNumber < 0 ? string.Empty : "at " + lineNumber, messageString,
					_analysisCallbackCommunicator != null ? " Invoking callback." : string.Empty);

				// The callback is queued while the write lock is still held, so queued messages
				// keep the same order as the list.
				if (_analysisCallbackCommunicator != null)
					_analysisCallbackCommunicator.AddCommunicationTask(
						client => client.AddMessage(
							(AnalysisExecutionEngine.AnalysisCallback.PKAnalysisMessageTypes)messageType, messageString, locationString, 
							pLineNumber));
			}
		}

		internal void GenerateOutputFile(string keywordFileName)
		{
			FileHelper fh = new FileHelper(keywordFileName);
			// The log goes next to the keyword file, with its stub name and the .mcsexec
			// extension, and is overwritten on each call.
			string outputFile = FileHelper.MakeFullPath(fh.Directory, fh.StubName, ".mcsexec");
			try
			{
				using (_resourceLock.WaitToRead())
				{
					using (TextWriter tw = new StreamWriter(outputFile))
					{
						foreach (AnalysisMessage message in _messages)
							tw.WriteLine("{0} \"{1}\" {2}", message.Type, message.Location, message.Message);
						tw.Flush();
						tw.Close();
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionReport("Exception making log file.", ex);
			}
		}
		#endregion

		#region IAnalysisService Members
		public void StartReporting(string callbackEndpointAddress)
		{
			try
			{
				DebugReport("Starting reporting on callback address \"{0}\".", callbackEndpointAddress);
				using (_resourceLock.WaitToWrite())
				{					
					// Signals FinalizeCommunications that a client has connected.
					_commsEvent.Set();
					EnsureCallbackCommunicator(callbackEndpointAddress);

					// A new client is brought up to date by replaying state, status and progress,
					// then clearing its message list and resending every stored message.
					if (_analysisCallbackCommunicator != null)
						try
						{
							DebugReport("Sending Initial Status to Client Proxy.");
							_analysisCallbackCommunicator.AddCommunicationTask(
								client => client.SetState((AnalysisExecutionEngine.AnalysisCallback.PKAnalysisStates)_state));
							_analysisCallbackCommunicator.AddCommunicationTask(
								client => client.SetStatus(_status));
							_analysisCallbackCommunicator.AddCommunicationTask(
								client => client.SetProgress(_progress));
							_analysisCallbackCommunicator.AddCommunicationTask(client => client.ClearMessages());
							foreach (AnalysisMessage message in _messages)
							{
								// A per-iteration copy, so each queued lambda sends its own
								// message and not the last one.
								AnalysisMessage message1 = message;
								_analysisCallbackCommunicator.AddCommunicationTask(
									client => client.AddMessage(
										(AnalysisExecutionEngine.AnalysisCallback.PKAnalysisMessageTypes)message1.Type,
										message1.Message, message1.Location, message1.LineNumber));
							}
						}
						catch (Exception ex)
						{
							ExceptionReport("Exception sending initial status to client callback proxy.", ex);
						}
				}				
			}
			catch (Exception ex)
			{
				ExceptionReport("Exception setting up callback communicator.", ex);
			}
		}

		public void StopReporting()
		{
			try
			{
				DebugReport("Stopping reporting.");
				using (_resourceLock.WaitToWrite())
				{
					CloseCallbackCommunicator();					
				}
			}
			catch (Exception ex)
			{
				ExceptionReport("Unable to close callback communicator.", ex);
			}
		}

		public string GetFileName()
		{
			string retString = string.Empty;

			try
			{
				DebugReport("Obtaining Input File Name.");
				retString = FileName;
			}
			
			catch (Exception ex)
			{
				ExceptionReport("Unable to return input file name.", ex);
			}

			return retString;
		}

		public void SetCommand(AnalysisCommands command)
		{
			try
			{
				DebugReport("Setting Command \"{0}\" to analysis process.", command);

				// With a live handle the command goes straight to the analysis; otherwise it is
				// stored for the UserCommand property to hand out once.
				if (ISVALIDANALYSISHANDLE(_analysisHandle))
					SETANALYSISCOMMAND(_analysisHandle, command);
				else
					_userCommand = command;				
			}
			catch (Exception ex)
			{
				ExceptionReport("Unable to set analysis command.", ex);
			}
		}
		#endregion

		#region IDisposable Members
		void IDisposable.Dispose()
		{
			if (_monitorThread != null)
			{
				// The monitor thread is aborted instead of stopped through the drop flag, then the
				// callback link is closed.
				_monitorThread.Abort();
				_monitorThread = null;
			}

			CloseCallbackCommunicator();

			IsDisposed = true;
		}

		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}
		#endregion
		
		#region Private Methods
		private void SetFinalStatus()
		{
			try
			{
				using (_resourceLock.WaitToWrite())
				{
					// Counts are taken from the stored messages, not from the HasErrors and
					// HasWarnings flags.
					int errorCount = _messages.Count(message => message.Type == AnalysisMessageTypes.Error);
					int warningCount = _messages.Count(message => message.Type == AnalysisMessageTypes.Warning);

					// States not listed here leave the current Status unchanged.
					switch (State)
					{
						case AnalysisStates.Failed:
							Status = string.Format("Analysis terminated with {0} error{1} and {2} warning{3}.",
								errorCount, GetPluralS(errorCount), warningCount, GetPluralS(warningCount));
							break;
						case AnalysisStates.Succeeded:
						case AnalysisStates.SucceededWarnings:
							Status = string.Format("Analysis completed with {0} error{1} and {2} warning{3}.",
								errorCount, GetPluralS(errorCount), warningCount, GetPluralS(warningCount));
							break;
						case AnalysisStates.NoLicense:
							Status = "Analysis terminated due to absence of valid concurrent FE license.";
							break;
						case AnalysisStates.Terminated:
							Status = "Analysis terminated without success prior to input processing.";
							break;
						case AnalysisStates.Stopped:
							Status = "Analysis terminated without success during input processing.";
							break;
						case AnalysisStates.FailedToExecute:
							// The stored start-failure text is used once and then cleared, so a
							// later FailedToExecute without new text falls back to the generic
							// sentence.
							Status = _analysisDidNotStartMessage ??
							         "Analysis execusion ended without a chance to report success or failure.";
							_analysisDidNotStartMessage = null;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionReport("Exception setting final status.", ex);
			}
		}

		/// <summary>
		/// Gives the plural suffix: 1 gives "", and 0, 2 or more give "s", as in "1 error" and "0
		/// warnings".
		/// </summary>
		private string GetPluralS(int value)
		{
			if (value == 1) return string.Empty;
			return "s";
		}

		private void EnsureCallbackCommunicator(string analysisCallbackAddress)
		{
			// An existing communicator is kept when its address matches, ignoring case; otherwise
			// it is closed and a new one is built.
			if (_analysisCallbackCommunicator != null && 
				_analysisCallbackCommunicator.ServerAddress.Equals(analysisCallbackAddress, StringComparison.OrdinalIgnoreCase))
				return;
			
			CloseCallbackCommunicator();

			// When communications are disabled in the global config, no communicator exists, so
			// every callback branch in this class is skipped.
			if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
				_analysisCallbackCommunicator = new Communicator<AnalysisCallbackClient>(
					analysisCallbackAddress,
					serverAddress => new AnalysisCallbackClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), serverAddress),
					this);
			else
				DebugReport("Communications is currently disabled.");
		}

		private void CloseCallbackCommunicator()
		{
			try
			{
				if (_analysisCallbackCommunicator != null)
				{
					_analysisCallbackCommunicator.Dispose();
					_analysisCallbackCommunicator = null;
				}
			}
			catch (Exception ex)
			{
				ExceptionReport("Exception disposing analysis callback communicator.", ex);
			}
		}

		private void InitDebugReport()
		{
			try
			{
				// Sets up the log only once per instance, and only when debug reporting is enabled
				// and a file name is known; until then the report calls get a null log name.
				if (!DebugReporting.IsEnabled ||
					string.IsNullOrWhiteSpace(FileName) ||
					_logFileName != null)
					return;

				_logFileName = DebugReporting.GenerateLogName(FileName, "AnalysisReporter");
				DebugReporting.ResetLogFile(_logFileLock, _logFileName);
			}
			catch
			{ }
		}
		#endregion
		
		#region IDebugReporter Members
		public void DebugReport(string message, params object[] values)
		{			
			InitDebugReport();
			DebugReporting.AppendToReport(_logFileLock, _logFileName, message, values);			
		}

		public void ExceptionReport(string message, Exception exception)
		{
			InitDebugReport();
			DebugReporting.AppendExceptionToReport(_logFileLock, _logFileName, message, exception, true);
		}
		#endregion

		#region Class Data Members
		/// <summary>
		/// Static, so every reporter instance in the process shares one lock for log file access.
		/// </summary>
		private static Mutex _logFileLock = new Mutex();
		/// <summary>
		/// Set by DetachExternalSource and read by the monitor thread to end its loop.
		/// </summary>
		private bool _dropConnection;
		private ResourceLock _resourceLock;
		private Thread _monitorThread;
		private string _analysisDidNotStartMessage;
		private bool _analysisProcessFinished;
		private DateTime _servingStartTimestamp;

		/// <summary>
		/// Holds -1 once the monitor or InitializeExternalSource has closed the handle.
		/// </summary>
		private int _analysisHandle;
		private List<AnalysisMessage> _messages;
		private object _attachProcedureLock;
		/// <summary>
		/// Held by the monitor thread while it runs and used to detect when it has finished.
		/// </summary>
		private Mutex _threadMutex;
		private EventWaitHandle _commsEvent;
		private Communicator<AnalysisCallbackClient> _analysisCallbackCommunicator;
		private string _fileName;
		private AnalysisStates _state;
		private string _status;
		private int _progress;
		private int _totalStages;
		private int _stageNumber;
		private string _stageName;
		private bool _hasErrors;
		private bool _hasWarnings;
		private AnalysisCommands _userCommand;
		private string _logFileName;
		#endregion
	}
}
