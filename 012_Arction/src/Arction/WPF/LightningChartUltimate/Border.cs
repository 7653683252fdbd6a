/*
 * Holds a chart border's two colors, style and width as WPF dependency properties and mirrors each
 * in a System.Drawing-typed field that other chart code reads. Each property-changed callback
 * converts the new value, writes the field only when it differs, and then calls
 * NotifyChartLegoUpdate, which reports the change up the chart tree and invalidates the chart once
 * no other notification is in progress.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
	[Description("Shadow class shows a shadow behind it's master object.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class Border : ChartNode
	{
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// After deserialization, the child nodes' owner links are set back to this border.
			SetSubNodeOwners(this);
		}

		public override string ToString()
		{
			// Returns an empty string rather than the type name.
			return "";
		}

		//DependencyProperty implementation.
		public static readonly DependencyProperty Color1Property = DependencyProperty.Register(global::A.DK.B(17402), typeof(Color), typeof(Border), new PropertyMetadata(Colors.Gray, new PropertyChangedCallback(Color1Changed)));
		/// <summary>
		/// The defaults here (Gray, Black, Inner, 2) match the initial values of the m_ fields
		/// below, so fields and properties agree before any change.
		/// </summary>
		public static readonly DependencyProperty Color2Property = DependencyProperty.Register(global::A.DK.B(17415), typeof(Color), typeof(Border), new PropertyMetadata(Colors.Black, new PropertyChangedCallback(Color2Changed)));
		public static readonly DependencyProperty StyleProperty = DependencyProperty.Register(global::A.DK.B(1344), typeof(BorderType), typeof(Border), new PropertyMetadata(BorderType.Inner, new PropertyChangedCallback(StyleChanged)));
		/// <summary>
		/// Width values pass through CoerceWidth before they are stored or reach WidthChanged.
		/// </summary>
		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(global::A.DK.B(4744), typeof(float), typeof(Border), new PropertyMetadata((float)2, new PropertyChangedCallback(WidthChanged), new CoerceValueCallback(CoerceWidth)));

		internal static void Color1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Border obj = (Border)d;
			// ConversionRoutines.B turns the WPF color into the System.Drawing color kept in
			// m_color1; an equal value sends no notification.
			System.Drawing.Color nValue = ConversionRoutines.B((Color)e.NewValue);
			if (obj.m_color1 != nValue)
			{
				obj.m_color1 = nValue;
				obj.NotifyChartLegoUpdate(0);
			}
		}

		internal static void Color2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Border obj = (Border)d;
			System.Drawing.Color nValue = ConversionRoutines.B((Color)e.NewValue);
			if (obj.m_color2 != nValue)
			{
				obj.m_color2 = nValue;
				obj.NotifyChartLegoUpdate(0);
			}
		}

		internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Border obj = (Border)d;
			BorderType nValue = (BorderType)e.NewValue;
			if (obj.m_style != nValue)
			{
				obj.m_style = nValue;
				obj.NotifyChartLegoUpdate(0);
			}
		}

		internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Border obj = (Border)d;
			float nValue = (float)e.NewValue;
			if (obj.m_fWidth != nValue)
			{
				obj.m_fWidth = nValue;
				obj.NotifyChartLegoUpdate(0);
			}
		}

		internal delegate object CoerceValueDelegate(DependencyObject d, object e);

		internal static object CoerceWidth(DependencyObject d, object baseValue)
		{
			// Negative widths are clamped to 0, so -3 is stored as 0; other values pass unchanged.
			float num = (float)baseValue;
			if (num < 0f)
			{
				num = 0f;
			}
			return num;
		}

		internal void NotifyChartLegoUpdate(uint updateType)
		{
			LightningChartUltimate chart = ChartNode.EQB(this);
			// A border with no chart above it only updates its field.
			if (chart != null)
			{
				// ACB counts notifications in progress under the CBB lock; the chart is
				// invalidated only when it falls back to 0, so notifications nested inside
				// ChildPropertyChanged lead to one redraw at the outermost level.
				lock (chart.CBB)
				{
					chart.ACB++;
				}
				ChildPropertyChanged(this, this, updateType, "");
				lock (chart.CBB)
				{
					chart.ACB--;
				}
				if (chart.ACB == 0)
				{
					chart.InvalidateVisual();
				}
			}
		}

		//CLR properties for DependencyProperty

		/// <summary>
		/// Gets or sets primary color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets primary color. This is a dependency property.")]
		[DefaultValue(typeof(Color), "Gray")]
		public Color Color1
		{
			get { return (Color)GetValue(Color1Property); }
			set { SetValue(Color1Property, value); }
		}

		/// <summary>
		/// Gets or sets secondary color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets secondary color. This is a dependency property.")]
		[DefaultValue(typeof(Color), "Black")]
		public Color Color2
		{
			get { return (Color)GetValue(Color2Property); }
			set { SetValue(Color2Property, value); }
		}

		/// <summary>
		/// Gets or sets border style. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border style. This is a dependency property.")]
		[DefaultValue(BorderType.Inner)]
		public BorderType Style
		{
			get { return (BorderType)GetValue(StyleProperty); }
			set { SetValue(StyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets border width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border width. This is a dependency property.")]
		[DefaultValue(typeof(float), "2")]
		public float Width
		{
			get { return (float)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}

		protected override Freezable CreateInstanceCore()
		{
			// Freezable needs this factory to create instances when cloning; it returns a default
			// border.
			return new Border();
		}

		/// <summary>
		/// Copies of the dependency property values, kept in step by the changed callbacks above.
		/// </summary>
		internal System.Drawing.Color m_color1 = System.Drawing.Color.Gray;
		internal System.Drawing.Color m_color2 = System.Drawing.Color.Black;
		internal BorderType m_style = BorderType.Inner;
		internal float m_fWidth = 2f;

	    public Border() { }

	    public Border(IChartNode owner)
			: base(owner)
		{
		}
	}
}
