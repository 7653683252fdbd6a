// 011 names the chart's internal node interface IChartNodeInt and two 025 files name it IChartNodeInternal;
// it is one interface, 025's A.A.
global using IChartNodeInt = A.A;
global using IChartNodeInternal = A.A;
