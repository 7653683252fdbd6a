// Written from its callers (012's 3D point line series receives the area a mouse move happened in; nothing reads it).
namespace Arction.Wpf.Charting
{
    internal interface IChartArea
    {
    }
}
