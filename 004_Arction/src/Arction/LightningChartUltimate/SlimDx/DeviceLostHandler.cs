/*
 * A delegate whose only argument is the RenderDeviceSlimDx passed as sender.
 */
namespace Arction.LightningChartUltimate.SlimDx
{
	delegate void DeviceLostHandler(RenderDeviceSlimDx sender);
}
