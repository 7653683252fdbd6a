using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Arction.SignalTools.Tests
{
    public class AudioOutputTests
    {
        /// <summary>
        /// Plays samples into the stand-in sound card (SharpDX.DirectSound stand-in, speaker written to a WAV file)
        /// from the point behind the licence check: what AddSamples does for a licensed, enabled control (set up the
        /// sound buffer on the UI thread, start the playback thread, queue interleaved 16-bit samples). The type's
        /// first use runs 003's InitDirectX over the kernel32 and DirectX-file stand-ins (needs MONO_IOMAP=all).
        /// </summary>
        [Fact]
        public void QueuedSamplesArePlayedIntoTheSoundCard()
        {
            string wav = SignalFiles.TempPath(".wav");
            Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_OUT", wav);
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            var queued = new short[22050];
            for (int i = 0; i < queued.Length; i++)
                queued[i] = (short)(i % 2 == 0 ? i / 2 : -(i / 2));
            bool stopped = false;
            byte[] played;
            try
            {
                using (var form = new Form())
                {
                    var output = new AudioOutput();
                    form.Controls.Add(output);
                    form.Show();
                    output.Stopped += () => stopped = true;

                    Assert.True((bool)typeof(AudioOutput).GetMethod("StartPlaybackThread", Private).Invoke(output, null));
                    output.stopRequested = false;
                    var play = (ThreadStart)Delegate.CreateDelegate(typeof(ThreadStart), output, typeof(AudioOutput).GetMethod("PlaybackThread", Private));
                    new Thread(play).Start();
                    lock (typeof(AudioOutput).GetField("m_mutex", Private).GetValue(output))
                    {
                        Array.Copy(queued, (short[])typeof(AudioOutput).GetField("m_sampleS16", Private).GetValue(output), queued.Length);
                        typeof(AudioOutput).GetField("m_samplesPendingCount", Private).SetValue(output, queued.Length);
                    }

                    Pump(() => File.Exists(wav) && new FileInfo(wav).Length >= 44 + queued.Length * 2);
                    output.StopRequest();
                    Pump(() => stopped);
                }
                played = File.ReadAllBytes(wav);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTSOUND_STANDIN_OUT", null);
                File.Delete(wav);
            }

            Assert.True(stopped);
            Assert.Equal(2, BitConverter.ToInt16(played, 22));
            Assert.Equal(44100, BitConverter.ToInt32(played, 24));
            Assert.Equal(16, BitConverter.ToInt16(played, 34));
            Assert.True(played.Length >= 44 + queued.Length * 2);
            for (int i = 0; i < queued.Length; i++)
                Assert.Equal(queued[i], BitConverter.ToInt16(played, 44 + i * 2));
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
