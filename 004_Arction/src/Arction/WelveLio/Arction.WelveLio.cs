/*
 * Builds and post-processes triangle meshes for 3D chart rendering with SharpDX on Direct3D 9. The
 * shape factories (box, rounded and plain cylinders, cone, beveled box, pyramid, cylinder and tube
 * sectors) emit flat, unindexed triangle lists in which each run of three consecutive vertices is
 * one triangle. They finish by calling ComputeTriangleNormals to give each triangle a flat normal.
 * For indexed grids, SurfaceVerticeOptimizationMultiThreaded computes smooth per-vertex normals in
 * two phases. First, worker threads add face normals into private per-thread tables. Then adder
 * threads sum those tables over disjoint vertex ranges and write unit normals into the shared
 * vertex array, and this phase must not start before the first one ends. Other helpers expand
 * indexed meshes into flat lists, convert index widths, rotate normals inside a locked vertex
 * buffer, and answer ray–triangle and segment–segment queries.
 */
using System;
using System.Threading;
using SharpDX;
using System.ComponentModel;
using SharpDX.Direct3D9;
using VertexFormat = SharpDX.Direct3D9.VertexFormat;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WelveLio
{
	/// <summary>
	/// Static tools for 3D handling.
	/// </summary>
	[Description("Static tools for 3D handling.")]
	internal class ChartTools3D
	{
		/// <summary>
		/// Work item for one first-phase thread. It is passed boxed as the object argument of
		/// SurfaceNormalMeshWorker, so each thread works on its own copy of the struct while the
		/// arrays it holds are shared references.
		/// </summary>
		internal struct SurfaceNormalMeshArgs
		{
			/// <summary>
			/// Vertex array that is only read in this phase, for positions. All compute threads
			/// share it and none of them writes to it.
			/// </summary>
			internal RegularGridMeshVertex[] gridVertices;
			
			/// <summary>
			/// Triangle-list indices, three per triangle. Every thread reads the same array but
			/// only the slice given by startIndex and count.
			/// </summary>
			internal uint[] gridIndices;

			/// <summary>
			/// Offset into gridIndices, counted in indices and not in triangles. The first slice
			/// starts at the first chunk's StartIndex, and each later slice starts right where the
			/// previous one ended.
			/// </summary>
			internal int startIndex;

			/// <summary>
			/// Number of indices in the slice: the chunk's triangle count times three, so the
			/// worker steps through whole triangles only.
			/// </summary>
			internal int count;

			internal bool yZInvert;

			/// <summary>
			/// Private accumulation table with one entry per grid vertex. A fresh table is
			/// allocated for each thread, so no two threads ever add into the same array and no
			/// locking is needed; the adder phase sums these tables afterwards.
			/// </summary>
			internal Vector3[] normals;

			/// <summary>
			/// Signalled by the worker when its slice is done. It is null when the caller starts
			/// dedicated threads and joins them instead.
			/// </summary>
			internal ManualResetEvent manualResetEvent;

		}
		//Join resulting surface normal table parts together from multiple threads.
		internal struct SurfaceNormalTableAdderArgs
		{
			/// <summary>
			/// One normal table per compute thread, each indexed by vertex number. An adder reads
			/// entry v from every table and sums them.
			/// </summary>
			internal Vector3[][] sourceNormalTables;

			/// <summary>
			/// How many tables to sum. The caller sets it to the number of compute threads, which
			/// is also the length of sourceNormalTables.
			/// </summary>
			internal int normalTablesCount;
			
			/// <summary>
			/// First vertex of this adder's range. The adder writes only the normal field of
			/// vertices in [startIndex, startIndex + count).
			/// </summary>
			internal int startIndex;
			
			/// <summary>
			/// Number of vertices in the range. The range comes from splitting the vertex count,
			/// not the triangle count.
			/// </summary>
			internal int count;

			/// <summary>
			/// When true, the summed normal is negated after it is scaled to unit length.
			/// </summary>
			internal bool yZInvert;

			/// <summary>
			/// Destination of the smoothed normals. Positions and colours are left untouched.
			/// </summary>
			internal RegularGridMeshVertex[] gridVertices;

			/// <summary>
			/// Signalled after the range is written; null when dedicated threads are joined.
			/// </summary>
			internal ManualResetEvent manualResetEvent;

		}
		//Surface normal computation arguments for SingleRegularGridMeshVertex arrays.
		internal struct SurfaceNormalMeshArgsSingle
		{
			/// <summary>
			/// Vertex array read for positions only, shared by all compute threads of the
			/// single-vertex pipeline.
			/// </summary>
			internal SingleRegularGridMeshVertex[] gridVertices;

			internal uint[] gridIndices;

			/// <summary>
			/// Index offset of this thread's slice, counted in indices; the next slice begins at
			/// startIndex + count.
			/// </summary>
			internal int startIndex;

			/// <summary>
			/// Slice length in indices, a triangle count times three.
			/// </summary>
			internal int count;

			internal bool yZInvert;

			/// <summary>
			/// Per-thread table with one entry per vertex. Only the owning worker writes it, and it
			/// is read later by SurfaceNormalTableAdderSingle.
			/// </summary>
			internal Vector3[] normals;

			/// <summary>
			/// Signalled at the end of the worker; null when dedicated threads are joined.
			/// </summary>
			internal ManualResetEvent manualResetEvent;

		}
		//Join resulting surface normal table parts together from multiple threads.
		internal struct SurfaceNormalTableAdderArgsSingle
		{
			/// <summary>
			/// Per-thread normal tables produced by SurfaceNormalMeshWorkerSingle, all indexed by
			/// vertex.
			/// </summary>
			internal Vector3[][] sourceNormalTables;

			internal int normalTablesCount;
			
			/// <summary>
			/// First vertex of the range this adder normalizes and writes.
			/// </summary>
			internal int startIndex;
			
			/// <summary>
			/// Vertex count of the range.
			/// </summary>
			internal int count;

			internal bool yZInvert;

			/// <summary>
			/// Destination array whose normal fields in the range are overwritten.
			/// </summary>
			internal SingleRegularGridMeshVertex[] gridVertices;

			internal ManualResetEvent manualResetEvent;

		}

		/// <summary>
		/// A quarter turn (π/2) in single precision, for float matrix and vector math.
		/// </summary>
		internal const float PIhalf = (float)(System.Math.PI / 2f);
		/// <summary>
		/// The same quarter turn in double precision. The profile builders assign it to the last
		/// step of a quarter arc so the final point lands exactly at π/2 rather than on a sum of
		/// rounded steps.
		/// </summary>
		internal const double PIhalfD = (System.Math.PI / 2d);

		internal const float EPSILON = 0.01f;
		
		/// <summary>
		/// Rotates direction v by angleDeg degrees about Z, then projects the two corner vectors
		/// (Width, Height) and (Width, −Height) onto that direction and returns the longer
		/// projection length. The rectangle's position is ignored, and full width and height are
		/// used rather than halves. Example: rc 4×2, angle 0, v=(1,0) gives projections (4,0) and
		/// (4,0), so it returns 4; with v=(0,1) both are length 2, so it returns 2. A zero v gives
		/// 0/0, so the result is NaN.
		/// </summary>
		internal static float RectangleLineIntersection(Rectangle rc, double angleDeg, Vector2 v)
		{
			Vector2 lineAngle = v;
			if (angleDeg != 0)
			{
				// Degrees are converted to radians, and the Z rotation turns v within the XY
				// plane. An angle of exactly 0 skips the matrix and uses v as given.
				lineAngle = Vector2.TransformCoordinate(v, Matrix.RotationZ((float)(angleDeg * System.Math.PI / 180.0)));
			}

			//get intersection
			Vector2 a = new Vector2(rc.Width, rc.Height);
			// The second corner mirrors the first in Y, so both diagonal directions are tried and
			// the wider extent along the line wins.
			Vector2 b = new Vector2(rc.Width, -rc.Height);

			// Vector projection (a·d / d·d)·d. Dividing by d·d makes the result independent of the
			// length of v, so v need not be a unit vector.
			Vector2 ab = Vector2.Dot(a, lineAngle) / Vector2.Dot(lineAngle, lineAngle) * lineAngle;
			Vector2 bb = Vector2.Dot(b, lineAngle) / Vector2.Dot(lineAngle, lineAngle) * lineAngle;

			float aLength = ab.Length();
			float bLength = bb.Length();

			// A tie returns bLength, which is the same value.
			if (aLength > bLength)
			{
				return aLength;
			}
			else
			{
				return bLength;
			}
		}
		/// <summary>
		/// Expands an indexed grid into a flat triangle list by gathering the vertex named by each
		/// index. The result needs no index buffer. sIndices and rIndices hold vertex arrays
		/// despite their names.
		/// </summary>
		internal static GridMeshData ConvertFromStripGridToTriGrid(GridMeshData gmdata)
		{
			GridMeshData newTriGrid = new GridMeshData();
			// Default grid type; it stays TriGrid when there are no single-precision vertices,
			// including when neither vertex array is set.
			newTriGrid.gridType = GridType.TriGrid;

			// The single-vertex array takes precedence; rIndices is looked at only when sIndices
			// is null.
			if (gmdata.sIndices != null)
			{
				newTriGrid.gridType = GridType.TriGridSingle;
				// indicesForDeleting is preferred over indicesInUse when both are present. If
				// neither is set, the output array stays null.
				if (gmdata.indicesForDeleting != null)
				{
					int count = gmdata.indicesForDeleting.Length;

					newTriGrid.sIndices = new SingleRegularGridMeshVertex[count];
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						// Gathers in index order. Example: indices {2,0,1} produce [v2, v0, v1],
						// so a vertex used by several triangles is copied once per use.
						newTriGrid.sIndices[idIndex] = gmdata.sIndices[gmdata.indicesForDeleting[idIndex]];
					}
				}
				else if (gmdata.indicesInUse != null)
				{
					int count = gmdata.indicesInUse.Length;

					newTriGrid.sIndices = new SingleRegularGridMeshVertex[count];
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						// indicesInUse entries need an explicit cast to int to serve as array
						// subscripts.
						newTriGrid.sIndices[idIndex] = gmdata.sIndices[(int)gmdata.indicesInUse[idIndex]];
					}
				}
			}
			else if (gmdata.rIndices != null)
			{
				if (gmdata.indicesForDeleting != null)
				{
					int count = gmdata.indicesForDeleting.Length;

					newTriGrid.rIndices = new RegularGridMeshVertex[count];
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						newTriGrid.rIndices[idIndex] = gmdata.rIndices[gmdata.indicesForDeleting[idIndex]];
					}
				}
				else if (gmdata.indicesInUse != null)
				{
					int count = gmdata.indicesInUse.Length;

					newTriGrid.rIndices = new RegularGridMeshVertex[count];
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						newTriGrid.rIndices[idIndex] = gmdata.rIndices[(int)gmdata.indicesInUse[idIndex]];
					}
				}
			}

			// The returned grid shares no arrays with the input; vertex structs are copied element
			// by element.
			return newTriGrid;
		}
		/// <summary>
		/// Same expansion for TriangleMeshData. It picks the vertex array by mesh type and, for
		/// triangles, by the textured flag. The output holds one vertex per index in the same order
		/// as the chosen index list.
		/// </summary>
		internal static TriangleMeshData ConvertFromStripGridToTriGrid(TriangleMeshData meshData, bool textured)
		{
			// A null mesh yields null rather than an empty result.
			if (meshData == null)
			{
				return null;
			}

			TriangleMeshData newTriGrid = new TriangleMeshData();

			// Only Triangles and Lines are handled. Any other mesh type returns a new object with
			// default fields and no vertices.
			if (meshData.meshType == TriangleMeshType.Triangles)
			{
				newTriGrid.meshType = TriangleMeshType.Triangles;
				// As in the grid overload, indicesForDeleting wins over indicesInUse, and when
				// neither is set the vertex arrays stay null.
				if (meshData.indicesForDeleting != null)
				{
					int count = meshData.indicesForDeleting.Length;
					// textured selects which vertex array is read and written. The flag must match
					// the array actually filled in meshData, or the gather reads a null array.
					if (textured)
					{
						try
						{
							// Large arrays can fail to allocate. On OutOfMemoryException the code
							// forces a garbage collection and allocates once more; if that second
							// attempt also fails, the exception propagates to the caller.
							newTriGrid.texturedVertices = new TexturedMeshVertex[count];
						}
						catch (OutOfMemoryException)
						{
							GC.Collect();
							newTriGrid.texturedVertices = new TexturedMeshVertex[count];
						}
						for (int idIndex = 0; idIndex < count; idIndex++)
						{
							// Gather step: output slot i receives the vertex named by index i.
							newTriGrid.texturedVertices[idIndex] = meshData.texturedVertices[meshData.indicesForDeleting[idIndex]];
						}
					}
					else
					{
						try
						{
							newTriGrid.vertices = new MeshVertex[count];
						}
						catch (OutOfMemoryException)
						{
							GC.Collect();
							newTriGrid.vertices = new MeshVertex[count];
						}
						for (int idIndex = 0; idIndex < count; idIndex++)
						{
							newTriGrid.vertices[idIndex] = meshData.vertices[meshData.indicesForDeleting[idIndex]];
						}
					}
				}
				else if (meshData.indicesInUse != null)
				{
					int count = meshData.indicesInUse.Length;
					if (textured)
					{
						try
						{
							newTriGrid.texturedVertices = new TexturedMeshVertex[count];
						}
						catch (OutOfMemoryException)
						{
							GC.Collect();
							newTriGrid.texturedVertices = new TexturedMeshVertex[count];
						}
						for (int idIndex = 0; idIndex < count; idIndex++)
						{
							// indicesInUse values are cast to int before subscripting, as in the
							// other branches.
							newTriGrid.texturedVertices[idIndex] = meshData.texturedVertices[(int)meshData.indicesInUse[idIndex]];
						}
					}
					else
					{
						try
						{
							newTriGrid.vertices = new MeshVertex[count];
						}
						catch (OutOfMemoryException)
						{
							GC.Collect();
							newTriGrid.vertices = new MeshVertex[count];
						}
						for (int idIndex = 0; idIndex < count; idIndex++)
						{
							newTriGrid.vertices[idIndex] = meshData.vertices[(int)meshData.indicesInUse[idIndex]];
						}
					}
				}
			}
			else if (meshData.meshType == TriangleMeshType.Lines)
			{
				// Lines meshes carry no texture variant, so textured is ignored here and
				// lineVertices is the only array filled.
				newTriGrid.meshType = TriangleMeshType.Lines;
				if (meshData.indicesForDeleting != null)
				{
					int count = meshData.indicesForDeleting.Length;
					try
					{
						newTriGrid.lineVertices = new LineVertex[count];
					}
					catch (OutOfMemoryException)
					{
						newTriGrid.lineVertices = new LineVertex[count];
						GC.Collect();
					}
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						newTriGrid.lineVertices[idIndex] = meshData.lineVertices[meshData.indicesForDeleting[idIndex]];
					}
				}
				else if (meshData.indicesInUse != null)
				{
					int count = meshData.indicesInUse.Length;
					try
					{
						newTriGrid.lineVertices = new LineVertex[count];
					}
					catch (OutOfMemoryException)
					{
						GC.Collect();
						newTriGrid.lineVertices = new LineVertex[count];
					}
					for (int idIndex = 0; idIndex < count; idIndex++)
					{
						newTriGrid.lineVertices[idIndex] = meshData.lineVertices[(int)meshData.indicesInUse[idIndex]];
					}
				}
			}

			// Fields not set above keep their default values in the new object.
			return newTriGrid;
		}

		/// <summary>
		/// Second-phase job. For each vertex in its range it adds that vertex's entries from every
		/// per-thread table, scales the sum to unit length and stores it as the vertex normal. It
		/// runs only after all first-phase workers have finished, because it reads every table at
		/// each vertex.
		/// </summary>
		private static void SurfaceNormalTableAdder(object fArgs)
		{
			SurfaceNormalTableAdderArgs args = (SurfaceNormalTableAdderArgs)fArgs;

			int startIndex = args.startIndex;
			int endIndex = startIndex + args.count;

			Vector3 av;
			float mag, scale;
			// The sign is chosen once, outside the loop; it is folded into scale so negation costs
			// no extra pass.
			float flip = args.yZInvert ? -1f : 1f;
			RegularGridMeshVertex[] rectangularGridVertices = args.gridVertices;
			
			// Each adder writes only vertices inside its own range, and that is why several adders
			// can share gridVertices.
			for (int v = startIndex; v < endIndex; v++)
			{
				av.X = 0;
				av.Y = 0;
				av.Z = 0;

				// Summing across tables merges contributions from triangles that different threads
				// processed. Example: a vertex shared by triangles in slices 0 and 1 gets one part
				// from table 0 and one from table 1.
				for (int t = 0; t < args.normalTablesCount; t++)
				{
					av.X += (args.sourceNormalTables[t][v]).X;
					av.Y += (args.sourceNormalTables[t][v]).Y;
					av.Z += (args.sourceNormalTables[t][v]).Z;
				}

				// Euclidean length of the summed vector, computed in double and cast back to
				// float.
				mag = (float)System.Math.Sqrt(av.X * av.X + av.Y * av.Y + av.Z * av.Z);

				// A zero sum, such as for a vertex no triangle references or whose contributions
				// cancel, leaves its existing normal unchanged instead of dividing by zero.
				if (mag != 0)
				{
					// Example: sum (0, 0, −0.5) has mag 0.5, so with yZInvert false scale is 2 and
					// the normal becomes (0, 0, −1); with yZInvert true it becomes (0, 0, 1).
					scale = flip / mag;

					rectangularGridVertices[v].normal.X = scale * av.X;
					rectangularGridVertices[v].normal.Y = scale * av.Y;
					rectangularGridVertices[v].normal.Z = scale * av.Z;
				}
			}

			// Signalling last ensures the waiter is released only after every normal in the range
			// is written.
			if (args.manualResetEvent != null)
			{
				args.manualResetEvent.Set();
			}
		}
		/// <summary>
		/// Single-vertex twin of SurfaceNormalTableAdder. It sums the per-thread tables for its
		/// vertex range, scales the sum to unit length, applies the sign, and leaves vertices with
		/// a zero sum unchanged.
		/// </summary>
		private static void SurfaceNormalTableAdderSingle(object fArgs)
		{
			SurfaceNormalTableAdderArgsSingle args = (SurfaceNormalTableAdderArgsSingle)fArgs;

			int startIndex = args.startIndex;
			int endIndex = startIndex + args.count;

			Vector3 av;
			float mag, scale;
			// −1 when yZInvert is set, otherwise 1; multiplied into scale below.
			float flip = args.yZInvert ? -1f : 1f;
			SingleRegularGridMeshVertex[] rectangularGridVertices = args.gridVertices;
			
			for (int v = startIndex; v < endIndex; v++)
			{
				av.X = 0;
				av.Y = 0;
				av.Z = 0;

				for (int t = 0; t < args.normalTablesCount; t++)
				{
					av.X += (args.sourceNormalTables[t][v]).X;
					av.Y += (args.sourceNormalTables[t][v]).Y;
					av.Z += (args.sourceNormalTables[t][v]).Z;
				}

				mag = (float)System.Math.Sqrt(av.X * av.X + av.Y * av.Y + av.Z * av.Z);

				// A zero magnitude skips the write, so the vertex keeps its previous normal.
				if (mag != 0)
				{
					scale = flip / mag;

					rectangularGridVertices[v].normal.X = scale * av.X;
					rectangularGridVertices[v].normal.Y = scale * av.Y;
					rectangularGridVertices[v].normal.Z = scale * av.Z;
				}
			}

			if (args.manualResetEvent != null)
			{
				args.manualResetEvent.Set();
			}
		}
		/// <summary>
		/// Runs on a helper thread and blocks until every event in the array is signalled.
		/// WaitHandle.WaitAll over several handles is not supported on an STA thread, so the
		/// callers start this on a thread set to MTA and then join that thread.
		/// </summary>
		private static void WaitEvent(object param)
		{
			ManualResetEvent[] evTable = param as ManualResetEvent[];

			WaitHandle.WaitAll(evTable);
		}
		/// <summary>
		/// Computes smooth per-vertex normals for an indexed triangle grid, writing into
		/// gridVertices[*].normal. Phase one splits the triangles among threads that add face
		/// normals into per-thread tables; phase two splits the vertices among threads that sum and
		/// normalize. In both modes the method blocks until phase two ends, since the caller joins
		/// either the dedicated threads or the waiter thread. awaitThreads only chooses between
		/// thread-pool work items with events and dedicated threads.
		/// </summary>
		internal static void SurfaceVerticeOptimizationMultiThreaded(RegularGridMeshVertex[] gridVertices, uint[] gridIndices, bool yZInvert, int maxThreads, bool awaitThreads)
		{
			int gridVerticesCount = gridVertices.Length;
			int indicesCount = gridIndices.Length;
			// The work is split by triangle count, indicesCount / 3. Integer division drops any
			// trailing one or two indices.
			ArrayProcessThreadInfo[] nrmThreadInfo = ChartTools.DivideArrayForThreads(indicesCount / 3, maxThreads);
			int normalThreds = nrmThreadInfo.Length;
			// Keeps a copy of each work item so that phase two can collect the per-thread normal
			// tables afterwards.
			SurfaceNormalMeshArgs[] aargs = new SurfaceNormalMeshArgs[normalThreds];
			Thread[] th = new Thread[normalThreds];
			ManualResetEvent[] ev = null;
			Thread threadWaiter = null;

			// Pool mode: one unsignalled event per work item, plus a waiter thread that blocks on
			// all of them.
			if(awaitThreads)
			{
				ev = new ManualResetEvent[normalThreds];
				for(int i = 0; i < normalThreds; i++)
				{
					ev[i] = new ManualResetEvent(false);
				}
				threadWaiter = new Thread(WaitEvent);
				threadWaiter.Name = "WelveLio LanneRen.LanneRenSurface3D WaitEvent thread for optimize";
				threadWaiter.SetApartmentState(ApartmentState.MTA);
				// The waiter is started before any work is queued. The events start unsignalled,
				// so it cannot return before every worker has called Set.
				threadWaiter.Start(ev);
			}

			// Slices are laid end to end from the first chunk's start, so chunk start indices
			// after the first are not read.
			int startIndex = nrmThreadInfo[0].StartIndex;
			//DATA COMPUTE THREADS
			SurfaceNormalMeshArgs args;
			for (int threadCounter = 0; threadCounter < normalThreds; threadCounter++)
			{
				args = new SurfaceNormalMeshArgs();
				args.gridVertices = gridVertices;
				args.gridIndices = gridIndices;
				args.startIndex = startIndex;
				// Count is converted from triangles to indices. Example: a chunk of 100 triangles
				// covers 300 indices.
				args.count = nrmThreadInfo[threadCounter].Count * 3;
				args.yZInvert = yZInvert;
				// Each thread gets its own zeroed table as long as the whole vertex array, so
				// memory grows as threads × vertices.
				args.normals = new Vector3[gridVerticesCount];

				// The struct is copied into aargs before the event is set below. The stored copy
				// has no event but holds the same normals array reference, which is all phase two
				// needs.
				aargs[threadCounter] = args;

				if(awaitThreads)
				{
					args.manualResetEvent = ev[threadCounter];
					// The boxed copy passed here does include the event, so the pool worker can
					// signal completion.
					ThreadPool.QueueUserWorkItem(new WaitCallback(SurfaceNormalMeshWorker), args);
				}
				else
				{
					args.manualResetEvent = null;
					ParameterizedThreadStart pts = new ParameterizedThreadStart(SurfaceNormalMeshWorker);
					Thread thr = new Thread(pts);
					thr.Name = "WelveLio LanneRen.LanneRenSurface3D SurfaceNormalMeshWorker thread";
					th[threadCounter] = thr;
					thr.Start(args);
				}

				// The next slice begins right after this one.
				startIndex += args.count;
			}
			// Barrier between the phases: the adders read every table, so all workers must be
			// finished first.
			if (awaitThreads)
			{
				threadWaiter.Join();
			}
			else
			{
				for (int joinI = 0; joinI < normalThreds; joinI++)
				{
					th[joinI].Join();
				}
			}

			//DATA ADDING, this has to be executed after all threads have processed in image above, because we need join lists together.
			ArrayProcessThreadInfo[] nrmAdderThreadInfo = ChartTools.DivideArrayForThreads(gridVerticesCount, maxThreads);
			int normalAddeThreds = nrmAdderThreadInfo.Length;
			SurfaceNormalTableAdderArgs[] fafargs = new SurfaceNormalTableAdderArgs[normalAddeThreds];
			// A fresh thread array, because the adder count may differ from the worker count.
			th = new Thread[normalAddeThreds];
			if (awaitThreads)
			{
				// New events and a second waiter for phase two, following the same protocol as
				// phase one.
				ev = new ManualResetEvent[normalAddeThreds];
				for(int i = 0; i < normalAddeThreds; i++)
				{
					ev[i] = new ManualResetEvent(false);
				}
				threadWaiter = new Thread(WaitEvent);
				threadWaiter.Name = "WelveLio LanneRen.LanneRenSurface3D WaitEvent thread for optimize 2";
				threadWaiter.SetApartmentState(ApartmentState.MTA);
				threadWaiter.Start(ev);
			}

			// Collects the per-thread tables filled in phase one, in thread order.
			Vector3[][] normalTables = new Vector3[normalThreds][];
			for(int i = 0; i < normalThreds; i++)
			{
				normalTables[i] = aargs[i].normals;
			}

			for (int threadCounter = 0; threadCounter < normalAddeThreds; threadCounter++)
			{
				SurfaceNormalTableAdderArgs fargs = new SurfaceNormalTableAdderArgs();
				fargs.startIndex = nrmAdderThreadInfo[threadCounter].StartIndex;
				fargs.count = nrmAdderThreadInfo[threadCounter].Count;
				fargs.sourceNormalTables = normalTables;
				fargs.gridVertices = gridVertices;
				// Every adder sums all tables, whichever thread produced them.
				fargs.normalTablesCount = normalThreds;
				fargs.yZInvert = yZInvert;
				// Stored before the event is assigned; only the boxed copy passed on below carries
				// the event.
				fafargs[threadCounter] = fargs;

				if (awaitThreads)
				{
					fargs.manualResetEvent = ev[threadCounter];
					ThreadPool.QueueUserWorkItem(new WaitCallback(SurfaceNormalTableAdder), fargs);
				}
				else
				{
					fargs.manualResetEvent = null;
					ParameterizedThreadStart pts = new ParameterizedThreadStart(SurfaceNormalTableAdder);
					Thread thr = new Thread(pts);
					thr.Name = "WelveLio LanneRen.LanneRenSurface3D SurfaceNormalTableAdder thread for optimize 2";
					th[threadCounter] = thr;
					thr.Start(fargs);
				}
			}
			// In pool mode, joining the waiter means all adders have signalled, so the method can
			// return.
			if (awaitThreads)
			{
				threadWaiter.Join();
				return;
			}
			// Dedicated-thread mode: wait for each adder before returning.
			for (int threadCounter = 0; threadCounter < normalAddeThreds; threadCounter++)
			{
				th[threadCounter].Join();
			}
		}
		/// <summary>
		/// First-phase job. For each triangle in its index slice it computes a scaled face normal
		/// and adds it to the table entries of the triangle's three vertices. It reads gridVertices
		/// and writes only its own normals table.
		/// </summary>
		private static void SurfaceNormalMeshWorker(object fArgs)
		{
			SurfaceNormalMeshArgs args = (SurfaceNormalMeshArgs)fArgs;

			int startIndex = args.startIndex;
			int endIndex = startIndex + args.count;

			RegularGridMeshVertex[] rectangularGridVertices = args.gridVertices;
			
			uint[] gridIndice = args.gridIndices;
			
			uint index0, index1, index2;
			
			Vector3 v1, v2, vv;
			Vector3 normal;

			float mag, scale;

			Vector3[] normals = args.normals;
			
			// Steps in whole triangles: tri indexes the first of three consecutive indices.
			for (int tri = startIndex; tri < endIndex; tri+=3)
			{
				index0 = gridIndice[tri];
				index1 = gridIndice[tri + 1];
				index2 = gridIndice[tri + 2];
				
				// v1 becomes the edge from vertex index0 to vertex index1.
				vv = rectangularGridVertices[index1].position;
				v2 = rectangularGridVertices[index0].position;
				v1.X = vv.X - v2.X;
				v1.Y = vv.Y - v2.Y;
				v1.Z = vv.Z - v2.Z;

				// The variable normal temporarily holds the second edge, from index0 to index2.
				vv = rectangularGridVertices[index2].position;
				normal.X = vv.X - v2.X;
				normal.Y = vv.Y - v2.Y;
				normal.Z = vv.Z - v2.Z;

				// Triangles whose edge Y difference is negative infinity are skipped, so they add
				// nothing to any vertex's sum.
				if (v1.Y == float.NegativeInfinity || normal.Y == float.NegativeInfinity)
				{
					continue;
				}

				// Cross product of edge1 and edge2, perpendicular to the triangle plane.
				vv.X = v1.Y * normal.Z - v1.Z * normal.Y;
				vv.Y = v1.Z * normal.X - v1.X * normal.Z;
				vv.Z = v1.X * normal.Y - v1.Y * normal.X;

				// This is the squared length, not the length.
				mag = vv.X * vv.X + vv.Y * vv.Y + vv.Z * vv.Z;
				if (mag != 0)
				{
					// Scaling by −1 over the squared length gives a vector opposite to the cross
					// product with length 1 / |cross|. Example: cross (0, 0, 2) has mag 4, so
					// scale is −0.25 and the contribution is (0, 0, −0.5). The adder later scales
					// the sum to unit length, so only directions and these relative weights
					// matter.
					scale = (-1) / mag;
					vv.X = vv.X * scale;
					vv.Y = vv.Y * scale;
					vv.Z = vv.Z * scale;
				}//end of if

				//Add normals per triangle to each vertex within normals lookup list.
				normals[index0].X += vv.X; normals[index0].Y += vv.Y; normals[index0].Z += vv.Z;
				normals[index1].X += vv.X; normals[index1].Y += vv.Y; normals[index1].Z += vv.Z;
				normals[index2].X += vv.X; normals[index2].Y += vv.Y; normals[index2].Z += vv.Z;
				
			}//end of foreach(triangle)
			
			// Signalled after the last write so that the waiter never releases while the table is
			// still being filled.
			if (args.manualResetEvent != null)
			{
				args.manualResetEvent.Set();
			}
		}
		/// <summary>
		/// Single-vertex twin of the grid overload with the same two-phase protocol. Per-thread
		/// tables are filled by SurfaceNormalMeshWorkerSingle, then summed and scaled to unit
		/// length by SurfaceNormalTableAdderSingle, and the method blocks until all writes to
		/// gridVertices are done.
		/// </summary>
		internal static void SurfaceVerticeOptimizationMultiThreaded(SingleRegularGridMeshVertex[] gridVertices, uint[] gridIndices, bool yZInvert, int maxThreads, bool awaitThreads)
		{
			int gridVerticesCount = gridVertices.Length;
			int indicesCount = gridIndices.Length;
			// Phase one is split by triangle count; leftover indices beyond a multiple of three
			// are dropped.
			ArrayProcessThreadInfo[] nrmThreadInfo = ChartTools.DivideArrayForThreads(indicesCount / 3, maxThreads);
			int normalThreds = nrmThreadInfo.Length;
			SurfaceNormalMeshArgsSingle[] aargs = new SurfaceNormalMeshArgsSingle[normalThreds];
			Thread[] th = new Thread[normalThreds];
			ManualResetEvent[] ev = null;
			Thread threadWaiter = null;

			if (awaitThreads)
			{
				ev = new ManualResetEvent[normalThreds];
				for (int i = 0; i < normalThreds; i++)
				{
					ev[i] = new ManualResetEvent(false);
				}
				threadWaiter = new Thread(WaitEvent);
				threadWaiter.Name = "WelveLio LanneRen.LanneRenSurface3D WaitEvent thread for optimize";
				threadWaiter.SetApartmentState(ApartmentState.MTA);
				threadWaiter.Start(ev);
			}

			int startIndex = nrmThreadInfo[0].StartIndex;
			//DATA COMPUTE THREADS
			SurfaceNormalMeshArgsSingle args;
			for (int threadCounter = 0; threadCounter < normalThreds; threadCounter++)
			{
				args = new SurfaceNormalMeshArgsSingle();
				args.gridVertices = gridVertices;
				args.gridIndices = gridIndices;
				args.startIndex = startIndex;
				args.count = nrmThreadInfo[threadCounter].Count * 3;
				args.yZInvert = yZInvert;
				// A private full-length table per thread, so the workers need no locking.
				args.normals = new Vector3[gridVerticesCount];

				// Copied before the event is assigned; the copy keeps the shared normals reference
				// used in phase two.
				aargs[threadCounter] = args;

				if (awaitThreads)
				{
					args.manualResetEvent = ev[threadCounter];
					ThreadPool.QueueUserWorkItem(new WaitCallback(SurfaceNormalMeshWorkerSingle), args);
				}
				else
				{
					args.manualResetEvent = null;
					ParameterizedThreadStart pts = new ParameterizedThreadStart(SurfaceNormalMeshWorkerSingle);
					Thread thr = new Thread(pts);
					thr.Name = "WelveLio LanneRen.LanneRenSurface3D SurfaceNormalMeshWorker thread";
					th[threadCounter] = thr;
					thr.Start(args);
				}

				// Slices are contiguous, each beginning where the previous one ended.
				startIndex += args.count;
			}
			// All workers must finish before the tables are summed.
			if (awaitThreads)
			{
				threadWaiter.Join();
			}
			else
			{
				for (int joinI = 0; joinI < normalThreds; joinI++)
				{
					th[joinI].Join();
				}
			}

			//DATA ADDING, this has to be executed after all threads have processed in image above, because we need join lists together.
			ArrayProcessThreadInfo[] nrmAdderThreadInfo = ChartTools.DivideArrayForThreads(gridVerticesCount, maxThreads);
			int normalAddeThreds = nrmAdderThreadInfo.Length;
			SurfaceNormalTableAdderArgsSingle[] fafargs = new SurfaceNormalTableAdderArgsSingle[normalAddeThreds];
			th = new Thread[normalAddeThreds];
			if (awaitThreads)
			{
				ev = new ManualResetEvent[normalAddeThreds];
				for (int i = 0; i < normalAddeThreds; i++)
				{
					ev[i] = new ManualResetEvent(false);
				}
				threadWaiter = new Thread(WaitEvent);
				threadWaiter.Name = "WelveLio LanneRen.LanneRenSurface3D WaitEvent thread for optimize 2";
				threadWaiter.SetApartmentState(ApartmentState.MTA);
				threadWaiter.Start(ev);
			}

			// Gathers the phase-one tables for the adders.
			Vector3[][] normalTables = new Vector3[normalThreds][];
			for (int i = 0; i < normalThreds; i++)
			{
				normalTables[i] = aargs[i].normals;
			}

			for (int threadCounter = 0; threadCounter < normalAddeThreds; threadCounter++)
			{
				SurfaceNormalTableAdderArgsSingle fargs = new SurfaceNormalTableAdderArgsSingle();
				fargs.startIndex = nrmAdderThreadInfo[threadCounter].StartIndex;
				fargs.count = nrmAdderThreadInfo[threadCounter].Count;
				fargs.sourceNormalTables = normalTables;
				fargs.gridVertices = gridVertices;
				fargs.normalTablesCount = normalThreds;
				fargs.yZInvert = yZInvert;
				fafargs[threadCounter] = fargs;

				if (awaitThreads)
				{
					fargs.manualResetEvent = ev[threadCounter];
					ThreadPool.QueueUserWorkItem(new WaitCallback(SurfaceNormalTableAdderSingle), fargs);
				}
				else
				{
					fargs.manualResetEvent = null;
					ParameterizedThreadStart pts = new ParameterizedThreadStart(SurfaceNormalTableAdderSingle);
					Thread thr = new Thread(pts);
					thr.Name = "WelveLio LanneRen.LanneRenSurface3D SurfaceNormalTableAdder thread for optimize 2";
					th[threadCounter] = thr;
					thr.Start(fargs);
				}
			}
			// The waiter's return means every adder has signalled.
			if (awaitThreads)
			{
				threadWaiter.Join();
				return;
			}
			for (int threadCounter = 0; threadCounter < normalAddeThreds; threadCounter++)
			{
				th[threadCounter].Join();
			}
		}
		/// <summary>
		/// Single-vertex twin of SurfaceNormalMeshWorker. Each triangle contributes −cross /
		/// |cross|² to its three vertices' entries in the private table, and triangles whose edge Y
		/// difference is negative infinity are skipped.
		/// </summary>
		private static void SurfaceNormalMeshWorkerSingle(object fArgs)
		{
			SurfaceNormalMeshArgsSingle args = (SurfaceNormalMeshArgsSingle)fArgs;

			int startIndex = args.startIndex;
			int endIndex = startIndex + args.count;

			SingleRegularGridMeshVertex[] rectangularGridVertices = args.gridVertices;

			uint[] gridIndice = args.gridIndices;

			uint index0, index1, index2;

			Vector3 v1, v2, vv;
			Vector3 normal;

			float mag, scale;

			Vector3[] normals = args.normals;

			// Advances one triangle, that is three indices, per step.
			for (int tri = startIndex; tri < endIndex; tri += 3)
			{
				index0 = gridIndice[tri];
				index1 = gridIndice[tri + 1];
				index2 = gridIndice[tri + 2];

				vv = rectangularGridVertices[index1].position;
				v2 = rectangularGridVertices[index0].position;
				v1.X = vv.X - v2.X;
				v1.Y = vv.Y - v2.Y;
				v1.Z = vv.Z - v2.Z;

				vv = rectangularGridVertices[index2].position;
				normal.X = vv.X - v2.X;
				normal.Y = vv.Y - v2.Y;
				normal.Z = vv.Z - v2.Z;

				if (v1.Y == float.NegativeInfinity || normal.Y == float.NegativeInfinity)
				{
					continue;
				}

				vv.X = v1.Y * normal.Z - v1.Z * normal.Y;
				vv.Y = v1.Z * normal.X - v1.X * normal.Z;
				vv.Z = v1.X * normal.Y - v1.Y * normal.X;

				// Squared length; dividing by it weights each contribution by 1 / |cross| in
				// length.
				mag = vv.X * vv.X + vv.Y * vv.Y + vv.Z * vv.Z;
				if (mag != 0)
				{
					scale = (-1) / mag;
					vv.X = vv.X * scale;
					vv.Y = vv.Y * scale;
					vv.Z = vv.Z * scale;
				}//end of if

				//Add normals per triangle to each vertex within normals lookup list.
				normals[index0].X += vv.X; normals[index0].Y += vv.Y; normals[index0].Z += vv.Z;
				normals[index1].X += vv.X; normals[index1].Y += vv.Y; normals[index1].Z += vv.Z;
				normals[index2].X += vv.X; normals[index2].Y += vv.Y; normals[index2].Z += vv.Z;

			}//end of foreach(triangle)

			if (args.manualResetEvent != null)
			{
				args.manualResetEvent.Set();
			}
		}
		//Computes one flat normal per triangle and assigns it to all three vertices.
		internal static void ComputeTriangleNormals(RegularGridMeshVertex[] rectGrid, bool yzInvert)
		{
			// Expects a flat triangle list whose length is a multiple of three, since the loop
			// reads i+1 and i+2. The normal is the unit cross product of the two edges from vertex
			// i, times −flip. Example: (0,0,0), (1,0,0), (0,1,0) with yzInvert true gives cross
			// (0,0,1), scale 1, normal (0,0,1); with yzInvert false it gives (0,0,−1).
			int count = rectGrid.Length;

			Vector3 g0, g1, g2, av;
			Vector3 edge1, edge2;
			float mag, scale;
			float flip = yzInvert ? -1f : 1f;

			// One iteration per triangle.
			for (int i = 0; i < count; i += 3)
			{
				g0 = rectGrid[i].position;
				g1 = rectGrid[i + 1].position;
				g2 = rectGrid[i + 2].position;

				edge1.X = g1.X - g0.X;
				edge1.Y = g1.Y - g0.Y;
				edge1.Z = g1.Z - g0.Z;

				edge2.X = g2.X - g0.X;
				edge2.Y = g2.Y - g0.Y;
				edge2.Z = g2.Z - g0.Z;

				av.X = edge1.Y * edge2.Z - edge1.Z * edge2.Y;
				av.Y = edge1.Z * edge2.X - edge1.X * edge2.Z;
				av.Z = edge1.X * edge2.Y - edge1.Y * edge2.X;

				// True length here, unlike the squared value used by the smooth-normal workers.
				mag = (float)System.Math.Sqrt(av.X * av.X + av.Y * av.Y + av.Z * av.Z);

				// A degenerate triangle has a zero cross product and keeps av = (0,0,0), so its
				// vertices get a zero normal.
				if (mag != 0)
				{
					// −flip puts the result on the same side as the smooth-normal path, which
					// negates in the worker and applies flip in the adder.
					scale = -flip / mag;

					av.X = av.X * scale;
					av.Y = av.Y * scale;
					av.Z = av.Z * scale;
				}

				// Chained assignment writes the same component into all three vertices, which
				// gives faceted shading with no smoothing across triangles.
				rectGrid[i + 2].normal.X = rectGrid[i + 1].normal.X = rectGrid[i].normal.X = av.X;
				rectGrid[i + 2].normal.Y = rectGrid[i + 1].normal.Y = rectGrid[i].normal.Y = av.Y;
				rectGrid[i + 2].normal.Z = rectGrid[i + 1].normal.Z = rectGrid[i].normal.Z = av.Z;
			}
		}
		//Computes one flat normal per triangle and assigns it to all three vertices.
		internal static void ComputeTriangleNormals(SingleRegularGridMeshVertex[] rectGrid, bool yzInvert)
		{
			// Same flat-normal rule for SingleRegularGridMeshVertex lists: the length must be a
			// multiple of three, a degenerate triangle gets a zero normal, and the sign follows
			// −flip.
			int count = rectGrid.Length;

			Vector3 g0, g1, g2, av;
			Vector3 edge1, edge2;
			float mag, scale;
			float flip = yzInvert ? -1f : 1f;

			for (int i = 0; i < count; i += 3)
			{
				g0 = rectGrid[i].position;
				g1 = rectGrid[i + 1].position;
				g2 = rectGrid[i + 2].position;

				edge1.X = g1.X - g0.X;
				edge1.Y = g1.Y - g0.Y;
				edge1.Z = g1.Z - g0.Z;

				edge2.X = g2.X - g0.X;
				edge2.Y = g2.Y - g0.Y;
				edge2.Z = g2.Z - g0.Z;

				av.X = edge1.Y * edge2.Z - edge1.Z * edge2.Y;
				av.Y = edge1.Z * edge2.X - edge1.X * edge2.Z;
				av.Z = edge1.X * edge2.Y - edge1.Y * edge2.X;

				mag = (float)System.Math.Sqrt(av.X * av.X + av.Y * av.Y + av.Z * av.Z);

				// A zero-area triangle skips the division and keeps a zero normal.
				if (mag != 0)
				{
					scale = -flip / mag;

					av.X = av.X * scale;
					av.Y = av.Y * scale;
					av.Z = av.Z * scale;
				}

				// All three vertices get the same face normal.
				rectGrid[i + 2].normal.X = rectGrid[i + 1].normal.X = rectGrid[i].normal.X = av.X;
				rectGrid[i + 2].normal.Y = rectGrid[i + 1].normal.Y = rectGrid[i].normal.Y = av.Y;
				rectGrid[i + 2].normal.Z = rectGrid[i + 1].normal.Z = rectGrid[i].normal.Z = av.Z;
			}
		}
		/// <summary>
		/// Negates every normal in place. Zero normals stay zero, and calling it twice restores the
		/// originals.
		/// </summary>
		internal static void ChangeDirectionOfNormals(RegularGridMeshVertex[] rectGrid)
		{
			int count = rectGrid.Length;
			for (int i = 0; i < count; i++)
			{
				rectGrid[i].normal = rectGrid[i].normal * -1f;
			}
		}
		/// <summary>
		/// In-place negation for the single-vertex layout; applying it twice restores the input.
		/// </summary>
		internal static void ChangeDirectionOfNormals(SingleRegularGridMeshVertex[] rectGrid)
		{
			int count = rectGrid.Length;
			for (int i = 0; i < count; i++)
			{
				rectGrid[i].normal = rectGrid[i].normal * -1f;
			}
		}
		/// <summary>
		/// Narrows each 32-bit index to 16 bits for a 16-bit index buffer. In an unchecked context
		/// values above 65535 keep only their low 16 bits, for example 65536 becomes 0 and 70000
		/// becomes 4464, so the input should stay within ushort range.
		/// </summary>
		internal static ushort[] ConvertUIntIndicesTo16Bit(uint[] indices)
		{
			int count = indices.Length;
			ushort[] retValues = new ushort[count];
			for (int i = 0; i < count; i++)
			{
				retValues[i] = (ushort)indices[i];
			}
			return retValues;
		}
		/// <summary>
		/// Widens 16-bit indices to 32 bits. Every ushort fits in a uint, so values are preserved
		/// exactly.
		/// </summary>
		internal static uint[] ConvertUShortIndicesTo32bit(ushort[] indices)
		{
			int count = indices.Length;
			uint[] retValues = new uint[count];
			for (int i = 0; i < count; i++)
			{
				retValues[i] = (uint)indices[i];
			}
			return retValues;
		}
		/// <summary>
		/// Builds an axis-aligned box centred on position as 12 flat triangles (36 vertices), two
		/// per face. Every vertex gets the same colour, and normals are flat per face.
		/// </summary>
		internal static GridMeshData Create3DCuboidGrid(float widthSize, float heightSize, float depthSize, Vector3 position, Color colour)
		{
			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			// 12 triangles × 3 vertices = 36 entries, and exactly that many positions are assigned
			// below.
			int triangleCount = 12;
			int indicesAmount = triangleCount * 3;
			RegularGridMeshVertex[] verts = new RegularGridMeshVertex[indicesAmount];
			// Colour is stored as a packed 32-bit ARGB value on every vertex.
			int cColour = colour.ToArgb();
			for (int index = 0; index < indicesAmount; index++)
			{
				verts[index].colorARGB = cColour;
			}
			// Corners 0–3 lie on the low-Z face and 4–7 on the high-Z face, each going (−x,−y),
			// (+x,−y), (+x,+y), (−x,+y) around the centre.
			Vector3 corner0 = new Vector3(position.X - widthSize / 2f, position.Y - heightSize / 2f, position.Z - depthSize / 2f);
			Vector3 corner1 = new Vector3(position.X + widthSize / 2f, position.Y - heightSize / 2f, position.Z - depthSize / 2f);
			Vector3 corner2 = new Vector3(position.X + widthSize / 2f, position.Y + heightSize / 2f, position.Z - depthSize / 2f);
			Vector3 corner3 = new Vector3(position.X - widthSize / 2f, position.Y + heightSize / 2f, position.Z - depthSize / 2f);
			Vector3 corner4 = new Vector3(position.X - widthSize / 2f, position.Y - heightSize / 2f, position.Z + depthSize / 2f);
			Vector3 corner5 = new Vector3(position.X + widthSize / 2f, position.Y - heightSize / 2f, position.Z + depthSize / 2f);
			Vector3 corner6 = new Vector3(position.X + widthSize / 2f, position.Y + heightSize / 2f, position.Z + depthSize / 2f);
			Vector3 corner7 = new Vector3(position.X - widthSize / 2f, position.Y + heightSize / 2f, position.Z + depthSize / 2f);
			// Running write cursor; after the six faces it equals 36.
			int index1 = 0;

			//xy0
			verts[index1++].position = corner0;
			verts[index1++].position = corner3;
			verts[index1++].position = corner1;
			verts[index1++].position = corner3;
			verts[index1++].position = corner2;
			verts[index1++].position = corner1;

			//xy1
			verts[index1++].position = corner5;
			verts[index1++].position = corner6;
			verts[index1++].position = corner4;
			verts[index1++].position = corner6;
			verts[index1++].position = corner7;
			verts[index1++].position = corner4;

			//xz0
			verts[index1++].position = corner4;
			verts[index1++].position = corner7;
			verts[index1++].position = corner0;
			verts[index1++].position = corner7;
			verts[index1++].position = corner3;
			verts[index1++].position = corner0;

			//xz1
			verts[index1++].position = corner2;
			verts[index1++].position = corner6;
			verts[index1++].position = corner5;
			verts[index1++].position = corner5;
			verts[index1++].position = corner1;
			verts[index1++].position = corner2;

			//yz0
			verts[index1++].position = corner0;
			verts[index1++].position = corner5;
			verts[index1++].position = corner4;
			verts[index1++].position = corner5;
			verts[index1++].position = corner0;
			verts[index1++].position = corner1;

			//yz1
			verts[index1++].position = corner3;
			verts[index1++].position = corner7;
			verts[index1++].position = corner2;
			verts[index1++].position = corner7;
			verts[index1++].position = corner6;
			verts[index1++].position = corner2;

			// Normals are computed after all positions are set, since they depend only on the
			// winding of each triangle.
			ComputeTriangleNormals(verts, true);

			retval.rIndices = verts;

			return retval;
		}
		/// <summary>
		/// Builds a full cylinder whose top and bottom edges are rounded with quarter arcs. A 2D
		/// profile is built at the first angle and rotated in arcSubdivision steps about Y; each
		/// pair of neighbouring profiles is joined with triangles. Output is a flat triangle list
		/// with flat normals. Example: arcSubdivision 8 and verticalSubdivision 2 give 8 × (2·2·6 +
		/// 12) = 288 vertices.
		/// </summary>
		internal static GridMeshData CreateRoundedCylinderGrid(float radius, float height, float roundingRadius, int arcSubdivision, int verticalSubdivision, Vector3 position, Color colour)
		{
			int colourARGB = colour.ToArgb();
			// The rounding cannot exceed the cylinder radius.
			if (radius < roundingRadius)
			{
				roundingRadius = radius;
			}
			// At least one segment per quarter arc is required by the loops below.
			if (verticalSubdivision < 1)
			{
				verticalSubdivision = 1;
			}
			float bottomY = position.Y - height / 2f;
			float topY = position.Y + height / 2f;
			// The rounding is also capped at half the height. Example: height 2 with
			// roundingRadius 5 becomes 1, so the two arcs meet at mid height and the straight wall
			// has zero height.
			if ((topY - bottomY) / 2f < roundingRadius)
			{
				roundingRadius = (topY - bottomY) / 2f;
			}
			// Y centres of the bottom and top arc circles, set in from the caps by the rounding
			// radius.
			float centerBottomY = bottomY + roundingRadius;
			float centerTopY = topY - roundingRadius;
			float posX = position.X;
			float posZ = position.Z;

			// Full turn divided by arcSubdivision; each column covers this angle.
			double degreeStep = System.Math.PI / arcSubdivision * 2.0;
			// Quarter turn divided by verticalSubdivision, the angle of one arc segment.
			double verticalDegreeStep = System.Math.PI / verticalSubdivision / 2.0;

			//bottom center, bottom rounding, top rounding, top center
			int verticeTable = 1 + ((verticalSubdivision + 1) * 2) + 1;
			Vector3[] vertices = new Vector3[verticeTable];
			
			// The cap centres bound the profile and become the apexes of the bottom and top fans.
			vertices[0] = new Vector3(posX, bottomY, posZ);
			vertices[verticeTable - 1] = new Vector3(posX, topY, posZ);

			float diffX = 0, diffY = 0;
			int vCounter = 1;

			//bottom rounding
			double vstep = System.Math.PI * 1.5;
			// The bottom arc runs from 1.5π (straight below the arc centre) up to the outer side
			// point.
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				//Last element of the colum must be reseted.
				if (v == verticalSubdivision)
				{
					// After verticalSubdivision steps the angle would be 2π plus rounding error;
					// resetting to 0 puts the last point exactly on the outer wall at
					// centerBottomY.
					vstep = 0;
				}

				// radius − roundingRadius is the arc centre's distance from the axis; cos and sin
				// add the point on the rounding circle.
				diffX = radius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerBottomY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);

				vstep += verticalDegreeStep;
			}
			//top rounding
			vstep = 0;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				//Last element of the colum must be reseted.
				if (v == verticalSubdivision)
				{
					// The top arc runs from 0 to π/2, ending straight above its centre at topY;
					// the last step is forced to exactly π/2.
					vstep = PIhalfD;
				}

				// The same radial offset as the bottom arc, centred at centerTopY instead.
				diffX = radius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerTopY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			//Rotate the profile around y-axis and connect consecutive rounds.
			double rotationAngle = 0;
			Vector3[] firstset = null;
			Matrix movementMatrix = Matrix.RotationY((float)rotationAngle);
			// Profile at the starting angle, reused as the current column for the first slice.
			Vector3[] currentRoundVertices = Vector3.TransformCoordinate(vertices, ref movementMatrix);
			// Per column: 3 for the bottom fan, 6 per bottom arc segment, 6 for the wall, 6 per
			// top arc segment, and 3 for the top fan.
			int gridMeshDataArraySize = arcSubdivision * ((verticalSubdivision * 2) * 6 + 6 + 6);
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[gridMeshDataArraySize];
			int index = 0;
			int firstIndex;
			for (int i = 0; i < arcSubdivision; i++)
			{
				// The next profile is rotated one step further, and triangles join the current and
				// next profiles.
				movementMatrix = Matrix.RotationY((float)(rotationAngle + degreeStep));
				firstset = Vector3.TransformCoordinate(vertices, ref movementMatrix);

				//bottom cone 
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[0].X + posX, currentRoundVertices[0].Y, currentRoundVertices[0].Z + posZ, 0, 0, 0, colourARGB);
				// Fan triangle from the bottom centre to the first arc point of both profiles.
				gmData[index++] = new RegularGridMeshVertex(firstset[1].X + posX, firstset[1].Y, firstset[1].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[1].X + posX, currentRoundVertices[1].Y, currentRoundVertices[1].Z + posZ, 0, 0, 0, colourARGB);

				//bottom rounding quads
				firstIndex = 0;
				// Two triangles per arc segment form a quad between neighbouring profile points in
				// the two columns.
				for (int vv = 0; vv < verticalSubdivision; vv++)
				{
					firstIndex = vv + 1;
					
					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex].X + posX, currentRoundVertices[firstIndex].Y, currentRoundVertices[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
					
					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex + 1].X + posX, firstset[firstIndex + 1].Y, firstset[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
				}

				//side wall
				firstIndex++;
				// The straight wall quad joins the last bottom-arc point (index
				// verticalSubdivision+1) to the first top-arc point.
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex].X + posX, currentRoundVertices[firstIndex].Y, currentRoundVertices[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
				
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex + 1].X + posX, firstset[firstIndex + 1].Y, firstset[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);

				//top rounding quads
				for (int vv = 0; vv < verticalSubdivision; vv++)
				{
					// Walks the top-arc points; after this loop firstIndex sits two below the top
					// centre.
					firstIndex++;

					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex].X + posX, currentRoundVertices[firstIndex].Y, currentRoundVertices[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);

					gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex + 1].X + posX, firstset[firstIndex + 1].Y, firstset[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
				}

				//top cone
				firstIndex++;
				// After the increment, firstIndex+1 is the last profile index, the top centre, so
				// this closes the top fan.
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex + 1].X + posX, currentRoundVertices[firstIndex + 1].Y, currentRoundVertices[firstIndex + 1].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(currentRoundVertices[firstIndex].X + posX, currentRoundVertices[firstIndex].Y, currentRoundVertices[firstIndex].Z + posZ, 0, 0, 0, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(firstset[firstIndex].X + posX, firstset[firstIndex].Y, firstset[firstIndex].Z + posZ, 0, 0, 0, colourARGB);

				// The next profile becomes the current one, avoiding a second transform for the
				// shared column.
				currentRoundVertices = firstset;
				rotationAngle += degreeStep;
			}//end of mesh generation

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ComputeTriangleNormals(retval.rIndices, true);

			return retval;
		}
		/// <summary>
		/// Builds a closed cylinder about the vertical axis through position: per segment one
		/// bottom fan triangle, one side quad as two triangles, and one top fan triangle, so 12
		/// vertices per segment. Flat normals are computed at the end.
		/// </summary>
		internal static GridMeshData CreateCylinderGrid(float radius, float height, int subdivision, Vector3 position, Color colour)
		{
			int colourARGB = colour.ToArgb();
			float bottomY = position.Y - height / 2f;
			float topY = position.Y + height / 2f;
			float posX = position.X;
			float posZ = position.Z;

			// Full turn divided by subdivision. Example: 4 segments gives steps of π/2.
			double degreeStep = System.Math.PI / subdivision * 2.0;
			// 12 vertices per segment. Example: subdivision 16 gives 192 vertices.
			int gridMeshDataArraySize = subdivision * 12;
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[gridMeshDataArraySize];

			// The first rim point is at angle 0 on the +X side of the axis.
			float prevX = posX + radius;
			float prevZ = posZ;
			double angle = degreeStep;
			int index = 0;
			float nextX, nextZ;
			for (int i = 0; i < subdivision; i++)
			{
				//last segment closes the round
				if (i == subdivision - 1)
				{
					// The last segment ends exactly at angle 0, so the ring closes on its first
					// point without rounding drift. Example with 4 segments: angles π/2, π, 3π/2,
					// then 0.
					angle = 0;
				}
				nextX = posX + (float)(System.Math.Cos(angle) * radius);
				nextZ = posZ + (float)(System.Math.Sin(angle) * radius);

				//bottom
				gmData[index++] = new RegularGridMeshVertex(posX, bottomY, posZ, 0f, 0f, 0f, colourARGB);
				// Bottom fan triangle from the centre to the previous and next rim points.
				gmData[index++] = new RegularGridMeshVertex(prevX, bottomY, prevZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(nextX, bottomY, nextZ, 0f, 0f, 0f, colourARGB);

				//side
				gmData[index++] = new RegularGridMeshVertex(prevX, bottomY, prevZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(prevX, topY, prevZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(nextX, topY, nextZ, 0f, 0f, 0f, colourARGB);

				// Second half of the side quad between the previous and next edges.
				gmData[index++] = new RegularGridMeshVertex(nextX, bottomY, nextZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(prevX, bottomY, prevZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(nextX, topY, nextZ, 0f, 0f, 0f, colourARGB);

				//top
				gmData[index++] = new RegularGridMeshVertex(posX, topY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(nextX, topY, nextZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(prevX, topY, prevZ, 0f, 0f, 0f, colourARGB);

				// The next rim point becomes the previous one for the following segment.
				prevX = nextX;
				prevZ = nextZ;
				angle += degreeStep;
			}

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Builds a cone: per segment one base fan triangle and one side triangle to the apex, so 6
		/// vertices per segment. invert places the base at topY and the apex at bottomY, and it
		/// also reverses the winding so the flat normals still face outward consistently.
		/// </summary>
		internal static GridMeshData CreateConeGrid(float radius, float height, int subdivision, Vector3 position, Color colour, bool invert)
		{
			int colourARGB = colour.ToArgb();
			float bottomY = position.Y - height / 2f;
			float topY = position.Y + height / 2f;
			float posX = position.X;
			float posZ = position.Z;

			double degreeStep = System.Math.PI / subdivision * 2.0;
			// 6 vertices per segment; subdivision 8 gives 48.
			int gridMeshDataArraySize = subdivision * 6;
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[gridMeshDataArraySize];

			float prevX = posX + radius;
			float prevZ = posZ;
			double angle = degreeStep;
			int index = 0;
			float nextX, nextZ;
			for (int i = 0; i < subdivision; i++)
			{
				//last segment closes the round
				if (i == subdivision - 1)
				{
					// Closes the ring exactly at angle 0, as in the cylinder.
					angle = 0;
				}
				nextX = posX + (float)(System.Math.Cos(angle) * radius);
				nextZ = posZ + (float)(System.Math.Sin(angle) * radius);

				// The base triangles use next before prev when inverted, to keep the winding
				// matched to the flipped apex.
				if (invert)
				{
					//base at top, tip at bottom
					gmData[index++] = new RegularGridMeshVertex(posX, topY, posZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(nextX, topY, nextZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(prevX, topY, prevZ, 0f, 0f, 0f, colourARGB);

					// Side triangle from the apex at bottomY to the rim edge at topY.
					gmData[index++] = new RegularGridMeshVertex(posX, bottomY, posZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(prevX, topY, prevZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(nextX, topY, nextZ, 0f, 0f, 0f, colourARGB);
				}
				else
				{
					//base at bottom, tip at top
					gmData[index++] = new RegularGridMeshVertex(posX, bottomY, posZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(prevX, bottomY, prevZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(nextX, bottomY, nextZ, 0f, 0f, 0f, colourARGB);

					// Side triangle from the apex at topY to the rim edge at bottomY.
					gmData[index++] = new RegularGridMeshVertex(posX, topY, posZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(nextX, bottomY, nextZ, 0f, 0f, 0f, colourARGB);
					gmData[index++] = new RegularGridMeshVertex(prevX, bottomY, prevZ, 0f, 0f, 0f, colourARGB);
				}

				prevX = nextX;
				prevZ = nextZ;
				angle += degreeStep;
			}

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Builds a box with chamfered edges as a fixed list of 132 vertices (44 triangles). Each
		/// flat face lies on an outer plane such as minY but spans only the inner extents, and
		/// other triangles join neighbouring faces. Normals are flat per triangle.
		/// </summary>
		internal static GridMeshData CreateBeveledBoxGrid(float width, float height, float depth, float bevel, Vector3 position, Color colour)
		{
			int colourARGB = colour.ToArgb();
			// A negative bevel is treated as none.
			if (bevel < 0f)
			{
				bevel = 0f;
			}
			float minX = position.X - width / 2f;
			float maxX = position.X + width / 2f;
			float minY = position.Y - height / 2f;
			float maxY = position.Y + height / 2f;
			float minZ = position.Z - depth / 2f;
			float maxZ = position.Z + depth / 2f;
			// The bevel is capped at half of each dimension in turn, so the inner extents never
			// cross. Example: a 4×1×3 box with bevel 2 ends with bevel 0.5 and inner Y extents
			// that coincide.
			if ((maxX - minX) / 2f < bevel)
			{
				bevel = (maxX - minX) / 2f;
			}
			if ((maxY - minY) / 2f < bevel)
			{
				bevel = (maxY - minY) / 2f;
			}
			if ((maxZ - minZ) / 2f < bevel)
			{
				bevel = (maxZ - minZ) / 2f;
			}
			// Inner bounds: each outer bound moved inward by the bevel.
			float inMinX = minX + bevel;
			float inMaxX = maxX - bevel;
			float inMinY = minY + bevel;
			float inMaxY = maxY - bevel;
			float inMinZ = minZ + bevel;
			float inMaxZ = maxZ - bevel;

			// This fixed size must equal the number of assignments below; adding or removing a
			// vertex requires changing it.
			int vertexCount = 132;
			int index = 0;
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[vertexCount];

			// Vertex order sets the triangle winding, which ComputeTriangleNormals turns into a
			// normal direction; reordering any triple flips that face's normal.
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, minY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMinY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMinY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(maxX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, minZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(minX, inMaxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, inMaxY, maxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMinX, maxY, inMinZ, 0f, 0f, 0f, colourARGB);
			gmData[index++] = new RegularGridMeshVertex(inMaxX, maxY, inMaxZ, 0f, 0f, 0f, colourARGB);

			// All 132 entries are set by this point, so normals can be computed.
			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Builds a four-sided pyramid on a rectangular base: two base triangles plus four side
		/// triangles, 18 vertices. The apex sits at the centre of the opposite face. invert puts
		/// the base at maxY and the apex at minY.
		/// </summary>
		internal static GridMeshData CreatePyramidGrid(float width, float height, float depth, Vector3 position, Color colour, bool invert)
		{
			int colourARGB = colour.ToArgb();
			float minX = position.X - width / 2f;
			float maxX = position.X + width / 2f;
			float minY = position.Y - height / 2f;
			float maxY = position.Y + height / 2f;
			float minZ = position.Z - depth / 2f;
			float maxZ = position.Z + depth / 2f;
			float posX = position.X;
			float posZ = position.Z;

			// 2 base triangles + 4 sides = 6 triangles × 3.
			int vertexCount = 18;
			int index = 0;
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[vertexCount];
			// The inverted branch lists each triangle in an order chosen so that flat normals
			// point the right way after the flip.
			if (invert)
			{
				//base at top, tip at bottom
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, maxZ, 0f, 0f, 0f, colourARGB);

				// Each side triangle runs from the apex to one base edge.
				gmData[index++] = new RegularGridMeshVertex(posX, minY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, maxZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, minY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, minZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, minY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, minZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, minY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, maxY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, maxY, maxZ, 0f, 0f, 0f, colourARGB);
			}
			else
			{
				//base at bottom, tip at top
				gmData[index++] = new RegularGridMeshVertex(minX, minY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, minZ, 0f, 0f, 0f, colourARGB);

				// Apex at the top centre; the four triangles use the four base edges in turn.
				gmData[index++] = new RegularGridMeshVertex(posX, maxY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, minZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, maxY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, minZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, maxY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, minZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, maxZ, 0f, 0f, 0f, colourARGB);

				gmData[index++] = new RegularGridMeshVertex(posX, maxY, posZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(minX, minY, maxZ, 0f, 0f, 0f, colourARGB);
				gmData[index++] = new RegularGridMeshVertex(maxX, minY, maxZ, 0f, 0f, 0f, colourARGB);
			}

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Builds an angular sector of a cylinder with rounded top and bottom edges, from
		/// startAngle to endAngle in radians about Y. It adds flat covers on both cut sides. The
		/// out points lie at mid height: one at the middle angle and one turned a quarter turn
		/// outside each end. Example: verticalSubdivision 1 and arcSubdivision 4 give 2·(6+12) +
		/// 4·(12+12) = 132 vertices.
		/// </summary>
		internal static GridMeshData CreateCylinder2Grid(float tubeRadius, float tubeHeight, float roundingRadius, int arcSubdivision, int verticalSubdivision, double startAngle, double endAngle, Vector3 position, Color colour, out Vector3 normalPointMiddle, out Vector3 normalPointStart, out Vector3 normalPointEnd)
		{
			int cColour = colour.ToArgb();
			// Two clamps in sequence keep roundingRadius at most half the height. Example: height
			// 2 with rounding 5 becomes 1 at the first check; height 2 with rounding 3 passes the
			// first check and is set to 1 by the second.
			if (tubeHeight < roundingRadius / 2f)
			{
				roundingRadius = tubeHeight / 2f;
			}
			if (verticalSubdivision < 1)
			{
				verticalSubdivision = 1;
			}
			float bottomY = position.Y - tubeHeight / 2f;
			float topY = position.Y + tubeHeight / 2f;
			if ((topY - bottomY) / 2f < roundingRadius)
			{
				roundingRadius = (topY - bottomY) / 2f;
			}
			float centerBottomY = bottomY + roundingRadius;
			float centerTopY = topY - roundingRadius;
			float posX = position.X;
			float posZ = position.Z;

			// Sector angle divided by the column count; it is negative when endAngle < startAngle.
			double degreeStep = (endAngle - startAngle) / arcSubdivision;
			double verticalDegreeStep = System.Math.PI / verticalSubdivision / 2.0;
			//bottom rounding and top rounding of the outer edge
			int verticeTable = (verticalSubdivision + 1) * 2;
			// Profile holds only arc points: bottom arc first, then top arc, verticalSubdivision+1
			// each; the cap centres are kept separately.
			Vector3[] vertices = new Vector3[verticeTable];

			float diffX = 0, diffY = 0;
			int vCounter = 0;

			// Cap centres on the axis; they are the apexes of the disc fans and of the side
			// covers.
			Vector3 bottomCenter = new Vector3(position.X, bottomY, posZ);
			// Arc centres in the unrotated profile; they are rotated to each cut plane to fan the
			// arc parts of the side covers.
			Vector3 bottomRoundCenter = new Vector3(position.X + tubeRadius - roundingRadius, centerBottomY, posZ);
			double vstep = System.Math.PI * 1.5;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				//Last element of the colum must be reseted.
				if (v == verticalSubdivision)
				{
					vstep = 0;
				}
				// Bottom arc from 1.5π to the outer side point; the last step is forced to exactly
				// 0 to avoid drift.
				diffX = position.X + tubeRadius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerBottomY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			// Top arc centre; its arc runs from 0 to exactly π/2.
			Vector3 topRoundCenter = new Vector3(position.X + tubeRadius - roundingRadius, centerTopY, posZ);
			vstep = 0;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				//Last element of the colum must be reseted.
				if (v == verticalSubdivision)
				{
					vstep = PIhalfD;
				}
				diffX = position.X + tubeRadius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerTopY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}
			Vector3 topCenter = new Vector3(position.X, topY, posZ);

			// Columns start at startAngle, so the first profile lies on the start cut plane.
			double rotationAngle = startAngle;
			Vector3[] nextRound = null;
			Matrix movementMatrix = Matrix.RotationY((float)rotationAngle);
			Vector3[] currentRound = Vector3.TransformCoordinate(vertices, ref movementMatrix);

			Vector3[] roundCenters = new Vector3[2];
			roundCenters[0] = bottomRoundCenter;
			roundCenters[1] = topRoundCenter;
			// Arc centres rotated into the start plane for the start cover fans.
			Vector3[] startCenters = Vector3.TransformCoordinate(roundCenters, ref movementMatrix);
			Matrix endMatrix = Matrix.RotationY((float)endAngle);
			// Arc centres rotated into the end plane for the end cover.
			Vector3[] endCenters = Vector3.TransformCoordinate(roundCenters, ref endMatrix);

			// A side point at half the tube radius and mid height, turned a quarter turn before
			// startAngle; it is returned as a reference point off the start cover.
			Matrix startNormalMatrix = Matrix.RotationY((float)(startAngle - PIhalfD));
			Vector3 sidePoint = new Vector3(position.X + tubeRadius / 2f, (topY + bottomY) / 2f, 0f);
			// normalPointStart and normalPointEnd share sidePoint and differ only in rotation,
			// start − π/2 against end + π/2.
			normalPointStart = Vector3.TransformCoordinate(sidePoint, startNormalMatrix);
			Matrix endNormalMatrix = Matrix.RotationY((float)(endAngle + PIhalfD));
			normalPointEnd = Vector3.TransformCoordinate(sidePoint, endNormalMatrix);
			Matrix middleMatrix = Matrix.RotationY((float)(startAngle + endAngle) / 2f);
			// The middle point uses half the arc centre's X at mid height, rotated to the sector's
			// middle angle.
			normalPointMiddle = new Vector3(topRoundCenter.X / 2f, (bottomY + topY) / 2f, 0f);
			normalPointMiddle = Vector3.TransformCoordinate(normalPointMiddle, middleMatrix);

			// Per cover: 3 per arc segment for each of two arcs plus four flat triangles (12). Per
			// column: bottom fan 3, 6 per bottom arc segment, wall 6, 6 per top arc segment, top
			// fan 3.
			int gridMeshDataArraySize = 2 * (verticalSubdivision * 2 * 3 + 12) + arcSubdivision * (12 + verticalSubdivision * 2 * 6);
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[gridMeshDataArraySize];
			int index = 0;
			// Walks the start profile; it steps over the gap between the two arcs.
			int vIndex = 0;

			//start side cover
			for (int v = 0; v < verticalSubdivision; v++)
			{
				// Fan from the bottom arc centre across consecutive bottom arc points.
				gmData[index++] = new RegularGridMeshVertex(startCenters[0].X + posX, startCenters[0].Y, startCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			// Skips from the last bottom arc point to the first top arc point, since no fan
			// triangle spans the wall.
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(startCenters[1].X + posX, startCenters[1].Y, startCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			// Two triangles fill the rectangle between the two arc centres and the wall points at
			// indices verticalSubdivision and verticalSubdivision+1.
			gmData[index++] = new RegularGridMeshVertex(startCenters[0].X + posX, startCenters[0].Y, startCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision].X + posX, currentRound[verticalSubdivision].Y, currentRound[verticalSubdivision].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startCenters[1].X + posX, startCenters[1].Y, startCenters[1].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(startCenters[1].X + posX, startCenters[1].Y, startCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision].X + posX, currentRound[verticalSubdivision].Y, currentRound[verticalSubdivision].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision + 1].X + posX, currentRound[verticalSubdivision + 1].Y, currentRound[verticalSubdivision + 1].Z + posZ, 0f, 0f, 0f, cColour);

			// Two triangles join the axis (top and bottom centres) with the outermost profile
			// points, closing the inner part of the cover.
			gmData[index++] = new RegularGridMeshVertex(topCenter.X + posX, topCenter.Y, topCenter.Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(bottomCenter.X + posX, bottomCenter.Y, bottomCenter.Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(topCenter.X + posX, topCenter.Y, topCenter.Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[vCounter - 1].X + posX, currentRound[vCounter - 1].Y, currentRound[vCounter - 1].Z + posZ, 0f, 0f, 0f, cColour);

			//ARC COUNTING, column by column
			for (int i = 0; i < arcSubdivision; i++)
			{
				// On the last column the angle is reset so the final profile lands exactly on
				// endAngle, not on a sum of rounded steps.
				if (i == arcSubdivision - 1)
				{
					rotationAngle = endAngle - degreeStep;
				}

				movementMatrix = Matrix.RotationY((float)(rotationAngle + degreeStep));
				nextRound = Vector3.TransformCoordinate(vertices, ref movementMatrix);
				vIndex = 0;

				//bottom disc
				gmData[index++] = new RegularGridMeshVertex(bottomCenter.X + posX, bottomCenter.Y, bottomCenter.Z + posZ, 0f, 0f, 0f, cColour);
				// Bottom disc fan triangle from the bottom centre to the first profile point of
				// both columns.
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);

				//bottom rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					// Two triangles per bottom arc segment between the current and next columns.
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					vIndex++;
				}

				//outer wall
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);

				//top rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					vIndex++;
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				}
				// After the top arc loop, vIndex points to the last profile entry, the topmost arc
				// point.
				vIndex++;

				//top disc
				gmData[index++] = new RegularGridMeshVertex(topCenter.X + posX, topCenter.Y, topCenter.Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);

				// Reuses the transformed profile as the current column for the next step.
				currentRound = nextRound;
				rotationAngle += degreeStep;
			}//end of arc generation

			//end side cover
			vIndex = 0;
			// End cover: same fans as the start cover with the two profile points swapped, so its
			// triangles face the opposite way.
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[0].X + posX, endCenters[0].Y, endCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[1].X + posX, endCenters[1].Y, endCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			// End cover rectangle between the arc centres and wall points, wound opposite to the
			// start cover.
			gmData[index++] = new RegularGridMeshVertex(endCenters[0].X + posX, endCenters[0].Y, endCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endCenters[1].X + posX, endCenters[1].Y, endCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision].X + posX, currentRound[verticalSubdivision].Y, currentRound[verticalSubdivision].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(endCenters[1].X + posX, endCenters[1].Y, endCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision + 1].X + posX, currentRound[verticalSubdivision + 1].Y, currentRound[verticalSubdivision + 1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[verticalSubdivision].X + posX, currentRound[verticalSubdivision].Y, currentRound[verticalSubdivision].Z + posZ, 0f, 0f, 0f, cColour);

			// Closes the end cover between the axis and the outermost profile points.
			gmData[index++] = new RegularGridMeshVertex(topCenter.X + posX, topCenter.Y, topCenter.Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(bottomCenter.X + posX, bottomCenter.Y, bottomCenter.Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(topCenter.X + posX, topCenter.Y, topCenter.Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[vCounter - 1].X + posX, currentRound[vCounter - 1].Y, currentRound[vCounter - 1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ChartTools3D.ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Builds an angular sector of a hollow tube with all four edges rounded, from startAngle
		/// to endAngle about Y. The profile is a closed loop of four quarter arcs: inner bottom,
		/// outer bottom, outer top, inner top. Columns are joined by wall, cap and arc quads, and
		/// the two cut ends are closed with covers. Example: verticalSubdivision 1 and
		/// arcSubdivision 2 give 2·(12+18) + 2·(24+24) = 156 vertices.
		/// </summary>
		internal static GridMeshData CreateTubeSectorGrid(float outerRadius, float innerRadius, float tubeHeight, float roundingRadius, int arcSubdivision, int verticalSubdivision, double startAngle, double endAngle, Vector3 position, Color colour, out Vector3 normalPointMiddle, out Vector3 normalPointStart, out Vector3 normalPointEnd)
		{
			int cColour = colour.ToArgb();
			// As in CreateCylinder2Grid, these checks keep roundingRadius at most half the tube
			// height.
			if (tubeHeight < roundingRadius / 2f)
			{
				roundingRadius = tubeHeight / 2f;
			}
			if (verticalSubdivision < 1)
			{
				verticalSubdivision = 1;
			}
			float bottomY = position.Y - tubeHeight / 2f;
			float topY = position.Y + tubeHeight / 2f;
			if ((topY - bottomY) / 2f < roundingRadius)
			{
				roundingRadius = (topY - bottomY) / 2f;
			}
			float centerBottomY = bottomY + roundingRadius;
			float centerTopY = topY - roundingRadius;
			float posX = position.X;
			float posZ = position.Z;

			// Sector angle per column; its sign follows endAngle − startAngle.
			double degreeStep = (endAngle - startAngle) / arcSubdivision;
			double verticalDegreeStep = System.Math.PI / verticalSubdivision / 2.0;
			//four roundings of the tube profile
			int verticeTable = (verticalSubdivision + 1) * 4;
			// Four arcs of verticalSubdivision+1 points each, in loop order, so index 0 and the
			// last index both lie on the inner wall.
			Vector3[] vertices = new Vector3[verticeTable];

			float diffX = 0, diffY = 0;
			int vCounter = 0;

			//inner bottom rounding
			Vector3 innerBottomCenter = new Vector3(position.X + innerRadius + roundingRadius, centerBottomY, posZ);
			// The edge point directly below the arc centre on the bottom plane; it is used for the
			// flat parts of the cut covers.
			Vector3 innerBottomEdge = new Vector3(position.X + innerRadius + roundingRadius, bottomY, posZ);
			// The inner bottom arc runs from π (inner wall side) to 1.5π (bottom), with the last
			// step forced to exactly 1.5π.
			double vstep = System.Math.PI;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				if (v == verticalSubdivision)
				{
					vstep = System.Math.PI * 1.5;
				}
				diffX = position.X + innerRadius + roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerBottomY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			//outer bottom rounding
			Vector3 outerBottomCenter = new Vector3(position.X + outerRadius - roundingRadius, centerBottomY, posZ);
			// The outer bottom arc is centred inward from the outer radius and runs from 1.5π to
			// exactly 0 on the outer wall.
			Vector3 outerBottomEdge = new Vector3(position.X + outerRadius - roundingRadius, bottomY, posZ);
			vstep = System.Math.PI * 1.5;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				if (v == verticalSubdivision)
				{
					vstep = 0;
				}
				diffX = position.X + outerRadius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerBottomY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			//outer top rounding
			Vector3 outerTopCenter = new Vector3(position.X + outerRadius - roundingRadius, centerTopY, posZ);
			// The outer top arc runs from 0 to exactly π/2 on the top plane.
			Vector3 outerTopEdge = new Vector3(position.X + outerRadius - roundingRadius, topY, posZ);
			vstep = 0;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				if (v == verticalSubdivision)
				{
					vstep = PIhalfD;
				}
				diffX = position.X + outerRadius - roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerTopY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			//inner top rounding
			Vector3 innerTopCenter = new Vector3(position.X + innerRadius + roundingRadius, centerTopY, posZ);
			// The inner top arc runs from π/2 to exactly π, ending on the inner wall at
			// centerTopY.
			Vector3 innerTopEdge = new Vector3(position.X + innerRadius + roundingRadius, topY, posZ);
			vstep = PIhalfD;
			for (int v = 0; v < verticalSubdivision + 1; v++)
			{
				if (v == verticalSubdivision)
				{
					vstep = System.Math.PI;
				}
				diffX = position.X + innerRadius + roundingRadius + (float)(System.Math.Cos(vstep) * roundingRadius);
				diffY = centerTopY + (float)(System.Math.Sin(vstep) * roundingRadius);
				vertices[vCounter++] = new Vector3(diffX, diffY, posZ);
				vstep += verticalDegreeStep;
			}

			// The first column lies on the start cut plane.
			double rotationAngle = startAngle;
			Matrix movementMatrix = Matrix.RotationY((float)rotationAngle);
			Vector3[] currentRound = Vector3.TransformCoordinate(vertices, ref movementMatrix);

			// The four arc centres in profile order, rotated below to each cut plane for the cover
			// fans.
			Vector3[] roundCenters = new Vector3[4];
			roundCenters[0] = innerBottomCenter;
			roundCenters[1] = outerBottomCenter;
			roundCenters[2] = outerTopCenter;
			roundCenters[3] = innerTopCenter;
			// The matching points on the top and bottom planes, used to fill the cover strip
			// between the arcs.
			Vector3[] edgePoints = new Vector3[4];
			edgePoints[0] = innerBottomEdge;
			edgePoints[1] = outerBottomEdge;
			edgePoints[2] = outerTopEdge;
			edgePoints[3] = innerTopEdge;

			// Centres and edges on the start plane; the end-plane versions follow.
			Vector3[] startCenters = Vector3.TransformCoordinate(roundCenters, ref movementMatrix);
			Vector3[] startEdges = Vector3.TransformCoordinate(edgePoints, ref movementMatrix);
			Matrix endMatrix = Matrix.RotationY((float)endAngle);
			Vector3[] endCenters = Vector3.TransformCoordinate(roundCenters, ref endMatrix);
			Vector3[] endEdges = Vector3.TransformCoordinate(edgePoints, ref endMatrix);

			// Reference points are returned at mid height. The middle one sits halfway between the
			// inner and outer radius at the middle angle, and the start and end ones sit at the
			// outer radius a quarter turn outside each cut.
			Matrix middleMatrix = Matrix.RotationY((float)(startAngle + endAngle) / 2f);
			Matrix startNormalMatrix = Matrix.RotationY((float)(startAngle - PIhalfD));
			// The side point here uses the full outer radius.
			Vector3 sidePoint = new Vector3(position.X + outerRadius, (topY + bottomY) / 2f, 0f);
			normalPointStart = Vector3.TransformCoordinate(sidePoint, startNormalMatrix);
			Matrix endNormalMatrix = Matrix.RotationY((float)(endAngle + PIhalfD));
			normalPointEnd = Vector3.TransformCoordinate(sidePoint, endNormalMatrix);
			normalPointMiddle = new Vector3(position.X + innerRadius + (outerRadius - innerRadius) / 2f, (bottomY + topY) / 2f, 0f);
			normalPointMiddle = Vector3.TransformCoordinate(normalPointMiddle, middleMatrix);

			// Per cover: 3 per arc segment for four arcs plus six flat triangles (18). Per column:
			// inner wall 6, bottom 6, outer wall 6, top 6, plus 6 per segment for each of four
			// arcs.
			int gridMeshDataArraySize = 2 * (verticalSubdivision * 4 * 3 + 18) + arcSubdivision * (24 + verticalSubdivision * 4 * 6);
			RegularGridMeshVertex[] gmData = new RegularGridMeshVertex[gridMeshDataArraySize];
			int index = 0;
			int vIndex = 0;

			//start side cover, roundings
			for (int v = 0; v < verticalSubdivision; v++)
			{
				// Fan from each arc centre over its own arc points; vIndex skips one point between
				// arcs so no fan triangle spans two arcs.
				gmData[index++] = new RegularGridMeshVertex(startCenters[0].X + posX, startCenters[0].Y, startCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(startCenters[1].X + posX, startCenters[1].Y, startCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(startCenters[2].X + posX, startCenters[2].Y, startCenters[2].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(startCenters[3].X + posX, startCenters[3].Y, startCenters[3].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}

			//start side cover, flat parts
			int cornerIndex = vCounter - 1;
			// Flat cover part next to the inner wall: it joins the inner arc centres to profile
			// index 0 and the last index, which both lie on the inner wall.
			gmData[index++] = new RegularGridMeshVertex(startCenters[0].X + posX, startCenters[0].Y, startCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startCenters[3].X + posX, startCenters[3].Y, startCenters[3].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startCenters[0].X + posX, startCenters[0].Y, startCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);

			// The bottom and top edge points form a quad across the cover between the arc centres.
			gmData[index++] = new RegularGridMeshVertex(startEdges[0].X + posX, startEdges[0].Y, startEdges[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startEdges[1].X + posX, startEdges[1].Y, startEdges[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startEdges[2].X + posX, startEdges[2].Y, startEdges[2].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(startEdges[0].X + posX, startEdges[0].Y, startEdges[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startEdges[2].X + posX, startEdges[2].Y, startEdges[2].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startEdges[3].X + posX, startEdges[3].Y, startEdges[3].Z + posZ, 0f, 0f, 0f, cColour);

			// Index of the last outer-bottom point (angle 0); the next index is the first
			// outer-top point, so these two span the outer wall.
			cornerIndex = verticalSubdivision * 2 + 1;
			gmData[index++] = new RegularGridMeshVertex(startCenters[1].X + posX, startCenters[1].Y, startCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(startCenters[2].X + posX, startCenters[2].Y, startCenters[2].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(startCenters[2].X + posX, startCenters[2].Y, startCenters[2].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex + 1].X + posX, currentRound[cornerIndex + 1].Y, currentRound[cornerIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);

			//ARC COUNTING, column by column
			Vector3[] nextRound = null;
			// The column loop steps from the current profile to the next one by degreeStep.
			for (int i = 0; i < arcSubdivision; i++)
			{
				// The last column is forced to end exactly at endAngle.
				if (i == arcSubdivision - 1)
				{
					rotationAngle = endAngle - degreeStep;
				}
				movementMatrix = Matrix.RotationY((float)(rotationAngle + degreeStep));
				nextRound = Vector3.TransformCoordinate(vertices, ref movementMatrix);
				vIndex = 0;

				//inner wall
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				// The inner wall quad joins profile index 0 and the last index in both columns,
				// since those two lie on the inner wall.
				gmData[index++] = new RegularGridMeshVertex(nextRound[vCounter - 1].X + posX, nextRound[vCounter - 1].Y, nextRound[vCounter - 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);

				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vCounter - 1].X + posX, currentRound[vCounter - 1].Y, currentRound[vCounter - 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vCounter - 1].X + posX, nextRound[vCounter - 1].Y, nextRound[vCounter - 1].Z + posZ, 0f, 0f, 0f, cColour);

				//inner bottom rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					vIndex++;
				}

				//bottom
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				// Bottom flat strip between the last inner-bottom point and the first outer-bottom
				// point.
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);

				//outer bottom rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					vIndex++;
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				}
				// Moves to the last outer-bottom point, where the outer wall begins.
				vIndex++;

				//outer wall
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				// Outer wall quad from the outer-bottom end point (angle 0) to the outer-top start
				// point.
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);

				//outer top rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					vIndex++;
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				}
				vIndex++;

				//top
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				// Top flat strip between the outer-top end point and the inner-top start point.
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);

				//inner top rounding
				for (int v = 0; v < verticalSubdivision; v++)
				{
					vIndex++;
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex].X + posX, nextRound[vIndex].Y, nextRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
					gmData[index++] = new RegularGridMeshVertex(nextRound[vIndex + 1].X + posX, nextRound[vIndex + 1].Y, nextRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				}

				// The next profile becomes the current column.
				currentRound = nextRound;
				rotationAngle += degreeStep;
			}//end of arc generation

			//end side cover, roundings
			vIndex = 0;
			// End cover fans use the same centres and profile points as the start cover, with
			// point order swapped to reverse the winding.
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[0].X + posX, endCenters[0].Y, endCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[1].X + posX, endCenters[1].Y, endCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[2].X + posX, endCenters[2].Y, endCenters[2].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}
			vIndex++;
			for (int v = 0; v < verticalSubdivision; v++)
			{
				gmData[index++] = new RegularGridMeshVertex(endCenters[3].X + posX, endCenters[3].Y, endCenters[3].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex + 1].X + posX, currentRound[vIndex + 1].Y, currentRound[vIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
				gmData[index++] = new RegularGridMeshVertex(currentRound[vIndex].X + posX, currentRound[vIndex].Y, currentRound[vIndex].Z + posZ, 0f, 0f, 0f, cColour);
				vIndex++;
			}

			//end side cover, flat parts
			cornerIndex = vCounter - 1;
			// Flat parts of the end cover, each wound opposite to its start-cover counterpart.
			gmData[index++] = new RegularGridMeshVertex(endCenters[0].X + posX, endCenters[0].Y, endCenters[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endCenters[3].X + posX, endCenters[3].Y, endCenters[3].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(currentRound[0].X + posX, currentRound[0].Y, currentRound[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endCenters[0].X + posX, endCenters[0].Y, endCenters[0].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(endEdges[0].X + posX, endEdges[0].Y, endEdges[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endEdges[2].X + posX, endEdges[2].Y, endEdges[2].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endEdges[1].X + posX, endEdges[1].Y, endEdges[1].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(endEdges[0].X + posX, endEdges[0].Y, endEdges[0].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endEdges[3].X + posX, endEdges[3].Y, endEdges[3].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endEdges[2].X + posX, endEdges[2].Y, endEdges[2].Z + posZ, 0f, 0f, 0f, cColour);

			// Outer-wall rectangle of the end cover, between the outer arc centres and the two
			// outer wall points.
			cornerIndex = verticalSubdivision * 2 + 1;
			gmData[index++] = new RegularGridMeshVertex(endCenters[1].X + posX, endCenters[1].Y, endCenters[1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(endCenters[2].X + posX, endCenters[2].Y, endCenters[2].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);

			gmData[index++] = new RegularGridMeshVertex(endCenters[2].X + posX, endCenters[2].Y, endCenters[2].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex + 1].X + posX, currentRound[cornerIndex + 1].Y, currentRound[cornerIndex + 1].Z + posZ, 0f, 0f, 0f, cColour);
			gmData[index++] = new RegularGridMeshVertex(currentRound[cornerIndex].X + posX, currentRound[cornerIndex].Y, currentRound[cornerIndex].Z + posZ, 0f, 0f, 0f, cColour);

			GridMeshData retval = new GridMeshData();
			retval.gridType = GridType.TriGrid;
			retval.rIndices = gmData;
			ChartTools3D.ComputeTriangleNormals(retval.rIndices, true);
			return retval;
		}
		/// <summary>
		/// Returns the angle between the two vectors in radians, from 0 to π, as acos of the dot
		/// product over the product of lengths. Example: (1,0,0) and (0,1,0) give π/2. A
		/// zero-length vector gives 0/0, and acos of NaN or of a ratio outside [−1, 1] is NaN.
		/// </summary>
		internal static double VectorHorizontalAngle(Vector3 vectOne, Vector3 vectTwo)
		{
			double retval = Math.Acos((double)(Vector3.Dot(vectOne, vectTwo) / (float)(vectOne.Length() * vectTwo.Length())));
			// Any NaN is reported as 0, so zero-length vectors and a ratio that rounding pushed
			// past ±1 read as parallel.
			if (double.IsNaN(retval))
			{
				return 0;
			}
			return retval;
		}
		/// <summary>
		/// Rotates every vertex normal of a Direct3D 9 mesh in place by the given matrix, leaving
		/// positions unchanged. The vertex layout is chosen by whether the mesh's vertex format
		/// declares texture coordinates.
		/// </summary>
		internal static void TransformLightningMesh(Mesh chartMesh, Matrix rotationMatrix)
		{
			// No texture coordinate count in the format selects the LightningVertex layout;
			// otherwise LightningWPFVertex is used.
			if ((chartMesh.VertexFormat & VertexFormat.TextureCountMask) == 0)
			{
				VertexBuffer vb = chartMesh.VertexBuffer;
				// The whole buffer is locked so that it can be read into an array and written back
				// in one pass.
				using (DataStream wDStream = chartMesh.VertexBuffer.Lock(0, chartMesh.VertexBuffer.Description.SizeInBytes, LockFlags.None))
				{
					// The element count assumes 24 bytes per element; any remainder of the byte
					// size is ignored.
					int arrSize = chartMesh.VertexBuffer.Description.SizeInBytes / 24;
					LightningVertex[] gmData = new LightningVertex[arrSize];
					wDStream.ReadRange(gmData, 0, arrSize);

					for (int index = 0; index < arrSize; index++)
					{
						// TransformNormal applies only the rotation/scale part of the matrix, so a
						// translation in rotationMatrix does not move normals. The result is not
						// rescaled to unit length.
						gmData[index].normal = Vector3.TransformNormal(gmData[index].normal, rotationMatrix);
					}

					// The stream is rewound after the read so the write overwrites the same
					// elements from the start.
					wDStream.Position = 0;
					wDStream.WriteRange(gmData, 0, arrSize);
					// The buffer is unlocked inside the using block, before the stream is
					// disposed.
					vb.Unlock();
				}
			}
			else
			{
				VertexBuffer vb = chartMesh.VertexBuffer;
				using (DataStream wDStream = vb.Lock(0, chartMesh.VertexBuffer.Description.SizeInBytes, LockFlags.None))
				{
					// Here the element size comes from LightningWPFVertex.SizeInBytes.
					int arrSize = chartMesh.VertexBuffer.Description.SizeInBytes / LightningWPFVertex.SizeInBytes;
					LightningWPFVertex[] gmData = new LightningWPFVertex[arrSize];
					wDStream.ReadRange(gmData, 0, arrSize);

					for (int index = 0; index < arrSize; index++)
					{
						gmData[index].normal = Vector3.TransformNormal(gmData[index].normal, rotationMatrix);
					}

					wDStream.Position = 0;
					wDStream.WriteRange(gmData, 0, arrSize);
					vb.Unlock();
				}
			}
		}
		/// <summary>
		/// Temporary method to perform ray-intersection for triangle.
		/// </summary>
		internal static bool IsRayCrossingOnTriangle(ref Ray ray, ref Vector3 v0, ref Vector3 v1, ref Vector3 v2, out float tt)
		{
			//TEXTURE COORDS WILL BE EXCLUDED in this intersection utility-tool.
			Vector3 edge1 = new Vector3(v1.X - v0.X, v1.Y - v0.Y, v1.Z - v0.Z);
			// Edges from v0 to v1 and from v0 to v2; a hit point is v0 + tu·edge1 + tv·edge2.
			Vector3 edge2 = new Vector3(v2.X - v0.X, v2.Y - v0.Y, v2.Z - v0.Z);

			Vector3 dir = ray.Direction;
			// A local copy is normalized, so the caller's ray is unchanged and tt is a distance in
			// world units along a unit direction.
			dir.Normalize();
			// Cross product of the direction with edge2.
			Vector3 pvec = new Vector3((dir.Y) * (edge2.Z) - (dir.Z) * (edge2.Y), (dir.Z) * (edge2.X) - (dir.X) * (edge2.Z), (dir.X) * (edge2.Y) - (dir.Y) * (edge2.X));

			// The determinant is near zero when the ray runs parallel to the triangle plane.
			float det = edge1.X * pvec.X + edge1.Y * pvec.Y + edge1.Z * pvec.Z;
			float sqrtLength = 0.000001f;
			// |det| < 1e-6 is treated as no hit. Triangles are hit from both sides, since only the
			// magnitude of det is tested.
			if (det > -sqrtLength && det < sqrtLength)
			{
				tt = 0f;
				return false;
			}

			// Inverse determinant, reused to scale tu, tv and t.
			float idet = 1f / det;

			Vector3 raypos = ray.Position;
			// Vector from v0 to the ray origin.
			Vector3 tvec = new Vector3((raypos.X) - (v0.X), (raypos.Y) - (v0.Y), (raypos.Z) - (v0.Z));
			
			float tu = tvec.X * pvec.X + tvec.Y * pvec.Y + tvec.Z * pvec.Z;
			tu *= idet;

			// The first barycentric coordinate must lie in [0, 1].
			if (tu < 0f || tu > 1f)
			{
				tt = 0;
				return false;
			}

			// Cross product of tvec with edge1, used for both tv and the distance.
			Vector3 qvec = new Vector3(tvec.Y * edge1.Z - tvec.Z * edge1.Y, tvec.Z * edge1.X - tvec.X * edge1.Z, tvec.X * edge1.Y - tvec.Y * edge1.X);

			float tv  = dir.X * qvec.X + dir.Y * qvec.Y + dir.Z * qvec.Z;
			tv *= idet;

			// tv must be non-negative and tu + tv ≤ 1 so that the point is inside the triangle,
			// edges included.
			if (tv < 0f || tu + tv > 1f)
			{
				tt = 0;
				return false;
			}
			float t = (edge2.X * qvec.X + edge2.Y * qvec.Y + edge2.Z * qvec.Z) * idet;
			// A negative distance means the triangle lies behind the ray origin, so it is
			// rejected.
			if (t < 0f)
			{
				tt = 0;
				return false;
			}
			// Example: ray from (0.2, 0.2, −1) along +Z against (0,0,0), (1,0,0), (0,1,0) gives tu
			// = 0.2, tv = 0.2 and tt = 1.
			tt = t;
			return true;
		}
		
		/// <summary>
		///	Method determines the closest points of two line segments where inputs are two vectors per segment.
		/// Intersection is accepted only when both closest points are inside their segments, 0 &lt;= x &lt;= 1.
		/// </summary>
		/// <param name="pointA1">First Vector of the first segment</param>
		/// <param name="pointA2">Second Vector of the first segment</param>
		/// <param name="pointB1">First Vector of the second segment</param>
		/// <param name="pointB2">Second vector of the second segment</param>
		/// <param name="intersectionA">intersection on Vector A, return may be zero</param>
		/// <param name="intersectionB">intersection on Vector B, return may be zero</param>
		/// <returns>true if intersection is found, otherwise false</returns>
		public static bool DETermineInfLine3DIntersection(Vector3 pointA1, Vector3 pointA2, Vector3 pointB1, Vector3 pointB2, out Vector3 intersectionA, out Vector3 intersectionB)
		{
			// Both outputs start at zero, so on any false return they hold (0,0,0).
			intersectionA = new Vector3();
			intersectionB = new Vector3();

			Vector3 p1 = pointA1;
			Vector3 p2 = pointA2;
			Vector3 p3 = pointB1;
			Vector3 p4 = pointB2;
			// p13 runs from B1 to A1 and p43 along segment B; p21 along segment A follows below.
			Vector3 p13 = p1 - p3;
			Vector3 p43 = p4 - p3;
			float d4m31 = p43.LengthSquared();
			// float.Epsilon is the smallest positive float, so only exactly zero or subnormal
			// squared lengths count as degenerate.
			float limit = float.Epsilon;
			// A zero-length segment B has no direction, so no closest point is computed.
			if (d4m31 < limit)
			{ //SEGMENT 2 IS POINT
				return false;
			}
			Vector3 p21 = p2 - p1;
			float d2m11 = p21.LengthSquared();
			// The same rejection for a zero-length segment A.
			if (d2m11 < limit)
			{ //SEGMENT 1 IS POINT
				return false;
			}

			// Dot products are taken in double to reduce cancellation in the denominator below.
			double d1343 = p13.X * (double)p43.X + p13.Y * (double)p43.Y + p13.Z * (double)p43.Z;
			double d4321 = p43.X * (double)p21.X + p43.Y * (double)p21.Y + p43.Z * (double)p21.Z;
			double d1321 = p13.X * (double)p21.X + p13.Y * (double)p21.Y + p13.Z * (double)p21.Z;
			double d4343 = p43.X * (double)p43.X + p43.Y * (double)p43.Y + p43.Z * (double)p43.Z;
			double d2121 = p21.X * (double)p21.X + p21.Y * (double)p21.Y + p21.Z * (double)p21.Z;

			// The denominator is |A|²|B|² − (A·B)², which is zero for parallel segments.
			double denom = d2121 * d4343 - d4321 * d4321;
			// Parallel or nearly parallel segments have no unique pair of closest points, so the
			// method returns false.
			if (Math.Abs(denom) < limit)
			{
				return false;
			}
			// Numerator of the parameter along segment A.
			double numer = d1343 * d4321 - d1321 * d4343;

			// mua is the fraction along A (0 at A1, 1 at A2) of A's closest point to line B.
			double mua = numer / denom;
			// mub is the matching fraction along B, derived from mua.
			double mub = (d1343 + d4321 * mua) / d4343;

			// Both closest points must lie within their segments, endpoints included; otherwise
			// the method returns false.
			if (mua < 0 || 1 < mua || mub < 0 || 1 < mub)
			{
				return false;
			}

			// Closest point on A, A1 + mua·(A2 − A1).
			intersectionA.X = (float)(p1.X + mua * p21.X);
			intersectionA.Y = (float)(p1.Y + mua * p21.Y);
			intersectionA.Z = (float)(p1.Z + mua * p21.Z);
			
			intersectionB.X = (float)(p3.X + mub * p43.X);
			intersectionB.Y = (float)(p3.Y + mub * p43.Y);
			intersectionB.Z = (float)(p3.Z + mub * p43.Z);

			// True means both closest points exist inside their segments; the caller must compare
			// the two outputs to decide whether the segments actually intersect.
			return true;
		}
	}
}
