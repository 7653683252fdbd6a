/*
 * Vertex layout that pairs a position with one float value. Size 16 is the 12 bytes of the three
 * position floats plus the 4-byte value.
 */
using System;
using SharpDX;

namespace Arction.RenderingEngine
{
	public struct Vector3Value
	{
		#region Declarations
		public Vector3 Position;
		public float Value;

		public const int Size = 16;

		#endregion

		#region Constructors
		public Vector3Value(float xvalue, float yvalue, float zvalue, float value)
		{
			this.Position.X = xvalue;
			this.Position.Y = yvalue;
			this.Position.Z = zvalue;
			this.Value = value;
		}

		/// <summary>
		/// The Int32 is converted to float, so integers above 2^24 lose precision; 16777217 is
		/// stored as 16777216.
		/// </summary>
		public Vector3Value(Vector3 pos, Int32 value)
		{
			this.Position = pos;
			this.Value = value;
		}

		#endregion
	}
}
