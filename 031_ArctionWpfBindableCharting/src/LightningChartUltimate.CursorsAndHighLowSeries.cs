/*
 * Works out where a chart cursor meets line-type and high-low series, draws the results, and
 * orders series for hit testing. SolvePointLineCursorTracking starts from a
 * LineSeriesCoordinateSolveResult that has already been solved. It can snap that result to the
 * nearest data point, then gets a Y pixel from SolveLineCursorCoordY. That method reads neighbours
 * through GetPointValue and InterpolateCoordinates. The tracking method then either draws a
 * horizontal hair cross rectangle or appends a track point. SolveHighLowCursorCoords uses the same
 * neighbour logic for a low/high pair, reading data through GetHighLowValues. The remaining
 * methods collect the visible series bound to one X axis and pass them to the drawing routines,
 * fill the limit bands of a high-low series, test pointer bounds, and build the hit-test list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
        /// <summary>
        /// Function to calculate point line cursor tracking hair cross and track point coordinates.
        /// </summary>
        /// <param name="axisX">AxisX</param>
        /// <param name="axisMin">AxisX minimum</param>
        /// <param name="axisMax">AxisX maximum</param>
        /// <param name="cursor">Cursor</param>
        /// <param name="trackPoints">List that will be used to draw track points if track style is PointTracking</param>
        /// <param name="hasNearestValue">true - if nearest value exists</param>
        /// <param name="nearestValue">Nearest X value</param>
        /// <param name="mouseXValue">Mouse x coordinate value</param>
        /// <param name="nearestDistance">Distance of the nearest value from the mouse x value, if hasNearestValue is true</param>
        /// <param name="lineSeries">Line series</param>
        /// <param name="coordX">X coordinate of the cursor</param>
        /// <param name="solveResult">Solving result of point line series coordinates.</param>
        /// <param name="drawDirectly">true, hair cross is drawn directly to view, false, it is passed to the overlay.</param>
        private void SolvePointLineCursorTracking(Arction.Wpf.BindableCharting.Axes.AxisX axisX, double axisMin, double axisMax, Arction.Wpf.BindableCharting.Views.ViewXY.LineSeriesCursor cursor, List<PointInt> trackPoints, ref bool hasNearestValue, ref double nearestValue, double mouseXValue, ref double nearestDistance, Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase lineSeries, ref float coordX, ref LineSeriesCoordinateSolveResult solveResult, bool drawDirectly = true) {
            // Any status other than Success returns at once, leaving every ref output and
            // trackPoints as the caller passed them, so a caller that accumulates over several
            // series keeps its earlier values.
            if (solveResult.SolveStatus != LineSeriesCoordinateSolveStatus.Success) {
                return;
            }
            if (cursor.m_bSnapToPoints) {
                if (lineSeries is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeries) {
                    Arction.Wpf.BindableCharting.SeriesXY.PointLineSeries pointLineSeries = lineSeries as Arction.Wpf.BindableCharting.SeriesXY.PointLineSeries;
                    // originalIndex keeps the solver's index so the check further down can tell
                    // whether snapping moved to a different point.
                    int originalIndex = solveResult.MinIndex; int nearestIndex = originalIndex;
                    // An m_pointsType of 0 reads m_points; any other value reads
                    // m_pointsWithErrors. Every access below makes the same choice.
                    double nearestDiff = pointLineSeries.m_pointsType == 0 ? Math.Abs(pointLineSeries.m_points[originalIndex].X - cursor.m_dXValue) : Math.Abs(pointLineSeries.m_pointsWithErrors[originalIndex].X - cursor.m_dXValue);
                    // An exact hit (distance 0) skips the scan.
                    if (0 < nearestDiff) {
                        // The scan only walks right from MinIndex and stops at the first point
                        // that is not strictly closer, so it relies on X values rising. Example: X
                        // = 1,2,3,4, cursor X 3.2, MinIndex 0 gives distances 2.2, 1.2, 0.2, then
                        // 0.8 stops the scan, so nearestIndex is 2.
                        for (int index = solveResult.MinIndex + 1; index < pointLineSeries.DJB; index++) {
                            double diff = pointLineSeries.m_pointsType == 0 ? Math.Abs(pointLineSeries.m_points[index].X - cursor.m_dXValue) : Math.Abs(pointLineSeries.m_pointsWithErrors[index].X - cursor.m_dXValue);
                            if (!(diff < nearestDiff)) break;
                            nearestDiff = diff;
                            nearestIndex = index;
                            // A zero distance cannot be beaten, so the scan ends here.
                            if (diff == 0) break;
                        }
                    }
                    // The snapped point's single Y coordinate replaces both top and bottom,
                    // collapsing any Y range to that point.
                    float coordTop = solveResult.CoordTop;
                    float coordBottom = solveResult.CoordBottom;
                    solveResult.MinIndex = nearestIndex;
                    if (pointLineSeries.m_pointsType == 0) {
                        coordTop = coordBottom = pointLineSeries.NB.FRC(pointLineSeries.m_points[nearestIndex].Y);
                        solveResult.NearestX = (int)pointLineSeries.MB.FRC(pointLineSeries.m_points[nearestIndex].X, false);
                    } else {
                        coordTop = coordBottom = pointLineSeries.NB.FRC(pointLineSeries.m_pointsWithErrors[nearestIndex].Y);
                        solveResult.NearestX = (int)pointLineSeries.MB.FRC(pointLineSeries.m_pointsWithErrors[nearestIndex].X, false);
                    }
                    // Top, bottom and PointCount are overwritten only when the index moved. If it
                    // did not move, the solver's original Y range is kept, but NearestX and
                    // MinIndex have already been set either way.
                    if (originalIndex != solveResult.MinIndex) {
                        solveResult.CoordTop = coordTop;
                        solveResult.CoordBottom = coordBottom;
                        solveResult.PointCount = 1;
                    }
                    // The ref nearest values are shared across series. The first series that
                    // arrives sets them, and later ones replace them only on a strictly smaller
                    // distance, so ties keep the earlier series.
                    double pointX = pointLineSeries.m_pointsType == 0 ? pointLineSeries.m_points[solveResult.MinIndex].X : pointLineSeries.m_pointsWithErrors[solveResult.MinIndex].X;
                    double distance = Math.Abs(mouseXValue - pointX);
                    if (!hasNearestValue || distance < nearestDistance) {
                        hasNearestValue = true;
                        nearestValue = pointX;
                        nearestDistance = distance;
                    }
                } else if (lineSeries is Arction.Wpf.BindableCharting.SeriesXY.SampleDataSeries) {
                    Arction.Wpf.BindableCharting.SeriesXY.SampleDataSeries sampleSeries = lineSeries as Arction.Wpf.BindableCharting.SeriesXY.SampleDataSeries;
                    // Converts the cursor X to a sample index, rounding half up by adding 0.5
                    // before truncation. Example: first time stamp 0 and frequency 100. X 0.034
                    // gives 3.4 + 0.5, which is 3. X 0.036 gives 4.1, which is 4. Because the cast
                    // truncates toward zero, a value slightly before the first sample, such as
                    // -0.8 + 0.5, also becomes 0.
                    int sampleIndex = (int)((cursor.m_dXValue - sampleSeries.m_dFirstSampleTimeStamp) * sampleSeries.m_dSamplingFrequency + 0.5);
                    // Indexes outside [0, DJB) are ignored, as is an index equal to the solver's
                    // own. In both cases the solve result stays unchanged.
                    if (solveResult.MinIndex != sampleIndex && 0 <= sampleIndex && sampleIndex < sampleSeries.DJB) {
                        // The snapped X pixel is recomputed from the sample's exact time stamp and
                        // rounded, rather than taken from the cursor position.
                        solveResult.NearestX = (float)(Math.Round(axisX.FRC(sampleIndex / sampleSeries.m_dSamplingFrequency + sampleSeries.m_dFirstSampleTimeStamp, axisMin, axisMax)));
                        solveResult.MinIndex = sampleIndex;
                        if (sampleSeries.m_enumSampleFormat == SampleFormat.DoubleFloat) {
                            solveResult.CoordTop = solveResult.CoordBottom = sampleSeries.NB.ValueToCoord(sampleSeries.SamplesDouble[sampleIndex], false);
                        } else {
                            solveResult.CoordTop = solveResult.CoordBottom = sampleSeries.NB.ValueToCoord(sampleSeries.SamplesSingle[sampleIndex], false);
                        }
                        solveResult.PointCount = 1;
                    }
                }
                // In this branch coordX is moved onto the snapped point and interpolate stays
                // false. SolveLineCursorCoordY then returns the rounded middle of CoordTop and
                // CoordBottom.
                bool interpolate = false;
                if (cursor.m_bSnapToPoints) {
                    coordX = solveResult.NearestX;
                } else if (solveResult.PointCount == 1) {
                    interpolate = true;
                }
                Axes.AxisY axisY = lineSeries.NB;
                int trackCoordY = SolveLineCursorCoordY(lineSeries, ref coordX, solveResult, interpolate, axisMin, axisMax);
                // The default hair cross is a 1-pixel-tall horizontal rectangle centred on the
                // middle of the solver's Y range.
                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking) {
                    float height = 1;
                    float top = (solveResult.CoordTop + solveResult.CoordBottom) / 2;
                    if (interpolate) {
                        top = trackCoordY;
                    }
                    // Range indication spans from CoordTop down to CoordBottom, with a height of
                    // at least 1. Example: top 120 and bottom 150 give height 30 at 120, while top
                    // equal to bottom gives height 1.
                    if (cursor.m_bIndicateTrackYRange) {
                        height = solveResult.CoordBottom - solveResult.CoordTop;
                        if (interpolate) {
                            top = trackCoordY;
                        } else {
                            top = solveResult.CoordTop;
                        }
                        if (height < 1) {
                            height = 1;
                        }
                    } else if (cursor.m_bThinHairCross) {
                        height = 1;
                    } else {
                        height = cursor.m_lineStyle.m_fWidth;
                        if (interpolate) {
                            top = trackCoordY - height / 2;
                        } else {
                            top = solveResult.CoordTop - height / 2;
                        }
                    }
                    // Horizontally the rectangle starts at the left margin and is KS minus both
                    // margins wide.
                    RectangleF rect = new RectangleF(m_viewXY.m_iMarginLeft, top, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, height);
                    Color color;
                    // Colour mixing blends the cursor line colour with the series line colour
                    // through CalculateGradient, using the argument 40.
                    if (cursor.m_bHairCrossColorMixing) {
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, lineSeries.m_lineStyle.m_color, 40);
                    } else {
                        color = cursor.m_lineStyle.m_color;
                    }
                    // When drawDirectly is true the rectangle is drawn on m_rd now. Otherwise the
                    // rectangle and colour are handed to QAB.ZB instead.
                    if (drawDirectly) {
                        m_rd.DrawRect(rect, color);
                    } else {
                        QAB.ZB(rect, color);
                    }

                } else if (cursor.m_enumStyle == CursorStyle.PointTracking) {
                    // The marker X is coordX truncated to int, not rounded.
                    trackPoints.Add(new PointInt((int)coordX, trackCoordY));
                }

            } else {
                // Without snapping, the Y value is always interpolated at coordX.
                // SolveLineCursorCoordY may still move coordX onto NearestX when the cursor is
                // within a pixel of it or has no neighbour on that side.
                int trackCoordY = SolveLineCursorCoordY(lineSeries, ref coordX, solveResult, true, axisMin, axisMax);
                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking) {
                    float height = 1;
                    float top = trackCoordY;
                    // Here the range rectangle starts at CoordTop, while the non-range styles
                    // centre on the interpolated Y.
                    if (cursor.m_bIndicateTrackYRange) {
                        height = solveResult.CoordBottom - solveResult.CoordTop;
                        top = solveResult.CoordTop;
                        if (height < 1) {
                            height = 1;
                        }
                    } else if (cursor.m_bThinHairCross) {
                        height = 1;
                    } else {
                        // Example: width 4 at interpolated Y 200 gives a rectangle from 198 to
                        // 202.
                        height = cursor.m_lineStyle.m_fWidth;
                        top = trackCoordY - height / 2;
                    }
                    RectangleF rect = new RectangleF(m_viewXY.m_iMarginLeft, top, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, height);
                    Color color;
                    if (cursor.m_bHairCrossColorMixing) {
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, lineSeries.m_lineStyle.m_color, 40);
                    } else {
                        color = cursor.m_lineStyle.m_color;
                    }
                    if (drawDirectly) {
                        m_rd.DrawRect(rect, color);
                    } else {

                        // Same hand-off as the snapping branch: QAB.ZB receives the rectangle when
                        // it is not drawn directly.
                        QAB.ZB(rect, color);

                    }
                } else if (cursor.m_enumStyle == CursorStyle.PointTracking) {
                    trackPoints.Add(new PointInt((int)coordX, trackCoordY));
                }

            }
        }

        /// <summary>
        /// Function to calculate high-low series band/area series cursor tracking coordinates.
        /// </summary>
        /// <param name="series">Series</param>
        /// <param name="coordX">X coordinate of the cursor</param>
        /// <param name="solveResult">Solving result</param>
        /// <param name="interpolate">true, if the coordinates are interpolated between neighbouring points</param>
        /// <param name="coordLow">Low value coordinate</param>
        /// <param name="coordHigh">High value coordinate</param>
        /// <param name="axisMin">Axis X scaling minimum</param>
        /// <param name="axisMax">Axis X scaling maximum</param>
        internal void SolveHighLowCursorCoords(SeriesXY.HighLowSeriesBase series, ref float coordX, LineSeriesCoordinateSolveResult solveResult, bool interpolate, ref float coordLow, ref float coordHigh, double axisMin, double axisMax) {
            // Fills coordLow and coordHigh for a high-low series at coordX. With interpolation it
            // blends the two data points on either side of coordX. Otherwise, or when no neighbour
            // exists, it moves coordX onto NearestX and uses the solver's bottom and top.
            Axes.AxisX axisX = series.MB;
            Axes.AxisY axisY = series.NB;
            int count = series.DJB;
            if (interpolate) {
                float x1 = solveResult.NearestX;
                float x2 = solveResult.NearestX;
                // An exact float match with NearestX uses the solver's values: CoordBottom becomes
                // low and CoordTop becomes high.
                if (coordX == solveResult.NearestX) {
                    coordLow = solveResult.CoordBottom;
                    coordHigh = solveResult.CoordTop;
                } else {
                    // The neighbour with the lower index lies on the cursor's side. That is left
                    // of NearestX on a normal axis and right of it on a reversed one. Example:
                    // NearestX 200, coordX 190, not reversed selects the previous point.
                    bool useLeftNeighbour = solveResult.NearestX < coordX && axisX.m_bReversed || coordX < solveResult.NearestX && !axisX.m_bReversed;
                    if (useLeftNeighbour) {
                        int prevIndex = solveResult.MinIndex - 1;
                        // With no previous point there is nothing to blend, so the cursor snaps to
                        // the nearest point.
                        if (prevIndex < 0) {
                            coordX = solveResult.NearestX;
                            coordLow = solveResult.CoordBottom;
                            coordHigh = solveResult.CoordTop;
                        } else {
                            double xValue, yLow, yHigh;
                            // prevIndex must be below count - 1 so that prevIndex + 1 is a valid
                            // point.
                            if (prevIndex < count - 1) {
                                GetHighLowValues(series, prevIndex, out xValue, out yLow, out yHigh);
                                // Series that are continuous over scale breaks convert X without
                                // segment limits. Other series use axisMin and axisMax for the
                                // current segment.
                                if (series.m_bContinuousOverScaleBreak) {
                                    x1 = axisX.FRC(xValue, false);
                                } else {
                                    x1 = axisX.FRC(xValue, axisMin, axisMax);
                                }
                                float low1 = axisY.FRC(yLow);
                                float high1 = axisY.FRC(yHigh);
                                GetHighLowValues(series, prevIndex + 1, out xValue, out yLow, out yHigh);
                                if (series.m_bContinuousOverScaleBreak) {
                                    x2 = axisX.FRC(xValue, false);
                                } else {
                                    x2 = axisX.FRC(xValue, axisMin, axisMax);
                                }
                                float low2 = axisY.FRC(yLow);
                                float high2 = axisY.FRC(yHigh);
                                float dx = x2 - x1;
                                float dy = low2 - low1;
                                // Straight-line blend between the two points. Example: x1 100, x2
                                // 200, low1 300, low2 250, coordX 140 gives 300 + 0.4 × (-50),
                                // which is 280. The high value is found the same way.
                                coordLow = low1 + (coordX - x1) / dx * dy;
                                dy = high2 - high1;
                                coordHigh = high1 + (coordX - x1) / dx * dy;

                            } else {
                                coordX = solveResult.NearestX;
                                coordLow = solveResult.CoordBottom;
                                coordHigh = solveResult.CoordTop;
                            }
                        }
                    } else {
                        // The right-hand neighbour pair is MinIndex and MinIndex + 1. A MinIndex
                        // at the last point leaves coordLow and coordHigh as passed in.
                        int index = solveResult.MinIndex;
                        if (index < count - 1) {
                            double xValue, yLow, yHigh;
                            GetHighLowValues(series, index, out xValue, out yLow, out yHigh);
                            if (series.m_bContinuousOverScaleBreak) {
                                x1 = axisX.FRC(xValue, false);
                            } else {
                                x1 = axisX.FRC(xValue, axisMin, axisMax);
                            }
                            float low1 = axisY.FRC(yLow);
                            float high1 = axisY.FRC(yHigh);
                            GetHighLowValues(series, index + 1, out xValue, out yLow, out yHigh);
                            if (series.m_bContinuousOverScaleBreak) {
                                x2 = axisX.FRC(xValue, false);
                            } else {
                                x2 = axisX.FRC(xValue, axisMin, axisMax);
                            }
                            float low2 = axisY.FRC(yLow);
                            float high2 = axisY.FRC(yHigh);
                            float dx = x2 - x1;
                            float dy = low2 - low1;
                            coordLow = low1 + (coordX - x1) / dx * dy;
                            dy = high2 - high1;
                            coordHigh = high1 + (coordX - x1) / dx * dy;

                        }
                    }
                }
            } else {
                // Without interpolation the cursor snaps to the nearest point's X, with its bottom
                // and top coordinates.
                coordX = solveResult.NearestX;
                coordLow = solveResult.CoordBottom;
                coordHigh = solveResult.CoordTop;
            }
        }

        /// <summary>
        /// Reads the raw X, low and high values of one point. The index must be valid, and the
        /// callers check it against the count before calling.
        /// </summary>
        private void GetHighLowValues(SeriesXY.HighLowSeriesBase series, int index, out double x, out double yLow, out double yHigh) {
            x = series.m_points[index].X;
            yLow = series.m_points[index].YLow;
            yHigh = series.m_points[index].YHigh;
        }

        /// <summary>
        /// Function to calculate point line cursor tracking Y coordinate.
        /// </summary>
        /// <param name="lineSeries">Point line series</param>
        /// <param name="coordX">X coordinate of the cursor</param>
        /// <param name="solveResult">Solving result of point line series coordinates</param>
        /// <param name="interpolate">true, if the coordinate is interpolated between neighbouring points</param>
        /// <param name="axisMin">Axis X scaling minimum</param>
        /// <param name="axisMax">Axis X scaling maximum</param>
        /// <returns>Tracking Y coordinate.</returns>
        internal int SolveLineCursorCoordY(SeriesXY.PointLineSeriesBase lineSeries, ref float coordX, LineSeriesCoordinateSolveResult solveResult, bool interpolate, double axisMin, double axisMax) {
            // Returns the Y pixel of a line-type series at coordX. It may rewrite coordX to
            // NearestX when it falls back to a data point instead of interpolating.
            Axes.AxisX axisX = lineSeries.MB;
            Axes.AxisY axisY = lineSeries.NB;
            int count = lineSeries.DJB;
            int coordY = 0;
            if (interpolate) {
                float x1 = solveResult.NearestX;
                float x2 = solveResult.NearestX;
                float deltaX, deltaY, y1, y2;
                SeriesXY.PointDouble2D point1, point2;
                // Example: coordX 201.4 rounds to 201, which is within 1 of NearestX 200, so the
                // cursor snaps. coordX 202.6 rounds to 203, which is outside the tolerance, so it
                // interpolates.
                int tolerance = 1;
                if (MathRoutines.RoundToInt(coordX) - tolerance <= solveResult.NearestX && MathRoutines.RoundToInt(coordX) + tolerance >= solveResult.NearestX) {
                    coordX = solveResult.NearestX;
                    coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2);
                } else {
                    bool useLeftNeighbour = solveResult.NearestX < coordX && axisX.m_bReversed || coordX < solveResult.NearestX && !axisX.m_bReversed;
                    if (useLeftNeighbour) {
                        int prevIndex = solveResult.MinIndex - 1;
                        // Freeform series pair MinIndex - 1 with MinIndex and have no upper bound
                        // check. Other series pair prevIndex with prevIndex + 1 after checking it
                        // against count.
                        if (lineSeries is SeriesXY.FreeformPointLineSeries) {
                            if (prevIndex < 0) {
                                coordX = solveResult.NearestX;
                                coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2);
                            } else {
                                point1 = GetPointValue(lineSeries, solveResult.MinIndex - 1);
                                point2 = GetPointValue(lineSeries, solveResult.MinIndex);
                                InterpolateCoordinates(lineSeries, axisMin, axisMax, point1, point2, out deltaX, out deltaY, out x1, out x2, out y1, out y2);
                                // InterpolateCoordinates orders the pair by X, so deltaX is never
                                // negative here. In practice this test catches pairs less than one
                                // pixel apart.
                                if (-1.0f < deltaX && deltaX < 1.0f) {
                                    coordY = (int)((y1 + y2) / 2);
                                } else {
                                    // Interpolates from the left point. Example: x1 100, y1 50,
                                    // deltaX 40, deltaY 20, coordX 120 gives 50 + 0.5 × 20, which
                                    // is 60.
                                    coordY = (int)(y1 + (coordX - x1) / deltaX * deltaY);
                                    // When y1 lies outside the int range, the value is recomputed
                                    // from the right point, y2, going backwards along the same
                                    // slope.
                                    if (y1 < -2147483648.0f || 2147483647.0f < y1) {
                                        coordY = (int)(y2 - (x2 - coordX) / deltaX * deltaY);
                                    }
                                }
                            }

                        } else {
                            // With no previous point, the Y value is the MinIndex point itself,
                            // converted on the series' own Y axis.
                            if (prevIndex < 0) {
                                coordX = solveResult.NearestX;
                                SeriesXY.PointDouble2D point = GetPointValue(lineSeries, solveResult.MinIndex);
                                coordY = (int)(axisY.FRC(point.Y));
                            } else if (prevIndex < count - 1) {
                                point1 = GetPointValue(lineSeries, prevIndex);
                                point2 = GetPointValue(lineSeries, prevIndex + 1);
                                InterpolateCoordinates(lineSeries, axisMin, axisMax, point1, point2, out deltaX, out deltaY, out x1, out x2, out y1, out y2);
                                if (-1.0f < deltaX && deltaX < 1.0f) {
                                    coordY = (int)((y1 + y2) / 2);
                                } else {
                                    coordY = (int)(y1 + (coordX - x1) / deltaX * deltaY);
                                    if (y1 < -2147483648.0f || 2147483647.0f < y1) {
                                        coordY = (int)(y2 - (x2 - coordX) / deltaX * deltaY);
                                    }
                                }
                            } else {
                                // When prevIndex + 1 would run past the data, the cursor falls
                                // back to the last point of the solver's range.
                                coordX = solveResult.NearestX;
                                SeriesXY.PointDouble2D point = GetPointValue(lineSeries, solveResult.MinIndex + solveResult.PointCount - 1);
                                coordY = (int)(axisY.FRC(point.Y));
                            }
                        }
                    } else {
                        // To the right, interpolation starts at the last point of the solver's
                        // range. Example: MinIndex 10 with PointCount 3 pairs points 12 and 13.
                        int lastIndex = solveResult.MinIndex + solveResult.PointCount - 1;
                        if (lastIndex < count - 1) {
                            point1 = GetPointValue(lineSeries, lastIndex);
                            point2 = GetPointValue(lineSeries, lastIndex + 1);
                            InterpolateCoordinates(lineSeries, axisMin, axisMax, point1, point2, out deltaX, out deltaY, out x1, out x2, out y1, out y2);
                            // When deltaX is under a pixel, the slope would blow up, so the
                            // mean Y of the two neighbours is used instead.
                            if (-1.0f < deltaX && deltaX < 1.0f) {
                                coordY = (int)((y1 + y2) / 2);
                            } else {
                                coordY = (int)(y1 + (coordX - x1) / deltaX * deltaY);
                            }
                        } else {
                            // With no point after the range, the cursor snaps to the last point of
                            // the range.
                            coordX = solveResult.NearestX;
                            SeriesXY.PointDouble2D point = GetPointValue(lineSeries, solveResult.MinIndex + solveResult.PointCount - 1);
                            coordY = (int)(axisY.FRC(point.Y));
                        }
                    }
                }
            } else {
                // Without interpolation the result is the rounded midpoint of CoordTop and
                // CoordBottom.
                coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2);
            }
            return coordY;
        }

        /// <summary>
        /// Function to interpolate coordinates between two (x,y) values.
        /// </summary>
        /// <param name="lineSeries">Point line series</param>
        /// <param name="min">Axis X scaling minimum</param>
        /// <param name="max">Axis X scaling maximum</param>
        /// <param name="point1">Value 1</param>
        /// <param name="point2">Value 2</param>
        /// <param name="deltaX">Axis X interpolation dX</param>
        /// <param name="deltaY">Axis Y interpolation dY</param>
        /// <param name="coordX1">Value 1 coordinate X</param>
        /// <param name="coordX2">Value 2 coordinate X</param>
        /// <param name="coordY1">Value 1 coordinate Y</param>
        /// <param name="coordY2">Value 2 coordinate Y</param>
        private void InterpolateCoordinates(SeriesXY.PointLineSeriesBase lineSeries, double min, double max, SeriesXY.PointDouble2D point1, SeriesXY.PointDouble2D point2, out float deltaX, out float deltaY, out float coordX1, out float coordX2, out float coordY1, out float coordY2) {
            // Converts two data points to pixels and returns them ordered by X with their
            // differences. The X conversion follows the same scale-break rule as the cursor
            // methods.
            Axes.AxisX axisX = lineSeries.MB;
            Axes.AxisY axisY = lineSeries.NB;
            if (lineSeries.m_bContinuousOverScaleBreak) {
                coordX1 = axisX.FRC(point1.X, false);
                coordX2 = axisX.FRC(point2.X, false);
            } else {
                coordX1 = axisX.FRC(point1.X, min, max);
                coordX2 = axisX.FRC(point2.X, min, max);
            }
            coordY1 = axisY.FRC(point1.Y);
            coordY2 = axisY.FRC(point2.Y);
            // Swapping X and Y together keeps each pair matched and makes deltaX non-negative.
            // Example: X pixels 300 and 250 become 250 and 300, and their Y values swap with them.
            if (coordX2 < coordX1) {
                Arction.RenderingEngine.Tools.Swap<float>(ref coordX1, ref coordX2);
                Arction.RenderingEngine.Tools.Swap<float>(ref coordY1, ref coordY2);
            }
            deltaX = coordX2 - coordX1;
            deltaY = coordY2 - coordY1;
        }

        /// <summary>
        /// Builds an X/Y data value for one index of the supported series types. Sample data series
        /// compute X from the first time stamp plus index / frequency. Example: first 2.0,
        /// frequency 50, index 10 gives 2.2.
        /// </summary>
        private SeriesXY.PointDouble2D GetPointValue(SeriesXY.PointLineSeriesBase lineSeries, int index) {
            if (lineSeries is SeriesXY.FreeformPointLineSeries) {
                SeriesXY.FreeformPointLineSeries freeformSeries = lineSeries as SeriesXY.FreeformPointLineSeries;
                SeriesXY.PointDouble2D point = new SeriesXY.PointDouble2D();
                point.X = freeformSeries.m_aPoints[index].X;
                point.Y = freeformSeries.m_aPoints[index].Y;
                return point;
            } else if (lineSeries is SeriesXY.HighLowSeriesBase) {
            } else if (lineSeries is SeriesXY.PointLineSeries) {
                SeriesXY.PointLineSeries pointLineSeries = lineSeries as SeriesXY.PointLineSeries;
                SeriesXY.PointDouble2D point = new SeriesXY.PointDouble2D();
                point.X = pointLineSeries.m_points[index].X;
                point.Y = pointLineSeries.m_points[index].Y;
                return point;
            } else if (lineSeries is SeriesXY.SampleDataSeries) {
                SeriesXY.SampleDataSeries sampleSeries = lineSeries as SeriesXY.SampleDataSeries;
                SeriesXY.PointDouble2D point = new SeriesXY.PointDouble2D();
                point.X = sampleSeries.m_dFirstSampleTimeStamp + index / sampleSeries.m_dSamplingFrequency;
                if (sampleSeries.m_enumSampleFormat == SampleFormat.DoubleFloat) {
                    point.Y = sampleSeries.SamplesDouble[index];
                } else {
                    point.Y = sampleSeries.SamplesSingle[index];
                }
                return point;
            }
            // Types not handled above end here, including HighLowSeriesBase, which is tested
            // before PointLineSeries. They return NaN for both X and Y.
            return new SeriesXY.PointDouble2D(Double.NaN, Double.NaN);
        }

        /// <summary>
        /// Does nothing without a renderer or when pass is outside 0..1. It collects the visible
        /// high-low series, then the visible area series, that belong to axisX, and hands them to
        /// TID in one call.
        /// </summary>
        private void DrawHighLowAndAreaSeriesOfAxis(Arction.Wpf.BindableCharting.Axes.AxisX axisX, double axisMin, double axisMax, int pass, double position, int segment) {
            if (m_rd == null) {
                return;
            }
            if (pass < 0 || pass > 1) {
                return;
            }
            IList<SeriesXY.HighLowSeriesBase> seriesList = new List<SeriesXY.HighLowSeriesBase>();
            int highLowCount = m_viewXY.m_listHighLowSeries.Count;
            for (int i = 0; i < highLowCount; i++) {
                SeriesXY.HighLowSeries highLowSeries = m_viewXY.m_listHighLowSeries[i];
                if (highLowSeries.MB == axisX && highLowSeries.m_bVisible) {
                    seriesList.Add(highLowSeries);
                }
            }
            int areaCount = m_viewXY.m_listAreaSeries.Count;
            for (int i = 0; i < areaCount; i++) {
                SeriesXY.AreaSeries areaSeries = m_viewXY.m_listAreaSeries[i];
                if (areaSeries.MB == axisX && areaSeries.m_bVisible) {
                    seriesList.Add(areaSeries);
                }
            }
            if (0 < seriesList.Count) {
                TID(seriesList, segment, position, pass, axisMin, axisMax);
            }
        }

        /// <summary>
        /// Same guards as above. Here the high-low series list for axisX comes from the view and is
        /// passed to ZID with false.
        /// </summary>
        private void DrawHighLowSeriesOfAxis(Arction.Wpf.BindableCharting.Axes.AxisX axisX, double axisMin, double axisMax, int pass, double position, int segment) {
            if (m_rd == null) {
                return;
            }
            if (pass < 0 || pass > 1) {
                return;
            }
            IList<SeriesXY.HighLowSeriesBase> seriesList = m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            if (0 < seriesList.Count) {
                ZID(seriesList, pass, axisX, axisMin, axisMax, false, segment);
            }
        }

        /// <summary>
        /// SNB and RNB supply the low and high limit coordinates. All rectangles are built from the
        /// edges of m_viewXY.BDC.
        /// </summary>
        private void DrawHighLowSeriesLimitFill(SeriesXY.HighLowSeriesBase series, bool reverseFill) {
            float limitLowCoord = series.SNB;
            float limitHighCoord = series.RNB;
            int left = m_viewXY.BDC.Left;
            int top = m_viewXY.BDC.Top;
            int right = m_viewXY.BDC.Right;
            int bottom = m_viewXY.BDC.Bottom;
            Color highlightColor = series.m_colorSimpleHighlight;
            // When highlighted, Blink mode takes its colour from another field and increments a
            // counter. Other modes keep m_colorSimpleHighlight.
            bool highlighted = series.IsHighlighted();
            if (highlighted) {
                if (series.m_mouseHighlight == MouseOverHighlight.Blink) {
                    IS++;
                    highlightColor = VR;
                } else {
                    highlightColor = series.m_colorSimpleHighlight;
                }
            }
            series.HB = highlighted;
            // The limit band starts at the smaller coordinate. Example: low 300 and high 100 give
            // top 100 and height 200.
            float limitTop = (limitLowCoord < limitHighCoord ? limitLowCoord : limitHighCoord);
            float limitHeight = System.Math.Abs(limitLowCoord - limitHighCoord);
            if (series.m_bUseLimits) {
                RectangleF limitRect = new RectangleF(left, limitTop, right - left, limitHeight);
                // XOR picks m_fillReverse when exactly one of a reversed Y axis and reverseFill
                // holds. When both hold, they cancel out.
                if (series.NB.m_bReversed ^ reverseFill) {
                    JHD(limitRect, series.m_fillReverse, false, m_viewXY.CDC);
                } else {
                    JHD(limitRect, series.m_fill, false, m_viewXY.CDC);
                }
                // The temporary highlight Fill is disposed right after drawing.
                if (highlighted) {
                    Fill highlightFill = new Fill(null);
                    highlightFill.m_color = highlightColor;
                    highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                    highlightFill.m_enumGradientFillType = GradientFill.Solid;
                    JHD(m_viewXY.BDC, highlightFill, false, RectangleF.Empty);
                    highlightFill.Dispose();
                }
                // The exceed and deceed bands lie outside the limits. Example: non-reversed, top
                // 0, bottom 400, high 100, low 300 give exceed from 0 to 100 and deceed from 300
                // with height 101. A reversed axis swaps which limit each band starts from.
                if (series.NB.m_bReversed) {
                    m_rd.DrawRect(new RectangleF(left, limitHighCoord, right - left, bottom - limitHighCoord + 1), series.m_colorExceed);
                    m_rd.DrawRect(new RectangleF(left, top, right - left, limitLowCoord - top + 0.5f), series.m_colorDeceed);
                } else {
                    m_rd.DrawRect(new RectangleF(left, top, right - left, limitHighCoord - top), series.m_colorExceed);
                    m_rd.DrawRect(new RectangleF(left, limitLowCoord, right - left, bottom - limitLowCoord + 1), series.m_colorDeceed);
                }
            } else {
                // Without limits, the chosen fill covers the whole area between the edges.
                RectangleF graphRect = new RectangleF(left, top, right - left, bottom - top);
                if (series.NB.m_bReversed ^ reverseFill) {
                    JHD(graphRect, series.m_fillReverse, false, m_viewXY.CDC);
                } else {
                    JHD(graphRect, series.m_fill, false, m_viewXY.CDC);
                }
            }
            if (highlighted) {
                Fill fill = new Fill(null);
                fill.m_color = highlightColor;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
                JHD(m_viewXY.BDC, fill, false, m_viewXY.CDC);
                fill.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when x is in [0, KS] and y is in [0, JS], with both ends inclusive.
        /// </summary>
        public bool IsMouseOver(int x, int y) {
            if (x < 0 || x > KS) {
                return false;
            }
            if (y < 0 || y > JS) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the hit-test list. Every group is walked from its last item to its first. Items
        /// not marked as behind come first: polygons, bands, constant lines, line collections and
        /// stock sticks. The plain series types follow, and the items marked as behind are added at
        /// the end in the mirrored order.
        /// </summary>
        internal List<SeriesXY.SeriesBaseXY> GetSeriesInHitTestOrder() {
            List<SeriesXY.SeriesBaseXY> list = new List<SeriesXY.SeriesBaseXY>();
            int polygonCount = (m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0);
            for (int i = polygonCount - 1; i >= 0; i--) {
                if (!m_viewXY.m_listPolygonSeries[i].m_bBehind) {
                    list.Add(m_viewXY.m_listPolygonSeries[i]);
                }
            }
            int bandCount = (m_viewXY.m_listBands != null ? m_viewXY.m_listBands.Count : 0);
            for (int i = bandCount - 1; i >= 0; i--) {
                if (!m_viewXY.m_listBands[i].m_bIsBehind) {
                    list.Add(m_viewXY.m_listBands[i]);
                }
            }
            int constantLineCount = m_viewXY.m_listConstantLineSeries.Count;
            for (int i = constantLineCount - 1; i >= 0; i--) {
                if (!m_viewXY.m_listConstantLineSeries[i].m_bIsBehind) {
                    list.Add(m_viewXY.m_listConstantLineSeries[i]);
                }
            }
            int lineCollectionCount = (m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0);
            for (int i = lineCollectionCount - 1; i >= 0; i--) {
                if (!m_viewXY.m_listLineCollections[i].m_bBehind) {
                    list.Add(m_viewXY.m_listLineCollections[i]);
                }
            }
            int stockStickCount = m_viewXY.m_listStockStickSeries.Count;
            for (int i = stockStickCount - 1; i >= 0; i--) {
                if (!m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries) {
                    list.Add(m_viewXY.m_listStockStickSeries[i]);
                }
            }
            int freeformCount = (m_viewXY.m_listFreeformPointLineSeries != null ? m_viewXY.m_listFreeformPointLineSeries.Count : 0);
            for (int i = freeformCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listFreeformPointLineSeries[i]);
            }
            int pointLineCount = m_viewXY.m_listPointLineSeries.Count;
            for (int i = pointLineCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listPointLineSeries[i]);
            }
            int sampleDataCount = (m_viewXY.m_listSampleDataSeries != null ? m_viewXY.m_listSampleDataSeries.Count : 0);
            for (int i = sampleDataCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listSampleDataSeries[i]);
            }
            int areaCount = m_viewXY.m_listAreaSeries.Count;
            for (int i = areaCount - 1; 0 <= i; i--) {
                list.Add(m_viewXY.m_listAreaSeries[i]);
            }
            int highLowCount = m_viewXY.m_listHighLowSeries.Count;
            for (int i = highLowCount - 1; 0 <= i; i--) {
                list.Add(m_viewXY.m_listHighLowSeries[i]);
            }
            // The second stock stick pass reuses stockStickCount and adds only the sticks marked
            // as behind line series, placing them after the high-low series.
            for (int i = stockStickCount - 1; i >= 0; i--) {
                if (m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries) {
                    list.Add(m_viewXY.m_listStockStickSeries[i]);
                }
            }
            int intensityMeshCount = m_viewXY.m_listIntensityMeshSeries.Count;
            for (int i = intensityMeshCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listIntensityMeshSeries[i]);
            }
            int intensityGridCount = (m_viewXY.m_listIntensityGridSeries != null ? m_viewXY.m_listIntensityGridSeries.Count : 0);
            for (int i = intensityGridCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listIntensityGridSeries[i]);
            }
            int barCount = (m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0);
            for (int i = barCount - 1; i >= 0; i--) {
                list.Add(m_viewXY.m_listBarSeries[i]);
            }
            // The behind passes reuse the counts taken earlier. They run in the reverse of the
            // opening group order: line collections, then constant lines, bands and polygons.
            for (int i = lineCollectionCount - 1; i >= 0; i--) {
                if (m_viewXY.m_listLineCollections[i].m_bBehind) {
                    list.Add(m_viewXY.m_listLineCollections[i]);
                }
            }
            for (int i = constantLineCount - 1; i >= 0; i--) {
                if (m_viewXY.m_listConstantLineSeries[i].m_bIsBehind) {
                    list.Add(m_viewXY.m_listConstantLineSeries[i]);
                }
            }
            for (int i = bandCount - 1; i >= 0; i--) {
                if (m_viewXY.m_listBands[i].m_bIsBehind) {
                    list.Add(m_viewXY.m_listBands[i]);
                }
            }
            for (int i = polygonCount - 1; i >= 0; i--) {
                if (m_viewXY.m_listPolygonSeries[i].m_bBehind) {
                    list.Add(m_viewXY.m_listPolygonSeries[i]);
                }
            }
            return list;
        }
    }
}
