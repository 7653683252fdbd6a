/*
 * Holds the state and behavior shared by polar chart axes: the amplitude range, the angle origin
 * and direction, divisions, grids, tick styles, title, units and labels font, all exposed as WPF
 * dependency properties. Most change callbacks copy the new value into an m_ field and call
 * RaisePropertyChanged. The range, the division magnitude and the division count are linked, and a
 * change to one recomputes another depending on m_bKeepDivCount; range changes raise RangeChanged
 * through FireRangeChanged. Construct builds the default sub-objects in a fixed order because
 * later defaults copy colors from earlier ones. MouseMove turns pointer input into drags of the
 * amplitude line, the scale nibs or the angular circle, and ValueToCoord and CoordToValue convert
 * between angle/amplitude and pixels around m_drawCenter.
 */
using System;
using Arction.RenderingDefinitions;

using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace Arction.Wpf.Charting.Axes
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using A;
    using DragTarget = Arction.Wpf.Charting.Axes.AxisRoundBase.m;
    using MouseOverTarget = Arction.Wpf.Charting.Axes.AxisRoundBase.n;

    [Serializable]
    [System.ComponentModel.Description("Base class for polar axes.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class AxisPolarBase : AxisRoundBase
    {
        #region Constructors

        /// <summary>
        /// Passes the owner node to AxisRoundBase. None of the constructors here call Construct, so
        /// the sub-object fields such as m_title, m_units and m_scaleNib stay null until Construct
        /// runs.
        /// </summary>
        protected AxisPolarBase(IChartNode owner) : base(owner)
        {

        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected AxisPolarBase()
        {
        }

        #endregion

        #region Internal constructors

        /// <summary>
        /// Used when a ViewPolar owns the axis; besides passing the owner to the base class it sets
        /// m_bDesignTime to true.
        /// </summary>
        internal AxisPolarBase(ViewPolar ownerNode, bool designTime)
            : base(ownerNode)
        {
            this.m_bDesignTime = true;
        }

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Creates the sub-objects and sets their default values.
        /// </summary>
        protected virtual void Construct()
        {
            m_iMouseDragDistanceTolerance = 2;

            // Create sub-objects.
            this.constructApply_LabelsFont();
            // Each constructApply_ method assigns its field before it pushes the object with
            // SetCurrentValue, so the matching change callback finds an equal field at its guard
            // and returns without raising a change.
            this.constructApply_ScaleNibs();
            this.constructApply_Title();
            this.constructApply_Units();
            // The order of these calls matters: the minor tick style and the major grid read
            // m_majorTickStyle's color, the minor grid reads m_minorTickStyle's color and the
            // angular grid copies m_majorGrid's color. The tick styles therefore have to exist
            // before the grids, and the major grid before the angular grid.
            this.constructApply_MajorDivTickStyle();
            this.constructApply_MinorDivTickStyle();
            this.constructApply_MajorGrid();
            this.constructApply_MinorGrid();
            this.constructApply_GridOptionsAngular();

            // Set dependency property values.
            this.SetCurrentValue(LabelsFontProperty, this.m_labelsFont);
            // These values were already pushed inside the constructApply_ methods, so the same
            // objects are set again and the change callbacks have nothing new to store.
            this.SetCurrentValue(TitleProperty, this.m_title);
            this.SetCurrentValue(UnitsProperty, this.m_units);
            this.SetCurrentValue(MajorDivTickStyleProperty, this.m_majorTickStyle);
            this.SetCurrentValue(MinorDivTickStyleProperty, this.m_minorTickStyle);
            this.SetCurrentValue(ScaleNibsProperty, this.m_scaleNib);
            this.SetCurrentValue(MajorGridProperty, this.m_majorGrid);
            this.SetCurrentValue(MinorGridProperty, this.m_minorGrid);
            this.SetCurrentValue(AngularGridProperty, this.m_gridOptionsAngular);

            // Axis color.
            m_axisColor = DefaultColors.PolarAxis;
            // The field is assigned first and the WPF form of the same color is then pushed into
            // AxisColorProperty. AxisColorChanged converts that color back with ToColorForWinforms
            // before it compares it with this field.
            this.SetCurrentValue(AxisColorProperty, m_axisColor.ToColorForWPF());
        }

        #endregion

        #region Dependency property registrations

        /// <summary>
        /// Each registration pairs a default value with a change callback. For most of them the
        /// default equals the initial value of the matching m_ field, for example 0 here and
        /// m_dAngleOriginUI = 0, so the field and the property start out in step before any
        /// callback has run.
        /// </summary>
        public static readonly DependencyProperty AngleOriginProperty = DependencyProperty.Register(global::A.DK.B(17799), typeof(double), typeof(AxisPolarBase),
            new PropertyMetadata(0d, new PropertyChangedCallback(AngleOriginChanged)));

        public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register(global::A.DK.B(3176), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(false, new PropertyChangedCallback(ReversedChanged)));

        public static readonly DependencyProperty MarginOuterProperty = DependencyProperty.Register(global::A.DK.B(17822), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(5, new PropertyChangedCallback(MarginOuterChanged)));

        public static readonly DependencyProperty MarginInnerProperty = DependencyProperty.Register(global::A.DK.B(17845), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(5, new PropertyChangedCallback(MarginInnerChanged)));

        public static readonly DependencyProperty TickMarkLocationProperty = DependencyProperty.Register(global::A.DK.B(17868), typeof(PolarGridTickmarkLocation), typeof(AxisPolarBase),
            new PropertyMetadata(PolarGridTickmarkLocation.Outside, new PropertyChangedCallback(TickMarkLocationChanged)));

        public static readonly DependencyProperty AngularUnitDisplayProperty = DependencyProperty.Register(global::A.DK.B(17901), typeof(AngularUnits), typeof(AxisPolarBase),
            new PropertyMetadata(AngularUnits.Degrees, new PropertyChangedCallback(AngularUnitDisplayChanged)));

        public static readonly DependencyProperty AngularGridProperty = DependencyProperty.Register(global::A.DK.B(17938), typeof(GridOptionsPolar), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(AngularGridChanged)));

        /// <summary>
        /// MinAmplitude and MaxAmplitude have coercion callbacks that keep the two bounds at least
        /// cdMinRange apart. The check uses the other bound's current field value, not its property
        /// value.
        /// </summary>
        public static readonly DependencyProperty MinAmplitudeProperty = DependencyProperty.Register(global::A.DK.B(17961), typeof(double), typeof(AxisPolarBase),
            new PropertyMetadata(0d, new PropertyChangedCallback(MinAmplitudeChanged), new CoerceValueCallback(CoerceMinAmplitude)));

        public static readonly DependencyProperty MaxAmplitudeProperty = DependencyProperty.Register(global::A.DK.B(17986), typeof(double), typeof(AxisPolarBase),
            new PropertyMetadata(10d, new PropertyChangedCallback(MaxAmplitudeChanged), new CoerceValueCallback(CoerceMaxAmplitude)));

        public static readonly DependencyProperty AntiAliasingProperty = DependencyProperty.Register(global::A.DK.B(18011), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AntiAliasingChanged)));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(global::A.DK.B(99), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

        public static readonly DependencyProperty AutoFormatLabelsProperty = DependencyProperty.Register(global::A.DK.B(2480), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AutoFormatLabelsChanged)));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(global::A.DK.B(1015), typeof(PolarAxisTitle), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));

        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register(global::A.DK.B(3134), typeof(PolarAxisTitle), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(UnitsChanged)));

        public static readonly DependencyProperty AxisColorProperty = DependencyProperty.Register(global::A.DK.B(2513), typeof(System.Windows.Media.Color), typeof(AxisPolarBase),
            new PropertyMetadata(Colors.Black, new PropertyChangedCallback(AxisColorChanged)));

        /// <summary>
        /// Thickness, tick width, label gap and the inner radius percentage are clamped by
        /// coercion, so an out-of-range value is replaced by the nearest allowed one instead of
        /// being refused.
        /// </summary>
        public static readonly DependencyProperty AxisThicknessProperty = DependencyProperty.Register(global::A.DK.B(2532), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(4, new PropertyChangedCallback(AxisThicknessChanged), new CoerceValueCallback(CoerceAxisThickness)));

        public static readonly DependencyProperty TickMarkWidthProperty = DependencyProperty.Register(global::A.DK.B(18036), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(2, new PropertyChangedCallback(TickMarkWidthChanged), new CoerceValueCallback(CoerceTickMarkWidth)));

        public static readonly DependencyProperty LabelTicksGapProperty = DependencyProperty.Register(global::A.DK.B(2559), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(5, new PropertyChangedCallback(LabelTicksGapChanged), new CoerceValueCallback(CoerceLabelTicksGap)));

        public static readonly DependencyProperty AngularLabelsVisibleProperty = DependencyProperty.Register(global::A.DK.B(18063), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AngularLabelsVisibleChanged)));

        public static readonly DependencyProperty InnerCircleRadiusPercentageProperty = DependencyProperty.Register(global::A.DK.B(18104), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(0, new PropertyChangedCallback(InnerCircleRadiusPercentageChanged), new CoerceValueCallback(CoerceInnerCircleRadiusPercentage)));

        public static readonly DependencyProperty MouseScalingProperty = DependencyProperty.Register(global::A.DK.B(3229), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(MouseScalingChanged)));

        public static readonly DependencyProperty MouseScrollingProperty = DependencyProperty.Register(global::A.DK.B(3254), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(MouseScrollingChanged)));

        public static readonly DependencyProperty AmplitudeAxisLineVisibleProperty = DependencyProperty.Register(global::A.DK.B(18159), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AmplitudeAxisLineVisibleChanged)));

        public static readonly DependencyProperty AmplitudeLabelsVisibleProperty = DependencyProperty.Register(global::A.DK.B(18208), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AmplitudeLabelsVisibleChanged)));

        public static readonly DependencyProperty MouseDragSnapToDivProperty = DependencyProperty.Register(global::A.DK.B(3283), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(false, new PropertyChangedCallback(MouseDragSnapToDivChanged)));

        public static readonly DependencyProperty ScaleNibsProperty = DependencyProperty.Register(global::A.DK.B(3210), typeof(AxisDragNib), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(ScaleNibsChanged)));

        public static readonly DependencyProperty MajorDivTickStyleProperty = DependencyProperty.Register(global::A.DK.B(2613), typeof(AxisTickStyle), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(MajorDivTickStyleChanged)));

        public static readonly DependencyProperty MinorDivTickStyleProperty = DependencyProperty.Register(global::A.DK.B(2648), typeof(AxisTickStyle), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(MinorDivTickStyleChanged)));

        /// <summary>
        /// MajorDiv, MajorDivCount and KeepDivCountOnRangeChange work as a group: the callbacks of
        /// these properties and of the amplitude bounds recompute one another's values.
        /// </summary>
        public static readonly DependencyProperty MajorDivProperty = DependencyProperty.Register(global::A.DK.B(2683), typeof(double), typeof(AxisPolarBase),
            new PropertyMetadata(1d, new PropertyChangedCallback(MajorDivChanged), new CoerceValueCallback(CoerceMajorDiv)));

        /// <summary>
        /// MajorDivCount and MinorDivCount also have the IsPositiveInteger validation callback, so
        /// the property system refuses a count of 0 or below with an exception instead of coercing
        /// it.
        /// </summary>
        public static readonly DependencyProperty MajorDivCountProperty = DependencyProperty.Register(global::A.DK.B(2700), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(5, new PropertyChangedCallback(MajorDivCountChanged), new CoerceValueCallback(CoerceMajorDivCount)),
            new ValidateValueCallback(IsPositiveInteger));

        public static readonly DependencyProperty MinorDivCountProperty = DependencyProperty.Register(global::A.DK.B(2727), typeof(int), typeof(AxisPolarBase),
            new PropertyMetadata(5, new PropertyChangedCallback(MinorDivCountChanged), new CoerceValueCallback(CoerceMinorDivCount)),
            new ValidateValueCallback(IsPositiveInteger));

        public static readonly DependencyProperty KeepDivCountOnRangeChangeProperty = DependencyProperty.Register(global::A.DK.B(2930), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(KeepDivCountOnRangeChangeChanged)));

        public static readonly DependencyProperty AngularAxisCircleVisibleProperty = DependencyProperty.Register(global::A.DK.B(18253), typeof(bool), typeof(AxisPolarBase),
            new PropertyMetadata(true, new PropertyChangedCallback(AngularAxisCircleVisibleChanged)));

        public static readonly DependencyProperty MajorGridProperty = DependencyProperty.Register(global::A.DK.B(2981), typeof(GridOptionsPolar), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(MajorGridChanged)));

        public static readonly DependencyProperty MinorGridProperty = DependencyProperty.Register(global::A.DK.B(3000), typeof(GridOptionsPolar), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(MinorGridChanged)));

        /// <summary>
        /// The registered default is null; Construct replaces it with a 9-point generic sans-serif
        /// WpfFont.
        /// </summary>
        public static readonly DependencyProperty LabelsFontProperty = DependencyProperty.Register(global::A.DK.B(3019), typeof(WpfFont), typeof(AxisPolarBase),
            new PropertyMetadata(null, new PropertyChangedCallback(LabelsFontChanged)));

        public static readonly DependencyProperty LabelsColorProperty = DependencyProperty.Register(global::A.DK.B(3063), typeof(System.Windows.Media.Color), typeof(AxisPolarBase),
            new PropertyMetadata(Colors.White, new PropertyChangedCallback(LabelsColorChanged)));

        #endregion

        #region Dependency properties

        /// <summary>
        /// Gets or sets axis start angle. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        [System.ComponentModel.Description("Gets or sets axis start angle. This is a dependency property.")]
        public double AngleOrigin
        {
            get
            {
                return (double)this.GetValue(AngleOriginProperty);
            }
            set
            {
                // Goes through AngleOriginChanged, which also derives the radian origin that
                // drawing, hit testing and dragging use.
                this.SetValue(AngleOriginProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets axis reverse state. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Gets or sets axis reverse state. This is a dependency property.")]
        public bool Reversed
        {
            get
            {
                return (bool)this.GetValue(ReversedProperty);
            }
            set
            {
                this.SetValue(ReversedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets outer margin. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("Gets or sets outer margin. This is a dependency property.")]
        public int MarginOuter
        {
            get
            {
                return (int)this.GetValue(MarginOuterProperty);
            }
            set
            {
                this.SetValue(MarginOuterProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets inner margin. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("Gets or sets inner margin. This is a dependency property.")]
        public int MarginInner
        {
            get
            {
                return (int)this.GetValue(MarginInnerProperty);
            }
            set
            {
                this.SetValue(MarginInnerProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets tick mark location. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(PolarGridTickmarkLocation.Outside)]
        [System.ComponentModel.Description("Gets or sets tick mark location. This is a dependency property.")]
        public PolarGridTickmarkLocation TickMarkLocation
        {
            get
            {
                return (PolarGridTickmarkLocation)this.GetValue(TickMarkLocationProperty);
            }
            set
            {
                this.SetValue(TickMarkLocationProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets displayed angular unit. Default is degrees. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(AngularUnits.Degrees)]
        [System.ComponentModel.Description("Gets or sets displayed angular unit. Default is degrees. This is a dependency property.")]
        public AngularUnits AngularUnitDisplay
        {
            get
            {
                return (AngularUnits)this.GetValue(AngularUnitDisplayProperty);
            }
            set
            {
                this.SetValue(AngularUnitDisplayProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets angular grid options. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets angular grid options. This is a dependency property.")]
        public GridOptionsPolar AngularGrid
        {
            get
            {
                return (GridOptionsPolar)this.GetValue(AngularGridProperty);
            }
            set
            {
                this.SetValue(AngularGridProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets minimum axis amplitude value. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        [System.ComponentModel.Description("Gets or sets minimum axis amplitude value. This is a dependency property.")]
        public double MinAmplitude
        {
            get
            {
                return (double)this.GetValue(MinAmplitudeProperty);
            }
            set
            {
                // Setting goes through CoerceMinAmplitude and then MinAmplitudeChanged, which
                // recomputes the divisions and may raise RangeChanged.
                this.SetValue(MinAmplitudeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets maximum axis amplitude value. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets maximum axis amplitude value. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "10")]
        public double MaxAmplitude
        {
            get
            {
                return (double)this.GetValue(MaxAmplitudeProperty);
            }
            set
            {
                // Setting goes through CoerceMaxAmplitude and then MaxAmplitudeChanged, which
                // recomputes the divisions and may raise RangeChanged.
                this.SetValue(MaxAmplitudeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets anti-aliased draw. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets anti-aliased draw. This is a dependency property.")]
        public bool AntiAliasing
        {
            get
            {
                return (bool)this.GetValue(AntiAliasingProperty);
            }
            set
            {
                this.SetValue(AntiAliasingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets axis visibility. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets axis visibility. This is a dependency property.")]
        public bool Visible
        {
            get
            {
                return (bool)this.GetValue(VisibleProperty);
            }
            set
            {
                this.SetValue(VisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if labels are automatically formatted. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if labels are automatically formatted. This is a dependency property.")]
        public bool AutoFormatLabels
        {
            get
            {
                return (bool)this.GetValue(AutoFormatLabelsProperty);
            }
            set
            {
                this.SetValue(AutoFormatLabelsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets axis title. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets axis title. This is a dependency property.")]
        public PolarAxisTitle Title
        {
            get
            {
                return (PolarAxisTitle)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets axis units. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets axis units. This is a dependency property.")]
        public PolarAxisTitle Units
        {
            get
            {
                return (PolarAxisTitle)this.GetValue(UnitsProperty);
            }
            set
            {
                this.SetValue(UnitsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets axis line color. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        [System.ComponentModel.Description("Gets or sets axis line color. This is a dependency property.")]
        public System.Windows.Media.Color AxisColor
        {
            get
            {
                return (System.Windows.Media.Color)this.GetValue(AxisColorProperty);
            }
            set
            {
                this.SetValue(AxisColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets thickness of the axis line. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(4)]
        [System.ComponentModel.Description("Gets or sets thickness of the axis line. This is a dependency property.")]
        public int AxisThickness
        {
            get
            {
                return (int)this.GetValue(AxisThicknessProperty);
            }
            set
            {
                this.SetValue(AxisThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets tick mark width. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(2)]
        [System.ComponentModel.Description("Gets or sets tick mark width. This is a dependency property.")]
        public int TickMarkWidth
        {
            get
            {
                return (int)this.GetValue(TickMarkWidthProperty);
            }
            set
            {
                this.SetValue(TickMarkWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets gap between labels and ticks. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("Gets or sets gap between labels and ticks. This is a dependency property.")]
        public int LabelTicksGap
        {
            get
            {
                return (int)this.GetValue(LabelTicksGapProperty);
            }
            set
            {
                this.SetValue(LabelTicksGapProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if angular label are visible. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if angular label are visible. This is a dependency property.")]
        public bool AngularLabelsVisible
        {
            get
            {
                return (bool)this.GetValue(AngularLabelsVisibleProperty);
            }
            set
            {
                this.SetValue(AngularLabelsVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets inner circle radius as percentage of full circle. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("Gets or sets inner circle radius as percentage of full circle. This is a dependency property.")]
        public int InnerCircleRadiusPercentage
        {
            get
            {
                return (int)this.GetValue(InnerCircleRadiusPercentageProperty);
            }
            set
            {
                // Coerced into 0..100. With 0 and a non-reversed amplitude axis, the minimum
                // amplitude maps to the draw center.
                this.SetValue(InnerCircleRadiusPercentageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if axis min and max values can be adjusted by mouse. Draws scale nibs in the ends of the axis. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if axis min and max values can be adjusted by mouse. Draws scale nibs in the ends of the axis. This is a dependency property.")]
        public bool MouseScaling
        {
            get
            {
                return (bool)this.GetValue(MouseScalingProperty);
            }
            set
            {
                this.SetValue(MouseScalingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if axis scrolling by mouse is enabled. Drag from axis line. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if axis scrolling by mouse is enabled. Drag from axis line. This is a dependency property.")]
        public bool MouseScrolling
        {
            get
            {
                return (bool)this.GetValue(MouseScrollingProperty);
            }
            set
            {
                this.SetValue(MouseScrollingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if amplitude axis is visible. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if amplitude axis is visible. This is a dependency property.")]
        public bool AmplitudeAxisLineVisible
        {
            get
            {
                return (bool)this.GetValue(AmplitudeAxisLineVisibleProperty);
            }
            set
            {
                this.SetValue(AmplitudeAxisLineVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if amplitude labels are visible. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if amplitude labels are visible. This is a dependency property.")]
        public bool AmplitudeLabelsVisible
        {
            get
            {
                return (bool)this.GetValue(AmplitudeLabelsVisibleProperty);
            }
            set
            {
                this.SetValue(AmplitudeLabelsVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if axis scrolling or scaling with mouse snaps to divisions. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Gets or sets if axis scrolling or scaling with mouse snaps to divisions. This is a dependency property.")]
        public bool MouseDragSnapToDiv
        {
            get
            {
                return (bool)this.GetValue(MouseDragSnapToDivProperty);
            }
            set
            {
                // Turning this on also turns KeepDivCountOnRangeChange off; the two callbacks keep
                // these options from being on together.
                this.SetValue(MouseDragSnapToDivProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets scale nib appearance. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets scale nib appearance. This is a dependency property.")]
        public AxisDragNib ScaleNibs
        {
            get
            {
                return (AxisDragNib)this.GetValue(ScaleNibsProperty);
            }
            set
            {
                this.SetValue(ScaleNibsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets major division ticks style. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets major division ticks style. This is a dependency property.")]
        public AxisTickStyle MajorDivTickStyle
        {
            get
            {
                return (AxisTickStyle)this.GetValue(MajorDivTickStyleProperty);
            }
            set
            {
                this.SetValue(MajorDivTickStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets minor division ticks style. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets minor division ticks style. This is a dependency property.")]
        public AxisTickStyle MinorDivTickStyle
        {
            get
            {
                return (AxisTickStyle)this.GetValue(MinorDivTickStyleProperty);
            }
            set
            {
                this.SetValue(MinorDivTickStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets major tick interval (units / div). This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(double), "1")]
        [System.ComponentModel.Description("Gets or sets major tick interval (units / div). This is a dependency property.")]
        public double MajorDiv
        {
            get
            {
                return (double)this.GetValue(MajorDivProperty);
            }
            set
            {
                // Through MajorDivChanged, a new magnitude rescales the whole amplitude range when
                // KeepDivCountOnRangeChange is true and otherwise recomputes MajorDivCount.
                this.SetValue(MajorDivProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets major division count. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("Gets or sets major division count. This is a dependency property.")]
        public int MajorDivCount
        {
            get
            {
                return (int)this.GetValue(MajorDivCountProperty);
            }
            set
            {
                // A count below 1 is refused by IsPositiveInteger; an accepted count recomputes
                // MajorDiv from the current range.
                this.SetValue(MajorDivCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets minor division count. The count of divisions inside a major division. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("Gets or sets minor division count. The count of divisions inside a major division. This is a dependency property.")]
        public int MinorDivCount
        {
            get
            {
                return (int)this.GetValue(MinorDivCountProperty);
            }
            set
            {
                this.SetValue(MinorDivCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if division count prefer magnitude. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if division count prefer magnitude. This is a dependency property.")]
        public bool KeepDivCountOnRangeChange
        {
            get
            {
                return (bool)this.GetValue(KeepDivCountOnRangeChangeProperty);
            }
            set
            {
                // Turning this on also turns MouseDragSnapToDiv off; turning it off leaves
                // snapping as it is.
                this.SetValue(KeepDivCountOnRangeChangeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets angular axis circle visibility. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets angular axis circle visibility. This is a dependency property.")]
        public bool AngularAxisCircleVisible
        {
            get
            {
                return (bool)this.GetValue(AngularAxisCircleVisibleProperty);
            }
            set
            {
                this.SetValue(AngularAxisCircleVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets grid at major divisions. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid at major divisions. This is a dependency property.")]
        public GridOptionsPolar MajorGrid
        {
            get
            {
                return (GridOptionsPolar)this.GetValue(MajorGridProperty);
            }
            set
            {
                this.SetValue(MajorGridProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets grid at minor divisions. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid at minor divisions. This is a dependency property.")]
        public GridOptionsPolar MinorGrid
        {
            get
            {
                return (GridOptionsPolar)this.GetValue(MinorGridProperty);
            }
            set
            {
                this.SetValue(MinorGridProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets labels font. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets labels font. This is a dependency property.")]
        public WpfFont LabelsFont
        {
            get
            {
                return (WpfFont)this.GetValue(LabelsFontProperty);
            }
            set
            {
                // When a different font is set, LabelsFontChanged disposes the previous one, so
                // the replaced font object should not be used afterwards.
                this.SetValue(LabelsFontProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets labels color. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "White")]
        [System.ComponentModel.Description("Gets or sets labels color. This is a dependency property.")]
        public System.Windows.Media.Color LabelsColor
        {
            get
            {
                return (System.Windows.Media.Color)this.GetValue(LabelsColorProperty);
            }
            set
            {
                this.SetValue(LabelsColorProperty, value);
            }
        }

        #endregion

        #region Dependency property callbacks

        internal static void AngleOriginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double newValue = (double)e.NewValue;
            // Like the other callbacks, this returns early when the field already holds the new
            // value. Code that writes a field before it calls SetCurrentValue relies on this to
            // avoid a second round of updates.
            if (axis.m_dAngleOriginUI == newValue)
            {
                return;
            }
            axis.m_dAngleOriginUI = newValue;
            // The % 360 keeps the degree value strictly between -360 and 360 and keeps its sign
            // before conversion, so 450 becomes 90 and then π/2 radians, and -450 becomes -90 and
            // then -π/2.
            axis.m_dAngleOrigin_rads = MathRoutines.DegreesAsRadians(newValue % 360.0);
            if (axis.m_dAngleOrigin_rads < -Math.PI * 2.0)
            {
                axis.m_dAngleOrigin_rads += Math.PI * 2.0;
            }
            else if (Math.PI * 2.0 < axis.m_dAngleOrigin_rads)
            {
                axis.m_dAngleOrigin_rads -= Math.PI * 2.0;
            }
            // Most callbacks that affect layout pass 1024 to RaisePropertyChanged; a few, such as
            // AntiAliasingChanged, the mouse options and the grids, pass 0.
            axis.RaisePropertyChanged(1024u);
        }

        internal static void ReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bReversed == newValue)
            {
                return;
            }
            axis.m_bReversed = newValue;
            // m_bReversed flips the direction of the angle in m_ValueToCoord, CoordToValue and the
            // angular drag in MouseMove.
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MarginOuterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iMarginOuter == newValue)
            {
                return;
            }
            axis.m_iMarginOuter = newValue;
            // GetTitleOffset subtracts twice this outer margin from the title margin.
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MarginInnerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iMarginInner == newValue)
            {
                return;
            }
            axis.m_iMarginInner = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void TickMarkLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            PolarGridTickmarkLocation newValue = (PolarGridTickmarkLocation)e.NewValue;
            if (axis.m_tickMarkLocation == newValue)
            {
                return;
            }
            axis.m_tickMarkLocation = newValue;
            // GetTitleOffset uses m_tickMarkLocation to decide whether to reserve room for tick
            // marks and label text.
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AngularUnitDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            AngularUnits newValue = (AngularUnits)e.NewValue;
            if (axis.m_angularUnitDisplay == newValue)
            {
                return;
            }
            // The units title text follows the display unit. For Degrees it is set to the same
            // string constructApply_Units uses as its initial text, and a value other than the
            // three listed leaves the text unchanged. m_units is written without a null check, so
            // Construct must have run first.
            axis.m_angularUnitDisplay = newValue;
            if (axis.m_angularUnitDisplay == AngularUnits.Degrees)
            {
                axis.m_units.SetValue(Titles.TitleBase.TextProperty, global::A.DK.B(17752));
            }
            else if (axis.m_angularUnitDisplay == AngularUnits.Gradians)
            {
                axis.m_units.SetValue(Titles.TitleBase.TextProperty, global::A.DK.B(17767));
            }
            else if (axis.m_angularUnitDisplay == AngularUnits.Radians)
            {
                axis.m_units.SetValue(Titles.TitleBase.TextProperty, global::A.DK.B(17784));
            }
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AngularGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            GridOptionsPolar newValue = (GridOptionsPolar)e.NewValue;
            if (axis.m_gridOptionsAngular == newValue)
            {
                return;
            }
            // constructApply_GridOptionsAngular takes ownership of a non-null grid or drops the
            // angular vertex pool for null. Of the grid callbacks, only this one also sets
            // m_bRecalculateGeometry directly.
            axis.constructApply_GridOptionsAngular(newValue);
            axis.m_bRecalculateGeometry = true;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MinAmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double newValue = (double)e.NewValue;
            if (axis.m_dMinAmplitude == newValue)
            {
                return;
            }
            // The new minimum is stored before UpdateDivisionsOnRangeChange so the division math
            // sees the new range. The SetCurrentValue calls made there write their fields first,
            // so MajorDivChanged and MajorDivCountChanged return at their guards and do not
            // rescale the range a second time.
            axis.m_dMinAmplitude = newValue;
            axis.UpdateDivisionsOnRangeChange();
            bool cancelRendering = false;
            // A RangeChanged handler can set cancelRendering; when it does, bit 32768 is added to
            // the flags passed to RaisePropertyChanged. While SetRange has
            // m_bRangeChangedFireEvent off, FireRangeChanged raises nothing here.
            axis.FireRangeChanged(ref cancelRendering);
            uint flags = 1024u;
            if (cancelRendering)
            {
                flags |= 32768u;
            }
            axis.RaisePropertyChanged(flags);
        }

        internal static void MaxAmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double newValue = (double)e.NewValue;
            if (axis.m_dMaxAmplitude == newValue)
            {
                return;
            }
            // Mirrors MinAmplitudeChanged for the upper bound, with the same order of storing,
            // division update and event.
            axis.m_dMaxAmplitude = newValue;
            axis.UpdateDivisionsOnRangeChange();
            bool cancelRendering = false;
            axis.FireRangeChanged(ref cancelRendering);
            uint flags = 1024u;
            if (cancelRendering)
            {
                flags |= 32768u;
            }
            axis.RaisePropertyChanged(flags);
        }

        /// <summary>
        /// Updates either the division magnitude or the division count after the amplitude range has changed.
        /// </summary>
        private void UpdateDivisionsOnRangeChange()
        {
            // With m_bKeepDivCount the count stays fixed and the magnitude follows the range: a
            // range of 0..10 with 5 divisions gives a magnitude of 2. The field is set before
            // SetCurrentValue so MajorDivChanged returns at its guard.
            if (m_bKeepDivCount)
            {
                m_dMajorDivMagnitude = (m_dMaxAmplitude - m_dMinAmplitude) / m_iMajorDivCount;
                this.SetCurrentValue(MajorDivProperty, m_dMajorDivMagnitude);
            }
            else
            {
                // Otherwise the magnitude stays fixed and the count is the truncated quotient: a
                // range of 0..7.5 with magnitude 1 gives 7 divisions. A range smaller than one
                // magnitude gives 0, which the next check raises to 1.
                m_iMajorDivCount = (int)((m_dMaxAmplitude - m_dMinAmplitude) / m_dMajorDivMagnitude);
                if (m_iMajorDivCount < 1)
                {
                    m_iMajorDivCount = 1;
                }
                this.SetCurrentValue(MajorDivCountProperty, m_iMajorDivCount);
            }
        }

        internal static void AntiAliasingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAntialiasing == newValue)
            {
                return;
            }
            axis.m_bAntialiasing = newValue;
            axis.RaisePropertyChanged(0u);
        }

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bVisible == newValue)
            {
                return;
            }
            axis.m_bVisible = newValue;
            // While m_bVisible is false, MouseMove returns false at once, so a hidden axis does
            // not react to the mouse.
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AutoFormatLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAutoFormatLabels == newValue)
            {
                return;
            }
            axis.m_bAutoFormatLabels = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            PolarAxisTitle newValue = (PolarAxisTitle)e.NewValue;
            if (axis.m_title == newValue)
            {
                return;
            }
            // constructApply_Title makes this axis the owner of a non-null title; a null title is
            // stored as given and no default is rebuilt.
            axis.constructApply_Title(newValue);
            axis.RaisePropertyChanged(1024u);
        }

        internal static void UnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            PolarAxisTitle newValue = (PolarAxisTitle)e.NewValue;
            if (axis.m_units == newValue)
            {
                return;
            }
            // AngularUnitDisplayChanged later writes its unit text into whichever title object
            // this stores.
            axis.constructApply_Units(newValue);
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AxisColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            // The WPF color is converted to a System.Drawing.Color, the form the field keeps,
            // before the comparison.
            System.Drawing.Color newValue = ((System.Windows.Media.Color)e.NewValue).ToColorForWinforms();
            if (axis.m_axisColor == newValue)
            {
                return;
            }
            axis.m_axisColor = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AxisThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iAxisThickness == newValue)
            {
                return;
            }
            // m_iAxisThickness, already coerced to at least 1, also enters the margin arithmetic
            // in GetTitleOffset.
            axis.m_iAxisThickness = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void TickMarkWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iTickMarkWidth == newValue)
            {
                return;
            }
            axis.m_iTickMarkWidth = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void LabelTicksGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iLabelTickGap == newValue)
            {
                return;
            }
            axis.m_iLabelTickGap = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AngularLabelsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAngularLabelsVisible == newValue)
            {
                return;
            }
            axis.m_bAngularLabelsVisible = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void InnerCircleRadiusPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_innerCircleRadiusPercentage == newValue)
            {
                return;
            }
            // m_ValueToCoord and CoordToValue use this percentage as the part of the radius left
            // empty in the middle.
            axis.m_innerCircleRadiusPercentage = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MouseScalingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAllowMouseScaling == newValue)
            {
                return;
            }
            // MouseMove checks m_bAllowMouseScaling both when it finds a nib under the pointer and
            // again when it applies the drag.
            axis.m_bAllowMouseScaling = newValue;
            axis.RaisePropertyChanged(0u);
        }

        internal static void MouseScrollingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAllowMouseScrolling == newValue)
            {
                return;
            }
            // Only the amplitude line drag depends on this flag; dragging the angular circle to
            // move the origin has no such check.
            axis.m_bAllowMouseScrolling = newValue;
            axis.RaisePropertyChanged(0u);
        }

        internal static void AmplitudeAxisLineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAmplitudeAxisLineVisible == newValue)
            {
                return;
            }
            // MouseMove checks this flag before it tests the amplitude line under the pointer, so
            // a hidden line cannot be hovered or dragged.
            axis.m_bAmplitudeAxisLineVisible = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void AmplitudeLabelsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAmplitudeLabelsVisible == newValue)
            {
                return;
            }
            axis.m_bAmplitudeLabelsVisible = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MouseDragSnapToDivChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bMouseDragSnapToDiv == newValue)
            {
                return;
            }
            axis.m_bMouseDragSnapToDiv = newValue;
            if (axis.m_bMouseDragSnapToDiv)
            {
                // Snapping requires a fixed division magnitude.
                axis.m_bKeepDivCount = false;
                // Snapping rounds drag deltas to m_dMajorDivMagnitude, so keep-count is switched
                // off as well. The field is written first, so KeepDivCountOnRangeChangeChanged
                // returns at its guard; turning snapping off leaves keep-count alone.
                axis.SetCurrentValue(KeepDivCountOnRangeChangeProperty, false);
            }
            axis.RaisePropertyChanged(0u);
        }

        internal static void ScaleNibsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            AxisDragNib newValue = (AxisDragNib)e.NewValue;
            if (axis.m_scaleNib == newValue)
            {
                return;
            }
            // A null value makes constructApply_ScaleNibs build and push a new default nib, and
            // the nested ScaleNibsChanged call returns at its guard. m_scaleNib is therefore not
            // left null, which SetSubNodeOwners and the drag code rely on when they use it without
            // a check.
            axis.constructApply_ScaleNibs(newValue);
            axis.RaisePropertyChanged(0u);
        }

        internal static void MajorDivTickStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            AxisTickStyle newValue = (AxisTickStyle)e.NewValue;
            if (axis.m_majorTickStyle == newValue)
            {
                return;
            }
            // A null major tick style drops the major tick vertex pool, and GetTitleOffset then
            // reserves only the text height.
            axis.constructApply_MajorDivTickStyle(newValue);
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MinorDivTickStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            AxisTickStyle newValue = (AxisTickStyle)e.NewValue;
            if (axis.m_minorTickStyle == newValue)
            {
                return;
            }
            // A null minor tick style drops the minor tick vertex pool.
            axis.constructApply_MinorDivTickStyle(newValue);
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MajorDivChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double newValue = (double)e.NewValue;
            if (axis.m_dMajorDivMagnitude == newValue)
            {
                return;
            }
            // The old magnitude is kept because the keep-count branch scales the range by the
            // ratio new / old; CoerceMajorDiv keeps the magnitude above 0.
            double oldMagnitude = axis.m_dMajorDivMagnitude;
            axis.m_dMajorDivMagnitude = newValue;
            if (axis.m_bKeepDivCount)
            {
                // Scale the range so that the division count stays the same.
                axis.m_dMaxAmplitude = axis.m_dMajorDivMagnitude / oldMagnitude * axis.m_dMaxAmplitude;
                // Both bounds are scaled about zero, not about the minimum: a magnitude going from
                // 2 to 4 turns 0..10 into 0..20 and -5..5 into -10..10.
                axis.m_dMinAmplitude = axis.m_dMajorDivMagnitude / oldMagnitude * axis.m_dMinAmplitude;
                // The fields are written before SetCurrentValue, so unless coercion changes a
                // value, MaxAmplitudeChanged and MinAmplitudeChanged return at their guards; this
                // path brings neither a division update nor a RangeChanged event.
                axis.SetCurrentValue(MaxAmplitudeProperty, axis.m_dMaxAmplitude);
                axis.SetCurrentValue(MinAmplitudeProperty, axis.m_dMinAmplitude);
            }
            else
            {
                // Without keep-count the range stays and the count is recomputed by truncation: a
                // range of 0..10 with magnitude 3 gives 3 divisions.
                axis.m_iMajorDivCount = (int)((axis.m_dMaxAmplitude - axis.m_dMinAmplitude) / axis.m_dMajorDivMagnitude);
                if (axis.m_iMajorDivCount < 1)
                {
                    axis.m_iMajorDivCount = 1;
                }
                // m_iMajorDivCount is written first, so MajorDivCountChanged returns at its guard
                // and does not recompute the magnitude from the truncated count.
                axis.SetCurrentValue(MajorDivCountProperty, axis.m_iMajorDivCount);
            }
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MajorDivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iMajorDivCount == newValue)
            {
                return;
            }
            axis.m_iMajorDivCount = newValue;
            // Validation keeps counts positive, so the magnitude becomes range / count: a range of
            // 0..10 with 4 divisions gives 2.5. MajorDivChanged then finds an equal field and
            // returns, so the range is not rescaled; RaisePropertyChanged is called only on this
            // branch.
            if (axis.m_iMajorDivCount > 0)
            {
                axis.m_dMajorDivMagnitude = (axis.m_dMaxAmplitude - axis.m_dMinAmplitude) / axis.m_iMajorDivCount;
                axis.SetCurrentValue(MajorDivProperty, axis.m_dMajorDivMagnitude);
                axis.RaisePropertyChanged(1024u);
            }
        }

        internal static void MinorDivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            int newValue = (int)e.NewValue;
            if (axis.m_iMinorDivCount == newValue)
            {
                return;
            }
            axis.m_iMinorDivCount = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void KeepDivCountOnRangeChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bKeepDivCount == newValue)
            {
                return;
            }
            axis.m_bKeepDivCount = newValue;
            // Keep-count and snapping are kept from being on together: turning this on clears
            // MouseDragSnapToDiv, writing the field first so that callback returns at its guard.
            if (axis.m_bKeepDivCount)
            {
                axis.m_bMouseDragSnapToDiv = false;
                axis.SetCurrentValue(MouseDragSnapToDivProperty, false);
            }
            axis.RaisePropertyChanged(0u);
        }

        internal static void AngularAxisCircleVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            bool newValue = (bool)e.NewValue;
            if (axis.m_bAngularAxisCircleVisible == newValue)
            {
                return;
            }
            axis.m_bAngularAxisCircleVisible = newValue;
            axis.RaisePropertyChanged(1024u);
        }

        internal static void MajorGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            GridOptionsPolar newValue = (GridOptionsPolar)e.NewValue;
            if (axis.m_majorGrid == newValue)
            {
                return;
            }
            // The grid callbacks pass 0 to RaisePropertyChanged, and for null they drop the grid's
            // vertex pools in constructApply_MajorGrid and constructApply_MinorGrid.
            axis.constructApply_MajorGrid(newValue);
            axis.RaisePropertyChanged(0u);
        }

        internal static void MinorGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            GridOptionsPolar newValue = (GridOptionsPolar)e.NewValue;
            if (axis.m_minorGrid == newValue)
            {
                return;
            }
            axis.constructApply_MinorGrid(newValue);
            axis.RaisePropertyChanged(0u);
        }

        internal static void LabelsFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            WpfFont newValue = (WpfFont)e.NewValue;
            // The early return needs a non-null value, so assigning null always runs the rest: the
            // current font, if any, is disposed and the field becomes null. A different non-null
            // font also disposes the previous one before it is replaced.
            if (axis.m_labelsFont == newValue && newValue != null)
            {
                return;
            }
            if (axis.m_labelsFont != null)
            {
                axis.m_labelsFont.Dispose();
            }
            axis.m_labelsFont = newValue;
            // The label height is refreshed only when a view with m_rd and a font are present.
            // Otherwise m_nLabelsFontHeight keeps its previous value, which starts at 10;
            // CalcLabelsInfo repeats the same measurement later.
            if (axis.View != null && axis.View.m_rd != null && axis.m_labelsFont != null)
            {
                // Get font height.
                if (axis.m_labelsFont.m_fontWinforms == null)
                {
                    // The WinForms form of the font is created on demand before it is used for
                    // measuring.
                    axis.m_labelsFont.UpdateFontWinforms();
                }
                axis.m_nLabelsFontHeight = axis.View.TV(global::A.DK.B(1628), axis.m_labelsFont.m_fontWinforms).Height;
            }
            // Raises with bit 2, the same bit ChildPropertyChanged adds when a tick style reports
            // a change.
            axis.RaisePropertyChanged(2u);
        }

        internal static void LabelsColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            // Only the field changes; the color is compared and stored as a System.Drawing.Color,
            // and RaisePropertyChanged gets 0.
            System.Drawing.Color newValue = ((System.Windows.Media.Color)e.NewValue).ToColorForWinforms();
            if (axis.m_labelsFontColor == newValue)
            {
                return;
            }
            axis.m_labelsFontColor = newValue;
            axis.RaisePropertyChanged(0u);
        }

        /// <summary>
        /// Serves as the ValidateValueCallback of both division counts. A boxed non-int also fails;
        /// for example 3 passes, while 0 and -2 fail.
        /// </summary>
        private static bool IsPositiveInteger(object value)
        {
            if (value is int)
            {
                int count = (int)value;
                return 0 < count;
            }
            return false;
        }

        internal static object CoerceMinAmplitude(DependencyObject d, object value)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double minimum = (double)value;
            // Keeps the minimum at least cdMinRange below the current maximum field: with a
            // maximum of 0, a requested minimum of 5 becomes -1e-300.
            if (axis.m_dMaxAmplitude - cdMinRange < minimum)
            {
                minimum = axis.m_dMaxAmplitude - cdMinRange;
            }
            return minimum;
        }

        internal static object CoerceMaxAmplitude(DependencyObject d, object value)
        {
            AxisPolarBase axis = (AxisPolarBase)d;
            double maximum = (double)value;
            // Keeps the maximum at least cdMinRange above the current minimum field: with a
            // minimum of 0, a requested maximum of -5 becomes 1e-300.
            if (maximum < axis.m_dMinAmplitude + cdMinRange)
            {
                maximum = axis.m_dMinAmplitude + cdMinRange;
            }
            return maximum;
        }

        internal static object CoerceAxisThickness(DependencyObject d, object value)
        {
            int thickness = (int)value;
            // A thickness of 0 or less becomes 1.
            if (thickness < 1)
            {
                thickness = 1;
            }
            return thickness;
        }

        internal static object CoerceTickMarkWidth(DependencyObject d, object value)
        {
            int width = (int)value;
            // A tick mark width of 0 or less becomes 1.
            if (width < 1)
            {
                width = 1;
            }
            return width;
        }

        internal static object CoerceLabelTicksGap(DependencyObject d, object value)
        {
            int gap = (int)value;
            // Negative gaps become 0; a gap of 0 is allowed.
            if (gap < 0)
            {
                gap = 0;
            }
            return gap;
        }

        internal static object CoerceInnerCircleRadiusPercentage(DependencyObject d, object value)
        {
            int percentage = (int)value;
            // Clamped to 0..100, so -10 becomes 0 and 150 becomes 100.
            if (percentage < 0)
            {
                percentage = 0;
            }
            else if (100 < percentage)
            {
                percentage = 100;
            }
            return percentage;
        }

        internal static object CoerceMajorDiv(DependencyObject d, object value)
        {
            double magnitude = (double)value;
            // A magnitude of zero or less becomes 0.0001, which keeps the divisors in
            // MajorDivChanged and UpdateDivisionsOnRangeChange above zero.
            if (magnitude <= 0.0)
            {
                magnitude = 0.0001;
            }
            return magnitude;
        }

        internal static object CoerceMajorDivCount(DependencyObject d, object value)
        {
            int count = (int)value;
            // Counts below 1 become 1.
            if (count < 1)
            {
                return 1;
            }
            return count;
        }

        internal static object CoerceMinorDivCount(DependencyObject d, object value)
        {
            int count = (int)value;
            // Counts below 1 become 1.
            if (count < 1)
            {
                return 1;
            }
            return count;
        }

        #endregion

        #region Freezable methods

        /// <summary>
        /// Creates a new instance of the System.Windows.Freezable class. 
        /// </summary>
        /// <returns>When implemented in a derived class, returns a new instance of the System.Windows.Freezable derived class.</returns>
        /// <remarks>
        /// This method is meant to support the API and is not intended to be called from your code. This method also does not copy the current object’s data, only the current object’s default values.
        /// </remarks>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning creates the new instance through the parameterless constructor,
            // which does not run Construct.
            return new AxisPolarBase();
        }

        #endregion

        #region Events

        /// <summary>
        /// Event to format angle as a custom string.
        /// </summary>
        [System.ComponentModel.Description("Event to format angle as a custom string.")]
        public event SupplyCustomAngleStringHandler SupplyCustomAngleString;

        /// <summary>
        /// Angle event arguments class.
        /// </summary>
        [System.ComponentModel.Description("Angle event arguments class.")]
        public class AxisAngleEventArguments : System.EventArgs
        {
            #region Private fields

            private double m_dAngle;
            private AxisPolarBase m_axis;
            /// <summary>
            /// AngleAsString starts from the string given by global::A.DK.B(13082); a
            /// SupplyCustomAngleString handler replaces it through the setter.
            /// </summary>
            private string m_strAsString = global::A.DK.B(13082);

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            public AxisAngleEventArguments(double angle, AxisPolarBase axis)
            {
                m_dAngle = angle;
                m_axis = axis;
            }

            #endregion

            #region Public properties

            /// <summary>
            /// Angle.
            /// </summary>
            [System.ComponentModel.Description("Angle.")]
            public double Angle
            {
                get
                {
                    return m_dAngle;
                }
            }

            /// <summary>
            /// Angle as string.
            /// </summary>
            [System.ComponentModel.Description("Angle as string.")]
            public string AngleAsString
            {
                get
                {
                    return m_strAsString;
                }
                set
                {
                    // Handlers write their formatted text here on the same arguments object they
                    // were given.
                    m_strAsString = value;
                }
            }

            #endregion
        }

        /// <summary>
        /// Event to format amplitude as a custom string.
        /// </summary>
        [System.ComponentModel.Description("Event to format amplitude as a custom string.")]
        public event SupplyCustomAmplitudeStringHandler SupplyCustomAmplitudeString;

        /// <summary>
        /// Axis value event arguments class.
        /// </summary>
        [System.ComponentModel.Description("Axis value event arguments class.")]
        public class AxisAmplitudeEventArguments : System.EventArgs
        {
            #region Private fields

            private double m_dValue;
            private AxisPolarBase m_axis;
            /// <summary>
            /// ValueAsString starts from the same string as AngleAsString; a
            /// SupplyCustomAmplitudeString handler replaces it through the setter.
            /// </summary>
            private string m_strAsString = global::A.DK.B(13082);

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            public AxisAmplitudeEventArguments(double value, AxisPolarBase axis)
            {
                m_dValue = value;
                m_axis = axis;
            }

            #endregion

            #region Public properties

            /// <summary>
            /// Value.
            /// </summary>
            [System.ComponentModel.Description("Value.")]
            public double Value
            {
                get
                {
                    return m_dValue;
                }
            }

            /// <summary>
            /// Value as string.
            /// </summary>
            [System.ComponentModel.Description("Value as string.")]
            public string ValueAsString
            {
                get
                {
                    return m_strAsString;
                }
                set
                {
                    m_strAsString = value;
                }
            }

            #endregion
        }

        /// <summary>
        /// Range has changed.
        /// </summary>
        [System.ComponentModel.Description("Range has changed.")]
        [field: NonSerialized]
        public event RangeChangedHandler RangeChanged;
        /// <summary>
        /// Delegate for event RangeChanged.
        /// </summary>
        [System.ComponentModel.Description("Delegate for event RangeChanged.")]
        public delegate void RangeChangedHandler(double newMin, double newMax, AxisPolarBase axis, ref bool cancelRendering);

        /// <summary>
        /// Delegate to format angle as a custom string.
        /// </summary>
        [System.ComponentModel.Description("Delegate to format angle as a custom string.")]
        public delegate void SupplyCustomAngleStringHandler(object sender, AxisAngleEventArguments args);

        /// <summary>
        /// Delegate to format amplitude as a custom string.
        /// </summary>
        [System.ComponentModel.Description("Delegate to format amplitude as a custom string.")]
        public delegate void SupplyCustomAmplitudeStringHandler(object sender, AxisAmplitudeEventArguments args);
        #endregion

        #region Private fields
        private const string PolarAxisTag = "paTu";

        // Amplitude axis min and max are never set to closer than this.
        protected const double cdMinRange = 1e-300;

        // The dragged part and the part under the mouse are the round axis' TH and m_mouseOverState.
        internal DragTarget m_mouseState
        {
            // m_mouseState is another name for TH, so reading or writing it reads or changes TH
            // directly.
            get { return TH; }
            set { TH = value; }
        }
        /// <summary>
        /// Holds the hover state from the previous move; MouseMove compares it with the new state
        /// to decide whether a redraw is needed.
        /// </summary>
        [NonSerialized]
        internal MouseOverTarget m_mouseOverState_prev = MouseOverTarget.None;
        /// <summary>
        /// The vertex caches are not serialized. InvalidateTransientPropertyCaches sets them to
        /// null, and so does setting the related grid or tick style to null.
        /// </summary>
        [NonSerialized]
        internal List<VertexPool> m_vertexPoolMinorGrid;
        [NonSerialized]
        internal List<VertexPool> m_vertexPoolMajorGrid;
        [NonSerialized]
        internal VertexPool m_vertexPoolAngularGrid;
        [NonSerialized]
        internal VertexPool m_vertexPoolMinorTicks;
        [NonSerialized]
        internal VertexPool m_vertexPoolMajorTicks;
        [NonSerialized]
        internal VertexPool m_vertexPoolAxisLine;
        [NonSerialized]
        internal VertexPool m_vertexPoolScaleNib;
        [NonSerialized]
        internal VertexPool m_vertexPoolScaleNibOutline;
        [NonSerialized]
        internal double m_dDrawDiameterInner = 0;
        [NonSerialized]
        internal List<LabelItem> m_angularLabels;

        // Amplitude range at the start of a mouse drag.
        [NonSerialized]
        private double m_dMinAmplitude_MouseDrag = 0;
        /// <summary>
        /// Together with the minimum above, this is captured once in the Selecting state, so each
        /// drag step is offset from the range at the start and steps do not accumulate.
        /// </summary>
        [NonSerialized]
        private double m_dMaxAmplitude_MouseDrag = 0;

        /// <summary>
        /// MouseOverScaleNib rotates by the negative of this angle so it can test the nib as an
        /// axis-aligned box.
        /// </summary>
        internal double m_dAngleScaleNib = 0;           // Angle of the axis nib on the axis line. [rads]
        /// <summary>
        /// m_dAngleOriginUI is serialized; the non-serialized radian value below is rebuilt from it
        /// in OnDeserialized.
        /// </summary>
        internal double m_dAngleOriginUI = 0;           // Angle origin as entered. [deg]
        [NonSerialized]
        internal double m_dAngleOrigin_rads = 0;        // Angle origin for drawing circle calculations. [rads]

        //! Specifies the tick mark drawing location.
        internal PolarGridTickmarkLocation m_tickMarkLocation = PolarGridTickmarkLocation.Outside;

        //! Defines the angular unit used in display (degrees, radians or gradians).
        internal AngularUnits m_angularUnitDisplay = AngularUnits.Degrees;

        //! Defines how angular grid lines are drawn.
        internal GridOptionsPolar m_gridOptionsAngular;

        //! Ampiltude axis minimum magnitude.
        internal double m_dMinAmplitude = 0;

        //! Title of the axis.
        internal PolarAxisTitle m_title;

        //! Units of the axis.
        internal PolarAxisTitle m_units;

        //! Radius percent for inner circle.
        internal int m_innerCircleRadiusPercentage = 0;

        //! Defines if mouse scrolling snaps to divisions.
        internal bool m_bMouseDragSnapToDiv = false;

        //! Dimensions of the nibs used to adjust scale on the ends of the axis.
        internal AxisDragNib m_scaleNib;

        //! Defines major divisions tick style.
        internal AxisTickStyle m_majorTickStyle;

        //! Defines minor divisions tick style.
        internal AxisTickStyle m_minorTickStyle;

        //! Specifies major grid options for drawing.
        internal GridOptionsPolar m_majorGrid;

        //! Specifies minor grid options for drawing.
        internal GridOptionsPolar m_minorGrid;

        /// <summary>
        /// MouseOverAmplitudeAxisLine rotates by -m_dAngleAxisDraw so it can test the pointer
        /// against the unrotated line rectangle.
        /// </summary>
        internal double m_dAngleAxisDraw = 0;           // Ending angle of the axis line. [rads]
        /// <summary>
        /// Distance in pixels from the draw center to the point where the drag started; it is 0
        /// when the press is exactly on the center.
        /// </summary>
        private double m_dOrigVectorLen = 0;
        /// <summary>
        /// MouseOverAngularAxisCircle treats distances between these two radii, edges included, as
        /// a hit on the angular circle.
        /// </summary>
        internal int m_iDrawRadiusInnerDragArea;
        internal int m_iDrawRadiusOuterDragArea;
        /// <summary>
        /// Pointer direction at drag start from Atan2, in -π..π, measured with y pointing up.
        /// </summary>
        private double m_dDragStartAngle = 0;
        /// <summary>
        /// Angle origin in radians at drag start; a circle drag adds the turned angle to this
        /// value, not to the live origin.
        /// </summary>
        private double m_dOrigAngleAtDragStart = 0;

        /// <summary>
        /// Set by the internal ViewPolar constructor and not serialized.
        /// </summary>
        [NonSerialized]
        internal bool m_bDesignTime;

        // Labels font.
        internal WpfFont m_labelsFont;

        // Labels font height.
        [NonSerialized]
        internal int m_nLabelsFontHeight = 10;

        [NonSerialized]
        internal System.Drawing.Rectangle m_rectTitleArea = new System.Drawing.Rectangle();
        [NonSerialized]
        internal System.Drawing.Rectangle m_rectUnitsArea = new System.Drawing.Rectangle();

        // Update cached "on display" strings, values and sizes.
        [NonSerialized]
        internal bool m_bIsTick = true;
        /// <summary>
        /// ChildPropertyChanged, InvalidateTransientPropertyCaches and OnDeserialized set both
        /// flags; AngularGridChanged sets only m_bRecalculateGeometry.
        /// </summary>
        [NonSerialized]
        internal bool m_bRecalculateGeometry = true;
        [NonSerialized]
        internal List<LabelItem> m_amplitudeLabels = new List<LabelItem>();

        //! Margin from outer 'origin'.
        internal int m_iMarginOuter = 5;

        //! Margin from inner 'origin'.
        internal int m_iMarginInner = 5;

        /// <summary>
        /// Upper amplitude bound, paired with m_dMinAmplitude; when set through the properties, the
        /// coercion callbacks keep the two at least cdMinRange apart.
        /// </summary>
        internal double m_dMaxAmplitude = 10;
        internal bool m_bAntialiasing = true;
        internal bool m_bAutoFormatLabels = true;
        /// <summary>
        /// The drawing colors here are System.Drawing colors; the WPF properties convert with
        /// ToColorForWinforms on change and with ToColorForWPF in Construct.
        /// </summary>
        internal System.Drawing.Color m_axisColor = System.Drawing.Color.Black;
        internal int m_iAxisThickness = 4;
        internal int m_iTickMarkWidth = 2;
        internal int m_iLabelTickGap = 5;
        internal bool m_bAngularLabelsVisible = true;
        internal bool m_bAllowMouseScaling = true;
        internal bool m_bAllowMouseScrolling = true;
        internal bool m_bAmplitudeAxisLineVisible = true;
        internal bool m_bAmplitudeLabelsVisible = true;

        //! Defines major tick interval in axis units.
        internal double m_dMajorDivMagnitude = 1;

        //! Defines the count of major divisions of the axis.
        internal int m_iMajorDivCount = 5;

        //! Defines the count of minor divisions inside a major division.
        internal int m_iMinorDivCount = 5;

        //! Defines if the division count is kept the same while the range changes.
        internal bool m_bKeepDivCount = true;

        // Labels color.
        internal System.Drawing.Color m_labelsFontColor = DefaultColors.AxisLabels;

        /// <summary>
        /// SetRange clears this while it updates both bounds, so FireRangeChanged stays silent
        /// until SetRange makes the one final call itself.
        /// </summary>
        [NonSerialized]
        internal bool m_bRangeChangedFireEvent = true;

        /// <summary>
        /// Axis line and scale nib rectangles in pixels. The hit tests treat each Location as the
        /// center of its box, and m_rectAxisLine.Width also converts drag pixels into amplitude
        /// units.
        /// </summary>
        internal System.Drawing.RectangleF m_rectAxisLine = new System.Drawing.RectangleF();
        internal System.Drawing.RectangleF m_rectScaleNibMin = new System.Drawing.RectangleF();
        internal System.Drawing.RectangleF m_rectScaleNibMax = new System.Drawing.RectangleF();

        /// <summary>
        /// SetProperCursor picks from these cursors for nib, axis line and circle drags.
        /// </summary>
        protected Cursor m_cursorNibScaleDrag = MouseCursors.SizeWE;
        protected Cursor m_cursorAxisDrag = MouseCursors.NoMoveHoriz;
        protected Cursor m_cursorCircDrag = System.Windows.Input.Cursors.SizeAll;

        // Measured rectange for text.
        [System.ComponentModel.Description("Measured rectange for text.")]
        protected System.Drawing.RectangleF m_rectTextMeasured = new System.Drawing.RectangleF();

        #endregion // Private fields

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // After deserialization the sub-object owners are set again, recalculation is forced,
            // and the non-serialized radian origin is derived from the serialized degrees.
            this.SetSubNodeOwners(this);

            this.m_bIsTick = true;
            this.m_bRecalculateGeometry = true;
            this.m_dAngleOrigin_rads = MathRoutines.DegreesAsRadians(this.m_dAngleOriginUI);
        }

        /// <summary>
        /// Destructor method.
        /// </summary>
        ~AxisPolarBase()
        {
            // The finalizer calls Dispose; since it does not run on the Dispatcher's thread,
            // DisposeImpl is queued there.
            this.Dispose();
        }

        #region Implementation of IDisposable
        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // DisposeImpl touches dependency properties, which WPF allows only on the Dispatcher's
            // thread, so from any other thread the work is queued with BeginInvoke and runs later.
            if (System.Threading.Thread.CurrentThread == this.Dispatcher.Thread)
            {
                this.DisposeImpl();
            }
            else
            {
                this.Dispatcher.BeginInvoke((System.Windows.Forms.MethodInvoker)this.DisposeImpl);
            }
        }

        private void DisposeImpl()
        {
            // Through LabelsFontChanged this disposes the current labels font and leaves
            // m_labelsFont null.
            this.LabelsFont = null; // Unregister event handler.
            this.ClearValue(LabelsFontProperty);
            // The title and units objects are disposed and their fields cleared, while
            // TitleProperty and UnitsProperty keep the references they held.
            if (this.m_title != null)
            {
                this.m_title.Dispose();
                this.m_title = null;
            }
            if (this.m_units != null)
            {
                this.m_units.Dispose();
                this.m_units = null;
            }
        }
        #endregion

        #region Construction and initialization
        /// <summary>
        /// Create and setup labels font.
        /// </summary>
        private void constructApply_LabelsFont()
        {
            // A 9-point generic sans-serif regular font; constructApply_LabelsFont passes this
            // axis to its SetSubNodeOwners before pushing it into LabelsFontProperty.
            m_labelsFont = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Regular);
            m_labelsFont.SetSubNodeOwners(this);

            this.SetCurrentValue(LabelsFontProperty, m_labelsFont);
        }
        
        /// <summary>
        /// Create and setup title.
        /// </summary>
        private void constructApply_Title()
        {
            // The default title is built in its fields first, then each value is pushed into the
            // title's own dependency properties, and finally the title goes into TitleProperty,
            // where TitleChanged returns at its guard.
            m_title = new PolarAxisTitle(this);

            // Title.
            m_title.m_strTitleText = global::A.DK.B(17719);
            // Angle.
            m_title.m_dAngle = 0;
            // Style.
            m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10f, System.Drawing.FontStyle.Regular);
            // Color.
            m_title.m_color = DefaultColors.AxisTitle;
            // Shadow.
            m_title.m_shadow.m_color = ChartTools.CalcGradient(m_title.m_color, System.Drawing.Color.FromArgb(200, 0, 0, 0), 50);
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            // Radial offset percentage.
            m_title.m_iRadialOffsetPercentage = 50;
            // Vertical align.
            m_title.m_enumVertAlign = AlignmentVertical.Bottom;

            // Ownerships
            m_title.m_font.SetSubNodeOwners(m_title);

            m_title.SetCurrentValue(Titles.TitleBase.TextProperty, m_title.m_strTitleText);
            m_title.SetCurrentValue(Titles.TitleBase.AngleProperty, m_title.m_dAngle);
            m_title.SetCurrentValue(Titles.TitleBase.FontProperty, m_title.m_font);
            m_title.m_shadow.m_offset.m_constructApply();
            m_title.SetCurrentValue(PolarAxisTitle.RadialOffsetPercentageProperty, m_title.m_iRadialOffsetPercentage);
            m_title.SetCurrentValue(PolarAxisTitle.VerticalAlignProperty, m_title.m_enumVertAlign);

            this.SetCurrentValue(TitleProperty, m_title);
        }

        /// <summary>
        /// Create and setup units.
        /// </summary>
        private void constructApply_Units()
        {
            // The units text starts as the same string AngularUnitDisplayChanged sets for Degrees,
            // which matches the default AngularUnitDisplay.
            m_units = new PolarAxisTitle(this);

            // Title.
            m_units.m_strTitleText = global::A.DK.B(17752);
            // Angle.
            m_units.m_dAngle = 90;
            // Style.
            m_units.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9f, System.Drawing.FontStyle.Regular);
            // Color.
            m_units.m_color = DefaultColors.AxisUnits;
            // Shadow.
            m_units.m_shadow.m_style = TextShadowStyle.Off;
            // Radial offset percentage.
            m_units.m_iRadialOffsetPercentage = 102;
            // Vertical align.
            m_units.m_enumVertAlign = AlignmentVertical.Center;


            // Ownerships
            m_units.m_font.SetSubNodeOwners(m_units);

            m_units.SetCurrentValue(Titles.TitleBase.TextProperty, m_units.m_strTitleText);
            m_units.SetCurrentValue(Titles.TitleBase.AngleProperty, m_units.m_dAngle);
            m_units.SetCurrentValue(Titles.TitleBase.FontProperty, m_units.m_font);
            m_units.SetCurrentValue(PolarAxisTitle.RadialOffsetPercentageProperty, m_units.m_iRadialOffsetPercentage);
            m_units.SetCurrentValue(PolarAxisTitle.VerticalAlignProperty, m_units.m_enumVertAlign);

            this.SetCurrentValue(UnitsProperty, m_units);
        }

        /// <summary>
        /// Create and setup major div tick style.
        /// </summary>
        private void constructApply_MajorDivTickStyle()
        {
            // Major ticks get a line length of 8 against 6 for minor ticks; GetTitleOffset also
            // subtracts this length twice when ticks are outside.
            m_majorTickStyle = new AxisTickStyle(this);
            // Line length.
            m_majorTickStyle.m_iLineLength = 8;
            // Color.
            m_majorTickStyle.m_color = DefaultColors.MajorTicks;
            // Alignment.
            m_majorTickStyle.m_enumAlignment = Alignment.Near;


            this.SetCurrentValue(MajorDivTickStyleProperty, m_majorTickStyle);
        }

        /// <summary>
        /// Create and setup minor div tick style.
        /// </summary>
        private void constructApply_MinorDivTickStyle()
        {
            // The minor tick color is the major tick color at half alpha using integer division,
            // so an alpha of 255 gives 127. It reads m_majorTickStyle, so the major style must
            // already exist.
            m_minorTickStyle = new AxisTickStyle(this);
            // Line length.
            m_minorTickStyle.m_iLineLength = 6;
            // Color.
            m_minorTickStyle.m_color = System.Drawing.Color.FromArgb(m_majorTickStyle.m_color.A / 2,
                m_majorTickStyle.m_color.R,
                m_majorTickStyle.m_color.G,
                m_majorTickStyle.m_color.B);
            // Alignment.
            m_minorTickStyle.m_enumAlignment = Alignment.Near;


            this.SetCurrentValue(MinorDivTickStyleProperty, m_minorTickStyle);
        }

        /// <summary>
        /// Create and setup scale nibs.
        /// </summary>
        private void constructApply_ScaleNibs()
        {
            // Nib size 8 by 4. This parameterless form also serves as the fallback when ScaleNibs
            // is set to null.
            m_scaleNib = new AxisDragNib(this);
            // Size.
            m_scaleNib.m_size = new SizeFloatXY(8, 4);


            this.SetCurrentValue(ScaleNibsProperty, m_scaleNib);
        }

        /// <summary>
        /// Create and setup grid for major divisions.
        /// </summary>
        private void constructApply_MajorGrid()
        {
            // The major grid uses a quarter of the major tick alpha, so 255 gives 63, drawn dotted
            // at pattern scale 2.
            m_majorGrid = new GridOptionsPolar(this);
            // Color.
            m_majorGrid.m_color = System.Drawing.Color.FromArgb(m_majorTickStyle.m_color.A / 4,
                m_majorTickStyle.m_color.R,
                m_majorTickStyle.m_color.G,
                m_majorTickStyle.m_color.B);
            // Pattern.
            m_majorGrid.m_enumPattern = LinePattern.Dot;
            // Pattern scale.
            m_majorGrid.m_iPatternScale = 2;
            // Visible.
            m_majorGrid.m_bVisible = true;


            this.SetCurrentValue(MajorGridProperty, m_majorGrid);
        }

        /// <summary>
        /// Create and setup grid for minor divisions.
        /// </summary>
        private void constructApply_MinorGrid()
        {
            // The minor grid uses a quarter of the minor tick alpha, so from a major alpha of 255
            // it gets 127 / 4 = 31.
            m_minorGrid = new GridOptionsPolar(this);
            // Color.
            m_minorGrid.m_color = System.Drawing.Color.FromArgb(m_minorTickStyle.m_color.A / 4,
                m_minorTickStyle.m_color.R,
                m_minorTickStyle.m_color.G,
                m_minorTickStyle.m_color.B);
            // Pattern.
            m_minorGrid.m_enumPattern = LinePattern.Dot;
            // Pattern scale.
            m_minorGrid.m_iPatternScale = 1;
            // Visible.
            m_minorGrid.m_bVisible = true;


            this.SetCurrentValue(MinorGridProperty, m_minorGrid);
        }

        /// <summary>
        /// Create and setup angular grid
        /// </summary>
        private void constructApply_GridOptionsAngular()
        {
            // The angular grid copies the major grid color but draws solid lines, so m_majorGrid
            // must be built first.
            m_gridOptionsAngular = new GridOptionsPolar(this);
            m_gridOptionsAngular.m_color = m_majorGrid.m_color;
            m_gridOptionsAngular.m_enumPattern = LinePattern.Solid;


            this.SetCurrentValue(AngularGridProperty, m_gridOptionsAngular);
        }
        #endregion Construction and initialization
        /// <summary>
        /// Releases cached vertex data and forces geometry and labels to be recalculated.
        /// </summary>
        internal void InvalidateTransientPropertyCaches()
        {
            // Marks labels and geometry for recalculation, drops every cached vertex pool and
            // empties the measured text rectangle. GetTitleOffset measures the text again when
            // that rectangle's Height is 0.
            m_bIsTick = true;
            m_bRecalculateGeometry = true;

            // Deallocate arrays
            m_vertexPoolMajorGrid = null;
            m_vertexPoolAngularGrid = null;
            m_vertexPoolMajorTicks = null;
            m_vertexPoolMinorGrid = null;
            m_vertexPoolMinorTicks = null;
            m_vertexPoolAxisLine = null;
            m_vertexPoolScaleNib = null;
            m_vertexPoolScaleNibOutline = null;
            this.m_rectTextMeasured = new System.Drawing.RectangleF();
        }

        #region Range and cursor handling.

        /// <summary>
        /// Set maximum amplitude axis value.
        /// </summary>
        /// <param name="minimum">New axis minimum value.</param>
        /// <param name="maximum">New axis maximum value.</param>
        /// <remarks>
        /// If min > max, then their instances are also swapped.
        /// </remarks>
        public void SetRange(double minimum, double maximum)
        {
            // The bounds are sorted first, so SetRange(10, 2) is handled as 2..10.
            double minimumSet = minimum;
            double maximumSet = maximum;
            if (minimum > maximum)
            {
                minimumSet = maximum;
                maximumSet = minimum;
            }
            // Equal bounds get cdMinRange added to the maximum.
            if (minimumSet == maximumSet)
            {
                maximumSet += cdMinRange;
            }
            // Infinities are replaced with the largest finite doubles, so the stored bounds are
            // finite.
            if (Double.IsNegativeInfinity(minimumSet))
            {
                minimumSet = Double.MinValue;
            }
            if (Double.IsPositiveInfinity(maximumSet))
            {
                maximumSet = Double.MaxValue;
            }

            // Nothing is done and no event fires when both bounds already match.
            if (minimumSet == m_dMinAmplitude &&
                maximumSet == m_dMaxAmplitude)
                return;

            // Check if either of the axis bounds is going to be changed.
            bool minimumChanged = m_dMinAmplitude != minimumSet;
            bool maximumChanged = m_dMaxAmplitude != maximumSet;

            // While this flag is off, FireRangeChanged called from MinAmplitudeChanged and
            // MaxAmplitudeChanged does nothing, so RangeChanged is raised once below for the whole
            // change instead of once per bound.
            this.m_bRangeChangedFireEvent = false;

            // The minimum is written to the field and then to the property, while the maximum goes
            // through the public setter, so its coercion, MaxAmplitudeChanged and the division
            // update run for it.
            m_dMinAmplitude = minimumSet;
            this.SetCurrentValue(MinAmplitudeProperty, m_dMinAmplitude);
            MaxAmplitude = maximumSet;

            this.m_bRangeChangedFireEvent = true;
            // Time to fire RangeChanged event!
            if (minimumChanged || maximumChanged)
            {
                // RangeChanged is raised with the final bounds; unless a handler cancels
                // rendering, ChildPropertyChanged is then called with bit 128 and this axis as
                // both relayer and source.
                bool argCancelRendering = false;
                this.FireRangeChanged(ref argCancelRendering);
                if (!argCancelRendering)
                {
                    // This will notify the parent Axis that a change has occured.
                    this.ChildPropertyChanged(this, this, 128u, "");
                }
            }
        }

        /// <summary>
        /// Fires the RangeChanged event.
        /// </summary>
        /// <param name="cancelRendering"></param>
        internal void FireRangeChanged(ref bool cancelRendering)
        {
            // RangeChanged is raised only with a View attached, m_bRangeChangedFireEvent on and at
            // least one subscriber. Handlers get the current field bounds and can set
            // cancelRendering.
            if (this.View != null &&
                m_bRangeChangedFireEvent &&
                this.RangeChanged != null)
            {
                this.RangeChanged(m_dMinAmplitude, m_dMaxAmplitude, this, ref cancelRendering);
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_GridOptionsAngular(GridOptionsPolar value)
        {
            // Stores the grid, takes ownership of a non-null one and drops the cached angular
            // vertex pool for null.
            this.m_gridOptionsAngular = value;
            if (this.m_gridOptionsAngular != null)
            {
                this.m_gridOptionsAngular.SetSubNodeOwners(this);
            }
            else
            {
                this.m_vertexPoolAngularGrid = null;
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_Title(PolarAxisTitle value)
        {
            // Stores the title as given; only a non-null title gets this axis as owner.
            this.m_title = value;
            if (this.m_title != null)
            {
                this.m_title.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_Units(PolarAxisTitle value)
        {
            // Stores the units title as given; only a non-null one gets this axis as owner.
            this.m_units = value;
            if (this.m_units != null)
            {
                this.m_units.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_ScaleNibs(AxisDragNib value)
        {
            // A null nib calls the parameterless overload, which builds a default nib and pushes
            // it to ScaleNibsProperty; the nested ScaleNibsChanged then returns at its guard.
            this.m_scaleNib = value;
            if (this.m_scaleNib != null)
            {
                this.m_scaleNib.SetSubNodeOwners(this);
            }
            else
            {
                this.constructApply_ScaleNibs();
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_MajorDivTickStyle(AxisTickStyle value)
        {
            // A non-null style gets this axis as owner; null drops the cached major tick vertices.
            this.m_majorTickStyle = value;
            if (this.m_majorTickStyle != null)
            {
                this.m_majorTickStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.m_vertexPoolMajorTicks = null;
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_MinorDivTickStyle(AxisTickStyle value)
        {
            // A non-null style gets this axis as owner; null drops the cached minor tick vertices.
            this.m_minorTickStyle = value;
            if (this.m_minorTickStyle != null)
            {
                this.m_minorTickStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.m_vertexPoolMinorTicks = null;
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_MajorGrid(GridOptionsPolar value)
        {
            // A non-null grid gets this axis as owner; null drops the cached major grid vertex
            // pools.
            this.m_majorGrid = value;
            if (this.m_majorGrid != null)
            {
                this.m_majorGrid.SetSubNodeOwners(this);
            }
            else
            {
                this.m_vertexPoolMajorGrid = null;
            }
        }

        /// <summary>
        /// Handles dependency property member assignment.
        /// </summary>
        /// <param name="value"></param>
        private void constructApply_MinorGrid(GridOptionsPolar value)
        {
            // A non-null grid gets this axis as owner; null drops the cached minor grid vertex
            // pools.
            this.m_minorGrid = value;
            if (this.m_minorGrid != null)
            {
                this.m_minorGrid.SetSubNodeOwners(this);
            }
            else
            {
                this.m_vertexPoolMinorGrid = null;
            }
        }
        #endregion

        #region Methods

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Tick style changes add bit 2 to the flags, the same bit LabelsFontChanged raises.
            // Every child change marks labels and geometry for recalculation before it is
            // forwarded with this axis as the relayer.
            if (source is AxisTickStyle)
            {
                flags |= 2u;
            }
            // Update cached "on display" strings, value and size.
            m_bIsTick = true;
            m_bRecalculateGeometry = true;
            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Fires the SupplyCustomAngleString event.
        /// </summary>
        protected void AngleToString(object o, AxisAngleEventArguments args)
        {
            // Lets subscribers replace args.AngleAsString; without subscribers the arguments keep
            // their initial string. This axis, not o, is passed as the sender.
            if (this.SupplyCustomAngleString != null)
            {
                this.SupplyCustomAngleString(this, args);
            }
        }

        /// <summary>
        /// Fires the SupplyCustomAmplitudeString event.
        /// </summary>
        protected void ValueToString(object o, AxisAmplitudeEventArguments args)
        {
            // Lets subscribers replace args.ValueAsString; without subscribers the arguments keep
            // their initial string. This axis, not o, is passed as the sender.
            if (this.SupplyCustomAmplitudeString != null)
            {
                this.SupplyCustomAmplitudeString(this, args);
            }
        }

        /// <summary>
        /// Sets owner node for axis sub-object.
        /// </summary>
        /// <param name="ownerNode"></param>
        /// <returns></returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Returns true if the base or any sub-object reports an ownership change. Results are
            // combined with |= rather than ||, so every sub-object is visited even after one
            // reports true.
            bool bOwnershipsChanged = base.SetSubNodeOwners(ownerNode);

            if (this.m_majorTickStyle != null)
            {
                bOwnershipsChanged |= this.m_majorTickStyle.SetSubNodeOwners(this);
            }

            if (this.m_minorTickStyle != null)
            {
                bOwnershipsChanged |= this.m_minorTickStyle.SetSubNodeOwners(this);
            }

            // Title.
            if (this.m_title != null)
            {
                bOwnershipsChanged |= this.m_title.SetSubNodeOwners(this);
            }

            // Units.
            if (this.m_units != null)
            {
                bOwnershipsChanged |= this.m_units.SetSubNodeOwners(this);
            }
            if (this.m_majorGrid != null)
            {
                bOwnershipsChanged |= this.m_majorGrid.SetSubNodeOwners(this);
            }

            if (this.m_minorGrid != null)
            {
                bOwnershipsChanged |= this.m_minorGrid.SetSubNodeOwners(this);
            }

            // m_scaleNib is used without a null check; it is expected to have been built by
            // Construct or by constructApply_ScaleNibs.
            bOwnershipsChanged |= this.m_scaleNib.SetSubNodeOwners(this);

            // Font.
            if (this.m_labelsFont != null)
            {
                bOwnershipsChanged |= this.m_labelsFont.SetSubNodeOwners(this);
            }

            return bOwnershipsChanged;
        }

        internal void CalcLabelsInfo()
        {
            // Get font height.
            if (this.m_labelsFont.m_fontWinforms == null)
            {
                this.m_labelsFont.UpdateFontWinforms();
            }
            m_nLabelsFontHeight = this.View.TV(global::A.DK.B(1628), m_labelsFont.m_fontWinforms).Height;
        }

        public override bool IsMouseOver(int x, int y)
        {
            // A point counts as over the axis when it lies on the angular circle ring or on the
            // amplitude axis line.
            return this.MouseOverAngularAxisCircle(x, y) ||
                this.MouseOverAmplitudeAxisLine(x, y);
        }

        /// <summary>
        /// Handles mouse move event.
        /// </summary>
        /// <param name="eventArgs"></param>
        /// <param name="mouseEventType"></param>
        internal override bool MouseMove(MouseEventArgs eventArgs, MouseEventType mouseEventType, ChartMouseContext context, bool calculateState, bool justSurface)
        {
            // A hidden axis ignores all mouse input and reports no change.
            if (!m_bVisible)
                return false;

            // The base handler runs first and is given true for calculateState, whatever value the
            // caller passed.
            base.MouseMove(eventArgs, mouseEventType, context, true, justSurface);

            // The center is read once so every vector computed below uses the same origin.
            float rawCenterX = m_drawCenter.X;
            float rawCenterY = m_drawCenter.Y;

            // Detect the object mouse is currently in.
            m_mouseOverState_prev = m_mouseOverState;

            // Hit tests run in priority order: min nib, max nib, axis line, then angular circle,
            // and the first match wins, so a nib lying on the axis line is reported as the nib.
            // Nibs count only while scaling is allowed, and the line and circle only while
            // visible.
            if (m_bAllowMouseScaling &&
                MouseOverScaleNib(m_rectScaleNibMin, eventArgs))
            {
                m_mouseOverState = MouseOverTarget.ScaleNibMin;
            }
            else if (m_bAllowMouseScaling &&
                MouseOverScaleNib(m_rectScaleNibMax, eventArgs))
            {
                m_mouseOverState = MouseOverTarget.ScaleNibMax;
            }
            else if (m_bAmplitudeAxisLineVisible &&
                MouseOverAmplitudeAxisLine(m_iMouseX, m_iMouseY))
            {
                m_mouseOverState = MouseOverTarget.AxisLine;
            }
            else if (m_bAngularAxisCircleVisible && this.MouseOverAngularAxisCircle(m_iMouseX, m_iMouseY))
            {
                m_mouseOverState = MouseOverTarget.Circle;
            }
            else
            {
                m_mouseOverState = MouseOverTarget.None;
            }
            // HandleMouseOver or HandleMouseNotOver is called on every move, not only when the
            // hovered part changes.
            if (m_mouseOverState != MouseOverTarget.None)
            {
                this.HandleMouseOver();
            }
            else
            {
                this.HandleMouseNotOver();
            }
            // A change of the hovered part requests a redraw.
            if (m_mouseOverState_prev != m_mouseOverState)
            {
                m_bRedrawRequired = true;
            }
            // Change state?
            if (m_mouseOverState != MouseOverTarget.None &&
                m_objectMouseState == MouseItemBase.ObjectMouseState.Idle)
            {
                // Entering a part from Idle moves the object to IdleMouseOver; other states are
                // left to the branches below.
                m_objectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
            }

            // Handle the arrive state - determine which grip we've started the drag action from.
            if (m_objectMouseState == MouseItemBase.ObjectMouseState.Selecting)
            {
                //! Calculate origin length vector relative to drawing origin.
                double originVectorX = m_iMouseX_DragStart - rawCenterX;
                // Y is taken as center minus pointer so positive values point up on screen,
                // matching the y = center - r·sin form used in m_ValueToCoord.
                double originVectorY = rawCenterY - m_iMouseY_DragStart;
                m_dOrigVectorLen = System.Math.Sqrt(originVectorX * originVectorX + originVectorY * originVectorY);
                // A press exactly on the center gives length 0, so the vector is normalized only
                // when it has a length.
                if (0 < m_dOrigVectorLen)
                {
                    originVectorX /= m_dOrigVectorLen;
                    originVectorY /= m_dOrigVectorLen;
                }
                // Atan2 gives the start direction in -π..π. Normalizing does not change the angle,
                // and for a press exactly on the center both components are 0 and Atan2 returns 0.
                m_dDragStartAngle = System.Math.Atan2(originVectorY, originVectorX);
                // The origin here and the amplitude range below are frozen at press time, so drag
                // steps are measured from the start and do not accumulate.
                m_dOrigAngleAtDragStart = m_dAngleOrigin_rads;
                // The axis line and the nibs become drag targets only when scrolling or scaling is
                // allowed, while the circle always does; a press over nothing sets no target and
                // falls back to IdleMouseOver.
                switch (m_mouseOverState)
                {
                    case MouseOverTarget.AxisLine:
                        if (this.m_bAllowMouseScrolling)
                        {
                            m_mouseState = DragTarget.AxisLine;
                            m_dMinAmplitude_MouseDrag = m_dMinAmplitude;
                            m_dMaxAmplitude_MouseDrag = m_dMaxAmplitude;
                        }
                        break;
                    case MouseOverTarget.Circle:
                        m_mouseState = DragTarget.Circle;
                        break;
                    case MouseOverTarget.ScaleNibMin:
                        if (this.m_bAllowMouseScaling)
                        {
                            m_mouseState = DragTarget.ScaleNibMin;
                            m_dMinAmplitude_MouseDrag = m_dMinAmplitude;
                            m_dMaxAmplitude_MouseDrag = m_dMaxAmplitude;
                        }
                        break;
                    case MouseOverTarget.ScaleNibMax:
                        if (this.m_bAllowMouseScaling)
                        {
                            m_mouseState = DragTarget.ScaleNibMax;
                            m_dMinAmplitude_MouseDrag = m_dMinAmplitude;
                            m_dMaxAmplitude_MouseDrag = m_dMaxAmplitude;
                        }
                        break;
                    default:
                        // Didn't find any.
                        m_mouseState = DragTarget.None;
                        m_objectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
                        break;
                }
                m_bRedrawRequired = true;
                return true;
            }

            // Check if we are dragging it around...
            if (m_objectMouseState == MouseItemBase.ObjectMouseState.Drag)
            {
                //! Calculate origin length vector relative to drawing origin.
                double newOriginVectorX = m_iMouseX - rawCenterX;
                // The same up-positive vector as at drag start, now for the current pointer
                // position.
                double newOriginVectorY = rawCenterY - m_iMouseY;
                double newOriginVectorLen = System.Math.Sqrt(newOriginVectorX * newOriginVectorX + newOriginVectorY * newOriginVectorY);
                // Normalizing only scales the vector, so Atan2 below gives the same angle, and
                // newOriginVectorLen keeps the distance.
                newOriginVectorX /= newOriginVectorLen;
                newOriginVectorY /= newOriginVectorLen;
                double newAngle = System.Math.Atan2(newOriginVectorY, newOriginVectorX);
                // Angle turned since the press. It is negated for a reversed axis, whose screen
                // angle is -(theta + origin), so origin plus delta follows the pointer on screen.
                double angleDelta = newAngle - m_dDragStartAngle;
                if (m_bReversed)
                {
                    angleDelta = -angleDelta;
                }

                // Radial movement in pixels, positive when the pointer moved away from the center.
                double amplitudeDelta = newOriginVectorLen - m_dOrigVectorLen;
                // pullAngle is the plain difference of two Atan2 results, so it ranges over 0..2π.
                double pullAngle = System.Math.Abs(m_dDragStartAngle - newAngle);
                // When the pointer has turned more than 90° from the start direction, it is
                // treated as having passed through the center, and both branches give -(start
                // distance + current distance). From 100 px out, a pointer 40 px out on the far
                // side gives -40 - 100 = -140 instead of -60, and one 150 px out gives -200 - 50 =
                // -250. With equal distances neither branch runs and the delta stays 0.
                if (Math.PI * .5 < pullAngle)
                {
                    if (newOriginVectorLen < m_dOrigVectorLen)
                    {
                        // Move toward drawing center.
                        amplitudeDelta = -newOriginVectorLen - m_dOrigVectorLen;
                    }
                    else
                    {
                        // Move toward window edge.
                        if (m_dOrigVectorLen < newOriginVectorLen)
                        {
                            amplitudeDelta = -m_dOrigVectorLen * 2.0 - amplitudeDelta;
                        }
                    }
                }

                // Scale amplitude delta by current axis width.
                amplitudeDelta *= (m_dMaxAmplitude_MouseDrag - m_dMinAmplitude_MouseDrag) / m_rectAxisLine.Width;

                // Snap to divisions.
                if (m_bMouseDragSnapToDiv)
                {
                    // Before snapping, the pixel delta was converted with the start range over the
                    // axis line width: a range of 0..10 over a 200 px line makes 40 px a delta of
                    // 2. Snapping then rounds that delta with ChartTools.RoundToNearestInterval
                    // against the major division magnitude.
                    amplitudeDelta = ChartTools.RoundToNearestInterval(amplitudeDelta, m_dMajorDivMagnitude);
                }

                // The delta is applied to the target chosen at press time, always relative to the
                // values captured then.
                switch (m_mouseState)
                {
                    case DragTarget.AxisLine:
                        // Move axis without range change.
                        if (this.m_bAllowMouseScrolling)
                        {
                            // Both bounds shift by the same amount, so the width is kept: a start
                            // range of 0..10 with delta 2 gives 2..12. As in SetRange, the minimum
                            // goes to the field and the property, and the maximum goes through the
                            // setter.
                            m_dMinAmplitude = m_dMinAmplitude_MouseDrag + amplitudeDelta;
                            this.SetCurrentValue(MinAmplitudeProperty, m_dMinAmplitude);
                            MaxAmplitude = m_dMaxAmplitude_MouseDrag + amplitudeDelta;
                        }
                        break;
                    // The new origin is the press-time origin plus the turned angle, set in
                    // degrees through AngleOrigin so AngleOriginChanged wraps it; origin 0 and a
                    // quarter turn counterclockwise give 90°.
                    case DragTarget.Circle:
                        // Move axis origin.
                        AngleOrigin = MathRoutines.RadiansAsDegrees(m_dOrigAngleAtDragStart + angleDelta);
                        break;
                    case DragTarget.ScaleNibMin:
                        // Min amplitude adjust.
                        if (m_scaleNib.m_bReversed)
                        {
                            // A reversed nib inverts the drag direction for that nib.
                            amplitudeDelta = -amplitudeDelta;
                        }
                        if (this.m_bAllowMouseScaling)
                        {
                            // Goes through the MinAmplitude setter, so coercion keeps the value
                            // cdMinRange below the current maximum, and MinAmplitudeChanged
                            // updates the divisions and raises RangeChanged.
                            MinAmplitude = m_dMinAmplitude_MouseDrag + amplitudeDelta;
                        }
                        break;
                    case DragTarget.ScaleNibMax:
                        // Max amplitude adjust.
                        if (m_scaleNib.m_bReversed)
                        {
                            amplitudeDelta = -amplitudeDelta;
                        }
                        if (this.m_bAllowMouseScaling)
                        {
                            // Goes through the MaxAmplitude setter, so coercion keeps the value
                            // cdMinRange above the current minimum, and MaxAmplitudeChanged
                            // updates the divisions and raises RangeChanged.
                            MaxAmplitude = m_dMaxAmplitude_MouseDrag + amplitudeDelta;
                        }
                        break;
                    case DragTarget.None:
                        break;
                }
                m_bRedrawRequired = true;
                return true;
            }

            // Check for a release...
            if (m_objectMouseState == MouseItemBase.ObjectMouseState.Release)
            {
                // After a release the state stays Release while the pointer is still over a part
                // and becomes Idle once it leaves.
                if (m_mouseOverState == MouseOverTarget.None)
                    m_objectMouseState = MouseItemBase.ObjectMouseState.Idle;
            }
            else
            {
                // In any other state the drag target is cleared, and the object goes back to Idle
                // when nothing is under the pointer.
                m_mouseState = DragTarget.None;

                if (m_mouseOverState == MouseOverTarget.None) // Not over
                    m_objectMouseState = MouseItemBase.ObjectMouseState.Idle;
            }

            // Reports whether the object mouse state now differs from m_objectMouseState_prev.
            return m_objectMouseState != m_objectMouseState_prev;
        }

        public override void SetProperCursor()
        {
            // DragTarget.None restores the default cursor. For the line and the nibs the drag
            // cursor is set only when the matching mouse option allows it; otherwise the cursor is
            // left as it was.
            switch (m_mouseState)
            {
                default:
                    break;
                case DragTarget.None:
                    this.SetChartCursor(MouseCursors.Default);
                    break;
                case DragTarget.AxisLine:
                    if (this.m_bAllowMouseScrolling)
                    {
                        this.SetChartCursor(m_cursorAxisDrag);
                    }
                    break;
                case DragTarget.Circle:
                    this.SetChartCursor(m_cursorCircDrag);
                    break;
                case DragTarget.ScaleNibMin:
                    if (this.m_bAllowMouseScaling)
                    {
                        this.SetChartCursor(m_cursorNibScaleDrag);
                    }
                    break;
                case DragTarget.ScaleNibMax:
                    if (this.m_bAllowMouseScaling)
                    {
                        this.SetChartCursor(m_cursorNibScaleDrag);
                    }
                    break;
            }
        }


        #endregion

        #region Hit testing and coordinate conversion

        internal bool MouseOverScaleNib(System.Drawing.RectangleF nib, MouseEventArgs eventArgs)
        {
            // The nib position and the pointer are both rotated about the draw center by the
            // negative nib angle, which turns the tilted nib box into an axis-aligned one. The
            // test then treats the nib Location as the box center, ±half the width and height,
            // with edges included.
            PointFloat relativeScaleNibPosition = new PointFloat(nib.Location.X, nib.Location.Y);
            AxisPolar.RotatePoint(m_drawCenter, ref relativeScaleNibPosition, -m_dAngleScaleNib);

            float mouseX = m_iMouseX;
            float mouseY = m_iMouseY;
            PointFloat mousePointIncline = new PointFloat(mouseX, mouseY);
            AxisPolar.RotatePoint(m_drawCenter, ref mousePointIncline, -m_dAngleScaleNib);
            mouseX = mousePointIncline.X;
            mouseY = mousePointIncline.Y;

            float wihtdeFactor = nib.Width / 2;
            float heightFactor = nib.Height / 2;

            return relativeScaleNibPosition.X - wihtdeFactor <= mouseX && mouseX <= relativeScaleNibPosition.X + wihtdeFactor
                && relativeScaleNibPosition.Y - heightFactor <= mouseY && mouseY <= relativeScaleNibPosition.Y + heightFactor;
        }

        internal bool MouseOverAmplitudeAxisLine(int x, int y)
        {
            // Same rotate-then-box test as MouseOverScaleNib, using m_dAngleAxisDraw and
            // m_rectAxisLine, with the rectangle Location as the box center.
            PointFloat relativeAmplitudeAxisLinePosition = new PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
            AxisPolar.RotatePoint(m_drawCenter, ref relativeAmplitudeAxisLinePosition, -m_dAngleAxisDraw);

            float mouseX = x;
            float mouseY = y;
            PointFloat mousePointIncline = new PointFloat(mouseX, mouseY);
            AxisPolar.RotatePoint(m_drawCenter, ref mousePointIncline, -m_dAngleAxisDraw);
            mouseX = mousePointIncline.X;
            mouseY = mousePointIncline.Y;

            float withdeFactor = m_rectAxisLine.Width / 2;
            float heightFactor = m_rectAxisLine.Height / 2;

            var isInArea = relativeAmplitudeAxisLinePosition.X - withdeFactor <= mouseX && mouseX <= relativeAmplitudeAxisLinePosition.X + withdeFactor
                && relativeAmplitudeAxisLinePosition.Y - heightFactor <= mouseY && mouseY <= relativeAmplitudeAxisLinePosition.Y + heightFactor;

            return isInArea;
        }

        internal bool MouseOverAngularAxisCircle(int x, int y)
        {
            // Ring test with edges included: with radii 95 and 105, a point 100 px from the center
            // is a hit and one 94 px away is not.
            double deltaX = x - m_drawCenter.X;
            double deltaY = m_drawCenter.Y - y;
            double dist = System.Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            return m_iDrawRadiusInnerDragArea <= dist && dist <= m_iDrawRadiusOuterDragArea;
        }

        /// <summary>
        /// Calculate projection point for specified angle and amplitude.
        /// </summary>
        /// <param name="x">Screen output, Drawing area X</param>
        /// <param name="y">Screen output, Drawing area Y</param>
        /// <param name="angle">Angle in degrees</param>
        /// <param name="amplitude">Amplitude in axis units</param>
        /// <remarks>
        /// Input is in degrees and the internal presentation is in radians.
        /// </remarks>
        public void ValueToCoord(double angle, double amplitude, out int x, out int y)
        {
            // Takes degrees and returns integer pixels; the cast to int drops the fraction toward
            // zero.
            PointFloat p = m_ValueToCoord(MathRoutines.DegreesAsRadians(angle), amplitude);
            x = (int)p.X;
            y = (int)p.Y;
        }

        internal PointFloat m_ValueToCoord(double theta, double ampl)
        {
            PointFloat res;
            res = new PointFloat();
            // Calculate amplitude.
            double rad = m_dDrawDiameter / 2.0;
            // Example: a diameter of 200 gives rad 100; a 20 % inner circle makes rInner 20 and
            // the amplitude band rAmpl 80.
            double rInner = rad * m_innerCircleRadiusPercentage / 100.0;
            double rAmpl = rad - rInner;
            // Amplitude becomes a fraction of the range: with a range of 0..10, amplitude 5 gives
            // 0.5 and a radius of 20 + 0.5 × 80 = 60. Values outside the range give fractions
            // outside 0..1 and land inside the inner circle or beyond the outer one, as nothing
            // clamps them.
            double fraction = (ampl - m_dMinAmplitude) / (m_dMaxAmplitude - m_dMinAmplitude);
            // A reversed amplitude axis has its minimum on the outer circle.
            if (m_bAmplitudeReversed)
                fraction = 1.0 - fraction;
            ampl = rInner + fraction * rAmpl;

            // Transform to local origin.
            if (m_bReversed)
            {
                // A reversed axis runs the data angle the other way around the circle, giving a
                // screen angle of -(theta + origin).
                theta = -theta - m_dAngleOrigin_rads;
            }
            else
            {
                // Otherwise the origin is added, so theta 0 with an origin of π/2 points straight
                // up.
                theta += m_dAngleOrigin_rads;
            }

            // Calculate point.
            res.X = (float)(m_drawCenter.X + ampl * System.Math.Cos(theta));
            // Screen y grows downward, so the sine term is subtracted to make positive angles turn
            // counterclockwise; theta 0 and radius 60 give (cx + 60, cy).
            res.Y = (float)(m_drawCenter.Y - ampl * System.Math.Sin(theta));

            return res;
        }

        /// <summary>
        /// Convert screen coordinates to Angle and Amplitude.
        /// </summary>
        /// <param name="x">Absolute X coordinate on this graph control.</param>
        /// <param name="y">Absolute Y coordinate on this graph control.</param>
        /// <param name="angle">Angle tranformed from screen coordinate.</param>
        /// <param name="amplitude">Amplitude tranformed from screen coordinate.</param>
        /// <remarks>
        /// Output is in degrees and the internal precision is in radians.
        /// </remarks>
        public void CoordToValue(int x, int y, out double angle, out double amplitude)
        {
            double radians;
            // Uses the outer radius and converts the radian result to degrees.
            CoordToValue(x, y, m_dDrawDiameter / 2, out radians, out amplitude);
            angle = MathRoutines.RadiansAsDegrees(radians);
        }

        internal void CoordToValue(int x, int y, double r, out double ang, out double amplitude)
        {
            // Relative point.
            double cX = x - m_drawCenter.X;
            // Up-positive relative vector, as in MouseMove.
            double cY = m_drawCenter.Y - y;
            double tLen = System.Math.Sqrt(cX * cX + cY * cY);
            cX /= tLen;
            cY /= tLen;

            // .. Calc angle.
            ang = System.Math.Atan2(cY, cX);
            // .. Draw relative.
            if (m_bReversed)
            {
                // Inverse of the angle transform in m_ValueToCoord: for a reversed axis the data
                // angle is -screen angle - origin.
                ang = -ang - m_dAngleOrigin_rads;
            }
            else
            {
                ang = ang - m_dAngleOrigin_rads;
            }
            // Negative results are wrapped by 2π, so -π/2 becomes 3π/2.
            if (ang < 0)
            {
                ang = Math.PI * 2.0 + ang;
            }

            // Calc amplitude.
            double r2 = r * m_innerCircleRadiusPercentage / 100.0;
            double ampl = r - r2;
            double fraction = (tLen - r2) / ampl;
            // A reversed amplitude axis flips the fraction, as in m_ValueToCoord, so the outer
            // circle maps to the minimum.
            if (m_bAmplitudeReversed)
                fraction = 1.0 - fraction;
            amplitude = m_dMinAmplitude + fraction * (m_dMaxAmplitude - m_dMinAmplitude);
        }

        /// <summary>
        /// Returns Amplitude axis title margin in pixels.
        /// </summary>
        /// <param name="margin"></param>
        /// <returns></returns>
        internal double GetTitleOffset(double margin)
        {
            // Starts from the given margin less twice the outer margin plus axis thickness: margin
            // 200, m_iMarginOuter 5 and thickness 4 give 182.
            margin -= (m_iMarginOuter + m_iAxisThickness) * 2;

            // Automatic distances.
            if (this.View == null)
            {
                // Without a view the text-based reductions below are skipped and only that fixed
                // reduction applies.
                return margin;
            }

            // The measured text rectangle is cached until InvalidateTransientPropertyCaches resets
            // it to an empty rectangle.
            if (m_rectTextMeasured.Height == 0.0F)
            {
                // Get font height.
                if (m_labelsFont.m_fontWinforms == null)
                {
                    this.m_labelsFont.UpdateFontWinforms();
                }
                m_rectTextMeasured = (System.Drawing.RectangleF)this.View.TV(global::A.DK.B(1651), m_labelsFont.m_fontWinforms);
            }

            // With outside ticks, room for the label text and the major tick length is taken on
            // both sides: a text height of 12 and a tick length of 8 take 40 more, leaving 142
            // from the example above.
            if (m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
            {
                if (this.m_majorTickStyle != null)
                {
                    margin -= (m_rectTextMeasured.Height + this.m_majorTickStyle.m_iLineLength) * 2;
                }
                else
                {
                    // With no major tick style only the text height is reserved, on both sides.
                    margin -= this.m_rectTextMeasured.Height * 2;
                }
            }
            // Continuing the example, a hidden angular circle adds one axis thickness back, so 142
            // becomes 146; the result is returned without any lower clamp.
            if (!m_bAngularAxisCircleVisible)
            {
                // Title is always offset in angular axis circle is not visible, adjust for that.
                margin = margin + this.m_iAxisThickness;
            }

            return margin;
        }

        public override string ToString()
        {
            // Returns the string from global::A.DK.B(17799), the same id used to name
            // AngleOriginProperty in its registration.
            return global::A.DK.B(17799);
        }

        #endregion
    }
}
