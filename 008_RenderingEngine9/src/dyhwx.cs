using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex format that has Position and 1 set of 2D Texture coordinates.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhwx
{
    /// <summary>
    /// Position in the first three floats (bytes 0..11), then U and V at 12..19, 20 bytes per
    /// vertex. This order matches Position | Texture1.
    /// </summary>
    public float irqfc;
    public float irqfd;
    public float irqfe;
    public float irqff;
    public float irqfg;
    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat irqfh = VertexFormat.Position | VertexFormat.Texture1;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector3 nsuto
    {
        // Returns a new vector, so editing one of its components leaves the fields unchanged.
        get { return new Vector3(irqfc, irqfd, irqfe); }
        set
        {
            irqfc = value.X;
            irqfd = value.Y;
            irqfe = value.Z;
        }
    }


    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <value>
    /// The size.
    /// </value>
    public static int nsutp
    {
        // Marshalled size, 5 floats × 4 = 20 bytes, used as the vertex stride.
        get { return Marshal.SizeOf(typeof(dyhwx)); }
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhwx(Vector3 position, float textureX, float textureY)
    {
        // Texture coordinates go straight to irqff/irqfg and have no property, so they are read
        // through the fields.
        irqfc = position.X;
        irqfd = position.Y;
        irqfe = position.Z;
        this.irqff = textureX;
        this.irqfg = textureY;
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    /// <param name="positionZ">Position Z.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhwx(float positionX, float positionY, float positionZ, float textureX, float textureY)
    {
        irqfc = positionX;
        irqfd = positionY;
        irqfe = positionZ;
        this.irqff = textureX;
        this.irqfg = textureY;
    }
}
