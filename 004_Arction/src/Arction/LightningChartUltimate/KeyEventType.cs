/*
 * Three keyboard event kinds with no explicit values, so Down is 0, Up is 1 and Press is 2; the
 * Description attributes give their display text.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Kyeboard event types.
    /// </summary>
    [ComVisible(true)]
    [Description("Keyboard event types.")]
    enum KeyEventType
    {
        [Description("Key has been pressed down")]
        Down,
        [Description("Key has been released")]
        Up,
        [Description("Key has been pressed")]
        Press
    }
}
