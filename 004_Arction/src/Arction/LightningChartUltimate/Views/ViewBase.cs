/*
 * Routes WinForms mouse events for a chart view and keeps track of which interactive item the
 * mouse is working with. HandleMouseEvent snapshots the current item and sorts the event by type.
 * It then calls a virtual hook such as MouseMoved or MouseDown; derived views override these hooks
 * and use the HandleMouseXxxAction and scroll bar helpers to claim m_mouseObject.Item. Afterwards
 * it idles and invalidates the item the mouse left, updates the cursor, and raises
 * ChildPropertyChanged when a redraw is allowed. ChangeAnnotationOrder separately reorders a
 * view's annotation list.
 */
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.Views.ViewXY;
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Arction.LightningChartUltimate.TypeConverters;
using MouseEventType = Arction.LightningChartUltimate.MouseMethods.MouseEventType;
namespace Arction.LightningChartUltimate.Views;

/// <summary>
/// Abstract base for the XY, polar, 3D and pie 3D views. Those views are the concrete types that
/// ResetMouseActionState, UpdateCursor and ChangeAnnotationOrder test for.
/// </summary>
[Serializable]
[TypeConverter(typeof(GeneralTypeConverter))]
[Description("View base class.")]
public abstract class ViewBase : ChartNode, IDisposable
{
	/// <summary>
	/// Holds the item picked for the event being handled. Most event branches clear it first, and
	/// the action helpers only assign it while it is null, so the first item to claim it keeps it.
	/// </summary>
	[NonSerialized]
	internal MouseObject m_mouseObject;

	/// <summary>
	/// Copy of m_mouseObject.Item taken at the start of each HandleMouseEvent call, so the item the
	/// mouse has just left can be idled and invalidated afterwards.
	/// </summary>
	[NonSerialized]
	internal object m_previousMousedItem;

	/// <summary>
	/// Item that won the last down, click or double-click. Later events use it to choose the cursor
	/// and to decide what to idle.
	/// </summary>
	[NonSerialized]
	internal MouseItemBase m_activeItem;

	/// <summary>
	/// Value of m_activeItem saved before each down, click and double-click, so ResetMousedItems
	/// can idle it as well.
	/// </summary>
	[NonSerialized]
	internal MouseItemBase m_previousActiveItem;

	/// <summary>
	/// Number of consecutive moves that MoveOnSameCoordinate has seen at the same point. It resets
	/// to 0 when the point changes.
	/// </summary>
	internal int m_iCountOfOnMouseMoveCoordOnSameLocation;

	/// <summary>
	/// Starts at (-1, -1), so a first move to any other point resets the repeat counter rather than
	/// counting as a repeat.
	/// </summary>
	internal PointInt m_pnLastMouseMove = new PointInt(-1, -1);

	internal PointInt m_pnPrevMouseMove = new PointInt(-1, -1);

	[NonSerialized]
	internal List<global::A.GH> m_itemBuffer = new List<global::A.GH>(50);

	/// <summary>
	/// Recomputed from MouseOverGraph at the start of every HandleMouseEvent call.
	/// </summary>
	protected bool m_bMouseIsOverGraph;

	/// <summary>
	/// Point of the last MouseDown, recorded by the base MouseDown from chart.QN and chart.RN.
	/// </summary>
	internal PointInt m_pnMouseDownCoord = default(PointInt);

	/// <summary>
	/// Point of the last MouseClicked; double-clicks also record it through the default
	/// MouseDoubleClicked.
	/// </summary>
	internal PointInt m_pnMouseClickedCoord = default(PointInt);

	public ViewBase(LightningChartUltimate owner)
		: base(owner)
	{
		m_mouseObject = new MouseObject(null);
	}

	/// <summary>
	/// Parameterless constructor; it builds the MouseObject the same way HandleDeserialization
	/// does.
	/// </summary>
	protected ViewBase()
	{
		m_mouseObject = new MouseObject();
	}

	/// <summary>
	/// The finalizer only runs Dispose, which clears the B and A references.
	/// </summary>
	~ViewBase()
	{
		Dispose();
	}

	/// <summary>
	/// Clears B and A. Once A is null, HandleMouseEvent and the scroll bar helpers return without
	/// doing any work.
	/// </summary>
	public virtual void Dispose()
	{
		B = null;
		A = null;
	}

	/// <summary>
	/// Fields marked NonSerialized, including m_mouseObject, are not restored by the formatter, so
	/// they are rebuilt once deserialization completes.
	/// </summary>
	[OnDeserialized]
	protected void OnDeserialized(StreamingContext context)
	{
		// Sub-node owners are set first, so HandleDeserialization overrides run with the node tree
		// already wired.
		SetSubNodeOwners(this);
		HandleDeserialization();
	}

