/*
 * Keeps the data points of a high-low or area-style series in X order, maps them to screen pixels
 * for incremental drawing, and answers cursor and value queries against them.
 * ConvertPointsToScreenCoords converts the points from a sought or resumed start index and records
 * where it stopped in m_iLastDrawnIndex and m_dLastDrawnX, so later calls continue from there.
 * Clear and DropOldPoints reset or shift that position. The data array and its count are guarded
 * by m_lockDataPoints, and the cursor resolver tables are guarded by m_lockCursorResolverData. The
 * per-kind DrawStrip lists, each with an Alt counterpart, are cleared, clipped and hit-tested as
 * one group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;
using Math = System.Math;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// High-low series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("High-low series.")]
	public partial class HighLowSeriesBase : PointLineSeriesBase, ITrackable, IRealtimeShiftable
	{
		//***************************//
		//******** Variables ********//
		//***************************//

		protected const int ciPointInitialSize = 0;

		/// <summary>
		/// Delegate for event OldDataDroppedHandler.
		/// </summary>
		[Description("Delegate for event OldDataDroppedHandler.")]
		public delegate void OldDataDroppedHandler(HighLowSeriesBase series, double existingDataPointMinX, double droppedBeforeX);
		/// <summary>
		/// Backing delegate for OldDataDropped. It is not serialized, so subscriptions do not
		/// survive a save and load. The event accessors update it with a compare-and-swap loop
		/// instead of a lock.
		/// </summary>
		[NonSerialized]
		private OldDataDroppedHandler m_eventOldDataDropped;

		/// <summary>
		/// Exposed through Antialias; the setter notifies the chart through ChildPropertyChanged.
		/// </summary>
		internal bool m_bAntialias;
		
		/// <summary>
		/// Exposed as ExceedColor (default red) and DeceedColor (default green), next to the
		/// ExceedLimit and DeceedLimit values below.
		/// </summary>
		internal Color m_colorExceed = Color.Red;
		internal Color m_colorDeceed = Color.Green;

		/// <summary>
		/// Polygon coeffs at when they are drawn to screen.
		/// </summary>
		[NonSerialized]
		internal VertexIndexPair[] m_myCursorResolverPolygonArrayX;
		/// <summary>
		/// Second cursor resolver table. SolveYCoordAtXCoord looks at it only when the X table is
		/// null or empty, and SeekX selects it with coordIndex 1. Both tables are binary-searched
		/// by Coord, so entries must be in ascending screen X, or descending when the X axis is
		/// reversed.
		/// </summary>
		[NonSerialized]
		internal VertexIndexPair[] m_myCursorResolverPolygonArrayY;

		/// <summary>
		/// GPU vertex buffers, disposed and set to null both by Dispose and by DisposeDrawData.
		/// </summary>
		[NonSerialized]
		internal VertexBufferResource m_vertexBufferMain;
		[NonSerialized]
		internal VertexBufferResource m_vertexBufferAbove;

		/// <summary>
		/// Created in Construct, with yellow for the normal fill and purple for the reversed fill;
		/// SetSubNodeOwners re-parents both.
		/// </summary>
		internal Fill m_fill;
		internal Fill m_fillReverse;
		internal bool m_bUseLimits;

		/// <summary>
		/// Defaults match the DefaultValue attributes on ExceedLimit (100) and DeceedLimit (10).
		/// </summary>
		internal double m_dExceedLimit = 100;
		internal double m_dDeceedLimit = 10;

		/// <summary>
		/// Optional fill; Dispose and DisposeFillTextures check it for null before use.
		/// </summary>
		internal Fill m_fillLegendIcon;

		/// <summary>
		/// Dropped (not disposed) by ReleaseDrawStrips.
		/// </summary>
		[NonSerialized]
		internal DrawStrip m_drawStripMain;
		[NonSerialized]
		internal DrawStrip m_drawStripAbove;

		/// <summary>
		/// White at alpha 128, i.e. half-transparent.
		/// </summary>
		internal Color m_colorSimpleHighlight = Color.FromArgb(128, Color.White);

		internal bool m_bPointsVisibleLow;
		internal bool m_bPointsVisibleHigh;
		internal PointShapeStyle m_pointStyleHigh;
		internal PointShapeStyle m_pointStyleLow;
		internal bool m_bLineVisibleLow = true;
		internal LineStyle m_lineStyleLow;
		/// <summary>
		/// Kept in the range 1..100 by the ScrollModePointsKeepLevel setter.
		/// </summary>
		internal byte m_btScrollModePointsKeepLevel = 5;

		/// <summary>
		/// Capacity array: only the first m_iPointCount entries are valid, and the searches in this
		/// class expect them in ascending X. DropOldPoints may leave spare slots at the end.
		/// </summary>
		internal HighLowSeriesPoint[] m_aPoints = new HighLowSeriesPoint[0];

		/// <summary>
		/// Twelve strip lists, for high and low lines, areas and points, each with an Alt twin.
		/// They are NonSerialized, so OnSeriesDeserialized must recreate them; field initializers
		/// do not run during deserialization.
		/// </summary>
		[NonSerialized]
		internal List<DrawStrip> m_highLineStrips = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_lowLineStrips = new List<DrawStrip>();
		
		[NonSerialized]
		internal List<DrawStrip> m_highLineStripsAlt = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_lowLineStripsAlt = new List<DrawStrip>();
		
		[NonSerialized]
		internal List<DrawStrip> m_areaStripsHigh = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_areaStripsLow = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_areaStripsHighAlt = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_areaStripsLowAlt = new List<DrawStrip>();

		[NonSerialized]
		internal List<DrawStrip> m_highPointStrips = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_lowPointStrips = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_highPointStripsAlt = new List<DrawStrip>();
		[NonSerialized]
		internal List<DrawStrip> m_lowPointStripsAlt = new List<DrawStrip>();

		[NonSerialized]
		internal float m_fDrawCoord1;
		[NonSerialized]
		internal float m_fDrawCoord2;

		[NonSerialized]
		internal bool m_bPointsModified;

		[NonSerialized]
		internal float m_fDrawCoord3;
		[NonSerialized]
		internal float m_fDrawCoord4;

		/// <summary>
		/// Exceed fill.
		/// </summary>
		[Description("Exceed fill.")]
		[DefaultValue(typeof(Color), "Red")]
		public Color ExceedColor
		{
			get
			{
				return m_colorExceed;
			}
			set
			{
				m_colorExceed = value;
				// Each setter here reports a MiscProperty change so the chart can redraw.
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}
		/// <summary>
		/// Antialias area draw.
		/// </summary>
		[DefaultValue(false)]
		[Description("Antialias area draw.")]
		public bool Antialias
		{
			get
			{
				return m_bAntialias;
			}
			set
			{
				m_bAntialias = value;
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}

		[DefaultValue(false)]
		[Description("Stabilize scrolling mode by rounding shifting to nearest integer pixel position.")]
		public bool ScrollingStabilizing
		{
			get
			{
				return m_bScrollModeShiftPixelRounding;
			}
			set
			{
				// Unlike the other setters, this one notifies only when the value actually
				// changes.
				bool bOld = m_bScrollModeShiftPixelRounding;
				m_bScrollModeShiftPixelRounding = value;

				if (bOld != m_bScrollModeShiftPixelRounding)
				{
					ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
				}
			}
		}

		/// <summary>
		/// Normal fill.
		/// </summary>
		[Description("Normal fill.")]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{
				// SetFill disposes the previous fill; a null value is replaced by a fresh default
				// fill, so Fill does not stay null after this setter.
				SetFill(value);
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}
		/// <summary>
		/// Deceed fill.
		/// </summary>
		[DefaultValue(typeof(Color), "Green")]
		[Description("Deceed fill.")]
		public Color DeceedColor
		{
			get
			{
				return m_colorDeceed;
			}
			set
			{
				m_colorDeceed = value;
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}
		/// <summary>
		/// Use limits.
		/// </summary>
		[Description("Use limits.")]
		[DefaultValue(false)]
		public bool UseLimits
		{
			get
			{
				return m_bUseLimits;
			}
			set
			{
				m_bUseLimits = value;
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}
		/// <summary>
		/// Exceed limit.
		/// </summary>
		[Description("Exceed limit.")]
		[DefaultValue(typeof(double), "100")]
		public double ExceedLimit
		{
			get
			{
				return m_dExceedLimit;
			}
			set
			{
				m_dExceedLimit = value;
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}
		/// <summary>
		/// Deceed limit (value "of below").
		/// </summary>
		[Description("Deceed limit (value \"of below\").")]
		[DefaultValue(typeof(double), "10")]
		public double DeceedLimit
		{
			get
			{
				return m_dDeceedLimit;
			}
			set
			{
				m_dDeceedLimit = value;
				ChildPropertyChanged(this, this, ChartPropertyCategories.MiscProperty, "");
			}
		}

		#region public

		/// <summary>
		/// Old data points have been dropped
		/// </summary>
		[Description("Old data points have been dropped")]
		public event OldDataDroppedHandler OldDataDropped
		{
			add
			{
				// Lock-free add: combine the handler into a snapshot and publish it only if the
				// field still holds that snapshot. Otherwise retry with the value CompareExchange
				// returned, so no concurrent add or remove is lost.
				OldDataDroppedHandler handler = m_eventOldDataDropped;

				OldDataDroppedHandler newHandler;
				do
				{
					newHandler = handler;
					OldDataDroppedHandler tmp = (OldDataDroppedHandler)Delegate.Combine(newHandler, value);
					handler = Interlocked.CompareExchange(ref m_eventOldDataDropped, tmp, newHandler);
				}
				while (handler != newHandler);
			}
			remove
			{
				// Same compare-and-swap loop as add, using Delegate.Remove; removing a handler
				// that was never added leaves the list unchanged.
				OldDataDroppedHandler handler = m_eventOldDataDropped;

				OldDataDroppedHandler newHandler;
				do
				{
					newHandler = handler;
					OldDataDroppedHandler tmp = (OldDataDroppedHandler)Delegate.Remove(newHandler, value);
					handler = Interlocked.CompareExchange(ref m_eventOldDataDropped, tmp, newHandler);
				}
				while (handler != newHandler);
			}
		}

		/// <summary>
		/// Highlight color when mouse over.
		/// </summary>
		[Description("Simple highlight color when mouse over.")]
		public Color SimpleHighlightColor
		{
			get
			{
				return m_colorSimpleHighlight;
			}
			set
			{
				m_colorSimpleHighlight = value;
				// Reported as an appearance change rather than a MiscProperty change.
				ChildPropertyChanged(this, this, ChartPropertyCategories.AppearanceProperty, "");
			}
		}

		[Description("Tells how often the draw data is cleared when using X axis scroll mode.")]
		[DefaultValue(typeof(byte), "5")]
		public byte ScrollModePointsKeepLevel
		{
			get
			{
				return m_btScrollModePointsKeepLevel;
			}
			set
			{
				// Values above 100 become 10, not 100, and 0 becomes 1; for example 150 is stored
				// as 10. This setter raises no change notification.
				if (value > 100)
				{
					value = 10;
				}
				if (value < 1)
				{
					value = 1;
				}
				m_btScrollModePointsKeepLevel = value;
			}
		}

		/// <summary>
		/// Defines wether series can be tracked with cursor or not.
		/// </summary>
		[DefaultValue(true)]
		[Description("Cursor tracking enabled.")]
		public bool CursorTrackEnabled
		{
			get
			{
				return m_bEnableCursorTracking;
			}
			set
			{
				m_bEnableCursorTracking = value;
				// Reported as a data change, because it affects whether cursors resolve against
				// this series.
				ChildPropertyChanged(this, this, ChartPropertyCategories.DataProperty, "");
			}
		}
		#endregion

		internal HighLowSeriesBase()
		{
		}
		/// <summary>
		/// Create HighLow series with x and y axes
		/// </summary>
		/// <param name="owner">view in which to add the HighLow series</param>
		public HighLowSeriesBase(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			m_axisY = axisY;
			m_axisX = axisX;
			Init(owner);
		}

		/// <summary>
		/// Builds the default child objects after the base ones. SetSubNodeOwners also calls this
		/// when m_pointStyleHigh is missing.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			CreateFill();
			CreateReversedFill();
		}

		protected virtual void CreateFill()
		{
			m_fill = new Fill(this);
			m_fill.m_color = Color.Yellow;
		}

		protected virtual void CreateReversedFill()
		{
			m_fillReverse = new Fill(this);
			m_fillReverse.m_color = Color.Purple;
		}

		/// <summary>
		/// Default series line: 2 px wide, lime, normal antialiasing.
		/// </summary>
		protected override void CreateLineStyle()
		{
			base.CreateLineStyle();

			m_lineStyle.m_fWidth = 2f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			m_lineStyle.m_color = Color.Lime;
		}

		/// <summary>
		/// Default title: empty text, no shadow, right/top aligned, black 10 pt generic sans-serif.
		/// </summary>
		protected override void CreateTitle()
		{
			base.CreateTitle();
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_strTitleText = "";
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10f, System.Drawing.FontStyle.Regular);
			m_title.m_color = Color.Black;
		}

		/// <summary>
		/// Dispose nulls each field after disposing it, so a finalizer run after an explicit
		/// Dispose skips those resources.
		/// </summary>
		~HighLowSeriesBase()
		{
			Dispose();
		}

		/// <summary>
		/// The legend uses the title text; the return value says whether the series is shown in the
		/// legend box at all.
		/// </summary>
		internal override bool GetLegendText(out string text)
		{
			text = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		internal override Color GetLegendTextColor()
		{
			return m_title.m_color;
		}

		public override void Dispose()
		{
			// Base resources go first, then each owned fill, vertex buffer and point-style bitmap
			// is disposed and nulled if present.
			base.Dispose();

			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}

			if (m_fillReverse != null)
			{
				m_fillReverse.Dispose();
				m_fillReverse = null;
			}

			if (m_fillLegendIcon != null)
			{
				m_fillLegendIcon.Dispose();
				m_fillLegendIcon = null;
			}

			if (m_vertexBufferMain != null)
			{
				m_vertexBufferMain.Dispose();
				m_vertexBufferMain = null;
			}
			if (m_vertexBufferAbove != null)
			{
				m_vertexBufferAbove.Dispose();
				m_vertexBufferAbove = null;
			}

			if (m_pointStyleLow != null && m_pointStyleLow.m_bitmapImage != null) { m_pointStyleLow.m_bitmapImage.Dispose(); m_pointStyleLow.m_bitmapImage = null; }
			if (m_pointStyleHigh != null && m_pointStyleHigh.m_bitmapImage != null) { m_pointStyleHigh.m_bitmapImage.Dispose(); m_pointStyleHigh.m_bitmapImage = null; }
		}
		public override void InvalidateData()
		{
			// Refreshes the X extent from the first and last valid points, which relies on X
			// order; with no points the old XMin/XMax stay.
			if (m_iPointCount > 0)
			{
				m_stat.XMin = m_aPoints[0].X;
				m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
			}
			base.InvalidateData();
		}

		/// <summary>
		/// Set fill.
		/// </summary>
		/// <param name="fill">Fill.</param>
		private void SetFill(Fill fill)
		{
			// The old fill is disposed before replacement, so a caller must not keep using the
			// instance it replaced.
			if (m_fill != null) m_fill.Dispose();
			m_fill = fill;
			if (m_fill != null)
				m_fill.SetSubNodeOwners(this);
			else
				CreateFill();
		}

		public override void Clear()
		{
			base.Clear();

			// The point array and count are replaced under m_lockDataPoints, so a thread
			// converting points never sees the new empty array with the old count.
			bool lockTaken = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref lockTaken);

				m_aPoints = new HighLowSeriesPoint[0];
				m_iPointCount = 0;
				m_stat.PointCount = m_iPointCount;
				m_stat.StatDataValid = false;
			}
			finally { if (lockTaken) Monitor.Exit(m_lockDataPoints); }

			// Both storage buffers are marked dirty and their counts and start indices are zeroed.
			// m_iLastDrawnIndex = -1 makes the next conversion seek from the start instead of
			// resuming after a point that no longer exists.
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
			m_iDrawDataCount0 = 0;
			m_iDrawDataCount1 = 0;
			m_iStartIndexBuffer0 = 0;
			m_iStartIndexBuffer1 = 0;
			m_iLastDrawnIndex = -1;

			m_highLineStrips.Clear();
			m_lowLineStrips.Clear();
			m_highLineStripsAlt.Clear();
			m_lowLineStripsAlt.Clear();

			m_areaStripsHigh.Clear();
			m_areaStripsLow.Clear();
			m_areaStripsHighAlt.Clear();
			m_areaStripsLowAlt.Clear();

			m_highPointStrips.Clear();
			m_lowPointStrips.Clear();
			m_highPointStripsAlt.Clear();
			m_lowPointStripsAlt.Clear();

			base.Clear();
			ChildPropertyChanged(this, this, ChartPropertyCategories.DataProperty, "");
		}

		internal override void DisposeDrawData(bool disposeAll = false)
		{
			// Releases the vertex buffers and empties every strip list. Nulling the resolver
			// tables makes SolveYCoordAtXCoord report NoPointsFound until new tables are built.
			base.DisposeDrawData();
			
			if (m_vertexBufferMain != null)
			{
				m_vertexBufferMain.Dispose();
				m_vertexBufferMain = null;
			}
			if (m_vertexBufferAbove != null)
			{
				m_vertexBufferAbove.Dispose();
				m_vertexBufferAbove = null;
			}

			if (m_highLineStrips != null)
				m_highLineStrips.Clear();
			if (m_lowLineStrips != null)
				m_lowLineStrips.Clear();
			if (m_highLineStripsAlt != null)
				m_highLineStripsAlt.Clear();
			if (m_lowLineStripsAlt != null)
				m_lowLineStripsAlt.Clear();
			if (m_areaStripsHigh != null)
				m_areaStripsHigh.Clear();
			if (m_areaStripsLow != null)
				m_areaStripsLow.Clear();
			if (m_areaStripsHighAlt != null)
				m_areaStripsHighAlt.Clear();
			if (m_areaStripsLowAlt != null)
				m_areaStripsLowAlt.Clear();
			if (m_highPointStrips != null)
				m_highPointStrips.Clear();
			if (m_lowPointStrips != null)
				m_lowPointStrips.Clear();
			if (m_highPointStripsAlt != null)
				m_highPointStripsAlt.Clear();
			if (m_lowPointStripsAlt != null)
				m_lowPointStripsAlt.Clear();

			m_myCursorResolverPolygonArrayX = null;
			m_myCursorResolverPolygonArrayY = null;
		}

		internal void DisposeFillTextures()
		{
			// Frees only the cached bitmap-fill textures, which are rebuilt on demand. m_fill and
			// m_fillReverse are expected to exist here; the legend icon fill may be null.
			m_fill.m_bitmapFill.m_texture?.Dispose();
			m_fill.m_bitmapFill.m_texture = null;
			m_fillReverse.m_bitmapFill.m_texture?.Dispose();
			m_fillReverse.m_bitmapFill.m_texture = null;
			if (m_fillLegendIcon != null) { m_fillLegendIcon.m_bitmapFill.m_texture?.Dispose(); m_fillLegendIcon.m_bitmapFill.m_texture = null; }
		}

		internal override void ReleaseDrawStrips()
		{
			// Only drops references; the strips themselves are not disposed here.
			base.ReleaseDrawStrips();

			m_drawStripMain = null;
			m_drawStripAbove = null;
		}

		//------- PUBLIC -------//
		public override bool GetXMinMax(out double xMin, out double xMax)
		{
			// In X order the first and last valid points give the extent; with no points it
			// returns false and both outputs 0.
			xMin = 0;
			xMax = 0;

			if (m_iPointCount <= 0)
				return false;

			xMin = m_aPoints[0].X;
			xMax = m_aPoints[m_iPointCount - 1].X;

			return true;
		}

		public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			// The seek may land on the last point at or before xRangeMin, so the point just left
			// of the range can be included. It returns -1 when there are no points or all lie
			// before xRangeMin; that is clamped to 0.
			int iPointStart = SeekVisibleRangeStartPointIndex(xRangeMin, 0);
			if (iPointStart < 0)
				iPointStart = 0;

			double dMin = double.MaxValue;
			double dMax = double.MinValue;
			double dTmp;
			// bExists becomes true once any point is visited, even if ignoreZeros skipped all its
			// values. In that case the result is true with yMin = double.MaxValue and yMax =
			// double.MinValue.
			bool bExists = false;
			for (int i = iPointStart; i < m_iPointCount; i++)
			{
				if (m_aPoints[i].X > xRangeMax)
					break;

				dTmp = m_aPoints[i].YHigh;
				if (ignoreZeros && (dTmp == 0.0))
				{
				}
				else
				{
					if (dTmp > dMax)
						dMax = dTmp;
					if (dTmp < dMin)
						dMin = dTmp;
				}

				dTmp = m_aPoints[i].YLow;
				if (ignoreZeros && (dTmp == 0.0))
				{
				}
				else
				{
					if (dTmp > dMax)
						dMax = dTmp;
					if (dTmp < dMin)
						dMin = dTmp;
				}

				bExists = true;
			}
			yMin = dMin;
			yMax = dMax;
			return bExists;
		}

		/// <summary>
		/// Converts the data points to screen coordinates.
		/// Returns the high coordinates, and the low coordinates in oYHigh for high-low series.
		/// </summary>
		internal PointFloat[] ConvertPointsToScreenCoords(double xmin, double xmax, int width, int marginLeft, int marginRight, int storageIndex, double xMinLimit, int iIndexAdjust, out PointFloat[] oYHigh, double xPixelOffset)
		{			
			// Returns null when axes or chart are missing, when there are no points, or when every
			// point lies left of max(xmin, xMinLimit). oYHigh is allocated only for HighLowSeries;
			// other subclasses are cast to AreaSeries below.
			oYHigh = null;

			if (m_axisY == null || m_axisX == null || m_chart == null)
				return null;
			if (m_iPointCount < 1)
				return null;


			float fScreenTop;
			float fScreenHeight;
			// Determines the segment of the whole Y axis that will be drawn.
			m_axisY.GetGraphSegmentTopAndHeight(out fScreenTop, out fScreenHeight);


			bool bReversedX = m_axisX.m_bReversed;
			bool bReversedY = m_axisY.m_bReversed;

			// Pixel span of the plot. With a reversed X axis the far end moves one pixel left;
			// xrange equals width minus both margins.
			double xstart = marginLeft;
			double xend = width - marginRight;
			if (bReversedX)
				xend--;
			double xrange = (double)(width - xstart - marginRight);

			// yTopMax holds the axis minimum and yTopMin its maximum. Example: axis 0..100 with
			// height 201 gives yScale 2; value 25 on a normal axis maps to top + 200 - 50 = top +
			// 150.
			double yTopMax = m_axisY.m_dMinimum;
			double yTopMin = m_axisY.m_dMaximum;
			bool bLogY = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool bLogX = m_axisX.m_scaleType == ScaleType.Logarithmic;

			double xminlog = m_axisX.ValueToLog(xmin);
			double xmaxlog = m_axisX.ValueToLog(xmax);

			double xScale = 1;
			double yScale = 1;

			// Linear X scale over the usable width minus one pixel. Example: width 800, margins
			// 50/50, range 0..10 gives 69.9; X = 5 maps to 50 + 349.5. A zero span leaves the
			// scale at 1.
			if (xmax - xmin != 0)
				xScale = (width - 1 - marginLeft - (double)(marginRight)) / (xmax - xmin);

			if (yTopMin - yTopMax != 0)
				yScale = (fScreenHeight - 1f) / (yTopMin - yTopMax);

			int iIndex = -1;
			PointFloat[] pts = null;


			lock (m_lockDataPoints)
			{
				double tmp = Math.Max(xmin, xMinLimit);
				// If even the last point is left of the start, there is nothing new to draw.
				if (m_aPoints[m_iPointCount - 1].X < tmp)
				{
					return null;
				}

				// With no resumable position, seek from the later of the requested start and the
				// last drawn X, beginning at the cached start index of this storage buffer.
				// Otherwise continue with the point after the last drawn one.
				if (m_iLastDrawnIndex == -1)
				{
					tmp = Math.Max(tmp, m_dLastDrawnX);
					int iVisibleRangeStartPointIndex = m_iStartIndexBuffer0;
					if (storageIndex == 1)
						iVisibleRangeStartPointIndex = m_iStartIndexBuffer1;
					iIndex = SeekVisibleRangeStartPointIndex(tmp, iVisibleRangeStartPointIndex);
				}
				else
					iIndex = m_iLastDrawnIndex + 1;

				// Steps the start back by iIndexAdjust points, clamped at 0. For example, 10 with
				// adjust 2 gives 8, and 3 with adjust 5 gives 0.
				if (iIndex < iIndexAdjust)
					iIndex = 0;
				else
					iIndex -= iIndexAdjust;

				// Only reached with a negative index when the seek returned -1.
				if (iIndex < 0)
					return null;

				// Cached per storage buffer, so the next seek for that buffer starts near this
				// point instead of at 0.
				if (storageIndex == 1)
					m_iStartIndexBuffer1 = iIndex;
				else
					m_iStartIndexBuffer0 = iIndex;

				m_stat.PointCount = m_iPointCount;
				if (iIndex <= m_iPointCount - 1)
					m_stat.VisibleXMin = m_aPoints[iIndex].X;
				// For non-high-low series the AreaSeries base value is the lower Y of every point,
				// instead of each point's YLow.
				bool bIsHighLowSeries = this is HighLowSeries;
				double dTopHeigth = 0;
				if (!bIsHighLowSeries)
					dTopHeigth = ((AreaSeries)this).m_dBaseValue;

				// One slot more than the remaining points; both arrays are trimmed to iDrawCount
				// by Array.Resize at the end.
				int iNumVariables = m_iPointCount - iIndex + 1;

				pts = new PointFloat[iNumVariables];
				if (bIsHighLowSeries)
					oYHigh = new PointFloat[iNumVariables];
				


				int iDrawCount = 0;
				if (m_iPointCount > 0)
				{
					m_stat.VisibleXMax = m_aPoints[m_iPointCount - 1].X;
					m_stat.StatDataValid = true;
				}
				else
				{
					m_stat.StatDataValid = false;
				}


				double yMin = double.MaxValue;
				double yMax = double.MinValue;

				int iVisibleCount = 0;
				bool bAdded = false;
				double yHigh = 0;
				double newy = 0;
				if (!bIsHighLowSeries)
					newy = dTopHeigth;

				float newsY = 0;
				float newsYHigh = 0;
				float fPrevX = 0;


				double fTmpX = 0;
				for (int i = iIndex; i < m_iPointCount; i++)
				{
					iVisibleCount++;

					//---High---//
					newsY = 0;
					newsYHigh = 0;
					yHigh = m_aPoints[i].YHigh;
					if (bIsHighLowSeries)
						newy = m_aPoints[i].YLow;

					double newx;
					// Logarithmic X maps the log value linearly over xrange - 1 pixels, measured
					// from the right end when reversed.
					if (bLogX)
					{
						if (bReversedX)
							newx = xend - (m_axisX.ValueToLog(m_aPoints[i].X) - xminlog) * (xrange - 1) / (xmaxlog - xminlog);
						else
							newx = xstart + (m_axisX.ValueToLog(m_aPoints[i].X) - xminlog) * (xrange - 1) / (xmaxlog - xminlog);
					}
					else
					{
						if (bReversedX)
							newx = xend - (m_aPoints[i].X - xmin) * xScale;
						else
							newx = xstart + (m_aPoints[i].X - xmin) * xScale;
					}

					// On a reversed log axis the log minimum sits at the top of the segment;
					// otherwise it sits at the bottom.
					if (bLogY)
					{
						if (bReversedY)
						{
							newsY = fScreenTop + (float)((m_axisY.ValueToLog(yHigh) - m_axisY.m_dLogMinimum) * (fScreenHeight - 1d) / (m_axisY.m_dLogMaximum - m_axisY.m_dLogMinimum));
							newsYHigh = fScreenTop + (float)((m_axisY.ValueToLog(newy) - m_axisY.m_dLogMinimum) * (fScreenHeight - 1d) / (m_axisY.m_dLogMaximum - m_axisY.m_dLogMinimum));
						}
						else
						{
							newsY = fScreenTop + fScreenHeight - 1f - (float)((m_axisY.ValueToLog(yHigh) - m_axisY.m_dLogMinimum) * (fScreenHeight - 1d) / (m_axisY.m_dLogMaximum - m_axisY.m_dLogMinimum));
							newsYHigh = fScreenTop + fScreenHeight - 1f - (float)((m_axisY.ValueToLog(newy) - m_axisY.m_dLogMinimum) * (fScreenHeight - 1d) / (m_axisY.m_dLogMaximum - m_axisY.m_dLogMinimum));
						}
					}
					else
					{
						// Linear reversed case: minimum at fScreenTop, growing downward by yScale
						// per unit. The double negation equals adding (value - minimum) * yScale.
						if (bReversedY)
						{
							newsYHigh = fScreenTop - (float)((newy - yTopMax) * -yScale);
							newsY = fScreenTop - (float)((yHigh - yTopMax) * -yScale);
						}
						else
						{
							newsYHigh = fScreenTop + fScreenHeight - 1f - (float)((newy - yTopMax) * yScale);
							newsY = fScreenTop + fScreenHeight - 1f - (float)((yHigh - yTopMax) * yScale);
						}
					}

					// Rounds half away from zero to a whole pixel after applying the offset. For
					// example, 399.5 becomes 400 and -2.6 becomes -3.
					fTmpX = newx + xPixelOffset;
					if (fTmpX < 0)
						fTmpX = (int)(fTmpX - 0.5);
					else
						fTmpX = (int)(fTmpX + 0.5);

					float fScreenX = (float)fTmpX;

					//---When time_value exceeds --//
					if (i > 0 && m_aPoints[i - 1].X >= xmax)
					{

						m_stat.VisibleXMax = m_aPoints[i - 1].X;
						m_dLastDrawnX = m_aPoints[i - 1].X;
						m_fLastDrawnCoordX = fPrevX;
						m_iLastDrawnIndex = i - 1;
						bAdded = true;
						break;
					}

					//---Add screen coordinates in array AND ADD HIGH COORDINATES---//
					pts[iDrawCount].X = fScreenX;
					pts[iDrawCount].Y = newsY;

					if (bIsHighLowSeries)
					{
						oYHigh[iDrawCount].X = fScreenX;
						oYHigh[iDrawCount].Y = newsYHigh;
					}

					iDrawCount++;
					// Visible Y extent covers both the high value and the low value (or base
					// value) of every converted point.
					if (yHigh < yMin)
						yMin = yHigh;
					if (yHigh > yMax)
						yMax = yHigh;

					if (newy < yMin)
						yMin = newy;
					if (newy > yMax)
						yMax = newy;

					// The resume X coordinate is stored unrounded and without xPixelOffset.
					fPrevX = (float)newx;
				}


				// If the loop ran off the end, the last data point becomes the resume position.
				if (m_iPointCount > 0 && !bAdded)
				{
					m_dLastDrawnX = m_aPoints[m_iPointCount - 1].X;
					m_fLastDrawnCoordX = fPrevX;
					m_iLastDrawnIndex = m_iPointCount - 1;
				}

				m_stat.VisibleYMax = yMax;
				m_stat.VisibleYMin = yMin;
				// iVisibleCount also counts the point that triggered the break, so it can exceed
				// iDrawCount by one.
				m_stat.VisiblePointCount = iVisibleCount;
				Array.Resize(ref pts, iDrawCount);
				if (oYHigh != null)
					Array.Resize(ref oYHigh, iDrawCount);
			}
			return pts;
		}

		internal bool TryGetStripsEdgeCoord(AxisX axisX, out float coord)
		{
			// whether the X-axis is growing from left to right or otherwise
			bool bReversedX = !axisX.m_bReversed;

			// Gathers the own twelve strip lists plus the inherited base-line and base-point
			// lists. For a non-reversed axis it keeps the smallest edge coordinate, for a reversed
			// axis the largest. It returns false when no strip reported an edge.
			float a = float.MaxValue;
			float d = float.MinValue;
			float c;
			List<DrawStrip> collections = new List<DrawStrip>();

			if (m_highLineStrips != null)
			{
				collections.AddRange(m_highLineStrips);
			}
			if (m_lowLineStrips != null)
			{
				collections.AddRange(m_lowLineStrips);
			}
			if (m_highLineStripsAlt != null)
			{
				collections.AddRange(m_highLineStripsAlt);
			}
			if (m_lowLineStripsAlt != null)
			{
				collections.AddRange(m_lowLineStripsAlt);
			}
			if (m_areaStripsHigh != null)
			{
				collections.AddRange(m_areaStripsHigh);
			}
			if (m_areaStripsLow != null)
			{
				collections.AddRange(m_areaStripsLow);
			}
			if (m_areaStripsHighAlt != null)
			{
				collections.AddRange(m_areaStripsHighAlt);
			}
			if (m_areaStripsLowAlt != null)
			{
				collections.AddRange(m_areaStripsLowAlt);
			}
			if (m_highPointStripsAlt != null)
			{
				collections.AddRange(m_highPointStripsAlt);
			}
			if (m_lowPointStripsAlt != null)
			{
				collections.AddRange(m_lowPointStripsAlt);
			}
			if (m_highPointStrips != null)
			{
				collections.AddRange(m_highPointStrips);
			}
			if (m_lowPointStrips != null)
			{
				collections.AddRange(m_lowPointStrips);
			}
			if (m_baseLineStrips != null)
			{
				collections.AddRange(m_baseLineStrips);
			}
			if (m_baseLineStripsAlt != null)
			{
				collections.AddRange(m_baseLineStripsAlt);
			}
			if (m_basePointStrips != null)
			{
				collections.AddRange(m_basePointStrips);
			}
			if (m_basePointStripsAlt != null)
			{
				collections.AddRange(m_basePointStripsAlt);
			}

			foreach (DrawStrip item in collections)
			{
				if (DrawStripHelper.TryGetEdgeCoord(item, out c))
				{
					if (bReversedX)
					{
						if (c < a)
						{
							a = c;
						}
					}
					else
					{
						if (c > d)
						{
							d = c;
						}
					}
				}
			}
			if (bReversedX)
			{
				coord = a;
				return coord < float.MaxValue;
			}
			else
			{
				coord = d;
				return coord > float.MinValue;
			}
		}

		/// <summary>
		/// Finds where drawing should start, using currentRangeStartPointIndex as a hint. It
		/// returns -1 when there are no points or all lie before startXValue.
		/// </summary>
		protected int SeekVisibleRangeStartPointIndex(double startXValue, int currentRangeStartPointIndex)
		{
			int iFoundIndex = 0;
			int iStartIndex = currentRangeStartPointIndex;
			if (m_iPointCount == 0)
				return -1;
			if (m_aPoints[m_iPointCount - 1].X < startXValue)
				return -1;

			int iTmpSeekIndex = 0;

			bool bFoundIndex = false;

			// A hint beyond the valid count falls back to 0.
			if (iStartIndex < m_iPointCount)
			{
				iTmpSeekIndex = iStartIndex;
			}

			// From the hint, walk backward to the last point with X <= start, or forward to the
			// first with X >= start. Example: X = 0,2,4,6 and start 3 give index 1 from hint 3,
			// but index 2 from hint 0.
			if (m_aPoints[iTmpSeekIndex].X > startXValue)
			{
				for (int i = iTmpSeekIndex; i >= 0; i--)
				{
					if (m_aPoints[i].X <= startXValue)
					{
						iFoundIndex = i;
						bFoundIndex = true;
						break;
					}
				}
			}
			else
			{
				for (int i = iTmpSeekIndex; i < m_iPointCount; i++)
				{
					if (m_aPoints[i].X >= startXValue)
					{
						iFoundIndex = i;
						bFoundIndex = true;
						break;
					}
				}
			}


			// A backward walk that finds no point at or before the start yields index 0.
			if (!bFoundIndex)
				return 0;


			return iFoundIndex;
		}
		
		//-- PUBLIC OR AGENT FOR PUBLIC ---//
		public override LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(int x)
		{
			int iArrayIndex = -1;
			lock (m_lockCursorResolverData)
			{
				// Uses the X table when x lies between its end coordinates, whose order flips on a
				// reversed axis. The Y table is considered only when the X table is null or empty,
				// so an out-of-range x on a filled X table gives NoPointsFound.
				if (m_myCursorResolverPolygonArrayX != null && m_myCursorResolverPolygonArrayX.Length > 0)
				{
					if (m_axisX.m_bReversed)
					{
						if (m_myCursorResolverPolygonArrayX[m_myCursorResolverPolygonArrayX.Length - 1].Coord <= x && x <= m_myCursorResolverPolygonArrayX[0].Coord)
							iArrayIndex = 0;
					}
					else
					{
						if (m_myCursorResolverPolygonArrayX[0].Coord <= x && x <= m_myCursorResolverPolygonArrayX[m_myCursorResolverPolygonArrayX.Length - 1].Coord)
							iArrayIndex = 0;
					}
				}
				else if (m_myCursorResolverPolygonArrayY != null && m_myCursorResolverPolygonArrayY.Length > 0)
				{
					if (m_axisX.m_bReversed)
					{
						if (m_myCursorResolverPolygonArrayY[m_myCursorResolverPolygonArrayY.Length - 1].Coord <= x && x <= m_myCursorResolverPolygonArrayY[0].Coord)
							iArrayIndex = 1;
					}
					else
					{
						if (m_myCursorResolverPolygonArrayY[0].Coord <= x && x <= m_myCursorResolverPolygonArrayY[m_myCursorResolverPolygonArrayY.Length - 1].Coord)
							iArrayIndex = 1;
					}
				}
			}

			if (iArrayIndex == -1)
				return new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound };

			// SeekX takes m_lockCursorResolverData again on its own.
			return SeekX(x, iArrayIndex);
		}

		internal void ClipStripsAtX(AxisX axisX, double xValue)
		{
			// One screen coordinate clips all sixteen strip lists: the own twelve plus the four
			// inherited base lists. Content after it is cut, or content before it when the X axis
			// is reversed.
			float coord = axisX.ValueToCoord(xValue);
			if (m_highLineStrips != null)
			{
				foreach (DrawStrip item in m_highLineStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_lowLineStrips != null)
			{
				foreach (DrawStrip item in m_lowLineStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_highLineStripsAlt != null)
			{
				foreach (DrawStrip item in m_highLineStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_lowLineStripsAlt != null)
			{
				foreach (DrawStrip item in m_lowLineStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_areaStripsHigh != null)
			{
				foreach (DrawStrip item in m_areaStripsHigh)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_areaStripsLow != null)
			{
				foreach (DrawStrip item in m_areaStripsLow)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_areaStripsHighAlt != null)
			{
				foreach (DrawStrip item in m_areaStripsHighAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_areaStripsLowAlt != null)
			{
				foreach (DrawStrip item in m_areaStripsLowAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_highPointStripsAlt != null)
			{
				foreach (DrawStrip item in m_highPointStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_lowPointStripsAlt != null)
			{
				foreach (DrawStrip item in m_lowPointStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_highPointStrips != null)
			{
				foreach (DrawStrip item in m_highPointStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_lowPointStrips != null)
			{
				foreach (DrawStrip item in m_lowPointStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_baseLineStrips != null)
			{
				foreach (DrawStrip item in m_baseLineStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_baseLineStripsAlt != null)
			{
				foreach (DrawStrip item in m_baseLineStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_basePointStrips != null)
			{
				foreach (DrawStrip item in m_basePointStrips)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
			if (m_basePointStripsAlt != null)
			{
				foreach (DrawStrip item in m_basePointStripsAlt)
				{
					if (axisX.m_bReversed)
						DrawStripHelper.ClipBefore(item, coord);
					else
						DrawStripHelper.ClipAfter(item, coord);
				}
			}
		}

		/// <summary>
		/// Binary search over a resolver table for the entry at screen column x, or the nearer of
		/// the two last bracketing entries. It expects a non-empty table, which SolveYCoordAtXCoord
		/// checks first.
		/// </summary>
		internal override LineSeriesCoordinateSolveResult SeekX(int x, int coordIndex)
		{
			LineSeriesCoordinateSolveResult ret = new LineSeriesCoordinateSolveResult();
			ret.CoordTop = 0;
			ret.CoordBottom = 0;
			ret.NearestX = 0;

			if (m_iPointCount < 1)
			{
				ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return ret;
			}

			lock (m_lockCursorResolverData)
			{
				VertexIndexPair[] coords;
				if (coordIndex == 1)
					coords = m_myCursorResolverPolygonArrayY;
				else
					coords = m_myCursorResolverPolygonArrayX;

				if (coords != null)
				{
					// Example: Coords 10,20,30,40 and x = 27 narrow to entries 20 and 30. The
					// distances are 7 and 3, so 30 is chosen; on a tie the b entry wins.
					int a = 0;
					int b = coords.Length - 1;
					int c = b / 2;
					while (true)
					{
						VertexIndexPair coeff = coords[c];
						if (x < coeff.Coord)
						{
							if (m_axisX.m_bReversed)
								a = c;
							else
								b = c;
						}
						else if (coeff.Coord < x)
						{
							if (m_axisX.m_bReversed)
								b = c;
							else
								a = c;
						}
						else
						{
							FillSolveResult(ref ret, coeff);
							break;
						}

						if (b - a < 2)
						{
							if (Math.Abs((coords[a].Coord - x)) < Math.Abs(coords[b].Coord - x))
							{
								FillSolveResult(ref ret, coords[a]);
								break;
							}
							else
							{
								FillSolveResult(ref ret, coords[b]);
								break;
							}
						}

						c = (b + a) / 2;
					}
				}
				else
				{
					ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				}
			}
			return ret;
		}

		private void FillSolveResult(ref LineSeriesCoordinateSolveResult result, VertexIndexPair pair)
		{
			// The chosen entry supplies index, screen X and point count; Delta's sign and the
			// Y-axis direction pick which stored coordinates become top and bottom.
			result.MinIndex = pair.Index;
			result.NearestX = pair.Coord;
			result.PointCount = pair.Points;
			result.SolveStatus = LineSeriesSolveStatus.OK;
			if (m_axisY.m_bReversed)
			{
				// On a reversed Y axis, high-low series take the coordinate pairs in the opposite
				// Delta branches. Other series use TopSeriesCoord above CoordUpper regardless of
				// Delta.
				if (this is HighLowSeries)
				{
					if (0 <= pair.Delta)
					{
						result.CoordTop = pair.CoordUpper;
						result.CoordBottom = pair.CoordLower;
					}
					else
					{
						result.CoordTop = pair.CoordHigh;
						result.CoordBottom = pair.TopSeriesCoord;
					}
				}
				else
				{
					result.CoordTop = pair.TopSeriesCoord;
					result.CoordBottom = pair.CoordUpper;
				}
			}
			else
			{
				if (0 <= pair.Delta)
				{
					result.CoordTop = pair.CoordHigh;
					result.CoordBottom = pair.TopSeriesCoord;
				}
				else
				{
					result.CoordTop = pair.CoordUpper;
					result.CoordBottom = pair.CoordLower;
				}
			}
		}

		/// <summary>
		/// Binary search on data X. An exact hit merges all points with that X; otherwise high and
		/// low are interpolated between the two bracketing points. Queries outside the data range
		/// give NoPointsFound with NearestX = NaN.
		/// </summary>
		public LineSeriesValueSolveResult SolveYValueAtXValue(double x)
		{
			LineSeriesValueSolveResult ret = new LineSeriesValueSolveResult();
			if (m_iPointCount < 1)
			{
				ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return ret;
			}

			ret.SolveStatus = LineSeriesSolveStatus.OK;

			int a = 0;
			int b = m_iPointCount - 1;
			int c;
			double currentX = 0;

			// Example: points (X 0, low 1, high 5) and (X 10, low 3, high 9) with x = 4. These
			// give YMin 1.8, YMax 6.6 and nearest index 0. A single point that does not match x
			// exactly gives NoPointsFound.
			lock (m_lockDataPoints)
			{
				while (true)
				{
					c = (a + b) / 2;
					currentX = m_aPoints[c].X;
					if (currentX == x)
					{
						ret.NearestX = currentX;
						ret.NearestDataPointIndex = c;
						FindMinMaxAtSameX(c, ref ret);
						break;
					}

					// The search has converged when the midpoint equals the lower bound.
					if (c == a)
					{
						//Special case when a = 0 and b = 1
						if (a + 1 == b)
						{
							double bCoord = m_aPoints[b].X;
							double aCoord = m_aPoints[c].X;

							if (bCoord == x)
							{
								ret.NearestX = x;
								ret.NearestDataPointIndex = b;
								ret.YMin = m_aPoints[b].YLow;
								ret.YMax = m_aPoints[b].YHigh;
								break;
							}
							if (Math.Abs(bCoord - x) < Math.Abs(aCoord - x))
							{
								c = b;
							}
						}

						int iLast = m_iPointCount - 1;
						double xLow = 0, yLow = 0, yHigh = 0;
						double xUp = 0, yUpLow = 0, yUpHigh = 0;

						// x to the right of c interpolates with c+1, unless c is the last point
						// (beyond the data). x to the left interpolates with c-1, unless c is the
						// first point.
						if (m_aPoints[c].X < x)
						{
							xLow = m_aPoints[c].X;
							yLow = m_aPoints[c].YLow;
							yHigh = m_aPoints[c].YHigh;

							if (c < iLast)
							{
								xUp = m_aPoints[c + 1].X;
								yUpLow = m_aPoints[c + 1].YLow;
								yUpHigh = m_aPoints[c + 1].YHigh;

								ret = Interpolate(x, ret, xLow, xUp, yLow, yUpLow, yHigh, yUpHigh);
								if (Math.Abs(xLow - x) < Math.Abs(xUp - x))
								{
									ret.NearestDataPointIndex = c;
								}
								else
								{
									ret.NearestDataPointIndex = c + 1;
								}
							}
							else
							{
								ret.NearestX = double.NaN;
								ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
							}
						}
						else
						{
							if (0 < c)
							{
								xLow = m_aPoints[c - 1].X;
								yLow = m_aPoints[c - 1].YLow;
								yHigh = m_aPoints[c - 1].YHigh;
								xUp = m_aPoints[c].X;
								yUpLow = m_aPoints[c].YLow;
								yUpHigh = m_aPoints[c].YHigh;

								ret = Interpolate(x, ret, xLow, xUp, yLow, yUpLow, yHigh, yUpHigh);
								if (Math.Abs(xLow - x) < Math.Abs(xUp - x))
								{
									ret.NearestDataPointIndex = c - 1;
								}
								else
								{
									ret.NearestDataPointIndex = c;
								}
							}
							else
							{
								ret.NearestX = double.NaN;
								ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
							}
						}
						break;
					}

					if (currentX < x)
					{
						a = c;
					}
					else if (x < currentX)
					{
						b = c;
					}
				}
			}
			return ret;
		}

		private LineSeriesValueSolveResult Interpolate(double x, LineSeriesValueSolveResult result, double xLow, double xUp, double yLow, double yUpLow, double yHigh, double yUpHigh)
		{
			// Separate linear interpolation for the low and the high value. With zero X span
			// (duplicate X) the midpoint of each pair is used. NearestX becomes the query x, not a
			// data X.
			double low = (xUp - xLow);
			double upper = (yUpLow - yLow);
			double upper2 = (yUpHigh - yHigh);

			result.NearestX = x;
			if (low != 0)
			{
				result.YMin = yLow + (x - xLow) / low * upper;
				result.YMax = yHigh + (x - xLow) / low * upper2;
			}
			else
			{
				result.YMin = yLow + upper / 2;
				result.YMax = yHigh + upper2 / 2;
			}
			return result;
		}

		private void FindMinMaxAtSameX(int index, ref LineSeriesValueSolveResult result)
		{
			// Points with equal X are adjacent in sorted data, so scanning both ways from index
			// until X changes finds them all. The result is the largest YHigh and the smallest
			// YLow among them.
			double xTmp = m_aPoints[index].X;

			//---Find minima maxima from all points with same coordinate---//
			result.YMax = Double.MinValue;
			result.YMin = Double.MaxValue;
			for (int i = index; 0 <= i; i--)
			{
				if (m_aPoints[i].X == xTmp)
				{
					if (result.YMax < m_aPoints[i].YHigh)
						result.YMax = m_aPoints[i].YHigh;
					if ((m_aPoints[i].YLow) < result.YMin)
						result.YMin = m_aPoints[i].YLow;
				}
				else
				{
					break;
				}
			}
			for (int i = index + 1; i < m_iPointCount; i++)
			{
				if (m_aPoints[i].X == xTmp)
				{
					if (result.YMax < m_aPoints[i].YHigh)
						result.YMax = m_aPoints[i].YHigh;
					if ((m_aPoints[i].YLow) < result.YMin)
						result.YMin = (m_aPoints[i].YLow);
				}
				else
				{
					break;
				}
			}
		}

		[OnDeserialized]
		private void OnSeriesDeserialized(StreamingContext context)
		{
			//---Create new Lists---//
			m_highLineStrips = new List<DrawStrip>();
			m_lowLineStrips = new List<DrawStrip>();
			m_highLineStripsAlt = new List<DrawStrip>();
			m_lowLineStripsAlt = new List<DrawStrip>();
			m_baseLineStrips = new List<DrawStrip>();
			m_baseLineStripsAlt = new List<DrawStrip>();
			m_areaStripsHighAlt = new List<DrawStrip>();
			m_areaStripsLowAlt = new List<DrawStrip>();
			m_areaStripsHigh = new List<DrawStrip>();
			m_areaStripsLow = new List<DrawStrip>();

			m_basePointStrips = new List<DrawStrip>();
			m_basePointStripsAlt = new List<DrawStrip>();

			m_highPointStripsAlt = new List<DrawStrip>();
			m_lowPointStripsAlt = new List<DrawStrip>();
			m_highPointStrips = new List<DrawStrip>();
			m_lowPointStrips = new List<DrawStrip>();

			OnDeserialized(context);
			SetSubNodeOwners(this);
		}
		//------- PUBLIC -------//
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// A missing m_pointStyleHigh is treated as unconstructed state: Construct builds
			// defaults and a change is reported. Otherwise existing children are re-parented and
			// their change flags OR-ed together.
			bool bChanged = base.SetSubNodeOwners(ownerNode);

			if (m_pointStyleHigh == null)
			{
				Construct();
				bChanged = true;
			}
			else
			{
				bChanged |= m_pointStyleHigh.SetSubNodeOwners(this);
				if (m_pointStyleLow != null) bChanged |= m_pointStyleLow.SetSubNodeOwners(this);
				bChanged |= m_title.SetSubNodeOwners(this);
				bChanged |= m_fill.SetSubNodeOwners(this);
				bChanged |= m_fillReverse.SetSubNodeOwners(this);
				if (m_listSeriesEventMarkers != null) foreach (SeriesEventMarker seriesEventMarker in m_listSeriesEventMarkers)bChanged |= seriesEventMarker.SetSubNodeOwners(this);
			}

			return bChanged;
		}

		internal void DropOldPoints(double x)
		{
			// Removes leading points with X < x, under the data lock so conversion never sees a
			// half-shifted array.
			lock (m_lockDataPoints)
			{
				int c = 0;
				int d = 0;

				for (d = 0; d < m_iPointCount; d++)
				{
					if (m_aPoints[d].X >= x)
						break;

					c++;
				}

				// New capacity is 1.5 times the kept count, in integer math. Example: 100 points
				// with 40 dropped keeps 60 in an array of 90.
				int iNumPoints = (6 * (m_iPointCount - c) / 4);
				HighLowSeriesPoint[] aNewTmp = null;
				try
				{
					aNewTmp = new HighLowSeriesPoint[iNumPoints];
				}
				catch (OutOfMemoryException)
				{
					// One retry after a forced collection. If that also fails, the chart gets a
					// MemoryAllocationError and the method returns with the data unchanged.
					GC.Collect();
					try
					{
						aNewTmp = new HighLowSeriesPoint[iNumPoints];
					}
					catch (OutOfMemoryException ex)
					{
						if (m_chart != null)
						{
							m_chart.OnError(ErrorType.MemoryAllocationError,
										   this,
										   "Not enough memory to rearrange HighLow series array points. This might happen when you have added much data to a HighLow series and new HighLow points happen to handle while inserting the data. Try disabling draw for a while when you add data. You could also check series property ScrollingMaximumPointNumber which defines the maximum number of points to retain in the scrolling mode.",
										   ex.StackTrace,
										   false);
						}
						return;
					}
				}

				Array.Copy(m_aPoints, c, aNewTmp, 0, m_iPointCount - c);
				m_aPoints = aNewTmp;

				m_iPointCount -= c;
				m_stat.PointCount = m_iPointCount;
				if (m_iPointCount > 0)
				{
					m_stat.XMin = m_aPoints[0].X;
					m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
				}


				// Stored indices shift with the data; values below -1 clamp to -1, which forces a
				// fresh seek. For example, last drawn 50 with 40 dropped becomes 10, while 30
				// becomes -1.
				m_iLastProcessedIndex -= c;
				if (m_iLastProcessedIndex < -1)
					m_iLastProcessedIndex = -1;

				m_iLastDrawnIndex -= c;
				if (m_iLastDrawnIndex < -1)
					m_iLastDrawnIndex = -1;
			}
		}

		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			// Cheap rejects first: outside the Y axis stack segment when limited to it, then
			// outside the view margins.
			if (m_bLimitYToStackSegment && m_axisY != null)
			{
				float fScreenTop;
				float fScreenHeight;
				m_axisY.GetGraphSegmentTopAndHeight(out fScreenTop, out fScreenHeight);

				if (y < fScreenTop || y > fScreenTop + fScreenHeight)
					return false;
			}


			ViewXY view = m_view;
			if (view != null && m_chart != null)
			{
				if (y < view.m_iMarginTop || y > m_chart.m_iHeight - view.m_iMarginBottom || x < view.m_iMarginLeft || x > m_chart.m_iWidth - view.m_iMarginRight)
					return false;
			}

			// Hit-tests line strips and area strips only; point strips and the inherited base
			// strips are not tested.
			int tmp = 0;
			foreach (DrawStrip item in m_highLineStrips)
			{
				if (DrawStripHelper.HitTestLine(item, x, y, 1f, out tmp))
					return true;
			}
			foreach (DrawStrip item in m_highLineStripsAlt)
			{
				if (DrawStripHelper.HitTestLine(item, x, y, 1f, out tmp))
					return true;
			}
			foreach (DrawStrip item in m_lowLineStrips)
			{
				if (DrawStripHelper.HitTestLine(item, x, y, 1f, out tmp))
					return true;
			}
			foreach (DrawStrip item in m_lowLineStripsAlt)
			{
				if (DrawStripHelper.HitTestLine(item, x, y, 1f, out tmp))
					return true;
			}


			foreach (DrawStrip item in m_areaStripsHighAlt)
			{
				if (DrawStripHelper.HitTestArea(item, x, y))
					return true;
			}
			foreach (DrawStrip item in m_areaStripsLowAlt)
			{
				if (DrawStripHelper.HitTestArea(item, x, y))
					return true;
			}
			foreach (DrawStrip item in m_areaStripsHigh)
			{
				if (DrawStripHelper.HitTestArea(item, x, y))
					return true;
			}
			foreach (DrawStrip item in m_areaStripsLow)
			{
				if (DrawStripHelper.HitTestArea(item, x, y))
					return true;
			}

			return false;
		}


		internal void RaiseOldDataDropped(double oldDataMinX, double droppedDataUntil)
		{
			// Passes the series, the smallest X of the remaining data and the drop boundary;
			// nothing happens with no subscribers.
			if (m_eventOldDataDropped != null)
			{
				m_eventOldDataDropped(this, oldDataMinX, droppedDataUntil);
			}
		}
	}
}
