using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Intensity series XY data point.
    /// </summary>
    [Serializable]
    [Description("Intensity series XY data point.")]
    public struct IntensityPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;
        
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public double Y;

        /// <summary>
        /// Value.
        /// </summary>
        [Description("Value.")]
        public double Value;

        /// <summary>
        /// Color.
        /// </summary>
        [Description("Color.")]
        public System.Drawing.Color Color;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityPoint"/> struct.
        /// </summary>
        public IntensityPoint(double x, double y, double value, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            Value = value;
            // Colour is stored unpacked as a Color, unlike SeriesPoint, which packs it into an
            // int.
            Color = color;
            Tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityPoint"/> struct.
        /// </summary>
        public IntensityPoint(double x, double y, double value, System.Drawing.Color color, object tag)
        {
            X = x;
            Y = y;
            Value = value;
            Color = color;
            Tag = tag;
        }

        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string.
            return "";
        }
    }
}
