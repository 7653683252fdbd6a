/*
 * Legend box for round views that keeps a categorization mode and a category color, and exposes
 * read-only fonts and colors held in base-class fields. It raises two series-title mouse events,
 * one for moving over and one for moving out, and both pass through SeriesTitleMouseMoveOver.
 * Handlers are added and removed with lock-free compare-and-swap loops, so concurrent subscribers
 * cannot lose each other's changes. The Position setter resets CP when the old position was
 * Manual, stores the new value, and then always calls WEC with flag 16.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;
using System.Xml.Serialization;
using Arction.WinForms.Charting.Views.ViewXY;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Image = System.Drawing.Image;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Region = System.Drawing.Region;
using SizeF = System.Drawing.SizeF;
using Color = System.Drawing.Color;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    [Serializable]
    public class LegendBoxRound : LegendBoxBase
    {
        /// <summary>
        /// Categorization mode; any value other than None makes PropertyJump return true.
        /// </summary>
        internal PolarLegendBoxCategorization m_enumCategorization;
        /// <summary>
        /// Starts as DefaultColors.LegendBoxCategory; nothing in this class reads or changes it
        /// afterwards.
        /// </summary>
        internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategory;

        /// <summary>
        /// Passes the owner node to the base constructor, then runs the same Initialize as the
        /// parameterless constructor.
        /// </summary>
        public LegendBoxRound(IChartNode owner)
            : base(owner)
		{ Initialize(); }

        public LegendBoxRound()
		{ Initialize(); }
        void Initialize()
        {


        }

        /// <summary>A round view's box lists category headings when it categorizes.</summary>
        internal override bool PropertyJump()
        {
            return m_enumCategorization != PolarLegendBoxCategorization.None;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// NonSerialized keeps subscriber delegates out of the serialized state of this
        /// Serializable class, so a deserialized box starts with no handlers.
        /// </summary>
        [NonSerialized]
        SeriesTitleMouseMoveOverOnEventHandler m_seriesTitleMouseMoveOverOn;

        [NonSerialized]
        SeriesTitleMouseMoveOverOffEventHandler m_seriesTitleMouseMoveOverOff;

        /// <summary>
        /// bOver picks the event: true raises the over event, false raises the out event. Each call
        /// builds fresh arguments holding mSeries, and nothing is allocated or raised when that
        /// event has no subscribers.
        /// </summary>
        internal void SeriesTitleMouseMoveOver(bool bOver, MouseMoveItem mSeries)
        {
            if (bOver)
            {
                if (m_seriesTitleMouseMoveOverOn != null)
                {
                    SeriesTitleMouseMovedEventArgs e = new SeriesTitleMouseMovedEventArgs();
                    e.Series = mSeries;
                    m_seriesTitleMouseMoveOverOn(this, e);
                }
            }
            else
            {
                if (m_seriesTitleMouseMoveOverOff != null)
                {
                    SeriesTitleMouseMovedEventArgs e = new SeriesTitleMouseMovedEventArgs();
                    e.Series = mSeries;
                    m_seriesTitleMouseMoveOverOff(this, e);
                }
            }
        }

        #region Public properties

        [Browsable(false)]
        [Description("Series value label font.")]
        public Font ValueLabelFont
        {
            get
            {
                // Returns the base field itself; there is no setter, so the font can only be
                // changed through the base class.
                return m_fontValueText;
            }
        }


        [Browsable(false)]
        [Description("Series value label color.")]
        public Color ValueLabelColor
        {
            get
            {
                // The stored color goes through ConversionRoutines.A before it is returned, so
                // callers may not get the raw field value.
                return ConversionRoutines.A(m_colorSeriesValue);
            }
        }


        [Browsable(false)]
        [Description("Units text font.")]
        public Font UnitsFont
        {
            get
            {
                // Read-only view of the base field m_fontUnitsText.
                return m_fontUnitsText;
            }
        }

        [DefaultValue(typeof(Color), "White")]
        [Browsable(false)]
        [Description("Units text color.")]
        public Color UnitsColor
        {
            get
            {
                // The getter ignores the White DefaultValue and always returns the converted
                // m_colorUnits.
                return ConversionRoutines.A(m_colorUnits);
            }
        }

        #endregion


        public override string ToString()
        {
            // Every instance reports an empty string instead of the type name.
            return "";
        }


        [Category("Chart")]
        [Description("Occurs when the mouse pointer moves in over the series title.")]
        public event SeriesTitleMouseMoveOverOnEventHandler SeriesTitleMouseMoveOverOn
        {
            // Lock-free subscribe: it snapshots the field, combines the new handler, and installs
            // the result only if the field still equals the snapshot. If another thread swapped in
            // a different delegate, CompareExchange returns that delegate, it no longer equals
            // value2, and the loop retries on top of it. For example, if A is present and B is
            // added while C is being added concurrently, the retry yields A+B+C rather than losing
            // one.
            add
            {
                SeriesTitleMouseMoveOverOnEventHandler seriesTitleMouseMoveOverOnEventHandler = m_seriesTitleMouseMoveOverOn;
                SeriesTitleMouseMoveOverOnEventHandler value2;
                do
                {
                    value2 = seriesTitleMouseMoveOverOnEventHandler;
                    SeriesTitleMouseMoveOverOnEventHandler value3 = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Combine(value2, value);
                    seriesTitleMouseMoveOverOnEventHandler = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOnEventHandler>(ref this.m_seriesTitleMouseMoveOverOn, value3, value2);
                }
                while (seriesTitleMouseMoveOverOnEventHandler != value2);
            }
            // Same retry loop with Delegate.Remove. Removing a handler that is not subscribed
            // leaves the list unchanged, and removing the last one sets the field to null, so
            // SeriesTitleMouseMoveOver then raises nothing.
            remove
            {
                SeriesTitleMouseMoveOverOnEventHandler seriesTitleMouseMoveOverOnEventHandler = m_seriesTitleMouseMoveOverOn;
                SeriesTitleMouseMoveOverOnEventHandler value2;
                do
                {
                    value2 = seriesTitleMouseMoveOverOnEventHandler;
                    SeriesTitleMouseMoveOverOnEventHandler value3 = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Remove(value2, value);
                    seriesTitleMouseMoveOverOnEventHandler = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOnEventHandler>(ref this.m_seriesTitleMouseMoveOverOn, value3, value2);
                }
                while (seriesTitleMouseMoveOverOnEventHandler != value2);
            }
        }

        [Category("Chart")]
        [Description("Occurs when the mouse pointer moves out over the series title.")]
        public event SeriesTitleMouseMoveOverOffEventHandler SeriesTitleMouseMoveOverOff
        {
            // Mirrors the over-event accessors, acting on m_seriesTitleMouseMoveOverOff.
            add
            {
                SeriesTitleMouseMoveOverOffEventHandler seriesTitleMouseMoveOverOffEventHandler = m_seriesTitleMouseMoveOverOff;
                SeriesTitleMouseMoveOverOffEventHandler value2;
                do
                {
                    value2 = seriesTitleMouseMoveOverOffEventHandler;
                    SeriesTitleMouseMoveOverOffEventHandler value3 = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Combine(value2, value);
                    seriesTitleMouseMoveOverOffEventHandler = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOffEventHandler>(ref this.m_seriesTitleMouseMoveOverOff, value3, value2);
                }
                while (seriesTitleMouseMoveOverOffEventHandler != value2);
            }
            remove
            {
                SeriesTitleMouseMoveOverOffEventHandler seriesTitleMouseMoveOverOffEventHandler = m_seriesTitleMouseMoveOverOff;
                SeriesTitleMouseMoveOverOffEventHandler value2;
                do
                {
                    value2 = seriesTitleMouseMoveOverOffEventHandler;
                    SeriesTitleMouseMoveOverOffEventHandler value3 = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Remove(value2, value);
                    seriesTitleMouseMoveOverOffEventHandler = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOffEventHandler>(ref this.m_seriesTitleMouseMoveOverOff, value3, value2);
                }
                while (seriesTitleMouseMoveOverOffEventHandler != value2);
            }
        }

        /// <summary>
        /// Both nested delegate types share the same signature and argument type.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.")]
        public delegate void SeriesTitleMouseMoveOverOnEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.")]
        public delegate void SeriesTitleMouseMoveOverOffEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);
        /// <summary>
        /// Adds no behaviour; the call goes straight to the base implementation.
        /// </summary>
        internal override void KFC(LegendBoxPosition A)
        {
            base.KFC(A);
        }
        [DefaultValue(LegendBoxPosition.BottomRight)]
        [Description("Position of the legend box in relation to rest of the chart.")]
        public LegendBoxPosition Position
        {
            get
            {
                return this.m_position;
            }
            // There is no equality check, so assigning the current value still calls WEC.
            set
            {
                // This tests the old position because m_position is assigned only afterwards. CP
                // is therefore reset when leaving Manual or when reassigning Manual, but not when
                // switching into Manual.
                if (this.m_position == LegendBoxPosition.Manual)
                {
                    this.CP = false;
                }
                this.m_position = value;
                // Runs after the new position is stored, so the notification sees the updated
                // value.
                this.WEC(this, this, 16u, "");
            }
        }
    }
}
