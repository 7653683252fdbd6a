namespace Arction.Wpf.Charting.Maps
{
	using System;
	using System.Windows.Media.Imaging;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.TypeConverters;
	using A;

    /// <summary>
    /// Each property setter relays a change notification through SDC.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
    [System.ComponentModel.Description("Map background.")]
    public partial class MapBackground : ChartNode
	{

		#region ctors

		public MapBackground()
		{
			Construct();
		}

		public MapBackground(Map owner):
			base(owner)
		{
			m_owner = owner;
			Construct();
		}

        #endregion


        #region miscellaneous methods

        /// <summary>
        /// Prepares image for vertical flip.
        /// </summary>
        internal void PrepareVerticalFlip()
        {
            if (m_imageVerticalFlip != null)
                m_imageVerticalFlip.Dispose();
            // Flips are applied to a fresh 32bppArgb copy so m_image itself is never altered.
            // Requires m_image to be set. Any earlier copy is disposed first so repeated calls do
            // not leak GDI+ bitmaps.
            m_imageVerticalFlip = new System.Drawing.Bitmap(m_image.Width, m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(m_imageVerticalFlip);
            graph.DrawImage(m_image,
                new System.Drawing.Rectangle(0, 0, m_image.Width, m_image.Height),
                0, 0, m_image.Width, m_image.Height,
                System.Drawing.GraphicsUnit.Pixel);
            graph.Dispose();
            // Rotate180FlipX gives the same result as RotateNoneFlipY, so this copy is the picture
            // mirrored top to bottom.
            m_imageVerticalFlip.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        }

        /// <summary>
        /// Prepares image for horizontal flip.
        /// </summary>
        internal void PrepareHorizontalFlip()
        {
            if (m_imageHorizontalFlip != null)
                m_imageHorizontalFlip.Dispose();
            m_imageHorizontalFlip = new System.Drawing.Bitmap(m_image.Width, m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(m_imageHorizontalFlip);
            graph.DrawImage(m_image,
                new System.Drawing.Rectangle(0, 0, m_image.Width, m_image.Height),
                0, 0, m_image.Width, m_image.Height,
                System.Drawing.GraphicsUnit.Pixel);
            graph.Dispose();
            // RotateNoneFlipX mirrors the copy left to right.
            m_imageHorizontalFlip.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>
        /// Prepares image for flips.
        /// </summary>
        internal void PrepareBothFlips()
        {
            if (m_imageBothFlips != null)
                m_imageBothFlips.Dispose();
            m_imageBothFlips = new System.Drawing.Bitmap(m_image.Width, m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(m_imageBothFlips);
            graph.DrawImage(m_image,
                new System.Drawing.Rectangle(0, 0, m_image.Width, m_image.Height),
                0, 0, m_image.Width, m_image.Height,
                System.Drawing.GraphicsUnit.Pixel);
            graph.Dispose();
            // Rotate180FlipNone gives the same result as flipping both axes, so this copy is
            // mirrored left-right and top-bottom.
            m_imageBothFlips.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
        }
        #endregion

        #region standard methods

        #region Dispose

        /// <summary>
        /// Releases MapBackground object including native memory.
        /// </summary>
		protected override void Dispose ( bool disposing )
		{
			// Call the appropriate methods to clean up
			// unmanaged resources here.
			// If disposing is false,
			// only the following code is executed.
			if ( disposing )
			{
                // The held resource is released before the pictures it may use are disposed.
                if (0 <= m_iResourceIndex)
                    ExtensionsClass.CC(H, ref m_iResourceIndex); 
                // Only a picture made by this object from the frame is disposed.
                if (m_image != null && m_bOwnsConvertedImage)
				    m_image.Dispose();

				if ( m_imageVerticalFlip != null )
					m_imageVerticalFlip.Dispose();
				if ( m_imageHorizontalFlip != null )
					m_imageHorizontalFlip.Dispose();
				if ( m_imageBothFlips != null )
					m_imageBothFlips.Dispose();
			}

            // References are cleared even when disposing is false, so a second call finds nothing
            // to release.
            m_iResourceIndex = -1;

            m_image = null;

			m_imageVerticalFlip = null;
			m_imageHorizontalFlip = null;
			m_imageBothFlips = null;

			m_owner = null;

			base.Dispose( disposing );
		}

        #endregion


        /// <summary>
        /// Initializes storage for object members and assigns default values.
        /// </summary>
        protected void Construct ( )
		{
        }


        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
		public override string ToString ( )
		{
			string strTemp = "";

			return strTemp;
		}



      
		/// <summary>
		/// Handles notifications from sibling nodes and relays the notifications to all sibling nodes.
		/// </summary>
		/// <param name="internalObject">Pointer to internal object that handles specific properties.</param>
		/// <param name="dataObject">Sender's original data object.</param>
		/// <param name="iCase">Variable specifying what has been changed.</param>
		/// <param name="notifyMessage">Notify message.</param>
        internal override void SDC(object internalObject, object dataObject, uint iCase,  string notifyMessage)
		{
		
			// Notifications are relayed only once F is set. Before that, setters change fields
			// silently.
			if ( F != null )
			{
				m_owner = F as Map;
                // The owning map is told of the change before it is relayed to sibling nodes.
                m_owner.GEC(false);
				base.SDC(this, dataObject, iCase, notifyMessage);
			}

		}


        internal override bool TDC(INodeOwner target)
        {
            bool result = base.TDC(target);
            // The first call without an owner takes it from F and always reports true.
            if (null == m_owner)
            {
                result = true;
                m_owner = F as Map;
            }
            return result;
        }

        #endregion

        #region public properties

        /// <summary>
        /// The defaults cover the whole globe: longitude -180 to 180 and latitude -90 to 90. The
        /// setters do not check the values, including whether min stays below max.
        /// </summary>
        internal double m_dLongitudeMin = -180;

        internal double m_dLongitudeMax = 180;

        internal double m_dLatitudeMin = -90;

        internal double m_dLatitudeMax = 90;

        /// <summary>
        /// Minimum longitude.
        /// </summary>
        [System.ComponentModel.Description("Minimum longitude.")]
        public double LongitudeMin
        {
            get
            {
                return m_dLongitudeMin;
            }
            set
            {
                m_dLongitudeMin = value;
                SDC(this, this, 0, "");
            }
        }


        /// <summary>
        /// Maximum longitude.
        /// </summary>
        [System.ComponentModel.Description("Maximum longitude.")]
        public double LongitudeMax
        {
            get
            {
                return m_dLongitudeMax;
            }
            set
            {
                m_dLongitudeMax = value;
                SDC(this, this, 0, "");
            }
        }


        /// <summary>
        /// Minimum latitude.
        /// </summary>
        [System.ComponentModel.Description("Minimum latitude.")]
        public double LatitudeMin
        {
            get
            {
                return m_dLatitudeMin;
            }
            set
            {
                m_dLatitudeMin = value;
                SDC(this, this, 0, "");
            }
        }


        /// <summary>
        /// Maximum latitude.
        /// </summary>
        [System.ComponentModel.Description("Maximum latitude.")]
        public double LatitudeMax
        {
            get
            {
                return m_dLatitudeMax;
            }
            set
            {
                m_dLatitudeMax = value;
                SDC(this, this, 0, "");
            }
        }


       

        internal System.Drawing.Image m_image;
		/// <summary>
		/// Image object.
		/// </summary>
		[System.ComponentModel.Description ("Image object.")]
		public BitmapFrame Image
		{
			get
			{
				return ConversionRoutines.H ( m_image );
			}
			set
			{
                if (m_image != null && m_bOwnsConvertedImage)
				{
                    // The flag is cleared first and set again below whenever this object makes its
                    // own picture from the frame. A null picture leaves it false.
                    m_bOwnsConvertedImage = false;
					m_image.Dispose();
				}

				m_image = ConversionRoutines.I ( value );
                // An index of 0 or more marks a held resource, and -1 means none. A new picture
                // releases it.
                if (0 <= m_iResourceIndex)
                    ExtensionsClass.CC(H, ref m_iResourceIndex); 

				// Free loaded resources.
				if ( m_imageVerticalFlip != null )
				{
					m_imageVerticalFlip.Dispose();
					m_imageVerticalFlip = null;
				}
				if ( m_imageHorizontalFlip != null )
				{
					m_imageHorizontalFlip.Dispose();
					m_imageHorizontalFlip = null;
				}
				if ( m_imageBothFlips != null )
				{
					m_imageBothFlips.Dispose();
					m_imageBothFlips = null;
				}

                if (m_image != null)
                {
                    if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                    {
                        // A picture in any other pixel format is replaced by a 32bppArgb copy that
                        // this object owns and disposes. The picture made from the frame is then
                        // disposed here, since nothing else holds it.
                        System.Drawing.Image frameImage = m_image;
                        m_image = ChartTools.ConvertImageToFormat32bppArgb(frameImage);
                        frameImage.Dispose();
                    }
                    m_bOwnsConvertedImage = true;

                    // The size is cached from the final, possibly converted picture. Setting a
                    // null picture keeps the previous size.
                    m_iImageWidth = m_image.Width;
                    m_iImageHeight = m_image.Height;
                }


				YDC ( 0, null );

                SDC(this, this, 0,  "");
			}
		}


        internal byte m_btImageAlpha = 255;

        /// <summary>
        /// Image alpha. 0 is transparent, 255 fully visible (opaque).
        /// </summary>
        [System.ComponentModel.Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        [System.ComponentModel.DefaultValue((byte)255)]
        public byte ImageAlpha
        {
            get
            {
                return m_btImageAlpha;
            }
            set
            {
                if (value != m_btImageAlpha)
                {
                    m_btImageAlpha = value;
					// A real alpha change releases the held resource, as a new picture does.
					// Assigning the current value releases nothing and sends no notification.
					if ( 0 <= m_iResourceIndex )
						ExtensionsClass.CC ( H, ref m_iResourceIndex ); 

                    SDC(this, this, 0, "");
                }
            }
        }

        internal bool m_bVisible = true;

        /// <summary>
        /// Defines if visible.
        /// </summary>
        [System.ComponentModel.Description("Defines if visible.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                SDC(this, this, 0, "");
            }
        }


        /// <summary>
        /// These fields are not serialized, since they hold runtime state derived from the picture
        /// or from the owner.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.Image m_imageVerticalFlip;
        [NonSerialized]
        internal System.Drawing.Image m_imageHorizontalFlip;
        [NonSerialized]
        internal System.Drawing.Image m_imageBothFlips;
        [NonSerialized]
        internal bool m_bVerticalFlipState;
        [NonSerialized]
        internal bool m_bHorizontalFlipState;
        [NonSerialized]
        internal int m_iImageWidth = 0;
        [NonSerialized]
        internal int m_iImageHeight = 0;
        [NonSerialized]
        private bool m_bOwnsConvertedImage = false;
        [NonSerialized]
        internal int m_iResourceIndex = -1;
        [NonSerialized]
        internal Map m_owner;

       

        #endregion
    }
}
