using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Size, float format.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Size, float format.")]
    public struct SizeFloat
    {
        /// <summary>
        /// Width.
        /// </summary>
        [System.ComponentModel.Description("Width.")]
        public float Width;

        /// <summary>
        /// Height.
        /// </summary>
        [System.ComponentModel.Description("Height.")]
        public float Height;

        /// <summary>
        /// SizeFloat object constructor.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public SizeFloat(float width, float height)
        {
            // Stores the width and height as given. Negative sizes are not rejected.
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// SizeFloat object constructor.
        /// </summary>
        /// <param name="size">Size</param>
        public SizeFloat(SizeFloatXY size)
        {
            // Copies the fields from the SizeFloatXY type, so the two size types can be converted
            // into each other.
            this.Width = size.m_fWidth;
            this.Height = size.m_fHeight;
        }

        /// <summary>
        /// The rendering definitions' size of the same two values.
        /// </summary>
        public static implicit operator Arction.RenderingDefinitions.SizeFloat(SizeFloat size)
        {
            return new Arction.RenderingDefinitions.SizeFloat(size.Width, size.Height);
        }

        /// <summary>
        /// The chart size of a rendering definitions' size.
        /// </summary>
        public static implicit operator SizeFloat(Arction.RenderingDefinitions.SizeFloat size)
        {
            return new SizeFloat(size.Width, size.Height);
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
