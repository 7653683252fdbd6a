// Written from its callers (View3D tells an item why it is painted after a mouse event).
namespace Arction.Wpf.Charting.Views.View3D
{
    internal static class PainterBase
    {
        internal enum ActionType
        {
            /// <summary>The item handles the mouse event itself.</summary>
            Mouse,
            /// <summary>The mouse moved onto the item.</summary>
            MouseOverItem,
            /// <summary>The mouse left the item.</summary>
            MouseNotOverItem
        }
    }
}
