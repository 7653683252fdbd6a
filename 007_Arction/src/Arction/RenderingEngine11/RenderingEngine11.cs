/*
 * Holds the state of a Direct3D 11 rendering engine that is exported through MEF as an
 * IRenderingEngine: device and swap chain, render targets, compiled shaders and their input
 * layouts, constant buffers, cached pipeline state, text caches and Direct2D/DirectWrite objects.
 * The IDebugRE methods draw marks, lines, rectangles and ellipses onto the Direct2D render target.
 * They first pass every coordinate through FxLayoutToD3DLayout, with true for X and false for Y,
 * and open and close their own BeginDraw/EndDraw pair unless m_bBeginAndEndDrawBracketsDirectly
 * says the caller already holds one. The QLAA property hands a changed value to EnableAntiAlias.
 * Each On* method raises its matching event only when a handler is attached.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using SharpDX.D3DCompiler;
using System.Collections.Generic;
using SharpDX.Mathematics.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using SharpDX.Direct3D9;
using System.Windows.Controls;
using Device = SharpDX.Direct3D11.Device;
using DeviceContext = SharpDX.Direct3D11.DeviceContext;
using Buffer = SharpDX.Direct3D11.Buffer;
using SwapChain = SharpDX.DXGI.SwapChain;
using Format = SharpDX.DXGI.Format;
using VertexShader = SharpDX.Direct3D11.VertexShader;
using PixelShader = SharpDX.Direct3D11.PixelShader;
using SamplerState = SharpDX.Direct3D11.SamplerState;
using Query = SharpDX.Direct3D11.Query;
using Matrix = SharpDX.Matrix;
using EffectFlags = Arction.RenderingDefinitions.EffectFlags;

namespace Arction.RenderingEngine11
{
    [Export(typeof(IRenderingEngine))]
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        #region Private disposable fields

        #region Create_SwapChain()
        /// <summary>
        /// Swap-chain inputs: the sample description and back-buffer format describe the back
        /// buffer, and the DXGI factory, adapter and adapter index identify the GPU the device runs
        /// on.
        /// </summary>
        [NonSerialized]
        private int m_nMaxNumberOfDevices;
        [NonSerialized]
        internal Device m_device = null;
        [NonSerialized]
        private SampleDescription m_sampleDescription;
        [NonSerialized]
        private Format m_formatBackBuffer;
        [NonSerialized]
        internal SharpDX.DXGI.Factory m_factoryDXGI;
        private SharpDX.DXGI.Adapter m_adapter;
        private int m_nAdapterIndex;
        #endregion

        #region Create_DeviceContext_DefaultRenderTarget()
        /// <summary>
        /// The device context issues every draw. Three render-target views share this group: the
        /// swap chain's back buffer, a separate color texture and a separate Id texture, each view
        /// paired with a Texture2D field below it.
        /// </summary>
        [NonSerialized]
        internal DeviceContext m_deviceContext = null;
        [NonSerialized]
        internal RenderTargetView m_viewBackBuffer = null;
        [NonSerialized]
        internal RenderTargetView m_viewColor = null;
        [NonSerialized]
        internal RenderTargetView m_viewId = null;
        /// <summary>
        /// The render target set that the engine falls back to as its default; m_renderTargetActive
        /// further down tracks whichever set is currently bound.
        /// </summary>
        [NonSerialized]
        private RenderTargetSet m_renderTargetDefault;
        [NonSerialized]
        private SwapChain m_swapChain = null;
        [NonSerialized]
        private Texture2D m_textureBackBuffer;
        [NonSerialized]
        internal Texture2D m_textureColor;
        [NonSerialized]
        internal Texture2D m_textureId;
        #endregion

        #region Create_DepthStencilState
        /// <summary>
        /// The depth-stencil state object applied to the output-merger stage.
        /// </summary>
        [NonSerialized]
        internal DepthStencilState m_depthStencilState = null;
        #endregion

        #region Create_SamplerState
        /// <summary>
        /// Two sampler states: the internal one and a second one for textured drawing;
        /// m_samplerStateCurrent further down records which sampler is bound.
        /// </summary>
        [NonSerialized]
        internal SamplerState m_samplerState = null;
        [NonSerialized]
        private SamplerState m_samplerStateTexture;
        #endregion

        #region Create_ConstantBuffer_PerFrame
        /// <summary>
        /// GPU constant buffers, grouped by how often their contents change (per frame, per object,
        /// per effect, per component); the ConstantBufferData fields under "CPU-&gt;GPU" hold the
        /// matching CPU-side data.
        /// </summary>
        [NonSerialized]
        private Buffer m_bufferPerFrame = null;
        #endregion

        #region Create_ConstantBuffer_PerObject
        [NonSerialized]
        private Buffer m_bufferPerObject = null;
        #endregion

        #region Create_ConstantBuffer_PerEffect
        [NonSerialized]
        private Buffer m_bufferPerEffect = null;
        #endregion

        #region Create_ConstantBuffer_PerComponent
        [NonSerialized]
        private Buffer m_bufferPerComponent = null;
        #endregion

        #region Create_RasterizerState
        /// <summary>
        /// The description is kept beside the rasterizer state object so a changed setting such as
        /// cull mode can build a new state from the stored description.
        /// </summary>
        [NonSerialized]
        private RasterizerState m_rasterizerState = null;
        [NonSerialized]
        private RasterizerStateDescription m_rasterizerStateDescription;
        #endregion

        #region Create_ConstantBuffer_3DRotationMatrix
        /// <summary>
        /// Further constant buffers, one for each of these shader families: 3D rotation, simple
        /// matrix, world-view-projection and Bezier curve.
        /// </summary>
        [NonSerialized]
        private Buffer m_bufferRotate3DMatrix = null;
        #endregion

        #region Create_ConstantBuffer_SimpleMatrix
        [NonSerialized]
        private Buffer m_bufferSimpleMatrix = null;
        #endregion

        #region Create_ConstantBuffer_WorldViewProj
        [NonSerialized]
        private Buffer m_bufferWorldViewProj = null;
        #endregion

        #region Create_ConstantBuffer_BezierCurve
        [NonSerialized]
        private Buffer m_bufferBezierCurve = null;
        #endregion
        
        #region Create_ConstantBuffer_Magnify
        /// <summary>
        /// The magnify and light constant buffers share this region; the light buffer goes with
        /// m_lightSystem, whose size is capped by c_nMaxLights.
        /// </summary>
        [NonSerialized]
        private Buffer m_bufferMagnify;
        [NonSerialized]
        private Buffer m_bufferLight;
        #endregion

        #region Shader_LoadFromFile()
        /// <summary>
        /// Shader objects, one per shader program, loaded through the shader library; a vertex or
        /// pixel shader can be bound only to a stage of its own kind, so each field goes with one
        /// stage.
        /// </summary>
        [NonSerialized]
        private ShaderLibrary m_shaderLibrary;
        [NonSerialized]
        internal VertexShader m_vertexShaderBackground = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderTransform = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderTransformTextured = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderColor = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderTexture = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderLine = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderRectangle = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderText = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderEllipse = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderPoint = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderPointSingleColor = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderPointSingleColorBG = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderPointSeries3D = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderLineSeries3D = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderBarSeries3DTexture = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderTrianglePointASeries3D = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderQuad = null;
        internal PixelShader m_pixelShaderColor = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderAliasGrid = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderZFillMarker = null;
        /// <summary>
        /// An array rather than a single shader: one compiled color-compare pixel shader per
        /// variant, all used with m_vertexShaderColorCompare.
        /// </summary>
        [NonSerialized]
        internal PixelShader[] m_pixelShaderColorCompare_n = null;
        [NonSerialized]
        internal VertexShader m_vertexShaderColorCompare = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderAlphaMask = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderAntiAlias = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderTriangleColorHue = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderTriangleColorHueCapped = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderTriangleGradientRadialHue = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderTriangleGradientRadialHueCapped = null;
        [NonSerialized]
        internal PixelShader m_pixelShaderTriangleGradientRadialIntensity = null;
        /// <summary>
        /// Geometry shaders in the Quad family; the group includes line, marker, body tick, 3D bar,
        /// ellipse, spider marker, scheme marker, triangle and pie variants.
        /// </summary>
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuad = null;        
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadLine = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadMarker = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadBodyTick = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadBarSeries3D = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadEllipse = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadSpiderMarker = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadSchemeMarker = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadTriangle = null;
        [NonSerialized]
        internal GeometryShader m_geometryShaderQuadPie = null;
        #endregion

        #region CompileFromFile()
        #region Compile Shaders from HLSL files
        /// <summary>
        /// Compiled bytecode kept after compilation; Direct3D 11 needs a vertex shader's bytecode
        /// when an InputLayout is created, because the layout is checked against that shader's
        /// input signature.
        /// </summary>
        [NonSerialized]
        private CompilationResult m_compileResult_VBackground;
        [NonSerialized]
        private CompilationResult m_compileResult_VTransform;
        [NonSerialized]
        private CompilationResult m_compileResult_VTransformTextured;
        [NonSerialized]
        private CompilationResult m_compileResult_VColor;
        [NonSerialized]
        private CompilationResult m_compileResult_VTexture;
        [NonSerialized]
        private CompilationResult m_compileResult_VLine;
        [NonSerialized]
        private CompilationResult m_compileResult_VRectangle;
        [NonSerialized]
        private CompilationResult m_compileResult_VText;
        [NonSerialized]
        private CompilationResult m_compileResult_VEllipse;
        [NonSerialized]
        private CompilationResult m_compileResult_VPoint;
        [NonSerialized]
        private CompilationResult m_compileResult_VPointSingleColor;
        [NonSerialized]
        private CompilationResult m_compileResult_VPointSingleColorBG;
        [NonSerialized]
        private CompilationResult m_compileResult_VPointSeries3D;
        [NonSerialized]
        private CompilationResult m_compileResult_VLineSeries3D;
        [NonSerialized]
        private CompilationResult m_compileResult_VBarSeries3DTexture;
        [NonSerialized]
        private CompilationResult m_compileResult_VTrianglePointASeries3D;
        [NonSerialized]
        private CompilationResult m_compileResult_VQuad;
        [NonSerialized]
        private CompilationResult m_compileResult_PColor;
        [NonSerialized]
        private CompilationResult m_compileResult_PAliasGrid;
        [NonSerialized]
        private CompilationResult m_compileResult_PZFillMarker;
        [NonSerialized]
        private CompilationResult m_compileResult_VColorCompare;
        [NonSerialized]
        private CompilationResult m_compileResult_PAlphaMask;
        [NonSerialized]
        private CompilationResult m_compileResult_PAntiAlias;

        /// <summary>
        /// Bytecode results for the triangle hue and radial-gradient pixel shaders, including the
        /// capped variants.
        /// </summary>
        [NonSerialized]
        private CompilationResult m_compileResult_PTriangleColorHue;
        [NonSerialized]
        private CompilationResult m_compileResult_PTriangleColorHueCapped;
        [NonSerialized]
        private CompilationResult m_compileResult_PTriangleGradientRadialHue;
        [NonSerialized]
        private CompilationResult m_compileResult_PTriangleGradientRadialHueCapped;
        [NonSerialized]
        private CompilationResult m_compileResult_PTriangleGradientRadialIntensity;

        /// <summary>
        /// Bytecode results for the Quad geometry shaders. Not every geometry shader field above
        /// has a matching result in this group.
        /// </summary>
        [NonSerialized]
        private CompilationResult m_compileResult_GQuad;
        [NonSerialized]
        private CompilationResult m_compileResult_GQuadLine;
        [NonSerialized]
        private CompilationResult m_compileResult_GQuadMarker;
        [NonSerialized]
        private CompilationResult m_compileResult_GQuadBodyTick;
        [NonSerialized]
        private CompilationResult m_compileResult_GQuadBarSeries3D;
        [NonSerialized]
        private CompilationResult m_compileResult_GQuadEllipse;
        #endregion
        #endregion

        #region Create_InputLayout()
        /// <summary>
        /// Input layouts, one per vertex format. Each one maps the fields of a vertex structure to
        /// shader input semantics, so a layout must be bound together with a vertex shader whose
        /// signature it matches.
        /// </summary>
        [NonSerialized]
        private InputLayout m_inputLayoutColoredArray = null;
        [NonSerialized]
        private InputLayout m_inputLayoutTextured = null;
        [NonSerialized]
        private InputLayout m_inputLayoutLine = null;
        [NonSerialized]
        private InputLayout m_inputLayoutRectangle = null;
        [NonSerialized]
        private InputLayout m_inputLayoutText = null;
        [NonSerialized]
        private InputLayout m_inputLayoutEllipse = null;
        [NonSerialized]
        private InputLayout m_inputLayoutPoint = null;
        [NonSerialized]
        private InputLayout m_inputLayoutPointSingleColor = null;
        [NonSerialized]
        private InputLayout m_inputLayoutPoint3D = null;
        [NonSerialized]
        private InputLayout m_inputLayoutSingleColorPoints3D = null;
        [NonSerialized]
        private InputLayout m_inputLayoutIntensityGridSeries3D = null;
        [NonSerialized]
        private InputLayout m_inputLayoutPie = null;
        [NonSerialized]
        private InputLayout m_inputLayoutQuad = null;
        [NonSerialized]
        private InputLayout m_inputLayoutTriangle = null;
        [NonSerialized]
        private InputLayout m_inputLayoutShortArrow = null;
        [NonSerialized]
        private InputLayout m_inputLayoutBarSeries3DTexture = null;
        [NonSerialized]
        private InputLayout m_inputLayoutTrianglePointASeries3D = null;
        #endregion

        #region Create_Texture_DepthStencil
        /// <summary>
        /// The depth-stencil texture and the view that binds it; the texture has to match the
        /// render target's size and sample count.
        /// </summary>
        [NonSerialized]
        private Texture2D m_texture2DDepthStencil = null;
        [NonSerialized]
        private DepthStencilView m_depthStencilView = null;
        #endregion

        #region Blend states
        /// <summary>
        /// The blend description is stored beside the blend state object so a new state can be
        /// built when one blend setting changes.
        /// </summary>
        [NonSerialized]
        private BlendStateDescription m_blendStateDescription;
        [NonSerialized]
        private BlendState m_blendState;
        #endregion

        #region Shared surfaces
        /// <summary>
        /// Direct3D 9Ex device, factory and surface kept beside the Direct3D 11 shared and staging
        /// textures. WPF's D3DImage accepts only Direct3D 9 surfaces, and m_bUseD3D9Image is what
        /// the UseD3DImage debug property reports.
        /// </summary>
        [NonSerialized]
        private ShaderResourceViewDescription m_shaderResourceViewDescription;
        [NonSerialized]
        private Texture2DDescription m_texture2DDescription;
        [NonSerialized]
        private Texture2D m_textureShared;
        [NonSerialized]
        private Texture2D m_textureStaging;
        [NonSerialized]
        private SharpDX.Direct3D9.Surface m_surfaceD3D9;
        [NonSerialized]
        private DeviceEx m_deviceD3D9;
        [NonSerialized]
        private Direct3DEx m_direct3D9;
        [NonSerialized]
        internal ShaderResourceView m_shaderResourceView;
        #endregion

        #endregion

        #region Private non-disposable fields

        // CPU->GPU
        [NonSerialized]
        private List<ConstantBufferData> m_listConstantBufferList;
        [NonSerialized]
        private ConstantBufferData m_LightConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_MatrixConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_MeshConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_componentConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_effectConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_frameConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_objectConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_magnifyConstantBuffer;
        [NonSerialized]
        private ConstantBufferData m_bezierConstantBuffer;
        
        //GPU initializations
        [NonSerialized]
        private Matrix m_matrixWorld;
        [NonSerialized]
        private Matrix m_matrixView;
        [NonSerialized]
        private Matrix m_matrixProj;

        /// <summary>
        /// Flags naming the effects that are currently enabled.
        /// </summary>
        [NonSerialized]
        private EffectFlags m_enableEffect;

        // Lightning
        private int m_iLightID;
        private bool m_bLightingEnabled;
        [NonSerialized]
        private List<Light3D> m_lightSystem;
        private bool m_bLightsChanged;
        [NonSerialized]
        private Material m_material;
        private bool m_bMaterialChanged;

        // Implement these for state management, so that we would not redundantly set states to CPU->GPU;
        private bool m_bDefRenderTargetSet;
        private bool m_bDefDepthStencilSet;

        /// <summary>
        /// Shared by all instances; the candidate Direct3D feature levels for device creation,
        /// while m_featureLevel holds the level a device ended up with.
        /// </summary>
        private static readonly SharpDX.Direct3D.FeatureLevel[] s_featureLevels;

        /// <summary>
        /// Counters for draw calls, triangles, lines, points, text items, state changes and frame
        /// number.
        /// </summary>
        private int m_nDrawCalls;
        private int m_nTriangles;
        private int m_nLines;
        private int m_nPoints;
        private int m_nTextCount;
        private int m_nStateChanges;
        private int m_nFrameNumber;

        /// <summary>
        /// The two static counts are shared by every engine instance in the process, while
        /// m_nInstanceId belongs to one instance.
        /// </summary>
        internal static int s_nInstanceCount;
        internal static int s_nDeviceCount;
        internal int m_nInstanceId;

        /// <summary>
        /// Cached render switches for depth test, depth write, alpha blending and culling, with the
        /// cull mode stored as an int.
        /// </summary>
        private bool m_bDepthTestEnabled;
        private bool m_bDepthWriteEnabled;
        private bool m_bAlphaBlendEnabled;
        private bool m_bCullingEnabled;
        private int m_nCullMode;

        /// <summary>
        /// Anti-aliasing and presentation switches. m_bInitD3D9Image is the field the UseD3DImage
        /// setter writes, while m_bUseD3D9Image is the one its getter reads.
        /// </summary>
        private bool m_bInitD3D9Image;
        private bool m_bQLAA;
        private bool m_bUseD3D9Image;
        private bool m_bBlendEnabled;
        private bool m_bDepthEnabled;

        /// <summary>
        /// Weak references let the engine keep a list of objects without keeping them alive; an
        /// entry's Target becomes null once its object is collected.
        /// </summary>
        internal LinkedList<WeakReference> m_listWeakReferences;
        private int m_nBackBufferWidth;
        private int m_nBackBufferHeight;
        private int m_nFrameCount;

        [NonSerialized]
        internal DeviceResources m_deviceResources;
        [NonSerialized]
        private DeviceSettings m_deviceSettings;

        [NonSerialized]
        private RawPoint m_pointPick;
        /// <summary>
        /// Int32Rect is the WPF type that WriteableBitmap.AddDirtyRect and D3DImage.AddDirtyRect
        /// take to mark the changed region of an image.
        /// </summary>
        private Int32Rect m_rectDirty;
        /// <summary>
        /// Hosting targets: an HwndSource and raw window handle, a WPF Image, a WinForms
        /// UserControl and a ContentControl.
        /// </summary>
        [NonSerialized]
        internal HwndSource m_hwndSource;
        [NonSerialized]
        internal IntPtr m_hWnd;
        [NonSerialized]
        private System.Windows.Controls.Image m_image;
        internal bool m_bDeviceCreated;
        [NonSerialized]
        internal GPUPreference m_gpuPreference;
        /// <summary>
        /// A 64-bit adapter LUID, which identifies a GPU for the life of the system session more
        /// reliably than an adapter index.
        /// </summary>
        internal long m_nAdapterLuid;
        [NonSerialized]
        private System.Windows.Forms.UserControl m_userControl;
        private ContentControl m_contentControl;
        [NonSerialized]
        internal SharpDX.Direct3D.FeatureLevel m_featureLevel;
        internal string m_strAdapterDescription;
        [NonSerialized]
        internal bool m_bSoftwareRendering;
        internal bool m_bIsInitialized;

        [NonSerialized]
        internal RenderTargetSet m_renderTargetActive;
        /// <summary>
        /// Five general dynamic buffers; two auxiliary ones appear further down.
        /// </summary>
        private DynamicBuffer m_dynamicBuffer0;
        private DynamicBuffer m_dynamicBuffer1;
        private DynamicBuffer m_dynamicBuffer2;
        private DynamicBuffer m_dynamicBuffer3;
        private DynamicBuffer m_dynamicBuffer4;
        /// <summary>
        /// SpinLock is a mutable struct, so it must stay a plain non-readonly field and always be
        /// used in place. Copying it to a local or marking the field readonly would lock a copy and
        /// leave the real lock free.
        /// </summary>
        private System.Threading.SpinLock m_spinLockRender;
        [NonSerialized]
        private TextureManager m_textureManager;
        private FontManager m_fontManager;
        /// <summary>
        /// A Direct3D query object kept with the drawing state.
        /// </summary>
        [NonSerialized]
        private Query m_queryEvent;
        private DrawState m_drawState;
        /// <summary>
        /// Render-cycle flags: a frame is being drawn, a present is waiting, and a resize is
        /// waiting.
        /// </summary>
        private bool m_bDrawing;
        private bool m_bPresentPending;
        private bool m_bResizePending;
        /// <summary>
        /// A second spin lock kept separate from the render lock, alongside the WPF dispatcher and
        /// DPI scale it sits with.
        /// </summary>
        private System.Threading.SpinLock m_spinLockDispatcher;
        [NonSerialized]
        private System.Windows.Threading.Dispatcher m_dispatcher;
        private float m_fDpiScale;

        // Current pipeline state.
        [NonSerialized]
        private PrimitiveTopology m_primitiveTopologyCurrent;
        [NonSerialized]
        private InputLayout m_inputLayoutCurrent;
        [NonSerialized]
        private RectangleRD m_rectScissor;
        private BlendMode m_blendModeCurrent;
        [NonSerialized]
        internal VertexShader m_vertexShaderCurrent;
        [NonSerialized]
        internal PixelShader m_pixelShaderCurrent;
        [NonSerialized]
        private GeometryShader m_geometryShaderCurrent;
        [NonSerialized]
        private SamplerState m_samplerStateCurrent;
        [NonSerialized]
        private BlendState m_blendStateCurrent;
        [NonSerialized]
        private Texture2D m_textureCurrent;
        [NonSerialized]
        private ShaderResourceView m_shaderResourceViewCurrent;

        /// <summary>
        /// Static and therefore shared across instances; GpuUpdateType is also public and writable
        /// from outside the class.
        /// </summary>
        private static int s_nRenderCount;
        public static int GpuUpdateType;
        /// <summary>
        /// The last error text and a device-lost flag.
        /// </summary>
        private string m_strLastError;
        private bool m_bDeviceLost;
        /// <summary>
        /// Vertex and index buffers for a screen quad.
        /// </summary>
        [NonSerialized]
        private Buffer m_vertexBufferScreenQuad;
        [NonSerialized]
        private Buffer m_indexBufferScreenQuad;
        private DynamicBuffer m_dynamicBufferAux0;
        private DynamicBuffer m_dynamicBufferAux1;
        /// <summary>
        /// A WriteableBitmap and its row stride in bytes (width times bytes per pixel, for example
        /// 800 × 4 = 3200 for 32-bit pixels); m_hMonitor with its check count holds a monitor
        /// handle such as MonitorFromWindow returns.
        /// </summary>
        private WriteableBitmap m_writeableBitmap;
        private int m_nBitmapStride;
        private int m_nMonitorCheckCount;
        private IntPtr m_hMonitor;
        private int m_nVertexCount;

        /// <summary>
        /// A shared transparent color value, plus brushes and shader, sampler and vertex-buffer
        /// objects for the magnifier, and the background color.
        /// </summary>
        [NonSerialized]
        private static RawColor4 s_colorTransparent;
        [NonSerialized]
        private SharpDX.Direct2D1.SolidColorBrush m_brushText;
        [NonSerialized]
        private PixelShader m_pixelShaderMagnify;
        [NonSerialized]
        private SamplerState m_samplerStateMagnify;
        [NonSerialized]
        private Buffer m_bufferMagnifyVertex;
        [NonSerialized]
        private ColorRD m_colorBackground;

        // Text rendering.
        [NonSerialized]
        private TextBatch[] m_textBatches;
        [NonSerialized]
        private ShaderResourceViewDescription m_shaderResourceViewDescriptionText;
        [NonSerialized]
        private BlendStateDescription m_blendStateDescriptionText;
        [NonSerialized]
        private BlendState m_blendStateText;
        private static Texture2DDescription s_texture2DDescriptionText;
        [NonSerialized]
        private Dictionary<SharedFont, TextFormat> m_dictTextFormats;
        [NonSerialized]
        private Dictionary<TextCacheKey, TextCacheEntry> m_dictTextCache;
        [NonSerialized]
        private System.Threading.SpinLock m_spinLockText;
        /// <summary>
        /// An unsigned frame counter for the text cache; a uint wraps from 4294967295 back to 0
        /// instead of going negative.
        /// </summary>
        private uint m_nTextCacheFrame;
        /// <summary>
        /// DispatcherTimer ticks run on the thread of the dispatcher that owns the timer, so
        /// cleanup from it runs on that thread, not on a render thread.
        /// </summary>
        [NonSerialized]
        private System.Windows.Threading.DispatcherTimer m_timerTextCacheCleanup;
        [NonSerialized]
        private SharpDX.Direct2D1.SolidColorBrush m_brushDebug;
        [NonSerialized]
        private TextRenderState m_textRenderState;
        /// <summary>
        /// Width, height and count for text textures.
        /// </summary>
        private int m_nTextureWidth;
        private int m_nTextureHeight;
        private int m_nTextTextureCount;

        // Direct2D / DirectWrite.
        private bool m_bBeginAndEndDrawBracketsDirectly;
        /// <summary>
        /// Direct2D and DirectWrite factories and the 2D render target built from
        /// m_renderTargetProperties; m_bRenderTarget2DValid is kept with that target.
        /// </summary>
        private SharpDX.Direct2D1.Factory m_factory2D;
        private SharpDX.DirectWrite.Factory m_factoryDirectWrite;
        private RenderTargetProperties m_renderTargetProperties;
        private RenderTarget m_renderTarget2D;
        private bool m_bRenderTarget2DValid;
        /// <summary>
        /// Static, so the Direct2D availability flag is shared by all instances.
        /// </summary>
        private static bool s_bDirect2DAvailable;
        private bool m_bTextAntialias;
        private bool m_bTextCleared;
        private bool m_bTextDirty;
        /// <summary>
        /// Text DPI size and DPI factor, protected so that derived types can read them.
        /// </summary>
        protected Size2F m_sizeTextDPI;
        protected PointFloat m_sizeTextDpiFactor;
        private int m_nTextDrawCount;

        #endregion

        #region Const
        /// <summary>
        /// Clamp addressing repeats the edge texel for coordinates outside 0 to 1 instead of
        /// wrapping them.
        /// </summary>
        private const TextureAddressMode c_texAddressMode = TextureAddressMode.Clamp;

        /// <summary>
        /// 16384 texels is the largest Texture2D width or height that Direct3D 11 allows at feature
        /// level 11.
        /// </summary>
        private const int c_nMaxTextureSize = 16384;

        /// <summary>
        /// AllowModeSwitch lets the swap chain change the display mode when it enters full screen.
        /// </summary>
        private const SwapChainFlags c_swapChainFlags = SwapChainFlags.AllowModeSwitch;

        /// <summary>
        /// Upper limit on the number of lights.
        /// </summary>
        private const int c_nMaxLights = 8;

        /// <summary>
        /// The largest number of vertices in one batch.
        /// </summary>
        private const int c_nMaxVerticesPerBatch = 32000;

        /// <summary>
        /// 16777215 is 0x00FFFFFF: in ARGB packing the top byte (alpha) is 0 and the red, green and
        /// blue bytes are each 255.
        /// </summary>
        [Description("Transparent Color A=0, R=255, G=255, B=255.")]
        private const int c_nTransparentColor = 16777215;

        /// <summary>
        /// The smallest line width.
        /// </summary>
        private const int c_nMinLineWidth = 1;

        /// <summary>
        /// π/180, so degrees times this gives radians: 90 × 0.0174533 ≈ 1.5708.
        /// </summary>
        internal const double c_dDegToRad = 0.017453292519943295;

        /// <summary>
        /// The same value as c_dDegToRad under a second name.
        /// </summary>
        internal const double c_dDegreesToRadians = 0.017453292519943295;

        /// <summary>
        /// Equals 4/3: a size of 12 times this factor gives 16.
        /// </summary>
        public const float c_fFontSizeFactor = 1.3333334f;

        /// <summary>
        /// The bound for the text cache entry count.
        /// </summary>
        private const int c_nTextCacheSize = 3000;
        #endregion

        #region Private methods

        #region dllimports
        /// <summary>
        /// Win32 call that returns the HMONITOR of the display that holds the window; dwFlags
        /// chooses what happens when the window is on no monitor (null, primary or nearest).
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);
        #endregion

        #region IDebugRE methods
        /// <summary>
        /// Fills a circle of radius 2 around the converted point. A new brush is made each call
        /// from the packed int color through SharpDX's Color4(int) constructor.
        /// </summary>
        void IDebugRE.DrawDebugMark(PointFloat location, int color)
        {
            // Opens a draw pair only when the caller has not; calling BeginDraw twice without
            // EndDraw is an error in Direct2D.
            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.BeginDraw();

            m_renderTarget2D.FillEllipse(
                new SharpDX.Direct2D1.Ellipse(
                    new Vector2(FxLayoutToD3DLayout(location.X, true),
                           FxLayoutToD3DLayout(location.Y, false)), 2, 2),
                new SharpDX.Direct2D1.SolidColorBrush(m_renderTarget2D,
                    new SharpDX.Color4(color)));

            // Closes only the pair this method opened, so a caller's open pair stays open.
            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.EndDraw();
        }

        /// <summary>
        /// Both end points are converted before any drawing starts, and the line uses the render
        /// target's default stroke width of 1.
        /// </summary>
        void IDebugRE.DrawDebugLine(PointFloat p1, PointFloat p2, int color)
        {
            var v1 = new Vector2(FxLayoutToD3DLayout(p1.X, true),
                           FxLayoutToD3DLayout(p1.Y, false));
            var v2 = new Vector2(FxLayoutToD3DLayout(p2.X, true),
                           FxLayoutToD3DLayout(p2.Y, false));

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.BeginDraw();

            m_renderTarget2D.DrawLine(v1, v2,
                new SharpDX.Direct2D1.SolidColorBrush(m_renderTarget2D,
                    new SharpDX.Color4(color)));

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.EndDraw();
        }

        /// <summary>
        /// p1 supplies Left and Top and p2 supplies Right and Bottom, with no swap. For points
        /// (50,40) and (10,20) the rectangle goes to Direct2D with Left 50 and Right 10 just as
        /// given.
        /// </summary>
        void IDebugRE.DrawDebugRectangle(PointFloat p1, PointFloat p2, int color)
        {
            RawRectangleF rectangle = new RawRectangleF();
            rectangle.Left = FxLayoutToD3DLayout(p1.X, true);
            rectangle.Right = FxLayoutToD3DLayout(p2.X, true);
            rectangle.Top = FxLayoutToD3DLayout(p1.Y, false);
            rectangle.Bottom = FxLayoutToD3DLayout(p2.Y, false);

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.BeginDraw();

            m_renderTarget2D.DrawRectangle(rectangle,
                new SharpDX.Direct2D1.SolidColorBrush(m_renderTarget2D,
                    new SharpDX.Color4(color)));

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.EndDraw();
        }

        /// <summary>
        /// The radii are halved before conversion, so radiusX and radiusY act as full width and
        /// height: radiusX 20 becomes 10 before FxLayoutToD3DLayout.
        /// </summary>
        void IDebugRE.DrawDebugEllipse(PointFloat p, float radiusX, float radiusY, float angle, int color)
        {
            var v1 = new Vector2(FxLayoutToD3DLayout(p.X, true), FxLayoutToD3DLayout(p.Y, false));
            var rx = FxLayoutToD3DLayout(radiusX / 2, true);
            var ry = FxLayoutToD3DLayout(radiusY / 2, false);

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.BeginDraw();
        
            // Rotates about the ellipse's own converted center; SharpDX's Matrix3x2.Rotation takes
            // the angle in radians.
            m_renderTarget2D.Transform = Matrix3x2.Rotation(angle, v1);
            m_renderTarget2D.DrawEllipse(new SharpDX.Direct2D1.Ellipse(v1, rx, ry),
                        new SharpDX.Direct2D1.SolidColorBrush(m_renderTarget2D,
                        new SharpDX.Color4(color)));
            // Setting the transform back to identity keeps later draws unrotated. It also
            // overwrites whatever transform was set before this call.
            m_renderTarget2D.Transform = Matrix3x2.Identity;

            if (!m_bBeginAndEndDrawBracketsDirectly)
                m_renderTarget2D.EndDraw();
        }

        /// <summary>
        /// The getter and setter use different fields: setting stores m_bInitD3D9Image, so reading
        /// straight afterwards returns m_bUseD3D9Image, which the setter does not change.
        /// </summary>
        bool IDebugRE.UseD3DImage { get { return m_bUseD3D9Image; } set { m_bInitD3D9Image = value; } }

        #endregion

        #endregion

        #region NEW CODE 2012-04-12

        /// <summary>
        /// Determines whether Quincunx FSAA is supported by the rendering engine
        /// </summary>
        /// <returns>True - if supported</returns>
        public override bool IsQLAASupported
        {
            // Always true, whatever device or feature level is in use.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets whether Quincunx FSAA is in use
        /// </summary>
        public override bool QLAA 
        {
            get { return m_bQLAA; }
            // Assigning the value it already has does nothing. On a change the flag is stored, and
            // EnableAntiAlias gets true when m_AntiAliasState is not AntialiasState.QLAA, so the
            // argument follows that state field, not the new value.
            set { if (m_bQLAA != value) {m_bQLAA=value;EnableAntiAlias(m_AntiAliasState!=AntialiasState.QLAA);} }
        }

        /// <summary>
        /// Starts as a default PointFloat. The property only stores and returns the value; the
        /// value itself decides what offset is applied.
        /// </summary>
        private PointFloat m_pointOffset=new PointFloat();
        /// <summary>
        /// Sometimes you need to apply offset to get your code working with linewidth > 1
        /// </summary>
        public PointFloat LineOffset
        {
            get
            {
                return m_pointOffset;
            }
            set
            {
                m_pointOffset = value;
            }
        }


        /// <summary>
        /// Locates event handlers for DeviceCreated event
        /// </summary>
        public override event EventHandler DeviceCreated;
        /// <summary>
        /// Locates event handlers for DeviceDestroyed event
        /// </summary>
        public override event EventHandler DeviceDestroyed;
        /// <summary>
        /// Locates event handlers for DeviceLost event
        /// </summary>
        public override event EventHandler DeviceLost;
        /// <summary>
        /// Locates event handlers for DeviceReset event
        /// </summary>
        public override event EventHandler DeviceReset;
        /// <summary>
        /// Locates event handlers for MainLoop event
        /// </summary>
        public override event EventHandler MainLoop;

        /// <summary>
        /// This method is called when the MainLoop event occurs.
        /// </summary>
        /// <param name="e">System.EventArgs that contains the event data.</param>
        protected override void OnMainLoop(EventArgs e)
        {
            // With no handler attached the event field is null and nothing is raised.
            if (MainLoop != null)
                MainLoop(this, e);
        }
        /// <summary>
        /// This method is called when the DeviceCreated event occurs.
        /// </summary>
        /// <param name="e">System.EventArgs that contains the event data.</param>
        protected override void OnDeviceCreated(EventArgs e)
        {
            // Raises DeviceCreated with this engine as sender, only when a handler is attached.
            if (DeviceCreated != null)
                DeviceCreated(this, e);
        }
        /// <summary>
        /// This method is called when the DeviceDestroyed event occurs.
        /// </summary>
        /// <param name="e">System.EventArgs that contains the event data.</param>
        protected override void OnDeviceDestroyed(EventArgs e)
        {
            // Raises DeviceDestroyed with this engine as sender, only when a handler is attached.
            if (DeviceDestroyed != null)
                DeviceDestroyed(this, e);
        }
        /// <summary>
        /// This method is called when the DeviceLost event occurs.
        /// </summary>
        /// <param name="e">System.EventArgs that contains the event data.</param>
        protected override void OnDeviceLost(EventArgs e)
        {
            // Raises DeviceLost with this engine as sender, only when a handler is attached.
            if (DeviceLost != null)
                DeviceLost(this, e);
        }

        #endregion

    }
}
