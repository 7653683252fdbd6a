namespace Arction.Wpf.SemibindableCharting
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds data for the bar group used for the drawing process in 3D bar chart.
    /// Bar group data is used to convey common properties of a group of bar series.
    /// </summary>
    internal class BarGroupData3D
    {
        internal double m_dX;
        internal List<BarSeriesValue3D> m_listSeriesValues = new List<BarSeriesValue3D>();
        internal double m_dYAbsValuesSum;
        internal double m_dBarWidthSum;
    }
}
