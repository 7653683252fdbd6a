// Written from its callers (SeriesEventMarker's snapping): an XY series whose points are read by index.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal interface SeriesData
    {
        /// <summary>X value of the point at the index.</summary>
        double GetXValue(int index);

        /// <summary>Y value of the point at the index.</summary>
        double GetYValue(int index);

        /// <summary>Number of points held.</summary>
        int GetMaximumBufferSize();
    }
}
