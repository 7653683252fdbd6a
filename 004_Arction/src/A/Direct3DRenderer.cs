/*
 * Builds and maintains a Direct3D 9 device for a chart control through SharpDX, together with its
 * off-screen render-target and depth-stencil surfaces and effect shaders loaded from embedded
 * resources. The constructor calls CreateDevice. CreateDevice tries a hardware device unless the
 * chart's render options ask for software only, and falls back to a reference device when software
 * only is requested or when the request is Auto and the hardware attempt did not return GB.A.
 * TryCreateDevice guards against reentry with createLock and creatingDevice, and records device
 * capabilities in the fields that GetDeviceInfo later reports. It swaps the new device in only
 * after it is built, cloning existing effects onto it when asked. The multisample level passed in
 * by reference may be changed during creation and is written back to the caller.
 */
using A;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Arction.DirectXInit;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.DirectX;
using GDI = System.Drawing;
using SharpDX;
using D3D = SharpDX.Direct3D9;
using SharpDX.Direct3D9;

namespace A
{
	internal partial class Direct3DRenderer : SharpDX.Component
	{
		private const int InitialCapacityFirst = 20;
		private const int InitialCapacitySecond = 3;
		private const int InitialCapacityThird = 3;

		/// <summary>
		/// Raised by TryCreateDevice when the created back buffer does not match the control's
		/// client size; creation still continues after raising it.
		/// </summary>
		[Description("Render device error occurred.")]
		[field: NonSerialized]
		public event HB LE;

		const D3D.LockFlags DefaultLockFlags = D3D.LockFlags.None;

		[Description("Default blend operation.")]
		public const int G = 1;
		[Description("Default source blend.")]
		public const int H = 5;
		[Description("Default destination blend.")]
		public const int I = 6;

		private Arction.LightningChartUltimate.LightningChartUltimate chart;

		private Arction.LightningChartUltimate.DirectX.DirectXFontBuffers fontBuffers;

		/// <summary>
		/// Starts from the device's FVF caps and is cleared for some vendor ids, for reference
		/// devices, or when the XI probe after creation throws a SharpDXException.
		/// </summary>
		internal bool fastVertexFormat;
		
		/// <summary>
		/// These two flags are set per adapter vendor id during hardware device creation.
		/// </summary>
		internal bool vertexBufferReuse;
		internal bool driverWorkaround;

		private D3D.DeviceType deviceType = D3D.DeviceType.Hardware;
		private bool driverOptimizations = true;

		private System.Collections.Generic.List<NB> renderItems = new System.Collections.Generic.List<NB>();
		private List<Q> queuedItems = new List<Q>();
		private List<P> pooledItems = new List<P>();
		private List<D3D.Light> lights = new List<D3D.Light>();

		private bool separateAlphaBlend;
		private bool directXInitialized;

		/// <summary>
		/// Result of the last CreateDevice call. It is GB.K when the chart has a zero width or
		/// height, and GB.A when TryCreateDevice completes.
		/// </summary>
		internal GB creationResult;

		private D3D.Sprite sprite;
		private bool hardwareVertexProcessing;

		D3D.Sprite textSprite;
		MB renderHelper;
		private int multisampleQualityLevels;

		D3D.Effect effect1;
		private int[] effectHandles1;
		Stream effectStream1;

		D3D.Effect effect2;
		Stream effectStream2;

		D3D.Effect effect3;
		Stream effectStream3;

		private int[] effectHandles4;
		D3D.Effect effect4;
		Stream effectStream4;
		private int effectIndex4;

		D3D.Effect effect5;
		Stream effectStream5;
		int effectIndex5;

		D3D.Effect effect6;
		Stream effectStream6;
		int effectIndex6;

		/// <summary>
		/// Cleared when the count from IC.C() is lower after device creation than it was before.
		/// </summary>
		internal bool resourceCheckPassed;
		internal bool nonPow2Textures;
		internal int maxTextureWidth;
		internal int maxTextureHeight;

		internal bool effectsReady;

		internal D3D.Effect activeEffect;
		private string effectErrors;
		private string directXInitMessage;
		private D3D.VertexDeclaration vertexDeclaration1;
		private D3D.VertexDeclaration vertexDeclaration2;
		internal D3D.VertexDeclaration vertexDeclaration3;
		internal D3D.VertexDeclaration vertexDeclaration4;
		private D3D.VertexDeclaration vertexDeclaration5;
		private D3D.VertexDeclaration vertexDeclaration6;
		private D3D.VertexDeclaration vertexDeclaration7;
		private D3D.VertexDeclaration vertexDeclaration8;
		/// <summary>
		/// When this equals the vendorId found so far and JK returns false for the parent window, a
		/// hardware request is downgraded to a reference device.
		/// </summary>
		internal int restrictedVendorId;


		private bool limitedDriver;
		private bool shaderModel3;

		internal D3D.PresentParameters presentParameters;

