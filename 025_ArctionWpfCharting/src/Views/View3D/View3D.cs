/*
 * Builds and owns the scene of a 3D chart view: primary and secondary X, Y and Z axes, six walls,
 * a legend box, bar, orientation-arrow and zoom-pan option objects, a frame box with its renderer,
 * and lists of series, models, rectangles, polygons and annotations. Both constructors run
 * Construct, which creates each part with its default placement and visibility. The private
 * setters later swap parts in and bind each one to this view with SetChart. Axes and the option
 * objects fall back to a freshly built default on null, while walls and the legend box may be left
 * null. GetCornerPoints gathers the corner points of visible content, GetAxes and GetMouseItems
 * return fixed-order lists, and Dispose releases the children before dropping every reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SharpDX;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using A;

namespace Arction.Wpf.Charting.Views.View3D
{
    [Serializable]
    [Description("3D view class.")]
    [TypeConverter( typeof( GeneralTypeConverter ) )]
    public partial class View3D : View3DBase
    {
        #region   Fields

        private int m_listPreviousSeriesCount = 0;

        /// <summary>
        /// Primary and secondary axis for each dimension. Construct fills all six, and GetAxes
        /// returns them in the same order as these fields.
        /// </summary>
        internal Axes.AxisX3D m_XAxisPrimary3D;
        internal Axes.AxisX3D m_XAxisSecondary3D;
        internal Axes.AxisY3D m_YAxisPrimary3D;
        internal Axes.AxisY3D m_YAxisSecondary3D;
        internal Axes.AxisZ3D m_ZAxisPrimary3D;
        internal Axes.AxisZ3D m_ZAxisSecondary3D;
        /// <summary>
        /// One field per face of the box. Each Construct wall method also adds its wall to
        /// WallItems, so the same object is reachable both here and through that list.
        /// </summary>
        internal WallYZ m_wallLeft;
        internal WallYZ m_wallRight;
        internal WallXY m_wallBack;
        internal WallXY m_wallFront;
        internal WallXZ m_wallTop;
        internal WallXZ m_wallBottom;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Runs the base constructor, then builds every default part through Construct.
        /// </summary>
        public View3D()
            : base()
        {
            this.Construct();
        }

        /// <summary>
        /// Same as the parameterless form, but passes the owning chart to the base class before the
        /// parts are built.
        /// </summary>
        public View3D(LightningChart owner)
            : base(owner)
        {
            this.Construct();
        }

        /// <summary>
        /// The order matters. base.Construct runs before any part of this class is built. The back
        /// wall must exist before the front wall, because ConstructWallFront reads m_wallBack in
        /// its first statement. The data cursor is created last and receives the view once all axes
        /// and walls are built.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            this.ConstructXAxisPrimary();
            this.ConstructXAxisSecondary();
            this.ConstructYAxisPrimary();
            this.ConstructYAxisSecondary();
            this.ConstructZAxisPrimary();
            this.ConstructZAxisSecondary();
            this.ConstructBarViewOptions();
            this.ConstructOrientationArrowsOptions();
            this.ConstructWallBottom();
            this.ConstructWallTop();
            this.ConstructWallLeft();
            this.ConstructWallRight();
            this.ConstructWallBack();
            this.ConstructWallFront();
            this.ConstructLegendBox();
            this.ConstructZoomPanOptions();
            this.ConstructFrameBox();
            this.m_dataCursor = new Arction.Wpf.Charting.DataCursor.DataCursor3D(this);
        }
        /// <summary>
        /// Builds the visible X axis on the bottom front edge, oriented in the XY plane and aligned
        /// Outside. The default title text is applied only when the new axis has a title object;
        /// otherwise that step is skipped.
        /// </summary>
        private void ConstructXAxisPrimary()
        {
            this.m_XAxisPrimary3D = new Axes.AxisX3D(this, true);
            if (this.m_XAxisPrimary3D.m_title != null)
            {
                this.m_XAxisPrimary3D.m_title.m_strTitleText = "X Axis";
            }
            this.m_XAxisPrimary3D.m_location = AxisXLocation3D.BottomFront;
            this.m_XAxisPrimary3D.m_orientationPlane = PlaneXAxis3D.XY;
            this.m_XAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            this.m_XAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>
        /// The secondary X axis sits on the bottom back edge and starts hidden. Only its location
        /// is set here, so its orientation plane and alignment stay at whatever AxisX3D gives it.
        /// </summary>
        private void ConstructXAxisSecondary()
        {
            this.m_XAxisSecondary3D = new Axes.AxisX3D(this, false);
            if (this.m_XAxisSecondary3D.m_title != null)
            {
                this.m_XAxisSecondary3D.m_title.m_strTitleText = "X 2nd";
            }
            this.m_XAxisSecondary3D.m_location = AxisXLocation3D.BottomBack;
            this.m_XAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>
        /// The primary Y axis stands on the front-left edge and is visible. As with the secondary
        /// axes, its plane and alignment are left at the AxisY3D defaults.
        /// </summary>
        private void ConstructYAxisPrimary()
        {
            this.m_YAxisPrimary3D = new Axes.AxisY3D(this, true);
            if (this.m_YAxisPrimary3D.m_title != null)
            {
                this.m_YAxisPrimary3D.m_title.m_strTitleText = "Y Axis";
            }
            this.m_YAxisPrimary3D.m_location = AxisYLocation3D.FrontLeft;
            this.m_YAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>
        /// The secondary Y axis stands on the back-right edge and starts hidden, so GetCornerPoints
        /// ignores it until it is shown.
        /// </summary>
        private void ConstructYAxisSecondary()
        {
            this.m_YAxisSecondary3D = new Axes.AxisY3D(this, false);
            if (this.m_YAxisSecondary3D.m_title != null)
            {
                this.m_YAxisSecondary3D.m_title.m_strTitleText = "Y 2nd";
            }
            this.m_YAxisSecondary3D.m_location = AxisYLocation3D.BackRight;
            this.m_YAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>
        /// The primary Z axis runs along the bottom-right edge, oriented in the XZ plane, aligned
        /// Outside and visible.
        /// </summary>
        private void ConstructZAxisPrimary()
        {
            this.m_ZAxisPrimary3D = new Axes.AxisZ3D(this, true);
            if (this.m_ZAxisPrimary3D.m_title != null)
            {
                this.m_ZAxisPrimary3D.m_title.m_strTitleText = "Z Axis";
            }
            this.m_ZAxisPrimary3D.m_location = AxisZLocation3D.BottomRight;
            this.m_ZAxisPrimary3D.m_orientationPlane = PlaneZAxis3D.XZ;
            this.m_ZAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            this.m_ZAxisPrimary3D.m_bVisible = true;
        }
        /// <summary>
        /// The secondary Z axis runs along the bottom-left edge and starts hidden.
        /// </summary>
        private void ConstructZAxisSecondary()
        {
            this.m_ZAxisSecondary3D = new Axes.AxisZ3D(this, false);
            if (this.m_ZAxisSecondary3D.m_title != null)
            {
                this.m_ZAxisSecondary3D.m_title.m_strTitleText = "Z 2nd";
            }
            this.m_ZAxisSecondary3D.m_location = AxisZLocation3D.BottomLeft;
            this.m_ZAxisSecondary3D.m_bVisible = false;
        }
        /// <summary>
        /// Creates default options bound to this view. PrivateSetBarViewOptions calls back here
        /// when it is handed null.
        /// </summary>
        private void ConstructBarViewOptions()
        {
            this.m_barViewOptions = new BarViewOptions3D(this);
        }
        /// <summary>
        /// Creates default orientation-arrow options. PrivateSetOrientationArrowsOptions calls back
        /// here when it is handed null.
        /// </summary>
        private void ConstructOrientationArrowsOptions()
        {
            this.m_orientationArrowsOptions = new OrientationArrowsOptions3D(this);
        }

        /// <summary>
        /// Each wall builder disposes any wall already in its field before replacing it, so a
        /// rebuild releases the previous wall. The bottom wall is visible and shows grid strips in
        /// both dimensions.
        /// </summary>
        private void ConstructWallBottom()
        {
            if (this.m_wallBottom != null) this.m_wallBottom.Dispose();
            this.m_wallBottom = new WallXZ(this, WallType.Bottom);
            this.m_wallBottom.m_bVisible = true;
            this.m_wallBottom.m_wallGridStrips = GridStrips.Both;
            this.WallItems.Add(this.m_wallBottom);
        }
        /// <summary>
        /// The top wall has the same strip setting as the bottom but starts hidden, so
        /// GetCornerPoints skips it until it is made visible.
        /// </summary>
        private void ConstructWallTop()
        {
            if (this.m_wallTop != null) this.m_wallTop.Dispose();
            this.m_wallTop = new WallXZ(this, WallType.Top);
            this.m_wallTop.m_bVisible = false;
            this.m_wallTop.m_wallGridStrips = GridStrips.Both;
            this.WallItems.Add(this.m_wallTop);
        }
        /// <summary>
        /// The left and right walls are visible and show strips only along dimension one.
        /// </summary>
        private void ConstructWallLeft()
        {
            if (this.m_wallLeft != null) this.m_wallLeft.Dispose();
            this.m_wallLeft = new WallYZ(this, WallType.Left);
            this.m_wallLeft.m_bVisible = true;
            this.m_wallLeft.m_wallGridStrips = GridStrips.Dimension1;
            this.WallItems.Add(this.m_wallLeft);
        }
        private void ConstructWallRight()
        {
            if (this.m_wallRight != null) this.m_wallRight.Dispose();
            this.m_wallRight = new WallYZ(this, WallType.Right);
            this.m_wallRight.m_bVisible = true;
            this.m_wallRight.m_wallGridStrips = GridStrips.Dimension1;
            this.WallItems.Add(this.m_wallRight);
        }
        /// <summary>
        /// The back wall trades its two grid colors through temp3, then shows strips only along
        /// dimension two. Example: if WallXY sets dim1 to color P and dim2 to color Q, then after
        /// the swap dim1 is Q and dim2 is P.
        /// </summary>
        private void ConstructWallBack()
        {
            if (this.m_wallBack != null) this.m_wallBack.Dispose();
            this.m_wallBack = new WallXY(this, WallType.Back);
            this.m_wallBack.m_bVisible = true;
            System.Drawing.Color temp3 = this.m_wallBack.m_colorWallGridDim1;
            this.m_wallBack.m_colorWallGridDim1 = this.m_wallBack.m_colorWallGridDim2;
            this.m_wallBack.m_colorWallGridDim2 = temp3;
            this.m_wallBack.m_wallGridStrips = GridStrips.Dimension2;
            this.WallItems.Add(this.m_wallBack);
        }
        /// <summary>
        /// The front wall repeats the back wall's color swap and strip setting on its own colors.
        /// Its first statement dereferences m_wallBack, so m_wallBack must already be non-null when
        /// this runs; Construct calls ConstructWallBack just before it.
        /// </summary>
        private void ConstructWallFront()
        {
            System.Drawing.Color temp3 = this.m_wallBack.m_colorWallGridDim1;
            if (this.m_wallFront != null) this.m_wallFront.Dispose();
            this.m_wallFront = new WallXY(this, WallType.Front);
            this.m_wallFront.m_bVisible = true;
            temp3 = this.m_wallFront.m_colorWallGridDim1;
            this.m_wallFront.m_colorWallGridDim1 = this.m_wallFront.m_colorWallGridDim2;
            this.m_wallFront.m_colorWallGridDim2 = temp3;
            this.m_wallFront.m_wallGridStrips = GridStrips.Dimension2;
            this.WallItems.Add(this.m_wallFront);
        }
        /// <summary>
        /// Disposes any existing legend, then creates a visible legend in the bottom-right position
        /// with the VerticalColumnSpan layout.
        /// </summary>
        private void ConstructLegendBox()
        {
            if (this.m_legendBox3D != null) this.m_legendBox3D.Dispose();
            this.m_legendBox3D = new LegendBox3D(this);
            
            this.m_legendBox3D.m_position = LegendBoxPosition.BottomRight;
            this.m_legendBox3D.m_layout = LegendBoxLayout.VerticalColumnSpan;
            
            this.m_legendBox3D.m_bVisible = true;
        }        
        /// <summary>
        /// Creates default zoom-pan options. PrivateSetZoomPanOptions calls back here when it is
        /// handed null.
        /// </summary>
        private void ConstructZoomPanOptions()
        {
            this.m_zoomPanOptions = new ZoomPanOptions3D(this);
        }
        /// <summary>
        /// The renderer is given the same FrameBox instance that is stored in m_frameBoxInt. As a
        /// result, the style that GetCornerPoints reads and the box the renderer draws come from
        /// one object. This replaces the FrameBox made by the field initializer, which runs before
        /// the constructor body.
        /// </summary>
        private void ConstructFrameBox()
        {
            this.m_frameBoxInt = new FrameBox();
            this.m_frameBoxRenderer = new FrameBoxRenderer( this, this.m_frameBoxInt );
        }

        /// <summary>
        /// Mouse and zoom-rectangle interaction state. Because these fields are NonSerialized, they
        /// are not stored with the view and are zero after deserialization.
        /// </summary>
        [NonSerialized] private int m_mouseDownX;
        [NonSerialized] private int m_mouseDownY;
        [NonSerialized] private int m_mouseLastX;
        [NonSerialized] private int m_mouseLastY;
        [NonSerialized] private int m_zoomRectX;
        [NonSerialized] private int m_zoomRectY;
        [NonSerialized] private int m_zoomRectWidth;
        [NonSerialized] private int m_zoomRectHeight;
        [NonSerialized] private int m_mouseWheelDelta;

        /// <summary>
        /// Children are disposed only when disposing is true. The references are cleared in both
        /// cases, so the view stops holding them either way. base.Dispose runs last, after this
        /// class's parts are handled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                // Cleared before any child object is disposed.
                this.GetRenderCommandLists().Clear();

                if( this.m_listMeshModels != null )
                {
                    // Each mesh model has its saved object reference reset before Dispose. The
                    // list is then emptied so it no longer holds disposed models.
                    foreach( MeshModel meshMod in this.m_listMeshModels )
                    {
                        meshMod.ResetSavedObjectRef();
                        meshMod.Dispose();
                    }
                    this.m_listMeshModels.Clear();
                } // end if

                if( this.m_listVolumeModels != null )
                {
                    // The same reset, dispose and clear steps as for mesh models, applied to
                    // volume models.
                    foreach( VolumeModel volMod in this.m_listVolumeModels )
                    {
                        volMod.ResetSavedObjectRef();
                        volMod.Dispose();
                    }
                    this.m_listVolumeModels.Clear();
                } // end if

                if( this.m_listAnnotations != null )
                {
                    // Annotations, bar series, rectangles and polygons are disposed through
                    // DisposeListItems. ResetSavedObjectRef is not called for any of them.
                    ExtensionsClass.DisposeListItems<Annotation3D>( this.m_listAnnotations );
                } // end if

                if( this.m_listBarSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<BarSeries3D>( this.m_listBarSeries3D );
                } // end if

                if( this.m_listRectangles != null )
                {
                    ExtensionsClass.DisposeListItems<Rectangle3D>( this.m_listRectangles );
                } // end if

                if( this.m_listPolygons != null )
                {
                    ExtensionsClass.DisposeListItems<Polygon3D>( this.m_listPolygons );
                } // end if

                // Each axis, the legend box, the option objects, the walls, the zoom-pan options
                // and the frame box renderer is null-checked. The wall and legend setters accept
                // null, and an earlier Dispose leaves these fields null.
                if( this.m_XAxisPrimary3D != null )
                {
                    this.m_XAxisPrimary3D.Dispose();
                } // end if

                if( this.m_XAxisSecondary3D != null )
                {
                    this.m_XAxisSecondary3D.Dispose();
                } // end if

                if( this.m_YAxisPrimary3D != null )
                {
                    this.m_YAxisPrimary3D.Dispose();
                } // end if

                if( this.m_YAxisSecondary3D != null )
                {
                    this.m_YAxisSecondary3D.Dispose();
                } // end if

                if( this.m_ZAxisPrimary3D != null )
                {
                    this.m_ZAxisPrimary3D.Dispose();
                } // end if

                if( this.m_ZAxisSecondary3D != null )
                {
                    this.m_ZAxisSecondary3D.Dispose();
                } // end if

                if( this.m_legendBox3D != null )
                {
                    this.m_legendBox3D.Dispose();
                } // end if

                if( this.m_barViewOptions != null )
                {
                    this.m_barViewOptions.Dispose();
                } // end if

                if( this.m_orientationArrowsOptions != null )
                {
                    this.m_orientationArrowsOptions.Dispose();
                } // end if

                if( this.m_wallBack != null )
                {
                    this.m_wallBack.Dispose();
                } // end if

                if( this.m_wallBottom != null )
                {
                    this.m_wallBottom.Dispose();
                } // end if

                if( this.m_wallFront != null )
                {
                    this.m_wallFront.Dispose();
                } // end if

                if( this.m_wallLeft != null )
                {
                    this.m_wallLeft.Dispose();
                } // end if

                if( this.m_wallRight != null )
                {
                    this.m_wallRight.Dispose();
                } // end if

                if( this.m_wallTop != null )
                {
                    this.m_wallTop.Dispose();
                } // end if

                if( this.m_zoomPanOptions != null )
                {
                    this.m_zoomPanOptions.Dispose();
                } // end if

                if( this.m_frameBoxRenderer != null )
                {
                    this.m_frameBoxRenderer.Dispose();
                } // end if

                // The wall lists are also disposed as lists. WallItems holds the walls added by
                // the Construct wall methods, and InternalWallItems holds whatever was placed in
                // it.
                if( this.WallItems != null )
                {
                    ExtensionsClass.DisposeListItems<WallBase>( this.WallItems );
                } // end if

                if( this.InternalWallItems != null )
                {
                    ExtensionsClass.DisposeListItems<WallBase>( this.InternalWallItems );
                } // end if

                // Disposes each series list in turn: surface grid, surface mesh, waterfall,
                // point-line and bar.
                if( this.m_listSurfaceGridSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<SurfaceGridSeries3D>( this.m_listSurfaceGridSeries3D );
                } // end if

                if( this.m_listSurfaceMeshSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<SurfaceMeshSeries3D>( this.m_listSurfaceMeshSeries3D );
                } // end if

                if( this.m_listWaterfallSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<WaterfallSeries3D>( this.m_listWaterfallSeries3D );
                } // end if

                if( this.m_listPointLineSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<PointLineSeries3D>( this.m_listPointLineSeries3D );
                } // end if

                if( this.m_listBarSeries3D != null )
                {
                    ExtensionsClass.DisposeListItems<BarSeries3D>( this.m_listBarSeries3D );
                } // end if


            } // end if ( disposing )

            // Runs whether or not disposing is true. After this, GetAxes returns six null entries,
            // and the axis, wall, option and series-list fields are null. The mesh, volume,
            // annotation, rectangle and polygon lists keep their list objects.
            this.m_orientationArrowsOptions = null;
            this.m_barViewOptions = null;
            this.m_wallBack = null;
            this.m_wallBottom = null;
            this.m_wallFront = null;
            this.m_wallLeft = null;
            this.m_wallRight = null;
            this.m_wallTop = null;
            this.m_XAxisPrimary3D = null;
            this.m_XAxisSecondary3D = null;
            this.m_YAxisPrimary3D = null;
            this.m_YAxisSecondary3D = null;
            this.m_ZAxisPrimary3D = null;
            this.m_ZAxisSecondary3D = null;
            this.m_legendBox3D = null;
            this.m_zoomPanOptions = null;
            this.m_listBarSeries3D = null;
            this.m_listPointLineSeries3D = null;
            this.m_listWaterfallSeries3D = null;
            this.m_listSurfaceGridSeries3D = null;
            this.m_listSurfaceMeshSeries3D = null;
            this.InternalWallItems = null;
            this.WallItems = null;
            this.m_frameBoxRenderer = null;
            this.m_frameBoxInt = null;

            base.Dispose( disposing );
        }

        /// <summary>
        /// Replaces the primary X axis. The old axis is disposed only when it is a different
        /// object, so passing the current axis again just rebinds it with SetChart. Passing null
        /// builds a new default primary X axis instead of leaving the slot empty. Afterwards every
        /// series updates its axis assignment, and the chart is invalidated.
        /// </summary>
        private void SetXAxisPrimary3D( Axes.AxisX3D A )
        {
            if( this.m_XAxisPrimary3D != null && this.m_XAxisPrimary3D != A )
            {
                this.m_XAxisPrimary3D.Dispose();
            }
            this.m_XAxisPrimary3D = A;
            if( this.m_XAxisPrimary3D != null )
            {
                this.m_XAxisPrimary3D.SetChart( this );
            }
            else
            {
                this.ConstructXAxisPrimary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }
        /// <summary>
        /// Same pattern as SetXAxisPrimary3D. Passing null restores the default secondary X axis,
        /// which is hidden at the bottom back edge.
        /// </summary>
        private void SetXAxisSecondary3D( Axes.AxisX3D A )
        {
            if( this.m_XAxisSecondary3D != null && this.m_XAxisSecondary3D != A )
            {
                this.m_XAxisSecondary3D.Dispose();
            }
            this.m_XAxisSecondary3D = A;
            if( this.m_XAxisSecondary3D != null )
            {
                this.m_XAxisSecondary3D.SetChart( this );
            }
            else
            {
                this.ConstructXAxisSecondary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }
        /// <summary>
        /// Same pattern for the primary Y axis. Passing null restores the visible default at the
        /// front-left edge.
        /// </summary>
        private void SetYAxisPrimary3D( Axes.AxisY3D A )
        {
            if( this.m_YAxisPrimary3D != null && this.m_YAxisPrimary3D != A )
            {
                this.m_YAxisPrimary3D.Dispose();
            }
            this.m_YAxisPrimary3D = A;
            if( this.m_YAxisPrimary3D != null )
            {
                this.m_YAxisPrimary3D.SetChart( this );
            }
            else
            {
                this.ConstructYAxisPrimary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }
        /// <summary>
        /// Same pattern for the secondary Y axis. Passing null restores the hidden default at the
        /// back-right edge.
        /// </summary>
        private void SetYAxisSecondary3D( Axes.AxisY3D A )
        {
            if( this.m_YAxisSecondary3D != null && this.m_YAxisSecondary3D != A )
            {
                this.m_YAxisSecondary3D.Dispose();
            }
            this.m_YAxisSecondary3D = A;
            if( this.m_YAxisSecondary3D != null )
            {
                this.m_YAxisSecondary3D.SetChart( this );
            }
            else
            {
                this.ConstructYAxisSecondary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }
        /// <summary>
        /// Same pattern for the primary Z axis. Passing null restores the visible default at the
        /// bottom-right edge in the XZ plane.
        /// </summary>
        private void SetZAxisPrimary3D( Axes.AxisZ3D A )
        {
            if( this.m_ZAxisPrimary3D != null && this.m_ZAxisPrimary3D != A )
            {
                this.m_ZAxisPrimary3D.Dispose();
            }
            this.m_ZAxisPrimary3D = A;
            if( this.m_ZAxisPrimary3D != null )
            {
                this.m_ZAxisPrimary3D.SetChart( this );
            }
            else
            {
                this.ConstructZAxisPrimary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }
        /// <summary>
        /// Same pattern for the secondary Z axis. Passing null restores the hidden default at the
        /// bottom-left edge.
        /// </summary>
        private void SetZAxisSecondary3D( Axes.AxisZ3D A )
        {
            if( this.m_ZAxisSecondary3D != null && this.m_ZAxisSecondary3D != A )
            {
                this.m_ZAxisSecondary3D.Dispose();
            }
            this.m_ZAxisSecondary3D = A;
            if( this.m_ZAxisSecondary3D != null )
            {
                this.m_ZAxisSecondary3D.SetChart( this );
            }
            else
            {
                this.ConstructZAxisSecondary();
            }
            this.UpdateSeriesAxisAssignments();
            this.InvalidateChart();
        }

        /// <summary>
        /// Calls UpdateAxisAssignment on every series returned by GetAll3DSeries. Each axis setter
        /// calls this only after its new axis is stored and bound.
        /// </summary>
        private void UpdateSeriesAxisAssignments()
        {
            Series3D.SeriesBase3D seriesBase;
            foreach( Series3D.SeriesBase3D seriesBase_loopVariable in GetAll3DSeries() )
            {
                seriesBase = seriesBase_loopVariable;
                seriesBase.UpdateAxisAssignment();
            }
        }
        /// <summary>
        /// Installs a left wall. Whatever the incoming object holds, its type is forced to Left and
        /// its normal to (-1, 0, 0), and then it is bound to this view. Null is accepted and leaves
        /// the view without a left wall. This setter does not dispose the previous wall or touch
        /// WallItems. m_bSortingDirty is set in every case, null included.
        /// </summary>
        private void PrivateSetWallLeft( WallYZ A )
        {
            this.m_wallLeft = A;
            if( this.m_wallLeft != null )
            {
                this.m_wallLeft.m_wallType = WallType.Left;
                this.m_wallLeft.m_normal.X = -1;
                this.m_wallLeft.m_normal.Y = 0;
                this.m_wallLeft.m_normal.Z = 0;
                this.m_wallLeft.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// The right wall gets normal (1, 0, 0), the opposite of the left wall's normal. The same
        /// rules on null, disposal and sorting apply.
        /// </summary>
        private void PrivateSetWallRight( WallYZ A )
        {
            this.m_wallRight = A;
            if( this.m_wallRight != null )
            {
                this.m_wallRight.m_wallType = WallType.Right;
                this.m_wallRight.m_normal.X = 1;
                this.m_wallRight.m_normal.Y = 0;
                this.m_wallRight.m_normal.Z = 0;
                this.m_wallRight.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// The back wall's normal is (0, 0, 1) and the front wall's is (0, 0, -1), so the two point
        /// along opposite directions of Z.
        /// </summary>
        private void PrivateSetWallBack( WallXY A )
        {
            this.m_wallBack = A;
            if( this.m_wallBack != null )
            {
                this.m_wallBack.m_wallType = WallType.Back;
                this.m_wallBack.m_normal.X = 0;
                this.m_wallBack.m_normal.Y = 0;
                this.m_wallBack.m_normal.Z = 1;
                this.m_wallBack.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// Same pattern as the back wall, with the type forced to Front and the normal along -Z.
        /// </summary>
        private void PrivateSetWallFront( WallXY A )
        {
            this.m_wallFront = A;
            if( this.m_wallFront != null )
            {
                this.m_wallFront.m_wallType = WallType.Front;
                this.m_wallFront.m_normal.X = 0;
                this.m_wallFront.m_normal.Y = 0;
                this.m_wallFront.m_normal.Z = -1;
                this.m_wallFront.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// The top wall's normal is (0, 1, 0) and the bottom wall's is (0, -1, 0).
        /// </summary>
        private void PrivateSetWallTop( WallXZ A )
        {
            this.m_wallTop = A;
            if( this.m_wallTop != null )
            {
                this.m_wallTop.m_wallType = WallType.Top;
                this.m_wallTop.m_normal.X = 0;
                this.m_wallTop.m_normal.Y = 1;
                this.m_wallTop.m_normal.Z = 0;
                this.m_wallTop.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// Same pattern as the top wall, with the type forced to Bottom and the normal along -Y.
        /// </summary>
        private void PrivateSetWallBottom( WallXZ A )
        {
            this.m_wallBottom = A;
            if( this.m_wallBottom != null )
            {
                this.m_wallBottom.m_wallType = WallType.Bottom;
                this.m_wallBottom.m_normal.X = 0;
                this.m_wallBottom.m_normal.Y = -1;
                this.m_wallBottom.m_normal.Z = 0;
                this.m_wallBottom.SetChart( this );
            }

            this.m_bSortingDirty = true;
        }
        /// <summary>
        /// A non-null instance is bound with SetChart. Null installs a freshly built default
        /// through ConstructBarViewOptions, so the field is never left null. The previous options
        /// object is not disposed here.
        /// </summary>
        private void PrivateSetBarViewOptions( BarViewOptions3D A )
        {
            this.m_barViewOptions = A;
            if( this.m_barViewOptions != null )
            {
                this.m_barViewOptions.SetChart( this );
            }
            else
            {
                this.ConstructBarViewOptions();
            }
        }
        /// <summary>
        /// Same rule as the bar options: null rebuilds the default, and the old object is not
        /// disposed.
        /// </summary>
        private void PrivateSetOrientationArrowsOptions( OrientationArrowsOptions3D A )
        {
            this.m_orientationArrowsOptions = A;
            if( this.m_orientationArrowsOptions != null )
            {
                this.m_orientationArrowsOptions.SetChart( this );
            }
            else
            {
                this.ConstructOrientationArrowsOptions();
            }
        }
        /// <summary>
        /// The early return stops a same-instance assignment from disposing the legend it is about
        /// to keep. Otherwise the current legend is disposed before the swap. Null is allowed and
        /// leaves the view without a legend box, since no default is rebuilt. Example: passing the
        /// current legend returns at once; passing null while a legend exists disposes it and sets
        /// the field to null.
        /// </summary>
        private void PrivateSetLegendBox( LegendBox3D A )
        {
            if( Object.ReferenceEquals( this.m_legendBox3D, A ) && A != null ) return;
            if( this.m_legendBox3D != null )
            {
                this.m_legendBox3D.Dispose();
            }
            this.m_legendBox3D = A;
            if( this.m_legendBox3D != null )
            {
                this.m_legendBox3D.SetChart( this );
            }
        }
        /// <summary>
        /// Same rule as the bar options: null rebuilds the default through ConstructZoomPanOptions,
        /// and the old object is not disposed.
        /// </summary>
        private void PrivateSetZoomPanOptions( ZoomPanOptions3D A )
        {
            this.m_zoomPanOptions = A;
            if( this.m_zoomPanOptions != null )
            {
                this.m_zoomPanOptions.SetChart( this );
            }
            else
            {
                this.ConstructZoomPanOptions();
            }
        }

        internal double m_rangePanOrZoomStartAMin;
        internal double m_rangePanOrZoomStartAMax;
        internal double m_rangePanOrZoomStartBMin;
        internal double m_rangePanOrZoomStartBMax;

        internal bool m_bUseFlatShading;
        /// <summary>
        /// When this flag is true, GetCornerPoints leaves out series, rectangles, polygons, mesh
        /// models and volume models.
        /// </summary>
        internal bool m_bClipDrawingOnAxesRange;
        internal OrientationArrowsOptions3D m_orientationArrowsOptions;
        internal BarViewOptions3D m_barViewOptions;
        internal LegendBox3D m_legendBox3D;
        internal ZoomPanOptions3D m_zoomPanOptions;

        /// <summary>
        /// These content lists start empty rather than null. GetCornerPoints and GetMouseItems
        /// still treat a null list as empty, and Dispose sets the series lists to null.
        /// </summary>
        internal List<Series3D.SurfaceMeshSeries3D> m_listSurfaceMeshSeries3D = new List<Series3D.SurfaceMeshSeries3D>();
        internal List<Series3D.SurfaceGridSeries3D> m_listSurfaceGridSeries3D = new List<Series3D.SurfaceGridSeries3D>();
        internal List<Series3D.WaterfallSeries3D> m_listWaterfallSeries3D = new List<Series3D.WaterfallSeries3D>();
        internal List<Series3D.PointLineSeries3D> m_listPointLineSeries3D = new List<Series3D.PointLineSeries3D>();
        internal List<Series3D.BarSeries3D> m_listBarSeries3D = new List<Series3D.BarSeries3D>();
        internal List<MeshModel> m_listMeshModels = new List<MeshModel>();
        internal List<Rectangle3D> m_listRectangles = new List<Rectangle3D>();
        internal List<Annotation3D> m_listAnnotations = new List<Annotation3D>();
        internal List<Polygon3D> m_listPolygons = new List<Polygon3D>();
        internal List<VolumeModel> m_listVolumeModels = new List<VolumeModel>();

        [NonSerialized] internal Arction.RenderingEngine.DrawData m_zoomBoxDrawData;
        [NonSerialized] internal Arction.RenderingEngine.DrawData m_zoomBoxFillDrawData;
        [NonSerialized] internal Arction.RenderingDefinitions.ZoomBoxStyle m_zoomBoxStyle;

        /// <summary>
        /// These lists are NonSerialized, so they are not stored with the view. Dispose disposes
        /// the walls in them and then sets both lists to null.
        /// </summary>
        [NonSerialized] internal List<WallBase> InternalWallItems = new List<WallBase>();
        [NonSerialized] internal List<WallBase> WallItems = new List<WallBase>();

        internal float m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;

        [NonSerialized] private SharpDX.Vector3 m_rotateStartVector = default( Vector3 );
        [NonSerialized] private SharpDX.Vector3 m_rotateEndVector = default( Vector3 );
        [NonSerialized] private SharpDX.Ray m_mouseRay;
        [NonSerialized] private SharpDX.Vector3 m_mouseHitPoint;
        /// <summary>
        /// Starts at -double.MaxValue on every coordinate rather than at the origin.
        /// </summary>
        [NonSerialized] private PointDouble3D m_lastMousePosition3D = new PointDouble3D( -double.MaxValue, -double.MaxValue, -double.MaxValue );
        [NonSerialized] private PointDouble3D m_panStartPoint;
        [NonSerialized] private SharpDX.Plane m_dragPlane;
        [NonSerialized] private SharpDX.Ray m_dragRay;
        [NonSerialized] private float m_dragDistance;
        [NonSerialized] private SharpDX.Vector3 m_dragPoint;
        [NonSerialized] private FrameBoxRenderer m_frameBoxRenderer;
        [NonSerialized] private CameraViewChangedHandler m_cameraViewChanged;
        [NonSerialized] private DimensionsChangedHandler m_dimensionsChanged;

        [NonSerialized] internal PointDouble3D m_zoomStartPoint = default( PointDouble3D );
        [NonSerialized] internal PointDouble3D m_zoomEndPoint = default( PointDouble3D );

        [NonSerialized] private List<RenderItem> m_renderItems;

        /// <summary>
        /// Replaced in ConstructFrameBox. GetCornerPoints reads its m_eStyle to decide whether the
        /// frame box adds corner points.
        /// </summary>
        private FrameBox m_frameBoxInt = new FrameBox();

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Extends the base class's point list with corner points from visible content. Axes
        /// contribute their bounding-box corners, walls add their own points, and the frame box
        /// adds the corners of a box sized by m_dimensions when its style is AllEdges. Series,
        /// rectangles, polygons, mesh models and volume models add theirs only when
        /// m_bClipDrawingOnAxesRange is false. Hidden items add nothing.
        /// </summary>
        internal override List<SharpDX.Vector3> GetCornerPoints()
        {
            List<SharpDX.Vector3> cornersList = base.GetCornerPoints();

            // Axes
            List<Axes.Axis3DBase> axisList = this.GetAxes();
            // GetAxes always yields six entries, hidden secondary axes included, so the Visible
            // check does the filtering. Each visible axis adds the eight corners of its SharpDX
            // BoundingBox. Example: with only the three primary axes visible, 24 points are added
            // here.
            foreach( Axes.Axis3DBase axis in axisList )
            {
                if( axis.Visible )
                {
                    foreach( SharpDX.Vector3 point in axis.BoundingBox.GetCorners() )
                    {
                        cornersList.Add( point );
                    }
                }
            }

            // Walls
            List<WallBase> tempWalls = this.GetWalls();
            // Only walls with m_bVisible set add points. The default top wall, for example, adds
            // none.
            foreach( WallBase wall in tempWalls )
            {
                if( wall.m_bVisible )
                {
                    wall.AddCornerPoints( ref cornersList );
                }
            }

            // Frame box
            {
                // Only AllEdges adds points; Off, or any other style, adds none. Example:
                // m_dimensions of (100, 50, 80) gives a size of (100f, 50f, 80f), and each corner
                // of the RectFloat3D built from a default PointFloat3D and that size is copied
                // into a SharpDX Vector3.
                FrameBox.FrameBoxStyle fs = this.m_frameBoxInt.m_eStyle;
                switch( fs )
                {
                    case FrameBox.FrameBoxStyle.AllEdges:
                        Arction.RenderingDefinitions.SizeFloat3D s3 = new Arction.RenderingDefinitions.SizeFloat3D( ( float )this.m_dimensions.X, ( float )this.m_dimensions.Y, ( float )this.m_dimensions.Z );
                        Arction.RenderingDefinitions.RectFloat3D mr = new Arction.RenderingDefinitions.RectFloat3D( new Arction.RenderingDefinitions.PointFloat3D(), s3 );
                        for( int i = 0; i < mr.Corners.Length; i++ )
                        {
                            cornersList.Add( new SharpDX.Vector3( mr.Corners[ i ].X, mr.Corners[ i ].Y, mr.Corners[ i ].Z ) );
                        }
                        break;
                    case FrameBox.FrameBoxStyle.Off:
                        break;
                }
            }
            List<Series3D.SeriesBase3D> serie = this.GetAll3DSeries();
            foreach( Series3D.SeriesBase3D series in serie )
            {
                // The clip flag does not change inside the loop. When it is true, no series
                // contributes points.
                if( series.m_bVisible && !this.m_bClipDrawingOnAxesRange )
                {
                    series.AddCornerPoints( ref cornersList );
                }
            }
            IList<Rectangle3D> rectangles = this.m_listRectangles;
            // A null list is replaced with a shared empty array, so the loop runs zero times. The
            // polygon, mesh and volume lists below follow the same pattern.
            if( rectangles == null ) rectangles = EmptyArray<Rectangle3D>.Instance;
            foreach( Rectangle3D rectangle in rectangles )
            {
                if( rectangle.m_bVisible && !this.m_bClipDrawingOnAxesRange )
                {
                    rectangle.AddCornerPoints( ref cornersList );
                }
            }
            IList<Polygon3D> polygons = this.m_listPolygons;
            if( polygons == null ) polygons = EmptyArray<Polygon3D>.Instance;
            foreach( Polygon3D polygon in polygons )
            {
                if( polygon.m_bVisible && !this.m_bClipDrawingOnAxesRange )
                {
                    polygon.AddCornerPoints( ref cornersList );
                }
            }
            IList<MeshModel> models = this.m_listMeshModels;
            if( models == null ) models = EmptyArray<MeshModel>.Instance;
            foreach( MeshModel modelMesh in models )
            {
                if( modelMesh.m_bVisible && !this.m_bClipDrawingOnAxesRange )
                {
                    modelMesh.AddCornerPoints( ref cornersList );
                }
            }
            IList<VolumeModel> volModels = this.m_listVolumeModels;
            if( volModels == null ) volModels = EmptyArray<VolumeModel>.Instance;
            foreach( VolumeModel modelVol in volModels )
            {
                if( modelVol.m_bVisible && !this.m_bClipDrawingOnAxesRange )
                {
                    modelVol.AddCornerPoints( ref cornersList );
                }
            }

            return cornersList;
        } // end method GetCornerPoints

        /// <summary>
        /// Gets the primary and secondary X, Y and Z axes.
        /// </summary>
        public List<Arction.Wpf.Charting.Axes.Axis3DBase> GetAxes()
        {
            // The order is fixed: X primary, X secondary, Y primary, Y secondary, Z primary, Z
            // secondary. Invisible axes are included, and entries are not null-checked, so after
            // Dispose the list holds six nulls. A new list is built on every call.
            List<Arction.Wpf.Charting.Axes.Axis3DBase> listAxes = new List<Arction.Wpf.Charting.Axes.Axis3DBase>();
            listAxes.Add( this.m_XAxisPrimary3D );
            listAxes.Add( this.m_XAxisSecondary3D );
            listAxes.Add( this.m_YAxisPrimary3D );
            listAxes.Add( this.m_YAxisSecondary3D );
            listAxes.Add( this.m_ZAxisPrimary3D );
            listAxes.Add( this.m_ZAxisSecondary3D );

            return listAxes;
        }

        /// <summary>
        /// Collects polygons, then rectangles, then mesh models into a new list. Series, volume
        /// models and annotations are not included, and null lists contribute nothing. The caller
        /// gets a fresh list each time, but its items are the view's own objects.
        /// </summary>
        internal List<MouseItemBase> GetMouseItems()
        {
            List<MouseItemBase> result = new List<MouseItemBase>();

            IList<Polygon3D> polygons = this.m_listPolygons;
            if( polygons == null ) polygons = EmptyArray<Polygon3D>.Instance;
            foreach( Polygon3D polygon in polygons )
            {
                result.Add( polygon );
            }

            IList<Rectangle3D> rectangles = this.m_listRectangles;
            if( rectangles == null ) rectangles = EmptyArray<Rectangle3D>.Instance;
            foreach( Rectangle3D rect in rectangles )
            {
                result.Add( rect );
            }

            IList<MeshModel> models = this.m_listMeshModels;
            if( models == null ) models = EmptyArray<MeshModel>.Instance;
            foreach( MeshModel meshModel in models )
            {
                result.Add( meshModel );
            }

            return result;
        }

        #endregion Methods
    } // end class View3D
} // end namespace
