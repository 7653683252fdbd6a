/*
 * Holds the configuration of one alarm: min and max setpoints with on/off flags, the error codes
 * reported for min, max and timeout alarms, and fixed hysteresis and on-delay values. Setpoint and
 * enable changes raise PropertyChanged so bound views update. The name, error codes, IsSettable
 * and engine-running flags are plain properties that raise nothing.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace PumpControl.Models
{
    public class AlarmSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Both alarms start disabled and the min setpoint starts at 0, while the max setpoint
        /// starts at 100 (see its field below).
        /// </summary>
        private bool _minAlarmEnabled;
        private float _minAlarmSetpoint;
        private bool _maxAlarmEnabled;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string MinAlarmErrorCode { get; set; }
        public string MaxAlarmErrorCode { get; set; }
        public string TimeoutAlarmErrorCode { get; set; }

        public bool IsSettable { get; set; } = true;

        public bool MinAlarmEnabled
        {
            get => _minAlarmEnabled;
            set
            {
                if (_minAlarmEnabled == value)
                    return;
                _minAlarmEnabled = value;
                OnPropertyChanged(nameof(MinAlarmEnabled));
            }
        }
        public float MinAlarmSetpoint
        {
            get => _minAlarmSetpoint;
            set
            {
                // Exact float comparison: assigning the same value again raises no event, but any
                // tiny difference does.
                if (value == _minAlarmSetpoint)
                    return;
                _minAlarmSetpoint = value;
                OnPropertyChanged(nameof(MinAlarmSetpoint));
            }
        }
        public bool MaxAlarmEnabled
        {
            get => _maxAlarmEnabled;
            set
            {
                if (_maxAlarmEnabled == value)
                    return;
                _maxAlarmEnabled = value;
                OnPropertyChanged(nameof(MaxAlarmEnabled));
            }
        }
        private float _maxAlarmSetpoint = 100.0f;
        public float MaxAlarmSetpoint { 
            get => _maxAlarmSetpoint;
            set
            {
                if (value == _maxAlarmSetpoint)
                    return;
                _maxAlarmSetpoint = value;
                OnPropertyChanged(nameof(MaxAlarmSetpoint));
            }
        }
        /// <summary>
        /// Hysteresis and on-delay are fixed; with no setter they cannot be changed from code or
        /// restored by deserialization.
        /// </summary>
        public float Hysteresis { get => 0.01f; }
        public int OnDelaySec { get => 5; }

        /// <summary>
        /// Excluded from JSON because it is derived from OnDelaySec, e.g. 5 seconds gives 00:00:05.
        /// </summary>
        [JsonIgnore]
        public TimeSpan OnDelaySpan { get => new TimeSpan(0, 0, OnDelaySec); }

        public string Name { get; set; } = string.Empty;
        public bool MinAlarmActiveWhenEngineRunning { get; set; } = false;
        public bool MaxAlarmActiveWhenEngineRunning { get; set; } = false;

        /// <summary>
        /// The timeout error code defaults to an empty string, so an alarm built without one has no
        /// timeout code.
        /// </summary>
        public AlarmSettings(string name, string minAlarmErrorCode, string maxAlarmErrorCode, string timeoutAlarmErrorCode = "", bool isSettable = true)
        {
            Name = name;
            MinAlarmErrorCode = minAlarmErrorCode;
            MaxAlarmErrorCode = maxAlarmErrorCode;
            TimeoutAlarmErrorCode = timeoutAlarmErrorCode;
            IsSettable = isSettable;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate to a local before the null check, so a handler removed between
            // the check and the call cannot cause a call on null.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
