/*
 * Keeps the 3D legend box's category settings and surface scales in internal fields and raises
 * events when the mouse moves on or off a series title. Each dependency property has a changed
 * callback that copies the new value into its m_ field, returns early when nothing changed, and
 * then calls PropertyChangedInvalidate. Construct builds a default category font and a surface
 * scales object, storing each in its field before pushing it into the property with
 * SetCurrentValue. Dispose clears the font properties on the dispatcher thread, queueing that work
 * when it is called from another thread.
 */
using System;
using System.Windows.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Series3D;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// LegendBox3D.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Legend box shows the series names and draw styles in a box.")]
	public class LegendBox3D : LegendBoxBase
	{
		#region -- Constructors and Dependency Properties ---------------------------------------

		//SeriesTitleMouseMoveOverOn.
		[Category("Chart")]
		[Description("Mouse is moved over on series title.")]
		[field: NonSerialized]
		public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn;

		//SeriesTitleMouseMoveOverOff.
		[Category("Chart")]
		[Description("Mouse is moved over off series title.")]
		[field: NonSerialized]
		public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff;

		//Constructor.
		public LegendBox3D()
			: base()
		{
			// Construct runs only after the base constructor has finished, so base.Construct
			// inside it sees a fully built base object.
			Construct();
		}

		//Constructor.
		public LegendBox3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		#region -- Events -------------------------------------------------------------------------

		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOn.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOnHandler(Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D series);
		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOff.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOffHandler(Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D series);

		#endregion
		
		#endregion

		#region -- Dependency properties --------------------------------------------------------

		//Categorization.
		public static readonly DependencyProperty CategorizationProperty = DependencyProperty.Register("Categorization", typeof(LegendBox3DCategorization), typeof(LegendBox3D),
				new PropertyMetadata(LegendBox3DCategorization.None, new PropertyChangedCallback(CategorizationChanged)));

		//CategoryFont.
		public static readonly DependencyProperty CategoryFontProperty = DependencyProperty.Register("CategoryFont", typeof(WPFFont), typeof(LegendBox3D),
				new PropertyMetadata((WPFFont)null, new PropertyChangedCallback(CategoryFontChanged)));

		//CategoryColor.
		public static readonly DependencyProperty CategoryColorProperty = DependencyProperty.Register("CategoryColor", typeof(Color), typeof(LegendBox3D),
				new PropertyMetadata(DefaultColors.LegendBoxCategoryWPF, new PropertyChangedCallback(CategoryColorChanged)));

		//SurfaceScales.
		public static readonly DependencyProperty SurfaceScalesProperty = DependencyProperty.Register("SurfaceScales", typeof(LegendBoxSurfaces), typeof(LegendBox3D),
				new PropertyMetadata((LegendBoxSurfaces)null, new PropertyChangedCallback(SurfaceScalesChanged)));

		//Categorization.
		internal static void CategorizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The callback runs for both SetValue and SetCurrentValue calls, so the
			// m_enumCategorization field stays in step with the property either way.
			LegendBox3D ch = (LegendBox3D)d;
			LegendBox3DCategorization val = (LegendBox3DCategorization)e.NewValue;

			//Value not changed.
			if (ch.m_enumCategorization == val)
				return;

			//Update new value.
			ch.m_enumCategorization = val;

			//Handle change.
			ch.PropertyChangedInvalidate(16);
		}

		//CategoryFont.
		internal static void CategoryFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The early return happens only for a non-null font that is the same reference as the
			// field. Assigning null always passes through, clears the field and invalidates, and
			// no default font is rebuilt.
			LegendBox3D ch = (LegendBox3D)d;
			WPFFont val = (WPFFont)e.NewValue;

			//If font not changed
			if (val != null && (object)val == ch.m_fontCategory)
				return;

			//Update new object.
			ch.m_fontCategory = val;

			//Set sub-node owner.
			if (val != null)
				val.SetSubNodeOwners(ch);

			//Handle change.
			ch.PropertyChangedInvalidate(16);
		}

		//CategoryColor.
		internal static void CategoryColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LegendBox3D ch = (LegendBox3D)d;
			// The WPF color is converted before the comparison, so the check and the stored field
			// both use the System.Drawing form that the rest of the class keeps.
			System.Drawing.Color val = ConversionRoutines.ConvertColor((Color)e.NewValue);
			
			//Color not changed.
			if (ch.m_colorCategory == val)
				return;

			//Update new value.
			ch.m_colorCategory = val;

			//Handle change.
			ch.PropertyChangedInvalidate(0);
		}

		//SurfaceScales
		internal static void SurfaceScalesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Passing null does not leave the field empty: HandleNewSurface rebuilds a default
			// object through InitView.
			LegendBox3D ch = (LegendBox3D)d;
			LegendBoxSurfaces val = (LegendBoxSurfaces)e.NewValue;

			//References equal, return.
			if (ch.m_legendBoxSurfaceScale == val)
				return;

			//Handle new object.
			ch.HandleNewSurface(val);

			//Handle change.
			ch.PropertyChangedInvalidate(0);
		}

		/// <summary>
		/// Gets or sets categorization. This is a dependency property.
		/// </summary>
		[Description("Gets or sets categorization. This is a dependency property.")]
		[DefaultValue(LegendBox3DCategorization.None)]
		public LegendBox3DCategorization Categorization
		{
			get
			{
				return (LegendBox3DCategorization)GetValue(CategorizationProperty);
			}
			set
			{
				SetValue(CategorizationProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets category font. This is a dependency property.
		/// </summary>
		[Description("Gets or sets category font. This is a dependency property.")]
		public WPFFont CategoryFont
		{
			get
			{
				return (WPFFont)GetValue(CategoryFontProperty);
			}
			set
			{
				SetValue(CategoryFontProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets category title color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets category title color. This is a dependency property.")]
		[DefaultValue(typeof(Color), "White")]
		public Color CategoryColor
		{
			get
			{
				return (Color)GetValue(CategoryColorProperty);
			}
			set
			{
				SetValue(CategoryColorProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets surface scales. This is a dependency property.
		/// </summary>
		[Description("Gets or sets surface scales. This is a dependency property.")]
		public LegendBoxSurfaces SurfaceScales
		{
			get
			{
				return (LegendBoxSurfaces)GetValue(SurfaceScalesProperty);
			}
			set
			{
				SetValue(SurfaceScalesProperty, value);
			}
		}

		///////////////////////////////////////////////////////////////////////////

		internal WPFFont m_fontCategory = null;

		/// <summary>
		/// Set only through CategorizationChanged; the chart passes change flag 16 when it changes,
		/// as it does for the category font, while color and surface changes pass 0.
		/// </summary>
		internal LegendBox3DCategorization m_enumCategorization;

		internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategory;

		/// <summary>
		/// The field is assigned before SetCurrentValue, so the CategoryFontChanged callback it
		/// triggers finds the same non-null reference and returns without invalidating.
		/// </summary>
		void InitCategoryFont()
		{
			m_fontCategory = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 10.0, System.Drawing.FontStyle.Bold);
			m_fontCategory.SetSubNodeOwners(this);
			SetCurrentValue(CategoryFontProperty, m_fontCategory);
		}

		/// <summary>
		/// CreateInstanceCore.
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning starts from this fresh instance. The parameterless constructor
			// runs Construct, so the clone first gets its own default font and surfaces before the
			// copied values replace them.
			return new LegendBox3D();
		}

		#region -- Events -------------------------------------------------------------------------

		/// <summary>
		/// Picks exactly one of the two events from the flag. Nothing is raised when no handler is
		/// attached to the chosen event.
		/// </summary>
		internal void OnSeriesTitleMouseMoveOver(bool on, Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D series)
		{
			//ON.
			if (on)
			{
				if (SeriesTitleMouseMoveOverOn != null)
					SeriesTitleMouseMoveOverOn(series);
			}
			//OFF.
			else
			{
				if (SeriesTitleMouseMoveOverOff != null)
					SeriesTitleMouseMoveOverOff(series);
			}
		}

		#endregion --------------------------------------------------------------------------------
		/// <summary>
		/// The order matters: the base setup runs first, then the category font, then the surface
		/// scales.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			//Init property values.
			InitCategoryFont();

			//Init view.
			InitView();
		}

		internal LegendBoxSurfaces m_legendBoxSurfaceScale;

		/// <summary>
		/// Used both at construction and when SurfaceScales is set to null. The field is set before
		/// SetCurrentValue, so the re-entered SurfaceScalesChanged sees equal references and
		/// returns early without recursing.
		/// </summary>
		void InitView()
		{
			//Init surface scale.
			m_legendBoxSurfaceScale = new LegendBoxSurfaces(this);
			SetCurrentValue(SurfaceScalesProperty, m_legendBoxSurfaceScale);
		}

		#endregion

		/// <summary>
		/// Dispose.
		/// </summary>
		public override void Dispose()
		{
			//Call base class.
			base.Dispose();

			//Check thread.
			if (System.Threading.Thread.CurrentThread == Dispatcher.Thread)
			{
				//Dispose objects.
				CategoryFont = null;
				// Setting null first runs the change callback, which empties m_fontCategory.
				// ClearValue then drops the local value so the property falls back to its
				// registered default of null.
				this.ClearValue(CategoryFontProperty);
				SeriesTitleFont = null;
				this.ClearValue(LegendBox3D.SeriesTitleFontProperty);
				UnitsFont = null;
				this.ClearValue(LegendBox3D.UnitsFontProperty);
			}
			//Some other thread.
			else
			{
				// WPF dependency properties may only be touched on their dispatcher thread, so the
				// clearing is queued there. Dispose then returns before the fonts are actually
				// cleared.
				Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(legendBox3D_Dispatcher_Dispose));
			}
		}

		#region -- Event handlers ---------------------------------------------------->>

		//Dispose dispacher.
		private void legendBox3D_Dispatcher_Dispose()
		{
			//Dispose objects.
			CategoryFont = null;
			this.ClearValue(CategoryFontProperty);
			SeriesTitleFont = null;
			this.ClearValue(LegendBox3D.SeriesTitleFontProperty);
			UnitsFont = null;
			this.ClearValue(LegendBox3D.UnitsFontProperty);
		}

		#endregion <<----------------------------------------------------------------

		#region -- Event handlers ---------------------------------------------------->>

		/// <summary>
		/// With a non-null value the new object is re-owned by this legend box. With null a default
		/// is recreated, so after this call m_legendBoxSurfaceScale is never null.
		/// </summary>
		private void HandleNewSurface(LegendBoxSurfaces scale)
		{
			m_legendBoxSurfaceScale = scale;
			if (m_legendBoxSurfaceScale != null)
				m_legendBoxSurfaceScale.SetSubNodeOwners(this);
			else
				InitView();
		}

		#endregion ---------------------------------------------------------------<<
		
		public override string ToString()
		{
			return "";
		}
	}
}
