/*
 * Holds the vertices of a polygon series in an XY chart, builds its fill and border draw data, and
 * answers mouse hit tests against that data. Setting Points stores the array under
 * m_lockDataPoints and marks the triangulation dirty. GHC later takes the same lock, computes
 * extremes into the statistics, closes the ring if needed, and projects it to screen. It then
 * builds border line draw data, a clipped screen bounding rectangle, and triangle draw data from
 * TSD's triangulation. With index 0 the results go into parallel per-buffer slot lists chosen by
 * GHCLeftTop_GetCurrentBufferIndex; otherwise they go into single fields, and IsMouseOver reads
 * both. QEC releases all of this draw data, and CSV load and save plus an ear-clipping
 * triangulator complete the file.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Polygon series. Points must be in clockwise order.
	/// </summary>
	[Serializable]
	[Description("Polygon series. Points must be in clockwise order.")]
	public partial class PolygonSeries : SeriesBaseXY
	{
		/// <summary>
		/// Triangulation conversion progress indication.
		/// </summary>
		[Description("Triangulation conversion progress indication.")]
		public enum ConversionProgress
		{
            [Description("Conversion is running.")]
			Running,
            [Description("Conversion is done.")]
			Done
		}

		internal bool m_bAntialias;
		internal PolygonSeriesTitle m_title;
		internal Fill m_fill;
		internal LineStyle m_lineStyle;
		/// <summary>
		/// Starts as an empty array rather than null; m_bufferCountPoints mirrors its length as set
		/// by PSD.
		/// </summary>
		internal PointDouble2D[] m_aPoints = new PointDouble2D[0];
		internal bool m_bBorderVisible = true;
		internal bool m_bBehind;
		/// <summary>
		/// Passed to MapConverter.NB in TSD when the polygon is triangulated.
		/// </summary>
		internal bool m_intersectionsAllowed;
		/// <summary>
		/// Alpha 128, so white at half opacity.
		/// </summary>
		internal Color m_colorSimpleHighlight = Color.FromArgb(128, Color.White);
		/// <summary>
		/// Guards m_aPoints, m_bufferCountPoints and the dirty flag; PSD and Clear write under it
		/// and GHC reads under it.
		/// </summary>
		internal object m_lockDataPoints = new object();

		#region Private
		[NonSerialized] internal LineSeriesStat m_statistics;
		/// <summary>
		/// Vertex list produced by TSD from m_aPoints; GHC projects it into triangle draw data and,
		/// for center-of-gravity titles, uses it for the centroid.
		/// </summary>
		[NonSerialized] internal PointDouble2D[] m_jConvex;
		/// <summary>
		/// Fill draw data per buffer slot; this list, the two other HE lists and
		/// m_listRectangleLeftTopRightTopArea are appended together and share one index.
		/// </summary>
		[NonSerialized] internal List<HE> m_listLineVertexBufferIndexLeftBottomCorrner = new List<HE>();
		/// <summary>
		/// Fill draw data for the single-buffer path (GHC called with index other than 0).
		/// </summary>
		[NonSerialized] internal DrawData m_drawDataTriangleArea;
		/// <summary>
		/// Border at the styled width for the single-buffer path; the Thin field below holds the
		/// same outline at width 1.
		/// </summary>
		[NonSerialized] internal Object m_drawDataBorderLine;
		[NonSerialized] internal Object m_drawDataBorderLineThin;
		[NonSerialized] internal Object m_drawDataHighlightVisibleRange;
		[NonSerialized] internal Object m_drawDataHighlightVisibleRangeWorldCopy;
		[NonSerialized] internal bool m_bInsideVisibleRange = true;
		
		[NonSerialized] internal List<HE> m_listLineVertexBufferIndexLeftTopCorrner = new List<HE>();
		[NonSerialized] internal List<HE> m_listLineVertexBufferIndexRightTopCorrner = new List<HE>();
		/// <summary>
		/// Clipped screen bounding rectangle per buffer slot; IsMouseOver uses these as a quick
		/// pre-filter.
		/// </summary>
		[NonSerialized] internal List<RectangleF> m_listRectangleLeftTopRightTopArea = new List<RectangleF>();
		
		/// <summary>
		/// Single-buffer counterpart of the rectangle list, reset to Empty by QEC(1).
		/// </summary>
		[NonSerialized] internal RectangleF m_rectangleLeftTopToRightTopArea;
		/// <summary>
		/// GHC loops over this count rather than m_aPoints.Length.
		/// </summary>
		[NonSerialized] internal int m_bufferCountPoints;
		internal bool m_bPointsCreatedByDesignerRandomizer;
		/// <summary>
		/// Screen position of the polygon centroid; updated only when the title is aligned to
		/// CenterOfGravity.
		/// </summary>
		[NonSerialized] internal PointFloat m_pointCOG;
		/// <summary>
		/// Projected screen vertices of the closed ring, reused across GHC calls through the ref
		/// argument.
		/// </summary>
		[NonSerialized] internal PointFloat[] m_image;
		/// <summary>
		/// Starts true so the first TSD call triangulates; PSD, InvalidateData and Dispose set it,
		/// and TSD returns early while it is false.
		/// </summary>
		private bool m_bTrianglesDirty = true;
		#endregion

		/// <summary>
		/// Constructs a new instance of the PolygonSeries.
		/// </summary>
		public PolygonSeries()
		{
			// Creates the default fill, border style and title.
			Construct();
		}

		/// <summary>
		/// Constructs a new instance of the PolygonSeries given the Owner view and x and y Axes.
		/// </summary>
		/// <param name="owner">Owner view (ViewXY).</param>
		/// <param name="axisX">X Axis.</param>
		/// <param name="axisY">Y Axis.</param>
		public PolygonSeries(ViewXY owner, AxisX axisX, AxisY axisY
			)
			:
			base(owner)
		{
			// Axes are assigned before Construct so the child objects are created on a fully wired
			// series.
			this.m_axisY = axisY;
			this.m_axisX = axisX;
			OAE(owner);

			Construct();
		}

		#region Construct / Dispose / Clone
		/// <summary>
		/// 10e-10f equals 1e-9; ConvertToConvexTryVariationTest rejects a corner whose cross
		/// product is below this value, which treats straight and reflex corners as non-ears.
		/// </summary>
		const float FTolerance = 10e-10f;
		
		protected override void Construct()
		{
			base.Construct();
			
			// Each helper disposes any existing instance before creating a new one. Statistics
			// stay invalid until GHC recomputes them.
			YFD();
			IED();
			QKC();

			m_statistics.StatDataValid = false;
		}

		protected override void Dispose(bool disposing)
		{
			// Child objects are disposed only on an explicit dispose, but the fields are nulled in
			// both cases.
			if (disposing)
			{
				if (m_title != null)
				{
					m_title.Dispose();
				}
				if (m_fill != null)
				{
					m_fill.Dispose();
				}
				if (m_lineStyle != null)
				{
					m_lineStyle.Dispose();
				}
			}
			m_bTrianglesDirty = true;
			m_title = null;
			m_fill = null;
			m_lineStyle = null;
			m_aPoints = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the title, points its shadow at the title and keeps it inside the graph margins.
		/// </summary>
		private void QKC()
		{
			if (m_title != null)
			{
				m_title.Dispose();
			}
			m_title = new PolygonSeriesTitle(this);
			m_title.m_shadow.YEC(m_title);
			m_title.m_bLimitInsideGraphMargins = true;
		}

		private void YFD()
		{
			if (m_fill != null)
			{
				m_fill.Dispose();
			}
			m_fill = new Fill(this);
		}

		/// <summary>
		/// Default border: black, 2 pixels wide, normal antialiasing.
		/// </summary>
		private void IED()
		{
			if (m_lineStyle != null)
			{
				m_lineStyle.Dispose();
			}
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_color = Color.Black;
			m_lineStyle.m_fWidth = 2.0f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
		}
		#endregion
		
		/// <summary>
		/// Outputs the title text for the legend and returns whether the series is shown there.
		/// </summary>
		internal override bool VGC(out string A)
		{
			A = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		internal override Color WGC()
		{
			return m_title.m_color;
		}
		#region Property-Setters
		/// <summary>
		/// Disposes the previous title unless the same instance is assigned again. A null value is
		/// replaced with a fresh default through QKC, so m_title is never left null; BGD and SED
		/// follow the same pattern for fill and border.
		/// </summary>
		private void BLC(PolygonSeriesTitle A)
		{
			if (m_title != null && m_title != A)
			{
				m_title.Dispose();
			}
			m_title = A;
			if (m_title != null)
			{
				m_title.YEC(this);
			}
			else
			{
				QKC();
			}
		}

		private void BGD(Fill A)
		{
			if (m_fill != null && m_fill != A)
			{
				m_fill.Dispose();
			}
			m_fill = A;
			if (m_fill != null)
			{
				m_fill.YEC(this);
			}
			else
			{
				YFD();
			}
		}

		private void SED(LineStyle A)
		{
			if (m_lineStyle != null && m_lineStyle != A)
			{
				m_lineStyle.Dispose();
			}
			m_lineStyle = A;
			if (m_lineStyle != null)
			{
				m_lineStyle.YEC(this);
			}
			else
			{
				IED();
			}
		}

		/// <summary>
		/// The array reference itself is stored, not a copy, so later edits to the caller's array
		/// change the series data. The length is taken before the lock, and null counts as 0.
		/// </summary>
		private void PSD(PointDouble2D[] A)
		{
			int num = A != null ? A.Length : 0;
			lock (m_lockDataPoints)
			{
				m_aPoints = A;
				m_bTrianglesDirty = true;
				m_bufferCountPoints = num;
				m_bPointsCreatedByDesignerRandomizer = false;
				m_statistics.PointCount = m_bufferCountPoints;
			}
		}
#endregion
		#region LibInternal Public methods

		#region GHC HELPERS
		/// <summary>
		/// Rebuilds the series' screen geometry for one render pass. fScale, padding and the X
		/// range are passed to every projection call. Index 0 stores results in the buffer slot
		/// returned by GHCLeftTop_GetCurrentBufferIndex; any other index overwrites the
		/// single-buffer fields.
		/// </summary>
		internal void GHC(float fScale, float padding,
			double xRangeMin, double xRangeMax, int index,
			RectangleF clipRect
			)
		{
			if (m_axisY == null || m_axisX == null)
				return;

			if (m_owner.m_viewXY == null)
				return;

			if (m_bufferCountPoints < 1)
				return;

			if (!m_bVisible)
				return;

			if (this.m_owner == null)
				return;
			
			double yAxisMin = m_axisY.m_dMinimum;
			double yAxisMax = m_axisY.m_dMaximum;

			// Calculate extremes.
			lock (m_lockDataPoints)
			{
				// Cleared first so statistics stay invalid if the method returns before the
				// extremes are stored.
				m_statistics.StatDataValid = false;

				double tempX,tempY;

				double minX = double.MaxValue;
				double maxX = double.MinValue;

				double minY = double.MaxValue;
				double maxY = double.MinValue;
				int PC = m_bufferCountPoints;
				if (PC < 1)
					return;
				m_statistics.PointCount = PC;

				// Example: points (0,0), (4,0) and (2,3) give minX 0, maxX 4, minY 0 and maxY 3.
				for (int i = 0; i < PC; i++)
				{
					tempX = this.m_aPoints[i].X;
					tempY = this.m_aPoints[i].Y;

					if (tempY < minY)
					{
						minY = tempY;
					}
					if (maxY < tempY)
					{
						maxY = tempY;
					}
					if (tempX < minX)
					{
						minX = tempX;
					}
					if (maxX < tempX)
					{
						maxX = tempX;
					}
				}
				this.m_statistics.XMin = minX;
				this.m_statistics.XMax = maxX;
				// The Visible values are the full data extremes; they are not restricted to the
				// axis range.
				this.m_statistics.VisibleYMax = maxY;
				this.m_statistics.VisibleYMin = minY;
				this.m_statistics.VisibleXMin = minX;
				this.m_statistics.VisibleXMax = maxX;
				this.m_statistics.StatDataValid = true;

				m_bInsideVisibleRange = false;
				// The off-screen test runs only when m_bLimitYToStackSegment is set. Example: X
				// range 10..20 with maxX 4 returns here with m_bInsideVisibleRange false, and no
				// draw data is rebuilt.
				if (m_bLimitYToStackSegment)
				{
					if (maxX < xRangeMin || xRangeMax < minX || maxY < yAxisMin || yAxisMax < minY)
					{
						//Series not in visible region. Skip it.
						return;
					}
				}

				m_bInsideVisibleRange = true;
				
				//copy points to avoid modifying original array
				PointDouble2D[] points;
				// Example: three distinct points give a four-element array ending with a copy of
				// the first point. An already closed ring is used as is.
				if (!(m_aPoints[0].X == m_aPoints[PC - 1].X && m_aPoints[0].Y == m_aPoints[PC - 1].Y))
				{
					//If polygon points are not in closing state then add point
					points = new PointDouble2D[PC + 1];
					Array.Copy(this.m_aPoints, points, PC);

					//Add closing (first) point
					points[PC].X = this.m_aPoints[0].X;
					points[PC].Y = this.m_aPoints[0].Y;
				}
				else
				{
					points = this.m_aPoints;
				}

				m_owner.m_viewXY.ConvertToTrianglePositionsBuffer(index, points, fScale, padding, xRangeMin, xRangeMax, this.m_axisX, m_axisY, ref m_image);

				// Called for every index, so it can append a new slot set even when index is not
				// 0.
				int bufferIndex = GHCLeftTop_GetCurrentBufferIndex();
				
				//Create border lines only if border is visible.
				if ((m_bufferCountPoints > 0) && m_bBorderVisible == true)
				{
					int finalLineColor = this.m_lineStyle.m_color.ToArgb();

					//In case of mouse over highlight, line appearance is modified according to simple or series setting.
					if (MouseHighlight != MouseOverHighlight.None && LO != ObjectMouseState.Idle && LO != ObjectMouseState.Drag)
					{
						MouseOverHighlight finalOverlightColorMode = m_mouseHighlight;
						if (finalOverlightColorMode == MouseOverHighlight.Simple)
						{
							Color fromColor = this.m_lineStyle.m_color;
							Color toColor = DefaultColors.SimpleHighlightGradient;
							finalLineColor = fromColor.CalculateGradient(toColor, 50.0).ToArgb();
						}
						else if (finalOverlightColorMode == MouseOverHighlight.Series)
						{
							// Series.
							Color fromColor = this.m_lineStyle.m_color;
							Color toColor = MouseOverHighlightColors.XLine;
							finalLineColor = fromColor.CalculateGradient(toColor, 50.0).ToArgb();
						}
					}

					// Two line draw data are made from the same ring: one with the border's width
					// and pattern, and one of width 1 with the pattern value cast from -1.
					if (index == 0)
					{
						object drawDataBorderLine;
						drawDataBorderLine = m_owner.m_rd.MakeLineDrawData(m_image, false, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, finalLineColor, m_lineStyle.m_iAutoAdjustLineWidthRange, true, false);
						m_listLineVertexBufferIndexLeftTopCorrner[bufferIndex].H(drawDataBorderLine);
						drawDataBorderLine = m_owner.m_rd.MakeLineDrawData(m_image, false, 1, unchecked((LinePattern)(-1)), m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, finalLineColor, m_lineStyle.m_iAutoAdjustLineWidthRange, true, false);
						m_listLineVertexBufferIndexRightTopCorrner[bufferIndex].H(drawDataBorderLine);
					}
					else
					{
						m_drawDataBorderLine = m_owner.m_rd.MakeLineDrawData(m_image, false, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, finalLineColor, m_lineStyle.m_iAutoAdjustLineWidthRange, true, false);
						m_drawDataBorderLineThin = m_owner.m_rd.MakeLineDrawData(m_image, false, 1, unchecked((LinePattern)(-1)), m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, finalLineColor, m_lineStyle.m_iAutoAdjustLineWidthRange, true, false);
					}
				}

				// The data-space bounding box is projected to screen. Min and Abs normalise the
				// rectangle when an axis is reversed. Example: corners at (100,50) and (20,200)
				// give X 20, Y 50, width 80, height 150. Intersect then clips it to clipRect, and
				// it becomes empty when they do not overlap.
				var	UnProjectedSeriesDataCorners = new PointDouble2D[2];
				UnProjectedSeriesDataCorners[0] = new PointDouble2D(minX, minY);
				UnProjectedSeriesDataCorners[1] = new PointDouble2D(maxX, maxY);
				PointFloat[] projectedPoints = null;
				m_owner.m_viewXY.ConvertToTrianglePositionsBuffer(index, UnProjectedSeriesDataCorners, fScale, padding, xRangeMin, xRangeMax, this.m_axisX, m_axisY, ref projectedPoints);
				if (index == 0)
				{
					RectangleF rectangleArea = new RectangleF(Math.Min(projectedPoints[0].X, projectedPoints[1].X), Math.Min(projectedPoints[0].Y, projectedPoints[1].Y), Math.Abs(projectedPoints[1].X - projectedPoints[0].X), Math.Abs(projectedPoints[1].Y - projectedPoints[0].Y));
					rectangleArea.Intersect(clipRect);
					
					m_listRectangleLeftTopRightTopArea[bufferIndex] = rectangleArea;
				}
				else
				{
					m_rectangleLeftTopToRightTopArea = new RectangleF(Math.Min(projectedPoints[0].X, projectedPoints[1].X), Math.Min(projectedPoints[0].Y, projectedPoints[1].Y), Math.Abs(projectedPoints[1].X - projectedPoints[0].X), Math.Abs(projectedPoints[1].Y - projectedPoints[0].Y));
					m_rectangleLeftTopToRightTopArea.Intersect(clipRect);
				}
				// Retriangulates only if the points changed since the last run.
				TSD();
				// projectedPoints is reused here for the triangulated vertices, replacing the
				// corner pair.
				m_owner.m_viewXY.ConvertToTrianglePositionsBuffer(index, m_jConvex, fScale, padding, xRangeMin, xRangeMax, this.m_axisX, m_axisY, ref projectedPoints);
				if (this.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
				{
					// Repeats the first triangulated vertex at the end so the centroid routine
					// sees a closed list.
					var allPoints = new PointDouble2D[m_jConvex.Length + 1]; // triangulated points + first point added one more time at end to close polygon.
					Array.Copy(m_jConvex, allPoints, m_jConvex.Length);
					allPoints[m_jConvex.Length] = allPoints[0];
					PointDouble2D pointDouble2D = ChartTools.CalcPolygonCenterOfGravity(allPoints);
					this.m_pointCOG = this.m_owner.m_viewXY.ConvertToScreen(pointDouble2D.X, pointDouble2D.Y, fScale, padding, xRangeMin, xRangeMax, this.m_axisX, m_axisY);
				}
				if (index == 0)
				{
					DrawData drawDataTriangleArea = null;

					// The XOR is true when exactly one axis is reversed. That mirrors the screen
					// image and so reverses triangle winding.
					m_owner.m_rd.MakeTriangleDrawData(ref drawDataTriangleArea, projectedPoints, Color.White, m_axisY.m_bReversed ^ m_axisX.m_bReversed);
					
					m_listLineVertexBufferIndexLeftBottomCorrner[bufferIndex].H(drawDataTriangleArea);
				}
				else
				{
					m_owner.m_rd.MakeTriangleDrawData(ref m_drawDataTriangleArea, projectedPoints, Color.White, m_axisY.m_bReversed ^ m_axisX.m_bReversed);
				}
			}
		}

		/// <summary>
		/// Finds the Y extremes of points whose X lies within [minX, maxX] inclusive, optionally
		/// ignoring Y equal to 0. If no point qualifies, minY stays double.MaxValue and maxY
		/// double.MinValue, yet true is still returned. Example: points (1,0), (2,5), (9,7) with
		/// range 0..3 and skipZeroY give minY 5 and maxY 5.
		/// </summary>
		internal bool PZD(out double minY, out double maxY, double minX, double maxX, bool skipZeroY)
		{
			int arrayLength = m_aPoints != null ? m_aPoints.Length : 0;

			minY = double.MaxValue;
			maxY = double.MinValue;

			for (int i = 0; i < arrayLength; i++)
			{
				// Point in view.
				if (minX <= m_aPoints[i].X && m_aPoints[i].X <= maxX)
				{
					if (!skipZeroY || m_aPoints[i].Y != 0)	// Enabled => Get only smallest non-zero for Logarithmic axes.
					{
						if (m_aPoints[i].Y < minY)
						{
							minY = m_aPoints[i].Y;
						}

						if (maxY < m_aPoints[i].Y)
						{
							maxY = m_aPoints[i].Y;
						}
					}
				}
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Gets the minimum and maximum values or virtual X and Y coordinates of polygon series.
		/// </summary>
		/// <param name="xMin">Minimum value of virtual X position.</param>
		/// <param name="xMax">Maximum value of virtual X position.</param>
		/// <param name="yMin">Minimum value of virtual Y position.</param>
		/// <param name="yMax">Maximum value of virtual Y position.</param>
		/// <returns>true if polygon series has data; otherwise, false.</returns>
		public bool GetMinMaxValues(out double xMin, out double xMax, out double yMin, out double yMax)
		{
			// Outputs are zeroed so an empty series returns false with all four values 0.
			xMin = 0.0;
			xMax = 0.0;
			yMin = 0.0;
			yMax = 0.0;

			int arrayLength = m_aPoints.Length;
			if (arrayLength < 1)
			{
				return false;
			}
			xMin = double.MaxValue;
			xMax = double.MinValue;
			yMin = double.MaxValue;
			yMax = double.MinValue;

			for (int i = 0; i < arrayLength; i++)
			{
				// X
				if (m_aPoints[i].X < xMin)
				{
					xMin = m_aPoints[i].X;
				}
				if (m_aPoints[i].X > xMax)
				{
					xMax = m_aPoints[i].X;
				}

				// Y
				if (m_aPoints[i].Y < yMin)
				{
					yMin = m_aPoints[i].Y;
				}
				if (m_aPoints[i].Y > yMax)
				{
					yMax = m_aPoints[i].Y;
				}
			}
			return true;
		}

		/// <summary>
		/// Clears all the data currently in the series.
		/// </summary>
		public override void Clear()
		{
			// Only the data is reset under the lock; the draw data is then released by QEC without
			// requesting a render.
			lock (m_lockDataPoints)
			{
				this.m_aPoints = new PointDouble2D[0];
				this.m_bufferCountPoints = 0;
			}
			this.QEC(bRender: false);
		}
		#region Private

		/// <summary>
		/// Argument 0 disposes and clears the per-buffer lists and empties the rectangle list. Any
		/// other value disposes the single-buffer draw data and empties its rectangle. Both paths
		/// also call m_fill.QEC.
		/// </summary>
		private void QEC(int A)
		{
			if (A == 0)
			{
				this.m_listLineVertexBufferIndexLeftTopCorrner.DisposeAndClear();
				this.m_listLineVertexBufferIndexRightTopCorrner.DisposeAndClear();
				this.m_listLineVertexBufferIndexLeftBottomCorrner.DisposeAndClear();
				this.m_listRectangleLeftTopRightTopArea.Clear();
			}
			else
			{
				DrawData.DisposeAndNull(ref this.m_drawDataBorderLine);
				DrawData.DisposeAndNull(ref this.m_drawDataBorderLineThin);
				DrawData.DisposeAndNull(ref this.m_drawDataTriangleArea);
				this.m_rectangleLeftTopToRightTopArea = RectangleF.Empty;
			}
			if (m_fill != null)
			{
				m_fill.QEC();
			}
		}

		/// <summary>
		/// Releases base, title, both buffer modes and fill, so the fill's QEC runs three times in
		/// one call.
		/// </summary>
		internal override void QEC(bool bRender = false)
		{
			base.QEC(bRender);
			if (m_title != null)
			{
				m_title.QEC();
			}
			this.QEC(0);
			this.QEC(1);
			if (m_fill != null)
			{
				m_fill.QEC();
			}
		}

		/// <summary>
		/// Besides the base release, drops the draw data for the visible-range highlight and its
		/// world copy.
		/// </summary>
		internal override void XGC()
		{
			base.XGC();
			DrawData.DisposeAndNull(ref this.m_drawDataHighlightVisibleRange);
			DrawData.DisposeAndNull(ref this.m_drawDataHighlightVisibleRangeWorldCopy);
		}

		internal void BYD()
		{
			// A negative allocation index means no texture buffer is held, so nothing is passed to
			// ExtensionsClass.BC.
			if (0 <= m_fill.m_bitmapFill.m_iTextureGraphicsBufferAllocationIndex)
			{
				ExtensionsClass.BC(m_owner, ref m_fill.m_bitmapFill.m_iTextureGraphicsBufferAllocationIndex);
			}
		}
#endregion

		[Description("Child object property has changed.")]
		internal override void WEC(object sender, object obj, uint mode, string text)
		{
			if (obj == this.m_lineStyle)
			{
				mode |= 32u;
			}
			if (sender == this.m_title)
			{
				mode |= 32u;
			}

			base.WEC(this, obj, mode, text);
		}

		[Description("Set subnode owners.")]
		internal override bool YEC(JE A)
		{
			// A missing title means the children were never built, so Construct recreates all of
			// them and reports a change. Otherwise the owner-assignment results of title, fill and
			// border are ORed together.
			bool flag = base.YEC(A);
			if (m_title == null)
			{
				Construct();
				flag = true;
			}
			else
			{
				flag |= m_title.YEC(this);
			}
			if (m_fill != null)
			{
				flag |= m_fill.YEC(this);
			}
			if (m_lineStyle != null)
			{
				flag |= m_lineStyle.YEC(this);
			}
			return flag;
		}

		/// <summary>
		/// Invalidates original series data.
		/// Must be called when series dimension has changed.
		/// Doesn't reset PointsCreatedByDesignerRandomizer flag.
		/// </summary>
		public override void InvalidateData()
		{
			// Forces TSD to rerun on the next GHC, then notifies with mode 32.
			m_bTrianglesDirty = true;
			WEC(this, this, 32u, "");
		}

		internal override bool ProcessMouseEvent(MouseEventArgs mouseEventArgs, MouseEventType mouseEvent, MouseActionSorce mouseButtons, bool bHandled, bool bClick, bool bFromHScroll)
		{
			bool result = base.ProcessMouseEvent(mouseEventArgs, mouseEvent, mouseButtons, bHandled, bClick, bFromHScroll);
			// The highlight colour is baked into the border draw data by GHC, so a mouse-state
			// change releases all draw data.
			if (MO != LO)
			{
				QEC();
			}
			return result;
		}
		#endregion
		#region Public Mouse-Over

		/// <summary>
		/// Is any part of poygon series in given point?
		/// </summary>
		/// <param name="x">Mouse position X.</param>
		/// <param name="y">Mouse position Y.</param>
		/// <param name="useDIP">Is coordinates in device independent pixel sizes?</param>
		/// <returns>True if mouse over.</returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			// Checks run in this order: the stack-segment Y band, the rectangle pre-filter, fill
			// triangles (buffered, then single), then border lines (buffered, then single). The
			// first hit returns true.
			if (m_owner == null || m_owner.m_rd == null)
			{
				return false;
			}

			if (useDIP)
			{
				MouseItemBase.SDD(ref x, ref y);
			}

			#region Check Y-axis limit setting.
			if (this.m_bLimitYToStackSegment && this.m_axisY != null)
			{
				float fTop, fHeight;
				this.m_axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);
				if (y < fTop || fTop + fHeight < y)
				{
					return false;
				}
			}
			#endregion

			// Remains true only when no buffered rectangle contains the point; in that case the
			// single-buffer rectangle must contain it, or the test ends as false.
			bool isMouseOverLeftBottom = true;

			if (this.m_listRectangleLeftTopRightTopArea != null)
			{
				foreach (RectangleF rectF in this.m_listRectangleLeftTopRightTopArea)
				{
					if (rectF.X <= x && x <= rectF.Right && rectF.Y <= y && y <= rectF.Bottom)
					{	//Point is inside visible rectangle area at least in one of the buffers.
						isMouseOverLeftBottom = false;
						break;
					}
				}
			}
			if (isMouseOverLeftBottom)
			{
				{
					RectangleF rectF = new RectangleF();
					rectF = this.m_rectangleLeftTopToRightTopArea;
					if (x < rectF.Left || rectF.Right < x || y < rectF.Top || rectF.Bottom < y)
					{
						return false;
					}
				}
			}

			// Mouse over for buffered polygon area triangles.
			foreach (HE bufAct in this.m_listLineVertexBufferIndexLeftBottomCorrner)
			{
				if (bufAct.J(x, y, m_owner.m_rd))
				{
					return true;
				}
			}

			// Mouse over for polygon area triangles.
			if (m_owner.m_rd.IsMouseOverDrawData(this.m_drawDataTriangleArea, x, y))
			{
				return true;
			}

			// Mouse over for buffered border lines.
			foreach (HE bufAct in this.m_listLineVertexBufferIndexLeftTopCorrner)
			{
				if (bufAct.J(x, y, m_owner.m_rd))
				{
					return true;
				}
			}

			// Mouse over for border line.
			if (m_owner.m_rd.IsMouseOverDrawData(this.m_drawDataBorderLine, x, y))
			{
				return true;
			}

			return false;
		}
		#endregion
		#region File operations
		/// <summary>
		/// Load points from CSV file.
		/// </summary>
		/// <param name="fileName">Filename.</param>
		/// <param name="separator">Separator.</param>
		/// <returns>True if success.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			// The first line is skipped as a header. Every later line must split into exactly two
			// fields, which UAE parses. A bad line or any exception returns false and leaves
			// Points unchanged. An empty or header-only file succeeds and sets an empty point
			// array.
			if (!File.Exists(fileName))
			{
				return false;
			}

			bool success = true;
			List<PointDouble2D> points = new List<PointDouble2D>();
			try
			{
				using (StreamReader streamReader = new StreamReader(fileName))
				{
					char cSeparator;
					char cDecimalSymbol;
					ChartTools.O(separator, out cSeparator, out cDecimalSymbol);

					//Read header line for title column texts.
					string line = streamReader.ReadLine();
					line = streamReader.ReadLine();

					while (line != null)
					{
						string[] values = line.Split(new char[]
						{
							cSeparator
						});
						// Check.
						if (values.Length != 2)
						{
							success = false;
							break;
						}
						PointDouble2D point = default(PointDouble2D);
						point.X = UAE(values[0]);
						point.Y = UAE(values[1]);
						points.Add(point);

						line = streamReader.ReadLine();
					}
				}
			}
			catch
			{
				success = false;
			}

			if (success)
			{
				// Assigning through Points runs PSD and the change notification.
				this.Points = points.ToArray();
			}

			return success;
		}

		/// <summary>
		/// Save points to CSV file.
		/// </summary>
		/// <param name="fileName">Filename.</param>
		/// <param name="separator">Separator.</param>
		/// <returns>True if success.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// Create new file.
			if (File.Exists(fileName))
			{
				// Delete previous file.
				File.Delete(fileName);
			}
			// Create.
			bool success = false;
			// Writes a header of "X", the separator, "Y" and a trailing separator, then one row
			// per point formatted with the chosen decimal symbol. With null points only an empty
			// file is created, and true is still returned.
			using (StreamWriter stream = File.CreateText(fileName))
			{
				if (this.m_aPoints != null)
				{
					char cSeparator;
					char cDecimalSymbol;
					ChartTools.O(separator, out cSeparator, out cDecimalSymbol);

					stream.WriteLine("X" + cSeparator.ToString() + "Y" + cSeparator.ToString());
					int length = this.m_aPoints.Length;
					string lineText;
					for (int i = 0; i < length; i++)
					{
						PointDouble2D point = this.m_aPoints[i];
						lineText = string.Format("{0}" + cSeparator.ToString() + "{1}", ChartTools.P(point.X, cDecimalSymbol), ChartTools.P(point.Y, cDecimalSymbol));
						stream.WriteLine(lineText);
					}
				}
				success = true;
			}
			return success;
		}
		#endregion

#region Series triangulation. Turns any polygon configuration (for example "star shape") to triangulated shape.
		/// <summary>
		/// Triangulation is delegated to MapConverter.NB; its winding output is not used. Null
		/// points leave the previous m_jConvex in place.
		/// </summary>
		void TSD()
		{
			if (!m_bTrianglesDirty)
			{
				return;
			}
			if (m_aPoints == null)
			{
				return;
			}

			List<PointDouble2D> areaBorderPoints = new List<PointDouble2D>();
			
			bool bClockwise = false;
			
			MapConverter mapConverter = new MapConverter(true);
			mapConverter.NB(m_aPoints, areaBorderPoints, out bClockwise, m_intersectionsAllowed);

			m_jConvex = areaBorderPoints.ToArray();
		}

		/// <summary>
		/// The point is inside, or on an edge, when all three edge cross products are non-negative.
		/// Example: triangle (0,0), (4,0), (0,4) with point (1,1) gives cross1 4, cross2 8 and
		/// cross3 4, so the result is true.
		/// </summary>
		private static bool IsPointInTriangle(double vertex1X, double vertex1Y, double vertex2X, double vertex2Y, double vertex3X, double vertex3Y, double pointX, double pointY)
		{
			double edge23X = vertex3X - vertex2X;
			double edge23Y = vertex3Y - vertex2Y;
			double edge31X = vertex1X - vertex3X;
			double edge31Y = vertex1Y - vertex3Y;
			double edge12X = vertex2X - vertex1X;
			double edge12Y = vertex2Y - vertex1Y;
			double toPoint1X = pointX - vertex1X;
			double toPoint1Y = pointY - vertex1Y;
			double toPoint2X = pointX - vertex2X;
			double toPoint2Y = pointY - vertex2Y;
			double toPoint3X = pointX - vertex3X;
			double toPoint3Y = pointY - vertex3Y;
			double cross2 = edge23X * toPoint2Y - edge23Y * toPoint2X;
			double cross1 = edge12X * toPoint1Y - edge12Y * toPoint1X;
			double cross3 = edge31X * toPoint3Y - edge31Y * toPoint3X;
			return cross2 >= 0.0 && cross3 >= 0.0 && cross1 >= 0.0;
		}

		/// <summary>
		/// The vertex at currentVertexIndex is an ear tip with neighbours first and last. The
		/// corner's cross product must reach FTolerance, and no other remaining vertex may fall
		/// inside the triangle. Example: (0,0), (4,0), (0,4) gives 4*4-0*0=16, so the corner
		/// qualifies. Vertices equal in coordinates to any corner are skipped, so duplicated points
		/// do not block the ear.
		/// </summary>
		private static bool ConvertToConvexTryVariationTest(PointDouble2D[] pointsOriginal, int currentVertexIndex, int first, int last, int newNumPoints, int[] V)
		{
			double x = pointsOriginal[V[currentVertexIndex]].X;
			double y = pointsOriginal[V[currentVertexIndex]].Y;
			double x2 = pointsOriginal[V[first]].X;
			double y2 = pointsOriginal[V[first]].Y;
			double x3 = pointsOriginal[V[last]].X;
			double y3 = pointsOriginal[V[last]].Y;
			if (FTolerance > (x2 - x) * (y3 - y) - (y2 - y) * (x3 - x))
			{
				return false;
			}
			for (int i = 0; i < newNumPoints; i++)
			{
				double x4 = pointsOriginal[V[i]].X;
				double y4 = pointsOriginal[V[i]].Y;
				if (x4 != x || y4 != y)
				{
					if (x4 != x2 || y4 != y2)
					{
						if (x4 != x3 || y4 != y3)
						{
							if (PolygonSeries.IsPointInTriangle(x, y, x2, y2, x3, y3, x4, y4))
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Appends three vertices per clipped triangle to listJConvex; an n-vertex polygon that
		/// succeeds yields n-2 triangles, for example 6 points for a square. Fewer than 3 points
		/// returns false without output.
		/// </summary>
		internal static bool TriangulateByEarClipping(PointDouble2D[] pointsOriginal, List<PointDouble2D> listJConvex, ref bool bClockwise)
		{
			int n = pointsOriginal.Length;
			if (n < 3)
			{	// Don't convert this polygon.
				return false;
			}

			int[] V = new int[n];

			// A positive area from CalcPolygonArea sets bClockwise and keeps index order;
			// otherwise V walks the points in reverse.
			if (0.0 < ChartTools.CalcPolygonArea(pointsOriginal))
			{	// Clockwise.
				bClockwise = true;
				for (int n2 = 0; n2 < n; n2++)
				{
					V[n2] = n2;
				}
			}
			else
			{	// Counter clockwise. Reverse order.
				bClockwise = false;
				for (int n3 = 0; n3 < n; n3++)
				{
					V[n3] = n - 1 - n3;
				}
			}

			int num = n;
			// num2 is the number of attempts left before giving up, reset to twice the remaining
			// vertex count after each clip. Running out means a full double pass found no ear.
			int num2 = 2 * num;
			int next = num - 1;
			while (num > 2)
			{
				if (0 >= num2--)
				{	// Unsolvable situation.
					// With three vertices left whose first and third coincide, the remainder is
					// degenerate and is treated as success. Any other stall returns false, keeping
					// the triangles already added.
					int index = V[0];
					int index3 = V[2];
					if (num == 3 && pointsOriginal[index].X == pointsOriginal[index3].X && pointsOriginal[index].Y == pointsOriginal[index3].Y)
					{
						return true;
					}
					return false;
				}
				// Advances the three-vertex window around the ring with wrap-around. Example: num
				// 5 and next 4 give previous 4, next 0 and afterNext 1.
				int previous = next;
				if (num <= previous)
				{
					previous = 0;
				}
				next = previous + 1;
				if (num <= next)
				{
					next = 0;
				}
				int afterNext = next + 1;
				if (num <= afterNext)
				{
					afterNext = 0;
				}
				// On success the middle vertex is removed by shifting later indices left,
				// shrinking the ring by one.
				if (PolygonSeries.ConvertToConvexTryVariationTest(pointsOriginal, previous, next, afterNext, num, V))
				{
					listJConvex.Add(pointsOriginal[V[previous]]);
					listJConvex.Add(pointsOriginal[V[next]]);
					listJConvex.Add(pointsOriginal[V[afterNext]]);
					int num8 = next;
					for (int l = next + 1; l < num; l++)
					{
						V[num8] = V[l];
						num8++;
					}
					num--;
					num2 = 2 * num;
				}
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Returns the first slot for which I(m_axisX.VYB) is true, searching the fill list, then
		/// the left-top border list, then the right-top border list. If none match, a new HE is
		/// appended to each list plus an empty rectangle, keeping all four lists the same length.
		/// </summary>
		internal int GHCLeftTop_GetCurrentBufferIndex()
		{
			int bufferIndex = -1;

			if (0 < this.m_listLineVertexBufferIndexLeftBottomCorrner.Count)
			{
				for (int i = 0; i < this.m_listLineVertexBufferIndexLeftBottomCorrner.Count; i++)
				{
					if (this.m_listLineVertexBufferIndexLeftBottomCorrner[i].I(m_axisX.VYB))
					{
						bufferIndex = i;
						break;
					}
				}
			}
			if (bufferIndex < 0)
			{	// Second try.
				for (int i = 0; i < this.m_listLineVertexBufferIndexLeftTopCorrner.Count; i++)
				{
					if (this.m_listLineVertexBufferIndexLeftTopCorrner[i].I(m_axisX.VYB))
					{
						bufferIndex = i;
						break;
					}
				}
			}

			if (bufferIndex < 0)
			{	// Third try.
				for (int i = 0; i < this.m_listLineVertexBufferIndexRightTopCorrner.Count; i++)
				{
					if (this.m_listLineVertexBufferIndexRightTopCorrner[i].I(m_axisX.VYB))
					{
						bufferIndex = i;
						break;
					}
				}
			}

			// None succeeded.
			if (bufferIndex < 0)
			{
				this.m_listLineVertexBufferIndexLeftBottomCorrner.Add(new HE(m_axisX.VYB));
				this.m_listLineVertexBufferIndexRightTopCorrner.Add(new HE(m_axisX.VYB));
				this.m_listLineVertexBufferIndexLeftTopCorrner.Add(new HE(m_axisX.VYB));
				this.m_listRectangleLeftTopRightTopArea.Add(default(RectangleF));
				bufferIndex = this.m_listLineVertexBufferIndexLeftBottomCorrner.Count - 1; // Last added.
			}
			return bufferIndex;
		}
		
		/// <summary>
		/// Provides string form of Polygonseries.
		/// </summary>
		/// <returns>Empty string.</returns>
		public override string ToString()
		{
			return "";
		}

		#region Properties
		[DefaultValue(false)]
		[Description("Antialias area draw.")]
		public bool Antialias
		{
			get
			{
				return this.m_bAntialias;
			}
			set
			{
				// Stored and reported with mode 32.
				this.m_bAntialias = value;
				WEC(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Title texts.
		/// </summary>
		[Description("Series title.")]
		public PolygonSeriesTitle Title
		{
			get
			{
				return this.m_title;
			}
			set
			{
				BLC(value);
				// Title changes notify with mode 0 rather than 32.
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Area fill.
		/// </summary>
		[Description("Polygon fill.")]
		public Fill Fill
		{
			get
			{
				return this.m_fill;
			}
			set
			{
				BGD(value);
				WEC(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Border style.
		/// </summary>
		[Description("Border style.")]
		public LineStyle Border
		{
			get
			{
				return this.m_lineStyle;
			}
			set
			{
				SED(value);
				WEC(this, this, 32u, "");
			}
		}

		[DefaultValue(true)]
		[Description("Show border.")]
		public bool BorderVisible
		{
			get
			{
				return this.m_bBorderVisible;
			}
			set
			{
				this.m_bBorderVisible = value;
				// GHC reads this flag and builds no border draw data while it is false.
				WEC(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Series points.
		/// </summary>
		[Description("Series points.")]
		public PointDouble2D[] Points
		{
			get
			{
				// Returns the stored array itself.
				return this.m_aPoints;
			}
			set
			{
				PSD(value);
				WEC(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Simple highlight color when mouse over.
		/// </summary>
		[Description("Simple highlight color when mouse over.")]
		public Color SimpleHighlightColor
		{
			get
			{
				return this.m_colorSimpleHighlight;
			}
			set
			{
				this.m_colorSimpleHighlight = value;
				WEC(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Draw behind other series.
		/// </summary>
		[DefaultValue(false)]
		[Description("Draw behind series.")]
		public bool Behind
		{
			get
			{
				return this.m_bBehind;
			}
			set
			{
				this.m_bBehind = value;
				// Notifies with mode 0, like Title.
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Statistics of the line series.
		/// </summary>
		[Description("Statistics of the line series.")]
		public LineSeriesStat Statistics
		{
			get
			{
				// StatDataValid reports whether GHC has computed the extremes since the last
				// invalidation.
				return this.m_statistics;
			}
		}

		/// <summary>
		/// Intersections of polygon lines is allowed.
		/// </summary>
		[Description("Intersections of polygon lines is allowed.")]
		public bool IntersectionsAllowed
		{
			get
			{
				return m_intersectionsAllowed;
			}
			set
			{
				// Read only by TSD, so the setting takes effect at the next retriangulation, which
				// follows Points assignment or InvalidateData.
				m_intersectionsAllowed = value;
			}
		}
		#endregion
	}
}
