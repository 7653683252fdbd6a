/*
 * Implements a horizontal chart scrollbar whose value is an unsigned 64-bit number kept between
 * Minimum and Maximum, and which is moved by mouse presses, dragging, the wheel and the keyboard.
 * Mouse input arrives through BQB, which acts on the part that IsMouseOver last recorded in QH and
 * on the action already in progress in MW, and moves the value by a small step, a large step or an
 * amount proportional to the drag. Mouse, wheel, repeat and key changes all go through
 * SetValueInternal, which clamps the value and passes the ValueChanged handlers to B.WAC; the
 * Scroll handlers are passed first, with the old and the proposed value. A Windows Forms timer
 * replays the last press while the button stays down, and setters and key handling report changes
 * upward through ChildPropertyChanged with FlagValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Layout, hit and mouse-state fields are NonSerialized, so after deserialization they hold
    /// type defaults; OnDeserialized re-creates the repeat timer and restores owner links.
    /// </summary>
    [Serializable()]
    [Description("Horizontal scrollbar. Values use unsigned 64-bit integer value range.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class ScrollBar : MouseMoveItem
    {
        /// <summary>
        /// Smallest scroll box length, in pixels, used when a track click decides which side of the
        /// box it fell on, so a very short box still has a usable centre.
        /// </summary>
        internal const int EZ = 10;

        /// <summary>
        /// Change flag sent with every ChildPropertyChanged call made here; it is also added to
        /// notifications that arrive from the listed sub-objects.
        /// </summary>
        private const uint FlagValueChanged = 512u;

        internal bool m_bVisible = true;
        internal bool m_bEnabled = true;
        /// <summary>
        /// Delay between repeated steps after the first one; the first repeat always waits 300 ms
        /// (see StartRepeatTimer). The RepeatIntervalMs setter keeps it at 1 or more.
        /// </summary>
        internal int m_iRepeatIntervalMs = 20;
        /// <summary>
        /// The Minimum and Maximum setters keep Minimum strictly below Maximum, so the divisions by
        /// (Maximum - Minimum) in the drag and track-click code never divide by zero.
        /// </summary>
        internal ulong m_ulMinimum = 0;
        internal ulong m_ulMaximum = 100;
        /// <summary>
        /// Kept within [Minimum, Maximum] by SetValueInternal and by the Value setter.
        /// </summary>
        internal ulong m_ulValue = 0;
        /// <summary>
        /// The SmallChange setter caps it at LargeChange, and the LargeChange setter keeps it at
        /// SmallChange or more.
        /// </summary>
        internal ulong m_ulSmallChange = 1;
        /// <summary>
        /// Also the scroll box's length in value units: increments stop at Maximum - LargeChange +
        /// 1, so that the box's far end lands on Maximum.
        /// </summary>
        internal ulong m_ulLargeChange = 10;
        internal ulong m_ulMouseWheelChange = 1;
        internal bool m_bKeyControlEnabled = true;
        /// <summary>
        /// Default size, 100 by 20.
        /// </summary>
        internal Size m_size = new Size(100, 20);
        internal ScrollBarAlignment m_alignment = ScrollBarAlignment.BelowGraph;
        internal Fill m_backgroundFill = null;
        internal LineStyle m_lineStyle = null;
        internal PointIntXY m_offset = null;
        internal Border m_border = null;
        internal ScrollButtonOptions m_buttonOptions = null;
        internal ScrollBoxOptions m_scrollBoxOptions = null;

        /// <summary>
        /// Part under the pointer, written only by IsMouseOver: A for none, B for GZ, C for HZ, F
        /// for KZ and G for the rest of MZ.
        /// </summary>
        [NonSerialized()]
        internal UG QH = UG.A;
        /// <summary>
        /// Action in progress: A none, B repeating the GZ button, C repeating the HZ button, F
        /// dragging the box, G repeating a track click, H just after a wheel step. BQB reports the
        /// event as handled for any value but A.
        /// </summary>
        [NonSerialized()]
        internal VG MW = VG.A;
        /// <summary>
        /// Rectangle used as the whole track area: its inclusive bounds count as part G in
        /// IsMouseOver, and its width minus two button widths is the track length in the drag and
        /// click maths.
        /// </summary>
        [NonSerialized()]
        internal Rectangle MZ = Rectangle.Empty;
        /// <summary>
        /// Gates keyboard input: ITC does nothing unless this is true. A press on a button, the box
        /// or the track sets it to KeyControlEnabled, and a left press elsewhere clears it.
        /// </summary>
        [NonSerialized()]
        internal bool FZ = false;
        /// <summary>
        /// GZ, HZ and KZ are passed to TH.P in IsMouseOver; CQB resets all six of these references
        /// to null together.
        /// </summary>
        [NonSerialized()]
        internal global::A.U GZ = null;
        [NonSerialized()]
        internal global::A.U HZ = null;
        [NonSerialized()]
        internal global::A.U IZ = null;
        [NonSerialized()]
        internal global::A.U JZ = null;
        [NonSerialized()]
        internal global::A.U KZ = null;
        [NonSerialized()]
        internal global::A.U LZ = null;
        [NonSerialized()]
        private Timer m_repeatTimer = null;
        /// <summary>
        /// Value at the start of a box drag; drag moves are measured from it, not from the current
        /// value, so rounding does not build up across mouse moves.
        /// </summary>
        [NonSerialized()]
        private ulong m_ulDragStartValue = 0;
        /// <summary>
        /// Pointer position at the start of a box drag; only its X is used in the drag maths.
        /// </summary>
        [NonSerialized()]
        private Point m_dragStartPoint = new Point();
        /// <summary>
        /// Last pointer position of a button or track press, replayed by RepeatTimer_Tick as a
        /// synthetic left-button Down.
        /// </summary>
        [NonSerialized()]
        private Point m_repeatMousePoint = new Point();

        [NonSerialized()]
        private EventHandler m_valueChanged = null;
        [NonSerialized()]
        private ScrollHandler m_scroll = null;

        internal enum UG
        {
            A,
            B,
            C,
            F,
            G
        }
        internal enum VG
        {
            A,
            B,
            C,
            F,
            G,
            H
        }


        /// <summary>
        /// Both constructors run Initialize, so every sub-object and the timer exist before any
        /// property is used.
        /// </summary>
        public ScrollBar(LightningChartUltimate owner)
            : base(owner)
        {
            this.Initialize();
        }

        public ScrollBar()
        {
            this.Initialize();
        }

        /// <summary>
        /// The timer is created first because the other steps only build sub-objects that take this
        /// scrollbar as their owner.
        /// </summary>
        private void Initialize()
        {
            this.CreateRepeatTimer();

            this.CreateBackgroundFill();
            this.CreateBorder();
            this.CreateButtonOptions();
            this.CreateScrollBoxOptions();
            this.CreateKeyControlFocus();
            this.CreateOffset();
        }

        private void CreateBackgroundFill()
        {
            // Background defaults to a single colour; the gradient colour and its 90 degree
            // direction only come into play if the style is changed.
            m_backgroundFill = new Fill(this);
            m_backgroundFill.m_enumStyle = RectFillStyle.ColorOnly;
            m_backgroundFill.m_color = DefaultColors.ScrollBar_BackgroundFill_Color;
            m_backgroundFill.m_colorGradient = DefaultColors.ScrollBar_BackgroundFill_GradientColor;
            m_backgroundFill.m_dGradientDirection = 90;
        }
        private void CreateBorder()
        {
            m_border = new Border(this);
            m_border.m_color1 = DefaultColors.ScrollBar_Border_Color1;
            m_border.m_color2 = DefaultColors.ScrollBar_Border_Color2;
            m_border.m_fWidth = 2f;
            m_border.m_style = BorderType.Outer;
        }
        private void CreateButtonOptions()
        {
            m_buttonOptions = new ScrollButtonOptions(this);

            m_buttonOptions.m_buttonShape.m_colorBorder = DefaultColors.ScrollBar_ButtonOptions_BorderColor;
            m_buttonOptions.m_buttonShape.m_color1 = DefaultColors.ScrollBar_ButtonOptions_Color1;
            m_buttonOptions.m_buttonShape.m_color2 = DefaultColors.ScrollBar_ButtonOptions_Color2;
            m_buttonOptions.m_symbol.m_color1 = DefaultColors.ScrollBar_ButtonOptions_Icon_Color1;
            m_buttonOptions.m_symbol.m_color2 = DefaultColors.ScrollBar_ButtonOptions_Icon_Color2;
            m_buttonOptions.m_symbol.m_colorBorder = DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor;
            // Button symbols are drawn with no border width by default.
            m_buttonOptions.m_symbol.m_fBorderWidth = 0;
        }
        private void CreateScrollBoxOptions()
        {
            m_scrollBoxOptions = new ScrollBoxOptions(this);
            m_scrollBoxOptions.m_style = ScrollButtonStyle.Rectangle;
            m_scrollBoxOptions.m_buttonShape.m_colorBorder = DefaultColors.ScrollBar_ScrollBoxOptions_BorderColor;
            m_scrollBoxOptions.m_buttonShape.m_color1 = DefaultColors.ScrollBar_ScrollBoxOptions_Color1;
            m_scrollBoxOptions.m_buttonShape.m_color2 = DefaultColors.ScrollBar_ScrollBoxOptions_Color2;
        }
        /// <summary>
        /// Builds the dotted, one-pixel, non-antialiased line style that is exposed as
        /// KeyControlFocus.
        /// </summary>
        private void CreateKeyControlFocus()
        {
            m_lineStyle = new LineStyle(this);
            m_lineStyle.m_fWidth = 1;
            m_lineStyle.m_iPatternScale = 1;
            m_lineStyle.m_color = Color.Black;
            m_lineStyle.m_enumAntiAliasing = LineAntialias.None;
            m_lineStyle.m_enumJointMitering = LineJointMitering.Rounded;
            m_lineStyle.m_enumPattern = LinePattern.Dot;
        }
        private void CreateOffset()
        {
            m_offset = new PointIntXY(this, 0, 0);
        }

        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread; it starts disabled, and
        /// StartRepeatTimer turns it on.
        /// </summary>
        private void CreateRepeatTimer()
        {
            m_repeatTimer = new Timer();
            m_repeatTimer.Interval = 300;
            m_repeatTimer.Tick += new EventHandler(this.RepeatTimer_Tick);
        }


        /// <summary>
        /// Only this setter disposes the object it replaces. A null argument is replaced by a new
        /// default fill, so m_backgroundFill does not stay null.
        /// </summary>
        private void SetBackgroundFill(Fill fill)
        {
            if (m_backgroundFill != null)
            {
                m_backgroundFill.Dispose();
            }
            m_backgroundFill = fill;
            if (m_backgroundFill != null)
            {
                m_backgroundFill.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateBackgroundFill();
            }
        }
        /// <summary>
        /// A null argument is replaced by a new default, which SetSubNodeOwners relies on, since it
        /// calls all six sub-objects without null checks; the same holds for the setters that
        /// follow.
        /// </summary>
        private void SetKeyControlFocus(LineStyle lineStyle)
        {
            m_lineStyle = lineStyle;
            if (m_lineStyle != null)
            {
                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateKeyControlFocus();
            }
        }

        private void SetOffset(PointIntXY offset)
        {
            m_offset = offset;
            if (m_offset != null)
            {
                m_offset.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateOffset();
            }
        }
        private void SetBorder(Border border)
        {
            m_border = border;
            if (m_border != null)
            {
                m_border.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateBorder();
            }
        }
        private void SetButtonOptions(ScrollButtonOptions buttonOptions)
        {
            m_buttonOptions = buttonOptions;
            if (m_buttonOptions != null)
            {
                m_buttonOptions.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateButtonOptions();
            }
        }
        private void SetScrollBoxOptions(ScrollBoxOptions scrollBoxOptions)
        {
            m_scrollBoxOptions = scrollBoxOptions;
            if (m_scrollBoxOptions != null)
            {
                m_scrollBoxOptions.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateScrollBoxOptions();
            }
        }


        /// <summary>
        /// Unmanaged resources are cleaned up in here.
        /// Instance is probably invalid after this has been called.
        /// </summary>
        ~ScrollBar()
        {
            // The finalizer runs the same Dispose path as an explicit call.
            this.Dispose();
        }
        /// <summary>
        /// Actual disposal of unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Each owned object is released and its field nulled, so that a second Dispose call
            // skips it. Border, focus line and offset are not disposed here.
            base.Dispose();

            if (m_backgroundFill != null)
            {
                m_backgroundFill.Dispose();
                m_backgroundFill = null;
            }
            if (m_scrollBoxOptions != null)
            {
                m_scrollBoxOptions.Dispose();
                m_scrollBoxOptions = null;
            }
            if (m_buttonOptions != null)
            {
                m_buttonOptions.Dispose();
                m_buttonOptions = null;
            }
            if (m_repeatTimer != null)
            {
                m_repeatTimer.Dispose();
                m_repeatTimer = null;
            }
        }

        /// <summary>
        /// Called from BQB whenever an event changed state; it drops all six references together.
        /// </summary>
        internal void CQB()
        {
            this.GZ = null;
            this.HZ = null;
            this.IZ = null;
            this.JZ = null;
            this.KZ = null;
            this.LZ = null;
        }


        /// <summary>
        /// Value has been changed.
        /// </summary>
        [Description("Value has been changed.")]
        public event System.EventHandler ValueChanged
        {
            // Lock-free add: it builds the combined delegate from the value read, and
            // CompareExchange stores it only if the field still holds that value; otherwise it
            // retries with the newer one, so a concurrent add or remove is never lost.
            add
            {
                EventHandler current, expected;
                current = this.m_valueChanged;
                do
                {
                    expected = current;
                    EventHandler newEventHandler = (EventHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_valueChanged, newEventHandler, expected);
                } while ((object)current != (object)expected);
            }
            // The same retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler current, expected;
                current = this.m_valueChanged;
                do
                {
                    expected = current;
                    EventHandler newEventHandler = (EventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_valueChanged, newEventHandler, expected);
                } while ((object)current != (object)expected);
            }
        }

        /// <summary>
        /// Scroll box has been scrolled.
        /// </summary>
        [Description("Scroll box has been scrolled.")]
        public event ScrollHandler Scroll
        {
            // Same lock-free pattern as ValueChanged, for Scroll handlers.
            add
            {
                ScrollHandler current, expected;
                current = this.m_scroll;
                do
                {
                    expected = current;
                    ScrollHandler newEventHandler = (ScrollHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_scroll, newEventHandler, expected);
                } while ((object)current != (object)expected);
            }
            remove
            {
                ScrollHandler current, expected;
                current = this.m_scroll;
                do
                {
                    expected = current;
                    ScrollHandler newEventHandler = (ScrollHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_scroll, newEventHandler, expected);
                } while ((object)current != (object)expected);
            }
        }
        /// <summary>
        /// Handler for Scroll event.
        /// </summary>
        [Description("Handler for Scroll event.")]
        public delegate void ScrollHandler(object sender, ScrollBarScrollType type, ulong oldValue, ulong newValue);


        /// <summary>
        /// Returns false at once when mouse interaction is off or the bar is hidden. Otherwise it
        /// passes the event to the base with fixed arguments, picks one branch from the part in QH
        /// and the action in MW, then updates MW and C for the button used. It returns true while
        /// an action is in progress or when a left release ends one.
        /// </summary>
        internal override bool BQB(MouseEventArgs e, MouseEventType eventType, global::A.FC target, bool flag1, bool flag2)
        {
            if (!m_bMouseInteraction || !m_bVisible)
            {
                return false;
            }
            // The base result seeds the change flag. The base is always called with FC.C, true and
            // false, whatever target and flags were passed in.
            bool changed = base.BQB(e, eventType, global::A.FC.C, true, false);
            bool leftButton = false;
            bool rightButton = false;
            bool anyButton = false;
            leftButton = (e.Button == MouseButtons.Left);
            rightButton = (e.Button == MouseButtons.Right);
            anyButton = (e.Button != MouseButtons.None);
            // Kept so that moving onto another part counts as a change at the end.
            ScrollBar.UG previousPart = this.QH;
            // The wheel state H lasts only until the next event that is not a wheel event, so a
            // press right after scrolling can start a new action.
            if (this.MW == ScrollBar.VG.H && eventType != MouseEventType.WheelScrolled)
            {
                this.MW = ScrollBar.VG.A;
            }
            // Decrement button: it acts when no action is running or this same button is already
            // repeating, so a press that began on another part does not trigger it when the
            // pointer slides over.
            if (this.QH == ScrollBar.UG.B && (this.MW == ScrollBar.VG.A || this.MW == ScrollBar.VG.B))
            {
                if (this.C == MouseItemBase.ObjectMouseState.Selecting)
                {
                    this.MW = ScrollBar.VG.B;
                    this.FZ = m_bKeyControlEnabled;

                    // Unsigned subtraction can wrap. With Value 0 and SmallChange 1 the result is
                    // 18446744073709551615, which the Maximum check turns into 100; since 100 > 0
                    // the last check then gives Minimum, 0.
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

                    // Scroll gets the old value and the proposed one before the value is stored.
                    // If B is null, nothing is passed to WAC, but the value is still set.
                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.SmallDecrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);

                    // The press point is saved so that each timer tick replays the same position.
                    this.m_repeatMousePoint.X = m_iMouseX;
                    this.m_repeatMousePoint.Y = m_iMouseY;
                    this.StartRepeatTimer();
                }
                else if (this.C == MouseItemBase.ObjectMouseState.Release)
                {
                    this.StopRepeatTimer();
                }
            }
            else if (this.QH == ScrollBar.UG.C && (this.MW == ScrollBar.VG.A || this.MW == ScrollBar.VG.C))
            {
                if (this.C == MouseItemBase.ObjectMouseState.Selecting)
                {
                    this.MW = ScrollBar.VG.C;
                    this.FZ = m_bKeyControlEnabled;

                    // The upper limit leaves room for the box. With Maximum 100 and LargeChange
                    // 10, the value stops at 91, so the box covers 91 to 100. If the addition
                    // wraps, the result is less than Value and is set to that limit.
                    ulong newValue = m_ulValue + m_ulSmallChange;
                    if (newValue < m_ulMinimum)
                    {
                        newValue = m_ulMinimum;
                    }
                    if (newValue > m_ulMaximum - m_ulLargeChange + 1)
                    {
                        newValue = m_ulMaximum - m_ulLargeChange + 1;
                    }
                    if (newValue < m_ulValue)
                    {
                        newValue = m_ulMaximum - m_ulLargeChange + 1;
                    }

                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.SmallIncrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);

                    this.m_repeatMousePoint.X = m_iMouseX;
                    this.m_repeatMousePoint.Y = m_iMouseY;
                    this.StartRepeatTimer();
                }
                else if (this.C == MouseItemBase.ObjectMouseState.Release)
                {
                    this.StopRepeatTimer();
                }
            }
            else if (this.QH == ScrollBar.UG.F && this.MW == ScrollBar.VG.A)
            {
                if (this.C == MouseItemBase.ObjectMouseState.Selecting)
                {
                    this.FZ = m_bKeyControlEnabled;
                    this.C = MouseItemBase.ObjectMouseState.Drag;

                    this.m_dragStartPoint.X = m_iMouseX;
                    this.m_dragStartPoint.Y = m_iMouseY;
                    this.m_ulDragStartValue = this.m_ulValue;

                    changed = true;
                }
                else if (this.C == MouseItemBase.ObjectMouseState.Release)
                {
                    this.StopRepeatTimer();
                }
            }
            else if (this.QH == ScrollBar.UG.A && eventType != MouseEventType.Moved && eventType != MouseEventType.WheelScrolled && eventType != MouseEventType.Down && this.C == MouseItemBase.ObjectMouseState.Drag)
            {
                this.F = this.C;
                this.C = MouseItemBase.ObjectMouseState.Idle;
                this.MW = ScrollBar.VG.A;
                this.StopRepeatTimer();
            }

            // Drag maths. Track = MZ.Width minus both button widths, for example 200 - 2*20 = 160
            // px. With range 0 to 100 and LargeChange 10, the box is 10*160/100 = 16 px. Dragging
            // +40 px from a start value of 30 gives 30 + 40*100/160 = 55.
            if (this.MW == ScrollBar.VG.F)
            {
                int deltaX = m_iMouseX - this.m_dragStartPoint.X;

                int trackLength = MZ.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2);

                // Integer division truncates, so a tiny LargeChange over a wide range could give
                // 0; it is raised to 1 below.
                int boxLength = (int)((m_ulLargeChange * (ulong)trackLength) / (m_ulMaximum - m_ulMinimum));

                if (boxLength < 1)
                {
                    boxLength = 1;
                }

                ulong newValue;

                // Leftward drag. When the box fills the whole track, the value is set to Minimum.
                // A subtraction that wraps below zero comes out above Maximum and is caught by the
                // check that follows.
                if (deltaX < 0)
                {
                    if (trackLength - boxLength == 0)
                    {
                        newValue = m_ulMinimum;
                    }
                    else
                    {
                        newValue = this.m_ulDragStartValue - ((ulong)(-deltaX) * (m_ulMaximum - m_ulMinimum)) / (ulong)trackLength;
                    }
                    if (newValue > m_ulMaximum)
                    {
                        newValue = m_ulMinimum;
                    }
                }
                else
                {
                    // Rightward drag. A sum that wraps past ulong.MaxValue comes out below the
                    // start value and is set to Maximum before the final clamp.
                    if (trackLength - boxLength == 0)
                    {
                        newValue = m_ulMinimum;
                    }
                    else
                    {
                        newValue = this.m_ulDragStartValue + ((ulong)deltaX * (m_ulMaximum - m_ulMinimum)) / (ulong)trackLength;
                    }
                    if (newValue < this.m_ulDragStartValue)
                    {
                        newValue = m_ulMaximum;
                    }
                }

                // The final clamp applies to both directions, so the result ends in [Minimum,
                // Maximum - LargeChange + 1]; the example value 55 passes unchanged.
                if (newValue < m_ulMinimum)
                {
                    newValue = m_ulMinimum;
                }
                if (newValue > m_ulMaximum - m_ulLargeChange + 1)
                {
                    newValue = m_ulMaximum - m_ulLargeChange + 1;
                }


                // The drag reports ScrollDrag on every move that reaches here, even if the value
                // does not change.
                if (this.B != null)
                {
                    this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.ScrollDrag,
							m_ulValue,
							newValue});
                }

                this.SetValueInternal(newValue);

                changed = true;
            }
            else if (this.QH == ScrollBar.UG.G && this.MW != ScrollBar.VG.B && this.MW != ScrollBar.VG.C)
            {
                if (this.C == MouseItemBase.ObjectMouseState.Selecting)
                {
                    this.FZ = m_bKeyControlEnabled;
                    this.MW = ScrollBar.VG.G;
                    int trackLength = MZ.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2);

                    int boxLength = (int)((m_ulLargeChange * (ulong)trackLength) / (m_ulMaximum - m_ulMinimum));
                    if (boxLength < 1)
                    {
                        boxLength = 1;
                    }

                    // With a track of 160 and a box of 16 px, the 10 px minimum has no effect; a 4
                    // px box would be treated as 10 px wide here.
                    int minBoxLength = boxLength;
                    if (minBoxLength < ScrollBar.EZ)
                    {
                        minBoxLength = ScrollBar.EZ;
                    }

                    // Box offset in pixels from the track start. With Value 30 on range 0 to 100
                    // and a 160 px track, it is 30*160/100 = 48, capped so that the box stays
                    // inside the track.
                    int boxOffset = (int)(((ulong)(m_ulValue - m_ulMinimum) * (ulong)trackLength) / (m_ulMaximum - m_ulMinimum));
                    if (boxOffset > trackLength - minBoxLength)
                    {
                        boxOffset = trackLength - minBoxLength;
                    }

                    // The box starts after the first button. In the example, boxX = MZ.X + 20 +
                    // 48, so its centre is at MZ.X + 76; a click at MZ.X + 50 is left of it and
                    // steps Value from 30 down to 20.
                    int boxX = MZ.X + (int)m_buttonOptions.m_buttonShape.m_fWidth + boxOffset;
                    ulong newValue = 0;
                    if (m_iMouseX < boxX + minBoxLength / 2)
                    {
                        // The same wrap guard as the small decrement: a result that wrapped past
                        // zero ends at Minimum.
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

                        if (this.B != null)
                        {
                            this.B.WAC(this.m_scroll, new object[] {
								this,
								ScrollBarScrollType.LargeDecrement,
								m_ulValue,
								newValue});
                        }
                    }
                    else
                    {
                        // Large increment. It clamps to Maximum and catches a wrap, then caps at
                        // Maximum - LargeChange + 1, just as the increment button does.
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

                        if (this.B != null)
                        {
                            this.B.WAC(this.m_scroll, new object[] {
								this,
								ScrollBarScrollType.LargeIncrement,
								m_ulValue,
								newValue});
                        }
                    }

                    this.SetValueInternal(newValue);
                    changed = true;

                    this.m_repeatMousePoint.X = m_iMouseX;
                    this.m_repeatMousePoint.Y = m_iMouseY;
                    this.StartRepeatTimer();
                }
                else if (eventType == MouseEventType.WheelScrolled)
                {
                    this.HandleMouseWheel(e);
                    changed = true;
                }
                else if (this.C == MouseItemBase.ObjectMouseState.Release)
                {
                    this.StopRepeatTimer();
                }
            }
            else if (eventType == MouseEventType.WheelScrolled)
            {
                this.HandleMouseWheel(e);
                changed = true;
            }
            else if (eventType == MouseEventType.Down)
            {
                if (leftButton && this.QH != ScrollBar.UG.B && this.QH != ScrollBar.UG.C && this.QH != ScrollBar.UG.F)
                {
                    this.FZ = false;
                    changed = true;
                }
            }
            // Left button over a part. Release ends any action and counts as handled. A Drag state
            // with nothing running turns into box dragging (F), which the next event's drag maths
            // picks up.
            bool handled = false;
            if (this.QH != ScrollBar.UG.A && leftButton)
            {
                if (this.C == MouseItemBase.ObjectMouseState.Release)
                {
                    this.MW = ScrollBar.VG.A;
                    handled = true;
                    this.StopRepeatTimer();
                }
                else if (this.C == MouseItemBase.ObjectMouseState.Drag && this.MW == ScrollBar.VG.A)
                {
                    this.MW = ScrollBar.VG.F;
                }
            }
            else
            {
                // Other buttons over a part: Down, Clicked, DoubleClicked and Up each set C to a
                // matching state and mark a change.
                if (this.QH != ScrollBar.UG.A && (anyButton || rightButton))
                {
                    if (eventType == MouseEventType.Down)
                    {
                        this.C = (anyButton ? MouseItemBase.ObjectMouseState.DownKey : MouseItemBase.ObjectMouseState.DownButton2);

                        changed = true;
                    }
                    else if (eventType == MouseEventType.Clicked)
                    {
                        this.C = (anyButton ? MouseItemBase.ObjectMouseState.ClickKey : MouseItemBase.ObjectMouseState.ClickButton2);

                        changed = true;
                    }
                    else if (eventType == MouseEventType.DoubleClicked)
                    {
                        this.C = (anyButton ? MouseItemBase.ObjectMouseState.DoubleClickKey : MouseItemBase.ObjectMouseState.DoubleClickButton2);

                        changed = true;
                    }
                    else if (eventType == MouseEventType.Up)
                    {
                        this.C = (anyButton ? MouseItemBase.ObjectMouseState.UpKey : MouseItemBase.ObjectMouseState.UpButton2);

                        changed = true;
                    }
                }
                else
                {
                    // Otherwise a change in C since F counts as a change, and Release anywhere
                    // stops repeating and resets the action.
                    if (this.C != this.F)
                    {
                        changed = true;
                    }
                    if (this.C == MouseItemBase.ObjectMouseState.Release)
                    {
                        this.StopRepeatTimer();
                        this.MW = ScrollBar.VG.A;
                    }
                }
            }

            changed |= (previousPart != this.QH);

            // Any change drops the six references that CQB clears.
            if (changed)
            {
                this.CQB();
            }

            return ((this.MW != ScrollBar.VG.A) ? true : handled);
        }

        /// <summary>
        /// Needs B to turn the event into a point. The IsMouseOver call also rewrites QH as a side
        /// effect. After a step, C is Drag and MW is H until the next non-wheel event.
        /// </summary>
        private void HandleMouseWheel(MouseEventArgs e)
        {
            if (this.B == null)
            {
                return;
            }
            PointInt point = this.B.OBC(e);

            if (!this.IsMouseOver(point.X, point.Y) && this.C == MouseItemBase.ObjectMouseState.Idle)
            {
                return;
            }

            this.C = MouseItemBase.ObjectMouseState.Drag;
            this.MW = ScrollBar.VG.H;

            ulong newValue;
            if (e.Delta < 0)
            {
                // A negative Delta steps down. With Value 0 and a step of 1 the subtraction wraps
                // above Maximum and becomes Minimum. A positive Delta is clamped at Maximum, not
                // at Maximum - LargeChange + 1 as the buttons are.
                newValue = m_ulValue - m_ulMouseWheelChange;
                if (newValue > m_ulMaximum)
                {
                    newValue = m_ulMinimum;
                }
            }
            else
            {
                newValue = m_ulValue + m_ulMouseWheelChange;
            }
            if (newValue < m_ulMinimum)
            {
                newValue = m_ulMinimum;
            }
            if (newValue > m_ulMaximum)
            {
                newValue = m_ulMaximum;
            }

            // WAC is called here without a null check on B, which is safe only because of the
            // early return above.
            if (e.Delta < 0)
            {
                this.B.WAC(this.m_scroll, new object[] {
					this,
					ScrollBarScrollType.MouseWheelDecrement,
					m_ulValue,
					newValue});
            }
            else
            {
                this.B.WAC(this.m_scroll, new object[] {
					this,
					ScrollBarScrollType.MouseWheelIncrement,
					m_ulValue,
					newValue});
            }

            this.SetValueInternal(newValue);
        }


        /// <summary>
        /// Determines if given coordinates are over this object.
        /// </summary>
        /// <param name="x">X coordinate to test, in pixel units</param>
        /// <param name="y">Y coordinate to test, in pixel units</param>
        public override bool IsMouseOver(int x, int y)
        {
            // QH is reset first, so a miss leaves it at A. Order matters: GZ, HZ and KZ are tested
            // before the track rectangle, so a press on the box is not read as a track click.
            this.QH = ScrollBar.UG.A;

            if (global::A.TH.P(this.GZ, x, y))
            {
                this.QH = ScrollBar.UG.B;
                return true;
            }

            if (global::A.TH.P(this.HZ, x, y))
            {
                this.QH = ScrollBar.UG.C;
                return true;
            }

            if (global::A.TH.P(this.KZ, x, y))
            {
                this.QH = ScrollBar.UG.F;
                return true;
            }

            // Both edges of MZ count as inside; Rectangle.Contains would exclude Right and Bottom.
            if (MZ.X <= x && x <= MZ.Right && MZ.Y <= y && y <= MZ.Bottom)
            {
                this.QH = ScrollBar.UG.G;
                return true;
            }

            return false;
        }


        private void StartRepeatTimer()
        {
            // The first repeat waits 300 ms; RepeatTimer_Tick then shortens the interval to
            // RepeatIntervalMs, for example 300 ms, then every 20 ms.
            m_repeatTimer.Interval = 300;
            m_repeatTimer.Enabled = true;
        }
        private void StopRepeatTimer()
        {
            m_repeatTimer.Enabled = false;
        }
        /// <summary>
        /// Replays a left-button Down at the saved point through BQB, so repeats follow the same
        /// part and state rules as a real press. It reports a change while an action is in
        /// progress.
        /// </summary>
        private void RepeatTimer_Tick(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = new MouseEventArgs(MouseButtons.Left, 1, this.m_repeatMousePoint.X, this.m_repeatMousePoint.Y, 0);

            this.BQB(mouseArgs, MouseEventType.Down, global::A.FC.C, true, false);

            if (this.MW != ScrollBar.VG.A)
            {
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }

            // Set after the first tick, so a change to RepeatIntervalMs takes effect from the next
            // tick.
            m_repeatTimer.Interval = m_iRepeatIntervalMs;
        }

        /// <summary>
        /// Key handling runs only when key control, visibility and enabling are all on and FZ was
        /// set by a press on the bar, and only when state is DC.A. It ignores modifiers.
        /// </summary>
        internal void ITC(Keys keyCode, Keys modifiers, global::A.DC state)
        {
            // Keys.Next is Page Down and lowers the value by LargeChange; Keys.Prior is Page Up
            // and raises it.
            Keys keyLargeDecrement = Keys.Next;
            Keys keyLargeIncrement = Keys.Prior;
            Keys keyLeft = Keys.Left;
            Keys keyRight = Keys.Right;
            Keys keyDown = Keys.Down;
            Keys keyUp = Keys.Up;

            if (!m_bKeyControlEnabled || !m_bVisible || !m_bEnabled || !this.FZ)
            {
                return;
            }

            bool changed = false;
            if (state == global::A.DC.A)
            {
                if (keyCode == keyLargeDecrement)
                {
                    // Same wrap guard as the mouse large decrement: with Value 5 and LargeChange
                    // 10 the result wraps, becomes Maximum, then exceeds 5 and becomes Minimum.
                    ulong newValue = m_ulValue - m_ulLargeChange;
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

                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.LargeDecrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);
                    changed = true;
                }
                else if (keyCode == keyLargeIncrement)
                {
                    ulong newValue = m_ulValue + m_ulLargeChange;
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

                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.LargeIncrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);
                    changed = true;
                }
                else if (keyCode == keyLeft || keyCode == keyDown)
                {
                    // Left and Down share the small decrement. Unlike the mouse button, the result
                    // is also capped at Maximum - LargeChange + 1.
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
                    if (newValue > m_ulMaximum - m_ulLargeChange + 1)
                    {
                        newValue = m_ulMaximum - m_ulLargeChange + 1;
                    }

                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.SmallDecrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);
                    changed = true;
                }
                else if (keyCode == keyRight || keyCode == keyUp)
                {
                    // Right and Up share the small increment, with the same wrap guard and upper
                    // cap as the mouse button.
                    ulong newValue = m_ulValue + m_ulSmallChange;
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

                    if (this.B != null)
                    {
                        this.B.WAC(this.m_scroll, new object[] {
							this,
							ScrollBarScrollType.SmallIncrement,
							m_ulValue,
							newValue});
                    }

                    this.SetValueInternal(newValue);
                    changed = true;
                }
            }

            // A single notification is sent after any key that changed the value; other keys send
            // nothing.
            if (changed)
            {
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }

        /// <summary>
        /// Shared value store for mouse, wheel, timer and key changes. It clamps to [Minimum,
        /// Maximum] and passes ValueChanged to B.WAC only when the stored value really changed. It
        /// does not call ChildPropertyChanged, so callers do that themselves.
        /// </summary>
        private void SetValueInternal(ulong value)
        {
            ulong oldValue = m_ulValue;
            if (value < m_ulMinimum)
            {
                value = m_ulMinimum;
            }
            if (value > m_ulMaximum)
            {
                value = m_ulMaximum;
            }
            m_ulValue = value;
            if (m_ulValue != oldValue)
            {
                if (this.B != null)
                {
                    this.B.WAC(this.m_valueChanged, new object[] {
						this,
						null});
                }
            }
        }

        /// <summary>
        /// Callback for deserialization completion
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The timer field is NonSerialized and is null after deserialization, so it is
            // re-created before owner links are restored.
            if (m_repeatTimer == null)
            {
                this.CreateRepeatTimer();
            }
            this.SetSubNodeOwners(this);
        }

        /// <summary>
        /// The result is true if the base or any sub-object reported a change. Every sub-object
        /// field must be non-null here, which the Create and Set methods ensure.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);

            changed |= m_backgroundFill.SetSubNodeOwners(this);
            changed |= m_border.SetSubNodeOwners(this);
            changed |= m_lineStyle.SetSubNodeOwners(this);
            changed |= m_scrollBoxOptions.SetSubNodeOwners(this);
            changed |= m_buttonOptions.SetSubNodeOwners(this);
            changed |= m_offset.SetSubNodeOwners(this);

            return changed;
        }
        /// <summary>
        /// Notifications from the border, buttons, box options, focus line or offset get
        /// FlagValueChanged added; all notifications are then forwarded with this scrollbar as
        /// relayer.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (relayer == m_border || relayer == m_buttonOptions || relayer == m_scrollBoxOptions || relayer == m_lineStyle || relayer == m_offset)
            {
                flags |= FlagValueChanged;
            }

            base.ChildPropertyChanged(this, source, flags, param);
        }


        [DefaultValue(true), Description("Is scrollbar visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(true), Description("Is scrollbar enabled or not.")]
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(20), Description("Repeat interval when left mouse button is kept down, in milliseconds.")]
        public int RepeatIntervalMs
        {
            get
            {
                return m_iRepeatIntervalMs;
            }
            set
            {
                // Values below 1 become 1, so the timer never gets a zero interval.
                if (value < 1)
                {
                    value = 1;
                }
                m_iRepeatIntervalMs = value;
            }
        }
        [DefaultValue(typeof(ulong), "0"), Description("Minimum value.")]
        public ulong Minimum
        {
            get
            {
                return m_ulMinimum;
            }
            // Keeps Minimum below Maximum: with Maximum 100, setting 150 stores 99. Value is
            // raised to the new Minimum directly, without SetValueInternal, so no ValueChanged is
            // passed on; a notification is sent only if Minimum actually moved.
            set
            {
                ulong oldMinimum = m_ulMinimum;
                if (value >= m_ulMaximum)
                {
                    value = m_ulMaximum - 1;
                }
                m_ulMinimum = value;
                if (m_ulMinimum > m_ulValue)
                {
                    m_ulValue = m_ulMinimum;
                }
                if (oldMinimum != m_ulMinimum)
                {
                    this.ChildPropertyChanged(this, this, FlagValueChanged, "");
                }
            }
        }
        [DefaultValue(typeof(ulong), "100"), Description("Maximum value.")]
        public ulong Maximum
        {
            get
            {
                return m_ulMaximum;
            }
            // Keeps Maximum above Minimum: with Minimum 0, setting 0 stores 1. A notification is
            // sent only on an actual change.
            set
            {
                ulong oldMaximum = m_ulMaximum;
                if (value <= m_ulMinimum)
                {
                    value = m_ulMinimum + 1;
                }
                m_ulMaximum = value;
                if (oldMaximum != m_ulMaximum)
                {
                    this.ChildPropertyChanged(this, this, FlagValueChanged, "");
                }
            }
        }
        [DefaultValue(typeof(ulong), "0"), Description("Value.")]
        public ulong Value
        {
            get
            {
                return m_ulValue;
            }
            // Clamps like SetValueInternal. It passes ValueChanged and notifies upward only when
            // the value changed and B is not null.
            set
            {
                ulong oldValue = m_ulValue;
                if (value < m_ulMinimum)
                {
                    value = m_ulMinimum;
                }
                if (value > m_ulMaximum)
                {
                    value = m_ulMaximum;
                }
                m_ulValue = value;
                if (m_ulValue != oldValue)
                {
                    if (this.B != null)
                    {
                        this.B.WAC(this.m_valueChanged, new object[] {
							this,
							null});
                        this.ChildPropertyChanged(this, this, FlagValueChanged, "");
                    }
                }
            }
        }
        [DefaultValue(typeof(ulong), "1"), Description("Small change.")]
        public ulong SmallChange
        {
            get
            {
                return m_ulSmallChange;
            }
            // Capped at LargeChange, so with LargeChange 10, setting 25 stores 10.
            set
            {
                if (value > m_ulLargeChange)
                {
                    value = m_ulLargeChange;
                }
                m_ulSmallChange = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(typeof(ulong), "10"), Description("Large change.")]
        public ulong LargeChange
        {
            get
            {
                return m_ulLargeChange;
            }
            // It is first capped at Maximum + 1, then raised to at least 1 and to at least
            // SmallChange. With Maximum 100, setting 500 stores 101.
            set
            {
                if (value > m_ulMaximum + 1)
                {
                    value = m_ulMaximum + 1;
                }
                if (value < 1)
                {
                    value = 1;
                }
                if (value < m_ulSmallChange)
                {
                    value = m_ulSmallChange;
                }
                m_ulLargeChange = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(typeof(ulong), "1"), Description("Mouse wheel change.")]
        public ulong MouseWheelChange
        {
            get
            {
                return m_ulMouseWheelChange;
            }
            // Stored as given, with no clamp and no notification; a 0 makes wheel steps leave the
            // value as it is.
            set
            {
                m_ulMouseWheelChange = value;
            }
        }
        [Description("Background fill.")]
        public Fill BackgroundFill
        {
            get
            {
                return (m_backgroundFill);
            }
            // A null value installs a fresh default fill.
            set
            {
                this.SetBackgroundFill(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(true), Description("Is scrollbar listening to key presses or not.")]
        public bool KeyControlEnabled
        {
            get
            {
                return m_bKeyControlEnabled;
            }
            // Turning key control off also clears FZ and notifies; turning it on sends no
            // notification, and FZ stays false until the next press on the bar.
            set
            {
                m_bKeyControlEnabled = value;
                if (!m_bKeyControlEnabled)
                {
                    this.FZ = false;
                    this.ChildPropertyChanged(this, this, FlagValueChanged, "");
                }
            }
        }
        [Description("Key control focus rectangle line style.")]
        public LineStyle KeyControlFocus
        {
            get
            {
                return (m_lineStyle);
            }
            // A null value installs the default dotted focus line.
            set
            {
                this.SetKeyControlFocus(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [Description("Size.")]
        public Size Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [DefaultValue(ScrollBarAlignment.BelowGraph), Description("Alignment.")]
        public ScrollBarAlignment Alignment
        {
            get
            {
                return (m_alignment);
            }
            set
            {
                m_alignment = value;
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [Description("Offset from position set by Alignment property.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            // A null value installs a new (0, 0) offset.
            set
            {
                this.SetOffset(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [Description("Border around the bar.")]
        public Border Border
        {
            get
            {
                return (m_border);
            }
            // A null value installs the default border.
            set
            {
                this.SetBorder(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [Description("Button options.")]
        public ScrollButtonOptions ButtonOptions
        {
            get
            {
                return (m_buttonOptions);
            }
            // A null value installs default button options.
            set
            {
                this.SetButtonOptions(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }
        [Description("Scroll box options.")]
        public ScrollBoxOptions ScrollBoxOptions
        {
            get
            {
                return (m_scrollBoxOptions);
            }
            // A null value installs default scroll box options.
            set
            {
                this.SetScrollBoxOptions(value);
                this.ChildPropertyChanged(this, this, FlagValueChanged, "");
            }
        }

    }
}
