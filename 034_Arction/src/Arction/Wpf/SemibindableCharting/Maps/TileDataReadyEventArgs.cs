/*
 * Event data carrying a loaded map tile and whether to cache it.
 */
namespace Arction.Wpf.SemibindableCharting.Maps
{
	internal class TileDataReadyEventArgs : ChartEventArgs
	{
		internal bool AddToCache;
		internal Tile Tile;
	}
}
