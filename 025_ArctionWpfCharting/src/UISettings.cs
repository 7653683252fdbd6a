using System;
using System.Collections.Generic;
using A;

namespace Arction.Wpf.Charting
{
	#region UiSettings

	/// <summary>
	/// General class for holding values and chart UI definitions.
	/// Common base class for AxisTheme and ChartTheme.
	/// </summary>
	[Serializable()]
	public class UiSettings : A.MB, IDisposable
	{
		/// <summary>
		/// Listeners are held weakly, so a themed item that has been dropped does not stay alive
		/// because of its settings source.
		/// </summary>
		[ NonSerialized() ]
        private System.Collections.Generic.List<WeakReference> m_listeners = new System.Collections.Generic.List<WeakReference>();

        /// <summary>
		/// Class constructor.
		/// </summary>
		protected UiSettings()
		{
		} //Constructor.

		/// <summary>
		/// Dispose all sources used by chart theme. Dispose function is inherited from IDisposable interface.
		/// </summary>
		public void Dispose()
		{
            // Do not use destructors anymore.
            GC.SuppressFinalize(this);

			// Start dispose where needed.
			this.Dispose(true);
		} //Dispose.

		/// <summary>
		/// Kill this object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && m_listeners != null)
			{
				// Listener add and remove also lock this list, so clearing is serialized with
				// them.
				lock (m_listeners)
				{
					this.m_listeners.Clear();
				}
			}
			// Nulled even when not disposing; any later registration will then fail.
			m_listeners = null;
		} //Dispose.

		/// <summary>
		/// Function is called when object is created via de-serialization process.
		/// </summary>
		/// <param name="context"></param>
		[ System.Runtime.Serialization.OnDeserialized() ]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			this.HandleDeserialization(context);
		} //OnDeserialized.

		/// <summary>
		/// Function is called when object is created via de-serialization process.
		/// </summary>
		/// <param name="context"></param>
		protected virtual void HandleDeserialization(System.Runtime.Serialization.StreamingContext context)
		{
			if (m_listeners != null)
			{
				m_listeners.Clear();
			}
			// The list is NonSerialized and is null after loading, so it is recreated here before
			// anyone registers.
			m_listeners = new List<WeakReference>();
		} //HandleDeserialization.

        void A.MB.F(A.IB listener)
        {
            lock (this.m_listeners)
            {
                this.m_listeners.Add(new WeakReference(listener));
            }
        }
        bool A.MB.H(A.IB listener)
        {
            lock (this.m_listeners)
            {
                WeakReference reference = null;

                for (int iRemoveIndex = 0; iRemoveIndex < this.m_listeners.Count; iRemoveIndex++)
                {
                    reference = (this.m_listeners)[iRemoveIndex];
                    // Matching is by reference.
                    if (reference.Target == listener)
                    {
                        (this.m_listeners).RemoveAt(iRemoveIndex);
                        // The weak reference is also detached from its target after removal.
                        reference.Target = null;
                        return true;
                    }
                    reference = null;
                }
            }
            return false;
        }
        
		/// <summary>
		/// Iterates over a copy taken under the lock, so a registration while notifying does not
		/// break the enumeration. Dead references are skipped but not pruned.
		/// </summary>
		internal void NotifyListeners()
		{
			WeakReference[] listeners;
			lock (this.m_listeners)
			{
				listeners = this.m_listeners.ToArray();
			}
			foreach (WeakReference reference in listeners)
			{
				if (reference.IsAlive)
					(reference.Target as A.IB).CFC(this);				
			}
		}

        /// <summary>
        /// Reads the list without the lock.
        /// </summary>
        private bool IsListener(A.IB listener)
        {
            foreach (WeakReference reference in this.m_listeners)
            {
                if (reference.Target == listener)
                    return true;
            }
            return false;
        }
	} //UiSettings.

	#endregion UiSettings
}
