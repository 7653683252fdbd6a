using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Timer = System.Timers.Timer;

namespace PumpControl.Models
{
    /// <summary>
    /// One measured channel: value, units, display ranges, alarm flags, and a staleness timeout
    /// that clears IsAvailable when updates stop.
    /// </summary>
    public class ChannelModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Timeout in timer ticks of 1 s each, so data is flagged stale after about 20 s without a
        /// Value set. The field is static, so changing it affects every channel.
        /// </summary>
        public static int DATA_TIMEOUT = 20;
        private int timeout = 0;
        private float _value = 0.0f;
        private string _unit = "N.A.";
        private string _unitTranslation = "N.A.";
        private int _decimalPlaces = -1;
        private bool _isAvailable = false;
        private Timer? timer;
        private bool _minAlarmActive;
        private bool _maxAlarmActive;

        public event PropertyChangedEventHandler? PropertyChanged;
        public delegate void ValueChangedEvent(object sender);
        public event ValueChangedEvent? ValueChanged;

        private List<Range> ranges = new List<Range>();

        public class Range
        {
            public Range(string unit, float min, float max)
            {
                Unit = unit;
                Minimum = min;
                Maximum = max;
            }

            public string Unit { get; set; }
            public float Minimum { get; set; }
            public float Maximum { get; set; }
        }

