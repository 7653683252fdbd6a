// Written from its callers (the 3D camera, the polar grid drawing): reports an unexpected state to the debug log.
namespace A
{
    internal static class ML
    {
        internal static void I(string message)
        {
            Arction.DebugAssert.Log(message);
        }

        /// <summary>Reports the message to the debug log when the condition does not hold.</summary>
        internal static void A(bool condition, string message)
        {
            if (!condition)
                Arction.DebugAssert.Log(message);
        }
    }
}
