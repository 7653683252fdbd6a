// Other spellings of the chart's types that the XY series drawing uses (one type each).
// 011's line series cursor over high-low series (LightningChart.40) names the series' Y axis (cjkls) FastPointLineSeries.
global using FastPointLineSeries = Arction.Wpf.Charting.Axes.AxisY;
