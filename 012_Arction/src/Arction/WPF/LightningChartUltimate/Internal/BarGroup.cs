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

        /// <summary>
        /// The stacked size of the group: the values' distances from their series' base levels, added up (the
        /// stacking step scales each group to the stack sum with it).
        /// </summary>
        internal double ValueSum
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < Values.Count && i < Series.Count; i++)
                    sum += System.Math.Abs(Values[i].Value - Series[i].m_dBaseLevel);
                return sum;
            }
        }

        public BarGroup()
        {
        }
    }
}
