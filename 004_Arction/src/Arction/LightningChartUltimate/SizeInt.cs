using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Size, int format.
    /// </summary>
    [Serializable]
    [Description("Size, int format.")]
    public struct SizeInt
    {
        /// <summary>
        /// Width.
        /// </summary>
        [Description("Width.")]
        public int Width;
        /// <summary>
        /// Height.
        /// </summary>
        [Description("Height.")]
        public int Height;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SizeInt(int width, int height)
        {
            // Stored unclamped, so negative sizes are allowed here.
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
