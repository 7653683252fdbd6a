using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.SlimDx
{
	/// <summary>
	/// Render device class, that encapsulated the SlimDX.Direct3D9.Device, and 
	/// provides an API for drawing primitives through SlimDX.Direct3D9.Device.
	/// </summary>
	internal partial class RenderDeviceSlimDx
	{
		#region Constants

		/// <summary>
		/// Default blend state that CreateGraphicsDevice applies to each new device.
		/// </summary>
		[System.ComponentModel.Description("Default blend operation.")]
		public const int DefaultBlendOperation = 1;

		[System.ComponentModel.Description("Default source blend.")]
		public const int DefaultSourceBlend = 12;

		[System.ComponentModel.Description("Default destination blend.")]
		public const int DefaultDestinationBlend = 5;

		#endregion // Constants

		#region RenderDeviceError event

		/// <summary>
		/// The event accessors are synchronized, so adding and removing handlers can happen from
		/// different threads.
		/// </summary>
		[NonSerialized]
		RenderDeviceErrorHandler e_SafeRenderDeviceError = null;
        
		/// <summary>
		/// Event invoked, when render device error occurs
		/// </summary>
		[System.ComponentModel.Description("Render device error occurred.")]
		public event RenderDeviceErrorHandler RenderDeviceError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { e_SafeRenderDeviceError += value; }
            
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { e_SafeRenderDeviceError -= value; }
		}
		#endregion // RenderDeviceError event
        
		#region Private variables
		System.Windows.Forms.Control m_parentControl;
		SlimDxFontBuffers m_fontBuffers;

		// Fonts, effects
		Sprite  m_spriteText;
		bool m_bHardwareVertexProcessing;

		Sprite m_spriteTextBatch;
		Effect m_basicEffect = null;
		Effect m_clipEffect = null;
        
		Effect m_basicEffectPhong = null;

		// Shared pointers to effects. Because SlimDX Effects are directx objects bound to SlimDX.Direct3D9.Device, 
		// clone calls must be implemented when effects are assigned to multiple SlimDX.Direct3D9.Device objects.
		static Effect m_basicEffectSharedStore = null;
		static Effect m_clipEffectSharedStore = null;
		static Effect m_basicEffectPhongSharedStore = null;

		internal bool m_bAntiAliasActive;
		internal Effect m_currentEffect;

		string m_strBasicEffectCompileErrors;
        
	
		// Vertex declarations, objects that contain vertex element sets.
		VertexDeclaration m_vdColored2DVertex;
		VertexDeclaration m_vdFastColored2DVertex;
        
        
		VertexDeclaration m_vdPositionNormalColored;
		VertexDeclaration m_vdPositionColored;

		bool m_bShaderModel3Supported;

		// Present parameters
		internal PresentParameters m_pp;

		Direct3D m_D3D;

		bool m_bIsPureDevice;
		int m_iMaxVertexBufferPrimitiveCount;

		// dxLine, that preforms some calculations on drawing on-screen lines
		Line m_dxLine;

		// anti-alias level
		uint m_uiAntiAliasFactor;

		// the render device
		internal Device m_dxDevice;

		// back buffer size
		int m_iBackBufferW;
		int m_iBackBufferH;

		// index buffer format and max size
		internal IndexBufferFormat m_indexBufferFormat;
		internal int m_iIndexBufferMaxSize;

		bool m_bFastVerticesSupported = true;

		List<Texture> m_listDevicesTextures = new List<Texture>();
		List<Light> m_listLights = new List<Light>();

		bool m_bIsAntiAliasSupported = true;

		internal Matrix m_viewAndProjectionMatrix = Matrix.Identity;
        
		#endregion // Private variables


		#region Constructor

		/// <summary>
		/// Constructor, that sets the graphics device
		/// </summary>
		/// <param name="parentControl">Control context.</param>
		/// <param name="antiAliasFactor">Anti-alias factor.</param>
		internal RenderDeviceSlimDx(System.Windows.Forms.Control parentControl, ref uint antiAliasFactor)
		{
			m_parentControl = parentControl;
			m_uiAntiAliasFactor = antiAliasFactor;
			// The requested factor may be lowered during device creation, and the adjusted value
			// is written back through the ref parameter so the caller sees what is actually in
			// use.
			CreateGraphicsDevice(m_parentControl, false);
			antiAliasFactor = m_uiAntiAliasFactor;
		}
        

		#endregion // Constructor

		#region Helper methods
		/// <summary>
		/// Loads effect from enabled resource assembly
		/// </summary>
		/// <param name="resourceName">Name of the needed resource</param>
		/// <param name="compileErrors">Compilation error messages.</param>
		internal Effect EffectFromResource(string resourceName, out string compileErrors)
		{
			Assembly a = Assembly.GetExecutingAssembly();
			compileErrors = string.Empty;
			
			// Manifest resource names are prefixed with the assembly name, so the name passed in
			// is relative to that prefix.
			string resname = a.GetName().Name + "." + resourceName;

			using(Stream stream = a.GetManifestResourceStream(resname))
			{
				// A missing resource returns null rather than throwing, and compileErrors stays
				// empty in that case.
				if (stream != null)
				{
					ShaderFlags shaderFlags = 0;
					shaderFlags |= ShaderFlags.NoPreshader; // disable preshaders

					// create effect from stream
					return Effect.FromStream(m_dxDevice, stream, shaderFlags);
				}
			}
			return null;
		}
		#endregion // Helper methods
        
		#region Methods
		/// <summary>
		/// Gets render device information.
		/// </summary>
		internal RenderDeviceInfo GetRenderDeviceInfo()
		{
			RenderDeviceInfo info = new RenderDeviceInfo();
			info.Created = true;
			info.PureDevice = m_bIsPureDevice;
			info.FastVertexFormat = m_bFastVerticesSupported;
			info.HardwareVertexProcessing = m_bHardwareVertexProcessing;

			info.AntiAliasingSupported = m_bIsAntiAliasSupported;
			info.ShaderModel3 = m_bShaderModel3Supported;
		
			info.IndexBuffers32Bit = (m_indexBufferFormat == IndexBufferFormat.Format32);
            
			return info;
		}

		/// <summary>
		/// Obtains Direct3D device and all related objects.
		/// </summary>
		/// <param name="parentControl">Viewport window.</param>
		/// <param name="cloneEffects">Specifies if shaders should be cloned from previous device.</param>
		void CreateGraphicsDevice(System.Windows.Forms.Control parentControl, bool cloneEffects)
		{
			// device presentation parameters
			PresentParameters pp = new PresentParameters();

			Direct3D d3d = new Direct3D();


			pp.Windowed = true;
			// The flag is reset to true for each creation attempt and is cleared only by the
			// fallback path.
			m_bIsAntiAliasSupported = true;
			
			// compatible anti-alias factor.
			m_uiAntiAliasFactor = GetCompatibleAntiAliasFactor(m_uiAntiAliasFactor, d3d);

			pp.Multisample = (MultisampleType)(int)m_uiAntiAliasFactor;
			pp.MultisampleQuality = 0;
            pp.PresentationInterval = PresentInterval.One;
            pp.PresentFlags = PresentFlags.None;
			pp.BackBufferHeight = 0;
			pp.BackBufferWidth = 0;
            pp.BackBufferFormat = Format.X8R8G8B8;
			// The depth stencil is discarded after each present, which is allowed because it is
			// never read back.
			pp.EnableAutoDepthStencil = true;
			pp.AutoDepthStencilFormat = Format.D24S8;
            pp.PresentFlags |= PresentFlags.DiscardDepthStencil;

			pp.SwapEffect = SwapEffect.Discard;

			m_bHardwareVertexProcessing = false;
			m_bIsPureDevice = false;
			m_bShaderModel3Supported = false;
            
			CreateFlags flags = 0;
			
			Capabilities localCaps = d3d.GetDeviceCaps(0, DeviceType.Hardware);

			// Fast vertices are used only when the driver does not demand that unused vertex
			// elements be kept. Otherwise every vertex is converted to the full format with RHW.
			m_bFastVerticesSupported = (localCaps.FVFCaps & VertexFormatCaps.DoNotStripElements) == 0;

			m_bShaderModel3Supported = (localCaps.VertexShaderVersion.Major >= 3) && (localCaps.PixelShaderVersion.Major >= 3);

			m_iMaxVertexBufferPrimitiveCount = localCaps.MaxPrimitiveCount;

			// index buffer max size
			m_iIndexBufferMaxSize = localCaps.MaxVertexIndex;
			// Devices that cannot index 66000 vertices or more use 16-bit indices, and larger
			// limits use 32-bit indices. For example, a MaxVertexIndex of 65535 selects Format16.
			if(m_iIndexBufferMaxSize < 66000)
			{
				m_indexBufferFormat = IndexBufferFormat.Format16;
			}
			else
			{
				m_indexBufferFormat = IndexBufferFormat.Format32;
			}

			if(((SlimDX.Direct3D9.DeviceCaps)localCaps.DeviceCaps & SlimDX.Direct3D9.DeviceCaps.HWTransformAndLight) != 0)
			{
				// test if hardware vertex processing is supported
				flags |= CreateFlags.HardwareVertexProcessing;
				m_bHardwareVertexProcessing = true;

				// test if device pure is supported
				if(((SlimDX.Direct3D9.DeviceCaps)localCaps.DeviceCaps & SlimDX.Direct3D9.DeviceCaps.PureDevice) != 0)
				{
					flags |= CreateFlags.PureDevice;
					m_bIsPureDevice = true;
				}
			}
			else
			{
				flags |= CreateFlags.SoftwareVertexProcessing;
			}
            
			Device device = null;

			try
			{
				// Adapter 0 is used here and in GetDeviceCaps, so the capabilities checked are
				// those of the adapter the device is created on.
				device = new Device(d3d, 0/*D3D adapter*/, DeviceType.Hardware, parentControl.Handle, flags, pp);
                
			}
			catch
			{
				// ok try anti-alias disabled.
				m_bHardwareVertexProcessing = false;
				m_bIsPureDevice = false;
				pp.Multisample = MultisampleType.None; // anti-alias disabled
				m_bIsAntiAliasSupported = false;
                
				// Once the device falls back to no multisampling, the stored factor is reset too,
				// so later render states and callers do not report anti-aliasing that the device
				// lacks.
				m_uiAntiAliasFactor = 0;

				try
				{
					// The second attempt drops hardware and pure-device flags and uses software
					// vertex processing, the least demanding combination. If this also fails, a
					// message is shown and device stays null.
					device = new Device(d3d, 0/*D3D adapter*/, DeviceType.Hardware, parentControl.Handle, CreateFlags.SoftwareVertexProcessing, pp);
				}
				catch(SlimDX.Direct3D9.Direct3D9Exception e)
				{
					MessageBox.Show(string.Format("Failed to create DirectX render device.\nGPU supports Hardware vertex processing: {0},\nIs pure device : {1}\nAnti-alias level: 0 \n\n{2}",m_bHardwareVertexProcessing, m_bIsPureDevice, e.Message));
				}
			}

			if(device == null)
			{
				d3d.Dispose();
				return;
			}

			// Check for back buffer size
			if(pp.BackBufferWidth != parentControl.ClientSize.Width || pp.BackBufferHeight != parentControl.ClientSize.Height)
			{
				if(e_SafeRenderDeviceError != null)
				{
					e_SafeRenderDeviceError(ErrorType.RenderDeviceSurfaceHasWrongSize, ChartTools.ErrorTypeToString(ErrorType.RenderDeviceSurfaceHasWrongSize), "Invalid surface size", this, null, DateTime.Now);
				}
			}

			// These sizes bound the clip rectangle in SetClipRect.
			m_iBackBufferW = pp.BackBufferWidth;
			m_iBackBufferH = pp.BackBufferHeight;


			if(cloneEffects)
			{
				Effect basicEffect = null;
				Effect basicEffectPhong = null;
				Effect clipEffect = null;
				if(m_basicEffect != null) basicEffect = m_basicEffect.Clone(device);
				if(m_basicEffectPhong != null) basicEffectPhong = m_basicEffectPhong.Clone(device);
				if(m_clipEffect != null) clipEffect = m_clipEffect.Clone(device);
				// Dispose releases the old device and every object bound to it, so the clones must
				// be made before this call while the old effects are still alive.
				Dispose();
				m_dxDevice = device;
				m_basicEffect = basicEffect;
				m_basicEffectPhong = basicEffectPhong;
				m_clipEffect = clipEffect;
			}
			else
			{
				Dispose();
				m_dxDevice = device;
			}

			// save present parameters to member variable
			m_pp = pp;
            
			// save d3d to member variable
			m_D3D = d3d;

			// set default states on device
			m_dxDevice.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);
			m_dxDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);

			
            
			// Multisample anti-aliasing is enabled only for factors above 1, matching the probe,
			// which treats factors of 1 or less as no multisampling.
			if (m_uiAntiAliasFactor > 1)
			{
				m_dxDevice.SetRenderState(RenderState.MultisampleAntialias, true);
			}
			else
			{
				m_dxDevice.SetRenderState(RenderState.MultisampleAntialias, false);
			}

			m_dxDevice.SetRenderState(RenderState.AlphaBlendEnable, true); // default is ON
			m_dxDevice.SetRenderState(RenderState.BlendOperation, RenderDeviceSlimDx.DefaultBlendOperation);
			m_dxDevice.SetRenderState(RenderState.SourceBlend, (int)RenderDeviceSlimDx.DefaultSourceBlend);
			m_dxDevice.SetRenderState(RenderState.DestinationBlend, RenderDeviceSlimDx.DefaultDestinationBlend);
            
            
			// Create VertexDeclaration objects
			// make new vertex declarations
			if (m_vdColored2DVertex != null)
			{
				m_vdColored2DVertex.Dispose();
				m_vdColored2DVertex = null;
			}
			m_vdColored2DVertex = new VertexDeclaration(m_dxDevice, Colored2DVertexSlimDX.VertexElements);

			if (m_vdFastColored2DVertex != null)
			{
				m_vdFastColored2DVertex.Dispose();
				m_vdFastColored2DVertex = null;
			}
			m_vdFastColored2DVertex = new VertexDeclaration(m_dxDevice, FastColored2DVertexSlimDX.VertexElements);


			if (m_vdPositionNormalColored != null)
			{
				m_vdPositionNormalColored.Dispose();
				m_vdPositionNormalColored = null;
			}
			m_vdPositionNormalColored = new VertexDeclaration(m_dxDevice, PositionNormalColored.VertexElements);

			if (m_vdPositionColored != null)
			{
				m_vdPositionColored.Dispose();
				m_vdPositionColored = null;
			}
			m_vdPositionColored = new VertexDeclaration(m_dxDevice, PositionColored.VertexElements);

			m_dxDevice.VertexDeclaration = m_vdColored2DVertex;

			// Create fontBuffers
			m_fontBuffers = new SlimDxFontBuffers();
            
			//Create Line
			m_dxLine = new Line(m_dxDevice);
			m_dxLine.Antialias = false;
			m_dxLine.Pattern = -1;
			m_dxLine.PatternScale = 1;
			m_dxLine.Width = 1;

			
			// finally create sprite object for Text rendering
			if (m_spriteText != null)
			{
				m_spriteText.Dispose();
				m_spriteText = null;
			}
			// The text sprite must also be recreated for each device.
			m_spriteText = new Sprite(m_dxDevice);

			// test if fast vertices can be drawn
			StartDrawingFrame();
			Clear(0);
            
			// Draws a one-pixel rectangle as a test. Hardware that reports fast vertices but
			// throws when drawing them is switched to the converted vertex path for all later draw
			// data.
			if (m_bFastVerticesSupported)
			{
				try
				{
					DrawRect(new RectangleF(0,0,1,1),System.Drawing.Color.Black);
				}
				catch(SlimDX.Direct3D9.Direct3D9Exception)
				{
					m_bFastVerticesSupported = false;
				}
			}

			EndDrawingFrame();
		}
        
		/// <summary>
		/// Loads shader effects as needed.
		/// </summary>
		/// <remarks>If you add a new shader/effect add its name to the Flags enumeration and enable the name in this method.</remarks>
		/// <param name="flags">The flags of effects to load.</param>
		/// <returns>Effect or null.</returns>
		internal SlimDX.Direct3D9.Effect LoadEffect(EffectFlags flags)
		{
			// Without shader model 3 in both vertex and pixel shaders, no effect is loaded, and
			// callers must handle a null result.
			if(m_bShaderModel3Supported == false)
			{
				// shaders cannot be loaded
				return null;
			}

			// Only the first matching flag is handled, in the order basic, Phong, clip. When
			// several flags are set, only one effect is returned.
			if ( (flags & EffectFlags.BasicEffect) == EffectFlags.BasicEffect)
			{
				// check if new object must be created on this device
				bool createNew = false;

				if(m_basicEffect == null)
				{
					createNew = true;
				} 
				else if (m_basicEffect != null && m_basicEffect.Disposed == true)
				{
					createNew = true;
				}

				if (createNew)
				{
					// check if there is existing shared effect
					if (m_basicEffectSharedStore != null && m_basicEffectSharedStore.Disposed == false)
					{
						// Clone existing shared effect
						m_basicEffect = m_basicEffectSharedStore.Clone(m_dxDevice);
					}
					else
					{
						// This is reached only when no live shared copy exists. The new effect
						// becomes the shared store, and it may be null if the resource is missing.
						m_basicEffect = EffectFromResource("SlimDx.HLSL.BasicEffect.fx", out m_strBasicEffectCompileErrors);
						m_basicEffectSharedStore = m_basicEffect;
					}
				}
				return m_basicEffect;
			} 
			else if ( (flags & EffectFlags.BasicEffectPhong) == EffectFlags.BasicEffectPhong)
			{
				// check if new object must be created on this device
				bool createNew = false;

				if (m_basicEffectPhong == null)
				{
					createNew = true;
				} 
				else if ( m_basicEffectPhong != null && m_basicEffectPhong.Disposed)
				{
					createNew = true;
				}

				if (createNew)
				{
					// check if there is existing shared effect
					if (m_basicEffectPhongSharedStore != null && m_basicEffectPhongSharedStore.Disposed == false)
					{
						// Clone existing shared effect
						m_basicEffectPhong = m_basicEffectPhongSharedStore.Clone(m_dxDevice);
					}
					else
					{
						m_basicEffectPhong = EffectFromResource("SlimDx.HLSL.BasicEffectPhong.fx", out m_strBasicEffectCompileErrors);
						m_basicEffectPhongSharedStore = m_basicEffectPhong;
					}
				}
				return m_basicEffectPhong;
			} 
			else if ( (flags & EffectFlags.ClipEffect) == EffectFlags.ClipEffect)
			{
				// check if new object must be created on this device
				bool createNew = false;

				if (m_clipEffect == null)
				{
					createNew = true;
				} 
				else if ( m_clipEffect != null && m_clipEffect.Disposed == true)
				{
					createNew = true;
				}

				if (createNew)
				{
					// check if there is existing shared effect
					if (m_clipEffectSharedStore != null && m_clipEffectSharedStore.Disposed == false)
					{
						// Clone existing shared effect
						m_clipEffect = m_clipEffectSharedStore.Clone(m_dxDevice);
					}
					else
					{
						m_clipEffect = EffectFromResource("SlimDx.HLSL.ClipEffect.fx", out m_strBasicEffectCompileErrors);
						m_clipEffectSharedStore = m_clipEffect;
					}
				}
				return m_clipEffect;
			}
			return null;
		}

		/// <summary>
		/// Enables polygon antialias 
		/// </summary>
		/// <param name="enable">Flag that defines if polygon antialias is used</param>
		internal void EnableAntiAlias(bool enable)
		{
			if (m_dxDevice != null)
			{
				m_dxDevice.SetRenderState(RenderState.MultisampleAntialias, enable);
                
				m_bAntiAliasActive = enable;
			}
		}

		/// <summary>
		/// Checks if polygon antialias is ON or OFF.
		/// </summary>
		/// <returns>true if polygon antialias is ON.</returns>
		internal bool IsAntiAliasActive()
		{
			return m_bAntiAliasActive;
		}
        
		/// <summary>
		/// Prepares device for 2D drawing
		/// </summary>
		internal void PrepareFor2D()
		{
			// Selects the declaration that matches the vertex arrays produced by the draw-data
			// methods, which use the same flag.
			m_dxDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
			
			// colored 2DVertex
			if (m_bFastVerticesSupported)
			{
				m_dxDevice.VertexDeclaration = m_vdFastColored2DVertex;
			}
			else
			{
				m_dxDevice.VertexDeclaration = m_vdColored2DVertex;
			}
		}

		/// <summary>
		/// Prepares device for 3D drawing.
		/// </summary>
		internal void PrepareFor3D(System.Drawing.Color ambientColor, bool flatShading)
		{
			// set up state for 3D drawing
			m_dxDevice.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;

			// colored PositionNormal
			m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;

			m_dxDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);

			if (flatShading)
			{
				m_dxDevice.SetRenderState<ShadeMode>(RenderState.ShadeMode, ShadeMode.Flat);
			}
			else
			{
				m_dxDevice.SetRenderState<ShadeMode>(RenderState.ShadeMode, ShadeMode.Gouraud);
			}

		}

		/// <summary>
		/// Detect if specified mode of multisampling is supported by version D3D runtime.
		/// </summary>
		/// <param name="depthFmt">Depth format.</param>
		/// <param name="backBufferFmt">Back buffer format.</param>
		/// <param name="multisampleType">Anti-alias factor.</param>
		/// <param name="qualityLevels">Undocumented paramter, seems that it is supported quality levels.</param>
		bool IsDeviceMultiSampleOK(Format depthFmt, Format backBufferFmt, MultisampleType multisampleType, out int qualityLevels, Direct3D d3d)
		{
			// use default adapter.
			AdapterInformation adapter = d3d.Adapters.DefaultAdapter;
            
			qualityLevels = 1;
			Result res;
			// Both the back buffer format and the depth format must accept the multisample type,
			// because a mismatch between them would make device creation fail.
			if (d3d.CheckDeviceMultisampleType(adapter.Adapter, DeviceType.Hardware, backBufferFmt, true, multisampleType, out qualityLevels, out res ))
			{
				if (d3d.CheckDeviceMultisampleType(adapter.Adapter, DeviceType.Hardware, depthFmt, true, multisampleType, out qualityLevels, out res ))
				{
					return true;
				}
			}
			return false;
		}
        

		/// <summary>
		/// If DX device has been initialized, then the factor is reduced, if needed,
		/// so that the factor cannot be greater than the actually supported factor.
		/// </summary>
		/// <param name="factor">Anti-alias factor got from LightningChart.</param>
		uint GetCompatibleAntiAliasFactor(uint factor, Direct3D d3d)
		{
			int qualityLevels = 1;

			uint MSTYPE = 0;
            
			// try to find out the maximum multisampling factor
			if (m_dxDevice != null)
			{
				Format depth = Format.D16;
				Format backbuffer = Format.A8R8G8B8;
				bool ok = false;
                
				// try to find out the maximum supported number of multisampling
				if (factor <= 1)
				{
					MSTYPE = 0;
					ok = true;
				}
				else
				{
                    
					// Counts down from the requested factor to 2 and keeps the first supported
					// type. For example, a request of 8 on hardware that supports only up to 4
					// tries 8, 7, 6 and 5, then returns 4. If none is supported, the result is 0.
					for (uint iter = factor; iter >= 2; iter --)
					{
						if (IsDeviceMultiSampleOK(depth, backbuffer, (MultisampleType)(iter), out qualityLevels, d3d))
						{
							MSTYPE = iter;
							ok = true;
							// Additional quality levels are only reported through the error event
							// as information. The device itself always uses quality 0.
							if(qualityLevels > 1 && e_SafeRenderDeviceError != null)
							{
								e_SafeRenderDeviceError(ErrorType.Information, ChartTools.ErrorTypeToString(ErrorType.Information), string.Format("Multisampling quality levels available: {0}", qualityLevels), this, null, DateTime.Now);
							}
							break;
						}
					}
				}
                
				if(ok == true) return MSTYPE;
                
				return 0;
			}

			return factor;
		}
        
		/// <summary>
		/// Changes the anti-alias factor, adjusts the factor if needed, based on actually supported factor
		/// </summary>
		/// <param name="factor">The anti-alias factor</param>
		internal void SetAntiAliasFactor(ref uint factor)
		{
			// The factor is checked against the current device first, and then the device is
			// rebuilt with cloned effects, so loaded shaders survive the change.
			factor = GetCompatibleAntiAliasFactor(factor, m_D3D);
			m_uiAntiAliasFactor = factor;
			CreateGraphicsDevice(m_parentControl, true);
		}

		/// <summary>
		/// Disposes the object
		/// </summary>
		internal void Dispose()
		{
			StringBuilder report = new StringBuilder();

			// The leak reports are taken before and after disposal so that objects left alive
			// after release show up in the second report.
			string objectTableReport = ObjectTable.ReportLeaks();
			report.Append(objectTableReport);

			// dispose charting common interfaces
			if(m_listDevicesTextures != null)
			{
				for(int iPool = 0; iPool < m_listDevicesTextures.Count; iPool ++)
				{
					if(m_listDevicesTextures[iPool] != null && m_listDevicesTextures[iPool].Disposed == false)
					{
						m_listDevicesTextures[iPool].Dispose();
					}
				}
				m_listDevicesTextures.Clear();
			}

			if(m_dxLine != null)
			{
				m_dxLine.Dispose();
				m_dxLine = null;
			}

			if(m_spriteText != null)
			{
				m_spriteText.Dispose();
				m_spriteText = null;
			}

			if(m_spriteTextBatch != null)
			{
				m_spriteTextBatch.Dispose();
				m_spriteTextBatch = null;
			}

			if(m_fontBuffers != null)
			{
				m_fontBuffers.DisposeAll();
				m_fontBuffers.FontBuffers.Clear();

				m_fontBuffers = null;
			}

			// dispose vertex declarations
			if (m_vdColored2DVertex != null)
			{
				m_vdColored2DVertex.Dispose();
				m_vdColored2DVertex = null;
			}
			if (m_vdFastColored2DVertex != null)
			{
				m_vdFastColored2DVertex.Dispose();
				m_vdFastColored2DVertex = null;
			}
            
			if (m_vdPositionColored != null)
			{
				m_vdPositionColored.Dispose();
				m_vdPositionColored = null;
			}
            
			if (m_vdPositionNormalColored != null)
			{
				m_vdPositionNormalColored.Dispose();
				m_vdPositionNormalColored = null;
			}

			// dispose effects
            
			if (m_basicEffect != null)
			{
				m_basicEffect.Dispose();
				m_basicEffect = null;
			}

			if (m_basicEffectPhong != null)
			{
				m_basicEffectPhong.Dispose();
				m_basicEffectPhong = null;
			}

			if (m_clipEffect != null)
			{
				m_clipEffect.Dispose();
				m_clipEffect = null;
			}

			// m_D3D is disposed here, and CreateGraphicsDevice stores the new Direct3D object
			// after calling Dispose, so the new instance survives.
			if(m_D3D != null)
			{
				m_D3D.Dispose();
				m_D3D = null;
			}

			if (m_dxDevice != null)
			{
				m_dxDevice.Dispose();
				m_dxDevice = null;
			}

			string objectTableReport2 = ObjectTable.ReportLeaks();
			report.Append(objectTableReport2);
		}
        
		/// <summary>
		/// Changes the clipping rect.
		/// </summary>
		/// <param name="rect">New clip rect</param>
		internal void SetClipRect(RectangleF rect)
		{
			// Adding 0.5 before truncating rounds to the nearest pixel for non-negative values.
			// For example, 10.6 becomes 11. Negative origins are clamped to 0.
			int x = (int)(rect.X + 0.5f);
			if(x < 0) x = 0;
			int y = (int)(rect.Y + 0.5f);
			if(y < 0) y = 0;
			int width = (int)(rect.Width+0.5f);
			
			// check so that clip rect is not outside the backbuffer.
			if (width + x > m_iBackBufferW)
			{
				width = m_iBackBufferW - x;
			}
            
			int height = (int)(rect.Height+0.5f);
			
			// check so that clip rect is not outside the backbuffer.
			if (height + y > m_iBackBufferH)
			{
				height = m_iBackBufferH - y;
			}
            
			if (m_dxDevice != null)
			{
				m_dxDevice.ScissorRect = new Rectangle(x, y, width, height);
				// Scissoring is turned off only when both the width and the height are
				// non-positive. The scissor rectangle is still assigned before this check.
				if (rect.Width <= 0 && rect.Height <= 0)
				{
					// disable scissor clipping
					m_dxDevice.SetRenderState(RenderState.ScissorTestEnable, false);
				}
				else
				{
					// enable scissor clipping
					m_dxDevice.SetRenderState(RenderState.ScissorTestEnable, true);
				}
			}
		}

		/// <summary>
		/// Used to obtain clip rect.
		/// </summary>
		/// <returns>Clip rect.</returns>
		internal RectangleF GetClipRect()
		{
			if (m_dxDevice != null)
			{
				Rectangle rect = m_dxDevice.ScissorRect;

				return new RectangleF(rect.Location, rect.Size);
			}

			return RectangleF.Empty;
		}

		/// <summary>
		/// Converts FastColored2DVertex to Colored2DVertex
		/// </summary>
		/// <param name="fastVertices">Fast vertices.</param>
		/// <returns>Vertices.</returns>
		Colored2DVertexSlimDX[] ConvertFastVerticesToVertices(FastColored2DVertexSlimDX[] fastVertices)
		{
			// A null input yields an empty array, so callers never receive null from this method.
			if(fastVertices == null)
			{
				return new Colored2DVertexSlimDX[]{};
			}
			int iVertexCount = fastVertices.Length;
			Colored2DVertexSlimDX[] vertices = new Colored2DVertexSlimDX[iVertexCount];
			for(int iVertex = 0; iVertex < iVertexCount; iVertex ++)
			{
				vertices[iVertex].X = fastVertices[iVertex].X;
				vertices[iVertex].Y = fastVertices[iVertex].Y;
				vertices[iVertex].Color = fastVertices[iVertex].Color;
				// The fast format carries no RHW. Converted vertices get an RHW of 1, which makes
				// them pre-transformed screen-space vertices.
				vertices[iVertex].RHW = 1;
			}
			return vertices;
		}
		#endregion // Methods

		#region DrawData managing


        
		/// <summary>
		/// Generates drawing information for points.
		/// </summary>
		/// <param name="points">Points array.</param>
		/// <param name="color">Colors for point.</param>
		internal DrawDataSlimDX MakePointDrawData(PointFloat[] points, System.Drawing.Color[] color)
		{
			DrawDataSlimDX drawData = new DrawDataSlimDX();
			drawData.Type = DrawDataType.Dots;

			if(points != null)
			{
				int count = points.Length;
				FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[count];
				for(int i = 0; i < count; i ++)
				{
					fastVertices[i].X = points[i].X;
					fastVertices[i].Y = points[i].Y;
					// The color array must have at least as many entries as points, because each
					// point reads the color at the same index.
					fastVertices[i].Color = color[i].ToArgb();
				}

				if(m_bFastVerticesSupported)
				{
					drawData.FastPrimitiveVertices = fastVertices;
				}
				else
				{
					drawData.PrimitiveVertices = ConvertFastVerticesToVertices(fastVertices);
				}
			}
			return drawData;
		}

		/// <summary>
		/// Generates drawing information for points.
		/// </summary>
		/// <param name="points">Points array.</param>
		/// <param name="color">Color for all points.</param>
		/// <returns>Drawing information for points.</returns>
		internal DrawDataSlimDX MakePointDrawData(PointFloat[] points, System.Drawing.Color color)
		{
			DrawDataSlimDX drawData = new DrawDataSlimDX();
			drawData.Type = DrawDataType.Dots;

			if(points != null)
			{
				int count = points.Length;
				int argb = color.ToArgb();
				FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[count];
				for(int i = 0; i < count; i ++)
				{
					fastVertices[i].X = points[i].X;
					fastVertices[i].Y = points[i].Y;
					fastVertices[i].Color = argb;
				}

				if(m_bFastVerticesSupported)
				{
					drawData.FastPrimitiveVertices = fastVertices;
				}
				else
				{
					drawData.PrimitiveVertices = ConvertFastVerticesToVertices(fastVertices);
				}
			}
			return drawData;
		}


		/// <summary>
		/// Generates drawing information for lines.
		/// </summary>
		/// <param name="points">Points array.</param>
		/// <param name="separateLines">Determines if separate line components are drawn or multiple line component.</param>
		/// <param name="lineStyle">The line style, specifies line width, pattern, color etc.</param>
		/// <returns>Drawing information for lines.</returns>
		internal DrawDataSlimDX MakeLineDrawData(PointFloat[] points, bool separateLines, LineStyle lineStyle)
		{
            // Check type of rendering for line

            // From Direct3D help:
            // LinesDxLine indicates the list is composed of separate line components.
            // LineStripDxLine indicates the list is composed of a sequence of pairwise-connected lines (also called a polyline or line string).
            

            DrawDataType type = DrawDataType.LineStripPrimitives;
			if(separateLines == true)
			{
				// Only solid lines one pixel wide can be drawn with plain device line primitives.
				// Any other width or pattern goes through the Direct3D Line object.
				if( (lineStyle.Width == 1.0f) && (lineStyle.m_enumPattern == LinePattern.Solid) )
				{
					type = DrawDataType.LineListPrimitives;
				}
				else
				{
					type = DrawDataType.LinesDxLine;
				}
			}
			else
			{
				if( (lineStyle.Width == 1.0f) && (lineStyle.m_enumPattern == LinePattern.Solid) )
				{
					type = DrawDataType.LineStripPrimitives;
				}
				else if(lineStyle.m_enumPattern == LinePattern.Solid)
				{
					// Solid lines of other widths are built from triangles so that their thickness
					// and joints can be controlled.
					type = DrawDataType.TriangleListPrimitives;
				}
				else
				{
					type = DrawDataType.LineStripDxLine;
				}
			}
			int color = lineStyle.m_color.ToArgb();

			DrawDataSlimDX drawData = new DrawDataSlimDX();
			drawData.LineStyle = lineStyle;
			drawData.Type = type;
			if( (type == DrawDataType.LineListPrimitives) || (type == DrawDataType.LineStripPrimitives) )
			{
				if(points != null)
				{
					int count = points.Length;
					FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[count];
					for(int i = 0; i < count; i ++)
					{
						fastVertices[i].X = points[i].X;
						fastVertices[i].Y = points[i].Y;
						fastVertices[i].Color = color;
					}

					if(m_bFastVerticesSupported)
					{
						drawData.FastPrimitiveVertices = fastVertices;
					}
					else
					{
						drawData.PrimitiveVertices = ConvertFastVerticesToVertices(fastVertices);
					}
				}
				else
				{
					drawData.FastPrimitiveVertices = null;
					drawData.PrimitiveVertices = null;
				}
			}
			else if(type == DrawDataType.TriangleListPrimitives)
			{
				// first calculate triangle vertices that hold mitered lines
				FastColored2DVertexSlimDX[] mitered = null;
				FastColored2DVertexSlimDX[] main = null;
				// Widths of 1 or less use the thin triangulation. Wider lines use rounded or
				// mitered joints, and any other joint style leaves main null.
				if(lineStyle.m_fWidth <= 1.0f)
				{
					main = TriangulatePolyLineThin(points, lineStyle);
				}
				else
				{
					if(lineStyle.m_enumJointMitering == LineJointMitering.Round)
					{
						main = TriangulatePolyLineRounded(points, lineStyle);
					}
					else if(lineStyle.m_enumJointMitering == LineJointMitering.Mitered)
					{
						main = TriangulatePolyLineMitered(points, lineStyle);
					}
				}

				if(mitered != null)
				{
					if(m_bFastVerticesSupported)
					{
						drawData.FastPrimitiveVertices = new FastColored2DVertexSlimDX[mitered.Length + main.Length];
						mitered.CopyTo(drawData.FastPrimitiveVertices, 0);
						main.CopyTo(drawData.FastPrimitiveVertices, mitered.Length);
					}
					else
					{
						drawData.PrimitiveVertices = new Colored2DVertexSlimDX[mitered.Length + main.Length];
						ConvertFastVerticesToVertices(mitered).CopyTo(drawData.PrimitiveVertices, 0);
						ConvertFastVerticesToVertices(main).CopyTo(drawData.PrimitiveVertices, mitered.Length);
					}
				}
				else
				{
					// set values to drawData
					if(m_bFastVerticesSupported)
					{
						drawData.FastPrimitiveVertices = main;
					}
					else
					{
						drawData.PrimitiveVertices = ConvertFastVerticesToVertices(main);
					}
				}
			}
			else if(type == DrawDataType.LinesDxLine || type == DrawDataType.LineStripDxLine)
			{
				// This branch reads points.Length, so points must not be null here, unlike in the
				// primitive branch.
				SlimDX.Vector2[] vertices = new Vector2[points.Length];
				int count = points.Length;
				for(int i = 0; i < count; i ++)
				{
					vertices[i].X = points[i].X;
					vertices[i].Y = points[i].Y;
				}
				drawData.DxLineVertices = vertices;
			}
			return drawData;
		}

		/// <summary>
		/// Calculates line drawing data based on StockSeriesPointCoordinates.
		/// </summary>
		/// <param name="points">Line points.</param>
		/// <param name="lineStyle">Line style.</param>
		/// <returns>Drawing information model.</returns>
		internal DrawDataSlimDX MakeLineDrawData(StockSeriesPointCoordinates[] points, LineStyle lineStyle)
		{
			// Line
			FastColored2DVertexSlimDX[] fastVertices;

			DrawDataSlimDX drawData = new DrawDataSlimDX();
			int color = lineStyle.m_color.ToArgb();
			drawData.LineStyle = lineStyle;
			drawData.Type = DrawDataType.LineListPrimitives;

			if(points != null)
			{
				int count = points.Length;
				// Each stock point gives two vertices, High then Low, so that a line list draws
				// one vertical segment per point. For example, 3 points produce 6 vertices.
				fastVertices = new FastColored2DVertexSlimDX[count * 2];
				for(int i = 0; i < count; i ++)
				{
					fastVertices[i * 2].X = points[i].High.X;
					fastVertices[i * 2].Y = points[i].High.Y;
					fastVertices[i * 2].Color = color;

					fastVertices[i * 2 + 1].X = points[i].Low.X;
					fastVertices[i * 2 + 1].Y = points[i].Low.Y;
					fastVertices[i * 2 + 1].Color = color;
				}

				if(m_bFastVerticesSupported)
				{
					drawData.FastPrimitiveVertices = fastVertices;
				}
				else
				{
					drawData.PrimitiveVertices = ConvertFastVerticesToVertices(fastVertices);
				}
			}
			else
			{
				drawData.FastPrimitiveVertices = null;
				drawData.PrimitiveVertices = null;
			}

			return drawData;
		}

		/// <summary>
		/// Calculates rectangle drawing data based on StockSeriesPointCoordinates.
		/// </summary>
		/// <param name="points">Line points.</param>
		/// <param name="lineStyle">Line style.</param>
		/// <returns>Drawing information model.</returns>
		internal DrawDataSlimDX MakeRectangleDrawData(StockSeriesPointCoordinates[] points, LineStyle lineStyle)
		{
			DrawDataSlimDX drawData = null;

			return drawData;
		}

		#endregion // DrawData managing
	}
}
