// Written from its caller (025's map legend, FenteToLegendBox, when it is dragged).
namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>
        /// The map legend's drag: its new place is kept in axis values when there is a chart to take the axes from (the
        /// legend's other copies check only that); the second argument changes nothing here.
        /// </summary>
        internal static bool IsActualDragMovementMode(LightningChart chart, bool option)
        {
            return chart != null;
        }
    }
}
