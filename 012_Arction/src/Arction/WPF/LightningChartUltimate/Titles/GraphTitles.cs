/*
 * Holds the shared state of chart titles: text, font, color, shadow, rotation angle, visibility
 * and draw rectangle. Each dependency property has a change callback that copies the new value
 * into an internal m_ field, clears cached text measurements where needed and calls SetModified
 * with a flag. m_rectDraw is the pixel rectangle that hit testing and drag start read, and
 * SetDrawRectangle publishes it through the read-only DrawRectangle property. Font and shadow are
 * owned sub-nodes: Construct creates them when the shadow is missing, SetSubNodeOwners re-links
 * them to this title, and the font is disposed when replaced or on Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Titles {
	/// <summary>
	/// Base class for titles.
	/// </summary>
	[Serializable]
	[Description("Base class for titles.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public abstract partial class TitleBase : MouseMoveItem, IDisposable {
		// Written from the callers: dragging offsets from the title and from the press point.
		internal int offsetDiffX;
		internal int offsetDiffY;
		internal int mouseStartDiffX;
		internal int mouseStartDiffY;

		/// <summary>
		/// Gets or sets if title is visible or not. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(TitleBase),
			new PropertyMetadata(true, OnVisibleChanged));
		[Description("Gets or sets if title is visible or not. This is a dependency property."), DefaultValue(true)]
		public bool Visible {
			get {
				return (bool)GetValue(VisibleProperty);
			}
			set {
				SetValue(VisibleProperty, value);
			}
		}
			
		/// <summary>
		/// Gets or sets title font. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty FontProperty = DependencyProperty.Register("Font", typeof(WpfFont), typeof(TitleBase), 
			new PropertyMetadata(null, FontChanged));
		[TypeConverter(typeof(WPFFontTypeConverter)), Description("Gets or sets title font. This is a dependency property.")]
		public WpfFont Font {
			get {
				return (WpfFont)GetValue(FontProperty);
			}
			set {
				SetValue(FontProperty, value);
			}
		}

		/// <summary>
		/// Gets title draw rectangle. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty DrawRectangleProperty = DependencyProperty.Register("DrawRectangle", typeof(RectangleXY), typeof(TitleBase), 
			new PropertyMetadata(new RectangleXY(), ReadOnlyChanged));
		[Description("Gets title draw rectangle. This is a dependency property.")]
		public RectangleXY DrawRectangle {
			get {
				return (RectangleXY)GetValue(DrawRectangleProperty);
			}
		}

		/// <summary>
		/// Gets or sets color. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(TitleBase), 
			new PropertyMetadata(Colors.Black, ColorChanged));
		[Description("Gets or sets color. This is a dependency property."), DefaultValue(typeof(Color), "Black")]
		public Color Color {
			get {
				return (Color)GetValue(ColorProperty);
			}
			set {
				SetValue(ColorProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets shadow below the text. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowProperty = DependencyProperty.Register("Shadow", typeof(TextShadow), typeof(TitleBase), 
			new PropertyMetadata(null, ShadowChanged));
		[Description("Gets or sets shadow below the text. This is a dependency property.")]
		public TextShadow Shadow {
			get {
				return (TextShadow)GetValue(ShadowProperty);
			}
			set {
				SetValue(ShadowProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets text rotation angle, in degrees. The rotation is applied around text center point. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(TitleBase), 
			new PropertyMetadata(0.0, AngleChanged));
		[DefaultValue(typeof(double), "0"), Description("Gets or sets text rotation angle, in degrees. The rotation is applied around text center point. This is a dependency property.")]
		public double Angle {
			get {
				return (double)GetValue(AngleProperty);
			}
			set {
				SetValue(AngleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets title text. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TitleBase), 
			new PropertyMetadata("Title", TextChanged));
		[DefaultValue("Title"), Description("Gets or sets title text. This is a dependency property.")]
		public string Text {
			get {
				return (string)GetValue(TextProperty);
			}
			set {
				SetValue(TextProperty, value);
			}
		}

		/// <summary>
		/// These m_ fields mirror the dependency property values so each callback can compare
		/// against them and skip unchanged sets; their initial values match the registered defaults
		/// (true, Black, "Title", 0).
		/// </summary>
		internal TextShadow m_shadow;
		internal bool m_bVisible = true;
		internal System.Drawing.Rectangle m_rectDraw = System.Drawing.Rectangle.Empty;
		internal System.Drawing.Color m_color = System.Drawing.Color.Black;
		internal string m_strTitleText = "Title";
		internal double m_dAngle;
			
		/// <summary>
		/// -1 means the ring radius has not been computed; the font, angle and text callbacks and
		/// OnDeserialized reset it to -1.
		/// </summary>
		[NonSerialized]
		internal float m_fCachedFontRingRadius = -1;
		[NonSerialized]
		internal float m_fCachedHeight;
		[NonSerialized]
		internal System.Drawing.RectangleF m_cachedTextDrawRect = System.Drawing.RectangleF.Empty;

		internal WpfFont m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
		[NonSerialized]
		internal RectangleXY m_cachedDrawRect = new RectangleXY();

		/// <summary>
		/// Empty constructor
		/// </summary>
		public TitleBase() : base() { }
		/// <summary>
		/// Specify owner IChartNode.
		/// </summary>
		public TitleBase(IChartNode owner) : base(owner) { }

		/// <summary>
		/// Called from SetSubNodeOwners whenever no shadow exists, which also covers a freshly
		/// constructed or deserialized title.
		/// </summary>
		protected virtual void Construct() {
			CreateFont();
			CreateShadow();
        }

		/// <summary>
		/// m_shadow is assigned before SetCurrentValue, so the nested ShadowChanged call sees the
		/// same instance and returns without calling SetModified.
		/// </summary>
		protected virtual void CreateShadow() {
			m_shadow = new TextShadow(this);
			this.SetCurrentValue(ShadowProperty, m_shadow);
        }

		/// <summary>
		/// m_font is assigned before SetCurrentValue, so the nested FontChanged sees newVal ==
		/// m_font and only re-links owners instead of disposing the font it was just given.
		/// </summary>
		protected virtual void CreateFont() {
			m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
			m_font.SetSubNodeOwners(this);
			this.SetCurrentValue(TitleBase.FontProperty, m_font);
		}

		~TitleBase() {
			Dispose();
		}

		/// <summary>
		/// Dispose managed resources.
		/// </summary>
		public override void Dispose() {
			// m_font is set to null after disposing so a second call, for example from the
			// finalizer, does not dispose it again.
			base.Dispose();
			if(m_font != null) {
				m_font.Dispose();
				m_font = null;
			}
		}

		/// <summary>
		/// A null shadow is never kept: CreateShadow builds a new one and writes it back into
		/// ShadowProperty.
		/// </summary>
		void SetShadow(TextShadow val) {
			m_shadow = val;
			if(m_shadow != null) {
				m_shadow.SetSubNodeOwners(this);
			} else {
				CreateShadow();
			}
		}

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
			// Cached fields are NonSerialized and so come back as 0 rather than -1; the radius is
			// reset, and SetSubNodeOwners rebuilds font and shadow if the shadow was not restored.
			m_fCachedFontRingRadius = -1;
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Returns if current mouse position is above object.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public override bool IsMouseOver(int x, int y) {
			// For a rotated title the point is moved relative to the rectangle center, rotated
			// through ChartTools.Rotate by Angle and moved back, then tested against the
			// axis-aligned m_rectDraw. Example: rect (10,20)-(30,40) has center (20,30), so point
			// (25,30) becomes offset (5,0) before rotation.
			if(m_dAngle != 0) {
				float fCenterX = (m_rectDraw.Left + m_rectDraw.Right) / 2.0F;
				float fCenterY = (m_rectDraw.Top + m_rectDraw.Bottom) / 2.0F;

				PointFloat pt = new PointFloat(x - fCenterX, y - fCenterY);
				PointFloat rotPt = ChartTools.Rotate(pt, MathRoutines.DegreesAsRadians(m_dAngle));
				x = (int)(rotPt.X + fCenterX);
				y = (int)(rotPt.Y + fCenterY);
            }
			// Bounds are inclusive on all four edges, and an empty rectangle never reports a hit.
			if((m_rectDraw != System.Drawing.RectangleF.Empty) && (m_rectDraw.Left <= x && x <= m_rectDraw.Right) && (m_rectDraw.Top <= y && y <= m_rectDraw.Bottom)) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// The drag offset is the left edge at the vertical middle of the title; with an empty
		/// rectangle the offsets keep their previous values.
		/// </summary>
		protected override void SetItemDragStartPosition() {
			base.SetItemDragStartPosition();
			// "Start" mouse is here ++++++++++++++++++++++++++++++++++++++++++++++++
			if(m_rectDraw != System.Drawing.Rectangle.Empty) {
				offsetDiffX = m_rectDraw.Left;
				offsetDiffY = m_rectDraw.Top + m_rectDraw.Height / 2;
			}
			mouseStartDiffX = 0; // Mouse "start" position is same as above
			mouseStartDiffY = 0;
		}

		/// <summary>
		/// Returns true if any owner link was set here, in the base class, the shadow or the font;
		/// building the missing parts through Construct always counts as a change.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			bool bSet = base.SetSubNodeOwners(ownerNode);

			if(m_shadow == null) {
				Construct();
				bSet = true;
			} else {
				bSet |= m_shadow.SetSubNodeOwners(this);
			}
			if(m_font != null) {
				bSet |= m_font.SetSubNodeOwners(this);
			}

			return bSet;
		}

		/// <summary>
		/// Only a real change of visibility reaches SetModified, with flag 1 &lt;&lt; 16.
		/// </summary>
		internal static void OnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			bool newVal = (bool)e.NewValue;
			if(it.m_bVisible == newVal) {
				return;
			}
			it.m_bVisible = newVal;
			it.SetModified(1 << 16);
		}
		/// <summary>
		/// Assigning the current font instance only re-links its owner. Otherwise the old font is
		/// disposed and a null value is replaced by a default font through CreateFont. Cached text
		/// rectangle and ring radius are cleared because both depend on the font.
		/// </summary>
		internal static void FontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			WpfFont newVal = (WpfFont)e.NewValue;
			if(newVal == it.m_font && it.m_font != null) {
				it.m_font.SetSubNodeOwners(it);
				return;
			}
			if(it.m_font != null) {
				it.m_font.Dispose();
			}
			it.m_font = newVal;
			if(it.m_font == null) {
				it.CreateFont();
			}
			it.m_cachedTextDrawRect = System.Drawing.Rectangle.Empty;
			it.m_fCachedFontRingRadius = -1;
			it.m_font.SetSubNodeOwners(it);
			it.SetModified(1 << 16);
		}
		/// <summary>
		/// The WPF color is converted to System.Drawing color before comparing, and SetModified
		/// receives 0 rather than a flag bit.
		/// </summary>
		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			System.Drawing.Color newVal = ConversionRoutines.ToDrawingColor((Color)e.NewValue);
			if(it.m_color == newVal) {
				return;
			}
			it.m_color = newVal;
			it.SetModified(0);
		}
		/// <summary>
		/// Compares by reference, so assigning the same shadow instance does nothing.
		/// </summary>
		internal static void ShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			TextShadow newVal = (TextShadow)e.NewValue;
			if(it.m_shadow == newVal) {
				return;
			}
			it.SetShadow(newVal);
			it.SetModified(0);
        }
		/// <summary>
		/// Only the ring radius is reset here; m_cachedTextDrawRect is kept.
		/// </summary>
		internal static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			double newVal = (double)e.NewValue;
			if(it.m_dAngle == newVal) {
				return;
			}
			it.m_dAngle = newVal;
			it.m_fCachedFontRingRadius = -1;
			it.SetModified(1 << 16); // This is needed to update PolygonSeries title visibility in TestDataAvailability.
		}
		/// <summary>
		/// Both text caches are cleared, and the flags combine to 16 | 65536 = 65552.
		/// </summary>
		internal static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			string newVal = (string)e.NewValue;
			if(it.m_strTitleText == newVal) {
				return;
			}
			it.m_strTitleText = newVal;
			it.m_cachedTextDrawRect = System.Drawing.Rectangle.Empty;
			it.m_fCachedFontRingRadius = -1;
			it.SetModified(1 << 4 | 1 << 16);
        }

		/// <summary>
		/// Copies the drawing rectangle field by field into m_cachedDrawRect; IsEmpty is true only
		/// when both width and height are 0, so a 0 x 5 rectangle is not empty.
		/// </summary>
		internal void SetDrawRectangle() {
			m_cachedDrawRect.X = m_rectDraw.X;
			m_cachedDrawRect.Y = m_rectDraw.Y;
			m_cachedDrawRect.Width = m_rectDraw.Width;
			m_cachedDrawRect.Height = m_rectDraw.Height;
			m_cachedDrawRect.IsEmpty = m_rectDraw.Width == 0 && m_rectDraw.Height == 0;
			this.SetCurrentValue(DrawRectangleProperty, m_cachedDrawRect);
		}
	}
}
