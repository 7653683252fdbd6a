/*
 * Holds one static, writable string shared across the engine.
 */
namespace Arction.RenderingEngine9
{
    internal static class EngineStrings
    {
        internal static string Text = "";
    }
}
