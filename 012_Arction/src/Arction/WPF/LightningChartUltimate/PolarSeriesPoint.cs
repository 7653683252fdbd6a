using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Polar series point.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Polar series point.")]
    public struct PolarSeriesPoint
    {
        /// <summary>
        /// Angle (degrees).
        /// </summary>
        [System.ComponentModel.Description("Angle (degrees).")]
        public double Angle;
        /// <summary>
        /// Amplitude.
        /// </summary>
        [System.ComponentModel.Description("Amplitude.")]
        public double Amplitude;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// PolarSeriesPoint object constructor.
        /// </summary>
        /// <param name="angle">Angle</param>
        /// <param name="amplitude">Amplitude</param>
        public PolarSeriesPoint(double angle, double amplitude)
        {
            // The angle is stored as given and is not normalized. For example, 370 degrees stays
            // 370.
            this.Angle = angle;
            this.Amplitude = amplitude;
            this.Tag = null;
        }
        /// <summary>
        /// PolarSeriesPoint object constructor.
        /// </summary>
        /// <param name="angle">Angle</param>
        /// <param name="amplitude">Amplitude</param>
        /// <param name="tag">User-defined tag</param>
        public PolarSeriesPoint(double angle, double amplitude, object tag)
        {
            // The tag is kept by reference, and the angle is not normalized.
            this.Angle = angle;
            this.Amplitude = amplitude;
            this.Tag = tag;
        }

        /// <summary>
        /// Always returns an empty string, whatever the angle or amplitude is.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