		D3D.Direct3D direct3D;

		private bool pureDevice = false;

		/// <summary>
		/// Stays -1 until a hardware device has been examined; a reference device sets it to 0.
		/// </summary>
		private int vendorId = -1;
		private int maxPrimitiveCount;

		internal Arction.LightningChartUltimate.FontsRenderingQuality fontsQuality = Arction.LightningChartUltimate.FontsRenderingQuality.Mid;

		private D3D.Line line;

		[DllImport("user32.dll")]
		internal static extern IntPtr MonitorFromWindow(IntPtr windowHandle, uint flags);

		/// <summary>
		/// Values of 0 and 1 both mean no multisampling; see ToMultisampleType.
		/// </summary>
		internal uint multisampleLevel;
		int adapterIndex = 0;

		private IntPtr windowHandle = System.IntPtr.Zero;

		internal int backBufferWidth;
		internal int backBufferHeight;
		internal int regionLeft;
		internal int regionTop;
		internal int regionWidth;
		internal int regionHeight;

		internal bool resetPending = false;

		internal bool deviceLost;

		internal bool renderingEnabled = true;

		D3D.Surface renderTarget;
		D3D.Surface depthStencil;

		D3D.Surface secondaryRenderTarget;
		D3D.Surface secondaryDepthStencil;

		internal D3D.Device device;

		internal bool sceneActive;

		/// <summary>
		/// createLock only protects the creatingDevice flag. It is not held for the whole device
		/// creation.
		/// </summary>
		private object renderLock = new object();
		private object bufferLock = new object();
		private object resourceLock = new object();

		[NonSerialized]
        private object createLock = new object();

		int[] bufferCapacities = new int[] { 20, 3, 3 };
		int[] bufferReserves = new int[] { 20, 3, 3 };
		int firstCapacity = 20, secondCapacity = 20, thirdCapacity = 20;

		[NonSerialized]
        internal bool useCompiledEffects = true;
		[NonSerialized]
        internal bool extendedFeatures = true;

		[NonSerialized]
		private bool creatingDevice = false;

		private System.Drawing.Graphics graphics;

		[NonSerialized]
		internal T indexBufferFormat;

		[NonSerialized]
		internal int maxVertexIndex;

		[NonSerialized]
		internal string deviceDescription;

		[NonSerialized]
		internal SharpDX.Matrix transform = SharpDX.Matrix.Identity;

		/// <summary>
		/// These start at the same values as the public constants H and I.
		/// </summary>
		int sourceBlend = 5;
		int destinationBlend = 6;


		private object syncObject = new object();

		/// <summary>
		/// The level passed by ref is used as the request and then overwritten with the level
		/// actually chosen. It is left unchanged if the chart has no size, because creation returns
		/// before touching it.
		/// </summary>
		internal Direct3DRenderer(Arction.LightningChartUltimate.LightningChartUltimate chart, ref uint multisampleLevel, bool useCompiledEffects, bool vSync, bool extendedFeatures)
		{
			this.useCompiledEffects = useCompiledEffects;
			this.extendedFeatures = extendedFeatures;
			this.vSync = vSync;
			this.chart = chart;

			this.multisampleLevel = multisampleLevel;

			this.createLock = new object();

			this.CreateDevice(false);

			// Writes the chosen level back, since negotiation or a fallback during creation may
			// have changed it.
			multisampleLevel = this.multisampleLevel;
		}

		/// <summary>
		/// Does nothing while either back-buffer dimension is 0. Existing surfaces are disposed and
		/// replaced so they keep the same size as the back buffer.
		/// </summary>
		private void CreateRenderTargets()
		{
			if (0 < this.backBufferWidth && 0 < this.backBufferHeight)
			{
				if (this.renderTarget != null)
				{
					this.renderTarget.Dispose();
					this.renderTarget = null;
				}

				// Uses the same multisample type and quality as the swap chain so the colour and
				// depth surfaces stay compatible with each other.
				D3D.MultisampleType multisampleType = this.ToMultisampleType(multisampleLevel);
				int quality = this.presentParameters.MultiSampleQuality;
				this.renderTarget = D3D.Surface.CreateRenderTarget(this.device, this.backBufferWidth, this.backBufferHeight, D3D.Format.A8R8G8B8, multisampleType, quality, false);

				if (this.depthStencil != null)
				{
					this.depthStencil.Dispose();
					this.depthStencil = null;
				}

				this.depthStencil = D3D.Surface.CreateDepthStencil(this.device, this.backBufferWidth, this.backBufferHeight, D3D.Format.D24S8, multisampleType, quality, false);
				// Binds the new depth surface immediately. Calling CreateSecondaryRenderTargets
				// afterwards rebinds the device to the secondary surface instead.
				this.device.DepthStencilSurface = this.depthStencil;
			}
		}

