namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series of X, Y points
    /// joined by a line.
    /// </summary>
    public class PointLineSeries
    {
        private SeriesPointCollection m_points = new SeriesPointCollection();

        public SeriesPointCollection Points
        {
            get { return m_points; }
            set { m_points = value ?? new SeriesPointCollection(); }
        }

        /// <summary>
        /// Whether the line between the points is drawn.
        /// </summary>
        public bool LineVisible { get; set; } = true;

        /// <summary>
        /// Removes every point.
        /// </summary>
        public void Clear()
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
}
