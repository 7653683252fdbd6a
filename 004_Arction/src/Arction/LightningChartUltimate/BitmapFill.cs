using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing.Imaging;
using System.Runtime.Remoting;

namespace Arction.LightningChartUltimate
{
    ///<summary>
    ///Bitmap fill.
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Bitmap fill.")]
    public class BitmapFill : ChartNode, IDisposable
    {
        internal Image m_image;                                             //the picture
        internal Color m_imageTintColor = Color.White;                      //global tint color
        internal byte m_btImageAlpha = 255;                                 //image transparency
        /// <summary>
        /// No initializer, so Layout starts at the enum's zero value until set.
        /// </summary>
        internal BitmapFillLayout m_enumLayout;                             //the artistic layout for the fill, centered, streched etc

        [NonSerialized]
        internal int nImageWidth;                                           // the width of the currently "occupied" texture size
        [NonSerialized]
        internal int nImageHeight;                                          // the height of the currently "occupied" texture size
        [NonSerialized]
        bool bOwnsImage;

        [NonSerialized]
        internal RefreshableD3DResource refreshableD3DResource_default;


        #region Constructor & finalizers --------------------------------------------------------------------------------------
        
        ///<summary>
        ///Constructor.
        ///</summary>
        public BitmapFill()
            : base()
        {
            this.Initialize();
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="owner"></param>
        public BitmapFill(IChartNode owner)
            : base(owner)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }

        ///<summary>
        ///Destructor.
        ///</summary>
        ~BitmapFill()
        {
            this.Dispose(false);
        }
        
        /// <summary>
        /// The resource is released from the chart's renderer before it is disposed, then the field
        /// is nulled. A second call finds null and skips that block.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (refreshableD3DResource_default != null)
            {
                if (ParentChart != null && ParentChart.m_rd != null)
                    ParentChart.m_rd.ReleaseResource(refreshableD3DResource_default);
                if (!refreshableD3DResource_default.IsDisposed)
                    refreshableD3DResource_default.Dispose();
                refreshableD3DResource_default = null;
            }
            // Only an image this fill created is disposed. m_image is cleared in every case.
            if (m_image != null && bOwnsImage)
                m_image.Dispose();
            m_image = null;
        }
        
        /// <summary>
        /// Sets the image / texture for this fill. Use Layout-property to control its appearance.
        /// </summary>
        /// <param name="value"></param>
        private void SetImage(Image value)
        {
            // Assigning the same reference again does nothing, so an owned converted image is not
            // disposed and reconverted.
            if (m_image != value)
            {
                if (m_image != null && bOwnsImage)
                {
                    // The old owned image is disposed before m_image is replaced. bOwnsImage is
                    // recomputed below for the new image.
                    bOwnsImage = false;
                    m_image.Dispose();
                }
                m_image = value;
                // The existing resource was built from the previous image. It goes back to the
                // chart's renderer, or is disposed directly when there is no renderer.
                if (refreshableD3DResource_default != null && !refreshableD3DResource_default.IsDisposed)
                {
                    if (ParentChart != null && ParentChart.m_rd != null)
                        ParentChart.m_rd.ReleaseResource(refreshableD3DResource_default);
                    else
                        refreshableD3DResource_default.Dispose();
                }
                if (m_image != null)
                {
                    // An image in any other format, for example 24bpp RGB, is replaced by a 32bpp
                    // ARGB copy that this fill owns. A 32bpp ARGB image is used as is and stays
                    // owned by the caller.
                    if (m_image.PixelFormat != PixelFormat.Format32bppArgb)
                    {
                        m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                        bOwnsImage = true;
                    }
                    else
                        bOwnsImage = false;
                    // The size is cached from the image actually held, which is the converted copy
                    // when a conversion happened.
                    nImageWidth = m_image.Width;
                    nImageHeight = m_image.Height;

                }
                else
                {
                    // A null image resets the cached size to 0 x 0.
                    nImageWidth = 0;
                    nImageHeight = 0;
                }
            }
        }

        private void SetImageTintColor(Color value)
        {
            if (m_imageTintColor != value)
                m_imageTintColor = value;
        }

        private void SetImageAlpha(byte value)
        {
            // Only an alpha change disposes the cached resource. Tint and layout changes leave it
            // in place.
            if (value != m_btImageAlpha)
            {
                m_btImageAlpha = value;
                if (refreshableD3DResource_default != null)
                    refreshableD3DResource_default.Dispose();
            }
        }

        private void SetLayout(BitmapFillLayout value)
        {
            if (m_enumLayout != value)
                m_enumLayout = value;
        }

        #endregion

        #region Serialization -------------------------------------------------------------------------------------------------

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// Returns null for a null source. The new fill disposes only an image copy that it owns.
        /// </summary>
        internal static BitmapFill CreateCopy(BitmapFill src, bool copyImage)
        {
            if (src == null)
                return null;
            // The copy is attached to the same owner as the source.
            BitmapFill newFill = new BitmapFill(src.owner);
            newFill.m_enumLayout = src.m_enumLayout;
            newFill.nImageHeight = src.nImageHeight;
            newFill.nImageWidth = src.nImageWidth;
            newFill.m_imageTintColor = src.m_imageTintColor;
            newFill.m_btImageAlpha = src.m_btImageAlpha;
            // With copyImage true, the new fill shares the caller's Image, or gets its own copy of an
            // image owned by src, and no resource. With false, it gets a cloned image and no resource.
            if (copyImage)
            {
                newFill.m_image = src.m_image;
                if (src.m_image != null && src.bOwnsImage)
                {
                    newFill.m_image = (Image)src.m_image.Clone();
                    newFill.bOwnsImage = true;
                }
            }
            else
            {
                if (src.m_image != null)
                    newFill.m_image = (Image)src.m_image.Clone();
            }
            return newFill;
        }

        /// <summary>
        /// Converts this object to a concise readable style string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        #region Properties ----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Image.
        /// </summary>
        [DefaultValue(null)]
        [Description("Image object.")]
        public Image Image
        {
            set
            {
                // SetImage may swap in a converted copy, so the getter can return a different
                // object than the one assigned.
                this.SetImage(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_image;
            }
        }

        /// <summary>
        /// Image tint color.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Description("Image tint color.")]
        public Color ImageTintColor
        {
            set
            {
                this.SetImageTintColor(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_imageTintColor;
            }
        }

        /// <summary>
        /// Global transparency for images and textures. This doesn't effect the general alpha of a BitmapFill but
        /// only the alpha of an Image / Texture in general. Values range from 0 to 255. 
        /// 0 is transparent and 255 is fully visible (opaque).
        /// </summary>
        [Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        [DefaultValue(typeof(byte), "255")]
        public byte ImageAlpha
        {
            set
            {
                // The byte type limits the value to 0..255. The setter notifies even when the
                // value is unchanged.
                this.SetImageAlpha(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_btImageAlpha;
            }
        }
        
        /// <summary>
        /// Determines how images are streched.
        /// </summary>
        [DefaultValue(BitmapFillLayout.Center)]
        [Description("Fill layout.")]
        public BitmapFillLayout Layout
        {
            set
            {
                this.SetLayout(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_enumLayout;
            }
        }
        #endregion
    }
}
