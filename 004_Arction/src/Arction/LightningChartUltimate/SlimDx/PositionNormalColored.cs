/*
 * Vertex layout for Direct3D 9 lit drawing that carries a position, a normal and a packed 32-bit
 * color, given both as a flexible vertex format and as a vertex declaration whose offsets follow
 * the field order.
 */
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.SlimDx
{
  //custom vertex structure for situations when vertex color is needed
  internal struct PositionNormalColored
  {
    public const VertexFormat Format = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
    public Vector3 Position;
		public Vector3 Normal;
    public int Color;
		
    /// <summary>
    /// Position occupies bytes 0 to 11, the normal 12 to 23 and the color 24 to 27, so reordering
    /// the fields would break this declaration.
    /// </summary>
    public static VertexElement[] VertexElements = new[]
    {
      new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
      new VertexElement(0, sizeof(float) * 3, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
      new VertexElement(0, sizeof(float) * 6, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
    };
		
		/// <summary>
		/// Evaluates to 4 * 3 * 2 + 4 = 28 bytes, which is where the last declared element, the
		/// color, ends.
		/// </summary>
		public const int StrideSize = sizeof(float) * 3 * 2 + sizeof(int);

    public PositionNormalColored(Vector3 position, Vector3 normal, int color)
    {
      this.Position = position;
			this.Normal = normal;
      this.Color = color;
    }

    public PositionNormalColored(float xvalue, float yvalue, float zvalue, float nxvalue, float nyvalue, float nzvalue, int color)
    {
			this.Position.X = xvalue;
      this.Position.Y = yvalue;
      this.Position.Z = zvalue;
			this.Normal.X = nxvalue;
      this.Normal.Y = nyvalue;
      this.Normal.Z = nzvalue;
      this.Color = color;
    }
  }
}
