// Other spellings of the chart's enumerations that the XY series drawing uses (one type each).
// 025's stock drawing (LightningChartUltimate.LegendBoxNodeOrIcon) names the stock series' style StockSeriesDrawingStyle.
global using StockSeriesDrawingStyle = Arction.Wpf.Charting.StockStyle;
