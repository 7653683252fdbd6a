/*
 * Carries a snapshot of a frequency sine sweep's settings to change handlers: amplitude, start and
 * end frequency, duration, offset, enabled state and identifier.
 */
using System;

namespace Arction.WPF.SignalTools
{
	public class FrequencySineSweepChangedEventArgs : EventArgs
	{
		public double Amplitude;

		public double DurationMs;

		public bool Enabled;

		public double FrequencyFrom;

		public double FrequencyTo;

		public Guid Id;

		public double Offset;

		/// <summary>
		/// Offset comes before durationMs here; both are doubles, so swapped arguments compile
		/// without error.
		/// </summary>
		public FrequencySineSweepChangedEventArgs(double amplitude, bool enabled, double frequencyFrom, double frequencyTo, double offset, double durationMs, Guid id)
		{
			Amplitude = amplitude;
			Enabled = enabled;
			FrequencyFrom = frequencyFrom;
			FrequencyTo = frequencyTo;
			DurationMs = durationMs;
			Offset = offset;
			Id = id;
		}
	}
}
