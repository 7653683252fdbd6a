// Written from its callers (the chart's series event marker drawing in 011 and 025): binding a marker to its series,
// its place on the screen under the four spellings of the drawing (each forwards to EstimateRendering with the
// series' coordinate solver), and whether the marker draws its vertical line.
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.EventMarkers
{
    public partial class SeriesEventMarker
    {
        /// <summary>The marker belongs to the series and takes its axes.</summary>
        internal void BindToSeries(SeriesBaseXY series)
        {
            if (!ReferenceEquals(Owner, series))
                TDC(series);
            XAxis = series.XAxis;
            YAxis = series.YAxis;
        }

        /// <summary>The Y-axis symbols are drawn with a vertical line over the graph at the marker's X.</summary>
        internal bool IsTrackable()
        {
            return IsYAxisType();
        }

        internal bool IsVerticalLineVisible()
        {
            return IsYAxisType();
        }

        internal bool DrawTrackLine()
        {
            return IsYAxisType();
        }

        internal bool YRC()
        {
            return IsYAxisType();
        }

        /// <summary>The series' Y coordinates at an X coordinate (trackable point-line series), none for other series.</summary>
        static LightningChart.SolveCoordinatesHandler SolverOf(SeriesBaseXY series)
        {
            PointLineSeriesBase pointLineSeries = series as PointLineSeriesBase;
            return delegate (float xCoord, int segmentIndex, int startIndex)
            {
                if (pointLineSeries != null)
                    return pointLineSeries.SolveYCoordAtXCoord((int)xCoord);
                LineSeriesCoordinateSolveResult none = new LineSeriesCoordinateSolveResult();
                none.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                return none;
            };
        }

        /// <summary>The marker's screen position in one graph segment (011's name); false when it is not drawn.</summary>
        internal bool DoSetPosition(SampleDataRepetition dataRepetition, ViewXY view, SeriesBaseXY series, AxisX axisX, double minX, double maxX,
            int segmentStart, int segmentEnd, int clipLeft, float graphLeft, float graphRight, float segmentTop, float segmentHeight,
            double axisOrigin, double graphOriginPixel, double scalePixels, bool noRepetition, ref bool invalidData, ref bool notTrackable,
            out bool twoPoints, out float x, out float y, out float y2)
        {
            return EstimateRendering(SolverOf(series), view, series, axisX, minX, maxX, segmentStart, segmentEnd, clipLeft, graphLeft, graphRight,
                segmentTop, segmentHeight, axisOrigin, graphOriginPixel, scalePixels, false, ref invalidData, ref notTrackable, out twoPoints, out x, out y, out y2);
        }

        /// <summary>025's name of DoSetPosition.</summary>
        internal bool ProcessEventMarker(ObjectTracker tracker, ViewXY view, SeriesBaseXY series, AxisX axisX, double minX, double maxX,
            int segmentStart, int segmentEnd, int clipLeft, float graphLeft, float graphRight, float segmentTop, float segmentHeight,
            double axisOrigin, double graphOriginPixel, double scalePixels, bool onlyShowWhenNotFull, ref bool invalidData, ref bool notTrackable,
            out bool twoPoints, out float x, out float y, out float y2)
        {
            return EstimateRendering(SolverOf(series), view, series, axisX, minX, maxX, segmentStart, segmentEnd, clipLeft, graphLeft, graphRight,
                segmentTop, segmentHeight, axisOrigin, graphOriginPixel, scalePixels, false, ref invalidData, ref notTrackable, out twoPoints, out x, out y, out y2);
        }

        /// <summary>011's other name of DoSetPosition.</summary>
        internal bool dowso(mvkea xIndexes, ViewXY view, SeriesBaseXY series, AxisX axisX, double minX, double maxX,
            int segmentStart, int segmentEnd, int clipLeft, float graphLeft, float graphRight, float segmentTop, float segmentHeight,
            double axisOrigin, double graphOriginPixel, double scalePixels, bool convertTime, ref bool invalidData, ref bool notTrackable,
            out bool twoPoints, out float x, out float y, out float y2)
        {
            return EstimateRendering(SolverOf(series), view, series, axisX, minX, maxX, segmentStart, segmentEnd, clipLeft, graphLeft, graphRight,
                segmentTop, segmentHeight, axisOrigin, graphOriginPixel, scalePixels, false, ref invalidData, ref notTrackable, out twoPoints, out x, out y, out y2);
        }

        /// <summary>025's name with the series' own solver.</summary>
        internal bool CSC(LightningChart.ND solve, ViewXY view, SeriesBaseXY series, AxisX axisX, double minX, double maxX,
            int segmentStart, int segmentEnd, int clipLeft, float graphLeft, float graphRight, float segmentTop, float segmentHeight,
            double axisOrigin, double graphOriginPixel, double scalePixels, bool plotAllPoints, ref bool invalidData, ref bool notTrackable,
            out bool twoPoints, out float x, out float y, out float y2)
        {
            LightningChart.SolveCoordinatesHandler solver = solve != null ? new LightningChart.SolveCoordinatesHandler((xCoord, segmentIndex, startIndex) => solve(xCoord, segmentIndex, startIndex)) : SolverOf(series);
            return EstimateRendering(solver, view, series, axisX, minX, maxX, segmentStart, segmentEnd, clipLeft, graphLeft, graphRight,
                segmentTop, segmentHeight, axisOrigin, graphOriginPixel, scalePixels, false, ref invalidData, ref notTrackable, out twoPoints, out x, out y, out y2);
        }
    }
}
