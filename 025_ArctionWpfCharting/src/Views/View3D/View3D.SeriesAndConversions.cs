using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Arction.Wpf.Charting.Axes;
using System.Windows;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Annotations;
using System.Collections;
using System.Drawing;
using SharpDX;
using RectangleF = System.Drawing.RectangleF;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D : View3DBase
    {
        #region Public methods

        #region Series

        /// <summary>
        /// Returns list of series in chart. Returned list is a new allocated object and contains references
        /// to all series in chart.
        /// </summary>
        /// <returns></returns>
        internal ChainedCollection<SeriesBase3D> _GetAll3DSeriesEnumerator()
        {
            // Builds a chained view over the series lists; no series is copied here. The order of
            // appends is the enumeration order callers see.
            ChainedCollection<SeriesBase3D> collection = new ChainedCollection<SeriesBase3D>();

            // Surface grid and mesh series in waterfall mode come first, ahead of waterfall and
            // point line series. The non-waterfall ones follow later, so each surface series
            // appears exactly once. A null list is appended as null rather than skipped.
            collection.Append((m_listSurfaceGridSeries3D != null) ? m_listSurfaceGridSeries3D.FindAll(delegate (SurfaceGridSeries3D a) { return (a.m_bWaterfallMode); }) : null);
            collection.Append((m_listSurfaceMeshSeries3D != null) ? m_listSurfaceMeshSeries3D.FindAll(delegate (SurfaceMeshSeries3D a) { return (a.m_bWaterfallMode); }) : null);
            collection.Append(m_listWaterfallSeries3D);
            collection.Append(m_listPointLineSeries3D);
            collection.Append((m_listSurfaceGridSeries3D != null) ? m_listSurfaceGridSeries3D.FindAll(delegate (SurfaceGridSeries3D a) { return (!a.m_bWaterfallMode); }) : null);
            collection.Append((m_listSurfaceMeshSeries3D != null) ? m_listSurfaceMeshSeries3D.FindAll(delegate (SurfaceMeshSeries3D a) { return (!a.m_bWaterfallMode); }) : null);
            collection.Append(m_listBarSeries3D);

            return collection;
        }

        /// <summary>
        /// Returns list of series in chart. Returned list is a new allocated object and contains references
        /// to all series in chart.
        /// </summary>
        /// <returns></returns>
        public List<SeriesBase3D> GetAll3DSeries()
        {
            // The chained collection is copied into a plain List, so a caller can change the
            // returned list without touching the view's own series lists.
            var tmpList = _GetAll3DSeriesEnumerator();

            List<SeriesBase3D> list = new List<SeriesBase3D>();
            list.AddRange(tmpList);

            return list;
        }

        /// <summary>
        /// Returns list of series in chart. Returned list is a new allocated object and contains references
        /// to all series in chart. Method does not return 3D surface series.
        /// </summary>
        /// <returns></returns>
        public List<SeriesBase3D> GetAllBut3DSurfaceSeries()
        {
            List<SeriesBase3D> series = new List<SeriesBase3D>();
            // A null series list is treated as empty, so this never throws when a series type has
            // not been created.
            foreach (PointLineSeries3D s in m_listPointLineSeries3D ?? _EmptyList<PointLineSeries3D>.Enumeration)
                series.Add(s);
            foreach (BarSeries3D s in m_listBarSeries3D ?? _EmptyList<BarSeries3D>.Enumeration)
                series.Add(s);

            return series;
        }

        internal override ZoomPanOptions3DBase _GetZoomPanOptions()
        {
            return m_zoomPanOptions;
        }

        #endregion
        #region Public events
        /// <summary>
        /// Camera viewpoint has changed.
        /// </summary>
        [Description("Camera viewpoint has changed.")]
        public event CameraViewChangedHandler CameraViewChanged;

        /// <summary>
        /// Dimensions have changed.
        /// </summary>
        [Description("Dimensions have changed.")]
        public event DimensionsChangedHandler DimensionsChanged;
        #endregion Public events

        #region 3D
        #region Series

        /// <summary>
        /// Returns list of series in chart. Returned list is a new allocated object and contains references
        /// to all series in chart. Method returns only 3D surface series.
        /// </summary>
        /// <returns></returns>
        public List<SurfaceSeries3DBase> GetAll3DSurfaceSeries()
        {
            // Series are added in this order: waterfall, then surface grid, then surface mesh.
            // Waterfall-mode flags are not looked at here, so every surface series is returned.
            List<SurfaceSeries3DBase> series = new List<SurfaceSeries3DBase>();
            foreach (WaterfallSeries3D s in m_listWaterfallSeries3D ?? _EmptyList<WaterfallSeries3D>.Enumeration)
                series.Add(s);
            foreach (SurfaceGridSeries3D s in m_listSurfaceGridSeries3D ?? _EmptyList<SurfaceGridSeries3D>.Enumeration)
                series.Add(s);
            foreach (SurfaceMeshSeries3D s in m_listSurfaceMeshSeries3D ?? _EmptyList<SurfaceMeshSeries3D>.Enumeration)
                series.Add(s);

            return series;
        }

        internal List<BarSeries3D> _GetAllBarSeries3D()
        {
            List<BarSeries3D> series = new List<BarSeries3D>();
            foreach (BarSeries3D s in m_listBarSeries3D ?? _EmptyList<BarSeries3D>.Enumeration)
                series.Add(s);

            return series;
        }

        #endregion Series

        #region Models
        internal List<MeshModel> _GetAllMeshModels()
        {
            List<MeshModel> list = new List<MeshModel>();
            foreach (MeshModel m in m_listMeshModels ?? _EmptyList<MeshModel>.Enumeration)
                list.Add(m);
            return list;
        }

        internal List<VolumeModel> _GetAllVolumeModels()
        {
            List<VolumeModel> list = new List<VolumeModel>();
            foreach (VolumeModel m in m_listVolumeModels ?? _EmptyList<VolumeModel>.Enumeration)
                list.Add(m);
            return list;
        }
        #endregion Models
        #endregion 3D

        /// <summary>
        /// Camera matrices depend on the margins. They are rebuilt only once a render target
        /// exists, because before that there is nothing to render into.
        /// </summary>
        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
            if (m_renderTarget != null)
                _ResetCameraMatrices();
        }

        /// <summary>
        /// Free all Direct3D chart objects (including series and annotations).
        /// </summary>
        internal override void FreeAll(bool bRenewRenderTarget = false)
        {
            // Frees the draw data of every series returned by GetAll3DSeries, then of the
            // annotations. The bRenewRenderTarget argument is not used in this body.
            List<SeriesBase3D> list = GetAll3DSeries();
            foreach (SeriesBase3D s in list)
            {
                s.FreeDrawData();
            }

            FreeAnnotationsDrawData();
        }

        internal void FreeBarSeries3DDrawData()
        {
            List<BarSeries3D> series = _GetAllBarSeries3D();
            foreach (BarSeries3D s in series)
                s.FreeDrawData();
        }

        internal void FreeMeshModelDrawData()
        {
            foreach (MeshModel m in m_listMeshModels ?? _EmptyList<MeshModel>.Enumeration)
                m.FreeDrawData();
        }

        internal void FreeVolumeModelDrawData()
        {
            foreach (VolumeModel m in m_listVolumeModels ?? _EmptyList<VolumeModel>.Enumeration)
                m.FreeDrawData();
        }

        internal void MeshModel3DBinding_FreeDrawData()
        {
            foreach (MeshModel m in m_listMeshModels ?? _EmptyList<MeshModel>.Enumeration)
                m.MeshModel3DBinding_FreeDrawData();
        }

        internal void VolumeModel3DBinding_FreeDrawData()
        {
            foreach (VolumeModel m in m_listVolumeModels ?? _EmptyList<VolumeModel>.Enumeration)
                m.VolumeModel3DBinding_FreeDrawData();
        }

        internal void Force3DSeriesToRendererItems()
        {
            List<SeriesBase3D> list = GetAll3DSeries();
            foreach (SeriesBase3D s in list)
            {
                s.ForceToRendererItems();
            }
        }

        internal void FreePolygonDrawData()
        {
            foreach (Polygon3D polygon in m_listPolygons ?? _EmptyList<Polygon3D>.Enumeration)
                polygon.FreeDrawData();
        }

        internal void FreeRectanglesDrawData()
        {
            foreach (Rectangle3D rect in m_listRectangles ?? _EmptyList<Rectangle3D>.Enumeration)
                rect.FreeDrawData();
        }

        #region Misc

        /// <summary>
        /// Only series whose m_bIncludeInAutoFit flag is set are returned. The initial capacity of
        /// 10 is only a sizing hint.
        /// </summary>
        internal override List<SeriesBase3D> _GetAllSeriesFor3DAutoFit()
        {
            List<SeriesBase3D> series = new List<SeriesBase3D>(10);
            foreach (PointLineSeries3D s in m_listPointLineSeries3D ?? _EmptyList<PointLineSeries3D>.Enumeration)
                if (s.m_bIncludeInAutoFit)
                    series.Add(s);
            foreach (BarSeries3D s in m_listBarSeries3D ?? _EmptyList<BarSeries3D>.Enumeration)
                if (s.m_bIncludeInAutoFit)
                    series.Add(s);
            // Like the point line and bar loops above, the surface grid, surface mesh and
            // waterfall lists fall back to an empty list when null.
            foreach (SurfaceGridSeries3D s in m_listSurfaceGridSeries3D ?? _EmptyList<SurfaceGridSeries3D>.Enumeration)
                if (s.m_bIncludeInAutoFit)
                    series.Add(s);
            foreach (SurfaceMeshSeries3D s in m_listSurfaceMeshSeries3D ?? _EmptyList<SurfaceMeshSeries3D>.Enumeration)
                if (s.m_bIncludeInAutoFit)
                    series.Add(s);
            foreach (WaterfallSeries3D s in m_listWaterfallSeries3D ?? _EmptyList<WaterfallSeries3D>.Enumeration)
                if (s.m_bIncludeInAutoFit)
                    series.Add(s);
            return series;
        }

        protected override void FreeAnnotationsDrawData()
        {
            // A missing annotation list means there is nothing to free.
            if (m_listAnnotations == null)
                return;

            foreach (Annotation3D a in m_listAnnotations)
                a.FreeDrawData();
        }

        private void _FreePointLineSeriesDrawData()
        {
            foreach (PointLineSeries3D series in m_listPointLineSeries3D ?? _EmptyList<PointLineSeries3D>.Enumeration)
                series.FreeDrawData();
        }
        #endregion

        #region Coordinates Conversions
        /// <summary>
        /// Get all series that are bound to given axis.
        ///
        /// </summary>
        /// <param name="axis">Axis.</param>
        /// <returns></returns>
        public List<SeriesBase3D> Get3DSeriesOfAxis(Axis3DBase axis)
        {
            List<SeriesBase3D> list = new List<SeriesBase3D>();
            foreach (SurfaceGridSeries3D s in m_listSurfaceGridSeries3D ?? _EmptyList<SurfaceGridSeries3D>.Enumeration)
            {
                if (s.m_ownerView == null)
                    s._Prepare3DAxes(this);
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxesFast();
                if (s.m_axisX == axis || s.m_axisY == axis || s.m_axisZ == axis)
                    list.Add(s);
            }
            foreach (SurfaceMeshSeries3D s in m_listSurfaceMeshSeries3D ?? _EmptyList<SurfaceMeshSeries3D>.Enumeration)
            {
                if (s.m_ownerView == null)
                    s._Prepare3DAxes(this);
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxesFast();
                if (s.m_axisX == axis || s.m_axisY == axis || s.m_axisZ == axis)
                    list.Add(s);
            }
            foreach (WaterfallSeries3D s in m_listWaterfallSeries3D ?? _EmptyList<WaterfallSeries3D>.Enumeration)
            {
                if (s.m_ownerView == null)
                    s._Prepare3DAxes(this);
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxesFast();
                if (s.m_axisX == axis || s.m_axisY == axis || s.m_axisZ == axis)
                    list.Add(s);
            }
            foreach (PointLineSeries3D s in m_listPointLineSeries3D ?? _EmptyList<PointLineSeries3D>.Enumeration)
            {
                if (s.m_ownerView == null)
                    s._Prepare3DAxes(this);
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxesFast();
                if (s.m_axisX == axis || s.m_axisY == axis || s.m_axisZ == axis)
                    list.Add(s);
            }
            foreach (BarSeries3D s in m_listBarSeries3D ?? _EmptyList<BarSeries3D>.Enumeration)
            {
                if (s.m_ownerView == null)
                    s._Prepare3DAxes(this);
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxesFast();
                if (s.m_axisX == axis || s.m_axisY == axis || s.m_axisZ == axis)
                    list.Add(s);
            }

            return list;
        }

        /// <summary>
        /// Frees draw data for every series and annotation tied to the given axis, so they are
        /// rebuilt against its new settings. When the axis is the Y dimension, surface series also
        /// reset their cached Y-reversed state.
        /// </summary>
        private void _FreeDataForAxisSeries(Axis3DBase dimensionAxis)
        {
            List<SeriesBase3D> list = Get3DSeriesOfAxis(dimensionAxis);
            foreach (SeriesBase3D s in list)
            {
                // The series list already comes from Get3DSeriesOfAxis, which matched the axis.
                // The check on line 330 only re-tests that match after any axis preparation.
                if (s.m_axisX == null || s.m_axisY == null || s.m_axisZ == null)
                    s._Prepare3DAxes(this);

                if (s.m_axisX == dimensionAxis || s.m_axisY == dimensionAxis || s.m_axisZ == dimensionAxis)
                    s.FreeDrawData();

                if (s is SurfaceSeries3DBase && dimensionAxis.m_dimension == AxisDimension3D.Y)
                {
                    (s as SurfaceSeries3DBase)._ResetAxisYReversed();
                }
            }

            // A null m_listAnnotations is treated as empty, as in
            // FreeAnnotationsDrawData.
            foreach (Annotation3D a in m_listAnnotations ?? _EmptyList<Annotation3D>.Enumeration)
            {
                if (a.m_axisX == null || a.m_axisY == null || a.m_axisZ == null)
                    a._Prepare3DAxes(this);

                if (a.m_axisX == dimensionAxis || a.m_axisY == dimensionAxis || a.m_axisZ == dimensionAxis)
                    a.FreeDrawData();
            }
        }

        /// <summary>
        /// Grid walls drawn for this axis keep their own draw data, so it is freed separately from
        /// the series data.
        /// </summary>
        private void _FreeDataForAxisGrids(Axis3DBase dimensionAxis)
        {
            List<WallBase> walls = dimensionAxis.GetGridWalls();
            foreach (WallBase w in walls)
                w.FreeDrawData();
        }

        /// <summary>
        /// If the axes still cannot be resolved after the fast preparation, this returns the world
        /// origin (0, 0, 0) instead of throwing.
        /// </summary>
        internal SharpDX.Vector3 _Value3DToCoord(double valueX, double valueY, double valueZ, SeriesBase3D series)
        {
            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                series._Prepare3DAxesFast();

            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                return new SharpDX.Vector3(0f, 0f, 0f);

            return Point3DToCoordW(valueX, valueY, valueZ, series.m_axisX, series.m_axisY, series.m_axisZ);
        }

        /// <summary>
        /// Converts X,Y and Z coordinates from Arction.Wpf.Charting series value coordinates to Arction.Wpf.Charting 3D world coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="x">x-axis value</param>
        /// <param name="y">y-axis value</param>
        /// <param name="z">z-axis value</param>
        /// <returns></returns>
        public PointDouble3D ConvertSeriesValueTo3DWorldCoord(SeriesBase3D series, double x, double y, double z)
        {
            // The fast axis preparation is tried, but the result is not checked. If any axis is
            // still null afterwards, the calls below throw.
            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                series._Prepare3DAxesFast();

            // Each value is mapped onto the view's dimension length for its axis (m_dimensions X,
            // Y, Z), giving world coordinates.
            return new PointDouble3D(
                series.m_axisX.GetNearestAxisPosition(x, m_dimensions.m_fX),
                series.m_axisY.GetNearestAxisPosition(y, m_dimensions.m_fY),
                series.m_axisZ.GetNearestAxisPosition(z, m_dimensions.m_fZ));
        }

        /// <summary>
        /// Converts values in given series points from Arction.Wpf.Charting series value coordinates to Arction.Wpf.Charting 3D world coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="points">Data points of the series that) need conversion.</param>
        /// <returns>Value array which contains X, Y, Z world coordinate values of given series points indexed by given point indices.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPointCompact3D[] points)
        {
            return _ConvertSeriesPointsTo3DWorldCoords(series, points);
        }

        /// <summary>
        /// Converts values in given series points from Arction.Wpf.Charting series value coordinates to Arction.Wpf.Charting 3D world coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="points">Data points of the series that) need conversion.</param>
        /// <returns>Value array which contains X, Y, Z world coordinate values of given series points indexed by given point indices.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPointCompactColored3D[] points)
        {
            return _ConvertSeriesPointsTo3DWorldCoords(series, points);
        }

        /// <summary>
        /// Converts values in given series points from Arction.Wpf.Charting series value coordinates to Arction.Wpf.Charting 3D world coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="points">Series points that need conversion.</param>
        /// <returns>Value array which contains X, Y, Z world coordinate values of given series points indexed by given point indices.</returns>
        public CoordXYZ[] ConvertSeriesPointsTo3DWorldCoords(SeriesBase3D series, SeriesPoint3D[] points)
        {
            return _ConvertSeriesPointsTo3DWorldCoords(series, points);
        }

        /// <summary>
        /// Shared body for the three public overloads. A null or empty points array returns null,
        /// not an empty array. The per-point work runs in parallel through
        /// args._Convert3DSeries_Func, with each index writing only its own slot in args.coords.
        /// </summary>
        private CoordXYZ[] _ConvertSeriesPointsTo3DWorldCoords<TPointType>(SeriesBase3D series, TPointType[] points)
        {
            if (points == null || points.Length <= 0)
                return null;
            int count = points.Length;

            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                series._Prepare3DAxesFast();

            var args = new _Convert3DSeriesArguments<TPointType>();

            //Create value arrays
            args.coords = new CoordXYZ[count];

            //Setup axis values
            args.axisX = series.m_axisX as AxisX3D;
            // The "as" casts give null if a series is bound to axes of another type. The
            // m_dMinimum reads below would then throw.
            args.axisY = series.m_axisY as AxisY3D;
            args.axisZ = series.m_axisZ as AxisZ3D;

            //Setup dimension values
            args.dimLengthX = m_dimensions.m_fX;
            args.dimLengthY = m_dimensions.m_fY;
            args.dimLengthZ = m_dimensions.m_fZ;

            //Setup axis ranges
            args.axisMinX = args.axisX.m_dMinimum;
            double axisMaxX = args.axisX.m_dMaximum;

            args.axisMinY = args.axisY.m_dMinimum;
            double axisMaxY = args.axisY.m_dMaximum;

            args.axisMinZ = args.axisZ.m_dMinimum;
            double axisMaxZ = args.axisZ.m_dMaximum;

            //Calculate rates between axis range and dimension length
            args.valueRateX = 0;
            // A zero-width axis range leaves the rate at 0, which avoids division by zero. Every
            // point on that axis then maps to the same world position. Example: a dimension of 200
            // over the range 0..50 gives a rate of 4 world units per value.
            if (axisMaxX - args.axisMinX != 0)
                args.valueRateX = (args.dimLengthX) / (axisMaxX - args.axisMinX);

            args.valueRateY = 0;
            if (axisMaxY - args.axisMinY != 0)
                args.valueRateY = (args.dimLengthY) / (axisMaxY - args.axisMinY);

            args.valueRateZ = 0;
            if (axisMaxZ - args.axisMinZ != 0)
                args.valueRateZ = (args.dimLengthZ) / (axisMaxZ - args.axisMinZ);

            //Any reversed axes?
            args.axisXReversed = args.axisX.m_bReversed;
            args.axisYReversed = args.axisY.m_bReversed;
            args.axisZReversed = args.axisZ.m_bReversed;

            //Any log scales?
            args.xLinearScale = args.axisX.m_scaleType == ScaleType.Linear;
            args.yLinearScale = args.axisY.m_scaleType == ScaleType.Linear;
            args.zLinearScale = args.axisZ.m_scaleType == ScaleType.Linear;

            //Setup values
            args.values = null;
            args.pointValues = null;
            args.pointValuesCol = null;

            // Only one of values, pointValues and pointValuesCol is set, according to the runtime
            // array type. The others stay null, and that tells the worker which layout to read.
            if (points as SeriesPoint3D[] != null)
            {
                args.values = points as SeriesPoint3D[];
            }
            else if (points as SeriesPointCompact3D[] != null)
            {
                args.pointValues = points as SeriesPointCompact3D[];
            }
            else if (points as SeriesPointCompactColored3D[] != null)
            {
                args.pointValuesCol = points as SeriesPointCompactColored3D[];
            }

            args.dataBreaking = false;
            args.dataBreakingQM = false;
            args.dataBreakingValue = 0;

            // Data breaking applies only to point line series. The quantize mode and break value
            // are read only when breaking is enabled; otherwise they stay false and 0.
            if (series is PointLineSeries3D)
            {
                PointLineSeries3D lineS = series as PointLineSeries3D;
                args.dataBreaking = lineS._DataBreakingEnabled();
                if (args.dataBreaking)
                {
                    args.dataBreakingQM = lineS.m_dataBreaking.m_valueQuantizeMode;
                    args.dataBreakingValue = lineS.m_dataBreaking.m_dValue;
                }
            }

            // Runs with the shared ParallelismSettings options. Completion order is not fixed, so
            // the worker must not depend on one point having been converted before another.
            System.Threading.Tasks.Parallel.For(0, count, ParallelismSettings.Options, args._Convert3DSeries_Func);
            return args.coords;
        }

        /// <summary>
        /// Converts X,Y and Z coordinates from Arction.Wpf.Charting 3D world coordinates to Arction.Wpf.Charting series value coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="x">x-axis value</param>
        /// <param name="y">y-axis value</param>
        /// <param name="z">z-axis value</param>
        /// <returns></returns>
        public PointDouble3D Convert3DWorldCoordToSeriesValue(SeriesBase3D series, double x, double y, double z)
        {
            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                series._Prepare3DAxesFast();

            return new PointDouble3D(series.m_axisX.Get3DPositionToXYZ(x, m_dimensions.m_fX),
                                     series.m_axisY.Get3DPositionToXYZ(y, m_dimensions.m_fY),
                                     series.m_axisZ.Get3DPositionToXYZ(z, m_dimensions.m_fZ));
        }

        /// <summary>
        /// Converts ranges between Arction.Wpf.Charting series value coordinates to Arction.Wpf.Charting 3D world coordinates. Ranges are bound to axes of given series.
        /// </summary>
        /// <param name="xValueRange">Range for x-axis in value coordinates.</param>
        /// <param name="yValueRange">Range for y-axis in value coordinates.</param>
        /// <param name="zValueRange">Range for z-axis in value coordinates.</param>
        /// <returns></returns>
        public PointDouble3D ConvertSeriesValueRangesTo3DWorldRanges(SeriesBase3D series, double xValueRange, double yValueRange, double zValueRange)
        {
            // Only linear ranges can be measured as a centered span, so a logarithmic scale on any
            // axis throws.
            if (series.m_axisX.m_scaleType == ScaleType.Logarithmic ||
                series.m_axisY.m_scaleType == ScaleType.Logarithmic ||
                series.m_axisZ.m_scaleType == ScaleType.Logarithmic)
            {
                throw new System.Exception("Function does not support logarithmic scales.");
            }

            // The range is placed symmetrically around zero, and the absolute difference of the
            // two ends becomes the world length. Example: on a 0..100 axis with a dimension of
            // 200, a range of 10 maps to 20 world units. Because GetNearestAxisPosition snaps to
            // the nearest axis position, a span that reaches outside the axis range may come out
            // shorter.
            PointDouble3D a0 = ConvertSeriesValueTo3DWorldCoord(series, -xValueRange / 2, -yValueRange / 2, -zValueRange / 2);
            PointDouble3D a1 = ConvertSeriesValueTo3DWorldCoord(series, xValueRange / 2, yValueRange / 2, zValueRange / 2);

            return new PointDouble3D(System.Math.Abs(a0.X - a1.X),
                                     System.Math.Abs(a0.Y - a1.Y),
                                     System.Math.Abs(a0.Z - a1.Z));
        }

        /// <summary>
        /// Converts X,Y and Z coordinates from Arction.Wpf.Charting series value coordinates to screen coordinates. Coordinates are bound to axes of given series.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="x">x-axis value</param>
        /// <param name="y">y-axis value</param>
        /// <param name="z">z-axis value</param>
        /// <returns></returns>
        public PointInt ConvertSeriesValueToScreenCoord(SeriesBase3D series, double x, double y, double z)
        {
            if (series.m_axisX == null || series.m_axisY == null || series.m_axisZ == null)
                series._Prepare3DAxesFast();

            // The cached render region sets the pixel scale. The offset below comes from the
            // margins rather than from the region's Left and Top, unlike _Value3DToScreenCoord.
            RectangleF dim3DMax = mCachedRenderRegion;
            float dim3DMaxWidth = dim3DMax.Width;
            float dim3DMaxHeight = dim3DMax.Height;

            SharpDX.Vector3 outputV = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(
                 series.m_axisX.GetNearestAxisPosition(x, m_dimensions.m_fX),
                 series.m_axisY.GetNearestAxisPosition(y, m_dimensions.m_fY),
                 series.m_axisZ.GetNearestAxisPosition(z, m_dimensions.m_fZ)), m_camera.MVP_Matrix);


            // Maps normalized device coordinates (-1..1) to pixels, with Y flipped because screen
            // Y grows downwards. Example: for a width of 800, X = 0.5 gives 400·0.5 + 400 = 600
            // plus the left margin.
            return new PointInt(
                MathRoutines.RoundToInt(dim3DMaxWidth / 2 * outputV.X + dim3DMaxWidth / 2 + m_iMarginLeft),
                MathRoutines.RoundToInt(dim3DMaxHeight / 2 + m_iMarginTop - outputV.Y * (dim3DMaxHeight / 2)));
        }

        /// <summary>
        /// Uses the view's primary or secondary axis set rather than a series' own axes. Any
        /// binding other than Primary selects the secondary axes.
        /// </summary>
        internal PointInt _Value3DToScreenCoord(Axis3DBinding finalBinding, double valueX, double valueY, double valueZ)
        {
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;

            if (finalBinding == Axis3DBinding.Primary)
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

            //screen size
            RectangleF dim3DMax = mCachedRenderRegion;
            float dim3DMaxWidth = dim3DMax.Width;
            float dim3DMaxHeight = dim3DMax.Height;

            SharpDX.Vector3 outputV = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(
                 axisX.GetNearestAxisPosition(valueX, m_dimensions.m_fX),
                 axisY.GetNearestAxisPosition(valueY, m_dimensions.m_fY),
                 axisZ.GetNearestAxisPosition(valueZ, m_dimensions.m_fZ)), m_camera.MVP_Matrix);

            // The offset here is the render region's Left and Top, not the margin fields. Example:
            // for a height of 600 and Top 20, Y = 1 maps to 300 + 20 - 300 = 20, the top edge of
            // the region.
            return new PointInt(
                MathRoutines.RoundToInt(dim3DMaxWidth / 2 * outputV.X + dim3DMaxWidth / 2 + dim3DMax.Left),
                MathRoutines.RoundToInt(dim3DMaxHeight / 2 + dim3DMax.Top - outputV.Y * (dim3DMaxHeight / 2)));
        }
        #endregion
        #endregion
    }
}
