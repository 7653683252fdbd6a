// Written from its callers: a screen point of a primitive (B = x, C = y, F = color).
namespace A
{
    internal struct YI
    {
        internal float B;
        internal float C;

        /// <summary>Color (ARGB) of the point.</summary>
        internal int F;
    }
}
