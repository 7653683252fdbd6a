// Written from its callers: arguments of a tile's download-finished event (025's TileCacheWriter and downloader).
using System;
using Arction.Wpf.Charting.Maps;

namespace A
{
    internal class FE : EventArgs
    {
        /// <summary>The tile.</summary>
        internal Tile H;

        /// <summary>The image was received (and may be written to the disk cache).</summary>
        internal bool F;
    }
}
