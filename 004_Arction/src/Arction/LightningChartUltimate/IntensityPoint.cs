using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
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
        [Description("Y value")]
        public double Y;
        /// <summary>
        /// Value.
        /// </summary>
        [Description("Value")]
        public double Value;
        /// <summary>
        /// Color.
        /// </summary>
        [Description("Color.")]
        public Color Color;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntensityPoint(double x, double y, double value, Color color)
        {
            // Value and Color are stored separately, as given.
            X = x;
            Y = y;
            Value = value;
            Color = color;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntensityPoint(double x, double y, double value, Color color, object tag)
        {
            // Tag is kept with the point as given.
            X = x;
            Y = y;
            Value = value;
            Color = color;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
