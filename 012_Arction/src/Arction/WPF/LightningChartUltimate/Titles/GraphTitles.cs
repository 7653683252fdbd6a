using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Titles {
	/// <summary>
	/// Base class for titles.
	/// </summary>
	[Serializable]
	[Description("Base class for titles.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public abstract class TitleBase : MouseMoveItem, IDisposable {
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
		public static readonly DependencyProperty FontProperty = DependencyProperty.Register("Font", typeof(WPFFont), typeof(TitleBase), 
			new PropertyMetadata(null, FontChanged));
		[TypeConverter(typeof(WPFFontTypeConverter)), Description("Gets or sets title font. This is a dependency property.")]
		public WPFFont Font {
			get {
				return (WPFFont)GetValue(FontProperty);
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

		internal TextShadow m_shadow;
		internal bool m_bVisible = true;
		internal System.Drawing.Rectangle m_rectDraw = System.Drawing.Rectangle.Empty;
		internal System.Drawing.Color m_color = System.Drawing.Color.Black;
		internal string m_strTitleText = "Title";
		internal double m_dAngle;
			
		/// <summary>
		/// A value of -1 marks the ring radius as not computed. Font, angle and text changes set it
		/// back to -1.
		/// </summary>
		[NonSerialized]
		internal float m_fCachedFontRingRadius = -1;
		[NonSerialized]
		internal float m_fCachedHeight;
		[NonSerialized]
		internal System.Drawing.RectangleF m_cachedTextDrawRect = System.Drawing.RectangleF.Empty;

		internal WPFFont m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 12);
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
		/// Only subclass constructors call this, plus SetSubNodeOwners when the shadow is missing.
		/// It is virtual, so calls made from base code still run the most derived override, which
		/// creates fill, border and offset too.
		/// </summary>
		protected virtual void Construct() {
			CreateFont();
			CreateShadow();
        }

		protected virtual void CreateShadow() {
			m_shadow = new TextShadow(this);
			// The mirror field is assigned before SetCurrentValue, so the re-entered ShadowChanged
			// sees an equal value and returns without calling SetModified. Every Create method and
			// Construct relies on this ordering.
			this.SetCurrentValue(ShadowProperty, m_shadow);
        }

		protected virtual void CreateFont() {
			m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 12);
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
			base.Dispose();
			if(m_font != null) {
				m_font.Dispose();
				m_font = null;
			}
		}

		/// <summary>
		/// Assigning null does not leave the title without a shadow. A fresh default shadow is
		/// created and pushed back into the property.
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
			// Initializers of [NonSerialized] fields do not run on deserialization, so the ring
			// radius would read 0. It is reset to -1, the value meaning not yet measured, so it
			// will be recomputed.
			m_fCachedFontRingRadius = -1;
			// Deserialized sub-objects have no owner link. This re-attaches them, and it
			// constructs defaults if the shadow did not survive.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Returns if current mouse position is above object.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public override bool IsMouseOver(int x, int y) {
			// A rotated title is tested by turning the pointer about the centre of the unrotated
			// draw rectangle into that rectangle's frame, then doing the plain bounds check below.
			// For example, with rect (0,0,100,20) the centre is (50,10), and pointer (60,10)
			// becomes offset (10,0). A 90 degree turn maps that to (0,±10), which gives (50,0) or
			// (50,20), both on the edge and so a hit. At an angle of 0 this step is skipped.
			if(m_dAngle != 0) {
				float fCenterX = (m_rectDraw.Left + m_rectDraw.Right) / 2.0F;
				float fCenterY = (m_rectDraw.Top + m_rectDraw.Bottom) / 2.0F;

				PointFloat pt = new PointFloat(x - fCenterX, y - fCenterY);
				PointFloat rotPt = ChartTools.Rotate(pt, MathRoutines.DegreesAsRadians(m_dAngle));
				// The casts truncate toward zero, so a rotated hit can be off by up to one pixel
				// from the float position.
				x = (int)(rotPt.X + fCenterX);
				y = (int)(rotPt.Y + fCenterY);
            }
			// An empty draw rectangle never reports a hit. Both edges are inclusive, so a point on
			// the right or bottom border counts as over.
			if((m_rectDraw != System.Drawing.RectangleF.Empty) && (m_rectDraw.Left <= x && x <= m_rectDraw.Right) && (m_rectDraw.Top <= y && y <= m_rectDraw.Bottom)) {
				return true;
			}
			return false;
		}
		protected override void SetItemDragStartPosition() {
			base.SetItemDragStartPosition();
			// "Start" mouse is here ++++++++++++++++++++++++++++++++++++++++++++++++
			if(m_rectDraw != System.Drawing.Rectangle.Empty) {
				// The drag anchor is the left edge at the vertical middle. For rect
				// (10,20,100,31), offsetDiffX is 10 and offsetDiffY is 20 + 31/2 = 35 by integer
				// division.
				offsetDiffX = m_rectDraw.Left;
				offsetDiffY = m_rectDraw.Top + m_rectDraw.Height / 2;
			}
			// With both diffs at zero, the mouse start is taken to be the anchor itself rather
			// than wherever the pointer was pressed.
			mouseStartDiffX = 0; // Mouse "start" position is same as above
			mouseStartDiffY = 0;
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			bool bSet = base.SetSubNodeOwners(ownerNode);

			// A null shadow means the object was never constructed, so the whole object is built
			// here. The derived Construct also runs, which is why a subclass may find its border
			// already created after this call.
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

		internal static void OnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			bool newVal = (bool)e.NewValue;
			if(it.m_bVisible == newVal) {
				return;
			}
			it.m_bVisible = newVal;
			it.SetModified(1 << 16);
		}
		internal static void FontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			WPFFont newVal = (WPFFont)e.NewValue;
			// The same instance being assigned again is only re-owned. Disposing it here would
			// destroy the font that is still in use.
			if(newVal == it.m_font && it.m_font != null) {
				it.m_font.SetSubNodeOwners(it);
				return;
			}
			// The replaced font is disposed before the new one is stored, so the title holds
			// exactly one live font.
			if(it.m_font != null) {
				it.m_font.Dispose();
			}
			it.m_font = newVal;
			// A null font is replaced with the default. CreateFont then sets the property again,
			// which re-enters this callback and takes the early return above, so Font never stays
			// null.
			if(it.m_font == null) {
				it.CreateFont();
			}
			// Cached text measurements depend on the font, so both caches are cleared to force a
			// remeasure.
			it.m_cachedTextDrawRect = System.Drawing.Rectangle.Empty;
			it.m_fCachedFontRingRadius = -1;
			it.m_font.SetSubNodeOwners(it);
			it.SetModified(1 << 16);
		}
		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			// The mirror field holds a System.Drawing color, so the new value is converted first
			// to make the equality check meaningful.
			System.Drawing.Color newVal = ConversionRoutines.ToDrawingColor((Color)e.NewValue);
			if(it.m_color == newVal) {
				return;
			}
			it.m_color = newVal;
			it.SetModified(0);
		}
		internal static void ShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			TextShadow newVal = (TextShadow)e.NewValue;
			if(it.m_shadow == newVal) {
				return;
			}
			it.SetShadow(newVal);
			it.SetModified(0);
        }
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
		internal static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TitleBase it = (TitleBase)(object)d;
			string newVal = (string)e.NewValue;
			if(it.m_strTitleText == newVal) {
				return;
			}
			it.m_strTitleText = newVal;
			// The cached rectangle and ring radius are measured from the string, so a text change
			// clears them as well.
			it.m_cachedTextDrawRect = System.Drawing.Rectangle.Empty;
			it.m_fCachedFontRingRadius = -1;
			it.SetModified(1 << 4 | 1 << 16);
        }

		internal void SetDrawRectangle() {
			m_cachedDrawRect.X = m_rectDraw.X;
			m_cachedDrawRect.Y = m_rectDraw.Y;
			m_cachedDrawRect.Width = m_rectDraw.Width;
			m_cachedDrawRect.Height = m_rectDraw.Height;
			// The rectangle is empty only when both width and height are zero. A 0 x 5 rectangle
			// is not empty.
			m_cachedDrawRect.IsEmpty = m_rectDraw.Width == 0 && m_rectDraw.Height == 0;
			this.SetCurrentValue(DrawRectangleProperty, m_cachedDrawRect);
		}
	}

	/// <summary>
	/// Axis title. Shows text for axis.
	/// </summary>
	[Serializable]
	[Description("Axis title. Shows text for axis.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class BorderedFilledTitle : TitleBase {
		/// <summary>
		/// Gets or sets border around the object. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderProperty = DependencyProperty.Register("Border", typeof(Border), typeof(BorderedFilledTitle),
			new PropertyMetadata(null, BorderChanged));
		[Description("Gets or sets border around the object. This is a dependency property.")]
		public Border Border {
			get {
				return (Border)GetValue(BorderProperty);
			}
			set {
				SetValue(BorderProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets fill. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Fill), typeof(BorderedFilledTitle),
			new PropertyMetadata(null, FillChanged));
		[Description("Gets or sets fill. This is a dependency property.")]
		public Fill Fill {
			get {
				return (Fill)GetValue(FillProperty);
			}
			set {
				SetValue(FillProperty, value);
			}
		}

		internal Border m_border;
		internal Fill m_fill;
		[NonSerialized]
		internal int m_DFWidth;
		[NonSerialized]
		internal int m_DFHeight;

		/// <summary>
		/// Construct is called here and not in TitleBase. Through virtual dispatch it also builds
		/// the PolygonSeriesTitle defaults, so derived constructors must not call it again.
		/// </summary>
		public BorderedFilledTitle() : base() {
			Construct();
		}

		public BorderedFilledTitle(IChartNode owner) : base(owner) {
			Construct();
		}

		internal static void BorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			BorderedFilledTitle it = (BorderedFilledTitle)(object)d;
			Border newVal = (Border)e.NewValue;
			if(it.m_border == newVal) {
				return;
			}
			it.SetBorder(newVal);
			it.SetModified(0);
		}
		internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			BorderedFilledTitle it = (BorderedFilledTitle)(object)d;
			Fill newVal = (Fill)e.NewValue;
			if(it.m_fill == newVal) {
				return;
			}
			it.SetFill(newVal);
			it.SetModified(0);
		}

		protected override Freezable CreateInstanceCore() {
			return new BorderedFilledTitle();
		}

		~BorderedFilledTitle() {
			Dispose();
		}

		/// <summary>
		/// Dispose managed resources.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			if(m_fill != null) {
				m_fill.Dispose();
				m_fill = null;
			}
		}

		protected override void Construct() {
			base.Construct();
			CreateFill();
			CreateBorder();
		}

		protected virtual void CreateFill() {
			m_fill = new Fill(this);
			// The default fill is semi-transparent white to gray, with alpha 120 of 255, at 270
			// degrees. Its style is None, so nothing is drawn until the style changes.
			m_fill.m_color = System.Drawing.Color.FromArgb(120, System.Drawing.Color.White);
			m_fill.m_colorGradient = System.Drawing.Color.FromArgb(120, System.Drawing.Color.Gray);
			m_fill.m_dGradientDirection = 270;
			m_fill.m_enumStyle = RectFillStyle.None;

			// The Fill fields and dependency properties are set to the same values, so both views
			// of the fill agree from the start.
			m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ToMediaColor(m_fill.m_color));
			m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ToMediaColor(m_fill.m_colorGradient));
			m_fill.SetCurrentValue(Fill.GradientDirectionProperty, m_fill.m_dGradientDirection);
			m_fill.SetCurrentValue(Fill.StyleProperty, m_fill.m_enumStyle);
			this.SetCurrentValue(BorderedFilledTitle.FillProperty, m_fill);
		}

		protected virtual void CreateBorder() {
			m_border = new Border(this);
			// The border is hidden by default. Width and colors are preset so that changing only
			// the style shows a 3-pixel silver-to-black border.
			m_border.m_style = BorderType.None;
			m_border.m_fWidth = 3;
			m_border.m_color1 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Silver);
			m_border.m_color2 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Black);
			
			m_border.SetCurrentValue(Border.StyleProperty, m_border.m_style);
			m_border.SetCurrentValue(Border.WidthProperty, m_border.m_fWidth);
			m_border.SetCurrentValue(Border.Color1Property, ConversionRoutines.ToMediaColor(m_border.m_color1));
			m_border.SetCurrentValue(Border.Color2Property, ConversionRoutines.ToMediaColor(m_border.m_color2));
			this.SetCurrentValue(BorderedFilledTitle.BorderProperty, m_border);
		}

		void SetBorder(Border val) {
			m_border = val;
			if(m_border != null) {
				m_border.SetSubNodeOwners(this);
			} else {
				CreateBorder();
			}
		}
		void SetFill(Fill val) {
			// The previous fill is disposed on replacement. A null value gets a fresh default
			// fill, so Fill is never left null.
			if(m_fill != null) {
				m_fill.Dispose();
			}
			m_fill = val;
			if(m_fill != null) {
				m_fill.SetSubNodeOwners(this);
			} else {
				CreateFill();
			}
		}

		protected override void SetItemDragStartPosition() {
			base.SetItemDragStartPosition();

			// This replaces the base anchor. The offset becomes the pressed point, and
			// m_DFWidth/m_DFHeight keep the distance from that point to the rectangle centre. For
			// X=10, Width=100 and mouseStartX=40, the centre is 60 and m_DFWidth is 20.
			offsetDiffX = mouseStartX;
			offsetDiffY = mouseStartY;
			m_DFWidth = (int)(m_rectDraw.X + m_rectDraw.Width/2f) - mouseStartX;
			m_DFHeight = (int)(m_rectDraw.Y + m_rectDraw.Height/2f) - mouseStartY;
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			bool bSet = base.SetSubNodeOwners(ownerNode);

			// Reached only when the shadow existed but the border was null, because a null shadow
			// already made the base call run the full Construct.
			if(m_border == null) {
				Construct();
				bSet = true;
			} else {
				bSet |= m_border.SetSubNodeOwners(this);
				// The fill is re-owned only when the border existed. After Construct, the new fill
				// already has this title as owner.
				if(m_fill != null) {
					bSet |= m_fill.SetSubNodeOwners(this);
				}
			}
			return bSet;
		}
	}

	/// <summary>
	/// Polygon series title class.
	/// </summary>
	[Serializable]
	[Description("Polygon series title class.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class PolygonSeriesTitle : BorderedFilledTitle {
		/// <summary>
		/// Gets or sets vertical alignment within Y axis. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty VerticalAlignProperty = DependencyProperty.Register("VerticalAlign", typeof(Titles.PolygonTitleAlignmentVertical), typeof(PolygonSeriesTitle),
			new PropertyMetadata(PolygonTitleAlignmentVertical.CenterOfGravity, VerticalAlignChanged));
		[Description("Gets or sets vertical alignment within Y axis. This is a dependency property."), DefaultValue(PolygonTitleAlignmentVertical.CenterOfGravity)]
		public PolygonTitleAlignmentVertical VerticalAlign {
			get {
				return (PolygonTitleAlignmentVertical)GetValue(VerticalAlignProperty);
			}
			set {
				SetValue(VerticalAlignProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets horizontal alignment within X axis. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty HorizontalAlignProperty = DependencyProperty.Register("HorizontalAlign", typeof(Titles.PolygonTitleAlignmentHorizontal), typeof(PolygonSeriesTitle),
			new PropertyMetadata(PolygonTitleAlignmentHorizontal.CenterOfGravity, HorizontalAlignChanged));
		[Description("Gets or sets horizontal alignment within X axis. This is a dependency property."), DefaultValue(Titles.PolygonTitleAlignmentHorizontal.CenterOfGravity)]
		public PolygonTitleAlignmentHorizontal HorizontalAlign {
			get {
				return (PolygonTitleAlignmentHorizontal)GetValue(HorizontalAlignProperty);
			}
			set {
				SetValue(HorizontalAlignProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets offset of its aligned position. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(PointIntXY), typeof(PolygonSeriesTitle),
			new PropertyMetadata(null, OffsetChanged));
		[Description("Gets or sets offset of its aligned position. This is a dependency property.")]
		public PointIntXY Offset {
			get {
				return (PointIntXY)GetValue(OffsetProperty);
			}
			set {
				SetValue(OffsetProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if limits text inside graph margins area. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty LimitInsideGraphMarginsProperty = DependencyProperty.Register("LimitInsideGraphMargins", typeof(bool), typeof(PolygonSeriesTitle),
			new PropertyMetadata(false, LimitInsideGraphMarginsChanged));
		[Description("Gets or sets if limits text inside graph margins area. This is a dependency property."), DefaultValue(false)]
		public bool LimitInsideGraphMargins {
			get {
				return (bool)GetValue(LimitInsideGraphMarginsProperty);
			}
			set {
				SetValue(LimitInsideGraphMarginsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if place title automatically on chart near the series data. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty AutoPlacementProperty = DependencyProperty.Register("AutoPlacement", typeof(bool), typeof(PolygonSeriesTitle),
			new PropertyMetadata(false, AutoPlacementChanged));
		[Description("Gets or sets if place title automatically on chart near the series data. This is a dependency property."), DefaultValue(false)]
		public bool AutoPlacement {
			get {
				return (bool)GetValue(AutoPlacementProperty);
			}
			set {
				SetValue(AutoPlacementProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title. This is a dependency property.
		/// </summary>
		public static readonly DependencyProperty LockAutoPositionProperty = DependencyProperty.Register("LockAutoPosition", typeof(bool), typeof(PolygonSeriesTitle),
			new PropertyMetadata(false, LockAutoPositionChanged));
		[Description("Gets or sets if lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title. This is a dependency property."), DefaultValue(false)]
		public bool LockAutoPosition {
			get {
				return (bool)GetValue(LockAutoPositionProperty);
			}
			set {
				SetValue(LockAutoPositionProperty, value);
			}
		}

		internal PolygonTitleAlignmentVertical m_enumVertAlign = PolygonTitleAlignmentVertical.CenterOfGravity;
		internal PolygonTitleAlignmentHorizontal m_enumHorizAlign = PolygonTitleAlignmentHorizontal.CenterOfGravity;

		[NonSerialized]
		internal System.Drawing.Font m_cachedDrawingFont;
		internal PointIntXY m_offset;
		internal bool m_bLimitInsideGraphMargins;
		internal bool m_bAutoPlacement;
		internal bool m_bLockAutoPosition;
		[NonSerialized]
		internal PointIntPD m_offsetIntPD;

		static PolygonSeriesTitle() {
			// For this class Visible defaults to false and affects rendering, while the base
			// default is true. Construct also sets m_bVisible to false, so the mirror field
			// matches the default.
			VisibleProperty.OverrideMetadata(typeof(PolygonSeriesTitle), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender,
				OnVisibleChanged));
		}
			
		/// <summary>
		/// Construct already ran from the BorderedFilledTitle constructor and reached the override
		/// in this class.
		/// </summary>
		public PolygonSeriesTitle() : base() { }
		public PolygonSeriesTitle(IChartNode owner) : base(owner) { }

		internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			PolygonTitleAlignmentVertical newVal = (PolygonTitleAlignmentVertical)e.NewValue;
			if(it.m_enumVertAlign == newVal) {
				return;
			}
			it.m_enumVertAlign = newVal;
			it.SetModified(0);
		}
		internal static void HorizontalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			PolygonTitleAlignmentHorizontal newVal = (PolygonTitleAlignmentHorizontal)e.NewValue;
			if(it.m_enumHorizAlign == newVal) {
				return;
			}
			it.m_enumHorizAlign = newVal;
			it.SetModified(0);
		}
		internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			PointIntXY newVal = (PointIntXY)e.NewValue;
			if(it.m_offset == newVal) {
				return;
			}
			it.SetOffset(newVal);
			it.SetModified(0);
		}
		internal static void LimitInsideGraphMarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			bool newVal = (bool)e.NewValue;
			if(it.m_bLimitInsideGraphMargins == newVal) {
				return;
			}
			it.m_bLimitInsideGraphMargins = newVal;
			it.SetModified(0);
		}
		internal static void AutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			bool newVal = (bool)e.NewValue;
			if(it.m_bAutoPlacement == newVal) {
				return;
			}
			it.m_bAutoPlacement = newVal;
			it.SetModified(1);
		}
		internal static void LockAutoPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PolygonSeriesTitle it = (PolygonSeriesTitle)(object)d;
			bool newVal = (bool)e.NewValue;
			if(it.m_bLockAutoPosition == newVal) {
				return;
			}
			it.SetLockAutoPosition(newVal);
			it.SetModified(0);
        }

		protected override Freezable CreateInstanceCore() {
			return new PolygonSeriesTitle();
		}

		protected override void Construct() {
			base.Construct();
			// Mirror fields are set before the SetCurrentValue calls, so the change callbacks
			// return early and nothing is marked modified during construction.
			m_bVisible = false;
			m_strTitleText = "Untitled";
			m_dAngle = 0;
			m_color = System.Drawing.Color.Red;
			CreateOffset();

			this.SetCurrentValue(PolygonSeriesTitle.VisibleProperty, false);
			this.SetCurrentValue(PolygonSeriesTitle.TextProperty, m_strTitleText);
			this.SetCurrentValue(PolygonSeriesTitle.AngleProperty, m_dAngle);
			this.SetCurrentValue(PolygonSeriesTitle.ColorProperty, ConversionRoutines.ToMediaColor(m_color));
		}

		void CreateOffset() {
			m_offset = new PointIntXY(this, 0, 0);
			this.SetCurrentValue(PolygonSeriesTitle.OffsetProperty, m_offset);
        }

		protected override void CreateFont() {

			m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
			m_font.SetSubNodeOwners(this);
			this.SetCurrentValue(PolygonSeriesTitle.FontProperty, m_font);
		}

		protected override void CreateShadow() {
			base.CreateShadow();
			// The polygon title shadow defaults to a drop shadow at alpha 200, offset one pixel
			// right and one down.
			m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
			m_shadow.m_style = TextShadowStyle.DropShadow;
			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;

			m_shadow.SetCurrentValue(TextShadow.DropColorProperty, ConversionRoutines.ToMediaColor(m_shadow.m_color));
			m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_shadow.m_style);
			m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_shadow.m_offset.m_iX);
			m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_shadow.m_offset.m_iY);
		}

		void SetOffset(PointIntXY val) {
			m_offset = val;
			if(m_offset != null) {
				m_offset.SetSubNodeOwners(this);
			} else {
				CreateOffset();
			}
		}

		void SetLockAutoPosition(bool val) {
			m_bLockAutoPosition = val;
			// Locking pins the drag state to the current rectangle centre, with zero diffs, so a
			// later drag starts from where the title is drawn. For rect (100,40,60,20) the centre
			// is (130,50).
			if(m_bLockAutoPosition) {
				// Automatic location calculation causes "false impression of setting title location" with setting mouse drag position.
				m_DFWidth = 0;
				m_DFHeight = 0;
				mouseStartDiffX = 0;
				mouseStartDiffY = 0;
				mouseStartX = m_rectDraw.X + m_rectDraw.Width / 2;
				mouseStartY = m_rectDraw.Y + m_rectDraw.Height / 2;

				offsetDiffX = mouseStartX;
				offsetDiffY = mouseStartY;

				SetItemDragPosition((int)(m_rectDraw.X + m_rectDraw.Width / 2f), (int)(m_rectDraw.Y + m_rectDraw.Height / 2f));
			} else {
				// Unlocking drops the user-set flag and resets the stored data point to NaN, which
				// hands placement back to the automatic routine.
				m_bPositionUserSet = false;
				m_isPresentDataPt = new PointDouble2D(Double.NaN, Double.NaN);
			}
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			// Any exception during re-owning is swallowed and reported as false, meaning nothing
			// was set.
			try {
				bool bSet = base.SetSubNodeOwners(ownerNode);

				if(m_offset != null) {
					bSet |= m_offset.SetSubNodeOwners(this);
				}
				if(m_font != null) {
					bSet |= m_font.SetSubNodeOwners(this);
				}
				return bSet;
			} catch {
				return false;
			}
		}
	}
}
