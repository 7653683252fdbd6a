/*
 * Adds three line-drawing settings to a map layer: automatic line-width adjustment, a width
 * coefficient and a draw style. Each is a dependency property whose change callback copies the new
 * value into an internal field. Only when the field actually differs does the callback call the
 * inherited NotifyChanged, with dirty flag 16384. Construction, cloning and change notification
 * otherwise come from the MapLayer base.
 */
using System;
using System.Windows;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Maps
{
	/// <summary>
	/// LineLayer.
	/// </summary>
	[Serializable]
	[DescriptionAttribute("LineLayer.")]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	public class LineLayer : MapLayer
	{
		#region Fields

		/// <summary>
		/// The field initializers match the dependency property defaults (false, 1 and Options), so
		/// the fields agree with the properties before any callback has run. In C# these
		/// initializers run before the MapLayer constructor, so the fields are already set when
		/// that constructor calls Construct.
		/// </summary>
		internal bool m_bAutoAdjustLineWidth = false;
		internal float m_fLineWidthCoeff = 1.0f;

		// 011's drawing's name of the coefficient.
		internal double m_dLineWidthCoeff
		{
			// Widens the float coefficient to double. 1.5f gives exactly 1.5, while 0.1f gives
			// 0.100000001490116..., not 0.1.
			get { return m_fLineWidthCoeff; }
		}
		internal Map.DrawStyle m_lineDrawStyle = Map.DrawStyle.Options;

		#endregion

		#region Constructors

		/// <summary>
        /// Empty constructor
        /// </summary>
		public LineLayer() : base()
		{
			// MapLayer's constructor has already called the virtual Construct, which dispatches to
			// the override below. On a LineLayer, Construct therefore runs twice: once from the
			// base constructor and once from here.
			Construct();
		}

		/// <summary>
		/// Constructor with another ChartNode as the owner.
		/// </summary>
		/// <param name="owner">Owner</param>
		public LineLayer(Map owner) : base(owner)
		{
			// As in the parameterless constructor, Construct has already run once from
			// MapLayer(owner), which also stored the owner in m_map.
			Construct();
		}

		#endregion

		#region AutoAdjustLineWidthProperty

		public static readonly DependencyProperty AutoAdjustLineWidthProperty = DependencyProperty.Register
            (
                global::A.DK.B(1428),
                typeof(bool),
                typeof(LineLayer),
                new PropertyMetadata(false, AutoAdjustLineWidthChanged, null)
            );

		/// <summary>
		/// Returns early when the field already holds the value, so a repeated assignment requests
		/// no redraw.
		/// </summary>
		internal static void AutoAdjustLineWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineLayer obj = (LineLayer)d;

			bool newValue = (bool)e.NewValue;

			if (obj.m_bAutoAdjustLineWidth == newValue)
			{
				return;
			}

			obj.m_bAutoAdjustLineWidth = newValue;

			// This callback and the other two LineLayer callbacks pass dirty flag 16384, whereas
			// MapLayer's own properties pass 0.
			obj.NotifyChanged(16384);
		}

		/// <summary>
		/// Gets or sets if automatically adjust line width. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets if automatically adjust line width. This is a dependency property.")]
		[DefaultValue(false)]
		public bool AutoAdjustLineWidth
		{
			get { return (bool)GetValue(AutoAdjustLineWidthProperty); }
			set { SetValue(AutoAdjustLineWidthProperty, value); }
		}

		#endregion

		#region LineWidthCoeffProperty

		public static readonly DependencyProperty LineWidthCoeffProperty = DependencyProperty.Register
            (
                global::A.DK.B(1467),
                typeof(float),
                typeof(LineLayer),
                new PropertyMetadata(1f, LineWidthCoeffChanged, null)
            );

		internal static void LineWidthCoeffChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineLayer obj = (LineLayer)d;

			float newValue = (float)e.NewValue;

			if (obj.m_fLineWidthCoeff == newValue)
			{
				return;
			}

			obj.m_fLineWidthCoeff = newValue;

			obj.NotifyChanged(16384);
		}

		/// <summary>
		/// Gets or sets line width coefficient. Adjust line width. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets line width coefficient. Adjust line width. This is a dependency property.")]
		[DefaultValue(1f)]
		public float LineWidthCoeff
		{
			// Reads through GetValue, so it reports the dependency property's effective value. The
			// mirrored field m_fLineWidthCoeff changes only inside LineWidthCoeffChanged.
			get { return (float)GetValue(LineWidthCoeffProperty); }
			set { SetValue(LineWidthCoeffProperty, value); }
		}

		#endregion

		#region LineDrawStyleProperty

		public static readonly DependencyProperty LineDrawStyleProperty = DependencyProperty.Register
            (
                global::A.DK.B(1496),
                typeof(Map.DrawStyle),
                typeof(LineLayer),
                new PropertyMetadata(Map.DrawStyle.Options, LineDrawStyleChanged, null)
            );

		internal static void LineDrawStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineLayer obj = (LineLayer)d;

			Map.DrawStyle newValue = (Map.DrawStyle)e.NewValue;

			if (obj.m_lineDrawStyle == newValue)
			{
				return;
			}

			obj.m_lineDrawStyle = newValue;

			obj.NotifyChanged(16384);
		}

		/// <summary>
		/// Gets or sets line draw style. Determine how line is drawn. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets line draw style. Determine how line is drawn. This is a dependency property.")]
		[DefaultValue(Map.DrawStyle.Options)]
		public Map.DrawStyle LineDrawStyle
		{
			get { return (Map.DrawStyle)GetValue(LineDrawStyleProperty); }
			set { SetValue(LineDrawStyleProperty, value); }
		}

		#endregion

		/// <summary>
		/// Freezable cloning calls this to create the blank instance that receives the copied
		/// values. Returning a LineLayer keeps a clone of a LineLayer the same type.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new LineLayer();
		}

		/// <summary>
		/// Adds nothing to the base hook, which is empty.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
		}
	}
}
