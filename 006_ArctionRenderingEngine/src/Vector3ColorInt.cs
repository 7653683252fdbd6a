/*
 * Vertex layout that pairs a position with a packed 32-bit color. Size 16 is the 12 bytes of the
 * three position floats plus 4 bytes of color.
 */
using System;
using SharpDX;

namespace Arction.RenderingEngine
{
	public struct Vector3ColorInt
	{
		#region Declarations
		public Vector3 Position;
		public Int32 Color;

		public const int Size = 16;

		#endregion

		#region Constructors
		public Vector3ColorInt(float xvalue, float yvalue, float zvalue, Int32 color)
		{
			this.Position.X = xvalue;
			this.Position.Y = yvalue;
			this.Position.Z = zvalue;
			this.Color = color;
		}

		public Vector3ColorInt(Vector3 pos, Int32 color)
		{
			this.Position = pos;
			this.Color = color;
		}

		#endregion
	}
}
