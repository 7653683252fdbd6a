/*
 * Event arguments carrying whether a tile fetch is running and which tile is being fetched; they
 * default to false and null.
 */
namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// Map tile state.    
    /// </summary>
    internal class TilePropertiesModifiedEventArgs : ChartEventArgs
    {
        internal bool m_bFetchInProgress = false;
        internal Tile m_FetchingMapTile = null;


        public TilePropertiesModifiedEventArgs()
            : base()
        {
        }
    }
}
