/*
 * Holds a grid of SurfacePoint values indexed [column, row] and turns it into renderable fill
 * geometry, wireframe lines, dots and contour lines, along with ray hit testing that maps a hit
 * triangle back to a grid cell. Most dependency property callbacks copy the new value into an m_
 * field, return early when it is unchanged, and then call FQB with a flag value. The sizing
 * callbacks, SetSize, CreateNewDataArray and ResizeDataArray keep m_data, m_iSizeX and m_iSizeZ in
 * step with each other. EPB reads m_data and those fields to fill NL, OL and PL, and may keep
 * geometry in SL with index and vertex buffers; FPB later hit-tests NL or SL using the same
 * row-major layout of six indices per cell. IPB through OPB return false here, so the wireframe,
 * dot, contour and GPU paths run only in types that override them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using A;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
	[System.Serializable]
	[Description("Surface series base.")]
	public partial class SurfaceSeries3DBase : SeriesBase3D
	{
		/// <summary>
		/// Raised from HandleMouseOver with YL and ZL, the column and row of the newly traced cell,
		/// or -1 when the ray hit no cell.
		/// </summary>
		[Description("Delegate for MouseTraceCellChanged event.")]
		public delegate void MouseTraceCellChangedHandler(SurfaceSeries3DBase sender, int newColumn, int newRow);

		/// <summary>
		/// Defaults to null. DataChanged copies the new array into m_data and resizes SizeX and
		/// SizeZ to its two dimensions.
		/// </summary>
		public static readonly DependencyProperty DataProperty = DependencyProperty.Register(global::A.DK.B(5757), typeof(SurfacePoint[,]), typeof(SurfaceSeries3DBase), new PropertyMetadata(null, DataChanged));

		/// <summary>
		/// Defaults to 1.0. Negative values fail validation, and WPF then throws ArgumentException
		/// from SetValue before coercion or the change callback run.
		/// </summary>
		public static readonly DependencyProperty FastContourZoneHeightProperty = DependencyProperty.Register(global::A.DK.B(13160), typeof(double), typeof(SurfaceSeries3DBase), new PropertyMetadata(1.0, FastContourZoneHeightChanged, CoerceFastContourZoneHeight), ValidateFastContourZoneHeight);

		/// <summary>
		/// Defaults to 50. Validation accepts values from 0 through 100 inclusive.
		/// </summary>
		public static readonly DependencyProperty ColorSaturationProperty = DependencyProperty.Register(global::A.DK.B(13203), typeof(double), typeof(SurfaceSeries3DBase), new PropertyMetadata((double)50, ColorSaturationChanged, CoerceColorSaturation), ValidateColorSaturation);

		public static readonly DependencyProperty SuppressLightingProperty = DependencyProperty.Register(global::A.DK.B(13234), typeof(bool), typeof(SurfaceSeries3DBase), new PropertyMetadata(false, SuppressLightingChanged));

		public static readonly DependencyProperty WireframeLineStyleProperty = DependencyProperty.Register(global::A.DK.B(5942), typeof(LineStyle3D), typeof(SurfaceSeries3DBase), new PropertyMetadata(null, WireframeLineStyleChanged));

		public static readonly DependencyProperty DisableDepthTestProperty = DependencyProperty.Register(global::A.DK.B(13267), typeof(bool), typeof(SurfaceSeries3DBase), new PropertyMetadata(false, DisableDepthTestChanged));

		public static readonly DependencyProperty RenderingOrderProperty = DependencyProperty.Register(global::A.DK.B(13300), typeof(SurfaceRenderingOrder), typeof(SurfaceSeries3DBase), new PropertyMetadata(SurfaceRenderingOrder.AfterPointLineSeries, RenderingOrderChanged));

		public static readonly DependencyProperty TraceMouseCellProperty = DependencyProperty.Register(global::A.DK.B(5820), typeof(bool), typeof(SurfaceSeries3DBase), new PropertyMetadata(true, TraceMouseCellChanged));

		public static readonly DependencyProperty WireframeOffsetProperty = DependencyProperty.Register(global::A.DK.B(13329), typeof(PointFloatXYZ), typeof(SurfaceSeries3DBase), new PropertyMetadata(null, WireframeOffsetChanged));

		public static readonly DependencyProperty ToneColorProperty = DependencyProperty.Register(global::A.DK.B(5766), typeof(Color), typeof(SurfaceSeries3DBase), new PropertyMetadata(Colors.White, ToneColorChanged));

		public static readonly DependencyProperty ContourPaletteProperty = DependencyProperty.Register(global::A.DK.B(13360), typeof(ValueRangePalette), typeof(SurfaceSeries3DBase), new PropertyMetadata(null, ContourPaletteChanged));

		public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(global::A.DK.B(13389), typeof(Color), typeof(SurfaceSeries3DBase), new PropertyMetadata(Colors.White, BaseColorChanged));

		public static readonly DependencyProperty ContourLineColorProperty = DependencyProperty.Register(global::A.DK.B(13408), typeof(Color), typeof(SurfaceSeries3DBase), new PropertyMetadata(Colors.Black, ContourLineColorChanged));

		/// <summary>
		/// Any change calls Clear, so every existing point's Y is reset to the new value, not just
		/// points created later.
		/// </summary>
		public static readonly DependencyProperty InitialValueProperty = DependencyProperty.Register(global::A.DK.B(5979), typeof(double), typeof(SurfaceSeries3DBase), new PropertyMetadata((double)0f, InitialValueChanged));

		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(global::A.DK.B(1015), typeof(SeriesTitle3D), typeof(SurfaceSeries3DBase), new PropertyMetadata(null, TitleChanged));

		/// <summary>
		/// Defaults to 0 and accepts 0 through 100 inclusive, the same rule as ColorSaturation.
		/// </summary>
		public static readonly DependencyProperty FadeAwayProperty = DependencyProperty.Register(global::A.DK.B(13441), typeof(double), typeof(SurfaceSeries3DBase), new PropertyMetadata((double)0f, FadeAwayChanged, CoerceFadeAway), ValidateFadeAway);

		/// <summary>
		/// CoerceSize turns a negative request into 0 before SizeXChanged resizes the array.
		/// SizeZProperty uses the same coercion.
		/// </summary>
		public static readonly DependencyProperty SizeXProperty = DependencyProperty.Register(global::A.DK.B(6019), typeof(int), typeof(SurfaceSeries3DBase), new PropertyMetadata(0, SizeXChanged, CoerceSize));

		public static readonly DependencyProperty SizeZProperty = DependencyProperty.Register(global::A.DK.B(13458), typeof(int), typeof(SurfaceSeries3DBase), new PropertyMetadata(0, SizeZChanged, CoerceSize));

		/// <summary>
		/// When true, EPB builds the wireframe with a zero offset instead of m_wireframeOffset.
		/// </summary>
		internal bool m_bDrawWireframeThrough;

		/// <summary>
		/// The first dimension is columns along X and the second is rows along Z. It is null until
		/// data is assigned or a size is set.
		/// </summary>
		internal SurfacePoint[,] m_data;

		/// <summary>
		/// EPB inverts this to start its shading-reversal choice, so false reverses the lit side
		/// unless the Y axis is also reversed.
		/// </summary>
		internal bool m_bPrimarySurfaceSideLit = true;

		internal bool m_bSuppressLighting;

		internal LineStyle3D m_lineStyleWireframe;

		internal bool m_bDisableZTest;

		internal PointFloatXYZ m_wireframeOffset;

		internal ValueRangePalette m_palette;

		internal double m_dInitialValue;

		internal SeriesTitle3D m_title;

		internal double m_dFadeAway;

		internal BitmapFill3D m_bitmapFill;

		internal SurfaceFillStyle m_fillStyle = SurfaceFillStyle.Paletted;

		internal SurfaceRenderingOrder m_renderingOrder = SurfaceRenderingOrder.AfterPointLineSeries;

		[System.NonSerialized]
		internal A.DJ NL = null;

		[System.NonSerialized]
		internal A.DJ OL = null;

		[System.NonSerialized]
		internal A.DJ[] PL = null;

		[System.NonSerialized]
		internal A.PD QL = null;

		[System.NonSerialized]
		internal A.QD RL = null;

		[System.NonSerialized]
		internal A.DJ SL = null;

		/// <summary>
		/// EPB records m_iSizeX and m_iSizeZ here whenever it rebuilds indices, and later compares
		/// them with the current sizes to decide whether the cached indices in SL can be reused.
		/// </summary>
		[System.NonSerialized]
		internal int TL;

		[System.NonSerialized]
		internal int UL;

		[System.NonSerialized]
		internal A.EI VL;

		/// <summary>
		/// Disposed together with QL whenever DisposeStaticBuffers is asked to drop vertex buffers.
		/// </summary>
		[System.NonSerialized]
		internal SharpDX.Direct3D9.VertexBuffer WL;

		[System.NonSerialized]
		internal A.EI XL = global::A.EI.C;

		/// <summary>
		/// Filled by LOB from YL and ZL before hit testing, so HandleMouseOver can tell whether the
		/// traced cell has changed.
		/// </summary>
		[System.NonSerialized]
		private int m_iPreviousTraceColumn;

		[System.NonSerialized]
		private int m_iPreviousTraceRow;

		/// <summary>
		/// Cached lengths of m_data's two dimensions. The bounds checks in SetDataValue and the
		/// getters test against these, not against the array itself.
		/// </summary>
		internal int m_iSizeX;
		internal int m_iSizeZ;

		/// <summary>
		/// Locked by SetHeightDataFromBitmap while it replaces m_data and updates the sizes.
		/// </summary>
		[System.NonSerialized]
		protected object m_lockData = new object();

		/// <summary>
		/// FPB writes the traced column here and the row into ZL; -1 means no cell has been hit.
		/// </summary>
		[System.NonSerialized]
		internal int YL = -1;

		[System.NonSerialized]
		internal int ZL = -1;

		/// <summary>
		/// Skips work when the same array instance is assigned again. Writers that set m_data first
		/// and then call SetCurrentValue(DataProperty, ...) rely on this early return.
		/// </summary>
		internal static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			SurfacePoint[,] newValue = (SurfacePoint[,])e.NewValue;
			if (series.m_data == newValue)
			{
				return;
			}
			// m_iSizeX and m_iSizeZ are updated before SetCurrentValue. Because of that,
			// SizeXChanged and SizeZChanged see the new size equal to the cached one and return
			// without resizing the array that was just assigned.
			series.m_data = newValue;
			if (series is SurfaceGridSeries3D)
			{
				((SurfaceGridSeries3D)series).AJB = true;
			}
			series.m_bMinMaxCalculated = false;
			if (series.m_data != null)
			{
				series.m_iSizeX = series.m_data.GetLength(0);
				series.m_iSizeZ = series.m_data.GetLength(1);
				series.SetCurrentValue(SizeXProperty, series.m_data.GetLength(0));
				series.SetCurrentValue(SizeZProperty, series.m_data.GetLength(1));
			}
			else
			{
				// A null array leaves both sizes at 0, so bounds-checked accessors reject every
				// index.
				series.m_iSizeX = 0;
				series.m_iSizeZ = 0;
				series.SetCurrentValue(SizeXProperty, 0);
				series.SetCurrentValue(SizeZProperty, 0);
			}
			series.FQB(32u);
		}

		internal static void FastContourZoneHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			double newValue = (double)e.NewValue;
			if (series.m_dFastContourZoneRange == newValue)
			{
				return;
			}
			series.m_dFastContourZoneRange = newValue;
			series.FQB(0u);
		}

		internal static void ColorSaturationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			double newValue = (double)e.NewValue;
			if (series.m_dColorSaturation == newValue)
			{
				return;
			}
			series.m_dColorSaturation = newValue;
			series.FQB(0u);
		}

		internal static void SuppressLightingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (series.m_bSuppressLighting == newValue)
			{
				return;
			}
			series.m_bSuppressLighting = newValue;
			series.FQB(32u);
		}

		internal static void WireframeLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			LineStyle3D newValue = (LineStyle3D)e.NewValue;
			if (series.m_lineStyleWireframe == newValue)
			{
				return;
			}
			// SetWireframeLineStyle replaces a null style with a fresh black default rather than
			// storing null.
			series.SetWireframeLineStyle(newValue);
			series.FQB(96u);
		}

		internal static void DisableDepthTestChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (series.m_bDisableZTest == newValue)
			{
				return;
			}
			series.m_bDisableZTest = newValue;
			series.FQB(96u);
		}

		internal static void RenderingOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			SurfaceRenderingOrder newValue = (SurfaceRenderingOrder)e.NewValue;
			if (series.m_renderingOrder == newValue)
			{
				return;
			}
			series.m_renderingOrder = newValue;
			series.FQB(0u);
		}

		internal static void TraceMouseCellChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (series.m_bTraceMouseCell == newValue)
			{
				return;
			}
			series.m_bTraceMouseCell = newValue;
			series.FQB(32u);
		}

		internal static void WireframeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			// No equality check here. SetWireframeOffset handles null by creating the default
			// offset, which re-enters this callback with the new non-null instance.
			series.SetWireframeOffset((PointFloatXYZ)e.NewValue);
		}

		internal static void ToneColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			// Converts to System.Drawing.Color so the value can be compared with, and stored in,
			// the field that EPB reads.
			System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);
			if (series.m_toneColor == newValue)
			{
				return;
			}
			series.m_toneColor = newValue;
			series.FQB(96u);
		}

		internal static void ContourPaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			ValueRangePalette newValue = (ValueRangePalette)e.NewValue;
			if (series.m_palette == newValue)
			{
				return;
			}
			// A null palette is replaced by a new default palette inside SetContourPalette.
			series.SetContourPalette(newValue);
			series.FQB(32u);
		}

		internal static void BaseColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);
			if (series.m_baseColor == newValue)
			{
				return;
			}
			series.m_baseColor = newValue;
			series.FQB(96u);
		}

		internal static void ContourLineColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);
			if (series.m_colorContourLine == newValue)
			{
				return;
			}
			series.m_colorContourLine = newValue;
			series.FQB(64u);
		}

		internal static void InitialValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			double newValue = (double)e.NewValue;
			if (series.m_dInitialValue == newValue)
			{
				return;
			}
			series.m_dInitialValue = newValue;
			// Clear must follow the assignment, because it reads m_dInitialValue when rewriting
			// each point's Y.
			series.Clear();
			series.FQB(0u);
		}

		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			SeriesTitle3D newValue = (SeriesTitle3D)e.NewValue;
			if (series.m_title == newValue)
			{
				return;
			}
			series.SetTitle(newValue);
			series.FQB(0u);
		}

		internal static void FadeAwayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			double newValue = (double)e.NewValue;
			if (series.m_dFadeAway == newValue)
			{
				return;
			}
			series.m_dFadeAway = newValue;
			series.FQB(32u);
		}

		/// <summary>
		/// With no array yet, a new one is built using the cached Z size. For example, SizeX = 5
		/// while m_iSizeZ is 0 gives a 5×0 array. With an array present, an unchanged size returns
		/// at once.
		/// </summary>
		internal static void SizeXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			int newValue = (int)e.NewValue;
			int oldSizeX = series.m_iSizeX;
			if (series.m_data == null)
			{
				series.CreateNewDataArray(newValue, series.m_iSizeZ);
			}
			else
			{
				if (newValue == oldSizeX)
				{
					return;
				}
				series.ResizeDataArray(newValue, series.m_iSizeZ);
			}
			// Reads the size back from the array actually present rather than trusting the
			// requested value.
			series.m_iSizeX = series.m_data.GetLength(0);
			if (series is SurfaceGridSeries3D)
			{
				((SurfaceGridSeries3D)series).AJB = true;
			}
			// Only a real change marks min/max for recalculation and notifies, so an unchanged
			// result costs nothing further.
			if (series.m_iSizeX != oldSizeX)
			{
				series.SD = true;
				series.m_bMinMaxCalculated = false;
				series.FQB(32u);
			}
		}

		/// <summary>
		/// Mirrors SizeXChanged for the row dimension, keeping the current column count while
		/// resizing.
		/// </summary>
		internal static void SizeZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SurfaceSeries3DBase series = (SurfaceSeries3DBase)d;
			int newValue = (int)e.NewValue;
			int oldSizeZ = series.m_iSizeZ;
			if (series.m_data == null)
			{
				series.CreateNewDataArray(series.m_iSizeX, newValue);
			}
			else
			{
				if (newValue == oldSizeZ)
				{
					return;
				}
				series.ResizeDataArray(series.m_iSizeX, newValue);
			}
			// Reset first so a null array leaves the cached row count at 0.
			series.m_iSizeZ = 0;
			if (series.m_data != null)
			{
				series.m_iSizeZ = series.m_data.GetLength(1);
			}
			if (series is SurfaceGridSeries3D)
			{
				((SurfaceGridSeries3D)series).AJB = true;
			}
			if (series.m_iSizeZ != oldSizeZ)
			{
				series.SD = true;
				series.m_bMinMaxCalculated = false;
				series.FQB(32u);
			}
		}

		/// <summary>
		/// Used by WPF before coercion; a false result makes SetValue throw instead of clamping.
		/// </summary>
		private static bool ValidateFastContourZoneHeight(object value)
		{
			double number = (double)value;
			return 0.0 <= number;
		}

		/// <summary>
		/// Accepts 0 through 100 inclusive; ValidateFadeAway applies the same range.
		/// </summary>
		private static bool ValidateColorSaturation(object value)
		{
			double number = (double)value;
			return 0.0 <= number && number <= 100.0;
		}

		private static bool ValidateFadeAway(object value)
		{
			double number = (double)value;
			return 0.0 <= number && number <= 100.0;
		}

		/// <summary>
		/// Clamps below 0 to 0. For example, -3 becomes 0 and 2.5 is returned unchanged.
		/// </summary>
		internal static object CoerceFastContourZoneHeight(DependencyObject d, object value)
		{
			double number = (double)value;
			if (number < 0.0)
			{
				number = 0.0;
			}
			return number;
		}

		/// <summary>
		/// Clamps into [0, 100]. For example, 120 becomes 100 and -1 becomes 0.
		/// </summary>
		internal static object CoerceColorSaturation(DependencyObject d, object value)
		{
			double number = (double)value;
			if (number < 0.0)
			{
				number = 0.0;
			}
			else if (100.0 < number)
			{
				number = 100.0;
			}
			return number;
		}

		internal static object CoerceFadeAway(DependencyObject d, object value)
		{
			double number = (double)value;
			if (number < 0.0)
			{
				number = 0.0;
			}
			if (100.0 < number)
			{
				number = 100.0;
			}
			return number;
		}

		/// <summary>
		/// Shared by SizeX and SizeZ. A negative size becomes 0, giving an empty dimension.
		/// </summary>
		internal static object CoerceSize(DependencyObject d, object value)
		{
			int number = (int)value;
			if (number < 0)
			{
				number = 0;
			}
			return number;
		}

		[Description("Gets or sets series 3D point data. This is a dependency property.")]
		public SurfacePoint[,] Data
		{
			get
			{
				// Reads the dependency property value. Internal writers keep it equal to m_data by
				// calling SetCurrentValue after replacing the array.
				return (SurfacePoint[,])GetValue(DataProperty);
			}
			set
			{
				SetValue(DataProperty, value);
			}
		}

		/// <summary>
		/// Mirror of FastContourZoneHeight that FastContourZoneHeightChanged keeps updated.
		/// </summary>
		internal double m_dFastContourZoneRange = 1.0;

		[System.ComponentModel.DefaultValue(1.0)]
		[Description("Gets or sets height (Y-axis value range) for fast contour zones. The fast contour zone is a contour line equivalent. This is a dependency property.")]
		public double FastContourZoneHeight
		{
			get
			{
				return (double)GetValue(FastContourZoneHeightProperty);
			}
			set
			{
				SetValue(FastContourZoneHeightProperty, value);
			}
		}

		/// <summary>
		/// Mirror of ColorSaturation kept by ColorSaturationChanged; it starts at the same default
		/// of 50.
		/// </summary>
		internal double m_dColorSaturation = 50.0;

		[Description("Gets or sets surface fill color saturation. High value gives brighter colors. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(50.0)]
		public double ColorSaturation
		{
			get
			{
				return (double)GetValue(ColorSaturationProperty);
			}
			set
			{
				SetValue(ColorSaturationProperty, value);
			}
		}

		[Description("Gets or sets if suppress all light calculations on this this surface series. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool SuppressLighting
		{
			get
			{
				return (bool)GetValue(SuppressLightingProperty);
			}
			set
			{
				SetValue(SuppressLightingProperty, value);
			}
		}

		[Description("Gets or sets wireframe line style. This is a dependency property.")]
		public LineStyle3D WireframeLineStyle
		{
			get
			{
				return (LineStyle3D)GetValue(WireframeLineStyleProperty);
			}
			set
			{
				SetValue(WireframeLineStyleProperty, value);
			}
		}

		[Description("Gets or sets if disable depth buffer test. Disabling this improves performance, but may cause erroneous painting order of objects. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool DisableDepthTest
		{
			get
			{
				return (bool)GetValue(DisableDepthTestProperty);
			}
			set
			{
				SetValue(DisableDepthTestProperty, value);
			}
		}

		[Description("Gets or sets drawing order related to PointLineSeries. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(SurfaceRenderingOrder.AfterPointLineSeries)]
		public SurfaceRenderingOrder RenderingOrder
		{
			get
			{
				return (SurfaceRenderingOrder)GetValue(RenderingOrderProperty);
			}
			set
			{
				SetValue(RenderingOrderProperty, value);
			}
		}

		/// <summary>
		/// Mirror of TraceMouseCell. LOB reads it to force the hit-test mode used for cell tracing.
		/// </summary>
		internal bool m_bTraceMouseCell = true;

		[Description("Gets or sets if trace the surface cell mouse is over. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool TraceMouseCell
		{
			get
			{
				return (bool)GetValue(TraceMouseCellProperty);
			}
			set
			{
				SetValue(TraceMouseCellProperty, value);
			}
		}

		[Description("Gets or sets wireframe shift amount from fill. This is a dependency property.")]
		public PointFloatXYZ WireframeOffset
		{
			get
			{
				return (PointFloatXYZ)GetValue(WireframeOffsetProperty);
			}
			set
			{
				SetValue(WireframeOffsetProperty, value);
			}
		}

		internal System.Drawing.Color m_toneColor = System.Drawing.Color.White;

		[System.ComponentModel.DefaultValue(typeof(Color), "White")]
		[Description("Gets or sets solid fill tone color. This is a dependency property.")]
		public Color ToneColor
		{
			get
			{
				return (Color)GetValue(ToneColorProperty);
			}
			set
			{
				SetValue(ToneColorProperty, value);
			}
		}

		[Description("Gets or sets color palette for Y value information. This is a dependency property.")]
		public ValueRangePalette ContourPalette
		{
			get
			{
				return (ValueRangePalette)GetValue(ContourPaletteProperty);
			}
			set
			{
				SetValue(ContourPaletteProperty, value);
			}
		}

		/// <summary>
		/// There is no dependency property for this here. BuildContourLines builds thin
		/// coloured-vertex lines when it is at most 1.0, and wide styled lines above that.
		/// </summary>
		internal double m_dContourLineWidth = 1.0;

		/// <summary>
		/// Used by Clear, CreateNewDataArray and EPB as the colour for reset points and for
		/// non-bitmap fill vertices.
		/// </summary>
		internal System.Drawing.Color m_baseColor = System.Drawing.Color.FromArgb(240, 240, 240);

		[Description("Gets or sets base color for filling. This is a dependency property.")]
		public Color BaseColor
		{
			get
			{
				return (Color)GetValue(BaseColorProperty);
			}
			set
			{
				SetValue(BaseColorProperty, value);
			}
		}

		internal System.Drawing.Color m_colorContourLine = System.Drawing.Color.Black;

		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		[Description("Gets or sets contour line color. This is a dependency property.")]
		public Color ContourLineColor
		{
			get
			{
				return (Color)GetValue(ContourLineColorProperty);
			}
			set
			{
				SetValue(ContourLineColorProperty, value);
			}
		}

		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		[Description("Gets or sets initial value for data Y. Clears the series. It is applied when creating or resizing Data array. This is a dependency property.")]
		public double InitialValue
		{
			get
			{
				return (double)GetValue(InitialValueProperty);
			}
			set
			{
				SetValue(InitialValueProperty, value);
			}
		}

		[Description("Gets or sets series title. This is a dependency property.")]
		public SeriesTitle3D Title
		{
			get
			{
				return (SeriesTitle3D)GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		[Description("Gets or sets fade away percent surface/waterfall towards back (higher data row numbers). This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		public double FadeAway
		{
			get
			{
				return (double)GetValue(FadeAwayProperty);
			}
			set
			{
				SetValue(FadeAwayProperty, value);
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		[Description("Gets or sets grid size in X dimension (Data array columns). This is a dependency property.")]
		public int SizeX
		{
			get
			{
				return (int)GetValue(SizeXProperty);
			}
			set
			{
				SetValue(SizeXProperty, value);
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		[Description("Gets or sets grid size in Z dimension (Data array rows). This is a dependency property.")]
		public int SizeZ
		{
			get
			{
				return (int)GetValue(SizeZProperty);
			}
			set
			{
				SetValue(SizeZProperty, value);
			}
		}

		/// <summary>
		/// All setup is in Construct. The constructor only forwards the owner view and the three
		/// axis bindings to the base.
		/// </summary>
		public SurfaceSeries3DBase(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
		{
		}

		protected override void Construct()
		{
			// The base part is built first, then the sub-objects that later callbacks and
			// SetSubNodeOwners expect to be non-null: palette, wireframe style, offset, title and
			// bitmap fill.
			base.Construct();
			CreatePalette();
			Init_LineStyleWireframe();
			CreateWireframeOffset();
			CreateTitle();
			m_bitmapFill = new BitmapFill3D(this);
			m_mouseHighlight = MouseOverHighlight.None;
			// Pushes the None highlight into the dependency property so the property and
			// m_mouseHighlight agree.
			SetCurrentValue(MouseHighlightProperty, m_mouseHighlight);
		}

		/// <summary>
		/// Returns the title text colour.
		/// </summary>
		internal override System.Drawing.Color WOB()
		{
			return m_title.m_color;
		}

		protected override void CreateMaterial()
		{
			base.CreateMaterial();
			// After the base material is made, its specular colour is set to a dark grey of (10,
			// 10, 10).
			m_material.SetSpecularColorDirect(System.Drawing.Color.FromArgb(10, 10, 10));
		}

		protected virtual void CreatePalette()
		{
			m_palette = new ValueRangePalette(this);
			// This re-enters ContourPaletteChanged, which returns at once because m_palette
			// already holds this instance.
			SetCurrentValue(ContourPaletteProperty, m_palette);
		}

		private void Init_LineStyleWireframe()
		{
			// The default wireframe is black. SetCurrentValue re-enters WireframeLineStyleChanged,
			// which sees the same instance and returns.
			m_lineStyleWireframe = new LineStyle3D(this);
			m_lineStyleWireframe.m_color = System.Drawing.Color.Black;
			SetCurrentValue(WireframeLineStyleProperty, m_lineStyleWireframe);
		}

		protected virtual void CreateWireframeOffset()
		{
			// Default shift is 0.1 on Y only. EPB and BuildContourLines add this offset to every
			// wireframe, dot and contour vertex.
			m_wireframeOffset = new PointFloatXYZ(this, 0, 0.1F, 0);
			SetCurrentValue(WireframeOffsetProperty, m_wireframeOffset);
		}

		/// <summary>
		/// Builds a hidden, black, unshadowed title in a 10 pt generic sans-serif font. Each field
		/// is then pushed into its dependency property so the property values and fields agree.
		/// </summary>
		protected virtual void CreateTitle()
		{
			m_title = new SeriesTitle3D(this);
			m_title.m_bVisible = false;
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10.0, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Black;
			m_title.m_strTitleText = global::A.DK.B(13089);
			// The new font is bound to the title before the title itself is published through
			// TitleProperty.
			m_title.m_font.SetSubNodeOwners(m_title);
			m_title.SetCurrentValue(TitleBase.VisibleProperty, m_title.m_bVisible);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
			m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_title.m_color));
			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
			SetCurrentValue(TitleProperty, m_title);
		}

		~SurfaceSeries3DBase()
		{
			// The finalizer runs the same Dispose path as an explicit call.
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			// All three kinds are released: vertex buffers (QL and WL), the index buffer RL, and
			// the SL reference.
			DisposeStaticBuffers(true, true, true);
			if (m_bitmapFill != null)
			{
				m_bitmapFill.Dispose();
				m_bitmapFill = null;
			}
		}

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			base.OnDeserialized(context);
			// Serialization does not restore owner links, so they are rebuilt over the whole
			// sub-object tree after deserializing.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Used by WireframeLineStyleChanged. A non-null style is bound to this series as owner,
		/// and null is replaced by the default style.
		/// </summary>
		private void SetWireframeLineStyle(LineStyle3D lineStyle)
		{
			m_lineStyleWireframe = lineStyle;
			if (m_lineStyleWireframe != null)
			{
				m_lineStyleWireframe.SetSubNodeOwners(this);
			}
			else
			{
				Init_LineStyleWireframe();
			}
		}

		private void SetWireframeOffset(PointFloatXYZ offset)
		{
			m_wireframeOffset = offset;
			if (m_wireframeOffset != null)
			{
				m_wireframeOffset.SetSubNodeOwners(this);
			}
			else
			{
				CreateWireframeOffset();
			}
		}

		/// <summary>
		/// Whichever palette ends up stored, SHD is called on it, including a freshly created
		/// default.
		/// </summary>
		private void SetContourPalette(ValueRangePalette palette)
		{
			m_palette = palette;
			if (m_palette != null)
			{
				m_palette.SetSubNodeOwners(this);
			}
			else
			{
				CreatePalette();
			}
			m_palette.SHD();
		}

		private void SetTitle(SeriesTitle3D title)
		{
			m_title = title;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
			else
			{
				CreateTitle();
			}
		}

		/// <summary>
		/// Returns false without writing when either index is outside the cached sizes. Otherwise
		/// it overwrites X, Y, Z and Color of one point without marking anything for rebuild.
		/// </summary>
		public bool SetDataValue(int columnIndex, int rowIndex, double x, double y, double z, Color color)
		{
			if (columnIndex < 0 || columnIndex >= m_iSizeX)
			{
				return false;
			}
			if (rowIndex < 0 || rowIndex >= m_iSizeZ)
			{
				return false;
			}
			m_data[columnIndex, rowIndex].X = x;
			m_data[columnIndex, rowIndex].Y = y;
			m_data[columnIndex, rowIndex].Z = z;
			m_data[columnIndex, rowIndex].Color = color;
			return true;
		}

		/// <summary>
		/// An out-of-range column or row gives 0.0, which cannot be told apart from a stored 0.0.
		/// GetDataYValue and GetDataZValue behave the same way.
		/// </summary>
		public double GetDataXValue(int columnIndex, int rowIndex)
		{
			if (columnIndex < 0 || columnIndex >= m_iSizeX)
			{
				return 0.0;
			}
			if (rowIndex < 0 || rowIndex >= m_iSizeZ)
			{
				return 0.0;
			}
			return m_data[columnIndex, rowIndex].X;
		}

		public double GetDataYValue(int columnIndex, int rowIndex)
		{
			if (columnIndex < 0 || columnIndex >= m_iSizeX)
			{
				return 0.0;
			}
			if (rowIndex < 0 || rowIndex >= m_iSizeZ)
			{
				return 0.0;
			}
			return m_data[columnIndex, rowIndex].Y;
		}

		public double GetDataZValue(int columnIndex, int rowIndex)
		{
			if (columnIndex < 0 || columnIndex >= m_iSizeX)
			{
				return 0.0;
			}
			if (rowIndex < 0 || rowIndex >= m_iSizeZ)
			{
				return 0.0;
			}
			return m_data[columnIndex, rowIndex].Z;
		}

		/// <summary>
		/// Out-of-range indices give opaque black instead of throwing.
		/// </summary>
		public Color GetDataColor(int columnIndex, int rowIndex)
		{
			if (columnIndex < 0 || columnIndex >= m_iSizeX)
			{
				return System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			}
			if (rowIndex < 0 || rowIndex >= m_iSizeZ)
			{
				return System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			}
			return m_data[columnIndex, rowIndex].Color;
		}

		/// <summary>
		/// Only Y and Color are reset, to m_dInitialValue and the base colour; X and Z stay as they
		/// were. With no array, only the notification runs.
		/// </summary>
		public override void Clear()
		{
			if (m_data != null)
			{
				// The row count is read only when there are columns, so an empty first dimension
				// leaves both loops with nothing to do.
				int rowCount = 0;
				int columnCount = m_data.GetLength(0);
				if (columnCount > 0)
				{
					rowCount = m_data.GetLength(1);
				}
				Color color = ConversionRoutines.A(m_baseColor);
				for (int row = 0; row < rowCount; row++)
				{
					for (int column = 0; column < columnCount; column++)
					{
						m_data[column, row].Y = m_dInitialValue;
						m_data[column, row].Color = color;
					}
				}
			}
			SD = true;
			// Flag 0 is passed here. ChildPropertyChanged still ORs in 32 and 64 before forwarding
			// to the owner view.
			ChildPropertyChanged(this, this, 0u, "");
		}

		/// <summary>
		/// Marks min/max for recalculation and drops vertex buffers only; index buffers and SL stay
		/// available for reuse.
		/// </summary>
		internal override void XOB()
		{
			SD = true;
			m_bMinMaxCalculated = false;
			DisposeStaticBuffers(true, false, false);
		}

		internal override void YOB()
		{
			base.YOB();
			// The base handling runs first, then CH is cleared.
			CH = null;
		}

		internal void PWB()
		{
			// Skips the call when no palette exists yet.
			if (m_palette != null)
			{
				m_palette.SHD();
			}
		}

		/// <summary>
		/// Raised only when the traced cell differs from the one captured at the start of the last
		/// LOB call.
		/// </summary>
		[Description("Mouse has been moved to over different surface series cell.")]
		public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;

		/// <summary>
		/// Every point gets Y = m_dInitialValue and the base colour; X and Z keep the struct
		/// default of 0. The sizes are cached before the property updates, so the change callbacks
		/// triggered here find nothing to do.
		/// </summary>
		public virtual void CreateNewDataArray(int sizeX, int sizeZ)
		{
			m_data = new SurfacePoint[sizeX, sizeZ];
			System.Windows.Media.Color color = ConversionRoutines.A(m_baseColor);
			for (int i = 0; i < sizeZ; i++)
			{
				for (int j = 0; j < sizeX; j++)
				{
					m_data[j, i].Y = m_dInitialValue;
					m_data[j, i].Color = color;
				}
			}
			m_iSizeX = sizeX;
			m_iSizeZ = sizeZ;
			// DataChanged returns at once because m_data already holds this array, and the size
			// callbacks see sizes equal to the cached ones.
			SetCurrentValue(DataProperty, m_data);
			SetCurrentValue(SizeXProperty, m_iSizeX);
			SetCurrentValue(SizeZProperty, m_iSizeZ);
			m_bMinMaxCalculated = false;
			SD = true;
		}

		/// <summary>
		/// Keeps the overlapping top-left block. For example, going from 4×3 to 2×5 copies 2
		/// columns × 3 rows. Every other point of the new array gets InitialValue, and every point,
		/// copied or not, gets the base colour.
		/// </summary>
		private void ResizeDataArray(int newSizeX, int newSizeZ)
		{
			int oldSizeX = 0;
			int oldSizeZ = 0;
			if (m_data != null)
			{
				oldSizeX = m_data.GetLength(0);
				oldSizeZ = m_data.GetLength(1);
			}
			if (newSizeX != oldSizeX || newSizeZ != oldSizeZ)
			{
				// A scratch copy is needed because CreateNewDataArray replaces m_data before the
				// old values are written back.
				SurfacePoint[,] oldData = new SurfacePoint[oldSizeX, oldSizeZ];
				int copyRows = newSizeZ;
				if (oldSizeZ < copyRows)
				{
					copyRows = oldSizeZ;
				}
				int copyColumns = newSizeX;
				if (oldSizeX < copyColumns)
				{
					copyColumns = oldSizeX;
				}
				for (int row = 0; row < copyRows; row++)
				{
					for (int column = 0; column < copyColumns; column++)
					{
						oldData[column, row].X = m_data[column, row].X;
						oldData[column, row].Y = m_data[column, row].Y;
						oldData[column, row].Z = m_data[column, row].Z;
					}
				}
				CreateNewDataArray(newSizeX, newSizeZ);
				for (int row = 0; row < copyRows; row++)
				{
					for (int column = 0; column < copyColumns; column++)
					{
						// Only Y is carried over for every series type; X and Z are restored only
						// for the two types checked below.
						m_data[column, row].Y = oldData[column, row].Y;
					}
				}
				if (this is SurfaceMeshSeries3D || this is WaterfallSeries3D)
				{
					for (int row = 0; row < copyRows; row++)
					{
						for (int column = 0; column < copyColumns; column++)
						{
							m_data[column, row].X = oldData[column, row].X;
							m_data[column, row].Z = oldData[column, row].Z;
						}
					}
				}
				// CreateNewDataArray already published this array, so DataChanged returns early
				// here.
				SetCurrentValue(DataProperty, m_data);
			}
		}

		/// <summary>
		/// Negative sizes become 0. The array is created or resized, and the owner is notified with
		/// flag 32 only when either dimension actually changed.
		/// </summary>
		public void SetSize(int sizeX, int sizeZ)
		{
			if (sizeX < 0)
			{
				sizeX = 0;
			}
			if (sizeZ < 0)
			{
				sizeZ = 0;
			}
			int oldSizeX = m_iSizeX;
			int oldSizeZ = m_iSizeZ;
			if (m_data == null)
			{
				CreateNewDataArray(sizeX, sizeZ);
			}
			else
			{
				ResizeDataArray(sizeX, sizeZ);
			}
			if (m_data != null)
			{
				m_iSizeX = m_data.GetLength(0);
				m_iSizeZ = m_data.GetLength(1);
			}
			// Republishes m_data even when nothing changed; DataChanged returns because the
			// instance is the same.
			SetCurrentValue(DataProperty, m_data);
			if (m_iSizeX != oldSizeX || m_iSizeZ != oldSizeZ)
			{
				SD = true;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}

		/// <summary>
		/// When true, EPB builds wireframe line geometry into OL.
		/// </summary>
		internal virtual bool IPB()
		{
			return false;
		}

		/// <summary>
		/// When true, EPB collects per-point colours and uses them for wireframe and dot vertices
		/// instead of the wireframe line colour.
		/// </summary>
		internal virtual bool JPB()
		{
			return false;
		}

		/// <summary>
		/// When true, EPB builds one dot per grid point into OL, replacing any wireframe built just
		/// before.
		/// </summary>
		internal virtual bool KPB()
		{
			return false;
		}

		/// <summary>
		/// When true, EPB builds fill geometry even when the fill style is None.
		/// </summary>
		internal virtual bool LPB()
		{
			return false;
		}

		/// <summary>
		/// When true, EPB calls BuildContourLines after the fill and wireframe steps.
		/// </summary>
		internal virtual bool MPB()
		{
			return false;
		}

		/// <summary>
		/// BuildContourLines colours each contour from its palette step only when both this and MPB
		/// return true.
		/// </summary>
		internal virtual bool NPB()
		{
			return false;
		}

		/// <summary>
		/// When true, EPB may build GPU buffers and compute lighting through the indexed XF.I path,
		/// subject to CheckSurfaceSizeForGPU.
		/// </summary>
		internal virtual bool OPB()
		{
			return false;
		}

		/// <summary>
		/// Each flag selects one group. The surface cache is only dropped, not disposed, and every
		/// released reference is set to null, so calling this again is harmless.
		/// </summary>
		protected void DisposeStaticBuffers(bool disposeVertexBuffers, bool disposeIndexBuffers, bool disposeSurfaceCache)
		{
			if (disposeVertexBuffers)
			{
				if (QL != null)
				{
					QL.Dispose();
					QL = null;
				}
				if (WL != null)
				{
					WL.Dispose();
					WL = null;
				}
			}
			if (disposeIndexBuffers && RL != null)
			{
				RL.Dispose();
				RL = null;
			}
			if (disposeSurfaceCache && SL != null)
			{
				SL = null;
			}
		}

		/// <summary>
		/// Public entry point that rebuilds all rendering geometry from the current data at once.
		/// </summary>
		public void RefreshRenderingData()
		{
			EPB();
		}

		/// <summary>
		/// Returns without changes when there is no owner view, no B, or no renderer. It clears NL,
		/// OL and PL before the data check, so a null m_data leaves the series with no geometry.
		/// </summary>
		internal virtual void EPB()
		{
			View3D view3D = A;
			if (view3D == null || B == null || B.m_rd == null)
			{
				return;
			}
			OL = null;
			NL = null;
			PL = null;
			if (m_data == null)
			{
				return;
			}
			int threadCount = B.HWC();
			bool useThreadPool = B.m_renderOptions.m_bUseThreadPool;
			int columnCount = 0;
			int rowCount = 0;
			// SBC is called when any of AJ, ZI or EL is missing; EL is read later for the
			// reversed-axis shading choice.
			if (AJ == null || ZI == null || EL == null)
			{
				SBC();
			}
			columnCount = m_data.GetLength(0);
			rowCount = m_data.GetLength(1);
			// For a 3-column by 4-row grid this gives 2×3 cells, 12 vertices and 12 triangles, two
			// per cell.
			int cellColumns = columnCount - 1;
			int cellRows = rowCount - 1;
			int vertexCount = columnCount * rowCount;
			int triangleCount = cellColumns * cellRows * 2;
			// A grid with fewer than two columns or two rows has no cells, so no geometry is
			// built.
			if (cellColumns <= 0 || cellRows <= 0)
			{
				NL = null;
				SD = false;
				return;
			}
			// When the GPU path is not taken, geometry goes through XF.G and no static buffers are
			// created.
			bool useGpuBuffers = OPB() && CheckSurfaceSizeForGPU(columnCount, rowCount);
			bool createStaticBuffers = useGpuBuffers;
			ushort[] cachedShortIndices = null;
			uint[] cachedIndices = null;
			if (SL != null)
			{
				cachedShortIndices = SL.G;
				cachedIndices = SL.H;
			}
			// Cached indices are reused only if the grid size matches the sizes stored in TL and
			// UL, the index buffer is still alive, and the GPU path is in use. Otherwise every
			// static buffer is released so nothing stale is drawn.
			bool reuseIndices = SL != null && TL == m_iSizeX && UL == m_iSizeZ && RL != null && !RL.IsDisposed && useGpuBuffers;
			if (!reuseIndices)
			{
				DisposeStaticBuffers(true, true, true);
			}
			int[] pointColors = null;
			bool wireframeFromPointColors = JPB();
			bool forceFillGeometry = LPB();
			// The result is not used here.
			NPB();
			// Colours are stored row by row, so the colour of point (column, row) sits at row *
			// columnCount + column. Wireframe and dot vertices use the same formula.
			if (m_fillStyle == SurfaceFillStyle.FromSurfacePoints || wireframeFromPointColors)
			{
				pointColors = new int[vertexCount];
				int colorIndex = 0;
				for (int row = 0; row < rowCount; row++)
				{
					for (int column = 0; column < columnCount; column++)
					{
						SurfacePoint surfacePoint = m_data[column, row];
						pointColors[colorIndex] = ConversionRoutines.ToArgb(surfacePoint.Color);
						colorIndex++;
					}
				}
			}
			// Fill geometry is also built when mouse interaction is on, because FPB hit-tests
			// these triangles.
			bool buildFill = m_fillStyle != SurfaceFillStyle.None || forceFillGeometry || m_bMouseInteraction;
			SharpDX.Vector3[][] positions = view3D.EAC(m_data, this);
			if (buildFill)
			{
				NL = new A.DJ();
				bool textured = false;
				NL.A = global::A.EI.A;
				// Bitmap fill uses textured vertices in F and leaves B null; every other style
				// uses coloured vertices in B.
				if (m_fillStyle == SurfaceFillStyle.Bitmap)
				{
					NL.B = null;
					NL.F = new A.TexturedVertex[vertexCount];
					NL.A = global::A.EI.B;
					textured = true;
				}
				else
				{
					NL.F = null;
					NL.B = new A.EE[vertexCount];
					// These styles start every vertex at the base colour. Only FromSurfacePoints
					// overwrites it per vertex below.
					if (m_fillStyle == SurfaceFillStyle.Paletted || m_fillStyle == SurfaceFillStyle.None || m_fillStyle == SurfaceFillStyle.Toned)
					{
						int baseArgb = m_baseColor.ToArgb();
						if (!textured)
						{
							for (int k = 0; k < vertexCount; k++)
							{
								NL.B[k].G = baseArgb;
							}
						}
					}
				}
				bool colorsFromPoints = m_fillStyle == SurfaceFillStyle.FromSurfacePoints;
				int vertexIndex = 0;
				if (textured)
				{
					// Texture coordinates run from 0 to 1 unless the renderer's CC check holds. In
					// that case the limits come from the bitmap's width and height via
					// GetSmallestPowerOfTwoDimensionsBiggerThan.
					float maxU = 1f;
					float maxV = 1f;
					if (B.m_rd.CC())
					{
						Arction.Wpf.Charting.Views.View3D.TextureUtils.GetSmallestPowerOfTwoDimensionsBiggerThan(m_bitmapFill.m_image.Width, m_bitmapFill.m_image.Height, out maxU, out maxV);
					}
					// With 5 columns and maxU = 1, stepU is 0.25, so columns get U = 0, 0.25, 0.5,
					// 0.75 and 1.
					float stepU = maxU / (columnCount - 1);
					float stepV = maxV / (rowCount - 1);
					bool mirrorHorizontal = m_bitmapFill.m_bMirrorHorizontal;
					bool mirrorVertical = m_bitmapFill.m_bMirrorVertical;
					// Horizontal mirroring runs U from maxU down to 0. Without vertical mirroring,
					// V runs from maxV at row 0 down to 0, and vertical mirroring makes V grow
					// with the row instead.
					if (mirrorHorizontal && mirrorVertical)
					{
						for (int row = 0; row < rowCount; row++)
						{
							for (int column = 0; column < columnCount; column++)
							{
								NL.F[vertexIndex].B = positions[column][row];
								NL.F[vertexIndex].F.X = maxU - column * stepU;
								NL.F[vertexIndex].F.Y = row * stepV;
								vertexIndex++;
							}
						}
					}
					else if (mirrorHorizontal && !mirrorVertical)
					{
						for (int row = 0; row < rowCount; row++)
						{
							for (int column = 0; column < columnCount; column++)
							{
								NL.F[vertexIndex].B = positions[column][row];
								NL.F[vertexIndex].F.X = maxU - column * stepU;
								NL.F[vertexIndex].F.Y = maxV - row * stepV;
								vertexIndex++;
							}
						}
					}
					else if (!mirrorHorizontal && mirrorVertical)
					{
						for (int row = 0; row < rowCount; row++)
						{
							for (int column = 0; column < columnCount; column++)
							{
								NL.F[vertexIndex].B = positions[column][row];
								NL.F[vertexIndex].F.X = column * stepU;
								NL.F[vertexIndex].F.Y = row * stepV;
								vertexIndex++;
							}
						}
					}
					else
					{
						for (int row = 0; row < rowCount; row++)
						{
							for (int column = 0; column < columnCount; column++)
							{
								NL.F[vertexIndex].B = positions[column][row];
								NL.F[vertexIndex].F.X = column * stepU;
								NL.F[vertexIndex].F.Y = maxV - row * stepV;
								vertexIndex++;
							}
						}
					}
				}
				else
				{
					// Positions are laid out in the same row-major order as the colour array, so
					// pointColors[vertexIndex] is the colour of this vertex.
					for (int row = 0; row < rowCount; row++)
					{
						for (int column = 0; column < columnCount; column++)
						{
							NL.B[vertexIndex].C = positions[column][row];
							if (colorsFromPoints)
							{
								NL.B[vertexIndex].G = pointColors[vertexIndex];
							}
							vertexIndex++;
						}
					}
				}
				// Each cell (column c, row r) gets two triangles. The first uses vertices
				// r*cols+c, r*cols+c+1 and (r+1)*cols+c; the second uses (r+1)*cols+c, r*cols+c+1
				// and (r+1)*cols+c+1. With 3 columns, cell (0,0) gives 0,1,3,3,1,4.
				if (!reuseIndices)
				{
					int indexCount = triangleCount * 3;
					uint[] indices = new uint[indexCount];
					// If the index count exceeds the renderer's OE limit, a PerformanceWarning is
					// reported. Building continues anyway.
					if (indexCount > B.m_rd.OE())
					{
						B.ZYC(ErrorType.PerformanceWarning, this, string.Format(global::A.DK.B(5330), indexCount, B.m_rd.OE()), "", false);
					}
					int index = 0;
					for (int row = 0; row < cellRows; row++)
					{
						for (int column = 0; column < cellColumns; column++)
						{
							indices[index] = (uint)(row * columnCount + column);
							indices[index + 1] = (uint)(row * columnCount + column + 1);
							indices[index + 2] = (uint)((row + 1) * columnCount + column);
							indices[index + 3] = indices[index + 2];
							indices[index + 4] = indices[index + 1];
							indices[index + 5] = (uint)((row + 1) * columnCount + column + 1);
							index += 6;
						}
					}
					// Indices stay 32-bit in H when NE reports WI.B. Otherwise XF.T converts them
					// into the 16-bit array G.
					if (B.m_rd.NE() == global::A.WI.B)
					{
						NL.H = indices;
					}
					else
					{
						NL.G = XF.T(indices);
					}
					// Records the grid size these indices were built for, which the next reuse
					// check compares against.
					TL = m_iSizeX;
					UL = m_iSizeZ;
				}
				else
				{
					// Both cached forms are copied; one of them may be null depending on the index
					// width chosen when they were built.
					NL.G = cachedShortIndices;
					NL.H = cachedIndices;
				}
				// The two conditions cancel each other out. A back-lit primary side combined with
				// a reversed axis gives normal shading.
				bool bReverseShading = !m_bPrimarySurfaceSideLit;
				if (EL.m_bReversed)
				{
					bReverseShading = !bReverseShading;
				}
				// On the GPU path, lighting is computed per indexed triangle. If the indices are
				// 16-bit, they are first widened with XF.U.
				if (!m_bSuppressLighting)
				{
					if (useGpuBuffers)
					{
						uint[] lightingIndices = NL.H;
						if (B.m_rd.NE() == global::A.WI.A)
						{
							lightingIndices = XF.U(NL.G);
						}
						if (textured)
						{
							XF.I(NL.F, lightingIndices, bReverseShading, threadCount, useThreadPool);
						}
						else
						{
							XF.I(NL.B, lightingIndices, bReverseShading, threadCount, useThreadPool);
						}
					}
				}
				// On the non-GPU path, NL is replaced by the result of XF.G, and lighting goes
				// through the non-indexed XF.P or XF.O only when OPB is false.
				if (!useGpuBuffers)
				{
					NL = XF.G(NL);
					if (!OPB() && !m_bSuppressLighting)
					{
						if (textured)
						{
							XF.P(NL.F, bReverseShading);
						}
						else
						{
							XF.O(NL.B, bReverseShading);
						}
					}
				}
				// SL keeps this geometry for index reuse and for FPB hit testing, even after NL is
				// cleared below.
				SL = NL;
				// Index buffer creation is skipped when RL is being reused. VL records whether the
				// vertices are textured.
				if (createStaticBuffers)
				{
					QL = B.m_rd.PK(QL, NL, false);
					if (!reuseIndices)
					{
						RL = B.m_rd.QK(RL, NL, false);
					}
					if (NL.A == global::A.EI.B)
					{
						VL = global::A.EI.B;
					}
					else
					{
						VL = global::A.EI.A;
					}
					// Once the data is held in static buffers, NL is cleared, so FPB falls back to
					// SL for hit testing.
					NL = null;
				}
			}
			if (IPB())
			{
				int wireframeArgb = m_lineStyleWireframe.m_color.ToArgb();
				SharpDX.Vector3 offset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
				// Drawing the wireframe through the surface means no offset; otherwise the
				// configured offset lifts every line vertex.
				if (m_bDrawWireframeThrough)
				{
					offset = new SharpDX.Vector3(0f, 0f, 0f);
				}
				// Lines wider than 1 or with a non-solid pattern are stored as plain positions in
				// J, with the line style carried in I. Thin solid lines use coloured vertices in C
				// instead.
				if (m_lineStyleWireframe.m_fWidth > 1f || m_lineStyleWireframe.m_enumPattern != LinePattern.Solid)
				{
					OL = new A.DJ();
					OL.A = global::A.EI.G;
					OL.I = m_lineStyleWireframe;
					// Each row has columnCount-1 segments and each column has rowCount-1. For 3
					// columns × 4 rows this is 4×2 + 3×3 = 17 segments, so 34 vertices. All
					// segments along rows come first, then all segments along columns.
					int segmentCount = rowCount * (columnCount - 1) + columnCount * (rowCount - 1);
					OL.J = new SharpDX.Vector3[segmentCount * 2];
					int lineIndex = 0;
					for (int row = 0; row < rowCount; row++)
					{
						for (int column = 1; column < columnCount; column++)
						{
							OL.J[lineIndex] = positions[column - 1][row];
							OL.J[lineIndex].X += offset.X;
							OL.J[lineIndex].Y += offset.Y;
							OL.J[lineIndex].Z += offset.Z;
							OL.J[lineIndex + 1] = positions[column][row];
							OL.J[lineIndex + 1].X += offset.X;
							OL.J[lineIndex + 1].Y += offset.Y;
							OL.J[lineIndex + 1].Z += offset.Z;
							lineIndex += 2;
						}
					}
					for (int column = 0; column < columnCount; column++)
					{
						for (int row = 1; row < rowCount; row++)
						{
							OL.J[lineIndex] = positions[column][row - 1];
							OL.J[lineIndex].X += offset.X;
							OL.J[lineIndex].Y += offset.Y;
							OL.J[lineIndex].Z += offset.Z;
							OL.J[lineIndex + 1] = positions[column][row];
							OL.J[lineIndex + 1].X += offset.X;
							OL.J[lineIndex + 1].Y += offset.Y;
							OL.J[lineIndex + 1].Z += offset.Z;
							lineIndex += 2;
						}
					}
				}
				else
				{
					OL = new A.DJ();
					OL.A = global::A.EI.C;
					int segmentCount = rowCount * (columnCount - 1) + columnCount * (rowCount - 1);
					OL.C = new A.BE[segmentCount * 2];
					int lineIndex = 0;
					for (int row = 0; row < rowCount; row++)
					{
						for (int column = 1; column < columnCount; column++)
						{
							SharpDX.Vector3 start = positions[column - 1][row];
							OL.C[lineIndex].C = start.X + offset.X;
							OL.C[lineIndex].F = start.Y + offset.Y;
							OL.C[lineIndex].G = start.Z + offset.Z;
							// With per-point colours, each end of a segment takes the colour of
							// its own grid point, so lines shade between neighbouring point
							// colours.
							if (wireframeFromPointColors)
							{
								OL.C[lineIndex].H = pointColors[row * columnCount + column - 1];
							}
							else
							{
								OL.C[lineIndex].H = wireframeArgb;
							}
							SharpDX.Vector3 end = positions[column][row];
							OL.C[lineIndex + 1].C = end.X + offset.X;
							OL.C[lineIndex + 1].F = end.Y + offset.Y;
							OL.C[lineIndex + 1].G = end.Z + offset.Z;
							if (wireframeFromPointColors)
							{
								OL.C[lineIndex + 1].H = pointColors[row * columnCount + column];
							}
							else
							{
								OL.C[lineIndex + 1].H = wireframeArgb;
							}
							lineIndex += 2;
						}
					}
					for (int column = 0; column < columnCount; column++)
					{
						for (int row = 1; row < rowCount; row++)
						{
							SharpDX.Vector3 start = positions[column][row - 1];
							OL.C[lineIndex].C = start.X + offset.X;
							OL.C[lineIndex].F = start.Y + offset.Y;
							OL.C[lineIndex].G = start.Z + offset.Z;
							if (wireframeFromPointColors)
							{
								// A vertical segment starts at the point one row above, so its
								// start colour comes from row (row-1).
								OL.C[lineIndex].H = pointColors[(row - 1) * columnCount + column];
							}
							else
							{
								OL.C[lineIndex].H = wireframeArgb;
							}
							SharpDX.Vector3 end = positions[column][row];
							OL.C[lineIndex + 1].C = end.X + offset.X;
							OL.C[lineIndex + 1].F = end.Y + offset.Y;
							OL.C[lineIndex + 1].G = end.Z + offset.Z;
							if (wireframeFromPointColors)
							{
								OL.C[lineIndex + 1].H = pointColors[row * columnCount + column];
							}
							else
							{
								OL.C[lineIndex + 1].H = wireframeArgb;
							}
							lineIndex += 2;
						}
					}
				}
			}
			// This replaces OL, so when both IPB and KPB are true only the dots remain. Dots use
			// the wireframe colour and offset but ignore m_bDrawWireframeThrough.
			if (KPB())
			{
				int dotArgb = m_lineStyleWireframe.m_color.ToArgb();
				SharpDX.Vector3 dotOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
				OL = new A.DJ();
				OL.A = global::A.EI.I;
				int dotCount = rowCount * columnCount;
				OL.C = new A.BE[dotCount];
				int dotIndex = 0;
				for (int row = 0; row < rowCount; row++)
				{
					for (int column = 0; column < columnCount; column++)
					{
						SharpDX.Vector3 position = positions[column][row];
						OL.C[dotIndex].C = position.X + dotOffset.X;
						OL.C[dotIndex].F = position.Y + dotOffset.Y;
						OL.C[dotIndex].G = position.Z + dotOffset.Z;
						if (wireframeFromPointColors)
						{
							OL.C[dotIndex].H = pointColors[row * columnCount + column];
						}
						else
						{
							OL.C[dotIndex].H = dotArgb;
						}
						dotIndex++;
					}
				}
			}
			// Contour lines are built from the same transformed positions as the fill.
			if (MPB())
			{
				BuildContourLines(positions, rowCount, columnCount);
			}
			// Cleared after all geometry has been rebuilt; the early exit for a too-small grid
			// clears it too.
			SD = false;
		}

		/// <summary>
		/// Builds one entry in PL for each palette step, in the order of the palette's step list,
		/// each holding the iso-lines at that step's m_dMaxValue.
		/// </summary>
		private void BuildContourLines(SharpDX.Vector3[][] positions, int rowCount, int columnCount)
		{
			int stepCount = m_palette.BJB.Count;
			PL = new A.DJ[stepCount];
			int stepIndex = 0;
			int lineArgb = 0;
			bool contoursEnabled = MPB();
			bool colorFromPalette = NPB();
			// Grid points are passed to A.PJ as (X, Z, Y), with height third. The tracer's 2D
			// output is then mapped back with its first coordinate to X and its second to Z.
			A.PJ[,] grid = new A.PJ[columnCount, rowCount];
			for (int column = 0; column < columnCount; column++)
			{
				for (int row = 0; row < rowCount; row++)
				{
					grid[column, row] = new A.PJ(positions[column][row].X, positions[column][row].Z, positions[column][row].Y);
				}
			}
			foreach (PaletteStep step in m_palette.BJB)
			{
				// Palette colours are used only when both MPB and NPB return true; otherwise every
				// level uses ContourLineColor.
				if (colorFromPalette && contoursEnabled)
				{
					lineArgb = step.m_color.ToArgb();
				}
				else
				{
					lineArgb = m_colorContourLine.ToArgb();
				}
				A.RJ tracer = new A.RJ();
				float level = (float)step.m_dMaxValue;
				// A fresh tracer is made for every level, and each traced polyline is lifted to
				// the plane Y = level.
				System.Collections.Generic.List<PointDouble2D[]> polylines = tracer.L(step.m_dMaxValue, grid);
				System.Collections.Generic.List<SharpDX.Vector3[]> lines = new System.Collections.Generic.List<SharpDX.Vector3[]>(polylines.Count);
				foreach (PointDouble2D[] polyline in polylines)
				{
					int pointCount = polyline.Length;
					SharpDX.Vector3[] line = new SharpDX.Vector3[pointCount];
					for (int k = 0; k < pointCount; k++)
					{
						line[k].X = (float)polyline[k].X;
						line[k].Y = level;
						line[k].Z = (float)polyline[k].Y;
					}
					lines.Add(line);
				}
				// A polyline of n points gives n-1 segments, and one-point polylines add none. For
				// example, polylines of 4 and 1 points give 3 segments, so 6 vertices.
				int segmentCount = 0;
				foreach (SharpDX.Vector3[] line in lines)
				{
					int pointCount = line.Length;
					if (pointCount > 1)
					{
						segmentCount += pointCount - 1;
					}
				}
				// Thin contours use per-vertex colour in C. Wider contours store positions in J
				// and carry colour and width in a LineStyle.
				if (m_dContourLineWidth <= 1.0)
				{
					PL[stepIndex] = new A.DJ();
					PL[stepIndex].C = new A.BE[segmentCount * 2];
					PL[stepIndex].A = global::A.EI.C;
					int vertexIndex = 0;
					SharpDX.Vector3 offset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
					foreach (SharpDX.Vector3[] line in lines)
					{
						int pointCount = line.Length;
						if (pointCount <= 1)
						{
							continue;
						}
						for (int l = 1; l < pointCount; l++)
						{
							SharpDX.Vector3 start = line[l - 1];
							SharpDX.Vector3 end = line[l];
							PL[stepIndex].C[vertexIndex].C = start.X + offset.X;
							PL[stepIndex].C[vertexIndex].F = start.Y + offset.Y;
							PL[stepIndex].C[vertexIndex].G = start.Z + offset.Z;
							PL[stepIndex].C[vertexIndex].H = lineArgb;
							vertexIndex++;
							PL[stepIndex].C[vertexIndex].C = end.X + offset.X;
							PL[stepIndex].C[vertexIndex].F = end.Y + offset.Y;
							PL[stepIndex].C[vertexIndex].G = end.Z + offset.Z;
							PL[stepIndex].C[vertexIndex].H = lineArgb;
							vertexIndex++;
						}
					}
				}
				else
				{
					PL[stepIndex] = new A.DJ();
					PL[stepIndex].J = new SharpDX.Vector3[segmentCount * 2];
					PL[stepIndex].A = global::A.EI.G;
					LineStyle lineStyle = new LineStyle(null);
					lineStyle.m_color = System.Drawing.Color.FromArgb(lineArgb);
					lineStyle.m_fWidth = (float)m_dContourLineWidth;
					PL[stepIndex].I = lineStyle;
					int vertexIndex = 0;
					SharpDX.Vector3 offset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
					foreach (SharpDX.Vector3[] line in lines)
					{
						int pointCount = line.Length;
						if (pointCount <= 1)
						{
							continue;
						}
						for (int m = 1; m < pointCount; m++)
						{
							SharpDX.Vector3 start = line[m - 1];
							SharpDX.Vector3 end = line[m];
							PL[stepIndex].J[vertexIndex].X = start.X + offset.X;
							PL[stepIndex].J[vertexIndex].Y = start.Y + offset.Y;
							PL[stepIndex].J[vertexIndex].Z = start.Z + offset.Z;
							vertexIndex++;
							PL[stepIndex].J[vertexIndex].X = end.X + offset.X;
							PL[stepIndex].J[vertexIndex].Y = end.Y + offset.Y;
							PL[stepIndex].J[vertexIndex].Z = end.Z + offset.Z;
							vertexIndex++;
						}
					}
				}
				stepIndex++;
			}
		}

		/// <summary>
		/// Flag 4096 makes the palette call SHD first. Flags 32 and 64 are always added before the
		/// change is passed up to the owner view, so every child change reaches the view with both
		/// bits set.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if ((flags & 4096u) == 4096)
			{
				m_palette.SHD();
			}
			flags |= 32u;
			flags |= 64u;
			if (this.A != null)
			{
				this.A.SDC(this, source, flags, param);
			}
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// Results are ORed together, so the method returns true if any sub-object reported
			// true. The bitmap fill is the only sub-object checked for null.
			bool result = base.SetSubNodeOwners(ownerNode);
			result |= m_palette.SetSubNodeOwners(this);
			result |= m_lineStyleWireframe.SetSubNodeOwners(this);
			result |= m_wireframeOffset.SetSubNodeOwners(this);
			result |= m_title.SetSubNodeOwners(this);
			if (m_bitmapFill != null)
			{
				result |= m_bitmapFill.SetSubNodeOwners(this);
			}
			return result;
		}

		/// <summary>
		/// Compares the index count of a full grid with the renderer's OE limit. For a 100×50 grid:
		/// 2×99×49 = 9702 triangles, so 29106 indices. With no B, it returns false.
		/// </summary>
		public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
		{
			int triangleCount = 2 * (gridSizeX - 1) * (gridSizeZ - 1);
			int indexCount = triangleCount * 3;
			if (B == null)
			{
				return false;
			}
			return B.m_rd.OE() >= indexCount;
		}

		/// <summary>
		/// Turns the screen point into a ray and hit-tests with overrideHitTest set, so it works
		/// even when mouse interaction is off. The traced YL and ZL are left untouched.
		/// </summary>
		public bool IsMouseOver(int x, int y, out int hitColumnIndex, out int hitRowIndex)
		{
			hitColumnIndex = -1;
			hitRowIndex = -1;
			if (B == null)
			{
				return false;
			}
			SharpDX.Ray ray = B.IUC(new SharpDX.Vector2(x, y));
			return FPB(x, y, ray, out var _, out hitColumnIndex, out hitRowIndex, overrideHitTest: true);
		}

		/// <summary>
		/// When KL is set, the hit cell is thrown away. Otherwise it is written into YL and ZL,
		/// which HandleMouseOver compares with the previous cell.
		/// </summary>
		internal override bool FPB(int x, int y, SharpDX.Ray ray, out float distance)
		{
			if (KL)
			{
				return FPB(x, y, ray, out distance, out int _, out int _, overrideHitTest: false);
			}
			return FPB(x, y, ray, out distance, out YL, out ZL, overrideHitTest: false);
		}

		/// <summary>
		/// Runs on a separate MTA thread. WaitHandle.WaitAll with several handles is rejected on an
		/// STA thread, so waiting here lets the caller simply Join this thread.
		/// </summary>
		private static void WaitAllEvents(object state)
		{
			System.Threading.ManualResetEvent[] eventsToObserve = state as System.Threading.ManualResetEvent[];
			System.Threading.WaitHandle.WaitAll(eventsToObserve);
		}

		/// <summary>
		/// Splits the index array, or the vertex array when no indices are given, into ranges. Each
		/// range is tested on a thread-pool item or a dedicated thread, and the nearest hit over
		/// all ranges is returned. With nothing to test, it returns column -1, row -1 and distance
		/// float.MaxValue.
		/// </summary>
		private void HitTestTriangles(A.EE[] vertices, uint[] indices, SharpDX.Ray ray, int indicesPerRow, out int column, out int row, out float distance)
		{
			column = -1;
			row = -1;
			distance = float.MaxValue;
			int itemCount = vertices.Length;
			if (indices != null)
			{
				itemCount = indices.Length;
			}
			if (itemCount == 0)
			{
				return;
			}
			ArrayProcessThreadInfo[] ranges = ChartTools.DivideArrayForThreads(itemCount, B.HWC(), 3);
			int jobCount = ranges.Length;
			ColorVertexHitJob[] jobs = new ColorVertexHitJob[jobCount];
			System.Threading.Thread[] threads = new System.Threading.Thread[jobCount];
			bool useThreadPool = B.m_renderOptions.m_bUseThreadPool;
			System.Threading.ManualResetEvent[] doneEvents = null;
			System.Threading.Thread waitThread = null;
			// In thread-pool mode each job signals its own event and one waiter thread blocks on
			// all of them. Otherwise the dedicated worker threads are joined one by one.
			if (useThreadPool)
			{
				doneEvents = new System.Threading.ManualResetEvent[jobCount];
				for (int i = 0; i < jobCount; i++)
				{
					doneEvents[i] = new System.Threading.ManualResetEvent(false);
				}
				waitThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(WaitAllEvents));
				waitThread.Name = global::A.DK.B(13098);
				waitThread.SetApartmentState(System.Threading.ApartmentState.MTA);
				waitThread.Start(doneEvents);
			}
			for (int j = 0; j < jobCount; j++)
			{
				ColorVertexHitJob job = new ColorVertexHitJob();
				job.StartIndex = ranges[j].StartIndex;
				job.Count = ranges[j].Count;
				job.Indices = indices;
				job.Vertices = vertices;
				job.Ray = ray;
				job.IndicesPerRow = indicesPerRow;
				jobs[j] = job;
				if (useThreadPool)
				{
					job.DoneEvent = doneEvents[j];
					System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(HitTestColorVertexRange), job);
				}
				else
				{
					job.DoneEvent = null;
					System.Threading.ParameterizedThreadStart start = new System.Threading.ParameterizedThreadStart(HitTestColorVertexRange);
					System.Threading.Thread worker = new System.Threading.Thread(start);
					worker.Name = global::A.DK.B(13098);
					threads[j] = worker;
					worker.Start(job);
				}
			}
			if (useThreadPool)
			{
				waitThread.Join();
			}
			else
			{
				for (int k = 0; k < jobCount; k++)
				{
					threads[k].Join();
				}
			}
			float jobDistance;
			// A job with no hit reports float.MaxValue, so it never beats a real hit; if no job
			// hits, the initial -1 values remain.
			for (int l = 0; l < jobCount; l++)
			{
				jobDistance = jobs[l].Distance;
				if (jobDistance < distance)
				{
					distance = jobDistance;
					column = jobs[l].Column;
					row = jobs[l].Row;
				}
			}
		}

		/// <summary>
		/// Tests triangles three entries at a time. A range that does not start on a multiple of 3
		/// would mix vertices from different triangles.
		/// </summary>
		private void HitTestColorVertexRange(object state)
		{
			ColorVertexHitJob job = (ColorVertexHitJob)state;
			int end = job.StartIndex + job.Count;
			SharpDX.Ray ray = job.Ray;
			uint[] indices = job.Indices;
			int indicesPerRow = job.IndicesPerRow;
			A.EE[] vertices = job.Vertices;
			float nearest = float.MaxValue;
			int column = -1;
			int row = -1;
			SharpDX.Vector3 hitPoint;
			int offsetInRow;
			if (indices != null)
			{
				for (int i = job.StartIndex; i < end; i += 3)
				{
					if (ray.Intersects(ref vertices[indices[i]].C, ref vertices[indices[i + 1]].C, ref vertices[indices[i + 2]].C, out hitPoint))
					{
						float hitDistance = SharpDX.Vector3.Distance(ray.Position, hitPoint);
						if (hitDistance < nearest)
						{
							nearest = hitDistance;
							// Relies on EPB's layout of six indices per cell, row after row. With
							// 4 columns (3 cells), indicesPerRow is 18; index 24 gives row 1,
							// offset 6, column 1. Both triangles of a cell map to the same cell.
							row = i / indicesPerRow;
							offsetInRow = i - row * indicesPerRow;
							column = offsetInRow / 6;
						}
					}
				}
			}
			else
			{
				// Without indices, vertex position j is decoded the same way, which assumes the
				// expanded vertices follow the same cell order as the index list.
				for (int j = job.StartIndex; j < end; j += 3)
				{
					if (ray.Intersects(ref vertices[j].C, ref vertices[j + 1].C, ref vertices[j + 2].C, out hitPoint))
					{
						float hitDistance = SharpDX.Vector3.Distance(ray.Position, hitPoint);
						if (hitDistance < nearest)
						{
							nearest = hitDistance;
							row = j / indicesPerRow;
							offsetInRow = j - row * indicesPerRow;
							column = offsetInRow / 6;
						}
					}
				}
			}
			// Results go back through the shared job object; the waiting thread reads them only
			// after the event is set or the thread is joined.
			job.Row = row;
			job.Column = column;
			job.Distance = nearest;
			if (job.DoneEvent != null)
			{
				job.DoneEvent.Set();
			}
		}

		/// <summary>
		/// Textured-vertex version of the same parallel nearest-hit search, testing positions
		/// stored in the B field of each vertex.
		/// </summary>
		private void HitTestTriangles(A.TexturedVertex[] vertices, uint[] indices, SharpDX.Ray ray, int indicesPerRow, out int column, out int row, out float distance)
		{
			column = -1;
			row = -1;
			distance = float.MaxValue;
			int itemCount = vertices.Length;
			if (indices != null)
			{
				itemCount = indices.Length;
			}
			ArrayProcessThreadInfo[] ranges = ChartTools.DivideArrayForThreads(itemCount, B.HWC(), 3);
			int jobCount = ranges.Length;
			TexturedVertexHitJob[] jobs = new TexturedVertexHitJob[jobCount];
			System.Threading.Thread[] threads = new System.Threading.Thread[jobCount];
			bool useThreadPool = B.m_renderOptions.m_bUseThreadPool;
			System.Threading.ManualResetEvent[] doneEvents = null;
			System.Threading.Thread waitThread = null;
			if (useThreadPool)
			{
				doneEvents = new System.Threading.ManualResetEvent[jobCount];
				for (int i = 0; i < jobCount; i++)
				{
					doneEvents[i] = new System.Threading.ManualResetEvent(false);
				}
				waitThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(WaitAllEvents));
				waitThread.Name = global::A.DK.B(13098);
				waitThread.SetApartmentState(System.Threading.ApartmentState.MTA);
				waitThread.Start(doneEvents);
			}
			for (int j = 0; j < jobCount; j++)
			{
				TexturedVertexHitJob job = new TexturedVertexHitJob();
				job.StartIndex = ranges[j].StartIndex;
				job.Count = ranges[j].Count;
				job.Indices = indices;
				job.Vertices = vertices;
				job.Ray = ray;
				job.IndicesPerRow = indicesPerRow;
				jobs[j] = job;
				if (useThreadPool)
				{
					job.DoneEvent = doneEvents[j];
					System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(HitTestTexturedVertexRange), job);
				}
				else
				{
					job.DoneEvent = null;
					System.Threading.ParameterizedThreadStart start = new System.Threading.ParameterizedThreadStart(HitTestTexturedVertexRange);
					System.Threading.Thread worker = new System.Threading.Thread(start);
					worker.Name = global::A.DK.B(13098);
					threads[j] = worker;
					worker.Start(job);
				}
			}
			if (useThreadPool)
			{
				waitThread.Join();
			}
			else
			{
				for (int k = 0; k < jobCount; k++)
				{
					threads[k].Join();
				}
			}
			float jobDistance;
			for (int l = 0; l < jobCount; l++)
			{
				jobDistance = jobs[l].Distance;
				if (jobDistance < distance)
				{
					distance = jobDistance;
					column = jobs[l].Column;
					row = jobs[l].Row;
				}
			}
		}

		private void HitTestTexturedVertexRange(object state)
		{
			TexturedVertexHitJob job = (TexturedVertexHitJob)state;
			int end = job.StartIndex + job.Count;
			SharpDX.Ray ray = job.Ray;
			uint[] indices = job.Indices;
			int indicesPerRow = job.IndicesPerRow;
			A.TexturedVertex[] vertices = job.Vertices;
			float nearest = float.MaxValue;
			int column = -1;
			int row = -1;
			SharpDX.Vector3 hitPoint;
			int offsetInRow;
			if (indices != null)
			{
				for (int i = job.StartIndex; i < end; i += 3)
				{
					if (ray.Intersects(ref vertices[indices[i]].B, ref vertices[indices[i + 1]].B, ref vertices[indices[i + 2]].B, out hitPoint))
					{
						float hitDistance = SharpDX.Vector3.Distance(ray.Position, hitPoint);
						if (hitDistance < nearest)
						{
							nearest = hitDistance;
							row = i / indicesPerRow;
							offsetInRow = i - row * indicesPerRow;
							column = offsetInRow / 6;
						}
					}
				}
			}
			else
			{
				for (int j = job.StartIndex; j < end; j += 3)
				{
					if (ray.Intersects(ref vertices[j].B, ref vertices[j + 1].B, ref vertices[j + 2].B, out hitPoint))
					{
						float hitDistance = SharpDX.Vector3.Distance(ray.Position, hitPoint);
						if (hitDistance < nearest)
						{
							nearest = hitDistance;
							row = j / indicesPerRow;
							offsetInRow = j - row * indicesPerRow;
							column = offsetInRow / 6;
						}
					}
				}
			}
			job.Row = row;
			job.Column = column;
			job.Distance = nearest;
			if (job.DoneEvent != null)
			{
				job.DoneEvent.Set();
			}
		}

		/// <summary>
		/// Returns false unless a triangle was hit and both cell indices are valid. Without
		/// overrideHitTest, it also does nothing while mouse interaction is off.
		/// </summary>
		internal bool FPB(int x, int y, SharpDX.Ray ray, out float distance, out int column, out int row, bool overrideHitTest)
		{
			distance = -1f;
			column = -1;
			row = -1;
			if (!overrideHitTest && !m_bMouseInteraction)
			{
				return false;
			}
			float nearest = 0f;
			int cellColumns = 0;
			int trianglesPerRow = 0;
			int indicesPerRow = 0;
			// indicesPerRow must match the index layout EPB builds from the same m_data width; a
			// change in width without a rebuild would decode the wrong cells.
			if (m_data != null)
			{
				cellColumns = m_data.GetLength(0) - 1;
				trianglesPerRow = 2 * cellColumns;
				indicesPerRow = 3 * trianglesPerRow;
			}
			// The live geometry in NL is preferred. After static buffers are created, NL is null
			// and the cached SL is used instead.
			A.DJ geometry = null;
			if (NL != null)
			{
				geometry = NL;
			}
			else if (SL != null)
			{
				geometry = SL;
			}
			if (geometry != null)
			{
				// 32-bit indices are used directly. 16-bit ones in G are first widened with XF.U.
				// Non-indexed geometry is tested only when its type marks it as plain coloured
				// (EI.A) or textured (EI.B) triangles.
				if (geometry.H != null)
				{
					if (geometry.B != null)
					{
						HitTestTriangles(geometry.B, geometry.H, ray, indicesPerRow, out column, out row, out nearest);
					}
					else if (geometry.F != null)
					{
						HitTestTriangles(geometry.F, geometry.H, ray, indicesPerRow, out column, out row, out nearest);
					}
				}
				else if (geometry.G != null)
				{
					if (geometry.B != null)
					{
						HitTestTriangles(geometry.B, XF.U(geometry.G), ray, indicesPerRow, out column, out row, out nearest);
					}
					else if (geometry.F != null)
					{
						HitTestTriangles(geometry.F, XF.U(geometry.G), ray, indicesPerRow, out column, out row, out nearest);
					}
				}
				else if (geometry.B != null)
				{
					if (geometry.A == global::A.EI.A)
					{
						HitTestTriangles(geometry.B, null, ray, indicesPerRow, out column, out row, out nearest);
					}
				}
				else if (geometry.F != null && geometry.A == global::A.EI.B)
				{
					HitTestTriangles(geometry.F, null, ray, indicesPerRow, out column, out row, out nearest);
				}
			}
			distance = nearest;
			// With no geometry, nearest stays 0 and the cell stays -1, so the result is false with
			// distance 0.
			return nearest < float.MaxValue && column >= 0 && row >= 0;
		}

		/// <summary>
		/// Rebuilds the whole grid from a bitmap: one point per pixel, X and Z spread evenly over
		/// the given ranges, Y taken from pixel brightness, and the pixel colour kept as the point
		/// colour. It returns false for a null bitmap or one smaller than 2×2.
		/// </summary>
		public unsafe bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double zMin, double zMax, System.Drawing.Bitmap bitmapIn, BitmapAntialiasOptions options, bool setNegativeInfinityForAlpha0)
		{
			if (bitmapIn == null)
			{
				return false;
			}
			System.Drawing.Bitmap bitmap = bitmapIn;
			// Reading raw bytes below assumes four bytes per pixel, so any other format is
			// converted first.
			if (bitmapIn.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
				bitmap = (System.Drawing.Bitmap)ChartTools.ConvertImageToFormat32bppArgb(bitmapIn);
			}
			if (options != null)
			{
				bitmap = ChartTools.AntiAliasBitmap(bitmap, options);
			}
			int width = bitmap.Width;
			int height = bitmap.Height;
			// At least two pixels per axis are needed because the X and Z spacing divides by
			// width-1 and height-1.
			if (width < 2 || height < 2)
			{
				return false;
			}
			if (this is SurfaceGridSeries3D)
			{
				((SurfaceGridSeries3D)this).SetRangesXZ(xMin, xMax, zMin, zMax);
			}
			// Data, sizes and properties are all replaced under the lock, so a reader holding the
			// same lock never sees an array that does not match the sizes.
			lock (m_lockData)
			{
				m_data = new SurfacePoint[width, height];
				System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				byte* pixels = (byte*)(void*)bitmapData.Scan0;
				int stride = bitmapData.Stride;
				// Bitmap row 0 (the top) is written to the last data row, so the top of the image
				// ends up at zMax. With height 3, zMin 0 and zMax 10, bitmap row 0 gets z = 10.
				int rowIndex = height - 1;
				double x = 0.0;
				double y = 0.0;
				double z = 0.0;
				for (int i = 0; i < height; i++)
				{
					z = zMin + (zMax - zMin) * rowIndex / (height - 1);
					for (int j = 0; j < width; j++)
					{
						x = xMin + (xMax - xMin) * j / (width - 1);
						// In Format32bppArgb the bytes in memory are blue, green, red, alpha.
						// Stride is used for the row offset because rows can be padded.
						int offset = i * stride + j * 4;
						byte blue = pixels[offset];
						byte green = pixels[offset + 1];
						byte red = pixels[offset + 2];
						byte alpha = pixels[offset + 3];
						if (alpha == 0 && setNegativeInfinityForAlpha0)
						{
							y = double.NegativeInfinity;
						}
						else
						{
							// 765 is 3 × 255, the largest possible sum of red, green and blue. A
							// white pixel gives yMax, and pure red (255,0,0) gives yMin + (yMax −
							// yMin)/3.
							y = yMin + (yMax - yMin) * (red + blue + green) / 765.0;
						}
						m_data[j, rowIndex] = new SurfacePoint(x, y, z, System.Windows.Media.Color.FromArgb(alpha, red, green, blue));
					}
					rowIndex--;
				}
				bitmap.UnlockBits(bitmapData);
				m_iSizeX = width;
				m_iSizeZ = height;
				// m_data is already this array, so DataChanged returns early. That is why min/max
				// and SD are handled directly on the next lines.
				SetCurrentValue(DataProperty, m_data);
				SetCurrentValue(SizeXProperty, m_iSizeX);
				SetCurrentValue(SizeZProperty, m_iSizeZ);
				m_bMinMaxCalculated = false;
				SD = true;
			}
			ChildPropertyChanged(this, this, 32u, "");
			return true;
		}

		/// <summary>
		/// Saves the cell traced so far before the base hit test updates YL and ZL. When
		/// TraceMouseCell is on, the hit-test mode is forced to HI.C.
		/// </summary>
		internal override bool LOB(System.Windows.Input.MouseEventArgs mouseArgs, MouseEventType eventType, SharpDX.Ray ray, A.HI hitTestMode)
		{
			m_iPreviousTraceColumn = YL;
			m_iPreviousTraceRow = ZL;
			if (m_bTraceMouseCell)
			{
				hitTestMode = global::A.HI.C;
			}
			KL = false;
			return base.LOB(mouseArgs, eventType, ray, hitTestMode);
		}

		/// <summary>
		/// After base handling, the event is raised only when the traced cell has changed, and only
		/// if there are subscribers and B exists.
		/// </summary>
		protected override void HandleMouseOver()
		{
			base.HandleMouseOver();
			if (YL == m_iPreviousTraceColumn && ZL == m_iPreviousTraceRow)
			{
				return;
			}
			if (MouseTraceCellChanged != null && B != null)
			{
				M = true;
				B.YXC(MouseTraceCellChanged, new object[] { this, YL, ZL });
			}
		}

		/// <summary>
		/// Counts every grid point, columns × rows; 0 when there is no data.
		/// </summary>
		internal override int GPB()
		{
			if (m_data != null)
			{
				return m_data.Length;
			}
			return 0;
		}

		/// <summary>
		/// Turns a flat row-major index into grid coordinates. With 4 columns, index 9 is column 1,
		/// row 2. With no data or no columns, a point of double.MinValue is returned.
		/// </summary>
		internal override PointDouble3D HPB(int index)
		{
			if (m_data != null && m_data.GetLength(0) > 0)
			{
				int columnCount = m_data.GetLength(0);
				int column = index % columnCount;
				int row = index / columnCount;
				return new PointDouble3D(m_data[column, row].X, m_data[column, row].Y, m_data[column, row].Z);
			}
			return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
		}

		/// <summary>
		/// Bitmap has no intensity equivalent and maps to None, so converting there and back does
		/// not restore Bitmap.
		/// </summary>
		internal static IntensityFillStyle ICC(SurfaceFillStyle fillStyle)
		{
			switch (fillStyle)
			{
				case SurfaceFillStyle.Bitmap:
					return IntensityFillStyle.None;
				case SurfaceFillStyle.FromSurfacePoints:
					return IntensityFillStyle.FromSurfacePoints;
				case SurfaceFillStyle.None:
					return IntensityFillStyle.None;
				case SurfaceFillStyle.Paletted:
					return IntensityFillStyle.Paletted;
				case SurfaceFillStyle.Toned:
					return IntensityFillStyle.Toned;
				default:
					return IntensityFillStyle.None;
			}
		}

		/// <summary>
		/// Unknown values fall back to None.
		/// </summary>
		internal static SurfaceFillStyle ICC(IntensityFillStyle fillStyle)
		{
			switch (fillStyle)
			{
				case IntensityFillStyle.FromSurfacePoints:
					return SurfaceFillStyle.FromSurfacePoints;
				case IntensityFillStyle.None:
					return SurfaceFillStyle.None;
				case IntensityFillStyle.Paletted:
					return SurfaceFillStyle.Paletted;
				case IntensityFillStyle.Toned:
					return SurfaceFillStyle.Toned;
				default:
					return SurfaceFillStyle.None;
			}
		}

		/// <summary>
		/// Reads a header with the grid size, then one line per point of X, Y, Z and colour. Points
		/// fill the grid row by row, with the first sizeX lines forming row 0. The data is assigned
		/// only when the point count equals sizeX × sizeZ.
		/// </summary>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			if (!System.IO.File.Exists(fileName))
			{
				return false;
			}
			bool result = true;
			System.Collections.Generic.List<SurfacePoint> list = new System.Collections.Generic.List<SurfacePoint>();
			int sizeX = 0, sizeZ = 0;
			try
			{
				using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileName))
				{
					ChartTools.M(separator, out char separatorChar, out char _);
					string text = streamReader.ReadLine();
					char[] headerSeparators = new char[1] { separatorChar };
					// The header must split into exactly four fields. The first and third each
					// lose their first two characters and their last character before being parsed
					// as the column and row counts.
					string[] headerParts = text.Split(headerSeparators);
					if (headerParts.Length != 4)
					{
						return false;
					}
					string sizeXText = headerParts[0].Substring(2);
					sizeXText = sizeXText.Remove(sizeXText.Length - 1);
					sizeX = int.Parse(sizeXText);
					string sizeZText = headerParts[2].Substring(2);
					sizeZText = sizeZText.Remove(sizeZText.Length - 1);
					sizeZ = int.Parse(sizeZText);
					text = streamReader.ReadLine();
					while (text != null)
					{
						char[] lineSeparators = new char[1] { separatorChar };
						string[] parts = text.Split(lineSeparators);
						// One malformed line stops reading and makes the whole load fail; nothing
						// is assigned.
						if (parts.Length != 4)
						{
							result = false;
							break;
						}
						int colorValue = int.Parse(parts[3]);
						SurfacePoint item = default(SurfacePoint);
						item.X = TVB(parts[0]);
						item.Y = TVB(parts[1]);
						item.Z = TVB(parts[2]);
						// The colour integer is read as A, R, G, B from high byte to low byte,
						// which is the layout this class writes on save.
						item.Color = System.Windows.Media.Color.FromArgb((byte)(colorValue >> 24), (byte)(colorValue >> 16), (byte)(colorValue >> 8), (byte)colorValue);
						list.Add(item);
						text = streamReader.ReadLine();
					}
				}
			}
			catch
			{
				// Any exception, such as a parse error or an empty file whose first ReadLine
				// returns null, turns into a false result.
				result = false;
			}
			if (result)
			{
				if (sizeX * sizeZ != list.Count)
				{
					return false;
				}
				int pointIndex = 0;
				// The loop order matches SaveToCSV, which writes rows in the outer loop and
				// columns in the inner loop.
				SurfacePoint[,] value = new SurfacePoint[sizeX, sizeZ];
				for (int i = 0; i < sizeZ; i++)
				{
					for (int j = 0; j < sizeX; j++)
					{
						value[j, i] = list[pointIndex];
						pointIndex++;
					}
				}
				// Assigning through Data runs DataChanged, which updates the cached sizes and both
				// size properties.
				Data = value;
			}
			return result;
		}

		/// <summary>
		/// Any existing file is deleted first. Exceptions from file access are not caught. With no
		/// data, an empty file is still created and the result is true.
		/// </summary>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			if (System.IO.File.Exists(fileName))
			{
				System.IO.File.Delete(fileName);
			}
			bool flag = false;
			using (System.IO.StreamWriter writer = System.IO.File.CreateText(fileName))
			{
				if (m_data != null)
				{
					ChartTools.M(separator, out char separatorChar, out char decimalSeparator);
					object[] header = new object[11]
					{
						global::A.DK.B(5596),
						m_iSizeX.ToString(),
						global::A.DK.B(5601),
						separatorChar,
						global::A.DK.B(1379),
						separatorChar,
						global::A.DK.B(13155),
						m_iSizeZ.ToString(),
						global::A.DK.B(5601),
						separatorChar,
						global::A.DK.B(1062)
					};
					writer.WriteLine(string.Concat(header));
					// Writes the cached sizes rather than the array lengths, so the header and
					// rows stay consistent only while m_iSizeX and m_iSizeZ match m_data.
					for (int i = 0; i < m_iSizeZ; i++)
					{
						for (int j = 0; j < m_iSizeX; j++)
						{
							SurfacePoint surfacePoint = m_data[j, i];
							object[] formatParts = new object[7]
							{
								global::A.DK.B(5620),
								separatorChar,
								global::A.DK.B(5627),
								separatorChar,
								global::A.DK.B(5634),
								separatorChar,
								global::A.DK.B(5641)
							};
							string format = string.Concat(formatParts);
							string text = string.Format(format, ChartTools.O(surfacePoint.X, decimalSeparator), ChartTools.O(surfacePoint.Y, decimalSeparator), ChartTools.O(surfacePoint.Z, decimalSeparator), ConversionRoutines.C(surfacePoint.Color));
							writer.WriteLine(text);
						}
					}
				}
				flag = true;
			}
			return flag;
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Per-range work item for coloured-vertex hit testing. The caller fills the range, arrays,
		/// ray and row width; the worker writes back Distance, Column and Row, and sets DoneEvent
		/// only in thread-pool mode.
		/// </summary>
		internal class ColorVertexHitJob
		{
			internal int StartIndex;
			internal int Count;
			internal A.EE[] Vertices;
			internal uint[] Indices;
			internal SharpDX.Ray Ray;
			internal int IndicesPerRow;
			internal System.Threading.ManualResetEvent DoneEvent;
			internal float Distance;
			internal int Column;
			internal int Row;
		}

		/// <summary>
		/// Same work item as ColorVertexHitJob, used for textured vertices.
		/// </summary>
		internal class TexturedVertexHitJob
		{
			internal int StartIndex;
			internal int Count;
			internal A.TexturedVertex[] Vertices;
			internal uint[] Indices;
			internal SharpDX.Ray Ray;
			internal int IndicesPerRow;
			internal System.Threading.ManualResetEvent DoneEvent;
			internal float Distance;
			internal int Column;
			internal int Row;
		}
	}
}
