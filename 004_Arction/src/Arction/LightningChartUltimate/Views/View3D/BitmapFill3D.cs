using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Bitmap fill for 3D surface mesh.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Bitmap fill for 3D surface mesh.")]
	public class BitmapFill3D : ChartNode
	{
		/// <summary>
		/// The image is held by reference unless it had to be converted; only a converted copy is
		/// disposed by this object.
		/// </summary>
		internal System.Drawing.Image m_image = null;
		internal byte m_btImageAlpha = 255;
		internal bool m_bMirrorHorizontal = false;
		internal bool m_bMirrorVertical = false;
		internal bool m_bAntialias = true;

		/// <summary>
		/// The device texture is not serialized and is disposed whenever image or alpha changes, so
		/// it has to be recreated from the current settings.
		/// </summary>
		[NonSerialized]
		internal TextureWrapper m_texture = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public BitmapFill3D()
		{
			Construct();
		}

		/// <summary>
		/// Sets the owner.
		/// </summary>
		/// <param name="owner">The owner node</param>
		public BitmapFill3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Finalizer.
		/// </summary>
		~BitmapFill3D()
		{
			Dispose();
		}


		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		public virtual void Dispose()
		{
			// A caller-supplied image is never disposed here, only the converted copy this object
			// created.
			if (m_image != null && m_Image_isOurs)
			{
				m_image.Dispose();
				m_image = null;
			}

			if (m_texture != null)
			{
				m_texture.Dispose();
				m_texture = null;
			}
		}

		private void Construct()
		{
		}

		/// <summary>
		/// Gets or sets image to use as fill in surface.
		/// <image url="Pictures/Settings in Designer/Chart Level/View 3D methods and events/View3D.BitmapFill3D_Image.png" scale="1.0"/> - Image used as bitmap fill for 3D surface object.
		/// </summary>
		[Description("Image object.")]
		[DefaultValue(null)]
		public System.Drawing.Image Image
		{
			get { return m_image; }
			set
			{
				// Frees the previous converted copy before taking the new value; a caller-supplied
				// image stays alive.
				bool keepOurs = m_Image_isOurs && m_image == value;
				if (m_image != null && m_Image_isOurs && !keepOurs)
				{
					m_Image_isOurs = false;
					m_image.Dispose();
				}
				m_image = value;
				if (m_image != null)
				{
					// Any format other than 32bpp ARGB is replaced by a converted copy, which this
					// object then owns and disposes.
					if (m_image.PixelFormat != PixelFormat.Format32bppArgb)
					{
						//convert to ARGB image format
						m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
						m_Image_isOurs = true;
					}
					else
					{
						m_Image_isOurs = keepOurs;
					}
				}

				// The texture holds the old pixels, so it is disposed to force a rebuild with the
				// new image.
				if (m_texture != null)
				{
					m_texture.Dispose();
					m_texture = null;
				}
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		[NonSerialized]
		private bool m_Image_isOurs = false;

		/// <summary>
		/// Gets or sets image alpha. 0 shows the image fully transparent and 255 fully visible.
		/// </summary>
		[Description("Image alpha. 0 is transparent, 255 fully visible (opaque)."), DefaultValue((byte)255)]
		public byte ImageAlpha
		{
			get { return m_btImageAlpha; }
			set
			{
				// Setting the same alpha returns early, so the texture is not disposed and rebuilt
				// for nothing.
				if (value != m_btImageAlpha)
				{
					m_btImageAlpha = value;
					// Alpha is part of the texture, so the texture is disposed and rebuilt with
					// the new value.
					if (m_texture != null)
					{
						m_texture.Dispose();
						m_texture = null;
					}
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets if image is to be mirrored(flipped) horizontally.
		/// </summary>
		[Description("Flip image horizontally."), DefaultValue(false)]
		public bool MirrorHorizontal
		{
			get { return m_bMirrorHorizontal; }
			set
			{
				if (value != m_bMirrorHorizontal)
				{
					m_bMirrorHorizontal = value;
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets if image is to be mirrored(flipped) vertically.
		/// </summary>
		[Description("Flip image vertically."), DefaultValue(false)]
		public bool MirrorVertical
		{
			get { return m_bMirrorVertical; }
			set
			{
				if (value != m_bMirrorVertical)
				{
					m_bMirrorVertical = value;
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets if texture image antialiasing is to be used.
		/// </summary>
		[Description("Antialias."), DefaultValue(true)]
		public bool Antialias
		{
			get { return m_bAntialias; }
			set
			{
				// Unlike the mirror and alpha setters, this one notifies even when the value has
				// not changed.
				m_bAntialias = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Notification.
		/// </summary>
		/// <param name="relayer">Object relayer</param>
		/// <param name="source">Change source node</param>
		/// <param name="flags">Flags</param>
		/// <param name="param">Additional parameter</param>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			//pass child property changes directly on to GDI_RENDER and GDI_DEVICE_LOST
			flags |= 32u;
			// Both flags are added to every change, whatever flags the caller passed.
			flags |= 64u;

			base.ChildPropertyChanged(this, source, flags, param);
		}

		/// <summary>
		/// Gets string description of this BitmapFill3D.
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			return "";
		}
	}
}
