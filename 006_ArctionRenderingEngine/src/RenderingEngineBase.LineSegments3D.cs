/*
 * Provides shared helpers for the 3D and 2D geometry that rendering engines build. It covers ray
 * picking against mesh triangles, unit 3D point shapes scaled and rotated into place, triangle
 * fans for filled circles, and corner points for thick 2D lines. It also splits 3D hair lines into
 * dash pattern pieces, packs and unpacks colors, and fits texture coordinates. The pattern
 * splitter passes its state back to the caller by ref, so consecutive segments of a polyline
 * continue one dash pattern across corners. Many virtual members are empty or return fixed
 * defaults here, so derived engines can override them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SharpDX;
using SharpDX.Mathematics.Interop;
using Arction.RenderingDefinitions;
using Colorz = SharpDX.Color;
using System.Diagnostics;

namespace Arction.RenderingEngine
{
	/// <summary>
	/// Rendering engine for <see cref="LightningChart"/>.
	/// </summary>
	public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
	{
		#region Private

		/// <summary>
		/// Read once when the type is initialized, so it does not follow later changes in processor
		/// affinity.
		/// </summary>
		protected static int m_iCoreCount = Environment.ProcessorCount;

		/// <summary>Bytes of a pixel in the BGRA_Un format (8 bits per channel).</summary>
		public const int BytesPerPixelBGRA_Un = 4;
		/// <summary>
		/// Public, static and writable, so changing it affects every engine in the process.
		/// </summary>
		public static int c_ParallelForMinCount = 1000000;
		#endregion

		#region NonPublic

		protected readonly static int m_DefaultMinArcPointCount = 7;

		private static char[] newLine = new char[]{'\n'};
		
		//Blacklist info shared by engines
		protected struct AdapterBlacklistInfo
		{
			public int VendorID;
			public int ProductID;
			public string RuleDescription;//For debug/information

			/// <summary>
			/// Both ids are -1, so Valid is false for this item.
			/// </summary>
			public static AdapterBlacklistInfo InvalidItem { get { return new AdapterBlacklistInfo { VendorID = -1, ProductID = -1 }; } }

			public AdapterBlacklistInfo(int Vid, int Pid, string Reason)
			{
				VendorID = Vid;
				ProductID = Pid;
				RuleDescription = Reason;
			}

			/// <summary>
			/// Only VendorID is checked, so a default-constructed value with VendorID 0 is also
			/// invalid, whatever ProductID holds.
			/// </summary>
			public bool Valid { get { return VendorID > 0; } }
		}

		#endregion

		#region Split and truncate string Methods

		private static char[] space = new char[] { ' ' };
		private static char[] slash = new char[] { '/' };
		private static char[] doubleBSlash = new char[] { '\\' };
		private static char[] dot = new char[] { '.' };

		#endregion Split and truncate string Methods
		#region AdaptersBlacklisted

		public bool IsDisposing { get { return this.yghjn; } }
		/// <summary>
		/// <see cref="IRenderingEngine.HeadlessMode"/>
		/// </summary>
		public bool HeadlessMode
		{
			// Returns the combined flag from UpdateHeadlessState, not the last value set. Reading
			// it back after setting false can still give true in session 0 or when
			// m_bInHeadlessMode is set.
			get { return m_bHeadless; }
			set
			{
				// The request is stored before the state is recomputed, so the new value takes
				// part in the combined flag.
				m_bUSetHeadlessness = value;
				UpdateHeadlessState();
			}
		}
		/// <summary>
		/// <see cref="IRenderingEngine.ServiceMode"/>
		/// </summary>
		public bool ServiceMode { get { return m_bInServiceMode; } }

		/// <summary>
		/// Recomputes the effective headless flag as the OR of three sources: the engine's own
		/// headless state, running in session 0, and the user request. The service-mode flag is
		/// refreshed from the current process each time.
		/// </summary>
		private void UpdateHeadlessState()
		{
			using (Process proc = Process.GetCurrentProcess())
			{
				// Session 0 is the non-interactive Windows session that services run in.
				m_bInServiceMode = (proc.SessionId == 0);
			}

			bool oldHeadlessMode = m_bHeadless;

			m_bHeadless = m_bInHeadlessMode || m_bInServiceMode || m_bUSetHeadlessness;

			// The change handler runs only when the combined flag actually flips, so setting the
			// same value twice raises nothing.
			if (oldHeadlessMode != m_bHeadless)
				HeadlesStateChanged();
		}

		#endregion

		/// <summary>
		/// The base returns -1; a derived engine may override it.
		/// </summary>
		public virtual double FPS { get { return -1; } }

		/// <summary>
		/// ENABLED and EXCLUDING have the same value as Enabled (1), INCLUDING the same as Disabled
		/// (2), and Uninitialized the same as NotSet (0). A switch cannot list an alias and its
		/// target as separate cases, and ToString on such a value may print either name.
		/// </summary>
		public enum AntialiasState
		{
			NotSet = 0,
			Enabled,
			Disabled,
			/// <summary>Quincunx anti-aliasing in use.</summary>
			QLAA,
			ENABLED = Enabled,
			EXCLUDING = Enabled,
			INCLUDING = Disabled,
			Uninitialized = NotSet
		}

		/// <summary>
		/// Tests one triangle against the pick ray and keeps the closest hit across calls. The
		/// caller passes the same distance and mouseOverMesh refs for every triangle, starting with
		/// a large distance. A hit replaces them only when it is strictly nearer than the current
		/// distance. It then records the hit point, the three triangle corners and the index of the
		/// corner nearest the hit.
		/// </summary>
		public static Vector3 CheckIntersectionPoint(EngineMesh mesh, ref Ray pickRay, ref float distance, ref EngineMesh mouseOverMesh, uint uIndexOffset, ref Vector3 vec1, ref Vector3 vec2, ref Vector3 vec3)
		{
			Vector3 pickPosition;
			if (pickRay.Intersects(ref vec1, ref vec2, ref vec3, out pickPosition))
			{
				float dist = Vector3.Distance(pickRay.Position, pickPosition);
				if (dist < distance)
				{
					distance = dist;
					mouseOverMesh = mesh;
					//Triangle intersection point
					mouseOverMesh.IntersectionPoint = pickPosition;
					//Triangle coordinates:
					mouseOverMesh.NearestTriangleCoordinates[0] = vec1;
					mouseOverMesh.NearestTriangleCoordinates[1] = vec2;
					mouseOverMesh.NearestTriangleCoordinates[2] = vec3;
					//Take nearest triangle coordinate:
					mouseOverMesh.NearestTriangleCoordinateIndex = 0;
					// Squared distances are enough to order the corners. Because the comparisons
					// are strict, a tie keeps the lower index.
					float nearestDistance = Vector3.DistanceSquared(pickPosition, vec1);
					float vec2Distance = Vector3.DistanceSquared(pickPosition, vec2);
					if (vec2Distance < nearestDistance)
					{
						nearestDistance = vec2Distance;
						mouseOverMesh.NearestTriangleCoordinateIndex = 1;
					}
					float vec3Distance = Vector3.DistanceSquared(pickPosition, vec3);
					if (vec3Distance < nearestDistance)
					{
						nearestDistance = vec3Distance;
						mouseOverMesh.NearestTriangleCoordinateIndex = 2;
					}
				}
			}
			return pickPosition;
		}

		protected virtual void TransformDrawData3D(DrawData drawData, ref Matrix transformMatrix)
		{
		}

		/// <summary>
		/// Builds a unit-sized mesh for the chosen shape and scales it to Size3D. It then rotates
		/// it about X, then Y, then Z, with the angles given in degrees. TransformDrawData3D
		/// applies the result and does nothing in this base class. For a Shape3D value that matches
		/// no case, the draw data is left as passed and only the rotation is applied.
		/// </summary>
		protected void CreateAndRotate3DPoint(ref PointShapeData psd, ref DrawData ddShapeInstanceObj)
		{
			//Create 3d shape
			Matrix scale = Matrix.Identity;
			switch (psd.Shape3D)
			{
				case PointShape3D.Box:
					ddShapeInstanceObj = CreateBox(1.0f, 1.0f, 1.0f);
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Height, psd.Size3D.Depth);
					break;
				case PointShape3D.Cylinder:
					ddShapeInstanceObj = CreateCylinder(0.5f, 0.5f, 1.0f, psd.DetailLevel, 1);
					// For cylinder and cone, Depth scales Y and Height scales Z, the reverse of
					// the box mapping.
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Depth, psd.Size3D.Height);
					break;
				case PointShape3D.Cone:
					ddShapeInstanceObj = CreateCylinder(0.0f, 0.5f, 1.0f, psd.DetailLevel, 1);
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Depth, psd.Size3D.Height);
					break;
				case PointShape3D.Sphere:
					ddShapeInstanceObj = CreateSphere(0.5f, psd.DetailLevel, psd.DetailLevel);
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Width, psd.Size3D.Width);
					break;
				case PointShape3D.Torus:
					ddShapeInstanceObj = CreateTorus(0.25f, 0.5f, psd.DetailLevel, psd.DetailLevel);
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Width, psd.Size3D.Width);
					break;
				case PointShape3D.Rectangle:
					ddShapeInstanceObj = CreateSphere(0.5f, psd.DetailLevel, psd.DetailLevel);
					scale = Matrix.Scaling(psd.Size3D.Width, psd.Size3D.Height, psd.Size3D.Depth);
					break;
			}
			// SharpDX multiplies row vectors on the left, so the scale is applied first, then the
			// X, Y and Z rotations in that order. For example, RotateX = 90 becomes Math.PI * 90 /
			// 180 = PI/2 radians.
			Matrix tr = scale * Matrix.RotationX((float)(Math.PI * psd.RotateX / 180)) * Matrix.RotationY((float)(Math.PI * psd.RotateY / 180)) * Matrix.RotationZ((float)(Math.PI * psd.RotateZ / 180));
			TransformDrawData3D(ddShapeInstanceObj, ref tr);
		}

		public virtual bool IsQLAASupported { get { return false; } }

		/// <summary>
		/// Writes a triangle fan as a plain triangle list, three vertices per edge point: the
		/// center in color1, then edge i and edge i+1 in color2. aPrimitiveVertices must hold at
		/// least 3 * aEdge.Length entries. For 4 edge points it gets 12 vertices forming (c,e0,e1),
		/// (c,e1,e2), (c,e2,e3) and (c,e3,e0).
		/// </summary>
		public static void TriangulateCircleList<T>(PointFloat centerPoint, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, Vector2[] aEdge, ref T[] aPrimitiveVertices, int color1, int color2, GradientFillPoint gradientFill) where T : IXYColorContainer
		{
			int drawOrderCount = aEdge.Length;
			int colB = color1;
			int colF = color2;
			if (gradientFill == GradientFillPoint.Solid)
				colF = colB;
			int j = 0;
			for (int i = 0; i < drawOrderCount; i++)
			{
				//Center vertex
				aPrimitiveVertices[j].X = centerPoint.X;
				aPrimitiveVertices[j].Y = centerPoint.Y;
				aPrimitiveVertices[j].Color = colB;
				j++;
				aPrimitiveVertices[j].X = centerPoint.X + aEdge[i].X;
				aPrimitiveVertices[j].Y = centerPoint.Y + aEdge[i].Y;
				aPrimitiveVertices[j].Color = colF;
				j++;
				int endIndex = i + 1;
				// The last triangle wraps back to edge point 0 to close the circle.
				if (i == drawOrderCount - 1)
					endIndex = 0;
				aPrimitiveVertices[j].X = centerPoint.X + aEdge[endIndex].X;
				aPrimitiveVertices[j].Y = centerPoint.Y + aEdge[endIndex].Y;
				aPrimitiveVertices[j].Color = colF;
				j++;
			}
		}

		public virtual bool QLAA { get { return false; } set { } }

		public virtual void UpdateColumnDrawData(ref DrawData ddRef, DrawColumnData[] aPoints, int startColumnIndex, int endColumnIndex, bool refreshAll)
		{
		}

		public virtual void UpdateColorOffsetAndFactorConstantBuffers(ColorRD[] colors, float[][] aaOffsetsAndFactor)
		{
		}

		public virtual void SetupFloatArrayDrawDataRenderState()
		{
		}

		public virtual void UpdateMultiSeriesDrawData(ref DrawData dd, double[][,] aaData, float[][][] aaaBlockData, double[][][,] aaaBlockDataDouble, MultiSeriesCommonProperties properties)
		{
		}

		public virtual void RenderMultiSeriesDrawData(DrawData dd, MultiSeriesCommonProperties properties)
		{
		}

		public virtual void PrepareRenderRectangles()
		{
		}

		public virtual void RenderRectangles(List<double[,]> rectangles, List<ColorRD> colors, List<double[]> factorCoeff, List<RectType[]> rectTypes, List<RectangleRD> listClipRects, List<DrawData> listClipAreas, ColorRD stencilClearColor, DrawData ddFill, ref DrawData drawData)
		{

		}

		#region CalculateLineSegments

		/// <summary>
		/// Returns the mesh vertices transformed by wMatrix as three parallel coordinate arrays,
		/// one entry per vertex.
		/// </summary>
		public static void GetEngineMeshPoints(EngineMesh mesh, Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ)
		{
			//Memory allocations for render data
			int numberOfMeshes = mesh.ObjectFileData.Vertices.Length;
			aX = new float[numberOfMeshes];
			aY = new float[numberOfMeshes];
			aZ = new float[numberOfMeshes];

			for (int i = 0; i < mesh.ObjectFileData.Vertices.Length; i++)
			{
				// X, Y and Z are taken from the Vector4 without dividing by W. This matches a full
				// transform only while W stays 1, as it does for affine world matrices.
				RawVector4 p = Vector3.Transform(new Vector3(mesh.ObjectFileData.Vertices[i].X, mesh.ObjectFileData.Vertices[i].Y, mesh.ObjectFileData.Vertices[i].Z), wMatrix);
				aX[i] = p.X;
				aY[i] = p.Y;
				aZ[i] = p.Z;
			}
		}

		/// <summary>
		/// Copies the head mesh and then every mesh reached through Next, linking the copies in the
		/// same order. mesh must be an EngineMesh; otherwise the as-cast yields null and the Copy
		/// call throws.
		/// </summary>
		public static object CopyMesh(object mesh)
		{
			//Create truly deep copy of mesh here
			EngineMesh m = (mesh as EngineMesh).Copy();
			EngineMesh dest = m;
			EngineMesh source = mesh as EngineMesh;
			// The source pointer advances before each copy because the head was copied above. The
			// loop ends when the source chain reaches a null Next.
			while (source != null)
			{
				source = source.Next;
				if (source == null)
					break;
				m.Next = source.Copy();
				m = m.Next;
			}
			return dest;
		}

		#endregion CalculateLineSegments

		#region CalculateLineCornerPoints

		/// <summary>
		/// Offsets both end points by half the line width on each side to get the four corners of a
		/// thick segment. Axis-aligned angles are handled exactly, and any other angle uses
		/// polynomial sine and cosine. The angle checks use exact float equality, so a value only
		/// close to a right angle goes to the general branch.
		/// </summary>
		public static void CalculateLineCornerPoints(float angleA, float lineWPer2, PointFloat A1, PointFloat A2, out PointFloat A1L, out PointFloat A1R, out PointFloat A2L, out PointFloat A2R)
		{
			//find out left and right corners for two segments between 4 points (2 points in each segment)
			//1R----------1---------1L
			//|                     |
			//2R----------2-------- 2L
			//A1----------A2-------A

			if (angleA == cfPI_Per2 || angleA == -cfPI_Per2)
			{
				//heading up or down
				float y1, y2, x;
				// In the vertical case the y range runs from the smaller end to the larger end
				// plus 1. A1L and A1R always get the lower y, whichever end A1 was, and L is the
				// +x side.
				if (A1.Y > A2.Y)
				{
					y1 = A2.Y;
					y2 = A1.Y + 1;
				}
				else
				{
					y1 = A1.Y;
					y2 = A2.Y + 1;
				}
				if (y1 == y2)
					y1--;
				A2L.X = A1L.X = x = A1.X + lineWPer2;
				A2R.X = A1R.X = x = A1.X - lineWPer2;
				A1R.Y = A1L.Y = x = y1;
				A2R.Y = A2L.Y = x = y2;
			}
			else if (angleA == 0 || angleA == (float)Math.PI)
			{
				//heading at left or right
				float x1, x2, y, x;
				// In the horizontal case the x range runs from the smaller end to the larger end
				// plus 1. L is the -y side, and both sides use A1.Y.
				if (A1.X < A2.X)
				{
					x1 = A1.X;
					x2 = A2.X + 1;
				}
				else
				{
					x1 = A2.X;
					x2 = A1.X + 1;
				}
				A1R.X = A1L.X = x = x1;
				A2R.X = A2L.X = x = x2;
				A2L.Y = A1L.Y = y = A1.Y - lineWPer2;
				A2R.Y = A1R.Y = y = A1.Y + lineWPer2;
			}
			else
			{
				//0-90 degree line
				float xMargin = lineWPer2 *
								(
									angleA
									- angleA * angleA * angleA / 6
									+ angleA * angleA * angleA * angleA * angleA / 120
									- angleA * angleA * angleA * angleA * angleA * angleA * angleA / 5040
								);
				// xMargin and yMargin are the sine and cosine Taylor series times half the width,
				// giving the perpendicular offset (sin a, -cos a) * w/2. For a = 0.5 and w/2 = 2,
				// xMargin is about 0.95885 and yMargin about -1.75517.
				float yMargin = (-lineWPer2 * (1 - angleA * angleA / 2 + angleA * angleA * angleA * angleA / 24 - angleA * angleA * angleA * angleA * angleA * angleA / 720));

				//A1L
				A1L.X = A1.X + xMargin;
				A1L.Y = A1.Y + yMargin;

				//A2L
				A2L.X = A2.X + xMargin;
				A2L.Y = A2.Y + yMargin;

				//A1R
				A1R.X = A1.X - xMargin;
				A1R.Y = A1.Y - yMargin;

				//A2R
				A2R.X = A2.X - xMargin;
				A2R.Y = A2.Y - yMargin;
			}
		}
		#endregion CalculateLineCornerPoints

		#region Create 3D hair line along path

		/// <summary>
		/// Turns a polyline, or a list of point pairs, into line-list vertex pairs, each pair being
		/// one drawn dash, all in one color. With index null the points are used in order;
		/// otherwise index selects them. In polyline mode the pattern state carries from one
		/// segment to the next, so dashes continue across corners. The list capacity is only an
		/// initial size estimate.
		/// </summary>
		protected Vector3ColorInt[] CreatePatterned3DHairLine(Vector3[] points, uint[] index, bool separateLines, LinePattern linePattern, int patternScale, int color)
		{
			List<Vector3ColorInt> gllArrayList = null;
			float segmentLength = 0;
			int segmentIndex = 0;
			bool slotDrawn = true;
			if (index == null)
			{
				int pointsCount = points.Length;
				gllArrayList = new List<Vector3ColorInt>(pointsCount * patternScale * 4);
				if (separateLines)
				{
					// In pair mode, points 2i and 2i+1 form each line. An odd last point is
					// ignored, and the pattern state is reset so every line starts at the
					// beginning of the pattern.
					for (int i = 0; i < pointsCount / 2; i++)
					{
						Vector3 p1 = points[i * 2];
						Vector3 p2 = points[i * 2 + 1];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color, color, ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
						segmentLength = 0;
						segmentIndex = 0;
						slotDrawn = true;
					}
				}
				else
					for (int i = 0; i < pointsCount - 1; i++)
					{
						//calculate corner points
						Vector3 p1 = points[i];
						Vector3 p2 = points[i + 1];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color, color, ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
					}
			}
			else
			{
				int indexCount = index.Length;
				gllArrayList = new List<Vector3ColorInt>(indexCount * patternScale * 4);
				if (separateLines)
					for (int i = 0; i < indexCount / 2; i++)
					{
						Vector3 p1 = points[index[i * 2]];
						Vector3 p2 = points[index[i * 2 + 1]];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color, color, ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
						segmentLength = 0;
						segmentIndex = 0;
						slotDrawn = true;
					}
				else
					for (int i = 0; i < indexCount - 1; i++)
					{
						//calculate corner points
						Vector3 p1 = points[index[i]];
						Vector3 p2 = points[index[i + 1]];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color, color, ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
					}
			}
			return gllArrayList.ToArray();
		}

		/// <summary>
		/// Same as the single-color overload, but each endpoint takes its own color, and dash
		/// colors are interpolated along each segment.
		/// </summary>
		protected Vector3ColorInt[] CreatePatterned3DHairLine(Vector3[] points, uint[] index, bool separateLines, LinePattern linePattern, int patternScale, int[] color)
		{
			List<Vector3ColorInt> gllArrayList = null;
			float segmentLength = 0;
			int segmentIndex = 0;
			bool slotDrawn = true;
			if (index == null)
			{
				int pointsCount = points.Length;
				gllArrayList = new List<Vector3ColorInt>(pointsCount * patternScale * 4);
				if (separateLines)
				{
					for (int i = 0; i < pointsCount / 2; i++)
					{
						Vector3 p1 = points[i * 2];
						Vector3 p2 = points[i * 2 + 1];
						// Colors are indexed by position in the sequence being walked, so color
						// needs as many entries as points, or as index when index is given.
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color[i * 2], color[i * 2 + 1], ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
						segmentLength = 0;
						segmentIndex = 0;
						slotDrawn = true;
					}
				}
				else
					for (int i = 0; i < pointsCount - 1; i++)
					{
						//calculate corner points
						Vector3 p1 = points[i];
						Vector3 p2 = points[i + 1];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color[i], color[i + 1], ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
					}
			}
			else
			{
				int indexCount = index.Length;
				gllArrayList = new List<Vector3ColorInt>(indexCount * patternScale * 4);
				if (separateLines)
					for (int i = 0; i < indexCount / 2; i++)
					{
						Vector3 p1 = points[index[i * 2]];
						Vector3 p2 = points[index[i * 2 + 1]];
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color[i * 2], color[i * 2 + 1], ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
						segmentLength = 0;
						segmentIndex = 0;
						slotDrawn = true;
					}
				else
					for (int i = 0; i < indexCount - 1; i++)
					{
						//calculate corner points
						Vector3 p1 = points[index[i]];
						Vector3 p2 = points[index[i + 1]];
						// Here color[i] follows the position in index, not the point number
						// index[i].
						Vector3ColorInt[] cornerPoints = CalculateLineSegments3D(p1, p2, linePattern, patternScale, color[i], color[i + 1], ref segmentLength, ref segmentIndex, ref slotDrawn);
						gllArrayList.AddRange(cornerPoints);
					}
			}
			return gllArrayList.ToArray();
		}

		/// <summary>
		/// Unpacks a 32-bit color with blue in the low byte and alpha in the high byte into 0..1
		/// floats. Masking after each shift removes the sign extension of negative ints, so
		/// 0x80FF0000 gives A = 128/255.
		/// </summary>
		protected static RawColor4 RawColor4FromInt(int color)
		{
			return new RawColor4 { B = (color & 0xff) / 255.0f, G = ((color >> 8) & 0xff) / 255.0f, R = ((color >> 16) & 0xff) / 255.0f, A = ((color >> 24) & 0xff) / 255.0f };
		}


		/// <summary>
		/// The inverse packing. Each channel is multiplied by 255, truncated toward zero and masked
		/// to 8 bits, so 0.5 becomes 127.
		/// </summary>
		internal static int IntFromRawColor4(RawColor4 color)
		{
			return (0
				 + ((int)(color.B * 255.0f) & 0xff)
			 + (((int)(color.G * 255.0f) & 0xff) << 8)
			 + (((int)(color.R * 255.0f) & 0xff) << 16)
			 + (((int)(color.A * 255.0f) & 0xff) << 24));

		}
		/// <summary>
		/// Interpolates each channel separately in float space. Black 0xFF000000 to white
		/// 0xFFFFFFFF at p = 0.5 gives channels 0.5, which truncate to 127, so the result is
		/// 0xFF7F7F7F.
		/// </summary>
		protected int ColorLerp(int color1, int color2, float p)
		{
			RawColor4 colorF1 = RawColor4FromInt(color1);
			RawColor4 colorF2 = RawColor4FromInt(color2);
			RawColor4 ff =
				new RawColor4
				{
					R = colorF1.R + (colorF2.R - colorF1.R) * p,
					G = colorF1.G + (colorF2.G - colorF1.G) * p,
					B = colorF1.B + (colorF2.B - colorF1.B) * p,
					A = colorF1.A + (colorF2.A - colorF1.A) * p
				};
			return IntFromRawColor4(ff);
		}
		/// <summary>
		/// Linear interpolation: p = 0 gives value1 and p = 1 gives value2, and p outside 0..1
		/// extrapolates.
		/// </summary>
		protected float ValueLerp(float value1, float value2, float p)
		{
			return value1 + (value2 - value1) * p;
		}

		/// <summary>
		/// Splits p1 to p2 into alternating on and off pieces whose lengths cycle through the
		/// pattern array, emitting a vertex pair for each piece that is on. segmentLength,
		/// segmentIndex and slotDrawn carry the unfinished piece into the next call. For example,
		/// with scale 8, the 0xffff pattern {16,16} and a 40-long line, 0..16 is drawn, 16..32
		/// skipped and 32..40 drawn; 8 is left over and slotDrawn stays true.
		/// </summary>
		protected Vector3ColorInt[] CalculateLineSegments3D(Vector3 p1, Vector3 p2, LinePattern linePattern, int patternScale, int color1, int color2, ref float segmentLength, ref int segmentIndex, ref bool slotDrawn)
		{
			List<Vector3ColorInt> gllArrayList = new List<Vector3ColorInt>();
			// Pattern lengths are in units of patternScale / 8, so patternScale 8 gives lengths as
			// listed and 16 doubles them.
			float patternScaleLineWidth = patternScale / 8f;
			float[] segmentLengths = null;
			//These line patterns are hardwired.
			//Dot
			if ((uint)linePattern == 0xffff)
				segmentLengths = new float[]{16*patternScaleLineWidth, 16*patternScaleLineWidth};
			//Dash dot
			else if ((uint)linePattern == 0x3FFC030)
				segmentLengths = new float[] { 12 * patternScaleLineWidth, 10 * patternScaleLineWidth, 2 * patternScaleLineWidth, 10 * patternScaleLineWidth };
			//Small dot
			else if ((uint)linePattern == 0x0F0F0F0F)
				segmentLengths = new float[] { 4 * patternScaleLineWidth, 4 * patternScaleLineWidth};
			//Very small dot
			else if ((uint)linePattern == 0x55555555)
				segmentLengths = new float[] { patternScaleLineWidth, patternScaleLineWidth };
			// Any other pattern value leaves segmentLengths null and the result empty. A
			// zero-length segment also yields nothing, because the loop does not run.
			if (segmentLengths != null)
			{
				Vector3 dir = new Vector3(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
				float lineLength = dir.Length();
				dir.Normalize();
				float currentLength = 0;
				Vector3 start = p1;
				int segmentColor1 = color1;
				int segmentColor2 = color2;
				while (currentLength < lineLength)
				{
					float segmentLengthLocal = 0;
					// A non-zero carried length means the piece in progress continues from the
					// previous call or iteration. Only zero falls back to the current entry of the
					// pattern array.
					if (segmentLength != 0)
					{
						//use segment from previous 2D line segment that was stretched
						segmentLengthLocal = segmentLength;
					}
					else
						segmentLengthLocal = segmentLengths[segmentIndex];
					currentLength += segmentLengthLocal;

					Vector3 end;
					if (currentLength < lineLength)
					{
						end.X = start.X + segmentLengthLocal * dir.X;
						end.Y = start.Y + segmentLengthLocal * dir.Y;
						end.Z = start.Z + segmentLengthLocal * dir.Z;

						//Prepare for next
						segmentLength = segmentLengths[(segmentIndex + 1) % segmentLengths.Length];
						// The piece's end color is the line color interpolated at the fraction of
						// the length covered so far.
						segmentColor2 = ColorLerp(color1, color2, currentLength / lineLength);
					}
					else
					{
						//Last
						end.X = p2.X;
						end.Y = p2.Y;
						end.Z = p2.Z;
						if (slotDrawn)
						{
							gllArrayList.Add(new Vector3ColorInt(start.X, start.Y, start.Z, segmentColor1));
							gllArrayList.Add(new Vector3ColorInt(end.X, end.Y, end.Z, color2));
						}
						// The overshoot past p2 is the remainder of the current piece. slotDrawn
						// and segmentIndex are not advanced here, so the next segment continues
						// the same piece. An exact fit leaves 0, and the next call then reads
						// segmentLengths[segmentIndex].
						segmentLength = currentLength - lineLength;
						break;
					}
					if (slotDrawn)
					{
						gllArrayList.Add(new Vector3ColorInt(start.X, start.Y, start.Z, segmentColor1));
						gllArrayList.Add(new Vector3ColorInt(end.X, end.Y, end.Z, segmentColor2));
					}
					start = end;
					// On and off pieces alternate, and the pattern index wraps to 0 after the last
					// entry.
					slotDrawn = !slotDrawn;
					segmentIndex++;
					if (segmentIndex >= segmentLengths.Length)
						segmentIndex = 0;
					segmentColor1 = segmentColor2;
				}
			}
			return gllArrayList.ToArray();
		}

		/// <summary>
		/// Same splitting as the color overload, but it carries a float value per vertex instead of
		/// a packed color.
		/// </summary>
		protected Vector3Value[] CalculateLineSegments3D(Vector3 p1, Vector3 p2, LinePattern linePattern, int patternScale, float value1, float value2, ref float segmentLength, ref int segmentIndex, ref bool slotDrawn)
		{
			List<Vector3Value> gllArrayList = new List<Vector3Value>();
			float patternScaleLineWidth = patternScale / 8f;
			float[] segmentLengths = null;
			//These line patterns are hardwired.
			//Dot
			if ((uint)linePattern == 0xffff)
				segmentLengths = new float[] { 16 * patternScaleLineWidth, 16 * patternScaleLineWidth };
			//Dash dot
			else if ((uint)linePattern == 0x3FFC030)
				segmentLengths = new float[] { 12 * patternScaleLineWidth, 10 * patternScaleLineWidth, 2 * patternScaleLineWidth, 10 * patternScaleLineWidth };
			//Small dot
			else if ((uint)linePattern == 0x0F0F0F0F)
				segmentLengths = new float[] { 4 * patternScaleLineWidth, 4 * patternScaleLineWidth };
			//Very small dot
			else if ((uint)linePattern == 0x55555555)
				segmentLengths = new float[] { patternScaleLineWidth, patternScaleLineWidth };
			if (segmentLengths != null)
			{
				Vector3 dir = new Vector3(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
				float lineLength = dir.Length();
				dir.Normalize();
				float currentLength = 0;
				Vector3 start = p1;
				float segmentValue1 = value1;
				float segmentValue2 = value2;
				while (currentLength < lineLength)
				{
					float segmentLengthLocal = 0;
					if (segmentLength != 0)
					{
						//use segment from previous 2D line segment that was stretched
						segmentLengthLocal = segmentLength;
					}
					else
						segmentLengthLocal = segmentLengths[segmentIndex];
					currentLength += segmentLengthLocal;

					Vector3 end;
					if (currentLength < lineLength)
					{
						end.X = start.X + segmentLengthLocal * dir.X;
						end.Y = start.Y + segmentLengthLocal * dir.Y;
						end.Z = start.Z + segmentLengthLocal * dir.Z;

						//Prepare for next
						segmentLength = segmentLengths[(segmentIndex + 1) % segmentLengths.Length];
						// The piece's end value is interpolated at the fraction of the line
						// covered so far, as with the colors.
						segmentValue2 = ValueLerp(value1, value2, currentLength / lineLength);
					}
					else
					{
						//Last
						end.X = p2.X;
						end.Y = p2.Y;
						end.Z = p2.Z;
						if (slotDrawn)
						{
							gllArrayList.Add(new Vector3Value(start.X, start.Y, start.Z, segmentValue1));
							gllArrayList.Add(new Vector3Value(end.X, end.Y, end.Z, value2));
						}
						segmentLength = currentLength - lineLength;
						break;
					}
					if (slotDrawn)
					{
						gllArrayList.Add(new Vector3Value(start.X, start.Y, start.Z, segmentValue1));
						gllArrayList.Add(new Vector3Value(end.X, end.Y, end.Z, segmentValue2));
					}
					start = end;
					slotDrawn = !slotDrawn;
					segmentIndex++;
					if (segmentIndex >= segmentLengths.Length)
						segmentIndex = 0;
					segmentValue1 = segmentValue2;
				}
			}
			return gllArrayList.ToArray();
		}

		#endregion Create 3D hair line along path

		#region Apply90CWTransformationToTextureCoordinates
		/// <summary>
		/// Sets the four corner texture coordinates with u varying between the top and bottom edges
		/// and v between left and right. The quad bounds are taken from fLeft, fRight, fTop and
		/// fBottom, and the incoming values of the ref parameters are overwritten.
		/// </summary>
		protected void Apply90CWTransformationToTextureCoordinates(ref float xMin, ref float xMax, ref float yMin, ref float yMax, bool xAxisReversed, bool yAxisReversed,
			float fU, float fV, float u0, float v0, float fLeft, float fRight, float fTop, float fBottom,
			out float fTLu, out float fTLv, out float fTRu, out float fTRv, out float fBLu, out float fBLv, out float fBRu, out float fBRv
			)
		{
			fTLu = fU;
			fTLv = v0;
			fTRu = fU;
			fTRv = fV;
			fBLu = u0;
			fBLv = v0;
			fBRu = u0;
			fBRv = fV;
			yMin = fTop;
			yMax = fBottom;
			xMin = fLeft;
			xMax = fRight;

			// A reversed axis swaps its min and max, which mirrors the quad on that axis.
			if (yAxisReversed)
				Tools.Swap(ref yMin, ref yMax);

			if (xAxisReversed)
				Tools.Swap(ref xMin, ref xMax);
		}
		#endregion Apply90CWTransformationToTextureCoordinates

		#region UpdateTextureCoordinatesForFit
		/// <summary>
		/// Crops the texture coordinates on one axis so the image keeps its aspect ratio while
		/// filling a fW by fH area. For fW = 200, fH = 100 and a 100 by 100 image, the fill ratio 1
		/// is below 2, so V becomes 0.25..0.75 and U is kept. All sizes should be positive, since a
		/// zero height makes a ratio infinite or NaN.
		/// </summary>
		protected static void UpdateTextureCoordinatesForFit(float fW, float fH, ref float fUTL, ref float fVTL, ref float fUBR, ref float fVBR, float fImageWidth, float fImageHeight)
		{
			float fFillRatio = fImageWidth / fImageHeight;
			float fChartRectRatio = fW / fH;

			// Maintain aspect ratio:
			if (fFillRatio < fChartRectRatio)
			{
				float fNewImageWidth = fW / fFillRatio;
				float fNewV = (fNewImageWidth - fH) / fNewImageWidth / 2.0f;
				// u coordinates stays unchanged.
				fVTL = fNewV;
				fVBR = 1.0f - fNewV;
			}
			else
			{
				// For a 100 by 100 area and a 200 by 100 image, the new height is 200, so U
				// becomes 0.25..0.75. Equal ratios land here with fNewU = 0, which gives 0..1.
				float fNewImageHeight = fH * fFillRatio;
				float fNewU = (fNewImageHeight - fW) / fNewImageHeight / 2.0f;
				fUTL = fNewU;
				// v coordinates stays unchanged.
				fUBR = 1.0f - fNewU;
			}
		}
		#endregion UpdateTextureCoordinatesForFit

		#region RenderingEngineMessages

		/// <summary>
		/// Structure for EngineMessage.
		/// </summary>
		[Description("Structure for EngineMessage.")]
		public struct EngineMessageInfo
		{
			/// <summary>
			/// Message severity level.
			/// </summary>
			[Description("Message severity level.")]
			public MessageSeverity MessageSeverity;
			
			/// <summary>
			/// Message type.
			/// </summary>
			[Description("Message type.")]
			public EngineMessageType MessageType;
			
			/// <summary>
			/// Message description.
			/// </summary>
			[Description("Message description.")]
			public string Description;
			
			/// <summary>
			/// Message details.
			/// </summary>
			[Description("Message details.")]
			public string Details;
			
			/// <summary>
			/// Sender rendering engine.
			/// </summary>
			[Description("Sender rendering engine.")]
			public IRenderingEngine Sender;
			
			/// <summary>
			/// Source of the error.
			/// </summary>
			[Description("Source of the error.")]
			public Object Source;

			/// <summary>
			/// Time when error occured.
			/// </summary>
			[Description("Time when error occured.")]
			public DateTime TimeStamp;

			/// <summary>Constructor</summary>
			public EngineMessageInfo(MessageSeverity messageSeverity, EngineMessageType messageType, string description, string details, IRenderingEngine sender, object source, DateTime timeStamp)
			{
				// Clears every field first so the struct is fully assigned before the member
				// assignments that follow.
				this = default(EngineMessageInfo);
				MessageSeverity = messageSeverity;
				MessageType = messageType;
				Description = description;
				Details = details;
				Sender = sender;
				Source = source;
				TimeStamp = timeStamp;
			}

			/// <summary>To string</summary>
			public override string ToString()
			{
				// A null Sender or Source prints as empty text, and string concatenation also
				// treats null Description and Details as empty.
				return "MessageSeverity: " + MessageSeverity.ToString() + ", MessageType: " + MessageType.ToString() + ", Description: " + Description + ", Details: " + Details + ", Sender: " + (Sender != null ? Sender.ToString() : "") + ", Source: " + (Source != null ? Source.ToString() : "") + ", TimeStamp: " + TimeStamp.ToString();
			}
		}

		#endregion RenderingEngineMessages

		#region MultiThreader functions

		/// <summary>
		/// Array process info for a thread
		/// </summary>
		[Description("Array process info for a thread")]
		public struct ArrayProcessThreadInfo
		{
			/// <summary>
			/// Start array index
			/// </summary>
			[Description("Start array index")]
			public int StartIndex;
			/// <summary>
			/// Count to process within the array
			/// </summary>
			[Description("Count to process within the array")]
			public int Count;
		}

		#endregion MultiThreader functions

		#region native DLLs memory addresses

		private static System.IntPtr m_pToLibraryUser32 = IntPtr.Zero;
		private static System.IntPtr m_pToGetDpiForWindow = IntPtr.Zero;
		#endregion
	}
}
