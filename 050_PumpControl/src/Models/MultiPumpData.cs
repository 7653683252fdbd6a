/*
 * Holds the live aggregate pump channels and the diagnostic message lists for a group of pumps,
 * and reports changes to bound views through PropertyChanged. Each pump block has six ChannelModel
 * channels that are created with the instance, and this class raises no notification when a
 * channel is reassigned. The three diagnostic lists (device, device DM1 and MPC) are replaced
 * whole through internal setters. Each of those setters raises PropertyChanged for itself and
 * several derived counts and views, then fires its own list event. Two public flags mark new
 * device or DM1 messages and feed one combined flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PumpControl.Models
{
    public class MultiPumpData : INotifyPropertyChanged
    {
        #region private variables
        /// <summary>
        /// The lists start empty, so the counts and ContainsDiagnosticMessages return 0 or false
        /// before any setter has run.
        /// </summary>
        private List<DiagMessageModel> _devicesDiagnostigMessages = new List<DiagMessageModel>();
        private List<DiagMessageModel> _devicesDM1Messages = new List<DiagMessageModel>();
        private List<DiagMessageModel> _MPCDiagnosticMessages = new List<DiagMessageModel>();
        /// <summary>
        /// These stay false and null until internal code sets them.
        /// </summary>
        private bool _firstDeviceSettingsLoaded = false;
        private DeviceData _firstLoadedSettingsDeviceData;
        private bool _devicesDiagnosticMessagesNewMessage;
        private bool _devicesDM1MessagesNewOrChanged;
        #endregion

        #region public variables
        #region PUMP A
        /// <summary>
        /// Assigning a different ChannelModel here raises no PropertyChanged from this class.
        /// </summary>
        public ChannelModel PressureMax { get; set; } = new ChannelModel();
        public ChannelModel PressureAverage { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpRate { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpTotal { get; set; } = new ChannelModel();
        public ChannelModel EngineLoadAverage { get; set; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePower { get; set; } = new ChannelModel();

        #endregion

        #region PUMP B
        public ChannelModel PressureMaxA { get; set; } = new ChannelModel();
        public ChannelModel PressureAverageA { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpRateA { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpTotalA { get; set; } = new ChannelModel();
        public ChannelModel EngineLoadAverageA { get; set; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePowerA { get; set; } = new ChannelModel();
        #endregion

        #region PUMP C
        public ChannelModel PressureMaxB { get; set; } = new ChannelModel();
        public ChannelModel PressureAverageB { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpRateB { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpTotalB { get; set; } = new ChannelModel();
        public ChannelModel EngineLoadAverageB { get; set; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePowerB { get; set; } = new ChannelModel();
        #endregion

        #region PUMP D
        public ChannelModel PressureMaxC { get; set; } = new ChannelModel();
        public ChannelModel PressureAverageC { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpRateC { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpTotalC { get; set; } = new ChannelModel();
        public ChannelModel EngineLoadAverageC { get; set; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePowerC { get; set; } = new ChannelModel();
        #endregion

        #region PUMP E
        public ChannelModel PressureMaxD { get; set; } = new ChannelModel();
        public ChannelModel PressureAverageD { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpRateD { get; set; } = new ChannelModel();
        public ChannelModel CombinedPumpTotalD { get; set; } = new ChannelModel();
        public ChannelModel EngineLoadAverageD { get; set; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePowerD { get; set; } = new ChannelModel();
        #endregion

        public bool FirstDeviceSettingsLoaded
        {
            get => _firstDeviceSettingsLoaded;
            internal set
            {
                // The equality guard keeps repeated assignments of the same value from raising
                // PropertyChanged again.
                if (_firstDeviceSettingsLoaded == value) return;
                _firstDeviceSettingsLoaded = value;
                OnPropertyChanged("FirstDeviceSettingsLoaded");
            }
        }
        public DeviceData FirstLoadedSettingsDeviceData
        {
            get => _firstLoadedSettingsDeviceData;
            internal set
            {
                // The comparison uses whatever == means for DeviceData; when it reports equal, no
                // notification is raised.
                if (_firstLoadedSettingsDeviceData == value) return;
                _firstLoadedSettingsDeviceData = value;
                OnPropertyChanged("FirstLoadedSettingsDeviceData");
            }
        }
        public List<DiagMessageModel> DevicesDiagnosticMessages
        {
            get => _devicesDiagnostigMessages;
            // There is no equality guard, so assigning the same list again still raises every
            // notification below. Adding to or removing from the existing list raises nothing;
            // only replacing it through this setter does.
            internal set
            {
                _devicesDiagnostigMessages = value;
                OnPropertyChanged("DevicesDiagnosticMessages");
                OnPropertyChanged("DevicesDiagnosticMessagesCount");
                OnPropertyChanged("MPCAndDevicesDiagnosticMessages");
                OnPropertyChanged("MPCAndDevicesDiagnosticMessagesCount");
                OnPropertyChanged("ContainsDiagnosticMessages");
                // This event fires after all PropertyChanged notifications and is passed the list
                // that was just stored.
                DevicesDiagMessagesUpdated?.Invoke(this.DevicesDiagnosticMessages);
            }
        }

        /// <summary>
        /// Unlike the list setters, this setter is public, so any caller can set or clear the
        /// new-message mark. Every real change also refreshes the combined flag.
        /// </summary>
        public bool DevicesDiagnosticMessagesNewMessage
        {
            get => _devicesDiagnosticMessagesNewMessage;
            set
            {
                if (_devicesDiagnosticMessagesNewMessage == value) return;
                _devicesDiagnosticMessagesNewMessage = value;
                OnPropertyChanged("DevicesDiagnosticMessagesNewMessage");
                OnPropertyChanged("DevicesDiagnosticAndDM1MessagesNewOrChanged");
            }
        }

        /// <summary>
        /// The counts read the current list on each call, so they throw if a list has been set to
        /// null.
        /// </summary>
        public int DevicesDiagnosticMessagesCount => this.DevicesDiagnosticMessages.Count;


        public List<DiagMessageModel> DevicesDM1Messages
        {
            get => _devicesDM1Messages;
            internal set
            {
                // This setter does not raise the MPCAndDevices notifications because those views
                // leave DM1 messages out.
                _devicesDM1Messages = value;
                OnPropertyChanged("DevicesDM1Messages");
                OnPropertyChanged("DevicesDM1MessagesCount");
                OnPropertyChanged("ContainsDiagnosticMessages");
                DevicesDm1MessagesUpdated?.Invoke(this.DevicesDM1Messages);
            }
        }
        public bool DevicesDM1MessagesNewOrChanged
        {
            get => _devicesDM1MessagesNewOrChanged;
            set
            {
                if (_devicesDM1MessagesNewOrChanged == value) return;
                _devicesDM1MessagesNewOrChanged = value;
                OnPropertyChanged("DevicesDM1MessagesNewOrChanged");
                OnPropertyChanged("DevicesDiagnosticAndDM1MessagesNewOrChanged");
            }
        }

        public int DevicesDM1MessagesCount => this.DevicesDM1Messages.Count;

        /// <summary>
        /// For example, if the device flag is false and the DM1 flag is true, this returns true;
        /// either setter raises its change.
        /// </summary>
        public bool DevicesDiagnosticAndDM1MessagesNewOrChanged => this.DevicesDiagnosticMessagesNewMessage || this.DevicesDM1MessagesNewOrChanged;

        public List<DiagMessageModel> MPCDiagnosticMessages
        {
            get => _MPCDiagnosticMessages;
            internal set
            {
                _MPCDiagnosticMessages = value;
                OnPropertyChanged("MPCDiagnosticMessages");
                OnPropertyChanged("MPCDiagnosticMessagesCount");
                OnPropertyChanged("MPCAndDevicesDiagnosticMessages");
                OnPropertyChanged("MPCAndDevicesDiagnosticMessagesCount");
                OnPropertyChanged("ContainsDiagnosticMessages");
                MPCDiagMessagesUpdated?.Invoke(this.MPCDiagnosticMessages);
            }
        }
        public int MPCDiagnosticMessagesCount => this.MPCDiagnosticMessages.Count;

        /// <summary>
        /// Each read builds a new list with the MPC messages first, then the device messages. For
        /// example, 2 MPC and 3 device messages give 5 items with the MPC ones at indexes 0 and 1.
        /// </summary>
        public List<DiagMessageModel> MPCAndDevicesDiagnosticMessages => MPCDiagnosticMessages.Concat(DevicesDiagnosticMessages).ToList();
        public int MPCAndDevicesDiagnosticMessagesCount => this.MPCDiagnosticMessagesCount + this.DevicesDiagnosticMessagesCount;
        /// <summary>
        /// Same order with the DM1 messages appended last; as a fresh copy, changes to it do not
        /// reach the stored lists.
        /// </summary>
        public List<DiagMessageModel> AllDiagnosticMessages => MPCDiagnosticMessages.Concat(DevicesDiagnosticMessages).Concat(DevicesDM1Messages).ToList();

        /// <summary>
        /// True as soon as any of the three lists has at least one entry.
        /// </summary>
        public bool ContainsDiagnosticMessages => this.MPCDiagnosticMessages.Count > 0 || this.DevicesDiagnosticMessages.Count > 0 || this.DevicesDM1Messages.Count > 0;

        #endregion

        #region events

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The signature shared by the three list events; handlers receive the replacement list.
        /// </summary>
        public delegate void DiagMessagesUpdatedEvent(List<DiagMessageModel> messages);
        public event DiagMessagesUpdatedEvent DevicesDiagMessagesUpdated;
        public event DiagMessagesUpdatedEvent DevicesDm1MessagesUpdated;
        public event DiagMessagesUpdatedEvent MPCDiagMessagesUpdated;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion

    }
}
