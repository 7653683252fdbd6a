/*
 * Pairs a LightningChartUltimate chart with a ZK item and, through the second constructor, an
 * optional text string; the class only holds these three values.
 */
using Arction.WinForms.Charting;

namespace A
{
    internal partial class AL
    {
        public AL(LightningChartUltimate chart, ZK item)
        {
            this.A = item;
            this.C = chart;
        }

        public AL(LightningChartUltimate chart, ZK item, string text)
        {
            this.A = item;
            this.C = chart;
            this.F = text;
        }

        internal string F;

        internal ZK A;

        internal LightningChartUltimate C;
    }
}
