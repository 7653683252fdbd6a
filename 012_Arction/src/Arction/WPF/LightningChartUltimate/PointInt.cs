using System;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Point, Integer format.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Point, Integer format.")]
    public struct PointInt
    {
        /// <summary>
        /// X value.
        /// </summary>
        [System.ComponentModel.Description("X value.")]
        public int X;
        /// <summary>
        /// Y value.
        /// </summary>
        [System.ComponentModel.Description("Y value.")]
        public int Y;

        /// <summary>
        /// PointInt object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        public PointInt(int x, int y)
        {
            // Stores the coordinates as given.
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Always returns an empty string, whatever X and Y are.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
