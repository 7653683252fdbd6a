using System;
using SharpDX.Direct3D9;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9 {
	/// <summary>
	/// Index buffer that records its owning rendering engine.
	/// </summary>
	partial class DxIndexBuffer : SharpDX.Direct3D9.IndexBuffer {
		/// <summary>For internal use</summary>
		[NonSerialized]
		internal Arction.RenderingEngine.IRenderingEngine renderingEngine;

		/// <summary>Creates an index buffer owned by the given rendering engine</summary>
		public DxIndexBuffer(Arction.RenderingEngine.IRenderingEngine engine, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, SharpDX.Direct3D9.Pool pool, bool sixteenBit)
			: base(device, sizeInBytes, usage, pool, sixteenBit) {
			renderingEngine = engine;
		}

		/// <summary>For internal use</summary>
		internal void ReleaseBuffer() {
			// Calls the base Dispose directly, bypassing any override in this class.
			base.Dispose();
		}
	}
}
