/*
 * Groups bar values with the series they belong to, together with the group's position, index,
 * value count and width. Each of these starts at zero or empty.
 */
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using System.Collections.Generic;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate;

namespace A
{
	class BarGroup
	{

		internal double Position = 0;
		internal List<BarSeriesValue> Values = new List<BarSeriesValue>();
        internal List<BarSeries> SeriesList = new List<BarSeries>();
		internal int GroupIndex = 0;
		internal int ValueCount = 0;
		internal double Width = 0;

	}
}
