using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters;

using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewRound;


namespace Arction.Wpf.Charting.Views.ViewRound
{
    #region LegendBoxRound
    /// <summary>
    /// LegendBoxRound shows the series names and line/point styles in a box with round shapes (Pie and Polar view
    /// </summary>
    [Serializable]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class LegendBoxRound : LegendBoxBase
    {
        #region Data members
        internal PolarLegendBoxCategorization m_enumCategorization = PolarLegendBoxCategorization.None;
        // Written from its caller (Position): whether the box is placed by its position (not dragged to a place).
        internal bool m_bPositionAuto = true;

        // Written from its caller (the polar view's legend click): a clicked entry toggles its series only when the
        // box shows check boxes.
        internal object PTB
        {
            get { return m_bShowCheckboxes ? this : null; }
        }

        // Written from its callers (011's drawing): the category title colour as the drawing takes it.
        internal override Arction.RenderingDefinitions.ColorRD cjkpn
        {
            get { return m_colorCategory; }
        }
        #endregion

        #region Events
        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn.
        /// </summary> 
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.")]
        public delegate void SeriesTitleMouseMoveOverOnEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);
        /// <summary>
        /// Handlers are excluded from serialization so that subscribers are not written out with
        /// the legend box.
        /// </summary>
        [NonSerialized]
        private SeriesTitleMouseMoveOverOnEventHandler m_seriesTitleMouseMoveOverOnEventHandler;
        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.")]
        public delegate void SeriesTitleMouseMoveOverOffEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);
        [NonSerialized]
        private SeriesTitleMouseMoveOverOffEventHandler m_seriesTitleMouseMoveOverOffEventHandler;
        #endregion

        #region Public properties

        #region Category title color

        /// <summary>
        /// Category title color.
        /// </summary>
        internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategoryColor;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Parent chart object.</param>
        public LegendBoxRound(IChartNode owner)
            : base(owner)
        {
            InitializeMembers();
        }

        public LegendBoxRound()
        {
            InitializeMembers();
        }

        void InitializeMembers()
        {

        }

        #region Series value label

        /// <summary>
        /// Series value label font.
        /// </summary>
        [Description("Series value label font.")]
        [Browsable(false)]
        public WpfFont ValueLabelFont
        {
            // Read-only here; the font object is shared with the base class field and not copied.
            get
            {
                return m_fontValueText;
            }
        }

        /// <summary>
        /// Series value label color.
        /// </summary>
        [Browsable(false)]
        [Description("Series value label color.")]
        public System.Windows.Media.Color ValueLabelColor
        {
            get
            {
                // The colour is stored as a System.Drawing colour and converted to a WPF colour on
                // every read.
                return ConversionRoutines.ToWpfColor(m_colorSeriesValue);
            }
        }
        #endregion

        #region Units text

        /// <summary>
        /// Units text font.
        /// </summary>
        [Description("Units text font.")]
        [Browsable(false)]
        public WpfFont UnitsFont
        {
            get
            {
                return m_fontUnitsText;
            }
        }

        /// <summary>
        /// Units text color.
        /// </summary>
        [Description("Units text color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        [Browsable(false)]
        public System.Windows.Media.Color UnitsColor
        {
            get
            {
                return ConversionRoutines.ToWpfColor(m_colorUnits);
            }
        }

        #endregion

        #endregion

        #region Methods

        public override string ToString()
        {
            return "";
        }

        internal override void ApplyPosition(LegendBoxPosition position)
        {
            base.ApplyPosition(position);
        }

        /// <summary>
        /// Release all allocated resources.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Fires SeriesTitleMouseMoveOn and SeriesTitleMouseMoveOff events.
        /// </summary>
        /// <param name="over">True if mouse moves over the series title, false if mouse moves out from the series title.</param>
        /// <param name="title">Series title.</param>
        internal void FireSeriesTitleMouseMoveEvents(bool over, MouseMoveItem title)
        {
            // Only one of the two events fires per call: "over" selects On, otherwise Off.
            if (over)
            {
                // The handler is read straight from the field without a local copy; an unsubscribe
                // on another thread between the null test and the call can leave it null.
                if (m_seriesTitleMouseMoveOverOnEventHandler != null)
                {
                    // A fresh args object is made per firing, so handlers see only this title.
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = title;
                    m_seriesTitleMouseMoveOverOnEventHandler(this, args);
                }
            }
            else
            {
                if (m_seriesTitleMouseMoveOverOffEventHandler != null)
                {
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = title;
                    m_seriesTitleMouseMoveOverOffEventHandler(this, args);
                }
            }
        }
        /// <summary>
        /// Occurs when the mouse pointer moves in over the series title.
        /// </summary>        
        [Description("Occurs when the mouse pointer moves in over the series title.")]
        [Category("Chart")]
        public event SeriesTitleMouseMoveOverOnEventHandler SeriesTitleMouseMoveOverOn
        {
            add
            {
                SeriesTitleMouseMoveOverOnEventHandler newHandler;
                SeriesTitleMouseMoveOverOnEventHandler oldHandler;
                // Lock-free subscribe: the combined delegate is stored only if the field still
                // holds the value it was built from, otherwise the loop retries with the current
                // value.
                do
                {
                    oldHandler = m_seriesTitleMouseMoveOverOnEventHandler;
                    newHandler = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_seriesTitleMouseMoveOverOnEventHandler, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                SeriesTitleMouseMoveOverOnEventHandler newHandler;
                SeriesTitleMouseMoveOverOnEventHandler oldHandler;
                // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler
                // that was never added leaves the list unchanged.
                do
                {
                    oldHandler = m_seriesTitleMouseMoveOverOnEventHandler;
                    newHandler = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_seriesTitleMouseMoveOverOnEventHandler, newHandler, oldHandler) != oldHandler);
            }
        }
        /// <summary>
        /// Occurs when the mouse pointer moves out over the series title.
        /// </summary>
        [Description("Occurs when the mouse pointer moves out over the series title.")]
        [Category("Chart")]
        public event SeriesTitleMouseMoveOverOffEventHandler SeriesTitleMouseMoveOverOff
        {
            add
            {
                SeriesTitleMouseMoveOverOffEventHandler newHandler;
                SeriesTitleMouseMoveOverOffEventHandler oldHandler;
                // Compare-and-swap retry, as for the On event.
                do
                {
                    oldHandler = m_seriesTitleMouseMoveOverOffEventHandler;
                    newHandler = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_seriesTitleMouseMoveOverOffEventHandler, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                SeriesTitleMouseMoveOverOffEventHandler newHandler;
                SeriesTitleMouseMoveOverOffEventHandler oldHandler;
                // Compare-and-swap retry, as for the On event.
                do
                {
                    oldHandler = m_seriesTitleMouseMoveOverOffEventHandler;
                    newHandler = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_seriesTitleMouseMoveOverOffEventHandler, newHandler, oldHandler) != oldHandler);
            }
        }
        /// <summary>
        /// Position of the legend box in relation to rest of the chart.
        /// </summary>  
        [Description("Position of the legend box in relation to rest of the chart.")]
        [DefaultValue(LegendBoxPosition.BottomRight)]
        public new LegendBoxPosition Position
        {
            get
            {
                return m_position;
            }
            set
            {
                // The test reads m_position before the new value is stored, so it checks the
                // position being left, not the one being set.
                if (m_position == LegendBoxPosition.Manual)
                    m_bPositionAuto = false;
                base.m_position = value;
                // A position change alters the layout, so the layout change flag is sent.
                NotifyChange(this, this, (uint)ChartSurfaceChange.Layout, "");
            }
        }

    }
    #endregion
}
