// Written from its callers (the 3D camera): reports an unexpected state to the debug log.
namespace A
{
    internal static class ML
    {
        internal static void I(string message)
        {
            Arction.DebugAssert.Log(message);
        }
    }
}
