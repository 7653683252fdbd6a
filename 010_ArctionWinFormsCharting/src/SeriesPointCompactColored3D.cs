// Written for this build from its callers (PointLineSeries3D's coloured compact points, their text import and
// export, the 3D view's point solving): no file of the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A compact 3D series point with a colour: position in single precision and the colour as an ARGB value.
    /// </summary>
    [Serializable]
    [Description("Compact 3D series point with color.")]
    public struct SeriesPointCompactColored3D
    {
        /// <summary>X value.</summary>
        public float X;

        /// <summary>Y value.</summary>
        public float Y;

        /// <summary>Z value.</summary>
        public float Z;

        /// <summary>Colour as an ARGB value.</summary>
        public int Color;

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SeriesPointCompactColored3D(float x, float y, float z, int color)
        {
            X = x;
            Y = y;
            Z = z;
            Color = color;
        }

        /// <summary>The position under the names the view reads it by.</summary>
        internal float m_fX
        {
            get { return X; }
        }

        internal float m_fY
        {
            get { return Y; }
        }

        internal float m_fZ
        {
            get { return Z; }
        }
    }
}
