using System;
using System.ComponentModel;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// <para>
	/// Triangle waveform component.
	/// </para>
	/// </summary>
	[Description("Triangle waveform component."), Serializable]
	public class TriangleComponent : IWaveFormComponent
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
		/// <summary>
		/// Share of each period given to one slope of the triangle, for example 0.5 splits the
		/// period evenly.
		/// </summary>
		internal double m_dSymmetry = 0.5;

		#endregion

		#region Constructors

		public TriangleComponent()
		{
			m_bIsModified = false;
			m_id = Guid.NewGuid();
		}

		/// <summary>
		/// <para>
		/// Copy constructor.
		/// </para>
		/// </summary>
		public TriangleComponent(TriangleComponent source)
		{
			m_bEnabled = source.m_bEnabled;
			m_dAmplitude = source.m_dAmplitude;
			m_dDelayMs = source.m_dDelayMs;
			m_dFrequency = source.m_dFrequency;
			m_dOffset = source.m_dOffset;
			m_dSymmetry = source.m_dSymmetry;
			m_bIsModified = false;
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
		/// Amplitude of triangle component.
		/// </para>
		/// </summary>
		[Description("Amplitude of triangle component.")]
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
		///	Offset of triangle component.
		/// </para>
		/// </summary>
		[Description("Offset of triangle component.")]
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
		///Delay of triangle component in ms.
		/// </para>
		/// </summary>
		[Description("Delay of triangle component in ms.")]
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
		///Frequency of triangle componentms.
		/// </para>
		/// </summary>
		[Description("Frequency of triangle componentms.")]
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
		///Is the triangle component included in calculation of the output signal.
		/// </para>
		/// </summary>
		[Description("Is the triangle component included in calculation of the output signal.")]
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

		/// <summary>
		/// <para>
		/// Triangle wave symmetry. Valid range is 0...1.
		/// </para>
		/// </summary>
		[Description("Triangle wave symmetry. Valid range is 0...1.")]
		public double Symmetry
		{
			get { return m_dSymmetry; }
			set
			{
				// Out-of-range values are clamped, not rejected: 1.7 is stored as 1 and -0.2 as 0,
				// and the event still fires.
				if (value > 1) value = 1;
				if (value < 0) value = 0;
				m_dSymmetry = value;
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
				var eventArgs = new TriangleChangedEventArgs(m_dAmplitude, m_dDelayMs, m_bEnabled, m_dFrequency, m_dOffset, m_id, m_dSymmetry);
				PropertyChanged(this, eventArgs);
			}
		}

		#endregion

		#region IWaveFormComponent Members

		public IWaveFormComponent CreateCopy()
		{
			return new TriangleComponent(this);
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
	/// Holds a snapshot of all triangle values at the moment of the change; later edits to the
	/// component do not alter it.
	/// </summary>
	public class TriangleChangedEventArgs : EventArgs
	{
		public double Amplitude;
		public double DelayMs;
		public bool Enabled;
		public double Frequency;
		public Guid Id;
		public double Offset;
		public double Symmetry;

		public TriangleChangedEventArgs(double amplitude, double delayMs, bool enabled, double frequency, double offset,
			Guid id, double symmetry)
		{
			Amplitude = amplitude;
			DelayMs = delayMs;
			Enabled = enabled;
			Frequency = frequency;
			Offset = offset;
			Id = id;
			Symmetry = symmetry;
		}
	}
}
