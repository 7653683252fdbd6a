/*
 * Groups 3D bar series values with a position and a start and end range; Values starts as an empty
 * list.
 */
using Arction.Wpf.BindableCharting.Series3D;
using System.Collections.Generic;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal class BarGroup3DInfo
  {
    internal double Position;
    internal List<BarSeriesValue3D> Values;
    internal double RangeStart;
    internal double RangeEnd;

    public BarGroup3DInfo() => this.Values = new List<BarSeriesValue3D>();
  }
}
