using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>Written for this build from the chart's series drawing: the scale of the main (First) and the
    /// sweeping (Second) part.</summary>
    internal class AxisXScaleInfoPair
    {
        internal AxisXScaleInfo First = new AxisXScaleInfo();
        internal AxisXScaleInfo Second = new AxisXScaleInfo();
    }

    internal class AxisXScaleInfo
    {
        internal double Factor = 1;
    }
}
