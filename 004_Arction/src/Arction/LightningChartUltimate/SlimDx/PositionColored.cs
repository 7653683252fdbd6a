/*
 * Vertex layout for Direct3D 9 drawing that carries a position and a packed 32-bit color per
 * vertex, described both as a flexible vertex format and as an equivalent vertex declaration.
 */
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.SlimDx
{
  //custom vertex structure for situations when vertex color is needed
  internal struct PositionColored
  {
    public const VertexFormat Format = VertexFormat.Position | VertexFormat.Diffuse;
    public float X, Y, Z;
    public int Color;
    
    public Vector3 Position
    {
			get { return new Vector3(X, Y, Z); }
      set { X = value.X; Y = value.Y; Z = value.Z; }
    }

		/// <summary>
		/// The offsets must follow the field order: three floats in bytes 0 to 11, then the color
		/// at byte 12.
		/// </summary>
		public static VertexElement[] VertexElements = new[]
    {
      new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
      new VertexElement(0, sizeof(float) * 3, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
    };
		
		/// <summary>
		/// 16 = 3 floats * 4 bytes + a 4-byte color, which must agree with the declaration above
		/// and with the field layout.
		/// </summary>
		public const int StrideSize = 16;
    
    public PositionColored(Vector3 position, int color)
    {
      this.X = position.X;
      this.Y = position.Y;
      this.Z = position.Z;
      this.Color = color;
    }

    public PositionColored(float xvalue, float yvalue, float zvalue, int c)
    {
      this.X = xvalue;
      this.Y = yvalue;
      this.Z = zvalue;
      this.Color = c;
    }
  }
}
