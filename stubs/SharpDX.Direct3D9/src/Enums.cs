// Stand-in for SharpDX.Direct3D9 (not served by NuGet): the enumerations the rendering engines use, with the
// Direct3D 9 values. The device itself is a host this machine lacks; see StandInDevice.cs.
using System;

namespace SharpDX.Direct3D9
{
    public enum DeviceType { Hardware = 1, Reference = 2, Software = 3, NullReference = 4 }

    [Flags]
    public enum CreateFlags
    {
        None = 0, FpuPreserve = 0x2, Multithreaded = 0x4, PureDevice = 0x10,
        SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40, MixedVertexProcessing = 0x80
    }

    public enum Format
    {
        Unknown = 0, R8G8B8 = 20, A8R8G8B8 = 21, X8R8G8B8 = 22, R5G6B5 = 23, A8 = 28, D16 = 80, D24S8 = 75,
        D24X8 = 77, Index16 = 101, Index32 = 102, R32F = 114, A32B32G32R32F = 116, L8 = 50
    }

    [Flags]
    public enum Usage
    {
        None = 0, RenderTarget = 0x1, DepthStencil = 0x2, WriteOnly = 0x8, Points = 0x40, Dynamic = 0x200,
        AutoGenerateMipMap = 0x400
    }

    public enum Pool { Default = 0, Managed = 1, SystemMemory = 2, Scratch = 3 }

    [Flags]
    public enum LockFlags { None = 0, ReadOnly = 0x10, Discard = 0x2000, NoOverwrite = 0x1000, NoSystemLock = 0x800, DoNotWait = 0x4000 }

    [Flags]
    public enum VertexFormat
    {
        None = 0, Position = 0x2, PositionRhw = 0x4, Normal = 0x10, PointSize = 0x20, Diffuse = 0x40, Specular = 0x80,
        Texture0 = 0, Texture1 = 0x100, Texture2 = 0x200, TextureCountMask = 0xf00, PositionMask = 0x400e
    }

    public enum DeclarationType { Float1 = 0, Float2 = 1, Float3 = 2, Float4 = 3, Color = 4, Ubyte4 = 5, Short2 = 6, Short4 = 7, Unused = 17 }

    public enum DeclarationMethod { Default = 0 }

