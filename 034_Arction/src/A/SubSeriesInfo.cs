/*
 * Pairs a chart owner with an RC sub-series and an optional series name. The two constructors
 * differ only in setting the name, which stays null otherwise.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine.OutputGL;
using Arction.Wpf.SemibindableCharting;


namespace A
{
    internal class SubSeriesInfo                                    
    {
        public SubSeriesInfo(LightningChartUltimate owner, RC subSeries)
        {
            this.m_subSeries = subSeries;
            this.m_owner = owner;
        }
        public SubSeriesInfo(LightningChartUltimate owner, RC subSeries, string strSeriesName)
        {
            this.m_subSeries = subSeries;
            this.m_owner = owner;
            this.m_seriesName = strSeriesName;
        }

        internal RC m_subSeries;
        internal LightningChartUltimate m_owner;
        internal string m_seriesName;
    }
}
