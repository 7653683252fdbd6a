using System;

namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): what the X and Y axes of an
    /// XY view share, their range, direction and scale. A logarithmic axis maps the logarithm of its values
    /// (m_dMinVal, m_dMaxVal are its range's logarithms).
    /// </summary>
    [Serializable]
    public abstract class AxisXYBase : AxisBase
    {
        internal Views.ViewXY.ViewXY m_view;
        internal double m_dMinimum = 0;
        internal double m_dMaximum = 10;
        internal double m_dMinVal;
        internal double m_dMaxVal = 1;
        internal bool m_bReversed;
        internal bool m_bVisible = true;
        internal bool m_bZoomingEnabled = true;
        internal ScaleType m_scaleType = ScaleType.Linear;
        internal double m_dLogBase = 10;

        /// <summary>
        /// The range a zoom is about to give the axis.
        /// </summary>
        internal double NewMinimum;
        internal double NewMaximum;

        protected AxisXYBase(Views.ViewXY.ViewXY view)
            : base(view)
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

        public bool Reversed
        {
            get { return m_bReversed; }
        }

        public ScaleType ScaleType
        {
            get { return m_scaleType; }
        }

        public void SetRange(double minimum, double maximum)
        {
            m_dMinimum = minimum;
            m_dMaximum = maximum;
            if (m_scaleType == ScaleType.Logarithmic)
            {
                m_dMinVal = ToLogarithmic(minimum);
                m_dMaxVal = ToLogarithmic(maximum);
            }
        }

        /// <summary>
        /// The value's logarithm in the axis' base; NaN for a value that is not positive.
        /// </summary>
        internal double ToLogarithmic(double value)
        {
            if (value <= 0)
                return double.NaN;
            return Math.Log(value) / Math.Log(m_dLogBase);
        }

        /// <summary>
        /// Where value lies between the ends of the range, from 0 at the minimum to 1 at the maximum (on the
        /// logarithms for a logarithmic axis).
        /// </summary>
        internal double RangeFraction(double value, double minimum, double maximum)
        {
            if (m_scaleType == ScaleType.Logarithmic)
            {
                double logMin = ToLogarithmic(minimum);
                return (ToLogarithmic(value) - logMin) / (ToLogarithmic(maximum) - logMin);
            }
            return (value - minimum) / (maximum - minimum);
        }

        /// <summary>
        /// The value at fraction of the range (the inverse of RangeFraction).
        /// </summary>
        internal double RangeValue(double fraction, double minimum, double maximum)
        {
            if (m_scaleType == ScaleType.Logarithmic)
            {
                double logMin = ToLogarithmic(minimum);
                return Math.Pow(m_dLogBase, logMin + fraction * (ToLogarithmic(maximum) - logMin));
            }
            return minimum + fraction * (maximum - minimum);
        }
    }
}
