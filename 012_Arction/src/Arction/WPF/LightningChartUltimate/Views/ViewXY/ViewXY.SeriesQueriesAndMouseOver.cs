/*
 * Collects the view's series from its per-type lists into combined lists, optionally filtered by X
 * axis, and routes mouse clicks and key presses to the view's interactive objects. The query
 * methods copy the lists in a fixed type order. The axis-filtered ones first call SetSubNodeOwners
 * on any series whose AssignedAxisX is null, then compare. MouseClicked offers an event to objects
 * in priority order: title, scroll bars, legend boxes, map annotations, axis labels, front
 * annotations and cursors, event markers, axes, selectable series, back cursors and back
 * annotations. It records the claiming object in m_lastMouse.Item. The cursor helpers pick zoom or
 * pan cursor shapes from modifier keys and the zoom/pan options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Arction.WPF.LightningChartUltimate.XYData;
using System.ComponentModel.Design;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using A = Arction.WPF.LightningChartUltimate;
using System.Windows.Controls;
using System.Windows.Threading;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Axes;
using System.Windows.Input;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Styles;
using E = Arction.WPF.LightningChartUltimate.EventMarkers;
using I = Arction.WPF.LightningChartUltimate.Indication;
using M = Arction.WPF.LightningChartUltimate.Maps;
using System.Linq;
using System.Windows.Media.Media3D;

using System.Collections;
using Arction.WPF.LightningChartUltimate.Views.ViewXY.DrawingSupport;


namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
	{
		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.
		/// </summary>
		[Description("Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.")]
		public IList<A.SeriesXY.PointLineSeriesBase> GetAllLineSeries()
		{
			// Add lists.
			var ret = new List<A.SeriesXY.PointLineSeriesBase>();

			// SampleDataSeries
			int series = this.m_listSampleDataSeries.Count;
			// Series are appended grouped by type: every sample data series first, then
			// point-line, then freeform. With all three lists empty the result is an empty list,
			// not null.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listSampleDataSeries[iSeries]);

			// PointLineSeries
			series = this.m_listPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listPointLineSeries[iSeries]);

			// FreeformPointLineSeries
			series = this.m_listFreeformPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listFreeformPointLineSeries[iSeries]);

			// The result is a new list, so adding to or removing from it leaves the view's own
			// lists unchanged. The series objects in it are the same instances the view holds.
			return ret;
		}

		/// <summary>
		/// Gets list of all series added into LineCollections.
		/// </summary>
		[Description("Gets list of all series added into LineCollections.")]
		public IList<A.SeriesXY.LineCollection> GetAllLineCollectionSeries()
		{
			// Add lists.
			var ret = new List<A.SeriesXY.LineCollection>();

			// LineCollection
			int series = this.m_listLineCollections.Count;
			// Each line collection is copied in list order into a fresh list. An empty source
			// gives an empty result.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listLineCollections[iSeries]);

			return ret;
		}
		/// <summary>
		/// Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.
		/// </summary>
		[Description("Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.")]
		public IList<A.SeriesXY.PointLineSeriesBase> GetLineSeriesOfAxisX(AxisX axisX)
		{
			// Add lists.
			var ret = new List<A.SeriesXY.PointLineSeriesBase>();

			// SampleDataSeries
			// Check owners.
			int series = this.m_listSampleDataSeries.Count;
			// Only series whose AssignedAxisX equals the given axis are kept, in list order.
			// Passing an axis that no series uses returns an empty list.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				// A series with no assigned X axis gets SetSubNodeOwners(this) before the test. So
				// the comparison below reads AssignedAxisX after that call. If it is still null,
				// the series matches only when axisX itself is null.
				A.SeriesXY.SampleDataSeries ser = this.m_listSampleDataSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			// PointLineSeries
			// Check owners.
			series = this.m_listPointLineSeries.Count;
			// Same owner check and filter as above, applied to point-line series. Matches are
			// appended after the sample data matches.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.PointLineSeries ser = this.m_listPointLineSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			// FreeformPointLineSeries
			// Check owners.
			series = this.m_listFreeformPointLineSeries.Count;
			// Same owner check and filter for freeform series. This keeps the result order sample
			// data, point-line, then freeform.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.FreeformPointLineSeries ser = this.m_listFreeformPointLineSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			// The query has a side effect: calling it can change owners on series that had no X
			// axis yet.
			return ret;
		}

		/// <summary>
		/// Gets all intensity series.
		/// </summary>
		public IList<A.SeriesXY.IntensitySeriesBase> GetAllIntensitySeries()
		{
			// Add lists.
			var ret = new List<A.SeriesXY.IntensitySeriesBase>();

			// IntensityGridSeries
			int series = this.m_listIntensityGridSeries.Count;
			// Grid series come first, then mesh series. Both must convert to IntensitySeriesBase
			// for the Add calls to compile.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listIntensityGridSeries[iSeries]);

			// IntensityMeshSeries
			series = this.m_listIntensityMeshSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listIntensityMeshSeries[iSeries]);

			return ret;
		}

		/// <summary>
		/// Gets list of series added into IntensityGridSeries and IntensityMeshSeries, belonging to given X axis.
		/// </summary>
		public IList<A.SeriesXY.IntensitySeriesBase> GetIntensitySeriesOfAxisX(AxisX axisX)
		{
			// Add lists.
			var ret = new List<A.SeriesXY.IntensitySeriesBase>();

			// IntensityGridSeries
			// Check owners.
			int series = this.m_listIntensityGridSeries.Count;
			// Same pattern as GetLineSeriesOfAxisX. An unassigned series is given owners via
			// SetSubNodeOwners(this) before its AssignedAxisX is compared with axisX.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.IntensityGridSeries ser = this.m_listIntensityGridSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			// IntensityMeshSeries
			// Check owners.
			series = this.m_listIntensityMeshSeries.Count;
			// Mesh matches are appended after all grid matches.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.IntensityMeshSeries ser = this.m_listIntensityMeshSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.
		/// </summary>
		[Description("Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.")]
		public IList<A.SeriesXY.PointLineSeriesBase> Get2DDataSeries()
		{
			// Add lists.
			var ret = new List<A.SeriesXY.PointLineSeriesBase>();

			// SampleDataSeries
			int series = this.m_listSampleDataSeries.Count;
			// Extends GetAllLineSeries with high-low and area series. Adding them to this list
			// means both types convert to PointLineSeriesBase.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listSampleDataSeries[iSeries]);

			// PointLineSeries
			series = this.m_listPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listPointLineSeries[iSeries]);

			// FreeformPointLineSeries
			series = this.m_listFreeformPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listFreeformPointLineSeries[iSeries]);

			// HighLowSeries
			series = this.m_listHighLowSeries.Count;
			// High-low series follow the three line series groups, and area series come last.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listHighLowSeries[iSeries]);

			// AreaSeries
			series = this.m_listAreaSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listAreaSeries[iSeries]);



			return ret;
		}

		/// <summary>
		/// Get list of all highlow series.
		/// </summary>
		[Description("Get list of all highlow series.")]
		public IList<A.SeriesXY.HighLowSeriesBase> GetAllHighLowSeries()
		{
			// Add lists.
			var ret = new List<A.SeriesXY.HighLowSeriesBase>();

			// HighLowSeries
			int series = this.m_listHighLowSeries.Count;
			// Area series are added to a HighLowSeriesBase list here, so they convert to that
			// base. High-low series come before area series in the result.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listHighLowSeries[iSeries]);

			// AreaSeries
			series = this.m_listAreaSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listAreaSeries[iSeries]);

			return ret;
		}

		/// <summary>
		/// Get list of highlow series belonging to given X axis
		/// </summary>
		[Description("Get list of highlow series belonging to given X axis")]
		public IList<A.SeriesXY.HighLowSeriesBase> GetHighLowSeriesOfAxisX(AxisX axisX)
		{
			// Add lists.
			var ret = new List<A.SeriesXY.HighLowSeriesBase>();

			// HighLowSeries
			// Check owners.
			int series = this.m_listHighLowSeries.Count;
			// Same owner-fixing filter, applied to high-low series and then area series.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.HighLowSeries ser = this.m_listHighLowSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			// AreaSeries
			// Check owners.
			series = this.m_listAreaSeries.Count;
			// Area matches follow all high-low matches.
			for (int iSeries = 0; iSeries < series; iSeries++)
			{
				A.SeriesXY.AreaSeries ser = this.m_listAreaSeries[iSeries];
				// Series has a subnode.
				if (ser.AssignedAxisX == null)
					ser.SetSubNodeOwners(this);

				if (ser.AssignedAxisX == axisX)
				{
					ret.Add(ser);
				}
			}

			return ret;
		}

		/// <summary>
		/// Finds out if the given mouse coordinate is over graph area
		/// </summary>
		[Description("Finds out if the given mouse coordinate is over graph area")]
		public bool IsMouseOverGraphArea(int x, int y)
		{
			// Delegates to MouseOverGraph, which tests the point against the margins of the
			// drawing area.
			return this.MouseOverGraph(x, y);
		}

		/// <summary>
		/// Gets all series.
		/// </summary>
		[Description("Gets all series")]
		public IList<A.SeriesXY.SeriesBaseXY> GetAll2DSeries()
		{
			// The order here differs from GetAllLineSeries: freeform series come first, then
			// point-line, then sample data, followed by every other type. MouseClicked walks this
			// list for legend box checkboxes and drill-downs, so the order decides which series is
			// tested first.
			var ret = new List<A.SeriesXY.SeriesBaseXY>();

			// Place all series added into list.

			// FreeformPointLineSeries
			int series = this.m_listFreeformPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listFreeformPointLineSeries[iSeries]);

			// PointLineSeries
			series = this.m_listPointLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listPointLineSeries[iSeries]);

			// SampleDataSeries
			series = this.m_listSampleDataSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listSampleDataSeries[iSeries]);

			// LineCollection
			series = this.m_listLineCollections.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listLineCollections[iSeries]);

			// ConstantLineSeries
			series = this.m_listConstantLineSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listConstantLineSeries[iSeries]);

			// BarSeries
			series = this.m_listBarSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listBarSeries[iSeries]);

			// BandSeries
			series = this.m_listBands.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listBands[iSeries]);

			// StockStickSeries
			series = this.m_listStockStickSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listStockStickSeries[iSeries]);

			// HighLowSeries
			series = this.m_listHighLowSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listHighLowSeries[iSeries]);

			// AreaSeries
			series = this.m_listAreaSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listAreaSeries[iSeries]);

			// IntensityGridSeries
			series = this.m_listIntensityGridSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listIntensityGridSeries[iSeries]);

			// IntensityMeshSeries
			series = this.m_listIntensityMeshSeries.Count;
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listIntensityMeshSeries[iSeries]);

			// PolygonSeries
			series = this.m_listPolygonSeries.Count;
			// Polygon series are appended last. The list holds every series type this view keeps
			// in its own lists.
			for (int iSeries = 0; iSeries < series; iSeries++)
				ret.Add(this.m_listPolygonSeries[iSeries]);
			return ret;
		}

		/// <summary>
		/// Creates new 2D axis if needed.
		/// </summary>
		public void CreateDefaultAxes()
		{
			// Checks that 2D view has at least one set of axis assigned.
			this.CreateNewAxisXIfRequired();
			// Calls the X and Y axis creators in that order. Each helper only creates an axis when
			// it judges one is required.
			this.CreateNewAxisYIfRequired();
		}

		/// <summary>
		/// Returns true only when it set one of the three zoom cursors. A non-Off aspect ratio
		/// forces both shiftDown and ctrlDown to false, so with aspect ratio on it never sets a
		/// zoom cursor.
		/// </summary>
		internal bool ManageScaleSelectionCursors(ModifierKeys modifiers)
		{
			// Check if aspect ratio is on.
			// Then no zooming may be done at all (actually zooming does nothing). Use pan only.
			// In this case enable default cursors.
			var av = this.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
			var aspectOn = av != ViewAspectRatio.Off;

			// A modifier counts only if its option flag is enabled and the key is in the mask.
			// Example: Shift held with m_bShiftEnabled true and aspect ratio Off sets shiftDown to
			// true.
			var shiftDown = !aspectOn && m_zoomPanOptions.m_bShiftEnabled && (modifiers & ModifierKeys.Shift) != 0;
			var ctrlDown = !aspectOn && m_zoomPanOptions.m_bCtrlEnabled && (modifiers & ModifierKeys.Control) != 0;
			var changed = false;
			// Show zoom cursors depending on key modifiers.
			if (shiftDown && ctrlDown != false)
			{
				// Shift and Ctrl together, with both options enabled, select the combined XY zoom
				// cursor. This case is tested before the single-key cases.
				this.SetMouseCursor(MouseCursors.ZoomXY);
				changed = true;
			}
			else if (shiftDown)
			{
				this.SetMouseCursor(MouseCursors.ZoomX);
				changed = true;
			}
			else if (ctrlDown)
			{
				this.SetMouseCursor(MouseCursors.ZoomY);
				changed = true;
			}
			else if (graph != null)
			{
				// With no active modifier, the cursor is reset only if it currently shows one of
				// the zoom cursors. Any other cursor set elsewhere is left as it is, and the
				// method returns false.
				if (graph.Cursor == MouseCursors.ZoomX ||
					graph.Cursor == MouseCursors.ZoomY ||
					graph.Cursor == MouseCursors.ZoomXY)
				{
					// Do not change from custom user specified cursors.
					this.SetMouseCursor(MouseCursors.Default);
				}
			}
			return changed;
		}

		/// <summary>
		/// Picks the pan cursor shape from m_panDirection. A direction other than the three tested
		/// leaves the cursor unchanged.
		/// </summary>
		internal bool ManagePanCursors(ModifierKeys modifiers)
		{
			// Show pan cursor depending on pan mode.
			if (m_zoomPanOptions.m_panDirection == PanDirection.Both)
				this.SetMouseCursor(MouseCursors.Pan);
			else if (m_zoomPanOptions.m_panDirection == PanDirection.Horizontal)
				this.SetMouseCursor(MouseCursors.PanX);
			else if (m_zoomPanOptions.m_panDirection == PanDirection.Vertical)
				this.SetMouseCursor(MouseCursors.PanY);
			// The return value does not depend on the cursor change: it is true only when the
			// view's mouse mode is Idle.
			return this.m_mouseMode == ViewXY.MouseMode.Idle;
		}

		internal void KeyDown(Key key, ModifierKeys modifiers, FastMoveKeyDown fastMoveKeyDown)
		{
			// Nothing is done while m_graphContextMenu is null.
			if (this.m_graphContextMenu == null)
				return;

			// Zoom cursors are considered only when the left or right button is set to zoom, or
			// wheel zooming is not None.
			var hasZoomButton = (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom ||
				m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom);

			// Key-driven cursor updates happen only when no object is recorded as moused. This way
			// a hovered item keeps its own cursor.
			if (m_lastMouse.Item == null)
			{
				// Handle zooming keys.
				if (fastMoveKeyDown == FastMoveKeyDown.Fast || fastMoveKeyDown == FastMoveKeyDown.Normal)
				{
					if (hasZoomButton || m_zoomPanOptions.m_mouseWheelZooming != AxisMouseDragMode.None)
					{
						this.ManageScaleSelectionCursors(modifiers);
					}
				}
			}
		}

		protected override bool MouseOverGraph(int x, int y)
		{
			if (this.graph == null)
				return false;

			// All four bounds are inclusive. Example: left margin 50, DrawWidth 800, right margin
			// 20 accepts x from 50 through 780. The Y range is handled the same way with the top
			// and bottom margins.
			return x >= m_iMarginLeft && x <= graph.DrawWidth - m_iMarginRight && y >= m_iMarginTop && y <= (graph.DrawHeight) - m_iMarginBottom;
		}

		/// <summary>
		/// Returns true as soon as an object claims the event, so lower-priority objects and the
		/// later map check are skipped. The return value tells the caller whether any item took the
		/// click.
		/// </summary>
		protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (this.graph == null)
				return false;

			// Base.
			base.MouseClicked(eventArguments, eventType, chart);

			// select gathers claims from cursors, markers, axes and selectable series that do not
			// return at once. It is tested at fixed points to stop further handling.
			var select = false;
			// This value is passed unchanged to every child MouseClicked call below.
			bool mouseInView = !m_bMouseIsOverGraph;
			int iCurrX = chart.MouseX;
			int iCurrY = chart.MouseY;

			// Title
			if (this.graph.m_title != null && this.graph.m_title.m_bVisible && this.graph.m_title.m_bMouseInteraction)
			{
				// Treat as if is over view always.
				this.graph.m_title.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
				// Any non-Idle title state means the title took the event. It becomes the last
				// moused item so later events go to it first.
				if (this.graph.m_title.MouseState != MouseItemBase.ObjectMouseState.Idle)
				{
					this.m_lastMouse.Item = this.graph.m_title;
					return true;
				}
			}

			// Scroll bars
			if (this.HandleScrollBarsClicked(eventArguments, eventType, mouseInView))
				return true;

			// Legend box
			if (this.m_legendBox != null && this.m_legendBox.m_bVisible && this.m_legendBox.m_bMouseInteraction)
			{

				// The hit test uses the legend box border rectangle with inclusive edges, in chart
				// mouse coordinates.
				if (iCurrX >= m_legendBox.m_borderRect.X &&
					iCurrX <= m_legendBox.m_borderRect.Right &&
					iCurrY >= m_legendBox.m_borderRect.Y &&
					iCurrY <= m_legendBox.m_borderRect.Bottom)
				{
					// Every series from GetAll2DSeries is cast to LegendBoxMouseObject, so each
					// series type in that list has to be one or the cast throws.
					var listSeries = this.GetAll2DSeries();
					// Hover references are cleared before the series are tested again, so only the
					// entry under the mouse now can set them.
					this.m_legendBox.m_legendBoxCheckBoxHover = null;
					this.m_legendBox.m_legendBoxOpenDrillDownHover = null;
					// In checkbox mode the first series whose checkbox or title takes the click
					// ends the method. Drill-down entries are tested only when checkboxes are
					// hidden and m_bMoveFromSeriesTitle is false.
					if (this.m_legendBox.m_bShowCheckboxes)
					{
						// Go through checkboxes and titles.
						foreach (var ser in listSeries)
						{
							var ser3 = (A.LegendBoxMouseObject)ser;
							var res = ser3.ChangeCheckboxState(iCurrX, iCurrY, this.m_legendBox, this);
							if (res)
							{
								return true;
							}
						}
					}
					else if (!this.m_legendBox.m_bMoveFromSeriesTitle)
					{
						// Go through opendrilldowns.
						foreach (var ser in listSeries)
						{
							var ser3 = (A.LegendBoxMouseObject)ser;
							var res = ser3.OpenDrillDown(iCurrX, iCurrY, this.m_legendBox, this);
							if (res)
							{
								return true;
							}
						}
					}
				}

				// General legend box checker
				this.m_legendBox.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
				if (this.m_legendBox.MouseState != MouseItemBase.ObjectMouseState.Idle)
				{
					this.m_lastMouse.Item = this.m_legendBox;
					return true;
				}
			}

			// Is map view
			if (this.m_map != null && 0 < this.m_map.m_listTileLayers.Count)
			{
				// Tile layers are tested from the last index down, so a later layer gets first
				// chance at the click. Invisible layers are skipped, as are the two excluded layer
				// types.
				for (int iLayer = this.m_map.m_listTileLayers.Count - 1; 0 <= iLayer; iLayer--)
				{
					var layer = this.m_map.m_listTileLayers[iLayer];
					if (layer.m_bVisible && layer.m_layerType != M.TileLayer.LayerType.InvisibleMapPolylinesPolygons && layer.m_layerType != M.TileLayer.LayerType.Satellite)
					{
						var fenteToLegendBox = layer.m_fenteToConfig.m_fenteToLegendBox;
						if (fenteToLegendBox.m_bVisible && fenteToLegendBox.m_bMouseInteraction)
						{
							// Legend box
							fenteToLegendBox.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
							if (fenteToLegendBox.MouseState != MouseItemBase.ObjectMouseState.Idle)
							{
								m_lastMouse.Item = fenteToLegendBox;
								return true;
							}
						}
					}
				}
			}


			// Map annotations are not tested while panning. They never claim the event, so
			// processing goes on after them.
			if (this.m_mouseMode != ViewXY.MouseMode.Panning)
			{

				if (this.graph.m_annotationMapPowered != null)
				{

					var annot = this.graph.m_annotationMapPowered;

					// Mouse interaction is turned on only for this call. Afterwards drag is
					// cleared and the drag status set to No, so this annotation never stays in a
					// drag between events.
					annot.m_bMouseInteraction = true;
					annot.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
					if (annot.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						// Any non-Idle state fires the graph's click handler for this annotation.
						graph.m_annotationMapPowered_MouseClick(annot, eventArguments);
					}
					annot.m_bMouseInteraction = false;
					annot.drag = false;
					annot.m_ds = Annotations.AnnotationBase.DragStatus.No;
				}

				if (this.graph.m_annotationMapPoweredFenteTo != null)
				{

					var annot = this.graph.m_annotationMapPoweredFenteTo;

					// Same temporary enable, notify, then reset sequence as the annotation above.
					annot.m_bMouseInteraction = true;
					annot.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
					if (annot.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						graph.m_annotationMapPoweredFenteTo_MouseClick(annot, eventArguments);
					}
					annot.m_bMouseInteraction = false;
					annot.drag = false;
					annot.m_ds = Annotations.AnnotationBase.DragStatus.No;
				}
			}

			// Axes labels.
			int yAxisLabelCount = this.m_graphYAxisLabels.Count;
			// Axis label groups are tested in a fixed order: Y, X, Y high, Y low, then X negative.
			// Within each group the highest index goes first, and the first label that leaves Idle
			// claims the event.
			if (yAxisLabelCount > 0)
			{
				for (int iLabel = yAxisLabelCount - 1; 0 <= iLabel; iLabel--)
				{
					// Entries without a label object are skipped.
					if (this.m_graphYAxisLabels[iLabel].m_graphAxisLabel != null)
					{
						var titleInterface = this.m_graphYAxisLabels[iLabel].m_graphAxisLabel;
						titleInterface.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (titleInterface.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							this.m_lastMouse.Item = titleInterface;
							return true;
						}
					}
				}
			}
			int xAxisLabelCount = this.m_graphXAxisLabels.Count;
			if (xAxisLabelCount > 0)
			{
				for (int iLabel = xAxisLabelCount - 1; 0 <= iLabel; iLabel--)
				{
					if (this.m_graphXAxisLabels[iLabel].m_graphAxisLabel != null)
					{
						var titleInterface = this.m_graphXAxisLabels[iLabel].m_graphAxisLabel;
						titleInterface.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (titleInterface.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							this.m_lastMouse.Item = titleInterface;
							return true;
						}
					}
				}
			}
			int yAxisHighLabelCount = this.m_graphYAxisHighLabels.Count;
			if (yAxisHighLabelCount > 0)
			{
				for (int iLabel = yAxisHighLabelCount - 1; 0 <= iLabel; iLabel--)
				{
					if (this.m_graphYAxisHighLabels[iLabel].m_graphAxisLabel != null)
					{
						var titleInterface = this.m_graphYAxisHighLabels[iLabel].m_graphAxisLabel;
						titleInterface.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (titleInterface.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							this.m_lastMouse.Item = titleInterface;
							return true;
						}
					}
				}
			}
			int yAxisLowLabelCount = this.m_graphYAxisLowLabels.Count;
			if (yAxisLowLabelCount > 0)
			{
				for (int iLabel = yAxisLowLabelCount - 1; 0 <= iLabel; iLabel--)
				{
					if (this.m_graphYAxisLowLabels[iLabel].m_graphAxisLabel != null)
					{
						var titleInterface = this.m_graphYAxisLowLabels[iLabel].m_graphAxisLabel;
						titleInterface.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (titleInterface.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							this.m_lastMouse.Item = titleInterface;
							return true;
						}
					}
				}
			}
			int xAxisNegativeLabelCount = this.m_graphXAxisNegativeLabels.Count;
			if (xAxisNegativeLabelCount > 0)
			{
				for (int iLabel = xAxisNegativeLabelCount - 1; 0 <= iLabel; iLabel--)
				{
					if (this.m_graphXAxisNegativeLabels[iLabel].m_graphAxisLabel != null)
					{
						var titleInterface = this.m_graphXAxisNegativeLabels[iLabel].m_graphAxisLabel;
						titleInterface.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (titleInterface.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							this.m_lastMouse.Item = titleInterface;
							return true;
						}
					}

				}
			}

			// Annotations.
			int annotationCount = this.graph.m_annotations.Count;
			// Front annotations are tested from the highest index down, so a later annotation wins
			// over an earlier one at the same point. Those marked behind wait until after cursors,
			// markers and axes.
			for (int iAnnotation = annotationCount - 1; iAnnotation >= 0; iAnnotation--)
			{
				AnnotationXY annotation = this.graph.m_annotations[iAnnotation];
				// Check front annotations.
				if (!annotation.m_bBehind)
				{
					annotation.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
					if (annotation.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						this.m_lastMouse.Item = annotation;
						// At most one annotation in m_listAnnotations keeps its drag flag. Each
						// other annotation that was dragging is cleared and marked for update.
						if (annotation.drag)
						{
							// Remove drag from other notes.
							bool changedDrag = false;
							foreach (AnnotationXY annot2 in m_listAnnotations)
							{
								if (annot2 != annotation)
								{
									if (annot2.drag)
									{
										annot2.drag = false;
										annot2.SetToBeUpdated();
										changedDrag = true;
									}
								}
							}
							if (changedDrag)
							{
								// The view is notified once, after the loop, only if some other
								// annotation lost its drag flag.
								this.ChildPropertyChanged(this, this, 0, "");
							}
						}
						return true;
					}
				}
			}

			// Cursors
			int cursorCount = this.m_listCursors.Count;
			// lastMouse holds the cursor that was already dragging before this event, or else the
			// first cursor that claims it. Front cursors go in forward order and none of them
			// returns early, so every front cursor sees the event.
			LineSeriesCursor lastMouse = null;
			for (int iCursor = 0; iCursor < cursorCount; iCursor++)
			{
				LineSeriesCursor cursor = this.m_listCursors[iCursor];
				// Check front cursors.
				if (!cursor.m_bBehind)
				{
					if (cursor.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						lastMouse = cursor;
					}
					cursor.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
					if (cursor.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						// When several cursors claim the event, m_lastMouse.Item ends up as the
						// last one in list order.
						this.m_lastMouse.Item = cursor;
						if (lastMouse == null)
							lastMouse = cursor;
						select = true;
					}
				}
			}
			if (lastMouse != null)
			{
				// If the remembered cursor is not the one now recorded as moused, it is kept in
				// m_lastMouseLastDrag.
				if (lastMouse != this.m_lastMouse.Item)
				{
					this.m_lastMouseLastDrag = lastMouse;
				}
			}

			// Markers
			var list2DSeries = this.graph.GetAllSeries();
			int markerCount = this.m_listChartEventMarkers.Count;
			// Chart event markers go from the highest index down. The first marker that leaves
			// Idle ends the method.
			for (int iMarker = markerCount - 1; 0 <= iMarker; iMarker--)
			{
				ChartEventMarker marker = this.m_listChartEventMarkers[iMarker];
				select |= marker.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
				if (marker.MouseState != MouseItemBase.ObjectMouseState.Idle)
				{
					// A marker that is active but not under the mouse is set back to idle. One
					// under the mouse becomes the moused item, unless a cursor found above is
					// hovered.
					if (!marker.m_bMouseOver)
					{
						// Mouse is not over object so un-hover it.
						ViewXY.SetMousedItemToIdle(marker);
					}
					else
					{
						// Mouse may be over marker but not over cursor.
						// In this case all mouse hovers should be handled using cursor.
						if (lastMouse != null && lastMouse.m_bMouseOver)
						{
							// Mouse is over new cursor, so un-hover current marker.
							this.m_lastMouse.Item = lastMouse;
							// The hovered cursor takes priority over the marker. The marker is set
							// idle and the cursor is recorded before returning.
							ViewXY.SetMousedItemToIdle(marker);
							// New cursor will be hovered in next loop.
							return true;
						}
						this.m_lastMouse.Item = marker;
					}

					return true;
				}
			}

			// Go through all series to get series markers.
			foreach (var series in list2DSeries)
			{
				// Only three series base types carry series event markers. Any other series leaves
				// list2 null and is skipped.
				IList<A.EventMarkers.SeriesEventMarker> list2 = null;
				if (series is A.SeriesXY.PointLineSeriesBase)
				{
					list2 = (series as A.SeriesXY.PointLineSeriesBase).m_listSeriesEventMarkers;
				}
				else if (series is A.SeriesXY.StockSeries)
				{
					list2 = (series as A.SeriesXY.StockSeries).m_listSeriesEventMarkers;
				}
				else if (series is A.SeriesXY.HighLowSeriesBase)
				{
					list2 = (series as A.SeriesXY.HighLowSeriesBase).m_listSeriesEventMarkers;
				}

				if (list2 != null)
				{
					var markerCount2 = list2.Count;
					// Each series' markers go from the highest index down. Unlike chart markers
					// they do not return at once: every marker of every series is processed, and
					// the select check after the loop ends the method.
					for (int iMarker = markerCount2 - 1; 0 <= iMarker; iMarker--)
					{
						var marker = list2[iMarker];
						marker.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
						if (marker.MouseState != MouseItemBase.ObjectMouseState.Idle)
						{
							if (!marker.m_bMouseOver)
							{
								// Mouse is not over object so un-hover it.
								ViewXY.SetMousedItemToIdle(marker);
							}
							else
							{
								// Mouse may be over marker but not over cursor.
								// In this case all mouse hovers should be handled using cursor.
								if (lastMouse != null && lastMouse.m_bMouseOver)
								{
									// Mouse is over new cursor, so un-hover current marker.
									this.m_lastMouse.Item = lastMouse;
									// As with chart markers, a hovered cursor takes the moused
									// slot and the marker is set idle.
									ViewXY.SetMousedItemToIdle(marker);
									// New cursor will be hovered in next loop.
									return true;
								}
								this.m_lastMouse.Item = marker;
							}
							select = true;
						}
					}
				}
			}

			// If a series marker was found don´t do other mouse operations.
			if (select)
				return true;

			// Axes.
			if (this.m_listYAxes != null)
			{
				// Every Y axis and then every X axis gets the event. If more than one claims it,
				// the last one becomes the moused item. The claim is read from
				// m_axisMouseClickSelect, not MouseState.
				foreach (AxisY axisY in this.m_listYAxes)
				{
					axisY.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
					if (axisY.m_axisMouseClickSelect != MouseItemBase.ObjectMouseState.Idle)
					{
						select = true;
						this.m_lastMouse.Item = axisY;
					}
				}
			}
			if (this.m_listXAxes != null)
			{
				foreach (AxisX axisX in this.m_listXAxes)
				{
					axisX.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, true, mouseInView);
					if (axisX.m_axisMouseClickSelect != MouseItemBase.ObjectMouseState.Idle)
					{
						select = true;
						this.m_lastMouse.Item = axisX;
					}
				}
			}

			// Has no cursor hover.
			var emptyToBe = this.m_lastMouse.Item == null;
			select |= this.UpdateCursorStateCursorSelectable(eventArguments, eventType, mouseInView, ref emptyToBe, list2DSeries);

			// If any other object takes select skip pan & others.
			if (select)
				return true;

			// Cursors
			for (int iCursor = 0; iCursor < cursorCount; iCursor++)
			{
				LineSeriesCursor cursor = this.m_listCursors[iCursor];
				// Check back cursors.
				if (cursor.m_bBehind)
				{
					if (cursor.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						lastMouse = cursor;
					}
					cursor.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
					if (cursor.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						this.m_lastMouse.Item = cursor;
						if (lastMouse == null)
							lastMouse = cursor;
						select = true;
					}
				}
			}
			if (lastMouse != null)
			{
				if (lastMouse != this.m_lastMouse.Item)
				{
					this.m_lastMouseLastDrag = lastMouse;
				}
			}

			// If any other object takes select skip series & others.
			if (select)
				return true;

			// Annotations.
			annotationCount = this.graph.m_annotations.Count;
			// Behind annotations come last and follow the same highest-index-first order and
			// single-drag rule as the front ones.
			for (int iAnnotation = annotationCount - 1; iAnnotation >= 0; iAnnotation--)
			{
				AnnotationXY annotation = this.graph.m_annotations[iAnnotation];
				// Check back annotations.
				if (annotation.m_bBehind)
				{
					annotation.MouseClicked(eventArguments, eventType, MouseActionMode.Drag, false, mouseInView);
					if (annotation.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						this.m_lastMouse.Item = annotation;
						if (annotation.drag)
						{
							// Remove drag from other notes.
							bool changedDrag = false;
							foreach (AnnotationXY annot2 in m_listAnnotations)
							{
								if (annot2 != annotation)
								{
									if (annot2.drag)
									{
										annot2.drag = false;
										annot2.SetToBeUpdated();
										changedDrag = true;
									}
								}
							}
							if (changedDrag)
							{
								this.ChildPropertyChanged(this, this, 0, "");
							}
						}
						return true;
					}
				}
			}

			// Reached only when nothing claimed the event. The scroll bar mode update runs before
			// the map button check.
			this.ManageModeScrollBarChange(eventArguments);

			// Maptype control button check
			var re1 = false;
			// Only a MouseButtonEventArgs with the left button changed counts. Move events and
			// other buttons leave re1 false, so the map type button check is skipped for them.
			if (eventArguments is MouseButtonEventArgs)
				re1 = ((MouseButtonEventArgs)eventArguments).ChangedButton == MouseButton.Left;

			if (this.m_map != null)
			{
				if (this.m_map.Provider != null)
				{
					if (re1)
					{
						// The check needs both a map and a provider. It uses the layer index the
						// map recorded as under the mouse.
						m_map.MapTypeControlButtonCheck(m_map.Provider, m_map.m_iMouseOverMapItemLayer);
					}
				}
			}

			// False tells the caller that no object took the event, even if the map type button
			// check ran.
			return false;
		}

	}

}