    public enum DeclarationUsage
    {
        Position = 0, BlendWeight = 1, BlendIndices = 2, Normal = 3, PointSize = 4, TextureCoordinate = 5, Tangent = 6,
        Binormal = 7, TessellateFactor = 8, PositionTransformed = 9, Color = 10, Fog = 11, Depth = 12, Sample = 13
    }

    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }

    public enum RenderState
    {
        ZEnable = 7, FillMode = 8, ShadeMode = 9, ZWriteEnable = 14, AlphaTestEnable = 15, LastPixel = 16,
        SourceBlend = 19, DestinationBlend = 20, CullMode = 22, ZFunc = 23, AlphaRef = 24, AlphaFunc = 25,
        DitherEnable = 26, AlphaBlendEnable = 27, FogEnable = 28, SpecularEnable = 29, StencilEnable = 52,
        StencilFail = 53, StencilZFail = 54, StencilPass = 55, StencilFunc = 56, StencilRef = 57, StencilMask = 58,
        StencilWriteMask = 59, TextureFactor = 60, Clipping = 136, Lighting = 137, Ambient = 139, ColorVertex = 141,
        LocalViewer = 142, NormalizeNormals = 143, DiffuseMaterialSource = 145, SpecularMaterialSource = 146,
        AmbientMaterialSource = 147, EmissiveMaterialSource = 148, ClipPlaneEnable = 152, PointSize = 154,
        PointSpriteEnable = 156, MultisampleAntialias = 161, BlendOperation = 171, ScissorTestEnable = 174,
        AntialiasedLineEnable = 176, ColorWriteEnable = 168, TwoSidedStencilMode = 185, SeparateAlphaBlendEnable = 206,
        SourceBlendAlpha = 207, DestinationBlendAlpha = 208, BlendOperationAlpha = 209
    }

    public enum SamplerState
    {
        AddressU = 1, AddressV = 2, AddressW = 3, BorderColor = 4, MagFilter = 5, MinFilter = 6, MipFilter = 7,
        MipMapLodBias = 8, MaxMipLevel = 9, MaxAnisotropy = 10, SrgbTexture = 11
    }

    public enum TextureStage
    {
        ColorOperation = 1, ColorArg1 = 2, ColorArg2 = 3, AlphaOperation = 4, AlphaArg1 = 5, AlphaArg2 = 6,
        TexCoordIndex = 11, TextureTransformFlags = 24
    }

    public enum TextureOperation { Disable = 1, SelectArg1 = 2, SelectArg2 = 3, Modulate = 4 }

    public enum TextureArgument { Diffuse = 0, Current = 1, Texture = 2, TFactor = 3 }

    public enum TextureAddress { Wrap = 1, Mirror = 2, Clamp = 3, Border = 4, MirrorOnce = 5 }

    public enum TextureFilter { None = 0, Point = 1, Linear = 2, Anisotropic = 3 }

    public enum TransformState { View = 2, Projection = 3, Texture0 = 16, World = 256 }

    public enum Blend
    {
        Zero = 1, One = 2, SourceColor = 3, InverseSourceColor = 4, SourceAlpha = 5, InverseSourceAlpha = 6,
        DestinationAlpha = 7, InverseDestinationAlpha = 8, DestinationColor = 9, InverseDestinationColor = 10,
        SourceAlphaSaturated = 11, BlendFactor = 14, InverseBlendFactor = 15
    }

    public enum BlendOperation { Add = 1, Subtract = 2, ReverseSubtract = 3, Minimum = 4, Maximum = 5 }

    public enum Compare { Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public enum StencilOperation { Keep = 1, Zero = 2, Replace = 3, IncrementSaturate = 4, DecrementSaturate = 5, Invert = 6, Increment = 7, Decrement = 8 }

    public enum ShadeMode { Flat = 1, Gouraud = 2, Phong = 3 }

    public enum FillMode { Point = 1, Wireframe = 2, Solid = 3 }

    public enum Cull { None = 1, Clockwise = 2, Counterclockwise = 3 }

    [Flags]
    public enum ClearFlags { None = 0, Target = 0x1, ZBuffer = 0x2, Stencil = 0x4, All = 0x7 }

    [Flags]
    public enum PresentFlags { None = 0, LockableBackBuffer = 0x1, DiscardDepthStencil = 0x2, DeviceClip = 0x4, Video = 0x10 }

    public enum PresentInterval { Default = 0, One = 1, Two = 2, Three = 4, Four = 8, Immediate = unchecked((int)0x80000000) }

    public enum SwapEffect { Discard = 1, Flip = 2, Copy = 3, FlipEx = 5 }

    public enum MultisampleType
    {
        None = 0, NonMaskable = 1, TwoSamples = 2, ThreeSamples = 3, FourSamples = 4, FiveSamples = 5, SixSamples = 6,
        SevenSamples = 7, EightSamples = 8, NineSamples = 9, TenSamples = 10, ElevenSamples = 11, TwelveSamples = 12,
        ThirteenSamples = 13, FourteenSamples = 14, FifteenSamples = 15, SixteenSamples = 16
    }

    public enum LightType { Point = 1, Spot = 2, Directional = 3 }

    public enum ResourceType { Surface = 1, Volume = 2, Texture = 3, VolumeTexture = 4, CubeTexture = 5, VertexBuffer = 6, IndexBuffer = 7 }

    public enum ImageFileFormat { Bmp = 0, Jpg = 1, Tga = 2, Png = 3, Dds = 4 }

    [Flags]
    public enum Filter { None = 1, Point = 2, Linear = 3, Triangle = 4, Box = 5, Default = -1 }

    [Flags]
    public enum ShaderFlags { None = 0, Debug = 0x1, SkipValidation = 0x2, SkipOptimization = 0x4, EnableBackwardsCompatibility = 0x1000, OptimizationLevel3 = 0x8000 }

    [Flags]
    public enum FontDrawFlags { Top = 0, Left = 0, Center = 0x1, Right = 0x2, VerticalCenter = 0x4, Bottom = 0x8, WordBreak = 0x10, SingleLine = 0x20, ExpandTabs = 0x40, NoClip = 0x100, CalculateRect = 0x400 }

    public enum FontWeight { Normal = 400, Bold = 700 }

    public enum FontCharacterSet { Default = 1 }

    public enum FontPrecision { Default = 0 }

    public enum FontQuality { Default = 0, Antialiased = 4, ClearType = 5 }

    [Flags]
    public enum FontPitchAndFamily { Default = 0 }

    [Flags]
    public enum SpriteFlags { None = 0, DoNotSaveState = 0x1, DoNotModifyRenderState = 0x2, ObjectSpace = 0x4, Billboard = 0x8, AlphaBlend = 0x10 }

    [Flags]
    public enum DeviceCaps { None = 0, HWTransformAndLight = 0x10000, PureDevice = 0x100000 }

    [Flags]
    public enum TextureCaps { None = 0, Pow2 = 0x2, NonPow2Conditional = 0x100 }

    [Flags]
    public enum PrimitiveMiscCaps { None = 0, SeparateAlphaBlend = 0x20000 }

    [Flags]
    public enum FVFCaps { None = 0, DoNotStripElements = 0x80000 }

    public enum DeviceState { Ok = 0, DeviceLost = -2005530520, DeviceNotReset = -2005530519, PresentOccluded = 0x08760868 }
}
