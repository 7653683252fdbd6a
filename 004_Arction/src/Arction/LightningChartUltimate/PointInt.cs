using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Point, Integer format.
    /// </summary>
    [Serializable]
    [Description("Point, Integer format.")]
    public struct PointInt
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public int X;
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public int Y;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointInt(int x, int y)
        {
            // Stored as given.
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
