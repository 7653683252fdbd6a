using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex that has transformed Position and Color.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhwz
{
    /// <summary>
    /// Four position floats and then a packed int color: 16 + 4 = 20 bytes. Color must follow the
    /// position to match PositionRhw | Diffuse.
    /// </summary>
    public float mngyc;
    public float mngyd;
    public float mngye;
    public float mngyf;
    public int mngyg;

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat mngyh = VertexFormat.PositionRhw | VertexFormat.Diffuse;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector4 qxbos
    {
        // Returns a copy; writing to its components does not update the fields.
        get { return new Vector4(mngyc, mngyd, mngye, mngyf); }
        set
        {
            mngyc = value.X;
            mngyd = value.Y;
            mngye = value.Z;
            mngyf = value.W;
        }
    }

    public static int qxbot
    {
        // Marshalled size, 20 bytes, used as the stride.
        get { return Marshal.SizeOf(typeof(dyhwz)); }
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="position">Position (Vector4).</param>
    /// <param name="color">Color.</param>
    public dyhwz(Vector4 position, int color)
    {
        mngyc = position.X;
        mngyd = position.Y;
        mngye = position.Z;
        mngyf = position.W;
        mngyg = color;
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    /// <param name="positionZ">Position Z.</param>
    /// <param name="positionW">Position W.</param>
    /// <param name="color">Color.</param>
    public dyhwz(float positionX, float positionY, float positionZ, float positionW, int color)
    {
        mngyc = positionX;
        mngyd = positionY;
        mngye = positionZ;
        mngyf = positionW;
        mngyg = color;
    }
}
