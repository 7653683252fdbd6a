/*
 * Holds a chart series made of independent line segments, each with its own endpoints A and B,
 * which are not joined into a polyline. Assigning Lines swaps the segment array under a lock,
 * recomputes the min/max statistics and raises a property-change notification. At render time,
 * UpdateLineGeometry and UpdateAreaGeometry flatten the segments into a point array, map it to
 * screen space through the view and the Y axis graph segment, and build geometry through the
 * renderer, using a widened blended style while the series is hovered or selected. Slot index 0
 * holds the normal geometry and any other index holds the selected geometry; InvalidateGeometry
 * and CQB reset these slots. CSV load and save read and write four values per segment.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
	#region Line collection class
	/// <summary>
	/// Line collection. Just a bunch of lines, going from point A to B. This is not a polyline. 
	/// </summary>
	[Serializable]
	[Description("Line collection. Just a bunch of lines, going from point A to B. This is not a polyline. ")]
	public partial class LineCollection : SeriesBaseXY
	{
		#region member variables

		//DIRECT3D OBJECTS
		[NonSerialized]
		internal RenderGeometryLine m_renderGeomLine = null;
		/// <summary>
		/// Geometry for the non-zero index slot; IsMouseOver tests it as well as m_renderGeomLine.
		/// </summary>
		[NonSerialized]
		internal RenderGeometryLine m_renderGeomLineSelected = null;
		[NonSerialized]
		internal AreaGeometry m_renderGeomArea = null;
		[NonSerialized]
		internal AreaGeometry m_renderGeomAreaSelected = null;
		[NonSerialized]
		internal RenderGeometryLine m_sharedGeomLine = null;
		/// <summary>
		/// Both shared geometries are released in RQB after the base release.
		/// </summary>
		[NonSerialized]
		internal RenderGeometryLine m_sharedGeomLineSelected = null;

		///Title of the series
		internal SeriesTitle m_title;

		///Line style
		internal LineStyle m_lineStyle;

		///Draw behind bars
		internal bool m_bBehind;

		///Object to lock
		[NonSerialized]
		private object m_entireSeriesData_locker = new object();

		/// <summary>
		/// Set by InvalidateGeometry(0) and cleared only after UpdateLineGeometry has built the
		/// index 0 geometry; the next field does the same for the other slot.
		/// </summary>
		[NonSerialized]
		internal bool m_renderGeomLineInvalid = true;
		[NonSerialized]
		internal bool m_renderGeomLineSelectedInvalid = true;

		/// <summary>
		/// Starts as an empty array, so the statistics and geometry loops see zero points; the
		/// Lines setter can still store null, which every reader checks for.
		/// </summary>
		internal SegmentLine[] m_aLineSegments = new SegmentLine[0];
		/// <summary>
		/// Filled by UpdateStatistics whenever the segments are assigned or InvalidateData runs.
		/// </summary>
		internal LineSeriesStat m_stat = new LineSeriesStat();


		#endregion

		#region constructor

		/// <summary>
		/// Leaves both axes unassigned; UpdateLineGeometry returns early while either axis is null.
		/// </summary>
		public LineCollection()
			: base()
		{
			this.Construct();
		}

		/// <summary>
		/// Axes are assigned before ZUC and Construct run, so they are already in place when those
		/// calls execute.
		/// </summary>
		public LineCollection(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			m_axisY = axisY;
			m_axisX = axisX;
			this.ZUC(owner);
			this.Construct();
		}

		/// <summary>
		/// Gives a black line of width 2 with normal antialiasing and a default title; statistics
		/// stay invalid until UpdateStatistics first runs.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			this.CreateDefaultLineStyle();
			this.CreateDefaultTitle();
			this.m_stat.StatDataValid = false;
		}
		#endregion

		#region Property setters

		private void CreateDefaultTitle()
		{
			m_title = new SeriesTitle(this);
			m_title.m_shadow.SetSubNodeOwners(m_title);
			// Keeps the series title inside the graph margins.
			m_title.m_bLimitInsideGraphMargins = true;
		}

		private void CreateDefaultLineStyle()
		{
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_color = Color.Black;
			m_lineStyle.m_fWidth = 2.0f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
		}

		#endregion

		#region Interactive legend functionality
		/// <summary>
		/// Supplies the legend with the title text through the out parameter and reports whether
		/// the series appears in the legend box.
		/// </summary>
		internal override bool DRB(out string legendTitle)
		{
			legendTitle = this.m_title.m_strTitleText;
			return this.m_bShowInLegendBox;
		}

		/// <summary>
		/// The legend entry takes its colour from the title colour, not from the line colour.
		/// </summary>
		internal override Color QQB()
		{
			return m_title.m_color;
		}
		#endregion

		#region property setters & getters
		/// <summary>
		/// A null value is replaced with a new default title, so m_title is never left null after
		/// this call.
		/// </summary>
		void SetTitle(SeriesTitle value)
		{
			m_title = value;

			if (m_title != null)
				m_title.SetSubNodeOwners(this);
			else
				this.CreateDefaultTitle();
		}

		/// <summary>
		/// As with SetTitle, null falls back to a default black style of width 2.
		/// </summary>
		private void SetLineStyle(LineStyle value)
		{
			m_lineStyle = value;

			if (m_lineStyle != null)
				m_lineStyle.SetSubNodeOwners(this);
			else
				this.CreateDefaultLineStyle();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Hit test: fails without m_lvc or when the base test fails, then checks the normal and
		/// selected line geometries through TH.P; the area geometries are not checked.
		/// </summary>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if (m_lvc == null)
				return false;

			if (!base.IsMouseOver(x, y))
				return false;

			if (TH.P(this.m_renderGeomLine, x, y))
				return true;

			if (TH.P(this.m_renderGeomLineSelected, x, y))
				return true;

			return false;
		}

		/// <summary>
		/// Builds the line render geometry of the segments.
		/// </summary>
		/// <param name="limitMinX">X range minimum.</param>
		/// <param name="limitMaxX">X range maximum.</param>
		/// <param name="index">0 for the normal geometry, other for the selected geometry.</param>
		internal void UpdateLineGeometry(double limitMinX, double limitMaxX, int index)
		{
			// Clearing the slot first means any early return below leaves it null and flagged
			// invalid.
			this.InvalidateGeometry(index);

			//1. Plot with line
			if (this.m_lvc == null)
				return;
			if (this.m_lvc.m_rd == null)
				return;

			if (m_axisX == null)
				return;
			if (m_axisY == null)
				return;

			if (this.m_aLineSegments == null)
				return;

			int iCount = this.m_aLineSegments.Length;
			// Each segment adds two consecutive points, A then B. For example, 3 segments give 6
			// points, and segment i sits at indices 2i and 2i+1.
			int iPtCount = iCount * 2;
			PointDouble2D[] aPts = new PointDouble2D[iPtCount];
			int iCurIndex = 0;
			for (int i = 0; i < iCount; i++)
			{
				aPts[iCurIndex].X = this.m_aLineSegments[i].AX;
				aPts[iCurIndex++].Y = this.m_aLineSegments[i].AY;

				aPts[iCurIndex].X = this.m_aLineSegments[i].BX;
				aPts[iCurIndex++].Y = this.m_aLineSegments[i].BY;
			}

			ViewXY view = (ViewXY)this.m_view;
			float fSegmentTop = 0f;
			float fSegmentHeight = 0f;
			// The Y axis graph segment's top and height, together with the X limits, set how
			// view.UWB maps data values to screen points.
			m_axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
			PointFloat[] pointsRemaped = view.UWB(aPts, fSegmentTop, fSegmentHeight, limitMinX, limitMaxX, m_axisX, m_axisY);
			// When hovered or selected, Blink and Simple modes add 2 to the width (2 becomes 4)
			// and use the chart or default highlight colour. Any other mode keeps the width and
			// mixes the line colour with itself. CalcGradient blends with factor 50.
			if (m_mouseOverState != 0 || this.m_bSelected)
			{
				Color rgbaClr = DefaultColors.SimpleHighlightGradient;
				float fAddWidth = 0.0f;
				if (this.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					rgbaClr = m_lvc.ZL;
					fAddWidth = 2.0f;
				}
				else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
				{
					rgbaClr = DefaultColors.SimpleHighlightGradient;
					fAddWidth = 2.0f;
				}
				else
					rgbaClr = m_lineStyle.m_color;


				// Uses a separate LineStyle so the series' own style is left unchanged by the
				// highlight.
				LineStyle ls = new LineStyle(null);
				ls.m_fWidth = m_lineStyle.m_fWidth + fAddWidth;
				ls.m_enumPattern = m_lineStyle.m_enumPattern;
				ls.m_iPatternScale = m_lineStyle.m_iPatternScale;
				ls.m_enumJointMitering = m_lineStyle.m_enumJointMitering;
				ls.m_color = ChartTools.CalcGradient(m_lineStyle.m_color, rgbaClr, 50);
				ls.m_enumAntiAliasing = m_lineStyle.m_enumAntiAliasing;

				if (index == 0)
					this.m_renderGeomLine = m_lvc.m_rd.BG(pointsRemaped, true, ls, true, false);
				else
					this.m_renderGeomLineSelected = m_lvc.m_rd.BG(pointsRemaped, true, ls, true, false);
			}
			else
			{
				if (index == 0)
					this.m_renderGeomLine = m_lvc.m_rd.BG(pointsRemaped, true, m_lineStyle, true, false);
				else
					this.m_renderGeomLineSelected = m_lvc.m_rd.BG(pointsRemaped, true, m_lineStyle, true, false);
			}



			//Mark render geometry as built
			if (index == 0)
				this.m_renderGeomLineInvalid = false;
			else
				this.m_renderGeomLineSelectedInvalid = false;


		}

		/// <summary>
		/// Mark series for redrawing and request LightningChart to re-synchronize with the latest data
		/// </summary>
		public override void InvalidateData()
		{
			// Refreshes statistics from the current segments before the base invalidation runs.
			this.UpdateStatistics();
			base.InvalidateData();
		}

		/// <summary>
		/// Builds the area render geometry of the segments.
		/// </summary>
		/// <param name="limitMinX">X range minimum.</param>
		/// <param name="limitMaxX">X range maximum.</param>
		/// <param name="index">0 for the normal geometry, other for the selected geometry.</param>
		internal void UpdateAreaGeometry(double limitMinX, double limitMaxX, int index)
		{
			// InvalidateGeometry resets the line slot of the same index; the area fields are only
			// overwritten further down.
			this.InvalidateGeometry(index);

			//1. Plot with line
			if (m_lvc == null)
				return;

			if (m_lvc.m_rd == null)
				return;
			if (this.m_aLineSegments == null)
				return;

			// Flattens the segments the same way as UpdateLineGeometry, two points per segment.
			int iCount = this.m_aLineSegments.Length;
			int iPtCount = iCount * 2;
			PointDouble2D[] aPts = new PointDouble2D[iPtCount];
			int iCurIndex = 0;
			for (int i = 0; i < iCount; i++)
			{
				aPts[iCurIndex].X = this.m_aLineSegments[i].AX;
				aPts[iCurIndex++].Y = this.m_aLineSegments[i].AY;

				aPts[iCurIndex].X = this.m_aLineSegments[i].BX;
				aPts[iCurIndex++].Y = this.m_aLineSegments[i].BY;
			}

			ViewXY view = (ViewXY)this.m_view;
			float fSegmentTop = 0f;
			float fSegmentHeight = 0f;
			m_axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
			PointFloat[] pointsRemaped = view.UWB(aPts, fSegmentTop, fSegmentHeight, limitMinX, limitMaxX, m_axisX, m_axisY);
			// Uses the same highlight rule as UpdateLineGeometry, but builds through
			// m_areaRenderer.IB.
			if (m_mouseOverState != 0 || this.m_bSelected)
			{
				Color rgbaClr = DefaultColors.SimpleHighlightGradient;
				float fAddWidth = 0.0f;
				if (this.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					rgbaClr = m_lvc.ZL;
					fAddWidth = 2.0f;
				}
				else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
				{
					rgbaClr = DefaultColors.SimpleHighlightGradient;
					fAddWidth = 2.0f;
				}
				else
					rgbaClr = m_lineStyle.m_color;


				LineStyle ls = new LineStyle(null);
				ls.m_fWidth = m_lineStyle.m_fWidth + fAddWidth;
				ls.m_enumPattern = m_lineStyle.m_enumPattern;
				ls.m_iPatternScale = m_lineStyle.m_iPatternScale;
				ls.m_enumJointMitering = m_lineStyle.m_enumJointMitering;
				ls.m_color = ChartTools.CalcGradient(m_lineStyle.m_color, rgbaClr, 50);
				ls.m_enumAntiAliasing = m_lineStyle.m_enumAntiAliasing;

				if (index == 0)
					this.m_renderGeomArea = m_lvc.m_areaRenderer.IB(pointsRemaped, true, ls, true);
				else
					this.m_renderGeomAreaSelected = m_lvc.m_areaRenderer.IB(pointsRemaped, true, ls, true);
			}
			else
			{
				if (index == 0)
					this.m_renderGeomArea = m_lvc.m_areaRenderer.IB(pointsRemaped, true, m_lineStyle, true);
				else
					this.m_renderGeomAreaSelected = m_lvc.m_areaRenderer.IB(pointsRemaped, true, m_lineStyle, true);
			}
		}

		/// <summary>
		/// Clear all series data.
		/// </summary>
		public override void Clear()
		{
			// CQB drops both line geometries and the title's cached rectangles; m_aLineSegments is
			// left as it is.
			this.CQB();
		}

		/// <summary>
		/// Index 0 targets the normal slot and any other value targets the selected slot; the
		/// reference becomes null and the matching flag becomes true.
		/// </summary>
		internal void InvalidateGeometry(int index)
		{
			//Mark stroke geometry as may be invalid regardless if it is over shared or own line geometry.
			if (index == 0)
			{
				this.m_renderGeomLine = null;
				this.m_renderGeomLineInvalid = true;
			}
			else
			{
				this.m_renderGeomLineSelected = null;
				this.m_renderGeomLineSelectedInvalid = true;
			}


		}

		internal override void CQB()
		{
			this.InvalidateGeometry(0);
			this.InvalidateGeometry(1);

			//Mark title invalid
			if (m_title != null)
			{
				m_title.m_rectDraw = Rectangle.Empty;
				m_title.XT = RectangleF.Empty;
			}


		}


		/// <summary>
		/// Releases the references to render geometry that depends on released DirectX objects.
		/// </summary>
		internal override void RQB()
		{
			// Releases base-held geometry first, then the two shared line geometries.
			base.RQB();
			m_sharedGeomLine = null;
			m_sharedGeomLineSelected = null;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Always returns an empty string.
			return "";
		}

		/// <summary>
		/// PointCount is twice the segment count, and the bounds cover both endpoints. For segments
		/// (0,1)-(4,-2) and (2,5)-(3,3): X runs 0..4, Y runs -2..5, PointCount is 4 and
		/// VisiblePointCount is 2. A null array leaves everything zeroed and invalid. An empty
		/// array keeps the initial MaxValue/MinValue bounds, yet still marks the data valid.
		/// </summary>
		internal void UpdateStatistics()
		{
			//re-initialize
			this.m_stat.PointCount = 0;
			this.m_stat.StatDataValid = false;
			this.m_stat.VisiblePointCount = 0;

			if (this.m_aLineSegments != null)
			{
				int iCount = this.m_aLineSegments.Length;
				this.m_stat.PointCount = (iCount * 2);
				double minX = double.MaxValue;
				double maxX = double.MinValue;
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				for (int i = 0; i < iCount; i++)
				{
					//X
					if (this.m_aLineSegments[i].AX < minX)
						minX = this.m_aLineSegments[i].AX;
					if (this.m_aLineSegments[i].AX > maxX)
						maxX = this.m_aLineSegments[i].AX;

					if (this.m_aLineSegments[i].BX < minX)
						minX = this.m_aLineSegments[i].BX;
					if (this.m_aLineSegments[i].BX > maxX)
						maxX = this.m_aLineSegments[i].BX;

					//y
					if (this.m_aLineSegments[i].AY < minY)
						minY = this.m_aLineSegments[i].AY;
					if (this.m_aLineSegments[i].AY > maxY)
						maxY = this.m_aLineSegments[i].AY;

					if (this.m_aLineSegments[i].BY < minY)
						minY = this.m_aLineSegments[i].BY;
					if (this.m_aLineSegments[i].BY > maxY)
						maxY = this.m_aLineSegments[i].BY;
				}

				// The visible bounds equal the full bounds; no clipping to the axis range is done
				// here.
				this.m_stat.VisibleXMin = minX;
				this.m_stat.VisibleXMax = maxX;
				this.m_stat.VisibleYMin = minY;
				this.m_stat.VisibleYMax = maxY;
				this.m_stat.XMin = minX;
				this.m_stat.XMax = maxX;
				// VisiblePointCount takes the segment count, while PointCount holds twice that.
				this.m_stat.VisiblePointCount = iCount;
				this.m_stat.StatDataValid = true;



			}
		}
		#endregion



		#region SAVE AND LOAD USING CSV
		/// <summary>
		/// Load points from CSV.
		/// </summary>
		/// <param name="fileName">File name to load data from.</param>
		/// <param name="separator">Value separator used. Customization of CSV files.</param>
		/// <return>Loading success.</return>

		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			//File doesn't exist - exit.
			if (!System.IO.File.Exists(fileName))
				return false;

			// Stays true for an empty file: the loop is skipped and Lines becomes an empty array.
			bool loadOk = true;

			List<SegmentLine> dataPointList = new List<SegmentLine>();

			//Define separator for reading data.
			try
			{
				using (System.IO.StreamReader fileReader = new System.IO.StreamReader(fileName))
				{
					char sep, dec;
					// Gives the field separator and decimal character; only the separator is used
					// while reading.
					ChartTools.M(separator, out sep, out dec);

					//Skip header.
					string lineData = fileReader.ReadLine();
					// The first line is discarded as a header whatever it contains; this second
					// read gets the first data row.
					lineData = fileReader.ReadLine();

					//Read file. One line = One data point.
					while (lineData != null)
					{
						string[] lineItems = lineData.Split(sep);

						// Any row without exactly four fields stops loading, and nothing read so
						// far is kept.
						if (lineItems.Length != 4)
						{
							loadOk = false;
							break;
						}

						SegmentLine segline = new SegmentLine();
						segline.AX = ParseToDbl(lineItems[0]);
						segline.AY = ParseToDbl(lineItems[1]);
						segline.BX = ParseToDbl(lineItems[2]);
						segline.BY = ParseToDbl(lineItems[3]);
						dataPointList.Add(segline);

						lineData = fileReader.ReadLine();

					}
				}

			}
			catch
			{
				// Any exception while reading or parsing results in false, and the existing
				// segments stay unchanged.
				loadOk = false;
			}

			if (loadOk)
				this.Lines = dataPointList.ToArray();
			return loadOk;


		}


		/// <summary>
		/// Save points to CSV.
		/// </summary>
		/// <param name="fileName">File name to save to.</param>
		/// <param name="separator">Value separator used. Customization of CSV files.</param>
		/// <return>Save success</return>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{

			bool saveOk = false;

			//Delete file if it already exists.
			if (System.IO.File.Exists(fileName))
			{
				try
				{
					// If deletion fails, the method returns false before any new file is created.
					System.IO.File.Delete(fileName);
				}
				catch
				{
					return false;
				}
			}

			// Created outside the try, so an exception from CreateText reaches the caller instead
			// of turning into false.
			System.IO.StreamWriter fileWriter = System.IO.File.CreateText(fileName);
			try
			{

				//Get graph data
				if (this.m_aLineSegments != null)
				{
					char sep, dec;
					ChartTools.M(separator, out sep, out dec);

					//Write header
					fileWriter.WriteLine("X"+sep+"Y"+sep + "Width" + sep + "Height" + sep);

					for (int i = 0; i < this.m_aLineSegments.Length; i++)
					{
						SegmentLine  element = m_aLineSegments[i];
						// Each row holds AX, AY, BX, BY in that order, formatted with the chosen
						// decimal character, which matches the column order LoadFromCSV expects.
						string line = string.Format("{0}" + sep + "{1}" + sep + "{2}" + sep + "{3}", ChartTools.O(element.AX, dec), ChartTools.O(element.AY, dec), ChartTools.O(element.BX, dec), ChartTools.O(element.BY, dec));
						fileWriter.WriteLine(line);

					}




				}

				// Also reached when m_aLineSegments is null, leaving a file with no rows.
				saveOk = true;

			}
			finally
			{
				//close stream
				if (fileWriter != null)
					fileWriter.Dispose();

			}

			return saveOk;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Series title.
		/// </summary>
		[Description("Series title.")]
		public SeriesTitle Title
		{
			get { return m_title; }
			// Sets the title, with null becoming a default title, then notifies the owner.
			set { this.SetTitle(value); ChildPropertyChanged(this, this, 0, ""); }
		}

		/// <summary>
		/// Line style.
		/// </summary>
		[Description("Line style.")]
		public LineStyle LineStyle
		{
			get { return m_lineStyle; }
			// Sets the style, with null becoming a default style, then notifies with the same code
			// the Lines setter uses.
			set { this.SetLineStyle(value); ChildPropertyChanged(this, this, 32, ""); }
		}


		/// <summary>
		/// Line segments
		/// </summary>
		[Description("Line segments")]
		public SegmentLine[] Lines
		{
			get { return this.m_aLineSegments; }
			set
			{
				// The lock covers both the array swap and the statistics recompute; the
				// notification is raised after the lock is released. Changing elements of the
				// returned array in place does not rerun UpdateStatistics, but InvalidateData
				// does.
				lock (m_entireSeriesData_locker)
				{

					this.m_aLineSegments = value;
					this.UpdateStatistics();
				}
				ChildPropertyChanged(this, this, 32, "");
			}
		}

		/// <summary>
		///  Statistics of the series.
		/// </summary>
		[Description("Statistics of the series.")]
		public LineSeriesStat Statistics
		{
			// Returns the live statistics object, which UpdateStatistics updates in place.
			get { return this.m_stat; }
		}

		



		/// <summary>
		/// LineCollection will be drawn behind bars.
		/// </summary>
		[Description("LineCollection will be drawn behind bars."), DefaultValue(false)]
		public bool Behind
		{
			get { return this.m_bBehind; }
			// Stores the flag and notifies the owner so the series can be redrawn.
			set { this.m_bBehind = value; this.ChildPropertyChanged(this, this, 0, ""); }
		}

		#endregion
	}

	#endregion
}
