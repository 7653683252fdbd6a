using System;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Size, int format.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Size, int format.")]
    public struct SizeInt
    {
        /// <summary>
        /// Width.
        /// </summary>
        [System.ComponentModel.Description("Width.")]
        public int Width;

        /// <summary>
        /// Height.
        /// </summary>
        [System.ComponentModel.Description("Height.")]
        public int Height;

        /// <summary>
        /// SizeInt object constructor.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public SizeInt(int width, int height)
        {
            // Stores the width and height as given.
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
