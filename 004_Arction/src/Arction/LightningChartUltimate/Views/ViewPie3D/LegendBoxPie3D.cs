/*
 * Legend box for the 3D pie view. On construction it turns itself visible and uses a right-centred
 * vertical column layout. It exposes two events that pass a slice when the mouse moves onto or off
 * that slice's legend entry. Handlers live in private delegate fields that the custom add/remove
 * accessors update without locks. OnSeriesTitleMouseMoveOver is the one method that fires either
 * event.
 */
namespace Arction.WinForms.Charting.Views.ViewPie3D
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using SharpDX;
	using SharpDX.Direct3D9;
	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>
	/// Legend box for 3D Pie chart.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Legend box shows the slice names.")]
	public class LegendBoxPie3D : LegendBoxBase
	{
		#region Construction

		/// <summary>
		/// LegendBoxPie3D constructor.
		/// </summary>
		public LegendBoxPie3D() : base()
		{
			Construct();
		}
		/// <summary>
		/// LegendBoxPie3D constructor.
		/// </summary>
		/// <param name="owner"></param>
		public LegendBoxPie3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}
		/// <summary>
		/// Internal function common for constructors.
		/// </summary>
		protected override void Construct()
		{
			// Base defaults are applied first so that the three assignments below override them;
			// both public constructors route through here.
			base.Construct();

			m_bVisible = true;
			m_layout = LegendBoxLayout.VerticalColumnSpan;
			m_position = LegendBoxPosition.RightCenter;
		}
		#endregion

		#region Events
		#region SeriesTitleMouseMoveOverOn

		/// <summary>
		/// Delegate for event Zoomed.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOnHandler(PieSlice series);
		/// <summary>
		/// Not serialized, so handlers are not saved with the chart and a deserialized legend box
		/// starts with none attached.
		/// </summary>
		[NonSerialized]
		private SeriesTitleMouseMoveOverOnHandler e_mouseMoveOverOn;

		/// <summary>
		/// Event.
		/// </summary>
		[Description("Mouse is moved over on series title.")]
		[Category("Chart")]
		public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn
		{
			// Lock-free subscribe: read the current list, build the combined list, and publish it
			// only if the field still holds what was read; if another thread changed it meanwhile,
			// CompareExchange returns the newer list and the loop retries with it.
			add
			{
				SeriesTitleMouseMoveOverOnHandler expected;
				SeriesTitleMouseMoveOverOnHandler actual = e_mouseMoveOverOn;
				do
				{
					expected = actual;
					SeriesTitleMouseMoveOverOnHandler newValue = (SeriesTitleMouseMoveOverOnHandler)System.Delegate.Combine(expected, value);
					actual = System.Threading.Interlocked.CompareExchange(ref e_mouseMoveOverOn, newValue, expected);
				} while (actual != (object)expected);
			}
			// Same compare-and-retry loop as add; Delegate.Remove returns the list unchanged when
			// the handler is not in it, so removing an absent handler leaves the field as it was.
			remove
			{
				SeriesTitleMouseMoveOverOnHandler expected;
				SeriesTitleMouseMoveOverOnHandler actual = e_mouseMoveOverOn;
				do
				{
					expected = actual;
					SeriesTitleMouseMoveOverOnHandler newValue = (SeriesTitleMouseMoveOverOnHandler)System.Delegate.Remove(expected, value);
					actual = System.Threading.Interlocked.CompareExchange(ref e_mouseMoveOverOn, newValue, expected);
				} while (actual != (object)expected);
			}
		}
		#endregion

		#region SeriesTitleMouseMoveOverOff

		/// <summary>
		/// Delegate for event Zoomed.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOffHandler(PieSlice series);
		/// <summary>
		/// As for the On event, these handlers are not serialized.
		/// </summary>
		[NonSerialized]
		private SeriesTitleMouseMoveOverOffHandler e_mouseMoveOverOff;

		/// <summary>
		/// Event.
		/// </summary>
		[Description("Mouse is moved over off series title.")]
		[Category("Chart")]
		public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff
		{
			add
			{
				SeriesTitleMouseMoveOverOffHandler expected;
				SeriesTitleMouseMoveOverOffHandler actual = e_mouseMoveOverOff;
				do
				{
					expected = actual;
					SeriesTitleMouseMoveOverOffHandler newValue = (SeriesTitleMouseMoveOverOffHandler)System.Delegate.Combine(expected, value);
					actual = System.Threading.Interlocked.CompareExchange(ref e_mouseMoveOverOff, newValue, expected);
				} while (actual != (object)expected);
			}
			remove
			{
				SeriesTitleMouseMoveOverOffHandler expected;
				SeriesTitleMouseMoveOverOffHandler actual = e_mouseMoveOverOff;
				do
				{
					expected = actual;
					SeriesTitleMouseMoveOverOffHandler newValue = (SeriesTitleMouseMoveOverOffHandler)System.Delegate.Remove(expected, value);
					actual = System.Threading.Interlocked.CompareExchange(ref e_mouseMoveOverOff, newValue, expected);
				} while (actual != (object)expected);
			}
		}
		#endregion

		/// <summary>
		/// Raises SeriesTitleMouseMoveOverOn when over is true, otherwise
		/// SeriesTitleMouseMoveOverOff, passing the slice; nothing happens when the chosen event
		/// has no handlers.
		/// </summary>
		internal void OnSeriesTitleMouseMoveOver(bool over, PieSlice slice)
		{
			if(over)
			{
				if(e_mouseMoveOverOn != null)
					e_mouseMoveOverOn(slice);
			}
			else
			{
				if(e_mouseMoveOverOff != null)
					e_mouseMoveOverOff(slice);
			}
		}
		#endregion

		/// <summary>
		/// Returns the name of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}
	}
}
