// Some files of the engine call its readable classes by other names: tgkww is DrawData11; tgkya, TextureUV11,
// TextureUVData, TextureUVItem, _RE_TextureUV and TextureUV are Texture11, the engine's texture in its texture container (tgkxa
// and gwuih: RenderingEngine11_Extension.ObfuscatedNames.cs). Each name is the same class; the obfuscated member
// names below are the readable members they stand for (fields in declaration order, by reference).
global using tgkww = DrawData11;
global using tgkya = Texture11;
global using TextureUV11 = Texture11;
global using TextureUVData = Texture11;
global using TextureUVItem = Texture11;
global using _RE_TextureUV = Texture11;
global using TextureUV = Texture11;
global using GpuBuffer11 = Arction.RenderingEngine11.GpuBuffer;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

internal partial class DrawData11
{
    internal static class rwyhg
    {
        internal const VertexDataKind ftlby = VertexDataKind.None;
        internal const VertexDataKind ftlbz = VertexDataKind.Lines;
        internal const VertexDataKind ftlca = VertexDataKind.Points;
        internal const VertexDataKind ftlcb = VertexDataKind.Planes;
        internal const VertexDataKind ftlcc = VertexDataKind.Text;
        internal const VertexDataKind ftlcd = VertexDataKind.Vector3Color;
        internal const VertexDataKind ftlce = VertexDataKind.Vector4Color;
        internal const VertexDataKind ftlcf = VertexDataKind.Vector3Normal;
    }

    internal ref VertexDataKind xaabz => ref m_dataKind;
    internal ref InputLayout xaaca => ref m_inputLayout;
    internal ref tgkxv[] xaacb => ref m_lineVertices;
    internal ref tgkxw[] xaacc => ref m_pointVertices;
    internal ref tgkxs[] xaacd => ref m_planeVertices;
    internal ref Arction.RenderingEngine.Vector3ColorInt[] xaacf => ref m_vector3ColorVertices;
    internal ref tgkxq[] xaacg => ref m_vector4ColorVertices;
    internal ref tgkxr[] xaach => ref m_normalVertices;
    internal ref Arction.RenderingEngine.Vector3Value[] xaaci => ref m_valueVertices;
    internal ref Vector3[] xaacj => ref m_positions;
    internal ref PointFloat[] xaack => ref m_points2D;
    internal ref Vector3[] xaacm => ref m_vectors;
    internal ref uint[] xaact => ref m_uintIndices;
    internal ref int xaacu => ref m_colorArgb;
    internal ref tgkya xaacw => ref m_texture;
    internal ref tgkwq xaacy => ref m_bufferInfo;
    internal ref Buffer xaacz => ref m_buffer0;
    internal ref Buffer xaada => ref m_buffer1;
    internal ref Buffer xaadb => ref m_buffer2;
    internal ref Buffer xaadc => ref m_buffer3;
    internal ref Buffer xaadd => ref m_buffer4;
    internal ref PrimitiveTopology xaade => ref m_topology;
    internal ref int xaadf => ref m_vertexCount;
    internal ref int xaadg => ref m_parameterA;
    internal ref int xaadh => ref m_parameterB;
    internal ref int xaadi => ref m_vertexStride;
    internal ref int xaadj => ref m_parameterC;
    internal ref ShaderResourceView xaadm => ref m_shaderResourceView;

    internal int lptgg => m_vertexCount;

    internal DrawData11 odnfl() => CloneDrawData();
}

internal partial class Texture11
{
    internal ref SharpDX.Direct3D11.Texture2D wfavo => ref texture;
    internal ref SharpDX.Direct3D11.Texture2D _Texture => ref texture;
    internal bool glcxe => ownsReference;
}

internal partial class Texture11
{
    internal ref SharpDX.Direct3D11.Texture2D _2Dtex => ref texture;
    internal ref SharpDX.Direct3D11.Texture2D mwjol => ref texture;
    internal ref SharpDX.Direct3D11.Texture2D m_texture => ref texture;
    /// <summary>Texture-coordinate multiplier the shaders apply (1: none).</summary>
    internal ref float m_fMultiply => ref scaleFactor;
    /// <summary>Opacity of the texture, 0..1 (the alpha level it was created with).</summary>
    internal float m_fAlpha = 1f;
    internal void ReleaseResources(bool disposing) => ReleaseTexture(disposing);
}
