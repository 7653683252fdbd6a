// Written from its callers (012's PointLineSeriesBase, which frees it): the vertex buffer of the points pushed in by
// scrolling. Nothing in this tree builds one; the series only releases it.
using System;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class ScrollPushVertexBuffer : IDisposable
    {
        internal bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
