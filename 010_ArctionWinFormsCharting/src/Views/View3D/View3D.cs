/*
 * Holds the state of a 3D chart view: six axes, six walls, per-type series lists, model lists, the
 * legend, bar, orientation-arrow and zoom/pan options, and scratch fields for mouse drags and the
 * zoom box. Both constructors call the virtual Construct. Construct runs the base setup and then
 * creates the parts in a fixed order, and the front-wall step reads the back wall created just
 * before it. The Set* methods swap in a replacement part and call YEC on it with this view. For
 * axes and option objects they build a default when given null, while the wall setters set
 * m_bSortingDirty instead. PGC gathers corner points from the visible axes, walls, frame box,
 * series and models, GetAll3DSeriesCollection merges the series lists into one ordered collection,
 * and Dispose tears the parts down and clears the references.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Series3D;
    using Arction.WinForms.Charting.TypeConverters;
    using Arction.WinForms.Charting.Views;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using SharpDX;
    using Color = System.Drawing.Color;
    using Arction.WinForms.Charting.Annotations;
    using Arction.WinForms.Charting.Views.View3D;

    /// <summary>3D view class.</summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    [Description("3D view class.")]
    public partial class View3D : View3DBase
    {
        #region Members

        /// <summary>Previous series count.</summary>
        int m_listPreviousSeriesCount;

        #region Axes

        /// <summary>Primary X axis.</summary>
        internal AxisX3D m_XAxisPrimary3D;

        /// <summary>Secondary X axis.</summary>
        internal AxisX3D m_XAxisSecondary3D;

        /// <summary>Primary Y axis.</summary>
        internal AxisY3D m_YAxisPrimary3D;

        /// <summary>Secondary Y axis.</summary>
        internal AxisY3D m_YAxisSecondary3D;

        /// <summary>Primary Z axis.</summary>
        internal AxisZ3D m_ZAxisPrimary3D;

        /// <summary>Secondary Z axis.</summary>
        internal AxisZ3D m_ZAxisSecondary3D;

        #endregion

        #region Walls

        /// <summary>Left wall.</summary>
        internal WallYZ m_wallLeft;

        /// <summary>Right wall.</summary>
        internal WallYZ m_wallRight;

        /// <summary>Back wall.</summary>
        internal WallXY m_wallBack;

        /// <summary>Front wall.</summary>
        internal WallXY m_wallFront;

        /// <summary>Top wall.</summary>
        internal WallXZ m_wallTop;

        /// <summary>Bottom wall.</summary>
        internal WallXZ m_wallBottom;

        #endregion

        #region Rendering

        /// <summary>Use flat shading.</summary>
        internal bool m_bUseFlatShading;

        /// <summary>Clip drawing on axes range.</summary>
        internal bool m_bClipDrawingOnAxesRange;

        /// <summary>Zoom panning options.</summary>
        internal ZoomPanOptions3D m_zoomPanOptions;

        /// <summary>
        /// These nine counters are marked [NonSerialized], so formatter serialization skips them
        /// and a deserialized View3D sees 0 in each; the other [NonSerialized] fields in this class
        /// are skipped the same way.
        /// </summary>
        [NonSerialized]
        int m_iState1;

        [NonSerialized]
        int m_iState2;

        [NonSerialized]
        int m_iState3;

        [NonSerialized]
        int m_iState4;

        [NonSerialized]
        int m_iState5;

        [NonSerialized]
        int m_iState6;

        [NonSerialized]
        int m_iState7;

        [NonSerialized]
        int m_iState8;

        [NonSerialized]
        int m_iState9;

        #endregion

        #region Series

        /// <summary>Surface grid series list.</summary>
        internal List<SurfaceGridSeries3D> m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();

        /// <summary>Surface mesh series list.</summary>
        internal List<SurfaceMeshSeries3D> m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();

        /// <summary>Waterfall series list.</summary>
        internal List<WaterfallSeries3D> m_listWaterfallSeries3D = new List<WaterfallSeries3D>();

        /// <summary>Point-line series list.</summary>
        internal List<PointLineSeries3D> m_listPointLineSeries3D = new List<PointLineSeries3D>();

        /// <summary>Bar series list.</summary>
        internal List<BarSeries3D> m_listBarSeries3D = new List<BarSeries3D>();
        #endregion

        #region Model


        /// <summary>3D Models.</summary>
        internal List<MeshModel> m_listMeshModels = new List<MeshModel>();

        /// <summary>3D Rectangles.</summary>
        internal List<Rectangle3D> m_listRectangles = new List<Rectangle3D>();

        /// <summary>Annotation list.</summary>
        internal List<Annotation3D> m_listAnnotations = new List<Annotation3D>();

        /// <summary>Polygon list.</summary>
        internal List<Polygon3D> m_listPolygons = new List<Polygon3D>();

        /// <summary>Volume model list.</summary>
        internal List<VolumeModel> m_listVolumeModels = new List<VolumeModel>();

        #endregion

        #region General

        /// <summary>Walls.</summary>
        [NonSerialized]
        internal List<WallBase> m_listWalls = new List<WallBase>();

        /// <summary>Walls for sorting.</summary>
        [NonSerialized]
        internal List<WallBase> m_listWallsSorted = new List<WallBase>();

        /// <summary>
        /// Squared distance to clostest 3dseries bounding box center from camera view position. 
        /// </summary>
        internal float m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;

        #endregion

        #region Options

        /// <summary>Bar visualization in 3D view.</summary>
        internal BarViewOptions3D m_barViewOptions;

        /// <summary>Legend box.</summary>
        internal LegendBox3D m_legendBox3D;

        #region Mouse pan/zoom

        /// <summary>Start axis A min pan value.</summary>
        internal double m_rangePanOrZoomStartAMin;

        /// <summary>Start axis A max pan value.</summary>
        internal double m_rangePanOrZoomStartAMax;

        /// <summary>Start axis B min pan value.</summary>
        internal double m_rangePanOrZoomStartBMin;

        /// <summary>Start axis B max pan value.</summary>
        internal double m_rangePanOrZoomStartBMax;

        #endregion

        #region OrientationArrows

        /// <summary>X-Y-Z Orientation options.</summary>
        internal OrientationArrowsOptions3D m_orientationArrowsOptions;

        #endregion

        #region ZoomBox

        /// <summary>ZoomBox in 2D angle unit-space.</summary>
        [NonSerialized]
        internal DrawData m_zoomBoxAngleData;

        /// <summary>ZoomBox in 2D pixel-space.</summary>
        [NonSerialized]
        internal DrawData m_zoomBoxPixelData;

        /// <summary>ZoomBox style properties.</summary>
        [NonSerialized]
        internal ZoomBoxStyle m_zoomBoxStyle;

        #endregion

        #endregion

        #region Private

        /// <summary>Previous mouse-drag operation normalized-drag-vector.</summary>
        [NonSerialized]
        Vector3 m_previousDragVector;
        /// <summary>Mouse drag operation normalized-drag-vector.</summary>
        [NonSerialized]
        Vector3 m_dragVector;
        /// <summary>Ray from mouse cursor in world.</summary>
        [NonSerialized]
        Ray m_mouseRay;
        /// <summary>Previous ray from mouse cursor in world.</summary>
        [NonSerialized]
        Vector3 m_previousMouseRayVector;

        /// <summary>Started mouse button action.</summary>
        [NonSerialized]
        MouseButtonAction3D m_mouseButtonAction;

        /// <summary>Mouse startdown position.</summary>
        [NonSerialized]
        PointDouble3D m_mouseStartDownPosition;

        /// <summary>Plane perpendicular to camera OZ vector, started markpoint</summary>
        [NonSerialized]
        Plane m_dragPlane;

        /// <summary>Ray from camera in world direction to mouse cursor.</summary>
        [NonSerialized]
        Ray m_cameraMouseRay;

        /// <summary>Squared distance to startpoint of drag operation.</summary>
        [NonSerialized]
        float m_fDragStartDistanceSq;

        /// <summary>Mouse-down vector.</summary>
        [NonSerialized]
        Vector3 m_mouseDownVector;

        /// <summary>Frame box object.</summary>
        [NonSerialized]
        A.QF m_frameBoxObject;

        /// <summary>Last dragged 3D-point's XYZ.</summary>
        [NonSerialized]
        private PointDouble3D m_lastDraggedPoint = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);

        /// <summary>Frame box to set 2D/3D/decoration renderer frames.</summary>
        private FrameBox m_frameBoxInt = new FrameBox();
        #endregion

        #region Events

        /// <summary>Camera view param change handler.</summary>
        [NonSerialized]
        CameraViewChangedHandler m_cameraViewChangedHandler;

        /// <summary>Dimensions change handler.</summary>
        [NonSerialized]
        DimensionsChangedHandler m_dimensionsChangedHandler;

        /// <summary>Mouse down position in 2D/3D.</summary>
        [NonSerialized]
        internal PointDouble3D m_mouseDownPosition;

        /// <summary>Mouse move position in 2D/3D.</summary>
        [NonSerialized]
        internal PointDouble3D m_mouseMovePosition;

        /// <summary>Live-updated series list.</summary>
        [NonSerialized]
        List<A.SD> m_listLiveUpdatedSeries;

        #endregion

        #endregion

        #region Constructors

        /// <summary>Constructor.</summary>
        public View3D()
            : base()
        {
            // Construct is virtual, so this call runs the most-derived override before any derived
            // constructor body has executed.
            this.Construct();
        }

        /// <summary>Constructor.</summary>
        /// <param name="owner">Owner of this view.</param>
        public View3D(LightningChartUltimate owner)
            : base(owner)
        {
            // Follows the same setup path as the parameterless constructor; owner has already been
            // handed to the base constructor by the time Construct runs.
            Construct();
        }

        /// <summary>Construction.</summary>
        protected override void Construct()
        {
            // Base setup runs first, so whatever it prepares exists before the axes, options,
            // walls, legend, zoom/pan options and frame box below are built.
            base.Construct();

            #region Axes

            // Primary X axis.
            CreatePrimaryXAxis();

            // Secondary X axis.
            CreateSecondaryXAxis();

            // Primary Y axis.
            CreatePrimaryYAxis();

            // Secondary Y axis.
            CreateSecondaryYAxis();

            // Primary Z axis.
            CreatePrimaryZAxis();

            // Secondary Z axis.
            CreateSecondaryZAxis();

            #endregion

            #region Options

            // Bar occurance in 3D plot.
            CreateBarViewOptions();

            #endregion

            #region OrientationArrows

            // X-Y-Z Orientation options.
            CreateOrientationArrowsOptions();

            #endregion

            #region Walls

            // Wall bottom.
            CreateWallBottom();

            // Wall top.
            CreateWallTop();

            // Wall left.
            CreateWallLeft();

            // Wall right.
            CreateWallRight();

            // Wall back.
            CreateWallBack();

            // Wall front.
            CreateWallFront();

            #endregion

            #region Legend

            // Legend box.
            CreateLegendBox();

            #endregion

            #region Pan/Zoom

            // Pan and zoom options.
            CreateZoomPanOptions();

            #endregion

            // Frame box.
            CreateFrameBox();
        }

        /// <summary>Creates the primary X axis.</summary>
        void CreatePrimaryXAxis()
        {
            // Primary X axis.
            m_XAxisPrimary3D = new AxisX3D(this, true);
            // The axis constructor may leave m_title null, so the default title text from A.HM.C
            // is applied only when a title object exists; every axis creator below uses the same
            // guard.
            if (m_XAxisPrimary3D.m_title != null)
                m_XAxisPrimary3D.m_title.m_strTitleText = A.HM.C(40859);
            // Primary X defaults: placed bottom-front, lying in the XY plane, aligned outside, and
            // shown.
            m_XAxisPrimary3D.m_location = AxisXLocation3D.BottomFront;
            m_XAxisPrimary3D.m_orientationPlane = PlaneXAxis3D.XY;
            m_XAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_XAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>Creates the secondary X axis.</summary>
        void CreateSecondaryXAxis()
        {
            // Secondary X axis.
            m_XAxisSecondary3D = new AxisX3D(this, false);
            // Secondary axes get only a title and a location here and start hidden; their
            // orientation plane and alignment stay as the axis constructor set them.
            if (m_XAxisSecondary3D.m_title != null)
                m_XAxisSecondary3D.m_title.m_strTitleText = A.HM.C(40878);
            m_XAxisSecondary3D.m_location = AxisXLocation3D.BottomBack;
            m_XAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>Creates the primary Y axis.</summary>
        void CreatePrimaryYAxis()
        {
            // Primary Y axis.
            m_YAxisPrimary3D = new AxisY3D(this, true);
            if (m_YAxisPrimary3D.m_title != null)
                m_YAxisPrimary3D.m_title.m_strTitleText = A.HM.C(40901);
            // Primary Y sits on the front-left edge and is shown; unlike X and Z, it gets no
            // orientation plane or alignment here.
            m_YAxisPrimary3D.m_location = AxisYLocation3D.FrontLeft;
            m_YAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>Creates the secondary Y axis.</summary>
        void CreateSecondaryYAxis()
        {
            // Secondary Y axis.
            m_YAxisSecondary3D = new AxisY3D(this, false);
            if (m_YAxisSecondary3D.m_title != null)
                m_YAxisSecondary3D.m_title.m_strTitleText = A.HM.C(40920);
            // Hidden by default, placed on the back-right edge.
            m_YAxisSecondary3D.m_location = AxisYLocation3D.BackRight;
            m_YAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>Creates the primary Z axis.</summary>
        void CreatePrimaryZAxis()
        {
            // Primary Z axis.
            m_ZAxisPrimary3D = new AxisZ3D(this, true);
            if (m_ZAxisPrimary3D.m_title != null)
                m_ZAxisPrimary3D.m_title.m_strTitleText = A.HM.C(40943);
            // Primary Z sits bottom-right in the XZ plane, is aligned outside, and is shown.
            m_ZAxisPrimary3D.m_location = AxisZLocation3D.BottomRight;
            m_ZAxisPrimary3D.m_orientationPlane = PlaneZAxis3D.XZ;
            m_ZAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_ZAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>Creates the secondary Z axis.</summary>
        void CreateSecondaryZAxis()
        {
            // Secondary Z axis.
            m_ZAxisSecondary3D = new AxisZ3D(this, false);
            if (m_ZAxisSecondary3D.m_title != null)
                m_ZAxisSecondary3D.m_title.m_strTitleText = A.HM.C(40962);
            // Hidden by default, placed on the bottom-left edge.
            m_ZAxisSecondary3D.m_location = AxisZLocation3D.BottomLeft;
            m_ZAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>Creates the bar view options.</summary>
        void CreateBarViewOptions()
        {
            // Bar occurance in 3D plot.
            m_barViewOptions = new BarViewOptions3D(this);
        }

        /// <summary>Creates the orientation arrows options.</summary>
        void CreateOrientationArrowsOptions()
        {
            // X-Y-Z Orientation options.
            m_orientationArrowsOptions = new OrientationArrowsOptions3D(this);
        }

        /// <summary>Initialize bottom wall.</summary>
        void CreateWallBottom()
        {
            // Wall bottom.
            if (m_wallBottom != null) m_wallBottom.Dispose();
            // Any wall from an earlier call is disposed before it is replaced; the new bottom wall
            // is shown.
            m_wallBottom = new WallXZ(this, WallType.Bottom);
            m_wallBottom.m_bVisible = true;
            // Bottom and top walls share the strip setting A.IB.H, left and right use A.IB.C, and
            // back and front use A.IB.F.
            m_wallBottom.m_wallGridStrips = A.IB.H;

            // Every wall creator appends to m_listWallsSorted, so Construct adds its walls there
            // in call order: bottom, top, left, right, back, front.
            m_listWallsSorted.Add(m_wallBottom);
        }

        /// <summary>Initialize top wall.</summary>
        void CreateWallTop()
        {
            // Wall top.
            if (m_wallTop != null) m_wallTop.Dispose();

            m_wallTop = new WallXZ(this, WallType.Top);
            // The top wall is the only wall that Construct creates hidden.
            m_wallTop.m_bVisible = false;
            m_wallTop.m_wallGridStrips = A.IB.H;

            m_listWallsSorted.Add(m_wallTop);
        }

        /// <summary>Initialize left wall.</summary>
        void CreateWallLeft()
        {
            // Wall left.
            if (m_wallLeft != null) m_wallLeft.Dispose();
            m_wallLeft = new WallYZ(this, WallType.Left);
            m_wallLeft.m_bVisible = true;
            m_wallLeft.m_wallGridStrips = A.IB.C;

            m_listWallsSorted.Add(m_wallLeft);
        }

        /// <summary>Initialize right wall.</summary>
        void CreateWallRight()
        {

            // Wall right.
            if (m_wallRight != null) m_wallRight.Dispose();
            m_wallRight = new WallYZ(this, WallType.Right);
            m_wallRight.m_bVisible = true;
            m_wallRight.m_wallGridStrips = A.IB.C;

            m_listWallsSorted.Add(m_wallRight);
        }

        /// <summary>Initialize back wall.</summary>
        void CreateWallBack()
        {
            // Wall back.
            if (m_wallBack != null) m_wallBack.Dispose();
            m_wallBack = new WallXY(this, WallType.Back);
            m_wallBack.m_bVisible = true;
            // Swap grid colors.
            Color colorWallGridDim1 = m_wallBack.m_colorWallGridDim1;
            // The two grid dimension colors set by the WallXY constructor are exchanged through a
            // temporary, so the back wall draws dimension 1 in the constructor's dimension-2 color
            // and the reverse.
            m_wallBack.m_colorWallGridDim1 = m_wallBack.m_colorWallGridDim2;
            m_wallBack.m_colorWallGridDim2 = colorWallGridDim1;
            m_wallBack.m_wallGridStrips = A.IB.F;

            m_listWallsSorted.Add(m_wallBack);
        }

        /// <summary>Initialize front wall.</summary>
        void CreateWallFront()
        {
            // This reads m_wallBack before the front wall exists, so CreateWallBack must already
            // have run (Construct calls it immediately before); with m_wallBack null this line
            // throws NullReferenceException.
            Color colorWallGridDim1 = m_wallBack.m_colorWallGridDim1;
            // Wall front.
            if (m_wallFront != null) m_wallFront.Dispose();
            m_wallFront = new WallXY(this, WallType.Front);
            m_wallFront.m_bVisible = true;
            // Swap grid colors.
            colorWallGridDim1 = m_wallFront.m_colorWallGridDim1;
            // Same color exchange as for the back wall, using the front wall's own constructor
            // colors.
            m_wallFront.m_colorWallGridDim1 = m_wallFront.m_colorWallGridDim2;
            m_wallFront.m_colorWallGridDim2 = colorWallGridDim1;
            m_wallFront.m_wallGridStrips = A.IB.F;

            m_listWallsSorted.Add(m_wallFront);
        }

        /// <summary>Creates the legend box.</summary>
        void CreateLegendBox()
        {
            // Legend box.
            if (m_legendBox3D != null) m_legendBox3D.Dispose();
            // The previous legend box was disposed above; the new one is placed bottom-right, uses
            // the VerticalColumnSpan layout, and is visible.
            m_legendBox3D = new  LegendBox3D(this);
            m_legendBox3D.m_position = LegendBoxPosition.BottomRight;
            m_legendBox3D.m_layout = LegendBoxLayout.VerticalColumnSpan;
            m_legendBox3D.m_bVisible = true;
            
        }

        /// <summary>Creates the zoom panning options.</summary>
        void CreateZoomPanOptions()
        {
            // Zoom panning options.
            m_zoomPanOptions = new ZoomPanOptions3D(this);
        }

        /// <summary>Creates the frame box.</summary>
        void CreateFrameBox()
        {
            // Regular frame box, First-time object initialization.
            this.m_frameBoxInt = new FrameBox();
            // A fresh FrameBox replaces the one from the field initializer and is paired with a
            // new A.QF; PGC later reads this FrameBox's m_eStyle.
            m_frameBoxObject = new A.QF(this, m_frameBoxInt);
        }

        /// <summary>Disposes unmanaged resources.</summary>
        /// <param name="disposing">If disposing is true, also dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        { 
            // Owned parts are disposed only when disposing is true; the reference clearing further
            // down runs in either case.
            if (disposing)
            {
                // A combined collection of the series lists is built and K is called on it before
                // the individual lists are handled.
                GetAll3DSeriesCollection().K();

                #region Model

                // Each mesh model gets QEC and then Dispose, and the list is then emptied; the
                // volume models below go through the same steps.
                if (m_listMeshModels != null)
                {
                    foreach (MeshModel mm in m_listMeshModels)
                    {
                        mm.QEC();
                        mm.Dispose();
                    }
                    m_listMeshModels.Clear();
                }

                if (m_listVolumeModels != null)
                {
                    foreach (VolumeModel mm in m_listVolumeModels)
                    {
                        mm.QEC();
                        mm.Dispose();
                    }
                    m_listVolumeModels.Clear();
                }

                // The annotation, bar, rectangle and polygon lists are each passed to FB with
                // their element type instead of going through a per-item loop.
                if (m_listAnnotations != null) { m_listAnnotations.FB<Annotation3D>(); }
                if (m_listBarSeries3D != null) { m_listBarSeries3D.FB<BarSeries3D>(); }
                if (m_listRectangles != null) { m_listRectangles.FB<Rectangle3D>(); }
                if (m_listPolygons != null) { m_listPolygons.FB<Polygon3D>(); }

                #endregion

                // Each axis, the legend box, both option objects, every wall and the zoom/pan
                // options are disposed only when non-null.
                if (m_XAxisPrimary3D != null) { m_XAxisPrimary3D.Dispose(); }
                if (m_XAxisSecondary3D != null) { m_XAxisSecondary3D.Dispose(); }
                if (m_YAxisPrimary3D != null) { m_YAxisPrimary3D.Dispose(); }
                if (m_YAxisSecondary3D != null) { m_YAxisSecondary3D.Dispose(); }
                if (m_ZAxisPrimary3D != null) { m_ZAxisPrimary3D.Dispose(); }
                if (m_ZAxisSecondary3D != null) { m_ZAxisSecondary3D.Dispose(); }
                if (m_legendBox3D != null) { m_legendBox3D.Dispose(); }
                if (m_barViewOptions != null) { m_barViewOptions.Dispose(); }
                if (m_orientationArrowsOptions != null) { m_orientationArrowsOptions.Dispose(); }
                if (m_wallBack != null) { m_wallBack.Dispose(); }
                if (m_wallBottom != null) { m_wallBottom.Dispose(); }
                if (m_wallFront != null) { m_wallFront.Dispose(); }
                if (m_wallLeft != null) { m_wallLeft.Dispose(); }
                if (m_wallRight != null) { m_wallRight.Dispose(); }
                if (m_wallTop != null) { m_wallTop.Dispose(); }
                if (m_zoomPanOptions != null) { m_zoomPanOptions.Dispose(); }

                // The frame box helper is disposed here; m_frameBoxInt gets no Dispose call and is
                // only set to null below.
                if (m_frameBoxObject != null)
                { m_frameBoxObject.Dispose(); }

                // m_listWallsSorted holds the walls appended by the Create* methods; both wall
                // lists are passed to FB here.
                if (this.m_listWallsSorted != null)
                { this.m_listWallsSorted.FB<WallBase>(); }
                if (this.m_listWalls != null)
                { this.m_listWalls.FB<WallBase>(); }
                
                // Each series list is passed to FB with its own element type.
                if (m_listSurfaceGridSeries3D != null)
                { m_listSurfaceGridSeries3D.FB<SurfaceGridSeries3D>(); }
                if (m_listSurfaceMeshSeries3D != null)
                { m_listSurfaceMeshSeries3D.FB<SurfaceMeshSeries3D>(); }
                if (m_listWaterfallSeries3D != null)
                { m_listWaterfallSeries3D.FB<WaterfallSeries3D>(); }
                if (m_listPointLineSeries3D != null)
                { m_listPointLineSeries3D.FB<PointLineSeries3D>(); }
                if (m_listBarSeries3D != null)
                { m_listBarSeries3D.FB<BarSeries3D>(); }
            }

            #region Dispose

            // This clearing runs even when disposing is false, so these fields are null after
            // Dispose; the mesh model, volume model, annotation, rectangle and polygon lists are
            // not reset here.
            m_orientationArrowsOptions = null;
            m_barViewOptions = null;
            m_wallBack = null;
            m_wallBottom = null;
            m_wallFront = null;
            m_wallLeft = null;
            m_wallRight = null;
            m_wallTop = null;
            m_XAxisPrimary3D = null;
            m_XAxisSecondary3D = null;
            m_YAxisPrimary3D = null;
            m_YAxisSecondary3D = null;
            m_ZAxisPrimary3D = null;
            m_ZAxisSecondary3D = null;
            m_legendBox3D = null;
            m_zoomPanOptions = null;
            m_listBarSeries3D = null;
            m_listPointLineSeries3D = null;
            m_listWaterfallSeries3D = null;
            m_listSurfaceGridSeries3D = null;
            m_listSurfaceMeshSeries3D = null;
            m_listWalls = null;
            m_listWallsSorted = null;
            m_frameBoxObject = null;
            m_frameBoxInt = null;

            #endregion

            // Base disposal runs last, after this view's own parts have been released.
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        #region SetAxes

        /// <summary>Primary X axis.</summary>
        void SetXAxisPrimary(AxisX3D axis)
        {
            // The old axis is disposed only when a different object replaces it, so passing the
            // current axis in again does not dispose it.
            if (m_XAxisPrimary3D != null && m_XAxisPrimary3D != axis)
                m_XAxisPrimary3D.Dispose();

            m_XAxisPrimary3D = axis;

            // A non-null axis gets YEC with this view; null makes CreatePrimaryXAxis build a fresh
            // default, so the field is non-null when the method returns.
            if (m_XAxisPrimary3D != null)
            {
                m_XAxisPrimary3D.YEC(this);
            }
            else CreatePrimaryXAxis();

            // After the axis field changes, GSD runs on every series and then RFC is called.
            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Secondary X axis.</summary>
        void SetXAxisSecondary(AxisX3D axis)
        {
            // Same replace, bind-or-recreate and refresh sequence as the primary X axis; a null
            // argument restores a hidden bottom-back default.
            if (m_XAxisSecondary3D != null && m_XAxisSecondary3D != axis)
                m_XAxisSecondary3D.Dispose();

            m_XAxisSecondary3D = axis;

            if (m_XAxisSecondary3D != null)
            { m_XAxisSecondary3D.YEC(this); }
            else CreateSecondaryXAxis();

            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Primary Y axis.</summary>
        void SetYAxisPrimary(AxisY3D axis)
        {
            // Same sequence for primary Y; a null argument restores a visible front-left default.
            if (m_YAxisPrimary3D != null && m_YAxisPrimary3D != axis)
                m_YAxisPrimary3D.Dispose();

            m_YAxisPrimary3D = axis;
            if (m_YAxisPrimary3D != null)
            { m_YAxisPrimary3D.YEC(this); }
            else CreatePrimaryYAxis();

            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Secondary Y axis.</summary>
        void SetYAxisSecondary(AxisY3D axis)
        {
            // Same sequence for secondary Y; a null argument restores a hidden back-right default.
            if (m_YAxisSecondary3D != null && m_YAxisSecondary3D != axis)
                m_YAxisSecondary3D.Dispose();

            m_YAxisSecondary3D = axis;
            if (m_YAxisSecondary3D != null)
            { m_YAxisSecondary3D.YEC(this); }
            else CreateSecondaryYAxis();

            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Primary Z axis.</summary>
        void SetZAxisPrimary(AxisZ3D axis)
        {
            // Same sequence for primary Z; a null argument restores a visible bottom-right default
            // in the XZ plane.
            if (m_ZAxisPrimary3D != null && m_ZAxisPrimary3D != axis)
                m_ZAxisPrimary3D.Dispose();

            m_ZAxisPrimary3D = axis;

            if (m_ZAxisPrimary3D != null)
            { m_ZAxisPrimary3D.YEC(this); }
            else CreatePrimaryZAxis();
        
            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Secondary Z axis.</summary>
        void SetZAxisSecondary(AxisZ3D axis)
        {
            // Same sequence for secondary Z; a null argument restores a hidden bottom-left
            // default.
            if (m_ZAxisSecondary3D != null && m_ZAxisSecondary3D != axis)
                m_ZAxisSecondary3D.Dispose();

            m_ZAxisSecondary3D = axis;
            if (m_ZAxisSecondary3D != null)
            { m_ZAxisSecondary3D.YEC(this); }
            else CreateSecondaryZAxis();

            UpdateSeriesParents();
            RFC();
        }

        /// <summary>Update all series parents.</summary>
        void UpdateSeriesParents()
        {
            // Covers every series that GetAll3DSeries yields, so one axis change reaches all
            // series types in a single pass.
            foreach (SeriesBase3D o in GetAll3DSeries())
            {
                o.GSD();
            }
        }

        #endregion

        /// <summary>Left wall.</summary>
        void SetWallLeft(WallYZ wall)
        {
            // Unlike the axis setters, this does not dispose the previous wall and stores null as
            // is, so no default wall is created.
            m_wallLeft = wall;
            if (m_wallLeft != null)
            {
                // The slot decides the wall type and XBB regardless of what the wall carried
                // before: left (-1,0,0), right (1,0,0), back (0,0,1), front (0,0,-1), top (0,1,0),
                // bottom (0,-1,0).
                m_wallLeft.m_wallType = WallType.Left;
                m_wallLeft.XBB.X = -1;
                m_wallLeft.XBB.Y = 0;
                m_wallLeft.XBB.Z = 0;
                m_wallLeft.YEC(this);
            }

            // Set on every call, including when wall is null.
            m_bSortingDirty = true;
        }

        /// <summary>Right wall.</summary>
        void SetWallRight(WallYZ wall)
        {
            m_wallRight = wall;
            if (m_wallRight != null)
            {
                m_wallRight.m_wallType = WallType.Right;
                m_wallRight.XBB.X = 1;
                m_wallRight.XBB.Y = 0;
                m_wallRight.XBB.Z = 0;
                m_wallRight.YEC(this);
            }

            m_bSortingDirty = true;
        }

        /// <summary>Back wall.</summary>
        void SetWallBack(WallXY wall)
        {
            m_wallBack = wall;
            if (m_wallBack != null)
            {
                m_wallBack.m_wallType = WallType.Back;
                m_wallBack.XBB.X = 0;
                m_wallBack.XBB.Y = 0;
                m_wallBack.XBB.Z = 1;
                m_wallBack.YEC(this);
            }

            m_bSortingDirty = true;
        }

        /// <summary>Front wall.</summary>
        void SetWallFront(WallXY wall)
        {
            m_wallFront = wall;
            if (m_wallFront != null)
            {
                m_wallFront.m_wallType = WallType.Front;
                m_wallFront.XBB.X = 0;
                m_wallFront.XBB.Y = 0;
                m_wallFront.XBB.Z = -1;
                m_wallFront.YEC(this);
            }

            m_bSortingDirty = true;
        }

        /// <summary>Top wall.</summary>
        void SetWallTop(WallXZ wall)
        {
            m_wallTop = wall;
            if (m_wallTop != null)
            {
                m_wallTop.m_wallType = WallType.Top;
                m_wallTop.XBB.X = 0;
                m_wallTop.XBB.Y = 1;
                m_wallTop.XBB.Z = 0;
                m_wallTop.YEC(this);
            }

            m_bSortingDirty = true;
        }

        /// <summary>Bottom wall.</summary>
        void SetWallBottom(WallXZ wall)
        {
            m_wallBottom = wall;
            if (m_wallBottom != null)
            {
                m_wallBottom.m_wallType = WallType.Bottom;
                m_wallBottom.XBB.X = 0;
                m_wallBottom.XBB.Y = -1;
                m_wallBottom.XBB.Z = 0;
                m_wallBottom.YEC(this);
            }

            m_bSortingDirty = true;
        }

        /// <summary>Bar visualization in 3D view.</summary>
        void SetBarViewOptions(BarViewOptions3D options)
        {
            // Null is replaced by a fresh default, and a non-null object gets YEC with this view;
            // the previous object is not disposed here.
            m_barViewOptions = options;
            if (m_barViewOptions != null)
            { m_barViewOptions.YEC(this); }
            else CreateBarViewOptions();
        }

        /// <summary>X-Y-Z Orientation options.</summary>
        void SetOrientationArrowsOptions(OrientationArrowsOptions3D options)
        {
            // Follows the same pattern as the bar options: null builds a default, and non-null is
            // bound with YEC.
            m_orientationArrowsOptions = options;
            if (m_orientationArrowsOptions != null)
            { m_orientationArrowsOptions.YEC(this); }
            else CreateOrientationArrowsOptions();
        }

        /// <summary>Legend box.</summary>
        void SetLegendBox(LegendBox3D legendBox)
        {
            // Assigning the current non-null legend again returns early, so it is neither disposed
            // nor bound a second time.
            if (m_legendBox3D == legendBox && legendBox != null)
                return;

            // Any other assignment disposes the current legend first; null then leaves the view
            // with no legend, because no default is rebuilt.
            if (m_legendBox3D != null)
                m_legendBox3D.Dispose();
            m_legendBox3D = legendBox; 
            
            if (m_legendBox3D != null)
            {
                m_legendBox3D.YEC(this);
            }
        }

        /// <summary>Zoom panning options.</summary>
        void SetZoomPanOptions(ZoomPanOptions3D options)
        {
            // Follows the same null-builds-default pattern as the bar options.
            m_zoomPanOptions = options;
            if (m_zoomPanOptions != null)
            { m_zoomPanOptions.YEC(this); }
            else CreateZoomPanOptions();
        }

        #region PGC

        /// <summary>Returns corners.</summary>
        internal override List<Vector3> PGC()
        {
            // Starts from the base class's corner list and appends to it, so the caller gets one
            // flat list of Vector3 points.
            List<Vector3> listCorners = base.PGC();

            // Axes corners.
            foreach (Axis3DBase axis in GetAxes())
            {
                // Hidden axes add nothing; each visible axis adds every corner from its ZBB.
                if (axis.Visible)
                {
                    foreach (Vector3 corner in axis.ZBB.GetCorners())
                        listCorners.Add(corner);
                }
            }

            // Walls corners.
            foreach (WallBase wall in GetWalls())
            {
                // Each visible wall appends its own points through HSD, which takes the list by
                // ref.
                if (wall.m_bVisible)
                { wall.HSD(ref listCorners); }
            }

            #region FrameBox_PGC

            // Only the AllEdges style adds corners, taken from a box anchored at (0,0,0) whose
            // size is the view's m_dimensions.
            if (m_frameBoxInt.m_eStyle == FrameBox.FrameBoxStyle.AllEdges)
            {
                SizeFloat3D size = new SizeFloat3D(m_dimensions.X, m_dimensions.Y, m_dimensions.Z);
                RectFloat3D frameboxRect = new RectFloat3D(new PointFloat3D(0, 0, 0), size);
                for (int c = 0; c < frameboxRect.Corners.Length; c++)
                { listCorners.Add(new Vector3(frameboxRect.Corners[c].X, frameboxRect.Corners[c].Y, frameboxRect.Corners[c].Z)); }
            }

            #endregion

            #region Series_PGC
            foreach (SeriesBase3D series in GetAll3DSeries())
            {
                // Hidden series never add corners, and while m_bClipDrawingOnAxesRange is set no
                // series adds any; the model lists below follow the same rule.
                if (series.m_bVisible && !m_bClipDrawingOnAxesRange)
                {
                    // Point-line series add their points through JCE; every other series type uses
                    // HSD.
                    if (series is PointLineSeries3D)
                    { (series as PointLineSeries3D).JCE(ref listCorners); }
                    else series.HSD(ref listCorners);
                }
            }
            #endregion

            #region Models_PGC
            // A null model list is skipped; visible rectangles, polygons, mesh models and volume
            // models add points through HSD under the same clipping rule.
            if (m_listRectangles != null)
            {
                foreach (Rectangle3D RC in m_listRectangles)
                {
                    if (RC.m_bVisible && !m_bClipDrawingOnAxesRange)
                        RC.HSD(ref listCorners);
                }
            }

            if (m_listPolygons != null)
            {
                foreach (Polygon3D RC in m_listPolygons)
                {
                    if (RC.m_bVisible && !m_bClipDrawingOnAxesRange)
                        RC.HSD(ref listCorners);
                }
            }

            if (m_listMeshModels != null)
            {
                foreach (MeshModel mm in m_listMeshModels)
                {
                    if (mm.m_bVisible && !m_bClipDrawingOnAxesRange)
                        mm.HSD(ref listCorners);
                }
            }

            if (m_listVolumeModels != null)
            {
                foreach (VolumeModel mm in m_listVolumeModels)
                {
                    if (mm.m_bVisible && !m_bClipDrawingOnAxesRange)
                        mm.HSD(ref listCorners);
                }
            }
            #endregion

            return listCorners;
        }

        #endregion

        #region GetAxes

        /// <summary>All 3D axes.</summary>
        public List<Axis3DBase> GetAxes()
        {
            // Builds a new list on each call in the fixed order X primary, X secondary, Y primary,
            // Y secondary, Z primary, Z secondary, so changing the list does not change the view's
            // axes.
            List<Axis3DBase> listAxes = new List<Axis3DBase>()
            {
                m_XAxisPrimary3D,m_XAxisSecondary3D,
                m_YAxisPrimary3D,m_YAxisSecondary3D,
                m_ZAxisPrimary3D,m_ZAxisSecondary3D
            };
            return listAxes;
        }

        #endregion

        #region GetAll3DMouseItems

        /// <summary>Gets all single series 3D mouse items.</summary>
        internal List<MouseItemBase> GetAll3DMouseItems()
        {
            // Collects polygons, then rectangles, then mesh models; volume models, annotations and
            // series are not included.
            List<MouseItemBase> listMouseItems = new List<MouseItemBase>();

            #region Polygon

            if (m_listPolygons != null)
                foreach (Polygon3D pg in m_listPolygons)
                {
                    listMouseItems.Add(pg);
                }

            #endregion

            #region Rectangle

            if (m_listRectangles != null)
                foreach (Rectangle3D rc in m_listRectangles)
                {
                    listMouseItems.Add(rc);
                }

            #endregion

            #region MeshModel

            if (m_listMeshModels != null)
                foreach (MeshModel m in m_listMeshModels)
                {
                    listMouseItems.Add(m);
                }

            #endregion

            return listMouseItems;
        }

        #endregion

        #region GetAll3DSeries

        /// <summary>Gets all 3DSeries.</summary>
        internal A.AD<SeriesBase3D> GetAll3DSeriesCollection()
        {
            // Series are grouped in a fixed order: waterfall-shaded surface grids,
            // waterfall-shaded surface meshes, waterfall series, point-line series, the remaining
            // surface grids and meshes, then bars.
            A.AD<SeriesBase3D> listSBs = new A.AD<SeriesBase3D>();

            // Each surface list is split by two complementary FindAll filters, so each surface
            // series appears exactly once. For grids [g1 Waterfall, g2 other], g1 comes first and
            // g2 comes after the point-line series, since FindAll keeps list order. A null list
            // passes null to H.
            listSBs.H(m_listSurfaceGridSeries3D != null ? m_listSurfaceGridSeries3D.FindAll(p => p.m_shadeStyle == SurfaceShadeStyle.Waterfall) : null);
            listSBs.H(m_listSurfaceMeshSeries3D != null ? m_listSurfaceMeshSeries3D.FindAll(p => p.m_shadeStyle == SurfaceShadeStyle.Waterfall) : null);
            listSBs.H(m_listWaterfallSeries3D);
            listSBs.H(m_listPointLineSeries3D);
            listSBs.H(m_listSurfaceGridSeries3D != null ? m_listSurfaceGridSeries3D.FindAll(p => p.m_shadeStyle != SurfaceShadeStyle.Waterfall) : null);
            listSBs.H(m_listSurfaceMeshSeries3D != null ? m_listSurfaceMeshSeries3D.FindAll(p => p.m_shadeStyle != SurfaceShadeStyle.Waterfall) : null);
            listSBs.H(m_listBarSeries3D);

            return listSBs;
        }

        #endregion GetAll3DSeries

        #endregion Methods
    }
}