	internal virtual void Initialize()
	{
	}

	protected virtual void HandleDeserialization()
	{
		m_mouseObject = new MouseObject();
	}

	/// <summary>
	/// Hit test for the graph area; the base view never reports the mouse as over the graph.
	/// </summary>
	protected virtual bool MouseOverGraph(int x, int y)
	{
		return false;
	}

	/// <summary>
	/// Returns true when the event type's hook reports the event as handled. The redraw flag starts
	/// from IsRedrawRequired, is raised by item G flags and by view state, and is finally gated by
	/// B.OM and B.WO before ChildPropertyChanged is raised.
	/// </summary>
	internal virtual bool HandleMouseEvent(MouseEventArgs mouseEventArgs, MouseEventType eventType, LightningChartUltimate chart)
	{
		bool result = false;
		// With A null (for example after Dispose), the event is ignored and no state is touched.
		if (this.A == null)
		{
			return result;
		}
		bool redraw = IsRedrawRequired();
		// Taken before the hooks overwrite m_mouseObject.Item.
		m_previousMousedItem = m_mouseObject.Item;
		// B.WO is raised under the XN lock for the length of the dispatch and lowered again at the
		// matching block below. The redraw gate at the end reads it.
		lock (this.B.XN)
		{
			this.B.WO++;
		}
		// On a move, an item stays picked only while it is in a drag, resize, rotate or one of the
		// selecting states, so an ongoing gesture survives before any hit testing runs. A hovered
		// item is dropped here and must be claimed again by the hook.
		if (m_mouseObject.Item != null && eventType == MouseEventType.Moved)
		{
			MouseItemBase movedItem = m_mouseObject.Item as MouseItemBase;
			if (movedItem == null || (movedItem.C != MouseItemBase.ObjectMouseState.Drag && movedItem.C != MouseItemBase.ObjectMouseState.Resize && movedItem.C != MouseItemBase.ObjectMouseState.Rotate && movedItem.C != MouseItemBase.ObjectMouseState.Selecting && movedItem.C != MouseItemBase.ObjectMouseState.ContextMenuSelecting && movedItem.C != MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting))
			{
				m_mouseObject.Item = null;
			}
		}
		// chart.QN and chart.RN are passed as the x and y of the hit test.
		m_bMouseIsOverGraph = MouseOverGraph(chart.QN, chart.RN);
		MouseItemBase previousItem = m_previousMousedItem as MouseItemBase;
		MouseItemBase currentItem = null;
		// Read only when the event is handled but no item is picked. An Up in HOB state HI.G ties
		// it to POB.
		bool redrawIfNoItem = true;
		if (eventType == MouseEventType.Moved)
		{
			if (MouseMoved(mouseEventArgs, eventType, chart))
			{
				result = true;
				if (m_mouseObject.Item is MouseItemBase)
				{
					MouseItemBase mousedItem = m_mouseObject.Item as MouseItemBase;
					if (mousedItem.C == MouseItemBase.ObjectMouseState.Idle)
					{
						// The local previousItem was already captured, so clearing the field here
						// only affects later reads such as the map item comparison and
						// ResetMousedItems.
						m_previousMousedItem = null;
					}
					mousedItem.SetProperCursor();
					if (mousedItem.G)
					{
						redraw = true;
					}
				}
			}
			if (this.B.m_chartType == ChartType.AxesXY)
			{
				ViewXY.ViewXY viewXY = this.B.m_viewXY;
				if (viewXY.HOB == ViewXY.ViewXY.HI.C)
				{
					redraw |= this.B.m_viewXY.POB;
				}
			}
		}
		else if (eventType == MouseEventType.Down)
		{
			// A press starts with no picked item, and the current active item is saved before the
			// hook may replace it.
			m_mouseObject.Item = null;
			m_previousActiveItem = m_activeItem;
			if (MouseDown(mouseEventArgs, eventType, chart))
			{
				result = true;
				// Handled, but no item claimed the press: the old active item is idled, an
				// annotation's H flag is cleared, and nothing stays active.
				if (m_mouseObject.Item == null)
				{
					SetMousedItemToIdle(m_activeItem);
					if (m_activeItem is AnnotationBase)
					{
						(m_activeItem as AnnotationBase).H = false;
					}
					m_activeItem = null;
					if (this.B.m_chartType == ChartType.AxesXY)
					{
						redraw |= (this.B.m_viewXY.HOB == ViewXY.ViewXY.HI.F && this.B.m_viewXY.POB);
					}
				}
			}
			else
			{
				// Unhandled press: the active item is dropped without being idled here. The
				// previousItem branch below handles idling.
				m_activeItem = null;
			}
		}
		else if (eventType == MouseEventType.Up)
		{
			m_mouseObject.Item = null;
			if (MouseUp(mouseEventArgs, eventType, chart))
			{
				result = true;
			}
			else
			{
				m_activeItem = null;
			}
			if (this.B.m_chartType == ChartType.AxesXY)
			{
				ViewXY.ViewXY viewXY = this.B.m_viewXY;
				// For an Up in HOB state HI.G, redraw follows POB exactly and overrides any
				// earlier value. HOB then returns to HI.A after every release.
				if (viewXY.HOB == ViewXY.ViewXY.HI.G)
				{
					redraw = viewXY.POB;
					redrawIfNoItem = redraw;
				}
				viewXY.HOB = ViewXY.ViewXY.HI.A;
			}
			ResetMouseActionState();
			// Items that the release returned to Idle are invalidated. The item picked before the
			// event is invalidated too, if it differs from the current one and is now idle.
			if (m_mouseObject.Item is MouseItemBase)
			{
				MouseItemBase mousedItem = m_mouseObject.Item as MouseItemBase;
				if (mousedItem.C == MouseItemBase.ObjectMouseState.Idle)
				{
					InvalidateItem(mousedItem);
				}
			}
			if (m_previousMousedItem != m_mouseObject.Item && m_previousMousedItem is MouseItemBase)
			{
				MouseItemBase lastItem = m_previousMousedItem as MouseItemBase;
				if (lastItem.C == MouseItemBase.ObjectMouseState.Idle)
				{
					InvalidateItem(lastItem);
				}
			}
		}
		else if (eventType == MouseEventType.Clicked)
		{
			m_mouseObject.Item = null;
			m_previousActiveItem = m_activeItem;
			if (MouseClicked(mouseEventArgs, eventType, chart))
			{
				// A handled click makes the picked item active. A click handled without a picked
				// MouseItemBase leaves no active item.
				if (m_activeItem != m_mouseObject.Item)
				{
					m_activeItem = m_mouseObject.Item as MouseItemBase;
				}
				result = true;
			}
			else
			{
				m_activeItem = null;
			}
			ResetMouseActionState();
		}
		else if (eventType == MouseEventType.DoubleClicked)
		{
			// Same as a click, except the mouse action state is not reset afterwards.
			m_mouseObject.Item = null;
			m_previousActiveItem = m_activeItem;
			if (MouseDoubleClicked(mouseEventArgs, eventType, chart))
			{
				m_activeItem = m_mouseObject.Item as MouseItemBase;
				result = true;
			}
			else
			{
				m_activeItem = null;
			}
		}
		else if (eventType == MouseEventType.WheelScrolled)
		{
			m_mouseObject.Item = null;
			if (MouseWheelScrolled(mouseEventArgs, chart))
			{
				// A handled wheel scroll always requests a redraw.
				result = true;
				redraw = true;
			}
		}
		lock (this.B.XN)
		{
			this.B.WO--;
		}
		if (result)
		{
			// A legend box with XJB or WJB set consumes the event. Its redraw is raised for any
			// non-move event, or when redraw is already set, and it skips the WO/OM gate.
			if (HandleLegendBoxMouse(m_mouseObject.Item, eventType))
			{
				if (redraw || eventType != MouseEventType.Moved)
				{
					ChildPropertyChanged(this, this, 0u, "");
				}
				return true;
			}
			currentItem = m_mouseObject.Item as MouseItemBase;
			// When the picked item changed, the old one is idled. SetMousedItemToIdle stores its
			// previous state in F, and the next line overwrites F with IdleMouseOver.
			if (previousItem != null && previousItem != currentItem)
			{
				redraw |= previousItem.G;
				if (previousItem.C != MouseItemBase.ObjectMouseState.Idle)
				{
					SetMousedItemToIdle(previousItem);
					previousItem.F = MouseItemBase.ObjectMouseState.IdleMouseOver;
				}
				previousItem.AQB();
				InvalidateItem(previousItem);
			}
			if (currentItem != null)
			{
				// When AQB returns false for an annotation that a press left in Resize or Rotate,
				// FTB is called.
				if (!currentItem.AQB() && currentItem is AnnotationBase)
				{
					AnnotationBase annotationBase = currentItem as AnnotationBase;
					if (annotationBase.C == MouseItemBase.ObjectMouseState.Resize || annotationBase.C == MouseItemBase.ObjectMouseState.Rotate)
					{
						if (eventType == MouseEventType.Down)
						{
							annotationBase.FTB();
						}
					}
				}
				currentItem.SetProperCursor();
				redraw |= currentItem.G;
				if (redraw)
				{
					InvalidateItem(currentItem);
				}
			}
			else if (m_mouseObject.Item is Arction.LightningChartUltimate.Maps.MapItem)
			{
				// For map items, redraw depends only on whether the picked map item changed from
				// the snapshot.
				redraw = m_mouseObject.Item != m_previousMousedItem;
			}
			else
			{
				// Handled with no picked MouseItemBase: the cursor comes from the active item or
				// the view type, and redraw takes redrawIfNoItem.
				UpdateCursor(result, currentItem);
				redraw = redrawIfNoItem;
			}
		}
		else if (previousItem != null)
		{
			// Not handled, but an item was under the mouse before: the item loses focus and a
			// redraw is forced.
			if (HandleLegendBoxMouse(previousItem, eventType))
			{
				SetMousedItemToIdle(previousItem);
				previousItem.SetProperCursor();
				ChildPropertyChanged(this, this, 0u, "");
				return true;
			}
			redraw = true;
			// On a move, annotations, line series cursors and constant lines keep their state. On
			// any other event, only annotations keep theirs.
			if (!(previousItem is AnnotationBase) && !(previousItem is LineSeriesCursor) && !(previousItem is ConstantLine) && eventType == MouseEventType.Moved)
			{
				SetMousedItemToIdle(previousItem);
			}
			else if (!(previousItem is AnnotationBase) && eventType != MouseEventType.Moved)
			{
				SetMousedItemToIdle(previousItem);
			}
			if (previousItem.G)
			{
				InvalidateItem(previousItem);
			}
			previousItem.AQB();
			previousItem.SetProperCursor();
		}
		else
		{
			UpdateCursor(result, currentItem);
		}
		if (redraw && this.B != null)
		{
			// Runs after this call's own decrement. When OM is nonzero and WO is still above 0,
			// the redraw is suppressed; when OM is 0, it always passes.
			redraw = this.B.OM == 0 || !(this.B.WO > 0);
		}
		if (redraw)
		{
			ChildPropertyChanged(this, this, 0u, "");
		}
		return result;
	}

