namespace Arction.Wpf.BindableCharting.Views
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's rendering options
    /// (LightningChartUltimate.ChartRenderOptions).
    /// </summary>
    public class RenderOptionsCommon
    {
        /// <summary>
        /// The rendering device the chart asks its engine for.
        /// </summary>
        public RendererDeviceType DeviceType { get; set; }

        /// <summary>
        /// How areas filled with a gradient are drawn.
        /// </summary>
        internal global::A.PC A = global::A.PC.A;
    }
}
