/*
 * Holds the settings of a sine sweep that keeps amplitude constant while frequency moves from a
 * start to an end value over a duration. Every public setter stores its value and raises
 * PropertyChanged with a full snapshot of all fields. All setters except Id also mark the
 * component modified. Internal code polls TakeModifiedFlag to learn whether anything was edited
 * since its last poll. Copies keep the source's Id but start unmodified and without subscribers.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Arction.WPF.SignalTools
{
	[Serializable]
	[System.ComponentModel.Description("Sine frequency sweep waveform component. Runs with constant amplitude, from frequency to another, during given duration.")]
	public class FrequencySineSweepComponent : IWaveFormComponent
	{
		/// <summary>
		/// Defaults give a 10-unit amplitude sweeping from 0 to 10000 over 5000 ms, with zero
		/// offset and enabled.
		/// </summary>
		internal double m_dAmplitude = 10.0;

		internal double m_dOffset = 0.0;

		internal double m_dDurationMs = 5000.0;

		internal double m_dFrequencyFrom = 0.0;

		internal double m_dFrequencyTo = 10000.0;

		internal bool m_bEnabled = true;

		private ChangedEventHandler m_propertyChanged = null;

		/// <summary>
		/// Set by every setter except Id. Cleared by both constructors and by TakeModifiedFlag.
		/// </summary>
		private bool m_bIsModified;

		private Guid m_id;

		/// <summary>
		/// Changing Id raises the event but leaves the modified flag untouched, so TakeModifiedFlag
		/// does not report identity changes.
		/// </summary>
		public Guid Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("Amplitude of sine.")]
		public double Amplitude
		{
			get
			{
				return m_dAmplitude;
			}
			set
			{
				m_dAmplitude = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("Offset of sine sweep")]
		public double Offset
		{
			get
			{
				return m_dOffset;
			}
			set
			{
				m_dOffset = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("Duration of sine sweep in ms. Runs from starting frequency to end frequency during this duration.")]
		public double DurationMs
		{
			get
			{
				return m_dDurationMs;
			}
			set
			{
				m_dDurationMs = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("Start frequency of sine sweep.")]
		public double FrequencyFrom
		{
			get
			{
				return m_dFrequencyFrom;
			}
			set
			{
				m_dFrequencyFrom = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("End frequency of sine sweep.")]
		public double FrequencyTo
		{
			get
			{
				return m_dFrequencyTo;
			}
			set
			{
				m_dFrequencyTo = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		[System.ComponentModel.Description("Is the sweep component included in calculation of the output signal.")]
		public bool Enabled
		{
			get
			{
				return m_bEnabled;
			}
			set
			{
				m_bEnabled = value;
				m_bIsModified = true;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Add and remove use a compare-and-swap loop. Each pass reads the current delegate, builds
		/// a combined or reduced one, and stores it only if the field still holds what was read. If
		/// another thread changed the field in between, the loop retries with the newer value.
		/// </summary>
		public event ChangedEventHandler PropertyChanged
		{
			add
			{
				ChangedEventHandler changedEventHandler = this.m_propertyChanged;
				ChangedEventHandler changedEventHandler2;
				do
				{
					changedEventHandler2 = changedEventHandler;
					ChangedEventHandler value2 = (ChangedEventHandler)Delegate.Combine(changedEventHandler2, value);
					changedEventHandler = Interlocked.CompareExchange(ref this.m_propertyChanged, value2, changedEventHandler2);
				}
				while (changedEventHandler != changedEventHandler2);
			}
			remove
			{
				ChangedEventHandler changedEventHandler = this.m_propertyChanged;
				ChangedEventHandler changedEventHandler2;
				do
				{
					changedEventHandler2 = changedEventHandler;
					ChangedEventHandler value2 = (ChangedEventHandler)Delegate.Remove(changedEventHandler2, value);
					changedEventHandler = Interlocked.CompareExchange(ref this.m_propertyChanged, value2, changedEventHandler2);
				}
				while (changedEventHandler != changedEventHandler2);
			}
		}

		/// <summary>
		/// Sends the values as they are after the assignment, including fields the setter did not
		/// change. Without subscribers, no argument object is built.
		/// </summary>
		private void RaisePropertyChanged()
		{
			if (this.m_propertyChanged != null)
			{
				FrequencySineSweepChangedEventArgs e = new FrequencySineSweepChangedEventArgs(m_dAmplitude, m_bEnabled, m_dFrequencyFrom, m_dFrequencyTo, m_dOffset, m_dDurationMs, m_id);
				this.m_propertyChanged(this, e);
			}
		}

		public FrequencySineSweepComponent()
		{
			m_bIsModified = false;
			m_id = Guid.NewGuid();
		}

		/// <summary>
		/// The copy shares the source's Id, so both report the same identity in change events. The
		/// copy starts unmodified, and m_propertyChanged keeps its null initializer, so source
		/// subscribers are not carried over.
		/// </summary>
		public FrequencySineSweepComponent(FrequencySineSweepComponent source)
		{
			m_bEnabled = source.m_bEnabled;
			m_bIsModified = false;
			m_dAmplitude = source.m_dAmplitude;
			m_dFrequencyFrom = source.m_dFrequencyFrom;
			m_dFrequencyTo = source.m_dFrequencyTo;
			m_dOffset = source.m_dOffset;
			m_dDurationMs = source.m_dDurationMs;
			m_id = source.m_id;
		}

		public IWaveFormComponent CreateCopy()
		{
			return new FrequencySineSweepComponent(this);
		}

		/// <summary>
		/// Reads and clears in one call. For example, setting Amplitude and then Offset followed by
		/// two calls returns true and then false.
		/// </summary>
		internal bool TakeModifiedFlag()
		{
			bool result = m_bIsModified;
			m_bIsModified = false;
			return result;
		}

		public override string ToString()
		{
			return "";
		}
	}
}
