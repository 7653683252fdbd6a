// Replacement of the local cloud export service: a REST server on 127.0.0.1 that keeps export
// jobs and their states in memory. It answers the calls of 017_CloudServiceClient: start an export
// of jobs, cancel it (all or one job), export status with per-unit progress, export errors,
// database size, and the job lists with their statuses. Nothing leaves the machine: an exporting
// job's units count as processed up to the moment of each status request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CloudExportService
{
    public class CloudExportServer : IDisposable
    {
        public class Job
        {
            public string Identifier { get; set; }
            public string Name { get; set; }
            public DateTime? StartTime { get; set; }
            public DateTime? StopTime { get; set; }
            public bool IsLive { get; set; }
            public bool IsStarted { get; set; }
            public bool IsPaused { get; set; }
            public bool IsFailed { get; set; }
            public bool IsCompleted { get; set; }
            public bool CanBeReexported { get; set; }
        }

        private class ExportJob
        {
            public bool IsCompleted { get; set; }
            public bool HasErrors { get; set; }
            public string OneJobPassword { get; set; }
            public string OneJobPasswordLink { get; set; }
            public Dictionary<string, DateTime?> Units { get; set; }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();
        private readonly Dictionary<string, ExportJob> exportJobs = new Dictionary<string, ExportJob>();
        private Guid? exportId;

        public string BaseAddress { get; }

        /// <summary>
        /// Share of the database limit in use, as reported by api/system/database.
        /// </summary>
        public double LimitUsedPct { get; set; } = 12.5;

        public CloudExportServer(int port)
        {
            BaseAddress = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "Cloud export service" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        public Job GetJob(string identifier)
        {
            lock (jobs) return jobs.TryGetValue(identifier, out var job) ? job : null;
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    int status;
                    object answer;
                    lock (jobs) answer = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/'), body, out status);
                    var bytes = Encoding.UTF8.GetBytes(answer is string text ? text : JsonConvert.SerializeObject(answer));
                    context.Response.StatusCode = status;
                    context.Response.ContentType = answer is string ? "text/plain" : "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private object Handle(string method, string path, string body, out int status)
        {
            status = 200;
            var parts = path.Split('/');
            if (method == "GET" && path == "api/home")
                return "Cloud export service";
            if (method == "POST" && path == "api/export/start")
            {
                var identifiers = JsonConvert.DeserializeAnonymousType(body, new { JobIdentifiers = new string[0] })?.JobIdentifiers ?? new string[0];
                if (identifiers.Length == 0)
                {
                    status = 400;
                    return Error("Export can not be started", "No job identifiers");
                }
                exportId ??= Guid.NewGuid();
                foreach (var identifier in identifiers)
                {
                    if (!jobs.ContainsKey(identifier))
                        jobs[identifier] = new Job { Identifier = identifier, Name = identifier, StartTime = DateTime.UtcNow, IsLive = true, IsStarted = true, CanBeReexported = true };
                    exportJobs[identifier] = new ExportJob
                    {
                        OneJobPassword = identifier.GetHashCode().ToString("X8"),
                        OneJobPasswordLink = BaseAddress + "job/" + identifier,
                        Units = new Dictionary<string, DateTime?> { ["Unit1"] = null }
                    };
                }
                return ExportInfo();
            }
            if (method == "POST" && path == "api/export/cancel")
            {
                if (exportId == null)
                {
                    status = 400;
                    return Error("Export can not be canceled", "There is no active exports");
                }
                var info = ExportInfo();
                exportJobs.Clear();
                exportId = null;
                return info;
            }
            if (method == "POST" && parts.Length == 5 && path.StartsWith("api/export/cancel/by-job-identifier/"))
            {
                if (!exportJobs.Remove(parts[4]))
                {
                    status = 404;
                    return Error("Export can not be canceled", "The job is not being exported");
                }
                if (exportJobs.Count == 0) exportId = null;
                return ExportInfo();
            }
            if (method == "GET" && path == "api/export/status")
            {
                foreach (var job in exportJobs.Values.Where(x => !x.IsCompleted))
                    foreach (var unit in job.Units.Keys.ToList())
                        job.Units[unit] = DateTime.UtcNow;
                return ExportInfo();
            }
            if (method == "GET" && path == "api/export/errors")
                return new Dictionary<string, object>();
            if (method == "GET" && path == "api/system/database")
                return new { SizeMb = LimitUsedPct * 10.24 * 100, SizeGb = LimitUsedPct * 0.1, LimitGb = 10, LimitUsedPct };
            if (method == "GET" && path == "api/jobs/with-statuses")
                return jobs.Values.ToList();
            if (method == "GET" && parts.Length == 4 && parts[0] == "api" && parts[1] == "jobs" && parts[3] == "with-statuses")
            {
                if (jobs.TryGetValue(parts[2], out var job))
                    return job;
                status = 404;
                return Error("Job not found", parts[2]);
            }
            status = 404;
            return Error("Not found", path);
        }

        private object ExportInfo()
        {
            return new
            {
                ExportId = exportId,
                Jobs = exportId == null ? null : exportJobs.ToDictionary(x => x.Key, x => new { x.Value.IsCompleted, x.Value.HasErrors, x.Value.OneJobPassword, x.Value.OneJobPasswordLink, Units = x.Value.Units.ToDictionary(u => u.Key, u => new { LastProcessed = u.Value }) })
            };
        }

        private static object Error(string header, string message)
        {
            return new { Type = "Error", Header = header, Messages = new[] { message } };
        }
    }
}
