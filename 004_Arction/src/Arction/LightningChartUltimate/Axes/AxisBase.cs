using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Axes
{
	/// <summary>
	/// Base class for X and Y axes.
	/// </summary>
    [Serializable]
	[Description("Base class for X and Y axes.")]
	public class AxisBase : MouseItemBase
	{
		#region Private field
		private const string m_cstrTag = "paTu"; 

		[Description("Minimum value range (max - min).")]
		protected const double cdMinRange = 1e-300;

		[Description("Double variable inaccuracy tolerance.")]
		protected const double m_cdDIT = 1e-301;

		[NonSerialized]
		internal int 			m_iLabelHeight = 10; // estimated label height in layout calculation

		[NonSerialized]
        internal Rectangle		m_rectBoundsOriginal = new Rectangle();
		[NonSerialized]
        internal Rectangle		m_rectBoundsAlignment = new Rectangle();
		[NonSerialized]
        internal double 		m_dMaxUnscaled = 10;
		[NonSerialized]
        internal double 		m_dMinUnscaled = 1;
        [NonSerialized]
        internal double[]		m_aValuesAtMajorDivTicks = null;
        [NonSerialized]
        internal double[]		m_aValuesAtMinorDivTicks = null;
        [NonSerialized]
        internal string 		m_strMajorDivLabelFormat = "";
        [NonSerialized]
        internal string		 	m_strMinorDivLabelFormat = "";
        [NonSerialized]
        internal List<CustomAxisTick> m_listSortedCustomTicks = new List<CustomAxisTick>();
		
		[NonSerialized]
		private const double 	cdTicksPerSecond = 10000000.0; // One microsecond is equal to ten ticks.

		[NonSerialized]
		private int				m_iCustomTickCount = 0;
		#endregion

		#region Properties
		internal bool 			m_bDivisionReduction = true;
		internal double			m_dMaximum = 10;
		internal bool			m_bCustomTicksEnabled					= false;
		internal double			m_dMinimum = 0;
		internal ScaleType		m_scaleType	= ScaleType.Linear;
		internal AxisTickStyle 	m_majorTickStyle;
		internal AxisTickStyle 	m_minorTickStyle;	
		internal GridOptions 	m_majorGrid;
		internal GridOptions 	m_minorGrid;
		internal double			m_dZeroLogClamp							= 1E-50; // Settable LogZeroClamp
		internal double			m_dLogBase								= 10;
		internal bool			m_bVisible								= true;
		internal bool 			m_bAutoDivSpacing 						= true;
		internal double 		m_dAutoDivSpacePercent					= 50.0;
		internal bool 			m_bAutoFormatLabels 					= true;
		internal Color			m_axisColor								= Color.Black;
		internal double			m_dAxisThickness						= 3;
		internal int 			m_iLabelTickGap							= 5;
		internal bool 			m_bLabelsVisible						= true;
		internal double 		m_dMajorDivMagnitude					= 1.0;
		internal int 			m_iMajorDivCount						= 5;
		internal int 			m_iMinorDivCount						= 5;
		internal AxisValueType 	m_valueType								= AxisValueType.Time;
		internal string			m_strLabelsNumberFormat					= "0.0";
		internal string 		m_strLabelsTimeFormat					= "HH:mm:ss";
		internal int 			m_iDateOriginDay						= 1;
		internal int			m_iDateOriginMonths						= 1;
		internal int 			m_iDateOriginYears						= 2010;

		[NonSerialized]
		internal long 			m_lDateOriginTicks;
		internal bool			m_bKeepDivCount							= true;

		internal List<CustomAxisTick> m_listCustomAxisTicks;
		internal Font			m_labelsFont;
		internal Color 			m_labelsFontColor						= DefaultColors.AxisLabels;
		internal double 		m_dLabelsAngle							= 0.0F;
		internal LogLabelsType	m_logLabelsType							= LogLabelsType.Regular;

		[NonSerialized]
		internal float			m_fRenderingInfo						= 0;
        [NonSerialized]
        internal double			m_dIntMin								= 0;
		[NonSerialized]
        internal double			m_dIntMax								= 0;
		[NonSerialized]
        internal double			m_dPreviousSavedMinimum					= 0;
		[NonSerialized]
        internal double			m_dPreviousSavedMaximum					= 0;
		[NonSerialized]
        internal bool           m_bRangeChangedEnabled                  = true;
        [NonSerialized]
        internal bool           m_bStateFlag                            = false;
		[NonSerialized]
		internal bool			m_bClampLogZero		= true;

		#endregion

		#region Events
		[NonSerialized] 
		private RangeChangedHandler 		m_rangeChanged;
		[Description("Range has changed.")]
		public event RangeChangedHandler	RangeChanged			{ add { m_rangeChanged += value; } remove{ m_rangeChanged -= value; } }

		[NonSerialized] 
		private FormatValueLabelHandler 	m_formatValueLabel;
		[Description("Event to format axis tick value to custom string.")]
		public event FormatValueLabelHandler	FormatValueLabel	{ add { m_formatValueLabel += value; } remove{ m_formatValueLabel -= value; } }
		#endregion

		#region Constructors
		internal AxisBase() : base() {}
		protected AxisBase(IChartNode owner) : base(owner) {}
		#endregion

		#region Delegates
        [Description("Delegate for event RangeChanged.")]
		public delegate void RangeChangedHandler(double newMin, double newMax, AxisBase axis, ref bool cancelRendering); 

        [Description("Delegate for FormatValueLabel event.")]
        public delegate string FormatValueLabelHandler(AxisBase axis, double value); 
		#endregion

		#region Serialization
		/// <summary>
		/// Initialize delegates after deserialization.
		/// </summary>
		/// <param name="context">Serialization context.</param>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// The subclass's deserialization hook runs before owners are re-linked, since parent
			// links are not serialized.
			HandleDeserialization();
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Implemented by subclass to handle deserialization.
		/// </summary>
		protected virtual void HandleDeserialization()
		{
		}
		#endregion
        
        // Minimum limit. This is rather arbitrary.
        internal static double s_dMinLimit = -1E300;

        #region IDisposable
		/// <summary>
		/// Called by the garbage collector to finalize an instance of the axis.
		/// </summary>
		~AxisBase()
		{
			// Clean everything here, if Dispose method has not been called.
			Dispose();
		}

		/// <summary>
		/// Free all resources allocated by the axis.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// The font is owned by the axis and released here. A font assigned through LabelsFont
			// is disposed as well.
			if(m_labelsFont != null)
			{
				m_labelsFont.Dispose();
				m_labelsFont = null;
			}
		}
		#endregion
		
		#region Creation
        /// <summary>
        /// Gives two equal limits a nonzero span. The first step is about twelve decimal orders
        /// below |min|: for min = 1000 it is 1e-9, and it grows tenfold until the sum differs from
        /// min.
        /// </summary>
        internal static void SeparateEqualLimits(ref double min, ref double max, bool adjustMaximum)
        {
            // For min = 0 this gives -Infinity and the step is 0. The loop then runs out its
            // attempts and falls through to the extreme-value fallback.
            double logValue = Math.Log10(Math.Abs(min));
            double step = Math.Pow(10.0, logValue - 12.0);
            int attempts = 16;
            if (adjustMaximum)
            {
                max = min + step;
                while ((min == max) && (attempts >= 0))
                {
                    step *= 10;
                    max = min + step;
                    attempts--;
                }
            }
            else
            {
                min = max - step;
                while ((min == max) && (attempts >= 0))
                {
                    step *= 10;
                    min = max - step;
                    attempts--;
                }
            }
            // The loop stops once attempts drops below zero. Note the check is <= 0, so a limit
            // that separated on the very last try is still replaced by the extreme value.
            if (attempts <= 0)
            {
                if (adjustMaximum)
                {
                    max = Double.MaxValue;
                }
                else
                {
                    min = Double.MinValue;
                }
            }
        }

        /// <summary>
        /// Create labels font.
        /// </summary>
        protected virtual void CreateLabelsFont()
        {
            m_labelsFont = new Font(FontFamily.GenericSansSerif, 10);
        }

        private void CreateCustomTicks()
        {
            m_listCustomAxisTicks = new List<CustomAxisTick>();
        }
		/// <summary>
		/// Create styles for major grids.
		/// </summary>
		protected virtual void CreateMajorGridStyle()
		{
            m_majorTickStyle = new AxisTickStyle(this);
			m_majorTickStyle.m_iLineLength = 8;
			m_majorTickStyle.m_color = DefaultColors.AxisMajorDivTick;
			m_majorTickStyle.m_enumAlignment = Alignment.Near;
		}

		/// <summary>
		/// Create styles for minor grids.
		/// </summary>
		protected virtual void CreateMinorTickStyle()
		{
            m_minorTickStyle = new AxisTickStyle(this);
			m_minorTickStyle.m_iLineLength = 6;
			// The minor tick colour is the major colour at half alpha, and the grids below use
			// quarter alpha of their tick colour.
			m_minorTickStyle.m_color = Color.FromArgb(m_majorTickStyle.m_color.A / 2, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B);
			m_minorTickStyle.m_enumAlignment = Alignment.Near;
		}

		/// <summary>
		/// Create grid for major divisions.
		/// </summary>
		protected virtual void CreateMajorGrid()
		{
            m_majorGrid = new GridOptions(this);
			m_majorGrid.m_color = Color.FromArgb(m_majorTickStyle.m_color.A / 4, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B);
			m_majorGrid.m_enumPattern = LinePattern.Dot;
			m_majorGrid.m_iPatternScale = 2;
			m_majorGrid.m_bVisible = true;
		}

		/// <summary>
		/// Create grid for minor divisions.
		/// </summary>
		protected virtual void CreateMinorGrid()
		{
            m_minorGrid = new GridOptions(this);
			m_minorGrid.m_color = Color.FromArgb(m_minorTickStyle.m_color.A / 4, m_minorTickStyle.m_color.R, m_minorTickStyle.m_color.G, m_minorTickStyle.m_color.B);
			m_minorGrid.m_enumPattern = LinePattern.Dot;
			m_minorGrid.m_iPatternScale = 1;
			m_minorGrid.m_bVisible = false;
		}
		#endregion

		#region Properties
		private void SetMajorTickStyle(AxisTickStyle style)
		{	
			m_majorTickStyle = style;
			if (m_majorTickStyle != null)
			{
				m_majorTickStyle.SetSubNodeOwners(this);
			}
		}
		
		private void SetMinorTickStyle(AxisTickStyle style)
		{	
			m_minorTickStyle = style;
			if (m_minorTickStyle != null)
			{
				m_minorTickStyle.SetSubNodeOwners(this);
			}
		}

		private void SetMajorGrid(GridOptions grid)
		{	
			m_majorGrid = grid;
			m_fRenderingInfo = 0;
			if (m_majorGrid != null)
			{
				m_majorGrid.SetSubNodeOwners(this);
			}
		}


		private void SetMinorGrid(GridOptions grid)
		{	
			m_minorGrid = grid;
			m_fRenderingInfo = 0;
			if (m_minorGrid != null)
			{
				m_minorGrid.SetSubNodeOwners(this);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sets new range to an axis.
		/// </summary>
		/// <param name="minimum">Minimum value.</param>
		/// <param name="maximum">Maximum value.</param>
        /// <example>
        /// private void SetRangeExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum and maximum limits of a X-side axis
        ///     arctChart.ViewXY.XAxes[ 0 ].SetRange(-0.5, 2.3);
        /// 
        ///     // Set the title on a top side of the chart
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Chart -0.5 to 2.25";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        public void SetRange(double minimum, double maximum)
		{
			m_fRenderingInfo = 0;
			// Make min less than max.
            double min = minimum;
            double max = maximum;
			if (minimum > maximum)
			{
				min = maximum;
				max = minimum;
			}

			// Make sure min and max are not equal.
			if (min == max)
				max = min + cdMinRange;
			// Runs with adjustMaximum = false, so it lowers min rather than raising max.
			if (min == max)
				SeparateEqualLimits(ref min, ref max, false);

			#region Check axis range against min and max limits.
			if (Double.IsNegativeInfinity(min))
				min = Double.MinValue;
			else if (Double.IsPositiveInfinity(min))
				min = Double.MaxValue;

			if (Double.IsPositiveInfinity(max))
				max = Double.MaxValue;
			else if (Double.IsNegativeInfinity(max))
				max = Double.MinValue;

			// Halve the limits if the range overflows.
            double newRange;
			// The difference of two finite doubles can overflow, for example MaxValue - MinValue.
			// Halving both keeps the span finite.
			if (Double.IsInfinity(max-min))
			{
				max /= 2.0;
				min /= 2.0;
				// Defensive reorder. Halving both limits by the same factor keeps their order, so
				// this branch only matters if an earlier step left them reversed.
				if (max < min)
				{
                    newRange = min;
					min = max;
					max = newRange;
				}
			}
			#endregion

			// No change means no RangeChanged event and no repaint request.
			if (min == m_dMinimum && max == m_dMaximum)
				return;
			#region Update: minimum, logarithmic minUnscaled, maximum, logarithmic maxUnscaled.
			bool minChanged = m_dMinimum != min;
			m_dMinimum = min;
			// On a log scale the minimum is clamped up to LogZeroClamp before its log is cached.
			// This stops a zero or negative minimum from reaching Math.Log.
			if (m_scaleType == ScaleType.Logarithmic)
			{
				if (m_dMinimum <= m_dZeroLogClamp)
					m_dMinimum = m_dZeroLogClamp;
				m_dMinUnscaled = ToLog(m_dMinimum);
			}
			m_dIntMin = m_dMinimum;

			bool maxChanged = m_dMaximum != max;
			// Maximum's setter raises RangeChanged itself. It is muted here so that SetRange
			// raises the event once, after both limits are set.
			m_bRangeChangedEnabled = false; // Prevent RangeChanged during Maximum update
			Maximum = max;
            m_dIntMax = m_dMaximum;
			m_bRangeChangedEnabled = true; // Allow RangeChanged again

			#endregion

			if (minChanged	|| maxChanged)
			{
				bool cancel = false;
				// A handler can set cancel. If it does, the change-notification flags are not sent
				// up.
				OnRangeChanged(ref cancel);
				if (!cancel)
					ChildPropertyChanged(this, this, 131200u, "");
			}
		}     

		/// <summary>
		/// Sets date origin to specified date.
		/// </summary>
		/// <param name="date">Date to use as origin.</param>
        /// <example>
        /// private void Form1_Load(object sender, EventArgs e)
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to set the date origin
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.Time;
        /// 
        ///     // Set the date origin for the X-axis. Generates the X-axis LabelsTimeFormat value from that
        ///     arctChart.ViewXY.XAxes[ 0 ].SetDateOrigin(new DateTime(2008, 6, 16));
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        public void SetDateOrigin(DateTime date)
		{
            m_iDateOriginDay = date.Day;
            m_iDateOriginMonths = date.Month;
			m_iDateOriginYears = date.Year;
			UpdateDateOrigin();
			ChildPropertyChanged(this, this, 0, "");
		}

		private void UpdateDateOrigin()
		{
			m_fRenderingInfo = 0; // rendering info becomes invalid
			// Throws if the stored day is invalid for that month, such as day 31 in month 2. The
			// Day and Month setters clamp each field on its own.
			m_lDateOriginTicks = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks;
		}

		/// <summary>
		/// Convert from system date time value to axis value.
		/// </summary>
		/// <param name="dateTime"></param>
        /// <example>
        /// private void DateTimeToAxisValueExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to be able set the divisions form specific date
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.Time;
        /// 
        ///     // Adjust X-axis division division positioning to specified date
        ///     arctChart.ViewXY.XAxes[ 0 ].SetDateOrigin(new DateTime(2008, 6, 16));
        /// 
        ///     // Convert the date to X-axis values and print it
        ///     double axisValueDoubleFromDateTime = arctChart.ViewXY.XAxes[ 0 ].DateTimeToAxisValue(new DateTime(2008, 6, 16));
        /// 
        ///     // Convert the double back to DateTime and print it
        ///     DateTime dateTimeValueFromDouble = arctChart.ViewXY.XAxes[ 0 ].AxisValueToDateTime(axisValueDoubleFromDateTime);
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        public double DateTimeToAxisValue(DateTime dateTime)
		{
			// Axis values are seconds from the date origin. DateTime ticks are 100 ns, so one
			// second equals 10,000,000 ticks.
			return (((dateTime.Ticks- m_lDateOriginTicks) / cdTicksPerSecond));
		}

        /// <summary>
        /// Converts an axis value to DateTime.
        /// </summary>
        /// <param name="axisValue"></param>
        /// <example>
        /// private void DateTimeToAxisValueExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to be able set the divisions form specific date
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.Time;
        /// 
        ///     // Adjust X-axis division division positioning to specified date
        ///     arctChart.ViewXY.XAxes[ 0 ].SetDateOrigin(new DateTime(2008, 6, 16));
        /// 
        ///     // Convert the date to X-axis values and print it
        ///     double axisValueDoubleFromDateTime = arctChart.ViewXY.XAxes[ 0 ].DateTimeToAxisValue(new DateTime(2008, 6, 16));
        /// 
        ///     // Convert the double back to DateTime and print it
        ///     DateTime dateTimeValueFromDouble = arctChart.ViewXY.XAxes[ 0 ].AxisValueToDateTime(axisValueDoubleFromDateTime);
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        public DateTime AxisValueToDateTime(double axisValue)
        {
            // Going through decimal avoids binary-double rounding error when scaling seconds to
            // ticks. A value far outside the DateTime range throws here.
            long ticks = (long)((decimal)axisValue * 10000000) + m_lDateOriginTicks;
            DateTime t = new DateTime(ticks);
            return t;
        }

		/// <summary>
		/// Returns time string.
		/// </summary>
		/// <param name="valueAtAxis">Axis value.</param>
		/// <param name="formatStringTime">Format for the time value.</param>
		/// <returns>Time string.</returns>
        /// <example>
        /// private void TimeStringExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Convert 10 days into string representation
        ///     string customTime = arctChart.ViewXY.XAxes[ 0 ].TimeString(10 * 24 * 60 * 60, "dd.HH");
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        public string TimeString(double valueAtAxis, string formatStringTime) // axisvalue, timeformat
		{
            string timeString = "";
            int fPos = formatStringTime.IndexOf("f");
            // The sign is removed before building the DateTime, because negative ticks are not
            // allowed. A '-' is then put in front of the text.
            bool isNegative = valueAtAxis < 0;
            if (isNegative)
                valueAtAxis = -valueAtAxis;
            // fPos > 0 requires at least one character before the first 'f'. A format that starts
            // with 'f' takes the plain path.
            if (fPos > 0)
            {
                int lastF = formatStringTime.LastIndexOf('f');
                // Counts from the first to the last 'f'. This assumes the 'f' characters form one
                // contiguous run, as in "HH:mm:ss.fff", where f = 3.
                int f = lastF - fPos + 1;

                string preF = formatStringTime.Substring(0, fPos);
                double millis = 0;
                if (1 < f)
                    millis = (int)(valueAtAxis + (5.0 / Math.Pow(10, f + 1)));
                else
                    millis = (int)valueAtAxis;
                TimeSpan span = TimeSpan.FromSeconds(millis);
                DateTime date = new DateTime(span.Ticks);
                // Only DateTime axes shift by the origin. Time axes show elapsed time counted from
                // DateTime(0).
                if (m_valueType == AxisValueType.DateTime)
                    date = date.Add(TimeSpan.FromTicks(new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks));

                timeString = date.ToString(preF);
                // The remainder is taken from the unrounded value. For 12.3456 with "ss.ff" it
                // gives 0.3456, which formats as "0.35", and Substring(2, 2) yields "35".
                double frac = valueAtAxis % 1;
                string fString = "0.";
                for (int i = 0; i < f; i++)
                    fString += "0";
                // Substring(2, f) assumes ToString returns a leading digit and the decimal
                // separator before the f digits. A fraction that rounds up to 1 produces a string
                // whose length differs from that.
                timeString += frac.ToString(fString).Substring(2, f);
            }
            else
            {
                TimeSpan span = TimeSpan.FromSeconds(valueAtAxis);
                DateTime date = new DateTime(span.Ticks);
                if (m_valueType == AxisValueType.DateTime)
                    date = date.Add(TimeSpan.FromTicks(new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks));

                timeString = date.ToString(formatStringTime);
            }
            if (isNegative)
                return "-" + timeString;

            return timeString;
		}

		internal virtual void UpdateCustomTicks()
		{
			if(m_bCustomTicksEnabled)
				SortCustomTicks();
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Handles one of the contained ItemListChanged events.
		/// </summary>
		/// <param name="sender">Event sender.</param> 
		/// <param name="e">Event arguments.</param>
		protected void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			ChildPropertyChanged(this, sender, 0, "");
		}

		/// <summary>
		/// Gets called by child objects when their properties have changed.
		/// </summary>
		/// <param name="relayer">Object that invoked the ChildPropertyChanged event.</param>
		/// <param name="source">Object that caused the initial event that initiated rendering.</param>
		/// <param name="flags">Changed reasons.</param>
		/// <param name="param">Any string parameters.</param>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if(relayer is AxisTickStyle)
			{
				// Tick style changes add layout flag 2u, the same flag the Visible and thickness
				// setters use.
				flags |= 2u;
				UpdateCustomTicks();
			}
			if(relayer is CustomAxisTick)
			{
				SortCustomTicks();
				UpdateCustomTicks();
			}
			if(relayer is GridOptions)
			{
				UpdateCustomTicks();
			}
			// Every change is relayed up the owner chain with this axis as the relayer.
			if(owner != null)
				owner.ChildPropertyChanged(this, source, flags, param);
		}
		
		/// <summary>
		/// Set self as owner to all subnodes.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = base.SetSubNodeOwners(ownerNode);
			if(m_majorTickStyle != null)
				changed |= m_majorTickStyle.SetSubNodeOwners(this);
			if(m_minorTickStyle != null)
				changed |= m_minorTickStyle.SetSubNodeOwners(this);

			if(m_majorGrid != null)
				changed |= m_majorGrid.SetSubNodeOwners(this);
			if(m_minorGrid != null)
				changed |= m_minorGrid.SetSubNodeOwners(this);
			if (m_listCustomAxisTicks != null && m_listSortedCustomTicks != null)
			{
				// The tick count is cached, so owners are only re-set when the list length
				// changes. A same-length replacement of ticks in the list is not noticed here.
				if(m_listCustomAxisTicks.Count != m_iCustomTickCount)
				{
					foreach(CustomAxisTick customAxisTick in m_listCustomAxisTicks)
						changed |= customAxisTick.SetSubNodeOwners(this);
					m_iCustomTickCount = m_listCustomAxisTicks.Count;
				}
				// The sorted copy is rebuilt when owners changed or when it has fallen out of sync
				// with the source list.
				if(changed || (m_listCustomAxisTicks.Count != m_listSortedCustomTicks.Count))
				{
					SortCustomTicks();
					UpdateCustomTicks();
				}
			}
			return changed;
		}

		/// <summary>
		/// Notifies the axis that one or more custom ticks have been changed.
		/// </summary>
		public void InvalidateCustomTicks()
		{
			UpdateCustomTicks();
		}
		#endregion

		#region Private methods
		private string GetDateTimeRangeString()
		{
			// Replacing ',' with '.' undoes current-culture decimal commas so that an invariant
			// parse reads the number back. A culture that uses '.' as a group separator would not
			// round-trip.
			string temp1 = m_dMinimum.ToString(); 
			temp1 = temp1.Replace(',', '.');
			string temp2 = m_dMaximum.ToString(); 
			temp2 = temp2.Replace(',', '.');

			double min = double.Parse(temp1, CultureInfo.InvariantCulture);
			double max = double.Parse(temp2, CultureInfo.InvariantCulture);

			DateTime start = AxisValueToDateTime(min);
			DateTime stop = AxisValueToDateTime(max);
			// Both limits are written in ISO round-trip form with seven fractional digits and the
			// offset, joined by ';'. The setter splits on that same character.
			string result =  start.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz") + ";" + stop.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
			return result;
		}

		private void SetDateTimeRangeString(string range)
		{
			// A string without ';' is ignored silently. Any parse failure below is also swallowed,
			// leaving the range unchanged.
			if (range.IndexOf(';') < 0)
				return ;
			try
			{				
				string[] parts = range.Split(new char[] { ';' });
                System.DateTime start = DateTime.Parse(parts[0]);
				System.DateTime stop = DateTime.Parse(parts[1]);
				System.DateTime origin = new System.DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
				// If the start is before the origin, the origin moves to one year before the
				// start. This keeps axis values positive.
				if (start < origin)
				{
					m_iDateOriginYears = start.Year - 1;
					m_iDateOriginMonths = start.Month;
					m_iDateOriginDay = start.Day;
					UpdateDateOrigin();
				}
				double min =  DateTimeToAxisValue(start);
				double max = DateTimeToAxisValue(stop);
				SetRange(min, max);
			}
			catch{}
		}
		#endregion

		#region Internal methods
		internal void OnRangeChanged(ref bool cancel)
		{
			// The handler runs only when B is set, the event is not muted, and someone has
			// subscribed.
			if (B != null && m_bRangeChangedEnabled && m_rangeChanged != null)
			{
				double oldMin = m_dMinimum;
				double oldMax = m_dMaximum;
				m_rangeChanged(m_dMinimum, m_dMaximum, this, ref cancel);
				// If the handler moved the limits itself, the saved and internal copies are
				// re-synced to what it left.
				if ((oldMin != m_dMinimum	||	 oldMax != m_dMaximum))
				{
					m_dPreviousSavedMinimum = m_dIntMin = m_dMinimum;
					m_dPreviousSavedMaximum = m_dIntMax = m_dMaximum;
				}
			}
		}

		/// <summary>
		/// Calculates interval values for linear grid lines. 
		/// </summary>
		/// <param name="length">Axis length in pixels.</param>
		/// <param name="blockShift">Helps to shift axis to right position if necessary.</param>
		/// <returns>Interval values.</returns>
		internal double[] GetLinearDivisionValues(float length, double blockShift)
		{
			int iDivCount;
			double lineInterval = CalculateDivisionMagnitude(length, out iDivCount);
			// One more slot than the division count, so that both end ticks fit.
			iDivCount++;

			#region first Calculate axis block shift.
			double first = 0.0;
			if (m_dMinimum >= 0)
				first = m_dMinimum + blockShift + lineInterval - (m_dMinimum + blockShift + lineInterval) % lineInterval;
			else
				first = m_dMinimum + blockShift + lineInterval - (m_dMinimum + blockShift - lineInterval) % lineInterval;

			if (m_dMinimum + blockShift < 0 || m_dMinimum % lineInterval == 0)
				first -= lineInterval;

			// A zero start is used directly, so that a tick lands on 0.
			if (m_dMinimum + blockShift == 0)
			{
				first = m_dMinimum + blockShift;
			}
			#endregion

            double[] result = null;
			try
			{
				result = new double[iDivCount];

				int actualDivs = 0;

				for (int i = 0; i < iDivCount; i++)
				{
					result[i] = first + i * lineInterval;

					// Counts only ticks within max + shift. Those ticks form a prefix because the
					// values increase.
					if (result[i] <= m_dMaximum + blockShift)
					{
						actualDivs++;
					}
				}

				// At least two ticks are always returned, even if the second one is past the
				// maximum.
				if (actualDivs < 2)
				{
					result = new double[2];

					result[0] = first;
					result[1] = first + lineInterval;
				}
				else if (iDivCount != actualDivs)
				{
					Array.Resize(ref result, actualDivs);
				}
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// Calculates interval values for logarithmic axis.
		/// </summary>
		/// <returns>Interval values.</returns>
		internal double[] GetLogarithmicDivisionValues()
		{
			// Decade count from the rounded unscaled limits, plus 2 for the partial ends. For
			// limits 1 to 1000 in base 10: 3 - 0 + 2 = 5.
			int iDivCount = (int)(Math.Round(m_dMaxUnscaled) - Math.Round(m_dMinUnscaled)) + 2;
			// Caps the array at 1000 entries. This also catches a negative result or an overflowed
			// int cast.
			if(iDivCount < 0 || iDivCount > 1000)
				iDivCount = 1000;

			double[] result = new double[iDivCount];

			// Finds the first power of the base that is at or above the minimum. For minimum < 1
			// the loop divides down to the power at or below it, and the main loop skips that
			// value if it is under the minimum.
			double value = 1.0;
			if (m_dMinimum > 1)
			{
				value = m_dLogBase;
				while (value < m_dMinimum)
					value *= m_dLogBase;
			}
			else if (m_dMinimum < 1)
			{
				value = m_dLogBase;
				while (value > m_dMinimum)
					value /= m_dLogBase;
			}

			int iDivsVisible = 0;

			// Records the starting power before the loop changes value. It is used below if no
			// power falls inside the range.
			double prevActualDiv = value;
			for (int i = 0; i < iDivCount; i++)
			{
				if (value >= m_dMinimum && value <= m_dMaximum)
				{
					result[iDivsVisible++] = value;
				}

				value *= m_dLogBase;
			}

			// No power of the base lies inside the range, for example 2 to 9 in base 10. The
			// powers around the starting value are returned instead.
			if (iDivsVisible == 0)
			{
				result = new double[2];

				if (m_dMinimum > 1)
				{
					result[0] = prevActualDiv;
					result[1] = prevActualDiv * m_dLogBase;
				}
				else if (m_dMinimum < 1)
				{
					result[0] = prevActualDiv / m_dLogBase;
					result[1] = prevActualDiv;
				}
			}
			else if (iDivCount != iDivsVisible)
			{
				Array.Resize(ref result, iDivsVisible);
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Calculates a division magnitude. 
		/// </summary>
		/// <param name="length">
		/// Number of pixels on axis.
		/// </param>
		/// <param name="remaining">
		/// Number of divisions that would be allowed to draw.
		/// </param>
		/// <returns>
		/// Magnitude of division.
		/// </returns>
        internal double CalculateDivisionMagnitude(float length, out int remaining)
		{
            #region Determine number of divisions.
            // Number of labels that fit, at one label height each. For 300 px and a label height
            // of 10 that is 30.
            int neededDivCount = (int)((double)length / (double)m_iLabelHeight);
            int specifiedDivCount = (int)((m_dMaximum - m_dMinimum) / m_dMajorDivMagnitude);
			double magnitude;
            // Fewer than two labels fit, so one division covers the whole range.
            if (neededDivCount < 2) 
			{
				magnitude = m_dMaximum - m_dMinimum;
			}
            else if (neededDivCount >= specifiedDivCount) // Specified 
			{
				magnitude = m_dMajorDivMagnitude;
			}
            else 
            {
                if (m_bDivisionReduction)
                {
                    #region Try to find a division magnitude which is multiple of m_dMajorDivMagnitude.
                    // Initial guess for magnitude = axisLength / neededDivCount.
                    double fTemp = (m_dMaximum - m_dMinimum) / neededDivCount;

                    // Add some lenience.
                    fTemp -= fTemp % m_dMajorDivMagnitude;
                    fTemp += m_dMajorDivMagnitude;

                    magnitude = fTemp;
                    #endregion
                }
                else
                {
                    magnitude = m_dMajorDivMagnitude;
                    neededDivCount = specifiedDivCount; // Use default...
                }
            }
            #endregion

            // Stops callers from dividing by zero or by a negative value.
            magnitude = Math.Max(Math.Abs(magnitude), m_cdDIT);

			// Max allowed div count.
            remaining = Math.Min(specifiedDivCount, neededDivCount);
			// Check if should add 1 to count.
            if (m_dMaximum % magnitude < m_cdDIT)
                remaining += 1;

            return magnitude;
		}

        #region Log helpers
        internal double ToLog(double value)
        {
            // Values below the clamp are lifted to it so that Math.Log never sees zero or a
            // negative number. When m_bClampLogZero is false this can return NaN or -Infinity.
            if (value < m_dZeroLogClamp && m_bClampLogZero)
                value = m_dZeroLogClamp;

            return Math.Log(value, m_dLogBase);
        }

        #endregion        
        #region Custom Ticks
        internal double[] GetTickValues(double interval, double min, double max, out string format)
		{
			format = "0.0";
			double spacing = 1;
            DetermineTickSpacing(interval, ref format, ref spacing);
            // A spacing that is NaN or infinite becomes MaxValue, so the count below comes out as
            // 1 or 0 instead of overflowing.
            if (double.IsNaN(spacing) || double.IsInfinity(spacing))
                spacing = double.MaxValue;

			int count = (int)(((max-min) / spacing)) + 1;
			// A count under 1 can only come from max < min or NaN. One tick is returned at min,
			// with infinities mapped to finite extremes and NaN mapped to a zero array.
			if (count < 1)
			{
				format = "";
				if (double.IsNaN(min))
					return new double[1];
                if (double.IsNegativeInfinity(min))
                {
                    double[] single = new double[1];
                    single[0] = double.MinValue;
                    return single;
                }
                if (double.IsPositiveInfinity(min))
                {
                    double[] single = new double[1];
                    single[0] = double.MaxValue;
                    return single;
                }
                double[] result = new double[1];
				result[0] = min;
				return result;
			}
			double start = 0;
			
			if (min == 0)
				start = 0.0;
			else if (min > 0)
			{
				// For positive min this rounds up to the next multiple of spacing. For min = 3 and
				// spacing = 2, start becomes 4.
				if ((min % spacing) == 0)
					start = min;
				else
				{
					start = min + spacing - ((min + spacing) % spacing);
				}
			}
			else
				start = min + spacing - ((min - spacing) % spacing) - spacing;

            if (double.IsNaN(start))
            {
                format = "";
				if (double.IsNaN(min))
					return new double[1];
                if (double.IsNegativeInfinity(min))
                {
                    double[] single = new double[1];
                    single[0] = double.MinValue;
                    return single;
                }
                if (double.IsPositiveInfinity(min))
                {
                    double[] single = new double[1];
                    single[0] = double.MaxValue;
                    return single;
                }
                double[] result = new double[1];
                result[0] = min;
                return result;					
			}

			// Fix rounding.
			if (start + (count - 1) * spacing > max + m_cdDIT)
                count--;

            // The caller always gets at least two ticks.
            if (count <= 1)
                count = 2;
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
				values[i] = start + i * spacing;

			return values;
		}

		internal void DetermineTickSpacing(double interval,  ref string format, ref double spacing)
        {
			if (m_valueType == AxisValueType.Number || m_valueType == AxisValueType.MapCoordsDegrees || m_valueType == AxisValueType.MapCoordsDegNESW ||
                m_valueType == AxisValueType.MapCoordsDegMinSecNESW || m_valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
            {
                // For non-finite intervals, NaN or infinite limits are replaced with finite
                // values, and a tiny spacing is returned with an empty format.
                if (double.IsNegativeInfinity(interval) || double.IsPositiveInfinity(interval) || double.IsNaN(interval))
				{
					if (double.IsNegativeInfinity(m_dMinimum))
						m_dMinimum = double.MinValue;
					else if (double.IsPositiveInfinity(m_dMinimum))
						m_dMinimum = double.MaxValue;
					else if(double.IsNaN(m_dMinimum))
						m_dMinimum = double.Epsilon;

					if (double.IsNegativeInfinity(m_dMaximum))
						m_dMaximum = double.MinValue;
					else if (double.IsPositiveInfinity(m_dMaximum))
						m_dMaximum = double.MaxValue;
					else if(double.IsNaN(m_dMaximum))
						m_dMaximum = double.Epsilon;

                    interval = Double.Epsilon;
					format = "";
                    spacing = Double.Epsilon;
                    return;
                }

                // Rounded decimal exponent of the interval. The 1-2-5 search starts one decade
                // below it.
                double logValue = Math.Round(Math.Log10(interval));
				int digits = (int)logValue;
				double magnitude = Math.Pow(10, digits - 1);
				bool isDecimal = digits < 0;
				if (isDecimal)
					digits = -digits;

				double baseMagnitude = magnitude;
				format = "0.0";
				int exponent = 0;
				// Steps up through the decades until the interval fits under a 1, 2 or 5 multiple.
				// For interval 3, magnitude 1 then 10, which gives spacing 5.
				while (true)
				{
					magnitude = Math.Pow(10, exponent) * baseMagnitude;
					if (interval < magnitude)
					{
						if (interval < magnitude * 0.1)
						{
							spacing = magnitude * 0.1;
							break;
						}
						else if (interval < magnitude * 0.2)
						{
							spacing = magnitude * 0.2;
							break;
						}
						else if (interval < magnitude * 0.5)
						{
							spacing = magnitude * 0.5;
							break;
						}
						else if (interval < magnitude * 1)
						{
							spacing = magnitude * 1;
							break;
						}
					}
					exponent++;
				}

                if (interval < 1)
                    digits++;

                double logMin = Math.Log10(Math.Abs(m_dMinimum));
                double logMax = Math.Log10(Math.Abs(m_dMaximum));
                // Exponent notation is used once the spacing has six or more digits, or when
                // either limit reaches 10^6 in magnitude.
                if (6 <= digits || 6 <= logMin || 6 <= logMax)
				{
					format = "0.E0";
					double minC = m_dMinimum + spacing - (m_dMinimum + spacing) % spacing;
					int count = (int)(((m_dMaximum - m_dMinimum)) / spacing);
					double maxC = minC + count * spacing;

					string labelMin = minC.ToString(format);
					string labelMin2 = (minC + spacing).ToString(format);
					string labelMax = maxC.ToString(format);
					string labelMax2 = (maxC - spacing).ToString(format);

					// Both end pairs of labels are compared. If neighbouring ticks would print the
					// same text, the mantissa is widened up to 12 times.
					if (labelMin == labelMin2 || labelMax == labelMax2)
					{
						format = "0.0E#0";
						for (int i = 0; i < 12; i++)
						{
							labelMin = minC.ToString(format + "e0");
							labelMin2 = (minC + spacing).ToString(format + "e0");
							labelMax = maxC.ToString(format + "e0");
							labelMax2 = (maxC - spacing).ToString(format + "e0");
							if (!(labelMin == labelMin2 || labelMax == labelMax2))
							{
								if (logMin < 0)
									format = format + "0";
								format = format + "e0";

								return;
							}
							format = format + "0";
						}
						format = format + "e0";
					}
					return;
				}

                // Adds one fixed decimal place per digit of the spacing, for example "0.0" plus
                // ".00" for interval 0.03.
                if (isDecimal || interval < 0.5)
				{
					format = format +	".";
                    for (int i = 0; i < digits; i++)
						format = format + "0";
				}
			}
            else if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
			{
                format = "HH:mm:ss";
				// Time axes step through fixed intervals. Above one second these are whole
				// seconds, minutes, hours, days, weeks and roughly 30, 90, 180 and 365 days.
				if (interval < 0.0000001)
					spacing = 1E-7;
				else if (interval < 0.000001)
					spacing = 1E-6;
				else if (interval < 0.00001)
					spacing = 1E-5;
				else if (interval < 0.0001)
					spacing = 0.0001;
				else if (interval < 0.001)
					spacing = 0.001;
				else if (interval < 0.01)
					spacing = 0.01;
				else if (interval < 0.1)
					spacing = 0.1;
				else if (interval < 1)
					spacing = 1;
				else if (interval < 5)
				{
					spacing = 5;
                    format = "HH:mm:ss";
				}
				else if (interval < 10)
					spacing = 10;
				else if (interval < 30)
					spacing = 30;
				else if (interval < 60)
					spacing = 60;
				else if (interval < 300)
					spacing = 300;
				else if (interval < 600)
					spacing = 600;
				else if (interval < 1800)
					spacing = 1800;
				else if (interval < 3600)
					spacing = 3600;
				else if (interval < 18000)
					spacing = 18000;
				else if (interval < 36000)
					spacing = 36000;
				else if (interval < 86400)
					spacing = 86400;
				else if (interval < 172800)
					spacing = 172800;
				else if (interval < 345600)
					spacing = 345600;
				else if (interval < 604800)
					spacing = 604800;
				else if (interval < 1209600)
					spacing = 1209600;
				else if (interval < 2592000)
					spacing = 2592000;
				else if (interval < 7776000)
					spacing = 7776000;
				else if (interval < 15552000)
					spacing = 15552000;
				else if (interval < 31536000)
					spacing = 31536000;
				else
					spacing = interval;

                // The label format is picked from the range width, not from the spacing.
                format = GetTimeFormat(m_dMaximum - m_dMinimum);
				// Under one second, the same 1-2-5 search as for numbers is used, and
				// fractional-second digits are added.
				if (spacing < 1)
				{
					double value = Math.Round(Math.Log10(Math.Abs(spacing)));
					int digits = (int)value;
					double magnitude = Math.Pow(10, digits - 1);
					bool dec = digits < 0;
					if (dec)
						digits = -digits;

					double magnitude2 = magnitude;
					int exponent = 0;
					while (true)
					{
						magnitude = Math.Pow(10, exponent) * magnitude2;
						if (interval < magnitude)
						{
							if (interval < magnitude * 0.1)
							{
								spacing = magnitude * 0.1;
								break;
							}
							else if (interval < magnitude * 0.2)
							{
								spacing = magnitude * 0.2;
								break;
							}
							else if (interval < magnitude * 0.5)
							{
								spacing = magnitude * 0.5;
								break;
							}
							else if (interval < magnitude * 1)
							{
								spacing = magnitude * 1;
								break;
							}
						}
						exponent++;
					}
                    format = "ss.fff";
                    if (interval < 1)
                        digits++;
                    double logMin = Math.Log10(Math.Abs(m_dMinimum));
                    double logMax = Math.Log10(Math.Abs(m_dMaximum));
                    if (6 <= digits || 6 <= logMin || 6 <= logMax)
                    {
                        format = format + "f";
                        double minC = m_dMinimum + spacing - (m_dMinimum + spacing) % spacing;
                        int count = (int)(((m_dMaximum - m_dMinimum)) / spacing);
                        double maxC = minC + count * spacing;

                        string labelMin = AxisValueToDateTime(minC).ToString(format);
                        string labelMin2 = AxisValueToDateTime(minC + spacing).ToString(format);
                        string labelMax = AxisValueToDateTime(maxC).ToString(format);
                        string labelMax2 = AxisValueToDateTime(maxC - spacing).ToString(format);

                        // Neighbouring ticks would print the same text, so 'f' digits are added. A
                        // format that throws, past seven digits, is cut back by one.
                        if (labelMin == labelMin2 || labelMax == labelMax2)
                        {
                            format = "ss.ffff";
                            for (int i = 0; i < 6; i++)
                            {
                                try
                                {
                                    labelMin = AxisValueToDateTime(minC).ToString(format);
                                    labelMin2 = AxisValueToDateTime(minC + spacing).ToString(format);
                                    labelMax = AxisValueToDateTime(maxC).ToString(format);
                                    labelMax2 = AxisValueToDateTime(maxC - spacing).ToString(format);
                                    if (!(labelMin == labelMin2 || labelMax == labelMax2))
                                    {
                                        if (logMin < 0)
                                            format = format + "f";

                                        break;
                                    }
                                }
                                catch
                                {
                                    format = format.Substring(0, format.Length - 1);
                                    break;
                                }
                                format = format + "f";
                            }
                        }
                        return;
                    }
					if (dec ||
						spacing < 0.5)
					{
						for (int i = 0; i < digits; i++)
							format = format + "f";
					}
				}
			}
        }

        internal static string GetTimeFormat(double range) 
        {
            DateTimeFormatInfo info = CultureInfo.CurrentCulture.DateTimeFormat;
            // The thresholds in seconds are 60, 30, 7 and 1 days, then 1 hour, 1 minute and 1
            // second. Formats come from the current culture down to the hour scale.
            if (range > 5184000)
                return info.YearMonthPattern;
            if (range > 2592000)
                return info.ShortDatePattern;
            if (range > 604800)
                return string.Format("{0} {1}", info.ShortTimePattern.ToString(), info.ShortDatePattern.ToString());
            if (range > 86400)
                return string.Format("{0} {1}", info.ShortTimePattern.ToString(), info.ShortDatePattern.ToString());
            if (range > 3600)
                return info.ShortTimePattern;
            if (range > 60)
                return info.LongTimePattern;
            if (range > 1)
                return "HH:mm:ss.fff";
            if (range > 0.1)
                return "ss.fff";
            if (range > 0.01)
                return "ss.ffffff";
            if (range > 0.001)
                return "ss.fffffff";
            return "ss.fffffff";
        }

        internal void SortCustomTicks() 
        {
            m_listSortedCustomTicks.Clear();
            m_listSortedCustomTicks.AddRange(m_listCustomAxisTicks);
            Comparison<CustomAxisTick> comparison = new Comparison<CustomAxisTick>(CompareCustomTicks);
            m_listSortedCustomTicks.Sort(comparison);
        }

        /// <summary>
        /// Orders ticks by value. A NaN value compares as greater than every other value.
        /// </summary>
        private static int CompareCustomTicks(CustomAxisTick first, CustomAxisTick second) 
        {
            if(first.m_dValue < second.m_dValue) 
                return -1;
            if(first.m_dValue == second.m_dValue) 
                return 0;
            return 1;
        }

        public string FormatAxisValue(double valueAtAxis, string formatStringTime, string formatStringValue)
        {
            #region Custom ticks
            // Custom tick text replaces the formatted value only on an exact double match, and
            // only when auto formatting is off.
            if (m_bCustomTicksEnabled && !m_bAutoFormatLabels && m_listCustomAxisTicks != null)
            {
                foreach (CustomAxisTick i in m_listCustomAxisTicks)
                {
                    if (i.m_dValue == valueAtAxis)
                        return i.m_strText;
                }
            }
            #endregion

            #region LogLabelsFormat
            if (m_scaleType == ScaleType.Logarithmic)
            {
                // The exponential label styles need an exact base match: 10 for powers of ten, or
                // Math.E for nepers.
                if ((m_dLogBase) == (10) && m_logLabelsType == LogLabelsType.Log10Exponential)
                {
                    int division = (int)MathRoutines.RoundToInt(ToLog(valueAtAxis));
                    string tdivision = "1E";
                    if (division > 0)
                        return tdivision + (division);
                    else if (division == 0)
                        return tdivision + "0";
                    else
                        return tdivision + (division);
                }
                else if ((m_dLogBase) == (2.7182818284590451) && m_logLabelsType == LogLabelsType.LogE_MultiplesOfNeper)
                {
                    int division = (int)MathRoutines.RoundToInt(ToLog(valueAtAxis));
                    string tdivision = "e";
                    return division + tdivision;
                }
            }
            #endregion
            AxisDimension dimensionType = AxisDimension.X;
            // Z axes count as Y here, so map coordinates on them get N/S rather than E/W.
            if (this is AxisY)
                dimensionType = AxisDimension.Y;
            else if (this is AxisZ3D)
                dimensionType = AxisDimension.Y;
			else if (this is AxisY3D)
				dimensionType = AxisDimension.Y;

            string valueAtAxisString = "";
			if (m_valueType == AxisValueType.Time)
			{
				try
				{
					valueAtAxisString = TimeString(valueAtAxis, formatStringTime);
				}
				catch
				{
					valueAtAxisString = "";
				}
			}
            else if (m_valueType == AxisValueType.DateTime)
			{
				try
				{
					valueAtAxisString = TimeString(valueAtAxis, formatStringTime);
				}
				catch
				{
					valueAtAxisString = "";
				}
			}
			else if (m_valueType == AxisValueType.Number)
			{
                // Values within ±1e-301 print as 0 rather than as a near-zero, possibly negative,
                // number.
                if (valueAtAxis < m_cdDIT && valueAtAxis > -1.0E-301)
                {
					valueAtAxis = 0; // remove tiny value
                }

				valueAtAxisString = valueAtAxis.ToString(formatStringValue);
			}
            else
			{
				AxisValueType tempValueType = m_valueType;
                valueAtAxisString = FormatMapCoordinate(valueAtAxis, formatStringValue, dimensionType, m_cdDIT, tempValueType);
			}
			return valueAtAxisString;
        }

        internal static string FormatMapCoordinate(double value, string format, AxisDimension dimension, double tolerance, AxisValueType valueType)
		{
			double oldvalue = value;
			string temp = "";
			if (valueType == AxisValueType.MapCoordsDegrees)
			{
                if (oldvalue < tolerance && oldvalue > -tolerance)
                {
                    oldvalue = 0; // remove tiny value
                }

				temp = oldvalue.ToString(format) + "°";
            }
			else if (valueType == AxisValueType.MapCoordsDegNESW)
			{
                if (oldvalue < tolerance && oldvalue > -tolerance)
                {
                    oldvalue = 0; // remove tiny value
                }

				string NESW = "";
				double sign = 1;
				if (dimension == AxisDimension.Y)
				{
					if (oldvalue > 0)
						NESW = "N";
					else if(oldvalue < 0)
					{
						NESW = "S";
						sign = -1;
					}
				}
                else if (dimension == AxisDimension.X)
				{
					if (oldvalue > 0)
						NESW = "E";
					else if(oldvalue < 0)
					{
						NESW = "W";
						sign = -1;
					}

				}
				temp = (sign * oldvalue).ToString(format) + NESW;
			}
			else if (valueType == AxisValueType.MapCoordsDegMinSecNESW || valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
			{
				string NESW = "";
				double sign = 1;
                if (dimension == AxisDimension.X)
				{
					if (oldvalue > 0)
						NESW = "E";
					else if(oldvalue < 0)
					{
						NESW = "W";
						sign = -1;
					}

				}
                else if (dimension == AxisDimension.Y)
				{
					if (oldvalue > 0)
						NESW = "N";
					else if(oldvalue < 0)
					{
						NESW = "S";
						sign = -1;
					}
				}

				double number = oldvalue*sign;
				int deg = (int)(number);
				double minutes = (number - deg) * 60.0;
				int min = (int)minutes;
				double seconds = (minutes - min) * 60;
				// Seconds are rounded to the nearest whole second. A result of 60 carries into
				// minutes, and 60 minutes carry into degrees: 10.99999° prints as 11°0'0.
				int sec = (int)(seconds+0.5);

				if (sec == 60)
				{
					min++;
					sec = 0;
				}
				if (min == 60)
				{
					deg ++;
					min = 0;
				}

				if (valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
					temp = String.Format("{0}°{1}\"{2}"+NESW, deg, min, sec);
				else
					temp = String.Format("{0}°{1}'{2}"+NESW, deg, min, sec);
			}
			return temp;
		}

        internal void UpdateRangeEdge(double min, double max)
		{
            // Only one edge may differ. If both or neither differ, nothing is written.
            bool equalsIntMin = min == m_dMinimum && max != m_dMaximum;
            bool equalsIntMax = max == m_dMaximum && min != m_dMinimum;
            bool equalsMinAndMax = (equalsIntMin || equalsIntMax);
            if (equalsMinAndMax)
            {
                m_dMinimum = min;
                m_dMaximum = max;
            }
		}

        internal string GetCustomValueLabel(double value) { if (m_formatValueLabel != null) return m_formatValueLabel(this, value); return ""; }
        internal bool   HasFormatValueLabelHandler() {return m_formatValueLabel != null;}
		#endregion

		#region Public methods
        public static double CalculateUserFriendlyScaleRange(double range, out string valueFormat, UserFriendlyScaleCalcCondition condition, ScaleMultipleFlags flags)
        {
            double lg = Math.Log10(range);
            double result = lg / 10.0;
            // Truncation toward zero. For range 0.03, log10 is -1.52, giving tlg = -1 and a
            // starting magnitude of 0.01.
            int tlg = (int)lg;

            double magnitude = Math.Pow(10, tlg - 1);
            bool dec = tlg < 0;
            if (dec)
                tlg = -tlg;

            valueFormat = "0";
            int I = 0;
            double accuracy = 0.5;
            double baseMagnitude = magnitude;
            while (true)
            {
                magnitude = Math.Pow(10, I) * baseMagnitude;
                if (range < magnitude)
                {
                    if (range < magnitude * 0.1)
                    {
                        result = magnitude * 0.1;
                        accuracy = 0.05;
                        break;
                    }
                    else if (range < magnitude * 0.2 && (flags & ScaleMultipleFlags.Allow2) == ScaleMultipleFlags.Allow2)
                    {
                        result = magnitude * 0.2;
                        accuracy = 0.1;
                        break;
                    }
                    else if (range < magnitude * 0.5 && (flags & ScaleMultipleFlags.Allow5) == ScaleMultipleFlags.Allow5)
                    {
                        result = magnitude * 0.5;
                        accuracy = 0.2;
                        break;
                    }
                    else if (range < magnitude * 1)
                    {
                        result = magnitude * 1;
                        accuracy = 0.5;
                        break;
                    }
                }
                I++;
            }

            if (range < 1)
                tlg++;

            if (dec || range < 0.5)
            {
                if (6 > tlg)
                {
                    valueFormat = valueFormat + ".";
                    for (int i = 0; i < tlg; i++)
                        valueFormat = valueFormat + "0";
                }
                else
                    valueFormat = "0.E0";
            }
            else if (6 <= tlg)
                valueFormat = "0.E0";

            if (condition == UserFriendlyScaleCalcCondition.NearestLarger)
                return result;

            // These steps pull the lower candidate's factor down to the allowed multiples, in the
            // order 5, 2, 1.
            if (accuracy == 0.5  && (flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5)
                accuracy = 0.2;
            if (accuracy == 0.2 && (flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2)
                accuracy = 0.1;
            if (accuracy == 0.05 && (flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5)
                accuracy = 0.02;
            if (accuracy == 0.02 && (flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2)
                accuracy = 0.01;

            if (condition == UserFriendlyScaleCalcCondition.NearestSmaller) 
            {
                if (accuracy == 0.5 && 1 >= magnitude)
                {
                    if (valueFormat.Length == 1)
                        valueFormat = valueFormat + ".";

                    valueFormat = valueFormat + "0";
                }
                return accuracy * magnitude;
            }
            if (condition == UserFriendlyScaleCalcCondition.Nearest)
            {
                // Nearest compares the distance to the lower candidate with the distance to the
                // upper one. A tie goes to the upper one.
                double diff = range - accuracy * magnitude;
                double diff2 = result - range;
                if (diff < diff2)
                {
                    if (accuracy == 0.5 && 1 >= magnitude)
                    {
                        if (valueFormat.Length == 1)
                            valueFormat = valueFormat + ".";

                        valueFormat = valueFormat + "0";
                    }
                    return accuracy * magnitude;
                }
                else
                    return result;
            }
            return result;
        }
		#endregion

		#region Properties
		[DefaultValue(true)]
        [Description("Division reduction. Reduce divisions when Automatic division spacing is not set, and divisions get too close to each other.")]
        public bool DivisionReduction
        {
			get{return m_bDivisionReduction;}
            set
            {
				m_bDivisionReduction = value;
				ChildPropertyChanged(this, this, 0, "");
            }
        }

		[Description("Custom axis ticks.")]
		public List<CustomAxisTick> CustomTicks	{get{return m_listCustomAxisTicks;}
			set
			{
				m_listCustomAxisTicks = value;
				m_fRenderingInfo = 0; // rendering info becomes invalid
				if (m_listCustomAxisTicks != null)
					foreach(CustomAxisTick tick in m_listCustomAxisTicks)
						tick.SetSubNodeOwners(this);
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		[Description("Custom ticks on/off. Uses the ticks defined in CustomTicks property.")]
		[DefaultValue(false)]
        public bool CustomTicksEnabled { get { return m_bCustomTicksEnabled; }
			set
			{
				m_bCustomTicksEnabled = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Range in string format.
		/// </summary>
		[DefaultValue("2011-01-01T00:00:00.0000000-00:00;2011-01-01T00:00:10.0000000-00:00")]
		[Description("Range in string format.")]
		public string DateTimeRange
		{
			get{return GetDateTimeRangeString();}
			set{SetDateTimeRangeString(value);}
		}
			
		/// <summary>
		/// Gets or sets the minimal range value on the DateTime axis.
		/// </summary>
		/// <remarks>
		/// By default, this value is 2011-01-01T00:00:00.0000000
		/// </remarks>
        /// <example>
        /// private void SetDateTimeMinimumExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to get the DateTime axis
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.DateTime;
        /// 
        ///     // Set the minimum to 1000 sec from now and maximum to 2000 sec from now
        ///     arctChart.ViewXY.XAxes[ 0 ].MinimumDateTime = DateTime.Now.AddSeconds(1000);
        ///     arctChart.ViewXY.XAxes[ 0 ].MaximumDateTime = DateTime.Now.AddSeconds(2000);
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Minimum axis value.")]
		[DefaultValue(typeof(DateTime), "2011-01-01T00:00:00.0000000")]
		public DateTime MinimumDateTime
		{
			get{return AxisValueToDateTime(m_dMinimum);}
			set
			{
                // Setting the minimum before the origin moves the origin to one year before the
                // new value, so axis values stay non-negative.
                DateTime origin = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
				if ( value < origin)
				{
					m_iDateOriginYears = value.Year - 1;
					m_iDateOriginMonths = value.Month;
					m_iDateOriginDay = value.Day;
					UpdateDateOrigin();
				}
				Minimum = DateTimeToAxisValue(value);
			}
		}

		/// <summary>
		/// Gets or sets the maximum range value on the DateTime axis.
		/// </summary>
		/// <remarks>
		/// By default, this value is 2011-01-01T00:00:10.0000000
		/// </remarks>
        /// <example>
        /// private void SetDateTimeMaximumExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to get the DateTime axis
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.DateTime;
        /// 
        ///     // Set the minimum to 1000 sec from now and maximum to 2000 sec from now
        ///     arctChart.ViewXY.XAxes[ 0 ].MinimumDateTime = DateTime.Now.AddSeconds(1000);
        ///     arctChart.ViewXY.XAxes[ 0 ].MaximumDateTime = DateTime.Now.AddSeconds(2000);
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Maximum axis value.")]
		[DefaultValue(typeof(DateTime), "2011-01-01T00:00:10.0000000")]
		public DateTime MaximumDateTime
		{
			get{return AxisValueToDateTime(m_dMaximum);}
			// Unlike MinimumDateTime, this never moves the origin.
			set{Maximum = DateTimeToAxisValue(value);}
		}
			
		/// <summary>
		/// Gets or sets the minimal range value on the axis.
		/// </summary>
		/// <remarks>
		/// By default, this value is 0.
		/// <para><b>Tip:</b> To select a particular visible range on a view, use <see cref="ViewXY"/> <see cref="ViewXY.ZoomToFit"/> method or 
		/// <see cref="MouseItemBase.ChildPropertyChanged"/> with <see cref="Changed.SelectAxisArea"/> flag to determine the proper coordinates.</para>
		/// </remarks>
        /// <example>
        /// private void SetMinimumExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum limits of a X-axises
        ///     arctChart.ViewXY.XAxes[ 0 ].Minimum = 0.0;//bottom
        ///     arctChart.ViewXY.XAxes[ 1 ].Minimum = 0.5;//top
        /// 
        ///     // Set the title on a top side of the chart
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Chart 0.5 to 2.25";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Minimum axis value.")]
		[DefaultValue(typeof(double), "0")]
		public double Minimum
		{
			get{return m_dMinimum;}
			set
			{
				m_fRenderingInfo = 0;

				if (Double.IsNegativeInfinity(value))
					value = double.MinValue;
				else if (Double.IsPositiveInfinity(value))
					value = double.MaxValue;
				else if(Double.IsNaN(value))
					value = 0.0;

				// Keep non-inclusive minimum value.
				if (value <= m_dMaximum - cdMinRange) 
					m_dMinimum = value;
				else 
					m_dMinimum = m_dMaximum - cdMinRange;

				if (Double.IsNegativeInfinity(m_dMinimum))
					m_dMinimum = Double.MinValue;
				if (Double.IsPositiveInfinity(m_dMinimum))
					m_dMinimum = Double.MaxValue;
				// The span can overflow even when both limits are finite, so both are halved.
				if (Double.IsInfinity(m_dMaximum - m_dMinimum))
				{
					m_dMinimum /= 2.0;
					m_dMaximum /= 2.0;
				}

				#region Check underflow for logarithmic axes.
				if (m_scaleType == ScaleType.Logarithmic)
				{
					if (m_dMinimum <= m_dZeroLogClamp)
						m_dMinimum = m_dZeroLogClamp;

					if (m_dMinimum == m_dMaximum)
						SeparateEqualLimits(ref m_dMinimum, ref m_dMaximum, false);

					m_dMinUnscaled = ToLog(m_dMinimum);
				}
				#endregion
				else
				{
					if (m_dMinimum == m_dMaximum)
						SeparateEqualLimits(ref m_dMinimum, ref m_dMaximum, false);
				}
				// Either the magnitude follows the new span or the count does. The count is
				// truncated toward zero.
				if (m_bKeepDivCount)
					m_dMajorDivMagnitude = (m_dMaximum-m_dMinimum)/m_iMajorDivCount;
				else
					m_iMajorDivCount = (int)((m_dMaximum-m_dMinimum)/m_dMajorDivMagnitude);
			
				m_dIntMin = m_dMinimum;

				bool cancel = false;
				if (B != null)
					OnRangeChanged(ref cancel);

				uint aFlags = 0;
				if (cancel)
					aFlags = 32768u;

				if (this is AxisX)
				{
					aFlags |= (128u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");

					#region Autoscrolling.
					// Raising the minimum on an X axis triggers that axis's scroll handling. value
					// is the clamped input, not the stored minimum.
					if (value > m_dMinimum)
						((AxisX)this).WWB();
					#endregion
				}
				else if (this is AxisY)
				{
					aFlags |= (128u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");
				}
				else if (this is Axis3DBase)
				{
					aFlags |= (2048u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximal range value on the axis.
		/// </summary>
		/// <remarks>
		/// By default, this value is 10.
		/// <para><b>Tip:</b> To select a particular visible range on a view, use <see cref="ViewXY"/> <see cref="ViewXY.ZoomToFit"/> method or 
		/// <see cref="MouseItemBase.ChildPropertyChanged"/> with <see cref="Changed.SelectAxisArea"/> flag to determine the proper coordinates.</para>
		/// </remarks>
        /// <example>
        /// private void SetMinimumExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum limits of a X-axises
        ///     arctChart.ViewXY.XAxes[ 0 ].Minimum = 0.0;//bottom
        ///     arctChart.ViewXY.XAxes[ 1 ].Minimum = 0.5;//top
        /// 
        ///     // Set the title on a top side of the chart
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Chart 0.5 to 2.25";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Maximum axis value.")]
		[DefaultValue(typeof(double), "10")]
		public double Maximum
		{
			get{return m_dMaximum;}
			set
			{
				m_fRenderingInfo = 0;

				if (Double.IsNegativeInfinity(value))
					value = double.MinValue;
				else if (Double.IsPositiveInfinity(value))
					value = double.MaxValue;
				else if(Double.IsNaN(value))
					value = 0.0;

				// Mirror of the Minimum rule: the maximum moves up to keep the gap.
				if (value >= m_dMinimum + cdMinRange) 
					m_dMaximum = value; 
				else 
					m_dMaximum = m_dMinimum + cdMinRange;

				if (Double.IsNegativeInfinity(m_dMaximum))
					m_dMaximum = Double.MinValue;
				if (Double.IsPositiveInfinity(m_dMaximum))
					m_dMaximum = Double.MaxValue;
				if (Double.IsInfinity(m_dMaximum - m_dMinimum))
				{
					m_dMinimum /= 2.0;
					m_dMaximum /= 2.0;
				}
				#region Check underflow for logarithmic axes.
				if (m_scaleType == ScaleType.Logarithmic)
				{
					// On a log scale the maximum is kept above the clamp, so both limits have a
					// finite log.
					if (m_dMaximum < m_dZeroLogClamp + cdMinRange)
						m_dMaximum = m_dZeroLogClamp + cdMinRange;

					if (m_dMinimum == m_dMaximum)
						SeparateEqualLimits(ref m_dMinimum, ref m_dMaximum, true);

					m_dMaxUnscaled = ToLog(m_dMaximum);
				}
				#endregion
				else
				{
					if (m_dMinimum == m_dMaximum)
						SeparateEqualLimits(ref m_dMinimum, ref m_dMaximum, true);
				}
				if (m_bKeepDivCount)
					m_dMajorDivMagnitude = (m_dMaximum-m_dMinimum)/m_iMajorDivCount;
				else
					m_iMajorDivCount = (int)((m_dMaximum-m_dMinimum)/m_dMajorDivMagnitude);

				m_dIntMax = m_dMaximum;

				bool cancel = false;
				if (B != null)
					OnRangeChanged(ref cancel);

				uint aFlags = 0;
				if (cancel)
					aFlags = 32768u;

				if (this is AxisX)
				{
					aFlags |= (128u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");

					#region Autoscrolling.
					if (value > m_dMinimum)
						((AxisX)this).WWB();
					#endregion
				}
				else if (this is AxisY)
				{
					aFlags |= (128u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");
				}
				else if (this is Axis3DBase)
				{
					aFlags |= (2048u | 131072u);
					ChildPropertyChanged(this, this, aFlags, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets the log zero clamp limit.
		/// </summary>
		/// <remarks>Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.</remarks>
        /// <example>
        /// private void TestTicksWithLogZeroClamp()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum limit for a X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].Minimum = 0.0;
        /// 
        ///     // Set the clamping value for logarithmic scale between 0 and 3
        ///     arctChart.ViewXY.XAxes[ 0 ].LogZeroClamp = 0.000003;
        /// 
        ///     // Change the scale to logarithmic mode
        ///     arctChart.ViewXY.XAxes[ 0 ].ScaleType = ScaleType.Logarithmic;
        /// 
        ///     // Set logarithmic base
        ///     arctChart.ViewXY.XAxes[ 0 ].LogBase = 10.0;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(double), "1E-50")]
		[Description("Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.")]
		public double LogZeroClamp
		{
			get{return m_dZeroLogClamp;}
			set
			{
				// A non-positive clamp is rejected and reported when B is set. The old value is
				// kept.
				if(value <= 0)
				{
					if(B != null)
						B.XBC(ErrorType.InvalidLogAxisOperation, this, "Invalid logarithmic zero clamp value", "", false);
				}
				else
					m_dZeroLogClamp = value;
			}
		}

		/// <summary>
		/// Gets or sets the axis scale type.
		/// </summary>
        /// <example>
        /// private void SetMinimumExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum and maximum limits of a X-side axises
        ///     arctChart.ViewXY.XAxes[ 0 ].SetRange(1.0, 40.0);
        ///     arctChart.ViewXY.XAxes[ 1 ].SetRange(1.0, 40.0);
        /// 
        ///     // Change the scale to logarithmic mode
        ///     arctChart.ViewXY.XAxes[ 0 ].ScaleType = ScaleType.Logarithmic;
        /// 
        ///     // Set the minimum and maximum limits of a Y-side axises
        ///     arctChart.ViewXY.YAxes[ 0 ].SetRange(0.0, 2.3);
        /// 
        ///     // Set logarithmic base to 2 so that the values will be shown in powers of 2
        ///     arctChart.ViewXY.XAxes[ 0 ].LogBase = 2.0;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Axis scale type.")]
		[DefaultValue(typeof(ScaleType), "Linear")]
		public ScaleType ScaleType
		{
			get{return m_scaleType;}
			set
			{
				m_fRenderingInfo = 0;

				// A log scale is refused while X-axis scrolling is on, and the exception is thrown
				// before any state changes.
				if(this is AxisX && ((AxisX)this).m_enumScrollMode != ScrollModes.Off && value == ScaleType.Logarithmic)
					throw new Exception("Logarithmic scale axes are not available when scrolling is turned on. Please turn off scrolling first.");

				m_scaleType = value;
				if (m_scaleType == ScaleType.Logarithmic)
				{
					#region Check underflow for logarithmic axes.
					if (m_dMinimum <= m_dZeroLogClamp)
					{
						m_dMinimum = m_dZeroLogClamp;
					}
					#endregion

					m_dMinUnscaled = ToLog(m_dMinimum);
					m_dMaxUnscaled = ToLog(m_dMaximum);
				}

				if (this is AxisX)
					ChildPropertyChanged(this, this, 131200u, "");
                else if (this is AxisY)
                    ChildPropertyChanged(this, this, 131200u, "");
				else if (this is Axis3DBase)
					ChildPropertyChanged(this, this, 133120u, "");
			}
		}

		/// <summary>
		/// Gets or sets the logarithmic base.
		/// </summary>
		/// <remarks>
		/// Applies only when ScaleType is set to Logarithmic.
		/// </remarks>
		[Description("Logarithmic base. Applies only when ScaleType is set to Logarithmic.")]
		[DefaultValue(typeof(double), "10")]
		public double LogBase
		{
			get{return m_dLogBase;}
			set
			{
				// A base of 1 or less would make logs undefined or meaningless, so it is raised to
				// 1.1.
				if(value <= 1)
					value = 1.1;
				m_dLogBase = value;
				m_fRenderingInfo = 0;
				if (m_scaleType == ScaleType.Logarithmic)
				{
					m_dMaxUnscaled = ToLog(m_dMaximum);
					m_dMinUnscaled = ToLog(m_dMinimum);
				}

				if (this is AxisX)
					ChildPropertyChanged(this, this, 131200u, "");
				else if (this is AxisY)
					ChildPropertyChanged(this, this, 131200u, "");
				else if (this is Axis3DBase)
					ChildPropertyChanged(this, this, 133120u, "");
			}
		}

		/// <summary>
		/// Gets or sets the axis visibility.
		/// </summary>
        /// <example>
        /// private void setVisibleExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     // Set the thickness of the X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisThickness = 16;
        ///     
        ///     // Set the Y-side X-axis visibility to false
        ///     arctChart.ViewXY.XAxes[ 0 ].Visible = false;
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Fantasy flowers";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Is axis visible or not.")]
		[DefaultValue(true)]
		public bool Visible 
		{
			get{return m_bVisible;}
			set
			{
				m_bVisible = value;
				ChildPropertyChanged(this, this, 2u, "");
			}
		}

		/// <summary>
		/// Gets or sets the axis automatic division spacing state.
		/// </summary>
        /// <example>
        /// private void SetAutoDivSpacingExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the X-side X-axis automatic division spacing to true
        ///     arctChart.ViewXY.XAxes[ 0 ].AutoDivSpacing = true;
        /// 
        ///     // Set the X-axis graduation
        ///     arctChart.ViewXY.XAxes[ 0 ].AutoDivSeparationPercent = 43.0;
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Fantasy flowers";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Automatic division spacing.")]
		[DefaultValue(true)]
		public bool AutoDivSpacing 
		{
			get{return m_bAutoDivSpacing;}
			set
			{
				m_bAutoDivSpacing = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the automatic division spacing when <see cref="AutoDivSpacing"/> is set to true.
		/// </summary>
		[DefaultValue(typeof(double), "50")]
		[Description("Labels gap in percents of their height when AutoDivSpacing is enabled.")]
		public double AutoDivSeparationPercent
		{
			get{return m_dAutoDivSpacePercent;}
			set
			{
				m_dAutoDivSpacePercent = value;
				m_fRenderingInfo = 0; // rendering info becomes invalid
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the value that indicates whether axis label format strings are to be determined automatically.
		/// </summary>
        /// <example>
        /// private void SetAutoFormatLabelsExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the X-side X-axis automatic FormatLabel mode to false, to set the custom one
        ///     arctChart.ViewXY.XAxes[ 0 ].AutoFormatLabels  = false;
        ///     
        ///     // Set the X-side X-axis division label number formatting
        ///     arctChart.ViewXY.XAxes[ 0 ].LabelsNumberFormat = "0.0#########";
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Fancy symbols";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
		[DefaultValue(true)]
		[Description("Automatically determines number of decimals or time format.")]
		public bool AutoFormatLabels 
		{
			get{return m_bAutoFormatLabels;}
			set
			{
				m_bAutoFormatLabels = value;
				m_fRenderingInfo = 0; // rendering info becomes invalid
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the color for the axis, including ticks and axis line.
		/// </summary>
        /// <example>
        /// private void SetAxisColorExample()
        /// {
        ///     // Create a LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisColor = Color.Red;
        ///     arctChart.ViewXY.XAxes[ 0 ].Title.Color = Color.Red;
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "No Fog";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(Color), "Black")]
		[Description("Axis line color.")]
		public Color AxisColor 
		{
			get{return m_axisColor;}
			set
			{
				m_axisColor = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the axis thickness, including tick lines and axis line.
		/// </summary>
        /// <example>
        /// private void SetAxisTitleExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisThickness = 16;
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Ugly flowers";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(double), "3")]
		[Description("Thickness of the axis line.")]
		public double AxisThickness 
		{
			get{return m_dAxisThickness;}
			set
			{
				if(value < 0)
					value = 0;
				m_dAxisThickness = value;
				ChildPropertyChanged(this, this, 2u, "");
			}
		}

		/// <summary>
		/// Gets or sets the gap between tick lines and labels.
		/// </summary>
		[DefaultValue(5)]
		[Description("Gap between labels and ticks.")]
		public int LabelTicksGap 
		{
			get{return m_iLabelTickGap;}
			set
			{
				if(value >= 0)
					m_iLabelTickGap = value;
				else
					m_iLabelTickGap = 0;

                ChildPropertyChanged(this, this, 2u, "");
			}
		}
		
		/// <summary>
		/// Gets or sets the axes label visibility status.
		/// </summary>
        /// <example>
        /// private void SetLabelVisibleExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     // Set the thickness of the X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisThickness = 16;
        /// 
        ///     // Set the top X-axis title
        ///     arctChart.ViewXY.XAxes[ 1 ].Title.Text = "Ugly flowers";
        ///     // Set the Y-side X-axis visibility to false
        ///     arctChart.ViewXY.XAxes[ 0 ].Visible = false;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Are labels visible or not.")]
		[DefaultValue(true)]
		public bool LabelsVisible 
		{
			get{return m_bLabelsVisible;}
			set
			{
				m_bLabelsVisible = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the major division ticks style.
		/// </summary>
		/// <remarks>
		/// Existing style object needs to be repopulated so that the xml serialization and deserialization related things
		/// are handled correctly. User can, however, do assignments this way:
		/// <code>
		/// AxisTickStyle tickStyle = new AxisTickStyle();
		/// 
		/// tickStyle.Width = something;
		/// tickStyle.Length = something;
		/// tickStyle.Labels... = something;
		/// tickStyle.Ticks... = something;
		/// tickStyle.Hide... = something;
		/// 
		/// axis.MajorDivTickStyle = tickStyle;
		///
		/// axis.MajorDivTickStyle.Hide = true; // This is irrelevant modification because
		///                                   // MajorDivTickStyle is replaced to a new one.
		/// tickStyle.Width = somethingElse; // This will actually do a modification to MajorDivTickStyle.
		/// </code>
		/// </remarks>
        /// <example>
        /// private void TestFormatValueLabel()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum and maximum limits of a X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].SetRange(10.0, 40.0);
        /// 
        ///     // Set the FormatValueLabel event handler
        ///     arctChart.ViewXY.XAxes[ 0 ].FormatValueLabel += new Arction.LightningChartUltimate.Axes.AxisBase.FormatValueLabelHandler(Form1_FormatValueLabel);
        /// 
        ///     // Disable the automatic labels formatting to activate the FormatValueLabel
        ///     arctChart.ViewXY.XAxes[ 0 ].AutoFormatLabels = false;
        /// 
        ///     // Set the green tick line pattern
        ///     arctChart.ViewXY.XAxes[ 0 ].MajorGrid.Color = Color.LightGreen;
        ///     arctChart.ViewXY.XAxes[ 0 ].MajorGrid.LinePattern = LinePattern.Solid;
        ///     arctChart.ViewXY.XAxes[ 0 ].MajorDivTickStyle.Color = Color.LightGreen;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// 
        /// private string Form1_FormatValueLabel(AxisBase axis, double value)
        /// {
        ///     // Print the tick value if it's divisible by 5
        ///     if (value % 5 == 0) 
        ///         return value.ToString();
        ///     else
        ///         // Omit printing of the label if it's not divisible by 5
        ///         return "";
        /// }
        /// </example>
        [Description("Major division ticks style.")]
		public AxisTickStyle MajorDivTickStyle
		{
			get{return m_majorTickStyle;}
			set
			{
				SetMajorTickStyle(value);
				ChildPropertyChanged(this, this, 2u, "");
			}
		}
		
		/// <summary>
		/// Gets or sets the minor division ticks style.
		/// </summary>
		/// <remarks>
		/// Existing style object needs to be repopulated so that the xml serialization and deserialization related things
		/// are handled correctly. User can, however, do assignments this way:
		/// <code>
		/// AxisTickStyle tickStyle = new AxisTickStyle();
		/// 
		/// tickStyle.Width = something;
		/// tickStyle.Length = something;
		/// tickStyle.Labels... = something;
		/// tickStyle.Ticks... = something;
		/// tickStyle.Hide... = something;
		/// 
		/// axis.MinorDivTickStyle = tickStyle;
		///
		/// axis.MinorDivTickStyle.Hide = true; // This is irrelevant modification because
		///                                   // MinorDivTickStyle is replaced to a new one.
		/// tickStyle.Width = somethingElse; // This will actually do a modification to MinorDivTickStyle.
		/// </code>
		/// </remarks>
        /// <example>
        /// private void TestFormatValueLabel()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum and maximum limits of a X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].SetRange(10.0, 40.0);
        /// 
        ///     // Set the FormatValueLabel event handler
        ///     arctChart.ViewXY.XAxes[ 0 ].FormatValueLabel += new Arction.LightningChartUltimate.Axes.AxisBase.FormatValueLabelHandler(Form1_FormatValueLabel);
        /// 
        ///     // Disable the automatic labels formatting to activate the FormatValueLabel
        ///     arctChart.ViewXY.XAxes[ 0 ].AutoFormatLabels = false;
        /// 
        ///     // Set the green tick line and length and width
        ///     arctChart.ViewXY.XAxes[ 0 ].MinorDivTickStyle.Color = Color.LightGreen;
        ///     arctChart.ViewXY.XAxes[ 0 ].MinorDivTickStyle.Length = 10;
        ///     arctChart.ViewXY.XAxes[ 0 ].MinorDivTickStyle.Width = 3;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// 
        /// private string Form1_FormatValueLabel(AxisBase axis, double value)
        /// {
        ///     // Print the tick value if it's divisible by 5
        ///     if (value % 5 == 0) 
        ///         return value.ToString();
        ///     else
        ///         // Omit printing of the label if it's not divisible by 5
        ///         return "";
        /// }
        /// </example>
        [Description("Minor division ticks style.")]
		public AxisTickStyle MinorDivTickStyle
		{
			get{return m_minorTickStyle;}
			set
			{
				SetMinorTickStyle(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		
		/// <summary>
		/// Gets or sets the major division tick magnitude.
		/// </summary>
		[DefaultValue(typeof(double), "1")]
		[Description("Major tick interval (units / div).")]
		public double MajorDiv
		{
			get{return m_dMajorDivMagnitude;}
			set
			{
				// A non-positive magnitude becomes 0.0001, so the division count below never
				// divides by zero.
				if(value <= 0.0)
					value = 0.0001;

				double previousMagnitude = m_dMajorDivMagnitude;
				m_dMajorDivMagnitude = value;
				m_fRenderingInfo = 0;
				if (m_bKeepDivCount)
				{
					// Both limits are scaled by the magnitude ratio, so the count stays the same.
					// Setting Minimum then raises the change notification.
					m_dMaximum = m_dMajorDivMagnitude / (previousMagnitude) * m_dMaximum;
					Minimum = m_dMajorDivMagnitude / (previousMagnitude) * m_dMinimum;
				}
				else
				{
					m_iMajorDivCount = (int)((m_dMaximum-m_dMinimum)/m_dMajorDivMagnitude);
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets the axis major division magnitude (<see cref="MajorDiv"/>) by setting values count
		/// between minimum and maximum <see cref="SetRange"/> values.
		/// </summary>
        /// <example>
        /// private void SetMajorDivCountExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Set the minimum and maximum limits of a X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].SetRange(-0.5, 2.25);
        /// 
        ///     // Set division count
        ///     arctChart.ViewXY.XAxes[ 0 ].MajorDivCount = 7;
        /// 
        ///     // Change the grid line pattern
        ///     arctChart.ViewXY.XAxes[ 0 ].MajorGrid.LinePattern = LinePattern.DashDotDot;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(5)]
		[Description("Major division count.")]
		public int MajorDivCount
		{
			get{return m_iMajorDivCount;}
			set
			{
				// Zero or negative counts are ignored silently.
				if(value > 0)
				{
					m_fRenderingInfo = 0;
					m_iMajorDivCount = value;
					m_dMajorDivMagnitude = (m_dMaximum-m_dMinimum)/value;
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets the minor division tick count.
		/// </summary>
		[DefaultValue(5)]
		[Description("Minor division count.")]
		public int MinorDivCount
		{
			get{return m_iMinorDivCount;}
			set
			{
				if(value > 0)
				{
					m_iMinorDivCount = value;
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets the type of the values used in this axis.
		/// </summary>
        /// <example>
        /// private void setValueTypeExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     //Change the Y-axis value type to time to get the DateTime axis type
        ///     arctChart.ViewXY.YAxes[0].ValueType = AxisValueType.DateTime;
        ///     
        ///     // Set the minimum to 1000 sec from now and maximum to 2000 sec from now
        ///     arctChart.ViewXY.YAxes[0].MinimumDateTime = DateTime.Now.AddSeconds(1000);
        ///     arctChart.ViewXY.YAxes[0].MaximumDateTime = DateTime.Now.AddSeconds(2000);
        /// 
        ///     // Set division count per Y-axis
        ///     arctChart.ViewXY.YAxes[0].MajorDivCount = 7;
        /// 
        ///     //Change the grid line pattern
        ///     arctChart.ViewXY.YAxes[0].MajorGrid.LinePattern = LinePattern.DashDotDot;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(AxisValueType), "Time")]
		[Description("Value type: time, numeric or coordinates")]
		public AxisValueType ValueType
		{
			get{return m_valueType;}
			set
			{
				m_valueType = value;
				m_fRenderingInfo = 0;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the format string for numeric values.
		/// </summary>
		/// <remarks>
		/// Use format strings in the same style as the standard
		/// format strings for the toString function.
		/// </remarks>
		[DefaultValue(typeof(string), "0.0")]
		[Description("Labels number format when ValueType is Number.")]
		public string LabelsNumberFormat
		{
			get{return m_strLabelsNumberFormat;}
			set
			{
				m_strLabelsNumberFormat = value;
				m_fRenderingInfo = 0;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the format string for time values.
		/// </summary>
		/// <remarks>
		/// Use format strings in the same style as the standard
		/// format strings for the toString function.
		/// </remarks>
        /// <example>
        /// private void DateFormatLabelsExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        /// 
        ///     // Change the X-axis value type to time to set the LabelsTimeFormat
        ///     arctChart.ViewXY.XAxes[ 0 ].ValueType = AxisValueType.Time;
        /// 
        ///     // Set the Time format
        ///     arctChart.ViewXY.XAxes[ 0 ].LabelsTimeFormat = "dd.mm - HH:mm:ss:ffffffz";
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(string), "HH:mm:ss")]
		[Description("Labels number format when ValueType is Time.")]
		public string LabelsTimeFormat
		{
			get{return m_strLabelsTimeFormat;}
			set
			{
				m_strLabelsTimeFormat = value;
				m_fRenderingInfo = 0;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the date origin day.
		/// </summary>
		/// <remarks>
		/// Keep this as close as possible to your actual first date.
		/// </remarks>
		[DefaultValue(1)]
		[Description("Date origin day. Keep this as close as possible to your actual first date.")]
		public int DateOriginDay
		{
			get{return m_iDateOriginDay;}
			set
			{
				if(value < 1)
					value = 1;
				// Each field is clamped on its own. Day 31 with month 2 still passes, and
				// UpdateDateOrigin then throws.
				if(value > 31)
					value = 31;
				m_iDateOriginDay = value;
				UpdateDateOrigin();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the date origin month.
		/// </summary>
		/// <remarks>
		/// Keep this as close as possible to your actual first date.
		/// </remarks>
		[DefaultValue(1)]
		[Description("Date origin month. Keep this as close as possible to your actual first date.")]
		public int DateOriginMonth
		{
			get{return m_iDateOriginMonths;}
			set
			{
				if(value < 1)
					value = 1;
				if(value > 12)
					value = 12;
				m_iDateOriginMonths = value;
				UpdateDateOrigin();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the date origin year.
		/// </summary>
		/// <remarks>
		/// Keep this as close as possible to your actual first date.
		/// </remarks>
		[DefaultValue(2010)]
		[Description("Date origin year. Keep this as close as possible to your actual first date.")]
		public int DateOriginYear
		{
			get{return m_iDateOriginYears;}
			set
			{
				if(value < 0)
					value = 0;
				m_iDateOriginYears = value;
				UpdateDateOrigin();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the value that indicates if division count should be be kept constant
		/// instead of division magnitude when the axis minimum or maximum value is changed.
		/// </summary>
		/// <remarks>
		/// This property determines what value to update when the axis minimum or maximum value changes.
		/// KeepDivCount = true works as if:
		/// 
		/// <code>
		/// axis.Minimum = newValue;
		/// axis.MajorDiv = (axis.Maximum-axis.Minimum)/axis.MajorDivCount;
		/// </code>
		/// 
		/// KeepDivCount = false works as if:
		/// 
		/// <code>
		/// axis.Minimum = newValue;
		/// axis.MajorDivCount = (axis.Maximum-axis.Minimum)/axis.MajorDiv;
		/// </code>
		/// 
		/// In other words, if KeepDivCount=true, MajorDiv value is going to be updated on axis min and max changes and
		/// if KeepDivCount=false, MajorDivCount value is going to be updated on axis min and max changes.
		/// </remarks>
		[Description("Keeps division count instead of division magnitude, when axis min or max is changed.")]
		[DefaultValue(true)]
		public bool KeepDivCountOnRangeChange
		{
			get{return m_bKeepDivCount;}
			set
			{
				if(m_bKeepDivCount != value)
					m_fRenderingInfo = 0;
				m_bKeepDivCount = value;
				// Keeping the count turns off snapping to divisions while dragging on XY axes.
				if(m_bKeepDivCount && this is AxisXYBase)
					((AxisXYBase)this).m_bMouseDragSnapToDiv = false;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the grid at the major divisions.
		/// </summary>
		[Description("Grid at major divisions.")]
		public GridOptions MajorGrid		{get{return m_majorGrid;} set{SetMajorGrid(value); ChildPropertyChanged(this, this, 0, "");}}
		
		/// <summary>
		/// Gets or sets the grid at the minor divisions.
		/// </summary>
		[Description("Grid at minor divisions.")]
		public GridOptions MinorGrid		{get{return m_minorGrid;} set{SetMinorGrid(value); ChildPropertyChanged(this, this, 0, "");}}
		

		/// <summary>
		/// Gets or sets the axis label font.
		/// </summary>
        /// <example>
        /// private void initChart()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate _chart = new LightningChartUltimate();
        ///     _chart.BeginUpdate();
        ///     // create a line series
        ///     LineSeries line = new LineSeries(_chart.ViewXY, _chart.ViewXY.XAxes[0], _chart.ViewXY.YAxes[0]);
        ///     // clear all the data 
        ///     line.Clear();
        /// 
        ///     // create 2 dimensional points array to display
        ///     double[,] points = new double[4, 2];
        ///     points[0, 0] = 1;
        ///     points[0, 1] = 1;
        ///     points[1, 0] = 2;
        ///     points[1, 1] = 2;
        ///     points[2, 0] = 3;
        ///     points[2, 1] = 0;
        ///     points[3, 0] = 4;
        ///     points[3, 1] = 1;
        /// 
        ///     // add bunch of points to display
        ///     line.AddPoints(points, false);
        /// 
        ///     //set line title
        ///     line.Title = "line";
        ///     //set title on the top
        ///     _chart.ViewXY.XAxes[1].Title.Text = "Fantasy flowers";
        ///     _chart.ViewXY.XAxes[1].Title.Visible = true;
        ///     // Set the label font
        ///     _chart.ViewXY.XAxes[0].LabelsFont = new Font("Arial Narrow", 8.5F, FontStyle.Italic | FontStyle.Bold);
        ///     // Add the line to the form and make it visible
        ///     _chart.ViewXY.LineSeries.Add(line);
        ///     this.Controls.Add(_chart);
        ///     _chart.Dock = DockStyle.Fill;
        /// 
        ///     // Resume _chart view updating.
        ///     _chart.EndUpdate();
        /// }
        /// </example>
        [Description("Labels font.")]
		public Font LabelsFont
		{
			get{return m_labelsFont;}
			set
			{
				m_labelsFont = value;
                m_fRenderingInfo = 0;
				if (B != null && B.m_rd != null)
				{
					// A null font is replaced with the default font, but only once the renderer
					// exists. Before that it stays null.
					if(m_labelsFont == null)
						CreateLabelsFont(); // Set the default font
					if(this is AxisY)
						m_iLabelHeight = ((AxisY)this).JXB(true);
					else
						m_iLabelHeight = B.m_rd.HI("0123456789", m_labelsFont).Height;
				}
				ChildPropertyChanged(this, this, 2u, "");
			}
		}

		/// <summary>
		/// Gets or sets the angle of the tick labels.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Labels rotation angle, in degrees.")]
		public double LabelsAngle
		{
			get{return m_dLabelsAngle;}
			set
			{
				m_dLabelsAngle = value;
				m_fRenderingInfo = 0;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the axes labels color.
		/// </summary>
        /// <example>
        /// private void LabelsColorExample()
        /// {
        ///     // Create a LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     // Change the labels color to red
        ///     arctChart.ViewXY.XAxes[ 0 ].LabelsColor = Color.Red;
        ///     // Change the thickness of the X-axis
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisThickness = 16;
        /// 
        ///     // Change the axis color to red
        ///     arctChart.ViewXY.XAxes[ 0 ].AxisColor = Color.Red;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [Description("Labels color."), DefaultValue(typeof(Color), "White")]
		public Color LabelsColor
		{
			get{return m_labelsFontColor;}
			set
			{
				m_labelsFontColor = ConversionRoutines.B(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets the logarithmic axes labels format type.
		/// </summary>
        /// <example>
        /// private void SetAxisTitleExample()
        /// {
        ///     // Create a new LightningChartUltimate component
        ///     LightningChartUltimate arctChart = new LightningChartUltimate();
        ///     
        ///     // Change the scale to logarithmic mode
        ///     arctChart.ViewXY.XAxes[ 0 ].ScaleType = ScaleType.Logarithmic;
        /// 
        ///     // Set logarithmic base to 10 so that the values will be shown in powers of 10
        ///     arctChart.ViewXY.XAxes[ 0 ].LogBase = 10.0;
        /// 
        ///     // Set logarithmic labels format type to normal (like 12.5)
        ///     arctChart.ViewXY.XAxes[ 0 ].LogLabelsType = LogLabelsType.Regular;
        /// 
        ///     // Add the chart to the form and make it visible
        ///     this.Controls.Add(arctChart);
        ///     arctChart.Dock = DockStyle.Fill;
        /// }
        /// </example>
        [DefaultValue(typeof(LogLabelsType), "Regular")]
		[Description("Logarithmic axis labels special formatting type ")]
		public LogLabelsType LogLabelsType
		{
			get{return m_logLabelsType;}
			set
			{
				m_logLabelsType = value;
				m_fRenderingInfo = 0;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Construction
		/// <summary>
		/// Constructs new axis.
		/// </summary>
		protected virtual void Construct()
		{
			// Initialize the defaults...
            CreateCustomTicks();
			// The font is created before the styles. The minor tick style is then built from the
			// major style's colour, so the major style must be created first.
			CreateLabelsFont();
			CreateMajorGridStyle();
			CreateMinorTickStyle();
			CreateMajorGrid();
			CreateMinorGrid();
			// The origin ticks are non-serialized, so they must be rebuilt from the stored day,
			// month and year.
			UpdateDateOrigin();
		}
		#endregion
	}
}
