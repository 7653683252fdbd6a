/*
 * Defines small serializable chart nodes for 3D double, 2D float, 3D float and 2D int points, plus
 * a style node that describes how a point is drawn as a shape or a bitmap. Every public setter
 * stores its value and then calls ChildPropertyChanged(this, this, 0u, ""), so the owner chain
 * hears about each edit. SetValues writes all coordinates first and notifies once. Constructors do
 * not notify, and internal fields can be written directly with no notification at all. After
 * deserialization, OnDeserialized relinks child owners with SetSubNodeOwners. PointShapeStyle also
 * keeps a 32bppArgb bitmap, caches its pixel size, and copies that size into Width and Height when
 * Shape is Bitmap and UseImageSize is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Double-precision 3D point node. Its coordinates live in internal fields that other library
    /// code can read or write without going through the notifying properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XYZ point")]
    public class PointDoubleXYZ : ChartNode
    {
        /// <summary>
        /// Writing these fields directly skips ChildPropertyChanged; only the X, Y, Z setters and
        /// SetValues notify the owner.
        /// </summary>
        internal double m_dX;
        internal double m_dY;
        internal double m_dZ;

        /// <summary>
        /// Creates a new 3D point.
        /// </summary>
        public PointDoubleXYZ(IChartNode owner, double x, double y, double z) :
            base(owner)
        {
            // Stores the coordinates without notifying; the owner link comes from the base
            // constructor.
            this.m_dX = x;
            this.m_dY = y;
            this.m_dZ = z;
        }

        /// <summary>
        /// Creates a new 3D point.
        /// </summary>
        public PointDoubleXYZ()
        {
            // No owner is passed here, so the node starts with whatever owner the base default
            // constructor leaves.
            this.m_dX = 0.0;
            this.m_dY = 0.0;
            this.m_dZ = 0.0;
        }

        /// <summary>
        /// Assigns all three coordinates before a single notification, so listeners never see a
        /// half-updated point. Setting X, Y and Z one by one would fire three notifications
        /// instead.
        /// </summary>
        public void SetValues(double x, double y, double z)
        {
            this.m_dX = x;
            this.m_dY = y;
            this.m_dZ = z;

            this.ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Constructors and field initializers do not run during formatter deserialization, so
            // owner links of child nodes are rebuilt here.
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            // Returns an empty string whatever the coordinates are, so anything that shows the
            // point as text shows nothing.
            return "";
        }

        /// <summary>
        /// X value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("X value")]
        public double X
        {
            get { return this.m_dX; }
            set
            {
                // No equality check: the notification fires even when the new value equals the old
                // one.
                this.m_dX = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        
        /// <summary>
        /// Y value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Y value")]
        public double Y
        {
            get { return this.m_dY; }
            set
            {
                this.m_dY = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Z value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Z value")]
        public double Z
        {
            get { return this.m_dZ; }
            set
            {
                this.m_dZ = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    }



    /// <summary>
    /// Single-precision 2D point node with the same notify-on-set pattern as the 3D double point.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XY point")]
    public class PointFloatXY : ChartNode
    {
        internal float m_fX;
        internal float m_fY;

        /// <summary>
        /// Creates a new 2D point.
        /// </summary>
        public PointFloatXY(IChartNode owner, float x, float y) :
            base(owner)
        {
            this.m_fX = x;
            this.m_fY = y;
        }

        /// <summary>
        /// Creates a new 2D point.
        /// </summary>
        public PointFloatXY()
        {
            this.m_fX = 0.0f;
            this.m_fY = 0.0f;
        }

        /// <summary>
        /// Creates a new 2D point.
        /// </summary>
        public PointFloatXY(float x, float y)
        {
            // Sets coordinates without an owner and without notifying.
            this.m_fX = x;
            this.m_fY = y;
        }

        public void SetValues(float x, float y)
        {
            this.m_fX = x;
            this.m_fY = y;

            // One notification covers both coordinates.
            this.ChildPropertyChanged(this, this, 0u, "");
        }



        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Rebuilds child owner links that deserialization does not restore.
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        
        /// <summary>
        /// X value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("X value")]
        public float X
        {
            get { return this.m_fX; }
            set
            {
                this.m_fX = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Y value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Y value")]
        public float Y
        {
            get { return this.m_fY; }
            set
            {
                this.m_fY = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    } 



    /// <summary>
    /// Single-precision 3D point node. Besides the owner and default constructors, it has none that
    /// takes coordinates without an owner.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D point")]
    public class PointFloatXYZ : ChartNode
    {
        internal float m_fX;
        internal float m_fY;
        internal float m_fZ;

        /// <summary>
        /// Creates a new 3D point.
        /// </summary>
        public PointFloatXYZ(IChartNode owner, float x, float y, float z) :
            base(owner)
        {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;
        }

        /// <summary>
        /// Creates a new 3D point.
        /// </summary>
        public PointFloatXYZ()
        {
            this.m_fX = 0.0f;
            this.m_fY = 0.0f;
            this.m_fZ = 0.0f;
        }

        /// <summary>
        /// All three coordinates change before the single notification.
        /// </summary>
        public void SetValues(float x, float y, float z)
        {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;

            this.ChildPropertyChanged(this, this, 0u, "");
        }


        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Rebuilds child owner links after deserialization.
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }


        /// <summary>
        /// X value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("X value")]
        public float X
        {
            get { return this.m_fX; }
            set 
            {
                this.m_fX = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Y value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Y value")]
        public float Y
        {
            get { return this.m_fY; }
            set 
            {
                this.m_fY = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Z value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Z value")]
        public float Z
        {
            get { return this.m_fZ; }
            set 
            {
                this.m_fZ = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    }



    /// <summary>
    /// Integer 2D point node. DefaultValue(0) is an int here, matching the property type.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XY point")]
    public class PointIntXY : ChartNode
    {
        internal int m_iX;
        internal int m_iY;

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY(IChartNode owner, int x, int y) :
            base(owner)
        {
            this.m_iX = x;
            this.m_iY = y;
        }

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY()
        {
            this.m_iX = 0;
            this.m_iY = 0;
        }

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY(int x, int y)
        {
            this.m_iX = x;
            this.m_iY = y;
        }

        /// <summary>
        /// Writes both coordinates, then notifies once.
        /// </summary>
        public void SetValues(int x, int y)
        {
            this.m_iX = x;
            this.m_iY = y;

            this.ChildPropertyChanged(this, this, 0u, "");
        }


        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Rebuilds child owner links after deserialization.
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        
        /// <summary>
        /// X value.
        /// </summary>
        [DefaultValue(0)]
        [Description("X value")]
        public int X
        {
            get { return this.m_iX; }
            set
            {
                this.m_iX = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Y value.
        /// </summary>
        [DefaultValue(0)]
        [Description("Y value")]
        public int Y
        {
            get { return this.m_iY; }
            set
            {
                this.m_iY = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    } 



    /// <summary>
    /// Style for drawing a point: shape, size, colors, gradient, border, rotation and an optional
    /// bitmap. It owns the bitmap only when it created a converted copy, and it releases owned
    /// resources in Dispose or the finalizer.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Shape style.")]
    public class PointShapeStyle : ChartNode, IDisposable
    {
        /// <summary>
        /// Width.
        /// </summary>
        internal float m_fWidth = 5.0f;
        /// <summary>
        /// Height.
        /// </summary>
        internal float m_fHeight = 5.0f;
        /// <summary>
        /// Color 1.
        /// </summary>
        internal Color m_color1 = Color.White;
        /// <summary>
        /// Color 2.
        /// </summary>
        internal Color m_color2 = Color.Gray;
        // color 3 not used in all shapes
        internal Color m_color3 = Color.Black;
        /// <summary>
        /// Rotation in degrees; it is 0 unless set.
        /// </summary>
        internal float m_fAngle;
        internal Direction m_enumLinearGradientDirection = Direction.Down;
        internal GradientFillPoint m_enumGradientFill = GradientFillPoint.Edge;
        /// <summary>
        /// Default border color is black with alpha 128, that is, half transparent.
        /// </summary>
        internal Color m_colorBorder = Color.FromArgb(128, Color.Black);
        /// <summary>
        /// Default is 0. The BorderWidth setter clamps negative values to 0, but the constructor
        /// stores its argument unchanged.
        /// </summary>
        internal float m_fBorderWidth;
        internal Shape m_enumShape = Shape.Rectangle;
        /// <summary>
        /// Either the caller's image or a 32bppArgb copy made by SetBitmapImage;
        /// m_bDisposeBitmapImage tells which.
        /// </summary>
        internal Image m_bitmapImage;
        /// <summary>
        /// 255 means fully opaque.
        /// </summary>
        internal byte m_btBitmapAlphaLevel = 255;
        internal Color m_colorBitmapImageTint = Color.White;
        /// <summary>
        /// When true and Shape is Bitmap, Width and Height follow the cached bitmap pixel size.
        /// </summary>
        internal bool m_bUseImageSize = true;
        internal bool m_bAntialiasing = true;

        /// <summary>
        /// These fields are not serialized. After deserialization they hold their type defaults (0,
        /// false, null), because field initializers do not run then; OnDeserialized restores the
        /// cached bitmap size from the image.
        /// </summary>
        [NonSerialized]
        internal int m_iBitmapWidth;
        /// <summary>
        /// Cached pixel height of m_bitmapImage. It keeps its old value when the image is set to
        /// null.
        /// </summary>
        [NonSerialized]
        internal int m_iBitmapHeight;
        /// <summary>
        /// True only after SetBitmapImage replaces the caller's image with a converted copy. Only
        /// then do Dispose and a later image change dispose m_bitmapImage.
        /// </summary>
        [NonSerialized]
        private bool m_bDisposeBitmapImage = false;
        /// <summary>
        /// Disposed when the image is replaced with a non-null one or the alpha level changes. This
        /// class never assigns it.
        /// </summary>
        [NonSerialized]
        internal BitmapDataHolder m_bitmapDataKeepReference;

        /// <summary>
        /// Gates disposal of m_bitmapDataKeepReference in Dispose.
        /// </summary>
        [NonSerialized]
        internal bool m_bDispose = true;

        /// <summary>
        /// Creates a new PointShapeStyle object.
        /// </summary>
        public PointShapeStyle()
        {
        }

        /// <summary>
        /// Creates a new PointShapeStyle object.
        /// </summary>
        public PointShapeStyle(IChartNode owner) :
            base(owner)
        {
        }

        /// <summary>
        /// Creates a new PointShapeStyle object.
        /// </summary>
        public PointShapeStyle(IChartNode owner, Shape shape, Color color1, Color color2, Color color3, Color borderColor, 
            float width, float height, float borderWidth, float angle, GradientFillPoint gradientFill, 
            Direction linearGradientDirection, Image bitmapImage) :
            base(owner)
        {
            // Goes through SetShapeStyle, so the image is stored as given. It is not converted to
            // 32bppArgb or marked for disposal, Width and Height come from the arguments even when
            // UseImageSize is true, and nothing is notified.
            this.SetShapeStyle(shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, gradientFill, linearGradientDirection, bitmapImage);
        }


        
        /// <summary>
        /// Plain field assignment with no notification. Unlike SetBitmapImage, it neither converts
        /// nor disposes anything.
        /// </summary>
        private void SetShapeStyle(Shape shape, Color color1, Color color2, Color color3,
            Color borderColor, float width, float height, float borderWidth, float angle,
            GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
        {
            this.m_enumShape = shape;
            this.m_color1 = color1;
            this.m_color2 = color2;
            this.m_color3 = color3;

            this.m_fWidth = width;
            this.m_fHeight = height;
            this.m_fAngle = angle;

            this.m_enumGradientFill = gradientFill;
            this.m_enumLinearGradientDirection = linearGradientDirection;

            this.m_colorBorder = borderColor;
            this.m_fBorderWidth = borderWidth;

            this.m_bitmapImage = bitmapImage;
            // Caches the pixel size only for a non-null image. With null, the cached sizes stay as
            // they were, which is 0 in a fresh object.
            if (this.m_bitmapImage != null)
            {
                this.m_iBitmapWidth = this.m_bitmapImage.Width;
                this.m_iBitmapHeight = this.m_bitmapImage.Height;
            }
        }


        /// <summary>
        /// Switching to Bitmap with UseImageSize copies the cached pixel size, so a 32x16 image
        /// gives Width 32 and Height 16. With no image ever set, both cached sizes are 0, and Width
        /// and Height become 0.
        /// </summary>
        private void SetShape(Shape shape)
        {
            this.m_enumShape = shape;
            if ((this.m_enumShape == Shape.Bitmap) && (this.m_bUseImageSize == true))
            {
                this.m_fHeight = this.m_iBitmapHeight;
                this.m_fWidth = this.m_iBitmapWidth;
            }
        }



        /// <summary>
        /// Replaces the image and handles ownership and size. Order matters: an owned old image is
        /// disposed before the field is overwritten, because afterwards no reference to it remains.
        /// </summary>
        private void SetBitmapImage(Image image)
        {
            // The flag is cleared first so the old copy is never disposed twice.
            if ((this.m_bitmapImage != null) && (this.m_bDisposeBitmapImage == true))
            {
                this.m_bDisposeBitmapImage = false;
                this.m_bitmapImage.Dispose();
            }

            this.m_bitmapImage = image;

            // With a null image nothing else changes: the cached sizes, Width and Height keep
            // their previous values.
            if (this.m_bitmapImage != null)
            {
                // Any non-32bppArgb image is replaced by the result of
                // ChartTools.ConvertImageToFormat32bppArgb. That result is owned here and marked
                // for disposal. The caller's original is never disposed by this class.
                if (this.m_bitmapImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    this.m_bitmapImage = ChartTools.ConvertImageToFormat32bppArgb(this.m_bitmapImage);
                    this.m_bDisposeBitmapImage = true;
                }
                else
                {
                    // A 32bppArgb image is used as given and stays the caller's to dispose.
                    this.m_bDisposeBitmapImage = false;
                }
                // The held bitmap data is disposed whenever a new non-null image arrives; the
                // field itself is not cleared.
                if (this.m_bitmapDataKeepReference != null)
                {
                    this.m_bitmapDataKeepReference.Dispose();
                }

                // Size is read after conversion, from the image actually stored.
                this.m_iBitmapWidth = this.m_bitmapImage.Width;
                this.m_iBitmapHeight = this.m_bitmapImage.Height;
                if ((this.m_enumShape == Shape.Bitmap) && (this.m_bUseImageSize == true))
                {
                    this.m_fWidth = this.m_iBitmapWidth;
                    this.m_fHeight = this.m_iBitmapHeight;
                }
            }
        }


        /// <summary>
        /// Turning the flag on resizes only when an image exists and Shape is Bitmap. Turning it
        /// off keeps the current Width and Height instead of restoring earlier values.
        /// </summary>
        private void SetUseImageSize(bool useImageSize)
        {
            this.m_bUseImageSize = useImageSize;
            if (this.m_bitmapImage != null)
            {
                if ((useImageSize == true) && (this.m_enumShape == Shape.Bitmap))
                {
                    this.m_fHeight = this.m_iBitmapHeight;
                    this.m_fWidth = this.m_iBitmapWidth;
                }
            }

        }



        /// <summary>
        /// Runs Dispose at finalization, so owned resources are released even if the user never
        /// calls Dispose.
        /// </summary>
        ~PointShapeStyle()
        {
            this.Dispose();
        }

        /// <summary>
        /// Releases only what this object owns: the held bitmap data when m_bDispose is true, and
        /// the bitmap only when it is a converted copy. Each field is set to null after disposal,
        /// so a second call disposes neither object again.
        /// </summary>
        public void Dispose()
        {
            if ((this.m_bitmapDataKeepReference != null) && (this.m_bDispose == true))
            {
                this.m_bitmapDataKeepReference.Dispose();
                this.m_bitmapDataKeepReference = null;
            }

            if ((this.m_bitmapImage != null) && (this.m_bDisposeBitmapImage == true))
            {
                this.m_bitmapImage.Dispose();
                this.m_bitmapImage = null;
            }
        }


        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Constructors do not run during deserialization, so child nodes get their owner links
            // back here. The cached bitmap size is restored from the image; the other
            // non-serialized fields keep their defaults.
            this.SetSubNodeOwners(this);
            // Only the size cache is rebuilt. The image is not checked for 32bppArgb format here
            // and is not marked as owned.
            if (this.m_bitmapImage != null)
            {
                this.m_iBitmapWidth = this.m_bitmapImage.Width;
                this.m_iBitmapHeight = this.m_bitmapImage.Height;
            }
        }

        public override string ToString()
        {
            // Returns an empty string, so the style shows no summary text.
            return "";
        }

        
        /// <summary>
        /// Width.
        /// </summary>
        [DefaultValue(typeof(float), "5")]
        [Description("Width.")]
        public float Width
        {
            get { return this.m_fWidth; }
            set
            {
                // No clamping. A later Shape, BitmapImage or UseImageSize change can overwrite
                // this with the bitmap width when UseImageSize is true and Shape is Bitmap.
                this.m_fWidth = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        

        /// <summary>
        /// Height.
        /// </summary>
        [DefaultValue(typeof(float), "5")]
        [Description("Height.")]
        public float Height
        {
            get { return this.m_fHeight; }
            set
            {
                this.m_fHeight = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Color 1.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        [Description("Color 1.")]
        public Color Color1
        {
            get { return this.m_color1; }
            set
            {
                this.m_color1 = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
        


        /// <summary>
        /// Color 2.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Gray")]
        [Description("Color 2.")]
        public Color Color2
        {
            get { return this.m_color2; }
            set
            {
                this.m_color2 = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Color 3. Not used in all shapes.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        [Description("Color 3. Not used in all shapes.")]
        public Color Color3
        {
            get { return this.m_color3; }
            set
            {
                this.m_color3 = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Point rotation angle in degrees.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Point rotation angle in degrees.")]
        public float Angle
        {
            get { return this.m_fAngle; }
            set
            {
                this.m_fAngle = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Gradient direction.
        /// </summary>
        [DefaultValue(Direction.Down)]
        [Description("Gradient direction.")]
        public Direction LinearGradientDirection
        {
            get { return this.m_enumLinearGradientDirection; }
            set
            {
                this.m_enumLinearGradientDirection = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Gradient fill.
        /// </summary>
        [DefaultValue(GradientFillPoint.Edge)]
        [Description("Gradient fill.")]
        public GradientFillPoint GradientFill
        {
            get { return this.m_enumGradientFill; }
            set
            {
                this.m_enumGradientFill = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        

        /// <summary>
        /// Border width.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Border width.")]
        public float BorderWidth
        {
            get { return this.m_fBorderWidth; }
            set 
            {
                // Negative widths become 0; for example, -2 is stored as 0 and 3.5 is stored as
                // is.
                if (value < 0)
                {
                    value = 0;
                }
                this.m_fBorderWidth = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }



        /// <summary>
        /// Border color.
        /// </summary>
        [Description("Border color.")]
        public Color BorderColor
        {
            get { return this.m_colorBorder; }
            set
            {
                this.m_colorBorder = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        

        /// <summary>
        /// Shape.
        /// </summary>
        [DefaultValue(Shape.Rectangle)]
        [Description("Shape.")]
        public Shape Shape
        {
            get { return this.m_enumShape; }
            set 
            {
                // SetShape runs before the notification, so listeners already see any size taken
                // from the bitmap.
                this.SetShape(value);
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        

        /// <summary>
        /// Bitmap image, which is used when Shape is set to 'Bitmap'.
        /// </summary>
        [Description("Bitmap image, which is used when Shape is set to 'Bitmap'.")]
        public Image BitmapImage
        {
            get { return this.m_bitmapImage; }
            set
            {
                // Conversion, disposal and the size update finish before listeners are notified.
                this.SetBitmapImage(value);
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Bitmap alpha level.
        /// </summary>
        [DefaultValue(typeof(byte), "255")]
        [Description("Bitmap alpha level.")]
        public byte BitmapAlphaLevel
        {
            get { return this.m_btBitmapAlphaLevel; }
            set
            {
                // Unlike the other setters, this one compares first. Writing the same value
                // neither disposes the held bitmap data nor notifies.
                if (value != this.m_btBitmapAlphaLevel)
                {
                    this.m_btBitmapAlphaLevel = value;
                    if (this.m_bitmapDataKeepReference != null)
                    {
                        this.m_bitmapDataKeepReference.Dispose();
                    }
                    this.ChildPropertyChanged(this, this, 0u, "");
                }
            }
        }


        /// <summary>
        /// Bitmap image tint color. Keep it White to display it normally.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        [Description("Bitmap image tint color. Keep it White to display it normally.")]
        public Color BitmapImageTintColor
        {
            get { return this.m_colorBitmapImageTint; }
            set
            {
                this.m_colorBitmapImageTint = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Sets Width and Height properties from bitmap image dimensions.
        /// </summary>
        [DefaultValue(true)]
        [Description("Sets Width and Height properties from bitmap image dimensions.")]
        public bool UseImageSize
        {
            get { return this.m_bUseImageSize; }
            set
            {
                // The resize in SetUseImageSize happens before the notification.
                this.SetUseImageSize(value);
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Anti-aliased point.
        /// </summary>
        [DefaultValue(true)]
        [Description("Anti-aliased point.")]
        public bool Antialiasing
        {
            get { return this.m_bAntialiasing; }
            set
            {
                this.m_bAntialiasing = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    } 
}
