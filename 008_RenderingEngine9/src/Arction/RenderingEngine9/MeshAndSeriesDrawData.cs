/*
 * Holds per-object draw data for the DirectX 9 engine. EngineDrawData carries what meshes and
 * series share: 16-bit or 32-bit indices, line styling and a texture id owned by the engine.
 * Copying that id adds an engine reference, and dropping it calls the engine's DisposeTexture.
 * MeshDrawData holds one of several vertex array kinds plus DirectX buffers it disposes, and
 * offers ResizeArrays and AppendFrom for merging meshes into one. SeriesDrawData holds line and
 * area vertices and checks in IsValid that their counts suit its primitive type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX.Direct3D9;
using SharpDX;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine9 {
	partial class EngineDrawData : Arction.RenderingEngine.DrawData {
		internal Arction.RenderingDefinitions.LineAntialias lineAntialias;
		internal float lineWidth = 1F;//line width
		internal ushort[] indices16;
		internal uint[] indices32;
		internal Arction.RenderingDefinitions.LinePattern linePattern = (Arction.RenderingDefinitions.LinePattern)(-1);
		internal Arction.RenderingEngine.TextureUVBase textureUV;
		internal int patternFactor = 1;
		internal System.Drawing.Color lineColor = System.Drawing.Color.White;
		internal Arction.RenderingEngine9.RenderingEngine9 engine;
		internal int textureId = -1;
		/// <summary>
		/// The 16-bit array wins when both are set. With no indices the count is 0, which IsValid
		/// treats like unindexed data only when both arrays are null.
		/// </summary>
		internal int IndexCount {
			get {
				if (indices16 != null) return indices16.Length;
				if (indices32 != null) return indices32.Length;
				return 0;
			}
		}
		public EngineDrawData(Arction.RenderingEngine9.RenderingEngine9 renderingEngine) {
			this.engine = renderingEngine;
		}

		#region IDisposable Members

		/// <summary>
		/// The engine is called only on the disposing path. Otherwise the id and UV data are simply
		/// dropped, and the base class is disposed last.
		/// </summary>
		override protected void Dispose(bool disposing) {
			if (disposing) {
				//free NATIVE RESOURCES
				ReleaseTexture();
			}
			//FREE OTHER RESOURCES
			engine = null;
			textureId = -1;
			textureUV = null;

			base.Dispose(disposing);
		}
		#endregion
		/// <summary>
		/// Sets textureId to -1, so a later Dispose does not release the same texture again.
		/// </summary>
		public override void DisposeTextures() {
			base.DisposeTextures();
			ReleaseTexture();
		}
		/// <summary>
		/// The id is reset even when no engine is attached, so no later call can release it a
		/// second time.
		/// </summary>
		private void ReleaseTexture() {
			if (0 <= textureId) {
				if (null != engine) {
					engine.DisposeTexture(textureId);
				}
				textureId = -1;
			}
			textureUV = null;
		}

		/// <summary>
		/// Each index array is deep-copied only when non-empty. An empty array leaves the target's
		/// field unchanged, which is null for a freshly built object. textureUV is shared by
		/// reference. The shared texture id gets one extra engine reference, matching the release
		/// each owner makes in ReleaseTexture.
		/// </summary>
		internal void CopyBaseTo(EngineDrawData target) {
			if (indices16 != null && 0 < indices16.Length) {
				target.indices16 = new ushort[indices16.Length];
				indices16.CopyTo(target.indices16, 0);
			}
			if (indices32 != null && 0 < indices32.Length) {
				target.indices32 = new uint[indices32.Length];
				indices32.CopyTo(target.indices32, 0);
			}
			target.textureUV = this.textureUV;

			target.textureId = textureId;
			if (0 <= target.textureId) {
				engine.AddReferenceToTexture(target.textureId, 1);
			}
			target.lineWidth = this.lineWidth;
			target.linePattern = this.linePattern;
			target.patternFactor = this.patternFactor;
			target.lineAntialias = this.lineAntialias;
			target.lineColor = this.lineColor;
		}
	}
	partial class MeshDrawData : EngineDrawData {
		/// <summary>
		/// Only one vertex array is expected to be in use. Every getter below takes the first
		/// non-null one, in the order 1 to 5.
		/// </summary>
		internal Arction.RenderingDefinitions.DrawDataType3D dataType;
		internal dyhwr[] vertexArray1;
		internal dyhwn[] vertexArray2;
		internal dyhwo[] vertexArray3;
		internal dyhwt[] vertexArray4;
		internal dyhws[] vertexArray5;
		internal Vector3[] vectorArray1;
		/// <summary>
		/// Device buffers released in Dispose; Copy does not carry them over, so a copy starts
		/// without them.
		/// </summary>
		internal DxIndexBuffer indexBuffer;
		internal DxVertexBuffer vertexBuffer;
		internal DxVertexBuffer vertexBuffer2;
		internal DxVertexBuffer vertexBuffer3;
		internal dyhwu[] auxiliaryVertices;
		internal Vector3[] vectorArray2;
		internal Vector2[] uvArray;
		internal Vector3[] vectorArray3;
		internal Vector3[] vectorArray4;
		internal int[] intArray;
		internal float floatValue1;
		internal float floatValue2;
		internal float floatValue3;
		internal bool flagValue;

		public MeshDrawData(Arction.RenderingEngine9.RenderingEngine9 renderingEngine)
			: base(renderingEngine) {
		}


		#region IDisposable Members

		/// <summary>
		/// Releases the device buffers before base.Dispose, which then drops the texture. The
		/// references are cleared on both paths.
		/// </summary>
		override protected void Dispose(bool disposing) {
			if (disposing) {
				//free NATIVE RESOURCES
				if (null != vertexBuffer)
                    vertexBuffer.Dispose();
				if (null != indexBuffer)
                    indexBuffer.Dispose();
				if (null != vertexBuffer2)
                    vertexBuffer2.Dispose();
				if (null != vertexBuffer3)
                    vertexBuffer3.Dispose();
			}
			//FREE OTHER RESOURCES
			vertexBuffer = null;
			indexBuffer = null;
			vertexBuffer2 = null;
			vertexBuffer3 = null;
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Returns the length of the first non-null vertex array, or 0 when there is none.
		/// </summary>
		internal int VertexCount {
			get {
				if (null != vertexArray1) return vertexArray1.Length;
				if (null != vertexArray2) return vertexArray2.Length;
				if (null != vertexArray3) return vertexArray3.Length;
				if (null != vertexArray4) return vertexArray4.Length;
				if (null != vertexArray5) return vertexArray5.Length;
				return 0;
			}
		}
		/// <summary>
		/// When no vertex array is set, the result is typeof(object). That matches no branch in
		/// ResizeArrays, so such a call resizes only the indices.
		/// </summary>
		internal Type GetVertexType() {
			if (null != vertexArray1) return vertexArray1[0].GetType();
			if (null != vertexArray2) return vertexArray2[0].GetType();
			if (null != vertexArray3) return vertexArray3[0].GetType();
			if (null != vertexArray4) return vertexArray4[0].GetType();
			if (null != vertexArray5) return vertexArray5[0].GetType();

			return new object().GetType();
		}
		/// <summary>
		/// Array.Resize keeps existing elements and pads with defaults, and a null array becomes a
		/// new one. Only the indices already present are resized, 16-bit first; with neither
		/// present, no index array is created.
		/// </summary>
		internal void ResizeArrays(Type vertexType, int vertexCount, int indexCount) {
			if (vertexType == typeof(dyhwr))
				Array.Resize(ref this.vertexArray1, vertexCount);
			else if (vertexType == typeof(dyhwn))
				Array.Resize(ref this.vertexArray2, vertexCount);
			else if (vertexType == typeof(dyhwo))
				Array.Resize(ref this.vertexArray3, vertexCount);
			else if (vertexType == typeof(dyhwt))
				Array.Resize(ref this.vertexArray4, vertexCount);
			else if (vertexType == typeof(Arction.RenderingEngine9.dyhws))
				Array.Resize(ref this.vertexArray5, vertexCount);

			if (null != indices16)
				Array.Resize(ref indices16, indexCount);
			else if (null != indices32)
				Array.Resize(ref indices32, indexCount);
		}
		/// <summary>
		/// Copies source's vertices into this mesh at vertexOffset, then writes its indices at
		/// indexOffset, shifted by vertexOffset so they point at the copied vertices. Source
		/// indices 0, 1, 2 with vertexOffset 10 and indexOffset 6 land as 10, 11, 12 in slots 6 to
		/// 8. This mesh must already be sized, for example by ResizeArrays, and use the same array
		/// kinds as source. The ushort cast keeps only the low 16 bits, so a 16-bit merge must stay
		/// under 65536 vertices.
		/// </summary>
		internal void AppendFrom(Arction.RenderingEngine9.MeshDrawData source, int vertexOffset, int indexOffset) {
			if (null != this.vertexArray1)
				Array.Copy(source.vertexArray1, 0, this.vertexArray1, vertexOffset, source.vertexArray1.Length);
			else if (null != this.vertexArray2)
				Array.Copy(source.vertexArray2, 0, this.vertexArray2, vertexOffset, source.vertexArray2.Length);
			else if (null != this.vertexArray3)
				Array.Copy(source.vertexArray3, 0, this.vertexArray3, vertexOffset, source.vertexArray3.Length);
			else if (null != this.vertexArray4)
				Array.Copy(source.vertexArray4, 0, this.vertexArray4, vertexOffset, source.vertexArray4.Length);
			else if (null != this.vertexArray5)
				Array.Copy(source.vertexArray5, 0, this.vertexArray5, vertexOffset, source.vertexArray5.Length);

			if (null != source.indices16) {
				for (int i = 0; i < source.IndexCount; i++) {
					indices16[i + indexOffset] = (ushort)(source.indices16[i] + vertexOffset);
				}
			}
			else if (null != source.indices32) {
				for (int i = 0; i < source.IndexCount; i++) {
					indices32[i + indexOffset] = (uint)(source.indices32[i] + vertexOffset);
				}
			}
		}

		/// <summary>
		/// Vertex, auxiliary and index arrays are deep-copied. uvArray, vectorArray1, vectorArray3,
		/// vectorArray4 and intArray are shared, so edits through either object show in both.
		/// vectorArray2, the float values, flagValue and the device buffers keep their defaults in
		/// the copy.
		/// </summary>
		public override Arction.RenderingEngine.DrawData Copy() {
			base.Copy();
			var result = new Arction.RenderingEngine9.MeshDrawData(this.engine);
			CopyBaseTo(result);
			result.dataType = this.dataType;
			if (null != vertexArray1) {
				result.vertexArray1 = new dyhwr[vertexArray1.Length];
				Array.Copy(vertexArray1, result.vertexArray1, vertexArray1.Length);
			}
			if (null != vertexArray2) {
				result.vertexArray2 = new dyhwn[vertexArray2.Length];
				Array.Copy(vertexArray2, result.vertexArray2, vertexArray2.Length);
			}
			if (null != vertexArray3) {
				result.vertexArray3 = new dyhwo[vertexArray3.Length];
				Array.Copy(vertexArray3, result.vertexArray3, vertexArray3.Length);
			}
			if (null != vertexArray4) {
				result.vertexArray4 = new dyhwt[vertexArray4.Length];
				Array.Copy(vertexArray4, result.vertexArray4, vertexArray4.Length);
			}
			if (null != vertexArray5) {
				result.vertexArray5 = new dyhws[vertexArray5.Length];
				Array.Copy(vertexArray5, result.vertexArray5, vertexArray5.Length);
			}
			if (null != auxiliaryVertices) {
				result.auxiliaryVertices = new dyhwu[auxiliaryVertices.Length];
				Array.Copy(auxiliaryVertices, result.auxiliaryVertices, auxiliaryVertices.Length);
			}
			if (null != indices16) {
				result.indices16 = new ushort[indices16.Length];
				Array.Copy(indices16, result.indices16, indices16.Length);
			}
			if (null != indices32) {
				result.indices32 = new uint[indices32.Length];
				Array.Copy(indices32, result.indices32, indices32.Length);
			}
			result.uvArray = uvArray;
			result.vectorArray4 = vectorArray4;
			result.vectorArray3 = vectorArray3;
			result.intArray = intArray;
			result.vectorArray1 = vectorArray1;
			return result;
		}
	}
	partial class SeriesDrawData : EngineDrawData {//Line and area series
		internal dyhwc primitiveType;
		internal dyhwi[] vertexArray1;
		internal dyhwf[] vertexArray2;
		internal dyhwg[] vertexArray3;
		internal RawVector2[] points;
		internal ColorBGRA[] colors;
		internal dyhxa[] vertexArray4;
		public SeriesDrawData(Arction.RenderingEngine9.RenderingEngine9 renderingEngine)
			: base(renderingEngine) {
			this.engine = renderingEngine;
		}
		/// <summary>
		/// Only non-empty arrays are deep-copied, so an empty array in this object stays null in
		/// the copy.
		/// </summary>
		public override Arction.RenderingEngine.DrawData Copy() {
			base.Copy();
			var result = new Arction.RenderingEngine9.SeriesDrawData(this.engine);
			CopyBaseTo(result);
			if (null != points && 0 < points.Length) {
				result.points = new RawVector2[points.Length];
				points.CopyTo(result.points, 0);
			}
			if (null != vertexArray3 && 0 < vertexArray3.Length) {
				result.vertexArray3 = new dyhwg[vertexArray3.Length];
				vertexArray3.CopyTo(result.vertexArray3, 0);
			}
			if (null != vertexArray2 && 0 < vertexArray2.Length) {
				result.vertexArray2 = new dyhwf[vertexArray2.Length];
				vertexArray2.CopyTo(result.vertexArray2, 0);
			}
			if (null != vertexArray1 && 0 < vertexArray1.Length) {
				result.vertexArray1 = new dyhwi[vertexArray1.Length];
				vertexArray1.CopyTo(result.vertexArray1, 0);
			}
			if (null != vertexArray4 && 0 < vertexArray4.Length) {
				result.vertexArray4 = new dyhxa[vertexArray4.Length];
				vertexArray4.CopyTo(result.vertexArray4, 0);
			}
			result.primitiveType = this.primitiveType;
			result.VertexDataDirty = true;
			return result;
		}

		/// <summary>
		/// Checks points before vertexArray4. Returns -1 rather than 0 when no array is set;
		/// IsValid rejects both.
		/// </summary>
		internal int VertexCount {
			get {
				if (null != vertexArray1) return vertexArray1.Length;
				if (null != vertexArray2) return vertexArray2.Length;
				if (null != vertexArray3) return vertexArray3.Length;
				if (null != points) return points.Length;
				if (null != vertexArray4) return vertexArray4.Length;
				return -1;
			}
		}
		/// <summary>
		/// checkValues scans only the array that VertexCount chose, and fails on the first
		/// coordinate IsFloatValid rejects. The count rules follow. For example, an unindexed etttv
		/// with 7 vertices fails because 7 % 3 is 1, while 6 passes. An indexed etttr with 5
		/// indices fails on the odd count.
		/// </summary>
		public override bool IsValid(bool checkValues = false) {
			var vertexCount = this.VertexCount;
			if (vertexCount < 1) return false;
			if (checkValues) {
				if (null != vertexArray1) {
					for (int i = 0; i < vertexArray1.Length; i++) {
						if (false == IsFloatValid(vertexArray1[i].cxmsu)
						|| false == IsFloatValid(vertexArray1[i].cxmsv)
						|| false == IsFloatValid(vertexArray1[i].cxmsw)
						) return false;
					}
				}
				else if (null != vertexArray2) {
					for (int i = 0; i < vertexArray2.Length; i++) {
						if (false == IsFloatValid(vertexArray2[i].ysllo)
						|| false == IsFloatValid(vertexArray2[i].ysllp)
						) return false;
					}
				}
				else if (null != vertexArray3) {
					for (int i = 0; i < vertexArray3.Length; i++) {
						if (false == IsFloatValid(vertexArray3[i].xsqfi)
						|| false == IsFloatValid(vertexArray3[i].xsqfj)
						) return false;
					}
				}
				else if (null != points) {
					for (int i = 0; i < points.Length; i++) {
						if (false == IsFloatValid(points[i].X)
						|| false == IsFloatValid(points[i].Y)
						) return false;
					}
				}
				else if (null != vertexArray4) {
					for (int i = 0; i < vertexArray4.Length; i++) {
						if (false == IsFloatValid(vertexArray4[i].oprcx)
						|| false == IsFloatValid(vertexArray4[i].oprcy)
						|| false == IsFloatValid(vertexArray4[i].oprcz)
						|| false == IsFloatValid(vertexArray4[i].oprdc)
						|| false == IsFloatValid(vertexArray4[i].oprdd)
						|| false == IsFloatValid(vertexArray4[i].oprda)
						) return false;
					}
				}
			}

			// The count of at least 1 was already checked above, so ettty needs nothing more.
			if (dyhwc.ettty == primitiveType) return true;

			if (null == indices16 && null == indices32) {//Not indexed
				if (dyhwc.etttr == primitiveType) {//Isolated lines
					return 0 == (vertexCount % 2);
				}
				else if (dyhwc.etttt == primitiveType) {//Isolated Strip
					return 0 == (vertexCount % 2);
				}
				else if (dyhwc.etttu == primitiveType) {//Line strip
					return 1 < vertexCount;
				}
				else if (dyhwc.ettts == primitiveType) {//Area strip
					return 1 < vertexCount;
				}
				else if (dyhwc.etttx == primitiveType) {//Isolated Triangle
					return 2 < vertexCount && 0 == (vertexCount % 3);
				}
				else if (dyhwc.etttv == primitiveType) {//Triangle List
					return 2 < vertexCount && 0 == (vertexCount % 3);
				}
				else if (dyhwc.etttw == primitiveType) {//Triangle Strip
					return 2 < vertexCount;
				}
			}
			else {//Indexed
				var indexCount = this.IndexCount;
				// An index array that exists but is empty skips every rule and ends in the final
				// false.
				if (0 < indexCount) {
					if (dyhwc.etttr == primitiveType) {//Lines
						return 1 < indexCount && 0 == (indexCount % 2);
					}
					else if (dyhwc.etttt == primitiveType) {//Isolated Strip
						return 1 < indexCount && 0 == (vertexCount % 2);
					}
					else if (dyhwc.etttu == primitiveType) {//Line Strip
						return 1 < indexCount && 1 < vertexCount;
					}
					else if (dyhwc.ettts == primitiveType) {//Area Strip
						return 1 < indexCount && 1 < vertexCount;
					}
					else if (dyhwc.etttx == primitiveType) {//Isolated Triangle
						return 2 < indexCount && 0 == (indexCount % 3);
					}
					else if (dyhwc.etttv == primitiveType) {//Triangle List
						return 2 < indexCount && 0 == (indexCount % 3);
					}
					else if (dyhwc.etttw == primitiveType) {//Triangle Strip
						// Indexed strips here need at least three indices; each further index adds
						// a triangle.
						return 2 < indexCount;
					}
				}

			}
			// Reached for a primitive type with no rule here, or for indexed data with no indices.
			return false;
		}
	}
}
