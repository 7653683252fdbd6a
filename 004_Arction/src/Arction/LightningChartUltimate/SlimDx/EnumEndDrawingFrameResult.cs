/*
 * Four result values; OK is 0, so a default value reads as OK.
 */
namespace Arction.LightningChartUltimate.SlimDx
{
		enum EnumEndDrawingFrameResult
		{
				OK,
				DeviceNotReset,
				DeviceLost,
				OtherError
		}
}
