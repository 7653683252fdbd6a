// Stand-in for SharpDX.Direct3D9 (not served by NuGet) and for the Direct3D 9 device, a host this machine lacks.
// The device takes the engines' calls and keeps what they set (render and sampler states, transforms, lights,
// material, stream sources, index buffer, vertex declaration and format, render targets, depth buffer, viewport);
// it draws nothing. Clearing fills the target surface, copies between surfaces copy their memory, so what a caller
// reads back is what was cleared or written. One adapter is reported, "Direct3D 9 stand-in" (vendor and device id 0).
using System;
using System.Collections.Generic;
using SharpDX.Mathematics.Interop;

namespace SharpDX.Direct3D9
{
    public class Direct3D : ComObject
    {
        private readonly List<AdapterInformation> adapters = new List<AdapterInformation> { new AdapterInformation(0) };

        public Direct3D() : base(IntPtr.Zero)
        {
        }

        public int AdapterCount { get { return adapters.Count; } }

        public List<AdapterInformation> Adapters { get { return adapters; } }

        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return Capabilities.StandIn();
        }

        public DisplayMode GetAdapterDisplayMode(int adapter)
        {
            return adapters[adapter].CurrentDisplayMode;
        }

        public bool CheckDeviceType(int adapter, DeviceType deviceType, Format displayFormat, Format backBufferFormat, bool windowed)
        {
            return deviceType == DeviceType.Hardware || deviceType == DeviceType.Reference;
        }

        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType)
        {
            int qualityLevels;
            return CheckDeviceMultisampleType(adapter, deviceType, surfaceFormat, windowed, multisampleType, out qualityLevels);
        }

        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType, out bool supported)
        {
            supported = CheckDeviceMultisampleType(adapter, deviceType, surfaceFormat, windowed, multisampleType);
            return supported;
        }

        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType, out int qualityLevels)
        {
            Result result;
            return CheckDeviceMultisampleType(adapter, deviceType, surfaceFormat, windowed, multisampleType, out qualityLevels, out result);
        }

        /// <summary>The stand-in supports no multisampling beyond one sample.</summary>
        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType, out int qualityLevels, out Result result)
        {
            bool supported = multisampleType == MultisampleType.None;
            qualityLevels = supported ? 1 : 0;
            result = supported ? Result.Ok : new Result(unchecked((int)0x8876086A));
            return supported;
        }
    }

    public class Direct3DEx : Direct3D
    {
    }

    public class AdapterInformation
    {
        internal AdapterInformation(int adapter)
        {
            Adapter = adapter;
            Details = new AdapterDetails { Description = "Direct3D 9 stand-in", DriverName = "stand-in", DeviceName = "\\\\.\\DISPLAY1" };
            CurrentDisplayMode = new DisplayMode { Width = 1920, Height = 1080, RefreshRate = 60, Format = Format.X8R8G8B8 };
        }

        public int Adapter { get; private set; }
        public AdapterDetails Details { get; private set; }
        public DisplayMode CurrentDisplayMode { get; private set; }
        public IntPtr Monitor { get { return IntPtr.Zero; } }
    }

    public class AdapterDetails
    {
        public string Description { get; set; }
        public string DriverName { get; set; }
        public string DeviceName { get; set; }
        public int VendorId { get; set; }
        public int DeviceId { get; set; }
        public int SubsystemId { get; set; }
        public int Revision { get; set; }
    }

    public struct DisplayMode
    {
        public int Width;
        public int Height;
        public int RefreshRate;
        public Format Format;
    }

    public struct Capabilities
    {
        public DeviceCaps DeviceCaps;
        public TextureCaps TextureCaps;
        public PrimitiveMiscCaps PrimitiveMiscCaps;
        public FVFCaps FVFCaps;
        public int MaxTextureWidth;
        public int MaxTextureHeight;
        public int MaxPrimitiveCount;
        public int MaxVertexIndex;
        public Version VertexShaderVersion;
        public Version PixelShaderVersion;

        internal static Capabilities StandIn()
        {
            return new Capabilities
            {
                DeviceCaps = DeviceCaps.HWTransformAndLight,
                TextureCaps = TextureCaps.NonPow2Conditional,
                PrimitiveMiscCaps = PrimitiveMiscCaps.SeparateAlphaBlend,
                FVFCaps = FVFCaps.DoNotStripElements,
                MaxTextureWidth = 8192,
                MaxTextureHeight = 8192,
                MaxPrimitiveCount = 0xFFFFF,
                MaxVertexIndex = 0xFFFFFF,
                VertexShaderVersion = new Version(3, 0),
                PixelShaderVersion = new Version(3, 0)
            };
        }
    }

    public class PresentParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public int BackBufferCount;
        public MultisampleType MultiSampleType;
        public int MultiSampleQuality;
        public SwapEffect SwapEffect;
        public IntPtr DeviceWindowHandle;
        public bool Windowed;
        public bool EnableAutoDepthStencil;
        public Format AutoDepthStencilFormat;
        public PresentFlags PresentFlags;
        public int FullScreenRefreshRateInHz;
        public PresentInterval PresentationInterval;

        public PresentParameters()
        {
        }

        public PresentParameters(int backBufferWidth, int backBufferHeight)
        {
            BackBufferWidth = backBufferWidth;
            BackBufferHeight = backBufferHeight;
        }
    }

    public struct Light
    {
        public LightType Type;
        public RawColor4 Diffuse;
        public RawColor4 Specular;
        public RawColor4 Ambient;
        public RawVector3 Position;
        public RawVector3 Direction;
        public float Range;
        public float Falloff;
        public float Attenuation0;
        public float Attenuation1;
        public float Attenuation2;
        public float Theta;
        public float Phi;
    }

    public struct Material
    {
        public RawColor4 Diffuse;
        public RawColor4 Ambient;
        public RawColor4 Specular;
        public RawColor4 Emissive;
        public float Power;
    }

    public enum StreamSource { IndexedData = 0x40000000, InstanceData = unchecked((int)0x80000000) }

    public class Device : ComObject
    {
        private readonly Dictionary<RenderState, int> renderStates = new Dictionary<RenderState, int>();
        private readonly Dictionary<int, Dictionary<SamplerState, int>> samplerStates = new Dictionary<int, Dictionary<SamplerState, int>>();
        private readonly Dictionary<int, Dictionary<TextureStage, int>> textureStageStates = new Dictionary<int, Dictionary<TextureStage, int>>();
        private readonly Dictionary<TransformState, RawMatrix> transforms = new Dictionary<TransformState, RawMatrix>();
        private readonly Dictionary<int, Light> lights = new Dictionary<int, Light>();
        private readonly HashSet<int> enabledLights = new HashSet<int>();
        private readonly Dictionary<int, RawVector4> clipPlanes = new Dictionary<int, RawVector4>();
        private readonly Dictionary<int, BaseTexture> textures = new Dictionary<int, BaseTexture>();
        private readonly Dictionary<int, StreamBinding> streams = new Dictionary<int, StreamBinding>();
        private readonly Dictionary<int, int> streamFrequencies = new Dictionary<int, int>();
        private readonly Dictionary<int, Surface> renderTargets = new Dictionary<int, Surface>();
        private PresentParameters presentParameters;
        private Surface backBuffer;
        private Surface depthStencil;
        private bool inScene;

        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
            : base(IntPtr.Zero)
        {
            if (direct3D == null)
                throw new ArgumentNullException("direct3D");
            if (adapter < 0 || adapter >= direct3D.AdapterCount)
                throw new SharpDXException(ResultCode.InvalidCall);
            Direct3D = direct3D;
            DeviceType = deviceType;
            CreateFlags = createFlags;
            WindowHandle = controlHandle;
            CreateBuffers(presentParameters[0]);
        }

        public Direct3D Direct3D { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public CreateFlags CreateFlags { get; private set; }
        public IntPtr WindowHandle { get; private set; }
        public RawViewport Viewport { get; set; }
        public RawRectangle ScissorRect { get; set; }
        public Material Material { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexFormat VertexFormat { get; set; }
        public IndexBuffer Indices { get; set; }

        /// <summary>The number of primitives the engine has asked to draw (nothing is drawn).</summary>
        public long PrimitivesRequested { get; private set; }

        public Surface DepthStencilSurface
        {
            get { return depthStencil == null ? null : depthStencil.Share(); }
            set { depthStencil = value == null ? null : value.Share(); }
        }

        private void CreateBuffers(PresentParameters parameters)
        {
            presentParameters = parameters;
            int width = parameters.BackBufferWidth;
            int height = parameters.BackBufferHeight;
            if (width <= 0 || height <= 0)
            {
                // A back buffer of size 0 takes the client size of the device window.
                var size = StandInWindow.ClientSize(parameters.DeviceWindowHandle != IntPtr.Zero ? parameters.DeviceWindowHandle : WindowHandle);
                width = width > 0 ? width : size.Item1;
                height = height > 0 ? height : size.Item2;
            }
            Format format = parameters.BackBufferFormat == Format.Unknown ? Format.X8R8G8B8 : parameters.BackBufferFormat;
            backBuffer = new Surface(this, width, height, format, Usage.RenderTarget, Pool.Default, parameters.MultiSampleType);
            renderTargets.Clear();
            renderTargets[0] = backBuffer;
            depthStencil = parameters.EnableAutoDepthStencil
                ? new Surface(this, width, height, parameters.AutoDepthStencilFormat, Usage.DepthStencil, Pool.Default, parameters.MultiSampleType)
                : null;
            Viewport = new RawViewport { X = 0, Y = 0, Width = width, Height = height, MinDepth = 0f, MaxDepth = 1f };
            ScissorRect = new RawRectangle(0, 0, width, height);
        }

        public void Reset(params PresentParameters[] presentParameters)
        {
            CreateBuffers(presentParameters[0]);
        }

        public Result TestCooperativeLevel()
        {
            return Result.Ok;
        }

        public void BeginScene()
        {
            if (inScene)
                throw new SharpDXException(ResultCode.InvalidCall);
            inScene = true;
        }

        public void EndScene()
        {
            if (!inScene)
                throw new SharpDXException(ResultCode.InvalidCall);
            inScene = false;
        }

        public void Present()
        {
        }

        /// <summary>Fills the current render target with the colour and the depth buffer with the depth and stencil.</summary>
        public void Clear(ClearFlags clearFlags, RawColorBGRA color, float zdepth, int stencil)
        {
            if ((clearFlags & ClearFlags.Target) != 0 && renderTargets.ContainsKey(0))
                renderTargets[0].FillWith(BitConverter.ToInt32(new[] { color.B, color.G, color.R, color.A }, 0));
            if ((clearFlags & (ClearFlags.ZBuffer | ClearFlags.Stencil)) != 0 && depthStencil != null)
                depthStencil.FillWith(((stencil & 0xFF) << 24) | (int)(Math.Max(0f, Math.Min(1f, zdepth)) * 0xFFFFFF));
        }

        public void Clear(ClearFlags clearFlags, RawColorBGRA color, float zdepth, int stencil, RawRectangle[] rectangles)
        {
            Clear(clearFlags, color, zdepth, stencil);
        }

        public void SetRenderState(RenderState state, bool value)
        {
            renderStates[state] = value ? 1 : 0;
        }

        public void SetRenderState(RenderState state, int value)
        {
            renderStates[state] = value;
        }

        public void SetRenderState(RenderState state, float value)
        {
            renderStates[state] = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        public void SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible
        {
            renderStates[state] = Convert.ToInt32(value);
        }

        public int GetRenderState(RenderState state)
        {
            int value;
            return renderStates.TryGetValue(state, out value) ? value : 0;
        }

        public T GetRenderState<T>(RenderState state) where T : struct, IConvertible
        {
            return (T)Enum.ToObject(typeof(T), GetRenderState(state));
        }

        public void SetSamplerState(int sampler, SamplerState state, int value)
        {
            Dictionary<SamplerState, int> states;
            if (!samplerStates.TryGetValue(sampler, out states))
                samplerStates[sampler] = states = new Dictionary<SamplerState, int>();
            states[state] = value;
        }

        public void SetSamplerState(int sampler, SamplerState state, float value)
        {
            SetSamplerState(sampler, state, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        }

        public void SetSamplerState(int sampler, SamplerState state, TextureAddress value)
        {
            SetSamplerState(sampler, state, (int)value);
        }

        public void SetSamplerState(int sampler, SamplerState state, TextureFilter value)
        {
            SetSamplerState(sampler, state, (int)value);
        }

        /// <summary>Unset sampler states read as Direct3D's defaults: wrap addressing, point filtering.</summary>
        public int GetSamplerState(int sampler, SamplerState state)
        {
            Dictionary<SamplerState, int> states;
            int value;
            if (samplerStates.TryGetValue(sampler, out states) && states.TryGetValue(state, out value))
                return value;
            switch (state)
            {
                case SamplerState.AddressU:
                case SamplerState.AddressV:
                case SamplerState.AddressW:
                    return (int)TextureAddress.Wrap;
                case SamplerState.MagFilter:
                case SamplerState.MinFilter:
                    return (int)TextureFilter.Point;
                case SamplerState.MaxAnisotropy:
                    return 1;
                default:
                    return 0;
            }
        }

        public void SetTextureStageState(int stage, TextureStage type, int value)
        {
            Dictionary<TextureStage, int> states;
            if (!textureStageStates.TryGetValue(stage, out states))
                textureStageStates[stage] = states = new Dictionary<TextureStage, int>();
            states[type] = value;
        }

        public void SetTextureStageState(int stage, TextureStage type, TextureOperation value)
        {
            SetTextureStageState(stage, type, (int)value);
        }

        public void SetTextureStageState(int stage, TextureStage type, TextureArgument value)
        {
            SetTextureStageState(stage, type, (int)value);
        }

        public void SetTexture(int sampler, BaseTexture texture)
        {
            textures[sampler] = texture;
        }

        public BaseTexture GetTexture(int sampler)
        {
            BaseTexture texture;
            return textures.TryGetValue(sampler, out texture) ? texture : null;
        }

        public void SetTransform(TransformState state, RawMatrix matrix)
        {
            transforms[state] = matrix;
        }

        public void SetTransform(TransformState state, ref RawMatrix matrix)
        {
            transforms[state] = matrix;
        }

        public RawMatrix GetTransform(TransformState state)
        {
            RawMatrix matrix;
            if (transforms.TryGetValue(state, out matrix))
                return matrix;
            return new RawMatrix { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };
        }

        public void SetLight(int index, ref Light light)
        {
            lights[index] = light;
        }

        public Light GetLight(int index)
        {
            Light light;
            lights.TryGetValue(index, out light);
            return light;
        }

        public void EnableLight(int index, bool enable)
        {
            if (enable)
                enabledLights.Add(index);
            else
                enabledLights.Remove(index);
        }

        public bool IsLightEnabled(int index)
        {
            return enabledLights.Contains(index);
        }

        public void SetClipPlane(int index, RawVector4 plane)
        {
            clipPlanes[index] = plane;
        }

        public RawVector4 GetClipPlane(int index)
        {
            RawVector4 plane;
            clipPlanes.TryGetValue(index, out plane);
            return plane;
        }

        public void SetStreamSource(int stream, VertexBuffer streamData, int offsetInBytes, int stride)
        {
            streams[stream] = new StreamBinding { Buffer = streamData, Offset = offsetInBytes, Stride = stride };
        }

        public void GetStreamSource(int stream, out VertexBuffer streamData, out int offsetInBytes, out int stride)
        {
            StreamBinding binding;
            streams.TryGetValue(stream, out binding);
            streamData = binding.Buffer;
            offsetInBytes = binding.Offset;
            stride = binding.Stride;
        }

        public void SetStreamSourceFrequency(int stream, int frequency, StreamSource source)
        {
            streamFrequencies[stream] = frequency | (int)source;
        }

        public void ResetStreamSourceFrequency(int stream)
        {
            streamFrequencies[stream] = 1;
        }

        public int GetStreamSourceFrequency(int stream)
        {
            int frequency;
            return streamFrequencies.TryGetValue(stream, out frequency) ? frequency : 1;
        }

        public void SetRenderTarget(int targetIndex, Surface target)
        {
            if (target == null)
            {
                if (targetIndex == 0)
                    throw new SharpDXException(ResultCode.InvalidCall);
                renderTargets.Remove(targetIndex);
                return;
            }
            renderTargets[targetIndex] = target.Share();
            if (targetIndex == 0)
            {
                Viewport = new RawViewport { X = 0, Y = 0, Width = target.Description.Width, Height = target.Description.Height, MinDepth = 0f, MaxDepth = 1f };
                ScissorRect = new RawRectangle(0, 0, target.Description.Width, target.Description.Height);
            }
        }

        public Surface GetRenderTarget(int targetIndex)
        {
            Surface target;
            if (!renderTargets.TryGetValue(targetIndex, out target))
                throw new SharpDXException(ResultCode.NotFound);
            return target.Share();
        }

        public Surface GetBackBuffer(int swapChain, int backBuffer)
        {
            return this.backBuffer.Share();
        }

        /// <summary>Copies a render target into a system-memory surface of the same size and format.</summary>
        public void GetRenderTargetData(Surface renderTarget, Surface destinationSurface)
        {
            if (renderTarget.Description.Width != destinationSurface.Description.Width || renderTarget.Description.Height != destinationSurface.Description.Height)
                throw new SharpDXException(ResultCode.InvalidCall);
            destinationSurface.CopyFrom(renderTarget, null, null);
        }

        public void StretchRectangle(Surface sourceSurface, Surface destSurface, TextureFilter filter)
        {
            destSurface.CopyFrom(sourceSurface, null, null);
        }

        public void StretchRectangle(Surface sourceSurface, RawRectangle? sourceRectangle, Surface destSurface, RawRectangle? destRectangle, TextureFilter filter)
        {
            destSurface.CopyFrom(sourceSurface, sourceRectangle, destRectangle);
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            Draw(primitiveCount);
        }

        public void DrawIndexedPrimitive(PrimitiveType type, int baseVertexIndex, int minVertexIndex, int numVertices, int startIndex, int primCount)
        {
            Draw(primCount);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, int primitiveCount, T[] data) where T : struct
        {
            DrawUserPrimitives(primitiveType, 0, primitiveCount, data);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, int startIndex, int primitiveCount, T[] data) where T : struct
        {
            if (data == null)
                throw new ArgumentNullException("data");
            Draw(primitiveCount);
        }

        public void DrawIndexedUserPrimitives<S, T>(PrimitiveType primitiveType, int minimumVertexIndex, int vertexCount, int primitiveCount, S[] indexData, Format indexDataFormat, T[] vertexData)
            where S : struct where T : struct
        {
            DrawIndexedUserPrimitives(primitiveType, 0, minimumVertexIndex, vertexCount, primitiveCount, indexData, indexDataFormat, vertexData);
        }

        public void DrawIndexedUserPrimitives<S, T>(PrimitiveType primitiveType, int startIndex, int minimumVertexIndex, int vertexCount, int primitiveCount, S[] indexData, Format indexDataFormat, T[] vertexData)
            where S : struct where T : struct
        {
            if (indexData == null || vertexData == null)
                throw new ArgumentNullException(indexData == null ? "indexData" : "vertexData");
            Draw(primitiveCount);
        }

        private void Draw(int primitiveCount)
        {
            if (!inScene)
                throw new SharpDXException(ResultCode.InvalidCall);
            PrimitivesRequested += primitiveCount;
        }

        private struct StreamBinding
        {
            public VertexBuffer Buffer;
            public int Offset;
            public int Stride;
        }
    }

    public class DeviceEx : Device
    {
        public DeviceEx(Direct3DEx direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
            : base(direct3D, adapter, deviceType, controlHandle, createFlags, presentParameters)
        {
        }

        public DeviceState CheckDeviceState(IntPtr windowHandle)
        {
            return DeviceState.Ok;
        }
    }

    public static class ResultCode
    {
        public static readonly ResultDescriptor Success = new ResultDescriptor(Result.Ok, "SharpDX.Direct3D9", "D3D_OK", "Success");
        public static readonly ResultDescriptor DeviceLost = new ResultDescriptor(unchecked((int)0x88760868), "SharpDX.Direct3D9", "D3DERR_DEVICELOST", "DeviceLost");
        public static readonly ResultDescriptor DeviceNotReset = new ResultDescriptor(unchecked((int)0x88760869), "SharpDX.Direct3D9", "D3DERR_DEVICENOTRESET", "DeviceNotReset");
        public static readonly ResultDescriptor NotFound = new ResultDescriptor(unchecked((int)0x88760866), "SharpDX.Direct3D9", "D3DERR_NOTFOUND", "NotFound");
        public static readonly ResultDescriptor InvalidCall = new ResultDescriptor(unchecked((int)0x8876086C), "SharpDX.Direct3D9", "D3DERR_INVALIDCALL", "InvalidCall");
        public static readonly ResultDescriptor PresentOccluded = new ResultDescriptor(0x08760868, "SharpDX.Direct3D9", "S_PRESENT_OCCLUDED", "PresentOccluded");
        public static readonly ResultDescriptor PresentModeChanged = new ResultDescriptor(0x08760877, "SharpDX.Direct3D9", "S_PRESENT_MODE_CHANGED", "PresentModeChanged");
    }
}
