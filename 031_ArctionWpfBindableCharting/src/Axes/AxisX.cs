namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the X axis of an XY view. It
    /// maps values of its range to horizontal coordinates of the view's graph area and back, and scrolls the range
    /// to its ScrollPosition.
    /// </summary>
    public class AxisX
    {
        internal Views.ViewXY.ViewXY m_view;
        internal double m_dMinimum = 0;
        internal double m_dMaximum = 10;
        internal bool m_bReversed;
        internal double m_dScrollPos;
        // 045 sets no scroll mode and moves its X axis through ScrollPosition alone.
        internal XAxisScrollMode m_enumScrollMode = XAxisScrollMode.Scrolling;

        public AxisX(Views.ViewXY.ViewXY view)
        {
            m_view = view;
        }

        public double Minimum
        {
            get { return m_dMinimum; }
        }

        public double Maximum
        {
            get { return m_dMaximum; }
        }

        public XAxisScrollMode ScrollMode
        {
            get { return m_enumScrollMode; }
            set { m_enumScrollMode = value; }
        }

        /// <summary>
        /// The newest X value shown. In Scrolling mode the range moves to end here, keeping its width; in None the
        /// position is only kept.
        /// </summary>
        public double ScrollPosition
        {
            get { return m_dScrollPos; }
            set
            {
                m_dScrollPos = value;
                if (m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    double dRange = m_dMaximum - m_dMinimum;
                    SetRange(value - dRange, value);
                }
            }
        }

        public void SetRange(double minimum, double maximum)
        {
            m_dMinimum = minimum;
            m_dMaximum = maximum;
        }

        /// <summary>
        /// The horizontal coordinate of value in the view's graph area; a reversed axis runs from right to left.
        /// The chart lays its graph area out in device-independent units, so useDIP gives the same coordinate either
        /// way.
        /// </summary>
        public float ValueToCoord(double value, bool useDIP)
        {
            System.Drawing.Rectangle area = m_view.GraphAreaRect;
            double fraction = (value - m_dMinimum) / (m_dMaximum - m_dMinimum);
            if (m_bReversed)
                fraction = 1 - fraction;
            return (float)(area.Left + fraction * area.Width);
        }

        /// <summary>
        /// The value at horizontal coordinate coord of the view's graph area (the inverse of ValueToCoord).
        /// </summary>
        public void CoordToValue(float coord, out double value, bool useDIP)
        {
            System.Drawing.Rectangle area = m_view.GraphAreaRect;
            double fraction = (coord - area.Left) / (double)area.Width;
            if (m_bReversed)
                fraction = 1 - fraction;
            value = m_dMinimum + fraction * (m_dMaximum - m_dMinimum);
        }
    }
}
