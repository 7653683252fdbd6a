// Written from its callers (012's tile layer checks a tile's texture, TT.G, for being disposed).
namespace A
{
    internal partial class BB
    {
        /// <summary>The texture itself.</summary>
        internal BB G
        {
            get { return this; }
        }

        internal bool IsDisposed
        {
            get { return I; }
        }

        /// <summary>The engine's texture of the image (-1: none), made by the chart's JH and released by KH.</summary>
        internal int Texture = -1;
    }
}
