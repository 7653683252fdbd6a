/*
 * Holds an image used to fill a 3D surface mesh, together with its alpha, horizontal and vertical
 * mirroring, and antialias settings. When an image is assigned that is not 32bpp ARGB, the class
 * stores a converted copy and marks it as its own, so that the copy is disposed later. An image
 * supplied in 32bpp ARGB is kept as given and never disposed here. A renderer texture id (negative
 * means none) is released through the owning chart whenever the image or alpha changes, or when
 * Dispose or invalidateResourceTexture runs. OnPropertyChanged adds flag bits 32 and 64 to every
 * notification this fill raises.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Arction.WinForms.Charting;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.TypeConverters;

    /// <summary>
    /// Bitmap fill for 3D surface mesh.
    /// </summary>

    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Bitmap fill for 3D surface mesh.")]
    public partial class BitmapFill3D : ChartNode
    {
        #region Constructor, destructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public BitmapFill3D() 
        {
            bitmapFill_init();
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        public BitmapFill3D(IChartNode owner) : base(owner)
        {
            bitmapFill_init();
        }



        /// <summary>
        /// Destructor.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Only an explicit dispose releases the owned image copy and the texture. The fields
            // below are still cleared on either path.
            if (disposing)
            {
                if (m_image != null)
                {
                    // Only a copy this class created by conversion is disposed. A caller's image
                    // is left for the caller to dispose.
                    if (bImageTempCreated)
                    {
                        // Dispose temporary image.
                        m_image.Dispose();
                    }
                }
                
                // A texture exists only while the id is zero or above, so -1 skips the release.
                if (0 <= m_resourceTexture2dId)
                {
                    // Release resource of old texture.
                    ExtensionsClass.FreeResource(chartOwner, ref m_resourceTexture2dId);
                }
            }
            // Cleared on both paths, so a disposed fill has neither an image nor a texture id.
            m_image = null;
            m_resourceTexture2dId = -1;
            base.Dispose(disposing);
        }



        private void bitmapFill_init()
        {
        }

        #endregion





        #region Variables and properties.

        /// <summary>
        /// Holds either the caller's own image or a 32bpp ARGB copy made by setImage;
        /// bImageTempCreated tells which.
        /// </summary>
        internal Image m_image = null;
        /// <summary>
        /// Image object.
        /// </summary>
        [DefaultValue(null)]
        [Description("Image object.")]
        public Image Image
        {
            get
            {
                return m_image;
            }
            set
            {
                // setImage runs first, so by the time listeners are notified, the converted image
                // is in place and the old texture has been released.
                setImage(value);
                OnPropertyChanged( this, this, 0, "" );
            }
        }



        [NonSerialized]
        private Boolean bImageTempCreated = false;     // Temporary created image -> must be disposed later.
        [NonSerialized]
        internal Int32 m_resourceTexture2dId = -1;
        internal Byte m_btImageAlpha = 255;
        /// <summary>
        /// Image alpha. 0 is transparent, 255 fully visible (opaque).
        /// </summary>
        [DefaultValue(typeof(Byte), "255")]
        [Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        public Byte ImageAlpha
        {
            get
            {
                return m_btImageAlpha;
            }
            set
            {
                // setImageAlpha does nothing for an unchanged value. A real change releases the
                // texture and raises a notification.
                setImageAlpha(value);
            }
        }



        internal Boolean m_bMirrorHorizontal = false;
        /// <summary>
        /// Flip image horizontally.
        /// </summary>
        [DefaultValue(typeof(Boolean), "False")]
        [Description("Flip image horizontally.")]
        public Boolean MirrorHorizontal
        {
            get
            {
                return m_bMirrorHorizontal;
            }
            set
            {
                // Mirroring changes only notify. Unlike the image and alpha changes, they leave
                // the texture in place.
                setMirrorHorizontal(value);
            }
        }



        internal Boolean m_bMirrorVertical = false;
        /// <summary>
        /// Flip image vertically.
        /// </summary>
        [DefaultValue(typeof(Boolean), "False")]
        [Description("Flip image vertically.")]
        public Boolean MirrorVertical
        {
            get
            {
                return m_bMirrorVertical;
            }
            set
            {
                setMirrorVertical(value);
            }
        }



        internal Boolean m_bAntialias = true;
        /// <summary>
        /// Antialias.
        /// </summary>
        [DefaultValue(typeof(Boolean), "true")]
        [Description("Antialias.")]
        public Boolean Antialias
        {
            get
            {
                return m_bAntialias;
            }
            set
            {
                m_bAntialias = value;
                // Antialias has no equality check, so assigning the same value still raises a
                // notification.
                OnPropertyChanged( this, this, 0, "" );
            }
        }

        #endregion





        #region Private methods.

        private void setImage(Image value)
        {
            // Reassigning the fill's own converted copy, as in Image = Image, must not dispose it.
            // keepTemp catches exactly that case.
            bool keepTemp = bImageTempCreated && ReferenceEquals(m_image, value);
            // Dispose temporary image.
            if (m_image != null)
            {
                // The old copy is disposed only when it is being replaced by a different image.
                if (bImageTempCreated && !keepTemp)
                {
                    bImageTempCreated = false;

                    // Dispose temporary image.
                    m_image.Dispose();
                }
            }

            m_image = value;

            if (m_image != null)
            {
                // Convert image to HDR image to support color mapping.
                if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                    bImageTempCreated = true;
                }
                else
                {
                    // A 32bpp ARGB image stays owned only if it is the same copy as before.
                    // Otherwise it belongs to the caller.
                    bImageTempCreated = keepTemp;
                }
            }
            // The old texture is released so that no texture built from the previous image stays
            // attached to the fill.
            if (0 <= m_resourceTexture2dId)
            {
                // Release resource of old texture.
                ExtensionsClass.FreeResource(chartOwner, ref m_resourceTexture2dId);
            }
        }

        
        
        
        
        private void setImageAlpha(Byte alpha)
        {
            // An unchanged alpha returns at once, with no release and no notification.
            if (alpha != m_btImageAlpha)
            {
                m_btImageAlpha = alpha;

                // Release resource of old texture.
                ExtensionsClass.FreeResource(chartOwner, ref m_resourceTexture2dId);

                OnPropertyChanged( this, this, 0, "" );
            }
        }

        
        
        
        
        private void setMirrorHorizontal(Boolean value)
        {
            // The mirror flag is stored and notified only when it changes.
            if (value != m_bMirrorHorizontal)
            {
                m_bMirrorHorizontal = value;
                OnPropertyChanged( this, this, 0, "" );
            }
        }

        
        
        
        
        private void setMirrorVertical(Boolean value)
        {
            // The vertical flag works like the horizontal one and leaves the texture untouched.
            if (value != m_bMirrorVertical)
            {
                m_bMirrorVertical = value;
                OnPropertyChanged( this, this, 0, "" );
            }
        }

        #endregion





        #region Internal drawing methods.

        internal void invalidateResourceTexture()
        {
            // The texture is released only when an owning chart exists and a texture id is zero or
            // above. Otherwise nothing happens.
            if (chartOwner != null)
            {
                if (0 <= m_resourceTexture2dId)
                {
                    // Release resource of old texture.
                    ExtensionsClass.FreeResource(chartOwner, ref m_resourceTexture2dId);
                }
            }
        }

        #endregion





        #region Base methods.

        internal override void OnPropertyChanged( Object source, Object sender, UInt32 nFlags, String path )
        {
            // Every notification from this fill carries bits 32 and 64 in addition to the caller's
            // flags, so flags 0 become 96. The source is also replaced with this fill.
            nFlags |= 32;
            nFlags |= 64;
            base.OnPropertyChanged( this, sender, nFlags, path );
        }


        /// <summary>
        /// ToString method.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Returns an empty string whatever the fill holds.
            return "";
        }

        #endregion
        /// <summary>The chart the fill belongs to, which holds its texture (written for this build from its uses).</summary>
        /// <summary>The fill's texture on the renderer (a negative id: none), under the chart's name.</summary>
        internal int J
        {
            // Reads and writes the texture id directly, without releasing any texture. A negative
            // value means no texture.
            get { return m_resourceTexture2dId; }
            set { m_resourceTexture2dId = value; }
        }

        /// <summary>
        /// Every texture release in this class passes this owner to ExtensionsClass.FreeResource.
        /// </summary>
        internal LightningChartUltimate chartOwner
        {
            get { return O; }
        }
    }
}
