using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Arction.SignalTools.Tests
{
    public class SignalReaderTests
    {
        private static int[][] Frames(int count)
        {
            var frames = new int[count][];
            for (int i = 0; i < count; i++)
                frames[i] = new[] { i, -3 * i };
            return frames;
        }

        [Fact]
        public void ReadAllDataReadsAWavFile()
        {
            var frames = new short[500][];
            for (int i = 0; i < frames.Length; i++)
                frames[i] = new[] { (short)i, (short)(-2 * i) };
            string path = SignalFiles.Wav(frames, 2, 8000);
            using (var reader = new SignalReader())
            {
                int channels, rate;
                double[][] samples;
                SignalReader.Marker[] markers;

                Assert.Equal(SignalReader.OpenResult.OK, reader.ReadAllData(path, out channels, out rate, out samples, out markers));

                Assert.Equal(2, channels);
                Assert.Equal(8000, rate);
                Assert.Empty(markers);
                Assert.Equal(500, samples[0].Length);
                for (int i = 0; i < 500; i++)
                {
                    Assert.Equal(i, samples[0][i]);
                    Assert.Equal(-2 * i, samples[1][i]);
                }
            }
            File.Delete(path);
        }

        [Fact]
        public void ReadAllDataReadsASidFileWithAMarker()
        {
            string path = SignalFiles.Sid(Frames(100), 2, 400, 80, 7);
            using (var reader = new SignalReader())
            {
                int channels, rate;
                double[][] samples;
                SignalReader.Marker[] markers;

                Assert.Equal(SignalReader.OpenResult.OK, reader.ReadAllData(path, out channels, out rate, out samples, out markers));

                Assert.Equal(2, channels);
                Assert.Equal(400, rate);
                Assert.Equal(100, samples[0].Length);
                Assert.Equal(99, samples[0][99]);
                Assert.Equal(-3 * 80, samples[1][80]);
                Assert.Single(markers);
                Assert.Equal(7, markers[0].Type);
                Assert.Equal(81 / 400.0, markers[0].TimeStamp, 1e-12);
            }
            File.Delete(path);
        }

        /// <summary>
        /// Streams a .sid file in real time from the point behind the licence check (StartReading, what
        /// IsReaderEnabled calls for a licensed reader): data, the marker, end of file and, when looping,
        /// the file again from its start.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StreamingASidFileRaisesDataMarkersAndEndOfFile(bool looping)
        {
            string path = SignalFiles.Sid(Frames(100), 2, 2000, 40, 9);
            var channel0 = new List<double>();
            var markers = new List<MarkerReadEventArgs>();
            double firstTimeStamp = -1;
            int endOfFiles = 0;
            var stopped = new ManualResetEventSlim();
            using (var reader = new SignalReader())
            {
                reader.OutputInterval = 1;
                reader.IsLooping = looping;
                reader.DataGenerated += e =>
                {
                    lock (channel0)
                    {
                        if (firstTimeStamp < 0)
                            firstTimeStamp = e.FirstSampleTimeStamp;
                        channel0.AddRange(e.Samples[0]);
                    }
                };
                reader.MarkerRead += e => markers.Add(e);
                reader.EndOfFile += () => Interlocked.Increment(ref endOfFiles);
                reader.Stopped += () => stopped.Set();

                Assert.Equal(SignalReader.OpenResult.OK, reader.OpenFile(path));
                Assert.Equal(2, reader.ChannelCount);
                Assert.Equal(100, reader.Length);
                reader.StartReading();

                if (looping)
                {
                    SpinWait.SpinUntil(() => Volatile.Read(ref endOfFiles) >= 2, 10000);
                    reader.StopRequest();
                }
                Assert.True(stopped.Wait(10000));
            }

            Assert.Equal(1 / 2000.0, firstTimeStamp, 1e-12);
            Assert.Equal(9, markers[0].MarkerType);
            Assert.Equal(41 / 2000.0, markers[0].TimeStamp, 1e-12);
            if (looping)
            {
                Assert.True(endOfFiles >= 2);
                Assert.True(channel0.Count >= 200);
                for (int i = 0; i < 200; i++)
                    Assert.Equal(i % 100, channel0[i]);
                Assert.True(markers.Count >= 2);
            }
            else
            {
                Assert.Equal(1, endOfFiles);
                Assert.Equal(100, channel0.Count);
                for (int i = 0; i < 100; i++)
                    Assert.Equal(i, channel0[i]);
                Assert.Single(markers);
            }
            File.Delete(path);
        }

        /// <summary>
        /// ReadAllData while the reader streams is refused and leaves the streaming file open: the stream goes on
        /// to its end. The first read is 300 ms after the start, well after ReadAllData has returned.
        /// </summary>
        [Fact]
        public void ReadAllDataWhileStreamingIsRefusedAndTheStreamGoesOn()
        {
            string path = SignalFiles.Sid(Frames(100), 2, 2000, -1, 0);
            var channel0 = new List<double>();
            var stopped = new ManualResetEventSlim();
            using (var reader = new SignalReader())
            {
                reader.OutputInterval = 300;
                reader.DataGenerated += e => { lock (channel0) channel0.AddRange(e.Samples[0]); };
                reader.Stopped += () => stopped.Set();
                Assert.Equal(SignalReader.OpenResult.OK, reader.OpenFile(path));
                reader.StartReading();

                int channels, rate;
                double[][] samples;
                SignalReader.Marker[] markers;
                Assert.Equal(SignalReader.OpenResult.SignalReaderRunning, reader.ReadAllData(path, out channels, out rate, out samples, out markers));
                Assert.NotNull(typeof(SignalReader).GetField("m_binaryReader", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(reader));

                Assert.True(stopped.Wait(10000));
            }

            Assert.Equal(100, channel0.Count);
            File.Delete(path);
        }

        [Fact]
        public void FilesWithABadHeaderAreRefused()
        {
            var frames = new[] { new short[] { 1, 2 }, new short[] { 3, 4 } };
            string floatWav = SignalFiles.Wav(frames, 2, 8000, 3);
            string noChannels = SignalFiles.Sid(new int[0][], 0, 1000, -1, 0);
            string unknown = SignalFiles.TempPath(".xyz");
            File.WriteAllBytes(unknown, new byte[64]);
            using (var reader = new SignalReader())
            {
                Assert.Equal(SignalReader.OpenResult.UnknownWaveFormat, reader.OpenFile(floatWav));
                Assert.Equal(SignalReader.OpenResult.FileNotAccessible, reader.OpenFile(noChannels));
                Assert.Equal(SignalReader.OpenResult.UnknownExtension, reader.OpenFile(unknown));
                Assert.Equal(SignalReader.OpenResult.FileNotAccessible, reader.OpenFile(unknown + ".missing.wav"));

                reader.FileName = floatWav;
                reader.StartReading();
                Assert.False(reader.IsReaderEnabled);
            }
            File.Delete(floatWav);
            File.Delete(noChannels);
            File.Delete(unknown);
        }

        [Fact]
        public void TheLicenceCheckStaysInForce()
        {
            using (var reader = new SignalReader("any key"))
            using (var input = new AudioInput("any key"))
            {
                Assert.Throws<App.TriangleEditors.LicenseException>(() => reader.IsReaderEnabled = true);
                Assert.Throws<App.TriangleEditors.LicenseException>(() => input.IsInputEnabled = true);
                Assert.False(reader.IsReaderEnabled);
                Assert.False(input.IsInputEnabled);
            }
        }
    }
}
