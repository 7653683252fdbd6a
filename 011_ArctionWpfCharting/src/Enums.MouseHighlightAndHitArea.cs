// Written from the callers in the main control and the XY view (only the members they name).
namespace Arction.Wpf.Charting
{
    /// <summary>A series' mouse highlight state (None: not highlighted).</summary>
    internal enum HighlightState
    {
        None = 0,
    }

    /// <summary>A series' blink state of the mouse highlight (Off: not blinking).</summary>
    internal enum HighlightBlinkState
    {
        Off = 0,
    }

    /// <summary>Where an item's mouse test looks (All: every part of the item).</summary>
    internal enum MouseHitArea
    {
        All = 0,
    }
}
