using System;

namespace SampleDataBlockSeriesDemo
{
    /// <summary>
    /// Makes the samples the chart windows draw: random noise, an EEG-like or an ECG-like signal
    /// (by DataType), for any number of channels at the chosen sampling frequency. The signal of a
    /// channel is a function of the sample's index, so consecutive blocks join up; one provider
    /// serves every chart window, each on its own thread.
    /// </summary>
    public class DataProvider
    {
        private readonly Random _random = new Random();

        public DataType DataType { get; set; } = DataType.Random;

        /// <summary>
        /// Returns samples[channel][i] for the samples firstSampleIndex .. firstSampleIndex +
        /// count - 1 of each channel, in about -1 .. 1.
        /// </summary>
        public float[][] GetSamples(int channelCount, long firstSampleIndex, int count, double samplingFrequency)
        {
            var samples = new float[channelCount][];
            lock (_random)
            {
                for (int channel = 0; channel < channelCount; channel++)
                {
                    samples[channel] = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        double t = (firstSampleIndex + i) / samplingFrequency;
                        double noise = _random.NextDouble() * 2 - 1;
                        samples[channel][i] = (float)(DataType == DataType.EEG ? Eeg(channel, t) + 0.1 * noise
                            : DataType == DataType.ECG ? Ecg(channel, t) + 0.02 * noise
                            : noise);
                    }
                }
            }
            return samples;
        }

        /// <summary>
        /// Theta (6 Hz), alpha (10 Hz) and beta (20 Hz) waves, shifted in phase from channel to
        /// channel, the alpha waxing and waning every 4 s.
        /// </summary>
        private static double Eeg(int channel, double t)
        {
            double phase = channel * 0.7;
            double alpha = 0.5 * (1 + Math.Sin(2 * Math.PI * 0.25 * t + phase)) * Math.Sin(2 * Math.PI * 10 * t + phase);
            return 0.3 * Math.Sin(2 * Math.PI * 6 * t + 2 * phase) + 0.4 * alpha + 0.15 * Math.Sin(2 * Math.PI * 20 * t + 3 * phase);
        }

        /// <summary>
        /// A heartbeat at 72 beats a minute: P wave, QRS complex and T wave, each a Gaussian
        /// bump; channels are spread over the beat like leads of one recording.
        /// </summary>
        private static double Ecg(int channel, double t)
        {
            const double beat = 60.0 / 72;
            double x = (t + channel * 0.01) % beat;
            return Bump(x, 0.16, 0.025, 0.12) - Bump(x, 0.26, 0.01, 0.1) + Bump(x, 0.28, 0.012, 1.0)
                - Bump(x, 0.30, 0.01, 0.2) + Bump(x, 0.48, 0.04, 0.25);
        }

        private static double Bump(double x, double center, double width, double height)
        {
            double d = (x - center) / width;
            return height * Math.Exp(-d * d / 2);
        }
    }
}
