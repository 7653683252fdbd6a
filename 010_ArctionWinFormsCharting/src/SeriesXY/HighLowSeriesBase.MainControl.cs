// Written for this build from its callers: the series' screen points under the name and with the point indices the
// main control's high-low drawing (LightningChartUltimate.35.cs, .48.cs) asks for (004's conversion; the index of
// each screen point is its place in the array).
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class HighLowSeriesBase
    {
        internal PointFloat[] ZGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int storageIndex, double xMinLimit, int indexAdjust, out PointFloat[] otherPoints, double xPixelOffset, out int[] pointIndices)
        {
            PointFloat[] points = ConvertPointsToScreenCoords(xMin, xMax, width, marginLeft, marginRight, storageIndex, xMinLimit, indexAdjust, out otherPoints, xPixelOffset);
            pointIndices = new int[points != null ? points.Length : 0];
            for (int i = 0; i < pointIndices.Length; i++)
                pointIndices[i] = i;
            return points;
        }
    }
}
