/*
 * Pans and zooms the XY view's axes by first computing candidate ranges and then applying them.
 * Pan records each affected axis's starting minimum and maximum in two shared dictionaries. DoPan
 * turns the pixel delta into candidate ranges held in RangeChangedAmongFacadeX/Y.
 * DoPreFinalPanning then passes old and new ranges to SOB, which can stop the pan through QOB
 * before DoPanned and DoFinalPanning run. DoZoomOnMouseUp writes candidate ranges into
 * RangeChangedAmongZoomingRangeMin/Max, runs DoZoom_OnlyZoomRangeSet, and, unless OOB is set,
 * applies them through DoAxisChanged, which ends in SetRange per axis.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view.
	/// Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
    {
        #region Public methods

        [Description("Pan the view.")]
		public void Pan(int deltaX, int deltaY)
		{
			// A zero delta on both axes returns before any state is touched, so no events fire and
			// the dictionaries keep whatever they held.
			if (deltaX == 0 && deltaY == 0) return;

			// The two dictionaries are shared with DoPan, which only moves axes found in them, so
			// they are rebuilt for every call and cleared again at the end.
			m_dictPanStartAxisMinimums.Clear();
			m_dictPanStartAxisMaximums.Clear();

			List<AxisX> listXAxes = new List<AxisX>(1);
			List<AxisY> listYAxes = new List<AxisY>(1);

			// When QPB or PPB is set, only those axes are recorded and moved; otherwise every X
			// and Y axis is. Each axis may appear only once, because Dictionary.Add throws on a
			// repeated key.
			if (QPB != null || PPB != null)
			{
				if (QPB != null)
				{
					m_dictPanStartAxisMinimums.Add(QPB, QPB.m_dMinimum);
					m_dictPanStartAxisMaximums.Add(QPB, QPB.m_dMaximum);

					listXAxes.Add(QPB);
				}
				if (PPB != null)
				{
					m_dictPanStartAxisMinimums.Add(PPB, PPB.m_dMinimum);
					m_dictPanStartAxisMaximums.Add(PPB, PPB.m_dMaximum);

					listYAxes.Add(PPB);
				}
			}
			else
			{
				if (m_listXAxes != null)
				{
					foreach (AxisX xAxis in m_listXAxes)
					{
						m_dictPanStartAxisMinimums.Add(xAxis, xAxis.m_dMinimum);
						m_dictPanStartAxisMaximums.Add(xAxis, xAxis.m_dMaximum);

						listXAxes.Add(xAxis);
					}
				}
				if (m_listYAxes != null)
				{
					foreach (AxisY yAxis in m_listYAxes)
					{
						m_dictPanStartAxisMinimums.Add(yAxis, yAxis.m_dMinimum);
						m_dictPanStartAxisMaximums.Add(yAxis, yAxis.m_dMaximum);

						listYAxes.Add(yAxis);
					}
				}
			}

			// HOB is stepped through a sequence of HI values as the pan moves from computing
			// ranges, to the SOB check, to the final steps, and it ends at HI.A.
			HOB = HI.H;
			HOB = HI.I;
			// DoPan only computes candidate ranges. DoPreFinalPanning must run next, because it
			// resets QOB and lets SOB set it before the final steps are decided.
			DoPan(deltaX, deltaY, listXAxes, listYAxes);
			DoPreFinalPanning();
			if (!QOB)
			{
				// Copies of the axis lists are passed, so the local lists are not shared with
				// DoPanned.
				DoPanned(new List<AxisX>(listXAxes), new List<AxisY>(listYAxes));
				HOB = HI.J;
				DoFinalPanning();
			}
			// Clearing after the pan keeps the start values of this drag out of the next call.
			m_dictPanStartAxisMinimums.Clear();
			m_dictPanStartAxisMaximums.Clear();
			HOB = HI.A;
		}

		[Description("Pan the view.")]
		internal void DoPan(int deltaX, int deltaY, List<AxisX> listXAxesToAffect, List<AxisY> listYAxesToAffect)
		{
			// Without a chart control there is no lock and no plot size, so nothing is computed.
			if (m_chartControl == null) return;

			lock (m_chartControl.m_thisLock)
			{
				// m_iUpdating is a counter raised here and lowered at the end of the method under
				// the same lock, so nested update scopes add up instead of overwriting each other.
				m_chartControl.m_iUpdating++;
			}

			bool doHorizontalPan = false;
			bool doVerticalPan = false;

			if (m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Horizontal)
			{
				doHorizontalPan = true;
			}
			if (m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Vertical)
			{
				doVerticalPan = true;
			}

			// Every panning-enabled axis first gets its current range as its candidate. An axis
			// the pan skips, because of direction, list membership or a clamp revert, therefore
			// reports an unchanged range to DoPreFinalPanning.
			foreach (AxisX xAxis in m_listXAxes)
			{
				if (xAxis.m_bPanningEnabled)
				{
					xAxis.RangeChangedAmongFacadeX = xAxis.m_dMinimum;
					xAxis.RangeChangedAmongFacadeY = xAxis.m_dMaximum;
				}
			}
			foreach (AxisY yAxis in m_listYAxes)
			{
				if (yAxis.m_bPanningEnabled)
				{
					yAxis.RangeChangedAmongFacadeX = yAxis.m_dMinimum;
					yAxis.RangeChangedAmongFacadeY = yAxis.m_dMaximum;
				}
			}

			if (doHorizontalPan && deltaX != 0)
			{
				foreach (AxisX xAxis in listXAxesToAffect)
				{
					if (xAxis.m_bPanningEnabled)
					{
						xAxis.RangeChangedAmongFacadeReverted = false;
						// Only axes recorded by Pan have a start value, so an axis passed in but
						// missing from the dictionary keeps its current range.
						if (m_dictPanStartAxisMinimums.ContainsKey(xAxis))
						{
							// Linear case: the start minimum is shifted by the axis-unit delta
							// from CalculateRelativeDelta, and the width is kept. Example: start
							// minimum 10, current range 10..20, delta 2 gives 12..22.
							if (xAxis.m_scaleType == AxisScaleType.Linear)
							{
								double trueDeltaX = CalculateRelativeDelta(xAxis, deltaX, 0);
								double tempStartX = m_dictPanStartAxisMinimums[xAxis];

								double range = xAxis.m_dMaximum - xAxis.m_dMinimum;

								xAxis.RangeChangedAmongFacadeX = tempStartX + trueDeltaX;
								xAxis.RangeChangedAmongFacadeY = tempStartX + trueDeltaX + range;
							}
							else
							{
								// Non-linear case: the recorded start values are turned into pixel
								// coordinates, shifted by deltaX pixels and turned back into
								// values. This keeps the pixel span fixed rather than the value
								// span.
								float startX = xAxis.ValueToCoord(m_dictPanStartAxisMinimums[xAxis]);
								float stopX = xAxis.ValueToCoord(m_dictPanStartAxisMaximums[xAxis]);

								double xMinimum = 0, xMaximum = 0;

								xAxis.CoordToValue((int)startX + deltaX, out xMinimum, false);
								xAxis.CoordToValue((int)stopX + deltaX, out xMaximum, false);

								// A minimum below m_dZeroLogClamp is clamped. The maximum is
								// recomputed one full plot width in pixels (control width minus
								// left and right margins) beyond the clamped minimum's coordinate.
								if (xMinimum < xAxis.m_dZeroLogClamp)
								{
									xMinimum = xAxis.m_dZeroLogClamp;
									float newNarrowestRangeCoord = xAxis.ValueToCoord(xMinimum);
									int axisWholeLengthInPixels = m_chartControl.m_iWidth - m_iMarginRight - m_iMarginLeft;
									xAxis.CoordToValue((int)(newNarrowestRangeCoord + axisWholeLengthInPixels), out xMaximum, false);
									// If the axis already sits at or below the clamp, the pan is
									// marked reverted and the candidate set at the top of the
									// method stays in place.
									if (xAxis.m_dMinimum <= xAxis.m_dZeroLogClamp)
									{
										xAxis.RangeChangedAmongFacadeReverted = true;
									}
								}

								if (!xAxis.RangeChangedAmongFacadeReverted)
								{
									xAxis.RangeChangedAmongFacadeX = xMinimum;
									xAxis.RangeChangedAmongFacadeY = xMaximum;
								}
							}
						}
					}
				}
			}

			if (doVerticalPan && deltaY != 0)
			{
				foreach (AxisY yAxis in listYAxesToAffect)
				{
					if (yAxis.m_bPanningEnabled)
					{
						// The revert flag is reset for each pan so that a clamp from an earlier
						// call does not block this one.
						yAxis.RangeChangedAmongFacadeReverted = false;
						if (m_dictPanStartAxisMinimums.ContainsKey(yAxis))
						{
							// Same as the X case. For Y the delta comes from
							// CalculateRelativeDelta's second argument, with the first left at
							// zero.
							if (yAxis.m_scaleType == AxisScaleType.Linear)
							{
								double trueDeltaY = CalculateRelativeDelta(yAxis, 0, deltaY);
								double tempStartY = m_dictPanStartAxisMinimums[yAxis];

								double range = yAxis.m_dMaximum - yAxis.m_dMinimum;

								yAxis.RangeChangedAmongFacadeX = tempStartY + trueDeltaY;
								yAxis.RangeChangedAmongFacadeY = tempStartY + trueDeltaY + range;
							}
							else
							{
								// Logarithmic Y axes can sit in a graph segment, so the
								// conversions use the segment's top and height from
								// GetGraphSegmentTopAndHeight.
								yAxis.GetGraphSegmentTopAndHeight(out float yAxisTopPercent, out float yAxisHeightPercent);

								float startY = yAxis.ValueToCoordWithColumnAndHeightPercents(m_dictPanStartAxisMinimums[yAxis], yAxisTopPercent, yAxisHeightPercent);
								float stopY = yAxis.ValueToCoordWithColumnAndHeightPercents(m_dictPanStartAxisMaximums[yAxis], yAxisTopPercent, yAxisHeightPercent);

								// deltaY is subtracted here, while deltaX is added for X axes, so
								// the same mouse delta moves Y values in the opposite coordinate
								// direction.
								double yMinimum = yAxis.CoordToValueWithColumnAndHeightPercents(startY - deltaY, yAxisTopPercent, yAxisHeightPercent);
								double yMaximum = yAxis.CoordToValueWithColumnAndHeightPercents(stopY - deltaY, yAxisTopPercent, yAxisHeightPercent);

								if (yMinimum < yAxis.m_dZeroLogClamp)
								{
									yMinimum = yAxis.m_dZeroLogClamp;
									float newNarrowestRangeCoord = yAxis.ValueToCoord(yMinimum);
									// The clamped maximum lies one full plot height from the
									// clamped minimum. It is added for a reversed axis and
									// subtracted otherwise, because reversal flips which pixel
									// direction holds larger values.
									int axisWholeLengthInPixels = m_chartControl.m_iHeight - m_iMarginBottom - m_iMarginTop;
									if (yAxis.m_bReversed)
									{
										yMaximum = yAxis.CoordToValueWithColumnAndHeightPercents(newNarrowestRangeCoord + axisWholeLengthInPixels, yAxisTopPercent, yAxisHeightPercent);
									}
									else
									{
										yMaximum = yAxis.CoordToValueWithColumnAndHeightPercents(newNarrowestRangeCoord - axisWholeLengthInPixels, yAxisTopPercent, yAxisHeightPercent);
									}
									if (yAxis.m_dMinimum <= yAxis.m_dZeroLogClamp)
									{
										yAxis.RangeChangedAmongFacadeReverted = true;
									}
								}

								if (!yAxis.RangeChangedAmongFacadeReverted)
								{
									yAxis.RangeChangedAmongFacadeX = yMinimum;
									yAxis.RangeChangedAmongFacadeY = yMaximum;
								}
							}
						}
					}
				}
			}

			// The X logarithmic fix-up runs after both directions have their candidates and before
			// the updating counter is lowered.
			CheckAndFixXAxesLogLowestDecadeDistance();

			lock (m_chartControl.m_thisLock)
			{
				m_chartControl.m_iUpdating--;
			}
		}

		/// <summary>
		/// Builds old and new range pairs for every panning-enabled axis, not only the ones just
		/// moved. Unmoved axes report equal old and new values because DoPan seeded their
		/// candidates.
		/// </summary>
		private void DoPreFinalPanning()
		{
			int countXAxes = m_listXAxes.Count;
			int countYAxes = m_listYAxes.Count;

			var listOldNewRangesOfXAxes = new List<RangeChangeInfo>(countXAxes);
			var listOldNewRangesOfYAxes = new List<RangeChangeInfo>(countYAxes);

			for (int i = 0; i < countXAxes; i++)
			{
				AxisX xAxis = m_listXAxes[i];
				if (xAxis.m_bPanningEnabled)
				{
					var rangeChangeInfo = new RangeChangeInfo
					{
						Axis = xAxis,
						OldMin = xAxis.m_dMinimum,
						OldMax = xAxis.m_dMaximum,
						NewMin = xAxis.RangeChangedAmongFacadeX,
						NewMax = xAxis.RangeChangedAmongFacadeY,
					};
					listOldNewRangesOfXAxes.Add(rangeChangeInfo);
				}
			}

			for (int i = 0; i < countYAxes; i++)
			{
				AxisY yAxis = m_listYAxes[i];
				if (yAxis.m_bPanningEnabled)
				{
					var rangeChangeInfo = new RangeChangeInfo
					{
						Axis = yAxis,
						OldMin = yAxis.m_dMinimum,
						OldMax = yAxis.m_dMaximum,
						NewMin = yAxis.RangeChangedAmongFacadeX,
						NewMax = yAxis.RangeChangedAmongFacadeY,
					};
					listOldNewRangesOfYAxes.Add(rangeChangeInfo);
				}
			}

			// QOB is reset to false before SOB runs, so only the handler of this call can stop the
			// final steps in Pan.
			QOB = false;
			if (SOB != null)
			{
				SOB(listOldNewRangesOfXAxes, listOldNewRangesOfYAxes, ref QOB);
			}
		}

		/// <summary>
		/// Runs after DoPanned, and reports each panning-enabled axis's current minimum and maximum
		/// to UOB. Without a UOB handler no lists are built.
		/// </summary>
		private void DoFinalPanning()
		{
			if (UOB != null)
			{
				int countXAxes = m_listXAxes.Count;
				int countYAxes = m_listYAxes.Count;

				var listCurrentRanges_XAxis = new List<RangeInfo>(countXAxes);
				var listCurrentRanges_YAxis = new List<RangeInfo>(countYAxes);

				for (int i = 0; i < countXAxes; i++)
				{
					AxisX xAxis = m_listXAxes[i];
					if (xAxis.m_bPanningEnabled)
					{
						var rangeInfo = new RangeInfo
						{
							Axis = xAxis,
							CurrentMin = xAxis.m_dMinimum,
							CurrentMax = xAxis.m_dMaximum,
						};
						listCurrentRanges_XAxis.Add(rangeInfo);
					}
				}

				for (int i = 0; i < countYAxes; i++)
				{
					AxisY yAxis = m_listYAxes[i];
					if (yAxis.m_bPanningEnabled)
					{
						var rangeInfo = new RangeInfo
						{
							Axis = yAxis,
							CurrentMin = yAxis.m_dMinimum,
							CurrentMax = yAxis.m_dMaximum,
						};
						listCurrentRanges_YAxis.Add(rangeInfo);
					}
				}

				UOB(listCurrentRanges_XAxis, listCurrentRanges_YAxis);
			}
		}

        #region DoZoom

        /// <summary>
        /// Same as DoZoomOnMouseUp, but wraps it in a raise and a lower of m_iUpdating under
        /// m_thisLock. The public Zoom method calls DoZoomOnMouseUp directly and does not do this.
        /// </summary>
        internal void DoZoomOnMouseUpLocked(int startX, int startY, int stopX, int stopY, bool keepLeft, bool keepRight, bool keepTop, bool keepBottom)
		{
			lock (m_chartControl.m_thisLock)
			{
				m_chartControl.m_iUpdating++;
			}

			DoZoomOnMouseUp(startX, startY, stopX, stopY, keepLeft, keepRight, keepTop, keepBottom);

			lock (m_chartControl.m_thisLock)
			{
				m_chartControl.m_iUpdating--;
			}
		}

        internal void DoZoomOnMouseUp(int startX, int startY, int stopX, int stopY, bool keepLeft, bool keepRight, bool keepTop, bool keepBottom)
		{
			// APB and BPB are cleared before any early return, so they are null after every call.
			APB = null;
			BPB = null;

			if (m_chartControl == null
				|| m_zoomPanOptions == null || m_zoomPanOptions.m_rectangleZoomingThreshold == null)
			{
				return;
			}

			bool doRectangleZoom = false;

			// A drag whose stop X is left of its start X takes the right-to-left action. With
			// NoAction set, or with stopX equal to startX, neither branch sets doRectangleZoom and
			// nothing happens.
			if (stopX < startX && m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomAction.NoAction)
			{
				if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.PopFromZoomStack)
				{
					// An empty stack, or a popped entry with no axes, returns without changing
					// anything. Otherwise each axis in the entry gets its OldMin/OldMax back as
					// its zooming range.
					if (VOB.Count > 0)
					{
						List<RangeChangeInfo> list = VOB.Pop();
						if (list.Count > 0)
						{
							lock (m_chartControl.m_thisLock)
							{
								m_chartControl.m_iUpdating++;
							}

							foreach (RangeChangeInfo ai in list)
							{
								ai.Axis.RangeChangedAmongZoomingRangeMin = ai.OldMin;
								ai.Axis.RangeChangedAmongZoomingRangeMax = ai.OldMax;
							}

							DoZoom_OnlyZoomRangeSet(m_listXAxes, m_listYAxes, false, false);

							// When OOB is set, the restored ranges are only staged by
							// DoZoom_OnlyZoomRangeSet. They are not applied, no zoomed step runs,
							// and no property change is raised.
							if (!OOB)
							{
								DoAxisChanged(
									new List<AxisX>(m_listXAxes),
									new List<AxisY>(m_listYAxes));
								DoZoomed();
							}

							lock (m_chartControl.m_thisLock)
							{
								m_chartControl.m_iUpdating--;
							}

							if (!OOB && POB)
							{
								//Top level property changed
								ChildPropertyChanged(this, this, 0, "");
							}
						}
					}
					return;
				}
				else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.FitView)
				{
					FitView();
					return;
				}
				else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.RectangleZoomIn)
				{
					doRectangleZoom = true;
				}
				else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.ZoomOut)
				{
					bool allowXAxisZoom_RightToLeftZoomOut = false;
					bool allowYAxisZoom_RightToLeftZoomOut = false;

					bool m_bAnyXAxisZoomAllowed = false;
					bool m_bAnyYAxisZoomAllowed = false;

					// GCC returns a Keys flag set that is tested for Shift and Control. Shift held
					// (when enabled) limits the zoom to X, Control to Y, both keys allow both, and
					// neither key allows both as well.
					m_bAnyXAxisZoomAllowed = m_zoomPanOptions.m_bShiftEnabled && (m_chartControl.GCC() & Keys.Shift) != 0;
					m_bAnyYAxisZoomAllowed = m_zoomPanOptions.m_bCtrlEnabled && (m_chartControl.GCC() & Keys.Control) != 0;
					if (!m_bAnyXAxisZoomAllowed && !m_bAnyYAxisZoomAllowed)
					{
						allowXAxisZoom_RightToLeftZoomOut = true;
						allowYAxisZoom_RightToLeftZoomOut = true;
					}
					if (m_bAnyXAxisZoomAllowed)
					{
						allowXAxisZoom_RightToLeftZoomOut = true;
					}
					if (m_bAnyYAxisZoomAllowed)
					{
						allowYAxisZoom_RightToLeftZoomOut = true;
					}

					m_chartControl.BeginUpdate();
					// Zooms around the mouse-down point by the inverse of the configured factor.
					// Example: m_dZoomFactor 2 gives 0.5.
					DoZoomInOrOutOnMouseCoordinate(
						m_pnMouseDownCoord,
						1.0 / m_zoomPanOptions.m_dZoomFactor,

						allowXAxisZoom_RightToLeftZoomOut,
						allowYAxisZoom_RightToLeftZoomOut,

						false,
						false);
					HOB = HI.G;

					DoAxesChanged_IfYAxesLayoutNormal();

					return;
				}
				else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.RevertAxisRanges)
				{
					List<AxisX> listXAxesToAffect = new List<AxisX>();
					List<AxisY> listYAxesToAffect = new List<AxisY>();

					if (m_listXAxes != null)
					{
						foreach (AxisX xAxis in m_listXAxes)
						{
							// Only axes with both zooming and revert enabled are listed. The
							// stored revert bounds are ordered, so a minimum of 100 and a maximum
							// of 0 give 0..100. Equal bounds match neither branch, and that axis's
							// zooming range is left as it was.
							if (xAxis.m_bZoomingEnabled && xAxis.m_bRevertEnabled)
							{
								listXAxesToAffect.Add(xAxis);
								if (xAxis.m_dRangeRevertMinimum > xAxis.m_dRangeRevertMaximum)
								{
									xAxis.RangeChangedAmongZoomingRangeMin = xAxis.m_dRangeRevertMaximum;
									xAxis.RangeChangedAmongZoomingRangeMax = xAxis.m_dRangeRevertMinimum;
								}
								else if (xAxis.m_dRangeRevertMaximum > xAxis.m_dRangeRevertMinimum)
								{
									xAxis.RangeChangedAmongZoomingRangeMin = xAxis.m_dRangeRevertMinimum;
									xAxis.RangeChangedAmongZoomingRangeMax = xAxis.m_dRangeRevertMaximum;
								}
							}
						}
					}
					if (m_listYAxes != null)
					{
						foreach (AxisY yAxis in m_listYAxes)
						{
							if (yAxis.m_bZoomingEnabled && yAxis.m_bRevertEnabled)
							{
								listYAxesToAffect.Add(yAxis);
								if (yAxis.m_dRangeRevertMinimum > yAxis.m_dRangeRevertMaximum)
								{
									yAxis.RangeChangedAmongZoomingRangeMin = yAxis.m_dRangeRevertMaximum;
									yAxis.RangeChangedAmongZoomingRangeMax = yAxis.m_dRangeRevertMinimum;
								}
								else if (yAxis.m_dRangeRevertMaximum > yAxis.m_dRangeRevertMinimum)
								{
									yAxis.RangeChangedAmongZoomingRangeMin = yAxis.m_dRangeRevertMinimum;
									yAxis.RangeChangedAmongZoomingRangeMax = yAxis.m_dRangeRevertMaximum;
								}
							}
						}
					}
					m_chartControl.BeginUpdate();
					// Only the listed axes are passed on, so axes without revert keep their
					// ranges.
					DoZoom_OnlyZoomRangeSet(listXAxesToAffect, listYAxesToAffect, true, false);

					if (!OOB)
					{
						DoAxisChanged(listXAxesToAffect, listYAxesToAffect);
						DoZoomed();
					}

					DoAxesChanged_IfYAxesLayoutNormal();

					return;
				}

				if (!doRectangleZoom)
				{
					return;
				}
			}
			else if (stopX > startX)
			{
				doRectangleZoom = true;
			}

			if (doRectangleZoom)
			{
				// Aspect-ratio preserving forces the direction to Both, so both threshold checks
				// below apply in that mode.
				RectangleZoomDirection rectangleZoomDirection = GetRectangleZoomDirection();
				YAxesLayout yAxesLayout = m_axisLayout.m_YAxesLayout;

				if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == AspectRatioPreserving.NotEnabled)
				{
					// Get original coordinates.
					int rectStartX, rectStopX, rectStartY, rectStopY;
					// The dragged rectangle's coordinates used below come from GetZoomedRect.
					GetZoomedRect(startX, stopX, startY, stopY, out rectStartX, out rectStopX, out rectStartY, out rectStopY);

					// Check if rectangle is too small.
					if (rectangleZoomDirection == RectangleZoomDirection.Both)
					{
						// A rectangle no larger than the threshold on a checked side is ignored.
						// Example: with a threshold X of 4, a drag of 3 pixels returns without any
						// zoom.
						if (Math.Abs(rectStopX - rectStartX) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX
							|| Math.Abs(rectStopY - rectStartY) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
						{
							return;
						}
					}
					else if (rectangleZoomDirection == RectangleZoomDirection.Horizontal)
					{
						if (Math.Abs(rectStopX - rectStartX) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
						{
							return;
						}
					}
					else
					{
						if (Math.Abs(rectStopY - rectStartY) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
						{
							return;
						}
					}

					bool didAnyXAxesAffect = false;
					bool didAnyYAxesAffect = false;

					if (rectangleZoomDirection == RectangleZoomDirection.Horizontal || rectangleZoomDirection == RectangleZoomDirection.Both)
					{
						foreach (AxisX xAxis in m_listXAxes)
						{
							// Each X axis starts from its current range, so an axis with zooming
							// disabled is given back its own range and DoAxisChanged leaves it
							// unchanged.
							double minimumIfUnableToResize = xAxis.m_dMinimum;
							double maximumIfUnableToResize = xAxis.m_dMaximum;
							if (xAxis.m_bZoomingEnabled)
							{
								// keepLeft and keepRight name screen sides. On a reversed axis
								// they are swapped to the value end, so the side being kept holds
								// its current value and the other end comes from the rectangle.
								bool resizeAxisLeft = (keepLeft && !xAxis.m_bReversed) || (keepRight && xAxis.m_bReversed);
								bool resizeAxisRight = (keepRight && !xAxis.m_bReversed) || (keepLeft && xAxis.m_bReversed);

								didAnyXAxesAffect = true;

								if (xAxis.m_bReversed)
								{
									if (!resizeAxisLeft)
									{
										xAxis.CoordToValue(Math.Max(rectStartX, rectStopX), out minimumIfUnableToResize, false);
									}
									if (!resizeAxisRight)
									{
										xAxis.CoordToValue(Math.Min(rectStartX, rectStopX), out maximumIfUnableToResize, false);
									}
								}
								else
								{
									if (!resizeAxisLeft)
									{
										xAxis.CoordToValue(Math.Min(rectStartX, rectStopX), out minimumIfUnableToResize, false);
									}
									if (!resizeAxisRight)
									{
										xAxis.CoordToValue(Math.Max(rectStartX, rectStopX), out maximumIfUnableToResize, false);
									}
								}

								// Ordering guards against a rectangle edge crossing the kept end,
								// for example a kept minimum of 50 with a rectangle-derived
								// maximum of 30 gives 30..50.
								if (maximumIfUnableToResize < minimumIfUnableToResize)
								{
									double temp = maximumIfUnableToResize;
									maximumIfUnableToResize = minimumIfUnableToResize;
									minimumIfUnableToResize = temp;
								}
							}

							xAxis.RangeChangedAmongZoomingRangeMin = minimumIfUnableToResize;
							xAxis.RangeChangedAmongZoomingRangeMax = maximumIfUnableToResize;
						}
					}

					// In layered layout, every zooming-enabled Y axis takes the rectangle's
					// vertical span. A horizontal-only zoom leaves all Y axes at their current
					// ranges.
					if (yAxesLayout == YAxesLayout.Layered && m_listYAxes != null)
					{
						foreach (AxisY yAxis in m_listYAxes)
						{
							double minimumIfUnableToResize = yAxis.m_dMinimum;
							double maximumIfUnableToResize = yAxis.m_dMaximum;
							if (rectangleZoomDirection != RectangleZoomDirection.Horizontal && yAxis.m_bZoomingEnabled)
							{
								didAnyYAxesAffect = true;

								bool resizeAxisBottom = (keepBottom && !yAxis.m_bReversed) || (keepTop && yAxis.m_bReversed);
								bool resizeAxisTop = (keepTop && !yAxis.m_bReversed) || (keepBottom && yAxis.m_bReversed);

								if (yAxis.m_bReversed)
								{
									if (!resizeAxisBottom)
									{
										yAxis.CoordToValue(Math.Min(rectStartY, rectStopY), out minimumIfUnableToResize);
									}
									if (!resizeAxisTop)
									{
										yAxis.CoordToValue(Math.Max(rectStartY, rectStopY), out maximumIfUnableToResize);
									}
								}
								else
								{
									if (!resizeAxisBottom)
									{
										yAxis.CoordToValue(Math.Max(rectStartY, rectStopY), out minimumIfUnableToResize);
									}
									if (!resizeAxisTop)
									{
										yAxis.CoordToValue(Math.Min(rectStartY, rectStopY), out maximumIfUnableToResize);
									}
								}

								if (maximumIfUnableToResize < minimumIfUnableToResize)
								{
									double temp = maximumIfUnableToResize;
									maximumIfUnableToResize = minimumIfUnableToResize;
									minimumIfUnableToResize = temp;
								}
							}

							yAxis.RangeChangedAmongZoomingRangeMin = minimumIfUnableToResize;
							yAxis.RangeChangedAmongZoomingRangeMax = maximumIfUnableToResize;
						}
					}
					else if (m_listYAxes != null)
					{
						if (rectangleZoomDirection == RectangleZoomDirection.Both
							|| rectangleZoomDirection == RectangleZoomDirection.Vertical)
						{
							// In other layouts only one Y axis is zoomed: the first
							// zooming-enabled axis whose segment span from top to top plus height
							// contains startY.
							AxisY justOneSelectedYAxis_If_YAxesLayoutNormal = null;

							foreach (AxisY yAxis in m_listYAxes)
							{
								if (yAxis.m_bZoomingEnabled)
								{
									yAxis.GetGraphSegmentTopAndHeight(out float yAxisTopPercent, out float yAxisHeightPercent);
									if (yAxisTopPercent <= startY && startY <= yAxisTopPercent + yAxisHeightPercent)
									{
										justOneSelectedYAxis_If_YAxesLayoutNormal = yAxis;

										// With the inside-graph limit on, a rectangle reaching
										// past the segment's bottom or top sets keepBottom or
										// keepTop, so that end keeps its current value.
										if (!m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
										{
											break;
										}
										else
										{
											keepBottom |= yAxisTopPercent + yAxisHeightPercent <= stopY;
											keepTop |= stopY <= yAxisTopPercent;

											break;
										}
									}
								}
							}

							// NaN marks that no axis was picked. The link and copy loops below
							// only read these values, and matching axes receive them as given.
							double newRectangleZoomMinimum = double.NaN;
							double newRectangleZoomMaximum = double.NaN;

							string orangeAxisSelectedTitleText_if_newRangeSetToOthersWithSameTitleYAxes = null;

							if (justOneSelectedYAxis_If_YAxesLayoutNormal != null)
							{
								newRectangleZoomMinimum = justOneSelectedYAxis_If_YAxesLayoutNormal.m_dMinimum;
								newRectangleZoomMaximum = justOneSelectedYAxis_If_YAxesLayoutNormal.m_dMaximum;

								bool resizeAxisBottom = (keepBottom && !justOneSelectedYAxis_If_YAxesLayoutNormal.m_bReversed) || (keepTop && justOneSelectedYAxis_If_YAxesLayoutNormal.m_bReversed);
								bool resizeAxisTop = (keepTop && !justOneSelectedYAxis_If_YAxesLayoutNormal.m_bReversed) || (keepBottom && justOneSelectedYAxis_If_YAxesLayoutNormal.m_bReversed);

								if (justOneSelectedYAxis_If_YAxesLayoutNormal.m_bReversed)
								{
									if (!resizeAxisBottom)
									{
										justOneSelectedYAxis_If_YAxesLayoutNormal.CoordToValue(Math.Min(rectStartY, rectStopY), out newRectangleZoomMinimum);
									}
									if (!resizeAxisTop)
									{
										justOneSelectedYAxis_If_YAxesLayoutNormal.CoordToValue(Math.Max(rectStartY, rectStopY), out newRectangleZoomMaximum);
									}
								}
								else
								{
									if (!resizeAxisBottom)
									{
										justOneSelectedYAxis_If_YAxesLayoutNormal.CoordToValue(Math.Max(rectStartY, rectStopY), out newRectangleZoomMinimum);
									}
									if (!resizeAxisTop)
									{
										justOneSelectedYAxis_If_YAxesLayoutNormal.CoordToValue(Math.Min(rectStartY, rectStopY), out newRectangleZoomMaximum);
									}
								}

								if (newRectangleZoomMaximum < newRectangleZoomMinimum)
								{
									double temp = newRectangleZoomMaximum;
									newRectangleZoomMaximum = newRectangleZoomMinimum;
									newRectangleZoomMinimum = temp;
								}

								// With units linking on, the picked axis's units title is captured
								// so that other Y axes with the same title receive the same new
								// range.
								if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes)
								{
									orangeAxisSelectedTitleText_if_newRangeSetToOthersWithSameTitleYAxes = justOneSelectedYAxis_If_YAxesLayoutNormal.m_units.m_strTitleText;
								}
								justOneSelectedYAxis_If_YAxesLayoutNormal.RangeChangedAmongZoomingRangeMin = newRectangleZoomMinimum;
								justOneSelectedYAxis_If_YAxesLayoutNormal.RangeChangedAmongZoomingRangeMax = newRectangleZoomMaximum;
								didAnyYAxesAffect = true;
							}

							if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes || rectangleZoomDirection == RectangleZoomDirection.Both)
							{
								foreach (AxisY yAxis in m_listYAxes)
								{
									// Zooming-disabled axes are not written here.
									// DoAxisChangedForOneXAxis ignores them anyway.
									if (justOneSelectedYAxis_If_YAxesLayoutNormal != yAxis && yAxis.m_bZoomingEnabled)
									{
										if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes && yAxis.m_units.m_strTitleText == orangeAxisSelectedTitleText_if_newRangeSetToOthersWithSameTitleYAxes)
										{
											yAxis.RangeChangedAmongZoomingRangeMin = newRectangleZoomMinimum;
											yAxis.RangeChangedAmongZoomingRangeMax = newRectangleZoomMaximum;
											didAnyYAxesAffect = true;
										}
										else
										{
											yAxis.RangeChangedAmongZoomingRangeMin = yAxis.m_dMinimum;
											yAxis.RangeChangedAmongZoomingRangeMax = yAxis.m_dMaximum;
										}
									}
								}
							}
							else
							{
								// For a vertical zoom without linking, all other Y axes,
								// zooming-enabled or not, get their current ranges as the zooming
								// range.
								foreach (AxisY yAxis in m_listYAxes)
								{
									if (justOneSelectedYAxis_If_YAxesLayoutNormal != yAxis)
									{
										yAxis.RangeChangedAmongZoomingRangeMin = yAxis.m_dMinimum;
										yAxis.RangeChangedAmongZoomingRangeMax = yAxis.m_dMaximum;
									}
								}
							}
						}
					}

					// If no axis was affected, no update scope is opened and no events fire.
					if (didAnyXAxesAffect || didAnyYAxesAffect)
					{
						m_chartControl.BeginUpdate();
						DoZoom_OnlyZoomRangeSet(m_listXAxes, m_listYAxes, true, false);

						if (!OOB)
						{
							// DoAxisChanged is given only the axis kinds that were actually
							// affected. Null for the other kind skips it.
							if (didAnyXAxesAffect && didAnyYAxesAffect)
							{
								DoAxisChanged(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));
							}
							else if (didAnyXAxesAffect)
							{
								DoAxisChanged(new List<AxisX>(m_listXAxes), null);
							}
							else
							{
								if (didAnyYAxesAffect)
								{
									DoAxisChanged(null, new List<AxisY>(m_listYAxes));
								}
							}

							// After the ranges are applied, the order is: X log fix-up, axis
							// refresh, label relocation, then DoZoomed, all inside the
							// BeginUpdate/EndUpdate pair.
							CheckAndFixXAxesLogLowestDecadeDistance();
							RefreshAxesAfterZoom();
							if (m_autoLabelLocator != null)
							{
								m_autoLabelLocator.Relocate();
							}

							DoZoomed();
						}
						m_chartControl.EndUpdate();
						return;
					}
				}
				else
				{
					AxisX xAxis;
					AxisY yAxis;

					// The corners are normalized so the smaller X and Y come first. Example: start
					// (300,50) and stop (100,200) pass (100,50) and (300,200), with true for the
					// right-to-left flag.
					MapRectangleSizeToAxisRange(
						(startX < stopX) ? startX : stopX,
						(startY < stopY) ? startY : stopY,

						(startX < stopX) ? stopX : startX,
						(startY < stopY) ? stopY : startY,
						
						out double oldYMinimum, out double oldYMaximum,
						out double newYMinimum, out double newYMaximum,

						(stopX < startX),
						out xAxis, out yAxis);

					// The new ranges are turned back to pixel coordinates, so the threshold is
					// tested on the aspect-corrected rectangle and not on the drag.
					int oldXMinimum = (int)xAxis.ValueToCoord(newYMinimum);
					int oldXMaximum = (int)xAxis.ValueToCoord(newYMaximum);
					int oldYMinimum2 = (int)yAxis.ValueToCoord(oldYMinimum);
					int oldYMaximum2 = (int)yAxis.ValueToCoord(oldYMaximum);

					// Check if rectangle is too small.
					if (rectangleZoomDirection == RectangleZoomDirection.Both)
					{
						if (Math.Abs(oldXMaximum - oldXMinimum) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX
							|| Math.Abs(oldYMaximum2 - oldYMinimum2) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
						{
							return;
						}
					}
					else if (rectangleZoomDirection == RectangleZoomDirection.Horizontal)
					{
						if (Math.Abs(oldXMaximum - oldXMinimum) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
						{
							return;
						}
					}
					else
					{
						if (Math.Abs(oldYMaximum2 - oldYMinimum2) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
						{
							return;
						}
					}

					// newYMinimum/newYMaximum are applied to xAxis and oldYMinimum/oldYMaximum to
					// yAxis, each stored in ascending order. A zooming-disabled axis gets its
					// current range.
					if (xAxis.m_bZoomingEnabled)
					{
						if (newYMinimum < newYMaximum)
						{
							xAxis.RangeChangedAmongZoomingRangeMin = newYMinimum;
							xAxis.RangeChangedAmongZoomingRangeMax = newYMaximum;
						}
						else
						{
							xAxis.RangeChangedAmongZoomingRangeMin = newYMaximum;
							xAxis.RangeChangedAmongZoomingRangeMax = newYMinimum;
						}
					}
					else
					{
						xAxis.RangeChangedAmongZoomingRangeMin = xAxis.m_dMinimum;
						xAxis.RangeChangedAmongZoomingRangeMax = xAxis.m_dMaximum;
					}

					if (yAxis.m_bZoomingEnabled)
					{
						if (oldYMinimum < oldYMaximum)
						{
							yAxis.RangeChangedAmongZoomingRangeMin = oldYMinimum;
							yAxis.RangeChangedAmongZoomingRangeMax = oldYMaximum;
						}
						else
						{
							yAxis.RangeChangedAmongZoomingRangeMin = oldYMaximum;
							yAxis.RangeChangedAmongZoomingRangeMax = oldYMinimum;
						}
					}
					else
					{
						yAxis.RangeChangedAmongZoomingRangeMin = yAxis.m_dMinimum;
						yAxis.RangeChangedAmongZoomingRangeMax = yAxis.m_dMaximum;
					}

					// Every other zooming-enabled axis gets its current range, so only the one
					// mapped X and Y pair changes.
					foreach (AxisX xAxisToSetZoomingRangeOf in m_listXAxes)
					{
						if (xAxisToSetZoomingRangeOf != xAxis
							&& xAxisToSetZoomingRangeOf.m_bZoomingEnabled)
						{
							xAxisToSetZoomingRangeOf.RangeChangedAmongZoomingRangeMin = xAxisToSetZoomingRangeOf.m_dMinimum;
							xAxisToSetZoomingRangeOf.RangeChangedAmongZoomingRangeMax = xAxisToSetZoomingRangeOf.m_dMaximum;
						}
					}
					foreach (AxisY yAxisToSetZoomingRangeOf in m_listYAxes)
					{
						if (yAxisToSetZoomingRangeOf != yAxis
							&& yAxisToSetZoomingRangeOf.m_bZoomingEnabled)
						{
							yAxisToSetZoomingRangeOf.RangeChangedAmongZoomingRangeMin = yAxisToSetZoomingRangeOf.m_dMinimum;
							yAxisToSetZoomingRangeOf.RangeChangedAmongZoomingRangeMax = yAxisToSetZoomingRangeOf.m_dMaximum;
						}
					}

					m_chartControl.BeginUpdate();
					DoZoom_OnlyZoomRangeSet(m_listXAxes, m_listYAxes, true, false);

					if (!OOB)
					{
                        // Unlike the non-aspect path, the live axis lists are passed here rather
                        // than copies.
                        DoAxisChanged(m_listXAxes, m_listYAxes);

						CheckAndFixXAxesLogLowestDecadeDistance();
						RefreshAxesAfterZoom();
						if (m_autoLabelLocator != null)
						{
							m_autoLabelLocator.Relocate();
						}

						DoZoomed();
					}
					m_chartControl.EndUpdate();
				}
			}
		}

		[Description("Zoom the chart in or out.")]
		public void Zoom(int startX, int startY, int stopX, int stopY)
		{
			// Public entry: no side is kept, so every enabled axis takes both ends from the
			// rectangle.
			DoZoomOnMouseUp(startX, startY, stopX, stopY, false, false, false, false);
		}

        #endregion

        [Description("Clear zoom stack.")]
		public void ClearZoomStack()
		{
			// Discards all ranges stored for PopFromZoomStack. A null stack is left alone.
			if (VOB != null)
			{
				VOB.Clear();
			}
		}

        #endregion

        #region Private methods

        /// <summary>
        /// The configured direction is used unless aspect-ratio preserving is on. In that case it
        /// becomes Both, because a one-axis zoom cannot keep the ratio.
        /// </summary>
        private RectangleZoomDirection GetRectangleZoomDirection()
        {
            RectangleZoomDirection rectangleZoomDirection = m_zoomPanOptions.m_rectangleZoomDirection;
            if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio != AspectRatioPreserving.NotEnabled
                && rectangleZoomDirection != RectangleZoomDirection.Both)
            {
                rectangleZoomDirection = RectangleZoomDirection.Both;
            }

            return rectangleZoomDirection;
        }

        /// <summary>
        /// Either list may be null to skip that axis kind. Y axes go through the same per-axis
        /// routine as X axes.
        /// </summary>
        private void DoAxisChanged(IList<AxisX> listAxisXGoingToBeChanged, IList<AxisY> listAxisYGoingToBeChanged)
		{
			if (listAxisXGoingToBeChanged != null)
			{
                foreach (AxisX axisXGoingToBeChanged in listAxisXGoingToBeChanged)
				{
					DoAxisChangedForOneXAxis(axisXGoingToBeChanged);
				}
			}
			if (listAxisYGoingToBeChanged != null)
			{
                foreach (AxisY axisYGoingToBeChanged in listAxisYGoingToBeChanged)
				{
					DoAxisChangedForOneXAxis(axisYGoingToBeChanged);
				}
			}
		}

        private void DoAxisChangedForOneXAxis(AxisXYBase axisXYBase)
        {
            // Axes with zooming disabled, or whose zooming range equals the current range, are
            // left untouched. This also keeps unchanged axes from being recorded as last set.
            if (axisXYBase.m_bZoomingEnabled)
            {
                if (axisXYBase.m_dMinimum == axisXYBase.RangeChangedAmongZoomingRangeMin
                    && axisXYBase.m_dMaximum == axisXYBase.RangeChangedAmongZoomingRangeMax)
                {
                    return;
                }

                // The last-set record is made before the range is corrected and applied.
                axisXYBase.SetMeAsRememberLastSetRange();

                if(axisXYBase is AxisY)
                {
                    CalculateTrueZoomingRangeForYAxis(axisXYBase as AxisY);
                }
                else if(axisXYBase is AxisX)
                {
                    CalculateTrueZoomingRangeForXAxis(axisXYBase as AxisX, false);
                }

                // SetRange uses the zooming range values as they stand after the type-specific
                // Calculate call above.
                axisXYBase.SetRange(axisXYBase.RangeChangedAmongZoomingRangeMin, axisXYBase.RangeChangedAmongZoomingRangeMax);
            }
        }

        #endregion
    }
}
