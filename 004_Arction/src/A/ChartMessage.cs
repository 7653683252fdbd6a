/*
 * Bundles a chart, an LC value and an optional text; the two-argument constructor leaves Text
 * null.
 */
using A;
using Arction.LightningChartUltimate;

namespace A
{
	internal class ChartMessage
	{
        internal LC Data;
        internal LightningChartUltimate Chart;
		internal string Text;

        public ChartMessage(LightningChartUltimate chart, LC data)
		{

			this.Data = data;
			this.Chart = chart;
		}
        public ChartMessage(LightningChartUltimate chart, LC data, string text)
		{
			this.Data = data;
			this.Chart = chart;
            this.Text = text;
		}
	}
}