		/// <summary>
		/// Mirrors CreateRenderTargets for the second set of surfaces. Whichever of the two methods
		/// runs last leaves its depth surface bound to the device.
		/// </summary>
		private void CreateSecondaryRenderTargets()
		{
			if (0 < this.backBufferWidth && 0 < this.backBufferHeight)
			{
				if (this.secondaryRenderTarget != null)
				{
					this.secondaryRenderTarget.Dispose();
					this.secondaryRenderTarget = null;
				}

				D3D.MultisampleType multisampleType = this.ToMultisampleType(multisampleLevel);
				int quality = this.presentParameters.MultiSampleQuality;
				this.secondaryRenderTarget = D3D.Surface.CreateRenderTarget(this.device, this.backBufferWidth, this.backBufferHeight, D3D.Format.A8R8G8B8, multisampleType, quality, false);

				if (this.secondaryDepthStencil != null)
				{
					this.secondaryDepthStencil.Dispose();
					this.secondaryDepthStencil = null;
				}

				this.secondaryDepthStencil = D3D.Surface.CreateDepthStencil(this.device, this.backBufferWidth, this.backBufferHeight, D3D.Format.D24S8, multisampleType, quality, false);
				this.device.DepthStencilSurface = this.secondaryDepthStencil;
			}
		}

		/// <summary>
		/// Recreates the primary depth surface when it is missing or disposed. The recreated
		/// surface is not multisampled, unlike the one made by CreateRenderTargets.
		/// </summary>
		internal void AttachDepthStencil()
		{
			if (this.device != null)
			{
				if (this.depthStencil == null || this.depthStencil.IsDisposed)
				{
					this.depthStencil = D3D.Surface.CreateDepthStencil(this.device, this.backBufferWidth, this.backBufferHeight, D3D.Format.D24S8, D3D.MultisampleType.None, 0, false);
				}

				this.device.DepthStencilSurface = this.depthStencil;
			}
		}
		/// <summary>
		/// Setting the surface to null unbinds depth testing storage from the device without
		/// disposing the surface, so AttachDepthStencil can rebind it later.
		/// </summary>
		internal void DetachDepthStencil()
		{
			if (this.device != null)
			{
				this.device.DepthStencilSurface = null;
			}
		}
		/// <summary>
		/// Only surfaces that are not yet disposed are disposed and nulled. An already disposed
		/// reference stays in the field, and AttachDepthStencil detects it through IsDisposed.
		/// </summary>
		private void DisposeRenderTargets()
		{
			if (this.renderTarget != null && !this.renderTarget.IsDisposed)
			{
				this.renderTarget.Dispose();
				this.renderTarget = null;
			}

			if (this.depthStencil != null && !this.depthStencil.IsDisposed)
			{
				this.depthStencil.Dispose();
				this.depthStencil = null;
			}
		}

		private void DisposeSecondaryRenderTargets()
		{
			if (this.secondaryRenderTarget != null)
			{
				this.secondaryRenderTarget.Dispose();
				this.secondaryRenderTarget = null;
			}
			if (this.secondaryDepthStencil != null && !this.secondaryDepthStencil.IsDisposed)
			{
				this.secondaryDepthStencil.Dispose();
				this.secondaryDepthStencil = null;
			}

		}

