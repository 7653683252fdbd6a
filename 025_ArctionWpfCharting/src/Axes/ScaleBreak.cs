namespace Arction.Wpf.Charting.Axes
{
	using System;
	using System.ComponentModel;

	using Arction.Wpf.Charting;
	using A;

	#region ScaleBreak

	/// <summary>
	/// <para>
	/// Codename scale break. One or several class instances are used with AxisX with scale breaking Range functionalities.
	/// Exclude ranges do not show data at all.
	/// </para>
	/// </summary>
	[ Serializable() ]
	[ Description("Exclude range") ]
	[ TypeConverter( typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter)) ]
	public partial class ScaleBreak : ChartNode, IComparable<ScaleBreak>
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public ScaleBreak()
		{
            // Builds the fill and line style objects, which the property getters and Clone rely on
            // being non-null.
            InitializeMembers();
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public ScaleBreak(AxisBase owner)
            : base(owner)
		{
			InitializeMembers();
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public ScaleBreak(AxisBase owner, double begin, double end, float gap)
			: base(owner)
		{
            m_dBegin = begin;
            m_dEnd = end;
			m_fGap = gap;
            // Length is computed here and again inside InitializeMembers, so the two steps can run
            // in either order.
            m_dLength = m_dEnd - m_dBegin;

            InitializeMembers();
        } //Constructor.

        private void InitializeMembers()
        {
            // Each break owns its own fill and line style, and Dispose releases them.
            m_fill = new Fill(this);
            m_lineStyle = new LineStyle(this);
            // Length is cached for FillLocationForValue; it must be recomputed whenever Begin or
            // End changes.
            m_dLength = m_dEnd - m_dBegin;
        }

        /// <summary>
        /// Dispose exclude range.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Owned sub-objects are only disposed on an explicit dispose, not from a finalizer.
			if (disposing)
			{
				// Dispose fill.
				if (m_fill != null)
				{
					m_fill.Dispose();
				}

				// Dispose line style.
				if (m_lineStyle != null)
				{
					m_lineStyle.Dispose();
				}
			}

			// Call base class.
			base.Dispose(disposing);
		}

        #region Property setter functions.

        /// <summary>
        /// Takes ownership of the new line style: the previous one is disposed, and the new one is
        /// attached to this break.
        /// </summary>
        private void SetLineStyle(LineStyle lineStyle)
        {
            // Dispose original.
            if (m_lineStyle != null)
            {
                m_lineStyle.Dispose();
            }
            m_lineStyle = lineStyle;
            if (m_lineStyle != null)
            {
                // Attach to parent so that it can modify property.
                m_lineStyle.TDC(this);
            }
        }
        /// <summary>
        /// Takes ownership of the new fill: the previous one is disposed, and the new one is
        /// attached to this break.
        /// </summary>
        private void SetFill(Fill fill)
        {
            // Dispose original.
            if (m_fill != null)
            {
                m_fill.Dispose();
            }
            m_fill = fill;
            if (m_fill != null)
            {
                // Attach to parent so that it can modify property.
                m_fill.TDC(this);
            }
        }

        #endregion Property setter functions.

        /// <summary>
        /// When this object is opened from XML, then serilaization callback function is executed from deserializer.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			m_dLength = m_dEnd - m_dBegin;
			this.TDC(this);
		}

		/// <summary>
		/// Clone instance of this object.
		/// </summary>
		internal ScaleBreak Clone()
		{
			// The default constructor creates a fill and line style, so they are disposed below
			// before being replaced by deep copies.
			ScaleBreak clone = new ScaleBreak();
			clone.m_bEnabled = this.m_bEnabled;
			clone.m_dBegin = this.m_dBegin;
			clone.m_dEnd = this.m_dEnd;
            // Length is recomputed from Begin and End, because it is not serialized and may be out
            // of date.
            clone.m_dLength = this.m_dEnd - this.m_dBegin;
			clone.m_fGap = this.m_fGap;
			clone.m_fDiagonalLineSpacing = this.m_fDiagonalLineSpacing;
			// Dispose original.
			if (clone.m_fill != null)
			{
				clone.m_fill.Dispose();
			}
			// The fill is deep-copied, so the clone does not share or dispose the source's fill.
			clone.m_fill = Fill.DRC(this.m_fill, true);
			// Dispose original.
			if (clone.m_lineStyle != null)
			{
				clone.m_lineStyle.Dispose();
			}
			// Assumes the source line style is not null.
			clone.m_lineStyle = this.m_lineStyle.DRC();
			clone.m_style = this.m_style;
            // The index and parent reference are copied as they are, so the clone still points at
            // the same axis.
            clone.m_iIndex = this.m_iIndex;
            clone.F = this.F;
			return clone;
		} //Clone.

		#region Methods.

		/// <summary>
		/// Does this object overlap with supplied range.
		/// </summary>
		/// <returns>True - does overlap, false - does not overlap</returns>
		public bool Overlap(ScaleBreak excludeRange)
		{
			// Inclusive at both ends: the breaks [0,5] and [5,8] count as overlapping, because
			// they touch at 5.
			return (this.m_dEnd < excludeRange.m_dBegin || excludeRange.m_dEnd < this.m_dBegin) == false;
		} //Overlap.

        internal bool IsWithin(double min, double max) // is range within given limits
        {
            // Both ends are inclusive; for example, a break from 2 to 4 is within limits 2 and 4.
            return min <= m_dBegin && m_dEnd <= max;
        }

        /// <summary>
        /// Returns the part of the gap in pixels that lies past v toward End. Zero is returned
        /// outside the range, or when the owner axis is not an AxisX.
        /// </summary>
        internal float FillLocationForValue(double v, out bool isSpecial)
		{
			isSpecial = false;
			if(this.F is Axes.AxisX)
			{
				Axes.AxisX axis = this.F as Axes.AxisX;
                if (m_dBegin <= v && v <= m_dEnd)
                {
				// At Begin exactly, the full gap is returned and flagged special.
				if(v == m_dBegin)
				{
					isSpecial = true;
					return m_fGap;
				}
				else if (axis.m_scaleType == AxisScaleType.Linear)
				{
                        // Linear example: Begin 0, End 10, Gap 10, v 4 gives (10-4)/10*10 = 6
                        // pixels.
                        return (float)((m_dEnd - v) / m_dLength * m_fGap);
				}
				else
				{
                        // On a log axis the position is measured in log space, so Begin, End and v
                        // must be positive.
                        double begin = Math.Log(m_dBegin, axis.m_dLogBase);
                        double end = Math.Log(m_dEnd, axis.m_dLogBase);
                        double ov = Math.Log(v, axis.m_dLogBase);
					return (float)((end - ov) / (end - begin) * m_fGap);
				}
			}
			}
			return 0.0f;
		} //FillLocationForValue.

		/// <summary>
		/// Counterpart measured from Begin: returns the part of the gap up to v. At End exactly,
		/// the full gap is returned and flagged special.
		/// </summary>
		internal float FillLocationForNextValue(double v, out bool isSpecial)
		{
			isSpecial = false;
			if(this.F is Axes.AxisX)
			{
				Axes.AxisX axis = this.F as Axes.AxisX;
                if (m_dBegin <= v && v <= m_dEnd)
                {
				if (v == m_dEnd)
				{
					isSpecial = true;
					return m_fGap;
				}
					else if (axis.m_scaleType == AxisScaleType.Linear)
				{
                        // Linear example: Begin 0, End 10, Gap 10, v 4 gives 10 - 6 = 4 pixels,
                        // which is the complement of FillLocationForValue.
                        return (float)(m_fGap - (m_dEnd - v) / m_dLength * m_fGap);
				}
				else
				{
                        // This log branch returns the complement of FillLocationForValue, measured
                        // in log space.
                        double begin = Math.Log(m_dBegin, axis.m_dLogBase);
                        double end = Math.Log(m_dEnd, axis.m_dLogBase);
                        double ov = Math.Log(v, axis.m_dLogBase);
					return (float)(m_fGap - (end - ov) / (end - begin) * m_fGap);
				}
			}
			}
			return 0.0f;
		} //FillLocationForNextValue.

        internal bool IsSameRange(ScaleBreak other)
        {
            return m_dBegin == other.m_dBegin && m_dEnd == other.m_dEnd;
        }

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ScaleBreak other)
        {
            // Breaks sort by Begin, then by End.
            if (m_dBegin < other.m_dBegin || ((m_dBegin == other.m_dBegin) && (m_dEnd < other.m_dEnd)))
                return -1;

            // Equal Begin with a larger End falls here and returns 0, so only a smaller End sorts
            // first.
            if (m_dBegin == other.m_dBegin)
                return 0;

            return 1;
        }

		/// <summary>
		/// Used by designer to present this class by its type name.
		/// </summary>
		/// <returns>Empty string</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion Methods.

		#region Properties.

		/// <summary>
		/// Range begin value.
		/// </summary>
		[ DefaultValue(typeof(double), "0") ]
		[ Description("Range begin value.") ]
		public double Begin
		{
			get
			{
				return m_dBegin;
			}
			set
			{
				// Setting an unchanged value is ignored, so no needless redraw request is sent.
				// Flag 128 differs from the plain redraw flag 0 used for style-only changes.
				if (value != m_dBegin)
				{
					m_dBegin = value;
					// The cached length is kept in step with Begin and End.
					m_dLength = m_dEnd - m_dBegin;
					this.SDC(this, this, 128u, "");
				}
			}
		}

		/// <summary>
		/// Range end value.
		/// </summary>
		[ DefaultValue(typeof(double), "0") ]
		[ Description("Range end value.") ]
		public double End
		{
			get
			{
				return m_dEnd;
			}
			set
			{
				if (value != m_dEnd)
				{
					m_dEnd = value;
					m_dLength = m_dEnd - m_dBegin;
					this.SDC(this, this, 128u, "");
				}
			}
		}

		/// <summary>
		/// Is the range enabled.
		/// </summary>
		[ Description("Enabled.") ]
		[ DefaultValue(true) ]
		public bool Enabled
		{
			get
			{
				return m_bEnabled;
			}
			set
			{
				if (value != m_bEnabled)
				{
					m_bEnabled = value;
					this.SDC(this, this, 128u, "");
				}
			}
		}

		/// <summary>
		/// Gap of range in pixels. Minimum is 1.
		/// </summary>
		[ DefaultValue(10f) ]
		[ Description("Gap of range in pixels.") ]
		public float Gap
		{
			get
			{
				return m_fGap;
			}
			set
			{
				float oldGap = m_fGap;
				// Values below 1, including NaN, are stored as 1.
				if (1f <= value)
				{
					m_fGap = value;
				}
				else
				{
					m_fGap = 1f;
				}
				// A redraw is only requested when the clamped value actually changed; for example,
				// setting 0 twice gives a single request.
				if (m_fGap != oldGap)
				{
					this.SDC(this, this, 128u, "");
				}
			}
		}

		/// <summary>
		/// Gap style.
		/// </summary>
		[ DefaultValue(typeof(AxisRangeGapStyle), "None") ]
		[ Description("Gap style.") ]
		public AxisRangeGapStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{
				if (value != m_style)
				{
					m_style = value;
					this.SDC(this, this, 0u, "");
				}
			}
		}

		/// <summary>
		/// Gap line style, if style is diagonal line.
		/// </summary>
		[ Description("Gap line style, if style is diagonal line.") ]
		public LineStyle LineStyle
		{
			get
			{
				return m_lineStyle;
			}
			set
			{
				// The same instance is ignored; a different one disposes the current line style
				// through SetLineStyle.
				if (!ReferenceEquals(value, m_lineStyle))
				{
					SetLineStyle(value);
					this.SDC(this, this, 0u, "");
				}
			}
		}

		/// <summary>
		/// Gap fill. Applicable if Style is set to Fill.
		/// </summary>
		[ Description("Gap Fill. Applicable if Style is set to Fill.") ]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{
				// The same instance is ignored; otherwise the previous fill is disposed in
				// SetFill.
				if (!ReferenceEquals(value, m_fill))
				{
					SetFill(value);
					this.SDC(this, this, 0u, "");
				}
			}
		}

		/// <summary>
		/// Gap of lines in pixels. Minimum is 1.
		/// </summary>
		[ Description("Gap of lines in pixels. Applied, if fill style is line.") ]
		[ DefaultValue(10f) ]
		public float DiagonalLineSpacing
		{
			get
			{
				return m_fDiagonalLineSpacing;
			}
			set
			{
				float oldSpacing = m_fDiagonalLineSpacing;
				// Values below 1, including NaN, are stored as 1, and a redraw is requested only
				// on a real change.
				if (1f <= value)
				{
					m_fDiagonalLineSpacing = value;
				}
				else
				{
					m_fDiagonalLineSpacing = 1f;
				}
				if (m_fDiagonalLineSpacing != oldSpacing)
				{
					this.SDC(this, this, 128u, "");
				}
			}
		}

		#endregion Properties.

		#region Variables.

		internal double m_dBegin;

		internal LineStyle m_lineStyle;

		internal AxisRangeGapStyle m_style;

		internal Fill m_fill;

		/// <summary>
		/// Not serialized, so after loading the index is 0 until it is set again.
		/// </summary>
		[ NonSerialized() ]
		internal int m_iIndex;

		internal double m_dEnd = 1d;

		internal bool m_bEnabled = true;

		internal float m_fGap = 10f;
		// 011's drawing's name of the gap (pixels).
		internal double m_dGap
		{
			get { return m_fGap; }
		}

		internal float m_fDiagonalLineSpacing = 10f;

		/// <summary>
		/// Range length, end minus begin.
		/// </summary>
		[ NonSerialized() ]
		internal double m_dLength = 1d;

		#endregion Variables.
	} //ScaleBreak.

	#endregion ScaleBreak
}
