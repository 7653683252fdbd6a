using System;
using Arction.RenderingDefinitions;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Controls;
using System.ComponentModel;
using Arction.Wpf.BindableCharting.TypeConverters;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.BindableCharting
{
	/// <summary>
	/// Shape style for <see cref="PointShapeBase"/>.
	/// </summary>
	[Serializable]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	[Description("Shape style.")]
	public class SeriesMarkerPointShapeStyle : PointShapeStyleBase<SeriesMarkerPointShape>
	{
		#region Constructors.

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesMarkerPointShapeStyle() : this(null) { SyncShapeProperty(); }

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesMarkerPointShapeStyle(IChartNode owner) : base(owner) { m_enumShape = SeriesMarkerPointShape.Rectangle; SyncShapeProperty(); }

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesMarkerPointShapeStyle(	IChartNode owner, SeriesMarkerPointShape shape, Color color1, Color color2, Color color3, Color borderColor,
											float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill,
											Direction linearGradientDirection,
											System.Windows.Media.Imaging.BitmapFrame bitmapImage) : base(owner, shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, bodyThickness, gradientFill, linearGradientDirection, bitmapImage) { SyncShapeProperty(); }

		#endregion



		#region Dependency properties.

		/// <summary>
		/// The identifier for the <see cref="Shape"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register("Shape", typeof(SeriesMarkerPointShape), typeof(SeriesMarkerPointShapeStyle), new PropertyMetadata(SeriesMarkerPointShape.Rectangle, new PropertyChangedCallback(ShapeChanged)));

		/// <summary>
		/// Copies the shape already stored in m_enumShape by the constructors into the dependency
		/// property. SetCurrentValue does not add a local value, so styles and bindings applied
		/// later can still set Shape.
		/// </summary>
		private void SyncShapeProperty()
		{
			SetCurrentValue(ShapeProperty, m_enumShape);
		}

		/// <summary>
		/// Gets or sets <see cref="SeriesMarkerPointShape"/>. Some fill options are not used on every
		/// shape kind. This is a dependency property.
		/// </summary>
		[Description("Gets or sets shape. Some fill options are not used on every shape kind. This is a dependency property.")]
		[DefaultValue(SeriesMarkerPointShape.Rectangle)]
		public SeriesMarkerPointShape Shape 
		{
			get { return (SeriesMarkerPointShape)GetValue(ShapeProperty); }
			set { SetValue(ShapeProperty, value); }
		}

		/// <summary>
		/// This also runs when SyncShapeProperty pushes a non-Rectangle shape. The field already
		/// matches then, so nothing is redrawn during construction.
		/// </summary>
		internal static void ShapeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesMarkerPointShapeStyle owner = (SeriesMarkerPointShapeStyle)d;
			SeriesMarkerPointShape value = (SeriesMarkerPointShape)e.NewValue;
			
			//Skip the changes that mean the same thing.
			if(owner.m_enumShape == value) return;
			
			// The new shape is stored before the parent is invalidated, so the redraw uses it.
			owner.SetShape(value);
			owner.InvalidateParent(0, null);
		}

		#endregion
	}
}
