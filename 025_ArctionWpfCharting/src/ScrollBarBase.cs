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

        /// <summary>Rectangles of button 1, button 2 and the thumb in the last drawing (the hit test's parts).</summary>
        [NonSerialized]
        internal Rectangle UJB = Rectangle.Empty;
        [NonSerialized]
        internal Rectangle VJB = Rectangle.Empty;
        [NonSerialized]
        internal Rectangle YJB = Rectangle.Empty;

        /// <summary>Press point and value of a thumb drag.</summary>
        [NonSerialized]
        private Point m_dragStartPoint = new Point();
        [NonSerialized]
        private ulong m_ulDragStartValue = 0;

        /// <summary>The smallest thumb length in pixels the drawing draws.</summary>
        internal const int RJB = 10;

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
        /// The chart's timer: while a button is held down, the value keeps moving by the small change; while the track
        /// is held, by the large change towards the press until the drawn thumb reaches it; true when it changed.
        /// </summary>
        internal bool OnTimerTick(LightningChart chart)
        {
            if (!m_bVisible || !m_bEnabled || K != ObjectMouseState.Selecting)
                return false;
            if (LJ == WC.C && PN == XC.C)
                return StepValue(m_ulSmallChange, true);
            if (LJ == WC.F && PN == XC.F)
                return StepValue(m_ulSmallChange, false);
            if (LJ == WC.I && IsMouseOver(m_iMouseX, m_iMouseY) && PN == XC.I)
                return StepValue(m_ulLargeChange, m_orientation == Orientation.Vertical ? m_iMouseY < YJB.Y + YJB.Height / 2 : m_iMouseX < YJB.X + YJB.Width / 2);
            return false;
        }

        /// <summary>
        /// The mouse step (012's ScrollBar.LOB): a press on button 1 or 2 steps the value by the small change, a press on
        /// the track pages it by the large change towards the press, a thumb drag moves it with the pointer (along the
        /// bar's orientation). True when the chart must be drawn again.
        /// </summary>
        internal override bool LOB(MouseEventArgs e, MouseEventType meType, global::A.HI mice, bool bUpdateIsMouseOver, bool bMouseOverRelationsCreated)
        {
            if (!m_bMouseInteraction || !m_bVisible || !m_bEnabled)
            {
                return false;
            }

            // Base call.
            bool bRET = base.LOB(e, meType, global::A.HI.C, true, false);

            bool bLeftButton = false;
            bool bRightButton = false;
            bool bOtherButton = false;
            MouseButtonEventArgs buttonEventArgs = m_mouseEventArguments as MouseButtonEventArgs;
            if (buttonEventArgs != null)
            {
                bLeftButton = buttonEventArgs.ChangedButton == MouseButton.Left;
                bRightButton = buttonEventArgs.ChangedButton == MouseButton.Right;
                bOtherButton = buttonEventArgs.ChangedButton != MouseButton.Left && buttonEventArgs.ChangedButton != MouseButton.Right;
            }
            else
            {
                bLeftButton = e.LeftButton == MouseButtonState.Pressed;
                bRightButton = e.RightButton == MouseButtonState.Pressed;
                bOtherButton = e.MiddleButton == MouseButtonState.Pressed || e.XButton1 == MouseButtonState.Pressed || e.XButton2 == MouseButtonState.Pressed;
            }

            bool vertical = m_orientation == Orientation.Vertical;
            XC previousPart = PN;
            // Wheel state lasts for a single wheel event.
            if (LJ == WC.J && meType != MouseEventType.WheelScrolled)
            {
                LJ = WC.A;
            }

            if (PN == XC.C && (LJ == WC.A || LJ == WC.C))
            {
                // Mouse over button 1.
                if (K == ObjectMouseState.Selecting)
                {
                    // Press down.
                    LJ = WC.C;
                    // The subtraction is unsigned: a wrap below zero is sent to the minimum.
                    ulong newValue = m_ulValue - m_ulSmallChange;
                    if (newValue < m_ulMinimum)
                    {
                        newValue = m_ulMinimum;
                    }
                    if (newValue > m_ulMaximum)
                    {
                        newValue = m_ulMaximum;
                    }
                    if (newValue > m_ulValue)
                    {
                        newValue = m_ulMinimum;
                    }
                    Value = newValue;
                }
            }
            else if (PN == XC.F && (LJ == WC.A || LJ == WC.F))
            {
                // Mouse over button 2.
                if (K == ObjectMouseState.Selecting)
                {
                    LJ = WC.F;
                    ulong nSelected = m_ulValue + m_ulSmallChange;
                    if (nSelected < m_ulMinimum)
                    {
                        nSelected = m_ulMinimum;
                    }
                    if (nSelected > m_ulMaximum - m_ulLargeChange + 1)
                    {
                        nSelected = m_ulMaximum - m_ulLargeChange + 1;
                    }
                    if (nSelected < m_ulValue)
                    {
                        nSelected = m_ulMaximum - m_ulLargeChange + 1;
                    }
                    Value = nSelected;
                }
            }
            else if (PN == XC.H && LJ == WC.A)
            {
                // Handle thumb dragging: the drag is measured from the press point and value.
                if (K == ObjectMouseState.Selecting)
                {
                    K = ObjectMouseState.Drag;
                    m_dragStartPoint.X = m_iMouseX;
                    m_dragStartPoint.Y = m_iMouseY;
                    m_ulDragStartValue = m_ulValue;
                    bRET = true;
                }
            }
            else if (PN == XC.A && meType != MouseEventType.Moved && meType != MouseEventType.WheelScrolled && K == ObjectMouseState.Drag)
            {
                // Mouse button up.
                L = K;
                K = ObjectMouseState.Idle;
                LJ = WC.A;
            }

            // The drag runs on every event while it is on, even when the pointer is off the bar.
            if (LJ == WC.H)
            {
                int iDiffX = vertical ? m_iMouseY - m_dragStartPoint.Y : m_iMouseX - m_dragStartPoint.X;
                int iBoxWidth;
                int width = TrackLength(vertical, out iBoxWidth);
                ulong nNewValue;
                if (iDiffX < 0)
                {
                    if (width - iBoxWidth == 0)
                    {
                        nNewValue = m_ulMinimum;
                    }
                    else
                    {
                        // Each pixel moved is worth range / track length in value units.
                        nNewValue = m_ulDragStartValue - (ulong)(-iDiffX * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(long)width;
                    }
                    if (nNewValue > m_ulMaximum)
                    {
                        nNewValue = m_ulMinimum;
                    }
                }
                else
                {
                    if (width - iBoxWidth == 0)
                    {
                        nNewValue = m_ulMinimum;
                    }
                    else
                    {
                        nNewValue = m_ulDragStartValue + (ulong)(iDiffX * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(long)width;
                    }
                    if (nNewValue < m_ulDragStartValue)
                    {
                        nNewValue = m_ulMaximum;
                    }
                }
                if (nNewValue < m_ulMinimum)
                {
                    nNewValue = m_ulMinimum;
                }
                if (nNewValue > m_ulMaximum - m_ulLargeChange + 1)
                {
                    nNewValue = m_ulMaximum - m_ulLargeChange + 1;
                }
                Value = nNewValue;
                bRET = true;
            }
            else if (PN == XC.I && LJ != WC.C && LJ != WC.F)
            {
                // Handle a press on the track: it pages towards the press.
                if (K == ObjectMouseState.Selecting)
                {
                    LJ = WC.I;
                    int iBoxWidth;
                    int width = TrackLength(vertical, out iBoxWidth);
                    int iBoxWidthMin = iBoxWidth;
                    if (iBoxWidthMin < RJB)
                    {
                        iBoxWidthMin = RJB;
                    }
                    // Thumb position on the track, and in pixels past button 1.
                    int iPos = (int)((m_ulValue - m_ulMinimum) * (ulong)width / (m_ulMaximum - m_ulMinimum));
                    if (iPos > width - iBoxWidthMin)
                    {
                        iPos = width - iBoxWidthMin;
                    }
                    int iPosPx = (vertical ? WN.Y + (int)m_buttonOptions.m_buttonShape.m_fHeight : WN.X + (int)m_buttonOptions.m_buttonShape.m_fWidth) + iPos;
                    ulong newValue = 0;
                    // A press before the thumb centre pages down, at or past it pages up.
                    if ((vertical ? m_iMouseY : m_iMouseX) < iPosPx + iBoxWidthMin / 2)
                    {
                        newValue = m_ulValue - m_ulLargeChange;
                        if (newValue < m_ulMinimum)
                        {
                            newValue = m_ulMinimum;
                        }
                        if (newValue > m_ulMaximum)
                        {
                            newValue = m_ulMaximum;
                        }
                        if (newValue > m_ulValue)
                        {
                            newValue = m_ulMinimum;
                        }
                    }
                    else
                    {
                        newValue = m_ulValue + m_ulLargeChange;
                        if (newValue < m_ulMinimum)
                        {
                            newValue = m_ulMinimum;
                        }
                        if (newValue > m_ulMaximum)
                        {
                            newValue = m_ulMaximum;
                        }
                        if (newValue < m_ulValue)
                        {
                            newValue = m_ulMaximum;
                        }
                        if (newValue > m_ulMaximum - m_ulLargeChange + 1)
                        {
                            newValue = m_ulMaximum - m_ulLargeChange + 1;
                        }
                    }
                    Value = newValue;
                    bRET = true;
                }
            }

            bool bReleased = false;
            // A left-button release on any part ends the current action; a drag the base started while no action
            // runs turns into a thumb drag.
            if (PN != XC.A && bLeftButton != false)
            {
                if (K == ObjectMouseState.Release)
                {
                    LJ = WC.A;
                    bReleased = true;
                }
                else if (K == ObjectMouseState.Drag && LJ == WC.A)
                {
                    LJ = WC.H;
                }
            }
            else if (!(PN != XC.A && (bOtherButton || bRightButton)))
            {
                // A change in the mouse state since the last event also requires a redraw.
                if (K != L)
                {
                    bRET = true;
                }
                if (K == ObjectMouseState.Release)
                {
                    LJ = WC.A;
                }
            }

            // Moving from one part to another changes the highlighted part.
            bRET |= previousPart != PN;
            if (bRET)
            {
                // The drawing makes its draw data again with the new state.
                DisposeDrawData();
            }

            if (LJ != WC.A)
            {
                return true;
            }
            return bReleased;
        }

        /// <summary>Track length: the bar less its two buttons; boxWidth gets the thumb's length on it (at least 1).</summary>
        private int TrackLength(bool vertical, out int boxWidth)
        {
            int width = vertical ? WN.Height - (int)(m_buttonOptions.m_buttonShape.m_fHeight * 2) : WN.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2);
            boxWidth = (int)((ulong)(width * (long)m_ulLargeChange) / (m_ulMaximum - m_ulMinimum));
            if (boxWidth < 1)
            {
                boxWidth = 1;
            }
            return width;
        }

        /// <summary>
        /// Whether the point is on the bar; PN gets the part: button 1, button 2, thumb, then the track (edges
        /// included), as the last drawing placed them.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            PN = XC.A;
            if (UJB.Contains(x, y))
            {
                PN = XC.C;
                return true;
            }
            if (VJB.Contains(x, y))
            {
                PN = XC.F;
                return true;
            }
            if (YJB.Contains(x, y))
            {
                PN = XC.H;
                return true;
            }
            if (WN.X <= x && x <= WN.Right && WN.Y <= y && y <= WN.Bottom)
            {
                PN = XC.I;
                return true;
            }
            return false;
        }
    }
}
