/*
 * Groups bar series values with their indices, their series, a position, a start and end index and
 * a width.
 */
using Arction.Wpf.BindableCharting.SeriesXY;
using System.Collections.Generic;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal class BarGroupInfo
  {
    internal double Position;
    internal List<BarSeriesValue> Values;
    internal List<int> ValueIndices;
    internal List<BarSeries> SeriesList;
    internal int StartIndex;
    internal int EndIndex;
    internal double Width;

    /// <summary>
    /// Creates all three lists empty, so callers can add to them without null checks.
    /// </summary>
    public BarGroupInfo()
    {
      this.Values = new List<BarSeriesValue>();
      this.ValueIndices = new List<int>();
      this.SeriesList = new List<BarSeries>();
    }
  }
}
