// Written from its callers (012's surface and intensity series): a vertex buffer the renderer made from a DJ.
using System;

namespace A
{
    internal class PD : IDisposable
    {
        internal bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
