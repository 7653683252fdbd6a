using System;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a vertex buffer a high-low series drew its area with (its draw data), released
    /// when the series' graphics go.
    /// </summary>
    internal class VertexBufferResource : IDisposable
    {
        internal DrawData DrawData;

        public void Dispose()
        {
            DrawData.DisposeAndNull(ref DrawData);
        }
    }
}
