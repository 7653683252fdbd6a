using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a series that says what its point colors apply to.
    /// </summary>
    internal interface IPointColoringSource
    {
        PointColoringTarget ColoringTarget { get; }
    }
}
