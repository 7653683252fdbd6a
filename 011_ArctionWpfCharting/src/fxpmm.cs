// Written from its caller (TouchPointCache): the chart's trace of touch input, written to the debug output.
using System.Diagnostics;

namespace Arction.Wpf.Charting
{
    internal static class fxpmm
    {
        internal static void acovh(string message)
        {
            Debug.WriteLine(message);
        }

        internal static void acovk(string format, object[] args)
        {
            Debug.WriteLine(format == null ? null : string.Format(format, args));
        }
    }
}
