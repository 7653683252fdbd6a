using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

/// <summary>
/// Vertex that has transformed Position and UV-coordinates for 2d texture.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct dyhxb
{
    /// <summary>
    /// Transformed XYZW at bytes 0..15, then U and V at 16..23, 24 bytes per vertex.
    /// </summary>
    public float vitus;
    public float vitut;
    public float vituu;
    public float vituv;
    public float vituw;
    public float vitux;

    /// <summary>
    /// Vertex format.
    /// </summary>
    public new const VertexFormat vituy = VertexFormat.PositionRhw | VertexFormat.Texture1;

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector4 myxgn
    {
        // Returns a copy of the position; assign the whole property to change it.
        get { return new Vector4(vitus, vitut, vituu, vituv); }
        set
        {
            vitus = value.X;
            vitut = value.Y;
            vituu = value.Z;
            vituv = value.W;
        }
    }

    public static int myxgo
    {
        // Marshalled size, 6 floats = 24 bytes.
        get { return Marshal.SizeOf(typeof(dyhxb)); }
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="position">Position (Vector4).</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhxb(Vector4 position, float textureX, float textureY)
    {
        vitus = position.X;
        vitut = position.Y;
        vituu = position.Z;
        vituv = position.W;

        vituw = textureX;
        vitux = textureY;
    }

    /// <summary>
    /// Initializes an instance of Vertex struct.
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    /// <param name="positionZ">Position Z.</param>
    /// <param name="positionW">Position W.</param>
    /// <param name="textureX">Texture coordinate X.</param>
    /// <param name="textureY">Texture coordinate Y.</param>
    public dyhxb(float positionX, float positionY, float positionZ, float positionW, float textureX, float textureY)
    {
        vitus = positionX;
        vitut = positionY;
        vituu = positionZ;
        vituv = positionW;

        vituw = textureX;
        vitux = textureY;
    }
}
