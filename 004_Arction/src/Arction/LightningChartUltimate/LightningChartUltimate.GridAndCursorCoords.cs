/*
 * Turns major tick positions into minor and patterned gridline point pairs, and draws the XY
 * view's line series cursors with their tracking marks. The two minor grid methods read the major
 * gridlines as start/end point pairs and emit a start/end pair per minor line: one steps in equal
 * screen distances, the other steps in axis values for a logarithmic axis. The pattern method
 * expands each major gridline into dash pieces that cover the span between the view margins.
 * DrawCursors is given one X axis, a value range and a layer flag, and handles only the cursors
 * that match both. For each of them it asks tracking series to solve a Y at the cursor X, refines
 * that Y through the interpolation helpers, draws hair cross bars or collects track points, then
 * draws the cursor line and rebuilds the cursor's hit rectangles. Clip bounds, the point style's
 * colours and surface antialiasing are changed for a block and set back at its end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Calculates minor gridline coordinates with equal intervals between major ticks, and before the first and after the last major tick.
        /// </summary>
        /// <param name="aMajorPoints"></param>
        /// <param name="bIsHorizontal"></param>
        /// <param name="iMinorIntervalCount"></param>
        /// <param name="fLineStart"></param>
        /// <param name="fLineEnd"></param>
        /// <param name="fMinCoord"></param>
        /// <param name="fMaxCoord"></param>
        /// <param name="bReversed"></param>
        /// <returns></returns>
        private PointFloat[] CalcAxisMinorGridCoordsMaintainIntervals(PointFloat[] aMajorPoints, bool bIsHorizontal, int iMinorIntervalCount, float fLineStart, float fLineEnd, float fMinCoord, float fMaxCoord, bool bReversed)
        {
            // On a reversed axis the two bounds trade places, and each bound test below also flips
            // its comparison on bReversed, so both the limit used and the direction of the test
            // follow the reversal.
            float fTmp;
            if (bReversed)
            {
                fTmp = fMinCoord;
                fMinCoord = fMaxCoord;
                fMaxCoord = fTmp;
            }

            // aMajorPoints holds a start and an end point per major gridline, so the tick count is
            // half its length, and only the even indices (each line's start point) are read below.
            // An empty array returns null rather than an empty array, so callers must handle null.
            int iMajorTickCount = aMajorPoints.Length / 2;
            if (iMajorTickCount == 0)
            {
                return null;
            }

            // Upper bound on minor lines: iMinorIntervalCount per gap between neighbouring majors,
            // plus iMinorIntervalCount before the first and after the last tick. Example: 5 majors
            // and 4 intervals give 4 * 4 + 2 * 4 = 24 lines, so 48 points are allocated.
            int iEstimatedSegmentCount = (iMajorTickCount - 1) * iMinorIntervalCount + 2 * iMinorIntervalCount;

            // Two points per line; the array is trimmed at the end when the bound tests drop
            // lines.
            PointFloat[] aPoints = new PointFloat[2 * iEstimatedSegmentCount];
            int iPointCount = 0;

            //tick distance coordinates
            float fTickCoordA = 0;
            // These stay 0 when there is only one major tick, because the gap loop then does not
            // run; the two outer loops then place all their lines at that tick's own coordinate.
            float fTickDistance = 0;
            float fMinorDistance = 0;

            float fCoord;
            float fCoordPerpendicular;

            // Fills each gap between neighbouring ticks. The spacing is recomputed per gap, and
            // the value left in fMinorDistance after the last gap is reused by both outer loops to
            // extend lines beyond the first and last ticks.
            for (int iMajor = 0; iMajor < iMajorTickCount - 1; iMajor++)
            {
                if (bIsHorizontal)
                {
                    // The tick coordinate is the start point of each major gridline and the gap is
                    // measured to the next start point, so the distance is negative when tick
                    // coordinates decrease along the array.
                    fTickCoordA = aMajorPoints[iMajor * 2].X;
                    fTickDistance = aMajorPoints[(iMajor + 1) * 2].X - fTickCoordA;

                    //calc minor gridlines
                    fMinorDistance = fTickDistance / iMinorIntervalCount;

                    // iMinor starts at 0, so the first line of every gap sits exactly on its major
                    // tick. Example: ticks at X = 100 and X = 200 with 4 intervals give a spacing
                    // of 25 and lines at 100, 125, 150 and 175; 200 is emitted by the next gap, or
                    // by the trailing loop when it is the last tick.
                    for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
                    {
                        fCoord = fTickCoordA + iMinor * fMinorDistance;
                        // A horizontal axis gets vertical gridlines: both points share X and run
                        // from fLineStart to fLineEnd in Y.
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                    }
                }
                else
                {
                    // Vertical axis: the same stepping along Y, producing horizontal lines that
                    // run from fLineStart to fLineEnd in X.
                    fTickCoordA = aMajorPoints[iMajor * 2].Y;
                    fTickDistance = aMajorPoints[(iMajor + 1) * 2].Y - fTickCoordA;

                    fMinorDistance = fTickDistance / iMinorIntervalCount;

                    for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
                    {
                        fCoordPerpendicular = fTickCoordA + iMinor * fMinorDistance;
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;

                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;

                        iPointCount += 2;
                    }
                }
            }

            // Extends lines before the first major tick, starting one spacing before it, unlike
            // the gap loop, which starts on the tick. A line is kept only if it passes the bound
            // test, so fewer than iMinorIntervalCount lines may be added here.
            for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
            {
                if (bIsHorizontal)
                {
                    // Candidates are tick - d, tick - 2d and so on. Example: first tick at X = 60,
                    // spacing 25 and fMinCoord 20 (not reversed) give candidates 35, 10, -15; only
                    // 35 is kept.
                    fCoord = aMajorPoints[0].X - fMinorDistance - iMinor * fMinorDistance;
                    if ((!bReversed && fCoord >= fMinCoord) || (bReversed && fCoord <= fMinCoord))
                    {
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                    }
                }
                else
                {
                    // The vertical branch tests the leading lines against fMaxCoord, and the
                    // trailing loop below tests against fMinCoord, the mirror image of the
                    // horizontal branch.
                    fCoordPerpendicular = aMajorPoints[0].Y - fMinorDistance - iMinor * fMinorDistance;
                    if ((!bReversed && fCoordPerpendicular <= fMaxCoord) || (bReversed && fCoordPerpendicular >= fMaxCoord))
                    {
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;

                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;

                        iPointCount += 2;
                    }
                }
            }

            // Extends lines after the last major tick. Starting at iMinor = 0 puts the first of
            // them on the last tick itself, which the gap loop never emits, so the final major
            // position also receives a minor line.
            for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
            {
                if (bIsHorizontal)
                {
                    fCoord = aMajorPoints[(iMajorTickCount - 1) * 2].X + iMinor * fMinorDistance;
                    if ((!bReversed && fCoord <= fMaxCoord) || (bReversed && fCoord >= fMaxCoord))
                    {
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                    }
                }
                else
                {
                    fCoordPerpendicular = aMajorPoints[(iMajorTickCount - 1) * 2].Y + iMinor * fMinorDistance;
                    if ((!bReversed && fCoordPerpendicular >= fMinCoord) || (bReversed && fCoordPerpendicular <= fMinCoord))
                    {
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;
                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;
                        iPointCount += 2;
                    }
                }
            }

            // Trims the array to the lines that passed the bound tests; when none were dropped,
            // the full-size array is returned unchanged.
            if (iPointCount < iEstimatedSegmentCount * 2)
            {
                Array.Resize(ref aPoints, iPointCount);
            }

            return aPoints;
        }

        /// <summary>
        /// Calculates minor gridline coordinates for a logarithmic axis.
        /// </summary>
        /// <param name="aMajorPoints"></param>
        /// <param name="aMajorValues"></param>
        /// <param name="bIsHorizontal"></param>
        /// <param name="iMinorIntervalCount"></param>
        /// <param name="fLineStart"></param>
        /// <param name="fLineEnd"></param>
        /// <param name="fMinCoord"></param>
        /// <param name="fMaxCoord"></param>
        /// <param name="bReversed"></param>
        /// <param name="dLogBase"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        private PointFloat[] CalcAxisMinorGridCoordsLogScale(PointFloat[] aMajorPoints, double[] aMajorValues, bool bIsHorizontal, int iMinorIntervalCount, float fLineStart, float fLineEnd, float fMinCoord, float fMaxCoord, bool bReversed, double dLogBase, AxisBase axis)
        {
            // Same pairing of tick points as in the equal-interval method: half the array length
            // is the tick count, and an empty array returns null. No bound swap is made for
            // bReversed here; each test below picks fMinCoord or fMaxCoord for the direction.
            int iMajorTickCount = aMajorPoints.Length / 2;
            if (iMajorTickCount == 0)
            {
                return null;
            }

            // Same capacity estimate: iMinorIntervalCount lines per gap and per outer side, two
            // points each.
            int iEstimatedSegmentCount = (iMajorTickCount - 1) * iMinorIntervalCount + 2 * iMinorIntervalCount;

            PointFloat[] aPoints = new PointFloat[2 * iEstimatedSegmentCount];
            int iPointCount = 0;

            float fCoord;
            float fCoordPerpendicular;

            double dLogTickLength;
            double dLogTickValue;
            AxisX AX = null;
            AxisY AY = null;
            // Only the axis type that matches the orientation is cast. The other variable stays
            // null and is not read, because every later branch tests bIsHorizontal the same way. A
            // failed cast also leaves the variable null.
            if (bIsHorizontal)
            {
                AX = axis as AxisX;
            }
            else
            {
                AY = axis as AxisY;
            }

            // Between majors the step is linear in axis values, not in pixels, so on a log axis
            // the lines crowd toward the upper tick. Example: major values 10 and 100 with 9
            // intervals give a step of 10 and lines at the values 10, 20, ..., 90, each mapped
            // through the axis.
            for (int iMajor = 0; iMajor < iMajorTickCount - 1; iMajor++)
            {
                dLogTickLength = (aMajorValues[iMajor + 1] - aMajorValues[iMajor]) / iMinorIntervalCount;
                dLogTickValue = aMajorValues[iMajor];
                if (bIsHorizontal)
                {
                    for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
                    {
                        // Horizontal lines are mapped with the axis' own ValueToCoord; the
                        // vertical branch uses ValueToCoordInRange and passes fMinCoord and the
                        // span fMaxCoord - fMinCoord.
                        fCoord = AX.ValueToCoord(dLogTickValue);
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                        // The value advances after each line, so a gap's last line lies one step
                        // below the next major value, which then starts the next gap.
                        dLogTickValue += dLogTickLength;
                    }
                }
                else
                {
                    for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
                    {
                        fCoordPerpendicular = AY.ValueToCoordInRange(dLogTickValue, fMinCoord, fMaxCoord - fMinCoord);
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;

                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;

                        iPointCount += 2;
                        dLogTickValue += dLogTickLength;
                    }
                }
            }

            // Leading lines step down from the first major value toward that value divided by the
            // log base: step = (v - v / base) / n. Example: v = 10, base 10, n = 9 gives a step of
            // 1 and candidates 10, 9, ..., 2. The first candidate is the first major value itself,
            // and the last is one step above v / base.
            dLogTickValue = aMajorValues[0];
            dLogTickLength = (aMajorValues[0] - aMajorValues[0] / dLogBase) / iMinorIntervalCount;
            for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
            {
                if (bIsHorizontal)
                {
                    fCoord = AX.ValueToCoord(dLogTickValue);
                    // Bound tests here differ from the equal-interval method: not reversed, the
                    // coordinate must be at least fMinCoord; reversed, at most fMaxCoord.
                    if ((!bReversed && fCoord >= fMinCoord) || (bReversed && fCoord <= fMaxCoord))
                    {
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                    }
                }
                else
                {
                    fCoordPerpendicular = AY.ValueToCoordInRange(dLogTickValue, fMinCoord, fMaxCoord - fMinCoord);
                    // Vertical bounds mirror the horizontal ones: not reversed, the coordinate
                    // must be at most fMaxCoord; reversed, at least fMinCoord.
                    if ((!bReversed && fCoordPerpendicular <= fMaxCoord) || (bReversed && fCoordPerpendicular >= fMinCoord))
                    {
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;

                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;

                        iPointCount += 2;
                    }
                }
                // The decrement comes after the bound test, so a rejected candidate still advances
                // to the next value.
                dLogTickValue -= dLogTickLength;
            }

            // Trailing lines step up from the last major value toward that value times the log
            // base: step = (v * base - v) / n. Example: v = 100, base 10, n = 9 gives a step of
            // 100 and candidates 100, 200, ..., 900, starting on the last major value itself.
            dLogTickValue = aMajorValues[iMajorTickCount - 1];
            dLogTickLength = (aMajorValues[iMajorTickCount - 1] * dLogBase - aMajorValues[iMajorTickCount - 1]) / iMinorIntervalCount;
            for (int iMinor = 0; iMinor < iMinorIntervalCount; iMinor++)
            {
                if (bIsHorizontal)
                {
                    fCoord = AX.ValueToCoord(dLogTickValue);
                    if ((!bReversed && fCoord <= fMaxCoord) || (bReversed && fCoord >= fMinCoord))
                    {
                        aPoints[iPointCount].X = fCoord;
                        aPoints[iPointCount].Y = fLineStart;

                        aPoints[iPointCount + 1].X = fCoord;
                        aPoints[iPointCount + 1].Y = fLineEnd;

                        iPointCount += 2;
                    }
                }
                else
                {
                    fCoordPerpendicular = AY.ValueToCoordInRange(dLogTickValue, fMinCoord, fMaxCoord - fMinCoord);
                    // Mirrors the horizontal test in the same way as for the leading lines, with
                    // fMinCoord and fMaxCoord exchanged.
                    if ((!bReversed && fCoordPerpendicular >= fMinCoord) || (bReversed && fCoordPerpendicular <= fMaxCoord))
                    {
                        aPoints[iPointCount].X = fLineStart;
                        aPoints[iPointCount].Y = fCoordPerpendicular;
                        aPoints[iPointCount + 1].X = fLineEnd;
                        aPoints[iPointCount + 1].Y = fCoordPerpendicular;
                        iPointCount += 2;
                    }
                }
                dLogTickValue += dLogTickLength;
            }

            // Trims the result to the lines that passed the bound tests.
            if (iPointCount < iEstimatedSegmentCount * 2)
            {
                Array.Resize(ref aPoints, iPointCount);
            }

            return aPoints;
        }

        /// <summary>
        /// Splits gridlines into segments according to the line pattern.
        /// </summary>
        /// <param name="aMajorPoints"></param>
        /// <param name="bIsHorizontal"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        private PointFloat[] CalcAxisGridCoordsWithPatternFill(PointFloat[] aMajorPoints, bool bIsHorizontal, GridOptions gridOptions)
        {
            // Null tick points, or a QM or PM of zero or less, produce null and no gridline
            // points.
            if (aMajorPoints == null || QM <= 0 || PM <= 0)
            {
                return null;
            }

            // Counts points, not lines: each gridline takes two entries, and only the even one
            // (its start) is read below.
            int iSegmentCountA = aMajorPoints.Length;

            float fDrawStart = 0;
            float fDrawEnd = 0;
            // For a horizontal axis the points share X and the pieces run in Y, from the top
            // margin to PM minus the bottom margin. For a vertical axis they run in X, from the
            // left margin to QM minus the right margin.
            if (bIsHorizontal)
            {
                fDrawStart = this.m_viewXY.m_iMarginTop;
                fDrawEnd = PM - this.m_viewXY.m_iMarginBottom;
            }
            else
            {
                fDrawStart = this.m_viewXY.m_iMarginLeft;
                fDrawEnd = QM - this.m_viewXY.m_iMarginRight;
            }

            //solid or dashed
            int iPatternSegmentCountInt = 1;
            // Starting values for a single piece; Dash and DashDot multiply this 5 by the pattern
            // scale, while the other patterns overwrite it.
            int iPatternLenInt = 5;
            int iPatternRepeatCount = 1;

            float[] aPattern;
            // Each case sets the repeat length iPatternLenInt in pixels, the number of repeats
            // needed to cover the span (rounded up), and aPattern as start/end offsets of the
            // drawn pieces within one repeat. Example for Dash with scale 2 and a span of 100:
            // length 10, 10 repeats, each drawn from offset 0 to 5.
            switch (gridOptions.m_enumPattern)
            {
                case LinePattern.Dash:
                    iPatternSegmentCountInt = 1;
                    iPatternLenInt *= gridOptions.m_iPatternScale;
                    // Ceiling lets the last repeat reach or pass fDrawEnd, so the final piece can
                    // end past the span. A span of zero or less gives zero or fewer repeats, and
                    // the size check below then returns null.
                    iPatternRepeatCount = (int)Math.Ceiling((double)((fDrawEnd - fDrawStart) / iPatternLenInt));
                    aPattern = new float[iPatternSegmentCountInt * 2];
                    aPattern[0] = 0;
                    aPattern[1] = .5f * iPatternLenInt;
                    break;
                case LinePattern.Dot:
                    iPatternSegmentCountInt = 1;
                    // Dot repeats every 4 * scale pixels and draws its first fifth: with scale 1,
                    // 0.8 px drawn and 3.2 px skipped.
                    iPatternLenInt = 4;
                    iPatternLenInt *= gridOptions.m_iPatternScale;
                    iPatternRepeatCount = (int)Math.Ceiling((double)((fDrawEnd - fDrawStart) / iPatternLenInt));
                    aPattern = new float[iPatternSegmentCountInt * 2];
                    aPattern[0] = 0;
                    aPattern[1] = .2f * iPatternLenInt;
                    break;
                case LinePattern.DashDot:
                    // DashDot has two pieces per repeat: a dash over the first 40% and a dot from
                    // 65% to 75%. With scale 1 the 5 px repeat draws from 0 to 2 and from 3.25 to
                    // 3.75.
                    iPatternSegmentCountInt = 2;
                    iPatternLenInt *= gridOptions.m_iPatternScale;
                    iPatternRepeatCount = (int)Math.Ceiling((double)((fDrawEnd - fDrawStart) / iPatternLenInt));
                    aPattern = new float[iPatternSegmentCountInt * 2];
                    aPattern[0] = 0;
                    aPattern[1] = .4f * iPatternLenInt;
                    aPattern[2] = .65f * iPatternLenInt;
                    aPattern[3] = .75f * iPatternLenInt;
                    break;
                case LinePattern.SmallDot:
                    iPatternSegmentCountInt = 1;
                    // SmallDot repeats every 2 * scale pixels and draws its first half.
                    iPatternLenInt = 2;
                    iPatternLenInt *= gridOptions.m_iPatternScale;
                    iPatternRepeatCount = (int)Math.Ceiling((double)((fDrawEnd - fDrawStart) / iPatternLenInt));
                    aPattern = new float[iPatternSegmentCountInt * 2];
                    aPattern[0] = 0;
                    aPattern[1] = .5f * iPatternLenInt;
                    break;
                default:
                    // Any pattern not listed above becomes one piece per gridline, running from
                    // fDrawStart to fDrawEnd.
                    iPatternSegmentCountInt = 1;
                    iPatternRepeatCount = 1;
                    aPattern = new float[iPatternSegmentCountInt * 2];
                    aPattern[0] = 0;
                    aPattern[1] = fDrawEnd - fDrawStart;
                    break;
            }

            // Pieces per gridline; each piece becomes a start point and an end point.
            int iTotalPatternSegmentCountA = iPatternRepeatCount * iPatternSegmentCountInt;

            //one horizontal line per tick which is divided to many points according to pattern
            int iSegmentCountB = iSegmentCountA / 2;
            PointFloat[] aPointsB = null;
            // With the points in start/end pairs, the size gridlines * repeats * pieces * 2
            // matches the writes in the loops below, so no trimming follows. When the product is
            // not positive, for example with no repeats, no array is made and null is returned.
            if (iSegmentCountB != 0 && iSegmentCountB * iTotalPatternSegmentCountA * 2 > 0)
            {
                aPointsB = new PointFloat[iSegmentCountB * iTotalPatternSegmentCountA * 2];
                int iPointCount = 0;
                // Steps by 2 to visit one start point per gridline. The fixed coordinate comes
                // from that point; the running one is fDrawStart plus whole repeats plus the piece
                // offset. Example: the 5 px Dash repeat with fDrawStart 30 and repeat index 3
                // gives points at 45 and 47.5.
                for (int iSegment = 0; iSegment < iSegmentCountA; iSegment += 2)
                {
                    // dash/dot
                    for (int iRepeatPatternIter = 0; iRepeatPatternIter < iPatternRepeatCount; iRepeatPatternIter++)
                    {
                        // draw this gridline with dash
                        for (int iPatternI = 0; iPatternI < iPatternSegmentCountInt * 2; iPatternI++)
                        {
                            if (bIsHorizontal)
                            {
                                aPointsB[iPointCount].X = aMajorPoints[iSegment].X;
                                // The index is post-incremented on the second write only, so each
                                // pass fills both coordinates of one point before moving on.
                                aPointsB[iPointCount++].Y = fDrawStart + iRepeatPatternIter * iPatternLenInt + aPattern[iPatternI];
                            }
                            else
                            {
                                // Vertical axis: the running coordinate goes to X and the
                                // gridline's Y is held.
                                aPointsB[iPointCount].X = fDrawStart + iRepeatPatternIter * iPatternLenInt + aPattern[iPatternI];
                                aPointsB[iPointCount++].Y = aMajorPoints[iSegment].Y;
                            }
                        }
                    }
                }
            }
            return aPointsB;
        }

        #region Subroutines

        #region Drawing

        /// <summary>
        /// Draws cursors
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="dValueStart"></param>
        /// <param name="dValueEnd"></param>
        /// <param name="bBehind"></param>
        void DrawCursors(AxisX axis, double dValueStart, double dValueEnd, bool bBehind)
        {
            // Surface antialiasing is set to false for the bars and cursor lines; the point-shape
            // blocks below switch it to the point style's setting and then back to false.
            m_rd.SetSurfaceAntialiasing(false);
            // Cursors are visited from last to first. A cursor is handled only in a call whose
            // bBehind equals its m_bBehind.
            for (int iCursor = this.m_viewXY.m_listCursors.Count - 1; iCursor >= 0; iCursor--)
            {
                LineSeriesCursor cursor = this.m_viewXY.m_listCursors[iCursor];
                if (cursor.m_bBehind != bBehind)
                {
                    continue;
                }
                // A cursor missing its style buffers or series list has its owners set from the
                // view before it is used.
                if (cursor.m_listStyleBuffers == null || cursor.m_listSeries == null)
                {
                    cursor.SetSubNodeOwners(this.m_viewXY);
                }
                // A cursor without an X axis but with a valid index is bound to that axis here; an
                // out-of-range index leaves m_axisX null, so the cursor fails the axis test below
                // and is not drawn.
                if (cursor.m_axisX == null && (cursor.m_iAssignXAxisIndex >= 0 && cursor.m_iAssignXAxisIndex < this.m_viewXY.m_listXAxes.Count))
                {
                    cursor.m_axisX = this.m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];
                }
                bool bOutOfBounds = false;
                // Track point positions found for this cursor; they feed both the point drawing
                // and the hit rectangles rebuilt at the end of this loop body.
                List<PointInt> aPointPositions = new List<PointInt>();//positions for 'points'
                //
                // Draw Line Series -cursors
                //
                if (cursor.Visible && cursor.m_axisX == axis)//value range correct by X axis
                {
                    //find out where to draw on X axis
                    int iPosX = 0;
                    float fPosX_forSnapping = 0;//needed when cursor snaps to nearest value while still drawing at mouse coordinates
                    // When the cursor shows the mouse position, iPosX, used to query the series,
                    // stays at the visual position, while the line moves to the snapped value if
                    // snapping is on. Otherwise both come from m_dXValue mapped through
                    // ValueToCoordInRange with the given value range, and iPosX is truncated to an
                    // integer.
                    if (cursor.m_bIndicatePosition_isMouseCoord)
                    {
                        iPosX = (int)cursor.m_axisX.ValueToCoord(cursor.m_dVisualPositionX);
                        if (cursor.m_bSnapToPoints)
                        {
                            // The snapped coordinate is truncated to whole pixels, like iPosX.
                            fPosX_forSnapping = (int)cursor.m_axisX.ValueToCoord(cursor.m_dXValue);
                        }
                        else
                        {
                            fPosX_forSnapping = iPosX;
                        }
                    }
                    else
                    {
                        fPosX_forSnapping = axis.ValueToCoordInRange(cursor.m_dXValue, dValueStart, dValueEnd);//screen coordinate of value
                        iPosX = (int)fPosX_forSnapping;
                    }

                    // Outside the span from the left margin to QM minus the right margin the
                    // cursor is out of bounds: the line series loop stops, and after tracking the
                    // rest of this cursor's body is skipped.
                    if (fPosX_forSnapping < this.m_viewXY.m_iMarginLeft || fPosX_forSnapping > QM - this.m_viewXY.m_iMarginRight)
                    {
                        bOutOfBounds = true;
                    }

                    // Series are queried when the cursor tracks them or snaps to them. A snapping
                    // cursor of another style still runs this block, but only HairCrossTracking
                    // draws bars and only PointTracking collects points.
                    if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
                    {
                        //**************************************
                        //Go through all series attached and warn them

                        IList<PointLineSeriesBase> listLineSeries = this.m_viewXY.GetAllLineSeries();
                        // The clip is narrowed to the graph area for the bars and restored after
                        // both series loops.
                        RectangleF rectClip_Orig = m_rd.GetClipBounds();
                        m_rd.SetClipBounds((RectangleF)this.m_viewXY.m_rectGraphArea);
                        foreach (PointLineSeriesBase lineSeries in listLineSeries)
                        {
                            if (bOutOfBounds == true)
                            {
                                // The flag is set before this loop and not changed inside it, so
                                // an out-of-bounds cursor ends the loop at its first series.
                                break;
                            }

                            if (!lineSeries.m_bVisible)
                            {
                                continue;
                            }
                            if (lineSeries.m_bEnableCursorTracking == false)//just skip if series does not need to supply intersection point with cursor
                            {
                                continue;
                            }
                            if (lineSeries.m_axisX != axis)//needs to be correct range
                            {
                                continue;
                            }

                            // Every series starts from the same X; snapping moves only this
                            // series' copy to its nearest point, so points of different series can
                            // end up at different X.
                            float fPosXi = fPosX_forSnapping;//visual X position


                            /*check if current cursor/series can 'see' each other in axis terms*/

                            LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult = lineSeries.SolveYCoordAtXCoord(iPosX);

                            // Only a SeriesFoundX result is used; any other status leaves this
                            // series out of bars and points. The query uses the integer iPosX, not
                            // the snapped coordinate.
                            if (lineSeriesCoordinateSolveResult.SolveStatus == LineSeriesCoordinateSolveEnum.SeriesFoundX)
                            {
                                //SERIES AND CURSOR CAN SEE EACH OTHER//

                                bool bNoSnapSingleResult = false;//only nice single result?

                                // With snapping, X moves to the series' nearest point. Without
                                // snapping, a result of exactly one point turns on interpolation
                                // between neighbouring points in CalcCursorAxisYCoordSingleSeries;
                                // with several points the middle of CoordTop and CoordBottom is
                                // used.
                                if (cursor.m_bSnapToPoints) //select nearest point?
                                {
                                    fPosXi = lineSeriesCoordinateSolveResult.NearestX;
                                }
                                else if (lineSeriesCoordinateSolveResult.PointCount == 1)
                                {
                                    //dont snap and have a nice result with 1 point?
                                    bNoSnapSingleResult = true;
                                }
                                //screen coordinates
                                int iPosYi = (int)this.CalcCursorAxisYCoordSingleSeries(lineSeries, ref fPosXi, lineSeriesCoordinateSolveResult, bNoSnapSingleResult);

                                // The hair cross is a horizontal bar across the plot width,
                                // between the left and right margins; its top and height come from
                                // the solved Y range or from the interpolated Y.
                                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                {
                                    //CALCULATE RECTANGLE, can be graded hair cross

                                    float fHeight = 1;
                                    //by default draw rectangle centered around point?
                                    float fTop = (lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2 - 0.5f;
                                    //if single result, do not do rectangle, instead solid line
                                    if (bNoSnapSingleResult)
                                    {
                                        // A single interpolated result starts the 1 px bar half a
                                        // pixel above iPosYi instead of at the middle of the
                                        // solved range.
                                        fTop = iPosYi - 0.5f;
                                    }
                                    // Indicating the Y range stretches the bar from CoordTop to
                                    // CoordBottom, with a height of at least 1 px. Example:
                                    // CoordTop 120 and CoordBottom 150 give a bar from 119.5 with
                                    // a height of 30.
                                    if (cursor.m_bIndicateTrackYRange)
                                    {
                                        fHeight = lineSeriesCoordinateSolveResult.CoordBottom - lineSeriesCoordinateSolveResult.CoordTop;
                                        //if single result, do not do rectangle, instead solid line
                                        if (bNoSnapSingleResult)
                                        {
                                            fTop = iPosYi - 0.5f;
                                        }
                                        else
                                        {
                                            fTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f;
                                        }
                                        if (fHeight < 1.0f)
                                        {
                                            fHeight = 1.0f;
                                        }
                                    }
                                    else
                                    {
                                        // Without range indication a thin cross stays 1 px at the
                                        // top set above; otherwise the bar takes the cursor line
                                        // width and is centred on iPosYi or on CoordTop. Example:
                                        // width 3 and iPosYi 200 give top 198 and height 3.
                                        if (cursor.m_bThinHairCross == true)
                                        {
                                            fHeight = 1;
                                        }
                                        else
                                        {
                                            fHeight = cursor.m_lineStyle.m_fWidth;
                                            //if single result, do not do rectangle, instead solid line
                                            if (bNoSnapSingleResult)
                                            {
                                                fTop = iPosYi - 0.5f - fHeight / 2;
                                            }
                                            else
                                            {
                                                fTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f - fHeight / 2;
                                            }
                                        }

                                    }

                                    //DRAW HAIR CROSS
                                    //create rectangle for highlight
                                    RectangleF rectangleFHair = new RectangleF((float)this.m_viewXY.m_iMarginLeft, fTop, (float)(QM - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight), fHeight);

                                    //give the core the rectangle
                                    Color colorHairCross;
                                    // Colour mixing blends the cursor and series colours through
                                    // ChartTools.CalcGradient with 40; otherwise the cursor colour
                                    // is used as is.
                                    if (cursor.m_bHairCrossColorMixing == true)
                                    {
                                        colorHairCross = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, lineSeries.m_lineStyle.m_color, 40);
                                    }
                                    else
                                    {
                                        colorHairCross = cursor.m_lineStyle.m_color;
                                    }

                                    //draw hair cross (directly with core library bitmap object graphics)
                                    m_rd.FillRectangleF(rectangleFHair, colorHairCross);
                                }
                                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    // Point tracking records the solved point; fPosXi may have
                                    // been moved by snapping or by the Y helper's fallback paths.
                                    aPointPositions.Add(new PointInt((int)fPosXi, iPosYi));
                                }
                            }
                        }
                        //**************************************
                        //Go through all high/low series attached and warn them
                        IList<HighLowSeriesBase> listHighLowSeries = this.m_viewXY.GetAllHighLowSeries();
                        // High/low series are handled like line series; one is skipped when
                        // hidden, not tracking, or on another X axis.
                        foreach (HighLowSeriesBase highLowSeries in listHighLowSeries)
                        {
                            if (highLowSeries.m_bVisible == false || highLowSeries.m_bEnableCursorTracking == false || highLowSeries.m_axisX != axis)
                            {
                                continue;
                            }

                            //
                            // Draw High/Low series
                            //
                            float fPosXi = fPosX_forSnapping;//visual X position

                            /*check if current cursor/series can 'see' each other in axis terms*/

                            LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult = highLowSeries.SolveYCoordAtXCoord(iPosX);

                            // As for line series, only a SeriesFoundX result is used, and snapping
                            // or a single-point result selects how X and Y are refined.
                            if (lineSeriesCoordinateSolveResult.SolveStatus == LineSeriesCoordinateSolveEnum.SeriesFoundX)
                            {
                                bool bNoSnapSingleResult = false;//only nice single result?

                                if (cursor.m_bSnapToPoints) //select nearest point?
                                {
                                    fPosXi = lineSeriesCoordinateSolveResult.NearestX;
                                }
                                else if (lineSeriesCoordinateSolveResult.PointCount == 1)
                                {
                                    //dont snap and have a nice result with 1 point?
                                    bNoSnapSingleResult = true;
                                }
                                //screen coordinates

                                float fCoordTop = 0;//unsnapped result point top
                                float fCoordBottom = 0;//unsnapped result point bottom
                                // Low goes to fCoordBottom and high to fCoordTop. Unlike the line
                                // series helper, this one also moves fPosXi to NearestX on its
                                // non-interpolating path.
                                this.CalcCursorAxisYCoordHighLowSeries(highLowSeries, ref fPosXi, lineSeriesCoordinateSolveResult, bNoSnapSingleResult, out fCoordBottom, out fCoordTop);

                                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                {
                                    //CALCULATE RECTANGLE, can be graded hair cross

                                    //in case of High/Low, draws individual two rectangles of calced hair cross rectangle, for the 
                                    //High and Low coordinates


                                    float fHairHeight = 1;
                                    float fHairTop = 0;
                                    // Bar height: 1 px for a thin cross, otherwise the cursor line
                                    // width.
                                    if (cursor.m_bThinHairCross == true)
                                    {
                                        fHairHeight = 1;
                                    }
                                    else
                                    {
                                        fHairHeight = cursor.m_lineStyle.m_fWidth;
                                    }

                                    Color colorHairCross;
                                    // Same colour rule as for line series, blended with the
                                    // high/low series' line colour.
                                    if (cursor.m_bHairCrossColorMixing == true)
                                    {
                                        colorHairCross = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, highLowSeries.m_lineStyle.m_color, 40);
                                    }
                                    else
                                    {
                                        colorHairCross = cursor.m_lineStyle.m_color;
                                    }

                                    // AreaSeries gets one bar. Without interpolation it starts at
                                    // CoordTop, moved up by half its height when not thin; with
                                    // interpolation it starts at fCoordBottom, the interpolated
                                    // low, with no half-height shift.
                                    if (highLowSeries is AreaSeries)
                                    {
                                        //special case
                                        //only one rectangle is calculated of the normal two, the whole area is
                                        //drawn with this single rectangle
                                        if (cursor.m_bThinHairCross == true)
                                        {
                                            fHairTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f;
                                        }
                                        else
                                        {
                                            fHairTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f - fHairHeight / 2;
                                        }
                                        if (bNoSnapSingleResult)
                                        {
                                            fHairTop = fCoordBottom - 0.5f;
                                        }

                                        RectangleF rectangleFHairCross = new RectangleF((float)this.m_viewXY.m_iMarginLeft, fHairTop, (float)(QM - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight), fHairHeight);

                                        //draw hair cross (directly with core library bitmap object graphics)
                                        m_rd.FillRectangleF(rectangleFHairCross, colorHairCross);
                                    }
                                    else
                                    {
                                        //
                                        // CASE HIGH/LOW SERIES
                                        //

                                        //draw two rectangles, one for upper, one for lower
                                        if (bNoSnapSingleResult)
                                        {
                                            //in case of single point where cursor placed is nice match
                                            if (cursor.m_bThinHairCross)
                                            {
                                                // Top bar at the interpolated high; when not thin it
                                                // is centred by subtracting half the height.
                                                fHairTop = fCoordTop - 0.5f;
                                            }
                                            else
                                            {
                                                fHairTop = fCoordTop - 0.5f - fHairHeight / 2;
                                            }
                                        }
                                        else
                                        {
                                            if (cursor.m_bThinHairCross)
                                            {
                                                fHairTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f;
                                            }
                                            else
                                            {
                                                fHairTop = lineSeriesCoordinateSolveResult.CoordTop - 0.5f - fHairHeight / 2;
                                            }
                                        }

                                        //
                                        // Here the main rectangle is drawn and saved to draw the other hair cross rectangle below
                                        // as a template
                                        //
                                        RectangleF rectangleFHairCross = new RectangleF((float)this.m_viewXY.m_iMarginLeft, fHairTop, (float)(QM - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight), fHairHeight);

                                        // The same rectangle is reused for the low bar below with
                                        // only its Y changed, so both bars share width and height.
                                        m_rd.FillRectangleF(rectangleFHairCross, colorHairCross);

                                        //
                                        // Draw the corresponding rectangle for High/Low Series case
                                        //
                                        if (bNoSnapSingleResult)
                                        {
                                            //in case of single point where cursor placed is nice match
                                            if (cursor.m_bThinHairCross)
                                            {
                                                fHairTop = fCoordBottom - 0.5f;
                                            }
                                            else
                                            {
                                                fHairTop = fCoordBottom - 0.5f - fHairHeight / 2;
                                            }
                                        }
                                        else
                                        {
                                            if (cursor.m_bThinHairCross)
                                            {
                                                fHairTop = lineSeriesCoordinateSolveResult.CoordBottom - 0.5f;
                                            }
                                            else
                                            {
                                                fHairTop = lineSeriesCoordinateSolveResult.CoordBottom - 0.5f - fHairHeight / 2;
                                            }
                                        }
                                        // Second bar at the low coordinate, interpolated or taken
                                        // from CoordBottom. Example: CoordTop 100, CoordBottom 140
                                        // and width 3 give bars starting at 98 and 138, both 3 px
                                        // tall.
                                        rectangleFHairCross.Y = fHairTop;
                                        m_rd.FillRectangleF(rectangleFHairCross, colorHairCross);
                                    }
                                }
                                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    // Point tracking starts from CoordBottom. HighLowSeries adds a
                                    // low point before the high point; any other high/low series
                                    // adds only the high point.
                                    float iPosCalcY = lineSeriesCoordinateSolveResult.CoordBottom;

                                    //
                                    // if High/Low TRACKING CURSOR POINT AT LOW
                                    //
                                    if (highLowSeries is HighLowSeries)
                                    {
                                        if (bNoSnapSingleResult)
                                        {
                                            iPosCalcY = fCoordBottom;
                                        }

                                        aPointPositions.Add(new PointInt((int)fPosXi, (int)iPosCalcY));
                                    }

                                    //
                                    // TRACKING CURSOR POINT AT HIGH
                                    //
                                    if (bNoSnapSingleResult)
                                    {
                                        // The high point comes from the interpolated high when a
                                        // single result was interpolated, otherwise from CoordTop.
                                        iPosCalcY = fCoordTop;
                                    }
                                    else
                                    {
                                        iPosCalcY = lineSeriesCoordinateSolveResult.CoordTop;
                                    }
                                    aPointPositions.Add(new PointInt((int)fPosXi, (int)iPosCalcY));
                                }
                            }
                        }
                        // Restores the clip saved before the line series loop.
                        m_rd.SetClipBounds(rectClip_Orig);
                    }







                    // An out-of-bounds cursor stops here: no line, no points, and its
                    // m_listTrackPointRectangles keeps the contents from an earlier pass.
                    if (bOutOfBounds)
                    {
                        continue;
                    }

                    /**************************************************
                     Draw line cursor
                     */

                    int top = 0;
                    // Full height spans 0 to PM; otherwise the line starts at the top margin, and
                    // the graph area height is used as the rectangle's height rather than as an
                    // end coordinate.
                    int bottom = PM;

                    if (cursor.m_bFullHeight == false)
                    {
                        top = this.m_viewXY.m_iMarginTop;
                        bottom = this.m_viewXY.m_rectGraphArea.Height;
                    }

                    // The stored rectangle is centred on the line X and is as wide as the line, so
                    // Left plus half the width gives that X back for the polylines below. Example:
                    // X 150.4 with width 3 gives Left 148.9 and then X 150.4 again.
                    cursor.m_rectVerticalLine = new RectangleF(fPosX_forSnapping - cursor.m_lineStyle.m_fWidth / 2, top, cursor.m_lineStyle.m_fWidth, bottom);

                    // m_rd.ImportBitmap is called when the point style has no placement yet or
                    // UseBitmap returns true; its result replaces the stored placement, which is
                    // reused while UseBitmap returns false.
                    if (cursor.m_pointStyle.m_enumShape == Shape.Bitmap)
                    {
                        if (cursor.m_pointStyle.m_bitmapPlacementInRepresentation == null || m_rd.UseBitmap(cursor.m_pointStyle.m_bitmapPlacementInRepresentation))
                        {
                            // Image does not exist in bitmap representations or another thread is using our mapping, so must create
                            cursor.m_pointStyle.m_bitmapPlacementInRepresentation = m_rd.ImportBitmap(cursor.m_pointStyle.m_bitmapImage, cursor.m_pointStyle.m_btBitmapAlphaLevel, false);
                        }
                    }

                    //highlight with mouse over?
                    if (cursor.m_enumMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || cursor.m_enumMouseState == MouseItemBase.ObjectMouseState.Drag)
                    {
                        //calculate the highlight line rectangle
                        if (cursor.m_mouseHighlight != MouseOverHighlight.None)
                        {
                            // Highlight colour: Simple blends 50 toward white while keeping the
                            // line colour's alpha; Blink increments OM on each draw and blends 50
                            // toward ZL; any other non-None mode uses the plain line colour.
                            Color colorHighLight = cursor.m_lineStyle.m_color;

                            //grade highlight color more white?
                            if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                colorHighLight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50);
                            }
                            else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                OM++;
                                colorHighLight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, ZL, 50);
                            }

                            //create the line style used for highlight line
                            LineStyle lineStyleHighLight = new LineStyle(null);
                            // A new LineStyle copies the cursor's drawing settings field by field
                            // and changes only the colour, so the cursor's own style stays
                            // untouched for the line.
                            lineStyleHighLight.m_color = colorHighLight;
                            lineStyleHighLight.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
                            lineStyleHighLight.m_enumJointMitering = cursor.m_lineStyle.m_enumJointMitering;
                            lineStyleHighLight.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
                            lineStyleHighLight.m_fWidth = cursor.m_lineStyle.m_fWidth;
                            lineStyleHighLight.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;

                            // X of the line centre, taken back from the stored rectangle.
                            float iPosXHighLight = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                            // A two-point vertical polyline from Top to Bottom of
                            // m_rectVerticalLine is built with SetPolyLine and then drawn.
                            PolyLineMetric polyLineMetricHighLight = this.m_rd.SetPolyLine(new PointFloat[] {
                                                                                                                                                                            new PointFloat(( float ) ( iPosXHighLight ), ( float ) ( cursor.m_rectVerticalLine.Top ) ),
                                                                                                                                                                            new PointFloat(( float ) ( iPosXHighLight ), ( float ) ( cursor.m_rectVerticalLine.Bottom ) ) },
                                                                                                                                                                            true,
                                                                                                                                                                            lineStyleHighLight,
                                                                                                                                                                            false,
                                                                                                                                                                            false);

                            this.m_rd.DrawPolyLine(polyLineMetricHighLight);

                            //
                            //highlight trackpoints (if tracking was set to point)
                            //
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                // The clip is narrowed to the graph area while the points are
                                // drawn.
                                RectangleF viewXOB_Orig = m_rd.GetClipBounds();
                                m_rd.SetClipBounds((RectangleF)this.m_viewXY.m_rectGraphArea);

                                // The point style is state shared with the cursor, so its colours
                                // are saved, brightened 50 toward white for the highlight, and
                                // written back after drawing.
                                Color pointColor1 = cursor.m_pointStyle.m_color1;
                                Color pointColor2 = cursor.m_pointStyle.m_color2;
                                Color pointColor3 = cursor.m_pointStyle.m_color3;
                                Color pointBorderColor = cursor.m_pointStyle.m_colorBorder;
                                Color pointBitmapTintColor = cursor.m_pointStyle.m_colorBitmapImageTint;

                                //change the point color
                                cursor.m_pointStyle.m_color1 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50);
                                cursor.m_pointStyle.m_color2 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50);
                                cursor.m_pointStyle.m_color3 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50);
                                cursor.m_pointStyle.m_colorBorder = ChartTools.CalcGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50);
                                // Bitmap points are tinted gray while highlighted.
                                cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;

                                //draw the indicator point highlights
                                bool temp1 = m_rd.IsSurfaceAntialiasingEnabled;
                                // Antialiasing is switched only when the point style asks for a
                                // different setting, and the previous value is put back after the
                                // points are drawn.
                                if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.SetSurfaceAntialiasing(cursor.m_pointStyle.m_bAntialiasing);
                                }

                                // With no solved series points the list is empty and no shapes are
                                // drawn.
                                foreach (PointInt pointPos in aPointPositions)
                                {
                                    m_rd.DrawPointShapeBehindCursor(cursor.m_pointStyle, pointPos.X, pointPos.Y);
                                }

                                if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.SetSurfaceAntialiasing(temp1);
                                }

                                //restore orig. colors
                                cursor.m_pointStyle.m_color1 = pointColor1;
                                cursor.m_pointStyle.m_color2 = pointColor2;
                                cursor.m_pointStyle.m_color3 = pointColor3;
                                cursor.m_pointStyle.m_colorBorder = pointBorderColor;
                                cursor.m_pointStyle.m_colorBitmapImageTint = pointBitmapTintColor;

                                // Restores the clip saved before the point highlights.
                                m_rd.SetClipBounds(viewXOB_Orig);
                            }
                        }
                        else
                        {
                            //draw the actual line with current style
                            float iPosXNow = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                            // Highlight mode None: the line is drawn with the cursor's own style.
                            PolyLineMetric polyLineMetricHighLight = this.m_rd.SetPolyLine(new PointFloat[] {
                                                                                                                                                                            new PointFloat(( float ) ( iPosXNow ), ( float ) ( cursor.m_rectVerticalLine.Top ) ),
                                                                                                                                                                            new PointFloat(( float ) ( iPosXNow ), ( float ) ( cursor.m_rectVerticalLine.Bottom ) ) },
                                                                                                                                                                            true,
                                                                                                                                                                            cursor.m_lineStyle,
                                                                                                                                                                            false,
                                                                                                                                                                            false);
                            this.m_rd.DrawPolyLine(polyLineMetricHighLight);

                            //draw the track point shape, maybe more than one point if series were overlapping in visuals
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)//always draw point at cursor, even if no series are being referenced
                            {
                                // Same point drawing sequence as in the highlight branch, with the
                                // style's colours unchanged.
                                RectangleF viewXOB_Orig = m_rd.GetClipBounds();
                                m_rd.SetClipBounds((RectangleF)this.m_viewXY.m_rectGraphArea);
                                bool temp1 = m_rd.IsSurfaceAntialiasingEnabled;
                                if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.SetSurfaceAntialiasing(cursor.m_pointStyle.m_bAntialiasing);
                                }

                                foreach (PointInt pointPos in aPointPositions)
                                {
                                    m_rd.DrawPointShapeBehindCursor(cursor.m_pointStyle, pointPos.X, pointPos.Y);
                                }

                                if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.SetSurfaceAntialiasing(temp1);
                                }
                                m_rd.SetClipBounds(viewXOB_Orig);
                            }
                        }
                    }
                    else
                    {
                        //draw line as normal
                        float iPosXNow = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                        // Not under the mouse and not dragged: the plain line and points.
                        PolyLineMetric polyLineMetricHighLight = this.m_rd.SetPolyLine(new PointFloat[] {
                                                                                                                                                                new PointFloat(( float ) ( iPosXNow ), ( float ) ( cursor.m_rectVerticalLine.Top ) ),
                                                                                                                                                                new PointFloat(( float ) ( iPosXNow ), ( float ) ( cursor.m_rectVerticalLine.Bottom ) ) },
                                                                                                                                                                true,
                                                                                                                                                                cursor.m_lineStyle,
                                                                                                                                                                false,
                                                                                                                                                                false);

                        this.m_rd.DrawPolyLine(polyLineMetricHighLight);

                        //draw the track point shape, maybe more than one point if series were overlapping in visuals
                        if (cursor.m_enumStyle == CursorStyle.PointTracking)//always draw point at cursor, even if no series are being referenced
                        {
                            // Same clip and antialiasing handling as in the other point drawing
                            // blocks.
                            RectangleF viewXOB_Orig = m_rd.GetClipBounds();
                            m_rd.SetClipBounds((RectangleF)this.m_viewXY.m_rectGraphArea);
                            bool temp1 = m_rd.IsSurfaceAntialiasingEnabled;
                            if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                            {
                                m_rd.SetSurfaceAntialiasing(cursor.m_pointStyle.m_bAntialiasing);
                            }

                            foreach (PointInt pointPos in aPointPositions)
                            {
                                m_rd.DrawPointShapeBehindCursor(cursor.m_pointStyle, pointPos.X, pointPos.Y);
                            }

                            if (temp1 != cursor.m_pointStyle.m_bAntialiasing)
                            {
                                m_rd.SetSurfaceAntialiasing(temp1);
                            }
                            m_rd.SetClipBounds(viewXOB_Orig);
                        }
                    }
                }

                /*recalculate point track rectangles for mouse movement*/
                cursor.m_listTrackPointRectangles.Clear();
                // Hit rectangles are rebuilt from this pass's points; an invisible cursor, or one
                // on another axis, reaches here with no points and ends with an empty list.
                float fPointBorder = cursor.m_pointStyle.m_fBorderWidth;//<0 if no border
                //point width or height or both are zero-> no points
                foreach (PointInt point in aPointPositions)//iterate through all points found
                {
                    RectangleF rectPointBound;
                    // Flag shapes are offset: the box moves right by half the width plus 0.5 and
                    // up by half the height. Example: a 10 x 10 point with border 1 at (50, 60)
                    // gives a normal box (44, 54, 12, 12) and a flag box (49.5, 49, 12, 12).
                    if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                    {
                        float fAddY = -(cursor.m_pointStyle.m_fHeight / 2.0f);
                        float fAddX = cursor.m_pointStyle.m_fWidth / 2.0f + 0.5f;
                        rectPointBound = new RectangleF(point.X - cursor.m_pointStyle.m_fWidth / 2 - fPointBorder + fAddX, point.Y - cursor.m_pointStyle.m_fHeight / 2 - fPointBorder + fAddY, cursor.m_pointStyle.m_fWidth + 2 * fPointBorder, cursor.m_pointStyle.m_fHeight + 2 * fPointBorder);
                    }
                    else
                    {
                        // Box centred on the point and widened by the border width on every side.
                        rectPointBound = new RectangleF(point.X - cursor.m_pointStyle.m_fWidth / 2 - fPointBorder, point.Y - cursor.m_pointStyle.m_fHeight / 2 - fPointBorder, cursor.m_pointStyle.m_fWidth + 2 * fPointBorder, cursor.m_pointStyle.m_fHeight + 2 * fPointBorder);
                    }
                    cursor.m_listTrackPointRectangles.Add(rectPointBound);
                }
            }
        }

        /// <summary>
        /// Calculates Y coord for point line series with auto snapping feature
        /// </summary>
        /// <param name="lineSeries"></param>
        /// <param name="iPosX"></param>
        /// <param name="lineSeriesCoordinateSolveResult"></param>
        /// <param name="bNoSnapSingleResult"></param>
        /// <returns></returns>
        private int CalcCursorAxisYCoordSingleSeries(PointLineSeriesBase lineSeries, ref float iPosX, LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool bNoSnapSingleResult)
        {
            // Y is interpolated along the segment around the cursor only when bNoSnapSingleResult
            // is set; otherwise the middle of the solved range is returned. iPosX is passed by
            // ref: the fallback paths move it to NearestX, so the caller draws the point where its
            // Y was taken.
            AxisX axisX = lineSeries.m_axisX;
            AxisY axisY = lineSeries.m_axisY;

            int iPosY = 0;

            if (bNoSnapSingleResult == true)
            {
                // Both start as NearestX and are overwritten with the segment's end coordinates
                // when interpolating.
                float fNearestPointX = lineSeriesCoordinateSolveResult.NearestX;
                float fMaxValue = lineSeriesCoordinateSolveResult.NearestX;

                // Exact float equality; only a cursor already on the nearest point's coordinate
                // returns here.
                if (iPosX == lineSeriesCoordinateSolveResult.NearestX)
                {
                    //value snapped exactly to point, return target value without doing anything
                    iPosX = lineSeriesCoordinateSolveResult.NearestX;
                    iPosY = MathRoutines.RoundToInt((lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2);
                    return iPosY;
                }

                //the value is off? now calculate the y coord countered for starting from closer to target X screen position
                //check if series are exactly next to cursor min/max value so no fix calced..
                bool bIncreasing = (lineSeriesCoordinateSolveResult.NearestX < iPosX && axisX.m_bReversed == true) || (iPosX < lineSeriesCoordinateSolveResult.NearestX && axisX.m_bReversed == false);
                // bIncreasing holds when the cursor lies before NearestX in value order (left of
                // it on a normal axis, right of it on a reversed one); the segment then runs from
                // MinIndex - 1 to MinIndex, otherwise from MinIndex to MinIndex + 1.
                if (bIncreasing)
                {
                    int iStart = lineSeriesCoordinateSolveResult.MinIndex - 1;
                    // No earlier point: falls back to NearestX and the middle of the solved range.
                    if (iStart < 0)
                    {
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        iPosY = MathRoutines.RoundToInt((lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2);
                        return iPosY;
                    }
                    else if (iStart < lineSeries.PointCount - 1)
                    {
                        // Linear interpolation in screen space; fCoordTop and fCoordBottom hold
                        // the Y of the first and second point, not a top and a bottom. Example:
                        // points at (100, 200) and (120, 180) with cursor X 110 give 200 + (10 /
                        // 20) * (-20) = 190. The result is truncated, while the fallbacks round.
                        PointDouble2D point1 = this.CalcCursorAxisPointSingleSeries(lineSeries, iStart);
                        PointDouble2D point2 = this.CalcCursorAxisPointSingleSeries(lineSeries, iStart + 1);

                        fNearestPointX = axisX.ValueToCoord(point1.X);
                        fMaxValue = axisX.ValueToCoord(point2.X);

                        float fCoordTop = axisY.ValueToCoord(point1.Y);
                        float fCoordBottom = axisY.ValueToCoord(point2.Y);

                        float fCoordDist = fMaxValue - fNearestPointX;
                        float fMaxCoordDist = fCoordBottom - fCoordTop;
                        iPosY = (int)(fCoordTop + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist));
                    }
                    else
                    {
                        // A segment start at or past the last index: same fallback as for a
                        // missing earlier point.
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        iPosY = MathRoutines.RoundToInt((lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2);
                    }
                }
                else
                {
                    int iStart = lineSeriesCoordinateSolveResult.MinIndex;
                    // When iStart is the last index there is no following point, so the nearest
                    // point's coordinates are used, as in the matching fallback in the other
                    // branch.
                    if (iStart < lineSeries.PointCount - 1)
                    {
                        // Same interpolation toward the following point; iPosX is left unchanged,
                        // so the caller keeps the cursor's X.
                        PointDouble2D point1 = this.CalcCursorAxisPointSingleSeries(lineSeries, iStart);
                        PointDouble2D point2 = this.CalcCursorAxisPointSingleSeries(lineSeries, iStart + 1);

                        fNearestPointX = axisX.ValueToCoord(point1.X);
                        fMaxValue = axisX.ValueToCoord(point2.X);

                        float fCoordTop = axisY.ValueToCoord(point1.Y);
                        float fCoordBottom = axisY.ValueToCoord(point2.Y);

                        float fCoordDist = fMaxValue - fNearestPointX;
                        float fMaxCoordDist = fCoordBottom - fCoordTop;
                        iPosY = (int)(fCoordTop + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist));
                    }
                    else
                    {
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        iPosY = MathRoutines.RoundToInt((lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2);
                    }
                }
            }
            else
            {
                //just use middle of series' coordinates
                iPosY = MathRoutines.RoundToInt((lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2);
            }

            return iPosY;
        }

        /// <summary>
        /// Get a single plot in "X,Y" format from series required
        /// </summary>
        /// <param name="lineSeries"></param>
        /// <param name="iIndex"></param>
        private PointDouble2D CalcCursorAxisPointSingleSeries(PointLineSeriesBase lineSeries, int iIndex)
        {
            // Reads the point at iIndex in data values according to the series type. The index is
            // not checked here; the calls in CalcCursorAxisYCoordSingleSeries pass only indices
            // below PointCount.
            if (lineSeries is FreeformPointLineSeries)
            {
                FreeformPointLineSeries s = lineSeries as FreeformPointLineSeries;
                return new PointDouble2D(s.m_aPoints[iIndex].X, s.m_aPoints[iIndex].Y);
            }
            else if (lineSeries is HighLowSeriesBase)
            {
                // A high/low series has no single Y, so both coordinates are NaN, as for any
                // unhandled type.
                return new PointDouble2D(double.NaN, double.NaN);
            }
            else if (lineSeries is PointLineSeries)
            {
                PointLineSeries s = lineSeries as PointLineSeries;
                return new PointDouble2D(s.m_aPoints[iIndex].X, s.m_aPoints[iIndex].Y);
            }
            else if (lineSeries is SampleDataSeries)
            {
                SampleDataSeries s = lineSeries as SampleDataSeries;
                PointDouble2D result = new PointDouble2D();
                // X of a sampled series is derived from the first time stamp and the sampling
                // frequency. Example: time stamp 2.0 at 100 Hz and index 50 give X = 2.5.
                result.X = s.m_dFirstSampleTimeStamp + iIndex / s.m_dSamplingFrequency;
                // Y is read from the double or the single array, according to the sample format.
                if (s.m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    result.Y = s.m_aSamplesDouble[iIndex];
                }
                else
                {
                    result.Y = s.m_aSamplesSingle[iIndex];
                }
                return result;
            }
            else
            {
                return new PointDouble2D(double.NaN, double.NaN);
            }
        }

        /// <summary>
        /// Calculates Y coords for high/low series with auto snapping feature
        /// </summary>
        /// <param name="highLowSeries"></param>
        /// <param name="iPosX"></param>
        /// <param name="lineSeriesCoordinateSolveResult"></param>
        /// <param name="bNoSnapSingleResult"></param>
        /// <param name="low"></param>
        /// <param name="high"></param>
        private void CalcCursorAxisYCoordHighLowSeries(HighLowSeriesBase highLowSeries, ref float iPosX, LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool bNoSnapSingleResult, out float low, out float high)
        {
            // Mirrors the line series helper but yields two Y coordinates: when not interpolating,
            // low comes from CoordBottom and high from CoordTop. Unlike that helper, the
            // non-interpolating path also moves iPosX to NearestX.
            AxisX axisX = highLowSeries.m_axisX;
            AxisY axisY = highLowSeries.m_axisY;

            low = 0;
            high = 0;

            if (bNoSnapSingleResult == true)
            {
                float fNearestPointX = lineSeriesCoordinateSolveResult.NearestX;
                float fMaxValue = lineSeriesCoordinateSolveResult.NearestX;

                // The rules match the single-series version, but low and high are interpolated
                // separately so both ends of the bar follow the cursor. The out parameters are
                // assigned on every path, including the path where iStart is the last index, where
                // they fall back to the nearest point's coordinates.
                if (iPosX == lineSeriesCoordinateSolveResult.NearestX)
                {
                    //value snapped exactly to point, return target value without doing anything
                    low = lineSeriesCoordinateSolveResult.CoordBottom;
                    high = lineSeriesCoordinateSolveResult.CoordTop;
                    return;
                }

                //the value is off? now calculate the y coord countered for starting from closer to target X screen position
                //check if series are exactly next to cursor min/max value so no fix calced..
                bool bIncreasing = (lineSeriesCoordinateSolveResult.NearestX < iPosX && axisX.m_bReversed == true) || (iPosX < lineSeriesCoordinateSolveResult.NearestX && axisX.m_bReversed == false);
                // Segment choice follows the same rule: a cursor before NearestX in value order
                // uses MinIndex - 1 and MinIndex.
                if (bIncreasing)
                {
                    int iStart = lineSeriesCoordinateSolveResult.MinIndex - 1;
                    if (iStart < 0)
                    {
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        low = lineSeriesCoordinateSolveResult.CoordBottom;
                        high = lineSeriesCoordinateSolveResult.CoordTop;
                        return;
                    }
                    else if (iStart < highLowSeries.PointCount - 1)
                    {
                        double dX, dYLow, dYHigh;
                        // Each end point is read once, and its low and high are mapped separately
                        // through the series' Y axis.
                        this.CalcCursorAxisPointHighLowSeries(highLowSeries, iStart, out dX, out dYLow, out dYHigh);
                        fNearestPointX = axisX.ValueToCoord(dX);
                        float fCoordLow1 = axisY.ValueToCoord(dYLow);
                        float fCoordHigh1 = axisY.ValueToCoord(dYHigh);

                        this.CalcCursorAxisPointHighLowSeries(highLowSeries, iStart + 1, out dX, out dYLow, out dYHigh);
                        fMaxValue = axisX.ValueToCoord(dX);
                        float fCoordLow2 = axisY.ValueToCoord(dYLow);
                        float fCoordHigh2 = axisY.ValueToCoord(dYHigh);

                        float fCoordDist = fMaxValue - fNearestPointX;
                        float fMaxCoordDist = fCoordLow2 - fCoordLow1;
                        // Low and high share one X fraction. Example: X from 100 to 120 with
                        // cursor 105 (fraction 0.25), low from 300 to 340 gives 310, and high from
                        // 200 to 160 gives 190.
                        low = fCoordLow1 + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist);

                        fMaxCoordDist = fCoordHigh2 - fCoordHigh1;
                        high = fCoordHigh1 + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist);
                        return;
                    }
                    else
                    {
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        low = lineSeriesCoordinateSolveResult.CoordBottom;
                        high = lineSeriesCoordinateSolveResult.CoordTop;
                        return;
                    }
                }
                else
                {
                    // Following segment, MinIndex to MinIndex + 1; when MinIndex is the last index
                    // the solved coordinates are used.
                    int iStart = lineSeriesCoordinateSolveResult.MinIndex;
                    if (iStart < highLowSeries.PointCount - 1)
                    {
                        double dX, dYLow, dYHigh;
                        this.CalcCursorAxisPointHighLowSeries(highLowSeries, iStart, out dX, out dYLow, out dYHigh);
                        fNearestPointX = axisX.ValueToCoord(dX);
                        float fCoordLow1 = axisY.ValueToCoord(dYLow);
                        float fCoordHigh1 = axisY.ValueToCoord(dYHigh);

                        this.CalcCursorAxisPointHighLowSeries(highLowSeries, iStart + 1, out dX, out dYLow, out dYHigh);
                        fMaxValue = axisX.ValueToCoord(dX);
                        float fCoordLow2 = axisY.ValueToCoord(dYLow);
                        float fCoordHigh2 = axisY.ValueToCoord(dYHigh);

                        float fCoordDist = fMaxValue - fNearestPointX;
                        float fMaxCoordDist = fCoordLow2 - fCoordLow1;
                        low = fCoordLow1 + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist);

                        fMaxCoordDist = fCoordHigh2 - fCoordHigh1;
                        high = fCoordHigh1 + ((iPosX - fNearestPointX) / fCoordDist * fMaxCoordDist);
                        return;
                    }
                    else
                    {
                        iPosX = lineSeriesCoordinateSolveResult.NearestX;
                        low = lineSeriesCoordinateSolveResult.CoordBottom;
                        high = lineSeriesCoordinateSolveResult.CoordTop;
                        return;
                    }
                }
            }
            else
            {
                //just use series' coordinates at the nearest point
                iPosX = lineSeriesCoordinateSolveResult.NearestX;
                low = lineSeriesCoordinateSolveResult.CoordBottom;
                high = lineSeriesCoordinateSolveResult.CoordTop;
            }
        }

        /// <summary>
        /// Reads X, low and high of one high/low point in data values; iIndex is bounded by the
        /// callers' PointCount checks, not here.
        /// </summary>
        private void CalcCursorAxisPointHighLowSeries(HighLowSeriesBase highLowSeries, int iIndex, out double x, out double yLow, out double yHigh)
        {
            x = highLowSeries.m_aPoints[iIndex].X;
            yLow = highLowSeries.m_aPoints[iIndex].YLow;
            yHigh = highLowSeries.m_aPoints[iIndex].YHigh;
        }
        #endregion

        #endregion
    }
}
