using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The bars of 3D bar series that share one X position (a group of the 3D bar layout), written for this build
    /// from the chart's bar layout (LightningChartUltimate.Bars3DAndPie3D.cs): the group's X value, the sum of its bars' absolute
    /// Y values, its bars, and the width they take together.
    /// </summary>
    internal class HorizontalItems
    {
        internal double m_dXValue;
        internal double m_dYsum;
        internal double m_dGapWidth;
        internal List<BarSeriesValue3D> m_overlappedSeries = new List<BarSeriesValue3D>();
    }
}
