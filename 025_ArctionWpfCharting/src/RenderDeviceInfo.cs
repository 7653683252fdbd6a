// Written from its callers (the chart's GetRenderDeviceInfo and its RenderingEngineChanged event): the engine's render
// device information (the engine's fields, copied from 022's RenderDeviceInfo) with what the chart adds to it: the
// device type in use and its names, the anti-aliasing limit and the DPI state.
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public struct RenderDeviceInfo
    {
        public bool Created;
        public bool PureDevice;
        public bool FastVertexFormat;
        public bool HardwareVertexProcessing;
        public bool AntiAliasingSupported;
        public bool ShaderModel3;
        public bool IndexBuffers32Bit;
        public int IndexBufferMaxSize;
        public string Description;
        public int VendorID;
        public bool TexturesSizesNonPowerOf2;
        public int TextureMaxWidth;
        public int TextureMaxHeight;
        public DXFeatureLevel RenderDeviceFeatureLevel;
        public bool D2Dv11Supported;
        public bool D3DImageUsed;
        public long Memory;
        public string AllGPUs;
        public string ActiveObjects;

        /// <summary>The device type in use, its long and short names.</summary>
        public RendererDeviceType RendererDeviceType;
        public string EngineName;
        public string EngineNameShort;

        /// <summary>The highest anti-aliasing level of the device (the engine works it out when first asked).</summary>
        public Lazy<uint> MaxAntiAliasLevel;

        /// <summary>Whether the chart follows the monitor's DPI, the scale factors and the system DPI.</summary>
        public bool DpiAware;
        public float DpiXFactor;
        public float DpiYFactor;
        public int DpiX;
        public int DpiY;
    }
}
