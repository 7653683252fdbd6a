// Written from its caller (RenderOptionsCommon's constructor, which copies the settings): the device settings a
// chart is created with.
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
    }
}
