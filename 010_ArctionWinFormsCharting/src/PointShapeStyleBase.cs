/*
 * Holds the settings a marker shape is drawn with for a shape enumeration given as the type
 * argument: size, angle, three colors, border, gradient mode, and an optional bitmap with alpha,
 * tint and a size-from-image rule. Setters store the value and then call WEC. Shape, BitmapImage
 * and UseImageSize first go through SetShape, SetBitmapImage and SetUseImageSize, which copy the
 * bitmap's pixel size into Width and Height when the shape is the bitmap member and UseImageSize
 * is on. Texture indexes and cached bitmap sizes exist only at runtime. ReleaseTextures passes
 * non-negative indexes to ExtensionsClass.BC, and Dispose and OnDeserialized reset them to -1.
 */
#region Using directives
using System;
using System.Drawing;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using A;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
#endregion

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Shape style.
    /// This is that style which is passed to shape marker renderer.
	/// </summary>
	[Serializable]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("Shape style.")]
    public partial class PointShapeStyleBase<SHAPE> : ChartNode
	{
        /// <summary>
        /// Item index which creates the references to every Style object. This reference is used to invalidate the points, if style is modified.
        /// </summary>
        internal static int s_iItemCounter = 0;
        #region variables
        /// <summary>
        /// Item index which creates the references to every Style object. This reference is used to invalidate the points, if style is modified.
        /// </summary>
        internal int m_iItemIndex = 0;

        /// <summary>
        /// The implicit 0 here matches the DefaultValue of "0" on Angle, just as the 5, White,
        /// Gray, Down, Edge and true initializers below match their properties' DefaultValue
        /// attributes; change each pair together.
        /// </summary>
        internal float m_fAngle;
        /// <summary>
        /// Border width
        /// </summary>
        internal float m_fBorderWidth;
        internal float m_fWidth = 5;
        internal float m_fHeight = 5;

        internal SHAPE m_enumShape;

        internal Color m_color1 = Color.White;
        internal Color m_color2 = Color.Gray;
        /// <summary>
        /// Color 3 is used for Shapes like Cross
        /// </summary>
        internal Color m_color3 = Color.Black;

        internal Direction m_enumLinearGradientDirection = Direction.Down;
        internal GradientFillPoint m_enumGradientFill = GradientFillPoint.Edge;

        /// <summary>
        /// Black at alpha 128 of 255, so the default border is half transparent.
        /// </summary>
        internal Color m_colorBorder = Color.FromArgb(128,Color.Black);
        /// <summary>
        /// The image is serialized with the style, while its cached width and height are
        /// NonSerialized and are read again in OnDeserialized.
        /// </summary>
        internal Image m_bitmapImage;
        /// <summary>
        /// 255 is full opacity; the BitmapAlphaLevel setter checks changes against this value.
        /// </summary>
        internal byte m_btBitmapAlphaLevel = 255;
        internal Color m_colorBitmapImageTint = Color.White;
        internal bool m_bUseImageSize = true;
        internal bool m_bAntialiasing = true;
        internal float m_fBodyThickness = 1;
        /// <summary>Two extra sizes of the symbol that the drawing takes with the style (written from their callers).</summary>
        internal float JP;
        internal float KP;

        /// <summary>
        /// Texture indexes and bitmap sizes are runtime-only; after deserialization the indexes are
        /// reset to -1 and the sizes are read again from the image.
        /// </summary>
        [NonSerialized()]
        internal bool m_bReleaseTextures = true;
        [NonSerialized()]
        internal int m_iBitmapWidth;
        [NonSerialized()]
        internal int m_iBitmapHeight;
        [NonSerialized()]
        internal int m_iTextureIndex = -1;
        [NonSerialized()]
        internal int m_iSecondaryTextureIndex = -1;
        /// <summary>
        /// True only while m_bitmapImage is a copy that SetBitmapImage made with
        /// ChartTools.ConvertImageToFormat32bppArgb. SetBitmapImage and Dispose dispose the image
        /// only when it is set. It is NonSerialized, so it is false after deserialization.
        /// </summary>
        [NonSerialized()]
        private bool m_bImageConverted;

        #endregion

		#region Public PointShapeStyleBase()
        /// <summary>
		/// Point Shape constructor.
		/// </summary>
		public PointShapeStyleBase()
            : this(null)
		{
		}
		#endregion
        #region Public PointShapeStyleBase(IChartNode owner)
        /// <summary>
        /// Point Shape constructor.
        /// </summary>
        /// <param name="owner"></param>
        public PointShapeStyleBase(IChartNode owner)
            : base(owner)
        {
            // Post-increment gives the first style index 0 and the next one 1. Static fields of a
            // generic class are kept separately for each type argument, so
            // PointShapeStyleBase<Shape> and PointShapeStyleBase<SeriesMarkerPointShape> count
            // apart.
            this.m_iItemIndex = PointShapeStyleBase<SHAPE>.s_iItemCounter++;
        }
        #endregion
        #region Public PointShapeStyleBase(IChartNode owner, SHAPE shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
        /// <summary>
        /// This constructor calls ChartNode's constructor directly rather than
        /// PointShapeStyleBase(owner), so s_iItemCounter is not advanced and m_iItemIndex keeps 0.
        /// </summary>
        public PointShapeStyleBase(IChartNode owner, SHAPE shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
            : base(owner)
        {
            Design(shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, bodyThickness, gradientFill, linearGradientDirection, bitmapImage);
        }
        #endregion

        #region internal void Design(SHAPE shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
        /// <summary>
        /// Design writes every field straight from its arguments. It does not convert the image,
        /// call ReleaseTextures, apply UseImageSize or call WEC, so Width and Height come from the
        /// arguments even for the bitmap shape.
        /// </summary>
        internal void Design(SHAPE shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
        {
            m_enumShape = shape;

            m_color1 = color1;
            m_color2 = color2;
            m_color3 = color3;
            m_fWidth = width;
            m_fHeight = height;
            m_fAngle = angle;
            m_fBodyThickness = bodyThickness;
            m_enumGradientFill = gradientFill;
            m_enumLinearGradientDirection = linearGradientDirection;
            m_colorBorder = borderColor;
            m_fBorderWidth = borderWidth;
            // Design disposes whatever image is currently held, whether or not it was a converted
            // copy. It checks no flag, unlike SetBitmapImage.
            if (m_bitmapImage != null)
                m_bitmapImage.Dispose();
            m_bitmapImage = bitmapImage;            
            if (m_bitmapImage != null)
            {
                // The cached size is updated only for a non-null image; passing null keeps the
                // previous width and height.
                m_iBitmapWidth = m_bitmapImage.Width;
                m_iBitmapHeight = m_bitmapImage.Height;
            } 
        }
        #endregion

        #region private bool IsBitmapShape(SHAPE shape)
        /// <summary>
        /// Decides whether a shape value is the Bitmap member. It handles only the two enumerations
        /// checked here and returns false for any other type argument.
        /// </summary>
        private bool IsBitmapShape(SHAPE shape)
        {
            // Enum.ToObject boxes the generic value as the concrete enum so it can be compared
            // with the Bitmap member.
            if (typeof(SHAPE) == typeof(Arction.RenderingDefinitions.Shape))
                return ( ((Arction.RenderingDefinitions.Shape)Enum.ToObject(typeof(Arction.RenderingDefinitions.Shape), shape)) == Arction.RenderingDefinitions.Shape.Bitmap);
            else if (typeof(SHAPE) == typeof(SeriesMarkerPointShape))
                return (((SeriesMarkerPointShape)Enum.ToObject(typeof(SeriesMarkerPointShape), shape)) == SeriesMarkerPointShape.Bitmap);

            return false;
        }
        #endregion
        #region internal void SetShape(SHAPE shape)
        internal void SetShape(SHAPE shape)
        {
            this.m_enumShape = shape;
            // Width and Height are overwritten only when all three conditions hold: the shape is
            // the bitmap member, UseImageSize is on, and an image is present. Otherwise the shape
            // changes and the size stays as it was.
            if (this.IsBitmapShape(this.m_enumShape) && this.m_bUseImageSize && this.m_bitmapImage != null)
            {
                this.m_fHeight = m_iBitmapHeight;
                this.m_fWidth = m_iBitmapWidth;
            }
        }
        #endregion
        #region internal void SetBitmapImage(Image image)
        internal void SetBitmapImage(Image image)
        {
            // Only a copy this class converted is disposed when it is replaced. An image the
            // caller supplied in 32bpp ARGB is left for the caller. The flag is cleared before
            // Dispose.
            if(this.m_bitmapImage != null && this.m_bImageConverted)
            {
                this.m_bImageConverted = false;
                this.m_bitmapImage.Dispose();
            }

            this.m_bitmapImage = image;            
            // Texture indexes are passed to BC whenever the image is replaced, including when it
            // is set to null.
            this.ReleaseTextures();

            if (this.m_bitmapImage != null)
            {

                // Any other pixel format is replaced by a converted copy, which this class then
                // owns; the caller's image is not disposed here.
                if (this.m_bitmapImage.PixelFormat != PixelFormat.Format32bppArgb)
                {
                    {
                        this.m_bitmapImage = ChartTools.ConvertImageToFormat32bppArgb(this.m_bitmapImage);
                        this.m_bImageConverted = true;
                    }
                }
                else
                    this.m_bImageConverted = false;

                // The sizes are read after any conversion, so they describe the image actually
                // held.
                m_iBitmapWidth = m_bitmapImage.Width;
                m_iBitmapHeight = m_bitmapImage.Height;

                // Example: with a 24bpp 32x16 image, the Bitmap shape and UseImageSize on, the
                // image is converted, m_bImageConverted becomes true, and Width becomes 32 and
                // Height 16.
                if (IsBitmapShape(m_enumShape) && m_bUseImageSize)
                {
                    m_fWidth = m_iBitmapWidth;
                    m_fHeight = m_iBitmapHeight;
                }
            }
        }
        #endregion
        #region internal void ReleaseTextures()
        internal void ReleaseTextures()
        {
            // Nothing happens while m_bReleaseTextures is false. The field initializer and
            // OnDeserialized set it to true.
            if (this.m_bReleaseTextures)
            {
                // A negative index, such as the -1 set by Dispose and OnDeserialized, is skipped.
                // Each index is passed by ref, so BC can write a new value back into the field.
                if (0 <= this.m_iTextureIndex)
                {
                    ExtensionsClass.BC(O, ref this.m_iTextureIndex);
                }
                if (0 <= this.m_iSecondaryTextureIndex)
                {
                    ExtensionsClass.BC(O, ref this.m_iSecondaryTextureIndex);
                }
            }
        }
        #endregion
        #region internal void SetUseImageSize(bool use)
        internal void SetUseImageSize(bool use)
        {
            this.m_bUseImageSize = use;
            // Setting false changes only the flag and leaves Width and Height as they are. Setting
            // true copies the cached bitmap size only when an image is present and the shape is
            // the bitmap member.
            if (this.m_bitmapImage != null & use && this.IsBitmapShape(this.m_enumShape))
            {
                this.m_fHeight = m_iBitmapHeight;
                this.m_fWidth = m_iBitmapWidth;
            }

        }
        #endregion

        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Override Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Textures and a converted image are handled only when disposing is true. The image
            // reference and indexes below are reset in either case.
            if(disposing)
            {
                this.ReleaseTextures();
                
                // An image the caller supplied is not disposed here; only the converted copy owned
                // by this class is.
                if (m_bitmapImage != null && this.m_bImageConverted)
                    m_bitmapImage.Dispose();
                
                }

            // Resetting the indexes to -1 means a later ReleaseTextures call finds nothing to pass
            // to BC.
            m_bitmapImage = null;
            m_iTextureIndex = -1;
            m_iSecondaryTextureIndex = -1;
            base.Dispose(disposing);
        }
        #endregion
        #region OnDeserialized
        /// <summary>
        /// Deserialization does not run field initializers, so NonSerialized fields arrive as 0 or
        /// false. The indexes therefore go back to -1, the release flag to true, and the bitmap
        /// size is read again from the deserialized image. m_bImageConverted stays false.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            this.m_iTextureIndex = -1;
            this.m_iSecondaryTextureIndex = -1;
            this.m_bReleaseTextures = true;
            if (this.m_bitmapImage != null)
            {
                this.m_iBitmapWidth = this.m_bitmapImage.Width;
                this.m_iBitmapHeight = this.m_bitmapImage.Height;
            }
        }
        #endregion

        #region Public override string ToString()
        /// <summary>
        /// Returns an empty string regardless of the style's settings.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion

		#region Public Properties

        #region Public float Width {get;set;}
        [Description("Width.")]
        [DefaultValue( typeof( float ), "5" )]
        public float Width
        {
            get { return this.m_fWidth; }
            set 
            { 
                this.m_fWidth = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public float Height {get;set;}
        [DefaultValue( typeof( float ), "5" )]
        [Description("Height.")]
        public float Height
		{
            get { return this.m_fHeight; }
            set 
            { 
                this.m_fHeight = value;
                this.WEC(this, this, 0u, "");
            }
 		}
        #endregion

        #region Public Color Color1 {get;set;}
        [DefaultValue(typeof(Color), "White")]        
        [Description("Color 1.")]
        public Color Color1
        {
            get{return m_color1;}
            set 
            { 
                m_color1 = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public Color Color2 {get;set;}
        [Description("Color 2.")]
        [DefaultValue(typeof(Color), "Gray")]        
        public Color Color2
        {
            get{return m_color2;}
            set 
            { 
                m_color2 = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public Color Color3 {get;set;}
        [DefaultValue(typeof(Color), "Black")]        
        [Description("Color 3. Not used in all shapes.")]
        public Color Color3
        {
            get
            {
                return this.m_color3;
            }
            set 
            { 
                this.m_color3 = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public float Angle {get;set;}
        /// <summary>
        /// Point image rotation angle (degrees).
        /// </summary>
        [Description("Point rotation angle in degrees.")]
        [DefaultValue( typeof( float ), "0" )]
        public float Angle
        {
            get{return m_fAngle;}
            set 
            { 
                m_fAngle = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public Direction LinearGradientDirection {get;set;}
        [Description("Gradient direction.")]
        [DefaultValue( Direction.Down )]     
		public Direction LinearGradientDirection
		{
            get { return m_enumLinearGradientDirection; }
            set 
            { 
                m_enumLinearGradientDirection = value;
                this.WEC(this, this, 0u, "");
            }

        }
        #endregion
        #region public GradientFillPoint GradientFill { get; set; }
        [DefaultValue( GradientFillPoint.Edge )]
        [Description("Gradient fill.")]
        public GradientFillPoint GradientFill
		{
            get { return m_enumGradientFill; }
            set 
            { 
                m_enumGradientFill = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public float BorderWidth {get;set;}
        [DefaultValue( typeof( float ), "0" )]
        [Description("Border width.")]
        public float BorderWidth
        {
            get { return this.m_fBorderWidth; }
            set
            { 
                // Negative widths are clamped, so -2 is stored as 0; Width and Height have no such
                // clamp.
                if(value < 0)
                    value = 0; 

                this.m_fBorderWidth = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public float BodyThickness {get;set;}
        [DefaultValue( typeof( float ), "1" )]
        [Description("Body thickness. Applies to Cross and Flag and FlagLightning shapes.")]
        public float BodyThickness
        {
            get
            {
                return m_fBodyThickness;
            }
            set 
            {
                // The same clamp as BorderWidth applies: a negative thickness is stored as 0.
                if(value < 0)
                    value = 0;

                this.m_fBodyThickness = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public Color BorderColor {get;set;}
        [Description("Border color.")]
        public Color BorderColor
        {
            get {return this.m_colorBorder;}
            set 
            { 
                this.m_colorBorder = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public SHAPE Shape {get;set;}
        [Description("Shape.")]
        public SHAPE Shape
        {
            get { return m_enumShape; }
            set 
            {
                // SetShape runs before WEC, so the resize is already in place. Example: with a
                // 32x16 image and UseImageSize on, choosing the bitmap shape turns a 5x5 style
                // into 32x16.
                this.SetShape(value);
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public Image BitmapImage {get;set;}
        [Description("Bitmap image, which is used when Shape is set to 'Bitmap'.")]
        public Image BitmapImage
        {
            get{return m_bitmapImage;}
            set 
            {
                // Conversion, texture index handling and size copying all happen in SetBitmapImage
                // before WEC is called.
                this.SetBitmapImage(value);
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public byte BitmapAlphaLevel {get;set;}
        [DefaultValue(typeof(byte), "255")]
        [Description("Bitmap alpha level.")]
        public byte BitmapAlphaLevel
        {
            get { return this.m_btBitmapAlphaLevel; }
            set
            {
                // Assigning the current value does nothing, and WEC is not called.
                if(value != this.m_btBitmapAlphaLevel)
                {
                    this.m_btBitmapAlphaLevel = value;
                    // Only the primary texture index is passed to BC when the alpha changes; the
                    // secondary index is left as it is.
                    if(0 <= this.m_iTextureIndex)
                        ExtensionsClass.BC(O, ref this.m_iTextureIndex);

                    this.WEC(this, this, 0u, "");
                }
            }
        }
        #endregion
        #region Public Color BitmapImageTintColor
        [Description("Bitmap image tint color. Keep it White to display it normally.")]
        [DefaultValue(typeof(Color), "White")]        
        public Color BitmapImageTintColor
        {
            get{return this.m_colorBitmapImageTint;}
            set 
            { 
                this.m_colorBitmapImageTint = value;
                this.WEC(this, this, 0u, "");
            }
            
        }
        #endregion
        #region Public bool UseImageSize {get;set;}
        /// <summary>
        /// If true, the marker size is changed to image dimension.
        /// </summary>
        [Description("Sets Width and Height properties from bitmap image dimensions.")]
        [DefaultValue( true )]
        public bool UseImageSize
        {
            get { return this.m_bUseImageSize; }
            set
            { 
                // Turning the flag on can resize the style at once through SetUseImageSize, before
                // WEC runs.
                this.SetUseImageSize(value);
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region Public bool Antialiasing {get;set;}
        /// <summary>
        /// Anti-aliased points.
        /// </summary>
        [Description("Anti-aliased point.")]
        [DefaultValue( true )]
        public bool Antialiasing
        {
            get{return this.m_bAntialiasing;}
            set 
            { 
                this.m_bAntialiasing = value;
                this.WEC(this, this, 0u, "");
            }
        }
		#endregion
		#endregion
	}
}
