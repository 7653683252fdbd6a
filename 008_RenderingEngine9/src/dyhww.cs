using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex is typical XYZ vertex.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhww
{
    /// <summary>
    /// Three floats, 12 bytes per vertex, with no other data. This layout matches the plain
    /// Position format.
    /// </summary>
    public float rlctx;
    public float rlcty;
    public float rlctz;
    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat rlcua = VertexFormat.Position;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector3 bnudx
    {
        // Returns a copy, so changes to its components are not stored back.
        get { return new Vector3(rlctx, rlcty, rlctz); }
        set
        {
            rlctx = value.X;
            rlcty = value.Y;
            rlctz = value.Z;
        }
    }

    public static int bnudy
    {
        // The marshalled size of the three floats, 12 bytes, used as the stride.
        get { return Marshal.SizeOf(typeof(dyhww)); }
    }

    public dyhww(Vector3 position)
    {
        rlctx = position.X;
        rlcty = position.Y;
        rlctz = position.Z;
    }

    public dyhww(float positionX, float positionY, float positionZ)
    {
        rlctx = positionX;
        rlcty = positionY;
        rlctz = positionZ;
    }
}
