// Written from its callers (012's 3D series): the kind of primitives a PrimitiveContainer (DJ) holds.
namespace A
{
    internal enum EI
    {
        /// <summary>Triangle list of coloured vertices (EE).</summary>
        A,
        /// <summary>Triangle list of textured vertices (FE).</summary>
        B,
        /// <summary>Line list (BE).</summary>
        C,
        /// <summary>Line strip (BE).</summary>
        G,
        /// <summary>Point list (BE).</summary>
        I
    }
}
