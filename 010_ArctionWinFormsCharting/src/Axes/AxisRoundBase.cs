/*
 * Keeps the settings, draw data and mouse state shared by round chart axes, and builds the angular
 * ring: the axis circle, its ticks, radial grid lines and rotated angle labels. Property setters
 * store a value, mark the line, circle or grid as dirty, and report through NotifyChange, which
 * passes the report on as coming from the axis. RedrawCircle and RebuildAngularGrid later remake
 * only the draw data whose flag is set, then clear that flag. Layout code sizes the ring with
 * ExtraMarginOnEdges and YJE, and the mouse tests reuse the drag radii that RebuildAngularGrid
 * leaves behind. Subclasses supply the labels font, ValueToCoord, title positions and tick
 * settings through the abstract and virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Arction.WinForms.Charting.Titles;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Extensions;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// Base class for round axes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Base class for round axes.")]
	public abstract partial class AxisRoundBase : HighlightingItemBase
	{
		#region Fields
		/// <summary>
		/// When set, RebuildAngularGrid negates its angle step, so ticks and labels run the other
		/// way around the circle from the start angle.
		/// </summary>
		internal bool m_bReversed = false;

        /// <summary>
        /// Read by SetProperCursor to pick the chart cursor; OnDeserialized resets it to Nothing.
        /// </summary>
        [NonSerialized]
        internal MouseOverAxisState m_mouseOverAxisState = MouseOverAxisState.Nothing;

        internal MouseOverTitleState m_mouseOverState = MouseOverTitleState.Nothing;

        [NonSerialized]
        internal MouseOverTitleState m_mouseOverUnitsState = MouseOverTitleState.Nothing;

        /// <summary>
        /// Filled by RebuildAngularGrid with the size of the 2π label, and lazily by
        /// ExtraMarginOnEdges with the size of "W" while its height is still 0.
        /// </summary>
        protected RectangleF m_rectTextMeasured;

        /// <summary>
        /// The owning view, also reachable through the base owner; SetParent keeps the two in step,
        /// and Dispose drops it.
        /// </summary>
        internal ViewRoundBase m_ViewBase;

		private const string NULL_TICKS_STRING = "paTu";

		protected const double cdMinRange = 1e-300;

		/// <summary>
		/// Passed with changes that alter the axis size or its labels, as opposed to 0u for changes
		/// of look only.
		/// </summary>
		private const uint InvalidateAxesFlag = 1024u;

		/// <summary>
		/// Added by NotifyChange to any report whose sender is an AxisTickStyle.
		/// </summary>
		private const uint AutoTicksFlag = 2u;

        [NonSerialized]
        internal Rectangle m_rectDrawBounds;

        [NonSerialized]
        internal Rectangle m_rectBounds;

		internal RoundAxisTitle m_title;

        internal RoundAxisTitle m_units;

		internal const float labelTicksDistanceBase = 5.0f;

		internal AxisDragNib m_scaleNib;

        /// <summary>
        /// Label height used in layout (YJE, MWB). It is set by the LabelsFont setter, FJE and
        /// UpdateLabelsHeight, and reset to its default of 10 after deserialization.
        /// </summary>
        [NonSerialized]
        internal int m_iLabelsHeightInPixels = 10;

        /// <summary>
        /// Grid line draw data from MakeLineDrawData, typed as object; it is freed on every grid
        /// rebuild and whenever the angular grid options report a change.
        /// </summary>
        [NonSerialized]
        internal object GridAxisLineDrawItem;

        /// <summary>
        /// Tick line draw data built by RebuildAngularGrid; it stays null while ticks are hidden.
        /// </summary>
        [NonSerialized]
        internal DrawData drawDataLine;

        /// <summary>
        /// Full-circle draw data made by RedrawCircle.
        /// </summary>
        [NonSerialized]
        internal DrawData drawDataCircle;

        [NonSerialized]
        internal object drawDataAxis;

        /// <summary>
        /// Diameter of the angular circle in pixels; RedrawCircle and RebuildAngularGrid take half
        /// of it as the base radius, and EXB sets it while marking all redraw flags.
        /// </summary>
        [NonSerialized]
        internal double drawDiameter;

        /// <summary>
        /// Label items rebuilt from scratch by every RebuildAngularGrid call; their content is
        /// freed before the list is replaced and again in Dispose.
        /// </summary>
        [NonSerialized]
        internal List<BatchTextDrawItem> labelDrawItems;

		/// <summary>
		/// Angle by which IsMouseOverScaleNib rotates the nib rectangle and the mouse back before
		/// testing.
		/// </summary>
		internal double m_dAngleScaleNib = 0.0;
        internal bool m_bAutoFormatLabels = true;

		internal Font m_labelsFont;

		#region axis appearance properties
		internal Color m_axisColor = Color.Black;
		internal int m_iAxisThickness = 4;

		internal RoundGridTickmarkLocation m_tickMarkLocation = RoundGridTickmarkLocation.Outside;
		/// <summary>
		/// Pixel gap between the tick ends and the labels; LabelTicksGap keeps it at 0 or more.
		/// </summary>
		internal float m_fLabelTickGap = labelTicksDistanceBase;

		internal bool m_bAngularLabelsVisible = true;

		internal AngularUnits m_angularUnitDisplay = AngularUnits.Degrees;

        internal bool m_bAllowMouseScaling = true;

        internal double m_dMajorDivMagnitude = 1.0;

		internal GridOptionsAngular m_gridOptionsAngular = null;

		internal bool m_bAngularAxisCircleVisible = true;

		/// <summary>
		/// True: RebuildAngularGrid snaps the label step to a fixed ladder of degrees. False: it
		/// uses 360 / m_iAngularAxisMajorDivCount, but never below a spacing derived from label
		/// width.
		/// </summary>
		internal bool m_bAngularAxisAutoDivSpacing = true;
		internal int m_iAngularAxisMajorDivCount = 8;

		internal bool m_bDiamAxisLineVisible = true;

        [NonSerialized]
        internal bool m_bAngularGridChangeRequired = true;

        /// <summary>
        /// Dirty flags for the three kinds of draw data. Setters raise them, and RedrawCircle and
        /// RebuildAngularGrid clear the circle and grid flags after rebuilding.
        /// </summary>
        [NonSerialized]
        internal bool m_bRedrawLine = true;

        [NonSerialized]
        internal bool m_bRedrawGrid = true;

        [NonSerialized]
        internal bool m_bRedrawCircle = true;

		internal int m_iGridDivCount = 5;

		#endregion axis appearance properties

		internal int m_iMarginOuter = 5;

        internal bool m_bAntialiasing = true;

		internal System.Drawing.RectangleF m_rectAxisLine;
		internal System.Drawing.RectangleF m_rectScaleNibMin;
		internal System.Drawing.RectangleF m_rectScaleNibMax;

		/// <summary>
		/// Ring that counts as "over the angular axis"; RebuildAngularGrid sets both radii, and
		/// until then both are 0.
		/// </summary>
		internal int m_iDrawRadiusInnerDragArea = 0;
		internal int m_iDrawRadiusOuterDragArea = 0;

		/// <summary>
		/// Cursors chosen by SetProperCursor; Dispose sets all three to null.
		/// </summary>
		protected Cursor m_cursorNibScaleDrag = MouseCursors.SizeWE;
        protected Cursor m_cursorAxisDrag = MouseCursors.NoMoveHoriz;
		protected Cursor m_cursorCircDrag = Cursors.SizeAll;

		/// <summary>
		/// Value restored into m_gridVisibilityOrder both at construction and after
		/// deserialization, since that field is not serialized.
		/// </summary>
		[NonSerialized]
		private static readonly GridVisibilityOrder DefaultGridVisibilityOrder;

		[NonSerialized]
		private GridVisibilityOrder m_gridVisibilityOrder = DefaultGridVisibilityOrder;
		#endregion fields

		/// <summary>
		/// The view is stored before Construct runs, so the parts created there can reach it.
		/// </summary>
		protected AxisRoundBase (ViewRoundBase owner) : base(owner)
		{
			m_ViewBase = owner;
			Construct ();
		}

		//For serialization support
		protected AxisRoundBase ()
		{
			// Used by the serializer; Construct still creates default parts, which deserialized
			// members may then replace.
			Construct ();
		}

		/// <summary>
		/// Creates a fresh font, title, units title, scale nib and angular grid options. Each
		/// Create call disposes any part it replaces.
		/// </summary>
		protected virtual void Construct ()
		{
            CreateLabelsFont();
            CreateAxisTitle();
            CreateUnits();
            CreateScaleNib();
            CreateGridOptionsAngular();

            m_axisColor = DefaultColors.PolarAxis;
        }

		#region OnDeserialized
		/// <summary>
		/// Non-serialized fields come back at their type defaults, so this sets every redraw flag,
		/// resets mouse states and bounds, and restores the label height and grid order, making the
		/// first frame rebuild all draw data.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			m_bAngularGridChangeRequired = true;
			m_bRedrawLine = true;
			m_bRedrawGrid = true;
			m_bRedrawCircle = true;

            m_iLabelsHeightInPixels = 10;
            m_mouseOverAxisState = MouseOverAxisState.Nothing;
            m_mouseOverUnitsState = MouseOverTitleState.Nothing;
            m_rectDrawBounds = new Rectangle();
            m_rectBounds = new Rectangle();
            m_drawCenter = new Arction.RenderingDefinitions.PointFloat();
            m_gridVisibilityOrder = DefaultGridVisibilityOrder;
		} //OnDeserialized();
		#endregion

		/// <summary>
		/// Owned parts (font, titles, grid options, label items and nib) are disposed only when
		/// disposing is true. The references are set to null on both paths.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                ReleaseRenderingEngineResources();

                if (m_labelsFont != null)
                    m_labelsFont.Dispose();

				if (m_title != null)
					m_title.Dispose();

				if (m_units != null)
					m_units.Dispose();

				if (m_gridOptionsAngular != null)
					m_gridOptionsAngular.Dispose();

                if (labelDrawItems != null)
                    ExtensionsClass.FreeContentAndClear<BatchTextDrawItem>(labelDrawItems);

                if (m_scaleNib != null)
                    m_scaleNib.Dispose();

				m_axisColor = Color.Black;
			}

			// Runs even from a finalizer, so no draw call can reach a released part afterwards.
			m_cursorAxisDrag = null;
			m_cursorCircDrag = null;
			m_cursorNibScaleDrag = null;
            m_scaleNib = null;

            labelDrawItems = null;
			m_gridOptionsAngular = null;
			m_units = null;
			m_title = null;
            m_labelsFont = null;

            drawDataLine = null;
            
            m_ViewBase = null;

			base.Dispose(disposing);
		}

		/// <summary>Turns the point about the centre by the angle (radians, counterclockwise on the screen).</summary>
		internal static void RotatePoint(Arction.RenderingDefinitions.PointFloat center, ref Arction.RenderingDefinitions.PointFloat point, double angle)
		{
			// Example: centre (0,0), point (10,0), angle π/2 gives dx 10, dy 0, so the point
			// becomes (0,-10), i.e. up on the screen.
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			double dx = point.X - center.X;
			double dy = point.Y - center.Y;
			point = new Arction.RenderingDefinitions.PointFloat((float)(center.X + dx * cos + dy * sin), (float)(center.Y - dx * sin + dy * cos));
		}

		/// <summary>Frees the axis's draw data (ReleaseRenderingEngineResources), under the Smith axis's name.</summary>
		internal virtual void QEC()
		{
			ReleaseRenderingEngineResources();
		}

		/// <summary>
		/// Frees the axis, grid, tick and circle draw data, and sets all three redraw flags so the
		/// next frame makes them again.
		/// </summary>
		internal virtual void ReleaseRenderingEngineResources()
		{
			DrawData.DisposeAndNull(ref drawDataAxis);
			DrawData.DisposeAndNull(ref GridAxisLineDrawItem);
			ExtensionsClass.SafeDispose(drawDataLine);
			DrawData.DisposeAndNull(ref drawDataCircle);

			m_bRedrawGrid = true;
			m_bRedrawCircle = true;
			m_bRedrawLine = true;
			drawDataLine = null;
		}

		/// <summary>
		/// Any non-null parent must be a ViewRoundBase, otherwise an ArgumentException is thrown; a
		/// change of chart forces all draw data to be rebuilt.
		/// </summary>
		internal override bool SetParent(A.JE parent)
		{
			LightningChartUltimate previousChart = Chart;
			bool changed = base.SetParent(parent);
			bool chartChanged = previousChart != Chart;

			if (parent != null)
			{
				ViewRoundBase view = parent as ViewRoundBase;
				if (view == null)
					throw new ArgumentException("");
				m_ViewBase = view;
			}

			// The block above has already stored any non-null parent, so this branch runs only
			// when parent is null while a view is still held: the view is dropped and the call
			// reports a change.
			if (m_ViewBase != parent)
			{
				changed = true;
				m_ViewBase = parent as ViewRoundBase;
				if (m_ViewBase != null)
					DrawCenter = m_ViewBase.DrawingCenter;
			}

			if (chartChanged)
			{
				m_bRedrawGrid = true;
				m_bRedrawLine = true;
				m_bRedrawCircle = true;
			}
			return changed;
		}

		#region properties

		#region Auto property
		[Description("Outer margin around this axis.")]
		[DefaultValue(5)]
		public int MarginOuter
		{
			get
			{
				return m_iMarginOuter;
			}
			set
			{
				// SetMarginOuter returns false for an unchanged value, so no change is reported
				// then.
				if (SetMarginOuter(value))
				{
					NotifyChange(this, this, InvalidateAxesFlag, null);
				}
			}
		} //MarginOuter

		[Description("Axis line color.")]
		[DefaultValue(typeof(Color), "Black")]
		public Color AxisColor
		{
			get
			{
				return m_axisColor;
			}
			set
			{
				// Reports every assignment, even one of the same colour.
				m_axisColor = value;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //AxisColor

		[DefaultValue(RoundGridTickmarkLocation.Outside)]
		[Description("Tick mark location.")]
		public RoundGridTickmarkLocation TickMarkLocation
		{
			get
			{
				return m_tickMarkLocation;
			}
			set
			{
				if (SetTickMarkLocation(value))
				{
                    NotifyChange(this, this, 0u, null);
				}
			}
		} //TickMarkLocation

		[DefaultValue(AngularUnits.Degrees)]
		[Description("Displayed angular unit. Default is degrees.")]
		public AngularUnits AngularUnitDisplay
		{
			get
			{
				return m_angularUnitDisplay;
			}
			set
			{
				m_angularUnitDisplay = value;
                // Rewrites the units title text to match the unit, so any custom units text is
                // replaced. Any other value leaves the text as it was.
                if (m_angularUnitDisplay == AngularUnits.Degrees)
                {
                    m_units.m_strTitleText = "Angle, degrees";
                }
                else if (m_angularUnitDisplay == AngularUnits.Gradians)
                {
                    m_units.m_strTitleText = "Angle, gradians";
                }
                else if (m_angularUnitDisplay == AngularUnits.Radians)
                {
                    m_units.m_strTitleText = "Angle, radians";
                }
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //AngularUnitDisplay

		[Description("Angular grid options.")]
		public GridOptionsAngular GridAngular
		{
			get
			{
				return m_gridOptionsAngular;
			}
			set
			{
				// A null value makes SetGridAngular create default grid options, so the getter
				// never returns null after this.
				SetGridAngular(value);

				m_bRedrawGrid = true;

                NotifyChange(this, this, 0u, "");
			}
		} //angular axis grid options

		[Description("Anti-aliased axis.")]
		[DefaultValue(true)]
		public bool AntiAliasing
		{
			get
			{
				return m_bAntialiasing;
			}
			set
			{
				m_bAntialiasing = value;
                NotifyChange(this, this, 0u, "");
			}
		} //AntiAliasing

		[DefaultValue(true)]
		[Description("Defines if axis is visible or not.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //Visible

		[DefaultValue(true)]
		[Description("Automatically format labels.")]
		public bool AutoFormatLabels
		{
			get
			{
				return m_bAutoFormatLabels;
			}
			set
			{
				m_bAutoFormatLabels = value;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //AutoFormatLabels

		[Description("Axis title.")]
		public RoundAxisTitle Title
		{
			get
			{
				return m_title;
			}
			set
			{
				SetTitle(value);
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //Title

		[Description("Axis units.")]
		public RoundAxisTitle Units
		{
			get
			{
				return m_units;
			}
			set
			{
				SetUnits(value);

                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //Units

		[DefaultValue(4)]
		[Description("Thickness of the axis line.")]
		public int AxisThickness
		{
			get
			{
				return m_iAxisThickness;
			}
			set
			{
				// Values below 1 become 1, e.g. 0 or -3 gives a thickness of 1.
				if (value < 1)
					value = 1;

				if (SetAxisThickness(value))
				{
                    NotifyChange(this, this, 0u, "");
				}
			}
		} //AxisThickness

		[DefaultValue(labelTicksDistanceBase)]
		[Description("Gap between labels and ticks in pixels.")]
		public float LabelTicksGap
		{
			get
			{
				return m_fLabelTickGap;
			}
			set
			{
				// Negative gaps become 0.
				if (value >= 0.0f)
					m_fLabelTickGap = value;
				else
					m_fLabelTickGap = 0.0f;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //LabelTicksGap

		[DefaultValue(true)]
		[Description("Angular label visible.")]
		public bool AngularLabelsVisible
		{
			get
			{
				return m_bAngularLabelsVisible;
			}
			set
			{
				m_bAngularLabelsVisible = value;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //AngularLabelsVisible

		[DefaultValue(true)]
		[Description("Enable axis min and max values adjustment by mouse.")]
		public bool MouseScaling
		{
			get
			{
				return m_bAllowMouseScaling;
			}
			set
			{
				m_bAllowMouseScaling = value;
                NotifyChange(this, this, 0u, "");
			}
		} //MouseScaling

		[Description("Scale nib appearance.")]
		public AxisDragNib ScaleNibs
		{
			get
			{
				return m_scaleNib;
			}
			set
			{
				SetScaleNib(value);
                NotifyChange(this, this, 0u, "");
			}
		} //ScaleNibs

		[DefaultValue(true)]
		[Description("Angular axis circle visible.")]
		public bool AngularAxisCircleVisible
		{
			get
			{
				return m_bAngularAxisCircleVisible;
			}
			set
			{
				m_bAngularAxisCircleVisible = value;
                NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //AngularAxisCircleVisible

		[Description("Labels font.")]
		public Font LabelsFont
		{
			get
			{
				return m_labelsFont;
			}
			set
			{
				// The axis owns its font: the old one is disposed when replaced, so a font passed
				// in here will itself be disposed when replaced later or when the axis is
				// disposed.
				if (m_labelsFont != null && m_labelsFont != value)
					m_labelsFont.Dispose();

				m_labelsFont = value;
				// Null falls back to the default labels font.
				if (m_labelsFont == null)
					CreateLabelsFont();

				// The label height is measured right away only once the axis has an owner and the
				// chart has a text measurer; otherwise the previous height stays.
				if (Owner != null && Chart.m_measureText != null)
					m_iLabelsHeightInPixels = Chart.m_measureText("W", m_labelsFont).Height;

				NotifyChange(this, this, InvalidateAxesFlag, "");
			}
		} //LabelsFont

		[Description("Defines if the grid should be drawn behind or top of series information and axes.")]
		public GridVisibilityOrder GridVisibilityOrder
		{
			get
			{
				return m_gridVisibilityOrder;
			}
			set
			{
				// Not serialized; OnDeserialized puts the default back.
				m_gridVisibilityOrder = value;
				NotifyChange(this, this, 0u, null);
			}
		} //GridVisibilityOrder

        #region backing field
        [NonSerialized]
        protected Arction.RenderingDefinitions.PointFloat m_drawCenter;
        #endregion

        internal Arction.RenderingDefinitions.PointFloat DrawCenter
        {
            get
            {
                return m_drawCenter;
            }

            set
            {
                // Only the line and circle depend on the centre here; the grid flag is left as it
                // is.
                if (value != m_drawCenter)
                {
                    m_drawCenter = value;
                    m_bRedrawLine = true;
                    m_bRedrawCircle = true;
                }
            }
        }

        /// <summary>
        /// forceRedraw rebuilds even when the circle is hidden. Otherwise the circle is rebuilt
        /// when it is visible and its flag is set, its draw data is missing, or the view's zoom
        /// scale is dirty.
        /// </summary>
        internal void RedrawCircle(bool forceRedraw = false)
        {
            bool scaleWasDirty = true;
            // Without a view the scale is taken as dirty, so a visible circle is always rebuilt.
            if (m_ViewBase != null)
                scaleWasDirty = m_ViewBase.m_bZoomScaleDirty;

            bool DoIt = (m_bAngularAxisCircleVisible && (m_bRedrawCircle || drawDataCircle == null || scaleWasDirty))
                            || forceRedraw;

            if (DoIt)
            {
                Double dRadius = drawDiameter / 2;
                Arction.RenderingDefinitions.PointFloat[] pointsCirclePart = null;
                RectangleRD executedBoundsDrawRect = new RectangleRD();

                // The radius grows by the axis thickness so the circle lies just outside the drawn
                // diameter, e.g. diameter 400 and thickness 4 give radius 204.
                double radiusIncrease = m_iAxisThickness;

                Chart.m_rd.MakeCircleSectorDrawData(m_drawCenter, 0.0, Math.PI * 2, 0.0, 0.0, dRadius + radiusIncrease,
                        m_axisColor, m_axisColor, m_iAxisThickness,
                        ref pointsCirclePart, ref executedBoundsDrawRect,
                        ref drawDataCircle);

                m_bRedrawCircle = false;
            } //DoIt
            return;
        } //Redraw Axis circle

		/// <summary>
		/// Interpolated visible starting angle of amplitude axis.
		/// </summary>
		internal double AmplitudeAxisRenderedAngleRad
		{
			get
			{
				return m_dAmplitudeAxisRenderedAngleRad;
			}
			set
			{
				// Setting the same value returns early, so no flag is raised and no event fires.
				if (value == m_dAmplitudeAxisRenderedAngleRad)
					return;

				m_dAmplitudeAxisRenderedAngleRad = value;

				m_bRedrawLine = true;
				m_bRedrawGrid = true;
				FireAmplitudeAxisAngleChangedEvent();
			}
		}

		/// <summary>
		/// Interpolated visible starting angle of angular axis.
		/// </summary>
		internal double AngularAxisRenderedAngleRad
		{
			get
			{
				return m_dAngularAxisRenderedAngleRad;
			}
			set
			{
				// Unlike the amplitude angle, this change makes the circle and grid dirty rather
				// than the line.
				if (value == m_dAngularAxisRenderedAngleRad)
					return;

				m_dAngularAxisRenderedAngleRad = value;

				m_bRedrawCircle = true;
				m_bRedrawGrid = true;
				FireAngularAxisAngleChangedEvent();
			}
		}
		#endregion

		#endregion properties

		#region Backing fields
		internal double m_dAmplitudeAxisRenderedAngleRad;

		internal double m_dAngularAxisRenderedAngleRad;

        protected double m_dOrigVectorLen;
		#endregion

        //Finds if point x, y is over axis or not
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (useDIP)
                MouseItemBase.ConvertDipToPixels(ref x, ref y);

            // The non-short-circuit | runs both tests every time.
            return IsMouseOverAngularAxis(x, y) | IsMouseOverAmplitudeAxis(x, y);
        }

        public override void SetProperCursor()
        {
            // The AxisLine state has no case here, so the cursor is left unchanged; over a nib the
            // cursor changes only while mouse scaling is allowed.
            switch (m_mouseOverAxisState)
            {
                case MouseOverAxisState.Nothing:
                    SetChartCursor(MouseCursors.Default);
                    break;
                case MouseOverAxisState.AxisCircle:
                    SetChartCursor(m_cursorCircDrag);
                    break;
                case MouseOverAxisState.ScaleNibMin:
                case MouseOverAxisState.ScaleNibMax:
                    if (m_bAllowMouseScaling)
                        SetChartCursor(m_cursorNibScaleDrag);
                    break;
            }
        }

        #region helper functions
        /// <summary>
        /// Flips screen Y to point up, rotates counterclockwise, and flips back. Example: pivot
        /// (0,0), point (10,0), angle π/2 gives outX 0 and outY 10, so the point becomes (0,-10).
        /// </summary>
        internal static void RotatePointFloat(PointFloat pPivot, ref PointFloat pPoint, double fAngle)
        {
            float dx = pPoint.X - pPivot.X;
            float dy = pPivot.Y - pPoint.Y;

            float outX = (float)(dx * Math.Cos(fAngle) - dy * Math.Sin(fAngle));
            float outY = (float)(dx * Math.Sin(fAngle) + dy * Math.Cos(fAngle));

            pPoint.X = pPivot.X + outX;
            pPoint.Y = pPivot.Y - outY;
            return;
        }

		#endregion helper functions

		#region drawing

        /// <summary>
        /// Event to format angle as a custom string.
        /// </summary>
        [Description("Event to format angle as a custom string.")]
        public event SupplyCustomAngleStringEventHandler SupplyCustomAngleString;

		#region AngleToString
        protected void AngleToString(SupplyCustomAngleStringEventArgs args)
		{
            // With no subscriber the args come back unchanged, so the default label text and angle
            // stay.
            if (SupplyCustomAngleString != null)
                SupplyCustomAngleString(this, args);
        } //AngleToString
		#endregion

        /// <summary>
        /// Remakes the tick lines, grid lines and label items in one pass, using the view's
        /// GraphArea and MaxDiameter, the labels font and the current start angle; it returns early
        /// without a valid view.
        /// </summary>
        protected void RebuildAngularGrid()
        {
            if (CheckIfInvalidRefAndComplain(m_ViewBase))
                return;

            TickSettings ticks = GetTickSettings();

            // Old draw data is freed before new data is made; if a later step throws, both stay
            // null and must be rebuilt.
            ExtensionsClass.SafeDispose(GridAxisLineDrawItem as DrawData);
            GridAxisLineDrawItem = null;
            ExtensionsClass.SafeDispose(drawDataLine);
            drawDataLine = null;

            double diameter = drawDiameter;
            double tickRadius = diameter / 2.0;
            int tickLength = ticks.TickLength;
            // Half the spare space between the view's largest diameter and the drawn one.
            // KeepLabelsInside deflates the graph area by this amount.
            float edgeMargin = (float)(((m_ViewBase != null ? m_ViewBase.MaxDiameter : 0.0) - drawDiameter) / 2.0);
            double labelSlots = 1.0;
            Font font = m_labelsFont;

            m_rectTextMeasured = (RectangleF)Chart.m_measureText(MathRoutines.RadiansAsDegreesString(2.0 * Math.PI), font);

            if (m_tickMarkLocation == RoundGridTickmarkLocation.Inside)
            {
                m_iDrawRadiusOuterDragArea = (int)tickRadius;
                m_iDrawRadiusInnerDragArea = (int)(tickRadius - m_iAxisThickness - tickLength - m_labelsFont.Height);
                // labelSlots is how many widths of the full turn's degree label ("360", as wide as
                // any label) fit around the circle at this radius. The label step is 2π divided by
                // this number.
                labelSlots = m_iDrawRadiusInnerDragArea * 2f * Math.PI / m_rectTextMeasured.Width;
            }
            else if (m_tickMarkLocation == RoundGridTickmarkLocation.Outside)
            {
                // With Outside ticks, a visible circle pushes the ticks out by its thickness,
                // matching RedrawCircle's radius.
                if (m_bAngularAxisCircleVisible)
                    tickRadius += m_iAxisThickness;

                m_iDrawRadiusInnerDragArea = (int)tickRadius;
                m_iDrawRadiusOuterDragArea = (int)(tickRadius + m_iAxisThickness + tickLength + m_labelsFont.Height);
                labelSlots = m_iDrawRadiusOuterDragArea * 2f * Math.PI / m_rectTextMeasured.Width;
            }

            // Example: outer drag radius 200 and label width 30 give labelSlots ≈ 41.9, so the
            // step is ≈ 0.15 rad.
            double step = 2.0 * Math.PI / labelSlots;
            int labelsPerStep = 4;
            double stepDegrees;

            // The auto step spans four label widths and is rounded up to the ladder 2, 5, 10, 30,
            // 60, 90, 120, 180. Example: 0.15 rad × 4 ≈ 34.4° truncates to 34, which becomes 60,
            // so there are 6 divisions.
            if (m_bAngularAxisAutoDivSpacing)
            {
                stepDegrees = (int)MathRoutines.RadiansAsDegrees(step * labelsPerStep) % 360;

                if (stepDegrees <= 2.0)
                    stepDegrees = 2.0;
                else if (stepDegrees <= 5.0)
                    stepDegrees = 5.0;
                else if (stepDegrees <= 10.0)
                    stepDegrees = 10.0;
                else if (stepDegrees <= 30.0)
                    stepDegrees = 30.0;
                else if (stepDegrees <= 60.0)
                    stepDegrees = 60.0;
                else if (stepDegrees <= 90.0)
                    stepDegrees = 90.0;
                else if (stepDegrees <= 120.0)
                    stepDegrees = 120.0;
                else
                    stepDegrees = 180.0;
            }
            else
            {
                // Manual spacing: the minimum spans two label widths, e.g. ≈ 17°. With 8
                // divisions, 360 / 8 = 45 exceeds it, so 45° is used; more divisions than fit are
                // widened to the minimum.
                labelsPerStep = 2;
                int minStepDegrees = (int)MathRoutines.RadiansAsDegrees(step * labelsPerStep) % 360;
                double divStepDegrees = 360.0 / m_iAngularAxisMajorDivCount;

                if (divStepDegrees > minStepDegrees)
                    stepDegrees = divStepDegrees;
                else
                    stepDegrees = minStepDegrees;
            }

            step = MathRoutines.DegreesAsRadians(stepDegrees);

            // Rounded, so a step that does not divide 360 evenly still gives a whole count. The
            // floor of 1 keeps the arrays non-empty.
            int divCount = (int)Math.Round(2.0 * Math.PI / step);
            if (divCount < 1)
                divCount = 1;

            Arction.RenderingDefinitions.PointFloat[] tickPoints = null;
            if (ticks.TicksVisible)
                tickPoints = new Arction.RenderingDefinitions.PointFloat[divCount * 2];

            // Two points per division: index 2·div is the inner grid end and 2·div+1 the tick
            // start. The tick array pairs the tick start with the tick's outer end.
            Arction.RenderingDefinitions.PointFloat[] gridPoints = new Arction.RenderingDefinitions.PointFloat[divCount * 2];

            double startAngle = m_dAngularAxisRenderedAngleRad;
            double angle = startAngle;

            // The sign is flipped after divCount is computed, so the count is the same either way.
            if (m_bReversed)
                step = -step;

            double tickOuterRadius = tickRadius;

            // Items from the last build are freed before the list is replaced.
            if (labelDrawItems != null)
                ExtensionsClass.FreeContentAndClear<BatchTextDrawItem>(labelDrawItems);
            labelDrawItems = new List<BatchTextDrawItem>();

            double alignmentShift = 0.0;
            // tickLength / 2 is integer division: a length of 5 gives a shift of 2 for Far and -2
            // for Near.
            switch (ticks.TickAlignment)
            {
                case Alignment.Near:
                    alignmentShift = -tickLength / 2;
                    break;
                case Alignment.Far:
                    alignmentShift = tickLength / 2;
                    break;
                case Alignment.Center:
                    alignmentShift = 0.0;
                    break;
            }

            double direction = 0.0;
            if (m_tickMarkLocation == RoundGridTickmarkLocation.Outside)
            {
                tickRadius += alignmentShift;
                tickOuterRadius += tickLength + alignmentShift;
                direction = 1.0;
            }
            else if (m_tickMarkLocation == RoundGridTickmarkLocation.Inside)
            {
                tickRadius -= alignmentShift;
                tickOuterRadius -= tickLength + alignmentShift;
                direction = -1.0;
            }

            // Labels sit beyond the tick ends by half the font height plus the gap, inward when
            // direction is -1. The font height is halved in integers, e.g. 13 / 2 = 6.
            double labelRadius = tickOuterRadius + (m_labelsFont.Height / 2 + m_fLabelTickGap) * direction;
            double gridInnerRadius = diameter * ticks.GridInnerRadiusFactor;

            if (ticks.TicksVisible || (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible))
            {
                RectangleF viewArea = m_ViewBase.GraphArea;
                bool labelFits = true;

                for (int div = 0; div < divCount; div++)
                {
                    Arction.RenderingDefinitions.PointFloat labelPosition = new Arction.RenderingDefinitions.PointFloat();
                    float cos = (float)Math.Cos(angle);
                    float sin = (float)Math.Sin(angle);

                    Arction.RenderingDefinitions.PointFloat tickStart = new Arction.RenderingDefinitions.PointFloat(
                        (float)(m_drawCenter.X + tickRadius * cos),
                        (float)(m_drawCenter.Y - tickRadius * sin));

                    if (ticks.TicksVisible)
                        tickPoints[div * 2] = tickStart;

                    // Each grid line runs from gridInnerRadius out to where the tick starts.
                    gridPoints[div * 2 + 1] = tickStart;
                    gridPoints[div * 2] = new Arction.RenderingDefinitions.PointFloat(
                        (float)(m_drawCenter.X + gridInnerRadius * cos),
                        (float)(m_drawCenter.Y - gridInnerRadius * sin));

                    if (ticks.TicksVisible)
                    {
                        tickPoints[div * 2 + 1] = new Arction.RenderingDefinitions.PointFloat(
                            (float)(m_drawCenter.X + tickOuterRadius * cos),
                            (float)(m_drawCenter.Y - tickOuterRadius * sin));
                    }

                    if (m_bAngularLabelsVisible)
                    {
                        // The label shows the distance from the start angle, kept positive when
                        // the step is negative. Example: a 60° step at the third division (div 2)
                        // shows 120.
                        double labelValue = Math.Abs(startAngle - angle);
                        string labelText = "";

                        if (m_angularUnitDisplay == AngularUnits.Degrees)
                            labelText = MathRoutines.RadiansAsDegreesString(labelValue);
                        else if (m_angularUnitDisplay == AngularUnits.Gradians)
                            labelText = MathRoutines.RadiansAsGradsString(labelValue);
                        else if (m_angularUnitDisplay == AngularUnits.Radians)
                            labelText = MathRoutines.RadiansAsString(labelValue);

                        // Turns the radial direction into a text angle and flips labels that would
                        // read upside down. Example: angle 0° gives 270; angle 200° gives 470 %
                        // 360 = 110, which lies in (90,270), so it becomes 290.
                        double labelAngle = (270.0 + Extensions.Extensions.RadToDeg(angle)) % 360.0;
                        if (labelAngle > 90.0 && labelAngle < 270.0)
                        {
                            labelAngle += 180.0;
                            labelAngle %= 360.0;
                        }

                        bool customLabelAngle = false;
                        if (!m_bAutoFormatLabels)
                        {
                            // The event is raised only when auto formatting is off; a handler may
                            // change the text and, with a non-NaN value, the label angle.
                            SupplyCustomAngleStringEventArgs args = new SupplyCustomAngleStringEventArgs();
                            args.Angle = labelValue;
                            args.AngleAsString = labelText;
                            args.LabelAngle = labelAngle;
                            AngleToString(args);

                            labelText = args.AngleAsString;
                            // A custom angle counts only when it differs from the computed one;
                            // NaN keeps the computed angle.
                            customLabelAngle = !double.IsNaN(args.LabelAngle) && labelAngle != args.LabelAngle;
                            if (customLabelAngle)
                                labelAngle = args.LabelAngle;
                        }

                        RectangleF textRect = (RectangleF)Chart.m_measureText(labelText, font);
                        Arction.RenderingDefinitions.SizeFloat textSize = (Arction.RenderingDefinitions.SizeFloat)textRect.Size;
                        RectangleF rotatedBounds = Chart.m_rd.CalcRotatedRectBoundsRect(textSize, labelAngle,
                            new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), labelPosition);

                        labelFits = true;
                        double radius = labelRadius;

                        // A rotated label can reach further along the radius, so half its
                        // diagonal, projected by the cosine of its angle against the radius,
                        // replaces half the font height in the distance from the ticks.
                        if (customLabelAngle)
                        {
                            Arction.RenderingDefinitions.PointFloat textDiagonal = ExtensionsClass.SizeAsVector(textRect);
                            double halfDiagonal = textDiagonal.Length() / 2.0;
                            double relativeAngle = angle % Math.PI - Math.Abs(Extensions.Extensions.DegToRad(labelAngle)) - textDiagonal.Angle;
                            double radialExtent = halfDiagonal * Math.Abs(Math.Cos(relativeAngle));
                            radius = tickOuterRadius + (radialExtent + m_fLabelTickGap) * direction;
                        }

                        labelPosition.X = (int)(m_drawCenter.X + radius * cos);
                        labelPosition.Y = (int)(m_drawCenter.Y - radius * sin);

                        // If the rotated bounds leave the deflated view area, the label is pulled
                        // along its ray from the centre onto the area's edge, shrunk by half the
                        // label size. It is dropped when that puts it within gridInnerRadius of
                        // the centre.
                        if (ticks.KeepLabelsInside)
                        {
                            RectangleF allowedArea = ExtensionsClass.Deflate(viewArea, edgeMargin);
                            if (!allowedArea.Contains(rotatedBounds))
                            {
                                allowedArea = new RectangleF(allowedArea.X + rotatedBounds.Width / 2f, allowedArea.Y + rotatedBounds.Height / 2f,
                                    allowedArea.Width - rotatedBounds.Width, allowedArea.Height - rotatedBounds.Height);

                                if (!allowedArea.Contains((PointF)labelPosition))
                                {
                                    labelPosition = ExtensionsClass.NearestPoint(
                                        ExtensionsClass.IntersectRayWithRect(allowedArea, m_drawCenter, labelPosition), labelPosition);
                                    labelFits = labelPosition.DistanceCbSquareTo(m_drawCenter) > Math.Pow(gridInnerRadius, 2.0);
                                }
                            }
                        }

                        // The label colour is read from the angular grid options without a null
                        // check, even when the grid is hidden.
                        Color labelColor = m_gridOptionsAngular.m_colLabelColor;
                        if (labelFits)
                        {
                            BatchTextDrawItem item = new BatchTextDrawItem(this, null, labelText, labelPosition, font, labelColor,
                                (Arction.RenderingDefinitions.Alignment)2, (Arction.RenderingDefinitions.Alignment)2, labelAngle, ref textRect);
                            labelDrawItems.Add(item);
                        }
                    }

                    angle += step;
                }
            }

            // MakeLineDrawData may return a non-DrawData object here; that is rejected with an
            // ArgumentException.
            if (ticks.TicksVisible)
            {
                object lineData = Chart.m_rd.MakeLineDrawData(tickPoints, true, ticks.TickLineWidth,
                    unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1, 0,
                    ticks.TickColor, (Arction.RenderingDefinitions.LineJointMitering)1, true, false);

                DrawData tickDrawData = lineData as DrawData;
                if (tickDrawData == null && lineData != null)
                    throw new ArgumentException("");

                drawDataLine = tickDrawData;
            }

            // Grid lines are built only for visible grid options; GridAxisLineDrawItem otherwise
            // stays null from the reset above.
            if (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible)
            {
                GridAxisLineDrawItem = Chart.m_rd.MakeLineDrawData(gridPoints, true, m_gridOptionsAngular.m_fLineWidth,
                    m_gridOptionsAngular.m_enumPattern, m_gridOptionsAngular.m_iPatternScale, 0,
                    m_gridOptionsAngular.m_color.ToArgb(), (Arction.RenderingDefinitions.LineJointMitering)1, true, false);
            }

            // Only the grid flag is cleared; line and circle flags are handled by their own
            // rebuilds.
            m_bRedrawGrid = false;
        } //RebuildAngularGrid()
		#endregion drawing

        #region member functions

        /// <summary>
        /// Create labels font for a single axis of current type.
        /// </summary>
        protected abstract void CreateLabelsFont();

        /// <summary>
        /// Goes through the virtual DIC, so a subclass override of DIC or CalcTitleScreenPosition
        /// decides the result.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat GetTitleLocation(BorderedFilledTitle title)
        {
            return DIC(title);
        }

        public abstract PointFloat ValueToCoord(IPointRound value, bool useDIP = true);

        /// <summary>
        /// Copies the fields of EIC's result into a TickSettings value, once for each grid rebuild
        /// or tick-length query.
        /// </summary>
        internal TickSettings GetTickSettings()
        {
            KL ticks = EIC();
            return new TickSettings
            {
                TicksVisible = ticks.A,
                TickLineWidth = ticks.C,
                TickColor = ticks.F,
                TickLength = ticks.H,
                GridInnerRadiusFactor = ticks.I,
                KeepLabelsInside = ticks.J,
                TickAlignment = ticks.K,
            };
        }

        #region CreateAxisTitle
        /// <summary>
        /// The title starts with empty text at angle 0, halfway out along the radius and aligned to
        /// the bottom.
        /// </summary>
        private void CreateAxisTitle()
        {
            if (m_title != null)
                m_title.Dispose();

            m_title = new RoundAxisTitle(this, TitleKind.AxisTitle);
            m_title.m_strTitleText = "";
            m_title.m_dAngle = 0.0;
            m_title.m_color = DefaultColors.AxisTitle;
            // A shadow colour halfway between the title colour and semi-transparent black is
            // stored, though the shadow starts switched off.
            m_title.m_shadow.m_color = ExtensionsClass.CalculateGradient(m_title.m_color, Color.FromArgb(200, 0, 0, 0), 50.0);
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_iRadialOffsetPercentage = 50;
            m_title.m_enumVertAlign = AlignmentVertical.Bottom;
        } //CreateAxisTitle()
        #endregion

        #region CreateUnits
        private void CreateUnits()
        {
            if (m_units != null)
                m_units.Dispose();

            m_units = new RoundAxisTitle(this, TitleKind.AxisUnits);
            // Matches the Degrees default of AngularUnitDisplay, whose setter rewrites this text.
            m_units.m_strTitleText = "Angle, degrees";
            m_units.m_dAngle = 90.0;
            m_units.m_color = DefaultColors.PolarAxisUnits;
            m_units.m_shadow.m_style = TextShadowStyle.Off;
            m_units.m_iRadialOffsetPercentage = 100;
            m_units.m_iRadialOffsetPixels = 25;
            m_units.m_enumVertAlign = AlignmentVertical.Center;
        } //CreateUnits()
        #endregion

        protected virtual void CreateGridOptionsAngular()
		{
            if (m_gridOptionsAngular != null)
                m_gridOptionsAngular.Dispose();

            m_gridOptionsAngular = new GridOptionsAngular(this);

            // Grid lines take the major tick colour at a third of its alpha, e.g. 255 / 3 = 85.
            Color gridColor = System.Drawing.Color.FromArgb((DefaultColors.AxisMajorDivTick.A / 3), DefaultColors.AxisMajorDivTick.R, DefaultColors.AxisMajorDivTick.G, DefaultColors.AxisMajorDivTick.B);
            m_gridOptionsAngular.m_color = gridColor;
            m_gridOptionsAngular.m_enumPattern = LinePattern.Solid;
		} //CreateGridOptionsAngular()

		#region Create Scale nib
        /// <summary>
        /// The default nib is 8 by 4; the size object the nib was created with is disposed before
        /// being replaced.
        /// </summary>
        private void CreateScaleNib()
		{
			if (m_scaleNib != null)
				m_scaleNib.Dispose();
			m_scaleNib = new AxisDragNib(this);
			if (this.m_scaleNib.m_size != null)
				this.m_scaleNib.m_size.Dispose();
			this.m_scaleNib.m_size = new SizeFloatXY(m_scaleNib,8.0f,4.0f);
		} //CreateScaleNib ()
		#endregion

        #region SetGridAngular
        /// <summary>
        /// The old grid options are disposed only when a different object replaces them, so
        /// assigning the same instance keeps it alive.
        /// </summary>
        private void SetGridAngular(GridOptionsAngular newValue)
		{
			if (this.m_gridOptionsAngular != null && this.m_gridOptionsAngular != newValue)
				this.m_gridOptionsAngular.Dispose();

			if (newValue == null)
			{
				CreateGridOptionsAngular ();
				return;
			}

            this.m_gridOptionsAngular = newValue;

			if (this.m_gridOptionsAngular != null)
                this.m_gridOptionsAngular.SetParent(this);

        } //SetGridAngular()
        #endregion

        #region SetTitle
        /// <summary>
        /// Unlike the grid options and the nib, a null title is stored as null and not replaced by
        /// a default.
        /// </summary>
        private void SetTitle(RoundAxisTitle newValue)
		{
			if (this.m_title != null && this.m_title != newValue)
				this.m_title.Dispose();
			this.m_title = newValue;
			if (this.m_title != null)
				this.m_title.SetParent(this);
		} //SetTitle()
		#endregion

        #region SetUnits
        private void SetUnits(RoundAxisTitle newValue)
		{
			if (this.m_units != null && this.m_units != newValue)
				this.m_units.Dispose();
			this.m_units = newValue;
			if (this.m_units != null)
				this.m_units.SetParent(this);
		} //SetUnits()
		#endregion

        #region SetMarginOuter
        /// <summary>
        /// Same value: returns false and nothing is marked. Otherwise the line and circle are
        /// marked dirty and the view lays out again.
        /// </summary>
        private bool SetMarginOuter(int newValue)
		{
			if (this.m_iMarginOuter == newValue)
				return false;
			this.m_iMarginOuter = newValue;

            m_bRedrawLine = true;
            m_bRedrawCircle = true;

			if (m_ViewBase != null)
				m_ViewBase.OnLayoutChanged();

			return true;
		} // SetMarginOuter()
		#endregion

        #region SetScaleNib
        /// <summary>
        /// A null nib is replaced by a new default one.
        /// </summary>
        private void SetScaleNib (AxisDragNib newValue)
		{
			if (this.m_scaleNib != null && this.m_scaleNib != newValue)
				this.m_scaleNib.Dispose();
			this.m_scaleNib = newValue;
			if (this.m_scaleNib != null)
				this.m_scaleNib.SetParent(this);
			else
				CreateScaleNib();
		} //SetScaleNib()
		#endregion

        #region SetTickMarkLocation
        /// <summary>
        /// A new location changes how far ticks and labels reach, so the view lays out again and
        /// the circle is marked dirty.
        /// </summary>
        private bool SetTickMarkLocation (RoundGridTickmarkLocation valueNew)
		{
			if (m_tickMarkLocation != valueNew)
			{
				m_tickMarkLocation = valueNew;
				if (m_ViewBase != null)
					m_ViewBase.OnLayoutChanged();
                m_bRedrawCircle = true;
				return true;
			}
			return false;
		} //SetTickMarkLocation
        #endregion

        #region SetAxisThickness
        /// <summary>
        /// Same value: returns false. Otherwise the circle is marked dirty and the view lays out
        /// again; the setter has already clamped the value to at least 1.
        /// </summary>
        private bool SetAxisThickness (int newValue)
		{
			if (this.m_iAxisThickness == newValue)
				return false;

			this.m_iAxisThickness = newValue;
			if (m_ViewBase != null)
				m_ViewBase.OnLayoutChanged();

            m_bRedrawCircle = true;

			return true;
		} //SetAxisThickness()
		#endregion

        #region divisions
        /// <summary>
        /// Angular axis major grid auto div spacing.
        /// </summary>
        [DefaultValue(true)]
        [Description("Angular axis major grid auto div spacing.")]
        public bool AngularAxisAutoDivSpacing
        {
            get
            {
                return m_bAngularAxisAutoDivSpacing;
            }

            set
            {
                m_bAngularAxisAutoDivSpacing = value;
                NotifyChange(this, this, InvalidateAxesFlag, null);
            }
        } //AngularAxisAutoDivSpacing

        /// <summary>
        /// Angular axis major grid division count.
        /// </summary>
        [DefaultValue(8)]
        [Description("Angular axis major grid division count.")]
        public int AngularAxisMajorDivCount
        {
            get
            {
                return m_iAngularAxisMajorDivCount;
            }

            set
            {
                // At least 2, so RebuildAngularGrid's 360 / count step is at most 180°.
                if (value < 2)
                    m_iAngularAxisMajorDivCount = 2;
                else
                    m_iAngularAxisMajorDivCount = value;

                NotifyChange(this, this, InvalidateAxesFlag, null);
            }
        } //AngularAxisMajorDivCount
        #endregion

        /// <summary>
        /// Amplitude axis rendered angle.
        /// </summary>
        [Browsable(false)]
        [Description("Amplitude axis rendered angle.")]
        public double AmplitudeAxisRenderedAngle
        {
            // The stored radians are reported in degrees; the same value is sent with
            // AmplitudeAxisAngleChanged.
            get { return Extensions.Extensions.RadToDeg(m_dAmplitudeAxisRenderedAngleRad); }
        }

        /// <summary>
        /// Angular axis rendered angle.
        /// </summary>
        [Browsable(false)]
        [Description("Angular axis rendered angle.")]
        public double AngularAxisRenderedAngle
        {
            get { return Extensions.Extensions.RadToDeg(m_dAngularAxisRenderedAngleRad); }
        }

        #region events

        public delegate void AngleChangedEventHandler(object sender, AngleChangedEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the SupplyCustomAngleString event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SupplyCustomAngleString event.")]
        public delegate void SupplyCustomAngleStringEventHandler(object sender, SupplyCustomAngleStringEventArgs e);

        public event AngleChangedEventHandler AmplitudeAxisAngleChanged;

        public event AngleChangedEventHandler AngularAxisAngleChanged;
        #endregion

		/// <summary>
		/// Measures with the current labels font and needs the chart's text measurer.
		/// </summary>
		internal void UpdateLabelsHeight()
		{
			m_iLabelsHeightInPixels = Chart.m_measureText("", m_labelsFont).Height;
		}

		#region FireAmplitudeAxisAngleChanged
		/// <summary>
		/// Raised by the AmplitudeAxisRenderedAngleRad setter only when the value actually changes.
		/// </summary>
		internal void FireAmplitudeAxisAngleChangedEvent()
		{
			if (AmplitudeAxisAngleChanged != null)
				AmplitudeAxisAngleChanged(this, new AngleChangedEventArgs() { Angle = this.AmplitudeAxisRenderedAngle, Axis = this });
		} //FireAmplitudeAxisAngleChanged()
		#endregion

		#region FireAngularAxisAngleChanged
		internal void FireAngularAxisAngleChangedEvent()
		{
            if (AngularAxisAngleChanged != null)
                AngularAxisAngleChanged(this, new AngleChangedEventArgs() { Angle = this.AngularAxisRenderedAngle, Axis = this });
		} //FireAngularAxisAngleChanged()
		#endregion

        /// <summary>
        /// Determines if mouse is over a scale nib.
        /// </summary>
        internal bool IsMouseOverScaleNib(RectangleF rect, MouseEventArgs e)
        {
            // Both the nib's location and the mouse are turned back by the nib angle, so an
            // axis-aligned box around the location can be tested; the location is taken as the box
            // centre.
            Arction.RenderingDefinitions.PointFloat p1 = new Arction.RenderingDefinitions.PointFloat(rect.Location.X, rect.Location.Y);
            RotatePointFloat(m_drawCenter, ref p1, -m_dAngleScaleNib);

            // The mouse position comes from the fields that ProcessMouse updates, not from e, so
            // ProcessMouse must see the event first.
            float x = this.m_iMouseX;
            float y = this.m_iMouseY;
            Arction.RenderingDefinitions.PointFloat p2 = new Arction.RenderingDefinitions.PointFloat(x, y);
            RotatePointFloat(m_drawCenter, ref p2, -m_dAngleScaleNib);

            x = p2.X; y = p2.Y;

            float width2 = rect.Width / 2.0f;
            float height2 = rect.Height / 2.0f;
            return (p1.X - width2 <= x && x <= p1.X + width2 && p1.Y - height2 <= y && y <= p1.Y + height2);
        } //IsMouseOverScaleNib

        /// <summary>
        /// Same test as the scale nib, using the axis line rectangle turned back by the amplitude
        /// axis angle.
        /// </summary>
        internal bool IsMouseOverAmplitudeAxis(int coordX, int coordY)
        {
            Arction.RenderingDefinitions.PointFloat p1 = new Arction.RenderingDefinitions.PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
            RotatePointFloat(m_drawCenter, ref p1, -m_dAmplitudeAxisRenderedAngleRad);

            float x = coordX;
            float y = coordY;
            Arction.RenderingDefinitions.PointFloat p2 = new Arction.RenderingDefinitions.PointFloat(x, y);
            RotatePointFloat(m_drawCenter, ref p2, -m_dAmplitudeAxisRenderedAngleRad);

            x = p2.X; y = p2.Y;

            float width2 = m_rectAxisLine.Width / 2.0f;
            float height2 = m_rectAxisLine.Height / 2.0f;
            return (p1.X - width2 <= x && x <= p1.X + width2 && p1.Y - height2 <= y && y <= p1.Y + height2);
        } //IsMouseOverAmplitudeAxis

        /// <summary>
        /// Determines if mouse is over angular axis.
        /// </summary>
        /// <param name="coordX"></param>
        /// <param name="coordY"></param>
        /// <returns></returns>
		internal bool IsMouseOverAngularAxis(int coordX, int coordY)
		{
			// Screen Y is flipped, though only the distance matters. The point counts when its
			// distance from the centre lies within the drag ring; with both radii 0, only the
			// centre itself matches.
			double dX = coordX - m_drawCenter.X;
			double dY = m_drawCenter.Y - coordY;
			double dDist = Math.Sqrt(dX * dX + dY * dY);
			return (m_iDrawRadiusInnerDragArea <= dDist && dDist <= m_iDrawRadiusOuterDragArea);
		} //IsMouseOverAngularAxis

		#region ExtraMarginOnEdges
		/// <summary>
		/// Takes the space around the ring out of a size. Example: offset 500, margin 5 and
		/// thickness 4 give 482; Outside ticks with text height 13 and FIC 0 give 456; a hidden
		/// circle adds 4 back, giving 460.
		/// </summary>
		internal double ExtraMarginOnEdges(double offset)
		{
			offset -= (m_iMarginOuter + m_iAxisThickness) * 2.0f;

			if (Chart == null)
				return offset;

			// A 0 height means nothing has been measured yet; "W" is measured when font, rendering
			// engine and measurer all exist, otherwise the empty rectangle is kept.
			if (this.m_rectTextMeasured.Height == 0)
			{
				if (m_labelsFont != null && Chart.m_rd != null && Chart.m_measureText != null)
				{
					this.m_rectTextMeasured = (RectangleF) Chart.m_measureText("W", m_labelsFont);
				}
				else
				{
					this.m_rectTextMeasured = new RectangleF();
				}
			}

			// Applied only for Outside ticks, since Inside ticks and labels fit within the
			// diameter.
			if (this.m_tickMarkLocation == RoundGridTickmarkLocation.Outside)
			{
				//Margin for 2 - one for ticks, one for labels
				offset -= (m_rectTextMeasured.Height + FIC()) * 2.0f;
			}

			if (!this.m_bAngularAxisCircleVisible)
				offset += m_iAxisThickness;

			return offset;
		} //ExtraMarginOnEdges()
		#endregion
		#endregion member functions

		#region FIC
		/// <summary>
		/// Extra outside length used by ExtraMarginOnEdges and YJE; the base returns 0.
		/// </summary>
		internal virtual int FIC()
		{
			return 0;
		}

		#endregion

        #region NotifyChange
        /// <summary>A part's change report (its ChartNode.WEC) goes through NotifyChange, which passes it on as
        /// coming from the axis.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            NotifyChange(sender, item, flags, name);
        }

        /// <summary>
        /// The owner argument is not forwarded: the base always receives this axis as the owner.
        /// </summary>
        internal override void NotifyChange(object owner, object sender, uint invalidationFlags, string strMemberName)
		{
			if (sender is AxisTickStyle)
                invalidationFlags |= AutoTicksFlag;

			// Changed grid options invalidate the grid lines at once, so the next rebuild makes
			// them with the new style.
			if (sender == m_gridOptionsAngular)
			{
				m_bRedrawGrid = true;
				if (GridAxisLineDrawItem != null)
					(GridAxisLineDrawItem as DrawData).Dispose();
				GridAxisLineDrawItem = null;
			}

			base.NotifyChange(this, sender, invalidationFlags, strMemberName);
		}//NotifyChange
		#endregion

		internal enum MouseOverAxisState
		{
			Nothing = 0,
			AxisLine = 1,
			AxisCircle = 2,
			ScaleNibMin = 3,
			ScaleNibMax = 4,
		}

		internal enum MouseOverTitleState
		{
			Nothing = 0,
			Title = 1,
			Units = 2,
			TitleDrag = 3,
			UnitsDrag = 4,
		}

		/// <summary>
		/// Flat copy of tick options for RebuildAngularGrid, filled by GetTickSettings.
		/// </summary>
		internal struct TickSettings
		{
			public bool TicksVisible;
			public float TickLineWidth;
			public int TickColor;
			public int TickLength;
			/// <summary>
			/// Multiplied by the full diameter to give the inner radius of the grid lines.
			/// </summary>
			public float GridInnerRadiusFactor;
			public bool KeepLabelsInside;
			public Alignment TickAlignment;
		}

		#region The axis kinds' hooks under the names of their builds
		// Written for this build from the overrides in AxisPolarBase and AxisSmithBase (files of two builds name
		// the same steps differently): the title position is DIC, which the polar axis gives as
		// CalcTitleScreenPosition; the tick settings are EIC, which the polar axis gives as CoreData.

		/// <summary>The drawn diameter under the names the polar and Smith files use.</summary>
		internal double m_drawDiam
		{
			// Plain access without marking anything dirty; EXB is the setter that does mark.
			get { return drawDiameter; }
			set { drawDiameter = value; }
		}

		internal double EXB
		{
			get { return drawDiameter; }
			// Only a different value marks line, circle and grid dirty.
			set
			{
				if (drawDiameter != value)
				{
					drawDiameter = value;
					m_bRedrawLine = true;
					m_bRedrawCircle = true;
					m_bRedrawGrid = true;
				}
			}
		}

		/// <summary>The chart, as the polar axis reads it.</summary>
		internal LightningChartUltimate m_Chart
		{
			get { return Chart; }
		}

		/// <summary>The axis line and circle must be built again.</summary>
		internal bool XWB
		{
			get { return m_bRedrawLine; }
			// Setting true marks the circle as well; setting false clears only the line flag and
			// leaves the circle flag as it was.
			set
			{
				m_bRedrawLine = value;
				m_bRedrawCircle |= value;
			}
		}

		/// <summary>The grid must be built again.</summary>
		internal bool YWB
		{
			get { return m_bRedrawGrid; }
			set { m_bRedrawGrid = value; }
		}

		/// <summary>Height of the axis labels in pixels, as the view reads it after FJE.</summary>
		internal double MWB
		{
			// The integer pixel height is returned as a double.
			get { return m_iLabelsHeightInPixels; }
		}

		/// <summary>Sets the labels' height in pixels (measured by the view).</summary>
		internal void FJE(double labelHeight)
		{
			// Rounded up so labels are never given less room, e.g. 12.2 becomes 13.
			m_iLabelsHeightInPixels = (int)Math.Ceiling(labelHeight);
		}

		/// <summary>
		/// The axis circle's diameter that fits the available diameter: the ticks and the labels (with their gap)
		/// are kept outside the circle on both sides.
		/// </summary>
		internal double YJE(double availableDiameter)
		{
			// Ticks, gap and (when visible) labels are taken off both sides. Example: available
			// 400, FIC 0, gap 5 and labels 10 give 400 − 30 = 370; the result never goes below 0.
			double outside = FIC() + m_fLabelTickGap + (m_bAngularLabelsVisible ? m_iLabelsHeightInPixels : 0);
			return Math.Max(0.0, availableDiameter - 2.0 * outside);
		}

		internal bool IsMouseOverRect(RectangleF rect, MouseEventArgs e)
		{
			return IsMouseOverScaleNib(rect, e);
		}

		internal bool CKE(RectangleF rect, MouseEventArgs e)
		{
			return IsMouseOverScaleNib(rect, e);
		}

		internal bool DKE(int x, int y)
		{
			return IsMouseOverAmplitudeAxis(x, y);
		}

		internal bool EKE(int x, int y)
		{
			return IsMouseOverAngularAxis(x, y);
		}

		/// <summary>Screen position of an axis title.</summary>
		internal virtual Arction.RenderingDefinitions.PointFloat DIC(BorderedFilledTitle title)
		{
			return CalcTitleScreenPosition(title);
		}

		/// <summary>
		/// The base has no title position and returns NaN; axis kinds override it.
		/// </summary>
		internal virtual Arction.RenderingDefinitions.PointFloat CalcTitleScreenPosition(BorderedFilledTitle title)
		{
			return Arction.RenderingDefinitions.PointFloat.NaN;
		}

		/// <summary>The tick settings of the angular ticks.</summary>
		internal virtual KL EIC()
		{
			// Maps CoreData's fields onto KL; labels are kept inside only when tick marks do not
			// point outward.
			AxisInternalInformation info = CoreData();
			return new KL
			{
				A = info.TickMarkEnabled,
				C = info.WidthInPixels,
				F = info.ColorARGB,
				H = info.TickLengthInPixels,
				I = info.PaddingPixels,
				J = !info.tickMarkOutward,
				K = info.TicksAlignment,
			};
		}

		internal virtual AxisInternalInformation CoreData()
		{
			// Defaults for an axis kind without its own data: 5 px ticks, 1 px wide, Near
			// alignment, pointing outward.
			return new AxisInternalInformation { TickLengthInPixels = 5, WidthInPixels = 1, TicksAlignment = Alignment.Near, tickMarkOutward = true };
		}

		/// <summary>
		/// Goes through GetTickSettings and so through the overridable EIC and CoreData.
		/// </summary>
		internal virtual int CoreCalcCalcTickLength()
		{
			return GetTickSettings().TickLength;
		}

		/// <summary>Rotates a point about a pivot (the name the polar axis calls it by).</summary>
		internal static void RotatePointAroundAnotherPoint(Arction.RenderingDefinitions.PointFloat pivot, ref Arction.RenderingDefinitions.PointFloat point, double angle)
		{
			RotatePointFloat(pivot, ref point, angle);
		}

		/// <summary>Drops what the axis keeps beyond its children: its rendering engine's draw data (made again on the
		/// next frame).</summary>
		internal virtual void RemoveExtraReferences()
		{
			ReleaseRenderingEngineResources();
		}

		/// <summary>A child of the axis changed: the change is reported up.</summary>
		internal virtual void NotifyChildChanged(object sender, object item, uint flags, string name)
		{
			WEC(sender, item, flags, name);
		}

		/// <summary>Passes the owner view on to the axis's children; tells whether anything changed.</summary>
		internal virtual bool CascadedEvents(Views.ViewBase view)
		{
			return YEC(view);
		}

		/// <summary>Takes a mouse event: keeps the mouse position and the press position.</summary>
		internal virtual bool ProcessMouse(MouseEventArgs e, MouseEventType eventType, MouseContext context, bool bSetState, bool bOtherObjectHit, bool bForce)
		{
			// A null event changes nothing and returns false.
			if (e == null)
			{
				return false;
			}
			m_iLastMouseX = m_iMouseX;
			m_iLastMouseY = m_iMouseY;
			m_iMouseX = e.X;
			m_iMouseY = e.Y;
			// The press position is stored only on ButtonDown; the method always returns false.
			if (eventType == MouseEventType.ButtonDown)
			{
				MouseDownX = e.X;
				MouseDownY = e.Y;
			}
			return false;
		}

		/// <summary>Tick settings in the form the Smith axis gives them: visible, width, colour, length, grid inner
		/// radius factor, labels kept inside, alignment.</summary>
		internal class KL
		{
			/// <summary>
			/// Fields in the order GetTickSettings reads them: visible, width, colour, length, grid
			/// factor, labels inside, alignment.
			/// </summary>
			public bool A;
			public float C;
			public int F;
			public int H;
			public float I;
			public bool J;
			public Alignment K;
		}

		/// <summary>Where the mouse is over the axis (Smith axis): nothing, scale nib, axis circle, axis line.</summary>
		internal enum JL
		{
			/// <summary>
			/// Nothing is a second name for A, both 0.
			/// </summary>
			A = 0,
			Nothing = A,
			C = 1,
			F = 2,
			I = 3,
		}

		/// <summary>What a drag of the axis does (Smith axis): nothing, scales, scales from the line.</summary>
		internal enum IL
		{
			A = 0,
			C = 1,
			I = 2,
		}
		#endregion
	} //AxisRoundBase
} //Arction.WinForms.Charting.Axes
