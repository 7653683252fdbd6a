// Written from its callers (025's map legend, FenteToLegendBox, when it is dragged; the view's custom layers when it
// is disposed).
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

        /// <summary>The items are disposed and the list emptied.</summary>
        internal static void DisposeEach<T>(this System.Collections.Generic.List<T> list)
        {
            ClearAndDispose(list);
        }
    }
}
