// Written for this build from its callers (the 3D view's conversions of series points to world coordinates): no
// file of the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A coordinate in 3D space.
    /// </summary>
    [Serializable]
    [Description("3D coordinate.")]
    public struct CoordXYZ
    {
        /// <summary>X coordinate.</summary>
        public double X;

        /// <summary>Y coordinate.</summary>
        public double Y;

        /// <summary>Z coordinate.</summary>
        public double Z;

        /// <summary>
        /// Creates a coordinate.
        /// </summary>
        public CoordXYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
