// Written from its callers (the label locator): the texts it drew, and axis values of points to screen pixels over a given X range and a Y
// axis segment.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>The texts the label locator drew in the last frame.</summary>
        internal List<BatchTextDrawItem> m_listStrings = new List<BatchTextDrawItem>();

        /// <summary>
        /// The points' pixels: X over xMin..xMax on the X axis, Y in the Y axis segment that starts at segmentTop and
        /// is segmentHeight high (null without points or axes).
        /// </summary>
        internal PointFloat[] MapPointsToScreen(int viewIndex, PointDouble2D[] values, float segmentTop, float segmentHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            if (values == null || axisX == null || axisY == null)
                return null;
            PointFloat[] points = new PointFloat[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                points[i].X = axisX.ValueToCoordInRange(values[i].X, xMin, xMax);
                points[i].Y = axisY.ValueToCoordInSegment(values[i].Y, segmentTop, segmentHeight);
            }
            return points;
        }

        /// <summary>Sets the chart's mouse cursor.</summary>
        internal void OnMouseSetCursor(System.Windows.Input.Cursor cursor)
        {
            if (chart != null)
                chart.Cursor = cursor;
        }

        /// <summary>Scrolls the axis' range by a tenth of it, up (towards larger values) or down.</summary>
        internal void ScrollAxis(bool scrollUp, AxisXYBase axis)
        {
            if (axis == null)
                return;
            double step = (axis.m_dMaximum - axis.m_dMinimum) / 10.0;
            if (!scrollUp)
                step = -step;
            axis.SetRange(axis.m_dMinimum + step, axis.m_dMaximum + step);
        }
    }
}
