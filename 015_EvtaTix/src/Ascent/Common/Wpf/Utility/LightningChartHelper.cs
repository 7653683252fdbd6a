namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    using Arction.RenderingDefinitions;
    using Arction.Wpf.Charting;
    using EvtaTix.Ascent.Common.Enums;
    using Properties;

    /// <summary>
    /// Provide the method to get a LightningChart object based on the deployment key.
    /// </summary>
    public static class LightningChartHelper
    {
        /// <summary>
        /// The LightningChart deployment key.
        /// </summary>
        private static string _lightningChartKey = "<LIGHTNINGCHART_DEPLOYMENT_KEY>";

        /// <summary>
        /// Gets the light ning chart.
        /// </summary>
        /// <returns>Return the LightningChart object after setting the appropiate deployment key.</returns>
        public static LightningChart GetLightningChart()
        {
            // Every call returns a new chart owned by the caller.
            var newGraph = new LightningChart();

            // Whether chart errors surface as exceptions follows the application setting.
            newGraph.Options.ThrowChartExceptions = Settings.Default.ThrowLightningChartExceptions;

            // prefer the DirectX 9 device if available.  If not it should fallback to
            // software.
            newGraph.ChartRenderOptions.DeviceType = RendererDeviceType.AutoPreferD9;
            // The deployment key is applied on every call, after the chart is constructed and
            // before it is returned.
            LightningChart.SetDeploymentKey(_lightningChartKey);

            return newGraph;
        }
    }
}
