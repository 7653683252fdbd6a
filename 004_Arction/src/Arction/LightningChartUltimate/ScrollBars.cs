/*
 * Holds the drawing style of a scroll bar's box and end buttons. Each setting is kept in
 * PointShapeStyle objects, and every property setter reports the change through
 * ChildPropertyChanged with flag 0 and an empty parameter. When auto size is on, the button height
 * follows the owning bar's m_size.Height; otherwise it uses the stored Height. ownerScrollBar is
 * not serialized and is only set in SetSubNodeOwners, so that call must come before any auto-size
 * height update. ScrollButtonOptions adds a width and an inner symbol shape, and it sets up its
 * defaults through the virtual Construct that the base constructors call.
 */
namespace Arction.LightningChartUltimate
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Axes;
    using Views;
    using Views.View2D;
    using Views.View3D;
    using LightningChartUltimate.TypeConverters;

    /// <summary>
    /// Scroll buttons options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Scroll bar button options.")]
    public class ScrollBoxOptions : ChartNode
    {
        internal PointShapeStyle m_buttonShape;
        /// <summary>
        /// Auto size starts on, so a new box takes its height from the bar, not from m_iHeight.
        /// </summary>
        internal bool m_bAutoSize = true;
        /// <summary>
        /// Only used for the shape height while auto size is off; with auto size on it is kept but
        /// ignored.
        /// </summary>
        internal int m_iHeight = 20;
        [NonSerialized]
        internal ScrollBar ownerScrollBar;
        /// <summary>
        /// This field is not set by SetDefaultData; the shape itself starts as a rectangle.
        /// </summary>
        internal ScrollButtonStyle m_style;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ScrollBoxOptions()
        {
            // Call construction setting defaults.
            Construct();
        }

        /// <summary>
        /// Constructor with a specified owner object.
        /// </summary>
        /// <param name="owner">The ScrollBar that owns this ScrollBob.</param>
        public ScrollBoxOptions(ScrollBar owner)
            : base(owner)
        {
            // Call construction setting defaults.
            Construct();
        }

        /// <summary>
        /// Construction setting defaults.
        /// </summary>
        protected virtual void Construct()
        {
            // This is a virtual call made from the base constructors, so in a ScrollButtonOptions
            // the override runs here and creates the symbol as well.
            this.SetDefaultData();
        }

        /// <summary>
        /// Sets up defaults data.
        /// </summary>
        private void SetDefaultData()
        {
            // The shape gets this object as its owner node.
            this.m_buttonShape = new PointShapeStyle(this);
            this.m_buttonShape.m_color1 = Color.FromArgb(240, 240, 240);
            this.m_buttonShape.m_color2 = Color.FromArgb(100, 100, 100);
            this.m_buttonShape.m_color3 = Color.White;
            this.m_buttonShape.m_enumLinearGradientDirection = Direction.Down;
            this.m_buttonShape.m_enumGradientFill = GradientFillPoint.Linear;
            this.m_buttonShape.m_enumShape = Shape.Rectangle;
            // Starting size is 10 by 10. SetSubNodeOwners replaces the height once the owning bar
            // is known.
            this.m_buttonShape.m_fHeight = 10;
            this.m_buttonShape.m_fWidth = 10;
            this.m_buttonShape.m_fBorderWidth = 1;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ScrollBoxOptions()
        {
            // Clear data.
            Dispose();
        }

        /// <summary>
        /// Restores sub node owners after deserialization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // ownerScrollBar is not serialized; it is rebuilt when the owner calls SetSubNodeOwners.
            // The shape owners are rebuilt here after the object graph is read.
            this.m_buttonShape.SetSubNodeOwners(this);
        }

        /// <summary>
        /// Clear data.
        /// </summary>
        public void Dispose()
        {
            // The null check makes repeated calls harmless. Both an explicit Dispose and the
            // finalizer reach this code.
            if (this.m_buttonShape != null)
            {
                this.m_buttonShape.Dispose();
                // After this, properties that read m_buttonShape can no longer be used.
                this.m_buttonShape = null;
            }
        }

        /// <summary>
        /// Auto size on/off.
        /// </summary>
        private void SetAutoSize(bool value)
        {
            this.m_bAutoSize = value;

            // Example: with a bar whose m_size.Height is 16, the shape height becomes 16 even
            // though m_iHeight is 20. This line needs ownerScrollBar to be set.
            if (this.m_bAutoSize) this.m_buttonShape.m_fHeight = ownerScrollBar.m_size.Height;
            else this.m_buttonShape.m_fHeight = this.m_iHeight;
        }

        /// <summary>
        /// Scroll button stype.
        /// </summary>
        private void SetStyle(ScrollButtonStyle value)
        {
            this.m_style = value;

            // Any style other than Rectangle is drawn as a circle.
            if (this.m_style == ScrollButtonStyle.Rectangle) this.m_buttonShape.m_enumShape = Shape.Rectangle;
            else this.m_buttonShape.m_enumShape = Shape.Circle;
        }

        /// <summary>
        /// Setting Sub node onwers.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // ok collects whether any owner link changed, from this node or its shape.
            bool ok = base.SetSubNodeOwners(ownerNode);

            // The as cast leaves ownerScrollBar null when the owner is not a ScrollBar.
            this.ownerScrollBar = this.Owner as ScrollBar;

            ok |= this.m_buttonShape.SetSubNodeOwners(this);

            // Reapplies the height rule now that the owning bar is known. This is the first point
            // where auto size can read the bar's height.
            if (this.m_bAutoSize) this.m_buttonShape.m_fHeight = ownerScrollBar.m_size.Height;
            else this.m_buttonShape.m_fHeight = this.m_iHeight;

            return ok;
        }

        #region Properties

        /// <summary>
        /// Enable automatic size adjustment
        /// </summary>
        [DefaultValue(true)]
        [Description("Automatically size the scroll buttons. Height is set to match bar height.")]
        public bool AutoSize
        {
            get { return this.m_bAutoSize; }
            set
            {
                this.SetAutoSize(value);

                // Every setter in this class reports the change with flag 0 and an empty
                // parameter.
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Height.
        /// </summary>
        [DefaultValue(20)]
        [Description("Height.")]
        public int Height
        {
            get { return this.m_iHeight; }
            set
            {
                // Values below 1 are clamped, so 0 or -5 is stored as 1.
                if (value < 1) value = 1;
                this.m_iHeight = value;

                // With auto size on, the new value is only stored; the shape keeps the bar height
                // until auto size is turned off.
                if (this.m_bAutoSize) this.m_buttonShape.m_fHeight = ownerScrollBar.m_size.Height;
                else this.m_buttonShape.m_fHeight = this.m_iHeight;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Color 1.
        /// </summary>
        [Description("Colo1 1.")]
        public Color Color1
        {
            // The colour, gradient and border properties read and write the button shape's fields
            // directly, so they need m_buttonShape to be present.
            get { return this.m_buttonShape.m_color1; }
            set
            {
                this.m_buttonShape.m_color1 = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Color 2.
        /// </summary>
        [Description("Color 2.")]
        public Color Color2
        {
            get { return this.m_buttonShape.m_color2; }
            set
            {
                this.m_buttonShape.m_color2 = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Color fill.
        /// </summary>
        [Description("Gradient fill.")]
        public GradientFillPoint GradientFill
        {
            get { return this.m_buttonShape.m_enumGradientFill; }
            set
            {
                this.m_buttonShape.m_enumGradientFill = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Gradient direction.
        /// </summary>
        [DefaultValue(Direction.Down)]
        [Description("Gradient direction.")]
        public Direction LinearGradientDirection
        {
            get { return this.m_buttonShape.m_enumLinearGradientDirection; }
            set
            {
                this.m_buttonShape.m_enumLinearGradientDirection = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// WidthBorder size
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Border width.")]
        public float BorderWidth
        {
            get { return this.m_buttonShape.m_fBorderWidth; }
            set
            {
                // A negative border width is stored as 0.
                if (value < 0) value = 0;
                this.m_buttonShape.m_fBorderWidth = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Borde color.
        /// </summary>
        [Description("Border color.")]
        public Color BorderColor
        {
            get { return this.m_buttonShape.m_colorBorder; }
            set
            {
                this.m_buttonShape.m_colorBorder = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Style.
        /// </summary>
        [DefaultValue(ScrollButtonStyle.Rectangle)]
        [Description("Button style.")]
        public ScrollButtonStyle Style
        {
            get { return this.m_style; }
            set
            {
                this.SetStyle(value);

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        #endregion Properties

    }

    /// <summary>
    /// Scroll buttons options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Scroll button options.")]
    public class ScrollButtonOptions : ScrollBoxOptions
    {
        /// <summary>
        /// Field initializers run before the base constructor. This means the value 10 is already
        /// set when the base constructor calls Construct, and SetDefaultData can copy it into the
        /// symbol.
        /// </summary>
        internal int m_iWidth = 10;
        internal PointShapeStyle m_symbol; //Small inner symbol of buttons

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ScrollButtonOptions()
        {
        }

        /// <summary>
        /// Constructor with a specified owner object.
        /// </summary>
        /// <param name="owner">The ScrollBar that owns this ScrollBob.</param>
        public ScrollButtonOptions(ScrollBar owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Construction setting defaults.
        /// </summary>
        protected override void Construct()
        {
            // The base call comes first, so m_buttonShape exists before the symbol is created.
            base.Construct();
            this.SetDefaultData();
        }

        /// <summary>
        /// Sets up defaults data.
        /// </summary>
        private void SetDefaultData()
        {
            this.m_symbol = new PointShapeStyle(this);
            this.m_symbol.m_color1 = Color.Orange;
            this.m_symbol.m_color2 = Color.Black;
            this.m_symbol.m_color3 = Color.White;
            this.m_symbol.m_enumLinearGradientDirection = Direction.Right;
            this.m_symbol.m_enumGradientFill = GradientFillPoint.Edge;
            // The default symbol is a triangle with a 30 degree angle. Its width is copied once
            // from m_iWidth; later changes to Width do not update it.
            this.m_symbol.m_enumShape = Shape.Triangle;
            this.m_symbol.m_fAngle = 30;
            this.m_symbol.m_fHeight = 10;
            this.m_symbol.m_fWidth = this.m_iWidth;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ScrollButtonOptions()
        {
            // Clear data.
            Dispose();
        }

        /// <summary>
        /// Setting Sub node onwers.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The base call sets ownerScrollBar and the button height before the symbol gets this
            // object as its owner.
            bool ok = base.SetSubNodeOwners(ownerNode);
            ok |= this.m_symbol.SetSubNodeOwners(this);
            return ok;
        }

        /// <summary>
        /// Overriden Dispose method.
        /// </summary>
        public new void Dispose()
        {
            // This hides the base Dispose instead of overriding it. A call through a
            // ScrollBoxOptions reference runs only the base version and leaves m_symbol alone. The
            // derived finalizer runs this method, and then the base finalizer calls the base
            // Dispose again; the null checks keep that second pass harmless.
            base.Dispose();

            if (this.m_symbol != null)
            {
                this.m_symbol.Dispose();
                this.m_symbol = null;
            }
        }

        /// <summary>
        /// Icon.
        /// </summary>
        private void SetIcon(PointShapeStyle value)
        {
            // The current symbol is disposed before the new one is attached.
            if (this.m_symbol != null) this.m_symbol.Dispose();

            this.m_symbol = value;

            // Passing null builds a new default triangle, so the symbol is never left null by this
            // setter. The call binds to this class's private SetDefaultData, not the base one.
            if (this.m_symbol != null) this.m_symbol.SetSubNodeOwners(this);
            else this.SetDefaultData();
        }

        #region Properties

        /// <summary>
        /// Enable automatic size adjustment
        /// </summary>
        [DefaultValue(true)]
        [Description("Automatically size the scroll buttons. Width and height are set to match bar height.")]
        public new bool AutoSize
        {
            // This hides the base AutoSize. Setting it through a ScrollBoxOptions reference
            // changes only the height, not the width.
            get { return this.m_bAutoSize; }
            set
            {
                this.m_bAutoSize = value;

                if (this.m_bAutoSize)
                {
                    // With auto size on, the button becomes square at the bar's height. Example: a
                    // bar with m_size.Height of 16 gives a 16 by 16 button.
                    this.m_buttonShape.m_fWidth = ownerScrollBar.m_size.Height;
                    this.m_buttonShape.m_fHeight = this.m_buttonShape.m_fWidth;
                }
                else
                {
                    // With auto size off, the stored sizes are used. With the defaults this gives
                    // a button 10 wide and 20 high.
                    this.m_buttonShape.m_fWidth = this.m_iWidth;
                    this.m_buttonShape.m_fHeight = this.m_iHeight;
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Width.
        /// </summary>
        [DefaultValue(20)]
        [Description("Width.")]
        public int Width
        {
            get { return this.m_iWidth; }
            set
            {
                // Values below 1 are clamped to 1. With auto size on, the button width is taken
                // from the bar's height and m_iWidth is only remembered.
                if (value < 1) value = 1;
                this.m_iWidth = value;

                if (this.m_bAutoSize) this.m_buttonShape.m_fWidth = ownerScrollBar.m_size.Height;
                else this.m_buttonShape.m_fWidth = this.m_iWidth;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Inner icon of buttons.
        /// </summary>
        [Description("Arrow icons inside button.")]
        public PointShapeStyle Icon
        {
            get { return this.m_symbol; }
            set
            {
                // The setter takes over the given shape: the old symbol is disposed and the new
                // one gets this object as its owner.
                this.SetIcon(value);

                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion Properties
    }
}
