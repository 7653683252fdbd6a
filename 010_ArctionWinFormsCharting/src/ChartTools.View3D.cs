// Written for this build from its callers (the 3D series read numbers from their files with the given decimal
// separator; the 3D axes' log snap is ChartTools.XY.cs' H).
using System;

namespace Arction.WinForms.Charting
{
    public partial class ChartTools
    {
        internal static void Q(string text, char decimalChar, out double value)
        {
            value = ParseDouble(text, decimalChar);
        }

        internal static void Q(string text, char decimalChar, out float value)
        {
            value = (float)ParseDouble(text, decimalChar);
        }
    }
}
