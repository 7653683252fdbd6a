using System;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series of X, Y points
    /// joined by a line. Its points are in m_points (m_pointsType 0), or with error values in m_pointsWithErrors.
    /// </summary>
    [Serializable]
    public class PointLineSeries : PointLineSeriesBase
    {
        internal SeriesPointCollection m_points = new SeriesPointCollection();
        internal SeriesErrorPoint[] m_pointsWithErrors = new SeriesErrorPoint[0];
        internal int m_pointsType;
        internal bool m_bLineVisible = true;

        public PointLineSeries()
        {
            m_points.m_owner = this;
        }

        public SeriesPointCollection Points
        {
            get { return m_points; }
            set
            {
                m_points = value ?? new SeriesPointCollection();
                m_points.m_owner = this;
                InvalidateData();
            }
        }

        /// <summary>
        /// Whether the line between the points is drawn.
        /// </summary>
        public bool LineVisible
        {
            get { return m_bLineVisible; }
            set { m_bLineVisible = value; }
        }

        internal override int DJB
        {
            get { return m_pointsType == 0 ? m_points.Count : m_pointsWithErrors.Length; }
        }

        internal override double UGC(int index)
        {
            return m_pointsType == 0 ? m_points[index].X : m_pointsWithErrors[index].X;
        }

        internal override double YValue(int index)
        {
            return m_pointsType == 0 ? m_points[index].Y : m_pointsWithErrors[index].Y;
        }

        /// <summary>
        /// Removes every point.
        /// </summary>
        public override void Clear()
        {
            m_points.Clear();
        }

        /// <summary>
        /// Removes the points at the start of the series whose X is less than x; the points are taken to be in
        /// ascending X order, so the first point at or past x and all after it stay.
        /// </summary>
        public void DeletePointsBeforeX(double x)
        {
            int count = 0;
            while (count < m_points.Count && m_points[count].X < x)
                count++;
            m_points.RemoveRange(0, count);
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point of a point-line series
    /// with error values.
    /// </summary>
    [Serializable]
    public struct SeriesErrorPoint
    {
        public double X;
        public double Y;
    }
}
