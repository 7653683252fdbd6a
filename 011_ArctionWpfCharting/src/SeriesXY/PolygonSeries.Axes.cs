// Written from its callers (the label locator): the screen area the polygon's fill covers, as rectangles.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PolygonSeries
    {
        /// <summary>The bounding rectangle of the polygon's points on the screen (none without points or axes).</summary>
        internal List<RectangleF> FillRectangles
        {
            get
            {
                List<RectangleF> rectangles = new List<RectangleF>();
                if (m_points == null || m_points.Length == 0 || XAxis == null || YAxis == null)
                    return rectangles;
                float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
                foreach (PointDouble2D point in m_points)
                {
                    float x = XAxis.ValueToCoord(point.X);
                    float y = YAxis.ValueToCoord(point.Y);
                    left = Math.Min(left, x);
                    right = Math.Max(right, x);
                    top = Math.Min(top, y);
                    bottom = Math.Max(bottom, y);
                }
                rectangles.Add(RectangleF.FromLTRB(left, top, right, bottom));
                return rectangles;
            }
        }
    }
}
