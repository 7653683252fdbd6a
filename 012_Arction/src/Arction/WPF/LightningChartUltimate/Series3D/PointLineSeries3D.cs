/*
 * Holds a 3D series of points that can be drawn as a connected line, as separate point shapes, or
 * both, and answers mouse hit tests against them. Point data lives in a backing array plus a
 * separate valid count, and every public path that changes it (the Points property, AddPoints,
 * Clear, LoadFromCSV) ends by marking the render data stale through ManageLoadedResources.
 * ManageResources later rebuilds the point transforms, fast-point buffer, line primitive and
 * hit-test boxes from the axis-converted positions, and FPB reads those boxes and the line.
 * Dependency-property callbacks copy each new value into an internal mirror field, which is what
 * the render and hit-test code reads.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Titles;

using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
	[Serializable]
	[Description("3D Point line series. Allows drawing a line with points, or just line, or just points.")]
	public partial class PointLineSeries3D : SeriesBase3D
	{
		/// <summary>
		/// Each property callback below compares the new value with its mirror field and returns
		/// early when they match, so writing the same value back through SetCurrentValue does not
		/// trigger a rebuild.
		/// </summary>
		public static readonly DependencyProperty PointStyleProperty = DependencyProperty.Register("PointStyle", typeof(PointStyle3D), typeof(PointLineSeries3D), new PropertyMetadata(null, new PropertyChangedCallback(PointStyleChanged)));

		public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register("LineVisible", typeof(bool), typeof(PointLineSeries3D), new PropertyMetadata(true, new PropertyChangedCallback(LineVisibleChanged)));

		public static readonly DependencyProperty PointsVisibleProperty = DependencyProperty.Register("PointsVisible", typeof(bool), typeof(PointLineSeries3D), new PropertyMetadata(true, new PropertyChangedCallback(PointsVisibleChanged)));
		
		public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(LineStyle3D), typeof(PointLineSeries3D), new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));

		/// <summary>
		/// Hides the base Title property so that the title is typed as SeriesTitle3D and routed
		/// through TitleChanged.
		/// </summary>
		public static new readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(SeriesTitle3D), typeof(PointLineSeries3D), new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));

		public static readonly DependencyProperty PointsOptimizationProperty = DependencyProperty.Register("PointsOptimization", typeof(PointsRenderOptimization3D), typeof(PointLineSeries3D), new PropertyMetadata(PointsRenderOptimization3D.None, new PropertyChangedCallback(PointsOptimizationChanged)));

		public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(SeriesPoint3D[]), typeof(PointLineSeries3D), new PropertyMetadata(null, new PropertyChangedCallback(PointsChanged)));

		/// <summary>
		/// Read-only from outside; the class writes it with SetCurrentValue so it tracks
		/// m_iPointsInArray rather than the backing array length.
		/// </summary>
		public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register("PointCount", typeof(int), typeof(PointLineSeries3D), new PropertyMetadata(0, new PropertyChangedCallback(PointCountChanged)));

		public static readonly DependencyProperty IndividualPointColorsProperty = DependencyProperty.Register("IndividualPointColors", typeof(bool), typeof(PointLineSeries3D), new PropertyMetadata(false, new PropertyChangedCallback(IndividualPointColorsChanged)));

		public static readonly DependencyProperty IndividualPointSizesProperty = DependencyProperty.Register("IndividualPointSizes", typeof(bool), typeof(PointLineSeries3D), new PropertyMetadata(false, new PropertyChangedCallback(IndividualPointSizesChanged)));

		public static readonly DependencyProperty MultiColorLineProperty = DependencyProperty.Register("MultiColorLine", typeof(bool), typeof(PointLineSeries3D), new PropertyMetadata(false, new PropertyChangedCallback(MultiColorLineChanged)));

		protected const int ciPointInitialSize = 0;

		
		/// <summary>
		/// Mirrors of the dependency properties; ManageResources, FPB and the CSV code read these
		/// fields, not GetValue.
		/// </summary>
		internal bool m_bLineVisible = true;
		internal bool m_bPointsVisible = true;
		internal PointStyle3D m_pointStyle = null;
		internal LineStyle3D m_lineStyle = null;
		internal SeriesTitle3D m_title = null;
		internal PointsRenderOptimization3D m_pointOptimization = PointsRenderOptimization3D.None;
		/// <summary>
		/// Backing array that may hold more slots than valid points; only the first
		/// m_iPointsInArray entries are meaningful, for example capacity 22 with 15 valid after an
		/// AddPoints growth.
		/// </summary>
		internal SeriesPoint3D[] m_aPoints = new SeriesPoint3D[0];
		internal int m_iPointsInArray = 0;

		internal bool m_bIndividualPointColors = false;
		internal bool m_bIndividualPointSizes = false;//Ignored in fast rendering mode!
		internal bool m_bMultiColorLine = false;

		
		[NonSerialized]
		private object m_syncRoot = new Object();
		
		[NonSerialized]
		internal Matrix[] m_aPointTransformations = null;
		[NonSerialized]
		internal RenderPrimitive3D m_line = null;
		[NonSerialized]
		internal RenderPrimitive3D m_pointsFast = null;
		
		[NonSerialized]
		internal object m_leftClipPlane;
		[NonSerialized]
		internal object m_rightClipPlane;

		[NonSerialized]
		private BoundingBox[] m_aPointBoundingBoxes;
		[NonSerialized]
		private BoundingBox[] m_aLineSegmentBoundingBoxes;
		[NonSerialized]
		internal bool m_bLineSegmentMouseHit;
		[NonSerialized]
		internal bool m_bPointMouseHit;
		[NonSerialized]
		private System.Drawing.Color[] m_aPointColorsForShaders;
		[NonSerialized]
		internal int m_iIndexOfLastMouseHitTest = -1;


		public PointLineSeries3D()
			: base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
			// Builds the default styles and title; the parameterless form has no owner view, so
			// ManageResources does nothing until one is set.
			Construct();
		}

		public PointLineSeries3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
		{
			Construct();
		}

		~PointLineSeries3D()
		{
			// The finalizer runs the same release path as an explicit Dispose.
			Dispose();
		}


		protected override void Construct()
		{
			base.Construct();

			// The styles and title must exist before anything calls SetSubNodeOwners, which
			// dereferences all three without null checks.
			CreatePointStyle();
			CreateLineStyle();
			CreateTitle();

			// These repeat the values Create* already stored, so the callbacks see an unchanged
			// mirror and return early.
			SetCurrentValue(PointStyleProperty, m_pointStyle);
			SetCurrentValue(LineStyleProperty, m_lineStyle);
			SetCurrentValue(TitleProperty, m_title);

			// PointsChanged finds m_aPoints already equal to this array and returns early, so
			// PointCount stays at its default of 0.
			SetCurrentValue(PointsProperty, m_aPoints);
		}

		private void CreatePointStyle()
		{
			m_pointStyle = new PointStyle3D(this);
			SetCurrentValue(PointStyleProperty, m_pointStyle);
		}

		private void CreateLineStyle()
		{
			m_lineStyle = new LineStyle3D(this);
			SetCurrentValue(LineStyleProperty, m_lineStyle);
		}

		private void CreateTitle()
		{
			m_title = new SeriesTitle3D(this);
			// Fields are written directly first and then pushed into the matching dependency
			// properties, so the field mirrors and GetValue agree from the start.
			m_title.m_bVisible = false;
			m_title.m_dAngle = 0;
			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Red;
			m_title.m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
			m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
			m_title.m_strTitleText = "Untitled series";
			m_title.m_font.SetSubNodeOwners(m_title);
			// Default title is hidden, unrotated, red 12-point sans serif with a one-pixel drop
			// shadow.
			m_title.SetCurrentValue(Titles.TitleBase.VisibleProperty, m_title.m_bVisible);
			m_title.SetCurrentValue(Titles.TitleBase.AngleProperty, m_title.m_dAngle);
			m_title.SetCurrentValue(Titles.TitleBase.FontProperty, m_title.m_font);
			m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_title.m_shadow.m_offset.m_iX);
			m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_title.m_shadow.m_offset.m_iY);
			m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.TextProperty, m_title.m_strTitleText);
			SetCurrentValue(TitleProperty, m_title);
		}
		

		
		private void SetPointStyle(PointStyle3D value)
		{
			// A null assignment is replaced by a fresh default style; CreatePointStyle's
			// SetCurrentValue re-enters PointStyleChanged, which sees the mirror already equal and
			// returns.
			m_pointStyle = value;
			if (m_pointStyle != null)
			{
				m_pointStyle.SetSubNodeOwners(this);
			}
			else
			{
				CreatePointStyle();
			}

		}

		private void SetLineStyle(LineStyle3D value)
		{
			// Same null-to-default rule as SetPointStyle, so m_lineStyle is non-null after this
			// returns.
			m_lineStyle = value;
			if (m_lineStyle != null)
			{
				m_lineStyle.SetSubNodeOwners(this);
			}
			else
			{
				CreateLineStyle();
			}
		}

		private void SetTitle(SeriesTitle3D value)
		{
			// Same null-to-default rule, keeping m_title non-null for WOB and SetSubNodeOwners.
			m_title = value;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
			else
			{
				CreateTitle();
			}
		}

		private void UpdatePointColors()
		{
			// Builds exactly one entry per valid point, skipping spare capacity; the length match
			// is what ManageResources checks before reusing the cache.
			m_aPointColorsForShaders = new System.Drawing.Color[m_iPointsInArray];

			for (int i = 0; i < m_iPointsInArray; i++)
			{
				// Copies the four channels of each point's media color into a System.Drawing
				// color, keeping alpha.
				m_aPointColorsForShaders[i] = System.Drawing.Color.FromArgb(m_aPoints[i].Color.A, m_aPoints[i].Color.R, m_aPoints[i].Color.G, m_aPoints[i].Color.B);
			}
		}




		/// <summary>
		/// Returns color of the title.
		/// </summary>
		/// <returns></returns>
		internal override System.Drawing.Color WOB()
		{
			// Depends on m_title being non-null, which SetTitle and CreateTitle keep true.
			return m_title.m_color;
		}

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Re-links the styles and title to this series after deserialization, since owner
			// references are not restored by the serializer.
			base.OnDeserialized(context);
			SetSubNodeOwners(this);
		}
		
		/// <summary>
		/// Returns index of the mouse hit. Call after IsMouseOver(...) for it to be valid!
		/// </summary>
		public int LastMouseHitTestIndex
		{
			// Reads the value FPB stored; if the last test hit nothing, it still holds the earlier
			// hit.
			get { return m_iIndexOfLastMouseHitTest; }
		}

		/// <summary>
		/// Add points.
		/// Makes copy of the points array.
		/// Returns point count.
		/// </summary>
		/// <param name="points"></param>
		/// <param name="invalidateChart"></param>
		/// <returns></returns>
		public int AddPoints(SeriesPoint3D[] points, bool invalidateChart)
		{
			lock (m_syncRoot)
			{
				// Marks render data and the cached min/max as stale before touching the array, so
				// the next pass rebuilds them.
				m_bNeedsResManagement = true;
				m_bMinMaxCalculated = false;

				bool bNeedsArrayCopy = false;
				// Grows only when the valid points plus the new ones exceed capacity; otherwise
				// the new points are copied into spare slots of the same array.
				if (m_iPointsInArray + points.Length > m_aPoints.Length)
				{
					// New capacity is 1.5 times the needed count, rounded down: 10 stored plus 5
					// added needs 15, giving 3*15/2 = 22 slots.
					int iLen = (3 * (m_iPointsInArray + points.Length)) / 2;
					SeriesPoint3D[] aPoints = null;
					try
					{
						aPoints = new SeriesPoint3D[iLen];
					}
					catch (System.OutOfMemoryException)
					{
						// On allocation failure a full collection is forced and the allocation
						// retried once.
						System.GC.Collect();
						try
						{
							aPoints = new SeriesPoint3D[iLen];
						}
						catch (System.OutOfMemoryException ex)
						{
							if (m_chart != null)
								m_chart.RaiseChartError(ErrorType.MemoryAllocationError, this, "AddPoints", ex.StackTrace, false);

							// On a second failure the chart error is raised and the series is left
							// as it was, returning the old count.
							return m_iPointsInArray;
						}
					}
					// Only the valid points are carried over; the rest of the new array stays
					// default until filled.
					System.Array.Copy(m_aPoints, aPoints, m_iPointsInArray);
					m_aPoints = aPoints;

					bNeedsArrayCopy = true;
				}

				System.Array.Copy(points, 0, m_aPoints, m_iPointsInArray, points.Length);
				m_iPointsInArray += points.Length;

				if (bNeedsArrayCopy)
				{
					int iPointCount = m_iPointsInArray;
					// Publishing the new array fires PointsChanged, which sets m_iPointsInArray to
					// the array length (22 in the example) and marks resources stale; the saved
					// count is restored right after.
					SetCurrentValue(PointsProperty, m_aPoints);
					m_iPointsInArray = iPointCount;
				}

				// Always updates PointCount, also when no reallocation happened and the Points
				// value therefore did not change.
				SetCurrentValue(PointCountProperty, m_iPointsInArray);
			}

			if (invalidateChart)
			{
				// Passing this as source makes ChildPropertyChanged call ManageLoadedResources
				// before forwarding to the base class.
				ChildPropertyChanged(this, this, 0, "");
			}
			
			// Read outside the lock, so a concurrent AddPoints or Clear may already be reflected
			// in the returned count.
			return m_iPointsInArray;
		}

		/// <summary>
		/// Clear all points in this series.
		/// </summary>
		public override void Clear()
		{
			lock (m_syncRoot)
			{
				m_bNeedsResManagement = true;

				// A new empty array always differs from the current reference, so PointsChanged
				// runs and marks resources stale; the count and PointCount are then set to 0 again
				// here.
				m_aPoints = new SeriesPoint3D[0];
				m_iPointsInArray = 0;
				SetCurrentValue(PointsProperty, m_aPoints);
				SetCurrentValue(PointCountProperty, m_iPointsInArray);
			}

			// Unlike AddPoints, Clear always invalidates the chart.
			ChildPropertyChanged(this, this, 0, "");
		}

		internal void ManageResources()
		{
			// Everything built here is dropped first, so an early return below leaves the series
			// with nothing to draw and no hit boxes.
			m_aPointTransformations = null;
			m_line = null;
			m_pointsFast = null;

			// The rebuild flag is cleared even when a return below skips the rebuild; a later
			// change must set it again.
			m_bNeedsResManagement = false;
			m_aPointBoundingBoxes = null;
			m_aLineSegmentBoundingBoxes = null;
			
			if (!m_bLineVisible && !m_bPointsVisible)
				return;

			View3D view = m_ownerView;
			if (view == null)
				return;
			if (m_xAxisCurrent == null || m_yAxisCurrent == null || m_zAxisCurrent == null)
			{
				// Resolves the axis bindings once; if any axis is still missing afterwards,
				// nothing is built.
				Update3DAxis();
			}
			if (m_xAxisCurrent == null || m_yAxisCurrent == null || m_zAxisCurrent == null)
				return;

			Vector3[] pointsInPixels = null;

			// Converts only the first m_iPointsInArray points, so spare capacity from AddPoints
			// never reaches the renderer or the hit boxes.
			pointsInPixels = view.GetPixels(m_aPoints, m_xAxisCurrent, m_yAxisCurrent, m_zAxisCurrent, m_iPointsInArray);

			if (m_bPointsVisible)
			{
				// None means one transformed shape per point; any other mode draws points from the
				// position buffer with flat or per-point colors and no sizes or rotation.
				if (m_pointOptimization == PointsRenderOptimization3D.None)
				{
					#region Standard point rendering
					// The point shapes themselves are built by the renderer; here each point gets
					// its world transform (size, rotation, location) and its mouse hit box.
					Matrix matROTFULL = Matrix.RotationX((float)(Math.PI * m_pointStyle.m_rotation.m_fX / 180.0)) *
						Matrix.RotationY((float)(Math.PI * m_pointStyle.m_rotation.m_fY / 180.0)) *
						Matrix.RotationZ((float)(Math.PI * m_pointStyle.m_rotation.m_fZ / 180.0));
					// Rotation angles are in degrees and converted as PI*deg/180, so 90 becomes
					// PI/2; the X, Y and Z rotations are combined in that order.
					if (m_aPointTransformations == null || m_aPointTransformations.Length < m_iPointsInArray)
					{
						m_aPointTransformations = new Matrix[m_iPointsInArray];
					}

					// An ellipsoid is a sphere of radius 0.5 stretched to the width, height and
					// depth of the point style.
					Matrix mCUBEKLUDGE = Matrix.Identity;
					// For other shapes the base size is not put into this matrix.
					if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
						mCUBEKLUDGE = Matrix.Scaling(m_pointStyle.m_size.m_fWidth, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_size.m_fDepth);
					for (int i = 0; i < m_iPointsInArray; i++)
					{
						Matrix mSIZE = mCUBEKLUDGE;
						if (m_bIndividualPointSizes)
						{
							if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
							{
								// Multiplying a matrix by a scalar scales all sixteen elements
								// including M44; with SizeFactor 2, M44 would become 2, so it is
								// reset to 1 to keep it a plain affine transform.
								mSIZE = m_aPoints[i].SizeFactor * mCUBEKLUDGE;
								mSIZE.M44 = 1;
							}
							else
							{
								// Non-ellipsoid shapes get a uniform scale by SizeFactor alone.
								mSIZE = Matrix.Scaling(m_aPoints[i].SizeFactor);
							}
						}
						// Row-vector order in SharpDX: the point is sized, then rotated, then
						// moved to its converted position.
						m_aPointTransformations[i] = mSIZE * matROTFULL * Matrix.Translation(pointsInPixels[i]);
					}

					//update point mesh mouse hit test boxes
					if (m_bMouseInteraction)
					{
						// The hit boxes use the base point size; only the two corners are
						// transformed, so with rotation Minimum may end up greater than Maximum on
						// some axis.
						m_aPointBoundingBoxes = new BoundingBox[m_iPointsInArray];
						Vector3 halfSize = new Vector3(m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_size.m_fHeight / 2, m_pointStyle.m_size.m_fDepth / 2);
						if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
							halfSize = new Vector3(0.5f, 0.5f, 0.5f);
						for (int i = 0; i < m_iPointsInArray; i++)
						{
							// Only these two corners are transformed, so the box uses the base
							// shape extent and each point's own size and position.
							m_aPointBoundingBoxes[i].Maximum = Vector3.TransformCoordinate(halfSize, m_aPointTransformations[i]);
							m_aPointBoundingBoxes[i].Minimum = Vector3.TransformCoordinate(-halfSize, m_aPointTransformations[i]);
						}
					}
					// Standard mode still stores the positions, without colors, in m_pointsFast.
					m_pointsFast = new RenderPrimitive3D(pointsInPixels, null);
					#endregion
				}
				else
				{
					#region Fast point rendering
					if (m_bIndividualPointColors)
					{
						// The color cache is rebuilt when missing or when the point count changed
						// since it was built; ManageLoadedResources also clears it.
						if (m_aPointColorsForShaders == null || m_aPointColorsForShaders.Length != m_iPointsInArray)
							UpdatePointColors();

						m_pointsFast = new RenderPrimitive3D(pointsInPixels, m_aPointColorsForShaders);
					}
					else
					{
						// Without per-point colors every point takes the material's diffuse color.
						System.Drawing.Color tmpColor = ConversionRoutines.C(m_material.DiffuseColor);
						m_pointsFast = new RenderPrimitive3D(pointsInPixels, tmpColor);
					}
					#endregion
				}
			}

			if (m_bLineVisible)
			{
				if (m_bMultiColorLine)
				{
					// A multi-color line shares the same per-point color cache as fast points,
					// rebuilt under the same length check.
					if (m_aPointColorsForShaders == null || m_aPointColorsForShaders.Length != m_iPointsInArray)
						UpdatePointColors();

					m_line = new RenderPrimitive3D(pointsInPixels, m_aPointColorsForShaders);
				}
				else
				{
					m_line = new RenderPrimitive3D(pointsInPixels, m_lineStyle.m_color);
				}
				// A plain line is drawn 1 pixel wide whatever the style says.
				m_line.LineWidth = m_bForcePlain3DLineRendering ? 1f : m_lineStyle.m_fWidth;

				if (m_bMouseInteraction)
				{
					// N points give N-1 segments; with 0 or 1 point the segment boxes stay null
					// and the line cannot be hit through them.
					int iSegmentCount = pointsInPixels.Length - 1;
					if (0 < iSegmentCount)
					{
						m_aLineSegmentBoundingBoxes = new BoundingBox[iSegmentCount];
						for (int i = 0; i < iSegmentCount; i++)
						{
							// Corners are the raw segment endpoints, so Minimum may exceed Maximum
							// on some axis when the segment runs backwards.
							m_aLineSegmentBoundingBoxes[i].Minimum = pointsInPixels[i];
							m_aLineSegmentBoundingBoxes[i].Maximum = pointsInPixels[i + 1];
						}
					}
				}
			}

		}


		private void ManageIndividualPointMeshes()
		{
			// The point shapes are the renderer's; the series keeps only their transforms.
			m_aPointTransformations = null;
		}


        internal override void ManageDynamicResources()
        {
            base.ManageDynamicResources();

            // Clears per-frame state so that cached render data and the clip planes are rebuilt on
            // the next pass.
            m_renderCache = null;
            m_rightClipPlane = null;
            m_leftClipPlane = null;
        }
		internal override void ManageLoadedResources()
		{
			// Marks the series for a full rebuild by ManageResources and drops the color cache, so
			// count or color changes are picked up.
			m_bNeedsResManagement = true;
			m_bMinMaxCalculated = false;
			m_aPointColorsForShaders = null;
			ManageDynamicResources();

			ManageIndividualPointMeshes();
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public override void Dispose()
		{
			// Releases the same state that a reload drops, then the base resources.
			ManageDynamicResources();
			ManageIndividualPointMeshes();

			base.Dispose();
		}
		

		internal override bool OnMouseMove(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, Ray ray, IChartArea area)
		{
			// Adds no behavior beyond the base class.
			bool bRes = base.OnMouseMove(e, eventType, ray, area);

			return bRes;
		}

		/// <summary>
		/// This method indicates whether this series object overlaps given point in the 3D view.
		/// </summary>
		/// <param name="x">Mouse pixel index</param>
		/// <param name="y">Mouse pixel index</param>
		/// <returns>True if object overlaps the point</returns>
		public bool IsMouseOver(int x, int y, out int index, out bool overLine, out bool overPoint)
		{
			// Outputs start at "no hit" and are only filled when the hit test succeeds.
			index = -1;
			overLine = false;
			overPoint = false;

			if (m_ownerView == null)
			{
				return false;
			}

			// Builds a ray from the given screen pixel through the owner view's current
			// projection.
			Ray mouseRay = m_ownerView.GetRayFromScreenPosition(new Vector2(x, y));
			float fMouseVectorLength;
			bool bIsMouseOver = IsMouseOver3DObject(x, y, mouseRay, out fMouseVectorLength);
			if (bIsMouseOver)
			{
				// Reads the index and hit flags left in the fields that FPB sets; a line hit wins,
				// so overLine and overPoint are never both true.
				index = m_iIndexOfLastMouseHitTest;
				if (m_bLineSegmentMouseHit)
				{
					overLine = true;
				}
				else if (m_bPointMouseHit)
				{
					overPoint = true;
				}
			}
			return bIsMouseOver;
		}

		internal override bool FPB(int x, int y, Ray ray, out float fMouseVectorLength)
		{
			// Distance stays float.MaxValue when nothing is hit.
			fMouseVectorLength = float.MaxValue;
			float fClosestMouseVectorLength = float.MaxValue;
			// Both hit flags are reset each call so a stale result from an earlier test cannot
			// leak into this one.
			m_bPointMouseHit = false;
			m_bLineSegmentMouseHit = false;

			//Line has priority
			System.Collections.Generic.List<PointIsMouseOverHelper> aLineMouseHits = new System.Collections.Generic.List<PointIsMouseOverHelper>();

			// Line segments are tested only while a line primitive exists, which needs the line to
			// be visible and resources to have been built.
			if (m_line != null)
			{
				//Get lines in world space
				Vector3[] world = m_ownerView.GetPixels(m_aPoints, m_xAxisCurrent, m_yAxisCurrent, m_zAxisCurrent, m_iPointsInArray);
				
				//Loop all individual lines
				for (int i = 0; i < m_iPointsInArray - 1; i++)
				{
					//Individual line
					Vector3 vectorL1 = new Vector3(world[i].X, world[i].Y, world[i].Z);
					Vector3 vectorL2 = new Vector3(world[i + 1].X, world[i + 1].Y, world[i + 1].Z);

					float fClosestMouseVectorLengthLine = float.NaN;
					Vector3 intersectionPointLine = default(Vector3);

					//Solve line that the mouse ray crosses.
					if (PointIsMouseOverLine(vectorL1, vectorL2, ray.Position, x, y, out fClosestMouseVectorLengthLine, out intersectionPointLine))
					{
						PointIsMouseOverHelper helper;

						helper.m_iIndex = i;
						helper.m_fDist = fClosestMouseVectorLengthLine;
						helper.m_aPoint = intersectionPointLine;
						helper.m_orig = ray.Position;

						aLineMouseHits.Add(helper);
						// This value is overwritten by each later hit and is set again from the
						// sorted list below.
						fClosestMouseVectorLength = fClosestMouseVectorLengthLine;

					}
				}
			}
			
			//See if any line was hit
			if (0 < aLineMouseHits.Count)
			{
				//Line was hit, choose the closest line piece in case the 3D scene is viewed in perspective.
				aLineMouseHits.Sort(PointIsMouseOverSortHelper);

				fMouseVectorLength = aLineMouseHits[0].m_fDist;

				// The index reported for a line hit is the segment's start point.
				m_iIndexOfLastMouseHitTest = aLineMouseHits[0].m_iIndex;
				m_bLineSegmentMouseHit = true;

				return true;
			}


			//Then there are the point bounding boxes
			fClosestMouseVectorLength = float.MaxValue;
			if (m_aPointBoundingBoxes != null)
			{
				Vector3 intersectionPoint;

				//Loop all individual BoundingBox instances
				for (int i = 0, j = m_aPointBoundingBoxes.Length; i < j; i++)
				{
					//Individual BoundingBox
					if (ray.Intersects(ref m_aPointBoundingBoxes[i], out intersectionPoint))
					{
						//Evaluate distance between ray origin and intersection point
						float flen = Vector3.Distance(ray.Position, intersectionPoint);

						//Save minimum value = closest mouse event
						if (fClosestMouseVectorLength > flen)
						{
							fClosestMouseVectorLength = flen;
							m_iIndexOfLastMouseHitTest = i;
							m_bPointMouseHit = true;
						}
					}
				}
			}

			//If mouse hit something...
			if (fClosestMouseVectorLength < float.MaxValue)
			{
				//Return distance between ray origin and intersection point
				fMouseVectorLength = fClosestMouseVectorLength;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Decides whether a screen position lies on one 3D segment and, if so, where and how far
		/// from the given origin.
		/// </summary>
		private bool PointIsMouseOverLine(Vector3 lineStart, Vector3 lineEnd,
			   Vector3 intervalStart, float fMouseClickX, float fMouseClickY,
			   out float fClosestMouseVectorLength, out Vector3 intersectionPoint)
		{
			fClosestMouseVectorLength = float.NaN;
			intersectionPoint = default(Vector3);

			// Both endpoints are projected to screen pixels before measuring, so the tolerance is
			// in pixels, not in world units.
			Vector2 world2d = m_ownerView.ToScreen(lineStart, false);
			Vector2 world4d = m_ownerView.ToScreen(lineEnd, false);
			PointFloat L1 = new PointFloat(world2d.X, world2d.Y);
			PointFloat L2 = new PointFloat(world4d.X, world4d.Y);
			PointFloat P = new PointFloat(fMouseClickX, fMouseClickY);
			PointFloat cross;
			float fPercentage;

			// Also returns the foot of the perpendicular and its relative position along the
			// segment as fPercentage.
			float distance = ChartTools.PointDistanceFromLine(L1, L2, P, out cross, out fPercentage);

			//If distance is not defined, the measurement fails
			if (!float.IsNaN(distance))
			{
				//Check if mouse distance is less than half of the line width (ie. click radius)
				if (distance <= m_lineStyle.m_fWidth / 2)
				{
					//Find coordinate of the point that is within those two lines at the P's line's distance						
					if (ChartTools.SolvePointBetweenPoints(L1, L2, fPercentage, out cross))
					{
						//Convert those to PointFloatXYZ
						PointFloatXYZ lineP1 = new PointFloatXYZ(null, lineStart.X, lineStart.Y, lineStart.Z);
						PointFloatXYZ lineP2 = new PointFloatXYZ(null, lineEnd.X, lineEnd.Y, lineEnd.Z);

						//Solve the 3D point at the same relative position on the line
						PointFloatXYZ invt = ChartTools.SolvePointBetweenPoints(lineP1, lineP2, fPercentage);

						//Intersection point in 3D
						intersectionPoint = new Vector3(invt.X, invt.Y, invt.Z);

						//Evaluate distance between ray origin and intersection point
						fClosestMouseVectorLength = Vector3.Distance(intersectionPoint, intervalStart);

						return true;
					}
				}
				
			}
			return false;
		}

		/// <summary>
		/// Comparison for List.Sort: nearer to the ray origin comes first; squared distances sort
		/// the same way as distances and avoid square roots.
		/// </summary>
		private int PointIsMouseOverSortHelper(PointIsMouseOverHelper first, PointIsMouseOverHelper second)
		{
			float aLen = Vector3.DistanceSquared(first.m_aPoint, first.m_orig);
			float bLen = Vector3.DistanceSquared(second.m_aPoint, second.m_orig);

			if (aLen < bLen)
				return -1;
			else if (aLen == bLen)
				return 0;

			return 1;
		}


		internal override int GPB()
		{
			// Returns the valid count, not the backing array length.
			return m_iPointsInArray;
		}
		
		internal override PointDouble3D HPB(int iIndex)
		{
			// An index at or beyond the count yields a point with all three coordinates set to
			// double.MinValue.
			PointDouble3D tmp = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);

			if (m_aPoints != null && iIndex < m_iPointsInArray)
			{
				tmp.X = m_aPoints[iIndex].X;
				tmp.Y = m_aPoints[iIndex].Y;
				tmp.Z = m_aPoints[iIndex].Z;
			}
			return tmp;
		}

		#region Load and save from and to files
		/// <summary>
		/// Replaces all points in this series with new set of points read from CSV file.
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <param name="separator">The desired separator between values in a row</param>
		/// <returns>True if the file was read. False, if file was not found or unreadable.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			// A missing file returns false and leaves the current points untouched.
			if (!System.IO.File.Exists(fileName))
				return false;

			bool bSuccess = true;
			List<SeriesPoint3D> pointList = new List<SeriesPoint3D>();

			try
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
				{
					char step;
					char decimalPoint;
					ChartTools.GetCsvSeparatorChars(separator, out step, out decimalPoint);

					//X..Z / Color / SizeFactor
					string heading = sr.ReadLine();

					//Data lines
					heading = sr.ReadLine();
					while (heading != null)
					{
						string[] points = heading.Split(step);

						//3: X..Z
						//4: X..Z / Color
						//5: X..Z / Color / SizeFactor
						int iSplitCount = points.Length;
						// Any line with fewer than 3 or more than 5 fields stops reading and fails
						// the whole load.
						if (iSplitCount < 3 || 5 < iSplitCount)
						{
							bSuccess = false;
							break;
						}

						SeriesPoint3D tmp = new SeriesPoint3D(0, 0, 0);
						tmp.X = ParseDoubleValue(points[0], decimalPoint);
						tmp.Y = ParseDoubleValue(points[1], decimalPoint);
						tmp.Z = ParseDoubleValue(points[2], decimalPoint);

						if (3 < iSplitCount)
						{
							// The color column is a decimal Int32 holding ARGB bytes from high to
							// low: 16711680 (0x00FF0000) gives A=0, R=255, G=0, B=0.
							int cc = System.Int32.Parse(points[3]);
							tmp.Color = System.Windows.Media.Color.FromArgb((byte)((cc >> 24) & 0xFF), (byte)((cc >> 16) & 0xFF), (byte)((cc >> 8) & 0xFF), (byte)(cc & 0xFF));
						}
						// A fifth field sets SizeFactor; with fewer fields the constructor default
						// is kept.
						if (4 < iSplitCount)
							tmp.SizeFactor = ParseFloatValue(points[4], decimalPoint);

						pointList.Add(tmp);

						heading = sr.ReadLine();
					}
				}
			}
			catch
			{
				// Any parse or read error fails the load; partially read points are discarded.
				bSuccess = false;
			}

			if (bSuccess)
				Points = pointList.ToArray();

			return bSuccess;
		}

		/// <summary>
		/// Save this series to CSV file.
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <param name="separator">The desired separator between values in a row</param>
		/// <returns>True if the file was written. False, if file was not writable.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// Any existing file is replaced; I/O exceptions are not caught and reach the caller.
			if (System.IO.File.Exists(fileName))
			{
				System.IO.File.Delete(fileName);
			}

			//X..Z / Color / SizeFactor
			using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))
			{
				if (m_aPoints != null)
				{
					char step;
					char decimalPoint;
					ChartTools.GetCsvSeparatorChars(separator, out step, out decimalPoint);

					//X..Z / Color / SizeFactor
					sw.WriteLine("" + "X" + step + "Y" + step + "Z" + step + "Color" + step + "SizeFactor");

					string str;
					// Only valid points are written, never spare capacity.
					for (int i = 0; i < m_iPointsInArray; i++)
					{
						SeriesPoint3D tmp = m_aPoints[i];
						// SizeFactor uses the invariant culture, while coordinates go through the
						// chosen decimal separator.
						str = String.Format("{0}" + step + "{1}" + step + "{2}" + step + "{3}" + step + "{4}", ChartTools.DoubleToCsvString(tmp.X, decimalPoint), ChartTools.DoubleToCsvString(tmp.Y, decimalPoint), ChartTools.DoubleToCsvString(tmp.Z, decimalPoint), ChartTools.ColorToCsvString(tmp.Color), tmp.SizeFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
						
						sw.WriteLine(str);
					}
				}
			}

			return true;
		}
        #endregion

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// The point style is matched as the relayer while the line style is matched as the
			// source; either triggers both a full and a dynamic rebuild.
			if (relayer == m_pointStyle)
			{
				ManageLoadedResources();
				ManageDynamicResources();
			}
			if (source == m_lineStyle)
            {
                ManageLoadedResources();
                ManageDynamicResources();
            }
			if (source == this)
			{
				ManageLoadedResources();
			}


			if (source == m_material)
			{
				// In pixel mode without per-point colors, a material change recolors the existing
				// buffer in place instead of rebuilding it.
				if (m_pointOptimization == PointsRenderOptimization3D.Pixels && !m_bIndividualPointColors)
				{
					if (m_pointsFast != null && m_pointsFast.Colors != null && 0 < m_pointsFast.Colors.Length)
					{
						//for pixel mode, all individual point colors need reset as only one colour set may be applied to whole series
						System.Drawing.Color tmpColor = ConversionRoutines.C(m_material.DiffuseColor);
						// Colors are stored in the buffer as packed ARGB integers.
						int iColor = tmpColor.ToArgb();

						int iPointsLength = m_pointsFast.Colors.Length;
						
						if (0 < iPointsLength)
						{
							for (int i = 0; i < iPointsLength; i++)
							{
								m_pointsFast.Colors[i] = iColor;
							}
						}
					}
				}
			}
			
			// Forwarded with this series as relayer, whatever relayer arrived here.
			base.ChildPropertyChanged(this, source, flags, param);
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);
			// Results are OR-ed so that a change in any sub node reports true.
			bChanged |= m_pointStyle.SetSubNodeOwners(this);
			bChanged |= m_lineStyle.SetSubNodeOwners(this);
			bChanged |= m_title.SetSubNodeOwners(this);

			return bChanged;
		}

		public override string ToString()
		{
			return "";
		}


		/// <summary>
		/// One segment hit for FPB: segment start index, its distance, the 3D hit point and the ray
		/// origin used for sorting.
		/// </summary>
		private struct PointIsMouseOverHelper
		{
			public int m_iIndex;
			public float m_fDist;
			public Vector3 m_aPoint;
			public Vector3 m_orig;
		}


		#region Implementers
		internal static void PointStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			PointStyle3D newValue = (PointStyle3D)e.NewValue;
			if (element.m_pointStyle == newValue)
				return;

			// Null is turned into a new default style inside SetPointStyle before resources are
			// rebuilt.
			element.SetPointStyle(newValue);
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void LineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			bool newValue = (bool)e.NewValue;
			if (element.m_bLineVisible == newValue)
				return;

			element.m_bLineVisible = newValue;
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void PointsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			bool newValue = (bool)e.NewValue;
			if (element.m_bPointsVisible == newValue)
				return;

			element.m_bPointsVisible = newValue;
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			LineStyle3D newValue = (LineStyle3D)e.NewValue;
			if (element.m_lineStyle == newValue)
				return;

			// A line style change also clears dynamic resources, as ChildPropertyChanged does for
			// line style edits.
			element.SetLineStyle(newValue);
			element.ManageLoadedResources();
			element.ManageDynamicResources();
			element.InvalidateSeriesAreaRender(0);
		}
		
		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			SeriesTitle3D newValue = (SeriesTitle3D)e.NewValue;
			if (element.m_title == newValue)
				return;

			element.SetTitle(newValue);
			// The title does not affect geometry, so only a redraw is requested.
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void PointsOptimizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			PointsRenderOptimization3D newValue = (PointsRenderOptimization3D)e.NewValue;
			if (element.m_pointOptimization == newValue)
				return;

			element.m_pointOptimization = newValue;
			
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			SeriesPoint3D[] newValue = (SeriesPoint3D[])e.NewValue;
			if (element.m_aPoints == newValue)
				return;

			// Assigning null here would throw on the Length read below.
			element.m_aPoints = newValue;
			// A whole-array assignment treats every slot as a valid point, which is why AddPoints
			// restores its own count afterwards.
			element.m_iPointsInArray = element.m_aPoints.Length;
			element.SetCurrentValue(PointCountProperty, element.m_iPointsInArray);
			
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}
		
		internal static void PointCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
		
		internal static void IndividualPointColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			bool newValue = (bool)e.NewValue;
			if (element.m_bIndividualPointColors == newValue)
				return;

			element.m_bIndividualPointColors = newValue;
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}

		internal static void IndividualPointSizesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			bool newValue = (bool)e.NewValue;
			if (element.m_bIndividualPointSizes == newValue)
				return;

			element.m_bIndividualPointSizes = newValue;
			// Sizes only feed the standard-mode transforms, so the rebuild matters only when
			// PointsOptimization is None.
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}
		
		internal static void MultiColorLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointLineSeries3D element = (PointLineSeries3D)d;
			bool newValue = (bool)e.NewValue;
			if (element.m_bMultiColorLine == newValue)
				return;

			element.m_bMultiColorLine = newValue;
			// Switching this decides whether the line takes per-point colors or the line style
			// color at the next rebuild.
			element.ManageLoadedResources();
			element.InvalidateSeriesAreaRender(0);
		}
		#endregion

        [Description("Gets or sets point style settings. This is a dependency property.")]
		public PointStyle3D PointStyle
		{
			get { return (PointStyle3D)GetValue(PointStyleProperty); }
			set { SetValue(PointStyleProperty, value); }
		}


		[DefaultValue(true)]
		[Description("Gets or sets if line is visible. This is a dependency property.")]
		public bool LineVisible
		{
			get { return (bool)GetValue(LineVisibleProperty); }
			set { SetValue(LineVisibleProperty, value); }
		}

        [DefaultValue(true)]
        [Description("Gets or sets if points are visible. This is a dependency property.")]
        public bool PointsVisible
        {
            get { return (bool)GetValue(PointsVisibleProperty); }
            set { SetValue(PointsVisibleProperty, value); }
        }


        [Description("Gets or sets line style. This is a dependency property.")]
        public LineStyle3D LineStyle
        {
            get { return (LineStyle3D)GetValue(LineStyleProperty); }
            set { SetValue(LineStyleProperty, value); }
        }


        [Description("Gets or sets series title. This is a dependency property.")]
        public new SeriesTitle3D Title
        {
            get { return (SeriesTitle3D)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


		[DefaultValue(PointsRenderOptimization3D.None)]
		[Description("Gets or sets point rendering optimization. This is a dependency property.")]
		public PointsRenderOptimization3D PointsOptimization
		{
			get { return (PointsRenderOptimization3D)GetValue(PointsOptimizationProperty); }
			set { SetValue(PointsOptimizationProperty, value); }
		}
		

		[Description("Gets or sets points array. This is a dependency property.")]
		public SeriesPoint3D[] Points
		{
			// Returns the backing array itself, which after AddPoints can be longer than
			// PointCount.
			get { return (SeriesPoint3D[])GetValue(PointsProperty); }
			set { SetValue(PointsProperty, value); }
		}

		[Description("Get point count stored in the Points array. This is a dependency property.")]
		public int PointCount
		{
			get { return (int)GetValue(PointCountProperty); }
		}
		
		[DefaultValue(false)]
		[Description("Gets or sets if each point can have different color. This is a dependency property.")]
		public bool IndividualPointColors
		{
			get { return (bool)GetValue(IndividualPointColorsProperty); }
			set { SetValue(IndividualPointColorsProperty, value); }
		}

		[DefaultValue(false)]
		[Description("Gets or sets if each point can have different size. This is a dependency property.")]
		public bool IndividualPointSizes
		{
			get { return (bool)GetValue(IndividualPointSizesProperty); }
			set { SetValue(IndividualPointSizesProperty, value); }
		}

		[DefaultValue(false)]
		[Description("Gets or sets if draw lines with color gradients between points. This is a dependency property.")]
		public bool MultiColorLine
		{
			get { return (bool)GetValue(MultiColorLineProperty); }
			set { SetValue(MultiColorLineProperty, value); }
		}

        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning needs a new blank instance of this exact type.
            return new PointLineSeries3D();
        }
	}
}
