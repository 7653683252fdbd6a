using System;
using System.ComponentModel;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// <para>
	/// Random noise waveform component: uniform noise within ±Amplitude around Offset.
	/// </para>
	/// </summary>
	[Description("Random noise waveform component."), Serializable]
	public class RandomNoiseComponent : IWaveFormComponent
	{
		#region Fields

		private bool m_bIsModified;
		private Guid m_id;
		internal double m_dAmplitude = 10;
		internal double m_dOffset = 0;
		internal bool m_bEnabled = true;

		#endregion

		#region Constructors

		public RandomNoiseComponent()
		{
			m_bIsModified = false;
			m_id = Guid.NewGuid();
		}

		/// <summary>
		/// <para>
		/// Copy constructor.
		/// </para>
		/// </summary>
		public RandomNoiseComponent(RandomNoiseComponent source)
		{
			m_bEnabled = source.m_bEnabled;
			m_bIsModified = false;
			m_dAmplitude = source.m_dAmplitude;
			m_dOffset = source.m_dOffset;
			m_id = source.m_id;
		}

		#endregion

		public event ChangedEventHandler PropertyChanged;

		public Guid Id
		{
			get { return m_id; }
			set
			{
				m_id = value;
				PropertyChangedInvokeEvent();
			}
		}

		[Description("Amplitude of random noise component.")]
		public double Amplitude
		{
			get { return m_dAmplitude; }
			set
			{
				m_dAmplitude = value;
				m_bIsModified = true;
				PropertyChangedInvokeEvent();
			}
		}

		[Description("Offset of random noise component.")]
		public double Offset
		{
			get { return m_dOffset; }
			set
			{
				m_dOffset = value;
				m_bIsModified = true;
				PropertyChangedInvokeEvent();
			}
		}

		[Description("Is the random noise component included in calculation of the output signal.")]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set
			{
				m_bEnabled = value;
				m_bIsModified = true;
				PropertyChangedInvokeEvent();
			}
		}

		private void PropertyChangedInvokeEvent()
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new RandomNoiseChangedEventArgs(m_dAmplitude, m_bEnabled, m_id, m_dOffset));
			}
		}

		public IWaveFormComponent CreateCopy()
		{
			return new RandomNoiseComponent(this);
		}

		/// <summary>
		/// Returns whether a property changed since the last call and clears the flag.
		/// </summary>
		internal bool ConsumeModifiedFlag()
		{
			var b = m_bIsModified;
			m_bIsModified = false;
			return b;
		}

		/// <summary>
		/// One noise sample: Offset plus a value drawn evenly from -Amplitude to +Amplitude.
		/// </summary>
		internal double GetRandomNoiseValue(Random random)
		{
			return m_dOffset + m_dAmplitude * (2.0 * random.NextDouble() - 1.0);
		}
	}
}
