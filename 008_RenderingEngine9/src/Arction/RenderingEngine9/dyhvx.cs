using System;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Vertex buffer the engine registers and releases itself (the dynamic surface buffers).
    /// </summary>
    class dyhvx : SharpDX.Direct3D9.VertexBuffer
    {
        [NonSerialized]
        internal Arction.RenderingEngine.IRenderingEngine renderingEngine;

        public dyhvx(Arction.RenderingEngine.IRenderingEngine engine, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, SharpDX.Direct3D9.VertexFormat format, SharpDX.Direct3D9.Pool pool)
            : base(device, sizeInBytes, usage, format, pool)
        {
            renderingEngine = engine;
        }

        /// <summary>Releases the buffer.</summary>
        internal void xygss()
        {
            base.Dispose();
        }
    }
}
