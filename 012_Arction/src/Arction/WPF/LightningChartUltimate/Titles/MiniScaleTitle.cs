namespace Arction.WPF.LightningChartUltimate.Titles
{
	using Arction.WPF.LightningChartUltimate;
	using Arction.WPF.LightningChartUltimate.Shapes;
	using Arction.WPF.LightningChartUltimate.TypeConverters;
	using Arction.WPF.LightningChartUltimate.Utilities;
	using System;
	using System.ComponentModel;
	using System.Windows;
	using Arction.Geometry;
	using Arction.WPF.LightningChartUltimate.Axes;

	/// <summary>
	/// Mini scale title. Shows text near mini scale axes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Mini scale title. Shows text near mini scale axes.")]
	public class MiniScaleTitle : BorderedFilledTitle
	{
		/// <summary>
		/// Identifies the <see cref="Align"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AlignProperty = DependencyProperty.Register("Align", typeof(Alignment), typeof(MiniScaleTitle), new PropertyMetadata(Alignment.Far, new PropertyChangedCallback(AlignChanged)));
		/// <summary>
		/// This cache mirrors AlignProperty. Its initial value must match the metadata default, or
		/// the first change check compares against a stale value.
		/// </summary>
		internal Alignment m_enumAlign = Alignment.Far;

		/// <summary>
		/// Identifies the <see cref="Distance"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register("Distance", typeof(int), typeof(MiniScaleTitle), new PropertyMetadata(10, new PropertyChangedCallback(DistanceChanged)));
		/// <summary>
		/// This must stay equal to the metadata default of 10 for the same reason.
		/// </summary>
		internal int m_iDistance = 10;

		internal static void AlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MiniScaleTitle _this = (MiniScaleTitle)d;
			Alignment newValue = (Alignment)e.NewValue;
			// Skipping equal values avoids a needless redraw when the same alignment is assigned
			// again.
			if (_this.m_enumAlign == newValue) return;

			_this.m_enumAlign = newValue;
			_this.OnPropertyChanged(0u);
		}

		internal static void DistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MiniScaleTitle _this = (MiniScaleTitle)d;
			int newValue = (int)e.NewValue;
			// Skipping equal values avoids a redraw when the distance is reassigned unchanged.
			if (_this.m_iDistance == newValue) return;

			_this.m_iDistance = newValue;
			_this.OnPropertyChanged(0u);
		}

		/// <summary>
		/// Gets or sets vertical alignment.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(Alignment.Far)]
		[Description("Gets or sets vertical alignment. This is a dependency property.")]
		public Alignment Align
		{
			get
			{
				return (Alignment)GetValue(AlignProperty);
			}
			set
			{
				SetValue(AlignProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets label distance from dimension line.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(10)]
		[Description("Gets or sets label distance from dimension line. This is a dependency property.")]
		public int Distance
		{
			get
			{
				return (int)GetValue(DistanceProperty);
			}
			set
			{
				SetValue(DistanceProperty, value);
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MiniScaleTitle()
			: base()
		{			
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Parent view.</param>
		public MiniScaleTitle(IChartNode owner)
			: base(owner)
		{			
		}

		/// <summary>
		/// Freezable cloning needs this type, not the base type.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new MiniScaleTitle();
		}

		/// <summary>
		/// Constructs class members.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// Set the field before SetCurrentValue so that AlignChanged sees an equal value and
			// returns early, raising no change notification during construction. Center replaces
			// the Far metadata default. SetCurrentValue leaves any binding or local value in
			// place.
			m_enumAlign = Alignment.Center;
            SetCurrentValue(AlignProperty, m_enumAlign);
		}

		/// <summary>
		/// Create shadow.
		/// </summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();

			// As with Align, the field is set first so the shadow's own change handling can treat
			// the write as a no-op. The title then starts with its shadow off.
			m_shadow.m_style = TextShadowStyle.Off;
            m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_shadow.m_style);
		}
	}
}
