// Written from its callers (012's surface mesh series tells the surface what to rebuild after a change).
using System;

namespace Arction.Wpf.Charting.Series3D
{
    [Flags]
    internal enum RenderRebuildingModeFlags
    {
        None = 0,
        /// <summary>Recompute the lighting (normals).</summary>
        ResetLight = 1,
        /// <summary>Rebuild the geometry handed to the renderer.</summary>
        ResetRenderer = 2
    }
}
