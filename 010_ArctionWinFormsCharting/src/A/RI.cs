using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// A series whose points take per-point colours (written for this build from the chart's calls): which colour
    /// of the point shape the per-point colours replace (IHC).
    /// </summary>
    internal interface RI
    {
        PointColoringTarget IHC { get; }
    }
}
