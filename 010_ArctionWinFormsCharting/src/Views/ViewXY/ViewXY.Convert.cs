// Written for this build from its callers (the polygon series): axis values to screen pixels within a Y axis'
// graph segment (its top and height) and the X range being drawn.
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        internal PointFloat ConvertToScreen(double x, double y, float segmentTop, float segmentHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            return new PointFloat(axisX.ValueToCoord(x, xMin, xMax), axisY.PJE(y, segmentTop, segmentHeight));
        }

        /// <summary>The points in screen pixels, into the given buffer (made anew when its length differs).</summary>
        internal void ConvertToTrianglePositionsBuffer(int index, PointDouble2D[] points, float segmentTop, float segmentHeight, double xMin, double xMax,
            AxisX axisX, AxisY axisY, ref PointFloat[] result)
        {
            int count = points != null ? points.Length : 0;
            if (result == null || result.Length != count)
                result = new PointFloat[count];
            for (int i = 0; i < count; i++)
                result[i] = ConvertToScreen(points[i].X, points[i].Y, segmentTop, segmentHeight, xMin, xMax, axisX, axisY);
        }
    }
}
