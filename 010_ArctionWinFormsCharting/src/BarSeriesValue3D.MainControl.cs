// Written for this build from its callers: what the main control's 3D bar layout (LightningChartUltimate.Bars3DAndPie3D.cs)
// works out for a bar value: its index among overlapping values, the base it stands on when stacked, its X place
// after synchronising the series, the group of values it is laid out with, and its series.
namespace Arction.WinForms.Charting
{
    public partial class BarSeriesValue3D
    {
        [System.NonSerialized]
        internal int m_customDataIndex;
        [System.NonSerialized]
        internal double m_dYBase;
        [System.NonSerialized]
        internal double m_dXDataSynced;
        [System.NonSerialized]
        internal HorizontalItems m_parentHorizontalValues;
        /// <summary>The value's series (OwnerSeries, set when the series takes the value).</summary>
        internal Series3D.BarSeries3D Parent
        {
            get { return OwnerSeries; }
        }
    }
}
