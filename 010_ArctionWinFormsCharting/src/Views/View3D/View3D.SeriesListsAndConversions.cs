/*
 * Collects the view's 3D series, surface series, bar series, mesh models and volume models into
 * new lists, frees their cached draw data, and converts series values into 3D world coordinates
 * and screen pixels. The collection methods copy each non-null backing list into a fresh list, so
 * callers can iterate or change the result without touching the view's own collections. The free
 * methods walk those collections and release per-object draw data, for example when margins or a
 * single axis change. Point conversion maps values linearly, or through AxisScaleHelper for
 * non-linear scales, into a box sized by m_dimensions, mirrors reversed axes, and can project the
 * result through the camera's WorldViewProjectionMatrix. The batch converters precompute axis
 * ranges and coefficients once and then fill each output slot in a Parallel.For.
 */
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D : View3DBase
    {
        #region GetAll3DSeries

        /// <summary>
        /// Gets all 3D series.
        /// </summary>
        /// <returns>Returns list of series.</returns>
        public List<SeriesBase3D> GetAll3DSeries()
        {
            // Copies the z-ordered series sequence into a new list inside the using block, so the
            // ordering object is disposed once copying is done and the returned list stays usable
            // afterwards.
            List<SeriesBase3D> listOut = new List<SeriesBase3D>();
            using (var seriesZ = GetSeriesZOrderingChecked())
            {
                listOut.AddRange(seriesZ);
            }
            return listOut;
        }

        #endregion

        #region GetAllBut3DSurfaceSeries

        /// <summary>
        /// Gets all 3D series but surface series.
        /// </summary>
        /// <returns>Returns list of series.</returns>
        public List<SeriesBase3D> GetAllBut3DSurfaceSeries()
        {
            // Gathers point-line series first and bar series second, leaving out every surface
            // kind; a null backing list is skipped, so with neither list set the result is an
            // empty list, not null.
            List<SeriesBase3D> listOut = new List<SeriesBase3D>();

            if (m_listPointLineSeries3D != null)
            {
                foreach (SeriesBase3D series in m_listPointLineSeries3D)
                {
                    listOut.Add(series);
                }
            }

            if (m_listBarSeries3D != null)
            {
                foreach (SeriesBase3D series in m_listBarSeries3D)
                {
                    listOut.Add(series);
                }
            }

            return listOut;
        }

        #endregion

        #region GetZoomPanOptions3D

        internal override ZoomPanOptions3DBase GetZoomPanOptions3D()
        {
            return m_zoomPanOptions;
        }

        #endregion

        #region CameraViewChanged Event

        [Description("Camera viewpoint has changed.")]
        public new event CameraViewChangedHandler CameraViewChanged;

        #endregion

        #region DimensionsChanged Event

        [Description("Dimensions have changed.")]
        public new event DimensionsChangedHandler DimensionsChanged;

        #endregion

        #region GetAll3DSurfaceSeries

        /// <summary>
        /// Gets all 3D series.
        /// </summary>
        /// <returns>Returns list of series.</returns>
        public List<SurfaceSeries3DBase> GetAll3DSurfaceSeries()
        {
            // Result order is waterfall, then surface grid, then surface mesh; each null backing
            // list is skipped, so the method returns an empty list rather than null when none is
            // set.
            List<SurfaceSeries3DBase> listOut = new List<SurfaceSeries3DBase>();

            if (m_listWaterfallSeries3D != null)
            {
                foreach (SurfaceSeries3DBase series in m_listWaterfallSeries3D)
                {
                    listOut.Add(series);
                }
            }

            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceSeries3DBase series in m_listSurfaceGridSeries3D)
                {
                    listOut.Add(series);
                }
            }

            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceSeries3DBase series in m_listSurfaceMeshSeries3D)
                {
                    listOut.Add(series);
                }
            }

            return listOut;
        }

        #endregion

        #region GetAll3DBarSeries

        /// <summary>
        /// Returns a copy of the bar series list, or an empty list when it is null, so
        /// FreeBarsDrawData can iterate it without a null check.
        /// </summary>
        internal List<BarSeries3D> GetAll3DBarSeries()
        {
            List<BarSeries3D> listOut = new List<BarSeries3D>();

            if (m_listBarSeries3D != null)
                foreach (BarSeries3D series in m_listBarSeries3D)
                    listOut.Add(series);

            return listOut;
        }

        #endregion
        #region GetAllMeshModels

        /// <summary>
        /// Returns a new list holding the same MeshModel references as m_listMeshModels, or an
        /// empty list when that field is null.
        /// </summary>
        internal List<MeshModel> GetAllMeshModels()
        {
            List<MeshModel> listMeshModels = new List<MeshModel>();

            if (m_listMeshModels != null)
                foreach (MeshModel meshModel in m_listMeshModels)
                    listMeshModels.Add(meshModel);

            return listMeshModels;
        }

        #endregion

        #region GetAllVolumeModels

        /// <summary>
        /// Returns a new list holding the same VolumeModel references as m_listVolumeModels, or an
        /// empty list when that field is null.
        /// </summary>
        internal List<VolumeModel> GetAllVolumeModels()
        {
            List<VolumeModel> listVolumeModels = new List<VolumeModel>();

            if (m_listVolumeModels != null)
                foreach (VolumeModel volumeModel in m_listVolumeModels)
                    listVolumeModels.Add(volumeModel);

            return listVolumeModels;
        }

        #endregion

        #region HandleMarginsChanged

        protected override void HandleMarginsChanged()
        {
            // Base handling runs first so the margin change is processed before the animation path
            // is released.
            base.HandleMarginsChanged();

            // The animation path is released only when m_base is set; with m_base null, only the
            // base handling runs.
            if (m_base != null)
            {
                FreeAnimationPath();
            }
        }

        #endregion

        #region FreeSeriesDrawData

        internal override void FreeSeriesDrawData(bool force = false)
        {
            // Walks the same z-ordered set that GetAll3DSeries returns, so every series in that
            // set drops its draw data; the force argument does not change what this body does.
            List<SeriesBase3D> listSeries = GetAll3DSeries();

            foreach (SeriesBase3D series in listSeries)
            {
                series.FreeSeriesDrawData();
            }

            // Annotations are freed after the series, with every annotation releasing all of its
            // draw data types.
            FreeAnnotationsDrawData();
        }

        #endregion

        #region FreeBarsDrawData

        internal void FreeBarsDrawData()
        {
            // Only bar series are freed here; point-line and surface series keep their draw data.
            List<BarSeries3D> listSeries = GetAll3DBarSeries();

            foreach (BarSeries3D series in listSeries)
            {
                series.FreeSeriesDrawData();
            }
        }

        #endregion

        #region FreeMeshModelsDrawData

        internal void FreeMeshModelsDrawData()
        {
            // Draw data of mesh models is released here; prepared draw data is a separate cache
            // freed by FreeMeshModelsPreparedDrawData.
            if (m_listMeshModels != null)
            {
                foreach (MeshModel model in m_listMeshModels)
                {
                    model.FreeSeriesDrawData();
                }
            }
        }

        #endregion

        #region FreeVolumeModelsDrawData

        internal void FreeVolumeModelsDrawData()
        {
            // Draw data of volume models is released here; prepared draw data is freed separately
            // by FreeVolumeModelsPreparedDrawData.
            if (m_listVolumeModels != null)
            {
                foreach (VolumeModel model in m_listVolumeModels)
                {
                    model.FreeSeriesDrawData();
                }
            }
        }

        #endregion

        #region FreeMeshModelsPreparedDrawData

        internal void FreeMeshModelsPreparedDrawData()
        {
            // Releases only the prepared draw data of each mesh model, leaving what
            // FreeMeshModelsDrawData frees untouched.
            if (m_listMeshModels != null)
            {
                foreach (MeshModel model in m_listMeshModels)
                {
                    model.FreePreparedDrawData();
                }
            }
        }

        #endregion

        #region FreeVolumeModelsPreparedDrawData

        internal void FreeVolumeModelsPreparedDrawData()
        {
            // Releases only the prepared draw data of each volume model, leaving what
            // FreeVolumeModelsDrawData frees untouched.
            if (m_listVolumeModels != null)
            {
                foreach (VolumeModel model in m_listVolumeModels)
                {
                    model.FreePreparedDrawData();
                }
            }
        }

        #endregion

        #region FreeEmbeddedSeriesData

        internal override void FreeEmbeddedSeriesData()
        {
            // Uses the z-ordered series set and calls FreeEmbeddedData on each series, which is a
            // separate step from freeing draw data.
            List<SeriesBase3D> listSeries = GetAll3DSeries();

            foreach (SeriesBase3D series in listSeries)
            {
                series.FreeEmbeddedData();
            }
        }

        #endregion

        #region FreePolygonsDrawData

        internal void FreePolygonsDrawData()
        {
            // Does nothing when the polygon list is null; otherwise each polygon frees its series
            // draw data.
            if (m_listPolygons != null)
            {
                foreach (Polygon3D polygon in m_listPolygons)
                {
                    polygon.FreeSeriesDrawData();
                }
            }
        }

        #endregion

        #region FreeRectanglesDrawData

        internal void FreeRectanglesDrawData()
        {
            // Does nothing when the rectangle list is null; otherwise each rectangle frees its
            // draw data through FreeDrawData.
            if (m_listRectangles != null)
            {
                foreach (Rectangle3D rectangle in m_listRectangles)
                {
                    rectangle.FreeDrawData();
                }
            }
        }

        #endregion

        #region GetSeriesForAutoFit

        internal override List<SeriesBase3D> GetSeriesForAutoFit()
        {
            // The capacity of 10 only presizes the list; it grows as needed. Series are visited in
            // the order point-line, bar, surface grid, surface mesh, waterfall, and a series is
            // added only when its m_bIncludeInAutoFit flag is true, so a chart whose series all
            // opt out yields an empty list.
            List<SeriesBase3D> listOut = new List<SeriesBase3D>(10);

            if (m_listPointLineSeries3D != null)
            {
                foreach (SeriesBase3D series in m_listPointLineSeries3D)
                {
                    if (series.m_bIncludeInAutoFit)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listBarSeries3D != null)
            {
                foreach (SeriesBase3D series in m_listBarSeries3D)
                {
                    if (series.m_bIncludeInAutoFit)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                {
                    if (series.m_bIncludeInAutoFit)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                {
                    if (series.m_bIncludeInAutoFit)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listWaterfallSeries3D != null)
            {
                foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                {
                    if (series.m_bIncludeInAutoFit)
                    {
                        listOut.Add(series);
                    }
                }
            }

            return listOut;
        }

        #endregion

        #region FreeAnnotationsDrawData

        protected override void FreeAnnotationsDrawData()
        {
            // A null annotation list means there is nothing to free, so the method returns at
            // once.
            if (m_listAnnotations == null)
            {
                return;
            }
            foreach (Annotation3D ann in m_listAnnotations)
            {
                // FreeTypes.All asks each annotation to drop every kind of draw data it caches.
                ann.FreeDrawData(Annotation3D.FreeTypes.All);
            }
        }

        #endregion

        #region FreePointMarkersForEnabledDrawPoints

        void FreePointMarkersForEnabledDrawPoints()
        {
            // Calls FreeSeriesDrawData on each point-line series, so all of that series' draw data
            // is released, not only its markers.
            if (m_listPointLineSeries3D != null)
            {
                foreach (PointLineSeries3D series in m_listPointLineSeries3D)
                {
                    series.FreeSeriesDrawData();
                }
            }
        }

        #endregion

        #region Get3DSeriesOfAxis

        /// <summary>
        /// Gets list of series of axis.
        /// </summary>
        /// <param name="axis">Axis.</param>
        /// <returns>List of matching series.</returns>
        public List<SeriesBase3D> Get3DSeriesOfAxis(Axis3DBase axis)
        {
            // Scans surface grid, surface mesh, waterfall, point-line and bar series in that
            // order. For each one, FindAxis(this) binds its axes against this view,
            // CheckAxisValues runs when any axis is still null, and the series is added when any
            // of its three axes is the same instance as the argument. A series is added at most
            // once per list because the three axis tests are joined by OR.
            List<SeriesBase3D> listOut = new List<SeriesBase3D>();

            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                {
                    if (series != null)
                    {
                        // Resolves the series' axis references against this view before comparing,
                        // so the match is made against the current axes of this chart.
                        series.FindAxis(this);
                    }
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        // Runs only when FindAxis left at least one axis unset, giving the series
                        // another chance to fill its axis references before the comparison.
                        series.CheckAxisValues();
                    }

                    // Comparison is by reference, so an axis from another view never matches even
                    // if its settings are the same.
                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        listOut.Add(series);
                    }
                }
            }
            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                {
                    if (series != null)
                    {
                        // Same binding step as for grid series: the axes are resolved against this
                        // view before the match.
                        series.FindAxis(this);
                    }
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        series.CheckAxisValues();
                    }

                    // A surface mesh series matches when any of its X, Y or Z axes is the given
                    // axis.
                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        listOut.Add(series);
                    }
                }
            }
            if (m_listWaterfallSeries3D != null)
            {
                foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                {
                    if (series != null)
                    {
                        // Waterfall series go through the same FindAxis, CheckAxisValues and match
                        // sequence as the grid and mesh series.
                        series.FindAxis(this);
                    }
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        series.CheckAxisValues();
                    }

                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listPointLineSeries3D != null)
            {
                foreach (PointLineSeries3D series in m_listPointLineSeries3D)
                {
                    if (series != null)
                    {
                        // Point-line series go through the same binding and match sequence as the
                        // surface series above.
                        series.FindAxis(this);
                    }
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        series.CheckAxisValues();
                    }

                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        listOut.Add(series);
                    }
                }
            }

            if (m_listBarSeries3D != null)
            {
                foreach (BarSeries3D series in m_listBarSeries3D)
                {
                    if (series != null)
                    {
                        // Bar series are checked last, so in the result they follow every surface
                        // and point-line series that matched.
                        series.FindAxis(this);
                    }
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        series.CheckAxisValues();
                    }

                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        listOut.Add(series);
                    }
                }
            }

            return listOut;
        }

        #endregion

        #region FreeAxisResults

        private void FreeAxisResults(Axis3DBase axis)
        {
            // Gets the series bound to this axis; the loop below still repeats the null-axis and
            // axis-match checks before freeing each one.
            List<SeriesBase3D> listSeries = Get3DSeriesOfAxis(axis);

            // Free data in series drawing.
            foreach (SeriesBase3D series in listSeries)
            {
                if (series != null)
                {
                    // Resolves axes again only when one is missing, so series that are already
                    // bound are not rebound here.
                    if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
                    {
                        series.FindAxis(this);
                    }
                    if (series.XAxis == axis || series.YAxis == axis || series.ZAxis == axis)
                    {
                        // Freed draw data has to be rebuilt before the next render with the
                        // changed axis.
                        series.FreeSeriesDrawData();
                    }

                    // Changes on a Y axis also drop the light slice of surface series, which the
                    // code ties to the Y dimension.
                    if (series is SurfaceSeries3DBase && axis.m_dimension == AxisDimension3D.Y)
                    {
                        ((SurfaceSeries3DBase)series).FreeLightSlice();
                    }
                }
            }

            // Free data in annotations drawing.
            foreach (Annotation3D annotation in m_listAnnotations)
            {
                // Annotations are handled like series: axes are resolved when missing, and all
                // draw data is dropped when any of the three axes is the given one.
                if (annotation != null)
                {
                    if (annotation.XAxis == null || annotation.YAxis == null || annotation.ZAxis == null)
                    {
                        annotation.FindAxis(this);
                    }
                    if (annotation.XAxis == axis || annotation.YAxis == axis || annotation.ZAxis == axis)
                    {
                        annotation.FreeDrawData(Annotation3D.FreeTypes.All);
                    }
                }
            }
        }

        #endregion

        #region FreeAxisGridWallResults

        private void FreeAxisGridWallResults(Axis3DBase axis)
        {
            // Each grid wall returned by the axis drops its blend data, so the walls redo blending
            // after the axis change.
            List<WallBase> gridWalls = axis.GetGridWalls();
            foreach (WallBase wall in gridWalls)
            {
                wall.FreeBlendData();
            }
        }

        #endregion

        #region Point3DToCoordW

        internal SharpDX.Vector3 Point3DToCoordW(double x, double y, double z, SeriesBase3D series)
        {
            // When an axis is missing, CheckAxisValues gets a chance to fill it in before the
            // conversion.
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                series.CheckAxisValues();
            }
            //
            // Still not valid, return.
            //
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                // If any axis is still missing after that, the origin vector is returned instead
                // of running the conversion with a null axis.
                return new SharpDX.Vector3(0.0f, 0.0f, 0.0f);
            }

            // With all three axes known, the axis-based overload does the actual mapping.
            return Point3DToCoordW(x, y, z, series.XAxis, series.YAxis, series.ZAxis);
        }

        #endregion

        #region ConvertSeriesValueTo3DWorldCoord

        /// <summary>
        /// Converts series values to 3D world coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="x">Value.</param>
        /// <param name="y">Value.</param>
        /// <param name="z">Value.</param>
        /// <returns>Returns 3D world coordinates.</returns>
        public PointDouble3D ConvertSeriesValueTo3DWorldCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Axis references are checked and filled in first, because each of the three
            // conversions below reads one axis of the series.
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                series.CheckAxisValues();
            }

            // Each axis maps its value into 0 to the view's extent on that axis; m_dimensions
            // holds the X, Y and Z extents of the 3D box.
            double x1 = series.XAxis.ValueToCoordRelative(x, m_dimensions.m_fX);
            double y1 = series.YAxis.ValueToCoordRelative(y, m_dimensions.m_fY);
            double z1 = series.ZAxis.ValueToCoordRelative(z, m_dimensions.m_fZ);

            return new PointDouble3D(x1, y1, z1);
        }

        #endregion

        #region ConvertSeriesPointsTo3DWorldCoords

        /// <summary>
        /// Converts series points to 3D world coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns 3D world coordinates.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPointCompact3D[] points)
        {
            // The three public overloads differ only in element type and all pass through to the
            // generic method, which recognises exactly these three array types.
            return ConvertSeriesPointsTo3DWorldCoords<SeriesPointCompact3D>(series, points);
        }

        /// <summary>
        /// Converts series points to 3D world coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns 3D world coordinates.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPointCompactColored3D[] points)
        {
            return ConvertSeriesPointsTo3DWorldCoords<SeriesPointCompactColored3D>(series, points);
        }

        /// <summary>
        /// Converts series points to 3D world coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns 3D world coordinates.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPoint3D[] points)
        {
            return ConvertSeriesPointsTo3DWorldCoords<SeriesPoint3D>(series, points);
        }

        /// <summary>
        /// Converts series values to 3D world coordinates.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns 3D world coordinates.</returns>
        CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords<T>(SeriesBase3D series, T[] points)
        {
            // A null or empty input gives null, not an empty array, so callers must test the
            // result for null.
            int count = points != null ? points.Length : 0;
            if (count <= 0 || points == null)
            {
                return null;
            }

            // Axis references are filled in when missing, because their ranges, scale types and
            // reversal flags are read below.
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                series.CheckAxisValues();
            }

            CoordXYZ[] listPointsOut = new CoordXYZ[count];

            // Each axis is cast to its concrete type to reach fields such as m_dMinimum,
            // m_dMaximum, m_bReversed and m_scaleType.
            AxisX3D axisX = series.XAxis as AxisX3D;
            AxisY3D axisY = series.YAxis as AxisY3D;
            AxisZ3D axisZ = series.ZAxis as AxisZ3D;

            // The world box extents are read once and captured by the parallel loop, so every
            // point uses the same dimensions.
            double fRange3dX = m_dimensions.m_fX;
            double fRange3dY = m_dimensions.m_fY;
            double fRange3dZ = m_dimensions.m_fZ;

            double dMinX = axisX.m_dMinimum;
            double dMaxX = axisX.m_dMaximum;
            double dValueDeltaX = dMaxX - dMinX;

            double dMinY = axisY.m_dMinimum;
            double dMaxY = axisY.m_dMaximum;
            double dValueDeltaY = dMaxY - dMinY;

            double dMinZ = axisZ.m_dMinimum;
            double dMaxZ = axisZ.m_dMaximum;
            double dValueDeltaZ = dMaxZ - dMinZ;

            // A zero-width value range leaves the coefficient at 0, so linear points on that axis
            // map to 0 instead of dividing by zero. Example: minimum 0, maximum 100 and extent 200
            // give a coefficient of 2.
            double fCoeffX = 0;
            if (dValueDeltaX != 0)
            {
                fCoeffX = fRange3dX / dValueDeltaX;
            }
            double fCoeffY = 0;
            if (dValueDeltaY != 0)
            {
                fCoeffY = fRange3dY / dValueDeltaY;
            }
            double fCoeffZ = 0;
            if (dValueDeltaZ != 0)
            {
                fCoeffZ = fRange3dZ / dValueDeltaZ;
            }

            // Reversal flags and scale types are read into locals before the loop so each parallel
            // iteration reads the same settings.
            bool bAxesReversedX = axisX.m_bReversed;
            bool bAxesReversedY = axisY.m_bReversed;
            bool bAxesReversedZ = axisZ.m_bReversed;

            bool bAxisScaleLinearX = axisX.m_scaleType == ScaleType.Linear;
            bool bAxisScaleLinearY = axisY.m_scaleType == ScaleType.Linear;
            bool bAxisScaleLinearZ = axisZ.m_scaleType == ScaleType.Linear;

            //
            // Check type of array.
            //
            SeriesPoint3D[] arrSeriesPoint3D = null;
            SeriesPointCompact3D[] arrSeriesPointCompact3D = null;
            SeriesPointCompactColored3D[] arrSeriesPointCompactColored3D = null;

            // The cast goes through object because a generic T[] cannot be tested or cast directly
            // to a concrete array type. Exactly one of the three typed references ends up
            // non-null, and the loop reads from that one.
            if ((object)points is SeriesPoint3D[])
            {
                arrSeriesPoint3D = (object)points as SeriesPoint3D[];
            }
            else if ((object)points is SeriesPointCompact3D[])
            {
                arrSeriesPointCompact3D = (object)points as SeriesPointCompact3D[];
            }
            else if ((object)points is SeriesPointCompactColored3D[])
            {
                arrSeriesPointCompactColored3D = (object)points as SeriesPointCompactColored3D[];
            }
            // End of Check type of array.

            //
            // Check what is applicable for our array.
            //
            bool bDataBreakingEnabled = false;
            // Data breaking is off by default; only point-line series can turn it on below.
            bool bByAxisX = false;
            double dValueDataBreaking = 0;

            if (series is PointLineSeries3D)
            {
                PointLineSeries3D pls = (series as PointLineSeries3D);
                // The effective flag from the series decides whether breaking applies; the axis
                // choice and threshold are read only when it is on.
                bDataBreakingEnabled = pls.GetDataBreakingEnabledEffective();

                if (bDataBreakingEnabled)
                {
                    // m_eAxisXY decides whether the threshold is tested against X (true) or Y
                    // (false).
                    bByAxisX = pls.m_dataBreaking.m_eAxisXY;
                    dValueDataBreaking = pls.m_dataBreaking.m_dValue;
                }
            }

            // Each iteration writes only its own index of the output array, and the captured
            // locals are only read, so the iterations share no mutable state.
            Parallel.For(0, count, ParallelHelper.Options, (int index) =>
            {
                double x = 0;
                double y = 0;
                double z = 0;

                // SeriesPoint3D keeps X and Y in its embedded m_seriesPoint and Z in
                // m_SeriesPoint3D.m_fPositionZ, while the compact types hold all three as fields.
                if (arrSeriesPoint3D != null)
                {
                    x = arrSeriesPoint3D[index].m_seriesPoint.m_fX;
                    y = arrSeriesPoint3D[index].m_seriesPoint.m_fY;
                    z = arrSeriesPoint3D[index].m_SeriesPoint3D.m_fPositionZ;
                }
                else if (arrSeriesPointCompact3D != null)
                {
                    x = arrSeriesPointCompact3D[index].m_fX;
                    y = arrSeriesPointCompact3D[index].m_fY;
                    z = arrSeriesPointCompact3D[index].m_fZ;
                }
                else if (arrSeriesPointCompactColored3D != null)
                {
                    x = arrSeriesPointCompactColored3D[index].m_fX;
                    y = arrSeriesPointCompactColored3D[index].m_fY;
                    z = arrSeriesPointCompactColored3D[index].m_fZ;
                }

                // For data breaking.
                bool bCalcThisPoint = true;
                // A point whose tested value lies below the threshold is not converted. Example:
                // with breaking by X and a threshold of 5, x = 3 is skipped and x = 5 is
                // converted.
                if (bDataBreakingEnabled)
                {
                    if (bByAxisX)
                    {
                        if (x < dValueDataBreaking)
                        {
                            bCalcThisPoint = false;
                        }
                    }
                    else
                    {
                        if (y < dValueDataBreaking)
                        {
                            bCalcThisPoint = false;
                        }
                    }
                }

                // Skipped points keep these zeros, so they appear in the output as (0, 0, 0) at
                // their original index, which keeps indices aligned with the input.
                double x1 = 0;
                double y1 = 0;
                double z1 = 0;

                if (bCalcThisPoint)
                {
                    if (bAxisScaleLinearX)
                    {
                        // Linear mapping: with minimum 10, maximum 110 and extent 200 the
                        // coefficient is 2, so the value 60 maps to (60 - 10) * 2 = 100.
                        x1 = (x - dMinX) * fCoeffX;
                    }
                    else
                    {
                        // For non-linear scales the value is first put into internal axis space by
                        // AxisScaleHelper.Value2Axis, then placed proportionally between the
                        // internal minimum and maximum and scaled to the extent.
                        x1 = fRange3dX * (AxisScaleHelper.Value2Axis(x, axisX) - axisX.m_dAxisMinValueInternal) / (axisX.m_dAxisMaxValueInternal - axisX.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedX)
                    {
                        // Reversal mirrors the coordinate inside the extent: with extent 200, a
                        // coordinate of 50 becomes 150.
                        x1 = fRange3dX - x1;
                    }

                    if (bAxisScaleLinearY)
                    {
                        // Y uses the same linear or helper mapping and the same mirroring as X,
                        // with the Y range and extent.
                        y1 = (y - dMinY) * fCoeffY;
                    }
                    else
                    {
                        y1 = fRange3dY * (AxisScaleHelper.Value2Axis(y, axisY) - axisY.m_dAxisMinValueInternal) / (axisY.m_dAxisMaxValueInternal - axisY.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedY)
                    {
                        y1 = fRange3dY - y1;
                    }

                    if (bAxisScaleLinearZ)
                    {
                        // Z follows the same pattern with the Z range and extent.
                        z1 = (z - dMinZ) * fCoeffZ;
                    }
                    else
                    {
                        z1 = fRange3dZ * (AxisScaleHelper.Value2Axis(z, axisZ) - axisZ.m_dAxisMinValueInternal) / (axisZ.m_dAxisMaxValueInternal - axisZ.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedZ)
                    {
                        z1 = fRange3dZ - z1;
                    }
                }

                // World coordinates go into the output in input order because each iteration
                // writes to its own index.
                listPointsOut[index] = new CoordXYZ(x1, y1, z1);
            });

            return listPointsOut;
        }

        #endregion

        #region Convert3DWorldCoordToSeriesValue

        /// <summary>
        /// Converts 3D world coordinates to series values.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="x">Coordinate.</param>
        /// <param name="y">Coordinate.</param>
        /// <param name="z">Coordinate.</param>
        /// <returns>Returns series values.</returns>
        public PointDouble3D Convert3DWorldCoordToSeriesValue(SeriesBase3D series, double x, double y, double z)
        {
            // Inverse of ConvertSeriesValueTo3DWorldCoord: each axis turns a coordinate within its
            // extent back into an axis value.
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                series.CheckAxisValues();
            }

            double x1 = series.XAxis.CoordToValueRelative(x, m_dimensions.m_fX);
            double y1 = series.YAxis.CoordToValueRelative(y, m_dimensions.m_fY);
            double z1 = series.ZAxis.CoordToValueRelative(z, m_dimensions.m_fZ);

            return new PointDouble3D(x1, y1, z1);
        }

        #endregion

        #region ConvertSeriesValueRangesTo3DWorldRanges

        /// <summary>
        /// Converts series value ranges to 3D world ranges.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="xValueRange">Range.</param>
        /// <param name="yValueRange">Range.</param>
        /// <param name="zValueRange">Range.</param>
        /// <returns>Returns difference between series values.</returns>
        public PointDouble3D ConvertSeriesValueRangesTo3DWorldRanges(SeriesBase3D series, double xValueRange, double yValueRange, double zValueRange)
        {
            // Range conversion is rejected when any axis is logarithmic and throws an exception
            // before any conversion runs.
            if (series.XAxis.m_scaleType == ScaleType.Logarithmic
                || series.YAxis.m_scaleType == ScaleType.Logarithmic
                || series.ZAxis.m_scaleType == ScaleType.Logarithmic)
            {
                throw new Exception(Strings.ERROR_LOGARITHMIC_SCALE_NOT_SUPPORTED);
            }

            // Converts two points placed symmetrically around zero, half a range apart on each
            // side. Example: on a linear X axis with a coefficient of 2, an xValueRange of 10
            // converts -5 and 5, which lie 20 world units apart.
            PointDouble3D pt1 = ConvertSeriesValueTo3DWorldCoord(series, -xValueRange / 2.0, -yValueRange / 2.0, -zValueRange / 2.0);
            PointDouble3D pt2 = ConvertSeriesValueTo3DWorldCoord(series, xValueRange / 2.0, yValueRange / 2.0, zValueRange / 2.0);

            // Absolute differences keep the result positive even when a reversed axis turns the
            // order of the two points around.
            return new PointDouble3D(Math.Abs(pt1.X - pt2.X), Math.Abs(pt1.Y - pt2.Y), Math.Abs(pt1.Z - pt2.Z));
        }

        #endregion

        #region ConvertSeriesValueToScreenCoord

        /// <summary>
        /// Converts series values to screen coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="x">Value.</param>
        /// <param name="y">Value.</param>
        /// <param name="z">Value.</param>
        /// <returns>Returns screen coordinates.</returns>
        public PointInt ConvertSeriesValueToScreenCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Axis references are filled in when missing, because each axis converts its own value
            // below.
            if (series.XAxis == null || series.YAxis == null || series.ZAxis == null)
            {
                series.CheckAxisValues();
            }

            // ChartArea is read once so the width and height used below come from the same
            // rectangle.
            var chartArea = ChartArea;
            float fChartWidth = chartArea.Width;
            float fChartHeight = chartArea.Height;

            // TransformCoordinate applies the camera's combined matrix and divides by w, giving
            // device coordinates in which the visible area spans -1 to 1 on X and Y.
            SharpDX.Vector3 meast = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(
                (float)series.XAxis.ValueToCoordRelative(x, m_dimensions.m_fX),
                (float)series.YAxis.ValueToCoordRelative(y, m_dimensions.m_fY),
                (float)series.ZAxis.ValueToCoordRelative(z, m_dimensions.m_fZ)),
                m_camera.WorldViewProjectionMatrix);

            // Device X of -1 to 1 is stretched across the chart width and moved by the left
            // margin; Y is flipped because screen Y grows downward. Example: width 800, height
            // 600, meast (0.5, 0.5) and zero margins give pixel (600, 150).
            int x1 = MathRoutines.RoundToInt(fChartWidth / 2 * meast.X + fChartWidth / 2 + m_iMarginLeft);
            // The vertical offset comes from m_iMarginTop, in the same way as the horizontal
            // offset comes from m_iMarginLeft.
            int y1 = MathRoutines.RoundToInt(fChartHeight / 2 + m_iMarginTop - meast.Y * fChartHeight / 2);

            return new PointInt(x1, y1);
        }

        #endregion

        #region ConvertAnnotation3DValueToScreenCoord

        internal PointInt ConvertAnnotationValueToScreenCoord(Axis3DBinding axisBinding, double x, double y, double z)
        {
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;

            // Primary uses the primary X, Y and Z axes; any other binding value uses the secondary
            // set.
            if (axisBinding == Axis3DBinding.Primary)
            {
                axisX = m_XAxisPrimary3D;
                axisY = m_YAxisPrimary3D;
                axisZ = m_ZAxisPrimary3D;
            }
            else
            {
                axisX = m_XAxisSecondary3D;
                axisY = m_YAxisSecondary3D;
                axisZ = m_ZAxisSecondary3D;
            }

            var chartArea = ChartArea;
            float fChartWidth = chartArea.Width;
            float fChartHeight = chartArea.Height;
            // Here the offsets come from the left and top of ChartArea rather than from the margin
            // fields.
            float marginLeft = chartArea.Left;
            float marginTop = chartArea.Top;

            // Same projection path as for series: value to world coordinate per axis, then through
            // the camera matrix with perspective division.
            SharpDX.Vector3 meast = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(
                (float)axisX.ValueToCoordRelative(x, m_dimensions.m_fX),
                (float)axisY.ValueToCoordRelative(y, m_dimensions.m_fY),
                (float)axisZ.ValueToCoordRelative(z, m_dimensions.m_fZ)),
                m_camera.WorldViewProjectionMatrix);

            // Device coordinates are mapped to pixels with the same formula as for series values,
            // Y flipped, rounded to whole pixels.
            int x1 = MathRoutines.RoundToInt(fChartWidth / 2 * meast.X + fChartWidth / 2 + marginLeft);
            int y1 = MathRoutines.RoundToInt(fChartHeight / 2 + marginTop - meast.Y * fChartHeight / 2);

            return new PointInt(x1, y1);
        }

        #endregion

        #region ConvertSeriesPointsToScreenCoords

        /// <summary>
        /// Converts series points to screen coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns screen coordinates.</returns>
        public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPointCompact3D[] points)
        {
            // The three public overloads pass their arrays to the generic IList method, which also
            // recognises Point3DWithIndex lists.
            return ConvertSeriesPointsToScreenCoords<SeriesPointCompact3D>(series, points);
        }

        /// <summary>
        /// Converts series points to screen coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns screen coordinates.</returns>
        public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPointCompactColored3D[] points)
        {
            return ConvertSeriesPointsToScreenCoords<SeriesPointCompactColored3D>(series, points);
        }

        /// <summary>
        /// Converts series points to screen coordinates.
        /// </summary>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns screen coordinates.</returns>
        public PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, SeriesPoint3D[] points)
        {
            return ConvertSeriesPointsToScreenCoords<SeriesPoint3D>(series, points);
        }

        /// <summary>
        /// Converts series points to screen coordinates.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="series">Series.</param>
        /// <param name="points">Points.</param>
        /// <returns>Returns screen coordinates.</returns>
        internal PointInt[] ConvertSeriesPointsToScreenCoords<T>(SeriesBase3D series, IList<T> points)
        {
            // Takes IList so arrays and lists are both accepted; a null or empty input gives null
            // rather than an empty array.
            if (points == null || points.Count < 1)
            {
                return null;
            }

            IList<SeriesPoint3D> arrSeriesPoint3D = null;
            IList<PointLineSeries3D.Point3DWithIndex> listPoint3DWithIndex = null;
            IList<SeriesPointCompact3D> arrSeriesPointCompact3D = null;
            IList<SeriesPointCompactColored3D> arrSeriesPointCompactColored3D = null;

            // Exactly one typed view of the input is set, and the loop reads coordinates from it;
            // an element type not in this chain leaves all four views null and the coordinates at
            // zero.
            if (points is IList<SeriesPoint3D>)
            {
                arrSeriesPoint3D = points as IList<SeriesPoint3D>;
            }
            else if (points is IList<PointLineSeries3D.Point3DWithIndex>)
            {
                listPoint3DWithIndex = points as IList<PointLineSeries3D.Point3DWithIndex>;
            }
            else if (points is IList<SeriesPointCompact3D>)
            {
                arrSeriesPointCompact3D = points as IList<SeriesPointCompact3D>;
            }
            else if (points is IList<SeriesPointCompactColored3D>)
            {
                arrSeriesPointCompactColored3D = points as IList<SeriesPointCompactColored3D>;
            }

            int count = points.Count;
            PointInt[] listPointsOut = new PointInt[count];

            // Chart size and position are read once into locals that the parallel loop captures.
            System.Drawing.RectangleF chartArea = ChartArea;
            float chartWidth = chartArea.Width;
            float chartHeight = chartArea.Height;
            float chartLeft = chartArea.Left;
            float chartTop = chartArea.Top;

            // Axis ranges, coefficients, reversal flags and scale types are prepared exactly as in
            // the world-coordinate conversion, so both methods place a value at the same world
            // position.
            AxisX3D axisX = series.XAxis as AxisX3D;
            AxisY3D axisY = series.YAxis as AxisY3D;
            AxisZ3D axisZ = series.ZAxis as AxisZ3D;

            double fRange3dX = m_dimensions.m_fX;
            double fRange3dY = m_dimensions.m_fY;
            double fRange3dZ = m_dimensions.m_fZ;

            double dMinX = axisX.m_dMinimum;
            double dMaxX = axisX.m_dMaximum;
            double dValueDeltaX = dMaxX - dMinX;

            double dMinY = axisY.m_dMinimum;
            double dMaxY = axisY.m_dMaximum;
            double dValueDeltaY = dMaxY - dMinY;

            double dMinZ = axisZ.m_dMinimum;
            double dMaxZ = axisZ.m_dMaximum;
            double dValueDeltaZ = dMaxZ - dMinZ;

            // As in the world conversion, a zero-width range gives a coefficient of 0 instead of a
            // division by zero.
            double fCoeffX = 0;
            if (dValueDeltaX != 0)
            {
                fCoeffX = fRange3dX / dValueDeltaX;
            }
            double fCoeffY = 0;
            if (dValueDeltaY != 0)
            {
                fCoeffY = fRange3dY / dValueDeltaY;
            }
            double fCoeffZ = 0;
            if (dValueDeltaZ != 0)
            {
                fCoeffZ = fRange3dZ / dValueDeltaZ;
            }

            bool bAxesReversedX = axisX.m_bReversed;
            bool bAxesReversedY = axisY.m_bReversed;
            bool bAxesReversedZ = axisZ.m_bReversed;

            bool bAxisScaleLinearX = axisX.m_scaleType == ScaleType.Linear;
            bool bAxisScaleLinearY = axisY.m_scaleType == ScaleType.Linear;
            bool bAxisScaleLinearZ = axisZ.m_scaleType == ScaleType.Linear;

            //
            // Check what is applicable for our array.
            //
            bool bDataBreakingEnabled = false;
            bool bByAxisX = false;
            double dValueDataBreaking = 0;

            // Data breaking applies only to point-line series, with the same threshold test as in
            // the world conversion.
            if (series is PointLineSeries3D)
            {
                PointLineSeries3D pls = (series as PointLineSeries3D);
                bDataBreakingEnabled = pls.GetDataBreakingEnabledEffective();

                if (bDataBreakingEnabled)
                {
                    bByAxisX = pls.m_dataBreaking.m_eAxisXY;
                    dValueDataBreaking = pls.m_dataBreaking.m_dValue;
                }
            }

            // The camera matrix is read once before the loop, so every point is projected with the
            // same camera state even if the camera changes while the loop runs.
            var worldViewProjectionMatrix = m_camera.WorldViewProjectionMatrix;
            Parallel.For(0, count, ParallelHelper.Options, (j) =>
            {
                double x = 0;
                double y = 0;
                double z = 0;

                // Point3DWithIndex exposes its coordinates through X, Y and Z properties, unlike
                // the field-based point types.
                if (arrSeriesPoint3D != null)
                {
                    x = arrSeriesPoint3D[j].m_seriesPoint.m_fX;
                    y = arrSeriesPoint3D[j].m_seriesPoint.m_fY;
                    z = arrSeriesPoint3D[j].m_SeriesPoint3D.m_fPositionZ;
                }
                else if (listPoint3DWithIndex != null)
                {
                    x = listPoint3DWithIndex[j].X;
                    y = listPoint3DWithIndex[j].Y;
                    z = listPoint3DWithIndex[j].Z;
                }
                else if (arrSeriesPointCompact3D != null)
                {
                    x = arrSeriesPointCompact3D[j].m_fX;
                    y = arrSeriesPointCompact3D[j].m_fY;
                    z = arrSeriesPointCompact3D[j].m_fZ;
                }
                else if (arrSeriesPointCompactColored3D != null)
                {
                    x = arrSeriesPointCompactColored3D[j].m_fX;
                    y = arrSeriesPointCompactColored3D[j].m_fY;
                    z = arrSeriesPointCompactColored3D[j].m_fZ;
                }

                // For data breaking.
                bool bCalcThisPoint = true;
                // With breaking by Y and a threshold of 0, a point with y = -1 is skipped while y
                // = 0 is projected.
                if (bDataBreakingEnabled)
                {
                    if (bByAxisX)
                    {
                        if (x < dValueDataBreaking)
                        {
                            bCalcThisPoint = false;
                        }
                    }
                    else
                    {
                        if (y < dValueDataBreaking)
                        {
                            bCalcThisPoint = false;
                        }
                    }
                }

                if (bCalcThisPoint)
                {
                    double x1 = 0;
                    double y1 = 0;
                    double z1 = 0;

                    if (bAxisScaleLinearX)
                    {
                        x1 = (x - dMinX) * fCoeffX;
                    }
                    else
                    {
                        x1 = fRange3dX * (AxisScaleHelper.Value2Axis(x, axisX) - axisX.m_dAxisMinValueInternal) / (axisX.m_dAxisMaxValueInternal - axisX.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedX)
                    {
                        x1 = fRange3dX - x1;
                    }

                    if (bAxisScaleLinearY)
                    {
                        y1 = (y - dMinY) * fCoeffY;
                    }
                    else
                    {
                        y1 = fRange3dY * (AxisScaleHelper.Value2Axis(y, axisY) - axisY.m_dAxisMinValueInternal) / (axisY.m_dAxisMaxValueInternal - axisY.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedY)
                    {
                        y1 = fRange3dY - y1;
                    }

                    if (bAxisScaleLinearZ)
                    {
                        z1 = (z - dMinZ) * fCoeffZ;
                    }
                    else
                    {
                        z1 = fRange3dZ * (AxisScaleHelper.Value2Axis(z, axisZ) - axisZ.m_dAxisMinValueInternal) / (axisZ.m_dAxisMaxValueInternal - axisZ.m_dAxisMinValueInternal);
                    }
                    if (bAxesReversedZ)
                    {
                        z1 = fRange3dZ - z1;
                    }

                    // The world coordinate is projected by the camera matrix, and the result is in
                    // device coordinates after the perspective division.
                    SharpDX.Vector3 meast = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3((float)x1, (float)y1, (float)z1), worldViewProjectionMatrix);

                    // Pixel mapping: with width 800, left 20 and meast.X -0.5, the pixel X is 400
                    // * -0.5 + 400 + 20 = 220; Y is flipped around the middle of the chart.
                    listPointsOut[j] = new PointInt(MathRoutines.RoundToInt(chartWidth / 2 * meast.X + chartWidth / 2 + chartLeft),
                                                    MathRoutines.RoundToInt(chartHeight / 2 + chartTop - meast.Y * chartHeight / 2));
                }
                else
                {
                    // Skipped points are written as (0, 0) so the output keeps one entry per input
                    // point at the same index.
                    listPointsOut[j] = new PointInt(0, 0);
                }
            });

            return listPointsOut;
        }

        #endregion

        #region ConvertSeriesPointsToScreenCoords (Point3DWithIndex)

        /// <summary>
        /// Lets internal callers pass a list of Point3DWithIndex directly; it goes to the generic
        /// IList method, which reads X, Y and Z from each element.
        /// </summary>
        internal PointInt[] ConvertSeriesPointsToScreenCoords(SeriesBase3D series, List<PointLineSeries3D.Point3DWithIndex> points)
        {
            return ConvertSeriesPointsToScreenCoords<PointLineSeries3D.Point3DWithIndex>(series, points);
        }

        #endregion
    }
}
