/*
 * Drives the application from commands published as CommandReceivedEvent. The constructor
 * subscribes with delivery on the UI thread, then creates and shows the main window.
 * HandleBreezeCommand routes each message to create, start, stop, save or review an ECG, or to
 * send a status reply through NativeMethods.SendMessage with a message number and a DataStruct
 * value. The current testing and review view models live in static fields: CreateECG clears the
 * review model and StartReview clears the testing model, and SendIsRunningResponse reads both to
 * choose its reply.
 */
using System;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Ascent.Utility;
using EvtaTix.Communication;
using EvtaTix.Data;
using EvtaTix.Data.Repository;
using EvtaTix.Reporting;
using EvtaTix.ViewModels;
using EvtaTix.Views;
using GalaSoft.MvvmLight.Ioc;

namespace EvtaTix.Utility
{
    public class Controller
    {
        private static readonly ILogger _logger = LogManager.GetLogger(typeof(Controller));
        private static MainWindow _shell;
        private static MainWindowViewModel _shellVm;
        private static TestingViewModel _testingVm;
        private readonly IEcgDataRepository _repository;
        /// <summary>
        /// Most recent save task, kept so StartReview can wait for a save that is still running
        /// before it saves again.
        /// </summary>
        private Task<byte[]> _awaitableSaveOperation;
        private static ReviewViewModel _reviewVm;
        public Controller(IEcgDataRepository repository)
        {
            _repository = repository;
            EventAggregator.GetEvent<EvtaTix.Events.CommandReceivedEvent>().Subscribe(
                HandleBreezeCommand,
                Microsoft.Practices.Composite.Presentation.Events.ThreadOption.UIThread);
            _shellVm = new MainWindowViewModel();
            _shell = new MainWindow { DataContext = _shellVm };
            _shell.Show();
        }
        /// <summary>
        /// Set before the shell closes or review navigation begins; a view model checking it, as
        /// TestingViewModel.ConfirmNavigationCallback does, then skips its close confirmation.
        /// </summary>
        public bool ExitRequested { get; private set; }
        public void GetWindowPosition(Ascent.Common.Enums.IsolatedStorageKey key)
        {
            WindowPositionHelper.SetWindowPositionFromSetting(_shell, key);
        }
        public void SaveWindowPosition(Ascent.Common.Enums.IsolatedStorageKey key)
        {
            WindowPositionHelper.SaveWindowPosition(_shell, key);
        }
        public void Exit()
        {
            // Set before Close so the closing navigation is confirmed without asking the user.
            ExitRequested = true;
            _shell?.Close();
        }
        public void CreateECG(Guid patientGuid)
        {
            // Clearing the review model makes SendIsRunningResponse report testing rather than
            // review.
            _reviewVm = null;
            _testingVm = SimpleIoc.Default.GetInstanceWithoutCaching<TestingViewModel>();
            _testingVm.PatientGuid = patientGuid;
            // The callback's result tells whether navigation succeeded; only then is the title set
            // to first name, last name and patient ID.
            _shellVm.UpdateMainRegionContent(_testingVm, result =>
            {
                if (result) _shell.Title = $"{_testingVm.Record?.FirstName} {_testingVm.Record?.LastName} ({_testingVm.Record?.PatientIDNum}) - EvtaTix";
            });
        }
        public void StartECG()
        {
            _testingVm?.StartRecording();
        }
        public void StopECG()
        {
            _testingVm?.StopRecording();
        }
        public async Task<byte[]> SaveECG(int patVisitId)
        {
            // Without a testing view model there is nothing to save, so callers get null.
            if (_testingVm == null) return null;
            // Stored before awaiting so StartReview can see a save that is still in progress.
            _awaitableSaveOperation = _testingVm.SaveAsync(patVisitId);
            _logger.Debug($"Save task captured: {_awaitableSaveOperation?.Status}");
            return await _awaitableSaveOperation;
        }
        public void TestEvent(EcgSnapshotType flag)
        {
            _testingVm?.TestEvent(flag);
        }
        public async void StartReview(int patVisitId)
        {
            if (_testingVm != null)
            {
                // A recording in progress is stopped, saved and turned into a report before review
                // opens; a model that is not recording is only dropped.
                if (_testingVm.IsRecording)
                {
                    _testingVm.StopRecording();
                    // Waits for a save already started by SaveECG, then clears the reference
                    // before saving again.
                    if (_awaitableSaveOperation != null) await _awaitableSaveOperation;
                    _awaitableSaveOperation = null;
                    _logger.Debug($"Saving ECG data to visit {patVisitId} prior to entering review mode.");
                    var blob = await SaveECG(patVisitId);
                    // When the save yields no bytes, the report is built from the ECG stored in
                    // the repository for the visit instead.
                    if (blob != null && blob.Length != 0)
                    {
                        _logger.Debug($"Creating report from {blob.Length} bytes.");
                        await ReportUtility.MakeReportAsync(EcgBlobObject.FromBlob(blob));
                    }
                    else
                    {
                        var blobObject = EcgBlobObject.FromBlob(_repository.GetEcg(patVisitId, includeEcg: true).EcgData);
                        _logger.Debug($"Creating report from data in repository for visit {patVisitId}.");
                        await ReportUtility.MakeReportAsync(blobObject);
                    }
                    SendPdfReady();
                }
                _testingVm = null;
            }
            // Raised before navigating so the testing view's confirmation is skipped, and lowered
            // again in the navigation callback.
            ExitRequested = true;
            _reviewVm = SimpleIoc.Default.GetInstanceWithoutCaching<ReviewViewModel>();
            _reviewVm.PatientVisitID = patVisitId;
            _shellVm.UpdateMainRegionContent(_reviewVm, result =>
            {
                ExitRequested = false;
                if (result) _shell.Title = $"{_reviewVm.Record?.FirstName} {_reviewVm.Record?.LastName} ({_reviewVm.Record?.PatientIDNum}) - EvtaTix";
            });
        }
        public void SendIsRunningResponse()
        {
            var response = 0;
            // Review takes precedence: with both models set the reply is 2, with only testing 1,
            // with neither 0.
            if (_reviewVm != null) response = 2;
            else if (_testingVm != null) response = 1;
            _logger.Debug($"TX Is Running {response}");
            NativeMethods.SendMessage(709, new DataStruct { FlagOrValue = response }, "BreezeClass");
        }
        public void SendEcgValidFlag()
        {
            _logger.Debug("TX Ecg Valid 1");
            NativeMethods.SendMessage(710, new DataStruct { FlagOrValue = 1 }, "BreezeClass");
        }
        public void SendHeartRate(int heartRate)
        {
            _logger.Debug($"TX HR {heartRate}");
            NativeMethods.SendMessage(703, new DataStruct { FlagOrValue = heartRate }, "BreezeClass");
        }
        public void SendPdfReady()
        {
            _logger.Debug("TX PDF Ready");
            NativeMethods.SendMessage(717, new DataStruct(), "BreezeClass");
        }
        private async void HandleBreezeCommand(CommonEventArgs args)
        {
            if (args.MessageType == MessageType.CreateEcg || args.MessageType == MessageType.SaveEcg || args.MessageType == MessageType.StartReview)
            {
                // Only commands that touch the database switch the SQL repository's connection,
                // and only when the message carries a location.
                if (_repository is Data.Repository.SqlEcgDataRepository r && args.DatabaseLocation != null) r.SetConnectionType((DormeVan.DatabaseConnection.Enums.DatabaseLocation)args.DatabaseLocation.Value);
            }
            switch (args.MessageType)
            {
                case MessageType.Exit:
                    Exit();
                    break;
                case MessageType.CreateEcg:
                    // A missing patient GUID becomes Guid.Empty, which TestingViewModel treats as
                    // no record to load.
                    CreateECG(args.PatientGuid ?? Guid.Empty);
                    break;
                case MessageType.StartEcg:
                    StartECG();
                    break;
                case MessageType.StopEcg:
                    StopECG();
                    break;
                case MessageType.SaveEcg:
                    // A missing visit number is passed on as -1.
                    await SaveECG(args.FlagOrValue ?? -1);
                    break;
                case MessageType.StartReview:
                    StartReview(args.FlagOrValue ?? -1);
                    break;
                case MessageType.IsRunning:
                    SendIsRunningResponse();
                    break;
                case MessageType.IsEcgValid:
                    SendEcgValidFlag();
                    break;
                case MessageType.ExerciseStart:
                    TestEvent(EcgSnapshotType.StartExercise);
                    break;
                // Recovery start is recorded as a Peak snapshot, which
                // TestingViewModel.TakeSnapshot also uses to switch later manual snapshots to
                // Recovery.
                case MessageType.RecoveryStart:
                    TestEvent(EcgSnapshotType.Peak);
                    break;
                case MessageType.TestEnd:
                    TestEvent(EcgSnapshotType.EndOfTest);
                    break;
                // Message types without a case here throw.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
