// Written from its callers (the chart's engine creation, LightningChartUltimate.EngineStartAndPrinting): one engine the chart tries, in
// order, when it creates its rendering device.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class EngineCandidate
    {
        internal EngineKind Engine;
        internal bool Hardware;
        internal int DeviceIndex;

        /// <summary>The device type the chart reports for this candidate.</summary>
        internal RendererDeviceType ToDeviceType()
        {
            if (Engine == EngineKind.Direct3D9)
                return Hardware ? RendererDeviceType.HardwareOnlyD9 : RendererDeviceType.SoftwareOnlyD9;
            return Hardware ? RendererDeviceType.HardwareOnlyD11 : RendererDeviceType.SoftwareOnlyD11;
        }

        public override string ToString()
        {
            return Engine + (Hardware ? " (hardware)" : " (software)");
        }
    }
}
