/*
 * Holds the style of a chart point shape as a WPF Freezable node, and keeps each setting twice:
 * once as a dependency property for binding and once as an internal System.Drawing-typed field
 * that the drawing side reads. Each property-changed callback converts the new value, returns
 * early if the field already holds it, stores it and calls UpdateCurrentStateSafeChange(0).
 * Internal setters push field values back with SetCurrentValue, which re-enters those callbacks
 * and is stopped by the same equality checks. A bitmap shape normalises its image to 32bpp ARGB,
 * tracks whether this object owns that image and must dispose it, and can size the point from the
 * image dimensions. Cached image attributes are referenced by two hash fields, where a negative
 * value means nothing is cached; they are released when the image or alpha level changes, on
 * dispose, and reset after deserialization.
 */
using System;
using Arction.RenderingDefinitions;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.BindableCharting.TypeConverters;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using WpfMedia3D = System.Windows.Media;
using WinFormsImage = System.Drawing.Image;
using WpfColor = System.Windows.Media.Color;
using WinFormsColor = System.Drawing.Color;
using System.Xml.Serialization;

namespace Arction.Wpf.BindableCharting
{
    [Serializable]
    [Description("Shape style.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class PointShapeStyleBase<SHAPE>:ChartNode
    {
        #region --- Private fields ---

        /// <summary>
        /// Sequence number of this instance, copied from the static counter by the owner-only
        /// constructor. The full-argument constructor chains straight to the base constructor, so
        /// instances made through it keep 0 and do not advance the counter.
        /// </summary>
        internal int m_iItemIndex = 0;
        /// <summary>
        /// Instance counter shared by every instance of one closed generic type. Statics in a
        /// generic class exist per type argument, so PointShapeStyleBase&lt;Shape&gt; and
        /// PointShapeStyleBase&lt;SeriesMarkerPointShape&gt; each count separately.
        /// </summary>
        internal static int iIndex = 0;

        /// <summary>
        /// Width and height of the point. The initial 5 matches the WidthProperty and
        /// HeightProperty metadata defaults, so field and property agree before anything is set.
        /// With a bitmap shape and m_bUseImageSize on, both are overwritten with the image's pixel
        /// size.
        /// </summary>
        internal float m_fWidth = 5F;
        internal float m_fHeight = 5F;

        /// <summary>
        /// The three fill colors, kept in System.Drawing form for drawing. They mirror Color1,
        /// Color2 and Color3 and start at the same White, Gray and Black as those properties'
        /// defaults.
        /// </summary>
        internal System.Drawing.Color m_color1 = System.Drawing.Color.White;
        internal System.Drawing.Color m_color2 = System.Drawing.Color.Gray;
        internal System.Drawing.Color m_color3 = System.Drawing.Color.Black;

        /// <summary>
        /// Rotation angle mirrored from Angle. It starts at 0, matching the AngleProperty default.
        /// </summary>
        internal float m_fAngle = 0;

        internal Direction m_enumLinearGradientDirection = Direction.Down;
        internal GradientFillPoint m_enumGradientFill = GradientFillPoint.Edge;

        /// <summary>
        /// Border color mirrored from BorderColor. Black with alpha 128 gives the same ARGB as the
        /// property default FromArgb(128, 0, 0, 0). The border width of 0 is both the starting
        /// value and the lower bound that BorderWidthCoerceValue enforces.
        /// </summary>
        internal System.Drawing.Color m_colorBorder = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
        internal float m_fBorderWidth = 0;

        /// <summary>
        /// Body thickness mirrored from BodyThickness. It starts at 1, and coercion keeps it at 0
        /// or above.
        /// </summary>
        internal float m_fBodyThickness = 1;

        /// <summary>
        /// Current shape. It starts as default(SHAPE), the enum's zero value, until _init or
        /// SetShapeSafe sets it. CheckIfImageUsed reads it to decide whether the image dictates the
        /// point size.
        /// </summary>
        internal SHAPE m_enumShape;

        /// <summary>
        /// Image drawn for bitmap shapes, in System.Drawing form. After SetBitmapImage it is 32bpp
        /// ARGB. Whether this object must dispose it is tracked by m_bForceDeleteImageReferences.
        /// </summary>
        internal System.Drawing.Image m_bitmapImage = null;

        /// <summary>
        /// Cached pixel width and height of m_bitmapImage, used to size the point without reading
        /// the image again. They are not serialized, so OnDeserialized recomputes them and
        /// ClonePrivates copies them.
        /// </summary>
        [NonSerialized]
        internal int iBitmapWidth = 0;
        [NonSerialized]
        internal int iBitmapHeight = 0;
        /// <summary>
        /// Alpha level and tint applied to the bitmap. The starting values 255 and White match the
        /// BitmapAlphaLevel and BitmapImageTintColor property defaults.
        /// </summary>
        internal byte m_btBitmapAlphaLevel = 255;
        internal System.Drawing.Color m_colorBitmapImageTint = System.Drawing.Color.White;
        /// <summary>
        /// When true and the shape is a bitmap shape, Width and Height follow the image's pixel
        /// size.
        /// </summary>
        internal bool m_bUseImageSize = true;

        internal bool m_bAntialiasing = true;

        #region --- imageAttributes ---

        /// <summary>
        /// Gates SetChanged: when false, SetChanged releases no cached image attributes.
        /// </summary>
        [NonSerialized]
        internal bool m_bDisposeImageAttributes = true;

        /// <summary>
        /// Keys of image attributes cached through ExtensionsClass, one for the alpha level and one
        /// for the tint color. A negative value means no entry, and each release path checks 0
        /// &lt;= hash before calling RemoveBitmapTintAttributes.
        /// </summary>
        [NonSerialized]
        internal int iBitmapAlphaLevelHash = -1;
        [NonSerialized]
        internal int iImageTintColorHash = -1;

        #endregion

        #region --- m_bForceDeleteImageReferences ---

        /// <summary>
        /// True only while m_bitmapImage is a 32bpp copy made by SetBitmapImage. Such a copy is
        /// owned here and is disposed when replaced or on Dispose. An image passed in already as
        /// 32bpp ARGB is not disposed by SetBitmapImage or Dispose.
        /// </summary>
        [NonSerialized]
        private bool m_bForceDeleteImageReferences = false;

        #endregion

        #endregion

        public PointShapeStyleBase() : this(null)
        {
        }

        /// <summary>
        /// Stamps this instance with the next counter value: the first instance of a closed type
        /// gets 0, the next gets 1, and so on.
        /// </summary>
        public PointShapeStyleBase(IChartNode owner) : base(owner)
        {
            this.m_iItemIndex = iIndex;
            iIndex++;
        }

        /// <summary>
        /// Creates new point shape style object.
        /// </summary>
        public PointShapeStyleBase(IChartNode owner, SHAPE shape, 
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
            System.Windows.Media.Imaging.BitmapFrame bitmapImage)
            : base(owner)
        {
            // The colors and the WPF bitmap frame are converted to the System.Drawing forms the
            // fields use before _init stores them.
            _init(shape, 
                ConversionRoutines.Convert(color1), 
                ConversionRoutines.Convert(color2), 
                ConversionRoutines.Convert(color3),
                ConversionRoutines.Convert(borderColor), 
                width, 
                height, 
                borderWidth,
                angle,
                bodyThickness,
                gradientFill, 
                linearGradientDirection,
                ConversionRoutines.Convert(bitmapImage));
        }

        /// <summary>
        /// Sets every style field in one step and then pushes the values to the dependency
        /// properties. Fields are written first so that each SetCurrentValue, which fires the
        /// matching changed callback when the value differs, finds the field already equal. The
        /// callback then returns without a redundant UpdateCurrentStateSafeChange call.
        /// </summary>
        internal void _init(SHAPE shape, 
            System.Drawing.Color color1, 
            System.Drawing.Color color2, 
            System.Drawing.Color color3, 
            System.Drawing.Color borderColor, 
            float width,
            float height,
            float borderWidth,
            float angle,
            float bodyThickness,
            GradientFillPoint gradientFill, 
            Direction linearGradientDirection, 
            System.Drawing.Image bitmapImage)
        {
            this.m_enumShape = shape;
            this.m_color1 = color1;
            this.m_color2 = color2;
            this.m_color3 = color3;
            this.m_fWidth = width;
            this.m_fHeight = height;
            this.m_fAngle = angle;
            this.m_fBodyThickness = bodyThickness;
            this.m_enumGradientFill = gradientFill;
            this.m_enumLinearGradientDirection = linearGradientDirection;
            this.m_colorBorder = borderColor;
            this.m_fBorderWidth = borderWidth;
            // Any image already held is disposed here regardless of m_bForceDeleteImageReferences,
            // before the new one takes its place.
            if (this.m_bitmapImage != null)
            {
                this.m_bitmapImage.Dispose();
            }
            this.m_bitmapImage = bitmapImage;
            if (this.m_bitmapImage != null)
            {
                // Unlike SetBitmapImage, this path neither converts the image to 32bpp ARGB nor
                // resizes Width and Height from it.
                this.iBitmapWidth = this.m_bitmapImage.Width;
                this.iBitmapHeight = this.m_bitmapImage.Height;
            }

            #region --- Change dependency properties ---

            this.SetCurrentValue(Color1Property, ConversionRoutines.Convert(this.m_color1));
            this.SetCurrentValue(Color2Property, ConversionRoutines.Convert(this.m_color2));
            this.SetCurrentValue(Color3Property, ConversionRoutines.Convert(this.m_color3));
            this.SetCurrentValue(WidthProperty, this.m_fWidth);
            this.SetCurrentValue(HeightProperty, this.m_fHeight);
            this.SetCurrentValue(AngleProperty, this.m_fAngle);
            this.SetCurrentValue(GradientFillProperty, this.m_enumGradientFill);
            this.SetCurrentValue(LinearGradientDirectionProperty, this.m_enumLinearGradientDirection);
            this.SetCurrentValue(BorderColorProperty, ConversionRoutines.Convert(this.m_colorBorder));
            this.SetCurrentValue(BorderWidthProperty, this.m_fBorderWidth);
            this.SetCurrentValue(BodyThicknessProperty, this.m_fBodyThickness);
            // m_lastChangedImage is set before BitmapImageProperty so that BitmapImageChanged sees
            // the same frame and returns. Otherwise it would convert the frame back and call
            // SetBitmapImage, replacing the image just stored.
            this.m_lastChangedImage = ConversionRoutines.Convert(this.m_bitmapImage);
            this.SetCurrentValue(BitmapImageProperty, this.m_lastChangedImage);

            #endregion
        }

        #region --- DependencyProperty ---

        #region --- Width ---

        /// <summary>
        /// Registered with a default of 5f, equal to m_fWidth's initializer. WidthChanged copies
        /// each new value into the field.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", 
            typeof(float), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(5f, WidthChanged));

        [Description("Gets or sets width. This is a dependency property.")]
        [DefaultValue(typeof(float), "5")]
        public float Width
        {
            set { this.SetValue(WidthProperty, value); }
            get { return (float)this.GetValue(WidthProperty); }
        }

        /// <summary>
        /// Copies the new width into m_fWidth and triggers a state update. An equal value returns
        /// at once, as happens when internal code has already written the field before calling
        /// SetCurrentValue.
        /// </summary>
        internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            float width = (float)e.NewValue;
            if (me.m_fWidth == width)
            {
                return;
            }
            me.m_fWidth = width;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Height ---

        /// <summary>
        /// Registered with a default of 5f, equal to m_fHeight's initializer.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", 
            typeof(float), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(5f, HeightChanged));

        [Description("Gets or sets height. This is a dependency property.")]
        [DefaultValue(typeof(float), "5")]
        public float Height
        {
            set { this.SetValue(HeightProperty, value); }
            get { return (float)this.GetValue(HeightProperty); }
        }

        /// <summary>
        /// Same pattern as WidthChanged, applied to m_fHeight.
        /// </summary>
        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            float height = (float)e.NewValue;
            if (me.m_fHeight == height)
            {
                return;
            }
            me.m_fHeight = height;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Color1 ---

        public static readonly DependencyProperty Color1Property =
            DependencyProperty.Register("Color1", 
            typeof(WpfColor), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(WpfMedia3D.Colors.White, Color1Changed));

        [Description("Gets or sets color 1. This is a dependency property.")]
        [DefaultValue(typeof(WpfColor), "White")]
        public WpfColor Color1
        {
            set { this.SetValue(Color1Property, value); }
            get { return (WpfColor)this.GetValue(Color1Property); }
        }

        /// <summary>
        /// Converts the WPF color to System.Drawing form before comparing, since the field holds
        /// that form. Equality on System.Drawing.Color also compares named-color identity, so a
        /// match in ARGB alone may not stop the update.
        /// </summary>
        internal static void Color1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            WinFormsColor color = ConversionRoutines.Convert((WpfColor)e.NewValue);
            if (me.m_color1 == color)
            {
                return;
            }
            me.m_color1 = color;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Color2 ---

        public static readonly DependencyProperty Color2Property =
            DependencyProperty.Register("Color2", 
            typeof(WpfColor), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(WpfMedia3D.Colors.Gray, Color2Changed));

        [Description("Gets or sets color 2. This is a dependency property.")]
        [DefaultValue(typeof(WpfColor), "Gray")]
        public WpfColor Color2
        {
            set { this.SetValue(Color2Property, value); }
            get { return (WpfColor)this.GetValue(Color2Property); }
        }

        /// <summary>
        /// Same convert, compare and store pattern as Color1Changed, applied to m_color2.
        /// </summary>
        internal static void Color2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            WinFormsColor color = ConversionRoutines.Convert((WpfColor)e.NewValue);
            if (me.m_color2 == color)
            {
                return;
            }
            me.m_color2 = color;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Color3 ---

        public static readonly DependencyProperty Color3Property =
            DependencyProperty.Register("Color3", 
            typeof(WpfColor), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(WpfMedia3D.Colors.Black, Color3Changed));

        [Description("Gets or sets color 3. Not used in all shapes. This is a dependency property. Not used in all shapes.")]
        [DefaultValue(typeof(WpfColor), "Black")]
        public WpfColor Color3
        {
            set { this.SetValue(Color3Property, value); }
            get { return (WpfColor)this.GetValue(Color3Property); }
        }

        /// <summary>
        /// Same convert, compare and store pattern as Color1Changed, applied to m_color3.
        /// </summary>
        internal static void Color3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            WinFormsColor color = ConversionRoutines.Convert((WpfColor)e.NewValue);
            if (me.m_color3 == color)
            {
                return;
            }
            me.m_color3 = color;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Angle ---

        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(float), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(0f, AngleChanged));

