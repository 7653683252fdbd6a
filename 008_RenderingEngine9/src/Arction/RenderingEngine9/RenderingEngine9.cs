/*
 * Implements a Direct3D 9 rendering engine on SharpDX, exported through MEF as an IRenderingEngine
 * and built on RenderingEngineBase. Callers run Initialize first: it sets SharpDX's global
 * configuration and hands off to InitD3D9, after which the query and state methods read from or
 * forward to the device property. The render and sampler state setters cast the engine's own enum
 * values directly to the Direct3D 9 enums, so the two numberings must stay identical. Five events,
 * each backed by a private delegate field, notify subscribers of the main loop and of device
 * creation, destruction, loss and reset.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using  Image = System.Windows.Controls.Image;
using SharpDXDevice = SharpDX.Direct3D9.Device;
using DrawingGraphics = System.Drawing.Graphics;
using DeviceType = SharpDX.Direct3D9.DeviceType;
using RenderState = Arction.RenderingDefinitions.RenderState;
using SamplerState = Arction.RenderingDefinitions.SamplerState;
using TextureFilter = Arction.RenderingDefinitions.TextureFilter;
using TextureAddress = Arction.RenderingDefinitions.TextureAddress;

namespace Arction.RenderingEngine9
{
	[Description("DirectX9 Rendering engine for LightningChart.")]
	[Export(typeof(IRenderingEngine))]
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// Subscribing uses a lock-free compare-and-swap loop. It builds the combined delegate from
		/// a snapshot of mainLoop and retries if another thread replaced the field in the meantime,
		/// so concurrent adds never lose a handler. The four device events below use the same
		/// pattern on their own fields.
		/// </summary>
		public override event EventHandler MainLoop
		{
			add
			{
				EventHandler eventHandler = this.mainLoop;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.mainLoop, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			// Uses the same retry loop with Delegate.Remove, which drops the last matching
			// occurrence of the handler. The field becomes null once the final handler is removed,
			// which makes OnMainLoop a no-op.
			remove
			{
				EventHandler eventHandler = this.mainLoop;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.mainLoop, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public override event EventHandler DeviceCreated
		{
			add
			{
				EventHandler eventHandler = this.deviceCreated;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceCreated, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.deviceCreated;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceCreated, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public override event EventHandler DeviceDestroyed
		{
			add
			{
				EventHandler eventHandler = this.deviceDestroyed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceDestroyed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.deviceDestroyed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceDestroyed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public override event EventHandler DeviceLost
		{
			add
			{
				EventHandler eventHandler = this.deviceLost;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceLost, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.deviceLost;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceLost, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public override event EventHandler DeviceReset
		{
			add
			{
				EventHandler eventHandler = this.deviceReset;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceReset, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.deviceReset;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.deviceReset, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Runs the handlers synchronously on the calling thread with this engine as the sender,
		/// and skips the call when nothing is subscribed. The other On* methods below follow the
		/// same shape for their own events.
		/// </summary>
		protected override void OnMainLoop(EventArgs e)
		{
			if (this.mainLoop != null)
			{
				this.mainLoop(this, e);
			}
		}

		protected override void OnDeviceCreated(EventArgs e)
		{
			if (this.deviceCreated != null)
			{
				this.deviceCreated(this, e);
			}
		}

		protected override void OnDeviceDestroyed(EventArgs e)
		{
			if (this.deviceDestroyed != null)
			{
				this.deviceDestroyed(this, e);
			}
		}

		protected override void OnDeviceLost(EventArgs e)
		{
			if (this.deviceLost != null)
			{
				this.deviceLost(this, e);
			}
		}

		protected override void OnDeviceReset(EventArgs e)
		{
			if (this.deviceReset != null)
			{
				this.deviceReset(this, e);
			}
		}

		/// <summary>
		/// Win32 call that returns a handle to the monitor showing the given window. The flags
		/// argument chooses what is returned when the window lies on no monitor.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MonitorFromWindow")]
		internal static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint flags);

		/// <summary>
		/// Replaces the base blacklist with a single AdapterBlacklistInfo entry, passing the
		/// numbers and the string exactly as given. It also sets the base flag that forces the
		/// device to be recreated on resize.
		/// </summary>
		public RenderingEngine9()
		{
			base.m_listBlacklistedAdapters = new List<RenderingEngineBase.AdapterBlacklistInfo>
			{
				new RenderingEngineBase.AdapterBlacklistInfo(0x141C, 140, dyhxh.xrjrf(6360))
			};
			base.m_bForceRecreateDeviceOnResize = true;
		}

		public override int GetDirectX()
		{
			return 9;
		}

		/// <summary>
		/// A device counts as valid only if it exists, is not disposed, and TestCooperativeLevel
		/// returns result code 0 (success). A lost device or one waiting for reset therefore
		/// reports false.
		/// </summary>
		public override bool IsValidDevice()
		{
			return this.device != null && !this.device.IsDisposed && this.device.TestCooperativeLevel().Code == 0;
		}

		public override bool SupportGettingSamplerState()
		{
			return this.samplerStateQuerySupported;
		}

		public override bool IsAntiAliasSupported()
		{
			return this.antiAliasSupported;
		}

		public override bool ReusingAATextureAsRenderTargetSupported()
		{
			return this.m_bReusingAATextureAsRenderTargetSupported;
		}

		public override int IndexBufferMaxSize()
		{
			return this.indexBufferMaxSize;
		}

		/// <summary>
		/// Returns -1 when no device exists, so callers can tell "no device" apart from a real
		/// sampler state value.
		/// </summary>
		public override int GetSamplerState(int slot, SamplerState ss)
		{
			if (this.device != null)
			{
				return this.device.GetSamplerState(slot, (SharpDX.Direct3D9.SamplerState)ss);
			}
			return -1;
		}

		/// <summary>
		/// A Mesh is disposed directly, and a dyhwa goes through DrawData.DisposeAndNull. Any other
		/// object is not disposed, but the caller's reference is always cleared, whatever its type.
		/// </summary>
		public override void DisposeMesh(ref object mesh)
		{
			Mesh mesh2 = mesh as Mesh;
			if (mesh2 != null)
			{
				mesh2.Dispose();
			}
			else if (mesh is dyhwa)
			{
				DrawData.DisposeAndNull(ref mesh);
			}
			mesh = null;
		}

		/// <summary>
		/// The base initialization runs first, then the per-engine state (the exception list, frame
		/// counter and font quality) is reset before the device is built.
		/// </summary>
		public override bool Initialize(object parentControl, EngineInitSettings initSettings)
		{
			base.Initialize(parentControl, initSettings);
			this.m_InitException = new List<Exception>();
			this.m_uiFrameCount = 0U;
			this.m_fontsQuality = initSettings.fontQuality;
			bool enableTrackingReleaseOnFinalizer = false;
			// These are process-wide static SharpDX settings, so they affect every SharpDX object,
			// not only this engine's. Object tracking is turned off, while release-on-finalizer
			// stays on.
			Configuration.EnableReleaseOnFinalizer = true;
			Configuration.EnableObjectTracking = enableTrackingReleaseOnFinalizer;
			Configuration.EnableTrackingReleaseOnFinalizer = enableTrackingReleaseOnFinalizer;
			return this.InitD3D9(parentControl, initSettings, false);
		}

		/// <summary>
		/// Direct3D 9 stores render states as 32-bit integers, so the float's bit pattern is
		/// reinterpreted rather than converted. For example, 1.0f is passed as 0x3F800000, not as
		/// 1.
		/// </summary>
		public unsafe override void SetRenderState(RenderState state, float value)
		{
			this.device.SetRenderState((SharpDX.Direct3D9.RenderState)state, *((int*)(&value)));
		}

		public override void SetRenderState(RenderState state, bool value)
		{
			this.device.SetRenderState((SharpDX.Direct3D9.RenderState)state, value);
		}

		public override void SetRenderState(RenderState state, int value)
		{
			this.device.SetRenderState((SharpDX.Direct3D9.RenderState)state, value);
		}

		public override void SetRenderState<T>(RenderState state, T value)
		{
			this.device.SetRenderState<T>((SharpDX.Direct3D9.RenderState)state, value);
		}

		/// <summary>
		/// The sampler setters do nothing when no device exists. The SetRenderState overloads use
		/// device without a check, so they must only be called after the device has been created.
		/// </summary>
		public override void SetSamplerState(int sampler, SamplerState state, TextureFilter value)
		{
			if (this.device != null)
			{
				this.device.SetSamplerState(sampler, (SharpDX.Direct3D9.SamplerState)state, (SharpDX.Direct3D9.TextureFilter)value);
			}
		}

		public override void SetSamplerState(int sampler, SamplerState state, TextureAddress value)
		{
			if (this.device != null)
			{
				this.device.SetSamplerState(sampler, (SharpDX.Direct3D9.SamplerState)state, (SharpDX.Direct3D9.TextureAddress)value);
			}
		}

		public override void SetSamplerState(int sampler, SamplerState state, int value)
		{
			if (this.device != null)
			{
				this.device.SetSamplerState(sampler, (SharpDX.Direct3D9.SamplerState)state, value);
			}
		}

		static RenderingEngine9()
		{
		}

		internal bool primaryOptionEnabled = true;

		/// <summary>
		/// Device type requested from Direct3D, defaulting to hardware rendering.
		/// </summary>
		[NonSerialized]
		private DeviceType deviceType = DeviceType.Hardware;

		private bool secondaryOptionEnabled = true;

		[NonSerialized]
		private List<TextureUVBase> textures = new List<TextureUVBase>();

		[NonSerialized]
		private List<dyhvy> managedResources = new List<dyhvy>();

		[NonSerialized]
		private List<dyhvx> managedBuffers = new List<dyhvx>();

		private List<Light> lights = new List<Light>();

		private EventHandler mainLoop;

		private EventHandler deviceCreated;

		private EventHandler deviceDestroyed;

		private EventHandler deviceLost;

		private EventHandler deviceReset;

		[NonSerialized]
		private Matrix transform;

		[NonSerialized]
		private string deviceDescription;

		internal bool antiAliasSupported = true;

		private IntPtr windowHandle = IntPtr.Zero;

		internal bool drawingEnabled = true;

		/// <summary>
		/// Holds references to the possible host controls: a Windows Forms UserControl, a WPF
		/// ContentControl and a WPF Image.
		/// </summary>
		[NonSerialized]
		private System.Windows.Forms.UserControl hostUserControl;

		[NonSerialized]
		private ContentControl hostContentControl;

		private Image hostImage;

		/// <summary>
		/// The device, render, resource and text locks are separate monitor objects.
		/// </summary>
		private object deviceLock = new object();

		private object renderLock = new object();

		private object resourceLock = new object();

		[NonSerialized]
		private object textLock = new object();

		[NonSerialized]
		private DirectXFontBuffers fontBuffers;

		internal bool stateFlag;

		private bool sceneActive;

		private bool spriteActive;

		private Sprite sprite;

		private bool textSpriteActive;

		private Sprite textSprite;

		[NonSerialized]
		private dyhvu renderHelper;

		/// <summary>
		/// There are six Effect fields, each paired with a Stream field. Some also keep integer
		/// parameters, either as an array or as a single value.
		/// </summary>
		private int currentEffect;

		private Effect primaryEffect;

		private int[] primaryEffectParameters;

		private Stream primaryEffectStream;

		private Effect secondaryEffect;

		private Stream secondaryEffectStream;

		private Effect thirdEffect;

		private Stream thirdEffectStream;

		private int[] thirdEffectParameters;

		private Effect fourthEffect;

		private Stream fourthEffectStream;

		private int fourthEffectParameter;

		private Effect fifthEffect;

		private Stream fifthEffectStream;

		private int fifthEffectParameter;

		private Effect sixthEffect;

		private Stream sixthEffectStream;

		private int sixthEffectParameter;

		internal bool effectsLoaded;

		internal bool effectsSupported;

		internal int vertexShaderVersion;

		internal int pixelShaderVersion;

		internal Effect activeEffect;

		private string vertexShaderProfile;

		private string pixelShaderProfile;

		/// <summary>
		/// There are fourteen vertex declaration slots; the fourth and fifth are internal so code
		/// elsewhere in the assembly can use them.
		/// </summary>
		private VertexDeclaration vertexDeclaration1;

		private VertexDeclaration vertexDeclaration2;

		private VertexDeclaration vertexDeclaration3;

		internal VertexDeclaration vertexDeclaration4;

		internal VertexDeclaration vertexDeclaration5;

		private VertexDeclaration vertexDeclaration6;

		private VertexDeclaration vertexDeclaration7;

		private VertexDeclaration vertexDeclaration8;

		private VertexDeclaration vertexDeclaration9;

		private VertexDeclaration vertexDeclaration10;

		private VertexDeclaration vertexDeclaration11;

		private VertexDeclaration vertexDeclaration12;

		private VertexDeclaration vertexDeclaration13;

		private VertexDeclaration vertexDeclaration14;

		/// <summary>
		/// These flags record a pending device loss and a pending reset between frames.
		/// </summary>
		private bool deviceLostPending;

		private bool resetPending;

		internal PresentParameters presentParameters;

		private Direct3D direct3D;

		private bool isDeviceCreated;

		private int adapterIndex;

		private Line line;

		private Surface renderTargetSurface;

		private Surface depthStencilSurface;

		private Surface backBufferSurface;

		private Surface offscreenSurface;

		/// <summary>
		/// Read-only view of the backing field swukp. The null checks in the getters show that it
		/// can be null, for example before initialization.
		/// </summary>
		internal SharpDXDevice device { get { return swukp; } }

		internal bool samplerStateQuerySupported;

		[NonSerialized]
		private bool isDisposing;

		private DrawingGraphics graphics;
		private const int BufferDefault = 20;
		private const int StepDefault = 3;
		private const int ReserveDefault = 3;
		private const int OffsetDefault = 0;
		/// <summary>
		/// Holds the four starting values in the order buffer, step, reserve, offset, giving {20,
		/// 3, 3, 0}. currentSettings below starts as a separate array with the same values, so
		/// changing it leaves these defaults untouched.
		/// </summary>
		private int[] defaultSettings = new int[]
		{
			BufferDefault,
			StepDefault,
			ReserveDefault,
			OffsetDefault
		};

		private int[] currentSettings = new int[]
		{
			BufferDefault,
			StepDefault,
			ReserveDefault,
			OffsetDefault
		};

		/// <summary>
		/// The line, point and triangle capacities all start at BufferDefault, which is 20.
		/// </summary>
		private int lineCapacity = BufferDefault;
		private int pointCapacity = BufferDefault;
		private int triangleCapacity = BufferDefault;

		private HwndSource hwndSource;

		private Surface sharedSurface;

		private Surface interopSurface;

		[NonSerialized]
		internal wnjaz interopState;

		[NonSerialized]
		internal int indexBufferMaxSize;

		/// <summary>
		/// The lock flags used by default when locking buffers: no special locking behaviour.
		/// </summary>
		private const LockFlags DefaultLockFlags = LockFlags.None;

		/// <summary>
		/// The value 1 matches Direct3D 9's additive blend operation.
		/// </summary>
		public const int DefaultBlendOperation = 1;

		/// <summary>
		/// In Direct3D 9 blend numbering, 5 is source alpha and 6 below is inverse source alpha,
		/// which gives standard alpha blending.
		/// </summary>
		[Description("Default source blend.")]
		public const int DefaultSourceBlend = 5;

		[Description("Default destination blend.")]
		public const int DefaultDestinationBlend = 6;

		private int cachedWidth;

		private int cachedHeight;
		/// <summary>
		/// The blend fields start at the public default constants, so a fresh engine blends with
		/// source alpha over inverse source alpha.
		/// </summary>
		private int sourceBlend = 5;
		private int destinationBlend = 6;

		/// <summary>
		/// 16777215 is 0x00FFFFFF: the top alpha byte is 0 and the red, green and blue bytes are
		/// all 255, which gives fully transparent white.
		/// </summary>
		[Description("Transparent Color A=0, R=255, G=255, B=255.")]
		private const int TransparentColor = 16777215;

		/// <summary>
		/// The dirty region starts as a 1×1 rectangle at the origin.
		/// </summary>
		private Int32Rect dirtyRect = new Int32Rect(0, 0, 1, 1);
	}
}
