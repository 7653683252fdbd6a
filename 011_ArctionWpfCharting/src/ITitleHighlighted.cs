// Written from its callers (the 3D pie view highlights a slice while the mouse is over its legend box title).
namespace Arction.Wpf.Charting
{
    /// <summary>An item whose title can be shown highlighted.</summary>
    internal interface ITitleHighlighted
    {
        /// <summary>Turns the title highlight on or off.</summary>
        void SetTitleHighlighted(bool highlighted);
    }
}
