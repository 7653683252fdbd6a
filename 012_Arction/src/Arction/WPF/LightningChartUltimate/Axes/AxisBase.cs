/*
 * Holds the state shared by chart axes and turns it into tick positions and label text. Each
 * public setting is a WPF dependency property whose changed callback copies the new value into an
 * m_ field, re-derives what depends on it (division size or count, the logarithmic limits UC and
 * TC, the origin ticks in BD) and, in most callbacks, passes a flag word to FQB. The calculations
 * read these fields, so code that writes a field directly then calls SetCurrentValue or QSB to
 * bring the property back in line. BTB and CTB produce linear and logarithmic tick positions, DTB
 * sizes divisions from the room available, and FTB and GTB pick 1-2-5 divisions with number or
 * time formats; FormatAxisValue, TimeString and KTB turn values into text, preferring custom tick
 * text that ITB keeps as a value-sorted copy in ZC. Construct builds the owned tick styles, grids,
 * font and custom tick list, and SetSubNodeOwners re-links them to this axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.Views.ViewXY;
using d = System.Drawing;
using m = System.Windows;
using Alignment = Arction.RenderingDefinitions.Alignment;
namespace Arction.Wpf.Charting.Axes
{
	[Serializable]
	[Description("Base class for X and Y axes.")]
	public partial class AxisBase : MouseItemBase
	{
		// Owned.
		internal CustomAxisTickObservableCollection m_listCustomAxisTicks;
		// Owned.
		internal WpfFont m_labelsFont = null;
		/// <summary>
		/// DTB divides the axis length in pixels by this value to get how many labels fit, e.g. 200
		/// / 10 = 20. LabelsFontChanged overwrites it with a measured label height once B and
		/// B.m_rd exist, so the division count then follows the font size.
		/// </summary>
		[NonSerialized]
		internal int QC = 10; // Default character size, when view yet not available //
		[NonSerialized]
		internal double[] VC = null;
		[NonSerialized]
		internal double[] WC = null;
		[NonSerialized]
		internal d::Rectangle RC = new d::Rectangle(0, 0, 0, 0);
		[NonSerialized]
		internal d::Rectangle SC = new d::Rectangle(0, 0, 0, 0);
		/// <summary>
		/// TC and UC hold the logarithms, in the axis's log base, of the maximum and the minimum as
		/// ETB returns them. They are refreshed only on logarithmic axes, by the Minimum, Maximum,
		/// ScaleType and LogBase callbacks (UC also by SetRange), so on a linear axis they keep
		/// their last values, initially TC 10 and UC 1. CTB sizes its tick array from them and
		/// ScaledMinimum and ScaledMaximum return them.
		/// </summary>
		[NonSerialized]
		internal double TC = 10;
		[NonSerialized]
		internal double UC = 1;
		[NonSerialized]
		internal string XC;
		[NonSerialized]
		internal string YC;
		/// <summary>
		/// ZC is the copy of the custom ticks sorted by value that ITB rebuilds; the collection
		/// itself keeps its own order. SetSubNodeOwners compares the two counts to notice ticks
		/// added or removed since the last rebuild.
		/// </summary>
		[NonSerialized]
		internal List<CustomAxisTick> ZC = new List<CustomAxisTick>();
		/// <summary>
		/// Number of custom ticks last handed this axis as owner; SetSubNodeOwners walks the
		/// collection again only when the count differs from this.
		/// </summary>
		[NonSerialized]
		int m_iOwnedCustomTickCount = 0;

		/// <summary>
		/// Sample text measured with the labels font to get QC for every axis that is not an AxisY.
		/// </summary>
		private const string c_strLabelHeightText = "paTu";
		/// <summary>
		/// Smallest gap the coercion callbacks keep between minimum and maximum. At ordinary
		/// magnitudes it is lost to rounding: for a maximum of 10, 10 - 1e-300 is still exactly 10
		/// in double precision, so the coerced minimum equals the maximum and RSB has to move it by
		/// a usable step instead.
		/// </summary>
		[Description("Minimum value range (max - min).")]
		protected const double cdMinRange = 1e-300;
		/// <summary>
		/// Tolerance below which a value counts as zero: DTB uses it as the smallest division and
		/// to test whether the maximum falls on a division, FTB to accept a last tick slightly past
		/// the maximum, and label formatting to print tiny numbers as 0.
		/// </summary>
		[Description("Double variable inaccuracy tolerance.")]
		protected const double m_cdDIT = 1e-301;
		/// <summary>
		/// Axis values in Time and DateTime mode are seconds; DateTimeToAxisValue and
		/// AxisValueToDateTime convert them to and from DateTime ticks counted from the origin held
		/// in BD.
		/// </summary>
		[NonSerialized]
		const double c_dTicksPerSecond = 1e7; // Convert 100 ns to seconds //

		internal static double PC = -1e300;

		/// <summary>
		/// Each m_ field below mirrors the dependency property of the same meaning. Callbacks write
		/// it, the calculations read it instead of calling GetValue, and each callback returns
		/// early when the field already holds the new value, so a field has to hold the value in
		/// effect for a later change to be noticed.
		/// </summary>
		internal bool m_bCustomTicksEnabled = false;
		internal double m_dMinimum = 0;
		internal double m_dMaximum = 10;
		internal bool m_bDivisionReduction = true;
		internal ScaleType m_scaleType = ScaleType.Linear;
		internal double m_dZeroLogClamp = 1e-50;
		internal double m_dLogBase = 10;
		internal bool m_bVisible = true;
		internal bool m_bAutoDivSpacing = true;
		internal double m_dAutoDivSpacePercent = 50;
		internal bool m_bAutoFormatLabels = true;
		internal d::Color m_axisColor = d::Color.Black;
		internal double m_dAxisThickness = 3.0;
		internal int m_iLabelTickGap = 5;
		internal bool m_bLabelsVisible = true;
		internal AxisTickStyle m_majorTickStyle = null;
		internal AxisTickStyle m_minorTickStyle = null;
		internal double m_dMajorDivMagnitude = 1;
		internal int m_iMajorDivCount = 5;
		internal int m_iMinorDivCount = 5;
		/// <summary>
		/// With the default Time value type FormatAxisValue sends labels through TimeString, so an
		/// axis showing plain numbers needs ValueType set to Number.
		/// </summary>
		internal AxisValueType m_valueType = AxisValueType.Time;
		internal string m_strLabelsNumberFormat = "0.0";
		internal string m_strLabelsTimeFormat = "HH:mm:ss";
		internal int m_iDateOriginDay = 1;
		internal int m_iDateOriginMonths = 1;
		internal int m_iDateOriginYears = 2010;
		internal bool m_bKeepDivCount = true;
		internal GridOptions m_majorGrid = null;
		internal GridOptions m_minorGrid = null;
		internal double m_dLabelsAngle = 0;
		internal LogLabelsType m_logLabelsType = LogLabelsType.Regular;
		internal d::Color m_labelsFontColor = DefaultColors.MB;
		[NonSerialized]
		internal long BD;
		[NonSerialized]
		internal float CD;
		[NonSerialized]
		internal double DD;
		[NonSerialized]
		internal double ED;
		[NonSerialized]
		internal double FD;
		[NonSerialized]
		internal double GD;
		[NonSerialized]
		internal bool HD = true;
		[NonSerialized]
		internal bool ID;
		[NonSerialized]
		internal bool JD = true;
		[NonSerialized]
		RangeChangedHandler m_rangeChangedHandler;
		[NonSerialized]
		FormatValueLabelHandler m_formatValueLabelHandler;

		/// <summary>
		/// DateTimeRangeChanged stores here the range as DateTimeRangeToString formats it after the
		/// string has been applied.
		/// </summary>
		private string m_strDateTimeRange = "2011-01-01T00:00:00.0000000-00:00;2011-01-01T00:00:10.0000000-00:00";

		internal AxisBase() { }

		protected AxisBase(IChartNode owner)
			: base(owner)
		{
		}

		#region Dependency properties

		#region DivisionReduction
		/// <summary>
		/// Each changed callback in this region starts the same way, returning when the mirror
		/// field already equals the new value. WPF calls it only when the property value changes,
		/// but code such as QSB and SetRange writes the field before setting the property, and this
		/// check keeps that path from running the update a second time. DTB reads the stored flag.
		/// </summary>
		private static void DivisionReductionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bDivisionReduction == value)
				return;
			axis.m_bDivisionReduction = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets if divisions are reduced, when Automatic division spacing is not set, and divisions get too close to each other.
		/// This is a dependency property.</summary>
		[DefaultValue(true)]
		[Description("Gets or sets if divisions are reduced, when Automatic division spacing is not set, and divisions get too close to each other. This is a dependency property.")]
		public bool DivisionReduction
		{
			set { SetValue(DivisionReductionProperty, value); }
			get { return (bool)GetValue(DivisionReductionProperty); }
		}

		public static readonly DependencyProperty DivisionReductionProperty =
			DependencyProperty.Register("DivisionReduction",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(true, DivisionReductionChanged
			));

		#endregion

		#region CustomTicks
		/// <summary>
		/// Assigning the same non-null collection again only re-links its owner. A different
		/// collection, or null, replaces the field, and the new collection and every tick in it get
		/// this axis as owner. ZC is not rebuilt here; UOB or SetSubNodeOwners does that later.
		/// </summary>
		private static void CustomTicksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			CustomAxisTickObservableCollection value = (CustomAxisTickObservableCollection)e.NewValue;
			if (axis.m_listCustomAxisTicks == value && value != null)
			{
				axis.m_listCustomAxisTicks.SetSubNodeOwners(axis);
				return;
			}
			axis.CD = 0;
			axis.m_listCustomAxisTicks = value;
			if (axis.m_listCustomAxisTicks != null)
			{
				axis.m_listCustomAxisTicks.SetSubNodeOwners(axis);
				foreach (CustomAxisTick tick in axis.m_listCustomAxisTicks)
				{
					tick.SetSubNodeOwners(axis);
				}
			}
			axis.FQB(0);
		}

		/// <summary>Gets or sets custom axis ticks. Allows uneven major division spacing and label text setting.
		/// This is a dependency property.</summary>
		[Description("Gets or sets custom axis ticks. Allows uneven major division spacing and label text setting. This is a dependency property.")]
		public CustomAxisTickObservableCollection CustomTicks
		{
			set { SetValue(CustomTicksProperty, value); }
			get { return (CustomAxisTickObservableCollection)GetValue(CustomTicksProperty); }
		}

		public static readonly DependencyProperty CustomTicksProperty = DependencyProperty.Register("CustomTicks",
								 typeof(CustomAxisTickObservableCollection), typeof(AxisBase),
								 new PropertyMetadata(null,
									 CustomTicksChanged));

		#endregion

		#region CustomTicksEnabled
		private static void CustomTicksEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bCustomTicksEnabled == value)
				return;
			axis.m_bCustomTicksEnabled = value;
			axis.FQB(0);
		}

		[Description("Gets or sets custom ticks on/off. Uses the ticks defined in CustomTicks property. This is a dependency property.")]
		[DefaultValue(false)]
		public bool CustomTicksEnabled
		{
			get { return (bool)GetValue(CustomTicksEnabledProperty); }
			set { SetValue(CustomTicksEnabledProperty, value); }
		}

		public static readonly DependencyProperty CustomTicksEnabledProperty =
			DependencyProperty.Register("CustomTicksEnabled",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(false,
									 CustomTicksEnabledChanged
			));

		#endregion

		#region DateTimeRange
		/// <summary>
		/// Parses the text as two dates separated by ';', applies them through SetRange (which may
		/// move the date origin back first), then stores the range re-formatted from the resulting
		/// axis values. Text without ';', or with dates that fail to parse, leaves the range as it
		/// was.
		/// </summary>
		private static void DateTimeRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			axis.DateTimeRangeFromString((string)e.NewValue);
			axis.m_strDateTimeRange = axis.DateTimeRangeToString();
			axis.FQB(0);
		}

		[DefaultValue(typeof(string), "2011-01-01T00:00:00.0000000-00:00;2011-01-01T00:00:10.0000000-00:00")]
		[Description("Gets or sets the string presentation of axis range. This property is affects when ValueType is DateTime. This is a dependency property.")]
		public string DateTimeRange
		{
			get { return (string)GetValue(DateTimeRangeProperty); }
			set { SetValue(DateTimeRangeProperty, value); }
		}

		public static readonly DependencyProperty DateTimeRangeProperty =
			DependencyProperty.Register("DateTimeRange",
								 typeof(string),
								 typeof(AxisBase),
								 new PropertyMetadata(null,
									 DateTimeRangeChanged));
		#endregion

		#region MinimumDateTime
		/// <summary>
		/// Converts the date to seconds from the origin and stores it as the minimum through
		/// SetCurrentValue, which runs coercion and MinimumChanged. A date before the origin first
		/// moves the origin to the same day and month one year before that date, so the minimum
		/// comes out as one year of seconds, 31,536,000 or 31,622,400 across a leap day.
		/// </summary>
		private static void MinimumDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisBase axis = (AxisBase)d;
			DateTime value = (DateTime)e.NewValue;
			axis.CD = 0;
			DateTime origin = new DateTime(axis.m_iDateOriginYears, axis.m_iDateOriginMonths, axis.m_iDateOriginDay);
			if (value < origin)
			{
				axis.m_iDateOriginYears = value.Year - 1;
				axis.m_iDateOriginMonths = value.Month;
				axis.m_iDateOriginDay = value.Day;
				axis.SetCurrentValue(DateOriginYearProperty, axis.m_iDateOriginYears);
				axis.SetCurrentValue(DateOriginMonthProperty, axis.m_iDateOriginMonths);
				axis.SetCurrentValue(DateOriginDayProperty, axis.m_iDateOriginDay);
				axis.UpdateDateOrigin();
			}
			double axisValue = axis.DateTimeToAxisValue(value);
			if (axis.m_dMinimum == axisValue)
				return;
			axis.m_dMinimum = axisValue;
			axis.SetCurrentValue(MinimumProperty, axis.m_dMinimum);
		}

		/// <summary>Gets or sets the minimum axis value. Use this property when axis' ValueType is DateTime.
		/// This is a dependency property.</summary>
		[Description("Gets or sets the minimum axis value. Use this property when axis' ValueType is DateTime. This is a dependency property.")]
		public DateTime MinimumDateTime
		{
			get { return (DateTime)GetValue(MinimumDateTimeProperty); }
			set { SetValue(MinimumDateTimeProperty, value); }
		}

		public static readonly DependencyProperty MinimumDateTimeProperty =
			DependencyProperty.Register("MinimumDateTime",
								 typeof(DateTime),
								 typeof(AxisBase),
								 new PropertyMetadata(new DateTime(2010, 1, 1),
									 MinimumDateTimeChanged));
		#endregion

		#region MaximumDateTime
		/// <summary>
		/// Unlike MinimumDateTimeChanged this never moves the date origin, so a maximum before the
		/// origin becomes a negative axis value, which MaximumCoerceValue then keeps above the
		/// minimum.
		/// </summary>
		private static void MaximumDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisBase axis = (AxisBase)d;
			DateTime value = (DateTime)e.NewValue;
			double axisValue = axis.DateTimeToAxisValue(value);
			if (axisValue == axis.m_dMaximum)
				return;
			axis.CD = 0;
			axis.m_dMaximum = axisValue;
			axis.SetCurrentValue(MaximumProperty, axis.m_dMaximum);
		}

		/// <summary>Gets or sets maximum axis value. Use this property when axis' ValueType is DateTime.
		/// This is a dependency property.</summary>
		[Description("Gets or sets maximum axis value. Use this property when axis' ValueType is DateTime. This is a dependency property.")]
		public DateTime MaximumDateTime
		{
			get { return (DateTime)GetValue(MaximumDateTimeProperty); }
			set { SetValue(MaximumDateTimeProperty, value); }
		}

		public static readonly DependencyProperty MaximumDateTimeProperty =
			DependencyProperty.Register("MaximumDateTime",
								 typeof(DateTime),
								 typeof(AxisBase),
								 new PropertyMetadata(new DateTime(2010, 1, 1, 0, 0, 10),
									 MaximumDateTimeChanged));
		#endregion

		#region Minimum

		/// <summary>
		/// Runs after MinimumCoerceValue has limited the value. It stores the minimum, re-coerces
		/// Maximum so the upper end stays above it, updates UC on logarithmic axes, re-derives the
		/// division size or count, lets RangeChanged handlers react through ATB, and passes FQB
		/// flags that differ for X, Y and 3D axes.
		/// </summary>
		private static void MinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dMinimum == value)
				return;
			// Coercion has already turned infinities into Double.MinValue or MaxValue, but NaN
			// passes it and is stored as 0 here.
			if (Double.IsNegativeInfinity(value))
				value = Double.MinValue;
			else if (Double.IsPositiveInfinity(value))
				value = Double.MaxValue;
			else if (Double.IsNaN(value))
				value = 0d;
			axis.CD = 0;
			axis.m_dMinimum = value;
			// MaximumCoerceValue may halve m_dMinimum in place when the span overflows, so the
			// division update below works on the ends as they stand after this call.
			axis.CoerceValue(MaximumProperty);
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				axis.UC = axis.ETB(axis.m_dMinimum);
			}
			if (axis.m_bKeepDivCount)
			{
				// Keeping the division count spreads the new range over it: 0..10 with 5 divisions
				// gives 2 per division, and moving the minimum to -10 gives 4.
				axis.m_dMajorDivMagnitude = (axis.m_dMaximum - axis.m_dMinimum) / axis.m_iMajorDivCount;
				axis.SetCurrentValue(MajorDivProperty, axis.m_dMajorDivMagnitude);
			}
			else
			{
				// Keeping the division size instead recounts divisions, truncating and never going
				// below 1: a range of 7 at 2 per division gives 3, a range of 1 gives 1.
				int iNewDivCount = (int)((axis.m_dMaximum - axis.m_dMinimum) / axis.m_dMajorDivMagnitude);
				if (iNewDivCount < 1)
					iNewDivCount = 1;
				axis.m_iMajorDivCount = iNewDivCount;
				axis.SetCurrentValue(MajorDivCountProperty, axis.m_iMajorDivCount);
			}
			axis.DD = axis.m_dMinimum;
			bool changed = false;
			// The flag goes in as ATB's cancel argument; a RangeChanged handler that sets its
			// cancelRendering parameter adds 32768 to the flags.
			axis.ATB(ref changed);
			uint flags = 0;
			if (changed)
				flags |= 32768;
			// X and Y axes pass 128 and 131072, 3D axes 2048 and 131072; only X axes then call
			// BGC, and only when the requested value is above the minimum finally stored.
			if (axis is AxisX)
			{
				flags |= 128;
				flags |= 131072;
				axis.FQB(flags);
				if (value > axis.m_dMinimum)
					((AxisX)axis).BGC();
			}
			else if (axis is AxisY)
			{
				flags |= 128;
				flags |= 131072;
				axis.FQB(flags);
			}
			else if (axis is Axis3DBase)
			{
				flags |= 2048;
				flags |= 131072;
				axis.FQB(flags);
			}

		}

		/// <summary>Gets or sets minimum axis value.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets minimum axis value. This is a dependency property.")]
		public double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(0.0,
									 MinimumChanged,
									 MinimumCoerceValue
			));

		#endregion

		#region Maximum

		/// <summary>
		/// Same sequence as MinimumChanged for the upper end: NaN becomes 0, TC is updated on
		/// logarithmic axes, the division size or count is re-derived, ED takes the stored maximum
		/// and handlers run through ATB.
		/// </summary>
		private static void MaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dMaximum == value)
				return;
			if (Double.IsNegativeInfinity(value))
				value = Double.MinValue;
			else if (Double.IsPositiveInfinity(value))
				value = Double.MaxValue;
			else if (Double.IsNaN(value))
				value = 0d;
			axis.CD = 0;
			axis.m_dMaximum = value;
			if (axis.m_scaleType == ScaleType.Logarithmic)
				axis.TC = axis.ETB(axis.m_dMaximum);
			if (axis.m_bKeepDivCount)
			{
				axis.m_dMajorDivMagnitude = (axis.m_dMaximum - axis.m_dMinimum) / axis.m_iMajorDivCount;
				axis.SetCurrentValue(MajorDivProperty, axis.m_dMajorDivMagnitude);
			}
			else
			{
				int iNewDivCount = (int)((axis.m_dMaximum - axis.m_dMinimum) / axis.m_dMajorDivMagnitude);
				if (iNewDivCount < 1)
					iNewDivCount = 1;
				axis.m_iMajorDivCount = iNewDivCount;
				axis.SetCurrentValue(MajorDivCountProperty, axis.m_iMajorDivCount);
			}
			axis.ED = axis.m_dMaximum;
			bool changed = false;
			axis.ATB(ref changed);
			uint flags = 0;
			if (changed)
				flags |= 32768;
			if (axis is AxisX)
			{
				flags |= 128;
				flags |= 131072;
				axis.FQB(flags);
				if (value > axis.m_dMinimum)
					((AxisX)axis).BGC();
			}
			else if (axis is AxisY)
			{
				flags |= 128;
				flags |= 131072;
				axis.FQB(flags);
			}
			else if (axis is Axis3DBase)
			{
				flags |= 2048;
				flags |= 131072;
				axis.FQB(flags);
			}
		}

		/// <summary>Gets or sets maximum axis value.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "10")]
		[Description("Gets or sets maximum axis value. This is a dependency property.")]
		public double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(10.0,
									 MaximumChanged,
									 MaximumCoerceValue
			));
		#endregion

		#region LogZeroClamp
		/// <summary>
		/// The validate callback rejects 0 and negative clamps with an exception, so ETB never
		/// clamps to a value that is not positive. Changing the clamp does not recompute UC, TC or
		/// the minimum here.
		/// </summary>
		private static void LogZeroClampChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dZeroLogClamp == value)
				return;
			axis.m_dZeroLogClamp = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets zero clamp value. Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "1E-50")]
		[Description("Gets or sets zero clamp value. Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that. This is a dependency property.")]
		public double LogZeroClamp
		{
			set { SetValue(LogZeroClampProperty, value); }
			get { return (double)GetValue(LogZeroClampProperty); }
		}

		public static readonly DependencyProperty LogZeroClampProperty =
			DependencyProperty.Register("LogZeroClamp",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(1e-50,
									 LogZeroClampChanged),
								 PropertyValueConditionInvalidate
			);

		#endregion

		#region ScaleType
		/// <summary>
		/// A scrolling X axis refuses logarithmic scale with an exception. On a logarithmic axis a
		/// minimum at or below the zero clamp is raised to it and both log limits are recomputed;
		/// with the default 0..10 in base 10 the minimum becomes 1e-50, UC -50 and TC 1.
		/// </summary>
		private static void ScaleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			ScaleType value = (ScaleType)e.NewValue;
			if (axis.m_scaleType == value)
				return;
			axis.CD = 0;
			axis.m_scaleType = value;
			if (axis is AxisX)
			{
				AxisX axisX = (AxisX)axis;
				if (axisX.m_enumScrollMode != XAxisScrollMode.None && axis.m_scaleType == ScaleType.Logarithmic)
					throw new Exception("Logarithmic X axis cannot be scrolled!");
			}
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				if (axis.m_dMinimum <= axis.m_dZeroLogClamp)
				{
					axis.m_dMinimum = axis.m_dZeroLogClamp;
					axis.SetCurrentValue(MinimumProperty, axis.m_dMinimum);
				}
				axis.UC = axis.ETB(axis.m_dMinimum);
				axis.TC = axis.ETB(axis.m_dMaximum);
			}
			// 131200 is 128 | 131072 and 133120 is 2048 | 131072, the same flags MinimumChanged
			// passes for each axis kind.
			if (axis is AxisX)
				axis.FQB(131200);
			else if (axis is AxisY)
				axis.FQB(131200);
			else if (axis is Axis3DBase)
				axis.FQB(133120);
		}

		/// <summary>Gets or sets axis scale type.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(ScaleType), "Linear")]
		[Description("Gets or sets axis scale type. This is a dependency property.")]
		public ScaleType ScaleType
		{
			get { return (ScaleType)GetValue(ScaleTypeProperty); }
			set { SetValue(ScaleTypeProperty, value); }
		}

		public static readonly DependencyProperty ScaleTypeProperty = DependencyProperty.Register("ScaleType",
								 typeof(ScaleType),
								 typeof(AxisBase),
								 new PropertyMetadata(ScaleType.Linear,
									 ScaleTypeChanged
			));

		#endregion

		#region LogBase
		/// <summary>
		/// The base is validated to be at least 1 and then coerced above 1, so 1 itself becomes 1.1
		/// and Math.Log never gets base 1. On logarithmic axes TC and UC are recomputed in the new
		/// base while the minimum and maximum keep their values.
		/// </summary>
		private static void LogBaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dLogBase == value)
				return;
			axis.CD = 0;
			axis.m_dLogBase = value;
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				axis.TC = axis.ETB(axis.m_dMaximum);
				axis.UC = axis.ETB(axis.m_dMinimum);
			}
			if (axis is AxisX)
				axis.FQB(131200);
			else if (axis is AxisY)
				axis.FQB(131200);
			else if (axis is Axis3DBase)
				axis.FQB(133120);
		}

		/// <summary>Gets or sets logarithmic base. Applies only when ScaleType is set to Logarithmic.
		/// This is a dependency property.</summary>
		[Description("Gets or sets logarithmic base. Applies only when ScaleType is set to Logarithmic. This is a dependency property.")]
		[DefaultValue(typeof(double), "10")]
		public double LogBase
		{
			set { SetValue(LogBaseProperty, value); }
			get { return (double)GetValue(LogBaseProperty); }
		}

		public static readonly DependencyProperty LogBaseProperty = DependencyProperty.Register("LogBase",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(10.0,
									 LogBaseChanged,
									 LogBaseCoerceValue),
								 PropertyValueConditionLogBase
			);

		#endregion

		#region Visible
		private static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bVisible == value)
				return;
			axis.m_bVisible = value;
			// A hidden axis drops the rectangles it was last drawn in (the frame skips it), so the mouse no longer finds it there.
			axis.UOB();
			axis.FQB(2);
		}

		/// <summary>Gets or sets axis visibility.
		/// This is a dependency property.</summary>
		[Description("Gets or sets axis visibility. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Visible
		{
			set { SetValue(VisibleProperty, value); }
			get { return (bool)GetValue(VisibleProperty); }
		}

		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(true,
									 VisibleChanged
			));

		#endregion

		#region AutoDivSpacing
		/// <summary>
		/// UOB re-sorts the custom ticks (only when they are enabled) before FQB;
		/// AutoDivSeparationPercent, AutoFormatLabels, LabelsVisible, both division counts,
		/// ValueType and LabelsNumberFormat follow the same order.
		/// </summary>
		private static void AutoDivSpacingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bAutoDivSpacing == value)
				return;
			axis.m_bAutoDivSpacing = value;
			axis.CD = 0;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets automatic division spacing.
		/// This is a dependency property.</summary>
		[DefaultValue(true)]
		[Description("Gets or sets automatic division spacing. This is a dependency property.")]
		public bool AutoDivSpacing
		{
			get { return (bool)GetValue(AutoDivSpacingProperty); }
			set { SetValue(AutoDivSpacingProperty, value); }
		}

		public static readonly DependencyProperty AutoDivSpacingProperty = DependencyProperty.Register("AutoDivSpacing",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(true,
									 AutoDivSpacingChanged
			));

		#endregion

		#region AutoDivSeparationPercent
		private static void AutoDivSeparationPercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dAutoDivSpacePercent == value)
				return;
			axis.m_dAutoDivSpacePercent = value;
			axis.CD = 0;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels gap in percents of their height when AutoDivSpacing is enabled.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "50")]
		[Description("Gets or sets labels gap in percents of their height when AutoDivSpacing is enabled. This is a dependency property.")]
		public double AutoDivSeparationPercent
		{
			get { return (double)GetValue(AutoDivSeparationPercentProperty); }
			set { SetValue(AutoDivSeparationPercentProperty, value); }
		}

		public static readonly DependencyProperty AutoDivSeparationPercentProperty =
			DependencyProperty.Register("AutoDivSeparationPercent",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(50.0,
									 AutoDivSeparationPercentChanged
			));
		#endregion

		#region AutoFormatLabels
		private static void AutoFormatLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bAutoFormatLabels == value)
				return;
			axis.CD = 0;
			axis.m_bAutoFormatLabels = value;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets if automatically determines number of decimals or time format.
		/// This is a dependency property.</summary>
		[DefaultValue(true)]
		[Description("Gets or sets if automatically determines number of decimals or time format. This is a dependency property.")]
		public bool AutoFormatLabels
		{
			get { return (bool)GetValue(AutoFormatLabelsProperty); }
			set { SetValue(AutoFormatLabelsProperty, value); }
		}

		public static readonly DependencyProperty AutoFormatLabelsProperty =
			DependencyProperty.Register("AutoFormatLabels",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(true,
									 AutoFormatLabelsChanged
			));
		#endregion

		#region AxisColor
		/// <summary>
		/// The WPF color is converted to a System.Drawing color before comparison and storage, as
		/// in LabelsColorChanged.
		/// </summary>
		private static void AxisColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			d::Color value = ConversionRoutines.B((m::Media.Color)e.NewValue);
			if (axis.m_axisColor == value)
				return;
			axis.m_axisColor = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets axis line color.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(m::Media.Color), "Black")]
		[Description("Gets or sets axis line color. This is a dependency property.")]
		public m::Media.Color AxisColor
		{
			get { return (m::Media.Color)GetValue(AxisColorProperty); }
			set { SetValue(AxisColorProperty, value); }
		}

		public static readonly DependencyProperty AxisColorProperty = DependencyProperty.Register("AxisColor",
								 typeof(m::Media.Color),
								 typeof(AxisBase),
								 new PropertyMetadata(m::Media.Colors.Black,
									 AxisColorChanged
			));
		#endregion

		#region AxisThickness
		/// <summary>
		/// Negative thickness is rejected by the validate callback before coercion. FQB gets 2
		/// here, as it does from the Visible, LabelTicksGap, MajorDivTickStyle and LabelsFont
		/// callbacks, while most other settings pass 0.
		/// </summary>
		private static void AxisThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dAxisThickness == value)
				return;
			axis.m_dAxisThickness = value;
			axis.UOB();
			axis.FQB(2);
		}

		/// <summary>Gets or sets thickness of the axis line.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "3")]
		[Description("Gets or sets thickness of the axis line. This is a dependency property.")]
		public double AxisThickness
		{
			get { return (double)GetValue(AxisThicknessProperty); }
			set { SetValue(AxisThicknessProperty, value); }
		}

		public static readonly DependencyProperty AxisThicknessProperty = DependencyProperty.Register("AxisThickness",
								 typeof(double), typeof(AxisBase),
								 new PropertyMetadata(3.0,
									 AxisThicknessChanged,
									 AxisThicknessCoerceValue),
								 PropertyValueConditionThickness
			);

		#endregion

		#region LabelTicksGap
		private static void LabelTicksGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iLabelTickGap == value)
				return;
			axis.m_iLabelTickGap = value;
			axis.UOB();
			axis.FQB(2);
		}

		/// <summary>Gets or sets gap between labels and ticks.
		/// This is a dependency property.</summary>
		[DefaultValue(5)]
		[Description("Gets or sets gap between labels and ticks. This is a dependency property.")]
		public int LabelTicksGap
		{
			get { return (int)GetValue(LabelTicksGapProperty); }
			set { SetValue(LabelTicksGapProperty, value); }
		}

		public static readonly DependencyProperty LabelTicksGapProperty = DependencyProperty.Register("LabelTicksGap",
								 typeof(int),
								 typeof(AxisBase),
								 new PropertyMetadata(5,
									 LabelTicksGapChanged,
									 LabelTicksGapCoerceValue),
								 PropertyValueConditionLabelGap
			);
		#endregion

		#region LabelsVisible
		private static void LabelsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bLabelsVisible == value)
				return;
			axis.m_bLabelsVisible = value;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels visibility.
		/// This is a dependency property.</summary>
		[Description("Gets or sets labels visibility. This is a dependency property.")]
		[DefaultValue(true)]
		public bool LabelsVisible
		{
			get { return (bool)GetValue(LabelsVisibleProperty); }
			set { SetValue(LabelsVisibleProperty, value); }
		}

		public static readonly DependencyProperty LabelsVisibleProperty = DependencyProperty.Register("LabelsVisible",
								 typeof(bool),
								 typeof(AxisBase),
								 new PropertyMetadata(true,
									 LabelsVisibleChanged
			));

		#endregion

		#region MajorDivTickStyle
		/// <summary>
		/// SetMajorTickStyle stores the style and makes this axis its owner; a null style is stored
		/// as it is. Later changes relayed by an AxisTickStyle get flag 2 added in
		/// ChildPropertyChanged.
		/// </summary>
		private static void MajorDivTickStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			AxisTickStyle value = (AxisTickStyle)e.NewValue;
			if (axis.m_majorTickStyle == value)
				return;
			axis.SetMajorTickStyle(value);
			axis.FQB(2);
		}

		/// <summary>Gets or sets major division ticks style.
		/// This is a dependency property.</summary>
		[Description("Gets or sets major division ticks style. This is a dependency property.")]
		public AxisTickStyle MajorDivTickStyle
		{
			get { return (AxisTickStyle)GetValue(MajorDivTickStyleProperty); }
			set { SetValue(MajorDivTickStyleProperty, value); }
		}

		public static readonly DependencyProperty MajorDivTickStyleProperty =
			DependencyProperty.Register("MajorDivTickStyle", typeof(AxisTickStyle), typeof(AxisBase),
									new PropertyMetadata(null,
										 MajorDivTickStyleChanged
			));

		#endregion

		#region MinorDivTickStyle
		private static void MinorDivTickStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			AxisTickStyle value = (AxisTickStyle)e.NewValue;
			if (axis.m_minorTickStyle == value)
				return;
			axis.SetMinorTickStyle(value);
			axis.FQB(0);
		}

		/// <summary>Gets or sets minor division ticks style.
		/// This is a dependency property.</summary>
		[Description("Gets or sets minor division ticks style. This is a dependency property.")]
		public AxisTickStyle MinorDivTickStyle
		{
			get { return (AxisTickStyle)GetValue(MinorDivTickStyleProperty); }
			set { SetValue(MinorDivTickStyleProperty, value); }
		}

		public static readonly DependencyProperty MinorDivTickStyleProperty =
			DependencyProperty.Register("MinorDivTickStyle", typeof(AxisTickStyle), typeof(AxisBase),
									new PropertyMetadata(null,
										 MinorDivTickStyleChanged
			));

		#endregion

		#region MajorDiv
		/// <summary>
		/// With KeepDivCount set, a new division size scales both range ends by new/old so the
		/// count stays: 0..10 at 2 per division set to 4 gives 0..20 with 5 divisions. Without it
		/// the count is recomputed from the range, truncated and at least 1. MajorDivCoerceValue
		/// keeps the sizes positive, so the ratio never divides by zero.
		/// </summary>
		private static void MajorDivChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dMajorDivMagnitude == value)
				return;
			axis.CD = 0;
			double previous = axis.m_dMajorDivMagnitude;
			axis.m_dMajorDivMagnitude = value;
			if (axis.m_bKeepDivCount)
			{
				// The maximum is written first, field and property, so that the Minimum setter's
				// coercion compares the scaled minimum with the scaled maximum; MinimumChanged
				// then derives the division size from the new range and the kept count.
				axis.m_dMaximum = axis.m_dMajorDivMagnitude / previous * axis.m_dMaximum;
				axis.SetCurrentValue(MaximumProperty, axis.m_dMaximum);
				axis.Minimum = axis.m_dMajorDivMagnitude / previous * axis.m_dMinimum;
			}
			else
			{
				int iNewDivCount = (int)((axis.m_dMaximum - axis.m_dMinimum) / axis.m_dMajorDivMagnitude);
				if (iNewDivCount < 1)
					iNewDivCount = 1;
				axis.m_iMajorDivCount = iNewDivCount;
				axis.SetCurrentValue(MajorDivCountProperty, axis.m_iMajorDivCount);
				axis.FQB(0);
			}
			axis.UOB();
		}

		/// <summary>Gets or sets major tick interval (units / div).
		/// This is a dependency property.</summary>
		[Description("Gets or sets major tick interval (units / div). This is a dependency property.")]
		[DefaultValue(typeof(double), "1")]
		public double MajorDiv
		{
			get { return (double)GetValue(MajorDivProperty); }
			set { SetValue(MajorDivProperty, value); }
		}

		public static readonly DependencyProperty MajorDivProperty = DependencyProperty.Register("MajorDiv",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(1.0,
									 MajorDivChanged,
									 MajorDivCoerceValue
			));
		#endregion

		#region MajorDivCount
		/// <summary>
		/// Sets the division size to range / count, e.g. 0..10 in 4 divisions gives 2.5. The count
		/// is validated above 0 and coerced to at least 1, so this never divides by zero.
		/// </summary>
		private static void MajorDivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iMajorDivCount == value)
				return;
			axis.CD = 0;
			axis.m_iMajorDivCount = value;
			axis.m_dMajorDivMagnitude = (axis.m_dMaximum - axis.m_dMinimum) / axis.m_iMajorDivCount;
			axis.SetCurrentValue(MajorDivProperty, axis.m_dMajorDivMagnitude);
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets major division count.
		/// This is a dependency property.</summary>
		[DefaultValue(5)]
		[Description("Gets or sets major division count. This is a dependency property.")]
		public int MajorDivCount
		{
			get { return (int)GetValue(MajorDivCountProperty); }
			set { SetValue(MajorDivCountProperty, value); }
		}

		public static readonly DependencyProperty MajorDivCountProperty = DependencyProperty.Register("MajorDivCount",
								 typeof(int), typeof(AxisBase),
								 new PropertyMetadata(5,
									 MajorDivCountChanged,
									 MajorDivCountCoerceValue),
								 PropertyValueConditionDivisions
			);
		#endregion

		#region MinorDivCount
		private static void MinorDivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iMinorDivCount == value)
				return;
			axis.m_iMinorDivCount = value;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets minor division count. The count of divisions inside a major division.
		/// This is a dependency property.</summary>
		[DefaultValue(5)]
		[Description("Gets or sets minor division count. The count of divisions inside a major division. This is a dependency property.")]
		public int MinorDivCount
		{
			get { return (int)GetValue(MinorDivCountProperty); }
			set { SetValue(MinorDivCountProperty, value); }
		}

		public static readonly DependencyProperty MinorDivCountProperty = DependencyProperty.Register("MinorDivCount",
								 typeof(int), typeof(AxisBase),
								 new PropertyMetadata(5,
									 MinorDivCountChanged,
									 MinorDivCountCoerceValue),
								 PropertyValueConditionDivisions
			);
		#endregion

		#region ValueType
		private static void ValueTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			AxisValueType value = (AxisValueType)e.NewValue;
			if (axis.m_valueType == value)
				return;
			axis.CD = 0;
			axis.m_valueType = value;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets value type: time, numeric or coordinates.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(AxisValueType), "Time")]
		[Description("Gets or sets value type: time, numeric or coordinates. This is a dependency property.")]
		public AxisValueType ValueType
		{
			set { SetValue(ValueTypeProperty, value); }
			get { return (AxisValueType)GetValue(ValueTypeProperty); }
		}

		public static readonly DependencyProperty ValueTypeProperty =
			DependencyProperty.Register("ValueType", typeof(AxisValueType),
									typeof(AxisBase),
									new PropertyMetadata(AxisValueType.Time,
										ValueTypeChanged
			));
		#endregion

		#region LabelsNumberFormat
		/// <summary>
		/// FormatAxisValue takes the number and time formats as arguments and reads neither
		/// m_strLabelsNumberFormat nor m_strLabelsTimeFormat itself.
		/// </summary>
		private static void LabelsNumberFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			string value = (string)e.NewValue;
			if (axis.m_strLabelsNumberFormat == value)
				return;
			axis.CD = 0;
			axis.m_strLabelsNumberFormat = value;
			axis.UOB();
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels number format, used when ValueType is 'Number'.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(string), "0.0")]
		[Description("Gets or sets labels number format, used when ValueType is \'Number\'. This is a dependency property.")]
		public string LabelsNumberFormat
		{
			get { return (string)GetValue(LabelsNumberFormatProperty); }
			set { SetValue(LabelsNumberFormatProperty, value); }
		}

		public static readonly DependencyProperty LabelsNumberFormatProperty =
			DependencyProperty.Register("LabelsNumberFormat",
								 typeof(string),
								 typeof(AxisBase),
								 new PropertyMetadata("0.0",
											LabelsNumberFormatChanged
								 ));
		#endregion

		#region LabelsTimeFormat
		private static void LabelsTimeFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			string value = (string)e.NewValue;
			if (axis.m_strLabelsTimeFormat == value)
				return;
			axis.CD = 0;
			axis.m_strLabelsTimeFormat = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels number format, used when ValueType is 'Time'.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(string), "HH:mm:ss")]
		[Description("Gets or sets labels number format, used when ValueType is \'Time\'. This is a dependency property.")]
		public string LabelsTimeFormat
		{
			get { return (string)GetValue(LabelsTimeFormatProperty); }
			set { SetValue(LabelsTimeFormatProperty, value); }
		}

		public static readonly DependencyProperty LabelsTimeFormatProperty =
			DependencyProperty.Register("LabelsTimeFormat", typeof(string), typeof(AxisBase),
											new PropertyMetadata("HH:mm:ss",
												LabelsTimeFormatChanged
											));
		#endregion

		#region DateOriginDay
		/// <summary>
		/// Only BD changes: m_dMinimum and m_dMaximum keep their seconds, so the same range now
		/// starts at a different date. The month and year callbacks work the same way.
		/// </summary>
		private static void DateOriginDayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iDateOriginDay == value)
				return;
			axis.m_iDateOriginDay = value;
			axis.UpdateDateOrigin();
			axis.FQB(0);
		}

		/// <summary>Gets or sets Date origin day. Keep this as close as possible to your actual first date.
		/// This is a dependency property.</summary>
		[DefaultValue(1)]
		[Description("Gets or sets Date origin day. Keep this as close as possible to your actual first date. This is a dependency property.")]
		public int DateOriginDay
		{
			set { SetValue(DateOriginDayProperty, value); }
			get { return (int)GetValue(DateOriginDayProperty); }
		}

		public static readonly DependencyProperty DateOriginDayProperty =
			DependencyProperty.Register("DateOriginDay", typeof(int), typeof(AxisBase),
								 new PropertyMetadata(1,
									 DateOriginDayChanged,
									 DateOriginDayCoerceValue),
								 PropertyValueConditionDays
			);
		#endregion

		#region DateOriginMonth
		private static void DateOriginMonthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iDateOriginMonths == value)
				return;
			axis.m_iDateOriginMonths = value;
			axis.UpdateDateOrigin();
			axis.FQB(0);
		}

		/// <summary>Gets or sets date origin month. Keep this as close as possible to your actual first date.
		/// This is a dependency property.</summary>
		[DefaultValue(1)]
		[Description("Gets or sets date origin month. Keep this as close as possible to your actual first date. This is a dependency property.")]
		public int DateOriginMonth
		{
			set { SetValue(DateOriginMonthProperty, value); }
			get { return (int)GetValue(DateOriginMonthProperty); }
		}

		public static readonly DependencyProperty DateOriginMonthProperty =
			DependencyProperty.Register("DateOriginMonth", typeof(int), typeof(AxisBase),
								 new PropertyMetadata(1,
									 DateOriginMonthChanged,
									 DateOriginMonthCoerceValue),
								 PropertyValueConditionMonths
			);
		#endregion

		#region DateOriginYear
		private static void DateOriginYearChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			int value = (int)e.NewValue;
			if (axis.m_iDateOriginYears == value)
				return;
			axis.m_iDateOriginYears = value;
			axis.UpdateDateOrigin();
			axis.FQB(0);
		}

		/// <summary>Gets or sets date origin year. Keep this as close as possible to your actual first date.
		/// This is a dependency property.</summary>
		[Description("Gets or sets date origin year. Keep this as close as possible to your actual first date. This is a dependency property.")]
		[DefaultValue(2010)]
		public int DateOriginYear
		{
			set { SetValue(DateOriginYearProperty, value); }
			get { return (int)GetValue(DateOriginYearProperty); }
		}

		public static readonly DependencyProperty DateOriginYearProperty =
			DependencyProperty.Register("DateOriginYear", typeof(int), typeof(AxisBase),
								 new PropertyMetadata(2010,
									 DateOriginYearChanged,
									 DateOriginYearCoerceValue),
								 PropertyValueConditionYears
			);
		#endregion

		#region KeepDivCountOnRangeChange
		/// <summary>
		/// CoerceValue re-runs MajorDivCoerceValue on the current division size. Turning
		/// KeepDivCount on also turns off snapping to divisions during mouse drags on XY axes, in
		/// both field and property.
		/// </summary>
		private static void KeepDivCountOnRangeChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			bool value = (bool)e.NewValue;
			if (axis.m_bKeepDivCount == value)
				return;
			axis.CD = 0;
			axis.m_bKeepDivCount = value;
			axis.CoerceValue(MajorDivProperty);
			if (axis.m_bKeepDivCount && axis is AxisXYBase)
			{
				AxisXYBase axisXY = axis as AxisXYBase;
				axisXY.m_bMouseDragSnapToDiv = false;
				axisXY.SetCurrentValue(AxisXYBase.MouseDragSnapToDivProperty, false);
			}
			axis.FQB(0);
		}

		/// <summary>Gets or sets if division count prefer magnitude.
		/// This is a dependency property.</summary>
		[Description("Gets or sets if division count prefer magnitude. This is a dependency property.")]
		[DefaultValue(true)]
		public bool KeepDivCountOnRangeChange
		{
			get { return (bool)GetValue(KeepDivCountOnRangeChangeProperty); }
			set { SetValue(KeepDivCountOnRangeChangeProperty, value); }
		}

		public static readonly DependencyProperty KeepDivCountOnRangeChangeProperty =
			DependencyProperty.Register("KeepDivCountOnRangeChange", typeof(bool), typeof(AxisBase),
								 new PropertyMetadata(true,
									 KeepDivCountOnRangeChangeChanged
			));
		#endregion

		#region MajorGrid
		/// <summary>
		/// SetMajorGrid stores the options, resets CD and makes this axis their owner; null is
		/// stored as it is.
		/// </summary>
		private static void MajorGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			GridOptions value = (GridOptions)e.NewValue;
			if (axis.m_majorGrid == value)
				return;
			axis.SetMajorGrid(value);
			axis.FQB(0);
		}

		/// <summary>Gets or sets grid at major divisions.
		/// This is a dependency property.</summary>
		[Description("Gets or sets grid at major divisions. This is a dependency property.")]
		public GridOptions MajorGrid
		{
			get { return (GridOptions)GetValue(MajorGridProperty); }
			set { SetValue(MajorGridProperty, value); }
		}

		public static readonly DependencyProperty MajorGridProperty = DependencyProperty.Register("MajorGrid",
								 typeof(GridOptions),
								 typeof(AxisBase),
								 new PropertyMetadata(null,
									 MajorGridChanged
			));
		#endregion

		#region MinorGrid
		private static void MinorGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			GridOptions value = (GridOptions)e.NewValue;
			if (axis.m_minorGrid == value)
				return;
			axis.SetMinorGrid(value);
			axis.FQB(0);
		}

		/// <summary>Gets or sets grid at minor divisions.
		/// This is a dependency property.</summary>
		[Description("Gets or sets grid at minor divisions. This is a dependency property.")]
		public GridOptions MinorGrid
		{
			get { return (GridOptions)GetValue(MinorGridProperty); }
			set { SetValue(MinorGridProperty, value); }
		}

		public static readonly DependencyProperty MinorGridProperty = DependencyProperty.Register("MinorGrid",
								 typeof(GridOptions),
								 typeof(AxisBase),
								 new PropertyMetadata(null,
									 MinorGridChanged
			));
		#endregion

		#region LabelsFont
		/// <summary>
		/// The axis takes ownership of a labels font: the previous one is disposed before the new
		/// one is stored, unless the same non-null font is set again, which returns at once.
		/// Setting null disposes the old font and leaves none.
		/// </summary>
		private static void LabelsFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			WpfFont value = (WpfFont)e.NewValue;
			if (axis.m_labelsFont == value && value != null)
				return;
			axis.CD = 0;
			if (axis.m_labelsFont != null)
				axis.m_labelsFont.Dispose();
			axis.m_labelsFont = value;
			// QC is measured only when B and its m_rd exist and a font is set, calling VLD first
			// when m_fontWinforms is null. Y axes take the value from FAD; other axes use the
			// height of c_strLabelHeightText in the font.
			if (axis.B != null && axis.B.m_rd != null && axis.m_labelsFont != null)
			{
				if (axis.m_labelsFont.m_fontWinforms == null)
				{
					axis.m_labelsFont.VLD();
				}
				if (axis is AxisY)
					axis.QC = ((AxisY)axis).FAD(true);
				else
					axis.QC = axis.B.m_rd.FJ(c_strLabelHeightText, axis.m_labelsFont.m_fontWinforms).Height;
			}
			axis.FQB(2);
		}

		/// <summary>Gets or sets labels font.
		/// This is a dependency property.</summary>
		[Description("Gets or sets labels font. This is a dependency property.")]
		public WpfFont LabelsFont
		{
			get { return (WpfFont)GetValue(LabelsFontProperty); }
			set { SetValue(LabelsFontProperty, value); }
		}

		public static readonly DependencyProperty LabelsFontProperty = DependencyProperty.Register("LabelsFont",
								 typeof(WpfFont),
								 typeof(AxisBase),
								 new PropertyMetadata(null,
									 LabelsFontChanged
			));

		#endregion

		#region LabelsAngle
		private static void LabelsAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			double value = (double)e.NewValue;
			if (axis.m_dLabelsAngle == value)
				return;
			axis.CD = 0;
			axis.m_dLabelsAngle = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels rotation angle, in degrees.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets labels rotation angle, in degrees. This is a dependency property.")]
		public double LabelsAngle
		{
			get { return (double)GetValue(LabelsAngleProperty); }
			set { SetValue(LabelsAngleProperty, value); }
		}

		public static readonly DependencyProperty LabelsAngleProperty = DependencyProperty.Register("LabelsAngle",
								 typeof(double),
								 typeof(AxisBase),
								 new PropertyMetadata(0.0,
									 LabelsAngleChanged
			));
		#endregion

		#region LabelsColor
		private static void LabelsColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			d::Color value = ConversionRoutines.B((m::Media.Color)e.NewValue);
			if (axis.m_labelsFontColor == value)
				return;
			axis.m_labelsFontColor = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets labels color.
		/// This is a dependency property.</summary>
		[DefaultValue(typeof(m::Media.Color), "White")]
		[Description("Gets or sets labels color. This is a dependency property.")]
		public m::Media.Color LabelsColor
		{
			get { return (m::Media.Color)GetValue(LabelsColorProperty); }
			set { SetValue(LabelsColorProperty, value); }
		}

		public static readonly DependencyProperty LabelsColorProperty = DependencyProperty.Register("LabelsColor",
								 typeof(m::Media.Color),
								 typeof(AxisBase),
								 new PropertyMetadata(ConversionRoutines.A(DefaultColors.MB),
									 LabelsColorChanged
			));

		#endregion

		#region LogLabelsType
		/// <summary>
		/// FormatAxisValue uses this only on logarithmic axes with base 10 (Log10Exponential) or
		/// base e (LogE_MultiplesOfNeper); other combinations fall through to the value-type
		/// formatting.
		/// </summary>
		private static void LogLabelsTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var axis = (AxisBase)d;
			LogLabelsType value = (LogLabelsType)e.NewValue;
			if (axis.m_logLabelsType == value)
				return;
			axis.CD = 0;
			axis.m_logLabelsType = value;
			axis.FQB(0);
		}

		/// <summary>Gets or sets logarithmic axis labels special formatting type.
		/// This is a dependency property.</summary>
		[Description("Gets or sets logarithmic axis labels special formatting type. This is a dependency property.")]
		[DefaultValue(typeof(LogLabelsType), "Regular")]
		public LogLabelsType LogLabelsType
		{
			set { SetValue(LogLabelsTypeProperty, value); }
			get { return (LogLabelsType)GetValue(LogLabelsTypeProperty); }
		}

		public static readonly DependencyProperty LogLabelsTypeProperty = DependencyProperty.Register("LogLabelsType",
								 typeof(LogLabelsType), typeof(AxisBase),
								 new PropertyMetadata(LogLabelsType.Regular,
									 LogLabelsTypeChanged
			));
		#endregion

		#region Conditions
		/// <summary>
		/// Validate callbacks run before coercion; when one returns false WPF throws an
		/// ArgumentException and the property keeps its old value. This one accepts only positive
		/// doubles, for LogZeroClamp.
		/// </summary>
		static bool PropertyValueConditionInvalidate(object value)
		{
			if (value is double)
			{
				double number = (double)value;
				if (0 < number)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts 1 and above; LogBaseCoerceValue then turns exactly 1 into 1.1.
		/// </summary>
		static bool PropertyValueConditionLogBase(object value)
		{
			if (value is double)
			{
				double number = (double)value;
				if (1 <= number)
					return true;
			}
			return false;
		}

		static bool PropertyValueConditionThickness(object value)
		{
			if (value is double)
			{
				double number = (double)value;
				if (0 <= number)
					return true;
			}
			return false;
		}

		static bool PropertyValueConditionLabelGap(object value)
		{
			if (value is int)
			{
				int number = (int)value;
				if (0 <= number)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Used by both MajorDivCount and MinorDivCount; 0 and negative counts fail here before
		/// their coercion to 1 is reached.
		/// </summary>
		static bool PropertyValueConditionDivisions(object value)
		{
			if (value is int)
			{
				int number = (int)value;
				if (0 < number)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks 1..31 regardless of the month.
		/// </summary>
		static bool PropertyValueConditionDays(object value)
		{
			if (value is int)
			{
				int number = (int)value;
				if (1 <= number && number <= 31)
					return true;
			}
			return false;
		}

		static bool PropertyValueConditionMonths(object value)
		{
			if (value is int)
			{
				int number = (int)value;
				if (1 <= number && number <= 12)
					return true;
			}
			return false;
		}

		static bool PropertyValueConditionYears(object value)
		{
			if (value is int)
			{
				int number = (int)value;
				if (0 <= number)//e.g.2012
					return true;
			}
			return false;
		}

		#endregion

		#region CoerceValues
		/// <summary>
		/// Coerces a requested minimum: infinities become the extreme finite doubles, the value
		/// stays at least cdMinRange below the maximum and, on logarithmic axes, at or above the
		/// zero clamp. If the span to the maximum overflows to infinity both ends are halved, which
		/// writes m_dMaximum directly without touching the Maximum property; Double.MinValue
		/// against Double.MaxValue becomes half of each.
		/// </summary>
		internal static object MinimumCoerceValue(DependencyObject d, object baseValue)
		{
			var axis = (AxisBase)d;
			double value = (double)baseValue;
			if (Double.IsNegativeInfinity(value))
				value = Double.MinValue;
			else if (Double.IsPositiveInfinity(value))
				value = Double.MaxValue;
			// Requesting 12 with a maximum of 10 gives 10 - 1e-300, which rounds to 10; the
			// equality test below then lets RSB move the minimum to 10 - 1e-11.
			if (value > axis.m_dMaximum - cdMinRange)
				value = axis.m_dMaximum - cdMinRange; // Prevent exceptions //
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				if (value < axis.m_dZeroLogClamp)
					value = axis.m_dZeroLogClamp;
			}
			if (value == axis.m_dMaximum)
				RSB(ref value, ref axis.m_dMaximum, false);
			if (Double.IsInfinity(axis.m_dMaximum - value))
			{
				value /= 2;
				axis.m_dMaximum /= 2;
			}
			return value;
		}

		/// <summary>
		/// Mirror of MinimumCoerceValue for the upper end. Here RSB raises the maximum: a request
		/// of 500 against a minimum of 1000 is first pulled up to 1000, then moved to 1000 + 1e-9.
		/// Halving for an infinite span writes m_dMinimum directly.
		/// </summary>
		internal static object MaximumCoerceValue(DependencyObject d, object baseValue)
		{
			var axis = (AxisBase)d;
			double value = (double)baseValue;
			if (Double.IsNegativeInfinity(value))
				value = Double.MinValue;
			else if (Double.IsPositiveInfinity(value))
				value = Double.MaxValue;
			if (value < axis.m_dMinimum + cdMinRange)
				value = axis.m_dMinimum + cdMinRange; // Prevent exceptions //
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				if (value < axis.m_dZeroLogClamp + cdMinRange)
					value = axis.m_dZeroLogClamp + cdMinRange;
			}
			if (value == axis.m_dMinimum)
				RSB(ref axis.m_dMinimum, ref value, true);
			if (Double.IsInfinity(value - axis.m_dMinimum))
			{
				value /= 2;
				axis.m_dMinimum /= 2;
			}
			return value;
		}

		/// <summary>
		/// Any base at or below 1 becomes 1.1; larger bases pass unchanged.
		/// </summary>
		internal static object LogBaseCoerceValue(DependencyObject d, object baseValue)
		{
			double value = (double)baseValue;
			if (1 < value)
				return value;
			return 1.1;
		}

		internal static object AxisThicknessCoerceValue(DependencyObject d, object baseValue)
		{
			double value = (double)baseValue;
			if (0 <= value)
				return value;
			return 0d;
		}

		internal static object LabelTicksGapCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (0 <= value)
				return value;
			return 0;
		}

		/// <summary>
		/// A division size of 0 or less becomes 0.0001, so MajorDivChanged's ratio and the range /
		/// size counts stay finite.
		/// </summary>
		internal static object MajorDivCoerceValue(DependencyObject d, object baseValue)
		{
			double value = (double)baseValue;
			if (value <= 0)
				return 0.0001;
			return value;
		}

		/// <summary>
		/// Counts below 1 become 1; MajorDivCountChanged divides the range by this count.
		/// </summary>
		internal static object MajorDivCountCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (value < 1)
				return 1;
			return value;
		}

		internal static object MinorDivCountCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (value < 1)
				return 1;
			return value;
		}

		internal static object DateOriginDayCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (value < 1)
				return 1;
			if (value > 31)
				return 31;
			return value;
		}

		internal static object DateOriginMonthCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (value < 1)
				return 1;
			if (value > 12)
				return 12;
			return value;
		}

		internal static object DateOriginYearCoerceValue(DependencyObject d, object baseValue)
		{
			int value = (int)baseValue;
			if (value < 0)
				return 0;
			return value;
		}
		#endregion

		#endregion

		/// <summary>
		/// Writes the minimum and maximum fields back into their properties after code changed the
		/// fields directly. The values still pass coercion, and because the fields already hold
		/// them, MinimumChanged and MaximumChanged return at once unless coercion changed the
		/// value.
		/// </summary>
		internal void QSB() // ApplyMinMaxAsCurrentValues.
		{
			SetCurrentValue(MinimumProperty, m_dMinimum);
			SetCurrentValue(MaximumProperty, m_dMaximum);
		}

		/// <summary>
		/// Builds the owned parts in a fixed order: the minor tick style and major grid take their
		/// colors from the major tick style and the minor grid from the minor tick style, so the
		/// styles come first. UpdateDateOrigin sets BD before the DateTime properties get the
		/// origin and the origin plus 10 seconds, which convert to 0 and 10, matching the default
		/// range.
		/// </summary>
		protected virtual void Construct()
		{
			CreateCustomTicks();
			CreateLabelsFont();
			CreateMajorGridStyle();
			CreateMinorTickStyle();
			CreateMajorGrid();
			CreateMinorGrid();
			UpdateDateOrigin();
			DateTime dateTime = new DateTime(BD);
			SetCurrentValue(MinimumDateTimeProperty, dateTime);
			SetCurrentValue(MaximumDateTimeProperty, new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay, 0, 0, 10));
		}

		#region Serialization

		/// <summary>
		/// Runs after the serializer has filled the fields. HandleDeserialization runs before
		/// SetSubNodeOwners re-links the tick styles, grids, font and custom ticks to this axis;
		/// that method skips its custom tick check while ZC is null.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			HandleDeserialization();
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Empty here; an override runs before the owned parts are re-linked.
		/// </summary>
		protected virtual void HandleDeserialization() { }

		#endregion

		#region Destructor

		/// <summary>
		/// The finalizer calls the same Dispose as explicit disposal; because Dispose sets
		/// m_labelsFont to null, a second run does not dispose the font again.
		/// </summary>
		~AxisBase()
		{
			Dispose();
		}

		#endregion

		#region Dispose

		public override void Dispose()
		{
			base.Dispose();

			if (m_labelsFont != null)
			{
				m_labelsFont.Dispose();
				m_labelsFont = null;
			}
		}

		#endregion

		#region Functions handling

		// Separates equal minimum and maximum by a step relative to their magnitude.
		internal static void RSB(ref double minimum, ref double maximum, bool adjustMaximum)
		{
			// The step starts twelve decimal orders below the minimum's magnitude and grows
			// tenfold until the two values differ, for at most 17 more tries: a minimum of 1e6
			// gives a step of 1e-6. A minimum of 0 gives Log10 negative infinity and a step of 0,
			// which never separates the values, so the tries run out and the adjusted end is
			// pushed to Double.MaxValue or Double.MinValue.
			double magnitude = System.Math.Log10(System.Math.Abs(minimum));
			double step = System.Math.Pow(10, magnitude - 12);
			int tries = 16;
			if (adjustMaximum)
			{
				maximum = minimum + step;
				for (; minimum == maximum && 0 <= tries; tries--)
				{
					step *= 10;
					maximum = minimum + step;
				}
			}
			else
			{
				minimum = maximum - step;
				for (; minimum == maximum && 0 <= tries; tries--)
				{
					step *= 10;
					minimum = maximum - step;
				}
			}
			if (tries <= 0)
			{
				if (adjustMaximum)
					maximum = Double.MaxValue;
				else
					minimum = Double.MinValue;
			}
		}

		/// <summary>
		/// Default labels font is generic sans serif at size 10, owned by this axis and mirrored
		/// into LabelsFontProperty.
		/// </summary>
		protected virtual void CreateLabelsFont()
		{
			m_labelsFont = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
			m_labelsFont.SetSubNodeOwners(this);
			this.SetCurrentValue(LabelsFontProperty, m_labelsFont);
		}

		/// <summary>
		/// Creates an empty custom tick list owned by this axis and publishes it through
		/// CustomTicksProperty; CustomTicksChanged then finds the same instance in the field and
		/// only re-links its owner.
		/// </summary>
		private void CreateCustomTicks()
		{
			m_listCustomAxisTicks = new CustomAxisTickObservableCollection(this);
			this.SetCurrentValue(CustomTicksProperty, m_listCustomAxisTicks);
		}

		protected virtual void CreateMajorGridStyle()
		{
			m_majorTickStyle = new AxisTickStyle(this);
			// Default values //
			m_majorTickStyle.m_iLineLength = 8;
			// The minor tick style and both grids derive their colors from this major tick color.
			m_majorTickStyle.m_color = DefaultColors.SB;
			m_majorTickStyle.m_enumAlignment = Alignment.Near;
			// Update values to styles must be reflected to dependency properties.
			this.SetCurrentValue(MajorDivTickStyleProperty, m_majorTickStyle);
		}

		protected virtual void CreateMinorTickStyle()
		{
			m_minorTickStyle = new AxisTickStyle(this);
			// Default values //
			m_minorTickStyle.m_iLineLength = 6;
			// Minor ticks keep the major color at half its alpha through integer division, e.g.
			// 255 becomes 127.
			m_minorTickStyle.m_color = d::Color.FromArgb(m_majorTickStyle.m_color.A / 2, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B);
			m_minorTickStyle.m_enumAlignment = Alignment.Near;
			// Update values to styles must be reflected to dependency properties.
			this.SetCurrentValue(MinorDivTickStyleProperty, m_minorTickStyle);
		}

		/// <summary>
		/// Major grid lines use the major tick color at a quarter of its alpha (255 gives 63),
		/// dotted at pattern scale 2 and visible; the minor grid takes a quarter of the minor
		/// tick's alpha (127 gives 31), scale 1, and starts hidden.
		/// </summary>
		protected virtual void CreateMajorGrid()
		{
			m_majorGrid = new GridOptions(this);
			// Default values //
			m_majorGrid.m_color = d::Color.FromArgb(m_majorTickStyle.m_color.A / 4, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B);
			m_majorGrid.m_enumPattern = Arction.RenderingDefinitions.LinePattern.Dot;
			m_majorGrid.m_iPatternScale = 2;
			m_majorGrid.m_bVisible = true;
			// Update values to styles must be reflected to dependency properties.
			this.SetCurrentValue(MajorGridProperty, m_majorGrid);
		}

		protected virtual void CreateMinorGrid()
		{
			m_minorGrid = new GridOptions(this);
			// Default values //
			m_minorGrid.m_color = d::Color.FromArgb(m_minorTickStyle.m_color.A / 4, m_minorTickStyle.m_color.R, m_minorTickStyle.m_color.G, m_minorTickStyle.m_color.B);
			m_minorGrid.m_enumPattern = Arction.RenderingDefinitions.LinePattern.Dot;
			m_minorGrid.m_iPatternScale = 1;
			m_minorGrid.m_bVisible = false;
			// Update values to styles must be reflected to dependency properties.
			this.SetCurrentValue(MinorGridProperty, m_minorGrid);
		}

		/// <summary>
		/// Stores the style and, when it is not null, makes this axis its owner; SetMinorTickStyle
		/// does the same for minor ticks. Unlike the grid setters these leave CD alone.
		/// </summary>
		private void SetMajorTickStyle(AxisTickStyle style)
		{
			m_majorTickStyle = style;
			if (m_majorTickStyle != null)
				m_majorTickStyle.SetSubNodeOwners(this);
		}

		private void SetMinorTickStyle(AxisTickStyle style)
		{
			m_minorTickStyle = style;
			if (m_minorTickStyle != null)
				m_minorTickStyle.SetSubNodeOwners(this);
		}

		private void SetMajorGrid(GridOptions grid)
		{
			m_majorGrid = grid;
			CD = 0;
			if (m_majorGrid != null)
				m_majorGrid.SetSubNodeOwners(this);
		}

		private void SetMinorGrid(GridOptions grid)
		{
			m_minorGrid = grid;
			CD = 0;
			if (m_minorGrid != null)
				m_minorGrid.SetSubNodeOwners(this);
		}
		#endregion

		#region Public

		/// <summary>
		/// Sets both ends in one step and raises RangeChanged at most once. Reversed ends are
		/// swapped, equal ends separated (cdMinRange, then RSB), infinities turned into extreme
		/// finite doubles and a span too wide for a double halved; an unchanged result returns
		/// without events. The fields are then written and pushed through the Minimum and Maximum
		/// setters so coercion and the division updates run, with HD keeping those callbacks from
		/// calling handlers.
		/// </summary>
		public void SetRange(double minimum, double maximum)
		{
			CD = 0;
			double minimum2 = minimum;
			double maximum2 = maximum;
			if (minimum > maximum)
			{
				minimum2 = maximum;
				maximum2 = minimum;
			}
			// 0..0 becomes 0..1e-300, but 5..5 gives 5 + 1e-300, which is still 5, so RSB runs
			// next and sets the minimum to 5 - 5e-12.
			if (minimum2 == maximum2)
				maximum2 = minimum2 + cdMinRange;
			if (minimum2 == maximum2)
				RSB(ref minimum2, ref maximum2, false);
			if (Double.IsNegativeInfinity(minimum2))
				minimum2 = Double.MinValue;
			else if (Double.IsPositiveInfinity(minimum2))
				minimum2 = Double.MaxValue;
			if (Double.IsPositiveInfinity(maximum2))
				maximum2 = Double.MaxValue;
			else if (Double.IsNegativeInfinity(maximum2))
				maximum2 = Double.MinValue;
			if (Double.IsInfinity(maximum2 - minimum2))
			{
				maximum2 /= 2;
				minimum2 /= 2;
				if (maximum2 < minimum2)
				{
					double t = minimum2;
					minimum2 = maximum2;
					maximum2 = t;
				}
			}
			if (minimum2 == m_dMinimum && maximum2 == m_dMaximum)
				return;
			bool minChanged = m_dMinimum == minimum2 ? false : true;
			m_dMinimum = minimum2;
			// On logarithmic axes the minimum is raised to the zero clamp when at or below it and
			// UC follows; TC is left to MaximumChanged.
			if (m_scaleType == ScaleType.Logarithmic)
			{
				if (m_dMinimum <= m_dZeroLogClamp)
				{
					m_dMinimum = m_dZeroLogClamp;
				}
				UC = ETB(m_dMinimum);
			}
			DD = m_dMinimum;
			bool maxChanged = m_dMaximum == maximum2 ? false : true;
			// HD stays false until both setters have run, so the ATB calls inside MinimumChanged
			// and MaximumChanged skip the handlers.
			HD = false;
			double t2 = m_dMaximum;
			m_dMaximum = maximum2;
			// m_dMaximum holds the new maximum only while the Minimum setter runs, so
			// MinimumCoerceValue checks against it; the old value is then put back so that
			// MaximumChanged sees a difference and recomputes TC, the divisions and ED.
			// MinimumChanged usually returns at once, since m_dMinimum already equals the value.
			Minimum = m_dMinimum; // Coerce values //
			m_dMaximum = t2;
			Maximum = maximum2;
			// If the maximum property and the field disagree after the setter, the requested
			// maximum is written to both and counted as a change.
			if (Maximum != m_dMaximum)
			{
				maxChanged = true;
				m_dMaximum = maximum2;
				SetCurrentValue(MaximumProperty, m_dMaximum);
			}
			ED = m_dMaximum;
			HD = true;
			// One ATB call covers the whole change; if no handler cancelled, ChildPropertyChanged
			// forwards flags 131200 to the owner.
			if (minChanged || maxChanged)
			{
				bool cancelRangeChanged = false;
				ATB(ref cancelRangeChanged);
				if (!cancelRangeChanged)
					ChildPropertyChanged(this, this, 131200, "");
			}
		}

		/// <summary>
		/// Writes the origin fields and BD directly, ignoring the time of day, without updating the
		/// DateOrigin properties; ChildPropertyChanged then forwards the change with flags 0.
		/// </summary>
		public void SetDateOrigin(DateTime date)
		{
			m_iDateOriginDay = date.Day;
			m_iDateOriginMonths = date.Month;
			m_iDateOriginYears = date.Year;
			UpdateDateOrigin();
			ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// A day beyond the month's length, such as 31 with month 4, makes the DateTime constructor
		/// throw here.
		/// </summary>
		private void UpdateDateOrigin()
		{
			CD = 0;
			BD = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks;
		}

		/// <summary>
		/// Seconds between the date and the origin, negative before it: with the origin at
		/// midnight, 01:30 on that day gives 5400.
		/// </summary>
		public double DateTimeToAxisValue(DateTime dateTime)
		{
			return (dateTime.Ticks - BD) / c_dTicksPerSecond;
		}

		/// <summary>
		/// Inverse of DateTimeToAxisValue: the product is truncated to whole ticks, so 1.5 gives
		/// 15,000,000 ticks after BD and anything below 100 ns is dropped.
		/// </summary>
		public DateTime AxisValueToDateTime(double axisValue)
		{
			// decimal to cast x100 nanoseconds to tick
			long ticks = ((long)((decimal)axisValue * 10000000)) + BD;
			return new DateTime(ticks);
		}



		/// <summary>
		/// Formats seconds through DateTime, where HH wraps every 24 hours and days count from 1;
		/// in DateTime mode the origin date is added so the text shows the real date. A negative
		/// value is formatted as its absolute value with a leading '-'. Formats with '.fff' after
		/// the first character take the split path; others, including HTB's '.f' and '.ff' formats,
		/// go straight to DateTime formatting.
		/// </summary>
		public string TimeString(double valueAtAxis, string formatStringTime)
		{
			string strRet = "";
			// When the format contains ".fff", the whole seconds are formatted through DateTime
			// and the fraction is appended separately. For example, 12.345 with "HH:mm:ss.fff"
			// gives "00:00:12" plus ".345".
			int iDotLoc = formatStringTime.IndexOf(".fff");
			bool bNegative = false;
			if (valueAtAxis < 0)
			{
				bNegative = true;
				valueAtAxis = -valueAtAxis;
			}
			if (iDotLoc > 0) // Create new formatStringTime where C# TimeSpan expects DD.HH:mm:ss.seconds //
			{
				int iEndF = formatStringTime.LastIndexOf('f');
				int iFCount = iEndF - iDotLoc + 1;
				string newFormat = formatStringTime.Substring(0, iDotLoc);
				double secondsTime = 0;
				// iFCount counts the dot plus the f's, 4 for '.fff', and 5e-5 is added before
				// truncating to whole seconds so a fraction that prints as 1.000 carries: 12.99996
				// gives whole seconds 13 and fraction text '.000', i.e. '00:00:13.000'.
				if (iFCount > 1) { secondsTime = (int)(valueAtAxis + 5 / System.Math.Pow(10, iFCount + 1)); }
				else { secondsTime = (int)valueAtAxis; }
				TimeSpan span = TimeSpan.FromSeconds(secondsTime);
				DateTime newTime = new DateTime(span.Ticks);
				if (m_valueType == AxisValueType.DateTime)
				{
					newTime += TimeSpan.FromTicks(new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks);
				}
				strRet = newTime.ToString(newFormat);
				double seconds = valueAtAxis % 1;
				string fString = "#0.";
				for (int f = 1; f < iFCount; f++)
				{
					fString += "0";
				}
				// The fraction is printed with a "#0." pattern and one digit per 'f', and the
				// leading "0" is cut off.
				strRet += seconds.ToString(fString).Substring(1, iFCount);
			}
			else
			{
				TimeSpan span = TimeSpan.FromSeconds(valueAtAxis);
				DateTime newTime = new DateTime(span.Ticks);
				if (m_valueType == AxisValueType.DateTime)
				{
					newTime += TimeSpan.FromTicks(new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks);
				}
				strRet = newTime.ToString(formatStringTime);
			}
			if (bNegative) { return "-" + strRet; }
			return strRet;
		}

		#endregion

		#region Internal

		/// <summary>
		/// Rebuilds ZC through ITB only while custom ticks are enabled; with them off ZC keeps what
		/// it held.
		/// </summary>
		internal virtual void UOB()
		{
			if (m_bCustomTicksEnabled)
			{
				ITB();
			}
		}

		// For list (nodal monitoring to use.)
		protected void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			// Forwards a list change from sender with flags 0; a sender that is none of the
			// relayer types handled in ChildPropertyChanged goes straight on.
			ChildPropertyChanged(this, sender, 0, "");
		}// ItemListChanged

		/// <summary>
		/// A tick style relayer adds flag 2 and refreshes ZC; a custom tick re-sorts ZC at once
		/// through ITB and again through UOB when custom ticks are on; a grid refreshes ZC when
		/// they are on.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{

			if (relayer is AxisTickStyle) // MajorTicks. ~ Break in event routing.
			{
				flags |= 2;
				UOB();
			}

			if (relayer is CustomAxisTick)
			{
				ITB();
				UOB();
			}

			if (relayer is GridOptions) // // MajorGrid or MinorGrid.
			{
				UOB();
			}

			// Changes are forwarded to the owner's change handler (SDC, which the views override) only when one exists.
			if (A != null)
				A.SDC(this, source, flags, param);
		}// ChildPropertyChanged

		/// <summary>
		/// Re-links the owned parts to this axis and reports whether any of their SetSubNodeOwners
		/// calls returned true; the font's result is not counted.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool returnValue = base.SetSubNodeOwners(ownerNode);
			if (m_majorTickStyle != null)
			{
				returnValue |= m_majorTickStyle.SetSubNodeOwners(this);
			}
			if (m_minorTickStyle != null)
			{
				returnValue |= m_minorTickStyle.SetSubNodeOwners(this);
			}
			if (m_majorGrid != null)
			{
				returnValue |= m_majorGrid.SetSubNodeOwners(this);
			}
			if (m_minorGrid != null)
			{
				returnValue |= m_minorGrid.SetSubNodeOwners(this);
			}
			if (m_labelsFont != null)
			{
				m_labelsFont.SetSubNodeOwners(this);
			}
			// The custom ticks are walked again only when their count changed since the last walk.
			// ZC is rebuilt when any part reported a change or its size no longer matches the
			// collection, and here ITB runs whether or not custom ticks are enabled.
			if (m_listCustomAxisTicks != null && ZC != null)
			{
				if (m_listCustomAxisTicks.Count != m_iOwnedCustomTickCount)
				{
					foreach (CustomAxisTick T in m_listCustomAxisTicks)
					{
						returnValue |= T.SetSubNodeOwners(this);
					}
					m_iOwnedCustomTickCount = m_listCustomAxisTicks.Count;
				}
				if (returnValue || m_listCustomAxisTicks.Count != ZC.Count)
				{
					ITB();
					UOB();
				}
			}
			return returnValue;
		}// SetSubNodeOwners

		/// <summary>
		/// Public way to re-sort ZC after tick values were edited in place; it does nothing while
		/// CustomTicksEnabled is false.
		/// </summary>
		public void InvalidateCustomTicks()
		{
			UOB();
		}

		#endregion

		#region Internal DateTime

		// Return DateTime range string or range as axisvalues according to user preference
		private string DateTimeRangeToString()
		{
			// The doubles are printed in the current culture, a decimal comma is turned into a
			// point, and the text is parsed back with the invariant culture, so decimal-comma
			// cultures yield the same numbers before conversion to dates.
			string strMin = m_dMinimum.ToString();
			strMin = strMin.Replace(',', '.');
			string strMax = m_dMaximum.ToString();
			strMax = strMax.Replace(',', '.');

			double min = double.Parse(strMin, System.Globalization.CultureInfo.InvariantCulture);
			double max = double.Parse(strMax, System.Globalization.CultureInfo.InvariantCulture);

			DateTime minDate = AxisValueToDateTime(min);
			DateTime maxDate = AxisValueToDateTime(max);
			string strRet = minDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffff-zz:zz") + ";" + maxDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffff-zz:zz");
			return strRet;
		}

		// String presentation of DateTimeRange (minD;maxD)
		private void DateTimeRangeFromString(string text)
		{
			// If not valid string return
			if (text.IndexOf(';') < 0) { return; }
			// Parses both halves with the current culture and applies them with SetRange; text
			// after a second ';' is ignored. A minimum before the origin first moves the origin to
			// one year before it, as MinimumDateTimeChanged does. Any exception is swallowed, so
			// unparseable text leaves the range unchanged.
			try
			{
				string[] parts = text.Split(';');
				DateTime minDate = DateTime.Parse(parts[0]);
				DateTime maxDate = DateTime.Parse(parts[1]);
				DateTime currentDate = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
				if (minDate < currentDate)
				{
					m_iDateOriginYears = minDate.Year - 1;
					m_iDateOriginMonths = minDate.Month;
					m_iDateOriginDay = minDate.Day;
					UpdateDateOrigin();
				}
				double minDouble = DateTimeToAxisValue(minDate);
				double maxDouble = DateTimeToAxisValue(maxDate);
				SetRange(minDouble, maxDouble);
			}
			catch { }
		}

		#endregion

		#region Internal Ticks

		/// <summary>
		/// Handlers get cancel by reference and may change the range themselves; if they did, DD
		/// and FD take the new minimum and ED and GD the new maximum.
		/// </summary>
		internal void ATB(ref bool cancel) // RaiseRangeChangedEvents.
		{
			if (B != null && HD)
			{
				if (m_rangeChangedHandler != null)
				{
					double min = m_dMinimum;
					double max = m_dMaximum;
					m_rangeChangedHandler(m_dMinimum, m_dMaximum, this, ref cancel);
					if (min != m_dMinimum || max != m_dMaximum)
					{
						FD = DD = m_dMinimum;
						GD = ED = m_dMaximum;
					}
				}
			}
		}

		/// <summary>
		/// Linear tick positions: DTB picks the division size and count, one more slot is allocated
		/// for the closing tick, and the first tick is the first multiple of the division at or
		/// above minimum + offset. Positions past maximum + offset are cut off, and fewer than two
		/// survivors are replaced by firstTick and the next division.
		/// </summary>
		internal double[] BTB(float length, double offset) // LinearTicks.
		{
			int iMajorDivCount = 1;
			double dMajorDiv = DTB(length, out iMajorDivCount);
			iMajorDivCount++;
			// With division 2 and offset 0: a minimum of 3 gives 4; 4 first gives 6 and is pulled
			// back to 4 as an exact multiple; -3 gives 0, pulled back to -2 because the minimum is
			// negative; 0 is used as it is. The negative formula relies on C#'s % keeping the
			// dividend's sign.
			double firstTick = 0;
			// For scrolled plotting
			if (m_dMinimum >= 0)
				firstTick = m_dMinimum + offset + dMajorDiv - (m_dMinimum + offset + dMajorDiv) % dMajorDiv;
			else
				firstTick = m_dMinimum + offset + dMajorDiv - (m_dMinimum + offset - dMajorDiv) % dMajorDiv;
			if ((m_dMinimum + offset < 0) || (m_dMinimum % dMajorDiv == 0))
				firstTick -= dMajorDiv;
			if (m_dMinimum + offset == 0)
				firstTick = m_dMinimum + offset;
			// Create ticks.
			double[] ticks = null;
			// If allocating or filling throws, what ticks holds at that point is returned, null
			// when the allocation itself failed.
			try
			{
				ticks = new double[iMajorDivCount];
				int j = 0;
				for (int i = 0; i < iMajorDivCount; i++)
				{
					ticks[i] = firstTick + i * dMajorDiv;
					if (ticks[i] <= m_dMaximum + offset)
						j++;
				}
				if (j < 2)
				{
					ticks = new double[2];
					ticks[0] = firstTick;
					ticks[1] = firstTick + dMajorDiv;
				}
				else if (iMajorDivCount != j)
				{
					Array.Resize<double>(ref ticks, j);
				}
			}
			catch { }

			return ticks;
		} // End of LinearTicks

		/// <summary>
		/// Logarithmic ticks are the powers of the log base inside the range. The start steps
		/// powers up from the base for a minimum above 1, or down for one below 1, then count
		/// powers are tried. In base 10 for 0.05..300, UC about -1.3 and TC about 2.48 round to -1
		/// and 2, count is 5, the start is 0.01, and the ticks are 0.1, 1, 10 and 100.
		/// </summary>
		internal double[] CTB() // LogarithmicTicks.
		{
			// A negative count or one above 1000 becomes 1000, bounding the array when UC and TC
			// are far apart or inconsistent.
			int count = (int)(System.Math.Round(TC) - System.Math.Round(UC)) + 2;
			if ((count < 0) || (count > 1000))
				count = 1000;
			double[] ticks = new double[count];
			double dcurr = 1;
			if (m_dMinimum > 1)
			{
				dcurr = m_dLogBase;
				while (dcurr < m_dMinimum)
					dcurr *= m_dLogBase;
			}
			else if (m_dMinimum < 1)
			{
				dcurr = m_dLogBase;
				while (dcurr > m_dMinimum)
					dcurr /= m_dLogBase;
			}
			int j = 0;
			double dPow = dcurr; // Backup of the prime base.
			for (int i = 0; i < count; i++)
			{
				if ((dcurr >= m_dMinimum) && (dcurr <= m_dMaximum))
					ticks[j++] = dcurr;
				dcurr *= m_dLogBase;
			}
			// When no power lands inside the range, two ticks built from the starting power and
			// its neighbour are returned instead of an empty array.
			if (j == 0) // Minimum and maximum on same logarithmic division
			{
				ticks = new double[2];
				if (m_dMinimum > 1)
				{
					ticks[0] = dPow;
					ticks[1] = dPow * m_dLogBase;
				}
				else if (m_dMinimum < 1)
				{
					ticks[0] = dPow / m_dLogBase;
					ticks[1] = dPow;
				}
			}
			else
				if (count != j)
					Array.Resize<double>(ref ticks, j);
			return ticks;
		} // End of LogarithmicTicks

		/// <summary>
		/// Chooses a linear division size from how many labels fit: i is the number of QC-sized
		/// labels in the length, iMax the divisions at the current size. Too little room gives one
		/// division over the whole range; room for iMax or more keeps the size; otherwise reduction
		/// rounds the size up to a multiple of m_dMajorDivMagnitude, and without reduction all iMax
		/// divisions are kept. The count grows by one when the maximum lands on a division.
		/// </summary>
		internal double DTB(float length, out int divCount) // CalculateDivisions.
		{
			int i = (int)(length / (double)QC); // Get a value.
			int iMax = (int)((m_dMaximum - m_dMinimum) / m_dMajorDivMagnitude);
			double d;
			if (i < 2)
				d = m_dMaximum - m_dMinimum;
			else if (i >= iMax) // Do not allow too small divisions.
				d = m_dMajorDivMagnitude;
			else if (m_bDivisionReduction) // Do the reduction.
			{
				// Division spacing.
				double sp = (m_dMaximum - m_dMinimum) / i;
				// For 0..100 at size 10 with room for 6 labels: iMax is 10, sp is 16.67, d = 16.67
				// - 6.67 + 10 = 20, count min(10, 6) = 6, and 100 % 20 = 0 raises it to 7; BTB
				// then keeps 0, 20, ..., 100.
				d = sp - (sp % m_dMajorDivMagnitude) + m_dMajorDivMagnitude;
			}
			else // Dont reduce the division count.
			{
				d = m_dMajorDivMagnitude;
				i = iMax;
			}

			d = System.Math.Max(System.Math.Abs(d), m_cdDIT);
			// Return the division count.
			divCount = System.Math.Min(iMax, i);

			if (m_dMaximum % d < m_cdDIT)
				divCount = divCount + 1;
			return d;
		} // End of CalculateDivisions

		/// <summary>
		/// Logarithm in the axis's log base, e.g. 1000 in base 10 gives 3.
		/// </summary>
		internal double ETB(double value) // LogScaleAdjustness.
		{
			if (value < m_dZeroLogClamp)
			{
				if (JD)
					value = m_dZeroLogClamp;
			}
			return System.Math.Log(value, m_dLogBase);
		}

		/// <summary>
		/// Ticks at multiples of the division GTB chooses from range, starting at the first
		/// multiple at or above minimum: on a Number axis range 3 gives division 5, so 0..10 yields
		/// 0, 5, 10 and 7..20 yields 10, 15, 20. At least two ticks come back when the count is
		/// positive; a maximum a whole division or more below the minimum gives one tick.
		/// </summary>
		internal double[] FTB(double range, double minimum, double maximum, out string format) // GetTicks.
		{
			format = "#0";

			// Get the division value.
			double d = 1;
			GTB(range, ref format, ref d);
			// A NaN or infinite division becomes Double.MaxValue, which makes the count truncate
			// to 1 for any finite range.
			if (Double.IsNaN(d) || Double.IsInfinity(d))
			{
				d = Double.MaxValue;
			}
			// Calculate the division count in order to be able to fit the range between min & max.
			int j = (int)((maximum - minimum) / d) + 1;

			// With no room for a tick the minimum is the only one, NaN turned into 0 and
			// infinities into the extreme finite values; the same fallback follows a NaN first
			// tick below.
			if (j < 1)
			{
				format = "0.###";
				if (Double.IsNaN(minimum))
				{
					double[] r0 = new double[1];
					return r0;
				}
				else if (Double.IsNegativeInfinity(minimum))
				{
					double[] r0 = new double[1];
					r0[0] = Double.MinValue;
					return r0;
				}
				else if (Double.IsPositiveInfinity(minimum))
				{
					double[] r0 = new double[1];
					r0[0] = Double.MaxValue;
					return r0;
				}
				double[] r = new double[1];
				r[0] = minimum;
				return r;
			}
			// Find the closest division value that is equal or greater to the minimum.
			double iMod = 0;
			// First multiple at or above the minimum: with d 5, 7 gives 10 and -7 gives -5, since
			// -12 % 5 is -2 in C#.
			if (minimum == 0)
				iMod = 0;
			else if (minimum > 0) // Positive scale //
			{
				if (minimum % d == 0)
					iMod = minimum;
				else
					iMod = minimum + d - ((minimum + d) % d);
			}
			else // Negative scale //
				iMod = minimum + d - ((minimum - d) % d) - d;
			// Check that value is not NaN
			if (Double.IsNaN(iMod))
			{
				format = "0.###";
				if (Double.IsNaN(minimum))
				{
					double[] r0 = new double[1];
					return r0;
				}
				else if (Double.IsNegativeInfinity(minimum))
				{
					double[] r0 = new double[1];
					r0[0] = Double.MinValue;
					return r0;
				}
				else if (Double.IsPositiveInfinity(minimum))
				{
					double[] r0 = new double[1];
					r0[0] = Double.MaxValue;
					return r0;
				}
				double[] r = new double[1];
				r[0] = minimum;
				return r;
			}
			// Last division check.
			if (iMod + (j - 1) * d > maximum + m_cdDIT)
				j--;
			// Check divisions.
			if (j <= 1)
				j = 2;
			// Create a divisions array for storing the division positions.
			double[] divisions = new double[j];
			for (int i = 0; i < j; i++)
			{
				divisions[i] = iMod + i * d;
			}
			return divisions;
		} // End of GetTicks

		/// <summary>
		/// Picks a division and label format for the range. For number and map types the division
		/// is the smallest 1, 2 or 5 times a power of ten above the range, searched upward from a
		/// tenth of its rounded order: 3 gives 5, 10 gives 20, 0.03 gives 0.05. Time types pick
		/// from a fixed ladder of time steps and take their format from HTB.
		/// </summary>
		internal void GTB(double range, ref string format, ref double division) // GetDivisions.
		{
			if (m_valueType == AxisValueType.Number || m_valueType == AxisValueType.MapCoordsDegrees || m_valueType == AxisValueType.MapCoordsDegNESW || m_valueType == AxisValueType.MapCoordsDegMinSecNESW || m_valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
			{
				// A non-finite range makes the stored ends finite (infinities to the extreme
				// doubles, NaN to Double.Epsilon), pushes a changed end back to its property, and
				// returns the smallest positive division with format '0'.
				if (Double.IsNegativeInfinity(range) || Double.IsPositiveInfinity(range) || Double.IsNaN(range))
				{
					double tmpVal1 = m_dMinimum;
					double tmpVal2 = m_dMaximum;
					if (Double.IsNegativeInfinity(m_dMinimum))
						m_dMinimum = Double.MinValue;
					else if (Double.IsPositiveInfinity(m_dMinimum))
						m_dMinimum = Double.MaxValue;
					else if (Double.IsNaN(m_dMinimum))
						m_dMinimum = Double.Epsilon;
					if (Double.IsNegativeInfinity(m_dMaximum))
						m_dMaximum = Double.MinValue;
					else if (Double.IsPositiveInfinity(m_dMaximum))
						m_dMaximum = Double.MaxValue;
					else if (Double.IsNaN(m_dMaximum))
						m_dMaximum = Double.Epsilon;
					if (tmpVal1 != m_dMinimum)
						this.SetCurrentValue(MinimumProperty, m_dMinimum);
					if (tmpVal2 != m_dMaximum)
						this.SetCurrentValue(MaximumProperty, m_dMaximum);
					range = Double.Epsilon;
					format = "0";
					division = Double.Epsilon;
					return;
				}
				// Get the logarithm of 10 of the value, in order to get the magnitude.
				double l = System.Math.Round(System.Math.Log10(range));
				// magnitude is the range's rounded decimal order, made positive with low set for
				// ranges below about 0.32; it then counts label decimals.
				int magnitude = (int)l;
				double dv = System.Math.Pow(10, magnitude - 1);
				bool low = false;
				if (magnitude < 0)
				{
					low = true;
					magnitude = -magnitude;
				}
				double cdiv = dv;
				// Get the approximate division value, from the previous axis division preferences.
				format = "0";
				for (int i = 0; ; i++)
				{
					dv = System.Math.Pow(10, i) * cdiv;
					if (range < dv)
					{
						if (range < dv * 0.1)
						{
							division = dv * 0.1;
							break;
						}
						else if (range < dv * 0.2)
						{
							division = dv * 0.2;
							break;
						}
						else if (range < dv * 0.5)
						{
							division = dv * 0.5;
							break;
						}
						else if (range < dv * 1)
						{
							division = dv * 1;
							break;
						}
					}
				} // End of approximating division value
				// Adjust the order of magnitude in order to get right label precision.
				if (range < 1)
					magnitude++;
				// Check whether the normal label format is proper
				// first calculate the max order of magnitude
				l = System.Math.Log10(System.Math.Abs(m_dMinimum));
				double l2 = System.Math.Log10(System.Math.Abs(m_dMaximum));
				// if the labels become too big then switch to special order of magnitude formatting
				if (6 <= magnitude || 6 <= l || 6 <= l2)
				{
					// Scientific format starts when the order reaches 6 or either end is at least
					// 1e6 in size. The first tick after the minimum, its neighbour, the tick one
					// division past the last full division and the one before it are formatted; if
					// a pair prints alike, mantissa digits are added until both pairs differ, up
					// to 12 tries. For 1,000,000..1,000,500 at division 100, 1,000,100 and
					// 1,000,200 both print 1.0E+6, and the result is '0.0000E+0'.
					format = "0.0E+0";
					// start with the caculated format and increase the precision until it doesn't match
					// calculate the rounded numbers and compare
					double dtf = m_dMinimum + division - ((m_dMinimum + division) % division);
					int divs = (int)((m_dMaximum - m_dMinimum) / division);
					double dtl = dtf + (divs * division);
					string sf = dtf.ToString(format), sn = (dtf + division).ToString(format), sl = dtl.ToString(format), sp = (dtl - division).ToString(format);
					if (sf == sn || sl == sp) // switch higher precision
					{
						format = "0.00";
						for (int pn = 0; pn < 12; pn++) // calc stopped when precision >= 14
						{
							sf = dtf.ToString(format + "E+0");
							sn = (dtf + division).ToString(format + "E+0");
							sl = dtl.ToString(format + "E+0");
							sp = (dtl - division).ToString(format + "E+0");
							if (sf != sn && sl != sp)
							{
								// An end below 1 in size, whose logarithm is negative, adds one
								// more mantissa digit.
								if (l < 0)
									format = format + "0";
								format = format + "E+0";
								return;
							}
							format = format + "0";
						} // end of for searching suitable number formatting
						format = format + "E+0";
					}
					return;
				}
				// Below the scientific threshold, ranges under 0.5 or of negative order get one
				// decimal per order of magnitude, one more for ranges under 1.
				if (low || range < 0.5)
				{
					format = format + "0.";
					for (int i = 0; i < magnitude; i++)
						format = format + "0";
				}
			} // End of NumberValues.

			else if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
			{
				// The division is the first ladder step above the range, e.g. 45 s gives 60 and 2
				// hours gives 5 hours; beyond a year the whole range is one division.
				format = "HH:mm:ss";
				if (range < 0.0000001) // 0.1 us
					division = 0.0000001;
				else if (range < 0.000001) // 1 us
					division = 0.000001;
				else if (range < 0.00001) // 10 us
					division = 0.00001;
				else if (range < 0.0001) // 100 us
					division = 0.0001;
				else if (range < 0.001) // 1 ms
					division = 0.001;
				else if (range < 0.01) // 10 ms
					division = 0.01;
				else if (range < 0.1) // 100 ms
					division = 0.1;
				else if (range < 1) // 1 s
					division = 1;
				else if (range < 5) // 5 s
				{
					division = 5;
					format = "HH:mm:ss";
				}
				else if (range < 10) // 10 s
					division = 10;
				else if (range < 30) // 30 s
					division = 30;
				else if (range < 60) // 1 min
					division = 60;
				else if (range < 300) // 5 min
					division = 300;
				else if (range < 600) // 10 min
					division = 600;
				else if (range < 1800) // 30 min
					division = 1800;
				else if (range < 3600) // 1 hour
					division = 60 * 60;
				else if (range < 3600 * 5) // 5 hour
					division = 60 * 60 * 5;
				else if (range < 3600 * 10) // 10 hour
					division = 60 * 60 * 10;
				else if (range < 3600 * 24) // 1 day
					division = 60 * 60 * 24;
				else if (range < 3600 * 24 * 2) // 2 day
					division = 60 * 60 * 24 * 2;
				else if (range < 3600 * 24 * 4) // 4 day
					division = 60 * 60 * 24 * 4;
				else if (range < 3600 * 24 * 7) // 1 week
					division = 60 * 60 * 24 * 7;
				else if (range < 3600 * 24 * 7 * 2) // 2 weeks
					division = 60 * 60 * 24 * 7 * 2;
				else if (range < 3600 * 24 * 30) // 1 month
					division = 3600 * 24 * 30;
				else if (range < 3600 * 24 * 30 * 3) // 90 days
					division = 3600 * 24 * 30 * 3;
				else if (range < 3600 * 24 * 30 * 6) // 180 days
					division = 3600 * 24 * 30 * 6;
				else if (range < 3600 * 24 * 365) // 1 year
					division = 3600 * 24 * 365;
				else
					division = range;

				// The format always comes from HTB on the full axis range, replacing the one set
				// above; sub-second divisions are then refined below.
				format = HTB(m_dMaximum - m_dMinimum);
				// Divisions under a second rerun the 1-2-5 search on the range, starting from the
				// order of the ladder's division.
				if (division < 1)
				{
					double magnitude = System.Math.Round(System.Math.Log10(System.Math.Abs(division)));
					int num2 = (int)magnitude;
					double dv = System.Math.Pow(10, num2 - 1);
					bool low = false;
					if (num2 < 0)
					{
						low = true;
						num2 = -num2;
					}
					double num3 = dv;
					for (int i = 0; ; i++)
					{
						dv = System.Math.Pow(10, i) * num3;
						if (range < dv)
						{
							if (range < dv * 0.1)
							{
								division = dv * 0.1;
								break;
							}
							if (range < dv * 0.2)
							{
								division = dv * 0.2;
								break;
							}
							if (range < dv * 0.5)
							{
								division = dv * 0.5;
								break;
							}
							if (range < dv * 1)
							{
								division = dv * 1;
								break;
							}
						}
					}
					format = "";
					if (range < 1)
						num2++;
					double minL = System.Math.Log10(System.Math.Abs(m_dMinimum));
					double maxL = System.Math.Log10(System.Math.Abs(m_dMaximum));
					if (6 <= num2 || 6 <= minL || 6 <= maxL)
					{
						format = format + ".";
						double dtf = m_dMinimum + division - ((m_dMinimum + division) % division);
						int dtdiv = (int)((m_dMaximum - m_dMinimum) / division);
						double dtl = dtf + (dtdiv * division);

						DateTime time1 = AxisValueToDateTime(dtf);
						string sf = time1.ToString(format);
						DateTime time2 = AxisValueToDateTime(dtf + division);
						string sn = time2.ToString(format);
						DateTime time3 = AxisValueToDateTime(dtl);
						string sl = time3.ToString(format);
						DateTime time4 = AxisValueToDateTime(dtl - division);
						string sp = time4.ToString(format);
						// When neighbouring ticks print alike, 'f' digits are added to 'mm:ss.f'
						// one at a time, up to six more, until the first and last pairs differ; a
						// format the DateTime formatter rejects loses its last character instead.
						if (sf == sn || sl == sp)
						{
							format = "mm:ss.f";
							for (int pn = 0; pn < 6; pn++) // calc stopped when no seconds
							{
								try
								{
									DateTime time1B = AxisValueToDateTime(dtf);
									sf = time1B.ToString(format);
									DateTime time2C = AxisValueToDateTime(dtf + division);
									sn = time2C.ToString(format);
									DateTime time3D = AxisValueToDateTime(dtl);
									sl = time3D.ToString(format);
									DateTime time4D = AxisValueToDateTime(dtl - division);
									sp = time4D.ToString(format);
									if (sf != sn && sl != sp)
									{
										if (minL < 0)
										{
											format += ".";
										}
										break;
									}
								}
								catch
								{
									format = format.Substring(0, format.Length - 1);
									break;
								}
								format += "f";
							}
						}
						return;
					}
					if (low || division < 0.5)
					{
						for (int i = 0; i < num2; i++)
						{
							format = format + ".";
						}
					}
				}
			} // End of TimeValues

		} // End of GetDivisions

		/// <summary>
		/// Time label format from the range in seconds, finer as the range shrinks; the patterns
		/// for ranges above a minute come from the current culture. Limits are exclusive: 90 s
		/// gives LongTimePattern, 60 s 'HH:mm:ss', 0.05 s 'mm:ss.ff'.
		/// </summary>
		internal static string HTB(double range) // TimeFormatString.
		{
			System.Globalization.DateTimeFormatInfo dateTimeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
			if (range > 3600 * 24 * 30 * 2) // 60 days
				return dateTimeFormat.YearMonthPattern;
			if (range > 3600 * 24 * 30) // 1 month
				return dateTimeFormat.ShortDatePattern;
			if (range > 3600 * 24 * 7) // 1 week
				return String.Format("{0} {1}", dateTimeFormat.ShortTimePattern, dateTimeFormat.ShortDatePattern);
			if (range > 3600 * 24) // 1 day
				return String.Format("{0} {1}", dateTimeFormat.ShortTimePattern, dateTimeFormat.ShortDatePattern); // 19:05 or default 
			if (range > 3600)// 1 hour
				return dateTimeFormat.ShortTimePattern;
			if (range > 60) // 1 min
				return dateTimeFormat.LongTimePattern;
			if (range > 1) // 1 s
				return "HH:mm:ss";
			if (range > 0.1)
				return "mm:ss.f";
			if (range > 0.01)
				return "mm:ss.ff";
			if (range > 0.001)
				return "mm:ss.fff";
			return "mm:ss.ffff";
		} // End of TimeFormatString

		/// <summary>
		/// Copies every tick of the collection into ZC and sorts it by value; List.Sort is not
		/// stable, so ticks with equal values may swap order.
		/// </summary>
		internal void ITB() // UpdateCustomTicks.
		{
			ZC.Clear();
			foreach (CustomAxisTick ccTick in m_listCustomAxisTicks)
			{
				ZC.Add(ccTick);
			}
			Comparison<CustomAxisTick> c = new Comparison<CustomAxisTick>(CompareCustomTicks);
			ZC.Sort(c);
		}
		private static int CompareCustomTicks(CustomAxisTick first, CustomAxisTick second)
		{
			if (first.m_dValue < second.m_dValue) { return -1; }
			if (first.m_dValue == second.m_dValue) { return 0; }
			return 1;
		}

		// Calculates value string from axis value depending on AxisValueType
		// formatStringTime is used when value type is 'Time' or 'DateTime'
		// formatStringValue is used when value type is 'Number'
		public string FormatAxisValue(double valueAtAxis, string formatStringTime, string formatStringValue)
		{
			// Text is chosen in this order: a custom tick whose value equals the value exactly
			// (only with custom ticks on and AutoFormatLabels off), the special logarithmic forms,
			// then the value type. Time and DateTime use formatStringTime through TimeString,
			// giving an empty label when it throws; Number and the map types use
			// formatStringValue.
			if (m_bCustomTicksEnabled && !m_bAutoFormatLabels && m_listCustomAxisTicks != null)
			{
				foreach (CustomAxisTick ccTick in m_listCustomAxisTicks)
				{
					if (ccTick.m_dValue == valueAtAxis)
					{
						return ccTick.m_strText;
					}
				}
			}
			if (m_scaleType == ScaleType.Logarithmic)
			{
				// The exponent is the rounded logarithm: 1000 in base 10 gives '1e+3'; on a base-e
				// axis e squared gives '2 We'.
				if (m_dLogBase == 10 && m_logLabelsType == LogLabelsType.Log10Exponential)
				{
					int valAx = MathRoutines.RoundToInt(ETB(valueAtAxis));
					return "1e+" + valAx.ToString();
				}
				else if (m_dLogBase == System.Math.E && m_logLabelsType == LogLabelsType.LogE_MultiplesOfNeper)
				{
					int valAx = MathRoutines.RoundToInt(ETB(valueAtAxis));
					return valAx.ToString() + " We";
				}
			}

			// AxisY, AxisZ3D and AxisY3D count as vertical, so KTB labels them N/S; every other
			// axis gets E/W.
			AxisDimension dimension = AxisDimension.X;

			if (this is AxisY)
				dimension = AxisDimension.Y;
			else if (this is AxisZ3D)
				dimension = AxisDimension.Y;
			else if (this is AxisY3D)
				dimension = AxisDimension.Y;

			string strLabel = "";
			if (m_valueType == AxisValueType.Time)
			{
				try
				{
					strLabel = TimeString(valueAtAxis, formatStringTime);
				}
				catch
				{
					strLabel = "";
				}
			}
			else if (m_valueType == AxisValueType.DateTime)
			{
				try
				{
					strLabel = TimeString(valueAtAxis, formatStringTime);
				}
				catch
				{
					strLabel = "";
				}
			}
			else if (m_valueType == AxisValueType.Number)
			{
				// Magnitudes under 1e-301 are printed as an exact zero.
				if (valueAtAxis < m_cdDIT && valueAtAxis > -m_cdDIT)
					valueAtAxis = 0;
				strLabel = valueAtAxis.ToString(formatStringValue);
			}
			else
			{

				AxisValueType tempValType = m_valueType;
				strLabel = KTB(valueAtAxis, formatStringValue, dimension, m_cdDIT, tempValType);
			}
			return strLabel;
		}


		// Formats a map coordinate value; the dimension tells whether the axis is horizontal (X) or vertical (Y).
		internal static string KTB(double value, string format, AxisDimension dimension, double tolerance, AxisValueType valueType)
		{
			// Plain degrees print the number with the format. NESW degrees print the absolute
			// value plus N/S on vertical axes or E/W on horizontal ones, with no letter at 0.
			// Degrees-minutes-seconds splits the absolute value and rounds seconds to the nearest
			// whole.
			double tmpCoord = value;
			string tmpCoordStr = "";
			if (valueType == AxisValueType.MapCoordsDegrees)
			{
				if (tmpCoord < tolerance && tmpCoord > -tolerance) { tmpCoord = 0; }
				tmpCoordStr = tmpCoord.ToString(format) + "";
			}
			else if (valueType == AxisValueType.MapCoordsDegNESW)
			{
				if (tmpCoord < tolerance && tmpCoord > -tolerance) { tmpCoord = 0; }
				string coordType = "";
				double coordTypeM = 1;
				if (dimension == AxisDimension.Y)
				{
					if (tmpCoord > 0)
						coordType = "N";
					else if (tmpCoord < 0)
					{
						coordType = "S";
						coordTypeM = -1;
					}
				}
				else if (dimension == AxisDimension.X)
				{
					if (tmpCoord > 0)
						coordType = "E";
					else if (tmpCoord < 0)
					{
						coordType = "W";
						coordTypeM = -1;
					}
				}
				tmpCoordStr = (coordTypeM * tmpCoord).ToString(format) + coordType;
			}
			else if (valueType == AxisValueType.MapCoordsDegMinSecNESW || valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
			{
				string coordType = "";
				double coordTypeM = 1;
				if (dimension == AxisDimension.X)
				{
					if (tmpCoord > 0)
						coordType = "E";
					else if (tmpCoord < 0)
					{
						coordType = "W";
						coordTypeM = -1;
					}
				}
				else if (dimension == AxisDimension.Y)
				{
					if (tmpCoord > 0)
						coordType = "N";
					else if (tmpCoord < 0)
					{
						coordType = "S";
						coordTypeM = -1;
					}
				}
				// 12.5 on a horizontal axis gives 12° 30' 0''E; -0.75 on a vertical axis gives 0°
				// 45' 0''S, or 00° 45' 00''S with padding.
				double val = tmpCoord * coordTypeM;
				int valDeg = (int)val;
				double val2 = (val - valDeg) * 60;
				int valMin = (int)val2;
				double val3 = (val2 - valMin) * 60;
				int valSec = (int)(val3 + 0.5);
				// Rounding can reach 60 and carries upward: 10.99999 east gives 59' and 59.964'',
				// which rounds to 60, so the result is 11° 0' 0''E.
				if (valSec == 60)
				{
					valMin++;
					valSec = 0;
				}
				if (valMin == 60)
				{
					valDeg++;
					valMin = 0;
				}
				if (valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
				{
					tmpCoordStr = string.Format("{0:00}\u00B0 {1:00}' {2:00}''" + coordType, valDeg, valMin, valSec);
				}
				else
				{
					tmpCoordStr = string.Format("{0}\u00B0 {1}' {2}''" + coordType, valDeg, valMin, valSec);
				}

			}
			return tmpCoordStr;
		}

		// Range validation: ranges that should never overlap when axis adjustment.
		internal void LTB(double minimum, double maximum)
		{
			// Linear axes take the requested range and push it to the properties only when exactly
			// one end differs from the stored one; otherwise just infinite stored ends are
			// replaced. With 0..10 stored, 0..20 is applied but 5..20 is not. Logarithmic axes
			// replace infinite ends and always push both.
			if (m_scaleType == ScaleType.Linear)
			{
				bool oneChange = (minimum == m_dMinimum && maximum != m_dMaximum) || (maximum == m_dMaximum && minimum != m_dMinimum);
				if (Double.IsInfinity(m_dMinimum))
				{
					m_dMinimum = minimum; // Prevent exception due to x infinity value
				}
				if (Double.IsInfinity(m_dMaximum))
				{
					m_dMaximum = maximum; // Prevent exception due to x infinity value
				}
				if (oneChange)
				{
					// Override since linear.
					m_dMinimum = minimum;
					m_dMaximum = maximum;
					this.SetCurrentValue(MinimumProperty, m_dMinimum);
					this.SetCurrentValue(MaximumProperty, m_dMaximum);
				}
			}
			else
			{
				if (Double.IsInfinity(m_dMinimum))
				{
					m_dMinimum = minimum; // Prevent exception due to x infinity value
				}
				if (Double.IsInfinity(m_dMaximum))
				{
					m_dMaximum = maximum; // Prevent exception due to x infinity value
				}
				this.SetCurrentValue(MinimumProperty, m_dMinimum);
				this.SetCurrentValue(MaximumProperty, m_dMaximum);
			}
		}



		#endregion

		#region Public events

		[Description("Range has changed.")]
		public event RangeChangedHandler RangeChanged
		{
			// Lock-free add: combine with the current delegate and swap it in with
			// CompareExchange, retrying when another thread changed the field in between; remove
			// and the FormatValueLabel accessors work the same way.
			add
			{
				RangeChangedHandler BODelegateTemp = m_rangeChangedHandler;
				RangeChangedHandler BODelegateOld;
				do
				{
					BODelegateOld = BODelegateTemp;
					RangeChangedHandler BODelegateNew = (RangeChangedHandler)Delegate.Combine(BODelegateOld, value);
					BODelegateTemp = System.Threading.Interlocked.CompareExchange(ref m_rangeChangedHandler, BODelegateNew, BODelegateOld);

				} while (BODelegateTemp != BODelegateOld);
			}
			remove
			{
				RangeChangedHandler BODelegateTemp = m_rangeChangedHandler;
				RangeChangedHandler BODelegateOld;
				do
				{
					BODelegateOld = BODelegateTemp;
					RangeChangedHandler BODelegateNew = (RangeChangedHandler)Delegate.Remove(BODelegateOld, value);
					BODelegateTemp = System.Threading.Interlocked.CompareExchange(ref m_rangeChangedHandler, BODelegateNew, BODelegateOld);

				} while (BODelegateTemp != BODelegateOld);
			}
		}

		/// <summary>
		/// cancelRendering comes in as the caller's flag: MinimumChanged and MaximumChanged add
		/// flag 32768 when a handler sets it, and SetRange then skips ChildPropertyChanged.
		/// </summary>
		[Description("Delegate for event RangeChanged.")]
		public delegate void RangeChangedHandler(double newMin, double newMax, AxisBase axis, ref bool cancelRendering);

		[Description("Event to format axis tick value to custom string.")]
		public event FormatValueLabelHandler FormatValueLabel
		{
			add
			{
				FormatValueLabelHandler BODelegateTemp = m_formatValueLabelHandler;
				FormatValueLabelHandler BODelegateOld;
				do
				{
					BODelegateOld = BODelegateTemp;
					FormatValueLabelHandler BODelegateNew = (FormatValueLabelHandler)Delegate.Combine(BODelegateOld, value);
					BODelegateTemp = System.Threading.Interlocked.CompareExchange(ref m_formatValueLabelHandler, BODelegateNew, BODelegateOld);

				} while (BODelegateTemp != BODelegateOld);
			}
			remove
			{
				FormatValueLabelHandler BODelegateTemp = m_formatValueLabelHandler;
				FormatValueLabelHandler BODelegateOld;
				do
				{
					BODelegateOld = BODelegateTemp;
					FormatValueLabelHandler BODelegateNew = (FormatValueLabelHandler)Delegate.Remove(BODelegateOld, value);
					BODelegateTemp = System.Threading.Interlocked.CompareExchange(ref m_formatValueLabelHandler, BODelegateNew, BODelegateOld);

				} while (BODelegateTemp != BODelegateOld);
			}
		}

		/// <summary>
		/// Returns the FormatValueLabel handler's text, or an empty string when none is attached;
		/// with several handlers the delegate returns the last one's result.
		/// </summary>
		internal string MTB(double value)
		{
			if (m_formatValueLabelHandler != null)
			{
				return m_formatValueLabelHandler(this, value);
			}
			return "";
		}
		/// <summary>
		/// Tells whether a handler is attached, which MTB's result alone cannot show, since a
		/// handler may itself return empty text.
		/// </summary>
		internal bool NTB()
		{
			return m_formatValueLabelHandler != null;
		}
		[Description("Delegate for FormatValueLabel event.")]
		public delegate string FormatValueLabelHandler(AxisBase axis, double value);
		#endregion

		#region Static

		/// <summary>
		/// Rounds a range to a 1-2-5 value: result is the smallest allowed value above the range (2
		/// and 5 each gated by a flag), retDiv the next smaller step as a fraction of dv. Greater
		/// returns result, NearestSmaller the smaller step, Nearest whichever is closer. For range
		/// 3 with both flags, result is 5 and the smaller step 0.2 × 10 = 2, and Nearest gives 2
		/// since 3 - 2 &lt; 5 - 3.
		/// </summary>
		public static double CalculateUserFriendlyScaleRange(double range, out string valueFormat, UserFriendlyScaleCalcCondition condition, ScaleMultipleFlags flags)
		{
			double l = System.Math.Log10(range);
			double result = l / 10;
			int magnitude = (int)l;
			double dv = System.Math.Pow(10, magnitude - 1);
			bool low = false;
			if (magnitude < 0)
			{
				low = true;
				magnitude = -magnitude;
			}
			valueFormat = "#0";
			int i;
			double retDiv = .5;
			double cdiv = dv;
			for (i = 0; ; i++)
			{
				dv = System.Math.Pow(10, i) * cdiv;
				if (range < dv)
				{
					if (range < dv * 0.1)
					{
						result = dv * 0.1;
						retDiv = .05;
						break;
					}
					else if (range < dv * 0.2 && (flags & ScaleMultipleFlags.Allow2) == ScaleMultipleFlags.Allow2)
					{
						result = dv * 0.2;
						retDiv = .1;
						break;
					}
					else if (range < dv * 0.5 && (flags & ScaleMultipleFlags.Allow5) == ScaleMultipleFlags.Allow5)
					{
						result = dv * 0.5;
						retDiv = .2;
						break;
					}
					else if (range < dv * 1)
					{
						result = dv * 1;
						retDiv = .5;
						break;
					}
				}
			}
			// Adjust the order of magnitude in order to get right label precision.
			if (range < 1)
				magnitude++;
			// Small ranges get one decimal per order of magnitude, e.g. 0.03 gives '#0.00', and
			// magnitude 6 or more switches to '0.0E+0'.
			if (low || range < .5)
			{
				if (magnitude < 6)
				{
					valueFormat = valueFormat + ".";
					for (i = 0; i < magnitude; i++)
						valueFormat = valueFormat + "0";
				}
				else
					valueFormat = "0.0E+0";
			}
			else if (6 <= magnitude)
				valueFormat = "0.0E+0";
			if (condition == UserFriendlyScaleCalcCondition.Greater)
				return result;
			// A step whose flag is missing drops to the next permitted one: 0.5 to 0.2 to 0.1, and
			// 0.05 to 0.02 to 0.01. Without Allow5, range 3 gives result 10 and a smaller step of
			// 2.
			if (retDiv == .5 && (flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5)
				retDiv = .2;
			if (retDiv == .2 && (flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2)
				retDiv = .1;
			if (retDiv == .05 && (flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5)
				retDiv = .02;
			if (retDiv == .02 && (flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2)
				retDiv = .01;
			if (condition == UserFriendlyScaleCalcCondition.NearestSmaller)
			{
				// A half step of a dv at or below 1 needs one more decimal, which is added here
				// and in the Nearest branch.
				if (retDiv == .5 && dv <= 1)
				{
					if (valueFormat.Length == 1)
						valueFormat = valueFormat + ".";
					valueFormat = valueFormat + "0";
				}
				return retDiv * dv;
			}
			if (condition == UserFriendlyScaleCalcCondition.Nearest)
			{
				double r = range - retDiv * dv;
				double g = result - range;
				if (r < g)
				{
					if (retDiv == .5 && dv <= 1)
					{
						if (valueFormat.Length == 1)
							valueFormat = valueFormat + ".";
						valueFormat = valueFormat + "0";
					}
					return retDiv * dv;
				}
				return result;
			}
			return result;
		}

		#endregion
	
		#region Written from the callers
		// Values on the scale: the value itself on a linear axis, its logarithm in the log base on a
		// logarithmic one; the range ends in the same terms. The series and the view name them so.
		internal double ToScaledValue(double value)
		{
			return m_scaleType == ScaleType.Logarithmic ? ETB(value) : value;
		}

		internal double ScaledMinimum
		{
			get { return m_scaleType == ScaleType.Logarithmic ? UC : m_dMinimum; }
		}

		internal double ScaledMaximum
		{
			get { return m_scaleType == ScaleType.Logarithmic ? TC : m_dMaximum; }
		}

		// 011's names of the scaled value and the scaled range ends.
		internal double qtdur(double value)
		{
			return ToScaledValue(value);
		}

		internal double cjlws
		{
			get { return ScaledMinimum; }
		}

		internal double cjlwr
		{
			get { return ScaledMaximum; }
		}

		/// <summary>
		/// Unlike ToScaledValue, GetLogValue and ConvertValueToLogOfBase apply ETB whatever the
		/// scale type.
		/// </summary>
		internal double GetLogValue(double value)
		{
			return ETB(value);
		}

		/// <summary>
		/// AxisValueToUnscaled, ToScaleValue, AxisValueToLogarithmicValue, ToLogScale and qtdur all
		/// return ToScaledValue's result.
		/// </summary>
		internal double AxisValueToUnscaled(double value)
		{
			return ToScaledValue(value);
		}

		internal double ToScaleValue(double value)
		{
			return ToScaledValue(value);
		}

		// The gap between the tick labels and the ticks under the drawing code's names.
		internal double m_dLabelTickGap
		{
			get { return m_iLabelTickGap; }
		}

		internal float m_fLabelTickGap
		{
			get { return m_iLabelTickGap; }
		}

		internal double AxisValueToLogarithmicValue(double value)
		{
			return ToScaledValue(value);
		}

		internal double ToLogScale(double value)
		{
			return ToScaledValue(value);
		}

		/// <summary>
		/// These log-limit aliases return UC and TC whatever the scale type, unlike ScaledMinimum
		/// and ScaledMaximum.
		/// </summary>
		internal double m_dLogCurrentMinimum
		{
			get { return UC; }
		}

		internal double m_dLogCurrentMaximum
		{
			get { return TC; }
		}

		internal double LogMinimum
		{
			get { return UC; }
		}

		internal double LogMaximum
		{
			get { return TC; }
		}

		internal double m_logMinimum
		{
			get { return UC; }
		}

		internal double m_logMaximum
		{
			get { return TC; }
		}

		internal double m_LogMin
		{
			get { return UC; }
		}

		internal double m_LogMax
		{
			get { return TC; }
		}

		// The owner node (012's A); its change notices go to it.
		internal ChartNode A
		{
			get { return owner as ChartNode; }
		}

		// The logarithm of a value in the axis's log base, and the log limits, under the X axis's names.
		internal double ConvertValueToLogOfBase(double value)
		{
			return ETB(value);
		}

		/// <summary>
		/// The setters write UC and TC directly, without ETB and without any change notice.
		/// </summary>
		internal double m_dLogMinLimitBase
		{
			get { return UC; }
			set { UC = value; }
		}

		internal double m_dLogMaxLimitBase
		{
			get { return TC; }
			set { TC = value; }
		}

		// The custom ticks under the X axis's name.
		internal CustomAxisTickObservableCollection m_listTicks
		{
			// Creates an empty owned collection when none is set, but, unlike CreateCustomTicks,
			// does not store it in CustomTicksProperty.
			get
			{
				if (m_listCustomAxisTicks == null)
					m_listCustomAxisTicks = new CustomAxisTickObservableCollection(this);
				return m_listCustomAxisTicks;
			}
		}

		/// <summary>
		/// The label text of the custom tick at the value, when custom ticks are on and one is there; else null.
		/// </summary>
		internal string GetCustomTickLabel(double value)
		{
			// Unlike FormatAxisValue this ignores AutoFormatLabels, and it matches values exactly,
			// so a tick at 0.3 is not found for 0.1 + 0.2.
			if (!m_bCustomTicksEnabled || m_listCustomAxisTicks == null)
				return null;
			foreach (CustomAxisTick tick in m_listCustomAxisTicks)
			{
				if (tick.m_dValue == value)
					return tick.m_strText;
			}
			return null;
		}

		/// <summary>
		/// Keeps the maximum above the minimum: an empty or inverted range is opened to one unit (or, with
		/// bKeepMinimum false, around its middle).
		/// </summary>
		internal static void UpdateRangesByMode(ref double minimum, ref double maximum, bool bKeepMinimum)
		{
			// 5..5 with bKeepMinimum becomes 5..6; 7..3 without it is centred on 5 and becomes
			// 4.5..5.5.
			if (maximum > minimum)
				return;
			if (bKeepMinimum)
			{
				maximum = minimum + 1;
			}
			else
			{
				double middle = (minimum + maximum) / 2;
				minimum = middle - 0.5;
				maximum = middle + 0.5;
			}
		}

		/// <summary>
		/// Time label format for a range of seconds: finer formats for shorter ranges.
		/// </summary>
		internal static string GetTimeLabelFormat(double rangeSeconds)
		{
			// 9.9 s gives 'HH:mm:ss.fff', 10 s already 'HH:mm:ss', and a full day of 86,400 s the
			// date format.
			if (rangeSeconds < 10)
				return "HH:mm:ss.fff";
			if (rangeSeconds < 24 * 3600)
				return "HH:mm:ss";
			return "dd.MM.yyyy HH:mm";
		}
		#endregion
}
}
