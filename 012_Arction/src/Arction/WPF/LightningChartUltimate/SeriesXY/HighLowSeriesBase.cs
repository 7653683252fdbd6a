/*
 * Stores high-low points (X, YHigh, YLow) in an array whose first m_iPointCount entries are the
 * data, kept in ascending X order as every search here assumes, and turns them into pixel
 * coordinates, hit tests, cursor answers and interpolated values for a WPF XY chart. Reads and
 * writes of the points go through m_lockDataPoints. ComputePointCoordinates maps the visible
 * points to pixels and keeps the visible start index in fields between frames; DropBefore and
 * Clear shift or reset those indexes. The rendered line, fill and point visuals sit in parallel
 * lists that are hit tested, shifted when scrolling, and emptied together. Cursor queries read
 * resolver arrays under m_lockCursorResolverData. Dependency property callbacks copy each new
 * value into an internal field that the rest of the series reads.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Internal;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.SeriesXY
{
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("High-low series.")]
	public partial class HighLowSeriesBase : PointLineSeriesBase, ITrackable, IRealtimeShiftable
	{
		/// <summary>
		/// Raised through FireOldDataDroppedEvent with the series, the smallest X still held, and
		/// the X limit before which points were removed.
		/// </summary>
		[Description("Delegate for event OldDataDroppedHandler.")]
		public delegate void OldDataDroppedHandler(HighLowSeriesBase series, double existingDataPointMinX, double droppedBeforeX);
		/// <summary>
		/// The field-targeted NonSerialized keeps the event's backing delegate out of binary
		/// serialization, so subscribers are not written along with the series.
		/// </summary>
		[field: NonSerialized]
		[Description("Old data points have been dropped")]
		public event OldDataDroppedHandler OldDataDropped;

		#region members

		protected const int ciPointInitialSize = 0;
		
		/// <summary>
		/// Each property below has a changed callback that copies the value into the matching
		/// internal field, and most of them return early when the field already holds it.
		/// </summary>
		public static readonly DependencyProperty AntialiasProperty = DependencyProperty.Register("Antialias", typeof(bool), typeof(HighLowSeriesBase), new PropertyMetadata(false, AntialiasChanged));
		public static readonly DependencyProperty ScrollingStabilizingProperty = DependencyProperty.Register("ScrollingStabilizing", typeof(bool), typeof(HighLowSeriesBase), new PropertyMetadata(false, ScrollingStabilizingChanged));
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Fill), typeof(HighLowSeriesBase), new PropertyMetadata(null, FillChanged));
		public static readonly DependencyProperty ExceedColorProperty = DependencyProperty.Register("ExceedColor", typeof(System.Windows.Media.Color), typeof(HighLowSeriesBase), new PropertyMetadata(System.Windows.Media.Colors.Red, ExceedColorChanged));
		public static readonly DependencyProperty DeceedColorProperty = DependencyProperty.Register("DeceedColor", typeof(System.Windows.Media.Color), typeof(HighLowSeriesBase), new PropertyMetadata(System.Windows.Media.Colors.Green, DeceedColorChanged));
		public static readonly DependencyProperty UseLimitsProperty = DependencyProperty.Register("UseLimits", typeof(bool), typeof(HighLowSeriesBase), new PropertyMetadata(false, UseLimitsChanged));
		public static readonly DependencyProperty ExceedLimitProperty = DependencyProperty.Register("ExceedLimit", typeof(double), typeof(HighLowSeriesBase), new PropertyMetadata(100.0, ExceedLimitChanged));
		public static readonly DependencyProperty DeceedLimitProperty = DependencyProperty.Register("DeceedLimit", typeof(double), typeof(HighLowSeriesBase), new PropertyMetadata(10.0, DeceedLimitChanged));
		/// <summary>
		/// The default is white at alpha 128 (half transparent), the same value
		/// m_colorSimpleHighlight starts with.
		/// </summary>
		public static readonly DependencyProperty SimpleHighlightColorProperty = DependencyProperty.Register("SimpleHighlightColor", typeof(System.Windows.Media.Color), typeof(HighLowSeriesBase), new PropertyMetadata(System.Windows.Media.Color.FromArgb(128, System.Windows.Media.Colors.White.R, System.Windows.Media.Colors.White.G, System.Windows.Media.Colors.White.B), SimpleHighlightColorChanged));
		/// <summary>
		/// The default is 5, and CoerceScrollModePointsKeepLevel keeps any assigned value between 1
		/// and 100 before the changed callback sees it.
		/// </summary>
		public static readonly DependencyProperty ScrollModePointsKeepLevelProperty = DependencyProperty.Register("ScrollModePointsKeepLevel", typeof(byte), typeof(HighLowSeriesBase), new PropertyMetadata((byte)5, ScrollModePointsKeepLevelChanged, CoerceScrollModePointsKeepLevel));
		public static readonly DependencyProperty CursorTrackEnabledProperty = DependencyProperty.Register("CursorTrackEnabled", typeof(bool), typeof(HighLowSeriesBase), new PropertyMetadata(true, CursorTrackEnabledChanged));

		/// <summary>
		/// These fields mirror the dependency properties in System.Drawing form and start at the
		/// same defaults, so they agree with the properties before any callback has run.
		/// </summary>
		internal System.Drawing.Color m_colorExceed = System.Drawing.Color.Red;
		internal System.Drawing.Color m_colorDeceed = System.Drawing.Color.Green;
		internal double m_dExceedLimit = 100;
		internal double m_dDeceedLimit = 10;
		internal System.Drawing.Color m_colorSimpleHighlight = System.Drawing.Color.FromArgb(128, System.Drawing.Color.White);
		internal bool m_bAntialias;
		internal byte m_btScrollModePointsKeepLevel = 5;
		/// <summary>
		/// The series owns this fill: SetFill disposes the previous instance when it is replaced,
		/// and Dispose releases the current one.
		/// </summary>
		internal Fill m_fill;
		/// <summary>
		/// This is a second fill, purple by default, with no dependency property of its own.
		/// Dispose and ReleaseBitmapFillResources release it along with m_fill.
		/// </summary>
		internal Fill m_fillReverse;
		internal bool m_bUseLimits;

		/// <summary>
		/// These are the cursor lookup tables for chart side 0 and side 1. They are read and
		/// searched only under m_lockCursorResolverData, and ReleaseDrawData sets them to null,
		/// after which the cursor queries report NoPointsFound.
		/// </summary>
		[NonSerialized]
		internal CursorResolverPoint[] m_aCursorResolverPoints1;
		[NonSerialized]
		internal CursorResolverPoint[] m_aCursorResolverPoints2;

		/// <summary>
		/// ReleaseDrawData and Dispose dispose these caches and set them to null.
		/// </summary>
		[NonSerialized]
		internal PenCacheD2D m_penCacheHigh, m_penCacheLow;

		/// <summary>
		/// The array can be longer than m_iPointCount because DropBefore allocates spare room. Only
		/// indexes below m_iPointCount hold data.
		/// </summary>
		internal HighLowSeriesPoint[] m_aPoints = new HighLowSeriesPoint[0];

		/// <summary>
		/// These lists are NonSerialized, so deserialization leaves them null; DeserializeComplete
		/// recreates them. The line, fill and point lists are cleared, shifted and hit tested as
		/// one group.
		/// </summary>
		[NonSerialized]
		internal List<RenderVisual> m_listFillVisuals1 = new List<RenderVisual>(), m_listFillVisuals2 = new List<RenderVisual>(), m_listFillVisuals3 = new List<RenderVisual>(), m_listFillVisuals4 = new List<RenderVisual>(),
										 m_listLineVisuals1 = new List<RenderVisual>(), m_listLineVisuals2 = new List<RenderVisual>(), m_listLineVisuals3 = new List<RenderVisual>(), m_listLineVisuals4 = new List<RenderVisual>();

		/// <summary>
		/// This can be null, so each release path checks it before disposing.
		/// </summary>
		internal Fill m_fillLegendIcon;
		internal bool m_bLineVisibleLow = true;
		/// <summary>
		/// ReleaseBitmapFills drops these references.
		/// </summary>
		[NonSerialized]
		internal RenderVisual ExceedBitmapFill, DeceedBitmapFill;

		/// <summary>
		/// SetSubNodeOwners treats a null m_pointStyleHigh as a sign that Construct has not run,
		/// and calls it.
		/// </summary>
		internal PointShapeStyle m_pointStyleHigh;
		internal PointShapeStyle m_pointStyleLow;
		internal bool m_bPointsVisibleLow;
		internal bool m_bPointsVisibleHigh;
		internal LineStyle m_lineStyleLow;

		/// <summary>
		/// These four lists have no initializer. They stay null until assigned, for example by
		/// DeserializeComplete, which is why every use checks them for null.
		/// </summary>
		[NonSerialized]
		internal List<RenderVisual> m_listPointVisualsFilled, m_listPointVisualsHollow, m_listLineVisualsFilled, m_listLineVisualsHollow;

		[NonSerialized]
		internal List<RenderVisual> m_listPointVisuals1 = new List<RenderVisual>(),
			m_listPointVisuals2 = new List<RenderVisual>(),
			m_listPointVisuals3 = new List<RenderVisual>(),
			m_listPointVisuals4 = new List<RenderVisual>();

		[NonSerialized]
		internal float m_fDrawValue1;
		[NonSerialized]
		internal float m_fDrawValue2;
		[NonSerialized]
		internal bool m_bDrawFlag;
		[NonSerialized]
		internal float m_fDrawValue3;
		[NonSerialized]
		internal float m_fDrawValue4;

		#endregion members

		/// <summary>
		/// Sets no axes and no owner. SetSubNodeOwners later calls Construct if m_pointStyleHigh is
		/// still null.
		/// </summary>
		internal HighLowSeriesBase()
		{

		}

		/// <summary>
		/// The axes are stored first. Init then records their indexes in the owner's axis lists,
		/// and does nothing when owner is null.
		/// </summary>
		public HighLowSeriesBase(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			this.m_axisY = axisY;
			this.m_axisX = axisX;

			Init(owner);
		}

		/// <summary>
		/// The base construction runs before the fills are created. SetSubNodeOwners also calls
		/// this method when a deserialized series has no point style yet.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			
			//Fill
			CreateFill();

			//Reversed Fill
			CreateReversedFill();
		}

		/// <summary>
		/// m_fill is assigned before SetCurrentValue runs. FillChanged therefore finds the same
		/// instance and returns without calling SetFill, which would otherwise dispose the new
		/// fill. SetCurrentValue also leaves any binding on Fill in place.
		/// </summary>
		protected virtual void CreateFill()
		{
			m_fill = new Fill(this);
			m_fill.m_color = System.Drawing.Color.Yellow;

			this.SetCurrentValue(FillProperty, m_fill);
		}

		/// <summary>
		/// The reversed fill is created purple and is not pushed into any dependency property.
		/// </summary>
		protected virtual void CreateReversedFill()
		{
			m_fillReverse = new Fill(this);
			m_fillReverse.m_color = System.Drawing.Color.Purple;
		}

		/// <summary>
		/// After the base style is created, the width becomes 2, antialiasing Normal and the color
		/// lime.
		/// </summary>
		protected override void CreateLineStyle()
		{
			base.CreateLineStyle();
			m_lineStyle.m_fWidth = 2f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
			m_lineStyle.m_color = System.Drawing.Color.Lime;
		}

		/// <summary>
		/// Each title field is set first and then pushed into the title's matching dependency
		/// property with SetCurrentValue, so later change callbacks compare against equal values.
		/// The font is told that the title owns it.
		/// </summary>
		protected override void CreateTitle()
		{
			base.CreateTitle();
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_strTitleText = "";
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10.0, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Black;
			m_title.m_font.SetSubNodeOwners(m_title);
			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
			m_title.SetCurrentValue(SeriesTitle.HorizontalAlignProperty, m_title.m_enumHorizAlign);
			m_title.SetCurrentValue(SeriesTitle.VerticalAlignProperty, m_title.m_enumVertAlign);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
			m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ToColor(m_title.m_color));

			this.SetCurrentValue(TitleProperty, m_title);
		}

		/// <summary>
		/// Dispose sets each field it releases to null, so running it again after an explicit
		/// Dispose skips those fields.
		/// </summary>
		~HighLowSeriesBase()
		{
			Dispose();
		}

		/// <summary>
		/// The text comes back through the out parameter. The return value says whether the series
		/// is shown in the legend box.
		/// </summary>
		internal override bool GetLegendTitle(out string strTitle)
		{
			strTitle = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		internal override System.Drawing.Color GetLegendTitleColor()
		{
			return m_title.m_color;
		}

		/// <summary>
		/// Each resource is checked for null, disposed and then set to null. The point styles
		/// themselves are kept; only their bitmap images are released.
		/// </summary>
		public override void Dispose()
		{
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
			if (m_penCacheHigh != null)
			{
				m_penCacheHigh.Dispose();
				m_penCacheHigh = null;
			}
			if (m_penCacheLow != null)
			{
				m_penCacheLow.Dispose();
				m_penCacheLow = null;
			}

			if (m_pointStyleLow != null)
			{
				if (m_pointStyleLow.m_bitmapImage != null)
				{
					m_pointStyleLow.m_bitmapImage.Dispose();
					m_pointStyleLow.m_bitmapImage = null;
				}
			}
			if (m_pointStyleHigh != null)
			{
				if (m_pointStyleHigh.m_bitmapImage != null)
				{
					m_pointStyleHigh.m_bitmapImage.Dispose();
					m_pointStyleHigh.m_bitmapImage = null;
				}
			}
		}

		/// <summary>
		/// With at least one point, XMin and XMax are taken from the first and last points, which
		/// relies on ascending X. With none, the old values remain before the base invalidation.
		/// </summary>
		public override void InvalidateData()
		{
			if (m_iPointCount > 0)
			{
				m_stat.XMin = m_aPoints[0].X;
				m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
			}

			base.InvalidateData();
		}

		/// <summary>
		/// The old fill is disposed first. A null value is replaced by a new default fill from
		/// CreateFill, which also writes it back into FillProperty. A non-null value is given this
		/// series as its owner.
		/// </summary>
		void SetFill(Fill value)
		{
			if (m_fill != null)
				m_fill.Dispose();

			m_fill = value;
			if (m_fill != null)
				m_fill.SetSubNodeOwners(this);
			else
				CreateFill();
		}

		/// <summary>
		/// The array and count are replaced under the data lock so that ComputePointCoordinates or
		/// a value search cannot see a half-cleared state. The visual lists and cached indexes are
		/// reset after the lock is released.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			bool entered = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref entered);

				m_aPoints = new HighLowSeriesPoint[0];
				m_iPointCount = 0;
				m_stat.PointCount = m_iPointCount;
				m_stat.StatDataValid = false;
			}
			finally
			{
				if (entered)
					Monitor.Exit(m_lockDataPoints);
			}

			this.SetCurrentValue(PointCountProperty, m_iPointCount);

			// Both flags are raised because the data they track has been emptied.
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

			//points
			m_iLinePointHollowStartArrayCount = 0;
			m_iLinePointFilledStartArrayCount = 0;

			m_iSearchStartPointIndexRange1 = 0;
			m_iSearchStartPointIndexRange2 = 0;
			// -1 makes the next ComputePointCoordinates seek the start index again instead of
			// continuing after a cached one; the two search starts go back to 0.
			m_iVisibleRangeStartPointIndex = -1;

			//array
			m_listLineVisuals1.Clear();
			m_listLineVisuals2.Clear();
			m_listLineVisuals3.Clear();
			m_listLineVisuals4.Clear();

			m_listFillVisuals1.Clear();
			m_listFillVisuals2.Clear();
			m_listFillVisuals3.Clear();
			m_listFillVisuals4.Clear();

			m_listPointVisuals1.Clear();
			m_listPointVisuals2.Clear();
			m_listPointVisuals3.Clear();
			m_listPointVisuals4.Clear();

			base.Clear();
			// Sends the change notification with this series as both source and child, 0 and an
			// empty name.
			ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Frees the pen caches and empties every visual list, checking each for null. Setting the
		/// resolver arrays to null makes SolveYCoordAtXCoord report NoPointsFound until new draw
		/// data is built.
		/// </summary>
		internal override void ReleaseDrawData()
		{
			base.ReleaseDrawData();

			if (m_penCacheHigh != null)
			{
				m_penCacheHigh.Dispose();
				m_penCacheHigh = null;
			}
			if (m_penCacheLow != null)
			{
				m_penCacheLow.Dispose();
				m_penCacheLow = null;
			}

			if (m_listLineVisuals1 != null) m_listLineVisuals1.Clear();

			if (m_listLineVisuals2 != null) m_listLineVisuals2.Clear();

			if (m_listLineVisuals3 != null) m_listLineVisuals3.Clear();

			if (m_listLineVisuals4 != null) m_listLineVisuals4.Clear();

			//array
			if (m_listFillVisuals1 != null) m_listFillVisuals1.Clear();

			if (m_listFillVisuals2 != null) m_listFillVisuals2.Clear();

			if (m_listFillVisuals3 != null) m_listFillVisuals3.Clear();

			if (m_listFillVisuals4 != null) m_listFillVisuals4.Clear();

			if (m_listPointVisuals1 != null) m_listPointVisuals1.Clear();

			if (m_listPointVisuals2 != null) m_listPointVisuals2.Clear();

			if (m_listPointVisuals3 != null) m_listPointVisuals3.Clear();

			if (m_listPointVisuals4 != null) m_listPointVisuals4.Clear();

			m_aCursorResolverPoints1 = null;
			m_aCursorResolverPoints2 = null;
		}

		/// <summary>
		/// Disposes the cached handles of the normal and reversed bitmap fills, and of the legend
		/// icon fill when there is one, then sets each handle to null.
		/// </summary>
		internal void ReleaseBitmapFillResources()
		{
			m_fill.m_bitmapFill.CachedHandle.Dispose();
			m_fill.m_bitmapFill.CachedHandle = null;
			m_fillReverse.m_bitmapFill.CachedHandle.Dispose();
			m_fillReverse.m_bitmapFill.CachedHandle = null;
			if (m_fillLegendIcon != null)
			{
				m_fillLegendIcon.m_bitmapFill.CachedHandle.Dispose();
				m_fillLegendIcon.m_bitmapFill.CachedHandle = null;
			}
		}

		/// <summary>
		/// Only the references to the exceed and deceed bitmap visuals are dropped here, after the
		/// base class has released its own.
		/// </summary>
		internal override void ReleaseBitmapFills()
		{
			base.ReleaseBitmapFills();

			ExceedBitmapFill = null;
			DeceedBitmapFill = null;
		}

		/// <summary>
		/// The first and last points give the range because X is in ascending order. With no
		/// points, both outputs are 0 and the result is false.
		/// </summary>
		public override bool GetXMinMax(out double xMin, out double xMax)
		{
			xMin = 0;
			xMax = 0;
			if (m_iPointCount <= 0) return false;

			xMin = m_aPoints[0].X;
			xMax = m_aPoints[m_iPointCount - 1].X;
			return true;
		}

		/// <summary>
		/// Starts the scan at the seeked index, scanning nothing when no point is at or after
		/// xRangeMin, and stops at the first point past xRangeMax. When ignoreZeros is set, high or low values of exactly 0 are left
		/// out of the min and max, but the point still counts as found.
		/// </summary>
		public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			//start search from lower point
			int iPointIndex = SeekVisibleRangeStartPointIndex(xRangeMin, 0);
			// The seek returns -1 when there are no points or every point is left of xRangeMin.
			// Setting the index to the count makes the loop body never run.
			if (iPointIndex < 0) iPointIndex = m_iPointCount;

			// These sentinels come back unchanged when nothing is found. Example: points (X 1,
			// high 5, low 0) and (X 2, high 3, low 2) over range 1..2 give yMin 0 and yMax 5; with
			// ignoreZeros the low 0 is skipped, giving yMin 2 and yMax 5.
			double yMinTmp = double.MaxValue, yMaxTmp = double.MinValue;
			double yh, yl;
			bool isDataInSearchRange = false;

			for (int i = iPointIndex; i < m_iPointCount; i++)
			{
				if (m_aPoints[i].X > xRangeMax) break;

				//high
				yh = m_aPoints[i].YHigh;
				if (!ignoreZeros || yh != 0.0)
				{
					if (yh > yMaxTmp) yMaxTmp = yh;
					if (yh < yMinTmp) yMinTmp = yh;
				}

				//low
				yl = m_aPoints[i].YLow;
				if (!ignoreZeros || yl != 0.0)
				{
					if (yl > yMaxTmp) yMaxTmp = yl;
					if (yl < yMinTmp) yMinTmp = yl;
				}

				isDataInSearchRange = true;
			}

			yMin = yMinTmp;
			yMax = yMaxTmp;
			return isDataInSearchRange;
		}

		/// <summary>
		/// Maps points from the visible start up to one point beyond the X axis maximum into
		/// pixels. High values go into the returned array; low values go into aPoints2ndRange_px,
		/// but only for HighLowSeries. Returns null when an axis or the chart is missing, when
		/// there are no points, or when the last point lies before both the axis minimum and
		/// dDropDataBeforeX. It also updates the statistics and the cached visible-start fields
		/// that the next call resumes from.
		/// </summary>
		internal PointFloat[] ComputePointCoordinates(double xAxisMinValue, double xAxisMaxValue,
			int iSegmentWidth_px, int iSegmentLeft_px, int iHoriMargin_px, int iRange, double dDropDataBeforeX,
			int iRangeStartShift, out PointFloat[] aPoints2ndRange_px, double dOffsetX_px)
		{
			aPoints2ndRange_px = null;

			if (m_axisY == null || m_axisX == null || m_viewXY == null || m_iPointCount < 1)
				return null;

			//y-axis top and height
			float yAxisTop_px;
			float yAxisHeight_px;
			m_axisY.GetGraphSegmentTopAndHeight(out yAxisTop_px, out yAxisHeight_px);

			bool bReversedXAxis = m_axisX.m_bReversed;
			bool bReversedYAxis = m_axisY.m_bReversed;
			double iIndex_px = iSegmentLeft_px;
			// On a reversed X axis, coordinates are measured back from this right edge, one pixel
			// less than width minus margin.
			double iWidthMarginLess_px = iSegmentWidth_px - iHoriMargin_px;
			if (bReversedXAxis)
				iWidthMarginLess_px -= 1;	//most right pixel is faster when widths goes from 0 to width-1 pixel index

			// This width is used only for logarithmic X; linear X uses sumX.
			double xUsableWidth_px = iSegmentWidth_px - iIndex_px - iHoriMargin_px;

			double minValueY = m_axisY.m_dMinimum;
			double maxValueY = m_axisY.m_dMaximum;
			bool yLog = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool xLog = m_axisX.m_scaleType == ScaleType.Logarithmic;
			double xLogMin = m_axisX.ToLogScale(xAxisMinValue);
			double xLogMax = m_axisX.ToLogScale(xAxisMaxValue);
			// Pixels per data unit. They stay at 1 when an axis range is zero, which avoids
			// dividing by zero. Example: width 1001, left 0, margin 0 and X range 0..100 give sumX
			// 10, so X 25 lands 250 px right of the left edge.
			double sumX = 1;
			double sumY = 1;
			if (xAxisMaxValue - xAxisMinValue != 0)
				sumX = (iSegmentWidth_px - 1 - iSegmentLeft_px - iHoriMargin_px) / (xAxisMaxValue - xAxisMinValue);
			// Example: height 401 and Y range 0..200 give 2 px per unit. On a non-reversed axis, Y
			// 50 maps to top + 400 - 100 = top + 300.
			if (maxValueY - minValueY != 0)
				sumY = (yAxisHeight_px - 1) / (maxValueY - minValueY);

			//Calculating point locations after seeking

			//seek starting point, could be cached
			int iPointIndex = -1;
			PointFloat[] pointsNew = null;

			bool entered = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref entered);

				// The start is the later of the axis minimum and the drop limit. If even the last
				// point is before it, nothing is visible.
				double visibleRangeStartCorrectedXValue = Math.Max(xAxisMinValue, dDropDataBeforeX);
				if (m_aPoints[m_iPointCount - 1].X < visibleRangeStartCorrectedXValue)
					return null;

				// -1 means there is no cached start, so the index is sought from the saved search
				// start for this range, never earlier than the last visible X from before.
				// Otherwise drawing resumes right after the last index the previous call recorded.
				if (m_iVisibleRangeStartPointIndex == -1)
				{
					visibleRangeStartCorrectedXValue = Math.Max(visibleRangeStartCorrectedXValue, m_dLastVisiblePointXValue);

					int searchStartPointIndex = m_iSearchStartPointIndexRange1;
					if (iRange == 1)
						searchStartPointIndex = m_iSearchStartPointIndexRange2;

					iPointIndex = SeekVisibleRangeStartPointIndex(visibleRangeStartCorrectedXValue, searchStartPointIndex);
				}
				else
					iPointIndex = m_iVisibleRangeStartPointIndex + 1;

				// Backs up by iRangeStartShift points, clamped at 0. For example, index 10 with
				// shift 2 becomes 8, and index 1 with shift 2 becomes 0.
				if (iPointIndex < iRangeStartShift)
					iPointIndex = 0;
				else
					iPointIndex -= iRangeStartShift;

				if (iPointIndex < 0)
					return null;
				
				// The start is saved per range (iRange 1 or otherwise) so the next seek for that
				// range begins near it.
				if (iRange == 1)
					m_iSearchStartPointIndexRange2 = iPointIndex;
				else
					m_iSearchStartPointIndexRange1 = iPointIndex;

				m_stat.PointCount = m_iPointCount;
				if (iPointIndex <= m_iPointCount - 1) m_stat.VisibleXMin = m_aPoints[iPointIndex].X;

				// Only a HighLowSeries produces the second array. Any other subclass is cast to
				// AreaSeries to read its base value.
				bool bRangeStart = this is HighLowSeries;
				double dBaseValue = 0.0;
				if (!bRangeStart) dBaseValue = ((AreaSeries)this).m_dBaseValue;

				// The array is sized for every remaining point plus one and trimmed to the written
				// count by Array.Resize at the end.
				int arraySizeNow = m_iPointCount - iPointIndex + 1;
				pointsNew = new PointFloat[arraySizeNow];
				if (bRangeStart) aPoints2ndRange_px = new PointFloat[arraySizeNow];
				int iPointCountVisible = 0;
				if (m_iPointCount > 0)
				{
					m_stat.VisibleXMax = m_aPoints[m_iPointCount - 1].X;
					m_stat.StatDataValid = true;
				}
				else m_stat.StatDataValid = false;

				double ymin = double.MaxValue, ymax = double.MinValue;
				int iVisiblePointCount = 0;
				bool bContinueLineEnabled = false;
				double yCoordPx = 0.0;
				double yCoordPx2ndRange = 0.0;
				// For area series the second Y value is the base value for every point. It counts
				// toward VisibleYMin and VisibleYMax but is not written to any array.
				if (!bRangeStart) yCoordPx2ndRange = dBaseValue;
				float xCoordPx_prev = 0;
				double valueX;
				double xCoordPx = 0.0;
				double xRounded_px = 0.0;

				for (int i = iPointIndex; i < m_iPointCount; i++)
				{
					iVisiblePointCount++;

					float y1 = 0; // Y-coordinate of high value
					float y2 = 0;	// Y-coordinate of low value

					yCoordPx = m_aPoints[i].YHigh;
					if (bRangeStart) yCoordPx2ndRange = m_aPoints[i].YLow;

					valueX = m_aPoints[i].X;
					// Logarithmic X spreads the log range over the usable width minus one pixel.
					// Linear X uses sumX. Reversed X subtracts from the right edge instead of
					// adding to the left.
					if (xLog)
					{
						if (bReversedXAxis) xCoordPx = iWidthMarginLess_px - (m_axisX.ToLogScale(valueX) - xLogMin) * (xUsableWidth_px - 1) / (xLogMax - xLogMin);
						else xCoordPx = iIndex_px + (m_axisX.ToLogScale(valueX) - xLogMin) * (xUsableWidth_px - 1) / (xLogMax - xLogMin);
					}
					else
					{
						if (bReversedXAxis) xCoordPx = iWidthMarginLess_px - (valueX - xAxisMinValue) * sumX;
						else xCoordPx = iIndex_px + (valueX - xAxisMinValue) * sumX;
					}

					// Screen Y grows downward, so on a normal axis the minimum sits at top +
					// height - 1. On a reversed axis the minimum sits at the top, and the linear
					// branch's two negations amount to adding (value - min) * sumY.
					if (yLog)
					{
						if (bReversedYAxis)
						{
							y1 = yAxisTop_px + (float)((m_axisY.ToLogScale(yCoordPx) - m_axisY.LogMinimum) * (yAxisHeight_px - 1.0) / (m_axisY.LogMaximum - m_axisY.LogMinimum));
							y2 = yAxisTop_px + (float)((m_axisY.ToLogScale(yCoordPx2ndRange) - m_axisY.LogMinimum) * (yAxisHeight_px - 1.0) / (m_axisY.LogMaximum - m_axisY.LogMinimum));
						}
						else
						{
							y1 = yAxisTop_px + yAxisHeight_px - 1 - (float)((m_axisY.ToLogScale(yCoordPx) - m_axisY.LogMinimum) * (yAxisHeight_px - 1.0) / (m_axisY.LogMaximum - m_axisY.LogMinimum));
							y2 = yAxisTop_px + yAxisHeight_px - 1 - (float)((m_axisY.ToLogScale(yCoordPx2ndRange) - m_axisY.LogMinimum) * (yAxisHeight_px - 1.0) / (m_axisY.LogMaximum - m_axisY.LogMinimum));
						}
					}
					else
					{
						if (bReversedYAxis)
						{
							y2 = yAxisTop_px - (float)((yCoordPx2ndRange - minValueY) * -sumY);
							y1 = yAxisTop_px - (float)((yCoordPx - minValueY) * -sumY);
						}
						else
						{
							y2 = yAxisTop_px + yAxisHeight_px - 1 - (float)((yCoordPx2ndRange - minValueY) * sumY);
							y1 = yAxisTop_px + yAxisHeight_px - 1 - (float)((yCoordPx - minValueY) * sumY);
						}
					}

					// (int) truncates toward zero, so 0.5 is subtracted from negatives and added
					// to positives to round half away from zero. For example, 3.5 becomes 4 and
					// -2.6 becomes -3.
					xRounded_px = xCoordPx + dOffsetX_px;
					//	round to nearest integer
					if (xRounded_px < 0)
						xRounded_px = (int)(xRounded_px - 0.5);
					else
						xRounded_px = (int)(xRounded_px + 0.5);

					float x = (float)xRounded_px;

					// The loop stops only once the previous point is at or past the axis maximum,
					// so exactly one point beyond the maximum is drawn. Example: maximum 10 and
					// points at X 8, 9, 11, 12 write 8, 9 and 11, stop at 12, and cache index 2,
					// so the next call resumes at index 3.
					if (i > 0)
					{
						if (m_aPoints[i-1].X >= xAxisMaxValue)
						{
							m_stat.VisibleXMax = m_aPoints[i-1].X;

							m_dLastVisiblePointXValue = m_aPoints[i-1].X;
							m_fLastVisiblePointXCoordinate_px = xCoordPx_prev;
							m_iVisibleRangeStartPointIndex = i - 1;	//important, must be i-1

							//end of visible range, ignore the rest
							bContinueLineEnabled = true;
							break;
						}
					}

					pointsNew[iPointCountVisible].X = x;
					pointsNew[iPointCountVisible].Y = y1;

					if (bRangeStart)
					{
						aPoints2ndRange_px[iPointCountVisible].X = x;
						aPoints2ndRange_px[iPointCountVisible].Y = y2;
					}

					iPointCountVisible++;

					// Both Y values widen the visible min and max.
					if (yCoordPx < ymin) ymin = yCoordPx;
					if (yCoordPx > ymax) ymax = yCoordPx;
					if (yCoordPx2ndRange < ymin) ymin = yCoordPx2ndRange;
					if (yCoordPx2ndRange > ymax) ymax = yCoordPx2ndRange;

					xCoordPx_prev = (float)xCoordPx;
				}

				// When the loop reaches the end, the last point becomes the cached start. A later
				// call therefore begins after the points already drawn, less iRangeStartShift.
				if (m_iPointCount > 0 && bContinueLineEnabled == false)
				{
					m_dLastVisiblePointXValue = m_aPoints[m_iPointCount - 1].X;
					m_fLastVisiblePointXCoordinate_px = xCoordPx_prev;
					m_iVisibleRangeStartPointIndex = m_iPointCount - 1;
				}

				m_stat.VisibleYMax = ymax;
				m_stat.VisibleYMin = ymin;
				m_stat.VisiblePointCount = iVisiblePointCount;

				// Trims both arrays to the number of points actually written.
				Array.Resize(ref pointsNew, iPointCountVisible);
				if (aPoints2ndRange_px != null) Array.Resize(ref aPoints2ndRange_px, iPointCountVisible);
			}
			finally
			{
				if (entered)
					Monitor.Exit(m_lockDataPoints);
			}

			return pointsNew;
		}

		/// <summary>
		/// Collects every line, fill and point visual and reads a Y coordinate from each visual
		/// that yields one. The flag is the inverse of the axis's reversal: a non-reversed axis
		/// picks the smallest Y and a reversed axis the largest. Returns false if no visual gives a
		/// coordinate.
		/// </summary>
		internal bool GetClosestVisiblePointYThick(Axes.AxisX xAxis, out float yCoord)
		{
			bool bReversedXAxis = !xAxis.m_bReversed;

			float yMin = float.MaxValue;
			float yMax = float.MinValue;
			float yCoord_px;

			List<RenderVisual> aRadiusLinesCollection = new List<RenderVisual>();
			if (m_listLineVisuals1 != null) aRadiusLinesCollection.AddRange(m_listLineVisuals1);
			if (m_listLineVisuals2 != null) aRadiusLinesCollection.AddRange(m_listLineVisuals2);
			if (m_listLineVisuals3 != null) aRadiusLinesCollection.AddRange(m_listLineVisuals3);
			if (m_listLineVisuals4 != null) aRadiusLinesCollection.AddRange(m_listLineVisuals4);
			if (m_listFillVisuals1 != null) aRadiusLinesCollection.AddRange(m_listFillVisuals1);
			if (m_listFillVisuals2 != null) aRadiusLinesCollection.AddRange(m_listFillVisuals2);
			if (m_listFillVisuals3 != null) aRadiusLinesCollection.AddRange(m_listFillVisuals3);
			if (m_listFillVisuals4 != null) aRadiusLinesCollection.AddRange(m_listFillVisuals4);
			if (m_listPointVisuals3 != null) aRadiusLinesCollection.AddRange(m_listPointVisuals3);
			if (m_listPointVisuals4 != null) aRadiusLinesCollection.AddRange(m_listPointVisuals4);
			if (m_listPointVisuals1 != null) aRadiusLinesCollection.AddRange(m_listPointVisuals1);
			if (m_listPointVisuals2 != null) aRadiusLinesCollection.AddRange(m_listPointVisuals2);

			if (m_listPointVisualsFilled != null) aRadiusLinesCollection.AddRange(m_listPointVisualsFilled);
			if (m_listPointVisualsHollow != null) aRadiusLinesCollection.AddRange(m_listPointVisualsHollow);
			if (m_listLineVisualsFilled != null) aRadiusLinesCollection.AddRange(m_listLineVisualsFilled);
			if (m_listLineVisualsHollow != null) aRadiusLinesCollection.AddRange(m_listLineVisualsHollow);

			foreach (RenderVisual eachVisual in aRadiusLinesCollection)
			{
				if (VisualRoutines.TryGetYCoord(eachVisual, out yCoord_px))
				{
					if (bReversedXAxis && yCoord_px < yMin) yMin = yCoord_px;
					else if (!bReversedXAxis && yCoord_px > yMax) yMax = yCoord_px;
				}
			}

			if (bReversedXAxis)
			{
				yCoord = yMin;
				return yCoord < float.MaxValue;
			}
			yCoord = yMax;
			return yCoord > float.MinValue;
		}

		/// <summary>
		/// Starts at a hint index, or at 0 when the hint is not below the count. If the point at
		/// the start is past startXValue, it walks back to the last point at or before that value;
		/// otherwise it walks forward to the first point at or after it. Example with X 0, 10, 20,
		/// 30 and startXValue 15: a hint of 3 gives 1, while a hint of 0 gives 2.
		/// </summary>
		protected int SeekVisibleRangeStartPointIndex(double startXValue, int currentRangeStartPointIndex)
		{
			int iFoundIndex = 0;
			int iStartIndex = currentRangeStartPointIndex;

			if (m_iPointCount == 0)
				return -1;

			//all points are before the wanted start
			if (m_aPoints[m_iPointCount - 1].X < startXValue)
				return -1;

			int iSearchIndex = 0;
			bool bFound = false;
			// A stale hint from before DropBefore or Clear can reach or exceed the count; it then
			// falls back to index 0.
			if (iStartIndex < m_iPointCount)
				iSearchIndex = iStartIndex;

			if (m_aPoints[iSearchIndex].X > startXValue)
			{
				//search backwards
				for (int i = iSearchIndex; i >= 0; i--)
				{
					if (m_aPoints[i].X <= startXValue)
					{
						iFoundIndex = i;
						bFound = true;
						break;
					}
				}
			}
			else
			{
				//search forwards
				for (int i = iSearchIndex; i < m_iPointCount; i++)
				{
					if (m_aPoints[i].X >= startXValue)
					{
						iFoundIndex = i;
						bFound = true;
						break;
					}
				}
			}

			// This is reached only when the backward walk finds no point at or before startXValue,
			// so the first point is used.
			if (!bFound)
				return 0;

			return iFoundIndex;
		}

		/// <summary>
		/// Chooses chart side 0 when the first resolver array is non-empty and x lies between its
		/// end X values. On a reversed axis the X values descend, so the last element is the lower
		/// bound. Side 1 is checked only when the first array is null or empty.
		/// </summary>
		public override LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(int x)
		{
			int iChartSide = -1;
			object lockObj = m_lockCursorResolverData;
			bool entered = false;
			try
			{
				Monitor.Enter(lockObj, ref entered);

				if (m_aCursorResolverPoints1 != null && m_aCursorResolverPoints1.Length > 0)
				{
					if (m_axisX.m_bReversed)
					{
						if (m_aCursorResolverPoints1[m_aCursorResolverPoints1.Length - 1].X <= x && x <= m_aCursorResolverPoints1[0].X)
							iChartSide = 0;
					}
					else if (m_aCursorResolverPoints1[0].X <= x && x <= m_aCursorResolverPoints1[m_aCursorResolverPoints1.Length - 1].X)
						iChartSide = 0;
				}
				else if (m_aCursorResolverPoints2 != null && m_aCursorResolverPoints2.Length > 0)
				{
					if (m_axisX.m_bReversed)
					{
						if (m_aCursorResolverPoints2[m_aCursorResolverPoints2.Length - 1].X <= x && x <= m_aCursorResolverPoints2[0].X)
							iChartSide = 1;
					}
					else if (m_aCursorResolverPoints2[0].X <= x && x <= m_aCursorResolverPoints2[m_aCursorResolverPoints2.Length - 1].X)
						iChartSide = 1;
				}
			}
			finally
			{
				if (entered)
					Monitor.Exit(lockObj);
			}

			if (iChartSide == -1)
			{
				LineSeriesCoordinateSolveResult noPointsResult = new LineSeriesCoordinateSolveResult();
				noPointsResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return noPointsResult;
			}

			// The side solver is called after the lock is released and takes the same lock itself.
			return SolveYCoordAtXCoordSide(x, iChartSide);
		}

		/// <summary>
		/// The shift value is converted to a pixel coordinate once. Every visual in every list then
		/// moves by it: left on a normal axis, right on a reversed one.
		/// </summary>
		internal void ShiftRealtimeChartsXLess2BuffersSub(Axes.AxisX xAxis, double shiftValueX)
		{
			float shiftCoordX = xAxis.ValueToCoord(shiftValueX);

			if (m_listLineVisuals1 != null)
			{
				foreach (RenderVisual visual in m_listLineVisuals1)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listLineVisuals2 != null)
			{
				foreach (RenderVisual visual in m_listLineVisuals2)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listLineVisuals3 != null)
			{
				foreach (RenderVisual visual in m_listLineVisuals3)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listLineVisuals4 != null)
			{
				foreach (RenderVisual visual in m_listLineVisuals4)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			//array
			if (m_listFillVisuals1 != null)
			{
				foreach (RenderVisual visual in m_listFillVisuals1)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listFillVisuals2 != null)
			{
				foreach (RenderVisual visual in m_listFillVisuals2)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listFillVisuals3 != null)
			{
				foreach (RenderVisual visual in m_listFillVisuals3)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listFillVisuals4 != null)
			{
				foreach (RenderVisual visual in m_listFillVisuals4)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisuals3 != null)
			{
				foreach (RenderVisual visual in m_listPointVisuals3)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisuals4 != null)
			{
				foreach (RenderVisual visual in m_listPointVisuals4)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisuals1 != null)
			{
				foreach (RenderVisual visual in m_listPointVisuals1)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisuals2 != null)
			{
				foreach (RenderVisual visual in m_listPointVisuals2)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisualsFilled != null)
			{
				foreach (RenderVisual visual in m_listPointVisualsFilled)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listPointVisualsHollow != null)
			{
				foreach (RenderVisual visual in m_listPointVisualsHollow)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listLineVisualsFilled != null)
			{
				foreach (RenderVisual visual in m_listLineVisualsFilled)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}

			if (m_listLineVisualsHollow != null)
			{
				foreach (RenderVisual visual in m_listLineVisualsHollow)
				{
					if (xAxis.m_bReversed)
						VisualRoutines.ShiftRight(visual, shiftCoordX);
					else
						VisualRoutines.ShiftLeft(visual, shiftCoordX);
				}
			}
		}

		/// <summary>
		/// Runs a binary search on the resolver points' X pixels and flips the direction on a
		/// reversed axis, where X descends. It stops on an exact match, or when left and right are
		/// adjacent, and then takes the nearer of the two, with ties going to the right. Example: X
		/// 10, 20, 30, 40 with tCoord 27 narrows to indexes 1 and 2, and 30 is nearer.
		/// </summary>
		internal override LineSeriesCoordinateSolveResult SolveYCoordAtXCoordSide(int tCoord, int iChartSide)
		{
			object lockObj = m_lockCursorResolverData;
			LineSeriesCoordinateSolveResult coordinateSolveResult = new LineSeriesCoordinateSolveResult();

			coordinateSolveResult.CoordTop = 0;
			coordinateSolveResult.CoordBottom = 0;
			coordinateSolveResult.NearestX = 0;

			// The data count is checked before any resolver array is read. The resolver array
			// itself can still be null, which is reported below.
			if (m_iPointCount < 1)
			{
				coordinateSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return coordinateSolveResult;
			}
			CursorResolverPoint[] aResolverPointsArray;
			bool entered = false;
			int left, right, mid;
			CursorResolverPoint referencePt;
			try
			{
				Monitor.Enter(lockObj, ref entered);

				if (iChartSide == 1)
					aResolverPointsArray = m_aCursorResolverPoints2;
				else
					aResolverPointsArray = m_aCursorResolverPoints1;

				//find closest point by seeking
				if (aResolverPointsArray != null)
				{
					left = 0;
					right = aResolverPointsArray.Length - 1;
					mid = right / 2;
					while (true)
					{
						referencePt = aResolverPointsArray[mid];
						if (tCoord < referencePt.X)	//tCoord smaller, go to left side
						{
							if (m_axisX.m_bReversed) left = mid;
							else right = mid;
						}
						else if (referencePt.X < tCoord)	//tCoord larger, go to right side
						{
							if (m_axisX.m_bReversed) right = mid;
							else left = mid;
						}
						else	//exact match found, return it
						{
							FillCoordinateSolveResult(ref coordinateSolveResult, referencePt);
							break;
						}

						// With one element, left and right are both 0, so a non-matching
						// coordinate still returns that single point.
						if (right - left < 2)	//exit when tested all values
						{
							//find closest point by comparing X values of found points
							if (Math.Abs(aResolverPointsArray[left].X - tCoord) < Math.Abs(aResolverPointsArray[right].X - tCoord))
								FillCoordinateSolveResult(ref coordinateSolveResult, aResolverPointsArray[left]);
							else
								FillCoordinateSolveResult(ref coordinateSolveResult, aResolverPointsArray[right]);
							
							break;
						}

						mid = (right + left) / 2;
					}
				}
				else
					coordinateSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
			}
			finally
			{
				if (entered)
					Monitor.Exit(lockObj);
			}

			return coordinateSolveResult;
		}

		//auxiliary method, assumes exclusive access to data
		void FillCoordinateSolveResult(ref LineSeriesCoordinateSolveResult result, CursorResolverPoint point)
		{
			// Index, nearest X and count are copied as they are. Only the choice of top and bottom
			// depends on the axis and the direction.
			result.MinIndex = point.MinIndex;
			result.NearestX = point.X;
			result.PointCount = point.PointCount;
			result.SolveStatus = LineSeriesSolveStatus.OK;

			// On a normal Y axis, a Direction of at least 0 gives top Y4 and bottom Y1, and a
			// negative Direction gives Y2 and Y3. A reversed axis swaps the pairing for
			// HighLowSeries, while other series always take Y1 and Y2.
			if (m_axisY.m_bReversed)		//top and bottom are reversed
			{
				if (this is HighLowSeries)
				{
					if (0 <= point.Direction)
					{
						result.CoordTop = point.Y2;
						result.CoordBottom = point.Y3;
					}
					else
					{
						result.CoordTop = point.Y4;
						result.CoordBottom = point.Y1;
					}
				}
				else
				{
					result.CoordTop = point.Y1;
					result.CoordBottom = point.Y2;
				}
			}
			else
			{
				if (0 <= point.Direction)
				{
					result.CoordTop = point.Y4;
					result.CoordBottom = point.Y1;
				}
				else
				{
					result.CoordTop = point.Y2;
					result.CoordBottom = point.Y3;
				}
			}
		}

		/// <summary>
		/// Runs a binary search over the data under m_lockDataPoints. An exact X hit returns the
		/// low/high envelope of every point sharing that X. Otherwise the search narrows to two
		/// neighbours and interpolates linearly between the bracketing pair. An x before the first
		/// point or after the last gives NoPointsFound with NearestX set to NaN.
		/// </summary>
		public LineSeriesValueSolveResult SolveYValueAtXValue(double x)
		{
			LineSeriesValueSolveResult valueSolveResult = new LineSeriesValueSolveResult();

			if (m_iPointCount < 1)
			{
				valueSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				return valueSolveResult;
			}

			valueSolveResult.SolveStatus = LineSeriesSolveStatus.OK;
			int seekLeft = 0;
			int seekRight = m_iPointCount - 1;
			double seekedXValue = 0.0;

			object lockObj = m_lockDataPoints;
			bool entered = false;
			try
			{
				Monitor.Enter(lockObj, ref entered);

				while (true)
				{
					// With a single point, left, right and index are all 0. A non-exact x then
					// falls into one of the NoPointsFound branches, so a one-point series answers
					// only exact hits.
					int seekIndex = (seekLeft + seekRight) / 2;
					seekedXValue = m_aPoints[seekIndex].X;

					if (seekedXValue == x)
					{
						valueSolveResult.NearestX = seekedXValue;
						valueSolveResult.NearestDataPointIndex = seekIndex;
						SolveYRangeAtIndex(seekIndex, ref valueSolveResult);
						return valueSolveResult;
					}

					//end for loop when left and right are at same points, pick the one that is closest to wanted X coordinate
					if (seekIndex == seekLeft)
					{
						//all points are checked at this moment
						//from-left-to-right. 

						if (seekLeft + 1 == seekRight)
						{
							//check exact value from right, might be xmax. Only 2 points anymore
							double indexRight = m_aPoints[seekRight].X;
							double indexLeft = m_aPoints[seekIndex].X;
							// When only two candidates remain, an exact hit on the right point
							// returns that point's own low and high without the duplicate scan.
							// Otherwise the nearer of the two is chosen.
							if (indexRight == x)
							{
								valueSolveResult.NearestX = x;
								valueSolveResult.NearestDataPointIndex = seekRight;
								valueSolveResult.YMin = m_aPoints[seekRight].YLow;
								valueSolveResult.YMax = m_aPoints[seekRight].YHigh;
								return valueSolveResult;
							}
							else if (Math.Abs(indexRight - x) < Math.Abs(indexLeft - x))
								seekIndex = seekRight;
						}

						// Example: points (X 0, low 2, high 6) and (X 10, low 4, high 10) with x
						// 2.5 keep index 0, which is below x, so it is paired with index 1. The
						// result is YMin 2.5, YMax 7 and nearest index 0.
						int iLastIndex = m_iPointCount - 1;

						double xCoordAtIndex = 0.0;
						double yLowAtIndex = 0.0;
						double yHighAtIndex = 0.0;
						double xCoordAtIndexPlusOne = 0.0;
						double yLowAtIndexPlusOne = 0.0;
						double yHighAtIndexPlusOne = 0.0;

						// A chosen point below x is paired with the next point. A chosen point at
						// or above x is paired with the previous one.
						if (m_aPoints[seekIndex].X < x)
						{
							xCoordAtIndex = m_aPoints[seekIndex].X;
							yLowAtIndex = m_aPoints[seekIndex].YLow;
							yHighAtIndex = m_aPoints[seekIndex].YHigh;

							if (seekIndex < iLastIndex)
							{
								xCoordAtIndexPlusOne = m_aPoints[seekIndex + 1].X;
								yLowAtIndexPlusOne = m_aPoints[seekIndex + 1].YLow;
								yHighAtIndexPlusOne = m_aPoints[seekIndex + 1].YHigh;
								valueSolveResult = InterpolateYValues(x, valueSolveResult, xCoordAtIndex, xCoordAtIndexPlusOne, yLowAtIndex, yLowAtIndexPlusOne, yHighAtIndex, yHighAtIndexPlusOne);
								if (Math.Abs(xCoordAtIndex - x) < Math.Abs(xCoordAtIndexPlusOne - x))
									valueSolveResult.NearestDataPointIndex = seekIndex;
								else
									valueSolveResult.NearestDataPointIndex = seekIndex + 1;

								return valueSolveResult;
							}
							else
							{
								//No data found
								valueSolveResult.NearestX = double.NaN;

								// The chosen point is the last one and is still below x, so x is
								// beyond the data.
								valueSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
								return valueSolveResult;
							}
						}
						else
						{
							// Index 0 at or above x means x lies before the first point.
							if (0 < seekIndex)
							{
								xCoordAtIndex = m_aPoints[seekIndex - 1].X;
								yLowAtIndex = m_aPoints[seekIndex - 1].YLow;
								yHighAtIndex = m_aPoints[seekIndex - 1].YHigh;

								xCoordAtIndexPlusOne = m_aPoints[seekIndex].X;
								yLowAtIndexPlusOne = m_aPoints[seekIndex].YLow;
								yHighAtIndexPlusOne = m_aPoints[seekIndex].YHigh;

								valueSolveResult = InterpolateYValues(x, valueSolveResult, xCoordAtIndex, xCoordAtIndexPlusOne, yLowAtIndex, yLowAtIndexPlusOne,
									yHighAtIndex, yHighAtIndexPlusOne);
								if (Math.Abs(xCoordAtIndex - x) < Math.Abs(xCoordAtIndexPlusOne - x))
									valueSolveResult.NearestDataPointIndex = seekIndex - 1;
								else
									valueSolveResult.NearestDataPointIndex = seekIndex;

								return valueSolveResult;
							}
							else
							{
								//No data found
								valueSolveResult.NearestX = double.NaN;
								valueSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
								return valueSolveResult;
							}
						}
					}

					// Equality was already handled above, so each pass moves exactly one bound to
					// the tested index.
					if (seekedXValue < x)
						seekLeft = seekIndex;
					else if (x < seekedXValue)
						seekRight = seekIndex;
				}
			}
			finally
			{
				if (entered)
					Monitor.Exit(lockObj);
			}
		}

		/// <summary>
		/// NearestX becomes x itself rather than a data X.
		/// </summary>
		LineSeriesValueSolveResult InterpolateYValues(double x, LineSeriesValueSolveResult valueSolveResult, double xCoordAtIndex, double xCoordAtIndexplusOne,
																	 double yLowCoordAtIndex, double yLowCoordAtIndexplusOne, double yHighCoordAtIndex, double yhighCoordAtIndexplusOne)
		{
			double xdiff = xCoordAtIndexplusOne - xCoordAtIndex;
			double ydiff = yLowCoordAtIndexplusOne - yLowCoordAtIndex;
			double ydiffhigh = yhighCoordAtIndexplusOne - yHighCoordAtIndex;

			valueSolveResult.NearestX = x;

			// Two points at the same X cannot give a slope, so the midpoint of their values is
			// used. For example, lows 2 and 4 give 3.
			if (xdiff != 0)
			{
				valueSolveResult.YMin = yLowCoordAtIndex + (x - xCoordAtIndex) / xdiff * ydiff;
				valueSolveResult.YMax = yHighCoordAtIndex + (x - xCoordAtIndex) / xdiff * ydiffhigh;
			}
			else
			{
				valueSolveResult.YMin = yLowCoordAtIndex + ydiff / 2;
				valueSolveResult.YMax = yHighCoordAtIndex + ydiffhigh / 2;
			}

			return valueSolveResult;
		}

		void SolveYRangeAtIndex(int indexA, ref LineSeriesValueSolveResult resultA)
		{
			// Scans left and then right through the run of points that share this X, so wherever
			// the search lands inside duplicates, the whole envelope comes back. Example: three
			// points at X 5 with highs 3, 8, 4 and lows 1, 0, 2 give YMax 8 and YMin 0.
			double indexXAtHand = m_aPoints[indexA].X;

			resultA.YMax = double.MinValue;
			resultA.YMin = double.MaxValue;

			for (int i = indexA; 0 <= i && m_aPoints[i].X == indexXAtHand; i--)
			{
				if (resultA.YMax < m_aPoints[i].YHigh)
					resultA.YMax = m_aPoints[i].YHigh;
				if (m_aPoints[i].YLow < resultA.YMin)
					resultA.YMin = m_aPoints[i].YLow;
			}

			for (int i = indexA + 1; i < m_iPointCount && m_aPoints[i].X == indexXAtHand; i++)
			{
				if (resultA.YMax < m_aPoints[i].YHigh)
					resultA.YMax = m_aPoints[i].YHigh;
				if (m_aPoints[i].YLow < resultA.YMin)
					resultA.YMin = m_aPoints[i].YLow;
			}
		}
		
		//#################################### Serialize ##################################################
		
        [OnDeserialized]
        private void DeserializeComplete(StreamingContext context)
        {
			//Re-initialize default values and containers if values has been set/used to null
			m_listLineVisuals1 = new List<RenderVisual>();
			// Every visual list is NonSerialized and deserializes as null, so each is recreated
			// here, including the four that have no field initializer.
			m_listLineVisuals2 = new List<RenderVisual>();
			m_listLineVisuals3 = new List<RenderVisual>();
			m_listLineVisuals4 = new List<RenderVisual>();

			m_listPointVisualsFilled = new List<RenderVisual>();
			m_listPointVisualsHollow = new List<RenderVisual>();
			m_listFillVisuals3 = new List<RenderVisual>();
			m_listFillVisuals4 = new List<RenderVisual>();

			m_listFillVisuals1 = new List<RenderVisual>();
			m_listFillVisuals2 = new List<RenderVisual>();
			m_listLineVisualsFilled = new List<RenderVisual>();
			m_listLineVisualsHollow = new List<RenderVisual>();

			m_listPointVisuals3 = new List<RenderVisual>();
			m_listPointVisuals4 = new List<RenderVisual>();
			m_listPointVisuals1 = new List<RenderVisual>();
			m_listPointVisuals2 = new List<RenderVisual>();

			//when reading from Property file
			//	Wire properties - i.e. m_owner pointers
			OnDeserialized(context);
			
			// Owners are rewired only after OnDeserialized(context) has run. SetSubNodeOwners also
			// calls Construct when the point style was not restored.
			SetSubNodeOwners(this);
		}
		
		//################################### IChartNode ##########################

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// ret collects whether the base or any child reported a change.
			bool ret = base.SetSubNodeOwners(ownerNode);

			// A null high point style causes Construct to rebuild the default fills, and the
			// result is then true. The low point style may be null and is skipped in that case.
			if (m_pointStyleHigh == null)
			{
				//only happens when deserializing
				Construct();
				ret = true;
			}
			else
			{
				ret |= m_pointStyleHigh.SetSubNodeOwners(this);
				if (m_pointStyleLow != null)
					ret |= m_pointStyleLow.SetSubNodeOwners(this);
				ret |= m_title.SetSubNodeOwners(this);
				ret |= m_fill.SetSubNodeOwners(this);
				ret |= m_fillReverse.SetSubNodeOwners(this);

				if (m_listSeriesEventMarkers != null)
				{
					foreach (SeriesEventMarker eachEventMarker in m_listSeriesEventMarkers)
					{
						ret |= eachEventMarker.SetSubNodeOwners(this);
					}
				}
			}

			return ret;
		}


		// The X axis' name of dropping the points before an X value (scrolling with old data dropped).
		internal void internal_DeleteHighLowsBeforeX(double xValue)
		{
			DropBefore(xValue);
		}

		/// <summary>
		/// Removes every point whose X is below the limit by copying the rest into a fresh array
		/// with 50% spare room. If allocation fails twice it reports through OnError and leaves the
		/// data untouched. The cached visible indexes are moved back by the number of points
		/// removed.
		/// </summary>
		internal void DropBefore(double tLowerDropLimit)
		{
			//use lock for whole data access, whole method
			//NOTE. tLowerDropLimit is assumed to hold decent value.

			//find index for limit
			int i = 0;

			bool entered = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref entered);

				// The scan stops at the first point not below the limit. Because a comparison with
				// NaN is false, a NaN X also ends it.
				for (i = 0; i < m_iPointCount; i++)
				{
					if (!(m_aPoints[i].X < tLowerDropLimit))
						break;
				}

				// Integer arithmetic: 60 kept points give room for 90, 1 gives 1, and 0 gives an
				// empty array.
				int iPointsStayBehind = 6 * (m_iPointCount - i) / 4;

				HighLowSeriesPoint[] aNewPointArray = null;
				try
				{
					// The first failure triggers a forced collection and one retry.
					aNewPointArray = new HighLowSeriesPoint[iPointsStayBehind];
				}
				catch (OutOfMemoryException)
				{
					GC.Collect();

					// get some more RAM and try again
					try
					{
						aNewPointArray = new HighLowSeriesPoint[iPointsStayBehind];
					}
					catch (OutOfMemoryException ex)
					{
						//wrap with isnull to be safe if m_viewXY is not defined
						if (m_viewXY != null)						
							m_viewXY.OnError(ErrorType.MemoryAllocationError, this, LicenseString2.blnChartEx, ex.StackTrace, false);
						return;
					}
				}

				//copy remaining points to new buffer
				Array.Copy(m_aPoints, i, aNewPointArray, 0, m_iPointCount - i);
				// The remaining points now begin at index 0.
				m_aPoints = aNewPointArray;
				m_iPointCount -= i;

				m_stat.PointCount = m_iPointCount;
				// When every point was dropped, XMin and XMax keep their old values.
				if (m_iPointCount > 0)
				{
					m_stat.XMin = m_aPoints[0].X;
					m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
				}

				// Example: with 40 points dropped, a cached index of 50 becomes 10, while 30 would
				// become -10 and is raised to -1, which makes the next draw seek again.
				m_iVisibleRangeStartPointIndexCached -= i;
				if (m_iVisibleRangeStartPointIndexCached < -1) m_iVisibleRangeStartPointIndexCached = -1;  // init value

				m_iVisibleRangeStartPointIndex -= i;
				if (m_iVisibleRangeStartPointIndex < -1) m_iVisibleRangeStartPointIndex = -1;
			}
			finally
			{
				if (entered)
					Monitor.Exit(m_lockDataPoints);
			}
		}

		/// <summary>
		/// Returns false outside the Y axis segment when m_bLimitYToStackSegment is set, or outside
		/// the view margins. It then hit tests the line visuals with a tolerance of 1 and the fill
		/// visuals by area. The point visuals are not tested.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			float yAxisTop_px, yAxisHeight_px;
			// The Y segment check is skipped when the series has no Y axis.
			if (m_bLimitYToStackSegment == true)
			{
				if (m_axisY != null)
				{
					m_axisY.GetGraphSegmentTopAndHeight(out yAxisTop_px, out yAxisHeight_px);
					if (y < yAxisTop_px || yAxisTop_px + yAxisHeight_px < y)
						return false;
				}
			}

			// The margins come from the owner's view, while the control size comes from this
			// series' m_viewXY; both must be non-null for the margin test to run.
			Views.ViewXY.ViewXY asViewXY = (m_owner != null ? m_owner.m_viewXY : null);

			//if the point is outside the chart margins -> not over.
			if ((asViewXY != null) && (m_viewXY != null))
			{
				//viewXY margins
				if (y < asViewXY.m_iMarginTop || m_viewXY.ControlHeight - asViewXY.m_iMarginBottom < y)
					return false;
				if (x < asViewXY.m_iMarginLeft || m_viewXY.ControlWidth - asViewXY.m_iMarginRight < x)
					return false;
			}

			//test if on RadiusLines
			int lineChart = 0;

			// These lists are used without null checks.
			foreach (RenderVisual eachVisual in m_listLineVisuals1)
			{
				if (VisualRoutines.HitTestLine(eachVisual, x, y, 1f, out lineChart))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listLineVisuals3)
			{
				if (VisualRoutines.HitTestLine(eachVisual, x, y, 1f, out lineChart))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listLineVisuals2)
			{
				if (VisualRoutines.HitTestLine(eachVisual, x, y, 1f, out lineChart))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listLineVisuals4)
			{
				if (VisualRoutines.HitTestLine(eachVisual, x, y, 1f, out lineChart))
					return true;
			}
			// Fill visuals are tested by area containment and take no tolerance.
			foreach (RenderVisual eachVisual in m_listFillVisuals3)
			{
				if (VisualRoutines.HitTestArea(eachVisual, x, y))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listFillVisuals4)
			{
				if (VisualRoutines.HitTestArea(eachVisual, x, y))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listFillVisuals1)
			{
				if (VisualRoutines.HitTestArea(eachVisual, x, y))
					return true;
			}
			foreach (RenderVisual eachVisual in m_listFillVisuals2)
			{
				if (VisualRoutines.HitTestArea(eachVisual, x, y))
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// Raises OldDataDropped only when it has at least one handler.
		/// </summary>
		internal void FireOldDataDroppedEvent(double existingMinDataPointsX, double droppedBeforeAnotherXValue)
		{
			if (OldDataDropped != null)
			{
				OldDataDropped(this, existingMinDataPointsX, droppedBeforeAnotherXValue);
			}
		}

		#region Properties

		/// <summary>
		/// The property wrappers only call GetValue and SetValue; all validation and state updates
		/// happen in the coerce and changed callbacks below.
		/// </summary>
		[Description("Gets or sets if draw antialiased. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Antialias
		{
			get
			{
				return (bool)GetValue(AntialiasProperty);
			}
			set
			{
				SetValue(AntialiasProperty, value);
			}
		}

		[Description("Gets or sets if stabilize scrolling mode by rounding shifting to nearest integer pixel position. This is a dependency property.")]
		[DefaultValue(false)]
		public bool ScrollingStabilizing
		{
			get
			{
				return (bool)GetValue(ScrollingStabilizingProperty);
			}
			set
			{
				SetValue(ScrollingStabilizingProperty, value);
			}
		}

		/// <summary>
		/// Assigning null does not leave the series without a fill: SetFill creates a default
		/// yellow one and writes it back.
		/// </summary>
		[Description("Gets or sets normal fill. This is a dependency property.")]
		public Fill Fill
		{
			get
			{
				return (Fill)GetValue(FillProperty);
			}
			set
			{
				SetValue(FillProperty, value);
			}
		}

		[Description("Gets or sets exceed color. This is a dependency property..")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Red")]
		public System.Windows.Media.Color ExceedColor
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(ExceedColorProperty);
			}
			set
			{
				SetValue(ExceedColorProperty, value);
			}
		}

		[Description("Gets or sets deceed fill. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Green")]
		public System.Windows.Media.Color DeceedColor
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(DeceedColorProperty);
			}
			set
			{
				SetValue(DeceedColorProperty, value);
			}
		}
		
		[Description("Gets or sets if use limits. This is a dependency property.")]
		[DefaultValue(false)]
		public bool UseLimits
		{
			get
			{
				return (bool)GetValue(UseLimitsProperty);
			}
			set
			{
				SetValue(UseLimitsProperty, value);
			}
		}

		[Description("Gets or sets exceed limit. This is a dependency property.")]
		[DefaultValue(typeof(double), "100")]
		public double ExceedLimit
		{
			get
			{
				return (double)GetValue(ExceedLimitProperty);
			}
			set
			{
				SetValue(ExceedLimitProperty, value);
			}
		}

		[Description("Gets or sets deceed limit (value \"of below\"). This is a dependency property.")]
		[DefaultValue(typeof(double), "10")]
		public double DeceedLimit
		{
			get
			{
				return (double)GetValue(DeceedLimitProperty);
			}
			set
			{
				SetValue(DeceedLimitProperty, value);
			}
		}
		
		[Description("Gets or sets simple highlight color when mouse over. This is a dependency property.")]
		public System.Windows.Media.Color SimpleHighlightColor
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(SimpleHighlightColorProperty);
			}
			set
			{
				SetValue(SimpleHighlightColorProperty, value);
			}
		}

		/// <summary>
		/// Values outside 1..100 are coerced before they are stored.
		/// </summary>
		[Description("Gets or sets how often the draw data is cleared when using X axis scroll mode. This is a dependency property.")]
		[DefaultValue(typeof(byte), "5")]
		public byte ScrollModePointsKeepLevel
		{
			get
			{
				return (byte)GetValue(ScrollModePointsKeepLevelProperty);
			}
			set
			{
				SetValue(ScrollModePointsKeepLevelProperty, value);
			}
		}

		[Description("Gets or sets if cursor tracking is enabled. This is a dependency property.")]
		[DefaultValue(true)]
		public bool CursorTrackEnabled
		{
			get
			{
				return (bool)GetValue(CursorTrackEnabledProperty);
			}
			set
			{
				SetValue(CursorTrackEnabledProperty, value);
			}
		}

		#endregion

		#region DependencyProperty CallBacks

		/// <summary>
		/// Each callback casts the sender, compares the new value with the mirrored field, returns
		/// when they are equal, and otherwise stores it and calls ScrollPropertyChanged with 32.
		/// </summary>
		internal static void AntialiasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			bool value = (bool)e.NewValue;
			if (h.m_bAntialias == value)
				return;

			h.m_bAntialias = value;

			h.ScrollPropertyChanged(32);
		}
		
		/// <summary>
		/// The value is stored in m_bScrollModeShiftPixelRounding, a field whose name differs from
		/// the property's.
		/// </summary>
		internal static void ScrollingStabilizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			bool value = (bool)e.NewValue;
			if (h.m_bScrollModeShiftPixelRounding == value)
				return;

			h.m_bScrollModeShiftPixelRounding = value;

			h.ScrollPropertyChanged(32);
		}

		/// <summary>
		/// The comparison is by reference, so reassigning the fill already in use skips SetFill,
		/// which would dispose it.
		/// </summary>
		internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			Fill value = (Fill)e.NewValue;
			if (h.m_fill == value)
				return;

			h.SetFill(value);
			h.ScrollPropertyChanged(32);
		}
		
		/// <summary>
		/// The WPF color is converted to System.Drawing before the comparison, because the field
		/// holds that form.
		/// </summary>
		internal static void ExceedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			System.Drawing.Color value = ConversionRoutines.ToColor((System.Windows.Media.Color)e.NewValue);
			if (h.m_colorExceed == value)
				return;

			h.m_colorExceed = value;
			h.ScrollPropertyChanged(32);
		}
		
		internal static void DeceedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			System.Drawing.Color value = ConversionRoutines.ToColor((System.Windows.Media.Color)e.NewValue);
			if (h.m_colorDeceed == value)
				return;

			h.m_colorDeceed = value;
			h.ScrollPropertyChanged(32);
		}
		
		internal static void UseLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			bool value = (bool)e.NewValue;
			if (h.m_bUseLimits == value)
				return;

			h.m_bUseLimits = value;
			h.ScrollPropertyChanged(32);
		}
		
		internal static void ExceedLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			double value = (double)e.NewValue;
			if (h.m_dExceedLimit == value)
				return;

			h.m_dExceedLimit = value;
			h.ScrollPropertyChanged(32);
		}
		
		internal static void DeceedLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			double value = (double)e.NewValue;
			if (h.m_dDeceedLimit == value)
				return;

			h.m_dDeceedLimit = value;
			h.ScrollPropertyChanged(32);
		}
		
		internal static void SimpleHighlightColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			System.Drawing.Color value = ConversionRoutines.ToColor((System.Windows.Media.Color)e.NewValue);
			if (h.m_colorSimpleHighlight == value)
				return;

			h.m_colorSimpleHighlight = value;
			h.ScrollPropertyChanged(32);
		}

		/// <summary>
		/// Unlike the other callbacks, this one stores the value without an equality check and
		/// without calling ScrollPropertyChanged.
		/// </summary>
		internal static void ScrollModePointsKeepLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;
			h.m_btScrollModePointsKeepLevel = (byte)e.NewValue;
		}

		/// <summary>
		/// This is the only callback that calls ScrollPropertyChanged with 0 instead of 32.
		/// </summary>
		internal static void CursorTrackEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeriesBase h = (HighLowSeriesBase)d;

			bool value = (bool)e.NewValue;
			if (h.m_bEnableCursorTracking == value)
				return;

			h.m_bEnableCursorTracking = value;
			h.ScrollPropertyChanged(0);
		}
		
		#endregion

		#region Coerce

		/// <summary>
		/// A byte cannot be negative, so below 1 means 0. For example, 150 becomes 10, 0 becomes 1,
		/// and 50 stays 50.
		/// </summary>
		static object CoerceScrollModePointsKeepLevel(DependencyObject d, object value)
		{
			byte value2 = (byte)value;
			if (value2 > 100)
				value2 = 10;
			if (value2 < 1)
				value2 = 1;

			return value2;
		}

		#endregion
	
		#region Written from the callers
		// The chart under the name the series gives it.
		internal LightningChart m_viewXY
		{
			get { return B; }
		}

		/// <summary>
		/// Keeps the indexes of the series' axes in the owner view's lists in its fields and properties (-1 for an axis not in them).
		/// </summary>
		private void Init(ViewXY owner)
		{
			if (owner == null)
				return;
			UpdateAxisIndexes(owner);
		}

		// Steps after the data or the properties changed; the area series overrides them.
		internal virtual void UpdateProperties()
		{
			// Right empty: only the area series has point properties to publish; nothing calls this on another kind.
		}

		internal virtual void XDataChangedPostProc()
		{
			// Right empty: no work after an X data change on the base (the area series' override calls it; nothing else does).
		}

		internal virtual void YDataChangedPostProc()
		{
			// Right empty: no work after a Y data change on the base (the area series' override calls it; nothing else does).
		}

		// Drawing state kept between frames: the first visible point and where the searches for it start,
		// the last visible point's value and coordinate, and the point arrays' start counts.
		internal int m_iVisibleRangeStartPointIndex = -1;
		/// <summary>
		/// DropBefore shifts this cached index along with m_iVisibleRangeStartPointIndex and clamps
		/// both to -1.
		/// </summary>
		internal int m_iVisibleRangeStartPointIndexCached = -1;
		/// <summary>
		/// ComputePointCoordinates keeps one search start for each range, and Clear resets both to
		/// 0.
		/// </summary>
		internal int m_iSearchStartPointIndexRange1;
		internal int m_iSearchStartPointIndexRange2;
		/// <summary>
		/// These are set from the last drawn or last visible point at the end of
		/// ComputePointCoordinates, and the X value also raises the next seek's start.
		/// </summary>
		internal double m_dLastVisiblePointXValue;
		internal float m_fLastVisiblePointXCoordinate_px;
		internal int m_iLinePointHollowStartArrayCount;
		internal int m_iLinePointFilledStartArrayCount;
		#endregion
}
}
