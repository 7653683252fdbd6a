// Written for this build from its callers (the 3D view highlights a series while the mouse is over its legend
// box entry): no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// An item that is highlighted while the mouse is over its legend box entry.
    /// </summary>
    internal interface IHighlightOnLegendItemMouseHover
    {
        /// <summary>Switches the highlight on or off.</summary>
        void SetHighlightOnMouseOver(bool highlight);

        /// <summary>Tells the item whether the mouse is over its legend box entry.</summary>
        void IsIHighlightOnLegendOver(bool over);
    }
}
