// Stand-in for SharpDX.DirectSound (not served): the playback device object and its secondary buffer,
// played by the stand-in sound card (StandInSoundCard.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SharpDX.DirectSound
{
    public class DirectSound : IDisposable
    {
        public DirectSound(Guid driverGuid)
        {
            StandInSoundCard.CheckDevice(driverGuid, StandInSoundCard.PlaybackDriver);
        }

        public static List<DeviceInformation> GetDevices()
        {
            return new List<DeviceInformation> { StandInSoundCard.PlaybackDevice() };
        }

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SecondarySoundBuffer : IDisposable
    {
        private readonly RingMemory memory;
        private readonly SharpDX.Multimedia.WaveFormat format;
        private RealTimeCursor cursor;
        private WavSink sink;

        public SecondarySoundBuffer(DirectSound directSound, SoundBufferDescription description)
        {
            format = description.Format;
            memory = new RingMemory(description.BufferBytes);
            Capabilities = new BufferCapabilities { BufferBytes = description.BufferBytes };
        }

        public BufferCapabilities Capabilities { get; private set; }

        public int Pan { get; set; }

        public int Volume { get; set; }

        public void Write<T>(T[] data, int bufferOffset, LockFlags flags) where T : struct
        {
            Write(data, 0, data.Length, bufferOffset, flags);
        }

        public void Write<T>(T[] data, int startIndex, int count, int bufferOffset, LockFlags flags) where T : struct
        {
            int elementSize = Marshal.SizeOf(typeof(T));
            DataStream second;
            DataStream first = Lock(bufferOffset, count * elementSize, flags, out second);
            int firstCount = (int)first.Length / elementSize;
            first.WriteRange(data, startIndex, firstCount);
            if (second != null)
                second.WriteRange(data, startIndex + firstCount, count - firstCount);
            Unlock(first, second);
        }

        public DataStream Lock(int offset, int sizeBytes, LockFlags flags, out DataStream secondPart)
        {
            return memory.Lock(offset, sizeBytes, out secondPart);
        }

        public void Unlock(DataStream firstPart, DataStream secondPart)
        {
            firstPart.Dispose();
            if (secondPart != null)
                secondPart.Dispose();
        }

        public void Play(int priority, PlayFlags flags)
        {
            if (cursor != null && cursor.Running)
                return;
            string path = Environment.GetEnvironmentVariable(StandInSoundCard.OutputVariable);
            sink = string.IsNullOrEmpty(path) ? null : new WavSink(path, format);
            byte[] chunk = new byte[memory.Size];
            cursor = new RealTimeCursor(format, memory.Size, (offset, count) =>
            {
                if (sink != null)
                {
                    memory.CopyOut(offset, chunk, 0, count);
                    sink.Write(chunk, count);
                }
            });
            cursor.Start();
        }

        public void Stop()
        {
            if (cursor != null)
                cursor.Stop();
            if (sink != null)
            {
                sink.Dispose();
                sink = null;
            }
        }

        public void Dispose()
        {
            Stop();
            memory.Dispose();
        }
    }
}
