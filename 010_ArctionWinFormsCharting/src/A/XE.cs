// Written for this build from its implementer (SeriesBase3D): no file of the tree declares it.
using Arction.WinForms.Charting.Views;

namespace A
{
    /// <summary>
    /// An item that has an entry in the legend box: LFC gives the legend box's mouse object of the item.
    /// </summary>
    internal interface XE
    {
        LegendBoxMouseObject LFC();
    }
}
