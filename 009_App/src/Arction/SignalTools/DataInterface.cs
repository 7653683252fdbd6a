/*
 * Plain holders of event data: a batch of generated samples with the timestamp of its first sample
 * and a status, the sample rate, bit depth and channel count given at start, and a marker's type
 * and time. Each constructor assigns its arguments to public fields.
 */
using System.Windows.Forms;

namespace Arction.SignalTools
{
	//=====================================================================
	public class DataGeneratedEventArgs
	{
		public double FirstSampleTimeStamp;
		/// <summary>
		/// Stored as passed, so the receiver sees the same jagged array the sender created, not a
		/// copy.
		/// </summary>
		public double[][] Samples;
		public DataGeneratedStatus Status;

		public DataGeneratedEventArgs(double[][] samples, double firstSampleTimeStamp, DataGeneratedStatus status)
		{
			FirstSampleTimeStamp = firstSampleTimeStamp;
			Samples = samples;
			Status = status;
		}
	}

	//=====================================================================
	public class StartedEventArgs
	{
		public int BitsPerSample;
		public int ChannelCount;
		public double SamplesPerSecond;

		public StartedEventArgs(double samplesPerSecond, int bitsPerSample, int channelCount)
		{
			BitsPerSample = bitsPerSample;
			ChannelCount = channelCount;
			SamplesPerSecond = samplesPerSecond;
		}
	}
	//=====================================================================
	public class MarkerReadEventArgs
	{
		public int MarkerType;
		public double TimeStamp;
		public MarkerReadEventArgs(int markerType, double timeStamp)
		{
			MarkerType = markerType;
			TimeStamp = timeStamp;
		}
	}
}
