// Other spellings of the chart's enumerations that callers use (one type each).
// 012's 3D axes and walls, 025's 3D view and several XY files name the axis scale type AxisScaleType.
global using AxisScaleType = Arction.Wpf.Charting.ScaleType;
