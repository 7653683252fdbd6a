/*
 * Lets the user pick a serial COM port and test a connection to the heart-rate device, saving the
 * port only when every step succeeds. On navigation the detected ports are listed, the saved port
 * is preselected if present, and -2 is appended as an extra choice. ConnectAsync connects the
 * bootstrap on a worker thread, then connects the device, pings it and reads one packet, stopping
 * at the first error. Its finally block always disconnects and clears IsBusy, then either saves
 * the port and ends the interaction with true or re-enables the commands. Both commands stay
 * disabled while IsBusy is set or a bootstrap is connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common.Utility;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.Utilities;
using EvtaTix.Ascent.Device.VWFA.Zephyr;
using GalaSoft.MvvmLight.Command;
using EvtaTix.Utility;

namespace EvtaTix.ViewModels
{
    public class ConnectionViewModel : InteractionViewModelBase
    {
        #region Private Fields

        private ZephyrHeartRateBootstrap _bootstrap;

        private VWFAZephyrEvtaTix _vwfa;

        private bool _noPortsDetected;

        private VWFAErrorId _error;

        private List<int> _comPorts;

        private int _comPort;

        private bool _isBusy;

        private RelayCommand _cancelCommand;

        private RelayCommand _connectCommand;

        #endregion Private Fields

        #region Properties

        public VWFAErrorId Error
        {
            get => _error;

            private set
            {
                _error = value;
                RaisePropertyChanged(nameof(Error));
                // ErrorString is derived from Error, so bindings to it need their own change
                // notice.
                RaisePropertyChanged(nameof(ErrorString));
            }
        }

        /// <summary>
        /// Null when there is no error; otherwise the resource text that EnumHelper finds for the
        /// error value.
        /// </summary>
        public string ErrorString => Error != VWFAErrorId.NoError ? EnumHelper.GetResourceValue(Error) : null;

        public List<int> ComPorts
        {
            get => _comPorts;

            private set
            {
                _comPorts = value;
                RaisePropertyChanged(nameof(ComPorts));
            }
        }

        public int ComPort
        {
            get => _comPort;

            set
            {
                _comPort = value;
                RaisePropertyChanged(nameof(ComPort));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;

            private set
            {
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        #endregion Properties

        #region Overridden Methods

        protected override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            UpdateAvailablePorts();
        }

        /// <summary>
        /// Navigation away is refused while a connection attempt is running.
        /// </summary>
        protected override void ConfirmNavigationCallback(Action<bool> callback)
        {
            callback.Invoke(!IsBusy);
        }

        #endregion Overridden Methods

        #region Methods

        private void UpdateAvailablePorts()
        {
            _noPortsDetected = false;
            List<int> comPorts = ComUtility.GetExternalDeviceComPorts();
            ComPorts = comPorts;

            int desiredComPort = LocalAppSettings.Current.ComPort;

            if (comPorts.Any())
            {
                // Falls back to the first detected port when the saved one is gone, e.g. saved 5
                // with detected [3, 4] selects 3.
                ComPort = comPorts.Contains(desiredComPort) ? desiredComPort : comPorts.First();
            }
            else
            {
                _noPortsDetected = true;
                System.Windows.MessageBox.Show("No COM ports were detected. Please ensure the EvtaTix or another external device is attached to the system and try again.");
                EndInteraction();
            }

            // Appended after ComPorts is assigned, so it changes the same list instance; this also
            // runs when no ports were found.
            ComPorts.Add(-2);
        }

        private async void ConnectAsync()
        {
            IsBusy = true;
            // CanExecute for both commands reads IsBusy, so they must be re-queried after it
            // changes.
            ConnectCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
            VWFAErrorId error = VWFAErrorId.NoError;
            try
            {
                // With -2 nothing is connected and error stays NoError, so the finally block saves
                // -2 as the port and ends the interaction with true.
                if (ComPort == -2) return;
                _bootstrap = new ZephyrHeartRateBootstrap
                {
                    ComPort = ComPort,
                    LoggingFolderPath = AppSettingsUtility.ApplicationDirectory
                };

                // No cancellation source exists, so none of the steps below can be cancelled.
                CancellationToken token = CancellationToken.None;

                // Only the bootstrap connect runs on the thread pool; the later steps run after
                // the await resumes.
                error = await Task.Run(() => _bootstrap.Connect(true, token), token);
                if (error != VWFAErrorId.NoError) return;

                _vwfa = new VWFAZephyrEvtaTix(_bootstrap);

                error = _vwfa.Connect(token);
                if (error != VWFAErrorId.NoError) return;

                error = _vwfa.Ping(token);
                if (error != VWFAErrorId.NoError) return;

                error = _bootstrap.ReadPacket(token, out _);
                if (error != VWFAErrorId.NoError) return;
            }
            finally
            {
                // The link is only being tested here, so it is torn down whether the steps
                // succeeded or failed.
                Disconnect();
                IsBusy = false;
                Error = error;
                if (error == VWFAErrorId.NoError)
                {
                    // The port is persisted only on success, so a failed attempt keeps the
                    // previous saved port.
                    LocalAppSettings.Current.ComPort = ComPort;
                    LocalAppSettings.Current.Save();
                    EndInteraction(true);
                }
                else
                {
                    // Re-query so the buttons re-enable after a failure now that IsBusy is false
                    // and the bootstrap is gone.
                    ConnectCommand.RaiseCanExecuteChanged();
                    CancelCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void Disconnect()
        {
            // Teardown runs on the root dispatcher: the device first, then the bootstrap. Both are
            // then nulled so the commands' "_bootstrap == null" check passes.
            RootDispatcherFetcher.RootDispatcher.Invoke(() =>
            {
                _vwfa?.Disconnect(true);
                _bootstrap?.Disconnect();
                _vwfa = null;
                _bootstrap = null;
            });
        }

        #endregion Methods


        #region Commands

        /// <summary>
        /// Created on first access and cached in its field.
        /// </summary>
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(
                                                                    EndInteraction,
                                                                    () => !IsBusy && (_bootstrap == null || !_bootstrap.IsConnected),
                                                                    false));

        public RelayCommand ConnectCommand => _connectCommand ?? (_connectCommand = new RelayCommand(
                                                                      ConnectAsync,
                                                                      () => !IsBusy && (_bootstrap == null || !_bootstrap.IsConnected),
                                                                      false));

        #endregion Commands
    }
}
