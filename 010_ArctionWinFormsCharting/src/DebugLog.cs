// Written for this build from its callers (the 3D views' camera fit, View3DBase): the debug log under the name those
// lines call it by; like DebugTrace, it writes nothing outside a debug build.
namespace Arction.WinForms.Charting
{
    internal static class DebugLog
    {
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void Write(string message)
        {
            ChartInternals.DebugTrace.WriteInternal(message);
        }

        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void AssertEqual(long actual, long expected, string message)
        {
            ChartInternals.Assertions.DebugAreEqual(actual, expected, message);
        }
    }
}
