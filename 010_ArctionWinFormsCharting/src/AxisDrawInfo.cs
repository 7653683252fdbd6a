using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// How an axis line is drawn, written for this build from its caller (CreateAxisYLinePoints reads its colour).
    /// </summary>
    internal class AxisDrawInfo
    {
        internal Color Color;
    }
}
