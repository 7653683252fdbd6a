/*
 * Draws the X-axis tick labels of an XY chart view, the line series cursors bound to one X axis,
 * and the chart event markers bound to one X axis. RenderingMethodBeforeNginedrawn walks every X
 * axis and calls EKD with a value range and a label list. In sweeping mode it may call EKD twice,
 * once for the current window and once for the window shifted one width further. Text items are
 * batched into lists and handed to QAB.WB. Axis maximum labels are kept back in m_viewXY.OCC
 * instead. Each batch is preceded by a QAB.YB call with a chosen rectangle, and the rectangle read
 * from QAB.XB at the start is passed back at the end. DrawCursors and DrawEventMarkers take the
 * axis and its visible window, and they follow the same read, set and restore pattern around every
 * batch.
 */
using LineSeriesCoordSolveStatus = Arction.Wpf.Charting.LineSeriesSolveStatus;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Represents XY chart.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode
    {
        #region RenderingMethodBeforeNginedrawn

        /// <summary>
        /// Draw the X axes.
        /// </summary>
        private void RenderingMethodBeforeNginedrawn()
        {
            #region Init
            // These three flags stay fixed for the whole method and are passed to every EKD call:
            // dates are on, major grids are on and minor grids are off.
            bool bToDate = true;
            bool bDoMajorGrids = true;
            bool bDoMinorGrids = false;

            // OCC is emptied first so that after this pass it holds only the axis maximum labels
            // collected below, at the non-sweeping and single-sweep branches.
            m_viewXY.OCC.Clear(); //Storage to temporarily store in batching system.

            // These lists are shared by all axes in the loop. Every EKD call appends to
            // listMajorTickLabelsBefore, which is drawn once after the loop.
            // listMajorTickLabelsAfter receives items only from the first sweeping pass.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listMajorTickLabelsBefore = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listMajorTickLabelsAfter = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listAxisMaximumLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            #endregion


            // The rectangle read here is handed back to QAB.YB as the last step, so the caller
            // sees the same value after this method as before it.
            RectangleF rectRendering = QAB.XB();

            #region XAxes loop to draw tick lines
			float iIndentDistancePixelsExcess;	//pixels to indent at one side of ViewXY.
			// igraph indexes UZ, FAB, WZ and BAB directly, and it also indexes ZZ, AAB, CAB and
			// DAB when they are non-empty. Each of these must therefore hold at least EAB entries.
			for (int igraph = 0; igraph < EAB; igraph++)
			{
                Arction.Wpf.Charting.Axes.AxisX axis = UZ[igraph];

                // The indent is looked up per axis and passed unchanged to every EKD call for this
                // axis.
                iIndentDistancePixelsExcess = FAB[igraph];

				if (axis.H == null || axis.F == null)
					axis.TDC(m_viewXY);	//Define node, if not already defined.
				// This is computed once per axis and reused by every EKD call for the axis,
				// including both sweeping passes.
				bool bExtendAxisPastMargins = axis.UOC(m_viewXY);



                #region AxisScrollModeNone and AxisScrollModeScrolling
                // In the non-sweeping modes the axis is drawn once over [m_dMinimum, m_dMaximum],
                // or once per scale break. Sweeping mode may split the drawing into two regions.
                if (axis.m_enumScrollMode != XAxisScrollMode.Sweeping)
				{
					//	AxisScrollMode.NONE and AxisScrollMode.SCROLLING
					axis.RK = m_viewXY.XCC;

                    // Labels produced for this axis alone. They are drawn right after the EKD
                    // calls and then passed to ExtensionsClass.GB.
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> listTextInBounds = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

                    #region Tick labels
                    // QAB.YB receives an empty rectangle before the EKD calls and again after
                    // them, so both the break path and the plain path run under the same setting.
                    QAB.YB(System.Drawing.RectangleF.Empty);
                    // With scale breaks, EKD runs once per break over that break's own A..C range.
                    // axis.TK holds the current break index during each call, and the break object
                    // is passed as the last argument.
                    if (axis.WK.A != null && 0 < axis.WK.A.Count)
                    {
                        //Axes breaks
                        for (int ibreak = 0; ibreak < axis.WK.A.Count; ibreak++)
                        {
                            //Draw Labels
                            global::A.VH axisbreak = axis.WK.A[ibreak];
							axis.TK = ibreak;
                            EKD(axis, 0, 1, iIndentDistancePixelsExcess, m_viewXY.WCC.Height, 0, axisbreak.A, axisbreak.C, bToDate, bExtendAxisPastMargins, bDoMajorGrids, bDoMinorGrids, true, ref listTextInBounds, ref listMajorTickLabelsBefore, ref listAxisMaximumLabels, axisbreak);
                        }

                        // DQC fills the first and last breaks and the gap coordinates by ref. Only
                        // the first break is used here: its cut sign is drawn unless its style is
                        // FreeSpace.
                        float fGapBeginCoord = 0f, fGapEndCoord = 0f;
                        Axes.ScaleBreak axisFirstBreak = null;
                        Axes.ScaleBreak axisLastBreak = null;
                        axis.DQC(ref axisFirstBreak, ref axisLastBreak, ref fGapBeginCoord, ref fGapEndCoord);
                        if (axisFirstBreak != null && axisFirstBreak.m_style != Arction.Wpf.Charting.Axes.ScaleBreakStyle.FreeSpace)
                        {
                            //Draw break cut sign.
							FKD(axis, null, axisFirstBreak);
                        }
                    }
                    else
                    {
                        //Draw.
                        EKD(axis, 0, 1, iIndentDistancePixelsExcess, m_viewXY.WCC.Height, 0, axis.m_dMinimum, axis.m_dMaximum, bToDate, bExtendAxisPastMargins, bDoMajorGrids, bDoMinorGrids, true, ref listTextInBounds, ref listMajorTickLabelsBefore, ref listAxisMaximumLabels, null);
					}
                    QAB.YB(System.Drawing.RectangleF.Empty);

                    if (listTextInBounds.Count > 0)
                    {
                        // Only a non-empty list is sent to QAB.WB.
                        QAB.WB(listTextInBounds);
                    }
                    if (listAxisMaximumLabels.Count > 0)
                    {
                        // Maximum labels are not drawn here. They are appended to OCC, which holds
                        // them for later use.
                        m_viewXY.OCC.AddRange(listAxisMaximumLabels);
                    }

					ExtensionsClass.GB(listTextInBounds);
                    #endregion


				}
                #endregion



                #region AxisScrollModeSweeping
                //START OF AXIS SCROLL MODE SWEEPING.
                else
				{
					#region for sweeps
					// Example: minimum 0, maximum 100 and a gap of 10 percent give dWindow 100 and
					// dSweepGap 10. A scroll position of 95 is above 90, so two passes are drawn.
					// A position of 80 leaves a single pass.
					int iTimesToDraw = 1;	//main graph

					double dWindow = axis.m_dMaximum - axis.m_dMinimum;
					double dSweepGap = axis.m_dSweepingGapPercents * dWindow / 100.0;

					if (axis.m_dScrollPos > axis.m_dMaximum - dSweepGap)
						iTimesToDraw = 2;

					if (iTimesToDraw == 1)
					{
						#region Draw one time without scrolling
						QAB.YB(GDIRectFEmpty);
                        List<Arction.RenderingDefinitions.BatchTextDrawItem> listAfterTickLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        List<Arction.RenderingDefinitions.BatchTextDrawItem> listAxisLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        // A single pass covers the current window. Its maximum labels go to a
                        // local list, which is appended to OCC rather than drawn.
                        EKD(axis, 0, iTimesToDraw, iIndentDistancePixelsExcess, m_viewXY.WCC.Height, 0, axis.m_dMinimum, axis.m_dMaximum, bToDate, bExtendAxisPastMargins, bDoMajorGrids, bDoMinorGrids, true, ref listAfterTickLabels, ref listMajorTickLabelsBefore, ref listAxisLabels, null);
						if (listAfterTickLabels.Count > 0)
							QAB.WB(listAfterTickLabels);
						if (0 < listAxisLabels.Count)
							m_viewXY.OCC.AddRange(listAxisLabels);
						ExtensionsClass.GB(listAfterTickLabels);

						#endregion
					}
					else
					{
						//SWEEPING

						double dScrollStart = axis.m_dScrollPos - dWindow + dSweepGap;
                        // The sweep gap in pixels is gap percent times (KS minus both margins),
                        // rounded. Example: 500 and 10 percent give 50. With scroll position 95,
                        // window 100 and gap 10, dScrollStart is 5.
                        int iTickMarkLength = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100.0);

						System.Drawing.Rectangle rectGraph;
						// System.Drawing.Rectangle is a struct, so rectGraph is an independent
						// copy of WCC.
						rectGraph = m_viewXY.WCC;
						// First region: when reversed, it runs from one pixel left of the graph to
						// the pixel of dScrollStart. Otherwise it runs from that pixel to KS minus
						// the right margin, with +1 to include the last column.
						if (axis.m_bReversed)
						{
                            axis.RK.X = rectGraph.X - 1;
                            axis.RK.Width = MathRoutines.RoundToInt(axis.IPC(dScrollStart, false) - m_viewXY.m_iMarginLeft);
						}
						else
						{
                            axis.RK.X = MathRoutines.RoundToInt(axis.IPC(dScrollStart, false));
                            axis.RK.Width = KS - m_viewXY.m_iMarginRight - axis.RK.X + 1;
						}

						// A zero or negative width means the first region is empty, and its EKD
						// pass is skipped.
						if (axis.RK.Width > 0)
						{
                            // The region spans the full height from 0 to JS.
                            axis.RK.Y = 0;
                            axis.RK.Height = JS;

                            List<Arction.RenderingDefinitions.BatchTextDrawItem> listTicksScreen = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                            // The first pass draws the current window [m_dMinimum, m_dMaximum]
                            // with RK passed to QAB.YB.
                            QAB.YB(axis.RK);
                            EKD(axis, 0, iTimesToDraw, iIndentDistancePixelsExcess, m_viewXY.WCC.Height, 0, axis.m_dMinimum, axis.m_dMaximum, bToDate, bExtendAxisPastMargins, bDoMajorGrids, bDoMinorGrids, true, ref listTicksScreen, ref listMajorTickLabelsBefore, ref listMajorTickLabelsAfter, null);
                            if (listTicksScreen.Count > 0)
                            {
                                // While the labels are flushed, RK is widened toward the outer
                                // edge. When reversed it starts at X 0 and grows by the left
                                // margin; otherwise it stretches to KS. Example: X 105 and KS 600
                                // give width 495. RK is then reset, so it keeps the graph-area
                                // span.
                                int iTemporaryStoreWidth = axis.RK.Width;
                                int iTemporaryStoreX = axis.RK.X;
                                if (axis.m_bReversed)
                                {
                                    axis.RK.Width = m_viewXY.m_iMarginLeft + iTemporaryStoreWidth;
                                    axis.RK.X = 0;
                                }
                                else
                                {
                                    axis.RK.Width = KS - iTemporaryStoreX;
                                }
								QAB.YB(axis.RK);
                                QAB.WB(listTicksScreen);
                                axis.RK.X = iTemporaryStoreX;
                                axis.RK.Width = iTemporaryStoreWidth;
						    }
						    QAB.YB(System.Drawing.RectangleF.Empty);
						    ExtensionsClass.GB(listTicksScreen);
                        }

						// bSkip records that the second region was shortened near the far edge.
						// When it is set, the widening during the flush below is left out.
						bool bSkip = false;
						if (axis.m_bReversed)
						{
							// This is the pixel of the value one window before the scroll
							// position, computed with the current window.
							int iOldDataX = MathRoutines.RoundToInt(axis.IPC(axis.m_dScrollPos - dWindow, false));
                            axis.SK.X = iOldDataX;
                            // When that pixel minus the gap width falls left of the graph, the
                            // width is cut to the graph width minus the gap. SK.X stays at
                            // iOldDataX.
                            if ((iOldDataX - iTickMarkLength) < rectGraph.Left)
							{
                                axis.SK.Width = rectGraph.Right - rectGraph.Left - iTickMarkLength;
								bSkip = true;
							}
							else
							{
                                axis.SK.Width = rectGraph.Right - iOldDataX;
							}
						}
						else
						{
							int iOldDataX = MathRoutines.RoundToInt(axis.IPC(axis.m_dScrollPos - dWindow, false));
							// In the normal direction the test is against KS minus the right
							// margin. When the test fails, SK runs from one pixel left of the
							// graph up to iOldDataX.
							if ((iOldDataX + iTickMarkLength) > KS - m_viewXY.m_iMarginRight)
							{
                                axis.SK.Width = KS - iTickMarkLength - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
								bSkip = true;
							}
							else
							{
                                axis.SK.X = rectGraph.X - 1;
                                axis.SK.Width = iOldDataX - axis.SK.X;
							}
						}

						// A zero or negative width skips the second pass entirely.
						if (axis.SK.Width > 0)
						{

                            List<Arction.RenderingDefinitions.BatchTextDrawItem> listLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                            axis.SK.Y = 0;
                            axis.SK.Height = JS;
                            QAB.YB(axis.SK);
                            // The second pass uses pass index 1 and a range shifted by one window
                            // width. Example: 0..100 becomes 100..200, so labels of the next sweep
                            // are placed in the SK region.
                            EKD(axis, 1, iTimesToDraw, iIndentDistancePixelsExcess, m_viewXY.WCC.Height, 0, axis.m_dMinimum + dWindow, axis.m_dMaximum + dWindow, bToDate, bExtendAxisPastMargins, bDoMajorGrids, bDoMinorGrids, true, ref listLabels, ref listMajorTickLabelsBefore, ref listAxisMaximumLabels, null);

                            if(listLabels.Count > 0)
                            {
                                int iTemporaryStoreWidth = axis.SK.Width;
                                int iTemporaryStoreX = axis.SK.X;
                                // Unless bSkip is set, SK is widened for the flush: to KS when
                                // reversed, or from X 0 by the left margin otherwise. X and width
                                // are reset right after.
                                if (axis.m_bReversed)
                                {
                                    if (!bSkip)
                                    {
                                        axis.SK.Width = KS - iTemporaryStoreX;
                                    }
                                }
                                else
                                {
                                    if (!bSkip)
                                    {
                                        axis.SK.X = 0; 
                                        axis.SK.Width = m_viewXY.m_iMarginLeft + iTemporaryStoreWidth;
                                    }
                                }
								QAB.YB(axis.SK);
                                QAB.WB(listLabels);
                                axis.SK.X = iTemporaryStoreX;
                                axis.SK.Width = iTemporaryStoreWidth;
                            }

							QAB.YB(System.Drawing.RectangleF.Empty);
							ExtensionsClass.GB(listLabels);
						}
					}//If it isn't draw it 2 times
					#endregion
				}//End of AxisScrollModeSweeping
                #endregion
				// When GAB is set, per-axis values are copied from the index-aligned lists onto
				// this axis. The optional lists apply only when non-empty and when the target
				// sub-object exists.
				if (GAB)
				{
                    if (ZZ.Count != 0)
                        if (axis.m_title != null)
                        {
                            axis.m_title.m_enumVertAlign = ZZ[igraph];
                        }
                    if (AAB.Count != 0)
                        if (axis.m_units != null)
                        {
                            axis.m_units.m_enumVertAlign = AAB[igraph];
                        }
                    axis.m_enumLabelsPos = WZ[igraph];
                    axis.m_enumAlignment = BAB[igraph];
                    if (CAB.Count != 0)
                        if (axis.m_majorTickStyle != null)
                        {
                            axis.m_majorTickStyle.m_enumAlignment = CAB[igraph];
                        }
                    if (DAB.Count != 0)
                        if (axis.m_minorTickStyle != null)
                        {
                            axis.m_minorTickStyle.m_enumAlignment = DAB[igraph];
                        }
				}
				// GEC runs for every axis after drawing, in both scroll modes.
				axis.GEC();
			}
            #endregion


            #region Draw remaining tick labels
            // Tick labels gathered from all axes are drawn in one batch here. The list is then
            // passed to GB, and the rectangle saved at the start is handed back.
            QAB.YB(GDIRectFEmpty);
            if (listMajorTickLabelsBefore.Count > 0)
            {
                QAB.WB(listMajorTickLabelsBefore);
            }
            ExtensionsClass.GB(listMajorTickLabelsBefore);

            QAB.YB(rectRendering);
            #endregion

        }
        #endregion
        #region
        /// <summary>
        /// Draw line series cursors assigned to the given X axis.
        /// </summary>
        /// <param name="axis">X axis.</param>
        /// <param name="dWindowMinimum">Minimum of the visible range.</param>
        /// <param name="dWindowMaximum">Maximum of the visible range.</param>
        /// <param name="bBehind">Draw the cursors that are set behind the series.</param>
        /// <param name="iGraphIndex">Graph index.</param>
        private void DrawCursors(Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, bool bBehind, int iGraphIndex)
        {
            // A null cursor list counts as empty, so the method returns at once.
            int iCursorCount = (m_viewXY.m_listCursors == null) ? 0 : m_viewXY.m_listCursors.Count;

            if (iCursorCount < 1)
                return;

            //Drawing last-added on top of first-added.

            for (int ic = iCursorCount - 1; ic >= 0; ic--)
            {
                Arction.Wpf.Charting.Views.ViewXY.LineSeriesCursor cursor = m_viewXY.m_listCursors[ic];

                // Only cursors whose behind flag equals bBehind are handled in this call.
                if (cursor.m_bBehind != bBehind)
                    continue;

                if (cursor.F == null || cursor.H == null)
                    cursor.TDC(m_viewXY);

                // The axis object is resolved from the stored index only when the index is inside
                // the axis list. Otherwise MB stays null and the cursor never matches an axis.
                if (cursor.MB == null && cursor.m_iAssignXAxisIndex >= 0)
                {
                    //Resolve index to object.
                    if (cursor.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count))
                        cursor.MB = m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];
                }

                // Track points gathered for this cursor. They are used to draw point markers and
                // to rebuild the cursor's track point rectangles at the end.
                System.Collections.Generic.List<PointInt> listRatingTrackPoints = new System.Collections.Generic.List<PointInt>();

                #region Visible Cursor with selected Axis
                if (cursor.Visible && cursor.MB == axis)
                {

                    int iXat = 0;
                    float dX = 0;

                    //Where? (coordinate left)
                    if (cursor.LB)
                    {
                        dX = cursor.MB.IPC(cursor.m_dXValue, dWindowMinimum, dWindowMaximum);
                    }
                    else
                        dX = axis.IPC(cursor.m_dXValue, dWindowMinimum, dWindowMaximum);

                    // This rounds half up to an integer column. Example: 12.5 becomes 13 and 12.4
                    // becomes 12. Line series are solved at this column.
                    iXat = (int)Math.Floor(dX + 0.5f);

                    #region If breaks, check which part is near and snap cursor to that.
                    // When both checks hold and FQC finds a break holding the value, dX moves to
                    // the nearer edge of that break. Example: a break from 40 to 60 with value 45
                    // moves to the pixel of 40.
                    if (ChartTools.JB(dX) && cursor.MB.GPC(iGraphIndex))
                    {
                        Arction.Wpf.Charting.Axes.ScaleBreak axisbreak = cursor.MB.FQC(cursor.m_dXValue);
                        if (axisbreak != null)
                        {
                            if (Math.Abs(axisbreak.m_dBegin - cursor.m_dXValue) < Math.Abs(axisbreak.m_dEnd - cursor.m_dXValue))
                                dX = cursor.MB.IPC(axisbreak.m_dBegin, false);
                            else
                                dX = cursor.MB.IPC(axisbreak.m_dEnd, false);
                        }
                    }
                    #endregion

                    // This continue also skips the rectangle rebuild at the end of the loop. A
                    // cursor outside the margins therefore keeps its previous track point
                    // rectangles.
                    if (ChartTools.JB(dX) || dX<m_viewXY.m_iMarginLeft || dX >KS - m_viewXY.m_iMarginRight)
                        continue;

                    #region Draw line series tracking and haircross
                    {
                        // Series tracking runs for the two tracking styles, or for any style when
                        // snapping to points is on.
                        if (cursor.m_enumStyle == CursorStyle.HairCrossTracking ||
                            cursor.m_enumStyle == CursorStyle.PointTracking ||
                            cursor.m_bSnapToPoints
                            )
                        {
                            #region Save clipping region

                            System.Collections.Generic.IList<Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase> listLineSeries = m_viewXY.GetAllLineSeries();
                            RectangleF rectClip = RectangleF.Empty;
                            rectClip = QAB.XB();


                            #endregion

                            // The rectangle read just before is given back once both series loops
                            // are done.
                            QAB.YB(m_viewXY.WCC);

                            // These accumulators are passed by ref to HID, so their values carry
                            // from one line series to the next.
                            bool bAnyTracked = false;
                            double dMaximumWidthToCursorLine = 0;
                            double dXPositionCursor = cursor.m_dXValue;
                            double dGapWidthRatioToAxisMaximumWidth = 0;
                            foreach (Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase lineseries in listLineSeries)
                            {
                                // Only visible series with cursor tracking enabled, on this same
                                // axis, are solved.
                                if (!lineseries.m_bVisible || !lineseries.m_bEnableCursorTracking)
                                    continue;

                                if (lineseries.MB != axis)
                                    continue;

                                float dY = dX;

                                LineSeriesCoordinateSolveResult solveresult = default(LineSeriesCoordinateSolveResult);
                                // FreeformPointLineSeries is not solved here. Every other line
                                // series is solved at the integer column iXat.
                                if (!(lineseries is Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries))
                                {
                                    solveresult = lineseries.SolveYCoordAtXCoord(iXat, false);

                                    HID(axis, dWindowMinimum, dWindowMaximum, cursor, listRatingTrackPoints, ref bAnyTracked, ref dMaximumWidthToCursorLine, dXPositionCursor, ref dGapWidthRatioToAxisMaximumWidth, lineseries, ref dY, ref solveresult,true);
                                }
                            }

                            System.Collections.Generic.IList<Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase> listHighLowSeries = m_viewXY.GetAllHighLowSeries();
                            foreach (Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase highlowseries in listHighLowSeries)
                            {
                                if (!highlowseries.m_bVisible || !highlowseries.m_bEnableCursorTracking || highlowseries.MB != axis)
                                    continue;
                                
                                float dX2 = dX;

                                LineSeriesCoordinateSolveResult solveresult = default(LineSeriesCoordinateSolveResult);
                                // High-low series are solved at the same column. A status other
                                // than Ok skips the series.
                                solveresult = highlowseries.SolveYCoordAtXCoord(iXat, false);

                                if(solveresult.SolveStatus != LineSeriesCoordSolveStatus.Ok)
                                    continue;

                                bool bChartPointCollidesCursor = false;
                                // With snapping, X moves to the nearest data point. Without
                                // snapping, a solve that returns exactly one point is a collision,
                                // which makes the Y values from IID replace CoordTop and
                                // CoordBottom below.
                                if (cursor.m_bSnapToPoints)
                                {
                                    dX2 = solveresult.NearestX;
                                }
                                else
                                {
                                    if (solveresult.PointCount == 1)
                                        bChartPointCollidesCursor = true;
                                }

                                float coordY = 0;
                                float coordYBottomCursor = 0;
                                // IID fills coordY and coordYBottomCursor, and it receives dX2 by
                                // ref.
                                this.IID(highlowseries, ref dX2, solveresult, bChartPointCollidesCursor, ref coordY, ref coordYBottomCursor, dWindowMinimum, dWindowMaximum);

                                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                {
                                    // A thin hair cross is 1 pixel high. A thick one uses the
                                    // cursor line width and is centred on the edge. Example: width
                                    // 3 and CoordTop 100 give a top of 98.5.
                                    float fHairCrossWidth, topOrBottom = 0;
                                    fHairCrossWidth = 1.0f;
                                    if (cursor.m_bThinHairCross)
                                    {
                                        fHairCrossWidth = 1f;

                                    }
                                    else
                                    {
                                        fHairCrossWidth = cursor.m_lineStyle.m_fWidth;
                                    }

                                    Color colorLineHC;
                                    // With color mixing, the line color is a 40 gradient step from
                                    // the cursor color toward the series line color.
                                    if (cursor.m_bHairCrossColorMixing)
                                    {
                                        //Mix colors.
                                        colorLineHC = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, highlowseries.m_lineStyle.m_color, 40);
                                    }
                                    else
                                    {
                                        colorLineHC = cursor.m_lineStyle.m_color;
                                    }

                                    // AreaSeries gets one horizontal line at its top edge, shifted
                                    // up by half a pixel. The line spans from the left margin
                                    // across KS minus both margins.
                                    if (highlowseries is Arction.Wpf.Charting.SeriesXY.AreaSeries)
                                    {
                                        if (cursor.m_bThinHairCross)
                                        {
                                            topOrBottom = solveresult.CoordTop - 0.5f;
                                        }
                                        else
                                        {
                                            topOrBottom = solveresult.CoordTop - 0.5f - (fHairCrossWidth / 2.0f);
                                        }
                                        if (bChartPointCollidesCursor)
                                        {
                                            topOrBottom = coordY - 0.5f;
                                        }
                                        RectangleF rectLine = new RectangleF(m_viewXY.m_iMarginLeft, topOrBottom, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, fHairCrossWidth);
                                        QAB.ZB(rectLine, colorLineHC);
                                    }
                                    else
                                    {
                                        // Other high-low series get two lines that reuse one
                                        // rectangle, first at the upper edge and then, after Y is
                                        // changed, at the lower edge.
                                        if (bChartPointCollidesCursor)
                                        {
                                            if (cursor.m_bThinHairCross)
                                                topOrBottom = coordYBottomCursor;
                                            else
                                                topOrBottom = coordYBottomCursor - (fHairCrossWidth / 2.0f);
                                        }
                                        else
                                        {
                                            if (cursor.m_bThinHairCross)
                                                topOrBottom = solveresult.CoordTop;
                                            else
                                                topOrBottom = solveresult.CoordTop - (fHairCrossWidth / 2.0f);
                                        }
                                        RectangleF rectLine = new RectangleF(m_viewXY.m_iMarginLeft, topOrBottom, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, fHairCrossWidth);
                                        QAB.ZB(rectLine, colorLineHC);

                                        if (bChartPointCollidesCursor)
                                        {
                                            if (cursor.m_bThinHairCross)
                                                topOrBottom = coordY;
                                            else
                                                topOrBottom = coordY - (fHairCrossWidth / 2.0f);
                                        }
                                        else
                                        {
                                            if (cursor.m_bThinHairCross)
                                                topOrBottom = solveresult.CoordBottom;
                                            else
                                                topOrBottom = solveresult.CoordBottom - (fHairCrossWidth / 2.0f);
                                        }
                                        rectLine.Y = topOrBottom;
                                        QAB.ZB(rectLine, colorLineHC);
                                    }
                                }
                                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    //Cursor at bottom.
                                    float dY;
                                    // For HighLowSeries a bottom point is added before the top
                                    // point. Other types add only the top point. The int casts
                                    // truncate the float coordinates.
                                    dY = solveresult.CoordBottom;

                                    if (highlowseries is Arction.Wpf.Charting.SeriesXY.HighLowSeries)
                                    {
                                        if (bChartPointCollidesCursor)
                                        {
                                            dY = coordY;
                                        }
                                        listRatingTrackPoints.Add(new PointInt((int)dX2, (int)dY));
                                    }
                                    //Cursor at top
                                    if (bChartPointCollidesCursor)
                                    {
                                        dY = coordYBottomCursor;
                                    }
                                    else
                                    {
                                        dY = solveresult.CoordTop;
                                    }
                                    listRatingTrackPoints.Add(new PointInt((int)dX2, (int)dY));

                                }
                            }

                            QAB.YB(rectClip);
                        }
                    }
                    #endregion

                    #region Calculate Cursor Positions
                    // A full-height cursor spans 0..JS. Otherwise it spans the graph area, from
                    // the top margin with the height of WCC.
                    int iCursorY, iCursorHeight;
                    iCursorY = 0;
                    iCursorHeight = JS;

                    if (cursor.m_bFullHeight == false)
                    {
                        iCursorY = m_viewXY.m_iMarginTop;
                        iCursorHeight = m_viewXY.WCC.Height;
                    }


                    float iRectangleLeft;
                    // Example: dX 100 and width 3 give 100 - 1.5 + 0.5 = 99, so the line rectangle
                    // covers 99..102.
                    iRectangleLeft = MathRoutines.RoundToInt(dX - cursor.m_lineStyle.m_fWidth / 2 + 0.5f);

                    // The stored rectangle gives the line position used for drawing below.
                    cursor.m_rectVerticalLine = new RectangleF(iRectangleLeft, iCursorY, cursor.m_lineStyle.m_fWidth, iCursorHeight);
                    #endregion

                    #region Mouse-Over Highlighting
                    // Highlighting applies only while the mouse is over the cursor or dragging it.
                    // In every other state the plain style is used.
                    if (cursor.I == MouseItemBase.ObjectMouseState.IdleMouseOver ||
                        cursor.I == MouseItemBase.ObjectMouseState.Drag)
                    {
                        // Simple mixes 50 percent toward white, keeping the alpha. Blink
                        // increments IS on each draw and mixes 50 percent toward UR. Any other
                        // non-None value keeps the cursor color.
                        if (cursor.m_mouseHighlight != MouseOverHighlight.None)
                        {
                            //Hightlighted.
                            Color colorCurrentCursor = cursor.m_lineStyle.m_color;

                            if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                colorCurrentCursor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50);
                            }
                            else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                IS++;
                                colorCurrentCursor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, UR, 50);
                            }

                            // A separate LineStyle carries the highlight color, so the cursor's
                            // own line style is untouched. It is disposed once the row has been
                            // drawn.
                            LineStyle lineStyle = new LineStyle(null);
                            lineStyle.m_color = colorCurrentCursor;
                            lineStyle.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
                            lineStyle.KBB = cursor.m_lineStyle.KBB;
                            lineStyle.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
                            lineStyle.m_fWidth = cursor.m_lineStyle.m_fWidth;
                            lineStyle.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;
                            // This is the centre of the stored rectangle. Example: left 99 and
                            // width 3 give 100.5.
                            float dPositionCursorHoveredOver = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                                global::A.QC row =
                                    QAB.SB(new PointFloat[] { new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Top),
                                    new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Bottom) }, true, lineStyle, false);
                            QAB.HB(row, true);
                            lineStyle.Dispose();

                            //Draw other highlighting.
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                // For point tracking, the point style colors are set 50 percent
                                // toward white and the image tint to gray while each track point
                                // is drawn. All five values are then put back.
                                RectangleF rectBeforeReset = QAB.XB();
                                QAB.YB(m_viewXY.WCC);

                                //highlight, 50%, no matter of the opacity user selected...
                                Color col1 = cursor.m_pointStyle.m_color1, col2 = cursor.m_pointStyle.m_color2, col3 = cursor.m_pointStyle.m_color3, col4 = cursor.m_pointStyle.m_colorBorder, colImg = cursor.m_pointStyle.m_colorBitmapImageTint;

                                cursor.m_pointStyle.m_color1 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50);
                                cursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50);
                                cursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50);
                                cursor.m_pointStyle.m_colorBorder = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50);
                                cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;
                                foreach (PointInt point in listRatingTrackPoints)
                                {
                                    QAB.KC(ExtensionsClass.TC(cursor.m_pointStyle), point.X, point.Y);
                                }

                                cursor.m_pointStyle.m_color1 = col1;
                                cursor.m_pointStyle.m_color2 = col2;
                                cursor.m_pointStyle.m_color3 = col3;
                                cursor.m_pointStyle.m_colorBorder = col4;
                                cursor.m_pointStyle.m_colorBitmapImageTint = colImg;

                                QAB.YB(rectBeforeReset);
                            }
                        }
                        else
                        {
                            // With highlighting set to None, the line and points are drawn with
                            // the cursor's own styles even while hovered.
                            float dPositionCursorHoveredOver = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                                global::A.QC row =
                                    QAB.SB(new PointFloat[] { new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Top),
                                    new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
                            QAB.HB(row, true);
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                RectangleF rectBeforeReset = QAB.XB();
                                QAB.YB(m_viewXY.WCC);
                                foreach (PointInt point in listRatingTrackPoints)
                                {
                                    QAB.KC(ExtensionsClass.TC(cursor.m_pointStyle), point.X, point.Y);
                                }
                                QAB.YB(rectBeforeReset);
                            }
                        }
                    }
                    else
                    {
                        // The cursor is not hovered, so the line and any tracked points use the
                        // unmodified styles.
                        float dPositionCursorHoveredOver = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                            global::A.QC row =
                                QAB.SB(new PointFloat[] { new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Top),
                                new PointFloat(dPositionCursorHoveredOver, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
                        QAB.HB(row, true);
                        if (cursor.m_enumStyle == CursorStyle.PointTracking)
                        {
                            RectangleF rectBeforeReset = QAB.XB();
                            QAB.YB(m_viewXY.WCC);
                            foreach (PointInt point in listRatingTrackPoints)
                            {
                                QAB.KC(ExtensionsClass.TC(cursor.m_pointStyle), point.X, point.Y);
                            }
                            QAB.YB(rectBeforeReset);
                        }
                    }

                    #endregion
                }

                #endregion

                #region Calculate track point rectangles for highlighting logic
                // This runs for every cursor of this axis whose behind flag matches, invisible
                // ones too. For those the track-point list is empty, so their rectangle list ends
                // up cleared on this call. Cursors on other axes keep theirs.
                if (cursor.MB == axis)
                {
                    cursor.m_listTrackPointRectangles.Clear();
                }
                // Each rectangle adds the border width on all sides. Example: point (50,50), size
                // 10x10 and border 1 give (44,44,12,12). For flag shapes, with body 2, the
                // rectangle moves right by 6 and up by 5, giving (50,39).
                float dBorderWidth = cursor.m_pointStyle.m_fBorderWidth;
                foreach (PointInt pt in listRatingTrackPoints)
                {
                    RectangleF rect = new RectangleF(0, 0, 0, 0);
                    if (cursor.m_pointStyle.m_enumShape == Shape.Flag ||
                        cursor.m_pointStyle.m_enumShape == Shape.FlagLightning
                        )
                    {
                        float dMarginTop = -(cursor.m_pointStyle.m_fHeight / 2.0f);
                        float dMarginRight = (cursor.m_pointStyle.m_fWidth / 2.0f) + (cursor.m_pointStyle.m_fBodyThickness / 2.0f);
                        rect = new RectangleF(
                            pt.X - (cursor.m_pointStyle.m_fWidth / 2.0f) - dBorderWidth + dMarginRight,
                            pt.Y - (cursor.m_pointStyle.m_fHeight / 2.0f) - dBorderWidth + dMarginTop,
                            (cursor.m_pointStyle.m_fWidth + 2.0f * (dBorderWidth)),
                            (cursor.m_pointStyle.m_fHeight + 2.0f * (dBorderWidth))
                            );
                    }
                    else
                    {
                        rect = new RectangleF(
                            pt.X - (cursor.m_pointStyle.m_fWidth / 2.0f) - dBorderWidth,
                            pt.Y - (cursor.m_pointStyle.m_fHeight / 2.0f) - dBorderWidth,
                            (cursor.m_pointStyle.m_fWidth + 2.0f * (dBorderWidth)),
                            (cursor.m_pointStyle.m_fHeight + 2.0f * (dBorderWidth))
                            );
                    }
                    
                    // The rectangles are rebuilt from scratch in the same order as the track
                    // points.
                    cursor.m_listTrackPointRectangles.Add(rect);
                }
                #endregion

            }

        }

        /// <summary>
        /// Markers are sorted into three batches by their clip flags. Each batch is drawn after the
        /// loop with its own QAB.YB rectangle, and the rectangle read at the start is handed back
        /// afterwards.
        /// </summary>
        private void DrawEventMarkers(Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, int iGraphIndex)
        {
            if (m_viewXY.m_listChartEventMarkers == null || m_viewXY.m_listChartEventMarkers.Count < 1)
                return;

            float coordX;

            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> eventMarkersOutsideClip = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> eventMarkersProjectedClip = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> eventMarkersInnerTBD = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // The intersection of XCC with the current rectangle is used for markers that clip
            // inside the graph. RectangleF.Intersect returns an empty rectangle when the two do
            // not overlap.
            System.Drawing.RectangleF rectClipArea = QAB.XB();
            System.Drawing.RectangleF rectClipResultTemp;
            rectClipResultTemp = System.Drawing.RectangleF.Intersect(m_viewXY.XCC, rectClipArea);


            // Declared once and set again by the switch on every iteration, so no value carries
            // from one marker to the next.
            float yCoordinateTop = 0;


        System.Collections.Generic.IEnumerable<Arction.Wpf.Charting.EventMarkers.ChartEventMarker> enumerable = m_viewXY.m_listChartEventMarkers;
        if (enumerable == null)
        {
            enumerable = global::A.VB<Arction.Wpf.Charting.EventMarkers.ChartEventMarker>.A;
        }
            foreach (Arction.Wpf.Charting.EventMarkers.ChartEventMarker eventMarker in enumerable)
                    {
                        // The axis binding is resolved only for bound markers that have no axis
                        // object yet.
                        if (eventMarker.MB == null && eventMarker.m_bBindToXAxis)
                            eventMarker.TDC(m_viewXY);

                if (eventMarker.m_bVisible == false)
                    continue;

                // A bound marker must sit on this axis and pass AxisX.LQC for its value. An
                // unbound marker starts at X 0, before any offsets.
                if (eventMarker.m_bBindToXAxis)
                {
                    //Has to match the given graph axis.
                    if (eventMarker.MB != axis || Arction.Wpf.Charting.Axes.AxisX.LQC(axis, 0, eventMarker.m_dXValue, eventMarker.m_bClipInsideXRange) == false)
                        continue;

                    coordX = axis.IPC(eventMarker.m_dXValue, dWindowMinimum, dWindowMaximum);
                }
                else
                {
                    coordX = 0;
                }

                // Example for GraphCenter: JS 400, bottom margin 40 and top margin 20 give (400 -
                // 40 + 20) / 2 = 190, the middle of 20..360. Unknown positions fall back to the
                // same centre.
                switch (eventMarker.m_enumVertPosition)
                {
                    case ChartEventMarkerVerticalPosition.Top:
                        yCoordinateTop = 0;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphTop:
                        yCoordinateTop = m_viewXY.m_iMarginTop;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphCenter:
                        yCoordinateTop = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphBottom:
                        yCoordinateTop = (JS - m_viewXY.m_iMarginBottom);
                        break;
                    case ChartEventMarkerVerticalPosition.Bottom:
                        yCoordinateTop = (JS);
                        break;
                    default:
                        {
                            yCoordinateTop = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                            break;
                        }
                }

                if(eventMarker.LB)
                {
                    // In this mode the Y axis is NB, or the first Y axis when NB is null, so at
                    // least one Y axis must exist then. X always comes from KB.X on this axis.
                    if (BS == global::A.NC.C)
                    {
                        Arction.Wpf.Charting.Axes.AxisY axisy = eventMarker.NB;
                        if (axisy == null)
                            axisy = m_viewXY.m_listYAxes[0];

                        coordX = axis.ValueToCoord(eventMarker.KB.X, true);
                        yCoordinateTop = axisy.IPC(eventMarker.KB.Y);
                    }
                    else
                    {
                        // The offset is subtracted in these fallback sums and added back below.
                        // Example: Q + U - m_iX + TM ends up as Q + U + TM.
                        if(eventMarker.m_bBindToXAxis)
                            coordX = axis.ValueToCoord(eventMarker.KB.X, true);
                        else
                         coordX = (eventMarker.Q + eventMarker.U) - eventMarker.m_offset.m_iX + eventMarker.TM;

                        Arction.Wpf.Charting.Axes.AxisY axisy = eventMarker.NB;
                        if (axisy != null)
                        {
                            yCoordinateTop = axisy.IPC(eventMarker.KB.Y);
                        }
                        else
                            yCoordinateTop = (eventMarker.T + eventMarker.V) - eventMarker.m_offset.m_iY + eventMarker.UM;
                    }
                }

                //Do offset.
                coordX += eventMarker.m_offset.m_iX;
                // The offset is applied here to both coordinates in every branch.
                yCoordinateTop += eventMarker.m_offset.m_iY;

                #region Normal
                // Markers clipped inside the graph go to the inner batch. Markers clipped by
                // neither flag go to the outside batch. Markers clipped only to the X range go to
                // the projected batch.
                if (eventMarker.m_bClipInsideGraph)
                {
                    //Clip inside the graph area.
                    QAB.YB(rectClipResultTemp);

                    // DrawMarkerPlain appends to the batch list. The intersection rectangle is set
                    // around the call and the saved rectangle is given back right after.
                    DrawMarkerPlain(coordX, yCoordinateTop, eventMarker, 0, ref eventMarkersInnerTBD, eventMarker.m_bClipInsideXRange || eventMarker.m_bClipInsideGraph);

                    //And reset clipping.
                    QAB.YB(rectClipArea);
                }

                else //(!eventMarker.ClipInsideGraph)
                {
                    if (!eventMarker.m_bClipInsideXRange)
                    {
                        QAB.YB(System.Drawing.RectangleF.Empty);
                        DrawMarkerPlain(coordX, yCoordinateTop, eventMarker, 0, ref eventMarkersOutsideClip, eventMarker.m_bClipInsideXRange || eventMarker.m_bClipInsideGraph);
                        QAB.YB(rectClipArea);
                    }
                    else
                    {
                        // The saved rectangle is already current here, so nothing needs resetting
                        // after the call.
                        QAB.YB(rectClipArea);
                        DrawMarkerPlain(coordX, yCoordinateTop, eventMarker, 0, ref eventMarkersProjectedClip, eventMarker.m_bClipInsideXRange || eventMarker.m_bClipInsideGraph);
                    }
                }
                #endregion


            }

            #region Clip borders and draw
            // The batches are flushed in this order: outside, then projected, then inner. Each
            // flush leaves the saved rectangle in effect afterwards.
            if (eventMarkersOutsideClip.Count > 0)
            {
                QAB.YB(System.Drawing.RectangleF.Empty);
                QAB.WB(eventMarkersOutsideClip);
                QAB.YB(rectClipArea);
            }

            if (0 < eventMarkersProjectedClip.Count)
            {
                QAB.YB(rectClipArea);
                QAB.WB(eventMarkersProjectedClip);
            }

            if (0 < eventMarkersInnerTBD.Count)
            {
                QAB.YB(rectClipResultTemp);
                QAB.WB(eventMarkersInnerTBD);
                QAB.YB(rectClipArea);
            }
            #endregion


        }

        #endregion
    }
}
