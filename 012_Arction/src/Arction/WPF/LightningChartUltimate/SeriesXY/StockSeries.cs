/*
 * Holds open-high-low-close price records for one XY chart series and turns them into screen
 * geometry and render items for candlestick, optimized candlestick or bar drawing.
 * Dependency-property callbacks copy each public setting into an m_ field that the drawing code
 * reads, so property values and fields must stay in step. Records enter through DataPoints,
 * AddPoints or LoadFromCSV under m_objLockCoordinates. CalcPoints then maps the visible records to
 * pixel rectangles for a forward or reverse pass, and RecalculateStockData turns them into render
 * items, either with the series colors or with per-item values from the CustomStockDataAppearance
 * handler. ResetStockValues clears the per-pass indexes, caches and render lists so the next
 * calculation starts from the first record, and IsMouseOver and SolveCoordinateNearestPoint use
 * the coordinates kept from the last CalcPoints call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewXY;
using Color = System.Drawing.Color;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// CandleStick series.
	/// </summary>
	[Serializable]
	[Description("CandleStick series.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class StockSeries : SeriesBaseXY, IRealtimeShiftable
	{
		// Written from the callers: drawing state (another drawing pass wanted, highlight animation steps left, area pointer mode).
		internal bool RequireAnotherPass;
		internal int m_iHighlightStepsLeft;
		internal bool m_bAreaPointerMode;

		#region Fields

		/// <summary>
		/// Called once per custom recalculation batch with the batch's records and one entry per
		/// record in each array, prefilled with ItemWidth and the series colors as ARGB integers;
		/// the handler may edit or replace the arrays, and CalculateCustomStockData appends
		/// whatever comes back to the m_a* arrays.
		/// </summary>
		public delegate void CustomStockDataAppearanceHandler(StockSeriesData[] data, ref int[] itemWidths, ref int[] barUpColors, ref int[] barDownColors, ref int[] candleFillUpColors, ref int[] candleFillUpGradientColors, ref int[] candleFillDownColors, ref int[] candleFillDownGradientColors);
		/// <summary>
		/// Initial capacity of the record array; starting at zero means the first AddPoints call
		/// always allocates, sized by the 6/4 growth rule.
		/// </summary>
		protected const int ciDataPointsInitialSize = 0;

		#region Fields - internal

		internal SeriesTitle m_title;
		/// <summary>
		/// Body fills for rising (Close above Open) and falling records; Construct derives both
		/// from the stick colors, and the setters dispose a replaced fill.
		/// </summary>
		internal Fill m_fillUp, m_fillDown;
		internal Border m_border;
		internal StockStyle m_style;
		internal bool m_bBehindLineSeries = false;

		/// <summary>
		/// Number of valid records at the front of m_aDataPoints; after AddPoints the array is
		/// usually longer than this, so loops must stop at m_iPointCount rather than at the array
		/// length.
		/// </summary>
		[NonSerialized]
		internal int m_iPointCount;

		[NonSerialized]
		internal Fill m_lastFillUp;

		[NonSerialized]
		internal Fill m_lastFillDown;

		[NonSerialized]
		internal Color m_lastCandleFillUpStartColor;

		[NonSerialized]
		internal Color m_lastCandleFillUpEndColor;

		[NonSerialized]
		internal Color m_lastCandleFillDownStartColor;

		[NonSerialized]
		internal Color m_lastCandleFillDownEndColor;

		[NonSerialized]
		internal bool m_bStockRepaintEntirely;

		/// <summary>
		/// X axis value from which the next forward pass starts; CalcPoints sets it to the X value
		/// of the first record found past maxX, or of the newest record, and ResetStockValues puts
		/// it back to the axis minimum.
		/// </summary>
		[NonSerialized]
		internal double m_dForwardStartingCoordX;

		/// <summary>
		/// Same role as m_dForwardStartingCoordX, for the reverse pass.
		/// </summary>
		[NonSerialized]
		internal double m_dReverseEndingCoordX;

		/// <summary>
		/// Lowest record index handed to the forward pass by the latest CalcPoints call.
		/// </summary>
		[NonSerialized]
		internal int m_iForwardDrawMinIndex;

		[NonSerialized]
		internal int m_iReverseDrawMinIndex;

		[NonSerialized]
		internal bool m_bEmptyView;

		[NonSerialized]
		internal float m_fLastFillBottomY;

		/// <summary>
		/// True after RecalculateStockDataUsingCache and false after the custom-appearance path;
		/// for the optimized candle style IsMouseOver hit-tests render items only when this is
		/// true, and otherwise rebuilds item widths from m_aWidths.
		/// </summary>
		[NonSerialized]
		internal bool m_bAllOptimized;

		/// <summary>
		/// Backing delegate for CustomStockDataAppearance; RecalculateStockData takes the custom
		/// path whenever it is non-null.
		/// </summary>
		private CustomStockDataAppearanceHandler m_customDataPointAppearance;

		//Stock style properties
		[NonSerialized]
		internal int[] m_aWidths;

		/// <summary>
		/// These arrays, with m_aWidths above, grow by one batch per custom recalculation; a batch
		/// is found at an offset equal to the total length minus the batch length, and
		/// ResetStockValues nulls them so the next pass starts a new accumulation.
		/// </summary>
		[NonSerialized]
		internal int[] m_aBarFillUpColors;

		[NonSerialized]
		internal int[] m_aBarFillDownColors;

		[NonSerialized]
		internal int[] m_aCandleFillUpStartColors;

		[NonSerialized]
		internal int[] m_aCandleFillUpEndColors;

		[NonSerialized]
		internal int[] m_aCandleFillDownStartColors;

		[NonSerialized]
		internal int[] m_aCandleFillDownEndColors;

		/// <summary>
		/// Event markers owned by the series; SeriesEventMarkersChanged replaces a null value with
		/// an empty collection, so this field is not left null there.
		/// </summary>
		internal SeriesEventMarkerObservableCollection m_listSeriesEventMarkers = new SeriesEventMarkerObservableCollection();
		internal string m_strName = "Candle Stick Series";
		/// <summary>
		/// Construct overwrites these initializers, setting the up stick color to Lime to match the
		/// ColorStickUp default.
		/// </summary>
		internal Color m_colorStickUp = Color.Green;
		internal Color m_colorStickDown = Color.Red;
		internal int m_iStickWidth = 2;
		/// <summary>
		/// Body and bar tick width in pixels; CalcPoints uses half of it, 4.5 for the default 9, to
		/// place the body around the record's X.
		/// </summary>
		internal int m_iItemWidth = 9;
		internal LineSeriesStat m_stat;

		[NonSerialized]
		internal double m_dVisiblePlotXMax = double.PositiveInfinity;

		internal StockSeriesData[] m_aDataPoints = new StockSeriesData[ciDataPointsInitialSize];

		#endregion

		/// <summary>
		/// Guards m_aDataPoints, m_iPointCount and the statistics while records are replaced,
		/// appended, cleared or mapped to coordinates.
		/// </summary>
		[NonSerialized]
		private object m_objLockCoordinates = new object();

		/// <summary>
		/// Copies of the coordinates made by the last CalcPoints call, in ascending record order;
		/// IsMouseOver, SolveCoordinateNearestPoint and TranslateCoordinates read it, and
		/// CalcPoints replaces it with a new list on each successful call.
		/// </summary>
		[NonSerialized]
		private List<StockSeriesPointCoordinates> m_listPointCoordinates = new List<StockSeriesPointCoordinates>();

		/// <summary>
		/// Record index of the item last hit by IsMouseOver, or -1; GetItemOnMouseLocation reads
		/// it.
		/// </summary>
		[NonSerialized]
		internal int m_iSelectedIndex = -1;

		[NonSerialized]
		private object m_objLockMouse = new object();

		/// <summary>
		/// Render items per role and pass; RecalculateStockData appends to them and
		/// ResetStockValues empties them.
		/// </summary>
		[NonSerialized]
		internal List<RenderItem> m_discStickUp = new List<RenderItem>();

		[NonSerialized]
		internal List<RenderItem> m_discStickDown = new List<RenderItem>();

		[NonSerialized]
		internal List<RenderItem> m_discFill = new List<RenderItem>();

		[NonSerialized]
		internal List<RenderItem> m_discStickUpReverse = new List<RenderItem>();

		[NonSerialized]
		internal List<RenderItem> m_discStickDownReverse = new List<RenderItem>();

		[NonSerialized]
		internal List<RenderItem> m_discFillReverse = new List<RenderItem>();

		/// <summary>
		/// Coordinate batches stored per pass for candle styles by RecalculateStockData;
		/// GetAllStockSeriesCoordinates reads them.
		/// </summary>
		[NonSerialized]
		internal List<StockSeriesPointCoordinates[]> m_aForwardCoordinatesBatches = new List<StockSeriesPointCoordinates[]>();

		[NonSerialized]
		internal List<StockSeriesPointCoordinates[]> m_aReverseCoordinatesBatches = new List<StockSeriesPointCoordinates[]>();

		/// <summary>
		/// Highest record index already processed by the forward pass, -1 when none; CalcPoints
		/// starts the next search one past it, so a pass never processes a record twice.
		/// </summary>
		[NonSerialized]
		internal int m_iForwardDrawMaxIndex = -1;

		[NonSerialized]
		internal int m_iReverseDrawMaxIndex = -1;

		/// <summary>
		/// Recalculation flags, index 0 for the forward pass and 1 for the reverse pass; AddPoints
		/// and ResetStockValues set them.
		/// </summary>
		[NonSerialized]
		internal bool[] m_aRecalculatePlotRange = { true, true };

		[NonSerialized]
		internal double m_dLastForwardStockStart = double.MinValue;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public StockSeries()
			: base()
		{
			// Sets the default colors, fills, border and title.
			Construct();
		}

		/// <summary>
		/// Constructor for SeriesXY
		/// </summary>
		public StockSeries(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, Arction.Wpf.Charting.Axes.AxisX axisX, Arction.Wpf.Charting.Axes.AxisY axisY)
			: base(owner)
		{
			this.m_axisY = axisY;
			this.m_axisX = axisX;
			SetOwner(owner);

			Construct();
		}

		#endregion

		#region Dependency properties

		#region TitleProperty

		/// <summary>
		/// Gets or sets series title. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series title. This is a dependency property.")]
		public SeriesTitle Title
		{
			get { return (SeriesTitle)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		/// <summary>
		/// TitleProperty backing store.
		/// </summary>
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(SeriesTitle), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));
		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			SeriesTitle newT = (SeriesTitle)e.NewValue;
			// The early return when the field already holds the new value matters: Construct sets
			// the field first and then pushes the same object through SetCurrentValue, and without
			// this check SetTitle would dispose the title it was just given.
			if (series.m_title == newT)
			{
				return;
			}
			series.SetTitle(newT);
			series.FireGeneralPropertyChanged(0U);
		}

		#endregion TitleProperty

		#region NameProperty

		/// <summary>
		/// Gets or sets name of series. This is a dependency property.
		/// </summary>
		[Description("Gets or sets name of series. This is a dependency property.")]
		[DefaultValue("Candle Stick Series")]
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}
		/// <summary>
		/// NameProperty backing store.
		/// </summary>
		public static readonly DependencyProperty NameProperty =
			DependencyProperty.Register("Name", typeof(string), typeof(StockSeries), new PropertyMetadata("Candle Stick Series", new PropertyChangedCallback(NameChanged)));
		internal static void NameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			string newT = (string)e.NewValue;
			if (series.m_strName == newT)
			{
				return;
			}
			series.m_strName = newT;
			// Name changes report flag 64, while the appearance settings in this class report 32.
			series.FireGeneralPropertyChanged(64U);
		}

		#endregion NameProperty

		#region FillUpProperty

		/// <summary>
		/// Gets or sets fill, when series Close value greater than Open. This is a dependency property.
		/// </summary>
		[Description("Gets or sets fill, when series Close value greater than Open. This is a dependency property.")]
		public Fill FillUp
		{
			get { return (Fill)GetValue(FillUpProperty); }
			set { SetValue(FillUpProperty, value); }
		}
		/// <summary>
		/// FillUpProperty backing store.
		/// </summary>
		public static readonly DependencyProperty FillUpProperty =
			DependencyProperty.Register("FillUp", typeof(Fill), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(FillUpChanged)));
		internal static void FillUpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			Fill newT = (Fill)e.NewValue;
			// Replacing the fill disposes the old one through SetFillUp; a null value makes
			// SetFillUp build a default fill instead.
			if (series.m_fillUp == newT)
			{
				return;
			}
			series.SetFillUp(newT);
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion FillUpProperty

		#region FillDownProperty

		/// <summary>
		/// Gets or sets fill, when series Close value less than Open. This is a dependency property.
		/// </summary>
		[Description("Gets or sets fill, when series Close value less than Open. This is a dependency property.")]
		public Fill FillDown
		{
			get { return (Fill)GetValue(FillDownProperty); }
			set { SetValue(FillDownProperty, value); }
		}
		/// <summary>
		/// FillDownProperty backing store.
		/// </summary>
		public static readonly DependencyProperty FillDownProperty =
			DependencyProperty.Register("FillDown", typeof(Fill), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(FillDownChanged)));
		internal static void FillDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			Fill newT = (Fill)e.NewValue;
			if (series.m_fillDown == newT)
			{
				return;
			}
			series.SetFillDown(newT);
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion FillDownProperty

		#region ColorStickUpProperty

		/// <summary>
		/// Gets or sets stick color, when series Close value greater than Open. This is a dependency property.
		/// </summary>
		[Description("Gets or sets stick color, when series Close value greater than Open. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Lime")]
		public System.Windows.Media.Color ColorStickUp
		{
			get { return (System.Windows.Media.Color)GetValue(ColorStickUpProperty); }
			set { SetValue(ColorStickUpProperty, value); }
		}
		/// <summary>
		/// ColorStickUpProperty backing store.
		/// </summary>
		public static readonly DependencyProperty ColorStickUpProperty =
			DependencyProperty.Register("ColorStickUp", typeof(System.Windows.Media.Color), typeof(StockSeries), new PropertyMetadata(System.Windows.Media.Colors.Lime, new PropertyChangedCallback(ColorStickUpChanged)));
		internal static void ColorStickUpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			// The WPF color is converted to a System.Drawing color, the type the field and drawing
			// code use, before comparing.
			Color newT = ConversionRoutines.ConvertColor((System.Windows.Media.Color)e.NewValue);
			if (series.m_colorStickUp == newT)
			{
				return;
			}
			series.m_colorStickUp = newT;
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion ColorStickUpProperty

		#region ColorStickDownProperty

		/// <summary>
		/// Gets or sets stick color, when series Close value less than Open. This is a dependency property.
		/// </summary>
		[Description("Gets or sets stick color, when series Close value less than Open. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Red")]
		public System.Windows.Media.Color ColorStickDown
		{
			get { return (System.Windows.Media.Color)GetValue(ColorStickDownProperty); }
			set { SetValue(ColorStickDownProperty, value); }
		}
		/// <summary>
		/// ColorStickDownProperty backing store.
		/// </summary>
		public static readonly DependencyProperty ColorStickDownProperty =
			DependencyProperty.Register("ColorStickDown", typeof(System.Windows.Media.Color), typeof(StockSeries), new PropertyMetadata(System.Windows.Media.Colors.Red, new PropertyChangedCallback(ColorStickDownChanged)));
		internal static void ColorStickDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			Color newT = ConversionRoutines.ConvertColor((System.Windows.Media.Color)e.NewValue);
			if (series.m_colorStickDown == newT)
			{
				return;
			}
			series.m_colorStickDown = newT;
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion ColorStickDownProperty

		#region StickWidthProperty

		/// <summary>
		/// Gets or sets stick width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets stick width. This is a dependency property.")]
		[DefaultValue(2)]
		public int StickWidth
		{
			get { return (int)GetValue(StickWidthProperty); }
			set { SetValue(StickWidthProperty, value); }
		}
		/// <summary>
		/// StickWidthProperty backing store.
		/// </summary>
		public static readonly DependencyProperty StickWidthProperty =
			DependencyProperty.Register("StickWidth", typeof(int), typeof(StockSeries), new PropertyMetadata(2, new PropertyChangedCallback(StickWidthChanged), new CoerceValueCallback(CoerceStickWidth)));
		internal static void StickWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			int newT = (int)e.NewValue;
			if (series.m_iStickWidth == newT)
			{
				return;
			}
			series.m_iStickWidth = newT;
			series.FireGeneralPropertyChanged(32U);
		}

		internal static object CoerceStickWidth(DependencyObject d, object value)
		{
			int num = (int)value;
			// Values below 1 are raised to 1, so a StickWidth of 0 or -5 is stored as 1.
			if (num < 1)
			{
				num = 1;
			}
			return num;
		}

		#endregion StickWidthProperty

		#region ItemWidthProperty

		/// <summary>
		/// Gets or sets item width. This is a dependency property.
		/// </summary>
		[DefaultValue(9)]
		[Description("Gets or sets item width. This is a dependency property.")]
		public int ItemWidth
		{
			get { return (int)GetValue(ItemWidthProperty); }
			set { SetValue(ItemWidthProperty, value); }
		}
		/// <summary>
		/// ItemWidthProperty backing store.
		/// </summary>
		public static readonly DependencyProperty ItemWidthProperty =
			DependencyProperty.Register("ItemWidth", typeof(int), typeof(StockSeries), new PropertyMetadata(9, new PropertyChangedCallback(ItemWidthChanged), new CoerceValueCallback(CoerceItemWidth)));
		internal static void ItemWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			int newT = (int)e.NewValue;
			if (series.m_iItemWidth == newT)
			{
				return;
			}
			series.m_iItemWidth = newT;
			series.FireGeneralPropertyChanged(32U);
		}

		internal static object CoerceItemWidth(DependencyObject d, object value)
		{
			int num = (int)value;
			// Same clamp as StickWidth: 0 becomes 1, giving a half width of 0.5 in CalcPoints.
			if (num < 1)
			{
				num = 1;
			}
			return num;
		}

		#endregion ItemWidthProperty

		#region FillBorderProperty

		/// <summary>
		/// Gets or sets fill border. This is a dependency property.
		/// </summary>
		[Description("Gets or sets fill border. This is a dependency property.")]
		public Border FillBorder
		{
			get { return (Border)GetValue(FillBorderProperty); }
			set { SetValue(FillBorderProperty, value); }
		}
		/// <summary>
		/// FillBorderProperty backing store.
		/// </summary>
		public static readonly DependencyProperty FillBorderProperty =
			DependencyProperty.Register("FillBorder", typeof(Border), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(FillBorderChanged)));
		internal static void FillBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			Border newT = (Border)e.NewValue;
			if (series.m_border == newT)
			{
				return;
			}
			// SetBorder does not dispose the previous border, unlike the fill and title setters.
			series.SetBorder(newT);
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion FillBorderProperty

		#region StyleProperty

		/// <summary>
		/// Gets or sets stock style. This is a dependency property.
		/// </summary>
		[DefaultValue(StockStyle.CandleStick)]
		[Description("Gets or sets stock style. This is a dependency property.")]
		public StockStyle Style
		{
			get { return (StockStyle)GetValue(StyleProperty); }
			set { SetValue(StyleProperty, value); }
		}
		/// <summary>
		/// StyleProperty backing store.
		/// </summary>
		public static readonly DependencyProperty StyleProperty =
			DependencyProperty.Register("Style", typeof(StockStyle), typeof(StockSeries), new PropertyMetadata(StockStyle.CandleStick, new PropertyChangedCallback(StyleChanged)));
		internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			StockStyle newT = (StockStyle)e.NewValue;
			if (series.m_style == newT)
			{
				return;
			}
			series.m_style = newT;
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion StyleProperty

		#region BehindProperty

		/// <summary>
		/// Gets or sets if stockSeries is drawn behind line series. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if stockSeries is drawn behind line series. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get { return (bool)GetValue(BehindProperty); }
			set { SetValue(BehindProperty, value); }
		}
		/// <summary>
		/// BehindProperty backing store.
		/// </summary>
		public static readonly DependencyProperty BehindProperty =
			DependencyProperty.Register("Behind", typeof(bool), typeof(StockSeries), new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			bool newT = (bool)e.NewValue;
			if (series.m_bBehindLineSeries == newT)
			{
				return;
			}
			series.m_bBehindLineSeries = newT;
			series.FireGeneralPropertyChanged(0U);
		}

		#endregion BehindProperty

		#region DataPointsProperty

		/// <summary>
		/// Gets or sets series data points. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series data points. This is a dependency property.")]
		public StockSeriesData[] DataPoints
		{
			get { return (StockSeriesData[])GetValue(DataPointsProperty); }
			set { SetValue(DataPointsProperty, value); }
		}
		/// <summary>
		/// DataPointsProperty backing store.
		/// </summary>
		public static readonly DependencyProperty DataPointsProperty =
			DependencyProperty.Register("DataPoints", typeof(StockSeriesData[]), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(DataPointsChanged)));
		internal static void DataPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			StockSeriesData[] newT = (StockSeriesData[])e.NewValue;
			// AddPoints pushes the very array it already stores, so this reference check keeps
			// SetDataPoints from running and setting the count to the full array length, spare
			// capacity included.
			if (series.m_aDataPoints == newT)
			{
				return;
			}
			// Any other array replaces the records outright, and its whole length becomes the
			// record count.
			series.SetDataPoints(newT);
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion DataPointsProperty

		#region DataCountProperty

		/// <summary>
		/// Gets series data count. This is a dependency property.
		/// </summary>
		[Description("Gets series data count. This is a dependency property.")]
		public int DataCount
		{
			// There is no public setter; SetDataPoints, AddPoints and Clear keep it in step with
			// m_iPointCount through SetCurrentValue.
			get { return (int)GetValue(DataCountProperty); }
		}
		/// <summary>
		/// DataCountProperty backing store.
		/// </summary>
		public static readonly DependencyProperty DataCountProperty =
			DependencyProperty.Register("DataCount", typeof(int), typeof(StockSeries), new PropertyMetadata(0, new PropertyChangedCallback(MouseItemBase.ReadOnlyChanged)));

		#endregion DataCountProperty

		#region SeriesEventMarkersProperty

		/// <summary>
		/// Gets or sets series event markers. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series event markers. This is a dependency property.")]
		public SeriesEventMarkerObservableCollection SeriesEventMarkers
		{
			get { return (SeriesEventMarkerObservableCollection)GetValue(SeriesEventMarkersProperty); }
			set { SetValue(SeriesEventMarkersProperty, value); }
		}
		/// <summary>
		/// SeriesEventMarkersProperty backing store.
		/// </summary>
		public static readonly DependencyProperty SeriesEventMarkersProperty =
			DependencyProperty.Register("SeriesEventMarkers", typeof(SeriesEventMarkerObservableCollection), typeof(StockSeries), new PropertyMetadata(null, new PropertyChangedCallback(SeriesEventMarkersChanged)));
		internal static void SeriesEventMarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StockSeries series = (StockSeries)d;
			SeriesEventMarkerObservableCollection newEventMarkers = (SeriesEventMarkerObservableCollection)e.NewValue;
			// Assigning the collection already held only refreshes the owner links.
			if (series.m_listSeriesEventMarkers == newEventMarkers && newEventMarkers != null)
			{
				series.m_listSeriesEventMarkers.SetSubNodeOwners(series);
				return;
			}
			series.m_listSeriesEventMarkers = newEventMarkers;
			if (series.m_listSeriesEventMarkers != null)
			{
				series.m_listSeriesEventMarkers.SetSubNodeOwners(series);
				foreach (SeriesEventMarker marker in series.m_listSeriesEventMarkers)
				{
					marker.SetSubNodeOwners(series);
				}
			}
			else
			{
				// A null value is replaced by an empty collection owned by the series, so code
				// reading m_listSeriesEventMarkers can enumerate it.
				series.m_listSeriesEventMarkers = new SeriesEventMarkerObservableCollection(series);
			}
			series.FireGeneralPropertyChanged(32U);
		}

		#endregion SeriesEventMarkersProperty

		#region StatisticsProperty

		/// <summary>
		/// Gets statistics of the series. This is a dependency property.
		/// </summary>
		[Description("Gets statistics of the series. This is a dependency property.")]
		public LineSeriesStat Statistics
		{
			get { return (LineSeriesStat)GetValue(StatisticsProperty); }
		}
		/// <summary>
		/// StatisticsProperty backing store.
		/// </summary>
		public static readonly DependencyProperty StatisticsProperty =
			DependencyProperty.Register("Statistics", typeof(LineSeriesStat), typeof(StockSeries), new PropertyMetadata(new LineSeriesStat(), new PropertyChangedCallback(MouseItemBase.ReadOnlyChanged)));

		#endregion StatisticsProperty

		#endregion Dependency properties

		/// <summary>
		/// Freezable cloning needs a fresh instance of this exact type; its constructor gives it
		/// default fills, border and title.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new StockSeries();
		}

		protected override void Construct()
		{
			base.Construct();

			// Stick colors are set before the fills are created, because CreateFillUp and
			// CreateFillDown derive their colors from them.
			this.m_colorStickUp = Color.Lime;
			this.m_colorStickDown = Color.Red;

			CreateFillUp();
			CreateFillDown();
			CreateBorder();
			CreateTitle();

			// Pushing the field values into the dependency properties keeps the public getters in
			// step; each callback then sees an equal value and returns.
			this.SetCurrentValue(ColorStickUpProperty, ConversionRoutines.ConvertColor(this.m_colorStickUp));
			this.SetCurrentValue(ColorStickDownProperty, ConversionRoutines.ConvertColor(this.m_colorStickDown));

			// Publishes the initial empty array so DataPoints does not start as null.
			this.SetCurrentValue(DataPointsProperty, this.m_aDataPoints);
		}

		private void CreateFillUp()
		{
			this.m_fillUp = new Fill(this);
			this.m_fillUp.m_color = this.m_colorStickUp;
			// The gradient is the stick color blended toward black by CalcGradient with factor 50
			// and given alpha 150; the base color is the stick color itself.
			this.m_fillUp.m_colorGradient = Color.FromArgb(150, ChartTools.CalcGradient(m_colorStickUp, Color.Black, 50));
			this.m_fillUp.m_enumGradientFillType = GradientFill.Cylindrical;
			this.m_fillUp.m_dGradientDirection = 0;
			// The field is set before SetCurrentValue, so FillUpChanged finds them equal and does
			// not dispose the fill just made.
			SetCurrentValue(FillUpProperty, this.m_fillUp);
		}

		private void CreateFillDown()
		{
			m_fillDown = new Fill(this);
			m_fillDown.m_color = m_colorStickDown;
			m_fillDown.m_colorGradient = Color.FromArgb(150, ChartTools.CalcGradient(m_colorStickDown, Color.Black, 50));
			m_fillDown.m_enumGradientFillType = GradientFill.Cylindrical;
			m_fillDown.m_dGradientDirection = 0;
			SetCurrentValue(FillDownProperty, m_fillDown);
		}

		private void CreateBorder()
		{
			m_border = new Border(this);
			SetCurrentValue(FillBorderProperty, m_border);
		}

		private void CreateTitle()
		{
			m_title = new SeriesTitle(this);
			SetCurrentValue(TitleProperty, m_title);
		}

		~StockSeries()
		{
			this.Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();

			// Each child is nulled after disposal, so a second Dispose call, such as from the
			// finalizer, does not dispose it again.
			if (m_title != null)
			{
				m_title.Dispose();
				m_title = null;
			}

			if (m_fillDown != null)
			{
				m_fillDown.Dispose();
				m_fillDown = null;
			}

			if (m_fillUp != null)
			{
				m_fillUp.Dispose();
				m_fillUp = null;
			}
		}

		private void SetTitle(SeriesTitle title)
		{
			if (m_title != null)
			{
				// The previous title is disposed before being replaced, so nothing else should
				// keep using it.
				m_title.Dispose();
			}
			m_title = title;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
				return;
			}
			// A null title is not kept; a fresh default title is created and published instead.
			CreateTitle();
		}

		private void SetFillUp(Fill fill)
		{
			if (m_fillUp != null)
			{
				m_fillUp.Dispose();
			}
			m_fillUp = fill;
			if (m_fillUp != null)
			{
				m_fillUp.SetSubNodeOwners(this);
				return;
			}
			CreateFillUp();
		}

		private void SetFillDown(Fill fill)
		{
			if (m_fillDown != null)
			{
				m_fillDown.Dispose();
			}
			m_fillDown = fill;
			if (m_fillDown != null)
			{
				m_fillDown.SetSubNodeOwners(this);
				return;
			}
			CreateFillDown();
		}

		private void SetBorder(Border border)
		{
			m_border = border;
			if (m_border != null)
			{
				m_border.SetSubNodeOwners(this);
				return;
			}
			CreateBorder();
		}

		private void SetDataPoints(StockSeriesData[] points)
		{
			// The whole swap happens under the coordinates lock, so CalcPoints never sees a new
			// array with an old count.
			lock (m_objLockCoordinates)
			{
				m_aDataPoints = points;
				m_iPointCount = m_aDataPoints.Length;
				this.SetCurrentValue(DataCountProperty, m_iPointCount);
				m_stat.PointCount = m_iPointCount;
				// The X range is taken from the first and last records, so records are expected in
				// date order; with no records, no owner or no X axis the previous range and
				// validity flag stay as they were.
				if (m_iPointCount > 0 && m_owner != null && m_axisX != null)
				{
					m_stat.XMin = m_axisX.DateTimeToAxisValue(m_aDataPoints[0].Date);
					m_stat.XMax = m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
					m_stat.StatDataValid = true;
				}
			}
		}

		#region Public methods

		/// <summary>
		/// Event handler for data appearance customization
		/// </summary>
		public event CustomStockDataAppearanceHandler CustomStockDataAppearance
		{
			add
			{
				CustomStockDataAppearanceHandler my = m_customDataPointAppearance;
				CustomStockDataAppearanceHandler newApp;
				do
				{
					newApp = my;
					CustomStockDataAppearanceHandler combined = newApp + value;
					// Lock-free subscribe: the combined delegate is stored only if the field still
					// holds the value read; otherwise the loop retries with the newer value, so
					// concurrent subscriptions are not lost.
					my = Interlocked.CompareExchange(ref m_customDataPointAppearance, combined, newApp);
				}

				while (my != newApp);
			}

			remove
			{
				CustomStockDataAppearanceHandler my = m_customDataPointAppearance;
				CustomStockDataAppearanceHandler newApp;
				do
				{
					newApp = my;
					CustomStockDataAppearanceHandler combined = newApp - value;
					// Removal uses the same compare-and-retry loop.
					my = Interlocked.CompareExchange(ref m_customDataPointAppearance, combined, newApp);
				}

				while (my != newApp);
			}
		}

		/// <summary>
		/// Adds StockSeriesPoints into the end of series.
		/// Invalidate chart optional.
		/// </summary>
		/// <param name="points"></param>
		/// <param name="invalidateChart"></param>
		/// <returns></returns>
		public int AddPoints(StockSeriesData[] points, bool invalidateChart)
		{
			// Null or empty input changes nothing and returns the current count.
			if (points == null || points.Length == 0)
			{
				return m_iPointCount;
			}

			lock (m_objLockCoordinates)
			{
				// Grows only when the new records do not fit into the spare capacity; 10 stored
				// records plus 6 new ones in a 12-slot array give a new size of 6 * 16 / 4 = 24.
				if (m_iPointCount + points.Length > m_aDataPoints.Length)
				{
					//6/4 seems to be good memory allocation increase ratio
					int iNewSize = (6 * (m_iPointCount + points.Length) / 4);
					StockSeriesData[] memoryBuffer = null;
					try
					{
						memoryBuffer = new StockSeriesData[iNewSize];
					}
					catch (OutOfMemoryException)
					{
						// After a failed allocation a full collection is forced and the allocation
						// tried once more; a second failure reports a memory error to the owner
						// and returns without appending anything.
						GC.Collect();
						try
						{
							memoryBuffer = new StockSeriesData[iNewSize];
						}
						catch (OutOfMemoryException exc)
						{
							if (m_owner != null)
							{
								m_owner.RaiseOnError(ErrorType.MemoryAllocationError, this, "StockSeries.AddPoints: Failed to resize points array", exc.StackTrace, false);
							}
							return m_iPointCount;
						}
					}
					Array.Copy(m_aDataPoints, memoryBuffer, m_iPointCount);
					m_aDataPoints = memoryBuffer;
				}

				// New records go right after the last valid one, then the count moves past them.
				Array.Copy(points, 0, m_aDataPoints, m_iPointCount, points.Length);
				m_iPointCount += points.Length;
				m_stat.PointCount = m_iPointCount;
				if (m_iPointCount > 0 && m_owner != null && m_axisX != null)
				{
					m_stat.XMin = m_axisX.DateTimeToAxisValue(m_aDataPoints[0].Date);
					m_stat.XMax = m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
					m_stat.StatDataValid = true;
				}
			}

			lock (m_lockPointsChanged)
			{
				m_bAddingPoints = true;
				// Publishes the possibly grown buffer, so the DataPoints getter can return an
				// array with unused slots beyond DataCount.
				this.SetCurrentValue(DataPointsProperty, m_aDataPoints);
			}
			this.SetCurrentValue(DataCountProperty, m_iPointCount);

			bool bScrolling = false;
			if (m_owner != null && m_axisX != null)
			{
				// In sweeping scroll mode with the scroll position past the axis maximum, the
				// forward flag is left as it was and only the reverse flag is set.
				bScrolling = m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum;
			}

			//Set recalculate flags
			if (!bScrolling)
				m_aRecalculatePlotRange[0] = true;
			m_aRecalculatePlotRange[1] = true;
			if (invalidateChart)
			{
				// Without invalidateChart the records are stored but this call raises no change
				// notification.
				ChildPropertyChanged(this, this, 0, "");
			}
			return m_iPointCount;
		}

		#endregion

		#region Calculations

		/// <summary>
		/// Calculates stock series points 
		/// </summary>
		/// <param name="minX"></param>
		/// <param name="maxX"></param>
		/// <param name="width"></param>
		/// <param name="marginLeft"></param>
		/// <param name="marginRight"></param>
		/// <param name="stockIndex">0 for forward, 1 for reverse</param>
		/// <param name="viewMinX"></param>
		/// <param name="lookBackCount"></param>
		/// <param name="endOffset"></param>
		/// <returns></returns>
		internal unsafe StockSeriesPointCoordinates[] CalcPoints(double minX, double maxX, int width, int marginLeft, int marginRight, int stockIndex, double viewMinX, int lookBackCount, double endOffset)
		{
			// Clearing first means an early null return leaves no stale coordinates for hit
			// testing.
			m_listPointCoordinates.Clear();
			if (m_axisY == null || m_axisX == null || m_owner == null || m_iPointCount < 1)
			{
				return null;
			}

			//Get top of first Y segment and height of segment
			float fTop, fSegmentHeight;
			// Y values are mapped into the first graph segment of the Y axis, from its top over
			// its height.
			m_axisY.GetGraphSegmentTopAndHeight(out fTop, out fSegmentHeight);

			//Get scales
			double dScaleX = 1;
			double dScaleY = 1;

			bool bXAxisReversed = m_axisX.m_bReversed;
			bool bYAxisReversed = m_axisY.m_bReversed;

			double dMarginLeft = marginLeft;
			// Right edge of the plot in pixels; on a reversed X axis it is pulled in one pixel, so
			// width 650 with right margin 100 gives 549.
			double dMarginRight = width - marginRight;
			if (bXAxisReversed)
			{
				dMarginRight--;
			}
			double dGraphWidth = width - dMarginLeft - marginRight;

			double dMinPixelY = m_axisY.m_dMinimum;
			double dMaxPixelY = m_axisY.m_dMaximum;

			//Is axisY logarithmic
			bool axisYLogRange = m_axisY.m_scaleType == ScaleType.Logarithmic;
			//Is axisX logarithmic
			bool axisXLogRange = m_axisX.m_scaleType == ScaleType.Logarithmic;

			double dXStart = m_axisX.AxisValueToLogarithmicValue(minX);
			double dXEnd = m_axisX.AxisValueToLogarithmicValue(maxX);

			if (maxX - minX != 0.0)
			{
				// Pixels per axis unit: width 650, margins 50 and 100 and an X range of 0 to 499
				// give (650 - 1 - 50 - 100) / 499 = 1; a zero range keeps the scale at 1.
				dScaleX = (width - 1 - marginLeft - marginRight) / (maxX - minX);
			}

			//Fix scale y
			if (dMaxPixelY - dMinPixelY != 0.0)
			{
				// Same idea vertically: a 101 pixel segment over values 0 to 100 gives (101 - 1) /
				// 100 = 1 pixel per unit.
				dScaleY = (fSegmentHeight - 1.0F) / (dMaxPixelY - dMinPixelY);
			}

			StockSeriesPointCoordinates[] pointCoords = null;
			lock (m_objLockCoordinates)
			{
				// X value of the newest record; if it lies before the visible start, no record can
				// be drawn.
				double dlastX = this.m_axisX.DateTimeToAxisValue(this.m_aDataPoints[m_iPointCount - 1].Date);
				double dViewStart = Math.Max(minX, viewMinX);

				//No visible points
				if (dlastX < dViewStart)
				{
					return null;
				}

				//Define draw start point
				if (stockIndex == 0)
				{
					// Each pass resumes from the X value where its previous call stopped, so
					// consecutive calls process new records only.
					dViewStart = Math.Max(dViewStart, this.m_dForwardStartingCoordX);
				}
				else
				{
					dViewStart = Math.Max(dViewStart, this.m_dReverseEndingCoordX);
				}

				int searchStart = m_iForwardDrawMaxIndex + 1;
				if (stockIndex == 1)
				{
					searchStart = m_iReverseDrawMaxIndex + 1;
				}
				// A search from index 0 means this pass has processed nothing since the last
				// reset.
				if (searchStart == 0)
				{
					m_bEmptyView = false;
				}

				// Gives the first record at or after dViewStart when scanning forward, or the last
				// one at or before it when scanning back from searchStart.
				int searchFrom = this.FindDrawStartingPoint(dViewStart, searchStart);

				//Step back to draw preceding items too
				searchFrom -= Math.Min(searchFrom, lookBackCount);

				if (stockIndex == 0)
				{
					// The start is then raised past the last index this pass already processed, so
					// no record is processed twice by the same pass.
					if (searchFrom <= this.m_iForwardDrawMaxIndex)
					{
						searchFrom = this.m_iForwardDrawMaxIndex + 1;
					}
				}
				else if (searchFrom <= this.m_iReverseDrawMaxIndex)
				{
					searchFrom = this.m_iReverseDrawMaxIndex + 1;
				}

				if (searchFrom < 0)
				{
					return null;
				}

				if (stockIndex == 1)
				{
					this.m_iReverseDrawMinIndex = searchFrom;
				}
				else
				{
					this.m_iForwardDrawMinIndex = searchFrom;
				}

				if (searchFrom <= m_iPointCount - 1)
				{
					m_stat.XMin = m_axisX.DateTimeToAxisValue(m_aDataPoints[0].Date);
					m_stat.VisibleXMin = m_axisX.DateTimeToAxisValue(m_aDataPoints[searchFrom].Date);
				}

				//Allocate memory making assumption, that each point is visible
				int searchSize = m_iPointCount - searchFrom + 1;
				// One slot more than the remaining records is allocated, so the array has at least
				// one element even when searchFrom equals m_iPointCount, which &pointCoords[0]
				// below needs.
				pointCoords = new StockSeriesPointCoordinates[searchSize];
				m_listPointCoordinates = new List<StockSeriesPointCoordinates>(searchSize * 2);
				int coordIndex = 0;

				if (m_iPointCount > 0)
				{
					m_stat.XMax = m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
					m_stat.VisibleXMax = m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
					m_stat.StatDataValid = true;
				}
				else
				{
					m_stat.StatDataValid = false;
				}

				// Opposite extremes, so the first mapped record sets both.
				double calculatedMinYValue = double.MaxValue;
				double calculatedMaxYValue = double.MinValue;

				int visiblePointCount = 0;
				double dDate = 0;
				// Half of ItemWidth, 4.5 for the default 9, used to center the body and for the
				// view test.
				float barHalfWidth = this.m_iItemWidth / 2f;
				bool foundVisibleMax = false;

				// The array is pinned and filled through a pointer kept at slot coordIndex, so
				// skipped records leave no gaps.
				fixed (StockSeriesPointCoordinates* valuesPtrBase = &pointCoords[0])
				{
					StockSeriesPointCoordinates* pointValuesPtr = valuesPtrBase;
					int i = searchFrom;

					for (; i < m_iPointCount; i++)
					{
						StockSeriesData currentSeriesData = m_aDataPoints[i];
						// Counted before the view test, so records skipped as off-screen still
						// count in VisiblePointCount.
						visiblePointCount++;
						dDate = this.m_axisX.DateTimeToAxisValue(currentSeriesData.Date);
						// endOffset shifts every record's X by the same axis amount before
						// mapping.
						dDate += endOffset;
						float X;
						if (axisXLogRange)
						{
							if (bXAxisReversed)
							{
								// On a logarithmic X axis the position is the share of the log
								// range: with log bounds 0 and 2 and a value at log 1, X is the
								// left margin plus half of dGraphWidth - 1, measured leftward from
								// the right edge when reversed.
								X = (float)(dMarginRight - (this.m_axisX.AxisValueToLogarithmicValue(dDate) - dXStart) * (dGraphWidth - 1) / (dXEnd - dXStart));
							}
							else
							{
								X = (float)(dMarginLeft + (this.m_axisX.AxisValueToLogarithmicValue(dDate) - dXStart) * (dGraphWidth - 1) / (dXEnd - dXStart));
							}
						}
						else if (bXAxisReversed)
						{
							// On a reversed linear axis X runs leftward from dMarginRight: with
							// the numbers above, a record at axis value 100 lands at 549 - 100 =
							// 449, and at 50 + 100 = 150 when not reversed.
							X = (float)(dMarginRight - (dDate - minX) * dScaleX);
						}
						else
						{
							X = (float)(dMarginLeft + (dDate - minX) * dScaleX);
						}

						//Stop when the previous point is already beyond the view
						if (i > 0)
						{
							double dPreviousX = m_axisX.DateTimeToAxisValue(m_aDataPoints[i - 1].Date);
							// The loop stops only once the previous record is past maxX, so one
							// record beyond maxX is still mapped; that record's X value becomes
							// this pass's next starting point.
							if (maxX < dPreviousX)
							{
								m_stat.VisibleXMax = dPreviousX;
								if (stockIndex == 0)
								{
									this.m_dForwardStartingCoordX = dPreviousX;
								}
								else
								{
									this.m_dReverseEndingCoordX = dPreviousX;
								}
								foundVisibleMax = true;
								break;
							}
						}

						//Make sure point is in view range
						if ((X + barHalfWidth) < m_owner.m_viewXY.m_iMarginLeft || (m_owner.ViewPixelWidth + m_owner.m_viewXY.m_iMarginLeft) < (X - barHalfWidth))
						{
							continue;
						}

						//Calculate position in pixel format
						float open = GetCoordFromValue(fTop, fSegmentHeight, dScaleY, dMinPixelY, bYAxisReversed, axisYLogRange, currentSeriesData.Open);
						float close = GetCoordFromValue(fTop, fSegmentHeight, dScaleY, dMinPixelY, bYAxisReversed, axisYLogRange, currentSeriesData.Close);
						float low = GetCoordFromValue(fTop, fSegmentHeight, dScaleY, dMinPixelY, bYAxisReversed, axisYLogRange, currentSeriesData.Low);
						float high = GetCoordFromValue(fTop, fSegmentHeight, dScaleY, dMinPixelY, bYAxisReversed, axisYLogRange, currentSeriesData.High);

						// Visible Y extremes come from the raw High and Low values, not from pixel
						// positions.
						if (calculatedMaxYValue < currentSeriesData.High)
						{
							calculatedMaxYValue = currentSeriesData.High;
						}
						if (currentSeriesData.Low < calculatedMinYValue)
						{
							calculatedMinYValue = currentSeriesData.Low;
						}

						//Make sure that open and close do not cause 0 height area to be drawn
						if (Math.Abs(open - close) < 1)
						{
							// Open at pixel 200.3 and close at 200.8 become a 1 pixel body; the
							// close pixel is moved, not the open.
							close = open + 1;
						}
						pointValuesPtr->Index = i;
						// Equal Open and Close count as falling and take the down colors.
						pointValuesPtr->CloseAboveOpen = currentSeriesData.Open < currentSeriesData.Close;
						// The body rectangle starts at the smaller pixel Y of open and close, is
						// as tall as their difference and is centered on X.
						pointValuesPtr->Range = new RectangleF(X - barHalfWidth, open < close ? open : close, m_iItemWidth, Math.Abs(open - close));
						pointValuesPtr->Low = new PointFloat(X, low);
						pointValuesPtr->High = new PointFloat(X, high);
						pointValuesPtr->Transaction = currentSeriesData.Transaction;
						pointValuesPtr->Volume = currentSeriesData.Volume;

						// The list gets a copy of the struct, so later edits to the array do not
						// reach it.
						m_listPointCoordinates.Add(pointCoords[coordIndex]);
						coordIndex++;

						//Move pointer
						pointValuesPtr = valuesPtrBase + coordIndex;
					}

					if (stockIndex == 0)
					{
						// The last index scanned, whether drawn or skipped, marks where this pass
						// continues next time.
						this.m_iForwardDrawMaxIndex = i - 1;
					}
					else
					{
						this.m_iReverseDrawMaxIndex = i - 1;
					}
				}

				//If no visible Max found, than use last point
				if (m_iPointCount > 0 && !foundVisibleMax)
				{
					if (stockIndex == 0)
					{
						this.m_dForwardStartingCoordX = dlastX;
					}
					else
					{
						this.m_dReverseEndingCoordX = dlastX;
					}
				}

				//Init statistics values
				m_stat.VisibleYMax = calculatedMaxYValue;
				m_stat.VisibleYMin = calculatedMinYValue;
				m_stat.VisiblePointCount = visiblePointCount;
				m_stat.StatDataValid = true;

				//Strip unused memory
				Array.Resize(ref pointCoords, coordIndex);
			}

			//Return coordinates
			return pointCoords;
		}

		/// <summary>
		/// Maps a price to a pixel Y inside the segment; on a normal linear axis larger values sit
		/// higher: top 10, height 101, minimum 0, scale 1 and value 25 give 10 + 100 - 25 = 85, and
		/// on a reversed axis 10 + 25 = 35.
		/// </summary>
		private float GetCoordFromValue(float top, float height, double fSegmentScale, double fMinValue, bool bYAxisReversed, bool axisYLogRange, double value)
		{
			float _coord = 0;
			if (axisYLogRange)
			{
				if (bYAxisReversed)
				{
					// Logarithmic axes use the axis's current log bounds instead of the passed
					// minimum and scale.
					_coord = top + (float)((m_axisY.AxisValueToLogarithmicValue(value) - m_axisY.m_dLogCurrentMinimum) * (height - 1d) / (m_axisY.m_dLogCurrentMaximum - m_axisY.m_dLogCurrentMinimum));
				}
				else
				{
					_coord = top + height - 1 - (float)((m_axisY.AxisValueToLogarithmicValue(value) - m_axisY.m_dLogCurrentMinimum) * (height - 1d) / (m_axisY.m_dLogCurrentMaximum - m_axisY.m_dLogCurrentMinimum));
				}
			}
			else if (bYAxisReversed)
			{
				_coord = top - (float)((value - fMinValue) * -fSegmentScale);
			}
			else
			{
				_coord = top + height - 1 - (float)((value - fMinValue) * fSegmentScale);
			}
			return _coord;
		}

		internal LineSeriesCoordinateSolveResult SolveCoordinateNearestPoint(int scrX, int scrY)
		{
			LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
			result.CoordTop = 0;
			result.CoordBottom = 0;
			result.NearestX = 0;

			// Checked before taking the mouse lock, so an empty series answers at once.
			if (m_iPointCount < 1)
			{
				result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return result;
			}
			lock (this.m_objLockMouse)
			{
				// Search nearest point using binary search algorithm
				if (this.m_listPointCoordinates != null && this.m_listPointCoordinates.Count > 0)
				{
					// Searches an array snapshot of the list taken while holding the mouse lock.
					return SolveCoordinateNearestPoint(scrX, this.m_listPointCoordinates.ToArray());
				}
				result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return result;
			}
		}

		/// <summary>
		/// Binary search over column centers, the truncated midpoint of each body rectangle,
		/// expecting centers to rise with array position; it narrows lo and hi toward scrX, keeps
		/// the closest center seen, and when one candidate remains compares it with that best and
		/// returns OK. An exact match returns at once. With centers 10, 20 and 30 and scrX 22, lo
		/// moves to 20, hi to 30, and NearestX ends as 20.
		/// </summary>
		private LineSeriesCoordinateSolveResult SolveCoordinateNearestPoint(int scrX, StockSeriesPointCoordinates[] coords)
		{
			LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
			int distColumn = int.MaxValue;
			int dist = int.MaxValue;
			int lo = 0;
			int hi = coords.Length;

			for (; ; )
			{
				int mid = (lo + hi) / 2;
				StockSeriesPointCoordinates point = coords[mid];
				int newDistColumn = (int)(point.Range.Left + point.Range.Right) / 2;

				if (mid == lo)
				{
					if (Math.Abs(newDistColumn - scrX) < Math.Abs(result.NearestX - scrX))
					{
						result.NearestX = newDistColumn;
						result.CoordTop = point.Range.Top;
						result.CoordBottom = point.Range.Bottom;
						result.MinIndex = point.Index;
						result.PointCount = 1;
					}
					else if (mid + 1 == hi)
					{
 						point = coords[mid];
						newDistColumn = (int)(point.Range.Left + point.Range.Right) / 2;
						if (Math.Abs(newDistColumn - scrX) < Math.Abs(result.NearestX - scrX))
						{
							result.NearestX = newDistColumn;
							result.CoordTop = point.Range.Top;
							result.CoordBottom = point.Range.Bottom;
							result.MinIndex = point.Index;
						}
						result.PointCount = 1;
					}
					result.SolveStatus = LineSeriesSolveStatus.OK;
					return result;
				}

				if (newDistColumn < scrX)
				{
					dist = scrX - newDistColumn;
					lo = mid;
				}
				else if (scrX < newDistColumn)
				{
					dist = newDistColumn - scrX;
					hi = mid;
				}
				else
				{
					result.NearestX = newDistColumn;
					result.CoordTop = point.Range.Top;
					result.CoordBottom = point.Range.Bottom;
					result.SolveStatus = LineSeriesSolveStatus.OK;
					return result;
				}

				if (dist < distColumn)
				{
					distColumn = dist;
					result.NearestX = newDistColumn;
					result.CoordTop = point.Range.Top;
					result.CoordBottom = point.Range.Bottom;
				}
			}
		}

		/// <summary>
		/// Recalculates stock data, using custom appearance when it has been set
		/// </summary>
		/// <param name="stockIndex"></param>
		/// <param name="coords"></param>
		internal void RecalculateStockData(int stockIndex, ref StockSeriesPointCoordinates[] coords)
		{
			// The custom path runs whenever any handler is subscribed and builds render items per
			// record, while the cached path puts all records of one direction into a single line
			// item.
			if (m_customDataPointAppearance != null)
			{
				RecalculateStockDataWithCustomData(stockIndex, ref coords);
				return;
			}
			RecalculateStockDataUsingCache(stockIndex, ref coords);
		}

		/// <summary>
		/// Recalculates stock data using custom data appearance customization
		/// </summary>
		/// <param name="stockIndex"></param>
		/// <param name="coords"></param>
		private void RecalculateStockDataWithCustomData(int stockIndex, ref StockSeriesPointCoordinates[] coords)
		{
			if (m_axisX == null || m_axisY == null)
			{
				return;
			}

			// Marks the pass as custom, so IsMouseOver rebuilds item widths from m_aWidths instead
			// of hit-testing render items.
			m_bAllOptimized = false;

			//Calculate data point colors and sizes with custom appearance call
			CalculateCustomStockData(ref coords);
			int offset = m_aWidths.Length - coords.Length;

			List<RenderItem> items = new List<RenderItem>();

			for (int index = coords.Length, i = 0; i < index; i++)
			{
				StockSeriesPointCoordinates point = coords[i];

				// The stick runs vertically from High to Low at the body's center.
				float X = (point.Range.Left + point.Range.Right) / 2f;
				float high = point.High.Y;
				float low = point.Low.Y;

				PointFloat[] linePoints = new PointFloat[2];
				linePoints[0].X = X;
				linePoints[0].Y = high;
				linePoints[1].X = X;
				linePoints[1].Y = low;

				LineStyle lineStyle = new LineStyle(null);
				// CalculateCustomStockData appends each batch to the end of the arrays, so this
				// batch starts at offset.
				lineStyle.m_color = point.CloseAboveOpen ? Color.FromArgb(m_aBarFillUpColors[offset + i]) : Color.FromArgb(m_aBarFillDownColors[offset + i]);
				// During highlight steps or area pointer mode the color is mixed by factor 50
				// toward the owner's blink color or the glow color and another drawing pass is
				// requested; any other highlight mode, or no highlight, clears that request.
				if (m_iHighlightStepsLeft != 0 || m_bAreaPointerMode)
				{
					if (m_mouseHighlight == MouseOverHighlight.Blink)
					{
						RequireAnotherPass = true;
						m_owner.m_iHighlightAnimationCount++;
						lineStyle.m_color = ChartTools.CalcGradient(lineStyle.m_color, m_owner.m_blinkColor, 50);
					}
					else if (m_mouseHighlight == MouseOverHighlight.Simple)
					{
						RequireAnotherPass = true;
						lineStyle.m_color = ChartTools.CalcGradient(lineStyle.m_color, DefaultColors.GlowEffectGradientColor, 50);
					}
					else
					{
						RequireAnotherPass = false;
					}
				}
				else
				{
					RequireAnotherPass = false;
				}
				lineStyle.m_fWidth = m_iStickWidth;
				items.Add(m_owner.m_rd.NewLineSeries(linePoints, false, lineStyle, true, false));

				// Bars add two ticks: with X 100 and width 9 they span 95.5 to 100 and 100 to
				// 104.5. A rising record gets its open tick on the lower body edge at the left and
				// its close tick on the upper edge at the right; a reversed X axis swaps the sides
				// and a reversed Y axis swaps the edges.
				if (m_style == StockStyle.Bars)
				{
					float halfWidth = m_aWidths[offset + i] / 2f;
					float left = X - halfWidth;
					float right = X + halfWidth;
					float top = point.Range.Top;
					float bottom = point.Range.Bottom;
					if (m_axisY.m_bReversed)
					{
						top = point.Range.Bottom;
						bottom = point.Range.Top;
					}

					PointFloat[] openTick = new PointFloat[2];
					PointFloat[] closeTick = new PointFloat[2];
					if (point.CloseAboveOpen)
					{
						PointFloat p1 = new PointFloat(left, bottom);
						if (m_axisX.m_bReversed)
						{
							p1.X = right;
						}
						PointFloat p2 = new PointFloat(X, bottom);
						PointFloat p3 = new PointFloat(X, top);
						PointFloat p4 = new PointFloat(right, top);
						if (m_axisX.m_bReversed)
						{
							p4.X = left;
						}
						openTick[0] = p1;
						openTick[1] = p2;
						closeTick[0] = p3;
						closeTick[1] = p4;
					}
					else
					{
						PointFloat p1 = new PointFloat(left, top);
						if (m_axisX.m_bReversed)
						{
							p1.X = right;
						}
						PointFloat p2 = new PointFloat(X, top);
						PointFloat p3 = new PointFloat(X, bottom);
						PointFloat p4 = new PointFloat(right, bottom);
						if (m_axisX.m_bReversed)
						{
							p4.X = left;
						}
						openTick[0] = p1;
						openTick[1] = p2;
						closeTick[0] = p3;
						closeTick[1] = p4;
					}
					items.Add(m_owner.m_rd.NewLineSeries(openTick, false, lineStyle, true, false));
					items.Add(m_owner.m_rd.NewLineSeries(closeTick, false, lineStyle, true, false));
				}
			}

			//Combine the results into one item
			if (stockIndex == 0)
			{
				// All items of the batch become one combined item; forward batches go to
				// m_discStickUp and reverse batches to m_discStickUpReverse, whatever each
				// record's direction.
				m_discStickUp.Add(m_owner.m_rd.CombineItems(items));
			}
			else
			{
				m_discStickUpReverse.Add(m_owner.m_rd.CombineItemsOffset(items, 0f));
			}

			// For candle styles the batch coordinates are also stored in the batch list of their
			// pass.
			if (m_style == StockStyle.CandleStick || m_style == StockStyle.OptimizedCandleStick)
			{
				if (stockIndex == 0)
				{
					m_aForwardCoordinatesBatches.Add(coords);
					return;
				}
				m_aReverseCoordinatesBatches.Add(coords);
			}
		}

		/// <summary>
		/// Recalculates stock data using series colors
		/// </summary>
		/// <param name="stockIndex"></param>
		/// <param name="coords"></param>
		internal void RecalculateStockDataUsingCache(int stockIndex, ref StockSeriesPointCoordinates[] coords)
		{
			if (m_axisX == null || m_axisY == null)
			{
				return;
			}

			// Marks the pass as cached, so IsMouseOver may hit-test render items for the optimized
			// candle style.
			m_bAllOptimized = true;

			Color colorStickUp = m_colorStickUp;
			Color colorStickDown = m_colorStickDown;
			Color colorFillUp = m_fillUp.m_color;
			Color colorFillDown = m_fillDown.m_color;
			Color colorFillUp2 = m_fillUp.m_colorGradient;
			Color colorFillDown2 = m_fillDown.m_colorGradient;

			// Highlighting blends all six colors by factor 50 toward the blink or glow color once
			// for the whole batch, and requests another pass as the custom path does.
			if (m_iHighlightStepsLeft != 0 || m_bAreaPointerMode)
			{
				if (m_mouseHighlight == MouseOverHighlight.Blink)
				{
					RequireAnotherPass = true;
					m_owner.m_iHighlightAnimationCount++;
					colorStickUp = ChartTools.CalcGradient(colorStickUp, m_owner.m_blinkColor, 50);
					colorStickDown = ChartTools.CalcGradient(colorStickDown, m_owner.m_blinkColor, 50);
					colorFillUp = ChartTools.CalcGradient(colorFillUp, m_owner.m_blinkColor, 50);
					colorFillDown = ChartTools.CalcGradient(colorFillDown, m_owner.m_blinkColor, 50);
					colorFillUp2 = ChartTools.CalcGradient(colorFillUp2, m_owner.m_blinkColor, 50);
					colorFillDown2 = ChartTools.CalcGradient(colorFillDown2, m_owner.m_blinkColor, 50);
				}
				else if (m_mouseHighlight == MouseOverHighlight.Simple)
				{
					RequireAnotherPass = true;
					colorStickUp = ChartTools.CalcGradient(colorStickUp, DefaultColors.GlowEffectGradientColor, 50);
					colorStickDown = ChartTools.CalcGradient(colorStickDown, DefaultColors.GlowEffectGradientColor, 50);
					colorFillUp = ChartTools.CalcGradient(colorFillUp, DefaultColors.GlowEffectGradientColor, 50);
					colorFillDown = ChartTools.CalcGradient(colorFillDown, DefaultColors.GlowEffectGradientColor, 50);
					colorFillUp2 = ChartTools.CalcGradient(colorFillUp2, DefaultColors.GlowEffectGradientColor, 50);
					colorFillDown2 = ChartTools.CalcGradient(colorFillDown2, DefaultColors.GlowEffectGradientColor, 50);
				}
				else
				{
					RequireAnotherPass = false;
				}
			}
			else
			{
				RequireAnotherPass = false;
			}

			//Create styles
			LineStyle stickUp = new LineStyle(null);
			LineStyle stickDown = new LineStyle(null);
			stickUp.m_color = colorStickUp;
			stickUp.m_fWidth = m_iStickWidth;
			stickDown.m_color = colorStickDown;
			stickDown.m_fWidth = m_iStickWidth;

			// Worst-case buffers: two points per record for sticks and, for bars, four more for
			// the two ticks; upCount and downCount tell how much of each is filled.
			PointFloat[] linesUp = new PointFloat[coords.Length * 2];
			PointFloat[] linesDown = new PointFloat[coords.Length * 2];
			PointFloat[] barsUp = null;
			PointFloat[] barsDown = null;

			int index = coords.Length;
			int upCount = 0;
			int downCount = 0;

			if (this.m_style == StockStyle.Bars)
			{
				barsUp = new PointFloat[coords.Length * 4];
				barsDown = new PointFloat[coords.Length * 4];
			}

			bool reverse = m_axisX.m_bReversed;
			for (int i = 0; i < index; i++)
			{
				StockSeriesPointCoordinates point = coords[i];

				float middle = (point.Range.Left + point.Range.Right) / 2f;
				float left = point.Range.Left;
				float right = point.Range.Right;
				float top = point.Range.Top;
				float bottom = point.Range.Bottom;
				// On a reversed Y axis top and bottom swap, so ticks still land on the open and
				// close prices.
				if (m_axisY.m_bReversed)
				{
					top = point.Range.Bottom;
					bottom = point.Range.Top;
				}

				if (point.CloseAboveOpen)
				{
					// Each stick is a High-Low point pair; records are split by direction so each
					// buffer can be drawn in one color.
					linesUp[upCount * 2] = point.High;
					linesUp[upCount * 2 + 1] = point.Low;

					if (this.m_style == StockStyle.Bars)
					{
						PointFloat p1 = new PointFloat(left, bottom);
						if (reverse)
						{
							p1.X = right;
						}
						PointFloat p2 = new PointFloat(middle, bottom);
						PointFloat p3 = new PointFloat(middle, top);
						PointFloat p4 = new PointFloat(right, top);
						if (reverse)
						{
							p4.X = left;
						}
						barsUp[upCount * 4] = p1;
						barsUp[upCount * 4 + 1] = p2;
						barsUp[upCount * 4 + 2] = p3;
						barsUp[upCount * 4 + 3] = p4;
					}
					upCount++;
				}
				else
				{
					linesDown[downCount * 2] = point.High;
					linesDown[downCount * 2 + 1] = point.Low;

					if (this.m_style == StockStyle.Bars)
					{
						PointFloat p1 = new PointFloat(left, top);
						if (reverse)
						{
							p1.X = right;
						}
						PointFloat p2 = new PointFloat(middle, top);
						PointFloat p3 = new PointFloat(middle, bottom);
						PointFloat p4 = new PointFloat(right, bottom);
						if (reverse)
						{
							p4.X = left;
						}

						barsDown[downCount * 4] = p1;
						barsDown[downCount * 4 + 1] = p2;
						barsDown[downCount * 4 + 2] = p3;
						barsDown[downCount * 4 + 3] = p4;
					}
					downCount++;
				}
			}

			switch (m_style)
			{
				case StockStyle.Bars:
					//Combine the lines
					PointFloat[] tempBufferUp = new PointFloat[upCount * 6];
					Array.Copy(linesUp, tempBufferUp, upCount * 2);
					Array.Copy(barsUp, 0, tempBufferUp, upCount * 2, upCount * 4);

					//Combine the lines
					PointFloat[] tempBufferDown = new PointFloat[downCount * 6];
					Array.Copy(linesDown, tempBufferDown, downCount * 2);
					Array.Copy(barsDown, 0, tempBufferDown, downCount * 2, downCount * 4);

					if (stockIndex == 0)
					{
						m_discStickUp.Add(m_owner.m_rd.NewLineSeries(tempBufferUp, true, stickUp, true, false));
						m_discStickDown.Add(m_owner.m_rd.NewLineSeries(tempBufferDown, true, stickDown, true, false));
						return;
					}
					m_discStickUpReverse.Add(m_owner.m_rd.NewLineSeries(tempBufferUp, true, stickUp, true, false));
					m_discStickDownReverse.Add(m_owner.m_rd.NewLineSeries(tempBufferDown, true, stickDown, true, false));
					return;
				case StockStyle.OptimizedCandleStick:
					// Trims the buffers to their filled length before handing them to the
					// renderer.
					Array.Resize(ref linesUp, upCount * 2);
					Array.Resize(ref linesDown, downCount * 2);

					if (stockIndex == 0)
					{
						m_discStickUp.Add(m_owner.m_rd.NewLineSeries(linesUp, true, stickUp, true, false));
						m_discStickDown.Add(m_owner.m_rd.NewLineSeries(linesDown, true, stickDown, true, false));
						// The optimized style turns all bodies of the batch into one fill item
						// built from the coordinates and the possibly highlighted fill colors.
						m_discFill.Add(m_owner.m_rd.NewOptimizedCandleStickFill(coords, colorFillUp, colorFillUp2, colorFillDown, colorFillDown2, m_fillUp.m_enumGradientFillType, m_fillDown.m_enumGradientFillType));
						return;
					}
					m_discStickUpReverse.Add(m_owner.m_rd.NewLineSeries(linesUp, true, stickUp, true, false));
					m_discStickDownReverse.Add(m_owner.m_rd.NewLineSeries(linesDown, true, stickDown, true, false));
					m_discFillReverse.Add(m_owner.m_rd.NewOptimizedCandleStickFill(coords, colorFillUp, colorFillUp2, colorFillDown, colorFillDown2, m_fillUp.m_enumGradientFillType, m_fillDown.m_enumGradientFillType));
					return;
				case StockStyle.CandleStick:
					Array.Resize(ref linesUp, upCount * 2);
					Array.Resize(ref linesDown, downCount * 2);

					if (stockIndex == 0)
					{
						m_discStickUp.Add(m_owner.m_rd.NewLineSeries(linesUp, true, stickUp, true, false));
						m_discStickDown.Add(m_owner.m_rd.NewLineSeries(linesDown, true, stickDown, true, false));
						// The plain candle style stores the coordinates instead, and below keeps
						// the fill colors used for this batch in the m_lastCandle fields.
						m_aForwardCoordinatesBatches.Add(coords);
					}
					else
					{
						m_discStickUpReverse.Add(m_owner.m_rd.NewLineSeries(linesUp, true, stickUp, true, false));
						m_discStickDownReverse.Add(m_owner.m_rd.NewLineSeries(linesDown, true, stickDown, true, false));
						m_aReverseCoordinatesBatches.Add(coords);
					}

					//Cache the created colors
					m_lastCandleFillUpStartColor = colorFillUp;
					m_lastCandleFillUpEndColor = colorFillUp2;
					m_lastCandleFillDownStartColor = colorFillDown;
					m_lastCandleFillDownEndColor = colorFillDown2;
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Calculates custom stock data
		/// </summary>
		/// <param name="coords"></param>
		private void CalculateCustomStockData(ref StockSeriesPointCoordinates[] coords)
		{
			// Builds one entry per coordinate from the record at its Index, prefilled with
			// ItemWidth and the series colors as ARGB integers, so a handler that changes nothing
			// reproduces the default look.
			int count = coords.Length;
			StockSeriesData[] data = new StockSeriesData[count];
			int[] widths = new int[count];
			int[] stickUp = new int[count];
			int[] stickDown = new int[count];
			int[] candleUp = new int[count];
			int[] candleUpGradient = new int[count];
			int[] candleDown = new int[count];
			int[] candleDownGradient = new int[count];

			int stickUpColor = m_colorStickUp.ToArgb();
			int stickDownColor = m_colorStickDown.ToArgb();
			int fillUpColor = m_fillUp.m_color.ToArgb();
			int fillUpGradientColor = m_fillUp.m_colorGradient.ToArgb();
			int fillDownColor = m_fillDown.m_color.ToArgb();
			int fillDownGradientColor = m_fillDown.m_colorGradient.ToArgb();

			for (int i = 0; i < count; i++)
			{
				StockSeriesData currentStockSeriesData = m_aDataPoints[coords[i].Index];

				data[i] = currentStockSeriesData;
				widths[i] = m_iItemWidth;
				stickUp[i] = stickUpColor;
				stickDown[i] = stickDownColor;
				candleUp[i] = fillUpColor;
				candleUpGradient[i] = fillUpGradientColor;
				candleDown[i] = fillDownColor;
				candleDownGradient[i] = fillDownGradientColor;
			}

			// The handler may change entries or replace whole arrays through ref; the returned
			// arrays are what gets stored.
			m_customDataPointAppearance(data, ref widths, ref stickUp, ref stickDown, ref candleUp, ref candleUpGradient, ref candleDown, ref candleDownGradient);

			// The first batch after a reset is stored as is.
			if (m_aWidths == null)
			{
				m_aWidths = widths;
				m_aBarFillUpColors = stickUp;
				m_aBarFillDownColors = stickDown;
				m_aCandleFillUpStartColors = candleUp;
				m_aCandleFillUpEndColors = candleUpGradient;
				m_aCandleFillDownStartColors = candleDown;
				m_aCandleFillDownEndColors = candleDownGradient;
				return;
			}

			// Later batches are appended: 5 stored widths plus a batch of 3 give 8, with the batch
			// at indexes 5 to 7, matching offset = 8 - 3 in RecalculateStockDataWithCustomData.
			int oldWidthsLength = m_aWidths.Length;
			int newSize = count + oldWidthsLength;
			int[] target = new int[newSize];
			Array.Copy(m_aWidths, 0, target, 0, oldWidthsLength);
			Array.Copy(widths, 0, target, oldWidthsLength, count);
			m_aWidths = target;

			target = new int[newSize];
			Array.Copy(m_aBarFillUpColors, 0, target, 0, oldWidthsLength);
			Array.Copy(stickUp, 0, target, oldWidthsLength, count);
			m_aBarFillUpColors = target;

			target = new int[newSize];
			Array.Copy(m_aBarFillDownColors, 0, target, 0, oldWidthsLength);
			Array.Copy(stickDown, 0, target, oldWidthsLength, count);
			m_aBarFillDownColors = target;

			target = new int[newSize];
			Array.Copy(m_aCandleFillUpStartColors, 0, target, 0, oldWidthsLength);
			Array.Copy(candleUp, 0, target, oldWidthsLength, count);
			m_aCandleFillUpStartColors = target;

			target = new int[newSize];
			Array.Copy(m_aCandleFillUpEndColors, 0, target, 0, oldWidthsLength);
			Array.Copy(candleUpGradient, 0, target, oldWidthsLength, count);
			m_aCandleFillUpEndColors = target;

			target = new int[newSize];
			Array.Copy(m_aCandleFillDownStartColors, 0, target, 0, oldWidthsLength);
			Array.Copy(candleDown, 0, target, oldWidthsLength, count);
			m_aCandleFillDownStartColors = target;

			target = new int[newSize];
			Array.Copy(m_aCandleFillDownEndColors, 0, target, 0, oldWidthsLength);
			Array.Copy(candleDownGradient, 0, target, oldWidthsLength, count);
			m_aCandleFillDownEndColors = target;
		}

		#endregion

		#region Events

		public override bool IsMouseOver(int x, int y)
		{
			// The selection is cleared first, so a miss leaves GetItemOnMouseLocation returning
			// false.
			m_iSelectedIndex = -1;

			if (!base.IsMouseOver(x, y))
			{
				return false;
			}

			// With the optimized style after a cached recalculation the test runs on render items:
			// fills first, then falling and rising sticks, forward and reverse; this path leaves
			// m_iSelectedIndex at -1.
			if (m_style == StockStyle.OptimizedCandleStick && m_bAllOptimized)
			{
				//Check fills
				foreach (RenderItem item in m_discFill)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}
				foreach (RenderItem item in m_discFillReverse)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}
				//Check sticks
				foreach (RenderItem item in m_discStickDown)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}
				foreach (RenderItem item in m_discStickDownReverse)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}
				foreach (RenderItem item in m_discStickUp)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}
				foreach (RenderItem item in m_discStickUpReverse)
				{
					if (RenderItemTools.HitTest(item, x, y))
					{
						return true;
					}
				}

				//Not found
				return false;
			}

			//Do not check point if it is not calculated at all
			if (m_listPointCoordinates == null)
			{
				return false;
			}

			float scrX = x;
			float scrY = y;
			PointF point = new PointF(x, y);
			int index, count = m_listPointCoordinates.Count;
			for (index = 0; index < count; index++)
			{
				StockSeriesPointCoordinates item = m_listPointCoordinates[index];

				// After a custom pass the body width comes from m_aWidths, centered on the
				// original body; item is a copy, so the stored coordinates stay unchanged.
				if (!m_bAllOptimized)
				{
					float offsetX = item.Range.Left + (item.Range.Width / 2f);
					if (m_aWidths == null)
					{
						//Not calculated yet
						return false;
					}
					item.Range.X = offsetX - m_aWidths[index] / 2f;
					item.Range.Width = m_aWidths[index];
				}

				// Candle styles first test the body rectangle.
				if (m_style == StockStyle.CandleStick || m_style == StockStyle.OptimizedCandleStick)
				{
					if (item.Range.Contains(point.X, point.Y))
					{
						m_iSelectedIndex = item.Index;
						return true;
					}
				}

				//Calculate left, right, top and bottom values
				float itemLeft = item.High.X - m_iStickWidth / 2;
				float itemRight = itemLeft + m_iStickWidth;
				float itemMin = Math.Min(item.High.Y, item.Low.Y);
				float itemMax = itemMin + Math.Abs(item.High.Y - item.Low.Y);

				//Return if inside item
				if ((itemLeft <= scrX && scrX <= itemRight) && (itemMin <= scrY && scrY <= itemMax))
				{
					m_iSelectedIndex = item.Index;
					return true;
				}
				
				// Bars also test each tick as a box StickWidth tall around the tick's Y, reaching
				// from the body edge to the stick; Abs(Range.Left - Low.X) is half the body width.
				// A rising record's left tick sits on the lower body edge and its right tick on
				// the upper edge, mirrored on reversed axes as in drawing.
				if (this.m_style == StockStyle.Bars)
				{
					if (item.CloseAboveOpen)
					{
						//Left tick
						itemMin = item.Range.Bottom - m_iStickWidth / 2;
						if (m_axisY.m_bReversed)
						{
							itemMin = item.Range.Top - m_iStickWidth / 2;
						}
						itemMax = itemMin + m_iStickWidth;
						if (m_axisX.m_bReversed)
						{
							itemRight = Math.Max(item.Range.Left, item.Low.X);
							itemRight = Math.Max(itemRight, item.Range.Right);
							itemLeft = itemRight - Math.Abs(item.Range.Left - item.Low.X);
						}
						else
						{
							itemLeft = Math.Min(item.Range.Left, item.Low.X);
							itemLeft = Math.Min(itemLeft, item.Range.Right);
							itemRight = itemLeft + Math.Abs(item.Range.Left - item.Low.X);
						}
						if ((itemLeft <= scrX && scrX <= itemRight) && (itemMin <= scrY && scrY <= itemMax))
						{
							m_iSelectedIndex = item.Index;
							return true;
						}

						//Right tick
						itemMin = item.Range.Top - m_iStickWidth / 2;
						if (m_axisY.m_bReversed)
						{
							itemMin = item.Range.Bottom - m_iStickWidth / 2;
						}
						itemMax = itemMin + m_iStickWidth;
						if (m_axisX.m_bReversed)
						{
							itemLeft = Math.Min(item.Range.Left, item.Low.X);
							itemLeft = Math.Min(itemLeft, item.Range.Right);
							itemRight = itemLeft + Math.Abs(item.Range.Left - item.Low.X);
						}
						else
						{
							itemRight = Math.Max(item.Range.Left, item.Low.X);
							itemRight = Math.Max(itemRight, item.Range.Right);
							itemLeft = itemRight - Math.Abs(item.Range.Left - item.Low.X);
						}
						if ((itemLeft <= scrX && scrX <= itemRight) && (itemMin <= scrY && scrY <= itemMax))
						{
							m_iSelectedIndex = item.Index;
							return true;
						}
					}
					else
					{
						//Left tick
						itemMin = item.Range.Top - m_iStickWidth / 2;
						if (m_axisY.m_bReversed)
						{
							itemMin = item.Range.Bottom - m_iStickWidth / 2;
						}
						itemMax = itemMin + m_iStickWidth;
						if (m_axisX.m_bReversed)
						{
							itemRight = Math.Max(item.Range.Left, item.Low.X);
							itemRight = Math.Max(itemRight, item.Range.Right);
							itemLeft = itemRight - Math.Abs(item.Range.Left - item.Low.X);
						}
						else
						{
							itemLeft = Math.Min(item.Range.Left, item.Low.X);
							itemLeft = Math.Min(itemLeft, item.Range.Right);
							itemRight = itemLeft + Math.Abs(item.Range.Left - item.Low.X);
						}
						if ((itemLeft <= scrX && scrX <= itemRight) && (itemMin <= scrY && scrY <= itemMax))
						{
							m_iSelectedIndex = item.Index;
							return true;
						}

						//Right tick
						itemMin = item.Range.Bottom - m_iStickWidth / 2;
						if (m_axisY.m_bReversed)
						{
							itemMin = item.Range.Top - m_iStickWidth / 2;
						}
						itemMax = itemMin + m_iStickWidth;
						if (m_axisX.m_bReversed)
						{
							itemLeft = Math.Min(item.Range.Left, item.Low.X);
							itemLeft = Math.Min(itemLeft, item.Range.Right);
							itemRight = itemLeft + Math.Abs(item.Range.Left - item.Low.X);
						}
						else
						{
							itemRight = Math.Max(item.Range.Left, item.Low.X);
							itemRight = Math.Max(itemRight, item.Range.Right);
							itemLeft = itemRight - Math.Abs(item.Range.Left - item.Low.X);
						}
						if ((itemLeft <= scrX && scrX <= itemRight) && (itemMin <= scrY && scrY <= itemMax))
						{
							m_iSelectedIndex = item.Index;
							return true;
						}
					}
				}
			}
			return false;
		}

		internal override bool OnMouse(MouseEventArgs e, MouseEventType type, HitTestData updater, bool skipUpdater, bool exclusive)
		{
			return base.OnMouse(e, type, updater, skipUpdater, exclusive);
		}

		/// <summary>
		/// Gets the stock item under the mouse.
		/// </summary>
		/// <param name="item">Stock item</param>
		/// <returns>true, if item was selected</returns>
		public bool GetItemOnMouseLocation(out StockSeriesData item)
		{
			// The stored index is checked against the current count, since records may have been
			// cleared after the hit test; on failure item is a default record.
			if (m_iSelectedIndex < 0 || m_iPointCount - 1 < m_iSelectedIndex)
			{
				item = new StockSeriesData();
				return false;
			}
			item = m_aDataPoints[m_iSelectedIndex];
			return true;
		}

		public bool GetXMinMax(out double dXMin, out double dXMax)
		{
			dXMin = 0;
			dXMax = 0;
			if (m_iPointCount <= 0)
			{
				return false;
			}

			// Like SetDataPoints, takes the first and last records as the X range, relying on date
			// order.
			if ((this.m_owner != null) && (this.m_axisX != null))
			{
				dXMin = m_axisX.DateTimeToAxisValue(m_aDataPoints[0].Date);
				dXMax = m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets minimum and maximum of High and Low values in the given X range.
		/// </summary>
		/// <param name="yMin"></param>
		/// <param name="yMax"></param>
		/// <param name="xRangeMin"></param>
		/// <param name="xRangeMax"></param>
		/// <param name="ignoreZeros"></param>
		/// <returns></returns>
		public bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			if (m_owner == null || m_axisX == null)
			{
				yMin = 0;
				yMax = 0;
				return false;
			}

			// Steps are searched from index 0; a -1 result, meaning no point at or after
			// xRangeMin, leaves nothing to scan. The loop exits once X passes xRangeMax.
			int searchFrom = FindDrawStartingPoint(xRangeMin, 0);
			if (searchFrom < 0)
			{
				searchFrom = m_iPointCount;
			}

			double calculatedMinValue = double.MaxValue;
			double calculatedMaxValue = double.MinValue;
			yMin = 0;
			yMax = 0;
			bool anyFound = false;
			double point;
			// Both High and Low of each record feed the extremes; with ignoreZeros a value of
			// exactly 0 is skipped, while the record still sets anyFound, so yMin and yMax can
			// come back as double.MaxValue and double.MinValue.
			for (int i = searchFrom; i < m_iPointCount; i++)
			{
				double axisX = m_axisX.DateTimeToAxisValue(m_aDataPoints[i].Date);
				if (axisX > xRangeMax)
				{
					break;
				}
				
				//Calculate high
				point = m_aDataPoints[i].High;

				//Ignore zeros
				if (!ignoreZeros || !(point == 0.0))
				{
					if (point > calculatedMaxValue)
					{
						calculatedMaxValue = point;
					}
					if (point < calculatedMinValue)
					{
						calculatedMinValue = point;
					}
				}

				//Calculate low
				point = m_aDataPoints[i].Low;

				//Ignore zeros
				if (!ignoreZeros || !(point == 0.0))
				{
					if (point > calculatedMaxValue)
					{
						calculatedMaxValue = point;
					}
					if (point < calculatedMinValue)
					{
						calculatedMinValue = point;
					}
				}
				anyFound = true;
			}

			yMin = calculatedMinValue;
			yMax = calculatedMaxValue;
			return anyFound;
		}

		/// <summary>
		/// Finds draw starting point based on x coordinate
		/// </summary>
		/// <param name="x"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		private int FindDrawStartingPoint(double x, int from)
		{
			// Returns -1 with no records, no owner or axis, or when the newest record lies before
			// x. With records at axis values 1, 2, 3, 4 and x = 2.5, a start of 0 scans forward to
			// index 2, the first value at or after x, while a start of 3 scans back to index 1,
			// the last value at or before x.
			if (m_iPointCount == 0)
			{
				return -1;
			}

			if (m_owner == null || m_axisY == null || m_axisX == null)
			{
				return -1;
			}

			if (m_axisX.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date) < x)
			{
				return -1;
			}

			int searchFrom = 0;
			// A start at or past the count falls back to 0.
			if (from < m_iPointCount)
			{
				searchFrom = from;
			}

			if (m_axisX.DateTimeToAxisValue(this.m_aDataPoints[searchFrom].Date) > x)
			{
				//Search backwards
				for (int i = searchFrom; i >= 0; i--)
				{
					if (m_axisX.DateTimeToAxisValue(this.m_aDataPoints[i].Date) <= x)
					{
						return i;
					}
				}
			}
			else
			{
				//Search forwards
				for (int i = searchFrom; i < m_iPointCount; i++)
				{
					if (m_axisX.DateTimeToAxisValue(this.m_aDataPoints[i].Date) >= x)
					{
						return i;
					}
				}
			}
			// Reached only when the backward scan finds no value at or before x.
			return 0;
		}

		public override void Clear()
		{
			// Records are dropped under the coordinates lock; the properties, per-pass state and
			// redraw request follow outside it.
			lock (m_objLockCoordinates)
			{
				m_aDataPoints = new StockSeriesData[ciDataPointsInitialSize];
				m_iPointCount = 0;
				m_stat.PointCount = m_iPointCount;
				m_stat.StatDataValid = false;
			}
			this.SetCurrentValue(DataPointsProperty, m_aDataPoints);
			this.SetCurrentValue(DataCountProperty, m_iPointCount);
			ResetStockValues();
			ChildPropertyChanged(this, this, 0, "");
		}
		
		internal override void ResetStockValues()
		{
			// Visible statistics go to empty-range sentinels and are marked invalid until
			// CalcPoints fills them again.
			m_stat.PointCount = m_iPointCount;
			m_stat.VisiblePointCount = 0;
			m_stat.VisibleXMax = double.MinValue;
			m_stat.VisibleXMin = double.MaxValue;
			m_stat.VisibleYMax = double.MinValue;
			m_stat.VisibleYMin = double.MaxValue;
			m_stat.StatDataValid = false;
			if (m_axisX != null)
			{
				// Both passes restart from the axis minimum with no records processed, so the next
				// CalcPoints calls recompute every visible record.
				m_dForwardStartingCoordX = m_axisX.m_dMinimum;
				m_dReverseEndingCoordX = m_axisX.m_dMinimum;
			}
			else
			{
				m_dForwardStartingCoordX = 0;
				m_dReverseEndingCoordX = 0;
			}
			if (this.m_aRecalculatePlotRange == null)
			{
				m_aRecalculatePlotRange = new bool[2];
			}
			m_aRecalculatePlotRange[0] = true;
			m_aRecalculatePlotRange[1] = true;
			m_iForwardDrawMinIndex = 0;
			m_iReverseDrawMinIndex = 0;
			m_iForwardDrawMaxIndex = -1;
			m_iReverseDrawMaxIndex = -1;
			if (m_discStickDown != null)
			{
				m_discStickDown.Clear();
			}
			if (m_discStickDownReverse != null)
			{
				m_discStickDownReverse.Clear();
			}
			if (m_discStickUp != null)
			{
				m_discStickUp.Clear();
			}
			if (m_discStickUpReverse != null)
			{
				m_discStickUpReverse.Clear();
			}
			if (m_discFill != null)
			{
				m_discFill.Clear();
			}
			if (m_discFillReverse != null)
			{
				m_discFillReverse.Clear();
			}
			if (m_aForwardCoordinatesBatches != null)
			{
				m_aForwardCoordinatesBatches.Clear();
			}
			if (m_aReverseCoordinatesBatches != null)
			{
				m_aReverseCoordinatesBatches.Clear();
			}

			// Nulling the custom arrays makes the next CalculateCustomStockData store its batch
			// directly instead of appending.
			m_aWidths = null;
			m_aBarFillDownColors = null;
			m_aBarFillUpColors = null;
			m_aCandleFillDownStartColors = null;
			m_aCandleFillDownEndColors = null;
			m_aCandleFillUpStartColors = null;
			m_aCandleFillUpEndColors = null;

			m_fLastFillBottomY = 0;
			if (m_listSeriesEventMarkers != null)
			{
				foreach (SeriesEventMarker m in m_listSeriesEventMarkers)
				{
					m.m_rectSymbolPage0 = RectangleF.Empty;
					m.m_rectSymbolPage1 = RectangleF.Empty;
				}
			}
		}

		internal override void ResetStockValues2()
		{
			base.ResetStockValues2();
			m_lastFillUp = null;
			m_lastFillDown = null;
		}

		/// <summary>
		/// Translate all x coordinates
		/// </summary>
		/// <param name="translation"></param>
		internal void TranslateCoordinates(float translation)
		{
			// StockSeriesPointCoordinates is a struct, so each entry is copied, shifted and
			// written back; changing the copy alone would leave the list as it was.
			for (int index = m_listPointCoordinates.Count, i = 0; i < index; i++)
			{
				StockSeriesPointCoordinates pointCoordinates = m_listPointCoordinates[i];
				pointCoordinates.Range.X += translation;
				m_listPointCoordinates[i] = pointCoordinates;
			}
		}

		/// <summary>
		/// Shifts the first batch of coordinates and returns it
		/// </summary>
		/// <param name="batches"></param>
		/// <param name="start"></param>
		/// <returns></returns>
		internal StockSeriesPointCoordinates[] GetAllCoordinates(List<StockSeriesPointCoordinates[]> batches, float start)
		{
			if (batches == null)
			{
				return null;
			}
			if (batches.Count == 0)
			{
				return null;
			}

			// The shift is applied in place to the array held in the list, so each call adds start
			// again to that same batch.
			StockSeriesPointCoordinates[] firstBatch = batches[0];
			for (int index = firstBatch.Length, i = 0; i < index; i++)
			{
				firstBatch[i].Range.X += start;
			}
			return firstBatch;
		}

		/// <summary>
		/// Acquires all the stock series coordinates
		/// </summary>
		/// <param name="batches"></param>
		/// <param name="start"></param>
		/// <returns></returns>
		internal StockSeriesPointCoordinates[] GetAllStockSeriesCoordinates(List<StockSeriesPointCoordinates[]> batches, float start)
		{
			if (batches == null)
			{
				return null;
			}
			if (batches.Count == 0)
			{
				return null;
			}
			// A single batch is returned as is, without the shift.
			if (batches.Count == 1)
			{
				return batches[0];
			}

			//Get the aggregate set of results and return as one pass
			StockSeriesPointCoordinates[] points = GetAllCoordinates(batches, start);
			StockSeriesPointCoordinates[] allCoords = new StockSeriesPointCoordinates[points.Length + batches[1].Length];
			Array.Copy(points, 0, allCoords, 0, points.Length);
			Array.Copy(batches[1], 0, allCoords, points.Length, batches[1].Length);
			if (allCoords.Length < 1)
			{
				return null;
			}
			return allCoords;
		}

		#region Serialization

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Binary deserialization skips NonSerialized fields and their initializers, so these
			// lists come back null and are recreated here before the base handler runs.
			if (this.m_discStickDown == null)
			{
				this.m_discStickDown = new List<RenderItem>();
			}
			if (this.m_discStickDownReverse == null)
			{
				this.m_discStickDownReverse = new List<RenderItem>();
			}
			if (this.m_discStickUp == null)
			{
				this.m_discStickUp = new List<RenderItem>();
			}
			if (this.m_discStickUpReverse == null)
			{
				this.m_discStickUpReverse = new List<RenderItem>();
			}
			if (this.m_discFill == null)
			{
				this.m_discFill = new List<RenderItem>();
			}
			if (this.m_discFillReverse == null)
			{
				this.m_discFillReverse = new List<RenderItem>();
			}
			if (this.m_aForwardCoordinatesBatches == null)
			{
				this.m_aForwardCoordinatesBatches = new List<StockSeriesPointCoordinates[]>();
			}
			if (this.m_aReverseCoordinatesBatches == null)
			{
				this.m_aReverseCoordinatesBatches = new List<StockSeriesPointCoordinates[]>();
			}
			if (this.m_listSeriesEventMarkers == null)
			{
				this.m_listSeriesEventMarkers = new SeriesEventMarkerObservableCollection(this);
			}
			base.OnDeserialized(context);
		}

		#endregion

		#region SeriesXYBase

		internal override bool MakeStockLegend(out string text)
		{
			// The legend shows the title text and follows the base series' legend visibility flag.
			text = m_title.m_strTitleText;
			return base.m_bShowInLegendBox;
		}
		internal override Color GetStockLegendColor()
		{
			return m_title.m_color;
		}

		#endregion SeriesXYBase

		#region Item list event handler

		/// <summary>
		/// Handles and relays the ListChanged event of item list to 
		/// StockSeries's ChildPropertyChanged event
		/// </summary>
		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			ChildPropertyChanged(this, sender, 0, "");
		}

		#endregion

		/// <summary>
		/// Event for GradientUp, GradientDown, LineUp, LineDown, and Title changes
		/// </summary>
		/// <param name="relayer">relayer of the event</param>
		/// <param name="source">the child which forces redraw</param>
		/// <param name="flags">update flags</param>
		/// <param name="param">parameter</param>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Any fill change is reported with flag 32, the value the fill and appearance property
			// callbacks use, and the series itself is passed on as relayer.
			if (source is Fill)
			{
				flags |= 32U;
			}
			base.ChildPropertyChanged(this, source, flags, param);
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool updatedReferences = base.SetSubNodeOwners(ownerNode);
			if (m_owner != null && m_owner.m_viewXY != null)
			{
				// An assigned axis index that is in range wins and rebinds the axis; otherwise the
				// index is recomputed from the axis currently held.
				if (0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < m_owner.m_viewXY.m_listXAxes.Count)
				{
					m_axisX = m_owner.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
				}
				else if (m_axisX != null)
				{
					m_iAssignXAxisIndex = m_owner.m_viewXY.m_listXAxes.IndexOf(m_axisX);
				}
				if (0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < m_owner.m_viewXY.m_listYAxes.Count)
				{
					m_axisY = m_owner.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
				}
				else if (m_axisY != null)
				{
					m_iAssignYAxisIndex = m_owner.m_viewXY.m_listYAxes.IndexOf(m_axisY);
				}
			}

			// With no up fill, Construct creates fills, border and title, and the call returns
			// true at once without visiting the event markers.
			if (m_fillUp == null)
			{
				this.Construct();
				updatedReferences = true;
				return updatedReferences;
			}

			updatedReferences |= m_fillUp.SetSubNodeOwners(this);
			updatedReferences |= m_fillDown.SetSubNodeOwners(this);
			updatedReferences |= m_border.SetSubNodeOwners(this);
			updatedReferences |= m_title.SetSubNodeOwners(this);
			if (m_listSeriesEventMarkers != null)
			{
				foreach (SeriesEventMarker eventmarker in m_listSeriesEventMarkers)
				{
					updatedReferences |= eventmarker.SetSubNodeOwners(this);
				}
			}

			return updatedReferences;
		}

		#endregion

		#region Load / Save

		/// <summary>
		/// Load data from CSV file format
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="separator"></param>
		/// <returns></returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			// A missing file returns false and leaves the records unchanged.
			if (!File.Exists(fileName))
			{
				return false;
			}

			bool success = true;
			List<StockSeriesData> tempStockSeriesPoints = new List<StockSeriesData>();
			try
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					//Skip the header line
					char CSVseparator, CSVdecimalSeparator;
					ChartTools.CSVSeparatorDataSeparator(separator, out CSVseparator, out CSVdecimalSeparator);
					// The first line is read as a header and discarded; a header-only file yields
					// an empty record set and returns true.
					string line = reader.ReadLine();
					line = reader.ReadLine();

					while (line != null)
					{
						string[] parts = line.Split(CSVseparator);

						// Each row needs exactly seven fields, Date, Open, Close, High, Low,
						// Volume and Transaction, the order SaveToCSV writes.
						if (parts.Length != 1 + 6)
						{
							success = false;
							break;
						}
						StockSeriesData seriesPoint = new StockSeriesData();
						seriesPoint.Date = DateTime.Parse(parts[0]);
						seriesPoint.Open = DoubleParseHelper(parts[1]);
						seriesPoint.Close = DoubleParseHelper(parts[2]);
						seriesPoint.High = DoubleParseHelper(parts[3]);
						seriesPoint.Low = DoubleParseHelper(parts[4]);
						seriesPoint.Volume = UInt64.Parse(parts[5]);
						seriesPoint.Transaction = DoubleParseHelper(parts[6]);
						tempStockSeriesPoints.Add(seriesPoint);
						line = reader.ReadLine();
					}
				}
			}
			catch
			{
				// Any read or parse failure makes the load fail; nothing is assigned, so the
				// previous records stay.
				success = false;
			}

			//Set points
			if (success)
			{
				// Going through the DataPoints property runs DataPointsChanged, which stores the
				// array, updates count and statistics and raises the change notification.
				this.DataPoints = tempStockSeriesPoints.ToArray();
			}
			return success;
		}

		/// <summary>
		/// Save data to CSV file format. Returns true, if file saved. Note,
		/// will delete existing file without warning.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="separator"></param>
		/// <returns></returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			if (File.Exists(fileName))
			{
				// An existing file is deleted and then recreated.
				File.Delete(fileName);
			}
			bool success = false;
			using (StreamWriter writer = File.CreateText(fileName))
			{
				if (m_aDataPoints != null)
				{
					//Get decimal separators
					char CSVseparator, CSVdecimalSeparator;
					ChartTools.CSVSeparatorDataSeparator(separator, out CSVseparator, out CSVdecimalSeparator);

					//Use default headers based on format
					string line;
					// The header matches the column order LoadFromCSV expects.
					writer.WriteLine("Date" + CSVseparator  + "Open" + CSVseparator + "Close" + CSVseparator + "High" + CSVseparator + "Low" + CSVseparator + "Volume" + CSVseparator + "Transaction");

					// Only valid records are written, not the spare capacity AddPoints may leave
					// in the array.
					int index = Math.Min(m_iPointCount, m_aDataPoints.Length);
					for (int i = 0; i < index; i++)
					{
						StockSeriesData seriesPoint = m_aDataPoints[i];
						string exportFormat = "{0}" + CSVseparator + "{1}" + CSVseparator + "{2}" + CSVseparator + "{3}" + CSVseparator + "{4}" + CSVseparator + "{5}" + CSVseparator + "{6}";
						line = String.Format(exportFormat,
							ChartTools.ConvertDateTime(seriesPoint.Date),
							ChartTools.ConvertDouble(seriesPoint.Open, CSVdecimalSeparator),
							ChartTools.ConvertDouble(seriesPoint.Close, CSVdecimalSeparator),
							ChartTools.ConvertDouble(seriesPoint.High, CSVdecimalSeparator),
							ChartTools.ConvertDouble(seriesPoint.Low, CSVdecimalSeparator),
							seriesPoint.Volume.ToString(),
							ChartTools.ConvertDouble(seriesPoint.Transaction, CSVdecimalSeparator)
							);
						writer.WriteLine(line);
					}
				}
				success = true;
			}
			return success;
		}

		#endregion
	}
}