        /// <summary>
        /// Get or Set the Value of this Channel. 
        /// </summary>
        public float Value
        {
            get => _value;
            set
            {
                // Every set, even with an unchanged value, restarts the timeout and marks the
                // channel available. Only real changes raise events.
                timeout = DATA_TIMEOUT;                                 // Set Timout after Set of Value
                IsAvailable = true;
                // Float Equals treats NaN as equal to NaN, so repeated NaN samples raise no change
                // events.
                if (!_value.Equals(value))
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(DisplayValue));
                    OnPropertyChanged(nameof(DisplayValueRounded));
                    ValueChanged?.Invoke(this);
                }
            }
        }

        public float DisplayValue
        {
            get => Value;
        }

        public double DisplayValueRounded
        {
            get => RoundValue(DisplayValue);
        }

        /// <summary>
        /// Get the Unit in canonical format. If a value is transmitted on the CAN bus, the conversionManager manager will translate the value to this canonical format.
        /// </summary>
        public string Unit
        {
            get => _unit;
            private set
            {
                // Changing the unit switches the active range, so the range bounds are
                // re-notified.
                if (!_unit.Equals(value))
                {
                    _unit = value;
                    OnPropertyChanged(nameof(Unit));
                    OnPropertyChanged(nameof(DisplayUnit));
                    OnPropertyChanged(nameof(RangeMinimum));
                    OnPropertyChanged(nameof(RangeMaximum));
                }
            }
        }

        /// <summary>
        /// Get the Unit that was transmitted on the CAN bus, not in the canonical format. Therefore the (translated) unit.
        /// </summary>
        public string UnitTranslation
        {
            get => _unitTranslation;
            private set
            {
                if (!_unitTranslation.Equals(value))
                {
                    _unitTranslation = value;
                    OnPropertyChanged(nameof(UnitTranslation));
                }
            }
        }

        /// <summary>
        /// Same as UnitTranslation, but with unavailablity checking. If the value was in the timout and not set, return "N.A."
        /// </summary>
        public string DisplayUnit
        {
            get
            {
                // Stale channels show "N.A." instead of a unit, while Value keeps the last
                // received number.
                if (!IsAvailable) return "N.A.";
                else return UnitTranslation;
            }
        }

        /// <summary>
        /// Set the round after the n.th decimal place.
        /// </summary>
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            internal set { _decimalPlaces = value; }
        }

        /// <summary>
        /// Get minimum of range for the current unit. Use it for gauges.
        /// </summary>
        public float RangeMinimum
        {
            get
            {
                // Ranges are matched on the canonical Unit, not on UnitTranslation.
                int index = ranges.FindIndex(x => x.Unit == Unit);
                if (index != -1)
                    return ranges[index].Minimum;
                // Defaults when no range exists for the unit are 0 to 100.
                return 0.0f;
            }
        }

        /// <summary>
        /// Get maximum of range for the current unit. Use it for gauges.
        /// </summary>
        public float RangeMaximum
        {
            get
            {
                int index = ranges.FindIndex(x => x.Unit == Unit);
                if (index != -1)
                    return ranges[index].Maximum;
                return 100.0f;
            }
        }

        public bool MinAlarmActive
        {
            get => _minAlarmActive;
            set
            {
                if (value == _minAlarmActive)
                    return;
                _minAlarmActive = value;
                OnPropertyChanged(nameof(MinAlarmActive));
            }
        }
        public bool MaxAlarmActive
        {
            get => _maxAlarmActive;
            set
            {
                if (value == _maxAlarmActive)
                    return;
                _maxAlarmActive = value;
                OnPropertyChanged(nameof(MaxAlarmActive));
            }
        }

        /// <summary>
        /// Sets the unit of the channel. Normally there should be a unit translation because the pump controller sends units in the canonical format. 
        /// Once in a while the pump controller sends untranslated (SAE) units over the bus (enabled by default for configs) and the ConversionManager cannot translate the unit.
        /// In this case this function is used to set both, the translated unit, and also the untranslated unit.
        /// </summary>
        /// <param name="unitOrigin">the untranslatable unit</param>
        /// <param name="unitTranslation">the translated unit</param>
        public void SetUnit(string unitOrigin, string unitTranslation)
        {
            Unit = unitOrigin;
            UnitTranslation = unitTranslation;
            // Setting a unit counts as fresh data, but it does not reset the timeout counter.
            IsAvailable = true;
        }

        /// <summary>
        /// Takes Unit and UnitTranslation from another channel.
        /// </summary>
        /// <see cref="SetUnit(string, string)"/>
        /// <param name="channel">the channel whose units are copied</param>
        public void SetUnit(ChannelModel channel)
        {
            SetUnit(channel.Unit, channel.UnitTranslation);
        }

        /// <summary>
        /// Additionally starts timeout for this value.
        /// </summary>
        /// <param name="unitOrigin">the untranslatable unit</param>
        /// <param name="unitTranslation">the translated unit</param>
        public void SetUnitAndTimeout(string unitOrigin, string unitTranslation = "-notset-")
        {
            // "-notset-" is a sentinel meaning no translation was given, so the origin unit is
            // used for both.
            if (unitTranslation == "-notset-")
                SetUnit(unitOrigin, unitOrigin);
            else
                SetUnit(unitOrigin, unitTranslation);

            EnableTimeout();
        }

        /// <summary>
        /// Set min & max value for a given unit. If a range for the unit already exists, it is replaced.
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetRange(string unit, float min, float max)
        {
            // One range per unit: a repeated unit replaces the earlier entry.
            int index = ranges.FindIndex(x => x.Unit == unit);
            if(index != -1)
            {
                ranges[index] = new Range(unit, min, max);
            }
            else
            {
                ranges.Add(new Range(unit, min, max));
            }
            OnPropertyChanged(nameof(RangeMinimum));
            OnPropertyChanged(nameof(RangeMaximum));

        }

        private double RoundValue(float value)
        {
            // DecimalPlaces of -1 (the default) means no rounding. Math.Round throws if it exceeds
            // 15.
            if (DecimalPlaces > -1)
            {
                return Math.Round(value, DecimalPlaces);
            }
            else
                return Value;
        }

        public void EnableTimeout()
        {
            // Each call replaces the previous timer with a new one.
            timer?.Dispose();
            timer = new Timer(1000);
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
        }

        private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // The counter stops at -1, so IsAvailable is cleared once per expiry and not again
            // until Value restarts it.
            if (timeout >= 0)
                timeout--;

            if(timeout == 0)
            {
                IsAvailable = false;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsAvailable
        {
            get => _isAvailable;
            private set
            {
                if (!_isAvailable.Equals(value))
                {
                    _isAvailable = value;
                    OnPropertyChanged(nameof(IsAvailable));
                    OnPropertyChanged(nameof(DisplayUnit));
                }
            }
        }
    }
}