        [Description("Gets or sets point rotation angle in degrees. This is a dependency property.")]
        [DefaultValue(typeof(float), "0")]
        public float Angle
        {
            set { this.SetValue(AngleProperty, value); }
            get { return (float)this.GetValue(AngleProperty); }
        }

        /// <summary>
        /// Stores the new angle in m_fAngle and updates state. An unchanged value returns early.
        /// </summary>
        internal static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            float angle = (float)e.NewValue;
            if (me.m_fAngle == angle)
            {
                return;
            }
            me.m_fAngle = angle;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- LinearGradientDirection ---

        public static readonly DependencyProperty LinearGradientDirectionProperty =
            DependencyProperty.Register("LinearGradientDirection", 
            typeof(Direction), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(Direction.Down, LinearGradientDirectionChanged));

        [Description("Gets or sets gradient direction. This is a dependency property.")]
        [DefaultValue(Direction.Down)]
        public Direction LinearGradientDirection
        {
            set { this.SetValue(LinearGradientDirectionProperty, value); }
            get { return (Direction)this.GetValue(LinearGradientDirectionProperty); }
        }

        /// <summary>
        /// Stores the new gradient direction and updates state. An unchanged enum value returns
        /// early.
        /// </summary>
        internal static void LinearGradientDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            Direction direction = (Direction)e.NewValue;
            if (me.m_enumLinearGradientDirection == direction)
            {
                return;
            }
            me.m_enumLinearGradientDirection = direction;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- GradientFill ---

