/*
 * Keeps a positioned label's anchor point, stored in axis values, together with the X and Y axes
 * of the label's anchor series, and maps those values to screen coordinates when asked. The
 * constructor looks up the axes from the owner's anchor series. Every coordinate method and the
 * overlap test then convert values through those cached axes, so the cache must be resolved again
 * whenever the anchor series or its axes change. The overlap test takes each label's series title,
 * centres the title's draw rectangle on the label's mapped point, and checks whether the two
 * rectangles meet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Converters;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xml.Serialization;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Geometries;
using Arction.Utility.Validation;
using Arction.Utility.ObjectModel;
using Arction.WPF.LightningChartUltimate.Playback;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.PaletteUtils;

namespace Arction.WPF.LightningChartUltimate.Axes
{
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Automatically positioned label item.")]
    internal class AxisPositionedLabel
    {
        /// <summary>
        /// The label this item belongs to. Its anchor series decides which axes are cached and
        /// which title the overlap test uses.
        /// </summary>
        internal PositionedLabel m_owner;

        /// <summary>
        /// Anchor point in axis values, with both parts NaN until it is set. GetPointCoord() and
        /// the overlap test map it through the cached axes.
        /// </summary>
        internal PointDouble2D m_pointValue = new PointDouble2D(Double.NaN, Double.NaN);

        internal int m_iAnchorPointSerieIndex;

        /// <summary>
        /// Optional list of points in axis values. GetPointCoord(int) maps one entry, and returns a
        /// float.MaxValue pair while this is null.
        /// </summary>
        internal PointDouble2D[] m_pointsValue;
        /// <summary>
        /// Screen coordinate cache. FreeCoords clears it inside lock(this).
        /// </summary>
        internal PointFloat [] m_cachedPointsCoord;
        internal int m_iCachedPointsCount;

        internal PointDouble2D m_pointValueReference = new PointDouble2D(Double.NaN, Double.NaN);

        //Cached axes and view
        internal Axes.AxisX m_axisCachedAxisX;
        internal Axes.AxisY m_axisCachedAxisY;
        /// <summary>
        /// View that owns the cached X axis. It is left as it was, not set to null, when the anchor
        /// is not an XY series.
        /// </summary>
        private Views.ViewXY.ViewXY m_cachedViewXY;

        /// <summary>
        /// Resolves the axes at once, so owner must not be null and its anchor series should
        /// already be assigned.
        /// </summary>
        public AxisPositionedLabel(PositionedLabel owner)
        {
            m_owner = owner;
            ResolveCachedReferencesForPositionedLabel();
        }

        /// <summary>
        /// When the anchor is an XY series, reads its X and Y axes and takes the view from the X
        /// axis owner. Any other anchor, including null, clears both axes, so the coordinate
        /// methods need an XY anchor before they are used.
        /// </summary>
        internal void ResolveCachedReferencesForPositionedLabel()
        {
            if (m_owner.m_oAnchorSeries is SeriesBaseXY)
            {
                SeriesBaseXY series = m_owner.m_oAnchorSeries as SeriesBaseXY;
                this.m_axisCachedAxisX = series.m_axisX;
                this.m_axisCachedAxisY = series.m_axisY;
                if (this.m_axisCachedAxisX != null)
                {
                    // The as-cast yields null when the X axis belongs to some other kind of owner.
                    this.m_cachedViewXY = this.m_axisCachedAxisX.m_owner as Views.ViewXY.ViewXY;
                }
            }
            else
            {
                this.m_axisCachedAxisX = null;
                this.m_axisCachedAxisY = null;
            }
        }


        /// <summary>
        /// Returns true when the title boxes of two labels overlap on screen. Example: a 40x20
        /// title at mapped point (100, 50) gives the box (80, 40, 40, 20). A second 40x20 title at
        /// (110, 55) gives (90, 45, 40, 20), so the two boxes intersect.
        /// </summary>
        internal bool DoesGraphObjectTitleIntersect(AxisPositionedLabel comparePosLabel)
        {
            // The title is taken only from the five series kinds checked below. Any other anchor
            // leaves it null.
            Titles.TitleBase titleForThis = null;
            if (this.m_owner.m_oAnchorSeries is SeriesXY.PointLineSeriesBase)
            {
                titleForThis = (this.m_owner.m_oAnchorSeries as PointLineSeriesBase).m_title;
            }
            else if (this.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries)
            {
                titleForThis = (this.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries).m_title;
            }
            else if (this.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries)
            {
                titleForThis = (this.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries).m_title;
            }
            else if (this.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.ConstantLine)
            {
                titleForThis = (this.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.ConstantLine).m_title;
            }
            else if (this.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.Band)
            {
                titleForThis = (this.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.Band).m_title;
            }

            Titles.TitleBase titleForCompare = null;
            if (comparePosLabel.m_owner.m_oAnchorSeries is SeriesXY.PointLineSeriesBase)
            {
                titleForCompare = (comparePosLabel.m_owner.m_oAnchorSeries as PointLineSeriesBase).m_title;
            }
            else if (comparePosLabel.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries)
            {
                titleForCompare = (comparePosLabel.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries).m_title;
            }
            else if (comparePosLabel.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries)
            {
                titleForCompare = (comparePosLabel.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries).m_title;
            }
            else if (comparePosLabel.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.ConstantLine)
            {
                titleForCompare = (comparePosLabel.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.ConstantLine).m_title;
            }
            else if (comparePosLabel.m_owner.m_oAnchorSeries is Arction.WPF.LightningChartUltimate.SeriesXY.Band)
            {
                titleForCompare = (comparePosLabel.m_owner.m_oAnchorSeries as Arction.WPF.LightningChartUltimate.SeriesXY.Band).m_title;
            }

            // Both labels need a title, or there is no box to compare and no overlap is reported.
            if (titleForCompare == null || titleForThis == null)
            {
                return false;
            }

            PointFloat pointCoord;
            pointCoord.X = m_axisCachedAxisX.ValueToCoord(this.m_pointValue.X);
            pointCoord.Y = m_axisCachedAxisY.ValueToCoord(this.m_pointValue.Y);

            // Centres the title box on the point. The halves use integer division and the
            // float-to-int cast truncates, so an odd width or height shifts the box by up to a
            // pixel.
            System.Drawing.Rectangle thisRect = new System.Drawing.Rectangle(
                (int)(pointCoord.X - titleForThis.m_rectDraw.Width / 2),
                (int)(pointCoord.Y - titleForThis.m_rectDraw.Height / 2),
                titleForThis.m_rectDraw.Width,
                titleForThis.m_rectDraw.Height);


            PointFloat pointCoordCompare;
            pointCoordCompare.X = comparePosLabel.m_axisCachedAxisX.ValueToCoord(comparePosLabel.m_pointValue.X);
            pointCoordCompare.Y = comparePosLabel.m_axisCachedAxisY.ValueToCoord(comparePosLabel.m_pointValue.Y);

            System.Drawing.Rectangle compareRect = new System.Drawing.Rectangle(
                (int)(pointCoordCompare.X - titleForCompare.m_rectDraw.Width / 2),
                (int)(pointCoordCompare.Y - titleForCompare.m_rectDraw.Height / 2),
                titleForCompare.m_rectDraw.Width,
                titleForCompare.m_rectDraw.Height);

            // Boxes that only share an edge do not count as intersecting.
            return thisRect.IntersectsWith(compareRect);
        }

        /// <summary>
        /// Drops the cached and stored points, and resets the anchor point to (0, 0) and the index
        /// to 0. Only the coordinate cache is cleared under the lock; the other fields are reset
        /// outside it.
        /// </summary>
        internal void FreeCoords()
        {
            lock (this)
            {
                //Free cached points
                m_cachedPointsCoord = null;
            }

            m_pointsValue = null;
            m_pointValue = new PointDouble2D(0, 0);
            m_iAnchorPointSerieIndex = 0;
        }


        internal PointFloat GetPointCoord()
        {
            // Needs both cached axes to be set, and maps the single anchor point rather than an
            // entry of the point list.
            return new PointFloat(this.m_axisCachedAxisX.ValueToCoord(this.m_pointValue.X), this.m_axisCachedAxisY.ValueToCoord(m_pointValue.Y));
        }

        internal PointFloat GetPointCoord(int index)
        {
            // Without a point list there is nothing to map, so a float.MaxValue pair is returned
            // in place of a coordinate.
            if (this.m_pointsValue == null)
            {
                return new PointFloat(float.MaxValue, float.MaxValue);
            }
            // index is not range-checked here and must lie within m_pointsValue.
            return new PointFloat(m_axisCachedAxisX.ValueToCoord(this.m_pointsValue[index].X), m_axisCachedAxisY.ValueToCoord(this.m_pointsValue[index].Y));
        }
    }

}
