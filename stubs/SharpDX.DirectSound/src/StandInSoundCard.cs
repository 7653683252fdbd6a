// Stand-in for the Windows sound card behind DirectSound: one playback and one capture device.
// Playback plays a looping ring buffer in real time at the buffer's byte rate and writes what it plays to the
// WAV file named by DIRECTSOUND_STANDIN_OUT (unset: a null device that drops the sound). Capture records in
// real time into a looping ring buffer from the PCM data of the WAV file named by DIRECTSOUND_STANDIN_IN,
// played in a loop (unset: silence). Volume and pan are kept but not applied.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SharpDX.Multimedia;

namespace SharpDX.DirectSound
{
    internal static class StandInSoundCard
    {
        internal const string OutputVariable = "DIRECTSOUND_STANDIN_OUT";
        internal const string InputVariable = "DIRECTSOUND_STANDIN_IN";

        internal static readonly Guid PlaybackDriver = new Guid("5a1d0b1e-0000-4000-8000-000000000001");
        internal static readonly Guid CaptureDriver = new Guid("5a1d0b1e-0000-4000-8000-000000000002");

        internal static DeviceInformation PlaybackDevice()
        {
            string path = Environment.GetEnvironmentVariable(OutputVariable);
            return new DeviceInformation(string.IsNullOrEmpty(path) ? "Null sound card (stand-in)" : "WAV file sound card (stand-in): " + path, PlaybackDriver, "standin-out");
        }

        internal static DeviceInformation CaptureDevice()
        {
            string path = Environment.GetEnvironmentVariable(InputVariable);
            return new DeviceInformation(string.IsNullOrEmpty(path) ? "Silent microphone (stand-in)" : "WAV file microphone (stand-in): " + path, CaptureDriver, "standin-in");
        }

        internal static void CheckDevice(Guid driver, Guid expected)
        {
            if (driver != expected && driver != Guid.Empty)
                throw new SharpDXException(unchecked((int)0x88780078), "No such sound device.");
        }
    }

    /// <summary>Ring buffer in unmanaged memory shared by the sound buffers of the stand-in sound card.</summary>
    internal sealed class RingMemory : IDisposable
    {
        internal IntPtr Pointer;
        internal readonly int Size;

        internal RingMemory(int size)
        {
            if (size <= 0)
                throw new SharpDXException(Result.InvalidArg, "Invalid buffer size.");
            Size = size;
            Pointer = Marshal.AllocHGlobal(size);
            Clear();
        }

        internal void Clear()
        {
            Marshal.Copy(new byte[Size], 0, Pointer, Size);
        }

        internal DataStream Lock(int offset, int sizeBytes, out DataStream secondPart)
        {
            if (offset < 0 || offset >= Size || sizeBytes < 0 || sizeBytes > Size)
                throw new SharpDXException(Result.InvalidArg, "Invalid lock range.");
            int first = Math.Min(sizeBytes, Size - offset);
            secondPart = sizeBytes > first ? new DataStream(Pointer, sizeBytes - first, true, true) : null;
            return new DataStream(Pointer + offset, first, true, true);
        }

        internal void CopyOut(int offset, byte[] target, int targetIndex, int count)
        {
            int first = Math.Min(count, Size - offset);
            Marshal.Copy(Pointer + offset, target, targetIndex, first);
            if (count > first)
                Marshal.Copy(Pointer, target, targetIndex + first, count - first);
        }

        internal void CopyIn(byte[] source, int sourceIndex, int count, int offset)
        {
            int first = Math.Min(count, Size - offset);
            Marshal.Copy(source, sourceIndex, Pointer + offset, first);
            if (count > first)
                Marshal.Copy(source, sourceIndex + first, Pointer, count - first);
        }

        public void Dispose()
        {
            if (Pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Pointer);
                Pointer = IntPtr.Zero;
            }
        }
    }

    /// <summary>Moves a cursor through a ring buffer at the byte rate of its format, on its own thread.</summary>
    internal sealed class RealTimeCursor
    {
        private readonly int bytesPerSecond;
        private readonly int blockAlign;
        private readonly int size;
        private readonly Action<int, int> step;
        private Thread thread;
        private volatile bool stop;
        private long bytesDone;
        internal volatile int Position;

        internal RealTimeCursor(WaveFormat format, int size, Action<int, int> step)
        {
            bytesPerSecond = format.AverageBytesPerSecond;
            blockAlign = Math.Max(1, format.BlockAlign);
            this.size = size;
            this.step = step;
        }

        internal bool Running { get { return thread != null; } }

        internal void Start()
        {
            if (thread != null)
                return;
            stop = false;
            bytesDone = 0;
            thread = new Thread(Run) { IsBackground = true, Name = "Stand-in sound card" };
            thread.Start();
        }

        internal void Stop()
        {
            Thread t = thread;
            if (t == null)
                return;
            stop = true;
            if (t != Thread.CurrentThread)
                t.Join();
            thread = null;
        }

        private void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!stop)
            {
                long due = (long)(clock.Elapsed.TotalSeconds * bytesPerSecond) / blockAlign * blockAlign;
                while (due - bytesDone > 0)
                {
                    int count = (int)Math.Min(due - bytesDone, size - Position);
                    step(Position, count);
                    bytesDone += count;
                    Position = (Position + count) % size;
                }
                Thread.Sleep(5);
            }
        }
    }

    /// <summary>PCM WAV file written by the stand-in playback device.</summary>
    internal sealed class WavSink : IDisposable
    {
        private readonly FileStream file;
        private readonly BinaryWriter writer;
        private int dataBytes;

        internal WavSink(string path, WaveFormat format)
        {
            file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            writer = new BinaryWriter(file);
            writer.Write(new[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
            writer.Write(36);
            writer.Write(new[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E', (byte)'f', (byte)'m', (byte)'t', (byte)' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)format.Channels);
            writer.Write(format.SampleRate);
            writer.Write(format.AverageBytesPerSecond);
            writer.Write((short)format.BlockAlign);
            writer.Write((short)format.BitsPerSample);
            writer.Write(new[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' });
            writer.Write(0);
            writer.Flush();
        }

        internal void Write(byte[] data, int count)
        {
            lock (writer)
            {
                writer.Write(data, 0, count);
                dataBytes += count;
                long end = file.Position;
                file.Position = 4;
                writer.Write(36 + dataBytes);
                file.Position = 40;
                writer.Write(dataBytes);
                file.Position = end;
                writer.Flush();
            }
        }

        public void Dispose()
        {
            lock (writer)
                writer.Close();
        }
    }

    /// <summary>PCM data of a WAV file, read in a loop by the stand-in capture device.</summary>
    internal sealed class WavSource
    {
        private readonly byte[] data;
        private int position;

        internal WavSource(string path)
        {
            byte[] all = File.ReadAllBytes(path);
            if (all.Length < 44 || all[0] != 'R' || all[1] != 'I' || all[2] != 'F' || all[3] != 'F')
                throw new SharpDXException(Result.Fail, "Not a WAV file: " + path);
            data = new byte[all.Length - 44];
            Array.Copy(all, 44, data, 0, data.Length);
        }

        internal void Fill(byte[] target, int count)
        {
            for (int i = 0; i < count; i++)
            {
                target[i] = data.Length == 0 ? (byte)0 : data[position];
                position = data.Length == 0 ? 0 : (position + 1) % data.Length;
            }
        }
    }
}
