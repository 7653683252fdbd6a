// Written from its callers (the label locator): the high and low values of the series on the screen over a range of
// its X axis.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class HighLowSeriesBase
    {
        /// <summary>
        /// Pixels of the points with X in min..max: the high values returned, the low values in lowPoints, the
        /// points' indexes in indices.
        /// </summary>
        internal PointFloat[] GetHighLowScreenPoints(double min, double max, int width, int marginLeft, int marginRight, int viewIndex,
            double startX, int pointsBefore, out PointFloat[] lowPoints, double offset, out int[] indices)
        {
            List<PointFloat> high = new List<PointFloat>();
            List<PointFloat> low = new List<PointFloat>();
            List<int> index = new List<int>();
            if (XAxis != null && YAxis != null && m_aPoints != null)
            {
                for (int i = 0; i < m_iPointCount && i < m_aPoints.Length; i++)
                {
                    HighLowSeriesPoint point = m_aPoints[i];
                    if (point.X < min || point.X > max)
                        continue;
                    float x = XAxis.ValueToCoordInRange(point.X, min, max);
                    high.Add(new PointFloat(x, YAxis.ValueToCoord(point.YHigh)));
                    low.Add(new PointFloat(x, YAxis.ValueToCoord(point.YLow)));
                    index.Add(i);
                }
            }
            lowPoints = low.ToArray();
            indices = index.ToArray();
            return high.ToArray();
        }
    }
}
