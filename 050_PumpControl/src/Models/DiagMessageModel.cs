/*
 * Holds one diagnostic message from a device, with its source, severity and, for DM1-style
 * messages, an SPN, FMI and OC triple that the static helpers compare. Each full constructor
 * copies the unit name and an "IP:Port" string from the device when the message is built.
 * Properties can be set only inside the assembly, except Description, which any caller may fill in
 * later.
 */
using System;

namespace PumpControl.Models
{
    public class DiagMessageModel
    {
        public Device Device { get; internal set; }
        public string SourceName { get; internal set; }
        public string SourceIPandPort { get; internal set; }
        public string ID { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        public string Text { get; internal set; }
        public MessageSources Source { get; internal set; }
        public MessageType Type { get; internal set; }

        public ushort RegisterNumber { get; internal set; }

        public uint SPN { get; internal set; }
        public byte FMI { get; internal set; }
        public byte OC { get; internal set; }

        public string Description { get; set; }

        public enum MessageSources
        {
            Engine,
            Transmission,
            Pump,
            Hydraulic,
            Interface,
            System,
            DataLogger,
            DataStream,
            BJSerial,
            DBDataLogger,
            DBDataLogger2,
            CloudExport,
            CloudExport2,
            Unit
        }

        public enum MessageType
        {
            Event,
            Information,
            Warning,
            Error,
            DM1
        }

        /// <summary>
        /// Leaves every property at its default, so Device is null and Type is Event, the first
        /// enum member.
        /// </summary>
        public DiagMessageModel() {}

        /// <summary>
        /// Takes the message type as a number and maps it through IntToMessageType; device must not
        /// be null, since its data and settings are read at once.
        /// </summary>
        public DiagMessageModel(Device device, string id, DateTime timestamp, string text, DiagMessageModel.MessageSources source, int messageType)
        {
            Device = device;

            SourceName = device.DeviceData.UnitNameOrDefault;
            SourceIPandPort = $"{device.DeviceSettings.IP}:{device.DeviceSettings.Port}";

            ID = id;
            Timestamp = timestamp;
            Text = text;
            Source = source;
            Type = IntToMessageType(messageType);
        }

        public DiagMessageModel(Device device, string id, DateTime timestamp, string text, DiagMessageModel.MessageSources source, DiagMessageModel.MessageType type)
        {
            Device = device;

            SourceName = device.DeviceData.UnitNameOrDefault;
            SourceIPandPort = $"{device.DeviceSettings.IP}:{device.DeviceSettings.Port}";

            ID = id;
            Timestamp = timestamp;
            Text = text;
            Source = source;
            Type = type;
        }
        
        /// <summary>
        /// Sets SPN, FMI and OC instead of an ID, so ID stays null for messages built this way.
        /// </summary>
        public DiagMessageModel(Device device, DateTime timestamp, uint spn, byte fmi, byte oc, string text, DiagMessageModel.MessageSources source, DiagMessageModel.MessageType type)
        {
            Device = device;

            SourceName = device.DeviceData.UnitNameOrDefault;
            SourceIPandPort = $"{device.DeviceSettings.IP}:{device.DeviceSettings.Port}";

            Timestamp = timestamp;
            SPN = spn;
            FMI = fmi;
            OC = oc;
            Text = text;
            Source = source;
            Type = type;
        }

        /// <summary>
        /// Two messages count as equal when SPN, FMI and OC all match; timestamp, text, device and
        /// type are ignored, and neither argument may be null.
        /// </summary>
        public static bool DM1MessagesAreEqual(DiagMessageModel m1, DiagMessageModel m2)
        {
            return DM1MessagesAreEqual(m1, m2.SPN, m2.FMI, m2.OC);
        }

        public static bool DM1MessagesAreEqual(DiagMessageModel m1, uint spn, byte fmi, byte oc)
        {
            return m1.SPN == spn && m1.FMI == fmi && m1.OC == oc;
        }

        private MessageType IntToMessageType(int value)
        {
            // Scans the defined members for one whose integer value equals the input: 3 gives
            // Error, while 7 or -1 matches nothing and falls back to Event.
            foreach (var i in Enum.GetValues(typeof(MessageType)))
            {
                if ((int)i == value) return (MessageType)i;
            }

            return MessageType.Event;
        }
    }
}
