// Written from its callers: 012's line collection keeps its screen line geometry as a LineList, built by the
// rendering engine's ZG, whose result is the chart's 2D primitive A.XI (a line list of screen points).
namespace Arction.Wpf.Charting
{
    internal abstract class LineList
    {
    }
}
