using System.IO.Ports;
using System.Text.Json.Serialization;

namespace PumpControl.Models
{
    /// <summary>
    /// Connection and placement of one pump unit. TCP types use IP, Port and UnitID; serial types
    /// use the port settings; CaltatraCAN names the pump (its 5-character ID) in PortName.
    /// </summary>
    public class DeviceSettings
    {
        public enum CommTypes
        {
            ModbusTCPSimulator,
            GOESModbusTCP,
            BJSerial,
            BJSerialMetric,
            SAndSSerial,
            SAndSSerialMetric,
            CaltatraCAN,
            DragonModbusTCP
        }

        public bool Enabled { get; set; }
        public CommTypes CommType { get; set; } = CommTypes.GOESModbusTCP;

        public string IP { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 502;
        public byte UnitID { get; set; } = 1;

        public string PortName { get; set; } = "COM1";
        public int Baudrate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.None;
        public int DataBits { get; set; } = 8;
        public StopBits StopBits { get; set; } = StopBits.One;

        /// <summary>
        /// "A" to "D", or "-" for no group.
        /// </summary>
        public string Group { get; set; } = "A";
        public int WindowIndex { get; set; }

        /// <summary>
        /// Copied from the multi-pump settings by the Device constructor, so it is not stored.
        /// </summary>
        [JsonIgnore]
        public string Language { get; set; } = "en-US";
    }
}
