/*
 * Keeps two independent logging pipelines running in the background. A combined job in DB receives
 * the owner's aggregated pressure and rate values every second. A pump-data job in DB2 receives
 * one unit per enabled device that has a UnitUID, recorded at a configurable period. Each pipeline
 * can push its job to the cloud service through its own CloudExport instance. The constructor
 * starts a background sequence: it waits for the license, initialises both databases and cloud
 * clients, waits for the first device's settings, starts the pump-data loop and optionally starts
 * the combined-job countdown. Progress and failures are reported through the Data state properties
 * and the owner's diagnostic messages.
 */
using System.Diagnostics;
using CloudServiceClient;
using dbl;
using dbl.Models;
using ChannelModel = dbl.Models.ChannelModel;
using NLog;
using PumpControl.Models;

namespace PumpControl
{
    /// <summary>
    /// Управление созданием задач в DB и загрузкой задач в облако
    /// </summary>
    public class DbLoggerAndCloud
    {
        #region Private fields

        private const string UNIT_LIST_FILEPATH = @"Units/Units.txt";
        /// <summary>
        /// Relative paths resolve against the process's current directory; both channel files are
        /// read once per instance by the field initializers below.
        /// </summary>
        private const string PUMP_CHANNELLIST_FILEPATH = @"Units/Pump.txt";
        private const string COMBINED_CHANNELLIST_FILEPATH = @"Units/Combined.txt";
        private const int VALUE_TIMEOUT = 5;

        /// <summary>
        /// The source for the countdown and the combined main job: StartCountdown and StartMainJob
        /// each replace it, and StopMainJob cancels it. The "2" source serves the pump-data loop;
        /// the cloud sources serve the matching export loops.
        /// </summary>
        private System.Threading.CancellationTokenSource? dbCancellationTokenSource;
        private System.Threading.CancellationTokenSource? dbCancellationTokenSource2;
        private System.Threading.CancellationTokenSource? cloudCancellationTokenSource;
        private System.Threading.CancellationTokenSource? cloudCancellationTokenSource2;

        /// <summary>
        /// Owner that supplies settings, license, devices, aggregated data and the diagnostic
        /// message list; every job and handler here reads from it.
        /// </summary>
        private readonly MultiPumpControl multiPumpControl = null!;
        /// <summary>
        /// Loaded once per instance; GenerateCombinedChannelList turns each line into one channel,
        /// so the line order must match the value order in UpdateCombinedData.
        /// </summary>
        private readonly List<TranslationsModel> combinedChannelListFromFile = ReadFromFile(COMBINED_CHANNELLIST_FILEPATH);
        private readonly List<TranslationsModel> pumpChannelListFromFile = ReadFromFile(PUMP_CHANNELLIST_FILEPATH);
        /// <summary>
        /// Set by the owner's FirstDeviceSettingsLoaded event and polled once per second by the
        /// constructor's startup task.
        /// </summary>
        private bool firstDeviceLoaded = false;
        /// <summary>
        /// Flag checked and set by NewJob so that the main job and the pump-data job do not create
        /// their DB jobs at the same moment.
        /// </summary>
        private bool newJobLock = false;
        #endregion

        #region Public properties

        /// <summary>
        /// Replaced in the constructor by the owner's settings object, so the default instance only
        /// matters before construction finishes.
        /// </summary>
        public DbLoggerAndCloudSettings Settings { get; set; } = new DbLoggerAndCloudSettings();
        public DbLoggerAndCloudData Data { get; set; } = new DbLoggerAndCloudData();
       
        /// <summary>
        /// DB holds the combined main job and DB2 the pump-data job; both are opened with the same
        /// connection string.
        /// </summary>
        public DB? DB { get; set; }
        public DB? DB2 { get; set; }

        /// <summary>
        /// CloudExport uploads the job in DB and CloudExport2 the job in DB2; each has its own
        /// client for the same API base address.
        /// </summary>
        public CloudExport? CloudExport { get; set; }
        public CloudExport? CloudExport2 { get; set; }


        #endregion

