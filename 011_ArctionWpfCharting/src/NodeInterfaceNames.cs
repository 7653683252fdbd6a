// 011 names the chart's internal node interface IChartNodeInt and two 025 files name it IChartNodeInternal;
// 025 also calls it INodeOwner; it is one interface, 025's A.A.
global using IChartNodeInt = A.A;
global using IChartNodeInternal = A.A;
global using INodeOwner = A.A;
// 025's 3D options and pie view call it IBase and TreeOwner.
global using IBase = A.A;
global using TreeOwner = A.A;
