/*
 * A plain float width and height with no clamping, so negative sizes are kept as given. One
 * constructor copies the values out of a SizeFloatXY node.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Size, float format.
    /// </summary>
    [Serializable]
    [Description("Size, float format.")]
    public struct SizeFloat
    {
        /// <summary>
        /// Width.
        /// </summary>
        [Description("Width.")]
        public float Width;
        /// <summary>
        /// Height.
        /// </summary>
        [Description("Height.")]
        public float Height;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SizeFloat(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SizeFloat(SizeFloatXY size)
        {
            // Reads the node's fields directly, so the struct holds a copy; later changes to the
            // node do not reach it, and no notification is sent.
            Width = size.m_fWidth;
            Height = size.m_fHeight;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
