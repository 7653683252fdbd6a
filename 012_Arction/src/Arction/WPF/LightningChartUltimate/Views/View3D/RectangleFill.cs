/*
 * Holds the fill settings of a 3D rectangle (material, color, an optional image with its alpha,
 * the fill layout and tile counts) as WPF dependency properties, each mirrored into an internal
 * field that the drawing code reads. Each change callback compares the new value with its field,
 * stores it, sets the redraw flag and in most cases calls Render. Render raises the chart's
 * rendering-suspended count around ChildPropertyChanged, which ORs the redraw flag into the owning
 * Rectangle3D and then clears it. Image changes produce a 32bpp ARGB System.Drawing image, and
 * image or alpha changes dispose the cached image handle so it is made again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Schema;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	/// Rectangle visual properties.
	/// </summary>
	[Serializable]
	[Description("Rectangle visual properties.")]
	[System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public class RectangleFill : ChartNode
	{
		/// <summary>Releases the image handle (texture) made of the image (it is made again when the rectangle is drawn).</summary>
		internal void MRC()
		{
			if (m_imageHandle != null)
			{
				m_imageHandle.Dispose();
				m_imageHandle = null;
			}
			// Set even when no handle existed, so the next ChildPropertyChanged still marks the
			// owner for recalculation.
			m_bRectangleMustRedraw = true;
		}

		#region --- variables ---

		/// <summary>
		/// Image handle.
		/// </summary>
		[NonSerialized]
		internal IDisposable				m_imageHandle;
		/// <summary>
		/// Size of the image last stored by UpdateImage, also copied by ClonePrivates; both stay 0
		/// until an image is set and keep their old values when the image is set to null.
		/// </summary>
		[NonSerialized]
		internal int						m_iImageHandleWidth = 0;
		[NonSerialized]
		internal int						m_iImageHandleHeight = 0;
		/// <summary>
		/// True only when UpdateImage made its own converted copy of the image; only that copy is
		/// disposed, by UpdateImage and the finalizer, and an image used as passed in is left
		/// alone.
		/// </summary>
		[NonSerialized]
		private bool						m_bMustDispose = false;


		/// <summary>
		/// Each dependency property below is paired with an internal field that its change callback
		/// keeps in step; the public getters read the dependency property, while the rest of this
		/// class reads the fields.
		/// </summary>
		public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register("Material", typeof(Material3D), typeof(RectangleFill),
			new PropertyMetadata(null, MaterialChanged));
		/// <summary>
		/// Filled by CreateMaterial during construction and replaced by a new Material3D whenever
		/// null is assigned, so it is not null after a constructor has run.
		/// </summary>
		internal Material3D					m_material;

		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapFrame), typeof(RectangleFill),
			new PropertyMetadata(null, ImageChanged));
		/// <summary>
		/// System.Drawing form of the Image property, in 32bpp ARGB once UpdateImage has run.
		/// </summary>
		internal System.Drawing.Image		m_image = null;

		public static readonly DependencyProperty ImageAlphaProperty = DependencyProperty.Register("ImageAlpha", typeof(byte), typeof(RectangleFill),
			new PropertyMetadata((byte)255, ImageAlphaChanged));
		internal byte						m_btImageAlpha = 255;

		public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register("Layout", typeof(FillLayout), typeof(RectangleFill),
			new PropertyMetadata(FillLayout.Stretch, LayoutChanged));
		internal FillLayout								m_enumLayout;

		public static readonly DependencyProperty TileCountHeightProperty = DependencyProperty.Register("TileCountHeight", typeof(int), typeof(RectangleFill),
			new PropertyMetadata(10, TileCountHeightChanged));
		internal int						m_iTileCountHeight = 10;

		public static readonly DependencyProperty TileCountWidthProperty = DependencyProperty.Register("TileCountWidth", typeof(int), typeof(RectangleFill),
			new PropertyMetadata(10, TileCountWidthChanged));
		internal int						m_iTileCountWidth = 10;

		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(System.Windows.Media.Color), typeof(RectangleFill),
			new PropertyMetadata(Colors.Green, ColorChanged));
		/// <summary>
		/// Kept as a System.Drawing color converted from the WPF Color, and ColorChanged compares
		/// values in that converted form.
		/// </summary>
		internal System.Drawing.Color		m_color = System.Drawing.Color.Green;

		public static readonly DependencyProperty UseImageProperty = DependencyProperty.Register("UseImage", typeof(bool), typeof(RectangleFill),
			new PropertyMetadata(false, UseImageChanged));
		internal bool						m_bUseImage = false;

		/// <summary>
		/// Starts true, so the first notification that reaches an owner also marks it for
		/// recalculation.
		/// </summary>
		[NonSerialized]
		internal bool                       m_bRectangleMustRedraw = true;

		/// <summary>
		/// The image's texture in the rendering engine (-1: not made yet; 025's OM, 011's cjkkd), the image as the engine
		/// takes it (cjkke) and the image's alpha (011's m_iImageAlpha).
		/// </summary>
		[NonSerialized]
		internal int                        OM = -1;

		internal int cjkkd
		{
			get { return OM; }
			set { OM = value; }
		}

		internal Arction.RenderingDefinitions.IBitmapData cjkke
		{
			// Builds a new wrapper on every read and returns null when no image is set.
			get { return m_image == null ? null : new Arction.RenderingEngine.BitmapDataWinForms(m_image); }
		}

		internal int m_iImageAlpha
		{
			// Widens the byte alpha to int, so the result is always 0..255.
			get { return m_btImageAlpha; }
		}
		
		/// <summary>
		/// Compared by reference in ImageChanged to drop repeated callbacks for the same frame.
		/// </summary>
		private BitmapFrame					m_lastChangedImage;
		#endregion


		#region --- public methods ---

		#region --- constructors etc ---
		
		public RectangleFill()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner object</param>
		public RectangleFill(Rectangle3D owner)
			: base(owner)
		{
			Construct();
		}

		~RectangleFill()
		{
			// Disposes only a converted copy that this object owns.
			if( m_image != null && m_bMustDispose )
				m_image.Dispose();
			m_image = null;
		}

		protected virtual void Construct()
		{
			CreateMaterial();
		}

		protected virtual void CreateMaterial()
		{
			m_material = new Material3D(this);
			// This raises MaterialChanged, but the field already holds the same object, so the
			// callback returns early without Render.
			SetCurrentValue( MaterialProperty, m_material );	// set to dependency property
		}

		void UpdateMaterial( Material3D newMaterial )
		{
			this.m_material = newMaterial;

			// A null material is replaced through CreateMaterial; the nested MaterialChanged it
			// raises then finds the field already equal and returns.
			if( m_material != null )
			{
				m_material.SetSubNodeOwners(this);
			}
			else
			{
				CreateMaterial();
			}
		}
		
		void UpdateImage(System.Drawing.Image newImage)
		{
			// The flag is cleared before the old copy is disposed, so a failure in conversion
			// below cannot lead to disposing it twice.
			if( m_image != null && m_bMustDispose )
			{
				m_bMustDispose = false;
				m_image.Dispose();
			}
	
			m_image = newImage;
			
			if( m_image != null )
			{
				// Example: a 24bpp RGB image is converted to a new 32bpp ARGB image that this
				// object owns; a 32bpp ARGB image is kept as is and not owned.
				if( m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb )
				{
					m_image = ChartTools.ConvertImageToFormat32bppArgb( m_image );
					m_bMustDispose = true;
				}
				else
				{
					m_bMustDispose = false;
				}

				// The old handle was made from the previous image, so it is dropped for the
				// drawing code to make one from the new image.
				if( m_imageHandle != null )
				{
					m_imageHandle.Dispose();
					m_imageHandle = null;
				}
				m_iImageHandleWidth = m_image.Width;
				m_iImageHandleHeight = m_image.Height;
			}
			
 			m_bRectangleMustRedraw = true;
		}
		
		void UpdateImageAlpha (byte newAlphaValue)
		{
			// ImageAlphaChanged already checks equality, so this check matters only for other
			// callers.
			if( newAlphaValue != m_btImageAlpha )
			{
				m_btImageAlpha = newAlphaValue;

				// Dropped so that a handle made before the alpha changed is not reused.
				if( m_imageHandle != null )
				{
					m_imageHandle.Dispose();
					m_imageHandle = null;
				}

				m_bRectangleMustRedraw = true;

				// Alpha changes reach the owner only through this call; ImageAlphaChanged does not
				// call Render, so this path never invalidates the chart.
				ChildPropertyChanged(this, this, 0, "" );
			}
		}
				
		/// <summary>
		/// Outputs description
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{            
			// Without an owner nothing is passed on and the redraw flag stays set, so it is
			// reported by the first notification after an owner exists.
			if( m_owner != null )
			{
				// m_owner must be Rectangle3D
				(m_owner as Rectangle3D).m_bMustRecalculateRenderItems |= m_bRectangleMustRedraw;

				// The |= above keeps a recalculation already requested by another change; the flag
				// is cleared only after the notification has gone up with this node as relayer.
				base.ChildPropertyChanged(this, source, flags, param);

				m_bRectangleMustRedraw = false;
			}
		}

		#endregion

		#region --- properties ---
		
		/// <summary>
		/// Series material.
		/// </summary>
		[Description("Series material.")]
		public Material3D Material
		{
			get
			{
				return (Material3D)GetValue(MaterialProperty);
			}
			set
			{
				this.SetValue(MaterialProperty, value);
			}
		}

		static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Also runs for the value CreateMaterial sets, which the reference check below turns
			// into an early return.
			RectangleFill rf = (RectangleFill)d;
			Material3D newValue = (Material3D)e.NewValue;
			
			if(rf.m_material == newValue)
				return;

			rf.UpdateMaterial(newValue);
			rf.Render(0);
		}


		/// <summary>
		/// Image object.
		/// </summary>
		/// <remarks>
		/// Supported file formats are BMP, GIF, JPG, PNG, TIF
		/// </remarks>
		[DefaultValue(null)]
		[Description("Image object.")]
		public System.Windows.Media.Imaging.BitmapFrame Image
		{
			get
			{
				return (BitmapFrame)GetValue(ImageProperty);
			}
			set
			{
				this.SetValue(ImageProperty, value);
			}
		}

		static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;

			BitmapFrame newImage = (BitmapFrame)e.NewValue;

			// Discard extra calls that ends up here sometimes (values are exactly same)
			if (rf.m_lastChangedImage == newImage)
				return;
			// Recorded before conversion, so a repeated callback with the same frame returns early
			// even if converting fails.
			rf.m_lastChangedImage = newImage;

			rf.UpdateImage( ConversionRoutines.ConvertBitmapSourceToImage( newImage ) );
			rf.Render(0);
		}


		/// <summary>
		/// Image alpha. 0 is transparent, 255 fully visible (opaque).
		/// </summary>
		[DefaultValue(typeof(byte), "255")]
		[Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
		public byte ImageAlpha
		{
			get
			{
				return (byte)GetValue(ImageAlphaProperty);
			}
			set
			{
				this.SetValue(ImageAlphaProperty, value);
			}
		}

		static void ImageAlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			// Unlike the other callbacks this one does not call Render; the owner is notified
			// inside UpdateImageAlpha.
			byte newValue = (byte)e.NewValue;

			if( rf.m_btImageAlpha == newValue )
				return;

			rf.UpdateImageAlpha(newValue);
		}

		
		/// <summary>
		/// Fill layout.
		/// </summary>
		[Description("Fill layout.")]
		[DefaultValue(FillLayout.Stretch)]
		public FillLayout Layout
		{
			get
			{
				return (FillLayout)GetValue(LayoutProperty);
			}
			set
			{
				this.SetValue(LayoutProperty, value);
			}
		}

		static void LayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			FillLayout newValue = (FillLayout)e.NewValue;

			if( rf.m_enumLayout == newValue )
				return;

			rf.m_enumLayout = newValue;

			// Set before Render, because ChildPropertyChanged reads the flag to mark the owning
			// rectangle.
			rf.m_bRectangleMustRedraw = true;
			rf.Render(0);
		}
		
		
		/// <summary>
		/// Tile count on height dimension.
		/// </summary>
		[DefaultValue(10)]
		[Description("Tile count on height dimension.")]
		public int TileCountHeight
		{
			get
			{
				return (int)GetValue(TileCountHeightProperty);
			}
			set
			{
				this.SetValue(TileCountHeightProperty, value);
			}
		}

		static void TileCountHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			int newValue = (int)e.NewValue;

			if( rf.m_iTileCountHeight == newValue )
				return;

			// Stored as given, zero or negative included; nothing here limits the range.
			rf.m_iTileCountHeight = newValue;

			rf.m_bRectangleMustRedraw = true;
			rf.Render(0);
		}
		
		
		/// <summary>
		/// Tile count on width dimension.
		/// </summary>
		[DefaultValue(10)]
		[Description("Tile count on width dimension.")]
		public int TileCountWidth
		{
			get
			{
				return (int)GetValue(TileCountWidthProperty);
			}
			set
			{
				this.SetValue(TileCountWidthProperty, value);
			}
		}

		static void TileCountWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			int newValue = (int)e.NewValue;

			if( rf.m_iTileCountWidth == newValue )
				return;

			// Stored as given, zero or negative included, as with TileCountHeight.
			rf.m_iTileCountWidth = newValue;

			rf.m_bRectangleMustRedraw = true;
			rf.Render(0);
		}
		

		/// <summary>
		/// Color of rectangle.
		/// </summary>
		[Description("Color of rectangle.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Green")]
		public System.Windows.Media.Color Color
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(ColorProperty);
			}
			set
			{
				this.SetValue(ColorProperty, value);
			}
		}

		static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			System.Drawing.Color newValue = ConversionRoutines.ConvertMediaColor ( (System.Windows.Media.Color)e.NewValue );

			// Example: setting Green again converts to the same stored value and returns before
			// any redraw.
			if( rf.m_color == newValue )
				return;

			rf.m_color = newValue;

			rf.m_bRectangleMustRedraw = true;
			rf.Render(0);
		}
		

		/// <summary>
		/// Use Image when drawing.
		/// </summary>
		[Description("Use Image when drawing.")]
		[DefaultValue(false)]
		public bool UseImage
		{
			get
			{
				return (bool)GetValue(UseImageProperty);
			}
			set
			{
				this.SetValue(UseImageProperty, value);
			}
		}

		static void UseImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RectangleFill rf = (RectangleFill)d;
			bool newValue = (bool)e.NewValue;
			
			if (rf.m_bUseImage == newValue)
				return;

			rf.m_bUseImage = newValue;

			// Only the flag changes here; the image and its handle are kept, so switching back
			// needs no reconversion.
			rf.m_bRectangleMustRedraw = true;
			rf.Render(0);
		}
		#endregion

		#endregion

		protected override Freezable CreateInstanceCore()
		{
			// The parameterless constructor gives the clone its own material from CreateMaterial.
			return new RectangleFill();
		}

		protected override void ClonePrivates( Freezable sourceFreezable )
		{
			base.ClonePrivates( sourceFreezable );
			RectangleFill src = sourceFreezable as RectangleFill;

			// Only the handle sizes are copied here; the converted image, the image handle and the
			// redraw flag are not copied by this method.
			m_iImageHandleWidth = src.m_iImageHandleWidth;
			m_iImageHandleHeight = src.m_iImageHandleHeight;
		}

		#region --- utility ---

		/// <summary>
		/// Forces whole control to get redrawn and notifies other affected nodes about this.
		/// </summary>
		/// <param name="flags">Flags to be notified about.</param>
		internal void Render(uint flags)
		{
			// Without an owner chart nothing is notified at all, so field changes made by the
			// callbacks wait for a later notification.
			LightningChart chart = GetOwnerChart(this);

			if (chart == null)
				return;

			lock (chart.m_syncRoot)
			{
				chart.m_iRenderingSuspendedCount++;
			}

			ChildPropertyChanged(this, this, flags, "");

			lock (chart.m_syncRoot)
			{
				chart.m_iRenderingSuspendedCount--;
			}

			// Example: with no outer suspension the count goes 0, 1, 0 and the chart is
			// invalidated; if an outer caller holds it at 1, it returns to 1 and invalidation is
			// left to that caller.
			if (chart.m_iRenderingSuspendedCount == 0)
				chart.InvalidateVisual();
		}
		#endregion
	}
}
