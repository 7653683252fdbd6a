using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Arction.SignalTools.Tests
{
    public class AudioInputTests
    {
        /// <summary>
        /// Captures from the stand-in sound card (SharpDX.DirectSound stand-in, microphone fed from a WAV file)
        /// from the point behind the licence check: StartCaptureThread, what IsInputEnabled calls for a licensed
        /// control. The control sits on a shown form whose messages this thread pumps.
        /// </summary>
        [Fact]
        public void CaptureDeliversTheMicrophoneSamplesAsLeftAndRightBlocks()
        {
            var frames = new short[4410][];
            for (int i = 0; i < frames.Length; i++)
                frames[i] = new short[] { 1000, -2000 };
            var input = new AudioInput();
            StartedEventArgs started = null;
            input.Started += e => started = e;
            var left = new List<double>();
            var right = new List<double>();

            bool stopped = Capture(input, frames, 2, left, right);

            Assert.True(stopped);
            Assert.Equal(44100, started.SamplesPerSecond);
            Assert.Equal(2, started.ChannelCount);
            Assert.True(left.Count >= 4410);
            Assert.Equal(left.Count, right.Count);
            Assert.All(left, v => Assert.Equal(1000, v));
            Assert.All(right, v => Assert.Equal(-2000, v));
        }

        /// <summary>
        /// 8-bit capture (unsigned bytes centred at 128) delivers its samples on the scale of 16-bit capture.
        /// </summary>
        [Fact]
        public void EightBitCaptureDeliversTheSamplesOnTheSixteenBitScale()
        {
            // Each 16-bit word of the file holds one 8-bit stereo frame: left 192, right 64.
            var frames = new short[4410][];
            for (int i = 0; i < frames.Length; i++)
                frames[i] = new short[] { 64 << 8 | 192 };
            var input = new AudioInput();
            input.BitsPerSample = 8;
            var left = new List<double>();
            var right = new List<double>();

            Capture(input, frames, 1, left, right);

            Assert.True(left.Count >= 4410);
            Assert.All(left, v => Assert.Equal(16384, v));
            Assert.All(right, v => Assert.Equal(-16384, v));
        }

        /// <summary>
        /// A stop asked for while the capture thread still initialises the devices (it waits for this thread to
        /// pump its messages) is kept: nothing is captured and the control stops.
        /// </summary>
        [Fact]
        public void AStopRequestedWhileTheDevicesInitialiseIsKept()
        {
            var frames = new short[4410][];
            for (int i = 0; i < frames.Length; i++)
                frames[i] = new short[] { 1000, -2000 };
            string wav = SignalFiles.Wav(frames, 2, 44100);
            Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_IN", wav);
            int blocks = 0;
            bool stopped = false;
            try
            {
                using (var form = new Form())
                {
                    var input = new AudioInput();
                    form.Controls.Add(input);
                    form.Show();
                    input.Stopped += () => stopped = true;
                    input.DataGenerated += e => Interlocked.Increment(ref blocks);

                    input.StartCaptureThread();
                    input.StopRequest();
                    Pump(() => stopped);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_IN", null);
                File.Delete(wav);
            }

            Assert.True(stopped);
            Assert.Equal(0, blocks);
        }

        /// <summary>
        /// Captures into left and right from the stand-in microphone fed with the frames, until 4410 left samples
        /// arrived, then asks the control to stop; returns whether it stopped.
        /// </summary>
        private static bool Capture(AudioInput input, short[][] frames, int channels, List<double> left, List<double> right)
        {
            string wav = SignalFiles.Wav(frames, channels, 44100);
            Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_IN", wav);
            bool stopped = false;
            try
            {
                using (var form = new Form())
                {
                    form.Controls.Add(input);
                    form.Show();
                    input.Stopped += () => stopped = true;
                    input.DataGenerated += e =>
                    {
                        lock (left)
                        {
                            left.AddRange(e.Samples[0]);
                            right.AddRange(e.Samples[1]);
                        }
                    };

                    input.StartCaptureThread();
                    Pump(() => { lock (left) return left.Count >= 4410; });
                    input.StopRequest();
                    Pump(() => stopped);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_IN", null);
                File.Delete(wav);
            }
            return stopped;
        }

        private static void Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
