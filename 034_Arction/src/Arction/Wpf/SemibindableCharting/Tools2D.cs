/*
 * Static 2D geometry helpers for label placement and hit testing. They place aligned text inside a
 * rotated rectangle, test a point against triangles and rotated rectangles, compute a scalar
 * projection, and reshape arrays. CheckIfPointIsInsideRotatedRect turns the rectangle's
 * transformed corners into two triangles and passes them to CheckIfPointIsInsideTriangles, which
 * asks each Triangle2D in turn. The tolerance overload of CheckIfPointIsInsideTriangle enlarges
 * the triangle and then calls the strict overload. Rotations are built from SharpDX matrices with
 * rotation applied before translation.
 */
using System;
using System.ComponentModel;
using SharpDX.Mathematics;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>
	/// Static tools for 2D handling.
	/// </summary>
	[Description("Static tools for 2D handling.")]
	internal class Tools2D
	{
		/// <summary>
		/// Pi divided by two, as float and as double.
		/// </summary>
		internal const float PI_Per2Float = 1.5707963267948966f;
		internal const double PI_Per2Double = 1.5707963267948966;
		/// <summary>
		/// The anchor gives, as fractions of size, where location lies on the rectangle. The method
		/// builds the text point's offset from that anchor in the unrotated rectangle, turns it by
		/// the angle, adds location and rounds. Example: width 100, anchor.X 0.5, Left alignment,
		/// distance 5 gives offset -45, so with angle 0 and location.X 200 the text X is 155 and
		/// textAnchor.X is 0.
		/// </summary>
		internal static void CalcLabelTextLocationForRotatedRect(SizeFloat size, PointFloat location, PointFloat anchor,
			AlignmentHorizontal horizAlign, AlignmentVertical vertAlign, double angle, int distanceToRectBorder, out PointFloat textLocation, out PointFloat textAnchor)
		{
			float width = size.Width;
			float height = size.Height;
			// The angle is negated here, while CheckIfPointIsInsideRotatedRect rotates by the
			// positive angle.
			float rotation = -(float)(0.017453292519943295 * angle);// this is (float)DegreesToRadians - I don't wanna add this as a dependency.
			//we are using SharpDX's transformation functions, these are column transform. matrix * vector.(for row transform use vector * matrix function)
			Vector2 columnLocation = new Vector2(location.X, location.Y);
			Vector2 uAr; // upper area aligment for 3 points.

			uAr = new Vector2();


			// horizontal aligment
			if (horizAlign == AlignmentHorizontal.Left)
			{
				textAnchor.X = 0.0f;
				uAr.X = -(anchor.X) * width + distanceToRectBorder;
			}
			else if (horizAlign == AlignmentHorizontal.Center)
			{
				textAnchor.X = 0.5f;
				uAr.X = -(anchor.X) * width + width / 2;
			}
			else
			{
				// Any horizontal alignment other than Left or Center is handled as Right, inset by
				// the border distance from the right edge.
				textAnchor.X = 1.0f;
				uAr.X = (1.0f - (anchor.X)) * width - distanceToRectBorder;
			}
			// vertical aligment
			if (vertAlign == AlignmentVertical.Top)
			{
				textAnchor.Y = 0.0f;
				uAr.Y = -(anchor.Y) * height + distanceToRectBorder;
			}
			else if (vertAlign == AlignmentVertical.Center)
			{
				textAnchor.Y = 0.5f;
				uAr.Y = -(anchor.Y) * height + height / 2;
			}
			else
			{
				// Any vertical alignment other than Top or Center is handled as Bottom.
				textAnchor.Y = 1.0f;
				uAr.Y = (1.0f - (anchor.Y)) * height - distanceToRectBorder;
			}

			// Rotation comes before translation, so the offset turns around the anchor point and
			// is then moved to location.
			Matrix llMatrix = Matrix.RotationZ(rotation) * Matrix.Translation(columnLocation.X, columnLocation.Y, 0f);
			uAr = Vector2.TransformCoordinate(uAr, llMatrix);

			// Adding 0.5 before the int cast rounds positive coordinates to the nearest pixel;
			// negative ones are truncated toward zero.
			textLocation = new PointFloat((int)(uAr.X + 0.5f), (int)(uAr.Y + 0.5f));
		}
		/// <summary>
		/// Method returns the length of the so called Scalar projection of vector A onto B. This value should be then multiplied with unit vector of B  in order to get a projection vector.  
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <returns></returns>
		internal static float CalculateScalarVectorProjection(Vector2 A, Vector2 B)
		{
			// Divides by the squared length of B. Example: A=(3,4), B=(2,0) gives 6/4 = 1.5, and
			// 1.5·B = (3,0) is A's projection on B. A zero B gives NaN.
			return Vector2.Dot(A, B) / Vector2.Dot(B, B);
		}

		/// <summary>
		/// Returns null for null input; Z does not exist in Vector2, so only X and Y are copied.
		/// </summary>
		internal static PointFloat[] ConvertVector2ToPointFloatArray(Vector2[] vectors)
		{
			if (vectors == null)
				return null;
			int count = vectors.Length;
			PointFloat[] arr = new PointFloat[count];
			for (int i = 0; i < count; ++i)
			{
				arr[i].X = vectors[i].X;
				arr[i].Y = vectors[i].Y;
			}
			return arr;
		}

		/// <summary>
		/// Each d is the cross product of the point against one edge, so the point is inside when
		/// all three share a sign, whatever the winding. A point on an edge gives a zero and counts
		/// as outside, and Z is ignored. Example: triangle (0,0),(4,0),(0,4) with p (1,1) gives
		/// d1=-4, d2=-8, d3=-4, so p is inside.
		/// </summary>
		internal static bool CheckIfPointIsInsideTriangle(Vector3 t1, Vector3 t2, Vector3 t3, Vector3 p)
		{
			float x = p.X;
			float y = p.Y;
			float d1 = (x - t1.X) * (t2.Y - t1.Y)
					 - (y - t1.Y) * (t2.X - t1.X);

			float d2 = (x - t2.X) * (t3.Y - t2.Y)
					 - (y - t2.Y) * (t3.X - t2.X);

			float d3 = (x - t3.X) * (t1.Y - t3.Y)
					 - (y - t3.Y) * (t1.X - t3.X);
			return (d1 * d2) > 0.0f && (d1 * d3) > 0.0f;
		}
		internal static bool CheckIfPointIsInsideTriangle(Vector3 t0, Vector3 t1, Vector3 t2, Vector3 p, float tolerance)
		{
			// Each vertex coordinate is moved away from the centroid by tolerance on every axis; a
			// coordinate equal to the centroid's is moved outward in the positive direction.
			if (tolerance != 0.0f)
			{// increase the triangle size...
				Vector3 center;

				center.X = (t0.X + t1.X + t2.X) / 3;// kinda slower then i wanted, but should be fast enough...
				center.Y = (t0.Y + t1.Y + t2.Y) / 3;
				center.Z = (t0.Z + t1.Z + t2.Z) / 3;

				if (t0.X < center.X)
					t0.X = t0.X - tolerance;
				else
					t0.X = t0.X + tolerance;
				if (t0.Y < center.Y)
					t0.Y = t0.Y - tolerance;
				else
					t0.Y = t0.Y + tolerance;
				if (t0.Z < center.Z)
					t0.Z = t0.Z - tolerance;
				else
					t0.Z = t0.Z + tolerance;
				if (t1.X < center.X)
					t1.X = t1.X - tolerance;
				else
					t1.X = t1.X + tolerance;
				if (t1.Y < center.Y)
					t1.Y = t1.Y - tolerance;
				else
					t1.Y = t1.Y + tolerance;
				if (t1.Z < center.Z)
					t1.Z = t1.Z - tolerance;
				else
					t1.Z = t1.Z + tolerance;
				if (t2.X < center.X)
					t2.X = t2.X - tolerance;
				else
					t2.X = t2.X + tolerance;
				if (t2.Y < center.Y)
					t2.Y = t2.Y - tolerance;
				else
					t2.Y = t2.Y + tolerance;
				if (t2.Z < center.Z)
					t2.Z = t2.Z - tolerance;
				else
					t2.Z = t2.Z + tolerance;
			}
			return CheckIfPointIsInsideTriangle(t0, t1, t2, p);
		}

		/// <summary>
		/// Method returns the triangle index which contains to point. It should return only one result till triangles does not overlap. In error case, return -1.
		/// </summary>
		/// <param name="triangles"></param>
		/// <param name="p"></param>
		/// <returns></returns>
		internal static int CheckIfPointIsInsideTriangles(Triangle2D[] triangles, Vector3 p)
		{
			if (triangles == null)
				return -1;
			float x = p.X;
			float y = p.Y;
			if (Single.IsNaN(x))
				return -1;

			int dwTriCount = triangles.Length;
			for (int i = 0; i < dwTriCount; i++)
			{
				if (triangles[i].IsPointInside(x, y))
					return i;
			}

			return -1;
		}

		internal static bool CheckIfPointIsInsideRotatedRect(PointFloat point, PointFloat textLocation, PointFloat textAnchor, SizeFloat size, double angle)
		{
			float x1, x2, y1, y2;
			// Corners are relative to the anchor, e.g. size 100x20 with anchor (0.5,1) spans x
			// -50..50 and y -20..0 before rotation.
			x1 = -size.Width * textAnchor.X;
			x2 = x1 + size.Width;
			y1 = -size.Height * textAnchor.Y;
			y2 = y1 + size.Height;
			Matrix mat;
			if (angle == 0.0)
				mat = Matrix.Translation(textLocation.X, textLocation.Y, 0f);
			else
				mat = Matrix.RotationZ((float)MathRoutines.DegreesAsRadians(angle)) * Matrix.Translation(textLocation.X, textLocation.Y, 0f);// matrix multiplication order is important !
			// translation must happent after rotation.
			Vector3 p1, p2, p3, p4;
			p1 = new Vector3(x1, y1, 0); p2 = new Vector3(x2, y1, 0); p3 = new Vector3(x1, y2, 0); p4 = new Vector3(x2, y2, 0);
			p1 = Vector3.TransformCoordinate(p1, ref mat);
			p2 = Vector3.TransformCoordinate(p2, ref mat);
			p3 = Vector3.TransformCoordinate(p3, ref mat);
			p4 = Vector3.TransformCoordinate(p4, ref mat);

			// The two triangles share the diagonal p2-p3 and together cover the rectangle.
			Triangle2D[] trias = new Triangle2D[2];
			trias[0].X1 = p1.X;
			trias[0].Y1 = p1.Y;
			trias[0].X2 = p2.X;
			trias[0].Y2 = p2.Y;
			trias[0].X3 = p3.X;
			trias[0].Y3 = p3.Y;
			trias[1].X1 = p3.X;
			trias[1].Y1 = p3.Y;
			trias[1].X2 = p2.X;
			trias[1].Y2 = p2.Y;
			trias[1].X3 = p4.X;
			trias[1].Y3 = p4.Y;
			return CheckIfPointIsInsideTriangles(trias, new Vector3(point.X, point.Y, 0)) >= 0;
		}
		/// <summary>
		/// Splits a polyline into independent segments by repeating every inner vertex, e.g.
		/// [A,B,C] becomes [A,B,B,C]. Null gives null, empty gives empty, and a single point is
		/// copied alone.
		/// </summary>
		internal static PointFloat[] SeparatePolylineSegmentCoordinates(PointFloat[] coords)
		{
			if (coords == null)
				return null;
			int count = coords.Length;
			if (count == 0)
				return new PointFloat[0];
			else if (count == 1)
				return new PointFloat[] { coords[0] };
			int segs = count - 1;
			int seg_vc = segs * 2;
			PointFloat[] p3_new = new PointFloat[seg_vc];
			for (int i = 0; i < segs; i++)
			{
				p3_new[i * 2] = coords[i];
				p3_new[i * 2 + 1] = coords[i + 1];
			}
			return p3_new;
		}
		/// <summary>
		/// Returns null for null input; otherwise each X and Y is copied in order.
		/// </summary>
		internal static PointDouble2D[] ConvertContourPointXYToPointDouble2D(ContourPointXY[] points)
		{
			if (points == null)
				return null;
			int count = points.Length;
			PointDouble2D[] arr = new PointDouble2D[count];
			for (int i = 0; i < count; ++i)
			{
				arr[i] = new PointDouble2D(points[i].X, points[i].Y);
			}
			return arr;
		}
		/// <summary>
		/// Applies the same pairing as SeparatePolylineSegmentCoordinates, so the colours stay
		/// aligned with the split vertices: [c0,c1,c2] becomes [c0,c1,c1,c2].
		/// </summary>
		internal static int[] SeparatePolylineSegmentColors(int[] colors)
		{
			if (colors == null)
				return null;
			int count = colors.Length;
			if (count == 0)
				return new int[0];
			else if (count == 1)
				return new int[] { colors[0] };
			int segs = count - 1;
			int seg_vc = segs * 2;
			int[] c3_new = new int[seg_vc];
			for (int i = 0; i < segs; i++)
			{
				c3_new[i * 2] = colors[i];
				c3_new[i * 2 + 1] = colors[i + 1];
			}
			return c3_new;
		}
	}
}
