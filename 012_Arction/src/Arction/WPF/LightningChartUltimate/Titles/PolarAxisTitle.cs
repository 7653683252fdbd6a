using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;

namespace Arction.Wpf.Charting.Titles
{
	/// <summary>
	/// Polar axis title.
	/// </summary>
	[Serializable]
	[Description("Polar axis title.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class PolarAxisTitle : BorderedFilledTitle
	{
		#region Fields

		/// <summary>
		/// The draw angle is in degrees. Zero skips the rotation step in hit testing.
		/// </summary>
		internal double m_dDrawAngle = 0;

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		internal int m_iDistanceFromAxis = 30;  //Title distance from axis.
		/// <summary>
		/// The range is 0 to 100, but it is not validated, so values outside that range are stored
		/// as given.
		/// </summary>
		internal int m_iRadialOffsetPercentage = 50;	//Relative distance from axis 0 value. Min 0 = 0 of Axis, Max 100 = maximum value of axis
		#endregion

		#region Contructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public PolarAxisTitle() : base() { }
		public PolarAxisTitle(IChartNode owner) : base(owner) { }
		#endregion

		#region Dependency Properties
		#region VerticalAlign
		/// <summary>
		/// Identifies the <see cref="VerticalAlign"/> dependency property
		/// </summary>
		public static readonly DependencyProperty VerticalAlignProperty =
			DependencyProperty.Register("VerticalAlign",
			typeof(AlignmentVertical), typeof(PolarAxisTitle),
			new PropertyMetadata(AlignmentVertical.Center, new PropertyChangedCallback(VerticalAlignChanged)));
		/// <summary>
		/// Gets or sets vertical alignment. This is a dependency property.
		/// </summary>
		[Description("Gets or sets vertical alignment. This is a dependency property.")]
		[DefaultValue(AlignmentVertical.Center)]
		public AlignmentVertical VerticalAlign
		{
			get { return (AlignmentVertical)this.GetValue(VerticalAlignProperty); }
			set { this.SetValue(VerticalAlignProperty, value); }
		}
		internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PolarAxisTitle obj = (PolarAxisTitle)d;
			AlignmentVertical newVal = (AlignmentVertical)e.NewValue;
			if (obj.m_enumVertAlign == newVal) return;
			obj.m_enumVertAlign = newVal;
			obj.NotifyPropertyChanged(0u);
		}
		#endregion

		#region DistanceToAxis
		/// <summary>
		/// Identifies the <see cref="DistanceToAxis"/> dependency property
		/// </summary>
		public static readonly DependencyProperty DistanceToAxisProperty =
			DependencyProperty.Register("DistanceToAxis",
			typeof(int), typeof(PolarAxisTitle),
			new PropertyMetadata(30, new PropertyChangedCallback(DistanceToAxisChanged)));
		/// <summary>
		/// Gets or sets title distance from axis line. This is a dependency property.
		/// </summary>
		[Description("Gets or sets title distance from axis line. This is a dependency property.")]
		[DefaultValue(30)]
		public int DistanceToAxis
		{
			get { return (int)this.GetValue(DistanceToAxisProperty); }
			set { this.SetValue(DistanceToAxisProperty, value); }
		}
		internal static void DistanceToAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PolarAxisTitle obj = (PolarAxisTitle)d;
			int newVal = (int)e.NewValue;
			if (obj.m_iDistanceFromAxis == newVal) return;
			obj.m_iDistanceFromAxis = newVal;
			obj.NotifyPropertyChanged(0u);
		}
		#endregion

		#region RadialOffsetPercentage
		/// <summary>
		/// Identifies the <see cref="RadialOffsetPercentage"/> dependency property
		/// </summary>
		public static readonly DependencyProperty RadialOffsetPercentageProperty =
			DependencyProperty.Register("RadialOffsetPercentage",
			typeof(int), typeof(PolarAxisTitle),
			new PropertyMetadata(50, new PropertyChangedCallback(RadialOffsetPercentageChanged)));
		/// <summary>
		/// Gets or sets radial offset of title as percentage. 0 = axis begin, 100 = axis end. This is a dependency property.
		/// </summary>
		[Description("Gets or sets radial offset of title as percentage. 0 = axis begin, 100 = axis end. This is a dependency property.")]
		[DefaultValue(50)]
		public int RadialOffsetPercentage
		{
			get { return (int)this.GetValue(RadialOffsetPercentageProperty); }
			set { this.SetValue(RadialOffsetPercentageProperty, value); }
		}
		internal static void RadialOffsetPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PolarAxisTitle obj = (PolarAxisTitle)d;
			int newVal = (int)e.NewValue;
			if (obj.m_iRadialOffsetPercentage == newVal) return;
			obj.m_iRadialOffsetPercentage = newVal;
			obj.NotifyPropertyChanged(0u);
		}
		#endregion
		#endregion


		#region Freezable implementation
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new PolarAxisTitle();
		}
		#endregion

		#region Used by the owner chart

		/// <summary>
		/// Hit testing for mouse position.
		/// Returns true if specified mouse coordinates are located above this PolarAxisTitle,
		///   false otherwise.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			// The mouse point is rotated about the center of m_rectDraw by m_dDrawAngle, so it can
			// be tested against the unrotated rectangle. For example, with the center at (100,50)
			// and a 90 degree angle, the point (100,60) becomes an offset of (0,10) before it is
			// rotated.
			if (m_dDrawAngle != 0)
			{
				float dCenterX = (m_rectDraw.Left + m_rectDraw.Right) / 2.0f;
				float dCenterY = (m_rectDraw.Top + m_rectDraw.Bottom) / 2.0f;
				PointFloat pt = new PointFloat(x - dCenterX, y - dCenterY);
				PointFloat ptRotated = ChartTools.Rotate(pt, MathRoutines.DegreesAsRadians(m_dDrawAngle));
				// Casting to int truncates toward zero, which can move the point by up to a pixel
				// at the rectangle edges.
				x = (int)(ptRotated.X + dCenterX);
				y = (int)(ptRotated.Y + dCenterY);
			}
			// An empty draw rectangle means the title has not been laid out, so it never reports a
			// hit. The edges count as inside.
			if (((System.Drawing.RectangleF)m_rectDraw != System.Drawing.RectangleF.Empty) &&
				((m_rectDraw.Left <= x) && (x <= m_rectDraw.Right)) &&
				((m_rectDraw.Top <= y) && (y <= m_rectDraw.Bottom)))
				return true;
			
			return false;
		}
		#endregion
	}
}
