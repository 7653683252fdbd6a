using System;
using System.ComponentModel;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// Sine whose amplitude runs linearly from AmplitudeFrom to AmplitudeTo during DurationMs, then starts again.
	/// </summary>
	[Serializable]
	[Description("Sine amplitude sweep waveform component. Runs with constant frequency, from amplitude to another, during given duration.")]
	public class AmplitudeSineSweepComponent : IWaveFormComponent
	{
		internal double m_dAmplitudeFrom = 0.0;
		internal double m_dAmplitudeTo = 10.0;
		internal double m_dFrequency = 10.0;
		internal double m_dOffset = 0.0;
		internal double m_dDurationMs = 5000.0;
		internal bool m_bEnabled = true;
		private bool m_bIsModified;
		private Guid m_id;

		public AmplitudeSineSweepComponent()
		{
			m_bIsModified = false;
			m_id = Guid.NewGuid();
		}

		public AmplitudeSineSweepComponent(AmplitudeSineSweepComponent source)
		{
			m_bEnabled = source.m_bEnabled;
			m_bIsModified = false;
			m_dAmplitudeFrom = source.m_dAmplitudeFrom;
			m_dAmplitudeTo = source.m_dAmplitudeTo;
			m_dFrequency = source.m_dFrequency;
			m_dOffset = source.m_dOffset;
			m_dDurationMs = source.m_dDurationMs;
			m_id = source.m_id;
		}

		public event ChangedEventHandler PropertyChanged;

		public Guid Id
		{
			get { return m_id; }
			set
			{
				m_id = value;
				RaisePropertyChanged();
			}
		}

		[Description("Start amplitude of sine sweep.")]
		public double AmplitudeFrom
		{
			get { return m_dAmplitudeFrom; }
			set
			{
				m_dAmplitudeFrom = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		[Description("End amplitude of sine sweep.")]
		public double AmplitudeTo
		{
			get { return m_dAmplitudeTo; }
			set
			{
				m_dAmplitudeTo = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		[Description("Frequency of sine.")]
		public double Frequency
		{
			get { return m_dFrequency; }
			set
			{
				m_dFrequency = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		[Description("Offset of sine sweep")]
		public double Offset
		{
			get { return m_dOffset; }
			set
			{
				m_dOffset = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		[Description("Duration of sine sweep in ms. Runs from starting amplitude to end amplitude during this duration.")]
		public double DurationMs
		{
			get { return m_dDurationMs; }
			set
			{
				m_dDurationMs = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		[Description("Is the sweep component included in calculation of the output signal.")]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set
			{
				m_bEnabled = value;
				m_bIsModified = true;
				RaisePropertyChanged();
			}
		}

		private void RaisePropertyChanged()
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new AmplitudeSineSweepChangedEventArgs(m_dAmplitudeFrom, m_dAmplitudeTo, m_bEnabled, m_dFrequency, m_dOffset, m_dDurationMs, m_id));
			}
		}

		public IWaveFormComponent CreateCopy()
		{
			return new AmplitudeSineSweepComponent(this);
		}

		/// <summary>
		/// Returns whether a setting changed since the last call and clears the flag.
		/// </summary>
		internal bool ConsumeModifiedFlag()
		{
			bool result = m_bIsModified;
			m_bIsModified = false;
			return result;
		}
	}
}
