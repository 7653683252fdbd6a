// Written from its callers (012's 3D series): a coloured vertex of a PrimitiveContainer (DJ).
using SharpDX;

namespace A
{
    internal struct EE
    {
        /// <summary>Position.</summary>
        internal Vector3 C;
        /// <summary>Colour as ARGB.</summary>
        internal int G;
    }
}
