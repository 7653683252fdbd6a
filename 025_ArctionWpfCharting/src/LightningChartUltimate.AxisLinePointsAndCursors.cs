/*
 * Builds point arrays for the division lines of XY chart axes, and draws the line-series cursors
 * that belong to one X axis. ChartAxisLinePoints2D and ChartAxisMinorLinePoints2D turn ordered
 * major division values into pairs of points, one pair per line segment. They fill the gaps
 * between majors, extend past the first and last major, and drop candidates that fail a bound
 * test. ChartTickMarkingPoints takes such a pair array and cuts each line into pattern pieces
 * between the margins in m_viewXY, following a GridOptions pattern. DrawTBTrendCurser walks
 * m_viewXY.m_listCursors, places each matching cursor's vertical line, and tracks line and
 * high-low series to draw hair crosses or point markers through m_rd. It then records a hit
 * rectangle for every tracked point.
 */
using SolveStatus = Arction.Wpf.Charting.LineSeriesSolveStatus;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using Microsoft.Win32;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Annotations;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting
{
    #region LightningChart

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        #region Methods

        #region Private Methods

        /// <summary>
        /// Returns minor division line endpoints, two PointFloat per line, or null when fLocations
        /// is empty; fLocations holds the major division values in ascending order. When the axis
        /// casts to AxisX each line is vertical, from (x, fValueYCoord0) to (x, fValueXCoord);
        /// otherwise the AxisY branch makes a horizontal line from (fValueYCoord0, y) to
        /// (fValueXCoord, y). Every coordinate goes through MathRoutines.RoundToInt before it is
        /// stored as a float.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] ChartAxisLinePoints2D(double[] fLocations, Arction.Wpf.Charting.Axes.AxisXYBase axis,
                            double PlaneZDirection, double PlaneZLocation, double PlaneYDirection, double PlaneYLocation,
                            float fValueXCoord, float fValueYCoord0, float BeginCoord, float EndCoord)
        {
            // At most one of these casts succeeds; every branch below tests axisX and falls to the
            // axisY code whenever it is null.
            Arction.Wpf.Charting.Axes.AxisX axisX = axis as Arction.Wpf.Charting.Axes.AxisX;  //may be null!
            Arction.Wpf.Charting.Axes.AxisY axisY = axis as Arction.Wpf.Charting.Axes.AxisY;  //may be null!

            // BeginCoordL and EndCoordL keep the caller's order for the value-to-coordinate calls,
            // while BeginCoord and EndCoord are swapped on a reversed axis and are used only by
            // the keep tests of the two extensions.
            bool bReversed = axis.m_bReversed;
            float BeginCoordL = BeginCoord;
            float EndCoordL = EndCoord;
            if (bReversed)
            {
                float Temp = BeginCoord;
                BeginCoord = EndCoord;
                EndCoord = Temp;
            }

            int iMinCount = axis.m_iMinorDivCount;
            int iCount = fLocations.Length;
            // Without at least one major value there is nothing to step from, so null is returned
            // rather than an empty array.
            if (iCount == 0)
            {
                return null;
            }
            // iPointCount is an upper bound on lines: iMinCount per gap plus iMinCount for each
            // extension, while at most iMinCount - 1 per gap and per extension are written.
            // Example: 3 majors and iMinCount 5 give 2 * 5 + 10 = 20 lines, a 40-point array, of
            // which at most 16 lines (32 points) are filled before the trim at the end.
            int iPointCount = (iCount - 1) * iMinCount + (2 * iMinCount);
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[iPointCount * 2];

            int iPointIndex = 0;
            double valueMajor = fLocations[0];
            double valueNextMajor = valueMajor + axis.m_dMajorDivMagnitude;
            if (1 < iCount)
            {
                valueNextMajor = fLocations[1];
            }
            double dInterval = (valueNextMajor - valueMajor) / iMinCount;
            // Interior lines: each gap between majors j and j + 1 is split into iMinCount equal
            // steps, and z runs from 1 to iMinCount - 1, so the major values themselves are never
            // emitted. Example: majors 0 and 10 with iMinCount 5 give minor values 2, 4, 6 and 8.
            // With a single major this loop does not run.
            int z;
            //normal
            for (int j = 0; j < iCount - 1; j++)
            {
                valueMajor = fLocations[j];
                valueNextMajor = fLocations[j + 1];
                dInterval = (valueNextMajor - valueMajor) / iMinCount;
                for (z = 1; z < iMinCount; z++)
                {
                    double valueCurrent = valueMajor + dInterval * z;
                    if (axisX != null)
                    {
                        // The X coordinate comes from GetCoordsByValuesXYZ with the plane
                        // direction and location arguments and the unswapped bounds; the Y path
                        // needs only the value.
                        float x = MathRoutines.RoundToInt(axisX.GetCoordsByValuesXYZ(PlaneZDirection, 0.0, 0.0, valueCurrent, PlaneYDirection, PlaneYLocation, BeginCoordL, EndCoordL));
                        points[iPointIndex + 0].X = x;
                        points[iPointIndex + 0].Y = fValueYCoord0;
                        points[iPointIndex + 1].X = x;
                        points[iPointIndex + 1].Y = fValueXCoord;
                    }
                    else
                    {
                        float y = MathRoutines.RoundToInt(axisY.GetCoordByValue(valueCurrent));
                        points[iPointIndex + 0].X = fValueYCoord0;
                        points[iPointIndex + 0].Y = y;
                        points[iPointIndex + 1].X = fValueXCoord;
                        points[iPointIndex + 1].Y = y;
                    }
                    // Each written line advances the index by two, one slot per endpoint, so
                    // iPointIndex is always even.
                    iPointIndex += 2;
                }
            }
            //first
            valueMajor = fLocations[0];
            // Lines before the first major step downward from it by the first gap divided by
            // iMinCount; with one major the axis major division size stands in for the gap.
            // Example: first majors 10 and 20 with iMinCount 5 give candidates 8, 6, 4 and 2; a
            // single major at 10 with m_dMajorDivMagnitude 5 gives 9, 8, 7 and 6.
            valueNextMajor = valueMajor + axis.m_dMajorDivMagnitude;
            if (1 < iCount)
            {
                valueNextMajor = fLocations[1];
            }
            dInterval = (valueNextMajor - valueMajor) / iMinCount;
            for (int i = 1; i < iMinCount; i++)
            {
                double valueCurrent = valueMajor - dInterval * i;
                if (axisX != null)
                {
                    // The candidate's X uses the same unswapped bounds as the interior lines; only
                    // the keep test that follows uses the swapped BeginCoord.
                    float x = MathRoutines.RoundToInt(axisX.GetCoordsByValuesXYZ(PlaneZDirection, 0.0, 0.0, valueCurrent, PlaneYDirection, PlaneYLocation, BeginCoordL, EndCoordL));
                    // A candidate is kept only when it passes the comparison for its side and
                    // orientation; a rejected one writes nothing and leaves iPointIndex unchanged,
                    // so the kept lines stay packed at the front of the array.
                    if (!bReversed)
                    {
                        if (BeginCoord <= x)
                        {
                            points[iPointIndex + 0].X = x;
                            points[iPointIndex + 0].Y = fValueYCoord0;
                            points[iPointIndex + 1].X = x;
                            points[iPointIndex + 1].Y = fValueXCoord;

                            iPointIndex += 2;
                        }
                    }
                    else
                    {
                        if (x <= BeginCoord)
                        {
                            points[iPointIndex + 0].X = x;
                            points[iPointIndex + 0].Y = fValueYCoord0;
                            points[iPointIndex + 1].X = x;
                            points[iPointIndex + 1].Y = fValueXCoord;

                            iPointIndex += 2;
                        }
                    }
                }
                else //axisY
                {
                    // For a Y axis the first-side test compares against EndCoord and the last-side
                    // test against BeginCoord, the opposite pairing from the X axis.
                    float y = MathRoutines.RoundToInt(axisY.GetCoordByValue(valueCurrent));
                    if (!bReversed)
                    {
                        if (y <= EndCoord)
                        {
                            points[iPointIndex + 0].X = fValueYCoord0;
                            points[iPointIndex + 0].Y = y;
                            points[iPointIndex + 1].X = fValueXCoord;
                            points[iPointIndex + 1].Y = y;

                            iPointIndex += 2;
                        }
                    }
                    else
                    {
                        if (EndCoord <= y)
                        {
                            points[iPointIndex + 0].X = fValueYCoord0;
                            points[iPointIndex + 0].Y = y;
                            points[iPointIndex + 1].X = fValueXCoord;
                            points[iPointIndex + 1].Y = y;

                            iPointIndex += 2;
                        }
                    }
                }
            }
            //last
            double valueLast = fLocations[iCount - 1];
            // Lines after the last major step upward from it by dInterval, which still holds the
            // first gap's step computed for the first-side extension. Example: majors 0, 10 and 30
            // with iMinCount 5 give a step of 2, so the candidates are 32, 34, 36 and 38.
            for (int i = 1; i < iMinCount; i++)
            {
                double valueCurrent = valueLast + dInterval * i;
                if (axisX != null)
                {
                    float x = MathRoutines.RoundToInt(axisX.GetCoordsByValuesXYZ(PlaneZDirection, 0.0, 0.0, valueCurrent, PlaneYDirection, PlaneYLocation, BeginCoordL, EndCoordL));
                    if (!bReversed)
                    {
                        if (x <= EndCoord)
                        {
                            points[iPointIndex + 0].X = x;
                            points[iPointIndex + 0].Y = fValueYCoord0;
                            points[iPointIndex + 1].X = x;
                            points[iPointIndex + 1].Y = fValueXCoord;

                            iPointIndex += 2;
                        }
                    }
                    else
                    {
                        if (EndCoord <= x)
                        {
                            points[iPointIndex + 0].X = x;
                            points[iPointIndex + 0].Y = fValueYCoord0;
                            points[iPointIndex + 1].X = x;
                            points[iPointIndex + 1].Y = fValueXCoord;

                            iPointIndex += 2;
                        }
                    }
                }
                else //axisY
                {
                    float y = MathRoutines.RoundToInt(axisY.GetCoordByValue(valueCurrent));
                    if (!bReversed)
                    {
                        if (BeginCoord <= y)
                        {
                            points[iPointIndex + 0].X = fValueYCoord0;
                            points[iPointIndex + 0].Y = y;
                            points[iPointIndex + 1].X = fValueXCoord;
                            points[iPointIndex + 1].Y = y;

                            iPointIndex += 2;
                        }
                    }
                    else
                    {
                        if (y <= BeginCoord)
                        {
                            points[iPointIndex + 0].X = fValueYCoord0;
                            points[iPointIndex + 0].Y = y;
                            points[iPointIndex + 1].X = fValueXCoord;
                            points[iPointIndex + 1].Y = y;

                            iPointIndex += 2;
                        }
                    }
                }
            }
            //resize
            if (iPointIndex < iPointCount * 2)
            {
                // Trimming makes Length equal to the number of points written, an even count, so a
                // caller can take Length / 2 as the number of lines.
                Array.Resize(ref points, iPointIndex);
            }
            return points;
        }

        /// <summary>
        /// Returns minor division line endpoints, two PointFloat per line, or null when points0 has
        /// fewer than two points. Only points0.Length is read, as one pair per major line, so
        /// fLocations must hold at least points0.Length / 2 values. Unlike ChartAxisLinePoints2D,
        /// every step sequence starts on a major value, coordinates are not rounded, and the
        /// extensions past the first and last majors are sized by axisEndMargin instead of by a gap
        /// width.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] ChartAxisMinorLinePoints2D(
                           Arction.RenderingDefinitions.PointFloat[] points0,
                           double[] fLocations,
                           bool isXAxis,
                           int iMinCount,
                           float fValueYCoord0,
                           float fValueYCoord1,
                           float axisLength0,
                           float axisLength1,
                           bool bReversed,
                           double axisEndMargin,
                           Arction.Wpf.Charting.Axes.AxisBase axis)
        {
            int iCount = points0.Length / 2;
            if (iCount == 0)
            {
                return null;
            }
            // Capacity equals the most that can be written: iMinCount lines per gap plus iMinCount
            // for each extension. Example: 4 majors and iMinCount 5 give 3 * 5 + 10 = 25 lines, a
            // 50-point array.
            int iPointCount = (iCount - 1) * iMinCount + (2 * iMinCount);
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[iPointCount * 2];

            int iPointIndex = 0;
            float fVal0, fVal1;

            //change axis
            Arction.Wpf.Charting.Axes.AxisX axisX = null;
            Arction.Wpf.Charting.Axes.AxisY axisY = null;
            // Only the cast for the requested orientation is made; the loops pick their branch by
            // isXAxis, not by which variable is non-null.
            if (isXAxis)
            {
                axisX = axis as Arction.Wpf.Charting.Axes.AxisX;  //may be null!
            }
            else
            {
                axisY = axis as Arction.Wpf.Charting.Axes.AxisY;  //may be null!
            }

            for (int j = 0; j < iCount - 1; j++)
            {
                // The gap is divided into iMinCount steps, and the loop starts on the major value
                // and adds valueDelta after each line. Example: majors 0 and 10 with iMinCount 5
                // give lines at 0, 2, 4, 6 and 8, and 10 is emitted by the next gap or by the
                // last-side block.
                double valueDelta = (fLocations[j + 1] - fLocations[j]) / iMinCount;
                double valueAxis = fLocations[j];

                if (isXAxis)
                {
                    for (int k = 0; k < iMinCount; k++)
                    {
                        float valueX = axisX.GetCoordByValueXY(valueAxis, false);
                        points[iPointIndex + 0].X = valueX;
                        points[iPointIndex + 0].Y = fValueYCoord0;
                        points[iPointIndex + 1].X = valueX;
                        points[iPointIndex + 1].Y = fValueYCoord1;

                        iPointIndex += 2;
                        valueAxis += valueDelta;
                    }
                }
                else
                {
                    for (int k = 0; k < iMinCount; k++)
                    {
                        // GetCoordByValue gets axisLength0 as the start of the span and
                        // axisLength1 - axisLength0 as its length; the X path uses
                        // GetCoordByValueXY with false instead.
                        float valueY = axisY.GetCoordByValue(valueAxis, axisLength0, axisLength1 - axisLength0);
                        points[iPointIndex + 0].X = fValueYCoord0;
                        points[iPointIndex + 0].Y = valueY;
                        points[iPointIndex + 1].X = fValueYCoord1;
                        points[iPointIndex + 1].Y = valueY;

                        iPointIndex += 2;
                        valueAxis += valueDelta;
                    }
                }
            }

            //first
            {
                // The first-side step depends on the first value and axisEndMargin, not on a gap.
                // Example: fLocations[0] = 10, axisEndMargin = 2 and iMinCount = 5 give (10 - 5) /
                // 5 = 1, so the candidates are 10, 9, 8, 7 and 6. When fLocations[0] is 0 the step
                // is 0 and every candidate repeats the first value.
                double valueAxis0 = fLocations[0];
                double valueDelta = (fLocations[0] - fLocations[0] / axisEndMargin) / iMinCount;

                for (int k = 0; k < iMinCount; k++)
                {
                    if (isXAxis)
                    {
                        fVal0 = axisX.GetCoordByValueXY(valueAxis0, false);
                        if (!bReversed)
                        {
                            // For an X axis the first side keeps coordinates at or above
                            // axisLength0, or at or below axisLength1 when bReversed. The Y axis
                            // uses the opposite bounds, and a rejected candidate leaves
                            // iPointIndex unchanged.
                            if (axisLength0 <= fVal0)
                            {
                                points[iPointIndex + 0].X = fVal0;
                                points[iPointIndex + 0].Y = fValueYCoord0;
                                points[iPointIndex + 1].X = fVal0;
                                points[iPointIndex + 1].Y = fValueYCoord1;

                                iPointIndex += 2;
                            }
                        }
                        else
                        {
                            if (fVal0 <= axisLength1)
                            {
                                points[iPointIndex + 0].X = fVal0;
                                points[iPointIndex + 0].Y = fValueYCoord0;
                                points[iPointIndex + 1].X = fVal0;
                                points[iPointIndex + 1].Y = fValueYCoord1;

                                iPointIndex += 2;
                            }
                        }
                    }
                    else //axisY
                    {
                        fVal1 = axisY.GetCoordByValue(valueAxis0, axisLength0, axisLength1 - axisLength0);
                        if (!bReversed)
                        {
                            if (fVal1 <= axisLength1)
                            {
                                points[iPointIndex + 0].X = fValueYCoord0;
                                points[iPointIndex + 0].Y = fVal1;
                                points[iPointIndex + 1].X = fValueYCoord1;
                                points[iPointIndex + 1].Y = fVal1;

                                iPointIndex += 2;
                            }
                        }
                        else
                        {
                            if (axisLength0 <= fVal1)
                            {
                                points[iPointIndex + 0].X = fValueYCoord0;
                                points[iPointIndex + 0].Y = fVal1;
                                points[iPointIndex + 1].X = fValueYCoord1;
                                points[iPointIndex + 1].Y = fVal1;

                                iPointIndex += 2;
                            }
                        }
                    }

                    // The value is decremented after the test, so the k = 0 pass tests the first
                    // major value itself.
                    valueAxis0 -= valueDelta;
                }
            }

            //last
            {
                // The last major is taken at index iCount - 1, the count derived from points0, not
                // at the end of fLocations. Its step scales that value by axisEndMargin. Example:
                // last value 50, axisEndMargin 2 and iMinCount 5 give (100 - 50) / 5 = 10, so the
                // candidates are 50, 60, 70, 80 and 90 before the bound tests.
                double valueAxisLast = fLocations[iCount - 1];
                var valueDelta = (fLocations[iCount - 1] * axisEndMargin - fLocations[iCount - 1]) / iMinCount;

                for (int k = 0; k < iMinCount; k++)
                {
                    if (isXAxis)
                    {
                        // The bounds swap here relative to the first side: an unreversed X axis
                        // keeps coordinates at or below axisLength1, and a reversed one keeps
                        // those at or above axisLength0.
                        fVal0 = axisX.GetCoordByValueXY(valueAxisLast, false);
                        if (!bReversed)
                        {
                            if (fVal0 <= axisLength1)
                            {
                                points[iPointIndex + 0].X = fVal0;
                                points[iPointIndex + 0].Y = fValueYCoord0;
                                points[iPointIndex + 1].X = fVal0;
                                points[iPointIndex + 1].Y = fValueYCoord1;

                                iPointIndex += 2;
                            }
                        }
                        else
                        {
                            if (axisLength0 <= fVal0)
                            {
                                points[iPointIndex + 0].X = fVal0;
                                points[iPointIndex + 0].Y = fValueYCoord0;
                                points[iPointIndex + 1].X = fVal0;
                                points[iPointIndex + 1].Y = fValueYCoord1;

                                iPointIndex += 2;
                            }
                        }
                    }
                    else //axisY
                    {
                        fVal1 = axisY.GetCoordByValue(valueAxisLast, axisLength0, axisLength1 - axisLength0);
                        if (!bReversed)
                        {
                            if (axisLength0 <= fVal1)
                            {
                                points[iPointIndex + 0].X = fValueYCoord0;
                                points[iPointIndex + 0].Y = fVal1;
                                points[iPointIndex + 1].X = fValueYCoord1;
                                points[iPointIndex + 1].Y = fVal1;

                                iPointIndex += 2;
                            }
                        }
                        else
                        {
                            if (fVal1 <= axisLength1)
                            {
                                points[iPointIndex + 0].X = fValueYCoord0;
                                points[iPointIndex + 0].Y = fVal1;
                                points[iPointIndex + 1].X = fValueYCoord1;
                                points[iPointIndex + 1].Y = fVal1;

                                iPointIndex += 2;
                            }
                        }
                    }

                    valueAxisLast += valueDelta;
                }
            }

            //resize
            if (iPointIndex < iPointCount * 2)
            {
                // Rejected candidates leave unused slots, so the array is cut to the written
                // length; when every candidate was kept, the full allocation is returned.
                Array.Resize(ref points, iPointIndex);
            }
            return points;
        }

        /// <summary>
        /// Splits each line in points0 into pattern pieces that span the area between margins. For
        /// an X axis the pieces run along Y from m_iMarginTop to JS - m_iMarginBottom at the X of
        /// each pair's first point. For a Y axis they run along X from m_iMarginLeft to KS -
        /// m_iMarginRight at that point's Y, and the second point of each pair is never read. The
        /// result holds two points per piece, or null when points0 is null, KS or JS is not
        /// positive, or no pieces fit.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] ChartTickMarkingPoints(Arction.RenderingDefinitions.PointFloat[] points0, bool isXAxis, GridOptions gridProperties)
        {
            if (points0 == null || KS <= 0 || JS <= 0)
            {
                return null;
            }
            int iPointCount0 = points0.Length;

            float CoordBegin = 0;
            float CoordEnd = 0;
            if (isXAxis)
            {
                CoordBegin = m_viewXY.m_iMarginTop;
                CoordEnd = JS - m_viewXY.m_iMarginBottom;
            }
            else
            {
                CoordBegin = m_viewXY.m_iMarginLeft;
                CoordEnd = KS - m_viewXY.m_iMarginRight;
            }

            //pattern
            int iPartCount = 1; //number of beginning/ending coordinates
            // iPatternPeriod is the length of one pattern repeat in coordinate units, and
            // CoordInterDelta is the number of repeats needed to cover CoordEnd - CoordBegin,
            // rounded up. beginEnd holds the start and end offset of each piece within one repeat,
            // and iPartCount is the number of pieces per repeat.
            int iPatternPeriod = 5;
            int CoordInterDelta = 1;
            float[] beginEnd;
            if (gridProperties.m_enumPattern == LinePattern.Dash)
            {
                iPartCount = 1;
                iPatternPeriod *= gridProperties.m_iPatternScale;
                CoordInterDelta = (int)Math.Ceiling((CoordEnd - CoordBegin) / iPatternPeriod);
                beginEnd = new float[iPartCount * 2];
                beginEnd[0] = 0;
                beginEnd[1] = 0.5f * iPatternPeriod;
            }
            else if (gridProperties.m_enumPattern == LinePattern.Dot)
            {
                // Dot: the period is 4 * m_iPatternScale with one piece covering the first fifth,
                // so at scale 1 each piece runs from offset 0 to 0.8 before rounding.
                iPartCount = 1;
                iPatternPeriod = 4;
                iPatternPeriod *= gridProperties.m_iPatternScale;
                CoordInterDelta = (int)Math.Ceiling((CoordEnd - CoordBegin) / iPatternPeriod);
                beginEnd = new float[iPartCount * 2];
                beginEnd[0] = 0;
                beginEnd[1] = 0.2f * iPatternPeriod;
            }
            else if (gridProperties.m_enumPattern == LinePattern.DashDot)
            {
                // DashDot: the period is 5 * m_iPatternScale with two pieces, a dash from 0 to 0.4
                // of the period and a dot from 0.65 to 0.75. At scale 2 the period is 10, and the
                // pieces run from 0 to 4 and from 6.5 to 7.5 before rounding.
                iPartCount = 2;
                iPatternPeriod *= gridProperties.m_iPatternScale;
                CoordInterDelta = (int)Math.Ceiling((CoordEnd - CoordBegin) / iPatternPeriod);
                beginEnd = new float[iPartCount * 2];
                beginEnd[0] = 0;
                beginEnd[1] = 0.4f * iPatternPeriod;
                beginEnd[2] = 0.65f * iPatternPeriod;
                beginEnd[3] = 0.75f * iPatternPeriod;
            }
            else if (gridProperties.m_enumPattern == LinePattern.SmallDot)
            {
                // SmallDot: the period is 2 * m_iPatternScale with one piece over the first half,
                // so at scale 1 there is a piece from 0 to 1 in every 2 units.
                iPartCount = 1;
                iPatternPeriod = 2;
                iPatternPeriod *= gridProperties.m_iPatternScale;
                CoordInterDelta = (int)Math.Ceiling((CoordEnd - CoordBegin) / iPatternPeriod);
                beginEnd = new float[iPartCount * 2];
                beginEnd[0] = 0;
                beginEnd[1] = 0.5f * iPatternPeriod;
            }
            else
            {
                // Any other pattern gets one repeat whose single piece covers the whole span from
                // CoordBegin to CoordEnd. iPatternPeriod stays 5 but only multiplies j = 0, so it
                // has no effect.
                iPartCount = 1;
                CoordInterDelta = 1;
                beginEnd = new float[iPartCount * 2];
                beginEnd[0] = 0;
                beginEnd[1] = (CoordEnd - CoordBegin);
            }

            // iPointCount is the number of pieces per input line; each piece needs two points,
            // hence the factor 2 in the allocation.
            int iPointCount = CoordInterDelta * iPartCount;
            //2 points for every line
            int iPointCount1 = iPointCount0 / 2;
            // Fewer than two input points means no line. For the patterned cases, CoordInterDelta
            // is zero or less when CoordEnd does not exceed CoordBegin, which makes the product
            // non-positive. Both cases return null instead of an empty array.
            if (iPointCount1 == 0 || iPointCount1 * iPointCount * 2 <= 0) { return null; }
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[iPointCount1 * iPointCount * 2];

            int iPointIndex = 0;
            // The outer loop steps two at a time through points0, and the output is ordered line
            // by line, repeat by repeat and piece by piece. Each endpoint is CoordBegin + j *
            // iPatternPeriod plus the piece offset. Example: CoordBegin 20 and a Dash period of 10
            // give pieces from 20 to 25, 30 to 35 and so on for each line.
            for (int i = 0; i < iPointCount0; i += 2)
            {
                for (int j = 0; j < CoordInterDelta; j++)
                {
                    for (int k = 0; k < iPartCount * 2; k++)
                    {
                        if (isXAxis)
                        {
                            points[iPointIndex].X = points0[i].X;
                            // Only the offset within the repeat goes through
                            // ChartTools.RoundToNearestInterval with interval 1.0; the repeat
                            // start CoordBegin + j * iPatternPeriod is added unrounded.
                            points[iPointIndex++].Y = CoordBegin + j * iPatternPeriod + (float)ChartTools.RoundToNearestInterval(beginEnd[k], 1.0);
                        }
                        else
                        {
                            points[iPointIndex].X = CoordBegin + j * iPatternPeriod + (float)ChartTools.RoundToNearestInterval(beginEnd[k], 1.0);
                            points[iPointIndex++].Y = points0[i].Y;
                        }
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Draws the cursors in m_viewXY.m_listCursors whose m_bBehind equals behind and whose
        /// m_axisX is axis. Each gets a vertical line at its X value, and tracking or snapping
        /// cursors also get a hair cross or point markers where tracking-enabled series on the same
        /// axis meet that X. leftMargin and extension position the cursor through
        /// GetCoordByValueXY, and dpi is used only for the scale-break check. Each matching
        /// cursor's m_listTrackPointRectangles is refreshed from the tracked points.
        /// </summary>
        private void DrawTBTrendCurser(Arction.Wpf.Charting.Axes.AxisX axis,
                                      double leftMargin,
                                     double extension,
                                     bool behind,
                                     int dpi)
        {
            int count;
            if (m_viewXY.m_listCursors != null)
            {
                count = m_viewXY.m_listCursors.Count;
            }
            else
            {
                count = 0;
            }
            if (count < 1)
            {
                return;
            }

            // Anti-aliasing is switched off for the vertical lines and hair-cross rectangles. The
            // method changes it again only around point-marker drawing, where the earlier state is
            // restored.
            m_rd.EnableAntiAlias(false);
            // Walking backwards means the first cursor in the list is drawn last.
            for (int i = count - 1; i >= 0; i--)
            {
                Arction.Wpf.Charting.Views.ViewXY.LineSeriesCursor lineSeriesCursor = this.m_viewXY.m_listCursors[i];
                if (lineSeriesCursor.m_bBehind == behind)
                {
                    // Cached colors are rebuilt only when either deflated color is missing; a
                    // cursor that already has both keeps them.
                    if (lineSeriesCursor.ColorMainDeflated == null || lineSeriesCursor.ColorHighlightDeflated == null)
                    {
                        lineSeriesCursor.UpdateCachedColors(this.m_viewXY);
                    }
                    // A cursor without an axis object but with a non-negative m_iAssignXAxisIndex
                    // gets the X axis at that index, when one exists, before it is compared with
                    // axis. An index past the end leaves m_axisX null.
                    if (lineSeriesCursor.m_axisX == null && lineSeriesCursor.m_iAssignXAxisIndex >= 0)
                    {
                        int xAxisCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
                        if (lineSeriesCursor.m_iAssignXAxisIndex < xAxisCount)
                        {
                            lineSeriesCursor.m_axisX = m_viewXY.m_listXAxes[lineSeriesCursor.m_iAssignXAxisIndex];
                        }
                    }

                    // list collects the tracked point positions for this cursor. It feeds both the
                    // marker drawing and the hit rectangles at the end of the iteration, and it
                    // stays empty for hidden or other-axis cursors and for cursors that neither
                    // track nor snap.
                    List<PointInt> list = new List<PointInt>();
                    if (lineSeriesCursor.Visible)
                    {
                        if (lineSeriesCursor.m_axisX == axis)
                        {
                            float num = 0f;
                            float num2 = 0f;
                            // Both branches make the same call, because inside this block m_axisX
                            // is the same object as axis.
                            if (lineSeriesCursor.m_bXDateAxis)
                            {
                                num2 = lineSeriesCursor.m_axisX.GetCoordByValueXY(lineSeriesCursor.m_dXValue, leftMargin, extension);
                            }
                            else
                            {
                                num2 = axis.GetCoordByValueXY(lineSeriesCursor.m_dXValue, leftMargin, extension);
                            }
                            // num keeps the raw coordinate, and the series below are solved at
                            // that value. Only num2 is moved by the scale-break adjustment, and
                            // num2 is used for the range test, the vertical line and the starting
                            // xCoord.
                            num = num2;
                            if (ChartTools.IsNumberNaN(num2) && lineSeriesCursor.m_axisX.GetShouldApplyBreakTransform(dpi))
                            {
                                // When the coordinate is NaN and a break transform applies, the
                                // break holding the value is looked up and the cursor is placed at
                                // its nearer edge. Example: a break from 100 to 200 and a cursor
                                // value of 130 give |100 - 130| = 30 < |200 - 130| = 70, so the
                                // coordinate of 100 is used. A value exactly midway takes the end.
                                ScaleBreak scaleBreak = lineSeriesCursor.m_axisX.InScaleBreak(lineSeriesCursor.m_dXValue);
                                if (scaleBreak != null)
                                {
                                    if (Math.Abs(scaleBreak.m_dBegin - lineSeriesCursor.m_dXValue) < Math.Abs(scaleBreak.m_dEnd - lineSeriesCursor.m_dXValue))
                                    {
                                        num2 = lineSeriesCursor.m_axisX.GetCoordByValueXY(scaleBreak.m_dBegin, false);
                                    }
                                    else
                                    {
                                        num2 = lineSeriesCursor.m_axisX.GetCoordByValueXY(scaleBreak.m_dEnd, false);
                                    }
                                }
                            }
                            if (ChartTools.IsNumberNaN(num2) || num2 < m_viewXY.m_iMarginLeft || num2 > KS - m_viewXY.m_iMarginRight)
                            {
                                // continue skips the rest of this iteration, including the
                                // clearing of m_listTrackPointRectangles. A cursor whose
                                // coordinate is NaN or lies outside m_iMarginLeft to KS -
                                // m_iMarginRight therefore keeps the rectangles from its last
                                // drawn pass.
                                continue;
                            }
                            if (lineSeriesCursor.m_enumStyle == CursorStyle.HairCrossTracking || lineSeriesCursor.m_enumStyle == CursorStyle.PointTracking || lineSeriesCursor.m_bSnapToPoints)
                            {
                                //find Y points
                                IList<Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase> allLineSeries = m_viewXY.GetAllLineSeries();
                                // The clip is narrowed to the graph area for the hair-cross and
                                // tracking drawing of both series loops, and the saved clip is put
                                // back after the high-low loop.
                                var originalClipRect = m_rd.GetClipRect();
                                m_rd.SetClipRect((System.Drawing.RectangleF)m_viewXY.m_rectGraphArea);
                                // These values are passed by ref to
                                // CursorTBTrackingMarkHairCrossCalculations for each line series,
                                // and after the loop they decide whether the cursor's X value is
                                // replaced.
                                var closestFoundCursorXValue = false;
                                var closestFoundCursorXValueValue = 0.0d;
                                var cursorXValue = lineSeriesCursor.m_dXValue;
                                var closestFoundCursorXValueDifference = 0.0d;
                                foreach (var lineSeries in allLineSeries)
                                {
                                    if (!lineSeries.m_bVisible)
                                    {
                                        continue;
                                    }
                                    if (!lineSeries.m_bEnableCursorTracking)
                                    {
                                        continue;
                                    }

                                    if (lineSeries.m_axisX != axis)
                                    {
                                        continue;
                                    }

                                    // xCoord starts at the adjusted num2 for each series, while
                                    // SolveYCoordAtXCoord gets num. A FreeformPointLineSeries is
                                    // left out of tracking even after passing the visibility,
                                    // tracking and axis filters.
                                    var xCoord = num2;
                                    if (lineSeries is FreeformPointLineSeries)
                                        continue;
                                    LineSeriesCoordinateSolveResult yPosition = lineSeries.SolveYCoordAtXCoord(num, false);
                                    CursorTBTrackingMarkHairCrossCalculations(axis, leftMargin, extension, lineSeriesCursor, list,
                                        ref closestFoundCursorXValue, ref closestFoundCursorXValueValue, cursorXValue,
                                        ref closestFoundCursorXValueDifference, lineSeries, ref xCoord,
                                        ref yPosition, true);
                                }
                                //update cursor xLocation with found closest value
                                if (closestFoundCursorXValue && closestFoundCursorXValueValue != cursorXValue)
                                {
                                    // The cursor moves only when a closest value was found and it
                                    // differs from the current m_dXValue. SetXPointSeries_Safe
                                    // runs under lock (XS), so it cannot overlap other code that
                                    // holds the same lock.
                                    lineSeriesCursor.SetXValueBySeries(closestFoundCursorXValueValue);
                                    if (XS != null)
                                    {
                                        lock (XS)
                                        {
                                            lineSeriesCursor.SetXPointSeries_Safe(XS, closestFoundCursorXValueValue);
                                        }
                                    }
                                }
                                // High-low series pass the same visibility, tracking and axis
                                // filters as the line series, but their hair crosses and markers
                                // are produced directly in this loop.
                                IList<Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase> allhighLowSeries = m_viewXY.GetAllHighLowSeries();
                                foreach (var highLowSeries in allhighLowSeries)
                                {
                                    if (!highLowSeries.m_bVisible) continue;
                                    if (!highLowSeries.m_bEnableCursorTracking) continue;
                                    if (highLowSeries.m_axisX != axis) continue;

                                    var xCoord = num2;

                                    LineSeriesCoordinateSolveResult coordinates = highLowSeries.SolveYCoordAtXCoord(num, false);
                                    // A series whose solve does not report SUCCESS adds no line or
                                    // marker for this cursor.
                                    if (coordinates.SolveStatus == SolveStatus.SUCCESS)
                                    {
                                        var singlePoint = false; //if matching x and points are only one, solving returns coordinates(will be Single values) for just that point, not line.
                                        // Snapping moves xCoord to the nearest data X and never
                                        // sets singlePoint; singlePoint is set only without
                                        // snapping, when the solve reports exactly one point.
                                        if (lineSeriesCursor.m_bSnapToPoints)
                                        {
                                            xCoord = coordinates.NearestX;
                                        }
                                        else if (coordinates.PointCount == 1)
                                        {
                                            singlePoint = true;
                                        }
                                        float pointYHigh = 0;
                                        float pointYLow = 0;
                                        // xCoord, pointYHigh and pointYLow are passed by ref; the
                                        // two Y values are read below only when singlePoint is
                                        // set.
                                        TrackCuroserHighLow(highLowSeries, ref xCoord, coordinates, singlePoint, ref pointYHigh, ref pointYLow, leftMargin, extension);

                                        //hair cross
                                        if (lineSeriesCursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                        {
                                            // Line thickness is 1 for a thin hair cross, otherwise
                                            // the cursor line width, and a thick line is shifted
                                            // up by half its height so it is centred on the
                                            // coordinate. Example: width 3 and CoordTop 100 give a
                                            // rectangle from 98.5 to 101.5.
                                            float lineH = 1; //hair cross line height
                                            float lineY = 0; //hair cross line Y
                                            if (lineSeriesCursor.m_bThinHairCross)
                                            {
                                                lineH = 1;
                                            }
                                            else
                                            {
                                                lineH = lineSeriesCursor.m_lineStyle.m_fWidth;
                                            }
                                            System.Drawing.Color color;
                                            // With color mixing, the cursor color and the series
                                            // line color go through CalculateGradient with 40;
                                            // otherwise the cursor color is used unchanged.
                                            if (lineSeriesCursor.m_bHairCrossColorMixing)
                                            {
                                                color = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_lineStyle.m_color, highLowSeries.m_lineStyle.m_color, 40);
                                            }
                                            else
                                            {
                                                color = lineSeriesCursor.m_lineStyle.m_color;
                                            }
                                            //top
                                            if (highLowSeries is Arction.Wpf.Charting.SeriesXY.AreaSeries)
                                            {
                                                // An AreaSeries gets a single horizontal line at
                                                // CoordTop. For a single point it is placed at
                                                // pointYHigh - 0.5, whatever the thickness.
                                                if (lineSeriesCursor.m_bThinHairCross)
                                                {
                                                    lineY = coordinates.CoordTop;
                                                }
                                                else
                                                {
                                                    lineY = coordinates.CoordTop - lineH / 2;
                                                }
                                                if (singlePoint)
                                                {
                                                    lineY = pointYHigh - 0.5f;
                                                }
                                                // Each hair-cross line spans from m_iMarginLeft to
                                                // KS - m_iMarginRight, and the clip set above limits
                                                // what is drawn to the graph area.
                                                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(m_viewXY.m_iMarginLeft, lineY, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineH);
                                                m_rd.DrawRect(rect, color);
                                            }
                                            else
                                            {
                                                // Other high-low series get two lines. The first is
                                                // at CoordTop, or at pointYLow for a single point;
                                                // the second is at CoordBottom, or at pointYHigh for
                                                // a single point.
                                                if (singlePoint)
                                                {
                                                    if (lineSeriesCursor.m_bThinHairCross)
                                                    {
                                                        lineY = pointYLow;
                                                    }
                                                    else
                                                    {
                                                        lineY = pointYLow - lineH / 2;
                                                    }
                                                }
                                                else
                                                {
                                                    if (lineSeriesCursor.m_bThinHairCross)
                                                    {
                                                        lineY = coordinates.CoordTop;
                                                    }
                                                    else
                                                    {
                                                        lineY = coordinates.CoordTop - lineH / 2;
                                                    }
                                                }

                                                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(m_viewXY.m_iMarginLeft, lineY, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineH);
                                                m_rd.DrawRect(rect, color);
                                                //bottom
                                                if (singlePoint)
                                                {
                                                    if (lineSeriesCursor.m_bThinHairCross)
                                                    {
                                                        lineY = pointYHigh;
                                                    }
                                                    else
                                                    {
                                                        lineY = pointYHigh - lineH / 2;
                                                    }
                                                }
                                                else
                                                {
                                                    if (lineSeriesCursor.m_bThinHairCross)
                                                    {
                                                        lineY = coordinates.CoordBottom;
                                                    }
                                                    else
                                                    {
                                                        lineY = coordinates.CoordBottom - lineH / 2;
                                                    }
                                                }
                                                // The same rectangle is reused with only Y changed
                                                // for the second line.
                                                rect.Y = lineY;
                                                m_rd.DrawRect(rect, color);
                                            }
                                        }
                                        else if (lineSeriesCursor.m_enumStyle == CursorStyle.PointTracking)
                                        {
                                            // A HighLowSeries adds a marker at CoordBottom, or at
                                            // pointYHigh for a single point. Every high-low series
                                            // then adds one at CoordTop, or at pointYLow, so a
                                            // HighLowSeries contributes two markers and any other
                                            // type one. The int casts truncate the float
                                            // coordinates.
                                            float YValue = coordinates.CoordBottom;

                                            if (highLowSeries is Arction.Wpf.Charting.SeriesXY.HighLowSeries)
                                            {
                                                if (singlePoint)
                                                {
                                                    YValue = pointYHigh;
                                                }
                                                list.Add(new PointInt((int)xCoord, (int)YValue));
                                            }

                                            if (singlePoint)
                                            {
                                                YValue = pointYLow;
                                            }
                                            else
                                            {
                                                YValue = coordinates.CoordTop;
                                            }
                                            list.Add(new PointInt((int)xCoord, (int)YValue));

                                        }
                                    }
                                } //foreach (var highLowSeries in allhighLowSeries)
                                m_rd.SetClipRect(originalClipRect);
                            }
                            // Without full height the line starts at m_iMarginTop and its height
                            // is the graph area height; with full height it starts at 0 with
                            // height JS. coordBottom is passed as the rectangle height, not as its
                            // bottom edge.
                            int coordTop = 0;
                            int coordBottom = JS;

                            if (lineSeriesCursor.m_bFullHeight == false)
                            {
                                coordTop = m_viewXY.m_iMarginTop;
                                coordBottom = m_viewXY.m_rectGraphArea.Height;
                            }
                            // num3 is the left edge of the line rectangle: half the line width
                            // left of num2, plus 0.5, passed to RoundToInt. Example: num2 = 200.3
                            // and width 3 give RoundToInt(199.3), and the line is drawn through
                            // that edge plus 1.5.
                            float num3 = MathRoutines.RoundToInt(num2 - lineSeriesCursor.m_lineStyle.m_fWidth / 2f + 0.5f);
                            lineSeriesCursor.m_rectVerticalLine = new System.Drawing.RectangleF(num3, coordTop, lineSeriesCursor.m_lineStyle.m_fWidth, coordBottom);
                            if (lineSeriesCursor.m_pointStyle.m_enumShape == Shape.Bitmap)
                            {
                                // A bitmap point shape gets a new texture from m_rd when its id is
                                // negative or m_rd reports that texture disposed. The id is stored
                                // on the point style, so later passes use it instead of creating
                                // another.
                                if (lineSeriesCursor.m_pointStyle.m_iBitmapImageTextureId < 0 || m_rd.IsTextureDisposed(lineSeriesCursor.m_pointStyle.m_iBitmapImageTextureId))
                                {
                                    lineSeriesCursor.m_pointStyle.m_iBitmapImageTextureId = m_rd.CreateTexture(lineSeriesCursor.m_pointStyle.m_bitmapImage, lineSeriesCursor.m_pointStyle.m_btBitmapAlphaLevel, false);
                                }
                            }
                            // Highlighted and plain cursors draw the same vertical line and
                            // markers. The highlighted path changes the line color according to
                            // m_mouseHighlight and lightens the marker colors while the markers
                            // are drawn.
                            if (lineSeriesCursor.IsHighlighted())
                            {
                                System.Drawing.Color color = lineSeriesCursor.m_lineStyle.m_color;
                                if (lineSeriesCursor.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    color = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_lineStyle.m_color, System.Drawing.Color.FromArgb(lineSeriesCursor.m_lineStyle.m_color.A, System.Drawing.Color.White), 50.0);
                                }
                                else if (lineSeriesCursor.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    IS++;
                                    color = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_lineStyle.m_color, UR, 50.0);
                                }

                                // The vertical line runs through the centre of m_rectVerticalLine,
                                // from its Top to its Bottom. The draw data is built by ref into
                                // the cursor's m_verticalLineDrawData and then drawn.
                                float centerXOfLineToHighlight = lineSeriesCursor.m_rectVerticalLine.Left + lineSeriesCursor.m_lineStyle.m_fWidth / 2.0f;
                                m_rd.MakeLineDrawData(
                                    ref lineSeriesCursor.m_verticalLineDrawData,
                                    new Arction.RenderingDefinitions.PointFloat[] {
                                        new Arction.RenderingDefinitions.PointFloat(centerXOfLineToHighlight, lineSeriesCursor.m_rectVerticalLine.Top),
                                        new Arction.RenderingDefinitions.PointFloat(centerXOfLineToHighlight, lineSeriesCursor.m_rectVerticalLine.Bottom)
                                    },
                                    true,
                                    lineSeriesCursor.m_lineStyle.m_fWidth, lineSeriesCursor.m_lineStyle.m_enumPattern, lineSeriesCursor.m_lineStyle.m_iPatternScale, lineSeriesCursor.m_lineStyle.m_enumAntiAliasing, color.ToArgb(), lineSeriesCursor.m_lineStyle.m_panAndZoomIndependence, false, false);
                                m_rd.DrawWithDrawData(lineSeriesCursor.m_verticalLineDrawData);

                                if (lineSeriesCursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    // The point style's colors are saved, lightened toward white
                                    // at their own alpha, and the bitmap tint is set to Gray so
                                    // GetPointShapeData returns the highlighted look. All five are
                                    // put back after drawing, because the point style belongs to
                                    // the cursor and outlasts this pass.
                                    var originalClipRect = m_rd.GetClipRect();
                                    m_rd.SetClipRect((System.Drawing.RectangleF)m_viewXY.m_rectGraphArea);
                                    System.Drawing.Color background = lineSeriesCursor.m_pointStyle.m_color1;
                                    System.Drawing.Color secondBackground = lineSeriesCursor.m_pointStyle.m_color2;
                                    System.Drawing.Color thirdBackground = lineSeriesCursor.m_pointStyle.m_color3;
                                    System.Drawing.Color shapeCenter = lineSeriesCursor.m_pointStyle.m_colorBorder;
                                    System.Drawing.Color tint = lineSeriesCursor.m_pointStyle.m_colorBitmapImageTint;

                                    lineSeriesCursor.m_pointStyle.m_color1 = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_pointStyle.m_color1, System.Drawing.Color.FromArgb(lineSeriesCursor.m_pointStyle.m_color1.A, System.Drawing.Color.White), 50.0);
                                    lineSeriesCursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_pointStyle.m_color2, System.Drawing.Color.FromArgb(lineSeriesCursor.m_pointStyle.m_color2.A, System.Drawing.Color.White), 50.0);
                                    lineSeriesCursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_pointStyle.m_color3, System.Drawing.Color.FromArgb(lineSeriesCursor.m_pointStyle.m_color3.A, System.Drawing.Color.White), 50.0);
                                    lineSeriesCursor.m_pointStyle.m_colorBorder = ExtensionsClass.CalculateGradient(lineSeriesCursor.m_pointStyle.m_colorBorder, System.Drawing.Color.FromArgb(lineSeriesCursor.m_pointStyle.m_colorBorder.A, System.Drawing.Color.White), 50.0);
                                    lineSeriesCursor.m_pointStyle.m_colorBitmapImageTint = System.Drawing.Color.Gray;

                                    // Anti-aliasing is switched to the point style's setting only
                                    // when it differs, and switched back to the saved state once
                                    // the markers are drawn.
                                    var antialiasActiveBeforeDraw = m_rd.AntiAliasActive();
                                    if (antialiasActiveBeforeDraw != lineSeriesCursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.EnableAntiAlias(lineSeriesCursor.m_pointStyle.m_bAntialiasing);
                                    }

                                    // One DrawData object is updated and drawn for every marker in
                                    // list, then disposed once after the loop.
                                    DrawData drawDataPredefined = null;
                                    foreach (PointInt item in list)
                                    {
                                        m_rd.UpdatePointShapeDrawData(
                                            ref drawDataPredefined,
                                            item.X,
                                            item.Y,
                                            lineSeriesCursor.m_pointStyle.GetPointShapeData());
                                        m_rd.DrawWithDrawData(drawDataPredefined);
                                    }

                                    DrawData.Dispose(drawDataPredefined);

                                    if (antialiasActiveBeforeDraw != lineSeriesCursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.EnableAntiAlias(antialiasActiveBeforeDraw);
                                    }

                                    lineSeriesCursor.m_pointStyle.m_color1 = background;
                                    lineSeriesCursor.m_pointStyle.m_color2 = secondBackground;
                                    lineSeriesCursor.m_pointStyle.m_color3 = thirdBackground;
                                    lineSeriesCursor.m_pointStyle.m_colorBorder = shapeCenter;
                                    lineSeriesCursor.m_pointStyle.m_colorBitmapImageTint = tint;
                                    m_rd.SetClipRect(originalClipRect);
                                }
                            }
                            else //if (lineSeriesCursor.IsHighlighted())
                            {
                                // Same steps as the highlighted branch, using the cursor's own
                                // line color and unchanged point style colors.
                                float centerXOfLineToHighlight = lineSeriesCursor.m_rectVerticalLine.Left + lineSeriesCursor.m_lineStyle.m_fWidth / 2.0f;
                                m_rd.MakeLineDrawData(
                                    ref lineSeriesCursor.m_verticalLineDrawData,
                                    new Arction.RenderingDefinitions.PointFloat[] {
                                        new Arction.RenderingDefinitions.PointFloat(centerXOfLineToHighlight, lineSeriesCursor.m_rectVerticalLine.Top),
                                        new Arction.RenderingDefinitions.PointFloat(centerXOfLineToHighlight, lineSeriesCursor.m_rectVerticalLine.Bottom)
                                    },
                                    true,
                                    lineSeriesCursor.m_lineStyle.m_fWidth, lineSeriesCursor.m_lineStyle.m_enumPattern, lineSeriesCursor.m_lineStyle.m_iPatternScale, lineSeriesCursor.m_lineStyle.m_enumAntiAliasing, lineSeriesCursor.m_lineStyle.m_color.ToArgb(), lineSeriesCursor.m_lineStyle.m_panAndZoomIndependence, false, false);
                                m_rd.DrawWithDrawData(lineSeriesCursor.m_verticalLineDrawData);

                                if (lineSeriesCursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    var originalClipRect = m_rd.GetClipRect();
                                    m_rd.SetClipRect((System.Drawing.RectangleF)m_viewXY.m_rectGraphArea);

                                    var antialiasActiveBeforeDraw = m_rd.AntiAliasActive();
                                    if (antialiasActiveBeforeDraw != lineSeriesCursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.EnableAntiAlias(lineSeriesCursor.m_pointStyle.m_bAntialiasing);
                                    }

                                    DrawData drawDataPredefined = null;
                                    foreach (var item in list)
                                    {
                                        m_rd.UpdatePointShapeDrawData(
                                            ref drawDataPredefined,
                                            item.X,
                                            item.Y,
                                            lineSeriesCursor.m_pointStyle.GetPointShapeData());
                                        m_rd.DrawWithDrawData(drawDataPredefined);
                                    }

                                    DrawData.Dispose(drawDataPredefined);

                                    if (antialiasActiveBeforeDraw != lineSeriesCursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.EnableAntiAlias(antialiasActiveBeforeDraw);
                                    }


                                    m_rd.SetClipRect(originalClipRect);
                                }

                            }
                        }
                    }

                    // Runs for every cursor of this axis that matches the behind flag, even a
                    // hidden one. Such a cursor ends the pass with an empty rectangle list, because
                    // list stays empty. A cursor on another axis keeps its rectangles.
                    if (lineSeriesCursor.m_axisX == axis)
                    {
                        lineSeriesCursor.m_listTrackPointRectangles.Clear();
                    }
                    // Each tracked point gets a hit rectangle the size of the point shape, grown
                    // by the border width on every side. Example: width 10, height 20 and border 1
                    // give a 12 by 22 rectangle centred on the point.
                    var borderThickness = lineSeriesCursor.m_pointStyle.m_fBorderWidth;
                    foreach (var item in list)
                    {
                        System.Drawing.RectangleF itemRectangle = new System.Drawing.RectangleF();
                        if (lineSeriesCursor.m_pointStyle.m_enumShape == Shape.Flag || lineSeriesCursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            // Flag shapes shift the rectangle right by tipX and up by tipY.
                            // Example: width 10, height 20, body thickness 2 and border 1 give
                            // tipX = 6 and tipY = -10, so the rectangle starts at (x, y - 21) and
                            // is 12 by 22.
                            float tipY = -(lineSeriesCursor.m_pointStyle.m_fHeight / 2);
                            float tipX = (lineSeriesCursor.m_pointStyle.m_fWidth / 2) + lineSeriesCursor.m_pointStyle.m_fBodyThickness / 2;

                            itemRectangle = new System.Drawing.RectangleF(
                                item.X - lineSeriesCursor.m_pointStyle.m_fWidth / 2 - borderThickness + tipX,
                                item.Y - lineSeriesCursor.m_pointStyle.m_fHeight / 2 - borderThickness + tipY,
                                lineSeriesCursor.m_pointStyle.m_fWidth + 2 * borderThickness,
                                lineSeriesCursor.m_pointStyle.m_fHeight + 2 * borderThickness);
                        }
                        else
                        {
                            itemRectangle = new System.Drawing.RectangleF(
                                item.X - lineSeriesCursor.m_pointStyle.m_fWidth / 2 - borderThickness,
                                item.Y - lineSeriesCursor.m_pointStyle.m_fHeight / 2 - borderThickness,
                                lineSeriesCursor.m_pointStyle.m_fWidth + 2 * borderThickness,
                                lineSeriesCursor.m_pointStyle.m_fHeight + 2 * borderThickness);
                        }
                        lineSeriesCursor.m_listTrackPointRectangles.Add(itemRectangle);
                    }
                }
            }

        }

        #endregion Private Methods

        #endregion Methods
    }

    #endregion LightningChart
}
