/*
 * Builds and draws a colour-scale legend box for the owner's tile layer (humidity, pressure, radar
 * or temperature): a gradient bar, value labels along it, a title and a units caption. Each public
 * setting is a WPF dependency property whose change callback copies the value into an m_* field
 * and calls Changed, and the drawing code reads only those fields. CreateBanner picks the colour
 * stops for the current layer type, paints the gradient into a bitmap, measures the labels and
 * works out every position relative to the box origin, dropping labels that would overlap.
 * RenderDirect3D reuses the bitmap and its device handle until one of them is gone, while
 * RenderGDI rebuilds and disposes the bitmap on every call. The box can be dragged with the mouse,
 * and the rectangle from its last draw drives hit testing and the drag values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Color = System.Windows.Media.Color;

namespace Arction.WPF.LightningChartUltimate.Maps
{
	/// <summary>
	/// Represents a legend box dedicated for FenteTo map.
	/// </summary>
	[Serializable]
	[System.ComponentModel.Description ("FenteTo LegendBox class.")]
	[System.ComponentModel.TypeConverter (typeof (TypeConverters.GeneralTypeConverter))]
	public class FenteToLegendBox : MouseMoveItem, IDisposable
	{
		#region PropertiesInternal

		#region DependencyProperties

		/// <summary>
		/// Plain-field copies of the dependency property values. The change callbacks keep them in
		/// step, and the rendering and layout code reads them instead of calling GetValue.
		/// </summary>
		internal PointIntXY m_offset;
		internal Shadow m_shadow;
		internal Fill m_fill;
		internal WPFFont m_fontValue;
		internal WPFFont m_fontTitle;
		internal WPFFont m_fontUnits;
		internal string m_strTitle;
		internal string m_strUnits;

		#endregion

		#region Other

		//event
		[NonSerialized]
		private FormatValueEventHandler m_evtFormatVal;

		//chart
		[NonSerialized]
		private FenteToOptions m_ownerWBOptions;
		//images and canvases
		[NonSerialized]
		private Bitmap m_imageBanner = null;
		//image ids - direct3d9
		[NonSerialized]
		private global::A.BB m_imageIdBanner = null;
		//drawing
		[NonSerialized]
		private System.Drawing.Rectangle m_rectTemp = new System.Drawing.Rectangle ();
		/// <summary>
		/// Top-left corner of the gradient bitmap inside the box, relative to the box origin.
		/// CreateBanner sets it and the renderers add it to the box position.
		/// </summary>
		[NonSerialized]
		private System.Drawing.Point m_pointBanner = new System.Drawing.Point ();
		/// <summary>
		/// Label centre points, relative to the box origin, and their texts. The two lists are
		/// parallel, so index i of one belongs to index i of the other. CreateBanner rebuilds both,
		/// and after overlap filtering they hold only the labels that will be drawn.
		/// </summary>
		[NonSerialized]
		private System.Collections.Generic.List<System.Drawing.Point> m_listPoints;
		[NonSerialized]
		private System.Collections.Generic.List<string> m_listStrings;
		/// <summary>
		/// Anchor of the title text, relative to the box origin. CreateBanner always sets it to (5,
		/// 5).
		/// </summary>
		[NonSerialized]
		private System.Drawing.Point m_pointTitle;
		/// <summary>
		/// Anchor of the units caption, relative to the box origin. It is placed just past the last
		/// value label.
		/// </summary>
		[NonSerialized]
		private System.Drawing.Point m_pointUnits;
		/// <summary>
		/// Only Width and Height are used. They are the whole box size that CreateBanner computes
		/// and that both renderers pass on as the box extent.
		/// </summary>
		[NonSerialized]
		private System.Drawing.Rectangle m_rectBanner = new System.Drawing.Rectangle ();

		//binding helpers
		internal TileLayer.LayerType m_lastDrawTileLayerType = TileLayer.LayerType.Radar;

		#endregion

		#region Initial values

		/// <summary>
		/// Mirror of Visible. When it is false, both render methods return before building or
		/// drawing anything.
		/// </summary>
		internal bool m_bVisible = true;

		/// <summary>
		/// Position picks the anchor corner of the box, and m_offset is applied from there by the
		/// positioning call in each renderer.
		/// </summary>
		internal LegendBoxPosition m_position = LegendBoxPosition.BottomLeft;
		internal FenteToLegendBoxLayout m_layout = FenteToLegendBoxLayout.Vertical;

		/// <summary>
		/// Border width, coerced to be non-negative. The renderers also add it to 5 to get the
		/// inner padding they pass to the box-drawing call.
		/// </summary>
		internal int m_iBorderWidth = 1;
		internal System.Drawing.Color m_colorBorder = DefaultColors.BorderStd;

		/// <summary>
		/// Bar length and thickness in pixels. With the Vertical layout, Dim1 is the bitmap width
		/// and Dim2 its height. With the Horizontal layout the two are swapped, so the defaults
		/// give a 200x25 or a 25x200 bar.
		/// </summary>
		internal int m_iScaleSizeDim1 = 200;
		internal int m_iScaleSizeDim2 = 25;

		/// <summary>
		/// Text colours for the value labels, the title and the units. The callbacks convert each
		/// WPF Color to System.Drawing.Color, because the drawing calls take the latter.
		/// </summary>
		internal System.Drawing.Color m_colorValue = DefaultColors.TextNormal;
		internal System.Drawing.Color m_colorTitle = DefaultColors.TextNormal;
		internal System.Drawing.Color m_colorUnits = DefaultColors.TextNormal;

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Used for designer and Freezable cloning. No FenteToOptions owner is set here, so
		/// TitleText stays null until it is assigned.
		/// </summary>
		public FenteToLegendBox ()
		{
			Constructor ();
		}

		/// <summary>
		/// The owner must be set before Constructor, and its m_layerBase must be non-null, because
		/// the title is taken from the layer type right afterwards.
		/// </summary>
		public FenteToLegendBox (FenteToOptions owner)
			: base (owner)
		{
			m_ownerWBOptions = owner;

			Constructor ();

			// The default title is the enum name of the layer type, for example LayerType.Radar
			// gives "Radar". SetCurrentValue then sets the dependency property without discarding
			// any local value, and its callback finds m_strTitle already equal, so it returns
			// without calling Changed.
			m_strTitle = m_ownerWBOptions.m_layerBase.m_layerType.ToString ();
			SetCurrentValue (TitleTextProperty, m_strTitle);

		}

		#endregion

		#region Dependency properties

		#region Visible

		public static readonly System.Windows.DependencyProperty VisibleProperty =
			System.Windows.DependencyProperty.Register ("Visible",
				typeof (bool),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (true, new System.Windows.PropertyChangedCallback (VisibleChanged)));

		[System.ComponentModel.DefaultValue (true)]
		[System.ComponentModel.Description ("Gets or sets if legend box is visible. This is a dependency property.")]
		public bool Visible
		{
			get { return (bool)GetValue (VisibleProperty); }
			set { SetValue (VisibleProperty, value); }
		}

		/// <summary>
		/// All change callbacks in this class follow the same pattern. They cast the sender,
		/// compare the new value with the mirrored field, return early when nothing changed, store
		/// the value and call Changed. Shadow, border and the value and units font callbacks pass
		/// 16, the others pass 0.
		/// </summary>
		internal static void VisibleChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			bool bNewValue = (bool)e.NewValue;

			if (owner.m_bVisible == bNewValue)
				return;
			owner.m_bVisible = bNewValue;

			owner.Changed (0);
		}

		#endregion

		#region Position

		public static readonly System.Windows.DependencyProperty PositionProperty =
			System.Windows.DependencyProperty.Register ("Position",
				typeof (LegendBoxPosition),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (LegendBoxPosition.BottomLeft, new System.Windows.PropertyChangedCallback (PositionChanged)));

		[System.ComponentModel.Description ("Gets or sets position. This is a dependency property.")]
		[System.ComponentModel.DefaultValue (LegendBoxPosition.BottomLeft)]
		public LegendBoxPosition Position
		{
			get { return (LegendBoxPosition)GetValue (PositionProperty); }
			set { SetValue (PositionProperty, value); }
		}

		internal static void PositionChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			LegendBoxPosition newValue = (LegendBoxPosition)e.NewValue;

			if (owner.m_position == newValue)
				return;
			owner.m_position = newValue;

			owner.Changed (0);
		}

		#endregion

		#region Offset

		public static readonly System.Windows.DependencyProperty OffsetProperty =
			System.Windows.DependencyProperty.Register ("Offset",
				typeof (PointIntXY),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (OffsetChanged)));

		[System.ComponentModel.Description ("Gets or sets offset from location calculated by Position property. This is a dependency property.")]
		public PointIntXY Offset
		{
			get { return (PointIntXY)GetValue (OffsetProperty); }
			set { SetValue (OffsetProperty, value); }
		}

		/// <summary>
		/// PointIntXY is compared by reference, so assigning a different instance with the same X
		/// and Y still counts as a change.
		/// </summary>
		internal static void OffsetChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			PointIntXY newValue = (PointIntXY)e.NewValue;

			if (owner.m_offset == newValue)
				return;
			owner.SetOffset (newValue);

			owner.Changed (0);
		}

		/// <summary>
		/// Re-parents the new offset object to this box so that its own change notifications reach
		/// ChildPropertyChanged here.
		/// </summary>
		void SetOffset (PointIntXY offset)
		{
			m_offset = offset;
			if (m_offset != null)
			{
				m_offset.SetSubNodeOwners (this);
			}
		}

		#endregion

		#region Layout

		public static readonly System.Windows.DependencyProperty LayoutProperty =
			System.Windows.DependencyProperty.Register ("Layout",
				typeof (FenteToLegendBoxLayout),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (FenteToLegendBoxLayout.Vertical, new System.Windows.PropertyChangedCallback (LayoutChanged)));

		[System.ComponentModel.Description ("Gets or sets layout. This is a dependency property.")]
		[System.ComponentModel.DefaultValue (FenteToLegendBoxLayout.Vertical)]
		public FenteToLegendBoxLayout Layout
		{
			get { return (FenteToLegendBoxLayout)GetValue (LayoutProperty); }
			set { SetValue (LayoutProperty, value); }
		}

		internal static void LayoutChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			FenteToLegendBoxLayout newValue = (FenteToLegendBoxLayout)e.NewValue;

			if (owner.m_layout == newValue)
				return;
			owner.m_layout = newValue;

			owner.Changed (0);
		}

		#endregion

		#region SHADOW / BorderWidth / BorderColor / Fill

		#region SHADOW

		public static readonly System.Windows.DependencyProperty ShadowProperty =
		System.Windows.DependencyProperty.Register ("Shadow",
			typeof (Shadow),
			typeof (FenteToLegendBox),
			new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (ShadowChanged)));

		[System.ComponentModel.Description ("Gets or sets shadow beneath the legend box. This is a dependency property.")]
		public Shadow Shadow
		{
			get { return (Shadow)GetValue (ShadowProperty); }
			set { SetValue (ShadowProperty, value); }
		}

		/// <summary>
		/// Comparison is by reference. The previous Shadow is left alone and only the new one is
		/// re-parented through SetShadow.
		/// </summary>
		internal static void ShadowChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			Shadow newValue = (Shadow)e.NewValue;

			if (owner.m_shadow == newValue)
				return;
			owner.SetShadow (newValue);

			owner.Changed (16);
		}

		void SetShadow (Shadow shadow)
		{
			m_shadow = shadow;
			if (m_shadow != null)
			{
				m_shadow.SetSubNodeOwners (this);
			}
		}

		#endregion

		#region BorderWidth

		public static readonly System.Windows.DependencyProperty BorderWidthProperty =
			System.Windows.DependencyProperty.Register ("BorderWidth",
				typeof (int),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (1, new System.Windows.PropertyChangedCallback (BorderWidthChanged), new System.Windows.CoerceValueCallback (BorderWidthCoerce)));

		[System.ComponentModel.DefaultValue (1)]
		[System.ComponentModel.Description ("Gets or sets border width. This is a dependency property.")]
		public int BorderWidth
		{
			get { return (int)GetValue (BorderWidthProperty); }
			set { SetValue (BorderWidthProperty, value); }
		}

		internal static void BorderWidthChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			int iNewValue = (int)e.NewValue;

			if (owner.m_iBorderWidth == iNewValue)
				return;
			owner.m_iBorderWidth = iNewValue;

			owner.Changed (16);
		}

		/// <summary>
		/// Clamps negative widths to zero, so setting -3 stores 0. Positive values pass through
		/// unchanged.
		/// </summary>
		internal static object BorderWidthCoerce (DependencyObject sender, object value)
		{
			int iValue = (int)value;
			if (iValue < 0)
				iValue = 0;
			return iValue;
		}
		#endregion

		#region BorderColor

		public static readonly System.Windows.DependencyProperty BorderColorProperty =
			System.Windows.DependencyProperty.Register ("BorderColor",
				typeof (Color),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (ConversionRoutines.ColorToWPFColor (DefaultColors.BorderStd), new System.Windows.PropertyChangedCallback (BorderColorChanged)));

		[System.ComponentModel.Description ("Gets or sets border color. This is a dependency property.")]
		public Color BorderColor
		{
			get { return (Color)GetValue (BorderColorProperty); }
			set { SetValue (BorderColorProperty, value); }
		}

		/// <summary>
		/// The value is converted to System.Drawing.Color before the comparison, so two WPF colours
		/// that convert to the same ARGB value count as no change.
		/// </summary>
		internal static void BorderColorChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			System.Drawing.Color colorNewValue = ConversionRoutines.WPFColorToColor ((Color)e.NewValue);

			if (owner.m_colorBorder == colorNewValue)
				return;
			owner.m_colorBorder = colorNewValue;

			owner.Changed (16);
		}

		#endregion

		#region Fill

		public static readonly System.Windows.DependencyProperty FillProperty =
			System.Windows.DependencyProperty.Register ("Fill",
				typeof (Fill),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (FillChanged)));

		[System.ComponentModel.Description ("Gets or sets fill. This is a dependency property.")]
		public Fill Fill
		{
			get { return (Fill)GetValue (FillProperty); }
			set { SetValue (FillProperty, value); }
		}

		internal static void FillChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			Fill newValue = (Fill)e.NewValue;

			if (owner.m_fill == newValue)
				return;

			owner.SetFill (newValue);
			owner.Changed (0);
		}

		/// <summary>
		/// Disposes the previous Fill before it is replaced. For that reason the constructor
		/// assigns m_fill first and only then calls SetCurrentValue, which makes this callback see
		/// an equal value and return before disposing anything.
		/// </summary>
		void SetFill (Fill fill)
		{
			if (m_fill != null) m_fill.Dispose ();

			m_fill = fill;
			if (m_fill != null)
			{
				m_fill.SetSubNodeOwners (this);
			}
		}

		#endregion

		#endregion

		#region ScaleSizeDim1 / ScaleSizeDim2 / ValueFont / ValueColor / TitleFont / TitleColor / TitleText / Units / UnitsFont / UnitsColor

		/// <summary>
		/// Occurs when value is being formatted.
		/// </summary>
		[System.ComponentModel.Description ("Format value.")]
		public event FormatValueEventHandler FormatValue
		{
			// Lock-free subscribe. It combines the handler into a snapshot and swaps it in with
			// CompareExchange. If another thread changed m_evtFormatVal in the meantime, the
			// returned reference differs from the snapshot and the loop retries with the fresh
			// value.
			add
			{
				FormatValueEventHandler handler = m_evtFormatVal;
				FormatValueEventHandler handlerPrevious;
				do
				{
					handlerPrevious = handler;
					FormatValueEventHandler handlerNew
						= (FormatValueEventHandler)Delegate.Combine (handlerPrevious, value);
					handler = System.Threading.Interlocked.CompareExchange (ref m_evtFormatVal, handlerNew, handlerPrevious);
				} while ((object)handler != (object)handlerPrevious);
			}
			// Lock-free unsubscribe, using the same compare-and-retry loop with Delegate.Remove.
			// Removing a handler that is not subscribed leaves the invocation list unchanged.
			remove
			{
				FormatValueEventHandler handler = m_evtFormatVal;
				FormatValueEventHandler handlerPrevious;
				do
				{
					handlerPrevious = handler;
					FormatValueEventHandler handlerNew
						= (FormatValueEventHandler)Delegate.Remove (handlerPrevious, value);
					handler = System.Threading.Interlocked.CompareExchange (ref m_evtFormatVal, handlerNew, handlerPrevious);
				} while ((object)handler != (object)handlerPrevious);
			}
		}

		#region ScaleSizeDim1

		public static readonly System.Windows.DependencyProperty ScaleSizeDim1Property =
			System.Windows.DependencyProperty.Register ("ScaleSizeDim1",
				typeof (int),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (200, new System.Windows.PropertyChangedCallback (ScaleSizeDim1Changed)));

		[System.ComponentModel.Description ("Gets or sets scale dimension 1. This is a dependency property.")]
		[System.ComponentModel.DefaultValue (200)]
		public int ScaleSizeDim1
		{
			get { return (int)GetValue (ScaleSizeDim1Property); }
			set { SetValue (ScaleSizeDim1Property, value); }
		}

		/// <summary>
		/// There is no coercion for this value. It is used directly as a bitmap dimension in
		/// CreateBanner.
		/// </summary>
		internal static void ScaleSizeDim1Changed (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			int iNewValue = (int)e.NewValue;

			if (owner.m_iScaleSizeDim1 == iNewValue)
				return;
			owner.m_iScaleSizeDim1 = iNewValue;

			owner.Changed (0);
		}

		#endregion

		#region ScaleSizeDim2

		public static readonly System.Windows.DependencyProperty ScaleSizeDim2Property =
			System.Windows.DependencyProperty.Register ("ScaleSizeDim2",
				typeof (int),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (25, new System.Windows.PropertyChangedCallback (ScaleSizeDim2Changed)));

		[System.ComponentModel.Description ("Gets or sets scale dimension 2. This is a dependency property.")]
		[System.ComponentModel.DefaultValue (25)]
		public int ScaleSizeDim2
		{
			get { return (int)GetValue (ScaleSizeDim2Property); }
			set { SetValue (ScaleSizeDim2Property, value); }
		}

		internal static void ScaleSizeDim2Changed (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			int iNewValue = (int)e.NewValue;

			if (owner.m_iScaleSizeDim2 == iNewValue)
				return;
			owner.m_iScaleSizeDim2 = iNewValue;

			owner.Changed (0);
		}

		#endregion

		#region ValueFont

		public static readonly System.Windows.DependencyProperty ValueFontProperty =
			System.Windows.DependencyProperty.Register ("ValueFont",
				typeof (WPFFont),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (ValueFontChanged)));

		[System.ComponentModel.Description ("Gets or sets value text font. This is a dependency property.")]
		public WPFFont ValueFont
		{
			get { return (WPFFont)GetValue (ValueFontProperty); }
			set { SetValue (ValueFontProperty, value); }
		}

		/// <summary>
		/// Assigning the same non-null font is ignored. Assigning null makes Init_BoundValueFont
		/// create an 8 pt regular sans-serif font and push it through SetCurrentValue. That
		/// re-enters this callback with the new font, which now equals m_fontValue, so the inner
		/// call returns at once and only the outer call reaches Changed.
		/// </summary>
		internal static void ValueFontChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			WPFFont newValue = (WPFFont)e.NewValue;

			if (owner.m_fontValue == newValue && newValue != null)
				return;
			owner.m_fontValue = newValue;

			if (owner.m_fontValue == null)
				owner.Init_BoundValueFont ();

			owner.Changed (16);
		}

		#endregion

		#region ValueColor

		public static readonly System.Windows.DependencyProperty ValueColorProperty =
			System.Windows.DependencyProperty.Register ("ValueColor",
				typeof (Color),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (ConversionRoutines.ColorToWPFColor (DefaultColors.TextNormal), new System.Windows.PropertyChangedCallback (ValueColorChanged)));

		[System.ComponentModel.Description ("Gets or sets value color. This is a dependency property.")]
		public Color ValueColor
		{
			get { return (Color)GetValue (ValueColorProperty); }
			set { SetValue (ValueColorProperty, value); }
		}

		internal static void ValueColorChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			System.Drawing.Color colorNewValue = ConversionRoutines.WPFColorToColor ((Color)e.NewValue);

			if (owner.m_colorValue == colorNewValue)
				return;
			owner.m_colorValue = colorNewValue;

			owner.Changed (0);
		}

		#endregion

		#region TitleFont

		public static readonly System.Windows.DependencyProperty TitleFontProperty =
			System.Windows.DependencyProperty.Register ("TitleFont",
				typeof (WPFFont),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (TitleFontChanged)));

		[System.ComponentModel.Description ("Gets or sets title text font. This is a dependency property.")]
		public WPFFont TitleFont
		{
			get { return (WPFFont)GetValue (TitleFontProperty); }
			set { SetValue (TitleFontProperty, value); }
		}

		internal static void TitleFontChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			WPFFont newValue = (WPFFont)e.NewValue;

			// The old title font is disposed before the new one is stored. Setting null creates a
			// default 10 pt bold sans-serif title font.
			if (owner.m_fontTitle == newValue && newValue != null)
				return;
			if (owner.m_fontTitle != null)
				owner.m_fontTitle.Dispose ();
			owner.m_fontTitle = newValue;

			if (owner.m_fontTitle == null)
				owner.Init_BoundTitleFont ();

			owner.Changed (0);
		}

		#endregion

		#region TitleColor

		public static readonly System.Windows.DependencyProperty TitleColorProperty =
			System.Windows.DependencyProperty.Register ("TitleColor",
				typeof (Color),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (ConversionRoutines.ColorToWPFColor (DefaultColors.TextNormal), new System.Windows.PropertyChangedCallback (TitleColorChanged)));

		[System.ComponentModel.Description ("Gets or sets title color. This is a dependency property.")]
		public Color TitleColor
		{
			get { return (Color)GetValue (TitleColorProperty); }
			set { SetValue (TitleColorProperty, value); }
		}

		internal static void TitleColorChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			System.Drawing.Color colorNewValue = ConversionRoutines.WPFColorToColor ((Color)e.NewValue);

			if (owner.m_colorTitle == colorNewValue)
				return;
			owner.m_colorTitle = colorNewValue;

			owner.Changed (0);
		}

		#endregion

		#region TitleText

		public static readonly System.Windows.DependencyProperty TitleTextProperty =
			System.Windows.DependencyProperty.Register ("TitleText",
				typeof (string),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (TitleTextChanged)));

		[System.ComponentModel.Description ("Gets or sets title text. This is a dependency property.")]
		public string TitleText
		{
			get { return (string)GetValue (TitleTextProperty); }
			set { SetValue (TitleTextProperty, value); }
		}

		internal static void TitleTextChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			string newValue = (string)e.NewValue;

			if (owner.m_strTitle == newValue)
				return;
			owner.m_strTitle = newValue;

			owner.Changed (0);
		}

		#endregion

		#region UnitsText

		public static readonly System.Windows.DependencyProperty UnitsTextProperty =
			System.Windows.DependencyProperty.Register ("Units",
				typeof (string),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (UnitsTextChanged)));

		[System.ComponentModel.Description ("Gets or sets units text. This is a dependency property.")]
		public string Units
		{
			get { return (string)GetValue (UnitsTextProperty); }
			set { SetValue (UnitsTextProperty, value); }
		}

		/// <summary>
		/// The dependency property behind Units is registered under the name "Units". Null or empty
		/// text is not drawn by either renderer.
		/// </summary>
		internal static void UnitsTextChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			string newValue = (string)e.NewValue;

			if (owner.m_strUnits == newValue)
				return;
			owner.m_strUnits = newValue;

			owner.Changed (0);
		}

		#endregion

		#region UnitsFont

		public static readonly System.Windows.DependencyProperty UnitsFontProperty =
			System.Windows.DependencyProperty.Register ("UnitsFont",
				typeof (WPFFont),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (null, new System.Windows.PropertyChangedCallback (UnitsFontChanged)));

		[System.ComponentModel.Description ("Gets or sets units text font. This is a dependency property.")]
		public WPFFont UnitsFont
		{
			get { return (WPFFont)GetValue (UnitsFontProperty); }
			set { SetValue (UnitsFontProperty, value); }
		}

		/// <summary>
		/// Works like TitleFontChanged: the old font is disposed, and null is replaced by a default
		/// 8 pt italic sans-serif font.
		/// </summary>
		internal static void UnitsFontChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			WPFFont newValue = (WPFFont)e.NewValue;

			if (owner.m_fontUnits == newValue && newValue != null)
				return;
			if (owner.m_fontUnits != null)
				owner.m_fontUnits.Dispose ();
			owner.m_fontUnits = newValue;

			if (owner.m_fontUnits == null)
				owner.Init_BoundUnitsFont ();

			owner.Changed (16);
		}

		#endregion

		#region UnitsColor

		public static readonly System.Windows.DependencyProperty UnitsColorProperty =
			System.Windows.DependencyProperty.Register ("UnitsColorC",
				typeof (Color),
				typeof (FenteToLegendBox),
				new System.Windows.PropertyMetadata (ConversionRoutines.ColorToWPFColor (DefaultColors.TextNormal), new System.Windows.PropertyChangedCallback (UnitsColorChanged)));

		[System.ComponentModel.Description ("Gets or sets units color. This is a dependency property.")]
		public Color UnitsColor
		{
			get { return (Color)GetValue (UnitsColorProperty); }
			set { SetValue (UnitsColorProperty, value); }
		}

		internal static void UnitsColorChanged (System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenteToLegendBox owner = (FenteToLegendBox)d;
			System.Drawing.Color colorNewValue = ConversionRoutines.WPFColorToColor ((Color)e.NewValue);

			if (owner.m_colorUnits == colorNewValue)
				return;
			owner.m_colorUnits = colorNewValue;

			owner.Changed (0);
		}

		#endregion

		#endregion

		#endregion

		#region Methods

		#region Internal

		#region IDisposable Members

		~FenteToLegendBox ()
		{
			// Fonts, the fill and the device image are managed objects and are released by
			// Dispose only, so the finalizer has nothing of its own to release.
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Shared initialisation for both constructors, also called again from CreateBanner when
		/// the non-serialized lists are null. Each Init* helper only creates an object when its
		/// field is still null, so running this again does not replace existing fill, offset,
		/// shadow or fonts.
		/// </summary>
		private void Constructor ()
		{
			//initial values
			m_colorBorder = System.Drawing.Color.FromArgb (200, 50, 50, 50);

			//lists
			m_listPoints = new System.Collections.Generic.List<System.Drawing.Point> ();
			m_listStrings = new System.Collections.Generic.List<string> ();

			//properties
			InitFill ();

			InitOffset ();
			InitShadow ();
			Init_BoundValueFont ();
			Init_BoundTitleFont ();
			Init_BoundUnitsFont ();

			// Pushes the overridden border colour into the dependency property, so that
			// BorderColor reports the same value as m_colorBorder instead of the registered
			// default.
			SetCurrentValue (BorderColorProperty, ConversionRoutines.ColorToWPFColor (m_colorBorder));
		}
		#endregion

		#region Dispose
		/// <summary>
		/// The base is disposed first, then the bitmap. The device image handle is released while
		/// m_chart is still set, because DisposeImageId needs m_chart.m_rd to free it through the
		/// renderer. Clearing m_chart earlier would send it down the plain Dispose path instead.
		/// </summary>
		public override void Dispose ()
		{
			//dispose generic mouse class
			base.Dispose ();

			//images
			DisposeImage ();

			//imageids
			DisposeImageId ();

			//dependency properties
			if (m_fill != null)
				m_fill.Dispose ();

			if (m_fontTitle != null)
			{
				m_fontTitle.Dispose ();
				m_fontTitle = null;
			}
			if (m_fontUnits != null)
			{
				m_fontUnits.Dispose ();
				m_fontUnits = null;
			}
			if (m_fontValue != null)
			{
				m_fontValue.Dispose ();
				m_fontValue = null;
			}

			//bindings
			m_ownerWBOptions = null;
			m_chart = null;
			m_ownerNode = null;

			// Tells the runtime that the finalizer does not need to run for this instance.
			GC.SuppressFinalize (this);

		}
		#endregion

		#region InitFill

		/// <summary>
		/// Default fill with semi-transparent grey and black gradient colours. Both the fields and
		/// the Fill dependency properties are set, so that the plain fields used for drawing and
		/// the property values agree.
		/// </summary>
		void InitFill ()
		{
			//fill
			if (m_fill == null)
			{
				m_fill = new Fill (this);
				m_fill.m_color = System.Drawing.Color.FromArgb (150, 100, 100, 100);
				m_fill.m_colorGradient = System.Drawing.Color.FromArgb (150, 0, 0, 0);

				m_fill.SetCurrentValue (Fill.ColorProperty, ConversionRoutines.ColorToWPFColor (m_fill.m_color));
				m_fill.SetCurrentValue (Fill.GradientColorProperty, ConversionRoutines.ColorToWPFColor (m_fill.m_colorGradient));

				SetCurrentValue (FillProperty, m_fill);
			}

		}

		#endregion

		#region InitOffset

		void InitOffset ()
		{
			//offset
			if (m_offset == null)
			{
				// The default offset of (105, -80) is applied from the anchor corner chosen by
				// Position.
				m_offset = new PointIntXY (this, 105, -80);
				SetCurrentValue (OffsetProperty, m_offset);
			}

		}
		#endregion

		#region InitShadow

		void InitShadow ()
		{
			//shadow
			if (m_shadow == null)
			{
				m_shadow = new Shadow (this);
				SetCurrentValue (ShadowProperty, m_shadow);
			}

		}
		#endregion

		#region Init_BoundValueFont

		/// <summary>
		/// The three font initialisers create sans-serif fonts: 8 pt regular for the values, 10 pt
		/// bold for the title and 8 pt italic for the units. They are re-parented so that font
		/// edits reach ChildPropertyChanged.
		/// </summary>
		void Init_BoundValueFont ()
		{
			if (m_fontValue == null)
			{
				m_fontValue = new WPFFont (System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
				m_fontValue.SetSubNodeOwners (this);
				SetCurrentValue (ValueFontProperty, m_fontValue);
			}
		}
		#endregion

		#region Init_BoundTitleFont

		void Init_BoundTitleFont ()
		{
			if (m_fontTitle == null)
			{
				m_fontTitle = new WPFFont (System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
				m_fontTitle.SetSubNodeOwners (this);
				SetCurrentValue (TitleFontProperty, m_fontTitle);
			}
		}
		#endregion

		#region Init_BoundUnitsFont

		void Init_BoundUnitsFont ()
		{

			if (m_fontUnits == null)
			{
				m_fontUnits = new WPFFont (System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Italic);
				m_fontUnits.SetSubNodeOwners (this);
				SetCurrentValue (UnitsFontProperty, m_fontUnits);
			}
		}
		#endregion

		#region CreateBanner

		/// <summary>
		/// Rebuilds everything that is drawn: the colour stops, the label texts and positions, the
		/// box size and the gradient bitmap, plus the device image when m_chart.m_rd is present.
		/// measureText is called with a string and a font and returns a Rectangle, of which only
		/// Width and Height are used. It does nothing when there is no chart.
		/// </summary>
		internal void CreateBanner (LightningChartUltimate.YC measureText)
		{
			if (m_chart == null)
				return;

			// Requires a FenteToOptions owner with a layer. Every stop table below pairs each
			// position value with exactly one colour, so both arrays always have the same length.
			TileLayer.LayerType enm = m_ownerWBOptions.m_layerBase.m_layerType;

			m_lastDrawTileLayerType = enm;

			float[] fltPositions = null;
			System.Drawing.Color[] colrColors = null;
			// The values in fltPositions are used only as label values. Where a stop sits on the
			// bar depends solely on its index, set further down.
			if (enm == TileLayer.LayerType.Humidity)
			{
				fltPositions = new float[12] { 0, 10, 20, 30, 40, 50, 60, 65, 70, 80, 90, 100 };
				colrColors = new System.Drawing.Color[12] { System.Drawing.Color.FromArgb (255, 255, 255, 255),   //White – Less than 10
														   System.Drawing.Color.FromArgb (255, 255, 182, 255),   //Pink – 10 to19
														   System.Drawing.Color.FromArgb (255, 221, 6, 208),  //Magenta – 20 to 29
														   System.Drawing.Color.FromArgb (255, 100, 6, 6),    //Brown – 30 to 39
														   System.Drawing.Color.FromArgb (255, 247, 16, 0),   //Red – 40 to 49
														   System.Drawing.Color.FromArgb (255, 255, 238, 0),  //Orange – 50 to 59
														   System.Drawing.Color.FromArgb (255, 30, 190, 0),   //Yellow – 60 to 64
														   System.Drawing.Color.FromArgb (255, 0, 188, 76),   //Green – 65 to 69
														   System.Drawing.Color.FromArgb (255, 0, 207, 211),  //Aqua – 70 to 79
														   System.Drawing.Color.FromArgb (255, 9, 50, 220),   //Blue – 80 to 89
														   System.Drawing.Color.FromArgb (255, 2, 0, 101),    //Purple – 90 to 99
														   System.Drawing.Color.FromArgb (255, 1, 0, 80) };   //Indigo – 100 and above
			}
			else if (enm == TileLayer.LayerType.Pressure)
			{
				fltPositions = new float[16] { 28, 29, 29.5f, 29.8f, 29.85f, 29.95f, 30, 30.1f, 30.18f, 30.2f, 30.4f, 30.5f, 30.7f, 31, 32, 32.1f };
				colrColors = new System.Drawing.Color[16] {	System.Drawing.Color.FromArgb (255, 187, 121, 76),   //Brown (Limited in Pressure map)
															System.Drawing.Color.FromArgb (255, 123, 30, 3),   //Dark Brown
															System.Drawing.Color.FromArgb (255, 116, 3, 0),    //Dark Red
															System.Drawing.Color.FromArgb (255, 255, 121, 0),  //Orange
															System.Drawing.Color.FromArgb (255, 246, 255, 0),  //Yellow
															System.Drawing.Color.FromArgb (255, 0, 240, 0),    //Neon Green
															System.Drawing.Color.FromArgb (255, 0, 129, 0),    //Dark Bright Green
															System.Drawing.Color.FromArgb (255, 0, 58, 9),		//Dark Green
															System.Drawing.Color.FromArgb (255, 0, 247, 255),  //Aqua
															System.Drawing.Color.FromArgb (255, 0, 179, 255),  //Bright Blue
															System.Drawing.Color.FromArgb (255, 0, 0, 80),     //Dark Blue
															System.Drawing.Color.FromArgb (255, 119, 0, 159),  //Dark Purple
															System.Drawing.Color.FromArgb (255, 253, 0, 253),  //Magenta
															System.Drawing.Color.FromArgb (255, 255, 95, 255), //Light Purple
															System.Drawing.Color.FromArgb (255, 255, 225, 255),//Very Light Purple
															System.Drawing.Color.FromArgb (255, 255, 255, 255) //White
														  };
			}
			else if (enm == TileLayer.LayerType.Radar)
			{
				// The radar scale uses 27 stops valued 0 to 26. With no FormatValue handler, only
				// the values 0, 7, 18, 24 and 26 get text.
				fltPositions = new float[27];
				for (int i = 0; i <= 26; i++)
				{
					fltPositions[i] = i;
				}
				colrColors = new System.Drawing.Color[27]{System.Drawing.Color.FromArgb(255, 75, 155, 255),
														   System.Drawing.Color.FromArgb(255, 43, 120, 216),
														   System.Drawing.Color.FromArgb(255, 24, 60, 180),
														   System.Drawing.Color.FromArgb(255, 0, 0, 155),
														   System.Drawing.Color.FromArgb(255, 1, 254, 66),
														   System.Drawing.Color.FromArgb(255, 0, 207, 50),
														   System.Drawing.Color.FromArgb(255, 0, 155, 0),
														   System.Drawing.Color.FromArgb(255, 238, 230, 0),
														   System.Drawing.Color.FromArgb(255, 255, 99, 0),
														   System.Drawing.Color.FromArgb(255, 203, 45, 0),
														   System.Drawing.Color.FromArgb(255, 161, 11, 0),
														   System.Drawing.Color.FromArgb(255, 123, 0, 0),
														   System.Drawing.Color.FromArgb(255, 88, 0, 0),
														   System.Drawing.Color.FromArgb(255, 141, 0, 128),
														   System.Drawing.Color.FromArgb(255, 79, 0, 84),
														   System.Drawing.Color.Transparent,
														   System.Drawing.Color.FromArgb(255, 255, 200, 255),
														   System.Drawing.Color.FromArgb(255, 254, 155, 254),
														   System.Drawing.Color.FromArgb(255, 246, 100, 246),
														   System.Drawing.Color.FromArgb(255, 238, 60, 238),
														   System.Drawing.Color.FromArgb(255, 230, 30, 230),
														   System.Drawing.Color.Transparent,
														   System.Drawing.Color.FromArgb(255, 132, 244, 244),
														   System.Drawing.Color.FromArgb(255, 83, 215, 238),
														   System.Drawing.Color.FromArgb(255, 39, 192, 247),
														   System.Drawing.Color.FromArgb(255, 20, 184, 251),
														   System.Drawing.Color.FromArgb(255, 0, 165, 255)
														  };
			}
			else if (enm == TileLayer.LayerType.Temperature || enm == TileLayer.LayerType.TemperatureWithContours)
			{
				fltPositions = new float[17] { -40, -30, -20, -10, 0, 10, 20, 25, 30, 40, 50, 60, 70, 80, 90, 100, 110 };
				colrColors = new System.Drawing.Color[17] { System.Drawing.Color.FromArgb (255, 255, 255, 255),//White
															System.Drawing.Color.FromArgb (255, 173, 173, 173),     //Dark Gray 3
															System.Drawing.Color.FromArgb (255, 135, 135, 135),     //Dark Gray 2
															System.Drawing.Color.FromArgb (255, 96, 96, 96),        //Dark Gray 1
															System.Drawing.Color.FromArgb (255, 67, 60, 67),        //Dark Gray
															System.Drawing.Color.FromArgb (255, 255, 49, 255),      //Light Magenta
															System.Drawing.Color.FromArgb (255, 106, 0, 108),	    //Dark Magenta
															System.Drawing.Color.FromArgb (255, 43, 0, 131),        //Dark Indigo
															System.Drawing.Color.FromArgb (255, 0, 2, 181),         //Dark Blue
															System.Drawing.Color.FromArgb (255, 1, 207, 255),   	//Light Blue (Turquoise) *
															System.Drawing.Color.FromArgb (255, 89, 255, 0),        //Lime Green
															System.Drawing.Color.FromArgb (255, 255, 255, 0),       //Bright Yellow *
															System.Drawing.Color.FromArgb (255, 209, 120, 0),       //Orange*
															System.Drawing.Color.FromArgb (255, 255, 104, 1),       //Red/Orange*
															System.Drawing.Color.FromArgb (255, 230, 6, 0),         //Bright Red*
															System.Drawing.Color.FromArgb (255, 130, 0, 0),         //Dark red1
															System.Drawing.Color.FromArgb (255, 130, 30, 3)        //Dark Red
														  };
			}

			//destroy image id
			DisposeImageId ();

			// The lists are non-serialized, so they are null after deserialization. Constructor
			// recreates them before they are cleared.
			if (m_listPoints == null)
				Constructor ();

			// The old labels are cleared, and the old device image was released just above, before
			// the check for an unsupported layer type. For such a type the method returns with no
			// labels and no device image, and the bitmap is left as it was.
			m_listPoints.Clear ();
			m_listStrings.Clear ();

			//if no values groups - return
			if (colrColors == null)
				return;

			//create colorblend
			int iColLength = colrColors.Length;
			int iIndexLast = iColLength - 1;

			// A ColorBlend requires Colors and Positions of equal length, with positions that run
			// from 0.0 to 1.0. Both arrays here have iColLength entries, and the ends are forced
			// to 0 and 1.
			ColorBlend colrBlend = new ColorBlend (iColLength);
			colrBlend.Colors = colrColors;
			float[] fltPosition = new float[iColLength];
			string[] strValues = new string[iColLength];
			System.Drawing.Rectangle[] rectStrValues = new System.Drawing.Rectangle[iColLength];
			//positions
			float fltMin = fltPositions[0];
			float fltMax = fltPositions[iIndexLast];
			fltPosition[0] = 0;

			//init
			int iDrawingMode = 0;
			// The chart's ACB value is saved under the CBB lock and set to 1 while the labels are
			// measured. Afterwards it is restored only if it is still 1, so a change made by
			// another thread during measuring is kept.
			lock (m_chart.CBB)
			{
				iDrawingMode = m_chart.ACB;
				m_chart.ACB = 1;
			}
			// The first and last labels are measured outside the loop because their widths also
			// position the bar: half of the first label's width is the left inset, and half of the
			// last one widens the box.
			strValues[0] = FormatValueInternal (enm, fltPositions[0]);
			if (m_fontValue.m_fontWinforms == null) m_fontValue.VLD ();
			System.Drawing.Rectangle rectSize0 = measureText (strValues[0], m_fontValue.m_fontWinforms);
			rectStrValues[0] = rectSize0;
			float fltMaxTextW = rectSize0.Width;
			float fltMaxTextH = rectSize0.Height;
			int[] iWids = new int[iColLength];
			int[] iHeis = new int[iColLength];
			iWids[0] = rectSize0.Width;
			iHeis[0] = rectSize0.Height;
			for (int i = 1; i < iIndexLast; i++)
			{
				// Stops are spaced evenly by index, not by value. With the 12 humidity stops,
				// index 7 (value 65) sits at 7/11 ≈ 0.636 of the bar, and index 6 (value 60) at
				// 6/11 ≈ 0.545.
				fltPosition[i] = (float)i / (float)iIndexLast;
				strValues[i] = FormatValueInternal (enm, fltPositions[i]);

				if (m_fontValue.m_fontWinforms == null) m_fontValue.VLD ();
				System.Drawing.Rectangle rectSize = measureText (strValues[i], m_fontValue.m_fontWinforms);
				rectStrValues[i] = rectSize;

				if (fltMaxTextW < rectSize.Width)
					fltMaxTextW = rectSize.Width;
				if (fltMaxTextH < rectSize.Height)
					fltMaxTextH = rectSize.Height;

				iWids[i] = rectSize.Width;
				iHeis[i] = rectSize.Height;
			}
			strValues[iIndexLast] = FormatValueInternal (enm, fltPositions[iIndexLast]);
			fltPosition[iIndexLast] = 1.0f;
			if (m_fontValue.m_fontWinforms == null) m_fontValue.VLD ();
			rectStrValues[iIndexLast] = measureText (strValues[iIndexLast], m_fontValue.m_fontWinforms);
			iWids[iIndexLast] = rectStrValues[iIndexLast].Width;
			iHeis[iIndexLast] = rectStrValues[iIndexLast].Height;
			lock (m_chart.CBB)
			{
				if (m_chart.ACB == 1) m_chart.ACB = iDrawingMode;
			}

			System.Drawing.Rectangle rectSize1 = rectStrValues[iIndexLast];
			if (fltMaxTextW < rectSize1.Width)
				fltMaxTextW = rectSize1.Width;
			if (fltMaxTextH < rectSize1.Height)
				fltMaxTextH = rectSize1.Height;

			//define drawing rectangle
			colrBlend.Positions = fltPosition;

			//get measures for text drawing
			float fltW, fltH;
			// The bar bitmap is fltW by fltH. The Vertical layout uses Dim1 x Dim2 (200x25 by
			// default), and the Horizontal layout uses Dim2 x Dim1.
			if (m_layout == FenteToLegendBoxLayout.Vertical)
			{
				fltW = (float)m_iScaleSizeDim1;
				fltH = m_iScaleSizeDim2;
			}
			else
			{
				fltW = m_iScaleSizeDim2;
				fltH = m_iScaleSizeDim1;
			}

			//left title
			if (m_fontTitle.m_fontWinforms == null) m_fontTitle.VLD ();
			// The title is measured with the title font. Its width and height reserve space above
			// the bar and set the minimum box width.
			System.Drawing.Rectangle rectTitle = measureText (m_strTitle, m_fontTitle.m_fontWinforms);
			int iXTitle = rectTitle.Width;
			int iYTitle = rectTitle.Height;

			//right title
			if (m_fontUnits.m_fontWinforms == null) m_fontUnits.VLD ();
			System.Drawing.Rectangle rectUnit = measureText (m_strUnits, m_fontUnits.m_fontWinforms);
			int iXUnit = rectUnit.Width;
			int iYUnit = rectUnit.Height;

			//destroy image
			DisposeImage ();

			//prepare gradient brush
			System.Drawing.Drawing2D.LinearGradientBrush rectgb = null;
			// A fixed 5-pixel gap used for margins and spacing throughout the layout.
			int iDist045 = 5;
			if (m_layout == FenteToLegendBoxLayout.Vertical)
			{
				// Vertical layout: the gradient runs left to right along the bar's width, and the
				// labels go in a row below it. The two White colours are placeholders, replaced by
				// the blend assigned to InterpolationColors.
				rectgb = new System.Drawing.Drawing2D.LinearGradientBrush (new System.Drawing.Point (0, 0), new System.Drawing.Point ((int)fltW, 0), System.Drawing.Color.White, System.Drawing.Color.White);
				m_imageBanner = new Bitmap ((int)fltW, (int)fltH);
				// If the bar plus the units text is narrower than the title, the box is the title
				// width plus 10. Otherwise it is the bar plus margins plus half of the first and
				// half of the last label, plus the units text. For example, with a bar of 200,
				// labels 10 and 20 wide and no units: 200 + 10 + 5 + 10 + 0 + 10 = 235.
				m_rectBanner.Width = fltW + iXUnit < iXTitle ? iXTitle + iDist045 * 2 : (int)(fltW + iDist045 * 2 + iWids[0] / 2f + iWids[iWids.Length - 1] / 2f) + iXUnit + iDist045 * 2;
				// Height: four gaps, the title, the bar, the tallest label and half the units
				// height. With a title 15 high, a bar 25 high, labels 12 high and no units, that
				// gives 20 + 15 + 25 + 12 = 72.
				m_rectBanner.Height = (int)(iDist045 * 4 + iYTitle + fltH + fltMaxTextH + iYUnit / 2f);
				// Insetting the bar by half the first label's width lets the first label be
				// centred on the bar's left edge without spilling out of the box.
				m_pointBanner.X = (int)(iDist045 + iWids[0] / 2f);
				m_pointBanner.Y = iDist045 + iYTitle + iDist045;
			}
			else
			{
				// Horizontal layout: the gradient runs from the bottom (y = fltH) to the top (y =
				// 0), so the first stop is at the bottom. Labels go in a column to the right of
				// the bar.
				rectgb = new System.Drawing.Drawing2D.LinearGradientBrush (new System.Drawing.Point ((int)fltW, (int)fltH), new System.Drawing.Point ((int)fltW, 0), System.Drawing.Color.White, System.Drawing.Color.White);
				m_imageBanner = new Bitmap ((int)fltW, (int)fltH);
				// Box width: the bar, the widest label, the units text and four gaps, unless the
				// title is wider, in which case it is the title plus 10.
				m_rectBanner.Width = (int)(fltW + fltMaxTextW + iXUnit + iDist045 < iXTitle ? iXTitle + iDist045 * 2 : fltW + fltMaxTextW + iDist045 * 4 + iXUnit);
				m_rectBanner.Height = (int)(fltH + iYTitle + iDist045 * 3 + fltMaxTextH + iYUnit / 2f);
				m_pointBanner.X = iDist045;
				// The bar starts half a label height lower, so the topmost label, which is centred
				// on the bar's top edge, stays inside the box.
				m_pointBanner.Y = (int)(iDist045 + iYTitle + iDist045 + fltMaxTextH / 2f);
			}

			rectgb.InterpolationColors = colrBlend;

			// The title sits at the top-left margin, in both layouts.
			m_pointTitle = new System.Drawing.Point (iDist045, iDist045);
			if (m_layout == FenteToLegendBoxLayout.Vertical)
			{
				//topmost
				int iYPoint = (int)(iDist045 + iYTitle + iDist045 + fltH + iDist045 + fltMaxTextH / 2f);
				//leftmost
				int iXPoint = 0;
				// Label x = 5 + position × bar width + half the first label width. This puts label
				// 0 at the bar's left edge (m_pointBanner.X) and the last label at its right edge.
				// For example, with a first label 10 wide and a 200 bar, x runs from 10 to 210.
				float fltDX1 = iWids[0] / 2f;
				// After this loop iXPoint holds the last label's x. The units caption is then
				// centred half a label-plus-units width to the right of it, on the same row.
				for (int i = 0; i < iColLength; i++)
				{
					//add text
					m_listStrings.Add (strValues[i]);
					//convert point from local to global
					iXPoint = (int)(iDist045 + fltPosition[i] * fltW + fltDX1);
					//add position
					m_listPoints.Add (new System.Drawing.Point (iXPoint, iYPoint));
				}
				//units point
				m_pointUnits = new System.Drawing.Point (iXPoint + iDist045 + (iWids[iIndexLast] + iXUnit) / 2, iYPoint);
			}
			else
			{
				//rightmost
				int iXPoint = (int)(iDist045 * 2 + fltW + fltMaxTextW / 2f);
				int iYPoint = 0;
				//topmost
				int iYPoint1 = (int)(iDist045 + iYTitle + iDist045 + fltH + fltMaxTextH / 2f);
				for (int i = 0; i < iColLength; i++)
				{
					//add text
					m_listStrings.Add (strValues[i]);
					//convert point from local to global
					iYPoint = (int)(iYPoint1 - (fltPosition[i] * fltH));

					//add position
					m_listPoints.Add (new System.Drawing.Point (iXPoint, iYPoint));
				}
				//units point
				m_pointUnits = new System.Drawing.Point (iXPoint + iDist045 + (iWids[iIndexLast] + iXUnit) / 2, iYPoint1);
			}

			#region Remove points for text drawing if text intersects

			// Overlap filtering. The first and last labels are always kept. Then the middle label
			// is tried, and IteratePoints tries the rest by repeated halving, so labels spread
			// across the bar are placed before the ones between them. Each label rectangle is
			// centred on its point.
			List<string> listTextsTemp = new List<string> (iColLength);
			List<System.Drawing.Point> listPointsTemp = new List<System.Drawing.Point> (iColLength);
			List<System.Drawing.Rectangle> listRectsTemp = new List<System.Drawing.Rectangle> (iColLength);

			// Each label's hit rectangle is widened by 2 pixels on each side, so neighbouring
			// labels need a small horizontal gap to both be kept.
			int iGrowBy = iDist045 / 2;
			//add first string
			listRectsTemp.Add (new System.Drawing.Rectangle (m_listPoints[0].X - iWids[0] / 2 - iGrowBy, m_listPoints[0].Y - iHeis[0] / 2, iWids[0] + iGrowBy * 2, iHeis[0]));
			listTextsTemp.Add (m_listStrings[0]);
			listPointsTemp.Add (m_listPoints[0]);
			//add last string
			listRectsTemp.Add (new System.Drawing.Rectangle (m_listPoints[iIndexLast].X - iWids[iIndexLast] / 2 - iGrowBy, m_listPoints[iIndexLast].Y - iHeis[iIndexLast] / 2, iWids[iIndexLast] + iGrowBy * 2, iHeis[iIndexLast]));
			listTextsTemp.Add (m_listStrings[iIndexLast]);
			listPointsTemp.Add (m_listPoints[iIndexLast]);

			List<int> listIndexes = new List<int> (iIndexLast);
			// For the 12 humidity stops, iIndexLast = 11 and the middle index is 11 / 2 = 5.
			int iIndexMiddle = iIndexLast / 2;
			System.Drawing.Rectangle rect0 = new System.Drawing.Rectangle (m_listPoints[iIndexMiddle].X - iWids[iIndexMiddle] / 2 - iGrowBy, m_listPoints[iIndexMiddle].Y - iHeis[iIndexMiddle] / 2, iWids[iIndexMiddle] + iGrowBy * 2, iHeis[iIndexMiddle]);
			// Labels with zero width or height, such as radar stops that have no text, are never
			// placed and never block other labels.
			if (iWids[iIndexMiddle] != 0 && iHeis[iIndexMiddle] != 0 && !TempRectIntersects (listRectsTemp, rect0))
			{
				listRectsTemp.Add (rect0);
				listTextsTemp.Add (m_listStrings[iIndexMiddle]);
				listPointsTemp.Add (m_listPoints[iIndexMiddle]);

				listIndexes.Add (iIndexMiddle);
			}

			// The search covers indexes 1 to iIndexLast − 1. The ends are already placed, and the
			// middle label is already in listRectsTemp, so it cannot be added a second time.
			IteratePoints (ref listIndexes, ref listRectsTemp, iWids, iHeis, 1, iIndexLast - 1, iGrowBy);

			//references points and texts from first array
			for (int i = 0; i < listIndexes.Count; i++)
			{
				// Kept indexes are copied in the order they were accepted, not in bar order. The
				// middle index was already added above and is skipped here, and null or empty
				// texts are dropped.
				int iIndex = listIndexes[i];
				if (m_listStrings[iIndex] != null && m_listStrings[iIndex].Length > 0)
				{
					if (iIndex != iIndexMiddle)
					{
						listTextsTemp.Add (m_listStrings[iIndex]);
						listPointsTemp.Add (m_listPoints[iIndex]);
					}
				}
			}
			//replace lists with new sublists
			m_listStrings = listTextsTemp;
			m_listPoints = listPointsTemp;
			#endregion

			// The gradient fills the whole bitmap. Clearing it to Transparent first keeps any area
			// the brush leaves unpainted see-through.
			System.Drawing.RectangleF rectFill = new System.Drawing.RectangleF (0, 0, fltW, fltH);

			//draw gradient on image
			System.Drawing.Graphics gFromImage = System.Drawing.Graphics.FromImage (m_imageBanner);
			gFromImage.Clear (System.Drawing.Color.Transparent);
			gFromImage.FillRectangle (rectgb, rectFill);
			rectgb.Dispose ();
			gFromImage.Dispose ();

			//prepare image for direct3d9
			if (m_chart.m_rd != null)
			{
				// The device image is created only when m_chart.m_rd is present. The resulting
				// handle is what RenderDirect3D checks and draws.
				m_imageIdBanner = m_chart.m_rd.JH (m_imageBanner, 255, false);
			}
		}
		#endregion

		#region IteratePoints
		/// <summary>
		/// Recursive halving over indexes iStart to iEnd. Each call tries the middle index, then
		/// recurses into [iStart, iMiddle] and [iMiddle, iEnd]. The index lists are passed by ref,
		/// so every accepted label blocks later ones, and coarser subdivisions win any overlap.
		/// </summary>
		void IteratePoints (ref List<int> listScales, ref List<System.Drawing.Rectangle> listRects, int[] iWids, int[] iHeis, int iStart, int iEnd, int iGrowBy)
		{
			int iMiddle = (iStart + iEnd) / 2;
			// Base case, reached when the range is one or two indexes wide. It tries iStart and
			// then iEnd, and uses Contains to skip any index the parent calls already accepted.
			// For the range (1, 2), index 1 is tried first and then index 2.
			if (iMiddle == iStart)
			{
				if (iWids[iMiddle] == 0 || iHeis[iMiddle] == 0)
				{
					return;
				}

				//1st
				System.Drawing.Point point1 = m_listPoints[iMiddle];
				System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle (point1.X - iWids[iMiddle] / 2 - iGrowBy, m_listPoints[iMiddle].Y - iHeis[iMiddle] / 2, iWids[iMiddle] + iGrowBy * 2, iHeis[iMiddle]);
				if (!TempRectIntersects (listRects, rect1) && !listScales.Contains (iMiddle))
				{
					listRects.Add (rect1);
					listScales.Add (iMiddle);
				}

				if (iEnd != iMiddle)
				{
					//2nd
					if (iWids[iEnd] == 0 || iHeis[iEnd] == 0)
					{
						return;
					}

					System.Drawing.Point point2 = m_listPoints[iEnd];
					System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle (point2.X - iWids[iEnd] / 2 - iGrowBy, m_listPoints[iEnd].Y - iHeis[iEnd] / 2, iWids[iEnd] + iGrowBy * 2, iHeis[iEnd]);
					if (!TempRectIntersects (listRects, rect2) && !listScales.Contains (iEnd))
					{
						listRects.Add (rect2);
						listScales.Add (iEnd);
					}
				}
				return;
			}


			//left side of binary tree
			if (iWids[iMiddle] == 0 || iHeis[iMiddle] == 0)
			{
				//try to make gap bigger by halving it
				IteratePoints (ref listScales, ref listRects, iWids, iHeis, iStart, iMiddle, iGrowBy);
				// The shared endpoint iMiddle is passed to both halves. In the base case the
				// Contains checks and the intersection test keep it from being added twice.
				IteratePoints (ref listScales, ref listRects, iWids, iHeis, iMiddle, iEnd, iGrowBy);
			}
			else
			{
				// In the recursive case there is no Contains check. A repeated index is still
				// rejected, because its rectangle intersects the copy that is already in
				// listRects.
				System.Drawing.Point point4 = m_listPoints[iMiddle];
				System.Drawing.Rectangle rect4 = new System.Drawing.Rectangle (point4.X - iWids[iMiddle] / 2 - iGrowBy, m_listPoints[iMiddle].Y - iHeis[iMiddle] / 2, iWids[iMiddle] + iGrowBy * 2, iHeis[iMiddle]);
				if (!TempRectIntersects (listRects, rect4))
				{
					listRects.Add (rect4);
					listScales.Add (iMiddle);
				}

				//try to make gap bigger by halving it
				IteratePoints (ref listScales, ref listRects, iWids, iHeis, iStart, iMiddle, iGrowBy);
				IteratePoints (ref listScales, ref listRects, iWids, iHeis, iMiddle, iEnd, iGrowBy);
			}

		}
		#endregion

		#region TempRectIntersects
		/// <summary>
		/// Rectangle.Intersect returns Rectangle.Empty when two rectangles do not overlap.
		/// Rectangles that only share an edge give a zero-width or zero-height result, which is not
		/// Empty unless it lies at the origin, so such rectangles usually count as overlapping.
		/// </summary>
		bool TempRectIntersects (List<System.Drawing.Rectangle> listRects, System.Drawing.Rectangle rectText)
		{
			foreach (System.Drawing.Rectangle i0 in listRects)
			{
				if (System.Drawing.Rectangle.Intersect (i0, rectText) != System.Drawing.Rectangle.Empty)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region FormatValueInternal
		/// <summary>
		/// Turns a stop value into label text. A subscribed FormatValue handler always takes
		/// precedence. Its float is widened to double and it also receives the owner's layer, and
		/// with several handlers the last one's return value is used.
		/// </summary>
		string FormatValueInternal (TileLayer.LayerType layerType, float fltValue)
		{
			if (m_evtFormatVal != null)
			{
				return m_evtFormatVal.Invoke (fltValue, m_ownerWBOptions.m_layerBase);
			}
			// Without a handler, the radar layer shows localized text at only five stops and
			// returns null everywhere else, and the overlap filter drops those null labels.
			if (layerType == TileLayer.LayerType.Radar)
			{
				//0, 7, 18, 24, 26
				if (fltValue == 0)
				{
					return (string)(LocalizedResources.Instance["FENTETO_LEGENDBOX_RADAR_MINIMAL"]);
				}
				else if (fltValue == 7)
				{
					return (string)(LocalizedResources.Instance["FENTETO_LEGENDBOX_RADAR_LOWMODERATE"]);
				}
				else if (fltValue == 18)
				{
					return (string)(LocalizedResources.Instance["FENTETO_LEGENDBOX_RADAR_HIGHMODERATE"]);
				}
				else if (fltValue == 24)
				{
					return (string)(LocalizedResources.Instance["FENTETO_LEGENDBOX_RADAR_LOWINTENSE"]);
				}
				else if (fltValue == 26)
				{
					return (string)(LocalizedResources.Instance["FENTETO_LEGENDBOX_RADAR_HIGHINTENSE"]);
				}
				else
				{
					return null;
				}
			}
			// Other layers use float.ToString(), which follows the current culture, so 29.5 may
			// show as "29,5".
			return fltValue.ToString ();
		}
		#endregion

		#endregion

		#region Rendering

		#region RenderDirect3D

		/// <summary>
		/// Draws through the renderer m_chart.m_rd. The banner is rebuilt only when the bitmap or
		/// the device image is missing, or when m_rd.QH reports true for the handle.
		/// ChildPropertyChanged disposes the bitmap, which forces a rebuild on the next call here.
		/// </summary>
		internal void RenderDirect3D ()
		{
			if (m_chart == null || m_chart.m_viewXY == null || m_offset == null || !m_bVisible)
				return;

			if (m_imageBanner == null || m_imageIdBanner == null || m_chart.m_rd.QH (m_imageIdBanner))
			{
				LightningChartUltimate.YC measureText = new LightningChartUltimate.YC (m_chart.m_rd.FJ);
				CreateBanner (measureText);
			}

			//get points
			int iW = m_rectBanner.Width;
			int iH = m_rectBanner.Height;
			// Box top-left in chart pixels, derived from the anchor corner, the offset, the
			// border, the shadow and the box size.
			PointInt point = m_chart.UXC (m_position, m_offset.m_iX, m_offset.m_iY, m_iBorderWidth, m_shadow, iW, iH);

			if (m_isDragging)
			{
				// While dragging, the position comes from the drag start plus the accumulated
				// offset instead of the anchor calculation.
				point = new PointInt (m_mouseItemDragStartPosition.X + m_mouseItemDragOffset.X, m_mouseItemDragStartPosition.Y + m_mouseItemDragOffset.Y);

				//calc relative position from view
				m_dragRelativeX = (float)m_rectTemp.X / (float)(m_chart.SZ - m_chart.m_viewXY.m_iMarginRight);
				// m_rectTemp is read here, before this frame's box-drawing call receives it by
				// ref, so it still holds the previous frame's rectangle. The fractions are taken
				// against the plot width or height minus the right or bottom margin. For example,
				// X = 300, SZ = 1000 and a right margin of 100 give 300 / 900 ≈ 0.333.
				m_dragRelativeY = (float)m_rectTemp.Y / (float)(m_chart.RZ - m_chart.m_viewXY.m_iMarginBottom);

				//check IsVertical Horizontal
				m_isVerticalDrag = m_rectTemp.X <= m_chart.m_viewXY.m_iMarginLeft;
				// These flags record whether the box is left of the left margin, right of the
				// plot's right edge, or vertically inside the plot. RenderGDI uses them to decide
				// which coordinates to restore from axis values.
				m_isHorizontalDrag = m_chart.SZ - m_chart.m_viewXY.m_iMarginRight <= m_rectTemp.X;
				m_isTopBottomDrag = (m_chart.m_viewXY.m_iMarginTop <= m_rectTemp.Y && m_rectTemp.Y <= m_chart.RZ - m_chart.m_viewXY.m_iMarginBottom);
			}

			int iX = point.X;
			int iY = point.Y;

			//calc values
			double dblVal0, dblVal1;
			// The first X and Y axes convert the box corner to axis values, stored in
			// m_pointDragValues, which RenderGDI uses to restore the drag position. The view must
			// have at least one axis of each kind.
			Axes.AxisX axisx = m_chart.m_viewXY.m_listXAxes[0];
			Axes.AxisY axisy = m_chart.m_viewXY.m_listYAxes[0];
			axisx.CoordToValue (iX, out dblVal0, false);
			axisy.CoordToValue (iY, out dblVal1);
			m_pointDragValues = new PointDouble2D (dblVal0, dblVal1);


			#region Backup colors
			// Hover highlighting changes the fill colours only for this draw. They are saved here
			// and restored right after the box is drawn, so the Fill object keeps the user's
			// colours.
			System.Drawing.Color colorFillColor = m_fill.m_color;
			System.Drawing.Color colorFillColorGradient = m_fill.m_colorGradient;

			if (m_mouseState != MouseOverState.Default)
			{
				if (m_mouseHighlight == MouseOverHighlight.Blink)
				{
					m_chart.QZ++;
					m_fill.m_color = ChartTools.CalcGradient (m_fill.m_color, m_chart.BZ, 50);
				}
				else if (m_mouseHighlight == MouseOverHighlight.Simple)
				{
					m_fill.m_color = ChartTools.MakeHueColor (m_fill.m_color);
					m_fill.m_colorGradient = ChartTools.MakeHueColor (m_fill.m_colorGradient);
				}
			}
			#endregion

			m_chart.m_rd.DG (false);
			// m_rectTemp is passed by ref, and afterwards it is what IsMouseOver and the drag
			// handlers read. The padding is 5 plus the border width.
			m_chart.VXC (iX, iY, iW, iH, 5 + m_iBorderWidth, ref m_rectTemp, m_shadow, m_iBorderWidth, m_colorBorder, m_fill);

			#region Restore colors
			m_fill.m_color = colorFillColor;
			m_fill.m_colorGradient = colorFillColorGradient;
			#endregion

			//draw gradient
			if (m_imageIdBanner != null && m_imageBanner != null)
			{
				// The bitmap is drawn at the box origin plus the bar offset. Its width and height
				// are passed reduced by one.
				m_chart.m_rd.UH (m_imageIdBanner, iX + m_pointBanner.X, iY + m_pointBanner.Y, m_imageBanner.Width - 1, m_imageBanner.Height - 1);
			}
			// Label points are relative to the box, so the box origin is added to each one. Labels
			// are drawn centred on their points with the value colour.
			for (int i = 0; i < m_listStrings.Count; i++)
			{
				if (m_listStrings[i] != null && m_listStrings[i].Length > 0)
				{
					System.Drawing.Point point1 = m_listPoints[i];
					if (m_fontValue.m_fontWinforms == null) m_fontValue.VLD ();
					m_chart.m_rd.IJ (m_listStrings[i], new PointFloat (iX + point1.X, iY + point1.Y), m_fontValue.m_fontWinforms, m_colorValue, Alignment.Center, Alignment.Center);
				}
			}

			if (m_strTitle != null && m_strTitle.Length > 0)
			{
				if (m_fontTitle.m_fontWinforms == null) m_fontTitle.VLD ();
				m_chart.m_rd.IJ (m_strTitle, new PointFloat (iX + m_pointTitle.X, iY + m_pointTitle.Y), m_fontTitle.m_fontWinforms, m_colorTitle, Alignment.Far, Alignment.Far);
			}
			if (m_strUnits != null && m_strUnits.Length > 0)
			{
				if (m_fontUnits.m_fontWinforms == null) m_fontUnits.VLD ();
				m_chart.m_rd.IJ (m_strUnits, new PointFloat (iX + m_pointUnits.X, iY + m_pointUnits.Y), m_fontUnits.m_fontWinforms, m_colorUnits, Alignment.Center, Alignment.Center);
			}
			m_chart.m_rd.SG (System.Drawing.Rectangle.Empty);
		}
		#endregion

		#region RenderGDI

		/// <summary>
		/// Unlike RenderDirect3D, this path keeps no cache. It disposes the bitmap, rebuilds the
		/// whole banner with this chart's text measurer, draws it and disposes it again at the end.
		/// </summary>
		internal void RenderGDI ()
		{
			if (m_chart == null || m_chart.m_viewXY == null || m_offset == null || !m_bVisible)
				return;

			DisposeImage ();

			LightningChartUltimate.YC measureText = new LightningChartUltimate.YC (m_chart.HY.WB);
			CreateBanner (measureText);

			//render
			//get points
			int iW = m_rectBanner.Width;
			int iH = m_rectBanner.Height;
			PointInt point = m_chart.UXC (m_position, m_offset.m_iX, m_offset.m_iY, m_iBorderWidth, m_shadow, iW, iH);

			if (m_isDragging)
			{
				// While dragging, the position is rebuilt from the relative fractions saved by
				// RenderDirect3D. For example, 0.333 × (1000 − 100) ≈ 300.
				float fltx0, flty0;
				Axes.AxisX axisx;
				Axes.AxisY axisy;

				//calc relative position from view
				fltx0 = m_dragRelativeX * (m_chart.SZ - m_chart.m_viewXY.m_iMarginRight);
				flty0 = m_dragRelativeY * (m_chart.RZ - m_chart.m_viewXY.m_iMarginBottom);

				//calc values
				if (m_pointDragValues.X != double.NaN)
				{
					axisx = m_chart.m_viewXY.m_listXAxes[0];
					axisy = m_chart.m_viewXY.m_listYAxes[0];

					// Inside the plot area, the saved axis values take precedence over the
					// fractions. X is restored only when the box is at neither horizontal edge,
					// and Y only when it lies vertically within the plot.
					if (!m_isVerticalDrag && !m_isHorizontalDrag && axisx != null)
					{
						fltx0 = axisx.ValueToCoord (m_pointDragValues.X);
					}
					if (m_isTopBottomDrag && axisy != null)
					{
						flty0 = axisy.ValueToCoord (m_pointDragValues.Y);
					}
				}

				point = new PointInt ((int)fltx0, (int)flty0);

			}

			int iX = point.X;
			int iY = point.Y;

			#region Backup colors
			System.Drawing.Color colorFillColor = m_fill.m_color;
			System.Drawing.Color colorFillColorGradient = m_fill.m_colorGradient;

			if (m_mouseState != MouseOverState.Default)
			{
				if (m_mouseHighlight == MouseOverHighlight.Blink)
				{
					m_chart.QZ++;
					m_fill.m_color = ChartTools.CalcGradient (m_fill.m_color, m_chart.BZ, 50);
				}
				else if (m_mouseHighlight == MouseOverHighlight.Simple)
				{
					m_fill.m_color = ChartTools.MakeHueColor (m_fill.m_color);
					m_fill.m_colorGradient = ChartTools.MakeHueColor (m_fill.m_colorGradient);
				}
			}
			#endregion
			
			// Same hover colour handling and box drawing as the Direct3D path. m_rectTemp is
			// filled by ref here as well.
			m_chart.KSC (iX, iY, iW, iH, 5 + m_iBorderWidth, ref m_rectTemp, m_shadow, m_iBorderWidth, m_colorBorder, m_fill);

			#region Restore colors
			m_fill.m_color = colorFillColor;
			m_fill.m_colorGradient = colorFillColorGradient;
			#endregion

			//draw gradient
			if (m_imageBanner != null)
			{
				m_chart.HY.B.DrawImage (m_imageBanner, iX + m_pointBanner.X, iY + m_pointBanner.Y);
			}
			// One brush per text colour. Each brush is disposed before the next one is created.
			SolidBrush brush = new SolidBrush (m_colorValue);
			for (int i = 0; i < m_listStrings.Count; i++)
			{
				if (m_listStrings[i] != null && m_listStrings[i].Length > 0)
				{
					System.Drawing.Point point1 = m_listPoints[i];
					if (m_fontValue.m_fontWinforms == null) m_fontValue.VLD ();
					// The stored points are label centres, so DrawString is given a centred format
					// to match the Direct3D output.
					using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
						m_chart.HY.B.DrawString (m_listStrings[i], m_fontValue.m_fontWinforms, brush, iX + point1.X, iY + point1.Y, format);
				}
			}

			brush.Dispose ();
			brush = new SolidBrush (m_colorTitle);
			if (m_strTitle != null && m_strTitle.Length > 0)
			{
				if (m_fontTitle.m_fontWinforms == null) m_fontTitle.VLD ();
				m_chart.HY.B.DrawString (m_strTitle, m_fontTitle.m_fontWinforms, brush, iX + m_pointTitle.X, iY + m_pointTitle.Y);
			}

			brush.Dispose ();
			brush = new SolidBrush (m_colorUnits);
			if (m_strUnits != null && m_strUnits.Length > 0)
			{
				if (m_fontUnits.m_fontWinforms == null) m_fontUnits.VLD ();
				m_chart.HY.B.DrawString (m_strUnits, m_fontUnits.m_fontWinforms, brush, iX + m_pointUnits.X, iY + m_pointUnits.Y);
			}
			brush.Dispose ();

			// Frees the bitmap built for this call, so nothing is kept between GDI frames.
			DisposeImage ();
		}
		#endregion

		#region Mouse

		#region IsMouseOver
		/// <summary>
		/// Hit test against the box rectangle from the last draw. Both edges are inclusive, so a
		/// point on Right or Bottom counts as over the box.
		/// </summary>
		public override bool IsMouseOver (int x, int y)
		{
			return (x >= m_rectTemp.X && x <= m_rectTemp.Right) && (y >= m_rectTemp.Y && y <= m_rectTemp.Bottom);
		}
		#endregion

		#region OnItemDragStart

		/// <summary>
		/// Records the box's current top-left as the drag start and zeroes the offset that
		/// RenderDirect3D adds to it while dragging.
		/// </summary>
		protected override void SetItemDragStartPosition ()
		{
			m_mouseItemDragStartPosition.X = m_rectTemp.Location.X;
			m_mouseItemDragStartPosition.Y = m_rectTemp.Location.Y;

			//nothing to drag and store
			m_mouseItemDragOffset.X = 0;
			m_mouseItemDragOffset.Y = 0;
		}
		#endregion

		#region OnItemDrag

		/// <summary>
		/// The x and y parameters are used only as fallback values. When axes are available, the
		/// drag values come from the box's last drawn corner, converted through the X and Y axes.
		/// </summary>
		protected override void SetItemDragPosition (int x, int y)
		{
			double dx = x, dy = y;
			m_isDragging = true;

			//get new drag values
			if (m_chart != null)
			{
				// The owner axes are used when set. Otherwise, in a ViewXY chart, the first X and
				// Y axes are used.
				Axes.AxisX axisx = m_ownerXY;
				Axes.AxisY axisy = m_ownerYX;
				if (m_chart.m_chartType == ChartType.ViewXY)
				{
					Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY viewxy = m_chart.m_viewXY;

					//get xy axis
					if (axisx == null)
					{
						axisx = viewxy.m_listXAxes[0];
					}
					if (axisy == null)
					{
						axisy = viewxy.m_listYAxes[0];
					}
				}

				if (axisx != null && axisy != null)
				{
					axisx.CoordToValue (m_rectTemp.X, out dx, false);
					axisy.CoordToValue (m_rectTemp.Y, out dy);
				}
			}

			m_pointDragValues = new PointDouble2D (dx, dy);

		}

		#endregion

		#endregion

		#region DisposeImage
		/// <summary>
		/// Disposes and clears the gradient bitmap. The device image handle is left alone, so
		/// RenderDirect3D can still notice the missing bitmap and rebuild.
		/// </summary>
		internal void DisposeImage ()
		{
			if (m_imageBanner != null)
			{
				m_imageBanner.Dispose ();
				m_imageBanner = null;
			}
		}
		#endregion

		#region DisposeImageId

		/// <summary>
		/// With a live renderer the handle is released through m_rd.KH and the field is cleared.
		/// Without one, the handle's own Dispose is called instead.
		/// </summary>
		void DisposeImageId ()
		{
			if (m_imageIdBanner == null)
				return;
			if (m_chart != null && m_chart.m_rd != null)
			{
				m_chart.m_rd.KH (m_imageIdBanner);
				m_imageIdBanner = null;
				return;
			}
			m_imageIdBanner.Dispose ();
		}
		#endregion

		#region Serialize
		/// <summary>
		/// Runs after deserialization. Passing this box as owner re-parents its sub-nodes without
		/// replacing m_ownerWBOptions, since SetSubNodeOwners skips that step when the owner is the
		/// box itself.
		/// </summary>
		[OnDeserialized ()]
		public void OnDeserialized (StreamingContext context)
		{
			SetSubNodeOwners (this);
		}
		#endregion

		#endregion

		#region PropertiesPublic

		#region General

		#region ChildPropertyChanged
		/// <summary>
		/// Any change in a child node, such as the fill, a font or the offset, invalidates the
		/// cached bitmap before the notification is passed on to the owner node.
		/// </summary>
		public override void ChildPropertyChanged (object relayer, object source, uint flags, string param)
		{
			//dirty buffer
			DisposeImage ();

			if (m_ownerNode != null)
				m_ownerNode.ChildPropertyChanged (relayer, source, flags, param);
		}

		#endregion

		#region SetSubNodeOwners

		/// <summary>
		/// Returns true when anything was re-parented: the base result, a change of FenteToOptions
		/// owner, or the shadow's own result.
		/// </summary>
		public override bool SetSubNodeOwners (IChartNode ownerNode)
		{
			bool b = base.SetSubNodeOwners (ownerNode);

			// If the owner passed in is not a FenteToOptions, m_ownerWBOptions becomes null
			// through the as cast. CreateBanner reads it without a check.
			if (m_ownerWBOptions != ownerNode && ownerNode != this)
			{
				m_ownerWBOptions = ownerNode as FenteToOptions;
				b = true;
			}
			if (m_shadow != null)
				b |= m_shadow.SetSubNodeOwners (this);

			return b;
		}

		#endregion

		#region ToString

		public override string ToString ()
		{
			return "";
		}
		#endregion

		#endregion

		#endregion

		#region Protected

		#region CreateInstanceCore
		protected override System.Windows.Freezable CreateInstanceCore ()
		{
			// This is the Freezable clone factory. It uses the parameterless constructor, so the
			// clone has no FenteToOptions owner until SetSubNodeOwners is called.
			return new FenteToLegendBox ();
		}
		#endregion

		#endregion

		#endregion

		/// <summary>
		/// Delegate for value formatting.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="layer">Tile layer.</param>
		/// <returns>Formatted value.</returns>
		[System.ComponentModel.Description ("Delegate for value formatting.")]
		public delegate string FormatValueEventHandler (double value, TileLayer layer);
	}
}
