/*
 * Holds an image placed behind a map, with its longitude and latitude bounds, alpha and
 * visibility, plus caches derived from it: three mirrored or rotated bitmaps and a Direct3D
 * texture. Each property setter stores its value and calls ChildPropertyChanged, which asks the
 * parent Map to update its background and passes the change up the node tree. Setting Image clears
 * every cache and may swap the given image for a 32bppArgb copy that this class then owns. Dispose
 * releases the texture, the caches, and the image only when it is that owned copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;

using Arction.Design;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map background.
	/// </summary>
	[ Serializable ]
	[ Description ( "Map background." )]
	[ TypeConverterAttribute ( typeof ( GeneralTypeConverter )) ]
	public class MapBackground : ChartNode, IDisposable
	{
		/// <summary>
		/// The default bounds cover the whole globe, -180 to 180 longitude and -90 to 90 latitude;
		/// the setters accept any values without checking order or range.
		/// </summary>
		internal double m_dLongitudeMin = -180;
		internal double m_dLongitudeMax = 180;
		internal double m_dLatitudeMin = -90;
		internal double m_dLatitudeMax = 90;
		internal byte m_btImageAlpha = 255;
		internal bool m_bVisible = true;
		internal Image m_image = null;
		/// <summary>
		/// The three flipped bitmaps are built from m_image and are cleared whenever Image is set.
		/// </summary>
		[ NonSerialized ]
		internal Image m_imageFlipAxisX = null;
		[ NonSerialized ]
		internal Image m_imageFlipAxisY = null;
		[ NonSerialized ]
		internal Image m_imageFlipAxisXY = null;
		[ NonSerialized ]
		internal bool m_bFlipAxisX = false;
		[ NonSerialized ]
		internal bool m_bFlipAxisY = false;
		[ NonSerialized ]
		internal Direct3D9.Texture m_texDirect3D = null;
		/// <summary>
		/// Records the pixel size of the current image, taken when Image is set.
		/// </summary>
		[ NonSerialized ]
		internal int m_iTextureWidthInPixels = 0;
		[ NonSerialized ]
		internal int m_iTextureHeightInPixels = 0;
		/// <summary>
		/// True only while m_image is a converted copy made by the Image setter; Dispose and the
		/// setter dispose m_image only in that case, so a caller's own image is left alone.
		/// </summary>
		[ NonSerialized ]
		private bool m_bOwnThreadedUpdate = false;
		[ NonSerialized ]
		internal Map m_owner = null;

		public MapBackground ()
		{
			Construct ();
		}
		public MapBackground ( Map owner ) : base ( owner )
		{
			m_owner = owner;

			Construct ();
		}

		/// <summary>
		/// Requires Image to be set, since m_image is read without a null check. Copies it into a
		/// new 32bppArgb bitmap of the same size; Rotate180FlipX then flips it top to bottom.
		/// </summary>
		internal void CreateXImageTexCoords ()
		{
			if ( m_imageFlipAxisX != null )
				m_imageFlipAxisX.Dispose ();

			m_imageFlipAxisX = new Bitmap ( m_image.Width, m_image.Height, PixelFormat.Format32bppArgb );
			Graphics g = Graphics.FromImage ( m_imageFlipAxisX );
			g.DrawImage ( m_image, new Rectangle ( 0, 0, m_image.Width, m_image.Height ),
				0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel );
			g.Dispose ();

			m_imageFlipAxisX.RotateFlip ( RotateFlipType.Rotate180FlipX );
		}
		/// <summary>
		/// Same copy as above, but RotateNoneFlipX mirrors it left to right.
		/// </summary>
		internal void CreateYImageTexCoords ()
		{
			if ( m_imageFlipAxisY != null )
				m_imageFlipAxisY.Dispose ();

			m_imageFlipAxisY = new Bitmap ( m_image.Width, m_image.Height, PixelFormat.Format32bppArgb );
			Graphics g = Graphics.FromImage ( m_imageFlipAxisY );
			g.DrawImage ( m_image, new Rectangle ( 0, 0, m_image.Width, m_image.Height ),
				0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel );
			g.Dispose ();
	
			m_imageFlipAxisY.RotateFlip ( RotateFlipType.RotateNoneFlipX );
		}
		/// <summary>
		/// Same copy, rotated 180 degrees, which flips it both ways.
		/// </summary>
		internal void CreateXYImageTexCoords ()
		{
			if ( m_imageFlipAxisXY != null )
				m_imageFlipAxisXY.Dispose ();

			m_imageFlipAxisXY = new Bitmap ( m_image.Width, m_image.Height, PixelFormat.Format32bppArgb );
			Graphics g = Graphics.FromImage ( m_imageFlipAxisXY );
			g.DrawImage ( m_image, new Rectangle ( 0, 0, m_image.Width, m_image.Height ), 0, 0,
				m_image.Width, m_image.Height, GraphicsUnit.Pixel );
			g.Dispose ();

			m_imageFlipAxisXY.RotateFlip ( RotateFlipType.Rotate180FlipNone );
		}

		~MapBackground ()
		{
			Dispose ();
		}
		/// <summary>
		/// Disposes the map background object.
		/// </summary>
		public virtual void Dispose ()
		{
			if ( m_texDirect3D != null )
			{
				m_texDirect3D.Dispose ();
				m_texDirect3D = null;
			}

			// The reference is cleared in either case, but the image is disposed only if this
			// object created it.
			if ( m_image != null )
			{
				if ( m_bOwnThreadedUpdate )
					m_image.Dispose ();

				m_image = null;
			}
			
			if ( m_imageFlipAxisX != null )
			{
				m_imageFlipAxisX.Dispose ();
				m_imageFlipAxisX = null;
			}
			if ( m_imageFlipAxisY != null )
			{
				m_imageFlipAxisY.Dispose ();
				m_imageFlipAxisY = null;
			}
			if ( m_imageFlipAxisXY != null )
			{
				m_imageFlipAxisXY.Dispose ();
				m_imageFlipAxisXY = null;
			}
		}

		protected void Construct ()
		{
		}
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString ()
		{
			return "";
		}

		/// <summary>
		/// Method for notifying an updated child.
		/// </summary>
		public override void ChildPropertyChanged ( object relayer, object source, uint flags, string param )
		{
			// Without a parent, the change is neither applied to the map nor relayed upward.
			if ( m_parent != null )
			{
				m_owner = m_parent as Map;
				m_owner.UpdateMapBackground ();

				// Passes this node as the relayer, so ancestors see the background as the node the
				// change came through.
				base.ChildPropertyChanged ( this, source, flags, param );
			}
		}

		public override bool SetSubNodeOwners ( IChartNode ownerNode )
		{
			bool res = base.SetSubNodeOwners ( ownerNode );

			// Fills in the owner from the parent the first time, and then reports true.
			if ( m_owner == null )
			{
				res = true;
				m_owner = m_parent as Map;
			}
			return res;
		}

		/// <summary>
		/// Min longitude.
		/// </summary>
		[Description("Min longitude")]
		public double LongitudeMin
		{
			get
			{
				return m_dLongitudeMin;
			}
			set
			{	
				m_dLongitudeMin = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Max longitude.
		/// </summary>
		[Description("Max longitude")]
		public double LongitudeMax
		{
			get
			{
				return m_dLongitudeMax;
			}
			set
			{	
				m_dLongitudeMax = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Min latitude.
		/// </summary>
		[Description("Min latitude")]
		public double LatitudeMin
		{
			get
			{
				return m_dLatitudeMin;
			}
			set
			{	
				m_dLatitudeMin = value;		
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Max latitude.
		/// </summary>
		[Description("Max latitude")]
		public double LatitudeMax
		{
			get
			{
				return m_dLatitudeMax;
			}
			set
			{	
				m_dLatitudeMax = value;	
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Image object.
		/// </summary>
		[Description ("Image object.")]
		public Image Image
		{
			get
			{
				return m_image;
			}
			set
			{
				// The old image is disposed only if it was a converted copy made here.
				if ( m_image != null )
				{
					if ( m_bOwnThreadedUpdate )
					{
						m_bOwnThreadedUpdate = false;

						m_image.Dispose ();
					}
				}

				m_image = value;

				// The texture and flipped bitmaps were made from the old image, so they are
				// discarded; with a null value only this clearing and the notify happen.
				if ( m_texDirect3D != null )
				{
					m_texDirect3D.Dispose ();
					m_texDirect3D = null;
				}

				if ( m_imageFlipAxisX != null )
				{
					m_imageFlipAxisX.Dispose ();
					m_imageFlipAxisX = null;
				}
				if ( m_imageFlipAxisY != null )
				{
					m_imageFlipAxisY.Dispose ();
					m_imageFlipAxisY = null;
				}
				if ( m_imageFlipAxisXY != null )
				{
					m_imageFlipAxisXY.Dispose ();
					m_imageFlipAxisXY = null;
				}

				if ( m_image != null )
				{
					// A non-32bppArgb image is replaced by a converted copy, for example a 24bpp
					// JPEG becomes a new 32bppArgb bitmap, and the flag marks that copy for
					// disposal later.
					if ( m_image.PixelFormat != PixelFormat.Format32bppArgb )
					{
						m_image = ChartTools.ConvertImageToFormat32bppArgb ( m_image );

						m_bOwnThreadedUpdate = true;
					}
					else
						m_bOwnThreadedUpdate = false;

					if ( m_texDirect3D != null )
					{
						m_texDirect3D.Dispose ();
						m_texDirect3D = null;
					}

					m_iTextureWidthInPixels = m_image.Width;
					m_iTextureHeightInPixels = m_image.Height;
				}

				//Notify parent
				ChildPropertyChanged ( this, this, 0, "" );
			}
		}
		/// <summary>
		/// Image alpha. 0 is transparent, 255 fully visible (opaque).
		/// </summary>
		[Description ("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        [DefaultValue((byte)(255))]	
		public byte ImageAlpha
		{
			get
			{
				return m_btImageAlpha;
			}
			set
			{
				// Setting the same value does nothing, so no notify is sent.
				if ( value != m_btImageAlpha )
				{
					m_btImageAlpha = value;
					// Drops the cached texture so none made with the previous alpha stays in use.
					if ( m_texDirect3D != null )
					{
						m_texDirect3D.Dispose ();
						m_texDirect3D = null;
					}

					//Notify parent
					ChildPropertyChanged ( this, this, 0, "" );
				}
			}
		}
		/// <summary>
		/// Visible.
		/// </summary>
		[Description ("Visible.")]
        [DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				// Unlike ImageAlpha, this notifies the parent even when the value is unchanged.
				m_bVisible = value;

				//Notify parent
				ChildPropertyChanged ( this, this, 0, "" );
			}
		}
	}
}
