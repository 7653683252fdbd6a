using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Series point with error tolerance.
    /// </summary>
    [Serializable]
    [Description("Series point with error tolerance.")]
    public struct SeriesErrorPoint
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
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// X amount to x-axis negative direction.
        /// </summary>
        [Description("X amount to x-axis negative direction.")]
        public double ErrorXMinus;
        /// <summary>
        /// X amount to x-axis positive direction.
        /// </summary>
        [Description("X amount to x-axis positive direction.")]
        public double ErrorXPlus;
        /// <summary>
        /// Y amount to y-axis negative direction.
        /// </summary>
        [Description("Y amount to y-axis negative direction.")]
        public double ErrorYMinus;
        /// <summary>
        /// Y amount to y-axis positive direction.
        /// </summary>
        [Description("Y amount to y-axis positive direction.")]
        public double ErrorYPlus;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="errorXMinus">X amount to x-axis negative direction.</param>
        /// <param name="errorXPlus">X amount to x-axis positive direction.</param>
        /// <param name="errorYMinus">Y amount to y-axis negative direction.</param>
        /// <param name="errorYPlus">Y amount to y-axis positive direction.</param>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus)
        {
            // Error amounts are stored as given; nothing checks their sign or order.
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="errorXMinus">X amount to x-axis negative direction.</param>
        /// <param name="errorXPlus">X amount to x-axis positive direction.</param>
        /// <param name="errorYMinus">Y amount to y-axis negative direction.</param>
        /// <param name="errorYPlus">Y amount to y-axis positive direction.</param>
        /// <param name="tag">Tag assigned to this ErrorPoint.</param>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus, object tag)
        {
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = tag;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public SeriesErrorPoint(double x, double y)
        {
            X = x;
            Y = y;
            // With no error amounts given, all four are zero, so the point has no error extent.
            ErrorXMinus = 0.0;
            ErrorXPlus = 0.0;
            ErrorYMinus = 0.0;
            ErrorYPlus = 0.0;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="tag">Tag assigned to this ErrorPoint.</param>
        public SeriesErrorPoint(double x, double y, object tag)
        {
            X = x;
            Y = y;
            ErrorXMinus = 0.0;
            ErrorXPlus = 0.0;
            ErrorYMinus = 0.0;
            ErrorYPlus = 0.0;
            Tag = tag;
        }

        /// <summary>
        /// Returns an empty string, so the designer shows no summary text.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
