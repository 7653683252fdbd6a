using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
	#region TYPE BitmapFill
	/// <summary>This class is used to define fill properties</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Bitmap fill.")]
	public partial class BitmapFill : ChartNode
	{
		/// <summary>Image object</summary>
		internal Image m_image = null;
		/// <summary>
		/// White tint and alpha 255 match the DefaultValue attributes.
		/// </summary>
		internal Color m_imageTintColor = Color.White;
		internal Byte m_btImageAlpha = 255;
		internal BitmapFillLayout m_enumLayout = BitmapFillLayout.Center;

		/// <summary>Constructor</summary>
		public BitmapFill()
			: base()
		{
			InitDataMembers();
		}
		
		/// <summary>Constructor</summary>
		/// <param name="owner">The owner node</param>
		public BitmapFill(IChartNode owner)
			: base(owner)
		{
			InitDataMembers();
		}

		private void InitDataMembers()
		{
		}

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				// The fill disposes only the image it converted itself. A 32bppArgb image supplied
				// by the caller is never disposed here.
				if (m_image != null && m_bCreatedInternalImageFromNonArgb32Type)
				{
					m_image.Dispose();
				}
				m_image = null;
				DestroyImageInNativeChart();
			}
			m_image = null;
			// -1 means no cached native chart image.
			m_tmpInternalImgIdxForNativeChart = -1;
			base.Dispose(disposing);
		}

		#endregion

		#region CHARTNODE-RELATED METHODS

		/// <summary>Releases the image resources (the name the chart and the views call it by; written from its callers).</summary>
		internal void AJC()
		{
			DestroyImageInNativeChart();
		}

		internal void DestroyImageInNativeChart()
		{
			// An index of 0 or more means a native image is cached for this fill.
			if(m_tmpInternalImgIdxForNativeChart >= 0)
			{
				ExtensionsClass.BC(m_chart, ref m_tmpInternalImgIdxForNativeChart);
			}
		}

		#endregion

		#region PROPERTIES

		/// <summary>Image for bitmap filling.</summary>
		[DefaultValue(null)]
		public Image Image
		{
			get
			{
				return m_image;
			}
			set
			{
				SetImage(value);
				// The change is reported on every assignment, including when SetImage finds the
				// same instance and does nothing.
				ReportChange(this, this, 0, "");
			}
		}
		
		/// <summary>Image tint color.</summary>
		[DefaultValue(typeof(Color), "White")]
		[Description("Image tint color.")]
		public Color ImageTintColor
		{
			get
			{
				return m_imageTintColor;
			}
			set
			{
				SetImageTintColor(value);
				ReportChange(this, this, 0, "");
			}
		}

		/// <summary>Image alpha value. Defines opacity.</summary>
		[Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
		[DefaultValue(typeof(Byte), "255")]
		public Byte ImageAlpha
		{
			get
			{
				return m_btImageAlpha;
			}
			set
			{
				SetImageAlpha(value);
				ReportChange(this, this, 0, "");
			}
		}

		/// <summary>Bitmap layout.</summary>
		[DefaultValue(BitmapFillLayout.Center)]
		[Description("Fill layout.")]
		public BitmapFillLayout Layout
		{
			get
			{
				return m_enumLayout;
			}
			set
			{
				SetLayout(value);
				ReportChange(this, this, 0, "");
			}
		}
		#endregion

		#region GENERAL METHODS

		/// <summary> Sets the fill image</summary>
		/// <param name="image">the fill image of type Image</param>
		private void SetImage(Image image)
		{
			// Assigning the same instance keeps the cached native image and the ownership flag.
			if (m_image != image)
			{
				if (m_image != null && m_bCreatedInternalImageFromNonArgb32Type)
				{
					m_bCreatedInternalImageFromNonArgb32Type = false;
					m_image.Dispose();
				}
				// The cached native image belongs to the previous image, so it is released before
				// the swap.
				if(0 <= m_tmpInternalImgIdxForNativeChart)
				{
					ExtensionsClass.BC(m_chart, ref m_tmpInternalImgIdxForNativeChart);
				}
				m_image = image;
				if (m_image != null)
				{
					// A non-ARGB32 image is replaced by a converted copy that this fill owns and
					// disposes later. The caller's instance is no longer referenced.
					if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
					{
						m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
						m_bCreatedInternalImageFromNonArgb32Type = true;
					}
					else
					{
						m_bCreatedInternalImageFromNonArgb32Type = false;
					}
					// The cached size follows the stored image and is 0 x 0 when there is no
					// image.
					m_iWidth = m_image.Width;
					m_iHeight = m_image.Height;
				}
				else
				{
					m_iWidth = 0;
					m_iHeight = 0;
				}
			}
		}

		/// <summary>Sets the fill image tint color.</summary>
		private void SetImageTintColor(Color color)
		{
			// Tint and layout changes keep the cached native image. Only image and alpha changes
			// release it.
			if (m_imageTintColor != color)
			{
				m_imageTintColor = color;
			}
		}

		/// <summary>Sets the fill image alpha between 0 (transparent) and 255 (opaque).</summary>
		private void SetImageAlpha(byte alpha)
		{
			if (alpha != m_btImageAlpha)
			{
				m_btImageAlpha = alpha;
				// An alpha change releases the cached native image in the same way a new image
				// does.
				if (0 <= m_tmpInternalImgIdxForNativeChart)
				{
					ExtensionsClass.BC(m_chart, ref m_tmpInternalImgIdxForNativeChart);
				}
			}
		}

		/// <summary>Sets the fill layout.</summary>
		private void SetLayout(BitmapFillLayout layout)
		{
			if (m_enumLayout != layout)
			{
				m_enumLayout = layout;
			}
		}
		
		#endregion

		// ************** NON-SHARED BELOW ******************
		#region DATA - NON-SHARED
		/// <summary>Bitmap width in pixels.</summary>
		[NonSerialized]
		internal int m_iWidth;

		/// <summary>Bitmap height in pixels.</summary>
		[NonSerialized]
		internal int m_iHeight;
		
		/// <summary>Internal image refers to if m_image is created from color-type that is not ARGB32 bit type,
		///so m_image must be created and thus it belongs to BitmapFill instance and not shared with other classes.</summary>
		[NonSerialized]
		private bool m_bCreatedInternalImageFromNonArgb32Type = false;


		/// <summary>This working flag tells the cached native chart ImageItem index value.
		/// This is only used for optimizing entire managed UI update cycle.</summary>
		[NonSerialized]
		internal int m_tmpInternalImgIdxForNativeChart = -1;
		#endregion


		// ************** EXPORT METHODS BELOW ******************
		#region EXPORT METHODS
		/// <summary>On deserialized</summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext sc)
		{
			// The index is NonSerialized and would come back as 0, which counts as a cached index,
			// so it is reset to -1.
			m_tmpInternalImgIdxForNativeChart = -1;
		}

		internal static BitmapFill Export(BitmapFill src, bool exportImageAsReference)
		{
			if (src == null)
				return null;
			// The copy is created under the same owner, so it reports changes to the same node and
			// chart.
			BitmapFill dst = new BitmapFill(src.m_owner as IChartNode);
			dst.m_enumLayout = src.m_enumLayout;
			dst.m_iHeight = src.m_iHeight;
			dst.m_iWidth = src.m_iWidth;
			dst.m_imageTintColor = src.m_imageTintColor;
			dst.m_btImageAlpha = src.m_btImageAlpha;
			if (exportImageAsReference)
			{
				// A reference export shares the caller's image, or gets its own copy of an image
				// that src converted and owns, and makes its own native image.
				dst.m_image = src.m_image;
				if (src.m_image != null && src.m_bCreatedInternalImageFromNonArgb32Type)
				{
					dst.m_image = (Image)src.m_image.Clone();
					dst.m_bCreatedInternalImageFromNonArgb32Type = true;
				}
			}
			else
			{
				if (src.m_image != null)
				{
					// A cloned image gets no cached native index (it stays -1).
					dst.m_image = (Image)src.m_image.Clone();
					dst.m_bCreatedInternalImageFromNonArgb32Type = true;
				}
			}
			return dst;
		}
		#endregion


		/// <summary>Returns the string representation of BitmapFill.</summary>
		/// <returns>Chart</returns>
		public override String ToString()
		{
			return "";
		}
	}
	#endregion // END TYPE BitmapFill
}
