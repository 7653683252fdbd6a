using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

using Arction.Wpf.Charting.TypeConverters;

using Arction.Wpf.Charting;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{

	/// <summary>
	/// Shape style.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Shape style.")]
	public partial class PointShapeStyleBase<SHAPE> : ChartNode
	{
		#region fields


		/// <summary>
		/// Shared by all styles with the same SHAPE type argument; each new style takes the next
		/// number, starting at 0.
		/// </summary>
		internal static int s_iItemIndexCounter = 0;
		internal int m_iItemIndex = 0;

		/// <summary>
		/// Point shape angle in radians.
		/// </summary>
		internal float m_fAngle;

		/// <summary>
		/// Bounsing rectangle in pixel.
		/// </summary>
		internal float m_fWidth = 5;

		/// <summary>
		/// Bounsing rectangle in pixel.
		/// </summary>
		internal float m_fHeight = 5;

		/// <summary>
		/// Colors. 
		/// </summary>
		internal Color m_color1 = Color.White;
		internal Color m_color2 = Color.Gray;
		internal Color m_color3 = Color.Black;

		/// <summary>
		/// Gradient direction.
		/// </summary>
		internal Direction m_enumLinearGradientDirection = Direction.Down;

		/// <summary>
		/// Gradient fill.
		/// </summary>
		internal GradientFillPoint m_enumGradientFill = GradientFillPoint.Edge;

		/// <summary>
		/// Border color. Default is 50% transparent black.
		/// </summary>
		internal Color m_colorBorder = Color.FromArgb(128, Color.Black);

		/// <summary>
		/// Border width. Default is 0 pixels.
		/// </summary>
		internal float m_fBorderWidth;

		/// <summary>
		/// Body thickess... cross and flags.
		/// </summary>
		internal float m_fBodyThickness = 1;

		/// <summary>
		/// Point shape.
		/// </summary>
		internal SHAPE m_enumShape;

		/// <summary>
		/// Image, which is used when SHAPE is set to <see cref="Shape.Bitmap"/>.
		/// </summary>
		internal Image m_bitmapImage;

		/// <summary>
		/// Bitmap alpha level.
		/// </summary>
		internal byte m_btBitmapAlphaLevel = 255;

		/// <summary>
		/// Tint color for bitmap.
		/// </summary>
		internal Color m_colorBitmapImageTint = Color.White;

		/// <summary>
		/// Use image size as Width and Height when m_bitmapImage != null and SHAPE = Bitmap
		/// </summary>
		internal bool m_bUseImageSize = true;

		/// <summary>
		/// Anti-aliasing used
		/// </summary>
		internal bool m_bAntialiasing = true;

		/// <summary>
		/// Pixel size of the current image, kept so width and height can be copied from it when the
		/// shape turns into a bitmap.
		/// </summary>
		[NonSerialized]
		internal int m_iPointImageWidth;
		[NonSerialized]
		internal int m_iPointImageHeight;

		/// <summary>
		/// Bitmap image is a converted copy owned by this object.
		/// </summary>
		[NonSerialized]
		bool m_bIsBitmapImageOwned;

		/// <summary>
		/// Texture handles start at -1, meaning none; 0 or more means the chart holds a texture
		/// that must be released.
		/// </summary>
		[NonSerialized]
		internal int m_iTextureIndex = -1;

		// The markers' name of the texture.
		internal int TextureID
		{
			get { return m_iTextureIndex; }
			set { m_iTextureIndex = value; }
		}
		[NonSerialized]
		internal int m_iTextureIndexMipMapped = -1;

		/// <summary>
		/// Starts true so the first image change releases any textures already recorded.
		/// </summary>
		[NonSerialized]
		internal bool m_bCreatedMipMaps = true;

		#endregion

		#region Constructors

		public PointShapeStyleBase()
			: this(null)
		{

		}

		/// <summary>
		/// Creates an instance of point shape. Parent must be set manually.
		/// </summary>
		/// <param name="owner">Parent</param>
		public PointShapeStyleBase(IChartNode owner)
			: base(owner)
		{
			// Post-increment: the first style gets index 0 and the counter moves to 1.
			m_iItemIndex = PointShapeStyleBase<SHAPE>.s_iItemIndexCounter++;
		}

		public PointShapeStyleBase(IChartNode owner,
			SHAPE shape,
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
			System.Drawing.Image bitmapImage)
			: base(owner)
		{
			// Colors arrive as WPF colors and are converted before storing.
			SetProperties(shape, ConversionRoutines.C(color1), ConversionRoutines.C(color2), ConversionRoutines.C(color3), ConversionRoutines.C(borderColor), width, height, borderWidth, angle, bodyThickness, gradientFill, linearGradientDirection, bitmapImage);
		}

		#endregion

		#region Methods


		internal void SetProperties(SHAPE shape,
			Color color1,
			Color color2,
			Color color3,
			Color borderColor,
			float width,
			float height,
			float borderWidth,
			float angle,
			float bodyThickness,
			GradientFillPoint gradientFill,
			Direction linearGradientDirection,
			System.Drawing.Image bitmapImage)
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


			// Any previous image is disposed here even if the caller still holds it, unlike
			// ImplSetBitmapImage which checks ownership.
			if (m_bitmapImage != null) m_bitmapImage.Dispose();
			m_bitmapImage = bitmapImage;

			// A null image leaves the stored pixel size unchanged.
			if (m_bitmapImage != null)
			{
				m_iPointImageWidth = m_bitmapImage.Width;
				m_iPointImageHeight = m_bitmapImage.Height;
			}

		}


		bool IsBitmapShape(SHAPE shape)
		{
			// SHAPE is generic, so the value is matched by its concrete enum type; any other type
			// never counts as a bitmap.
			if (typeof(SHAPE) == typeof(Shape))
			{
				Shape s = (Shape)Enum.ToObject(typeof(Shape), shape);
				return s == Arction.RenderingDefinitions.Shape.Bitmap;
			}
			else if (typeof(SHAPE) == typeof(SeriesMarkerPointShape))
			{
				SeriesMarkerPointShape s = (SeriesMarkerPointShape)Enum.ToObject(typeof(SeriesMarkerPointShape), shape);
				return s == SeriesMarkerPointShape.Bitmap;
			}
			else
				return false;
		}

		internal void ImplSetShape(SHAPE shape)
		{
			m_enumShape = shape;

			// Width and height follow the image only for bitmap shapes with UseImageSize on and an
			// image present.
			if (IsBitmapShape(m_enumShape) == true)
			{
				if ((m_bUseImageSize == true) && (m_bitmapImage != null))
				{
					m_fHeight = m_iPointImageHeight;
					m_fWidth = m_iPointImageWidth;
				}
			}
		}

		/// <summary>
		/// Internal initialization of this shape.
		/// </summary>
		/// <param name="bitmapImage">bitmap image can be null</param>
		internal void ImplSetBitmapImage(Image bitmapImage)
		{
			// Only a converted copy made by this object is disposed; an image passed in by the
			// caller is left alone.
			if (m_bitmapImage != null && m_bIsBitmapImageOwned)
			{
				m_bIsBitmapImageOwned = false;
				m_bitmapImage.Dispose();
			}

			m_bitmapImage = bitmapImage;
			// Textures built from the previous image would be stale, so they are released before
			// anything else.
			DeleteMipMaps();

			if (m_bitmapImage != null)
			{
				//Check if TRUE color PixelFormat...
				if (m_bitmapImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				{
					m_bitmapImage = ChartTools.ConvertImageToFormat32bppArgb(m_bitmapImage);
					m_bIsBitmapImageOwned = true;
				}
				else
					m_bIsBitmapImageOwned = false;

				// Size is read after conversion so it matches the image actually stored.
				m_iPointImageWidth = m_bitmapImage.Width;
				m_iPointImageHeight = m_bitmapImage.Height;

				//check for image size...
				if (IsBitmapShape(m_enumShape) == true)
				{
					if (m_bUseImageSize == true)
					{
						m_fWidth = m_iPointImageWidth;
						m_fHeight = m_iPointImageHeight;
					}
				}
			}
		}

		internal void DeleteMipMaps()
		{
			if (m_bCreatedMipMaps == true)
			{
				// Each handle is released only if valid; DisposeAndNull takes it by reference to
				// reset it.
				if (0 <= m_iTextureIndex) ExtensionsClass.DisposeAndNull(ParentChart, ref m_iTextureIndex);
				if (0 <= m_iTextureIndexMipMapped) ExtensionsClass.DisposeAndNull(ParentChart, ref m_iTextureIndexMipMapped);
			}

		}

		internal void ImplSetUseImageSize(bool useImageSize)
		{
			m_bUseImageSize = useImageSize;
			// With no image, only the flag changes and the size stays as set.
			if (m_bitmapImage != null)
			{
				if (true == useImageSize)
				{
					if (IsBitmapShape(m_enumShape) == true)
					{
						m_fHeight = m_iPointImageHeight;
						m_fWidth = m_iPointImageWidth;
					}
				}
			}
		}

		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Textures and owned images are released only on explicit disposal, not from a
				// finalizer.
				DeleteMipMaps();

				if (m_bitmapImage != null)
					if (m_bIsBitmapImageOwned == true) m_bitmapImage.Dispose();
			}

			m_bitmapImage = null;

			// Handles are reset in both paths so no later call tries to release them again.
			m_iTextureIndex = -1;
			m_iTextureIndexMipMapped = -1;
			base.Dispose(disposing);
		}

		#endregion

		#region DesigntimeProperty stuff below

		/// <summary>
		/// Restores ownership links after deserialization.
		/// </summary>
		/// <param name="context">serialization context object</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Texture handles are not serialized, so they are reset to none after loading.
			m_iTextureIndex = -1;
			m_iTextureIndexMipMapped = -1;
			HandleOwnershipArray(this);
			if (m_bitmapImage != null)
			{
				m_iPointImageWidth = m_bitmapImage.Width;
				m_iPointImageHeight = m_bitmapImage.Height;
			}
		}

		#region  Width

		[DefaultValue(typeof(float), "5")]
		[Description("Width.")]
		public float Width
		{
			get
			{
				return m_fWidth;
			}
			set
			{
				m_fWidth = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region Height

		/// <summary>
		/// Shape height.
		/// </summary>
		[DefaultValue(typeof(float), "5")]
		[Description("Height.")]
		public float Height
		{
			get
			{
				return m_fHeight;
			}
			set
			{
				m_fHeight = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region Color1

		/// <summary>
		/// Shape color 1
		/// </summary>
		[DefaultValue(typeof(System.Windows.Media.Color), "White")]
		[Description("Color 1.")]
		public System.Windows.Media.Color Color1
		{
			get
			{

				return ConversionRoutines.A(m_color1);
			}
			set
			{
				m_color1 = ConversionRoutines.C(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region Color2

		/// <summary>
		/// Shape color 2
		/// </summary>
		[DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
		[Description("Color 2.")]
		public System.Windows.Media.Color Color2
		{
			get
			{

				return ConversionRoutines.A(m_color2);
			}
			set
			{
				m_color2 = ConversionRoutines.C(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region Color3

		/// <summary>
		/// Shape color 3.
		/// </summary>
		[DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		[Description("Color 3. Not used in all shapes.")]
		public System.Windows.Media.Color Color3
		{
			get
			{

				return ConversionRoutines.A(m_color3);
			}
			set
			{
				m_color3 = ConversionRoutines.C(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region Angle

		/// <summary>
		/// Shape angle.
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("Point rotation angle in degrees.")]
		public float Angle
		{
			get { return m_fAngle; }
			set
			{
				m_fAngle = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region LinearGradientDirection

		/// <summary>
		/// Shape linear gradient direction.
		/// </summary>
		[Description("Gradient direction.")]
		[DefaultValue(Direction.Down)]
		public Direction LinearGradientDirection
		{
			get { return m_enumLinearGradientDirection; }
			set
			{
				m_enumLinearGradientDirection = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion GradientFill

		#region GradientFill

		[Description("Gradient fill.")]
		[DefaultValue(GradientFillPoint.Edge)]
		public GradientFillPoint GradientFill
		{
			get { return m_enumGradientFill; }
			set
			{
				m_enumGradientFill = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region BorderWidth

		/// <summary>
		/// Border thickness in pixels
		/// </summary>
		[Description("Border width.")]
		[DefaultValue(typeof(float), "0")]
		public float BorderWidth
		{
			get { return m_fBorderWidth; }
			set
			{
				// Negative widths are clamped to 0.
				if (value < 0) value = 0;
				m_fBorderWidth = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region BodyThickness

		/// <summary>
		/// Shape body thickness in percent.
		/// </summary>
		[Description("Body thickness. Applies to Cross and Flag and FlagLightning shapes.")]
		[DefaultValue(typeof(float), "1")]
		public float BodyThickness
		{
			get { return m_fBodyThickness; }
			set
			{
				// Negative thickness is clamped to 0.
				if (value < 0) value = 0;
				m_fBodyThickness = value;
				OnPropertyChanged(this, this, 0, "");

			}
		}

		#endregion

		#region BorderColor

		/// <summary>
		/// Border color.
		/// </summary>
		[Description("Border color.")]
		public System.Windows.Media.Color BorderColor
		{
			get { return ConversionRoutines.A(m_colorBorder); }
			set
			{
				m_colorBorder = ConversionRoutines.C(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region Shape

		/// <summary>
		/// Point shape.
		/// Set correct value manually in here, because Framework does not utilize generics.
		/// </summary>
		[Description("Shape.")]
		public SHAPE Shape
		{
			get { return m_enumShape; }
			set
			{
				// Switching to a bitmap shape may resize the style to the image.
				ImplSetShape(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region BitmapImage

		/// <summary>
		/// Custom point shape. Custom points are located in same layer as upper most markers and points ie. they are rendered on top of series.
		/// </summary>
		[Description("Bitmap image, which is used when Shape is set to 'Bitmap'.")]
		public BitmapFrame BitmapImage
		{
			get { return ConversionRoutines.ToWPFImage(m_bitmapImage); }
			set
			{
				// The WPF frame is converted to a drawing image; a null frame clears the image.
				Image img = ConversionRoutines.ConvertFrameToImage(value);
				ImplSetBitmapImage(img);
				// A redraw is requested as well as the property notice so the new texture is
				// built.
				TriggerRedraw(0, null);
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region Bitmap alpha level.
		/// <summary>
		/// Bitmap alpha level.
		/// </summary>
		[DefaultValue(typeof(byte), "255")]
		[Description("Bitmap alpha level.")]
		public byte BitmapAlphaLevel
		{
			get { return m_btBitmapAlphaLevel; }
			set
			{
				// Setting the same level does nothing, so the texture is not rebuilt needlessly.
				if (value != m_btBitmapAlphaLevel)
				{
					m_btBitmapAlphaLevel = value;
					// The texture bakes in the alpha level, so it is dropped to be rebuilt; the
					// mip-mapped one is kept.
					if (0 <= m_iTextureIndex) ExtensionsClass.DisposeAndNull(ParentChart, ref m_iTextureIndex);
					OnPropertyChanged(this, this, 0, "");
				}
			}
		}
		#endregion BitmapAlphaLevel.

		#region BitmapImageTintColor

		/// <summary>
		/// Tint color for bitmap.
		/// </summary>
		[Description("Bitmap image tint color. Keep it White to display it normally.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "White")]
		public System.Windows.Media.Color BitmapImageTintColor
		{
			get { return ConversionRoutines.A(m_colorBitmapImageTint); }
			set
			{
				m_colorBitmapImageTint = ConversionRoutines.C(value);
				OnPropertyChanged(this, this, 0, "");

			}
		}
		#endregion

		#region UseImageSize

		/// <summary>
		/// Width and Height depend on image size when keeping this true.
		/// This property is valid when image is not null and Shape == .Bitmap.
		/// </summary>
		[DefaultValue(true)]
		[Description("Sets Width and Height properties from bitmap image dimensions.")]
		public bool UseImageSize
		{
			get
			{
				return m_bUseImageSize;
			}
			set
			{
				// Turning this on applies the image size at once; turning it off keeps the current
				// size.
				ImplSetUseImageSize(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region Antialiasing
		/// <summary>
		/// Antialiasing.
		/// </summary>
		[DefaultValue(true)]
		[Description("Anti-aliased point.")]
		public bool Antialiasing
		{
			get { return m_bAntialiasing; }
			set
			{
				m_bAntialiasing = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region ToString
		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			return "";
		}
		#endregion

		#endregion
	}

}
