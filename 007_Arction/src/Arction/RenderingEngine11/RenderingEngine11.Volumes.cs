/*
 * Draws ray-cast volumes with Direct3D 11 through SharpDX and holds the settings each volume is
 * drawn with. The Update methods only store values on the volume object; UploadVolumeParam copies
 * them into two constant buffers owned by that volume at the start of each DrawVolume call.
 * DrawVolume creates vertex and index buffers on first use and renders a back-face pass when asked
 * or when none exists. It then binds the volume texture and the back-face result and draws with a
 * pixel shader chosen by the volume's ray function. Pipeline objects are cached in fields and
 * compared before each Set call, so a call is skipped when the object is already bound.
 */
using System;
using System.Linq;

using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, Arction.RenderingDefinitions.IDebugRE
	{
		/// <summary>
		/// Any exception during the draw is swallowed, and the catch only rebinds the render
		/// targets in kmkbo. A volume that is not a VolumeData11 makes volData null, so the first
		/// use of it throws and ends up in that catch.
		/// </summary>
		public override void DrawVolume(Arction.RenderingEngine.VolumeData inputData, bool backFaceRerender)
		{
			try
			{
				VolumeData11 volData = inputData as VolumeData11;

				// Parameters are uploaded before shaders and buffers are bound, so constant buffer
				// slots 1 and 2 already hold this volume's values when the draw is issued.
				BeginVolumeDraw();
				UploadVolumeParam(volData);
				setDefaultState(false);

				// kmkjp remembers the last vertex shader set, so Set runs only when it differs
				// from kmkeq; the same compare-then-assign pattern follows for input layout,
				// topology, sampler, pixel and geometry shader.
				if (kmkjp != kmkeq)
				{
					kmkbn.VertexShader.Set(kmkeq);
					kmkjp = kmkeq;
				}
				
				if (kmkjm != kmkhe)
				{
					kmkbn.InputAssembler.InputLayout = kmkhe;
					kmkjm = kmkhe;
				}

				if (kmkjl != PrimitiveTopology.TriangleList)
				{
					kmkbn.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
					kmkjl = PrimitiveTopology.TriangleList;
				}
				
				// Both buffers are disposed and rebuilt together when either is missing or
				// disposed, so the cached binding never points at a stale vertex buffer. Sizes are
				// in bytes: 8 vertices with a stride of 12 give 96, and 36 indices at 4 bytes each
				// give 144.
				if (volData.m_vertexBuffer == null || volData.m_vertexBuffer.IsDisposed
					|| volData.m_indexBuffer == null || volData.m_indexBuffer.IsDisposed)
				{
					DisposeItem(ref volData.m_vertexBuffer);
					DisposeItem(ref volData.m_indexBuffer);					
					volData.m_vertexBuffer = SharpDX.Direct3D11.Buffer.Create(kmkcn, SharpDX.Direct3D11.BindFlags.VertexBuffer, 
							volData.m_boundaries, volData.m_vertexCount * volData.m_vertexStride,
							SharpDX.Direct3D11.ResourceUsage.Dynamic, SharpDX.Direct3D11.CpuAccessFlags.Write);
					volData.m_indexBuffer = SharpDX.Direct3D11.Buffer.Create(kmkcn, SharpDX.Direct3D11.BindFlags.IndexBuffer, 
							volData.m_index, volData.m_index.Length * sizeof(UInt32),
							SharpDX.Direct3D11.ResourceUsage.Dynamic, SharpDX.Direct3D11.CpuAccessFlags.Write);

					// The binding is rebuilt only together with the vertex buffer; otherwise the
					// one stored on the volume is reused.
					volData.m_vertexBufferBinding = new VertexBufferBinding(volData.m_vertexBuffer, volData.m_vertexStride, 0);
				}
				kmkbn.InputAssembler.SetVertexBuffers(0, volData.m_vertexBufferBinding);
				kmkbn.InputAssembler.SetIndexBuffer(volData.m_indexBuffer, SharpDX.DXGI.Format.R32_UInt, 0);

				// The back-face pass has to run before the main pass because its output is bound
				// as pixel shader resource 1 below.
				if (backFaceRerender || volData.m_backFace == null)
				{
					RenderBackFace(volData);
				}
				SetRenderState(Arction.RenderingDefinitions.RenderState.AlphaBlending, true);

				if (kmkjs != kmkbb)
				{
					kmkbn.PixelShader.SetSampler(0, kmkbb);
					kmkjs = kmkbb;
				}

				// kmkdt marks rasterizer settings as changed; UpdateRasterizerState rebuilds the
				// state and clears the flag.
				if (kmkdt)
				{
					UpdateRasterizerState();
				}
				kmkbn.PixelShader.SetShaderResources(0, new ShaderResourceView[]{volData.m_shaderResourceViewTexture});
				kmkbn.PixelShader.SetShaderResource(1, volData.m_backFaceResource);
				
				// The pixel shader comes from kmkep, indexed by the ray function enum value, so
				// each ray function needs an entry there.
				if (kmkjq != kmkep[(int)volData.m_rayFunction])
				{
					kmkbn.PixelShader.Set(kmkep[(int)volData.m_rayFunction]);
					kmkjq = kmkep[(int)volData.m_rayFunction];
				}
				if (kmkjr != null)
				{
					kmkbn.GeometryShader.Set(null);
					kmkjr = null;
				}

				// All indices are drawn from offset 0 with base vertex 0, and default state is
				// restored afterwards for the draws that follow.
				kmkbn.DrawIndexed(volData.m_index.Length, 0, 0);
				setDefaultState(false);
			}
			catch(Exception)
			{
				kmkbn.OutputMerger.SetRenderTargets(kmkbo);
			}
		}

		/// <summary>
		/// Reads the limit from the SharpDX feature level name split on '_'. "Level_9_2" gives
		/// 2048, "Level_9_3" gives 4096, and "Level_10_0" or "Level_10_1" gives 8192. "Level_9_1"
		/// and levels of 11 and above fall through to kmkbl.
		/// </summary>
		public override int MaxTextureSize()
		{
			var FLARR = kmkcn.FeatureLevel.ToString().Split('_');

			// Feature level 9.x
			if (FLARR[1].Contains('9'))
			{
				if (FLARR[2].Contains('2'))
				{
					return 2048;
				}

				if (FLARR[2].Contains('3'))
				{
					return 4096;
				}
			}
			else if (FLARR[1].Contains("10"))
			{
				return 8192;
			}

			return kmkbl;
		}
		
		/// <summary>
		/// Replaces the volume's texture: the old texture index and view are released, the bytes
		/// are loaded as a new texture, and a Texture2D view is created over it. Calls with null or
		/// another volume type do nothing.
		/// </summary>
		public override void UpdateVolume(Arction.RenderingEngine.VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices)
		{
			VolumeData11 volData = volume as VolumeData11;
			if (volData != null)
			{
				// A negative index means no texture has been loaded yet.
				if (0 <= volData.m_textureIndex)
				{
					DisposeTexture(volData.m_textureIndex);
				}

				if (volData.m_shaderResourceViewTexture != null)
				{
					volData.m_shaderResourceViewTexture.Dispose();
				}
				ShaderResourceViewDescription resourceViewDescription = new ShaderResourceViewDescription();

				resourceViewDescription.Buffer.ElementCount = 1;
				resourceViewDescription.Dimension = SharpDX.Direct3D.ShaderResourceViewDimension.Texture2D;

				// The returned index is used to fetch the created texture from
				// m_TextureUVContainer.
				volData.m_textureIndex = LoadTextureWithAlpha(bytes, width, height, 255);

				SharpDX.Direct3D11.Texture2D resourceTexture = (m_TextureUVContainer.GetItem(volData.m_textureIndex) as TextureUV11).m_texture;
				volData.m_shaderResourceViewTexture = new ShaderResourceView(kmkcn, resourceTexture, resourceViewDescription);
				// The slice count is stored for UploadVolumeParam, which derives iWidthHeight and
				// iDepth from it.
				volData.m_mapSize = AmountOfSlices;
			}
		}
		public override void UpdateVolumeSmoothness(Arction.RenderingEngine.VolumeData volume, float s)
		{
			if (volume != null)
			{
				volume.m_smoothness = s;
			}
		}
		public override void UpdateVolumeEmptySpaceSkippingSamplingRate(Arction.RenderingEngine.VolumeData volume, int s)
		{
			if (volume != null)
			{
				volume.m_emptySpaceSkippingSamplingRate = s;
			}
		}
		public override void UpdateVolumeBrtightness(Arction.RenderingEngine.VolumeData volume, float R, float G, float B)
		{
			if (volume != null)
			{
				// Brightness is stored with alpha 1 and darkness with alpha 0.
				volume.m_brtightness = new Vector4(R, G, B, 1F);
			}
		}
		public override void UpdateVolumeDarkness(Arction.RenderingEngine.VolumeData volume, float R, float G, float B)
		{
			if (volume != null)
			{
				volume.m_darkness = new Vector4(R, G, B, 0F);
			}
		}
		public override void UpdateVolumeSliceRange(Arction.RenderingEngine.VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
		{
			if (volume != null)
			{
				// Fractions in 0..1 are mapped to -1..1, with the minimum sign-flipped. xMin 0.25
				// is stored as 0.5 and xMax 0.75 as 0.5, while the full range 0..1 stores 1 for
				// both.
				volume.m_sliceRangeMin = new Vector4(1F - (xMin * 2F), 1F - (yMin * 2F), 1F - (zMin * 2F), 1F);
				volume.m_sliceRangeMax = new Vector4((xMax * 2F) - 1F, (yMax * 2F) - 1F, (zMax * 2F) - 1F, 1F);
			}
		}
		public override void UpdateVolumeThreashold(Arction.RenderingEngine.VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
		{
			if (volume != null)
			{
				volume.m_tresholdsMin = new Vector4(xMin, yMin, zMin, 1F);
				volume.m_tresholdsMax = new Vector4(xMax, yMax, zMax, 1F);
			}
		}
		public override void UpdateColorToClip(Arction.RenderingEngine.VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip)
		{
			if (volume != null)
			{
				volume.m_ClipColorRange = skip;
				volume.m_ClipColorMin = new Vector4(rmin, gmin, bmin, 1);
				volume.m_ClipColorMax = new Vector4(rmax, gmax, bmax, 1);
			}
		}
		public override void UpdateVolumeSamplingRateOptions(Arction.RenderingEngine.VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness)
		{
			if (volume != null)
			{
				volume.m_samplingRateManager.m_enabled               = enabled;
				volume.m_samplingRateManager.m_manualSamplingRate    = manualSamplingRate;
				volume.m_samplingRateManager.m_targetFPS             = targetFPS;
				volume.m_samplingRateManager.m_samplingRateRangeMin  = samplingRateMin;
				volume.m_samplingRateManager.m_samplingRateRangeMax  = samplingRateMax;
				volume.m_samplingRateManager.m_inerthness            = inerthness;
				// Called after every field is assigned so that it works from the new values.
				volume.m_samplingRateManager.calculateInerthness();
			}
		}
		public override void UpdateVolumeRayFunction(Arction.RenderingEngine.VolumeData volume, Arction.RenderingDefinitions.RayFunction rayF)
		{
			if (volume != null)
			{
				volume.m_rayFunction = rayF;
			}
		}
		public override void UpdateVolumeOpacity(Arction.RenderingEngine.VolumeData volume, float opacity)
		{
			if (volume != null)
			{
				volume.m_opacity = opacity;
			}
		}

		/// <summary>
		/// Each volume owns two Default-usage constant buffers. They are created once with sizes
		/// rounded by RoundUpConstantBufferSize, rewritten through UpdateSubresource on every call,
		/// and bound to slots 1 and 2 of both the vertex and pixel shader.
		/// </summary>
		void UploadVolumeParam(VolumeData11 localVData)
		{
			int iSize = SharpDX.Utilities.SizeOf<cbVolumeParams>();
			RoundUpConstantBufferSize(ref iSize);
			if (localVData.m_bufferVolumeParam == null)
			{
				localVData.m_bufferVolumeParam = new SharpDX.Direct3D11.Buffer(kmkcn, iSize, SharpDX.Direct3D11.ResourceUsage.Default,
					SharpDX.Direct3D11.BindFlags.ConstantBuffer, SharpDX.Direct3D11.CpuAccessFlags.None, SharpDX.Direct3D11.ResourceOptionFlags.None, iSize);
			}
			cbVolumeParams cbVP = new cbVolumeParams();
			cbVP.vBrightness = localVData.m_brtightness;
			cbVP.vDarkness = localVData.m_darkness;
			cbVP.vSliceRangeMax = localVData.m_sliceRangeMax;
			cbVP.vSliceRangeMin = localVData.m_sliceRangeMin;
			cbVP.vTresholdMax = localVData.m_tresholdsMax;
			cbVP.vTresholdMin = localVData.m_tresholdsMin;

			cbVP.vClipColMin = localVData.m_ClipColorMin;
			cbVP.vClipColMax = localVData.m_ClipColorMax;
			cbVP.iClipClorRange = localVData.m_ClipColorRange;

			cbVP.vOpacity = localVData.m_opacity;
			
			// With the manager enabled the rate is computed from kmkdu.IVT4D_FINE; otherwise the
			// manual rate is used.
			cbVP.iSamplingRate = localVData.m_samplingRateManager.m_enabled ? localVData.m_samplingRateManager.OptimazeSamplingRate(kmkdu.IVT4D_FINE) : localVData.m_samplingRateManager.m_manualSamplingRate;

			cbVP.vSmoothness = localVData.m_smoothness;
			cbVP.emptySpaceSkippingSamplingRate = localVData.m_emptySpaceSkippingSamplingRate;
			kmkbn.UpdateSubresource<cbVolumeParams>(ref cbVP, localVData.m_bufferVolumeParam);
			kmkbn.VertexShader.SetConstantBuffer(1, localVData.m_bufferVolumeParam);
			kmkbn.PixelShader.SetConstantBuffer(1, localVData.m_bufferVolumeParam);
			
			iSize = SharpDX.Utilities.SizeOf<cbVolumeSettings>();
			RoundUpConstantBufferSize(ref iSize);
			if (localVData.m_bufferVolumeSettings == null)
			{
				localVData.m_bufferVolumeSettings = new SharpDX.Direct3D11.Buffer(kmkcn, iSize, SharpDX.Direct3D11.ResourceUsage.Default,
					SharpDX.Direct3D11.BindFlags.ConstantBuffer, SharpDX.Direct3D11.CpuAccessFlags.None, SharpDX.Direct3D11.ResourceOptionFlags.None, iSize);
			}
			cbVolumeSettings cbVPSettings = new cbVolumeSettings();
			// With 50 slices iWidthHeight is ceil(sqrt(50)) = 8 and iDepth is 49; with 100 slices
			// they are 10 and 99.
			cbVPSettings.iWidthHeight = (int)Math.Ceiling(Math.Sqrt(localVData.m_mapSize));
			cbVPSettings.iDepth = localVData.m_mapSize - 1;
			
			// The shaders get the current back buffer size in pixels.
			cbVPSettings.vResolution.X = m_iBackBufferW;
			cbVPSettings.vResolution.Y = m_iBackBufferH;
			
			kmkbn.UpdateSubresource<cbVolumeSettings>(ref cbVPSettings, localVData.m_bufferVolumeSettings);
			kmkbn.VertexShader.SetConstantBuffer(2, localVData.m_bufferVolumeSettings);
			kmkbn.PixelShader.SetConstantBuffer(2, localVData.m_bufferVolumeSettings);
		}

		public override void DrawWith3DDrawData(Arction.RenderingEngine.DrawData dd)
		{
			DrawWithDrawData(dd);		
		}

		#region Helpers
		
		/// <summary>
		/// Returns false for null, for an object that is not a RenderingEngineState, and for a
		/// disposed one.
		/// </summary>
		private bool IsRenderingEngineAlive(object RE, bool trace = true)
		{
			RenderingEngineState pre = RE as RenderingEngineState;

			return pre == null || pre.Disposed ? false : true;
		}

		/// <summary>
		/// Rebuilds the rasterizer state only when kmkdt is set. The old state is disposed first, a
		/// new one is created from kmkcd and assigned to the device, and the flag is cleared so
		/// later calls return at once.
		/// </summary>
		private void UpdateRasterizerState()
		{
			if (!kmkdt)
			{
				return;
			}

			// Release
			DisposeItem(ref kmkcc);

			kmkcc = new RasterizerState(kmkcn, kmkcd);

			// Assign to the device.
			kmkbn.Rasterizer.State = kmkcc;
			
			kmkdt = false;
		}

		#endregion
	}
}
