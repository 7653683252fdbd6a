// Stand-in for SharpDX.DirectSound (not served): the capture device object and its capture buffer,
// recorded by the stand-in sound card (StandInSoundCard.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SharpDX.DirectSound
{
    public class DirectSoundCapture : IDisposable
    {
        public DirectSoundCapture(Guid driverGuid)
        {
            StandInSoundCard.CheckDevice(driverGuid, StandInSoundCard.CaptureDriver);
        }

        public static List<DeviceInformation> GetDevices()
        {
            return new List<DeviceInformation> { StandInSoundCard.CaptureDevice() };
        }

        public void Dispose()
        {
        }
    }

    public class CaptureBuffer : IDisposable
    {
        private readonly RingMemory memory;
        private readonly SharpDX.Multimedia.WaveFormat format;
        private RealTimeCursor cursor;

        public CaptureBuffer(DirectSoundCapture capture, CaptureBufferDescription description)
        {
            format = description.Format;
            memory = new RingMemory(description.BufferBytes);
            Capabilities = new CaptureBufferCapabilities { BufferBytes = description.BufferBytes };
        }

        public CaptureBufferCapabilities Capabilities { get; private set; }

        /// <summary>Byte offset up to which the stand-in microphone has recorded.</summary>
        public int CurrentRealPosition
        {
            get { return cursor == null ? 0 : cursor.Position; }
        }

        public void Start(bool looping)
        {
            if (cursor != null && cursor.Running)
                return;
            string path = Environment.GetEnvironmentVariable(StandInSoundCard.InputVariable);
            WavSource source = string.IsNullOrEmpty(path) ? null : new WavSource(path);
            byte[] chunk = new byte[memory.Size];
            cursor = new RealTimeCursor(format, memory.Size, (offset, count) =>
            {
                if (source != null)
                    source.Fill(chunk, count);
                else
                    Array.Clear(chunk, 0, count);
                memory.CopyIn(chunk, 0, count, offset);
            });
            cursor.Start();
        }

        public void Read<T>(T[] data, int startIndex, int count, int bufferOffset, LockFlags flags) where T : struct
        {
            int elementSize = Marshal.SizeOf(typeof(T));
            DataStream second;
            DataStream first = memory.Lock(bufferOffset, count * elementSize, out second);
            int firstCount = (int)first.Length / elementSize;
            first.ReadRange(data, startIndex, firstCount);
            if (second != null)
                second.ReadRange(data, startIndex + firstCount, count - firstCount);
            first.Dispose();
            if (second != null)
                second.Dispose();
        }

        public void Stop()
        {
            if (cursor != null)
                cursor.Stop();
        }

        public void Dispose()
        {
            Stop();
            memory.Dispose();
        }
    }
}
