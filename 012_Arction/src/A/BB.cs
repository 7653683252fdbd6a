// Written from its callers (012's mesh model): a texture of a mesh material.
using System;

namespace A
{
    internal partial class BB : IDisposable
    {
        /// <summary>Set once the texture is disposed.</summary>
        internal bool I;

        public void Dispose()
        {
            I = true;
        }
    }
}
