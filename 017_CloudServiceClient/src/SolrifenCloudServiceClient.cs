/*
 * Typed client for the cloud service's export, job and system endpoints, built on the inherited
 * Get and Post methods. The read-only calls return the deserialized JSON body directly.
 * StartExport and CancelExport instead return a Response that holds the HTTP success flag and,
 * depending on it, either an ExportResponse or an ErrorResponse. StartExport serializes its job
 * list as a UTF-8 JSON body. Both cancel calls post no body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CloudServiceClient.Messages.Requests;
using CloudServiceClient.Messages.Responses;
using Newtonsoft.Json;

namespace CloudServiceClient
{

    public class SolrifenCloudServiceClient : ApiClient
    {
        /// <summary>
        /// These are relative paths handed to Get and Post. The {0} templates receive a job
        /// identifier through string.Format.
        /// </summary>
        private const string StartExportUrl = "api/export/start";
        private const string CancelExportUrl = "api/export/cancel";
        private const string CancelExportByIdentifierUrl = "api/export/cancel/by-job-identifier/{0}";
        private const string GetExportUrl = "api/export/status";
        private const string GetExportErrorsUrl = "api/export/errors";
        private const string GetDatabaseInfoUrl = "api/system/database";
        private const string GetJobsWithStatusesUrl = "api/jobs/with-statuses";
        private const string GetJobByIdentifierWithStatusesUrl = "api/jobs/{0}/with-statuses";

        public SolrifenCloudServiceClient(string baseAddress)
            : base(baseAddress)
        {
        }

        public async Task<Response> StartExport(IEnumerable<string> jobIdentifiers)
        {
            var exportRequest = new ExportRequest { JobIdentifiers = jobIdentifiers };
            var requestContent = new StringContent(JsonConvert.SerializeObject(exportRequest), Encoding.UTF8, "application/json");

            var startExportResponse = await Post(StartExportUrl, requestContent);
            var response = new Response {IsSuccessful = startExportResponse.IsSuccessStatusCode};
            // The body is read whether or not the call succeeded, because on failure the server's
            // error payload is deserialized instead of the export payload; the other property is
            // always left null.
            var startExportResponseContent = await startExportResponse.Content.ReadAsStringAsync();
            response.ExportResponse = startExportResponse.IsSuccessStatusCode ? JsonConvert.DeserializeObject<ExportResponse>(startExportResponseContent) : null;
            response.ErrorResponse = !startExportResponse.IsSuccessStatusCode ? JsonConvert.DeserializeObject<ErrorResponse>(startExportResponseContent) : null;

            return response;
        }

        public async Task<Response> CancelExport()
        {
            // On failure the server body is not read. A fixed "no active exports" error is
            // returned instead, so every failed status gets that same message.
            var cancelExportResponse = await Post(CancelExportUrl, null);
            var response = new Response {IsSuccessful = cancelExportResponse.IsSuccessStatusCode};
            if (cancelExportResponse.IsSuccessStatusCode)
            {
                var cancelExportResponseContent = await cancelExportResponse.Content.ReadAsStringAsync();
                response.ExportResponse = cancelExportResponse.IsSuccessStatusCode ? JsonConvert.DeserializeObject<ExportResponse>(cancelExportResponseContent) : null;
            }
            else
            {
                response.ErrorResponse = new ErrorResponse
                {
                    Type = "Error",
                    Header = "Export can not be canceled",
                    Messages = new List<string> {"There is no active exports"}
                };
            }

            return response;
        }

        public async Task<ExportResponse> GetExportInfo()
        {
            return await Get<ExportResponse>(GetExportUrl);
        }

        /// <summary>
        /// Errors are keyed by job identifier, and each job has a list of error entries; the
        /// extended client looks one job up in this map.
        /// </summary>
        public async Task<Dictionary<string, List<ErrorResponse>>> GetExportErrors()
        {
            return await Get<Dictionary<string, List<ErrorResponse>>>(GetExportErrorsUrl);
        }

        public async Task<DatabaseInfoResponse> GetDatabaseInfo()
        {
            return await Get<DatabaseInfoResponse>(GetDatabaseInfoUrl);
        }

        public async Task<IEnumerable<JobResponse>> GetJobsWithStatuses()
        {
            return await Get<IEnumerable<JobResponse>>(GetJobsWithStatusesUrl);
        }

        public async Task<JobResponse> GetJobByIdentifierWithStatuses(string identifier)
        {
            return await Get<JobResponse>(string.Format(GetJobByIdentifierWithStatusesUrl, identifier));
        }

        public async Task<Response> CancelExportByIdentifier(string jobIdentifier)
        {
            // Only the status code is kept; the response body is ignored and no payload is set.
            var cancelExportResponse = await Post(string.Format(CancelExportByIdentifierUrl, jobIdentifier), null);
            return new Response { IsSuccessful = cancelExportResponse.IsSuccessStatusCode };
        }

    }
}
