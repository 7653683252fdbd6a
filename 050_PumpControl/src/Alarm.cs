using NLog;
using PumpControl.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace PumpControl
{
    /// <summary>
    /// Base class for all alarms.
    /// </summary>
    public class Alarm
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private bool _minAlarmActive;
        private bool _maxAlarmActive;

        /// <summary>
        /// Underling channel where this alarm listens for value and value state changes.
        /// </summary>
        public ChannelModel? ChannelReference { get; set; }

        /// <summary>
        /// Configuration settings for this one alarm.
        /// </summary>
        public AlarmSettings AlarmSettings { get; set; }

        /// <summary>
        /// Current alarm value.
        /// </summary>
        public float CurrentValue { get; set; }


        #region minimum maximum alarm
        public delegate void AlarmStateChangedEvent(object sender);

        /// <summary>
        /// Diag fault code for this alarm. Can be 0.
        /// </summary>
        public string MinAlarmDiagCode { get; set; }

        /// <summary>
        /// Diag fault code for this alarm. Can be 0.
        /// </summary>
        public string MaxAlarmDiagCode { get; set; }

        /// <summary>
        /// Raised only on an actual change, never on a repeated write of the same state.
        /// </summary>
        public event AlarmStateChangedEvent MinAlarmStateChanged;
        public event AlarmStateChangedEvent MaxAlarmStateChanged;

        /// <summary>
        /// Minimum alarm state. It can be active/triggered only if alarm is activated when engine is running, enabled in settings and engine is running.
        /// Has custom connected channel.
        /// When activated not calls ChannelSetvalue method to write 1 to remote parameter. This must be done manually by owner.
        /// </summary>
        public bool MinAlarmActive
        {
            get
            {
                return _minAlarmActive;
            }
            set
            {
                if (_minAlarmActive == value) return;

                _minAlarmActive = value;

                // ChannelReference must be set before any change here, or this throws; a
                // LockupAlarm has none.
                ChannelReference.MinAlarmActive = value;

                MinAlarmStateChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Maximum alarm state. It can be active/triggered only if alarm is activated when engine is running, enabled in settings and engine is running.
        /// Has custom connected channel.
        /// When activated not calls ChannelSetvalue method to write 1 to remote parameter. This must be done manually by owner.
        /// </summary>       
        public bool MaxAlarmActive
        {
            get
            {
                return _maxAlarmActive;
            }
            set
            {
                if (_maxAlarmActive == value) return;

                _maxAlarmActive = value;

                ChannelReference.MaxAlarmActive = value;

                MaxAlarmStateChanged?.Invoke(this);
            }
        }
        #endregion minimum maximum alarm

        private readonly Device device;
        private bool alarmOnDelayLock = false;

        /// <summary>
        /// Constructor of alarm.
        /// </summary>
        /// <param name="device">Reference to device, not null.</param>
        /// <param name="alarmSettings">Reference to settings, not null.</param>
        /// <param name="channelReference">Reference to channel, must not be null.</param>
        public Alarm(Device device, AlarmSettings alarmSettings, ChannelModel channelReference)
        {
            this.device = device;

            AlarmSettings = alarmSettings;
            // Any settings change re-evaluates with the last value, so new setpoints act without
            // waiting for a new reading.
            if (AlarmSettings != null) AlarmSettings.PropertyChanged += AlarmSettings_PropertyChanged;

            MinAlarmDiagCode = alarmSettings.MinAlarmErrorCode;
            MaxAlarmDiagCode = alarmSettings.MaxAlarmErrorCode;

            ChannelReference = channelReference;
            if (channelReference != null)
            {
                // Evaluates once at construction so the alarm state matches the channel before the
                // first change event.
                UpdateValueAndAlarmState(channelReference.Value);
                channelReference.ValueChanged += ChannelReference_ValueChanged;
            }
        }

        private void AlarmSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateValueAndAlarmState(CurrentValue);
        }

        private void ChannelReference_ValueChanged(object sender)
        {
            if (sender is ChannelModel channel)
                UpdateValueAndAlarmState(channel.Value);
        }

        /// <summary>
        /// min and max alarms monitoring
        /// </summary>
        /// <param name="currentValue">Current alarm value.</param>
        public void UpdateValueAndAlarmState(float currentValue)
        {

            CurrentValue = currentValue;

            // Clearing here does not stop evaluation; the checks below still run and can set the
            // alarms active again.
            if (!ChannelReference.IsAvailable)
            {
                MinAlarmActive = false;
                MaxAlarmActive = false;
            }

            // Band width as a fraction of the min to max span. Example: Hysteresis 0.05, min 10,
            // max 50 gives diff 2, so a min alarm clears at 12 and a max alarm at 48.
            float diff = AlarmSettings.Hysteresis * (AlarmSettings.MaxAlarmSetpoint - AlarmSettings.MinAlarmSetpoint);

            bool alarmOnDelayLockPrev = alarmOnDelayLock;
            // True until OnDelaySpan has passed since the engine start timestamp.
            alarmOnDelayLock = device.DeviceData.EngineStartedTimeStamp.Add(AlarmSettings.OnDelaySpan) > DateTime.Now;
            // Start and stop of the delay lock are logged only for alarms that are gated by the
            // running engine.
            if ((AlarmSettings.MinAlarmEnabled && AlarmSettings.MinAlarmActiveWhenEngineRunning) || (AlarmSettings.MaxAlarmEnabled && AlarmSettings.MaxAlarmActiveWhenEngineRunning))
            {
                if (alarmOnDelayLock && alarmOnDelayLockPrev == false)
                {
                    logger.Info(device.LogPrefix + "Alarm '" + AlarmSettings.Name + "' delay lock start.");
                    Debug.WriteLine(device.LogPrefix + "Alarm '" + AlarmSettings.Name + "' delay lock start.");
                }

                if (alarmOnDelayLock == false && alarmOnDelayLockPrev)
                {
                    logger.Info(device.LogPrefix + "Alarm '" + AlarmSettings.Name + "' delay lock stop.");
                    Debug.WriteLine(device.LogPrefix + "Alarm '" + AlarmSettings.Name + "' delay lock stop.");
                }
            }
            // Assigns a local that is not read again; the previous state is taken from the field
            // on the next call.
            alarmOnDelayLockPrev = alarmOnDelayLock;

            if (AlarmSettings.MinAlarmEnabled == false)
            {
                MinAlarmActive = false;
            }
            else if (AlarmSettings.MinAlarmActiveWhenEngineRunning && (alarmOnDelayLock || device.DeviceData.EngineIsRunning == false))
            {
                MinAlarmActive = false;
            }
            else
            {
                // Below the setpoint always triggers; between setpoint and setpoint plus diff the
                // state is kept, since the property ignores an equal write.
                if (CurrentValue < AlarmSettings.MinAlarmSetpoint)
                {
                    MinAlarmActive = true;
                }
                else
                {
                    if (CurrentValue >= AlarmSettings.MinAlarmSetpoint + diff)
                    {
                        MinAlarmActive = false;
                    }
                    else
                    {
                        MinAlarmActive = _minAlarmActive;
                    }
                }
            }

            if (AlarmSettings.MaxAlarmEnabled == false)
            {
                MaxAlarmActive = false;
            }
            else if (AlarmSettings.MaxAlarmActiveWhenEngineRunning && (alarmOnDelayLock || device.DeviceData.EngineIsRunning == false))
            {
                MaxAlarmActive = false;
            }
            else
            {
                // Mirror of the min logic: above the setpoint triggers, and it clears only at or
                // below setpoint minus diff.
                if (CurrentValue > AlarmSettings.MaxAlarmSetpoint)
                {
                    MaxAlarmActive = true;
                }
                else
                {
                    if (CurrentValue <= AlarmSettings.MaxAlarmSetpoint - diff)
                    {
                        MaxAlarmActive = false;
                    }
                    else
                    {
                        MaxAlarmActive = _maxAlarmActive;
                    }
                }
            }
        }
    }
}
