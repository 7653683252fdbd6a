// Written from its callers (012's PointLineSeriesBase, which frees it): the vertex buffer of the point-line pushed
// in by scrolling. Nothing in this tree builds one; the series only releases it.
using System;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class PointLineVertexBuffer : IDisposable
    {
        public void Dispose()
        {
            // Nothing to free: nothing in this build fills the buffer (no device vertex buffer is made).
        }
    }
}
