using System.Windows;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// <para>
	/// <see cref="DataGeneratedEventArgs"/> contains data for <see cref="IDataSource.DataGenerated"/> event.
	/// </para>
	/// </summary>
	public class DataGeneratedEventArgs
	{
		/// <summary>
		/// The arrays are stored as given, so the receiver sees any later changes the sender makes
		/// to them.
		/// </summary>
		public double[][] Samples;
		public double FirstSampleTimeStamp;
		public DataGeneratedStatus Status;

		public DataGeneratedEventArgs(double[][] samples, double firstSampleTimeStamp, DataGeneratedStatus status)
		{
			FirstSampleTimeStamp = firstSampleTimeStamp;
			Samples = samples;
			Status = status;
		}
	}

	/// <summary>
	/// <para>
	/// <see cref="StartedEventArgs"/> contains data for <see cref="IDataSource.DataGenerationStarted"/> event.
	/// </para>
	/// </summary>
	public class StartedEventArgs
	{
		/// <summary>
		/// The constructor takes samples per second first, unlike the field order here.
		/// </summary>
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

	/// <summary>
	/// <para>
	/// <see cref="MarkerReadEventArgs"/> contains data for <see cref="IDataSource.MarkerRead"/> event.
	/// </para>
	/// </summary>
	public class MarkerReadEventArgs
	{
		public int MarkerType;
		public double TimeStamp;

		/// <summary>
		/// Marker type is a plain integer; this class gives no meaning to its values.
		/// </summary>
		public MarkerReadEventArgs(int markerType, double timeStamp)
		{
			MarkerType = markerType;
			TimeStamp = timeStamp;
		}
	}
}
