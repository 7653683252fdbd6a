// Written from its callers: 012's line collection keeps the lines of its Direct3D 11 pass as a LineListDx11, built
// by the chart's GDI painter (QAB.IB), whose result is the outline shape A.XG.
namespace Arction.Wpf.Charting
{
    internal abstract class LineListDx11
    {
    }
}
