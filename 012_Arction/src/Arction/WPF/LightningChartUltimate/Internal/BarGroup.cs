using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Internal
{
    /// <summary>
    /// Bars that share one location. The values and their series sit in parallel lists, and the
    /// index range and width describe the group.
    /// </summary>
    internal class BarGroup
    {
        internal double Location;

        internal List<BarSeriesValue> Values = new List<BarSeriesValue>();

        internal int FirstIndex;

        internal int LastIndex;

        internal double Width;

        internal List<BarSeries> Series = new List<BarSeries>();

        /// <summary>
        /// Index of each bar's value in its series, parallel to Values and Series.
        /// </summary>
        internal List<int> DataItems = new List<int>();

        /// <summary>
        /// Pixel coordinate of the group's centre, and the width of its bars together in pixels.
        /// </summary>
        internal int CenterCoord;

        internal int TotalWidth;

        internal double XValue
        {
            get { return Location; }
        }

        public BarGroup()
        {
        }
    }
}
