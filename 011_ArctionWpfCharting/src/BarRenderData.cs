// Written from its callers (025's bar series drawing): the bars of all bar series at one location (or index), drawn as a
// group side by side; the drawing's group lists (A.EH) hold them.
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    internal class BarRenderData : global::A.EH
    {
        /// <summary>Location on the bar axis (or the index) of the group.</summary>
        internal double BarAxisType;

        /// <summary>The bars, their indexes in their series and their series, in the same order.</summary>
        internal List<BarSeriesValue> Bars = new List<BarSeriesValue>();
        internal List<int> ByIndexValues = new List<int>();
        internal List<BarSeries> SeriesReferences = new List<BarSeries>();

        /// <summary>Width (or height) the group takes, pixels, and the sum of the bar values.</summary>
        internal int BarsWidthHeight;
        internal double BarDataSum;

        /// <summary>Screen coordinate where the group starts.</summary>
        internal int XPixelCoordinate;

        // The axes' fit and margins (012's AxisX and AxisY) name the width and the bars so.
        internal int G { get { return BarsWidthHeight; } }
        internal int TotalWidth { get { return BarsWidthHeight; } }
        internal List<BarSeriesValue> B { get { return Bars; } }
    }
}
