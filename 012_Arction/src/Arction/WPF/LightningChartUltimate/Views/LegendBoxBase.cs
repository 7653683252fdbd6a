using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewXY;
using System.ComponentModel;
using System.Windows.Controls;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Views {
	/// <summary>
	/// Legend box shows the series names and line/point styles in a box. </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("Legend box shows the series names and line/point styles in a box.")]
	public partial class LegendBoxBase : MouseMoveItem, IDisposable {
		internal WpfFont m_fontSeriesTitle;
		internal WpfFont m_fontValueText;
		internal WpfFont m_fontUnitsText;

		#region --- Dependency properties ---------

		/// <summary>
		/// Gets or sets if legend box is visible. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(true, new PropertyChangedCallback(LegendBoxBase.VisibleChanged)));

		/// <summary>
		/// Gets or sets if legend box is visible. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if legend box is visible. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool Visible {
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets position. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(LegendBoxPosition), typeof(LegendBoxBase), new PropertyMetadata(LegendBoxPosition.BottomRight, new PropertyChangedCallback(LegendBoxBase.PositionChanged)));

		/// <summary>
		/// Gets or sets position. This is a dependency property.
		/// </summary>
		[Description("Gets or sets position. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(LegendBoxPosition.BottomRight)]
		public LegendBoxPosition Position {
			get { return (LegendBoxPosition)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}

		/// <summary>
		/// Gets or sets offset from location calculated by Position property. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(PointIntXY), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.OffsetChanged)));

		/// <summary>
		/// Gets or sets offset from location calculated by Position property. This is a dependency property.
		/// </summary>
		[Description("Gets or sets offset from location calculated by Position property. This is a dependency property.")]
		public PointIntXY Offset {
			get { return (PointIntXY)GetValue(OffsetProperty); }
			set { SetValue(OffsetProperty, value); }
		}

		/// <summary>
		/// Gets or sets layout. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register("Layout", typeof(LegendBoxLayout), typeof(LegendBoxBase), new PropertyMetadata(LegendBoxLayout.Horizontal, new PropertyChangedCallback(LegendBoxBase.LayoutChanged)));

		/// <summary>
		/// Gets or sets layout. This is a dependency property.
		/// </summary>
		[Description("Gets or sets layout. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(LegendBoxLayout.Horizontal)]
		public LegendBoxLayout Layout {
			get { return (LegendBoxLayout)GetValue(LayoutProperty); }
			set { SetValue(LayoutProperty, value); }
		}

		/// <summary>
		/// Gets or sets if show checkboxes for selecting visiblity of series. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowCheckboxesProperty = DependencyProperty.Register("ShowCheckboxes", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(true, new PropertyChangedCallback(LegendBoxBase.ShowCheckboxesChanged)));

		/// <summary>
		/// Gets or sets if show checkboxes for selecting visiblity of series. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if show checkboxes for selecting visiblity of series. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool ShowCheckboxes {
			get { return (bool)GetValue(ShowCheckboxesProperty); }
			set { SetValue(ShowCheckboxesProperty, value); }
		}
		/// <summary>
		/// Gets or sets checkbox color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty CheckBoxColorProperty = DependencyProperty.Register("CheckBoxColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxCheckBoxWPF, new PropertyChangedCallback(LegendBoxBase.CheckBoxColorChanged)));

		/// <summary>
		/// Gets or sets checkbox color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets checkbox color. This is a dependency property.")]
		public System.Windows.Media.Color CheckBoxColor {
			get { return (System.Windows.Media.Color)GetValue(CheckBoxColorProperty); }
			set { SetValue(CheckBoxColorProperty, value); }
		}
		/// <summary>
		/// Gets or sets checkbox mark color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty CheckMarkColorProperty = DependencyProperty.Register("CheckMarkColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxCheckMarkWPF, new PropertyChangedCallback(LegendBoxBase.CheckMarkColorChanged)));

		/// <summary>
		/// Gets or sets checkbox mark color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets checkbox mark color. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Khaki")]
		public System.Windows.Media.Color CheckMarkColor {
			get { return (System.Windows.Media.Color)GetValue(CheckMarkColorProperty); }
			set { SetValue(CheckMarkColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets series title font. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty SeriesTitleFontProperty = DependencyProperty.Register("SeriesTitleFont", typeof(WpfFont), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.SeriesTitleFontChanged)));

		/// <summary>
		/// Gets or sets series title font. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series title font. This is a dependency property.")]
		public WpfFont SeriesTitleFont {
			get { return (WpfFont)GetValue(SeriesTitleFontProperty); }
			set { SetValue(SeriesTitleFontProperty, value); }
		}

		/// <summary>
		/// Gets or sets series title color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty SeriesTitleColorProperty = DependencyProperty.Register("SeriesTitleColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxTextWPF, new PropertyChangedCallback(LegendBoxBase.SeriesTitleColorChanged)));

		/// <summary>
		/// Gets or sets series title color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series title color. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "White")]
		public System.Windows.Media.Color SeriesTitleColor {
			get { return (System.Windows.Media.Color)GetValue(SeriesTitleColorProperty); }
			set { SetValue(SeriesTitleColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets series value text font. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueLabelFontProperty = DependencyProperty.Register("ValueLabelFont", typeof(WpfFont), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.ValueLabelFontChanged)));

		/// <summary>
		/// Gets or sets series value text font. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series value text font. This is a dependency property.")]
		public WpfFont ValueLabelFont {
			get { return (WpfFont)GetValue(ValueLabelFontProperty); }
			set { SetValue(ValueLabelFontProperty, value); }
		}

		/// <summary>
		/// Gets or sets series value color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueLabelColorProperty = DependencyProperty.Register("ValueLabelColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxTextWPF, new PropertyChangedCallback(LegendBoxBase.ValueLabelColorChanged)));

		/// <summary>
		/// Gets or sets series value color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series value color. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "White")]
		public System.Windows.Media.Color ValueLabelColor {
			get { return (System.Windows.Media.Color)GetValue(ValueLabelColorProperty); }
			set { SetValue(ValueLabelColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets units text font. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty UnitsFontProperty = DependencyProperty.Register("UnitsFont", typeof(WpfFont), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.UnitsFontChanged)));

		/// <summary>
		/// Gets or sets units text font. This is a dependency property.
		/// </summary>
		[Description("Gets or sets units text font. This is a dependency property.")]
		public WpfFont UnitsFont {
			get { return (WpfFont)GetValue(UnitsFontProperty); }
			set { SetValue(UnitsFontProperty, value); }
		}

		/// <summary>
		/// Gets or sets units text color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty UnitsColorProperty = DependencyProperty.Register("UnitsColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxTextWPF, new PropertyChangedCallback(LegendBoxBase.UnitsColorChanged)));

		/// <summary>
		/// Gets or sets units text color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets units text color. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "White")]
		public System.Windows.Media.Color UnitsColor {
			get { return (System.Windows.Media.Color)GetValue(UnitsColorProperty); }
			set { SetValue(UnitsColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets if use series title color. If false, uses Items color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty UseSeriesTitlesColorsProperty = DependencyProperty.Register("UseSeriesTitlesColors", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(false, new PropertyChangedCallback(LegendBoxBase.UseSeriesTitlesColorsChanged)));

		/// <summary>
		/// Last drawn border rectangle (the bounds the frame's box drawing writes, cjknn). It is used for hit testing
		/// and as the drag start point.
		/// </summary>
		internal System.Drawing.Rectangle m_borderRect {
			get { return System.Drawing.Rectangle.Truncate(cjknn); }
		}

		/// <summary>
		/// Gets or sets if use series title color. If false, uses Items color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if use series title color. If false, uses Items color. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool UseSeriesTitlesColors {
			get { return (bool)GetValue(UseSeriesTitlesColorsProperty); }
			set { SetValue(UseSeriesTitlesColorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets fill. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Fill), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.FillChanged)));

		/// <summary>
		/// Gets or sets fill. This is a dependency property.
		/// </summary>
		[Description("Gets or sets fill. This is a dependency property.")]
		public Fill Fill {
			get { return (Fill)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}

		/// <summary>
		/// Gets or sets shadow beneath the legend box. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowProperty = DependencyProperty.Register("Shadow", typeof(Shadow), typeof(LegendBoxBase), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxBase.ShadowChanged)));

		/// <summary>
		/// Gets or sets shadow beneath the legend box. This is a dependency property.
		/// </summary>
		[Description("Gets or sets shadow beneath the legend box. This is a dependency property.")]
		public Shadow Shadow {
			get { return (Shadow)GetValue(ShadowProperty); }
			set { SetValue(ShadowProperty, value); }
		}

		/// <summary>
		/// Gets or sets border width. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(int), typeof(LegendBoxBase), new PropertyMetadata(1, new PropertyChangedCallback(LegendBoxBase.BorderWidthChanged), new CoerceValueCallback(LegendBoxBase.CoerceBorderWidth)));

		/// <summary>
		/// Negative border widths are clamped to 0. With -3 the stored width becomes 0, and other
		/// values pass unchanged.
		/// </summary>
		internal static object CoerceBorderWidth(DependencyObject d, object value) {
			int width = (int)value;
			if (width < 0) {
				width = 0;
			}
			return width;
		}

		/// <summary>
		/// Gets or sets border width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border width. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(1)]
		public int BorderWidth {
			get { return (int)GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// Cached copy of BorderWidth, kept in step by BorderWidthChanged and already clamped to 0
		/// or more.
		/// </summary>
		internal int m_iBorderWidth = 1;

		/// <summary>
		/// Gets or sets border color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxBorderWPF, new PropertyChangedCallback(LegendBoxBase.BorderColorChanged)));

		/// <summary>
		/// Gets or sets border color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border color. This is a dependency property.")]
		public System.Windows.Media.Color BorderColor {
			get { return (System.Windows.Media.Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		internal System.Drawing.Color m_colorBorder = DefaultColors.FB;

		/// <summary>
		/// Gets or sets if allow legendbox moving from series title, which prevents sending messages from the series title clicks. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty MoveFromSeriesTitleProperty = DependencyProperty.Register("MoveFromSeriesTitle", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(true, new PropertyChangedCallback(LegendBoxBase.MoveFromSeriesTitleChanged)));

		/// <summary>
		/// Gets or sets if allow legendbox moving from series title, which prevents sending messages from the series title clicks. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if allow legendbox moving from series title, which prevents sending messages from the series title clicks. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool MoveFromSeriesTitle {
			get { return (bool)GetValue(MoveFromSeriesTitleProperty); }
			set { SetValue(MoveFromSeriesTitleProperty, value); }
		}

		internal bool m_bMoveFromSeriesTitle = true;

		/// <summary>
		/// Gets or sets if show icons. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowIconsProperty = DependencyProperty.Register("ShowIcons", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(true, new PropertyChangedCallback(LegendBoxBase.ShowIconsChanged)));

		/// <summary>
		/// Gets or sets if show icons. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if show icons. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool ShowIcons {
			get { return (bool)GetValue(ShowIconsProperty); }
			set { SetValue(ShowIconsProperty, value); }
		}

		/// <summary>
		/// Highlight series, if mouse is over it or title on legendbox.
		/// </summary>
		public static readonly DependencyProperty HighlightSeriesOnTitleProperty = DependencyProperty.Register("HighlightSeriesOnTitle", typeof(bool), typeof(LegendBoxBase), new PropertyMetadata(true, new PropertyChangedCallback(LegendBoxBase.HighlightSeriesOnTitleChanged)));

		/// <summary>
		/// Highlight series, if mouse is over it or title on legendbox.
		/// </summary>
		[Description("Highlight series, if mouse is over it or title on legendbox.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool HighlightSeriesOnTitle {
			get { return (bool)GetValue(HighlightSeriesOnTitleProperty); }
			set { SetValue(HighlightSeriesOnTitleProperty, value); }
		}
		/// <summary>
		/// Highlighted series title color on legend box.
		/// </summary>
		public static readonly DependencyProperty HighlightSeriesTitleColorProperty = DependencyProperty.Register("HighlightSeriesTitleColor", typeof(System.Windows.Media.Color), typeof(LegendBoxBase), new PropertyMetadata(DefaultColors.LegendBoxCategoryWPF, new PropertyChangedCallback(LegendBoxBase.HighlightSeriesTitleColorChanged)));

		/// <summary>
		/// Highlighted series title color on legend box.
		/// </summary>
		[Description("Highlighted series title color on legend box.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Yellow")]
		public System.Windows.Media.Color HighlightSeriesTitleColor {
			get { return (System.Windows.Media.Color)GetValue(HighlightSeriesTitleColorProperty); }
			set { SetValue(HighlightSeriesTitleColorProperty, value); }
		}
		#endregion [....] Dependency properties


		#region --- Property changing/changed event handling -------

		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			bool newValue = (bool)e.NewValue;
			// The callbacks compare against cached fields so that setting an unchanged value does
			// not trigger another FQB notification.
			if (legendBoxBase.m_bVisible != newValue) {
				legendBoxBase.m_bVisible = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			LegendBoxPosition newValue = (LegendBoxPosition)e.NewValue;
			if (legendBoxBase.m_position != newValue) {
				legendBoxBase.m_position = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			PointIntXY newValue = (PointIntXY)e.NewValue;
			// Reference comparison: a different PointIntXY instance with equal X and Y still
			// counts as a change.
			if (legendBoxBase.m_offset != newValue) {
				// SetOffset replaces a null offset with a fresh zero offset, so m_offset is never
				// left null after this call.
				legendBoxBase.SetOffset(newValue);

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void LayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			LegendBoxLayout newValue = (LegendBoxLayout)e.NewValue;
			if (legendBoxBase.m_layout != newValue) {
				legendBoxBase.m_layout = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void ShowCheckboxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			bool newValue = (bool) e.NewValue;
			if (legendBoxBase.m_bShowCheckboxes != newValue) {
				legendBoxBase.m_bShowCheckboxes = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void CheckBoxColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorCheckBox != newValue) {
				legendBoxBase.m_colorCheckBox = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void CheckMarkColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorCheckMark != newValue) {
				legendBoxBase.m_colorCheckMark = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void SeriesTitleFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			WpfFont newValue = (WpfFont)e.NewValue;
			// Also runs when the new value is null, so clearing the font always disposes the old
			// one. Assigning the same instance again skips disposal, so the live font is never
			// disposed under itself.
			if (legendBoxBase.m_fontSeriesTitle != newValue || newValue == null) {
				// The font being replaced is owned by this legend box and is disposed before the
				// new one is stored.
				if (legendBoxBase.m_fontSeriesTitle != null) {
					legendBoxBase.m_fontSeriesTitle.Dispose();
				}
				legendBoxBase.m_fontSeriesTitle = newValue;

				if (newValue != null) {
					newValue.SetSubNodeOwners(legendBoxBase);
				}

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void SeriesTitleColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorSeriesTitle != newValue) {
				legendBoxBase.m_colorSeriesTitle = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void ValueLabelFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			WpfFont newValue = (WpfFont)e.NewValue;
			// Same rule as the series title font: a null value still disposes the old font, while
			// the same instance set again is left alone.
			if (legendBoxBase.m_fontValueText != newValue || newValue == null) {
				if (legendBoxBase.m_fontValueText != null) {
					legendBoxBase.m_fontValueText.Dispose();
				}
				legendBoxBase.m_fontValueText = newValue;

				if (newValue != null) {
					newValue.SetSubNodeOwners(legendBoxBase);
				}

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void ValueLabelColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorSeriesValue != newValue) {
				legendBoxBase.m_colorSeriesValue = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void UnitsFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			WpfFont newValue = (WpfFont) e.NewValue;
			// Unlike the other two font handlers, this one does not call SetSubNodeOwners on the
			// new font, so a replaced units font keeps whatever owner it had before.
			if (legendBoxBase.m_fontUnitsText != newValue || newValue == null) {
				if (legendBoxBase.m_fontUnitsText != null) {
					legendBoxBase.m_fontUnitsText.Dispose();
				}
				legendBoxBase.m_fontUnitsText = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void UnitsColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorUnits != newValue) {
				legendBoxBase.m_colorUnits = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void UseSeriesTitlesColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			bool newValue = (bool) e.NewValue;
			if (legendBoxBase.m_bUseSeriesTitlesColors != newValue) {
				legendBoxBase.m_bUseSeriesTitlesColors = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			Fill newValue = (Fill)e.NewValue;
			if (legendBoxBase.m_fill != newValue) {
				legendBoxBase.SetFill(newValue);

				// Fill changes pass 0x60 where most other properties pass 0x10, so the owner
				// receives different flags for a fill change.
				legendBoxBase.FQB(0x60);
			}
		}

		internal static void ShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			Shadow newValue = (Shadow)e.NewValue;
			if (legendBoxBase.m_shadow != newValue) {
				legendBoxBase.SetShadow(newValue);

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void BorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			int newValue = (int)e.NewValue;
			if (legendBoxBase.m_iBorderWidth != newValue) {
				legendBoxBase.m_iBorderWidth = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void BorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorBorder != newValue) {
				legendBoxBase.m_colorBorder = newValue;

				legendBoxBase.FQB(0x10);
			}
		}

		internal static void MoveFromSeriesTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			// No equality check and no FQB call. The flag is only read during mouse handling, so
			// nothing needs to be redrawn.
			legendBoxBase.m_bMoveFromSeriesTitle = (bool) e.NewValue;
		}

		internal static void ShowIconsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			bool newValue = (bool) e.NewValue;
			if (legendBoxBase.m_bShowIcons != newValue) {
				legendBoxBase.m_bShowIcons = newValue;

				// Icon visibility, highlight enable and highlight color pass 0 instead of 0x10, so
				// they report a change with no flag bits set.
				legendBoxBase.FQB(0);
			}
		}

		internal static void HighlightSeriesOnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase) d;
			bool newValue = (bool) e.NewValue;
			if (legendBoxBase.m_bHighlightSeriesWhenMouseOverTitle != newValue) {
				legendBoxBase.m_bHighlightSeriesWhenMouseOverTitle = newValue;

				legendBoxBase.FQB(0);
			}
		}

		internal static void HighlightSeriesTitleColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendBoxBase legendBoxBase = (LegendBoxBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (legendBoxBase.m_colorHighlightSeriesTitle != newValue) {
				legendBoxBase.m_colorHighlightSeriesTitle = newValue;

				legendBoxBase.FQB(0);
			}
		}
		#endregion


		internal LegendBoxBase() {
			
		}

		/// <summary>
		/// Creates a legend box for the given owner.
		/// </summary>		
		public LegendBoxBase(IChartNode owner)
			: base(owner) {

		}

		#region --- Public delegates ------------
		/// <summary>
		/// Delegate for event CheckBoxStateChanged.
		/// </summary>
		[Description("Delegate for event CheckBoxStateChanged.")]
		public delegate void CheckBoxStateChangedHandler(MouseItemBase series, bool isChecked);

		/// <summary>
		/// Series visibility checkbox has been clicked.
		/// </summary>
		[Description("Series visibility checkbox has been clicked.")]
		[field: NonSerialized]
		public virtual event CheckBoxStateChangedHandler CheckBoxStateChanged;

		/// <summary>
		/// Item whose checkbox state is reported by CheckBoxStateChanged.
		/// </summary>
		[NonSerialized]
		internal object m_checkBoxSeries;

		/// <summary>
		/// Item whose title is reported by the series title mouse events.
		/// </summary>
		[NonSerialized]
		internal object m_titleSeries;

		/// <summary>
		/// The reported state depends on the item type. For XY, 3D and polar series and sectors it
		/// is the visibility flag. For a pie slice it is m_bExplode, not visibility. Any other type
		/// reports false.
		/// </summary>
		internal bool RaiseCheckBoxStateChanged() {
			bool isChecked = false;
			if (m_checkBoxSeries is SeriesBaseXY) {
				isChecked = ((SeriesBaseXY) m_checkBoxSeries).m_bVisible;
			} else if (m_checkBoxSeries is SeriesBase3D) {
				isChecked = ((SeriesBase3D) m_checkBoxSeries).m_bVisible;
			} else if (m_checkBoxSeries is SeriesBasePolar) {
				isChecked = ((SeriesBasePolar) m_checkBoxSeries).m_bVisible;
			} else if (m_checkBoxSeries is Sector) {
				isChecked = ((Sector) m_checkBoxSeries).m_bVisible;
			} else if (m_checkBoxSeries is SeriesSmith.SeriesBaseSmith) {
				isChecked = ((SeriesSmith.SeriesBaseSmith) m_checkBoxSeries).m_bVisible;
			} else if (m_checkBoxSeries is PieSlice) {
				isChecked = ((PieSlice) m_checkBoxSeries).m_bExplode;
			}
			// m_checkBoxSeries must be set by the caller before this is raised. It is passed as
			// the event's series argument.
			return B.YXC(CheckBoxStateChanged, m_checkBoxSeries, isChecked);
		}

		/// <summary>
		/// Delegate for event SeriesTitleMouseUpHandler.
		/// </summary>
		[Description("Delegate for event SeriesTitleMouseUpHandler.")]
		public delegate void SeriesTitleMouseClickHandler(MouseItemBase series);
		/// <summary>
		/// Delegate for event SeriesTitleMouseDoubleClickHandler.
		/// </summary>
		[Description("Delegate for event SeriesTitleMouseDoubleClickHandler.")]
		public delegate void SeriesTitleMouseDoubleClickHandler(MouseItemBase series);
		/// <summary>
		/// Delegate for event SeriesTitleDownHandler.
		/// </summary>
		[Description("Delegate for event SeriesTitleDownHandler.")]
		public delegate void SeriesTitleMouseDownHandler(MouseItemBase series);
		/// <summary>
		/// Delegate for event SeriesTitleMouseUpHandler.
		/// </summary>
		[Description("Delegate for event SeriesTitleMouseUpHandler.")]
		public delegate void SeriesTitleMouseUpHandler(MouseItemBase series);

		#endregion

		#region --- Internally informed events ---------

		/// <summary>
		/// Series title has been clicked down.
		/// </summary>
		[Description("Series title has been clicked down.")]
		[field: NonSerialized]
		public virtual event SeriesTitleMouseDownHandler SeriesTitleMouseDown;
		/// <summary>
		/// Series title has been clicked up.
		/// </summary>
		[Description("Series title has been clicked up.")]
		[field: NonSerialized]
		public virtual event SeriesTitleMouseUpHandler SeriesTitleMouseUp;
		/// <summary>
		/// Series title has been clicked up.
		/// </summary>
		[Description("Series title has been clicked up.")]
		[field: NonSerialized]
		public virtual event SeriesTitleMouseClickHandler SeriesTitleMouseClick;
		/// <summary>
		/// Series title has been doubleclicked.
		/// </summary>
		[Description("Series title has been doubleclicked.")]
		[field: NonSerialized]
		public virtual event SeriesTitleMouseDoubleClickHandler SeriesTitleMouseDoubleClick;

		/// <summary>
		/// Only Down, Clicked, Up and DoubleClicked raise an event. Any other event type returns
		/// false without raising anything. m_titleSeries must already hold the title's item.
		/// </summary>
		internal bool RaiseSeriesTitleMouseEvent(MouseEventType eventType) {
			if (eventType == MouseEventType.Down) {
				return B.YXC(SeriesTitleMouseDown, m_titleSeries);
			} else if (eventType == MouseEventType.Clicked) {
				return B.YXC(SeriesTitleMouseClick, m_titleSeries);
			} else if (eventType == MouseEventType.Up) {
				return B.YXC(SeriesTitleMouseUp, m_titleSeries);
			} else if (eventType == MouseEventType.DoubleClicked) {
				return B.YXC(SeriesTitleMouseDoubleClick, m_titleSeries);
			}
			return false;
		}
		#endregion [....] Internally informed events

		#region --- Fonts creation ------------

		/// <summary>
		/// Default title font is generic sans serif, 10 pt. The units and value fonts use 8 pt.
		/// SetCurrentValue keeps the property in sync without replacing a local value.
		/// </summary>
		void CreateSeriesTitleFont() {
			m_fontSeriesTitle = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10.0, System.Drawing.FontStyle.Regular);
			m_fontSeriesTitle.SetSubNodeOwners(this);
			SetCurrentValue(SeriesTitleFontProperty, m_fontSeriesTitle);
		}

		void CreateUnitsFont() {
			m_fontUnitsText = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 8.0, System.Drawing.FontStyle.Regular);
			m_fontUnitsText.SetSubNodeOwners(this);
			SetCurrentValue(UnitsFontProperty, m_fontUnitsText);
		}

		void CreateValueLabelFont() {
			m_fontValueText = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 8.0, System.Drawing.FontStyle.Regular);
			m_fontValueText.SetSubNodeOwners(this);
			SetCurrentValue(ValueLabelFontProperty, m_fontValueText);
		}
		#endregion [....] Fonts creation


		#region --- Freezable -------------

		/// <summary>
		/// When implemented in a derived class, creates a new instance of the 
		/// <see cref="T:System.Windows.Freezable"/> derived class.
		/// </summary>
		/// <returns/>
		protected override Freezable CreateInstanceCore() {
			return new LegendBoxBase();
		}

		/// <summary>
		/// Creates the default fonts, fill, shadow and offset.
		/// </summary>
		protected virtual void Construct() {
			CreateSeriesTitleFont();
			CreateUnitsFont();
			CreateValueLabelFont();
			CreateFill();
			CreateShadow();
			CreateOffset();
		}
		#endregion [....] Freezable

		
		/// <summary>
		/// Sets the private color fields first, then mirrors them into the dependency properties,
		/// so the fields and the properties agree from the start.
		/// </summary>
		void CreateFill() {
			m_fill = new Fill(this);
			m_fill.m_color = DefaultColors.AB;
			m_fill.m_colorGradient = DefaultColors.BB;
			SetCurrentValue(FillProperty, m_fill);
		}

		/// <summary>
		/// The default shadow is visible and offset by 2 pixels right and 2 down. Each field is
		/// mirrored into its dependency property.
		/// </summary>
		void CreateShadow() {
			m_shadow = new Shadow(this);
			m_shadow.m_color = DefaultColors.CB;
			m_shadow.m_offset.m_iX = 2;
			m_shadow.m_offset.m_iY = 2;
			m_shadow.m_bVisible = true;
			m_shadow.SetCurrentValue(Shadow.ColorProperty, ConversionRoutines.A(m_shadow.m_color));
			m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_shadow.m_offset.m_iX);
			m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_shadow.m_offset.m_iY);
			m_shadow.SetCurrentValue(Shadow.VisibleProperty, m_shadow.m_bVisible);
			SetCurrentValue(ShadowProperty, m_shadow);
		}

		/// <summary>
		/// Creates a zero offset.
		/// </summary>
		protected virtual void CreateOffset() {
			m_offset = new PointIntXY(this, 0, 0);
			SetCurrentValue(OffsetProperty, m_offset);
		}

		#region --- Finalize/Dispose ------

		/// <summary>
		/// The finalizer runs the same cleanup as Dispose. Dispose sets each field to null after
		/// disposing it, so running cleanup a second time does not dispose the same object twice.
		/// </summary>
		~LegendBoxBase() {
			Dispose();
		}

		/// <summary>
		/// call cleanup explicitly
		/// </summary>
		///
		public override void Dispose() {
			// The shadow and offset are not disposed here; only the fill and the three fonts are
			// released.
			base.Dispose();
			if (m_fill != null) {
				m_fill.Dispose();
				m_fill = null;
			}

			if (m_fontSeriesTitle != null) {
				m_fontSeriesTitle.Dispose();
				m_fontSeriesTitle = null;
			}

			if (m_fontUnitsText != null) {
				m_fontUnitsText.Dispose();
				m_fontUnitsText = null;
			}

			if (m_fontValueText != null) {
				m_fontValueText.Dispose();
				m_fontValueText = null;
			}
		}
		#endregion [....] 


		#region --- Dependency object properties ------

		internal LegendBoxLayout m_layout;
		internal PointIntXY m_offset;
		internal bool m_bShowCheckboxes = true;
		internal System.Drawing.Color m_colorCheckBox = DefaultColors.DB;
		internal System.Drawing.Color m_colorCheckMark = DefaultColors.EB;
		internal System.Drawing.Color m_colorSeriesTitle = DefaultColors.GB;
		internal System.Drawing.Color m_colorSeriesValue = DefaultColors.GB;
		internal System.Drawing.Color m_colorUnits = DefaultColors.GB;

		/// <summary>
		/// Takes ownership of the given offset. A null value becomes a new (0, 0) offset, so later
		/// code can use m_offset without a null check.
		/// </summary>
		void SetOffset(PointIntXY offset) {
			m_offset = offset;
			if (m_offset != null) {
				m_offset.SetSubNodeOwners(this);
			} else {
				CreateOffset();
			}
		}
		#endregion [....] Dependency object properties

		internal bool m_bVisible = true;
		internal LegendBoxPosition m_position = LegendBoxPosition.BottomRight;

		#region --- Legendbox working ------

		/// <summary>
		/// If true, series titles are drawn with the series colors
		/// </summary>
		internal bool m_bUseSeriesTitlesColors;

		/// <summary>
		/// Returns true if position is on the mouse item
		/// </summary>
		public override System.Boolean IsMouseOver(System.Int32 x, System.Int32 y) {
			// Edges count as inside. With X = 10 and Width = 100, x values from 10 to 110 are
			// hits, since Right is X + Width.
			if (x < m_borderRect.X || x > m_borderRect.Right || y < m_borderRect.Y || y > m_borderRect.Bottom) {
				return false;
			}
			return true;
		}
		#endregion

		#region --- Fill and shadow private functions ----

		internal Fill m_fill;

		/// <summary>
		/// Disposes the old fill before storing the new one. A null value is replaced by a fresh
		/// default fill, so m_fill stays non-null.
		/// </summary>
		void SetFill(Fill fill) {
			if (m_fill != null) {
				m_fill.Dispose();
			}
			m_fill = fill;
			if (m_fill != null) {
				m_fill.SetSubNodeOwners(this);
			} else {
				CreateFill();
			}
		}
		#endregion [....] Fill private functions

		#region --- Shadow ----

		internal Shadow m_shadow;

		/// <summary>
		/// The old shadow is not disposed here, unlike in SetFill. A null value is replaced by a
		/// default shadow with offset (2, 2).
		/// </summary>
		void SetShadow(Shadow shadow) {
			m_shadow = shadow;
			if (m_shadow != null) {
				m_shadow.SetSubNodeOwners(this);
			} else {
				CreateShadow();
			}
		}
		#endregion [....] Shadow

		#region --- Dragging ------

		internal bool m_bShowIcons = true;
		internal bool m_bHighlightSeriesWhenMouseOverTitle = true;
		internal System.Drawing.Color m_colorHighlightSeriesTitle = System.Drawing.Color.Yellow;

		/// <summary>
		/// Sets item position on drag start.
		/// </summary>
		protected override void SetItemDragStartPosition() {
			// The drag starts from the box's current top-left corner with zero accumulated
			// movement.
			T = m_borderRect.Location.X;
			U = m_borderRect.Location.Y;
			V = 0;
			AB = 0;
		}

		/// <summary>
		/// Records the drag position in data coordinates so the box can follow axis changes.
		/// Without a chart, or without usable axes, the raw pixel x and y are stored.
		/// </summary>
		protected override void SetItemDragPosition(Int32 x, Int32 y) {
			HB = true;
			Double dValX = x;
			Double dValY = y;
			if (B != null) {
				AxisX axisX = IB;
				AxisY axisY = JB;
				// In ViewXY, missing assigned axes fall back to the first X and Y axis. This
				// throws if the view has no axes.
				if (B.m_chartType == ActiveView.ViewXY) {
					ViewXY.ViewXY viewXY = B.m_viewXY;
					if (axisX == null) {
						axisX = viewXY.m_listXAxes[0];
					}
					if (axisY == null) {
						axisY = viewXY.m_listYAxes[0];
					}
				} else if (B.m_chartType == ActiveView.ViewPolar) {
					AxisPolar axisPolar = KB;
					if (axisPolar == null) {
						// Falls back to the first polar axis. This throws if the polar view has no
						// axes.
						axisPolar = B.m_viewPolar.m_listAxesPolar[0];
					}

					axisPolar.SHC(x, y, axisPolar.IU/2.0, out dValX, out dValY);
				}
				// In ViewXY the stored value comes from the box's top-left corner (m_borderRect),
				// not from the mouse position passed in.
				if (axisX != null && axisY != null) {
					axisX.CoordToValue(m_borderRect.X, out dValX, false);
					axisY.CoordToValue(m_borderRect.Y, out dValY);
				}
			}
			GB = new PointDouble2D(dValX, dValY);
		}
		#endregion [....] Dragging

		[NonSerialized]
		private System.Drawing.Rectangle m_renderedRect;

		/// <summary>
		/// Sets legendbox rectangle for rendering
		/// </summary>
		internal void SetRenderedRect(int x, int y, int width, int height) {
			// Stored separately from m_borderRect. GetRenderedRect returns this value for callers
			// that drag the box by hand.
			m_renderedRect.Location = new System.Drawing.Point(x, y);
			m_renderedRect.Width = width;
			m_renderedRect.Height = height;
		}
		
		/// <summary>
		/// Returns the latest rendered legend box rectangle. This can be used for legend box manual dragging using destination coordinates.
		/// </summary>
		public System.Drawing.Rectangle GetRenderedRect() {
			return m_renderedRect;
		}

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			// Serialized child objects come back without owner links. Re-linking them here also
			// builds the defaults if the fill was not restored.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Passes a child property change on to the owner's change handler (SDC).
		/// </summary>		
		public override void ChildPropertyChanged(System.Object relayer, System.Object source, System.UInt32 flags, System.String param) {
			if (A != null) {
				A.SDC(this, source, flags, param);
			}
		}

		/// <summary>
		/// Sets owners of sub nodes, creating the defaults when missing.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			// m_fill doubles as the "already constructed" marker. While it is null, none of the
			// defaults exist yet, so Construct builds fonts, fill, shadow and offset together. The
			// else branch relies on m_shadow and m_offset being non-null whenever m_fill is.
			bool bResult = base.SetSubNodeOwners(ownerNode);

			// After deserialization or first attach, a null fill means no defaults were created.
			// Construct creates every default at once and reports a change.
			if (null == m_fill) {
				Construct();
				bResult = true;
			} else {
				// Each child's result is ORed in, so one child reporting a change makes the whole
				// call report a change.
				bResult |= m_fill.SetSubNodeOwners(this);
				bResult |= m_shadow.SetSubNodeOwners(this);
				bResult |= m_offset.SetSubNodeOwners(this);
			}
			return bResult;
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override System.String ToString() {
			// An empty string keeps property grids from showing the type name for this object.
			return "";
		}
	
		#region Written from the callers
		// What the view's mouse handling keeps on a legend box: its scroll bars, the series whose entry is
		// under the mouse, whether the mouse moved to another series' entry, and whether the box used the
		// mouse event.
		internal ScrollBarBase m_horizontalScrollBar;
		internal ScrollBarBase m_verticalScrollBar;
		internal object m_mouseSeriesOwner;
		// The entry whose title the mouse took: the item the series title mouse events report (m_titleSeries).
		internal object m_clickedSeriesOwner { get { return m_titleSeries; } set { m_titleSeries = value; } }

		/// <summary>
		/// Which scroll bars the box shows when its content does not fit.
		/// </summary>
		internal enum LegendBoxScrollBarVisibility
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Both = 3,
		}

		internal LegendBoxScrollBarVisibility m_scrollBarVisibility = LegendBoxScrollBarVisibility.Both;

		/// <summary>
		/// Sized to its content when set.
		/// </summary>
		internal bool m_bAutoSize = true;

		// The series check box size: the size at 96 DPI (m_iLegendBoxCheckBoxSizeBase, 025's KTB) and the
		// size scaled to the display (025's MTB, 011's vigkt and cjkoe).
		internal int m_iLegendBoxCheckBoxSizeBase = 12;
		internal int MTB = 12;

		internal int KTB
		{
			get { return m_iLegendBoxCheckBoxSizeBase; }
		}

		internal int vigkt
		{
			get { return MTB; }
			set { MTB = value; }
		}

		internal int cjkoe
		{
			get { return MTB; }
			set { MTB = value; }
		}

		// The views' legend measuring: the check box size and its margin, and the series icon width (pixels).
		internal int m_iCheckBoxSize
		{
			get { return MTB; }
			set { MTB = value; }
		}

		internal int m_iCheckBoxMargin = 2;
		internal int m_iIconWidth = 16;

		// The owner node (012's A); change notices go to it.
		internal ChartNode A
		{
			get { return owner as ChartNode; }
		}

		// Dragging state (012's letters): the box's corner when the drag started (T, U) and the movement
		// since (V, AB: the drag's movement from the press, m_iMouseXChange/m_iMouseYChange), whether it was
		// moved by the mouse (HB), the axes its position is kept in (IB, JB; KB in a polar view) and that
		// position in axis values (GB).
		internal int T;
		internal int U;
		internal int V {
			get { return m_iMouseXChange; }
			set { m_iMouseXChange = value; }
		}
		internal int AB {
			get { return m_iMouseYChange; }
			set { m_iMouseYChange = value; }
		}
		internal bool HB;
		internal AxisX IB;
		internal AxisY JB;
		internal AxisPolar KB;
		internal PointDouble2D GB;
		internal bool m_bMouseAssignedToNewSeries;
		internal bool m_bMouseEventHandled;
		#endregion
}
}
