using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SharpDX;
using Arction.Wpf.Charting.TypeConverters;
using A;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Ray = SharpDX.Ray;
using Vector3 = SharpDX.Vector3;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
	#region View3D

	public partial class View3D : View3DBase
	{
		#region Methods

		/// <summary>
		/// Converts any supported 3D point list to screen pixels in parallel; returns null for a
		/// null or empty list, and an unrecognised list type leaves all four typed views null.
		/// </summary>
		internal PointInt[] YEE<TPoint>(Arction.Wpf.Charting.Series3D.SeriesBase3D series, IList<TPoint> points)
		{
			// Convert all points to screen coordinates using series X,Y and Z axis ranges.
			// Output array is filled with undefined values if error occurs.
			if (points == null || points.Count < 1) return null;
			
			// All typed views start null so the parallel worker can tell which single list type
			// was supplied.
			SK<TPoint> help = new SK<TPoint>();
			help.A = null;
			help.C = null;
			help.F = null;
			help.H = null;
			
			// Find out list type first and cast all lists to final types.
			if (points is IList<SeriesPoint3D>) help.A = points as IList<SeriesPoint3D>;
			else if (points is IList<PointLineSeries3D.Point3DWithIndex>) help.C = points as IList<PointLineSeries3D.Point3DWithIndex>;
			else if (points is IList<SeriesPointCompact3D>) help.F = points as IList<SeriesPointCompact3D>;
			else if (points is IList<SeriesPointCompactColored3D>)	help.H = points as IList<SeriesPointCompactColored3D>;
			
			// One output entry per input point, so the result index always matches the source
			// index.
			int nLength = points.Count;
			help.I = new PointInt[nLength];
			
			// Calculate some constants from the given series.
			var rectangleF = OUB;
			help.J = rectangleF.Width;		// panelYZ width 
			help.K = rectangleF.Height;		// panelYZ height
			help.L = rectangleF.Left;		// panelYZ left
			help.M = rectangleF.Top;		// panelYZ top
			
			// The series axes are cast to the concrete X, Y and Z axis types; a series bound to
			// other axis types fails here with an invalid cast.
			help.O = (AxisX3D) series.CF;
			var tempVar = (AxisY3D) series.DF;
			help.N = tempVar;
			help.P = (AxisZ3D) series.EF;
			help.Q = m_dimensions.m_fX;
			help.T = m_dimensions.m_fY;
			help.U = m_dimensions.m_fZ;
			// Axis ranges are read once before the parallel loop so every point is scaled against
			// the same snapshot, even if an axis changes during conversion.
			help.V = help.O.m_dMinimum;
			double MAX = help.O.m_dMaximum;
			help.AB = tempVar.m_dMinimum;
			double MIN = tempVar.m_dMaximum;
			help.BB = help.P.m_dMinimum;
			double MIN2 = help.P.m_dMaximum;
			
			// 0 is used to avoid devide by zeros.
			help.CB = 0;
			// Scale is world length per axis unit, e.g. X dimension 100 over range 0..50 gives 2
			// per unit; a zero-width range leaves the scale at 0 so every point collapses onto the
			// axis minimum instead of dividing by zero.
			if (MAX - help.V != 0) help.CB = help.Q/(MAX - help.V);
			help.DB = 0;
			if (MIN - help.AB != 0) help.DB = help.T/(MIN - help.AB);
			help.EB = 0;
			if (MIN2 - help.BB != 0) help.EB = help.U/(MIN2 - help.BB);
			
			// Get values if axes are reversed.
			help.FB = help.O.m_bReversed;
			help.GB = tempVar.m_bReversed;
			help.HB = help.P.m_bReversed;
			
			// Get axis scale types.
			help.IB = help.O.m_scaleType == ScaleType.Linear;
			help.JB = tempVar.m_scaleType == ScaleType.Linear;
			help.KB = help.P.m_scaleType == ScaleType.Linear;

			// Data breaking is only honoured for point line series that report it as enabled; for
			// every other series the break flag and value stay at their defaults.
			help.LB = false;
			help.MB = false;
			help.NB = 0;
			if (series is PointLineSeries3D)
			{
				var pointLineSeries3D = series as PointLineSeries3D;
				help.LB = pointLineSeries3D.CSD();
				if (help.LB)
				{
					help.MB = pointLineSeries3D.m_dataBreaking.QM;
					help.NB = pointLineSeries3D.m_dataBreaking.m_dValue;
				}
			}
			
			// Get camera's current projection X3 and Y3D angle.
			
			help.OB = m_camera.MVB;

			// Convert points to screen coordinates.
			Parallel.For(0, nLength, RL.I, help.PB);
			// The array is filled only after Parallel.For returns, because the call blocks until
			// every iteration has completed.
			return help.I;
		}

		/// <summary>
		/// Converts series points (3D space) to the screen space (2D).
		/// </summary>
		/// <param name="series">Series containing desired X, Y and Z axises.</param>
		/// <param name="points">>Points to be converted.</param>
		/// <returns>Points as screen coordinates or NULL on failure.</returns>
		public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPointCompact3D[] points)
		{
			return YEE(series, points);
		}
		
		/// <summary>
		/// Converts series points (3D space) to the screen space (2D).
		/// </summary>
		/// <param name="series">Series containing desired X, Y and Z axises.</param>
		/// <param name="points">>Points to be converted.</param>
		/// <returns>Points as screen coordinates or NULL on failure.</returns>
		public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPointCompactColored3D[] points)
		{
			return YEE(series, points);
		}

		/// <summary>
		/// Converts series points (3D space) to the screen space (2D).
		/// </summary>
		/// <param name="series">Series containing desired X, Y and Z axises.</param>
		/// <param name="points">>Points to be converted.</param>
		/// <returns>Points as screen coordinates or NULL on failure.</returns>
		public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPoint3D[] points)
		{
			return YEE(series, points);
		}
		
		/// <summary>
		/// Internal overload for the indexed point type that point line series use while drawing.
		/// </summary>
		internal PointInt[] ZEE(SeriesBase3D series, List<PointLineSeries3D.Point3DWithIndex> points)
		{
			return YEE(series, points);
		}
		

		/// <summary>
		/// Converts point in world coordinates (3D space) to the screen space (2D).
		/// </summary>
		/// <param name="coordsW">Points to be converted points are in centimeter world meters.</param>
		/// <returns>Points as screen coordinates or NULL on failure.</returns>
		public PointInt[] Convert3DWorldCoordsToScreenCoords(CoordXYZ[] coordsW)
		{
			// Convert all points to screen coordinates using given XYZ world cm coordinates.
			// Output array is filled with undefined values [INT_MIN, INT_MIN]
			// if error occurs.
			
			TK help = new TK();
			
			help.K = coordsW;
			
			// A null input returns null, while an empty array gives an empty result.
			if (help.K == null) return null;
			
			// Output has the same length and order as the input world coordinates.
			int nLength = help.K.Length;
			help.A = new PointInt[nLength];
			
			// The panel rectangle and camera projection are captured before the parallel loop so
			// all workers use identical values.
			var rectangleF = OUB;
			help.C = rectangleF.Width;		// panelYZ width 
			help.F = rectangleF.Height;		// panelYZ height
			help.H = rectangleF.Left;		// panelYZ left
			help.I = rectangleF.Top;		// panelYZ top
			
			// Get camera's curremt projection X3 and Y3D angle.
			help.J = m_camera.MVB;

			// Convert points to screen coordinates.
			Parallel.For(0, nLength, RL.I, help.L);
			return help.A;
		}
		/// <summary>
		/// Wait for the internal threads to execute their given tasks.
		/// </summary>
		/// <param name="events">An array of ManualReset event objects as objects.</param>
		private void WaitForEvents(object events)
		{
			// WaitAll gets no timeout, so this blocks until every event has been set; a non-array
			// argument becomes null after the cast.
			ManualResetEvent[] resetEvents = events as ManualResetEvent[];
			WaitHandle.WaitAll(resetEvents);
		}
		
		/// <summary>
		/// Converts the given surface points' Y values to screen coordinates.
		/// </summary>
		/// <param name="points">Points, which Y values needed to convert.</param>
		/// <param name="series">Surface series</param>
		/// <returns>Array containing converted values.</returns>
		internal float[,] BFE(SurfacePoint[,] points, SeriesBase3D series)
		{
			// The given function converts all Y values to screen coordinates and stores
			// the values to the given points' array.
			
			UK help = new UK();
			
			help.M = points;
			
			// Returns null when F is not set, before the point array is touched.
			if (F == null) return null;
			// Dimension 0 is treated as rows and dimension 1 as columns; the result has the same
			// shape.
			int nRow_num = help.M.GetLength(0);
			help.A = help.M.GetLength(1);
			help.C = series.DF;
			help.F = help.C.m_bReversed;
			help.H = m_dimensions.m_fY;
			help.I = help.C.m_dMinimum;
			
			// 0 is used to avoid divide by zeros and NaN values
			help.J = help.C.m_dMaximum - help.C.m_dMinimum != 0 ? m_dimensions.m_fY / (help.C.m_dMaximum - help.C.m_dMinimum) : 0;
			help.K = help.C.m_scaleType == ScaleType.Linear;
			
			help.L = new float[nRow_num,help.A];
			
			// Rows are converted in parallel, each writing only to its own row of the output, so
			// no locking is needed.
			Parallel.For(0, nRow_num, RL.I, help.O);
			return help.L;
		}

		/// <summary>
		/// Converts given points' X, Y and Z values to screen coordinates.
		/// </summary>
		/// <param name="points">Points, which X, Y, Z values needed to convert.</param>
		/// <param name="series">Surface series.</param>
		/// <returns>Array containing converted values.</returns>
		internal Vector3[][] CFE(SurfacePoint[,] points, SeriesBase3D series)
		{
			// The given function converts all X,Y and Z values to screen coordinates 
			// and stores the values to the given points' array.
			
			VK help = new VK();
			help.FB = points;
			// Returns null when F is not set, before the axes are resolved.
			if (F == null) return null;

			// Get axes
			if (series.CF == null || series.DF == null || series.EF == null)
				series.JRD();
			
			help.A = series.CF;
			help.C = series.DF;
			help.F = series.EF;
			
			help.H = 0;
			help.I = 0;
			help.J = 0;
			// A zero axis range leaves that scale at 0 instead of producing Infinity or NaN.
			if (help.A.m_dMaximum - help.A.m_dMinimum != 0) help.H = m_dimensions.m_fX / (help.A.m_dMaximum - help.A.m_dMinimum);
			if (help.C.m_dMaximum - help.C.m_dMinimum != 0) help.I = m_dimensions.m_fY / (help.C.m_dMaximum - help.C.m_dMinimum);
			if (help.F.m_dMaximum - help.F.m_dMinimum != 0) help.J = m_dimensions.m_fZ / (help.F.m_dMaximum - help.F.m_dMinimum);
			
			// Find out minimum value from values and maximum value from size.
			int nRow_num = help.FB.GetLength(0);
			help.K = help.FB.GetLength(1);
			help.L = help.A.m_bReversed;
			help.M = help.C.m_bReversed;
			help.O = help.F.m_bReversed;
			help.P = help.A.m_scaleType == ScaleType.Linear;
			help.Q = help.C.m_scaleType == ScaleType.Linear;
			help.T = help.F.m_scaleType == ScaleType.Linear;
			
			help.U = m_dimensions.m_fX;
			help.V = m_dimensions.m_fY;
			help.AB = m_dimensions.m_fZ;
			help.BB = help.A.m_dMinimum;
			help.CB = help.C.m_dMinimum;
			help.DB = help.F.m_dMinimum;

			// Jagged output with one array per row; each parallel iteration allocates and fills
			// only its own row.
			help.EB = new Vector3[nRow_num][];
			Parallel.For(0, nRow_num, RL.I, help.GB);
			return help.EB;
		}

		/// <summary>
		/// Moves the given point in the definced dimension(s) by the screen coordinate position with 
		/// the current camera view and the given axis binding.
		/// </summary>
		/// <param name="axisBinding">Axis binding (primary or secondary).</param>
		/// <param name="startPoint">Point to move.</param>
		/// <param name="destinationScreenCoordinate">Screen coordinate position where to move.</param>
		/// <param name="dimension">Dimension(s) where to move.</param>
		/// <param name="useDIP">If true, the destination is in DIP units.</param>
		/// <returns>Moved point.</returns>
		public PointDouble3D MovePoint(Axis3DBinding axisBinding, PointDouble3D startPoint, PointFloatXY destinationScreenCoordinate, MovementDimension dimension, bool useDIP = true)
		{
			AxisX3D axisX;
			AxisY3D axisY;
			AxisZ3D axisZ;
			// Any binding other than Primary falls through to the secondary axes.
			if (axisBinding == Axis3DBinding.Primary)
			{
				axisX = m_XAxisPrimary3D;
				axisY = m_YAxisPrimary3D;
				axisZ = m_ZAxisPrimary3D;
			}
			else
			{
				axisX = m_XAxisSecondary3D;
				axisY = m_YAxisSecondary3D;
				axisZ = m_ZAxisSecondary3D;
			}

			// The drag reference is rebuilt only when the start point differs from the cached one;
			// clearing axes or walls sets the cache to double.MinValue, which forces a rebuild
			// after layout changes.
			if (startPoint.X != UYB.X || startPoint.Y != UYB.Y || startPoint.Z != UYB.Z)
			{
				float wX = axisX.DMC(startPoint.X, m_dimensions.m_fX);
				float wY = axisY.DMC(startPoint.Y, m_dimensions.m_fY);
				float wZ = axisZ.DMC(startPoint.Z, m_dimensions.m_fZ);
				Vector3 point = new Vector3(wX, wY, wZ);

				// The start point is projected to the screen and picked back into a ray, so the
				// reference plane goes through the point exactly as the camera currently sees it.
				PointInt p = XEE(axisBinding, startPoint.X, startPoint.Y, startPoint.Z);
				XYB = PCE(new Vector2(p.X, p.Y));
				
				Vector3 normal = new Vector3(XYB.Direction.X, XYB.Direction.Y, XYB.Direction.Z);
				// The camera distance is kept so a free XYZ drag can later hold the point at the
				// same depth.
				YYB = Vector3.Distance(point, m_camera.EVB);
				normal.Normalize();
				normal.X = normal.X*(YYB*1.5f);
				normal.Y = normal.Y*(YYB*1.5f);
				normal.Z = normal.Z*(YYB*1.5f);
				
				// The default drag plane faces the camera through the start point, so
				// unconstrained movement stays parallel to the screen.
				Vector3 normal2 = point - m_camera.EVB;
				WYB = new Plane(point, normal2);
				
				// The reference value is in axis units; later moves are added as differences from
				// it so rounding in the world-to-axis conversion cancels out.
				if (WYB.Intersects(ref XYB, out ZYB))
				{
					VYB.X = axisX.BMC(ZYB.X, m_dimensions.m_fX);
					VYB.Y = axisY.BMC(ZYB.Y, m_dimensions.m_fY);
					VYB.Z = axisZ.BMC(ZYB.Z, m_dimensions.m_fZ);
					UYB.X = startPoint.X;
					UYB.Y = startPoint.Y;
					UYB.Z = startPoint.Z;
				}
			}
			
			float ax = destinationScreenCoordinate.X;
			float ay = destinationScreenCoordinate.Y;

			if (useDIP)
			{
				// Converted to pixels because picking rays work in device pixels.
				ax = DpiHelper.DipToPx(ax, true);
				ay = DpiHelper.DipToPx(ay, true);
			}
			
			Ray rayMove = PCE(new Vector2(ax, ay));
			PointDouble3D screenWorldPosition = new PointDouble3D(Double.NaN, Double.NaN, Double.NaN);
			Vector3 collision;
			Plane plane = WYB;
			
			// Two-axis drags use the world plane that holds both axes and passes through the
			// reference hit; one-axis or three-axis drags keep the camera-facing plane.
			if (dimension.HasFlag(MovementDimension.X) && dimension.HasFlag(MovementDimension.Y) && !dimension.HasFlag(MovementDimension.Z))
			{
				plane = new Plane(ZYB, new Vector3(0, 0, 1));
			}
			else if (dimension.HasFlag(MovementDimension.X) && !dimension.HasFlag(MovementDimension.Y) && dimension.HasFlag(MovementDimension.Z))
			{
				plane = new Plane(ZYB, new Vector3(0, 1, 0));
			}
			else if (!dimension.HasFlag(MovementDimension.X) && dimension.HasFlag(MovementDimension.Y) && dimension.HasFlag(MovementDimension.Z))
			{
				plane = new Plane(ZYB, new Vector3(1, 0, 0));
			}
			
			if (plane.Intersects(ref rayMove, out collision))
			{
				// In a free XYZ drag the hit is pushed along the view ray back to the stored
				// camera distance, so the point does not drift toward or away from the camera.
				if (dimension.HasFlag(MovementDimension.X) && dimension.HasFlag(MovementDimension.Y) && dimension.HasFlag(MovementDimension.Z))
				{
					var dist = Vector3.Distance(collision, m_camera.EVB);
					var normal = collision - m_camera.EVB;
					normal.Normalize();
					collision += normal*(YYB - dist);
				}
				
				// Only the selected dimensions move; the others keep their start values.
				screenWorldPosition.X = startPoint.X;
				screenWorldPosition.Y = startPoint.Y;
				screenWorldPosition.Z = startPoint.Z;
				if (dimension.HasFlag(MovementDimension.X))
				{
					screenWorldPosition.X += (axisX.BMC(collision.X, m_dimensions.m_fX) - VYB.X);
				}
				if (dimension.HasFlag(MovementDimension.Y))
				{
					screenWorldPosition.Y += (axisY.BMC(collision.Y, m_dimensions.m_fY) - VYB.Y);
				}
				if (dimension.HasFlag(MovementDimension.Z))
				{
					screenWorldPosition.Z += (axisZ.BMC(collision.Z, m_dimensions.m_fZ) - VYB.Z);
				}
				// A NaN or infinite result, for example from a zero-range axis, makes the drag
				// keep the start point.
				if (Double.IsNaN(screenWorldPosition.X) || Double.IsNaN(screenWorldPosition.Y) || Double.IsNaN(screenWorldPosition.Z) ||
				    Double.IsInfinity(screenWorldPosition.X) || Double.IsInfinity(screenWorldPosition.Y) || Double.IsInfinity(screenWorldPosition.Z))
				{
					screenWorldPosition.X = startPoint.X;
					screenWorldPosition.Y = startPoint.Y;
					screenWorldPosition.Z = startPoint.Z;
				}
			}
			else
			{
				// When the ray misses the plane, such as a plane seen edge-on, the start point is
				// returned unchanged.
				screenWorldPosition.X = startPoint.X;
				screenWorldPosition.Y = startPoint.Y;
				screenWorldPosition.Z = startPoint.Z;
			}



			return screenWorldPosition;
		}


		/// <summary>
		/// Routes property change notices to the cache clears they require; the order matters,
		/// because the legend is checked after axes and walls so header sizes are already
		/// recalculated, and base notification runs last.
		/// </summary>
		internal override void SDC(object sender, object source, uint flags, string propertyName)
		{
			// ****************************
			// Checking AxisBase properties
			// ****************************
			if (sender is Axis3DBase)
			{
				// Clean images if layout has changed or axis is hidden.
				if ((flags & 0x800) == 0x800 || (flags & 0x80) == 0x80)
				{
					UEE((Axis3DBase) sender);
					
					// Mark that polygons may need an update.
					InvalidatePolygons((Axis3DBase) sender);
					
					// Mark that meshmodels may need an update.
					InvalidateMeshModels((Axis3DBase) sender);
						
					// Mark that volumemodels may need an update.
					InvalidateVolumeModels((Axis3DBase) sender);
				} 
				// Make axis recalculate drawing properties.
				VEE((Axis3DBase) sender);
				
			}
				// **************************
				// Checking SeriesBase properties
				// **************************
				
			else if (sender is SeriesBase3D && (flags & 0x20) == 0x20)
			{
				((SeriesBase3D) sender).GEC();
			}

			// ******************
			// Checking WallBase
			// ******************
			if (source is WallBase)
			{
				HFE();

				m_bSortingDirty = true;
			}
			// ******************
			// Checking Legendbox properties last so that header sizes will be calcutated beforehand.
			// ******************
			if (source is SeriesTitle3D || source is LegendBox3D)	// Legend box or something else inside it?
			{
				if (m_legendBox3D != null)
				{
					if (m_legendBox3D.m_bVisible) QEE();
				}
			}

			// ******************
			// Camera 3D
			// ******************
			if (sender is Camera3D)
			{
				YGC();

				FreeAnnotationsDrawData();

				HFE();
			}
			// ********************
			// BarViewOptions
			// ********************
			if (source is BarViewOptions3D)
			{
				ZGC(false);
			}

			// ******************
			// Checking View3d properties
			// ******************
			
			// Checking Dimensions
			if (source == m_dimensions)
			{
				// Clear cached image of axis
				YGC();
				
				// Clear cached image of walls
				HFE();
				
				// Clear arrows
				ZGC(false);
				
				// Clear polygon cached visual info.
				MEE();
				
				// Free drawdata
				FreeAnnotationsDrawData();

				// Free mesh model's draw data.
				REE();
				
				// Free volume model's draw data.
				SEE();
				
				// Mark that surface need to update.
				var all3DSeries = GetAll3DSeries();
				foreach (var series3D in all3DSeries)
				{
					if (series3D is SurfaceSeries3DBase)
					{
						((SurfaceSeries3DBase) (object) series3D).NSD();
					}
				}
			}

			// ******************
			// Annotations
			// ******************

			if (sender is Annotation3D)
			{
				var annotation = (Annotation3D) sender;

				//Handle visually changed properties (must always bubble to parent object).
				if ((flags & 0x2000) == 0x2000)
				{
					DZD(annotation, propertyName, this);
				}
				else
				{
					annotation.GEC();
				}
			}

			if (m_legendBox3D != null)
			{
				// The series caches are cleared again when the legend is visible and UHC reports a
				// change, because legend size affects series rectangles.
				if (m_legendBox3D.m_bVisible && UHC())
				{
					AHC();
				}
			}

			//Legendbox3D, update series rects only if some special property has changed.
			if ((flags & 0x10) == 0x10)
			{
				// Clear cached image of series.
				AHC();
			}

			if (sender is Camera3D)
			{
				// Free invariant matrix
				RXB = null;
				// Camera moves change the view direction, so transparent objects must be
				// depth-sorted again.
				m_bSortingDirty = true;
				if (BZB != null)
				{
					// Listeners are raised only after the caches have been cleared, so handlers
					// read fresh state.
					H.WWC(BZB, new object[] {m_camera, this, F});
				}
			}
			
			if (source == m_dimensions)
			{
				// Free invariant matrix
				RXB = null;
				m_bSortingDirty = true;
				FreeAnnotationsDrawData();
				if (CZB != null) H.WWC(CZB, new object[] {m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, F});
			}
			
			base.SDC(this, source, flags, propertyName);
		}

		/// <summary>
		/// Clear all images and properties. All properties of Legendbox3D are also erased.
		/// </summary>
		internal override void GEC()
		{
			// The legend is cleared before the view's own caches.
			if (m_legendBox3D != null) m_legendBox3D.GEC();
			YGC();
			
			HFE();
			
			AHC();
			
			MEE();
			
			ZGC(false);

			// Clear draw data of meshmodels.
			REE();
			
			// Clear draw data of volumemodels.
			SEE();
			
			if (AZB != null)
				AZB.GEC();
			
			if (MYB != null)
			{
				// Disposed and nulled so a later clear does not dispose the same object twice.
				MYB.Dispose();
				MYB = null;
			}

			if (NYB != null)
			{
				NYB.Dispose();
				NYB = null;
			}
		}

		private void InvalidatePolygons(Axis3DBase axis)
		{
			// Mark that polygons may need an update.
			if (m_listPolygons != null)
			{
				foreach (Polygon3D polygon3D in m_listPolygons)
				{
					if (polygon3D != null)
					{
						// Objects without resolved axes are bound first so the identity test below
						// compares against real axes.
						if (polygon3D.CF == null || polygon3D.DF == null || polygon3D.EF == null)
						{
							polygon3D.TDC(this);
						}

						// Only objects that use the changed axis are cleared; the others keep
						// their draw data.
						if (polygon3D.CF == axis || polygon3D.DF == axis || polygon3D.EF == axis)
						{
							polygon3D.GEC();
						}
					}
				}
			}
		}

		private void InvalidateMeshModels(Axis3DBase axis)
		{
			// Mark that meshmodels may need an update.
			if (m_listMeshModels != null)
			{
				foreach (MeshModel meshModel in m_listMeshModels)
				{
					if (meshModel != null)
					{
						if (meshModel.CF == null || meshModel.DF == null || meshModel.EF == null)
						{
							meshModel.TDC(this);
						}
						
						if (meshModel.CF == axis || meshModel.DF == axis || meshModel.EF == axis)
						{
							meshModel.GEC();
						}
					}
				}
			}
		}

		private void InvalidateVolumeModels(Axis3DBase axis)
		{
			// Mark that volumemodels may need an update.
			if (m_listVolumeModels != null)
			{
				foreach (VolumeModel volumeModel in m_listVolumeModels)
				{
					if (volumeModel != null)
					{
						if (volumeModel.CF == null || volumeModel.DF == null || volumeModel.EF == null)
						{
							volumeModel.TDC(this);
						}
						
						if (volumeModel.CF == axis || volumeModel.DF == axis || volumeModel.EF == axis)
						{
							volumeModel.GEC();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Clears all axis drawing data.
		/// </summary>
		internal override void YGC()
		{
			// Mark axes dirty.
			ClearAxis(m_XAxisPrimary3D);
			ClearAxis(m_XAxisSecondary3D);
			ClearAxis(m_YAxisPrimary3D);
			ClearAxis(m_YAxisSecondary3D);
			ClearAxis(m_ZAxisPrimary3D);
			ClearAxis(m_ZAxisSecondary3D);

			// Note: No need to mark the series dirty as it will recalculate anyway when axis scaling changes.
			
			UYB = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
		}

		private void ClearAxis(Axis3DBase axis)
		{
			if (axis != null) axis.GEC();
		}

		/// <summary>
		/// Clear drawing data of the walls.
		/// </summary>
		internal void HFE()
		{
			if (m_wallBack != null) m_wallBack.GEC();

			if (m_wallFront != null) m_wallFront.GEC();

			if (m_wallLeft != null) m_wallLeft.GEC();

			if (m_wallRight != null) m_wallRight.GEC();

			if (m_wallTop != null) m_wallTop.GEC();

			if (m_wallBottom != null) m_wallBottom.GEC();

			// Also resets the drag cache, since wall or dimension changes shift world positions.
			UYB = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
		}


		internal override void AHC()
		{
			// Mark all series dirty
			var allSeries3D = GetAll3DSeries();
			foreach (var series3D in allSeries3D)
			{
				series3D.QFC();
			}
		}
		
		/// <summary>
		/// Get list of walls.
		/// </summary>
		/// <returns>A list of all walls, if some are NULL then those are excluded.</returns>
		public List<WallBase> GetWalls()
		{
			// The list order is fixed: back, front, bottom, top, left, right.
			List<WallBase> values = new List<WallBase>();

			if (m_wallBack != null) values.Add(m_wallBack);
			if (m_wallFront != null) values.Add(m_wallFront);
			if (m_wallBottom != null) values.Add(m_wallBottom);
			if (m_wallTop != null) values.Add(m_wallTop);
			if (m_wallLeft != null) values.Add(m_wallLeft);
			if (m_wallRight != null) values.Add(m_wallRight);
			
			return values;
		}
		
		/// <summary>
		/// Finds out if the given mouse coordinate is over graph area.
		/// </summary>
		/// <param name="x">X coordinate to be tested. If UseDIP = true, then x is in DIP units. Else it's in device independent units (pixels).</param>
		/// <param name="y">Y coordinate to be tested. If UseDIP = true, then y is in DIP units. Else it's in device independent units (pixels).</param>
		/// <param name="useDIP">If true, (x,y) is in DIP units. Else it's in device independent units (pixels).</param>
		/// <returns>True if mouse position is over graph, false otherwise.</returns>
		[Description("Finds out if the given mouse coordinate is over graph area.")]
		public bool IsMouseOverGraphArea(int x, int y, bool useDIP = false)
		{
			// DIP input is converted to pixels in place before the test.
			if (useDIP) MouseItemBase.KIC(ref x, ref y);
			return MouseOverGraph(x, y);
		}

		protected override bool MouseOverGraph(int x, int y)
		{
			// Positions outside the margins are rejected before any ray is cast.
			if (m_iMarginLeft > x || x > H.KS - this.m_iMarginRight ||
			    m_iMarginTop > y || y > this.H.JS - this.m_iMarginBottom)
			{
				return false;
			}
			
			// YZ
			Ray ray = PCE(new Vector2(x, y));
			Vector3 collision;
			float halfX = (m_dimensions.m_fX / 2);
			float halfY = (m_dimensions.m_fY / 2);
			float halfZ = (m_dimensions.m_fZ / 2);
			if (RFE(ref ray, out collision))
			{
				if (-halfX <= collision.X && collision.X <= halfX && -halfY <= collision.Y && collision.Y <= halfY)
				{
					return true;
				}
			}
			
			// XZ
			if (SFE(ref ray, out collision))
			{
				if (-halfX <= collision.X && collision.X <= halfX && -halfZ <= collision.Z && collision.Z <= halfZ)
				{
					return true;
				}
			}
			
			// YX
			if (TFE(ref ray, out collision))
			{
				if (-halfY <= collision.Y && collision.Y <= halfY && -halfZ <= collision.Z && collision.Z <= halfZ)
				{
					return true;
				}
			}
			return false;
		}

		protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
		{
			// The base handler always runs first; after it, items are tested from the front-most
			// overlay inward, and the first one hit consumes the click.
			base.MouseClicked(eventArguments, eventType, chart);

			// Hover is the inverse of the over-graph flag.
			bool mouseHover = !m_bMouseIsOverGraph;

			int MouseX = chart.FU, MouseY = chart.GU;

			// Title
			if (H.m_title.m_bVisible && H.m_title.m_bMouseInteraction)
			{
				H.m_title.AEC(eventArguments, eventType, CC.F, true, mouseHover, false);
				if (H.m_title.I != MouseObject.NONE)
				{
					RUB.Item = H.m_title;
					return true;
				}
			}

			// *************
			// Horizontal Scrollbars
			// *************
			if (HandleHorizontalScrollBarsClicked(eventArguments, eventType, mouseHover))
				return true;

			// *************
			// Vertical ScrollBars
			// *************
			if (HandleVerticalScrollBarsClicked(eventArguments, eventType, mouseHover))
				return true;

			// *************
			// Legendbox
			// *************
			if (m_legendBox3D != null)
			{
				if (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
				{
					if (MouseX >= m_legendBox3D.m_borderRect.X &&
					    MouseX <= m_legendBox3D.m_borderRect.Right &&
					    MouseY >= m_legendBox3D.m_borderRect.Y &&
					    MouseY <= m_legendBox3D.m_borderRect.Bottom)
					{
						List<SeriesBase3D> all3DSeries = GetAll3DSeries();
						m_legendBox3D.QTB = null;
						m_legendBox3D.PTB = null;

						// In checkbox mode the series take the checkbox hit test; otherwise they
						// take the plain entry test.
						if (m_legendBox3D.m_bShowCheckboxes)
						{
							foreach (SeriesBase3D cMSeries3D in all3DSeries)
							{
								LegendBoxMouseObject cmSeries3D = (LegendBoxMouseObject) cMSeries3D;
								if (cmSeries3D.I(MouseX, MouseY, m_legendBox3D, this))
								{
									return true;
								}
							}
						}
						else
						{
							foreach (SeriesBase3D series3D in all3DSeries)
							{
								LegendBoxMouseObject mouseObject = (LegendBoxMouseObject) series3D;
								if (mouseObject.J(MouseX, MouseY, m_legendBox3D, this))
								{
									return true;
								}
							}
						}
					}

					if (HandleMouseClickedOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType, mouseHover))
					{
						return true;
					}
					
					
					m_legendBox3D.AEC(eventArguments, eventType, CC.F, false, mouseHover, false);
					if (m_legendBox3D.I != MouseObject.NONE)
					{
						RUB.Item = m_legendBox3D;
						return true;
					}
				}
			}

			// ************
			// Annotations
			// ************
			int annotationCount = m_listAnnotations.Count;
			// Annotations are walked from last to first, so the one drawn on top receives the
			// click.
			for (int iAn = annotationCount - 1; iAn >= 0; iAn--)
			{
				var annotation3D = m_listAnnotations[iAn];
				annotation3D.AEC(eventArguments, eventType, CC.F, false, mouseHover, false);
				if (annotation3D.I != MouseObject.NONE)
				{
					RUB.Item = annotation3D;
					
					//Clear selected status from others
					if (annotation3D.L)
					{
						bool requiresRedraw = false;
						foreach (Annotation3D A2 in m_listAnnotations)
						{
							if (A2 != annotation3D && A2.L)
							{
								A2.L = false;
								A2.GEC();
								requiresRedraw = true;
							}
						}
							
						//Redraw chart;
						if (requiresRedraw)
						{
							SDC(this, this, 0, "");
						}
					}
					
					return true;
				}
			}

			// ************
			// AxisTitles
			// ************
			var axisTitle3Ds = NFE(null);
			foreach (var title3D in axisTitle3Ds)
			{
				title3D.AEC(eventArguments, eventType, CC.F, false, mouseHover, false);
				if (title3D.I != MouseObject.NONE)
				{
					RUB.Item = title3D;
					return true;
				}
			}

			// *************
			// BARS
			// *************
			
			UWB = PCE(new Vector2(MouseX, MouseY));
			
			var mouseObj = LFE(eventArguments, UWB) as MouseItemBase;
			if (mouseObj != null)
			{
				if (mouseObj is Axis3DBase)
				{
					(mouseObj as Axis3DBase).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is WallBase)
				{
					(mouseObj as WallBase).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is SeriesBase3D)
				{
					(mouseObj as SeriesBase3D).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is MeshModel)
				{
					(mouseObj as MeshModel).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is VolumeModel)
				{
					(mouseObj as VolumeModel).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is Rectangle3D)
				{
					(mouseObj as Rectangle3D).AEC(eventArguments, eventType, UWB, CC.A);
				}
				else if (mouseObj is Polygon3D)
				{
					(mouseObj as Polygon3D).AEC(eventArguments, eventType, UWB, CC.A);
				}
				
				// A picked object claims the click only if its handler reports an active mouse
				// part.
				if (mouseObj.I != MouseObject.NONE)
				{
					RUB.Item = mouseObj;
					return true;
				}
			}

			return false;
		}
		#endregion
	}
	#endregion
}
