// Written from its callers (the chart's 3D frame reads and clears the view's requests and orders the 3D series'
// transparent triangles).
using System;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>Requests of the 3D view to the next frame.</summary>
    [Flags]
    internal enum View3DState
    {
        None = 0,
        NeedRecalcAxisTicks = 1,
        NeedRender = 2,
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>How a 3D series' transparent triangles are drawn: as they come, ordered by their distance to the
    /// camera, or blended by the shader's approximation.</summary>
    public enum TransparencyRenderMode
    {
        Unordered = 0,
        OrderingTriangles = 1,
        ShaderApproximation = 2,
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>How a 3D point-line series keeps its points: full 3D points (025 calls it DefaultPointsRange), compact
    /// points, or compact points with a colour each.</summary>
    public enum PointsType3D
    {
        Points3D = 0,
        CompactPoints = 1,
        CompactPointsColor = 2,
        DefaultPointsRange = Points3D,
    }
}
