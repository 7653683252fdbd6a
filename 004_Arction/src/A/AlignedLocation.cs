/*
 * Holds a point together with the horizontal and vertical alignment to use at it.
 */
using Arction.LightningChartUltimate.Axes;

namespace A
{
	class AlignedLocation
	{
		internal Arction.LightningChartUltimate.Alignment HorizontalAlign;
		internal Arction.LightningChartUltimate.Alignment VerticalAlign;
		internal Arction.LightningChartUltimate.PointFloat Location;
	}
}
