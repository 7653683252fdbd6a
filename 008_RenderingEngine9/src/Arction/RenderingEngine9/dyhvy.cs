using System;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Index buffer the engine registers and releases itself.
    /// </summary>
    class dyhvy : SharpDX.Direct3D9.IndexBuffer
    {
        [NonSerialized]
        internal Arction.RenderingEngine.IRenderingEngine renderingEngine;

        public dyhvy(Arction.RenderingEngine.IRenderingEngine engine, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, SharpDX.Direct3D9.Pool pool, bool sixteenBit)
            : base(device, sizeInBytes, usage, pool, sixteenBit)
        {
            renderingEngine = engine;
        }

        /// <summary>Releases the buffer.</summary>
        internal void jtcms()
        {
            base.Dispose();
        }
    }
}
