using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace Arction.RenderingDefinitions
{
	/// <summary>
	/// A single text draw item for a batch, e.g. series name label.
	/// </summary>
	public class BatchTextDrawItem : IDisposable
	{
		public string m_strText;
		[NonSerialized()]
		public PointFloat m_pnLocation;
		[NonSerialized()]
		public SharedFont m_font;
		[NonSerialized()]
		public ColorRD m_color;
		[NonSerialized()]
		public Alignment m_enumHorizontalAlign;
		[NonSerialized()]
		public Alignment m_enumVerticalAlign;
		public double m_dAngle;
		[NonSerialized()]
		public RectangleRD m_rectFTextMeasured;
		public object m_objectRelated;
		public object m_titleRelated;
		[NonSerialized()]
		public PointFloat m_pnAnchor;
		public double m_dRadius;

		/// <summary>
		/// Anchor and radius are not parameters: every item starts with anchor (0.5, 0.5) and
		/// radius 0, to be changed after construction. rectFTextMeasured is only read and stored
		/// here, never written back to the caller.
		/// </summary>
		public BatchTextDrawItem(object related, object titleRelated, string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign, double angle, ref RectangleRD rectFTextMeasured)
		{
			m_objectRelated = related;
			m_titleRelated = titleRelated;
			m_strText = text;
			m_pnLocation = location;
			m_font = font;
			m_color = color;
			m_enumHorizontalAlign = horizontalAlign;
			m_enumVerticalAlign = verticalAlign;
			m_dAngle = angle;
			m_rectFTextMeasured = rectFTextMeasured;
			m_pnAnchor = new PointFloat(0.5f, 0.5f);
			m_dRadius = 0;
		}

		/// <summary>
		/// The same, with the measured size kept in a System.Drawing rectangle.
		/// </summary>
		public BatchTextDrawItem(object related, object titleRelated, string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign, double angle, ref RectangleF rectFTextMeasured)
		{
			RectangleRD measured = rectFTextMeasured;
			m_objectRelated = related;
			m_titleRelated = titleRelated;
			m_strText = text;
			m_pnLocation = location;
			m_font = font;
			m_color = color;
			m_enumHorizontalAlign = horizontalAlign;
			m_enumVerticalAlign = verticalAlign;
			m_dAngle = angle;
			m_rectFTextMeasured = measured;
			m_pnAnchor = new PointFloat(0.5f, 0.5f);
			m_dRadius = 0;
		}
		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
		}
		#endregion
	};

	/// <summary>
	/// For efficiency sake per-series properties are called here with one function call for updating all series' properties.
	/// </summary>
	public class MultiSeriesCommonProperties
	{
		/// <summary>
		/// Every per-series array gets length count, and the two-column arrays are [count, 2], so a
		/// series index must be below count for all of them. A count of 0 gives empty arrays; a
		/// negative count throws OverflowException. Fill stays null and StencilClearColor stays at
		/// Color 0 until set.
		/// </summary>
		public MultiSeriesCommonProperties(int count)
		{
			Color = new ColorRD[count];
			LineWidth = new float[count];
			YAxisMinMax = new double[count, 2];
			AxisMin = new double[count, 2];
			AxisFactor = new double[count, 2];
			PointCount = new int[count];
			VbStartIndex = new int[count];
			VbDataCount = new int[count];
			VbSpace = new int[count];
			AllStartIndex = new int[count];
			NewStartIndex = new int[count];
			NewEndIndex = new int[count];
			BlockCount = new int[count];
			IsSingleFloat = new bool[count];
			ClipRects = new RectangleRD[count];
			ClipAreas = new object[count];
			RenderCount = new int[count];
			RenderIndex = new int[count];
			// A new instance starts with RequireRefresh true, Multithreading false and every
			// SetupState entry false.
			RequireRefresh = true;
			Multithreading = false;
			SetupState = new bool[count];
		}

		public ColorRD[] Color;
		public float[] LineWidth;
		public double[,] YAxisMinMax; //[x,0] -> minimum, [x,1] -> maximum
        public double[,] AxisMin; //[x,0] -> minimum x, [x,1] -> Minimum y
		public double[,] AxisFactor; //[x,0] -> minimum, [x,1] -> maximum
		public int[] PointCount;
		public int[] VbStartIndex;
		public int[] VbDataCount;
		public int[] VbSpace;
		public int[] AllStartIndex;
		public int[] NewStartIndex;
		public int[] NewEndIndex;
		public int[] BlockCount;
		public bool[] IsSingleFloat;
		public RectangleRD[] ClipRects;
		public object[] ClipAreas;
		public int[] RenderCount;
		public int[] RenderIndex;
        public bool RequireRefresh;

        public object Fill; // Brush or LinearGradientBrush or LinearGradient2D

        public ColorRD StencilClearColor;

        public bool Multithreading;

        public bool[] SetupState;
	};

	/// <summary>
	/// Render device info structure.
	/// </summary>
	[Description("Render device info structure.")]
	public struct RenderDeviceInfo
	{
		[Description("Is the device created. If false, the other fields of this structure are not valid.")]
		public bool Created;
		[Description("True if optimal pure device mode is supported.")]
		public bool PureDevice;
		[Description("True if your graphics adapter supports fast vertex format.")]
		public bool FastVertexFormat;
		[Description("True if your graphics adapter supports vertex processing in hardware (GPU).")]
		public bool HardwareVertexProcessing;
		[Description("True if anti-aliasing is supported.")]
		public bool AntiAliasingSupported;
		[Description("True if anti-aliasing is supported.")]
		public bool ShaderModel3;
		[Description("True 32-bit index buffers are supported")]
		public bool IndexBuffers32Bit;
		[Description("Max index buffer size.")]
		public int IndexBufferMaxSize;
		[Description("Adapter Description.")]
		public string Description;
		[Description("GPU chip manufacturer ID.")]
		public int VendorID;
		[Description("Limited support for textures which size is not power of two.")]
		public bool TexturesSizesNonPowerOf2;
		[Description("Maximum texture width")]
		public int TextureMaxWidth;
		[Description("Maximum texture height")]
		public int TextureMaxHeight;
		[Category("Chart"), Description("DX Feature level of the current device.")]
		public DXFeatureLevel RenderDeviceFeatureLevel;
		[Description("True if anti-aliasing is supported.")]
		public bool D2Dv11Supported;
		[Description("True if D3DImage was used in drawing of the last frame.")]
		public bool D3DImageUsed;
		[Description("Memory in the graphics card (if information is available).")]
		public long Memory;
		// additional info
		public string AllGPUs;
		public string ActiveObjects;
		// The chart's own entries (010's GetRenderDeviceInfo): anti-aliasing limit, engine type and names, DPI.
		public Lazy<uint> MaxAntiAliasLevel;
		public RendererDeviceType RendererDeviceType;
		public string EngineName;
		public string EngineNameShort;
		public bool DpiAware;
		public float DpiXFactor;
		public float DpiYFactor;
		public int DpiX;
		public int DpiY;
		public override string ToString()
		{
			// String concatenation treats a null Description, AllGPUs or ActiveObjects as empty,
			// so a default instance still formats. The trailing "\n" here plus the leading "\n"
			// below leave a blank line after the description.
			string strStatus = "Description: " + Description + "\n";
			// Lowercase hex without zero padding: 255 prints as "0xff".
			strStatus += "\nVendor ID: 0x" + VendorID.ToString("x");
			// The remaining fields are listed even when Created is false, although they are then
			// not valid.
			if (Created)
			{
				strStatus += "\nRender device created: Yes";
			}
			else
			{
				strStatus += "\nRender device created: No";
			}
			if (PureDevice)
			{
				strStatus += "\nPure device: Yes";
			}
			else
			{
				strStatus += "\nPure device: No";
			}
			if (FastVertexFormat)
			{
				strStatus += "\nFast vertex format: Yes";
			}
			else
			{
				strStatus += "\nFast vertex format: No";
			}
			if (HardwareVertexProcessing)
			{
				strStatus += "\nHardware vertex processing: Yes";
			}
			else
			{
				strStatus += "\nHardware vertex processing: No";
			}
			if (AntiAliasingSupported)
			{
				strStatus += "\nAnti-aliasing: Yes";
			}
			else
			{
				strStatus += "\nAnti-aliasing: No";
			}
			if (ShaderModel3)
			{
				strStatus += "\nShader model 3: Yes";
			}
			else
			{
				strStatus += "\nShader model 3: No";
			}
			if (IndexBuffers32Bit)
			{
				strStatus += "\nIndex buffers: 32-bit";
			}
			else
			{
				strStatus += "\nIndex buffers: 16-bit";
			}
			// The flag means only limited support for non-power-of-two sizes. So true is reported
			// as No for arbitrary sizes, and false as Yes.
			if (TexturesSizesNonPowerOf2)
			{
				strStatus += "\nSupport arbitrary texture size: No";
			}
			else
			{
				strStatus += "\nSupport arbitrary texture size: Yes";
			}
			strStatus += "\nDX Device feature level: " + RenderDeviceFeatureLevel.ToString();
			strStatus += "\nD3DImage used on drawing: " + (D3DImageUsed ? "Yes" : "No");
			strStatus += "\nTexture max size (WxH): " + TextureMaxWidth.ToString() + "x" + TextureMaxHeight.ToString();
			// Zero or negative means the size is not known, and the line is left out.
			if (0 < Memory)
			{
				strStatus += "\nMemory on graphics card: " + Memory.ToString();
			}
			strStatus += "\nAll GPUs in system: " + AllGPUs;
			strStatus += "\nActive objects: " + ActiveObjects;
			return strStatus;
		}
	};

	/// <summary>
	/// Light source.
	/// </summary>
	public class Light3D
	{
		/// <summary>
		/// These initial values are always replaced, because the only constructor assigns every
		/// field. They would matter only for a constructor that leaves some fields out.
		/// </summary>
		public bool m_bEnabled = true;
		public LightType m_type = LightType.PointOfLight;
		public ColorRD m_ambientColor = ColorRD.Black;
		public ColorRD m_diffuseColor = ColorRD.White;
		public ColorRD m_specularColor = ColorRD.White;
		public PointDouble3D m_target;
		public bool m_bLocationFromCamera;
		public PointDouble3D m_location;
		public double m_dSpotlightDistribution;
		public double m_dSpotlightConeAngle;
		public double m_dAttn0;
		public double m_dAttn1;
		public double m_dAttn2;

		public Light3D(bool enabled, LightType lighttype, ColorRD ambient, ColorRD diffuce, ColorRD specular, PointDouble3D target, bool locationFromCamera, PointDouble3D location, double spotlightDistribution, double spotlightConeAngle, double att0, double att1, double att2)
		{
			m_bEnabled = enabled;
			m_type = lighttype;
			m_ambientColor = ambient;
			m_diffuseColor = diffuce;
			m_specularColor = specular;
			m_target = target;
			m_bLocationFromCamera = locationFromCamera;
			m_location = location;
			m_dSpotlightDistribution = spotlightDistribution;
			m_dSpotlightConeAngle = spotlightConeAngle;
			m_dAttn0 = att0;
			m_dAttn1 = att1;
			m_dAttn2 = att2;
		}

	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct BufferStatistics
	{
		public int CreatedDescriptors;
		public int CreatedBuffers;
		public int DescriptorReuses;
		public int BufferReuseOld;
		public int BufferReuseReAssign;
		public int BufferUpdates;
		public int BufferDisposes;
		public int BufferUnnecessaryUpdates;
		public int BufferFreeings;
		/// <summary>
		/// Resets all nine counters. A counter added to the struct must also be reset here, or it
		/// keeps counting across Clear calls.
		/// </summary>
		public void Clear()
		{
			CreatedDescriptors = 0;
			CreatedBuffers = 0;
			DescriptorReuses = 0;
			BufferReuseOld = 0;
			BufferReuseReAssign = 0;
			BufferUpdates = 0;
			BufferDisposes = 0;
			BufferFreeings = 0;
			BufferUnnecessaryUpdates = 0;
		}
	}


	public struct PointShapeData
	{
		public Shape shape;
		public int textureID;
		public bool antialiasing;
		public float width;
		public float height;
		public int color1;
		public int color2;
		public int color3;
		public GradientFillPoint gradientFillPoint;
		public Direction gradientDirection;
		public float borderWidth;
		public int colorBorder;
		public float angle;
		public int colorBitmapTint;
		//
		public float bodyThickness;
		//
		public PointInt position2D;
		public ShapeType ShapeType;
		public PointShape3D Shape3D;
		public SizeFloat3D Size3D;
		public int DetailLevel;
		public double RotateX;
		public double RotateY;
		public double RotateZ;
		public bool OnlyPositionChanged;
		/// <summary>
		/// Shape 2D.
		/// </summary>
		public PointShapeData(Shape shape, float width, float height)
			: this(shape, width, height, 0, 0, 0, 0, 1, 0, 1)
		{
		}

		/// <summary>
		/// All other fields get fixed values here: textureID -1, antialiasing on, Edge gradient
		/// fill toward Down, 2D shape type with Box as the 3D shape, zero Size3D, position and
		/// rotations, and detail level 1. The three-argument form passes zero colours, border width
		/// 1, angle 0 and body thickness 1.
		/// </summary>
		public PointShapeData(Shape shape, float width, float height, int color1, int color2, int color3,
			int colorBorder, float borderWidth, float angle, float bodyThickness = 1.0f)
		{
			this.shape = shape;
			this.width = width;
			this.height = height;
			this.color1 = color1;
			this.color2 = color2;
			this.color3 = color3;
			this.colorBorder = colorBorder;
			this.borderWidth = borderWidth;
			this.angle = angle;
			this.bodyThickness = bodyThickness;
			//
			textureID = -1;
			antialiasing = true;
			gradientFillPoint = GradientFillPoint.Edge;
			gradientDirection = Direction.Down;
			colorBitmapTint = 0;
			//
			Shape3D = PointShape3D.Box;
			ShapeType = ShapeType.Shape2D;
			Size3D = new SizeFloat3D();
			DetailLevel = 1;
			RotateX = 0;
			RotateY = 0;
			RotateZ = 0;
			position2D = new PointInt();
			OnlyPositionChanged = false;
		}

		/// <summary>
		/// Compares every field except OnlyPositionChanged, so two values differing only in that
		/// flag are equal. A field added to the struct has to be added here as well. Floats and
		/// doubles are compared exactly, so a NaN in any of them makes a value unequal to itself.
		/// </summary>
		public bool Equals(PointShapeData obj)
		{
			PointShapeData other = obj;

			if (other.angle != angle) return false;
			if (other.position2D.X != position2D.X) return false;
			if (other.position2D.Y != position2D.Y) return false;
			if (other.antialiasing != antialiasing) return false;
			if (other.bodyThickness != bodyThickness) return false;
			if (other.borderWidth != borderWidth) return false;
			if (other.color1 != color1) return false;
			if (other.color2 != color2) return false;
			if (other.color3 != color3) return false;
			if (other.colorBitmapTint != colorBitmapTint) return false;
			if (other.colorBorder != colorBorder) return false;
			if (other.DetailLevel != DetailLevel) return false;
			if (other.gradientDirection != gradientDirection) return false;
			if (other.gradientFillPoint != gradientFillPoint) return false;
			if (other.height != height) return false;
			if (other.RotateX != RotateX) return false;
			if (other.RotateY != RotateY) return false;
			if (other.RotateZ != RotateZ) return false;
			if (other.shape != shape) return false;
			if (other.Shape3D != Shape3D) return false;
			if (other.ShapeType != ShapeType) return false;
			
			{
				if (other.Size3D.Width != Size3D.Width) return false;
				if (other.Size3D.Height != Size3D.Height) return false;
				if (other.Size3D.Depth != Size3D.Depth) return false;
			}
			if (other.textureID != textureID) return false;
			if (other.width != width) return false;
			return true;
		}
	}

	/// <summary>
	/// Generic color type.
	/// </summary>
	[Serializable]
	[Description("Generic color type.")]
	public struct ColorRD
	{
		/// <summary>
		/// All channels zero, the same value as default(ColorRD); IsEmpty tests for this value.
		/// </summary>
		public static readonly ColorRD Empty = new ColorRD(0);
		public static readonly ColorRD AliceBlue = new ColorRD(0xFFF0F8FF);
		public static readonly ColorRD Aqua = new ColorRD(0xFF00FFFF);
		public static readonly ColorRD Azure = new ColorRD(0xFFF0FFFF);
		public static readonly ColorRD Beige = new ColorRD(0xFFF5F5DC);
		public static readonly ColorRD Black = new ColorRD(0xFF000000);
		public static readonly ColorRD Blue = new ColorRD(0xFF0000FF);
		/// <summary>
		/// Same value as Aqua, so the two compare equal and hash the same.
		/// </summary>
		public static readonly ColorRD Cyan = new ColorRD(0xFF00FFFF);
		public static readonly ColorRD DarkBlue = new ColorRD(0xFF00008B);
		public static readonly ColorRD DarkCyan = new ColorRD(0xFF008B8B);
		public static readonly ColorRD DarkGray = new ColorRD(0xFFA9A9A9);
		public static readonly ColorRD DarkOrange = new ColorRD(0xFFFF8C00);

		/// <summary>
		/// DimGray.
		/// </summary>
		public static readonly ColorRD DimGray = new ColorRD(0xFF696969);

		/// <summary>
		/// DodgerBlue.
		/// </summary>
		public static readonly ColorRD DodgerBlue = new ColorRD(0xFF1E90FF);

		public static readonly ColorRD Gainsboro = new ColorRD(0xFFDCDCDC);

		/// <summary>
		/// Gold.
		/// </summary>
		public static readonly ColorRD Gold = new ColorRD(0xFFFFD700);

		/// <summary>
		/// Gray.
		/// </summary>
		public static readonly ColorRD Gray = new ColorRD(0xFF808080);

		/// <summary>
		/// Green.
		/// </summary>
		public static readonly ColorRD Green = new ColorRD(0xFF008000);

		/// <summary>
		/// LightGray.
		/// </summary>
		public static readonly ColorRD LightGray = new ColorRD(0xFFD3D3D3);
		
		/// <summary>
		/// LightGreen.
		/// </summary>
		public static readonly ColorRD LightGreen = new ColorRD(0xFF90EE90);

		/// <summary>
		/// LightSteelBlue.
		/// </summary>
		public static readonly ColorRD LightSteelBlue = new ColorRD(0xFFB0C4DE);

		/// <summary>
		/// Lime.
		/// </summary>
		public static readonly ColorRD Lime = new ColorRD(0xFF00FF00);
		
		/// <summary>
		/// Magenta.
		/// </summary>
		public static readonly ColorRD Magenta = new ColorRD(0xFFFF00FF);
		/// <summary>
		/// MidnightBlue.
		/// </summary>
		public static readonly ColorRD MidnightBlue = new ColorRD(0xFF191970);

		/// <summary>
		/// Navy.
		/// </summary>
		public static readonly ColorRD Navy = new ColorRD(0xFF000080);

		/// <summary>
		/// Orange.
		/// </summary>
		public static readonly ColorRD Orange = new ColorRD(0xFFFFA500);

		/// <summary>
		/// Purple.
		/// </summary>
		public static readonly ColorRD Purple = new ColorRD(0xFF800080);

		/// <summary>
		/// Red.
		/// </summary>
		public static readonly ColorRD Red = new ColorRD(0xFFFF0000);

		/// <summary>
		/// RoyalBlue.
		/// </summary>
		public static readonly ColorRD RoyalBlue = new ColorRD(0xFF4169E1);

		public static readonly ColorRD Sienna = new ColorRD(0xFFA0522D);

		public static readonly ColorRD Silver = new ColorRD(0xFFC0C0C0);

		/// <summary>
		/// SkyBlue.
		/// </summary>
		public static readonly ColorRD SkyBlue = new ColorRD(0xFF87CEEB);
		/// <summary>
		/// SteelBlue.
		/// </summary>
		public static readonly ColorRD SteelBlue = new ColorRD(0xFF4682B4);

		/// <summary>
		/// Teal.
		/// </summary>
		public static readonly ColorRD Teal = new ColorRD(0xFF008080);

		/// <summary>
		/// Alpha 0 with white RGB. This is not equal to Empty, and IsEmpty is false for it.
		/// </summary>
		public static readonly ColorRD Transparent = new ColorRD(0x00FFFFFF);

		public static readonly ColorRD Yellow = new ColorRD(0xFFFFFF00);

		/// <summary>
		/// Violet.
		/// </summary>
		public static readonly ColorRD Violet = new ColorRD(0xFFEE82EE);

		/// <summary>
		/// White.
		/// </summary>
		public static readonly ColorRD White = new ColorRD(0xFFFFFFFF);

		/// <summary>
		/// WhiteSmoke.
		/// </summary>
		public static readonly ColorRD WhiteSmoke = new ColorRD(0xFFF5F5F5);
		/// <summary>
		/// for serialization reasons only (shouldn't be needed in the actual model)
		/// </summary>
		public int Color;

		private byte m_bA;
		private byte m_bR;
		private byte m_bG;
		private byte m_bB;

		public byte A
		{
			get
			{
				return m_bA;
			}
		}

		public byte R
		{
			get
			{
				return m_bR;
			}
		}

		public byte G
		{
			get
			{
				return m_bG;
			}
		}

		public byte B
		{
			get
			{
				return m_bB;
			}
		}
		/// <summary>
		/// True only when all 32 bits are zero, which is Empty and default(ColorRD). Transparent
		/// has alpha 0 but nonzero RGB, so it is not empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return (Color == 0);
			}
		}
		/// <summary>
		/// Unpacks ARGB with blue in the low byte: the bits 0x80FF4000 give A=0x80, R=0xFF, G=0x40,
		/// B=0x00. Masking each byte with 0xff keeps the sign-extending shift of a negative int
		/// from leaking into the channels.
		/// </summary>
		public ColorRD(int color)
		{
			Color = color;

			m_bB = (byte) (color & 0xff);
			color >>= 8;
			m_bG = (byte) (color & 0xff);
			color >>= 8;
			m_bR = (byte) (color & 0xff);
			color >>= 8;
			m_bA = (byte) (color & 0xff);
		}

		/// <summary>
		/// In the default unchecked context the cast keeps the bit pattern. So 0xFF0000FF becomes a
		/// negative int and unpacks to A=255, R=0, G=0, B=255. The opaque named colours above are
		/// uint literals and all come through here.
		/// </summary>
		public ColorRD(uint color)
			: this((int) color)
		{
		}

		public ColorRD(byte a, byte r, byte g, byte b)
		{
			m_bA = a;
			m_bR = r;
			m_bG = g;
			m_bB = b;
			// Packs into the same layout the int constructor reads, so Color and the four bytes
			// agree. The alpha term goes through a long because of the uint mask and is cast back,
			// which puts A=255 in the sign bit: (255,0,0,0) gives Color -16777216.
			Color = (int)((m_bA << 24) & 0xFF000000) | ((m_bR << 16) & 0x00FF0000) | ((m_bG << 8) & 0x0000FF00) | m_bB;
		}

		public static ColorRD FromArgb(int color)
		{
			return new ColorRD(color);
		}

		/// <summary>
		/// Alpha is fixed at 255. Arguments outside 0 to 255 are cast to byte and wrap instead of
		/// throwing: 256 gives 0, -1 gives 255.
		/// </summary>
		public static ColorRD FromArgb(int r, int g, int b)
		{
			return new ColorRD(255, (byte) r, (byte) g, (byte) b);
		}

		/// <summary>
		/// The same wrapping applies to all four arguments, alpha included.
		/// </summary>
		public static ColorRD FromArgb(int a, int r, int g, int b)
		{
			return new ColorRD((byte) a, (byte) r, (byte) g, (byte) b);
		}

		/// <summary>
		/// Keeps the RGB of color and replaces only its alpha.
		/// </summary>
		public static ColorRD FromArgb(int a, ColorRD color)
		{
			return new ColorRD((byte) a, color.R, color.G, color.B);
		}

		private void UpdateColorFromComponents()
		{
			Color = (m_bA << 24) | (m_bR << 16) | (m_bG << 8) | (m_bB);
		}

		/// <summary>
		/// Equality, Equals and GetHashCode use only the packed Color and never read A, R, G or B.
		/// Every constructor fills both. Assigning the public Color field afterwards leaves the
		/// four bytes unchanged, so the two views then disagree.
		/// </summary>
		public static bool operator ==(ColorRD c1, ColorRD c2)
		{
			return c1.Color == c2.Color;
		}

		public static bool operator !=(ColorRD c1, ColorRD c2)
		{
			return c1.Color != c2.Color;
		}

		/// <summary>
		/// Scales alpha as well as RGB and truncates each product. So 0.5 * White gives
		/// (127,127,127,127), a half-transparent colour, not opaque grey.
		/// </summary>
		public static ColorRD operator *(ColorRD c1, double m)
		{
			return new ColorRD((byte)(c1.A * m), (byte)(c1.R * m), (byte)(c1.G * m), (byte)(c1.B * m));
		}

		public static ColorRD operator *(double m, ColorRD c1)
		{
			return c1 * m;
		}

		/// <summary>
		/// Each channel sum is cast to byte, which wraps modulo 256 in the default unchecked
		/// context instead of clamping: 200 + 100 gives 44. Alpha is summed too, so adding two
		/// opaque colours gives alpha 254.
		/// </summary>
		public static ColorRD operator +(ColorRD c1, ColorRD c2)
		{
			return new ColorRD((byte)(c1.A + c2.A), (byte)(c1.R + c2.R), (byte)(c1.G + c2.G), (byte)(c1.B + c2.B));
		}

		/// <summary>
		/// Component-wise copy. Converting to the WPF colour and back keeps all four channels.
		/// </summary>
		public static implicit operator System.Windows.Media.Color(ColorRD color)
		{
			return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
		}

		public static implicit operator ColorRD(System.Windows.Media.Color color)
		{
			return new ColorRD(color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// System.Drawing.Color.FromArgb takes the same packed layout, so the int is passed
		/// unchanged. The result is an unnamed colour, so == against a named System.Drawing.Color
		/// such as Red is false even when the ARGB matches.
		/// </summary>
		public static implicit operator System.Drawing.Color(ColorRD color)
		{
			return System.Drawing.Color.FromArgb(color.Color);
		}

		public static implicit operator ColorRD(System.Drawing.Color color)
		{
			// ToArgb gives the same packed layout the int constructor reads, so the channels carry
			// over unchanged.
			return new ColorRD(color.ToArgb());
		}

		//these are unsigned - if you take an ARGB and convert it raw, you'll get a unit and not an int, which is why ToArgb returns int and not uint
		public static implicit operator ColorRD(int color)
		{
			return new ColorRD(color);
		}

		public static implicit operator ColorRD(uint color)
		{
			return new ColorRD(color);
		}

		public int ToArgb()
		{
			return Color;
		}

		/// <summary>
		/// positionPercents runs from 0 to 100, not 0 to 1. Values at or beyond either end return
		/// that endpoint unchanged. In between, each channel is interpolated and truncated: Black
		/// to White at 50 gives 127.5, stored as 127. The result always lies between the two
		/// channel values, so it cannot wrap.
		/// </summary>
		public ColorRD CalculateGradient(ColorRD colorTo, double positionPercents)
		{
			if (positionPercents <= 0)
				return this;
			else if (positionPercents >= 100)
				return colorTo;

			return new ColorRD((byte)((A + ((positionPercents * (colorTo.A - A)) / 100))),
				(byte)((R + ((positionPercents * (colorTo.R - R)) / 100))),
				(byte)((G + ((positionPercents * (colorTo.G - G)) / 100))),
				(byte)((B + ((positionPercents * (colorTo.B - B)) / 100))));
		}

		/// <summary>
		/// The hash is the packed value, which keeps it consistent with == and Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return Color;
		}

		public override bool Equals(object obj)
		{
			return (obj is ColorRD) && ((ColorRD) obj == this);
		}

		public override string ToString()
		{
			// X8 prints the two's-complement bits, so Red gives "0xFFFF0000" even though its Color
			// is negative.
			return string.Format("0x{0:X8}", Color);
		}

		public string ToIntegerString()
		{
			// 15 is the longest possible result: four three-digit values plus three commas, as in
			// "255,255,255,255".
			StringBuilder strARGB = new StringBuilder(15);

			strARGB.Append(A.ToString("0") + ",");
			strARGB.Append(R.ToString("0") + ",");
			strARGB.Append(G.ToString("0") + ",");
			strARGB.Append(B.ToString("0"));
			return strARGB.ToString();
		}
	};
	/// <summary>
	/// General alignment.
	/// </summary>
	[Description("General alignment.")]
	public enum Alignment {
		/// <summary>
		/// Towards negative side from the position.
		/// </summary>
		[Description("Towards negative side from the position.")]
		Near = 1,
		/// <summary>
		/// Center in relation to the position.
		/// </summary>
		[Description("Center in relation to the position.")]
		Center = 2,
		/// <summary>
		/// Towards positive coordinates from the position.
		/// </summary>
		[Description("Towards positive coordinates from the position.")]
		Far = 3,
		Negative = Near,
		Positive = Far,
		Left = Near,
		Top = Near,
		Right = Far,
		Bottom = Far,
		Middle = Center,
		// Spellings of 010's legend drawing (text placed from its top left corner, so it starts at the location).
		TopLeft = Far,
		BottomLeft = Far,
		left = Far,
		right = Far,
		// The WPF chart's spellings that mean the same on both axes (it passes them as the horizontal and the
		// vertical alignment alike; NearNear and Min, as TopLeft, place legend texts from their top left corner).
		Centre = Center,
		Centered = Center,
		MiddleCenter = Center,
		NearNear = Far,
		Min = Far,
		AlignCenter = Center
	};

	/// <summary>
	/// Arrow style
	/// </summary>
	[Description("Arrow style")]
	public enum ArrowStyle {
		/// <summary>
		/// No arrow
		/// </summary>
		[Description("No arrow")]
		None = 0,
		/// <summary>
		/// Square
		/// </summary>
		[Description("Square")]
		Square = 1,
		/// <summary>
		/// Arrow
		/// </summary>
		[Description("Arrow")]
		Arrow = 2,
		/// <summary>
		/// Circle
		/// </summary>
		[Description("Circle")]
		Circle = 3,
		/// <summary>
		/// Caliper
		/// </summary>
		[Description("Caliper")]
		Caliper = 4,
		ArrowOpen = 5,
		ArrowClosed = 6,
		ArrowFilled = 7,
		ArrowFilledGround = 8
	}


	/// <summary>
	/// BarShape3D
	/// </summary>
	public enum BarShape3D {
		[Description("Box.")]
		Simple = 0, // Box.
		[Description("Cylinder.")]
		Cylinder = 1, // Cylinder.
		[Description("Rounded cylinder.")]
		RoundedCylinder = 2, // Rounded cylinder.
		[Description("Cone.")]
		Cone = 3, // Cone.
		[Description("Cone reversed.")]
		ReversedCone = 4, // Cone reversed.
		[Description("Pyramid.")]
		Pyramid = 5, // Pyramid.
		[Description("Pyramid reversed.")]
		ReversedPyramid = 6, // Pyramid reversed.
		[Description("Ellipsoid.")]
		Ellipsoid = 7,  // Ellipsoid.
		[Description("Beveled.")]
		Beveled = 8,
		Bar = 9,
		Cube = 10,
		Ellipse = 11,
		HollowBar = 12,
		HollowReverseTriangle = 13,
		HollowTriangle = 14,
		ReverseTriangle = 15,
		Triangle = 16,
		Step = 17,
		CylinderUp = 18,
		CylinderDown = 19,
		PyramidUp = 20,
		PyramidDown = 21,
		PyramidFlat = 22,
		EndStepUp = 23,
		EndStepDown = 24,
		CubeFlat = 25
	}

	/// <summary>
	/// Bitmap anti-aliasing options.
	/// </summary>
	[Description("Bitmap anti-aliasing options.")]
	public class BitmapAntialiasOptions
	{
		[Description("Use 1 to get high blur effect")]
		public int ActualPixelWeight = 1;
		[Description("Use resolutionDivider to divide the output bitmap size.")]
		public int ResolutionDivider = 1;
		[Description("Use blur radius >= 1. With 1, blur takes current pixel and one pixel from all directions.")]
		public int BlurRadius = 1;

		public override string ToString()
		{
			return "";
		}
	}

	public enum BitmapColorOrder
	{
		BGRA = 0x00,
		RGBA = 0x01
	}

	public enum BitmapDataType
	{
		Byte = 0x00,
		Float32 = 0x01
	}

	/// <summary>
	/// Bitmap fill layout.
	/// </summary>
	[Description("Bitmap fill layout.")]
	public enum BitmapFillLayout {
		/// <summary>
		/// Center the image.
		/// </summary>
		[Description("Center the image.")]
		Center = 0x00,
		/// <summary>
		/// Stretch to fit width and height.
		/// </summary>
		[Description("Stretch to fit width and height.")]
		Stretch = 0x01,
		/// <summary>
		/// Tile images.
		/// </summary>
		[Description("Tile images.")]
		Tile = 0x02,
		[Description("Fit image to fill area and keep original image aspect ratio.")]
		Fit = 0x03,
		tiled = Tile,
		None = 0x04,
		// Placed by its own position and size (the WPF chart's rotated bitmap fill; 012 names it so).
		PositionSize = 0x05
	}

	public enum BitmapSaveFormat
	{
		Bmp = 0x00,
		Gif = 0x01,
		Jpg = 0x02,
		Png = 0x03,
		Tif = 0x04,
		Wmf = 0x05,
		// The WPF chart's spellings (its bitmap data saves with the WPF encoders in this order).
		BSF_Bmp = Bmp,
		BSF_Gif = Gif,
		BSF_Jpeg = Jpg,
		BSF_Png = Png,
		BSF_Tiff = Tif,
		BSF_Wmp = Wmf
	}

	/// <summary>
	/// Blend operations
	/// </summary>
	public enum BlendOperation {
		/// <summary>
		/// Source color and destination color are added. 
		/// </summary>
		Add = 0x01,
		/// <summary>
		/// Destination color is subtracted from source color.
		/// </summary>
		Subtract = 0x02,
		/// <summary>
		/// Source color is subtracted from destination color.
		/// </summary>
		ReverseSubtract = 0x03,
		/// <summary>
		/// The smaller of the source color and destination color is used. 
		/// </summary>
		Minimum = 0x04,
		/// <summary>
		/// The larger of the source color and destination color is used. 
		/// </summary>
		Maximum = 0x05
	}

	/// <summary>
	/// Blend options
	/// </summary>
	public enum BlendOption {
		/// <summary>
		///  Blend factor is (0, 0, 0, 0) 
		/// </summary>
		Zero = 0x01,
		/// <summary>
		///  Blend factor is (1, 1, 1, 1) 
		/// </summary>
		One = 0x02,
		/// <summary>
		///  Blend factor is (Rs, Gs, Bs, As) 
		/// </summary>
		SourceColor = 0x03,
		/// <summary>
		///  Blend factor is (1 - Rs, 1 - Gs, 1 - Bs, 1 - As) 
		/// </summary>
		InverseSourceColor = 0x04,
		/// <summary>
		///  Blend factor is (As, As, As, As) 
		/// </summary>
		SourceAlpha = 0x05,
		/// <summary>
		///  Blend factor is ( 1 - As, 1 - As, 1 - As, 1 - As) 
		/// </summary>
		InverseSourceAlpha = 0x06,
		/// <summary>
		///  Blend factor is (Ad, Ad, Ad, Ad) 
		/// </summary>
		DestinationAlpha = 0x07,
		/// <summary>
		///  Blend factor is (1 - Ad, 1 - Ad, 1 - Ad, 1 - Ad) 
		/// </summary>
		InverseDestinationAlpha = 0x08,
		/// <summary>
		///  Blend factor is (Rd, Gd, Bd, Ad) 
		/// </summary>
		DestinationColor = 0x09,
		/// <summary>
		///  Blend factor is (1 - Rd, 1 - Gd, 1 - Bd, 1 - Ad) 
		/// </summary>
		InverseDestinationColor = 0x0a,
		/// <summary>
		///  Blend factor is (f, f, f, 1); where f = min(As, 1 - Ad) 
		/// </summary>
		SourceAlphaSaturate = 0x0b,
		/// <summary>
		///  Blend factor is set with IDirect3DDevice9::SetRenderState, using the D3DRS_BLENDFACTOR state value. 
		/// </summary>
		BlendFactor = 0x0e,
		/// <summary>
		///  Blend factor is the inverse of the D3DBLEND_BLENDFACTOR state. 
		/// </summary>
		InverseBlendFactor = 0x0f,
		/// <summary>
		///  Blend factor is the second source color, using the RGB components of the second source color. 
		/// </summary>
		SecondarySourceColor = 0x10,
		/// <summary>
		///  Blend factor is the inverse, using the RGB components, of the second source color. 
		/// </summary>
		InverseSecondarySourceColor = 0x11,
		/// <summary>
		///  Blend factor is the second source alpha. 
		/// </summary>
		SecondarySourceAlpha = 0x12,
		/// <summary>
		///  Blend factor is the inverse of the second source alpha. 
		/// </summary>
		InverseSecondarySourceAlpha = 0x13,
		SrcAlpha = SourceAlpha,
		InvSrcAlpha = InverseSourceAlpha,
		InvSourceAlpha = InverseSourceAlpha
	}

	/// <summary>
	/// Border type.
	/// </summary>
	[Description("Border type.")]
	/// <summary>
	/// The renderer as the chart's nodes are prepared for it (the event markers' Init); the callers name no member.
	/// </summary>
	public interface CRenderingInterface
	{
	}

	public enum BorderType
	{
		/// <summary>
		/// No border
		/// </summary>
		[Description("No border")]
		None = 0,
		/// <summary>
		/// Border is inside the object
		/// </summary>
		[Description("Border is inside the object")]
		Inner = 1,
		/// <summary>
		/// Border is outside the object
		/// </summary>
		[Description("Border is outside the object")]
		Outer = 2,
		BORDER_INSIDE = Inner,
		BORDER_OUTSIDE = Outer,
		// Border on the right and bottom sides (011's Smith data cursor labels); the engines draw no border for it.
		RightBottom = 3,
		// Spellings of 010's round axes (a plain border, drawn inside).
		Normal = Inner,
		RoundedLine = Inner,
		// The WPF chart's spellings (its round axes' scale nibs: 011 Full, 025 InsideOfRectangle).
		// Spellings of the WPF chart's polar axis nibs (011 Full, 025 InsideOfRectangle: the same call).
		Full = Inner,
		InsideOfRectangle = Inner
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct BufferCountStats
	{
		public long Free;
		public long InUse;
		public long Total;
		public long Old;
	}

	/// <summary>
	/// The contour line type for Surface series, 3D
	/// </summary>
	[Description("The contour line type for Surface series, 3D")]
	public enum ContourLineType3D
	{
		/// <summary>
		/// No contour line.
		/// </summary>
		[Description("No contour line.")]
		None = 0,
		/// <summary>
		/// Performance optimized thin vertical zones based on Y-field (height). All lines use same color..
		/// </summary>
		[Description("Performance optimized thin vertical zones based on Y-field (height). All lines use same color..")]
		FastColorZones = 1,
		/// <summary>
		/// Performance optimized thin zone at palette step edge based on Y-field (height), various colors set by the palette.
		/// </summary>
		[Description("Performance optimized thin zone at palette step edge based on Y-field (height), various colors set by the palette.")]
		FastPalettedZones = 2,
		/// <summary>
		/// The contour lines is calculated based on Y-field (height in the 3D Surface series data point). Single color.
		/// </summary>
		[Description("The contour lines is calculated based on Y-field (height in the 3D Surface series data point). Single color.")]
		ColorLineByY = 3,
		/// <summary>
		/// The contour lines is calculated based on Y-field (height in the 3D Surface series data point). Various colors set by the palette.
		/// </summary>
		[Description("The contour lines is calculated based on Y-field (height in the 3D Surface series data point). Various colors set by the palette.")]
		PalettedLineByY = 4,
		/// <summary>
		/// The contour lines is calculated based on Value-field (in the 3D Surface series data point). Single color.
		/// </summary>
		[Description("The contour lines is calculated based on Value-field (in the 3D Surface series data point). Single color.")]
		ColorLineByValue = 5,
		/// <summary>
		/// The contour lines is calculated based on Value-field (in the 3D Surface series data point). Various colors set by the palette.
		/// </summary>
		[Description("The contour lines is calculated based on Value-field (in the 3D Surface series data point). Various colors set by the palette.")]
		PalettedLineByValue = 6
	}

	/// <summary>
	/// The contour line type for Intensity/Color map series, 2D
	/// </summary>
	[Description("The contour line type for Intensity/Color map series, 2D")]
	public enum ContourLineTypeXY
	{
		/// <summary>
		/// No contour line.
		/// </summary>
		[Description("No contour line.")]
		None = 0,
		/// <summary>
		/// Performance optimized thin zone at palette step edge.
		/// </summary>
		[Description("Performance optimized thin zone at palette step edge.")]
		FastColorZones = 1,
		/// <summary>
		/// Performance optimized thin zone at palette step edge, various colors set by the palette.
		/// </summary>
		[Description("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
		FastPalettedZones = 2,
		/// <summary>
		/// The contour lines are made with actual lines. Single color.
		/// </summary>
		[Description("The contour lines are made with actual lines. Single color.")]
		ColorLine = 3,
		/// <summary>
		/// The contour lines are made with actual lines. Various colors set by the palette.
		/// </summary>
		[Description("The contour lines are made with actual lines. Various colors set by the palette.")]
		PalettedLine = 4,
		Join = 5,
		Spline = 6
	};

	/// <summary>
	/// No member is 0, so default(Cull) matches none of the named values.
	/// </summary>
	public enum Cull {
		None = 0x01,
		Clockwise = 0x02,
		Counterclockwise = 0x03,
		CCW = Counterclockwise,
		CounterClockwise = Counterclockwise,
		CounterClockWise = Counterclockwise,
		CW = Clockwise,
		NONE = None
	}

	public enum CustomTickAndGridRendering
	{
		/// <summary>
		/// Style Ticks and Grid.
		/// </summary>
		[Description("Style Ticks and Grid.")]
		Both = 0,
		/// <summary>
		/// Style Tick.
		/// </summary>
		[Description("Style Tick.")]
		Tick = 1,
		/// <summary>
		/// Style Grid.
		/// </summary>
		[Description("Style Grid.")]
		Grid = 2
	}

	/// <summary>
	/// DX Feature level
	/// </summary>
	[Description("DX Feature level")]
	public enum DXFeatureLevel
	{
		/// <summary>
		/// Each value holds the version in its upper digits, with the major number written in hex:
		/// DX_10_1 is 0xa100, where a stands for 10. Higher levels are larger integers, so DX_11_0
		/// &gt; DX_10_1 &gt; DX_9_3 when compared numerically.
		/// </summary>
		Unknown = 0x0,
		DX_9_1 = 0x9100,
		DX_9_2 = 0x9200,
		DX_9_3 = 0x9300,
		DX_10_0 = 0xa000,
		DX_10_1 = 0xa100,
		DX_11_0 = 0xb000,
		Feature_9_1 = DX_9_1
	}

	public enum DeviceType
	{
		Hardware = 0x00,
		Software = 0x01,
		Reference = 2,
		// Same value as RendererDeviceType.XNASearch: the Direct3D 9 engine keeps the requested kind by casting.
		XNA = 8
	}

	/// <summary>
	/// Directions.
	/// </summary>
	[Description("Directions.")]
	public enum Direction
	{
		/// <summary>
		/// None.
		/// </summary>
		[Description("None.")]
		None = 0x00,
		/// <summary>
		/// Right.
		/// </summary>
		[Description("Right.")]
		Right = 0x01,
		/// <summary>
		/// Up.
		/// </summary>
		[Description("Up.")]
		Up = 0x02,
		/// <summary>
		/// Left.
		/// </summary>
		[Description("Left.")]
		Left = 0x03,
		/// <summary>
		/// Down.
		/// </summary>
		[Description("Down.")]
		Down = 0x04,
		/// <summary>
		/// Vertical (right).
		/// </summary>
		[Description("Vertical (right).")]
		Vertical = 0x05,
		/// <summary>
		/// Horizontal (down).
		/// </summary>
		[Description("Horizontal (down).")]
		Horizontal = 0x06,
		Back = 7,
		BackDiagonal = 8,
		Bottom2Top = 9,
		ForwardDiagonal = 10,
		ForwardHorizontal = 11,
		Front = 12,
		LeftRight = 13,
		LeftUp = 14,
		MainDiagonal = 15,
		PerpendicularToMainDiagonal = 16,
		PerpendicularToSideDiagonals = 17,
		RightDown = 18,
		SideDiagonals = 19,
		Square = 20,
		Top2Bottom = 21,
		UpDown = 22,
		LeftToRight = Right,
		RightToLeft = Left,
		TopToBottom = Down,
		TopToBottomGradient = Down,
		BottomToTop = Up,
		LEFT = Left,
		RIGHT = Right,
		UP = Up,
		DOWN = Down,
		Top = Up,
		Bottom = Down,
		AxisX = Horizontal,
		AxisY = Vertical,
		FORWARD_DIAGONAL = ForwardDiagonal,
		BACKWARD_DIAGONAL = BackDiagonal,
		Invalid = None,
		BOTH_DIAGONAL = 23,
		Center = 24,
		NE = 25,
		NW = 26,
		SE = 27,
		SW = 28,
		TopLeftToBottomRight = 29,
		BottomLeftToTopRight = 30,
		InsideTopLeftAndOutsideBottomRight = 31,
		InsideBottomRightAndOutsideTopLeft = 32,
		Angled_Quarter = 33,
		// 011's Smith data cursor's name of the same direction.
		LeftTopToRightBottom = TopLeftToBottomRight,
		// The spelling of 010's Smith axis nibs (drawn as the round axes' nibs).
		Angular = Horizontal
	}

	/// <summary>
	/// Sequential with Pack = 1 keeps the declared field order and adds no padding, so this struct
	/// is 8 bytes. Reordering or retyping the fields changes that memory layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct DrawColumnData
	{
		public float fMinY;
		public float fMaxY;
	}

	/// <summary>
	/// Packed with no padding into 48 bytes: twelve 4-byte fields in declared order. Reordering or
	/// retyping them changes the layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct DrawColumnForArea
	{
		public int iX; //reusing these for NonsorteDataQuadArrayDrawer
		public int iPointsInColumn;
		public float fHighMaxY;
		public float fHighMinY;
		public float fLowMaxY;
		public float fLowMinY;
		public float fFirstLowY;
		public float fLastLowY;
		public float fFirstHighY;
		public float fLastHighY;
		public int iReverseCount;
		public int iMinIndex;
	}

	public enum DrawDataType3D
	{
		TriangleStripPrimitives = 0,
		TriangleListPrimitives = 1,
		TriangleListPrimitivesValue = 2,
		TexturedTriangleListPrimitives = 3,
		LineListPrimitives = 4,
		LineStripPrimitives = 5,
		LineValue = 6,
		LinesDxLine = 7,
		LineStripDxLine = 8,
		Dots = 9,
		DotsValue = 10,
		Mesh = 11,
		LINE_LIST_POSITION = 12,
		LINE_LIST_POSITION_COLOR = 13,
		LINE_STRIP_POSITION = 14,
		LINE_STRIP_POSITION_COLOR = 15,
		LineList = LineListPrimitives,
		LineListPointSprites = 17,
		LineStrip = LineStripPrimitives,
		TriangleList = TriangleListPrimitives,
		TriangleStrip = TriangleStripPrimitives,
		VolumeTexture = 21,
		// Names of the Direct3D 9 engine. Where one names a kind its mesh drawing draws, it is that kind (for example
		// SolidTriangles and Triangle are TriangleList, WireFrame is Line3DGeometry).
		TRIANGLELIST = TriangleList,
		TriangleList3D = TriangleList,
		TriangleStrip3D = TriangleStrip,
		Line_Strip = LineStrip,
		LineS3D = LineStrip,
		Line = LineList,
		Point = Dots,
		PointList = Dots,
		TriangleTextured = TexturedTriangleListPrimitives,
		GradientTriangleDrawDataArray = 22,
		Instances3D = 23,
		LINESKY = 24,
		Line3DGeometry = 25,
		Line3DNG = 26,
		LineStrip3DGeometry = 27,
		Line_Strip_debug = 28,
		Lines2 = LineStrip3DGeometry,
		PerPolygon3D = TriangleList,
		PointData3D = Instances3D,
		PointFloat3DArray = 32,
		PointFloatArray = 33,
		PointTransformed = 34,
		Points3DFixedSizeAlphaDisabled = Dots,
		SolidLines = 36,
		SolidLines2Points = 37,
		SolidLines2PointsWithVertexTexture = 38,
		SolidPoints = Line3DNG,
		SolidTriangles = TriangleList,
		Triangle = TriangleList,
		TriangleColor = 42,
		TriangleColorMappedImage = 43,
		TriangleColorScanlines = 44,
		TriangleDrawDataArray = 45,
		TriangleF3D = 46,
		TriangleFan3D = 47,
		TriangleListIndexed = 48,
		TriangleSurface = 49,
		Triangles = TriangleList,
		Triangles0 = TriangleList,
		Triangles2 = TriangleTextured,
		VertexIndexDataCountWrong = 53,
		WireFrame = Line3DGeometry,
		// The spelling of 010's 3D axis ticks.
		ArbitraryLine = LineListPrimitives,
		// The chart's spellings of a list of line segments (grid and tick lines).
		GridData = LineList,
		LinearList = LineList,
		// Spellings of 010's surface grid series (its own draw data kind and the default one).
		Triangle_Surface_Grid3D = TriangleSurface,
		Default = TriangleList
	}

	/// <summary>
	/// Each effect is its own bit, so values combine with | and are tested by masking. A new effect
	/// needs the next unused power of two, 0x80.
	/// </summary>
	[Flags]
	public enum EffectFlags
	{
		BasicEffect = 0x1,
		BasicEffectPhong = 0x2,
		IntensityEffect2D = 0x4,
		BlurEffect = 0x8,
		MultiColorLineEffect = 0x10,
		PersistentIntensityEffect = 0x20,
		VolumeEffect = 0x40,
		Alpha = 0x80,
		AttribAlpha = 0x100,
		Color = 0x200,
		ColorPicker = 0x400,
		Combined = 0x800,
		Heat = 0x1000,
		LineCursor = 0x2000,
		RuntimeCompiler = 0x4000,
		Simple_2D = 0x8000,
		Simple_3D = 0x10000,
		SolidColor = 0x20000,
		Surface = 0x40000,
		Texture = 0x80000,
		Waterfall = 0x100000,
		k1D = 0x200000,
		k3D = 0x400000,
		k3DThickness = 0x800000,
		Volume = VolumeEffect,
		Surfaces = Surface,
		Lines = 0x1000000,
		Crossplane = 0x2000000,
		Border = 0x4000000,
		SurfacesWireframe = 0x8000000,
		// Effect names of 010's main control, read as the effect of the same purpose.
		Phong = BasicEffectPhong,
		PhongLighting_R4G4 = BasicEffectPhong,
		Palette = IntensityEffect2D,
		ValueRangePalette = IntensityEffect2D,
		IntensityPalette = IntensityEffect2D,
		Series_PaletteColors = IntensityEffect2D,
		ExtensionPaletted = IntensityEffect2D,
		UseDecodeEffectWithinPaletteShader = IntensityEffect2D,
		FadeOldPoints = PersistentIntensityEffect,
		EncodeIntensityAndGrayScale = PersistentIntensityEffect,
		FXAA = BlurEffect,
		AntiAliasingWithTextureSizeWithoutOriginalAlphaEffect = BlurEffect,
		// Effect names of the WPF chart's main control (011, 025), read as the effect of the same purpose.
		DisplayMapTile = Texture,
		PS_Identity = Texture,
		GpuProgram_Copy_RT_onto_RT = Texture,
		ApplyPerspective = Simple_3D,
		LoadFromFile = Simple_3D,
		PaletteLine = MultiColorLineEffect,
		IntensityScale = IntensityEffect2D,
		PaletteStepsCount = IntensityEffect2D,
		FxPalettePainted = IntensityEffect2D,
		PaletteCorrect = IntensityEffect2D,
		GpuProgram_Palette = IntensityEffect2D,
		EffectFlagVariableLgthFls = IntensityEffect2D,
		UseDecodingShader = PersistentIntensityEffect,
		PS_DecodeEffect = PersistentIntensityEffect,
		AlphaMultiply = Alpha,
		AlphaFactor = Alpha,
		UseFXAA = BlurEffect,
		Surface3D = Surface,
		ColorAndHatchPalettedByY3D = Surface
	}

	/// <summary>
	/// In a default instance deviceType is Hardware and fontQuality is Low, because those are the
	/// zero members. antiAliasFactor, Width, Height and ParentHandle are zero, and every flag is
	/// false.
	/// </summary>
	public struct EngineInitSettings
	{
		public uint antiAliasFactor;
		public bool waitForVSync;
		public bool forceDeviceCreateOnResize;
		[NonSerialized()]
		public DeviceType deviceType;
		public bool designMode;
		public bool wpfControl;
		[NonSerialized()]
		public SizeFloat sizeDPIFactor;
		public bool DpiAware;
		[NonSerialized()]
		public FontsRenderingQuality fontQuality;
		[NonSerialized()]
		public GPUPreference gpuPreference;
		public bool D2DEnabled;
		public bool HeadlessMode;
		public double Width;
		public double Height;
		public IntPtr ParentHandle;
	}

	/// <summary>
	/// Detailed information about the error messages type
	/// </summary>
	[Description("Detailed information about the error messages type")]
	public enum EngineMessageType
	{
		/// <summary>
		/// Unknown is 0, so a default EngineWarning carries this type.
		/// </summary>
		[Description("Unknown message type")]
		Unknown = 0,
		[Description("Render device is not available anymore")]
		RenderDeviceIsLost = 0x01,
		[Description("Rendering caused invalid call exception")]
		RenderInvalidCall = 0x02,
		[Description("The renderer created a drawing surface whose size does not match the parent control's client size")]
		RenderDeviceSurfaceHasWrongSize = 0x03,
		[Description("Unable to create texture")]
		TextureCreateError = 0x04,
		[Description("Fast vertices data is tried to be used, but current graphics adapter does not support them")]
		FastVertexFormatIsNotSupported = 0x05,
		[Description("Rendering performance warning")]
		PerformanceWarning = 0x06,
		[Description("Fast WPF presentation element has retrieved the front buffer, and normal presentation of the LC can continue.")]
		FrontBufferAvailable = 0x07,
		[Description("Fast WPF presentation element has lost the front buffer, and LC cannot be presented using it.")]
		FrontBufferNotAvailable = 0x08,
		[Description("SharpDX Buffer Creation Error.")]
		SharpDXBufferCreationError = 0x09,
		[Description("Some of the requirements are not met. Details might present more information.")]
		RequirementsNotMet = 0x0A,
		[Description("Problem on handling resources on rendering engine.")]
		ResourceHandlingError = 0x0B,
		[Description("Presentation of image has encountered a timeout problem.")]
		ImagePresentationTimeout = 0x0C,
		[Description("Use of the detected GPU has been blacklisted for the given purpose.")]
		RenderingDeviceBlacklisted = 0x0D,
		[Description("Render device create failed.")]
		RenderDeviceCreateFailed = 0x0E,
		[Description("Information about available multisampling quality levels.")]
		MultisamplingQualityLevels = 0x0F,
		[Description("Initializing engine without any reported adapters in the system.")]
		IntializingEngineWithoutAdapters = 0x10,
		[Description("Shader loading failed.")]
		ShaderLoadingFailed = 0x11,
		[Description("Unable to allocate memory for operation")]
		MemoryAllocationError = 0x12,
		[Description("Invalid property value has been set")]
		InvalidPropertySetting = 0x13,
		[Description("Invalid save file format. E.g. one can only save XY graph as vector.")]
		InvalidSaveFileFormat = 0x14,
		[Description("Failed to init D3D image.")]
		D3DImageInitFailed = 0x15,
		[Description("Failed to shutdown worker thread.")]
		WorkerThreadShutdownFailure = 0x16,
		[Description("Error originated from SharpDX.")]
		SharpDXError = 0x17,
		[Description("Error with concurrency control.")]
		LockError = 0x18,
		[Description("Engine initialization message.")]
		Initialization = 0x19,
		[Description("Creating a resource failed.")]
		Creating = 0x1A,
		[Description("Fatal error.")]
		FATAL = 0x1B,
		[Description("Graphics card failure.")]
		GraphicsCardFailure = 0x1C,
		[Description("Rendering engine message.")]
		RenderingEngine = 0x1D,
		[Description("Rendering issue.")]
		RenderingIssue = 0x1E,
		[Description("DsI exception.")]
		DsI_exception = 0x1F,
		[Description("Delegated DsI exception.")]
		Delegated_DsI_exception = 0x20,
		OutOfMemory = MemoryAllocationError,
		TextureProblem = TextureCreateError,
		CreatingDeviceFailed = RenderDeviceCreateFailed,
		DeviceLost = RenderDeviceIsLost,
		BackBufferSizeChanged = 0x21,
		CreateDevice = 0x22,
		DeviceNotFound = 0x23,
		Direct3D9BeginSceneFailure = 0x24,
		GenericException = 0x25,
		MaxAntiAliasFactorSet = 0x26,
		OptimizationMemoryAllocation = 0x27,
		RenderingError = 0x28,
		RenderingFallback = 0x29,
		ScreenCapturing = 0x2A,
		// Spellings of 010's main control.
		DeviceBlacklisted = RenderingDeviceBlacklisted,
		InvalidFileFormat = InvalidSaveFileFormat,
		MemoryAllocationFailed = MemoryAllocationError,
		RenderInDeviceLost = RenderDeviceIsLost,
		RequirementsNotMetByHardware = RequirementsNotMet,
		ShaderLoadError = ShaderLoadingFailed,
		SharpDXBufferCreationFailed = SharpDXBufferCreationError,
		// The WPF chart's spelling.
		UnmetRequirements = RequirementsNotMet
	}

	public struct EngineWarning
	{
		public MessageSeverity MessageSeverity;
		public EngineMessageType MessageType;
		public string Description;
		public string Details;
		public DateTime TimeStamp;
	}

	public enum EnumEndDrawingFrameResult
	{
		/// <summary>
		/// OK is 0, so a default-initialised result reads as OK.
		/// </summary>
		OK = 0x00,
		DeviceLost = 0x01,
		NoDevice = 0x02,
		DeviceNotReset = 0x03,
		WindowOccluded = 0x04,
		PresentModeChanged = 0x05,
		InvalidWindowHandle = 0x06,
		OtherError = 0x07,
		Success = OK,
		Error = OtherError,
		PresentOccluded = WindowOccluded,
		InvalidPointer = 0x08,
		DriverInternalError = 0x09,
		// 010's main control names the results A..H in the order above.
		A = OK,
		B = DeviceLost,
		C = NoDevice,
		D = DeviceNotReset,
		E = WindowOccluded,
		F = PresentModeChanged,
		G = InvalidWindowHandle,
		H = OtherError
	}

	public enum FontsRenderingQuality
	{
		Low=0,
		Mid = 1,
		High = 2,
		Normal = Mid,
		HighQuality = High,
		HighWindows = 3
	}

	/// <summary>
	/// Graphics adapter preference of a multi-GPU system.
	/// </summary>
	public enum GPUPreference
	{
		[Description("Prefer the high performance graphics adapter.")]
		PreferHighPerformanceGraphics = 0,
		PerformancePreferred = 1
	}

	/// <summary>
	/// Gradient fill.
	/// </summary>
	[Description("Gradient fill.")]
	public enum GradientFill
	{
		[Description("Solid color, no gradient.")]
		Solid = 0,
		[Description("Linear gradient.")]
		Linear = 1,
		[Description("Cylindrical gradient.")]
		Cylindrical = 2,
		[Description("Radial gradient.")]
		Radial = 3,
		[Description("Radial gradient stretched to the area.")]
		RadialStretched = 4,
		Off = Solid,
		// Spellings of 010's fill drawing.
		None = Solid,
		Circular = Radial
	}

	/// <summary>
	/// Gradient fill of a point shape.
	/// </summary>
	[Description("Gradient fill of a point shape.")]
	public enum GradientFillPoint
	{
		[Description("Solid, Color1 only.")]
		Solid = 0,
		[Description("Linear gradient from Color1 to Color2.")]
		Linear = 1,
		[Description("Gradient from Color1 in the center to Color2 at the edge.")]
		Edge = 2,
		BottomCenter = 3,
		Center = 4,
		Corners = 5,
		GradientSecond = 6,
		Height_Fixed_colors = 7,
		Primary = 8,
		Secondary = 9,
		SolidColor = 10,
		Width_Fixed_colors = 11,
		None = Solid,
		AllSame = Solid,
		Flat = Solid,
		Middle = Center,
		RadialCenter = Center,
		RadialMidPoint = 12,
		OriginMiddle = 13,
		OriginCorner = 14
	}

	/// <summary>
	/// Bitmap data in system memory.
	/// </summary>
	public interface IBitmapData
	{
		BitmapColorOrder GetBitmapOrder();
		byte[] GetData(bool preMultiplied = false);
		int GetStride();
		SizeFloat GetSize();
		bool Save(System.IO.Stream stream, BitmapSaveFormat format);
		bool Save(string fileName);
	}

	/// <summary>
	/// Debug drawing of a rendering engine.
	/// </summary>
	public interface IDebugRE
	{
		void DrawDebugMark(PointFloat location, int color);
		void DrawDebugLine(PointFloat p1, PointFloat p2, int color);
		void DrawDebugRectangle(PointFloat p1, PointFloat p2, int color);
		void DrawDebugEllipse(PointFloat p, float radiusX, float radiusY, float angle, int color);
		bool UseD3DImage { get; set; }
	}

	/// <summary>
	/// Image type of a print or export.
	/// </summary>
	public enum ImageType
	{
		[Description("Raster image.")]
		Raster = 0
	}

	/// <summary>
	/// Intensity fill style.
	/// </summary>
	[Description("Intensity fill style.")]
	public enum IntensityFillStyle
	{
		[Description("Colors from the surface points.")]
		FromSurfacePoints = 0,
		[Description("One tone color.")]
		Toned = 1,
		[Description("Colors from the value range palette.")]
		Paletted = 2,
		SolidColored = 3,
		Height3D = 4,
		Intensity = 5,
		[Description("No fill (the surface's Bitmap and None fill styles map to it).")]
		None = 6,
		// The spelling of 010's intensity drawing.
		Off = None,
		// The WPF chart's spellings of one colour (011 Solid, 025 Flat at the same step).
		Solid = SolidColored,
		Flat = SolidColored
	}

	/// <summary>
	/// Intensity series point in screen coordinates.
	/// </summary>
	public struct IntensityRenderingPoint
	{
		public float X;
		public float Y;
		public float Value;
		public int Color;

		// The chart's XY view fills the points under these names (screen position and value).
		public float XPos { get { return X; } set { X = value; } }
		public float YPos { get { return Y; } set { Y = value; } }
		public float YInd { get { return Value; } set { Value = value; } }
	}

	/// <summary>
	/// Intensity series data optimization.
	/// </summary>
	[Description("Intensity series data optimization.")]
	public enum IntensitySeriesOptimization
	{
		[Description("Geometry and values change.")]
		DynamicData = 0,
		[Description("Only the values change, the geometry stays.")]
		DynamicValuesData = 1,
		OptimizeSpeed = 2,
		OptimizeSpeedAndMemory = 3,
		[Description("Geometry and values stay (the name of 012's intensity series).")]
		StaticData = 4
	}

	/// <summary>
	/// Light type.
	/// </summary>
	[Description("Light type.")]
	public enum LightType
	{
		[Description("Directional light.")]
		Directional = 0,
		[Description("Point of light.")]
		PointOfLight = 1,
		[Description("Spot light.")]
		SpotLight = 2,
		AmbientLight = 3
	}

	/// <summary>
	/// Line anti-aliasing.
	/// </summary>
	[Description("Line anti-aliasing.")]
	public enum LineAntialias
	{
		[Description("No anti-aliasing.")]
		None = 0,
		[Description("Normal anti-aliasing.")]
		Normal = 1,
		// Other spellings the charts use.
		Disabled = None,
		Off = None,
		Disable = None,
		MD_ANTIALIAS_NONE = None,
		On = Normal,
		Quality = Normal,
		Default = Normal,
		Enabled = Normal,
		Full = Normal,
		NoAntialiasing = None,
		// Spellings of 010's main control.
		Aliased = None,
		No = None,
		TransparentGradient = Normal
	}

	/// <summary>
	/// Line joint mitering.
	/// </summary>
	[Description("Line joint mitering.")]
	public enum LineJointMitering
	{
		[Description("No joint.")]
		None = 0,
		[Description("Mitered joint.")]
		Miter = 1,
		[Description("Beveled joint.")]
		Bevel = 2,
		[Description("Rounded joint.")]
		Round = 3,
		// Other spellings the charts use.
		Disabled = None,
		MD_LINE_MITER = Miter,
		AutoMiter = 4,
		Beveled = Bevel,
		joint = 6,
		warp = 7,
		Full = 8,
		SoftClip = 9,
		// Spellings of 010's main control.
		Default = Miter,
		Standard = Miter,
		Sharp = Miter,
		Straight = None,
		HalfLineWidth = Bevel,
		// Spellings of the WPF chart's main control.
		Normal = Miter,
		Rectangular = Miter,
		// Spellings of 010's series and axes (contour lines, round and flat joints).
		Intersect = Miter,
		MiterRound = Round,
		Flat = None,
		// The WPF chart's spellings.
		MITER = Miter,
		Radial = Round,
		Automatic = AutoMiter,
		Regular = Miter
	}

	/// <summary>
	/// Line rendering optimization.
	/// </summary>
	[Description("Line rendering optimization.")]
	public enum LineOptimization
	{
		[Description("No optimization.")]
		None = 0,
		[Description("Normal.")]
		Normal = 1,
		[Description("Normal with shading.")]
		NormalWithShading = 2,
		[Description("Hairline, one pixel wide.")]
		Hairline = 3,
		// Other spelling the charts use.
		MD_LINE_NONE = None,
		Speed = 4,
		// Spellings of 010's main control.
		NoJoins = None,
		LowWithoutShading = Normal,
		// Spelling of 010's 3D view.
		Disabled = None,
		// Spelling of 010's 3D annotations (the crosshair's lines are optimized one by one).
		// Spelling of 010's 3D annotation (its target crosshair's separate segments).
		AllowIndividualSegmentOptimization = Normal,
		// Spellings of the WPF chart's 3D drawing (025's NormalSimple where 011 compares None; a line list of
		// separate segments, drawn as the orientation arrows' MD_LINE_NONE lines).
		NormalSimple = None,
		MD_LINE_LIST = None
	}

	/// <summary>
	/// Line pattern: a 32-bit on/off mask repeated along the line, bit 0 first. Solid is every bit
	/// set, so ~None is Solid.
	/// </summary>
	[Description("Line pattern.")]
	public enum LinePattern
	{
		[Description("No line.")]
		None = 0,
		[Description("Solid line.")]
		Solid = unchecked((int)0xFFFFFFFF),
		[Description("Dashed line.")]
		Dash = 0x0000FFFF,
		[Description("Dotted line.")]
		Dot = 0x0F0F0F0F,
		[Description("Dash-dotted line.")]
		DashDot = 0x03FFC030,
		[Description("Small dots.")]
		SmallDot = 0x55555555,
		// Other spellings the charts use.
		FullLine = Solid,
		Continuous = Solid,
		DashAndDot = DashDot,
		Dashed = Dash,
		EMPTY = None,
		NoPattern = Solid,
		Custom1 = Dash,
		Custom2 = DashDot,
		Custom3 = Dot,
		Custom4 = SmallDot,
		// Spellings of 010's main control (its grid and tick lines are solid).
		Custom = Solid,
		NoAaNoRestart = Solid
	}

	/// <summary>
	/// Message severity, from the least to the most severe.
	/// </summary>
	[Description("Message severity.")]
	public enum MessageSeverity
	{
		[Description("Not specified.")]
		NotSpecified = 0,
		[Description("Debug message.")]
		Debug = 1,
		[Description("Information.")]
		Information = 2,
		[Description("Warning.")]
		Warning = 3,
		[Description("Error that the component recovers from.")]
		RecoverableError = 4,
		[Description("Error.")]
		Error = 5,
		[Description("Critical error.")]
		Critical = 6,
		[Description("Significant message.")]
		Significant = 7,
		[Description("Serious error.")]
		Serious = 8,
		[Description("Note for developers.")]
		DevelopmentNote = 9,
		Info = Information,
		Internal = Debug,
		Unknown = NotSpecified,
		EngineInternalError = Error
	}

	/// <summary>
	/// Pixel format of a captured byte array.
	/// </summary>
	[Description("Pixel format.")]
	public enum PixelFormat
	{
		[Description("No format.")]
		None = 0,
		[Description("32 bits per pixel, A R G B.")]
		ARGB = 1,
		[Description("32 bits per pixel, B G R A, normalized.")]
		BGRA_Un = 2,
		Unknown = None,
		PIXELFORMAT_INVALID = None
	}

	/// <summary>
	/// Plane of 3D space.
	/// </summary>
	public enum Plane3D
	{
		XY = 0,
		XZ = 1,
		YZ = 2
	}

	/// <summary>
	/// Which color of a point shape the per-point colors replace. None keeps the colors of the
	/// point shape data.
	/// </summary>
	[Description("Point coloring target.")]
	public enum PointColoringTarget
	{
		[Description("Colors of the point shape data.")]
		None = 0,
		[Description("Fill color (Color1).")]
		Fill = 1,
		[Description("Second gradient color (Color2).")]
		GradientColor2 = 2,
		[Description("Third gradient color (Color3).")]
		GradientColor3 = 3,
		[Description("Border color.")]
		Border = 4,
		Fill01 = 5,
		Fill02 = 6,
		Fill03 = 7,
		UsePointShapeDataColor = 8,
		Color = Fill,
		BorderColor = Border,
		PointLineZero = 9,
		// Names the WinForms chart's files of other builds use (second names, and the targets they add).
		Nothing = None,
		Off = None,
		FillColor = Fill,
		Outline = Border,
		Halo = GradientColor2,
		PointShape = UsePointShapeDataColor,
		Point1 = Fill01,
		Everything = 10,
		AutoColor = 11,
		// The charts' other names of the same targets (the GDI painters of 011 and 025).
		TailColor = GradientColor2,
		TailFillColor = GradientColor3,
		LineTop = GradientColor2,
		LineBottom = GradientColor3,
		LineLeft = Border,
		// The WPF chart's scroll bar buttons: one shape in its style's colours, no colours per point.
		Single = None,
		// The WPF chart's spellings (the default: the shape's own colours; per-point fill colours).
		Default = None,
		Point = None,
		PointFill = Fill
	}

	/// <summary>
	/// 3D point, double format, with a color.
	/// </summary>
	public struct PointDouble3DColored
	{
		public double X;
		public double Y;
		public double Z;
		public int Color;
	}

	/// <summary>
	/// Point, float format.
	/// </summary>
	[Serializable]
	[Description("Point, float format.")]
	public struct PointFloat
	{
		[Description("X value.")]
		public float X;
		[Description("Y value.")]
		public float Y;

		public static readonly PointFloat NaN = new PointFloat(float.NaN, float.NaN);

		public PointFloat(float x, float y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// Point at the size's width and height (a view's far corner).
		/// </summary>
		public PointFloat(System.Drawing.SizeF size)
		{
			X = size.Width;
			Y = size.Height;
		}

		/// <summary>
		/// Point at the given distance from the origin in the given direction (radians, counter-
		/// clockwise from the X axis with Y up).
		/// </summary>
		public static PointFloat FromAngle(double angle, double length)
		{
			return new PointFloat((float)(Math.Cos(angle) * length), (float)(Math.Sin(angle) * length));
		}

		/// <summary>
		/// True when either coordinate is NaN.
		/// </summary>
		public bool IsNaN
		{
			get { return float.IsNaN(X) || float.IsNaN(Y); }
		}

		public double DistanceTo(PointFloat point)
		{
			double dx = point.X - X;
			double dy = point.Y - Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Direction from this point to the given one in radians, from -π to π, or from 0 to 2π
		/// when positive is set.
		/// </summary>
		public double AngleToPoint(PointFloat point, bool positive)
		{
			double angle = Math.Atan2(point.Y - Y, point.X - X);
			if (positive && angle < 0)
			{
				angle += 2 * Math.PI;
			}
			return angle;
		}

		/// <summary>
		/// The NaN point under the name the WinForms chart uses.
		/// </summary>
		public static readonly PointFloat NaNPoint = NaN;

		/// <summary>
		/// Distance from the origin.
		/// </summary>
		public double Length()
		{
			return Math.Sqrt(LengthSquared());
		}

		public double LengthSquared()
		{
			return (double)X * X + (double)Y * Y;
		}

		/// <summary>
		/// Direction from the origin in radians, from -π to π.
		/// </summary>
		public double Angle
		{
			get { return Math.Atan2(Y, X); }
		}

		/// <summary>
		/// Turns the point about the origin by the angle in radians, counter-clockwise with Y up (as FromAngle).
		/// </summary>
		public void Rotate(float angle)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			float x = (float)(X * cos - Y * sin);
			Y = (float)(X * sin + Y * cos);
			X = x;
		}

		public static PointFloat operator +(PointFloat p1, PointFloat p2)
		{
			return new PointFloat(p1.X + p2.X, p1.Y + p2.Y);
		}

		public static PointFloat operator -(PointFloat p1, PointFloat p2)
		{
			return new PointFloat(p1.X - p2.X, p1.Y - p2.Y);
		}

		public static PointFloat operator /(PointFloat p, float divisor)
		{
			return new PointFloat(p.X / divisor, p.Y / divisor);
		}

		public static PointFloat operator *(PointFloat p, float factor)
		{
			return new PointFloat(p.X * factor, p.Y * factor);
		}

		// Component by component (the 3D view's camera fit: padding shift, zoom ratio of two areas).
		public static PointFloat operator *(PointFloat p1, PointFloat p2)
		{
			return new PointFloat(p1.X * p2.X, p1.Y * p2.Y);
		}

		public static PointFloat operator /(PointFloat p1, PointFloat p2)
		{
			return new PointFloat(p1.X / p2.X, p1.Y / p2.Y);
		}

		public static explicit operator System.Drawing.PointF(PointFloat point)
		{
			return new System.Drawing.PointF(point.X, point.Y);
		}

		public static bool operator ==(PointFloat p1, PointFloat p2)
		{
			return p1.X == p2.X && p1.Y == p2.Y;
		}

		public static bool operator !=(PointFloat p1, PointFloat p2)
		{
			return !(p1 == p2);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// 3D point, float format.
	/// </summary>
	[Serializable]
	public struct PointFloat3D
	{
		public float X;
		public float Y;
		public float Z;

		public PointFloat3D(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>
	/// 3D point, float format, with normal and color.
	/// </summary>
	public struct PointFloat3DNormal
	{
		public float X;
		public float Y;
		public float Z;
		public float NX;
		public float NY;
		public float NZ;
		public int Color;

		public float Nx { get { return NX; } set { NX = value; } }
		public float Ny { get { return NY; } set { NY = value; } }
		public float Nz { get { return NZ; } set { NZ = value; } }
	}

	/// <summary>
	/// 3D point, float format, with an index.
	/// </summary>
	public struct PointFloat3DWithIndex
	{
		public float X;
		public float Y;
		public float Z;
		public int Index;

		public global::SharpDX.Vector3 Position => new global::SharpDX.Vector3(X, Y, Z);
	}

	/// <summary>
	/// Point, Integer format.
	/// </summary>
	[Serializable]
	[Description("Point, Integer format.")]
	public struct PointInt
	{
		[Description("X value.")]
		public int X;
		[Description("Y value.")]
		public int Y;

		public PointInt(int x, int y)
		{
			X = x;
			Y = y;
		}

		public static explicit operator PointFloat(PointInt point)
		{
			return new PointFloat(point.X, point.Y);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// 3D point shape.
	/// </summary>
	[Description("3D point shape.")]
	public enum PointShape3D
	{
		[Description("Box.")]
		Box = 0,
		[Description("Sphere.")]
		Sphere = 1,
		[Description("Ellipsoid.")]
		Ellipsoid = 2,
		[Description("Cylinder.")]
		Cylinder = 3,
		[Description("Cone.")]
		Cone = 4,
		[Description("Torus.")]
		Torus = 5,
		[Description("Rectangle.")]
		Rectangle = 6
	}

	/// <summary>
	/// Volume rendering ray function.
	/// </summary>
	[Description("Volume rendering ray function.")]
	public enum RayFunction
	{
		[Description("Maximum intensity projection.")]
		MIP = 0,
		[Description("Isosurface.")]
		Isosurface = 1,
		None = 2
	}

	/// <summary>
	/// Box in 3D, float format: an origin corner and a size.
	/// </summary>
	public struct RectFloat3D
	{
		public PointFloat3D Origin;
		public SizeFloat3D Size;

		public RectFloat3D(PointFloat3D origin, SizeFloat3D size)
		{
			Origin = origin;
			Size = size;
		}

		/// <summary>
		/// The eight corners: 0 to 3 around the face at the origin's Z, 4 to 7 the same around the
		/// far face, so corner i and i + 4 are joined by an edge.
		/// </summary>
		public PointFloat3D[] Corners
		{
			get
			{
				float x1 = Origin.X, y1 = Origin.Y, z1 = Origin.Z;
				float x2 = x1 + Size.Width, y2 = y1 + Size.Height, z2 = z1 + Size.Depth;
				return new PointFloat3D[]
				{
					new PointFloat3D(x1, y1, z1), new PointFloat3D(x2, y1, z1), new PointFloat3D(x2, y2, z1), new PointFloat3D(x1, y2, z1),
					new PointFloat3D(x1, y1, z2), new PointFloat3D(x2, y1, z2), new PointFloat3D(x2, y2, z2), new PointFloat3D(x1, y2, z2)
				};
			}
		}
	}

	/// <summary>
	/// How a rectangle of RenderRectangles is made from its data row.
	/// </summary>
	public enum RectType
	{
		/// <summary>
		/// The whole rectangle from left to right and top to bottom.
		/// </summary>
		RectYX = 0,
		/// <summary>
		/// A band one line width thick at the Y value edge.
		/// </summary>
		PointY = 1,
		/// <summary>
		/// A band one line width thick at the minimum Y edge.
		/// </summary>
		MinY = 2,
		BottomToLeft = 3,
		RightToLeft = 4
	}

	/// <summary>
	/// Rectangle, float format.
	/// </summary>
	[Serializable]
	[Description("Rectangle, float format.")]
	public struct RectangleRD
	{
		public static readonly RectangleRD Empty = new RectangleRD();

		public float X;
		public float Y;
		public float Width;
		public float Height;

		public RectangleRD(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public RectangleRD(PointFloat location, SizeFloat size)
			: this(location.X, location.Y, size.Width, size.Height)
		{
		}

		public float Left { get { return X; } }
		public float Top { get { return Y; } }
		public float Right { get { return X + Width; } }
		public float Bottom { get { return Y + Height; } }

		public PointFloat Location
		{
			get { return new PointFloat(X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		public SizeFloat Size
		{
			get { return new SizeFloat(Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}

		/// <summary>
		/// True when the width or the height is zero or less.
		/// </summary>
		public bool IsEmpty
		{
			get { return Width <= 0 || Height <= 0; }
		}

		public bool Contains(float x, float y)
		{
			return X <= x && x < X + Width && Y <= y && y < Y + Height;
		}

		public bool Contains(RectangleRD rect)
		{
			return X <= rect.X && rect.X + rect.Width <= X + Width && Y <= rect.Y && rect.Y + rect.Height <= Y + Height;
		}

		public bool IntersectsWith(RectangleRD rect)
		{
			return rect.X < X + Width && X < rect.X + rect.Width && rect.Y < Y + Height && Y < rect.Y + rect.Height;
		}

		/// <summary>
		/// The common part of two rectangles, or Empty when they do not overlap.
		/// </summary>
		public static RectangleRD Intersect(RectangleRD a, RectangleRD b)
		{
			float x1 = Math.Max(a.X, b.X);
			float x2 = Math.Min(a.X + a.Width, b.X + b.Width);
			float y1 = Math.Max(a.Y, b.Y);
			float y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
			if (x2 >= x1 && y2 >= y1)
			{
				return new RectangleRD(x1, y1, x2 - x1, y2 - y1);
			}
			return Empty;
		}

		/// <summary>
		/// Replaces this rectangle with its common part with rect.
		/// </summary>
		public void Intersect(RectangleRD rect)
		{
			this = Intersect(this, rect);
		}

		/// <summary>
		/// Moves the rectangle by x and y (the WPF chart's map labels and regions).
		/// </summary>
		public void Offset(float x, float y)
		{
			X += x;
			Y += y;
		}

		public static bool operator ==(RectangleRD r1, RectangleRD r2)
		{
			return r1.X == r2.X && r1.Y == r2.Y && r1.Width == r2.Width && r1.Height == r2.Height;
		}

		public static bool operator !=(RectangleRD r1, RectangleRD r2)
		{
			return !(r1 == r2);
		}

		public override bool Equals(object obj)
		{
			return (obj is RectangleRD) && ((RectangleRD)obj == this);
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
		}

		public static implicit operator RectangleF(RectangleRD rect)
		{
			return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static implicit operator RectangleRD(RectangleF rect)
		{
			return new RectangleRD(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static implicit operator RectangleRD(Rectangle rect)
		{
			return new RectangleRD(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// Render states. The values are those of Direct3D 9.
	/// </summary>
	public enum RenderState
	{
		ZEnable = 7,
		FillMode = 8,
		ShadeMode = 9,
		ZWriteEnable = 14,
		SourceBlend = 19,
		DestinationBlend = 20,
		CullMode = 22,
		AlphaBlendEnable = 27,
		SpecularEnable = 29,
		Lighting = 137,
		Ambient = 139,
		ClipPlaneEnable = 152,
		BlendOperation = 171,
		AntialiasedLineEnable = 176,
		SeparateAlphaBlendEnable = 206,
		SourceBlendAlpha = 207,
		DestinationBlendAlpha = 208,
		BlendOperationAlpha = 209,
		AlphaBlending = AlphaBlendEnable,
		BLENDENABLE = AlphaBlendEnable,
		BLENDENABLEALPHA = SeparateAlphaBlendEnable,
		BLENDOP = BlendOperation,
		BLENDOPALPHA = BlendOperationAlpha,
		CULLMODE = CullMode,
		DESTBLEND = DestinationBlend,
		DESTBLENDALPHA = DestinationBlendAlpha,
		SRCBLEND = SourceBlend,
		SRCBLENDALPHA = SourceBlendAlpha,
		USE_ANTI_ALIASING = AntialiasedLineEnable,
		Cull = CullMode,
		DepthTestEnable = ZEnable,
		DepthWriteEnable = ZWriteEnable,
		// The WPF chart's spellings. STENCILENABLE, TEXTUREFACTOR and COLORVERTEX carry Direct3D 9's values; the
		// colour operation and arguments are Direct3D 9's texture stage states (no engine handles them as render states).
		ZENABLE = ZEnable,
		ZBufferType = ZEnable,
		DepthBufferType = ZEnable,
		SHADEMODE = ShadeMode,
		SPECULARENABLE = SpecularEnable,
		LIGHTING = Lighting,
		AMBIENT = Ambient,
		ALPHABLENDENABLE = AlphaBlendEnable,
		SrcBlendAlpha = SourceBlendAlpha,
		DestBlendAlpha = DestinationBlendAlpha,
		BlendOpAlpha = BlendOperationAlpha,
		ENABLE_STENCIL = 52,
		TINTCOLOR = 60,
		COLORVERTEX = 141,
		COLOROP = 1,
		COLORARG1 = 2,
		COLORARG2 = 3
	}

	/// <summary>
	/// Rendering device type.
	/// </summary>
	[Description("Rendering device type.")]
	public enum RendererDeviceType
	{
		[Description("No device.")]
		None = 0,
		[Description("Automatic selection.")]
		Auto = 1,
		[Description("Automatic selection, DirectX 11 preferred.")]
		AutoPreferD11 = 2,
		[Description("Automatic selection, DirectX 9 preferred.")]
		AutoPreferD9 = 3,
		[Description("DirectX 11 hardware device only.")]
		HardwareOnlyD11 = 4,
		[Description("DirectX 9 hardware device only.")]
		HardwareOnlyD9 = 5,
		[Description("DirectX 11 software device only.")]
		SoftwareOnlyD11 = 6,
		[Description("DirectX 9 software device only.")]
		SoftwareOnlyD9 = 7,
		XNASearch = 8
	}

	/// <summary>
	/// Sampler states. The values are those of Direct3D 9.
	/// </summary>
	public enum SamplerState
	{
		AddressU = 1,
		AddressV = 2,
		AddressW = 3,
		BorderColor = 4,
		MagFilter = 5,
		MinFilter = 6,
		MipFilter = 7,
		ADDRESSU = AddressU,
		ADDRESSV = AddressV,
		ADDRESSW = AddressW,
		BORDERCOLOR = BorderColor,
		MAGFILTER = MagFilter,
		MINFILTER = MinFilter,
		MIPFILTER = MipFilter,
		D3DSAMP_MAGFILTER = MagFilter,
		D3DSAMP_MINFILTER = MinFilter
	}

	/// <summary>
	/// Shading mode. The values are those of Direct3D 9.
	/// </summary>
	public enum ShadeMode
	{
		Flat = 1,
		Gouraud = 2
	}

	/// <summary>
	/// Point shape. The engines draw the shapes of values 0 to 6 (the props) as lines and the others as triangles.
	/// </summary>
	[Description("Point shape.")]
	public enum Shape
	{
		[Description("Rectangle.")]
		Rectangle = 34,
		[Description("Circle.")]
		Circle = 35,
		[Description("Triangle.")]
		Triangle = 36,
		[Description("Cross.")]
		Cross = 37,
		[Description("Cross aim.")]
		CrossAim = 38,
		[Description("Bitmap.")]
		Bitmap = 39,
		[Description("Flag.")]
		Flag = 46,
		[Description("Flag with a lightning on it.")]
		FlagLightning = 7,
		[Description("Hollow marker, basic.")]
		HollowBasic = 8,
		[Description("Hollow marker, basic, active.")]
		HollowBasicActive = 9,
		[Description("Hollow marker with a tail.")]
		HollowTailed = 10,
		[Description("Hollow marker with a tail, active.")]
		HollowTailedActive = 11,
		[Description("Hollow sideband marker.")]
		HollowSideband = 12,
		[Description("Hollow sideband marker, active.")]
		HollowActiveSideband = 13,
		[Description("Hollow harmonic marker.")]
		HollowHarmonic = 14,
		[Description("Color marker.")]
		ColorMarker = 15,
		[Description("Special icon.")]
		SpecialIcon = 16,
		Arrow = 17,
		Azimuth = 18,
		Coin = 19,
		Ellipse = 20,
		EquilateralTriangle = 21,
		FlagBitmapTintAlpha = 22,
		FlagBitmapTintAlphaInput = 23,
		HorizontalScrollBar = 24,
		QuadUVBitmapTintMulChannleAlpha = 25,
		RoundedEllipse = 26,
		RoundedRectangle = 27,
		Sphere = 28,
		TeardropRounded2Corners = 29,
		TriangleIsosceles = 30,
		VerticalScrollBar = 31,
		circle = 32,
		cross = 33,
		hPropGapLowerLeft = 6,
		hPropGapLowerRight = 5,
		hPropGapUpperLeft = 3,
		hPropGapUpperRight = 4,
		hProps = 0,
		hPropsGapCenter = 1,
		rectangle = 40,
		star = 41,
		textureRectangle = 42,
		topleftFlag = 43,
		toprightFlag = 44,
		triangle = 45,
		vProps = 2,
		ArrowNull = 47,
		EllipseVertical = 48,
		FlagDown = 49,
		FlagDownRight = 50,
		FlagInverted = 51,
		FlagLeft = 52,
		FlagRight = 53,
		FlagStraight = 54,
		FlagUp = 55,
		FlagUpRight = 56,
		HalfTriangle = 57,
		HalfTriangleTip = 58,
		Line = 59,
		MultiSpike = 60,
		Pyramid = 61,
		PyramidFlat = 62,
		RectangleRotated = 63,
		RectangleWide = 64,
		Round = 65,
		Spike2Colors = 66,
		Spike3Colors = 67,
		Square = 68,
		TextureMarkerCircle = 69,
		TriangleRotated = 70,
		TriangleTip = 71
	}

	/// <summary>
	/// Point shape type: 2D or 3D.
	/// </summary>
	public enum ShapeType
	{
		Shape2D = 0,
		Shape3D = 1,
		User = 2,
		Circle = 3
	}

	/// <summary>
	/// Font style. The values are those of DirectWrite.
	/// </summary>
	public enum SharedFontStyle
	{
		Normal = 0,
		/// <summary>DirectWrite's oblique slot; the Direct3D 9 engine draws it slanted.</summary>
		Bold = 1,
		Italic = 2
	}

	/// <summary>
	/// Font weight. The values are those of DirectWrite.
	/// </summary>
	public enum SharedFontWeight
	{
		Normal = 400,
		Bold = 700
	}

	/// <summary>
	/// Size, float format.
	/// </summary>
	[Serializable]
	[Description("Size, float format.")]
	public struct SizeFloat
	{
		[Description("Width.")]
		public float Width;
		[Description("Height.")]
		public float Height;

		public SizeFloat(float width, float height)
		{
			Width = width;
			Height = height;
		}

		// The charts' casts of a System.Drawing size (text and rotated label sizes).
		public static explicit operator SizeFloat(System.Drawing.SizeF size)
		{
			return new SizeFloat(size.Width, size.Height);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// 3D size, float format.
	/// </summary>
	[Serializable]
	[Description("3D size")]
	public struct SizeFloat3D
	{
		public float Width;
		public float Height;
		public float Depth;

		public SizeFloat3D(float width, float height, float depth)
		{
			Width = width;
			Height = height;
			Depth = depth;
		}
	}

	/// <summary>
	/// Size, int format.
	/// </summary>
	[Serializable]
	[Description("Size, int format.")]
	public struct SizeInt
	{
		[Description("Width.")]
		public int Width;
		[Description("Height.")]
		public int Height;

		public SizeInt(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public static explicit operator SizeFloat(SizeInt size)
		{
			return new SizeFloat(size.Width, size.Height);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// Screen coordinates of a stock series point.
	/// </summary>
	public struct StockSeriesPointCoordinates
	{
		/// <summary>
		/// Body rectangle between open and close.
		/// </summary>
		public RectangleRD Range;
		public PointFloat High;
		public PointFloat Low;
		public bool CloseAboveOpen;
		// Index, transaction and volume of the point (the WinForms chart's stock series keeps them here).
		public int Index;
		public double Transaction;
		public double Volume;
	}

	/// <summary>
	/// Surface wireframe type.
	/// </summary>
	[Description("Surface wireframe type.")]
	public enum SurfaceWireframeType
	{
		[Description("No wireframe.")]
		None = 0,
		[Description("Wireframe in one color.")]
		Wireframe = 1,
		[Description("Wireframe colored by the value range palette.")]
		WireframePalettedByValue = 2,
		[Description("Wireframe colored by the source points.")]
		WireframeSourcePointColored = 3,
		[Description("Dots in one color.")]
		Dots = 4,
		[Description("Dots colored by the value range palette.")]
		DotsPaletted = 5,
		[Description("Dots colored by the source points.")]
		DotsSourcePointColored = 6,
		SurfaceDots = 7,
		SurfaceDotsWithColoredPoints = 8,
		SurfaceLines = 9,
		SurfaceLinesWithColoredPoints = 10,
		SurfaceMesh = 11,
		SurfaceMeshWithColoredPoints = 12,
		WireframeMesh = 13,
		WireframeMeshColored = 14,
		WireframeMeshContour = 15,
		PerimeterLinesColored = 16,
		PerimeterLinesSingleColor = 17,
		PerimeterLinesClosed = 18
	}

	/// <summary>
	/// Texture addressing. The values are those of Direct3D 9.
	/// </summary>
	public enum TextureAddress
	{
		Wrap = 1,
		Mirror = 2,
		Clamp = 3,
		Border = 4,
		WRAP = Wrap,
		// The spelling of 010's intensity drawing.
		Repeat = Wrap
	}

	/// <summary>
	/// Texture stage argument. The values are those of Direct3D 9.
	/// </summary>
	public enum TextureArgument
	{
		Diffuse = 0,
		Texture = 2,
		DIFFUSE = Diffuse,
		TEXTURE = Texture
	}

	/// <summary>
	/// Texture filter. The values are those of Direct3D 9.
	/// </summary>
	public enum TextureFilter
	{
		None = 0,
		Point = 1,
		Linear = 2,
		Anisotropic = 3,
		NONE = None,
		LINEAR = Linear,
		D3DTEXF_NONE = None,
		D3DTEXF_LINEAR = Linear
	}

	/// <summary>
	/// Texture stage operation. The values are those of Direct3D 9.
	/// </summary>
	public enum TextureOperation
	{
		Modulate = 4,
		MODULATE = Modulate
	}

	/// <summary>
	/// Transform states. The values are those of Direct3D 9.
	/// </summary>
	public enum TransformState
	{
		View = 2,
		Projection = 3,
		World = 256,
		VIEW = View,
		PROJECTION = Projection,
		WORLD = World
	}

	/// <summary>
	/// Waterfall series wireframe type.
	/// </summary>
	[Description("Waterfall wireframe type.")]
	public enum WaterfallWireframeType
	{
		[Description("No wireframe.")]
		None = 0,
		[Description("Wireframe in one color.")]
		Wireframe = 1,
		[Description("Wireframe colored by the Y value range palette.")]
		WireframePalettedByY = 2,
		[Description("Wireframe colored by the value range palette.")]
		WireframePalettedByValue = 3,
		[Description("Wireframe colored by the source points.")]
		WireframeSourcePointColored = 4,
		FaceAndEdge = 5
	}

	/// <summary>
	/// Depth buffer use.
	/// </summary>
	public enum ZBufferType
	{
		DontUseZBuffer = 0,
		UseZBuffer = 1,
		No_Write_in_Meshdata = 2,
		// The WPF chart's spellings (Direct3D 9's depth buffer types: off, on, W buffer).
		False = DontUseZBuffer,
		True = UseZBuffer,
		DepthBufferDisable = DontUseZBuffer,
		NoZBufferCulling = DontUseZBuffer,
		DepthBufferUseWBuffer = 2
	}

	/// <summary>
	/// Zoom box style.
	/// </summary>
	[Description("Zoom box style.")]
	public enum ZoomBoxStyle
	{
		[Description("No zoom box.")]
		None = 0,
		[Description("Edge lines.")]
		Edge = 1,
		[Description("Edge lines drawn as a tube.")]
		EdgeTube = 2,
		// The states of the 3D view's zoom box that the WinForms chart keeps in the same type (written for it from
		// its uses): hidden is no box, a zoom-in box is drawn as the tube and a zoom-out cross as the edges, the
		// styles the engines draw (Create3DBoxTube) and the release zooms by.
		[Description("Zoom box hidden.")]
		Invisible = None,
		[Description("Zoom box over the zoom zone.")]
		ZoomInZone = EdgeTube,
		[Description("Zoom box in the XY plane.")]
		ZoomXY = EdgeTube,
		[Description("Cross around the zoom area.")]
		CrossAroundArea = Edge,
		[Description("Zoom done.")]
		ZoomDone = Edge,
		// The charts' 3D views name the styles by the zoom they draw: a box of the new range (Box, Range), a
		// shrinking cross when zooming out (CrossShrinking, Zoom), none yet (Default, NONE).
		Box = EdgeTube,
		Range = EdgeTube,
		CrossShrinking = Edge,
		Zoom = Edge,
		Default = None,
		NONE = None
	}
}
