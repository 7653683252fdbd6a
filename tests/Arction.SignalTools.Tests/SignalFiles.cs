using System.IO;

namespace Arction.SignalTools.Tests
{
    /// <summary>Writes the small signal files the tests read.</summary>
    internal static class SignalFiles
    {
        internal static string TempPath(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "signaltools-test-" + Path.GetRandomFileName() + extension);
        }

        /// <summary>PCM WAV, 16 bits, channels interleaved; frames[i][c] is frame i of channel c.</summary>
        internal static string Wav(short[][] frames, int channels, int rate, short formatCode = 1)
        {
            string path = TempPath(".wav");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                int dataBytes = frames.Length * channels * 2;
                w.Write("RIFF".ToCharArray()); w.Write(36 + dataBytes); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
                w.Write(formatCode); w.Write((short)channels); w.Write(rate); w.Write(rate * channels * 2);
                w.Write((short)(channels * 2)); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(dataBytes);
                foreach (short[] frame in frames)
                    foreach (short value in frame)
                        w.Write(value);
            }
            return path;
        }

        /// <summary>
        /// .sid file: int32 channel count, double rate, then int32 values interleaved by channel; a marker is one
        /// int32 0x7FFFFF00 | type written before frame markerBeforeFrame.
        /// </summary>
        internal static string Sid(int[][] frames, int channels, double rate, int markerBeforeFrame, int markerType)
        {
            string path = TempPath(".sid");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(channels);
                w.Write(rate);
                for (int i = 0; i < frames.Length; i++)
                {
                    if (i == markerBeforeFrame)
                        w.Write(0x7FFFFF00 | markerType);
                    foreach (int value in frames[i])
                        w.Write(value);
                }
            }
            return path;
        }
    }
}
