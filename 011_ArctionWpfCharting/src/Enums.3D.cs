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
