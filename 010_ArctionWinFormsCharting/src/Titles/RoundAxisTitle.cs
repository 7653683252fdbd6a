using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
	/// <summary>
	///  Round axes title.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[System.ComponentModel.Description("Round axes title.")]
	public partial class RoundAxisTitle : BorderedFilledTitle
	{
		#region Private fields.

		/// <summary>
		/// Compile-time constant that serves as the designer default for RadialOffsetPercentage.
		/// </summary>
		[NonSerialized]
		private const int m_iDefaultRadialOffsetPercentage = 50;
		/// <summary>
		/// Designer default for RadialOffsetPixels, so a zero pixel offset is not written out as a
		/// change.
		/// </summary>
		[NonSerialized]
		private const int m_iDefaultDistanceFromAxis = 0;

		internal int m_iRadialOffsetPixels;
		internal double m_dDrawAngle;
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		/// <summary>
		/// Runtime default of 40 matches the DefaultValue attribute on DistanceToAxis.
		/// </summary>
		internal int m_iDistanceFromAxis = 40;
		/// <summary>
		/// Runtime default matches m_iDefaultRadialOffsetPercentage, so a new title reports no
		/// change in the designer.
		/// </summary>
		internal int m_iRadialOffsetPercentage = m_iDefaultRadialOffsetPercentage;
		#endregion
		
		#region Public methods.

		/// <summary>
		/// Creates a new instance of RoundAxisTitle class.
		/// </summary>
		public RoundAxisTitle()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of RoundAxisTitle class.
		/// </summary>
		/// <param name="owner"></param>
		public RoundAxisTitle(IChartNode owner)
			: base(owner)
		{
		}

		
		/// <summary>
		/// Creates a new instance of RoundAxisTitle class.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="defaults"></param>
		internal RoundAxisTitle( IChartNode owner, global::A.DB defaults) : base(owner, defaults)
		{
		}

		/// <summary>An axis title or units title with the default font of the axis titles (DB.T) or units (DB.U).</summary>
		internal RoundAxisTitle(IChartNode owner, TitleKind kind) : this(owner, kind == TitleKind.AxisTitle ? global::A.DB.T : global::A.DB.U)
		{
		}

		/// <summary>
		/// Checks whether title is under mouse cursor.
		/// </summary>
		/// <param name="x">X-coordinate.</param>
		/// <param name="y">Y-coordinate.</param>
		/// <param name="useDIP">If true, then supports Dips.</param>
		/// <returns>Returns true if object is under mouse cursor.</returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if (useDIP) MouseItemBase.SDD(ref x, ref y);
			// A rotated title is tested by moving the mouse point into the title's unrotated frame
			// around the centre of m_rectDraw, then doing a plain rectangle test.
			if (m_dDrawAngle != 0.0)
			{
				float midX = (m_rectDraw.Left + m_rectDraw.Right) / 2f;
				float midY = (m_rectDraw.Top + m_rectDraw.Bottom) / 2f;
				// The point is made relative to the rectangle centre before the call and shifted
				// back after it, so the angle acts about the centre and not about the origin.
				var modifiedPoint = MathRoutines.LB(new RenderingDefinitions.PointFloat(x - midX, y - midY), MathRoutines.DegreesAsRadians(m_dDrawAngle));
				// Truncating to int can shift the point by up to one pixel, which matters only at
				// the exact border.
				x = (int)(modifiedPoint.X + midX);
				y = (int)(modifiedPoint.Y + midY);
			}
			// An empty draw rectangle means the title has not been laid out, so it never counts as
			// hit, even at point (0,0).
			if (m_rectDraw != RectangleF.Empty && (m_rectDraw.Left <= x) && (x <= m_rectDraw.Right) && (m_rectDraw.Top <= y) && (y <= m_rectDraw.Bottom))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns a string that represents the current RoundAxisTitle.
		/// </summary>
		/// <returns>Returns a string that represents the current RoundAxisTitle.</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Public properties.
		/// <summary>
		/// Gets or sets vertical alignment.
		/// </summary>
		[System.ComponentModel.DefaultValue(AlignmentVertical.Center)]
		[System.ComponentModel.Description("Vertical alignment.")]
		public AlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				m_enumVertAlign = value;
				// Every setter reports the change through WEC so the chart can redraw.
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gets or sets title distance from axis line.
		/// </summary>
		[System.ComponentModel.DefaultValue(40)]
		[System.ComponentModel.Description("Title distance from axis line.")]
		public int DistanceToAxis
		{
			get
			{
				return m_iDistanceFromAxis;
			}
			set
			{
				m_iDistanceFromAxis = value;
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gets or sets radial offset of title as percentage.
		/// </summary>
		[System.ComponentModel.Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[System.ComponentModel.DefaultValue(m_iDefaultRadialOffsetPercentage)]
		public int RadialOffsetPercentage
		{
			get
			{
				return m_iRadialOffsetPercentage;
			}
			set
			{
				m_iRadialOffsetPercentage = value;
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gets or sets radial offset pixels of title (added after percentage offset). Positive = Towards the end of axis, negative = Towards the beginning of axis.
		/// </summary>
		[System.ComponentModel.Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[System.ComponentModel.DefaultValue(m_iDefaultDistanceFromAxis)]
		public int RadialOffsetPixels
		{
			get
			{
				return m_iRadialOffsetPixels;
			}
			set
			{
				m_iRadialOffsetPixels = value;
				WEC(this, this, 0u, "");
			}
		}
		#endregion
	}
}
