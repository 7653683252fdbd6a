/*
 * Carries a random noise component's amplitude, offset, enabled state and identifier to handlers
 * of its change event.
 */
using System;

namespace Arction.WPF.SignalTools
{
	public class RandomNoiseChangedEventArgs : EventArgs
	{
		public double Amplitude;

		public bool Enabled;

		public Guid Id;

		public double Offset;

		public RandomNoiseChangedEventArgs(double amplitude, bool enabled, Guid id, double offset)
		{
			Amplitude = amplitude;
			Enabled = enabled;
			Id = id;
			Offset = offset;
		}
	}
}
