/*
 * Static geometry and pixel helpers for the rendering engine, plus builders for cursor outlines.
 * AntiAliasBitmapData shrinks a 4-byte-per-pixel bitmap by an integer factor, giving each output
 * pixel the weighted mean of a square neighbourhood around one source pixel on the sampling grid.
 * Each cursor builder writes into a pair of parallel arrays, where entries 2k and 2k+1 form one
 * line segment and share one visibility flag. Hidden segments keep the outline a continuous path
 * without being drawn. Outlines are drawn in a unit space, scaled by width/2 horizontally, then
 * rotated by the negated angle in degrees. The harmonic builder instead closes a circle polygon
 * through ConvertSectorInformationForLine and appends one radial segment.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.RenderingEngine
{
	/// <summary>
	/// Rendering engine for LightningChart.
	/// </summary>
	public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
	{
		/// <summary>
		/// Anti-aliases bitmap data.
		/// </summary>
		/// <param name="bitmapIn">BitmapData in.</param>
		/// <param name="options">Antialias options to be used.</param>
		/// <returns>Antialiased result in IBitmapData.</returns>
		public static unsafe IBitmapData AntiAliasBitmapData(IBitmapData bitmapIn, BitmapAntialiasOptions options)
		{
			// A null input gives null, but null options return the very same input instance with
			// no new buffer.
			if (bitmapIn == null)
			{
				//return no bitmap
				return null;
			}

			if (options == null)
			{
				//no antialias options so just leave as is
				return bitmapIn;
			}

			// divW weights the centre pixel, div is the integer shrink factor for both axes, and
			// blur is the neighbourhood radius in source pixels.
			var divW = options.ActualPixelWeight;
			var div = options.ResolutionDivider;
			var blur = options.BlurRadius;

			var  av           = 0;
			var  av1          = 0;
			var  av2          = 0;
			var  av3          = 0;
			var  cnt          = 0;

			// Rejecting div <= 0 here keeps the divisions and modulo operations below from
			// dividing by zero.
			if (div <= 0)
			{
				return null;
			}
			
			var bitmapSize = bitmapIn.GetSize();
			var w          = (int) bitmapSize.Width;
			var h          = (int) bitmapSize.Height;
			if (w == 0 || h == 0)
			{
				return null;
			}

			var weight         = 0;
			// A non-positive centre weight gives null before any pixel is read.
			if (divW <= 0)
			{
				return null;
			}
						
			int x = 0;
			int y = 0;
			int m = 0;
			int n = 0;
			int outX = 0;
			int outY = 0;
			
			// The output size is truncated. With w = 10 and div = 3, ww = 3, yet grid columns 0,
			// 3, 6 and 9 are visited; column 9 reaches outX = 3 and is dropped by the outX < ww
			// guard. If w or h is below div, the output array is empty, pinning its first element
			// throws, and the outer catch returns null.
			var hh                = h / div;
			var ww                = w / div;
			var bitsIn            = bitmapIn.GetData(false);
			var bitsOut           = new byte[ww * 4*hh];
			var outStride         = ww * 4;
			try
			{
				fixed (byte* pIn = &bitsIn[0])
				{
					fixed (byte* pOut = &bitsOut[0])
					{
						// The input row pitch comes from the bitmap and may exceed w*4, while the
						// output is packed tightly at ww*4 bytes per row.
						int stride = bitmapIn.GetStride();
						int outLength = outStride * hh;
						int inLength = w * h * 4;
						for (y = 0; y < h; y++)
						{
							outX = 0;
							for (x = 0; x < w; x++)
							{
								av = 0;
								av1 = 0;
								av2 = 0;
								av3 = 0;
								cnt = 0;
								// Only source pixels whose x and y are both multiples of div
								// produce an output pixel; the others are skipped entirely.
								if (((x % div == 0) && (y % div == 0)))
								{
									// The (2*blur+1)-square window is clipped to the image. With
									// blur = 1 and divW = 4, an interior pixel sums 8 neighbours
									// at weight 1 plus the centre at weight 4, so cnt = 12 and
									// each channel is sum / 12.
									for (m = y - blur; m <= y + blur; m++)
									{
										for (n = x - blur; n <= x + blur; n++)
										{
											if (n >= 0 && n <= w - 1 && m >= 0 && m <= h - 1)
											{
												weight = 1;
												if (n == x && m == y)
												{
													weight = divW;
												}
												// Byte offsets 0 to 3 accumulate into av3, av2, av1
												// and av, and are written back to the same offsets,
												// so channel order is preserved whatever it is.
												av3 += weight * pIn[ (m * stride) + (n * 4)];
												av2 += weight * pIn[ (m * stride) + (n * 4) + 1];
												av1 += weight * pIn[ (m * stride) + (n * 4) + 2];
												av  += weight * pIn[ (m * stride) + (n * 4) + 3];
												cnt += weight;
											}
										}
									}
									// The centre is always inside the image, so cnt is 0 only when
									// blur is negative and the window loops never run. In that
									// case the source pixel is copied unchanged as one 4-byte
									// word.
									if (cnt == 0)
									{
										int jh = outY * outStride + outX * 4;
										int jo = y * stride + x * 4;

										if (jh < outLength - 4 && jo < inLength)
										{
											//fastforward copy
											*(int*) (pOut + jh) = (int) (*(uint*) (pIn + jo));
										}
									}
									else
									{
										//calculate average pixel and set values
										var i2 = outY * outStride + outX * 4;
										try
										{
											// This guard discards grid points past the truncated
											// output size; a failure inside the write is
											// swallowed, and the pixel is left zero.
											if (i2 < outLength - 3 && (outY < hh) && (outX < ww))
											{
												//set direct
												pOut[i2]     = (byte) (av3 / cnt);
												pOut[i2 + 1] = (byte) (av2 / cnt);
												pOut[i2 + 2] = (byte) (av1 / cnt);
												pOut[i2 + 3] = (byte) (av / cnt);
											}
										}
										catch (Exception)
										{
										}
									}

									// Inside the grid branch this test holds, so outX advances
									// once per sampled column and restarts at 0 on each row.
									if ((x % div) == 0)
									{
										outX++;	
									}
								}
							}

							// outY advances only after sampled rows, so rows between grid lines
							// write nothing and leave the output row index unchanged.
							if ((y % div) == 0)
							{
								outY++;	
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Any exception during pinning or processing makes the whole call return null
				// rather than a partial bitmap.
				return null;
			}
			// The result is a new bitmap of ww by hh pixels whose stride is exactly ww*4.
			return new BitmapDataBase(bitsOut, new SizeFloat(ww, hh), outStride);
		}

		/// <summary>
		/// Intersects segments a1-a2 and b1-b2 using parameters ua along a and ub along b. For a =
		/// (0,0)-(2,2) and b = (0,2)-(2,0): d = -8, r = -4, s = -4, so ua = ub = 0.5 and the
		/// intersection is (1,1).
		/// </summary>
		public static bool LineIntersection(
			PointFloat a1,
			PointFloat a2,
			PointFloat b1,
			PointFloat b2,
		out PointFloat intersection)
		{
			intersection = new PointFloat();

			// d is the 2D cross product of the two direction vectors. It is zero for parallel or
			// collinear segments, including overlapping ones and zero-length ones, and all of
			// those report no intersection.
			var d = (b2.Y - b1.Y) * (a2.X - a1.X) - (b2.X - b1.X) * (a2.Y - a1.Y);
			if (d == 0)
			    return false;

			var r = (b2.X - b1.X) * (a1.Y - b1.Y) - (b2.Y - b1.Y) * (a1.X - b1.X);
			var s = (a2.X - a1.X) * (a1.Y - b1.Y) - (a2.Y - a1.Y) * (a1.X - b1.X);

			var  ua1 = r / d;
			var  ub1 = s / d;

			// Both parameters must lie in [0,1], so touching at an endpoint counts. The negated
			// comparisons also send a NaN parameter to false.
			if (!(0f <= ua1) || !(ua1 <= 1f) || !(0f <= ub1) || !(ub1 <= 1f))
			    return false;

			intersection = new PointFloat(a1.X + ua1 * (a2.X - a1.X), a1.Y + ua1 * (a2.Y - a1.Y));

			return true;
		}

		/// <summary>
		/// Moves distanceFromP1 along the line from point1 toward point2 by weighted averaging. For
		/// (0,0), (10,0) and distance 3: distToP2 = 7, so X = (7*0 + 3*10) / 10 = 3. The distance
		/// is not clamped, so negative values or values beyond the segment length extrapolate past
		/// the ends.
		/// </summary>
		public static bool SolvePointBetweenPoints(PointFloat point1, PointFloat point2, float distanceFromP1, out PointFloat result)
		{
			result = new PointFloat();
			float distP1P2 = (float)System.Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
			// Coincident points give false and leave result at its default value.
			if (distP1P2 == 0)
			{
				return false; // avoid dividing by 0;
			}

			float distToP2 = distP1P2 - distanceFromP1;

			result.X = (distToP2 * point1.X + distanceFromP1 * point2.X) / distP1P2;
			result.Y = (distToP2 * point1.Y + distanceFromP1 * point2.Y) / distP1P2;

			return true;
		}

		public static double RadiansAsDegrees(double value)
		{
			// Converts radians to degrees; for example, PI/2 gives 90.
			return (180 * value) / System.Math.PI;
		}

		public static double CalcAngleBetweenVectors(Vector3 v1, Vector3 v2)
		{
			// Returns radians in [0, PI] from the normalized dot product. A zero-length vector
			// yields 0/0, and a ratio pushed past ±1 by rounding makes Acos give NaN; both cases
			// return 0.
			double angle = System.Math.Acos(Vector3.Dot(v1, v2) / (v1.Length() * v2.Length()));
			if (double.IsNaN(angle))
			{
				return 0;
			}
			else
			{
				return angle;
			}
		}

		/// <summary>
		/// Method to calculate normals for Surface/Volume Model triangles.
		/// </summary>
		/// <param name="vertices">Reference to triangle defining vertex data.</param>
		/// <param name="oppositeDirection">Defines if normal vectors are facing outwards from triangles or towards received Volume.</param>
		public static void CalculateNormalsForNonIndexedTrianglesForPointFloat3D(PointFloat3DNormal[] vertices, bool oppositeDirection, bool triangleList)
		{
			// Vertices are taken in groups of 3 (triangle list) or 4 (quads), and one flat normal
			// from the group's first three vertices is written to every vertex of the group. The
			// length must be a multiple of the group size, or indexing runs past the array end.
			int count = vertices.Length;

			// The sign is folded into the normalization factor below. With oppositeDirection
			// false, d = -1/length, so the stored normal is the negated cross product.
			float invertedNormalDirectionConstant = oppositeDirection ? -1.0f : 1.0f;
			for (int i = 0; i < count; i = i + (triangleList ? 3 : 4))
			{
				SharpDX.Vector3 vector1;
				vector1.X = vertices[i].X;
				vector1.Y = vertices[i].Y;
				vector1.Z = vertices[i].Z;

				SharpDX.Vector3 vector2;
				vector2.X = vertices[i + 1].X;
				vector2.Y = vertices[i + 1].Y;
				vector2.Z = vertices[i + 1].Z;

				SharpDX.Vector3 vector3;
				vector3.X = vertices[i + 2].X;
				vector3.Y = vertices[i + 2].Y;
				vector3.Z = vertices[i + 2].Z;

				SharpDX.Vector3 edge1;
				edge1.X = vector2.X - vector1.X;
				edge1.Y = vector2.Y - vector1.Y;
				edge1.Z = vector2.Z - vector1.Z;

				SharpDX.Vector3 edge2;
				edge2.X = vector3.X - vector1.X;
				edge2.Y = vector3.Y - vector1.Y;
				edge2.Z = vector3.Z - vector1.Z;

				SharpDX.Vector3 normal;
				// This is the cross product edge1 × edge2. For (0,0,0), (1,0,0), (0,1,0), the
				// edges are (1,0,0) and (0,1,0), the cross product is (0,0,1), and the stored
				// normal is (0,0,-1) unless oppositeDirection is set.
				normal.X = (edge1.Y * edge2.Z) - (edge1.Z * edge2.Y);
				normal.Y = (edge1.Z * edge2.X) - (edge1.X * edge2.Z);
				normal.Z = (edge1.X * edge2.Y) - (edge1.Y * edge2.X);

				float distance = (float)System.Math.Sqrt((normal.X * normal.X) + (normal.Y * normal.Y) + (normal.Z * normal.Z));
				// A degenerate group with collinear or repeated points has zero length; its zero
				// vector is stored as is, with no division.
				if (distance != 0.0f)
				{
					float d = -invertedNormalDirectionConstant / distance;

					normal.X *= d;
					normal.Y *= d;
					normal.Z *= d;
				}

				//Set triangle normal
				vertices[i + 2].NX = vertices[i + 1].NX = vertices[i].NX = normal.X;
				vertices[i + 2].NY = vertices[i + 1].NY = vertices[i].NY = normal.Y;
				vertices[i + 2].NZ = vertices[i + 1].NZ = vertices[i].NZ = normal.Z;

				// For quads the fourth vertex is not used to compute the normal, but it receives
				// the same normal.
				if (!triangleList)
				{
					vertices[i + 3].NX = normal.X;
					vertices[i + 3].NY = normal.Y;
					vertices[i + 3].NZ = normal.Z;
				}
			}
		}

		/// <summary>
		/// Raw Color4 from Color.
		/// </summary>
		/// <param name="color">ColorRD to be used for the RawColor4 creation.</param>
		/// <returns>RawColor4 from the given ColorRD.</returns>
		public static SharpDX.Mathematics.Interop.RawColor4 RawColor4FromColor(ColorRD color)
		{
			// Each 0–255 byte channel is mapped to 0–1 by dividing by 255; for example, 255
			// becomes 1.0 and 128 becomes about 0.502.
			return new SharpDX.Mathematics.Interop.RawColor4
			{
				A=((float)color.A/255),
				B=((float)color.B/255),
				G=((float)color.G/255),
				R=((float)color.R/255)
			};
		}

		/// <summary>
		/// Coordinate and visibility assignment for the sector vectors.
		/// </summary>
		public static void SetCoordinatesAndVisibility(Vector2[] aSectorVectors, bool[] isVisible, int index, float x1, float y1, float x2, float y2, bool visible)
		{
			// Writes one segment into entries index and index+1 and gives both the same flag.
			// Callers pass even indices so segments never overlap, and index+1 must fit in both
			// arrays.
			aSectorVectors[index].X = x1;
			aSectorVectors[index].Y = y1;
			isVisible[index] = visible;
			aSectorVectors[index + 1].X = x2;
			aSectorVectors[index + 1].Y = y2;
			isVisible[index + 1] = visible;
		}

		/// <summary>
		/// Builds 16 segments: a box spanning x = ±0.4 with vertical extent heightOver4 =
		/// -width/(4*height), plus a tick from 0.7 to 1 on each side and a stem from the box top to
		/// y = -1. After scaling by (width/2, height), width 40 and height 100 give heightOver4 =
		/// -0.1, so the box is 16 wide and reaches y = ±10 (±width/4), the ticks run from x = 14 to
		/// 20, and the stem ends at y = -100.
		/// </summary>
		public static void CreateBasicCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{			
			//32 lines of this basic cursor ~ 16 segements
			aSectorVectors = new Vector2[32];
			isVisible = new bool[32];

			// The Z scale is 0 because only X and Y are used. With SharpDX row vectors,
			// scalingMatrix * rotationMatrix scales first and then rotates about the origin.
			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			float heightOver4 = -(width / height / 4f);
			float negHeightOver4 = -heightOver4;

			//make sector vectors.
			//first segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, -0.4f, heightOver4, 0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.4f, heightOver4, 0.4f, 0, true);
			// These hidden segments carry the path from the box edge out to the tick and back
			// again, so the visible tick stays a separate stroke.
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0.4f, 0, 0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, 0.70000005f, 0, 1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 8, 1, 0, 0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 10, 0.70000005f, 0, 0.4f, 0, false);

			//second segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 12, 0.4f, 0, 0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 14, 0.4f, negHeightOver4, -0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 16, -0.4f, negHeightOver4, -0.4f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 18, -0.4f, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 20, -0.70000005f, 0, -1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 22, -1, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 24, -0.70000005f, 0, -0.4f, 0, false);

			//third segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 26, -0.4f, 0, -0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 28, -0.4f, heightOver4, 0, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 30, 0, heightOver4, 0, -1, true);

			//scale and rotate vectors Basic cursor
			for (int i = 0; i < 32; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		/// <summary>
		/// This uses the same box as the basic cursor, with 28 segments. Each of the four box
		/// corners gets a diagonal tick that climbs 0.15 and then 0.3 unit-y beyond the box edge,
		/// alongside the horizontal side ticks and the top stem. With height 100, the corner ticks
		/// end 15 and 30 pixels past the box edge.
		/// </summary>
		public static void CreateBasicActiveCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{
			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			//56 lines of this basic cursor ~ 28 segements
			aSectorVectors = new Vector2[56];
			isVisible = new bool[56];

			float heightOver4 = -(width / height / 4f);
			float negHeightOver4 = -heightOver4;
			float zero = 0;
			float heightOver4Min15 = heightOver4 - 0.15f;
			float heightOver4Min30 = heightOver4 - 0.3f;
			float negHeightOver4Plus15 = negHeightOver4 + 0.15f;
			float negHeightOver4Plus30 = negHeightOver4 + 0.3f;

			//make sector vectors.
			//first segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, -0.4f, heightOver4, 0.4f, heightOver4, true);
			// The path leaves the corner hidden, draws the diagonal tick from x = 0.7 to 1, then
			// returns hidden to the corner before the box edge continues.
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.4f, heightOver4, 0.70000005f, heightOver4Min15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0.70000005f, heightOver4Min15, 1, heightOver4Min30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, 1, heightOver4Min30, 0.4f, heightOver4, false);

			//second segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 8, 0.4f, heightOver4, 0.4f, zero, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 10, 0.4f, zero, 0.70000005f, zero, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 12, 0.70000005f, zero, 1, zero, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 14, 1, zero, 0.70000005f, zero, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 16, 0.70000005f, zero, 0.4f, zero, false);

			//third segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 18, 0.4f, zero, 0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 20, 0.4f, negHeightOver4, 0.70000005f, negHeightOver4Plus15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 22, 0.70000005f, negHeightOver4Plus15, 1, negHeightOver4Plus30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 24, 1, negHeightOver4Plus30, 0.4f, negHeightOver4, false);

			//fourth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 26, 0.4f, negHeightOver4, -0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 28, -0.4f, negHeightOver4, -0.70000005f, negHeightOver4Plus15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 30, -0.70000005f, negHeightOver4Plus15, -1, negHeightOver4Plus30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 32, -1, negHeightOver4Plus30, -0.4f, negHeightOver4, false);

			//fifth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 34, -0.4f, negHeightOver4, -0.4f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 36, -0.4f, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 38, -0.70000005f, 0, -1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 40, -1, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 42, -0.70000005f, 0, -0.4f, 0, false);

			//sixth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 44, -0.4f, 0, -0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 46, -0.4f, heightOver4, -0.70000005f, heightOver4Min15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 48, -0.70000005f, heightOver4Min15, -1, heightOver4Min30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 50, -1, heightOver4Min30, -0.4f, heightOver4, false);

			//seventh segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 52, -0.4f, heightOver4, 0, heightOver4, true);

			// The final segment is the stem from the box top centre to y = -1, that is, to -height
			// after scaling.
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 54, 0, heightOver4, 0, -1, true);

			//scale and rotate vectors for basic active cursor
			for (int i = 0; i < 56; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		/// <summary>
		/// This is the basic box outline with 19 segments. The bottom edge is split at x = 0 so
		/// that a visible tail runs down to y = bottom (1), then returns hidden to the edge; the
		/// top stem still reaches y = top (-1).
		/// </summary>
		public static void CreateTailedCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{
			aSectorVectors = new Vector2[38];
			isVisible = new bool[38];

			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			float heightOver4 = -(width / height / 4f);
			float negHeightOver4 = -heightOver4;

			float top = -1.0f;
			float bottom = 1.0f;
			//make sector vectors.
			//first segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, -0.4f, heightOver4, 0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.4f, heightOver4, 0.4f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0.4f, 0, 0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, 0.70000005f, 0, 1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 8, 1, 0, 0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 10, 0.70000005f, 0, 0.4f, 0, false);

			//second segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 12, 0.4f, 0, 0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 14, 0.4f, negHeightOver4, 0, negHeightOver4, true);
			// After scaling, the tail reaches +height and the top stem reaches -height, so both
			// extend a full height from the centre.
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 16, 0, negHeightOver4, 0, bottom, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 18, 0, bottom, 0, negHeightOver4, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 20, 0, negHeightOver4, -0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 22, -0.4f, negHeightOver4, -0.4f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 24, -0.4f, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 26, -0.70000005f, 0, -1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 28, -1, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 30, -0.70000005f, 0, -0.4f, 0, false);

			//third segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 32, -0.4f, 0, -0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 34, -0.4f, heightOver4, 0, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 36, 0, heightOver4, 0, top, true);

			//scale and rotate vectors tailed cursor 
			for (int i = 0; i < 38; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		/// <summary>
		/// This is the active outline with corner ticks combined with the downward tail, 31
		/// segments in all, laid out in the same order as the tailed cursor.
		/// </summary>
		public static void CreateTailedActiveCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{
			aSectorVectors = new Vector2[62];
			isVisible = new bool[62];

			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			float heightOver4 = -(width / height / 4f);
			float negHeightOver4 = -heightOver4;
			float zero = 0;
			float heightOver4Min15 = heightOver4 - 0.15f;
			float heightOver4Min30 = heightOver4 - 0.3f;
			float negHeightOver4Plus15 = negHeightOver4 + 0.15f;
			float negHeightOver4Plus30 = negHeightOver4 + 0.3f;

			float top = -1.0f;
			float bottom = 1.0f;

			//make sector vectors.
			//first segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, -0.4f, heightOver4, 0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.4f, heightOver4, 0.70000005f, heightOver4Min15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0.70000005f, heightOver4Min15, 1, heightOver4Min30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, 1, heightOver4Min30, 0.4f, heightOver4, false);

			//second segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 8, 0.4f, heightOver4, 0.4f, zero, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 10, 0.4f, zero, 0.70000005f, zero, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 12, 0.70000005f, zero, 1, zero, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 14, 1, zero, 0.70000005f, zero, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 16, 0.70000005f, zero, 0.4f, zero, false);

			//third segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 18, 0.4f, zero, 0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 20, 0.4f, negHeightOver4, 0.70000005f, negHeightOver4Plus15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 22, 0.70000005f, negHeightOver4Plus15, 1, negHeightOver4Plus30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 24, 1, negHeightOver4Plus30, 0.4f, negHeightOver4, false);

			//fourth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 26, 0.4f, negHeightOver4, 0, negHeightOver4, true);
			// The tail is inserted in the middle of the bottom edge, between the lower-right and
			// lower-left corner ticks.
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 28, 0, negHeightOver4, 0, bottom, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 30, 0, bottom, 0, negHeightOver4, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 32, 0, negHeightOver4, -0.4f, negHeightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 34, -0.4f, negHeightOver4, -0.70000005f, negHeightOver4Plus15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 36, -0.70000005f, negHeightOver4Plus15, -1, negHeightOver4Plus30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 38, -1, negHeightOver4Plus30, -0.4f, negHeightOver4, false);

			//fifth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 40, -0.4f, negHeightOver4, -0.4f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 42, -0.4f, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 44, -0.70000005f, 0, -1, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 46, -1, 0, -0.70000005f, 0, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 48, -0.70000005f, 0, -0.4f, 0, false);

			//sixth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 50, -0.4f, 0, -0.4f, heightOver4, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 52, -0.4f, heightOver4, -0.70000005f, heightOver4Min15, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 54, -0.70000005f, heightOver4Min15, -1, heightOver4Min30, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 56, -1, heightOver4Min30, -0.4f, heightOver4, false);

			//seventh segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 58, -0.4f, heightOver4, 0, heightOver4, true);
			
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 60, 0, heightOver4, 0, top, true);

			//scale and rotate vectors for tailed active cursor
			for (int i = 0; i < 62; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		public static void CreateHarmonicCursorCommon(float width, float height, float angle, out Vector2[] lineSectors, out bool[] isVisible)
		{
			// The circle radius and point count come only from the larger dimension;
			// invMainDimension holds the same value, so the circle is round.
			float mainDimension = Math.Max(width, height);
			float invMainDimension = mainDimension;

			// The point count grows with the square root of size. For mainDimension 32, sqrt(64) =
			// 8 gives 4 + 16 = 20 points.
			int nOfLinesInCircle = 4 + 2 * (int)Math.Sqrt(invMainDimension + mainDimension);
			SharpDX.Vector2 initialPoint = new SharpDX.Vector2(1, 0);

			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(mainDimension / 4f, invMainDimension / 4f, 0);
			SharpDX.Matrix lastMatrix = SharpDX.Matrix.Identity;

			SharpDX.Vector2[] circleVectors = new SharpDX.Vector2[nOfLinesInCircle];
			for (int i = 0; i < nOfLinesInCircle; i++)
			{
				// Point i is (1,0) rotated by i*2*PI/n and then scaled, because lastMatrix is
				// updated after use. Point 0 is therefore unrotated, and the circle radius is
				// mainDimension/4.
				circleVectors[i] = SharpDX.Vector2.TransformCoordinate(initialPoint, lastMatrix * scalingMatrix);
				lastMatrix = SharpDX.Matrix.RotationZ(((float)(i + 1) * 2 * 3.1415927f) / nOfLinesInCircle);
			}

			// The circle points become closed-polygon segment pairs, giving 2n entries. Only the
			// radial line below depends on the angle.
			System.Collections.Generic.IList<SharpDX.Vector2> tmpVectors = ConvertSectorInformationForLine(circleVectors);

			angle = angle + 90.0f; //+90 degrees
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);
			// The radial segment runs from radius 1 to radius 4 in unit space, that is, from the
			// circle edge out to mainDimension. At angle 0 the net rotation is -90°, so the points
			// are (0, -mainDimension/4) and (0, -mainDimension).
			SharpDX.Vector2 nextPoint = SharpDX.Vector2.TransformCoordinate(initialPoint, rotationMatrix * scalingMatrix);
			initialPoint.X = 4.0f;
			SharpDX.Vector2 lastPoint = SharpDX.Vector2.TransformCoordinate(initialPoint, rotationMatrix * scalingMatrix);

			tmpVectors.Add(nextPoint);
			tmpVectors.Add(lastPoint);

			lineSectors = tmpVectors.ToArray();

			// Every entry is visible, and the total count is 2n + 2.
			isVisible = new bool[tmpVectors.Count];
			for (int i = 0; i < isVisible.Length; i++)
				isVisible[i] = true;
		}

		/// <summary>
		/// Draws a closed diamond from 4 segments with vertices at 0.8 of the half-size. After
		/// forcing a square of side s = max(width, height), the vertices lie 0.4*s from the centre.
		/// </summary>
		public static void CreateSidebandCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{
			aSectorVectors = new Vector2[8];
			isVisible = new bool[8];

			//find bigger dimension
			width = height = Math.Max(width, height);

			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height / 2f, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			//1th line
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, 0, -0.8f, 0.8f, 0, true);
			//2th
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.8f, 0, 0, 0.8f, true);
			//3th
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0, 0.8f, -0.8f, 0, true);
			//4th
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, -0.8f, 0, 0, -0.8f, true);

			for (int i = 0; i < 8; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		/// <summary>
		/// The diamond has the same vertices as the sideband cursor, but each edge passes through
		/// its midpoint (±0.4, ±0.4). At each midpoint a hidden segment leads to a visible diagonal
		/// tick running from 0.65 to 1 and then back, giving 20 segments in all.
		/// </summary>
		public static void CreateActiveSidebandCursorCommon(float width, float height, float angle, out Vector2[] aSectorVectors, out bool[] isVisible)
		{
			aSectorVectors = new Vector2[40];
			isVisible = new bool[40];

			//find bigger dimension
			width = height = Math.Max(width, height);

			SharpDX.Matrix scalingMatrix = SharpDX.Matrix.Scaling(width / 2f, height / 2f, 0);
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationZ((float)(-angle * 3.1415927f) / 180f);

			//first segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 0, 0, -0.8f, 0.4f, -0.4f, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 2, 0.4f, -0.4f, 0.65f, -0.65f, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 4, 0.65f, -0.65f, 1, -1, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 6, 1, -1, 0.4f, -0.4f, false);

			//second segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 8, 0.4f, -0.4f, 0.8f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 10, 0.8f, 0, 0.4f, 0.4f, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 12, 0.4f, 0.4f, 0.65f, 0.65f, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 14, 0.65f, 0.65f, 1, 1, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 16, 1, 1, 0.4f, 0.4f, false);

			//third segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 18, 0.4f, 0.4f, 0, 0.8f, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 20, 0, 0.8f, -0.4f, 0.4f, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 22, -0.4f, 0.4f, -0.65f, 0.65f, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 24, -0.65f, 0.65f, -1, 1, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 26, -1, 1, -0.4f, 0.4f, false);

			//fourth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 28, -0.4f, 0.4f, -0.8f, 0, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 30, -0.8f, 0, -0.4f, -0.4f, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 32, -0.4f, -0.4f, -0.65f, -0.65f, false);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 34, -0.65f, -0.65f, -1, -1, true);
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 36, -1, -1, -0.4f, -0.4f, false);

			//fiveth segment
			SetCoordinatesAndVisibility(aSectorVectors, isVisible, 38, -0.4f, -0.4f, 0, -0.8f, true);
			
			//scale and rotate vectors for active sideband cursor
			for (int i = 0; i < 40; i++)
				aSectorVectors[i] = SharpDX.Vector2.TransformCoordinate(aSectorVectors[i], scalingMatrix * rotationMatrix);
		}

		/// <summary>
		/// Turns an ordered point list into segment pairs (p0,p1), (p1,p2), …, (pn-1,p0), closing
		/// the polygon, so n points give 2n entries. An empty array gives an empty list, and a
		/// single point gives one zero-length segment.
		/// </summary>
		public static System.Collections.Generic.IList<SharpDX.Vector2> ConvertSectorInformationForLine(SharpDX.Vector2[] aSectorVectors)
		{
			var lines = new System.Collections.Generic.List<SharpDX.Vector2>();
			for (int i = 0; i < aSectorVectors.Length; i++)
			{
				lines.Add(aSectorVectors[i]);
				var nextIndex = i + 1;
				if (nextIndex == aSectorVectors.Length)
					nextIndex = 0;
				lines.Add(aSectorVectors[nextIndex]);
			}

			return lines;
		}
	}
}
