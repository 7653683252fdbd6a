/*
 * Moves data between the CPU and the GPU for the Direct3D 11 engine, builds index buffers, the
 * depth-stencil texture, its view and depth-stencil states, and frees every device object.
 * UpdateCpuWritableBuffer and SetCpuWritableData both map with WriteDiscard, so each call replaces
 * the whole mapped contents of the destination. The depth-stencil texture takes its size from the
 * back buffer, and that size is kept in m_iBackBufferW and m_iBackBufferH.
 * CreateDepthStencilTexture compares those fields with the texture to decide whether to rebuild
 * it. ReleaseAll unbinds render targets and clears the main context before disposing the context
 * and the device last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Interop;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Microsoft.Win32;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using Format = SharpDX.DXGI.Format;
using Rectangle = SharpDX.Mathematics.Interop.RawRectangle;
using Resource = SharpDX.Direct3D11.Resource;
using StencilOperation = SharpDX.Direct3D11.StencilOperation;
using MapFlags = SharpDX.Direct3D11.MapFlags;

namespace Arction.RenderingEngine11
{
#region Public class: RenderingEngine 1.1

	/// <summary>
	/// Direct3D 11 -based rendering engine (wrapper).
	/// </summary>
	[Export(typeof (IRenderingEngine))]
	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
		#region Methods

		#region Internal methods

		/// <summary>
		/// Update "CpuWritable" buffer
		/// </summary>
		/// <param name="context">Direct3D device context</param>
		/// <param name="destBuffer">Buffer to update</param>
		/// <param name="data">Data</param>
		/// <param name="stride">data stride</param>
		/// <param name="count">number of elements to update</param>
		internal static void UpdateCpuWritableBuffer(DeviceContext context, Buffer destBuffer, IList data, int stride, int count, SpinLock contextLock)
		{
			// Null data is rejected first. A zero byte count or a disposed destination then
			// returns without touching the context.
			if (data == null) throw new ArgumentException("data==null");

			// Byte count copied from the start of the pinned data. For example, count 100 and
			// stride 12 give 1200 bytes, which must fit in the mapped buffer.
			int size = count*stride;

			if (size == 0 || destBuffer.IsDisposed) return;

			Partitioner.Add(destBuffer, context);

			{
				// Map and unmap on a shared immediate context are serialised here, because a
				// Direct3D 11 device context is not thread-safe.
				lock (context)
				{
					DataStream destDataStream;

					// GpuUpdateType selects the copy path. Path 0 pins and copies without locking
					// the source. Path 1 also holds data.SyncRoot, so code locking the same root
					// cannot change the list mid-copy. Any other value throws.
					switch (GpuUpdateType)
					{
						case 0:
						{
							// Pinning stops the managed array from moving while its address is
							// read. GCHandle.Alloc with Pinned throws unless data is an array of
							// blittable values.
							var dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
							var rawDataPtr = dataHandle.AddrOfPinnedObject();

							try
							{
								// 19.01.2015 - sync with monitor in the hope of stopping AMD driver crash co-occurring with Write():
								// http://forums.amd.com/game/messageview.cfm?catid=353&threadid=183992&messagedisplaymode=1
								lock (destBuffer)
								{
									// WriteDiscard returns fresh memory with the old contents
									// dropped. The destination therefore needs dynamic usage with
									// CPU write access, and only the bytes written here are
									// defined afterwards.
									context.MapSubresource(destBuffer, MapMode.WriteDiscard, MapFlags.None, out destDataStream);
									{
										destDataStream.WriteRange(rawDataPtr, size);
									}
									// The buffer must be unmapped before the GPU can use it again.
									context.UnmapSubresource(destBuffer, 0);
								}
							}
							catch (Exception ex)
							{
								throw ex;
							}
							finally
							{
								// The handle is freed in finally, so the array is unpinned even
								// when mapping or writing throws.
								dataHandle.Free();
							}

							break;
						}

						case 1:
						{
							// The source's SyncRoot is held across pinning, mapping and writing,
							// so the whole copy sees one consistent list.
							lock (data.SyncRoot)
							{
								var dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
								var rawDataPtr = dataHandle.AddrOfPinnedObject();

								// 19.01.2015 - sync with monitor in the hope of stopping AMD driver crash co-occurring with Write():
								// http://forums.amd.com/game/messageview.cfm?catid=353&threadid=183992&messagedisplaymode=1
								lock (destBuffer)
								{
									context.MapSubresource(destBuffer, MapMode.WriteDiscard, MapFlags.None, out destDataStream);
									{
										destDataStream.WriteRange(rawDataPtr, size);
									}
									context.UnmapSubresource(destBuffer, 0);
								}

								dataHandle.Free();
							}

							break;
						}

						default: throw new ArgumentException("GpuUpdateType");
					}

					// The stream is disposed once, after unmapping, whichever path filled it.
					destDataStream.Dispose();
				}
			}
		}

		/// <summary>
		/// Read 8-bit unsigned integer array from buffer.
		/// </summary>
		/// <param name="context">Direct3D device context.</param>
		/// <param name="buffer"><b>Staging</b> buffer to read.</param>
		/// <returns>Array of values in 8-bit unsigned integer array.</returns>
		internal static byte[] ReadValuesUInt8(DeviceContext context, Buffer buffer)
		{
			DataStream stream;

			// Mapping with Read waits until the GPU has finished with the buffer, so this call can
			// stall. The buffer must be a staging resource with CPU read access.
			context.MapSubresource(buffer, MapMode.Read, MapFlags.None, out stream);
			// The result is sized from the mapped stream length. If the stream cannot be read, the
			// zero-filled array is returned as is.
			var sourceValue = new byte[stream.Length];

			if (stream.CanRead)
			{
				stream.Read(sourceValue, 0, (int)stream.Length);

				var _ = stream.Length;
			}

			stream.Dispose();

			// The buffer is unmapped only after its contents are copied into the managed array.
			context.UnmapSubresource(buffer, 0);

			return sourceValue;
		}

		/// <summary>
		/// Copies array data to destination Direct3D11.Resource.
		/// </summary>
		/// <typeparam name="T">Struct.</typeparam>
		/// <param name="context">Direct3D device context.</param>
		/// <param name="destResource">Destination resource.</param>
		/// <param name="data">Data.</param>
		private static void SetCpuWritableData<T>(DeviceContext context, Resource destResource, T[] data) where T : struct
		{
			DataStream dstream;
			// Subresource 0 is replaced as a whole. The resource must be dynamic with CPU write
			// access and large enough for data.Length elements of T.
			context.MapSubresource(destResource, 0, MapMode.WriteDiscard, MapFlags.None, out dstream);
			dstream.WriteRange(data);
			// Unmap comes before disposing the stream, the same order UpdateCpuWritableBuffer
			// uses.
			context.UnmapSubresource(destResource, 0);
			dstream.Dispose();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Uploads the draw call's index array and sets PrimitiveCount to its length. A null
		/// object, a null array, or an array of zero or one index returns early and leaves the
		/// buffer and count unchanged.
		/// </summary>
		private void SetIndexData(ref DrawCallBuffer drawCallObject)
		{
			if (drawCallObject == null || drawCallObject.IndicesArray == null || drawCallObject.IndicesArray.Length <= 1) return;

			// Four bytes per index, so 300 indices need 1200 bytes.
			int size = drawCallObject.IndicesArray.Length*4;

			// Perform resizing as required
			if (drawCallObject.IndexBuffer == null || drawCallObject.IndexBuffer.IsDisposed || drawCallObject.IndexBuffer.Description.SizeInBytes < size)
			{
				// Free existing buffer
				DisposeItem(ref drawCallObject.IndexBuffer);

				// The old buffer is disposed, and a new one is created at exactly the needed size
				// and filled from the array at creation. Buffers grow but never shrink, so a later
				// smaller array reuses the larger buffer.
				drawCallObject.IndexBuffer = Buffer.Create(m_device11, BindFlags.IndexBuffer, drawCallObject.IndicesArray, size, ResourceUsage.Dynamic, CpuAccessFlags.Write);
			}
			else
			{
				// The existing buffer is large enough, so its contents are rewritten in place.
				UpdateCpuWritableBuffer(drawCallObject.IndexBuffer, drawCallObject.IndicesArray);
			}

			// PrimitiveCount holds the number of indices, not the number of triangles or lines.
			drawCallObject.PrimitiveCount = drawCallObject.IndicesArray.Length;
		}

		/// <summary>
		/// Keeps the depth-stencil texture matched to the back buffer, rebuilds its view, and
		/// clears depth to 1 and stencil to 0.
		/// </summary>
		private void CreateDepthStencilTexture()
		{
			// The texture is rebuilt only when none exists or the stored back-buffer size differs
			// from it. For example, a resize from 800x600 to 1024x768 triggers a rebuild.
			if (m_depthStencilTexture == null || m_iBackBufferW != m_depthStencilTexture.Description.Width || m_iBackBufferH != m_depthStencilTexture.Description.Height)
			{
				CreateDepthStencilTextureAndView();
			}

			// The view is recreated on every call, even when the texture is kept. Any earlier
			// reference to the view becomes invalid.
			DisposeItem(ref m_depthStencilView);

			var dsvDesc = new DepthStencilViewDescription();
			dsvDesc.Format = Format.D24_UNorm_S8_UInt;
			dsvDesc.Dimension = DepthStencilViewDimension.Texture2DMultisampled;
			dsvDesc.Texture2D.MipSlice = 0;
			m_depthStencilView = new DepthStencilView(m_device11, m_depthStencilTexture, dsvDesc);

			// Depth 1 is the far plane. With the LessEqual default from GetDepthStencilState, the
			// first fragment drawn at any depth passes.
			m_context11Main.ClearDepthStencilView(m_depthStencilView, DepthStencilClearFlags.Depth | DepthStencilClearFlags.Stencil, 1f, 0);
		}

		/// <summary>
		/// Creates a depth-stencil texture with the back buffer's size and sample description,
		/// replacing any existing texture and dropping the view built on it.
		/// </summary>
		private void CreateDepthStencilTextureAndView()
		{
			var depthStencilTextureDescription = new Texture2DDescription();

			// This stored size is what CreateDepthStencilTexture compares against on later calls.
			m_iBackBufferW = m_backBuffer.Description.Width;
			m_iBackBufferH = m_backBuffer.Description.Height;

			depthStencilTextureDescription.Width = m_iBackBufferW;
			depthStencilTextureDescription.Height = m_iBackBufferH;
			depthStencilTextureDescription.MipLevels = 1;
			depthStencilTextureDescription.ArraySize = 1;
			depthStencilTextureDescription.Format = Format.D24_UNorm_S8_UInt;
			// Direct3D 11 requires the sample description to match the render target this texture
			// is bound with.
			depthStencilTextureDescription.SampleDescription = m_multisampleType;
			depthStencilTextureDescription.Usage = ResourceUsage.Default;
			depthStencilTextureDescription.BindFlags = BindFlags.DepthStencil;
			depthStencilTextureDescription.CpuAccessFlags = CpuAccessFlags.None;
			depthStencilTextureDescription.OptionFlags = ResourceOptionFlags.None;

			// The old texture is disposed just before its replacement is created.
			DisposeItem(ref m_depthStencilTexture);

			m_depthStencilTexture = new Texture2D(m_device11, depthStencilTextureDescription);

			// Free DSV, it will be recreated on next access:
			DisposeItem(ref m_depthStencilView);
		}

		/// <summary>
		/// Builds a depth-stencil state from a requested description and a stencil mode. Returns
		/// null when there is no main context. Each call creates a new state object.
		/// </summary>
		private DepthStencilState GetDepthStencilState(DepthStencilFunction depthStencilFunc, DepthStencilStateDescription expectedDepthStencilState)
		{
			// Skip if context is not valid
			if (m_context11Main == null) return null;

			var depthStencilDesciption = new DepthStencilStateDescription();

			unchecked
			{
				// Depth writes are always on, whatever the requested description says.
				depthStencilDesciption.DepthWriteMask = DepthWriteMask.All;
				depthStencilDesciption.IsDepthEnabled = expectedDepthStencilState.IsDepthEnabled;

				// Set depth fail operation
				if (expectedDepthStencilState.FrontFace.DepthFailOperation == default(StencilOperation)) depthStencilDesciption.FrontFace.DepthFailOperation = StencilOperation.Keep;
				else depthStencilDesciption.FrontFace.DepthFailOperation = expectedDepthStencilState.FrontFace.DepthFailOperation;

				// A zero DepthFailOperation counts as unset and becomes Keep, for the back face as
				// for the front face above. A zero DepthComparison likewise becomes LessEqual.
				if (expectedDepthStencilState.BackFace.DepthFailOperation == default(StencilOperation)) depthStencilDesciption.BackFace.DepthFailOperation = StencilOperation.Keep;
				else depthStencilDesciption.BackFace.DepthFailOperation = expectedDepthStencilState.BackFace.DepthFailOperation;

				// Set depth comparison function
				if (expectedDepthStencilState.DepthComparison == default(Comparison)) depthStencilDesciption.DepthComparison = Comparison.LessEqual;
				else depthStencilDesciption.DepthComparison = expectedDepthStencilState.DepthComparison;

				// Only DepthOnly_NoStencil disables the stencil. Both masks let all eight stencil
				// bits be read and written.
				depthStencilDesciption.IsStencilEnabled = depthStencilFunc != DepthStencilFunction.DepthOnly_NoStencil;
				depthStencilDesciption.StencilReadMask = 0xFF;
				depthStencilDesciption.StencilWriteMask = 0xFF;

				// For modes without their own case, the stencil test always passes and the stored
				// value is replaced with the reference value.
				StencilOperation stencilPassOp = StencilOperation.Replace;
				var stencilFunc = Comparison.Always;

				switch (depthStencilFunc)
				{
					case DepthStencilFunction.DepthOnly_StencilSet:
						{
							// StencilSet writes zero to the stencil wherever a fragment passes the
							// depth test.
							stencilPassOp = StencilOperation.Zero;

							break;
						}

					case DepthStencilFunction.DepthOnly_StencilTest:
						{
							stencilPassOp = StencilOperation.Keep;
							// StencilTest draws only where the stored stencil equals the reference
							// value, and leaves the stencil unchanged.
							stencilFunc = Comparison.Equal;

							break;
						}
				}

				// Both faces get the same operations, so winding order does not change stencil
				// behaviour.
				depthStencilDesciption.FrontFace.FailOperation = depthStencilDesciption.BackFace.FailOperation = StencilOperation.Keep;
				depthStencilDesciption.FrontFace.PassOperation = depthStencilDesciption.BackFace.PassOperation = stencilPassOp;

				depthStencilDesciption.FrontFace.Comparison = depthStencilDesciption.BackFace.Comparison = stencilFunc;

				return new DepthStencilState(m_device11, depthStencilDesciption);
			}
		}

		#region Dispose

		/// <summary>
		/// Frees all the device objects and frees resources.
		/// </summary>
		private void ReleaseAll()
		{
			// Frees objects in this order: text layer, then states, shaders and buffers, then
			// views, then Direct3D 9 interop objects, and finally the context and device.
			ReleaseTextLayerResources();

			DisposeItem(ref m_blendState_UseConstantBlendFactor);

			#region Texturing

			// The layer fields are cleared only when there were draw call objects to dispose.
			if (m_drawCallObjects != null && 0 < m_drawCallObjects.Count)
			{
				foreach (var obj in m_drawCallObjects) obj.Dispose();

				m_backgroundLayer = null;
				m_axisXMajorLayer = null;
				m_axisYMajorLayer = null;
				m_gridOverlayMajorLayer = null;
				m_axesLayer = null;
				m_autoScaleGuideLinesLayer = null;
				m_coloringLinesLayer = null;
				m_fillBetweenLayer = null;
			}

			// Free all UV entries in cache
			if (m_blankTextureUId >= 0) m_TextureUVContainer.DisposeItem(ref m_blankTextureUId);

			m_colorTexture = null;

			m_blankPalette = null;
			m_blankPaletteGPU = null;
			m_writableTexture = null;

			#endregion

			#region Rest of the states, shaders, buffers

			// Only the opaque blend state is disposed here. The other blend states are removed
			// from Partitioner, and their fields are set to null.
			DisposeItem(ref m_blendState_Opaque);
			Partitioner.Remove(m_blendState_Opaque_OGL);
			m_blendState_Opaque_OGL = null;
			Partitioner.Remove(m_blendState_Opaque_Stencil);
			m_blendState_Opaque_Stencil = null;
			Partitioner.Remove(m_blendState_AlphaContrast);
			m_blendState_AlphaContrast = null;
			Partitioner.Remove(m_blendState_AlphaBrightness);
			m_blendState_AlphaBrightness = null;
			Partitioner.Remove(m_blendState_AlphaSaturation);
			m_blendState_AlphaSaturation = null;
			Partitioner.Remove(m_blendState_AlphaGamma);
			m_blendState_AlphaGamma = null;

			DisposeItem(ref m_vertexCBuffer);
			DisposeItem(ref m_geometryCBuffer);
			// The constant-buffer set is replaced with a new instance rather than disposed.
			m_cbChangesEveryFrame = new ConstantBuffers();
			DisposeItem(ref m_rootLevelDrawCallObj);

			DisposeItem(ref m_compileResult_spritesVS);
			DisposeItem(ref m_compileResult_spritesPS);
			DisposeItem(ref m_compileResult_fillStencilBufferGS);
			DisposeItem(ref m_compileResult_copyStencilPS);
			DisposeItem(ref m_compileResult_line2DFromColor0GS);
			DisposeItem(ref m_compileResult_polygon2DFromColor0PS);
			DisposeItem(ref m_compileResult_polygon2DFromGS);
			DisposeItem(ref m_compileResult_polygon3DFromGS);

			DisposeItem(ref m_compileResult_line3DFromGS);
			DisposeItem(ref m_compileResult_pixel3DVS);
			DisposeItem(ref m_compileResult_pixel3DGS);
			DisposeItem(ref m_compileResult_image2DVS);
			DisposeItem(ref m_compileResult_image2DGS);
			DisposeItem(ref m_compileResult_polygon2DNoColorVS);

			DisposeItem(ref m_compileResult_posOnlyFromVS);
			DisposeItem(ref m_compileResult_line3DFromVS);
			DisposeItem(ref m_compileResult_point3DFromVS);
			DisposeItem(ref m_compileResult_polygon3DFromVS);

			DisposeItem(ref m_compileResult_shader19);
			DisposeItem(ref m_compileResult_shader20);
			DisposeItem(ref m_compileResult_shader21);
			DisposeItem(ref m_compileResult_shader22);
			DisposeItem(ref m_compileResult_shader23);
			DisposeItem(ref m_compileResult_shader24);
			DisposeItem(ref m_compileResult_shader25);
			DisposeItem(ref m_compileResult_shader26);
			DisposeItem(ref m_compileResult_shader27);
			DisposeItem(ref m_compileResult_shader28);
			DisposeItem(ref m_compileResult_shader29);
			DisposeItem(ref m_compileResult_shader30);
			DisposeItem(ref m_compileResult_shader31);
			DisposeItem(ref m_compileResult_shader32);

			DisposeItem(ref m_vertexShader_Sprites);
			DisposeItem(ref m_pixelShader_Sprites);
			DisposeItem(ref m_compileResult_line2DFromColor0);
			DisposeItem(ref m_vertexShader_LinesFilled);

			DisposeItem(ref m_vertexShader_Polygon2DFromColor0);
			DisposeItem(ref m_vertexShader_FillStencil);
			DisposeItem(ref m_vertexShader_Polygon2DFromGS);
			DisposeItem(ref m_pixelShader_Polygon2DFromColor0);
			DisposeItem(ref m_pixelShader_CopyStencil);
			DisposeItem(ref m_pixelShader_Polygon2DFromGS);
			DisposeItem(ref m_pixelShader_Variants[0]);
			DisposeItem(ref m_pixelShader_Variants[1]);
			DisposeItem(ref m_pixelShader_Variants[2]);
			DisposeItem(ref m_pixelShader_Polygon3DFromGS);
			DisposeItem(ref m_pixelShader_Pixel3DFromGS);
			DisposeItem(ref m_pixelShader_Image2D);
			DisposeItem(ref m_pixelShader_Polygon2DFromVS);
			DisposeItem(ref m_pixelShader_Polygon3DFromVS);
			DisposeItem(ref m_pixelShader_Line3DFromVS);
			DisposeItem(ref m_geometryShader_FillStencilBuffer);
			DisposeItem(ref m_geometryShader_Line2DFromColor0);
			DisposeItem(ref m_geometryShader_Polygon2DFromGS);
			DisposeItem(ref m_geometryShader_Polygon3DFromGS);
			DisposeItem(ref m_geometryShader_Line3DFromGS);
			DisposeItem(ref m_geometryShader_Pixel3DFromGS);
			DisposeItem(ref m_geometryShader_Image2DFromGS);
			DisposeItem(ref m_geometryShader_8);
			DisposeItem(ref m_geometryShader_9);
			DisposeItem(ref m_compileResult_shader34);
			DisposeItem(ref m_geometryShader_10);

			DisposeItem(ref m_vertexShader_Polygon3DFromGS);
			DisposeItem(ref m_vertexShader_Pixel3DFromGS);
			DisposeItem(ref m_vertexShader_Polygon2DFromColor0);
			DisposeItem(ref m_vertexShader_Polygon2DFromGS);
			DisposeItem(ref m_vertexShader_Image2D);
			DisposeItem(ref m_vertexShader_Polygon2DFromVS);
			DisposeItem(ref m_vertexShader_Polygon2DNoColor);
			DisposeItem(ref m_vertexShader_PosOnlyFromVS);
			DisposeItem(ref m_vertexShader_Line3DFromVS);
			DisposeItem(ref m_vertexShader_Point3DFromVS);
			DisposeItem(ref m_vertexShader_Polygon3DFromVS);
			DisposeItem(ref m_vertexShader_15);
			DisposeItem(ref m_vertexShader_16);
			DisposeItem(ref m_vertexShader_17);
			DisposeItem(ref m_vertexShader_18);

			DisposeItem(ref m_vertexBuffer2D_pixel);
			DisposeItem(ref m_vertexBuffer3D_points);
			DisposeItem(ref m_vertexBuffer3D_lines);
			DisposeItem(ref m_vertexBuffer2D_billboardIcons);
			DisposeItem(ref m_indexBuffer3D_points);
			DisposeItem(ref m_vertexBuffer_6);
			DisposeItem(ref m_vertexBuffer_7);
			DisposeItem(ref m_vertexBuffer_8);

			DisposeItem(ref m_inputLayout2D_pixel);
			DisposeItem(ref m_inputLayout3D_points);
			DisposeItem(ref m_inputLayout3D_lines);
			DisposeItem(ref m_inputLayout2D_billboardIcons);
			DisposeItem(ref m_inputLayout2D_Image2D_VS);
			DisposeItem(ref m_inputLayout_posOnlyFrom_VS);
			DisposeItem(ref m_inputLayout_Line3DFromVS);
			DisposeItem(ref m_inputLayout_Point3DFromVS);
			DisposeItem(ref m_inputLayout_Polygon3DFromVS);
			DisposeItem(ref m_inputLayout_10);
			DisposeItem(ref m_inputLayout_11);
			DisposeItem(ref m_inputLayout_12);
			DisposeItem(ref m_inputLayout_13);
			DisposeItem(ref m_inputLayout_14);
			DisposeItem(ref m_inputLayout_15);
			DisposeItem(ref m_inputLayout_16);
			DisposeItem(ref m_inputLayout_17);

			#endregion

			#region Direct3D 11

			// Render targets are unbound first, so the context no longer refers to the views
			// disposed below.
			if (m_context11Main != null) m_context11Main.OutputMerger.SetRenderTargets(null, (RenderTargetView)null);

			DisposeItem(ref m_renderTargetView);
			DisposeItem(ref m_samplerStateOld);

			DisposeItem(ref m_shaderResourceView);
			DisposeItem(ref m_backBuffer);
			DisposeItem(ref m_sharedTexture);
			DisposeItem(ref m_resolveTexture);
			DisposeItem(ref m_renderTargetViewOld_saturated);
			DisposeItem(ref m_renderTargetViewOld);

			#endregion

			#region Direct3D 9

			DisposeItem(ref m_surface9);
			DisposeItem(ref m_interopTexture);
			DisposeItem(ref m_interopStagingTexture);
			DisposeItem(ref m_query11);

			// Before disposal, the Direct3D 9 device is reset to a 1x1 windowed back buffer on the
			// dummy window. This needs dummyWindowHandle, which is disposed only after the device.
			if (m_device9 != null && !m_device9.IsDisposed)
			{
				var presParams = new SharpDX.Direct3D9.PresentParameters();
				presParams.Windowed = true;
				presParams.SwapEffect = SharpDX.Direct3D9.SwapEffect.Discard;
				presParams.DeviceWindowHandle = dummyWindowHandle.Handle;
				presParams.BackBufferHeight = 1;
				presParams.BackBufferWidth = 1;
				presParams.PresentationInterval = PresentInterval.Default;
				m_device9.Reset(new[] { presParams });
			}

			DisposeItem(ref m_device9);
			DisposeItem(ref m_direct3D9);
			DisposeItem(ref dummyWindowHandle);

			FreeTextures();

			#endregion

			#region GPU based coordinate transformation

			m_renderingParams = null;

			m_writableTexture = null;
			m_resultView = null;
			m_sourceView = null;
			m_writableTextureView = null;
			DisposeItem(ref m_transformationResult);
			DisposeItem(ref m_outputWritableTextureView);

			#endregion

			#region General

			m_parentHandle = IntPtr.Zero;

			DisposeItem(ref m_rasterizeState);
			DisposeItem(ref m_depthStencilTexture);

			DisposeItem(ref m_depthStencilStateOld);
			DisposeItem(ref m_depthStencilView);
			DisposeItem(ref m_samplingState);

			DisposeItem(ref m_adapterDevice);
			DisposeItem(ref m_device11Factory);

			DisposeItem(ref m_device9Factory);

			DisposeItem(ref m_swapChain);

			// ClearState unbinds every pipeline stage and Flush submits pending commands before
			// the context is disposed.
			if (m_context11Main != null && !m_context11Main.IsDisposed)
			{
				m_context11Main.ClearState();
				m_context11Main.Flush();

				DisposeItem(ref m_context11Main);
			}

			// The device is disposed after every object created from it.
			if (m_device11 != null)
			{
				if (!m_device11.IsDisposed)
				{
					m_device11.Dispose();
					m_device11 = null;
				}
			}

			// The field is set to null even when the device was already disposed.
			m_device11 = null;

			#endregion
		}

		#endregion

		#endregion

		#endregion
	}

#endregion
}
