// Written from its callers (the chart's 3D frame reads and clears the view's requests).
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
