/*
 * Implements the horizontal value axis of an XY view. It maps axis values to pixel columns and
 * back, moves its own range as real-time data arrives, trims series data that has scrolled out of
 * view, and measures how much height its labels, title and units need. Dependency properties feed
 * private mirror fields through static changed callbacks, and each callback reports what changed
 * by passing ChangeFlag bits to internal_UpdateDirtyFlag. Setting ScrollPosition drives real-time
 * updates: depending on ScrollMode the range is shifted, and then internal_UpdateScaleRotElements,
 * internal_RemoveXValuesOutOfRange and internal_AdjustRangeToNumericRange run in that order. Mouse
 * scaling is a two-step sequence: internal_OnMouseDown records the anchor values, and
 * internal_OnMouseMove turns them into m_dNewMinValue and m_dNewMaxValue.
 */
namespace Arction.Wpf.Charting.Axes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows;

    using Arction.Wpf.Charting.EventMarkers;
    using Alignment = Arction.RenderingDefinitions.Alignment;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.Views.ViewXY;

    #region AxisX
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description(@"X axis class.")]
    [Serializable()]
    public partial class AxisX : AxisXYBase
    {
        #region Fields
        /// <summary>
        /// The ChangeFlag constants are single bits (2, 4, 128, 32768, 131072) that the changed
        /// handlers OR together into the mask handed to internal_UpdateDirtyFlag. ChangeFlagAll is
        /// zero, so it adds no bit when combined, and every handler in this class that uses it
        /// passes it on its own.
        /// </summary>
        private const uint ChangeFlagAll = 0u;

        private const uint ChangeFlagCheckTicks = 2u;

        /// <summary>
        /// Added to the mask only when ScrollMode changes and the mode being left is Sweeping.
        /// </summary>
        private const uint ChangeFlagLeftSweeping = 4u;

        /// <summary>
        /// Reported when the range jumps in Stepping, Sweeping or Triggering mode, on a scroll mode
        /// change, and when the scrolling gap or stepping interval changes. Scrolling-mode position
        /// changes never add it.
        /// </summary>
        private const uint ChangeFlagSeriesShifted = 128u;

        /// <summary>
        /// Added only when internal_AdjustRangeToNumericRange reports that it had to repair a
        /// non-finite or collapsed range after a scroll step.
        /// </summary>
        private const uint ChangeFlagRefitData = 32768u;

        /// <summary>
        /// Base bit of every scroll-position branch that reports a change, and also part of the
        /// mask for mode, gap and interval changes.
        /// </summary>
        private const uint ChangeFlagSeriesScrolled = 131072u;

        /// <summary>
        /// Line buffers of the axis: the 1 pair belongs to the primary page and the 2 pair to the
        /// secondary page, as internal_RemoveGdiResources releases them in those two groups. They
        /// are NonSerialized, so they are never saved and come back null after deserialization.
        /// </summary>
        [NonSerialized]
        internal LineSegmentBuffer m_x1;

        [NonSerialized]
        internal LineSegmentBuffer m_x2;

        [NonSerialized]
        internal LineSegmentBuffer m_y1;

        [NonSerialized]
        internal LineSegmentBuffer m_y2;

        /// <summary>
        /// Tick segment buffers for the two pages, excluded from serialization like the line
        /// buffers.
        /// </summary>
        [NonSerialized]
        internal TickSegmentBuffer m_tickL1;

        [NonSerialized]
        internal TickSegmentBuffer m_tickL2;

        /// <summary>
        /// In Scrolling mode ScrollPositionChanged sets this to true when the position pushed the
        /// range and to false when the position stayed inside it. The Stepping, Sweeping and
        /// Triggering branches leave it as it was.
        /// </summary>
        [NonSerialized]
        internal bool m_bUpdateRangeInRealtime;

        /// <summary>
        /// The four divider and ring line lists are cleared in place by internal_RemoveGdiResources
        /// rather than replaced. Field initializers do not run under formatter deserialization, so
        /// OnDeserialized recreates any list that comes back null.
        /// </summary>
        [NonSerialized]
        internal List<LineSegmentBuffer> m_axesDividerLinesPrimary = new List<LineSegmentBuffer>();
            
        [NonSerialized]
        internal List<LineSegmentBuffer> m_axesDividerLinesSecondary = new List<LineSegmentBuffer>();
            
        [NonSerialized]
        internal List<LineSegmentBuffer> m_axesRingLinesPrimary = new List<LineSegmentBuffer>();

        [NonSerialized]
        internal List<LineSegmentBuffer> m_axesRingLinesSecondary = new List<LineSegmentBuffer>();

        /// <summary>
        /// internal_SetTriggering never leaves this null, because a null value is replaced with a
        /// fresh default. SetSubNodeOwners calls into it without a null check.
        /// </summary>
        internal Triggering m_triggering;

        /// <summary>
        /// Mirror fields from here to m_enumLabelsPos hold the last value each changed handler
        /// accepted, and their initial values match the registered metadata defaults. Handlers
        /// compare the incoming value with its mirror to skip no-op changes. The range, removal and
        /// conversion code reads these mirrors rather than calling GetValue.
        /// </summary>
        internal XAxisScrollMode m_enumScrollMode = XAxisScrollMode.Scrolling;

        /// <summary>
        /// Last scroll position accepted by ScrollPositionChanged, in axis units. It is assigned
        /// before the mode switch runs.
        /// </summary>
        internal double m_dScrollPos;

        /// <summary>
        /// Amount the range advances in Stepping mode when the position passes the maximum by no
        /// more than this. A larger overshoot snaps the maximum to the position instead.
        /// </summary>
        internal double m_dSteppingInterval = 1.0;

        /// <summary>
        /// Share of the range, in percent, kept free ahead of the scroll position in Scrolling
        /// mode. After validation it lies in 0..90.
        /// </summary>
        internal double m_dScrollingGapPercents;

        /// <summary>
        /// Sweeping gap in percent of graph width. Only values in 0..50 pass validation.
        /// </summary>
        internal double m_dSweepingGapPercents = 5.0;

        /// <summary>
        /// Axis placement in percent of graph height. Changing it releases the line buffers before
        /// every change is reported.
        /// </summary>
        internal double m_dPositionInPercents = 100.0;

        internal AlignmentVertical m_enumAlignment = AlignmentVertical.Bottom;

        internal Alignment m_enumLabelsPos = Alignment.Far;

        /// <summary>
        /// Owned title object. It is replaced through internal_SetAxisTitle, which creates a
        /// default through CreateTitle when given null, so a property change never leaves it null.
        /// </summary>
        internal Arction.Wpf.Charting.Titles.AxisXTitle m_title;

        /// <summary>
        /// Owned units label, managed like m_title through internal_SetAxisUnits and CreateUnits.
        /// </summary>
        internal Arction.Wpf.Charting.Titles.AxisXTitle m_units;

        // The two pages the screen frame draws the axis' series in (primary; secondary, the sweep's second page).
        internal Rectangle m_rcPrimaryArea => m_rectRender;

        /// <summary>
        /// internal_GetAreaIndex and CoordToValue also test IsEmpty before matching a pixel against
        /// this rectangle, so an empty rectangle at X = 0 never claims that column.
        /// </summary>
        internal Rectangle m_rcSecondaryArea => m_rectRenderGap;

        [NonSerialized]
        internal float m_fWidthOfLabelsTitleRot;

        /// <summary>
        /// Height the units label needs, set by CalculateTotalHeight like the title height, or 0
        /// when the units label is missing or hidden.
        /// </summary>
        [NonSerialized]
        internal float m_fHeightOfLabelsUnits;

        [NonSerialized]
        internal float m_fWidthOfLabelsMaxRot;

        /// <summary>
        /// Mouse anchor state: internal_OnMouseDown sets these three fields and
        /// internal_OnMouseMove reads them. A move with no preceding down uses whatever the last
        /// down stored, which is zero at first.
        /// </summary>
        [NonSerialized]
        private bool m_bMouseOverLeftSide;

        [NonSerialized]
        private double m_dMousedOrigX;

        [NonSerialized]
        private double m_dMousedDestX;

        /// <summary>
        /// One measured width per label (or a single entry for the two range-end labels), filled by
        /// CalculateTotalHeight when empty and cleared by internal_UpdateScaleRotElements.
        /// OnDeserialized always replaces it with an empty list.
        /// </summary>
        [NonSerialized]
        internal List<float> m_fActualScaleRotWidths = new List<float>();
        #endregion

        #region Construction
        /// <summary>
        /// Forwards bSetTitles to the base constructor and, unlike the public owner constructor,
        /// leaves IsFirstAxisInView of the view's other axes untouched.
        /// </summary>
        internal AxisX(ViewXY owner, bool bSetTitles)
            : base(owner, bSetTitles)
        {
            this.Construct();
        }

        public AxisX(ViewXY owner)
            : base(owner)
        {
            // Every X axis listed in owner.m_listXAxes at this point is marked as not first. A
            // null owner, which internal_AutoFit uses for its temporary axis, skips this step.
            if (owner != null)
            {
                foreach (AxisX x in owner.m_listXAxes)
                {
                    x.IsFirstAxisInView = false;
                }
            }

            // Sets the X-axis defaults and creates the triggering, title and units objects. See
            // Construct for the order.
            this.Construct();
        }

        /// <summary>
        /// The parameterless constructor is the one CreateInstanceCore uses for Freezable copies.
        /// </summary>
        public AxisX()
            : base()
        {
            this.Construct();
        }
        #endregion

        #region DependencyProperty registrations
        /// <summary>
        /// The metadata default is null. The real default Triggering object is created in Construct
        /// and pushed into the property with SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty TriggeringProperty =
          DependencyProperty.Register(
            @"Triggering",
            typeof(Triggering),
            typeof(AxisX),
            new PropertyMetadata(
              null,
              new PropertyChangedCallback(AxisX.TriggeringChanged)));

        /// <summary>
        /// Gets or sets triggering options. Used when ScrollMode is 'Triggered'.
        /// This is a dependency property.
        /// </summary>
        [Description(@"Gets or sets triggering options. Used when ScrollMode is 'Triggered'. This is a dependency property.")]
        public Triggering Triggering
        {
            get
            {
                return (Triggering)this.GetValue(AxisX.TriggeringProperty);
            }

            set
            {
                this.SetValue(AxisX.TriggeringProperty, value);
            }
        }

        /// <summary>
        /// Changes go through ScrollModeChanged, which throws for a logarithmic axis unless the new
        /// mode is None.
        /// </summary>
        public static readonly DependencyProperty ScrollModeProperty =
          DependencyProperty.Register(
            @"ScrollMode",
            typeof(XAxisScrollMode),
            typeof(AxisX),
            new PropertyMetadata(
              XAxisScrollMode.Scrolling,
              new PropertyChangedCallback(AxisX.ScrollModeChanged)));

        /// <summary>
        /// Gets or sets Scroll mode.
        /// This is a dependency property.
        /// </summary>
        [Description(@"Gets or sets Scroll mode. This is a dependency property.")]
        [DefaultValue(XAxisScrollMode.Scrolling)]
        public XAxisScrollMode ScrollMode
        {
            get
            {
                return (XAxisScrollMode)this.GetValue(AxisX.ScrollModeProperty);
            }

            set
            {
                this.SetValue(AxisX.ScrollModeProperty, value);
            }
        }

        /// <summary>
        /// Changes go through MouseScalingChanged, which refuses to turn scaling on while
        /// ScrollMode is Sweeping.
        /// </summary>
        public static readonly DependencyProperty MouseScalingProperty =
          DependencyProperty.Register(
            @"MouseScaling",
            typeof(bool),
            typeof(AxisX),
            new PropertyMetadata(
              true,
              new PropertyChangedCallback(AxisX.MouseScalingChanged)));

        /// <summary>
        /// Gets or sets if axis min and max values can be adjusted by mouse.
        /// This is a dependency property.
        /// </summary>
        [Description(@"Gets or sets if axis min and max values can be adjusted by mouse. This is a dependency property.")]
        [DefaultValue(true)]
        public bool MouseScaling
        {
            get
            {
                return (bool)this.GetValue(AxisX.MouseScalingProperty);
            }

            set
            {
                this.SetValue(AxisX.MouseScalingProperty, value);
            }
        }

        /// <summary>
        /// Setting this property drives real-time updates. Each new value runs
        /// ScrollPositionChanged, which may move the range and trim old data depending on
        /// ScrollMode.
        /// </summary>
        public static readonly DependencyProperty ScrollPositionProperty =
          DependencyProperty.Register(
            @"ScrollPosition",
            typeof(double),
            typeof(AxisX),
            new PropertyMetadata(
              0.0,
              new PropertyChangedCallback(AxisX.ScrollPositionChanged)));

        /// <summary>
        /// Gets or sets current real-time scrolling position, in X axis values.
        /// This is a dependency property.
        /// </summary>       
        [Description(@"Gets or sets current real-time scrolling position, in X axis values. This is a dependency property.")]
        [DefaultValue(0.0)]
        public double ScrollPosition
        {
            get
            {
                return (double)this.GetValue(AxisX.ScrollPositionProperty);
            }

            set
            {
                this.SetValue(AxisX.ScrollPositionProperty, value);
            }
        }

        /// <summary>
        /// Registered with both validation (0..90) and coercion (clamp to 0..90).
        /// </summary>
        public static readonly DependencyProperty ScrollingGapProperty =
          DependencyProperty.Register(
            @"ScrollingGap",
            typeof(double),
            typeof(AxisX),
            new PropertyMetadata(
              0.0,
              new PropertyChangedCallback(AxisX.ScrollingGapChanged), 
                new CoerceValueCallback(AxisX.CoerceScrollingGap)),
            new ValidateValueCallback(ScrollingGapValidateValueCallback));

        /// <summary>
        /// Validation callback.
        /// </summary>        
        private static bool ScrollingGapValidateValueCallback(object value)
        {
            // Rejects anything that is not a boxed double, and also NaN, which fails both
            // comparisons. WPF validates before it coerces, so an out-of-range number makes
            // SetValue throw ArgumentException instead of being clamped by CoerceScrollingGap.
            if (value is double)
            {
                double v = (double)value;
                if ((v >= 0) && (v <= 90.0))
                {
                    return (true);
                }

                return (false);
            }

            return (false);
        }

        /// <summary>
        /// Coercion callback, limits the value to 0...90.
        /// </summary>
        internal static object CoerceScrollingGap(DependencyObject d, object value)
        {
            // The cast assumes a boxed double. Values from -inf up to 0 map to 0 and values above
            // 90 map to 90, for example 120 becomes 90.
            double v = (double)value;
            if (v < 0.0)
            {
                v = 0.0;
            }
            else if (v > 90.0)
            {
                v = 90.0;
            }

            return v;
        }

        /// <summary>
        /// Gets or sets scrolling gap, percents of graph width.
        /// This is a dependency property.
        /// </summary>      
        [Description(@"Gets or sets scrolling gap, percents of graph width. This is a dependency property.")]
        [DefaultValue(0.0)]
        public double ScrollingGap
        {
            get
            {
                return (double)this.GetValue(AxisX.ScrollingGapProperty);
            }

            set
            {
                this.SetValue(AxisX.ScrollingGapProperty, value);
            }
        }

        /// <summary>
        /// Registered without validation. An interval of zero or below makes every forward step in
        /// ScrollPositionChanged jump straight to the scroll position, because the position then
        /// always exceeds the maximum plus the interval.
        /// </summary>
        public static readonly DependencyProperty SteppingIntervalProperty =
          DependencyProperty.Register(
            @"SteppingInterval",
            typeof(double),
            typeof(AxisX),
            new PropertyMetadata(
              1.0,
              new PropertyChangedCallback(AxisX.SteppingIntervalChanged)));

        /// <summary>
        /// Gets or sets stepping interval.
        /// This is a dependency property.
        /// </summary>       
        [Description(@"Gets or sets stepping interval. This is a dependency property.")]
        [DefaultValue(1.0)]
        public double SteppingInterval
        {
            get
            {
                return (double)this.GetValue(AxisX.SteppingIntervalProperty);
            }

            set
            {
                this.SetValue(AxisX.SteppingIntervalProperty, value);
            }
        }

        /// <summary>
        /// Registered with validation and coercion to 0..50, in the same pattern as ScrollingGap.
        /// </summary>
        public static readonly DependencyProperty SweepingGapProperty =
          DependencyProperty.Register(
            @"SweepingGap",
            typeof(double),
            typeof(AxisX),
            new PropertyMetadata(
              5.0,
              new PropertyChangedCallback(AxisX.SweepingGapChanged),
                new CoerceValueCallback(AxisX.CoerceSweepingGap)),
            new ValidateValueCallback(SweepingGapValidateValueCallback));

        /// <summary>
        /// Validation callback.
        /// </summary>        
        private static bool SweepingGapValidateValueCallback(object value)
        {
            // Rejects non-doubles and NaN. As with ScrollingGap, a value outside 0..50 makes
            // SetValue throw ArgumentException before coercion runs.
            if (value is double)
            {
                double v = (double)value;
                if ((v >= 0) && (v <= 50.0))
                {
                    return (true);
                }

                return (false);
            }

            return (false);
        }

        /// <summary>
        /// Coercion callback, limits the value to 0...50.
        /// </summary>
        internal static object CoerceSweepingGap(DependencyObject d, object value)
        {
            // The cast assumes a boxed double. Negative values become 0 and values above 50 become
            // 50.
            double v = (double)value;
            if (v < 0.0)
            {
                v = 0.0;
            }
            else if (v > 50.0)
            {
                v = 50.0;
            }

            return v;
        }

        /// <summary>
        /// Gets or sets sweeping gap, percents of graph width.
        /// This is a dependency property.
        /// </summary>      
        [Description(@"Gets or sets sweeping gap, percents of graph width. This is a dependency property.")]
        [DefaultValue(5.0)]
        public double SweepingGap
        {
            get
            {
                return (double)this.GetValue(AxisX.SweepingGapProperty);
            }

            set
            {
                this.SetValue(AxisX.SweepingGapProperty, value);
            }
        }

        /// <summary>
        /// Registered without validation or coercion, so any double reaches PositionChanged.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
          DependencyProperty.Register(
            @"Position",
            typeof(double),
            typeof(AxisX),
            new PropertyMetadata(
              100.0,
              new PropertyChangedCallback(AxisX.PositionChanged)));

        /// <summary>
        /// Gets or sets axis placement as percents of the graph height.
        /// This is a dependency property.
        /// </summary>
        [Description(@"Gets or sets axis placement as percents of the graph height. This is a dependency property.")]
        [DefaultValue(100.0)]
        public double Position
        {
            get
            {
                return (double)this.GetValue(AxisX.PositionProperty);
            }

            set
            {
                this.SetValue(AxisX.PositionProperty, value);
            }
        }

        /// <summary>
        /// Changing it releases the line buffers in VerticalAlignChanged before every change is
        /// reported.
        /// </summary>
        public static readonly DependencyProperty VerticalAlignProperty =
          DependencyProperty.Register(
            @"VerticalAlign",
            typeof(AlignmentVertical),
            typeof(AxisX),
            new PropertyMetadata(
              AlignmentVertical.Bottom,
              new PropertyChangedCallback(AxisX.VerticalAlignChanged)));

        /// <summary>
        /// Gets or sets axis alignment from its calculated position.
        /// This is a dependency property.
        /// </summary>
        [Description(@"Gets or sets axis alignment from its calculated position. This is a dependency property.")]
        [DefaultValue(AlignmentVertical.Bottom)]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return (AlignmentVertical)this.GetValue(AxisX.VerticalAlignProperty);
            }

            set
            {
                this.SetValue(AxisX.VerticalAlignProperty, value);
            }
        }

        /// <summary>
        /// Changes report only ChangeFlagCheckTicks and keep the line buffers.
        /// </summary>
        public static readonly DependencyProperty LabelsPositionProperty =
          DependencyProperty.Register(
            @"LabelsPosition",
            typeof(Alignment),
            typeof(AxisX),
            new PropertyMetadata(
              Alignment.Far,
              new PropertyChangedCallback(AxisX.LabelsPositionChanged)));

        /// <summary>
        /// Gets or sets labels position.
        /// This is a dependency property.
        /// </summary>       
        [Description(@"Gets or sets labels position. This is a dependency property.")]
        [DefaultValue(Alignment.Far)]
        public Alignment LabelsPosition
        {
            get
            {
                return (Alignment)this.GetValue(AxisX.LabelsPositionProperty);
            }

            set
            {
                this.SetValue(AxisX.LabelsPositionProperty, value);
            }
        }

        /// <summary>
        /// The metadata default is null. CreateTitle pushes the real default title in with
        /// SetCurrentValue during construction.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
          DependencyProperty.Register(
            @"Title",
            typeof(Arction.Wpf.Charting.Titles.AxisXTitle),
            typeof(AxisX),
            new PropertyMetadata(
              null,
              new PropertyChangedCallback(AxisX.TitleChanged)));

        /// <summary>
        /// Gets or sets axis title.
        /// This is a dependency property.
        /// </summary>        
        [Description(@"Gets or sets axis title. This is a dependency property.")]
        public Arction.Wpf.Charting.Titles.AxisXTitle Title
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.AxisXTitle)this.GetValue(AxisX.TitleProperty);
            }

            set
            {
                this.SetValue(AxisX.TitleProperty, value);
            }
        }

        /// <summary>
        /// The metadata default is null. CreateUnits pushes the real default units label in with
        /// SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty UnitsProperty =
          DependencyProperty.Register(
            @"Units",
            typeof(Arction.Wpf.Charting.Titles.AxisXTitle),
            typeof(AxisX),
            new PropertyMetadata(
              null,
              new PropertyChangedCallback(AxisX.UnitsChanged)));

        /// <summary>
        /// Gets or sets axis units.
        /// This is a dependency property.
        /// </summary>        
        [Description(@"Gets or sets axis units. This is a dependency property.")]
        public Arction.Wpf.Charting.Titles.AxisXTitle Units
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.AxisXTitle)this.GetValue(AxisX.UnitsProperty);
            }

            set
            {
                this.SetValue(AxisX.UnitsProperty, value);
            }
        }
        #endregion

        #region DependencyProperty changed handlers
        /// <summary>
        /// The comparison is by reference, so setting the object already held does nothing. A null
        /// value makes internal_SetTriggering create a default, whose SetCurrentValue re-enters
        /// this handler with that same object and returns at the first check. The outer call then
        /// reports ChangeFlagAll.
        /// </summary>
        internal static
          void TriggeringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            Triggering v2 = (Triggering)e.NewValue;

            if (axisX.m_triggering == v2)
            {
                return;
            }

            axisX.internal_SetTriggering(v2);

            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }

        /// <summary>
        /// The flags are built from the old mode before anything is checked. Leaving Sweeping adds
        /// ChangeFlagLeftSweeping on top of the shifted and scrolled bits.
        /// </summary>
        internal static
          void ScrollModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            XAxisScrollMode v2 = (XAxisScrollMode)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_enumScrollMode == v2)
            {
                return;
            }

            uint f = ChangeFlagSeriesShifted;
            f |= ChangeFlagSeriesScrolled;

            // This is tested while m_enumScrollMode still holds the old mode, so the bit marks the
            // mode being left, not the one being entered.
            if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                f |= ChangeFlagLeftSweeping;
            }

            // The throw comes before the field is assigned and before any flag is sent, so
            // m_enumScrollMode keeps the previous mode. Only None is accepted on a logarithmic
            // axis.
            if ((v2 != XAxisScrollMode.None) &&
                (axisX.m_scaleType == ScaleType.Logarithmic))
            {
                throw new Exception(@"Scroll mode can't be used on axis that has logarithmic scale.");
            }

            axisX.m_enumScrollMode = v2;
            // Pushes the mirrored position back into the property without moving the range. If the
            // property already holds that value WPF raises no change. Otherwise
            // ScrollPositionChanged sees a value equal to m_dScrollPos and returns at once.
            axisX.SetCurrentValue(AxisX.ScrollPositionProperty, axisX.m_dScrollPos);

            axisX.internal_UpdateDirtyFlag(f);
        }

        /// <summary>
        /// Keeps m_bAllowMouseScaling consistent with the scroll mode: in Sweeping mode scaling can
        /// only be off.
        /// </summary>
        internal static
          void MouseScalingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            bool v2 = (bool)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_bAllowMouseScaling == v2)
            {
                return;
            }

            bool bScrollModeSweeping =
                axisX.m_enumScrollMode == XAxisScrollMode.Sweeping;

            // In Sweeping mode the field is forced to false before the check, so mouse scaling
            // stays off even after the exception for a request to turn it on. A request to turn it
            // off is accepted silently, and ChangeFlagAll is still reported.
            if (bScrollModeSweeping)
            {
                // Disallow mouse scaling- can be overridden later
                axisX.m_bAllowMouseScaling = false;

                if (v2)
                {
                    throw new Exception(@"Mouse scaling can't be used when scrolling mode is set to 'Sweeping'.");
                }
            }
            else
            {
                axisX.m_bAllowMouseScaling = v2;
            }

            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }

        /// <summary>
        /// Moves the range according to ScrollMode when the new position leaves the area the mode
        /// allows. It only stores the value when the position stays inside that area or the mode is
        /// None.
        /// </summary>
        internal static
          void ScrollPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            double v2 = (double)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_dScrollPos == v2)
            {
                return;
            }

            // The mirror is updated before the mode switch, so each branch, and the removal code
            // it calls, reads the new position.
            axisX.m_dScrollPos = v2;

            uint f;

            // None, and any mode without a case, falls through the switch: the position is stored
            // but the range and data stay as they are, and no flag is sent.
            switch (axisX.m_enumScrollMode)
            {
                case XAxisScrollMode.Scrolling:
                    {
                        f = ChangeFlagSeriesScrolled;

                        // dGap converts the gap percent into axis units of the current width. For
                        // example, range 0..10 with gap 20 percent gives dGap 2.
                        double dTotalRange = axisX.m_dMaximum - axisX.m_dMinimum;
                        double dGap = axisX.m_dScrollingGapPercents * dTotalRange /
                                    100.0;

                        // The position entered the trailing gap, so the range is moved to put the
                        // position exactly dGap below the maximum, keeping the width. With range
                        // 0..10 and dGap 2, position 9 passes 8, so the maximum becomes 11 and the
                        // minimum 1.
                        if (axisX.m_dScrollPos > axisX.m_dMaximum - dGap)
                        {
                            axisX.m_dMaximum = axisX.m_dScrollPos + dGap;
                            axisX.m_dMinimum = axisX.m_dMaximum - dTotalRange;

                            // The order matters. Label widths are dropped first so the next layout
                            // measures the new labels. Data left of the new minimum is trimmed
                            // next. Last, a non-finite or collapsed range is repaired, which adds
                            // the refit bit.
                            axisX.internal_UpdateScaleRotElements();
                            axisX.internal_RemoveXValuesOutOfRange();

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                f |= ChangeFlagRefitData;
                            }

                            axisX.m_bUpdateRangeInRealtime = true;

                            axisX.internal_UpdateDirtyFlag(f);
                        }
                        else if (axisX.m_dScrollPos < axisX.m_dMinimum + dGap)
                        {
                            // Backward movement into the leading gap pulls the range down so the
                            // position sits dGap above the minimum. With range 10..20 and dGap 2,
                            // position 11 gives 9..19. Unlike the forward branch, no data is
                            // removed here.
                            axisX.m_dMinimum = axisX.m_dScrollPos - dGap;
                            axisX.m_dMaximum = axisX.m_dMinimum + dTotalRange;

                            axisX.internal_UpdateScaleRotElements();

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                f |= ChangeFlagRefitData;
                            }

                            axisX.m_bUpdateRangeInRealtime = true;

                            axisX.internal_UpdateDirtyFlag(f);
                        }
                        else
                        {
                            // The position is inside the free area, so nothing moves and no flag
                            // is sent.
                            axisX.m_bUpdateRangeInRealtime = false;
                        }

                        break;
                    }

                case XAxisScrollMode.Stepping:
                    {
                        f = ChangeFlagSeriesScrolled;

                        // The width is kept across every step, so only the placement of the range
                        // changes.
                        double dTotalRange = axisX.m_dMaximum - axisX.m_dMinimum;

                        // For a forward step, a small overshoot advances the maximum by exactly
                        // one interval and a larger one snaps the maximum to the position. With
                        // range 0..10 and interval 2, position 10.5 gives 2..12, while position 13
                        // (beyond 12) gives 3..13.
                        if (axisX.m_dScrollPos > axisX.m_dMaximum)
                        {
                            if (axisX.m_dScrollPos > axisX.m_dMaximum +
                              axisX.m_dSteppingInterval)
                            {
                                axisX.m_dMaximum = axisX.m_dScrollPos;
                            }
                            else
                            {
                                axisX.m_dMaximum = axisX.m_dMaximum +
                                   axisX.m_dSteppingInterval;
                            }

                            axisX.m_dMinimum = axisX.m_dMaximum - dTotalRange;

                            axisX.internal_UpdateScaleRotElements();
                            axisX.internal_RemoveXValuesOutOfRange();

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                f |= ChangeFlagRefitData;
                            }

                            // Stepping always reports the shift bit, because the range moved by a
                            // discrete amount.
                            f |= ChangeFlagSeriesShifted;
                            axisX.internal_UpdateDirtyFlag(f);
                        }
                        else if (axisX.m_dScrollPos < axisX.m_dMinimum)
                        {
                            // A backward step moves the range down by exactly one interval,
                            // however far below the minimum the position is. With range 5..15 and
                            // interval 2, position 1 gives 3..13.
                            axisX.m_dMinimum = axisX.m_dMinimum -
                              axisX.m_dSteppingInterval;

                            axisX.m_dMaximum = axisX.m_dMinimum + dTotalRange;

                            axisX.internal_UpdateScaleRotElements();

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                f |= ChangeFlagRefitData;
                            }

                            f |= ChangeFlagSeriesShifted;
                            axisX.internal_UpdateDirtyFlag(f);
                        }

                        break;
                    }

                case XAxisScrollMode.Sweeping:
                    {
                        f = ChangeFlagSeriesScrolled;

                        double dTotalRange = axisX.m_dMaximum - axisX.m_dMinimum;

                        // Scroll position is updated by the amount of view width * number (count).
                        if (axisX.m_dScrollPos > axisX.m_dMinimum + (dTotalRange * 2))
                        {
                            // The range only jumps once the position is more than one full width
                            // past the maximum, and then by a whole number of widths. With range
                            // 0..10, position 25 passes 20, count = (int)((25 - 10) / 10) = 1, and
                            // the range becomes 10..20. Position 35 gives count 2 and range
                            // 20..30. Afterwards the position lies between the maximum and the
                            // maximum plus one width, the span CoordToValue maps onto the
                            // secondary area.
                            int count = (int)((axisX.m_dScrollPos - axisX.m_dMaximum) / dTotalRange);

                            axisX.m_dMaximum += dTotalRange * count;
                            axisX.m_dMinimum += dTotalRange * count;

                            axisX.internal_UpdateScaleRotElements();
                            axisX.internal_RemoveXValuesOutOfRange();

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                f |= ChangeFlagRefitData;
                            }

                            f |= ChangeFlagSeriesShifted;
                            axisX.internal_UpdateDirtyFlag(f);
                        }

                        break;
                    }

                case XAxisScrollMode.Triggering:
                    {
                        // Triggering starts from the scrolled bit and adds the shift and refit
                        // bits only on the path where the range moves.
                        uint flagTriggering = ChangeFlagSeriesScrolled;

                        double dTriggerTimeStamp;

                        // When SeekToTrigger reports true, the range stays where it is and only
                        // data that is too old is trimmed, with no flag sent. Otherwise the range
                        // follows the position with its maximum exactly at the position and the
                        // width kept.
                        if (axisX.m_triggering.SeekToTrigger(out dTriggerTimeStamp))
                        {
                            axisX.internal_RemoveXValuesOutOfRange();
                        }
                        else
                        {
                            double dTotalRange = axisX.m_dMaximum - axisX.m_dMinimum;

                            axisX.m_dMaximum = axisX.m_dScrollPos;
                            axisX.m_dMinimum = axisX.m_dMaximum - dTotalRange;

                            axisX.internal_UpdateScaleRotElements();
                            axisX.internal_RemoveXValuesOutOfRange();

                            flagTriggering |= ChangeFlagSeriesShifted;

                            bool graphXRangeChanged = false;
                            axisX.internal_AdjustRangeToNumericRange(ref graphXRangeChanged);

                            if (graphXRangeChanged)
                            {
                                flagTriggering |= ChangeFlagRefitData;
                            }

                            axisX.internal_UpdateDirtyFlag(flagTriggering);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Only a gap that grows can push the range. A gap that shrinks, or that grows without the
        /// position reaching the new gap, falls through and reports the scroll and shift bits.
        /// </summary>
        internal static
          void ScrollingGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            double v2 = (double)e.NewValue;
            double lastGapValue = axisX.m_dScrollingGapPercents;

            // Skip if property is not beeing changed
            if (v2 == lastGapValue)
            {
                return;
            }

            axisX.m_dScrollingGapPercents = v2;

            // If the position already lies inside the larger gap, the maximum is set so that the
            // new gap fits ahead of it. With range 0..10 and the gap raised to 30, the threshold
            // is 0 + 10 * 0.7 = 7. Position 8 passes it, so the maximum becomes 8 + 3 = 11 and the
            // range 1..11.
            if (axisX.m_dScrollingGapPercents > lastGapValue)
            {
                double dTotalRange = axisX.m_dMaximum - axisX.m_dMinimum;

                if (axisX.m_dScrollPos >
                  (axisX.m_dMinimum + dTotalRange *
                  ((100.0 - axisX.m_dScrollingGapPercents) / 100.0)))
                {
                    axisX.m_dMaximum = axisX.m_dScrollPos + dTotalRange *
                                       axisX.m_dScrollingGapPercents / 100.0;

                    axisX.m_dMinimum = axisX.m_dMaximum - dTotalRange;

                    axisX.internal_UpdateScaleRotElements();
                    // This branch returns after dropping the label widths, without sending any
                    // dirty flag and without trimming data.
                    return;
                }
            }

            axisX.internal_UpdateDirtyFlag(ChangeFlagSeriesScrolled |
              ChangeFlagSeriesShifted);
        }

        internal static
          void SteppingIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            double v2 = (double)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_dSteppingInterval == v2)
            {
                return;
            }

            // The range is not moved here. The new interval takes effect at the next
            // ScrollPosition change in Stepping mode.
            axisX.m_dSteppingInterval = v2;

            axisX.internal_UpdateDirtyFlag(ChangeFlagSeriesScrolled |
              ChangeFlagSeriesShifted);
        }

        internal static
          void SweepingGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            // Stores the value without an equality check and without reporting a change flag.
            axisX.m_dSweepingGapPercents = (double)e.NewValue;
        }

        internal static
          void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            double v2 = (double)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_dPositionInPercents == v2)
            {
                return;
            }

            axisX.m_dPositionInPercents = v2;
            // The line buffers and divider lists are released before ChangeFlagAll is reported.
            axisX.internal_RemoveGdiResources();

            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }

        internal static
          void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            AlignmentVertical v2 = (AlignmentVertical)e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_enumAlignment == v2)
            {
                return;
            }

            axisX.m_enumAlignment = v2;
            // As with Position, the buffers are released before every change is reported.
            axisX.internal_RemoveGdiResources();

            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }

        internal static
          void LabelsPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            Alignment v2 = (Alignment) e.NewValue;

            // Skip if property is not beeing changed
            if (axisX.m_enumLabelsPos == v2)
            {
                return;
            }

            // A labels-side change reports only the tick-check bit, so the line buffers are kept.
            axisX.m_enumLabelsPos = v2;
            axisX.internal_UpdateDirtyFlag(ChangeFlagCheckTicks);
        }

        internal static
          void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            var v2 = (Arction.Wpf.Charting.Titles.AxisXTitle)e.NewValue;

            // Skip if same object is reset
            if ((axisX.m_title == v2) && (v2 != null))
            {
                // Setting the title already held (non-null) only re-links its sub-nodes, passing
                // the title itself as owner, and reports nothing. CreateTitle's own
                // SetCurrentValue also lands here when a null title is being replaced.
                axisX.m_title.SetSubNodeOwners(axisX.m_title);
                return;
            }

            // A null value is replaced by a default title inside internal_SetAxisTitle, and every
            // change is then reported once.
            axisX.internal_SetAxisTitle(v2);
            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }

        internal static
          void UnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axisX = (AxisX)d;
            var v2 = (Arction.Wpf.Charting.Titles.AxisXTitle)e.NewValue;

            // Skip if same object is reset
            if ((axisX.m_units == v2) && (v2 != null))
            {
                // Handles the same-object case the way TitleChanged does, including the re-entry
                // from CreateUnits' SetCurrentValue.
                axisX.m_units.SetSubNodeOwners(axisX.m_units);
                return;
            }

            // A null value is replaced by default units inside internal_SetAxisUnits before
            // ChangeFlagAll is reported.
            axisX.internal_SetAxisUnits(v2);
            axisX.internal_UpdateDirtyFlag(ChangeFlagAll);
        }
        #endregion

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Formatter deserialization does not run field initializers, so these NonSerialized
            // lists come back null. Each one is recreated only when it is null.
            if (m_axesDividerLinesPrimary == null)
            {
                m_axesDividerLinesPrimary = new List<LineSegmentBuffer>();
            }

            if (m_axesDividerLinesSecondary == null)
            {
                m_axesDividerLinesSecondary = new List<LineSegmentBuffer>();
            }

            if (m_axesRingLinesPrimary == null)
            {
                m_axesRingLinesPrimary = new List<LineSegmentBuffer>();
            }

            if (m_axesRingLinesSecondary == null)
            {
                m_axesRingLinesSecondary = new List<LineSegmentBuffer>();
            }

            // The label width list is always replaced with an empty one, which makes
            // CalculateTotalHeight measure the labels again for the restored range.
            m_fActualScaleRotWidths = new List<float>();
        
            base.OnDeserialized(context);
        }

        #region OwnMethods
        /// <summary>
        /// The fields are assigned first and then pushed into the dependency properties with
        /// SetCurrentValue. MouseScalingChanged, for example, then finds the value equal to
        /// m_bAllowMouseScaling and returns without sending a flag. SetCurrentValue, unlike
        /// SetValue, leaves any binding or local value source of the property in place.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            this.m_axisColor = DefaultColors.AxisFontColor;
            this.m_valueType = AxisValueType.Time;
            this.m_cursorNibScaleDrag = MouseCursors.SizeWE;
            this.m_bKeepDivCount = false;

            // Keeps mouse scaling off in Sweeping mode, the same rule MouseScalingChanged
            // enforces.
            if (this.m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                this.m_bAllowMouseScaling = false;
            }

            // The triggering object is created before the titles. Its SetCurrentValue re-enters
            // TriggeringChanged with the object already in m_triggering, which returns
            // immediately.
            this.internal_CreateTriggering();

            this.CreateTitle();
            this.CreateUnits();

            // Bind axis properties
            this.SetCurrentValue(
                AxisBase.AxisColorProperty,
                ConversionRoutines.ConvertColor(this.m_axisColor)
            );
            this.SetCurrentValue(
                AxisBase.ValueTypeProperty,
                this.m_valueType
            );
            this.SetCurrentValue(
                AxisBase.KeepDivCountOnRangeChangeProperty,
                this.m_bKeepDivCount
            );
            // Written last so the property reflects the value left after the Sweeping check above.
            this.SetCurrentValue(
                AxisX.MouseScalingProperty,
                this.m_bAllowMouseScaling
            );
        }

        /// <summary>
        /// WPF Freezable copying needs a fresh instance of the same type. The parameterless
        /// constructor runs Construct, so the copy starts from the defaults before WPF copies the
        /// property values onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AxisX();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Releases the line buffers after the base has disposed its own resources.
            this.internal_RemoveGdiResources();
        }

        /// <summary>
        /// Fills the title fields first, then mirrors text, angle, font, color and visibility onto
        /// the title's dependency properties, and last sets this axis' Title property. Because
        /// m_title already holds the object at that point, TitleChanged takes its same-object
        /// branch and sends no flag.
        /// </summary>
        protected virtual void CreateTitle()
        {
            this.m_title = new Arction.Wpf.Charting.Titles.AxisXTitle(this);
            this.m_title.m_strTitleText = @"X axis";
            this.m_title.m_dAngle = 0.0;
            this.m_title.m_font = new WpfFont(
                System.Drawing.FontFamily.GenericSansSerif,
                12.0,
                System.Drawing.FontStyle.Regular);
            this.m_title.m_color = DefaultColors.AxisTitleColor;
            this.m_title.m_shadow.m_color = ChartTools.CalcGradient(
                this.m_title.m_color,
                Color.FromArgb(200, 0, 0, 0),
                90.0);
            this.m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
            this.m_title.m_shadow.m_offset.m_iX = 1;
            this.m_title.m_shadow.m_offset.m_iY = 1;
            this.m_title.m_bVisible = true;
            this.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            this.m_title.m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;
            this.m_title.m_iDistanceFromAxis = 25;
            // The font's owner is the title rather than the axis, so font changes are routed
            // through the title.
            this.m_title.m_font.SetSubNodeOwners(this.m_title);

            // Bind title properties
            this.m_title.SetCurrentValue(TitleBase.TextProperty, this.m_title.m_strTitleText);
            this.m_title.SetCurrentValue(TitleBase.AngleProperty, this.m_title.m_dAngle);
            this.m_title.SetCurrentValue(TitleBase.FontProperty, this.m_title.m_font);
            this.m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertColor(this.m_title.m_color));
            this.m_title.SetCurrentValue(TitleBase.VisibleProperty, this.m_title.m_bVisible);

            // This must come after m_title is assigned, otherwise TitleChanged would see a
            // different object and call internal_SetAxisTitle again.
            this.SetCurrentValue(AxisX.TitleProperty, this.m_title);
        }

        /// <summary>
        /// Builds the units label the same way as the title, but it is hidden by default,
        /// right-aligned, has no shadow and uses a smaller font.
        /// </summary>
        protected virtual void CreateUnits()
        {
            this.m_units = new Arction.Wpf.Charting.Titles.AxisXTitle(this);
            this.m_units.m_strTitleText = @"Units";
            this.m_units.m_dAngle = 0.0;
            this.m_units.m_bVisible = false;
            this.m_units.m_font = new WpfFont(
                System.Drawing.FontFamily.GenericSansSerif,
                10.0,
                System.Drawing.FontStyle.Regular);
            this.m_units.m_color = DefaultColors.AxisUnitsColor;
            this.m_units.m_shadow.m_style = TextShadowStyle.Off;
            this.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            this.m_units.m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Right;
            this.m_units.m_iDistanceFromAxis = 25;
            this.m_units.m_font.SetSubNodeOwners(this.m_units);

            // Bind units properties
            this.m_units.SetCurrentValue(TitleBase.TextProperty, this.m_units.m_strTitleText);
            this.m_units.SetCurrentValue(TitleBase.AngleProperty, this.m_units.m_dAngle);
            this.m_units.SetCurrentValue(TitleBase.VisibleProperty, this.m_units.m_bVisible);
            this.m_units.SetCurrentValue(TitleBase.FontProperty, this.m_units.m_font);
            this.m_units.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertColor(this.m_units.m_color));

            // As in CreateTitle, m_units already holds the object, so UnitsChanged takes its
            // same-object branch.
            this.SetCurrentValue(AxisX.UnitsProperty, this.m_units);
        }

        /// <summary>
        /// The scale nib is 8 wide and 3 high. CalculateTotalHeight uses its height as one lower
        /// bound of the axis height.
        /// </summary>
        protected override void CreateScaleNib()
        {
            base.CreateScaleNib();

            this.m_scaleNib.m_size.m_fHeight = 3f;
            this.m_scaleNib.m_size.m_fWidth = 8f;
        }

        protected override void CreateMajorGridStyle()
        {
            base.CreateMajorGridStyle();

            // Major ticks are aligned Far, the same side as the default LabelsPosition.
            this.m_majorTickStyle.m_enumAlignment = Alignment.Far;
        }

        protected override void CreateMinorTickStyle()
        {
            base.CreateMinorTickStyle();

            // Minor ticks are aligned Far as well. CalculateTotalHeight uses their line length as
            // another lower bound of the axis height.
            this.m_minorTickStyle.m_enumAlignment = Alignment.Far;
        }

        private void internal_SetTriggering(Triggering trNew)
        {
            this.m_triggering = trNew;

            // A non-null object is re-linked to this axis. A null one is replaced by a default
            // through internal_CreateTriggering, which also writes it back into the property.
            if (this.m_triggering != null)
            {
                this.m_triggering.SetSubNodeOwners(this);
            }
            else
            {
                // Create default triggering object
                this.internal_CreateTriggering();
            }
        }

        private void internal_CreateTriggering()
        {
            // The new object is stored before SetCurrentValue, so the re-entered TriggeringChanged
            // sees the same reference and returns.
            this.m_triggering = new Triggering(this);

            this.SetCurrentValue(
                AxisX.TriggeringProperty,
                this.m_triggering
            );
        }

        private void internal_SetAxisTitle(Arction.Wpf.Charting.Titles.AxisXTitle titleNew)
        {
            // The field is assigned before the null test, so CreateTitle overwrites a null
            // immediately and m_title is null only during that call.
            this.m_title = titleNew;

            if (this.m_title != null)
            {
                this.m_title.SetSubNodeOwners(this);
            }
            else
            {
                // Create default title
                this.CreateTitle();
            }
        }

        private void internal_SetAxisUnits(Arction.Wpf.Charting.Titles.AxisXTitle titleNew)
        {
            // Same pattern as internal_SetAxisTitle, using CreateUnits for the default.
            this.m_units = titleNew;

            if (this.m_units != null)
            {
                this.m_units.SetSubNodeOwners(this);
            }
            else
            {
                // Create default units
                this.CreateUnits();
            }
        }

        /// <summary>
        /// Takes the spacing from the numeric overload and discards its numDivs output.
        /// CalcAutoStringFormat then rounds the spacing into tick values and returns the matching
        /// label format through autoLabelNumberFormat.
        /// </summary>
        internal double[] CalculateAutoDiv(int numLabels, out string autoLabelNumberFormat, double min, double max)
        {
            int numDivs = 1;
            double autoDivSpacing = CalculateAutoDiv(
                numLabels,
                out numDivs,
                min,
                max);

            return this.CalcAutoStringFormat(
                autoDivSpacing, 
                min,
                max,
                out autoLabelNumberFormat);
        }

        internal double CalculateAutoDiv(
            int numLabels, 
            out int numDivs, 
            double min, 
            double max)
        {
            // The label budget is shrunk by the export scale and by the extra-space percent. For
            // example, 10 labels at scale 1 with m_dAutoDivSpacePercent 25 give (int)(10 / 1.25) =
            // 8 intervals. Integer truncation sends budgets below 2 to the single-interval case.
            int nLabels = (int)(numLabels / (this.m_dImageHQScale *
                (100.0 + this.m_dAutoDivSpacePercent) / 100.0));

            // Check for numLabels in case one label exists
            double autoDivSpacing;
            // With zero or one interval the whole range is a single division.
            if (nLabels <= 1)
            {
                autoDivSpacing = max - min;
            }
            else
            {
                autoDivSpacing = (max - min) / nLabels;
            }

            // Abs makes a max below min usable. The m_cdDIT floor keeps a zero-width range from
            // giving a zero spacing, which would make the modulo below NaN.
            autoDivSpacing = Math.Max(
                Math.Abs(autoDivSpacing),
                m_cdDIT);

            // numDivs starts from the interval count and may gain one more division below.
            numDivs = nLabels;

            // check if there is need for extra tick at the end
            if ((max % autoDivSpacing) < m_cdDIT)
            {
                // When the remainder of max over the spacing is below m_cdDIT, one more division
                // is counted so a tick falls on the end. A negative max gives a negative
                // remainder, which passes this test as well.
                numDivs++;
            }

            return autoDivSpacing;
        }

        /// <summary>
        /// Releases the secondary-page buffers first and then the primary ones. The lists are
        /// cleared in place, so anything else holding the same list sees it empty. The null checks
        /// cover lists that have not yet been recreated after deserialization.
        /// </summary>
        internal override void internal_RemoveGdiResources()
        {
            base.internal_RemoveGdiResources();

            if (this.m_axesDividerLinesSecondary != null)
            {
                this.m_axesDividerLinesSecondary.Clear();
            }

            if (this.m_axesRingLinesSecondary != null)
            {
                this.m_axesRingLinesSecondary.Clear();
            }
            
            // The line buffers are dropped by setting them to null.
            this.m_x2 = null;
            this.m_y2 = null;

            if (this.m_axesDividerLinesPrimary != null)
            {
                this.m_axesDividerLinesPrimary.Clear();
            }

            if (this.m_axesRingLinesPrimary != null)
            {
                this.m_axesRingLinesPrimary.Clear();
            }
            
            this.m_x1 = null;
            this.m_y1 = null;
        }

        public override string ToString()
        {
            return @"AxisX";
        }

        /// <summary>
        /// The results are OR-ed, so the method reports a change if any part re-linked. Title and
        /// units are skipped when null.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            if (this.m_title != null)
            {
                bChanged |= this.m_title.SetSubNodeOwners(this);
            }

            if (this.m_units != null)
            {
                bChanged |= this.m_units.SetSubNodeOwners(this);
            }

            // This call has no null check. Construct and internal_SetTriggering are the places in
            // this class that assign the field, and both leave an object in it.
            bChanged |= this.m_triggering.SetSubNodeOwners(this);

            return bChanged;
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Builds the label text of the range maximum and returns its pixel length along the label
        /// angle, as given by LineRotationRoutines.FindLineLength, rounded up. It returns 20 when
        /// the axis has no chart or the chart has no renderer.
        /// </summary>
        internal int getVisibleLabelsDigitCount(bool isRotated)
        {
            string LabelText;
            string LabelFormatStr;

            /* Time, DateTime, Duration, Number, Value, Custom */
            if (this.m_valueType == AxisValueType.Time ||
                this.m_valueType == AxisValueType.DateTime)
            {
                // Time and DateTime labels treat the value as seconds: the value goes to
                // TimeSpan.FromSeconds and then to DateTime via ticks. Values too large for either
                // type, and NaN, throw; the empty catch leaves DateTime.MaxValue, so that text is
                // measured instead.
                LabelFormatStr = AxisBase.GetTimeLabelFormat(m_dMaximum - m_dMinimum);
                if (m_dMaximum >= 0)
                {
                    DateTime tTime = DateTime.MaxValue;
                    try
                    {
                        TimeSpan ts = TimeSpan.FromSeconds(m_dMaximum);
                        tTime = new DateTime(ts.Ticks);
                    }
                    catch { }
                    LabelText = tTime.ToString(LabelFormatStr);
                }
                else
                {
                    // DateTime cannot hold negative ticks, so a negative maximum is formatted by
                    // its magnitude with a "-" prefix.
                    DateTime tTime = DateTime.MaxValue;
                    try
                    {
                        TimeSpan ts = TimeSpan.FromSeconds(-m_dMaximum);
                        tTime = new DateTime(ts.Ticks);
                    }
                    catch { }
                    LabelText = "-" + tTime.ToString(LabelFormatStr);
                }
            }
            else if (this.m_valueType == AxisValueType.Number)
            {
                // Number axes use "g15", the general form with up to 15 significant digits.
                LabelText = m_dMaximum.ToString("g15");
            }
            else   // AxisValueType.Value
            {
                // Every other value type goes through FormatAxisValue with "g3".
                LabelText = FormatAxisValue(
                    m_dMaximum, "", "g3");
            }

            // The text is formatted before these checks, so the fallback width of 20 is returned
            // even when the text could be built.
            if (this.m_chart == null)
            {
                return (20);
            }

            // Get reference to the rendering object.
            if (this.m_chart.m_rd == null)
            {
                return (20);
            }

            SharpDX.Vector2 downVector = new SharpDX.Vector2(1, 0);
            Rectangle rectMax = Rectangle.Empty;
            // The rotated case measures with the renderer's MeasureText, the other case with the
            // chart's TextMeasurer. Both need the WinForms font, which internal_Update builds on
            // demand.
            if (isRotated)
            {
                if (m_labelsFont.m_fontWinforms == null)
                {
                    m_labelsFont.internal_Update();
                }

                rectMax = m_chart.m_rd.MeasureText(LabelText, m_labelsFont.m_fontWinforms);
            }
            else
            {
                if (m_labelsFont.m_fontWinforms == null)
                {
                    m_labelsFont.internal_Update();
                }

                rectMax = m_chart.TextMeasurer.GetTextBounds(
                    LabelText,
                    m_labelsFont.m_fontWinforms);
            }

            // downVector is the unit X direction that FindLineLength receives along with the
            // measured box and the label angle.
            float length = LineRotationRoutines.FindLineLength(
                rectMax,
                m_dLabelsAngle,
                downVector);

            return (int)Math.Ceiling(length);
        }
        #endregion

        #region Data smoothening (minimal/maximal value determination)
        /// <summary>
        /// Returns 0 if pixel lies on the primary area, 1 if on the secondary area, otherwise -1.
        /// </summary>
        internal int internal_GetAreaIndex(int xCoord)
        {
            // Returns -1 when the axis is not attached to a chart view.
            if (m_chart == null || m_chart.m_viewXY == null)
            {
                return (-1);
            }

            // Margins are tested first, so a pixel in the left or right margin gives -1 even if a
            // page rectangle reaches into it.
            if ((xCoord < m_chart.m_viewXY.m_iMarginLeft) || (xCoord > (m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight)))
            {
                return (-1);
            }

            // The primary page is tested before the secondary one, so a pixel inside both counts
            // as primary. Both edges are inclusive.
            if ((xCoord >= m_rcPrimaryArea.X) && (xCoord <= m_rcPrimaryArea.Right))
            {
                return (0);
            }

            // The IsEmpty test keeps an empty secondary rectangle from matching the column at its
            // X.
            if ((xCoord >= m_rcSecondaryArea.X) && (xCoord <= m_rcSecondaryArea.Right) && !m_rcSecondaryArea.IsEmpty)
            {
                return (1);
            }

            return (-1);
        }

        /// <summary>
        /// Conversion function from pixels to time scale.
        /// </summary>
        /// <param name="xCoord">Pixel</param>
        /// <param name="rangeValidation">If true then range validation test where x coord is valid bounds or scales of axis box.
        /// If xCoord is over the axis bounds or axis scale var value will include maximum or mimimum value.
        /// </param>
        public bool CoordToValue(int xCoord, out double xValue, bool rangeValidation)
        {
            // Zero is the output for every early false return except the range-validation clamps,
            // which set an end value.
            xValue = 0;

            // Get axis x rectangle bounds if null return
            if (m_chart == null || m_chart.m_viewXY == null)
            {
                return (false);
            }

            // With rangeValidation, a pixel left of the plot returns the value shown at the left
            // edge (minimum, or maximum when reversed), and a pixel at or past the right margin
            // returns the other end. Both return false so callers can tell a clamped value from a
            // converted one.
            if (rangeValidation)
            {
                if (xCoord < m_chart.m_viewXY.m_iMarginLeft)
                {
                    if (this.m_bReversed)
                    {
                        xValue = m_dMaximum;
                    }
                    else
                    {
                        xValue = m_dMinimum;
                    }

                    return (false);
                }
                else if (xCoord >= (m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight))
                {
                    if (this.m_bReversed)
                    {
                        xValue = m_dMinimum;
                    }
                    else
                    {
                        xValue = m_dMaximum;
                    }

                    return (false);
                }
            }

            // The primary range is the default. A pixel on the secondary page is converted with
            // the range shifted one full width up, so range 0..10 becomes 10..20. A pixel on
            // neither page fails under validation and is otherwise converted with the primary
            // range.
            double dMaximum = m_dMaximum;
            double dMinimum = m_dMinimum;
            // Check if xCoord lies on primary or secondary area
            if ((xCoord < m_rcPrimaryArea.X) || (xCoord > m_rcPrimaryArea.Right))
            {
                if ((xCoord >= m_rcSecondaryArea.X) &&
                  (xCoord <= m_rcSecondaryArea.Right) &&
                  !m_rcSecondaryArea.IsEmpty)
                {
                    double dTotRange = m_dMaximum - m_dMinimum;
                    dMaximum = m_dMaximum + dTotRange;
                    dMinimum = m_dMinimum + dTotRange;
                }
                else
                {
                    // Only this case is rejected. Without validation the conversion goes on with
                    // the primary range.
                    if (rangeValidation) { return (false); }
                }
            }

            switch (m_scaleType)
            {
                case ScaleType.Linear:
                    {
                        /*Range * 1.0 / pxlrange = how much one pixel is.  How much one pixel is * how many pixels
                         * from opposite axis, plus minimal value gives value in data coordinates*/
                        double offset = 0;
                        // The pixel span is the chart width minus one minus both margins. Width
                        // 800 with margins 50 and 30 gives 719, so offset is 10 / 719 per pixel
                        // for range 0..10. A zero span leaves offset at 0, so every pixel maps to
                        // the start value.
                        double range = m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight;
                        if (range != 0)
                        {
                            offset = ((dMaximum - dMinimum) / range);
                        }

                        // Reversed axes count from the maximum at the left margin. For the example
                        // above, pixel 410 gives 0 + 360 * 10 / 719 ≈ 5.007 normally and 10 -
                        // 5.007 ≈ 4.993 reversed.
                        if (this.m_bReversed)
                        {
                            xValue = dMaximum - (xCoord - m_chart.m_viewXY.m_iMarginLeft) * offset;
                        }
                        else
                        {
                            xValue = dMinimum + (xCoord - m_chart.m_viewXY.m_iMarginLeft) * offset;
                        }

                        break;
                    }

                // The logarithmic case runs the same interpolation between the logs of the two
                // ends (ConvertValueToLogOfBase) and raises the result back with Math.Pow. With
                // base 10 and range 1..1000, the middle pixel gives log 1.5, which is about 31.6.
                case ScaleType.Logarithmic:
                    {
                        double dMinValue = ConvertValueToLogOfBase(dMinimum);
                        double dMaxValue = ConvertValueToLogOfBase(dMaximum);
                        double offset = (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight);

                        if (this.m_bReversed)
                        {
                            double dValue =
                              (dMaxValue -
                              ((xCoord - (double)m_chart.m_viewXY.m_iMarginLeft) * (dMaxValue - dMinValue) /
                              offset));

                            xValue = Math.Pow(this.m_dLogBase, dValue);
                        }
                        else
                        {
                            double dValue = (dMinValue +
                              ((xCoord - (double)m_chart.m_viewXY.m_iMarginLeft) * (dMaxValue - dMinValue) /
                              offset));

                            xValue = Math.Pow(this.m_dLogBase, dValue);
                        }

                        break;
                    }
            }

            return (true);
        }

        /// <summary>
        /// Batch form of CoordToValue without range validation and without the secondary-page
        /// shift: every pixel is converted against the primary range. It returns false with null
        /// output when there is no chart, view or input. An empty input gives an empty array and
        /// true.
        /// </summary>
        public bool CoordsToValues(int[] xCoords, out double[] xValues)
        {
            xValues = null;

            // Get axis x rectangle bounds if null return
            if ((this.m_chart == null) || (this.m_chart.m_viewXY == null) || (xCoords == null))
            {
                return (false);
            }

            int arrayLength = xCoords.Length;
            xValues = new double[arrayLength];

            double dMaximum = m_dMaximum;
            double dMinimum = m_dMinimum;

            // Both branches compute the per-pixel factor once outside the loop and then apply it
            // to every element.
            switch (m_scaleType)
            {
                case ScaleType.Linear:
                    {
                        /*Range * 1.0 / pxlrange = how much one pixel is.  How much one pixel is * how many pixels
                         * from opposite axis, plus minimal value gives value in data coordinates*/
                        double offset = 0;
                        double range = m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight;
                        if (range != 0)
                        {
                            offset = ((dMaximum - dMinimum) / range);
                        }

                        for (int index = 0; index < arrayLength; index++)
                        {
                            if (this.m_bReversed)
                            {
                                xValues[index] = dMaximum -
                                    (xCoords[index] - m_chart.m_viewXY.m_iMarginLeft) * offset;
                            }
                            else
                            {
                                xValues[index] = dMinimum +
                                    (xCoords[index] - m_chart.m_viewXY.m_iMarginLeft) * offset;
                            }
                        }

                        break;
                    }

                case ScaleType.Logarithmic:
                    {
                        double dMinValue = ConvertValueToLogOfBase(
                            dMinimum);

                        double dMaxValue = ConvertValueToLogOfBase(
                            dMaximum);

                        double offset =
                            (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight);

                        for (int index = 0; index < arrayLength; index++)
                        {
                            if (this.m_bReversed)
                            {
                                double dValue =
                                    (dMaxValue -
                                    ((xCoords[index] - (double)m_chart.m_viewXY.m_iMarginLeft) * (dMaxValue - dMinValue) /
                                    offset));

                                xValues[index] = Math.Pow(this.m_dLogBase, dValue);
                            }
                            else
                            {
                                double dValue = (dMinValue +
                                    ((xCoords[index] - (double)m_chart.m_viewXY.m_iMarginLeft) * (dMaxValue - dMinValue) /
                                    offset));

                                xValues[index] = Math.Pow(this.m_dLogBase, dValue);
                            }
                        }

                        break;
                    }
            }

            return (true);
        }

        /// <summary>
        /// Conversion function from time scale to screen pixels.
        /// </summary>
        public float ValueToCoord(double xValue)
        {
            // Returns 0 when the axis is not attached to a chart view, which is also a valid
            // pixel, so callers cannot tell the two apart from the result alone.
            if (m_chart == null || m_chart.m_viewXY == null)
            {
                return (0);
            }

            // The logarithmic branch interpolates between the base-class fields m_dLogMinLimitBase
            // and m_dLogMaxLimitBase rather than converting m_dMinimum and m_dMaximum here.
            if (m_scaleType == ScaleType.Logarithmic)
            {
                float lReturn = (float)((ConvertValueToLogOfBase(xValue) - m_dLogMinLimitBase) *
                    (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) /
                    (m_dLogMaxLimitBase - m_dLogMinLimitBase));

                if (this.m_bReversed)
                {
                    return m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - 1 - lReturn;
                }
                else
                {
                    return m_chart.m_viewXY.m_iMarginLeft + lReturn;
                }
            }
            else
            {
                // Linear case with width 800, margins 50 and 30, and range 0..10: offset = 719 /
                // 10 = 71.9 pixels per unit, so value 5 gives 359.5 and pixel 409.5. Reversed,
                // maxValue is 800 - 30 - 1 = 769, so the result is 769 - 359.5 = 409.5.
                double offset = 0;
                double range = m_dMaximum - m_dMinimum;
                double maxValue = m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight;
                if (this.m_bReversed)
                {
                    maxValue--;
                }

                // A zero-width range keeps offset at 0, which puts every value at the left margin,
                // or at the right end when reversed.
                if (range != 0)
                {
                    offset = (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) / range;
                }

                double lReturn = (xValue - m_dMinimum) * offset;
                if (this.m_bReversed)
                {
                    return (float)maxValue - (float)lReturn;
                }
                else
                {
                    return m_chart.m_viewXY.m_iMarginLeft + (float)lReturn;
                }
            }
        }

        /// <summary>
        /// Converts with the current axis range. It returns null when there is no chart or no input
        /// array.
        /// </summary>
        public float[] ValuesToCoords(double[] xValues)
        {
            return internal_ValuesToCoords(xValues, m_dMinimum, m_dMaximum);
        }

        /// <summary>
        /// Same formulas as ValueToCoord, but computed and returned as double with no float
        /// rounding. It also returns 0 when there is no chart view.
        /// </summary>
        public double ValueToCoordD(double xValue)
        {
            if (m_chart == null || m_chart.m_viewXY == null)
            {
                return (0);
            }

            // As in ValueToCoord, the logarithmic branch uses the base-class limit fields.
            if (m_scaleType == ScaleType.Logarithmic)
            {
                double dReturn = (ConvertValueToLogOfBase(xValue) - m_dLogMinLimitBase) *
                    (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) /
                    (m_dLogMaxLimitBase - m_dLogMinLimitBase);

                if (this.m_bReversed)
                {
                    return m_chart.m_iWidth - (double)m_chart.m_viewXY.m_iMarginRight - dReturn - 1.0;
                }
                else
                {
                    return m_chart.m_viewXY.m_iMarginLeft + dReturn;
                }
            }
            else
            {
                double offset = 0;
                double range = m_dMaximum - m_dMinimum;
                if (range != 0)
                {
                    offset = (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) / range;
                }

                double dReturn = (xValue - m_dMinimum) * offset;
                if (this.m_bReversed)
                {
                    return m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - dReturn - 1.0;
                }
                else
                {
                    return m_chart.m_viewXY.m_iMarginLeft + dReturn;
                }
            }
        }

        /// <summary>
        /// Conversion function from time scale to screen pixels.
        /// </summary>
        /// <param name="dValue">Axis value to be converted to pixel coordinate.</param>
        /// <param name="dMin">Minimum of the range to convert to pixel coordinates.</param>
        /// <param name="dMax">Maximum of the range to convert to pixel coordinates.</param>
        internal float internal_ValueToCoord(
            double dValue,
            double dMin,
            double dMax)
        {
            // Converts against an explicit range dMin..dMax instead of the axis range, for example
            // a shifted page. The caller must make sure m_chart and its ViewXY exist, since both
            // are dereferenced directly here.
            if (m_scaleType == ScaleType.Linear)
            {
                double offset = 0.0;
                double range = dMax - dMin;
                if (range != 0)
                {
                    offset = (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) / range;
                }

                float num = (float)((dValue - dMin) * offset);
                if (this.m_bReversed)
                {
                    return (m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - num - 1);
                }
                else
                {
                    return (m_chart.m_viewXY.m_iMarginLeft + num);
                }
            }
            else
            {
                // Unlike ValueToCoord, the logarithmic branch takes the logs of the given ends
                // here rather than using the stored limit fields.
                double dMinValue = ConvertValueToLogOfBase(dMin);
                double dMaxValue = ConvertValueToLogOfBase(dMax);

                float num = (float)((
                    ConvertValueToLogOfBase(dValue) - dMinValue) *
                    (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) /
                    (dMaxValue - dMinValue));

                if (this.m_bReversed)
                {
                    return (m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - num - 1);
                }
                else
                {
                    return (m_chart.m_viewXY.m_iMarginLeft + num);
                }
            }
        }

        /// <summary>
        /// Conversion function from time scale to screen pixels.
        /// </summary>
        /// <param name="dValues">Array of axis values to be converted to pixel coordinates.</param>
        internal float[] internal_ValuesToCoords(
            double[] dValues,
            double dMin,
            double dMax)
        {
            // Returns null when there is no chart or no values. The chart's ViewXY must exist,
            // since its margins are read directly.
            if (m_chart == null || dValues == null)
            {
                return (null);
            }

            int arrayLength = dValues.Length;

            float[] allPixelCoords = new float[arrayLength];

            // A zero-width linear range puts every value at the starting edge.
            switch (m_scaleType)
            {
                case ScaleType.Linear:
                    {
                        double offset = 0.0;
                        double range = dMax - dMin;
                        if (range != 0)
                        {
                            offset = (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) /
                                range;
                        }

                        for (int index = 0; index < arrayLength; index++)
                        {
                            float num = (float)((dValues[index] - dMin) * offset);
                            if (this.m_bReversed)
                            {
                                allPixelCoords[index] =
                                    m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - num - 1;
                            }
                            else
                            {
                                allPixelCoords[index] =
                                    m_chart.m_viewXY.m_iMarginLeft + num;
                            }
                        }

                        break;
                    }
                case ScaleType.Logarithmic:
                    {
                        double dMinValue = ConvertValueToLogOfBase(dMin);
                        double dMaxValue = ConvertValueToLogOfBase(dMax);

                        for (int index = 0; index < arrayLength; index++)
                        {
                            float num = (float)((ConvertValueToLogOfBase(dValues[index]) -
                                dMinValue) *
                                (m_chart.m_iWidth - 1 - m_chart.m_viewXY.m_iMarginLeft - m_chart.m_viewXY.m_iMarginRight) /
                                (dMaxValue - dMinValue));

                            if (this.m_bReversed)
                            {
                                allPixelCoords[index] =
                                    m_chart.m_iWidth - m_chart.m_viewXY.m_iMarginRight - num - 1;
                            }
                            else
                            {
                                allPixelCoords[index] =
                                    m_chart.m_viewXY.m_iMarginLeft + num;
                            }
                        }

                        break;
                    }
            }

            return (allPixelCoords);
        }
        #endregion

        #region Autoscaling and autoscrolling
        /// <summary>
        /// Autofits graph in the x-range. This method
        /// is used for autofitting series pieces.
        /// </summary>
        internal void internal_AutoFit(out bool bGraphXRangeChanged, bool bOnlyVisible)
        {
            // Collects an X minimum and maximum for each series family from every visible series
            // of this axis that is included in auto-fit, merges them, and applies the result with
            // SetRange. bGraphXRangeChanged reports whether either end moved by at least m_cdDIT.
            bGraphXRangeChanged = false;

            double dOldMaximum = this.m_dMaximum;
            double dOldMinimum = this.m_dMinimum;

            // Axis contains series
            IList<SeriesBaseXY> series = m_chart.m_viewXY.GetSeriesOfAxisX(this);

            // PointLineSeries:
            double dMinValueOfXValues = double.MaxValue;
            // Each family starts from MaxValue and MinValue sentinels. The first series found
            // replaces them, and a family with no data keeps them, so it loses every Math.Min and
            // Math.Max in the merge.
            double dMaxValueOfXValues = double.MinValue;
            bool bXValuesFound = false;

            // BarSeries:
            double dMinValueOfBarSeriesValueLocations = double.MaxValue;
            double dMaxValueOfBarSeriesValueLocations = double.MinValue;
            bool bBarSeriesFound = false;

            // Stock:
            double dMinValueOfXValuesStock = double.MaxValue;
            double dMaxValueOfXValuesStock = double.MinValue;
            bool bXValuesFoundStock = false;

            // HighLowSeriesBase:
            double dMinValueOfXValuesHighLowSeries = double.MaxValue;
            double dMaxValueOfXValuesHighLowSeries = double.MinValue;
            bool bXValuesFoundHighLow = false;

            // IntensityGridSeries and IntensityMeshSeries:
            bool bFoundIntensityGridValues = false;
            double dIntensityGridValuesMinimum = double.MaxValue;
            double dIntensityGridValuesMaximum = double.MinValue;

            // PolygonSeries:
            bool bFoundPolygonSeriesValues = false;
            double dPolygonSeriesValuesMinimum = double.MaxValue;
            double dPolygonSeriesValuesMaximum = double.MinValue;

            // LineCollection:
            bool bFoundLineCollectionValues = false;
            double dMinValueOfLineCollection = double.MaxValue;
            double dMaxValueOfLineCollection = double.MinValue;

            // Collects the bar series met while bars are horizontal, so that their values, which
            // lie along X, can be summed or scanned again when the range is adjusted for bars.
            List<BarSeries> vertBarsList = new List<BarSeries>(5);

            /* Find out minimum and maximum values from the contained series.
             * Only valid series are those which are visible and included into autofitting */
            foreach (SeriesBaseXY series2 in series)
            {
                // Hidden series and series excluded from auto-fit do not affect the range.
                if (series2.m_bVisible && series2.m_bIncludeInAutoFit)
                {
                    #region PointLine
                    if (series2 is PointLineSeriesBase)
                    {
                        PointLineSeriesBase pointLineSeries = series2 as PointLineSeriesBase;

                        // With bOnlyVisible, or when the cached statistics are stale, the series
                        // computes its range through GetXMinMax, which may report that it has no
                        // data. Otherwise the cached m_stat XMin and XMax are used directly.
                        if (bOnlyVisible || !pointLineSeries.m_stat.StatDataValid)
                        {
                            double dMinX;
                            double dMaxX;
                            if (pointLineSeries.GetXMinMax(out dMinX, out dMaxX))
                            {
                                if (dMinX < dMinValueOfXValues)
                                {
                                    dMinValueOfXValues = dMinX;
                                }

                                if (dMaxX > dMaxValueOfXValues)
                                {
                                    dMaxValueOfXValues = dMaxX;
                                }

                                bXValuesFound = true;
                            }
                        }
                        else
                        {
                            if (pointLineSeries.m_stat.XMin < dMinValueOfXValues)
                            {
                                dMinValueOfXValues = pointLineSeries.m_stat.XMin;
                            }
                            if (pointLineSeries.m_stat.XMax > dMaxValueOfXValues)
                            {
                                dMaxValueOfXValues = pointLineSeries.m_stat.XMax;
                            }
                            bXValuesFound = true;
                        }
                    }
                    #endregion
                    #region BarSeries
                    else if (series2 is BarSeries)
                    {
                        BarSeries barSeries = series2 as BarSeries;
                        int nValues = barSeries.m_aValues.Length;

                        // Vertical bars sit at their Location on X, so the locations give the
                        // range.
                        if (m_chart.m_viewXY.m_barViewOptions.m_orientation == BarsOrientation.Vertical)
                        {
                            for (int i = 0; i < nValues; i++)
                            {
                                if (barSeries.m_aValues[i].Location < dMinValueOfBarSeriesValueLocations)
                                {
                                    dMinValueOfBarSeriesValueLocations = barSeries.m_aValues[i].Location;
                                }
                                if (barSeries.m_aValues[i].Location > dMaxValueOfBarSeriesValueLocations)
                                {
                                    dMaxValueOfBarSeriesValueLocations = barSeries.m_aValues[i].Location;
                                }
                                bBarSeriesFound = true;
                            }
                        }
                        else // Horizontal bars: values are along X axis
                        {
                            // Horizontal bars put their values on X. The minimum starts at 0, so
                            // the fitted range includes zero: values 3..8 still give 0..8.
                            dMinValueOfBarSeriesValueLocations = 0;
                            for (int i = 0; i < nValues; i++)
                            {
                                if (barSeries.m_aValues[i].Value < dMinValueOfBarSeriesValueLocations)
                                {
                                    dMinValueOfBarSeriesValueLocations = barSeries.m_aValues[i].Value;
                                }
                                if (barSeries.m_aValues[i].Value > dMaxValueOfBarSeriesValueLocations)
                                {
                                    dMaxValueOfBarSeriesValueLocations = barSeries.m_aValues[i].Value;
                                }
                                bBarSeriesFound = true;
                            }
                            vertBarsList.Add(barSeries);
                        }
                    }
                    #endregion
                    #region StockSeries
                    else if (series2 is StockSeries)
                    {
                        StockSeries stockSeries = series2 as StockSeries;

                        // On the GetXMinMax path the result goes into the point-line accumulators,
                        // and only the cached path uses the stock ones. Every accumulator feeds
                        // the same final Min and Max, so the merged range is the same either way.
                        if (bOnlyVisible || !stockSeries.m_stat.StatDataValid)
                        {
                            double dMinX;
                            double dMaxX;
                            if (stockSeries.GetXMinMax(out dMinX, out dMaxX))
                            {
                                if (dMinX < dMinValueOfXValues)
                                {
                                    dMinValueOfXValues = dMinX;
                                }

                                if (dMaxX > dMaxValueOfXValues)
                                {
                                    dMaxValueOfXValues = dMaxX;
                                }

                                bXValuesFoundStock = true;
                            }
                        }
                        else
                        {
                            //find minimum and maximum X axis value
                            if (stockSeries.m_stat.XMin < dMinValueOfXValuesStock)
                            {
                                dMinValueOfXValuesStock = stockSeries.m_stat.XMin;
                            }

                            if (dMaxValueOfXValuesStock < stockSeries.m_stat.XMax)
                            {
                                dMaxValueOfXValuesStock = stockSeries.m_stat.XMax;
                            }

                            bXValuesFoundStock = true;
                        }
                    }
                    #endregion
                    #region HighLowSeries  
                    else if (series2 is HighLowSeriesBase)
                    {
                        HighLowSeriesBase highLowseries = series2 as HighLowSeriesBase;

                        // High-low series follow the same pattern as stock series, including
                        // GetXMinMax results going into the point-line accumulators.
                        if (bOnlyVisible || !highLowseries.m_stat.StatDataValid)
                        {
                            double dMinX;
                            double dMaxX;
                            if (highLowseries.GetXMinMax(out dMinX, out dMaxX))
                            {
                                if (dMinX < dMinValueOfXValues)
                                {
                                    dMinValueOfXValues = dMinX;
                                }

                                if (dMaxX > dMaxValueOfXValues)
                                {
                                    dMaxValueOfXValues = dMaxX;
                                }

                                bXValuesFoundHighLow = true;
                            }
                        }
                        else
                        {
                            //find minimum and maximum X axis value
                            if (highLowseries.m_stat.XMin < dMinValueOfXValuesHighLowSeries)
                            {
                                dMinValueOfXValuesHighLowSeries = highLowseries.m_stat.XMin;
                            }

                            if (dMaxValueOfXValuesHighLowSeries < highLowseries.m_stat.XMax)
                            {
                                dMaxValueOfXValuesHighLowSeries = highLowseries.m_stat.XMax;
                            }

                            bXValuesFoundHighLow = true;
                        }
                    }
                    #endregion
                    #region IntensityGridSeries
                    else if (series2 is IntensityGridSeries)
                    {
                        IntensityGridSeries intensityGridSeries = series2 as IntensityGridSeries;

                        // Intensity grid series expose their X extent as fields, with no
                        // statistics to check.
                        if (intensityGridSeries.m_dXMax > dIntensityGridValuesMaximum)
                        {
                            dIntensityGridValuesMaximum = intensityGridSeries.m_dXMax;
                        }

                        if (intensityGridSeries.m_dXMin < dIntensityGridValuesMinimum)
                        {
                            dIntensityGridValuesMinimum = intensityGridSeries.m_dXMin;
                        }

                        bFoundIntensityGridValues = true;
                    }
                    #endregion
                    #region IntensityMeshSeries
                    else if (series2 is IntensityMeshSeries)
                    {
                        IntensityMeshSeries intensityMeshSeries = series2 as IntensityMeshSeries;
                        double dMeshMinX;
                        double dMeshMaxX;
                        double temp1;
                        double temp2;
                        double temp3;
                        double temp4;

                        // Mesh series share the grid accumulators. Only the X outputs are used,
                        // and a false return leaves the series out.
                        if (intensityMeshSeries.GetMinimumsAndMaximums(
                            out dMeshMinX,
                            out dMeshMaxX,
                            out temp1,
                            out temp2,
                            out temp3,
                            out temp4))
                        {
                            if (dMeshMaxX > dIntensityGridValuesMaximum)
                            {
                                dIntensityGridValuesMaximum = dMeshMaxX;
                            }

                            if (dMeshMinX < dIntensityGridValuesMinimum)
                            {
                                dIntensityGridValuesMinimum = dMeshMinX;
                            }

                            bFoundIntensityGridValues = true;
                        }
                    }
                    #endregion
                    #region PolygonSeries
                    else if (series2 is PolygonSeries)
                    {
                        PolygonSeries polygonSeries = series2 as PolygonSeries;

                        // Polygon series use m_polygonStat in place of m_stat, with the same rule
                        // for stale statistics or bOnlyVisible.
                        if (bOnlyVisible || !polygonSeries.m_polygonStat.StatDataValid)
                        {
                            double dMinX;
                            double dMaxX;
                            double temp1, temp2;

                            if (polygonSeries.GetMinMaxValues(
                                out dMinX, out dMaxX, out temp1, out temp2))
                            {
                                if (dMinX < dPolygonSeriesValuesMinimum)
                                {
                                    dPolygonSeriesValuesMinimum = dMinX;
                                }

                                if (dMaxX > dPolygonSeriesValuesMaximum)
                                {
                                    dPolygonSeriesValuesMaximum = dMaxX;
                                }

                                bFoundPolygonSeriesValues = true;
                            }
                        }
                        else
                        {
                            //find minimum and maximum values
                            if (polygonSeries.m_polygonStat.XMax > dPolygonSeriesValuesMaximum)
                            {
                                dPolygonSeriesValuesMaximum = polygonSeries.m_polygonStat.XMax;
                            }

                            if (polygonSeries.m_polygonStat.XMin < dPolygonSeriesValuesMinimum)
                            {
                                dPolygonSeriesValuesMinimum = polygonSeries.m_polygonStat.XMin;
                            }

                            bFoundPolygonSeriesValues = true;
                        }
                    }
                    #endregion
                    #region LineCollection
                    else if (series2 is LineCollection)
                    {
                        LineCollection lines = series2 as LineCollection;

                        // Line collections refresh stale statistics themselves and then always use
                        // the cached values, whatever bOnlyVisible says.
                        if (!lines.m_stat.StatDataValid)
                        {
                            lines.internal_RecalculateStats();
                        }

                        if (lines.m_stat.XMax > dMaxValueOfLineCollection)
                        {
                            dMaxValueOfLineCollection = lines.m_stat.XMax;
                        }

                        if (lines.m_stat.XMin < dMinValueOfLineCollection)
                        {
                            dMinValueOfLineCollection = lines.m_stat.XMin;
                        }

                        bFoundLineCollectionValues = true;
                    }
                    #endregion
                }
            }

            #region Adjustment of range when bar series are considerred
            // Bar series need extra room beyond their raw values, worked out separately for
            // grouped vertical bars and for horizontal bars.
            if (bBarSeriesFound)
            {
                BarViewOptions barOptions = m_chart.m_viewXY.m_barViewOptions;

                // Grouped vertical bars: each Y axis with a visible bar series contributes the
                // pixel widths of its left and right bar layouts, and the widest widths so far,
                // converted to axis units, widen the location range on each side.
                if (m_chart.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation &&
                    barOptions.m_orientation == BarsOrientation.Vertical)
                {
                    // Widen the range by the widest bar groups on the left and right side
                    int iMaxWidthLeft = 0;
                    int iMaxWidthRight = 0;

                    foreach (AxisY axisY in m_chart.m_viewXY.m_listYAxes)
                    {
                        // Only Y axes that carry at least one visible bar series are considered.
                        bool bHasVisibleBars = false;
                        IList<SeriesBaseXY> seriesOfAxisY = m_chart.m_viewXY.GetSeriesOfAxisY(axisY);
                        foreach (SeriesBaseXY seriesY in seriesOfAxisY)
                        {
                            if (seriesY is BarSeries && seriesY.m_bVisible)
                            {
                                bHasVisibleBars = true;
                                break;
                            }
                        }

                        if (bHasVisibleBars)
                        {
                            if (axisY.m_barLayoutLeft != null)
                            {
                                int iWidth = 0;
                                // Unstacked bars add the spacing between neighbours. For example,
                                // three bars with TotalWidth 30 and spacing 4 give 30 + 2 * 4 = 38
                                // pixels. Stacked bars use TotalWidth alone.
                                if (barOptions.m_enumStacking == BarsStacking.None)
                                {
                                    iWidth = axisY.m_barLayoutLeft.TotalWidth +
                                        (axisY.m_barLayoutLeft.Bars.Count - 1) * barOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    iWidth = axisY.m_barLayoutLeft.TotalWidth;
                                }

                                if (iWidth > iMaxWidthLeft)
                                {
                                    iMaxWidthLeft = iWidth;
                                }
                            }

                            if (axisY.m_barLayoutRight != null)
                            {
                                int iWidth = 0;
                                if (barOptions.m_enumStacking == BarsStacking.None)
                                {
                                    iWidth = axisY.m_barLayoutRight.TotalWidth +
                                        (axisY.m_barLayoutRight.Bars.Count - 1) * barOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    iWidth = axisY.m_barLayoutRight.TotalWidth;
                                }

                                if (iWidth > iMaxWidthRight)
                                {
                                    iMaxWidthRight = iWidth;
                                }
                            }

                            // A temporary axis carrying only the bar location range lets
                            // ConvertPixelsToAxisRange turn pixels into units of that range. Its
                            // null owner skips the first-axis bookkeeping in the constructor.
                            AxisX tempAxis = new AxisX(null);
                            tempAxis.m_dMinimum = dMinValueOfBarSeriesValueLocations;
                            tempAxis.m_dMaximum = dMaxValueOfBarSeriesValueLocations;

                            dMinValueOfBarSeriesValueLocations -=
                                m_chart.m_viewXY.ConvertPixelsToAxisRange(tempAxis, iMaxWidthLeft, 0);
                            dMaxValueOfBarSeriesValueLocations +=
                                m_chart.m_viewXY.ConvertPixelsToAxisRange(tempAxis, iMaxWidthRight, 0);
                        }
                    }
                }
                else if (barOptions.m_orientation == BarsOrientation.Horizontal)
                {
                    // Horizontal bars: the value range is recomputed here from vertBarsList,
                    // starting from 0 so that zero stays inside it.
                    dMinValueOfBarSeriesValueLocations = 0;

                    // Stacked bars are measured by their per-index sums, positive and negative
                    // kept apart. Series [3, -1] and [2, -4] give positive sums [5, 0] and
                    // negative sums [0, -5], so the range becomes -5..5.
                    if (barOptions.m_enumStacking == BarsStacking.Stack)
                    {
                        int iMaxCount = 0;
                        foreach (BarSeries bars in vertBarsList)
                        {
                            int iCount = bars.m_aValues.Length;
                            if (iCount > iMaxCount)
                            {
                                iMaxCount = iCount;
                            }
                        }

                        // The arrays are sized by the longest series, so shorter series simply add
                        // nothing at the higher indexes.
                        double[] aPositiveSums = new double[iMaxCount];
                        double[] aNegativeSums = new double[iMaxCount];

                        foreach (BarSeries bars in vertBarsList)
                        {
                            int iCount = bars.m_aValues.Length;
                            for (int i = 0; i < iCount; i++)
                            {
                                double dValue = bars.m_aValues[i].Value;
                                if (0 <= dValue)
                                {
                                    aPositiveSums[i] += dValue;
                                }
                                else
                                {
                                    aNegativeSums[i] += dValue;
                                }
                            }
                        }

                        dMaxValueOfBarSeriesValueLocations = 0;
                        for (int i = 0; i < iMaxCount; i++)
                        {
                            if (aPositiveSums[i] > dMaxValueOfBarSeriesValueLocations)
                            {
                                dMaxValueOfBarSeriesValueLocations = aPositiveSums[i];
                            }

                            if (aNegativeSums[i] < dMinValueOfBarSeriesValueLocations)
                            {
                                dMinValueOfBarSeriesValueLocations = aNegativeSums[i];
                            }
                        }
                    }
                    else if (barOptions.m_enumStacking == BarsStacking.StackStretchToSum)
                    {
                        // Bars stretched to a fixed sum span 0..m_dStackSum regardless of their
                        // values.
                        dMaxValueOfBarSeriesValueLocations = barOptions.m_dStackSum;
                    }
                    else
                    {
                        // Unstacked bars take the plain minimum and maximum of all values, with
                        // zero included through the starting values.
                        dMaxValueOfBarSeriesValueLocations = 0;

                        foreach (BarSeries bars in vertBarsList)
                        {
                            int iCount = bars.m_aValues.Length;
                            for (int i = 0; i < iCount; i++)
                            {
                                double dValue = bars.m_aValues[i].Value;
                                if (dValue > dMaxValueOfBarSeriesValueLocations)
                                {
                                    dMaxValueOfBarSeriesValueLocations = dValue;
                                }

                                if (dValue < dMinValueOfBarSeriesValueLocations)
                                {
                                    dMinValueOfBarSeriesValueLocations = dValue;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Combine point line series and other series
            /* Find maximum range of all supported data types. */
            if (bXValuesFound
                || bBarSeriesFound
                || bXValuesFoundStock
                || bXValuesFoundHighLow
                || bFoundIntensityGridValues
                || bFoundPolygonSeriesValues
                || bFoundLineCollectionValues
            )
            {
                // Merges all families. Families that found nothing still hold their sentinels, so
                // they never win a Min or Max.
                double dMin = Math.Min(dMinValueOfXValues, dMinValueOfBarSeriesValueLocations);
                dMin = Math.Min(dMin, dMinValueOfXValuesStock);
                double dMax = Math.Max(dMaxValueOfXValues, dMaxValueOfBarSeriesValueLocations);

                dMax = Math.Max(dMax, dMaxValueOfXValuesStock);

                dMin = Math.Min(dMin, dMinValueOfXValuesHighLowSeries);
                dMax = Math.Max(dMax, dMaxValueOfXValuesHighLowSeries);

                dMin = Math.Min(dMin, dIntensityGridValuesMinimum);
                dMax = Math.Max(dMax, dIntensityGridValuesMaximum);

                dMin = Math.Min(dMin, dPolygonSeriesValuesMinimum);
                dMax = Math.Max(dMax, dPolygonSeriesValuesMaximum);

                dMin = Math.Min(dMin, dMinValueOfLineCollection);
                dMax = Math.Max(dMax, dMaxValueOfLineCollection);

                // A single distinct value would give a zero-width range, so the old width is split
                // around it: all data at 5 with old range 0..10 gives 0..10. An old width of zero
                // leaves the range collapsed.
                if (dMin == dMax)
                {
                    double dRangeOff = Math.Abs(dOldMaximum - dOldMinimum);
                    dMin -= dRangeOff / 2.0;
                    dMax += dRangeOff / 2.0;
                }

                // If the minimum or maximum still holds its sentinel, the current end of the axis
                // is kept for it.
                if (double.MaxValue == dMin)
                {
                    dMin = m_dMinimum;
                }

                if (double.MinValue == dMax)
                {
                    dMax = m_dMaximum;
                }
                // The range is applied through SetRange; the change check below reads the
                // resulting m_dMinimum and m_dMaximum.
                this.SetRange(dMin, dMax);
            }

            // Check if axis range changed at least by limit governed by minimum_change value
            if (!(dOldMaximum - m_cdDIT < m_dMaximum && m_dMaximum < dOldMaximum + m_cdDIT &&
              dOldMinimum - m_cdDIT < m_dMinimum && m_dMinimum < dOldMinimum + m_cdDIT))
            {
                // A change is reported only when an end moved by at least m_cdDIT, or stayed
                // outside the open band around its old value.
                bGraphXRangeChanged = true;
            }
            #endregion
        }

        /// <summary>
        /// Real-time scrolling implementation.
        /// </summary>
        internal void internal_RemoveXValuesOutOfRange()
        {
            // Returns when the axis has no chart. The view is then used without a check.
            if (m_chart == null)
            {
                return;
            }

            // Series data of this axis is trimmed first by the threaded overload, then chart event
            // markers on this axis, then bar series.
            IList<SeriesBaseXY> list = m_chart.m_viewXY.GetSeriesOfAxisX(this);

            // The current minimum is captured once and used for every part of the trim.
            double dMinValue = m_dMinimum;

            internal_RemoveXValuesOutOfRange(list, dMinValue);

            // Event markers.
            if (m_chart.m_viewXY.m_bDropOldEventMarkers)
            {
                // Chart-level event markers are removed only when marker dropping is on, and only
                // those bound to this axis.
                int len = m_chart.m_viewXY.m_listChartEventMarkers.Count;
                // The loop runs backwards so RemoveAt does not shift entries that have not been
                // visited yet.
                for (int ac = len - 1; ac >= 0; ac--)
                {
                    ChartEventMarker chartEventMarker =
                        m_chart.m_viewXY.m_listChartEventMarkers[ac];

                    if ((chartEventMarker.m_xAxis == this)
                        && (chartEventMarker.m_dXValue < dMinValue))
                    {
                        m_chart.m_viewXY.m_listChartEventMarkers.RemoveAt(ac);
                    }
                }
            }

            // Merging intervals of barSeries.
            foreach (BarSeries barSeries in m_chart.m_viewXY.m_listBarSeries)
            {
                // Bar series are taken from the whole view's list, not only the series of this
                // axis. They are trimmed only when old data dropping is on and bars are grouped by
                // location.
                if (m_chart.m_viewXY.m_bDropOldSeriesData &&
                    m_chart.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
                {
                    // Bar series have X axis value "clumps" along X axis.
                    // We store first interval value and then remove old data if it goes left of minimum range.
                    bool bRecalculate = true;

                    // In Scrolling mode trimming waits until the first bar lies more than a third
                    // of the range left of the minimum. For example, range 10..40 needs a first
                    // location below 0. Other modes trim on every call.
                    if (m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        bRecalculate = false;
                        if (barSeries.Values.Length > 0 &&
                            barSeries.Values[0].Location < m_dMinimum - ((m_dMaximum - m_dMinimum) / 3))
                        {
                            bRecalculate = true;
                        }
                    }

                    if (bRecalculate)
                    {
                        // Get default interval of bars (bar will be inserted as last of the interval).
                        double defaultIntervalOfBars = 0;
                        // The first location is captured before deletion and passed on with the
                        // new minimum, so the X offsets can be recomputed relative to both.
                        if (barSeries.m_aValues.Length > 0)
                        {
                            defaultIntervalOfBars = barSeries.m_aValues[0].Location;
                        }

                        int iCountBefore = barSeries.m_aValues.Length;
                        // Deletes the bar values left of the minimum, then recomputes the X
                        // offsets from the first location captured above and the minimum.
                        barSeries.DeleteValuesBeforeX(dMinValue);
                        barSeries.internal_RecalculateOffsetsXAfterDeletion(
                            defaultIntervalOfBars, dMinValue);
                        // The event is raised only if something was removed. Its first argument is
                        // the new first location, or the minimum when nothing is left.
                        if (barSeries.m_aValues.Length < iCountBefore)
                            barSeries.OnOldDataDropped(barSeries.m_aValues.Length > 0 ? barSeries.m_aValues[0].Location : dMinValue, dMinValue);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on its own MTA thread because WaitHandle.WaitAll with several handles is not
        /// supported on an STA thread such as the WPF UI thread. WaitAll also accepts at most 64
        /// handles, which bounds the number of thread divisions. The caller joins this thread to
        /// wait for the pool work items.
        /// </summary>
        private void thdRemoveXValuesOutOfRange(object info)
        {
            ManualResetEvent[] threadEnds = info as ManualResetEvent[];

            // Wait ending of all worker threads
            WaitHandle.WaitAll(threadEnds);
        }

        /// <summary>
        /// Trims the given series in parallel. The list is split into contiguous index ranges, one
        /// per worker, and the call blocks until every worker has finished. Null or empty input
        /// returns immediately.
        /// </summary>
        private void internal_RemoveXValuesOutOfRange(
          IList<SeriesBaseXY> listSeries, double dMinValue)
        {
            if (listSeries == null)
            {
                return;
            }

            int len = listSeries.Count;
            if (len <= 0) { return; }

            // The threshold lies half a chart width outside the visible area: -width / 2 normally
            // and 1.5 * width when reversed, so width 800 gives -400 or 1200. Workers compare the
            // pixel of a series' last point against it.
            float _0_point_0 = -(float)m_chart.m_iWidth / 2;
            if (m_bReversed)
            {
                _0_point_0 = 1.5f * m_chart.m_iWidth;
            }

            // Each worker reads the shared series list but handles only its own index range, so no
            // series is touched by two workers.
            ArrayProcessThreadInfo[] arrayInfo = ChartTools.DivideArrayForThreads(
                len, m_chart.GetThreadCount());
            
            int iThreadCount = arrayInfo.Length;

            RemoveRangeThreadParam[] thdParams = new RemoveRangeThreadParam[iThreadCount];

            Thread[] thds = new Thread[iThreadCount];

            // With the thread pool, completion is signalled through one ManualResetEvent per work
            // item. Without it, dedicated threads are started and joined directly.
            bool bUseThreadPool = m_chart.m_renderOptions.m_bUseThreadPool;
            ManualResetEvent[] threadEnds = null;
            Thread thdWaitAllThreads = null;
            if (bUseThreadPool)
            {
                threadEnds = new ManualResetEvent[iThreadCount];

                for (int x = 0; x < iThreadCount; x++)
                {
                    threadEnds[x] = new ManualResetEvent(false);
                }

                // The waiting thread starts before any work item is queued, so it is already
                // blocked on the events when they are set.
                thdWaitAllThreads = new Thread(new ParameterizedThreadStart(thdRemoveXValuesOutOfRange));
                thdWaitAllThreads.Name = @"thdWaitAllThreads";
                thdWaitAllThreads.SetApartmentState(ApartmentState.MTA);
                thdWaitAllThreads.Start(threadEnds);
            }

            // The parameter is a struct and is boxed when passed, so each worker gets its own copy
            // of its range and threshold.
            for (int x = 0; x < iThreadCount; x++)
            {
                RemoveRangeThreadParam thdParam = new RemoveRangeThreadParam();
                thdParam.refSeries = listSeries;
                thdParam.iStart = arrayInfo[x].StartIndex;
                thdParam.iCount = arrayInfo[x].Count;
                thdParam.minPixelX = _0_point_0;
                thdParam.dXMin = dMinValue;

                thdParams[x] = thdParam;

                if (bUseThreadPool)
                {
                    thdParam.thdEnd = threadEnds[x];

                    ThreadPool.QueueUserWorkItem(
                        new WaitCallback(thdRemoveXValuesOutOfRangeWorker), thdParam);
                }
                else
                {
                    thdParam.thdEnd = null;

                    ParameterizedThreadStart threadStart =
                      new ParameterizedThreadStart(thdRemoveXValuesOutOfRangeWorker);

                    Thread thd = new Thread(threadStart);
                    thd.Name = @"thdWaitAllThreads";
                    thds[x] = thd;

                    thd.Start(thdParam);
                }
            }

            // Both paths block until every worker is done, so the min/max reset below sees the
            // trimmed data.
            if (bUseThreadPool)
            {
                thdWaitAllThreads.Join();
            }
            else
            {
                for (int y = 0; y < iThreadCount; y++)
                {
                    thds[y].Join();
                }
            }

            // Runs only after every worker has finished, so no series changes while its cached
            // extremes are reset.
            foreach (SeriesBaseXY series in listSeries)
            {
                series.internal_ReintializeMinMaxs();
            }
        }

        /// <summary>
        /// Per-worker parameters: the shared list, the index range, the pixel threshold, the X to
        /// trim before, and the completion event, which is null on the dedicated-thread path.
        /// </summary>
        internal struct RemoveRangeThreadParam
        {
            internal IList<SeriesBaseXY> refSeries;
            internal int iStart;
            internal int iCount;
            internal float minPixelX;
            internal double dXMin;
            internal ManualResetEvent thdEnd;
        }

        /// <summary>
        /// Decides for each series in its range whether to trim and up to which X, then trims data
        /// and drops series event markers. On the pool path it signals thdEnd at the end.
        /// </summary>
        private void thdRemoveXValuesOutOfRangeWorker(object param)
        {
            RemoveRangeThreadParam param2 = (RemoveRangeThreadParam)param;

            // dXMin starts as the axis minimum passed in. Triggering mode moves it to minimum
            // minus three widths, and because it is not reset per series, later series in this
            // worker keep that same value.
            double dXMin = param2.dXMin;

            for (int i = param2.iStart; i < param2.iStart + param2.iCount; i++)
            {
                SeriesBaseXY series = param2.refSeries[i];

                bool bRemove = false;
                bool bUpdateBarPositionX = false;

                #region Check if series data is "behind" axis range
                /* Check if series data is "behind" axis range regardless if data should be removed or not.
                 * If data is behind axis min value (graph is scrolling) -> all data before that can be removed when needed.
                 * Otherwise the X offsets of the series are recalculated.
                 */
                if (this.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // In Scrolling mode, data is trimmed only once its first point lies more than
                    // m_btScrollModePointsKeepLevel tenths of a range before the minimum. With
                    // range 100..200 and keep level 5, that happens when the first X is below 50.
                    // Everything before the axis minimum itself is then deleted, and the offsets
                    // are recalculated as well.
                    bRemove = false;
                    bUpdateBarPositionX = false;
                    #region Check PointLineSeries
                    if (series is PointLineSeries)
                    {
                        PointLineSeries pls = series as PointLineSeries;
                        if (pls.m_iPointCount > 0)
                        {
                            if (pls.m_pointsType == PointsType.Points)
                            {
                                // Points and points-with-errors are held in separate arrays, so
                                // the first X is read from whichever one m_pointsType selects.
                                if (m_chart.m_viewXY.m_bDropOldSeriesData &&
                                    pls.m_aPoints[0].X < m_dMinimum - ((m_dMaximum - m_dMinimum) * (pls.m_btScrollModePointsKeepLevel / 10.0)))
                                {
                                    bRemove = true;
                                    bUpdateBarPositionX = true;
                                }
                            }
                            else
                            {
                                if (m_chart.m_viewXY.m_bDropOldSeriesData &&
                                    pls.m_aPointsWithErrors[0].X < m_dMinimum - ((m_dMaximum - m_dMinimum) * (pls.m_btScrollModePointsKeepLevel / 10.0)))
                                {
                                    bRemove = true;
                                    bUpdateBarPositionX = true;
                                }
                            }
                        }
                    }
                    #endregion
                    #region Check SampleDataSeries
                    else if (series is SampleDataSeries)
                    {
                        SampleDataSeries sds = series as SampleDataSeries;
                        // Sample data series are tested by their first sample time stamp rather
                        // than by a point array.
                        if (m_chart.m_viewXY.m_bDropOldSeriesData &&
                            sds.m_dFirstSampleTimeStamp < m_dMinimum - ((m_dMaximum - m_dMinimum) * (sds.m_btScrollModePointsKeepLevel / 10.0)))
                        {
                            bRemove = true;
                            bUpdateBarPositionX = true;
                        }
                    }
                    #endregion
                    #region Check HighLowSeriesBase
                    else if (series is HighLowSeriesBase)
                    {
                        HighLowSeriesBase hls = series as HighLowSeriesBase;

                        if (hls.m_iPointCount > 0)
                        {
                            if (m_chart.m_viewXY.m_bDropOldSeriesData &&
                                hls.m_aPoints[0].X <
                                m_dMinimum - ((m_dMaximum - m_dMinimum) * (hls.m_btScrollModePointsKeepLevel / 10.0)))
                            {
                                bRemove = true;
                                bUpdateBarPositionX = true;
                            }
                        }
                    }
                    #endregion
                    // With dropping off nothing is deleted. Instead the offsets are recalculated
                    // when the series' last point lies beyond minPixelX, that is, half a chart
                    // width outside the visible area.
                    if (!bUpdateBarPositionX && !m_chart.m_viewXY.m_bDropOldSeriesData)
                    {
                        float xPixel = 0;

                        bool bLastPointKnown = false;
                        #region Find out coordinate of the latest point in series.
                        if (series is PointLineSeries)
                        {
                            bLastPointKnown = ((PointLineSeries)series).internal_GetLastPointCoordinate(
                              this,
                              out xPixel);
                        }
                        else if (series is SampleDataSeries)
                        {
                            bLastPointKnown = ((SampleDataSeries)series).internal_GetLastPointCoordinate(
                              this,
                              out xPixel);
                        }
                        else if (series is HighLowSeriesBase)
                        {
                            bLastPointKnown = ((HighLowSeriesBase)series).internal_GetLastPointCoordinate(
                              this,
                              out xPixel);
                        }
                        #endregion

                        // The direction of the comparison follows the axis direction: reversed
                        // axes treat a pixel beyond the right-side threshold as old.
                        if (bLastPointKnown)
                        {
                            if (this.m_bReversed && xPixel > param2.minPixelX)
                            {
                                bUpdateBarPositionX = true;
                            }
                            else if (!this.m_bReversed && xPixel < param2.minPixelX)
                            {
                                bUpdateBarPositionX = true;
                            }
                        }
                    }

                    // The offsets are recalculated against dXMin, which in this mode is still the
                    // axis minimum.
                    if (bUpdateBarPositionX)
                    {
                        #region Update bar position
                        if (series is PointLineSeries)
                        {
                            ((PointLineSeries)series).internal_CalculateOffsetsX(
                              this,
                              dXMin);
                        }
                        else if (series is SampleDataSeries)
                        {
                            ((SampleDataSeries)series).internal_CalculateOffsetsX(
                              this,
                              dXMin);
                        }
                        else if (series is HighLowSeriesBase)
                        {
                            ((HighLowSeriesBase)series).internal_CalculateOffsetsX(
                              this,
                              dXMin);
                        }
                        #endregion
                    }
                }
                else if (this.m_enumScrollMode == XAxisScrollMode.Triggering)
                {
                    // Triggering keeps three axis widths of history. With range 100..200, trimming
                    // starts once the first X is below -200, and the data is then deleted up to
                    // -200, not up to the minimum.
                    bRemove = false;

                    #region Check PointLineSeries
                    if (series is PointLineSeries)
                    {
                        PointLineSeries pls = series as PointLineSeries;
                        if (pls.m_iPointCount > 0)
                        {
                            if (pls.m_pointsType == PointsType.Points)
                            {
                                if (pls.m_aPoints[0].X < m_dMinimum - ((m_dMaximum - m_dMinimum) * 3))
                                {
                                    bRemove = true;
                                }
                            }
                            else
                            {
                                if (pls.m_aPointsWithErrors[0].X < m_dMinimum - ((m_dMaximum - m_dMinimum) * 3))
                                {
                                    bRemove = true;
                                }
                            }
                        }
                    }
                    #endregion
                    #region Check SampleDataSeries
                    else if (series is SampleDataSeries)
                    {
                        SampleDataSeries sds = series as SampleDataSeries;
                        if (sds.m_dFirstSampleTimeStamp < m_dMinimum - ((m_dMaximum - m_dMinimum) * 3))
                        {
                            bRemove = true;
                        }
                    }
                    #endregion
                    #region Check HighLowSeriesBase
                    else if (series is HighLowSeriesBase)
                    {
                        HighLowSeriesBase hls = series as HighLowSeriesBase;

                        if (hls.m_iPointCount > 0)
                        {
                            if (hls.m_aPoints[0].X < m_dMinimum - ((m_dMaximum - m_dMinimum) * 3))
                            {
                                bRemove = true;
                            }
                        }
                    }
                    #endregion

                    // The same cut-off is used by the data trim and the event-marker removal
                    // below.
                    if (bRemove)
                    {
                        // Keep 3x axis length
                        dXMin = m_dMinimum - ((m_dMaximum - m_dMinimum) * 3);
                    }
                }
                else
                {
                    // None, Stepping and Sweeping trim on every call, up to the axis minimum.
                    bRemove = true;
                }
                #endregion

                // Scrolling mode sets bRemove to false, so in that mode only the offset
                // recalculation above runs and neither data nor series event markers are removed
                // here.
                if (bRemove)
                {
                    // Data is deleted only with old data dropping on. The series event markers
                    // below are still handled when it is off.
                    if (m_chart.m_viewXY.m_bDropOldSeriesData)
                    {
                        #region Remove PointLineSeries xdata.
                        if (series is PointLineSeries)
                        {
                            PointLineSeries pls = (PointLineSeries)series;
                            // The first X is captured before deletion so that
                            // internal_RecalculateOffsetsXAfterDeletion can relate the old start
                            // to the new one.
                            double x0 = 0;
                            if (pls.m_aPoints.Length > 0)
                            {
                                x0 = pls.m_aPoints[0].X;
                            }
                            // The point count before deletion shows whether anything was removed.
                            int iCountBefore = pls.m_iPointCount;

                            pls.DeletePointsBeforeX(dXMin);
                            pls.internal_RecalculateOffsetsXAfterDeletion(x0, dXMin);
                            // Raised through the series' dispatcher (its thread waits for this worker), as
                            // DeleteSamplesBeforeX sets its first time stamp.
                            if (pls.m_iPointCount < iCountBefore)
                            {
                                // The event arguments are copied into locals before posting, so
                                // the handler gets the values of this moment. BeginInvoke queues
                                // the call without waiting, which keeps the worker from blocking
                                // on a thread that may itself be waiting for the worker.
                                double dKeptMinX = pls.m_stat.XMin, dDroppedBeforeX = dXMin;
                                pls.Dispatcher.BeginInvoke(new Action(() => pls.OnOldDataDropped(dKeptMinX, dDroppedBeforeX)));
                            }
                        }
                        #endregion
                        #region Remove SampleDataSeries.
                        else if (series is SampleDataSeries)
                        {
                            SampleDataSeries sds = (SampleDataSeries)series;
                            double x0 = sds.m_dFirstSampleTimeStamp;
                            int iCountBefore = sds.m_iPointCount;

                            // Sample data is deleted by time stamp. The offsets are then
                            // recalculated from the old first time stamp and the cut-off.
                            sds.DeleteSamplesBeforeX(dXMin);
                            sds.internal_RecalculateOffsetsXAfterDeletion(x0, dXMin);
                            if (sds.m_iPointCount < iCountBefore)
                            {
                                double dKeptMinX = sds.m_dFirstSampleTimeStamp, dDroppedBeforeX = dXMin;
                                sds.Dispatcher.BeginInvoke(new Action(() => sds.OnOldDataDropped(dKeptMinX, dDroppedBeforeX)));
                            }
                        }
                        #endregion
                        #region Remove HighLowSeriesBase.
                        else if (series is HighLowSeriesBase)
                        {
                            HighLowSeriesBase hls = (HighLowSeriesBase)series;
                            double x0 = 0;
                            if (hls.m_aPoints.Length > 0)
                            {
                                x0 = hls.m_aPoints[0].X;
                            }
                            int iCountBefore = hls.m_iPointCount;

                            hls.internal_DeleteHighLowsBeforeX(dXMin);
                            hls.internal_RecalculateOffsetsXAfterDeletion(x0, dXMin);
                            if (hls.m_iPointCount < iCountBefore)
                            {
                                double dKeptMinX = hls.m_stat.XMin, dDroppedBeforeX = dXMin;
                                hls.Dispatcher.BeginInvoke(new Action(() => hls.FireOldDataDroppedEvent(dKeptMinX, dDroppedBeforeX)));
                            }
                        }
                        #endregion
                    }
                    
                    // DataPointEventMarkers - delete ONLY if currently scrolled out of range.
                    if ((m_chart.m_viewXY.m_bDropOldEventMarkers) &&
                      (series is PointLineSeriesBase))
                    {
                        // Series event markers older than dXMin are disposed and removed, scanning
                        // backwards. This runs whenever marker dropping is on, even if data
                        // dropping is off.
                        PointLineSeriesBase pointLineSeries = series as PointLineSeriesBase;

                        int count = pointLineSeries.m_listSeriesEventMarkers.Count;
                        for (int ac = count - 1; ac >= 0; ac--)
                        {
                            if (pointLineSeries.m_listSeriesEventMarkers[ac].m_dXValue < dXMin)
                            {
                                pointLineSeries.m_listSeriesEventMarkers[ac].Dispose();

                                pointLineSeries.m_listSeriesEventMarkers.RemoveAt(ac);
                            }
                        }
                    }
                }
            }

            // Signalled last, after all work, so the waiting thread is released only when this
            // range is fully processed.
            if (param2.thdEnd != null)
            {
                param2.thdEnd.Set();
            }
        }
        #endregion

        #region Auto fitting pixel to axis value conversion
        /// <summary>
        /// Calculate the greatest label size from axis layout object.
        /// </summary>
        /// <param name="DATA">Axis layout object.</param>
        /// <param name="index">Prosessing index, 0 or 1 and
        /// if top axis is shown 2 or 3.</param>
        internal float CalculateTotalHeight(AxisLayout DATA, int index, MeasureTextHandler pfn, int count)
        {
            // Returns the height in pixels the X axis needs: the largest of the axis thickness,
            // the minor tick length, the scale nib height, and the stack of major tick, label gap,
            // widest label and title or units space. The WinForms label font is built on demand
            // before measuring.
            if (m_labelsFont.m_fontWinforms == null)
            {
                m_labelsFont.internal_Update();
            }
            Font lblFont = m_labelsFont.m_fontWinforms;

            // A missing drawing font is set up by re-linking the label font's sub-nodes.
            if (m_labelsFont.m_drawingFont == null)
            {
                m_labelsFont.SetSubNodeOwners(this);
            }

            // Stays 0 when the labels are hidden, which leaves the label gap out of the height
            // below.
            float rotatedLabelWidth = 0;
            #region Check Label values
            if (m_bLabelsVisible)
            {
                // Labels are measured only when m_fWidthOfLabelsMax is not positive or the width
                // list is empty, that is after internal_UpdateScaleRotElements or OnDeserialized.
                // Otherwise the cached widths are reused.
                if (m_fWidthOfLabelsMax <= 0 || m_fActualScaleRotWidths.Count < 1)
                {
                    m_fActualScaleRotWidths.Clear();

                    string LabelFormatStr = m_strLabelsNumberFormat;
                    string TimeFormatStr = m_strLabelsTimeFormat;
                    string LabelDurationFormatStr = string.Empty;

                    // count is the division count for CalculateRealValues. The format strings may
                    // come back changed when auto formatting applies.
                    double[] dArray = CalculateRealValues(
                       m_dMinimum, m_dMaximum,
                       0,
                       count,
                       ref LabelFormatStr,
                       ref TimeFormatStr,
                       ref LabelDurationFormatStr);

                    if (dArray != null)
                    {
                        int len = dArray.Length;
                        for (int ac = 0; ac < len; ac++)
                        {
                            double dValue = dArray[ac];

                            // Insert custom label text to array.
                            string strLabelText = GetCustomTickLabel(dValue);

                            // Add label text (if null or empty) to array.
                            if (strLabelText == null || strLabelText.Length == 0)
                            {
                                strLabelText = FormatAxisValue(
                                   dValue, TimeFormatStr, LabelFormatStr);
                            }

                            // A custom tick label is measured when one exists, otherwise the
                            // formatted value. The rotated height keeps the running maximum.
                            m_fWidthOfLabelsMax = Math.Max(
                              m_fWidthOfLabelsMax,
                              CalculateRotatedLabelWidth(
                                 strLabelText, lblFont, m_dLabelsAngle,
                                 pfn)
                                 );

                            // The horizontal width of each label is kept in order, one entry per
                            // value.
                            m_fActualScaleRotWidths.Add(
                              CalculateMaximalLabelWidthInPixels(
                                 strLabelText, lblFont, m_dLabelsAngle,
                                 pfn)
                                 );
                        }
                    }
                    else
                    {
                        // No values calculated: measure the labels of the range ends.
                        string strHighLabelText = GetCustomTickLabel(
                          m_dMaximum);

                        // With auto formatting the formats returned by CalculateRealValues are
                        // used, otherwise the axis' own label formats.
                        if (strHighLabelText == null || strHighLabelText.Length == 0)
                        {
                            if (this.m_bAutoFormatLabels)
                            {
                                strHighLabelText = FormatAxisValue(
                                   m_dMaximum, TimeFormatStr, LabelFormatStr);
                            }
                            else
                            {
                                strHighLabelText = FormatAxisValue(
                                   m_dMaximum, m_strLabelsTimeFormat,
                                   m_strLabelsNumberFormat);
                            }
                        }

                        string strLowLabelText = GetCustomTickLabel(
                           m_dMinimum);

                        if (strLowLabelText == null || strLowLabelText.Length == 0)
                        {
                            if (this.m_bAutoFormatLabels)
                            {
                                strLowLabelText = FormatAxisValue(
                                   m_dMinimum, TimeFormatStr, LabelFormatStr);
                            }
                            else
                            {
                                strLowLabelText = FormatAxisValue(
                                   m_dMinimum, m_strLabelsTimeFormat,
                                   m_strLabelsNumberFormat);
                            }
                        }

                        // Only the range ends are measured here, and one combined width entry is
                        // stored for them.
                        m_fWidthOfLabelsMax = Math.Max(
                           CalculateRotatedLabelWidth(
                              strHighLabelText, lblFont, m_dLabelsAngle,
                              pfn),
                           CalculateRotatedLabelWidth(
                              strLowLabelText, lblFont, m_dLabelsAngle,
                              pfn));

                        // A single entry covering both end labels goes into the width list.
                        m_fActualScaleRotWidths.Add(Math.Max(
                           CalculateMaximalLabelWidthInPixels(
                              strHighLabelText, lblFont, m_dLabelsAngle,
                              pfn),
                           CalculateMaximalLabelWidthInPixels(
                              strLowLabelText, lblFont, m_dLabelsAngle,
                              pfn)));
                    }
                }

                rotatedLabelWidth = m_fWidthOfLabelsMax;
            }
            #endregion

            if (m_title != null && m_title.m_bVisible)
            {
                // A negative m_fHeightInPixels marks the title as not yet measured. Once measured,
                // the height including the gap is reused until something resets it.
                if (m_title.m_fHeightInPixels < 0)
                {
                    if (m_title.m_font.m_fontWinforms == null)
                    {
                        m_title.m_font.internal_Update();
                    }

                    m_title.m_fHeightInPixels = CalculateRotatedLabelWidth(
                      // Text
                      m_title.m_strTitleText,
                      // System font
                      m_title.m_font.m_fontWinforms,
                      // Angle
                      m_title.m_dAngle,
                      pfn);

                    // The gap grows with the logarithm of the font size. Size 12 gives log10(12) *
                    // 5 ≈ 5.4 pixels, and size 100 gives 10.
                    m_title.m_fScaleLabelGap = (float)Math.Log(m_title.m_font.Size, 10) * 5.0F;
                    m_title.m_fHeightInPixels += m_title.m_fScaleLabelGap;
                }
                m_fWidthOfLabelsTitleRot = m_title.m_fHeightInPixels;
            }
            else
            {
                m_fWidthOfLabelsTitleRot = 0;
            }

            if (m_units != null && m_units.m_bVisible)
            {
                // The units label follows the same rule as the title, but no gap is added to its
                // height.
                if (m_units.m_fHeightInPixels < 0)
                {
                    if (m_units.m_font.m_fontWinforms == null)
                    {
                        m_units.m_font.internal_Update();
                    }

                    m_units.m_fHeightInPixels = CalculateRotatedLabelWidth(
                      // Text
                      m_units.m_strTitleText,
                      // System font
                      m_units.m_font.m_fontWinforms,
                      // Angle
                      m_units.m_dAngle,
                      pfn);
                }
                m_fHeightOfLabelsUnits = m_units.m_fHeightInPixels;
            }
            else
            {
                m_fHeightOfLabelsUnits = 0;
            }

            // Without a major tick style the tick length counts as 0.
            int iTickLineLength = 0;
            if (m_majorTickStyle != null)
            {
                iTickLineLength = m_majorTickStyle.m_iLineLength;
            }

            // Starts from the major tick length. Labels add the tick-label gap and their height
            // only when they were measured with a non-zero size.
            float value = iTickLineLength;
            if (rotatedLabelWidth > 0)
            {
                value += m_iLabelTickGap + rotatedLabelWidth;
            }

            // With manual title placement the title's own alignment and distance decide the space.
            // Otherwise the larger of the title and units heights is simply added below.
            if (DATA != null && !DATA.m_bXAxisTitleAutoplacement)
            {
                // Title gap is not automatically placed relative to graph area.

                float fScaleTitleHeight =
                  Math.Max(this.m_fWidthOfLabelsTitleRot, m_fHeightOfLabelsUnits);

                // With every axis at the bottom, the larger of the title and units heights is
                // added outright.
                if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom)
                {
                    value = value + fScaleTitleHeight;
                }
                else
                {
                    // index counts the axes in layout order. TopThenBottom sends even indexes to
                    // the top stack, BottomThenTop sends odd ones, and AllTop sends all of them.
                    bool bTopStacking = false;
                    if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop)
                    {
                        bTopStacking = true;
                    }
                    else if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom &&
                      index % 2 == 0)
                    {
                        bTopStacking = true;
                    }
                    else if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop &&
                      index % 2 == 1)
                    {
                        bTopStacking = true;
                    }

                    if (bTopStacking)
                    {
                        // The title is placed on the outermost axis at index 0 for AllTop, index 0
                        // for TopThenBottom and index 1 for BottomThenTop. The AllBottom test here
                        // cannot match, since that mode is handled above.
                        bool bTitlePlacedOnTopmostAxis = false;
                        if ((DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop ||
                            DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom) &&
                            index == 0)
                        {
                            bTitlePlacedOnTopmostAxis = true;
                        }
                        else if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom &&
                            index == 0)
                        {
                            bTitlePlacedOnTopmostAxis = true;
                        }
                        else if (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop &&
                            index == 1)
                        {
                            bTitlePlacedOnTopmostAxis = true;
                        }

                        // Each alignment raises the height to at least what the title needs on
                        // that side. A centred title on the outermost axis needs only half its
                        // height past the tick and gap, and a bottom title there adds nothing.
                        if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                        {
                            value = Math.Max(value, m_title.m_iDistanceFromAxis + m_title.m_fHeightInPixels);
                        }
                        else if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
                        {
                            if (bTitlePlacedOnTopmostAxis)
                            {
                                value = Math.Max(value,
                                    iTickLineLength + m_iLabelTickGap + (m_title.m_fHeightInPixels / 2));
                            }
                            else
                            {
                                value = Math.Max(value,
                                    iTickLineLength + m_iLabelTickGap + (m_title.m_fHeightInPixels));
                            }
                        }
                        else if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                        {
                            if (!bTitlePlacedOnTopmostAxis)
                            {
                                value = Math.Max(value, m_title.m_iDistanceFromAxis + m_title.m_fHeightInPixels);
                            }
                        }
                    }
                    else
                    {
                        // Bottom stack, mirroring the top case: the outermost axis is index 0 for
                        // AllTop, AllBottom and BottomThenTop, and index 1 for TopThenBottom.
                        bool bTitlePlacedOnTopmostAxis =
                          ((DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop ||
                            DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom) &&
                            index == 0) ||
                          (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop &&
                            index == 0) ||
                          (DATA.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom &&
                            index == 1);

                        // Here a top-aligned title is skipped on the outermost axis, while a
                        // bottom-aligned one always reserves its distance plus height.
                        if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                        {
                            if (!bTitlePlacedOnTopmostAxis)
                            {
                                value = Math.Max(value, m_title.m_iDistanceFromAxis + m_title.m_fHeightInPixels);
                            }
                        }
                        else if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
                        {
                            if (bTitlePlacedOnTopmostAxis)
                            {
                                value = Math.Max(value,
                                    iTickLineLength + m_iLabelTickGap + (m_title.m_fHeightInPixels / 2));
                            }
                            else
                            {
                                value = Math.Max(value,
                                    iTickLineLength + m_iLabelTickGap + (m_title.m_fHeightInPixels));
                            }
                        }
                        else if (m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                        {
                            value = Math.Max(value, m_title.m_iDistanceFromAxis + m_title.m_fHeightInPixels);
                        }
                    }
                }
            }
            else
            {
                // Title gap placed by defalt.

                // Adjust to biggest component
                value += Math.Max(m_fWidthOfLabelsTitleRot, m_fHeightOfLabelsUnits);
            }

            // The axis line thickness is the first lower bound. Minor ticks and the scale nib can
            // only raise it.
            float totalHeight = (float)m_dAxisThickness;

            if (m_minorTickStyle != null)
            {
                totalHeight = Math.Max(totalHeight, m_minorTickStyle.m_iLineLength);
            }

            // Adjust by max height of x axis scale nib.
            totalHeight = Math.Max(totalHeight,
                                m_scaleNib.m_size.m_fHeight);

            // The label and title stack wins when it is taller than the axis line, minor ticks and
            // nib.
            totalHeight = Math.Max(totalHeight, value);

            return (totalHeight);
        }

        /// <summary>
        /// Returns the vertical extent of a text box of width w and height h rotated by the label
        /// angle. The angle is folded into 0..90, with w and h swapped in the quadrants where the
        /// box lies on its side, and the result is h * cos + w * sin. For example, 40 x 10 at 30
        /// degrees gives 10 * 0.866 + 40 * 0.5 = 28.66, rounded up to 29.
        /// </summary>
        internal static float CalculateRotatedLabelWidth(
           string strLabelText,
           Font lblFont,
           double dLabelsAngle,
           MeasureTextHandler pfn)
        {
            // A null measurer leaves an empty box, so the result is 0.
            Rectangle rectMax = Rectangle.Empty;

            if (pfn != null)
            {
                rectMax = pfn(strLabelText, lblFont);
            }

            float rectHeight = rectMax.Height;
            float rectWidth = rectMax.Width;

            // PreRotate dimensions.
            double angle = dLabelsAngle % 360.0;

            // The C# remainder keeps the sign, so negative angles are moved into 0..360. For
            // example, -30 becomes 330, which lands in the last quadrant, where w and h swap and
            // 60 degrees remain.
            if (angle < 0)
            {
                angle = angle + 360;
            }

            // Angles of exactly 90, 180 and 270 stay in the lower quadrant of each pair, so 90
            // itself is not swapped and uses sin 1 and cos 0.
            if (angle > 90)
            {
                if (angle <= 180)
                {
                    float fTemp = rectHeight;
                    rectHeight = rectWidth;
                    rectWidth = fTemp;

                    angle = angle - 90;
                }
                else if (angle <= 270)
                {
                    angle = angle - 180;
                }
                else
                {
                    float fTemp = rectHeight;
                    rectHeight = rectWidth;
                    rectWidth = fTemp;

                    angle = angle - 270;
                }
            }

            // Degrees are converted to radians for Math.Sin and Math.Cos.
            angle = angle * (Math.PI / 180);

            double dblSin = Math.Sin(angle);

            double dblCos = Math.Cos(angle);

            // Ceiling rounds up, so a fractional extent never leaves a label a pixel short.
            return (float)Math.Ceiling(((rectWidth * dblSin) + (rectHeight * dblCos)));
        }

        /// <summary>
        /// Horizontal counterpart of CalculateRotatedLabelWidth, using the same folding and
        /// returning w * cos + h * sin. For example, 40 x 10 at 30 degrees gives 34.64 + 5 = 39.64,
        /// rounded up to 40, and at 0 degrees it gives the plain width 40.
        /// </summary>
        internal static float CalculateMaximalLabelWidthInPixels(
           string strLabelText,
           Font lblFont,
           double dLabelsAngle,
           MeasureTextHandler pfn)
        {
            Rectangle rectMax = Rectangle.Empty;

            if (pfn != null)
            {
                rectMax = pfn(strLabelText, lblFont);
            }

            float rectHeight = rectMax.Height;
            float rectWidth = rectMax.Width;

            // PreRotate dimensions.
            double angle = dLabelsAngle % 360.0;

            // The same sign fix and quadrant folding as in CalculateRotatedLabelWidth, so both
            // measures agree on which side the box lies.
            if (angle < 0)
            {
                angle = angle + 360;
            }

            if (angle > 90)
            {
                if (angle <= 180)
                {
                    float fTemp = rectHeight;
                    rectHeight = rectWidth;
                    rectWidth = fTemp;

                    angle = angle - 90;
                }
                else if (angle <= 270)
                {
                    angle = angle - 180;
                }
                else
                {
                    float fTemp = rectHeight;
                    rectHeight = rectWidth;
                    rectWidth = fTemp;

                    angle = angle - 270;
                }
            }

            angle = angle * (Math.PI / 180);

            double dblSin = Math.Sin(angle);

            double dblCos = Math.Cos(angle);

            // Only the roles of sin and cos differ from CalculateRotatedLabelWidth.
            return (float)Math.Ceiling(((rectWidth * dblCos) + (rectHeight * dblSin)));
        }
        #endregion

        #region Calculation of axis scale.
        /// <summary>
        /// Returns the tick values for dStart..dEnd and may rewrite the label formats passed by
        /// ref. There are three sources: automatic spacing on linear axes without custom ticks, the
        /// custom tick list, and otherwise the fixed logarithmic or linear division.
        /// </summary>
        internal double[] CalculateRealValues(
          double dStart, double dEnd,
          int iCDC,
          int count,
          ref string strLabelsNumberFormat,
          ref string strLabelsTimeFormat,
          ref string strLabelsDurationFormat)
        {
            // A logarithmic scale always skips automatic spacing.
            bool bLogScale = m_scaleType == ScaleType.Logarithmic;

            double[] dArray = null;

            // Auto div label spacing
            if (this.m_bAutoDivSpacing && !bLogScale && !this.m_bCustomTicksEnabled)
            {
                // Automatic spacing fills strLabelsDurationFormat. With auto formatting it becomes
                // the time format on Time and DateTime axes and the number format otherwise.
                dArray = CalculateAutoDiv(
                  count,
                  out strLabelsDurationFormat,
                  dStart,
                  dEnd);

                if (this.m_bAutoFormatLabels)
                {
                    if (this.m_valueType == AxisValueType.Time ||
                        this.m_valueType == AxisValueType.DateTime)
                    {
                        strLabelsTimeFormat = strLabelsDurationFormat;
                    }
                    else
                    {
                        strLabelsNumberFormat = strLabelsDurationFormat;
                    }
                }
            }
            else if (this.m_bCustomTicksEnabled)
            {
                // Get value count
                int nValueCount = this.m_listTicks.Count;

                // Throw away ticks that exceeds axis range limits.
                double[] tempArray = new double[nValueCount];
                // Custom ticks outside dStart..dEnd are dropped, both ends inclusive, and the list
                // order is kept. For example, ticks 1, 5 and 12 with range 0..10 give {1, 5}.
                double dValue;
                int arrayIndex = 0;
                for (int cc = 0; cc < nValueCount; cc++)
                {
                    dValue = this.m_listTicks[cc].m_dValue;
                    if (dStart <= dValue &&
                        dValue <= dEnd)
                    {
                        tempArray[arrayIndex++] = dValue;
                    }
                }

                // The array is trimmed only when some ticks were dropped.
                if (arrayIndex != nValueCount)
                {
                    Array.Resize(ref tempArray, arrayIndex);
                }

                dArray = tempArray;
            }
            else
            {
                // Logarithmic scale
                if (bLogScale)
                {
                    // The logarithmic values use the axis range, not dStart and dEnd.
                    dArray = CalculateLogarithmicScaleValues();
                }
                else /* Linear AND NOT LOGARITHMIC scale */
                {                    
                    double customLabelOffset = 0;
                    // iCDC 1 asks for the second page: every value is shifted up one range width,
                    // so range 0..10 gives ticks at 10..20.
                    if (iCDC == 1)
                    {
                        customLabelOffset = m_dMaximum - m_dMinimum;
                    }

                    // The linear division also uses the axis range, shifted by customLabelOffset.
                    dArray = CalculateLinearScaleValues(count, customLabelOffset);

                    if (this.m_bAutoFormatLabels)
                    {
                        int dArrayLen = 2;
                        if (dArray != null)
                            dArrayLen = dArray.Length;

                        // Array length can't be less than two (this check is made here for sure).
                        if (dArrayLen < 2)
                        {
                            dArrayLen = 2;
                        }

                        // The label spacing comes from the array length: 5 values over 0..10 give
                        // a difference of 2.5. Fewer than two values, or none, use 2, so the
                        // divisor never reaches zero and the difference is the whole range.
                        double dLowDiff = 0;
                        GetLowDiff(
                          (m_dMaximum - m_dMinimum) / (dArrayLen - 1),
                          ref strLabelsDurationFormat,
                          ref dLowDiff);

                        if (this.m_valueType == AxisValueType.Time ||
                            this.m_valueType == AxisValueType.DateTime)
                        {
                            strLabelsTimeFormat = strLabelsDurationFormat;
                        }
                        else
                        {
                            strLabelsNumberFormat = strLabelsDurationFormat;
                        }
                    }
                }
            }

            return (dArray);
        }

        internal override bool internal_IsHit(int x, int y)
        {
            // First check if IsNotHit.
            if (m_rcTitleBounds.Contains(x, y)) { return false; }
            // The title and units rectangles take precedence, so a point inside them is not a hit
            // even within the labels rectangle.
            if (m_rcUnitsBounds.Contains(x, y)) { return false; }

            /* x and y must be inside labels area */
            if (y < m_rcLabelsBounds.Y) { return false; }
            if (m_rcLabelsBounds.Bottom < y) { return false; }

            // Otherwise a hit is any point inside the labels rectangle, edges included.
            return (m_rcLabelsBounds.Left <= x) && (x <= m_rcLabelsBounds.Right);
        }

        /// <summary>
        /// Records the range, which end of the gesture is nearer the original minimum, and the axis
        /// values under both pointer positions. Nothing is recorded when zooming is disabled.
        /// </summary>
        internal void internal_OnMouseDown(PointFloat p1, PointFloat p2)
        {
            if (!m_bZoomingEnabled)
            {
                return;
            }

            // The stored range is also the width internal_AdjustRangeToNumericRange uses for its
            // repairs.
            this.internal_StoreMouseOriginalRange();

            /* Check if mouse down happened on the left side of the axis point */
            float fVal =
              this.ValueToCoord(m_dAxisMouseOriginalMin);

            // Each pointer's distance to the pixel of the original minimum is compared. The flag
            // is true when p2 is nearer than p1, and internal_OnMouseMove then anchors the new
            // range on p2's value instead of p1's.
            m_bMouseOverLeftSide = Math.Abs(fVal - p2.X) < Math.Abs(fVal - p1.X);

            // Converted without range validation, so points outside the plot still give values.
            this.CoordToValue((int)p1.X, out m_dMousedOrigX, false);
            this.CoordToValue((int)p2.X, out m_dMousedDestX, false);
        }

        /// <summary>
        /// Computes the range a scale gesture implies. The new width is the old width times the
        /// ratio of the original pointer spread (p1..p2) to the current spread (p3..p4), and the
        /// new minimum is placed so the anchored value stays under its pointer. The results go to
        /// m_dNewMinValue and m_dNewMaxValue; m_dMinimum and m_dMaximum are not changed here.
        /// </summary>
        internal void internal_OnMouseMove(
            PointFloat p1, PointFloat p2, PointFloat p3, PointFloat p4)
        {
            if (!m_bZoomingEnabled)
            {
                return;
            }

            // The owner must be a ViewXY here, because its margins are read without a check.
            ViewXY viewXY = this.m_owner as ViewXY;

            double dCurrentRange;
            // On a logarithmic axis the width is measured in log units of the base.
            if (this.m_scaleType == ScaleType.Linear)
            {
                dCurrentRange = m_dAxisMouseOriginalMax - m_dAxisMouseOriginalMin;
            }
            else
            {
                dCurrentRange = Math.Log(
                  m_dAxisMouseOriginalMax, m_dLogBase) -
                  Math.Log(m_dAxisMouseOriginalMin, m_dLogBase);
            }

            double dMouseDeltaOnScreen = Math.Abs(p1.X - p2.X);

            double dMouseDeltaOnScreenDest = Math.Abs(p3.X - p4.X);

            // Spreads below one pixel are set to one, so the ratio never divides by zero. Pointers
            // 100 pixels apart moving to 50 apart double the width, so range 10 becomes 20.
            if (dMouseDeltaOnScreen < 1)
            {
                dMouseDeltaOnScreen = 1;
            }

            if (dMouseDeltaOnScreenDest < 1)
            {
                dMouseDeltaOnScreenDest = 1;
            }

            double dShouldBe =
              dCurrentRange * (dMouseDeltaOnScreen / dMouseDeltaOnScreenDest);

            // Example: width 800 with margins 50 and 30 gives 718 usable pixels.
            double dPixelWidth = m_chart.m_iWidth - viewXY.m_iMarginRight -
              viewXY.m_iMarginLeft - 2.0;

            /* Translation of pixels to time or numeric values */
            if (this.m_scaleType == ScaleType.Linear)
            {
                // dScale is pixels per axis unit for the new width: 718 / 20 = 35.9 in the
                // example.
                double dScale = dPixelWidth / dShouldBe;

                // Reversed axes measure from the right edge, so the pointer's offset enters with
                // the opposite sign.
                if (this.m_bReversed)
                {
                    double dPixelRight = m_chart.m_iWidth -
                      viewXY.m_iMarginRight - 1.0;

                    if (m_bMouseOverLeftSide)
                    {
                        m_dNewMinValue =
                          (p4.X - dPixelRight +
                          dScale * m_dMousedDestX) / dScale;
                    }
                    else
                    {
                        m_dNewMinValue =
                          (p3.X - dPixelRight +
                          dScale * m_dMousedOrigX) / dScale;
                    }
                }
                else
                {
                    double dPixelLeft = viewXY.m_iMarginLeft + 1.0;

                    // The formula rearranges to anchor value - (pointer X - dPixelLeft) / dScale.
                    // With anchor 5 at pointer 409 and dPixelLeft 51, the minimum is 5 - 358 /
                    // 35.9 ≈ -4.97 and the maximum is about 15.03.
                    if (m_bMouseOverLeftSide)
                    {
                        m_dNewMinValue =
                          (dPixelLeft +
                          dScale * m_dMousedDestX - p4.X) / dScale;
                    }
                    else
                    {
                        m_dNewMinValue =
                          (dPixelLeft +
                          dScale * m_dMousedOrigX - p3.X) / dScale;
                    }
                }

                // The maximum is always the minimum plus the new width.
                m_dNewMaxValue = m_dNewMinValue + dShouldBe;
            }
            else
            {
                double dValue;

                // The logarithmic branch applies the same relation in log space: dValue is the log
                // of the new minimum.
                if (this.m_bReversed)
                {
                    double dPixelRight = m_chart.m_iWidth -
                      viewXY.m_iMarginRight - 1.0;

                    if (m_bMouseOverLeftSide)
                    {
                        dValue =
                          dShouldBe *
                         (p4.X - dPixelRight +
                          dPixelWidth *
                          (Math.Log(m_dMousedDestX, this.m_dLogBase) /
                          dShouldBe)) /
                          dPixelWidth;
                    }
                    else
                    {
                        dValue =
                          dShouldBe *
                          (p3.X - dPixelRight +
                          dPixelWidth *
                          (Math.Log(m_dMousedOrigX, this.m_dLogBase) /
                          dShouldBe)) /
                          dPixelWidth;
                    }
                }
                else
                {
                    double dPixelLeft = viewXY.m_iMarginLeft + 1.0;

                    if (m_bMouseOverLeftSide)
                    {
                        dValue =
                          dShouldBe *
                          (p4.X - dPixelLeft -
                          dPixelWidth *
                          (Math.Log(m_dMousedDestX, this.m_dLogBase) /
                          dShouldBe)) /
                          -dPixelWidth;
                    }
                    else
                    {
                        dValue =
                          dShouldBe *
                          (p3.X - dPixelLeft -
                          dPixelWidth *
                          (Math.Log(m_dMousedOrigX, this.m_dLogBase) /
                          dShouldBe)) /
                          -dPixelWidth;
                    }
                }

                // Both ends are raised back from log space with the axis base.
                m_dNewMinValue = Math.Pow(this.m_dLogBase, dValue);
                // The log maximum adds the new span to the log of the new minimum.
                m_dNewMaxValue = Math.Pow(this.m_dLogBase,
                  dValue + dShouldBe);
            }

            // Check that max range value is higher than min range
            if (m_dNewMaxValue <= m_dNewMinValue)
            {
                // A non-positive width is widened by cdMinRange.
                m_dNewMaxValue = m_dNewMinValue + cdMinRange;
            }

            // Check that minimal scope is kept, avoid deviding by zero in scaling.
            if (m_dNewMaxValue == m_dNewMinValue)
            {
                // Equality can still remain when cdMinRange is lost to rounding at large
                // magnitudes, and UpdateRangesByMode then widens the range.
                AxisBase.UpdateRangesByMode(ref m_dNewMinValue, ref m_dNewMaxValue, true);
            }
        }
        #endregion

        #region Written from the callers
        /// <summary>
        /// Converts a value of the axis to an X pixel coordinate in the graph. With useDIP the coordinate is in
        /// device-independent pixels, which on this chart are the pixels it draws in.
        /// </summary>
        public float ValueToCoord(double xValue, bool useDIP)
        {
            // The useDIP flag has no effect on the result, which is that of the one-argument form.
            return ValueToCoord(xValue);
        }

        /// <summary>
        /// Converts an X pixel coordinate to a value (see the three-argument form for rangeValidation; useDIP as in
        /// ValueToCoord).
        /// </summary>
        public bool CoordToValue(int xCoord, out double xValue, bool rangeValidation, bool useDIP)
        {
            // Also ignores useDIP and forwards to the three-argument conversion.
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        // 011's names of the two conversions.
        internal bool cuikh(int xCoord, out double xValue, bool rangeValidation)
        {
            // Plain forward to CoordToValue with the same arguments and result.
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        // The value-to-coordinate conversion under the drawing code's names (IPC, ValueToPixelCoord).
        internal float IPC(double xValue, bool useDIP)
        {
            // Ignores useDIP and returns the one-argument ValueToCoord result.
            return ValueToCoord(xValue);
        }

        internal float ValueToPixelCoord(double xValue, bool useDIP, object unused)
        {
            // Both extra arguments are ignored.
            return ValueToCoord(xValue);
        }

        // The rectangles the axis and its segment were drawn in (RK, SK), and the scale break the
        // drawing is at (TK, -1 for none).
        internal System.Drawing.Rectangle RK;
        internal System.Drawing.Rectangle SK;
        internal int TK = -1;

        // Rectangles and indexes the chart's drawing code sets on the X axis while it lays out and draws the
        // graph, the scroll and sweep areas and the axis (their names are that code's).
        internal System.Drawing.Rectangle m_rectRender;
        internal System.Drawing.Rectangle m_rectRenderGap;
        internal Arction.RenderingDefinitions.RectangleRD m_rectScroll1;
        internal Arction.RenderingDefinitions.RectangleRD m_rectScroll2;
        internal System.Drawing.Rectangle m_rectOuter;
        internal System.Drawing.Rectangle m_rectClipRect;
        internal System.Drawing.Rectangle m_rInnerZero;
        internal Arction.RenderingDefinitions.RectangleRD m_rectRenderingTempRectOn;
        /// <summary>
        /// A ref-returning property, so callers read and write the storage of JM directly through
        /// it.
        /// </summary>
        internal ref System.Drawing.RectangleF PJ => ref JM;
        internal int m_iGridSegmentIndex;
        /// <summary>
        /// Segment indexes set by the drawing code while it lays out the graph.
        /// </summary>
        internal int m_iDrawSegmentIndex;

        /// <summary>
        /// Set while the series are shifted by scrolling rather than drawn again.
        /// </summary>
        internal bool m_bScrollShiftEnabled;

        internal bool KPC(int xCoord, out double xValue, bool rangeValidation)
        {
            // Plain forward to CoordToValue.
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        internal float cuike(double xValue, bool useDIP, object unused)
        {
            // Ignores its extra arguments and forwards to ValueToCoord.
            return ValueToCoord(xValue);
        }

        // The value at an X pixel coordinate, under the name the view's zoom code gives it.
        internal double IQC(int xCoord)
        {
            // The success flag is dropped and validation is off, so a pixel outside both pages
            // still converts with the primary range.
            double value;
            CoordToValue(xCoord, out value, false);
            return value;
        }

        // The owner node (the view) under the name the mouse code gives it.
        internal object m_owner
        {
            // Read-only alias of the base owner. internal_OnMouseMove casts it to ViewXY and reads
            // its margins, so it must be a ViewXY there.
            get { return owner; }
        }

        /// <summary>
        /// Set on the first X axis of the view only.
        /// </summary>
        internal bool IsFirstAxisInView = true;

        /// <summary>
        /// Scale of a high-quality image export against the screen (1 on screen).
        /// </summary>
        internal double m_dImageHQScale = 1;

        // Widest label, measured once per range; the label, title and units areas, for hit tests.
        internal float m_fWidthOfLabelsMax;
        /// <summary>
        /// A value of 0 or less tells CalculateTotalHeight to measure the labels again.
        /// </summary>
        internal System.Drawing.RectangleF m_rcLabelsBounds;
        internal System.Drawing.RectangleF m_rcTitleBounds;
        internal System.Drawing.RectangleF m_rcUnitsBounds;

        // The range at the start of a mouse or touch scaling, and the range the scaling gives.
        internal double m_dAxisMouseOriginalMin;
        internal double m_dAxisMouseOriginalMax;
        /// <summary>
        /// Outputs of internal_OnMouseMove. They hold the computed range until other code applies
        /// it.
        /// </summary>
        internal double m_dNewMinValue;
        internal double m_dNewMaxValue;

        /// <summary>
        /// Tells the chart what changed on the axis (the ChangeFlag bits).
        /// </summary>
        internal void internal_UpdateDirtyFlag(uint flags)
        {
            // Passes the mask on to FQB unchanged. Every changed handler in this class reports
            // through here.
            FQB(flags);
        }

        /// <summary>
        /// Drops the measured label widths, so that they are measured again for the new range.
        /// </summary>
        internal void internal_UpdateScaleRotElements()
        {
            // CalculateTotalHeight tests exactly these two conditions (width not positive, or list
            // empty) to decide whether to measure again.
            m_fWidthOfLabelsMax = 0;
            m_fActualScaleRotWidths.Clear();
        }

        /// <summary>
        /// Keeps the range within the numbers a double holds: an infinite or NaN end, or a range that lost its
        /// width, is set back to the range before. graphXRangeChanged tells whether the range was changed here.
        /// </summary>
        internal void internal_AdjustRangeToNumericRange(ref bool graphXRangeChanged)
        {
            // A non-finite end is rebuilt from the other end and the width stored at the last
            // mouse-down. For example, minimum NaN, maximum 100 and a stored range 0..10 give
            // 90..100. With no stored width the result is a collapsed range, which the next check
            // handles.
            if (double.IsNaN(m_dMinimum) || double.IsInfinity(m_dMinimum) ||
                double.IsNaN(m_dMaximum) || double.IsInfinity(m_dMaximum))
            {
                double range = m_dAxisMouseOriginalMax - m_dAxisMouseOriginalMin;
                m_dMinimum = double.IsNaN(m_dMinimum) || double.IsInfinity(m_dMinimum) ? (m_dMaximum - range) : m_dMinimum;
                m_dMaximum = double.IsNaN(m_dMaximum) || double.IsInfinity(m_dMaximum) ? (m_dMinimum + range) : m_dMaximum;
                graphXRangeChanged = true;
            }
            // A zero-width or inverted range is widened by UpdateRangesByMode and reported as
            // changed.
            if (m_dMaximum <= m_dMinimum)
            {
                AxisBase.UpdateRangesByMode(ref m_dMinimum, ref m_dMaximum, true);
                graphXRangeChanged = true;
            }
        }

        /// <summary>
        /// Stores the range a mouse scaling starts from.
        /// </summary>
        internal void internal_StoreMouseOriginalRange()
        {
            // Must run before internal_OnMouseMove, which derives the new width from these two
            // values.
            m_dAxisMouseOriginalMin = m_dMinimum;
            m_dAxisMouseOriginalMax = m_dMaximum;
        }

        /// <summary>
        /// Values of the major ticks: count divisions over the range, each shifted by offset.
        /// </summary>
        internal double[] CalculateLinearScaleValues(int count, double offset)
        {
            // A count below 1 is raised to 1, so there are always at least the two end values.
            if (count < 1)
                count = 1;
            // Example: range 0..10 with count 4 gives step 2.5 and the values 0, 2.5, 5, 7.5 and
            // 10, each plus offset.
            double step = (m_dMaximum - m_dMinimum) / count;
            double[] values = new double[count + 1];
            for (int i = 0; i <= count; i++)
                values[i] = m_dMinimum + i * step + offset;
            return values;
        }

        /// <summary>
        /// Values of the major ticks of a logarithmic scale: the powers of the log base within the range.
        /// </summary>
        internal double[] CalculateLogarithmicScaleValues()
        {
            // Returns an empty array unless the minimum is positive, the range is increasing and
            // the base is above 1.
            List<double> values = new List<double>();
            if (m_dMinimum > 0 && m_dMaximum > m_dMinimum && m_dLogBase > 1)
            {
                // The 1e-9 nudges keep exact powers that logarithm rounding puts just off an
                // integer. Range 3..2000 in base 10 gives first = ceil(0.477) = 1 and last =
                // floor(3.301) = 3, so the values are 10, 100 and 1000.
                int first = (int)Math.Ceiling(Math.Log(m_dMinimum, m_dLogBase) - 1e-9);
                int last = (int)Math.Floor(Math.Log(m_dMaximum, m_dLogBase) + 1e-9);
                for (int n = first; n <= last; n++)
                    values.Add(Math.Pow(m_dLogBase, n));
            }
            return values.ToArray();
        }

        /// <summary>
        /// Label format that shows the difference between two neighbouring labels: as many decimals as the
        /// difference needs (0.5 needs one, 0.02 two), on a Time or DateTime axis the time format of the axis span
        /// (HTB, as the first commit's GTB gives it). lowDiff gets the smallest difference the number format shows.
        /// </summary>
        internal void GetLowDiff(double difference, ref string format, ref double lowDiff)
        {
            // The sign is dropped, so descending spacings get the same format.
            difference = Math.Abs(difference);
            int decimals = 0;
            // The number of decimals is the ceiling of -log10 of the difference, capped at 15. For
            // example, 0.1 gives 1 (the 1e-9 keeps it from becoming 2 through rounding) and 0.003
            // gives 3, that is "0.000". A difference of 0, or of 1 and above, gives no decimals
            // and "0".
            if (difference > 0 && difference < 1)
                decimals = Math.Min(15, (int)Math.Ceiling(-Math.Log10(difference) - 1e-9));
            lowDiff = Math.Pow(10, -decimals);
            format = decimals == 0 ? "0" : "0." + new string('0', decimals);
            // Time and DateTime axes replace the number format with HTB's result for the axis
            // span, while lowDiff keeps the decimal step.
            if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
                format = HTB(m_dMaximum - m_dMinimum);
        }

        /// <summary>
        /// Tick values for an automatic division spacing: the spacing rounded up to 1, 2 or 5 times a power of
        /// ten, the ticks at its multiples within min..max, and the label format their spacing needs (GetLowDiff).
        /// </summary>
        internal double[] CalcAutoStringFormat(double spacing, double min, double max, out string format)
        {
            // "0" is the format returned on the invalid-input path.
            format = "0";
            spacing = Math.Abs(spacing);
            // A zero, NaN or infinite spacing, or a max below min or NaN, returns just the two
            // ends.
            if (!(spacing > 0) || double.IsInfinity(spacing) || !(max >= min))
                return new double[] { min, max };
            // The spacing is rounded up to 1, 2, 5 or 10 times its power of ten. For example, 0.37
            // has magnitude 0.1, lies above 0.2 and at most 0.5, and so becomes 0.5.
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(spacing)));
            double nice = magnitude;
            if (spacing > magnitude * 5)
                nice = magnitude * 10;
            else if (spacing > magnitude * 2)
                nice = magnitude * 5;
            else if (spacing > magnitude)
                nice = magnitude * 2;
            double lowDiff = 0;
            GetLowDiff(nice, ref format, ref lowDiff);
            List<double> values = new List<double>();
            // The first tick is the first multiple of the rounded spacing at or above min. For min
            // 0.2 and max 2 with spacing 0.5, that gives 0.5, 1, 1.5 and 2, with format "0.0".
            double first = Math.Ceiling(min / nice) * nice;
            // The tolerance of a billionth of a step keeps a max that is a multiple of the step,
            // even after rounding error, for example at steps of 0.1.
            for (int i = 0; first + i * nice <= max + nice * 1e-9; i++)
                values.Add(first + i * nice);
            return values.ToArray();
        }

        // The series event markers' names of the conversions and of the sweep pages (written from their calls).
        internal float ValueToCoordInternal(double xValue, bool useDIP)
        {
            // Ignores useDIP and forwards to the one-argument conversion.
            return ValueToCoord(xValue);
        }

        /// <summary>Value to pixel with the given range (min..max) over the graph width.</summary>
        internal float ValueToCoordInternal(double xValue, double min, double max)
        {
            // Forwards to internal_ValueToCoord, so the same preconditions apply: the chart and
            // its view must exist.
            return internal_ValueToCoord(xValue, min, max);
        }

        internal bool CoordToValueInternal(int xCoord, out double xValue, bool rangeValidation)
        {
            // Plain forward to CoordToValue.
            return CoordToValue(xCoord, out xValue, rangeValidation);
        }

        /// <summary>
        /// Value to pixel inside a segment that starts at segmentMin and spans the pixels left..right with the
        /// axis' range width.
        /// </summary>
        internal double ValueToCoordInSegment(double segmentMin, double rangeMax, double magnitude, double value, double rangeMin, int clipLeft, float left, float right)
        {
            // Places the value linearly from segmentMin across left..right, with the axis width as
            // the scale. With width 10, left 100 and right 300, the value segmentMin + 5 lands at
            // 200. A zero width puts every value at left.
            double range = m_dMaximum - m_dMinimum;
            if (range == 0)
                return left;
            return left + (value - segmentMin) * (right - left) / range;
        }

        /// <summary>The sweep page (0: primary, 1: secondary) that holds the pixel; 0 outside both.</summary>
        internal int GetSweepingScrollingPosition(int xCoord)
        {
            // internal_GetAreaIndex returns -1 for pixels outside both pages, and that case maps
            // to 0 here.
            return internal_GetAreaIndex(xCoord) == 1 ? 1 : 0;
        }

        /// <summary>X value ranges (X = min, Y = max) of the first and last slices drawn.</summary>
        internal List<PositionDouble2D> m_mostfirstSlices = new List<PositionDouble2D>();
        internal List<PositionDouble2D> m_mostlastSlices = new List<PositionDouble2D>();

        /// <summary>
        /// The X value range (X = min, Y = max) shown at the pixel on the given sweep page; false when the axis
        /// has no chart.
        /// </summary>
        internal bool RetrieveXYPosCoordslike(int xCoord, int page, out PositionDouble2D range)
        {
            // The output is null on failure.
            range = null;
            if (m_chart == null || m_chart.m_viewXY == null)
                return false;
            // Page 1 is shifted one width up, so range 0..10 gives 10..20, and any other page
            // gives 0..10.
            double offset = page == 1 ? m_dMaximum - m_dMinimum : 0;
            range = new PositionDouble2D(m_dMinimum + offset, m_dMaximum + offset);
            return true;
        }

        /// <summary>The value is within the axis range (the segment index is not used: one range per axis).</summary>
        internal static bool CheckIfInsideGraph(AxisX axis, int segmentIndex, double value, bool includeEnds)
        {
            // A null axis counts as outside.
            if (axis == null)
                return false;
            // Min and Max order the ends, so an axis whose maximum is below its minimum is tested
            // correctly. With range 10..0, value 10 is inside only when includeEnds is true.
            double min = Math.Min(axis.m_dMinimum, axis.m_dMaximum);
            double max = Math.Max(axis.m_dMinimum, axis.m_dMaximum);
            return includeEnds ? (value >= min && value <= max) : (value > min && value < max);
        }
        #endregion

    }
    #endregion
}
