using System;
using System.ComponentModel;
using System.Drawing;


namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Automatically positioned label item.
    /// </summary>
    [Description("Automatically positioned label item.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    class AutomaticLabelItem
    {
        #region fields
        /// <summary>
        /// Text draw item for automatically positioned label item.
        /// </summary>
        [NonSerialized]
        internal Arction.RenderingDefinitions.BatchTextDrawItem m_textDrawItem;
        /// <summary>
        /// Data position X in 3D scene coordinates. Required for accurate positioning during zooming, panning and rotation. This information is used also by automatic label positioning.
        /// </summary>
        internal PointDouble2D m_ptData3D = new PointDouble2D(double.NaN, double.NaN);
        /// <summary>
        /// Data position in panel coordinates. Required for accurate positioning during zooming, panning and rotation.
        /// </summary>
        internal PointDouble2D m_ptDataPanel = new PointDouble2D(double.NaN, double.NaN);
        /// <summary>
        /// Data points in 3d coordinates. Used for auto placement.
        /// </summary>
        internal PointDouble2D[] m_ptMultiDataPanel;
        /// <summary>
        /// One time stored data points in panel coordinates. 
        /// Required for caching. Renderer thread will cache coordinates and reuse them later, if autopositioned before all points are drawn.
        /// </summary>
        [NonSerialized]
        internal Arction.RenderingDefinitions.PointFloat[] m_arrMultiPtDrawData;
        /// <summary>
        /// Point count.
        /// </summary>
        internal int m_iPointCount;
        /// <summary>
        /// Index.
        /// </summary>
        internal int m_iIndex;
        /// <summary>
        /// Associated AxisX.
        /// </summary>
        internal Arction.Wpf.Charting.Axes.AxisX m_axisX;
        /// <summary>
        /// Associated AxisY.
        /// </summary>
        internal Arction.Wpf.Charting.Axes.AxisY m_axisY;
        /// <summary>
        /// Associated View.
        /// </summary>
        private Arction.Wpf.Charting.Views.ViewXY.ViewXY m_view;
        #endregion
        #region constructor
        /// <summary>
        /// Create instance of AutomaticLabelItem.
        /// </summary>
        /// <param name="draw"></param>
        public AutomaticLabelItem(Arction.RenderingDefinitions.BatchTextDrawItem draw)
        {
            // The axes are resolved once, when the item is created. Call UpdateAxes again if the
            // series changes its axes.
            this.m_textDrawItem = draw;
            this.UpdateAxes();

        }
        #endregion
        #region methods
        /// <summary>
        /// Update associated axis.
        /// </summary>
        internal void UpdateAxes()
        {
            // Only XY series supported now.
            if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                // Only SeriesBaseXY gets axes. For other objects both axes are null, and the
                // coordinate methods below would then throw.
                Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series = this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY;
                this.m_axisX = series.RelatedAxisX;
                this.m_axisY = series.RelatedAxisY;
                if (this.m_axisX!=null)
                {
                    // m_view is set only when the X axis is non-null. The else branch does not
                    // reset it, so it can keep an earlier view.
                    this.m_view = m_axisX.m_viewRelated;
                }
            }
            else
            {
                this.m_axisX = null;
                this.m_axisY = null;  // reset
            }
        }
        /// <summary>
        /// Returns true, if specified label item is too near this one.
        /// </summary>
        internal bool IntersectsLabelItem(AutomaticLabelItem pli)
        {
            Arction.Wpf.Charting.Titles.TitleBase titleRelated = null;
            Arction.Wpf.Charting.Titles.TitleBase titleSearched = null;
            if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase)
            {
                titleRelated = (this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase).m_title;
            }
            else if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.BarSeries)
            {
                titleRelated = (this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.BarSeries).m_title;
            }
            else if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PolygonSeries)
            {
                titleRelated = (this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PolygonSeries).m_title;
            }
            else if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.ConstantLine)
            {
                titleRelated = (this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.ConstantLine).m_title;
            }
            else if (this.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.Band)
            {
                titleRelated = (this.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.Band).m_title;
            }
            if (pli.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase)
            {
                titleSearched = (pli.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase).m_title;
            }
            else if (pli.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.BarSeries)
            {
                titleSearched = (pli.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.BarSeries).m_title;
            }
            else if (pli.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PolygonSeries)
            {
                titleSearched = (pli.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PolygonSeries).m_title;
            }
            else if (pli.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.ConstantLine)
            {
                titleSearched = (pli.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.ConstantLine).m_title;
            }
            else if (pli.m_textDrawItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.Band)
            {
                titleSearched = (pli.m_textDrawItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.Band).m_title;
            }
            // Throws null pointer exception at some racing rare occasions.
            if (titleRelated == null || titleSearched == null)
            {
                // If either title is missing, the pair is treated as not overlapping instead of
                // failing.
                return false;
            }
            // get rectangle of this label item
            PointFloat pt1;
            pt1.X = this.m_axisX.ValueToCoord(this.m_ptData3D.X, true);
            pt1.Y = this.m_axisY.ValueToCoordInternal(this.m_ptData3D.Y);
            // Each label box has the title's draw size and is centered on the data point mapped to
            // pixels. For a point at (200, 100) and a 40x20 title, the box is (180, 90, 40, 20).
            // Rectangles that only touch at an edge do not intersect.
            Rectangle rc1 = new Rectangle(
                (int)((pt1.X - titleRelated.m_rectDraw.Width / 2)),
                (int)((pt1.Y - titleRelated.m_rectDraw.Height / 2)),
                titleRelated.m_rectDraw.Width,
                titleRelated.m_rectDraw.Height);
            // get rectangle of searched label item
            PointFloat pt2;
            pt2.X = pli.m_axisX.ValueToCoord(pli.m_ptData3D.X, true);
            pt2.Y = pli.m_axisY.ValueToCoordInternal(pli.m_ptData3D.Y);
            Rectangle rc2 = new Rectangle(
                (int)((pt2.X - titleSearched.m_rectDraw.Width / 2)),
                (int)((pt2.Y - titleSearched.m_rectDraw.Height / 2)),
                titleSearched.m_rectDraw.Width,
                titleSearched.m_rectDraw.Height);
            return rc1.IntersectsWith(rc2);
        }

        /// <summary>
        /// Clears number of valid points for data draw.
        /// </summary>
        internal void Clear()
        {
            // Only the draw-data cache is cleared under the lock, because the renderer thread
            // reads it. The remaining fields are reset without the lock.
            lock (this)
            {
                m_arrMultiPtDrawData = null;
            }
            m_ptMultiDataPanel = null;
            // This resets the position to (0, 0), not to the NaN that marks an unset position at
            // construction.
            m_ptData3D = new PointDouble2D(0, 0);
            m_iPointCount = 0;
        }
        /// <summary>
        /// Coordinate of first specified point in pixel coordinates.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat GetCoordinateLocation()
        {
            return new Arction.RenderingDefinitions.PointFloat(
                this.m_axisX.ValueToCoord(this.m_ptData3D.X, true),
                this.m_axisY.ValueToCoordInternal(this.m_ptData3D.Y));
        }
        /// <summary>
        /// Coordinate of specified point in pixel coordinates. Returns arbitrary huge number, if not supported.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat GetCoordinateLocation(int iIndex)
        {
            // The float.MaxValue sentinel marks a missing multi-point array and keeps the result
            // far off screen. iIndex is not range-checked.
            if (this.m_ptMultiDataPanel == null)
            {
                return new Arction.RenderingDefinitions.PointFloat(float.MaxValue, float.MaxValue);
            }
            return new Arction.RenderingDefinitions.PointFloat(
                this.m_axisX.ValueToCoord(this.m_ptMultiDataPanel[iIndex].X, true),
                this.m_axisY.ValueToCoordInternal(this.m_ptMultiDataPanel[iIndex].Y));
        }
        #endregion
    }
}
