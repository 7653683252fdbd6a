/*
 * Stores one device's configuration as fixed-size byte blocks, each wrapped in a class whose
 * properties read and write values at fixed offsets through Helper.ParseValue and Helper.SetBytes.
 * Every block's configArray is public, so outside code can copy received bytes in and send the
 * same array back after editing properties. The outer constructor passes the communication type to
 * MainConfig and TripConditions, which use it to choose per property. For SAndSSerial they store
 * values exactly as given. For any other type they pass values through Helper unit conversions.
 * Some setters raise PropertyChanged so bound views refresh.
 */
using System;
using System.ComponentModel;
using static PumpControl.Models.DeviceSettings;

namespace PumpControl.Models
{
    public class SAndSConfigs
    {
        private readonly CommTypes commType;
       
        /// <summary>
        /// Only MainConfig and TripConditions depend on the communication type, so only they are
        /// created here. The other blocks come from their property initializers, which run before
        /// this body.
        /// </summary>
        public SAndSConfigs(CommTypes commType)
        {
            this.commType = commType;
            MainConfig = new MainConfigType(commType);
            TripConditions = new TripConditionsType(commType);
        }
        /// <summary>
        /// Main block of 57 bytes: single-byte ids at offsets 0 to 2, a 16-bit setpoint at offset
        /// 7, and four floats at 41, 45, 49 and 53. The last float ends exactly at byte 56.
        /// </summary>
        public class MainConfigType
        {
            /// <summary>
            /// Decides whether OverpressureSetpoint converts units, and stays fixed for the life of
            /// the block.
            /// </summary>
            private readonly CommTypes commType;
            public MainConfigType(CommTypes commType)
            {
                this.commType = commType;
            }
            /// <summary>
            /// Every property below reads and writes this array directly, so assigning a new array
            /// changes all of them at once. A replacement needs at least 57 bytes for the float at
            /// offset 53 to fit.
            /// </summary>
            public byte[] configArray = new byte[57];
            /// <summary>
            /// Starts false, and nothing in this block changes it, so its meaning comes from
            /// whoever sets it.
            /// </summary>
            public bool IsInitialized { get; set; } = false;
            public byte EngineModelId
            {
                get => configArray[0];
                set => configArray[0] = value;
            }
            /// <summary>
            /// Computed from byte 0 on every read rather than stored. Ids 1 to 4 pick a name, and 0
            /// or anything above 4 gives "unknown"; for example, byte 0 holding 3 returns the third
            /// name.
            /// </summary>
            public string EngineModel
            {
                get
                {
                    return EngineModelId switch
                    {
                        1 => "MTU",
                        2 => "CATERPILLAR",
                        3 => "CUMMINS QSK 50",
                        4 => "CUMMINS EXCEPT QSK50",
                        _ => "unknown",
                    };
                }
            }
            public byte TransmissionModelId
            {
                get => configArray[1];
                set => configArray[1] = value;
            }
            /// <summary>
            /// Same lookup for byte 1: ids 1 to 8 map to names, and any other id, including 0,
            /// gives "unknown".
            /// </summary>
            public string TransmissionModel
            {
                get
                {
                    return TransmissionModelId switch
                    {
                        1 => "ALLISON 9800",
                        2 => "TWINDISC",
                        3 => "ALLISON 6000",
                        4 => "TWINDISC 8501",
                        5 => "ALLISON 4700",
                        6 => "ALLISON 6600",
                        7 => "ALLISON 9800 CEC3",
                        8 => "ALLISON 8900",
                        _ => "unknown",
                    };
                }
            }
            /// <summary>
            /// Depends only on TransmissionModelId and writes nothing back. Id 0 and unlisted ids
            /// fall back to 7, so an all-zero block still reports 7 gears; for example, id 3 gives
            /// 5 and id 4 gives 8.
            /// </summary>
            public int NumberOfGears
            {
                get
                {
                    return TransmissionModelId switch
                    {
                        0 => 7,
                        1 => 7,
                        2 => 8,
                        3 => 5,
                        4 => 8,
                        5 => 5,
                        6 => 5,
                        7 => 7,
                        8 => 5,
                        _ => 7,
                    };
                }
            }
            /// <summary>
            /// A raw byte at offset 2 with no range check, unlike the two ids above which have
            /// lookup tables.
            /// </summary>
            public byte NumberOfPlungers
            {
                get => configArray[2];
                set => configArray[2] = value;
            }
            /// <summary>
            /// Held as an unsigned 16-bit number starting at offset 7. For SAndSSerial the stored
            /// number is returned unchanged. Otherwise the stored number goes through
            /// Helper.PsiToBar, and the cast to ushort drops any fraction of the result.
            /// </summary>
            public ushort OverpressureSetpoint
            {
                get 
                {
                    if (commType == CommTypes.SAndSSerial) 
                        return (ushort)Helper.ParseValue(configArray, Helper.DataTypes.uint16, 7);
                    else
                        return (ushort)Helper.PsiToBar(Helper.ParseValue(configArray, Helper.DataTypes.uint16, 7));
                }
                // On non-serial links the value passes through Helper.BarToPsi and is rounded to a
                // whole number before the cast. A setpoint whose converted form is not a whole
                // number therefore reads back slightly different.
                set 
                {
                    if (commType == CommTypes.SAndSSerial)
                        Helper.SetBytes(ref configArray, value, 7);
                    else
                        Helper.SetBytes(ref configArray, (ushort)Math.Round(Helper.BarToPsi(value), 0), 7);
                }
            }
            /// <summary>
            /// These four floats fill bytes 41 to 56 back to back and never depend on commType.
            /// </summary>
            public float PumpGearRatio
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 41);
                set => Helper.SetBytes(ref configArray, value, 41);
            }
            public float PlungerStroke
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 45);
                set => Helper.SetBytes(ref configArray, value, 45);
            }
            public float PlungerSize
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 49);
                set => Helper.SetBytes(ref configArray, value, 49);
            }
            public float PumpEfficientyFactor
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 53);
                set => Helper.SetBytes(ref configArray, value, 53);
            }
        }
        /// <summary>
        /// Settable, so a caller can swap in a block built with a different communication type;
        /// nothing here checks that it matches.
        /// </summary>
        public MainConfigType MainConfig { get; set; }
        /// <summary>
        /// Each of the seven analog inputs gets its own independent 44-byte block with the same
        /// layout, so editing one never touches another's bytes.
        /// </summary>
        public AnalogInputType AITransOilPressureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AITransOilTemperatureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AIPumpOilPressureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AIPumpOilTemperatureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AIDischargePressureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AISuctionPressureConfig { get; set; } = new AnalogInputType();
        public AnalogInputType AIDensityConfig { get; set; } = new AnalogInputType();
        /// <summary>
        /// The output, frequency, digital-input and alarm blocks below are created without the
        /// communication type and never convert units.
        /// </summary>
        public AnalogOutputType AOEngineThrootleConfig { get; set; } = new AnalogOutputType();
        public FrequencyInputType FIPumpRPM { get; set; } = new FrequencyInputType();
        public DigitalInputType DITransFilterSwitch { get; set; } = new DigitalInputType();
        public AlarmsType Alarms { get; set; } = new AlarmsType();
        /// <summary>
        /// Assigned in the constructor rather than inline, because its setpoints convert units
        /// based on commType.
        /// </summary>
        public TripConditionsType TripConditions { get; set; }

        /// <summary>
        /// Analog-input block over 44 bytes: a flag bit and an averaging count in the first two
        /// bytes, then eight floats from offset 12 to 43. Bytes 2 to 11 have no property. Only
        /// TripEnabled raises PropertyChanged, so views bound to the other properties do not
        /// refresh when code changes them.
        /// </summary>
        public class AnalogInputType : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler? PropertyChanged;

            public bool TripEnabled
            {
                // Reads a single bit from byte 0, with 2 as the extra position argument, and
                // counts as enabled only when the read returns 1. The setter passes the same two
                // arguments, so both sides address the same bit.
                get => Helper.ParseValue(configArray, Helper.DataTypes.bit, 0, 2) == 1;
                set
                {
                    // The event fires after the bytes are written, so a handler reading
                    // TripEnabled already sees the new value.
                    Helper.SetBytes(ref configArray, value, 0, 2);
                    OnPropertyChanged("TripEnabled");
                }
            } 
            public byte AverageCounts
            {
                // Byte 1 holds the averaging count here and in the frequency and digital-input
                // blocks alike.
                get => (byte)Helper.ParseValue(configArray, Helper.DataTypes.t_byte, 1);
                set => Helper.SetBytes(ref configArray, value, 1);
            }
            public float Coefficient0
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 12);
                set => Helper.SetBytes(ref configArray, value, 12);
            }
            public float Coefficient1
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 16);
                set => Helper.SetBytes(ref configArray, value, 16);
            }
            public float Coefficient2
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 20);
                set => Helper.SetBytes(ref configArray, value, 20);
            }
            public float Coefficient3
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 24);
                set => Helper.SetBytes(ref configArray, value, 24);
            }
            public float HighLimit
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 28);
                set => Helper.SetBytes(ref configArray, value, 28);
            }
            public float LowLimit
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 32);
                set => Helper.SetBytes(ref configArray, value, 32);
            }
            public float MinScaleReading
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 36);
                set => Helper.SetBytes(ref configArray, value, 36);
            }
            /// <summary>
            /// Occupies bytes 40 to 43, the end of the 44-byte array, so the array cannot be
            /// shorter without this float falling outside it.
            /// </summary>
            public float FullScaleReading
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 40);
                set => Helper.SetBytes(ref configArray, value, 40);
            }
            public byte[] configArray = new byte[44];
            public bool IsInitialized { get; set; } = false;

            /// <summary>
            /// The handler is copied to a local before the null check. An unsubscribe on another
            /// thread between the check and the call then cannot leave a null delegate to invoke.
            /// </summary>
            private void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler? handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        /// <summary>
        /// Output block: floats at offsets 0 and 4, then coefficients and limits at the same
        /// offsets 12 to 35 as the input block. Bytes 8 to 11 and 36 to 43 have no property. It
        /// raises no change notifications.
        /// </summary>
        public class AnalogOutputType
        {
            public float Actual
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 0);
                set => Helper.SetBytes(ref configArray, value, 0);
            }
            public float DAC
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 4);
                set => Helper.SetBytes(ref configArray, value, 4);
            }
            public float Coefficient0
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 12);
                set => Helper.SetBytes(ref configArray, value, 12);
            }
            public float Coefficient1
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 16);
                set => Helper.SetBytes(ref configArray, value, 16);
            }
            public float Coefficient2
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 20);
                set => Helper.SetBytes(ref configArray, value, 20);
            }
            public float Coefficient3
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 24);
                set => Helper.SetBytes(ref configArray, value, 24);
            }
            public float HighLimit
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 28);
                set => Helper.SetBytes(ref configArray, value, 28);
            }
            public float LowLimit
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 32);
                set => Helper.SetBytes(ref configArray, value, 32);
            }
            public byte[] configArray = new byte[44];
            public bool IsInitialized { get; set; } = false;
        }
        /// <summary>
        /// Frequency-input block of 39 bytes. Only the averaging count at byte 1 and one float at
        /// bytes 27 to 30 are mapped, so any other byte can change only through configArray
        /// directly.
        /// </summary>
        public class FrequencyInputType
        {
            public byte AverageCounts
            {
                get => (byte)Helper.ParseValue(configArray, Helper.DataTypes.t_byte, 1);
                set => Helper.SetBytes(ref configArray, value, 1);
            }
            public float KFactor
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 27); 
                set => Helper.SetBytes(ref configArray, value, 27);
            }
            public byte[] configArray = new byte[39];
            public bool IsInitialized { get; set; } = false;
        }
        /// <summary>
        /// Digital-input block: State reads byte 0 directly, while AverageCounts goes through
        /// Helper at byte 1. The remaining 42 bytes are unmapped.
        /// </summary>
        public class DigitalInputType
        {
            public byte State
            {
                get => configArray[0];
                set => configArray[0] = value;
            }
            public byte AverageCounts
            {
                get => (byte)Helper.ParseValue(configArray, Helper.DataTypes.t_byte, 1);
                set => Helper.SetBytes(ref configArray, value, 1);
            }
            public byte[] configArray = new byte[44];
            public bool IsInitialized { get; set; } = false;
        }
        /// <summary>
        /// Alarm thresholds in a 128-byte block, each a float in its own 4-byte slot between
        /// offsets 0 and 111. Offsets 16 to 23, 32 to 39 and 112 upward have no property.
        /// </summary>
        public class AlarmsType
        {
            public float EngineSpeedHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 0);
                set => Helper.SetBytes(ref configArray, value, 0);
            }
            public float EngineSpeedLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 4);
                set => Helper.SetBytes(ref configArray, value, 4);
            }
            public float EngineCoolantTempHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 8);
                set => Helper.SetBytes(ref configArray, value, 8);
            }
            public float EngineCoolantTempLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 12);
                set => Helper.SetBytes(ref configArray, value, 12);
            }
            /// <summary>
            /// The stored float is 42 times the exposed value: setting 10 writes 420, and reading
            /// 420 returns 10. Float rounding in the multiply and divide can shift the last digits
            /// of a round trip.
            /// </summary>
            public float PumpRateHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 24) / 42f;
                set => Helper.SetBytes(ref configArray, value * 42f, 24);
            }
            /// <summary>
            /// Uses the same factor of 42 as PumpRateHigh, so both rate limits are stored on one
            /// scale and can be compared directly in the array.
            /// </summary>
            public float PumpRateLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 28) / 42f;
                set => Helper.SetBytes(ref configArray, value * 42f, 28);
            }
            public float PumpPressureHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 40);
                set => Helper.SetBytes(ref configArray, value, 40);
            }
            public float PumpPressureLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 44);
                set => Helper.SetBytes(ref configArray, value, 44);
            }
            public float EnginFuelTempHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 48);
                set => Helper.SetBytes(ref configArray, value, 48);
            }
            public float EngineFuelTempLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 52);
                set => Helper.SetBytes(ref configArray, value, 52);
            }
            public float EngineFuelPressureHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 56);
                set => Helper.SetBytes(ref configArray, value, 56);
            }
            public float EngineFuelPressureLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 60);
                set => Helper.SetBytes(ref configArray, value, 60);
            }
            public float EngineOilTempHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 64);
                set => Helper.SetBytes(ref configArray, value, 64);
            }
            public float EngineOilTempLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 68);
                set => Helper.SetBytes(ref configArray, value, 68);
            }
            public float EngineOilPressureHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 72);
                set => Helper.SetBytes(ref configArray, value, 72);
            }
            public float EngineOilPressureLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 76);
                set => Helper.SetBytes(ref configArray, value, 76);
            }
            public float TransOilTempHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 80);
                set => Helper.SetBytes(ref configArray, value, 80);
            }
            public float TransOilTempLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 84);
                set => Helper.SetBytes(ref configArray, value, 84);
            }
            public float TransOilPressureHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 88);
                set => Helper.SetBytes(ref configArray, value, 88);
            }
            public float TransOilPerssureLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 92);
                set => Helper.SetBytes(ref configArray, value, 92);
            }
            public float PumpOilTempHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 96);
                set => Helper.SetBytes(ref configArray, value, 96);
            }
            public float PumpOilTempLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 100);
                set => Helper.SetBytes(ref configArray, value, 100);
            }
            public float PumpOilPressureHigh
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 104);
                set => Helper.SetBytes(ref configArray, value, 104);
            }
            public float PumpOilPressureLow
            {
                get => Helper.ParseValue(configArray, Helper.DataTypes.t_float, 108);
                set => Helper.SetBytes(ref configArray, value, 108);
            }
            public byte[] configArray = new byte[128];
            public bool IsInitialized { get; set; } = false;
        }
        /// <summary>
        /// Trip setpoints in a 64-byte block: four floats at offsets 24, 40, 44 and 52, and every
        /// setter writes first and then raises PropertyChanged. For SAndSSerial, values go in and
        /// out as stored. For any other commType, pressures pass through Helper.BarToPsi on write
        /// and Helper.PsiToBar on read, and the temperature uses the Celsius and Fahrenheit helpers
        /// instead.
        /// </summary>
        public class TripConditionsType : INotifyPropertyChanged
        {
            private readonly CommTypes commType;

            public event PropertyChangedEventHandler? PropertyChanged;

            public TripConditionsType(CommTypes commType)
            {
                this.commType = commType;
            }

            public byte[] configArray = new byte[64];
            public bool IsInitialized { get; set; } = false;

            /// <summary>
            /// On a non-serial link, setting v stores Helper.BarToPsi(v) at offset 24, and the
            /// getter applies Helper.PsiToBar to that stored number.
            /// </summary>
            public float SuctionUnderpressureSetpoint
            {
                get
                {
                    if (commType == CommTypes.SAndSSerial) 
                        return Helper.ParseValue(configArray, Helper.DataTypes.t_float, 24);
                    else
                        return Helper.PsiToBar(Helper.ParseValue(configArray, Helper.DataTypes.t_float, 24));
                }
                set 
                {
                    if (commType == CommTypes.SAndSSerial)
                        Helper.SetBytes(ref configArray, value, 24);
                    else
                        Helper.SetBytes(ref configArray, Helper.BarToPsi(value), 24);
                    OnPropertyChanged("SuctionUnderpressureSetpoint");
                }
            }
            /// <summary>
            /// The only temperature here: on non-serial links it converts with the Fahrenheit and
            /// Celsius helpers rather than the pressure ones.
            /// </summary>
            public float TransOilOvertempertureSetpoint
            {
                get
                {
                    if (commType == CommTypes.SAndSSerial)
                        return Helper.ParseValue(configArray, Helper.DataTypes.t_float, 40);
                    else
                        return Helper.FahrenheitToCelsius(Helper.ParseValue(configArray, Helper.DataTypes.t_float, 40));
                }
                set 
                {
                    if (commType == CommTypes.SAndSSerial)
                        Helper.SetBytes(ref configArray, value, 40);
                    else
                        Helper.SetBytes(ref configArray, Helper.CelsiusToFahrenheit(value), 40);
                    OnPropertyChanged("TransOilOvertempertureSetpoint");
                }
            }
            public float TransOilUnderpressureSetpoint
            {
                get
                {
                    if (commType == CommTypes.SAndSSerial)
                        return Helper.ParseValue(configArray, Helper.DataTypes.t_float, 44);
                    else
                        return Helper.PsiToBar(Helper.ParseValue(configArray, Helper.DataTypes.t_float, 44));
                }
                set 
                {
                    if (commType == CommTypes.SAndSSerial)
                        Helper.SetBytes(ref configArray, value, 44);
                    else
                        Helper.SetBytes(ref configArray, Helper.BarToPsi(value), 44);
                    OnPropertyChanged("TransOilUnderpressureSetpoint");
                }
            }
            public float LubeOilUnderpressureSetpoint
            {
                get
                {
                    if (commType == CommTypes.SAndSSerial)
                        return Helper.ParseValue(configArray, Helper.DataTypes.t_float, 52);
                    else
                        return Helper.PsiToBar(Helper.ParseValue(configArray, Helper.DataTypes.t_float, 52));
                }
                set 
                {
                    if (commType == CommTypes.SAndSSerial)
                        Helper.SetBytes(ref configArray, value, 52);
                    else
                        Helper.SetBytes(ref configArray, Helper.BarToPsi(value), 52);
                    OnPropertyChanged("LubeOilUnderpressureSetpoint");
                }
            }
            /// <summary>
            /// The name passed in must match the property name exactly, or bindings listening for
            /// that property will not update.
            /// </summary>
            private void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler? handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
