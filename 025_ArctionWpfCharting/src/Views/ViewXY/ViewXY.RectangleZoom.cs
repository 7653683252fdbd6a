/*
 * Turns a finished mouse drag in the XY view into axis range changes. HandleRectangleZoom picks an
 * action from the drag direction. A left-to-right drag, or a right-to-left drag when set to
 * RectangleZoomIn, zooms to the rectangle. Other right-to-left settings pop the zoom or pan stack,
 * fit, zoom out by the zoom factor, or restore revert ranges. New ranges are first written to each
 * axis's EG and FG, then MME runs after H.RUC(), and unless QCC is set ApplyZoomedRanges passes
 * them to SetRange before NME. ZoomYAxisInRectangle handles Y axes other than the one under the
 * drag start, and the panned-range helpers do the same hand-off for GG and HG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY : View2D
    {

#region MouseWheel, DblClick and mousedown methods

        /// <summary>
        /// Coordinates are pixels. startX and endX only decide the drag direction, and endX also
        /// feeds the about-origin test; the rectangle actually zoomed to is read from WUB. A fixed
        /// edge keeps the axis's own m_dMinimum or m_dMaximum instead of the value under that side
        /// of the rectangle.
        /// </summary>
        internal void HandleRectangleZoom(int startX, int startY, int endX, int endY, bool fixLeft, bool fixRight, bool fixTop, bool fixBottom)
        {
            // Runs before any early return, so the drawing data is freed even when the drag ends
            // with no zoom at all.
            FreeZoomDrawData();

            // Without H, the options or a threshold object nothing below can run, and the ranges
            // stay untouched.
            if (this.H == null || m_zoomPanOptions == null || m_zoomPanOptions.m_rectangleZoomingThreshold == null)
                return;

            // Stays false when endX equals startX or when the right-to-left action is Disabled, so
            // such drags change nothing.
            bool bRectangleZoom = false;

            // Right-to-left drags follow m_rightToLeftZoomAction; with Disabled the method falls
            // through with bRectangleZoom false and ends with no change.
            if (endX < startX)  // right-to-left
            {
                if(m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomActionXY.Disabled)
                {
                    // Each right-to-left action except RectangleZoomIn ends the method inside its
                    // own branch; only RectangleZoomIn reaches the rectangle code below.
                    if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack)
                    {
                        // Popping the zoom stack returns at once; no axis values are computed on
                        // this path.
                        ZoomOutPopFromStack();
                        return;
                    }
                    else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomToFit)
                    {
                       ZoomToFit();
                        return;
                    }
                    else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RectangleZoomIn)
                    {
                        //use rectangle zoom
                        bRectangleZoom = true;
                    }
                    else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomOut)
                    {
                        //If Shift or Ctrl keys pressed then zoom just one axis direction:
                        //(Shift) X or (Ctrl) Y

                        bool bX = false;//zoom X
                        bool bY = false;//zoom Y

                        bool bShiftPressed = false;
                        bool bCtrlPressed = false;

                        // A modifier counts only when its option is enabled: with m_bShiftEnabled
                        // false, a held Shift is treated as not held and both axes zoom.
                        bShiftPressed = (m_zoomPanOptions.m_bShiftEnabled && (H.BZC() & ModifierKeys.Shift) != 0);

                        bCtrlPressed = (m_zoomPanOptions.m_bCtrlEnabled && (H.BZC() & ModifierKeys.Control) != 0);

                        // Shift alone selects X, Ctrl alone selects Y, both together select X and
                        // Y, and neither also selects both.
                        if (!bShiftPressed && !bCtrlPressed)
                        {
                            //Both XY - not hold Ctrl or Shift
                            bX = true; bY = true; //zoom X and Y axises
                        }
                        if (bShiftPressed)
                        {
                            bX = true;
                        }
                        if (bCtrlPressed)
                        {
                            bY = true;
                        }

                        H.RUC();
                        // The reciprocal of the zoom factor is passed, so a factor of 2 gives 0.5;
                        // the point used is the mouse-down coordinate, not the rectangle.
                        GHE(m_pnMouseDownCoord, 1.0 / m_zoomPanOptions.m_dZoomFactor, bX, bY, false, false);

                        // ZoomPanState is set before EndZoomEngineUpdate runs.
                        ZoomPanState = View2D.IK.I;
                        EndZoomEngineUpdate();
                        return;
                    }
                    else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RevertAxisRanges)
                    {
                        // Only axes with both zooming and revert enabled are collected, and only
                        // those lists go to MME and ApplyZoomedRanges.
                        List<AxisX> xAxesWhichWillBeReverted = new List<AxisX>();
                        List<AxisY> yAxesWhichWillBeReverted = new List<AxisY>();

                        // A null axis list is treated as empty, so nothing is collected from it.
                        foreach (AxisX xAxis in m_listXAxes ?? Enumerable.Empty<AxisX>())
                        {
                            if (xAxis.m_bZoomingEnabled && xAxis.m_bRevertEnabled)//if has revert ranges
                            {
                                xAxesWhichWillBeReverted.Add(xAxis);//remember which axises should be updated later

                                //Set new range
                                if (xAxis.m_dRangeRevertMinimum > xAxis.m_dRangeRevertMaximum)
                                {
                                    // The revert bounds are ordered so the smaller goes to EG: a
                                    // revert minimum of 10 and maximum of 2 give EG 2 and FG 10.
                                    // When both are equal neither branch runs and EG and FG keep
                                    // what they held, yet the axis is still listed.
                                    xAxis.EG = xAxis.m_dRangeRevertMaximum;
                                    xAxis.FG = xAxis.m_dRangeRevertMinimum;
                                }
                                else if (xAxis.m_dRangeRevertMaximum > xAxis.m_dRangeRevertMinimum)
                                {
                                    xAxis.EG = xAxis.m_dRangeRevertMinimum;
                                    xAxis.FG = xAxis.m_dRangeRevertMaximum;
                                }
                            }
                        }

                        foreach (AxisY yAxis in m_listYAxes ?? Enumerable.Empty<AxisY>())
                        {
                            if (yAxis.m_bZoomingEnabled && yAxis.m_bRevertEnabled)//if has revert ranges
                            {
                                yAxesWhichWillBeReverted.Add(yAxis);
                                //Set new range
                                if (yAxis.m_dRangeRevertMinimum > yAxis.m_dRangeRevertMaximum)
                                {
                                    // Same ordering rule as for the X axes above.
                                    yAxis.EG = yAxis.m_dRangeRevertMaximum;
                                    yAxis.FG = yAxis.m_dRangeRevertMinimum;
                                }
                                else if (yAxis.m_dRangeRevertMaximum > yAxis.m_dRangeRevertMinimum)
                                {
                                    yAxis.EG = yAxis.m_dRangeRevertMinimum;
                                    yAxis.FG = yAxis.m_dRangeRevertMaximum;
                                }
                            }
                        }

                        // RUC is called only after every EG and FG has been written and before
                        // MME; EndZoomEngineUpdate closes this path.
                        H.RUC();
                        //Update
                        MME(xAxesWhichWillBeReverted, yAxesWhichWillBeReverted, true, false);

                        // When QCC is true only MME runs; the ranges are not passed to SetRange
                        // here and NME is skipped.
                        if (!QCC)
                        {
                            //Apply axis range
                            ApplyZoomedRanges(xAxesWhichWillBeReverted, yAxesWhichWillBeReverted);
                            //and update axis auto ticks
                            NME();
                        }

                        EndZoomEngineUpdate();
                        return;
                    }
                    else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromPanStack)
                    {
                       // Popping the pan stack also returns at once, skipping the rectangle code.
                       PanPopFromStack();
                        return;
                    }
                }
            }
            else if(endX > startX) // left-to-right
            {
                // Any left-to-right drag goes to rectangle zoom, whatever the right-to-left action
                // setting is.
                bRectangleZoom = true; //use rectangle zoom
            }


            //Use rectangle zoom
            if(bRectangleZoom)
            {
                // The direction picks which threshold applies and which axes take part: Vertical
                // skips the X axes, and Horisontal leaves Y axes at their current minimum and
                // maximum.
                RectangleZoomDirection eRectangleZoomDir = GetValidZoomDirection();

                YAxesLayout eYAxesLayout = m_axisLayout.m_YAxesLayout;

                // With an aspect ratio set, only the X and Y axes picked by index are zoomed, in
                // the else branch.
                if (LocalZoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off)
                {

                    // The rectangle comes from WUB, truncated to int, not from the start and end
                    // parameters.
                    int X = (int)WUB.X;
                    int Y = (int)WUB.Y;
                    int Right = (int)WUB.Right;
                    int Bottom = (int)WUB.Bottom;

                    #region check zoom rectangle size
                    //Check if zoom rectangle is too small, ignore - return
                    if (eRectangleZoomDir == RectangleZoomDirection.Both)
                    {
                        // A side equal to the threshold still counts as too small: with m_iX of 4,
                        // a rectangle 4 pixels wide returns with no change; in Both mode either
                        // side being too small is enough.
                        if (Math.Abs(Right - X) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX || Math.Abs(Bottom - Y) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return ;
                        }
                    }
                    else if (eRectangleZoomDir == RectangleZoomDirection.Horisontal)
                    {
                        if (Math.Abs(Right - X) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
                        {
                            return ;
                        }
                    }
                    else //if(eRectangleZoomDir == RectangleZoomDirection.Vertical)
                    {
                        if (Math.Abs(Bottom - Y) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return ;
                        }
                    }
                    #endregion check zoom rectangle size            

                    // The first flag records that some X axis had zooming enabled, the second that
                    // some Y axis took a new range; together they decide which lists reach
                    // ApplyZoomedRanges.
                    bool bAxisValueChanged263 = false;
                    bool bAxisValuesChanged263 = false;

                    //X axises
                    if (eRectangleZoomDir == RectangleZoomDirection.Horisontal || eRectangleZoomDir == RectangleZoomDirection.Both)
                    {
                        //X
                        foreach (AxisX axisX in m_listXAxes ?? Enumerable.Empty<AxisX>())
                        {
                            // Starting from the current range means an axis with zooming disabled,
                            // or a fixed edge, writes its existing value back.
                            double minValue = axisX.m_dMinimum;
                            double maxValue = axisX.m_dMaximum;


                            if (axisX.m_bZoomingEnabled)
                            {
                                //Chechk fixed option
                                bool bMinimumIsFixed = (fixLeft && !axisX.m_bReversed) || (fixRight && axisX.m_bReversed);
                                // On a reversed axis the left edge shows the maximum, so fixLeft
                                // fixes the maximum and fixRight the minimum; on an unreversed
                                // axis it is the other way round.
                                bool bMaximumIsFixed = (fixRight && !axisX.m_bReversed) || (fixLeft && axisX.m_bReversed);

                                bAxisValueChanged263 = true;



                                // A reversed axis maps the right pixel to the smaller value, hence
                                // Max(X, Right) for the minimum. Unreversed, with KPC giving 30 at
                                // the left pixel and 70 at the right, the new range is 30 to 70.
                                if (axisX.m_bReversed)
                                {
                                    if (!bMinimumIsFixed)
                                        axisX.KPC(Math.Max(X, Right), out minValue, false);

                                    if (!bMaximumIsFixed)
                                        axisX.KPC(Math.Min(X, Right), out maxValue, false);
                                }
                                else
                                {
                                    if (!bMinimumIsFixed)
                                        axisX.KPC(Math.Min(X, Right), out minValue, false);

                                    if (!bMaximumIsFixed)
                                        axisX.KPC(Math.Max(X, Right), out maxValue, false);
                                }

                                // If either conversion yields NaN, the axis is skipped before EG
                                // and FG are written, so it keeps whatever they held before.
                                if (double.IsNaN(minValue) || double.IsNaN(maxValue))
                                {
                                    continue;
                                }

                                // The swap keeps the minimum below the maximum when the two values
                                // come out inverted.
                                if (maxValue < minValue)
                                {
                                    double tmp = maxValue;
                                    maxValue = minValue;
                                    minValue = tmp;
                                }
                            }

                            axisX.EG = minValue;

                            // About the origin, the maximum is mirrored from the minimum: with
                            // m_dZoomOrigin 50 and a minimum of 30, FG becomes 50 + (50 - 30) =
                            // 70. This happens only when GPC returns false for the EPC result of
                            // endX; otherwise the rectangle maximum is kept.
                            if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                            {
                                int iMargins = axisX.EPC(endX);

                                if (!axisX.GPC(iMargins))
                                {
                                    axisX.FG = axisX.m_dZoomOrigin + (axisX.m_dZoomOrigin - minValue);
                                }
                                else
                                {
                                    axisX.FG = maxValue;
                                }
                            }
                            else
                            {
                                axisX.FG = maxValue;
                            }
                        }
                    }



                    //Y axises
                    if (eYAxesLayout == YAxesLayout.Layered)
                    {
                        //If Y axises are laeyred then all Y axes get same mapping.
                        foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
                        {
                            // Layered Y axes each convert the same pixel band through their own
                            // KPC, so all of them zoom to the rectangle.
                            double minValue = axisY.m_dMinimum;
                            double maxValue = axisY.m_dMaximum;

                            // For a Horisontal drag or a zoom-disabled axis, minValue and maxValue
                            // stay at the current range and are written back below.
                            if (eRectangleZoomDir != RectangleZoomDirection.Horisontal && axisY.m_bZoomingEnabled)
                            {
                                bAxisValuesChanged263 = true;

                                //Check fixed option
                                bool bMinimumIsFixed = (fixBottom && !axisY.m_bReversed) || (fixTop && axisY.m_bReversed);
                                // fixBottom holds the minimum of an unreversed axis and the
                                // maximum of a reversed one; fixTop does the opposite.
                                bool bMaximumIsFixed = (fixTop && !axisY.m_bReversed) || (fixBottom && axisY.m_bReversed);


                                // Pixel rows grow downward, so on an unreversed axis the lower
                                // edge, Max(Y, Bottom), gives the minimum; a reversed axis swaps
                                // that.
                                if (axisY.m_bReversed)
                                {
                                    if (!bMinimumIsFixed)
                                        axisY.KPC(Math.Min(Y, Bottom), out minValue);

                                    if (!bMaximumIsFixed)
                                        axisY.KPC(Math.Max(Y, Bottom), out maxValue);
                                }
                                else
                                {

                                    if (!bMinimumIsFixed)
                                        axisY.KPC(Math.Max(Y, Bottom), out minValue);

                                    if (!bMaximumIsFixed)
                                        axisY.KPC(Math.Min(Y, Bottom), out maxValue);
                                }

                                if (maxValue < minValue)
                                {
                                    double tmp = maxValue;
                                    maxValue = minValue;
                                    minValue = tmp;
                                }
                            }

                            // Unlike the X branch, the mirrored maximum is applied to every
                            // layered Y axis with no GPC test: origin 0 and minimum -5 give FG 5.
                            if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                            {
                                axisY.EG = minValue;
                                axisY.FG = axisY.m_dZoomOrigin + (axisY.m_dZoomOrigin - minValue);
                            }
                            else
                            {
                                axisY.EG = minValue;
                                axisY.FG = maxValue;
                            }

                        }
                    }
                    else if(eRectangleZoomDir == RectangleZoomDirection.Both || eRectangleZoomDir == RectangleZoomDirection.Vertical)
                    {
                        //YAxesLayout.Stacked might be the case here

                        AxisY overAxisY = null;
                        // Stays -1 when no enabled axis lies under startY; ZoomYAxisInRectangle
                        // compares each axis's m_iSegmentIndex against it.
                        int yAxisSegmentIndex = -1; //Remember the stacking index of overAxisY


                        
                        //Find over Axis
                        foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
                        {
                            // Only the first zoom-enabled axis whose graph segment contains
                            // startY, edges included, is taken; the loop breaks on it.
                            if (axisY.m_bZoomingEnabled)
                            {
                                float fTop;
                                float fHeight;
                                axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

                                if (fTop <= startY && startY <= (fTop + fHeight))
                                {
                                    overAxisY = axisY;

                                    // When the drag ends outside the segment, the crossed edge
                                    // becomes fixed. With fTop 100, fHeight 200 and endY 350, 300
                                    // <= 350 sets fixBottom, so that side keeps its current value.
                                    // The changed flags are also passed on to ZoomYAxisInRectangle
                                    // for the other axes.
                                    if(m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
                                    {
                                        fixBottom |= ((fTop + fHeight) <= endY);
                                        fixTop |= (endY <= fTop);
                                    }

                                    //This is over axis (zoom this axis) (or the axis with this stacking position (Segment index))
                                    yAxisSegmentIndex = axisY.m_iSegmentIndex;

                                    break;
                                }
                            }
                        }

                        // NaN and null remain when no axis was found under startY.
                        double dAxisOverZoomToMin = double.NaN;
                        double dAxisOverZoomToMax = double.NaN;
                        string strOverAxisUnits = null;

                        if (overAxisY != null)
                        {
                            double minValue = overAxisY.m_dMinimum;
                            double maxValue = overAxisY.m_dMaximum;

                            //Chechk fixed option
                            bool bMinimumIsFixed = (fixBottom && !overAxisY.m_bReversed) || (fixTop && overAxisY.m_bReversed);
                            bool bMaximumIsFixed = (fixTop && !overAxisY.m_bReversed) || (fixBottom && overAxisY.m_bReversed);

                            // Same pixel-to-value rule as for layered axes, but through
                            // CoordToValue instead of KPC.
                            if (overAxisY.m_bReversed)
                            {
                                if (!bMinimumIsFixed)
                                    overAxisY.CoordToValue(Math.Min(Y, Bottom), out minValue, false);

                                if (!bMaximumIsFixed)
                                    overAxisY.CoordToValue(Math.Max(Y, Bottom), out maxValue, false);
                            }
                            else
                            {

                                if (!bMinimumIsFixed)
                                    overAxisY.CoordToValue(Math.Max(Y, Bottom), out minValue, false);

                                if (!bMaximumIsFixed)
                                    overAxisY.CoordToValue(Math.Min(Y, Bottom), out maxValue, false);
                            }

                            if (maxValue < minValue)
                            {
                                double tmp = maxValue;
                                maxValue = minValue;
                                minValue = tmp;
                            }

                            // The unit title text is captured only with units linking; other axes
                            // with the same text later copy this range exactly.
                            if(m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes)
                            {
                                strOverAxisUnits = overAxisY.m_units.m_strTitleText;
                            }

                            //Remember the range for Y axes linked by units
                            dAxisOverZoomToMin = minValue;
                            dAxisOverZoomToMax = maxValue;

                            // The over axis takes the rectangle range directly, with no
                            // about-origin mirroring.
                            overAxisY.EG = minValue;
                            overAxisY.FG = maxValue;

                            bAxisValuesChanged263 = true;
                        }



                        // With linking or a Both drag, a zoom-enabled axis either copies the over
                        // axis's range, when its unit title text matches, or is zoomed on its own;
                        // axes with zooming disabled are left alone.
                        if(m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes || eRectangleZoomDir == RectangleZoomDirection.Both)
                        {
                            foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
                            {
                                if (axisY != overAxisY && axisY.m_bZoomingEnabled)
                                {
                                    if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes && axisY.m_units.m_strTitleText == strOverAxisUnits)
                                    {
                                        bAxisValuesChanged263 = true;

                                        axisY.EG = dAxisOverZoomToMin;
                                        axisY.FG = dAxisOverZoomToMax;
                                    }
                                    else //"independent"
                                    {
                                        ZoomYAxisInRectangle(eYAxesLayout, fixTop, fixBottom, Y, Bottom, yAxisSegmentIndex, axisY);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A Vertical drag without units linking passes every other axis to
                            // ZoomYAxisInRectangle, whether zooming is enabled on it or not.
                            foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
                            {
                                if (axisY != overAxisY)
                                {
                                    ZoomYAxisInRectangle(eYAxesLayout, fixTop, fixBottom, Y, Bottom, yAxisSegmentIndex, axisY);
                                }
                            }
                        }

                    }
                    
                    // If no axis took part, neither RUC nor SUC is called and the method simply
                    // ends.
                    if (bAxisValueChanged263 || bAxisValuesChanged263 != false)
                    {
                        // RUC and SUC bracket MME and all the range updates on this path.
                        H.RUC();
                        MME(m_listXAxes, m_listYAxes, true, false);//Update

                        if (!QCC)
                        {
                            //Calculate axis ranges
                            if (bAxisValueChanged263 && bAxisValuesChanged263)
                            {
                                // Fresh copies of the lists are passed, or null when the view's
                                // list is null, which ApplyZoomedRanges skips. Both flags send
                                // both lists, the X flag alone sends X, and the Y flag alone sends
                                // Y.
                                ApplyZoomedRanges((m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null), (m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null));
                            }
                            else
                            {
                                if (bAxisValueChanged263 && !bAxisValuesChanged263)
                                {
                                    ApplyZoomedRanges((m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null), null);
                                }
                                else
                                {
                                    if (!bAxisValueChanged263)
                                    {
                                        if (bAxisValuesChanged263)
                                        {
                                            ApplyZoomedRanges(null, (m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null));
                                        }
                                    }
                                }
                            }

                            //Update edge label values, and many other things are updated
                            ZGC(false);
                            // ZGC, YGC and PIE run after the ranges are applied and before NME,
                            // and only when QCC is false.
                            YGC();
                            if (m_autoLabelLocator != null)
                            {
                                //Update warning labels pos
                                m_autoLabelLocator.PIE();
                            }

                            //Update auto ticks
                            NME();
                        }

                        //Release engine
                        H.SUC();

                        // This path ends with H.SUC() rather than EndZoomEngineUpdate, unlike the
                        // right-to-left actions.
                        return ;
                    }

                }
                else //Aspect (output) ratio XY fixed
                {

                    // The aspect-ratio indices must be valid positions in m_listYAxes and
                    // m_listXAxes, and both lists must exist here.
                    AxisY axisY273 = m_listYAxes[LocalZoomPanOptions.m_aspectRatio.m_iYAxisIndex];
                    AxisX axisX273 = m_listXAxes[LocalZoomPanOptions.m_aspectRatio.m_iXAxisIndex];

                    // Same WUB rectangle and threshold checks as the branch without an aspect
                    // ratio.
                    int X273 = (int)WUB.X;
                    int Y273 = (int)WUB.Y;

                    int Right273 = (int)WUB.Right;
                    int Bottom273 = (int)WUB.Bottom;

                    #region check zoom rectangle size
                    //Check if zoom rectangle is too small, ignore - return
                    if (eRectangleZoomDir == RectangleZoomDirection.Both)
                    {
                        if (Math.Abs(Right273 - X273) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX || Math.Abs(Bottom273 - Y273) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return ;
                        }
                    }
                    else if (eRectangleZoomDir == RectangleZoomDirection.Horisontal)
                    {
                        if (Math.Abs(Right273 - X273) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
                        {
                            return ;
                        }
                    }
                    else //if(eRectangleZoomDir == RectangleZoomDirection.Vertical)
                    {
                        if (Math.Abs(Bottom273 - Y273) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return ;
                        }
                    }
                    #endregion check zoom rectangle size

                    //X axis
                    if (axisX273.m_bZoomingEnabled)
                    {
                        double dTmp;
                        double dMinX;

                        // dTmp is the value at the left pixel and dMinX the value at the right;
                        // the smaller becomes EG, so a reversed axis still gets an ordered range.
                        axisX273.KPC(X273, out dTmp, false);
                        axisX273.KPC(Right273, out dMinX, false);

                        // With zooming about the origin, the ordered minimum is kept and the maximum
                        // is mirrored from it across the origin.
                        if (dTmp < dMinX)
                        {
                            axisX273.EG = dTmp;
                            axisX273.FG = dMinX;
                        }else {
                            axisX273.EG = dMinX;
                            axisX273.FG = dTmp;
                        }

                        // About the origin, FG is recomputed from the smaller value: with values
                        // 20 and 60 and origin 50, EG is 20 and FG is 80.
                        if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                        {
                            axisX273.EG = Math.Min(dTmp, dMinX);
                            axisX273.FG = axisX273.m_dZoomOrigin + (axisX273.m_dZoomOrigin - axisX273.EG);
                        }

                    }
                    else
                    {
                        // A zoom-disabled ratio axis writes its current range back.
                        axisX273.EG = axisX273.m_dMinimum;
                        axisX273.FG = axisX273.m_dMaximum;
                    }

                    //Y axis
                    if (axisY273.m_bZoomingEnabled)
                    {
                        double dTmp;
                        double dMinY;

                        // Y follows the same ordering, with Y273 as the top pixel and Bottom273 as
                        // the bottom.
                        axisY273.KPC(Y273, out dTmp);
                        axisY273.KPC(Bottom273, out dMinY);

                        if (dTmp < dMinY)
                        {
                            axisY273.EG = dTmp;
                            axisY273.FG = dMinY;
                        }
                        else
                        {
                            axisY273.EG = dMinY;
                            axisY273.FG = dTmp;
                        }

                        if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                        {
                            axisY273.EG = Math.Min(dTmp, dMinY);
                            axisY273.FG = axisY273.m_dZoomOrigin + (axisY273.m_dZoomOrigin - axisY273.EG);
                        }

                    }
                    else
                    {
                        axisY273.EG = axisY273.m_dMinimum;
                        axisY273.FG = axisY273.m_dMaximum;
                    }

                    //Other axises - back to automatic
                    foreach (AxisX axisX in m_listXAxes ?? Enumerable.Empty<AxisX>())
                    {
                        // Every other zoom-enabled axis is reset to its own m_dMinimum and
                        // m_dMaximum, so only the two ratio axes change.
                        if (axisX != axisX273 && axisX.m_bZoomingEnabled)
                        {
                            axisX.EG = axisX.m_dMinimum;
                            axisX.FG = axisX.m_dMaximum;
                        }
                    }

                    foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
                    {
                        if (axisY != axisY273 && axisY.m_bZoomingEnabled)
                        {
                            axisY.EG = axisY.m_dMinimum;
                            axisY.FG = axisY.m_dMaximum;
                        }
                    }

                    // This runs with no change-flag check, and ApplyZoomedRanges receives the
                    // view's own lists rather than copies.
                    H.RUC();
                    MME(m_listXAxes, m_listYAxes, true, false);//Update

                    if (!QCC)
                    {

                        //Calculate axis ranges
                        ApplyZoomedRanges(m_listXAxes, m_listYAxes);

                        //Update edge label values, and many other things are updated
                        ZGC(false);
                        YGC();
                        if (m_autoLabelLocator != null)
                        {
                            //Update warning labels pos
                            m_autoLabelLocator.PIE();
                        }
                        //Update auto ticks
                        NME();
                    }

                    //Release engine
                    H.SUC();
                }
            }
        }

        /// <summary>
        /// Zooms one Y axis other than the over axis. In a Stacked layout, or when the axis sits in
        /// another segment, it gets its own m_dMinimum and m_dMaximum back. Otherwise the top and
        /// bottom pixels go through CoordToValue with the same fix and reversal rules as the over
        /// axis, and the result is then ordered.
        /// </summary>
        private static void ZoomYAxisInRectangle(YAxesLayout layout, bool fixTop, bool fixBottom, int top, int bottom, int segmentIndex, AxisY axis)
        {
            if(layout == YAxesLayout.Stacked)
            {
               axis.EG = axis.m_dMinimum;
               axis.FG = axis.m_dMaximum;
               return ;
            }

            //Only if Y axises are not stacked we zoom axises that belong in same Y stack.
            if (axis.m_iSegmentIndex != segmentIndex)
            {
                //Reset range
                axis.EG = axis.m_dMinimum;
                axis.FG = axis.m_dMaximum;

                return;
            }

            // A fixed edge leaves these starting values in place.
            double minValue = axis.m_dMinimum;
            double maxValue = axis.m_dMaximum;

            //Check fixed option
            bool bMinimumIsFixed = (fixBottom && !axis.m_bReversed) || (fixTop && axis.m_bReversed);
            bool bMaximumIsFixed = (fixTop && !axis.m_bReversed) || (fixBottom && axis.m_bReversed);

            // A reversed axis takes its minimum from the upper pixel, Math.Min(top, bottom).
            if (axis.m_bReversed)
            {
                if (!bMinimumIsFixed)
                    axis.CoordToValue(Math.Min(top, bottom), out minValue, false);

                if (!bMaximumIsFixed)
                    axis.CoordToValue(Math.Max(top, bottom), out maxValue, false);
            }
            else
            {

                if (!bMinimumIsFixed)
                    axis.CoordToValue(Math.Max(top, bottom), out minValue, false);

                if (!bMaximumIsFixed)
                    axis.CoordToValue(Math.Min(top, bottom), out maxValue, false);
            }

            // An inverted pair is swapped, so it is stored as minimum then maximum.
            if (maxValue < minValue)
            {
                double tmp = maxValue;
                maxValue = minValue;
                minValue = tmp;
            }

            axis.EG = minValue;
            axis.FG = maxValue;
        }

        /// <summary>
        /// Either list may be null and is then skipped; each axis goes through ApplyZoomedRange one
        /// at a time.
        /// </summary>
        private void ApplyZoomedRanges(IList<AxisX> xAxes, IList<AxisY> yAxes)
        {
            if (xAxes != null)
                foreach (AxisX axisX in xAxes)
                {
                    ApplyZoomedRange(axisX);
                }

            if (yAxes != null)
                foreach (AxisY axisY in yAxes ?? Enumerable.Empty<AxisY>())
                {
                    ApplyZoomedRange(axisY);
                }

        }

        private void ApplyZoomedRange(AxisXYBase modifiableAxisXYBase)
        {
            // Axes with zooming disabled are skipped entirely, whatever EG and FG hold.
            if (modifiableAxisXYBase.m_bZoomingEnabled)
            {
                // Exact equality with the current range means nothing changed, so GEC, UME or VME
                // and SetRange are all skipped.
                if (modifiableAxisXYBase.m_dMinimum == modifiableAxisXYBase.EG && modifiableAxisXYBase.m_dMaximum == modifiableAxisXYBase.FG)
                {
                    //Allow zooming, but ignore applying range if min and max range has not changed - nothing to get zoomed
                    return;
                }

                // GEC and the per-type update run before SetRange: UME handles Y axes, and VME
                // with false handles X axes.
                modifiableAxisXYBase.GEC();

                if (modifiableAxisXYBase is AxisY)
                {
                    this.UME(modifiableAxisXYBase as AxisY);
                }
                else if (modifiableAxisXYBase is AxisX)
                {
                    this.VME(modifiableAxisXYBase as AxisX, false);
                }

                // If this axis is m_map's CF or DF, m_map.SCB is set true before SetRange.
                if (m_map != null)
                {
                    //sync map & axis
                    if (m_map.CF == modifiableAxisXYBase || m_map.DF == modifiableAxisXYBase)
                    {
                        m_map.SCB = true;
                    }
                }

                // EG and FG are passed to SetRange last, after all the checks and updates above.
                modifiableAxisXYBase.SetRange(modifiableAxisXYBase.EG, modifiableAxisXYBase.FG);
            }
        }

        /// <summary>
        /// Pans every axis in the view's lists; a null list is treated as empty.
        /// </summary>
        private void ApplyPannedRanges()
        {
            foreach (AxisX axisX in m_listXAxes ?? Enumerable.Empty<AxisX>())
            {
                ApplyPannedRange(axisX);
            }

            foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
            {
                ApplyPannedRange(axisY);
            }
        }

        /// <summary>
        /// xAxes must not be null, because foreach over a null list throws NullReferenceException;
        /// yAxes may be null.
        /// </summary>
        private void ApplyPannedRanges(List<AxisX> xAxes, List<AxisY> yAxes)
        {

            foreach (AxisX axisX in xAxes)
            {
                ApplyPannedRange(axisX);
            }

            foreach (AxisY axisY in yAxes ?? Enumerable.Empty<AxisY>())
            {
                ApplyPannedRange(axisY);
            }
        }

        private void ApplyPannedRange(AxisXYBase modifiableAxisXYBase)
        {
            // Panning uses GG and HG the way zooming uses EG and FG. It skips the axis when
            // panning is off or the pair equals the current minimum and maximum, and otherwise
            // passes them to SetRange. No map or per-type update happens here.
            if (modifiableAxisXYBase.m_bPanningEnabled)
            {
                //Ignore applying range if min and max range has not changed
                if (modifiableAxisXYBase.m_dMinimum == modifiableAxisXYBase.GG && modifiableAxisXYBase.m_dMaximum == modifiableAxisXYBase.HG)
                {
                    return;
                }

                modifiableAxisXYBase.SetRange(modifiableAxisXYBase.GG, modifiableAxisXYBase.HG);
            }

        }

        /// <summary>
        /// Closes the zoom-out and revert paths. It acts only when ExtensionsClass.TB(H, false)
        /// returns true, and RCC then chooses between calling H.SUC() and the manual decrement
        /// below.
        /// </summary>
        private void EndZoomEngineUpdate()
        {
            if (ExtensionsClass.TB(H, false))
            {
                if (RCC)
                {
                    H.SUC();
                }
                else
                {
                    // The decrement is paired with resetting MU, which happens only when MU
                    // currently equals FD.C.
                    H.VV--;
                    if (H.MU == LightningChart.FD.C)
                    {
                        H.MU = LightningChart.FD.A;
                    }
                }
            }
        }


#endregion MouseWheel, DblClick and mousedown methods

    }
}
