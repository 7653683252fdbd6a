/*
 * Synchronous wrappers over the async client for callers that want a true/false result with out
 * values. Each wrapper blocks on the task with .Result or Wait. It catches any exception, logs it
 * through NLog and the debug output, and returns false or Error rather than rethrowing. Out
 * parameters are assigned before the try block, so callers always get an empty list, an empty
 * string or null even when a call fails. GetExportState combines the job's own flags, the current
 * export status and the per-job status endpoint into one state and a progress percentage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CloudServiceClient.Enums;
using CloudServiceClient.Messages.Responses;

namespace CloudServiceClient
{
    public class SolrifenCloudServiceClientExt : SolrifenCloudServiceClient
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public SolrifenCloudServiceClientExt(string baseAddress) : base(baseAddress)
        {
        }

        /// <summary>
        /// Returns false when the service yields null or the call throws. In both cases
        /// jobsToExport stays an empty list, never null.
        /// </summary>
        public bool GetJobsWithStatuses(out List<JobResponse> jobsToExport)
        {
            jobsToExport = new List<JobResponse>();
            try
            {
                // .Result blocks until the request finishes. A failure surfaces as an
                // AggregateException, which the catch below handles.
                var jobs = GetJobsWithStatuses().Result;
                if (jobs == null) return false;
                jobsToExport = jobs.ToList();
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, nameof(GetJobsWithStatuses));
                Debug.WriteLine(nameof(GetJobsWithStatuses) + e.Message);
                return false;
            }
        }

        public bool StartExport(string jobIdentifier, out ExportJobResponse exportJobResponse, out List<string> errorMessages)
        {
            exportJobResponse = null;
            errorMessages = new List<string>();
            try
            {
                // The single identifier is wrapped in an array, because the async overload starts
                // an export for a whole set of jobs.
                var response = StartExport(new[] {jobIdentifier}).Result;
                if (response == null) return false;
                if (response.IsSuccessful)
                {
                    if (response.ExportResponse != null)
                    {
                        // Success with a payload returns true even when the job is missing from
                        // Jobs; exportJobResponse then stays null, so callers must check it.
                        if (response.ExportResponse.Jobs?.ContainsKey(jobIdentifier) ?? false) exportJobResponse = response?.ExportResponse?.Jobs[jobIdentifier];
                        return true;
                    }
                    return false;
                }
                if(response.ErrorResponse != null) {
                    // Server error messages replace the empty list. If the call throws, the
                    // exception message is added instead.
                    errorMessages = response.ErrorResponse.Messages.ToList();
                }
                return false;
            }
            catch (Exception e)
            {
                errorMessages.Add(e.Message); 
                logger.Error(e, nameof(StartExport));
                Debug.WriteLine(nameof(StartExport) + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Progress stays 0 unless a running export with valid times is found. Completed is
        /// returned from the job flag, the export's job entry or the per-job endpoint. Every other
        /// path, including exceptions, yields Error.
        /// </summary>
        public ExportStates GetExportState(JobResponse job, out double progress)
        {
            progress = 0;
            try
            {
                // A job already marked completed skips every network call.
                if (job.IsCompleted) return ExportStates.Completed;
                var exportInfo = GetExportInfo().Result;
                if (exportInfo?.ExportId != null)
                {
                    // An active export that does not contain this job falls through to Error, not
                    // to the per-job status check.
                    if (exportInfo.Jobs?.ContainsKey(job.Identifier) ?? false)
                    {
                        var exportJob = exportInfo.Jobs[job.Identifier];
                        if (exportJob.IsCompleted) return ExportStates.Completed;
                        // Progress needs both times with stop after start. Without them the job is
                        // neither Completed nor Exporting and ends as Error.
                        if (job.StopTime != null && job.StartTime != null && job.StopTime.Value > job.StartTime.Value)
                        {
                            var totalCount = exportJob.Units.Count;
                            var totalTime = (job.StopTime - job.StartTime).Value.TotalSeconds;  // Total time of export (in seconds)
                            if (totalCount > 0 && totalTime > 0)
                            {
                                var executedTime = 0.0; // The time of done export
                                foreach (var unit in exportJob.Units)
                                {
                                    var record = unit.Value;
                                    if (record?.LastProcessed != null) executedTime += (record.LastProcessed - job.StartTime).Value.TotalSeconds;
                                }
                                // Progress is the average elapsed time per unit as a share of the
                                // total window; units without LastProcessed add 0 but still count.
                                // With 2 units, a 100 s window and one unit at 50 s: 50 / 2 / 100
                                // × 100 = 25.0.
                                progress = Math.Round(executedTime / totalCount / totalTime * 100, 1);
                            }
                            // Exporting is returned even when there are no units or the window is
                            // 0, and progress then stays 0.
                            return ExportStates.Exporting;
                        }
                    }
                }
                else
                {
                    // With no export id, or no export info at all, the job's own status decides
                    // between Completed and Error.
                    var jobStatus = GetJobByIdentifierWithStatuses(job.Identifier).Result;
                    if (jobStatus?.IsCompleted ?? false) return ExportStates.Completed;
                }

                return ExportStates.Error;
            }
            catch (Exception e)
            {
                logger.Error(e, nameof(GetExportState));
                Debug.WriteLine(nameof(GetExportState) + e.Message);
                return ExportStates.Error;
            }
        }

        /// <summary>
        /// Returns true whenever the status call does not throw, even when no export is running or
        /// the job is absent; exportJobInfo is null in those cases.
        /// </summary>
        public bool GetExportJobInfo(string jobIdentifier, out ExportJobResponse exportJobInfo)
        {
            exportJobInfo = null;
            try
            {
                var exportInfo = GetExportInfo().Result;
                if (exportInfo != null)
                {
                    if (exportInfo.ExportId != null)
                    {
                        if (exportInfo.Jobs.ContainsKey(jobIdentifier))
                        {
                            exportJobInfo = exportInfo.Jobs[jobIdentifier];
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, nameof(GetExportJobInfo));
                Debug.WriteLine("GetExportJobInfo: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// True means only that no exception occurred; dbInfo may still be null if the service
        /// returned nothing.
        /// </summary>
        public bool GetDatabaseInfo(out DatabaseInfoResponse dbInfo)
        {
            dbInfo = null;
            try
            {
                dbInfo =  GetDatabaseInfo().Result;
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, nameof(GetDatabaseInfo));
                Debug.WriteLine(nameof(GetDatabaseInfo) + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds one message from all errors recorded for the job. Returns true only when at least
        /// one error exists; a blank identifier returns false before any request is made.
        /// </summary>
        public bool GetExportErrors(string jobIdentifier, out string errorMessage)
        {
            errorMessage = "";
            if (string.IsNullOrWhiteSpace(jobIdentifier)) return false;
            try
            {
                var errors = GetExportErrors().Result;
                if (errors == null) { }
                else
                {
                    if (errors.ContainsKey(jobIdentifier))
                    {
                        var jobErors = errors[jobIdentifier];
                        if (jobErors.Count > 0)
                        {
                            errorMessage = "Export errors: " + Environment.NewLine;
                            // Each entry but the last is followed by a line break, so there is no
                            // trailing newline. Two errors give "Export errors: ", a newline, the
                            // first message, a newline and the second message.
                            for (var i = 0; i < jobErors.Count - 1; i++)
                            {
                                errorMessage += jobErors[i].ErrorMessage + Environment.NewLine;
                            }
                            errorMessage += jobErors[jobErors.Count-1].ErrorMessage;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                logger.Error(e, nameof(GetExportErrors));
                Debug.WriteLine("GetExportErrors: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends a cancel request and waits for it at most one second. Neither the outcome nor the
        /// status is reported to the caller; only exceptions are logged.
        /// </summary>
        public void CancelExporting(string jobIdentifier)
        {
            try
            {
                // If the request takes longer than a second, Wait returns false and the method
                // returns while the request is still pending.
                CancelExportByIdentifier(jobIdentifier).Wait(1000);
            }
            catch (Exception e)
            {
                logger.Error(e, "CancelExportToCloud");
                Debug.WriteLine("CancelExportToCloud error: " + e.Message);
            }
        }
    }
}
