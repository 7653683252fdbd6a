/*
 * Map layer drawn in a single colour. Setting Color converts the WPF colour to a
 * System.Drawing.Color and stores it in m_color. When the new colour differs from the stored one,
 * the layer asks the chart to redraw through NotifyChange.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Maps
{
	/// <summary>
	/// PointLayer.
	/// </summary>
	[Serializable]
	[Description("PointLayer.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class PointLayer : MapLayer
	{
		#region Dependency properties
		/// <summary>Gets or sets main color. This is a dependency property.</summary>
		[Description("Gets or sets main color. This is a dependency property.")]
		public Color Color
		{
			get { return (Color)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
					"Color", typeof(Color), typeof(PointLayer),
					new PropertyMetadata(System.Windows.Media.Colors.Black,
						new PropertyChangedCallback(ColorChanged)));
		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLayer depObj = (PointLayer)d;
			System.Drawing.Color value = Arction.Wpf.Charting.ConversionRoutines.ConvColorTypeToSysDrawColor((Color)e.NewValue);
			// Equality is tested on the converted colour, so setting a value that converts to the
			// stored one sends no notification.
			if (depObj.m_color == value) return;
			depObj.m_color = value;
			depObj.NotifyChange(0u);
		}
		#endregion
		/// <summary>
		/// Drawing-side copy of Color, kept in step by ColorChanged.
		/// </summary>
		internal System.Drawing.Color m_color;
		/// <summary>
		/// PointLayer constructor.
		/// </summary>
		public PointLayer() { }
		/// <exclude/>
		public PointLayer(Map owner) : base(owner) { }

		/// <exclude/>
		protected override Freezable CreateInstanceCore()
		{
			return new PointLayer();
		}
		/// <summary>
		/// Returns an empty string instead of the type name that object.ToString would give.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
