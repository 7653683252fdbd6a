/*
 * IsOver is 0, so a default-initialized value reads as IsOver.
 */
namespace Arction.LightningChartUltimate
{
	enum MouseOverStatus
	{
		IsOver,
		NotOver,
		Unknown
	}
}
