/*
 * Holds a map background: an image, the longitude and latitude bounds it covers, an alpha level
 * and a visibility flag. Every property setter ends by calling WEC, which, only when M is
 * non-null, stores M as a Map in SPB, calls its QEC(false) and then passes the change to the base
 * node. Images not in 32bpp ARGB format are converted to an owned copy that this object later
 * disposes. PEE, QEE and REE each build one cached flipped copy of that image, and replacing the
 * image or disposing the object discards those caches.
 */
namespace Arction.WinForms.Charting.Maps
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.ComponentModel;

    using Arction.WinForms.Charting;

    /// <summary>
    /// Map background.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Map background.")]
    public partial class MapBackground : ChartNode
    {
        #region Private and internal fields

        /// <summary>
        /// Defaults cover the whole globe, -180 to 180 and -90 to 90. The setters do not check that
        /// each minimum stays below its maximum.
        /// </summary>
        internal double m_dLongitudeMin = -180.0;
        internal double m_dLongitudeMax = 180.0;
        internal double m_dLatitudeMin = -90.0;
        internal double m_dLatitudeMax = 90.0;

        /// <summary>
        /// Either the caller's image or a converted copy, as recorded by m_bOwnsImage.
        /// </summary>
        internal Image m_image = null;

        /// <summary>
        /// Normalized Processed Background image. Flipped.
        /// </summary>
        [NonSerialized]
        internal Image NPB = null;
        /// <summary>
        /// Original Processed Background image. Flipped.
        /// </summary>
        [NonSerialized]
        internal Image OPB = null;
        /// <summary>
        /// Polar Processed Background image. Not flipped.
        /// </summary>
        [NonSerialized]
        internal Image PPB = null;

        [NonSerialized]
        internal bool QPB = false;
        [NonSerialized]
        internal bool RPB = false;

        [NonSerialized]
        internal Int32 F = 0;		//Image width.
        [NonSerialized]
        internal Int32 H = 0;		//Image height.


        /// <summary>
        /// Set only by the Image setter. It is true when the image was converted, so only images
        /// this object created get disposed.
        /// </summary>
        [NonSerialized]
        private bool m_bOwnsImage = false; // For disposing the image.

        /// <summary>
        /// Full 255 by default. The ImageAlpha setter only acts when the value actually changes.
        /// </summary>
        internal Byte m_btImageAlpha = 255;

        internal bool m_bVisible = true;

        /// <summary>
        /// A value of -1 means there is nothing to release. Whenever it is zero or more, it is
        /// passed by reference with O to ExtensionsClass.BC before the image or alpha changes, and
        /// again on dispose.
        /// </summary>
        [NonSerialized]
        internal Int32 J = -1;

        [NonSerialized]
        internal Map SPB = null;

        #endregion

        #region Public


        #region Constructors and finalizer.

        public MapBackground()
            : base()
        {
            this.Construct();
        }

        /// <summary>
        /// SPB is set straight from the owner here. With the parameterless constructor it stays
        /// null until YEC or WEC fills it from M.
        /// </summary>
        public MapBackground(Map owner)
            : base(owner)
        {
            this.SPB = owner;
            this.Construct();
        }

        #endregion


        #region FlipImageRound

        /// <summary>
        /// m_image must be non-null. The image is drawn into a new 32bpp ARGB bitmap of the same
        /// size, so the flip changes only the copy. Rotate180FlipX amounts to a top-to-bottom
        /// mirror.
        /// </summary>
        internal void PEE()	//NormalizedProcessedBackgroundImage
        {
            if (NPB != null)
                NPB.Dispose();

            NPB = new Bitmap(m_image.Width, m_image.Height, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(NPB);
            g.DrawImage(m_image, new Rectangle(0, 0, m_image.Width, m_image.Height),	//dest
                0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel);
            g.Dispose();

            NPB.RotateFlip(RotateFlipType.Rotate180FlipX);
        }

        /// <summary>
        /// Same copy-then-flip pattern as PEE. RotateNoneFlipX gives a left-to-right mirror, so the
        /// left edge (LongitudeMin side) ends up on the right.
        /// </summary>
        internal void QEE()	//OriginalProcessedBackgroundImage
        {
            if (OPB != null)
                OPB.Dispose();

            OPB = new Bitmap(m_image.Width, m_image.Height, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(OPB);
            g.DrawImage(m_image, new Rectangle(0, 0, m_image.Width, m_image.Height),	//dest
                0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel);
            g.Dispose();

            OPB.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>
        /// Rotate180FlipNone reverses the copy both horizontally and vertically. Any previous copy
        /// is disposed first so repeated calls do not leak bitmaps.
        /// </summary>
        internal void REE()	//PolarProcessedBackgroundImage
        {
            if (PPB != null)
                PPB.Dispose();

            PPB = new Bitmap(m_image.Width, m_image.Height, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(PPB);
            g.DrawImage(m_image, new Rectangle(0, 0, m_image.Width, m_image.Height),	//dest
                0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel);
            g.Dispose();

            PPB.RotateFlip(RotateFlipType.Rotate180FlipNone);
        }

        #endregion


        #region Dispose

        /// <summary>
        /// Images are disposed only on an explicit dispose, and m_image only when it is owned.
        /// Fields are cleared on both paths, so a later call finds nothing to release twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (0 <= J)
                    ExtensionsClass.BC(O, ref J);

                if (m_image != null)
                    if (m_bOwnsImage)
                        m_image.Dispose();
                if (NPB != null)
                    NPB.Dispose();
                if (OPB != null)
                    OPB.Dispose();
                if (PPB != null)
                    PPB.Dispose();
            }

            J = -1;
            m_image = null;
            NPB = null;
            OPB = null;
            PPB = null;
            SPB = null;
            base.Dispose(disposing);
        }

        #endregion


        #region Construct

        protected void Construct()
        {

        }

        #endregion



        /// <summary>
        /// Always returns an empty string, whatever the bounds or image.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion


        #region Internal methods


        /// <summary>
        /// Every property setter funnels through here. Nothing is forwarded while M is null, so
        /// changes made before attaching to a node are stored but not announced.
        /// </summary>
        internal override void WEC(object sender, object source, UInt32 flags, string propertyName)
        {
            if (M != null)
            {
                SPB = M as Map;
                SPB.QEC(false);
                base.WEC(this, source, flags, propertyName);
            }
        }

        /// <summary>
        /// result is forced to true whenever SPB was still null, whatever the base returned. SPB is
        /// then taken from M.
        /// </summary>
        internal override bool YEC(A.JE args)
        {
            bool result = base.YEC(args);

            if (SPB == null)
            {
                result = true;
                SPB = M as Map;
            }

            return result;
        }

        #endregion
        #region Properties


        [Description("Minimum longitude.")]
        public double LongitudeMin
        {
            get
            {
                return m_dLongitudeMin;
            }
            set
            {
                m_dLongitudeMin = value;
                this.WEC(this, this, 0, "");
            }
        }

        [Description("Maximum longitude.")]
        public double LongitudeMax
        {
            get
            {
                return m_dLongitudeMax;
            }
            set
            {
                m_dLongitudeMax = value;
                this.WEC(this, this, 0, "");
            }
        }

        [Description("Minimum latitude.")]
        public double LatitudeMin
        {
            get
            {
                return m_dLatitudeMin;
            }
            set
            {
                m_dLatitudeMin = value;
                this.WEC(this, this, 0, "");
            }
        }

        [Description("Maximum latitude.")]
        public double LatitudeMax
        {
            get
            {
                return m_dLatitudeMax;
            }
            set
            {
                m_dLatitudeMax = value;
                this.WEC(this, this, 0, "");
            }
        }


        /// <summary>
        /// Assigning the same owned image again disposes it before storing it. For example, a 24bpp
        /// bitmap passed in is converted to a new ARGB copy with m_bOwnsImage set to true. A later
        /// assignment disposes that copy, but never the caller's original bitmap.
        /// </summary>
        [Description("Image object.")]
        public Image Image
        {
            get
            {
                return m_image;
            }
            set
            {
                // The owner flag is cleared before disposing, so a failure in the conversion step
                // below cannot leave a disposed image marked as owned.
                if (m_image != null)
                    if (m_bOwnsImage)
                    {
                        m_bOwnsImage = false;
                        m_image.Dispose();
                    }

                m_image = value;

                if (0 <= J)
                    ExtensionsClass.BC(O, ref J);

                // The cached flipped copies were built from the old image, so they are dropped
                // here. PEE, QEE and REE must run again before they are used.
                if (NPB != null)
                {
                    NPB.Dispose();
                    NPB = null;
                }
                if (OPB != null)
                {
                    OPB.Dispose();
                    OPB = null;
                }
                if (PPB != null)
                {
                    PPB.Dispose();
                    PPB = null;
                }

                // A null value skips this block, so F and H keep the previous image's size.
                if (m_image != null)
                {
                    // Check image suitability.
                    if (m_image.PixelFormat != PixelFormat.Format32bppArgb)
                    {
                        m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                        m_bOwnsImage = true;
                    }
                    else
                        m_bOwnsImage = false;

                    F = m_image.Width;
                    H = m_image.Height;
                }

                this.WEC(this, this, 0, "");
            }
        }


        [Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        [DefaultValue((byte)(255))]
        public byte ImageAlpha
        {
            get
            {
                return m_btImageAlpha;
            }
            set
            {
                // Assigning the current value does nothing: no release of J and no WEC
                // notification.
                if (value != m_btImageAlpha)
                {
                    m_btImageAlpha = value;

                    if (0 <= J)
                        ExtensionsClass.BC(O, ref J);

                    this.WEC(this, this, 0, "");
                }
            }
        }


        [Description("Defines if visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                // Unlike ImageAlpha, this notifies through WEC even when the value is unchanged.
                m_bVisible = value;
                this.WEC(this, this, 0, "");
            }
        }


        #endregion


    }
}
