// Written from its callers (the main control's axis title drawing): the mouse highlight values of an axis title
// under that code's name; a title's highlight is a MouseOverHighlight.
namespace Arction.Wpf.Charting
{
    internal static class AxisMouseHighlightStyle
    {
        internal const MouseOverHighlight None = MouseOverHighlight.None;
    }
}
