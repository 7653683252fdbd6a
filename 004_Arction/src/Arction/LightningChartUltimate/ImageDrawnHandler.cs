/*
 * A delegate type that takes no arguments and returns nothing, so handlers get no event data.
 */
namespace Arction.LightningChartUltimate
{
		internal delegate void ImageDrawnHandler();
}
