/*
 * Keeps weak references to receivers registered through K.F and removed through K.H, so a receiver
 * can be garbage collected without unregistering. NotifyReceivers calls OEC on each receiver that
 * is still alive. The list is locked for add, remove and copy, and NotifyReceivers iterates over a
 * copy, so a receiver may unregister during its own callback.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using A;

namespace Arction.WinForms.Charting
{
	#region TYPE UiSettings
	/// <summary>Base class for all class UI-based settings</summary>
	[Serializable]
	public class UiSettings : K, System.IDisposable
	{
		[NonSerialized]
		private System.Collections.Generic.List<WeakReference> m_lstReceivers = new List<WeakReference>();

		/// <summary>Constructor</summary>
		protected UiSettings()
		{
		}

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose</summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && m_lstReceivers != null)
			{
				lock (m_lstReceivers)
					m_lstReceivers.Clear();
			}
			m_lstReceivers = null;
		}

		#endregion

		[OnDeserialized()]
		private void OnDeserialized(StreamingContext sc)
		{
			if (m_lstReceivers != null)
				m_lstReceivers.Clear();
			// The list is not serialized, so deserialization leaves it null and a fresh one is
			// created here.
			m_lstReceivers = new List<WeakReference>();
		}

		#region IUiSettingsMediator Members
		void K.F(F receiver)
		{
			lock(m_lstReceivers)
			{
				// There is no duplicate check: registering one receiver twice adds two entries, so
				// it is notified twice until H has removed both.
				m_lstReceivers.Add(new WeakReference(receiver));
			}
		}
		bool K.H(F receiver)
		{
			lock (m_lstReceivers)
			{
				WeakReference wr = null;
				for (int i = 0; i < m_lstReceivers.Count; i++)
				{
					wr = m_lstReceivers[i];
					// Entries whose target was collected have a null Target and never match, so
					// they stay in the list.
					if (wr.Target == receiver)
					{
						m_lstReceivers.RemoveAt(i);
						wr.Target = null;
						return true;
					}
					wr = null;
				}
			}
			return false;
		}
		#endregion

		internal void NotifyReceivers()
		{
			WeakReference[] receivers;
			lock (m_lstReceivers)
			{
				receivers = m_lstReceivers.ToArray();
			}
			foreach(WeakReference wr in receivers)
			{
				if(wr.IsAlive)
				{
					(wr.Target as F).OEC(this);
				}
			}
		}

		/// <summary>Checks if parameter receiver is registered for change notifications</summary>
		/// <param name="receiver">item to test if it is already registered</param>
		/// <returns>True if specified listener is previously registered</returns>
		private bool IsRegistered(F receiver)
		{
			foreach (WeakReference wr in m_lstReceivers)
			{
				if (wr.Target == receiver)
					return true;
			}
			return false;
		}
	}
	#endregion // END TYPE UiSettings
}
