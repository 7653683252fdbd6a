using System;
using System.ComponentModel;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// <para>
	/// Sine waveform component.
	/// </para>
	/// </summary>
	[Description("Sine waveform component."), Serializable]
	public class SineComponent : IWaveFormComponent
	{
		#region Fields

		/// <summary>
		/// Set by every property setter except Id and cleared only by IsModified, so it records
		/// whether anything changed since the last poll.
		/// </summary>
		private bool m_bIsModified;
		private Guid m_id;
		internal double m_dAmplitude = 10;
		internal double m_dOffset = 0;
		internal double m_dDelayMs = 0;
		internal double m_dFrequency = 10;
		internal bool m_bEnabled = true;

		#endregion

		#region Constructors

		public SineComponent()
		{
			m_bIsModified = false;
			m_id = Guid.NewGuid();
		}

		/// <summary>
		/// <para>
		/// Copy constructor.
		/// </para>
		/// </summary>
		public SineComponent(SineComponent source)
		{
			m_bEnabled = source.m_bEnabled;
			// A fresh copy starts unmodified even if the source had pending changes.
			m_bIsModified = false;
			m_dAmplitude = source.m_dAmplitude;
			m_dDelayMs = source.m_dDelayMs;
			m_dFrequency = source.m_dFrequency;
			m_dOffset = source.m_dOffset;
			// The copy keeps the same Id as the source, so a copy and its original cannot be told
			// apart by Id.
			m_id = source.m_id;
		}

		#endregion

		#region Events

		public event ChangedEventHandler PropertyChanged;

		#endregion

		#region Public properties

		public Guid Id
		{
			get { return m_id; }
			// Changing Id raises the event but does not set the modified flag, so IsModified does
			// not report an Id change.
			set
			{
				m_id = value;
				PropertyChangedInvokeEvent();
			}
		}

		/// <summary>
		/// <para>
		/// Amplitude of sine component.
		/// </para>
		/// </summary>
		[Description("Amplitude of sine component.")]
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

		/// <summary>
		/// <para>
		///	Offset of sine component.
		/// </para>
		/// </summary>
		[Description("Offset of sine component.")]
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

		/// <summary>
		/// <para>
		///Delay of sine component in ms.
		/// </para>
		/// </summary>
		[Description("Delay of sine component in ms.")]
		public double DelayMs
		{
			get { return m_dDelayMs; }
			set
			{
				m_dDelayMs = value;
				m_bIsModified = true;
				PropertyChangedInvokeEvent();
			}
		}

		/// <summary>
		/// <para>
		///Frequency of sine component.
		/// </para>
		/// </summary>
		[Description("Frequency of sine component.")]
		public double Frequency
		{
			get { return m_dFrequency; }
			set
			{
				m_dFrequency = value;
				m_bIsModified = true;
				PropertyChangedInvokeEvent();
			}
		}

		/// <summary>
		/// <para>
		///Is the sine component included in calculation of the output signal.
		/// </para>
		/// </summary>
		[Description("Is the sine component included in calculation of the output signal.")]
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

		#endregion

		#region Private methods

		/// <summary>
		/// <para>
		/// Invoke PropertyChanged event.
		/// </para>
		/// </summary>
		private void PropertyChangedInvokeEvent()
		{
			// With no subscribers no event data is built; every change is sent with all current
			// values, not just the one that changed.
			if (PropertyChanged != null)
			{
				var eventArgs = new SineChangedEventArgs(m_dAmplitude, m_dDelayMs, m_bEnabled, m_dFrequency, m_dOffset, m_id);
				PropertyChanged(this, eventArgs);
			}
		}

		#endregion

		#region IWaveFormComponent Members

		public IWaveFormComponent CreateCopy()
		{
			return new SineComponent(this);
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// <para>
		/// Is the modified properties. Reseting the value to false.
		/// </para>
		/// </summary>
		/// <returns></returns>
		internal bool IsModified()
		{
			// Reading the flag also clears it, so a second call returns false until another
			// property is set.
			var b = m_bIsModified;
			m_bIsModified = false;
			return b;
		}

		public override string ToString()
		{
			// Always returns an empty string, so any display that relies on ToString shows
			// nothing.
			return "";
		}

		#endregion
	}

	/// <summary>
	/// Holds a snapshot of all sine values at the moment of the change; later edits to the
	/// component do not alter it.
	/// </summary>
	public class SineChangedEventArgs : EventArgs
	{
		public double Amplitude;
		public double DelayMs;
		public bool Enabled;
		public double Frequency;
		public Guid Id;
		public double Offset;

		public SineChangedEventArgs(double amplitude, double delayMs, bool enabled, double frequency, double offset, Guid id)
		{
			Amplitude = amplitude;
			DelayMs = delayMs;
			Enabled = enabled;
			Frequency = frequency;
			Offset = offset;
			Id = id;
		}
	}
}
