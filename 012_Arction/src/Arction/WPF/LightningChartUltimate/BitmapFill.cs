/*
 * Holds an image fill for chart drawing. A WPF BitmapFrame set through the Image property is
 * converted to a System.Drawing image in 32-bit ARGB format, and the fill keeps its pixel size,
 * tint color, alpha and layout alongside it. Each dependency-property callback returns early when
 * the value equals the stored field; otherwise it updates the field through a private setter and
 * asks the owning chart to redraw. The cached m_bitmapFillBrush is released and set to null when
 * the image or the alpha changes. Whether m_image belongs to this object is tracked in
 * m_bImageNeedsDispose, which Dispose, SetImage and BitmapFillsAsCopy check before disposing or
 * cloning the image.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using A;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Bitmap fill.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Bitmap fill.")]
    [Serializable()]
    public class BitmapFill : ChartNode, IDisposable
    {
        /// <summary>
        /// Cached brush for the current image. It is set to null whenever the image or the alpha
        /// changes. A brush flagged m_bSharedResource is never disposed by this class.
        /// </summary>
        [NonSerialized]
        internal FilliBrushK m_bitmapFillBrush;

        /// <summary>
        /// Image.
        /// </summary>
        BitmapFrame m_lastChangedImage;

        /// <summary>
        /// GDI+ Bitmap.
        /// </summary>
        internal System.Drawing.Image m_image;

        /// <summary>
        /// Pixel size of m_image, or 0 when there is no image. The field is not serialized, so
        /// OnDeserialized and ClonePrivates restore it.
        /// </summary>
        [NonSerialized]
        internal int m_iImageWidth;

        [NonSerialized]
        internal int m_iImageHeight;

        /// <summary>
        /// Backing fields for ImageTintColor and ImageAlpha. Their initial values match the
        /// property defaults, so the change callbacks skip a first assignment of White or 255.
        /// </summary>
        internal System.Drawing.Color m_imageTintColor = System.Drawing.Color.White;
        internal byte m_btImageAlpha = 255;

        /// <summary>
        /// Bitmap fill layout.
        /// </summary>
        internal BitmapFillLayout m_enumLayout;


        /// <summary>
        /// True only while m_image is an image this object produced itself: a 32bppArgb conversion,
        /// or a clone taken in BitmapFillsAsCopy. Only such an image is disposed here.
        /// </summary>
        [NonSerialized]
        bool m_bImageNeedsDispose;

        /// <summary>
        /// Both constructors run the same Construct step; the second also attaches the fill to an
        /// owner node.
        /// </summary>
        public BitmapFill()
        {
            Construct();
        }

        public BitmapFill(IChartNode owner)
            : base(owner)
        {
            Construct();
        }




        #region Dependency properties

        /// <summary>
        /// Image object. This is a dependency property.
        /// </summary>
        [DefaultValue(null)]
        [Description("Image object. This is a dependency property.")]
        public BitmapFrame Image
        {
            get { return (BitmapFrame)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(DK.B(30345), typeof(BitmapFrame), typeof(BitmapFill), new PropertyMetadata(null, new PropertyChangedCallback(ImageChanged)));




        /// <summary>
        /// m_lastChangedImage remembers the last frame handled, so setting the same frame again
        /// skips the costly conversion and the redraw.
        /// </summary>
        internal static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BitmapFill obj = (BitmapFill)d;
            BitmapFrame newVal = (BitmapFrame)e.NewValue;
            if (obj.m_lastChangedImage == newVal)
                return;

            obj.m_lastChangedImage = newVal;

            // The frame is converted to a System.Drawing image first; SetImage then takes over
            // ownership handling and the pixel-format check.
            obj.SetImage(ConversionRoutines.BitmapFrameToDrawingImage(newVal));
            obj.InternalInvalidate();
        }



        /// <summary>
        /// Image tint color. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Description("Image tint color. This is a dependency property.")]
        public Color ImageTintColor
        {
            get { return (Color)GetValue(ImageTintColorProperty); }
            set { SetValue(ImageTintColorProperty, value); }
        }
        public static readonly DependencyProperty ImageTintColorProperty = DependencyProperty.Register(DK.B(34558), typeof(Color), typeof(BitmapFill), new PropertyMetadata(Colors.White, new PropertyChangedCallback(ImageTintColorChanged)));


        /// <summary>
        /// The WPF color is converted before the comparison because the field holds a
        /// System.Drawing color.
        /// </summary>
        internal static void ImageTintColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BitmapFill obj = (BitmapFill)d;
            System.Drawing.Color val = ConversionRoutines.MediaColorToDrawingColor((Color)e.NewValue);
            if (obj.m_imageTintColor == val)
                return;

            obj.SetImageTintColor(val);
            obj.InternalInvalidate();
        }


        /// <summary>
        /// Image alpha. 0 is transparent, 255 fully visible (opaque). This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(byte), "255")]
        [Description("Image alpha. 0 is transparent, 255 fully visible (opaque). This is a dependency property.")]
        public byte ImageAlpha
        {
            get { return (byte)GetValue(ImageAlphaProperty); }
            set { SetValue(ImageAlphaProperty, value); }
        }
        public static readonly DependencyProperty ImageAlphaProperty = DependencyProperty.Register(DK.B(30356), typeof(byte), typeof(BitmapFill), new PropertyMetadata((byte)255, new PropertyChangedCallback(ImageAlphaChanged)));


        /// <summary>
        /// Example: setting ImageAlpha to 128 while the field holds 255 stores 128, drops the
        /// cached brush and redraws. Setting 128 a second time returns at the comparison.
        /// </summary>
        internal static void ImageAlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BitmapFill obj = (BitmapFill)d;
            byte newValue = (byte)e.NewValue;
            if (obj.m_btImageAlpha == newValue)
                return;

            obj.SetImageAlpha(newValue);
            obj.InternalInvalidate();
        }





        /// <summary>
        /// Fill layout.
        /// </summary>
        [DefaultValue(BitmapFillLayout.Center)]
        [Description("Fill layout.")]
        public BitmapFillLayout Layout
        {
            get { return (BitmapFillLayout)GetValue(ImageFillLayoutProperty); }
            set { SetValue(ImageFillLayoutProperty, value); }
        }
        public static readonly DependencyProperty ImageFillLayoutProperty = DependencyProperty.Register(DK.B(34587), typeof(BitmapFillLayout), typeof(BitmapFill), new PropertyMetadata(BitmapFillLayout.Center, new PropertyChangedCallback(ImageFillLayoutChanged)));




        internal static void ImageFillLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BitmapFill obj = (BitmapFill)d;
            BitmapFillLayout newVal = (BitmapFillLayout)e.NewValue;
            if (obj.m_enumLayout == newVal)
                return;

            obj.SetImageFillLayout(newVal);
            obj.InternalInvalidate();
        }




        /// <summary>
        /// Does nothing while the fill is not attached to a chart; otherwise it invalidates the
        /// whole chart visual.
        /// </summary>
        private void InternalInvalidate()
        {
            LightningChartUltimate lcInstance = ChartNode.GetChartInstanceFromNode(this);
            if (lcInstance != null)
            {
                lcInstance.InvalidateVisual();
            }
        }


        #endregion








        /// <summary>
        /// Constructor.
        /// </summary>
        private void Construct()
        {
            // Writes the current m_image, which is null at construction, into the Image property
            // with SetCurrentValue, so the value does not count as a local value.
            this.SetCurrentValue(BitmapFill.ImageProperty, m_image);
        }





        /// <summary>
        /// Freezable cloning starts from a fresh BitmapFill; ClonePrivates then copies the
        /// non-serialized size fields that plain property cloning does not carry.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BitmapFill();
        }


        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);

            BitmapFill sourceNode = sourceFreezable as BitmapFill;


            m_iImageWidth = sourceNode.m_iImageWidth;
            m_iImageHeight = sourceNode.m_iImageHeight;
        }






        /// <summary>
        /// The finalizer runs the same cleanup as an explicit Dispose call.
        /// </summary>
        ~BitmapFill()
        {
            Dispose();
        }


        public void Dispose()
        {
            // When the owner's m_rd is reachable, the brush is first added to its dispose list. A
            // brush that is not a shared resource is then disposed here. A shared brush is only
            // detached.
            if (m_bitmapFillBrush != null)
            {
                if (Owner != null && Owner.m_rd != null)
                {
                    Owner.m_rd.AddKuvaFilliToDisposeList(m_bitmapFillBrush);
                }
                if (!m_bitmapFillBrush.m_bSharedResource)
                    m_bitmapFillBrush.Dispose();
                m_bitmapFillBrush = null;
            }


            // An image supplied from outside, one that was already 32bppArgb, is only dropped, not
            // disposed.
            if (m_image != null && m_bImageNeedsDispose)
                m_image.Dispose();

            m_image = null;
        }








        #region Image

        /// <summary>
        /// Sets bitmap image, converting it to 32-bit ARGB when needed.
        /// </summary>
        private void SetImage(System.Drawing.Image bitmapImage)
        {
            // Runs only for a different image. The old image is disposed first, but only when it
            // is owned, and the flag is cleared before Dispose runs.
            if (m_image != bitmapImage)
            {
                if (m_image != null)
                {
                    if (m_bImageNeedsDispose)
                    {
                        m_bImageNeedsDispose = false;
                        m_image.Dispose();
                    }
                }

                m_image = bitmapImage;


                // The brush was built for the old image and must go. It goes to the owner's
                // dispose list when one is reachable, and is disposed directly otherwise. A shared
                // brush is only detached.
                if (m_bitmapFillBrush != null && !m_bitmapFillBrush.m_bSharedResource)
                {
                    if (Owner != null && Owner.m_rd != null)
                    {
                        Owner.m_rd.AddKuvaFilliToDisposeList(m_bitmapFillBrush);
                    }
                    else
                    {
                        m_bitmapFillBrush.Dispose();
                    }
                }
                m_bitmapFillBrush = null;



                if (m_image != null)
                {
                    // Example: a 24bpp image of 100 x 50 is replaced by its 32bppArgb conversion.
                    // That conversion is marked as owned, and the width and height become 100 and
                    // 50. An image that is already 32bppArgb is kept as given and is not owned.
                    if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                    {
                        m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                        m_bImageNeedsDispose = true;
                    }
                    else
                        m_bImageNeedsDispose = false;


                    m_iImageWidth = m_image.Width;
                    m_iImageHeight = m_image.Height;
                }
                else
                {
                    // A null image leaves the fill empty, with both sizes reset to 0.
                    m_iImageWidth = 0;
                    m_iImageHeight = 0;
                }
            }
        }




        /// <summary>
        /// Tint color of image.
        /// </summary>
        private void SetImageTintColor(System.Drawing.Color imageTintColor)
        {
            // Only the field changes. Unlike SetImageAlpha, the cached brush is left in place.
            if (m_imageTintColor != imageTintColor)
            {
                m_imageTintColor = imageTintColor;
            }
        }



        /// <summary>
        /// Alpha of image.
        /// </summary>
        private void SetImageAlpha(byte btImageAlpha)
        {
            if (btImageAlpha != m_btImageAlpha)
            {
                m_btImageAlpha = btImageAlpha;

                // The brush is disposed at once here, without the owner's dispose list, unless it
                // is shared. It is always set to null.
                if (m_bitmapFillBrush != null && !m_bitmapFillBrush.m_bSharedResource)
                    m_bitmapFillBrush.Dispose();
                m_bitmapFillBrush = null;
            }
        }




        /// <summary>
        /// Layout of image.
        /// </summary>
        private void SetImageFillLayout(BitmapFillLayout enumLayout)
        {
            // Only stores the layout; the brush is not touched.
            if (m_enumLayout != enumLayout)
            {
                m_enumLayout = enumLayout;
            }
        }




        /// <summary>
        /// Runs after binary deserialization. Owner links are set up again, and the image size is
        /// read from the restored image because those fields are not serialized.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
            if (m_image != null)
            {
                m_iImageWidth = m_image.Width;
                m_iImageHeight = m_image.Height;
            }
        }

        /// <summary>
        /// With bShared, the caller's image is shared with the source, or an image the source
        /// converted and owns is copied (and owned by the copy). Otherwise the image is cloned. In
        /// both cases the brush is left null, so the copy builds its own.
        /// </summary>
        static internal BitmapFill BitmapFillsAsCopy(BitmapFill fillSource, bool bShared)
        {
            // A null source gives a null copy.
            if (fillSource == null)
                return null;

            BitmapFill refFill = new BitmapFill(fillSource.m_owner);

            // Only the backing fields are copied. The copy's dependency properties keep their
            // defaults, and the size is taken from the source rather than read from the image
            // again.
            refFill.m_enumLayout = fillSource.m_enumLayout;
            refFill.m_iImageHeight = fillSource.m_iImageHeight;
            refFill.m_iImageWidth = fillSource.m_iImageWidth;
            refFill.m_imageTintColor = fillSource.m_imageTintColor;
            refFill.m_btImageAlpha = fillSource.m_btImageAlpha;

            if (bShared)
            {
                refFill.m_image = fillSource.m_image;
                // A converted image that the source owns cannot be shared, because disposing
                // either fill would break the other. The copy therefore gets its own clone and
                // owns it.
                if (fillSource.m_image != null && fillSource.m_bImageNeedsDispose)
                {
                    refFill.m_image = (System.Drawing.Image)fillSource.m_image.Clone();
                    refFill.m_bImageNeedsDispose = true;
                }
            }
            else
            {
                // In the unshared case every image is cloned, but the clone is not flagged as
                // owned.
                if (fillSource.m_image != null)
                    refFill.m_image = (System.Drawing.Image)fillSource.m_image.Clone();
            }

            return refFill;
        }
        #endregion


        /// <summary>
        /// Returns an empty string for every instance.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
