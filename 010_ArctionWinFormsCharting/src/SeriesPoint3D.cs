// Written for this build from its callers (PointLineSeries3D's points, their text import and export, the 3D view's
// point solving): no file of the tree declares it.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A 3D series point: position, colour, size factor and a user object.
    /// </summary>
    [Serializable]
    [Description("3D series point.")]
    public struct SeriesPoint3D
    {
        /// <summary>The point itself under the names the 3D view's conversion reads its position by.</summary>
        internal SeriesPoint3D m_seriesPoint { get { return this; } }
        internal SeriesPoint3D m_SeriesPoint3D { get { return this; } }
        internal double m_fX { get { return X; } }
        internal double m_fY { get { return Y; } }
        internal double m_fPositionZ { get { return Z; } }

        /// <summary>Column headers of the point text files (position, colour, size).</summary>
        internal static string m_strHeaderPoint = "Point";
        internal static string m_strHeaderColor = "Color";
        internal static string m_strHeaderSize = "Size";

        /// <summary>X value.</summary>
        public double X;

        /// <summary>Y value.</summary>
        public double Y;

        /// <summary>Z value.</summary>
        public double Z;

        /// <summary>Point colour.</summary>
        public Color Color;

        /// <summary>Size factor of the point (1 keeps the series' point size).</summary>
        public float SizeFactor;

        /// <summary>User object.</summary>
        public object Tag;

        /// <summary>
        /// Creates a point with the default colour (white) and size factor 1.
        /// </summary>
        public SeriesPoint3D(double x, double y, double z)
            : this(x, y, z, Color.White, 1f, null)
        {
        }

        /// <summary>
        /// Creates a point with size factor 1.
        /// </summary>
        public SeriesPoint3D(double x, double y, double z, Color color)
            : this(x, y, z, color, 1f, null)
        {
        }

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SeriesPoint3D(double x, double y, double z, Color color, float sizeFactor)
            : this(x, y, z, color, sizeFactor, null)
        {
        }

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SeriesPoint3D(double x, double y, double z, Color color, float sizeFactor, object tag)
        {
            X = x;
            Y = y;
            Z = z;
            Color = color;
            SizeFactor = sizeFactor;
            Tag = tag;
        }
    }
}
