// Written for this build from its callers (PointLineSeries3D's compact points, their text import and export, the
// 3D view's point solving): no file of the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A compact 3D series point: position only, in single precision.
    /// </summary>
    [Serializable]
    [Description("Compact 3D series point.")]
    public struct SeriesPointCompact3D
    {
        /// <summary>X value.</summary>
        public float X;

        /// <summary>Y value.</summary>
        public float Y;

        /// <summary>Z value.</summary>
        public float Z;

        /// <summary>
        /// Creates a point.
        /// </summary>
        public SeriesPointCompact3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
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
