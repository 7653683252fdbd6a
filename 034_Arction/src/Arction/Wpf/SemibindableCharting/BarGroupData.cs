namespace Arction.Wpf.SemibindableCharting
{
    using System.Collections.Generic;
    using SeriesXY;
    /// <summary>
    /// Holds data for the bar group used for the drawing process in the bar type series.
    /// Bar group data is used to convey common properties of a group of bar series.
    /// This is used in 3D bar charts and all other XY bar type series, such as BarSeries and BarSeriesFast
    /// </summary>
    internal class BarGroupData
    {
        internal List<BarSeriesValue> m_listValues = new List<BarSeriesValue>();
        internal double m_dLocation;
        internal int m_iCenterCoord;
        internal int m_iBarsThicknessSum;
        internal double m_dAbsValuesSum;
        internal List<BarSeries> m_listBarSeries = new List<BarSeries>();
    }
}