		/// <summary>
		/// The resource name is the assembly name, a separator from TI.B, and the effect name.
		/// There are three paths: a precompiled resource is loaded directly when both precompiled
		/// and useCompiledEffects are set; otherwise the source is compiled with the macros into a
		/// bytecode stream; or, with compiled effects off, the effect is built straight from the
		/// source. The method returns null when the source resource is absent or compilation yields
		/// no stream.
		/// </summary>
		D3D.Effect LoadEffect(string effectName, out string errors, D3D.Macro[] macros, out Stream effectStream, bool precompiled, string precompiledName)
		{
			effectStream = null;
			D3D.ShaderFlags flags = D3D.ShaderFlags.None;
			flags |= D3D.ShaderFlags.EnableBackwardsCompatibility;

			errors = string.Empty;

			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			string assemblyName = assembly.GetName().Name;
			string resourceName = assemblyName + global::A.TI.B(443) + effectName;

            if (precompiled && this.useCompiledEffects)
			{
				string precompiledResource = assemblyName + global::A.TI.B(443) + precompiledName;
				Stream precompiledStream = assembly.GetManifestResourceStream(precompiledResource);
				D3D.Effect precompiledEffect = D3D.Effect.FromStream(this.device, precompiledStream, null, null, null, flags);
				// The precompiled stream is handed back through effectStream rather than disposed
				// here, so the caller owns it.
				effectStream = precompiledStream;
				return precompiledEffect;
			}
			else
			{

				// Only the source stream is disposed by this using block. The compiled bytecode in
				// effectStream is a separate stream and survives it.
				using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
				{
					if (resourceStream != null)
					{
						if (this.useCompiledEffects)
						{
							using (D3D.EffectCompiler compiler = D3D.EffectCompiler.FromStream(resourceStream, macros, null, flags))
							{
								effectStream = compiler.CompileEffect(flags);
							}

							if (effectStream != null)
							{
								D3D.Effect compiledEffect = D3D.Effect.FromStream(this.device, effectStream, null, null, null, flags);
								return compiledEffect;
							}
						}
						else
						{
							return D3D.Effect.FromStream(this.device, resourceStream, macros, null, null, flags);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Fields are filled only after a Direct3D object exists. Before that, the info object is
		/// returned exactly as constructed.
		/// </summary>
		internal Arction.LightningChartUltimate.RenderDeviceInfo GetDeviceInfo()
		{
			Arction.LightningChartUltimate.RenderDeviceInfo info = new Arction.LightningChartUltimate.RenderDeviceInfo();

			if (this.direct3D != null)
			{
				info.Created = true;
				info.VendorID = this.vendorId;
				info.Description = deviceDescription;
				info.PureDevice = this.pureDevice;
				info.FastVertexFormat = fastVertexFormat;
				info.HardwareVertexProcessing = this.hardwareVertexProcessing;
				// Anti-aliasing is reported only when the flag is set and at least one quality
				// level was found.
				info.AntiAliasingSupported = (this.antiAliasing && (0 < this.multisampleQualityLevels));
				info.ShaderModel3 = this.shaderModel3;

				// T.B is the format chosen when MaxVertexIndex is at least 66000.
				info.IndexBuffers32Bit = (this.indexBufferFormat == T.B);
				info.IndexBufferMaxSize = this.maxVertexIndex;

				info.TexturesSizesNonPowerOf2 = this.nonPow2Textures;
				info.TextureMaxWidth = this.maxTextureWidth;
				info.TextureMaxHeight = this.maxTextureHeight;
			}

			return info;
		}

		/// <summary>
		/// keepEffects is passed through so that existing effects can be cloned onto the new device
		/// instead of being reloaded.
		/// </summary>
		private void CreateDevice(bool keepEffects)
		{

			this.creationResult = global::A.GB.A;

			this.directXInitialized = false;

			// A zero-sized control cannot back a swap chain, so no attempt is made.
			if (this.chart.Width < 1 || chart.Height < 1)
			{
				this.creationResult = global::A.GB.K;
				return;
			}


			bool softwareOnly = false;
			Arction.LightningChartUltimate.RendererDeviceType requestedType = Arction.LightningChartUltimate.RendererDeviceType.Auto;

			if (this.chart.m_renderOptions != null)
			{
				requestedType = this.chart.m_renderOptions.m_deviceType;
				softwareOnly = requestedType == Arction.LightningChartUltimate.RendererDeviceType.SoftwareOnly;
			}


			bool hardwareSucceeded = false;
			GB hardwareResult = global::A.GB.A;

			if (!softwareOnly)
			{
				try
				{
					this.creationResult = this.TryCreateDevice(this.chart, keepEffects, D3D.DeviceType.Hardware);
					// A GB.G result ends creation at once with no reference fallback.
					if (this.creationResult == global::A.GB.G)
					{
						return;
					}

					hardwareResult = this.creationResult;
					// Only a GB.A result from the hardware attempt counts as success.
					hardwareSucceeded = (hardwareResult == global::A.GB.A);
				}
				catch (Exception error)
				{
					hardwareSucceeded = false;

					// Only the missing-DirectX-files message is reported to the chart. Any other
					// exception is swallowed, and under Auto it leads to the reference attempt
					// below.
					if (error.Message == Arction.DirectXInit.DirectXInit.ErrorMessageArctionDirectXFilesNotFound)
					{
						this.chart.XBC(Arction.LightningChartUltimate.ErrorType.AssemblyNotFound, this, error.Message, error.StackTrace, false);
					}
				}
			}

			// Example: with Auto, a hardware result of GB.F leads to a reference attempt. With
			// Hardware requested explicitly, a failure gets no fallback and creationResult keeps
			// the hardware result.
			if (softwareOnly || (!hardwareSucceeded && requestedType == Arction.LightningChartUltimate.RendererDeviceType.Auto))
			{
				try
				{
					this.creationResult = TryCreateDevice(this.chart, keepEffects, D3D.DeviceType.Reference);
				}
				catch (Arction.LightningChartUltimate.ChartException chartError)
				{
					System.Windows.Forms.MessageBox.Show(Arction.LightningChartUltimate.ChartTools.ErrorTypeToString(chartError.ErrorType), chartError.ErrorDescription);
				}
			}
		}

		/// <summary>
		/// The reentry guard makes a concurrent second call return GB.B at once instead of waiting.
		/// A null control clears the flag and returns GB.C.
		/// </summary>
		private GB TryCreateDevice(System.Windows.Forms.Control control, bool keepEffects, D3D.DeviceType requestedType)
		{

			object lockThis = this.createLock;

			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(lockThis, ref lockTaken);

				if (this.creatingDevice)
				{
					return global::A.GB.B;
				}

				this.creatingDevice = true;
			}
			finally
			{ 
				if (lockTaken) System.Threading.Monitor.Exit(lockThis);
			}

            if (control == null)
			{
				bool nullLockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(lockThis, ref nullLockTaken);
					this.creatingDevice = false;
				}
				finally
				{ 
					if (nullLockTaken) System.Threading.Monitor.Exit(lockThis);
				}
                return global::A.GB.C;
            }

			bool created = false;
			// DirectX initialisation is attempted until it succeeds once, then skipped on later
			// calls.
			if (!this.directXInitialized) 
			{
				this.directXInitialized = Arction.DirectXInit.DirectXInit.InitDirectX(out this.directXInitMessage);
			}

			this.deviceType = requestedType;

			System.Version osVersion = Environment.OSVersion.Version;
			bool useReference = this.chart.ICC();

			
			// When chart.ICC() is true and the OS version is 6.1, a reference device is forced
			// whatever type was requested.
			if (useReference && osVersion.Major == 6 && osVersion.Minor == 1)
			{
				this.deviceType = D3D.DeviceType.Reference;
			}

			D3D.Device newDevice = null;

			D3D.Direct3D newDirect3D = null;
			// These saved values are restored on every failure exit so a failed attempt leaves the
			// multisample settings as they were.
			uint savedMultisampleLevel = this.multisampleLevel;
			int savedQualityLevels = this.multisampleQualityLevels;

			try
			{
				this.RF();
				newDirect3D = new D3D.Direct3D();

				this.antiAliasing = true;

				int adapter = 0;
				System.IntPtr parentWindow = new System.IntPtr(0);

				// With more than one adapter, the code picks the adapter whose monitor hosts the
				// chart's parent window; flag 2 asks MonitorFromWindow for the nearest monitor.
				// Any failure here leaves adapter 0, and with a single adapter parentWindow stays
				// zero.
				try
				{
					if (1 < newDirect3D.AdapterCount)
					{
						parentWindow = this.chart.GetParentWindow();

						System.IntPtr monitor = MonitorFromWindow(parentWindow, 2);
						for (int index = 0; index < newDirect3D.AdapterCount; ++index)
						{
							if (monitor == newDirect3D.Adapters[index].Monitor)
							{
								adapter = index;
								break;
							}
						}
					}

				}
				catch (Exception)
				{
				}

				this.adapterIndex = adapter;

				D3D.PresentParameters presentParams = new D3D.PresentParameters();

				presentParams.Windowed = true;

				// The level returned by NF replaces the requested one and becomes the swap chain's
				// multisample type.
				this.multisampleLevel = this.NF(newDirect3D, this.multisampleLevel, out this.multisampleQualityLevels);

				presentParams.MultiSampleType = this.ToMultisampleType(this.multisampleLevel);
				presentParams.MultiSampleQuality = 0;
				if (this.vSync)
				{
					presentParams.PresentationInterval = D3D.PresentInterval.One;
				}
				else
				{
					presentParams.PresentationInterval = D3D.PresentInterval.Immediate;
				}

				presentParams.PresentFlags = D3D.PresentFlags.None;
				// A zero size in windowed mode lets Direct3D 9 take the size from the window's
				// client area. The real size is read back from the viewport after creation.
				presentParams.BackBufferHeight = 0;
				presentParams.BackBufferWidth = 0;
				presentParams.BackBufferFormat = D3D.Format.A8R8G8B8;
				presentParams.EnableAutoDepthStencil = true;
				presentParams.AutoDepthStencilFormat = D3D.Format.D24S8;
				presentParams.PresentFlags |= D3D.PresentFlags.DiscardDepthStencil;
				presentParams.SwapEffect = D3D.SwapEffect.Discard;

				this.hardwareVertexProcessing = false;
				this.pureDevice = false;
				this.shaderModel3 = false;
				this.vertexBufferReuse = true;

				D3D.CreateFlags createFlags = 0;
				// FpuPreserve stops Direct3D from switching the FPU to single precision, which
				// .NET double arithmetic relies on.
				createFlags |= D3D.CreateFlags.FpuPreserve;

				this.resourceCheckPassed = true;

				int resourceCountBefore = global::A.IC.C();

				if (this.deviceType == D3D.DeviceType.Hardware && !this.JK(parentWindow) && this.restrictedVendorId == this.vendorId)
				{
					this.deviceType = D3D.DeviceType.Reference;

					if (this.chart != null)
					{
						this.chart.TYB(
								   Arction.LightningChartUltimate.ErrorType.Warning,
								   global::A.TI.B(3058),
								   global::A.TI.B(3135),
								   this,
								   null,
								   DateTime.Now);
					}
				}

                // For a hardware device, a caps failure disposes the new Direct3D object, restores
                // settings and returns GB.E for one specific HRESULT, GB.F for other SharpDX
                // errors, and GB.H otherwise. For a reference device the error is ignored and caps
                // keeps its default values.
                D3D.Capabilities caps = new D3D.Capabilities();
                {
                    try
                    {
						caps = newDirect3D.GetDeviceCaps(adapter, this.deviceType);
					}
					catch (Exception capsError)
					{
						if (this.deviceType == D3D.DeviceType.Hardware)
						{
							newDirect3D.Dispose();

							this.creatingDevice = false;

							this.multisampleLevel = savedMultisampleLevel;
							this.multisampleQualityLevels = savedQualityLevels;

							if (capsError is SharpDX.SharpDXException)
							{
								var dxError = capsError as SharpDX.SharpDXException;
								if (dxError.Descriptor.Code == -2005530518)
								{
									return global::A.GB.E;
								}

								return global::A.GB.F;
							}
							else
							{
								return global::A.GB.H;
							}
						}
					}

				}

                if ((caps.TextureCaps & D3D.TextureCaps.NonPow2Conditional) != 0)
                {
                    this.nonPow2Textures = true;
                }

				if ((caps.PrimitiveMiscCaps & D3D.PrimitiveMiscCaps.SeparateAlphaBlend) != 0)
				{
					this.separateAlphaBlend = true;
				}

				this.maxTextureWidth = caps.MaxTextureWidth;
				this.maxTextureHeight = caps.MaxTextureHeight;

				// Fast vertex format is used only when the device does not report
				// DoNotStripElements.
				this.fastVertexFormat = ((caps.FVFCaps & D3D.FVFCaps.DoNotStripElements) == 0);

				// Adapter-specific adjustments are keyed on the numeric vendor id reported by the
				// adapter.
				if (this.deviceType == D3D.DeviceType.Hardware)
				{
					this.deviceDescription = newDirect3D.Adapters[adapter].Details.Description;

                    this.vendorId = newDirect3D.Adapters[adapter].Details.VendorId;

					if (this.vendorId == 6840)
					{
						presentParams.BackBufferFormat = D3D.Format.X8R8G8B8;
					}

					// For these two ids, fast format, buffer reuse and anti-aliasing start
					// disabled.
					if (this.vendorId == 32902 || this.vendorId == 32903)
					{
						this.fastVertexFormat = false;
						this.vertexBufferReuse = false;
						this.antiAliasing = false;
						this.limitedDriver = true;

						// Anti-aliasing is restored when the description contains the marker text
						// and its last four characters parse to at least 2000. For example, a
						// description ending in "2048" enables it, while an ending that fails to
						// parse is caught and leaves it off. The length check keeps Substring in
						// range.
						if (this.deviceDescription.Length >= 4 && this.deviceDescription.IndexOf(global::A.TI.B(3244)) >= 0)
						{
							bool checkMemorySize = true;
							System.Version systemVersion = Environment.OSVersion.Version;
							// Example: version 5.1 skips the size check, while 5.2 and 6.0 both
							// perform it.
							if (systemVersion.Major <= 5 && systemVersion.Minor <= 1)
							{
								checkMemorySize = false;
							}

							if (checkMemorySize)
							{
								string sizeText = this.deviceDescription.Substring(this.deviceDescription.Length - 4, 4);
								try
								{
									int memorySize = int.Parse(sizeText);
									if (memorySize >= 2000)
									{
										this.antiAliasing = true;
									}
								}
								catch { }
							}
						}

						this.driverOptimizations = false;
					}

					if (this.vendorId == 4098)
					{
						this.driverOptimizations = false;

						if (this.deviceDescription.Contains(global::A.TI.B(3249)))
						{
							this.limitedDriver = true;
						}
					}
					if (this.vendorId == 4318)
					{
						this.vertexBufferReuse = false;
						this.driverWorkaround = true;
					}
					// For this id, the workaround is on unless the description contains the marker
					// text.
					if (this.vendorId == 5140)
					{
						if (this.deviceDescription.Length >= 4 && this.deviceDescription.IndexOf(global::A.TI.B(3266)) >= 0)
						{
							this.driverWorkaround = false;
						}
						else
						{
							this.driverWorkaround = true;
						}
					}
				}
				else
				{
					// Reference devices get a fixed description and vendor id 0.
					this.deviceDescription = global::A.TI.B(3283);
					this.vendorId = 0;
				}

				// Shader model 3 requires both the vertex and the pixel shader major versions to
				// be 3 or higher.
				this.shaderModel3 = (caps.VertexShaderVersion.Major >= 3 && caps.PixelShaderVersion.Major >= 3);

				if (this.deviceType == D3D.DeviceType.Hardware)
				{
					createFlags |= D3D.CreateFlags.Multithreaded;
				}

				this.maxPrimitiveCount = caps.MaxPrimitiveCount;
                this.maxVertexIndex = caps.MaxVertexIndex;

                // Example: MaxVertexIndex 65535 selects T.A, and 16777215 selects T.B.
                if (this.maxVertexIndex < 66000)
                {
					this.indexBufferFormat = global::A.T.A;
				}
				else
                {
					this.indexBufferFormat = global::A.T.B;
				}

                // Hardware vertex processing, and the pure-device flag on top of it, are used only
                // on hardware devices that report hardware transform and lighting. Otherwise
                // vertex processing is done in software.
                if (this.deviceType == D3D.DeviceType.Hardware &&
                    (caps.DeviceCaps & D3D.DeviceCaps.HWTransformAndLight) != 0)
                {
					createFlags |= D3D.CreateFlags.HardwareVertexProcessing;

					this.hardwareVertexProcessing = true;

					if ((caps.DeviceCaps & D3D.DeviceCaps.PureDevice) != 0)
					{
						createFlags |= D3D.CreateFlags.PureDevice;
						this.pureDevice = true;
					}
				}
				else
				{
					createFlags |= D3D.CreateFlags.SoftwareVertexProcessing;
				}

				{
					if (this.deviceType == D3D.DeviceType.Reference)
					{
						this.fastVertexFormat = false;
					}

					this.windowHandle = control.Handle;

					// If creation fails, multisampling is dropped. A SharpDX error returns GB.I.
					// Any other error retries with hardware processing, then software processing,
					// then a reference device with a warning. These retries pass a single create
					// flag, so FpuPreserve and Multithreaded are not set on them.
					try
					{
						newDevice = new SharpDX.Direct3D9.Device(newDirect3D, adapter, this.deviceType, this.windowHandle, createFlags, new SharpDX.Direct3D9.PresentParameters[1] { presentParams });
					}
					catch (System.Exception createError)
					{
						presentParams.MultiSampleType = D3D.MultisampleType.None;
						this.antiAliasing = false;

						if (createError is SharpDX.SharpDXException)
						{
							newDirect3D.Dispose();

							this.multisampleLevel = savedMultisampleLevel;
							this.multisampleQualityLevels = savedQualityLevels;

							this.creatingDevice = false;

							return global::A.GB.I;
						}
						else
						{
							this.multisampleLevel = 0;
							this.multisampleQualityLevels = 1;

							try
							{
								newDevice = new SharpDX.Direct3D9.Device(newDirect3D, adapter, this.deviceType, this.windowHandle, D3D.CreateFlags.HardwareVertexProcessing, new SharpDX.Direct3D9.PresentParameters[1] { presentParams });
							}
							catch (SharpDX.SharpDXException)
							{
								this.hardwareVertexProcessing = false;
								this.pureDevice = false;

								try
								{
									newDevice = new SharpDX.Direct3D9.Device(newDirect3D, adapter, this.deviceType, this.windowHandle, D3D.CreateFlags.SoftwareVertexProcessing, new SharpDX.Direct3D9.PresentParameters[1] { presentParams });

								}
								catch (SharpDX.SharpDXException)
								{
									try
									{
										this.deviceType = D3D.DeviceType.Reference;
										newDevice = new SharpDX.Direct3D9.Device(newDirect3D, adapter, this.deviceType, this.windowHandle, D3D.CreateFlags.SoftwareVertexProcessing, new SharpDX.Direct3D9.PresentParameters[1] { presentParams });

										if (this.chart != null)
										{
											this.chart.TYB(
														Arction.LightningChartUltimate.ErrorType.Warning,
														global::A.TI.B(3058),
														global::A.TI.B(3135),
														this,
														null,
														DateTime.Now);
										}
									}
									catch (SharpDX.SharpDXException referenceError)
									{
										newDirect3D.Dispose();

										// This exception is caught by the outer catch of this
										// method, so the caller sees GB.J.
										throw new Arction.LightningChartUltimate.ChartException(
													Arction.LightningChartUltimate.ErrorType.RenderDeviceCreateFailed,
													string.Format(global::A.TI.B(3322), this.hardwareVertexProcessing, this.pureDevice, referenceError.Message),
													DateTime.Now);
									}



								}
							}
						}
					}

					// The viewport holds the size Direct3D actually gave the back buffer, which
					// feeds the size check and CreateRenderTargets.
					presentParams.BackBufferWidth = newDevice.Viewport.Width;
					presentParams.BackBufferHeight = newDevice.Viewport.Height;

                    if (!((presentParams.BackBufferWidth == control.ClientSize.Width) && (presentParams.BackBufferHeight == control.ClientSize.Height)))
                    {
						if (this.LE != null)
						{
							this.LE(
									 Arction.LightningChartUltimate.ErrorType.RenderDeviceSurfaceHasWrongSize,
									 Arction.LightningChartUltimate.ChartTools.ErrorTypeToString(Arction.LightningChartUltimate.ErrorType.RenderDeviceSurfaceHasWrongSize),
									 global::A.TI.B(3588),
									 this,
									 null,
									 DateTime.Now);
						}
					}

					this.backBufferWidth = presentParams.BackBufferWidth;
					this.backBufferHeight = presentParams.BackBufferHeight;

					// The previous device and Direct3D objects are disposed only after the new
					// device exists.
					if (this.device != null)
					{
						this.device.Dispose();
					}

					if (this.direct3D != null)
					{
						this.direct3D.Dispose();
					}


					// The clones are taken from the old effects before TF() runs and the device
					// field is swapped. They are assigned afterwards, so the effect fields end up
					// bound to the new device.
					if (keepEffects)
					{
						D3D.Effect clonedEffect1 = null;
						D3D.Effect clonedEffect3 = null;
						D3D.Effect clonedEffect2 = null;
						D3D.Effect clonedEffect4 = null;
						D3D.Effect clonedEffect5 = null;
						D3D.Effect clonedEffect6 = null;

						if (this.effect1 != null)
						{
							clonedEffect1 = this.effect1.Clone(newDevice);
						}

						if (this.effect3 != null)
						{
							clonedEffect3 = this.effect3.Clone(newDevice);
						}

						if (this.effect2 != null)
						{
							clonedEffect2 = this.effect2.Clone(newDevice);
						}

						if (this.effect4 != null)
						{
							clonedEffect4 = this.effect4.Clone(newDevice);
						}

						if (this.effect5 != null)
						{
							clonedEffect5 = this.effect5.Clone(newDevice);
						}

						if (this.effect6 != null)
						{
							clonedEffect6 = this.effect6.Clone(newDevice);
						}

						this.TF();

						this.device = newDevice;

						this.effect1 = clonedEffect1;
						this.effect3 = clonedEffect3;
						this.effect2 = clonedEffect2;
						this.effect4 = clonedEffect4;
						this.effect5 = clonedEffect5;
						this.effect6 = clonedEffect6;
					}
					else
					{
						this.TF();
						this.device = newDevice;
					}

					this.presentParameters = presentParams;
					this.direct3D = newDirect3D;
					// The final flag follows the chosen level: for example, 4 gives true and 0
					// gives false.
					this.antiAliasing = this.multisampleLevel != 0;

					{
						// A count from IC.C() lower than the one taken before creation marks the
						// resource check as failed.
						int resourceCountAfter = global::A.IC.C();

						if (resourceCountAfter < resourceCountBefore)
						{
							this.resourceCheckPassed = false;

							global::A.IC.B(global::A.IC.HC.B);
						}
                    }
                }

				this.device.SetRenderState<D3D.FillMode>(D3D.RenderState.FillMode, D3D.FillMode.Solid);
				this.device.SetRenderState<D3D.Cull>(D3D.RenderState.CullMode, D3D.Cull.Counterclockwise);

				this.KF();

				this.BF();

				this.CI(true);
				this.BI(System.Drawing.Color.Black);

				// The probe calls XI with a unit rectangle. A SharpDXException turns fast vertex
				// format off, and any other exception is ignored.
				if (this.fastVertexFormat)
				{
					try
					{
						this.XI(new System.Drawing.RectangleF(0.0f, 0.0f, 1.0f, 1.0f), System.Drawing.Color.Black);
					}
					catch (SharpDX.SharpDXException)
					{
						this.fastVertexFormat = false;
					}
					catch (System.Exception)
					{
					}
				}

				this.FI();
				
				created = true;
			}
			catch (Exception)
			{	
				if (newDirect3D != null)
				{
					newDirect3D.Dispose();
				}
				if (newDevice != null)
				{
					newDevice.Dispose();
				}
				
				this.multisampleLevel = savedMultisampleLevel;
				this.multisampleQualityLevels = savedQualityLevels;
				this.RF();
            }

			// The flag is cleared under the lock so that a later call can proceed instead of
			// getting GB.B.
			bool endLockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(lockThis, ref endLockTaken);
				this.creatingDevice = false;
			}
			finally
			{ 
				if (endLockTaken) System.Threading.Monitor.Exit(lockThis);
			}

			if (created)
			{
				return GB.A;
			}
			return GB.J; 
		}

		/// <summary>
		/// Chooses PresentInterval.One when true and Immediate when false at device creation.
		/// </summary>
		internal bool vSync = true;

		internal bool antiAliasing = true;

		/// <summary>
		/// The level is cast directly to the enum, and 0 or 1 map to None because 1 would otherwise
		/// mean NonMaskable. For example, 4 becomes FourSamples.
		/// </summary>
		private D3D.MultisampleType ToMultisampleType(uint level)
		{
			D3D.MultisampleType type = (D3D.MultisampleType)level;

			if (level <= 1)
			{
				type = D3D.MultisampleType.None;
			}

			return type;
		}
	}
}
