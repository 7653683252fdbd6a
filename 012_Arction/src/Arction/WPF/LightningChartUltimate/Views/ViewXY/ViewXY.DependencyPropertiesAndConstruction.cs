using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;

using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Maps;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
	{
		#region Dependency properties.

		#region ChartSeries.

		/// <summary>
		/// Gets or sets PointLine series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets PointLine series list. This is a dependency property.")]
		public PointLineSeriesObservableCollection PointLineSeries
		{
			// Each list lives in its dependency property, not in a field. XAML and bindings call
			// GetValue and SetValue directly, bypassing these wrappers, so logic added here would
			// not run for them. The cast passes null through and fails for a value of any other
			// type.
			get { return (PointLineSeriesObservableCollection)GetValue(PointLineSeriesProperty); }
			// Assigning replaces the whole list; adding or removing items in the current list
			// never passes through this setter.
			set { SetValue(PointLineSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets FreeformPointLine series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets FreeformPointLine series list. This is a dependency property.")]
		public FreeformPointLineSeriesObservableCollection FreeformPointLineSeries
		{
			get { return (FreeformPointLineSeriesObservableCollection)GetValue(FreeformPointLineSeriesProperty); }
			set { SetValue(FreeformPointLineSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets sampled data point line series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets sampled data point line series list. This is a dependency property.")]
		public SampleDataSeriesObservableCollection SampleDataSeries
		{
			get { return (SampleDataSeriesObservableCollection)GetValue(SampleDataSeriesProperty); }
			set { SetValue(SampleDataSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets stock data series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets stock data series list. This is a dependency property.")]
		public StockSeriesObservableCollection StockSeries
		{
			get { return (StockSeriesObservableCollection)GetValue(StockSeriesProperty); }
			set { SetValue(StockSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets line segment collection list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets line segment collection list. This is a dependency property.")]
		public LineCollectionObservableCollection LineCollections
		{
			get { return (LineCollectionObservableCollection)GetValue(LineCollectionsProperty); }
			set { SetValue(LineCollectionsProperty, value); }
		}

		/// <summary>
		/// Gets or sets list of evenly spaced intensity grid series. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets list of evenly spaced intensity grid series. This is a dependency property.")]
		public IntensityGridSeriesObservableCollection IntensityGridSeries
		{
			get { return (IntensityGridSeriesObservableCollection)GetValue(IntensityGridSeriesProperty); }
			set { SetValue(IntensityGridSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets list of intensity mesh series. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets list of intensity mesh series. This is a dependency property.")]
		public IntensityMeshSeriesObservableCollection IntensityMeshSeries
		{
			get { return (IntensityMeshSeriesObservableCollection)GetValue(IntensityMeshSeriesProperty); }
			set { SetValue(IntensityMeshSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets high-low series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets high-low series list. This is a dependency property.")]
		public HighLowSeriesObservableCollection HighLowSeries
		{
			get { return (HighLowSeriesObservableCollection)GetValue(HighLowSeriesProperty); }
			set { SetValue(HighLowSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets area series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets area series list. This is a dependency property.")]
		public AreaSeriesObservableCollection AreaSeries
		{
			get { return (AreaSeriesObservableCollection)GetValue(AreaSeriesProperty); }
			set { SetValue(AreaSeriesProperty, value); }
		}

		#endregion

		#region GraphicElements.

		/// <summary>
		/// Gets or sets constant line list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets constant line list. This is a dependency property.")]
		public ConstantLineObservableCollection ConstantLines
		{
			get { return (ConstantLineObservableCollection)GetValue(ConstantLinesProperty); }
			set { SetValue(ConstantLinesProperty, value); }
		}

		/// <summary>
		/// Gets or sets Band list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets Band list. This is a dependency property.")]
		public BandObservableCollection Bands
		{
			get { return (BandObservableCollection)GetValue(BandsProperty); }
			set { SetValue(BandsProperty, value); }
		}

		/// <summary>
		/// Gets or sets Bar series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets Bar series list. This is a dependency property.")]
		public BarSeriesObservableCollection BarSeries
		{
			get { return (BarSeriesObservableCollection)GetValue(BarSeriesProperty); }
			set { SetValue(BarSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets Polygon series list. This is a dependency property.
		/// </summary>
		[Category("ChartSeries")]
		[Description("Gets or sets Polygon series list. This is a dependency property.")]
		public PolygonSeriesObservableCollection PolygonSeries
		{
			get { return (PolygonSeriesObservableCollection)GetValue(PolygonSeriesProperty); }
			set { SetValue(PolygonSeriesProperty, value); }
		}

		/// <summary>
		/// Gets or sets LineSeriesCursors. This is a dependency property.
		/// </summary>
		[Category("Chart")]
		[Description("Gets or sets LineSeriesCursors. This is a dependency property.")]
		public LineSeriesCursorObservableCollection LineSeriesCursors
		{
			get { return (LineSeriesCursorObservableCollection)GetValue(LineSeriesCursorsProperty); }
			set { SetValue(LineSeriesCursorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets chart event markers. This is a dependency property.
		/// </summary>
		[Category("Chart")]
		[Description("Gets or sets chart event markers. This is a dependency property.")]
		public ChartEventMarkerObservableCollection ChartEventMarkers
		{
			get { return (ChartEventMarkerObservableCollection)GetValue(ChartEventMarkersProperty); }
			set { SetValue(ChartEventMarkersProperty, value); }
		}

		/// <summary>
		/// Gets or sets legend box. Shows description of series. This is a dependency property.
		/// </summary>
		[Category("Chart")]
		[Description("Gets or sets legend box. Shows description of series. This is a dependency property.")]
		public LegendBoxXY LegendBox
		{
			get { return (LegendBoxXY)GetValue(LegendBoxProperty); }
			set { SetValue(LegendBoxProperty, value); }
		}

		/// <summary>
		/// Gets or sets Maps. This is a dependency property.
		/// </summary>
		[DependsOn("YAxes")]
		[DependsOn("XAxes")]
		[Category("Chart")]
		[Description("Gets or sets Maps. This is a dependency property.")]
		public Map Maps
		{
			// The DependsOn attributes make XAML serialization handle YAxes and XAxes before Maps,
			// so Maps is written and read after both axis lists.
			get { return (Map)GetValue(MapsProperty); }
			set { SetValue(MapsProperty, value); }
		}

		/// <summary>
		/// Gets or sets automatic title placement settings. This is a dependency property.
		/// </summary>
		[Category("Chart")]
		[Description("Gets or sets automatic title placement settings. This is a dependency property.")]
		public AutoLabelLocator TitlesAutoPlacement
		{
			get { return (AutoLabelLocator)GetValue(TitlesAutoPlacementProperty); }
			set { SetValue(TitlesAutoPlacementProperty, value); }
		}

		#endregion

		#endregion

		/// <summary>
		/// Delegate for event Zoomed.
		/// </summary>
		/// <param name="xRanges">List of X scale naviagion range changes.</param>
		/// <param name="yRanges">List of Y scale naviagion range changes.</param>
		/// <param name="cancelRendering">Parameter to cancel chart redering. Set to true if you don't want chart to render.</param>
		[Description("Delegate for event Zoomed.")]
		public delegate void ZoomedHandler(List<RangeInfo> xRanges, List<RangeInfo> yRanges, ref bool cancelRendering);

		/// <summary>
		/// Delegate for event Panned.
		/// </summary>
		/// <param name="xRanges">List of X scale naviagion (=zoom and pan) ranges.</param>
		/// <param name="yRanges">List of Y scale naviagion ranges.</param>
		[Description("Delegate for event Panned.")]
		public delegate void PannedHandler(List<RangeInfo> xRanges, List<RangeInfo> yRanges);

		/// <summary>
		/// Delegate for event BeforeZooming.
		/// </summary>
		/// <param name="xRanges">List of X scale expected naviagion (=zoom and pan) ranges.</param>
		/// <param name="yRanges">List of Y scale expected naviagion ranges.</param>
		/// <param name="byWheel">Parameter is true when zooming is caused by mouse wheel.</param>
		/// <param name="cancel">Parameter to cancel zooming.</param>
		[Description("Delegate for event BeforeZooming.")]
		public delegate void BeforeZoomingHandler(List<RangeChangeInfo> xRanges, List<RangeChangeInfo> yRanges, bool byWheel, ref bool cancel);

		/// <summary>
		/// Delegate for event BeforePanning.
		/// </summary>
		/// <param name="xRanges">List of X scale expected naviagion (=zoom and pan) ranges.</param>
		/// <param name="yRanges">List of Y scale expected naviagion ranges.</param>
		/// <param name="cancel">Parameter to cancel rendering. Set to true if user doesn't want to pan the chart.</param>
		[Description("Delegate for event BeforePanning.")]
		public delegate void BeforePanningHandler(List<RangeChangeInfo> xRanges, List<RangeChangeInfo> yRanges, ref bool cancel);

		/// <summary>
		/// Explicit values 0 to 7 keep int casts and ordering comparisons of stages stable even if
		/// members are reordered.
		/// </summary>
		internal enum InternalStage : int
		{
			Stage0 = 0,
			Stage1 = 1,
			Stage2 = 2,
			Stage3 = 3,
			Stage4 = 4,
			Stage5 = 5,
			Stage6 = 6,
			Stage7 = 7,
		}

		#region Constructors and initialization.

		// Create an instance of the Freezable
		protected override Freezable CreateInstanceCore()
		{
			// Freezable.Clone calls this for an empty instance and then copies values into it.
			// Returning ViewXY keeps the clone the same type as the source, which ClonePrivates
			// relies on.
			return new ViewXY();
		}
		/// <summary>
		/// Clone all fields which are not dependency properties here, to make everything work in design mode.
		/// </summary>
		/// <param name="sourceFreezable"></param>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			// Base fields are copied first, so this override only adds ViewXY's own state.
			// Freezable cloning copies dependency property values but not plain fields, so any
			// plain field that must survive Clone, including in design mode, has to be assigned
			// here.
			base.ClonePrivates(sourceFreezable);
			// The source is expected to be a ViewXY; for any other type the as-cast yields null.
			ViewXY XYFreezable = sourceFreezable as ViewXY;
			// The counters and the JFB and KFB fields are assigned directly, so the clone starts
			// from the source's state. For any reference-typed field, source and clone then share
			// the same instance.
			m_iCountVisibleSeries = XYFreezable.m_iCountVisibleSeries;
			JFB = XYFreezable.JFB;
			KFB = XYFreezable.KFB;
			m_iPreviousTimerRoundXAxisCount = XYFreezable.m_iPreviousTimerRoundXAxisCount;
			m_iPreviousTimerRoundYAxisCount = XYFreezable.m_iPreviousTimerRoundYAxisCount;

		}
		#endregion

        /// <summary>
        /// Calls AstraShowReady on each listed collection in turn. The annotation, series and
        /// graphic-element lists come first and the X and Y axis lists come last.
        /// </summary>
        private void CollectionsClear()
        {
            AstraShowReady(Annotations);
            AstraShowReady(AreaSeries);
            AstraShowReady(Bands);
            AstraShowReady(BarSeries);
            AstraShowReady(ChartEventMarkers);
            AstraShowReady(ConstantLines);
            AstraShowReady(LineSeriesCursors);
            AstraShowReady(FreeformPointLineSeries);
            AstraShowReady(HighLowSeries);
            AstraShowReady(IntensityGridSeries);
            AstraShowReady(IntensityMeshSeries);
            AstraShowReady(PointLineSeries);
            AstraShowReady(PolygonSeries);
            AstraShowReady(SampleDataSeries);
            AstraShowReady(StockSeries);
            AstraShowReady(XAxes);
            AstraShowReady(YAxes);
           
        }
	}
}
