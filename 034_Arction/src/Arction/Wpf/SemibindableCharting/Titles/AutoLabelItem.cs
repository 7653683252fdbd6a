/*
 * Holds the placement state of one automatically positioned label. That state is the draw item it
 * belongs to, the X and Y axes of the related XY series, the candidate text centers in axis values
 * and in pixels, and the chosen center. The constructor stores the draw item and calls SetAxes,
 * which takes the axes from the draw item's related object. Overlap and both
 * GetCenterAsDisplayCoords overloads then convert value-space centers into screen coordinates
 * through those axes. ResetAvailableLocations drops the candidates and resets the chosen center
 * before a new placement pass.
 */
using System.ComponentModel;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using System;

namespace Arction.Wpf.SemibindableCharting.Titles
{
	/// <summary>
	/// Automatically positioned label item.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Automatically positioned label item.")]
	internal class AutoLabelItem
	{
		[NonSerialized]
		internal BatchTextDrawItem m_drawItem;

		//Index to available location where 'm_locationCenterAsValue' would be mapped to.
		internal int m_iCenterIndex;

		//Precalculated locations for possible text centers, in values notation.
		internal PointDouble2D[] m_aAvailableLocationsAsValues;

		//Precalculated locations for possible text centers, in pixels.
		[NonSerialized]
		internal PointFloat[] m_aAvailableLocations;

		//Index for available locations array. Up to this point, available locations should be taken (valid locations) - behand that should be ignored.
		internal int m_iSwitchIndex;

		/// <summary>
		/// Set only by SetAxes; both stay null unless the draw item's related object is a
		/// SeriesBaseXY, and every coordinate conversion in this class goes through them.
		/// </summary>
		internal AxisX m_axisX;
		internal AxisY m_axisY;

