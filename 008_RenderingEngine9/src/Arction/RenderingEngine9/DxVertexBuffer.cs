using System;
using SharpDX.Direct3D9;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9 {
	/// <summary>
	/// For internal use. DirectX 9 Vertex Buffer class that is used in Arction RenderingEngine DirectX 9 version.
	/// </summary>
	partial class DxVertexBuffer : SharpDX.Direct3D9.VertexBuffer {
		/// <summary>
		/// Excluded from serialization; the engine reference must be set again after any
		/// deserialization.
		/// </summary>
		[NonSerialized]
		internal Arction.RenderingEngine.IRenderingEngine renderingEngine;

		/// <summary>Creates a vertex buffer owned by the given rendering engine</summary>
		public DxVertexBuffer(Arction.RenderingEngine.IRenderingEngine engine, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, SharpDX.Direct3D9.VertexFormat format, SharpDX.Direct3D9.Pool pool)
			: base(device, sizeInBytes, usage, format, pool) {
			renderingEngine = engine;
		}

		/// <summary>
		/// Calls the base Dispose directly, so an override in this class would not run.
		/// </summary>
		internal void ReleaseBuffer() {
			base.Dispose();
		}
	}
}
