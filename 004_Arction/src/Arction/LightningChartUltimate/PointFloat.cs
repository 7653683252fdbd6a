using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Point, float format.
    /// </summary>
    [Serializable]
    [Description("Point, float format.")]
    public struct PointFloat
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public float X;
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public float Y;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointFloat(float x, float y)
        {
            // No checks are made; any float is accepted.
            X = x;
            Y = y;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointFloat(PointFloatXY point)
        {
            // Copies the field values, so later changes to the source point do not reach this
            // struct.
            X = point.m_fX;
            Y = point.m_fY;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
