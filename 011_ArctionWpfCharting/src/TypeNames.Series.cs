// Other spellings of the chart's types that the XY series drawing uses (one type each).
// 011's line series cursor over high-low series (LightningChart.VectorCursors.cs) names the series' Y axis (cjkls) FastPointLineSeries.
global using FastPointLineSeries = Arction.Wpf.Charting.Axes.AxisY;
