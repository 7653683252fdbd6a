/*
 * Holds the shared state and behaviour of the chart's 3D views: the world box dimensions, the
 * camera, the lights and the margin border, which it creates and re-owns whenever one is assigned.
 * Data values are mapped into a box centred on the origin whose sides are the dimensions. They are
 * then projected to pixels through the camera's m_ProjectionLE and the area inside the margins,
 * and screen points are cast back into world rays for hit testing and zoom-to-fit. Mouse drags and
 * the wheel rotate, pan or zoom the camera from a snapshot taken at the press. Changes reported by
 * the camera or the dimensions clear the cached view state and mark sorting dirty. Subclasses
 * supply the zoom-pan options, the points to fit and the empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.TypeConverters;
using A;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;
using Matrix = SharpDX.Matrix;
using Plane = SharpDX.Plane;
using Quaternion = SharpDX.Quaternion;
using Ray = SharpDX.Ray;
using Vector2 = SharpDX.Vector2;
using Vector3 = SharpDX.Vector3;

namespace Arction.WinForms.Charting.Views.View3D
{
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("3D view base class.")]
	public abstract partial class View3DBase : ViewBase
	{
		/// <summary>
		/// The three constants hold the same 100, 50 and 100 that the base CreateDimensions gives a
		/// new view's X, Y and Z sides, so anything sized by them matches the default box.
		/// </summary>
		internal const float floatAxisBarFillPlaneWidth = 100f;

		internal const float floatAxisBarFillPlaneHeight = 50f;

		internal const float floatAxisBarFillPlaneThickness = 100f;

		/// <summary>
		/// Backing value of m_bSortingDirty. Only OnDeserialized writes it directly, so that path
		/// does not run the SortingDirty hook.
		/// </summary>
		[NonSerialized]
		private bool m_bSortingDirtyValue = true;

		/// <summary>
		/// Side lengths of the world box; each data axis is mapped onto minus half to plus half of
		/// its side, centred on the origin.
		/// </summary>
		internal PointFloatXYZ m_dimensions;

		/// <summary>
		/// The view's camera. Its m_ProjectionLE drives every world-to-screen and screen-to-ray
		/// conversion in this class, and a null assignment is replaced by a new default camera.
		/// </summary>
		internal Camera3D m_camera;

		/// <summary>
		/// Set when the lights list is replaced or the view is deserialized, before the change is
		/// reported.
		/// </summary>
		[NonSerialized]
		internal bool m_bUpdateLightsListDataNeeded = true;

		/// <summary>
		/// Number of lights, set to the list's count each time a predefined scheme is built.
		/// </summary>
		[NonSerialized]
		internal int m_iLightsToCalcCount;

		/// <summary>
		/// Cleared to null whenever the camera or the dimensions report a change, so no view state
		/// from before the change stays cached.
		/// </summary>
		[NonSerialized]
		internal object m_cachedViewState;

		/// <summary>
		/// Pointer position at the press, in view pixels. Pan deltas are measured from it, and
		/// during camera animation it follows the pointer on every move.
		/// </summary>
		[NonSerialized]
		internal PointInt m_pointLastDragPos;

		/// <summary>
		/// Drag action chosen at the press: None means no drag, Rotate turns the camera, and the
		/// pan and zoom kinds go through DoMouseWheelSpecific.
		/// </summary>
		[NonSerialized]
		internal MouseButtonAction3D m_enumMouseDragAction;

		/// <summary>
		/// Receives the same action as the drag action in SetDragAndWheelStartPoints and is reset
		/// to None on deserialization.
		/// </summary>
		[NonSerialized]
		internal MouseButtonAction3D m_enumMouseWheelAction;

		/// <summary>
		/// Camera target and location at the press. Panning adds the total delta to the stored
		/// target, so errors from earlier moves do not build up.
		/// </summary>
		[NonSerialized]
		protected Vector3 m_vPanZoomStartCamTarget;

		[NonSerialized]
		protected Vector3 m_vPanZoomStartCamLocation;

		/// <summary>
		/// View and projection matrices at the press. Pan drags unproject both the start and the
		/// current pointer through their product, so the camera moving during the drag does not
		/// change the mapping.
		/// </summary>
		[NonSerialized]
		internal Matrix m_matViewStart;

		[NonSerialized]
		internal Matrix m_matProjectionStart;

		[NonSerialized]
		protected double m_dCamRotationXOnStart;

		[NonSerialized]
		protected double m_dCamRotationYOnStart;

		[NonSerialized]
		protected double m_dCamRotationZOnStart;

		/// <summary>
		/// Set by Rotate. While it is true, mouse moves pan the camera by the chart's drag delta
		/// instead of running the drag action, key presses are ignored, and an interaction counts
		/// as in progress.
		/// </summary>
		[NonSerialized]
		internal bool m_bUseCameraMovementAnimation;

		/// <summary>
		/// World ray under the pointer, handed to each item's HandleMouseOnMove.
		/// </summary>
		[NonSerialized]
		internal Ray m_rayMouseMove3D;

		/// <summary>
		/// The highlight materials are not serialized, so Construct and OnDeserialized both rebuild
		/// the red one with white diffuse and specular and a power of one, and the green one with a
		/// white diffuse.
		/// </summary>
		[NonSerialized]
		internal Material m_materialHighLighting;

		[NonSerialized]
		internal Material m_materialHighLightRed;

		[NonSerialized]
		internal Material m_materialHighLightGreen;

		/// <summary>
		/// Lights owned by the view: replacing the list disposes the old lights, and Dispose
		/// removes and disposes them.
		/// </summary>
		internal List<Light3D> m_listLights;

		[Description("Dimensions (size) of the 3D chart view.")]
		public virtual PointFloatXYZ Dimensions
		{
			get
			{
				return m_dimensions;
			}
			set
			{
				// A null value makes a new box through CreateDimensions, and a non-null one is
				// re-owned by this view. Either way sorting is marked dirty before the change is
				// reported.
				SetDimensionsExt(value);
				ItemPropertyChanged(this, this, 1024u, "");
			}
		}

		[Description("Camera (point of view).")]
		public Camera3D Camera
		{
			get
			{
				return m_camera;
			}
			set
			{
				// A null camera is replaced by a new one initialised with
				// PredefinedCamera.Default; a given camera gets this view as owner.
				SetCameraModelViewExt(value);
				ItemPropertyChanged(this, this, 0u, "");
			}
		}

		[Description("List of lights.")]
		public virtual List<Light3D> Lights
		{
			get
			{
				return m_listLights;
			}
			set
			{
				// Assigning the list that is already held keeps its lights alive; only a different
				// list causes the old lights to be disposed.
				if (m_listLights != null && m_listLights != value)
				{
					foreach (Light3D listLight in m_listLights)
					{
						listLight.Dispose();
					}
				}
				m_listLights = value;
				// Every new light gets this view as owner. A null value becomes an empty list, so
				// the getter returns a list after a null assignment.
				if (m_listLights != null)
				{
					foreach (Light3D listLight2 in m_listLights)
					{
						listLight2.SetOwner(this);
					}
				}
				else
				{
					m_listLights = new List<Light3D>();
				}
				// Flags the light data as out of date before the change is reported.
				m_bUpdateLightsListDataNeeded = true;
				ItemPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(false)]
		[Description("Automatically size margins based on LegendBox position and size.")]
		public bool AutoSizeMargins
		{
			get
			{
				return m_bAutoSizeMargins;
			}
			set
			{
				uint num = 0u;
				// Only a real change recomputes the margins and sets a flag bit. An unchanged
				// value still reports a property change, with no flags.
				if (value != m_bAutoSizeMargins)
				{
					m_bAutoSizeMargins = value;
					HandleMarginsChanged();
					num |= 0x400u;
				}
				ItemPropertyChanged(this, this, num, "");
			}
		}

		[Description("Border")]
		[Category("Chart")]
		public ThinBorder Border
		{
			get
			{
				return m_tbMarginBorder;
			}
			set
			{
				// Disposes a replaced border and re-owns the new one; null falls back to a fresh
				// border.
				SetMarginBorderExt(value);
				ItemPropertyChanged(this, this, 0u, "");
			}
		}

		public View3DBase()
		{
		}

		public View3DBase(LightningChartUltimate owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Builds the non-serialized materials and the owned parts. Dimensions must exist before
		/// the lighting scheme, because the default scheme places its directional light at (-X/4,
		/// Y, -2Z) of m_dimensions; with the base box that is (-25, 50, -200). Margins start at
		/// zero on every side.
		/// </summary>
		protected virtual void Construct()
		{
			m_materialHighLightRed = default(Material);
			m_materialHighLightRed.Ambient = Color.FromArgb(0);
			m_materialHighLightRed.Emissive = Color.FromArgb(0);
			m_materialHighLightRed.Diffuse = Color.FromArgb(255, 255, 255, 255);
			m_materialHighLightRed.Specular = Color.FromArgb(255, 255, 255, 255);
			m_materialHighLightRed.Power = 1f;
			m_materialHighLightGreen.Diffuse = Color.White;
			Margins = new Padding(0);
			CreateDimensions();
			CreateCamera();
			InitializeMarginBorder();
			SetPredefinedLightingSchemeWithoutRefresh(LightingScheme.Default);
		}

		/// <summary>
		/// Any existing border is disposed before a new one is made with this view as owner, so the
		/// replaced border is released.
		/// </summary>
		private void InitializeMarginBorder()
		{
			if (m_tbMarginBorder != null)
			{
				m_tbMarginBorder.Dispose();
			}
			m_tbMarginBorder = new ThinBorder(this, false);
		}

		/// <summary>
		/// Passes list change events on unchanged to ItemListChanged.
		/// </summary>
		protected virtual void LightsListChanged(object sender, ListChangedEventArgs e)
		{
			ItemListChanged(sender, e);
		}

		protected virtual void CreateDimensions()
		{
			m_dimensions = new PointFloatXYZ(this, 100f, 50f, 100f);
		}

		/// <summary>
		/// A previous camera is disposed first; the new one starts from the default preset.
		/// </summary>
		protected virtual void CreateCamera()
		{
			if (m_camera != null)
			{
				m_camera.Dispose();
			}
			m_camera = new Camera3D(this);
			m_camera.Init(PredefinedCamera.Default);
		}

		/// <summary>
		/// Child parts are disposed only when disposing is true, but the references are cleared in
		/// both cases, so either path leaves the dimensions, camera and lights null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_dimensions != null)
				{
					((IDisposable)m_dimensions).Dispose();
				}
				if (m_listLights != null)
				{
					ExtensionsClass.RemoveAndDisposeItems<Light3D>(m_listLights);
				}
				if (m_camera != null)
				{
					m_camera.Dispose();
				}
			}
			m_dimensions = null;
			m_camera = null;
			m_listLights = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Re-owns a given dimensions object or falls back to a new one. Setting m_bSortingDirty
		/// here also runs the SortingDirty hook.
		/// </summary>
		private void SetDimensionsExt(PointFloatXYZ dims)
		{
			m_dimensions = dims;
			if (m_dimensions != null)
			{
				m_dimensions.SetOwner(this);
			}
			else
			{
				CreateDimensions();
			}
			m_bSortingDirty = true;
		}

		/// <summary>
		/// The old border is disposed only when a different object is assigned, so assigning the
		/// current border again keeps it usable; null falls back to a new border.
		/// </summary>
		internal void SetMarginBorderExt(ThinBorder border)
		{
			if (m_tbMarginBorder != null && m_tbMarginBorder != border)
			{
				m_tbMarginBorder.Dispose();
			}
			m_tbMarginBorder = border;
			if (m_tbMarginBorder != null)
			{
				m_tbMarginBorder.SetOwner(this);
			}
			else
			{
				InitializeMarginBorder();
			}
		}

		/// <summary>
		/// Re-owns a given camera, or builds a default one through CreateCamera when the value is
		/// null.
		/// </summary>
		private void SetCameraModelViewExt(Camera3D cam)
		{
			m_camera = cam;
			if (m_camera != null)
			{
				m_camera.SetOwner(this);
			}
			else
			{
				CreateCamera();
			}
		}

		/// <summary>
		/// Every assignment, including one that repeats the current value, calls SortingDirty, so
		/// subclasses see each request.
		/// </summary>
		internal bool m_bSortingDirty
		{
			get
			{
				return m_bSortingDirtyValue;
			}
			set
			{
				m_bSortingDirtyValue = value;
				SortingDirty();
			}
		}

		/// <summary>
		/// Turns the camera by a pixel delta scaled to radians. With a 720-pixel-high view and
		/// sensitivity 1, a 10-pixel drag becomes 10 × 0.5°, about 0.0873 radians. The animation
		/// flag is set even without a camera, which switches later mouse moves to panning.
		/// </summary>
		internal void Rotate(Double2 rotation)
		{
			if (m_camera != null)
			{
				m_camera.Rotate(rotation * GetRotationSensitivityRadians());
			}
			m_bUseCameraMovementAnimation = true;
		}

		/// <summary>
		/// Hook run on every write of m_bSortingDirty; it is empty in the base.
		/// </summary>
		protected virtual void SortingDirty()
		{
		}

		internal void UpdateCamCanvasSize()
		{
			// Returns early while the screen, the view or the plot area has no height, so no
			// aspect ratio divides by zero, and the later checks for a positive height therefore
			// always pass. Example: a 1000×500 screen, an 800×400 view and a 760×360 plot give
			// aspects 2, 2 and about 2.11, which the camera receives in that order.
			if (m_camera == null || m_owner == null || 0 >= m_owner.m_sizeViewScreenHeightScaled || 0f >= m_rectfView.Height || 0f >= m_rectfPlot.Height)
			{
				return;
			}
			float canvasAspect = 1f;
			if (m_owner != null && m_owner.m_sizeViewScreenHeightScaled > 0)
			{
				canvasAspect = m_owner.m_sizeViewScreenWidthScaled / (float)m_owner.m_sizeViewScreenHeightScaled;
			}
			float viewPortAspect = 1f;
			if (m_rectfView.Height > 0f)
			{
				viewPortAspect = m_rectfView.Width / m_rectfView.Height;
			}
			float defaultCanvasAspect = 1f;
			if (m_rectfPlot.Height > 0f)
			{
				defaultCanvasAspect = m_rectfPlot.Width / m_rectfPlot.Height;
			}
			m_camera.UpdateDefaultCanvasSizeExternally(canvasAspect, viewPortAspect, defaultCanvasAspect);
		}

		/// <summary>
		/// Maps one data point into the world box. For a linear axis the scale is the side length
		/// over the axis range: with side 100, range 0 to 10 and x = 5, the scale is 10 and X = -50
		/// + 50 = 0, while x = 0 gives -50, or +50 when the axis is reversed. A zero range leaves
		/// the scale at 0, so every value lands on the minus-half face, or the plus-half face when
		/// reversed. Any scale type other than Linear goes to GetDimensionValueLog.
		/// </summary>
		protected Vector3 Point3DToCoordW(double x, double y, double z, Axis3DBase xAxis, Axis3DBase yAxis, Axis3DBase zAxis)
		{
			Vector3 result = default(Vector3);
			double xScale = 0.0;
			double yScale = 0.0;
			double zScale = 0.0;
			if (xAxis.m_scaleType == AxisScaleType.Linear)
			{
				if (xAxis.m_dMaximum - xAxis.m_dMinimum != 0.0)
				{
					xScale = m_dimensions.m_fX / (xAxis.m_dMaximum - xAxis.m_dMinimum);
				}
				if (xAxis.m_bReversed)
				{
					result.X = (float)(m_dimensions.m_fX / 2.0 - (x - xAxis.m_dMinimum) * xScale);
				}
				else
				{
					result.X = (float)((double)(0f - m_dimensions.m_fX) / 2.0 + (x - xAxis.m_dMinimum) * xScale);
				}
			}
			else
			{
				result.X = xAxis.GetDimensionValueLog(x, m_dimensions.m_fX);
			}
			if (yAxis.m_scaleType == AxisScaleType.Linear)
			{
				if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
				{
					yScale = m_dimensions.m_fY / (yAxis.m_dMaximum - yAxis.m_dMinimum);
				}
				if (yAxis.m_bReversed)
				{
					result.Y = (float)(m_dimensions.m_fY / 2.0 - (y - yAxis.m_dMinimum) * yScale);
				}
				else
				{
					result.Y = (float)((double)(0f - m_dimensions.m_fY) / 2.0 + (y - yAxis.m_dMinimum) * yScale);
				}
			}
			else
			{
				result.Y = yAxis.GetDimensionValueLog(y, m_dimensions.m_fY);
			}
			if (zAxis.m_scaleType == AxisScaleType.Linear)
			{
				if (zAxis.m_dMaximum - zAxis.m_dMinimum != 0.0)
				{
					zScale = m_dimensions.m_fZ / (zAxis.m_dMaximum - zAxis.m_dMinimum);
				}
				if (zAxis.m_bReversed)
				{
					result.Z = (float)(m_dimensions.m_fZ / 2.0 - (z - zAxis.m_dMinimum) * zScale);
				}
				else
				{
					result.Z = (float)((double)(0f - m_dimensions.m_fZ) / 2.0 + (z - zAxis.m_dMinimum) * zScale);
				}
			}
			else
			{
				result.Z = zAxis.GetDimensionValueLog(z, m_dimensions.m_fZ);
			}
			return result;
		}

		/// <summary>
		/// Applies the Point3DToCoordW mapping to a batch. The output length is the smaller of the
		/// point count and iBufferSize, so points beyond the buffer are dropped. The scales are
		/// computed once before the loop, and each parallel iteration writes only its own slot, so
		/// no locking is needed.
		/// </summary>
		internal Vector3[] GetCoordinatesW(PointDouble3D[] points, Axis3DBase xAxis, Axis3DBase yAxis, Axis3DBase zAxis, int iBufferSize)
		{
			int count = points.Length;
			if (iBufferSize < count)
			{
				count = iBufferSize;
			}
			Vector3[] coordinates = new Vector3[count];
			double xScale = 0.0;
			if (xAxis.m_dMaximum - xAxis.m_dMinimum != 0.0)
			{
				xScale = m_dimensions.m_fX / (xAxis.m_dMaximum - xAxis.m_dMinimum);
			}
			double yScale = 0.0;
			if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
			{
				yScale = m_dimensions.m_fY / (yAxis.m_dMaximum - yAxis.m_dMinimum);
			}
			double zScale = 0.0;
			if (zAxis.m_dMaximum - zAxis.m_dMinimum != 0.0)
			{
				zScale = m_dimensions.m_fZ / (zAxis.m_dMaximum - zAxis.m_dMinimum);
			}
			Parallel.For(0, count, ParallelProcessorManager.SystemOptionsCores, delegate(int item)
			{
				if (xAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (xAxis.m_bReversed)
					{
						coordinates[item].X = (float)(m_dimensions.m_fX / 2.0 - (points[item].X - xAxis.m_dMinimum) * xScale);
					}
					else
					{
						coordinates[item].X = (float)((double)(0f - m_dimensions.m_fX) / 2.0 + (points[item].X - xAxis.m_dMinimum) * xScale);
					}
				}
				else
				{
					coordinates[item].X = xAxis.GetDimensionValueLog(points[item].X, m_dimensions.m_fX);
				}
				if (yAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (yAxis.m_bReversed)
					{
						coordinates[item].Y = (float)(m_dimensions.m_fY / 2.0 - (points[item].Y - yAxis.m_dMinimum) * yScale);
					}
					else
					{
						coordinates[item].Y = (float)((double)(0f - m_dimensions.m_fY) / 2.0 + (points[item].Y - yAxis.m_dMinimum) * yScale);
					}
				}
				else
				{
					coordinates[item].Y = yAxis.GetDimensionValueLog(points[item].Y, m_dimensions.m_fY);
				}
				if (zAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (zAxis.m_bReversed)
					{
						coordinates[item].Z = (float)(m_dimensions.m_fZ / 2.0 - (points[item].Z - zAxis.m_dMinimum) * zScale);
					}
					else
					{
						coordinates[item].Z = (float)((double)(0f - m_dimensions.m_fZ) / 2.0 + (points[item].Z - zAxis.m_dMinimum) * zScale);
					}
				}
				else
				{
					coordinates[item].Z = zAxis.GetDimensionValueLog(points[item].Z, m_dimensions.m_fZ);
				}
			});
			return coordinates;
		}

		/// <summary>
		/// Converts a point-line series into world coordinates and keeps each point's source index.
		/// It returns null for a null series or one with no points. The point format (full, compact
		/// or compact coloured) selects the source array, and a missing or too-short array leaves
		/// that point at data values (0, 0, 0).
		/// </summary>
		internal PointFloat3DWithIndex[] GetCoordinatesW(PointLineSeries3D series)
		{
			if (series == null)
			{
				return null;
			}
			Axis3DBase xAxis = series.AxisX;
			Axis3DBase yAxis = series.AxisY;
			Axis3DBase zAxis = series.AxisZ;
			bool useDataBreaking = series.IsDataBreakingEnabled();
			bool useNaN = false;
			double dValue = 0.0;
			if (useDataBreaking)
			{
				useNaN = series.m_dataBreaking.m_bUseNaN;
				dValue = series.m_dataBreaking.m_dValue;
			}
			if (series.m_iPointsCount < 1)
			{
				return null;
			}
			double xScale = 0.0;
			if (xAxis.m_dMaximum - xAxis.m_dMinimum != 0.0)
			{
				xScale = m_dimensions.m_fX / (xAxis.m_dMaximum - xAxis.m_dMinimum);
			}
			double yScale = 0.0;
			if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
			{
				yScale = m_dimensions.m_fY / (yAxis.m_dMaximum - yAxis.m_dMinimum);
			}
			double zScale = 0.0;
			if (zAxis.m_dMaximum - zAxis.m_dMinimum != 0.0)
			{
				zScale = m_dimensions.m_fZ / (zAxis.m_dMaximum - zAxis.m_dMinimum);
			}
			int pointCount = series.m_iPointsCount;
			int closingPoint;
			// A closed line gets one extra slot that repeats the first coordinate, but only from
			// three points up.
			if (!series.m_bClosedLine || 3 > pointCount)
			{
				closingPoint = 0;
			}
			else
			{
				closingPoint = 1;
			}
			PointFloat3DWithIndex[] array = new PointFloat3DWithIndex[pointCount + closingPoint];
			// With data breaking, invalid points are dropped one at a time and the remaining
			// points are packed to the front, so Index is what leads back to the source point.
			// Example: five points, closed, the third one NaN. The array starts with six slots,
			// four valid points and the closing copy fill five, and it is resized to five.
			if (useDataBreaking)
			{
				int validCount = 0;
				for (int i = 0; i < pointCount; i++)
				{
					double x = 0.0;
					double y = 0.0;
					double z = 0.0;
					switch (series.m_pointsType)
					{
					case PointsType3D.Points:
						if (series.m_points != null && series.m_points.Length > i)
						{
							x = series.m_points[i].X;
							y = series.m_points[i].Y;
							z = series.m_points[i].Z;
						}
						break;
					case PointsType3D.CompactPoints:
						if (series.m_pointsCompact != null && series.m_pointsCompact.Length > i)
						{
							x = series.m_pointsCompact[i].X;
							y = series.m_pointsCompact[i].Y;
							z = series.m_pointsCompact[i].Z;
						}
						break;
					case PointsType3D.CompactPointsColor:
						if (series.m_pointsCompactColored != null && series.m_pointsCompactColored.Length > i)
						{
							x = series.m_pointsCompactColored[i].X;
							y = series.m_pointsCompactColored[i].Y;
							z = series.m_pointsCompactColored[i].Z;
						}
						break;
					}
					// A point breaks when any of its coordinates is NaN or invalid in NaN mode, or
					// equals the break value exactly otherwise. If the first or the last point
					// breaks, the closing copy is dropped, because the loop's ends are no longer
					// joined.
					if ((useNaN && (ChartTools.IsDoubleInvalidOrNaN(x) || ChartTools.IsDoubleInvalidOrNaN(y) || ChartTools.IsDoubleInvalidOrNaN(z))) || (!useNaN && (x == dValue || y == dValue || z == dValue)))
					{
						if (0 < closingPoint && (i == 0 || i == pointCount - 1))
						{
							closingPoint = 0;
						}
						continue;
					}
					if (xAxis.m_scaleType == AxisScaleType.Linear)
					{
						if (xAxis.m_bReversed)
						{
							array[validCount].X = (float)(m_dimensions.m_fX / 2.0 - (x - xAxis.m_dMinimum) * xScale);
						}
						else
						{
							array[validCount].X = (float)((double)(0f - m_dimensions.m_fX) / 2.0 + (x - xAxis.m_dMinimum) * xScale);
						}
					}
					else
					{
						array[validCount].X = xAxis.GetDimensionValueLog(x, m_dimensions.m_fX);
					}
					if (yAxis.m_scaleType == AxisScaleType.Linear)
					{
						if (yAxis.m_bReversed)
						{
							array[validCount].Y = (float)(m_dimensions.m_fY / 2.0 - (y - yAxis.m_dMinimum) * yScale);
						}
						else
						{
							array[validCount].Y = (float)((double)(0f - m_dimensions.m_fY) / 2.0 + (y - yAxis.m_dMinimum) * yScale);
						}
					}
					else
					{
						array[validCount].Y = yAxis.GetDimensionValueLog(y, m_dimensions.m_fY);
					}
					if (zAxis.m_scaleType == AxisScaleType.Linear)
					{
						if (zAxis.m_bReversed)
						{
							array[validCount].Z = (float)(m_dimensions.m_fZ / 2.0 - (z - zAxis.m_dMinimum) * zScale);
						}
						else
						{
							array[validCount].Z = (float)((double)(0f - m_dimensions.m_fZ) / 2.0 + (z - zAxis.m_dMinimum) * zScale);
						}
					}
					else
					{
						array[validCount].Z = zAxis.GetDimensionValueLog(z, m_dimensions.m_fZ);
					}
					array[validCount].Index = i;
					validCount++;
				}
				// The closing copy repeats the first surviving point; its Index stays at the
				// array's default of 0.
				if (0 < closingPoint)
				{
					array[validCount].X = array[0].X;
					array[validCount].Y = array[0].Y;
					array[validCount].Z = array[0].Z;
					validCount++;
				}
				if (array.Length != validCount)
				{
					Array.Resize(ref array, validCount);
				}
				return array;
			}
			// Without data breaking every point keeps its own slot, so Index equals the source
			// index and the work can be split across threads.
			PointFloat3DWithIndex[] coordinates = array;
			Action<int> computePoint = delegate(int index)
			{
				coordinates[index].Index = index;
				double x = 0.0;
				double y = 0.0;
				double z = 0.0;
				switch (series.m_pointsType)
				{
				case PointsType3D.Points:
					if (series.m_points != null && series.m_points.Length > index)
					{
						x = series.m_points[index].X;
						y = series.m_points[index].Y;
						z = series.m_points[index].Z;
					}
					break;
				case PointsType3D.CompactPoints:
					if (series.m_pointsCompact != null && series.m_pointsCompact.Length > index)
					{
						x = series.m_pointsCompact[index].X;
						y = series.m_pointsCompact[index].Y;
						z = series.m_pointsCompact[index].Z;
					}
					break;
				case PointsType3D.CompactPointsColor:
					if (series.m_pointsCompactColored != null && series.m_pointsCompactColored.Length > index)
					{
						x = series.m_pointsCompactColored[index].X;
						y = series.m_pointsCompactColored[index].Y;
						z = series.m_pointsCompactColored[index].Z;
					}
					break;
				}
				if (xAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (xAxis.m_bReversed)
					{
						coordinates[index].X = (float)(m_dimensions.m_fX / 2.0 - (x - xAxis.m_dMinimum) * xScale);
					}
					else
					{
						coordinates[index].X = (float)((double)(0f - m_dimensions.m_fX) / 2.0 + (x - xAxis.m_dMinimum) * xScale);
					}
				}
				else
				{
					coordinates[index].X = xAxis.GetDimensionValueLog(x, m_dimensions.m_fX);
				}
				if (yAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (yAxis.m_bReversed)
					{
						coordinates[index].Y = (float)(m_dimensions.m_fY / 2.0 - (y - yAxis.m_dMinimum) * yScale);
					}
					else
					{
						coordinates[index].Y = (float)((double)(0f - m_dimensions.m_fY) / 2.0 + (y - yAxis.m_dMinimum) * yScale);
					}
				}
				else
				{
					coordinates[index].Y = yAxis.GetDimensionValueLog(y, m_dimensions.m_fY);
				}
				if (zAxis.m_scaleType == AxisScaleType.Linear)
				{
					if (zAxis.m_bReversed)
					{
						coordinates[index].Z = (float)(m_dimensions.m_fZ / 2.0 - (z - zAxis.m_dMinimum) * zScale);
					}
					else
					{
						coordinates[index].Z = (float)((double)(0f - m_dimensions.m_fZ) / 2.0 + (z - zAxis.m_dMinimum) * zScale);
					}
				}
				else
				{
					coordinates[index].Z = zAxis.GetDimensionValueLog(z, m_dimensions.m_fZ);
				}
			};
			// Only series above 100,000 points are spread with Parallel.For; smaller ones run in a
			// plain loop on the calling thread.
			if (100000 < pointCount)
			{
				Parallel.For(0, pointCount, ParallelProcessorManager.SystemOptionsCores, index => computePoint(index));
			}
			else
			{
				for (int j = 0; j < pointCount; j++)
				{
					computePoint(j);
				}
			}
			// The last slot copies the first point's coordinates to close the loop; its Index
			// keeps the default 0.
			if (0 < closingPoint)
			{
				coordinates[coordinates.Length - 1].X = coordinates[0].X;
				coordinates[coordinates.Length - 1].Y = coordinates[0].Y;
				coordinates[coordinates.Length - 1].Z = coordinates[0].Z;
			}
			return coordinates;
		}

		/// <summary>
		/// Moves a world point along the line towards the camera's location. With the camera at (0,
		/// 0, -100), the origin and a distance of 5 give (0, 0, -5); a negative distance moves away
		/// from the camera.
		/// </summary>
		internal Vector3 PointInCameraDirection(Vector3 targetPoint, float distance)
		{
			Vector3 direction = m_camera.m_vLocation - targetPoint;
			direction.Normalize();
			return targetPoint + direction * distance;
		}

		/// <summary>
		/// Works like the single-point form for each element. Each point gets its own direction
		/// towards the camera, so the points fan out rather than all shifting by one vector.
		/// </summary>
		internal Vector3[] PointInCameraDirection(Vector3[] targetPoints, float distance)
		{
			int count = targetPoints.Length;
			Vector3[] result = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				Vector3 direction = m_camera.m_vLocation - targetPoints[i];
				direction.Normalize();
				result[i] = targetPoints[i] + direction * distance;
			}
			return result;
		}

		/// <summary>
		/// Corners of the world box: X1 to X4 lie on the -Z face and X5 to X8 on the +Z face. In
		/// each group the first two corners are on the +Y side, and the odd-numbered corners are on
		/// -X. With the default box (100, 50, 100), X1 is (-50, 25, -50) and X8 is (50, -25, 50).
		/// </summary>
		internal CubeVertices GetWorldCubeVertices()
		{
			return new CubeVertices
			{
				X1 = new Vector3((0f - m_dimensions.m_fX) / 2f, m_dimensions.m_fY / 2f, (0f - m_dimensions.m_fZ) / 2f),
				X2 = new Vector3(m_dimensions.m_fX / 2f, m_dimensions.m_fY / 2f, (0f - m_dimensions.m_fZ) / 2f),
				X3 = new Vector3((0f - m_dimensions.m_fX) / 2f, -m_dimensions.m_fY / 2f, (0f - m_dimensions.m_fZ) / 2f),
				X4 = new Vector3(m_dimensions.m_fX / 2f, -m_dimensions.m_fY / 2f, (0f - m_dimensions.m_fZ) / 2f),
				X5 = new Vector3((0f - m_dimensions.m_fX) / 2f, m_dimensions.m_fY / 2f, m_dimensions.m_fZ / 2f),
				X6 = new Vector3(m_dimensions.m_fX / 2f, m_dimensions.m_fY / 2f, m_dimensions.m_fZ / 2f),
				X7 = new Vector3((0f - m_dimensions.m_fX) / 2f, -m_dimensions.m_fY / 2f, m_dimensions.m_fZ / 2f),
				X8 = new Vector3(m_dimensions.m_fX / 2f, -m_dimensions.m_fY / 2f, m_dimensions.m_fZ / 2f)
			};
		}

		/// <summary>
		/// Projects a world point in the DIP-corrected form and rounds each axis to a whole
		/// device-independent pixel.
		/// </summary>
		public PointInt Convert3DWorldCoordToScreenCoord(double x, double y, double z)
		{
			Vector2 screenPoint = GetScreenFrom3DWorldSpace(new Vector3((float)x, (float)y, (float)z), true);
			return new PointInt(MathRoutines.RoundToInt(screenPoint.X), MathRoutines.RoundToInt(screenPoint.Y));
		}

		/// <summary>
		/// Transforms through the camera's m_ProjectionLE into device coordinates, then maps -1 to
		/// 1 onto the area inside the margins, with Y flipped because screen Y grows downwards.
		/// Example: an 800×600 screen without margins turns (0, 0) into (400, 300) and (1, 1) into
		/// (800, 0). A left margin of 100 narrows the width to 700 and moves the centre to 450.
		/// </summary>
		internal Vector2 GetScreenFrom3DWorldSpace(Vector3 vPoint3D, bool bDIPCorrected = false)
		{
			int width = m_owner.m_sizeViewScreenWidthScaled - m_iMarginLeft - m_iMarginRight;
			int height = m_owner.m_sizeViewScreenHeightScaled - m_iMarginTop - m_iMarginBottom;
			float left = m_iMarginLeft;
			float top = m_iMarginTop;
			Vector3 transformed = Vector3.TransformCoordinate(vPoint3D, m_camera.m_ProjectionLE);
			float centerX = left + width / 2f;
			float centerY = top + height / 2f;
			Vector2 result = new Vector2(centerX + width / 2f * transformed.X, centerY - transformed.Y * height / 2f);
			if (bDIPCorrected)
			{
				result.X = DpiHelper.PxToDip(result.X, true);
				result.Y = DpiHelper.PxToDip(result.Y, false);
			}
			return result;
		}

		/// <summary>
		/// Same mapping as GetScreenFrom3DWorldSpace, but across the whole screen with no margins:
		/// device point (0, 0) lands at the screen centre.
		/// </summary>
		internal Vector2 GetScreenFromLocalSpace(Vector3 vPoint3D, bool bDIPCorrected = false)
		{
			Vector3 transformed = Vector3.TransformCoordinate(vPoint3D, m_camera.m_ProjectionLE);
			float halfWidth = m_owner.m_sizeViewScreenWidthScaled / 2f;
			float halfHeight = m_owner.m_sizeViewScreenHeightScaled / 2f;
			Vector2 result = new Vector2(halfWidth + halfWidth * transformed.X, halfHeight - transformed.Y * halfHeight);
			if (bDIPCorrected)
			{
				result.X = DpiHelper.PxToDip(result.X, true);
				result.Y = DpiHelper.PxToDip(result.Y, false);
			}
			return result;
		}

		[Description("Set predefined lighting scheme without refresh.")]
		protected void SetPredefinedLightingSchemeWithoutRefresh(LightingScheme scheme)
		{
			if (m_listLights == null)
			{
				m_listLights = new List<Light3D>();
			}
			// The existing lights are disposed and cleared first, so a scheme always replaces the
			// lights rather than adding to them.
			foreach (Light3D listLight in m_listLights)
			{
				listLight.Dispose();
			}
			m_listLights.Clear();
			// A missing owner and a disposing chart are handled alike: each light is told through
			// its constructor, and rendering is not suspended.
			bool chartIsDisposing = m_owner == null || (m_owner != null && m_owner.m_bIsDisposing);
			// Raises the chart's rendering suspend count under its rendering lock while the list
			// is rebuilt, and lowers it again under the same lock at the end.
			if (!chartIsDisposing && m_owner != null)
			{
				lock (m_owner.m_objRenderingLock)
				{
					m_owner.m_iRenderingSuspendCount++;
				}
			}
			if (scheme == LightingScheme.Default)
			{
				// The directional light sits at (-X/4, Y, -2Z) of the current box and aims at the
				// origin. The point light uses fixed world coordinates that do not follow the box.
				Light3D directionalLight = new Light3D(this, chartIsDisposing);
				directionalLight.m_type = LightType.Directional;
				directionalLight.m_location.SetValues((0f - m_dimensions.m_fX) / 4f, m_dimensions.m_fY, (0f - m_dimensions.m_fZ) * 2f);
				directionalLight.m_target.SetValues(0f, 0f, 0f);
				directionalLight.m_bEnabled = true;
				m_listLights.Add(directionalLight);
				Light3D pointLight = new Light3D(this, chartIsDisposing);
				pointLight.m_type = LightType.PointOfLight;
				pointLight.m_location.SetValues(0f, 50f, -60f);
				pointLight.m_bLocationFromCamera = false;
				pointLight.m_bEnabled = true;
				pointLight.m_dAttn0 = 0.5;
				pointLight.m_dAttn1 = 0.001;
				pointLight.m_dAttn2 = 0.0003;
				m_listLights.Add(pointLight);
			}
			else if (scheme == LightingScheme.DarkPointOfLightAndDirectionalFromCamera)
			{
				Light3D directionalLight = new Light3D(this, chartIsDisposing);
				directionalLight.m_type = LightType.Directional;
				directionalLight.m_location.SetValues((0f - m_dimensions.m_fX) / 4f, m_dimensions.m_fY, (0f - m_dimensions.m_fZ) * 2f);
				directionalLight.m_target.SetValues(0f, 0f, 0f);
				directionalLight.m_bEnabled = true;
				m_listLights.Add(directionalLight);
				Light3D pointLight = new Light3D(this, chartIsDisposing);
				pointLight.m_type = LightType.PointOfLight;
				pointLight.m_location.SetValues(0f, 50f, -60f);
				// In this scheme the point light's attenuation terms are ten times the values
				// Light3D starts with, rather than set outright, so its light falls off faster.
				pointLight.m_dAttn0 *= 10.0;
				pointLight.m_dAttn1 *= 10.0;
				pointLight.m_dAttn2 *= 10.0;
				pointLight.m_bLocationFromCamera = false;
				pointLight.m_bEnabled = true;
				m_listLights.Add(pointLight);
			}
			else if (scheme == LightingScheme.DirectionalFromCamera)
			{
				Light3D directionalLight = new Light3D(this, chartIsDisposing);
				directionalLight.m_type = LightType.Directional;
				directionalLight.m_location.SetValues((0f - m_dimensions.m_fX) / 4f, m_dimensions.m_fY, (0f - m_dimensions.m_fZ) * 2f);
				directionalLight.m_target.SetValues(0f, 0f, 0f);
				// A single light with a light-grey diffuse colour and a black ambient colour.
				directionalLight.m_diffuseColor = Color.FromArgb(224, 224, 224);
				directionalLight.m_ambientColor = Color.Black;
				directionalLight.m_bEnabled = true;
				m_listLights.Add(directionalLight);
			}
			else if (scheme == LightingScheme.DiscoCMY)
			{
				// Three coloured point lights at a height of 50 around the box share one set of
				// attenuation terms.
				double attenuation0 = 0.01;
				double attenuation1 = 0.03;
				double attenuation2 = 0.0001;
				Light3D cyanLight = new Light3D(this, chartIsDisposing);
				cyanLight.m_type = LightType.PointOfLight;
				cyanLight.m_location.SetValues(-30f, 50f, -30f);
				cyanLight.m_bLocationFromCamera = false;
				cyanLight.m_bEnabled = true;
				cyanLight.m_diffuseColor = Color.Cyan;
				cyanLight.m_specularColor = Color.Cyan;
				cyanLight.m_dAttn0 = attenuation0;
				cyanLight.m_dAttn1 = attenuation1;
				cyanLight.m_dAttn2 = attenuation2;
				m_listLights.Add(cyanLight);
				Light3D magentaLight = new Light3D(this, chartIsDisposing);
				magentaLight.m_type = LightType.PointOfLight;
				magentaLight.m_location.SetValues(30f, 50f, -30f);
				magentaLight.m_bLocationFromCamera = false;
				magentaLight.m_bEnabled = true;
				magentaLight.m_diffuseColor = Color.Magenta;
				magentaLight.m_specularColor = Color.Magenta;
				magentaLight.m_dAttn0 = attenuation0;
				magentaLight.m_dAttn1 = attenuation1;
				magentaLight.m_dAttn2 = attenuation2;
				m_listLights.Add(magentaLight);
				Light3D yellowLight = new Light3D(this, chartIsDisposing);
				yellowLight.m_type = LightType.PointOfLight;
				yellowLight.m_location.SetValues(0f, 50f, 30f);
				yellowLight.m_bLocationFromCamera = false;
				yellowLight.m_bEnabled = true;
				yellowLight.m_diffuseColor = Color.Yellow;
				yellowLight.m_specularColor = Color.Yellow;
				yellowLight.m_dAttn0 = attenuation0;
				yellowLight.m_dAttn1 = attenuation1;
				yellowLight.m_dAttn2 = attenuation2;
				m_listLights.Add(yellowLight);
			}
			else if (scheme == LightingScheme.DiscoRGB)
			{
				// Same layout as the CMY scheme, with red, green and blue lights and weaker
				// first-order attenuation.
				double attenuation0 = 0.3;
				double attenuation1 = 0.005;
				double attenuation2 = 0.0001;
				Light3D redLight = new Light3D(this, chartIsDisposing);
				redLight.m_type = LightType.PointOfLight;
				redLight.m_location.SetValues(-30f, 50f, -30f);
				redLight.m_bLocationFromCamera = false;
				redLight.m_bEnabled = true;
				redLight.m_diffuseColor = Color.Red;
				redLight.m_specularColor = Color.Red;
				redLight.m_dAttn0 = attenuation0;
				redLight.m_dAttn1 = attenuation1;
				redLight.m_dAttn2 = attenuation2;
				m_listLights.Add(redLight);
				Light3D greenLight = new Light3D(this, chartIsDisposing);
				greenLight.m_type = LightType.PointOfLight;
				greenLight.m_location.SetValues(30f, 50f, -30f);
				greenLight.m_bLocationFromCamera = false;
				greenLight.m_bEnabled = true;
				greenLight.m_diffuseColor = Color.Green;
				greenLight.m_specularColor = Color.Green;
				greenLight.m_dAttn0 = attenuation0;
				greenLight.m_dAttn1 = attenuation1;
				greenLight.m_dAttn2 = attenuation2;
				m_listLights.Add(greenLight);
				Light3D blueLight = new Light3D(this, chartIsDisposing);
				blueLight.m_type = LightType.PointOfLight;
				blueLight.m_location.SetValues(0f, 50f, 30f);
				blueLight.m_bLocationFromCamera = false;
				blueLight.m_bEnabled = true;
				blueLight.m_diffuseColor = Color.Blue;
				blueLight.m_specularColor = Color.Blue;
				blueLight.m_dAttn0 = attenuation0;
				blueLight.m_dAttn1 = attenuation1;
				blueLight.m_dAttn2 = attenuation2;
				m_listLights.Add(blueLight);
			}
			// A scheme value that none of the branches matches leaves the list empty and the count
			// at 0.
			m_iLightsToCalcCount = m_listLights.Count;
			if (!chartIsDisposing && m_owner != null)
			{
				lock (m_owner.m_objRenderingLock)
				{
					m_owner.m_iRenderingSuspendCount--;
				}
			}
		}

		/// <summary>
		/// Applies the scheme, then asks the owning chart to refresh; without an owner only the
		/// lights change.
		/// </summary>
		public void SetPredefinedLightingScheme(LightingScheme scheme)
		{
			SetPredefinedLightingSchemeWithoutRefresh(scheme);
			if (m_owner != null)
			{
				m_owner.RefreshChart();
			}
		}

		/// <summary>
		/// Only View3D and ViewPie3D supply zoom options here, so for any other subclass zoom stays
		/// off and the wheel is not handled. Annotation draw data is freed before the zoom step,
		/// even when that step then changes nothing.
		/// </summary>
		internal override bool OnMouseWheel(MouseEventArgs eventArguments, LightningChartUltimate chart)
		{
			if (m_chartObjectView == null)
			{
				return false;
			}
			bool allowZoom = false;
			double zoomFactor = 1.0;
			if (this is View3D)
			{
				allowZoom = (this as View3D).m_zoomPanOptions.m_bAllowZoom;
				zoomFactor = (this as View3D).m_zoomPanOptions.m_dZoomFactor;
			}
			else if (this is ViewPie3D.ViewPie3D)
			{
				allowZoom = (this as ViewPie3D.ViewPie3D).m_zoomPanOptions.m_bAllowZoom;
				zoomFactor = (this as ViewPie3D.ViewPie3D).m_zoomPanOptions.m_dZoomFactor;
			}
			if (allowZoom)
			{
				FreeAnnotationsDrawData();
				if (DoMouseWheelZoomSpecific(zoomFactor, eventArguments.Delta))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Perspective and orthographic cameras zoom by scaling the view distance. With a distance
		/// of 100 and a factor of 1.2, wheeling back (negative delta) gives 120 and wheeling
		/// forward gives about 83.3. The legacy orthographic camera scales the scene instead. A
		/// zero delta changes nothing and returns false.
		/// </summary>
		internal bool DoMouseWheelZoomSpecific(double zoomFactor, int eventArgDelta)
		{
			if (m_camera.m_eProjection == ProjectionType.OrthographicLegacy)
			{
				return DoOrthographicLegacyMouseWheelZoom(zoomFactor, eventArgDelta);
			}
			if (eventArgDelta < 0)
			{
				m_camera.ViewDistance = m_camera.m_dViewDistance * zoomFactor;
				return true;
			}
			if (eventArgDelta > 0)
			{
				m_camera.ViewDistance = m_camera.m_dViewDistance / zoomFactor;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scales the world box, and in a View3D the size of every 3D rectangle, by the factor. A
		/// positive delta multiplies and a negative one divides, so a factor of 2 turns a 100-unit
		/// side into 200 or 50. The camera-changed event is raised even for a zero delta, which
		/// returns false.
		/// </summary>
		private bool DoOrthographicLegacyMouseWheelZoom(double zoomFactor, int eventArgDelta)
		{
			if (eventArgDelta > 0)
			{
				if (this is View3D)
				{
					View3D view3D = this as View3D;
					if (view3D.m_listRectangles != null)
					{
						IList<Rectangle3D> listRectangles = view3D.m_listRectangles;
						foreach (Rectangle3D item in listRectangles)
						{
							item.m_size.SetValues(item.m_size.m_dWidth * zoomFactor, item.m_size.m_dHeight * zoomFactor);
							item.m_bSizeDirty = true;
						}
					}
				}
				m_dimensions.m_fX *= (float)zoomFactor;
				m_dimensions.m_fY *= (float)zoomFactor;
				m_dimensions.Z *= (float)zoomFactor;
			}
			else if (eventArgDelta < 0)
			{
				if (this is View3D)
				{
					View3D view3D2 = this as View3D;
					if (view3D2.m_listRectangles != null)
					{
						IList<Rectangle3D> listRectangles2 = view3D2.m_listRectangles;
						foreach (Rectangle3D item2 in listRectangles2)
						{
							item2.m_size.m_dWidth /= zoomFactor;
							item2.m_size.m_dHeight /= zoomFactor;
							item2.m_bSizeDirty = true;
						}
					}
				}
				m_dimensions.m_fX /= (float)zoomFactor;
				m_dimensions.m_fY /= (float)zoomFactor;
				m_dimensions.Z /= (float)zoomFactor;
			}
			RaiseCameraViewChangedEvent();
			if (eventArgDelta != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Casts a world ray from a pixel in the view rectangle. The pixel is unprojected at depth
		/// 0 and at depth 1 through the camera's m_ProjectionLE, and the ray starts at the near
		/// point and heads towards the far one; the direction is the raw difference between them.
		/// </summary>
		internal Ray DoCastRayFromScreenPoint(Vector2 pointInPixelsRelativeToRenderSurface)
		{
			RectangleF rectfView = m_rectfView;
			Vector3 nearScreenPoint = new Vector3(pointInPixelsRelativeToRenderSurface.X, pointInPixelsRelativeToRenderSurface.Y, 0f);
			Vector3 farScreenPoint = new Vector3(pointInPixelsRelativeToRenderSurface.X, pointInPixelsRelativeToRenderSurface.Y, 1f);
			Vector3 nearPoint;
			Vector3.Unproject(ref nearScreenPoint, rectfView.Left, rectfView.Top, rectfView.Width, rectfView.Height, 0f, 1f, ref m_camera.m_ProjectionLE, out nearPoint);
			Vector3 farPoint;
			Vector3.Unproject(ref farScreenPoint, rectfView.Left, rectfView.Top, rectfView.Width, rectfView.Height, 0f, 1f, ref m_camera.m_ProjectionLE, out farPoint);
			return new Ray(nearPoint, farPoint - nearPoint);
		}

		/// <summary>
		/// Only the data-and-labels area is handled; any other area logs a message and warns
		/// without moving the camera.
		/// </summary>
		public void ZoomToFit(ZoomArea3D area = ZoomArea3D.DataAndLabelsArea)
		{
			if (area == ZoomArea3D.DataAndLabelsArea)
			{
				ZoomToFitMain();
				return;
			}
			DebugLog.Write(StringTable.Get(41245));
			Complain(MessageSeverity.Warning, MessageType.MissingImplementation, StringTable.Get(36788), null, false, null, null);
		}

		/// <summary>
		/// Chooses the fit by projection kind. An invalid camera reference is reported and the call
		/// returns, and any other projection kind only logs a warning.
		/// </summary>
		private void ZoomToFitMain()
		{
			if (CheckIfInvalidRefAndComplain(m_camera))
			{
				return;
			}
			switch (m_camera.m_eProjection)
			{
			case ProjectionType.Orthographic:
			case ProjectionType.OrthographicLegacy:
				ZoomToFit_NonPerspectiveProjection();
				return;
			case ProjectionType.Perspective:
				ZoomToFit_PerspectiveProjection();
				return;
			}
			Complain(MessageSeverity.Warning, MessageType.MissingImplementation, StringTable.Get(41346), null, false, null, null);
			DebugLog.Write(StringTable.Get(41346));
		}

		/// <summary>
		/// Takes the points to fit from GetAll3DSpaces and measures them along the given direction
		/// vectors with MathRoutines. With no points the output is an empty array and the method
		/// returns false, which the callers turn into a warning.
		/// </summary>
		private bool CalcAndLog3DSpaceIntersectionsInViewSpace(Vector3[] vectors, out float[] distances)
		{
			List<Vector3> list = GetAll3DSpaces();
			if (list.Count == 0)
			{
				distances = new float[0];
				return false;
			}
			float[] dirVectorsAndRemaindedDistToZAxis = MathRoutines.GetDirVectorsAndRemaindedDistToZAxis(vectors, list);
			distances = dirVectorsAndRemaindedDistToZAxis;
			return true;
		}

		/// <summary>
		/// Fits an orthographic camera without turning it. Right, up and forward come from the view
		/// matrix columns, and the points' reach is measured to the left, up, right and down, in
		/// that order. The width is the left plus the right reach. With a left reach of 30 and a
		/// right reach of 50, the width is 80 and the target moves 50 - 40 = 10 along right, to the
		/// middle. The target keeps its depth along forward, and the camera backs off by the
		/// distance that shows that area.
		/// </summary>
		private void ZoomToFit_NonPerspectiveProjection()
		{
			if (CheckIfInvalidRefAndComplain(m_camera))
			{
				return;
			}
			Matrix viewMatrix = m_camera.m_matViewModelTruck;
			Vector3 right = viewMatrix.Column1.ToVector3();
			Vector3 up = viewMatrix.Column2.ToVector3();
			Vector3 forward = viewMatrix.Column3.ToVector3();
			Vector3[] vectors = new Vector3[4]
			{
				-right,
				up,
				right,
				-up
			};
			Vector3 target = m_camera.m_target.ToVector3();
			float[] distances;
			if (!CalcAndLog3DSpaceIntersectionsInViewSpace(vectors, out distances))
			{
				Complain(MessageSeverity.Warning, MessageType.CantCompleteOperation, StringTable.Get(41548), null, false, null, null);
				return;
			}
			DebugLog.AssertEqual(distances.Length, 4L, StringTable.Get(41890));
			PointFloat viewArea = new PointFloat(distances[0] + distances[2], distances[1] + distances[3]);
			PointFloat paddingShift = default(PointFloat);
			Padding zoomPadding = GetZoomPadding();
			PointFloat paddingSize = zoomPadding.GetPointFloat();
			// Zoom padding widens the area by the view's aspect over the plot's aspect. The centre
			// then shifts by the share of the extra space that belongs to the right and top
			// padding.
			if (paddingSize.Y > 0f || paddingSize.X > 0f)
			{
				PointFloat unpaddedViewArea = viewArea;
				viewArea /= m_rectfPlot.GetAspectRatioOrZero() / m_rectfView.GetAspectRatioOrZero();
				PointFloat paddingRatio = new PointFloat((paddingSize.X == 0f) ? 0f : (zoomPadding.Right / paddingSize.X), (paddingSize.Y == 0f) ? 0f : (zoomPadding.Top / paddingSize.Y));
				paddingShift = (viewArea - unpaddedViewArea) * paddingRatio;
			}
			Vector3 horizontalShift = right * (distances[2] - viewArea.X / 2f + paddingShift.X);
			Vector3 verticalShift = up * (distances[1] - viewArea.Y / 2f + paddingShift.Y);
			float viewDistance = m_camera.OrthographicViewAreaToDistance(new SizeFloat(viewArea.X, viewArea.Y));
			Vector3 newTarget = horizontalShift + verticalShift + target.ProjectOnAxis(forward);
			Vector3 newLocation = newTarget + forward * (0f - viewDistance);
			m_camera.SetCameraViewState(newLocation, newTarget, default(Vector3));
			// The legacy camera zooms by scaling the scene, so the fitted area is compared with a
			// 200-unit square reshaped to the view's aspect, and the smaller of the two ratios is
			// applied. Example: if that area is 200 by 200 and the fitted area is 100 by 80, the
			// ratios are 2 and 2.5 and the scene doubles. A positive factor passes a positive
			// delta, so it multiplies.
			if (m_camera.m_eProjection == ProjectionType.OrthographicLegacy)
			{
				float aspectRatio = m_rectfView.GetAspectRatio();
				PointFloat legacyArea = new PointFloat(200f, 200f);
				MathRoutines.ScalePointToAspectRatio(ref legacyArea, aspectRatio);
				PointFloat zoomRatio = legacyArea / viewArea;
				float zoomFactor = Math.Min(zoomRatio.X, zoomRatio.Y);
				DoOrthographicLegacyMouseWheelZoom(zoomFactor, (zoomFactor > 0f) ? 1 : (-1));
			}
		}

		/// <summary>
		/// Fits a perspective camera by moving it without turning it. Each field-of-view angle
		/// comes from the projection matrix as 2·atan(1/M), so M22 = 1 gives 90°. Forward is turned
		/// half the angle each way about up and about right to get the four frustum edge
		/// directions. Their cross products with up or right give the four side plane normals,
		/// passed in the order left, top, right, bottom.
		/// </summary>
		private void ZoomToFit_PerspectiveProjection()
		{
			if (CheckIfInvalidRefAndComplain(m_camera))
			{
				return;
			}
			float fovX = (float)(2.0 * Math.Atan(1f / m_camera.m_matProjection.M11));
			float fovY = (float)(2.0 * Math.Atan(1f / m_camera.m_matProjection.M22));
			Vector3 forward = (Vector3)m_camera.m_matViewModelTruck.Column3;
			Vector3 up = (Vector3)m_camera.m_matViewModelTruck.Column2;
			Vector3 right = (Vector3)m_camera.m_matViewModelTruck.Column1;
			Quaternion rotationLeft = Quaternion.RotationAxis(up, (0f - fovX) / 2f);
			Quaternion rotationRight = Quaternion.RotationAxis(up, fovX / 2f);
			Quaternion rotationTop = Quaternion.RotationAxis(right, (0f - fovY) / 2f);
			Quaternion rotationBottom = Quaternion.RotationAxis(right, fovY / 2f);
			Vector3 leftNormal = Vector3.Cross(Vector3.Transform(forward, rotationLeft).ConvertToNormalized(), up);
			Vector3 rightDirection = Vector3.Transform(forward, rotationRight).ConvertToNormalized();
			Vector3 rightNormal = Vector3.Cross(rightDirection, -up);
			Vector3 topDirection = Vector3.Transform(forward, rotationTop).ConvertToNormalized();
			Vector3 topNormal = Vector3.Cross(topDirection, right);
			Vector3 bottomNormal = Vector3.Cross(Vector3.Transform(forward, rotationBottom).ConvertToNormalized(), -right);
			float[] distances;
			if (!CalcAndLog3DSpaceIntersectionsInViewSpace(new Vector3[4] { leftNormal, topNormal, rightNormal, bottomNormal }, out distances))
			{
				Complain(MessageSeverity.Warning, MessageType.CantCompleteOperation, StringTable.Get(41548), null, false, null, null);
				return;
			}
			float leftDistance = distances[0];
			float topDistance = distances[1];
			float rightDistance = distances[2];
			float bottomDistance = distances[3];
			Vector3 target = m_camera.m_target.ToVector3();
			Padding zoomPadding = GetZoomPadding();
			PointFloat paddingSize = zoomPadding.GetPointFloat();
			Vector3 rightPoint;
			Vector3 leftPoint;
			Vector3 topPoint;
			Vector3 bottomPoint;
			// With zoom padding, each side point is pushed outwards by its padding in pixels and
			// brought back onto the plane through it that faces along forward, so the fitted
			// frustum leaves that much margin on screen.
			if (paddingSize.X > 0f || paddingSize.Y > 0f)
			{
				rightPoint = GetNoMarginWorldPositionWithScreenMargins(rightNormal * rightDistance, forward, new Vector2(zoomPadding.Right, 0f));
				leftPoint = GetNoMarginWorldPositionWithScreenMargins(leftNormal * leftDistance, forward, new Vector2(-zoomPadding.Left, 0f));
				topPoint = GetNoMarginWorldPositionWithScreenMargins(topNormal * topDistance, forward, new Vector2(0f, -zoomPadding.Top));
				bottomPoint = GetNoMarginWorldPositionWithScreenMargins(bottomNormal * bottomDistance, forward, new Vector2(0f, zoomPadding.Bottom));
			}
			else
			{
				rightPoint = rightNormal * rightDistance;
				leftPoint = leftNormal * leftDistance;
				topPoint = topNormal * topDistance;
				bottomPoint = bottomNormal * bottomDistance;
			}
			float horizontalRayDistance;
			// Intersects the left and right side lines to place the camera for the width, and the
			// top and bottom lines for the height, using MathRoutines.IntersectRays.
			Vector3 horizontalIntersection = MathRoutines.IntersectRays(-rightDirection, rightPoint, leftNormal, leftPoint, out horizontalRayDistance);
			float verticalRayDistance;
			Vector3 verticalIntersection = MathRoutines.IntersectRays(-topDirection, topPoint, bottomNormal, bottomPoint, out verticalRayDistance);
			Vector3 correction;
			Vector3 newLocation;
			// The candidate with the larger length is kept. It is then shifted along up (or along
			// right) by the other candidate's offset in that direction, so both extents end up
			// centred.
			if (horizontalIntersection.LengthSquared() > verticalIntersection.LengthSquared())
			{
				correction = Vector3.Dot(verticalIntersection - horizontalIntersection, up.ConvertToNormalized()) * up;
				newLocation = horizontalIntersection + correction;
			}
			else
			{
				correction = Vector3.Dot(horizontalIntersection - verticalIntersection, right.ConvertToNormalized()) * right;
				newLocation = verticalIntersection + correction;
			}
			float targetRayDistance;
			// The new target comes from MathRoutines.IntersectRays on the forward ray from the new
			// location and the forward ray through the old target; the last argument of
			// SetCameraViewState is a zero vector.
			Vector3 newTarget = MathRoutines.IntersectRays(forward, newLocation, forward, target, out targetRayDistance);
			m_camera.SetCameraViewState(newLocation, newTarget, default(Vector3));
		}

		/// <summary>
		/// Finds the world point that appears a given pixel offset away from a point, on the plane
		/// through that point with the given normal: project it, add the offset, cast a ray back
		/// and intersect it with the plane. With an offset of (20, 0) and the view direction as
		/// normal, the result shows 20 pixels to the right at the same depth.
		/// </summary>
		private Vector3 GetNoMarginWorldPositionWithScreenMargins(Vector3 planePoint, Vector3 planeNormal, Vector2 noMarginScreenPos)
		{
			Vector2 screenPoint = GetScreenFrom3DWorldSpace(planePoint, false) + noMarginScreenPos;
			Ray ray = DoCastRayFromScreenPoint(screenPoint);
			Vector3 intersection;
			Plane plane = new Plane(planePoint, planeNormal);
			ray.Intersects(ref plane, out intersection);
			return intersection;
		}

		internal void HandleOnKeyDown(Keys eventArgsKey, Keys modifierKey, KeyboardKeyEventArgs eventArgs)
		{
			// Keys are ignored during camera animation. Only Shift by itself as the modifier
			// counts, so Ctrl+Shift+Up does nothing; Up passes +1 and Down passes -1 to the
			// annotation adjustment.
			if (m_bUseCameraMovementAnimation)
			{
				return;
			}
			if (modifierKey == Keys.Shift)
			{
				if (eventArgsKey == Keys.Up)
				{
					AdjustSelectedAnnotationTargetZ(1);
				}
				else if (eventArgsKey == Keys.Down)
				{
					AdjustSelectedAnnotationTargetZ(-1);
				}
			}
		}

		/// <summary>
		/// Acts only in a View3D, and only on a visible 3D annotation that is under the pointer or
		/// selected. The annotation applies the change, and the change is then reported with the
		/// annotation as both source and item.
		/// </summary>
		protected void AdjustSelectedAnnotationTargetZ(int zChange)
		{
			object mouseOverItem = m_tMouseOverItem;
			if (mouseOverItem != null && mouseOverItem is Annotation3DBase && this is View3D)
			{
				Annotation3DBase annotation = (Annotation3DBase)mouseOverItem;
				if (annotation.m_bIsVisible && (annotation.m_objectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || annotation.m_objectMouseState == MouseItemBase.ObjectMouseState.Selected))
				{
					annotation.AdjustSelectedAnnotationTargetZ(zChange);
					ItemPropertyChanged(annotation, annotation, 0u, "");
				}
			}
		}

		/// <summary>
		/// Empty hooks for subclasses. The camera-changed hook runs after camera changes and legacy
		/// zooms, the dimensions-changed hook after dimension changes, and the annotation hook
		/// before wheel zooms and drag pans or zooms.
		/// </summary>
		protected virtual void RaiseCameraViewChangedEvent()
		{
		}

		protected virtual void RaiseDimensionsChangedEvent()
		{
		}

		protected virtual void FreeAnnotationsDrawData()
		{
		}

		/// <summary>
		/// Restores state after deserialization: the animation flag is cleared, a missing lights
		/// list becomes empty, and sorting is marked dirty through the property, so SortingDirty
		/// runs. The camera then fixes its orthographic view properties before the base step runs.
		/// </summary>
		protected override void HandleDeserialization()
		{
			m_bUseCameraMovementAnimation = false;
			if (m_listLights == null)
			{
				m_listLights = new List<Light3D>();
			}
			m_bSortingDirty = true;
			if (m_camera != null)
			{
				m_camera.FixOrthoViewProperties();
			}
			base.HandleDeserialization();
		}

		/// <summary>
		/// Runs when the serializer finishes this object and rebuilds the non-serialized fields
		/// with the same values Construct uses. It writes m_bSortingDirtyValue directly, so the
		/// SortingDirty hook does not run at this point.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			m_bSortingDirtyValue = true;
			m_bUpdateLightsListDataNeeded = true;
			m_pointLastDragPos = default(PointInt);
			m_enumMouseWheelAction = MouseButtonAction3D.None;
			m_enumMouseDragAction = MouseButtonAction3D.None;
			m_materialHighLighting = default(Material);
			m_materialHighLightRed = default(Material);
			m_materialHighLightRed.Ambient = Color.FromArgb(0);
			m_materialHighLightRed.Emissive = Color.FromArgb(0);
			m_materialHighLightRed.Diffuse = Color.FromArgb(255, 255, 255, 255);
			m_materialHighLightRed.Specular = Color.FromArgb(255, 255, 255, 255);
			m_materialHighLightRed.Power = 1f;
			m_materialHighLightGreen = default(Material);
			m_materialHighLightGreen.Diffuse = Color.White;
		}

		/// <summary>
		/// Sets the owner, then re-owns the lights, dimensions and camera. The results are combined
		/// with |=, so every child is visited and the result is true if any SetOwner call returned
		/// true.
		/// </summary>
		internal override bool SetOwner(IChartObject owner)
		{
			bool result = base.SetOwner(owner);
			if (m_listLights != null)
			{
				IList<Light3D> list = m_listLights;
				foreach (Light3D item in list)
				{
					result |= item.SetOwner(this);
				}
			}
			if (m_dimensions != null)
			{
				result |= m_dimensions.SetOwner(this);
			}
			if (m_camera != null)
			{
				result |= m_camera.SetOwner(this);
			}
			return result;
		}

		/// <summary>
		/// Reports every change with this view as the source. A change whose source is a camera, or
		/// whose item is the current dimensions object, also clears the cached view state, marks
		/// sorting dirty and raises the matching event; one change can trigger both.
		/// </summary>
		internal override void ItemPropertyChanged(object sourceObject, object item, uint propertyId, string propertyName)
		{
			base.ItemPropertyChanged(this, item, propertyId, propertyName);
			if (sourceObject is Camera3D)
			{
				m_cachedViewState = null;
				m_bSortingDirty = true;
				RaiseCameraViewChangedEvent();
			}
			if (item == m_dimensions)
			{
				m_cachedViewState = null;
				m_bSortingDirty = true;
				RaiseDimensionsChangedEvent();
			}
		}

		/// <summary>
		/// Takes a snapshot of the pointer and the camera at the press. Later pan moves are
		/// computed from this snapshot, not from the previous move.
		/// </summary>
		internal virtual void SetDragAndWheelStartPoints(int mouseX, int mouseY, MouseButtonAction3D actionType)
		{
			m_enumMouseDragAction = actionType;
			m_enumMouseWheelAction = actionType;
			m_pointLastDragPos = new PointInt(mouseX, mouseY);
			m_vPanZoomStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
			m_vPanZoomStartCamLocation = m_camera.m_vLocation;
			m_matViewStart = m_camera.m_matViewModelTruck;
			m_matProjectionStart = m_camera.m_matProjection;
		}

		/// <summary>
		/// Rotation sensitivity from the zoom-pan options, or 1.0 when the subclass returns none.
		/// </summary>
		protected double GetRotationSensitivity()
		{
			ZoomPanOptions3DBase zoomPanOptions = GetZoomPanOptions();
			if (zoomPanOptions != null)
			{
				return zoomPanOptions.m_dRotationSensitivity;
			}
			return 1.0;
		}

		/// <summary>
		/// Converts pixels to radians so that a drag across the full screen height turns 360° times
		/// the sensitivity. With 720 pixels and sensitivity 1, one pixel is 0.5°, about 0.00873
		/// radians. Without an owner the fixed rate π/400, 0.45° per pixel, is used.
		/// </summary>
		internal double GetRotationSensitivityRadians()
		{
			if (m_owner != null)
			{
				return 360.0 / m_owner.m_sizeViewScreenHeightScaled * GetRotationSensitivity() * Math.PI / 180.0;
			}
			return Math.PI / 400.0;
		}

		/// <summary>
		/// Pan sensitivity from the zoom-pan options, or 1.0 when there are none.
		/// </summary>
		protected double GetPanSensitivity()
		{
			ZoomPanOptions3DBase zoomPanOptions = GetZoomPanOptions();
			if (zoomPanOptions != null)
			{
				return zoomPanOptions.m_dPanSensitivity;
			}
			return 1.0;
		}

		/// <summary>
		/// Hit test against the whole control, edges included and margins ignored; false before the
		/// view has a chart object view.
		/// </summary>
		protected override bool MouseOverGraph(int x, int y)
		{
			if (m_chartObjectView == null)
			{
				return false;
			}
			return 0 <= x && x <= m_owner.m_sizeViewScreenWidthScaled && 0 <= y && y <= m_owner.m_sizeViewScreenHeightScaled;
		}

		/// <summary>
		/// The base handler runs first. Only an unhandled left double-click zooms to fit, and only
		/// when the options ask for ZoomToDataAndLabelsArea.
		/// </summary>
		protected override bool MouseDoubleClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (chart == null)
			{
				return false;
			}
			bool result = base.MouseDoubleClicked(eventArguments, eventType, chart);
			if (!result && eventArguments.Button == MouseButtons.Left)
			{
				ZoomPanOptions3DBase zoomPanOptions = GetZoomPanOptions();
				if (zoomPanOptions != null && zoomPanOptions.m_leftDoubleClickAction == DoubleClickAction3D.ZoomToDataAndLabelsArea)
				{
					ZoomToFit();
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// The checks run in order, and the first one that applies ends the move: same position,
		/// camera animation, rotation, then any other drag action. A move with no drag action
		/// returns false.
		/// </summary>
		protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			base.MouseMoved(eventArguments, eventType, chart);
			int mePosXInView = chart.MePosXInView;
			int mePosYInView = chart.MePosYInView;
			if (MoveOnSameCoordinate(mePosXInView, mePosYInView))
			{
				return true;
			}
			if (m_bUseCameraMovementAnimation)
			{
				// While animating, the camera pans by the chart's drag delta scaled to radians,
				// and the last drag position follows the pointer.
				m_camera.SetCameraPanning(chart.m_sizeMouseDragDeltaXY2 * GetRotationSensitivityRadians());
				m_pointLastDragPos.X = mePosXInView;
				m_pointLastDragPos.Y = mePosYInView;
				return true;
			}
			// A turn the press started (BeginMouseRotation) follows the pointer, in radians as the press gave it.
			if (m_enumMouseDragAction == MouseButtonAction3D.Rotate)
			{
				m_camera.MouseRotate(new Double2(mePosXInView, mePosYInView) * GetRotationSensitivityRadians());
				return true;
			}
			if (m_enumMouseDragAction != MouseButtonAction3D.None)
			{
				// Pan and zoom drags free the annotation draw data first, then update the camera
				// from the press snapshot.
				FreeAnnotationsDrawData();
				DoMouseWheelSpecific(mePosXInView, mePosYInView);
				return true;
			}
			return false;
		}

		internal void DoMouseWheelSpecific(int mouseX, int mouseY)
		{
			// Turns a pan or zoom drag into a camera change measured from the press snapshot. Any
			// projection other than orthographic, legacy orthographic or perspective throws a
			// ChartException.
			float marginLeft = m_iMarginLeft;
			float marginTop = m_iMarginTop;
			float width = m_owner.m_sizeViewScreenWidthScaled - marginLeft - m_iMarginRight;
			float height = m_owner.m_sizeViewScreenHeightScaled - marginTop - m_iMarginBottom;
			if (m_camera.m_eProjection == ProjectionType.Orthographic || m_camera.m_eProjection == ProjectionType.OrthographicLegacy)
			{
				// The start and current pointer positions are unprojected at depth 0 through the
				// press matrices inside the margin area. Their difference is negated, so the
				// target moves opposite to the pointer.
				Vector3 startPoint = Vector3.Unproject(new Vector3(m_pointLastDragPos.X, m_pointLastDragPos.Y, 0f), marginLeft, marginTop, width, height, 0f, 1f, m_matViewStart * m_matProjectionStart);
				Vector3 currentPoint = Vector3.Unproject(new Vector3(mouseX, mouseY, 0f), marginLeft, marginTop, width, height, 0f, 1f, m_matViewStart * m_matProjectionStart);
				if (m_enumMouseDragAction != MouseButtonAction3D.None)
				{
					Vector3 panDelta = currentPoint - startPoint;
					panDelta *= -1f;
					if (m_enumMouseDragAction == MouseButtonAction3D.Pan || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryXY || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryXZ || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryYZ)
					{
						DoMouseWheelPanPerspective(panDelta, mouseX, mouseY);
					}
					else if (m_enumMouseDragAction == MouseButtonAction3D.ZoomXY || m_enumMouseDragAction == MouseButtonAction3D.ZoomXZ || m_enumMouseDragAction == MouseButtonAction3D.ZoomYZ || m_enumMouseDragAction == MouseButtonAction3D.ZoomX || m_enumMouseDragAction == MouseButtonAction3D.ZoomY || m_enumMouseDragAction == MouseButtonAction3D.ZoomZ)
					{
						DoMouseWheelZoomPerspective(mouseX, mouseY);
					}
				}
			}
			else if (m_camera.m_eProjection == ProjectionType.Perspective)
			{
				if (m_enumMouseDragAction == MouseButtonAction3D.Pan || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryXY || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryXZ || m_enumMouseDragAction == MouseButtonAction3D.PanPrimaryYZ)
				{
					// Pixels are first turned into device coordinates: with a width of 800, pixel
					// 0 gives -1, 400 gives 0 and 800 gives 1, and Y is flipped the same way. The
					// difference is then scaled by the pan sensitivity and halved.
					float x = 2f * m_pointLastDragPos.X / width - 1f;
					float y = -2f * m_pointLastDragPos.Y / height + 1f;
					Vector3 startPoint = Vector3.Unproject(new Vector3(x, y, 0f), m_pointLastDragPos.X, m_pointLastDragPos.Y, 1f, 1f, 0f, 1f, m_matViewStart * m_matProjectionStart);
					float x2 = 2f * mouseX / width - 1f;
					float y2 = -2f * mouseY / height + 1f;
					Vector3 currentPoint = Vector3.Unproject(new Vector3(x2, y2, 0f), mouseX, mouseY, 1f, 1f, 0f, 1f, m_matViewStart * m_matProjectionStart);
					Vector3 panDelta = (currentPoint - startPoint) * (float)GetPanSensitivity() / 2f;
					DoMouseWheelPanPerspective(panDelta, mouseX, mouseY);
				}
				else if (m_enumMouseDragAction == MouseButtonAction3D.ZoomXY || m_enumMouseDragAction == MouseButtonAction3D.ZoomXZ || m_enumMouseDragAction == MouseButtonAction3D.ZoomYZ || m_enumMouseDragAction == MouseButtonAction3D.ZoomX || m_enumMouseDragAction == MouseButtonAction3D.ZoomY || m_enumMouseDragAction == MouseButtonAction3D.ZoomZ)
				{
					DoMouseWheelZoomPerspective(mouseX, mouseY);
				}
			}
			else
			{
				throw new ChartException(this, MessageType.MissingImplementation, StringTable.Get(41987), true);
			}
		}

		internal virtual void DoMouseWheelPanPerspective(Vector3 panDelta, int mouseX, int mouseY)
		{
			// Sets the target to the press target plus the delta, so the result depends only on
			// the total drag, not on how many moves produced it.
			Vector3 newTarget = m_vPanZoomStartCamTarget + panDelta;
			m_camera.m_target.m_fX = newTarget.X;
			m_camera.m_target.m_fY = newTarget.Y;
			m_camera.m_target.Z = newTarget.Z;
		}

		/// <summary>
		/// The base does nothing on a zoom drag; subclasses override this to zoom.
		/// </summary>
		internal virtual void DoMouseWheelZoomPerspective(int mouseX, int mouseY)
		{
		}

		internal virtual bool HandleMouseMoveAction(MouseEventArgs eventArg, MouseEventType eventType, MouseItemBase mouseItem, MouseActionContext context)
		{
			bool result = false;
			object item = mouseItem;
			// Sends the move to the item's own handler by type, along with the pointer's world
			// ray. Items of any other type go to the base handler, and its result is returned
			// unchanged.
			if (item is Axis3DBase)
			{
				((Axis3DBase)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is WallBase)
			{
				((WallBase)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is SeriesBase3D)
			{
				((SeriesBase3D)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is MeshModel)
			{
				((MeshModel)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is VolumeModel)
			{
				((VolumeModel)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is Rectangle3D)
			{
				((Rectangle3D)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else if (item is Polygon3D)
			{
				((Polygon3D)item).HandleMouseOnMove(eventArg, eventType, m_rayMouseMove3D, context);
			}
			else
			{
				return base.HandleMouseMoveAction(eventArg, false, mouseItem);
			}
			// An item in an over, drag, resize, rotate, selecting or selected state, or one the
			// pointer is currently over, counts as handled. Drag, resize and rotate also mark the
			// item as dragging. The first handled item is kept as the item being processed
			// directly.
			if (mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Drag || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Resize || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Rotate || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Selecting || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.ContextMenuSelecting || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Selected)
			{
				if (mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Drag || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Resize || mouseItem.m_objectMouseState == MouseItemBase.ObjectMouseState.Rotate)
				{
					mouseItem.m_bIsDraggingState = true;
				}
				result = true;
			}
			else if (mouseItem.m_bMouseCurrentlyOver)
			{
				result = true;
			}
			if (result && m_chartProcessingDirectlyItem.Item == null)
			{
				m_chartProcessingDirectlyItem.Item = mouseItem;
			}
			return result;
		}

		internal override void ResetAlreadyMouseOverPropertyForItems()
		{
			// Besides the base reset, drops any drag action and the camera animation, so the next
			// move starts with no interaction.
			base.ResetAlreadyMouseOverPropertyForItems();
			m_enumMouseDragAction = MouseButtonAction3D.None;
			m_bUseCameraMovementAnimation = false;
		}

		internal override bool IsNonModelInteractionInProgress()
		{
			// True while a drag action is active or the camera is animating.
			if (m_enumMouseDragAction == MouseButtonAction3D.None)
			{
				return m_bUseCameraMovementAnimation;
			}
			return true;
		}

		internal virtual List<SeriesBase3D> GetSeriesForModels()
		{
			// The base returns an empty list with room for 10; subclasses override it.
			return new List<SeriesBase3D>(10);
		}

		internal virtual List<Vector3> GetAll3DSpaces()
		{
			// Points that zoom-to-fit must keep in sight. The base list is empty, so in the base
			// the fit only warns and leaves the camera.
			return new List<Vector3>();
		}

		public static IEnumerable<Light3D> CreateDefaultLights()
		{
			// Builds two lights with no owner. The directional one sits at (-25, 50, -200), where
			// the default scheme puts it for the default box, and the point light matches the
			// default scheme's. Unlike the scheme, no target is set on the directional light here.
			List<Light3D> list = new List<Light3D>(2);
			Light3D directionalLight = new Light3D();
			directionalLight.m_type = LightType.Directional;
			directionalLight.m_location.m_fX = -25f;
			directionalLight.m_location.m_fY = 50f;
			directionalLight.m_location.m_fZ = -200f;
			directionalLight.m_bEnabled = true;
			Light3D pointLight = new Light3D();
			pointLight.m_type = LightType.PointOfLight;
			pointLight.m_location.SetValues(0f, 50f, -60f);
			pointLight.m_bLocationFromCamera = false;
			pointLight.m_bEnabled = true;
			pointLight.m_dAttn0 = 0.5;
			pointLight.m_dAttn1 = 0.001;
			pointLight.m_dAttn2 = 0.0003;
			list.Add(directionalLight);
			list.Add(pointLight);
			return list;
		}

		protected override void CalcMarginEffects()
		{
			// After the base margin work, the plot area is the view size minus the margins and the
			// zoom padding on each side. An 800×600 view with margins of 10 and padding of 20 all
			// round gives (30, 30, 740, 540). Without zoom-pan options it stays empty.
			base.CalcMarginEffects();
			m_rectfPlot = default(RectangleF);
			ZoomPanOptions3DBase zoomPanOptions = GetZoomPanOptions();
			if (zoomPanOptions != null)
			{
				m_rectfPlot = new RectangleF(m_margins.Left + zoomPanOptions.m_ppZoomPadding.Left, m_margins.Top + zoomPanOptions.m_ppZoomPadding.Top, ViewSize.X - m_margins.Right - m_margins.Left - zoomPanOptions.m_ppZoomPadding.Left - zoomPanOptions.m_ppZoomPadding.Right, ViewSize.Y - m_margins.Bottom - m_margins.Top - zoomPanOptions.m_ppZoomPadding.Top - zoomPanOptions.m_ppZoomPadding.Bottom);
			}
		}

		/// <summary>Margins are pixels from the control's edges: none is negative; with an update the margins take effect.</summary>
		internal override void VerifyMargins(bool bUpdate = false)
		{
			// Negative margins become 0, so -5 becomes 0 and 12 stays 12; the plot area is
			// recalculated only when bUpdate is true.
			m_iMarginLeft = Math.Max(0, m_iMarginLeft);
			m_iMarginTop = Math.Max(0, m_iMarginTop);
			m_iMarginRight = Math.Max(0, m_iMarginRight);
			m_iMarginBottom = Math.Max(0, m_iMarginBottom);
			if (bUpdate)
				CalcMarginEffects();
		}

		/// <summary>After a margin change the plot area follows the margins and the zoom padding.</summary>
		internal override void DoPropertySavingLayoutCalcCalls()
		{
			CalcMarginEffects();
		}

		/// <summary>
		/// Returns a default Padding, zero on every side, when there are no options, so callers add
		/// no padding.
		/// </summary>
		protected override Padding GetZoomPadding()
		{
			ZoomPanOptions3DBase zoomPanOptions = GetZoomPanOptions();
			if (zoomPanOptions == null)
			{
				return default(Padding);
			}
			return zoomPanOptions.m_ppZoomPadding;
		}

		#region Layout and the steps the 3D views override, written for this build from their uses
		/// <summary>The view's area and its plot area (inside the margins and the zoom padding), in pixels.</summary>
		[NonSerialized]
		internal RectangleF m_rectfView;
		/// <summary>
		/// CalcMarginEffects writes m_rectfPlot. m_rectfView is read for ray casting, for the
		/// camera's aspect ratios and for the zoom-to-fit aspect correction.
		/// </summary>
		[NonSerialized]
		internal RectangleF m_rectfPlot;

		/// <summary>The item the mouse was over at the last mouse event.</summary>
		[NonSerialized]
		internal object m_tMouseOverItem;

		/// <summary>A world point moved the given distance towards the camera (the chart lifts axis labels so).</summary>
		internal Vector3 Transform(Vector3 point, float distance)
		{
			// Forwards to PointInCameraDirection, where a positive distance moves towards the
			// camera and a negative one away from it.
			return PointInCameraDirection(point, distance);
		}

		/// <summary>A world point on the screen, inside the margins (DIPs when asked).</summary>
		internal Vector2 ToXYCoordinates(Vector3 point, bool dipCorrected = false)
		{
			return GetScreenFrom3DWorldSpace(point, dipCorrected);
		}

		/// <summary>
		/// SVD and RVD both project through GetScreenFrom3DWorldSpace into the area inside the
		/// margins.
		/// </summary>
		internal Vector2 SVD(Vector3 point, bool dipCorrected = false)
		{
			return GetScreenFrom3DWorldSpace(point, dipCorrected);
		}

		internal Vector2 RVD(Vector3 point, bool dipCorrected = false)
		{
			return GetScreenFrom3DWorldSpace(point, dipCorrected);
		}

		/// <summary>A world point on the screen, under the 3D annotations' names.</summary>
		internal Vector2 ToScreenCoordinate(Vector3 point, bool dipCorrected = false)
		{
			return GetScreenFrom3DWorldSpace(point, dipCorrected);
		}

		/// <summary>
		/// Also projects through GetScreenFrom3DWorldSpace into the area inside the margins.
		/// </summary>
		internal Vector2 ProjectSceneToScreen(Vector3 point, bool dipCorrected = false)
		{
			return GetScreenFrom3DWorldSpace(point, dipCorrected);
		}

		/// <summary>The world ray under a screen point, under the 3D pie annotation's name.</summary>
		internal Ray ConvertScreenCoordinatesToRay(Vector2 point)
		{
			// Forwards to DoCastRayFromScreenPoint, so the point is taken as pixels within
			// m_rectfView.
			return DoCastRayFromScreenPoint(point);
		}

		/// <summary>The first points (values of the given axes) in world coordinates of the view.</summary>
		internal Vector3[] RUD(PointDouble3D[] points, Axis3DBase xAxis, Axis3DBase yAxis, Axis3DBase zAxis, int count)
		{
			// Fills exactly count entries from the start of points, each coordinate from its
			// axis's UHE with the matching box side, so points must hold at least count entries.
			Vector3[] coords = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				coords[i] = new Vector3(xAxis.UHE(points[i].X, m_dimensions.m_fX), yAxis.UHE(points[i].Y, m_dimensions.m_fY), zAxis.UHE(points[i].Z, m_dimensions.m_fZ));
			}
			return coords;
		}

		/// <summary>
		/// The view's own material, set on the renderer for what draws in its own colours (white diffuse and ambient
		/// light, no emission or specular highlight).
		/// </summary>
		[NonSerialized]
		internal Material LBB = new Material { Ambient = Color.White, Diffuse = Color.White, Emissive = Color.Black, Specular = Color.Black, Power = 0 };

		/// <summary>Brings the camera's projection to the view's current size (before the camera's matrices are used).</summary>
		internal void CID()
		{
			// The same canvas update UpdateCamera runs before it rebuilds the camera's matrices.
			UpdateCamCanvasSize();
		}

		/// <summary>The world-space ray under a screen point (the name the 3D axes call it by).</summary>
		internal Ray VVD(Vector2 point)
		{
			// Forwards to DoCastRayFromScreenPoint.
			return DoCastRayFromScreenPoint(point);
		}

		/// <summary>The points that the view fits into sight: the eight corners of the dimension box.</summary>
		internal virtual List<Vector3> PGC()
		{
			// Corner i takes plus half on X when bit 0 is set, on Y for bit 1 and on Z for bit 2.
			// With the default box, i = 5 (binary 101) gives (50, -25, 50). Without dimensions the
			// list is empty.
			List<Vector3> corners = new List<Vector3>(8);
			if (m_dimensions == null)
			{
				return corners;
			}
			float x = m_dimensions.m_fX / 2f;
			float y = m_dimensions.m_fY / 2f;
			float z = m_dimensions.m_fZ / 2f;
			for (int i = 0; i < 8; i++)
			{
				corners.Add(new Vector3((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z));
			}
			return corners;
		}

		/// <summary>The view's 3D series (none in the base).</summary>
		/// <summary>Reports a problem of the view to the chart (ReportError).</summary>
		internal bool Complain(MessageSeverity level, MessageType message, string details = "", string stackTrace = null, bool throwError = false, Exception error = null, object sender = null)
		{
			// Returns whatever ReportError returns; throwError and the other arguments are passed
			// through unchanged.
			return ReportError(level, message, details, stackTrace, throwError, error, sender);
		}

		/// <summary>The mouse drag's action (m_enumMouseDragAction), and whether it rotates, under the view base's names.</summary>
		internal MouseButtonAction3D m_ZoomMode
		{
			get { return m_enumMouseDragAction; }
		}

		/// <summary>
		/// True only while a rotation drag is active.
		/// </summary>
		internal bool m_MovedRotated
		{
			get { return m_enumMouseDragAction == MouseButtonAction3D.Rotate; }
		}

		/// <summary>The chart, which holds the renderer, under the name the 3D rectangles read it by.</summary>
		internal LightningChartUltimate RenderingEngine
		{
			get { return O; }
		}

		/// <summary>The chart the view belongs to, under the name this file reads it by.</summary>
		internal new LightningChartUltimate m_owner
		{
			// Hides the base member of the same name, so every use of m_owner in this class goes
			// through this property.
			get { return O; }
		}

		/// <summary>A zoom step of the camera by the factor: a negative direction moves it away, a positive one nearer.</summary>
		internal bool TVD(double zoomFactor, int direction)
		{
			// Follows the wheel rules of DoMouseWheelZoomSpecific, including the scene scaling of
			// the legacy orthographic camera.
			return DoMouseWheelZoomSpecific(zoomFactor, direction);
		}

		/// <summary>The view's area on the chart inside its margins, in pixels.</summary>
		internal RectangleF ViewportRect
		{
			get
			{
				// Example: an 800×600 screen with left 10, right 20, top 5 and bottom 15 margins
				// gives (10, 5, 770, 580), the same area GetScreenFrom3DWorldSpace maps into.
				return new RectangleF(m_iMarginLeft, m_iMarginTop,
					m_owner.m_sizeViewScreenWidthScaled - m_iMarginLeft - m_iMarginRight,
					m_owner.m_sizeViewScreenHeightScaled - m_iMarginTop - m_iMarginBottom);
			}
		}

		internal RectangleRD m_viewPortRectangle
		{
			// Relies on a conversion from RectangleF to RectangleRD.
			get { return ViewportRect; }
		}

		/// <summary>The camera's projection follows the view's size and its matrices are made again.</summary>
		internal void UpdateCamera()
		{
			// The canvas size is updated first, so the matrices are rebuilt for the current
			// aspect.
			UpdateCamCanvasSize();
			m_camera.UpdateMatrices();
		}

		/// <summary>The zoom box's cube the chart draws (made by the chart's drawing code).</summary>
		[NonSerialized]
		internal Arction.RenderingEngine.DrawData HAB;

		/// <summary>
		/// Forwards to the overridable GetSeriesList.
		/// </summary>
		internal List<SeriesBase3D> getSeriesList()
		{
			return GetSeriesList();
		}

		internal virtual List<SeriesBase3D> GetSeriesList()
		{
			// The 3D view overrides this; the pie view's slices are no 3D series, so it has none.
			return new List<SeriesBase3D>();
		}

		/// <summary>The control was resized.</summary>
		internal virtual void WFC(int width, int height)
		{
			// Passes the new width and height to SetControlSize.
			SetControlSize(width, height);
		}

		/// <summary>Passes a mouse event to an item (the pie view handles its slices itself); true when the item took it.</summary>
		internal virtual bool OGC(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase item, A.MB mode)
		{
			// A null item returns false without being called. The flag passed along is true when
			// the pointer is not over the graph.
			return item != null && item.EFC(eventArguments, eventType, mode, false, !m_bMouseIsOverGraph, false);
		}
		#endregion

		/// <summary>
		/// Subclasses may return null; callers then fall back to sensitivities of 1.0, zero zoom
		/// padding and an empty plot area.
		/// </summary>
		internal abstract ZoomPanOptions3DBase GetZoomPanOptions();

		/// <summary>The zoom and pan options (GetZoomPanOptions), under the 3D pie view's name.</summary>
		internal virtual ZoomPanOptions3DBase LGC()
		{
			// Forwards to GetZoomPanOptions, so an override of either one is seen through this
			// name only if it is the override of LGC itself.
			return GetZoomPanOptions();
		}
	}
}
