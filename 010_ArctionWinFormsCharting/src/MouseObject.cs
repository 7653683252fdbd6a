using System;
using System.ComponentModel;
using A;

using ChartNode = Arction.WinForms.Charting.ChartNode;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// CHARTING INTERNAL USE
	/// 
	/// Runtime mouse detection base class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	public class MouseObject : ChartNode
	{
		#region Property helper methods

		/// <summary>
		/// Internal constructors, so instances come only from within the charting library or a
		/// subclass.
		/// </summary>
		internal MouseObject() { }
		internal MouseObject(IChartNode owner) : base(owner) { }


		internal object Item
		{
			get
			{
				return m_oItem;
			}
			set
			{
				if (value == m_oItem)
				{
					return;
				}

				// The previous item gets ZEC(false) before it is replaced, and the new one gets
				// ZEC(true) after, so only the current item is ever flagged. Assigning the same
				// item again returns early and calls neither.
				if (m_oItem is A.XB)
				{
					(Item as A.XB).ZEC(false);
				}

				m_oItem = value;
				
				if (m_oItem is A.XB)
				{
					(Item as A.XB).ZEC(true);
				}
			}
		}
		private object m_oItem = null;
		/// <summary>
		/// Tag.
		/// 
		/// Freely assignable object.
		/// </summary>
		[Description("Tag. Freely assignable object.")]
		public object Tag;

		/// <summary>
		/// Recurses through a chain of nested MouseObject items and returns false as soon as an
		/// item is not a MouseObject.
		/// </summary>
		/// <summary>The chart the object belongs to, under the name the mouse items read it by.</summary>
		internal LightningChartUltimate Owner
		{
			get { return m_chart; }
		}

		/// <summary>
		/// Raises the mouse events of the state that the last mouse pass set; tells whether the chart is to be
		/// redrawn. A plain mouse object has no events.
		/// </summary>
		internal virtual bool DoMouseLoop()
		{
			// A plain mouse object keeps no mouse state to raise events from; the mouse items override it (MouseItemBase).
			return false;
		}

		internal virtual bool FFC()
		{
			return (Item is MouseObject && (Item as MouseObject).FFC());
		}
		#endregion


		/// <summary>
		/// Releases resources allocated by object.
		/// </summary>
		/// <param name="disposing">True if the method was called manually, false if by GC</param>
		protected override void Dispose(bool disposing)
		{
			// Setting Item through the property (not the field) clears the flag on the held item,
			// but only on a manual dispose.
			if (disposing)
			{
				Item = null;
			}
			m_oItem = null;
			Tag = null;
			base.Dispose(disposing);
		}
	}
}
