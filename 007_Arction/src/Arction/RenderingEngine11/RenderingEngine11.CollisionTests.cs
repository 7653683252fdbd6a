using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System;
using System.Threading.Tasks;

namespace Arction.RenderingEngine11
{
	public partial class RenderingEngine11 : RenderingEngineBase, Arction.RenderingDefinitions.IDebugRE
	{
		/// <summary>
		/// Builds the fill vertices of a quad around the start position.
		/// </summary>
		private tgkxs[] GetFillVertices(PointFloat startPosition, Shape shape, TextureUVBase textureUV, bool isBorder, float borderThickness, float penOffsetX, float penOffsetZ, float positiveOrNegativeSide, SharpDX.Vector2[] m_vertexForFillArray, int indexForPositiveDirection, int indexForNegativeDirection, GradientFillPoint addOrSubstractGradientStep, Direction direction)
		{
			// Both indices start as the caller's pair; line 25 may collapse them into one before
			// the corner colors are picked.
			int iIndexInTextureArrayPrimary1 = indexForPositiveDirection;
			int iIndexInTextureArrayPrimary2 = indexForNegativeDirection;
			int defaultNumberOfTrianglesForFill = 4;
			tgkxs[] vertexData = null;
			if ((addOrSubstractGradientStep == GradientFillPoint.GradientSecond && direction == Direction.Down) || addOrSubstractGradientStep == GradientFillPoint.SolidColor)
			{
				// For the second gradient step going down, or for a solid color, both sides take
				// the positive-direction index, so every corner of the quad gets the same value.
				iIndexInTextureArrayPrimary2 = iIndexInTextureArrayPrimary1;
			}
			// This path draws one quad of two triangles. It is used for the second gradient step,
			// for solid colors, or when both indices are already equal. Any other case builds the
			// four-triangle fan in the else branch.
			if (addOrSubstractGradientStep == GradientFillPoint.GradientSecond || addOrSubstractGradientStep == GradientFillPoint.SolidColor || indexForPositiveDirection == indexForNegativeDirection)
			{
				// These defaults give a front/back layout: corners 0 and 3 take the first index,
				// corners 1 and 2 the second. Each direction below rearranges them so the gradient
				// runs along that direction.
				int colorCorner3 = iIndexInTextureArrayPrimary1;
				int colorCorner2 = iIndexInTextureArrayPrimary2;
				int colorCorner0 = iIndexInTextureArrayPrimary1;
				int colorCorner1 = iIndexInTextureArrayPrimary2;
				if (direction == Direction.Front || direction == Direction.Back)
				{
					colorCorner3 = iIndexInTextureArrayPrimary1;
					colorCorner2 = iIndexInTextureArrayPrimary2;
					colorCorner0 = iIndexInTextureArrayPrimary1;
					colorCorner1 = iIndexInTextureArrayPrimary2;
				}
				else if (direction == Direction.Left)
				{
					// Left mirrors front/back: corners 0 and 3 take the second index, corners 1
					// and 2 the first.
					colorCorner3 = iIndexInTextureArrayPrimary2;
					colorCorner2 = iIndexInTextureArrayPrimary1;
					colorCorner0 = iIndexInTextureArrayPrimary2;
					colorCorner1 = iIndexInTextureArrayPrimary1;
				}
				else if (direction == Direction.Up || direction == Direction.None)
				{
					// Up and None split the quad the other way: corners 2 and 3 take the first
					// index, corners 0 and 1 the second.
					colorCorner3 = iIndexInTextureArrayPrimary1;
					colorCorner2 = iIndexInTextureArrayPrimary1;
					colorCorner0 = iIndexInTextureArrayPrimary2;
					colorCorner1 = iIndexInTextureArrayPrimary2;
				}
				else if (direction == Direction.Right)
				{
					// Right is the reverse of Up: corners 2 and 3 take the second index, corners 0
					// and 1 the first.
					colorCorner3 = iIndexInTextureArrayPrimary2;
					colorCorner2 = iIndexInTextureArrayPrimary2;
					colorCorner0 = iIndexInTextureArrayPrimary1;
					colorCorner1 = iIndexInTextureArrayPrimary1;
				}

				// The quad is drawn as two triangles: corners 3-0-2 and 0-1-2.
				int trianglesInQuad = 2;
				int verticesPerTriangle = 3;
				// 2 triangles × 3 vertices = 6 vertices. m_vertexForFillArray must hold at least
				// corners 0 to 3, given relative to startPosition.
				vertexData = new tgkxs[trianglesInQuad * verticesPerTriangle];
				int dataPointer = 0;

				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[3].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[3].Y;
				vertexData[dataPointer].ilawl = colorCorner3;
				dataPointer++;

				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[0].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[0].Y;
				vertexData[dataPointer].ilawl = colorCorner0;
				dataPointer++;

				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[2].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[2].Y;
				vertexData[dataPointer].ilawl = colorCorner2;
				dataPointer++;

				// Corners 0 and 2 are repeated, so the two triangles share the diagonal from
				// corner 0 to corner 2.
				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[0].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[0].Y;
				vertexData[dataPointer].ilawl = colorCorner0;
				dataPointer++;

				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[1].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[1].Y;
				vertexData[dataPointer].ilawl = colorCorner1;
				dataPointer++;

				vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[2].X;
				vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[2].Y;
				vertexData[dataPointer].ilawl = colorCorner2;
				dataPointer++;
			}
			else
			{
				int iTempType1 = indexForPositiveDirection;
				int iTempType2 = indexForNegativeDirection;
				// This is a fan of 4 triangles around startPosition, so 4 × 3 = 12 vertices.
				// m_vertexForFillArray again needs at least 4 corners.
				vertexData = new tgkxs[defaultNumberOfTrianglesForFill * 3];
				int dataPointer = 0;

				for (int i = 0; i < defaultNumberOfTrianglesForFill; i++)
				{
					// The fan center takes the positive-direction index and the rim corners take
					// the negative one, so the color blends from the center outwards.
					vertexData[dataPointer].ilawj = startPosition.X;
					vertexData[dataPointer].ilawk = startPosition.Y;
					vertexData[dataPointer].ilawl = iTempType1;
					dataPointer++;

					vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[i].X;
					vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[i].Y;
					vertexData[dataPointer].ilawl = iTempType2;
					dataPointer++;

					int j = i + 1;
					// The last triangle wraps back to corner 0 to close the fan. Without this wrap
					// it would read corner 4, which the four-corner layout does not have.
					if (i == defaultNumberOfTrianglesForFill - 1)
					{
						j = 0;
					}
					vertexData[dataPointer].ilawj = startPosition.X + m_vertexForFillArray[j].X;
					vertexData[dataPointer].ilawk = startPosition.Y + m_vertexForFillArray[j].Y;
					vertexData[dataPointer].ilawl = iTempType2;
					dataPointer++;
				}
			}
			return vertexData;
		}

