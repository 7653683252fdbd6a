using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using global::A;

namespace Arction.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// This class is base class of point line series.
	/// It includes line drawing feature but all
	/// points have the same style using m_pointStyle.
	/// </summary>
	[Serializable()]
	[Description("This is base class for all sorts of point line series.")]
	public class PointLineSeriesBase : SeriesBaseXY
	{
		#region members

		#region serialization

		/// <summary> Line style used by points having no point styles. </summary>
		internal LineStyle m_lineStyle = null;

		/// <summary> Are the points visible or not. </summary>
		internal bool m_bPointsVisible = false;

		/// <summary>  Points using this style have no special point style. </summary>
		internal PointShapeStyle m_pointStyle;

		/// <summary>  Points rendering optimization</summary>
		internal PointsRenderOptimization m_pointsOptimization = PointsRenderOptimization.None;

		/// <summary> Number of points in the series. </summary>
		[NonSerialized]
		internal int m_iPointCount = 0;

		/// <summary>
		/// Series title.
		/// </summary>
		internal Arction.LightningChartUltimate.Titles.SeriesTitle m_title;

		/// <summary>
		/// Color palette for Y value range.
		/// </summary>
		internal ValueRangePalette m_palette;

		/// <summary>
		/// Use palette for line coloring?
		/// </summary>		
		internal bool m_bUsePalette = false;

		/// <summary>
		/// Is line visible or not.
		/// </summary>
		internal bool m_bLineVisible = true;

		/// <summary>
		/// Statistics of the series.
		/// </summary>
		internal LineSeriesStat m_stat = new LineSeriesStat();

		/// <summary> Scroll mode shift pixel rounding. </summary>
		internal bool m_bScrollModeShiftPixelRounding;

		/// <summary> Are the points created by the designer randomizer. </summary>
		internal bool m_bPointsCreatedByDesignerRandomizer;

		#endregion serialization

		#region non-serialization

		/// <summary> Cached cure number. </summary>
		[NonSerialized]
		internal int m_iCachedCureNumber = -1;

		/// <summary> Cached cure number of the points. </summary>
		[NonSerialized]
		internal int m_iCachedPointsCureNumber = -1;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal int m_iXPointCountStoredInLines;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal double m_dLastXValueStoredInLines;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal double m_dLastYValueStoredInLines;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal int m_iXPointCountStoredInPoints;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal double m_dLastXValueOptim = double.PositiveInfinity;

		/// <summary> Used to optimize drawing. </summary>
		[NonSerialized]
		internal double m_dLastYValueOptim = double.PositiveInfinity;

		/// <summary> Is the coordinate space inverted. </summary>
		[NonSerialized]
		internal bool m_bIsCoordSpaceInverted;

		#region --- optimizations with min and max values ---

		/// <summary> Used to optimize animated ScanLine series. </summary>
		[NonSerialized]
		internal float m_fYMaxOptim = float.MaxValue;

		/// <summary> Used to optimize animated ScanLine series. </summary>
		[NonSerialized]
		internal float m_fYMinOptim = float.MinValue;

		/// <summary> Used to optimize animated ScanLine series. </summary>
		[NonSerialized]
		internal float m_fCoordXMaxOptim = float.MaxValue;

		/// <summary> Used to optimize animated ScanLine series. </summary>
		[NonSerialized]
		internal float m_fCoordXMinOptim = float.MinValue;

		/// <summary> Are the optimization values valid. </summary>
		[NonSerialized]
		internal bool m_bOptimValuesValid;

		#endregion --- optimizations with min and max values ---

		#region --- cursor tracking ---

		/// <summary> Is cursor tracking enabled. </summary>
		internal bool m_bEnableCursorTracking = true;

		/// <summary> Data to coordinate buffer. </summary>
		[NonSerialized]
		internal HH[] m_pDataToCoord;

		/// <summary> Coordinate to data buffer. </summary>
		[NonSerialized]
		internal HH[] m_pCoordToData;

		/// <summary> Main line graphics objects. </summary>
		[NonSerialized]
		internal List<U> m_listMainLineGraphics = new List<U>();

		/// <summary> Other line graphics objects. </summary>
		[NonSerialized]
		internal List<U> m_listLineGraphics = new List<U>();

		/// <summary> Additional line graphics object. </summary>
		[NonSerialized]
		internal U m_extraLineGraphics;

		/// <summary> Vertical line graphics object. </summary>
		[NonSerialized]
		internal U m_verticalLineGraphics;

		/// <summary> Horizontal line graphics object. </summary>
		[NonSerialized]
		internal U m_horizontalLineGraphics;

		/// <summary> Point graphics objects. </summary>
		[NonSerialized]
		internal List<U> m_listPointGraphics = new List<U>();

		/// <summary> Expensive point graphics objects. </summary>
		[NonSerialized]
		internal List<U> m_listPointGraphicsExpensive = new List<U>();

		#endregion --- cursor tracking ---

		/// <summary> Coordinate shift in X direction. </summary>
		[NonSerialized]
		internal float m_fCoordShiftX;

		/// <summary> Coordinate shift in Y direction. </summary>
		[NonSerialized]
		internal float m_fCoordShiftY;

		/// <summary> Is the coordinate shifted. </summary>
		[NonSerialized]
		internal bool m_bCoordShifted;

		/// <summary> Pixel rounding shift. </summary>
		[NonSerialized]
		internal float m_fPixelRoundingShift;

		/// <summary> Point buffer. </summary>
		[NonSerialized]
		internal NB m_pointBuffer;

		/// <summary> Top left of the primitive hit test map. </summary>
		[NonSerialized]
		internal PointFloat m_prevPrimMndTop = new PointFloat();

		/// <summary> Spectrogram object. </summary>
		[NonSerialized]
		internal P m_Spectrogram;

		/// <summary> Point buffer length. </summary>
		[NonSerialized]
		internal int m_iPointBufferLength;

		/// <summary> Main line point count in the buffer. </summary>
		[NonSerialized]
		internal int m_iMainLinePointCountInBuffer;

		/// <summary> Round point count in the buffer. </summary>
		[NonSerialized]
		internal int m_iRoundPointCountInBuffer;

		/// <summary> Primitive hit test map. </summary>
		[NonSerialized]
		internal bool[] m_PrimitiveHitTestMap;

		/// <summary> Width of the primitive hit test map. </summary>
		[NonSerialized]
		internal int m_prevPrimMndWidth;

		/// <summary> PointLine members use this lock
		/// when saving or reading drawData. </summary>
		internal object m_lockDataPoints = new object();

		/// <summary>
		/// Lock for the cursor resolver data.
		/// </summary>
		[NonSerialized()]
		protected object m_lockCursorResolverData = new object();

		/// <summary> Flags for force update drawData on next redraw. 0 = MainLine, 1 = Round points. </summary>
		internal bool[] m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];

		#region --- series palette ---

		/// <summary> Stores palette current cure number. </summary>
		[NonSerialized]
		internal int m_iPaletteCureNumber = -1;

		/// <summary> Color palette range. </summary>
		[NonSerialized]
		internal double m_dColorPaletteRange;

		#endregion --- series palette ---

		#region --- event markers ---

		/// <summary>
		/// Series event markers.
		/// </summary>
		internal List<Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker> m_listSeriesEventMarkers = new List<Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker>();

		/// <summary> Cache series last created size. </summary>
		[NonSerialized]
		internal int m_iAllocatedEventMarkersSize;

		#endregion --- event markers ---

		#endregion non-serialization

		#endregion members

		#region methods

		/// <summary>
		/// Contructor.
		/// </summary>
		/// <param name="owner"></param>
		public PointLineSeriesBase(Views.ViewXY.ViewXY owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Contructor.
		/// </summary>
		public PointLineSeriesBase()
		{
		}

		/// <summary>
		/// Initializes the members.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// The styles, title and palette are created here and not in the field initialisers.
			// SetSubNodeOwners relies on a null point style to detect a series that was never
			// constructed.
			CreateLineStyle();
			Construct_PointMembers();
			CreateTitle();
			Construct_SeriesPalette();

			// XMin starts at MaxValue and XMax at MinValue, so the first added point replaces
			// both.
			m_stat = new LineSeriesStat();
			m_stat.XMin = double.MaxValue;
			m_stat.XMax = double.MinValue;
		}

		/// <summary>
		/// Can be called when line style has to be refreshed, e.g. user defineds wrong line style.
		/// </summary>
		protected virtual void CreateLineStyle()
		{
			//Create a default line style.
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_fWidth = 2f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
		}

		/// <summary>
		/// Constructor helper.
		/// </summary>
		private void Construct_PointMembers()
		{
			//Create a default point style.

			m_pointStyle = new PointShapeStyle(this);
			m_pointStyle.m_color1 = Color.Red;
			m_pointStyle.m_color2 = Color.Black;
			m_pointStyle.m_enumLinearGradientDirection = Direction.None;
			m_pointStyle.m_enumShape = Shape.Circle;
			m_pointStyle.m_fHeight = 10;
			m_pointStyle.m_fWidth = 10;
		}

		/// <summary>
		/// Overridable helper function to create title.
		/// </summary>
		protected virtual void CreateTitle()
		{
			//Create a default title.
			m_title = new Arction.LightningChartUltimate.Titles.SeriesTitle(this);
		}

		/// <summary>
		/// Contructor helper.
		/// </summary>
		private void Construct_SeriesPalette()
		{
			//Create a default color palette for Series Y value range.
			m_palette = new ValueRangePalette(this);
			m_palette.m_dMinValue = 0;
			int iAlpha = 255;
			// The steps are cleared first, so the default palette holds exactly these six steps
			// whatever the constructor added.
			m_palette.m_listSteps.Clear();
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.Blue)), 0));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.Teal)), 10));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.Green)), 20));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.Gold)), 30));
			// The step values are not evenly spaced: 0, 10, 20, 30, 50, 100. The gradient widens
			// toward the top of the range.
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.Red)), 50));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(iAlpha, Color.White)), 100));
			m_palette.m_type = PaletteType.Gradient;
		}


		/// <summary>
		/// Only called by the garbage collector.
		/// </summary>
		~PointLineSeriesBase()
		{
			// The finalizer runs the full Dispose. The fields are set to null after disposal, so a
			// repeat call skips them.
			Dispose();
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public override void Dispose()
		{
			// The base class is disposed first, then this class's point style and point buffer.
			base.Dispose();

			if (m_pointStyle != null)
			{
				m_pointStyle.Dispose();
				m_pointStyle = null;
			}

			// dispose buffers
			if (m_pointBuffer != null)
			{
				m_pointBuffer.Dispose();
				m_pointBuffer = null;
			}
		}

		/// <summary>
		/// Overridable helper function. ERB() is overridden in
		/// PolylineSeries to return proper value.
		/// </summary>
		/// <returns></returns>
		internal virtual bool ERB()
		{
			// The series counts as having data only when at least one point is stored.
			return (0 < m_iPointCount);
		}

		/// <summary>
		/// This function helps to add a series name into legend box.
		/// Returns false if series shouldn't be added
		/// to the legend box.
		/// </summary>
		/// <param name="strName">Series name.</param>
		/// <returns>True if series will be added to legend box.</returns>
		internal override bool DRB(out string strName)
		{
			// Without a title the series is kept out of the legend box and reports an empty name.
			if (m_title == null)
			{
				strName = "";
				return false;
			}
			strName = m_title.m_strTitleText;

			// With a title, m_bShowInLegendBox alone decides.
			return (m_bShowInLegendBox);
		}

		/// <summary>
		/// Series title color to be shown in legend box.
		/// </summary>
		/// <returns></returns>
		internal override Color QQB()
		{
			return m_title.m_color;
		}

		/// <summary>
		/// Sets the line style or creates a default one.
		/// </summary>
		private void private_SetLineStyle(LineStyle lineStyle)
		{
			// Assigning null does not leave the style empty: a default style is created instead,
			// so the LineStyle property never returns null.
			m_lineStyle = lineStyle;
			if (m_lineStyle != null)
			{
				m_lineStyle.SetSubNodeOwners(this);
			}
			else
			{
				CreateLineStyle();
			}
		}

		/// <summary>
		/// Sets the point style or creates a default one.
		/// </summary>
		private void private_SetPointStyle(PointShapeStyle pointStyle)
		{
			// A null point style is replaced by the default point style.
			m_pointStyle = pointStyle;
			if (m_pointStyle != null)
			{
				m_pointStyle.SetSubNodeOwners(this);
			}
			else
			{
				Construct_PointMembers();
			}
		}

		/// <summary>
		/// Sets the title or creates a default one.
		/// </summary>
		private void private_SetTitle(Arction.LightningChartUltimate.Titles.SeriesTitle title)
		{
			// A null title is replaced by a default title, so QQB can read the title color without
			// a null check.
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
		/// Sets the value range palette or creates a default one.
		/// </summary>
		private void private_SetValueRangePalette(ValueRangePalette palette)
		{
			m_palette = palette;
			if (m_palette != null)
			{
				m_palette.SetSubNodeOwners(this);
			}
			else
			{
				Construct_SeriesPalette();
			}
			// UYC runs on both paths, for a palette passed in and for a newly built default one.
			m_palette.UYC();
		}

		#endregion methods

		#region properties

		/// <summary>
		/// Line style.
		/// </summary>
		[Description("Line style.")]
		public virtual LineStyle LineStyle
		{
			get
			{
				return m_lineStyle;
			}
			set
			{
				private_SetLineStyle(value);
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.LinePoints);
			}
		}

		/// <summary>
		/// Are points visible or not.
		/// </summary>
		[DefaultValue(false)]
		[Description("Are points visible or not.")]
		public virtual bool PointsVisible
		{
			get
			{
				return m_bPointsVisible;
			}
			set
			{
				m_bPointsVisible = value;
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.PointsAppearance);
			}
		}

		/// <summary>
		/// Point style.
		/// </summary>
		[Description("Point style.")]
		public virtual PointShapeStyle PointStyle
		{
			get
			{
				return m_pointStyle;
			}
			set
			{
				private_SetPointStyle(value);
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.PointsAppearance);
			}
		}

		/// <summary>
		/// Points rendering optimization
		/// </summary>
		[DefaultValue(PointsRenderOptimization.None)]
		[Description("Points rendering optimization")]
		public PointsRenderOptimization PointsOptimization
		{
			get
			{
				return m_pointsOptimization;
			}
			set
			{
				m_pointsOptimization = value;
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.PointsAppearance);
			}
		}

		/// <summary>
		/// Is line visible or not.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is line visible or not.")]
		public virtual bool LineVisible
		{
			get
			{
				return m_bLineVisible;
			}
			set
			{
				m_bLineVisible = value;
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.PointsAppearance);
			}
		}

		/// <summary>
		/// Point count stored in the Points array.
		/// </summary>
		[Description("Point count stored in the Points array.")]
		public int PointCount
		{
			get
			{
				return m_iPointCount;
			}
		}

		/// <summary>
		/// Series title.
		/// </summary>
		[Description("Series title.")]
		public Arction.LightningChartUltimate.Titles.SeriesTitle Title
		{
			get
			{
				return m_title;
			}
			set
			{
				private_SetTitle(value);
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.None);
			}
		}

		/// <summary>
		/// Series event markers.
		/// </summary>
		[Description("Series event markers.")]
		public List<Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker> SeriesEventMarkers
		{
			get
			{
				return m_listSeriesEventMarkers;
			}
			set
			{
				// Each marker in the new list is given this series as its owner before the change
				// is announced.
				m_listSeriesEventMarkers = value;
				if (m_listSeriesEventMarkers != null)
				{
					foreach (Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker marker in m_listSeriesEventMarkers)
					{
						marker.SetSubNodeOwners(this);
					}
				}
				else
				{
					// Assigning null stores a new empty list, so code that enumerates markers does
					// not need to test for null.
					m_listSeriesEventMarkers = new List<Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker>();
				}
				this.ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.None);
			}
		}

		/// <summary>
		/// Color palette for Y value range.
		/// </summary>
		[Description("Color palette for Y value range.")]
		public ValueRangePalette ValueRangePalette
		{
			get
			{
				return m_palette;
			}
			set
			{
				private_SetValueRangePalette(value);
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.PointsAppearance);
			}
		}

		/// <summary>
		/// Use palette for line coloring?
		/// </summary>		
		[Description("Use palette for line coloring.")]
		[DefaultValue(false)]
		public bool UsePalette
		{
			get
			{
				return m_bUsePalette;
			}
			set
			{
				m_bUsePalette = value;
				ChildPropertyChanged(this, this, ChildPropertyChangedEventArgs.ChangedProperty.None);
			}
		}

		/// <summary>
		/// Statistics of the series.
		/// </summary>
		[Description("Statistics of the series.")]
		public LineSeriesStat Statistics
		{
			get
			{
				return m_stat;
			}
		}

		#endregion properties
		#region non-persistent properties


		/// <summary>
		/// Clears series.
		/// </summary>
		internal override void CQB()
		{
			#region remove references to memory structures manually

			if (m_listMainLineGraphics != null)
				m_listMainLineGraphics.Clear();

			if (m_listLineGraphics != null)
				m_listLineGraphics.Clear();

			// MinValue here, and the counts of zero below, make the next drawing pass treat every
			// point as new.
			m_dLastXValueStoredInLines = double.MinValue;
			m_fCoordShiftX = 0;
			m_fCoordShiftY = 0;

			// Both flags force the main line and the round point draw data to be rebuilt on the
			// next redraw after a clear.
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
			m_iMainLinePointCountInBuffer = 0;
			m_iRoundPointCountInBuffer = 0;
			m_dLastYValueStoredInLines = double.MinValue;
			m_iXPointCountStoredInLines = 0;
			m_iXPointCountStoredInPoints = 0;
			m_iCachedCureNumber = -1;
			m_iCachedPointsCureNumber = -1;
			m_fPixelRoundingShift = 0;

			if (m_listPointGraphics != null)
				m_listPointGraphics.Clear();
			if (m_listPointGraphicsExpensive != null)
				m_listPointGraphicsExpensive.Clear();
			if (m_Spectrogram != null)
			{
				m_Spectrogram.Dispose();
				m_Spectrogram = null;
			}

			// Both cursor tracking buffers are dropped, so SolveYCoordAtXCoord reports
			// NoPointsFound until they are rebuilt.
			lock (m_lockCursorResolverData)
			{
				m_pDataToCoord = m_pCoordToData = null;
			}

			// The IsDisposed check keeps a buffer that was already disposed elsewhere from being
			// disposed a second time here.
			if (m_pointBuffer != null && !m_pointBuffer.IsDisposed)
			{
				m_pointBuffer.Dispose();
				m_pointBuffer = null;
			}
			m_fPixelRoundingShift = 0;
			m_bIsCoordSpaceInverted = false;
			#endregion remove references to memory structures manually

			//Reset stat

			m_stat.PointCount = m_iPointCount;
			m_stat.VisiblePointCount = 0;
			// The visible extremes start at the opposite ends, so the first visible point sets
			// both the minimum and the maximum.
			m_stat.VisibleXMax = double.MinValue;
			m_stat.VisibleXMin = double.MaxValue;
			m_stat.VisibleYMax = double.MinValue;
			m_stat.VisibleYMin = double.MaxValue;
			m_stat.StatDataValid = false;

			//Clear event markers

			if (m_listSeriesEventMarkers != null)
			{
				foreach (Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker marker in m_listSeriesEventMarkers)
				{
					// The stored marker rectangles are emptied, so markers keep no hit area from
					// before the clear.
					marker.m_rectSymbolPage0 = RectangleF.Empty;
					marker.m_rectSymbolPage1 = RectangleF.Empty;
				}
			}
		}

		/// <summary>
		/// Overridden helper for PolylineSeries.
		/// Must override this if line like discrete is used.
		/// Several line segments can use the same points.
		/// TriangleStrip is used as a graphics object.
		/// Returns null if point coordinates can't be calculated 
		/// with the given parameters.
		/// </summary>
		/// <param name="xAxisMax">Assuming to be axis maximum.</param>
		/// <param name="xAxisMin">Assuming to be axis minimun.</param>
		/// <param name="width">Width of the points field.</param>
		/// <param name="pointCount">Number of points in the field.</param>
		/// <param name="height">Height of the points field.</param>
		/// <param name="top">Top of the points field.</param>
		/// <param name="yAxisMax">Assuming to be axis maximum.</param>
		/// <param name="left">Left edge of the point field.</param>
		/// <param name="yAxisMin">Assuming to be axis minimun.</param>
		/// <returns>Points or null.</returns>
		internal virtual PointFloat[] FRB(double xAxisMax, double xAxisMin, int width, int pointCount, int height, int top, double yAxisMax, int left, double yAxisMin)
		{
			// The base returns null, meaning the coordinates can't be calculated. Callers must
			// handle null.
			return null;
		}

		/// <summary>
		/// Overridden helper for PolylineSeries.
		/// Must override this if line like discrete is used.
		/// Several line segments can use the same points.
		/// LineLoop or LineStrip is used as a graphics object.
		/// Returns null if point coordinates can't be calculated 
		/// with the given parameters.
		/// </summary>
		/// <param name="xAxisMax">Assuming to be axis maximum.</param>
		/// <param name="xAxisMin">Assuming to be axis minimun.</param>
		/// <param name="width">Width of the points field.</param>
		/// <param name="pointCount">Number of points in the field.</param>
		/// <param name="height">Height of the points field.</param>
		/// <param name="top">Top of the points field.</param>
		/// <param name="yAxisMax">Assuming to be axis maximum.</param>
		/// <param name="left">Left edge of the point field.</param>
		/// <param name="yAxisMin">Assuming to be axis minimun.</param>
		/// <returns>Points or null.</returns>
		internal virtual PointFloat[] GRB(double xAxisMax, double xAxisMin, int width, int pointCount, int height, int top, double yAxisMax, int left, double yAxisMin)
		{
			return null;
		}

		/// <summary>
		/// Overridden in PolyLineSeries only.
		/// </summary>
		public virtual bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			// The base reports no range. Both outputs are 0 and the return value is false, so
			// callers must check it.
			yMin = 0;
			yMax = 0;
			return false;
		}

		/// <summary>
		/// Releases the vertical and horizontal line graphics.
		/// </summary>
		internal override void RQB()
		{
			base.RQB();
			// Only the references are released. Disposal of these objects is left to the base RQB.
			m_verticalLineGraphics = null;
			m_horizontalLineGraphics = null;
		}

		/// <summary>
		/// Clear series and clears series related event markers.
		/// </summary>
		public override void Clear()
		{
			// Clear only resets draw state, buffers and statistics. The stored point count is
			// reported again, not set to zero here.
			CQB();
		}

		/// <summary>
		/// Finds the index of a data point nearest to the axis values.
		/// </summary>
		/// <param name="xValue">X axis value</param>
		/// <param name="yValue">Y axis value</param>
		/// <param name="pointXValue"></param>
		/// <param name="pointYValue"></param>
		/// <param name="pointIndex"></param>
		/// <param name="pointsType">Selects data to use</param>
		/// <param name="rawPoints">points (used after optimization)</param>
		/// <param name="errorPoints">points (used after optimization), errorBars are used too.</param>
		/// <returns>true if pointIndex points to valid value</returns>
		internal bool DVC(double xValue, double yValue, out double pointXValue, out double pointYValue, out int pointIndex, PointsType pointsType, SeriesPoint[] rawPoints, SeriesErrorPoint[] errorPoints)
		{
			pointIndex = -1;
			pointXValue = 0;
			pointYValue = 0;

			int iCount = m_iPointCount;

			if (m_axisX == null || m_axisY == null || m_ownerNode == null || m_ownerNode.m_viewXY == null)
			{
				return false;
			}

			// Both axes must be linear for the fast path. Any other scale goes through
			// ValueToCoord for every point.
			bool bXLinear = (m_axisX.m_scaleType == ScaleType.Linear && m_axisY.m_scaleType == ScaleType.Linear);

			if (bXLinear)
			{
				// Version 1.
				double dDistanceSquared;
				double dDistanceSquaredMin = double.MaxValue;
				double dXdelta, dYdelta;
				// These are pixels per axis unit, so the distance is measured in screen pixels and
				// X and Y weigh alike. For example, a width of 800 with margins of 50 and 50 over
				// an axis from 0 to 10 gives 700 / 10 = 70 pixels per unit.
				double XFactor = (m_ownerNode.m_iWidth - m_ownerNode.m_viewXY.m_margins.Left - m_ownerNode.m_viewXY.m_margins.Right) / (m_axisX.m_dMaximum - m_axisX.m_dMinimum);
				double YFactor = (m_ownerNode.m_iHeight - m_ownerNode.m_viewXY.m_margins.Top - m_ownerNode.m_viewXY.m_margins.Bottom) / (m_axisY.m_dMaximum - m_axisY.m_dMinimum);

				if (pointsType == PointsType.Series)
				{
					// rawPoints must hold at least m_iPointCount entries when pointsType is
					// Series. errorPoints must hold that many otherwise.
					for (int i = 0; i < iCount; i++)
					{
						dXdelta = (rawPoints[i].X - xValue) * XFactor;
						dYdelta = (rawPoints[i].Y - yValue) * YFactor;
						// The squared distance is compared without a square root. The ordering is
						// the same, and the root would cost time.
						dDistanceSquared = dXdelta * dXdelta + dYdelta * dYdelta;
						// The strict < keeps the lowest index when several points are equally
						// near.
						if (dDistanceSquared < dDistanceSquaredMin)
						{
							dDistanceSquaredMin = dDistanceSquared;
							pointIndex = i;
						}
					}
				}
				else
				{
					for (int i = 0; i < iCount; i++)
					{
						dXdelta = (errorPoints[i].X - xValue) * XFactor;
						dYdelta = (errorPoints[i].Y - yValue) * YFactor;
						dDistanceSquared = dXdelta * dXdelta + dYdelta * dYdelta;
						if (dDistanceSquared < dDistanceSquaredMin)
						{
							dDistanceSquaredMin = dDistanceSquared;
							pointIndex = i;
						}
					}
				}
			}
			else
			{
				// Version 2.
				float dxValue = m_axisX.ValueToCoord(xValue);
				// X
				float dyValue = m_axisY.ValueToCoord(yValue);
				// Y

				float dDistanceSquared;
				float dDistanceSquaredMin = float.MaxValue;
				float dXdelta, dYdelta;
				float dXAxisCoord, dYAxisCoord;

				if (pointsType == PointsType.Series)
				{
					for (int i = 0; i < iCount; i++)
					{
						dXAxisCoord = m_axisX.ValueToCoord(rawPoints[i].X);
						dYAxisCoord = m_axisY.ValueToCoord(rawPoints[i].Y);
						dXdelta = dXAxisCoord - dxValue;
						dYdelta = dYAxisCoord - dyValue;
						dDistanceSquared = dXdelta * dXdelta + dYdelta * dYdelta;
						if (dDistanceSquared < dDistanceSquaredMin)
						{
							dDistanceSquaredMin = dDistanceSquared;
							pointIndex = i;
						}
					}
				}
				else
				{
					for (int i = 0; i < iCount; i++)
					{
						dXAxisCoord = m_axisX.ValueToCoord(errorPoints[i].X);
						dYAxisCoord = m_axisY.ValueToCoord(errorPoints[i].Y);
						dXdelta = dXAxisCoord - dxValue;
						dYdelta = dYAxisCoord - dyValue;
						dDistanceSquared = dXdelta * dXdelta + dYdelta * dYdelta;
						if (dDistanceSquared < dDistanceSquaredMin)
						{
							dDistanceSquaredMin = dDistanceSquared;
							pointIndex = i;
						}
					}
				}
			}

			// pointIndex stays -1 when the count is zero, so the out values remain 0 and false is
			// returned.
			if (pointIndex >= 0)
			{
				if (pointsType == PointsType.Series)
				{
					pointXValue = rawPoints[pointIndex].X;
					pointYValue = rawPoints[pointIndex].Y;
				}
				else
				{
					pointXValue = errorPoints[pointIndex].X;
					pointYValue = errorPoints[pointIndex].Y;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Get line series Y-coordinate at given X-coordinate.
		/// </summary>
		/// <param name="x">The X coordinate to check.</param>
		/// <returns>Search result containing values that should be used in caller.</returns>
		public virtual LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(int x)
		{
			int iCoordType = -1;
			if (m_axisX == null)
			{
				return (new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound });
			}
			lock (m_lockCursorResolverData)
			{
				bool bReversed = m_axisX.m_bReversed;
				if (m_pCoordToData != null && m_pCoordToData.Length > 0)
				{
					// first try the coordinate to data buffer
					if ((!bReversed && m_pCoordToData[0].A <= x && x <= m_pCoordToData[m_pCoordToData.Length - 1].A) ||
						(bReversed && m_pCoordToData[m_pCoordToData.Length - 1].A <= x && x <= m_pCoordToData[0].A))
					{
						// The coordinate-to-data buffer is tried first. The data-to-coordinate
						// buffer is used only when x falls outside it or it is empty.
						iCoordType = 1;
					}
				}

				if (iCoordType == -1 && m_pDataToCoord != null && m_pDataToCoord.Length > 0)
				{
					if ((!bReversed && m_pDataToCoord[0].A <= x && x <= m_pDataToCoord[m_pDataToCoord.Length - 1].A) ||
						(bReversed && m_pDataToCoord[m_pDataToCoord.Length - 1].A <= x && x <= m_pDataToCoord[0].A))
					{
						iCoordType = 0;
					}
				}

				if (iCoordType == -1)
				{
					return (new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound });
				}

				// HRB takes the same lock again. Monitor locks are re-entrant, so calling it while
				// this thread holds the lock does not deadlock.
				return HRB(x, iCoordType);
			}
		}

		/// <summary>
		/// Helper to point tracking code.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="cureplotype">1 - coordinate to data buffer, otherwise data to coordinate buffer.</param>
		/// <returns>Query result.</returns>
		internal virtual LineSeriesCoordinateSolveResult HRB(int x, int cureplotype)
		{
			lock (m_lockCursorResolverData)
			{
				LineSeriesCoordinateSolveResult resultValue = new LineSeriesCoordinateSolveResult();
				resultValue.CoordTop = 0;
				resultValue.CoordBottom = 0;
				resultValue.NearestX = 0;

				// With no points in the series, any buffer content is ignored and NoPointsFound is
				// returned.
				if (m_iPointCount < 1)
				{
					resultValue.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
					return resultValue;
				}

				HH[] coordbuf;
				if (cureplotype == 1)
				{
					coordbuf = m_pCoordToData;
				}
				// solve yPixel at given xPixel
				else
				{
					// asume cureplotype == 0
					coordbuf = m_pDataToCoord;
				}

				if (coordbuf != null)
				{
					{
						return private_solveYByX(x, coordbuf);
					}
				}
				resultValue.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return resultValue;
			}
		}

		/// <summary>
		/// Helper funtion for HRB().
		/// </summary>
		/// <param name="findx">Search point for.</param>
		/// <param name="coordbuf">Cooordinate storage</param>
		/// <returns>Query result.</returns>
		private LineSeriesCoordinateSolveResult private_solveYByX(int findx, HH[] coordbuf)
		{
			// NoPointsFound is the default, so every early return below reports failure unless a
			// branch sets OK.
			LineSeriesCoordinateSolveResult resultValue = new LineSeriesCoordinateSolveResult();
			resultValue.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
			if (coordbuf == null || coordbuf.Length < 1 || m_axisX == null)
			{
				return resultValue;
			}

			// A single entry is always the answer, whatever findx is.
			if (coordbuf.Length == 1)
			{
				var pt = coordbuf[0];
				resultValue.NearestX = pt.A;
				resultValue.CoordTop = pt.F;
				resultValue.CoordBottom = pt.C;
				resultValue.MinIndex = pt.I;
				resultValue.PointCount = pt.B;
				resultValue.SolveStatus = LineSeriesSolveStatus.OK;
				return resultValue;
			}

			if (coordbuf.Length == 2)
			{
				var begin = coordbuf[0];
				var end = coordbuf[1];
				// With exactly two entries, the nearer one is taken directly. On a tie the first
				// entry wins because of <=.
				if (Math.Abs(begin.A - findx) <= Math.Abs(end.A - findx))
				{
					resultValue.NearestX = begin.A;
					resultValue.CoordTop = begin.F;
					resultValue.CoordBottom = begin.C;
					resultValue.MinIndex = begin.I;
					resultValue.PointCount = begin.B;
				}
				else
				{
					resultValue.NearestX = end.A;
					resultValue.CoordTop = end.F;
					resultValue.CoordBottom = end.C;
					resultValue.MinIndex = end.I;
					resultValue.PointCount = end.B;
				}
				resultValue.SolveStatus = LineSeriesSolveStatus.OK;
				return resultValue;
			}

			// Binary search over the buffer. It narrows [min, max] toward findx and keeps the
			// closest defined entry seen so far in resultValue, so a result is ready when the
			// range can no longer be split.
			int minimumDistanceX = int.MaxValue;
			int minimumDistanceX2 = int.MaxValue;
			int min = 0;
			int max = coordbuf.Length - 1;
			while (true)
			{
				// Integer division makes mid equal min once max - min is 1 or 0. That is the
				// loop's exit, and it leaves at most the two neighbouring entries to compare. For
				// example, min 4 and max 5 give mid 4.
				int mid = (min + max)/2;
				HH pt = coordbuf[mid];

				// Here the search is down to adjacent entries. The entry at mid replaces the best
				// result only if it is strictly closer to findx, and the entry at max is tested as
				// well.
				if (mid == min)
				{
					//PIXEL CASE! Most probably this is the wanted one. But how ever, check the points at edges as well.
					if (Math.Abs(pt.A - findx) < Math.Abs(resultValue.NearestX - findx))
					{
						resultValue.NearestX = pt.A;
						resultValue.CoordTop = pt.F;
						resultValue.CoordBottom = pt.C;
						resultValue.MinIndex = pt.I;
						resultValue.PointCount = pt.B;
					}
					else //Still a chance that the last point is a perfect hit.
					{
						// Without this check the entry at max would never be compared when the
						// range ends as two neighbours, because mid only ever equals min.
						if (mid + 1 == max && Math.Abs(coordbuf[max].A - findx) < Math.Abs(resultValue.NearestX - findx))
						{
							pt = coordbuf[max];
							resultValue.NearestX = pt.A;
							resultValue.CoordTop = pt.F;
							resultValue.CoordBottom = pt.C;
							resultValue.MinIndex = pt.I;
							resultValue.PointCount = pt.B;
						}
					}
					resultValue.SolveStatus = LineSeriesSolveStatus.OK;
					return resultValue;
				}

				// Choose the half which contains the pixel coord
				if (pt.B > 0)
				{
					// defined point, choose closest

					if (pt.A < findx)
					{
						minimumDistanceX = findx - pt.A;
						// When the axis is reversed, coordinates fall as the index rises, so the
						// half that is kept is swapped.
						if (m_axisX.m_bReversed)
						{
							max = mid;
						}
						else
						{
							min = mid;
						}
					}
					else if (findx < pt.A)
					{
						minimumDistanceX = pt.A - findx;
						if (m_axisX.m_bReversed)
						{
							min = mid;
						}
						else
						{
							max = mid;
						}
					}
					else //Exact hit.
					{
						resultValue.NearestX = pt.A;
						resultValue.CoordTop = pt.F;
						resultValue.CoordBottom = pt.C;
						resultValue.MinIndex = pt.I;
						resultValue.PointCount = pt.B;
						resultValue.SolveStatus = LineSeriesSolveStatus.OK;
						return resultValue;
					}
					// The closest defined entry found on the way down is remembered. If the search
					// later ends on a run of empty entries, the caller still gets this nearest
					// hit.
					if (minimumDistanceX < minimumDistanceX2)
					{
						minimumDistanceX2 = minimumDistanceX;
						resultValue.NearestX = pt.A;
						resultValue.CoordTop = pt.F;
						resultValue.CoordBottom = pt.C;
						resultValue.MinIndex = pt.I;
						resultValue.PointCount = pt.B;
					}
				}
				else
					// undefined points, change to the proper point
				{
					// An empty entry sits at mid, so the range is shrunk by one from an edge
					// instead of halved. The min side moves first, either when it is empty or when
					// it is already left of findx. Each pass removes one entry, so the loop always
					// ends.
					if (min < max && (coordbuf[min].B == 0 || (0 < coordbuf[min].B && coordbuf[min].A < findx)))
					{
						// first point is invalid OR previous defined point was smaller than findx
						min = min + 1;
					}
					else if (min < max && (coordbuf[max].B == 0 || (0 < coordbuf[max].B && findx < coordbuf[max].A)))
					{
						// last point is invalid OR current defined point is smaller than findx
						max = max - 1;
					}
					else
					{
						// This ends to edge of an gap in points
						return resultValue;
					}
					continue;
				}
			}
		}

		/// <summary>
		/// Overriden.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override bool IsMouseOver(int x, int y)
		{
			if (m_ownerNode == null)
				return false;

			// The base test must pass first. Line and point geometry is checked only after that.
			if (!base.IsMouseOver(x, y))
				return false;

			#region check if mouse is over line

			// A hidden line is never hit, even though its graphics lists may still hold geometry.
			if (m_bLineVisible)
			{
				// Check if mouse is over the main line
				foreach (U vertBlock in m_listMainLineGraphics)
				{
					if (TH.P(vertBlock, x, y))
						return true;
				}

				// Check if mouse is over the other lines
				foreach (U vertBlock in m_listLineGraphics)
				{
					if (TH.P(vertBlock, x, y))
						return true;
				}
			}

			#endregion check if mouse is over line

			#region check if mouse is over points

			if (m_bPointsVisible)
			{
				// In LotsOfPixels mode, points are tested only against the pixel map. When the map
				// is empty the check falls through to false.
				if (m_pointsOptimization == PointsRenderOptimization.LotsOfPixels)
				{
					//check using the primitive pixel based hit test map algorithm
					if (m_PrimitiveHitTestMap != null && m_PrimitiveHitTestMap.Length > 0)
					{
						//convert to texture coordinates
						y = y - (int)m_prevPrimMndTop.Y;
						x = x - (int)m_prevPrimMndTop.X;
						// Row-major index into the hit test map, after converting to map-local
						// coordinates. For example, a map top-left of (100, 50), a width of 200
						// and a mouse at (110, 53) give y = 3 and x = 10, so the index is 3 * 200
						// + 10 = 610.
						int index = y * m_prevPrimMndWidth + x;
						// Negative offsets and positions past the end of the map count as a miss,
						// not as an index error.
						if (y < 0 || x < 0 || index >= m_PrimitiveHitTestMap.Length)
						{
							return false;
						}

						// note: always pick the primitive entries, because this optimization mode doesn't support named shapes
						return m_PrimitiveHitTestMap[index];
					}
				}
				else
				{
					foreach (U vertBlock in m_listPointGraphics)
					{
						if (TH.P(vertBlock, x, y))
						{
							return true;
						}
					}
					foreach (U vertBlock in m_listPointGraphicsExpensive)
					{
						if (TH.P(vertBlock, x, y))
						{
							return true;
						}
					}
				}
			}
			#endregion check if mouse is over points

			return false;
		}

		/// <summary>
		/// Returns series x coordinate max and min values.
		/// </summary>
		public virtual bool GetXMinMax(out double xMin, out double xMax)
		{
			// The base has no X range to offer and returns false with zeros.
			xMin = 0;
			xMax = 0;
			return false;
		}

		/// <summary>
		/// Override. Set proper cursor.
		/// </summary>
		public override void SetProperCursor()
		{
			if (m_currentState == MouseItemBase.ObjectMouseState.Selecting)
			{
				// When dragging is disabled, the Hand cursor is not shown while selecting.
				if (m_bDisableDragging)
				{
					SetChartCursor(MouseCursors.Default);
				}
				else
				{
					SetChartCursor(MouseCursors.Hand);
				}
			}
			else if (m_currentState == MouseItemBase.ObjectMouseState.Drag)
			{
				// During a drag the No cursor is shown.
				SetChartCursor(MouseCursors.No);
			}
			else
			{
				SetChartCursor(MouseCursors.Default);
			}
		}

		#region DESERIALIZATION & POST-DESERIALIZATION

		/// <summary>
		/// Post deserialization.
		/// Handle events of changed items.
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			//Create new lists if these are not in the serialization file.
			if (m_listMainLineGraphics == null)
			{
				m_listMainLineGraphics = new List<U>();
			}
			if (m_listLineGraphics == null)
			{
				m_listLineGraphics = new List<U>();
			}
			if (m_listPointGraphics == null)
			{
				m_listPointGraphics = new List<U>();
			}
			if (m_listPointGraphicsExpensive == null)
			{
				m_listPointGraphicsExpensive = new List<U>();
			}
			if (m_listSeriesEventMarkers == null)
			{
				m_listSeriesEventMarkers = new List<Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker>();
			}
			// The lock field is NonSerialized, so it is null after deserialization. It is
			// recreated here because the cursor solving code locks on it.
			m_lockCursorResolverData = new object();

			base.OnDeserialized(context);
		}

		/// <summary>
		///  Helper to ChartChildPropertyChanged
		/// </summary>
		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			ChildPropertyChanged(this, sender, ChildPropertyChangedEventArgs.ChangedProperty.None);
		}

		#endregion DESERIALIZATION & POST-DESERIALIZATION

		#region ----- IChartNode implementation -----
		/// <summary>
		/// Set owner controls.
		/// </summary>
		/// <param name="ownerNode">Owner.</param>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChange = base.SetSubNodeOwners(ownerNode);

			if (m_ownerNode != null && m_ownerNode.m_viewXY != null)
			{
				// A valid stored axis index wins. Otherwise the index is recomputed from the axis
				// object already held, and it becomes -1 if that axis is no longer in the view.
				if (0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < m_ownerNode.m_viewXY.m_listXAxes.Count)
				{
					m_axisX = m_ownerNode.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
				}
				else if (m_axisX != null)
				{
					m_iAssignXAxisIndex = m_ownerNode.m_viewXY.m_listXAxes.IndexOf(m_axisX);
				}

				if (0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < m_ownerNode.m_viewXY.m_listYAxes.Count)
				{
					m_axisY = m_ownerNode.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
				}
				else if (m_axisY != null)
				{
					m_iAssignYAxisIndex = m_ownerNode.m_viewXY.m_listYAxes.IndexOf(m_axisY);
				}
			}

			// A null point style means Construct never ran, which happens for example after
			// deserialization without styles. Construct rebuilds every default, so a change is
			// reported.
			if (m_pointStyle == null)
			{
				Construct();
				bChange = true;
			}
			else
			{
				// These calls assume that title and line style exist whenever the point style
				// does, because Construct creates all three together.
				bChange |= m_title.SetSubNodeOwners(this);
				bChange |= m_lineStyle.SetSubNodeOwners(this);
				bChange |= m_pointStyle.SetSubNodeOwners(this);

				if (m_listSeriesEventMarkers != null)
				{
					foreach (Arction.LightningChartUltimate.EventMarkers.SeriesEventMarker marker in m_listSeriesEventMarkers)
					{
						bChange |= marker.SetSubNodeOwners(this);
					}

					// note: mark change if total count has changed, because we end up losing the reference to drawdata if the array is getting smaller
					int iNewNum = m_listSeriesEventMarkers.Count;
					if (m_iAllocatedEventMarkersSize != iNewNum)
					{
						bChange = true;
						m_iAllocatedEventMarkersSize = iNewNum;
					}
				}
			}
			return bChange;
		}

		#endregion ----- IChartNode implementation -----

		#region custom coloring & size

		/// <summary>
		/// Call custom line points coloring & shaping event if it is registered.
		/// </summary>
		/// <param name="coords"></param>
		/// <param name="canModifyCoords">Set this to true if developer can modify line coordinates.</param>
		/// <param name="canModifyColors">Set this to true if developer can modify line colors.</param>
		internal int[] FVC(ref PointFloat[] coords, bool canModifyCoords, bool canModifyColors)
		{
			// For null or empty coordinates the handler is never called and null is returned.
			if (coords == null || coords.Length == 0)
				return null;

			if (CustomLinePointColoringAndShaping != null)
			{
				// The colors array is sized to the coordinates before the call. The handler
				// receives both by ref and may replace either array.
				var colors = new int[coords.Length];
				CustomLinePointColoringAndShaping(this, ref coords, ref colors, canModifyCoords, canModifyColors);
				// Callers get null when no handler is attached, so null means "use default
				// colors".
				return colors;
			}

			return null;
		}
		#endregion
		#endregion non-persistent properties
		#region events

		/// <summary>
		/// Delegate for CustomLinePointColoring.
		/// </summary>
		[Description("Delegate for event CustomLinePointColoring.")]
		public delegate void CustomLinePointColoringAndShapingHandler(PointLineSeriesBase series, ref PointFloat[] coords, ref int[] colors, bool canModifyCoords, bool canModifyColors);

		/// <summary>
		/// Custom line coloring and shaping.
		/// </summary>
		[Description("Custom line coloring and shaping.")]
		[field: NonSerialized]
		public event CustomLinePointColoringAndShapingHandler CustomLinePointColoringAndShaping;

		#endregion events
	}
}
