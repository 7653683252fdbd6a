/*
 * Exposes the parts of the 3D view as properties: the Z axes, six walls, a clipping flag, lists of
 * series and models, option objects and a legend box. Object-valued setters hand the value to a
 * matching Set... helper. List setters store the given list, link each non-null item back to this
 * view and replace null with a new empty list. Almost every setter ends by calling
 * NotifyChartChanged after the new state is stored, so listeners see the updated value. The
 * FrameBox setter is the one exception: it only stores the field. Two delegate types for
 * camera-view and dimension change handlers are declared at the end.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    using Arction.WinForms.Charting.Annotations;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Series3D;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Char = System.Char;
    using Enum = System.Enum;
    using Math = System.Math;
    using String = System.String;
    using System.Drawing;
    using System.ComponentModel;
    using System.Collections.Concurrent;

    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {
        #region Properties

        #region Axis
        /// <summary>
        /// Z-Axis for 3D, primary.
        /// </summary>
        [Category("Axes 3D")]
        [Description("Z-Axis for 3D, primary.")]
        public virtual Arction.WinForms.Charting.Axes.AxisZ3D ZAxisPrimary3D
        {
            get
            {
                // Returns the backing field as stored; nothing is created on demand, so whatever
                // SetAxisPrimaryZ last stored is what callers get.
                return m_ZAxisPrimary3D;
            }
            set
            {
                // SetAxisPrimaryZ does the actual assignment. The change notification below runs
                // only after it returns, so anything reacting to it sees the new axis.
                SetAxisPrimaryZ(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Z-Axis for 3D, secondary.
        /// </summary>
        [Category("Axes 3D")]
        [Description("Z-Axis for 3D, secondary.")]
        public virtual Arction.WinForms.Charting.Axes.AxisZ3D ZAxisSecondary3D
        {
            get
            {
                return m_ZAxisSecondary3D;
            }
            set
            {
                // The secondary axis follows the same pattern through SetAxisSecondaryZ, with the
                // notification fired afterwards.
                SetAxisSecondaryZ(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        #endregion

        #region Walls

        /// <summary>
        /// The left and right walls share the WallYZ type. Each wall setter delegates storage to
        /// its own Set... helper and then raises the chart-changed notification.
        /// </summary>
        [Category("Walls")]
        [Description("Left wall on 3D view.")]
        public WallYZ WallOnLeft
        {
            get
            {
                return m_wallLeft;
            }
            set
            {
                // SetWallLeft is called before the notification so the stored wall is already
                // replaced when listeners run.
                SetWallLeft(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("Walls")]
        [Description("Right wall on 3D view.")]
        public WallYZ WallOnRight
        {
            get
            {
                return m_wallRight;
            }
            set
            {
                SetWallRight(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// The back and front walls use WallXY, unlike the side walls, and follow the same
        /// helper-then-notify order.
        /// </summary>
        [Category("Walls")]
        [Description("Back wall on 3D view.")]
        public WallXY WallOnBack
        {
            get
            {
                return m_wallBack;
            }
            set
            {
                SetWallBack(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("Walls")]
        [Description("Front wall on 3D view.")]
        public WallXY WallOnFront
        {
            get
            {
                return m_wallFront;
            }
            set
            {
                SetWallFront(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// The top (ceiling) and bottom (floor) walls use WallXZ and are set through SetWallTop and
        /// SetWallBottom.
        /// </summary>
        [Category("Walls")]
        [Description("Top wall (ceiling) on 3D view.")]
        public WallXZ WallOnTop
        {
            get
            {
                return m_wallTop;
            }
            set
            {
                SetWallTop(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("Walls")]
        [Description("Bottom wall (floor) on 3D view.")]
        public WallXZ WallOnBottom
        {
            get
            {
                return m_wallBottom;
            }
            set
            {
                SetWallBottom(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        #endregion

        #region Size and drawing bounds
        /// <summary>
        /// The public name ClipContents maps onto the field m_bClipDrawingOnAxesRange.
        /// </summary>
        [Description("Clip series and Mesh model inside space limited axis ranges.")]
        [DefaultValue(false)]
        public bool ClipContents
        {
            get
            {
                return m_bClipDrawingOnAxesRange;
            }
            set
            {
                // The field is written before OnClipDrawingChanged runs so that handler reads the
                // new flag. There is no equality check, so assigning the current value still runs
                // both calls.
                this.m_bClipDrawingOnAxesRange = value;
                OnClipDrawingChanged();
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        #endregion

        #region Chart series

        /// <summary>
        /// Every list property below follows one shape: keep the given list, link each non-null
        /// item to this view, substitute an empty list for null, then notify.
        /// </summary>
        [Category("ChartSeries3D")]
        [Description("Surface mesh series list.")]
        public List<SurfaceMeshSeries3D> SurfaceMeshSeries3D
        {
            get
            {
                return m_listSurfaceMeshSeries3D;
            }
            set
            {
                // The caller's list object itself is kept, since the assignment copies only the
                // reference. Items added to it later are not passed through the SetView3D loop
                // below.
                m_listSurfaceMeshSeries3D = value;
                if (m_listSurfaceMeshSeries3D != null)
                {
                    // Null entries are skipped but left in the list. A list of three items with
                    // one null keeps Count 3, and only two items get SetView3D.
                    foreach (SurfaceMeshSeries3D seriesItem in m_listSurfaceMeshSeries3D)
                    {
                        if (seriesItem != null)
                        {
                            seriesItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    // A null assignment leaves an empty list behind. Setting null and then reading
                    // the property yields a list with Count 0 rather than null.
                    m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
                }
                // The notification fires on every set, including an empty list or the same list
                // assigned again.
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("ChartSeries3D")]
        [Description("Surface grid series list.")]
        public List<SurfaceGridSeries3D> SurfaceGridSeries3D
        {
            get
            {
                return m_listSurfaceGridSeries3D;
            }
            set
            {
                // Surface grid series go through the same store, link and null-to-empty steps as
                // the surface mesh list.
                m_listSurfaceGridSeries3D = value;
                if (m_listSurfaceGridSeries3D != null)
                {
                    foreach (SurfaceGridSeries3D seriesItem in m_listSurfaceGridSeries3D)
                    {
                        if (seriesItem != null)
                        {
                            seriesItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("ChartSeries3D")]
        [Description("Waterfall series list.")]
        public List<WaterfallSeries3D> WaterfallSeries3D
        {
            get
            {
                return m_listWaterfallSeries3D;
            }
            set
            {
                // Waterfall series are linked with SetView3D per non-null item. Null is replaced
                // with a new empty list.
                m_listWaterfallSeries3D = value;
                if (m_listWaterfallSeries3D != null)
                {
                    foreach (WaterfallSeries3D seriesItem in m_listWaterfallSeries3D)
                    {
                        if (seriesItem != null)
                        {
                            seriesItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("ChartSeries3D")]
        [Description("3D point line series list.")]
        public List<PointLineSeries3D> PointLineSeries3D
        {
            get
            {
                return m_listPointLineSeries3D;
            }
            set
            {
                // Point line series follow the same pattern. Each non-null entry receives this
                // view through SetView3D.
                m_listPointLineSeries3D = value;
                if (m_listPointLineSeries3D != null)
                {
                    foreach (PointLineSeries3D seriesItem in m_listPointLineSeries3D)
                    {
                        if (seriesItem != null)
                        {
                            seriesItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listPointLineSeries3D = new List<PointLineSeries3D>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("ChartSeries3D")]
        [Description("3D bar series list.")]
        public List<BarSeries3D> BarSeries3D
        {
            get
            {
                return m_listBarSeries3D;
            }
            set
            {
                // Bar series are linked the same way. Unlike the BarViewOptions setter, replacing
                // this list does not request a bar cache rebuild here.
                m_listBarSeries3D = value;
                if (m_listBarSeries3D != null)
                {
                    foreach (BarSeries3D seriesItem in m_listBarSeries3D)
                    {
                        if (seriesItem != null)
                        {
                            seriesItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listBarSeries3D = new List<BarSeries3D>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        
        [Category("ChartSeries3D")]
        [Description("Mesh model list.")]
        public List<MeshModel> MeshModels
        {
            get
            {
                return m_listMeshModels;
            }
            set
            {
                // Mesh models are linked per item with SetView3D, and null becomes an empty List
                // of MeshModel.
                this.m_listMeshModels = value;
                if (m_listMeshModels != null)
                {
                    foreach (MeshModel meshModelItem in m_listMeshModels)
                    {
                        if (meshModelItem != null)
                        {
                            meshModelItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listMeshModels = new List<MeshModel>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Category("ChartSeries3D")]
        [Description("Rectangle3D list.")]
        public List<Rectangle3D> Rectangles
        {
            get
            {
                return m_listRectangles;
            }
            set
            {
                // Rectangles follow the list pattern, but the per-item link call is
                // Instance_SetView3D rather than SetView3D.
                m_listRectangles = value;
                if (m_listRectangles != null)
                {
                    foreach (Rectangle3D shapeItem in m_listRectangles)
                    {
                        if (shapeItem != null)
                        {
                            // Each non-null rectangle is given this view through
                            // Instance_SetView3D. Null entries stay in the list untouched.
                            shapeItem.Instance_SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listRectangles = new List<Rectangle3D>();
                }
                NotifyChartChanged(this, this, 0u, "");
            }

        }

        [Description("List of 3D annotations.")]
        public List<Arction.WinForms.Charting.Annotations.Annotation3D> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            set
            {
                // Annotations follow the same list pattern, with SetView3D called on each non-null
                // Annotation3D.
                m_listAnnotations = value;
                if (m_listAnnotations != null)
                {
                    foreach (Arction.WinForms.Charting.Annotations.Annotation3D ann in m_listAnnotations)
                    {
                        if (ann != null)
                        {
                            ann.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listAnnotations = new List<Arction.WinForms.Charting.Annotations.Annotation3D>();
                }
                // Unlike most setters here, the second argument to NotifyChartChanged is 0 rather
                // than this view.
                NotifyChartChanged(this, 0, 0u, "");
            }
        }

        [Description("List of 3D polygons.")]
        public List<Polygon3D> Polygons
        {
            get
            {
                return m_listPolygons;
            }
            set
            {
                // Polygons use Instance_SetView3D like rectangles, and null is replaced by a new
                // empty List of Polygon3D.
                m_listPolygons = value;
                if (m_listPolygons != null)
                {
                    foreach (Polygon3D polygon in m_listPolygons)
                    {
                        if (polygon != null)
                        {
                            polygon.Instance_SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listPolygons = new List<Polygon3D>();
                }
                // As with annotations, the notification passes 0 as its second argument instead of
                // the view.
                NotifyChartChanged(this, 0, 0u, "");
            }
        }

        [Description("Bar view options 3D.")]
        [Category("ChartSeries3D")]
        public BarViewOptions3D BarViewOptions
        {
            get
            {
                return m_barViewOptions;
            }
            set
            {
                // Three steps run in order: SetBarViewOptions stores the options,
                // OnNeedForBarCacheRebuild(false) is requested, and then the chart-changed
                // notification is raised.
                SetBarViewOptions(value);
                // The rebuild request comes after the options are stored and before the
                // notification, so it is in place by the time listeners are told of the change.
                OnNeedForBarCacheRebuild(false);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Description("Orientation arrows options.")]
        public OrientationArrowsOptions3D OrientationArrows
        {
            get
            {
                return m_orientationArrowsOptions;
            }
            set
            {
                // The orientation-arrows setter also calls OnNeedForBarCacheRebuild(false) after
                // storing the options, in the same order as BarViewOptions.
                SetOrientationArrowsOptions(value);
                OnNeedForBarCacheRebuild(false);
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        #endregion

        [Description("Legend box for 3D view.")]
        [Category("LegendBox3D")]
        public LegendBox3D LegendBox
        {
            get
            {
                return m_legendBox3D;
            }
            set
            {
                // The legend box is stored through SetLegendBox, followed by a notification with
                // this view as both sender and second argument.
                SetLegendBox(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }
        #region Other
        [Description("Zoom, pan and rotation options.")]
        public ZoomPanOptions3D ZoomPanOptions
        {
            get
            {
                return m_zoomPanOptions;
            }
            set
            {
                // SetZoomPanOptions stores the zoom, pan and rotation options before the
                // chart-changed notification is raised.
                SetZoomPanOptions(value);
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        [Description("Framebox that shows the graph area, in extension to walls.")]
        public FrameBox FrameBox
        {
            get
            {
                return m_frameBox;
            }
            set
            {
                // This setter writes the field only. It calls no helper and raises no
                // NotifyChartChanged, so assigning a new FrameBox does not by itself signal a
                // chart change.
                m_frameBox = value;
            }
        }
        #endregion

        [Description("VolumeModel list")]
        [Category("ChartSeries3D")]
        public List<VolumeModel> VolumeModels
        {
            get
            {
                return m_listVolumeModels;
            }
            set
            {
                // Volume models close the list pattern: store the reference, call SetView3D on
                // each non-null item, and replace null with a new empty list.
                m_listVolumeModels = value;
                if (m_listVolumeModels != null)
                {
                    foreach (VolumeModel volModelItem in m_listVolumeModels)
                    {
                        if (volModelItem != null)
                        {
                            volModelItem.SetView3D(this);
                        }
                    }
                }
                else
                {
                    m_listVolumeModels = new List<VolumeModel>();
                }
                // The volume model setter notifies with this view as the second argument, like the
                // other series lists and unlike annotations and polygons.
                NotifyChartChanged(this, this, 0u, "");
            }
        }

        #endregion

        #region Events

        #region Camera view changed

        /// <summary>
        /// Delegate for CameraViewChanged event.
        /// </summary>
        [Description("Delegate for CameraViewChanged event.")] 
        public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, View3D view, LightningChartUltimate chart);
        #endregion

        /// <summary>
        /// Delegate for DimensionsChanged event
        /// </summary>
        [Description("Delegate for DimensionsChanged event")] 
        public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, View3D view, LightningChartUltimate chart);
        #endregion
    }
}