		/// <summary>
		/// NaN marks a location that has not been chosen yet; ResetAvailableLocations later puts
		/// the center at (0,0) but the form location back to NaN.
		/// </summary>
		internal PointDouble2D m_locationCenterAsValue = new PointDouble2D(Double.NaN, Double.NaN);
		internal PointDouble2D m_locationFormAsValues = new PointDouble2D(Double.NaN, Double.NaN);
		private ViewXY m_viewXY;
		/// <summary>
		/// m_drawItem must be assigned before SetAxes, because SetAxes reads its related object.
		/// </summary>
		public AutoLabelItem(BatchTextDrawItem drawitem)
		{
			m_drawItem = drawitem;
			SetAxes();
		}
		internal void SetAxes()
		{
			// In the non-series branch m_viewXY keeps its previous value; it is also left
			// unchanged when the series has no X axis.
			if (m_drawItem.m_objectRelated is SeriesBaseXY)
			{
				SeriesBaseXY ser = m_drawItem.m_objectRelated as SeriesBaseXY;
				m_axisX = ser.m_axisX;
				m_axisY = ser.m_axisY;
				if (m_axisX != null)
				{
					// Null when the X axis owner is not a ViewXY.
					m_viewXY = m_axisX.m_owner as ViewXY;
				}
			}
			else
			{
				m_axisX = null;
				m_axisY = null;
			}
		}

		
		/// <summary>
		/// Check if two AutoLabelItems overlap (strict).
		/// </summary>
		/// <param name="autoLabelItem"></param>
		/// <returns></returns>
		internal bool Overlap(AutoLabelItem autoLabelItem)
		{
			// Titles are looked up for point-line, bar and polygon series, constant lines and
			// bands; any other related object leaves the title null.
			TitleBase t1 = null;
			TitleBase t2 = null;
			if (m_drawItem.m_objectRelated is PointLineSeriesBase)
				t1 = (m_drawItem.m_objectRelated as PointLineSeriesBase).m_title;
			else
				if (m_drawItem.m_objectRelated is BarSeries)
					t1 = (m_drawItem.m_objectRelated as BarSeries).m_title;
				else
					if (m_drawItem.m_objectRelated is PolygonSeries)
						t1 = (m_drawItem.m_objectRelated as PolygonSeries).m_title;
					else
						if (m_drawItem.m_objectRelated is ConstantLine)
							t1 = (m_drawItem.m_objectRelated as ConstantLine).m_title;
						else
							if (m_drawItem.m_objectRelated is Band)
								t1 = (m_drawItem.m_objectRelated as Band).m_title;

			if (autoLabelItem.m_drawItem.m_objectRelated is PointLineSeriesBase)
				t2 = (autoLabelItem.m_drawItem.m_objectRelated as PointLineSeriesBase).m_title;
			else
				if (autoLabelItem.m_drawItem.m_objectRelated is BarSeries)
					t2 = (autoLabelItem.m_drawItem.m_objectRelated as BarSeries).m_title;
				else
					if (autoLabelItem.m_drawItem.m_objectRelated is PolygonSeries)
						t2 = (autoLabelItem.m_drawItem.m_objectRelated as PolygonSeries).m_title;
					else
						if (autoLabelItem.m_drawItem.m_objectRelated is ConstantLine)
							t2 = (autoLabelItem.m_drawItem.m_objectRelated as ConstantLine).m_title;
						else
							if (autoLabelItem.m_drawItem.m_objectRelated is Band)
								t2 = (autoLabelItem.m_drawItem.m_objectRelated as Band).m_title;

		    // A label whose related object has no title is never reported as overlapping.
		    if (t2 == null || t1 == null)
				return false;
			// Each rectangle has the title's draw size centred on the label centre in pixels, e.g.
			// centre (100,50) with a 40x20 title gives a rectangle at (80,40) of size 40x20; the
			// int casts truncate fractional pixels.
			PointFloat point1 = new PointFloat();
			point1.X = m_axisX.ValueToCoord(m_locationCenterAsValue.X, true);
			point1.Y = m_axisY.ValueToCoordNonDPI(m_locationCenterAsValue.Y);
			System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle((int)(point1.X - t1.m_rectDraw.Width / 2), (int)(point1.Y - t1.m_rectDraw.Height / 2), t1.m_rectDraw.Width, t1.m_rectDraw.Height);
			PointFloat point2 = new PointFloat();
			point2.X = autoLabelItem.m_axisX.ValueToCoord(autoLabelItem.m_locationCenterAsValue.X, true);
			point2.Y = autoLabelItem.m_axisY.ValueToCoordNonDPI(autoLabelItem.m_locationCenterAsValue.Y);
			System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle((int)(point2.X - t2.m_rectDraw.Width / 2), (int)(point2.Y - t2.m_rectDraw.Height / 2), t2.m_rectDraw.Width, t2.m_rectDraw.Height);
			// Rectangles that only share an edge do not count as intersecting.
			return rect1.IntersectsWith(rect2);
		}


		internal void ResetAvailableLocations()
		{
			// Only the pixel array is cleared under the lock on this instance; the value array and
			// indices are reset outside it.
			lock(this)
			{
				m_aAvailableLocations = null;
			}

		    m_aAvailableLocationsAsValues = null;

			// locations...
			m_locationCenterAsValue = new PointDouble2D(0.0, 0.0);
			// The centre goes to (0,0) and the index to the first candidate, not back to NaN.
			m_iCenterIndex = 0;
			m_locationFormAsValues = new PointDouble2D(Double.NaN, Double.NaN);
		}


		internal PointFloat GetCenterAsDisplayCoords()
		{
			return new PointFloat(m_axisX.ValueToCoord(m_locationCenterAsValue.X, true), m_axisY.ValueToCoordNonDPI(m_locationCenterAsValue.Y));
		}

		internal PointFloat GetCenterAsDisplayCoords(int index)
		{
			// With no candidates, the method returns (MaxValue, MaxValue), a point far outside any
			// plot. Otherwise index must lie inside the value array.
			if (m_aAvailableLocationsAsValues == null)
				return new PointFloat(Single.MaxValue, Single.MaxValue);
			else
				return new PointFloat(m_axisX.ValueToCoord(m_aAvailableLocationsAsValues[index].X, true), m_axisY.ValueToCoordNonDPI(m_aAvailableLocationsAsValues[index].Y));
		}
	}
}
