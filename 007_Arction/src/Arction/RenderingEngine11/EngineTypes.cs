using System;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Arction.RenderingEngine11
{
    // Small types of the engine written from their uses: vertex interfaces, constant-buffer layouts, lights, text cache
    // entries and draw-data helpers.

    /// <summary>Vertex that can be sorted (its sort key).</summary>
    internal interface ISysData
    {
        float SortOrder { get; set; }
    }

    internal interface ISysBufferData
    {
        Vector3 Pos { get; set; }
    }

    internal interface IGLDepthData
    {
        Vector3 GLDepth { get; set; }
    }

    /// <summary>Where a patterned line is in its pattern between segments.</summary>
    internal sealed class LinePatternState
    {
        internal bool IsDrawing;
        internal int PatternIndex;
        internal float RemainingLength;
    }

    /// <summary>Constant-buffer bookkeeping of the engine (declared by it, not yet used).</summary>
    internal sealed class ConstantBufferData
    {
    }

    /// <summary>Dynamic vertex buffer slot of the engine (declared by it, not yet used).</summary>
    internal sealed class DynamicBuffer
    {
    }

    /// <summary>Per-frame shader constants (slot 0).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ConstantBufferPerFrame
    {
        public Matrix m_viewProjection;
        public Matrix m_worldViewProjection;
        public Vector3 m_eyePosition;
        public float m_padding;
        public Vector2 m_inverseBackBufferSize;
    }

    /// <summary>Per-draw shader constants (slot 1); the engine uploads them when a value changes.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ConstantBufferPerDraw
    {
        public float m_textureMultiply;
        public float m_geometryPatternScale;
        public float m_geometryMultiplyXOffset;
        public float m_geometryMultiplyYOffset;
        public int m_geometryPatternStartAtEnd;
        public int m_vertexCount;
    }

    /// <summary>Sector-strip constants of the geometry shader (slot 12).</summary>
    internal struct ConstantBuffer
    {
        public Vector2[] vBufferAngle;
        public int iSectorsCount;
        public Vector3 fBufferReserved;
    }

    /// <summary>Values that change every frame.</summary>
    internal sealed class ConstantBuffers
    {
    }

    /// <summary>Vertex-shader constants of a grid vertex: W -1 marks a wall vertex.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VSConstantBuffer
    {
        public Vector4 WorldNormal;
    }

    /// <summary>Volume rendering parameters (slot 1).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct cbVolumeParams
    {
        public Vector4 vBrightness;
        public Vector4 vDarkness;
        public Vector4 vSliceRangeMax;
        public Vector4 vSliceRangeMin;
        public Vector4 vTresholdMax;
        public Vector4 vTresholdMin;
        public Vector4 vClipColMin;
        public Vector4 vClipColMax;
        public RawBool iClipClorRange;
        public float vOpacity;
        public int iSamplingRate;
        public float vSmoothness;
        public int emptySpaceSkippingSamplingRate;
    }

    /// <summary>Volume texture layout (slot 2).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct cbVolumeSettings
    {
        public Vector2 vResolution;
        public int iWidthHeight;
        public int iDepth;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DirectionalLight
    {
        public Vector4 direction;
        public RawColor4 diffuseColor;
        public RawColor4 specularColor;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PointLight
    {
        public Vector3 position;
        public float padding;
        public Vector3 attenuation;
        public float padding2;
        public RawColor4 diffuseColor;
        public RawColor4 specularColor;
    }

    /// <summary>A rendered text kept for reuse: its layout, bitmap and image data, and when it was last used.</summary>
    internal sealed class TextBufferCache
    {
        internal SharpDX.DirectWrite.TextLayout m_textLayout;
        internal SharpDX.Direct2D1.Bitmap m_resultBitmap;
        internal DataBuffer ImageData;
        internal bool IsPinned;
        internal uint Visited;
    }

    /// <summary>Key of a cached text: the text and everything that changes how it is drawn.</summary>
    internal sealed class TextCacheKey : IEquatable<TextCacheKey>
    {
        internal string Text;
        internal Alignment HorizontalAlignment;
        internal Alignment VerticalAlignment;
        internal double Rotation;
        internal ColorRD Color;
        internal SharedFont Font;
        internal FontsRenderingQuality FontsQuality;

        public bool Equals(TextCacheKey other)
        {
            return other != null && Text == other.Text && HorizontalAlignment == other.HorizontalAlignment
                && VerticalAlignment == other.VerticalAlignment && Rotation == other.Rotation && Color.Equals(other.Color)
                && Equals(Font, other.Font) && FontsQuality == other.FontsQuality;
        }

        public override bool Equals(object obj) => Equals(obj as TextCacheKey);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Text == null ? 0 : Text.GetHashCode();
                hash = hash * 31 + (int)HorizontalAlignment;
                hash = hash * 31 + (int)VerticalAlignment;
                hash = hash * 31 + Rotation.GetHashCode();
                hash = hash * 31 + Color.GetHashCode();
                hash = hash * 31 + (Font == null ? 0 : Font.GetHashCode());
                return hash * 31 + (int)FontsQuality;
            }
        }
    }

    /// <summary>The vertex buffer of a draw data: named after it, and marked when bound for a draw.</summary>
    internal sealed class tgkwq : Buffer
    {
        internal bool IsBound;

        internal tgkwq(SharpDX.Direct3D11.Device device, SharpDX.Direct3D11.BufferDescription description) : base(device, description)
        {
        }

        internal string iravi
        {
            get { return DebugName; }
            set { DebugName = value; }
        }

        internal void uoeuo()
        {
            IsBound = true;
        }
    }

    /// <summary>Draw data with one time stamp per data point, sent as its own vertex stream (4 bytes each).</summary>
    internal class tgkwx : DrawData11
    {
        internal float[] qmqxz;
        internal Buffer xaadp;

        internal tgkwx(RenderingEngine11 re) : base(re)
        {
        }

        /// <summary>Resizes the time stamps to the given point count, keeping those there are.</summary>
        internal void kvxft(int count)
        {
            Array.Resize(ref qmqxz, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                RenderingEngineBase.DisposeItem(ref xaadp);
            base.Dispose(disposing);
        }
    }
}

namespace Arction.RenderingEngine11
{
    /// <summary>Render-state constants of the shaders: clear color, material, fog, alpha and light counts.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ShaderSettingsConstants
    {
        public RawColor4 AmbientColor;
        public RawColor4 DiffuseColor;
        public RawColor4 SpecularColor;
        public float ClearRed;
        public float ClearGreen;
        public float ClearBlue;
        public float SpecularPower;
        public float SpecularIntensity;
        public float FogNear;
        public float FogFar;
        public float Alpha;
        public float ColorScale;
        public int dirLightCount;
        public int pointLightCount;
        public int Reserved_for_Win7_Bug1;
        public int Reserved_for_Win7_Bug2;
    }

    /// <summary>The six clip planes of a 3D view.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ClipPlaneVectors
    {
        public RawVector4 leftPlane;
        public RawVector4 rightPlane;
        public RawVector4 clipPlane;
        public RawVector4 frontPlane;
        public RawVector4 rearPlane;
        public RawVector4 bottomPlane;
    }

    /// <summary>Frames per second of the engine. The code that counts the frames is not in the source: none are counted.</summary>
    internal sealed class FpsCounter
    {
        private readonly System.Diagnostics.Stopwatch m_watch = System.Diagnostics.Stopwatch.StartNew();
        private int m_frames;
        private double m_fps;

        /// <summary>A frame was drawn: the rate is the frames of the last full second (or longer).</summary>
        internal void Frame()
        {
            m_frames++;
            double seconds = m_watch.Elapsed.TotalSeconds;
            if (seconds >= 1)
            {
                m_fps = m_frames / seconds;
                m_frames = 0;
                m_watch.Restart();
            }
        }

        internal double GetFps() => m_fps;

        /// <summary>The frame rate, under the name the volume sampling reads it by.</summary>
        internal float IVT4D_FINE => (float)m_fps;
    }
}
