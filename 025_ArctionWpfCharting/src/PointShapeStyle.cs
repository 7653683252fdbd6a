using System;
using System.ComponentModel;
using System.Drawing;

using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;



namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Shape style.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Shape style.")]
	public partial class PointShapeStyle : PointShapeStyleBase<Shape>
	{
		#region Constructors
		/// <summary>
		/// Passes every setting through to the base, which also takes the given image.
		/// </summary>
		public PointShapeStyle(
		IChartNode owner,
		Shape shape,
		System.Windows.Media.Color color1,
		System.Windows.Media.Color color2,
		System.Windows.Media.Color color3,
		System.Windows.Media.Color borderColor,
		float width,
		float height,
		float borderWidth,
		float angle,
		float bodyThickness,
		GradientFillPoint gradientFill,
		Direction linearGradientDirection,
		System.Drawing.Image bitmapImage)
			: base(owner, shape, color1, color2, color3, borderColor, width, height,
			borderWidth, angle,
			bodyThickness, gradientFill, linearGradientDirection, bitmapImage)
		{

		}

		/// <summary>
		/// The same with WinForms colors and the default body thickness (012's annotations and polar series).
		/// </summary>
		internal PointShapeStyle(
		IChartNode owner,
		Shape shape,
		System.Drawing.Color color1,
		System.Drawing.Color color2,
		System.Drawing.Color color3,
		System.Drawing.Color borderColor,
		float width,
		float height,
		float borderWidth,
		float angle,
		GradientFillPoint gradientFill,
		Direction linearGradientDirection,
		System.Drawing.Image bitmapImage)
			: this(owner, shape, color1.ToColor(), color2.ToColor(), color3.ToColor(), borderColor.ToColor(), width, height,
			borderWidth, angle, 1f, gradientFill, linearGradientDirection, bitmapImage)
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PointShapeStyle()
			: this(null)
		{
			// Chains to the owner constructor, so Construct runs twice; it has no body, so this
			// has no effect.
			Construct();
		}

		/// <summary>
		/// Creates an instance of point shape. Parent must be set manually.
		/// </summary>
		/// <param name="parent">Parent</param>
		public PointShapeStyle(IChartNode parent)
			: base(parent)
		{
			// Rectangle is the default shape for this style.
			m_enumShape = Shape.Rectangle;
			Construct();

		}

		#endregion

		#region Methods

		void Construct()
		{
		}

		#endregion
	}
}
