// Written for this build from its callers (the 3D view's point conversion on non-linear axes): no file of the tree
// declares it.
namespace Arction.WinForms.Charting.Axes
{
    /// <summary>A value on an axis's own scale.</summary>
    internal static class AxisScaleHelper
    {
        /// <summary>The value on the axis's own scale: itself on a linear axis, its logarithm on a logarithmic one.</summary>
        internal static double Value2Axis(double value, Axis3DBase axis)
        {
            return axis.m_scaleType == ScaleType.Linear ? value : axis.calculateAxisLogarithmicValue(value);
        }
    }
}
