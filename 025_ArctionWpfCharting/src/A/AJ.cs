// Written from its callers: a screen point of a primitive built from colored vertices (B = x, C = y; F color, G and H texture coordinates).
namespace A
{
    internal struct AJ
    {
        internal float B;
        internal float C;

        /// <summary>Color (ARGB) and texture coordinates of the vertex.</summary>
        internal int F;
        internal float G;
        internal float H;
    }
}
