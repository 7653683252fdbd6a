// Written from its callers (the Smith data cursor): the point the cursor tracks and the series it belongs to.
using System;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesSmith;

namespace Arction.Wpf.Charting.DataCursor
{
    internal class TrackingDataSmith : IDisposable
    {
        /// <summary>The series of the tracked point; null when none is tracked.</summary>
        internal SeriesBaseSmith trackingPointSerie;

        /// <summary>Real (X) and imaginary (Y) value of the tracked point; Z is its index in the series' points, -1 when it has none.</summary>
        internal PointDouble3D coordinatesImg = new PointDouble3D(double.NaN, double.NaN, -1);

        public void Dispose()
        {
            // It holds no resource of its own: the tracked series is only let go.
            trackingPointSerie = null;
        }
    }
}
