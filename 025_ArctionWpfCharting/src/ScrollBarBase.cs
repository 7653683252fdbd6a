// Written from its callers (HorizontalScrollBar, VerticalScrollBar, the legend boxes, the views and the chart's
// scroll bar drawing, layout, theme, timer, key and wheel handling): the base of the chart's scroll bars. It keeps
// the value range and value (unsigned 64-bit), size and offset, the look (background, border, frame line,
// buttons, thumb), the mouse zone and action the drawing reads, and the draw data the drawing caches on it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Scroll bar base.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Scroll bar base.")]
    public partial class ScrollBarBase : MouseMoveItem
    {
        /// <summary>Orientation of the bar.</summary>
        internal enum Orientation
        {
            Horizontal = 0,
            Vertical = 1,
        }

        /// <summary>How the bar acts: scrolls its value, or scales (the chart lays out again on a change).</summary>
        internal enum ScrollMode
        {
            Normal = 0,
            Scaler = 1,
        }

        /// <summary>Part of the bar under the mouse: none, button 1 (towards the minimum), button 2, thumb, track.</summary>
        internal enum XC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
        }

        /// <summary>Action going on: idle, button 1 pressed, button 2 pressed, thumb dragged, track scrolling, wheel.</summary>
        internal enum WC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
        }

        internal bool m_bVisible = true;
        internal bool m_bEnabled = true;
        internal bool m_bKeyControlEnabled = true;
        internal ScrollMode m_scrollMode = ScrollMode.Normal;

        internal ulong m_ulMinimum = 0;
        internal ulong m_ulMaximum = 100;
        internal ulong m_ulValue = 0;
        internal ulong m_ulSmallChange = 1;
        internal ulong m_ulLargeChange = 10;
        internal ulong m_ulMouseWheelChange = 1;

        internal Size m_size = new Size(100, 20);
        internal PointIntXY m_offset;
        internal Fill m_backgroundFill;
        internal Border m_border;
        internal LineStyle m_lineStyle;
        internal ScrollButtonOptions m_buttonOptions;
        internal ScrollThumbOptions m_scrollThumbOptions;

        /// <summary>The frame line is drawn.</summary>
        internal bool ON = true;

        /// <summary>Part under the mouse and action going on.</summary>
        [NonSerialized]
        internal XC PN = XC.A;
        [NonSerialized]
        internal WC LJ = WC.A;

        /// <summary>Bar rectangle of the last drawing.</summary>
        [NonSerialized]
        internal Rectangle WN = Rectangle.Empty;

        /// <summary>Draw data of the frame, the two buttons, their two symbols and the thumb.</summary>
        [NonSerialized]
        internal DrawData VN;
        [NonSerialized]
        internal DrawData QN;
        [NonSerialized]
        internal DrawData RN;
        [NonSerialized]
        internal DrawData SN;
        [NonSerialized]
        internal DrawData TN;
        [NonSerialized]
        internal DrawData UN;

        public ScrollBarBase()
            : base()
        {
            CreateSubObjects();
        }

        public ScrollBarBase(LightningChart owner)
            : base(owner)
        {
            CreateSubObjects();
        }

        internal ScrollBarBase(IChartNode owner)
            : base(owner)
        {
            CreateSubObjects();
        }

        private void CreateSubObjects()
        {
            m_offset = new PointIntXY(this, 0, 0);
            m_backgroundFill = new Fill(this);
            m_border = new Border(this);
            m_lineStyle = new LineStyle(this);
            m_buttonOptions = new ScrollButtonOptions(this);
            m_scrollThumbOptions = new ScrollThumbOptions(this);
        }

        /// <summary>Maximum, large change and value as doubles (the legend box layout's names).</summary>
        internal double m_dMaximum
        {
            get { return m_ulMaximum; }
            set { m_ulMaximum = (ulong)Math.Max(0, value); }
        }

        internal double m_dLargeChange
        {
            get { return m_ulLargeChange; }
            set { m_ulLargeChange = (ulong)Math.Max(0, value); }
        }

        internal double m_dValue
        {
            get { return m_ulValue; }
            set { m_ulValue = (ulong)Math.Max(0, value); }
        }

        /// <summary>
        /// Scroll position, kept between the minimum and the last full page.
        /// </summary>
        [Description("Scroll position.")]
        public ulong Value
        {
            get { return m_ulValue; }
            set
            {
                ulong newValue = Math.Min(Math.Max(value, m_ulMinimum), MaximumValue);
                if (newValue == m_ulValue)
                    return;
                m_ulValue = newValue;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>The bar's orientation, by its class.</summary>
        internal Orientation m_orientation
        {
            get { return this is VerticalScrollBar ? Orientation.Vertical : Orientation.Horizontal; }
        }

        /// <summary>Frees the cached draw data (the drawing makes it again).</summary>
        internal void DisposeDrawData()
        {
            DrawData.DisposeAndNull(ref VN);
            DrawData.DisposeAndNull(ref QN);
            DrawData.DisposeAndNull(ref RN);
            DrawData.DisposeAndNull(ref SN);
            DrawData.DisposeAndNull(ref TN);
            DrawData.DisposeAndNull(ref UN);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeDrawData();
                if (m_offset != null) m_offset.Dispose();
                if (m_backgroundFill != null) m_backgroundFill.Dispose();
                if (m_border != null) m_border.Dispose();
                if (m_lineStyle != null) m_lineStyle.Dispose();
                if (m_buttonOptions != null) m_buttonOptions.Dispose();
                if (m_scrollThumbOptions != null) m_scrollThumbOptions.Dispose();
            }
            base.Dispose(disposing);
        }

        internal override void SDC(object sender, object item, uint flags, string propertyName)
        {
            // A change of the bar or of its looks makes the drawing build its draw data again.
            DisposeDrawData();
            base.SDC(sender, item, flags, propertyName);
        }

        /// <summary>The largest value the bar takes: the last full page.</summary>
        private ulong MaximumValue
        {
            get
            {
                if (m_ulMaximum - m_ulMinimum < m_ulLargeChange)
                    return m_ulMinimum;
                return m_ulMaximum - m_ulLargeChange + 1;
            }
        }

        /// <summary>Moves the value by the step (down when negative), kept in the bar's range; true when it changed.</summary>
        internal bool StepValue(ulong step, bool down)
        {
            ulong oldValue = m_ulValue;
            ulong newValue;
            if (down)
                newValue = (m_ulValue < m_ulMinimum + step) ? m_ulMinimum : m_ulValue - step;
            else
                newValue = (m_ulValue > ulong.MaxValue - step) ? ulong.MaxValue : m_ulValue + step;
            if (newValue > MaximumValue)
                newValue = MaximumValue;
            if (newValue < m_ulMinimum)
                newValue = m_ulMinimum;
            m_ulValue = newValue;
            if (m_ulValue != oldValue)
            {
                SDC(this, this, 0, "");
                return true;
            }
            return false;
        }

        /// <summary>
        /// A key went down (InsertKeyValues) or up (RemoveKeyValues): on a key down, Page Up/Down move the value by
        /// the large change, the arrow keys by the small change.
        /// </summary>
        internal bool OnkeyDown(Key key, ModifierKeys modifiers, ConditionModifier condition)
        {
            if (!m_bKeyControlEnabled || !m_bVisible || !m_bEnabled || condition != ConditionModifier.InsertKeyValues || modifiers != ModifierKeys.None)
                return false;
            switch (key)
            {
                case Key.PageDown:
                    return StepValue(m_ulLargeChange, true);
                case Key.PageUp:
                    return StepValue(m_ulLargeChange, false);
                case Key.Left:
                case Key.Down:
                    return StepValue(m_ulSmallChange, true);
                case Key.Right:
                case Key.Up:
                    return StepValue(m_ulSmallChange, false);
            }
            return false;
        }

        /// <summary>The wheel turned over the bar: the value moves by the wheel change (up turns decrease it).</summary>
        internal bool OnMouseWheel(MouseWheelEventArgs eventArgs)
        {
            if (!m_bVisible || !m_bEnabled || !m_bMouseInteraction || PN == XC.A)
                return false;
            LJ = WC.J;
            return StepValue(m_ulMouseWheelChange, eventArgs.Delta > 0);
        }

        /// <summary>
        /// The chart's timer: while a button is held down, the value keeps moving by the small change; true when it
        /// changed.
        /// </summary>
        internal bool OnTimerTick(LightningChart chart)
        {
            if (!m_bVisible || !m_bEnabled)
                return false;
            if (LJ == WC.C && PN == XC.C)
                return StepValue(m_ulSmallChange, true);
            if (LJ == WC.F && PN == XC.F)
                return StepValue(m_ulSmallChange, false);
            return false;
        }
    }
}
