/*
 * Static 2D geometry helpers for placing and hit-testing rotated boxes and for reshaping point and
 * index arrays. CalculateAlignedPosition and IsPointInRotatedRectangle treat a box the same way:
 * origin is the fraction of its size that sits at position, and SharpDX matrices rotate the box
 * about that point and then translate it. The hit tests build on one another. The
 * rotated-rectangle test fills two fxpky entries and hands them to FindTriangleContainingPoint,
 * and IsPointInExpandedTriangle widens the corners before calling IsPointInTriangle. The methods
 * keep no state, and the array converters return null for null input.
 */
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using SharpDX;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using SizeFloat = Arction.RenderingDefinitions.SizeFloat;

[Description("Static tools for 2D handling.")]
internal class Tools2D
{
	internal const float HalfPiFloat = 1.5707964f;

	internal const double HalfPi = 1.5707963267948966;

	/// <summary>
	/// Finds the point of the box that matches the requested alignment, moved inward by margin on
	/// the Left/Top and Right/Bottom sides, then rotated about position. The alignment output
	/// receives 0, 0.5 or 1 per axis. Example: width 100, origin.X 0.5, Left, margin 5 gives
	/// offset.X = -50 + 5 = -45. Center gives 0, and Right gives 50 - 5 = 45.
	/// </summary>
	internal static void CalculateAlignedPosition(SizeFloat size, PointFloat position, PointFloat origin, AlignmentHorizontal alignmentHorizontal, AlignmentVertical alignmentVertical, double angleDegrees, int margin, out PointFloat alignedPosition, out PointFloat alignment)
	{
		float width = size.Width;
		float height = size.Height;
		// Degrees are converted to radians and negated before the Z rotation is built.
		float angle = -(float)(Math.PI / 180.0 * angleDegrees);
		Vector2 center = new Vector2(position.X, position.Y);
		Vector2 offset = default(Vector2);
		if (alignmentHorizontal == AlignmentHorizontal.Left)
		{
			alignment.X = 0f;
			offset.X = (0f - origin.X) * width + margin;
		}
		else if (alignmentHorizontal == AlignmentHorizontal.Center)
		{
			alignment.X = 0.5f;
			offset.X = (0f - origin.X) * width + width / 2f;
		}
		else
		{
			// Every horizontal alignment other than Left and Center takes this branch, and margin
			// is subtracted to pull the point back inside the far edge.
			alignment.X = 1f;
			offset.X = (1f - origin.X) * width - margin;
		}
		if (alignmentVertical == AlignmentVertical.Top)
		{
			alignment.Y = 0f;
			offset.Y = (0f - origin.Y) * height + margin;
		}
		else if (alignmentVertical == AlignmentVertical.Center)
		{
			alignment.Y = 0.5f;
			offset.Y = (0f - origin.Y) * height + height / 2f;
		}
		else
		{
			alignment.Y = 1f;
			offset.Y = (1f - origin.Y) * height - margin;
		}
		// Rotation is applied before translation, so the offset turns about position rather than
		// about the coordinate origin.
		Matrix transform = Matrix.RotationZ(angle) * Matrix.Translation(center.X, center.Y, 0f);
		offset = Vector2.TransformCoordinate(offset, transform);
		// Adding 0.5 before the int cast rounds non-negative coordinates to the nearest whole
		// pixel.
		alignedPosition = new PointFloat((int)(offset.X + 0.5f), (int)(offset.Y + 0.5f));
	}

	/// <summary>
	/// Gives the scale t for which t times direction is the projection of vector onto direction.
	/// Example: vector (3,4) and direction (2,0) give 6 / 4 = 1.5, and 1.5 times (2,0) is (3,0).
	/// </summary>
	internal static float ProjectionFactor(Vector2 vector, Vector2 direction)
	{
		float dot = Vector2.Dot(vector, direction);
		return dot / Vector2.Dot(direction, direction);
	}

	internal static PointFloat[] ToPointFloatArray(Vector2[] vectors)
	{
		if (vectors == null)
		{
			return null;
		}
		int count = vectors.Length;
		PointFloat[] array = new PointFloat[count];
		for (int i = 0; i < count; i++)
		{
			array[i].X = vectors[i].X;
			array[i].Y = vectors[i].Y;
		}
		return array;
	}

