// Written from its callers (the XY view's zoom and pan events, and the programs that read the zoomed range):
// the range an axis has after zooming or panning.
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Range of an axis after a zoom or pan.
    /// </summary>
    public class RangeInfo
    {
        public AxisXYBase Axis;
        public double CurrentMin;
        public double CurrentMax;
    }
}
