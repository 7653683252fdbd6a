using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Fast, compact series point.
    /// </summary>
    [Serializable]
    [Description("Fast, compact series point.")]
    public struct SeriesPoint : IColorArgbPoint, IColoredPoint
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
        /// Packed ARGB colour; 0 when no colour is given or for default(SeriesPoint).
        /// </summary>
        private int m_iColor;


        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPoint"/> struct.
        /// </summary>
        public SeriesPoint(double x, double y)
        {
            X = x;
            Y = y;
            m_iColor = 0;
            Tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPoint"/> struct.
        /// </summary>
        public SeriesPoint(double x, double y, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            m_iColor = color.ToArgb();
            Tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPoint"/> struct.
        /// </summary>
        public SeriesPoint(double x, double y, object tag)
        {
            X = x;
            Y = y;
            m_iColor = 0;
            Tag = tag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPoint"/> struct.
        /// </summary>
        public SeriesPoint(double x, double y, object tag, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            m_iColor = color.ToArgb();
            Tag = tag;
        }

        /// <summary>
        /// Get/set color.
        /// </summary>
        public System.Drawing.Color PointColor
        {
            get
            {
                // Converts the packed int back to a Color; setting it stores value.ToArgb().
                return ExtensionsClass.IntToColor(m_iColor);
            }
            set
            {
                m_iColor = value.ToArgb();
            }
        }

        /// <summary>
        /// Exposes the packed int directly to renderers.
        /// </summary>
        int IColorArgbPoint.ColorArgb { get { return m_iColor; } }

        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string.
            return "";
        }
    }
}
