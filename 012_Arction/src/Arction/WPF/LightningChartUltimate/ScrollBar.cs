/*
 * Implements a horizontal scrollbar whose position is an unsigned 64-bit Value kept between
 * Minimum and Maximum, with stepping by SmallChange, LargeChange and MouseWheelChange. Each
 * dependency property has a changed callback that copies the new value into an m_ field, and some
 * also have a coerce callback that keeps the ranges consistent; the input code reads only those
 * fields. LOB handles mouse events for the part that the latest IsMouseOver call stored in FM, ZID
 * handles the wheel and PRB handles keys. Each of them raises Scroll with the old and new values,
 * then applies the new value through SetValueAndNotify, which raises ValueChanged. A WinForms
 * timer replays LOB while a press is held, and the styling sub nodes are created, owned and
 * disposed here.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using A;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Horizontal scrollbar. Values use unsigned 64-bit integer value range.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Horizontal scrollbar. Values use unsigned 64-bit integer value range.")]
    public class ScrollBar : Arction.WPF.LightningChartUltimate.MouseMoveItem
    {
        #region Dependency properties
        /// <summary>
        /// Mirror of Visible, written only by VisibleChanged; LOB returns false at once and PRB
        /// ignores keys while it is false.
        /// </summary>
        internal bool m_bVisible = true;

        /// <summary>
        /// Gets or sets if scrollbar is visible or not.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if scrollbar is visible or not. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return Convert.ToBoolean((bool)GetValue(VisibleProperty));
            }
            set
            {
                SetValue(VisibleProperty, Convert.ToBoolean(value));
            }
        }

        /// <summary>
        /// Registered with default true and VisibleChanged as the changed callback; there is no
        /// coercion, so any bool is accepted as given.
        /// </summary>
        public static readonly System.Windows.DependencyProperty VisibleProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(99), typeof(bool), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(true, new System.Windows.PropertyChangedCallback(VisibleChanged)));

        /// <summary>
        /// Compares with the mirror first, so a value the bar already holds causes no FQB call.
        /// Otherwise it updates the mirror and passes 512 to FQB, the same flag every visual
        /// property in this class uses.
        /// </summary>
        internal static void VisibleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            bool newValue = (bool)e.NewValue;
            if (scrollBar.m_bVisible == newValue)
            {
                return;
            }
            scrollBar.m_bVisible = newValue;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Mirror of Enabled; when false, LOB returns false before any state is touched and PRB
        /// returns without acting on keys.
        /// </summary>
        internal bool m_bEnabled = true;

        /// <summary>
        /// Gets or sets if scrollbar is enabled or not.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if scrollbar is enabled or not. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return Convert.ToBoolean((bool)GetValue(EnabledProperty));
            }
            set
            {
                SetValue(EnabledProperty, Convert.ToBoolean(value));
            }
        }

        public static readonly System.Windows.DependencyProperty EnabledProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(18359), typeof(bool), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(true, new System.Windows.PropertyChangedCallback(EnabledChanged)));

        /// <summary>
        /// Follows the same pattern as VisibleChanged: the equality test against the mirror avoids
        /// a redundant FQB(512) call when the value is unchanged.
        /// </summary>
        internal static void EnabledChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            bool newValue = (bool)e.NewValue;
            if (scrollBar.m_bEnabled == newValue)
            {
                return;
            }
            scrollBar.m_bEnabled = newValue;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Mirror of RepeatIntervalMs, at least 1 after coercion. It sets the timer period only
        /// from the second repeat onward, because StartRepeatTimer always resets the first delay to
        /// 300 ms. With the default of 100, a held press acts at once, repeats after 300 ms, then
        /// repeats every 100 ms.
        /// </summary>
        internal int m_iRepeatIntervalMs = 100;

        /// <summary>
        /// Gets or sets repeat interval when left mouse button is kept down, in milliseconds.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets repeat interval when left mouse button is kept down, in milliseconds. This is a dependency property.")]
        [DefaultValue(100)]
        public int RepeatIntervalMs
        {
            get
            {
                return Convert.ToInt32((int)GetValue(RepeatIntervalMsProperty));
            }
            set
            {
                SetValue(RepeatIntervalMsProperty, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// Registered with both a changed callback and CoerceRepeatIntervalMs, so the stored value
        /// has already been raised to at least 1 when RepeatIntervalMsChanged runs.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RepeatIntervalMsProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(49989), typeof(int), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(100, new System.Windows.PropertyChangedCallback(RepeatIntervalMsChanged), new System.Windows.CoerceValueCallback(CoerceRepeatIntervalMs)));

        /// <summary>
        /// Has no equality check and no FQB call, because the mirror is read only by
        /// m_mousePressRepeater_Tick when it sets the next timer interval.
        /// </summary>
        internal static void RepeatIntervalMsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            scrollBar.m_iRepeatIntervalMs = (int)e.NewValue;
        }

        /// <summary>
        /// Clamps to at least 1 ms, so 0 or -50 become 1 and the Interval assignment in the tick
        /// handler always receives a positive value.
        /// </summary>
        internal static object CoerceRepeatIntervalMs(System.Windows.DependencyObject d, object baseValue)
        {
            int value = (int)baseValue;
            if (value < 1)
            {
                value = 1;
            }
            return value;
        }

        /// <summary>
        /// Mirror of Minimum. Coercion keeps it strictly below m_ulMaximum, so Maximum - Minimum,
        /// which the drag and track code uses as a divisor, is never zero.
        /// </summary>
        internal ulong m_ulMinimum = 0;

        /// <summary>
        /// Gets or sets minimum value.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets minimum value. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "0")]
        public ulong Minimum
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(MinimumProperty));
            }
            set
            {
                SetValue(MinimumProperty, Convert.ToUInt64(value));
            }
        }

        /// <summary>
        /// Registered with CoerceMinimum, which depends on the current m_ulMaximum, so the accepted
        /// minimum can differ from the requested one.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MinimumProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(2313), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)0, new System.Windows.PropertyChangedCallback(MinimumChanged), new System.Windows.CoerceValueCallback(CoerceMinimum)));

        /// <summary>
        /// Runs after CoerceMinimum has accepted the new minimum. It re-coerces Maximum and Value
        /// against it, raises ValueChanged itself when Value moved, and requests a redraw.
        /// </summary>
        internal static void MinimumChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong newValue = (ulong)e.NewValue;
            if (scrollBar.m_ulMinimum == newValue)
            {
                return;
            }
            scrollBar.m_ulMinimum = newValue;
            // Maximum is re-coerced first so that its lower bound is checked against the minimum
            // just stored in the mirror.
            scrollBar.CoerceValue(MaximumProperty);
            // Value is captured before re-coercion because CoerceMinimum may already have raised
            // m_ulValue. ValuePropertyChanged then finds the mirror equal and returns without
            // notifying, so this method raises ValueChanged itself. Example: with Value 5, setting
            // Minimum to 20 makes CoerceMinimum set m_ulValue to 20, Value coerces from 5 to 20,
            // and the event is raised here.
            ulong shownValue = (ulong)scrollBar.GetValue(ValueProperty);
            scrollBar.CoerceValue(ValueProperty);
            if (shownValue != (ulong)scrollBar.GetValue(ValueProperty) && scrollBar.B != null)
            {
                scrollBar.B.YXC(scrollBar.m_valueChanged, new object[] { scrollBar, null });
            }
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Keeps Minimum strictly below the current Maximum: with Maximum 100, a request of 150
        /// becomes 99. It also lifts the value mirror directly when that mirror lies under the
        /// accepted minimum, before the Value property itself is re-coerced.
        /// </summary>
        internal static object CoerceMinimum(System.Windows.DependencyObject d, object baseValue)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong value = (ulong)baseValue;
            if (value >= scrollBar.m_ulMaximum)
            {
                value = (ulong)scrollBar.m_ulMaximum - 1;
            }
            if (scrollBar.m_ulValue < value)
            {
                scrollBar.m_ulValue = value;
            }
            return value;
        }

        /// <summary>
        /// Mirror of Maximum, kept strictly above m_ulMinimum by coercion; the default is 100.
        /// </summary>
        internal ulong m_ulMaximum = 100;

        /// <summary>
        /// Gets or sets maximum value.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets maximum value. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "100")]
        public ulong Maximum
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(MaximumProperty));
            }
            set
            {
                SetValue(MaximumProperty, Convert.ToUInt64(value));
            }
        }

        /// <summary>
        /// Registered with CoerceMaximum, which reads m_ulMinimum, so the order in which Minimum
        /// and Maximum are set affects which request is adjusted.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MaximumProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(2328), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)100, new System.Windows.PropertyChangedCallback(MaximumChanged), new System.Windows.CoerceValueCallback(CoerceMaximum)));

        /// <summary>
        /// Re-coerces Minimum and then Value against the new maximum. When Value has to drop,
        /// m_ulValue still holds the old number, so ValuePropertyChanged sees a difference and
        /// raises ValueChanged on its own, unlike the Minimum path.
        /// </summary>
        internal static void MaximumChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong newValue = (ulong)e.NewValue;
            if (scrollBar.m_ulMaximum == newValue)
            {
                return;
            }
            scrollBar.m_ulMaximum = newValue;
            scrollBar.CoerceValue(MinimumProperty);
            scrollBar.CoerceValue(ValueProperty);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Keeps Maximum strictly above Minimum: with Minimum 10, a request of 5 becomes 11. A
        /// request equal to Minimum is also raised by one.
        /// </summary>
        internal static object CoerceMaximum(System.Windows.DependencyObject d, object baseValue)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong value = (ulong)baseValue;
            if (value <= scrollBar.m_ulMinimum)
            {
                value = (ulong)scrollBar.m_ulMinimum + 1;
            }
            return value;
        }

        /// <summary>
        /// Mirror of Value that all stepping code computes from. SetValueAndNotify writes this
        /// field before it writes the property.
        /// </summary>
        internal ulong m_ulValue = 0;

        /// <summary>
        /// Gets or sets value.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets value. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "0")]
        public ulong Value
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(ValueProperty));
            }
            set
            {
                SetValue(ValueProperty, Convert.ToUInt64(value));
            }
        }

        /// <summary>
        /// Registered with CoerceScrollValue, so any external set is clamped into [Minimum,
        /// Maximum] before ValuePropertyChanged sees it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(5609), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)0, new System.Windows.PropertyChangedCallback(ValuePropertyChanged), new System.Windows.CoerceValueCallback(CoerceScrollValue)));

        /// <summary>
        /// The equality check prevents a double notification. SetValueAndNotify writes m_ulValue
        /// before calling SetCurrentValue, so this callback returns early for every change made by
        /// input. Only changes from outside reach the event and the FQB call, and both happen only
        /// when B is non-null.
        /// </summary>
        internal static void ValuePropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong newValue = (ulong)e.NewValue;
            if (scrollBar.m_ulValue == newValue)
            {
                return;
            }
            scrollBar.m_ulValue = newValue;
            if (scrollBar.B != null)
            {
                scrollBar.B.YXC(scrollBar.m_valueChanged, new object[] { scrollBar, null });
                scrollBar.FQB(512u);
            }
        }

        /// <summary>
        /// Clamps into [Minimum, Maximum] inclusive. Example: with Minimum 0 and Maximum 100, 250
        /// becomes 100. There is no LargeChange cap here, so a property set can reach Maximum
        /// itself, which the button, drag and paging code stops LargeChange - 1 short of.
        /// </summary>
        internal static object CoerceScrollValue(System.Windows.DependencyObject d, object baseValue)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong value = (ulong)baseValue;
            if (value < scrollBar.m_ulMinimum)
            {
                value = scrollBar.m_ulMinimum;
            }
            else if (value > scrollBar.m_ulMaximum)
            {
                value = scrollBar.m_ulMaximum;
            }
            return value;
        }

        /// <summary>
        /// Mirror of SmallChange, never above m_ulLargeChange after coercion; the increment and
        /// decrement buttons and the arrow keys step by it.
        /// </summary>
        internal ulong m_ulSmallChange = 1;

        /// <summary>
        /// Gets or sets small change.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets small change. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "1")]
        public ulong SmallChange
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(SmallChangeProperty));
            }
            set
            {
                SetValue(SmallChangeProperty, Convert.ToUInt64(value));
            }
        }

        public static readonly System.Windows.DependencyProperty SmallChangeProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50022), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)1, new System.Windows.PropertyChangedCallback(SmallChangeChanged), new System.Windows.CoerceValueCallback(CoerceSmallChange)));

        internal static void SmallChangeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong newValue = (ulong)e.NewValue;
            if (scrollBar.m_ulSmallChange == newValue)
            {
                return;
            }
            scrollBar.m_ulSmallChange = newValue;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Caps SmallChange at the current LargeChange: with LargeChange 10, a request of 25
        /// becomes 10. A request of zero is not raised, so a zero step passes through unchanged.
        /// </summary>
        internal static object CoerceSmallChange(System.Windows.DependencyObject d, object baseValue)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong value = (ulong)baseValue;
            if (value > scrollBar.m_ulLargeChange)
            {
                value = (ulong)scrollBar.m_ulLargeChange;
            }
            return value;
        }

        /// <summary>
        /// Mirror of LargeChange. It is both the paging step and the scroll box length as a share
        /// of Maximum - Minimum in the drag and track pixel math.
        /// </summary>
        internal ulong m_ulLargeChange = 10;

        /// <summary>
        /// Gets or sets large change.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets large change. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "10")]
        public ulong LargeChange
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(LargeChangeProperty));
            }
            set
            {
                SetValue(LargeChangeProperty, Convert.ToUInt64(value));
            }
        }

        public static readonly System.Windows.DependencyProperty LargeChangeProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50045), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)10, new System.Windows.PropertyChangedCallback(LargeChangeChanged), new System.Windows.CoerceValueCallback(CoerceLargeChange)));

        /// <summary>
        /// Same early-return pattern as the other callbacks; a real change updates the mirror and
        /// calls FQB(512), because the box width depends on it.
        /// </summary>
        internal static void LargeChangeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong newValue = (ulong)e.NewValue;
            if (scrollBar.m_ulLargeChange == newValue)
            {
                return;
            }
            scrollBar.m_ulLargeChange = newValue;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Applies three clamps in order, and the last one wins: at most Maximum + 1, at least 1,
        /// then at least SmallChange. Example with Maximum 100 and SmallChange 5: 500 becomes 101,
        /// 0 becomes 1 and then 5, and 3 becomes 5.
        /// </summary>
        internal static object CoerceLargeChange(System.Windows.DependencyObject d, object baseValue)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ulong value = (ulong)baseValue;
            if (value > ((ulong)scrollBar.m_ulMaximum + 1))
            {
                value = (ulong)scrollBar.m_ulMaximum + 1;
            }
            if (value < 1)
            {
                value = 1;
            }
            if (value < scrollBar.m_ulSmallChange)
            {
                value = (ulong)scrollBar.m_ulSmallChange;
            }
            return value;
        }

        /// <summary>
        /// Mirror of MouseWheelChange, the step ZID applies per wheel event whatever the size of
        /// the wheel delta. There is no coercion, so zero leaves the value unchanged on every wheel
        /// event.
        /// </summary>
        internal ulong m_ulMouseWheelChange = 1;

        /// <summary>
        /// Gets or sets mouse wheel change. Increment or decrement when mouse wheel has scrolled over the scroll bar.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets mouse wheel change. Increment or decrement when mouse wheel has scrolled over the scroll bar. This is a dependency property.")]
        [DefaultValue(typeof(ulong), "1")]
        public ulong MouseWheelChange
        {
            get
            {
                return Convert.ToUInt64((ulong)GetValue(MouseWheelChangeProperty));
            }
            set
            {
                SetValue(MouseWheelChangeProperty, Convert.ToUInt64(value));
            }
        }

        public static readonly System.Windows.DependencyProperty MouseWheelChangeProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50068), typeof(ulong), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata((ulong)1, new System.Windows.PropertyChangedCallback(MouseWheelChangeChanged)));

        /// <summary>
        /// Only copies the value into the mirror; nothing is redrawn, because the step matters only
        /// when ZID runs.
        /// </summary>
        internal static void MouseWheelChangeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            scrollBar.m_ulMouseWheelChange = (ulong)e.NewValue;
        }

        /// <summary>
        /// Gets or sets background fill.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets background fill. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.Fill BackgroundFill
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.Fill)GetValue(BackgroundFillProperty);
            }
            set
            {
                SetValue(BackgroundFillProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty BackgroundFillProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50101), typeof(Arction.WPF.LightningChartUltimate.Fill), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(BackgroundFillChanged)));

        /// <summary>
        /// The equality test short-circuits only for non-null values, so a null passes through to
        /// SetBackgroundFill, which replaces it with a default fill. The same test stops the nested
        /// call, made when CreateBackgroundFill stores its new fill through SetCurrentValue, from
        /// disposing the fill it has just built.
        /// </summary>
        internal static void BackgroundFillChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            Arction.WPF.LightningChartUltimate.Fill newValue = (Arction.WPF.LightningChartUltimate.Fill)e.NewValue;
            if (scrollBar.m_backgroundFill == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetBackgroundFill(newValue);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Mirror of KeyControlEnabled; PRB returns at once while it is false, and each press in
        /// LOB copies it into SJB.
        /// </summary>
        internal bool m_bKeyControlEnabled = true;

        /// <summary>
        /// Gets or sets if scrollbar is listening to key presses or not.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if scrollbar is listening to key presses or not. This is a dependency property.")]
        [DefaultValue(true)]
        public bool KeyControlEnabled
        {
            get
            {
                return Convert.ToBoolean((bool)GetValue(KeyControlEnabledProperty));
            }
            set
            {
                SetValue(KeyControlEnabledProperty, Convert.ToBoolean(value));
            }
        }

        public static readonly System.Windows.DependencyProperty KeyControlEnabledProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50130), typeof(bool), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(true, new System.Windows.PropertyChangedCallback(KeyControlEnabledChanged)));

        /// <summary>
        /// Turning key control off also clears SJB and requests a redraw, so keys stay ignored
        /// until a later press sets SJB again. Turning it on changes only the mirror, and FQB is
        /// not called.
        /// </summary>
        internal static void KeyControlEnabledChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            bool newValue = (bool)e.NewValue;
            if (scrollBar.m_bKeyControlEnabled == newValue)
            {
                return;
            }
            scrollBar.m_bKeyControlEnabled = newValue;
            if (!scrollBar.m_bKeyControlEnabled)
            {
                scrollBar.SJB = false;
                scrollBar.FQB(512u);
            }
        }

        /// <summary>
        /// Gets or sets key control focus rectangle line style.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets key control focus rectangle line style. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.LineStyle KeyControlFocus
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.LineStyle)GetValue(KeyControlFocusProperty);
            }
            set
            {
                SetValue(KeyControlFocusProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty KeyControlFocusProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50165), typeof(Arction.WPF.LightningChartUltimate.LineStyle), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(KeyControlFocusChanged)));

        /// <summary>
        /// Uses the same null pass-through as BackgroundFillChanged: a null style reaches
        /// SetKeyControlFocus, which creates the default dotted style.
        /// </summary>
        internal static void KeyControlFocusChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            LineStyle newValue = (LineStyle)e.NewValue;
            if (scrollBar.m_lineStyle == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetKeyControlFocus(newValue);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Integer pixel copy of Size. Its default of 100 x 20 differs from the empty Size used as
        /// the default of the Size property.
        /// </summary>
        internal System.Drawing.Size m_size = new System.Drawing.Size(100, 20);

        /// <summary>
        /// Gets or sets size.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets size. This is a dependency property.")]
        public System.Windows.Size Size
        {
            get
            {
                return (System.Windows.Size)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty SizeProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(3360), typeof(System.Windows.Size), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(new System.Windows.Size(), new System.Windows.PropertyChangedCallback(SizeChanged)));

        /// <summary>
        /// Truncates the WPF doubles toward zero before comparing: 150.7 x 20.2 is stored as 150 x
        /// 20, and a later 150.4 x 20.9 counts as no change and skips FQB.
        /// </summary>
        internal static void SizeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            System.Windows.Size newValue = (System.Windows.Size)e.NewValue;
            int width = (int)newValue.Width;
            int height = (int)newValue.Height;
            if (scrollBar.m_size.Width == width && scrollBar.m_size.Height == height)
            {
                return;
            }
            scrollBar.m_size.Width = width;
            scrollBar.m_size.Height = height;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Mirror of Alignment, default BelowGraph; its position is adjusted further by Offset.
        /// </summary>
        internal ScrollBarAlignment m_alignment = ScrollBarAlignment.BelowGraph;

        /// <summary>
        /// Gets or sets alignment.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets alignment. This is a dependency property.")]
        [DefaultValue(ScrollBarAlignment.BelowGraph)]
        public Arction.WPF.LightningChartUltimate.ScrollBarAlignment Alignment
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.ScrollBarAlignment)GetValue(AlignmentProperty);
            }
            set
            {
                SetValue(AlignmentProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty AlignmentProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(16912), typeof(Arction.WPF.LightningChartUltimate.ScrollBarAlignment), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(Arction.WPF.LightningChartUltimate.ScrollBarAlignment.BelowGraph, new System.Windows.PropertyChangedCallback(AlignmentChanged)));

        /// <summary>
        /// A real change updates the mirror and passes 512 to FQB like the other layout properties.
        /// </summary>
        internal static void AlignmentChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ScrollBarAlignment newValue = (ScrollBarAlignment)e.NewValue;
            if (scrollBar.m_alignment == newValue)
            {
                return;
            }
            scrollBar.m_alignment = newValue;
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Gets or sets offset from position set by Alignment property.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets offset from position set by Alignment property. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.PointIntXY Offset
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.PointIntXY)GetValue(OffsetProperty);
            }
            set
            {
                SetValue(OffsetProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty OffsetProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(131), typeof(Arction.WPF.LightningChartUltimate.PointIntXY), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(OffsetChanged)));

        /// <summary>
        /// A null offset is not stored as null: SetOffset replaces it with a default (0, 0) point
        /// owned by this bar.
        /// </summary>
        internal static void OffsetChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            Arction.WPF.LightningChartUltimate.PointIntXY newValue = (Arction.WPF.LightningChartUltimate.PointIntXY)e.NewValue;
            if (scrollBar.m_offset == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetOffset(newValue);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Gets or sets border around the bar.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets border around the bar. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.Border Border
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.Border)GetValue(BorderProperty);
            }
            set
            {
                SetValue(BorderProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty BorderProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(1093), typeof(Arction.WPF.LightningChartUltimate.Border), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(BorderChanged)));

        /// <summary>
        /// A null border is replaced by SetBorder with the default two-colour outer border before
        /// the redraw request.
        /// </summary>
        internal static void BorderChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            Arction.WPF.LightningChartUltimate.Border newValue = (Arction.WPF.LightningChartUltimate.Border)e.NewValue;
            if (scrollBar.m_border == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetBorder(newValue);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Gets or sets button options.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets button options. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.ScrollButtonOptions ButtonOptions
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.ScrollButtonOptions)GetValue(ButtonOptionsProperty);
            }
            set
            {
                SetValue(ButtonOptionsProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty ButtonOptionsProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50196), typeof(Arction.WPF.LightningChartUltimate.ScrollButtonOptions), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(ButtonOptionsChanged)));

        /// <summary>
        /// A null value reaches SetButtonOptions, which rebuilds the default button colours, so
        /// m_buttonOptions, whose shape width the drag and track math reads, stays non-null.
        /// </summary>
        internal static void ButtonOptionsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ScrollButtonOptions newValue = (ScrollButtonOptions)e.NewValue;
            if (scrollBar.m_buttonOptions == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetButtonOptions(newValue);
            scrollBar.FQB(512u);
        }

        /// <summary>
        /// Gets or sets scroll box options.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets scroll box options. This is a dependency property.")]
        public Arction.WPF.LightningChartUltimate.ScrollBoxOptions ScrollBoxOptions
        {
            get
            {
                return (Arction.WPF.LightningChartUltimate.ScrollBoxOptions)GetValue(ScrollBoxOptionsProperty);
            }
            set
            {
                SetValue(ScrollBoxOptionsProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty ScrollBoxOptionsProperty =
            System.Windows.DependencyProperty.Register(global::A.DK.B(50223), typeof(Arction.WPF.LightningChartUltimate.ScrollBoxOptions), typeof(Arction.WPF.LightningChartUltimate.ScrollBar), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(ScrollBoxOptionsChanged)));

        /// <summary>
        /// A null value reaches SetScrollBoxOptions, which creates default options, and then the
        /// bar is redrawn.
        /// </summary>
        internal static void ScrollBoxOptionsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ScrollBar scrollBar = (ScrollBar)d;
            ScrollBoxOptions newValue = (ScrollBoxOptions)e.NewValue;
            if (scrollBar.m_scrollBoxOptions == newValue && newValue != null)
            {
                return;
            }
            scrollBar.SetScrollBoxOptions(newValue);
            scrollBar.FQB(512u);
        }
        #endregion

        #region Creation
        /// <summary>
        /// Creation
        /// </summary>
        /// <param name="owner">Owner</param>
        public ScrollBar(Arction.WPF.LightningChartUltimate.LightningChartUltimate owner)
            : base(owner)
        {
            // Both constructors share CommonInit, so an instance tied to a chart and a
            // parameterless instance start with the same timer and default sub nodes.
            CommonInit();
        }

        /// <summary>
        /// Creation
        /// </summary>
        public ScrollBar()
        {
            CommonInit();
        }

        /// <summary>
        /// Initialize new instance
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // WPF Freezable cloning asks CreateInstanceCore for a new empty instance; it goes
            // through the parameterless constructor, so the clone also runs CommonInit.
            return new ScrollBar();
        }

        /// <summary>
        /// Common initialization for all constructors
        /// </summary>
        void CommonInit()
        {
            // The order matters: CreateScrollBoxOptions reads colours from m_buttonOptions, so
            // CreateButtonOptions must run before it.
            CreateRepeatTimer();
            CreateBackgroundFill();
            CreateBorder();
            CreateButtonOptions();
            CreateScrollBoxOptions();
            CreateKeyControlFocus();
            CreateOffset();
        }
        #endregion

        #region Private methods for sub nodes
        void CreateBackgroundFill()
        {
            // Builds the fill with this bar as owner, sets its fields, then mirrors each field
            // into the matching property with SetCurrentValue so that field and property agree.
            // The final SetCurrentValue on BackgroundFillProperty re-enters BackgroundFillChanged,
            // which returns early because m_backgroundFill already holds the same object.
            m_backgroundFill = new Arction.WPF.LightningChartUltimate.Fill(this);
            m_backgroundFill.m_enumStyle = RectFillStyle.ColorOnly;
            m_backgroundFill.m_color = Arction.WPF.LightningChartUltimate.DefaultColors.CC;
            m_backgroundFill.m_colorGradient = Arction.WPF.LightningChartUltimate.DefaultColors.DC;
            m_backgroundFill.m_dGradientDirection = 90;
            m_backgroundFill.SetCurrentValue(Arction.WPF.LightningChartUltimate.Fill.StyleProperty, m_backgroundFill.m_enumStyle);
            m_backgroundFill.SetCurrentValue(Arction.WPF.LightningChartUltimate.Fill.ColorProperty, ConversionRoutines.A(m_backgroundFill.m_color));
            m_backgroundFill.SetCurrentValue(Arction.WPF.LightningChartUltimate.Fill.GradientColorProperty, ConversionRoutines.A(m_backgroundFill.m_colorGradient));
            m_backgroundFill.SetCurrentValue(Arction.WPF.LightningChartUltimate.Fill.GradientDirectionProperty, m_backgroundFill.m_dGradientDirection);
            SetCurrentValue(BackgroundFillProperty, m_backgroundFill);
        }

        void CreateBorder()
        {
            // Same field-then-property mirroring as the fill: a two-colour outer border, 2 wide,
            // then stored through BorderProperty, where BorderChanged returns early on the
            // identical object.
            m_border = new Arction.WPF.LightningChartUltimate.Border(this);
            m_border.m_color1 = Arction.WPF.LightningChartUltimate.DefaultColors.EC;
            m_border.m_color2 = Arction.WPF.LightningChartUltimate.DefaultColors.FC;
            m_border.m_fWidth = 2;
            m_border.m_style = Arction.WPF.LightningChartUltimate.BorderType.Outer;
            m_border.SetCurrentValue(Arction.WPF.LightningChartUltimate.Border.Color1Property, ConversionRoutines.A(m_border.m_color1));
            m_border.SetCurrentValue(Arction.WPF.LightningChartUltimate.Border.Color2Property, ConversionRoutines.A(m_border.m_color2));
            m_border.SetCurrentValue(Arction.WPF.LightningChartUltimate.Border.WidthProperty, m_border.m_fWidth);
            m_border.SetCurrentValue(Arction.WPF.LightningChartUltimate.Border.StyleProperty, m_border.m_style);
            SetCurrentValue(BorderProperty, m_border);
        }

        void CreateButtonOptions()
        {
            // Sets colours for both the button body and the symbol drawn on it, with symbol border
            // width 0, and mirrors each into its PointShapeStyle property before storing the
            // options.
            m_buttonOptions = new Arction.WPF.LightningChartUltimate.ScrollButtonOptions(this);
            m_buttonOptions.m_buttonShape.m_colorBorder = Arction.WPF.LightningChartUltimate.DefaultColors.GC;
            m_buttonOptions.m_buttonShape.m_color1 = Arction.WPF.LightningChartUltimate.DefaultColors.HC;
            m_buttonOptions.m_buttonShape.m_color2 = Arction.WPF.LightningChartUltimate.DefaultColors.IC;
            m_buttonOptions.m_symbol.m_color1 = Arction.WPF.LightningChartUltimate.DefaultColors.KC;
            m_buttonOptions.m_symbol.m_color2 = Arction.WPF.LightningChartUltimate.DefaultColors.LC;
            m_buttonOptions.m_symbol.m_colorBorder = Arction.WPF.LightningChartUltimate.DefaultColors.JC;
            m_buttonOptions.m_symbol.m_fBorderWidth = 0;
            m_buttonOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.BorderColorProperty, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_colorBorder));
            m_buttonOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color1Property, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_color1));
            m_buttonOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color2Property, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_color2));
            m_buttonOptions.m_symbol.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color1Property, ConversionRoutines.A(m_buttonOptions.m_symbol.m_color1));
            m_buttonOptions.m_symbol.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color2Property, ConversionRoutines.A(m_buttonOptions.m_symbol.m_color2));
            m_buttonOptions.m_symbol.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.BorderColorProperty, ConversionRoutines.A(m_buttonOptions.m_symbol.m_colorBorder));
            m_buttonOptions.m_symbol.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.BorderWidthProperty, m_buttonOptions.m_symbol.m_fBorderWidth);
            SetCurrentValue(ButtonOptionsProperty, m_buttonOptions);
        }

        void CreateScrollBoxOptions()
        {
            // Relies on m_buttonOptions already existing, because the three property mirrors below
            // read the button options' shape fields.
            m_scrollBoxOptions = new Arction.WPF.LightningChartUltimate.ScrollBoxOptions(this);
            m_scrollBoxOptions.m_style = Arction.WPF.LightningChartUltimate.ScrollButtonStyle.Rectangle;
            m_scrollBoxOptions.m_buttonShape.m_colorBorder = Arction.WPF.LightningChartUltimate.DefaultColors.MC;
            m_scrollBoxOptions.m_buttonShape.m_color1 = Arction.WPF.LightningChartUltimate.DefaultColors.NC;
            m_scrollBoxOptions.m_buttonShape.m_color2 = Arction.WPF.LightningChartUltimate.DefaultColors.OC;
            m_scrollBoxOptions.SetCurrentValue(Arction.WPF.LightningChartUltimate.ScrollBoxOptions.StyleProperty, m_scrollBoxOptions.m_style);
            m_scrollBoxOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.BorderColorProperty, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_colorBorder));
            m_scrollBoxOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color1Property, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_color1));
            m_scrollBoxOptions.m_buttonShape.SetCurrentValue(Arction.WPF.LightningChartUltimate.PointShapeStyle.Color2Property, ConversionRoutines.A(m_buttonOptions.m_buttonShape.m_color2));
            SetCurrentValue(ScrollBoxOptionsProperty, m_scrollBoxOptions);
        }

        void CreateKeyControlFocus()
        {
            // The focus rectangle defaults to a 1-wide black dotted line without antialiasing;
            // width, pattern scale, colour, antialiasing and pattern are mirrored into properties.
            m_lineStyle = new Arction.WPF.LightningChartUltimate.LineStyle(this);
            m_lineStyle.m_fWidth = 1f;
            m_lineStyle.m_iPatternScale = 1;
            m_lineStyle.m_color = System.Drawing.Color.Black;
            m_lineStyle.m_enumAntiAliasing = Arction.WPF.LightningChartUltimate.LineAntialias.None;
            m_lineStyle.m_enumJointMitering = Arction.WPF.LightningChartUltimate.LineJointMitering.Rounded;
            m_lineStyle.m_enumPattern = Arction.WPF.LightningChartUltimate.LinePattern.Dot;
            m_lineStyle.SetCurrentValue(Arction.WPF.LightningChartUltimate.LineStyle.WidthProperty, m_lineStyle.m_fWidth);
            m_lineStyle.SetCurrentValue(Arction.WPF.LightningChartUltimate.LineStyle.PatternScaleProperty, m_lineStyle.m_iPatternScale);
            m_lineStyle.SetCurrentValue(Arction.WPF.LightningChartUltimate.LineStyle.ColorProperty, ConversionRoutines.A(m_lineStyle.m_color));
            m_lineStyle.SetCurrentValue(Arction.WPF.LightningChartUltimate.LineStyle.AntiAliasingProperty, m_lineStyle.m_enumAntiAliasing);
            m_lineStyle.SetCurrentValue(Arction.WPF.LightningChartUltimate.LineStyle.PatternProperty, m_lineStyle.m_enumPattern);
            SetCurrentValue(KeyControlFocusProperty, m_lineStyle);
        }

        void CreateOffset()
        {
            // The offset starts at (0, 0) with this bar as owner, so Alignment alone decides the
            // initial position.
            m_offset = new Arction.WPF.LightningChartUltimate.PointIntXY(this, 0, 0);
            SetCurrentValue(OffsetProperty, m_offset);
        }

        /// <summary>
        /// Create mouse button repeat timer.
        /// </summary>
        void CreateRepeatTimer()
        {
            // A WinForms timer starts disabled; StartRepeatTimer enables it, and the 300 ms here
            // is the delay before the first repeat of a held press.
            m_repeatTimer = new System.Windows.Forms.Timer();
            m_repeatTimer.Interval = 300;
            m_repeatTimer.Tick += new System.EventHandler(m_mousePressRepeater_Tick);
        }

        /// <summary>
        /// Assign given fill to property, or create default fill if null.
        /// </summary>
        void SetBackgroundFill(Arction.WPF.LightningChartUltimate.Fill fill)
        {
            // Disposes the current fill before replacing it, also when the new value is null. A
            // null is then replaced by a freshly created default, so m_backgroundFill is non-null
            // on return.
            if (m_backgroundFill != null)
            {
                m_backgroundFill.Dispose();
            }
            m_backgroundFill = fill;
            if (m_backgroundFill != null)
            {
                // An assigned fill is re-owned by this bar, so its later changes are relayed to
                // this scrollbar.
                m_backgroundFill.SetSubNodeOwners(this);
            }
            else
            {
                CreateBackgroundFill();
            }
        }

        /// <summary>
        /// Assign given style to property, or create default style if null.
        /// </summary>
        void SetKeyControlFocus(Arction.WPF.LightningChartUltimate.LineStyle style)
        {
            // A null style is replaced by the default dotted style, so m_lineStyle stays non-null
            // for SetSubNodeOwners, which calls into it without a null check.
            m_lineStyle = style;
            if (m_lineStyle != null)
            {
                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                CreateKeyControlFocus();
            }
        }

        /// <summary>
        /// Assign given point to property, or create default point if null.
        /// </summary>
        void SetOffset(Arction.WPF.LightningChartUltimate.PointIntXY offset)
        {
            // As with the other setters, an assigned point is re-owned by this bar and a null one
            // is replaced by a new (0, 0) point.
            m_offset = offset;
            if (m_offset != null)
            {
                m_offset.SetSubNodeOwners(this);
            }
            else
            {
                CreateOffset();
            }
        }

        /// <summary>
        /// Assign given border to property, or create default border if null.
        /// </summary>
        void SetBorder(Arction.WPF.LightningChartUltimate.Border border)
        {
            // Keeps m_border non-null by creating the default border for a null value.
            m_border = border;
            if (m_border != null)
            {
                m_border.SetSubNodeOwners(this);
            }
            else
            {
                CreateBorder();
            }
        }

        /// <summary>
        /// Assign given options to property, or create default options if null.
        /// </summary>
        void SetButtonOptions(ScrollButtonOptions options)
        {
            // Keeps m_buttonOptions non-null by creating the default options for a null value; the
            // drag and paging math reads its shape width.
            m_buttonOptions = options;
            if (m_buttonOptions != null)
            {
                m_buttonOptions.SetSubNodeOwners(this);
            }
            else
            {
                CreateButtonOptions();
            }
        }

        /// <summary>
        /// Assign given options to property, or create default options if null.
        /// </summary>
        void SetScrollBoxOptions(ScrollBoxOptions options)
        {
            // Keeps m_scrollBoxOptions non-null by creating the default options for a null value.
            m_scrollBoxOptions = options;
            if (m_scrollBoxOptions != null)
            {
                m_scrollBoxOptions.SetSubNodeOwners(this);
            }
            else
            {
                CreateScrollBoxOptions();
            }
        }

        /// <summary>
        /// Destruction
        /// </summary>
        ~ScrollBar()
        {
            // Runs Dispose from the finalizer; the null checks there let it run after an earlier
            // explicit Dispose without touching released objects.
            Dispose();
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        public override void Dispose()
        {
            // Disposes the base first, then the fill, both option objects and the timer; each is
            // set to null after disposal, so a second call finds nothing to release.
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
        #endregion

        #region Properties
        /// <summary>
        /// The sub-node backing fields are kept non-null by CommonInit and the Set methods until
        /// Dispose, and the owner, relay and hit-test code dereferences them directly.
        /// </summary>
        internal Arction.WPF.LightningChartUltimate.Fill m_backgroundFill;

        internal Arction.WPF.LightningChartUltimate.LineStyle m_lineStyle;

        internal Arction.WPF.LightningChartUltimate.PointIntXY m_offset;

        internal Arction.WPF.LightningChartUltimate.Border m_border;

        internal Arction.WPF.LightningChartUltimate.ScrollButtonOptions m_buttonOptions;
        internal Arction.WPF.LightningChartUltimate.ScrollBoxOptions m_scrollBoxOptions;
        #endregion

        #region Internal variables
        /// <summary>
        /// SJB is set from m_bKeyControlEnabled whenever a button, the box or the track is pressed.
        /// It is cleared when the left button is held on entering another spot, or when key control
        /// is switched off. PRB handles keys only while it is true.
        /// </summary>
        [System.NonSerialized]
        internal bool SJB = false;

        /// <summary>
        /// Values of FM set by IsMouseOver: A for no hit, B for a hit on UJB, C on VJB, F on YJB
        /// and G inside AKB. LOB does a small decrement for B, a small increment for C, box
        /// dragging for F and paging for G.
        /// </summary>
        internal enum QF
        {
            A,
            B,
            C,
            F,
            G
        }

        /// <summary>
        /// The part under the pointer found by the most recent IsMouseOver call, which sets it back
        /// to A at the start of every call.
        /// </summary>
        [System.NonSerialized]
        internal QF FM = QF.A;

        /// <summary>
        /// Values of TJB as the input code assigns them: A none, B decrement button held, C
        /// increment button held, F box drag active, G track press, H wheel step from ZID. LOB
        /// returns true while TJB is anything but A.
        /// </summary>
        internal enum RF
        {
            A,
            B,
            C,
            F,
            G,
            H
        }

        [System.NonSerialized]
        internal RF TJB = RF.A;

        /// <summary>
        /// There are six XI regions, all nulled together by XOB; IsMouseOver tests UJB, VJB and
        /// YJB, in that order.
        /// </summary>
        [System.NonSerialized]
        internal global::A.XI UJB;

        [System.NonSerialized]
        internal global::A.XI VJB;

        [System.NonSerialized]
        internal global::A.XI WJB;

        [System.NonSerialized]
        internal global::A.XI XJB;

        [System.NonSerialized]
        internal global::A.XI YJB;

        [System.NonSerialized]
        internal global::A.XI ZJB;

        /// <summary>
        /// AKB gives the track bounds; the hit test includes its Right and Bottom edges. Its width
        /// minus two button widths is the pixel length over which Minimum to Maximum is spread in
        /// the drag and track math.
        /// </summary>
        [System.NonSerialized]
        internal System.Drawing.Rectangle AKB = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// Not serialized, so it is null after deserialization until OnDeserialized creates a new
        /// one.
        /// </summary>
        [System.NonSerialized]
        private System.Windows.Forms.Timer m_repeatTimer = null;

        /// <summary>
        /// Pointer position and value at the moment the box was pressed. Each drag step is measured
        /// from these rather than from the previous move, so rounding does not build up.
        /// </summary>
        [System.NonSerialized]
        private System.Drawing.Point m_dragStartPoint = new System.Drawing.Point();

        [System.NonSerialized]
        private ulong m_ulDragStartValue = 0;

        [System.NonSerialized]
        private System.Drawing.Point m_pressPoint = new System.Drawing.Point();

        /// <summary>
        /// Minimum box width in pixels used to find the box's centre when a track press decides
        /// between paging down and up.
        /// </summary>
        internal const int RJB = 10;
        #endregion

        #region Events
        /// <summary>
        /// Value has been changed.
        /// </summary>
        [Description("Value has been changed.")]
        public event EventHandler ValueChanged
        {
            // Lock-free subscribe: CompareExchange stores the combined delegate only if the field
            // still holds the snapshot c. When another thread changed it first, d differs from c
            // and the loop retries with the newer list.
            add
            {
                EventHandler d;
                EventHandler c;
                d = m_valueChanged;
                do
                {
                    c = d;
                    d = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_valueChanged, (EventHandler)(System.Delegate.Combine(c, value)), c);
                } while (!ReferenceEquals(d, c));
            }
            // Uses the same retry loop with Delegate.Remove; removing a handler that is not
            // subscribed leaves the list as it was, and the loop ends after one pass.
            remove
            {
                EventHandler d;
                EventHandler c;
                d = m_valueChanged;
                do
                {
                    c = d;
                    d = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_valueChanged, (EventHandler)(System.Delegate.Remove(c, value)), c);
                } while (!ReferenceEquals(d, c));
            }
        }

        /// <summary>
        /// Marked NonSerialized, so subscribers are not written out with the bar and the list
        /// starts empty after deserialization.
        /// </summary>
        [NonSerialized]
        private EventHandler m_valueChanged;

        /// <summary>
        /// Scroll box has been scrolled.
        /// </summary>
        [Description("Scroll box has been scrolled.")]
        public event ScrollHandler Scroll
        {
            // Uses the same CompareExchange retry loop as ValueChanged, applied to the Scroll
            // handlers.
            add
            {
                ScrollHandler d;
                ScrollHandler c;
                d = m_scroll;
                do
                {
                    c = d;
                    d = System.Threading.Interlocked.CompareExchange<ScrollHandler>(ref m_scroll, (ScrollHandler)(System.Delegate.Combine(c, value)), c);
                } while (!ReferenceEquals(d, c));
            }
            // Removal retries exactly like the add accessor until no other thread has changed
            // m_scroll between the read and the exchange.
            remove
            {
                ScrollHandler d;
                ScrollHandler c;
                d = m_scroll;
                do
                {
                    c = d;
                    d = System.Threading.Interlocked.CompareExchange<ScrollHandler>(ref m_scroll, (ScrollHandler)(System.Delegate.Remove(c, value)), c);
                } while (!ReferenceEquals(d, c));
            }
        }

        /// <summary>
        /// Handler for Scroll event.
        /// </summary>
        [Description("Handler for Scroll event.")]
        public delegate void ScrollHandler(object sender, ScrollBarScrollType type, ulong oldValue, ulong newValue);

        /// <summary>
        /// In every input path of this class, Scroll is handed the old and new values before
        /// SetValueAndNotify applies the new one, so handlers still see the old value in m_ulValue.
        /// </summary>
        [NonSerialized]
        private ScrollHandler m_scroll;
        #endregion

        #region Functionality methods
        /// <summary>
        /// Clear temporary variables
        /// </summary>
        internal void XOB()
        {
            // Called by LOB whenever its result flag bRET ends up true, clearing all six XI
            // regions together.
            UJB = null;
            VJB = null;
            WJB = null;
            XJB = null;
            YJB = null;
            ZJB = null;
        }

        /// <summary>
        /// Process mouse events for this instance.
        /// </summary>
        /// <param name="e">Mouse event arguments.</param>
        /// <param name="meType">Mouse event type.</param>
        /// <param name="mice">Mouse event icing type.</param>
        /// <param name="bUpdateIsMouseOver">Update IsMouseOver</param>
        /// <param name="bMouseOverRelationsCreated">Mouse over relations are created</param>
        /// <returns>True if event requests full re-rendering in order to be handled.</returns>
        internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType meType, global::A.HI mice, bool bUpdateIsMouseOver, bool bMouseOverRelationsCreated)
        {
            // m_bMouseInteraction comes from the base class; with any of the three gates off, no
            // state changes and no redraw is requested.
            if (!m_bMouseInteraction || !m_bVisible || !m_bEnabled)
            {
                return false;
            }

            // Base call.
            bool bRET = base.LOB(e, meType, global::A.HI.C, true, false);

            bool bLeftButton = false;
            bool bRightButton = false;
            bool bOtherButton = false;
            // For button events ChangedButton names only the button that changed. Other events
            // read the pressed states instead, so several flags can be true at once.
            System.Windows.Input.MouseButtonEventArgs buttonEventArgs = m_mouseEventArguments as System.Windows.Input.MouseButtonEventArgs;
            if (buttonEventArgs != null)
            {
                bLeftButton = buttonEventArgs.ChangedButton == System.Windows.Input.MouseButton.Left;
                bRightButton = buttonEventArgs.ChangedButton == System.Windows.Input.MouseButton.Right;
                bOtherButton = buttonEventArgs.ChangedButton != System.Windows.Input.MouseButton.Left && buttonEventArgs.ChangedButton != System.Windows.Input.MouseButton.Right;
            }
            else
            {
                bLeftButton = e.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
                bRightButton = e.RightButton == System.Windows.Input.MouseButtonState.Pressed;
                bOtherButton = e.MiddleButton == System.Windows.Input.MouseButtonState.Pressed || e.XButton1 == System.Windows.Input.MouseButtonState.Pressed || e.XButton2 == System.Windows.Input.MouseButtonState.Pressed;
            }

            // The part before this event is kept so that moving between parts alone can force a
            // redraw at the end.
            QF previousPart = FM;
            // The wheel state H set by ZID lasts only until the next non-wheel event, which
            // returns the bar to idle.
            if (TJB == RF.H && meType != MouseEventType.WheelScrolled)
            {
                TJB = RF.A;
            }

            // This branch is entered only when idle or when the decrement button is already held,
            // so a drag or a hold that began on another part cannot trigger it.
            if (FM == QF.B && (TJB == RF.A || TJB == RF.B))
            {
                // Mouse over minus button.
                if (K == ObjectMouseState.Selecting)
                {
                    // Press down.
                    TJB = RF.B;
                    SJB = m_bKeyControlEnabled;
                    // Guards against unsigned underflow. Example with Value 3, SmallChange 5,
                    // Minimum 0 and Maximum 100: 3 - 5 wraps to 2^64 - 2, the second check brings
                    // it to 100, and the third check finds it above the current value and sets
                    // Minimum, 0.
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
                    if (this.B != null)
                    {
                        // Scroll is raised before the value changes, with the current value as old
                        // and the computed value as new.
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.SmallDecrement, m_ulValue, newValue });
                    }
                    SetValueAndNotify(newValue);
                    // Start button repeat timer.
                    m_pressPoint.X = m_iMouseX;
                    m_pressPoint.Y = m_iMouseY;
                    // The first repeat comes 300 ms later; each tick replays LOB, so this branch
                    // runs again while the press lasts.
                    StartRepeatTimer();
                }
                else if (K == ObjectMouseState.Release)
                {
                    StopRepeatTimer();
                }
            }
            else if (FM == QF.C && (TJB == RF.A || TJB == RF.C))
            {
                // Mouse over plus button
                if (K == ObjectMouseState.Selecting)
                {
                    TJB = RF.C;
                    SJB = m_bKeyControlEnabled;
                    // The upper limit is Maximum - LargeChange + 1, where the box's far edge meets
                    // the end of the track. With Maximum 100 and LargeChange 10, Value 90 steps to
                    // 91 and 91 stays at 91. The third check catches a sum that wrapped past the
                    // ulong maximum.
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
                    if (this.B != null)
                    {
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.SmallIncrement, m_ulValue, nSelected });
                    }
                    SetValueAndNotify(nSelected);
                    // Start button repeat timer.
                    m_pressPoint.X = m_iMouseX;
                    m_pressPoint.Y = m_iMouseY;
                    StartRepeatTimer();
                }
                else if (K == ObjectMouseState.Release)
                {
                    StopRepeatTimer();
                }
            }
            else if (FM == QF.F && TJB == RF.A)
            {
                // Handle scroll box dragging.
                if (K == ObjectMouseState.Selecting)
                {
                    // A box press only records the start point and value and sets K to Drag. The
                    // left-button check later in this same call turns TJB into F, so the drag math
                    // runs from the next event.
                    SJB = m_bKeyControlEnabled;
                    K = ObjectMouseState.Drag;
                    m_dragStartPoint.X = m_iMouseX;
                    m_dragStartPoint.Y = m_iMouseY;
                    m_ulDragStartValue = m_ulValue;
                    bRET = true;
                }
                else if (K == ObjectMouseState.Release)
                {
                    StopRepeatTimer();
                }
            }
            else if (FM == QF.A && meType != MouseEventType.Moved && meType != MouseEventType.WheelScrolled && meType != MouseEventType.Entered && K == ObjectMouseState.Drag)
            {
                // Mouse button up.
                L = K;
                // The drag ends when a button event arrives with the pointer off every part; L
                // keeps the Drag state for the later K != L comparison.
                K = ObjectMouseState.Idle;
                TJB = RF.A;
                StopRepeatTimer();
            }

            // Entered on every event while TJB is F, including moves with the pointer off the bar,
            // because the position is taken from m_iMouseX.
            if (TJB == RF.F)
            {
                // Handle dragging.
                int iDiffX = m_iMouseX - m_dragStartPoint.X;
                // Get box rectangle width.
                int width = AKB.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2);
                // Calculate box width.
                int iBoxWidth = (int)((ulong)(width * (long)m_ulLargeChange) / (m_ulMaximum - m_ulMinimum));
                // The box width is LargeChange's share of the range in pixels: track width 200,
                // LargeChange 10 and range 100 give 20, and it is never less than 1.
                if (iBoxWidth < 1)
                {
                    iBoxWidth = 1;
                }
                // Enforce minimum box width.
                int iBoxWidthMin = iBoxWidth;
                if (iBoxWidthMin < RJB)
                {
                    iBoxWidthMin = RJB;
                }
                // Calculate new value.
                ulong nNewValue;
                if (iDiffX < 0)
                {
                    // Move to left.
                    if (width - iBoxWidth == 0)
                    {
                        // When the box fills the whole track there is nothing to scroll, so the
                        // value is pinned to Minimum.
                        nNewValue = m_ulMinimum;
                    }
                    else
                    {
                        // Moves left by the pixel distance times the range over the width: start
                        // value 20, 30 px left, range 100 and width 200 give 20 - 3000 / 200 = 5.
                        // A result that wraps below zero exceeds Maximum and is replaced by
                        // Minimum.
                        nNewValue = m_ulDragStartValue - (ulong)(-iDiffX * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(long)width;
                    }
                    if (nNewValue > m_ulMaximum)
                    {
                        nNewValue = m_ulMinimum;
                    }
                }
                else
                {
                    // Move to right.
                    if (width - iBoxWidth == 0)
                    {
                        nNewValue = m_ulMinimum;
                    }
                    else
                    {
                        // Moves right the same way: start value 20 and 30 px right give 35. A sum
                        // that wraps past the ulong maximum becomes smaller than the start value
                        // and is replaced by Maximum.
                        nNewValue = m_ulDragStartValue + (ulong)(iDiffX * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(long)width;
                    }
                    if (nNewValue < m_ulDragStartValue)
                    {
                        nNewValue = m_ulMaximum;
                    }
                }
                // The final clamp is to [Minimum, Maximum - LargeChange + 1]: with Maximum 100 and
                // LargeChange 10, dragging to 97 yields 91.
                if (nNewValue < m_ulMinimum)
                {
                    nNewValue = m_ulMinimum;
                }
                if (nNewValue > m_ulMaximum - m_ulLargeChange + 1)
                {
                    nNewValue = m_ulMaximum - m_ulLargeChange + 1;
                }
                if (this.B != null)
                {
                    this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.ScrollDrag, m_ulValue, nNewValue });
                }
                // bRET is set so that every drag move requests a redraw, even when the value has
                // not changed.
                SetValueAndNotify(nNewValue);
                bRET = true;
            }
            else if (FM == QF.G && TJB != RF.B && TJB != RF.C)
            {
                // Handle scroll dragging on track.
                if (K == ObjectMouseState.Selecting)
                {
                    // A track press enters G, which keeps the button branches closed until the
                    // press ends.
                    SJB = m_bKeyControlEnabled;
                    TJB = RF.G;
                    // Get box rectangle width.
                    int width = AKB.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2);
                    // Calculate box width.
                    int iBoxWidth = (int)((ulong)(width * (long)m_ulLargeChange) / (m_ulMaximum - m_ulMinimum));
                    if (iBoxWidth < 1)
                    {
                        iBoxWidth = 1;
                    }
                    // Enforce minimum box width.
                    int iBoxWidthMin = iBoxWidth;
                    if (iBoxWidthMin < RJB)
                    {
                        iBoxWidthMin = RJB;
                    }
                    // Calculate box position.
                    int iPos = (int)((ulong)((m_ulValue - m_ulMinimum) * (ulong)width) / (m_ulMaximum - m_ulMinimum));
                    // iPos is the box's left offset in the track: Value 50, Minimum 0, Maximum 100
                    // and width 200 give 100. It is capped so that a box widened to the 10 px
                    // minimum still fits inside the track.
                    if (iPos > width - iBoxWidthMin)
                    {
                        iPos = width - iBoxWidthMin;
                    }
                    // Converts the offset to a pointer X position by adding the track's left edge
                    // and one button width.
                    int iPosPx = AKB.X + (int)(m_buttonOptions.m_buttonShape.m_fWidth) + iPos;
                    // Handle position.
                    ulong newValue = 0;
                    // The split is at the box's centre. With iPosPx 310 and a 20 px box, presses
                    // left of 320 page down by LargeChange and the others page up, so Value 50
                    // becomes 40 or 60.
                    if (m_iMouseX < iPosPx + iBoxWidthMin / 2)
                    {
                        // Uses the same underflow guard as the decrement button: a wrapped
                        // difference exceeds Maximum and ends at Minimum.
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
                            this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.LargeDecrement, m_ulValue, newValue });
                        }
                    }
                    else
                    {
                        // The LargeChange cap is applied last, after the overflow guard: with
                        // Maximum 100 and LargeChange 10, Value 88 becomes 98 and then 91.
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
                        if (newValue > (ulong)m_ulMaximum - m_ulLargeChange + 1)
                        {
                            newValue = m_ulMaximum - m_ulLargeChange + 1;
                        }
                        if (this.B != null)
                        {
                            this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.LargeIncrement, m_ulValue, newValue });
                        }
                    }
                    // Applies the paged value after Scroll, then arms the repeat timer like the
                    // buttons.
                    SetValueAndNotify(newValue);
                    bRET = true;
                    // Start repeat timer.
                    m_pressPoint.X = m_iMouseX;
                    m_pressPoint.Y = m_iMouseY;
                    StartRepeatTimer();
                }
                else if (K == ObjectMouseState.Release)
                {
                    StopRepeatTimer();
                }
            }
            else if (meType == MouseEventType.Entered)
            {
                // A left button held on entering the track or empty space, rather than a button or
                // the box, clears SJB, so later keys are ignored until the bar is pressed again.
                if (bLeftButton && FM != QF.B && FM != QF.C && FM != QF.F)
                {
                    // Close keycontrol if left button was pressed down elsewhere.
                    SJB = false;
                    bRET = true;
                }
            }

            bool bReleased = false;
            // The left-button path runs only over a part; it finishes a release or promotes a box
            // press into a drag.
            if (FM != QF.A && bLeftButton != false)
            {
                // Left button.
                if (K == ObjectMouseState.Release)
                {
                    // A release over the bar ends any hold state and stops repeating; bReleased
                    // makes this call return true so the release is redrawn.
                    TJB = RF.A;
                    bReleased = true;
                    StopRepeatTimer();
                }
                else if (K == ObjectMouseState.Drag && TJB == RF.A)
                {
                    // Promotes the box press recorded earlier into the drag state F, which the
                    // drag math above checks on the next event.
                    TJB = RF.F;
                }
            }
            else
            {
                // Right and other buttons over the bar only map to the matching K states and force
                // a redraw; they never change the value.
                if (FM != QF.A && (bOtherButton || bRightButton))
                {
                    // Other buttons.
                    if (meType == MouseEventType.Entered)
                    {
                        K = bOtherButton ? ObjectMouseState.OtherButtonEnter : ObjectMouseState.RightButtonEnter;
                        bRET = true;
                    }
                    else if (meType == MouseEventType.Clicked)
                    {
                        K = bOtherButton ? ObjectMouseState.OtherButtonClick : ObjectMouseState.RightButtonClick;
                        bRET = true;
                    }
                    else if (meType == MouseEventType.DoubleClicked)
                    {
                        K = bOtherButton ? ObjectMouseState.OtherButtonDoubleClick : ObjectMouseState.RightButtonDoubleClick;
                        bRET = true;
                    }
                    else if (meType == MouseEventType.Up)
                    {
                        K = bOtherButton ? ObjectMouseState.OtherButtonUp : ObjectMouseState.RightButtonUp;
                        bRET = true;
                    }
                }
                else
                {
                    // Any change of mouse state from the previous state L forces a redraw; a
                    // release that reaches this path also stops repeating and clears the hold
                    // state.
                    if (K != L)
                    {
                        bRET = true;
                    }
                    if (K == ObjectMouseState.Release)
                    {
                        StopRepeatTimer();
                        TJB = RF.A;
                    }
                }
            }

            // Moving from one part to another also counts as a change needing a redraw.
            bRET |= previousPart != FM;
            // Need to clear temporary variables?
            if (bRET)
            {
                XOB();
            }

            // Return true if full re-rendering is set.
            if (TJB != RF.A)
            {
                // Returns true while any hold, drag or wheel state is active. Otherwise the result
                // is true only when the left button was released over the bar in this call.
                return true;
            }
            return bReleased;
        }

        /// <summary>
        /// Perform mouse wheel scrolling.
        /// </summary>
        internal void ZID(System.Windows.Input.MouseWheelEventArgs e)
        {
            // Without B there is no point to test, so the wheel is ignored.
            if (B == null)
            {
                return;
            }
            // B.SYC(e) supplies the pointer position. IsMouseOver both tests it and refreshes FM
            // as a side effect.
            PointInt point = B.SYC(e);
            // Acts when the pointer is over the bar, or when the bar is not idle, so the wheel
            // still works during a press or drag with the pointer elsewhere.
            if (!IsMouseOver(point.X, point.Y) && K == ObjectMouseState.Idle)
            {
                return;
            }

            // Sets K to Drag and TJB to H; LOB returns TJB to idle on the next non-wheel event.
            K = ObjectMouseState.Drag;
            TJB = RF.H;
            ulong newValue = 0;
            if (e.Delta < 0)
            {
                // Only the sign of Delta counts. Underflow example: Value 0 with wheel change 1
                // wraps past Maximum and is set to Minimum.
                newValue = m_ulValue - (ulong)m_ulMouseWheelChange;
                if (newValue > m_ulMaximum)
                {
                    newValue = m_ulMinimum;
                }
            }
            else
            {
                newValue = m_ulValue + (ulong)m_ulMouseWheelChange;
            }
            if (newValue < m_ulMinimum)
            {
                newValue = m_ulMinimum;
            }
            // The wheel clamps only to [Minimum, Maximum], without the LargeChange cap, so it can
            // reach values that the buttons and dragging stop short of.
            if (newValue > m_ulMaximum)
            {
                newValue = m_ulMaximum;
            }
            // Scroll is raised here without a B null check, which is safe only because of the
            // early return at the top of the method.
            if (e.Delta < 0)
            {
                this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.MouseWheelDecrement, m_ulValue, newValue });
            }
            else
            {
                this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.MouseWheelIncrement, m_ulValue, newValue });
            }
            SetValueAndNotify(newValue);
        }

        /// <summary>
        /// Check if item is on mouse cursor at given coordinates.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            // FM is reset first, so a miss leaves A. Parts are tested in a fixed order, and a
            // point inside several regions gets the first match.
            FM = QF.A;
            if (global::A.LF.P(UJB, x, y))
            {
                FM = QF.B;
                return true;
            }
            if (global::A.LF.P(VJB, x, y))
            {
                FM = QF.C;
                return true;
            }
            if (global::A.LF.P(YJB, x, y))
            {
                FM = QF.F;
                return true;
            }
            // The track test includes the Right and Bottom edges, so a point on AKB's outer edge
            // still counts as a track hit.
            if (AKB.X <= x && x <= AKB.Right && AKB.Y <= y && y <= AKB.Bottom)
            {
                FM = QF.G;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start mouse button timer.
        /// </summary>
        void StartRepeatTimer()
        {
            // The interval is reset to 300 on every start, so the first repeat delay is the same
            // whatever RepeatIntervalMs holds.
            m_repeatTimer.Interval = 300;
            m_repeatTimer.Enabled = true;
        }

        /// <summary>
        /// Stop mouse button timer.
        /// </summary>
        void StopRepeatTimer()
        {
            // Only disables the timer, so the next StartRepeatTimer starts a fresh 300 ms wait.
            m_repeatTimer.Enabled = false;
        }

        /// <summary>
        /// Timer for repeating press.
        /// </summary>
        void m_mousePressRepeater_Tick(object sender, System.EventArgs e)
        {
            // Repeat the action.
            LOB(new System.Windows.Input.MouseEventArgs(System.Windows.Input.Mouse.PrimaryDevice, System.Environment.TickCount), MouseEventType.Down, global::A.HI.C, true, false);
            // Requests a redraw with flag 512 only while a hold state is still active, then
            // switches to the configured interval for the following ticks.
            if (TJB != RF.A)
            {
                ChildPropertyChanged(this, this, 512u, "");
            }
            // Set interval 
            m_repeatTimer.Interval = m_iRepeatIntervalMs;
        }

        /// <summary>
        /// Perform keyboard handling.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="modifiers">Modifier keys.</param>
        /// <param name="iceType">Icing type.</param>
        internal void PRB(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifiers, global::A.FI iceType)
        {
            // PRB maps Page Down (Next) to a large decrement, Page Up (Prior) to a large
            // increment, Left and Down to a small decrement, and Right and Up to a small
            // increment.
            System.Windows.Input.Key next, prior, left, right, down, up;

            next = System.Windows.Input.Key.Next;
            prior = System.Windows.Input.Key.Prior;
            left = System.Windows.Input.Key.Left;
            right = System.Windows.Input.Key.Right;
            down = System.Windows.Input.Key.Down;
            up = System.Windows.Input.Key.Up;

            // Besides the three property gates, SJB must be set, which happens only after a press
            // on the bar.
            if (!m_bKeyControlEnabled || !m_bVisible || !m_bEnabled || !SJB)
            {
                return;
            }

            bool bRedraw = false;

            // Keys are acted on only when iceType is FI.Idle; for any other value nothing changes
            // and no redraw is requested.
            if (iceType == global::A.FI.Idle)
            {
                ulong newValue = 0;
                // The large decrement uses the same underflow guard as track paging: Value 5 with
                // LargeChange 10 wraps past Maximum and ends at Minimum.
                if (key == next)
                {
                    // Large decrement.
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
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.LargeDecrement, m_ulValue, newValue });
                    }
                    SetValueAndNotify(newValue);
                    bRedraw = true;
                }
                else if (key == prior)
                {
                    // Large increment.
                    newValue = m_ulValue + m_ulLargeChange;
                    // Applies the overflow guard and then the Maximum - LargeChange + 1 cap,
                    // matching a track press on the right of the box.
                    if (newValue < m_ulMinimum)
                    {
                        newValue = m_ulMinimum;
                    }
                    if (newValue > m_ulMaximum)
                    {
                        newValue = (ulong)m_ulMaximum;
                    }
                    if (newValue < m_ulValue)
                    {
                        newValue = (ulong)m_ulMaximum;
                    }
                    if (newValue > (ulong)m_ulMaximum - m_ulLargeChange + 1)
                    {
                        newValue = (ulong)m_ulMaximum - m_ulLargeChange + 1;
                    }
                    if (this.B != null)
                    {
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.LargeIncrement, m_ulValue, newValue });
                    }
                    SetValueAndNotify(newValue);
                    bRedraw = true;
                }
                else if (key == left || key == down)
                {
                    // Small decrement.
                    newValue = m_ulValue - m_ulSmallChange;
                    // The small decrement also applies the LargeChange cap, so a value set above
                    // it through the property is pulled down: Value 98, SmallChange 1, Maximum 100
                    // and LargeChange 10 give 97 and then 91.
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
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.SmallDecrement, m_ulValue, newValue });
                    }
                    SetValueAndNotify(newValue);
                    bRedraw = true;
                }
                else if (key == right || key == up)
                {
                    // Small increment.
                    newValue = m_ulValue + m_ulSmallChange;
                    // Mirrors the increment button: the wrap guard sends an overflowed sum to
                    // Maximum, and the cap then brings it down to Maximum - LargeChange + 1.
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
                        this.B.YXC(m_scroll, new object[] { this, ScrollBarScrollType.SmallIncrement, m_ulValue, newValue });
                    }
                    SetValueAndNotify(newValue);
                    bRedraw = true;
                }
            }
            if (bRedraw)
            {
                // One redraw request per handled key, sent with this bar as both relayer and
                // source.
                ChildPropertyChanged(this, this, 512u, "");
            }
        }

        /// <summary>
        /// Set new value.
        /// </summary>
        void SetValueAndNotify(ulong value)
        {
            // Clamps only to [Minimum, Maximum]; the Maximum - LargeChange + 1 cap is the callers'
            // job.
            if (value < m_ulMinimum)
            {
                value = m_ulMinimum;
            }
            if (value > m_ulMaximum)
            {
                value = m_ulMaximum;
            }
            ulong oldValue = m_ulValue;
            // The field is written before the property, so ValuePropertyChanged returns early and
            // the event below is the only notification.
            m_ulValue = value;
            SetCurrentValue(ValueProperty, m_ulValue);
            // Notify.
            if (oldValue != value && B != null)
            {
                // Raised only when the value actually changed and B is non-null; this method does
                // not call FQB, so callers request their own redraw.
                B.YXC(m_valueChanged, new object[] { this, null });
            }
        }
        #endregion

        #region Start and end methods
        /// <summary>
        /// Initial handling after creation.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // The timer is NonSerialized, so a deserialized bar has none until it is created here.
            if (m_repeatTimer == null)
            {
                CreateRepeatTimer();
            }
            // Re-attaches this bar as owner of the sub nodes read back with it.
            SetSubNodeOwners(this);
        }
        #endregion

        #region Misc
        /// <summary>
        /// Set owner for this node.
        /// </summary>
        /// <param name="ownerNode">Owner</param>
        /// <returns>True if structure was changed</returns>
        public override bool SetSubNodeOwners(Arction.WPF.LightningChartUltimate.IChartNode ownerNode)
        {
            // Sets this bar as owner of all six sub nodes and returns true if any of them reports
            // a change. It dereferences each one without a null check, relying on the Set methods
            // always replacing null with a default.
            bool bChanged;
            bChanged = base.SetSubNodeOwners(ownerNode);
            bChanged |= m_backgroundFill.SetSubNodeOwners(this);
            bChanged |= m_border.SetSubNodeOwners(this);
            bChanged |= m_lineStyle.SetSubNodeOwners(this);
            bChanged |= m_scrollBoxOptions.SetSubNodeOwners(this);
            bChanged |= m_buttonOptions.SetSubNodeOwners(this);
            bChanged |= m_offset.SetSubNodeOwners(this);
            return bChanged;
        }

        /// <summary>
        /// Child properties have been changed.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Changes relayed by the border, either options object, the focus line style or the
            // offset always carry flag 512. Other relayers keep their own flags, and everything is
            // passed on with this bar as the relayer.
            if (relayer == m_border || relayer == m_buttonOptions || relayer == m_scrollBoxOptions || relayer == m_lineStyle || relayer == m_offset)
            {
                flags |= 512u;
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }
        #endregion
    }
}
