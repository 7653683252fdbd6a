// Written from its callers (012's surface and intensity series): an index buffer the renderer made from a DJ.
using System;

namespace A
{
    internal class QD : IDisposable
    {
        internal bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
