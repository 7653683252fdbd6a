/*
 * Event data holding a Tile and a Succeeded flag, both internal to this assembly.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Maps;

namespace A
{
    #region TileFetchEventArgs
    class TileFetchEventArgs : ChartEventArgs
    {
        internal bool Succeeded;
        internal Tile Tile;
    }
    #endregion
}
