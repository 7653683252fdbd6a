using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Polar series point.
    /// </summary>
    [Serializable]
    [Description("Polar series point.")]
    public struct PolarSeriesPoint
    {
        /// <summary>
        /// Angle (degrees).
        /// </summary>
        [Description("Angle (degrees).")]
        public double Angle;
        /// <summary>
        /// Amplitude.
        /// </summary>
        [Description("Amplitude.")]
        public double Amplitude;
        /// <summary>
        /// Value, by which the point is coloured when the series is paletted by value (written for this build from
        /// the polar series' drawing).
        /// </summary>
        [Description("Value for the value palette.")]
        public double Value;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PolarSeriesPoint(double angle, double amplitude)
        {
            // Angle is in degrees and is not wrapped, so 370 stays 370.
            Angle = angle;
            Amplitude = amplitude;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PolarSeriesPoint(double angle, double amplitude, object tag)
        {
            Angle = angle;
            Amplitude = amplitude;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
