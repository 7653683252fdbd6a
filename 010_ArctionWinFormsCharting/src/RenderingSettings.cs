/*
 * Bundles rendering options: message callbacks, device type, headless mode, anti-alias level,
 * V-Sync wait and D2D use. Defaults are anti-alias level 4 with V-Sync and D2D on and headless
 * mode off.
 */
using Arction.RenderingDefinitions;
namespace Arction.WinForms.Charting
{
    [System.ComponentModel.Description("Rendering settings.")]
    public class RenderingSettings
    {
        [System.Obsolete("ChartError is obsolete. Use ChartMessage instead.")]
        public LightningChartUltimate.ChartErrorHandler ChartErrorDelegate;
        public LightningChartUltimate.ChartMessageHandler ChartMessageDelegate;
        public RendererDeviceType DeviceType;
        public bool HeadlessMode;
        [System.ComponentModel.Description("Anti-aliasing level.")]
        public uint AntiAliasLevel = 4u;
        [System.ComponentModel.Description("Wait for next refresh, V-Sync.")]
        public bool WaitforVSync = true;
        public bool D2DEnabled = true;
    }
}
