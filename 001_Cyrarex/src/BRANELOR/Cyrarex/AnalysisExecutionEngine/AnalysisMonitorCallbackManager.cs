using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.AnalysisMonitorCallback;
using BRANELOR.Cyrarex.Util;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    /// <summary>
    /// Class is used to manage messages that are sent to monitoring clients.
    /// Communication is handled asynchronously, except when waiting for communications to complete.
    /// </summary>
    sealed class AnalysisMonitorCallbackManager
    {




        /// <summary>
        /// Information about monitoring interfaces.
        /// </summary>
        private Dictionary<string, Communicator<AnalysisMonitorCallbackClient>> _monitors;

        /// <summary>
        /// Used for debugging by this application.
        /// </summary>
        private IDebugReporter _debugReporter;

        /// <summary>
        /// Object used to lock the monitoring interface collection.
        /// </summary>
        private ResourceLock _monitorsLock;

        /// <summary>
        /// Used for event reset functionality. For use with monitor interfaces.
        /// </summary>
        private EventWaitHandle _eventReset;

        /// <summary>
        /// Controls the timed reset event: the number of completion subscriptions that WaitForCompletion holds on
        /// each communicator still communicating. The event is set when it becomes empty.
        /// </summary>
        private Dictionary<Communicator<AnalysisMonitorCallbackClient>, int> _eventResetSubscriptions;




        /// <summary>
        /// CONSTRUCTOR
        /// Instantiates a new instance of this class with the given data.
        /// </summary>
        /// <param name="debugReporter">Used for debugging by this application.</param>
        public AnalysisMonitorCallbackManager(IDebugReporter debugReporter)
        {
            // A null reporter is allowed; DebugReport and DebugReportException check for it before
            // every use.
            this._debugReporter = debugReporter;
            // Counts the communicators that WaitForCompletion has subscribed to and that have not
            // yet raised Finished or Error. The event is set when no count is left.
            this._eventResetSubscriptions = new Dictionary<Communicator<AnalysisMonitorCallbackClient>, int>();
            this._monitorsLock = new ReaderWriterResourceLock();
            // AutoReset means one successful WaitOne consumes the signal. A Set with no waiter
            // stays pending, so the next WaitOne returns at once.
            this._eventReset = new EventWaitHandle(false, EventResetMode.AutoReset);
            // Keys are compared case-insensitively. URIs that differ only in letter case share one
            // communicator. The onlyIfServerUri filters in the notify methods use the same
            // comparer, so they match the same entries.
            this._monitors = new Dictionary<string, Communicator<AnalysisMonitorCallbackClient>>(
                StringComparer.OrdinalIgnoreCase);
        }




        /// <summary>
        /// Determines if there are any monitors currently registered.
        /// </summary>
        /// <returns>True if there is at least one monitor, false otherwise.</returns>
        internal bool HasClients()
        {
            using (_monitorsLock.WaitToRead())
            {
                return _monitors.Count > 0;
            }
        }

        /// <summary>
        /// Communication object event handler: the communication cycle is finished or an error occurred.
        /// </summary>
        /// <param name="sender">Communication object.</param>
        /// <param name="e">Ignored.</param>
        private void Communicator_Finished(object sender, EventArgs e)
        {
            // get communication object
            Communicator<AnalysisMonitorCallbackClient> communicator = sender as Communicator<AnalysisMonitorCallbackClient>;
            // Finished and Error are both routed here. Any sender that is not a monitor
            // communicator is ignored and leaves the count unchanged.
            if (communicator != null)
            {
                // unregister from the communication object events and
                // decrement and set the reset event appropriately
                using (_monitorsLock.WaitToWrite())
                {
                    // The locks are taken in the order collection lock, then communicator lock,
                    // the same order as WaitForCompletion. Keep that order in both places so
                    // neither method waits on a lock the other holds.
                    using (communicator.WaitToWrite())
                    {
                        // unregister for events
                        communicator.Finished -= Communicator_Finished;
                        // Unsubscribing before the decrement means a later event from the same
                        // communicator cannot decrement again for this wait.
                        communicator.Error -= Communicator_Finished;

                        // a communicator already disposed no longer holds a counted subscription
                        int subscriptions;
                        if (!_eventResetSubscriptions.TryGetValue(communicator, out subscriptions))
                        {
                            return;
                        }
                        if (subscriptions > 1)
                        {
                            _eventResetSubscriptions[communicator] = subscriptions - 1;
                        }
                        else
                        {
                            _eventResetSubscriptions.Remove(communicator);
                        }

                        // Only the last outstanding communicator releases the waiter. For example,
                        // with three subscribed, the count goes 3 → 2 → 1 → 0 and the event is set
                        // only on the third callback.
                        if (_eventResetSubscriptions.Count == 0)
                        {
                            // With no waiter the signal stays pending; WaitForCompletion clears
                            // it before it counts again.
                            _eventReset.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if a communicator is registered with the given URI.
        /// </summary>
        /// <param name="monitorServerUri">URI of the monitor interface to check.</param>
        /// <returns>bool indicating if the communicator was found.</returns>
        internal bool IsRegistered(string monitorServerUri)
        {
            // The report is written before the lock is taken, so a request is logged even if the
            // lock wait is long.
            DebugReport(StrRes.DebugReportRequestIsMonitoring, monitorServerUri);
            using (_monitorsLock.WaitToRead())
            {
                return _monitors.ContainsKey(monitorServerUri);
            }
        }

        /// <summary>
        /// Adds the given URI to the collection of active connections.
        /// </summary>
        /// <param name="monitorServerUri">URI of the monitor interface to add.</param>
        internal void RegisterClient(string monitorServerUri)
        {
            // The whole check-and-add runs under the write lock. Two concurrent registrations of
            // the same URI therefore cannot both create a communicator.
            DebugReport(StrRes.DebugReportRequestAddConnection, monitorServerUri);
            using (_monitorsLock.WaitToWrite())
            {
                // A re-registration keeps the existing communicator and its queued tasks, and only
                // refreshes the address. The address may differ from the stored key in letter case
                // only.
                if (_monitors.ContainsKey(monitorServerUri))
                {
                    // address already known, just update it
                    _monitors[monitorServerUri].ServerAddress = monitorServerUri;
                }
                else if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
                {
                    // create a new communication object
                    _monitors[monitorServerUri] = new Communicator<AnalysisMonitorCallbackClient>(
                        monitorServerUri, (o) => 
                    {
                        // The factory reads the binding from global configuration each time the
                        // communicator calls it, not once at registration.
                        return new AnalysisMonitorCallbackClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), o);
                    }, _debugReporter);
                }
                else
                {
                    // While communications are disabled, the URI is not stored. IsRegistered and
                    // HasClients will report it as absent.
                    DebugReport(StrRes.DebugReportCommunicationsDisabledCannotConnect, monitorServerUri);
                }
            }
        }

        /// <summary>
        /// Removes the communication object (and server callback) with the given URI from this object's collection.
        /// </summary>
        /// <param name="monitorServerUri">URI of the communication object.</param>
        internal void UnregisterClient(string monitorServerUri)
        {
            DebugReport(StrRes.DebugReportRequestRemoveConnection, monitorServerUri);
            using (_monitorsLock.WaitToWrite())
            {
                // An unknown URI is silently ignored, so unregistering twice does nothing.
                if (_monitors.ContainsKey(monitorServerUri))
                {
                    Communicator<AnalysisMonitorCallbackClient> communicator = _monitors[monitorServerUri];
                    // The entry is removed before disposal, so no notify method running under the
                    // read lock can queue work on a disposed communicator.
                    _monitors.Remove(monitorServerUri);
                    // The communicator is disposed while the write lock is still held. No reader
                    // can reach it during disposal.
                    DisposeCommunicator(communicator);
                }
            }
        }

        /// <summary>
        /// Closes and disposes all client-side callbacks (communication objects), along with their server counterpart.
        /// </summary>
        internal void UnregisterAll()
        {
            DebugReport(StrRes.DebugReportRequestCloseAllCallbacks);
            using (_monitorsLock.WaitToWrite())
            {
                // close and dispose the communication objects
                foreach (Communicator<AnalysisMonitorCallbackClient> client in _monitors.Values)
                {
                    // Event handlers are detached before each dispose. A communicator being waited
                    // on will then not call back into Communicator_Finished; its counted
                    // subscriptions are released by DisposeCommunicator instead.
                    DisposeCommunicator(client);
                }

                // clear the dictionary
                _monitors.Clear();
            }
        }

        /// <summary>
        /// Waits until all communication objects that are currently communicating have finished or failed.
        /// This method blocks the calling thread until the wait completed or the timeout expired.
        /// </summary>
        /// <param name="millisecondsTimeout">Timeout to wait for all connections to respond.</param>
        /// <returns>True if the communications completed before the timeout expired, false otherwise.</returns>
        public bool WaitForCompletion(int millisecondsTimeout)
        {
            // register for the completion of every connection that is still communicating
            using (_monitorsLock.WaitToRead())
            {
                // clear any signal left over from an earlier wait
                _eventReset.Reset();
                // Only the read lock on the collection is held here. The count is changed inside
                // each communicator's write lock, the same lock Communicator_Finished takes around
                // its decrement.
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> monitorInfo in _monitors)
                {
                    using (monitorInfo.Value.WaitToWrite())
                    {
                        // The IsCommunicating check and the subscription happen under the
                        // communicator's write lock. A cycle cannot finish between the check and
                        // the subscription, which would leave the count too high.
                        if (monitorInfo.Value.IsCommunicating)
                        {
                            monitorInfo.Value.Finished += Communicator_Finished;
                            monitorInfo.Value.Error += Communicator_Finished;
                            // Each call adds one per active communicator. Calling
                            // WaitForCompletion again before earlier callbacks arrive subscribes
                            // the same handler a second time and raises the count by one again for
                            // that communicator.
                            lock (_eventResetSubscriptions)
                            {
                                int subscriptions;
                                _eventResetSubscriptions.TryGetValue(monitorInfo.Value, out subscriptions);
                                _eventResetSubscriptions[monitorInfo.Value] = subscriptions + 1;
                            }
                        }
                    }
                }

                if (_eventResetSubscriptions.Count == 0)
                {
                    return true;
                }
            }

            // wait until done
            try
            {
                // Any earlier signal was cleared above, so the wait returns true only once the
                // counted communicators finish. After a timeout, the subscriptions and count stay
                // in place until the communicators finish.
                return _eventReset.WaitOne(millisecondsTimeout);
            }
            catch (Exception ex)
            {
                // A failure during the wait is reported and treated as not completed.
                DebugReportException(StrRes.DebugReportCommunicationsWaitError, ex);
            }

            // This point is reached only when the wait threw.
            return false;
        }







        #region AnalysisMonitorCallback communications

        /// <summary>
        /// Tell the monitor to finish
        /// </summary>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void NotifyAnalysisFinished(string onlyIfServerUri)
        {
            // The read lock covers only queuing the tasks. The sends run later on the
            // communicator, after this method returns.
            using (_monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor with finish notification
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            // Each queued task reports and swallows its own failure. A monitor
                            // that fails does not stop delivery to the others or throw into the
                            // engine.
                            DebugReport(StrRes.DebugReportSendingCloseToMonitor, serverInfo.Key);
                            try
                            {
                                // This runs asynchronously, so callers see no result. Use
                                // WaitForCompletion to know when it has been delivered.
                                client.AnalysisFinished();
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingCloseToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Set the monitor's state
        /// </summary>
        /// <param name="state">The state of the analysis</param>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void SetMonitorState(MonitorStates state, string onlyIfServerUri)
        {
            // Messages to one communicator are queued in call order through AddCommunicationTask.
            // Any ordering between state, progress and status depends on that queue.
            using (_monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor with state notification
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            DebugReport(StrRes.DebugReportSendingStateToMonitor, state, serverInfo.Key);
                            try
                            {
                                // The conversion is by numeric value. MonitorStates and
                                // EEMonitorStates must keep matching underlying values for the
                                // monitor to receive the intended state.
                                client.SetState((EEMonitorStates)state);
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingStateToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Set the monitor's progress
        /// </summary>
        /// <param name="progress">Progress, 0 to 100</param>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void SetProgress(int progress, string onlyIfServerUri)
        {
            // The progress value is passed through without range checks. The 0 to 100 range rests
            // with the caller.
            using (_monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor with progress notification
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            DebugReport(StrRes.DebugReportSendingProgressToMonitor, progress, serverInfo.Key);
                            try
                            {
                                // progress is captured as a value when the task is queued, so
                                // later calls do not change what this task sends.
                                client.SetProgress(progress);
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingProgressToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Set the monitor's status message
        /// </summary>
        /// <param name="message">Status message</param>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void SetStatus(string message, string onlyIfServerUri)
        {
            // A null or empty message is sent unchanged.
            using (_monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor with status notification
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            DebugReport(StrRes.DebugReportSendingStatusToMonitor, message, serverInfo.Key);
                            try
                            {
                                client.SetStatus(message);
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingStatusToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Sends the message to the monitor
        /// </summary>
        /// <param name="msgType">Type of the message</param>
        /// <param name="threadName">Name of the thread</param>
        /// <param name="message">Text of the message</param>
        /// <param name="messageIndex">numerical ID of the message</param>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void AddMessage(AnalysisMessageTypes msgType, string threadName, string message, int messageIndex, string onlyIfServerUri)
        {
            // The text, thread name and index are captured when the task is queued and sent later.
            using (this._monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            DebugReport(StrRes.DebugReportSendingMessageToMonitor, threadName, serverInfo.Key);
                            try
                            {
                                // The cast goes through int, so the conversion between the two
                                // enum types is by numeric value. Both enums must keep the same
                                // numbering.
                                client.AddMessage((EEAnalysisMessageTypes)(int)msgType, threadName, message, messageIndex);
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingMessageToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Tell the monitor to clear its current messages
        /// </summary>
        /// <param name="onlyIfServerUri">Only target this server, null implies all monitors</param>
        internal void ClearMessages(string onlyIfServerUri)
        {
            // Clearing is queued like the other messages. It only affects messages queued before
            // it on the same communicator.
            using (_monitorsLock.WaitToRead())
            {
                // loop through each server
                foreach (KeyValuePair<string, Communicator<AnalysisMonitorCallbackClient>> serverInfo in _monitors)
                {
                    /* the if block below filters for comparisons of null
                     * If onlyIfServerUri is not null (so a filter is used),
                     * process all servers who match the filter
                     * otherwise if no filter is used (onlyIfServerUri is null)
                     * then process all servers */
                    if ((onlyIfServerUri == null) || (StringComparer.OrdinalIgnoreCase.Equals(onlyIfServerUri, serverInfo.Key)))
                    {
                        // message the monitor
                        serverInfo.Value.AddCommunicationTask((client) =>
                        {
                            DebugReport(StrRes.DebugReportSendingClearMessagesToMonitor, serverInfo.Key);
                            try
                            {
                                client.ClearMessages();
                            }
                            catch (Exception ex)
                            {
                                DebugReportException(String.Format(StrRes.DebugReportSendingClearMessagesToMonitorFailed,
                                    serverInfo.Key), ex);
                            }
                        });
                    }
                }
            }
        }

        #endregion


        #region Helper Functions

        /// <summary>
        /// Disposes the given communication object.
        /// </summary>
        /// <param name="objectToDispose">Communication object to dispose.</param>
        private void DisposeCommunicator(Communicator<AnalysisMonitorCallbackClient> objectToDispose)
        {
            // A null argument is ignored.
            if (objectToDispose != null)
            {
                // unregister for events
                objectToDispose.Finished -= Communicator_Finished;
                // Both handlers are detached before Dispose, and the count is reduced by the
                // subscriptions this communicator still held.
                objectToDispose.Error -= Communicator_Finished;

                int subscriptions;
                if (_eventResetSubscriptions.TryGetValue(objectToDispose, out subscriptions))
                {
                    for (int i = 1; i < subscriptions; i++)
                    {
                        objectToDispose.Finished -= Communicator_Finished;
                        objectToDispose.Error -= Communicator_Finished;
                    }
                    _eventResetSubscriptions.Remove(objectToDispose);
                    if (_eventResetSubscriptions.Count == 0)
                    {
                        _eventReset.Set();
                    }
                }
                
                // dispose the object
                objectToDispose.Dispose();
            }
        }

        /// <summary>
        /// Used to safely report messages to the debug reporter for debugging by this application.
        /// </summary>
        /// <param name="message">Message to be reported.</param>
        /// <param name="parameters">Parameters to format the message.</param>
        private void DebugReport(string message, params object[] parameters)
        {
            // Reporting is skipped when no reporter was supplied.
            if (_debugReporter != null)
            {
                // The message is first placed into the shared template. The parameters are then
                // passed on for the reporter to fill in, so the template must leave the message's
                // own placeholders intact.
                _debugReporter.DebugReport(String.Format(StrRes.DebugReportTemplate, message), parameters);
            }
        }

        /// <summary>
        /// Used to safely report exceptions to the debug reporter for debugging by this application.
        /// </summary>
        /// <param name="message">Message to be reported.</param>
        /// <param name="exception">Exception to report.</param>
        private void DebugReportException(string message, Exception exception)
        {
            if (_debugReporter != null)
            {
                // This uses the same template wrapping as DebugReport. The message is already
                // formatted by the caller, so no parameters follow.
                _debugReporter.ExceptionReport(String.Format(StrRes.DebugReportTemplate, message), exception);
            }
        }

        #endregion
    }
}
