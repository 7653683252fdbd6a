using CloudServiceClient;
using CloudServiceClient.Enums;
using CloudServiceClient.Messages.Responses;
using NLog;

namespace PumpControl
{
    /// <summary>
    /// Exports recorded jobs through the local cloud export service (its REST client from
    /// CloudServiceClient) and watches the service: internet connection and the space left in the
    /// cloud database.
    /// </summary>
    public class CloudExport
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const int STATE_CHECK_PERIOD = 10000;
        private const double FREE_SPACE_WARNING_PCT = 80;
        private const double FREE_SPACE_ERROR_PCT = 95;

        private readonly SolrifenCloudServiceClientExt client;
        private System.Timers.Timer stateTimer;

        public CloudExportData Data { get; } = new CloudExportData();

        public CloudExport(SolrifenCloudServiceClientExt client)
        {
            this.client = client;
        }

        /// <summary>
        /// The service counts as installed when it answers. With watchState the internet
        /// connection and the database space are checked now and every 10 s.
        /// </summary>
        public async Task Init(bool watchState)
        {
            Data.ServiceIsInstalled = await Task.Run(() => client.GetDatabaseInfo(out var info) && info != null);
            if (Data.ServiceIsInstalled && watchState)
            {
                await Task.Run(() => CheckState());
                stateTimer = new System.Timers.Timer(STATE_CHECK_PERIOD);
                stateTimer.Elapsed += (s, e) => CheckState();
                stateTimer.Start();
            }
        }

        public async Task<ShortResponse> StartExportAsync(string jobIdentifier)
        {
            return await Task.Run(() =>
            {
                var response = new ShortResponse();
                if (client.StartExport(jobIdentifier, out var exportJob, out var errors))
                {
                    response.ExportState = ExportStates.Exporting;
                    response.OneJobPassword = exportJob?.OneJobPassword;
                    response.OneJobPasswordLink = exportJob?.OneJobPasswordLink;
                }
                else
                {
                    response.Errors = errors;
                    logger.Error($"Start export error. Job: {jobIdentifier}. {string.Join(" ", errors)}");
                }
                return response;
            });
        }

        /// <summary>
        /// State and progress of the job's export between its start and its last record. A warning
        /// is added when no record came for more than maxDelaySeconds, or when a unit's export is
        /// that far behind the previous record.
        /// </summary>
        public async Task<ShortResponse> GetExportState(string jobIdentifier, DateTime startTime, DateTime lastRecordTime, DateTime previousRecordTime, DateTime now, int maxDelaySeconds)
        {
            return await Task.Run(() =>
            {
                var response = new ShortResponse();
                var job = new JobResponse { Identifier = jobIdentifier, StartTime = startTime, StopTime = lastRecordTime };
                response.ExportState = client.GetExportState(job, out var progress);
                response.Progress = progress;
                if (client.GetExportJobInfo(jobIdentifier, out var exportJob) && exportJob != null)
                {
                    response.OneJobPassword = exportJob.OneJobPassword;
                    response.OneJobPasswordLink = exportJob.OneJobPasswordLink;
                    foreach (var unit in exportJob.Units ?? new Dictionary<string, ExportUnitResponse>())
                    {
                        if (unit.Value?.LastProcessed != null && (previousRecordTime - unit.Value.LastProcessed.Value).TotalSeconds > maxDelaySeconds)
                            response.Warnings.Add($"Export of unit '{unit.Key}' is behind by more than {maxDelaySeconds} s.");
                    }
                }
                if ((now - lastRecordTime).TotalSeconds > maxDelaySeconds)
                    response.Warnings.Add($"No record for more than {maxDelaySeconds} s.");
                if (client.GetExportErrors(jobIdentifier, out var errorMessage))
                    response.Errors.Add(errorMessage);
                return response;
            });
        }

        public async Task Cancel(string jobIdentifier)
        {
            await Task.Run(() => client.CancelExporting(jobIdentifier));
        }

        private void CheckState()
        {
            Data.InternetConnection = InternetConnection.IsAvaillable();
            if (client.GetDatabaseInfo(out var info) && info != null)
            {
                Data.FreeSpaceError = info.LimitUsedPct >= FREE_SPACE_ERROR_PCT;
                Data.FreeSpaceWarning = info.LimitUsedPct >= FREE_SPACE_WARNING_PCT;
            }
        }
    }

    /// <summary>
    /// State of the cloud export service; the state-changed events fire only on a change.
    /// </summary>
    public class CloudExportData
    {
        private bool _internetConnection;
        private bool _freeSpaceWarning;
        private bool _freeSpaceError;

        public delegate void StateChangedEvent();
        public event StateChangedEvent InternetConnectionStateChanged;
        public event StateChangedEvent FreeSpaceWarningStateChanged;
        public event StateChangedEvent FreeSpaceErrorStateChanged;

        public bool ServiceIsInstalled { get; internal set; }

        /// <summary>
        /// Export can start: the service answers and the internet is reachable.
        /// </summary>
        public bool IsAvaillable => ServiceIsInstalled && InternetConnection;

        public bool InternetConnection
        {
            get => _internetConnection;
            internal set
            {
                if (_internetConnection == value) return;
                _internetConnection = value;
                InternetConnectionStateChanged?.Invoke();
            }
        }

        public bool FreeSpaceWarning
        {
            get => _freeSpaceWarning;
            internal set
            {
                if (_freeSpaceWarning == value) return;
                _freeSpaceWarning = value;
                FreeSpaceWarningStateChanged?.Invoke();
            }
        }

        public bool FreeSpaceError
        {
            get => _freeSpaceError;
            internal set
            {
                if (_freeSpaceError == value) return;
                _freeSpaceError = value;
                FreeSpaceErrorStateChanged?.Invoke();
            }
        }
    }
}