        public static readonly DependencyProperty GradientFillProperty =
            DependencyProperty.Register("GradientFill", 
            typeof(GradientFillPoint), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(GradientFillPoint.Edge, GradientFillChanged));

        [Description("Gets or sets gradient fill. This is a dependency property.")]
        [DefaultValue(GradientFillPoint.Edge)]
        public GradientFillPoint GradientFill
        {
            set { this.SetValue(GradientFillProperty, value); }
            get { return (GradientFillPoint)this.GetValue(GradientFillProperty); }
        }

        /// <summary>
        /// Stores the new gradient fill point and updates state. An unchanged enum value returns
        /// early.
        /// </summary>
        internal static void GradientFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            GradientFillPoint fill = (GradientFillPoint)e.NewValue;
            if (me.m_enumGradientFill == fill)
            {
                return;
            }
            me.m_enumGradientFill = fill;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- BorderWidth ---

        /// <summary>
        /// Registered with a coerce callback, so a negative width never reaches BorderWidthChanged.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", 
            typeof(float), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(0f, BorderWidthChanged, BorderWidthCoerceValue));

        [Description("Gets or sets border width. This is a dependency property.")]
        [DefaultValue(typeof(float), "0")]
        public float BorderWidth
        {
            set { this.SetValue(BorderWidthProperty, value); }
            get { return (float)this.GetValue(BorderWidthProperty); }
        }

        internal static void BorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            float width = (float)e.NewValue;
            if (me.m_fBorderWidth == width)
            {
                return;
            }
            me.m_fBorderWidth = width;
            me.UpdateCurrentStateSafeChange(0);
        }

        /// <summary>
        /// Clamps negative widths to 0 before the value is stored. Setting -2 yields 0, and
        /// BorderWidthChanged then receives 0. Zero and positive values pass through unchanged.
        /// </summary>
        internal static object BorderWidthCoerceValue(DependencyObject d, object baseValue)
        {
            float width = (float)baseValue;
            if (width < 0)
            {
                width = 0;
            }
            return width;
        }

        #endregion

        #region --- BodyThickness ---

        /// <summary>
        /// Default 1f matches m_fBodyThickness. The coerce callback keeps values non-negative.
        /// </summary>
        public static readonly DependencyProperty BodyThicknessProperty =
            DependencyProperty.Register("BodyThickness", 
            typeof(float), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(1f, BodyThicknessChanged, BodyThicknessCoerceValue));

        [Description("Gets or sets body thickness. This is a dependency property.")]
        [DefaultValue(typeof(float), "1")]
        public float BodyThickness
        {
            set { this.SetValue(BodyThicknessProperty, value); }
            get { return (float)this.GetValue(BodyThicknessProperty); }
        }

        internal static void BodyThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            float thickness = (float)e.NewValue;
            if (me.m_fBodyThickness == thickness)
            {
                return;
            }
            me.m_fBodyThickness = thickness;
            me.UpdateCurrentStateSafeChange(0);
        }

        /// <summary>
        /// Same clamp as BorderWidthCoerceValue: a thickness of -0.5 becomes 0, while 0 and above
        /// are kept.
        /// </summary>
        internal static object BodyThicknessCoerceValue(DependencyObject d, object baseValue)
        {
            float thickness = (float)baseValue;
            if (thickness < 0)
            {
                thickness = 0;
            }
            return thickness;
        }

        #endregion

        #region --- BorderColor ---

        /// <summary>
        /// Default of black at alpha 128, the same ARGB the m_colorBorder initializer produces.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty =
            DependencyProperty.Register("BorderColor", 
            typeof(WpfColor), typeof(PointShapeStyleBase<SHAPE>), 
            new PropertyMetadata(WpfMedia3D.Color.FromArgb(128, 0, 0, 0), BorderColorChanged));

        [Description("Gets or sets border color. This is a dependency property.")]
        public WpfColor BorderColor
        {
            set { this.SetValue(BorderColorProperty, value); }
            get { return (WpfColor)this.GetValue(BorderColorProperty); }
        }

        internal static void BorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            WinFormsColor color = ConversionRoutines.Convert((WpfColor)e.NewValue);
            if (me.m_colorBorder == color)
            {
                return;
            }
            me.m_colorBorder = color;
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- BitmapImage ---

        /// <summary>
        /// Default null means no image until one is assigned or set by _init.
        /// </summary>
        public static readonly DependencyProperty BitmapImageProperty =
            DependencyProperty.Register("BitmapImage", 
            typeof(BitmapFrame), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(null, BitmapImageChanged));

        [Description("Gets or sets bitmap image, which is used when Shape is set to 'Bitmap'. This is a dependency property.")]
        public BitmapFrame BitmapImage
        {
            set { this.SetValue(BitmapImageProperty, value); }
            get { return (BitmapFrame)this.GetValue(BitmapImageProperty); }
        }

        /// <summary>
        /// Last WPF frame handled by BitmapImageChanged or written by _init. It is compared by
        /// reference to skip frames already processed, because m_bitmapImage holds a converted
        /// System.Drawing image that cannot be compared with the frame.
        /// </summary>
        private BitmapFrame m_lastChangedImage = null;

        /// <summary>
        /// For a new frame, records it, converts it and hands it to SetBitmapImage. That method
        /// disposes an owned previous image, releases cached attributes, normalises the format and
        /// may resize the point. The state update runs afterwards.
        /// </summary>
        internal static void BitmapImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            BitmapFrame bitmap = (BitmapFrame)e.NewValue;
            if (me.m_lastChangedImage == bitmap)
            {
                return;
            }

            me.m_lastChangedImage = bitmap;

            me.SetBitmapImage(ConversionRoutines.Convert(bitmap));
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- BitmapAlphaLevel ---

        public static readonly DependencyProperty BitmapAlphaLevelProperty =
            DependencyProperty.Register("BitmapAlphaLevel", 
            typeof(byte), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata((byte)255, BitmapAlphaLevelChanged));

        [Description("Gets or sets bitmap alpha level. This is a dependency property.")]
        [DefaultValue(typeof(byte), "255")]
        public byte BitmapAlphaLevel
        {
            set { this.SetValue(BitmapAlphaLevelProperty, value); }
            get { return (byte)this.GetValue(BitmapAlphaLevelProperty); }
        }

        /// <summary>
        /// Stores the new alpha level, then releases the cached alpha-level attributes so they are
        /// not reused for the old level.
        /// </summary>
        internal static void BitmapAlphaLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            byte level = (byte)e.NewValue;
            if (me.m_btBitmapAlphaLevel == level)
            {
                return;
            }
            me.m_btBitmapAlphaLevel = level;
            #region --- Release all old imageAttributes ---

            // Only an existing entry is released; a negative hash means none was cached.
            if (0 <= me.iBitmapAlphaLevelHash)
            {
                ExtensionsClass.RemoveBitmapTintAttributes(me.owner, ref me.iBitmapAlphaLevelHash);
            }

            #endregion
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- BitmapImageTintColor ---

        public static readonly DependencyProperty BitmapImageTintColorProperty =
            DependencyProperty.Register("BitmapImageTintColor", 
            typeof(WpfColor), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(WpfMedia3D.Colors.White, BitmapImageTintColorChanged));

        [Description("Gets or sets bitmap image tint color. Keep it White to display it normally. This is a dependency property.")]
        [DefaultValue(typeof(WpfColor), "White")]
        public WpfColor BitmapImageTintColor
        {
            set { this.SetValue(BitmapImageTintColorProperty, value); }
            get { return (WpfColor)this.GetValue(BitmapImageTintColorProperty); }
        }

        /// <summary>
        /// Converts and stores the tint in System.Drawing form, then updates state. An equal color
        /// returns early.
        /// </summary>
        internal static void BitmapImageTintColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            WinFormsColor color = ConversionRoutines.Convert((WpfColor)e.NewValue);
            if (me.m_colorBitmapImageTint == color)
            {
                return;
            }
            me.m_colorBitmapImageTint = color;

            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- UseImageSize ---

        public static readonly DependencyProperty UseImageSizeProperty =
            DependencyProperty.Register("UseImageSize", 
            typeof(bool), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(true, UseImageSizeChanged));

        [Description("Gets or sets if sets Width and Height properties from bitmap image dimensions. This is a dependency property.")]
        [DefaultValue(true)]
        public bool UseImageSize
        {
            set { this.SetValue(UseImageSizeProperty, value); }
            get { return (bool)this.GetValue(UseImageSizeProperty); }
        }

        /// <summary>
        /// Delegates to SetUseImageSize, which stores the flag and, when enabling with a bitmap
        /// shape and a loaded image, resizes the point to the image.
        /// </summary>
        internal static void UseImageSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            bool bEnable = (bool)e.NewValue;
            if (me.m_bUseImageSize == bEnable)
            {
                return;
            }
            
            me.SetUseImageSize(bEnable);
            me.UpdateCurrentStateSafeChange(0);
        }

        #endregion

        #region --- Antialiasing ---

        public static readonly DependencyProperty AntialiasingProperty =
            DependencyProperty.Register("Antialiasing", 
                typeof(bool), typeof(PointShapeStyleBase<SHAPE>), new PropertyMetadata(true, AntialiasingChanged));

        [Description("Gets or sets if point is anti-aliased. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Antialiasing
        {
            set { this.SetValue(AntialiasingProperty, value); }
            get { return (bool)this.GetValue(AntialiasingProperty); }
        }

        /// <summary>
        /// Stores the antialiasing flag and updates state. An unchanged flag returns early.
        /// </summary>
        internal static void AntialiasingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointShapeStyleBase<SHAPE> me = (PointShapeStyleBase<SHAPE>)d;
            bool bAntialiasing = (bool)e.NewValue;
            if (me.m_bAntialiasing == bAntialiasing)
            {
                return;
            }
            me.m_bAntialiasing = bAntialiasing;

            me.UpdateCurrentStateSafeChange(0);
        }


        #endregion

        #endregion

        #region --- ChartNode abstract members ---

        /// <summary>
        /// Freezable cloning creates the concrete PointShapeStyle type, so copies made through
        /// Clone are of that type rather than this generic base.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PointShapeStyle();
        }

        /// <summary>
        /// After the base clone, copies the cached values that are neither dependency properties
        /// nor serialized. The source is read as PointShapeStyle, the type CreateInstanceCore
        /// produces.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);
            PointShapeStyle source = sourceFreezable as PointShapeStyle;
            this.m_bDisposeImageAttributes = source.m_bDisposeImageAttributes;
            this.iBitmapHeight = source.iBitmapHeight;
            this.iBitmapWidth = source.iBitmapWidth;
        }

        #endregion

        #region --- internal functions ---

        /// <summary>
        /// Replaces the System.Drawing image and keeps the owned-image flag, cached attributes and
        /// cached size in step with it.
        /// </summary>
        internal void SetBitmapImage(WinFormsImage bitmapImage)
        {
            // The previous image is disposed only when this object created it. The flag is cleared
            // first, so from here on it describes the incoming image.
            if (this.m_bitmapImage != null && this.m_bForceDeleteImageReferences)
            {
                this.m_bForceDeleteImageReferences = false;

                // change image
                this.m_bitmapImage.Dispose();
            }

            this.m_bitmapImage = bitmapImage;

            // release imageAttributes
            this.SetChanged();

            if (this.m_bitmapImage != null)
            {
                // force 32bit format image
                if (this.m_bitmapImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    // An image in any other pixel format is replaced by a converted copy that this
                    // object now owns. A 24bpp input, for example, leaves the caller's image
                    // untouched and sets the flag so the copy is disposed later.
                    this.m_bitmapImage = ChartTools.ConvertImageToFormat32bppArgb(this.m_bitmapImage);
                    this.m_bForceDeleteImageReferences = true;
                }
                else
                {
                    this.m_bForceDeleteImageReferences = false;
                }

                // sets BitmapWidth/Height
                this.iBitmapWidth = this.m_bitmapImage.Width;
                this.iBitmapHeight = this.m_bitmapImage.Height;

                // sets Width/Height
                if (this.CheckIfImageUsed(this.m_enumShape) && this.m_bUseImageSize)
                {
                    // With a bitmap shape and UseImageSize on, a 24 by 16 pixel image makes Width
                    // 24 and Height 16. The fields are written before SetCurrentValue, so the
                    // changed callbacks see equal values and return.
                    this.m_fWidth = this.iBitmapWidth;
                    this.m_fHeight = this.iBitmapHeight;
                    this.SetCurrentValue(HeightProperty, this.m_fHeight);
                    this.SetCurrentValue(WidthProperty, this.m_fWidth);
                }
            }
        }

        /// <summary>
        /// Releases cached image attributes for both the alpha level and the tint, skipping either
        /// whose hash is negative. Does nothing when m_bDisposeImageAttributes is false.
        /// </summary>
        internal void SetChanged()
        {
            if (this.m_bDisposeImageAttributes)
            {
                #region --- Release all old imageAttributes ---

                if (0 <= this.iBitmapAlphaLevelHash)
                {
                    ExtensionsClass.RemoveBitmapTintAttributes(this.owner, ref this.iBitmapAlphaLevelHash);
                }

                if (0 <= this.iImageTintColorHash)
                {
                    ExtensionsClass.RemoveBitmapTintAttributes(this.owner, ref this.iImageTintColorHash);
                }

                #endregion            
            }
        }

        /// <summary>
        /// Tells whether the shape draws the bitmap. SHAPE is compared with the two known enum
        /// types, and the value is converted through Enum.ToObject so it can be compared with their
        /// Bitmap member. Any other SHAPE type yields false, so image sizing never applies to it.
        /// </summary>
        private bool CheckIfImageUsed(SHAPE shape)
        {
            if (typeof(SHAPE) == typeof(Shape))
            {
                Shape enumShape = (Shape)Enum.ToObject(typeof(Shape), shape);
                return (enumShape == Shape.Bitmap);
            }
            else if (typeof(SHAPE) == typeof(SeriesMarkerPointShape))
            {
                SeriesMarkerPointShape enumShape = (SeriesMarkerPointShape)Enum.ToObject(typeof(SeriesMarkerPointShape), shape);
                return (enumShape == SeriesMarkerPointShape.Bitmap);
            }
            return false;
        }

        /// <summary>
        /// Stores the shape and, for a bitmap shape with an image loaded and UseImageSize on, takes
        /// Width and Height from the cached image size. Because the fields are written first, the
        /// property callbacks return early and no state update is triggered from here.
        /// </summary>
        internal void SetShapeSafe(SHAPE shape)
        {
            this.m_enumShape = shape;
            if (this.CheckIfImageUsed(this.m_enumShape) && this.m_bUseImageSize && this.m_bitmapImage != null)
            {
                this.m_fHeight = this.iBitmapHeight;
                this.m_fWidth = this.iBitmapWidth;
                this.SetCurrentValue(HeightProperty, this.m_fHeight);
                this.SetCurrentValue(WidthProperty, this.m_fWidth);
            }
        }

        /// <summary>
        /// Turning the flag off leaves Width and Height as they are, including values taken from an
        /// image earlier. Turning it on resizes only for a bitmap shape with an image loaded.
        /// </summary>
        internal void SetUseImageSize(bool bEnable)
        {
            this.m_bUseImageSize = bEnable;
            if (this.m_bitmapImage != null)
            {                              
                if (bEnable && this.CheckIfImageUsed(this.m_enumShape))
                {                   
                    // use image width and height
                    this.m_fHeight = this.iBitmapHeight;
                    this.m_fWidth = this.iBitmapWidth;
                    this.SetCurrentValue(HeightProperty, this.m_fHeight);
                    this.SetCurrentValue(WidthProperty, this.m_fWidth);
                }                
            }
        }

        #endregion

        /// <summary>
        /// Creates string for PointShapeStyle editor.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// On an explicit dispose, releases cached attributes and disposes the image only if it is
        /// an owned 32bpp copy. In both cases, references are dropped and the hashes reset to -1,
        /// so no later call tries to release entries.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                #region --- Release all imageAttributes ---

                this.SetChanged();

                if (this.m_bitmapImage != null && this.m_bForceDeleteImageReferences)
                {
                    this.m_bitmapImage.Dispose();
                }

                #endregion                            
            }
            this.m_lastChangedImage = null;
            this.m_bitmapImage = null;
            this.iBitmapAlphaLevelHash = -1;
            this.iImageTintColorHash = -1;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Deserialization does not run field initializers, so non-serialized fields come back as 0
        /// or false. A hash of 0 would pass the 0 &lt;= hash checks, so both hashes are set to -1
        /// here. The cached image size is also recomputed from the deserialized image before
        /// _SetChangedOnDeserialized runs.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {            
            this.iBitmapAlphaLevelHash = -1;
            this.iImageTintColorHash = -1;
            if (this.m_bitmapImage != null)
            {
                this.iBitmapWidth = this.m_bitmapImage.Width;
                this.iBitmapHeight = this.m_bitmapImage.Height;
            }

            this._SetChangedOnDeserialized(this);
        }
    }
}
