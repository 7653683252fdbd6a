using System;
using Arction.WinForms.Charting.Maps;

namespace A
{
    /// <summary>
    /// What a tile tells when its download ends (written for this build from its uses): whether it got its image
    /// (C; false when it shows the missing-tile image) and the tile (F).
    /// </summary>
    internal class KJ : EventArgs
    {
        internal bool C;
        internal Tile F;
    }
}
