// Written for this build from their callers (the 3D, round and pie views' group).
namespace Arction.WinForms.Charting
{
    /// <summary>The chart element a title belongs to (the round series' titles).</summary>
    public enum ChartElement
    {
        SeriesBase,
    }

    /// <summary>What a node's invalidation asks for (the 3D view's annotations).</summary>
    public enum Operation
    {
        InvalidateUserCustomized,
    }
}
