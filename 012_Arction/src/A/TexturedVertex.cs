// Written from its callers (012's surface series): a textured vertex of a PrimitiveContainer (DJ). 012 names it FE;
// that name is 025's tile event arguments in the joined assembly, so 012's callers name this one by what it is.
using SharpDX;

namespace A
{
    internal struct TexturedVertex
    {
        /// <summary>Position.</summary>
        internal Vector3 B;
        /// <summary>Texture coordinate.</summary>
        internal Vector2 F;
    }
}
