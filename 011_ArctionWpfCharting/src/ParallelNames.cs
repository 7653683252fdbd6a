// 011's block series loops name 025's parallel options (namespace Internal) without the namespace.
global using ChartParallelOptions = Arction.Wpf.Charting.Internal.ChartParallelOptions;