		#region Test selection

		/// <summary>
		/// Tests whether the point hits any segment of the line, optionally repeated at each offset point.
		/// </summary>
		/// <returns>true if hit, false if not.</returns>
		private bool HitTestPatternLine(tgkxv[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints, float x, float y, bool isClosedLoop)
		{
			// Fewer than two vertices form no segment, so the result is false.
			if (vertexes != null && vertexes.Length > 1)
			{
				int count;
				int step = 2;

				if (isClosedLoop)
				{
					// In a closed loop the vertices are read as separate pairs (0-1, 2-3, …).
					// Rounding the count down to even drops an odd last vertex. Example: with 5
					// vertices, count is 4 and the tested segments are 0-1 and 2-3.
					count = vertexes.Length / 2;
					count *= 2;
					step = 2;
				}
				else
				{
					// An open line is a polyline, so each vertex is joined to the next. Example:
					// with 5 vertices, count is 4 and the tested segments are 0-1, 1-2, 2-3 and
					// 3-4.
					count = vertexes.Length - 1;
					step = 1;
				}
				// This is the half width of the hit band. CheckCollisionPointToLine adds the
				// thickness of 1 to it, so the band is ±1.5 across the segment.
				float limit = 0.5f;
				SharpDX.Vector2 pointA;
				SharpDX.Vector2 pointB;
				SharpDX.Vector2 testPoint;
				if (offsetPoints == null || offsetPoints.Length == 0)
				{
					for (int i = 0; i < count; i += step)
					{
						pointA.X = vertexes[i].lnrwi;
						pointA.Y = vertexes[i].lnrwj;
						pointB.X = vertexes[i + 1].lnrwi;
						pointB.Y = vertexes[i + 1].lnrwj;
						// The test point is reset on every pass because CheckCollisionPointToLine
						// overwrites pointB and testPoint through ref.
						testPoint.X = x;
						testPoint.Y = y;
						if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
							return true;
					}
				}
				else
				{
					// The whole line is tested once at each offset. The method returns on the
					// first hit, so no further offsets are tested after that.
					for (int j = 0; j < offsetPoints.Length; j++)
					{
						Arction.RenderingDefinitions.PointFloat offset = offsetPoints[j];
						for (int i = 0; i < count; i += step)
						{
							pointA.X = vertexes[i].lnrwi + offset.X;
							pointA.Y = vertexes[i].lnrwj + offset.Y;
							pointB.X = vertexes[i + 1].lnrwi + offset.X;
							pointB.Y = vertexes[i + 1].lnrwj + offset.Y;
							testPoint.X = x;
							testPoint.Y = y;
							if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tests whether the point hits any segment of the line, optionally repeated at each offset point.
		/// </summary>
		/// <returns>true if hit, false if not.</returns>
		private bool HitTestPatternLine(tgkxs[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints, float x, float y, bool isClosedLoop)
		{
			if (vertexes != null && vertexes.Length > 1)
			{
				int count;
				int step = 2;

				if (isClosedLoop)
				{
					// Closed loops are read as vertex pairs with step 2, so the pair i, i+1 must
					// exist for each even i below count.
					count = vertexes.Length - 1;
					step = 2;
				}
				else
				{
					count = vertexes.Length - 1;
					// With three vertices or fewer, the step stays 2. For three vertices only
					// segment 0-1 is tested. Longer lines are walked as polylines.
					if (2 < count) { step = 1; }
				}
				float limit = 0.5f;
				SharpDX.Vector2 pointA;
				SharpDX.Vector2 pointB;
				SharpDX.Vector2 testPoint;
				if (offsetPoints == null || offsetPoints.Length == 0)
				{
					for (int i = 0; i < count; i += step)
					{
						pointA.X = vertexes[i].ilawj;
						pointA.Y = vertexes[i].ilawk;
						pointB.X = vertexes[i + 1].ilawj;
						pointB.Y = vertexes[i + 1].ilawk;
						// Reset for the same reason as the other overload: the collision check
						// moves testPoint and pointB.
						testPoint.X = x;
						testPoint.Y = y;
						if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
							return true;
					}
				}
				else
				{
					for (int j = 0; j < offsetPoints.Length; j++)
					{
						Arction.RenderingDefinitions.PointFloat offset = offsetPoints[j];
						for (int i = 0; i < count; i += step)
						{
							pointA.X = vertexes[i].ilawj + offset.X;
							pointA.Y = vertexes[i].ilawk + offset.Y;
							pointB.X = vertexes[i + 1].ilawj + offset.X;
							pointB.Y = vertexes[i + 1].ilawk + offset.Y;
							testPoint.X = x;
							testPoint.Y = y;
							if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tests whether the point hits any segment of the line, optionally repeated at each offset point.
		/// </summary>
		/// <returns>true if hit, false if not.</returns>
		private bool HitTestPatternLine(tgkxt[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints, float x, float y, bool isClosedLoop)
		{
			if (vertexes != null && vertexes.Length > 1)
			{
				int count;
				int step = 2;

				if (isClosedLoop)
				{
					count = vertexes.Length - 1;
					step = 2;
				}
				else
				{
					count = vertexes.Length - 1;
					// This uses the same step rule as the tgkxs overload. Both read the vertex
					// positions as segment end points.
					if (2 < count) { step = 1; }
				}

				float limit = 0.5f;

				SharpDX.Vector2 pointA;
				SharpDX.Vector2 pointB;
				SharpDX.Vector2 testPoint;

				if (offsetPoints == null || offsetPoints.Length == 0)
				{
					for (int i = 0; i < count; i += step)
					{
						pointA.X = vertexes[i].gbmhd.X;
						pointA.Y = vertexes[i].gbmhd.Y;
						pointB.X = vertexes[i + 1].gbmhd.X;
						pointB.Y = vertexes[i + 1].gbmhd.Y;
						testPoint.X = x;
						testPoint.Y = y;
						if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
							return true;
					}
				}
				else
				{
					for (int j = 0; j < offsetPoints.Length; j++)
					{
						Arction.RenderingDefinitions.PointFloat offset = offsetPoints[j];
						for (int i = 0; i < count; i += step)
						{
							pointA.X = vertexes[i].gbmhd.X + offset.X;
							pointA.Y = vertexes[i].gbmhd.Y + offset.Y;
							pointB.X = vertexes[i + 1].gbmhd.X + offset.X;
							pointB.Y = vertexes[i + 1].gbmhd.Y + offset.Y;
							testPoint.X = x;
							testPoint.Y = y;
							if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
								return true;
						}
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Checks whether the test point lies within the band around the segment from pointA to pointB.
		/// </summary>
		/// <param name="linethickness">Extra tolerance added around the segment.</param>
		/// <param name="pointA">Start of the segment.</param>
		/// <param name="pointB">End of the segment; moved relative to pointA.</param>
		/// <param name="testPoint">Tested point; moved relative to pointA.</param>
		/// <param name="limitFloat">Half width of the band.</param>
		private static bool CheckCollisionPointToLine(float linethickness, ref SharpDX.Vector2 pointA, ref SharpDX.Vector2 pointB, ref SharpDX.Vector2 testPoint, float limitFloat)
		{
			// The angle is taken before pointB is moved, because it needs both original end
			// points.
			float angle = -RenderingEngineBase.CalcAngleOfLineVectorFloat(pointA.X, pointA.Y, pointB.X, pointB.Y);
			// From here on, pointB and testPoint are relative to pointA and changed in the
			// caller's variables. Callers must reload them before the next call.
			pointB.X = pointB.X - pointA.X;
			pointB.Y = pointB.Y - pointA.Y;
			testPoint.X = testPoint.X - pointA.X;
			testPoint.Y = testPoint.Y - pointA.Y;

			float rightAngleAcosAngle = (float)Math.Cos(angle);
			float rightAngleAsinAngle = (float)Math.Sin(angle);
			// This rotates the test point into the segment's frame, with the segment along +X from
			// the origin. Example: for A(0,0), B(10,0) and test point (5,1), the rotated point is
			// (5,1). That lies inside X -1..11 and Y -1.5..1.5 with a thickness of 1 and a limit
			// of 0.5, so it is a hit.
			float rotatedX = testPoint.X * rightAngleAcosAngle - testPoint.Y * rightAngleAsinAngle;
			float rotatedY = testPoint.X * rightAngleAsinAngle + testPoint.Y * rightAngleAcosAngle;

			// Along the segment, the band reaches linethickness beyond each end. Across the
			// segment, it reaches limitFloat plus linethickness on each side.
			if ((rotatedX >= -linethickness && rotatedX <= pointB.Length() + linethickness) && (rotatedY >= -limitFloat - linethickness && rotatedY <= limitFloat + linethickness))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Tests the point against the edge between the second and third vertex of each four-vertex group.
		/// </summary>
		/// <returns>true if hit, false if not.</returns>
		private static bool CheckCollisionPointToPlain(tgkxs[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints, float x, float y, float limit)
		{
			bool isCollision = false;
			if (vertexes != null && vertexes.Length >= 3)
			{
				int triangleLastPointArrayIndex = 4;
				// The vertices are read in groups of four. A length that is not a multiple of 4
				// gives false without testing.
				if (vertexes.Length % triangleLastPointArrayIndex != 0)
				{
					return isCollision;
				}

				SharpDX.Vector2 pointA;
				SharpDX.Vector2 pointB;
				SharpDX.Vector2 testPoint;

				// Only the edge from the second to the third vertex of each group is tested.
				// Example: with 8 vertices, edges 1-2 and 5-6 are tested.
				for (int i = 1; i < vertexes.Length; i += triangleLastPointArrayIndex)
				{
					pointA.X = vertexes[i].ilawj;
					pointA.Y = vertexes[i].ilawk;
					pointB.X = vertexes[i + 1].ilawj;
					pointB.Y = vertexes[i + 1].ilawk;
					testPoint.X = x;
					testPoint.Y = y;
					if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
						return true;
				}
			}
			return isCollision;
		}

		/// <summary>
		/// Tests the point against the edge between the second and third vertex of each four-vertex group.
		/// </summary>
		/// <returns>true if hit, false if not.</returns>
		private static bool CheckCollisionPointToPlain(tgkxt[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints, float x, float y, float limit)
		{
			bool isCollision = false;
			if (vertexes != null && vertexes.Length >= 3)
			{
				int triangleLastPointArrayIndex = 4;
				// This uses the same rule of four-vertex groups as the tgkxs overload.
				if (vertexes.Length % triangleLastPointArrayIndex != 0)
				{
					return isCollision;
				}

				SharpDX.Vector2 pointA;
				SharpDX.Vector2 pointB;
				SharpDX.Vector2 testPoint;

				for (int i = 1; i < vertexes.Length; i += triangleLastPointArrayIndex)
				{
					pointA.X = vertexes[i].gbmhd.X;
					pointA.Y = vertexes[i].gbmhd.Y;
					pointB.X = vertexes[i + 1].gbmhd.X;
					pointB.Y = vertexes[i + 1].gbmhd.Y;
					testPoint.X = x;
					testPoint.Y = y;
					if (CheckCollisionPointToLine(1f, ref pointA, ref pointB, ref testPoint, limit))
						return true;
				}
			}
			return isCollision;
		}

		#endregion Test selection

		/// <summary>
		/// Tests whether any corner of the square around the point lies inside a triangle of the surface.
		/// </summary>
		/// <param name="x">X of the tested point.</param>
		/// <param name="y">Y of the tested point.</param>
		/// <param name="radius">Half size of the tested square.</param>
		/// <param name="vertexes">Triangle list of the surface.</param>
		/// <param name="offsetPoints">Optional offsets at which the surface is repeated.</param>
		private static bool CheckCollisionPointToSurface(float x, float y, float radius, tgkxv[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints)
		{
			RenderingEngine11.fjtqi hitState = new RenderingEngine11.fjtqi();
			hitState.ermvr = offsetPoints;
			hitState.ermvs = vertexes;
			hitState.ermvx = false;
			// The four corners of a square of side 2 × radius around (x, y) are stored. The
			// surface is hit if any corner falls inside a triangle.
			hitState.ermvt = new SharpDX.Vector3(x - radius, y - radius, 0);
			hitState.ermvu = new SharpDX.Vector3(x + radius, y - radius, 0);
			hitState.ermvv = new SharpDX.Vector3(x + radius, y + radius, 0);
			hitState.ermvw = new SharpDX.Vector3(x - radius, y + radius, 0);
			hitState.ermvy = hitState.ermvs.Length;

			if (hitState.ermvr == null || hitState.ermvr.Length == 0)
			{
				SharpDX.Vector3 pointA; pointA.Z = 0;
				SharpDX.Vector3 pointB; pointB.Z = 0;
				SharpDX.Vector3 pointC; pointC.Z = 0;
				// The vertices are read as a plain triangle list, so the length should be a
				// multiple of 3.
				for (int i = 0; i < hitState.ermvy; i += 3)
				{
					pointA.X = hitState.ermvs[i].lnrwi;
					pointA.Y = hitState.ermvs[i].lnrwj;
					pointB.X = hitState.ermvs[i + 1].lnrwi;
					pointB.Y = hitState.ermvs[i + 1].lnrwj;
					pointC.X = hitState.ermvs[i + 2].lnrwi;
					pointC.Y = hitState.ermvs[i + 2].lnrwj;

					if (RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.ermvt)
						|| RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.ermvu)
						|| RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.ermvv)
						|| RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.ermvw))
					{
						return true;
					}
				}
			}
			else
			{
				// With offsets, the work runs per offset in parallel. The delegate records a hit
				// in the shared flag, which is returned below.
				Parallel.For(0, hitState.ermvr.Length, tgkwm.jnhbt, hitState.qnsfd);
			}

			return hitState.ermvx;
		}

		/// <summary>
		/// Tests whether the point lies inside a triangle of the surface.
		/// </summary>
		/// <param name="x">X of the tested point.</param>
		/// <param name="y">Y of the tested point.</param>
		/// <param name="radius">Tolerance of the test.</param>
		/// <param name="vertexes">Triangle list of the surface.</param>
		/// <param name="offsetPoints">Optional offsets at which the surface is repeated.</param>
		private bool CheckCollisionPointToSurface(float x, float y, float radius, tgkxs[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints)
		{
			RenderingEngine11.fjtqj hitState = new RenderingEngine11.fjtqj();
			hitState.pukpc = vertexes;
			hitState.pukpe = radius;
			hitState.pukpg = offsetPoints;
			hitState.pukpf = false;
			new SharpDX.Vector3(x - hitState.pukpe, y - hitState.pukpe, 0);
			new SharpDX.Vector3(x + hitState.pukpe, y - hitState.pukpe, 0);
			new SharpDX.Vector3(x + hitState.pukpe, y + hitState.pukpe, 0);
			new SharpDX.Vector3(x - hitState.pukpe, y + hitState.pukpe, 0);
			// This overload tests only the center point, passing radius to the triangle test as
			// the tolerance.
			hitState.pukpd = new SharpDX.Vector3(x, y, 0);
			hitState.pukph = hitState.pukpc.Length;

			if (hitState.pukpg == null || hitState.pukpg.Length == 0)
			{
				// Above 100000 vertices the triangles are split across threads. Smaller lists run
				// sequentially and can return on the first hit.
				if (hitState.pukph > 100000)
					Parallel.For(0, hitState.pukph / 3, tgkwm.jnhbt, hitState.mnopm);
				else
				{
					for (int i = 0; i < hitState.pukph; i += 3)
					{
						SharpDX.Vector3 pointA; pointA.Z = 0;
						SharpDX.Vector3 pointB; pointB.Z = 0;
						SharpDX.Vector3 pointC; pointC.Z = 0;
						pointA.X = hitState.pukpc[i].ilawj;
						pointA.Y = hitState.pukpc[i].ilawk;
						pointB.X = hitState.pukpc[i + 1].ilawj;
						pointB.Y = hitState.pukpc[i + 1].ilawk;
						pointC.X = hitState.pukpc[i + 2].ilawj;
						pointC.Y = hitState.pukpc[i + 2].ilawk;

						if (RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.pukpd, hitState.pukpe))
						{
							return true;
						}
					}
				}
			}
			else
			{
				// With more than 2000 offsets, the offsets are tested in parallel. Otherwise each
				// offset is walked in order with an early return.
				if (hitState.pukpg.Length > 2000)
					Parallel.For(0, hitState.pukpg.Length, tgkwm.jnhbt, hitState.mnopn);
				else
				{
					for (int j = 0; j < hitState.pukpg.Length; j++)
					{
						PointFloat offset = hitState.pukpg[j];
						for (int i = 0; i < hitState.pukph; i += 3)
						{
							SharpDX.Vector3 pointA; pointA.Z = 0;
							SharpDX.Vector3 pointB; pointB.Z = 0;
							SharpDX.Vector3 pointC; pointC.Z = 0;
							pointA.X = hitState.pukpc[i].ilawj + offset.X;
							pointA.Y = hitState.pukpc[i].ilawk + offset.Y;
							pointB.X = hitState.pukpc[i + 1].ilawj + offset.X;
							pointB.Y = hitState.pukpc[i + 1].ilawk + offset.Y;
							pointC.X = hitState.pukpc[i + 2].ilawj + offset.X;
							pointC.Y = hitState.pukpc[i + 2].ilawk + offset.Y;

							if (RenderingEngineBase.CheckIfPointIsInsideTriangle(pointA, pointB, pointC, hitState.pukpd, hitState.pukpe))
							{
								return true;
							}
						}
					}
				}
			}

			// The flag is only set by the parallel delegates. The sequential paths return true
			// directly and fall through to false.
			return hitState.pukpf;
		}

		/// <summary>
		/// Tests whether any corner of the square around the point lies inside a triangle of the surface.
		/// </summary>
		/// <param name="x">X of the tested point.</param>
		/// <param name="y">Y of the tested point.</param>
		/// <param name="radius">Half size of the tested square.</param>
		/// <param name="vertexes">Triangle list of the surface.</param>
		/// <param name="offsetPoints">Optional offsets at which the surface is repeated.</param>
		private bool CheckCollisionPointToSurface(float x, float y, float radius, tgkxt[] vertexes, Arction.RenderingDefinitions.PointFloat[] offsetPoints)
		{
			RenderingEngine11.fjtqk hitState = new RenderingEngine11.fjtqk();
			hitState.sxdby = vertexes;
			hitState.sxdce = offsetPoints;
			hitState.sxdcd = false;
			hitState.sxdbz = new SharpDX.Vector3(x - radius, y - radius, 0);
			hitState.sxdca = new SharpDX.Vector3(x + radius, y - radius, 0);
			hitState.sxdcb = new SharpDX.Vector3(x + radius, y + radius, 0);
			hitState.sxdcc = new SharpDX.Vector3(x - radius, y + radius, 0);

			hitState.sxdcf = hitState.sxdby.Length;
			// Both cases run in parallel: per triangle (length / 3) without offsets, or per offset
			// otherwise. The result comes only from the shared flag.
			if (hitState.sxdce == null || hitState.sxdce.Length == 0)
				Parallel.For(0, hitState.sxdcf / 3, tgkwm.jnhbt, hitState.epogv);
			else
				Parallel.For(0, hitState.sxdce.Length, tgkwm.jnhbt, hitState.epogw);
			return hitState.sxdcd;
		}

		/// <summary>
		/// Reads the texture of the given bitmap into antialiased bitmap data.
		/// </summary>
		/// <param name="bitmap">Bitmap holding the texture.</param>
		/// <param name="antialiasOptions">Antialiasing applied to the data.</param>
		internal Arction.RenderingDefinitions.IBitmapData BitmapToPointsDirectly2(tgkya bitmap, Arction.RenderingDefinitions.BitmapAntialiasOptions antialiasOptions)
		{
			return this.BitmapToPointsDirectly2(bitmap.wfavo, antialiasOptions);
		}

		/// <summary>
		/// Reads the texture into antialiased bitmap data.
		/// </summary>
		/// <param name="source">Source texture.</param>
		/// <param name="antialiasOptions">Antialiasing applied to the data.</param>
		internal Arction.RenderingDefinitions.IBitmapData BitmapToPointsDirectly2(SharpDX.Direct3D11.Texture2D source, Arction.RenderingDefinitions.BitmapAntialiasOptions antialiasOptions)
		{
			// A missing source or a missing kmkbn gives null rather than bitmap data.
			if (source == null || this.kmkbn == null)
			{
				return null;
			}

			// The texture returned by drhkc is disposed when the method leaves.
			// AntiAliasBitmapData must therefore finish reading it inside this block.
			using (SharpDX.Direct3D11.Texture2D src = drhkc(source))
			{
				source = null;
				return RenderingEngineBase.AntiAliasBitmapData(new tgkwo(src, this.kmkbn), antialiasOptions);
			}
		}

		/// <summary>
		/// Negates the given component of every vertex.
		/// </summary>
		/// <param name="vertices">Vertices to change.</param>
		private void InvertV(ref tgkxq[] vertices)
		{
			// The length is read once. Every vertex has this component multiplied by -1, so a
			// second call restores the original values.
			for (int i = 0, count = vertices.Length; i < count; i++)
			{
				vertices[i].iidqt *= -1;
			}
		}

		/// <summary>
		/// Negates the given component of every vertex.
		/// </summary>
		/// <param name="vertices">Vertices to change.</param>
		private void InvertV(ref tgkxw[] vertices)
		{
			for (int i = 0, count = vertices.Length; i < count; i++)
			{
				vertices[i].hwoii *= -1;
			}
		}


		/// <summary>
		/// Transforms the vertex positions, and normals where present, of the mesh.
		/// </summary>
		/// <param name="mesh">Mesh to transform.</param>
		/// <param name="world">World matrix, also applied to the normals.</param>
		/// <param name="view">Matrix applied to the positions after the world matrix.</param>
		private void TransformSome(ref tgkww mesh, ref SharpDX.Matrix world, ref SharpDX.Matrix view)
		{
			// A null mesh is left as it is.
			if (mesh == null)
			{
				return;
			}

			// With SharpDX row vectors, this applies world first and then view to each position.
			SharpDX.Matrix matr_XwT = world * view;

			// Only the first non-empty vertex array is transformed. The others are left untouched
			// even when they hold data.
			if (mesh.xaacg != null && mesh.xaacg.Length >= 1)
			{
				for (int k = 0; k < mesh.xaacg.Length; k++)
				{
					SharpDX.Vector4 v = SharpDX.Vector3.Transform(mesh.xaacg[k].iidqs, matr_XwT);
					mesh.xaacg[k].iidqs = new SharpDX.Vector3(v.X, v.Y, v.Z);
					// Normals get the world matrix only, without view. They are normalized again
					// so that scaling in world does not change their length.
					SharpDX.Vector3 n = SharpDX.Vector3.TransformNormal(mesh.xaacg[k].iidqt, world);
					mesh.xaacg[k].iidqt = SharpDX.Vector3.Normalize(n);
				}
			}
			else if (mesh.xaach != null && mesh.xaach.Length >= 1)
			{
				for (int k = 0; k < mesh.xaach.Length; k++)
				{
					SharpDX.Vector4 v = SharpDX.Vector3.Transform(mesh.xaach[k].hppay, matr_XwT);
					mesh.xaach[k].hppay = new SharpDX.Vector3(v.X, v.Y, v.Z);
					SharpDX.Vector3 n = SharpDX.Vector3.TransformNormal(mesh.xaach[k].hppaz, world);
					mesh.xaach[k].hppaz = SharpDX.Vector3.Normalize(n);
				}
			}
			else if (mesh.xaaci != null && mesh.xaaci.Length >= 1)
			{
				// These vertices have no normal, so only the position is transformed.
				for (int k = 0; k < mesh.xaaci.Length; k++)
				{
					SharpDX.Vector4 v = SharpDX.Vector3.Transform(mesh.xaaci[k].Position, matr_XwT);
					mesh.xaaci[k].Position = new SharpDX.Vector3(v.X, v.Y, v.Z);
				}
			}
		}

		/// <summary>
		/// Recalculates the normals of a triangle or quad list.
		/// </summary>
		/// <param name="norms">Vertices whose normals are recalculated.</param>
		/// <param name="invert">Should the normals point the other way?</param>
		/// <param name="isTriangle">Are the faces triangles rather than quads?</param>
		internal static void ReCalcNormals(tgkxw[] norms, bool invert, bool isTriangle)
		{
			RenderingEngine11.fjtqm normalState = new RenderingEngine11.fjtqm();
			normalState.ygluc = isTriangle;
			normalState.yglud = norms;

			int count = normalState.yglud.Length;
			int vertsPerFace = 0;
			if (normalState.ygluc)
			{
				// This holds the number of faces, not vertices per face. Example: 9 vertices as
				// triangles give 3 faces, and 10 vertices as quads give 2. Leftover vertices are
				// not processed.
				vertsPerFace = count / 3;
			}
			else
			{
				vertsPerFace = count / 4;
			}

			// The sign flips every recalculated normal when invert is set.
			normalState.yglue = (invert) ? -1.0f : 1.0f;

			Parallel.For(0, vertsPerFace, tgkwm.jnhbt, normalState.wmfqb);
		}

		/// <summary>
		/// Fills the triangle vertexes from the coordinates and colors, swapping the last two corners of each triangle unless rightToLeft is set.
		/// </summary>
		/// <param name="vertexes">Target vertexes; reallocated if the size does not match.</param>
		/// <param name="datagridCoordinateData">Triangle corner coordinates.</param>
		/// <param name="colors">Triangle corner colors.</param>
		/// <param name="rightToLeft">Keeps the corner order when set.</param>
		private static void MakeTriangleVertexesObsoltePublicBunchOfNulls(ref tgkxs[] vertexes, Arction.RenderingDefinitions.PointFloat[] datagridCoordinateData, Arction.RenderingDefinitions.ColorRD[] colors, bool rightToLeft)
		{
			// The output is sized to the coordinate count. colors must be at least as long, since
			// they are indexed in step with the coordinates.
			int vertsPerFace = datagridCoordinateData.Length;

			// An array of the right size is reused. Entries past the last whole triangle keep
			// their old values.
			if (vertexes == null || vertexes.Length != vertsPerFace)
			{
				vertexes = new tgkxs[vertsPerFace];
			}

			if (rightToLeft)
			{
				for (int i = 0; i < vertsPerFace / 3; i++)
				{
					vertexes[i * 3].ilawj = datagridCoordinateData[i * 3].X;
					vertexes[i * 3].ilawk = datagridCoordinateData[i * 3].Y;
					vertexes[i * 3].ilawl = colors[i * 3].Color;

					vertexes[i * 3 + 1].ilawj = datagridCoordinateData[i * 3 + 1].X;
					vertexes[i * 3 + 1].ilawk = datagridCoordinateData[i * 3 + 1].Y;
					vertexes[i * 3 + 1].ilawl = colors[i * 3 + 1].Color;

					vertexes[i * 3 + 2].ilawj = datagridCoordinateData[i * 3 + 2].X;
					vertexes[i * 3 + 2].ilawk = datagridCoordinateData[i * 3 + 2].Y;
					vertexes[i * 3 + 2].ilawl = colors[i * 3 + 2].Color;
				}
				return;
			}
			else
			{
				// Without rightToLeft, corners 1 and 2 of each triangle are swapped, together with
				// their colors. This reverses the winding of the triangle.
				for (int i = 0; i < vertsPerFace / 3; i++)
				{
					vertexes[i * 3].ilawj = datagridCoordinateData[i * 3].X;
					vertexes[i * 3].ilawk = datagridCoordinateData[i * 3].Y;
					vertexes[i * 3].ilawl = colors[i * 3].Color;

					vertexes[i * 3 + 1].ilawj = datagridCoordinateData[i * 3 + 2].X;
					vertexes[i * 3 + 1].ilawk = datagridCoordinateData[i * 3 + 2].Y;
					vertexes[i * 3 + 1].ilawl = colors[i * 3 + 2].Color;

					vertexes[i * 3 + 2].ilawj = datagridCoordinateData[i * 3 + 1].X;
					vertexes[i * 3 + 2].ilawk = datagridCoordinateData[i * 3 + 1].Y;
					vertexes[i * 3 + 2].ilawl = colors[i * 3 + 1].Color;
				}
			}
		}

		/// <summary>
		/// Adds the face normal of each triangle in the range to the normals of its three vertices.
		/// </summary>
		/// <param name="range">Index range of the triangle list and the normal buffer to sum into.</param>
		/// <param name="triangles">Triangle vertex indices.</param>
		/// <param name="vertices">Vertices of the mesh.</param>
		private static void AccumulateFaceNormals<T>(RenderingEngine11.fjtox range, uint[] triangles, T[] vertices) where T : tgkxo
		{
			// Each range covers its own part of the index list and sums into its own normal
			// buffer, so parallel ranges never write to the same array.
			int start = range.lfunn;
			int end = start + range.lfuno;
			SharpDX.Vector3[] normals = range.lfunp;
			for (int t = start; t < end; t += 3)
			{
				uint index0 = triangles[t];
				uint index1 = triangles[t + 1];
				uint index2 = triangles[t + 2];

				SharpDX.Vector3 second = vertices[index1].qfoyr;
				SharpDX.Vector3 first = vertices[index0].qfoyr;
				float fx = second.X - first.X;
				float fy = second.Y - first.Y;
				float fz = second.Z - first.Z;

				SharpDX.Vector3 third = vertices[index2].qfoyr;
				float sx = third.X - first.X;
				float sy = third.Y - first.Y;
				float sz = third.Z - first.Z;

				// A triangle whose edge has a negative infinite Y is skipped, so it adds nothing
				// to its vertices.
				if (fy != float.NegativeInfinity && sy != float.NegativeInfinity)
				{
					float nx = fy * sz - fz * sy;
					float ny = fz * sx - fx * sz;
					float nz = fx * sy - fy * sx;

					// Avoid creating NaN's
					float lengthSquared = nx * nx + ny * ny + nz * nz;
					if (lengthSquared != 0f)
					{
						// The cross product is scaled by -1 / |n|². Its direction flips and its
						// length becomes 1 / |n|. Example: |n| = 4 gives a vector of length 0.25
						// pointing the other way. A degenerate triangle stays zero.
						float k = -1f / lengthSquared;
						nx *= k;
						ny *= k;
						nz *= k;
					}

					// Each vertex shared by several triangles gets their sum. The sums are only
					// direction sums; any normalization is left to a later step.
					normals[index0].X += nx;
					normals[index0].Y += ny;
					normals[index0].Z += nz;
					normals[index1].X += nx;
					normals[index1].Y += ny;
					normals[index1].Z += nz;
					normals[index2].X += nx;
					normals[index2].Y += ny;
					normals[index2].Z += nz;
				}
			}
		}

		/// <summary>
		/// Calculates the normals of an indexed triangle list in parallel.
		/// </summary>
		/// <param name="vertices">Vertices whose normals are calculated.</param>
		/// <param name="triangles">Triangle vertex indices.</param>
		/// <param name="rightToLeft">Should the normals point the other way?</param>
		internal static void CalculateDirectionOfLineVectorForClosedLines<T>(T[] vertices, uint[] triangles, bool rightToLeft) where T : tgkxo, tgkxp
		{
			RenderingEngine11.fjtqo<T> normalState = new RenderingEngine11.fjtqo<T>();
			normalState.hcmpd = triangles;
			normalState.hcmpe = vertices;

			int count = normalState.hcmpe.Length;

			// The work is split by triangle count (indices / 3). Each thread then gets a range of
			// indices 3 × its triangle count long.
			Arction.RenderingEngine.RenderingEngineBase.ArrayProcessThreadInfo[] perThread = Arction.RenderingEngine.RenderingEngineBase.DivideArrayForThreads(normalState.hcmpd.Length / 3, Arction.RenderingEngine.RenderingEngineBase.m_iCoreCount);
			normalState.hcmpf = perThread.Length;

			normalState.hcmpc = new RenderingEngine11.fjtox[normalState.hcmpf];

			int start = perThread.Length > 0 ? perThread[0].StartIndex : 0;

			for (int idx = 0; idx < normalState.hcmpf; ++idx)
			{
				var mo = new RenderingEngine11.fjtox();
				mo.lfunn = start;
				mo.lfuno = perThread[idx].Count * 3;
				// Every range allocates a full-length buffer, one Vector3 per vertex. Memory
				// therefore grows as threads × vertex count.
				mo.lfunp = new SharpDX.Vector3[count];
				normalState.hcmpc[idx] = mo;

				// The ranges follow each other with no gap, starting from the first thread's start
				// index.
				start += mo.lfuno;
			}

			// All ranges finish before the sign is set and the second pass starts, so the
			// per-range sums are complete by then.
			Parallel.For(0, normalState.hcmpf, normalState.pmjxc);

			// This sign must be set before the second pass, which reads it.
			normalState.hcmpg = (rightToLeft) ? -1.0f : 1.0f;
			Parallel.For(0, count, tgkwm.jnhbt, normalState.pmjxd);
		}
		
		private void CalculateDirectionOfLineVectorForClosedLines<T>(T[] vertices, int x, int y, bool rightToLeft) where T : tgkxo, tgkxp
		{
			// The vertices form a grid of x columns by y rows, indexed row * x + column.
			RenderingEngine11.fjtqn<T> gridState = new RenderingEngine11.fjtqn<T>();
			gridState.eknry = vertices;
			float triangleOrientation = (rightToLeft) ? -1.0f : 1.0f;

			for (int row = 0; (row < y); row++)
			{
				int colStart = x - 1;
				float centerX;
				float centerY;
				float centerZ;

				// First column of this row. A neighbour row is used only where it exists, so row 0
				// and the last row each sum one triangle.
				int i = row * x;

				centerX = 0.0f;
				centerY = 0.0f;
				centerZ = 0.0f;

				if (row > 0)
				{
					int idx2 = i - x;
					int idx5 = i + 1;

					drhrb<T>(i, idx2, idx5, ref centerX, ref centerY, ref centerZ, ref gridState);
				}

				if (row < y - 1)
				{
					int idx4 = i + 1;
					int idx6 = i + x;

					drhrb<T>(i, idx4, idx6, ref centerX, ref centerY, ref centerZ, ref gridState);
				}

				float m = (float)Math.Sqrt(centerX * centerX + centerY * centerY + centerZ * centerZ);

				// A zero sum stays zero. Otherwise the normal becomes unit length, times -1 when
				// rightToLeft is set.
				if (m != 0f)
				{
					float n = triangleOrientation / m;
					centerX *= n;
					centerY *= n;
					centerZ *= n;
				}
				gridState.eknry[row * x].whvqb = new SharpDX.Vector3(centerX, centerY, centerZ);

				// Last column of this row: its neighbours are the left column and the rows above
				// and below.
				i = row * x + colStart;
				centerX = 0.0f;
				centerY = 0.0f;
				centerZ = 0.0f;

				if (row > 0)
				{
					int idx1 = i - 1;
					int idx3 = i - x;
					drhrb<T>(i, idx1, idx3, ref centerX, ref centerY, ref centerZ, ref gridState);
				}

				if (row < y - 1)
				{
					int idx2 = i + x;
					int idx4 = i - 1;
					drhrb<T>(i, idx2, idx4, ref centerX, ref centerY, ref centerZ, ref gridState);
				}

				m = (float)Math.Sqrt(centerX * centerX + centerY * centerY + centerZ * centerZ);

				if (m != 0f)
				{
					float n = triangleOrientation / m;
					centerX *= n;
					centerY *= n;
					centerZ *= n;
				}
				gridState.eknry[row * x + colStart].whvqb = new SharpDX.Vector3(centerX, centerY, centerZ);
				// colStart moves one column left, so the third normal of each row is stored at
				// column x - 2.
				colStart--;

				centerX = 0.0f;
				centerY = 0.0f;
				centerZ = 0.0f;

				// Row 0 sums two triangles below, a middle row sums four, and the last row sums
				// two above.
				if (row == 0)
				{
					int idx2 = i + x;
					int idx3 = i - 1;
					drhrb<T>(i, idx2, idx3, ref centerX, ref centerY, ref centerZ, ref gridState);
					idx3 = idx2;
					idx2 = i + 1;
					drhrb<T>(i, idx2, idx3, ref centerX, ref centerY, ref centerZ, ref gridState);
				}
				else if (row < y - 1)
				{
					int idx1 = i - 1;
					int idx2 = i - x;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
					idx1 = i - x;
					idx2 = i + 1;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
					idx1 = i + x;
					idx2 = i - 1;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
					idx1 = i + 1;
					idx2 = i + x;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
				}
				else
				{
					int idx1 = i - 1;
					int idx2 = i - x;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
					idx1 = i - x;
					idx2 = i + 1;
					drhrb<T>(i, idx1, idx2, ref centerX, ref centerY, ref centerZ, ref gridState);
				}

				m = (float)Math.Sqrt(centerX * centerX + centerY * centerY + centerZ * centerZ);

				if (m != 0f)
				{
					float n = triangleOrientation / m;
					centerX *= n;
					centerY *= n;
					centerZ *= n;
				}
				gridState.eknry[row * x + colStart].whvqb = new SharpDX.Vector3(centerX, centerY, centerZ);
			}
		}
	}
}