        #region Constructor
        /// <summary>
        /// Creates the two DB and two CloudExport objects, then starts an unawaited startup task.
        /// The constructor returns at once while licensing, DB init and the first pump-data job
        /// happen in the background. StartPumpDataJob runs only after InitDbAndCloud has set
        /// DBState2, because it refuses to start unless that state is Idle.
        /// </summary>
        public DbLoggerAndCloud(MultiPumpControl multiPumpControl)
        {
            this.multiPumpControl = multiPumpControl;
            Settings = multiPumpControl.Settings.DBLoggerAndCloudSettings;

            // Subscribed before the startup task starts, so an event raised during initialisation
            // still sets the flag the task waits for.
            multiPumpControl.FirstDeviceSettingsLoaded += MultiPumpControl_FirstDeviceSettingsLoaded;

            AppSettings appSettings = multiPumpControl.AppSettings;
            DB = new DB(multiPumpControl.AppSettings.DBConnectionString);
            DB2 = new DB(multiPumpControl.AppSettings.DBConnectionString);
            CloudExport = new CloudExport(new CloudServiceClient.SolrifenCloudServiceClientExt(multiPumpControl.AppSettings.CloudApiBaseAddress));
            CloudExport2 = new CloudExport(new CloudServiceClient.SolrifenCloudServiceClientExt(multiPumpControl.AppSettings.CloudApiBaseAddress));

            // StartNew with an async lambda returns a task of a task; it is discarded, so nothing
            // waits for or observes this sequence.
            _ = Task.Factory.StartNew(async () =>
            {
                await WaitTillReadyAndInit();
                // Polling rather than awaiting the event keeps the order fixed: DB init first,
                // then device settings, then the pump-data job.
                while (!firstDeviceLoaded)
                {
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
                StartPumpDataJob();
                if (Settings.DbAutostart)
                {
                    await StartCountdown();
                }
            });
        }

        /// <summary>
        /// Runs on whichever thread raises the owner's event; it only sets the flag polled by the
        /// startup task.
        /// </summary>
        private void MultiPumpControl_FirstDeviceSettingsLoaded(object sender)
        {
            firstDeviceLoaded = true;
            Debug.WriteLine("firstDeviceLoaded");
        }
        #endregion

        #region Init

        /// <summary>
        /// Polls the license once per second and runs InitDbAndCloud exactly once, as soon as the
        /// license reports loaded. The loop has no timeout, so an unloaded license keeps the
        /// startup task waiting.
        /// </summary>
        private async Task WaitTillReadyAndInit()
        {
            while (true)
            {
                if (multiPumpControl.License.IsLoaded)
                {
                    await InitDbAndCloud();
                    // The stop-time update is only attempted on an installed database.
                    if (DB!.Data.IsInstalled)
                    {
                        DB.UpdateStopTimes(new int[] { 5, 9 });
                    }
                    break;
                }
                await Task.Delay(TimeSpan.FromSeconds(1));
            }
        }


        /// <summary>
        /// Инициализация локальной БД и облачного экспорта
        /// </summary>
        public async Task InitDbAndCloud()
        {
            // The main database is initialised first; every later step, including DB2 and both
            // cloud clients, depends on DB.Data.IsInstalled.
            DB!.Init(true);
            if (DB.Data.IsInstalled)
            {
                // Free-space handlers are attached only when the database is installed; the error
                // handler stops both jobs when space runs out.
                DB.Data.FreeSpaceWarningStateChanged += DBFreeSpaceWarningStateChanged;
                DB.Data.FreeSpaceErrorStateChanged += DBFreeSpaceErrorStateChanged;
                Data.DBState = DbLoggerAndCloudData.DBStates.Idle;

                logger.Info("DB installed");
            }
            else
            {
                logger.Error("DB not installed");
                Data.DBState = DbLoggerAndCloudData.DBStates.NotInstalled;
            }
            // The first cloud client is initialised only with a valid cloud license and an
            // installed, idle main database. Otherwise CloudAvailable is set false and
            // CloudExportState is left as it was.
            if (multiPumpControl.License.CloudExportIsValid && DB.Data.IsInstalled && Data.DBState == DbLoggerAndCloudData.DBStates.Idle)
            {
                await CloudExport!.Init(true);
                if (CloudExport.Data.ServiceIsInstalled)
                {
                    CloudExport.Data.InternetConnectionStateChanged += InternetConnectionStateChanged;
                    CloudExport.Data.FreeSpaceWarningStateChanged += CloudFreeSpaceWarningStateChanged;
                    CloudExport.Data.FreeSpaceErrorStateChanged += CloudFreeSpaceErrorStateChanged;
                    Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Idle;
                    logger.Info("Cloud service installed");
                    Data.CloudAvailable = true;

                }
                else
                {
                    Data.CloudAvailable = false;
                    logger.Warn("Cloud service not installed or no license");
                    Data.CloudExportState = DbLoggerAndCloudData.CloudStates.ServiceNotInstalled;
                }
            }
            else 
            {
                Data.CloudAvailable = false;
            }

            // DB2 is tried only when the main database is installed, so a missing main database
            // leaves DBState2 at its prior value and StartPumpDataJob will refuse to run unless
            // that value is Idle.
            if (DB.Data.IsInstalled)
            {
                DB2!.Init(false);
                if (DB2.Data.IsInstalled)
                {
                    Data.DBState2 = DbLoggerAndCloudData.DBStates.Idle;
                }
                else
                {
                    Data.DBState2 = DbLoggerAndCloudData.DBStates.NotInstalled;
                }

                // CloudExport2 is initialised only when the first cloud service reported
                // installed, with the same license and DB2 conditions as the first client.
                if (CloudExport!.Data.ServiceIsInstalled)
                {
                    if (multiPumpControl.License.CloudExportIsValid && DB2.Data.IsInstalled && Data.DBState2 == DbLoggerAndCloudData.DBStates.Idle)
                    {
                        await CloudExport2!.Init(false);
                        if (CloudExport2.Data.ServiceIsInstalled)
                        {
                            logger.Info("Cloud service installed (2)");
                            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Idle;
                        }
                        else
                        {
                            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.ServiceNotInstalled;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a diagnostic message's timestamp and text in an EventModel.
        /// </summary>
        private EventModel GetEvent(DiagMessageModel message)
        {
            return new EventModel(message.Timestamp, message.Text);
        }

        /// <summary>
        /// Raised by the first cloud client. On reconnect it clears the InternetConnectionError
        /// diagnostic that the export loops set; on loss it only logs, and the export loops raise
        /// the diagnostic on their next poll.
        /// </summary>
        private void InternetConnectionStateChanged()
        {
            if (CloudExport!.Data.InternetConnection)
            {
                logger.Info("Connected to internet");
                Debug.WriteLine("Connected to internet");
                multiPumpControl.MPCDiagnosticMessages.Update("InternetConnectionError", DiagMessageModel.MessageSources.CloudExport,
                    DiagMessageModel.MessageType.Error, false, "");
            }
            else
            {
                logger.Error("Internet connection lost");
                Debug.WriteLine("Internet connection lost");
            }
        }

        /// <summary>
        /// The warning diagnostic is forced off while the free-space error is active, so at most
        /// one of warning and error is shown for the main database.
        /// </summary>
        private void DBFreeSpaceWarningStateChanged()
        {
            if (!DB!.Data.FreeSpaceError)
                multiPumpControl.MPCDiagnosticMessages.Update("DBSpaceWarning", DiagMessageModel.MessageSources.DBDataLogger,
                    DiagMessageModel.MessageType.Warning, DB.Data.FreeSpaceWarning, "");
            else
                multiPumpControl.MPCDiagnosticMessages.Update("DBSpaceWarning", DiagMessageModel.MessageSources.DBDataLogger,
                    DiagMessageModel.MessageType.Warning, false, "");
        }

        /// <summary>
        /// Mirrors the DB free-space error into a diagnostic and stops the main job and pump-data
        /// job when the error becomes active; clearing the error does not restart them.
        /// </summary>
        private void DBFreeSpaceErrorStateChanged()
        {
            multiPumpControl.MPCDiagnosticMessages.Update("DBSpaceError", DiagMessageModel.MessageSources.DBDataLogger,
                DiagMessageModel.MessageType.Error, DB!.Data.FreeSpaceError, "");
            if (DB!.Data.FreeSpaceError)
                Stop();
        }

        /// <summary>
        /// Same warning-versus-error rule as the DB handler, applied to the cloud service's storage
        /// flags.
        /// </summary>
        private void CloudFreeSpaceWarningStateChanged()
        {
            if (!CloudExport!.Data.FreeSpaceError)
                multiPumpControl.MPCDiagnosticMessages.Update("CloudDBSpaceWarning", DiagMessageModel.MessageSources.CloudExport,
                    DiagMessageModel.MessageType.Warning, CloudExport.Data.FreeSpaceWarning, "");
            else
                multiPumpControl.MPCDiagnosticMessages.Update("CloudDBSpaceWarning", DiagMessageModel.MessageSources.CloudExport,
                    DiagMessageModel.MessageType.Warning, false, "");
        }

        /// <summary>
        /// When the cloud service reports a free-space error, the running export is stopped and the
        /// service is asked to cancel it. This takes effect only while CloudExportState is
        /// Exporting, because StopExportingToCloud checks that state.
        /// </summary>
        private void CloudFreeSpaceErrorStateChanged()
        {
            multiPumpControl.MPCDiagnosticMessages.Update("CloudDBSpaceWarning", DiagMessageModel.MessageSources.CloudExport,
                 DiagMessageModel.MessageType.Error, CloudExport!.Data.FreeSpaceError, "");
            if (CloudExport!.Data.FreeSpaceError)
                StopExportingToCloud(true);
        }

        #endregion

        #region Main Job

        #region Jobs control
        /// <summary>
        /// Counts down once per second while the main database is Idle, then starts the main job.
        /// The counter starts at max(1, DBAutostartCountdownTime); with a time of 3 it goes 3, 2,
        /// 1, 0 and StartMainJob runs after about three ticks. Turning DbAutostart off mid-count
        /// ends the loop without starting.
        /// </summary>
        public async Task StartCountdown()
        {
            // Stored in the shared main-job field, so StartMainJob and StopMainJob cancel this
            // countdown through the same source.
            dbCancellationTokenSource = new System.Threading.CancellationTokenSource();
            
            Data.StartCountdownCounter = Math.Max(1, Settings.DBAutostartCountdownTime);
            while (Data.DBState == DbLoggerAndCloudData.DBStates.Idle && !dbCancellationTokenSource.IsCancellationRequested)
            {
                await Helper.Delay(TimeSpan.FromSeconds(1), dbCancellationTokenSource.Token);
                if (Settings.DbAutostart)
                {
                    // A countdown time of 0 is counted from 1, so the main job starts on the
                    // first tick.
                    if (Data.StartCountdownCounter > 0 || Settings.DBAutostartCountdownTime == 0)
                    {
                        Data.StartCountdownCounter--;
                        if (Data.StartCountdownCounter == 0)
                        {
                            StartMainJob();
                            break;
                        }
                    }
                }
                else 
                { 
                    break; 
                }
            }
            // The counter is cleared on every exit path, so the UI never shows a leftover value
            // after the countdown ends.
            Data.StartCountdownCounter = 0;
        }

        /// <summary>
        /// Creates and starts a job on the given database and returns true only when both steps
        /// succeed. If the other pipeline is mid-creation it waits a fixed 1.5 s, blocking the
        /// calling thread, and then proceeds whether or not the flag has cleared.
        /// </summary>
        private bool NewJob(DB db, JobModel job)
        {
            bool result = false;
            if (newJobLock)
                Task.Delay(TimeSpan.FromSeconds(1.5)).Wait(); //0.5+1=1.5 чтобы создалось, но если не создается, то...
            newJobLock = true;
            // StartJob is only attempted when NewJob reported success, so a failed creation
            // returns false without touching the job state further.
            result = db.NewJob(job);
            if (result)
                result = db.StartJob();
            newJobLock = false;
            return result;
        }

        /// <summary>
        /// Stops both pipelines. The pump-data stop is called with cancel=true, which also cancels
        /// the pump-data cloud export loop.
        /// </summary>
        public void Stop()
        {
            StopMainJob();
            StopPumpDataJob(true);
        }

        /// <summary>
        /// Starts the combined main job only from the Idle state, so calls during Error,
        /// NotInstalled or an active job are ignored. An optional jobName replaces the generated
        /// timestamped name.
        /// </summary>
        public void StartMainJob(string jobName = "")
        {
            if (Data.DBState != DbLoggerAndCloudData.DBStates.Idle)
                return;

            // Cancelling the current source ends a pending countdown before the field is replaced
            // with the main job's own source.
            dbCancellationTokenSource?.Cancel();
            Data.StartCountdownCounter = 0;

            dbCancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The async lambda is an Action, so this Task finishes at MainJob's first await rather
            // than when the job ends; the job's lifetime is controlled only through
            // dbCancellationTokenSource.
            new Task(async () =>
            {
                await MainJob(jobName);
            }, dbCancellationTokenSource.Token).Start();
        }

        /// <summary>
        /// Acts only while DB holds a job. It cancels the main loop and the first cloud export,
        /// stops the DB job, resets both states to Idle and, with autostart enabled, starts a fresh
        /// countdown in the background.
        /// </summary>
        public void StopMainJob()
        {
            if (DB!.Job != null)
            {
                dbCancellationTokenSource?.Cancel();
                cloudCancellationTokenSource?.Cancel();
                DB.StopJob();
                Data.DBState = DbLoggerAndCloudData.DBStates.Idle;
                Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Idle;
                // The new countdown sees Idle immediately because the state was reset just above,
                // so automatic restart depends on that order.
                if (Settings.DbAutostart)
                {
                    _ = Task.Factory.StartNew(async () =>
                    {
                        await StartCountdown();
                    });
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates the combined job in DB, then writes one record per second until the token is
        /// cancelled. Insert failures set the Error state and raise a diagnostic but do not end the
        /// loop; the next successful insert sets WritingToDB again and clears the diagnostic.
        /// </summary>
        private async Task MainJob(string jobName = "")
        {
            Debug.WriteLine("Main job started");
            // The token is captured once, so a later replacement of the field by StartCountdown or
            // StartMainJob does not affect this loop; only cancelling this source does.
            var token = dbCancellationTokenSource!.Token;
            JobModel job = GenerateMainJob(jobName);
            logger.Info($"DB start main job. Job name: '{jobName}'");
             
            // The state must already be WritingToDB before StartExportingToCloud is called,
            // because that method rejects any other state.
            if (NewJob(DB!, job))
            {
                Data.DBState = DbLoggerAndCloudData.DBStates.WritingToDB;
                multiPumpControl.MPCDiagnosticMessages.Update("DBStartJobError", DiagMessageModel.MessageSources.DBDataLogger,
                        DiagMessageModel.MessageType.Error, false, "");

                if (Settings.CloudAutostart)
                {
                    StartExportingToCloud();
                }

                // Values are copied into the job's channels before each insert, so every record
                // holds the owner's aggregated values from that pass.
                while (!token.IsCancellationRequested)
                {

                    UpdateCombinedData();
                    // InsertData reads the channel values set by UpdateCombinedData just above.
                    if (DB!.InsertData())
                    {
                        Data.DBState = DbLoggerAndCloudData.DBStates.WritingToDB;
                        multiPumpControl.MPCDiagnosticMessages.Update("DBWriteDataError", DiagMessageModel.MessageSources.DBDataLogger,
                                DiagMessageModel.MessageType.Error, false, "");
                    }
                    else
                    {
                        Data.DBState = DbLoggerAndCloudData.DBStates.Error;
                        multiPumpControl.MPCDiagnosticMessages.Update("DBWriteDataError", DiagMessageModel.MessageSources.DBDataLogger,
                                DiagMessageModel.MessageType.Error, true, "");
                        logger.Error("Insert data to main job error. Job: '" + jobName + "'");
                    }
                    await Helper.Delay(TimeSpan.FromSeconds(1), token);
                }
            }
            else
            {
                logger.Error("Start main job error '" + jobName + "'");
                Data.DBState = DbLoggerAndCloudData.DBStates.Error;
                multiPumpControl.MPCDiagnosticMessages.Update("DBStartJobError", DiagMessageModel.MessageSources.DBDataLogger,
                                DiagMessageModel.MessageType.Error, true, "");
            }
            Debug.WriteLine("Main job exited");
        }

        /// <summary>
        /// Builds a job with a single unit, id 1, whose channels come from the combined channel
        /// file. The default name is the literal prefix followed by the local time; a non-empty
        /// jobName overrides it.
        /// </summary>
        private JobModel GenerateMainJob(string jobName = "")
        {
            List<UnitModel> units = new List<UnitModel>();
            int id = 1;
            units.Add(new UnitModel(id++, $"MPCC", "", $"Combined data", "Combined data", "", "", GenerateCombinedChannelList()));
            JobModel job = new JobModel($"MPCC {DateTime.Now}", JobModel.JobTypes.Combined, units);
            if (!string.IsNullOrEmpty(jobName))
                job.Name = jobName;
            return job;
        }

        /// <summary>
        /// Renames the running main job and saves it with UpdateJob. The call is silently ignored
        /// when no job exists or the state is anything other than WritingToDB or Warning.
        /// </summary>
        public void ChangeJobName(string newName)
        {
            if (DB!.Job != null)
            {
                if (Data.DBState == DbLoggerAndCloudData.DBStates.WritingToDB || Data.DBState == DbLoggerAndCloudData.DBStates.Warning)
                {
                    DB.Job.Name = newName;
                    DB.UpdateJob();
                }
            }
        }

        #region Combined values
        private List<ChannelModel> GenerateCombinedChannelList()
        {
            var channels = new List<ChannelModel>();

            var data = multiPumpControl.MultiPumpData;

            string[] units = {
                data.PressureMax.Unit, data.PressureAverage.Unit, data.CombinedPumpRate.Unit, data.CombinedPumpTotal.Unit
            };

            for (int i = 0; i < combinedChannelListFromFile!.Count; i++)
            {
                channels.Add(new ChannelModel(combinedChannelListFromFile[i].ID, combinedChannelListFromFile[i].Name,
                    units[i % 4], combinedChannelListFromFile[i].GetNameUser(), "", 5, ChannelModel.Filters.NoDisplay));
            }

            return channels;
        }

        /// <summary>
        /// Copies the owner's aggregated values into unit 0 of the main job by position: channel i
        /// gets element i of the 20-value array, laid out as groups of max pressure, average
        /// pressure, rate and total for the overall set and then A, B, C and D. The combined file
        /// therefore must not have more than 20 lines, and DB.Job must already exist.
        /// </summary>
        private void UpdateCombinedData()
        {
            var k = 0;
            var values = multiPumpControl.MultiPumpData;
            var DBValues = new float[]{
                values.PressureMax.Value, values.PressureAverage.Value, values.CombinedPumpRate.Value, values.CombinedPumpTotal.Value,
                values.PressureMaxA.Value, values.PressureAverageA.Value, values.CombinedPumpRateA.Value, values.CombinedPumpTotalA.Value,
                values.PressureMaxB.Value, values.PressureAverageB.Value, values.CombinedPumpRateB.Value, values.CombinedPumpTotalB.Value,
            values.PressureMaxC.Value, values.PressureAverageC.Value, values.CombinedPumpRateC.Value, values.CombinedPumpTotalC.Value,
            values.PressureMaxD.Value, values.PressureAverageD.Value, values.CombinedPumpRateD.Value, values.CombinedPumpTotalD.Value };

            // The loop bound is the channel count from the job, not the array length, so fewer
            // lines in the file simply leave the later values unused.
            for (int i = 0; i < DB!.Job.Units[0].Channels.Count; i++)
            {
                DB.Job.Units[0].Channels[k++].Value = DBValues[i];
            }
        }

        #endregion

        #endregion

        #region Cloud Export
        /// <summary>
        /// Starts the first cloud export in the background for the current main job. It requires a
        /// cloud client reporting IsAvaillable and a main database in WritingToDB; otherwise it
        /// only logs the job, export and DB states.
        /// </summary>
        public void StartExportingToCloud()
        {
            if (CloudExport!.Data.IsAvaillable && Data.DBState == DbLoggerAndCloudData.DBStates.WritingToDB)
            {
                // A new source is stored in the shared field, so StopMainJob and
                // StopExportingToCloud cancel this export through it.
                cloudCancellationTokenSource = new System.Threading.CancellationTokenSource();
                _ = Task.Factory.StartNew(async () =>
                {
                    while (DB!.Job != null && Data.CloudExportState != DbLoggerAndCloudData.CloudStates.Idle && cloudCancellationTokenSource.Token.IsCancellationRequested)
                    {
                        await Helper.Delay(TimeSpan.FromSeconds(1), cloudCancellationTokenSource.Token);
                    }
                    // The export only starts when a job still exists and the source has not been
                    // cancelled since it was created.
                    if (DB!.Job != null && !cloudCancellationTokenSource.Token.IsCancellationRequested)
                        await ExportToCloud(DB.Job.Identifier, cloudCancellationTokenSource.Token);
                }, cloudCancellationTokenSource.Token);
            }
            else
                logger.Error($"Start Exporting To Cloud error. DB.Job = null: {DB!.Job == null}, CloudExportState: {Data.CloudExportState}, DBState: {Data.DBState}");
        }

        /// <summary>
        /// Starts an export of the given job and polls its state once per second until the service
        /// reports Completed or the token is cancelled. It mirrors each polled state into
        /// CloudExportState and the diagnostics, and publishes the service's OneJobPassword values
        /// into Data.
        /// </summary>
        private async Task ExportToCloud(string JobIdentifier, CancellationToken token)
        {
            Debug.WriteLine("Main Job, export to cloud started. Job ID: "+ JobIdentifier);
            logger.Info("Main Job, export to cloud started. Job ID: " + JobIdentifier);
            // Cleared at the start so values from an earlier job are not shown while the new
            // export is starting.
            Data.CloudOJP = "";
            Data.CloudOJPLink = "";
            // Seeding the response as Exporting makes the outer loop run at least once.
            var response = new CloudServiceClient.Messages.Responses.ShortResponse { ExportState = CloudServiceClient.Enums.ExportStates.Exporting };
            // The outer loop restarts the export whenever polling ends in anything other than
            // Completed. Examples are an error state or missing internet, which wait 10 s before
            // retrying.
            while (response.ExportState != CloudServiceClient.Enums.ExportStates.Completed && !token.IsCancellationRequested)
            {
                if (CloudExport!.Data.InternetConnection)
                {
                    // The start response decides whether polling happens at all: only an Exporting
                    // result enters the inner loop.
                    response = await CloudExport!.StartExportAsync(JobIdentifier);

                    // Recreated for each export attempt, so warnings already logged in a previous
                    // attempt are logged again after a restart.
                    List<string> previousWarnings = new();
                    while (response.ExportState == CloudServiceClient.Enums.ExportStates.Exporting && !token.IsCancellationRequested) //в процессе
                    {
                        await Helper.Delay(TimeSpan.FromSeconds(1), token);
                        // The job's start, last-record and previous-record times and the DB's
                        // current time are passed on every poll, so the service sees how far the
                        // local recording has progressed.
                        response = await CloudExport!.GetExportState(JobIdentifier, DB!.Job.StartDateTime, DB.Job.LastRecordTime, DB.Job.PreviousRecordTime, DB.DateTimeNow(), 30);
                        if (response.ExportState == CloudServiceClient.Enums.ExportStates.Exporting) //всё ещё в процессе
                        {
                            Data.CloudOJP = response.OneJobPassword;
                            Data.CloudOJPLink = response.OneJobPasswordLink;

                            if (CloudExport!.Data.InternetConnection)
                            {
                                if (response.Warnings.Count == 0)
                                {
                                    Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Exporting;
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataWarning", DiagMessageModel.MessageSources.CloudExport,
                                        DiagMessageModel.MessageType.Warning, false, "");
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataError", DiagMessageModel.MessageSources.CloudExport,
                                    DiagMessageModel.MessageType.Error, false, "");
                                }
                                else
                                {
                                    Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Warning;
                                    // A warning is logged only when it was absent from the
                                    // previous poll, so one that persists over many polls is
                                    // written once; a warning that disappears and returns is
                                    // logged again.
                                    foreach (string warning in response.Warnings)
                                    {
                                        if (!previousWarnings.Contains(warning))
                                            logger.Warn("Export to cloud warning: " + warning);
                                    }
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataWarning", DiagMessageModel.MessageSources.CloudExport,
                                        DiagMessageModel.MessageType.Warning, true, "");
                                }
                            }
                            else
                            {
                                Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Error;
                                multiPumpControl.MPCDiagnosticMessages.Update("InternetConnectionError", DiagMessageModel.MessageSources.CloudExport,
                                    DiagMessageModel.MessageType.Error, true, "");
                                multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataError", DiagMessageModel.MessageSources.CloudExport,
                                    DiagMessageModel.MessageType.Error, true, "");
                            }
                            // The list is replaced with the latest poll's warnings, which becomes
                            // the baseline for the next comparison.
                            previousWarnings = response.Warnings;
                        }
                        else if (response.ExportState == CloudServiceClient.Enums.ExportStates.Completed)
                        {
                            Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Idle;
                        }
                        else
                        {
                            // Any state other than Exporting or Completed ends the inner loop.
                            // After the one-second pause below, the outer loop calls
                            // StartExportAsync again.
                            Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Error;
                            multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataError", DiagMessageModel.MessageSources.CloudExport,
                                    DiagMessageModel.MessageType.Error, true, "");
                        }
                    }
                }
                else
                {
                    Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Error;
                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportJobDataError", DiagMessageModel.MessageSources.CloudExport,
                                    DiagMessageModel.MessageType.Error, true, "");
                    await Helper.Delay(TimeSpan.FromSeconds(10), token);
                }
                // No extra wait once the service reports Completed, because the loop exits right away.
                if (Data.CloudExportState != DbLoggerAndCloudData.CloudStates.Idle)
                    await Helper.Delay(TimeSpan.FromSeconds(1), token);
            }

            // Reached on completion and on cancellation alike, so a cancelled export also leaves
            // the state Idle.
            Data.CloudExportState = DbLoggerAndCloudData.CloudStates.Idle;
            logger.Info("Main Job, export to cloud exited. Job ID: " + JobIdentifier);
            Debug.WriteLine("Main Job, export to cloud exited. Job ID: " + JobIdentifier);

        }

        /// <summary>
        /// Acts only while CloudExportState is Exporting, so calls during Warning or Error do
        /// nothing. It cancels the local polling loop and, when cancelExport is true and a job
        /// exists, asks the service in the background to cancel that job's export.
        /// </summary>
        public void StopExportingToCloud(bool cancelExport = false)
        {
            if (Data.CloudExportState == DbLoggerAndCloudData.CloudStates.Exporting)
            {
                cloudCancellationTokenSource?.Cancel();
                if (cancelExport && DB!.Job != null)
                {
                    _ = Task.Factory.StartNew(async () =>
                    {
                        await CloudExport!.Cancel(DB.Job.Identifier);
                    });
                }
            }
        }

        #endregion

        #region PumpData job
        /// <summary>
        /// Starts the pump-data loop only when DBState2 is Idle, cancelling any previous loop
        /// source first. As with the main job, the Task ends at the loop's first await, so the loop
        /// is controlled only through dbCancellationTokenSource2.
        /// </summary>
        public void StartPumpDataJob()
        {
            if (Data.DBState2 != DbLoggerAndCloudData.DBStates.Idle)
                return;

            dbCancellationTokenSource2?.Cancel();

            dbCancellationTokenSource2 = new System.Threading.CancellationTokenSource();
            new Task(async () =>
            {
                await PumpDataJob();
            }, dbCancellationTokenSource2.Token).Start();
        }

        /// <summary>
        /// Stops the DB2 job, resets the pump-data states to Idle and clears ExportingToCloud on
        /// every device. With cancel=true it also cancels the pump-data cloud export. Clearing the
        /// flags makes CheckIfConfigChanged report a change for any enabled device that has a
        /// UnitUID.
        /// </summary>
        private void StopPumpDataJob(bool cancel = false)
        {
            if (cancel)
                cloudCancellationTokenSource2?.Cancel();
            DB2!.StopJob();
            Data.DBState2 = DbLoggerAndCloudData.DBStates.Idle;
            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Idle;
            // These flags drive both the unit-to-device mapping in UpdatePumpData and the change
            // test in CheckIfConfigChanged, so they are reset together with the job.
            for (int i = 0; i < multiPumpControl.Devices.Length; i++)
            {
                multiPumpControl.Devices[i].DeviceData.ExportingToCloud = false;
            }
        }

        /// <summary>
        /// Runs roughly once per second while LogPumpDataToDb is on. At most every 10 s it checks
        /// the device configuration and, when it changed, replaces the DB2 job. In between it
        /// refreshes channel values every pass and inserts a record every PumpDataRecordingPeriod
        /// seconds. Turning logging off stops the current job, and turning it back on creates a new
        /// one on the next configuration check.
        /// </summary>
        private async Task PumpDataJob(string jobName = "")
        {
            bool newJob = false;
            // Starting from now delays the first configuration check by just over 10 s.
            DateTime previusDateTime = DateTime.UtcNow;
            // The default DateTime marks "never saved", which forces an insert on the first pass
            // after a job exists.
            DateTime previusSaveTime = new();
            JobModel? job = null;
            while (!dbCancellationTokenSource2!.Token.IsCancellationRequested)
            {
                if (Settings.LogPumpDataToDb)
                {
                    if (DateTime.UtcNow > previusDateTime.AddSeconds(10))
                    {
                        previusDateTime = DateTime.UtcNow;
                        // A change stops the current job but keeps job non-null until the
                        // regeneration below replaces it.
                        if (CheckIfConfigChanged())//если конфигурация изменилась
                        {
                            newJob = true;
                            if (job != null)
                            {
                                StopPumpDataJob(false);
                                await Helper.Delay(TimeSpan.FromSeconds(1), dbCancellationTokenSource2.Token);
                            }
                        }
                    }

                    // A failed start leaves newJob false and the devices' ExportingToCloud flags
                    // already set by GeneratePumpDataJob. Because of that, the job is not retried
                    // until CheckIfConfigChanged reports a new difference.
                    if (newJob)
                    {
                        newJob = false;
                        // Returns null when no enabled device has a UnitUID; the loop then waits
                        // 10 s per pass until the next configuration check.
                        job = GeneratePumpDataJob(jobName);
                        if (job != null)
                        {
                            logger.Info($"DB start pump data job. Job name: '{jobName}', units: {job.Units.Count}");
                            if (NewJob(DB2!, job))
                            {
                                Data.DBState2 = DbLoggerAndCloudData.DBStates.WritingToDB;
                                multiPumpControl.MPCDiagnosticMessages.Update("DBStartJobError", DiagMessageModel.MessageSources.DBDataLogger2,
                                        DiagMessageModel.MessageType.Error, false, "");
                                // Cloud export for pump data starts only after the job is running
                                // in DB2, since StartExportingToCloud2 requires WritingToDB.
                                if (Settings.ExportPumpData)
                                    StartExportingToCloud2();
                            }
                            else
                            {
                                Data.DBState2 = DbLoggerAndCloudData.DBStates.Error;
                                multiPumpControl.MPCDiagnosticMessages.Update("DBStartJobError", DiagMessageModel.MessageSources.DBDataLogger2,
                                        DiagMessageModel.MessageType.Error, true, "");
                                logger.Info($"DB start pump data job error.");
                                job = null;
                            }
                        }
                    }

                    if (job != null)
                    {
                        UpdatePumpData();
                        // With a period of 5 and a one-second pass, the strict comparison saves at
                        // about t = 0, then roughly every 5 to 6 s. A period of 0 saves on every
                        // pass.
                        if (DateTime.UtcNow > previusSaveTime.AddSeconds(Settings.PumpDataRecordingPeriod) || previusSaveTime == new DateTime())
                        {
                            previusSaveTime = DateTime.UtcNow;
                            if (DB2!.InsertData())
                            {
                                Data.DBState2 = DbLoggerAndCloudData.DBStates.WritingToDB;
                                multiPumpControl.MPCDiagnosticMessages.Update("DBWriteDataError", DiagMessageModel.MessageSources.DBDataLogger2,
                                        DiagMessageModel.MessageType.Error, false, "");
                            }
                            else
                            {
                                Data.DBState2 = DbLoggerAndCloudData.DBStates.Error;
                                multiPumpControl.MPCDiagnosticMessages.Update("DBWriteDataError", DiagMessageModel.MessageSources.DBDataLogger2,
                                        DiagMessageModel.MessageType.Error, true, "");
                                logger.Error("Insert data to pump data job error. Job: '" + jobName + "'");
                            }
                        }
                    }
                    else
                    {
                        // The wait with no job adds to the one-second delay at the end of the
                        // pass, giving about 11 s between passes.
                        await Helper.Delay(TimeSpan.FromSeconds(10), dbCancellationTokenSource2.Token);
                    }
                }
                else
                {
                    // Logging switched off: the job is stopped once, and the cleared device flags
                    // let the configuration check start a new job when logging is switched on
                    // again.
                    if (job != null)
                    {
                        StopPumpDataJob(false);
                        await Helper.Delay(TimeSpan.FromSeconds(1), dbCancellationTokenSource2.Token);
                        job = null;
                    }
                }
                await Helper.Delay(TimeSpan.FromSeconds(1), dbCancellationTokenSource2.Token);
            }
        }

        /// <summary>
        /// Builds one unit per enabled device that has a non-blank UnitUID and sets each device's
        /// ExportingToCloud flag to whether it got a unit. Unit ids run 1, 2, … in device order,
        /// while the unit code uses the device's array position; for example a job from devices 0
        /// and 2 has ids 1 and 2 and codes ending in 1 and 3. Returns null when no device
        /// qualifies.
        /// </summary>
        private JobModel? GeneratePumpDataJob(string jobName = "")
        {
            List<UnitModel> units = new();
            int id = 1;
            for (int i = 0; i < multiPumpControl.Devices.Length; i++)
            {
                Device device = multiPumpControl.Devices[i];
                // The flags set here are what UpdatePumpData and CheckIfConfigChanged later read,
                // so they must stay in step with the units added.
                if (device.DeviceSettings.Enabled && !string.IsNullOrWhiteSpace(device.DeviceData.UnitUID))
                {
                    units.Add(new UnitModel(id++, $"MPCP{i + 1}", "", $"{device.DeviceData.UnitName}", device.DeviceData.UnitName, "", device.DeviceData.UnitUID, GeneratePumpChannelList(device)));
                    device.DeviceData.ExportingToCloud = true;
                }
                else
                    device.DeviceData.ExportingToCloud = false;
            }

            if (units.Count > 0)
            {
                JobModel job = new JobModel($"MPCP {DateTime.Now}", JobModel.JobTypes.DirectoryOil, units);
                // ConnectedUnits is set to the number of units actually added, not to the number
                // of devices.
                job.ConnectedUnits = job.Units.Count;
                if (!string.IsNullOrEmpty(jobName))
                    job.Name = jobName;
                return job;
            }
            else
                return null;
        }

        /// <summary>
        /// Makes one channel per line of the pump channel file. The unit and filter come from the
        /// same position in the 32-entry table, so the file must not have more than 32 lines and
        /// its order must match the value array in UpdatePumpData.
        /// </summary>
        private List<ChannelModel> GeneratePumpChannelList(Device device)
        {
            var channels = new List<ChannelModel>();

            var data = device.DeviceData;

            // Positions 13 and 14 use "-" as their unit because the matching values, gear feedback
            // and lockup, are read without a unit-bearing property.
            Tuple<string, ChannelModel.Filters>[] units = {
                new Tuple<string, ChannelModel.Filters>(data.EngineSpeed.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineLoad.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineOilPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineOilTemperature.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineCoolantTemperature.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineFuelPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineFuelLevel.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineFuelRate.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineBatteryVoltage.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.TransmissionOilPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.TransmissionOilTemperature.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.TransmissionOutputSpeed.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>("-", ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>("-", ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpPELubeOilPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpPELubeOilTemperature.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpSuctionPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpDischargePressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpHydraulicHorsePower.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpOverpressureSetpoint.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpRodLoadPercent.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.PumpPEGearboxPressure.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.HydraulicFANSpeed.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.HydraulicOilTemperature.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.EngineTotalHoursOfOperation.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursEngineRunning.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursEngineIdle.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursEngineITR.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursTransmissionRunning.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursTransmissionInGear.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursPumpPERunning.Unit, ChannelModel.Filters.NoDisplay),
                new Tuple<string, ChannelModel.Filters>(data.WorkhoursPumpFERunning.Unit, ChannelModel.Filters.NoDisplay)
            };

            for (int i = 0; i < pumpChannelListFromFile!.Count; i++)
            {
                channels.Add(new ChannelModel(pumpChannelListFromFile[i].ID, pumpChannelListFromFile[i].Name,
                    units[i].Item1, pumpChannelListFromFile[i].GetNameUser(), "", 5, units[i].Item2));
            }

            return channels;
        }

        /// <summary>
        /// Fills each unit of the DB2 job from its device. The unit index k advances only for
        /// flagged devices, which matches the order in which GeneratePumpDataJob added units. For
        /// example, with devices 0 and 2 flagged, device 0 fills unit 0 and device 2 fills unit 1.
        /// </summary>
        private void UpdatePumpData()
        {
            var k = 0;
            foreach (var device in multiPumpControl.Devices)
            {
                if (device.DeviceData.ExportingToCloud)
                {
                    var values = device.DeviceData;
                    // A disconnected device still keeps its unit but has every channel set to 0,
                    // so records continue without stale readings.
                    if (device.DeviceData.Connected)
                    {
                        var DBValues = new float[]{
                            values.EngineSpeed.Value, values.EngineLoad.Value, values.EngineOilPressure.Value, values.EngineOilTemperature.Value, values.EngineCoolantTemperature.Value,
                            values.EngineFuelPressure.Value, values.EngineFuelLevel.Value, values.EngineFuelRate.Value, values.EngineBatteryVoltage.Value, values.TransmissionOilPressure.Value,
                            values.TransmissionOilTemperature.Value, values.TransmissionOutputSpeed.Value, values.TransmissionCurrentGearFeedbackActual, values.TransmissionLockup,
                            values.PumpPELubeOilPressure.Value, values.PumpPELubeOilTemperature.Value, values.PumpSuctionPressure.Value, values.PumpDischargePressure.Value,
                            values.PumpHydraulicHorsePower.Value, values.PumpOverpressureSetpoint.Value, values.PumpRodLoadPercent.Value, values.PumpPEGearboxPressure.Value,
                            values.HydraulicFANSpeed.Value, values.HydraulicOilTemperature.Value,values.EngineTotalHoursOfOperation.Value,
                            values.WorkhoursEngineRunning.Value, values.WorkhoursEngineIdle.Value, values.WorkhoursEngineITR.Value, values.WorkhoursTransmissionRunning.Value,
                            values.WorkhoursTransmissionInGear.Value, values.WorkhoursPumpPERunning.Value, values.WorkhoursPumpFERunning.Value };
                        // Values are copied by position up to the job's channel count, so channel
                        // i receives element i of the 32-value array.
                        for (int i = 0; i < DB2!.Job.Units[k].Channels.Count; i++)
                        {
                            DB2.Job.Units[k].Channels[i].Value = DBValues[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < DB2!.Job.Units[k].Channels.Count; i++)
                        {
                            DB2.Job.Units[k].Channels[i].Value = 0;
                        }
                    }

                    // k moves only for flagged devices, so unflagged devices leave the unit order
                    // unchanged.
                    k++;
                }
            }
        }

        /// <summary>
        /// Returns true at the first enabled device whose ExportingToCloud flag disagrees with
        /// whether it has a UnitUID: either flagged with the UID now blank, or unflagged with a UID
        /// now present. Disabled devices are skipped, so disabling a device does not by itself
        /// report a change.
        /// </summary>
        private bool CheckIfConfigChanged()
        {
            for (int i = 0; i < multiPumpControl.Devices.Length; i++)
            {
                Device device = multiPumpControl.Devices[i];
                if (device.DeviceSettings.Enabled)
                {
                    if (device.DeviceData.ExportingToCloud)
                    {
                        if (string.IsNullOrWhiteSpace(device.DeviceData.UnitUID))
                            return true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(device.DeviceData.UnitUID))
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Cloud Export 2
        /// <summary>
        /// Cancels any previous pump-data export before checking the preconditions, then starts a
        /// new export for the DB2 job in the background. It requires CloudExport2 to report
        /// IsAvaillable and DBState2 to be WritingToDB; otherwise it only logs.
        /// </summary>
        public void StartExportingToCloud2()
        {
            cloudCancellationTokenSource2?.Cancel();
            if (CloudExport2!.Data.IsAvaillable && Data.DBState2 == DbLoggerAndCloudData.DBStates.WritingToDB)
            {
                cloudCancellationTokenSource2 = new System.Threading.CancellationTokenSource();
                _ = Task.Factory.StartNew(async () =>
                {
                    while (DB2!.Job != null && Data.CloudExportState2 != DbLoggerAndCloudData.CloudStates.Idle && cloudCancellationTokenSource2.Token.IsCancellationRequested)
                    {
                        Debug.WriteLine("Data.CloudExportState2 != DbLoggerAndCloudData.CloudStates.Idle");
                        await Helper.Delay(TimeSpan.FromSeconds(1), cloudCancellationTokenSource2.Token);
                    }
                    if (DB2!.Job != null && !cloudCancellationTokenSource2.Token.IsCancellationRequested)
                        await ExportToCloud2(DB2.Job.Identifier, cloudCancellationTokenSource2.Token);
                }, cloudCancellationTokenSource2.Token);
            }
            else
                logger.Error($"Start Exporting To Cloud 2 error. DB2.Job = null: {DB2!.Job == null}, CloudExportState2: {Data.CloudExportState2}, DBState2: {Data.DBState2}");
        }

        /// <summary>
        /// Same start-and-poll cycle as ExportToCloud, applied to the DB2 job through CloudExport2.
        /// It reports under the pump-data diagnostic keys and sources, and does not publish any
        /// password values into Data.
        /// </summary>
        private async Task ExportToCloud2(string JobIdentifier, CancellationToken token)
        {
            Debug.WriteLine("Pump data, export to cloud started. Job ID: " + JobIdentifier);
            logger.Info("Pump data, export to cloud started. Job ID: " + JobIdentifier);
            // Seeding the response as Exporting makes the outer loop run at least once.
            var response = new CloudServiceClient.Messages.Responses.ShortResponse { ExportState = CloudServiceClient.Enums.ExportStates.Exporting };
            while (response.ExportState != CloudServiceClient.Enums.ExportStates.Completed && !token.IsCancellationRequested)
            {
                if (CloudExport2!.Data.InternetConnection)
                {
                    response = await CloudExport2!.StartExportAsync(JobIdentifier);

                    List<string> previousWarnings = new();
                    while (response.ExportState == CloudServiceClient.Enums.ExportStates.Exporting && !token.IsCancellationRequested) //в процессе
                    {
                        await Helper.Delay(TimeSpan.FromSeconds(1), token);
                        response = await CloudExport2!.GetExportState(JobIdentifier, DB2!.Job.StartDateTime, DB2.Job.LastRecordTime, DB2.Job.PreviousRecordTime, DB2.DateTimeNow(), 30);
                        if (response.ExportState == CloudServiceClient.Enums.ExportStates.Exporting) //всё ещё в процессе
                        {
                            if (CloudExport!.Data.InternetConnection)
                            {
                                if (response.Warnings.Count == 0)
                                {
                                    Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Exporting;
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataWarning", DiagMessageModel.MessageSources.CloudExport2,
                                        DiagMessageModel.MessageType.Warning, false, "");
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataError", DiagMessageModel.MessageSources.CloudExport2,
                                    DiagMessageModel.MessageType.Error, false, "");
                                }
                                else
                                {
                                    Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Warning;
                                    foreach (string warning in response.Warnings)
                                    {
                                        if (!previousWarnings.Contains(warning))
                                            logger.Warn("Export to cloud warning: " + warning);
                                    }
                                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataWarning", DiagMessageModel.MessageSources.CloudExport2,
                                        DiagMessageModel.MessageType.Warning, true, "");
                                }
                            }
                            else
                            {
                                Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Error;
                                multiPumpControl.MPCDiagnosticMessages.Update("InternetConnectionError", DiagMessageModel.MessageSources.CloudExport2,
                                    DiagMessageModel.MessageType.Error, true, "");
                                multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataError", DiagMessageModel.MessageSources.CloudExport2,
                                    DiagMessageModel.MessageType.Error, true, "");
                            }
                            // Replaced on every Exporting poll so that only new warnings are
                            // logged.
                            previousWarnings = response.Warnings;
                        }
                        else if (response.ExportState == CloudServiceClient.Enums.ExportStates.Completed)
                        {
                            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Idle;
                        }
                        else
                        {
                            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Error;
                            multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataError", DiagMessageModel.MessageSources.CloudExport2,
                                    DiagMessageModel.MessageType.Error, true, "");
                        }
                    }
                }
                else
                {
                    Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Error;
                    multiPumpControl.MPCDiagnosticMessages.Update("CloudExportPumpDataError", DiagMessageModel.MessageSources.CloudExport2,
                                    DiagMessageModel.MessageType.Error, true, "");
                    await Helper.Delay(TimeSpan.FromSeconds(10), token);
                }
                // The one-second pause is skipped once the state is Idle after completion, so the
                // loop exits without extra delay.
                if (Data.CloudExportState2 != DbLoggerAndCloudData.CloudStates.Idle)
                    await Helper.Delay(TimeSpan.FromSeconds(1), token);
            }

            // Reached on completion or cancellation, leaving the pump-data cloud state Idle either
            // way.
            Data.CloudExportState2 = DbLoggerAndCloudData.CloudStates.Idle;
            logger.Info("Export to cloud 2 exited. Job ID: " + JobIdentifier);
            Debug.WriteLine("Export to cloud 2 exited. Job ID: " + JobIdentifier);

        }

        /// <summary>
        /// Acts only while CloudExportState2 is Exporting: it cancels the polling loop and, with
        /// cancelExport and an existing DB2 job, asks the service to cancel that export in the
        /// background.
        /// </summary>
        public void StopExportingToCloud2(bool cancelExport = false)
        {
            if (Data.CloudExportState2 == DbLoggerAndCloudData.CloudStates.Exporting)
            {
                cloudCancellationTokenSource2?.Cancel();
                if (cancelExport && DB2!.Job != null)
                {
                    _ = Task.Factory.StartNew(async () =>
                    {
                        await CloudExport2!.Cancel(DB2.Job.Identifier);
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads a semicolon-separated channel file and returns one entry per non-blank line, using
        /// the first four fields as ID, US, DE and RU names. A missing file or a line with fewer
        /// than four fields is logged; the lines read before the failure are still returned, so a
        /// bad line truncates the list there.
        /// </summary>
        private static List<TranslationsModel> ReadFromFile(string filepath)
        {
            List<TranslationsModel> result = new();
            try
            {
                string[] Lines = File.ReadAllLines(filepath, System.Text.Encoding.Unicode); //кодировка UTF8 топорщит кракозябра в самом начале, UTF32 - нельзя прочитать, UTF16 (unicode) - можно
                for (int i = 0; i < Lines.Length; i++)
                {
                    // Blank or whitespace-only lines are skipped and do not take a channel
                    // position.
                    if (!string.IsNullOrWhiteSpace(Lines[i]))
                    {
                        // For example a line "A;b;c;d" yields ID "A" and names "b", "c" and "d";
                        // fields after the fourth are ignored.
                        string[] args = Lines[i].Split(";".ToArray());
                        result.Add(new TranslationsModel(args[0], args[1], args[2], args[3]));
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so a broken file yields fewer or no channels
                // instead of failing construction.
                logger.Error(e, "DB Logger. Read channel list file '" + filepath + "' error.");
            }

            return result;
        }

        #region Readonly
        /// <summary>
        /// Static, so it is initialised before the instance field initializers call ReadFromFile.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region TranslationsModel
        /// <summary>
        /// One line of a channel file: the channel ID plus its display names in three languages.
        /// </summary>
        private class TranslationsModel
        {

            public string ID { get; set; }
            public string NameUS { get; set; }
            public string NameDE { get; set; }
            public string NameRU { get; set; }

            /// <summary>
            /// The channel name passed to ChannelModel is the ID itself.
            /// </summary>
            public string Name => ID;

            public TranslationsModel(string id, string nameUS, string nameDE, string nameRU)
            {
                ID = id;
                NameUS = nameUS;
                NameDE = nameDE;
                NameRU = nameRU;
            }

            /// <param name="index">-1 - без номера; иначе - добавляется в конец номер</param>
            public string GetNameUser(int index = -1)
            {
                // Builds a comma-terminated list of culture-tagged names, adding DE and RU only
                // when non-empty. For example US "Speed", DE empty and RU "X" give
                // "en-US:Speed,ru-RU:X,".
                if (index == -1)
                {
                    string result = $"en-US:{NameUS},";
                    if (!string.IsNullOrEmpty(NameDE))
                        result += $"de-DE:{NameDE},";
                    if (!string.IsNullOrEmpty(NameRU))
                        result += $"ru-RU:{NameRU},";
                    return result;
                }
                else
                {
                    // With an index each name gets a space and the number appended; index 2 turns
                    // the example above into "en-US:Speed 2,ru-RU:X 2,".
                    string result = $"en-US:{NameUS} {index},";
                    if (!string.IsNullOrEmpty(NameDE))
                        result += $"de-DE:{NameDE} {index},";
                    if (!string.IsNullOrEmpty(NameRU))
                        result += $"ru-RU:{NameRU} {index},";
                    return result;
                }
            }
        }

        #endregion

    }

}
