// Written from its caller (025's Y axis line drawing): how an axis line is drawn.
namespace Arction.Wpf.Charting
{
    internal class AxisDrawInfo
    {
        internal System.Drawing.Color Color;
        internal float Width = 1;
    }
}
