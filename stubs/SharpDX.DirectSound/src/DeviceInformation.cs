// Stand-in for SharpDX.DirectSound (not served): the members Arction.SignalTools calls.
using System;

namespace SharpDX.DirectSound
{
    public class DeviceInformation
    {
        public DeviceInformation(string description, Guid driverGuid, string moduleName)
        {
            Description = description;
            DriverGuid = driverGuid;
            ModuleName = moduleName;
        }

        public string Description { get; private set; }
        public Guid DriverGuid { get; private set; }
        public string ModuleName { get; private set; }
    }

    public enum CooperativeLevel
    {
        Priority = 2
    }

    [Flags]
    public enum BufferFlags
    {
        ControlPan = 0x40,
        ControlVolume = 0x80,
        GlobalFocus = 0x8000
    }

    [Flags]
    public enum LockFlags
    {
        None = 0
    }

    [Flags]
    public enum PlayFlags
    {
        Looping = 1
    }

    public class SoundBufferDescription
    {
        public SharpDX.Multimedia.WaveFormat Format;
        public BufferFlags Flags;
        public int BufferBytes;
    }

    public class CaptureBufferDescription
    {
        public SharpDX.Multimedia.WaveFormat Format;
        public int BufferBytes;
    }

    public class BufferCapabilities
    {
        public int BufferBytes;
    }

    public class CaptureBufferCapabilities
    {
        public int BufferBytes;
    }
}
