// Written from its callers (the print document's disposal): checks that hold in debug builds.
namespace Arction.Wpf.Charting
{
    internal static class DebugHelper
    {
        [System.Diagnostics.Conditional("DEBUG")]
        internal static void Assert(bool condition, string message)
        {
            System.Diagnostics.Debug.Assert(condition, message);
        }
    }
}
