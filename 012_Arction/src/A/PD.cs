// Written from its callers (012's surface and intensity series): a vertex buffer the renderer made from a DJ.
using System;

namespace A
{
    internal class PD : IDisposable
    {
        internal bool IsDisposed;

        /// <summary>The Direct3D 9 buffer behind the handle, when a device made one (012's intensity series writes
        /// values and colours into it); the chart's rendering engine keeps its own draw data, so here none.</summary>
        internal SharpDX.Direct3D9.VertexBuffer Buffer;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
