// Written from its callers (the Smith series, view and data cursor).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Data point of a Smith series: the real and imaginary part of an impedance in ohms.
    /// </summary>
    [Serializable]
    [Description("Smith series point.")]
    public class SmithSeriesPoint
    {
        /// <summary>Real part (resistance).</summary>
        public double RealValue;

        /// <summary>Imaginary part (reactance).</summary>
        public double ImgValue;

        public SmithSeriesPoint()
        {
        }

        public SmithSeriesPoint(double realValue, double imgValue)
        {
            RealValue = realValue;
            ImgValue = imgValue;
        }

        // The data cursor's names of the two parts.
        internal double m_Real
        {
            get { return RealValue; }
        }

        internal double m_Img
        {
            get { return ImgValue; }
        }
    }
}
