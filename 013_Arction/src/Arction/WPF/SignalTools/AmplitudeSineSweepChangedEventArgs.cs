/*
 * Carries a snapshot of an amplitude sine sweep's settings to change handlers: start and end
 * amplitude, frequency, duration, offset, enabled state and identifier, as public fields that the
 * constructor sets.
 */
using System;

namespace Arction.WPF.SignalTools
{
	public class AmplitudeSineSweepChangedEventArgs : EventArgs
	{
		public double AmplitudeFrom;

		public double AmplitudeTo;

		public double DurationMs;

		public bool Enabled;

		public double Frequency;

		public Guid Id;

		public double Offset;

		/// <summary>
		/// Parameter order puts offset before durationMs, so callers that swap these two doubles
		/// still compile.
		/// </summary>
		public AmplitudeSineSweepChangedEventArgs(double amplitudeFrom, double amplitudeTo, bool enabled, double frequency, double offset, double durationMs, Guid id)
		{
			AmplitudeFrom = amplitudeFrom;
			AmplitudeTo = amplitudeTo;
			Enabled = enabled;
			Frequency = frequency;
			DurationMs = durationMs;
			Offset = offset;
			Id = id;
		}
	}
}
