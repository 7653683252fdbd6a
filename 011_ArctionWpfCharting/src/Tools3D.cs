/*
 * Static 3D geometry helpers on SharpDX vectors: the extent of a rotated rectangle along a
 * direction, the closest points between two segments, and the angle between two vectors. No method
 * shares state with another.
 */
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using SharpDX;

[Description("Static tools for 3D handling.")]
internal class Tools3D
{
	internal const float HalfPiFloat = 1.5707964f;

	internal const double HalfPi = 1.5707963267948966;

	internal const float SmallTolerance = 0.01f;

	/// <summary>
	/// Rotates direction by the angle, projects both diagonals (Width, Height) and (Width, -Height)
	/// onto it, and returns the longer projection. Example: Width 4, Height 2, angle 0 and
	/// direction (0,1) give 2 for both projections.
	/// </summary>
	internal static float ProjectedRectangleExtent(RectangleRD rectangle, double angleDegrees, Vector2 direction)
	{
		Vector2 val = direction;
		if (angleDegrees != 0.0)
		{
			Matrix of = Matrix.RotationZ((float)(angleDegrees * Math.PI / 180.0));
			val = Vector2.TransformCoordinate(direction, of);
		}
		Vector2 value = new Vector2(rectangle.Width, rectangle.Height);
		Vector2 value2 = new Vector2(rectangle.Width, 0f - rectangle.Height);
		Vector2 vector = Vector2.Dot(value, val) / Vector2.Dot(val, val) * val;
		Vector2 vector2 = Vector2.Dot(value2, val) / Vector2.Dot(val, val) * val;
		float result = vector.Length();
		float result2 = vector2.Length();
		// A NaN length, as from a zero direction, makes this comparison false, so result2 is
		// returned.
		if (!(result > result2))
		{
			return result2;
		}
		return result;
	}

	/// <summary>
	/// Solves for mua on the first segment and mub on the second, where the infinite lines come
	/// closest. It returns false with both outputs at zero for a degenerate segment, parallel
	/// lines, or a parameter outside 0 to 1.
	/// </summary>
	public static bool ClosestPointsBetweenSegments(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2, out Vector3 closest1, out Vector3 closest2)
	{
		closest1 = default(Vector3);
		closest2 = default(Vector3);
		Vector3 p1 = start1;
		Vector3 p2 = end1;
		Vector3 p3 = start2;
		Vector3 p4 = end2;
		Vector3 p13 = p1 - p3;
		Vector3 p43 = p4 - p3;
		float lengthSquared43 = p43.LengthSquared();
		float epsilon = float.Epsilon;
		if (lengthSquared43 < epsilon)
		{
			return false;
		}
		Vector3 p21 = p2 - p1;
		if (p21.LengthSquared() < epsilon)
		{
			return false;
		}
		// The dot products are summed in double to keep precision in the subtraction that forms
		// the denominator.
		double d1343 = p13.X * (double)p43.X + p13.Y * (double)p43.Y + p13.Z * (double)p43.Z;
		double d4321 = p43.X * (double)p21.X + p43.Y * (double)p21.Y + p43.Z * (double)p21.Z;
		double d1321 = p13.X * (double)p21.X + p13.Y * (double)p21.Y + p13.Z * (double)p21.Z;
		double d4343 = p43.X * (double)p43.X + p43.Y * (double)p43.Y + p43.Z * (double)p43.Z;
		double denominator = (p21.X * (double)p21.X + p21.Y * (double)p21.Y + p21.Z * (double)p21.Z) * d4343 - d4321 * d4321;
		if (Math.Abs(denominator) < epsilon)
		{
			return false;
		}
		double mua = (d1343 * d4321 - d1321 * d4343) / denominator;
		double mub = (d1343 + d4321 * mua) / d4343;
		if (mua < 0.0 || 1.0 < mua || mub < 0.0 || 1.0 < mub)
		{
			return false;
		}
		closest1.X = (float)(p1.X + mua * p21.X);
		closest1.Y = (float)(p1.Y + mua * p21.Y);
		closest1.Z = (float)(p1.Z + mua * p21.Z);
		closest2.X = (float)(p3.X + mub * p43.X);
		closest2.Y = (float)(p3.Y + mub * p43.Y);
		closest2.Z = (float)(p3.Z + mub * p43.Z);
		return true;
	}

	/// <summary>
	/// Gives the angle in radians from the arccosine of the normalised dot product. A NaN, as from
	/// a zero-length vector, becomes 0.
	/// </summary>
	internal static double AngleBetween(Vector3 vector1, Vector3 vector2)
	{
		double angle = Math.Acos(Vector3.Dot(vector1, vector2) / (vector1.Length() * vector2.Length()));
		if (double.IsNaN(angle))
		{
			return 0.0;
		}
		return angle;
	}
}
