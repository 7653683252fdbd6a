// Written from its callers (RenderOptionsCommon's constructor, which copies the settings, and the chart's
// constructor, which subscribes the message handler): the device settings a chart is created with.
namespace Arction.Wpf.Charting
{
    public partial class RenderingSettings
    {
        /// <summary>
        /// Direct2D text rendering.
        /// </summary>
        [System.ComponentModel.Description("Direct2D text rendering.")]
        public bool D2DEnabled = true;

        /// <summary>
        /// Rendering device type.
        /// </summary>
        [System.ComponentModel.Description("Rendering device type.")]
        public Arction.RenderingDefinitions.RendererDeviceType DeviceType = Arction.RenderingDefinitions.RendererDeviceType.Auto;

        /// <summary>
        /// Rendering without a window (services, sessions without a desktop).
        /// </summary>
        [System.ComponentModel.Description("Rendering without a window (services, sessions without a desktop).")]
        public bool HeadlessMode = false;

        /// <summary>
        /// Handler of the chart's messages, subscribed when the chart is created (messages of its start reach it).
        /// </summary>
        [System.ComponentModel.Description("Handler of the chart's messages, subscribed when the chart is created.")]
        public LightningChart.ChartMessageHandler ChartMessageDelegate = null;
    }
}
