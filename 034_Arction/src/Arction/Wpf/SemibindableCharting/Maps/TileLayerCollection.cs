namespace Arction.Wpf.SemibindableCharting.Maps
{
    /// <summary>
    /// A collection of TileLayer objects.
    /// </summary>
    public class TileLayerCollection : ChildObjectCollection<TileLayer>
    {
        public TileLayerCollection()
        {
        }
    }
}
