/*
 * Connects to the heart-rate device, streams its ECG packets to the graph and, while recording,
 * collects them with snapshots into an EcgBlobObject that SaveAsync serializes and writes to the
 * repository. Navigating to the view loads the patient record and connects, showing the connection
 * dialog first when the ComPort setting is -1; navigating away disconnects. Device events set
 * HeartRate, BatteryLevel and Error, and send heart rate back through the Controller while
 * recording. StartRecording must come before samples or snapshots are kept, since it resets the
 * blob, the sample count and the manual snapshot type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common.Database;
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Common.Utility;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Mvvm.Services;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Data;
using EvtaTix.Data.Repository;
using EvtaTix.Utility;
using GalaSoft.MvvmLight.Command;

namespace EvtaTix.ViewModels
{
    public class TestingViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards _blobObject's sample and snapshot lists so appends from HandleEcgDataEvent and
        /// TakeSnapshot are serialized against ToBlob.
        /// </summary>
        private readonly object _dataLock = new object();
        /// <summary>
        /// Serializes repository writes so two SaveAsync calls do not write at the same time.
        /// </summary>
        private readonly object _saveLock = new object();
        private readonly Controller _controller;
        private readonly IEcgDataRepository _repo;
        private EvtaTix.Ascent.Device.VWFA.Zephyr.ZephyrHeartRateBootstrap _bootstrap;
        private EvtaTix.Ascent.Device.DeviceSimulation.BaseDeviceSimulator _simulator;
        private EvtaTix.Ascent.Device.VWFA.Zephyr.VWFAZephyrEvtaTix _vwfa;
        /// <summary>
        /// Samples kept since StartRecording; a snapshot records it as its sample index.
        /// </summary>
        private int _ecgSampleCount;
        /// <summary>
        /// Snapshot type used when none is given: Rest after StartRecording, None after
        /// StopRecording, and changed by explicit test events in TakeSnapshot.
        /// </summary>
        private EcgSnapshotType _manualSnapshotType;
        private EcgBlobObject _blobObject = new EcgBlobObject();
        private PatientEcgRecord _record;
        private short _heartRate;
        private int _batteryLevel;
        private string _snapshotMessage;
        private EvtaTix.Ascent.Device.Enums.VWFAErrorId _error;
        private bool _isBusy;
        private bool _isRecording;
        private RelayCommand _connectCommand;
        private RelayCommand _optionsCommand;
        private string _status = "Observe";
        private RelayCommand _snapshotCommand;
        public TestingViewModel(IEcgDataRepository repo, Controller controller)
        {
            _repo = repo;
            _controller = controller;
        }
        public event EventHandler GraphSettingsChanged;
        public delegate void DrawNewPointsDelegate(EvtaTix.Ascent.Device.VWFA.Zephyr.EcgData data);
        public Guid PatientGuid { get; set; }
        public DrawNewPointsDelegate DrawNewPoints { get; set; }
        public PatientEcgRecord Record
        {
            get => _record;
            private set
            {
                _record = value;
                RaisePropertyChanged();
            }
        }
        public short HeartRate
        {
            get => _heartRate;
            private set
            {
                _heartRate = value;
                RaisePropertyChanged();
            }
        }
        public int BatteryLevel
        {
            get => _batteryLevel;
            private set
            {
                _batteryLevel = value;
                RaisePropertyChanged();
                // LowBattery depends on BatteryLevel, so bindings to it are refreshed here too.
                RaisePropertyChanged(nameof(LowBattery));
            }
        }
        public string SnapshotMessage
        {
            get => _snapshotMessage;
            set
            {
                _snapshotMessage = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Reported only while connected; the threshold is inclusive, so with a setting of 20 a
        /// level of 20 is low and 21 is not.
        /// </summary>
        public bool LowBattery => _bootstrap != null && _bootstrap.IsConnected && BatteryLevel <= Properties.Settings.Default.LowBatteryChargePercent;
        public EvtaTix.Ascent.Device.Enums.VWFAErrorId Error
        {
            get => _error;
            private set
            {
                _error = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ErrorString));
                // Error is also set from device error events, so the command refreshes go through
                // the root dispatcher rather than running directly on the caller.
                RootDispatcherFetcher.RootDispatcher.Invoke(() =>
                {
                    ConnectCommand.RaiseCanExecuteChanged();
                    OptionsCommand.RaiseCanExecuteChanged();
                    SnapshotCommand.RaiseCanExecuteChanged();
                });
            }
        }
        /// <summary>
        /// Null for NoError, otherwise the error's resource text.
        /// </summary>
        public string ErrorString => Error == EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError ? null : EnumHelper.GetResourceValue(Error);
        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                _isBusy = value;
                RaisePropertyChanged();
                // Busy state gates all three commands, so each re-evaluates CanExecute.
                ConnectCommand.RaiseCanExecuteChanged();
                OptionsCommand.RaiseCanExecuteChanged();
                SnapshotCommand.RaiseCanExecuteChanged();
            }
        }
        public bool IsRecording
        {
            get => _isRecording;
            private set
            {
                _isRecording = value;
                RaisePropertyChanged();
            }
        }
        public string Status
        {
            get => _status;
            private set
            {
                _status = value;
                RaisePropertyChanged();
            }
        }
        public short SampleRate => _blobObject.EcgSampleRate;
        public void Disconnect()
        {
            // Unhooking needs _vwfa, so it runs before the field is cleared.
            UnhookEvents();
            _vwfa?.StopSampling();
            _vwfa?.Disconnect(true);
            _bootstrap?.Disconnect();
            // Clearing both fields makes LowBattery false and re-enables ConnectCommand unless
            // busy.
            _vwfa = null;
            _bootstrap = null;
            RootDispatcherFetcher.RootDispatcher.Invoke(() =>
            {
                ConnectCommand.RaiseCanExecuteChanged();
                SnapshotCommand.RaiseCanExecuteChanged();
            });
        }
        public void StartRecording()
        {
            // A new blob discards samples and snapshots from any earlier recording, so a save must
            // happen before this call to keep them.
            _blobObject = new EcgBlobObject();
            IsRecording = true;
            _ecgSampleCount = 0;
            _manualSnapshotType = EcgSnapshotType.Rest;
            Status = "Recording";
            SnapshotCommand.RaiseCanExecuteChanged();
        }
        public void StopRecording()
        {
            IsRecording = false;
            Status = "Observe";
            _manualSnapshotType = EcgSnapshotType.None;
            SnapshotCommand.RaiseCanExecuteChanged();
        }
        public async Task<byte[]> SaveAsync(int patVisitId)
        {
            byte[] blob;
            // Serializes under the lock, so packets arriving during the repository write do not
            // change the saved bytes.
            lock (_dataLock)
            {
                blob = _blobObject.ToBlob();
            }
            try
            {
                // The write runs on the thread pool under _saveLock.
                await Task.Run(() => { lock (_saveLock)_repo.PutEcgDataBlob(patVisitId, blob); });
            }
            catch (Exception e) when (DatabaseConnectionHelper.IsTransientSqlException(e))
            {
                // Transient SQL errors are logged and swallowed, and the serialized bytes are
                // still returned; other exceptions reach the caller.
                LogManager.GetLogger(typeof(TestingViewModel)).Error("Transient SQL exception!", e);
            }
            return blob;
        }
        /// <summary>
        /// Same serialization as SaveAsync without writing to the repository.
        /// </summary>
        public byte[] GetBlobBytes()
        {
            byte[] blob;
            lock (_dataLock)
            {
                blob = _blobObject.ToBlob();
            }
            return blob;
        }
        public void TestEvent(EcgSnapshotType flag)
        {
            TakeSnapshot(flag);
        }
        /// <summary>
        /// MeasurementError alone still allows snapshots and keeps ConnectCommand disabled while
        /// connected; any other error does the opposite.
        /// </summary>
        private bool HasTroublesomeError => Error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError && Error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.MeasurementError;
        public override async Task OnNavigatingToAsync()
        {
            await base.OnNavigatingToAsync();
            // An empty PatientGuid leaves Record null without querying the repository.
            Record = PatientGuid == default(Guid) ? null : await Task.Run(() => _repo.GetEcg(PatientGuid));
        }
        protected override async void OnNavigatedTo()
        {
            _controller.GetWindowPosition(IsolatedStorageKey.TestWindowLocation);
            // With ComPort -1 the connection dialog is shown after a half-second delay; any other
            // value connects straight away.
            if (LocalAppSettings.Current.ComPort == -1)
            {
                await Task.Delay(TimeSpan.FromSeconds(0.5));
                ConfigureAndConnectAsync();
            }
            else
            {
                ConnectAsync();
            }
        }
        protected override void ConfirmNavigationCallback(Action<bool> callback)
        {
            // When the Controller has asked to exit or switch to review, navigation proceeds
            // without the dialog.
            if (_controller.ExitRequested)
            {
                callback(true);
                return;
            }
            var d = new DialogViewModel(
                "Closing the EvtaTix window will disconnect the device and prevent any further heart rate measurements. Any unsaved ECG data will be lost.",
                DialogType.OkCancel,
                DialogImage.Warning)
            {
                OkText = "Close anyway",
                Default = DialogResult.Cancel
            };
            // Navigation goes ahead only when the user picks OK; Cancel is the default button.
            callback(DialogService.ShowDialog(d, false).Result == DialogResult.OK);
        }
        protected override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            // The graph callback is dropped before disconnecting, and the window position is saved
            // under the same key OnNavigatedTo restores from.
            DrawNewPoints = null;
            Disconnect();
            _controller.SaveWindowPosition(IsolatedStorageKey.TestWindowLocation);
        }
        private async void TakeSnapshot(EcgSnapshotType? type = null)
        {
            // Ignored unless recording on a connected device without a troublesome error;
            // MeasurementError does not block it.
            if (!IsRecording || _bootstrap?.IsConnected != true || HasTroublesomeError) return;
            // An explicit type from a test event also sets the type used by later manual
            // snapshots: StartGX gives Rest, StartExercise Exercise, Peak Recovery, EndOfTest
            // None; other types leave it unchanged.
            if (type != null)
            {
                switch (type)
                {
                    case EcgSnapshotType.StartGX:
                        _manualSnapshotType = EcgSnapshotType.Rest;
                        break;
                    case EcgSnapshotType.StartExercise:
                        _manualSnapshotType = EcgSnapshotType.Exercise;
                        break;
                    case EcgSnapshotType.Peak:
                        _manualSnapshotType = EcgSnapshotType.Recovery;
                        break;
                    case EcgSnapshotType.EndOfTest:
                        _manualSnapshotType = EcgSnapshotType.None;
                        break;
                }
            }
            lock (_dataLock)
            {
                // The snapshot stores the explicit type when given, otherwise the current manual
                // type, with the sample count and the last heart rate.
                _blobObject.Snapshots.Add(new EcgSnapshotInfo
                {
                    SampleIndex = _ecgSampleCount,
                    SnapshotType = type ?? _manualSnapshotType,
                    HeartRate = _heartRate,
                });
                // Elapsed time is rounded up to whole seconds: 1000 samples at 250 per second
                // gives 4 s and 1001 gives 5 s, shown as 00:00:04 and 00:00:05.
                SnapshotMessage = $"Snapshot taken! ({TimeSpan.FromSeconds(Math.Ceiling((double) _ecgSampleCount / _blobObject.EcgSampleRate))})";
            }
            await Task.Delay(TimeSpan.FromSeconds(3));
            SnapshotMessage = string.Empty;
        }
        private async void ConfigureOptionsAsync()
        {
            if (IsBusy) return;
            if (!await PopupService.ShowModalAsync(new OptionsViewModel())) return;
            // GraphSettingsChanged is raised only when the options dialog is confirmed.
            GraphSettingsChanged?.Invoke(this, new EventArgs());
        }
        private async void ConfigureAndConnectAsync()
        {
            if (IsBusy) return;
            // Any current connection is torn down before the dialog, and reconnecting happens only
            // when it is confirmed.
            Disconnect();
            if (!await PopupService.ShowModalAsync(new ConnectionViewModel())) return;
            ConnectAsync();
        }
        private async void ConnectAsync()
        {
            _bootstrap = new EvtaTix.Ascent.Device.VWFA.Zephyr.ZephyrHeartRateBootstrap();
            // ComPort -2 attaches the simulator and sets the bootstrap's port to 0; any other
            // value is used as the port.
            if (LocalAppSettings.Current.ComPort == -2)
            {
                _simulator = new EvtaTix.Ascent.Device.DeviceSimulation.ZephyrHeartRateSimulator();
                _simulator.Connect(0, 0);
                _bootstrap.ComPort = 0;
                _bootstrap.DeviceSimulator = _simulator;
            }
            else
            {
                _bootstrap.ComPort = LocalAppSettings.Current.ComPort;
            }
            var error = EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError;
            // Steps run in order and each returns on its first error: bootstrap connect on the
            // thread pool, device connect, ping, start sampling, then hook events, so handlers are
            // attached only after sampling starts successfully.
            try
            {
                var token = CancellationToken.None;
                IsBusy = true;
                _bootstrap.LoggingFolderPath = AppSettingsUtility.ApplicationDirectory;
                error = await Task.Run(() => _bootstrap.Connect(true, token), token);
                if (error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError) return;
                _vwfa = new EvtaTix.Ascent.Device.VWFA.Zephyr.VWFAZephyrEvtaTix(_bootstrap);
                error = _vwfa.Connect(token);
                if (error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError) return;
                error = _vwfa.Ping(token);
                if (error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError) return;
                error = _vwfa.StartSampling(false);
                if (error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError) return;
                HookEvents();
            }
            finally
            {
                // Runs on every exit path: any error tears the connection down, and Error is
                // always reassigned, so a successful connect resets an earlier error to NoError.
                if (error != EvtaTix.Ascent.Device.Enums.VWFAErrorId.NoError) Disconnect();
                IsBusy = false;
                Error = error;
                ConnectCommand.RaiseCanExecuteChanged();
            }
        }
        private void HookEvents()
        {
            if (_vwfa == null) return;
            _vwfa.GeneralDataPacket += HandleGeneralDataEvent;
            _vwfa.EcgDataPacket += HandleEcgDataEvent;
            _vwfa.SampleLoopErrorEvent += HandleErrorEvent;
        }
        private void UnhookEvents()
        {
            // Disconnect calls this even before any connection, so a null device is skipped.
            if (_vwfa == null) return;
            _vwfa.GeneralDataPacket -= HandleGeneralDataEvent;
            _vwfa.EcgDataPacket -= HandleEcgDataEvent;
            _vwfa.SampleLoopErrorEvent -= HandleErrorEvent;
        }
        private void HandleGeneralDataEvent(object sender, EvtaTix.Ascent.Device.VWFA.Zephyr.GeneralData args)
        {
            // A heart rate of 0 or below keeps the previous value; battery level is always
            // updated.
            if (args.HeartRate > 0) HeartRate = args.HeartRate;
            BatteryLevel = args.BatteryPercent;
            // While recording, each general packet sends the current heart rate to the Controller.
            if (IsRecording) _controller.SendHeartRate(HeartRate);
        }
        private void HandleEcgDataEvent(object sender, EvtaTix.Ascent.Device.VWFA.Zephyr.EcgData args)
        {
            // The graph gets every packet; samples are stored only while recording.
            DrawNewPoints?.Invoke(args);
            if (!IsRecording) return;
            lock (_dataLock) _blobObject.EcgSamples.AddRange(args.EcgPoints);
            // Interlocked keeps the count atomic; it becomes the sample index of the next
            // snapshot.
            Interlocked.Add(ref _ecgSampleCount, args.EcgPoints.Count);
        }
        private void HandleErrorEvent(object sender, EvtaTix.Ascent.Device.VWFA.Events.DeviceErrorVWFAEventArgs args)
        {
            // A measurement error zeroes the displayed heart rate; the error is published either
            // way.
            if (args.Error == EvtaTix.Ascent.Device.Enums.VWFAErrorId.MeasurementError) HeartRate = 0;
            Error = args.Error;
        }
        /// <summary>
        /// Commands are created on first use. Connect is enabled when idle and either not connected
        /// or in a troublesome error state.
        /// </summary>
        public RelayCommand ConnectCommand => _connectCommand ?? (_connectCommand = new RelayCommand(ConfigureAndConnectAsync, () => !IsBusy && (_bootstrap == null || !_bootstrap.IsConnected || HasTroublesomeError)));
        public RelayCommand OptionsCommand => _optionsCommand ?? (_optionsCommand = new RelayCommand(ConfigureOptionsAsync, () => !IsBusy));
        /// <summary>
        /// Snapshot needs idle, connected, recording and no troublesome error.
        /// </summary>
        public RelayCommand SnapshotCommand => _snapshotCommand ?? (_snapshotCommand = new RelayCommand(() => TakeSnapshot(), () => !IsBusy && _bootstrap?.IsConnected == true && !HasTroublesomeError && IsRecording));
    }
}
