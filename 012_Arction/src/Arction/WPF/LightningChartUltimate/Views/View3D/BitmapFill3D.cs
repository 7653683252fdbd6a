using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using System.Drawing.Imaging;


namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	/// Bitmap fill for 3D surface mesh.
	/// </summary>
	[Serializable()]
	[Description("Bitmap fill for 3D surface mesh.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class BitmapFill3D : ChartNode
	{
		/// <summary>Releases the texture made of the bitmap (it is made again when the fill is drawn).</summary>
		internal void MRC()
		{
			if (TT != null)
			{
				TT.Dispose();
				TT = null;
			}
		}

		#region Variables

		/// <summary>
		/// Held in 32bpp ARGB form; m_bDisposeImage records whether this object created the image
		/// and so must dispose it.
		/// </summary>
		internal Image m_image;

		internal bool m_bMirrorHorizontal;
		internal bool m_bMirrorVertical;

		[NonSerialized]
        /// <summary>The texture the renderer made of the bitmap (released when the bitmap changes).</summary>
        internal IDisposable TT;

		[NonSerialized]
		bool m_bDisposeImage;

		/// <summary>
		/// Last BitmapFrame received, compared by reference so setting the same frame again skips
		/// reconversion.
		/// </summary>
		BitmapFrame m_lastChangedImage;

		internal byte m_btImageAlpha = 255;

		/// <summary>
		/// The image's texture in the rendering engine (-1: not made yet; 025's OM, 011's cjkkd), the image as the engine
		/// takes it (cjkke) and the image's alpha (011's m_iImageAlpha).
		/// </summary>
		[NonSerialized]
		internal int OM = -1;

		internal int cjkkd
		{
			get { return OM; }
			set { OM = value; }
		}

		internal Arction.RenderingDefinitions.IBitmapData cjkke
		{
			get { return m_image == null ? null : new Arction.RenderingEngine.BitmapDataWinForms(m_image); }
		}

		internal int m_iImageAlpha
		{
			get { return m_btImageAlpha; }
		}
		internal bool m_bAntialias = true;

		#endregion

		#region Dependency properties

		#region Image

		/// <summary>
		/// Gets or sets image object.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(null)]
		[Description("Gets or sets image object. This is a dependency property.")]
		public BitmapFrame Image
		{
			get { return (BitmapFrame)GetValue(ImageProperty); }
			set { SetValue(ImageProperty, value); }
		}

		/// <summary>
		/// Identifies the Image dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapFrame), typeof(BitmapFill3D),
			new PropertyMetadata(null, new PropertyChangedCallback(ImageChanged)));

		internal static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BitmapFill3D fill = (BitmapFill3D)d;

			BitmapFrame newVal = (BitmapFrame)e.NewValue;
			if (fill.m_lastChangedImage == newVal) return;
			fill.m_lastChangedImage = newVal;
			// Conversion happens before notification so listeners see the new image already in
			// place.
			fill.SetImage(ConversionRoutines.ConvertToBitmap(newVal));
			fill.ChangedProperty(0);
		}
		#endregion

		#region ImageAlpha

		/// <summary>
		/// Gets or sets image alpha. 0 is transparent, 255 fully visible.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue((byte)255)]
		[Description("Gets or sets image alpha. 0 is transparent, 255 fully visible. This is a dependency property.")]
		public byte ImageAlpha
		{
			get { return (byte)GetValue(ImageAlphaProperty); }
			set { SetValue(ImageAlphaProperty, value); }
		}

		/// <summary>
		/// Identifies the ImageAlpha dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageAlphaProperty = DependencyProperty.Register("ImageAlpha", typeof(byte), typeof(BitmapFill3D),
			new PropertyMetadata((byte)255, new PropertyChangedCallback(ImageAlphaChanged)));

		internal static void ImageAlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BitmapFill3D fill = (BitmapFill3D)d;

			byte newVal = (byte)e.NewValue;
			// Equal values return early so the texture is not disposed without need.
			if (fill.m_btImageAlpha == newVal) return;
			fill.SetImageAlpha(newVal);
		}
		#endregion

		#region MirrorHorizontal

		/// <summary>
		/// Gets or sets if flip image horizontally.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets if flip image horizontally. This is a dependency property.")]
		[DefaultValue(false)]
		public bool MirrorHorizontal
		{
			get { return (bool)GetValue(MirrorHorizontalProperty); }
			set { SetValue(MirrorHorizontalProperty, value); }
		}

		/// <summary>
		/// Identifies the MirrorHorizontal dependency property.
		/// </summary>
		public static readonly DependencyProperty MirrorHorizontalProperty = DependencyProperty.Register("MirrorHorizontal", typeof(bool), typeof(BitmapFill3D),
			new PropertyMetadata(false, new PropertyChangedCallback(MirrorHorizontalChanged)));

		internal static void MirrorHorizontalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BitmapFill3D fill = (BitmapFill3D)d;

			bool bMirror = (bool)e.NewValue;
			if (fill.m_bMirrorHorizontal == bMirror) return;
			fill.SetMirrorHorizontal(bMirror);
		}
		#endregion

		#region MirrorVertical

		/// <summary>
		/// Gets or sets if mirror bitmap vertically.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets if mirror bitmap vertically. This is a dependency property.")]
		[DefaultValue(false)]
		public bool MirrorVertical
		{
			get { return (bool)GetValue(MirrorVerticalProperty); }
			set { SetValue(MirrorVerticalProperty, value); }
		}

		/// <summary>
		/// Identifies the MirrorVertical dependency property.
		/// </summary>
		public static readonly DependencyProperty MirrorVerticalProperty = DependencyProperty.Register("MirrorVertical", typeof(bool), typeof(BitmapFill3D),
			new PropertyMetadata(false, new PropertyChangedCallback(MirrorVerticalChanged)));

		internal static void MirrorVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BitmapFill3D fill = (BitmapFill3D)d;

			bool bMirror = (bool)e.NewValue;
			if (fill.m_bMirrorVertical == bMirror) return;
			fill.SetMirrorVertical(bMirror);
		}
		#endregion

		#region Antialias

		/// <summary>
		/// Gets or sets if antialias.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets or sets if antialias. This is a dependency property.")]
		public bool Antialias
		{
			get { return (bool)GetValue(AntialiasProperty); }
			set { SetValue(AntialiasProperty, value); }
		}

		/// <summary>
		/// Identifies the Antialias dependency property.
		/// </summary>
		public static readonly DependencyProperty AntialiasProperty = DependencyProperty.Register("Antialias", typeof(bool), typeof(BitmapFill3D),
			new PropertyMetadata(true, new PropertyChangedCallback(AntialiasChanged)));

		internal static void AntialiasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BitmapFill3D fill = (BitmapFill3D)d;

			bool newVal = (bool)e.NewValue;
			if (fill.m_bAntialias == newVal) return;
			fill.m_bAntialias = newVal;
			fill.ChangedProperty(0);
		}
		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for a BitmapFill3D instance.
		/// </summary>
		public BitmapFill3D()
		{
			Init();
		}

		/// <summary>
		/// Constructor for a BitmapFill3D instance.
		/// </summary>
		public BitmapFill3D(IChartNode owner)
			: base(owner)
		{
			Init();
		}

		#endregion

		#region Destructor

		/// <summary>
		/// Destructor for a BitmapFill3D instance.
		/// </summary>
		~BitmapFill3D()
		{
			// The finalizer calls the public Dispose, so Dispose may run a second time; fields are
			// set to null after disposal.
			Dispose();
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public virtual void Dispose()
		{
			// Only images this object created by conversion are disposed; an image whose format
			// already matched belongs to the caller.
			if (m_image != null && m_bDisposeImage)
			{
				m_image.Dispose();
				m_image = null;
			}

			if (TT != null)
			{
				TT.Dispose();
				TT = null;
			}
		}

		#endregion

		#region Private

		void Init()
		{
		}

		#region SetImage

		void SetImage(Image image)
		{
			if (m_image != null && m_bDisposeImage)
			{
				// The flag is cleared before disposal so the flag never marks an image that has
				// already been disposed.
				m_bDisposeImage = false;
				m_image.Dispose();
			}
			m_image = image;

			if (m_image != null)
			{
				// Any image not in 32bpp ARGB is replaced by a converted copy, and that copy is
				// the one this object owns.
				if (m_image.PixelFormat != PixelFormat.Format32bppArgb)
				{
					m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
					m_bDisposeImage = true;
				}
				else
					m_bDisposeImage = false;
			}

			// The texture is disposed but the reference is kept.
			if (TT != null) TT.Dispose();
		}
		#endregion

		#region SetImageAlpha

		void SetImageAlpha(byte value)
		{
			if (value != m_btImageAlpha)
			{
				m_btImageAlpha = value;
				// Alpha is applied when the texture is built, so the existing texture is dropped.
				// Mirroring does not do this.
				if (TT != null) TT.Dispose();

				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region SetMirrorHorizontal

		void SetMirrorHorizontal(bool value)
		{
			if (value != m_bMirrorHorizontal)
			{
				m_bMirrorHorizontal = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region SetMirrorVertical

		void SetMirrorVertical(bool value)
		{
			if (value != m_bMirrorVertical)
			{
				m_bMirrorVertical = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region ChangedProperty

		/// <summary>
		/// Same update-counter bracket as in CityOptions: a redraw is requested only when no outer
		/// update is in progress.
		/// </summary>
		internal void ChangedProperty(uint flags)
		{
			LightningChart chart = ChartNode.GetParentChart(this);
			if (chart != null)
			{
				lock (chart.m_updateLock)
					chart.m_iUpdateCounter++;

				ChildPropertyChanged(this, this, flags, "");

				lock (chart.m_updateLock)
					chart.m_iUpdateCounter--;

				if (chart.m_iUpdateCounter == 0)
					chart.InvalidateVisual();
			}
		}
		#endregion

		#region ChildPropertyChanged

		/// <summary>
		/// Interface function. Is used to inform parent of changed child property.
		/// </summary>
		/// <param name="param">Parameter.</param>
		/// <param name="source">Source IChartNode instance.</param>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Flags 32 and 64 are always added to the caller's flags on every change from this
			// fill, and this object is passed as the relayer.
			flags |= 32u | 64u;
			base.ChildPropertyChanged(this, source, flags, param);
		}
		#endregion

		#region ToString

		/// <summary>
		/// Converts the value of this instance to string.
		/// </summary>
		/// <returns>The string representation of the value of this instance.</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion
		#endregion

		/// <summary>
		/// Freezable cloning creates an instance through the default constructor; property values
		/// are copied afterwards by the framework.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new BitmapFill3D();
		}
	}
}
