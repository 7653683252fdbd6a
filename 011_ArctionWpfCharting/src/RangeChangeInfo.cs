// Written from its callers (the XY view's zoom and pan events and its zoom history): the range an axis has and
// the range a zoom or pan is about to give it.
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Old and new range of an axis, before a zoom or pan is applied.
    /// </summary>
    public class RangeChangeInfo
    {
        public AxisXYBase Axis;
        public double OldMin;
        public double OldMax;
        public double NewMin;
        public double NewMax;
    }
}
