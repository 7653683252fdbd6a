/*
 * Plain container with no behaviour of its own; the constructor starts both lists empty, so code
 * filling a group can add values and series at once, while the numeric fields start at zero.
 */
using System.Collections.Generic;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{
  internal class BarGroupData
  {
    public BarGroupData()
    {
      this.m_listValues = new List<BarSeriesValue>();
      this.m_listBarSeries = new List<BarSeries>();
    }

    internal double m_dX;
    internal int m_iCenterXCoord;
    internal int m_iBarsWidthSum;

    internal List<BarSeriesValue> m_listValues;
    internal List<BarSeries> m_listBarSeries;
    internal double m_dYAbsValuesSum;
  }
}
