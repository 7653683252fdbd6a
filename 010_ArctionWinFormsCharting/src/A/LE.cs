/*
 * Static geometry helpers over SharpDX vectors: the angle between two 3D vectors, the closest
 * points of two 3D line segments, and the extent of a rectangle along a rotated 2D direction. The
 * methods keep no state and do not call one another. A and C hold the same quarter turn (π/2),
 * once as float and once as double.
 */
using System.ComponentModel;
using System;

using SharpDX;

namespace A
{
	/// <summary>
	/// Static tools for 3D handling.
	/// </summary>
	[Description("Static tools for 3D handling.")]
	class LE
	{
		internal const float A = (float)(System.Math.PI * 0.5);
		internal const double C = System.Math.PI * 0.5;
		internal const float F = 0.01f;

		/// <summary>
		/// Returns the angle in radians from acos of the dot product divided by both lengths, so
		/// (1,0,0) and (0,1,0) give acos(0) = π/2. A zero-length vector gives 0/0, and rounding can
		/// push the ratio just past ±1; either case makes Acos return NaN, which is returned as 0.
		/// </summary>
		internal static double J(Vector3 first, Vector3 second)
		{
			double dAngle = System.Math.Acos(Vector3.Dot(first, second) / (first.Length() * second.Length()));
			if (double.IsNaN(dAngle))
			{
				dAngle = 0;
			}
			return dAngle;
		}

		/// <summary>
		/// Returns false, with both outputs left at zero, when either segment has almost no length,
		/// when the segments are near parallel (d ≈ 0), or when the nearest points of the infinite
		/// lines fall outside either segment.
		/// </summary>
		public static bool I(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2, out Vector3 closest1, out Vector3 closest2)
		{
			closest1 = new Vector3();
			closest2 = new Vector3();
			Vector3 v1 = start1;
			Vector3 v2 = end1;
			Vector3 v3 = start2;
			Vector3 v4 = end2;
			Vector3 v31 = v1 - v3;
			Vector3 v43 = v4 - v3;
			if (v43.LengthSquared() < float.Epsilon)
			{
				return false;
			}
			Vector3 v21 = v2 - v1;
			if (v21.LengthSquared() < float.Epsilon)
			{
				return false;
			}
			double dot = v31.X * (double)v43.X + v31.Y * (double)v43.Y + v31.Z * (double)v43.Z;
			double dv = v43.X * (double)v21.X + v43.Y * (double)v21.Y + v43.Z * (double)v21.Z;
			double dw = v31.X * (double)v21.X + v31.Y * (double)v21.Y + v31.Z * (double)v21.Z;
			double dusqrd = v43.X * (double)v43.X + v43.Y * (double)v43.Y + v43.Z * (double)v43.Z;
			double d = ((double)v21.X * v21.X + (double)v21.Y * v21.Y + (double)v21.Z * v21.Z) * dusqrd - dv * dv;
			if (System.Math.Abs(d) < float.Epsilon)
			{
				return false;
			}
			// ds and dt are the fractions along segment 1 and segment 2. Example: (0,0,0)-(2,0,0)
			// against (1,-1,1)-(1,1,1) gives dot=2, dv=0, dw=-2, dusqrd=4, d=16, so ds=0.5 and
			// dt=0.5, and the closest points are (1,0,0) and (1,0,1).
			double ds = (dot * dv - dw * dusqrd) / d;
			double dt = (dot + dv * ds) / dusqrd;
			if ((ds < 0) || (ds > 1) || (dt < 0) || (dt > 1))
			{
				return false;
			}
			closest1.X = (float)(v1.X + ds * v21.X);
			closest1.Y = (float)(v1.Y + ds * v21.Y);
			closest1.Z = (float)(v1.Z + ds * v21.Z);
			closest2.X = (float)(v3.X + dt * v43.X);
			closest2.Y = (float)(v3.Y + dt * v43.Y);
			closest2.Z = (float)(v3.Z + dt * v43.Z);
			return true;
		}

		/// <summary>
		/// Rotates direction by angle degrees about Z. It then projects both rectangle diagonals,
		/// (w,h) and (w,-h), onto that direction and returns the longer projection. For a 4×2
		/// rectangle at angle 0 this gives 4 along (1,0) and 2 along (0,1).
		/// </summary>
		internal static float H(System.Drawing.Rectangle rect, double angle, Vector2 direction)
		{
			Vector2 tV = direction;
			if (angle != 0)
			{
				SharpDX.Matrix tM = SharpDX.Matrix.RotationZ((float)((angle * System.Math.PI) / 180.0));
				tV = Vector2.TransformCoordinate(direction, tM);
			}
			Vector2 pV = new Vector2(rect.Width, rect.Height);
			Vector2 nV = new Vector2(rect.Width, -rect.Height);
			Vector2 pP = Vector2.Dot(pV, tV) / Vector2.Dot(tV, tV) * tV;
			Vector2 nP = Vector2.Dot(nV, tV) / Vector2.Dot(tV, tV) * tV;
			float pL = pP.Length();
			float nL = nP.Length();
			return pL > nL ? pL : nL;
		}
	}
}
