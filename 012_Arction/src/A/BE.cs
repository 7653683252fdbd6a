// Written from its callers (012's 3D series): a line vertex of a PrimitiveContainer (DJ): position X (C), Y (F),
// Z (G) and colour as ARGB (H).
namespace A
{
    internal struct BE
    {
        internal float C;
        internal float F;
        internal float G;
        internal int H;
    }
}
