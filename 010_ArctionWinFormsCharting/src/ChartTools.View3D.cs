// Written for this build from its callers (the 3D series read numbers from their files with the given decimal
// separator; the 3D axes snap a dragged log minimum to a division).
using System;

namespace Arction.WinForms.Charting
{
    public partial class ChartTools
    {
        /// <summary>The value snapped to the nearest whole power of the logarithm's base (a division of a log axis).</summary>
        internal static double H(double value, double logBase)
        {
            return Math.Pow(logBase, Math.Round(Math.Log(value, logBase)));
        }
    }
}
