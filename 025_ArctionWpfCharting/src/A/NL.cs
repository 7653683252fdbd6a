// Written from its callers (the 3D camera): formats a trace message for the debug log.
using System.Globalization;

namespace A
{
    internal static class NL
    {
        internal static void K(string format, object[] args)
        {
            if (format == null)
            {
                return;
            }
            Arction.DebugAssert.Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
