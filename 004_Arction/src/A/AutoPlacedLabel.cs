/*
 * Tracks where an automatically placed label glyph sits in axis value space and turns those values
 * into pixel coordinates. The constructor resolves the X and Y axes from the glyph's K member when
 * it is an XY series. Every coordinate method then converts through those axes with ValueToCoord.
 * Overlaps builds a pixel rectangle for each label's series title, centered on that label's
 * position, and tests whether the two rectangles intersect. Reset puts candidates, position and
 * placement state back to their starting values.
 */
using Arction.LightningChartUltimate.Objects;
using System.Drawing;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using System.ComponentModel;
using Arction.LightningChartUltimate;

namespace A
{
	/// <summary>
	/// Automatically positioned label item.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Automatically positioned label item.")]
	class AutoPlacedLabel
	{

		/// <summary>
		/// Starts as NaN on both axes. Reset instead sets it to (0, 0), while PreviousPosition goes
		/// back to NaN.
		/// </summary>
		internal PointDouble2D Position = new PointDouble2D(double.NaN, double.NaN);
		internal GH Glyph;
		internal PointDouble2D PreviousPosition = new PointDouble2D(double.NaN, double.NaN);
		internal int PlacementState = 0;
		/// <summary>
		/// Candidate positions in axis values. While this is null, GetCandidateCoord returns
		/// float.MaxValue on both axes.
		/// </summary>
		internal PointDouble2D[] CandidatePositions = null;
		/// <summary>
		/// Reset clears this array while holding a lock on the label instance.
		/// </summary>
		internal PointFloat[] CandidateCoords = null;
		internal int CandidateIndex = 0;

		internal AxisX XAxis;
		internal AxisY YAxis;
		private ViewXY m_view;

		public AutoPlacedLabel(GH glyph)
		{
			this.Glyph = glyph;
			// Runs after Glyph is assigned, because ResolveAxes reads Glyph.K.
			ResolveAxes();
		}

		/// <summary>
		/// Takes the axes from the series' CB and DB members. For any other kind of K, both axes
		/// become null. The view is set only when an X axis was found.
		/// </summary>
		internal void ResolveAxes()
		{
			if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY)
			{
				Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series = this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY;
				XAxis = series.CB;
				YAxis = series.DB;
				if(XAxis != null)
				{
					this.m_view = XAxis.A as ViewXY;

				}
			}
			else
			{
				this.XAxis = null;
				this.YAxis = null;
			}
		}


		/// <summary>
		/// Returns false when either glyph's K is not one of the five titled series types, or when
		/// its title is null. Otherwise each title's draw size is centered on its label's pixel
		/// coordinate. For example, a coordinate of (100, 50) with a 40 by 20 title gives a
		/// rectangle at (80, 40), 40 by 20. Sizes are halved with integer division, so a width of
		/// 41 shifts the rectangle by 20.
		/// </summary>
		internal bool Overlaps(AutoPlacedLabel other)
		{
			Arction.LightningChartUltimate.Titles.TitleBase title = null;
			Arction.LightningChartUltimate.Titles.TitleBase title2 = null;

			if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase)
				title = (this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase).m_title;
			else if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.BarSeries)
				title = (this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.BarSeries).m_title;
			else if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.PolygonSeries)
				title = (this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.PolygonSeries).m_title;
			else if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.ConstantLine)
				title = (this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.ConstantLine).m_title;
			else if(this.Glyph.K is Arction.LightningChartUltimate.SeriesXY.Band)
				title = (this.Glyph.K as Arction.LightningChartUltimate.SeriesXY.Band).m_title;

			if(other.Glyph.K is Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase)
				title2 = (other.Glyph.K as Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase).m_title;
			else if(other.Glyph.K is Arction.LightningChartUltimate.SeriesXY.BarSeries)
				title2 = (other.Glyph.K as Arction.LightningChartUltimate.SeriesXY.BarSeries).m_title;
			else if(other.Glyph.K is Arction.LightningChartUltimate.SeriesXY.PolygonSeries)
				title2 = (other.Glyph.K as Arction.LightningChartUltimate.SeriesXY.PolygonSeries).m_title;
			else if(other.Glyph.K is Arction.LightningChartUltimate.SeriesXY.ConstantLine)
				title2 = (other.Glyph.K as Arction.LightningChartUltimate.SeriesXY.ConstantLine).m_title;
			else if(other.Glyph.K is Arction.LightningChartUltimate.SeriesXY.Band)
				title2 = (other.Glyph.K as Arction.LightningChartUltimate.SeriesXY.Band).m_title;

			if(title2 == null || title == null)
				return false;

			//Get the two titles pixel coordinate bounding rectangles.
			PointFloat pfCoord1 = new PointFloat();
			// Both labels need axes from ResolveAxes here, because each conversion goes through
			// that label's own XAxis and YAxis.
			pfCoord1.X = XAxis.ValueToCoord(this.Position.X);
			pfCoord1.Y = YAxis.ValueToCoord(this.Position.Y);

			Rectangle rect1 = new Rectangle((int)(pfCoord1.X - title.m_rectDraw.Width/2) , (int)(pfCoord1.Y - title.m_rectDraw.Height/2) ,
				title.m_rectDraw.Width, title.m_rectDraw.Height);

			PointFloat pfCoord2 = new PointFloat();
			pfCoord2.X = other.XAxis.ValueToCoord(other.Position.X);
			pfCoord2.Y = other.YAxis.ValueToCoord(other.Position.Y);

			Rectangle rect2 = new Rectangle((int)(pfCoord2.X - title2.m_rectDraw.Width/2) , (int)(pfCoord2.Y - title2.m_rectDraw.Height/2) ,
				title2.m_rectDraw.Width, title2.m_rectDraw.Height);

			// Rectangles that only share an edge do not count as intersecting.
			return rect1.IntersectsWith(rect2);

		}


		/// <summary>
		/// Only the clearing of CandidateCoords happens under the lock on this instance. The other
		/// fields are written without it.
		/// </summary>
		internal void Reset()
		{
			lock(this)
			{
				this.CandidateCoords = null;
			}
			this.CandidatePositions = null;
			this.Position = new PointDouble2D(0, 0);
			this.PlacementState = 0;
			this.PreviousPosition = new PointDouble2D(double.NaN, double.NaN);
		}

		internal PointFloat GetCoord()
		{
			return new PointFloat(XAxis.ValueToCoord(this.Position.X), YAxis.ValueToCoord(this.Position.Y));
		}

		/// <summary>
		/// The index must lie inside CandidatePositions. An out-of-range index makes the array
		/// access throw.
		/// </summary>
		internal PointFloat GetCandidateCoord(int index)
		{
			if(this.CandidatePositions == null)
				return new PointFloat(float.MaxValue, float.MaxValue);
			return new PointFloat(XAxis.ValueToCoord(this.CandidatePositions[index].X), YAxis.ValueToCoord(this.CandidatePositions[index].Y));
		}
	}


}
