/*
 * Provides the legend box for the 3D pie view, with two events that pass a PieSlice when the
 * pointer moves onto or off a series title. Each event keeps its own delegate field, changed
 * through compare-and-swap loops, and XQB raises one or the other depending on its flag. Construct
 * sets the box visible with a vertical column-span layout at the right center and mirrors these
 * into the matching dependency properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.TypeConverters;


namespace Arction.Wpf.Charting.Views.ViewPie3D
{
	/// <summary>
	/// Legend box shows the slice names.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[System.ComponentModel.Description("Legend box shows the slice names.")]
	public partial class LegendBoxPie3D : LegendBoxBase
	{
        #region SeriesTitleMouseMoveOverOnHandler, SeriesTitleMouseMoveOverOffHandler

        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOn.
        /// </summary>
        [System.ComponentModel.Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOnHandler(PieSlice series);

        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOff.
        /// </summary>
        [System.ComponentModel.Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOffHandler(PieSlice series);

        #endregion

        /// <summary>
        /// Handler lists are excluded from serialization, so a deserialized legend box starts with
        /// no subscribers.
        /// </summary>
        [NonSerialized()]
		private  SeriesTitleMouseMoveOverOnHandler m_eventSeriesTitleMouseMoveOverOn;

        [NonSerialized()]
        private SeriesTitleMouseMoveOverOffHandler m_eventSeriesTitleMouseMoveOverOff;

        #region Constructors
		/// <summary>
		/// LegendBoxPie3D
		/// </summary>
		public LegendBoxPie3D()
		{
			Construct();
		}

		/// <summary>
		/// LegendBoxPie3D.
		/// </summary>
		public LegendBoxPie3D(IChartNode owner)
			:
			base(owner)
		{
			Construct();
		}
		#endregion
		
		#region Events
        /// <summary>
        /// Mouse is moved over on series title.
        /// </summary>
        [System.ComponentModel.Description("Mouse is moved over on series title.")]
        [System.ComponentModel.Category("Chart")]
        public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn
        {
            add
            {
                // The accessor rebuilds the combined delegate and retries until CompareExchange
                // finds the field unchanged since it was read, so a subscription made concurrently
                // on another thread is not overwritten.
                SeriesTitleMouseMoveOverOnHandler eventTemp = this.m_eventSeriesTitleMouseMoveOverOn;
                SeriesTitleMouseMoveOverOnHandler eventTemp3;
                do
                {
                    eventTemp3 = eventTemp;
                    SeriesTitleMouseMoveOverOnHandler eventTemp2 = (SeriesTitleMouseMoveOverOnHandler)System.Delegate.Combine(eventTemp3, value);
                    eventTemp = System.Threading.Interlocked.CompareExchange(ref this.m_eventSeriesTitleMouseMoveOverOn, eventTemp2, eventTemp3);
                }
                while (eventTemp != eventTemp3);
            }
            remove
            {
                SeriesTitleMouseMoveOverOnHandler eventTemp = this.m_eventSeriesTitleMouseMoveOverOn;
                SeriesTitleMouseMoveOverOnHandler eventTemp3;
                do
                {
                    eventTemp3 = eventTemp;
                    // Removing a handler that was never added leaves the invocation list as it
                    // was.
                    SeriesTitleMouseMoveOverOnHandler eventTemp2 = (SeriesTitleMouseMoveOverOnHandler)System.Delegate.Remove(eventTemp3, value);
                    eventTemp = System.Threading.Interlocked.CompareExchange(ref this.m_eventSeriesTitleMouseMoveOverOn, eventTemp2, eventTemp3);
                }
                while (eventTemp != eventTemp3);
            }
        }

        /// <summary>
        /// Mouse is moved over off series title.
        /// </summary>
        [System.ComponentModel.Description("Mouse is moved over off series title.")]
        [System.ComponentModel.Category("Chart")]
        public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff
        {
            // Same compare-and-swap loop as SeriesTitleMouseMoveOverOn, working on
            // m_eventSeriesTitleMouseMoveOverOff.
            add
            {
                SeriesTitleMouseMoveOverOffHandler eventTemp = this.m_eventSeriesTitleMouseMoveOverOff;
                SeriesTitleMouseMoveOverOffHandler eventTemp3;
                do
                {
                    eventTemp3 = eventTemp;
                    SeriesTitleMouseMoveOverOffHandler eventTemp2 = (SeriesTitleMouseMoveOverOffHandler)System.Delegate.Combine(eventTemp3, value);
                    eventTemp = System.Threading.Interlocked.CompareExchange(ref this.m_eventSeriesTitleMouseMoveOverOff, eventTemp2, eventTemp3);
                }
                while (eventTemp != eventTemp3);
            }
            remove
            {
                SeriesTitleMouseMoveOverOffHandler eventTemp = this.m_eventSeriesTitleMouseMoveOverOff;
                SeriesTitleMouseMoveOverOffHandler eventTemp3;
                do
                {
                    eventTemp3 = eventTemp;
                    SeriesTitleMouseMoveOverOffHandler eventTemp2 = (SeriesTitleMouseMoveOverOffHandler)System.Delegate.Remove(eventTemp3, value);
                    eventTemp = System.Threading.Interlocked.CompareExchange(ref this.m_eventSeriesTitleMouseMoveOverOff, eventTemp2, eventTemp3);
                }
                while (eventTemp != eventTemp3);
            }
        }
        #endregion

        #region Construct
		/// <summary>
		/// Defaults applied after the base construction: each field is assigned and then mirrored
		/// into its dependency property.
		/// </summary>
		protected override void Construct()
		{
            base.Construct();

			m_bVisible = true;
			m_layout = LegendBoxLayout.VerticalColumnSpan;
			m_position = LegendBoxPosition.RightCenter;

			this.SetCurrentValue(VisibleProperty, m_bVisible);
			this.SetCurrentValue(LayoutProperty, m_layout);
			this.SetCurrentValue(PositionProperty, m_position);
        }
        #endregion

        #region XQB
        /// <summary>
        /// Raises SeriesTitleMouseMoveOverOn with the slice when bOn is true and
        /// SeriesTitleMouseMoveOverOff otherwise. Nothing happens when the chosen event has no
        /// subscribers.
        /// </summary>
        internal void XQB(bool bOn, PieSlice series)
        {
            if (bOn)
            {
                if (m_eventSeriesTitleMouseMoveOverOn != null)
                    m_eventSeriesTitleMouseMoveOverOn(series);
            }
            else
            {
                if (m_eventSeriesTitleMouseMoveOverOff != null)
                    m_eventSeriesTitleMouseMoveOverOff(series);
            }
        }
        #endregion

        #region ToString

        /// <summary>
        /// Returns an empty string instead of the default type name.
        /// </summary>
        public override string ToString()
    {
        return "";
    }
        #endregion
    }
}
