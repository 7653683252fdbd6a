/*
 * Turns mouse wheel and drag input on a 3D view into axis pans, axis zooms and camera-target
 * moves, and restores view state after deserialization. A wheel event is hit-tested in viewport
 * NDC space. An axis hit is panned or zoomed by a fixed step; otherwise the event goes to the base
 * view or to the item holding the mouse handle. Drag panning has two phases:
 * MouseButtonActionPanZoomStarted snapshots the start ranges of a plane's two primary axes, and
 * each OnMouseMoveForPanAndZoom recomputes ranges from that snapshot rather than from the previous
 * move. OnDeserialize and NeedsToRedrawIn3dPickingBuffers both compare and update the same stored
 * mesh, volume and rectangle counts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;

using SharpDX;

using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.Views.View3D
{
	public partial class View3D : View3DBase
	{
		/// <summary>
		/// Returns titles of all Axes sorted in z-order.
		/// If excludeTitle is specified, it is excluded from the returned list.
		/// </summary>
		private List<AxisTitle3D> GetZSortedAxisTitles(MouseItemBase title)
		{
			// Capacity 6 matches the three primary and three secondary axes checked below. A title
			// is collected only when its axis exists and is visible, and the title exists, is
			// visible and takes mouse interaction. The order is fixed: X, Y and Z primary, then X,
			// Y and Z secondary.
			List<AxisTitle3D> listTitles = new List<AxisTitle3D>(6);
			if (m_XAxisPrimary3D != null)
			if (m_XAxisPrimary3D.m_bVisible)
			if (m_XAxisPrimary3D.Title != null)
			{
				AxisTitle3D t = m_XAxisPrimary3D.Title;
				// This is a reference comparison. Since t is never null at this point, passing
				// null as title excludes nothing.
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}
			if (m_YAxisPrimary3D != null)
			if (m_YAxisPrimary3D.m_bVisible)
			if (m_YAxisPrimary3D.Title != null)
			{
				AxisTitle3D t = m_YAxisPrimary3D.Title;
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}
			if (m_ZAxisPrimary3D != null)
			if (m_ZAxisPrimary3D.m_bVisible)
			if (m_ZAxisPrimary3D.Title != null)
			{
				AxisTitle3D t = m_ZAxisPrimary3D.Title;
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}
			if (m_XAxisSecondary3D != null)
			if (m_XAxisSecondary3D.m_bVisible)
			if (m_XAxisSecondary3D.Title != null)
			{
				AxisTitle3D t = m_XAxisSecondary3D.Title;
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}
			if (m_YAxisSecondary3D != null)
			if (m_YAxisSecondary3D.m_bVisible)
			if (m_YAxisSecondary3D.Title != null)
			{
				AxisTitle3D t = m_YAxisSecondary3D.Title;
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}
			if (m_ZAxisSecondary3D != null)
			if (m_ZAxisSecondary3D.m_bVisible)
			if (m_ZAxisSecondary3D.Title != null)
			{
				AxisTitle3D t = m_ZAxisSecondary3D.Title;
				if (t.m_bVisible && t.m_bMouseInteraction)
				if (t != title)
					listTitles.Add(t);
			}

			return listTitles;
		}

		private void UpdateLegendBox(bool shouldExpand, SeriesBase3D seriesToUpdate)
		{
			// A null series is ignored; otherwise the legend box does all the work.
			if (seriesToUpdate == null)
			return;
			m_legendBox3D.UpdateLegendBox(shouldExpand, seriesToUpdate);
		}

		internal override Boolean OnMouseWheelScrolledLocal(MouseEventArgs e, LightningChartUltimate chart)
		{
			// Without a chart there is no mouse position to hit-test, so the event is reported as
			// unhandled.
			if (chart == null)
				return false;

			// Check whether mouse is over the graph frame box.
			Boolean mouseOverGraphPrev = !this.m_bMouseIsOverGraph;

			// When the wheel action is Nothing, axis handling is skipped entirely and the event
			// falls through to the handle-owner and base logic below.
			if (m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.Nothing)
			{
				// The position is read from the chart's stored mouse coordinates, not from the
				// event arguments.
				int xPixels = chart.m_iMouseX;
				int yPixels = chart.m_iMouseY;

				// The NDC position is stored in a field, which OnMouseMoveForPanAndZoom also reads
				// for its plane hit tests.
				this.m_pClientToViewportNDC = ClientToViewportNDC(new Vector2(xPixels, yPixels));

				// Only a hit that is both a MouseItemBase and an Axis3DBase takes the axis path;
				// any other hit skips to the code after this block.
				System.Object hit = this.GetMouseHitInternal(e, this.m_pClientToViewportNDC);
				MouseItemBase mouseHitItem = hit as MouseItemBase;

				if (mouseHitItem != null)
				if (hit is Axis3DBase)
				{
					Axis3DBase axisHit = hit as Axis3DBase;

					float axisCoord = 0f;
					// Only a confirmed hit on the axis itself pans or zooms. A failed check drops
					// to the handle-owner and base logic below.
					if (axisHit.Hit(this.m_pClientToViewportNDC, out axisCoord))
					{
						// A positive wheel delta counts as zoom in. For panning, it moves the
						// range toward smaller values (see PanAxis).
						Boolean isZoomIn = 0 < e.Delta;
						if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan)
						{
							// Pan moves only the axis under the mouse, then records that axis as
							// the item holding the mouse handle before reporting the event
							// handled.
							this.PanAxis(isZoomIn, axisHit);
							this.m_mouseItemHandle.Item = axisHit;
							return true;
						}
						else
						if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll)
						{
							// PanAll moves the primary and secondary axes of the hit axis's
							// dimension together; each shifts by 1% of its own span.
							if (axisHit is AxisX3D)
							{
								this.PanAxis(isZoomIn, m_XAxisPrimary3D);
								this.PanAxis(isZoomIn, m_XAxisSecondary3D);
							}
							else
							if (axisHit is AxisY3D)
							{
								this.PanAxis(isZoomIn, m_YAxisPrimary3D);
								this.PanAxis(isZoomIn, m_YAxisSecondary3D);
							}
							else
							if (axisHit is AxisZ3D)
							{
								this.PanAxis(isZoomIn, m_ZAxisPrimary3D);
								this.PanAxis(isZoomIn, m_ZAxisSecondary3D);
							}
							this.m_mouseItemHandle.Item = axisHit;
							return true;
						}
						else
						if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom)
						{
							// The mouse position along the hit axis becomes the anchor passed to
							// ZoomAxis, so the zoom centres on it.
							this.ZoomAxis(isZoomIn, axisHit, axisHit.GetAxisCoordinate(this.m_pClientToViewportNDC));
							this.m_mouseItemHandle.Item = axisHit;
							return true;
						}
						else
						if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll)
						{
							// The anchor is computed once from the hit axis and applied to both
							// axes of that dimension, so both zoom around the same position along
							// the dimension.
							float mouseLocationAxisCoordinate = axisHit.GetAxisCoordinate(this.m_pClientToViewportNDC);
							if (axisHit is AxisX3D)
							{
								this.ZoomAxis(isZoomIn, m_XAxisPrimary3D, mouseLocationAxisCoordinate);
								this.ZoomAxis(isZoomIn, m_XAxisSecondary3D, mouseLocationAxisCoordinate);
							}
							else
							if (axisHit is AxisY3D)
							{
								this.ZoomAxis(isZoomIn, m_YAxisPrimary3D, mouseLocationAxisCoordinate);
								this.ZoomAxis(isZoomIn, m_YAxisSecondary3D, mouseLocationAxisCoordinate);
							}
							else
							if (axisHit is AxisZ3D)
							{
								this.ZoomAxis(isZoomIn, m_ZAxisPrimary3D, mouseLocationAxisCoordinate);
								this.ZoomAxis(isZoomIn, m_ZAxisSecondary3D, mouseLocationAxisCoordinate);
							}
							this.m_mouseItemHandle.Item = axisHit;
							return true;
						}
					}
				}
			}

			// When no item holds the mouse handle, the base view gets the first chance, and a true
			// result ends processing.
			if (m_mouseItemWithHandle == null)
			{
				if (base.OnMouseWheelScrolledLocal(e, chart))
					return true;
			}

			// A handle owner gets the wheel event only when stacked mouse events were not already
			// handled.
			if (m_bStackMouseEventsHandled == false)
			// Is a 3D item with captured mouse.
			if (m_mouseItemWithHandle != null)
			{
				MouseItemBase item3d = m_mouseItemWithHandle;
				// An item counts as active when its state is neither Idle nor IdleMouseOver. A
				// selected annotation also counts, even when idle.
				Boolean itemIsHovered = item3d.MouseState != MouseItemBase.ObjectMouseState.IdleMouseOver && item3d.MouseState != MouseItemBase.ObjectMouseState.Idle;
				if (item3d is Annotation3D)
					itemIsHovered |= (item3d as Annotation3D).m_bSelected;

				if (itemIsHovered)
				{
					// The wheel event is forwarded to the item. If the item is left in any
					// non-Idle state, it keeps or takes the handle and the event is consumed.
					item3d.OnMouseEventLocal(e, MouseEventType.WheelScrolled, MouseButtonAction.None, false, mouseOverGraphPrev, false);
					if (item3d.MouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						// An existing handle owner, such as an axis set by the wheel code above,
						// is not replaced.
						if (this.m_mouseItemHandle.Item == null)
							this.m_mouseItemHandle.Item = item3d;
						return true;
					}
				}
				else
				{
					// An idle handle owner lets the base view try the event instead.
					if (base.OnMouseWheelScrolledLocal(e, chart))
						return true;
				}

			}
			// This is reached when neither the axes, the handle owner nor the base view consumed
			// the event.
			return false;
		}

		/// <summary>
		/// Pans axis with mouse scroll action.
		/// </summary>
		private void PanAxis(Boolean isZoomIn, Axis3DBase axis)
		{
			// Axes with mouse interaction or mouse scrolling switched off are left unchanged.
			if (axis.m_bMouseInteraction == false)
				return;

			if (axis.m_bAllowMouseScrolling == false)
				return;

			// Set pan fixed at 1%
			int multiplerOfPanSpeed = isZoomIn ? -1 : 1;
			// Each wheel step shifts both ends by 1% of the current span and keeps the span itself
			// unchanged. Example: range 0..200 gives a span of 200 and a step of 2. A positive
			// delta makes the multiplier -1, giving -2..198; a negative delta gives 2..202.
			double zoomRangeFixedPercentage = 1.0;

			double oldRangeMin = axis.m_dMinimum;
			double oldRangeMax = axis.m_dMaximum;
			double deltaRange  = (axis.m_dMaximum - axis.m_dMinimum);
			double dMinNew = axis.m_dMinimum + (multiplerOfPanSpeed * (deltaRange * zoomRangeFixedPercentage / 100));

			// Apply new range.
			lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks++; }
			// The update-lock counter is raised under Internal.m_lock before SetRange and lowered
			// only after the change event. Both the range change and its event therefore happen
			// while the counter is raised, and each increment must stay paired with its decrement.
			axis.SetRange(dMinNew, dMinNew + deltaRange);
			// The event receives the range from before the pan; the new range is already on the
			// axis.
			axis.FireZoomPanChangeEvent(oldRangeMin, oldRangeMax);
			lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks--; }
		}

		/// <summary>
		/// Fixed-rate zoom or un-zoom.
		/// </summary>
		private void ZoomAxis(Boolean isZoomIn, Axis3DBase axis, double maxPosition)
		{
			// Axes with mouse interaction or mouse scaling switched off are not zoomed.
			if (axis.m_bMouseInteraction == false)
				return;

			if (axis.m_bAllowMouseScaling == false)
				return;

			// Zooming in divides the span by this factor and zooming out multiplies it, so one
			// step in followed by one step out restores the length.
			double zoomFactor = m_zoomPanOptions.m_dZoomFactor;

			double dimension = 0;
			// This is the physical length of the axis's dimension in the 3D frame; maxPosition is
			// a physical coordinate along it.
			if (axis.m_dimension == AxisDimension3D.X)
				dimension = m_dimensions.m_fX;
			else if (axis.m_dimension == AxisDimension3D.Y)
				dimension = m_dimensions.m_fY;
			else // Z
				dimension = m_dimensions.m_fZ;

			// oldMaxRangePosition below is the share of the dimension between maxPosition and
			// +halfLength, that is, the part of the axis on the maximum side of the mouse.
			double halfLength = dimension / 2.0f;

			double newMin = 0;
			double newMax = 0;

			if (axis.m_scaleType == AxisScaleType3D.Linear)
			{
				// Example: dimension 100 and maxPosition 25 give (50 - 25) / 100 = 0.25. With a
				// span of 10 and a zoom factor of 2, zooming in gives newLength 5.
				double oldMaxRangePosition = (halfLength - maxPosition) / dimension;
				double initLength = axis.m_dMaximum - axis.m_dMinimum;

				// Calculate new axis length.
				double newLength = isZoomIn ? (initLength / zoomFactor) : (initLength * zoomFactor);

				// Physical range coordinate to a graph coordinate.
				double physicalToGraph = axis.ConvertPhysicalRangeCoordinateToGraphCoordinate(maxPosition, dimension);

				// The anchor value physicalToGraph is split so that newLength * 0.25 lies on the
				// maximum side and newLength * 0.75 on the other. Continuing with anchor g, a
				// normal axis gets g - 3.75 .. g + 1.25 and a reversed axis g + 3.75 .. g - 1.25,
				// so the value under the mouse keeps its relative position on the axis.
				if (axis.m_bReversed)
				{
					newMin =  physicalToGraph + (newLength * (1.0 - oldMaxRangePosition));
					newMax =  physicalToGraph - (newLength * oldMaxRangePosition);
				}
				else
				{
					newMin =  physicalToGraph - (newLength * (1.0 - oldMaxRangePosition));
					newMax =  physicalToGraph + (newLength * oldMaxRangePosition);
				}

				// Apply new range.
				lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks++; }
				// The same paired update-lock counter as in PanAxis surrounds SetRange.
				axis.SetRange(newMin, newMax);
				lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks--; }
			}
			// Logarithmic.
			else
			{
				// Logarithmic axes are zoomed in physical space. A window of dimension *
				// zoomFactorLocal units is placed around maxPosition with the same maximum-side
				// share, and its ends are converted to values through the axis's current mapping.
				// Example: dimension 100, maxPosition 25 (share 0.25) and zooming in with factor 2
				// give a window of 50, from 25 - 0.75 * 50 = -12.5 to 37.5.
				double oldMaxRangePosition = (halfLength - maxPosition) / dimension;

				double zoomFactorLocal = isZoomIn ? 1.0 / zoomFactor : zoomFactor;

				double gapLength = dimension * zoomFactorLocal;
				double physicalMinInLogScale = maxPosition - ((1.0 - oldMaxRangePosition) * gapLength);
				double physicalMaxInLogScale = physicalMinInLogScale + gapLength;
				newMin = axis.ConvertPhysicalRangeCoordinateToGraphCoordinate(physicalMinInLogScale, dimension);
				newMax = axis.ConvertPhysicalRangeCoordinateToGraphCoordinate(physicalMaxInLogScale, dimension);

				// Apply new range.
				lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks++; }
				// The converted ends follow the current mapping, so a reversed axis gets them
				// swapped when applied.
				if (axis.m_bReversed == false)
					axis.SetRange(newMin, newMax);
				else
					axis.SetRange(newMax, newMin);
				lock (Internal.m_lock) { Internal.m_iSeriesUpdateLocks--; }
			}
		}

		/// <summary>
		/// Gets internal data for panning/zooming.
		/// </summary>
		internal override void MouseButtonActionPanZoomStarted(int xClientCoord, int yClientCoord, MouseButtonAction3D panZoomAction)
		{
			// The base call runs first. The switch then reads m_currentMouseButtonAction, not the
			// panZoomAction argument.
			base.MouseButtonActionPanZoomStarted(xClientCoord, yClientCoord, panZoomAction);

			// Snapshots the ranges of the two primary axes that a drag will move: pair A is the
			// plane's first axis and pair B its second. OnMouseMoveForPanAndZoom shifts these
			// start ranges, so they must be taken before the first move. Any other action leaves
			// the snapshot as it was.
			switch(m_currentMouseButtonAction)
			{
				case MouseButtonAction3D.PanPrimaryXZ:
				// Camera Pan also records the X and Z ranges, although its move handling changes
				// only the camera target.
				case MouseButtonAction3D.Pan:
	
					m_rangePanOrZoomStartAMin = m_XAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartAMax = m_XAxisPrimary3D.m_dMaximum;
					m_rangePanOrZoomStartBMin = m_ZAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartBMax = m_ZAxisPrimary3D.m_dMaximum;
	
					break;

				case MouseButtonAction3D.PanPrimaryXY:
	
					m_rangePanOrZoomStartAMin = m_XAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartAMax = m_XAxisPrimary3D.m_dMaximum;
					m_rangePanOrZoomStartBMin = m_YAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartBMax = m_YAxisPrimary3D.m_dMaximum;
	
					break;

				case MouseButtonAction3D.PanPrimaryYZ:

					m_rangePanOrZoomStartAMin = m_YAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartAMax = m_YAxisPrimary3D.m_dMaximum;
					m_rangePanOrZoomStartBMin = m_ZAxisPrimary3D.m_dMinimum;
					m_rangePanOrZoomStartBMax = m_ZAxisPrimary3D.m_dMaximum;
	
					break;

			}
		}

		internal override void OnMouseMoveForPanAndZoom(Vector3 mouseDelta, int xClientCoord, int yClientCoord)
		{
			// JAB is set to ZoomBoxStyle.Invisible on every pan or zoom move, whatever the action.
			this.JAB = ZoomBoxStyle.Invisible;
			MouseButtonAction3D act = this.m_currentMouseButtonAction;
			switch (act)
			{
				case MouseButtonAction3D.Pan:
				{
					// The new target is the start target plus the total mouse delta, so the camera
					// position does not depend on how many move events arrived.
					Vector3 vNewCamTarget = m_vPanZoomStartCamTarget + mouseDelta;
					m_camera.m_target.SetValues(vNewCamTarget.X, vNewCamTarget.Y, vNewCamTarget.Z);
				}
				break;

				case MouseButtonAction3D.PanPrimaryXZ:
				{
					Vector3 vCurrent;
					// The current mouse position is projected onto the XZ plane. Without a hit
					// point, the axes stay as they are for this move.
					if (this.GetXZPlaneHitPoint(ref m_pClientToViewportNDC, out vCurrent) == true)
					{
						// X.
						if (m_XAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							// Linear: the stored start point NAB and the current hit point are
							// both converted to axis values, and their difference shifts the start
							// range. Example: with start range 0..10, NAB mapping to 4 and the
							// current point to 6, deltaX is -2 and the range becomes -2..8.
							double mouseStartX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.X, m_dimensions.m_fX);
							double mouseCurrentX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.X, m_dimensions.m_fX);
							double deltaX = mouseStartX - mouseCurrentX;
							m_XAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartAMin + deltaX, this.m_rangePanOrZoomStartAMax + deltaX);
						}
						else
						{
							// Logarithmic: the start range ends are converted to physical
							// positions, shifted by the drag delta in physical units, and
							// converted back. The shift is therefore uniform on the log scale
							// rather than a fixed difference in value.
							float xScale = m_dimensions.m_fX;
							double mouseStartX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_XAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMin, xScale) + mouseDelta.X, xScale);
							double mouseCurrentX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_XAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMax, xScale) + mouseDelta.X, xScale);

							// A lower end that is infinite or below m_dZeroLogClamp is clamped to
							// that value, and an infinite upper end becomes double.MaxValue, so
							// SetRange never receives infinity.
							if (double.IsInfinity(mouseStartX) || mouseStartX < m_XAxisPrimary3D.m_dZeroLogClamp)
								mouseStartX = m_XAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentX))
								mouseCurrentX = double.MaxValue;

							m_XAxisPrimary3D.SetRange(mouseStartX, mouseCurrentX);
						}

						// Z.
						if (m_ZAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							// Z uses pair B from the snapshot in the same way X uses pair A.
							double mouseStartZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.Z, m_dimensions.m_fZ);
							double mouseCurrentZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.Z, m_dimensions.m_fZ);
							double deltaZ = mouseStartZ - mouseCurrentZ;
							m_ZAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartBMin + deltaZ, this.m_rangePanOrZoomStartBMax + deltaZ);
						}
						else
						{
							// This is the same logarithmic shift applied to Z with mouseDelta.Z;
							// yScale here holds the Z size.
							float yScale = m_dimensions.m_fZ;
							double mouseStartZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_ZAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMin, yScale) + mouseDelta.Z, yScale);
							double mouseCurrentZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_ZAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMax, yScale) + mouseDelta.Z, yScale);

							if (double.IsInfinity(mouseStartZ) || mouseStartZ < m_ZAxisPrimary3D.m_dZeroLogClamp)
								mouseStartZ = m_ZAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentZ))
								mouseCurrentZ = double.MaxValue;

							m_ZAxisPrimary3D.SetRange(mouseStartZ, mouseCurrentZ);
						}
					}
				}
				break;

				case MouseButtonAction3D.PanPrimaryXY:
				{
					Vector3 vCurrent;
					// In an XY plane drag, X uses pair A and Y uses pair B, with the same linear
					// and logarithmic handling as the XZ case.
					if (this.GetXYPlaneHitPoint(ref m_pClientToViewportNDC, out vCurrent) == true)
					{
						// X.
						if (m_XAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							double mouseStartX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.X, m_dimensions.m_fX);
							double mouseCurrentX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.X, m_dimensions.m_fX);
							double deltaX = mouseStartX - mouseCurrentX;
							m_XAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartAMin + deltaX, this.m_rangePanOrZoomStartAMax + deltaX);
						}
						else
						{
							float xScale = m_dimensions.m_fX;
							double mouseStartX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_XAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMin, xScale) + mouseDelta.X, xScale);
							double mouseCurrentX = m_XAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_XAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMax, xScale) + mouseDelta.X, xScale);

							if (double.IsInfinity(mouseStartX) || mouseStartX < m_XAxisPrimary3D.m_dZeroLogClamp)
								mouseStartX = m_XAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentX))
								mouseCurrentX = double.MaxValue;

							m_XAxisPrimary3D.SetRange(mouseStartX, mouseCurrentX);
						}

						// Y.
						if (m_YAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							double mouseStartY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.Y, m_dimensions.m_fY);
							double mouseCurrentY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.Y, m_dimensions.m_fY);
							double deltaY = mouseStartY - mouseCurrentY;
							m_YAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartBMin + deltaY, this.m_rangePanOrZoomStartBMax + deltaY);
						}
						else
						{
							float yScale = m_dimensions.m_fY;
							double mouseStartY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_YAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMin, yScale) + mouseDelta.Y, yScale);
							double mouseCurrentY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_YAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMax, yScale) + mouseDelta.Y, yScale);

							if (double.IsInfinity(mouseStartY) || mouseStartY < m_YAxisPrimary3D.m_dZeroLogClamp)
								mouseStartY = m_YAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentY))
								mouseCurrentY = double.MaxValue;

							m_YAxisPrimary3D.SetRange(mouseStartY, mouseCurrentY);
						}
					}
				}
				break;

				case MouseButtonAction3D.PanPrimaryYZ:
				{
					Vector3 vCurrent;
					// In a YZ plane drag, Y uses pair A and Z uses pair B, matching the order
					// MouseButtonActionPanZoomStarted stored them in for PanPrimaryYZ.
					if (this.GetYZPlaneHitPoint(ref m_pClientToViewportNDC, out vCurrent) == true)
					{
						// Y.
						if (m_YAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							double mouseStartY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.Y, m_dimensions.m_fY);
							double mouseCurrentY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.Y, m_dimensions.m_fY);
							double deltaY = mouseStartY - mouseCurrentY;
							m_YAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartAMin + deltaY, this.m_rangePanOrZoomStartAMax + deltaY);
						}
						else
						{
							float yScale = m_dimensions.m_fY;
							double mouseStartY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_YAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMin, yScale) + mouseDelta.Y, yScale);
							double mouseCurrentY = m_YAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_YAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartAMax, yScale) + mouseDelta.Y, yScale);

							if (double.IsInfinity(mouseStartY) || mouseStartY < m_YAxisPrimary3D.m_dZeroLogClamp)
								mouseStartY = m_YAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentY))
								mouseCurrentY = double.MaxValue;

							m_YAxisPrimary3D.SetRange(mouseStartY, mouseCurrentY);
						}

						// Z.
						if (m_ZAxisPrimary3D.m_scaleType == AxisScaleType3D.Linear)
						{
							double mouseStartZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(NAB.Z, m_dimensions.m_fZ);
							double mouseCurrentZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(vCurrent.Z, m_dimensions.m_fZ);
							double deltaZ = mouseStartZ - mouseCurrentZ;
							m_ZAxisPrimary3D.SetRange(this.m_rangePanOrZoomStartBMin + deltaZ, this.m_rangePanOrZoomStartBMax + deltaZ);
						}
						else
						{
							float yScale = m_dimensions.m_fZ;
							double mouseStartZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_ZAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMin, yScale) + mouseDelta.Z, yScale);
							double mouseCurrentZ = m_ZAxisPrimary3D.ConvertPhysicalRangeCoordinateToGraphCoordinate(m_ZAxisPrimary3D.ConvertGraphRangeCoordinateToPhysicalCoordinate(this.m_rangePanOrZoomStartBMax, yScale) + mouseDelta.Z, yScale);

							if (double.IsInfinity(mouseStartZ) || mouseStartZ < m_ZAxisPrimary3D.m_dZeroLogClamp)
								mouseStartZ = m_ZAxisPrimary3D.m_dZeroLogClamp;
							if (double.IsInfinity(mouseCurrentZ))
								mouseCurrentZ = double.MaxValue;

							m_ZAxisPrimary3D.SetRange(mouseStartZ, mouseCurrentZ);
						}
					}
				}
				break;
			}
		}

		#region Serialization stuff

		/// <summary>
		/// The serialization framework invokes this after deserialization. It resets the listed
		/// fields to fresh values, then calls the Restore methods in the order axes, walls, series,
		/// models, annotations, legend box.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			this.VZ = new List<WallBase>();
			this.WZ = new List<WallBase>();
			this.JAB = ZoomBoxStyle.Invisible;
			this.KAB = new Vector3();
			this.LAB = new Vector3();
			this.OAB = MouseButtonAction3D.None;
			// PAB starts at double.MinValue in every coordinate rather than at the origin.
			this.PAB = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
			this.WAB = new PointDouble3D();
			this.XAB = new PointDouble3D();

			// The FrameBox is created before VAB because the MouseItemHandle is constructed with
			// it.
			this.m_frameBoxInt = new FrameBox();
			this.VAB = new MouseItemHandle(this, this.m_frameBoxInt);

			this.RestoreAxes();
			this.RestoreWalls();
			this.RestoreSeries();
			this.RestoreModels();
			this.RestoreAnnotations();
			this.RestoreLegendBox();
		}

		protected override void HandleDeserialization()
		{
			#region New stuff
			// Any null list is replaced with an empty one, so later code can enumerate these lists
			// without null checks.
			if (m_listWaterfallSeries3D == null)
				m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
			if (m_listBarSeries3D == null)
				m_listBarSeries3D = new List<BarSeries3D>();
			if (m_listSurfaceGridSeries3D == null)
				m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
			if (m_listSurfaceMeshSeries3D == null)
				m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
			if (m_listMeshModels == null)
				m_listMeshModels = new List<MeshModel>();
			if (m_listVolumeModels == null)
				m_listVolumeModels = new List<VolumeModel>();
			if (WZ == null)
				WZ = new List<WallBase>();
			if (VZ == null)
				VZ = new List<WallBase>();
			#endregion

			if (this.m_zoomPanOptions == null)
				this.m_zoomPanOptions = new ZoomPanOptions3D(this);

			// VAB is disposed and rebuilt so the handle is bound to this view and its current
			// m_frameBoxInt.
			if (this.VAB != null)
				this.VAB.Dispose();
			this.VAB = new MouseItemHandle(this, this.m_frameBoxInt);
			// The six walls are appended to WZ in the order back, front, top, bottom, left, right.
			this.WZ.Add(this.m_wallBack);
			this.WZ.Add(this.m_wallFront);
			this.WZ.Add(this.m_wallTop);
			this.WZ.Add(this.m_wallBottom);
			this.WZ.Add(this.m_wallLeft);
			this.WZ.Add(this.m_wallRight);

			// The base handling runs after the walls are registered and before OnDeserialize wires
			// the children to this view.
			base.HandleDeserialization();

			this.OnDeserialize(this);
		}

		internal override Boolean OnDeserialize(IChartNode deserializedParent)
		{
			// Results are OR-ed, so a true from the base or from any child makes the whole result
			// true.
			Boolean error = base.OnDeserialize(deserializedParent);

			if (this.m_zoomPanOptions != null)
				error |= this.m_zoomPanOptions.OnDeserialize(this);

			if (this.m_XAxisPrimary3D != null)
				error |= this.m_XAxisPrimary3D.OnDeserialize(this);

			if (this.m_XAxisSecondary3D != null)
				error |= this.m_XAxisSecondary3D.OnDeserialize(this);

			if (this.m_YAxisPrimary3D != null)
				error |= this.m_YAxisPrimary3D.OnDeserialize(this);

			if (this.m_YAxisSecondary3D != null)
				error |= this.m_YAxisSecondary3D.OnDeserialize(this);

			if (this.m_ZAxisPrimary3D != null)
				error |= this.m_ZAxisPrimary3D.OnDeserialize(this);

			if (this.m_ZAxisSecondary3D != null)
				error |= this.m_ZAxisSecondary3D.OnDeserialize(this);

			if (this.m_wallBottom != null)
				error |= this.m_wallBottom.OnDeserialize(this);

			if (this.m_wallTop != null)
				error |= this.m_wallTop.OnDeserialize(this);

			if (this.m_wallLeft != null)
				error |= this.m_wallLeft.OnDeserialize(this);

			if (this.m_wallRight != null)
				error |= this.m_wallRight.OnDeserialize(this);

			if (this.m_wallFront != null)
				error |= this.m_wallFront.OnDeserialize(this);

			if (this.m_wallBack != null)
				error |= this.m_wallBack.OnDeserialize(this);

			if (this.VAB != null)
				error |= VAB.OnDeserialize(this);

			// The series list is kept for the series-count check at the end.
			List<SeriesBase3D> Series = GetAll3DSeries();
			foreach (SeriesBase3D s3D in Series)
				error |= s3D.OnDeserialize(this);

			// A mesh model count that differs from the stored EAB also makes the result true, and
			// EAB is updated. The same pattern follows for volume models with FAB and rectangles
			// with GAB. NeedsToRedrawIn3dPickingBuffers updates these same three counts, so
			// whichever method sees a change first consumes it.
			Int32 modelCountCurrent = m_listMeshModels != null ? m_listMeshModels.Count : 0;
			if (this.EAB != modelCountCurrent)
			{
				error = true;
				this.EAB = modelCountCurrent;
			}
			if (this.m_listMeshModels != null)
			foreach (MeshModel model in this.m_listMeshModels ?? Enumerable<MeshModel>.Empty)
				if (model != null)
					error |= model.OnDeserialize(this);

			Int32 modelVolCountCurrent = m_listVolumeModels != null ? m_listVolumeModels.Count : 0;
			if (this.FAB != modelVolCountCurrent)
			{
				error = true;
				this.FAB = modelVolCountCurrent;
			}
			if (this.m_listVolumeModels != null)
			foreach (VolumeModel model in this.m_listVolumeModels ?? Enumerable<VolumeModel>.Empty)
				if (model != null)
					error |= model.OnDeserialize(this);

			Int32 rectCountCurrent = m_listRectangles != null ? m_listRectangles.Count : 0;
			if (this.GAB != rectCountCurrent)
			{
				error = true;
				this.GAB = rectCountCurrent;
			}
			if (this.m_listRectangles != null)
			foreach (Rectangle3D r in this.m_listRectangles ?? Enumerable<Rectangle3D>.Empty)
				if (r != null)
					error |= r.OnDeserialize(this);

			if (this.m_listAnnotations != null)
			foreach(Annotation3D a in this.m_listAnnotations ?? Enumerable<Annotation3D>.Empty)
			if (a != null)
			error |= a.OnDeserialize(this);

			if (this.m_listPolygons != null)
			foreach (Polygon3D p in this.m_listPolygons ?? Enumerable<Polygon3D>.Empty)
				if (p != null)
					error |= p.OnDeserialize(this);

			if (this.m_legendBox3D != null)
				error |= this.m_legendBox3D.OnDeserialize(this);

			// Check for legend box needing to be updated when series have been added to the Chart.
			Int32 iSeriesCount = Series.Count;
			// When the series count changed, legend items and legend margins are rebuilt if the
			// legend box is visible, and margins are recalculated in every case. The new count is
			// then stored, so the rebuild happens once per change.
			if (iSeriesCount != this.m_listPreviousSeriesCount)
			{
				// If we are drawing LegendBox => make sure it's built correctly.
				if (m_legendBox3D != null)
				if (m_legendBox3D.m_bVisible)
				{
					this.BuildLegendBoxItems();
					this.CalculateFreePlaceMarginsForLegendBox();
				}

				this.CalculateMarginsAutomatically(false);

				this.m_listPreviousSeriesCount = iSeriesCount;
			}

			return error;
		}
		#endregion

		/// <summary>
		/// Compares the current count of each object list, and of lights, with a stored count,
		/// updates every stored count, and returns true if at least one differed. Null lists count
		/// as zero. Example: adding one bar series while DAB is 0 returns true and sets DAB to 1; a
		/// second call with no further change returns false.
		/// </summary>
		internal Boolean NeedsToRedrawIn3dPickingBuffers()
		{
			Boolean change = false;

			// There is no early return, so every stored count is refreshed on each call even after
			// a change is found.
			if (DAB != (m_listBarSeries3D != null ? m_listBarSeries3D.Count : 0))
			{
				change = true;
				DAB = (m_listBarSeries3D != null ? m_listBarSeries3D.Count : 0);
			}

			Int32 currentNumberOfPointsLineSeries = m_listPointLineSeries3D != null ? m_listPointLineSeries3D.Count : 0;
			if (CAB != currentNumberOfPointsLineSeries)
			{
				change = true;
				CAB = currentNumberOfPointsLineSeries;
			}

			Int32 currentNumberOfSurfaceGridSeries = m_listSurfaceGridSeries3D == null ? 0 : m_listSurfaceGridSeries3D.Count;
			if (AAB != currentNumberOfSurfaceGridSeries)
			{
				change = true;
				AAB = currentNumberOfSurfaceGridSeries;
			}

			// The same local variable is reused for the surface mesh, waterfall and annotation
			// counts.
			currentNumberOfSurfaceGridSeries = m_listSurfaceMeshSeries3D == null ? 0 : m_listSurfaceMeshSeries3D.Count;
			if (ZZ != currentNumberOfSurfaceGridSeries)
			{
				change = true;
				ZZ = currentNumberOfSurfaceGridSeries;
			}

			currentNumberOfSurfaceGridSeries = m_listWaterfallSeries3D == null ? 0 : m_listWaterfallSeries3D.Count;
			if (BAB != currentNumberOfSurfaceGridSeries)
			{
				change = true;
				BAB = currentNumberOfSurfaceGridSeries;
			}

			currentNumberOfSurfaceGridSeries = m_listAnnotations == null ? 0 : m_listAnnotations.Count;
			if (NW != currentNumberOfSurfaceGridSeries)
			{
				change = true;
				NW = currentNumberOfSurfaceGridSeries;
			}

			Int32 modelCountCurrent = m_listMeshModels != null ? m_listMeshModels.Count : 0;
			if (this.EAB != modelCountCurrent)
			{
				change = true;
				this.EAB = modelCountCurrent;
			}

			Int32 modelVolCountCurrent = m_listVolumeModels != null ? m_listVolumeModels.Count : 0;
			if (this.FAB != modelVolCountCurrent)
			{
				change = true;
				this.FAB = modelVolCountCurrent;
			}

			Int32 rectCurrent = m_listRectangles != null ? m_listRectangles.Count : 0;
			if (this.GAB != rectCurrent)
			{
				change = true;
				this.GAB = rectCurrent;
			}

			// The light count is tracked too, so adding or removing a light also reports a change.
			Int32 lightCount = m_listLights != null ? m_listLights.Count : 0;
			if (this.m_iPreviousNumberOfLights != lightCount)
			{
				change = true;
				this.m_iPreviousNumberOfLights = lightCount;
			}

			return change;
		}
	}
}
