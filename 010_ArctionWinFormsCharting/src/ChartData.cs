// Written for this build from its callers (the constant line and the bar series): the change flags a series passes
// up with its change notification. Bit 0 asks the chart to render again; 32768 is the flag that a handler's
// CancelRendering adds (as the line series cursor adds it).
namespace Arction.WinForms.Charting
{
    internal static class ChartData
    {
        internal enum InvalidateFlags : uint
        {
            SeriesData = 1u,
            Fill = 1u,
            Grids = 1u,
            PreventRendering = 32768u,
        }
    }
}
