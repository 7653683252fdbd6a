using System;
using System.Linq;

using Arction.Wpf.SemibindableCharting.Series3D;
using SharpDX.Mathematics;
using System.ComponentModel;

namespace Arction.Wpf.SemibindableCharting
{
	[Description("Static tools for 3D handling.")]
	class Tools3D
	{
		#region Constants

		internal const float PI_Per2Float = (float)(System.Math.PI / 2);
		internal const double PI_Per2Double = System.Math.PI / 2;

		internal const float ZFightToler = 0.01f;
		#endregion

		#region Calculations

		#region CalculateRectProjectionOnVector

		/// <summary>
		/// Calculates maximum distance of any of four rectangle corners to origin regarding to given vector.
		/// </summary>
		static internal float CalculateRectProjectionOnVector(System.Drawing.Rectangle rect, double rectRotateAngleDeg/*degree*/, Vector2 vector)
		{

			Vector2 vectorToProject = vector;
			if (rectRotateAngleDeg != 0)
			{
				// The vector is rotated, not the rectangle, so the half-diagonals below can stay
				// axis-aligned.
				vectorToProject = Vector2.TransformCoordinate(vector, Matrix.RotationZ((float)(rectRotateAngleDeg * Math.PI / 180)));
			}

			// Rect position is ignored; only Width and Height matter. The two diagonals (W,H) and
			// (W,-H) cover all four corners, since the others are their negatives.
			Vector2 v11 = new Vector2(rect.Width, rect.Height);
			Vector2 v12 = new Vector2(rect.Width, -rect.Height);

			// Projects both half-diagonals onto the vector; if the vector is zero both divisions
			// are 0/0 and the result is NaN.
			Vector2 v21 = Vector2.Dot(v11, vectorToProject) / Vector2.Dot(vectorToProject, vectorToProject) * vectorToProject;
			Vector2 v22 = Vector2.Dot(v12, vectorToProject) / Vector2.Dot(vectorToProject, vectorToProject) * vectorToProject;

			float length1 = v21.Length();
			float length2 = v22.Length();
			// Example: a 4x2 rectangle projected on (1,0) gives 4 for both diagonals; on (0,1) it
			// gives 2.
			if (length1 > length2)
			{
				return length1;
			}
			else
			{
				return length2;
			}
		}
		#endregion

		#region CalculateLineLineIntersection

