/*
 * Defines a 36-byte vertex holding position, normal, texture coordinate and packed color, together
 * with the Direct3D 9 vertex elements that describe the same byte layout. esdpx gives the stride
 * and fhwez the matching element list.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex type, that has Position, Normal and Texture coordinate.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhwu
{
    public Vector3 fhweu;
    public Vector3 fhwev;
    public Vector2 fhwew;
    public int fhwex;

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat fhwey = VertexFormat.Position
        | VertexFormat.Texture1
        | VertexFormat.Diffuse;

    /// <summary>
    /// Sequential layout with only 4-byte members adds no padding, so the size is 12 + 12 + 8 + 4 =
    /// 36 bytes.
    /// </summary>
    public static int esdpx
    {
        get { return Marshal.SizeOf(typeof(dyhwu)); }
    }

    public dyhwu(Vector3 position, Vector3 normal, int color, float textureX, float textureY)
    {
        this.fhweu = position;
        this.fhwev = normal;
        this.fhwex = color;
        fhwew.X = textureX;
        fhwew.Y = textureY;
    }

    public dyhwu(float positionX, float positionY, float positionZ, float normalX, float normalY, float normalZ, int color, float textureX, float textureY)
    {
        this.fhweu.X = positionX;
        this.fhweu.Y = positionY;
        this.fhweu.Z = positionZ;

        this.fhwev.X = normalX;
        this.fhwev.Y = normalY;
        this.fhwev.Z = normalZ;

        this.fhwex = color;

        fhwew.X = textureX;
        fhwew.Y = textureY;
    }

    /// <summary>
    /// Offsets follow the field order: 0 for position, 12 for the normal (read as texture
    /// coordinate set 1), 24 for texture set 0, and 32 (eight floats) for the color. Reordering the
    /// fields means updating these offsets.
    /// </summary>
    public static VertexElement[] fhwez = new VertexElement[]{
             new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
             new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),
             new VertexElement(0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
             new VertexElement(0, sizeof(float)*8, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
             VertexElement.VertexDeclarationEnd
    };
}
