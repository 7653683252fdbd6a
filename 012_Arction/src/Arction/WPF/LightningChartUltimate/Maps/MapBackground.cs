/*
 * Keeps a geographic rectangle, an image, its alpha and a visibility flag for a map background,
 * each as a WPF dependency property. Each change callback copies the new value into an internal
 * field, then relays the change through the chart node tree. The image callback converts the
 * assigned BitmapFrame into a 32-bit ARGB System.Drawing image, records its size, and drops the
 * derived images. PrepareImageB, PrepareImageC and PrepareImageD rebuild those derived images on
 * demand. Dispose frees the images and clears Image on the dispatcher thread.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Arction.WPF.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map background.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Map background.")]
	public class MapBackground : ChartNode, IDisposable
	{
		/// <summary>
		/// Used by CreateInstanceCore for Freezable cloning; MC stays null here until
		/// SetSubNodeOwners or ChildPropertyChanged fills it from m_parent.
		/// </summary>
		public MapBackground()
		{
			this.Construct();
		}

		/// <summary>
		/// Passes owner to the ChartNode base and also keeps it in MC, so MC is usable before any
		/// parent lookup has run.
		/// </summary>
		public MapBackground(Map owner) : base(owner)
		{
			this.MC = owner;

            this.Construct();
		}

		#region DependencyProperty LongitudeMin

		/// <summary>
		/// Gets or sets min longitude. This is a dependency property.
		/// </summary>
        [Description("Gets or sets min longitude. This is a dependency property.")]
        public double LongitudeMin
        {
            get { return (double)this.GetValue(LongitudeMinProperty); }
            set { this.SetValue(LongitudeMinProperty, value); }
        }

		/// <summary>
		/// Identifies the LongitudeMin dependency property.
		/// </summary>
		public static readonly DependencyProperty LongitudeMinProperty =
            DependencyProperty.Register("LongitudeMin",
                                        typeof(Double),
										typeof(MapBackground),
										new PropertyMetadata(-180.0, new PropertyChangedCallback(LongitudeMinChanged)));



		/// <summary>
		/// Copies the value into m_dLongitudeMin, the field the class reads instead of GetValue.
		/// When the value is equal it returns early, so no relay and no redraw is requested.
		/// </summary>
		internal static void LongitudeMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
            double value = (Double)e.NewValue;

			if (mapBackground.m_dLongitudeMin == value)
			{
				return;
			}

			mapBackground.m_dLongitudeMin = value;
            mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}

        /// <summary>
        /// Clamps a proposed minimum to m_dLongitudeMax. For example, with a max of 180, a value of
        /// 200 comes back as 180, while -200 passes unchanged.
        /// </summary>
        internal static object OnLongitudeMinCoerceValue(DependencyObject d, object value)
        {
            MapBackground face = (MapBackground)d;

            double newValue = (double)value;
            if (face.m_dLongitudeMax < newValue)
            {
                newValue = face.m_dLongitudeMax;
            }

            return newValue;
        }


		#endregion

		#region DependencyProperty LongitudeMax

		/// <summary>
		/// Gets or sets max longitude. This is a dependency property.
		/// </summary>
        [Description("Gets or sets max longitude. This is a dependency property.")]
        public double LongitudeMax
        {
            get { return (double)this.GetValue(LongitudeMaxProperty); }
            set { this.SetValue(LongitudeMaxProperty, value); }
        }

		/// <summary>
		/// Identifies the LongitudeMax dependency property.
		/// </summary>
		public static readonly DependencyProperty LongitudeMaxProperty = 
			DependencyProperty.Register("LongitudeMax",
										typeof(double),
										typeof(MapBackground),
										new PropertyMetadata(180.0, new PropertyChangedCallback(LongitudeMaxChanged)));


		/// <summary>
		/// Same copy-then-relay pattern as LongitudeMinChanged, for m_dLongitudeMax.
		/// </summary>
		internal static void LongitudeMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
            Double value = (Double)e.NewValue;

			if (mapBackground.m_dLongitudeMax == value)
			{
				return;
			}

			mapBackground.m_dLongitudeMax = value;
			mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region DependencyProperty LatitudeMin

		/// <summary>
		/// Gets or sets min latitude. This is a dependency property.
		/// </summary>
        [Description("Gets or sets min latitude. This is a dependency property.")]
        public double LatitudeMin
        {
            get { return (double)this.GetValue(LatitudeMinProperty); }
            set { this.SetValue(LatitudeMinProperty, value); }
        }

		/// <summary>
		/// Identifies the LatitudeMin dependency property.
		/// </summary>
		public static readonly DependencyProperty LatitudeMinProperty =
			DependencyProperty.Register("LatitudeMin",
										typeof(double),
										typeof(MapBackground),
										new PropertyMetadata(-90.0, new PropertyChangedCallback(LatitudeMinChanged)));


		/// <summary>
		/// Same copy-then-relay pattern, for m_dLatitudeMin.
		/// </summary>
		internal static void LatitudeMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
			Double value = (Double)e.NewValue;

			if (mapBackground.m_dLatitudeMin == value)
			{
				return;
			}

			mapBackground.m_dLatitudeMin = value;
			mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region DependencyProperty LatitudeMax

		/// <summary>
		/// Gets or sets max latitude. This is a dependency property.
		/// </summary>
        [Description("Gets or sets max latitude. This is a dependency property.")]
        public double LatitudeMax
        {
            get { return (double)this.GetValue(LatitudeMaxProperty); }
			set { this.SetValue(LatitudeMaxProperty, value); }
        }

		/// <summary>
		/// Identifies the LatitudeMax dependency property.
		/// </summary>
		public static readonly DependencyProperty LatitudeMaxProperty =
			DependencyProperty.Register("LatitudeMax",
										typeof(double),
										typeof(MapBackground),
										new PropertyMetadata(90.0, new PropertyChangedCallback(LatitudeMaxChanged)));


		/// <summary>
		/// Same copy-then-relay pattern, for m_dLatitudeMax.
		/// </summary>
		internal static void LatitudeMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
			Double value = (Double)e.NewValue;

			if (mapBackground.m_dLatitudeMax == value)
			{
				return;
			}

			mapBackground.m_dLatitudeMax = value;
            mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region DependencyProperty Image

        /// <summary>
		/// Gets or sets image object. This is a dependency property.
        /// </summary>
        [Description("Gets or sets image object. This is a dependency property.")]
        public BitmapFrame Image
        {
            get { return (BitmapFrame)this.GetValue(ImageProperty); }
            set { this.SetValue(ImageProperty, value); }
        }

		/// <summary>
		/// Identifies the Image dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register("Image",
                                        typeof(BitmapFrame),
										typeof(MapBackground),
										new PropertyMetadata(null, new PropertyChangedCallback(ImageChanged)));


		/// <summary>
		/// The check compares references, so assigning the same BitmapFrame again after its pixels
		/// changed does not reconvert it.
		/// </summary>
		private BitmapFrame m_lastChangedImage = null; // we use this to sense if the image really changes from under us.

		/// <summary>
		/// Rebuilds all image state from a new frame in a fixed order. It frees the previous
		/// m_image if this object owned it, converts the frame, and discards the alpha-blended and
		/// flipped copies built from the old source. It then forces 32-bit ARGB, records the size
		/// and relays the change.
		/// </summary>
		internal static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
            BitmapFrame newValue = (BitmapFrame)e.NewValue;

            // Did the image really change?
            if (mapBackground.m_lastChangedImage == newValue)
		    {
		        return;
		    }

		    mapBackground.m_lastChangedImage = newValue;


		    // The previous m_image is disposed only when this class created it by format
		    // conversion. An image obtained straight from the conversion routine is only
		    // dereferenced.
		    if (mapBackground.m_image != null)
		    {
		       if (mapBackground.m_bImageRequiredCreation)
		       {
		           mapBackground.m_image.Dispose();
		           mapBackground.m_bImageRequiredCreation = false;
		       }
		    }

			// When this yields null, the format block below is skipped, the stored pixel sizes
			// keep their old values, and only the cleanup and the notification run.
			mapBackground.m_image = ConversionRoutines.BitmapFrameToBitmap(newValue);



            // Dispose the old image that we created...
		    if (mapBackground.m_image_alpha_blended != null)
		    {
                mapBackground.m_image_alpha_blended.Dispose();
		        mapBackground.m_image_alpha_blended = null;
		    }

			// The flipped variants were built from the old source. They stay null until
			// PrepareImageB, PrepareImageC or PrepareImageD is called again.
			if (mapBackground.m_imageB != null)
			{
				mapBackground.m_imageB.Dispose();
				mapBackground.m_imageB = null;
			}

			if (mapBackground.m_imageC != null)
			{
				mapBackground.m_imageC.Dispose();
				mapBackground.m_imageC = null;
			}

			if (mapBackground.m_imageD != null)
			{
				mapBackground.m_imageD.Dispose();
				mapBackground.m_imageD = null;
			}


            if (mapBackground.m_image != null)
            {
                // Convert image to 32 bit format to reduce problems in further processing.
                if (mapBackground.m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
					// NOTICE! This is a little bit slow..

                    System.Drawing.Image image = ChartTools.ConvertImageToFormat32bppArgb(mapBackground.m_image);

                    // Marks m_image as a copy that this object made, so the next image change or
                    // Dispose will dispose it.
                    mapBackground.m_bImageRequiredCreation = true;
                    mapBackground.m_image = image;
                }
                else
                {
                    mapBackground.m_bImageRequiredCreation = false;
                }

                if (mapBackground.m_image_alpha_blended != null)
                {
                    mapBackground.m_image_alpha_blended.Dispose();
                    mapBackground.m_image_alpha_blended = null;
                }

                // Size of the 32-bit working image. For example, a 2048 x 1024 frame stores 2048
                // and 1024.
                mapBackground.m_originalImageWidthPixels  = mapBackground.m_image.Width;
		        mapBackground.m_originalImageHeightPixels = mapBackground.m_image.Height;
            }

			// This runs for a null frame too, so clearing the image still redraws the chart.
			mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region DependencyProperty ImageAlpha

		/// <summary>
		/// Gets or sets image alpha. 0 is transparent, 255 fully visible. This is a dependency property.
		/// </summary>
        [Description("Gets or sets image alpha. 0 is transparent, 255 fully visible. This is a dependency property.")]
        public byte ImageAlpha
        {
            get { return (byte)this.GetValue(ImageAlphaProperty); }
            set { this.SetValue(ImageAlphaProperty, value); }
        }

		/// <summary>
		/// Identifies the ImageAlpha dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageAlphaProperty =
			DependencyProperty.Register("ImageAlpha",
                                        typeof(byte),
										typeof(MapBackground),
										new PropertyMetadata((byte)255, new PropertyChangedCallback(ImageAlphaChanged)));


		/// <summary>
		/// Besides copying the value, it discards the cached alpha-blended image so it is rebuilt
		/// with the new alpha. m_image and the flipped copies are kept.
		/// </summary>
		internal static void ImageAlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
			byte value = (byte)e.NewValue;

			if (mapBackground.m_btImageAlpha == value)
			{
				return;
			}

			mapBackground.m_btImageAlpha = value;


			if (mapBackground.m_image_alpha_blended != null)
			{
				mapBackground.m_image_alpha_blended.Dispose();
				mapBackground.m_image_alpha_blended = null;
			}

			mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region DependencyProperty Visible

		/// <summary>
		/// Gets or sets if background is visible. This is a dependency property.
		/// </summary>
        [Description("Gets or sets if background is visible. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return (bool)this.GetValue(VisibleProperty); }
            set { this.SetValue(VisibleProperty, value); }
        }

		/// <summary>
		/// Identifies the Visible dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty =
			DependencyProperty.Register("Visible",
                                        typeof(bool),
										typeof(MapBackground),
										new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));


		/// <summary>
		/// Same copy-then-relay pattern, for m_bVisible.
		/// </summary>
		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapBackground mapBackground = (MapBackground)d;
			Boolean value = (Boolean)e.NewValue;

			if (mapBackground.m_bVisible == value)
			{
				return;
			}

			mapBackground.m_bVisible = value;
			mapBackground.NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(0u);
		}



		#endregion

		#region Change notification

		/// <summary>
		/// Finds the chart with ChartNode.EQB; when there is no chart, nothing is relayed or
		/// redrawn. ChildPropertyChanged runs between IncrementRelayCounter and
		/// DecrementRelayCounter. InvalidateVisual is called only when chart.ACB reads 0 after the
		/// decrement.
		/// </summary>
		internal void NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromAnotherThread(uint flags)
		{
			LightningChartUltimate chart = ChartNode.EQB(this);

			if (chart != null)
			{
				this.IncrementRelayCounter(chart);

				this.ChildPropertyChanged(this, this, flags, "");

				this.DecrementRelayCounter(chart);

				// Only update when the graph is consistent
				if (chart.ACB == 0)
				{
					chart.InvalidateVisual();
				}
			}
		}

		/// <summary>
		/// The lock on chart.i_syncRoot keeps concurrent increments and decrements of chart.ACB
		/// from overwriting each other.
		/// </summary>
		internal void IncrementRelayCounter(LightningChartUltimate chart)
		{
			lock (chart.i_syncRoot)
			{
				chart.ACB++;
			}
		}

		internal void DecrementRelayCounter(LightningChartUltimate chart)
		{
			lock (chart.i_syncRoot)
			{
				chart.ACB--;
			}
		}

		#endregion



		#region Freezable, Clone overrides

		/// <summary>
		/// Freezable requires this factory. The instance it returns has no owner until
		/// ClonePrivates copies the fields.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return (new MapBackground());
		}

		/// <summary>
		/// Deep-copies the flipped images with Image.Clone, so the clone and the source can each
		/// dispose their own copies. MC and the pixel sizes are copied as plain references and
		/// values.
		/// </summary>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);

			MapBackground src = sourceFreezable as MapBackground;

			this.m_bPositionsCalculatedOnce = src.m_bPositionsCalculatedOnce;
			this.m_bDrawn = src.m_bDrawn;

			this.m_imageC = src.m_imageC != null ? (System.Drawing.Image)src.m_imageC.Clone() : null;
			this.m_imageD = src.m_imageD != null ? (System.Drawing.Image)src.m_imageD.Clone() : null;
			this.m_imageB = src.m_imageB != null ? (System.Drawing.Image)src.m_imageB.Clone() : null;

			this.MC = src.MC;
			this.m_originalImageHeightPixels = src.m_originalImageHeightPixels;
			this.m_originalImageWidthPixels = src.m_originalImageWidthPixels;
		}

		#endregion



		#region Graphics initialization and destruction

		

		// call this if the contents of m_image changes, but the original frame reference is the same
		internal void PrepareImageB()
		{
			// Recreates m_imageB as a 32-bit ARGB copy of m_image at 1:1 pixel scale, then applies
			// Rotate180FlipX, which amounts to a vertical flip. In a W x H image, pixel (0,0) ends
			// at (0,H-1). m_image must be non-null.
			if (this.m_imageB != null)
			{
				this.m_imageB.Dispose();
			}

			this.m_imageB = new System.Drawing.Bitmap(this.m_image.Width, this.m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_imageB);
			graphics.DrawImage(this.m_image, new System.Drawing.Rectangle(0, 0, this.m_image.Width, this.m_image.Height), 0, 0, this.m_image.Width, this.m_image.Height, System.Drawing.GraphicsUnit.Pixel);
			graphics.Dispose();
			this.m_imageB.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
		}

		// call this if the contents of m_image changes, but the original frame reference is the same
		internal void PrepareImageC()
		{
			// Same rebuild, with RotateNoneFlipX, a horizontal mirror: pixel (0,0) ends at
			// (W-1,0).
			if (this.m_imageC != null)
			{
				this.m_imageC.Dispose();
			}

			this.m_imageC = new System.Drawing.Bitmap(this.m_image.Width, this.m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_imageC);
			graphics.DrawImage(this.m_image, new System.Drawing.Rectangle(0, 0, this.m_image.Width, this.m_image.Height), 0, 0, this.m_image.Width, this.m_image.Height, System.Drawing.GraphicsUnit.Pixel);
			graphics.Dispose();
			this.m_imageC.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
		}

		// call this if the contents of m_image changes, but the original frame reference is the same
		internal void PrepareImageD()
		{
			// Same rebuild, with Rotate180FlipNone, which mirrors both axes: pixel (0,0) ends at
			// (W-1,H-1).
			if (this.m_imageD != null)
			{
				this.m_imageD.Dispose();
			}

			this.m_imageD = new System.Drawing.Bitmap(this.m_image.Width, this.m_image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_imageD);
			graphics.DrawImage(this.m_image, new System.Drawing.Rectangle(0, 0, this.m_image.Width, this.m_image.Height), 0, 0, this.m_image.Width, this.m_image.Height, System.Drawing.GraphicsUnit.Pixel);
			graphics.Dispose();
			this.m_imageD.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
		}

        /// <summary>
        /// The finalizer runs Dispose on the finalizer thread, which is never the dispatcher
        /// thread, so resetting Image then goes through BeginInvoke.
        /// </summary>
        ~MapBackground()
        {
            this.Dispose();
        }

		public virtual void Dispose()
		{
            if (this.m_image_alpha_blended != null)
            {
                this.m_image_alpha_blended.Dispose();
                this.m_image_alpha_blended = null;
            }


            // m_image is disposed only if ImageChanged created it by conversion. Otherwise the
            // reference is just dropped.
            if (this.m_image != null)
            {
                if (this.m_bImageRequiredCreation == true)
                {
                    this.m_image.Dispose();
                }

                this.m_image = null;
            }

            if (this.m_imageB != null)
            {
                this.m_imageB.Dispose();
                this.m_imageB = null;
            }

            if (this.m_imageC != null)
            {
                this.m_imageC.Dispose();
                this.m_imageC = null;
            }

            if (this.m_imageD != null)
            {
                this.m_imageD.Dispose();
                this.m_imageD = null;
            }


            // Dependency properties of this object may only be set on its dispatcher thread, so
            // from any other thread the reset is posted with BeginInvoke and runs later. Setting
            // Image to null runs ImageChanged, which clears m_lastChangedImage and sends a change
            // notification.
            if (Thread.CurrentThread == this.Dispatcher.Thread)
            {
                // If we are alredy on the right thread...
                this.Image = null;
                this.ClearValue(ImageProperty);
            }
            else
            {
                this.Dispatcher.BeginInvoke((MethodInvoker)delegate()
                {
                    this.Image = null;
                    this.ClearValue(ImageProperty);
                }, new object[0]);
            }
		}

		#endregion


		protected void Construct()
		{
		}

		public override string ToString()
		{
			return("");
		}

		/// <summary>
		/// Without a parent, the change is dropped. Otherwise MC is refreshed from m_parent as a
		/// Map and told through MapBackgroundPropertyChanged before the base relay continues, with
		/// this object as relayer.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, UInt32 flags, string param)
		{
			if (this.m_parent != null)
			{
				this.MC = this.m_parent as Map;
				this.MC.MapBackgroundPropertyChanged();

				base.ChildPropertyChanged(this, source, flags, param);
			}
		}

		/// <summary>
		/// Returns true when MC had to be filled from m_parent, even if the base call reported
		/// false. That lookup happens after the base call has set up ownership.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool r = base.SetSubNodeOwners(ownerNode);

			if (this.MC == null)
			{
				r = true;
				this.MC = this.m_parent as Map;
			}

			return (r);
		}

		internal delegate object CoerceValueDelegate(DependencyObject d, object e);


		#region Internal variables

		/// <summary>
		/// These copies of the dependency property values use the same defaults as the
		/// registrations, so they agree before any callback has run.
		/// </summary>
		internal Double m_dLongitudeMin = -180.0;
		internal Double m_dLongitudeMax = 180.0;
		internal Double m_dLatitudeMin  = -90.0;
		internal Double m_dLatitudeMax  = 90.0;
		internal Byte   m_btImageAlpha  = 255;
		internal Boolean m_bVisible     = true;

		/// <summary>
		/// The working image, in 32-bit ARGB after ImageChanged. Whether this object must dispose
		/// it is tracked by m_bImageRequiredCreation.
		/// </summary>
		internal System.Drawing.Image m_image = null;

		/// <summary>
		/// m_imageB, m_imageC and m_imageD are the vertical, horizontal and 180-degree flips built
		/// by the Prepare methods. This object owns them and disposes them when the source changes
		/// or in Dispose.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.Image m_imageB = null;

		[NonSerialized]
		internal System.Drawing.Image m_imageC = null;

		[NonSerialized]
		internal System.Drawing.Image m_imageD = null;

		[NonSerialized]
		internal Boolean m_bDrawn;

		[NonSerialized]
		internal Boolean m_bPositionsCalculatedOnce = false;

		/// <summary>
		/// Disposed and set to null whenever Image or ImageAlpha changes, and in Dispose.
		/// </summary>
		[NonSerialized]
		internal A.BB m_image_alpha_blended = null;

		/// <summary>
		/// Pixel size from the last non-null image assignment, copied along in ClonePrivates.
		/// </summary>
		[NonSerialized]
		internal Int32 m_originalImageWidthPixels;

		[NonSerialized]
		internal Int32 m_originalImageHeightPixels;

		/// <summary>
		/// True only while m_image is a converted copy made in ImageChanged.
		/// </summary>
		[NonSerialized]
		private Boolean m_bImageRequiredCreation = false;

		/// <summary>
		/// The owning Map. It is set by the owner constructor and refreshed from m_parent in
		/// ChildPropertyChanged and SetSubNodeOwners.
		/// </summary>
		[NonSerialized]
		internal Map MC;

		#endregion
	}
}
