/*
 * Lets a chart item be dragged with the mouse. OnMouseAction turns a press on the item (Selecting)
 * into Drag once the cursor has moved past a pixel tolerance. While dragging it tracks the pixel
 * deltas and ends the drag on mouse up. SetItemDragPosition converts the cursor point into axis
 * values, picking XY or polar axes from the active view and the owner object, with the view's
 * first axis as a fallback. OnMouseDrag raises MovedByMouse only when the base drag handling asked
 * for no refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.LightningChartUltimate.SeriesXY; 
using Arction.LightningChartUltimate.SeriesPolar; 
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.TypeConverters; 
using Arction.LightningChartUltimate.Serializing;

namespace Arction.LightningChartUltimate
{
	#region MouseMoveItem

	/// <summary>
	/// Mouse action base class. Handles basic mouse manouvers.
	/// </summary>
	[Serializable]		
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Mouse action base class, handles basic mouse manouvers.")]    
	public class MouseMoveItem : MouseItemBase
	{

		#region Public Events

		/// <summary>
		/// Raised through the parent chart from OnMouseDrag while the item is in Drag state.
		/// </summary>
		[Description("Moved by mouse.")]
		public virtual event MouseEventHandler MovedByMouse;

		#endregion

		#region Internal Variables

		/// <summary>
		/// Set when a drag starts and on each drag position update; cleared by ResetLocation and by
		/// turning MoveByMouse off.
		/// </summary>
		[NonSerialized]
		internal bool m_bItemMoved = false;

		/// <summary>
		/// Fallback axes for SetItemDragPosition when the owner is neither an XY series nor an
		/// axis.
		/// </summary>
		[NonSerialized]
		internal Arction.LightningChartUltimate.Axes.AxisX m_axisX = null;

		[NonSerialized]
		internal Arction.LightningChartUltimate.Axes.AxisY m_axisY = null;

		/// <summary>
		/// Starting polar axis in polar view, replaced when the owner or the item itself provides
		/// one.
		/// </summary>
		[NonSerialized]
		internal Arction.LightningChartUltimate.Axes.AxisPolar m_axisPolar = null;

		#endregion

		#region Private Variables

		internal bool m_bMoveByMouse = true;
		/// <summary>
		/// Last drag position in axis values, or raw pixels when no conversion was possible; NaN
		/// until the first drag update.
		/// </summary>
		[NonSerialized]
		internal PointDouble2D m_pointItemDragPosition = new PointDouble2D(Double.NaN, Double.NaN);

		/// <summary>
		/// Pixels the mouse must move, summed over X and Y, before Selecting becomes Drag.
		/// </summary>
		[NonSerialized]
		protected int m_iMouseDragDistanceTolerance = 5;

		#endregion

		#region Constructor

		public MouseMoveItem() {}

		public MouseMoveItem(IChartNode owner) : base(owner) {}

		~MouseMoveItem()
		{
			m_axisPolar = null;
			m_axisX = null;
			m_axisY = null;
		}

		#endregion

		#region SetProperCursor

		public override void SetProperCursor()
		{
			base.SetProperCursor ();
			// Resize keeps whatever cursor the base class set.
			if(m_editState == ObjectMouseState.Drag) 
				SetChartCursor(Cursors.Hand);
			else if(m_editState == ObjectMouseState.Resize) 
				return;
			else 
				SetChartCursor(MouseCursors.Default);
		}

		#endregion

		#region IChartMouseAction Members

		internal override bool OnMouseAction(MouseEventArgs e, MouseEventType type,  A.FC scanResult, bool secondScan, bool thirdScan)
		{
			bool repaint = base.OnMouseAction (e, type, scanResult, secondScan, thirdScan);

			// A drag can start only when moving by mouse is allowed and the item is being
			// selected.
			if(false != m_bMoveByMouse && m_editState == ObjectMouseState.Selecting ) 
			{
				if( type == MouseEventType.Moved) 
				{
					int diffX = Math.Abs(m_iMouseX - m_iMouseX0);
					int diffY = Math.Abs(m_iMouseY - m_iMouseY0);
					// The comparison is strict. From (10,10) to (13,13) the sum is 6, which is
					// more than 5, so the drag starts. Moving to (12,13) gives a sum of exactly 5,
					// so the state stays Selecting.
					if( m_iMouseDragDistanceTolerance < diffX + diffY)
					{
						m_editState = ObjectMouseState.Drag;
						m_bItemMoved=true;
						SetItemDragStartPosition();
					}
				}
			}

			// Runs for every event while dragging, including the one that started it, so the
			// deltas always measure from the press point.
			if(m_editState == ObjectMouseState.Drag) 
			{
				dragDeltaX = m_iMouseX - m_iMouseX0;
				dragDeltaY = m_iMouseY - m_iMouseY0;
				SetItemDragPosition(m_iMouseX, m_iMouseY);
				repaint = true;
			}

			// On release the final position is recorded and the item returns to hover state. The
			// cursor is reset only on the first scan.
			if (m_editState == ObjectMouseState.Drag && type == MouseEventType.Up)
			{
				if (!secondScan)
					SetChartCursor (MouseCursors.Default);
				m_editState = ObjectMouseState.IdleMouseOver;
				SetItemDragPosition(m_iMouseX, m_iMouseY);
				repaint = true;
			}
			else if (m_stateLast != ObjectMouseState.Idle && type == MouseEventType.Up) 
			{
				if (m_editState != ObjectMouseState.Open && m_editState != ObjectMouseState.Selected)
					m_editState = ObjectMouseState.Release;
				repaint = true;
			}
	
			// Drag, resize and rotate count as changes on every event, even when the state itself
			// is unchanged.
			stateChanged = (m_stateLast != m_editState || m_editState == ObjectMouseState.Drag || m_editState == ObjectMouseState.Resize || m_editState == ObjectMouseState.Rotate);

			return repaint;
		}

		/// <summary>
		/// Sets the shapes drag position based on Chart coordinates.
		/// </summary>
		/// <param name="x">x coordinate</param>
		/// <param name="y">y coordinate</param>
		protected virtual void SetItemDragPosition(int x, int y)
		{
			// Raw pixel values remain the result when there is no parent chart or no usable axis
			// pair.
			double xValue = x;
			double yValue = y;
			m_bItemMoved=true;
			if(this.m_parentChart!=null) 
			{
				if(m_parentChart.m_chartType == ActiveView.ViewXY)
				{
					Views.ViewXY.ViewXY view = m_parentChart.m_viewXY;
					AxisX axisX = null;
					AxisY axisY = null;
					
					if (m_owner is SeriesBaseXY)
					{
						SeriesBaseXY sBaseXY = m_owner as SeriesBaseXY;
						// A band bound to X takes its X axis. Otherwise only its Y axis is used,
						// and X falls back to the view's first X axis.
						if(sBaseXY is Band)
						{
							if((sBaseXY as Band).m_enumBinding == SeriesPointsBindMode.X)
								axisX = sBaseXY.m_axisX;
							axisY = sBaseXY.m_axisY;
						}
						else
						{
							axisX = sBaseXY.m_axisX;
							axisY = sBaseXY.m_axisY;
						}
					}
					else if (m_owner is AxisX)
					{
						axisX = m_owner as AxisX;
					}
					else if (m_owner is AxisY)
					{
						axisY = m_owner as AxisY;
					}
					else 
					{
						axisX = m_axisX;
						axisY = m_axisY;
					}
					
					// Any axis still missing is taken from the first entry of the view's axis
					// list.
					if(axisX == null && view.m_listXAxes != null) 
						axisX = view.m_listXAxes[0];
					if(axisY == null && view.m_listYAxes != null) 
						axisY = view.m_listYAxes[0];

					if(axisX != null && axisY != null)
					{
						// Event markers pass their clipping flags to the X conversion; other items
						// convert X without clipping.
						if(this is ChartEventMarker)
						{
							ChartEventMarker cEvMarker = this as ChartEventMarker;
							axisX.CoordToValue(x, out xValue, (cEvMarker.m_bClipInsideGraph||cEvMarker.m_bClipInsideXRange));
						}
						else if(this is SeriesEventMarker)
						{
							SeriesEventMarker sEventM = this as SeriesEventMarker;
							axisX.CoordToValue(x, out xValue, sEventM.m_bClipInsideGraph);
						}
						else
							axisX.CoordToValue(x, out xValue, false);

						axisY.CoordToValue(y, out yValue);
					}
				}
				else if(m_parentChart.m_chartType == ActiveView.ViewPolar)
				{
					// Precedence: the owner's own polar axis, then the item itself if it is a
					// polar axis, then the view's first polar axis.
					AxisPolar axisPolar = m_axisPolar;
					if(m_owner is AxisPolar)
					{
						axisPolar = m_owner as AxisPolar;
					}
					else if(m_owner is SeriesPolar.SeriesBasePolar)
					{
						axisPolar = (m_owner as SeriesPolar.SeriesBasePolar).m_axisPolar;
					}
					else if(m_owner is SeriesPolar.Sector)
					{
						axisPolar = (m_owner as SeriesPolar.Sector).m_axisPolar;
					}
					else if (this is AxisPolar)
					{
						axisPolar = this as AxisPolar;
					}
					if(axisPolar == null && m_parentChart.m_viewPolar.m_listAxesPolar != null && m_parentChart.m_viewPolar.m_listAxesPolar.Count > 0)
						axisPolar = m_parentChart.m_viewPolar.m_listAxesPolar[0];

					if(axisPolar != null)
					{
						double radius = axisPolar.m_iUseRadius/2.0;
						
						if(this is PolarSectorTitle)
						{
							PolarSectorTitle pdTitle = this as PolarSectorTitle;
							// A polar sector title removes its offset before conversion.
							x = x - pdTitle.m_pointOffset.m_iX;
							y = y - pdTitle.m_pointOffset.m_iY;
						}
						
						axisPolar.CoordToValue_PolarAxis(x, y, radius, out xValue, out yValue);
						if(m_owner is Sector)
						{
							// For a sector owner the angle is made relative to the sector's begin
							// angle.
							xValue = xValue - (m_owner as Sector).m_dBeginAngle;
						}
					}
				}
			}
			m_pointItemDragPosition = new PointDouble2D (xValue, yValue);
		}
		#endregion IChartMouseAction

		#region ResetLocation

		/// <summary>
		/// Clears the moved flag and reports the change through ChildPropertyChanged.
		/// </summary>
		public void ResetLocation()
		{
			m_bItemMoved = false;
			ChildPropertyChanged (this, this, 0, "");
		}

		#endregion

		#region OnMouseDrag

		/// <summary>
		/// Called from LightningChart
		/// </summary>
		internal override bool OnMouseDrag()
		{
			bool refreshRequired = base.OnMouseDrag();

			//if mouse drag is not done by other extended classes
			if (!refreshRequired && m_editState == ObjectMouseState.Drag)
				return InvokeMovedByMouseEvent ();
			return refreshRequired;
		}

		protected virtual bool InvokeMovedByMouseEvent()
		{
			// Returns the result of SafeInvoke, or false when there is no parent chart.
			if (this.m_parentChart != null)
				return this.m_parentChart.SafeInvoke(MovedByMouse, this, m_mouseEventArguments);
			return false;
		}

		#endregion

		#region MoveByMouse

		[DefaultValue(true)]
		[Description("Allow moving by mouse.")]
		public bool MoveByMouse
		{
			get { return m_bMoveByMouse; }
			set 
			{ 
				m_bMoveByMouse = value;
				// Disabling moving also clears the moved flag, the same way ResetLocation does.
				if (m_bMoveByMouse == false)
					m_bItemMoved = false;
				ChildPropertyChanged (this, this, 0, "");
			}
		}
		#endregion
	}
	#endregion
}