		/// <summary>
		/// Calculate two closest points on two lines or segments.
		/// A segment is not a vector, so the parallel line special case is handled by simply 
		///  not calculating the smallest points and returning false from this method.
		///  This function does not check for any specualtion by the caller whether it
		///  is sure if segments cross or not.
		/// Assume the segments are defined by the points:
		///   line 1 : p1, p2
		///   line 2 : q1, q2
		/// Then a solution is found for the to two points on each of the two segments
		///  that define the line (the closest points):
		///   result 1 % on line 1: p1 + A*(p2-p1)
		///   result 2 % on line 2: q1 + B*(q2-q1)
		/// Where A and B are the returned values from calling this with the method:
		///  bool does_cross=isClosestPointsOnTwoSegments(out A, out B, p1, p2, q1, q2);
		/// A * (p2-p1) is then a vector from the line 1 start at p1, for a specified
		///  distance A % along the line from 0 to 1.
		/// </summary>
		/// <param name="line1Point1">First point on first segment.</param>
		/// <param name="line1Point2">Second point on first segment.</param>
		/// <param name="line2Point1">First point on second segment.</param>
		/// <param name="line2Point2">Second point on second segment.</param>
		/// <param name="resultSegmentPoint1">Value of A (the percentage from the point1 to point2) to represent the line
		///  segment as a function, with +A*(p2-p1) being a function on the first segment from point 1 to 2.</param>
		/// <param name="resultSegmentPoint2">Value of B (the percentage from the point1 to point2) to represent the line
		///  segment as a function, with +B*(q2-q1) being a function on the second segment from point 1 to 2.</param>
		/// <returns>True if the line segments cross.
		///  If the result is false, the lines do not cross, though the two smallest distance points will still be output
		///  over the allowable range -infinity to +infinity when the lines are extended, and a return result of A=0,B=1 
		///  indicates that it is the point 2 and point3 that are closest.
		///  The focus of this is the line segment crossing or not, as that will be limited to the 0 to 1 range for both A and B.</returns>
		public static bool CalculateLineLineIntersection(Vector3 line1Point1, Vector3 line1Point2,
			Vector3 line2Point1, Vector3 line2Point2, out Vector3 resultSegmentPoint1, out Vector3 resultSegmentPoint2
			)
		{
			// Outputs stay at zero whenever false is returned, so callers must check the return
			// value before using them.
			resultSegmentPoint1 = new Vector3();
			resultSegmentPoint2 = new Vector3();

			Vector3 p1 = line1Point1;
			Vector3 p2 = line1Point2;
			Vector3 q1 = line2Point1;
			Vector3 q2 = line2Point2;

			Vector3 p1MinusQ1 = (p1 - q1);
			Vector3 q2MinusQ1 = (q2 - q1);

			// Squared lengths are compared with float.Epsilon, so only exactly or nearly
			// zero-length segments are rejected.
			float floatSquareLengthQ = q2MinusQ1.LengthSquared();
			float floatTiny = float.Epsilon;

			if (floatSquareLengthQ < floatTiny) // q2==q1, at same spot, this is not continueable.
			{
				// whether p1 and q1 are the same point, not crossing
				return false;

			}
			// At this point, q2-q1 should not be zero, so is a vector

			var p2MinusP1 = (p2 - p1);
			var SquareLengthP = p2MinusP1.LengthSquared();
			if (SquareLengthP < floatTiny) // p2==p1, at same spot, this is not continueable.
			{
				// whether p2 and p1 are the same point, not crossing
				return false;

			}
			// At this point, p2-p1 should not be zero, so is a vector

			double dtP1MinusQ1_Dot_Q2MinusQ1 = ((double)p1MinusQ1.X * q2MinusQ1.X + (double)p1MinusQ1.Y * q2MinusQ1.Y + (double)p1MinusQ1.Z * q2MinusQ1.Z);
			double dtQ2MinusQ1_Dot_P2MinusP1 = ((double)q2MinusQ1.X * p2MinusP1.X + (double)q2MinusQ1.Y * p2MinusP1.Y + (double)q2MinusQ1.Z * p2MinusP1.Z);
			double dtP1MinusQ1_Dot_P2MinusP1 = ((double)p1MinusQ1.X * p2MinusP1.X + (double)p1MinusQ1.Y * p2MinusP1.Y + (double)p1MinusQ1.Z * p2MinusP1.Z);
			double dtQ2MinusQ1_Dot_Q2MinusQ1 = ((double)q2MinusQ1.X * q2MinusQ1.X + (double)q2MinusQ1.Y * q2MinusQ1.Y + (double)q2MinusQ1.Z * q2MinusQ1.Z);
			double dtP2MinusP1_Dot_P2MinusP1 = ((double)p2MinusP1.X * p2MinusP1.X + (double)p2MinusP1.Y * p2MinusP1.Y + (double)p2MinusP1.Z * p2MinusP1.Z);
			// Determinant of the 2x2 normal equations: |P|^2*|Q|^2 - (P.Q)^2. It is zero when the
			// directions are parallel.
			double dtDeterminant = dtP2MinusP1_Dot_P2MinusP1 * dtQ2MinusQ1_Dot_Q2MinusQ1 - dtQ2MinusQ1_Dot_P2MinusP1 * dtQ2MinusQ1_Dot_P2MinusP1;

			// Parallel or collinear segments always return false, even when they overlap.
			if (Math.Abs(dtDeterminant) < floatTiny) // Lines are parallel, identical result can not be obtained, return immediately
			{
				return false;
			}

			// The two lines are not parallel, since the denominator is not zero.

			// find multipliers for both 3d segments 
			double dt_a = dtP1MinusQ1_Dot_Q2MinusQ1 * dtQ2MinusQ1_Dot_P2MinusP1 - dtP1MinusQ1_Dot_P2MinusP1 * dtQ2MinusQ1_Dot_Q2MinusQ1;
			// s is the parameter on p1..p2; t on q1..q2 is then solved from the second equation
			// using s.
			double s = dt_a / dtDeterminant;
			double t = (dtP1MinusQ1_Dot_Q2MinusQ1 + dtQ2MinusQ1_Dot_P2MinusP1 * s) / dtQ2MinusQ1_Dot_Q2MinusQ1;
			// check that crossing is inside both segment lines
			if ((t < 0) || (1 < t) || (s < 0) || (1 < s))
			{
				return false;
			}

			// The two points can differ in 3D; true only means the closest approach lies inside
			// both segments, not that they touch.
			resultSegmentPoint1.X = (float)(p1.X + s * (p2.X - p1.X));
			resultSegmentPoint1.Y = (float)(p1.Y + s * (p2.Y - p1.Y));
			resultSegmentPoint1.Z = (float)(p1.Z + s * (p2.Z - p1.Z));
			resultSegmentPoint2.X = (float)(q1.X + t * (q2.X - q1.X));
			resultSegmentPoint2.Y = (float)(q1.Y + t * (q2.Y - q1.Y));
			resultSegmentPoint2.Z = (float)(q1.Z + t * (q2.Z - q1.Z));

			return true;
		}

		#endregion

		/// <summary>
		/// Retrieve angle between the vectors given
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns>Angle</returns>
		internal static double CalcAngleBetweenVectors(Vector3 v1, Vector3 v2)
		{
			// A zero-length vector gives 0/0; rounding can push the cosine just past 1. Either way
			// Acos yields NaN, which is mapped to 0.
			double angle = Math.Acos(Vector3.Dot(v1, v2) / (v1.Length() * v2.Length()));
			return double.IsNaN(angle) ? 0 : angle;
		}

		#endregion
	}
}
