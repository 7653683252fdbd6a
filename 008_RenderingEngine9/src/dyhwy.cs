using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex that has transformed Position.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhwy
{
    /// <summary>
    /// Screen-space X, Y, Z and then RHW in the fourth float. PositionRhw vertices skip the
    /// transform stage, so coordinates are already in pixels.
    /// </summary>
    public float unswx;
    public float unswy;
    public float unswz;
    public float unsxa;

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat unsxb = VertexFormat.PositionRhw;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector4 lxxtc
    {
        // Returns a copy, so assign the whole vector to change the stored position.
        get { return new Vector4(unswx, unswy, unswz, unsxa); }
        set
        {
            unswx = value.X;
            unswy = value.Y;
            unswz = value.Z;
            unsxa = value.W;
        }
    }

    public static int lxxtd
    {
        // Marshalled size, 4 floats = 16 bytes per vertex.
        get { return Marshal.SizeOf(typeof(dyhwy)); }
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="position">Position (Vector4).</param>
    public dyhwy(Vector4 position)
    {
        // W is stored as given. With PositionRhw it is read as the reciprocal homogeneous W.
        unswx = position.X;
        unswy = position.Y;
        unswz = position.Z;
        unsxa = position.W;
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    /// <param name="positionZ">Position Z.</param>
    /// <param name="positionW">Position W.</param>
    public dyhwy(float positionX, float positionY, float positionZ, float positionW)
    {
        unswx = positionX;
        unswy = positionY;
        unswz = positionZ;
        unsxa = positionW;
    }
}
