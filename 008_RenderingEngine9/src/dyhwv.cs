using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex type that has Position, Normal and Texture coordinate.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhwv
{
    /// <summary>
    /// Eight floats laid out in order: position at bytes 0..11, normal at 12..23, texture at
    /// 24..31, 32 bytes per vertex.
    /// </summary>
    public float vwkoq;
    public float vwkor;
    public float vwkos;
    public float vwkot;
    public float vwkou;
    public float vwkov;
    public float vwkow;
    public float vwkox;
    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector3 lryqs
    {
        // Builds a new vector each time, so changing a component of the returned value does not
        // write back. Assign the whole property instead.
        get { return new Vector3(vwkoq, vwkor, vwkos); }
        set
        {
            vwkoq = value.X;
            vwkor = value.Y;
            vwkos = value.Z;
        }
    }

    /// <summary>
    /// Gets or sets the normal.
    /// </summary>
    /// <value>
    /// The normal.
    /// </value>
    public Vector3 lryqt
    {
        // Like the position, the normal is a copy, so set the whole vector to change the stored
        // floats.
        get { return new Vector3(vwkot, vwkou, vwkov); }
        set
        {
            vwkot = value.X;
            vwkou = value.Y;
            vwkov = value.Z;
        }
    }

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat vwkoy = VertexFormat.Position
        | VertexFormat.Normal
        | VertexFormat.Texture1;

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <value>
    /// The size.
    /// </value>
    public static int lryqu
    {
        get { return Marshal.SizeOf(typeof(dyhwv)); }
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="normal">Normal.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhwv(Vector3 position, Vector3 normal, float textureX, float textureY)
    {
        // Writes every field, as a struct constructor must before it returns. The same holds for
        // the other constructors.
        vwkoq = position.X;
        vwkor = position.Y;
        vwkos = position.Z;

        vwkot = normal.X;
        vwkou = normal.Y;
        vwkov = normal.Z;

        vwkow = textureX;
        this.vwkox = textureY;
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    /// <param name="positionZ">Position Z.</param>
    /// <param name="normalX">Normal X.</param>
    /// <param name="normalY">Normal Y.</param>
    /// <param name="normalZ">Normal Z.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhwv(float positionX, float positionY, float positionZ, float normalX, float normalY, float normalZ, float textureX, float textureY)
    {
        vwkoq = positionX;
        vwkor = positionY;
        vwkos = positionZ;

        vwkot = normalX;
        vwkou = normalY;
        vwkov = normalZ;

        vwkow = textureX;
        this.vwkox = textureY;
    }

    /// <summary>
    /// Vertex declaration.
    /// </summary>
    public static VertexElement[] vwkoz = new VertexElement[]{
             new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
             new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
             new VertexElement(0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
             VertexElement.VertexDeclarationEnd
    };
}
