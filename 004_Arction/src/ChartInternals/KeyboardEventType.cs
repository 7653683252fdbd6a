using System.ComponentModel;

namespace ChartInternals
{
    /// <summary>
    /// Keyboard event types.
    /// </summary>
    [Description("Keyboard event types.")]
    internal enum KeyboardEventType
    {
        /// <summary>
        /// Key has been pressed down
        /// </summary>
        [Description("Key has been pressed down")]
        KeyDown,
        /// <summary>
        /// Key has been released
        /// </summary>
        [Description("Key has been released")]
        KeyUp,
        /// <summary>
        /// Key has been pressed
        /// </summary>
        [Description("Key has been pressed")]
        KeyPress
    }
}
