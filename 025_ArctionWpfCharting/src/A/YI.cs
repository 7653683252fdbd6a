// Written from its callers: a screen point of a primitive (B = x, C = y).
namespace A
{
    internal struct YI
    {
        internal float B;
        internal float C;
    }
}
