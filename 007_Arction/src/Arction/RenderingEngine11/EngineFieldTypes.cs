using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Arction.RenderingEngine11
{
    // Classes the engine's field block declares and no code of the engine uses any member of: declared so the
    // declarations compile, nothing more.
    internal sealed class TextureManager { }
    internal sealed class TextRenderState { }
    internal sealed class TextBatch { }
    internal sealed class ShaderLibrary { }
    internal sealed class FontManager { }
    internal sealed class DrawState { }
    internal sealed class DeviceSettings { }
    internal sealed class DeviceResources { }
    internal sealed class TextCacheEntry { }
    internal sealed class RenderTargetSet { }

    /// <summary>Indices of a draw call and the index buffer made from them.</summary>
    internal sealed class DrawCallBuffer
    {
        internal uint[] IndicesArray;
        internal Buffer IndexBuffer;
        internal int PrimitiveCount;
    }

    /// <summary>A viewport as the rasterizer returns it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ViewportDescription
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;
        public float MinDepth;
        public float MaxDepth;
    }

    /// <summary>An engine whose state can be asked whether it is disposed.</summary>
    internal abstract class RenderingEngineState
    {
        internal bool Disposed;
    }

    /// <summary>The text a layout holder was made for: the text, its angle and alignments.</summary>
    internal sealed class TextLayoutStore
    {
        internal string TextValue;
        internal float Angle;
        internal Alignment HorizontalAlignment;
        internal Alignment VerticalAlignment;
    }

    /// <summary>Where a text layout holder sits in the layout cache.</summary>
    internal sealed class TextLayoutCacheNode { }

    internal enum TextLayoutCacheInfo
    {
        Nothing
    }

    /// <summary>Vertex of the text quad: position and texture coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TextQuadVertex
    {
        public Vector3 Position;
        public Vector2 TexCoord;
    }

    /// <summary>Item sorted and clamped by its value (vxksq).</summary>
    internal struct tgkxn
    {
        public float vxksq;
    }

    /// <summary>Key of the engine's text format cache.</summary>
    internal sealed class tgkwv { }

    /// <summary>Value of the engine's text format cache.</summary>
    internal sealed class tgkxz { }

    /// <summary>Compares text format cache keys by identity.</summary>
    internal sealed class tgkwu : IEqualityComparer<tgkwv>
    {
        public bool Equals(tgkwv x, tgkwv y) => ReferenceEquals(x, y);

        public int GetHashCode(tgkwv obj) => obj == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
    }

    /// <summary>Per-engine state block that the engine creates at start and drops at dispose.</summary>
    internal sealed class tgkwe { }

    /// <summary>
    /// The pixels of a texture as bitmap data: the texture is copied into a CPU-readable staging texture through the
    /// device context and read row by row (B, G, R, A bytes).
    /// </summary>
    internal sealed class tgkwo : BitmapDataBase
    {
        internal tgkwo(Texture2D texture, DeviceContext context) : this(ReadPixels(texture, context))
        {
            m_colorOrder = BitmapColorOrder.BGRA;
        }

        private tgkwo(Tuple<byte[], SizeFloat, int> pixels) : base(pixels.Item1, pixels.Item2, pixels.Item3)
        {
        }

        private static Tuple<byte[], SizeFloat, int> ReadPixels(Texture2D texture, DeviceContext context)
        {
            Texture2DDescription description = texture.Description;
            description.Usage = ResourceUsage.Staging;
            description.BindFlags = BindFlags.None;
            description.CpuAccessFlags = CpuAccessFlags.Read;
            description.OptionFlags = ResourceOptionFlags.None;
            description.MipLevels = 1;
            description.ArraySize = 1;
            description.SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0);
            using (var staging = new Texture2D(texture.Device, description))
            {
                context.CopyResource(texture, staging);
                DataBox box = context.MapSubresource(staging, 0, MapMode.Read, MapFlags.None);
                try
                {
                    int rowBytes = description.Width * 4;
                    var data = new byte[rowBytes * description.Height];
                    for (int row = 0; row < description.Height; row++)
                        Marshal.Copy(box.DataPointer + row * box.RowPitch, data, row * rowBytes, rowBytes);
                    return Tuple.Create(data, new SizeFloat(description.Width, description.Height), rowBytes);
                }
                finally
                {
                    context.UnmapSubresource(staging, 0);
                }
            }
        }
    }
}
