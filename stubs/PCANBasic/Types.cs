// Stand-in for the PCAN-Basic .NET API types (see Api.cs): message, data bytes and the enums the
// callers name.
using System;

namespace Peak.Can.Basic
{
    public enum PcanChannel : ushort
    {
        Usb01 = 0x51,
        Usb02 = 0x52,
        Usb03 = 0x53,
        Usb04 = 0x54
    }

    public enum Bitrate
    {
        Pcan1000,
        Pcan500,
        Pcan250,
        Pcan125
    }

    public enum MessageType : byte
    {
        Standard = 0x00,
        Extended = 0x02
    }

    public enum FilterMode
    {
        Standard,
        Extended
    }

    public enum PcanParameter
    {
        MessageFilter = 0x04
    }

    public enum ChannelCondition
    {
        Unavailable = 0,
        Available = 1,
        Occupied = 2
    }

    [Flags]
    public enum PcanStatus : uint
    {
        OK = 0x00000,
        BusOff = 0x00010,
        ReceiveQueueEmpty = 0x00020,
        HardwareInUse = 0x00400,
        IllegalHardware = 0x01400,
        IllegalParameterType = 0x04000,
        UnknownError = 0x10000,
        Initialize = 0x4000000
    }

    public class PcanChannelInformation
    {
        public PcanChannel ChannelHandle { get; set; }
        public string DeviceName { get; set; }
        public ChannelCondition ChannelCondition { get; set; }
    }

    /// <summary>
    /// Data of a classic CAN frame: always 8 bytes, indexable and writable in place.
    /// </summary>
    public class DataBytes
    {
        private readonly byte[] bytes;

        public DataBytes(int length)
        {
            bytes = new byte[Math.Max(length, 8)];
        }

        public DataBytes(byte[] data) : this(data?.Length ?? 0)
        {
            if (data != null)
                Buffer.BlockCopy(data, 0, bytes, 0, data.Length);
        }

        public byte this[int index]
        {
            get => bytes[index];
            set => bytes[index] = value;
        }

        public static explicit operator byte[](DataBytes data) => (byte[])data.bytes.Clone();
    }

    public class PcanMessage
    {
        public PcanMessage(uint id, MessageType msgType, byte dlc, byte[] data, bool extendedDataLength = false)
        {
            ID = id;
            MsgType = msgType;
            DLC = dlc;
            Data = new DataBytes(data);
        }

        public uint ID { get; set; }
        public MessageType MsgType { get; set; }
        public byte DLC { get; set; }
        public DataBytes Data { get; set; }
    }
}
