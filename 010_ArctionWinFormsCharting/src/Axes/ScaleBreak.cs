using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;



#pragma warning disable 1591

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	///	Range excluded from the axis.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	[Description("Exclude range")]
	public partial class ScaleBreak : ChartNode, IComparable<ScaleBreak>
	{
		/// <summary>
		/// The break covers the value range from m_dBegin to m_dEnd. By default it spans 0 to 1 and
		/// is drawn as a 10-pixel gap.
		/// </summary>
		internal double m_dBegin = 0;
		internal double m_dEnd = 1;
		internal bool m_bEnabled = true;
		internal float m_fGap = 10;
		internal LineStyle m_lineStyle;
		internal float m_fDiagonalLineSpacing = 10;
		internal AxisRangeGapStyle m_style;
		internal Fill m_fill;

		public ScaleBreak() 
		{
			_Init(); 
		}
		public ScaleBreak(AxisBase owner) : base(owner) 
		{
			_Init(); 
		}

		#region ScaleBreak(AxisBase owner, double begin, double end, float gap)
		/// <summary>
		/// Constructor.
		/// </summary>
		public ScaleBreak(AxisBase owner, double begin, double end, float gap) : base(owner)
		{
			// Begin and End are not checked for ordering here. tempBreakLength is End minus Begin
			// and is used as the linear divisor.
			m_dBegin = begin;
			m_dEnd = end;
			m_fGap = gap;
			tempBreakLength = m_dEnd - m_dBegin;

			_Init();
		}//end constructor
		#endregion


		#region void _Init()
		/// <summary>
		/// Init values
		/// </summary>
		void _Init()
		{
			m_fill = new Fill(this);
			m_lineStyle = new LineStyle(this);
			// The divisor is refreshed here as well, so the parameterless constructors get 1 from
			// the default range of 0 to 1.
			tempBreakLength = m_dEnd - m_dBegin;
		}
		#endregion


		#region Dispose(bool disposing)
		/// <summary>	
		/// The Dispose method that overrides the Dispose method of the ChartNode class
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// The fill and line style are owned by this break, so they are disposed along with
				// it.
				if(m_fill != null)
				{
					m_fill.Dispose();
				}
				if(m_lineStyle != null)
				{
					m_lineStyle.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion


		#region void SetLineStyle(LineStyle lineStyle)
		void SetLineStyle(LineStyle lineStyle)
		{
			// The previous line style is disposed before it is replaced. A caller must not keep
			// using the old instance after assigning a new one.
			if(m_lineStyle != null)
			{
				m_lineStyle.Dispose();
			}

			//change object
			m_lineStyle = lineStyle;

			//set owner
			if(m_lineStyle != null)
			{
				// The new line style is re-parented here, so its change events reach this break.
				m_lineStyle.YEC(this);
			}
		}//end SetLineStyle()
		#endregion


		#region void SetFill(Fill fill)
		void SetFill(Fill fill)
		{
			// The previous fill is disposed before the new one is attached. A null value leaves
			// the break with no fill.
			if(m_fill != null)
			{
				m_fill.Dispose();
			}

			//change object
			m_fill = fill;

			//set owner
			if(m_fill != null)
			{
				m_fill.YEC(this);
			}
		}//end SetFill()
		#endregion

		
		#region Methods

		/// <summary>
		/// Method for deserialization callback to perform management operations.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			tempBreakLength = m_dEnd - m_dBegin;
		}//end OnDeserialized(StreamingContext context)

		#region ScaleBreak Clone()
		/// <summary>A copy of the line style (owner left unset; the clone's break takes it).</summary>
		private static LineStyle CopyLineStyle(LineStyle source)
		{
			if (source == null)
				return null;
			LineStyle copy = new LineStyle();
			copy.m_color = source.m_color;
			copy.JO = source.JO;
			copy.m_fWidth = source.m_fWidth;
			copy.m_enumPattern = source.m_enumPattern;
			copy.m_iPatternScale = source.m_iPatternScale;
			copy.m_enumAntiAliasing = source.m_enumAntiAliasing;
			copy.KO = source.KO;
			copy.CapMode = source.CapMode;
			return copy;
		}

		internal ScaleBreak Clone()
		{
			// The new break already allocates its own fill and line style. These are disposed
			// below before the copies replace them.
			ScaleBreak b = new ScaleBreak();

			b.m_bEnabled = this.m_bEnabled;
			b.m_dBegin = this.m_dBegin;
			b.m_dEnd = this.m_dEnd;
			// The divisor is recomputed from the copied range rather than copied from the source.
			b.tempBreakLength = this.m_dEnd - this.m_dBegin;
			b.m_fGap = this.m_fGap;
			b.m_fDiagonalLineSpacing = this.m_fDiagonalLineSpacing;
			
			if(b.m_fill != null)
			{
				b.m_fill.Dispose();
			}
			b.m_fill = Arction.WinForms.Charting.Fill.Clone(this.m_fill, true);
			
			if(b.m_lineStyle != null)
			{
				b.m_lineStyle.Dispose();
			}
			b.m_lineStyle = CopyLineStyle(this.m_lineStyle);
			b.m_style = this.m_style;
			b.viewToPixScaleBreaks = this.viewToPixScaleBreaks;
			// The clone is attached to the same parent node as the source.
			b.YEC(this.m_owner);

			return b;
		}
		#endregion
		/// <summary>
		/// Gets true if this range overlaps excludeRange.
		/// </summary>
		/// <param name="excludeRange">Another range to test if it overlaps this range.</param>
		/// <returns>True if range overlaps.</returns>
		public bool Overlap(ScaleBreak excludeRange)
		{
			// Endpoints are inclusive, so breaks that only touch count as overlapping. For
			// example, 0–5 and 5–8 overlap.
			return !(m_dEnd < excludeRange.m_dBegin || excludeRange.m_dEnd < m_dBegin);
		}//end Overlap()

		/// <summary>
		/// Gets true if this range lies within the given range.
		/// </summary>
		internal bool IsInside(double begin, double end)
		{
			// Both bounds are inclusive. The break 2–4 is inside the range 2–4.
			return begin <= m_dBegin && m_dEnd <= end;
		}


		/// <summary>
		/// Gap offset of the value measured from the break end.
		/// </summary>
		internal float GetBeginGapOffset(double x, out bool isBegin)
		{
			isBegin = false;

			// Only breaks owned by an AxisX produce an offset. Any other owner gets 0.
			if (!(this.m_owner is AxisX))
				return 0;
			
			AxisX axis = this.m_owner as AxisX;

			if (m_dBegin <= x && x <= m_dEnd)
			{
				// A value exactly at Begin gets the full gap and isBegin is set. This also keeps a
				// zero-length break from reaching the division below.
				if (x == m_dBegin)
				{
					isBegin = true;
					return m_fGap;
				}

				if(axis.m_scaleType == AxisScaleType.Linear)
				{
					// For example, with Begin 0, End 10 and Gap 10, x = 2.5 gives (10 - 2.5) / 10
					// * 10 = 7.5 px.
					return (float)((m_dEnd - x) / tempBreakLength * m_fGap);
				}
				else
				{
					//Logarithmic

					double min_log = Math.Log(m_dBegin, axis.m_dLogBase);
					// The logarithmic branch needs Begin, End and x to be positive, or Math.Log
					// yields NaN or infinity.
					double max_log = Math.Log(m_dEnd, axis.m_dLogBase);
					double x_log = Math.Log(x, axis.m_dLogBase);

					return (float)(((max_log - x_log) / (max_log - min_log)) * m_fGap);
				}
			}

			return 0;
		}//end GetBeginGapOffset()


		/// <summary>
		/// Gap offset of the value measured from the break begin.
		/// </summary>
		internal float GetEndGapOffset(double x, out bool isEnd)
		{
			isEnd = false;


			if (!(this.m_owner is AxisX))
				return 0;
			
			AxisX axis = this.m_owner as AxisX;

			if (m_dBegin <= x && x <= m_dEnd)
			{
				// A value exactly at End gets the full gap and isEnd is set.
				if (x == m_dEnd)
				{
					isEnd = true;
					return m_fGap;
				}

				if(axis.m_scaleType == AxisScaleType.Linear)
				{
					// This is the complement of the begin offset. With Begin 0, End 10 and Gap 10,
					// x = 2.5 gives 10 - 7.5 = 2.5 px, so the two offsets always sum to Gap.
					return (float)(m_fGap - ((m_dEnd - x) / tempBreakLength * m_fGap));
				}
				else
				{
					//Logarithmic
					double min_log = Math.Log(m_dBegin, axis.m_dLogBase);
					double max_log = Math.Log(m_dEnd, axis.m_dLogBase);
					double x_log = Math.Log(x, axis.m_dLogBase);

					// The log-scale complement: the begin and end offsets again sum to Gap.
					return (float)(m_fGap - ((max_log - x_log) / (max_log - min_log)) * m_fGap);
				}
			}

			return 0;
		}//end GetEndGapOffset()

		/// <summary>
		/// Gets true if both ranges have the same begin and end.
		/// </summary>
		internal bool IsSameRange(ScaleBreak a)
		{
			return (m_dBegin == a.m_dBegin) && (m_dEnd == a.m_dEnd);
		}

		#endregion
		

		#region IComparable Members

		/// <summary>
		/// Compares by begin value, then by end value.
		/// </summary>
		public int CompareTo(ScaleBreak other)
		{
			// Breaks sort ascending by Begin, and by End when the Begin values are equal. Equal
			// ranges compare as 0 regardless of other settings.
			if(m_dBegin < other.m_dBegin || (m_dBegin == other.m_dBegin && m_dEnd < other.m_dEnd))
				return -1;
			if(m_dBegin == other.m_dBegin && m_dEnd == other.m_dEnd)
				return 0;

			return 1;
		}

		#endregion

		
		#region PROPERTIES
		/// <summary>
		/// Overridden method that converts the value of this instance to a System.String.
		/// </summary>
		public override string ToString() { return ""; }


		/// <summary>
		/// Used to define beginning value of range.
		/// </summary>
		[Description("Range begin value.")]
		[DefaultValue(typeof(double), "0")]
		public double Begin
		{
			get { return m_dBegin; }
			set
			{
				// Assigning the current value raises no event. A change refreshes the linear
				// divisor before notifying with flag 128.
				if(value != m_dBegin)
				{
					m_dBegin = value;
					tempBreakLength = m_dEnd - m_dBegin;
					FireChangedEvent(this, this, 128u, ""); 
				}
			}
		}//m_dBegin
		
		
		/// <summary>
		/// Used to define end value of range.
		/// </summary>
		[Description("Range end value.")]
		[DefaultValue(typeof(double), "0")]
		public double End
		{
			get { return m_dEnd; }
			set 
			{ 
				// The linear divisor follows every End change. End is not checked against Begin.
				if(value != m_dEnd) 
				{
					m_dEnd = value;
					tempBreakLength = m_dEnd - m_dBegin;
					FireChangedEvent(this, this, 128u, ""); 
				}
			} 
		}//m_dEnd
		
		
		/// <summary>
		/// Used to enable/disable range.
		/// </summary>
		[Description("Enabled.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set
			{
				if(value != m_bEnabled)
				{
					m_bEnabled = value; 
					FireChangedEvent(this, this, 128u, ""); 
				}
			}
		}//Enabled
		
		
		/// <summary>
		/// Used to set range gap.
		/// </summary>
		[Description("Gap of range in pixels.")]
		[DefaultValue(10f)]
		public float Gap
		{
			get { return m_fGap; }
			set 
			{ 
				float oldGap = m_fGap;

				// Gap is at least 1 pixel. For example, 0.3 or -5 becomes 1. An event is raised
				// only when the stored value actually changes.
				if(1f <= value)
					m_fGap = value;
				else
					m_fGap = 1; 
				//---
				if(m_fGap != oldGap)
					FireChangedEvent(this, this, 128u, ""); 
			}
		}//Gap

		
		/// <summary>
		/// Gets or sets if range border lines are diagonal or not.
		/// </summary>
		[DefaultValue(typeof(AxisRangeGapStyle), "None")]
		[Description("Gap style.")]
		public AxisRangeGapStyle Style
		{
			get { return m_style; }
			set
			{
				if(value != m_style)
				{
					m_style = value; 
					FireChangedEvent(this, this, 0u, ""); 
				}
			}
		}//Style

		
		/// <summary>
		/// Used to set LineStyle for range gaps.
		/// </summary>
		[Description("Gap line style, if style is diagonal line.")]
		public LineStyle LineStyle
		{
			get {return m_lineStyle;} 
			set
			{
				// This is a reference comparison. Assigning a different instance disposes the
				// current line style.
				if (value != m_lineStyle)
				{
					SetLineStyle(value);
					FireChangedEvent(this, this, 0u, ""); 
				}
			}
		}


		/// <summary>
		/// Used to set Fill for range gaps.
		/// </summary>
		[Description("Gap Fill. Applicable if Style is set to Fill.")]
		public Fill Fill
		{
			get {return m_fill;} 
			set
			{
				// A different fill instance causes the current fill to be disposed and the new one
				// to be re-parented.
				if(value != m_fill)
				{
					SetFill(value);
					
					FireChangedEvent(this, this, 0u, ""); 
				}
			}
		}


		/// <summary>
		/// Used to set spacing between diagonal lines.
		/// </summary>
		[Description("Gap of lines in pixels. Applied, if fill style is line.")]
		[DefaultValue(10f)]
		public float DiagonalLineSpacing
		{
			get { return m_fDiagonalLineSpacing; }
			set 
			{ 
				float oldValue = m_fDiagonalLineSpacing;

				// Spacing is clamped to at least 1 pixel. A change raises flag 128, the same flag
				// used by the range setters.
				if(1f <= value)
					m_fDiagonalLineSpacing = value;
				else
					m_fDiagonalLineSpacing = 1;

				if(m_fDiagonalLineSpacing != oldValue)
					FireChangedEvent(this, this, 128u, ""); 
			}
		}

		#endregion


		#region Internal state

		[NonSerialized] internal int viewToPixScaleBreaks;
		/// <summary>
		/// This field is not serialized, so after deserialization it is recomputed in
		/// OnDeserialized as End minus Begin.
		/// </summary>
		[NonSerialized] internal double tempBreakLength = 1;

		#endregion
		
	}//end ScaleBreak
}//end namespace
