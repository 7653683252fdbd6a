using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using Arction.Wpf.BindableCharting.TypeConverters;

namespace Arction.Wpf.BindableCharting
{
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	/// <summary>
	/// Base class for all objects capable of mouse events.
	/// </summary>
    public class MouseObject : ChartNode
    {
		#region fields
		private Object m_oItem;
		/// <summary>
		/// Tag. Freely assignable object.
		/// </summary>
		[Description("Tag. Freely assignable object.")]
		public object Tag;
		internal bool m_bMouseEventHandled = true;
		#endregion


		#region constructors
		/// <summary>
		/// Constructor
		/// </summary>
		#pragma warning disable 1591
		internal MouseObject()
		{
		}
		#pragma warning restore 1591

		/// <summary>
		/// Chart node hosting this node. Base node.
		/// </summary>
		#pragma warning disable 1591
		internal MouseObject(IChartNode objOwner) : base(objOwner)
		{
		}
		#pragma warning restore 1591
		#endregion

		
		#region properties
		/// <summary>
		/// Item containing mouse object. 
		/// </summary>
		internal object Item
		{
			get 
			{
				return m_oItem;
			}
			set 
			{
				// Reassigning the same item returns early, so the item never gets FEC(false)
				// followed by FEC(true).
				if (value == m_oItem)
				{
					return;
				}
				// The outgoing item gets FEC(false) before the field changes, and the incoming one
				// gets FEC(true) after.
				if (m_oItem is A.H)
				{
					(Item as A.H).FEC(false);
				}
				m_oItem = value;
				if (m_oItem is A.H)
				{
					(Item as A.H).FEC(true);
				}
			}
		}
		#endregion


		#region Freezable
		/// <summary>
		/// Dispose object.
		/// Used to dispose native objects and other unmanaged resources.
		/// </summary>
		/// <param name="disposing">'True' means that object is disposed. 'False' means call from GC destructor.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Going through the setter lets a linked A.H item get FEC(false); from the
				// finalizer only the fields are cleared.
				Item = null;
			}
			m_oItem = null;
			Tag = null;
			base.Dispose(disposing);	
		}
		#endregion
		

		#region virtuals
		#pragma warning disable 1591
		internal virtual bool DEC()
		{
			// Delegates to a linked MouseObject; with no item, or an item of another type, the
			// result is false.
			return (Item is MouseObject && (Item as MouseObject).DEC());
		}		
		#pragma warning restore 1591
		#endregion
		

		#region ChartNode clone

		/// <summary>
		/// Creates a new instance of <see cref="MouseObject"/>.
		/// </summary>
		/// <returns>New instance of <see cref="MouseObject"/>.</returns>
		protected override Freezable CreateInstanceCore()
		{
			// A null owner leaves the clone unattached until it is placed in a chart.
			return new MouseObject(null);
		}

		/// <summary>
		/// Clones (deep copies) sourceFreezable to this object.
		/// </summary>
		/// <param name="sourceFreezable">Freezable to clone from.</param>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);			
			MouseObject src = sourceFreezable as MouseObject;
			// The setter makes a linked A.H item receive FEC(true) for the clone too. The item and
			// Tag are shared with the source, not deep copied.
			this.Item = src.Item;
			this.Tag = src.Tag;
		}
		#endregion
	}

}
