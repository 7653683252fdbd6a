/*
 * Holds the GPU-side draw state for instanced column drawing, for rectangle instancing and for
 * volume rendering. InstancingData11 tracks a window of columns inside a DrawColumnData array,
 * which may wrap past the end of the array. It raises a flag whenever the array, the window or a
 * forced update changes, and it keeps the drawn column count in step with the window.
 * RectInstancingData11 owns one replaceable instancing buffer. VolumeData11 holds the Direct3D 11
 * buffers, views and textures that a volume needs. Each holder releases its resources only when
 * disposed with disposing true, but clears its references on either path.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

using RenderingEngineBase = Arction.RenderingEngine.RenderingEngineBase;
using RenderingEngine11 = Arction.RenderingEngine11.RenderingEngine11;
using Direct3D11 = SharpDX.Direct3D11;

using SharpDX;
using SharpDX.Direct3D;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Direct2D1 = SharpDX.Direct2D1;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine11
{
	internal class InstancingData11 : DrawData
	{
		internal GpuBuffer11 m_instancingBuffer;
		internal DrawColumnData[] m_drawColumnData;

		/// <summary>
		/// m_startColumnIndex and m_endColumnIndex are inclusive indices into m_drawColumnData, and
		/// m_columnCount is that array's length. m_drawnCount is derived from the three in
		/// UpdateDrawCount.
		/// </summary>
		internal int m_columnCount, m_startColumnIndex, m_endColumnIndex, m_drawnCount;
		internal int m_instanceDataStride;
		/// <summary>
		/// Only changes when an update is forced, so it keeps the start index of the last forced
		/// update while later unforced updates move the window.
		/// </summary>
		internal int m_rectStartColumnIndex;
		internal bool m_rectNeedsAdditionalUpdating;
		internal int m_dataPointerSize;
		internal RenderingEngine11 m_renderingEngine11;
		/// <summary>
		/// Starts true, but the constructor's first UpdateDataToDraw call sets it again, to true,
		/// because it forces the update.
		/// </summary>
		internal bool m_needsUpdating = true;
		public InstancingData11(RenderingEngine11 renderingEngine, DrawColumnData[] drawColumnData, int startColumnIndex, int endColumnIndex)
		{
			m_renderingEngine11 = renderingEngine;
			// Passing true both marks the data as needing an update and records startColumnIndex
			// as the rectangle start.
			UpdateDataToDraw(drawColumnData, startColumnIndex, endColumnIndex, true);
		}
		public void UpdateDataToDraw(DrawColumnData[] drawColumnData, int startColumnIndex, int endColumnIndex, bool needsAdditionalUpdating)
		{
			m_rectNeedsAdditionalUpdating = needsAdditionalUpdating;
			if (m_rectNeedsAdditionalUpdating)
			{
				m_rectStartColumnIndex = startColumnIndex;
			}
			// Must be computed before the fields below are overwritten. The array is compared by
			// reference, so writing new values into the same array leaves the flag false unless an
			// index changed or the update is forced.
			m_needsUpdating = (m_drawColumnData != drawColumnData) || (m_startColumnIndex != startColumnIndex) || (m_endColumnIndex != endColumnIndex) || m_rectNeedsAdditionalUpdating;
			m_drawColumnData = drawColumnData;
			m_startColumnIndex = startColumnIndex;
			m_endColumnIndex = endColumnIndex;
			// drawColumnData must not be null, because its Length is read here.
			m_columnCount = m_drawColumnData.Length;
			UpdateDrawCount();
		}
		internal void UpdateDrawCount()
		{
			// A start not above the end is a plain range. For example, start 3 and end 5 gives 3
			// columns.
			if (m_endColumnIndex >= m_startColumnIndex)
			{
				m_drawnCount = (m_endColumnIndex - m_startColumnIndex + 1);
			}
			else
			{
				// A window that wraps past the end of the array. For example, 10 columns with
				// start 7 and end 2 gives 10 - 7 + 2 + 1 = 6 columns (7, 8, 9, 0, 1, 2).
				m_drawnCount = (m_columnCount - m_startColumnIndex + m_endColumnIndex + 1);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_instancingBuffer != null)
				{
					RenderingEngineBase.DisposeItem(ref m_instancingBuffer);
				}
			}
			// References are cleared even when disposing is false, so the holder cannot be reused
			// after either path.
			m_instancingBuffer = null;
			m_drawColumnData = null;
			m_renderingEngine11 = null;

			base.Dispose(disposing);
		}
	}

	internal class RectInstancingData11 : DrawData
	{
		internal GpuBuffer11 m_instancingBuffer;
		internal RenderingEngine11 m_renderingEngine11;
		internal GpuBuffer11 InstancingBuffer
		{
			get
			{
				return m_instancingBuffer;
			}
			// The holder owns its buffer: assigning a new one disposes the previous buffer first.
			set
			{
				if (m_instancingBuffer != null)
				{
					m_instancingBuffer.Dispose();
				}
				m_instancingBuffer = value;
			}
		}
		internal bool forceUpdate = true;
		public RectInstancingData11(RenderingEngine11 renderingEngine11)
		{
			m_renderingEngine11 = renderingEngine11;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_instancingBuffer != null)
				{
					m_instancingBuffer.Dispose();
				}
			}
			m_instancingBuffer = null;
			m_renderingEngine11 = null;

			base.Dispose(disposing);
		}
	}

	public class VolumeData11 : VolumeData
	{
		[NonSerialized]
		public Direct3D11.Buffer m_vertexBuffer;
		[NonSerialized]
		public Direct3D11.Buffer m_indexBuffer;
		[NonSerialized]
		public Direct3D11.VertexBufferBinding m_vertexBufferBinding;
		[NonSerialized]
		public Direct3D11.ShaderResourceView m_shaderResourceViewTexture;
		[NonSerialized]
		public Direct3D11.Buffer m_bufferVolumeParam;
		[NonSerialized]
		public Direct3D11.Buffer m_bufferVolumeSettings;
		[NonSerialized]
		public Direct3D11.ShaderResourceView m_backFaceResource;
		[NonSerialized]
		public Direct3D11.Texture2D m_backFace;
		[NonSerialized]
		public Direct3D11.RenderTargetView m_backBufferRenderTargetView;

		public VolumeData11(IRenderingEngine rd)
			: base(rd)
		{
		}

		/// <summary>
		/// Releases each non-null GPU object, the inherited sampling rate manager and the texture
		/// only when disposing is true. The fields are nulled on both paths before the base class
		/// runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_vertexBuffer != null)
				{
					m_vertexBuffer.Dispose();
				}
				if (m_indexBuffer != null)
				{
					m_indexBuffer.Dispose();
				}
				if (m_shaderResourceViewTexture != null)
				{
					m_shaderResourceViewTexture.Dispose();
				}
				if (m_samplingRateManager != null)
				{
					m_samplingRateManager.Dispose();
				}
				if (m_backFaceResource != null)
				{
					m_backFaceResource.Dispose();
				}
				if (m_backFace != null)
				{
					m_backFace.Dispose();
				}
				if (m_backBufferRenderTargetView != null)
				{
					m_backBufferRenderTargetView.Dispose();
				}
				if (m_bufferVolumeParam != null)
				{
					m_bufferVolumeParam.Dispose();
				}
				if (m_bufferVolumeSettings != null)
				{
					m_bufferVolumeSettings.Dispose();
				}
				DisposeTexture();
			}
			m_vertexBuffer = null;
			m_indexBuffer = null;
			m_shaderResourceViewTexture = null;
			m_samplingRateManager = null;
			m_backFaceResource = null;
			m_backFace = null;
			m_backBufferRenderTargetView = null;
			m_bufferVolumeParam = null;
			m_bufferVolumeSettings = null;

			base.Dispose(disposing);
		}
	}

}
