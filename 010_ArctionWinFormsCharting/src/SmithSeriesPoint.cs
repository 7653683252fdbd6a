// Written for this build from its callers (the Smith series' points and the Smith view's data bounds): no file of
// the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A Smith series point: the real and imaginary parts of an impedance and a user object.
    /// </summary>
    [Serializable]
    [Description("Smith series point.")]
    public struct SmithSeriesPoint : IPointSmith
    {
        private double m_dReal;
        private double m_dImg;

        /// <summary>Real part.</summary>
        public double RealValue
        {
            get { return m_dReal; }
            set { m_dReal = value; }
        }

        /// <summary>Imaginary part.</summary>
        public double ImgValue
        {
            get { return m_dImg; }
            set { m_dImg = value; }
        }

        /// <summary>User object.</summary>
        public object Tag;

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SmithSeriesPoint(double realValue, double imgValue)
            : this(realValue, imgValue, null)
        {
        }

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SmithSeriesPoint(double realValue, double imgValue, object tag)
        {
            m_dReal = realValue;
            m_dImg = imgValue;
            Tag = tag;
        }
    }
}