	/// <summary>
	/// Each side value is a 2D cross product that tells which side of one edge the point lies on,
	/// and Z is never read. The point counts as inside only when all three values share a strict
	/// sign. Either winding order works, but a point exactly on an edge, or any point of a
	/// zero-area triangle, gives false.
	/// </summary>
	internal static bool IsPointInTriangle(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 point)
	{
		float x = point.X;
		float y = point.Y;
		float side1 = (x - corner1.X) * (corner2.Y - corner1.Y) - (y - corner1.Y) * (corner2.X - corner1.X);
		float side2 = (x - corner2.X) * (corner3.Y - corner2.Y) - (y - corner2.Y) * (corner3.X - corner2.X);
		float side3 = (x - corner3.X) * (corner1.Y - corner3.Y) - (y - corner3.Y) * (corner1.X - corner3.X);
		if (side1 * side2 > 0f && side1 * side3 > 0f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves every coordinate of every corner away from the centroid by expansion, then runs the
	/// plain test. A coordinate equal to the centroid's is moved in the positive direction.
	/// Example: corners (0,0), (3,0), (0,3) have centroid (1,1), so with expansion 1 the corner
	/// (0,0) becomes (-1,-1). The corners are struct copies, so the caller's vectors stay
	/// unchanged.
	/// </summary>
	internal static bool IsPointInExpandedTriangle(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 point, float expansion)
	{
		if (expansion != 0f)
		{
			Vector3 centroid = default(Vector3);
			centroid.X = (corner1.X + corner2.X + corner3.X) / 3f;
			centroid.Y = (corner1.Y + corner2.Y + corner3.Y) / 3f;
			centroid.Z = (corner1.Z + corner2.Z + corner3.Z) / 3f;
			if (corner1.X < centroid.X)
			{
				corner1.X -= expansion;
			}
			else
			{
				corner1.X += expansion;
			}
			if (corner1.Y < centroid.Y)
			{
				corner1.Y -= expansion;
			}
			else
			{
				corner1.Y += expansion;
			}
			if (corner1.Z < centroid.Z)
			{
				corner1.Z -= expansion;
			}
			else
			{
				corner1.Z += expansion;
			}
			if (corner2.X < centroid.X)
			{
				corner2.X -= expansion;
			}
			else
			{
				corner2.X += expansion;
			}
			if (corner2.Y < centroid.Y)
			{
				corner2.Y -= expansion;
			}
			else
			{
				corner2.Y += expansion;
			}
			if (corner2.Z < centroid.Z)
			{
				corner2.Z -= expansion;
			}
			else
			{
				corner2.Z += expansion;
			}
			if (corner3.X < centroid.X)
			{
				corner3.X -= expansion;
			}
			else
			{
				corner3.X += expansion;
			}
			if (corner3.Y < centroid.Y)
			{
				corner3.Y -= expansion;
			}
			else
			{
				corner3.Y += expansion;
			}
			if (corner3.Z < centroid.Z)
			{
				corner3.Z -= expansion;
			}
			else
			{
				corner3.Z += expansion;
			}
		}
		return IsPointInTriangle(corner1, corner2, corner3, point);
	}

	/// <summary>
	/// Returns the index of the first entry whose smdmq accepts the point's X and Y. It returns -1
	/// for a null array, a NaN X, or no match.
	/// </summary>
	internal static int FindTriangleContainingPoint(fxpky[] triangles, Vector3 point)
	{
		if (triangles == null)
		{
			return -1;
		}
		float x = point.X;
		float y = point.Y;
		if (float.IsNaN(x))
		{
			return -1;
		}
		int count = triangles.Length;
		for (int i = 0; i < count; i++)
		{
			if (triangles[i].smdmq(x, y))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Builds the box corners relative to position and rotates them about position. It then splits
	/// the box along the top-right to bottom-left diagonal into two entries for
	/// FindTriangleContainingPoint.
	/// </summary>
	internal static bool IsPointInRotatedRectangle(Arction.Wpf.Charting.PointFloat point, Arction.Wpf.Charting.PointFloat position, Arction.Wpf.Charting.PointFloat origin, Arction.Wpf.Charting.SizeFloat size, double angleDegrees)
	{
		float left = (0f - size.Width) * origin.X;
		float right = left + size.Width;
		float top = (0f - size.Height) * origin.Y;
		float bottom = top + size.Height;
		Vector3 topLeft = default(Vector3);
		topLeft.X = left;
		topLeft.Y = top;
		topLeft.Z = 0f;
		Vector3 topRight = default(Vector3);
		topRight.X = right;
		topRight.Y = top;
		topRight.Z = 0f;
		Vector3 bottomLeft = default(Vector3);
		bottomLeft.X = left;
		bottomLeft.Y = bottom;
		bottomLeft.Z = 0f;
		Vector3 bottomRight = default(Vector3);
		bottomRight.X = right;
		bottomRight.Y = bottom;
		bottomRight.Z = 0f;
		Matrix matrix;
		// With a zero angle the rotation is skipped and the corners are only translated.
		if (angleDegrees == 0.0)
		{
			matrix = Matrix.Translation(position.X, position.Y, 0f);
		}
		else
		{
			float angle = (float)MathRoutines.DegreesAsRadians(angleDegrees);
			matrix = Matrix.RotationZ(angle) * Matrix.Translation(position.X, position.Y, 0f);
		}
		Vector3.TransformCoordinate(ref topLeft, ref matrix, out topLeft);
		Vector3.TransformCoordinate(ref topRight, ref matrix, out topRight);
		Vector3.TransformCoordinate(ref bottomLeft, ref matrix, out bottomLeft);
		Vector3.TransformCoordinate(ref bottomRight, ref matrix, out bottomRight);
		// Both entries share the topRight and bottomLeft corners, so together they span the whole
		// box.
		fxpky[] triangles = new fxpky[2];
		triangles[0].ifmvv = topLeft.X;
		triangles[0].ifmvw = topLeft.Y;
		triangles[0].ifmvx = topRight.X;
		triangles[0].ifmvy = topRight.Y;
		triangles[0].ifmvz = bottomLeft.X;
		triangles[0].ifmwa = bottomLeft.Y;
		triangles[1].ifmvv = bottomLeft.X;
		triangles[1].ifmvw = bottomLeft.Y;
		triangles[1].ifmvx = topRight.X;
		triangles[1].ifmvy = topRight.Y;
		triangles[1].ifmvz = bottomRight.X;
		triangles[1].ifmwa = bottomRight.Y;
		return FindTriangleContainingPoint(triangles, new Vector3(point.X, point.Y, 0f)) >= 0;
	}

	/// <summary>
	/// Turns a polyline into endpoint pairs, so n points give 2(n-1); for example A, B, C becomes
	/// A, B, B, C. A single point is returned alone rather than as a pair.
	/// </summary>
	internal static PointFloat[] ToLineSegmentPoints(PointFloat[] points)
	{
		if (points == null)
		{
			return null;
		}
		int count = points.Length;
		if (count == 0)
		{
			return new PointFloat[0];
		}
		if (count == 1)
		{
			return new PointFloat[1] { points[0] };
		}
		int segmentCount = count - 1;
		PointFloat[] array = new PointFloat[segmentCount * 2];
		for (int i = 0; i < segmentCount; i++)
		{
			array[i * 2] = points[i];
			array[i * 2 + 1] = points[i + 1];
		}
		return array;
	}

	/// <summary>
	/// Copies each element's pdtvx and pdtvy into a new array of the same length.
	/// </summary>
	internal static PointDouble2D[] ToPointDouble2DArray(fxpjr[] points)
	{
		if (points == null)
		{
			return null;
		}
		int count = points.Length;
		PointDouble2D[] array = new PointDouble2D[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = new PointDouble2D(points[i].pdtvx, points[i].pdtvy);
		}
		return array;
	}

	/// <summary>
	/// Applies the same pairing as ToLineSegmentPoints to indices, so 0, 1, 2 becomes 0, 1, 1, 2.
	/// </summary>
	internal static int[] ToLineSegmentIndices(int[] indices)
	{
		if (indices == null)
		{
			return null;
		}
		int count = indices.Length;
		if (count == 0)
		{
			return new int[0];
		}
		if (count == 1)
		{
			return new int[1] { indices[0] };
		}
		int segmentCount = count - 1;
		int[] array = new int[segmentCount * 2];
		for (int i = 0; i < segmentCount; i++)
		{
			array[i * 2] = indices[i];
			array[i * 2 + 1] = indices[i + 1];
		}
		return array;
	}
}
