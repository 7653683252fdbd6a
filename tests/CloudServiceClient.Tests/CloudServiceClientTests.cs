using System;
using System.Net;
using System.Net.Sockets;
using CloudExportService;
using CloudServiceClient.Enums;
using CloudServiceClient.Messages.Responses;
using Xunit;

namespace CloudServiceClient.Tests
{
    public class CloudServiceClientTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ExportIsStartedPolledAndCancelled()
        {
            using (var service = new CloudExportServer(FreePort()))
            {
                var client = new SolrifenCloudServiceClientExt(service.BaseAddress);
                var job = new JobResponse { Identifier = "job-1", StartTime = DateTime.UtcNow.AddMinutes(-1), StopTime = DateTime.UtcNow.AddMinutes(1) };

                Assert.True(client.StartExport("job-1", out var started, out var errors));
                Assert.Empty(errors);
                Assert.False(string.IsNullOrEmpty(started.OneJobPassword));

                Assert.Equal(ExportStates.Exporting, client.GetExportState(job, out var progress));
                Assert.InRange(progress, 40, 60);
                Assert.True(client.GetExportJobInfo("job-1", out var info));
                Assert.NotNull(info.Units["Unit1"].LastProcessed);
                Assert.True(client.GetJobsWithStatuses(out var jobs));
                Assert.Equal("job-1", Assert.Single(jobs).Identifier);

                client.CancelExporting("job-1");
                Assert.True(client.GetExportJobInfo("job-1", out info));
                Assert.Null(info);
                Assert.Equal(ExportStates.Error, client.GetExportState(job, out _));

                var cancel = client.CancelExport().Result;
                Assert.False(cancel.IsSuccessful);
                Assert.Equal("There is no active exports", cancel.ErrorResponse.ErrorMessage);
            }
        }
    }
}
