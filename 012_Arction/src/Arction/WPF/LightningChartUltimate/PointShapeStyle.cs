using System;
using System.Windows;
using System.Linq;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.ComponentModel;
using System.Windows.Media.Imaging;

using A;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Shape style.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [DescriptionAttribute("Shape style.")]
    public class PointShapeStyle : ChartNode, IDisposable
    {
        /// <summary>
        /// Each setting is kept twice: as a dependency property for WPF and as an internal backing
        /// field that the change callbacks keep in step. Each [NonSerialized] applies only to the
        /// field after it, so this image field and m_lastChangedImage take part in binary
        /// serialization while the pixel size, ownership flags and m_bitmapResource do not.
        /// Deserialization runs no constructor or field initializer. Until a new image is applied,
        /// m_iBitmapWidth and m_iBitmapHeight are 0, m_bOwnsBitmapImage is false, and
        /// m_bOwnsBitmapResource is false despite its "= true" initializer.
        /// </summary>
        internal System.Drawing.Image m_bitmapImage;
        [NonSerialized]
        internal int m_iBitmapWidth;
        [NonSerialized]
        internal int m_iBitmapHeight;
        [NonSerialized]
        private bool m_bOwnsBitmapImage;
        [NonSerialized]
        internal BB m_bitmapResource;
        [NonSerialized]
        internal bool m_bOwnsBitmapResource = true;
        private System.Windows.Media.Imaging.BitmapFrame m_lastChangedImage;

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public PointShapeStyle()
        {
        }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="owner">Chart node instance.</param>
        public PointShapeStyle(IChartNode owner) : base(owner)
        {
        }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="owner">Chart node instance.</param>
        /// <param name="shape">Shape.</param>
        /// <param name="color1">Color 1.</param>
        /// <param name="color2">Color 2.</param>
        /// <param name="color3">Color 3.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="borderWidth">Border width.</param>
        /// <param name="angle">Rotation angle in degrees.</param>
        /// <param name="gradientFill">Gradient fill.</param>
        /// <param name="linearGradientDirection">Gradient direction.</param>
        /// <param name="bitmapImage">Bitmap image.</param>
        public PointShapeStyle(IChartNode owner, Shape shape, System.Windows.Media.Color color1, System.Windows.Media.Color color2, System.Windows.Media.Color color3, System.Windows.Media.Color borderColor, float width, float height, float borderWidth, float angle, GradientFillPoint gradientFill, Direction linearGradientDirection, System.Windows.Media.Imaging.BitmapFrame bitmapImage) : base(owner)
        {
            // Both constructors with settings end in SetInitialValues, so field and dependency
            // property state is set the same way whichever colour and image types are passed.
            SetInitialValues(shape, ConversionRoutines.B(color1), ConversionRoutines.B(color2), ConversionRoutines.B(color3), ConversionRoutines.B(borderColor), width, height, borderWidth, angle, gradientFill, linearGradientDirection, ConversionRoutines.G(bitmapImage));
        }

        internal PointShapeStyle(IChartNode owner, Shape shape, System.Drawing.Color color1, System.Drawing.Color color2, System.Drawing.Color color3, System.Drawing.Color borderColor, float width, float height, float borderWidth, float angle, GradientFillPoint gradientFill, Direction linearGradientDirection, System.Drawing.Image bitmapImage) : base(owner)
        {
            SetInitialValues(shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, gradientFill, linearGradientDirection, bitmapImage);
        }

        /// <summary>
        /// Each field is written before its dependency property is updated. The change callbacks
        /// compare against the field, so for the float and enum properties they find no change and
        /// return before NotifyChanged, and construction raises no chart update for them.
        /// SetCurrentValue changes the effective value without replacing any binding or style
        /// setter on the property.
        /// </summary>
        private void SetInitialValues(Shape shape, System.Drawing.Color color1, System.Drawing.Color color2, System.Drawing.Color color3, System.Drawing.Color borderColor, float width, float height, float borderWidth, float angle, GradientFillPoint gradientFill, Direction linearGradientDirection, System.Drawing.Image bitmapImage)
        {
            m_enumShape = shape;
            m_color1 = color1;
            m_color2 = color2;
            m_color3 = color3;
            m_fWidth = width;
            m_fHeight = height;
            m_fAngle = angle;
            m_enumGradientFill = gradientFill;
            m_enumLinearGradientDirection = linearGradientDirection;
            m_colorBorder = borderColor;
            m_fBorderWidth = borderWidth;
            // UseImageSize is not applied here, so a Bitmap shape keeps the width and height
            // passed in even when an image is given. The pixel size is only recorded for later use
            // by SetShape and SetUseImageSize.
            m_bitmapImage = bitmapImage;
            if (m_bitmapImage != null)
            {
                m_iBitmapWidth = m_bitmapImage.Width;
                m_iBitmapHeight = m_bitmapImage.Height;
            }
            SetCurrentValue(ShapeProperty, m_enumShape);
            SetCurrentValue(Color1Property, ConversionRoutines.A(m_color1));
            SetCurrentValue(Color2Property, ConversionRoutines.A(m_color2));
            SetCurrentValue(Color3Property, ConversionRoutines.A(m_color3));
            SetCurrentValue(WidthProperty, m_fWidth);
            SetCurrentValue(HeightProperty, m_fHeight);
            SetCurrentValue(AngleProperty, m_fAngle);
            SetCurrentValue(GradientFillProperty, m_enumGradientFill);
            SetCurrentValue(LinearGradientDirectionProperty, m_enumLinearGradientDirection);
            SetCurrentValue(BorderColorProperty, ConversionRoutines.A(m_colorBorder));
            SetCurrentValue(BorderWidthProperty, m_fBorderWidth);
            // m_lastChangedImage is set before BitmapImageProperty, so BitmapImageChanged sees no
            // change and SetBitmap is not called. An image given to a constructor is therefore
            // kept as passed: it is not converted to 32bpp ARGB here, and this object never owns
            // or disposes it.
            m_lastChangedImage = ConversionRoutines.F(m_bitmapImage);
            SetCurrentValue(BitmapImageProperty, m_lastChangedImage);
        }

        /// <summary>
        /// Called from ShapeChanged with the new shape. Switching to Bitmap with UseImageSize on
        /// copies the stored image size into Width and Height; if no image was ever applied, that
        /// size is 0 x 0. Switching away from Bitmap leaves Width and Height as they are.
        /// </summary>
        private void SetShape(Shape shape)
        {
            m_enumShape = shape;
            if (m_enumShape == Arction.WPF.LightningChartUltimate.Shape.Bitmap && m_bUseImageSize)
            {
                m_fHeight = m_iBitmapHeight;
                m_fWidth = m_iBitmapWidth;
                SetCurrentValue(HeightProperty, m_fHeight);
                SetCurrentValue(WidthProperty, m_fWidth);
            }
        }

        private void SetBitmap(System.Drawing.Image image)
        {
            // Ownership is cleared before the old image is disposed. When the new image is null,
            // nothing sets the flag again, so a later Dispose has nothing to release.
            if (m_bitmapImage != null && m_bOwnsBitmapImage)
            {
                m_bOwnsBitmapImage = false;
                m_bitmapImage.Dispose();
            }
            m_bitmapImage = image;
            if (m_bitmapImage != null)
            {
                // The image is held in 32bpp ARGB. A converted result belongs to this object and
                // is disposed on the next replacement or in Dispose. An image already in that
                // format is kept as the caller's instance and is not owned, so the caller must
                // keep it alive and dispose it.
                if (m_bitmapImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    m_bitmapImage = ChartTools.ConvertImageToFormat32bppArgb(m_bitmapImage);
                    m_bOwnsBitmapImage = true;
                }
                else
                {
                    m_bOwnsBitmapImage = false;
                }
                // m_bitmapResource is disposed whenever a non-null image is applied, whatever
                // m_bOwnsBitmapResource holds. A null image leaves it and the stored pixel size
                // unchanged.
                if (m_bitmapResource != null)
                {
                    m_bitmapResource.Dispose();
                }
                m_iBitmapWidth = m_bitmapImage.Width;
                m_iBitmapHeight = m_bitmapImage.Height;
                // With Shape set to Bitmap and UseImageSize on, Width and Height follow the image:
                // a 32 x 24 pixel image gives Width 32 and Height 24. The fields are written
                // before SetCurrentValue, so WidthChanged and HeightChanged return early and the
                // caller's single NotifyChanged reports everything.
                if (m_enumShape == Arction.WPF.LightningChartUltimate.Shape.Bitmap && m_bUseImageSize)
                {
                    m_fWidth = m_iBitmapWidth;
                    m_fHeight = m_iBitmapHeight;
                    SetCurrentValue(HeightProperty, m_fHeight);
                    SetCurrentValue(WidthProperty, m_fWidth);
                }
            }
        }

        /// <summary>
        /// Turning UseImageSize off keeps the current Width and Height; they do not return to
        /// earlier values. Turning it on resizes only when an image is present and Shape is Bitmap.
        /// </summary>
        private void SetUseImageSize(bool useImageSize)
        {
            m_bUseImageSize = useImageSize;
            if (m_bitmapImage != null)
            {
                if (useImageSize && m_enumShape == Arction.WPF.LightningChartUltimate.Shape.Bitmap)
                {
                    m_fHeight = m_iBitmapHeight;
                    m_fWidth = m_iBitmapWidth;
                    SetCurrentValue(HeightProperty, m_fHeight);
                    SetCurrentValue(WidthProperty, m_fWidth);
                }
            }
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~PointShapeStyle()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the bitmap resources.
        /// </summary>
        public void Dispose()
        {
            // Only instances this object owns are released, so Dispose, whether called directly or
            // from the finalizer, never disposes an image or resource it merely holds. The fields
            // are set to null so that a second call does nothing.
            if (m_bitmapResource != null && m_bOwnsBitmapResource)
            {
                m_bitmapResource.Dispose();
                m_bitmapResource = null;
            }
            if (m_bitmapImage != null && m_bOwnsBitmapImage)
            {
                m_bitmapImage.Dispose();
                m_bitmapImage = null;
            }
        }

        /// <summary>
        /// Sets the owners of sub nodes after deserialization.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns>Empty string.</returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Without an owning chart this returns at once, and the new value lives only in the
        /// backing field and the dependency property.
        /// </summary>
        internal void NotifyChanged(uint updateType)
        {
            LightningChartUltimate chart = ChartNode.EQB(this);
            if ((object)chart == null) { return; }
            // ACB counts notifications in progress and is changed only under the CBB lock. A
            // change raised from inside ChildPropertyChanged finds the count above zero and skips
            // its own redraw, so only the outermost call invalidates the chart. Three nested
            // changes give one InvalidateVisual, not three.
            lock (chart.CBB)
            {
                chart.ACB++;
            }
            ChildPropertyChanged(this, this, updateType, "");
            lock (chart.CBB)
            {
                chart.ACB--;
            }
            if (chart.ACB == 0)
            {
                chart.InvalidateVisual();
            }
        }

        /// <summary>
        /// Gets or sets width. This is a dependency property.
        /// </summary>
        [Description("Gets or sets width. This is a dependency property.")]
        [DefaultValue(typeof(float), "5")]
        public float Width
        {
            get { return (float)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        internal float m_fWidth = 5;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(DK.B(4744), typeof(float), typeof(PointShapeStyle), new PropertyMetadata((float)5, new PropertyChangedCallback(WidthChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            // Every change callback compares with the backing field rather than e.OldValue. A
            // value already written to the field, as SetInitialValues, SetShape and SetBitmap do,
            // therefore produces no NotifyChanged.
            float newValue = (float)e.NewValue;
            float oldValue = instance.m_fWidth;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_fWidth = (float)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }


        /// <summary>
        /// Gets or sets height. This is a dependency property.
        /// </summary>
        [Description("Gets or sets height. This is a dependency property.")]
        [DefaultValue(typeof(float), "5")]
        public float Height
        {
            get { return (float)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        internal float m_fHeight = 5;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(DK.B(1), typeof(float), typeof(PointShapeStyle), new PropertyMetadata((float)5, new PropertyChangedCallback(HeightChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            float newValue = (float)e.NewValue;
            float oldValue = instance.m_fHeight;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_fHeight = (float)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets color 1. This is a dependency property.
        /// </summary>
        [Description("Gets or sets color 1. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        public System.Windows.Media.Color Color1
        {
            get { return (System.Windows.Media.Color)GetValue(Color1Property); }
            set { SetValue(Color1Property, value); }
        }
        /// <summary>
        /// Each field initializer must equal the metadata default of its dependency property. The
        /// change callback does not run while the property stays at its default, so a mismatch
        /// would leave the field out of step; here both are white.
        /// </summary>
        internal System.Drawing.Color m_color1 = System.Drawing.Color.White;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty Color1Property = DependencyProperty.Register(DK.B(17402), typeof(System.Windows.Media.Color), typeof(PointShapeStyle), new PropertyMetadata(System.Windows.Media.Colors.White, new PropertyChangedCallback(Color1Changed)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void Color1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            // System.Drawing.Color equality also compares name and known-colour state. A named
            // colour and the same ARGB built with FromArgb are unequal, so such a change still
            // notifies the chart.
            System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            System.Drawing.Color oldValue = instance.m_color1;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_color1 = (System.Drawing.Color)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }


        /// <summary>
        /// Gets or sets color 2. This is a dependency property.
        /// </summary>
        [Description("Gets or sets color 2. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
        public System.Windows.Media.Color Color2
        {
            get { return (System.Windows.Media.Color)GetValue(Color2Property); }
            set { SetValue(Color2Property, value); }
        }
        internal System.Drawing.Color m_color2 = System.Drawing.Color.Gray;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty Color2Property = DependencyProperty.Register(DK.B(17415), typeof(System.Windows.Media.Color), typeof(PointShapeStyle), new PropertyMetadata(System.Windows.Media.Colors.Gray, new PropertyChangedCallback(Color2Changed)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void Color2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            System.Drawing.Color oldValue = instance.m_color2;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_color2 = (System.Drawing.Color)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }


        /// <summary>
        /// Gets or sets color 3. Not used in all shapes. This is a dependency property.
        /// </summary>
        [Description("Gets or sets color 3. Not used in all shapes. This is a dependency property. Not used in all shapes.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        public System.Windows.Media.Color Color3
        {
            get { return (System.Windows.Media.Color)GetValue(Color3Property); }
            set { SetValue(Color3Property, value); }
        }
        internal System.Drawing.Color m_color3 = System.Drawing.Color.Black;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty Color3Property = DependencyProperty.Register(DK.B(17428), typeof(System.Windows.Media.Color), typeof(PointShapeStyle), new PropertyMetadata(System.Windows.Media.Colors.Black, new PropertyChangedCallback(Color3Changed)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void Color3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            System.Drawing.Color oldValue = instance.m_color3;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_color3 = (System.Drawing.Color)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets point rotation angle in degrees. This is a dependency property.
        /// </summary>
        [Description("Gets or sets point rotation angle in degrees. This is a dependency property.")]
        [DefaultValue(typeof(float), "0")]
        public float Angle
        {
            get { return (float)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }
        internal float m_fAngle = 0;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(DK.B(1073), typeof(float), typeof(PointShapeStyle), new PropertyMetadata((float)0, new PropertyChangedCallback(AngleChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            float newValue = (float)e.NewValue;
            float oldValue = instance.m_fAngle;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_fAngle = (float)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets gradient direction. This is a dependency property.
        /// </summary>
        [Description("Gets or sets gradient direction. This is a dependency property.")]
        [DefaultValue(Direction.Down)]
        public Direction LinearGradientDirection
        {
            get { return (Direction)GetValue(LinearGradientDirectionProperty); }
            set { SetValue(LinearGradientDirectionProperty, value); }
        }
        internal Direction m_enumLinearGradientDirection = Direction.Down;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty LinearGradientDirectionProperty = DependencyProperty.Register(DK.B(17441), typeof(Direction), typeof(PointShapeStyle), new PropertyMetadata(Direction.Down, new PropertyChangedCallback(LinearGradientDirectionChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void LinearGradientDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            Arction.WPF.LightningChartUltimate.Direction newValue = (Arction.WPF.LightningChartUltimate.Direction)e.NewValue;
            Arction.WPF.LightningChartUltimate.Direction oldValue = instance.m_enumLinearGradientDirection;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_enumLinearGradientDirection = (Arction.WPF.LightningChartUltimate.Direction)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets gradient fill. This is a dependency property.
        /// </summary>
        [Description("Gets or sets gradient fill. This is a dependency property.")]
        [DefaultValue(GradientFillPoint.Edge)]
        public GradientFillPoint GradientFill
        {
            get { return (GradientFillPoint)GetValue(GradientFillProperty); }
            set { SetValue(GradientFillProperty, value); }
        }
        internal GradientFillPoint m_enumGradientFill = GradientFillPoint.Edge;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty GradientFillProperty = DependencyProperty.Register(DK.B(17488), typeof(GradientFillPoint), typeof(PointShapeStyle), new PropertyMetadata(GradientFillPoint.Edge, new PropertyChangedCallback(GradientFillChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void GradientFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            Arction.WPF.LightningChartUltimate.GradientFillPoint newValue = (Arction.WPF.LightningChartUltimate.GradientFillPoint)e.NewValue;
            Arction.WPF.LightningChartUltimate.GradientFillPoint oldValue = instance.m_enumGradientFill;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_enumGradientFill = (Arction.WPF.LightningChartUltimate.GradientFillPoint)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets border width. This is a dependency property.
        /// </summary>
        [Description("Gets or sets border width. This is a dependency property.")]
        [DefaultValue(typeof(float), "0")]
        public float BorderWidth
        {
            get { return (float)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        internal float m_fBorderWidth = 0;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register(DK.B(471), typeof(float), typeof(PointShapeStyle), new PropertyMetadata((float)0, new PropertyChangedCallback(BorderWidthChanged), new CoerceValueCallback(CoerceNonNegative)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void BorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            float newValue = (float)e.NewValue;
            float oldValue = instance.m_fBorderWidth;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_fBorderWidth = (float)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }
        internal delegate object CoerceValueHandler(DependencyObject d, object e);
        internal static object CoerceNonNegative(DependencyObject d, object baseValue)
        {
            // Coercion runs before BorderWidthChanged, so m_fBorderWidth never goes below 0: -2
            // becomes 0. NaN fails the comparison and passes through unchanged. Width and Height
            // have no such coercion.
            float value = (float)baseValue;
            if (value < 0) { value = 0; }
            return value;
        }




        /// <summary>
        /// Gets or sets border color. This is a dependency property.
        /// </summary>
        [Description("Gets or sets border color. This is a dependency property.")]
        public System.Windows.Media.Color BorderColor
        {
            get { return (System.Windows.Media.Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        /// <summary>
        /// Alpha 128 of 255, about 50% opaque black, matching the metadata default
        /// Color.FromArgb(128, 0, 0, 0).
        /// </summary>
        internal System.Drawing.Color m_colorBorder = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register(DK.B(494), typeof(System.Windows.Media.Color), typeof(PointShapeStyle), new PropertyMetadata(System.Windows.Media.Color.FromArgb(128, 0, 0, 0), new PropertyChangedCallback(BorderColorChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void BorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            System.Drawing.Color oldValue = instance.m_colorBorder;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_colorBorder = (System.Drawing.Color)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets shape. Some fill options are not used on every shape kind. This is a dependency property.
        /// </summary>
        [Description("Gets or sets shape. Some fill options are not used on every shape kind. This is a dependency property.")]
        [DefaultValue(Shape.Rectangle)]
        public Shape Shape
        {
            get { return (Shape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }
        internal Shape m_enumShape = Shape.Rectangle;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register(DK.B(17513), typeof(Shape), typeof(PointShapeStyle), new PropertyMetadata(Shape.Rectangle, new PropertyChangedCallback(ShapeChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void ShapeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            Arction.WPF.LightningChartUltimate.Shape newValue = (Arction.WPF.LightningChartUltimate.Shape)e.NewValue;
            Arction.WPF.LightningChartUltimate.Shape oldValue = instance.m_enumShape;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            // SetShape writes m_enumShape itself and may also resize from the image, so this
            // callback does not assign the field directly.
            instance.SetShape(newValue);//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets bitmap image, which is used when Shape is set to 'Bitmap'. This is a dependency property.
        /// </summary>
        [Description("Gets or sets bitmap image, which is used when Shape is set to 'Bitmap'. This is a dependency property.")]
        public System.Windows.Media.Imaging.BitmapFrame BitmapImage
        {
            get { return (System.Windows.Media.Imaging.BitmapFrame)GetValue(BitmapImageProperty); }
            set { SetValue(BitmapImageProperty, value); }
        }
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty BitmapImageProperty = DependencyProperty.Register(DK.B(17524), typeof(System.Windows.Media.Imaging.BitmapFrame), typeof(PointShapeStyle), new PropertyMetadata(null, new PropertyChangedCallback(BitmapImageChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void BitmapImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            System.Windows.Media.Imaging.BitmapFrame newValue = (System.Windows.Media.Imaging.BitmapFrame)e.NewValue;
            // The frame is compared by reference with the last frame applied, not with e.OldValue.
            // Setting the same frame again is ignored, while a different frame with identical
            // pixels is converted and applied again.
            System.Windows.Media.Imaging.BitmapFrame oldValue = instance.m_lastChangedImage;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_lastChangedImage = newValue;//Update the private member variable of the wrapepd property.
            instance.SetBitmap(ConversionRoutines.G(newValue));
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets bitmap alpha level. This is a dependency property.
        /// </summary>
        [Description("Gets or sets bitmap alpha level. This is a dependency property.")]
        [DefaultValue(typeof(byte), "255")]
        public byte BitmapAlphaLevel
        {
            get { return (byte)GetValue(BitmapAlphaLevelProperty); }
            set { SetValue(BitmapAlphaLevelProperty, value); }
        }
        internal byte m_btBitmapAlphaLevel = 255;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty BitmapAlphaLevelProperty = DependencyProperty.Register(DK.B(17547), typeof(byte), typeof(PointShapeStyle), new PropertyMetadata((byte)255, new PropertyChangedCallback(BitmapAlphaLevelChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void BitmapAlphaLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            byte newValue = (byte)e.NewValue;
            byte oldValue = instance.m_btBitmapAlphaLevel;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_btBitmapAlphaLevel = (byte)newValue;//Update the private member variable of the wrapepd property.
            // A change of alpha level disposes m_bitmapResource; a tint change does not.
            if (instance.m_bitmapResource != null)
                instance.m_bitmapResource.Dispose();
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets bitmap image tint color. Keep it White to display it normally. This is a dependency property.
        /// </summary>
        [Description("Gets or sets bitmap image tint color. Keep it White to display it normally. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        public System.Windows.Media.Color BitmapImageTintColor
        {
            get { return (System.Windows.Media.Color)GetValue(BitmapImageTintColorProperty); }
            set { SetValue(BitmapImageTintColorProperty, value); }
        }
        internal System.Drawing.Color m_colorBitmapImageTint = System.Drawing.Color.White;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty BitmapImageTintColorProperty = DependencyProperty.Register(DK.B(17580), typeof(System.Windows.Media.Color), typeof(PointShapeStyle), new PropertyMetadata(System.Windows.Media.Colors.White, new PropertyChangedCallback(BitmapImageTintColorChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void BitmapImageTintColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            System.Drawing.Color newValue = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            System.Drawing.Color oldValue = instance.m_colorBitmapImageTint;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_colorBitmapImageTint = (System.Drawing.Color)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets if sets Width and Height properties from bitmap image dimensions. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if sets Width and Height properties from bitmap image dimensions. This is a dependency property.")]
        [DefaultValue(true)]
        public bool UseImageSize
        {
            get { return (bool)GetValue(UseImageSizeProperty); }
            set { SetValue(UseImageSizeProperty, value); }
        }
        internal bool m_bUseImageSize = true;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty UseImageSizeProperty = DependencyProperty.Register(DK.B(17621), typeof(bool), typeof(PointShapeStyle), new PropertyMetadata(true, new PropertyChangedCallback(UseImageSizeChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void UseImageSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            bool newValue = (bool)e.NewValue;
            bool oldValue = instance.m_bUseImageSize;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            // SetUseImageSize stores the flag and may also resize Width and Height.
            instance.SetUseImageSize(newValue);//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        /// <summary>
        /// Gets or sets if point is anti-aliased. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if point is anti-aliased. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Antialiasing
        {
            get { return (bool)GetValue(AntialiasingProperty); }
            set { SetValue(AntialiasingProperty, value); }
        }
        internal bool m_bAntialiasing = true;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty AntialiasingProperty = DependencyProperty.Register(DK.B(17646), typeof(bool), typeof(PointShapeStyle), new PropertyMetadata(true, new PropertyChangedCallback(AntialiasingChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void AntialiasingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointShapeStyle instance = (PointShapeStyle)d;
            bool newValue = (bool)e.NewValue;
            bool oldValue = instance.m_bAntialiasing;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_bAntialiasing = (bool)newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }

        /// <summary>
        /// Freezable needs a fresh instance when cloning. The parameterless constructor leaves
        /// every field at its initializer, which matches the dependency property defaults.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PointShapeStyle();
        }

        /// <summary>
        /// Copies only the resource ownership flag and the stored pixel size. m_bitmapImage,
        /// m_bitmapResource, m_bOwnsBitmapImage and m_lastChangedImage are not copied here.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);

            PointShapeStyle src = sourceFreezable as PointShapeStyle;
            m_bOwnsBitmapResource = src.m_bOwnsBitmapResource;
            m_iBitmapHeight = src.m_iBitmapHeight;
            m_iBitmapWidth = src.m_iBitmapWidth;
        }



    }
}
