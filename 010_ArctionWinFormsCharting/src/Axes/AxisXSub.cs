using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: one part of an X axis split into sub axes (by scale breaks or viewports): its
    /// rectangle in the view and its value range. The point-line and freeform series read them while they draw.
    /// </summary>
    public class AxisXSub
    {
        internal RectangleF m_rectViewA;
        internal double m_dMinimum;
        internal double m_dMaximum;

        internal RectangleF Bounds
        {
            get { return m_rectViewA; }
        }

        internal double Minimum
        {
            get { return m_dMinimum; }
        }

        internal double Maximum
        {
            get { return m_dMaximum; }
        }
    }

    /// <summary>
    /// Written from its callers: the sub axes of an X axis and their common scaling (pixels per value).
    /// </summary>
    internal class AxisXSubAxesLayout
    {
        internal List<AxisXSub> SubAxes = new List<AxisXSub>();
        internal AxisXSubAxesScaling Scaling = new AxisXSubAxesScaling();

        internal AxisXSubAxesScaling Scale
        {
            get { return Scaling; }
        }
    }

    /// <summary>
    /// Written from its callers: pixels per axis value of the sub axes.
    /// </summary>
    internal class AxisXSubAxesScaling
    {
        internal double PixelsPerUnit;

        internal double PixelsPerValue
        {
            get { return PixelsPerUnit; }
        }
    }
}
