/*
 * Converts data values into the view's 3D world space and onto the screen, moves points through 3D
 * space in response to drags, reacts to change reports from the view's parts, and routes mouse
 * presses and releases. ItemPropertyChanged guards m_updateView against re-entry. m_updateView
 * invalidates axes, walls, models and series geometry, refreshes the chart, and raises
 * CameraViewChanged and DimensionsChanged through RaiseEvent so that edits made by handlers are
 * reported again. m_resetAxisScales and m_recalculateWalls reset m_moveStartPoint, which makes the
 * next MovePoint call rebuild its cached plane and start values. MouseClicked stops at the first
 * item whose mouse state leaves Idle, while MouseUp passes the release to every title, scroll bar,
 * legend box, annotation and picked 3D object. BeginMouseOperation saves the left-button action,
 * and the zoom-out branch of MouseUp reads that saved action and then clears it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.TypeConverters;
using SharpDX;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting.Views.View3D {
    /// <summary>
    ///     3D view class.
    /// </summary>
    public partial class View3D : View3DBase {
        /// <summary>
        /// Converts the specified list of 3D world coordinates to Screen coordinates.
        /// Both vertical and horizontal coordinates are relative to the view. 
        /// Note: Output can contain invalid coordinates with the value {-2147483648,2147483647} (int minimum and maximum)!
        /// </summary>
        /// <param name="coordsW">Array of world (data) coordinates to convert to Screen coordinates.</param>
        /// <returns>Array of (x,y) Screen coordinates relative to the top left corner of the chart. </returns>
        public PointInt[] Convert3DWorldCoordsToScreenCoords(CoordXYZ[] coordsW) {
            // A null input gives null, and an empty array gives an empty result without projecting
            // anything.
            if (coordsW == null) return null;

            var coordsS = new PointInt[coordsW.Length];
            // The viewport bounds are read once, so every point is projected against the same
            // rectangle even if the bounds change while the loop runs.
            RectangleF viewport = ViewportBounds;
            // Each iteration writes only its own slot of coordsS, so the parallel loop needs no
            // locking, and the output order matches the input order.
            Parallel.For(0, coordsW.Length, ParallelHelper.Options, index => {
                var projected = m_camera.ProjectToScreenCoord3(new Vector3((float)coordsW[index].X,
                    (float)coordsW[index].Y,
                    (float)coordsW[index].Z),
                    viewport.Width, viewport.Height, viewport.Left, viewport.Top);

                // The float-to-int casts truncate toward zero. For example, a projected X of 12.7
                // becomes 12 and -0.5 becomes 0.
                coordsS[index] = new PointInt((int)projected.X, (int)projected.Y);
            });

            return coordsS;
        }

        /// <summary>
        /// The object parameter lets this method match a callback that takes a single object
        /// argument, such as ParameterizedThreadStart.
        /// </summary>
        private void WaitAllEvents(object events) {
            // The argument is cast with as, and WaitAll blocks until every event in the array is
            // set.
            WaitHandle.WaitAll(events as ManualResetEvent[]);
        }

        /// <summary>
        /// Converts array of SurfacePoints to Texturemapper coordinates.
        /// </summary>
        internal float[,] ConvertSurfacePointsToTextureCoordinates(SurfacePoint[,] vertices, Series3D.SeriesBase3D series) {
            var rv = this;

            // Without an owner the method returns null before it reads the vertex grid.
            if (Owner == null) return null;

            // Dimension 0 of the grid is the row count, which the parallel loop splits. Dimension
            // 1 is the number of columns handled inside each row.
            int nrOfVertices = vertices.GetLength(0);
            int length1 = vertices.GetLength(1);

            // The reversal flag, the limits and the scale type all come from the series' assigned
            // Y axis, so only Y values are mapped here.
            var scaleZReversed = series.AssignedYAxis.m_bReversed;
            var projHeight = rv.m_dimensions.m_fY;
            var scaleYMinimum = series.AssignedYAxis.m_dMinimum;
            var scaleYMaximum = series.AssignedYAxis.m_dMaximum;
            var scaleYIsLinear = series.AssignedYAxis.m_scaleType == ScaleType.Linear;

            // multiY is the number of projection units per axis unit. When the range is zero it
            // stays 0 and the branches below write projHeight instead of dividing by zero.
            var multiY = scaleYMaximum - scaleYMinimum != 0 ? projHeight/(scaleYMaximum - scaleYMinimum) : 0;

            var vert = new float[nrOfVertices, length1];
            // Rows run in parallel, and each iteration writes only its own row of vert.
            Parallel.For(0, nrOfVertices, ParallelHelper.Options, index => {
                var cols = length1;
                for (int j = 0; j < cols; j++) {
                    // v is the raw Y value; the branches below offset it by the axis limits and
                    // scale it by multiY. Example: minimum 10, maximum 30, Y 20 gives half of
                    // projHeight.
                    var v = vertices[index, j].Y;

                    // A reversed axis measures the value from the maximum and subtracts the scaled
                    // result from projHeight, while a normal axis measures from the minimum.
                    if (scaleZReversed) {
                        if (scaleYMaximum - scaleYMinimum != 0) {
                            if (scaleYIsLinear)
                                vert[index, j] = projHeight - ((float) ((v - scaleYMaximum)*multiY));
                            else {
                                // For a logarithmic axis the value first passes through
                                // Math.Log10, which gives negative infinity for 0 and NaN for
                                // negative values, and those results carry into the output.
                                var logVal = Math.Log10(v) - scaleYMaximum;
                                vert[index, j] = projHeight - ((float) (logVal*multiY));
                            }
                        } else
                            vert[index, j] = projHeight;
                    } else {
                        if (scaleYMaximum - scaleYMinimum != 0) {
                            if (scaleYIsLinear)
                                vert[index, j] = (float) ((v - scaleYMinimum)*multiY);
                            else {
                                var logVal = Math.Log10(v) - scaleYMinimum;
                                vert[index, j] = (float) (logVal*multiY);
                            }
                        } else
                            vert[index, j] = projHeight;
                    }
                }
            });

            // The result has the same row and column counts as the input grid.
            return vert;
        }


        /// <summary>
        /// Method that projects logical surface points to vector3 points so they can be rendered in 3D.
        /// </summary>
        internal Vector3[][] ConvertSurfacePointsToVertices3D(SurfacePoint[,] vertices, Series3D.SeriesBase3D series) {
            // The view is aliased as rv, and its dimensions are read through that alias.
            var rv = this;
            if (Owner == null)
                return null;

            // Axes are resolved lazily. If any of the three is missing, all of them are resolved
            // before they are used.
            if (series.AssignedXAxis == null || series.AssignedYAxis == null || series.AssignedZAxis == null)
                series.ResolveAxes();

            var axisRangeX = series.AssignedXAxis;
            var axisRangeY = series.AssignedYAxis;
            var axisRangeZ = series.AssignedZAxis;

            var mulX = 0.0;
            var mulY = 0.0;
            var mulZ = 0.0;

            // Each multiplier converts axis units to world units. For example, an X range of 0 to
            // 10 with an X dimension of 200 gives mulX = 20. A zero range leaves the multiplier at
            // 0.
            if (axisRangeX.m_dMaximum - axisRangeX.m_dMinimum != 0)
                mulX = rv.m_dimensions.m_fX/(axisRangeX.m_dMaximum - axisRangeX.m_dMinimum);
            if (axisRangeY.m_dMaximum - axisRangeY.m_dMinimum != 0)
                mulY = rv.m_dimensions.m_fY/(axisRangeY.m_dMaximum - axisRangeY.m_dMinimum);
            if (axisRangeZ.m_dMaximum - axisRangeZ.m_dMinimum != 0)
                mulZ = rv.m_dimensions.m_fZ/(axisRangeZ.m_dMaximum - axisRangeZ.m_dMinimum);


            int nrOfVertices = vertices.GetLength(0);
            int length1 = vertices.GetLength(1);

            // The result is jagged: each row array is allocated inside the parallel loop by the
            // iteration that fills it.
            var vertices3D = new Vector3[nrOfVertices][];


            // The axis settings are copied into locals once, so every vertex in the loop is mapped
            // with the same values.
            var scaleXReversed = axisRangeX.m_bReversed;
            var scaleYReversed = axisRangeY.m_bReversed;
            var scaleZReversed = axisRangeZ.m_bReversed;
            var projWidth = rv.m_dimensions.m_fX;
            var projHeight = rv.m_dimensions.m_fY;
            var projDepth = rv.m_dimensions.m_fZ;
            var scaleXMinimum = axisRangeX.m_dMinimum;
            var scaleXMaximum = axisRangeX.m_dMaximum;
            var scaleXIsLinear = axisRangeX.m_scaleType == ScaleType.Linear;
            var scaleYMinimum = axisRangeY.m_dMinimum;
            var scaleYMaximum = axisRangeY.m_dMaximum;
            var scaleYIsLinear = axisRangeY.m_scaleType == ScaleType.Linear;
            var scaleZMinimum = axisRangeZ.m_dMinimum;
            var scaleZMaximum = axisRangeZ.m_dMaximum;
            var scaleZIsLinear = axisRangeZ.m_scaleType == ScaleType.Linear;

            // Rows run in parallel, and within each row every vertex is mapped by the same X, then
            // Y, then Z procedure.
            Parallel.For(0, nrOfVertices, ParallelHelper.Options, index => {
                var cols = length1;

                vertices3D[index] = new Vector3[cols];

                for (int i = 0; i < cols; i++) {
                    float projY;
                    float projX;
                    float projZ;

                    //Axes order X Y Z
                    double dblVal = vertices[index, i].X;

                    //X field
                    if (scaleXReversed) {
                        // A reversed X axis maps the value relative to the maximum and subtracts
                        // the scaled result from projWidth. With a zero range the vertex goes to
                        // projWidth.
                        if (scaleXMaximum - scaleXMinimum != 0) {
                            if (scaleXIsLinear)
                                projX = projWidth - ((float) ((dblVal - scaleXMaximum)*mulX));
                            else {
                                // On a logarithmic axis, Log10 of the value is taken before the
                                // limit is subtracted. Zero or negative values give negative
                                // infinity or NaN.
                                var logVal = Math.Log10(dblVal) - scaleXMaximum;
                                projX = projWidth - ((float) (logVal*mulX));
                            }
                        } else
                            projX = projWidth;
                    } else {
                        // On a normal linear axis the value is offset from the minimum and scaled.
                        // For example, with minimum 0, mulX 20 and X 2.5, projX is 50. A zero
                        // range puts the vertex at 0.
                        if (scaleXMaximum - scaleXMinimum != 0) {
                            if (scaleXIsLinear)
                                projX = (float) ((dblVal - scaleXMinimum)*mulX);
                            else {
                                var logVal = Math.Log10(dblVal) - scaleXMinimum;
                                projX = (float) (logVal*mulX);
                            }
                        } else
                            projX = 0;
                    }

                    //Y field
                    dblVal = vertices[index, i].Y;
                    // Y follows the same rules as X, with projHeight and mulY. A zero range gives
                    // projHeight when the axis is reversed and 0 when it is not.
                    if (scaleYReversed) {
                        if (scaleYMaximum - scaleYMinimum != 0) {
                            if (scaleYIsLinear)
                                projY = projHeight - ((float) ((dblVal - scaleYMaximum)*mulY));
                            else {
                                var logVal = Math.Log10(dblVal) - scaleYMaximum;
                                projY = projHeight - ((float) (logVal*mulY));
                            }
                        } else
                            projY = projHeight;
                    } else {
                        if (scaleYMaximum - scaleYMinimum != 0) {
                            if (scaleYIsLinear)
                                projY = (float) ((dblVal - scaleYMinimum)*mulY);
                            else {
                                var logVal = Math.Log10(dblVal) - scaleYMinimum;
                                projY = (float) (logVal*mulY);
                            }
                        } else
                            projY = 0;
                    }

                    //Z field
                    dblVal = vertices[index, i].Z;
                    // Z follows the same rules, with projDepth and mulZ. A zero range gives
                    // projDepth when the axis is reversed and 0 when it is not.
                    if (scaleZReversed) {
                        if (scaleZMaximum - scaleZMinimum != 0) {
                            if (scaleZIsLinear)
                                projZ = projDepth - ((float) ((dblVal - scaleZMaximum)*mulZ));
                            else {
                                var logVal = Math.Log10(dblVal) - scaleZMaximum;
                                projZ = projDepth - ((float) (logVal*mulZ));
                            }
                        } else
                            projZ = projDepth;
                    } else {
                        if (scaleZMaximum - scaleZMinimum != 0) {
                            if (scaleZIsLinear)
                                projZ = (float) ((dblVal - scaleZMinimum)*mulZ);
                            else {
                                var logVal = Math.Log10(dblVal) - scaleZMinimum;
                                projZ = (float) (logVal*mulZ);
                            }
                        } else
                            projZ = 0;
                    }


                    // The three projected components form the world-space vertex stored at the
                    // same row and column as its source point.
                    var bv = new Vector3(projX, projY, projZ);

                    vertices3D[index][i] = new Vector3(bv[0], bv[1], bv[2]);
                }
            });

            return vertices3D;
        }

        /// <summary>
        /// Moves a point in 3D space so that it follows the given screen coordinate along the given dimensions.
        /// </summary>
        /// <param name="axisBinding">Axes the point is bound to.</param>
        /// <param name="startPoint">Point to move, in axis values.</param>
        /// <param name="destinationScreenCoordinate">Screen coordinate to move the point to.</param>
        /// <param name="dimension">Dimensions along which the point may move.</param>
        /// <param name="useDIP">Whether the screen coordinate is given in device independent pixels.</param>
        /// <returns>The moved point in axis values.</returns>
        public PointDouble3D MovePoint(Axis3DBinding axisBinding, PointDouble3D startPoint, PointFloatXY destinationScreenCoordinate, MovementDimension dimension, bool useDIP = true) {
            // Any binding other than Primary selects the secondary X, Y and Z axes.
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;
            if (axisBinding == Axis3DBinding.Primary) {
                axisX = m_XAxisPrimary3D;
                axisY = m_YAxisPrimary3D;
                axisZ = m_ZAxisPrimary3D;
            } else {
                axisX = m_XAxisSecondary3D;
                axisY = m_YAxisSecondary3D;
                axisZ = m_ZAxisSecondary3D;
            }

            // Start a new move operation when the start point differs from the previous one.
            if (startPoint.X != m_moveStartPoint.X || startPoint.Y != m_moveStartPoint.Y || startPoint.Z != m_moveStartPoint.Z) {
                // The move state is cached between calls. It is rebuilt only when startPoint
                // differs from the stored m_moveStartPoint, which m_resetAxisScales and
                // m_recalculateWalls set to Double.MinValue on every component to force a rebuild.
                var startWorld = new Vector3(axisX.ValueToWorldCoord(startPoint.X, m_dimensions.m_fX),
                    axisY.ValueToWorldCoord(startPoint.Y, m_dimensions.m_fY),
                    axisZ.ValueToWorldCoord(startPoint.Z, m_dimensions.m_fZ));
                // The start point is taken to integer screen coordinates and a view ray is cast
                // back through that pixel. The ray's intersection therefore lies near, but not
                // exactly on, startWorld.
                PointInt startScreen = ConvertToScreenCoord(axisBinding, startPoint.X, startPoint.Y, startPoint.Z);
                m_moveStartRay = m_convertScreenPointToPerspectiveViewRay(new Vector2(startScreen.X, startScreen.Y));
                m_moveStartDistance = Vector3.Distance(startWorld, m_camera.EyePosition);
                // This plane passes through the start point with its normal along the eye-to-point
                // direction, so it faces the camera.
                m_movePlane = new Plane(startWorld, startWorld - m_camera.EyePosition);
                // If the ray misses the plane, the start values and m_moveStartPoint are left
                // unchanged, and the next call with the same start point tries the rebuild again.
                if (m_movePlane.Intersects(ref m_moveStartRay, out m_moveStartIntersection)) {
                    // The axis values at the ray intersection become the reference that later
                    // intersections are measured against, so the pixel rounding above cancels out
                    // of the offset.
                    m_moveStartAxisValue.X = axisX.WorldCoordToValue(m_moveStartIntersection.X, m_dimensions.m_fX);
                    m_moveStartAxisValue.Y = axisY.WorldCoordToValue(m_moveStartIntersection.Y, m_dimensions.m_fY);
                    m_moveStartAxisValue.Z = axisZ.WorldCoordToValue(m_moveStartIntersection.Z, m_dimensions.m_fZ);
                    m_moveStartPoint.X = startPoint.X;
                    m_moveStartPoint.Y = startPoint.Y;
                    m_moveStartPoint.Z = startPoint.Z;
                }
            }

            float screenX = destinationScreenCoordinate.X;
            float screenY = destinationScreenCoordinate.Y;
            // With useDIP, which defaults to true here, the destination is converted from device
            // independent pixels to physical pixels before the ray is cast.
            if (useDIP) {
                screenX = DpiHelper.DipToPx(screenX, true);
                screenY = DpiHelper.DipToPx(screenY, true);
            }

            var ray = m_convertScreenPointToPerspectiveViewRay(new Vector2(screenX, screenY));
            // The NaN placeholders are always overwritten by one of the branches below before the
            // method returns.
            var result = new PointDouble3D(double.NaN, double.NaN, double.NaN);

            // Each flag is tested separately, so any combination of X, Y and Z can be requested.
            var moveX = dimension.HasFlag(MovementDimension.X);
            var moveY = dimension.HasFlag(MovementDimension.Y);
            var moveZ = dimension.HasFlag(MovementDimension.Z);

            // Choose the plane on which the point moves.
            var plane = m_movePlane;
            // A two-axis move uses the axis-aligned plane through the start intersection that
            // contains those two axes. One axis, or all three, keeps the camera-facing plane.
            if (moveX && moveY && !moveZ)
                plane = new Plane(m_moveStartIntersection, new Vector3(0f, 0f, 1f));
            else if (moveX && !moveY && moveZ)
                plane = new Plane(m_moveStartIntersection, new Vector3(0f, 1f, 0f));
            else if (!moveX && moveY && moveZ)
                plane = new Plane(m_moveStartIntersection, new Vector3(1f, 0f, 0f));

            Vector3 intersection;
            // A ray that does not hit the chosen plane, for example one parallel to it, leaves the
            // point where it started.
            if (plane.Intersects(ref ray, out intersection)) {
                if (moveX && moveY && moveZ) {
                    // Keep the original distance from the camera.
                    float distance = Vector3.Distance(intersection, m_camera.EyePosition);
                    // The hit point is pushed along the eye-to-hit direction by the difference in
                    // distances. For example, if the hit is 80 units from the eye and the start
                    // was 100 units away, the point moves 20 units farther along that ray.
                    var toIntersection = intersection - m_camera.EyePosition;
                    toIntersection.Normalize();
                    intersection += toIntersection * (m_moveStartDistance - distance);
                }

                // Only the requested components move, and each moves by the change in axis value
                // between the new intersection and the cached start intersection.
                result.X = startPoint.X;
                result.Y = startPoint.Y;
                result.Z = startPoint.Z;

                // For example, if the cached start value is 5, the new intersection maps to 7 and
                // startPoint.X is 4.9, the result X is 6.9.
                if (moveX)
                    result.X += axisX.WorldCoordToValue(intersection.X, m_dimensions.m_fX) - m_moveStartAxisValue.X;
                if (moveY)
                    result.Y += axisY.WorldCoordToValue(intersection.Y, m_dimensions.m_fY) - m_moveStartAxisValue.Y;
                if (moveZ)
                    result.Z += axisZ.WorldCoordToValue(intersection.Z, m_dimensions.m_fZ) - m_moveStartAxisValue.Z;

                // A non-finite component, such as one from a logarithmic axis outside its domain,
                // makes the whole result fall back to the start point.
                if (double.IsNaN(result.X) || double.IsNaN(result.Y) || double.IsNaN(result.Z)
                    || double.IsInfinity(result.X) || double.IsInfinity(result.Y) || double.IsInfinity(result.Z)) {
                    result.X = startPoint.X;
                    result.Y = startPoint.Y;
                    result.Z = startPoint.Z;
                }
            } else {
                // Without an intersection the start point is returned unchanged.
                result.X = startPoint.X;
                result.Y = startPoint.Y;
                result.Z = startPoint.Z;
            }

            return result;
        }

        // Set while the view reacts to a part's report (ItemPropertyChanged).
        private bool m_bUpdatingView;

        /// <summary>
        /// A part's report (ViewBase.WEC) runs the view's reaction, m_updateView, with the part as the sender. The
        /// reports the reaction itself makes its parts send (their Invalidate) come back here meanwhile and pass no
        /// further: the reaction reports the change to the chart once, at its end.
        /// </summary>
        internal override void ItemPropertyChanged(object sourceObject, object item, uint propertyId, string propertyName) {
            if (m_bUpdatingView)
                return;
            // The try/finally clears the flag even when the reaction throws, so later reports are
            // not blocked for good.
            m_bUpdatingView = true;
            try {
                m_updateView(sourceObject, item, propertyId, propertyName);
            } finally {
                m_bUpdatingView = false;
            }
        }

        /// <summary>Raises one of the view's events; the edits its handlers make reach the view as any other report.</summary>
        private void RaiseEvent(Delegate handler, object[] args) {
            // The previous flag value is restored after the handlers run, so the reaction that
            // raised the event keeps blocking its own nested reports.
            bool updating = m_bUpdatingView;
            m_bUpdatingView = false;
            m_chart.InvokeEvent(handler, args);
            m_bUpdatingView = updating;
        }

        internal override void m_updateView(object sender, object parameter, uint Style, string strParam) {
            // Reports from an axis always recalculate axis scales. Other work happens only when
            // bit 2048 or bit 128 of Style is set.
            if (sender is Axis3DBase) {
                if ((Style & 2048u) == 2048u || (Style & 128u) == 128u) {
                    // Legend, cursors and every polygon, mesh and volume model bound to the
                    // changed axis are refreshed before the scales are recalculated.
                    m_updateLegendBoxAndCursors((Axis3DBase) sender);
                    m_updatePolygonModelIfContainsChangedAxis((Axis3DBase) sender);
                    m_updateMeshModelIfContainsChangedAxis((Axis3DBase) sender);
                    m_updateVolumeModelIfContainsChangedAxis((Axis3DBase) sender);
                }
                m_calculateAxisScalesAndInvalidateParent((Axis3DBase) sender);
            }

            // A series is invalidated only when bit 32 of Style is set.
            if (sender is Series3D.SeriesBase3D && (Style & 32u) == 32u)
                ((Series3D.SeriesBase3D) sender).Invalidate();

            // A wall change recalculates all walls and marks the draw order for re-sorting.
            if (parameter is WallBase) {
                m_recalculateWalls();
                m_bSortingDirty = true;
            }

            // Title and legend box changes refresh the chart only while the legend box exists and
            // is visible.
            if (parameter is Titles.SeriesTitle3D || parameter is LegendBox3D) {
                if ((m_legendBox3D != null) && (m_legendBox3D.m_bVisible))
                    RefreshChart();
            }

            // A camera change invalidates the axes, annotation draw data and walls here. Its event
            // is raised further down, after the refresh checks.
            if (sender is Camera3D) {
                m_resetAxisScales();
                FreeAnnotationsDrawData();
                m_recalculateWalls();
            }

            if (parameter is BarViewOptions3D)
                ApplyTheEffectsOfFastBarSeries(false);

            // The dimensions object is matched by reference. Every part that depends on the view's
            // size is rebuilt, ending with the texture coordinates of surface series.
            if (parameter == m_dimensions) {
                m_resetAxisScales();
                m_recalculateWalls();

                ApplyTheEffectsOfFastBarSeries(false);


                m_recalculateLegendBalloonPositions();

                FreeAnnotationsDrawData();

                m_invalidateSeriesGeometry();
                m_invalidateModelGeometry();

                //recalculate texturemapper coordinates
                foreach (var series in GetAll3DSeries()) {
                    if (series is Series3D.SurfaceSeries3DBase)
                        ((Series3D.SurfaceSeries3DBase) ((object) series)).RecalculateTextureCoordinates();
                }
            }


            // Bit 8192 of Style recomputes the annotation's measures from strParam. Any other
            // report invalidates only its user-customized state.
            if (sender is Annotations.Annotation3D) {
                var annotation = (Annotations.Annotation3D) sender;
                if ((Style & 8192u) == 8192u)
                    InitAnnotationMeasures(annotation, strParam, this);
                else
                    annotation.Invalidate(Operation.InvalidateUserCustomized);
            }

            // Validate legendbox position.
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && HasCameraOrViewDimensionsChanged())
                RefreshChart();

            // Bit 16 of Style always refreshes the chart, even if a refresh already happened
            // above.
            if ((Style & 16u) == 16u)
                RefreshChart();

            // The camera event is raised after invalidation and refresh, so handlers see the
            // recalculated state. The cached look-at vector is cleared and re-sorting is requested
            // first.
            if (sender is Camera3D) {
                m_cameraLookAtVectorBeforeMouseDrag = null;
                m_bSortingDirty = true;
                if (CameraViewChanged != null)
                    RaiseEvent(CameraViewChanged, new object[] { m_camera, this, m_chart });
            }

            // DimensionsChanged receives the three dimension values followed by the view and the
            // chart.
            if (parameter == m_dimensions) {
                m_cameraLookAtVectorBeforeMouseDrag = null;
                m_bSortingDirty = true;
                FreeAnnotationsDrawData();
                if (DimensionsChanged != null)
                    RaiseEvent(DimensionsChanged, new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, m_chart });
            }

            // The base reaction runs last, with the view itself as the sender in place of the
            // original part.
            base.m_updateView(this, parameter, Style, strParam);
        }

        /// <summary>
        /// This full invalidation runs every step that m_updateView runs for a dimensions change
        /// except the texture coordinate pass, and it also refreshes the layout, the X-ray series
        /// and the depth buffers.
        /// </summary>
        internal override void Invalidate() {
            if (m_legendBox3D != null)
                m_legendBox3D.Invalidate();

            //Recalculate
            m_resetAxisScales();
            m_recalculateWalls();
            RefreshChart();
            m_recalculateLayout();

            m_recalculateLegendBalloonPositions();

            ApplyTheEffectsOfFastBarSeries(false);

            m_invalidateSeriesGeometry();
            m_invalidateModelGeometry();

            FreeAnnotationsDrawData();

            if (m_xraySeries != null) m_xraySeries.Invalidate();

            // Each depth buffer is disposed and set to null, so a second call does not dispose the
            // same buffer twice.
            if (m_depthBuffer != null) {
                m_depthBuffer.Dispose();
                m_depthBuffer = null;
            }

            if (m_depthBuffer2 != null) {
                m_depthBuffer2.Dispose();
                m_depthBuffer2 = null;
            }

            base.Invalidate();
        }


        /// <summary>
        /// Polygon, mesh and volume models are handled the same way: null entries are skipped,
        /// missing axes are resolved first, and a model is invalidated if any of its three axes is
        /// the changed one.
        /// </summary>
        private void m_updatePolygonModelIfContainsChangedAxis(Axis3DBase axis) {
            if (m_listPolygons != null) {
                foreach (var polygonModel in m_listPolygons) {
                    if (polygonModel != null) {
                        if (polygonModel.AssignedXAxis == null || polygonModel.AssignedYAxis == null || polygonModel.AssignedZAxis == null)
                            polygonModel.ResolveAxes(this);

                        if ((polygonModel.AssignedXAxis == axis) || (polygonModel.AssignedYAxis == axis) || (polygonModel.AssignedZAxis == axis)) {
                            polygonModel.Invalidate();
                        }
                    }
                }
            }
        }

        private void m_updateMeshModelIfContainsChangedAxis(Axis3DBase axis) {
            if (m_listMeshModels != null) {
                foreach (var meshModel in m_listMeshModels) {
                    if (meshModel != null) {
                        if (meshModel.AssignedXAxis == null || meshModel.AssignedYAxis == null || meshModel.AssignedZAxis == null)
                            meshModel.ResolveAxes(this);

                        if ((meshModel.AssignedXAxis == axis) || (meshModel.AssignedYAxis == axis) || (meshModel.AssignedZAxis == axis)) {
                            meshModel.Invalidate();
                        }
                    }
                }
            }
        }

        private void m_updateVolumeModelIfContainsChangedAxis(Axis3DBase axis) {
            if (m_listVolumeModels != null) {
                foreach (var model in m_listVolumeModels) {
                    if (model != null) {
                        if (model.AssignedXAxis == null || model.AssignedYAxis == null || model.AssignedZAxis == null)
                            model.ResolveAxes(this);

                        if ((model.AssignedXAxis == axis) || (model.AssignedYAxis == axis) || (model.AssignedZAxis == axis)) {
                            model.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates all axes of the view.
        /// </summary>
        internal override void m_resetAxisScales() {
            // Each of the six axes is invalidated through InvalidateAxis, which skips axes that
            // are null.
            InvalidateAxis(m_XAxisPrimary3D);
            InvalidateAxis(m_XAxisSecondary3D);
            InvalidateAxis(m_YAxisPrimary3D);
            InvalidateAxis(m_YAxisSecondary3D);
            InvalidateAxis(m_ZAxisPrimary3D);
            InvalidateAxis(m_ZAxisSecondary3D);
            // Resetting the start point forces MovePoint to rebuild its cached plane against the
            // new axis scales. A start point with every component equal to Double.MinValue would
            // still match this value.
            m_moveStartPoint = new PointDouble3D(Double.MinValue, Double.MinValue, Double.MinValue);
        }

        private void InvalidateAxis(Axis3DBase axis) {
            if (axis != null)
                axis.Invalidate();
        }

        /// <summary>
        /// Recalculates walls.
        /// </summary>
        internal void m_recalculateWalls() {
            // Each wall that exists is invalidated, and missing walls are skipped.
            if (m_wallBack != null)
                m_wallBack.Invalidate();
            if (m_wallFront != null)
                m_wallFront.Invalidate();
            if (m_wallLeft != null)
                m_wallLeft.Invalidate();
            if (m_wallRight != null)
                m_wallRight.Invalidate();
            if (m_wallTop != null)
                m_wallTop.Invalidate();
            if (m_wallBottom != null)
                m_wallBottom.Invalidate();

            // Wall changes also reset the MovePoint cache, just as axis resets do.
            m_moveStartPoint = new PointDouble3D(Double.MinValue, Double.MinValue, Double.MinValue);
        }

        /// <summary>
        /// Returns all 3D walls associated with view.
        /// </summary>
        /// <returns>All 3D walls as a list.</returns>
        public List<WallBase> GetWalls() {
            // A new list is built on each call in the order back, front, bottom, top, left, right.
            // Missing walls are left out, so the list can be empty.
            var rv = new List<WallBase>();
            if (m_wallBack != null)
                rv.Add(m_wallBack);
            if (m_wallFront != null)
                rv.Add(m_wallFront);
            if (m_wallBottom != null)
                rv.Add(m_wallBottom);
            if (m_wallTop != null)
                rv.Add(m_wallTop);
            if (m_wallLeft != null)
                rv.Add(m_wallLeft);
            if (m_wallRight != null)
                rv.Add(m_wallRight);
            return rv;
        }

        /// <summary>
        /// Finds out if the given mouse coordinate is over graph area.
        /// </summary>
        [Description("Finds out if the given mouse coordinate is over graph area.")]
        public bool IsMouseOverGraphArea(int x, int y, bool useDIP = false) {
            // In contrast to MovePoint, DIP conversion here is off by default.
            if (useDIP)
                MouseItemBase.ConvertDipToPixels(ref x, ref y);

            return MouseOverGraph(x, y);
        }

        protected override bool MouseOverGraph(int x, int y) {
            // Points in the margins are rejected first with inclusive pixel checks against the
            // render size, before any ray is cast.
            if (m_iMarginLeft > x || x > OwnerChart.RenderWidth - m_iMarginRight) return false;
            if (m_iMarginTop > y || y > OwnerChart.RenderHeight - m_iMarginBottom) return false;

            var ray = m_convertScreenPointToPerspectiveViewRay(new Vector2(x, y));
            Vector3 intersection;
            // The test box is centred at the world origin and spans half of each dimension on each
            // side. For example, an X dimension of 100 accepts X from -50 to 50.
            var halfWidth = m_dimensions.m_fX/2;
            var halfHeight = m_dimensions.m_fY/2;
            var halfDepth = m_dimensions.m_fZ/2;

            // Calculate if the ray intersects the xy-plane
            if (IntersectsFrontPlane(ref ray, out intersection)) {
                if (-halfWidth <= intersection.X && intersection.X <= halfWidth
                    && -halfHeight <= intersection.Y && intersection.Y <= halfHeight) {
                    return true;
                }
            }

            // Calculate if the ray intersects the xz-plane
            if (IntersectsBottomPlane(ref ray, out intersection)) {
                if (-halfWidth <= intersection.X && intersection.X <= halfWidth
                    && -halfDepth <= intersection.Z && intersection.Z <= halfDepth) {
                    return true;
                }
            }

            // Calculate if the ray intersects the yz-plane
            if (IntersectsSidePlane(ref ray, out intersection)) {
                if (-halfHeight <= intersection.Y && intersection.Y <= halfHeight
                    && -halfDepth <= intersection.Z && intersection.Z <= halfDepth) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Detects mouse.
        /// </summary>
        /// <param name="eventArguments">Event arguments</param>
        /// <param name="eventType">Event type:press or double press</param>
        /// <param name="chart">Chart that received the mouse event.</param>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType,
            LightningChartUltimate chart) {
            // The base handling runs first, and its return value is ignored.
            base.MouseClicked(eventArguments, eventType, chart);

            // The outside-graph flag comes from the stored mouse-over state, not from the click
            // position.
            var cursorIsOutsideGraph = !m_bMouseIsOverGraph;

            //------------------------------------------------------
            // Mouse clicked coordinates for hit detection. 
            //------------------------------------------------------
            var mcX = chart.m_iLastMouseDownX;
            // Hit tests use the chart's last mouse-down position rather than the position in
            // eventArguments.
            var mcY = chart.m_iLastMouseDownY;

            //------------------------------------------------------
            // Chart title
            //------------------------------------------------------
            if (OwnerChart.m_title.m_bVisible && OwnerChart.m_title.m_bMouseInteraction) {
                // Candidates are tried in a fixed priority order: chart title, horizontal scroll
                // bars, vertical scroll bars, legend box, annotations, axis titles, then the
                // picked 3D object. The first candidate that handles the click ends the search.
                OwnerChart.m_title.HandleMouseEvent(eventArguments, eventType, MouseCoordinateSpace.Screen, true, cursorIsOutsideGraph, false);

                // An item counts as hit when its mouse state is no longer Idle, and it then
                // becomes the chart selection.
                if (OwnerChart.m_title.MouseState != MouseItemState.Idle) {
                    m_chartSelection.Item = OwnerChart.m_title;
                    return true;
                }
            }

            //------------------------------------------------------
            // X scroll bars 
            //------------------------------------------------------
            if (HandleHorizontalScrollBarsClicked(eventArguments, eventType, cursorIsOutsideGraph)) {
                return true;
            }

            //------------------------------------------------------
            // Y scroll bars 
            //------------------------------------------------------
            if (HandleVerticalScrollBarsClicked(eventArguments, eventType, cursorIsOutsideGraph)) {
                return true;
            }

            // detect mouse over 3DLegendbox
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction) {
                // The border rectangle test includes its edges. Only inside it are the series
                // entries checked.
                if (mcX >= m_legendBox3D.m_borderRect.X && mcX <= m_legendBox3D.m_borderRect.Right &&
                    mcY >= m_legendBox3D.m_borderRect.Y && mcY <= m_legendBox3D.m_borderRect.Bottom) {
                    var listSeries = GetAll3DSeries();
                    // The item and check box under the mouse are cleared before the series are
                    // tested, so stale values from an earlier event do not remain.
                    m_legendBox3D.ItemUnderMouse = null;
                    m_legendBox3D.CheckBoxUnderMouse = null;
                    // When check boxes are shown, only check box hits are tested. Otherwise only
                    // legend entry hits are tested, and those also trigger the series title mouse
                    // action.
                    if (m_legendBox3D.m_bShowCheckboxes) {
                        foreach (var sb3D in listSeries) {
                            if (((LegendBoxMouseObject) sb3D).HandleCheckBoxMouseDown(mcX, mcY, m_legendBox3D, this)) {
                                return true;
                            }
                        }
                    } else {
                        foreach (var sb3D in listSeries) {
                            if (((LegendBoxMouseObject) sb3D).HandleLegendMouseDown(mcX, mcY, m_legendBox3D, this)) {
                                m_legendBox3D.seriesTitleMouseAction(eventType);
                                return true;
                            }
                        }
                    }
                }


                // Legend scroll bars and the legend box itself are still tried when the click
                // lands outside the border rectangle.
                if (HandleMouseClickedOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType, cursorIsOutsideGraph))
                    return true;

                m_legendBox3D.HandleMouseEvent(eventArguments, eventType, MouseCoordinateSpace.Screen, false, cursorIsOutsideGraph, false);

                if (m_legendBox3D.MouseState != MouseItemState.Idle) {
                    m_chartSelection.Item = m_legendBox3D;
                    return true;
                }
            }

            // Detect mouse over annotations.
            for (int m = m_listAnnotations.Count - 1; 0 <= m; m--) {
                // Annotations are tried from the end of the list backwards, so the last one in the
                // list wins when several overlap.
                Annotation3D annotation = m_listAnnotations[m];

                annotation.HandleMouseEvent(eventArguments, eventType, MouseCoordinateSpace.Screen, false, cursorIsOutsideGraph, false);

                if (annotation.MouseState != MouseItemState.Idle) {
                    m_chartSelection.Item = annotation;
                    //deselect all other annotations
                    if (annotation.IsSelected) {
                        // Selecting one annotation clears the selection on every other annotation.
                        // A view update follows only if at least one of them was actually
                        // deselected.
                        var shouldReSelect = false;
                        foreach (var a in m_listAnnotations) {
                            if (a != annotation) {
                                if (a.IsSelected) {
                                    a.IsSelected = false;
                                    a.Invalidate(Operation.InvalidateUserCustomized);
                                    shouldReSelect = true;
                                }
                            }
                        }
                        // Style 0 sets none of the bits that m_updateView tests, so this update
                        // goes straight through to its generic checks and the base reaction.
                        if (shouldReSelect)
                            m_updateView(this, this, 0, "");
                    }

                    return true;
                }
            }

            // Detect mouse over titles.
            foreach (var c in m_searchAxisTitles(null)) {
                // Axis titles come from m_searchAxisTitles(null), and the first title that leaves
                // Idle is selected.
                c.HandleMouseEvent(eventArguments, eventType, MouseCoordinateSpace.Screen, false, cursorIsOutsideGraph, false);

                if (c.MouseState != MouseItemState.Idle) {
                    m_chartSelection.Item = c;
                    return true;
                }
            }

            //Point in 2D, need to calculate Screen Position in 3D first
            m_pos3D = m_convertScreenPointToPerspectiveViewRay(new Vector2(mcX, mcY));

            // The click point is turned into a perspective view ray, and the object found along it
            // is handled as a MouseItemBase. Anything else leaves hasChanged null.
            var hasChanged = m_findMouseOverObject(eventArguments, m_pos3D) as MouseItemBase;

            // Each type's HandleMouseEvent is called through its own cast with world coordinates.
            // An object of none of the listed types gets no call, but its MouseState is still
            // checked.
            if (hasChanged != null) {
                if (hasChanged is Axis3DBase)
                    ((Axis3DBase) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is WallBase)
                    ((WallBase) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is Series3D.SeriesBase3D)
                    ((Series3D.SeriesBase3D) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is MeshModel)
                    ((MeshModel) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is VolumeModel)
                    ((VolumeModel) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is Rectangle3D)
                    ((Rectangle3D) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (hasChanged is Polygon3D)
                    ((Polygon3D) hasChanged).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);

                if (hasChanged.MouseState != MouseItemState.Idle) {
                    m_chartSelection.Item = hasChanged;
                    return true;
                }
            }

            // False means no item took the click.
            return false;
        }

        /// <summary>
        /// Method for handling Mouse button up.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType,
            LightningChartUltimate chart) {
            // Without an owner nothing is handled and the release is reported as unhandled.
            if (Owner == null)
                return false;
            //------------------------------------------------
            //Local variables.
            var cursorIsOutsideGraph = !m_bMouseIsOverGraph;
            // chartInvalidated starts true and mouseOpCanceled starts false. Both are updated by
            // reference by the helpers below.
            var chartInvalidated = true;
            var mouseOpCanceled = false;
            var zoomBoxStyle = m_zoomBoxStyle;

            // The release ends a mouse pan (a touch pan ends in AGC), which reports the camera's new view.
            if (m_enumMouseDragAction != MouseButtonAction3D.None) {
                // Ending a pan clears all three action fields at once, and AGC reports the
                // camera's new view.
                m_enumMouseDragAction = m_eMouseButtonOperation = m_currentMouseButtonAction = MouseButtonAction3D.None;
                // AGC runs only when a drag action was in progress.
                AGC();
            }

            //------------------------------------------------
            //Finish zooming operation if applicable.
            if (zoomBoxStyle != ZoomBoxStyle.None) {
                // A zoom box converts both corner positions to axis values and sets each axis
                // range from the smaller to the larger world coordinate of the two corners.
                if (zoomBoxStyle == ZoomBoxStyle.ZoomXY) {
                    // The minimum and maximum for the primary axes are held in m_pos3DMouseUp and
                    // m_pos3DMouseDownAbsolute before they are applied.
                    m_pos3DMouseUp.X = m_XAxisPrimary3D.WorldCoordToValue(Math.Min(m_pos3DMouseDown.X, m_pos3DCurrent.X), m_dimensions.m_fX);
                    m_pos3DMouseUp.Y = m_YAxisPrimary3D.WorldCoordToValue(Math.Min(m_pos3DMouseDown.Y, m_pos3DCurrent.Y), m_dimensions.m_fY);
                    m_pos3DMouseUp.Z = m_ZAxisPrimary3D.WorldCoordToValue(Math.Min(m_pos3DMouseDown.Z, m_pos3DCurrent.Z), m_dimensions.m_fZ);

                    m_pos3DMouseDownAbsolute.X = m_XAxisPrimary3D.WorldCoordToValue(Math.Max(m_pos3DMouseDown.X, m_pos3DCurrent.X), m_dimensions.m_fX);
                    m_pos3DMouseDownAbsolute.Y = m_YAxisPrimary3D.WorldCoordToValue(Math.Max(m_pos3DMouseDown.Y, m_pos3DCurrent.Y), m_dimensions.m_fY);
                    m_pos3DMouseDownAbsolute.Z = m_ZAxisPrimary3D.WorldCoordToValue(Math.Max(m_pos3DMouseDown.Z, m_pos3DCurrent.Z), m_dimensions.m_fZ);

                    m_XAxisPrimary3D.SetRange(m_pos3DMouseUp.X, m_pos3DMouseDownAbsolute.X);

                    m_YAxisPrimary3D.SetRange(m_pos3DMouseUp.Y, m_pos3DMouseDownAbsolute.Y);

                    m_ZAxisPrimary3D.SetRange(m_pos3DMouseUp.Z, m_pos3DMouseDownAbsolute.Z);

                    /* SECONDARY AXIS */

                    double tempMinXS = m_XAxisSecondary3D.WorldCoordToValue(
                            Math.Min(m_pos3DMouseDown.X, m_pos3DCurrent.X), m_dimensions.m_fX), 
                        tempMinYS = m_YAxisSecondary3D.WorldCoordToValue(
                            Math.Min(m_pos3DMouseDown.Y, m_pos3DCurrent.Y), m_dimensions.m_fY), 
                        tempMinZS = m_ZAxisSecondary3D.WorldCoordToValue(
                            Math.Min(m_pos3DMouseDown.Z, m_pos3DCurrent.Z), m_dimensions.m_fZ),
                        tempMaxXS = m_XAxisSecondary3D.WorldCoordToValue(
                            Math.Max(m_pos3DMouseDown.X, m_pos3DCurrent.X), m_dimensions.m_fX), 
                        tempMaxYS = m_YAxisSecondary3D.WorldCoordToValue(
                            Math.Max(m_pos3DMouseDown.Y, m_pos3DCurrent.Y), m_dimensions.m_fY),
                        tempMaxZS = m_ZAxisSecondary3D.WorldCoordToValue(
                            Math.Max(m_pos3DMouseDown.Z, m_pos3DCurrent.Z), m_dimensions.m_fZ);

                    // The secondary axes get their own conversion from the same world corners,
                    // because their value scales can differ from the primary ones.
                    m_XAxisSecondary3D.SetRange(tempMinXS, tempMaxXS);
                    m_YAxisSecondary3D.SetRange(tempMinYS, tempMaxYS);
                    m_ZAxisSecondary3D.SetRange(tempMinZS, tempMaxZS);
                } else if (zoomBoxStyle == ZoomBoxStyle.ZoomDone) {
                    // A zoom-out applies the configured factor to both the primary and the
                    // secondary axes of the dimensions named by the action that
                    // BeginMouseOperation saved.
                    double zoomOutFactor = m_zoomPanOptions.m_dAxisZoomOutFactor;

                    if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomXY) {
                        m_zoomAxis(m_XAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_YAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_XAxisSecondary3D, zoomOutFactor);
                        m_zoomAxis(m_YAxisSecondary3D, zoomOutFactor);
                    } else if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomXZ) {
                        m_zoomAxis(m_XAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_XAxisSecondary3D, zoomOutFactor);
                        m_zoomAxis(m_ZAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_ZAxisSecondary3D, zoomOutFactor);
                    } else if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomYZ) {
                        m_zoomAxis(m_ZAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_YAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_YAxisSecondary3D, zoomOutFactor);
                        m_zoomAxis(m_ZAxisSecondary3D, zoomOutFactor);
                    } else if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomX) {
                        m_zoomAxis(m_XAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_XAxisSecondary3D, zoomOutFactor);
                    } else if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomY) {
                        m_zoomAxis(m_YAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_YAxisSecondary3D, zoomOutFactor);
                    } else if (m_mouseActionWhilePressed == MouseButtonAction3D.ZoomZ) {
                        m_zoomAxis(m_ZAxisPrimary3D, zoomOutFactor);
                        m_zoomAxis(m_ZAxisSecondary3D, zoomOutFactor);
                    }

                    // The saved action is used up here, so a later release does not repeat the
                    // zoom-out.
                    m_mouseActionWhilePressed = MouseButtonAction3D.None;
                }
                m_zoomBoxStyle = ZoomBoxStyle.None;
                // The local style was not None on this path and the field has just been set to
                // None, so this returns true and skips the rest of the release handling.
                return zoomBoxStyle != m_zoomBoxStyle;
            }


            // As in MouseClicked, the release is tested at the stored mouse-down position.
            var mcX = chart.m_iLastMouseDownX;
            var mcY = chart.m_iLastMouseDownY;

            //------------------------------------------------
            //Chart title.
            if (OwnerChart.m_title.m_bVisible && OwnerChart.m_title.m_bMouseInteraction) {
                // Unlike a press, a release is passed to every candidate in turn rather than
                // stopping at the first hit.
                HandleMouseUpAction(eventArguments, eventType,
                    cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled, OwnerChart.m_title);
            }

            //------------------------------------------------
            // Handle mouse over primary and secondary HORIZONTAL scrollbars of axes.
            HandleHorizontalScrollBarsMouseUp(eventArguments, eventType,
                cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled);

            // Vertical scroll bars get the same release handling as the horizontal ones.
            HandleVerticalScrollBarsMouseUp(eventArguments, eventType,
                cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled);

            //------------------------------------------------
            // Handle mouse up over 3DlegendBox and it's contents
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction) {
                // detect mouse over 3DLegendbox
                if (mcX >= m_legendBox3D.m_borderRect.X && mcX <= m_legendBox3D.m_borderRect.Right &&
                    mcY >= m_legendBox3D.m_borderRect.Y && mcY <= m_legendBox3D.m_borderRect.Bottom) {
                    // The check box and item under the mouse are cleared before the series are
                    // tested, so only a hit in this release counts.
                    m_legendBox3D.CheckBoxUnderMouse = null;
                    m_legendBox3D.ItemUnderMouse = null;
                    var listSeries = GetAll3DSeries();
                    if (m_legendBox3D.m_bShowCheckboxes) {
                        foreach (var sb3D in listSeries) {
                            if (((LegendBoxMouseObject) sb3D).HandleCheckBoxMouseUp(mcX, mcY, m_legendBox3D, this)) {
                                var hasBehaviourChanged = false;
                                if (m_legendBox3D.CheckBoxUnderMouse != null) {
                                    // Visibility is toggled only when the hit actually set
                                    // CheckBoxUnderMouse, and listeners are then told that the
                                    // check box state changed.
                                    sb3D.m_bVisible = !sb3D.m_bVisible;
                                    m_legendBox3D.onCheckBoxStateChanged();
                                    hasBehaviourChanged |= (sb3D) is BarSeries3D;
                                }

                                // The bar series layout is recomputed only when the toggled series
                                // is a BarSeries3D.
                                if (hasBehaviourChanged)
                                    UpdateBarSeriesLayout();

                                // A check box or legend entry hit ends the release handling
                                // immediately.
                                return true;
                            }
                        }
                    } else {
                        foreach (var sb3D in listSeries) {
                            if (((LegendBoxMouseObject) sb3D).HandleLegendMouseUp(mcX, mcY, m_legendBox3D, this)) {
                                m_legendBox3D.seriesTitleMouseAction(eventType);
                                return true;
                            }
                        }
                    }
                }

                // The legend scroll bars and the box itself still receive the release when no
                // entry was hit.
                HandleMouseUpOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType,
                    cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled);
                HandleMouseUpAction(eventArguments, eventType,
                    cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled, m_legendBox3D);
            }

            //-----------------------------------------------------
            // Handle mouse up for Annotations
            var annotationCount = m_listAnnotations.Count;
            if (annotationCount > 0) {
                // Every annotation receives the release, from the last in the list to the first.
                for (int i = annotationCount - 1; 0 <= i; i--) {
                    HandleMouseUpAction(eventArguments, eventType,
                        cursorIsOutsideGraph, ref chartInvalidated, ref mouseOpCanceled, m_listAnnotations[i]);
                }
            }

            //-----------------------------------------------------
            // Handle mouse up on all Titles.
            foreach (var c in m_searchAxisTitles(null)) {
                // Each title gets its own cancel flag, which is merged into mouseOpCanceled after
                // the selection check.
                var cx = false;
                HandleMouseUpAction(eventArguments, eventType,
                    cursorIsOutsideGraph, ref chartInvalidated, ref cx, c);

                //If the mouse operation was terminated before it was started, it must be cancelled.
                if ((m_chartSelection.Item == c) && !c.MouseOperationStarted) {
                    // A title that is selected but never started its operation is removed from the
                    // selection.
                    m_chartSelection.Item = null;
                }
                mouseOpCanceled |= cx;
            }

            // The picked 3D object is looked up again at the release, using the stored mouse-down
            // position.
            m_pos3D = m_convertScreenPointToPerspectiveViewRay(new Vector2(mcX, mcY));
            var transformedRay = m_findMouseOverObject(eventArguments, m_pos3D) as MouseItemBase;
            // The camera's pending invalidation request is cleared before the picked object
            // handles the release.
            m_camera.ClearInvalidationRequest();
            bool hasChanged = false;

            // The same type dispatch as in MouseClicked is used, but here the handler's return
            // value records whether the release changed the item.
            if (transformedRay != null) {
                if (transformedRay is Axis3DBase)
                    hasChanged = ((Axis3DBase) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is WallBase)
                    hasChanged = ((WallBase) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is Series3D.SeriesBase3D)
                    hasChanged = ((Series3D.SeriesBase3D) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is MeshModel)
                    hasChanged = ((MeshModel) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is VolumeModel)
                    hasChanged = ((VolumeModel) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is Rectangle3D)
                    hasChanged = ((Rectangle3D) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);
                else if (transformedRay is Polygon3D)
                    hasChanged = ((Polygon3D) transformedRay).HandleMouseEvent(eventArguments, eventType, m_pos3D, MouseCoordinateSpace.World);

                MouseItemBase mouseItem = transformedRay;
                if (hasChanged) {
                    // The item is set back to Idle only when an earlier handler had already
                    // cleared chartInvalidated.
                    if (!chartInvalidated)
                        SetMousedItemToIdle(mouseItem);

                    // The picked item becomes the selection only if nothing else was selected.
                    if (m_chartSelection.Item == null)
                        m_chartSelection.Item = mouseItem;

                    // A handled release clears chartInvalidated and marks the operation as
                    // handled.
                    chartInvalidated = false;

                    mouseOpCanceled = true;
                }
            }


            // Set all other intersected items to idle, so that items behind the
            // first hit do not react to the mouse operation.
            var cmIntersectionsCount = m_mouseIntersections.Count;
            // Entry 0 of m_mouseIntersections is skipped, and every later entry is set back to
            // Idle.
            if (cmIntersectionsCount > 1) {
                for (int i = 1; i < cmIntersectionsCount; i++) {
                    SetMousedItemToIdle(m_mouseIntersections[i].Item as MouseItemBase);
                }
            }

            //------------------------------------------------
            //Return true if any mouse operation was handled.
            return mouseOpCanceled || zoomBoxStyle != m_zoomBoxStyle;
        }

        internal override void BeginMouseOperation() {
            base.BeginMouseOperation();
            //Save style.
            OwnerChart.m_view3D.m_mouseActionWhilePressed = OwnerChart.m_view3D.m_actionOnLeftMouse;
            // The left-button action is saved for MouseUp's zoom-out branch and then cleared,
            // together with its flag, for the rest of the press.
            OwnerChart.m_view3D.m_actionOnLeftMouse = MouseButtonAction3D.None;
            OwnerChart.m_view3D.m_bLeftMouseButtonOnFunctions = false;
        }
    }
}
