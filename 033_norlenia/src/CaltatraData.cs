/*
 * Holds one pump's shared state for CaltatraPump: command fields that Send packs into outgoing
 * frames, telemetry fields that ParseData fills from incoming frames, and the state of the
 * connection handshake. ConnectionState can only be set within the assembly, where CaltatraPump
 * moves it through the handshake.
 */
using Peak.Can.Basic;

namespace norlenia
{
    public class CaltatraData
    {
        #region Properties
        /// <summary>
        /// CaltatraPump advances this in order as the pump echoes states 1, 2 and 3, and any stop
        /// returns it to Disconnected.
        /// </summary>
        public enum ConnectionStates { Disconnected, TakeControl, Init, Connected }
        public ConnectionStates ConnectionState { get; internal set; } = ConnectionStates.Disconnected;
        /// <summary>
        /// The 5 ASCII ID bytes from the pump's ID broadcast, null until one arrives. They are
        /// copied into 0xFF and 0x17 requests.
        /// </summary>
        public byte[] PumpIdArray { get; set; }
        public string PumpId { get; set; }
        public bool BrakeControl { get; set; }
        public bool InstantNeutralControl { get; set; }
        public bool TransmissionShutdownControl { get; set; }
        public bool RunControl { get; set; }
        public bool EngineStart { get; set; }
        public bool EStop { get; set; }
        public bool NeutralControl { get; set; }
        public bool ResetTotal { get; set; }
        public bool AcknowledgeAlarm { get; set; }
        public bool ResetShutdown { get; set; }
        public bool EngineStop { get; set; }
        public bool LockupInhibitControl { get; set; }
        /// <summary>
        /// Sent unchanged as byte 0 of each 0x80 control frame, with GearControl as byte 1.
        /// </summary>
        public byte ThrottleControl { get; set; }
        public byte GearControl { get; set; }
        /// <summary>
        /// Read from bytes 6–7 of CMI 0x17 and written back in the same little-endian layout.
        /// </summary>
        public int OverpressureSetpoint { get; set; }
        public float BatteryVoltage { get; set; }
        public bool OverpressureActive { get; set; }
        public bool InstantNeutralFeedback { get; set; }
        public bool TransmissionShutdownFeedback { get; set; }
        public bool EStopFeedback { get; set; }
        public bool TransmissionBrakeFeedback { get; set; }
        public bool RunFeedback { get; set; }
        public float DischargePressure { get; set; }
        public float DischargePressure2 { get; set; }
        public float DischargeRate { get; set; }
        public int DischargeTotal { get; set; }
        public float SuctionPressure { get; set; }
        public int Power { get; set; }
        public int EngineRPM { get; set; }
        public int EngineThrottle { get; set; }
        public byte EngineLoad { get; set; }
        public int EngineTemperature { get; set; }
        public float EngineOilPressure { get; set; }
        public int EngineOilTemperature { get; set; }
        public int FanSpeed { get; set; }
        public float ChargePressure { get; set; }
        public bool EngineAlarmIdle { get; set; }
        public bool EngineAlarmShutdown { get; set; }
        public byte Errors { get; set; }
        public int FuelLevel { get; set; }
        public bool EngineShutdown { get; set; }
        public bool EngineIdle { get; set; }

        /// <summary>
        /// Four slots each, and every fault frame fills two SPN/FMI pairs.
        /// </summary>
        public int[] EngineSPN { get; set; } = new int[4];
        public int[] EngineFMI { get; set; } = new int[4];
        public int[] TransmissionSPN { get; set; } = new int[4];
        public int[] TransmissionFMI { get; set; } = new int[4];

        public float EngineWorkhours { get; set; }
        public float TransmissionOilPressure { get; set; }
        public int TransmissionTemperature { get; set; }
        /// <summary>
        /// The gear byte from CMI 0x02, or -2 while the transmission brake bit is set.
        /// </summary>
        public int TransmissionGearFeedback { get; set; }
        public bool TransmissionLockup { get; set; }
        public bool TransmissionShutdown { get; set; }
        public bool TransmissionIdle { get; set; }
        public bool TransmissionAlarmIdle { get; set; }
        public bool TransmissionAlarmShutdown { get; set; }
        public bool TransmissionFilterWarning { get; set; }
        public float TransmissionWorkhours { get; set; }
        public float PumpOilPressure { get; set; }
        public int PumpTemperature { get; set; }
        public bool PumpAlarmIdle { get; set; }
        public bool PumpAlarmShutdown { get; set; }
        public float PumpPEWorkhours { get; set; }
        public float PumpFEWorkhours { get; set; }
        public bool PumpShutdown { get; set; }
        public bool PumpIdle { get; set; }
        public bool HPLimit { get; set; }

        /// <summary>
        /// Raw 8-byte payloads of the last CMI 0x14 and 0x17 frames. Send echoes bytes 3–7 of the
        /// first and byte 5 of the second.
        /// </summary>
        public DataBytes CMI0x14 { get; set; } = new DataBytes(8);
        public DataBytes CMI0x17 { get; set; } = new DataBytes(8);
        #endregion
    }
}
