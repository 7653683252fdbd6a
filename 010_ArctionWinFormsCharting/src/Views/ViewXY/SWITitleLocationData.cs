// Written for this build from its callers (the automatic title placement, AutoLabelLocator): a title to be placed,
// its candidate places in pixels (m_listPointCoords) and in axis values (m_listPointCoordsFValue, parallel to the
// pixels), the candidate in use and the axes of the labelled item.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    internal class SWITitleLocationData
    {
        internal SWINonMovableRectangleData m_source;
        internal PointFloat[] m_listPointCoords;
        internal PointDouble2D[] m_listPointCoordsFValue;
        /// <summary>The candidate in use, in axis values.</summary>
        internal PointDouble2D m_pointCoords;
        /// <summary>The title's place in axis values kept over recalculations (NaN when none).</summary>
        internal PointDouble2D m_pointFValueCoords = new PointDouble2D(double.NaN, double.NaN);
        internal int m_iIndexCandidateForTitlePos = -1;
        internal AxisX m_axisX;
        internal AxisY m_axisY;

        internal SWITitleLocationData(SWINonMovableRectangleData source)
        {
            m_source = source;
            ResolveAxes();
        }

        /// <summary>The centre of the title at the candidate in use, or at the item's centre without one.</summary>
        internal PointFloat GetItemPosition()
        {
            return GetItemPosition(m_iIndexCandidateForTitlePos);
        }

        internal PointFloat GetItemPosition(int index)
        {
            PointFloat[] points = m_listPointCoords;
            if (points != null && 0 <= index && index < points.Length)
                return points[index];
            return m_source.m_pointCenterCoords;
        }

        /// <summary>Drops the candidates and the kept place, so that they are found again.</summary>
        internal void ResetTitleLocationCalculation()
        {
            lock (this)
            {
                m_listPointCoords = null;
                m_listPointCoordsFValue = null;
            }
            m_iIndexCandidateForTitlePos = -1;
            m_pointFValueCoords = new PointDouble2D(double.NaN, double.NaN);
        }

        /// <summary>True when the other title's rectangle at its place overlaps this one's.</summary>
        internal bool ItemOverLappsWithThis(SWITitleLocationData other)
        {
            return GetRectangle().IntersectsWith(other.GetRectangle());
        }

        private RectangleF GetRectangle()
        {
            PointFloat position = GetItemPosition();
            SizeF size = m_source.m_size;
            return new RectangleF(position.X - size.Width / 2f, position.Y - size.Height / 2f, size.Width, size.Height);
        }

        /// <summary>The axes of the labelled series.</summary>
        internal void ResolveAxes()
        {
            SeriesBaseXY series = m_source != null ? m_source.m_item as SeriesBaseXY : null;
            if (series == null)
                return;
            m_axisX = series.AssignedAxisX;
            m_axisY = series.AssignedAxisY;
        }
    }
}
