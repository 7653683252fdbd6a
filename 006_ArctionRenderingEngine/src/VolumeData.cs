/*
 * Holds the state for drawing one volume: a box mesh with face normals, a texture slot, shader
 * parameter vectors and a sampling-rate manager. The constructor keeps the engine only through a
 * weak reference and builds a box centred on the origin. DisposeTexture hands the texture back to
 * that engine if the engine is still alive, then marks the slot empty. Dispose releases the
 * manager and the texture, nulls the mesh arrays and sets the flag that IsDisposed reports.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.RenderingEngine
{
	public class VolumeData : IVolumeData, IDisposable
	{
		/// <summary>
		/// Vertex layout of six floats, position then normal, so Size is 24 bytes and matches
		/// m_vertexStride.
		/// </summary>
		public struct Vector3Normal3
		{
			public Vector3 Position;

			public Vector3 Normal;

			public const int Size = 24;

			public Vector3Normal3(float xvalue, float yvalue, float zvalue, float nxvalue, float nyvalue, float nzvalue)
			{
				this.Position.X = xvalue;
				this.Position.Y = yvalue;
				this.Position.Z = zvalue;
				this.Normal.X = nxvalue;
				this.Normal.Y = nyvalue;
				this.Normal.Z = nzvalue;
			}

			public Vector3Normal3(float xvalue, float yvalue, float zvalue, ref int color)
			{
				this.Position.X = xvalue;
				this.Position.Y = yvalue;
				this.Position.Z = zvalue;
				this.Normal.X = 0f;
				this.Normal.Y = 0f;
				this.Normal.Z = 0f;
			}

			public Vector3Normal3(Vector3 pos, Vector3 normal)
			{
				this.Position = pos;
				this.Normal = normal;
			}
		}

		[NonSerialized]
		private bool m_disposed;

		/// <summary>
		/// Weak, so this object does not keep the engine alive; Target may be null and must be
		/// checked before use, as DisposeTexture does.
		/// </summary>
		public WeakReference m_rd;

		public Vector3Normal3[] m_boundaries;

		public bool m_ClipColorRange;

		public int m_vertexStride = 24;

		/// <summary>
		/// 24 vertices means four per face of the six-faced box built by CreateBoxVertices.
		/// </summary>
		public int m_vertexCount = 24;

		/// <summary>
		/// 6 faces times 2 triangles times 3 indices gives 36.
		/// </summary>
		public int m_indexCount = 36;

		/// <summary>
		/// Face f uses vertices 4f to 4f+3 as triangles (4f, 4f+1, 4f+2) and (4f+2, 4f+1, 4f+3);
		/// for example, face 1 gives 4, 5, 6 and 6, 5, 7.
		/// </summary>
		public uint[] m_index = new uint[]
		{
			0u,
			1u,
			2u,
			2u,
			1u,
			3u,
			4u,
			5u,
			6u,
			6u,
			5u,
			7u,
			8u,
			9u,
			10u,
			10u,
			9u,
			11u,
			12u,
			13u,
			14u,
			14u,
			13u,
			15u,
			16u,
			17u,
			18u,
			18u,
			17u,
			19u,
			20u,
			21u,
			22u,
			22u,
			21u,
			23u
		};

		/// <summary>
		/// -1 marks that no texture is held; DisposeTexture acts only on values of 0 or more.
		/// </summary>
		public int m_textureIndex = -1;

		public Vector4 m_brtightness = new Vector4(1f, 1f, 1f, 1f);

		public Vector4 m_darkness = new Vector4(0f, 0f, 0f, 0f);

		public Vector4 m_sliceRangeMax = new Vector4(1f, 1f, 1f, 1f);

		public Vector4 m_sliceRangeMin = new Vector4(1f, 1f, 1f, 1f);

		public Vector4 m_tresholdsMax = new Vector4(1f, 1f, 1f, 1f);

		public Vector4 m_tresholdsMin = new Vector4(0.1f, 0.1f, 0.1f, 1f);

		public Vector4 m_ClipColorMin = new Vector4(0f, 0f, 0f, 1f);

		public Vector4 m_ClipColorMax = new Vector4(0f, 0f, 0f, 1f);

		public SamplingRateManager m_samplingRateManager = new SamplingRateManager(100, 128, 512)
		{
			m_enabled = true,
			m_manualSamplingRate = 512,
			m_targetFPS = 20
		};

		public int m_emptySpaceSkippingSamplingRate = 128;

		public RayFunction m_rayFunction = RayFunction.MIP;

		public float m_opacity = 1f;

		public float m_smoothness = 1f;

		public int m_slicesPreSide = 16;

		public int m_mapSize = 256;

		public VolumeData(IRenderingEngine rd)
		{
			this.m_rd = new WeakReference(rd);
			this.m_boundaries = VolumeData.CreateBoxVertices(1f, 1f, 1f);
		}

		/// <summary>
		/// Fills four vertices per face in the order -Z, +X, +Z, -X, +Y, -Y. The four vertices of a
		/// face share that face's outward normal, which keeps the shading flat across the face.
		/// Half-extents centre the box on the origin, so a size of 1, 1, 1 spans -0.5 to 0.5 on
		/// each axis. The vertex order of each face is the one m_index expects.
		/// </summary>
		private static VolumeData.Vector3Normal3[] CreateBoxVertices(float width, float height, float depth)
		{
			// num is post-incremented only on the Normal assignment, so each Position and Normal
			// pair goes into the same slot.
			int num = 0;
			float num2 = width / 2f;
			float num3 = height / 2f;
			float num4 = depth / 2f;
			VolumeData.Vector3Normal3[] array = new VolumeData.Vector3Normal3[24];
			array[num].Position = new Vector3(-num2, -num3, -num4);
			array[num++].Normal = new Vector3(0f, 0f, -1f);
			array[num].Position = new Vector3(-num2, num3, -num4);
			array[num++].Normal = new Vector3(0f, 0f, -1f);
			array[num].Position = new Vector3(num2, -num3, -num4);
			array[num++].Normal = new Vector3(0f, 0f, -1f);
			array[num].Position = new Vector3(num2, num3, -num4);
			array[num++].Normal = new Vector3(0f, 0f, -1f);
			array[num].Position = new Vector3(num2, -num3, -num4);
			array[num++].Normal = new Vector3(1f, 0f, 0f);
			array[num].Position = new Vector3(num2, num3, -num4);
			array[num++].Normal = new Vector3(1f, 0f, 0f);
			array[num].Position = new Vector3(num2, -num3, num4);
			array[num++].Normal = new Vector3(1f, 0f, 0f);
			array[num].Position = new Vector3(num2, num3, num4);
			array[num++].Normal = new Vector3(1f, 0f, 0f);
			array[num].Position = new Vector3(num2, -num3, num4);
			array[num++].Normal = new Vector3(0f, 0f, 1f);
			array[num].Position = new Vector3(num2, num3, num4);
			array[num++].Normal = new Vector3(0f, 0f, 1f);
			array[num].Position = new Vector3(-num2, -num3, num4);
			array[num++].Normal = new Vector3(0f, 0f, 1f);
			array[num].Position = new Vector3(-num2, num3, num4);
			array[num++].Normal = new Vector3(0f, 0f, 1f);
			array[num].Position = new Vector3(-num2, -num3, num4);
			array[num++].Normal = new Vector3(-1f, 0f, 0f);
			array[num].Position = new Vector3(-num2, num3, num4);
			array[num++].Normal = new Vector3(-1f, 0f, 0f);
			array[num].Position = new Vector3(-num2, -num3, -num4);
			array[num++].Normal = new Vector3(-1f, 0f, 0f);
			array[num].Position = new Vector3(-num2, num3, -num4);
			array[num++].Normal = new Vector3(-1f, 0f, 0f);
			array[num].Position = new Vector3(-num2, num3, -num4);
			array[num++].Normal = new Vector3(0f, 1f, 0f);
			array[num].Position = new Vector3(-num2, num3, num4);
			array[num++].Normal = new Vector3(0f, 1f, 0f);
			array[num].Position = new Vector3(num2, num3, -num4);
			array[num++].Normal = new Vector3(0f, 1f, 0f);
			array[num].Position = new Vector3(num2, num3, num4);
			array[num++].Normal = new Vector3(0f, 1f, 0f);
			array[num].Position = new Vector3(num2, -num3, -num4);
			array[num++].Normal = new Vector3(0f, -1f, 0f);
			array[num].Position = new Vector3(num2, -num3, num4);
			array[num++].Normal = new Vector3(0f, -1f, 0f);
			array[num].Position = new Vector3(-num2, -num3, -num4);
			array[num++].Normal = new Vector3(0f, -1f, 0f);
			array[num].Position = new Vector3(-num2, -num3, num4);
			array[num++].Normal = new Vector3(0f, -1f, 0f);
			return array;
		}

		public void DisposeTexture()
		{
			if (this.m_textureIndex >= 0 && this.m_rd != null)
			{
				// The engine may already have been collected, in which case its texture cannot be
				// released through it here.
				IRenderingEngine renderingEngine = this.m_rd.Target as IRenderingEngine;
				if (renderingEngine != null)
				{
					renderingEngine.DisposeTexture(this.m_textureIndex);
				}
				// The slot is reset even when the engine is gone, so a second call does nothing.
				this.m_textureIndex = -1;
			}
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			this.Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the disposing path calls into the manager and the engine; the fields below are
			// cleared in both cases.
			if (disposing)
			{
				if (this.m_samplingRateManager != null)
				{
					this.m_samplingRateManager.Dispose();
				}
				this.DisposeTexture();
			}
			// Readers of these public fields see null after disposal. A repeated Dispose finds the
			// manager null and the texture slot at -1, so it releases nothing twice.
			this.m_boundaries = null;
			this.m_samplingRateManager = null;
			this.m_index = null;
			this.m_disposed = true;
		}

		public bool IsDisposed
		{
			[DebuggerStepThrough]
			get
			{
				// Becomes true once Dispose(bool) has run, whichever path it took.
				return this.m_disposed;
			}
		}
	}
}
