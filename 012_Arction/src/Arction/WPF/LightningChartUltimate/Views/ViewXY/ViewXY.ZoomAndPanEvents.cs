/*
 * Implements zooming and panning for the XY view: rectangle zoom range calculation, zoom by a
 * factor about a point, multi-touch pan drags, and the range events these send. Each operation
 * first writes candidate ranges into an axis's m_dZoomMinimum/m_dZoomMaximum (or
 * m_dPanMinimum/m_dPanMaximum) without touching the live range. DispatchRangeChangedEvent2 then
 * reports every changed zoom-enabled axis to VEB, which can set SEB through a ref argument to
 * cancel. Only when SEB stays false are the ranges applied through DispatchZoomedEvent(lists), and
 * then the parameterless DispatchZoomedEvent reports the new ranges to XEB. Redraw is held off by
 * raising m_pnMain.m_iRedrawDisabled under m_oRendererLock, and the code lowers it again once the
 * work is done.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Axes;
using Axis = Arction.WPF.LightningChartUltimate.Axes.AxisY;
using Arction.WPF.LightningChartUltimate.Indications;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.GPU;
using Arction.WPF.LightningChartUltimate.Series.ImageProcessing;
using Arction.WPF.LightningChartUltimate.PointLineSeries;
using System.Xaml;
using Arction.WPF.LightningChartUltimate.VBO;
using Arction.WPF.LightningChartUltimate.Labels;
using System.Windows.Controls.Primitives;
#endregion

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view.
	/// 
	/// Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
	{		
		// Статический расчет диапазонов
		static void CalcAxisValueRangeStack(YAxesLayout YAxesLayoutValue, bool bZoomBackward, bool bZoomForward, int iZoomStartCoord, int iZoomEndCoord, int iCalculatedYAxisSegmentIndex, Arction.WPF.LightningChartUltimate.Axes.AxisY axis)
		{

			// With the Stacked layout, or for an axis outside the computed segment, the zoom range
			// is reset to the current range, so DispatchRangeChangedEvent2 and
			// DispatchAxisZoomedEvent see no change for that axis.
			if (YAxesLayoutValue == YAxesLayout.Stacked)
			{
				axis.m_dZoomMinimum = axis.m_dMinimum;
				axis.m_dZoomMaximum = axis.m_dMaximum;
				return;
			}
			if (axis.m_iSegmentIndex != iCalculatedYAxisSegmentIndex)
			{
				axis.m_dZoomMinimum = axis.m_dMinimum;
				axis.m_dZoomMaximum = axis.m_dMaximum;
				return;
			}

			// The current bounds are the defaults, and a side flagged by bUseMin or bUseMax below
			// keeps its current value instead of being read from the drag coordinates.
			double dNewMin = axis.m_dMinimum;
			double dNewMax = axis.m_dMaximum;

			// Определяем, следует ли присваивать стурктруре максимальные или минимальные значения.
			bool bUseMin = (bZoomForward && (axis.m_bReversed == false)) || (bZoomBackward && (axis.m_bReversed == true));
			bool bUseMax = (bZoomBackward && (axis.m_bReversed == false)) || (bZoomForward && (axis.m_bReversed == true));
			// bUseMin and bUseMax pick the side that stays fixed. On a normal axis, zooming
			// forward keeps the minimum and zooming backward keeps the maximum. On a reversed axis
			// the roles swap.
			if (axis.m_bReversed == true)
			{
				if (bUseMin == false)
				{
					// On a reversed axis, values grow down the screen, so the smaller coordinate
					// gives the new minimum and the larger one gives the new maximum.
					axis.CoordToValue(Math.Min(iZoomStartCoord, iZoomEndCoord), out dNewMin);
				}
				if (bUseMax == false)
				{
					axis.CoordToValue(Math.Max(iZoomStartCoord, iZoomEndCoord), out dNewMax);
				}
			}
			else
			{
				if (bUseMin == false)
				{
					// On a normal axis, values grow upward, so the larger (lower) coordinate gives
					// the minimum. Example: a drag from y=100 to y=300 takes the minimum from 300
					// and the maximum from 100.
					axis.CoordToValue(Math.Max(iZoomStartCoord, iZoomEndCoord), out dNewMin);
				}
				if (bUseMax == false)
				{
					axis.CoordToValue(Math.Min(iZoomStartCoord, iZoomEndCoord), out dNewMax);
				}
			}

			// Coordinate conversion can still produce an inverted pair, so the pair is swapped to
			// keep min <= max before it is stored.
			if (dNewMax < dNewMin)
			{
				double dTmp = dNewMax;
				dNewMax = dNewMin;
				dNewMin = dTmp;
			}

			axis.m_dZoomMinimum = dNewMin;
			axis.m_dZoomMaximum = dNewMax;
		}

		/// <summary>
		/// Zoom the chart in or out.
		/// </summary>
		/// <param name="startX">New range minimum in client coord.</param>
		/// <param name="startY">New range maximum in client coord.</param>
		/// <param name="stopX"></param>
		/// <param name="stopY"></param>
		[Description("Zoom the chart in or out.")]
		public void Zoom(int startX, int startY, int stopX, int stopY)
		{
			// Forwards to the eight-argument overload with all four trailing flags false.
			Zoom(startX, startY, stopX, stopY, false, false, false, false);
		}

		/// <summary>
		/// Clear zoom stack.
		/// </summary>
		[Description("Clear zoom stack.")]
		public void ClearZoomStack()
		{
			// With no ZEB there is nothing to clear. Otherwise this drops every range-change list
			// that DispatchRangeChangedEvent2 pushed.
			if (ZEB != null)
			{
				ZEB.Clear();
			}
		}

		RectangleZoomDirection GetEffectiveRectangleZoomDirection()
		{
			// Starts from the configured rectangle zoom direction.
			RectangleZoomDirection direction = m_zoomPanOptions.m_rectangleZoomDirection;

			// Any aspect ratio other than Undefined forces Both, so the locked ratio can be kept
			// by adjusting both axes together.
			if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio != AspectRatio.Undefined && direction != RectangleZoomDirection.Both)
			{
				direction = RectangleZoomDirection.Both;
			}

			return direction;
		}

		/// <summary>
		/// A null list is skipped, so a caller can apply zoom to only X or only Y axes.
		/// </summary>
		void DispatchZoomedEvent(IList<AxisX> xAxesToDispatch, IList<AxisY> yAxesToDispatch)
		{
			// X-axes
			if (xAxesToDispatch != null)
			{
				foreach (AxisX axis in xAxesToDispatch)
				{
					DispatchAxisZoomedEvent(axis);
				}
			}

			// Y-axes
			if (yAxesToDispatch != null)
			{
				foreach (AxisY axis in yAxesToDispatch)
				{
					DispatchAxisZoomedEvent(axis);
				}
			}
		}

		void DispatchAxisZoomedEvent(AxisXYBase axis)
		{
			// Axes with zooming disabled are never changed here. An axis whose zoom fields equal
			// its current range returns early, so no transaction, recalculation or SetRange
			// happens for it.
			if (axis.m_bZoomingEnabled)
			{
				if (axis.m_dMinimum == axis.m_dZoomMinimum && axis.m_dMaximum == axis.m_dZoomMaximum)
				{
					return;
				}

				// A zooming transaction is created first. Then the segment data set coordinates
				// are recalculated for the axis type (Y or X). Only after both steps is the new
				// range applied.
				axis.CreateZoomingTransaction();
				if (axis is Axis)
				{
					RecalculateYSegmentDataSetPanAndZoomCoord(axis as Axis);
				}
				else
				{
					if (axis is AxisX)
					{
						RecalculateXSegmentDataSetPanAndZoomCoord(axis as AxisX, false);
					}
				}

				axis.SetRange(axis.m_dZoomMinimum, axis.m_dZoomMaximum);
			}
		}

		/// <summary>
		/// Applies pending pan ranges to every X and Y axis in the view.
		/// </summary>
		void DispatchPannedEvents()
		{
			// X-axes
			foreach (AxisX axis in m_listXAxes)
			{
				DispatchPannedEvent(axis);
			}

			// Y-axes
			foreach (AxisY axis in m_listYAxes)
			{
				DispatchPannedEvent(axis);
			}
		}

		/// <summary>
		/// Applies pan ranges only to the given axes. Neither list is null-checked, so both must be
		/// non-null.
		/// </summary>
		void DispatchPannedEvents(List<AxisX> listXaxesToDispatch, List<AxisY> listYaxesToDispatch)
		{
			// X-axes
			foreach (AxisX axis in listXaxesToDispatch)
			{
				DispatchPannedEvent(axis);
			}

			// Y-axes
			foreach (AxisY axis in listYaxesToDispatch)
			{
				DispatchPannedEvent(axis);
			}
		}

		void DispatchPannedEvent(AxisXYBase axis)
		{
			// Only pan-enabled axes whose pan fields differ from the current range are updated.
			if (axis.m_bPanningEnabled)
			{
				if (axis.m_dMinimum == axis.m_dPanMinimum && axis.m_dMaximum == axis.m_dPanMaximum)
				{
					return;
				}

				// The minimum goes into the field and into the dependency property without a full
				// property set. The cached log bounds are then refreshed for logarithmic axes, and
				// the maximum is assigned through its property last, once the minimum and log
				// bounds are in place.
				axis.m_dMinimum = axis.m_dPanMinimum;
				axis.SetCurrentValue(AxisBase.MinimumProperty, axis.m_dMinimum);

				if (axis.m_scaleType == ScaleType.Logarithmic)
				{
					// Логарифмическая ось
					axis.dMinLog10 = axis.LinToLogValue(axis.m_dPanMinimum);
					axis.dMaxLog10 = axis.LinToLogValue(axis.m_dPanMaximum);
				}


				axis.Maximum = axis.m_dPanMaximum;
			}
		}

		/// <summary>
		/// Closes the update that the public ZoomByFactor opened with BeginUpdate.
		/// </summary>
		void RestoreAutoSegmentationIfNeeded()
		{
			if (m_pnMain != null)
			{
				// When TEB is true (a range dispatch ran and XEB did not cancel), the update ends
				// normally through EndUpdate.
				if (TEB)
				{
					m_pnMain.EndUpdate();
					return;
				}

				// Otherwise the redraw counter is lowered by hand, and a pending RefreshRequested
				// is dropped back to Idle so the cancelled zoom triggers no refresh.
				m_pnMain.m_iRedrawDisabled--;
				if (m_pnMain.m_updateState == Arction.WPF.LightningChartUltimate.LightningChartUltimate.UpdateState.RefreshRequested)
				{
					m_pnMain.m_updateState = Arction.WPF.LightningChartUltimate.LightningChartUltimate.UpdateState.Idle;
				}
			}
		}

		internal void AxisPanMouseMove(PointFloat TmpProc, PointFloat TmpMouse, double dRailAngle)
		{
			// Returns at once while multi-touch zoom is disabled in the zoom/pan options.
			if (m_zoomPanOptions.m_bMultiTouchZoomEnabled == false)
			{
				return;
			}

			// Axes under the gesture are detected only until the first Pan_MoveXAxes or
			// Pan_MoveYAxes call sets VFB or WFB. After that, the same TFB (Y) and UFB (X) are
			// kept until ResetPan.
			if (!VFB && !WFB)
			{
				DetectXYAxesUnderMouse(TmpProc, TmpMouse, out TFB, out UFB);
			}

			List<AxisX> xAxesToPan = new List<AxisX>(m_listXAxes.Count);
			// A detected X axis is panned alone. If only a Y axis was detected, no X axis pans. If
			// neither was found, every zoom-enabled X axis pans.
			if (UFB != null)
			{
				xAxesToPan.Add(UFB);
			}
			else if (TFB == null)
			{
				foreach (AxisX axis in m_listXAxes)
				{
					if (axis.m_bZoomingEnabled)
					{
						xAxesToPan.Add(axis);
					}
				}
			}

			List<AxisY> yAxesToPan = new List<AxisY>(m_listYAxes.Count);
			// The Y list mirrors the X rules: the detected Y axis alone, none if only an X axis
			// was hit, or all zoom-enabled Y axes.
			if (TFB != null)
			{
				yAxesToPan.Add(TFB);
			}
			else if (UFB == null)
			{
				foreach (AxisY axis in m_listYAxes)
				{
					if (axis.m_bZoomingEnabled)
					{
						yAxesToPan.Add(axis);
					}
				}
			}

			// Without a specific axis under the gesture, both the start point and the current
			// point must lie inside the graph area.
			if (UFB == null && TFB == null)
			{
				if (IsMouseOverGraphArea((int)TmpProc.X, (int)TmpProc.Y) == false || IsMouseOverGraphArea((int)TmpMouse.X, (int)TmpMouse.Y) == false)
				{
					return;
				}
			}

			// Returns when there is nothing to pan, before redraw is disabled, so no counter
			// change needs undoing.
			if (xAxesToPan.Count < 1 && yAxesToPan.Count < 1)
			{
				return;
			}



			// Set pan range to be current range
			SetPanAndZoomValuesToBeCurrent(xAxesToPan, yAxesToPan);

			// The direction setting picks which axis groups move.
			MultiTouchZoomDirection direction = m_zoomPanOptions.m_multiTouchZoomDirection;
			// Raising the redraw counter under the renderer lock keeps rendering off while ranges
			// change. It is lowered again at the end of this method.
			lock (m_pnMain.m_oRendererLock)
			{
				m_pnMain.m_iRedrawDisabled++;
			}
			// SEB is cleared so that a cancel from an earlier gesture does not block this one. TEB
			// is set as DispatchRangeChangedEvent2 also does.
			SEB = false;
			TEB = true;

			if (direction == MultiTouchZoomDirection.XAxis)
			{
				// The first move stores the anchor points in PFB/QFB through Pan_MoveXAxes. Every
				// later move passes that stored pair together with the current pair to each axis.
				if (VFB == false)
				{
					Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
				}

				foreach (AxisX axis in xAxesToPan)
				{
					axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
				}
			}
			else if (direction == MultiTouchZoomDirection.YAxis)
			{
				if (WFB == false)
				{
					Pan_MoveYAxes(ref TmpProc, ref TmpMouse, yAxesToPan);
				}

				foreach (AxisY axis in yAxesToPan)
				{
					axis.AxisPanMouseMove(RFB, SFB, TmpProc, TmpMouse);
				}
			}
			else  if (direction == MultiTouchZoomDirection.Free)
			{
				// In Free mode, Stacked and Segmented layouts pan only the X axes. Layered layouts
				// pan both groups.
				if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked ||
					m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
				{
					if (VFB == false)
					{
						Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
					}

					foreach (AxisX axis in xAxesToPan)
					{
						axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
					}
				}
				else
				{
					if (VFB == false)
					{
						Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
					}
					if (WFB == false)
					{
						Pan_MoveYAxes(ref TmpProc, ref TmpMouse, yAxesToPan);
					}
					foreach (AxisX axis in xAxesToPan)
					{
						axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
					}
					foreach (AxisY axis in yAxesToPan)
					{
						axis.AxisPanMouseMove(RFB, SFB, TmpProc, TmpMouse);
					}
				}
			}
			else
			{
				// Normalizes the angle into 0..360. Example: -30 % 360 is -30, and adding 360
				// gives 330.
				dRailAngle = dRailAngle % 360;
				if (dRailAngle < 0)
				{
					dRailAngle += 360;
				}
				// The configured rail angle, taken modulo 360 and made positive, is used as the
				// tolerance around each axis direction.
				double dRevRailAngle = Math.Abs(m_zoomPanOptions.m_dRailAngle % 360);
				// An angle within tolerance of 0, 180 or 360 counts as horizontal and pans X only.
				// Example: with tolerance 20, the angle 170 is 10 from 180, so it is horizontal.
				if (Math.Abs(dRailAngle) < dRevRailAngle || Math.Abs(dRailAngle - 180) < dRevRailAngle || Math.Abs(dRailAngle - 360) < dRevRailAngle)
				{
					if (VFB == false)
					{
						Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
					}

					foreach (AxisX axis in xAxesToPan)
					{
						axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
					}
				}
				else if (Math.Abs(dRailAngle - 90) < dRevRailAngle || Math.Abs(dRailAngle - 270) < dRevRailAngle)
				{
					// Vertical rail angle
					// Can't zoom the X axes
					if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
					{
						// A near-vertical gesture pans Y axes only with the Layered layout.
						// Stacked and Segmented layouts move nothing here.
						if (WFB == false)
						{
							Pan_MoveYAxes(ref TmpProc, ref TmpMouse, yAxesToPan);
						}

						foreach (AxisY axis in yAxesToPan)
						{
							axis.AxisPanMouseMove(RFB, SFB, TmpProc, TmpMouse);
						}
					}
				}
				else
				{
					// Undefined rail angle
					if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked ||
						m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
					{
						// Angles outside both tolerance bands behave like Free mode.
						if (VFB == false)
						{
							Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
						}

						foreach (AxisX axis in xAxesToPan)
						{
							axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
						}
					}
					else
					{
						if (VFB == false)
						{
							Pan_MoveXAxes(ref TmpProc, ref TmpMouse, xAxesToPan);
						}
						if (WFB == false)
						{
							Pan_MoveYAxes(ref TmpProc, ref TmpMouse, yAxesToPan);
						}
						foreach (AxisX axis in xAxesToPan)
						{
							axis.AxisPanMouseMove(PFB, QFB, TmpProc, TmpMouse);
						}
						foreach (AxisY axis in yAxesToPan)
						{
							axis.AxisPanMouseMove(RFB, SFB, TmpProc, TmpMouse);
						}
					}
				}
			}

			// Range changes are reported for all view axes, not just the panned ones. They are not
			// pushed to the zoom stack.
			DispatchRangeChangedEvent2(m_listXAxes, m_listYAxes, false, false);
			// VEB may have set SEB through its ref argument. The ranges are applied and XEB is
			// notified only when it did not.
			if (SEB == false)
			{
				DispatchZoomedEvent(xAxesToPan, yAxesToPan);
				DispatchZoomedEvent();
			}

			lock (m_pnMain.m_oRendererLock)
			{
				m_pnMain.m_iRedrawDisabled--;
			}
		}

		private static void SetPanAndZoomValuesToBeCurrent(List<AxisX> axisX, List<AxisY> axisY)
		{
			// Only zoom-enabled axes are seeded with their current range. Any axis left untouched
			// afterwards then compares equal and is left out of DispatchRangeChangedEvent2.
			foreach (AxisX axis in axisX)
			{
				if (axis.m_bZoomingEnabled)
				{
					axis.m_dZoomMinimum = axis.m_dMinimum;
					axis.m_dZoomMaximum = axis.m_dMaximum;
				}
			}
			foreach (AxisY axis in axisY)
			{
				if (axis.m_bZoomingEnabled)
				{
					axis.m_dZoomMinimum = axis.m_dMinimum;
					axis.m_dZoomMaximum = axis.m_dMaximum;
				}
			}
		}

		private void DetectXYAxesUnderMouse(PointFloat tmpProc, PointFloat tmpMouse, out AxisY axisY, out AxisX axisX)
		{
			// Both outputs stay null when no axis contains both points.
			axisX = null;
			axisY = null;

			int x0 = (int)tmpProc.X;
			int y0 = (int)tmpProc.Y;
			int x1 = (int)tmpMouse.X;
			int y1 = (int)tmpMouse.Y;

			// In list order, the first X axis whose plot area holds both the start point and the
			// current point wins, and later matches are ignored.
			foreach (AxisX axis in m_listXAxes)
			{
				if (axisX == null)
				{
					if (axis.IsMouseOverPlotArea(x0, y0) == true)
					{
						if (axis.IsMouseOverPlotArea(x1, y1) == true)
						{
							axisX = axis;
						}
					}
				}
			}

			// The same first-match rule picks the Y axis.
			foreach (AxisY axis in m_listYAxes)
			{
				if (axisY == null)
				{
					if (axis.IsMouseOverPlotArea(x0, y0) == true)
					{
						if (axis.IsMouseOverPlotArea(x1, y1) == true)
						{
							axisY = axis;
						}
					}
				}
			}
		}

		private void Pan_MoveXAxes(ref PointFloat TmpProc, ref PointFloat TmpMouse, List<AxisX> xAxesToPan)
		{
			// Marks the X anchor as taken and stores both points in PFB and QFB for later moves.
			// The ref parameters are read but never reassigned.
			VFB = true;
			PFB = TmpProc;
			QFB = TmpMouse;

			foreach (AxisX axis in xAxesToPan)
			{
				axis.Pan_MoveAxis(TmpProc, TmpMouse);
			}
		}

		private void Pan_MoveYAxes(ref PointFloat proc, ref PointFloat mouse, List<AxisY> yAxesToPan)
		{
			// Same as Pan_MoveXAxes, but for Y: sets WFB and stores the points in RFB and SFB.
			WFB = true;
			RFB = proc;
			SFB = mouse;

			foreach (AxisY axis in yAxesToPan)
			{
				axis.Pan_MoveAxis(proc, mouse);
			}
		}

		internal void ResetPan()
		{
			// Each axis drops its own pan state.
			foreach (AxisX axis in m_listXAxes)
			{
				axis.ResetPan();
			}
			foreach (AxisY axis in m_listYAxes)
			{
				axis.ResetPan();
			}

			// With both flags cleared, the next AxisPanMouseMove detects axes again and records a
			// new anchor.
			VFB = false;
			WFB = false;
		}

		/// <summary>
		/// Dispatches Range Changed Event
		/// </summary>
		/// <param name="xAxes"></param>
		/// <param name="yAxes"></param>
		/// <param name="bPushToZoomStack"></param>
		/// <param name="fForcedZoomRange"></param>
		private void DispatchRangeChangedEvent2(IList<AxisX> xAxes, IList<AxisY> yAxes, bool bPushToZoomStack, bool fForcedZoomRange)
		{
			// A null list counts as empty.
			int iXListCount = xAxes?.Count ?? 0;
			int iListCount = yAxes?.Count ?? 0;
			List<RangeChangeInfo> listXrdiRet = new List<RangeChangeInfo>();
			List<RangeChangeInfo> listRdiRet = new List<RangeChangeInfo>();

			for (int i = 0; i < iXListCount; i++)
			{
				AxisX xAxisCurr = xAxes[i];
				if (xAxisCurr.m_bZoomingEnabled)
				{
					// An entry is made only for zoom-enabled axes whose zoom fields differ from
					// the live range. Example: a live range of 0..100 with zoom fields 20..80
					// gives OldMin 0, OldMax 100, NewMin 20, NewMax 80.
					if (xAxisCurr.m_dZoomMinimum != xAxisCurr.m_dMinimum || xAxisCurr.m_dZoomMaximum != xAxisCurr.m_dMaximum)
					{
						RangeChangeInfo rRangeChangeInfo = new RangeChangeInfo();
						rRangeChangeInfo.Axis = xAxisCurr;
						rRangeChangeInfo.NewMin = xAxisCurr.m_dZoomMinimum;
						rRangeChangeInfo.NewMax = xAxisCurr.m_dZoomMaximum;
						rRangeChangeInfo.OldMin = xAxisCurr.m_dMinimum;
						rRangeChangeInfo.OldMax = xAxisCurr.m_dMaximum;
						listXrdiRet.Add(rRangeChangeInfo);
					}
				}
			}

			for (int i = 0; i < iListCount; i++)
			{
				Axis axisCurr = yAxes[i];
				if (axisCurr.m_bZoomingEnabled)
				{
					if (axisCurr.m_dZoomMinimum != axisCurr.m_dMinimum || axisCurr.m_dZoomMaximum != axisCurr.m_dMaximum)
					{
						RangeChangeInfo rRangeChangeInfo = new RangeChangeInfo();
						rRangeChangeInfo.Axis = axisCurr;
						rRangeChangeInfo.NewMin = axisCurr.m_dZoomMinimum;
						rRangeChangeInfo.NewMax = axisCurr.m_dZoomMaximum;
						rRangeChangeInfo.OldMin = axisCurr.m_dMinimum;
						rRangeChangeInfo.OldMax = axisCurr.m_dMaximum;
						listRdiRet.Add(rRangeChangeInfo);
					}
				}
			}

			// The zoom stack is fed only when the right-to-left action is PopFromZoomStack and the
			// caller asks for it. X entries come first, then Y entries, in one list. That list is
			// pushed even when it is empty.
			if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.PopFromZoomStack)
			{
				if (bPushToZoomStack)
				{
					List<RangeChangeInfo> backupInfo = new List<RangeChangeInfo>(listXrdiRet.Count + listRdiRet.Count);
					backupInfo.AddRange(listXrdiRet);
					backupInfo.AddRange(listRdiRet);
					ZEB.Push(backupInfo);
				}
			}

			// SEB is cleared before VEB runs, so SEB afterwards reflects only this handler's
			// cancel decision.
			SEB = false;
			TEB = true;
			if (VEB != null)
			{
				VEB(listXrdiRet, listRdiRet, fForcedZoomRange, ref SEB);
			}
		}

		/// <summary>
		/// Dispatches Zoomed Event
		/// </summary>
		private void DispatchZoomedEvent()
		{
			// TEB starts true and stays true when no XEB handler is attached.
			TEB = true;

			if (XEB != null)
			{
				// These are the live ranges, so when called after DispatchZoomedEvent(lists) they
				// already hold the applied zoom.
				int xAxisCount = m_listXAxes?.Count ?? 0;
				int yAxisCount = m_listYAxes?.Count ?? 0;
				List<RangeInfo> listXRiRet = new List<RangeInfo>();
				List<RangeInfo> listRiRet = new List<RangeInfo>();
				for (int i = 0; i < xAxisCount; i++)
				{
					Arction.WPF.LightningChartUltimate.Axes.AxisX xAxisCurr = m_listXAxes[i];
					if (xAxisCurr.m_bZoomingEnabled)
					{
						RangeInfo riRet = new RangeInfo();
						riRet.Axis = xAxisCurr;
						riRet.CurrentMin = xAxisCurr.m_dMinimum;
						riRet.CurrentMax = xAxisCurr.m_dMaximum;
						listXRiRet.Add(riRet);
					}
				}

				for (int i = 0; i < yAxisCount; i++)
				{
					Axis axisCurr = m_listYAxes[i];
					if (axisCurr.m_bZoomingEnabled)
					{
						RangeInfo riRet = new RangeInfo();
						riRet.Axis = axisCurr;
						riRet.CurrentMin = axisCurr.m_dMinimum;
						riRet.CurrentMax = axisCurr.m_dMaximum;
						listRiRet.Add(riRet);
					}
				}

				bool fCancel = false;
				XEB(listXRiRet, listRiRet, ref fCancel);
				// A handler that sets fCancel turns TEB false. RestoreAutoSegmentationIfNeeded
				// then discards the pending refresh instead of calling EndUpdate.
				TEB = !fCancel;
			}
		}

		/// <summary>
		/// Рассчитывает новые диапазоны осей X и Y по выбранной области для прямоугольного зума.
		/// </summary>
		/// <param name="iMouseStartX">Начальная горизонтальная точка выбранного диапазона.</param>
		/// <param name="iMouseStartY">Начальная вертикальная точка выбранного диапазона.</param>
		/// <param name="iMouseStopX">Конечная горизонтальная точка выбранного диапазона.</param>
		/// <param name="iMouseStopY">Конечная вертикальная точка выбранного диапазона.</param>
		/// <param name="dZoomMinY">Нижнее вертикальное значение рассчитанного диапазона.</param>
		/// <param name="dZoomMaxY">Верхнее вертикальное значение рассчитанного диапазона.</param>
		/// <param name="dZoomMinX">Нижнее горизонтальное значение рассчитанного диапазона.</param>
		/// <param name="dZoomMaxX">Верхнее горизонтальное значение рассчитанного диапазона.</param>
		/// <param name="bIsRectangleZoom">Значение true, если это прямоугольный зум.</param>
		/// <param name="XAxis">Горизонтальная ось</param>
		/// <param name="YAxis">Вертикальная ось</param>
		private void Zoom_UpdateAxisWindowAreaDoubles(int iMouseStartX, int iMouseStartY, int iMouseStopX, int iMouseStopY, out double dZoomMinY, out double dZoomMaxY, out double dZoomMinX, out double dZoomMaxX, bool bIsRectangleZoom, out AxisX XAxis, out AxisY YAxis)
		{
			// The effective direction already accounts for a locked aspect ratio.
			RectangleZoomDirection zoomDirection = GetEffectiveRectangleZoomDirection();

			// The axes come from the aspect ratio indices, so those indices must be valid for both
			// axis lists.
			XAxis = m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
			YAxis = m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex];

			// The current X range is the fallback when a coordinate cannot be converted.
			dZoomMinX = XAxis.m_dMinimum;
			dZoomMaxX = XAxis.m_dMaximum;

			//calculate min and max X
			double dHelpCalcX = 0;
			double dHelpCalcY = 0;

			// Keeps the rectangle at least two pixels wide. This also replaces a stop point left
			// of the start. Example: start 100 and stop 100 become start 100 and stop 102.
			if (iMouseStopX - 1 <= iMouseStartX)
			{
				iMouseStopX = iMouseStartX + 2;
			}

			// CoordToValue reports success, and only a successful conversion replaces the default
			// bounds.
			if (XAxis.CoordToValue(iMouseStopX, out dHelpCalcX))
			{
				dZoomMaxX = dHelpCalcX;
			}

			if (XAxis.CoordToValue(iMouseStartX, out dHelpCalcY))
			{
				dZoomMinX = dHelpCalcY;
			}

			// The same two-pixel minimum applies vertically.
			if (iMouseStopY - 1 <= iMouseStartY)
			{
				iMouseStopY = iMouseStartY + 2;
			}

			// Get segment boundaries for YAxis
			float fGraphSegmentTop, fGraphSegmentHeight;
			// The segment top and height make the Y conversion use the Y axis's own segment, not
			// the whole graph.
			YAxis.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

			// The start Y becomes the minimum and the stop Y becomes the maximum. Ordering is left
			// to later code.
			dZoomMinY = YAxis.PointPosToValueWithAxisFormula(iMouseStartY, fGraphSegmentTop, fGraphSegmentHeight);
			dZoomMaxY = YAxis.PointPosToValueWithAxisFormula(iMouseStopY, fGraphSegmentTop, fGraphSegmentHeight);

			GetMarginsRect();
			// Example: an 800 by 400 DFB gives a ratio of 2.0.
			double dAspectRatio = (double)DFB.Width / DFB.Height;

			// Zooming about the origin ignores the dragged rectangle. The last mouse position is
			// used as one edge, and the opposite edge is mirrored across each axis's zoom origin.
			if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
			{
				double ovx = XAxis.m_dZoomOrigin;
				double ovy = YAxis.m_dZoomOrigin;

				bool canZoomX = !(zoomDirection == RectangleZoomDirection.Vertical);
				bool canZoomY = !(zoomDirection == RectangleZoomDirection.Horizontal);

				// The start point is replaced with the last mouse move position before mirroring.
				iMouseStartX = m_pnLastMouseMove.X;
				iMouseStartY = m_pnLastMouseMove.Y;

				if (canZoomX)
				{
					// Update X
					float fOvxX = XAxis.ValueToCoord(ovx);
					// Example: with the origin at x=400, a mouse at 300 gives a stop of 500. A
					// mouse at 450 instead becomes the stop, with a start of 350.
					if (iMouseStartX < fOvxX)
					{
						XAxis.CoordToValue(iMouseStartX, out dZoomMinX, false);

						iMouseStopX = (int)(fOvxX + (fOvxX - iMouseStartX));

						XAxis.CoordToValue(iMouseStopX, out dZoomMaxX, false);
					}
					else
					{
						iMouseStopX = iMouseStartX;
						XAxis.CoordToValue(iMouseStopX, out dZoomMaxX, false);
						iMouseStartX = (int)(fOvxX - (iMouseStopX - fOvxX));
						XAxis.CoordToValue(iMouseStartX, out dZoomMinX, false);
					}

					if (dZoomMaxX < dZoomMinX)
					{
						double dTmp = dZoomMinX;
						dZoomMinX = dZoomMaxX;
						dZoomMaxX = dTmp;
					}

					// With Both directions, the height follows from the mirrored width and the
					// aspect ratio, centred on the Y origin. Example: width 200 at ratio 2 gives
					// height 100, so an origin at y=250 spans 200..300. The early return skips the
					// Y branch.
					if (zoomDirection == RectangleZoomDirection.Both)
					{
						// Preserve width/height ratio by adjusting Y now
						double fWidthInPixels = iMouseStopX - iMouseStartX;
						double fHeightInPixels = fWidthInPixels / dAspectRatio;

						// Center
						iMouseStartY = (int)(YAxis.ValueToCoord(ovy) - fHeightInPixels / 2.0);
						iMouseStopY = (int)(iMouseStartY + fHeightInPixels);

						dZoomMinY = YAxis.PointPosToValueWithAxisFormula(iMouseStartY, fGraphSegmentTop, fGraphSegmentHeight);
						dZoomMaxY = YAxis.PointPosToValueWithAxisFormula(iMouseStopY, fGraphSegmentTop, fGraphSegmentHeight);
						if (dZoomMaxY < dZoomMinY)
						{
							double dTmp = dZoomMinY;
							dZoomMinY = dZoomMaxY;
							dZoomMaxY = dTmp;
						}
						return;
					}
				}

				// This branch is reached only for Vertical, or for Horizontal when X was already
				// handled without Both.
				if (canZoomY)
				{
					// Update Y
					float fOvxY = YAxis.ValueToCoord(ovy);
					// The Y edge is mirrored around the origin coordinate in the same way as X.
					if (iMouseStartY < fOvxY)
					{
						iMouseStopY = (int)(fOvxY + (fOvxY - iMouseStartY));

						YAxis.CoordToValue(iMouseStartY, out dZoomMinY);
						YAxis.CoordToValue(iMouseStopY, out dZoomMaxY);
					}
					else
					{
						iMouseStopY = iMouseStartY;
						YAxis.CoordToValue(iMouseStopY, out dZoomMaxY);
						iMouseStartY = (int)(fOvxY - (iMouseStopY - fOvxY));
						YAxis.CoordToValue(iMouseStartY, out dZoomMinY);
					}

					if (dZoomMaxY < dZoomMinY)
					{
						double dTmp = dZoomMinY;
						dZoomMinY = dZoomMaxY;
						dZoomMaxY = dTmp;
					}

					// Here the width is derived from the mirrored height times the aspect ratio,
					// centred on the X origin.
					if (zoomDirection == RectangleZoomDirection.Both)
					{
						// Preserve width/height ratio by adjusting X now
						double vertPixels = iMouseStopY - iMouseStartY;
						double horzPixels = vertPixels * dAspectRatio;

						// Center
						iMouseStartX = (int)(XAxis.ValueToCoord(ovx) - horzPixels / 2.0);
						iMouseStopX = (int)(iMouseStartX + horzPixels);

						XAxis.CoordToValue(iMouseStartX, out dZoomMinX, false);
						XAxis.CoordToValue(iMouseStopX, out dZoomMaxX, false);

						if (dZoomMaxX < dZoomMinX)
						{
							double dTmp = dZoomMinX;
							dZoomMinX = dZoomMaxX;
							dZoomMaxX = dTmp;
						}

						return;
					}
				}
				// Ends the origin mode, so the plain rectangle code below never runs for it.
				return;
			}

			// Rectangle zoom
			if ((int)(iMouseStopX - iMouseStartX) <= (int)(iMouseStopY - iMouseStartY))
			{
				double dNewWidth = (iMouseStopY - iMouseStartY) * dAspectRatio;
				XAxis.CoordToValue((int)(iMouseStartX + dNewWidth), out dZoomMaxX, false);
			}
			else
			{
				double fNewHeight = (iMouseStopX - iMouseStartX) / dAspectRatio;
				dZoomMaxY = YAxis.PointPosToValueWithAxisFormula((int)(iMouseStartY + fNewHeight), fGraphSegmentTop, fGraphSegmentHeight);
			}
		}

		/// <summary>
		/// Zooms in by factor.
		/// </summary>
		/// <param name="zoomCenterCoord">Mouse coordinates relative to chart.</param>
		/// <param name="zoomFactor">Value that represents zooming factor, 
		/// for example value 2.0 represents twice as close to chart.</param>
		/// <param name="zoomX">Boolean that represents if wheel zoom event should affect X axis.</param>
		/// <param name="zoomY">Boolean that represents if wheel zoom event should affect Y axis</param>
		[Description("Zooms in by factor.")]
		public void ZoomByFactor(PointInt zoomCenterCoord, double zoomFactor, bool zoomX, bool zoomY)
		{
			// BeginUpdate here is closed by RestoreAutoSegmentationIfNeeded after the zoom.
			if (m_pnMain != null)
			{
				m_pnMain.BeginUpdate();
			}

			ZoomByFactor(zoomCenterCoord, zoomFactor, zoomX, zoomY, false, false);
			// Assigned after the internal call, so this value replaces the one the internal
			// overload set.
			LEB = ZD.G;

			RestoreAutoSegmentationIfNeeded();
		}

		internal void ZoomByFactor(PointInt zoomCenterCoord, double zoomFactor, bool zoomX, bool zoomY, bool bForceSegmentZoom, bool bAltHandled)
		{
			// Without a panel or axis lists there is nothing to zoom.
			if (m_pnMain == null ||
				m_listXAxes == null ||
				m_listYAxes == null)
			{
				return;
			}

			// Seeding every axis's zoom fields first means only axes changed below are reported.
			// This holds even when the centre lies outside the graph and nothing else runs.
			SetPanAndZoomValuesToBeCurrent(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));

			// Проверка, что координаты находятся в рамках графика
			if ((zoomCenterCoord.X > m_iMarginLeft && zoomCenterCoord.X < (m_pnMain.WidthCached - m_iMarginRight)) &&
				(zoomCenterCoord.Y > m_iMarginTop && zoomCenterCoord.Y < (m_pnMain.HeightCached - m_iMarginBottom)))
			{
				// Мы не можем зумить на 0
				if (zoomFactor < 0.001) zoomFactor = 0.001;

				// The redraw counter is raised before any zoom field changes, and it is lowered
				// once the events are dispatched.
				lock (m_pnMain.m_oRendererLock)
				{
					m_pnMain.m_iRedrawDisabled++;
				}

				// 
				// X AXES
				//
				if (zoomX && m_listXAxes != null)
				{
					foreach (AxisX axis in m_listXAxes)
					{
						if (axis.m_bZoomingEnabled)
						{
							if (axis.m_scaleType == ScaleType.Linear)
							{
								// The linear case keeps the value under the cursor at the same
								// screen fraction. Example: width 1100 with 50 px margins gives
								// W=1000. A centre at 300 gives Left 250 and Right 750. On 0..100
								// at factor 2, the value 25 yields 12.5..62.5.
								double dOldZMP = 0;

								// Coord to value
								axis.CoordToValue(zoomCenterCoord.X, out dOldZMP);

								// Получение текущего диапазона
								double dCurRange = axis.m_dMaximum - axis.m_dMinimum;

								// Расчет нового диапазона (zoomFactor == положительный - зум внутрь; отрицательный - полный зум)
								double dNewRange = (1 / zoomFactor) * dCurRange;
								int W = m_pnMain.WidthCached - m_iMarginRight - m_iMarginLeft;
								int Left = zoomCenterCoord.X - m_iMarginLeft;
								int Right = m_pnMain.WidthCached - m_iMarginRight - zoomCenterCoord.X;

								// On a reversed axis, the left share goes to the maximum and the
								// right share to the minimum.
								if (axis.m_bReversed == false)
								{
									axis.m_dZoomMinimum = dOldZMP - dNewRange * Left / W;
									axis.m_dZoomMaximum = dOldZMP + dNewRange * Right / W;
								}
								else
								{
									axis.m_dZoomMinimum = dOldZMP - dNewRange * Right / W;
									axis.m_dZoomMaximum = dOldZMP + dNewRange * Left / W;
								}
							}
							else
							{

								double dNewMin_Pow10 = 0;
								// Coord to value
								axis.CoordToValue(zoomCenterCoord.X, out dNewMin_Pow10);

								// On a non-linear axis, the pixel distances to each edge are
								// shrunk by 1/zoomFactor and converted back through the axis.
								// Example: Left 250 at factor 2 reads the new edge 125 px left of
								// the centre. Casts truncate to whole pixels.
								int Left = zoomCenterCoord.X - m_iMarginLeft;
								int Right = m_pnMain.WidthCached - m_iMarginRight - zoomCenterCoord.X;

								double dNewRangeL10 = ((1 / zoomFactor) * Left);
								double dNewRangeR10 = ((1 / zoomFactor) * Right);

								// Calc and validate L
								double zoomMinimum = 0;
								axis.CoordToValue(zoomCenterCoord.X - (int)dNewRangeL10, out zoomMinimum, false);
								// Calc and validate R
								double zoomMaximum = 0;
								axis.CoordToValue(zoomCenterCoord.X + (int)dNewRangeR10, out zoomMaximum, false);

								// On a reversed axis the left coordinate holds the larger value,
								// so the pair is swapped.
								if (axis.m_bReversed == false)
								{
									axis.m_dZoomMinimum = zoomMinimum;
									axis.m_dZoomMaximum = zoomMaximum;
								}
								else
								{
									axis.m_dZoomMinimum = zoomMaximum;
									axis.m_dZoomMaximum = zoomMinimum;
								}
							}
						}
					}
				}

				//
				// Y AXES
				//
				if (zoomY && m_listYAxes != null)
				{
					// Определяем, является ли Alt зажатым
					bool bAlt = m_zoomPanOptions.m_bAltEnabled && (m_pnMain.GetModifierKeysCached() & ModifierKeys.Alt) != 0;
					// With more than one Y axis stacked or segmented, and neither Alt nor a forced
					// segment zoom, every Y axis is zoomed about its own middle (the log middle on a
					// logarithmic axis) and not about the cursor. Example: 10..50 at factor 2 becomes 20..40.
					if (bAlt == false &&
						(m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked ||
						m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented) &&
						bForceSegmentZoom == false &&
						m_listYAxes.Count > 1)
					{
						//
						// У нас есть несколько осей, расположенных стеком или сегментами, и ALT не зажата
						// 
						// Мы зумим сразу все оси
						//
						foreach (AxisY axis in m_listYAxes)
						{
							if (axis.m_bZoomingEnabled)
							{
								if (axis.m_scaleType == ScaleType.Linear)
								{
									double dMiddle = (axis.m_dMinimum + axis.m_dMaximum) / 2.0;
									double dHalfRange = (axis.m_dMaximum - axis.m_dMinimum) / zoomFactor / 2.0;
									axis.m_dZoomMinimum = dMiddle - dHalfRange;
									axis.m_dZoomMaximum = dMiddle + dHalfRange;
								}
								else
								{
									// The middle is the geometric mean, and each bound's ratio to
									// it is taken to the power 1/zoomFactor. Example: 10..1000 has
									// middle 100 and becomes about 31.6..316 at factor 2.
									double dMiddle = Math.Sqrt(axis.m_dMinimum * axis.m_dMaximum);
									axis.m_dZoomMinimum = dMiddle * Math.Pow(axis.m_dMinimum / dMiddle, 1.0 / zoomFactor);
									axis.m_dZoomMaximum = dMiddle * Math.Pow(axis.m_dMaximum / dMiddle, 1.0 / zoomFactor);
								}
							}
						}
					}
					else
					{
						//
						// Зумим только для правильной оси
						// Для этого определяем, где находятся координаты и смотрим под правильным сегментом

						var info = BFB;

						// Segment bounds come from BFB. The segment whose inclusive top..bottom
						// band contains the centre Y is zoomed, and a point exactly on a shared
						// border matches both segments.
						for (int segmentIndex = 0; segmentIndex < info.SegmentCount; segmentIndex++)
						{
							float top = info.SegmentTops[segmentIndex];
							float height = info.SegmentBottoms[segmentIndex] - top;
							if (zoomCenterCoord.Y >= top && zoomCenterCoord.Y <= info.SegmentBottoms[segmentIndex])
							{
								// Every Y axis in the matched segment is zoomed about the same
								// point.
								IList<AxisY> yAxesAtSegment = GetYAxesInSegment(segmentIndex);
								foreach (AxisY axis in yAxesAtSegment)
								{
									if (axis.m_bZoomingEnabled)
									{
										if (axis.m_scaleType == ScaleType.Linear)
										{
											// Convert point to value
											double dOldZMP = axis.PointPosToValueWithAxisFormula(zoomCenterCoord.Y, top, height);

											// Получение текущего диапазона
											double dCurRange = axis.m_dMaximum - axis.m_dMinimum;

											// Расчет нового диапазона (zoomFactor == положительный - зум внутрь; отрицательный - полный зум)
											double dNewRange = (1 / zoomFactor) * dCurRange;
											// Top and Bottom are pixel distances from the centre
											// to the segment edges. On a normal axis, values grow
											// upward, so Bottom sets the minimum. Example: top
											// 100, height 200, centre 150, range 0..100 (value 75)
											// at factor 2 gives 37.5..87.5.
											double Top = zoomCenterCoord.Y - top;
											double Bottom = top + height - zoomCenterCoord.Y;

											if (axis.m_bReversed == false)
											{
												axis.m_dZoomMinimum = dOldZMP - dNewRange * Bottom / height;
												axis.m_dZoomMaximum = dOldZMP + dNewRange * Top / height;
											}
											else
											{
												axis.m_dZoomMinimum = dOldZMP - dNewRange * Top / height;
												axis.m_dZoomMaximum = dOldZMP + dNewRange * Bottom / height;
											}
										}
										else
										{
											// Convert point to value
											axis.PointPosToValueWithAxisFormula(zoomCenterCoord.Y, top, height);

											// The non-linear Y case shrinks the pixel distances by
											// 1/zoomFactor and converts the new edges back, as the
											// X case does.
											double Top = zoomCenterCoord.Y - top;
											double Bottom = top + height - zoomCenterCoord.Y;

											double dNewRangeTop = ((1 / zoomFactor) * Top);
											double dNewRangeBottom = ((1 / zoomFactor) * Bottom);

											double zmpAbove = axis.PointPosToValueWithAxisFormula((float)(zoomCenterCoord.Y - dNewRangeTop), top, height);
											double zmpBelow = axis.PointPosToValueWithAxisFormula((float)(zoomCenterCoord.Y + dNewRangeBottom), top, height);

											// On a normal axis the point below is the minimum. A
											// reversed axis swaps the pair.
											if (axis.m_bReversed == false)
											{
												axis.m_dZoomMinimum = zmpBelow;
												axis.m_dZoomMaximum = zmpAbove;
											}
											else
											{
												axis.m_dZoomMinimum = zmpAbove;
												axis.m_dZoomMaximum = zmpBelow;
											}
										}
									}
								}
							}
						}
					}
				}

				// Factor zooms are pushed to the zoom stack. bAltHandled is passed on as the
				// forced-range flag.
				DispatchRangeChangedEvent2(m_listXAxes, m_listYAxes, true, bAltHandled);
				// The ranges are applied and XEB is notified only if VEB did not cancel through
				// SEB.
				if (SEB == false)
				{
					DispatchZoomedEvent(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));
					DispatchZoomedEvent();
				}

				// Если есть автоматическая маркировка, то нам нужно обновить и пересчитать ее
				if (m_autoLabelLocator != null)
				{
					// Auto labels are recomputed after the ranges are applied.
					m_autoLabelLocator.RestoreAutoLabelingForAxes();
				}

				LEB = ZD.F;

				lock (m_pnMain.m_oRendererLock)
				{
					m_pnMain.m_iRedrawDisabled--;
				}
				// Invalidate is called only when no other holder still keeps redraw disabled.
				if (m_pnMain.m_iRedrawDisabled == 0)
				{
					this.m_pnMain.Invalidate();
				}
			}
		}

		internal override void ViewInvalidate()
		{
			// The base invalidation runs first, then LEB is updated.
			base.ViewInvalidate();
			LEB = ZD.A;
		}

		internal PointFloat GetPointPositionInDevicelIndependentPixels(double X, double Y, float fGraphLeft, float fGraphWidthInDevicelIndependentPixels, double dWindowMinX, double dWindowMaxX, AxisX vXAxisData, Arction.WPF.LightningChartUltimate.Axes.AxisY vYAxisData)
		{
			// Without a panel there is no pixel size, so the point is returned as NaN.
			if (m_pnMain == null)
			{
				return new PointFloat(float.NaN, float.NaN);
			}

			PointFloat ptfRet = new PointFloat();

			double fXAxisScaleDx = 0.0;
			double fXAxisScaleDy = 0.0;

			if (vXAxisData.m_scaleType == ScaleType.Linear)
			{
				// XAxis is linear
				if ((dWindowMaxX - dWindowMinX) != 0)
				{
					// Pixels per X unit use the plot width minus one. Example: width 1100 with 50
					// px margins over 0..100 gives 9.99, so X=50 maps to 549.5. A zero-width
					// window leaves the scale at 0, which pins every X to the margin edge.
					fXAxisScaleDx = ((m_pnMain.WidthCached - 1 - m_iMarginLeft - m_iMarginRight) / (dWindowMaxX - dWindowMinX));
				}

				// A reversed X axis measures from the right margin leftwards.
				if (vXAxisData.m_bReversed == true)
				{
					ptfRet.X = ((float)m_pnMain.WidthCached - (float)m_iMarginRight - (float)((X - dWindowMinX) * fXAxisScaleDx));
				}
				else
				{
					ptfRet.X = m_iMarginLeft + (float)((X - dWindowMinX) * fXAxisScaleDx);
				}
			}
			else
			{
				// Логарифмическая ось
				double dXLog10_1 = vXAxisData.LinToLogValue(dWindowMinX);
				double dXLog10_2 = vXAxisData.LinToLogValue(dWindowMaxX);

				// For the non-linear case, the point's share of the LinToLogValue span of the
				// window is scaled to the same plot width.
				float fRenderX = (float)((vXAxisData.LinToLogValue(X) - dXLog10_1) * (float)(m_pnMain.WidthCached - 1 - m_iMarginLeft - m_iMarginRight) / (dXLog10_2 - dXLog10_1));
				if (vXAxisData.m_bReversed == true)
				{
					ptfRet.X = ((float)m_pnMain.WidthCached - (float)m_iMarginRight - fRenderX);
				}
				else
				{
					ptfRet.X = m_iMarginLeft + fRenderX;
				}
			}

			// fGraphLeft and fGraphWidthInDevicelIndependentPixels serve as the vertical start and
			// extent here. The Y range comes from the axis itself, not from window arguments.
			if (vYAxisData.m_scaleType == ScaleType.Linear)
			{
				// Example: start 100 and extent 201 over 0..10 give a scale of 20, so Y=5 maps to
				// 100+200-100 = 200 on a normal axis.
				if (vYAxisData.m_dMaximum - vYAxisData.m_dMinimum != 0)
				{
					fXAxisScaleDy = (fGraphWidthInDevicelIndependentPixels - 1) / (vYAxisData.m_dMaximum - vYAxisData.m_dMinimum);
				}

				// A reversed axis grows downward from the start. A normal axis grows upward from
				// the last pixel of the extent.
				if (vYAxisData.m_bReversed == true)
				{
					ptfRet.Y = fGraphLeft - (float)((Y - vYAxisData.m_dMinimum) * -fXAxisScaleDy);
				}
				else
				{
					ptfRet.Y = fGraphLeft + fGraphWidthInDevicelIndependentPixels - 1 - (float)((Y - vYAxisData.m_dMinimum) * fXAxisScaleDy);
				}
			}
			else
			{
				// Logarithmic
				if (vYAxisData.m_bReversed == true)
				{
					ptfRet.Y = fGraphLeft + (float)((vYAxisData.LinToLogValue(Y) - vYAxisData.dMinLog10) * (fGraphWidthInDevicelIndependentPixels - 1) / (vYAxisData.dMaxLog10 - vYAxisData.dMinLog10));
				}
				else
				{
					ptfRet.Y = fGraphLeft + fGraphWidthInDevicelIndependentPixels - 1 - (float)((vYAxisData.LinToLogValue(Y) - vYAxisData.dMinLog10) * (fGraphWidthInDevicelIndependentPixels - 1) / (vYAxisData.dMaxLog10 - vYAxisData.dMinLog10));
				}
			}

			return ptfRet;
		}
	}
}
