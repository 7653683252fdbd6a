/*
 * Turns a label's related series into axis references and uses those axes to convert the label's
 * axis-value location, and its mark locations, into pixel coordinates. The constructor calls
 * InternalOnParentSet, so m_axisX and m_axisY are resolved before the other methods dereference
 * them. Two labels overlap when pixel rectangles, centred on their converted locations and sized
 * by their series titles, intersect. InternalSetAutomatic clears the marks, resets the location
 * and sets m_shouldAddNextRender.
 */
namespace Arction.Wpf.Charting
{
    internal partial class PlacementAutomaticLabel
    {
        /// <summary>
        /// Axes are taken only when the related object is a SeriesBaseXY. m_chart is updated only
        /// when the X axis is non-null. In the else branch both axes are cleared, but m_chart keeps
        /// whatever value it had.
        /// </summary>
        internal void InternalOnParentSet()
        {
            if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                var series = m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY;
                m_axisX = series.AxisX;
                m_axisY = series.AxisY;
            
                if (m_axisX != null)
                {
                    m_chart = m_axisX.ParentView;
                }
            }
            else
            {
                m_axisX = null;
                m_axisY = null;
            }        
        }
        /// <summary>
        /// A title is looked up for each label from five series kinds: point-line, bar, polygon,
        /// constant line and band. Its m_sizeInPixels gives the width and height of the hit
        /// rectangle.
        /// </summary>
        internal bool InternalIntersectsWith(PlacementAutomaticLabel other)
        {
            //Make rectangles out of points and sizes, in pixel coordinates.
            Titles.TitleBase title = null;
            Titles.TitleBase otherTitle = null;
            if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase)
            {
                title = (m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase).m_title;
            }
            else if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.BarSeries)
            {
                title = (m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.BarSeries).m_title;
            }
            else if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PolygonSeries)
            {
                title = (m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PolygonSeries).m_title;
            }
            else if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.ConstantLine)
            {
                title = (m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.ConstantLine).m_title;
            }
            else if (m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.Band)
            {
                title = (m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.Band).m_title;
            }
            if (other.m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase)
            {
                otherTitle = (other.m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase).m_title;
            }
            else if (other.m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.BarSeries)
            {
                otherTitle = (other.m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.BarSeries).m_title;
            }
            else if (other.m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.PolygonSeries)
            {
                otherTitle = (other.m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PolygonSeries).m_title;
            }
            else if (other.m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.ConstantLine)
            {
                otherTitle = (other.m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.ConstantLine).m_title;
            }
            else if (other.m_textItem.m_objectRelated is Arction.Wpf.Charting.SeriesXY.Band)
            {
                otherTitle = (other.m_textItem.m_objectRelated as Arction.Wpf.Charting.SeriesXY.Band).m_title;
            }
            // If either related object is some other type, or has a null title, the labels are
            // reported as not overlapping without touching the axes.
            if (otherTitle == null || title == null)
            {
                return false;
            }

            // The rectangle is centred on the label. For example, a centre of (100, 50) with a
            // 40×20 title gives the rectangle x = 80, y = 40, 40 wide and 20 high. The int casts
            // drop the fractional part of the corner.
            PointFloat center;
            center.X = m_axisX.ValueToCoord(this.m_locationValue.X, true);
            center.Y = m_axisY.InternalAxisToCoord(this.m_locationValue.Y);
            var r1 = new Arction.RenderingDefinitions.RectangleRD((int)(center.X - title.m_sizeInPixels.Width / 2), (int)(center.Y - title.m_sizeInPixels.Height / 2), title.m_sizeInPixels.Width, title.m_sizeInPixels.Height);

            // The other label is converted through its own axes, so two labels on different axis
            // pairs are still compared in the same pixel space.
            PointFloat otherCenter;
            otherCenter.X = other.m_axisX.ValueToCoord(other.m_locationValue.X, true);
            otherCenter.Y = other.m_axisY.InternalAxisToCoord(other.m_locationValue.Y);
            var r2 = new Arction.RenderingDefinitions.RectangleRD((int)(otherCenter.X - otherTitle.m_sizeInPixels.Width / 2), (int)(otherCenter.Y - otherTitle.m_sizeInPixels.Height / 2), otherTitle.m_sizeInPixels.Width, otherTitle.m_sizeInPixels.Height);

            return r1.IntersectsWith(r2);
        }
        /// <summary>
        /// Set this label to automatic state where the positioning is handled by PowerCharts engine.
        /// </summary>
        internal void InternalSetAutomatic()
        {
            // Only the screen-space marks are cleared under the lock on this object.
            // m_markLocations and the location value are assigned outside it.
            lock (this)
            {
                //Set old location data to zero so next render won't be tricked to pixel level change or anything.
                m_markScreenLocations = null;
            }
            m_markLocations = null;
            // The location becomes (0, 0), not the NaN pair the fields start with.
            this.m_locationValue = new PointDouble2D(0, 0);
            //Update next time.
            m_shouldAddNextRender = 1;

        }
        /// <summary>
        /// Get position of this label in pixel coordinates.
        /// </summary>
        /// <returns></returns>
        internal RenderingDefinitions.PointFloat InternalGetPositionPixelCoords()
        {
            // Both axes are dereferenced without a null check. This needs InternalOnParentSet to
            // have found a series with axes.
            return new RenderingDefinitions.PointFloat(m_axisX.ValueToCoord(this.m_locationValue.X, true),
                m_axisY.InternalAxisToCoord(this.m_locationValue.Y));
        }
        /// <summary>
        /// Get mark position pixel coords for specific mark.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal RenderingDefinitions.PointFloat InternalGetMarkPositionPixelCoords(int index)
        {
            // With no marks, the method returns float.MaxValue in both coordinates instead of
            // throwing. Otherwise index must lie within m_markLocations, or the array access
            // throws IndexOutOfRangeException.
            if (this.m_markLocations == null)
            {
                return new RenderingDefinitions.PointFloat(float.MaxValue, float.MaxValue);
            }
            // X uses ValueToCoord with true and Y uses InternalAxisToCoord, the same pair of
            // conversions used for the label centre.
            return new RenderingDefinitions.PointFloat(m_axisX.ValueToCoord(this.m_markLocations[index].X, true),
                m_axisY.InternalAxisToCoord(this.m_markLocations[index].Y));
        }
    }
}
