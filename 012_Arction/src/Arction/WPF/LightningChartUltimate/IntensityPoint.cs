using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Intensity series XY data point.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Intensity series XY data point.")]
    public struct IntensityPoint 
    {
        /// <summary>
        /// X value.
        /// </summary>
        [System.ComponentModel.Description("X value.")]
        public double X;
        /// <summary>
        /// Y value
        /// </summary>
        [System.ComponentModel.Description("Y value")]
        public double Y;
        /// <summary>
        /// Value
        /// </summary>
        [System.ComponentModel.Description("Value")]
        public double Value;

        // The XY view's name of the value it hands to the rendering points.
        internal float YInd
        {
            get { return (float)Value; }
        }
        /// <summary>
        /// Color.
        /// </summary>
        [System.ComponentModel.Description("Color.")]
        public System.Windows.Media.Color Color;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// IntensityPoint object constructor.
        /// </summary>
        /// <param name="x">X-value</param>
        /// <param name="y">Y-value</param>
        /// <param name="value">Value.</param>
        /// <param name="color">Color</param>
        public IntensityPoint(double x, double y, double value, System.Windows.Media.Color color)
        {
            // A struct constructor has to assign every field, so Tag is set to null explicitly.
            this.X = x;
            this.Y = y;
            this.Value = value;
            this.Color = color;
            this.Tag = null;
        }
        /// <summary>
        /// IntensityPoint object constructor.
        /// </summary>
        /// <param name="x">X-value</param>
        /// <param name="y">Y-value</param>
        /// <param name="value">Value.</param>
        /// <param name="color">Color</param>
        /// <param name="tag">User-defined tag.</param>
        public IntensityPoint(double x, double y, double value, System.Windows.Media.Color color, object tag)
        {
            // The color is stored as given, and its alpha is not checked.
            this.X = x;
            this.Y = y;
            this.Value = value;
            this.Color = color;
            this.Tag = tag;
        }
        
        /// <summary>
        /// Always returns an empty string for every point.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
