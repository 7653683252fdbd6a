using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex that has Position, Color arc pixel size
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhxa
{
    /// <summary>
    /// Field order is position (0..15), color int (16..19), then texture U and V (20..27). The
    /// vertex format and the element table below both depend on this order.
    /// </summary>
    public float oprcx;
    public float oprcy;
    public float oprcz;
    public float oprda;
    public int oprdb;
    public float oprdc;
    public float oprdd;

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat oprde = VertexFormat.PositionRhw
        | VertexFormat.Texture1
        | VertexFormat.Diffuse;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector4 hnjeq
    {
        // Returns a new vector, so partial edits are lost unless the whole property is assigned.
        get { return new Vector4(oprcx, oprcy, oprcz, oprda); }
        set
        {
            oprcx = value.X;
            oprcy = value.Y;
            oprcz = value.Z;
            oprda = value.W;
        }
    }

    // The names the 3D point shapes read a textured 2D marker vertex by; the marker lies in the screen plane, so
    // its normal faces the viewer.
    public float ModelPosX { get { return oprcx; } set { oprcx = value; } }
    public float m_x { get { return oprcx; } }
    public float m_y { get { return oprcy; } }
    public float vertexX { get { return oprcx; } }
    public float vertexY { get { return oprcy; } }
    public float textureU { get { return oprdc; } }
    public float textureV { get { return oprdd; } }
    public Vector3 normal { get { return new Vector3(0f, 0f, -1f); } }

    /// <summary>
    /// Declared vertex size in bytes
    /// </summary>
    public static int oprdf = 7 * 4;

    /// <summary>
    /// Initializes a new instance of the <see cref="dyhxa"/> struct.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <param name="color">The color.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhxa(Vector4 position, int color, float textureX, float textureY)
    {
        oprcx = position.X;
        oprcy = position.Y;
        oprcz = position.Z;
        oprda = position.W;

        this.oprdc = textureX;
        this.oprdd = textureY;

        // Color is assigned last, but its storage position is fixed by field order, not by the
        // order of the assignments.
        this.oprdb = color;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="dyhxa"/> struct.
    /// </summary>
    /// <param name="positionX">The position x.</param>
    /// <param name="positionY">The position y.</param>
    /// <param name="positionZ">The position z.</param>
    /// <param name="positionW">The position w.</param>
    /// <param name="color">The color.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhxa(float positionX, float positionY, float positionZ, float positionW, int color, float textureX, float textureY)
    {
        oprcx = positionX;
        oprcy = positionY;
        oprcz = positionZ;
        oprda = positionW;

        this.oprdc = textureX;
        this.oprdd = textureY;

        this.oprdb = color;
    }

    /// <summary>
    /// Vertex declaration.
    /// </summary>
    public static VertexElement[] oprdg = new VertexElement[]{
             new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
             new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
             new VertexElement(0, 20, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
             VertexElement.VertexDeclarationEnd
    };
}