	/// <summary>
	/// Clears view-specific mouse modes. For XY views, only HOB state HI.I returns to HI.A. For the
	/// 3D views, panning and ELB are cleared.
	/// </summary>
	internal void ResetMouseActionState()
	{
		if (this is ViewXY.ViewXY)
		{
			if (B.m_viewXY.HOB == ViewXY.ViewXY.HI.I)
			{
				B.m_viewXY.HOB = ViewXY.ViewXY.HI.A;
			}
		}
		else if (this is View3D.View3D)
		{
			B.m_view3D.m_bPanning = MouseButtonAction3D.None;
			B.m_view3D.ELB = false;
		}
		else if (this is ViewPie3D.ViewPie3D)
		{
			B.m_viewPie3D.m_bPanning = MouseButtonAction3D.None;
			B.m_viewPie3D.ELB = false;
		}
	}

	/// <summary>
	/// XJB is checked before WJB. True means the legend box took the event, and the caller stops
	/// its own item handling.
	/// </summary>
	private bool HandleLegendBoxMouse(object item, MouseEventType eventType)
	{
		if (item is LegendBoxBase)
		{
			LegendBoxBase legendBoxBase = item as LegendBoxBase;
			if (legendBoxBase.XJB != null)
			{
				legendBoxBase.YYC(eventType);
				return true;
			}
			if (legendBoxBase.WJB != null)
			{
				legendBoxBase.XYC();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Cursor precedence: first a handled picked item, then the active item, then the view type's
	/// own zoom, pan or rotate state, and otherwise the default cursor.
	/// </summary>
	private void UpdateCursor(bool handled, MouseItemBase item)
	{
		if (item != null && handled)
		{
			// While an XY series is active over an axis, DragDrop is shown when that axis is not
			// the series' DB (Y) or CB (X), allows series drag-drop, is in QH state h.B, and the
			// series does not disable dragging. Otherwise No is shown during drag or selection,
			// and Default in any other case.
			if (m_activeItem is SeriesBaseXY)
			{
				SeriesBaseXY seriesBaseXY = m_activeItem as SeriesBaseXY;
				if (item is AxisY)
				{
					AxisY axisY = item as AxisY;
					if (axisY != seriesBaseXY.DB && axisY.m_bAllowSeriesDragDrop && axisY.QH == AxisXYBase.h.B && !seriesBaseXY.m_bDisableDragging)
					{
						SetCursor(MouseCursors.DragDrop);
						return;
					}
					if (m_activeItem.C == MouseItemBase.ObjectMouseState.Drag || m_activeItem.C == MouseItemBase.ObjectMouseState.Selecting)
					{
						SetCursor(Cursors.No);
						return;
					}
					SetCursor(MouseCursors.Default);
					return;
				}
				if (item is AxisX)
				{
					AxisX axisX = item as AxisX;
					if (axisX != seriesBaseXY.CB && axisX.m_bAllowSeriesDragDrop && axisX.QH == AxisXYBase.h.B && !seriesBaseXY.m_bDisableDragging)
					{
						SetCursor(MouseCursors.DragDrop);
						return;
					}
					if (m_activeItem.C == MouseItemBase.ObjectMouseState.Drag || m_activeItem.C == MouseItemBase.ObjectMouseState.Selecting)
					{
						SetCursor(Cursors.No);
						return;
					}
					SetCursor(MouseCursors.Default);
				}
				else
				{
					item.SetProperCursor();
				}
			}
			else
			{
				item.SetProperCursor();
			}
		}
		else if (m_activeItem != null)
		{
			if (m_activeItem.C == MouseItemBase.ObjectMouseState.Idle)
			{
				SetCursor(MouseCursors.Default);
			}
			else
			{
				m_activeItem.SetProperCursor();
			}
		}
		else if (this is ViewXY.ViewXY)
		{
			ViewXY.ViewXY viewXY = this as ViewXY.ViewXY;
			// Zoom counts as enabled if either the left or the right button action is Zoom.
			bool zoomEnabled = viewXY.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom || viewXY.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom;
			bool cursorSet = false;
			Keys keys = this.B.GCC();
			// FHD and GHD receive the key state from B.GCC and return whether they set a cursor.
			// Default is applied only when neither set one and no item is picked.
			if (viewXY.HOB == ViewXY.ViewXY.HI.C || (zoomEnabled && item == null))
			{
				cursorSet = viewXY.FHD(keys);
			}
			if (!cursorSet && viewXY.HOB == ViewXY.ViewXY.HI.I && viewXY.EPB)
			{
				cursorSet = viewXY.GHD(keys);
			}
			if (!cursorSet && item == null)
			{
				SetCursor(MouseCursors.Default);
			}
		}
		else if (this is View3D.View3D)
		{
			View3D.View3D view3D = this as View3D.View3D;
			if (view3D.ELB)
			{
				SetCursor(MouseCursors.Rotate);
			}
			else if (view3D.m_bPanning != MouseButtonAction3D.None)
			{
				SetCursor(MouseCursors.Pan);
			}
			else
			{
				SetCursor(MouseCursors.Default);
			}
		}
		else if (this is ViewPie3D.ViewPie3D)
		{
			ViewPie3D.ViewPie3D viewPie3D = this as ViewPie3D.ViewPie3D;
			if (viewPie3D.ELB)
			{
				SetCursor(MouseCursors.Rotate);
			}
			else if (viewPie3D.m_bPanning != MouseButtonAction3D.None)
			{
				SetCursor(MouseCursors.Pan);
			}
			else
			{
				SetCursor(MouseCursors.Default);
			}
		}
		else
		{
			SetCursor(MouseCursors.Default);
		}
	}

	/// <summary>
	/// Skips the assignment when the cursor is already current or when
	/// B.m_bAllowInternalMouseCursorChange is false.
	/// </summary>
	internal virtual void SetCursor(Cursor cursor)
	{
		if (B != null && B.Cursor != cursor && B.m_bAllowInternalMouseCursorChange)
		{
			B.Cursor = cursor;
		}
	}

	internal virtual bool IsRedrawRequired()
	{
		return false;
	}

	/// <summary>
	/// Only XY series, polar series and axes are invalidated; other item types are left as they
	/// are.
	/// </summary>
	private static void InvalidateItem(MouseItemBase item)
	{
		if (item is SeriesBaseXY)
		{
			(item as SeriesBaseXY).CQB();
		}
		else if (item is SeriesBasePolar)
		{
			(item as SeriesBasePolar).CQB();
		}
		else if (item is AxisBase)
		{
			(item as AxisBase).NQB();
		}
	}

	protected virtual bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
	{
		return false;
	}

	/// <summary>
	/// Returns true from the second repeat on. For example, moves at (10,20), (10,20), (10,20): the
	/// first resets the count to 0, the second makes it 1 (false), and the third makes it 2 (true)
	/// and applies B.GR as the cursor if it is set.
	/// </summary>
	protected bool MoveOnSameCoordinate(int iMouseX, int iMouseY)
	{
		bool result = false;
		if (iMouseX == m_pnLastMouseMove.X && iMouseY == m_pnLastMouseMove.Y)
		{
			m_iCountOfOnMouseMoveCoordOnSameLocation++;
			if (m_iCountOfOnMouseMoveCoordOnSameLocation >= 2)
			{
				if (B.GR != null)
				{
					SetCursor(B.GR);
				}
				result = true;
			}
		}
		else
		{
			m_iCountOfOnMouseMoveCoordOnSameLocation = 0;
		}
		m_pnLastMouseMove.X = iMouseX;
		m_pnLastMouseMove.Y = iMouseY;
		return result;
	}

	/// <summary>
	/// Scroll bars are tried from the last in the list to the first, skipping mibHandled. The first
	/// bar that takes the move ends the loop, and B.HN is set when that bar's MW is VG.F.
	/// </summary>
	protected virtual bool HandleScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled)
	{
		if (A != null)
		{
			int count = B.m_listScrollBars.Count;
			IList<ScrollBar> listScrollBars = B.m_listScrollBars;
			for (int index = count - 1; 0 <= index; index--)
			{
				ScrollBar scrollBar = listScrollBars[index];
				if (mibHandled != scrollBar && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, scrollBar))
				{
					if (scrollBar.MW == ScrollBar.VG.F)
					{
						B.HN = scrollBar;
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Base press handling records the press point and clears the picked item, but reports the
	/// event as unhandled.
	/// </summary>
	protected virtual bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
	{
		m_pnMouseDownCoord = new PointInt(chart.QN, chart.RN);
		m_mouseObject.Item = null;
		return false;
	}

	protected virtual bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
	{
		return false;
	}

	/// <summary>
	/// Every scroll bar is visited, with no early exit, so each one sees the release. B.HN is then
	/// cleared.
	/// </summary>
	protected void HandleScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
	{
		if (A != null)
		{
			int count = B.m_listScrollBars.Count;
			IList<ScrollBar> listScrollBars = B.m_listScrollBars;
			for (int index = count - 1; 0 <= index; index--)
			{
				HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, listScrollBars[index]);
			}
			B.HN = null;
		}
	}

	protected virtual bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
	{
		m_pnMouseClickedCoord = new PointInt(chart.QN, chart.RN);
		return false;
	}

	/// <summary>
	/// The first bar with mouse interaction that is left non-idle by BQB is picked. B.HN is cleared
	/// only when no bar takes the click.
	/// </summary>
	protected bool HandleScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
	{
		if (A != null)
		{
			int count = B.m_listScrollBars.Count;
			IList<ScrollBar> listScrollBars = B.m_listScrollBars;
			for (int index = count - 1; 0 <= index; index--)
			{
				ScrollBar scrollBar = listScrollBars[index];
				if (scrollBar.m_bMouseInteraction)
				{
					scrollBar.BQB(eventArguments, eventType, global::A.FC.C, bAllowFocusTakeoverIfExceedingOutOfGraphMouseUpDelay: true, bIsOutsideGraphArea);
					if (scrollBar.C != MouseItemBase.ObjectMouseState.Idle)
					{
						m_mouseObject.Item = scrollBar;
						return true;
					}
				}
			}
			B.HN = null;
		}
		return false;
	}

	protected virtual bool MouseDoubleClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
	{
		// By default a double-click is handled as a click, which also updates
		// m_pnMouseClickedCoord.
		return MouseClicked(eventArguments, eventType, chart);
	}

	public virtual bool MouseWheelScrolled(MouseEventArgs eventArguments, LightningChartUltimate chart)
	{
		return false;
	}

	/// <summary>
	/// Returns true for hover, gesture, Selected and Release states, and the first such item claims
	/// m_mouseObject.Item. An item that turns Idle while picked is released, unless it is an
	/// annotation with H set.
	/// </summary>
	protected virtual bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
	{
		if (!item.m_bMouseInteraction)
		{
			return false;
		}
		bool result = false;
		item.BQB(eventArguments, MouseEventType.Moved, global::A.FC.C, bAllowFocusTakeoverIfExceedingOutOfGraphMouseUpDelay: true, bIsOutsideGraphArea);
		if (item.C == MouseItemBase.ObjectMouseState.IdleMouseOver || item.C == MouseItemBase.ObjectMouseState.Drag || item.C == MouseItemBase.ObjectMouseState.Resize || item.C == MouseItemBase.ObjectMouseState.Rotate || item.C == MouseItemBase.ObjectMouseState.Selecting || item.C == MouseItemBase.ObjectMouseState.ContextMenuSelecting || item.C == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting || item.C == MouseItemBase.ObjectMouseState.Selected)
		{
			result = true;
			if (m_mouseObject.Item == null)
			{
				m_mouseObject.Item = item;
			}
		}
		else if (item.C == MouseItemBase.ObjectMouseState.IdleMouseOver || item.C == MouseItemBase.ObjectMouseState.Release)
		{
			if (m_mouseObject.Item == null)
			{
				m_mouseObject.Item = item;
			}
			result = true;
		}
		else if (item.C == MouseItemBase.ObjectMouseState.Idle && m_mouseObject.Item == item)
		{
			if (item is AnnotationBase)
			{
				AnnotationBase annotationBase = item as AnnotationBase;
				if (!annotationBase.H)
				{
					m_mouseObject.Item = null;
				}
			}
			else
			{
				m_mouseObject.Item = null;
			}
		}
		return result;
	}

	protected virtual bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
	{
		if (!item.m_bMouseInteraction)
		{
			return false;
		}
		item.BQB(eventArguments, MouseEventType.Down, global::A.FC.C, bAllowFocusTakeoverIfExceedingOutOfGraphMouseUpDelay: true, bIsOutsideGraphArea);
		// A non-idle item claims the press when nothing has claimed it yet. A Band with ACB set
		// can take over an earlier claim. The previous active item is idled when it is replaced.
		if (item.C != MouseItemBase.ObjectMouseState.Idle && (m_mouseObject.Item == null || (item is Band && (item as Band).ACB)))
		{
			m_mouseObject.Item = item;
			if (m_activeItem != item)
			{
				SetMousedItemToIdle(m_activeItem);
			}
			m_activeItem = item;
			return true;
		}
		return false;
	}

	protected bool HandleScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
	{
		if (A != null)
		{
			int count = B.m_listScrollBars.Count;
			IList<ScrollBar> listScrollBars = B.m_listScrollBars;
			for (int index = count - 1; 0 <= index; index--)
			{
				ScrollBar scrollBar = listScrollBars[index];
				if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, scrollBar))
				{
					if (scrollBar.MW == ScrollBar.VG.F)
					{
						B.HN = scrollBar;
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Focus takeover is disabled for releases. bExit becomes true if this item was picked or if
	/// BQB accepts the event. When the caller passes bMousedObjectFirst as true, the first
	/// accepting item keeps its state and later accepting items are idled.
	/// </summary>
	protected virtual void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
	{
		if (item.m_bMouseInteraction)
		{
			bExit |= m_mouseObject.Item == item;
			if (item.BQB(eventArguments, eventType, global::A.FC.C, bAllowFocusTakeoverIfExceedingOutOfGraphMouseUpDelay: false, bIsOutsideGraphArea))
			{
				if (!bMousedObjectFirst)
				{
					SetMousedItemToIdle(item);
				}
				bMousedObjectFirst = false;
				bExit = true;
				if (m_mouseObject.Item == null)
				{
					m_mouseObject.Item = item;
				}
			}
		}
	}

	/// <summary>
	/// Null is ignored. A non-idle state is saved in F before the item is set to Idle. G is always
	/// set, even for an item that was already idle. Only the first matching type branch applies its
	/// extra resets.
	/// </summary>
	protected static void SetMousedItemToIdle(MouseItemBase mib)
	{
		if (mib == null)
		{
			return;
		}
		if (mib.C != MouseItemBase.ObjectMouseState.Idle)
		{
			mib.F = mib.C;
			mib.C = MouseItemBase.ObjectMouseState.Idle;
		}
		mib.G = true;
		if (mib is AxisXYBase)
		{
			AxisXYBase axisXYBase = mib as AxisXYBase;
			axisXYBase.UG = AxisXYBase.j.A;
			axisXYBase.QH = AxisXYBase.h.A;
		}
		else if (mib is Axis3DBase)
		{
			Axis3DBase axis3DBase = mib as Axis3DBase;
			axis3DBase.UG = Axis3DBase.d.A;
			axis3DBase.TG = Axis3DBase.c.A;
			axis3DBase.XF = true;
		}
		else if (mib is AnnotationBase)
		{
			AnnotationBase annotationBase = mib as AnnotationBase;
			annotationBase.G = true;
		}
		else if (mib is Band)
		{
			Band band = mib as Band;
			band.ACB = false;
		}
		else if (mib is SeriesBaseXY)
		{
			(mib as SeriesBaseXY).CQB();
		}
	}

	/// <summary>
	/// Idles the picked, previous, active and previous active items, then clears all four
	/// references. An item held in several of them is simply idled again.
	/// </summary>
	internal virtual void ResetMousedItems()
	{
		if (m_mouseObject != null && m_mouseObject.Item is MouseItemBase)
		{
			MouseItemBase mib = m_mouseObject.Item as MouseItemBase;
			SetMousedItemToIdle(mib);
			m_mouseObject.Item = null;
		}
		SetMousedItemToIdle(m_previousMousedItem as MouseItemBase);
		SetMousedItemToIdle(m_previousActiveItem);
		SetMousedItemToIdle(m_activeItem);
		m_previousMousedItem = null;
		m_previousActiveItem = null;
		m_activeItem = null;
	}

	/// <summary>
	/// Copies the view's annotations into a list, moves the annotation, then clears the view list
	/// and refills it. action is compared to OrderChangeAction names. Unknown view types or a
	/// missing annotation leave the list untouched.
	/// </summary>
	internal void ChangeAnnotationOrder(AnnotationBase annotation, string action, ViewBase view)
	{
		List<AnnotationBase> list = null;
		if (view is ViewXY.ViewXY)
		{
			ViewXY.ViewXY viewXY = view as ViewXY.ViewXY;
			int count = viewXY.m_listAnnotations.Count;
			list = new List<AnnotationBase>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add((AnnotationBase)viewXY.m_listAnnotations[i]);
			}
		}
		else if (view is ViewPolar.ViewPolar)
		{
			ViewPolar.ViewPolar viewPolar = view as ViewPolar.ViewPolar;
			int count = viewPolar.m_listAnnotations.Count;
			list = new List<AnnotationBase>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add((AnnotationBase)viewPolar.m_listAnnotations[i]);
			}
		}
		else if (view is View3D.View3D)
		{
			View3D.View3D view3D = view as View3D.View3D;
			int count = view3D.m_listAnnotations.Count;
			list = new List<AnnotationBase>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add((AnnotationBase)view3D.m_listAnnotations[i]);
			}
		}
		else if (view is ViewPie3D.ViewPie3D)
		{
			ViewPie3D.ViewPie3D viewPie3D = view as ViewPie3D.ViewPie3D;
			int count = viewPie3D.m_listAnnotations.Count;
			list = new List<AnnotationBase>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add((AnnotationBase)viewPie3D.m_listAnnotations[i]);
			}
		}
		if (list == null)
		{
			return;
		}
		int index = list.IndexOf(annotation);
		if (index < 0)
		{
			return;
		}
		// For [a, b, c]: BringToFront on a gives [b, c, a], MoveBack on c gives [a, c, b], and
		// SendToBack on c gives [c, a, b]. Moves past either end, and unmatched actions, leave the
		// order as it was.
		if (action == OrderChangeAction.BringToFront.ToString())
		{
			list.RemoveAt(index);
			list.Add(annotation);
		}
		else if (action == OrderChangeAction.MoveBack.ToString())
		{
			if (index > 0)
			{
				list.RemoveAt(index);
				list.Insert(index - 1, annotation);
			}
		}
		else if (action == OrderChangeAction.MoveFront.ToString())
		{
			if (index < list.Count - 1)
			{
				list.RemoveAt(index);
				list.Insert(index + 1, annotation);
			}
		}
		else if (action == OrderChangeAction.SendToBack.ToString() && index > 0)
		{
			list.RemoveAt(index);
			list.Insert(0, annotation);
		}
		if (view is ViewXY.ViewXY)
		{
			ViewXY.ViewXY viewXY = view as ViewXY.ViewXY;
			viewXY.m_listAnnotations.Clear();
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				viewXY.m_listAnnotations.Add(list[i] as AnnotationXY);
			}
		}
		else if (view is ViewPolar.ViewPolar)
		{
			ViewPolar.ViewPolar viewPolar = view as ViewPolar.ViewPolar;
			viewPolar.m_listAnnotations.Clear();
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				viewPolar.m_listAnnotations.Add(list[i] as AnnotationPolar);
			}
		}
		else if (view is View3D.View3D)
		{
			View3D.View3D view3D = view as View3D.View3D;
			view3D.m_listAnnotations.Clear();
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				view3D.m_listAnnotations.Add(list[i] as Annotation3D);
			}
		}
		else if (view is ViewPie3D.ViewPie3D)
		{
			ViewPie3D.ViewPie3D viewPie3D = view as ViewPie3D.ViewPie3D;
			viewPie3D.m_listAnnotations.Clear();
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				viewPie3D.m_listAnnotations.Add(list[i] as Annotation3DPie);
			}
		}
	}

	/// <summary>
	/// Any change to an item list is reported as a property change of this view, with the list as
	/// the sender.
	/// </summary>
	protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
	{
		ChildPropertyChanged(this, sender, 0u, "");
	}
}
