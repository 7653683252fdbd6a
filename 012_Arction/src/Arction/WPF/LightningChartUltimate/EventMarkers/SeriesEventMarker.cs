/*
 * Places a marker on an XY series at an X/Y value position and lets the user drag it with the
 * mouse. Constructors copy the owner series' axes, and Construct picks the drag cursor from the
 * vertical position mode. The public position settings are dependency properties mirrored into
 * fields, and their changed-callbacks keep those fields in sync, raise PositionChanged and
 * invalidate the item. While dragging, MouseHitTest moves the marker along Y in AtYValue mode, or
 * snaps it onto the nearest series point in AtPointOnSeries mode. SetItemDragPosition converts
 * pixel drag coordinates into axis values stored as the default value position.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Titles;

namespace Arction.WPF.LightningChartUltimate.EventMarkers
{
	/// <summary>
	///   A SeriesEventMarker represents an event marker which has been assigned for SeriesXY object.
	///   Marker's position is (m_dXValue, m_dYValue).
	/// </summary>
	[Serializable]
	[Description("Event marker that can be attached to a series.")]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	public class SeriesEventMarker : EventMarkerBase
	{
		/// <summary>
		/// Parameterless form, also used by CreateInstanceCore; it leaves the axes unset.
		/// </summary>
		public SeriesEventMarker() 
		{
			Construct();
		}

		/// <summary>
		///  Constructor for event marker that can be attached to a series.
		/// </summary>
		public SeriesEventMarker(SeriesBaseXY owner) :
			base(owner)
		{
			// A null owner leaves both axes unset; SetItemDragPosition later tries to fetch them
			// from the owner.
			if (owner != null)
			{
				m_axX = owner.m_axX;
				m_axY = owner.m_axY;
			}
			Construct();
		}

		public SeriesEventMarker(SeriesBaseXY owner, PointShapeStyle symbol, 
								 SeriesEventMarkerVerticalPosition verticalPos,
								 double xValue, double yValue, EventMarkerTitle label) :
			base(owner)
		{
			if (owner != null)
			{
				m_axX = owner.m_axX;
				m_axY = owner.m_axY;
			}
			// The mode must be stored before Construct, because Construct reads it to choose the
			// drag cursor.
			m_enumVertPosition = verticalPos;
			Construct();
			m_dXValue = xValue;
			m_dYValue = yValue;

			m_label = label;
			m_label.SetSubNodeOwners(this);
			
			m_symbol = symbol;
			m_symbol.SetSubNodeOwners(this);

			// SetCurrentValue pushes the field values into the dependency properties without
			// replacing bindings. For vertical position and Y the callbacks find the field already
			// equal and return at once. For X the callback only refreshes the default position's
			// X.
			SetCurrentValue(VerticalPositionProperty, m_enumVertPosition);
			SetCurrentValue(XValueProperty, m_dXValue);
			SetCurrentValue(YValueProperty, m_dYValue);
			SetCurrentValue(LabelProperty, m_label);
			SetCurrentValue(SymbolProperty, m_symbol);
		}


		/// <summary>
		///  Common handling for constructors.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			m_bVisible = true;
			// AtYValue allows free movement, so it uses the all-direction cursor; the other mode
			// uses a horizontal-only cursor.
			if(m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
			{
				m_cursorDragging = System.Windows.Input.Cursors.SizeAll;
			}
			else
			{
				m_cursorDragging = System.Windows.Input.Cursors.SizeWE;
			}
			SetCurrentValue(VisibleProperty, m_bVisible);
		}

		/// <summary>
		///   Delegate for event PositionChanged.
		/// </summary>
		[Description("Delegate for event PositionChanged.")]
		public delegate void PositionChangedHandler(SeriesEventMarker sender, double x, double y, ref bool cancelRendering);
		/// <summary>
		///   This event is fired when event marker's position has been changed.
		/// </summary>
		[Description("Event marker X or Y value has been changed.")]
		public event PositionChangedHandler PositionChanged;

		/// <summary>
		/// Returns false when there is no owner or the owner lacks either axis; otherwise it
		/// returns the base hit result. Any position change made while dragging is reported through
		/// PositionChanged.
		/// </summary>
		internal override bool MouseHitTest(System.Windows.Input.MouseEventArgs ev, MouseEventType type, MouseHitPosition position, bool notificationOnly, bool onlyThisItem)
		{
			PointFloat pt;

			// Snapshot of the position, compared after the drag handling to detect whether the
			// marker moved.
			double dungMouseXValue = m_dXValue;
			double dungMouseYValue = m_dYValue;

			if (m_ownerObject == null) return false;

			// check if mouse has been inside item's bounding area.

			bool res = base.MouseHitTest(ev, type, position, notificationOnly, onlyThisItem);

			// A direct cast, so an owner that is not a SeriesBaseXY throws InvalidCastException
			// here.
			SeriesBaseXY series = (SeriesBaseXY)m_ownerObject;
			if (series.m_axX == null || series.m_axY == null) return false;

			double fVal;

			if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
			{
				if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
				{
					// The click offset keeps the grab point where the user pressed, so the marker
					// does not jump to the cursor. Y changes only when CoordToValue succeeds.
					if (series.m_axY.CoordToValue((m_iMouseY) + mMouseClickOffsetY, out fVal))
					{
						m_dYValue = fVal;
						SetCurrentValue(YValueProperty, m_dYValue);
					}
				}
			}
			else if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtPointOnSeries)
			{
				if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
				{
					// Snapping needs a trackable series; other owners leave the position
					// untouched.
					if (m_ownerObject as ITrackable != null)
					{
						// axIndex becomes 0 when X lies within the axis range. Otherwise it stays
						// 1 and the range is shifted up by its own width. Example: min 0, max 10,
						// X 15 gives axIndex 1 and the range 10..20.
						int axIndex = 1;

						if (m_dXValue >= series.m_axX.m_dMinimum &&
							m_dXValue <= series.m_axX.m_dMaximum) axIndex = 0;

						double tmpMin = series.m_axX.m_dMinimum;
						double tmpMax = series.m_axX.m_dMaximum;
						double Korvaus = tmpMax - tmpMin;

						if (axIndex == 1)
						{
							tmpMin += Korvaus;
							tmpMax += Korvaus;
						}

						pt.X = series.m_axX.ValueToCoordInRange(m_dXValue, tmpMin, tmpMax);

						// The default NoPointsFound status makes series other than StockSeries and
						// PointLineSeriesBase skip the snapping below.
						LineSeriesCoordinateSolveResult res2 = new LineSeriesCoordinateSolveResult();
						res2.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

						if (m_ownerObject as StockSeries != null)
						{
							res2 = ((StockSeries)series).GetCoordinatesOfPreviousOrNextPoint(MathRoutines.RoundToInt(pt.X), axIndex);
						}
						else if (m_ownerObject as PointLineSeriesBase != null)
						{
							res2 = ((PointLineSeriesBase)series).GetCoordinatesOfPreviousOrNextPoint(MathRoutines.RoundToInt(pt.X), axIndex);
						}

						// High-low series snap to the top coordinate; others snap to the midpoint.
						// Example: top 100 and bottom 140 give Y 120.
						if (res2.SolveStatus == LineSeriesSolveStatus.PointsFound)
						{
							// convert to points
							bool highLow = (series as HighLowSeriesBase) != null;
							pt.X = res2.NearestX;
							if (highLow)
								pt.Y = res2.CoordTop;
							else
								pt.Y = (res2.CoordTop + res2.CoordBottom) / 2.0f;

							// Keeps the snapped pixel Y for later use; it is written only on this
							// path.
							m_fSnapCoordY = pt.Y;

							// Only SnapToPoints moves X onto the found point; other horizontal
							// modes keep the current X.
							if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints) 
							{
								series.m_axX.CoordToValue((int)pt.X, out m_dXValue, true);
								SetCurrentValue(XValueProperty, m_dXValue);
							}
							
							series.m_axY.CoordToValue(pt.Y, out m_dYValue);
							
							SetCurrentValue(YValueProperty, m_dYValue);
						}
					}
				}
			}

			// Value changed? -> redraw.
			if (m_dXValue != dungMouseXValue || m_dYValue != dungMouseYValue)
			{
				// allowRendering starts false and can only become true if a PositionChanged
				// handler sets it. During a drag the hit result is forced true regardless of the
				// handler.
				if (m_bVisible)
				{
					bool allowRendering = false;

					if (PositionChanged != null) PositionChanged(this, m_dXValue, m_dYValue, ref allowRendering);

					m_bHitTestResult = !allowRendering;

					if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						m_bHitTestResult = true;
					}
					return res;
				}
			}

			m_bHitTestResult = (m_bMouseHit != m_mouseState);

			return res;
		}

		/// <summary>
		///  Set absolute drag position.
		/// </summary>
		protected override void SetItemDragPosition(int x, int y)
		{
			// Does nothing until the marker belongs to a view that has a layout, because the
			// clamping needs the layout margins.
			if (m_viewXY!=null && m_viewXY.m_viewXY!=null)
			{
				AxisX ax = m_axX;
				AxisY ay = m_axY;
				AxisLayout rv = m_viewXY.m_viewXY;

				// Missing axes are fetched from the owner and cached in the fields. If the owner
				// is not a SeriesBaseXY, the null check below skips the update.
				if (m_axX == null || m_axY == null)
				{
					//Try to cast the Series to SeriesBaseXY to get the axes
					if (m_ownerObject as SeriesBaseXY != null)
					{
						SeriesBaseXY ser = m_ownerObject as SeriesBaseXY;
						ax = m_axX = ser.m_axX;
						ay = m_axY = ser.m_axY;

						if (ax == null) return;
						if (ay == null) return;
					}
				}


				if ((ax != null) && (ay != null))
				{
					double valueX, valueY;
					ax.CoordToValue(x + mMouseClickOffsetX, out valueX, m_bClipInsideGraph);

					// With ClipInsideGraph on, the pixel Y is clamped between the top margin and
					// the row height minus the bottom margin. Example: top margin 40 and y2 25
					// clamps to 40.
					int y2 = y + mMouseClickOffsetY;

					if (m_bClipInsideGraph == true && y2 < rv.m_iMarginTop) y2 = rv.m_iMarginTop;
					else if (m_bClipInsideGraph == true && y2 > m_viewXY.RowCY - rv.m_iMarginBottom) y2 = m_viewXY.RowCY - rv.m_iMarginBottom;

					ay.CoordToValue(y2, out valueY);

					// The result goes to the default value position, not to XValue or YValue.
					m_ptDefaultValuePosition = new PointDouble2D(valueX, valueY);
				}
			}
		}

		/// <summary>
		///  Get owner object as SeriesBaseXY.
		/// </summary>
		/// <returns> Returns owner object as SeriesBaseXY. </returns>
		public SeriesBaseXY GetOwnerSeries()
		{
			// A null owner returns null; an owner of any other type throws InvalidCastException.
			return (SeriesBaseXY) m_ownerObject;
		}

		public override string ToString()
		{
			return "";
		}

		#region Dependency Properties

		/// <summary>
		/// XValueProperty is inherited, so only its metadata is overridden here to attach this
		/// class's callback. The defaults match the field initializers for vertical position, Y and
		/// clip.
		/// </summary>
		static SeriesEventMarker()
		{
			VerticalPositionProperty = DependencyProperty.Register(
				"VerticalPosition", typeof(SeriesEventMarkerVerticalPosition), typeof(SeriesEventMarker),
				new PropertyMetadata(SeriesEventMarkerVerticalPosition.AtYValue, new PropertyChangedCallback(VerticalPositionChanged)));

			HorizontalPositionProperty = DependencyProperty.Register(
				"HorizontalPosition", typeof(SeriesEventMarkerHorizontalPosition), typeof(SeriesEventMarker),
				new PropertyMetadata(SeriesEventMarkerHorizontalPosition.SnapToPoints, new PropertyChangedCallback(HorizontalPositionChanged)));

			XValueProperty.OverrideMetadata(typeof(SeriesEventMarker), 
				new PropertyMetadata(0.0, new PropertyChangedCallback(XValueChanged)));

			YValueProperty = DependencyProperty.Register(
				"YValue", typeof(double), typeof(SeriesEventMarker),
				new PropertyMetadata(0.0, new PropertyChangedCallback(YValueChanged)));

			ClipInsideGraphProperty = DependencyProperty.Register(
				"ClipInsideGraph", typeof(bool), typeof(SeriesEventMarker),
				new PropertyMetadata(true, new PropertyChangedCallback(ClipInsideGraphChanged)));
		}

		/// <summary>
		///  This dependency property provides backing store for vertical position.
		/// </summary>
		public static readonly DependencyProperty VerticalPositionProperty;
		/// <summary>
		///  This dependency property provides backing store for horizontal position.
		/// </summary>
		public static readonly DependencyProperty HorizontalPositionProperty;
		/// <summary>
		///  This dependency property provides backing store for Y value.
		/// </summary>
		public static readonly DependencyProperty YValueProperty;
		/// <summary>
		///  This dependency property provides backing store for ClipInsideGraph property.
		/// </summary>
		public static readonly DependencyProperty ClipInsideGraphProperty;

		internal static void VerticalPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesEventMarker me = (SeriesEventMarker)d;
			SeriesEventMarkerVerticalPosition newValue = (SeriesEventMarkerVerticalPosition)e.NewValue;
			
			if (me.m_enumVertPosition == newValue) return;

			// AtPointOnSeries is refused for non-trackable owners: the error is reported through
			// the view when one exists, and the field keeps its old mode.
			if (me.m_ownerObject!=null && me.m_ownerObject as ITrackable == null && newValue == SeriesEventMarkerVerticalPosition.AtPointOnSeries)
			{
				if (me.m_viewXY!=null)
				{
					me.m_viewXY.HandleError(ErrorType.InvalidPropertySetting, me, "VerticalPosition", "", true);
				}
			}
			else
			{
				me.m_enumVertPosition = newValue;
				if (me.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
				{
					// On switching to AtYValue, the default position is reseeded from the current
					// values, but only if it is already valid.
					if (me.m_bDefaultValuePositionIsValid)
						me.m_ptDefaultValuePosition = new PointDouble2D(me.m_dXValue, me.m_dYValue);

					me.m_cursorDragging = System.Windows.Input.Cursors.SizeAll;
				}
				else
				{
					me.m_cursorDragging = System.Windows.Input.Cursors.SizeWE;
				}
				me.InvalidateItemPosition(0);
			}
		}

		internal static void HorizontalPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesEventMarker me = (SeriesEventMarker)d;
			SeriesEventMarkerHorizontalPosition newValue = (SeriesEventMarkerHorizontalPosition)e.NewValue;

			// Mirrors VerticalPositionChanged: AtXValue allows free dragging, and every other
			// value restricts the cursor to horizontal.
			if (me.m_enumHorizPosition == newValue) return;
			me.m_enumHorizPosition = newValue;
			if (me.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
			{
				if (me.m_bDefaultValuePositionIsValid)
					me.m_ptDefaultValuePosition = new PointDouble2D(me.m_dXValue, me.m_dYValue);
				me.m_cursorDragging = System.Windows.Input.Cursors.SizeAll;
			}
			else
			{
				me.m_cursorDragging = System.Windows.Input.Cursors.SizeWE;
			}
			me.InvalidateItemPosition(0);
		}

		internal static void XValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesEventMarker me = (SeriesEventMarker)d;
			double newValue = (double)e.NewValue;

			// Even when X is unchanged, the default position's X is resynchronised; this covers
			// the SetCurrentValue call from the constructor.
			if (me.m_dXValue == newValue)
			{
				if (me.m_bDefaultValuePositionIsValid)
					me.m_ptDefaultValuePosition.X = me.m_dXValue;

				return;
			}

			me.m_dXValue = newValue;
			if (me.m_bDefaultValuePositionIsValid)
				me.m_ptDefaultValuePosition.X = me.m_dXValue;

			uint redrawInvalidateFlags = 0;
			bool allowRendering = false;
			// A handler that sets allowRendering adds the 32768u flag to the invalidation;
			// otherwise the flags stay 0.
			if (me.PositionChanged != null) me.PositionChanged(me, me.m_dXValue, me.m_dYValue, ref allowRendering);
			if (allowRendering == true) redrawInvalidateFlags |= 32768u;

			me.InvalidateItemPosition(redrawInvalidateFlags);
		}

		internal static void YValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesEventMarker me = (SeriesEventMarker)d;
			double newValue = (double)e.NewValue;

			// Unlike X, an unchanged Y returns without touching the default position.
			if (me.m_dYValue == newValue)
			{
				return;
			}

			me.m_dYValue = newValue;
			if (me.m_bDefaultValuePositionIsValid)
				me.m_ptDefaultValuePosition.Y = me.m_dYValue;

			uint redrawInvalidateFlags = 0;
			bool allowRendering = false;
			if (me.PositionChanged != null) me.PositionChanged(me, me.m_dXValue, me.m_dYValue, ref allowRendering);
			if (allowRendering == true) redrawInvalidateFlags |= 32768u;

			me.InvalidateItemPosition(redrawInvalidateFlags);
		}

		internal static void ClipInsideGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesEventMarker me = (SeriesEventMarker)d;
			bool newValue = (bool)e.NewValue;

			// The new value takes effect on the next SetItemDragPosition, which reads it for
			// clamping.
			if (me.m_bClipInsideGraph == newValue) return;
			me.m_bClipInsideGraph = newValue;
			me.InvalidateItemPosition(0);
		}

		#endregion

		#region Dependency Property Accessors

		[DefaultValue(SeriesEventMarkerVerticalPosition.AtYValue)]
		[Description("Gets or sets vertical position. This is a dependency property.")]
		public SeriesEventMarkerVerticalPosition VerticalPosition
		{
			get { return (SeriesEventMarkerVerticalPosition)GetValue(VerticalPositionProperty); }
			set { SetValue(VerticalPositionProperty, value); }
		}

		[DefaultValue(SeriesEventMarkerHorizontalPosition.SnapToPoints)]
		[Description("Gets or sets horizontal position. This is a dependency property.")]
		public SeriesEventMarkerHorizontalPosition HorizontalPosition
		{
			get { return (SeriesEventMarkerHorizontalPosition)GetValue(HorizontalPositionProperty); }
			set { SetValue(HorizontalPositionProperty, value); }
		}

		/// <summary>
		///  Gets or sets X value of marker.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets X value of marker. This is a dependency property.")]
		public double XValue
		{
			get { return (double)GetValue(XValueProperty); }
			set { SetValue(XValueProperty, value); }
		}

		/// <summary>
		///  Gets or sets Y value of marker.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets Y value of marker. This is a dependency property.")]
		public double YValue
		{
			get { return (double)GetValue(YValueProperty); }
			set { SetValue(YValueProperty, value); }
		}

		/// <summary>
		///  Gets or sets if marker is drawn inside graph area.
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets or sets if marker is drawn inside graph area. This is a dependency property.")]
		public bool ClipInsideGraph
		{
			get { return (bool)GetValue(ClipInsideGraphProperty); }
			set { SetValue(ClipInsideGraphProperty, value); }
		}

		#endregion

		#region Freezable

		/// <summary>
		///   When implemented in a derived class, creates a new instance of the Freezable derived class.
		/// </summary>
		/// <returns> The new instance. </returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning uses the parameterless constructor, so the copy starts with no
			// owner and no axes.
			return new SeriesEventMarker();
		}

		#endregion

		#region Private members
		/// <summary>
		/// The initializer matches the dependency property default so that the two agree before any
		/// property is set.
		/// </summary>
		internal SeriesEventMarkerVerticalPosition m_enumVertPosition = SeriesEventMarkerVerticalPosition.AtYValue;
		/// <summary>
		/// Excluded from serialization; it is set only while a drag snaps onto a series point.
		/// </summary>
		[NonSerialized]
		internal float m_fSnapCoordY = 0;
		internal SeriesEventMarkerHorizontalPosition m_enumHorizPosition;
		internal double m_dYValue = 0;
		internal bool m_bClipInsideGraph = true;
		#endregion
	}
}
