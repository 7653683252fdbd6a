// Written from its callers: a screen point of a primitive built from colored vertices (B = x, C = y).
namespace A
{
    internal struct AJ
    {
        internal float B;
        internal float C;
    }
}
