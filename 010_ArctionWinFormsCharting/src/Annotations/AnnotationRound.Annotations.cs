// Written for this build from its callers (the Smith annotation, the chart's Smith drawing): the axis a Smith
// annotation converts its values with, and the annotation's size in pixels.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    public abstract partial class AnnotationRound
    {
        /// <summary>The Smith axis of the annotation (GP, the chart's name); null until it has one.</summary>
        internal Axes.AxisSmith m_axis;

        internal Axes.AxisSmith GP
        {
            get { return m_axis; }
        }

        /// <summary>The annotation's box size in pixels (NIC; the round annotations pass -1 for the values).</summary>
        internal SizeFloat GetScreenPixelSize(double axisValueX, double axisValueY)
        {
            return NIC(axisValueX, axisValueY);
        }

        /// <summary>From the mouse-down point to the box location at that moment.</summary>
        internal PointFloat m_pnLocationAdjustDistOfMouseDown
        {
            get { return new PointFloat(m_locationOnMouseDown0.X - m_mouseDownPoint.X, m_locationOnMouseDown0.Y - m_mouseDownPoint.Y); }
        }
    }
}
