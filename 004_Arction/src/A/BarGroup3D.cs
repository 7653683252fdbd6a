/*
 * Holds the values of one 3D bar group together with the group's position, offset and width, all
 * of which start at zero.
 */
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using System.Collections.Generic;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate;

namespace A
{
	class BarGroup3D
	{
		internal double Position = 0;
			
		internal List<BarSeriesValue3D> Values = new List<BarSeriesValue3D>();
		internal double Offset = 0;
		internal double Width = 0;

	}
}
