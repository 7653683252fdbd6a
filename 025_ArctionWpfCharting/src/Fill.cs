using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	using System;
	using System.Windows;
	using System.Drawing;
	using System.ComponentModel;
	using Arction.RenderingEngine;

	using A;

	#region BitmapFill

	/// <summary>
	/// <para>
	/// Bitmap fill.
	/// Sets default transparency level and image used in bitmap fill style. You need this class always when you use BitmapFill.
	/// </para>
	/// </summary>
	[ Serializable() ]
	[ Description ("Bitmap fill.") ]
	[ TypeConverter( typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter)) ]
	public partial class BitmapFill : ChartNode
	{
		#region Constructors.

		/// <summary>
		/// <para>
		/// Class constructor.
		/// </para>
		/// </summary>
		public BitmapFill()
		{
            InitializeMembers();
		} //Constructor.

		/// <summary>
		/// <para>
		/// Class constructor.
		/// </para>
		/// </summary>
		/// <param name="owner">Class owner</param>
		public BitmapFill(IChartNode owner)
			: base(owner)
		{
            InitializeMembers();
		} //Constructor.

        private void InitializeMembers()
        {
        }

        /// <summary>
        /// Dispose bitmap fill.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// The image is only disposed when this fill created it, through the 32bpp conversion,
			// so a caller's image is never freed here.
			if (disposing)
			{
				// Dispose image.
				if (m_image != null &&
                    m_bOwnsImage)
				{
					m_image.Dispose();
				}
				m_image = null;

				// Delete old texture in rendering engine.
				this.DeleteOldBitmap();
			}

			// Free memory.
			m_image = null;
			// -1 means that no engine texture is allocated.
			m_iTexture = -1;

			// Call base class.
			base.Dispose(disposing);
		}

		/// <summary>
		/// <para>
		/// Release memory holded for bitmap image and restore variables to default state for resource allocation.
		/// </para>
		/// </summary>
		// The view's name of the release of the bitmap.
		internal void ReleaseBitmap()
		{
			DeleteOldBitmap();
		}

		internal void DeleteOldBitmap()
		{
			// Delete old texture stored in rendering engine.
			if (0 <= m_iTexture)
			{
				// Frees the engine texture; the call takes the id by reference.
				H.CC(ref m_iTexture);
			}
		} //DeleteOldBitmap.

        private void SetImage(Image image)
        {
            // Assigning the same image again does nothing, so its texture is kept.
            if (m_image != image)
            {
                // Free memory first.
                if (m_image != null &&
                    m_bOwnsImage)
                {
                    // Ownership is cleared before disposing, so the flag never refers to a
                    // disposed image.
                    m_bOwnsImage = false;
                    m_image.Dispose();
                }

                // The old texture belongs to the old image and must be recreated.
                if (0 <= m_iTexture)
                {
                    H.CC(ref m_iTexture);
                }

                // Set new.
                m_image = image;
                if (m_image != null)
                {
                    if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                    {
                        // Images that are not 32bpp ARGB are converted to a new copy, which this
                        // fill then owns and must dispose.
                        m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                        m_bOwnsImage = true;
                    }
                    else
                    {
                        m_bOwnsImage = false;
                    }
                    // The size is cached; these fields are not serialized.
                    m_iImageWidth = m_image.Width;
                    m_iImageHeight = m_image.Height;
                }
                else
                {
                    m_iImageWidth = 0;
                    m_iImageHeight = 0;
                }
            }
        }
        private void SetImageTintColor(Color color)
        {
            // Tint alone does not drop the texture, unlike alpha.
            if (m_imageTintColor != color)
            {
                m_imageTintColor = color;
            }
        }

		private void SetImageAlpha(byte alpha)
		{
			if (alpha != m_btImageAlpha)
			{
				m_btImageAlpha = alpha;

				// Delete old texture.
				if (0 <= m_iTexture)
				{
					// The alpha is applied into the texture, so changing it forces the texture to
					// be rebuilt.
					H.CC(ref m_iTexture);
				}
			}
		}

		private void SetLayout(BitmapFillLayout layout)
		{
			if (m_enumLayout != layout)
			{
				m_enumLayout = layout;
			}
		}

		/// <summary>
		/// When this object is opened from XML, then serilaization callback function is executed from deserializer.
		/// </summary>
		/// <param name="context"></param>
		[ System.Runtime.Serialization.OnDeserialized() ]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Texture needs update.
			this.m_iTexture = -1;

			// Any texture id from before saving is meaningless after loading, so it is reset to -1
			// above.
			this.TDC(this);			

			// The image size is not serialized; it is taken from the loaded image.
			if (m_image != null)
			{
				m_iImageWidth = m_image.Width;
				m_iImageHeight = m_image.Height;
			}
		}

		/// <summary>
		/// Clone this object.
		/// </summary>
		/// <param name="source">Object to clone</param>
		/// <param name="bCopyBitmapObject">true - the caller's bitmap object is shared, an owned one is copied</param>
		/// <returns></returns>
		internal static BitmapFill Clone(BitmapFill source, bool bCopyBitmapObject)
		{
			if (source == null)
            {
				return null;
            }

            // The clone gets the same parent as the source.
            BitmapFill value = new BitmapFill(source.F);
			value.m_enumLayout = source.m_enumLayout;

			value.m_iImageHeight = source.m_iImageHeight;
			value.m_iImageWidth = source.m_iImageWidth;
			value.m_imageTintColor = source.m_imageTintColor;
			value.m_btImageAlpha = source.m_btImageAlpha;
			// Copy image.
			if (bCopyBitmapObject)
			{
				// Shared mode: the clone uses the caller's image, or its own copy of an image the
				// source owns, and builds its own texture.
				value.m_image = source.m_image;
				if (source.m_image != null && source.m_bOwnsImage)
				{
					value.m_image = (System.Drawing.Image)source.m_image.Clone();
					value.m_bOwnsImage = true;
				}
			}
			else if (source.m_image != null)
			{
				// Otherwise the image is deep-copied and the texture is rebuilt later, because its
				// id stays at -1.
				value.m_image = (System.Drawing.Image)source.m_image.Clone();
				value.m_bOwnsImage = true;
			}
			return value;
		} //Clone.

        /// <summary>
        /// Used by designer to present this class by its type name.
        /// </summary>
        /// <returns>BitmapFillClass  </returns>
        public override string ToString()
        {
            return "";
        }

		#endregion

		#region Properties.

		internal Image m_image;

		/// <summary>
		/// Bitmap background. Determined by image and layout.
		/// </summary>
		[ DefaultValue(null) ]
		public System.Windows.Media.Imaging.BitmapFrame Image
		{
			get
			{
                // The stored image is converted to a WPF frame on each read.
                return ConversionRoutines.H(m_image);
			}
			set
			{
                // The WPF frame is converted to a drawing image before SetImage, which may convert
                // it to 32bpp ARGB.
                SetImage(ConversionRoutines.I(value));
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		internal System.Drawing.Color m_imageTintColor = System.Drawing.Color.White;

		/// <summary>
		/// Image tint.
		/// </summary>
		[ DefaultValue(typeof(System.Windows.Media.Color), "White") ]
        [ Description ("Image tint color.") ]
		public System.Windows.Media.Color ImageTintColor
		{
			get
			{
				return ConversionRoutines.A(m_imageTintColor);
			}
			set
			{
                SetImageTintColor(ConversionRoutines.C(value));
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		internal byte m_btImageAlpha = 255;

		/// <summary>
		/// Image transparency. Value 255 means visible and 0 is completely transparent.
		/// </summary>
		[ DefaultValue(typeof(byte), "255") ]
        [ Description ("Image alpha. 0 is transparent, 255 fully visible (opaque).") ]
        public byte ImageAlpha
		{
			get
			{
				return m_btImageAlpha;
			}
			set
			{
				// The redraw request is sent even when the alpha is unchanged.
				this.SetImageAlpha(value);
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		/// <summary>
		/// No initializer, so a fill starts at the enum's zero value, while the designer default is
		/// Center.
		/// </summary>
		internal BitmapFillLayout m_enumLayout;

		/// <summary>
		/// Sets bitmap layout.
		/// </summary>
		[ Description ("Fill layout.") ]
		[ DefaultValue(BitmapFillLayout.Center) ]
		public BitmapFillLayout Layout
		{
			get
			{
				return m_enumLayout;
			}
			set
			{
                SetLayout(value);

				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		#endregion

		#region Variables and constants.

		/// <summary>
		/// Engine texture descriptor.
		/// </summary>
		[ NonSerialized() ]
		internal int m_iTexture = -1;

		/// <summary>
		/// Rendering resource made of the image and kept for the next drawing (the high-low series' name).
		/// </summary>
		[ NonSerialized() ]
		internal IDisposable CachedHandle;
		
		/// <summary>
		/// <para>
		/// Image width.
		/// </para>
		/// </summary>
		[ NonSerialized() ]
		internal int m_iImageWidth;

		/// <summary>
		/// <para>
		/// Image height.
		/// </para>
		/// </summary>
		[ NonSerialized() ]
		internal int m_iImageHeight;

		/// <summary>
		/// Records whether m_image was created here and must be disposed; it is not serialized, so
		/// it is false after loading.
		/// </summary>
		[NonSerialized()]
		private bool m_bOwnsImage;
		#endregion Variables and constants.
	} //BitmapFill.

	#endregion BitmapFill

	#region Border

	/// <summary>
	/// Border class.
	/// </summary>
	[ Serializable() ]
	[ Description ("Border class.") ]
	[ TypeConverter( typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter)) ]
	public partial class Border : ChartNode
	{
		#region Constructors.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public Border()
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="owner">Class owner</param>
		public Border(IChartNode owner)
			: base(owner)
		{
		} //Constructor.

		/// <summary>
		/// Dispose border.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Call base class.
			base.Dispose(disposing);
		}

		/// <summary>
		/// When this object is opened from XML, then serilaization callback function is executed from deserializer.
		/// </summary>
		/// <param name="context"></param>
		[ System.Runtime.Serialization.OnDeserialized() ]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Reattaches this border to its parent chain after loading.
			this.TDC(this);			
		}

		/// <summary>
		/// Used by designer to present this class by its type name.
		/// </summary>
		/// <returns>BorderClass  </returns>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#region Properties.
		internal System.Drawing.Color m_color1 = System.Drawing.Color.Gray;

		/// <summary>
		/// Color 1.
		/// </summary>
		[ Description ("Primary color.") ]
		[ DefaultValue(typeof(System.Windows.Media.Color), "Gray") ]
		public System.Windows.Media.Color Color1
		{
			get
			{
				return ConversionRoutines.A(m_color1);
			}
			set
			{
				// The WPF color is stored as a drawing color.
				m_color1 = ConversionRoutines.C(value);
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		internal System.Drawing.Color m_color2 = System.Drawing.Color.Black;
		
		/// <summary>
		/// Color 2.
		/// </summary>
		[ Description ("Secondary color.") ]
		[ DefaultValue(typeof(System.Windows.Media.Color), "Black") ]
		public System.Windows.Media.Color Color2
		{
			get
			{
				return ConversionRoutines.A(m_color2);
			}
			set
			{
				m_color2 = ConversionRoutines.C(value);
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		internal BorderType m_style = BorderType.Inner;

		/// <summary>
		/// Border painting style. See enumeration BorderType for possible values.
		/// </summary>
		[ Description ("Border style.") ]
		[ DefaultValue(BorderType.Inner) ]
		public BorderType Style
		{
			get
			{
				return m_style;
			}
			set
			{
				m_style = value;
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}

		internal float m_fWidth = 2;

		/// <summary>
		/// Line width for border drawing in pixels. Valid values are from 0 and up. Value 0 means invisible.
		/// </summary>
		[ DefaultValue (typeof(float), "2") ]
		[ Description ("Border width.") ]
		public float Width
		{
			get
			{
				return m_fWidth;
			}
			set
			{
				// Negative widths are clamped to 0, which means invisible; for example, -1 is
				// stored as 0.
				if(value<0)
				{
					m_fWidth = 0;
				}
				else
				{
					m_fWidth = value;
				}
				// Chart needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}
		#endregion
	} //Border.

	#endregion Border
}
