using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SharpDX;
using DX = SharpDX;

using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// Describes the 3D view for LightningCharts	
    /// </summary>
    [Serializable]
    [Description("3D view class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class View3D : View3DBase
    {
        #region --- Delegate definitions ---
        /// <summary>
        /// Delegate for CameraViewChanged event
        /// </summary>
        [Description("Delegate for CameraViewChanged event")]
        public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, View3D view, LightningChartUltimate chart);

        /// <summary>
        /// Delegate for DimensionsChanged event
        /// </summary>
        [Description("Delegate for DimensionsChanged event")]
        public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, View3D view, LightningChartUltimate chart);

        #endregion

        #region --- Variables ---

        /// <summary>
        /// Series count seen by the last SetSubNodeOwners run. When GetAll3DSeries returns a
        /// different count, that method frees shadow quads (if the legend is visible) and calls
        /// DirtyCamera, then stores the new count here, so an unchanged series set costs nothing on
        /// later calls.
        /// </summary>
        private int m_listPreviousSeriesCount = 0;
        /// <summary>
        /// Gets the x axis3 d primary.
        /// </summary>
        /// <value>The x axis3 d primary.</value>
        internal AxisX3D m_XAxisPrimary3D;
        /// <summary>
        /// Gets the x axis3 d secondary.
        /// </summary>
        /// <value>The x axis3 d secondary.</value>
        internal AxisX3D m_XAxisSecondary3D;
        /// <summary>
        /// Gets the y axis3 d primary.
        /// </summary>
        /// <value>The y axis3 d primary.</value>
        internal AxisY3D m_YAxisPrimary3D;
        /// <summary>
        /// Gets the y axis3 d secondary.
        /// </summary>
        /// <value>The y axis3 d secondary.</value>
        internal AxisY3D m_YAxisSecondary3D;
        /// <summary>
        /// Gets the z axis3 d primary.
        /// </summary>
        /// <value>The z axis3 d primary.</value>
        internal AxisZ3D m_ZAxisPrimary3D;
        /// <summary>
        /// Gets the z axis3 d secondary.
        /// </summary>
        /// <value>The z axis3 d secondary.</value>
        internal AxisZ3D m_ZAxisSecondary3D;
        
        /// <summary>
        /// One wall per face of the box. The Construct_Wall methods create them, and the WallOn
        /// properties may replace them or set them to null. GetWalls, DirtyAllWalls,
        /// SetSubNodeOwners and the hit test all skip null walls, so a missing face is simply left
        /// out.
        /// </summary>
        internal WallYZ m_wallLeft;
        internal WallYZ m_wallRight;
        internal WallXY m_wallBack;
        internal WallXY m_wallFront;
        internal WallXZ m_wallTop;
        internal WallXZ m_wallBottom;

        /// <summary>
        /// Both wall lists are NonSerialized, so they are null after deserialization until
        /// HandleDeserialization recreates them empty. m_listWalls receives each wall built by a
        /// Construct_Wall method; walls assigned later through the WallOn setters are not added to
        /// it.
        /// </summary>
        [NonSerialized]
        internal List<WallBase> m_listWallsToDraw = new List<WallBase>();

        /// <summary>
        /// Walls created by this view
        /// </summary>
        [NonSerialized]
        internal List<WallBase> m_listWalls = new List<WallBase>();

        /// <summary>
        /// Lighting, shading and clipping switches. Their properties only store the value and send
        /// a view-level notification; ClipContents additionally dirties point-line series.
        /// </summary>
        internal bool m_bUsePerPixelLighting = false;
        /// <summary>
        /// Flat shading i.e. no smoothing
        /// </summary>
        internal bool m_bUseFlatShading = false;
        /// <summary>
        /// Clip series / mesh model contents on axis range limits.
        /// <para/>Default: false
        /// </summary>
        internal bool m_bClipDrawingOnAxesRange = false;

        /// <summary>
        /// Counts cached by RefreshSeriesCount, one per tracked list. They are NonSerialized, so
        /// after deserialization they are back at zero and the first comparison reports a change
        /// for every non-empty list.
        /// </summary>
        [NonSerialized]
        private int m_iPrevSurfaceMeshCount;

        [NonSerialized]
        private int m_iPrevSurfaceGridCount;
        [NonSerialized]
        private int m_iPrevWaterfallCount;
        [NonSerialized]
        private int m_iPrevPointLineCount;
        [NonSerialized]
        private int m_iPrevBarCount;

        /// <summary>
        /// m_iPrevMeshModelCount and m_iPrevRectangleCount are also written by SetSubNodeOwners.
        /// Whichever of the two methods sees a count change first stores the new count, and the
        /// other then reports no change for that list.
        /// </summary>
        [NonSerialized]
        private int m_iPrevMeshModelCount = 0;
        [NonSerialized]
        private int m_iPrevRectangleCount = 0;

        [NonSerialized]
        private int m_iPrevAnnotationCount = 0;

        [NonSerialized]
        private int m_iPrevLightCount = 0;

        /// <summary>
        /// Bar view options
        /// </summary>
        internal BarViewOptions3D m_barViewOptions = null;

        /// <summary>
        /// Legend box position and settings
        /// </summary>
        internal LegendBox3D m_legendBox3D = null;

        /// <summary>
        /// Reused hit list filled and sorted by NearestMousedObjectType. It stays null until the
        /// first hit test and is cleared at the start of each later one. MouseUp reads it right
        /// after a hit test, so it is non-null there.
        /// </summary>
        private List<NearestMousedObject> m_listNearestMousedObjects;

        /// <summary>
        /// Axis limits captured by InitAxesPanning when a pan drag starts. Pan adds its offsets to
        /// these start values, not to the current range, so each move sets the range relative to
        /// the drag start. A and B are the two axes of the chosen plane: X and Z for Pan and
        /// PanPrimaryXZ, X and Y for PanPrimaryXY, Y and Z for PanPrimaryYZ.
        /// </summary>
        internal double m_rangePanningStartAMin;
        internal double m_rangePanningStartAMax;
        internal double m_rangePanningStartBMin;
        internal double m_rangePanningStartBMax;

        internal float m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;

        /// <summary>
        /// Per-kind object lists. Each property setter swaps a null for an empty list and makes
        /// this view the owner of every item. HandleDeserialization also recreates several of them
        /// when the stream lacks them. Many loops in this class iterate the lists without a null
        /// check, so they must stay non-null.
        /// </summary>
        internal List<SurfaceMeshSeries3D> m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
        internal List<SurfaceGridSeries3D> m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
        internal List<WaterfallSeries3D> m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
        internal List<PointLineSeries3D> m_listPointLineSeries3D = new List<PointLineSeries3D>();
        internal List<BarSeries3D> m_listBarSeries3D = new List<BarSeries3D>();
        internal List<MeshModel> m_listMeshModels = new List<MeshModel>();
        internal List<Rectangle3D> m_listRectangles = new List<Rectangle3D>();
        internal List<Annotation3D> m_listAnnotations = new List<Annotation3D>();
        internal List<Polygon3D> m_listPolygons = new List<Polygon3D>();

        #endregion

        #region --- Events ---

        /// <summary>
        /// Event invoked when the 3D view rotation or view point has changed
        /// </summary>
        [Description("Camera viewpoint has changed")]
        [field: NonSerialized]
        public event CameraViewChangedHandler CameraViewChanged;

        /// <summary>
        /// Event invoked when the 3D view dimensions are changed
        /// </summary>
        [Description("Dimensions have changed")]
        [field: NonSerialized]
        public event DimensionsChangedHandler DimensionsChanged;

        #endregion
        #region --- Constructors ---
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param> 
        public View3D(LightningChartUltimate owner) : base(owner)
        {
            // Both constructors run the same Construct sequence, so a view made with or without an
            // owner chart gets the same default axes, walls, bar options and legend box.
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public View3D() : base()
        {
            // Builds the same children without an owner chart; the children are linked to their
            // owners when SetSubNodeOwners runs later.
            Construct();
        }

        #endregion

        /// <summary>
        /// Construct a new object
        /// </summary>
        protected override void Construct()
        {
            // The base part is built first, then the six axes, the bar options, the six walls and
            // the legend box. DirtyAllAxes and SetSubNodeOwners dereference all six axis fields
            // without null checks, so the axes must exist before either is called.
            base.Construct();

            Construct_XAxisPrimary();
            Construct_XAxisSecondary();
            Construct_YAxisPrimary();
            Construct_YAxisSecondary();
            Construct_ZAxisPrimary();
            Construct_ZAxisSecondary();
            Construct_BarViewOptions3D();
            Construct_WallBottom();
            Construct_WallTop();
            Construct_WallLeft();
            Construct_WallRight();
            Construct_WallBack();
            Construct_WallFront();
            Construct_LegendBox3D();
        }

        /// <summary>
        /// Default primary X axis: visible, on the bottom front edge, oriented in the XY plane with
        /// alignment Outside. The title text is set only when the new axis created a title object.
        /// </summary>
        private void Construct_XAxisPrimary()
        {
            m_XAxisPrimary3D = new AxisX3D(this, true);
            if (m_XAxisPrimary3D.m_title != null)
            {
                m_XAxisPrimary3D.m_title.m_strTitleText = A.TI.B(41934);
            }
            m_XAxisPrimary3D.m_location = AxisXLocation3D.BottomFront;
            m_XAxisPrimary3D.m_orientationPlane = PlaneXAxis3D.XY;
            m_XAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_XAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>
        /// Secondary X axis on the bottom back edge. Like the other two secondary axes it starts
        /// hidden, while all three primary axes start visible.
        /// </summary>
        private void Construct_XAxisSecondary()
        {
            m_XAxisSecondary3D = new AxisX3D(this, false);
            if (m_XAxisSecondary3D.m_title != null)
            {
                m_XAxisSecondary3D.m_title.m_strTitleText = A.TI.B(41953);
            }
            m_XAxisSecondary3D.m_location = AxisXLocation3D.BottomBack;
            m_XAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>
        /// Primary Y axis on the front left vertical edge, visible; no orientation plane or
        /// alignment is set here, unlike the X and Z primaries.
        /// </summary>
        private void Construct_YAxisPrimary()
        {
            m_YAxisPrimary3D = new AxisY3D(this, true);
            if (m_YAxisPrimary3D.m_title != null)
            {
                m_YAxisPrimary3D.m_title.m_strTitleText = A.TI.B(41976);
            }
            m_YAxisPrimary3D.m_location = AxisYLocation3D.FrontLeft;
            m_YAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>
        /// Secondary Y axis on the back right edge, hidden by default.
        /// </summary>
        private void Construct_YAxisSecondary()
        {
            m_YAxisSecondary3D = new AxisY3D(this, false);
            if (m_YAxisSecondary3D.m_title != null)
            {
                m_YAxisSecondary3D.m_title.m_strTitleText = A.TI.B(41995);
            }
            m_YAxisSecondary3D.m_location = AxisYLocation3D.BackRight;
            m_YAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>
        /// Primary Z axis on the bottom right edge, oriented in the XZ plane with alignment
        /// Outside, visible.
        /// </summary>
        private void Construct_ZAxisPrimary()
        {
            m_ZAxisPrimary3D = new AxisZ3D(this, true);
            if (m_ZAxisPrimary3D.m_title != null)
            {
                m_ZAxisPrimary3D.m_title.m_strTitleText = A.TI.B(42018);
            }
            m_ZAxisPrimary3D.m_location = AxisZLocation3D.BottomRight;
            m_ZAxisPrimary3D.m_orientationPlane = PlaneZAxis3D.XZ;
            m_ZAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_ZAxisPrimary3D.m_bVisible = true;
        }

        /// <summary>
        /// Secondary Z axis on the bottom left edge, hidden by default.
        /// </summary>
        private void Construct_ZAxisSecondary()
        {
            m_ZAxisSecondary3D = new AxisZ3D(this, false);
            if (m_ZAxisSecondary3D.m_title != null)
            {
                m_ZAxisSecondary3D.m_title.m_strTitleText = A.TI.B(42037);
            }
            m_ZAxisSecondary3D.m_location = AxisZLocation3D.BottomLeft;
            m_ZAxisSecondary3D.m_bVisible = false;
        }

        /// <summary>
        /// Always creates a fresh options object. SetBarViewOptions3D also calls this when given
        /// null, so that path never leaves m_barViewOptions null.
        /// </summary>
        private void Construct_BarViewOptions3D()
        {
            m_barViewOptions = new BarViewOptions3D(this);
        }

        /// <summary>
        /// Each wall builder disposes the wall already held in its field, creates the new one and
        /// appends it to m_listWalls; earlier entries are not removed from that list.
        /// </summary>
        private void Construct_WallBottom()
        {
            if (m_wallBottom != null)
            {
                m_wallBottom.Dispose();
            }

            // Floor starts visible; it and the ceiling both use A.AC.F for their grid strips.
            m_wallBottom = new WallXZ(this, WallType.Bottom);
            m_wallBottom.m_bVisible = true;
            m_wallBottom.m_wallGridStrips = A.AC.F;

            m_listWalls.Add(m_wallBottom);
        }

        private void Construct_WallTop()
        {
            if (m_wallTop != null)
            {
                m_wallTop.Dispose();
            }

            // Ceiling starts hidden, so by default the box is open at the top.
            m_wallTop = new WallXZ(this, WallType.Top);
            m_wallTop.m_bVisible = false;
            m_wallTop.m_wallGridStrips = A.AC.F;

            m_listWalls.Add(m_wallTop);
        }

        private void Construct_WallLeft()
        {
            if (m_wallLeft != null)
            {
                m_wallLeft.Dispose();
            }

            // Left and right walls both start visible and use A.AC.B for their grid strips.
            m_wallLeft = new WallYZ(this, WallType.Left);
            m_wallLeft.m_bVisible = true;
            m_wallLeft.m_wallGridStrips = A.AC.B;

            m_listWalls.Add(m_wallLeft);
        }

        private void Construct_WallRight()
        {
            if (m_wallRight != null)
            {
                m_wallRight.Dispose();
            }

            m_wallRight = new WallYZ(this, WallType.Right);
            m_wallRight.m_bVisible = true;
            m_wallRight.m_wallGridStrips = A.AC.B;

            m_listWalls.Add(m_wallRight);
        }

        private void Construct_WallBack()
        {
            if (m_wallBack != null)
            {
                m_wallBack.Dispose();
            }
            // Back wall starts visible and uses A.AC.C for its grid strips, like the front wall.
            m_wallBack = new WallXY(this, WallType.Back);
            m_wallBack.m_bVisible = true;
            // Swaps the wall's two grid colours so dimension 1 and dimension 2 use each other's
            // default colour; the front wall does the same swap.
            System.Drawing.Color tempColor = m_wallBack.m_colorWallGridDim1;
            m_wallBack.m_colorWallGridDim1 = m_wallBack.m_colorWallGridDim2;
            m_wallBack.m_colorWallGridDim2 = tempColor;
            m_wallBack.m_wallGridStrips = A.AC.C;

            m_listWalls.Add(m_wallBack);
        }

        private void Construct_WallFront()
        {
            System.Drawing.Color tempColor = m_wallBack.m_colorWallGridDim1;

            if (m_wallFront != null)
            {
                m_wallFront.Dispose();
            }
            // Front wall starts visible; its two grid colours are swapped in the same way as the
            // back wall's.
            m_wallFront = new WallXY(this, WallType.Front);
            m_wallFront.m_bVisible = true;
            tempColor = m_wallFront.m_colorWallGridDim1;
            m_wallFront.m_colorWallGridDim1 = m_wallFront.m_colorWallGridDim2;
            m_wallFront.m_colorWallGridDim2 = tempColor;
            m_wallFront.m_wallGridStrips = A.AC.C;

            m_listWalls.Add(m_wallFront);
        }

        /// <summary>
        /// Rebuilds the legend box in the bottom right corner with a vertical column-spanning
        /// layout, offset by -5 on both X and Y, and visible. Any previous legend box is disposed
        /// first.
        /// </summary>
        private void Construct_LegendBox3D()
        {
            if (m_legendBox3D != null)
            {
                m_legendBox3D.Dispose();
            }

            m_legendBox3D = new LegendBox3D(this);
            m_legendBox3D.m_position = LegendBoxPosition.BottomRight;
            m_legendBox3D.m_layout = LegendBoxLayout.VerticalColumnSpan;
            m_legendBox3D.m_offset.m_iX = -5;
            m_legendBox3D.m_offset.m_iY = -5;
            m_legendBox3D.m_bVisible = true;
        }

        /// <summary>
        /// Disposes object
        /// </summary>
        public override void Dispose()
        {
            // The base view is disposed first. Then every series returned by GetAll3DSeries, all
            // mesh models, the six axes and the legend box are disposed, each axis and the legend
            // only if non-null.
            base.Dispose();

            // Collected through GetAll3DSeries, so series of each kind are disposed in that
            // method's order.
            List<SeriesBase3D> listSeries = GetAll3DSeries();
            foreach (SeriesBase3D item in listSeries)
            {
                item.Dispose();
            }

            if (m_listMeshModels != null)
            {
                foreach (MeshModel model in m_listMeshModels)
                {
                    // Each mesh model is dirtied and disposed, and the list is emptied afterwards,
                    // so later mesh loops such as DirtyAllMeshModels no longer see the disposed
                    // models.
                    model.DirtyData();
                    model.Dispose();
                }
                m_listMeshModels.Clear();
            }

            if (m_XAxisPrimary3D != null)
            {
                m_XAxisPrimary3D.Dispose();
            }

            if (m_XAxisSecondary3D != null)
            {
                m_XAxisSecondary3D.Dispose();
            }


            if (m_YAxisPrimary3D != null)
            {
                m_YAxisPrimary3D.Dispose();
            }

            if (m_YAxisSecondary3D != null)
            {
                m_YAxisSecondary3D.Dispose();
            }

            if (m_ZAxisPrimary3D != null)
            {
                m_ZAxisPrimary3D.Dispose();
            }

            if (m_ZAxisSecondary3D != null)
            {
                m_ZAxisSecondary3D.Dispose();
            }

            if (m_legendBox3D != null)
            {
                m_legendBox3D.Dispose();
            }
        }


        #region --- Subnode handling ---

        /// <summary>
        /// Sets X axis primary 3 d.
        /// </summary>
        /// <param name="axisX">The axis x.</param>
        private void SetXAxisPrimary3D(AxisX3D axisX)
        {
            // Stores the axis and links it to this view. A null value is replaced by a freshly
            // built default axis, so the field is never left null and DirtyAllAxes, which
            // dereferences all six axes, can run right after.
            m_XAxisPrimary3D = axisX;

            if (m_XAxisPrimary3D != null)
            {
                m_XAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_XAxisPrimary();
            }

            // All six axes are dirtied, not only the one replaced.
            DirtyAllAxes();
        }
        /// <summary>
        /// Sets X axis secondary 3 d.
        /// </summary>
        /// <param name="axisX">The axis x.</param>
        private void SetXAxisSecondary3D(AxisX3D axisX)
        {
            // Same pattern as the primary X setter; a null value produces a new hidden secondary
            // axis at its default location.
            m_XAxisSecondary3D = axisX;
            if (m_XAxisSecondary3D != null)
            {
                m_XAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_XAxisSecondary();
            }
            DirtyAllAxes();
        }
        /// <summary>
        /// Sets Y axis primary 3 d.
        /// </summary>
        /// <param name="axisY">The axis y.</param>
        private void SetYAxisPrimary3D(AxisY3D axisY)
        {
            m_YAxisPrimary3D = axisY;
            if (m_YAxisPrimary3D != null)
            {
                m_YAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_YAxisPrimary();
            }
            DirtyAllAxes();
        }
        /// <summary>
        /// Sets Y axis secondary 3 d.
        /// </summary>
        /// <param name="axisY">The axis y.</param>
        private void SetYAxisSecondary3D(AxisY3D axisY)
        {
            m_YAxisSecondary3D = axisY;
            if (m_YAxisSecondary3D != null)
            {
                m_YAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_YAxisSecondary();
            }
            DirtyAllAxes();
        }
        /// <summary>
        /// Sets Z axis primary 3 d.
        /// </summary>
        /// <param name="axisZ">The axis z.</param>
        private void SetZAxisPrimary3D(AxisZ3D axisZ)
        {
            m_ZAxisPrimary3D = axisZ;
            if (m_ZAxisPrimary3D != null)
            {
                m_ZAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_ZAxisPrimary();
            }
            DirtyAllAxes();
        }
        /// <summary>
        /// Sets Z axis secondary 3 d.
        /// </summary>
        /// <param name="axisZ">The axis z.</param>
        private void SetZAxisSecondary3D(AxisZ3D axisZ)
        {
            m_ZAxisSecondary3D = axisZ;
            if (m_ZAxisSecondary3D != null)
            {
                m_ZAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                Construct_ZAxisSecondary();
            }
            DirtyAllAxes();
        }
        
        private void SetWallYZLeft (WallYZ walleft)
        {
            // Unlike the axis setters, a null wall is stored as null and no default is built. For
            // a real wall, the type and normal are forced to the left face (normal -X, 0, 0)
            // whatever the incoming object had, so a wall taken from another face is relabelled
            // here.
            m_wallLeft = walleft;
            if (m_wallLeft != null)
            {
                m_wallLeft.m_wallType = WallType.Left;
                m_wallLeft.m_vNormal.X = -1;
                m_wallLeft.m_vNormal.Y = 0;
                m_wallLeft.m_vNormal.Z = 0;

                m_wallLeft.SetSubNodeOwners(this);
            }
            // Sorting is flagged dirty even when the wall is null, since the set of walls changed
            // either way.
            m_bSortingDirty = true;
        }

        private void SetWallYZRight (WallYZ wallright)
        {
            // Right wall: type Right and normal +X; null is stored as is.
            m_wallRight = wallright;
            if (m_wallRight != null)
            {
                m_wallRight.m_wallType = WallType.Right;
                m_wallRight.m_vNormal.X = 1;
                m_wallRight.m_vNormal.Y = 0;
                m_wallRight.m_vNormal.Z = 0;

                m_wallRight.SetSubNodeOwners(this);
            }
            m_bSortingDirty = true;
        }

        private void SetWallXYBack (WallXY wallback)
        {
            // Back wall: type Back and normal (0, 0, +1); null is stored as is.
            m_wallBack = wallback;
            if (m_wallBack != null)
            {
                m_wallBack.m_wallType = WallType.Back;
                m_wallBack.m_vNormal.X = 0;
                m_wallBack.m_vNormal.Y = 0;
                m_wallBack.m_vNormal.Z = 1;

                m_wallBack.SetSubNodeOwners(this);
            }
            m_bSortingDirty = true;
        }

        private void SetWallXYFront (WallXY wallfront)
        {
            // Front wall: type Front and normal (0, 0, -1), opposite to the back wall.
            m_wallFront = wallfront;
            if (m_wallFront != null)
            {
                m_wallFront.m_wallType = WallType.Front;
                m_wallFront.m_vNormal.X = 0;
                m_wallFront.m_vNormal.Y = 0;
                m_wallFront.m_vNormal.Z = -1;

                m_wallFront.SetSubNodeOwners(this);
            }
            m_bSortingDirty = true;

        }

        private void SetWallXZTop (WallXZ walltop)
        {
            // Top wall: type Top and normal +Y.
            m_wallTop = walltop;
            if (m_wallTop != null)
            {
                m_wallTop.m_wallType = WallType.Top;
                m_wallTop.m_vNormal.X = 0;
                m_wallTop.m_vNormal.Y = 1;
                m_wallTop.m_vNormal.Z = 0;

                m_wallTop.SetSubNodeOwners(this);
            }
            m_bSortingDirty = true;

        }

        private void SetWallXZBottom (WallXZ wallbottom)
        {
            // Bottom wall: type Bottom and normal -Y, opposite to the top wall.
            m_wallBottom = wallbottom;
            if (m_wallBottom != null)
            {
                m_wallBottom.m_wallType = WallType.Bottom;
                m_wallBottom.m_vNormal.X = 0;
                m_wallBottom.m_vNormal.Y = -1;
                m_wallBottom.m_vNormal.Z = 0;

                m_wallBottom.SetSubNodeOwners(this);
            }
            m_bSortingDirty = true;
        }

        private void SetBarViewOptions3D(BarViewOptions3D barops)
        {
            // Stores the options and links them to this view; null is replaced by a new default
            // object through Construct_BarViewOptions3D.
            m_barViewOptions = barops;
            if (m_barViewOptions != null)
            {
                m_barViewOptions.SetSubNodeOwners(this);
            }
            else
            {
                Construct_BarViewOptions3D();
            }
        }

        private void SetLegendBox3D(LegendBox3D legendBox)
        {
            // A null legend box is stored as null. The mouse handlers, ChildPropertyChanged,
            // SetSubNodeOwners and Dispose all check for null before using it.
            m_legendBox3D = legendBox;
            if (m_legendBox3D != null)
            {
                m_legendBox3D.SetSubNodeOwners(this);
            }
        }

        #endregion

        #region --- Axes and Series ---

        /// <summary>
        /// Returns all the Axis3, like XAxisPrimary3D, YAxisPrimary3D, ZAxisPrimary3D,  etc... from this View3D object
        /// </summary>
        /// <returns></returns>
        public List<Axis3DBase> GetAxes()
        {
            // Returns a new list of exactly six entries in fixed order: X primary, X secondary, Y
            // primary, Y secondary, Z primary, Z secondary. The list holds references to the
            // view's own axis objects. NearestMousedObjectType walks it for axis hit tests.
            List<Axis3DBase> listAxes = new List<Axis3DBase>();
            listAxes.Add(m_XAxisPrimary3D);
            listAxes.Add(m_XAxisSecondary3D);
            listAxes.Add(m_YAxisPrimary3D);
            listAxes.Add(m_YAxisSecondary3D);
            listAxes.Add(m_ZAxisPrimary3D);
            listAxes.Add(m_ZAxisSecondary3D);
            return listAxes;
        }

        /// <summary>
        /// Returns a list of all the ChartSeries3D added to this View3D object
        /// </summary>
        /// <returns></returns>
        public List<SeriesBase3D> GetAll3DSeries()
        {
            // Builds the list in a fixed order: surface grids, then surface meshes marked
            // BeforePointLineSeries; all waterfalls; all point-line series; grids, then meshes
            // marked AfterPointLineSeries; finally all bar series. The legend hit tests stop at
            // the first match in this order. Example: one grid marked After plus one point-line
            // series yields [point-line, grid].
            List<SeriesBase3D> listSeries = new List<SeriesBase3D>();

            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D item in m_listSurfaceGridSeries3D)
                {
                    // A surface series can be added in at most one of the two surface passes,
                    // chosen by its rendering order value.
                    if (item.m_renderingOrder == SurfaceRenderingOrder.BeforePointLineSeries)
                    {
                        listSeries.Add(item);
                    }
                }
            }

            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D item in m_listSurfaceMeshSeries3D)
                {
                    if (item.m_renderingOrder == SurfaceRenderingOrder.BeforePointLineSeries)
                    {
                        listSeries.Add(item);
                    }
                }
            }

            if (m_listWaterfallSeries3D != null)
            {
                foreach (WaterfallSeries3D item in m_listWaterfallSeries3D)
                {
                    listSeries.Add(item);
                }
            }

            if (m_listPointLineSeries3D != null)
            {
                foreach (PointLineSeries3D item in m_listPointLineSeries3D)
                {
                    listSeries.Add(item);
                }
            }

            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D item in m_listSurfaceGridSeries3D)
                {
                    if (item.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries)
                    {
                        listSeries.Add(item);
                    }
                }
            }

            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D item in m_listSurfaceMeshSeries3D)
                {
                    if (item.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries)
                    {
                        listSeries.Add(item);
                    }
                }
            }

            if (m_listBarSeries3D != null)
            {
                foreach (BarSeries3D item in m_listBarSeries3D)
                {
                    listSeries.Add(item);
                }
            }

            return listSeries;
        }

        /// <summary>
        /// Returns a list of all the PointLineSeries3D and BarSeries3D added to this View3D object
        /// </summary>
        /// <returns></returns>
        public List<SeriesBase3D> GetAllBut3DSurfaceSeries()
        {
            // Point-line series first, then bar series, copied into a new list.
            List<SeriesBase3D> listSeries = new List<SeriesBase3D>();

            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                listSeries.Add(series);
            }

            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                listSeries.Add(series);
            }

            return listSeries;
        }

        /// <summary>
        /// Returns all the SurfaceSeries3DBase3D from this view3D object
        /// </summary>
        public List<SurfaceSeries3DBase> GetAll3DSurfaceSeries()
        {
            // Waterfalls, then grids, then meshes, all in one list regardless of rendering order,
            // unlike GetAll3DSeries, which splits surface series by that value.
            List<SurfaceSeries3DBase> listSeries = new List<SurfaceSeries3DBase>();

            foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
            {
                listSeries.Add(series);
            }
            foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
            {
                listSeries.Add(series);
            }
            foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
            {
                listSeries.Add(series);
            }

            return listSeries;
        }

        internal List<BarSeries3D> GetAllBarSeries3D()
        {
            // A new list holding the same series, so later additions to or removals from
            // m_listBarSeries3D do not change the returned list.
            List<BarSeries3D> listSeries = new List<BarSeries3D>();
            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                listSeries.Add(series);
            }
            return listSeries;
        }

        internal List<MeshModel> GetAllMeshModels()
        {
            // Copies the mesh model references into a new list, so callers can iterate it while
            // the view's own list changes.
            List<MeshModel> MeshList = new List<MeshModel>();
            foreach (MeshModel mesh in m_listMeshModels)
            {
                MeshList.Add(mesh);
            }
            return MeshList;
        }
        #endregion

        #region --- Internal methods ---

        internal void DirtyCamera()
        {
            // Dirties every series from GetAll3DSeries and frees annotation draw data. Axes, walls
            // and mesh models are not touched here; ChildPropertyChanged dirties those separately
            // when the camera or dimensions change.
            List<SeriesBase3D> listSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in listSeries)
            {
                series.DirtyData();
            }
            FreeAnnotationsDrawData();
        }

        /// <summary>
        /// Dirties only bar series, through the copy made by GetAllBarSeries3D.
        /// </summary>
        internal void DirtyBarSeries3D()
        {
            List<BarSeries3D> listSeries = GetAllBarSeries3D();
            foreach (BarSeries3D series in listSeries)
            {
                series.DirtyData();
            }
        }

        /// <summary>
        /// Calls DirtyData on every mesh model. FreeAllMeshModel instead calls FreeMeshModelData.
        /// </summary>
        internal void DirtyAllMeshModels()
        {
            foreach (MeshModel mesh in m_listMeshModels)
            {
                mesh.DirtyData();
            }
        }

        /// <summary>
        /// Calls FreeMeshModelData on every mesh model, unlike DirtyAllMeshModels, which only marks
        /// them dirty.
        /// </summary>
        internal void FreeAllMeshModel()
        {
            foreach (MeshModel Mesh in m_listMeshModels)
            {
                Mesh.FreeMeshModelData();
            }
        }

        /// <summary>
        /// Frees the shadow quad of every series. ChildPropertyChanged calls this when a series
        /// title or the legend box changes while the legend is visible.
        /// </summary>
        internal void FreeAllShadowQuad()
        {
            List<SeriesBase3D> listSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in listSeries)
            {
                series.FreeShadowQuad();
            }
        }

        /// <summary>
        /// Marks every polygon dirty; the list must be non-null, since it is not checked here.
        /// </summary>
        internal void FreeAllPolygons3D()
        {
            foreach (Polygon3D Poly in m_listPolygons)
            {
                Poly.DirtyData();
            }
        }

        /// <summary>
        /// Collects the series whose m_bIncludeInAutoFit flag is set, in the order point-line, bar,
        /// surface grid, surface mesh, waterfall. Series with the flag cleared are left out of the
        /// returned list. The capacity of 10 is only an initial size.
        /// </summary>
        internal override List<SeriesBase3D> FindMostDistanceSeries()
        {
            List<SeriesBase3D> list = new List<SeriesBase3D>(10);
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                if (series.m_bIncludeInAutoFit)
                {
                    list.Add(series);
                }
            }
            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                if (series.m_bIncludeInAutoFit)
                {
                    list.Add(series);
                }
            }
            foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
            {
                if (series.m_bIncludeInAutoFit)
                {
                    list.Add(series);
                }
            }
            foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
            {
                if (series.m_bIncludeInAutoFit)
                {
                    list.Add(series);
                }
            }
            foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
            {
                if (series.m_bIncludeInAutoFit)
                {
                    list.Add(series);
                }
            }
            return list;
        }

        /// <summary>
        /// Free memory resources from annotation shape draw data objects.
        /// </summary>
        protected override void FreeAnnotationsDrawData()
        {
            // Only annotations are dirtied. The null check lets this run before an annotation list
            // has been assigned.
            if (m_listAnnotations == null)
            {
                return;
            }
            foreach (Annotation3D annotation in m_listAnnotations)
            {
                annotation.DirtyData();
            }
        }

        /// <summary>
        /// Dirties point-line series only; the ClipContents setter calls this.
        /// </summary>
        private void Dirty_PointLineSeries3D()
        {
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                series.DirtyData();
            }
        }

        #endregion

        #region --- Object traversal ---

        /// <summary>
        /// Gets a list of all Series 3D Of this axis object
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public List<SeriesBase3D> Get3DSeriesOfAxis(Axis3DBase axis)
        {
            // Walks every series list and returns each series whose X, Y or Z axis is the given
            // axis. A series with no owner gets this view assigned on the way. A surface grid with
            // an unresolved axis is asked to verify its axes before the match. Each series is
            // tested once, so one that uses the axis in two dimensions still appears once.
            List<SeriesBase3D> listSeries = new List<SeriesBase3D>();
            foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
            {
                if (series.m_graph3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
                {
                    // Only surface grids get this axis verification; the other series kinds are
                    // matched with whatever axis references they already have.
                    series.Verify_ZAxisYAxisXAxis();
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    listSeries.Add(series);
                }
            }
            foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
            {
                if (series.m_graph3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    listSeries.Add(series);
                }
            }
            foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
            {
                if (series.m_graph3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    listSeries.Add(series);
                }
            }
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                if (series.m_graph3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    listSeries.Add(series);
                }
            }
            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                if (series.m_graph3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    listSeries.Add(series);
                }
            }
            return listSeries;
        }

        /// <summary>
        /// Handles a range-related axis change. It dirties each series using the axis, also resets
        /// the normalization factor of surface series when the axis is a Y axis, and then dirties
        /// the annotations placed on that axis.
        /// </summary>
        private void DirtyAllSeriesOfSpecifcAxis3D(Axis3DBase axis)
        {
            List<SeriesBase3D> listSeries = Get3DSeriesOfAxis(axis);
            foreach (SeriesBase3D series in listSeries)
            {
                if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
                {
                    series.SetSubNodeOwners(this);
                }
                // Series that still reference the axis after the owner fix-up above are dirtied.
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    series.DirtyData();
                }
                // if the range of the axis changes recalculate the surface normals
                if (series is SurfaceSeries3DBase && axis.m_dimension == AxisDimension3D.Y)
                {
                    (series as SurfaceSeries3DBase).Dirty_SurfaceMeshSeries3D_DataNormalizationFactor();
                }
            }
            //range changed, dirty all annotations chart coordinates, they must be recalculated
            foreach (Annotation3D annotation in m_listAnnotations)
            {
                // Annotations missing any axis reference are relinked to this view before being
                // compared with the changed axis.
                if (annotation.m_axisX == null || annotation.m_axisY == null || annotation.m_axisZ == null)
                {
                    annotation.SetSubNodeOwners(this);
                }
                if (annotation.m_axisX == axis || annotation.m_axisY == axis || annotation.m_axisZ == axis)
                {
                    annotation.DirtyData();
                }
            }
        }

        private void DirtyAllWallGridsThatUseSpecificAxis(Axis3DBase axis)
        {
            // The axis itself reports which walls draw its grid, and only those walls are dirtied.
            // ChildPropertyChanged calls this for every axis notification, whatever the flags.
            List<WallBase> listWalls = axis.GetGridWalls();
            foreach (WallBase wall in listWalls)
            {
                wall.DirtyData();
            }
        }
        #endregion

        #region --- Point <-> World coordinate space conversions ---

        internal Vector3 GetChartPoint3DToCoordW(double x, double y, double z, SeriesBase3D series)
        {
            // If any of the series' three axes is unassigned, the result is the origin (0, 0, 0)
            // instead of a conversion.
            if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
            {
                return new Vector3(0, 0, 0);
            }
            return Point3DToCoordW(x, y, z, series.m_axisX3D, series.m_axisY3D, series.m_axisZ3D);
        }

        /// <summary>
        /// Convert specified series value (full double floating point accuracy) with one axis value to real 3D world x, y, z
        /// </summary>
        /// <param name="series"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public PointDouble3D ConvertSeriesValueTo3DWorldCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Each component goes through the series' own axis over the matching view dimension
            // (width for X, height for Y, depth for Z) and stays in double precision. The series
            // must have all three axes set.
            return new PointDouble3D(
                series.m_axisX3D.GetCoord(x, m_dimensions.m_fX),
                series.m_axisY3D.GetCoord(y, m_dimensions.m_fY),
                series.m_axisZ3D.GetCoord(z, m_dimensions.m_fZ)
                );
        }

        /// <summary>
        /// Converts specified 3D point in 3D world coordinate space to series value coordinates
        /// </summary>
        /// <param name="series"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public PointDouble3D Convert3DWorldCoordToSeriesValue(SeriesBase3D series, double x, double y, double z)
        {
            // Inverse of ConvertSeriesValueTo3DWorldCoord: each world component is turned back
            // into a value by the corresponding series axis over the same dimension.
            return new PointDouble3D(
                series.m_axisX3D.GetChartValueFromCoord(x, m_dimensions.m_fX),
                series.m_axisY3D.GetChartValueFromCoord(y, m_dimensions.m_fY),
                series.m_axisZ3D.GetChartValueFromCoord(z, m_dimensions.m_fZ)
            );
        }

        /// <summary>
        /// Returns how long 3D world space should be corresponding to the specified range for each axis
        /// </summary>
        /// <param name="series"></param>
        /// <param name="xValueRange"></param>
        /// <param name="yValueRange"></param>
        /// <param name="zValueRange"></param>
        /// <returns></returns>
        public PointDouble3D ConvertSeriesValueRangesTo3DWorldRanges(SeriesBase3D series, double xValueRange, double yValueRange, double zValueRange)
        {
            // Logarithmic axes are rejected because a value span has no fixed world length there.
            // Example: 1..10 and 10..100 are both one decade on a log axis, yet the spans are 9
            // and 90.
            if (series.m_axisX3D.m_scaleType == ScaleType.Logarithmic || series.m_axisY3D.m_scaleType == ScaleType.Logarithmic ||
                series.m_axisZ3D.m_scaleType == ScaleType.Logarithmic)
            {
                throw new Exception("3D coordinate transformation failed, unable to calculate axis ranges - logarithmic scale is multiplicative while View3D coordinates are in linear scale.");
            }

            // Converts the span centred on zero, from -r/2 to +r/2, and takes the absolute
            // difference, so on a linear axis the result depends only on r and a reversed axis
            // gives the same length. Example: X axis 0..100 over width 200 with r = 10 gives
            // points 20 world units apart.
            PointDouble3D p1 = ConvertSeriesValueTo3DWorldCoord(series, -xValueRange / 2, -yValueRange / 2, -zValueRange / 2);
            PointDouble3D p2 = ConvertSeriesValueTo3DWorldCoord(series, xValueRange / 2, yValueRange / 2, zValueRange / 2);

            return new PointDouble3D(Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y), Math.Abs(p1.Z - p2.Z));
        }

        /// <summary>
        /// Converts the series value point to screen coordinate
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="z">The z.</param>
        /// <returns></returns>
        public PointInt ConvertSeriesValueToScreenCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Builds the world point from the series' axes and transforms it by the camera's
            // combined view and projection matrix. TransformCoordinate divides by w, so points
            // inside the view land in the device range -1..1 for X and Y.
            Vector3 point = Vector3.TransformCoordinate(new Vector3(
                series.m_axisX3D.GetCoord(x, m_dimensions.m_fX),
                series.m_axisY3D.GetCoord(y, m_dimensions.m_fY),
                series.m_axisZ3D.GetCoord(z, m_dimensions.m_fZ)),
                m_camera.CalcView_Projection_Matrix);

            // Maps device X from -1..1 to 0..width and flips Y, because screen rows grow downward.
            // Example: width 800, height 600 and device point (0.5, 0.5) give screen (600, 150).
            return new PointInt(
                MathRoutines.RoundToInt(((float)m_chart.m_Width / 2) * point.X + ((float)m_chart.m_Width / 2)),
                MathRoutines.RoundToInt(((float)m_chart.m_Height / 2) - point.Y * ((float)m_chart.m_Height / 2)));
        }

        #endregion

        #region --- Threading methods ---

        /// <summary>
        /// Runs on its own MTA thread because WaitHandle.WaitAll with several handles is not
        /// supported on an STA thread, which a Windows Forms UI thread normally is. It returns once
        /// every worker has set its event.
        /// </summary>
        private void WaitAllThreads(object waithandlesArr)
        {
            ManualResetEvent[] doneEvents = waithandlesArr as ManualResetEvent[];
            EventWaitHandle.WaitAll(doneEvents);
        }

        /// <summary>
        /// Converts a specified double array to SharpDX.Vector3 double array using multithreading
        /// </summary>
        /// <param name="surfacePoints"></param>
        /// <param name="series"></param>
        /// <returns></returns>
        internal Vector3[][] GetChartHeightValuesToCoordW(SurfacePoint[,] surfacePoints, SeriesBase3D series)
        {
            // Converts a rows-by-columns grid of chart values into world vectors, splitting the
            // rows across several workers. Returns null when the view has no chart. The result has
            // one Vector3 row per input row, and each row is written by exactly one worker.
            if (m_chart == null)
            {
                return null;
            }

            Axis3DBase XAxis = series.m_axisX3D;
            Axis3DBase YAxis = series.m_axisY3D;
            Axis3DBase ZAxis = series.m_axisZ3D;

            double Norm_XAxis = 0;
            double Norm_YAxis = 0;
            double Norm_ZAxis = 0;

            // World units per axis value. The factor stays 0 for a zero-width range, so all points
            // of that axis collapse to one edge instead of dividing by zero. Example: width 100
            // and axis 0..50 give 2.
            if (XAxis.m_dMaximum - XAxis.m_dMinimum != 0)
            {
                Norm_XAxis = m_dimensions.m_fX / (XAxis.m_dMaximum - XAxis.m_dMinimum);
            }

            if (YAxis.m_dMaximum - YAxis.m_dMinimum != 0)
            {
                Norm_YAxis = m_dimensions.m_fY / (YAxis.m_dMaximum - YAxis.m_dMinimum);
            }

            if (ZAxis.m_dMaximum - ZAxis.m_dMinimum != 0)
            {
                Norm_ZAxis = m_dimensions.m_fZ / (ZAxis.m_dMaximum - ZAxis.m_dMinimum);
            }

            int rowCount = surfacePoints.GetLength(0);
            int columnCount = surfacePoints.GetLength(1);

            // The rows are split into blocks, each given by a start index and a count; the number
            // of blocks sets how many workers run.
            ArrayProcessThreadInfo[] threadInfo = ChartTools.DivideArrayForThreads(rowCount, m_chart.CalculateMultithreadingGroupCount());

            int threadsCount = threadInfo.Length;
            ThreadParameters[] ThreadParams = new ThreadParameters[threadsCount];
            Thread[] threadArray = new Thread[threadsCount];

            Vector3[][] result = new Vector3[rowCount][];
            bool useThreadPool = m_chart.m_renderOptions.m_bUseThreadPool;
            ManualResetEvent[] doneEvents = null;
            Thread waitAllThread = null;
            // Thread pool path: every worker gets its own ManualResetEvent to set when done. Pool
            // work items cannot be joined, so a helper thread waits on all events and the caller
            // joins that helper instead. WaitAll accepts at most 64 handles, so the group count
            // from the chart has to stay within that.
            if (useThreadPool)
            {
                doneEvents = new ManualResetEvent[threadsCount];
                for (int i = 0; i < threadsCount; i++)
                {
                    doneEvents[i] = new ManualResetEvent(false);
                }
                waitAllThread = new Thread(WaitAllThreads);
                waitAllThread.Name = A.TI.B(42153);
                waitAllThread.SetApartmentState(ApartmentState.MTA);
                // The waiter can start before any work is queued, because it only blocks until
                // each event is set, whatever the order.
                waitAllThread.Start(doneEvents);
            }

            for (int th = 0; th < threadsCount; th++)
            {
                // ThreadParameters is a struct, so each worker receives its own boxed copy of
                // these settings; only the surface array, the axis objects and the result array
                // are shared.
                ThreadParameters threadParameters = new ThreadParameters();
                threadParameters.surfacePointsArr = surfacePoints;

                threadParameters.XAxis = XAxis;
                threadParameters.YAxis = YAxis;
                threadParameters.ZAxis = ZAxis;

                threadParameters.Norm_XAxis = Norm_XAxis;
                threadParameters.Norm_YAxis = Norm_YAxis;
                threadParameters.Norm_ZAxis = Norm_ZAxis;

                threadParameters.Width = m_dimensions.m_fX;
                threadParameters.Height = m_dimensions.m_fY;
                threadParameters.Depth = m_dimensions.m_fZ;

                threadParameters.startRow = threadInfo[th].StartIndex;
                threadParameters.nbrRows = threadInfo[th].Count;
                threadParameters.columnCount = columnCount;
                threadParameters.result = result;

                ThreadParams[th] = threadParameters;

                if (useThreadPool)
                {
                    // doneEvent must be set on this local copy before queueing, because the struct
                    // is boxed, and so copied, at the QueueUserWorkItem call.
                    threadParameters.doneEvent = doneEvents[th];
                    ThreadPool.QueueUserWorkItem(ConvertChartValuesProc, threadParameters);
                }
                else
                {
                    // Dedicated thread path: no event is needed, since every thread is joined
                    // directly below.
                    threadParameters.doneEvent = null;
                    ParameterizedThreadStart starter = new ParameterizedThreadStart(ConvertChartValuesProc);
                    Thread t = new Thread(starter);
                    t.Name = A.TI.B(42224);
                    threadArray[th] = t;

                    t.Start(threadParameters);
                }
            }

            if (useThreadPool)
            {
                waitAllThread.Join();
            }
            else
            {
                for (int th = 0; th < threadsCount; th++)
                {
                    threadArray[th].Join();
                }
            }

            // Both paths have waited for every worker here, so each row covered by the thread
            // blocks has been written.
            return result;
        }

        /// <summary>
        /// Per-worker input: the shared value grid and axes, the view dimensions, the scale factors
        /// computed by the caller, the row block from startRow to startRow + nbrRows - 1, the
        /// column count, the shared output array, and an event that only thread pool workers
        /// receive.
        /// </summary>
        internal struct ThreadParameters
        {
            internal SurfacePoint[,] surfacePointsArr;
            internal Axis3DBase XAxis;
            internal Axis3DBase YAxis;
            internal Axis3DBase ZAxis;
            internal double Width;
            internal double Height;
            internal double Depth;
            internal double Norm_XAxis;
            internal double Norm_YAxis;
            internal double Norm_ZAxis;
            internal int startRow;
            internal int nbrRows;
            internal int columnCount;
            internal Vector3[][] result;
            internal ManualResetEvent doneEvent;
        }

        /// <summary>
        /// Worker body that converts every point in its row block. For linear axes the minimum,
        /// reversal flag and scale are read once at the start, so each worker uses one consistent
        /// mapping for its whole block.
        /// </summary>
        private void ConvertChartValuesProc(Object threadContext)
        {
            ThreadParameters tp = (ThreadParameters)threadContext;
            SurfacePoint surfacePoint;
            Vector3 result;

            Axis3DBase XAxis = tp.XAxis;
            Axis3DBase YAxis = tp.YAxis;
            Axis3DBase ZAxis = tp.ZAxis;
            double Width = tp.Width;
            double Height = tp.Height;
            double Depth = tp.Depth;

            double Norm_XAxis = tp.Norm_XAxis;
            double Norm_YAxis = tp.Norm_YAxis;
            double Norm_ZAxis = tp.Norm_ZAxis;

            double Min_XAxis = XAxis.m_dMinimum;
            double Min_YAxis = YAxis.m_dMinimum;
            double Min_ZAxis = ZAxis.m_dMinimum;

            bool B_XAxis = XAxis.m_bReversed;
            bool B_YAxis = YAxis.m_bReversed;
            bool B_ZAxis = ZAxis.m_bReversed;

            bool Lin_XAxis = XAxis.m_scaleType == ScaleType.Linear;
            bool Lin_YAxis = YAxis.m_scaleType == ScaleType.Linear;
            bool Lin_ZAxis = ZAxis.m_scaleType == ScaleType.Linear;

            int stopIx = tp.startRow + tp.nbrRows;
            int columnCount = tp.columnCount;
            for (int r = tp.startRow; r < stopIx; r++)
            {
                // Each row gets a new array stored in its own slot of the shared result, so no two
                // workers write the same element and no lock is needed.
                Vector3[] dataRow = new Vector3[columnCount];
                for (int c = 0; c < columnCount; c++)
                {
                    surfacePoint = tp.surfacePointsArr[r, c];

                    // A linear X axis maps its minimum to -Width/2 and grows toward +Width/2; a
                    // reversed axis mirrors this from +Width/2. Example: Width 100, minimum 0,
                    // scale 2 and X = 10 give -50 + 20 = -30, or 50 - 20 = 30 when reversed.
                    if (Lin_XAxis)
                    {
                        if (B_XAxis)
                        {
                            result.X = (float)(Width / 2 - (surfacePoint.X - Min_XAxis) * Norm_XAxis);
                        }
                        else
                        {
                            result.X = (float)(-Width / 2 + (surfacePoint.X - Min_XAxis) * Norm_XAxis);
                        }
                    }
                    else
                    {
                        // Non-linear axes, such as logarithmic ones, use the axis' own
                        // ValueToCoord with the dimension converted to float.
                        result.X = XAxis.ValueToCoord(surfacePoint.X, (float)Width);
                    }

                    // Y and Z follow the same rule as X, using height and depth for the span.
                    if (Lin_YAxis)
                    {
                        if (B_YAxis)
                        {
                            result.Y = (float)(Height / 2 - (surfacePoint.Y - Min_YAxis) * Norm_YAxis);
                        }
                        else
                        {
                            result.Y = (float)(-Height / 2 + (surfacePoint.Y - Min_YAxis) * Norm_YAxis);
                        }
                    }
                    else
                    {
                        result.Y = YAxis.ValueToCoord(surfacePoint.Y, (float)Height);
                    }

                    if (Lin_ZAxis)
                    {
                        if (B_ZAxis)
                        {
                            result.Z = (float)(Depth / 2 - (surfacePoint.Z - Min_ZAxis) * Norm_ZAxis);
                        }
                        else
                        {
                            result.Z = (float)(-Depth / 2 + (surfacePoint.Z - Min_ZAxis) * Norm_ZAxis);
                        }
                    }
                    else
                    {
                        result.Z = ZAxis.ValueToCoord(surfacePoint.Z, (float)Depth);
                    }

                    dataRow[c] = result;
                }
                tp.result[r] = dataRow;
            }

            // Only thread pool workers carry an event; the dedicated threads are joined by the
            // caller instead.
            if (tp.doneEvent != null)
            {
                tp.doneEvent.Set();
            }
        }

        #endregion

        #region --- Event handling ---

        /// <summary>
        /// Handles the viewport child property changed.
        /// </summary>
        /// <param name="relayer">The relayer.</param>
        /// <param name="source">The source.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="param">The param.</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Each branch tests relayer (the child forwarding the change) or source on its own, so
            // one call can trigger several branches. All dirtying happens before the base handler
            // runs, and the camera and dimension events are raised after it. For an axis, bit 2048
            // or bit 128 of flags dirties the series, polygons and mesh models bound to it; its
            // wall grids are dirtied on every axis notification.
            if (relayer is Axis3DBase)
            {
                if ((flags & 2048u) == 2048u || (flags & 128u) == 128u)
                {
                    DirtyAllSeriesOfSpecifcAxis3D(relayer as Axis3DBase);
                    Dirty_PolygonsOfSpecificAxis3D(relayer as Axis3DBase);
                    DirtyAllMeshModelsOfSpecificAxisType(relayer as Axis3DBase);
                }
                DirtyAllWallGridsThatUseSpecificAxis(relayer as Axis3DBase);
            }
            // Series changed
            if (relayer is SeriesBase3D)
            {
                // A series relaying a change with bit 32 of flags set has its own data dirtied;
                // other series notifications only reach the base handler.
                if ((flags & 32u) == 32u)
                {
                    (relayer as SeriesBase3D).DirtyData();
                }
            }

            // Any wall change dirties all six walls, not only the sender, and flags sorting for
            // recomputation.
            if (source is WallBase)
            {
                DirtyAllWalls();
                m_bSortingDirty = true;
            }

            // A change of a series title or the legend box frees all shadow quads, but only while
            // a legend box exists and is visible.
            if (source is SeriesTitle3D || source is LegendBox3D)
            {
                if (m_legendBox3D != null && m_legendBox3D.m_bVisible)
                {
                    FreeAllShadowQuad();
                }
            }

            // Camera changes dirty axes, annotation draw data and walls. The series are not
            // dirtied in this branch, since DirtyCamera is not called here.
            if (relayer is Camera3D)
            {
                DirtyAllAxes();
                FreeAnnotationsDrawData();
                DirtyAllWalls();
            }
            // Bar view options affect series data, so DirtyCamera dirties every series and
            // annotation draw data.
            if (source is BarViewOptions3D)
            {
                DirtyCamera();
            }

            // A dimension change invalidates nearly everything: axes, walls, all series through
            // DirtyCamera, mesh models, annotation and polygon data, and the normalization factor
            // of every surface series.
            if (source == m_dimensions)
            {
                DirtyAllAxes();
                DirtyAllWalls();
                DirtyCamera();
                DirtyAllMeshModels();
                FreeAnnotationsDrawData();
                FreeAllPolygons3D();

                List<SeriesBase3D> listSeries = GetAll3DSeries();

                foreach (SeriesBase3D series in listSeries)
                {
                    if (series is SurfaceSeries3DBase)
                    {
                        (series as SurfaceSeries3DBase).Dirty_SurfaceMeshSeries3D_DataNormalizationFactor();
                    }
                }
            }

            // An annotation change with bit 8192 set is passed with param to
            // PreprocessAnnotationShape; any other annotation change just dirties that annotation.
            if (relayer is Annotation3D)
            {
                Annotation3D annotation3D = (Annotation3D)relayer;
                if ((flags & 8192u) == 8192u)
                {
                    PreprocessAnnotationShape(annotation3D, param, this);
                }
                else
                {
                    annotation3D.DirtyData();
                }
            }

            // When the legend is visible and any tracked list count differs from its cached value,
            // shadow quads of all series are freed. RefreshSeriesCount updates the caches as a
            // side effect, and short-circuit evaluation means it runs only when a visible legend
            // exists.
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && RefreshSeriesCount())
            {
                RefreshChart();
            }

            // The base handler always receives this view as relayer, whatever child forwarded the
            // change.
            base.ChildPropertyChanged(this, source, flags, param);

            // See if this change was due to a camera change
            if (relayer is Camera3D)
            {
                // Clearing the cached look-at matrix and flagging sorting make the next render
                // rebuild both for the new viewpoint. CameraViewChanged is raised through the
                // chart's InvokeEventHandler with the camera, this view and the chart.
                m_prevCameraLookAtMatrix = null;
                m_bSortingDirty = true;

                if (CameraViewChanged != null)
                {
                    m_chart.InvokeEventHandler(CameraViewChanged, new object[] { m_camera, this, m_chart});
                }
            }

            // See if this change was due to dimension change
            if (source == m_dimensions)
            {
                // Same reset for a dimension change; DimensionsChanged then receives the new
                // width, height and depth.
                m_prevCameraLookAtMatrix = null;
                m_bSortingDirty = true;

                FreeAnnotationsDrawData();   // clear old chart coords
                if (DimensionsChanged != null)
                {
                    m_chart.InvokeEventHandler(DimensionsChanged, new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, m_chart });
                }
            }
        }

        /// <summary>
        /// Dirties polygons that use the given axis; null entries are skipped, and polygons with an
        /// unresolved axis are relinked to this view before the comparison.
        /// </summary>
        private void Dirty_PolygonsOfSpecificAxis3D(Axis3DBase axis3D)
        {
            if (m_listPolygons != null)
            {
                foreach (Polygon3D item in m_listPolygons)
                {
                    if (item != null)
                    {
                        if (item.m_axisX == null || item.m_axisY == null || item.m_axisZ == null)
                        {
                            item.SetSubNodeOwners(this);
                        }
                        if (item.m_axisX == axis3D || item.m_axisY == axis3D || item.m_axisZ == axis3D)
                        {
                            item.DirtyData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for mesh models: null entries are skipped, and unresolved axes are relinked
        /// first, then each model using the axis is dirtied.
        /// </summary>
        private void DirtyAllMeshModelsOfSpecificAxisType(Axis3DBase axis3D)
        {
            if (m_listMeshModels != null)
            {
                foreach (MeshModel mesh in m_listMeshModels)
                {
                    if (mesh != null)
                    {
                        if (mesh.m_axisX == null || mesh.m_axisY == null || mesh.m_axisZ == null)
                        {
                            mesh.SetSubNodeOwners(this);
                        }
                        if (mesh.m_axisX == axis3D || mesh.m_axisY == axis3D || mesh.m_axisZ == axis3D)
                        {
                            mesh.DirtyData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No null checks: this relies on all six axis fields being set, which Construct and the
        /// axis setters (which rebuild a default for null) ensure.
        /// </summary>
        internal void DirtyAllAxes()
        {
            m_XAxisPrimary3D.DirtyData();
            m_XAxisSecondary3D.DirtyData();
            m_YAxisPrimary3D.DirtyData();
            m_YAxisSecondary3D.DirtyData();
            m_ZAxisPrimary3D.DirtyData();
            m_ZAxisSecondary3D.DirtyData();
        }

        /// <summary>
        /// Dirties each of the six walls that is not null.
        /// </summary>
        internal void DirtyAllWalls()
        {
            if (m_wallBack != null)
            {
                m_wallBack.DirtyData();
            }
            if (m_wallFront != null)
            {
                m_wallFront.DirtyData();
            }
            if (m_wallLeft != null)
            {
                m_wallLeft.DirtyData();
            }
            if (m_wallRight != null)
            {
                m_wallRight.DirtyData();
            }
            if (m_wallTop != null)
            {
                m_wallTop.DirtyData();
            }
            if (m_wallBottom != null)
            {
                m_wallBottom.DirtyData();
            }
        }


        /// <summary>
        /// Frees the shadow quad of every series from GetAll3DSeries; nothing else is reset.
        /// </summary>
        internal override void RefreshChart()
        {
            List<SeriesBase3D> listSeries = GetAll3DSeries();

            foreach (SeriesBase3D series in listSeries)
            {
                series.FreeShadowQuad();
            }
        }

        /// <summary>
        /// Returns a list of all the walls visible in this 3d view
        /// </summary>
        /// <returns></returns>
        public List<WallBase> GetWalls()
        {
            // Returns the non-null walls in the order back, front, bottom, top, left, right.
            // Hidden walls are included, so callers check m_bVisible themselves, as the hit test
            // and MouseMoved do.
            List<WallBase> list = new List<WallBase>();
            if (m_wallBack != null)
            {
                list.Add(m_wallBack);
            }
            if (m_wallFront != null)
            {
                list.Add(m_wallFront);
            }
            if (m_wallBottom != null)
            {
                list.Add(m_wallBottom);
            }
            if (m_wallTop != null)
            {
                list.Add(m_wallTop);
            }
            if (m_wallLeft != null)
            {
                list.Add(m_wallLeft);
            }
            if (m_wallRight != null)
            {
                list.Add(m_wallRight);
            }
            return list;
        }
        #endregion

        #region --- Mouse events ---

        /// <summary>
        /// Mouse clicked event of 3D view
        /// </summary>
        /// <param name="eventArguments"></param>
        /// <param name="eventType"></param>
        /// <param name="chart"></param>
        /// <returns></returns>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Offers the click in priority order and returns true as soon as an item takes it:
            // chart title, scroll bars, legend box, annotations, then the nearest 3D object under
            // the pointer ray. The base handler runs first, and its result is ignored.
            base.MouseClicked(eventArguments, eventType, chart);

            // The pointer position and the inverted over-graph flag are read once and passed to
            // every item handler below.
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            int ChartX = chart.CurPosX;
            int ChartY = chart.CurPosY;

            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
            {
                m_chart.m_title.HandleMouseClickedAction(eventArguments, eventType, A.FC.C, true, bIsOutsideGraphArea);
                if (m_chart.m_title.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    // Recording the item in m_lastMousedObject lets MouseMoved keep sending moves
                    // to it while it stays in an active mouse state.
                    m_lastMousedObject.Item = m_chart.m_title;
                    return true;
                }
            }

            // Handle chart scroll bars if visible and used
            if (HandleScrollBarsClicked(eventArguments, eventType, bIsOutsideGraphArea))
            {
                return true;
            }

            //check if the legend is under the mouse
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
            {
                // Inclusive bounds test of the pointer against the legend's border rectangle in
                // chart coordinates.
                if (ChartX >= m_legendBox3D.m_borderRect.X && ChartX <= m_legendBox3D.m_borderRect.Right &&
                    ChartY >= m_legendBox3D.m_borderRect.Y && ChartY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    List<SeriesBase3D> listSeries = GetAll3DSeries();
                    LegendBoxMouseObject item;
                    // The legend's last-hit series are cleared before the entry tests, so a hit
                    // from an earlier event cannot remain.
                    m_legendBox3D.m_lastHit3DSeries = null;
                    m_legendBox3D.m_lastHit3DSeriesItem = null;
                    // With checkboxes shown, only checkbox hits count; otherwise the whole entry
                    // is tested. The first series, in GetAll3DSeries order, that reports a hit
                    // ends the click. The casts assume every 3D series is a LegendBoxMouseObject.
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            item = series as LegendBoxMouseObject;
                            if (item.GetMouseState_Checkbox(ChartX, ChartY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            item = series as LegendBoxMouseObject;
                            if (item.GetMouseState_Entry(ChartX, ChartY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Reached when no entry reported a hit or the pointer is outside the box; the
                // legend box then gets the click itself.
                m_legendBox3D.HandleMouseClickedAction(eventArguments, eventType, A.FC.C, false, bIsOutsideGraphArea);
                if (m_legendBox3D.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_lastMousedObject.Item = m_legendBox3D;
                    return true;
                }
            }

            int annotationCount = m_listAnnotations.Count;
            // Annotations are tested from the end of the list backwards, so one later in the list
            // wins over an earlier one at the same place.
            for (int a = annotationCount - 1; a >= 0; a--)
            {
                Annotation3D annotation = m_listAnnotations[a];
                annotation.HandleMouseClickedAction(eventArguments, eventType, A.FC.C, false, bIsOutsideGraphArea);
                if (annotation.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_lastMousedObject.Item = annotation;
                    if (annotation.m_bIsSelected)
                    {
                        // Selection is exclusive: every other selected annotation is cleared and
                        // dirtied.
                        bool bMultipleSelection = false;
                        foreach (Annotation3D a2 in m_listAnnotations)
                        {
                            if (a2 != annotation && a2.m_bIsSelected)
                            {
                                a2.m_bIsSelected = false;
                                a2.DirtyData();
                                bMultipleSelection = true;
                            }
                        }
                        // If there was more than one selected annotation invalidate the whole view, so multiple selected annotations will be deselected.
                        if (bMultipleSelection)
                        {
                            ChildPropertyChanged(this, this, 0, "");
                        }
                    }
                    return true;
                }
            }

            // Get mouse pointer ray
            m_pointingRay = m_chart.ChartToWorldCoord(new Vector2(ChartX, ChartY));

            // NearestMousedObjectType returns the closest hit along the ray. Each concrete type
            // then gets its own ray-based HandleMouseClickedAction with A.FC.A; an object of any
            // other type is not dispatched.
            MouseItemBase objectUnderMouse = NearestMousedObjectType(eventArguments, m_pointingRay) as MouseItemBase;

            if (objectUnderMouse != null)
            {
                if (objectUnderMouse is Axis3DBase)
                {
                    (objectUnderMouse as Axis3DBase).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is WallBase)
                {
                    (objectUnderMouse as WallBase).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is SeriesBase3D)
                {
                    (objectUnderMouse as SeriesBase3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is MeshModel)
                {
                    (objectUnderMouse as MeshModel).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is Rectangle3D)
                {
                    (objectUnderMouse as Rectangle3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is Polygon3D)
                {
                    (objectUnderMouse as Polygon3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }

                // The click is consumed, and the object remembered, only if the object left the
                // Idle state.
                if (objectUnderMouse.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_lastMousedObject.Item = objectUnderMouse;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mouse up event of 3D view
        /// </summary>
        /// <param name="eventArguments"></param>
        /// <param name="eventType"></param>
        /// <param name="chart"></param>
        /// <returns></returns>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Unlike the click and down handlers, most items here do not end processing; they
            // update bCanProcessFurther and bNeedsRefresh by reference. Only a hit legend entry
            // returns early. The return value tells the caller whether a redraw is needed.
            if (m_chart == null)
            {
                return false;
            }

            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            bool bCanProcessFurther = true;
            bool bNeedsRefresh = false;
            int ChartX = chart.CurPosX;
            int ChartY = chart.CurPosY;

            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
            {
                 HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bCanProcessFurther, ref bNeedsRefresh, m_chart.m_title);
            }
            // Handle chart scroll bars if visible and used
            HandleScrollBarsMouseUp(eventArguments, eventType, bIsOutsideGraphArea, ref bCanProcessFurther, ref bNeedsRefresh);
            // Process legend box
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
            {
                if (ChartX >= m_legendBox3D.m_borderRect.X && ChartX <= m_legendBox3D.m_borderRect.Right &&
                    ChartY >= m_legendBox3D.m_borderRect.Y && ChartY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    m_legendBox3D.m_lastHit3DSeries = null;
                    m_legendBox3D.m_lastHit3DSeriesItem = null;
                    List<SeriesBase3D> listSeries = GetAll3DSeries();
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            // Releasing on a checkbox toggles the series' visibility only if the
                            // test also recorded a hit series; either way the release ends here
                            // with true.
                            if ((series as LegendBoxMouseObject).GetMouseStateUp_Checkbox(ChartX, ChartY, m_legendBox3D, this))
                            {
                                if (m_legendBox3D.m_lastHit3DSeries != null)
                                {
                                    series.m_bVisible = !series.m_bVisible;            
                                }
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            LegendBoxMouseObject item = series as LegendBoxMouseObject;
                            if (item.GetMouseStateUp_Entry(ChartX, ChartY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }
                // Reached when no legend entry claimed the release; the legend box handles the
                // release itself.
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bCanProcessFurther, ref bNeedsRefresh, m_legendBox3D);
            }

            int annotationCount = m_listAnnotations.Count;
            if (annotationCount > 0)
            {
                // Every annotation receives the mouse-up, from last to first, so releases reach
                // items that are no longer under the pointer.
                for (int a = annotationCount - 1; 0 <= a; a--)
                {
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bCanProcessFurther, ref bNeedsRefresh, m_listAnnotations[a]);
                }
            }

            // Get mouse pointer ray
            m_pointingRay = m_chart.ChartToWorldCoord(new Vector2(ChartX, ChartY));

            MouseItemBase objectUnderMouse = NearestMousedObjectType(eventArguments, m_pointingRay) as MouseItemBase;

            bool mouseEventProcessed = false;
            if (objectUnderMouse != null)
            {
                if (objectUnderMouse is Axis3DBase)
                {
                    mouseEventProcessed = (objectUnderMouse as Axis3DBase).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is WallBase)
                {
                    mouseEventProcessed = (objectUnderMouse as WallBase).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is SeriesBase3D)
                {
                    mouseEventProcessed = (objectUnderMouse as SeriesBase3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is MeshModel)
                {
                    mouseEventProcessed = (objectUnderMouse as MeshModel).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is Rectangle3D)
                {
                    mouseEventProcessed = (objectUnderMouse as Rectangle3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }
                else if (objectUnderMouse is Polygon3D)
                {
                    mouseEventProcessed = (objectUnderMouse as Polygon3D).HandleMouseClickedAction(eventArguments, eventType, m_pointingRay, A.FC.A);
                }

                // If an earlier item already claimed the release (bCanProcessFurther is false),
                // the 3D object is set back to idle. It becomes the last moused object only when
                // none was recorded, and it always requests a refresh.
                if (mouseEventProcessed)
                {
                    if (!bCanProcessFurther)
                    {
                        SetMousedItemToIdle(objectUnderMouse);
                    }
                    if (m_lastMousedObject.Item == null)
                    {
                        m_lastMousedObject.Item = objectUnderMouse;   
                    }   
                    bCanProcessFurther = false;
                    bNeedsRefresh = true;
                }
            }

            // Every hit behind the nearest one is reset to idle, so only the front object keeps a
            // mouse state. Example: pointer over a series in front of a wall resets the wall.
            int nbrOfObjects = m_listNearestMousedObjects.Count;
            if (1 < nbrOfObjects)
            {
                int i;
                for (i = 1; i < nbrOfObjects; i++)
                {
                    MouseItemBase mouseObject = m_listNearestMousedObjects[i].item as MouseItemBase;
                    SetMousedItemToIdle(mouseObject);
                }
            }
            return bNeedsRefresh;
        }

        /// <summary>
        /// Raise <see cref="CameraViewChanged">CameraViewChanged</see> event
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            // Raised only when a handler is attached, through the chart's InvokeEventHandler with
            // the camera, this view and the chart, as in ChildPropertyChanged.
            if (CameraViewChanged != null)
            {
                m_chart.InvokeEventHandler(CameraViewChanged, new object[] { m_camera, this, m_chart });
            }
        }

        /// <summary>
        /// Raise <see cref="DimensionsChanged">DimensionsChanged</see> event
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            // Passes the current width, height and depth followed by this view and the chart.
            if (DimensionsChanged != null)
            {
                m_chart.InvokeEventHandler(DimensionsChanged, new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, m_chart });
            }
        }

        /// <summary>
        /// Mouse down event of 3D view
        /// </summary>
        /// <param name="eventArguments"></param>
        /// <param name="eventType"></param>
        /// <param name="chart"></param>
        /// <returns></returns>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Same priority chain as MouseClicked. If nothing takes the press, the action
            // configured for the pressed button starts either a camera rotation or one of the four
            // panning modes.
            if (m_chart == null)
            {
                return false;
            }

            base.MouseDown(eventArguments, eventType, chart);
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            int ChartX = chart.CurPosX;
            int ChartY = chart.CurPosY;

            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_chart.m_title))
                {
                    return true;
                }
            }

            if (HandleScrollBarsMouseDown(eventArguments, eventType, bIsOutsideGraphArea))
            {
                return true;
            }

            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
            {
                if (ChartX >= m_legendBox3D.m_borderRect.X && ChartX <= m_legendBox3D.m_borderRect.Right &&
                    ChartY >= m_legendBox3D.m_borderRect.Y && ChartY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    m_legendBox3D.m_lastHit3DSeries = null;
                    m_legendBox3D.m_lastHit3DSeriesItem = null;

                    List<SeriesBase3D> listSeries = GetAll3DSeries();

                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            LegendBoxMouseObject item = series as LegendBoxMouseObject;
                            if (item.GetMouseState_Checkbox(ChartX, ChartY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in listSeries)
                        {
                            LegendBoxMouseObject item = series as LegendBoxMouseObject;
                            if (item.GetMouseState_Entry(ChartX, ChartY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }

                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_legendBox3D))
                {
                    return true;
                }
            }

            int annotationCount = m_listAnnotations.Count;
            if (annotationCount > 0)
            {
                for (int a = annotationCount - 1; 0 <= a; a--)
                {
                    Annotation3D annotation = m_listAnnotations[a];
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, annotation))
                    {
                        return true;
                    }
                }
            }

            m_pointingRay = m_chart.ChartToWorldCoord(new Vector2(ChartX, ChartY));
            MouseItemBase objectUnderMouse = NearestMousedObjectType(eventArguments, m_pointingRay) as MouseItemBase;
            if (objectUnderMouse != null)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, objectUnderMouse))
                {
                    return true;
                }
            }

            // Buttons other than left and right match none of the actions, so for them the method
            // returns false after the hit tests. When both actions are Rotate or a pan mode, the
            // button pressed decides which applies.
            bool bRightMouseBtnPan = eventArguments.Button == MouseButtons.Right;
            bool bLeftMouseBtnPan = eventArguments.Button == MouseButtons.Left;
            MouseButtonAction3D leftMouseBtnAction = m_zoomPanOptions.LeftMouseButtonAction;
            MouseButtonAction3D rightMouseBtnAction = m_zoomPanOptions.RightMouseButtonAction;
            // If left-right mouse button action is Rotate - we start rotation.
            if ((bLeftMouseBtnPan && leftMouseBtnAction == MouseButtonAction3D.Rotate) ||
                (bRightMouseBtnPan && rightMouseBtnAction == MouseButtonAction3D.Rotate))
            {
                // Stores the press point and the full camera state at the press: target, location,
                // view and projection matrices and the three rotation angles. m_bRotating also
                // keeps MouseWheelScrolled from forwarding the wheel to a moused item.
                m_bRotating = true;
                m_pointPanStart = new PointInt(ChartX, ChartY);
                m_vPanStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                m_vPanStartCamLocation = m_camera.m_vLocation;
                m_panStartCamViewMtx = m_camera.CalcView_Matrix;
                m_panStartCamProjMtx = m_camera.CalcProjection_Matrix;
                m_dCamRotationXOnStart = m_camera.m_dRotationX;
                m_dCamRotationYOnStart = m_camera.m_dRotationY;
                m_dCamRotationZOnStart = m_camera.m_dRotationZ;
                return true;
            }
            // 3D view pan
            else if ((bLeftMouseBtnPan && leftMouseBtnAction == MouseButtonAction3D.Pan) ||
                (bRightMouseBtnPan && rightMouseBtnAction == MouseButtonAction3D.Pan))
            {
                // The base call stores the panning mode that the switch in InitAxesPanning reads,
                // and that switch snapshots the start ranges of the axes this mode moves.
                InitAxesPanning(ChartX, ChartY, MouseButtonAction3D.Pan);
                return true;
            }
            // 3D view PanPrimaryXZ
            else if ((bLeftMouseBtnPan && leftMouseBtnAction == MouseButtonAction3D.PanPrimaryXZ) ||
                (bRightMouseBtnPan && rightMouseBtnAction == MouseButtonAction3D.PanPrimaryXZ))
            {
                InitAxesPanning(ChartX, ChartY, MouseButtonAction3D.PanPrimaryXZ);
                return true;
            }
            // 3D view PanPrimaryXY
            else if ((bLeftMouseBtnPan && leftMouseBtnAction == MouseButtonAction3D.PanPrimaryXY) ||
                (bRightMouseBtnPan && rightMouseBtnAction == MouseButtonAction3D.PanPrimaryXY))
            {
                InitAxesPanning(ChartX, ChartY, MouseButtonAction3D.PanPrimaryXY);
                return true;
            }
            // 3D view PanPrimaryYZ
            else if ((bLeftMouseBtnPan && leftMouseBtnAction == MouseButtonAction3D.PanPrimaryYZ) ||
                (bRightMouseBtnPan && rightMouseBtnAction == MouseButtonAction3D.PanPrimaryYZ))
            {
                InitAxesPanning(ChartX, ChartY, MouseButtonAction3D.PanPrimaryYZ);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles mouse down action - passes it to mouse item specified.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <param name="bIsOutsideGraphArea">The is outside graph area.</param>
        /// <param name="item">The item.</param>
        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // Axes, 3D rectangles and polygons need the ray-based handler, so they are handled
            // here; every other type goes to the base implementation. An item is claimed only if
            // it left Idle and no other item claimed this event. The previously moused item is
            // then set idle, so the old and new items are not both active.
            if (item is Axis3DBase)
            {
                (item as Axis3DBase).HandleMouseClickedAction(eventArguments, MouseEventType.Down, m_pointingRay, A.FC.C);
                if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle && m_lastMousedObject.Item == null)
                {
                    m_lastMousedObject.Item = item;
                    if (m_mousedItem != item)
                    {
                        ViewBase.SetMousedItemToIdle(m_mousedItem);
                    }
                    m_mousedItem = item;
                    return true;
                }
                return false;
            }
            if (item is Rectangle3D)
            {
                (item as Rectangle3D).HandleMouseClickedAction(eventArguments, MouseEventType.Down, m_pointingRay, A.FC.C);
                if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle && m_lastMousedObject.Item == null)
                {
                    m_lastMousedObject.Item = item;
                    if (m_mousedItem != item)
                    {
                        ViewBase.SetMousedItemToIdle(m_mousedItem);
                    }
                    m_mousedItem = item;
                    return true;
                }
                return false;
            }
            if (item is Polygon3D)
            {
                (item as Polygon3D).HandleMouseClickedAction(eventArguments, MouseEventType.Down, m_pointingRay, A.FC.C);
                if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle && m_lastMousedObject.Item == null)
                {
                    m_lastMousedObject.Item = item;
                    if (m_mousedItem != item)
                    {
                        ViewBase.SetMousedItemToIdle(m_mousedItem);
                    }
                    m_mousedItem = item;
                    return true;
                }
                return false;
            }

            return base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);
        }
        #endregion

        #region --- Hit testing of nearest mouse object ---

        /// <summary>
        /// Casts the ray against visible mesh models, series, walls, axes (body or title),
        /// rectangles and polygons. It records each hit with its distance and the pressed button,
        /// sorts the hits by distance and returns the closest item, or null when nothing is hit.
        /// Annotations and the legend are not tested here.
        /// </summary>
        private object NearestMousedObjectType(MouseEventArgs e, Ray Ray)
        {
            object result = null;
            List<SeriesBase3D> listSeries = this.GetAll3DSeries();

            if (m_listNearestMousedObjects == null)
            {
                m_listNearestMousedObjects = new List<NearestMousedObject>(10);
            }
            else
            {
                m_listNearestMousedObjects.Clear();
            }

            int xx = m_chart.CurPosX;
            int yy = m_chart.CurPosY;
            float distance = 0;
            foreach (MeshModel mesh in m_listMeshModels)
            {
                if (mesh.m_bVisible && mesh.CalculateIntersectMeshModel(xx, yy, Ray, out distance))
                {
                    NearestMousedObject mo;
                    mo.item = mesh;
                    mo.distance = distance;
                    mo.mouseButton = e.Button;
                    m_listNearestMousedObjects.Add(mo);
                }
            }

            foreach (SeriesBase3D series in listSeries)
            {
                // The shadow-quad distance check flag is set on every series before the visibility
                // test, so hidden series get it too.
                series.m_dFreeShadowQuadDistanceCheckFlag = true;
                if (series.m_bVisible && series.CalculateIntersectSeries(xx, yy, Ray, out distance))
                {
                    NearestMousedObject f;
                    f.item = series;
                    f.distance = distance;
                    f.mouseButton = e.Button;
                    m_listNearestMousedObjects.Add(f);
                }
            }

            List<WallBase> Wallset = GetWalls();
            foreach (WallBase wall in Wallset)
            {
                // A wall whose normal faces away from the camera is not hittable, so the ray
                // passes through it to objects behind.
                if (wall.m_bVisible && wall.CalculateIntersectWall(xx, yy, Ray, out distance) && !wall.NormalFacingAwayFromCamera(m_camera.m_vLocation))
                {
                    NearestMousedObject NMO;
                    NMO.item = wall;
                    NMO.distance = distance;
                    NMO.mouseButton = e.Button;
                    m_listNearestMousedObjects.Add(NMO);
                }
            }

            List<Axis3DBase> List_XYZ_Axis = GetAxes();
            foreach (Axis3DBase A2 in List_XYZ_Axis)
            {
                Axis3DBase.AxisPart_3D axisPart = Axis3DBase.AxisPart_3D.Unknown;
                if (A2.m_bVisible)
                {
                    // An axis counts as hit through its body or its title. The title test runs
                    // only when the body test fails, and then its distance is the one recorded.
                    if (A2.CalculateIntersectAxis(xx, yy, Ray, out distance, out axisPart) || A2.HitTestAxisTitle3D(Ray, out distance))
                    {
                        NearestMousedObject item;
                        item.item = A2;
                        item.distance = distance;
                        item.mouseButton = e.Button;
                        m_listNearestMousedObjects.Add(item);
                    }
                }
            }
            foreach (Rectangle3D R in m_listRectangles)
            {
                if (R.m_bVisible && R.CalculateIntersectRectangle3D(xx, yy, Ray, out distance))
                {
                    NearestMousedObject NMO;
                    NMO.item = R;
                    NMO.distance = distance;
                    NMO.mouseButton = e.Button;
                    m_listNearestMousedObjects.Add(NMO);
                }
            }
            foreach (Polygon3D Poly in m_listPolygons)
            {
                if (Poly.m_bVisible && Poly.CalculateIntersectPolygon3D(xx, yy, Ray, out distance))
                {
                    NearestMousedObject NMO;
                    NMO.item = Poly;
                    NMO.distance = distance;
                    NMO.mouseButton = e.Button;
                    m_listNearestMousedObjects.Add(NMO);
                }
            }

            // List.Sort is not stable, so hits at exactly equal distances may come out in either
            // order.
            Comparison<NearestMousedObject> comparison = new Comparison<NearestMousedObject>(SortForMouseObject);
            m_listNearestMousedObjects.Sort(comparison);

            if (m_listNearestMousedObjects.Count > 0)
            {
                result = m_listNearestMousedObjects[0].item;
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Ascending by distance: returns -1, 0 or 1 when the first item is nearer than, as near
        /// as, or farther than the second.
        /// </summary>
        internal static int SortForMouseObject(NearestMousedObject first, NearestMousedObject second)
        {
            if (first.distance < second.distance)
            {
                return -1;
            }

            if (first.distance == second.distance)
            {
                return 0;
            }

            return 1;
        }

        #endregion

        #region --- Mouse events ---

        /// <summary>
        /// Handles mouse move event.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="chart">The chart.</param>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Needs a chart with render data. If the base handler consumed the move, this returns
            // false without further processing.
            if (m_chart == null || m_chart.m_rd == null)
            {
                return false;
            }

            if (base.MouseMoved(eventArguments, eventType, chart))
            { 
                return false; 
            }

            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            int ChartX = chart.CurPosX;
            int ChartY = chart.CurPosY;

            MouseItemBase mouseObject = null;

            // Get mouse pointer ray
            m_pointingRay = m_chart.ChartToWorldCoord(new Vector2(ChartX, ChartY));
            // An item still in an active state from an earlier event (not Idle, IdleMouseOver or
            // Release) gets the move first, so a drag continues even if the pointer leaves it. If
            // that item stops handling, or it is already Idle, it is forgotten.
            if (m_lastMousedObject.Item is MouseItemBase)
            {
                MouseItemBase lastMoused = m_lastMousedObject.Item as MouseItemBase;
                if (lastMoused.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver && lastMoused.m_mouseState != MouseItemBase.ObjectMouseState.Idle &&
                    lastMoused.m_mouseState != MouseItemBase.ObjectMouseState.Release)
                {
                    mouseObject = lastMoused;

                    bool bRes = false;
                    if (lastMoused is Axis3DBase)
                    {
                        // The mouse pointer is near the chart axis, so let the axis handle the mouse move.
                        bRes = HandleMouseMoveAction_3DScale(eventArguments, eventType, lastMoused, A.FC.C);
                    }
                    else if (lastMoused is WallBase)
                    {
                        bRes = HandleMouseMoveAction_3DScale(eventArguments, eventType, lastMoused, A.FC.C);
                    }
                    else if (lastMoused is SeriesBase3D)
                    {
                        bRes = HandleMouseMoveAction_3DScale(eventArguments, eventType, lastMoused, A.FC.C);
                    }
                    else if (lastMoused is MeshModel)
                    {
                        bRes = HandleMouseMoveAction_3DScale(eventArguments, eventType, lastMoused, A.FC.C);
                    }
                    else
                    {
                        // Types without a 3D move handler get the generic handler, always told the
                        // pointer is inside the graph area.
                        bRes = HandleMouseMoveAction(eventArguments, false, lastMoused);
                    }

                    if (bRes)
                    {
                        return true;
                    }
                    else
                    {
                        // Lost the last mouse object
                        m_lastMousedObject.Item = null;
                    }
                }
                else if (lastMoused.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    // Lost the last mouse object
                    m_lastMousedObject.Item = null;
                }
            }

            // Handle chart title if used and mouse pointer and title state is not idle - prevents title handling when there is no interest to it.
            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction && mouseObject != m_chart.m_title)
            {
                // The title is skipped when it is already the active item handled above, so it
                // does not get the same move twice.
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_chart.m_title))
                {
                    return true;
                }
            }

            if (HandleScrollBarsMouseMove(eventArguments, bIsOutsideGraphArea, mouseObject))
            {
                return true;
            }

            List<SeriesBase3D> listSeries = GetAll3DSeries();

            bool bNeedsRefresh;
            //check if the legend is under the mouse
            if (m_legendBox3D != null)
            {
                // The legend's last-hit series are cleared on every move, even when the legend is
                // hidden.
                m_legendBox3D.m_lastHit3DSeriesItem = null;
                m_legendBox3D.m_lastHit3DSeries = null;
                if (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction && m_legendBox3D != mouseObject)
                {
                    bNeedsRefresh = false;
                    // Only the first series whose legend entry is under the pointer is
                    // highlighted, and every other series gets RemoveHighlight. A legend entry is
                    // repainted only when its series' highlight state changed. Example: entries A
                    // and B with the pointer on B un-highlights A, highlights B and sets
                    // bNeedsRefresh.
                    if (m_legendBox3D.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox3D.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                    {
                        bool bSeriesHighlighted = false;
                        foreach (SeriesBase3D series in listSeries)
                        {
                            LegendBoxMouseObject item = series as LegendBoxMouseObject;
                            bool bHighlighted = false;
                            bool bHighlighted2 = false;
                            SeriesBase3D plotSeries = item.m_mouseObject as SeriesBase3D;
                            if (plotSeries != null)
                            {
                                bHighlighted = plotSeries.m_bSeriesIsHighlighted;
                                if (!bSeriesHighlighted && item.IsMouseOverEntry(ChartX, ChartY, m_legendBox3D, this))
                                {
                                    plotSeries.SetHighlight();
                                    bNeedsRefresh = true;
                                    bSeriesHighlighted = true;
                                }
                                else
                                {
                                    //Remove highlight if we have one, and not when needed.
                                    plotSeries.RemoveHighlight();
                                    if (bHighlighted != plotSeries.m_bSeriesIsHighlighted)
                                    {
                                        bNeedsRefresh = true;
                                    }
                                }
                                bHighlighted2 = plotSeries.m_bSeriesIsHighlighted;
                            }
                            if (bHighlighted != bHighlighted2)
                            {
                                // Repaint legend, if needed
                                HighlightLegendBoxIfNeeded(bHighlighted2, plotSeries);
                            }
                        }
                        // A highlighted entry claims the move. The legend's current state is
                        // stored as its previous state, and the legend becomes the last moused
                        // object unless another is already recorded.
                        if (bSeriesHighlighted)
                        {
                            m_legendBox3D.m_prevMouseState = m_legendBox3D.m_mouseState;
                            if (m_lastMousedObject.Item == null)
                            {
                                m_lastMousedObject.Item = m_legendBox3D;
                            }
                            return true;
                        }
                    }

                    // Let item handle the mouse move.
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_legendBox3D))
                    {
                        if (bNeedsRefresh)
                        {
                            m_legendBox3D.m_bRedrawNeeded = true;
                        }
                        return true;
                    }
                    else if (bNeedsRefresh)
                    {
                        // The highlight changed even though the legend box itself did not react,
                        // so the move still counts as handled and triggers a repaint.
                        return true;
                    }
                }
            }

            int annotationCount = m_listAnnotations.Count;
            // Visible annotations get the move from last to first, skipping the item already
            // handled above.
            for (int a = annotationCount - 1; 0 <= a; a--)
            {
                Annotation3D annotation = m_listAnnotations[a];
                if (annotation.m_bVisible && annotation != mouseObject)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, annotation))
                    {
                        return true;
                    }
                }
            }

            // The nearest 3D object gets the move with A.FC.A. If it handles it, a different
            // object that was previously under the mouse is set idle.
            MouseItemBase objectUnderMouse = NearestMousedObjectType(eventArguments, m_pointingRay) as MouseItemBase;
            if (objectUnderMouse != null)
            {
                if (HandleMouseMoveAction_3DScale(eventArguments, eventType, objectUnderMouse, A.FC.A))
                {
                    if (m_lastObjectUnderMouse != null && m_lastObjectUnderMouse != objectUnderMouse)
                    {
                        SetMousedItemToIdle(m_lastObjectUnderMouse as MouseItemBase);
                    }
                    return true;
                }
            }

            // Previously handled or highlighted chart series...
            foreach (SeriesBase3D series in listSeries)
            {
                // Every series then gets the move, with A.FC.A if it is the object under the
                // pointer and A.FC.B otherwise. The first one that reports handling ends the move;
                // mesh models, walls and rectangles follow the same rule.
                A.FC itemMouseMoveArgs = A.FC.B;
                if (objectUnderMouse == series)
                {
                    itemMouseMoveArgs = A.FC.A;
                }
                if (series.m_bVisible && series != mouseObject && HandleMouseMoveAction_3DScale(eventArguments, eventType, series, itemMouseMoveArgs))
                {
                    return true;
                }
            }

            // Previously handled or highlighted mesh model...
            foreach (MeshModel mesh in m_listMeshModels)
            {
                A.FC itemMouseMoveArgs = A.FC.B;
                if (objectUnderMouse == mesh)
                {
                    itemMouseMoveArgs = A.FC.A;
                }
                if (mesh.m_bVisible && mesh != mouseObject && HandleMouseMoveAction_3DScale(eventArguments, eventType, mesh, itemMouseMoveArgs))
                {
                    return true;
                }
            }

            // Previously handled or highlighted walls...
            List<WallBase> Wallset = GetWalls();
            foreach (WallBase wall in Wallset)
            {
                A.FC itemMouseMoveArgs = A.FC.B;
                if (objectUnderMouse == wall)
                {
                    itemMouseMoveArgs = A.FC.A;
                }
                if (wall.m_bVisible && wall != mouseObject && HandleMouseMoveAction_3DScale(eventArguments, eventType, wall, itemMouseMoveArgs))
                {
                    return true;
                }
            }

            foreach (Rectangle3D R3 in m_listRectangles)
            {
                A.FC itemMouseMoveArgs = A.FC.B;
                if (objectUnderMouse == R3)
                {
                    itemMouseMoveArgs = A.FC.A;
                }
                if (R3.m_bVisible && R3 != mouseObject && HandleMouseMoveAction_3DScale(eventArguments, eventType, R3, itemMouseMoveArgs))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// plotSeries is null when a legend object has no SeriesBase3D behind it, and then nothing
        /// is repainted.
        /// </summary>
        private void HighlightLegendBoxIfNeeded(bool bHighlighted2, SeriesBase3D plotSeries)
        {
            if (plotSeries != null)
            {
                m_legendBox3D.HighlightSeries(bHighlighted2, plotSeries);
            }
        }

        /// <summary>
        /// Handles mouse scrolling (mouse wheel).
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <param name="chart">The chart.</param>
        public override bool MouseWheelScrolled(MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            // If we have mouse pointer over chart...
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            // Wheel actions on axes apply only when the nearest hit is an axis and the ray also
            // hits that axis' title. A hit on the axis body alone falls through to the generic
            // handling below.
            if (m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.None)
            {
                int ChartX = chart.CurPosX;
                int ChartY = chart.CurPosY;

                m_pointingRay = m_chart.ChartToWorldCoord(new Vector2(ChartX, ChartY));
                object objWheelHit = NearestMousedObjectType(eventArguments, m_pointingRay);
                if (objWheelHit != null && objWheelHit is Axis3DBase)
                {
                    Axis3DBase hitAxis = objWheelHit as Axis3DBase;
                    float pointingDistance = 0;
                    if (hitAxis.HitTestAxisTitle3D(m_pointingRay, out pointingDistance))
                    {
                        // A positive wheel delta is forward. Pan then lowers the range by 1% of
                        // its width, and Zoom divides the range by the zoom factor.
                        bool bForward = eventArguments.Delta > 0;
                        if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan)
                        {
                            PanAxis(bForward, hitAxis);
                            m_lastMousedObject.Item = hitAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll)
                        {
                            // PanAll moves the primary and secondary axis of the hit axis'
                            // dimension together, whichever of the two was hit.
                            if (hitAxis is AxisX3D)
                            {
                                PanAxis(bForward, m_XAxisPrimary3D);
                                PanAxis(bForward, m_XAxisSecondary3D);
                            }
                            else if (hitAxis is AxisY3D)
                            {
                                PanAxis(bForward, m_YAxisPrimary3D);
                                PanAxis(bForward, m_YAxisSecondary3D);
                            }
                            else if (hitAxis is AxisZ3D)
                            {
                                PanAxis(bForward, m_ZAxisPrimary3D);
                                PanAxis(bForward, m_ZAxisSecondary3D);
                            }
                            m_lastMousedObject.Item = hitAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom)
                        {
                            // Calculate point on axis
                            double fp = hitAxis.GetAxisCoordDoubleFromPointingRay(m_pointingRay);
                            // Zooms around the axis coordinate under the pointer, so the value at
                            // that point stays in place.
                            ZoomAxis(bForward, hitAxis, fp);
                            m_lastMousedObject.Item = hitAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll)
                        {
                            // Calculate point on axis
                            double fp = hitAxis.GetAxisCoordDoubleFromPointingRay(m_pointingRay);

                            // ZoomAll uses the hit axis' coordinate for both axes of that
                            // dimension; the two axes share the same world extent.
                            if (hitAxis is AxisX3D)
                            {
                                ZoomAxis(bForward, m_XAxisPrimary3D, fp);
                                ZoomAxis(bForward, m_XAxisSecondary3D, fp);
                            }
                            else if (hitAxis is AxisY3D)
                            {
                                ZoomAxis(bForward, m_YAxisPrimary3D, fp);
                                ZoomAxis(bForward, m_YAxisSecondary3D, fp);
                            }
                            else if (hitAxis is AxisZ3D)
                            {
                                ZoomAxis(bForward, m_ZAxisPrimary3D, fp);
                                ZoomAxis(bForward, m_ZAxisSecondary3D, fp);
                            }
                            m_lastMousedObject.Item = hitAxis;
                            return true;
                        }
                    }
                }
            }

            // With no moused item, the base view gets the wheel.
            if (m_mousedItem == null && base.MouseWheelScrolled(eventArguments, chart))
            {
                return true;
            }

            if (!m_bRotating && m_mousedItem != null)
            {
                MouseItemBase mousedItem = m_mousedItem as MouseItemBase;
                // A moused item takes the wheel only if it is in an active state or, for an
                // annotation, selected. It keeps the event if it is still not Idle afterwards.
                bool bItemRefreshNeeded = mousedItem.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                                        mousedItem.m_mouseState != MouseItemBase.ObjectMouseState.Idle;
                if (mousedItem is Annotation3D)
                {
                    bItemRefreshNeeded |= (mousedItem as Annotation3D).m_bIsSelected;
                }
                if (bItemRefreshNeeded)
                {
                    mousedItem.HandleMouseClickedAction(eventArguments, MouseEventType.WheelScrolled, A.FC.C, false, bIsOutsideGraphArea);
                    if (mousedItem.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        if (m_lastMousedObject.Item == null)
                        {
                            m_lastMousedObject.Item = mousedItem;
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        private void PanAxis(bool bForward, Axis3DBase axis)
        {
            // Axes that disallow mouse interaction or mouse scrolling are left unchanged.
            if(!axis.m_bMouseInteraction || !axis.m_bAllowMouseScrolling)
            {
                return;
            }

            // Shifts both limits by 1% of the range and keeps its width. Example: range 0..200
            // with a forward wheel gives step -1, newMin = -2 and the new range -2..198.
            int step = bForward ? -1 : 1;
            double oldMin = axis.m_dMinimum;
            double oldMax = axis.m_dMaximum;
            double currentRange = axis.m_dMaximum - axis.m_dMinimum;
            double newMin = axis.m_dMinimum + step * (currentRange / 100);

            // The update-lock counter is raised under the chart's thread lock. SetRange and
            // InvokeScrolledRangeChangedEvent (given the old limits) both run while it is raised,
            // and the counter is lowered afterwards.
            lock (m_chart.m_threadLock)
            {
                m_chart.m_iUpdateLocks++;
            }
            axis.SetRange(newMin, newMin + currentRange);
            axis.InvokeScrolledRangeChangedEvent(oldMin, oldMax);
            lock (m_chart.m_threadLock)
            {
                m_chart.m_iUpdateLocks--;
            }
        }

        private void ZoomAxis(bool bForward, Axis3DBase axis, double p)
        {
            if (!axis.m_bMouseInteraction || !axis.m_bAllowMouseScaling)
            {
                return;
            }

            // Zoom factor from the view's zoom options: forward divides the range width by it,
            // backward multiplies by it.
            double f = m_zoomPanOptions.m_dZoomFactor;

            double width = 0;
            // width is the view extent of the axis' dimension, and coordinate p lies between
            // -width/2 and +width/2.
            if (axis.m_dimension == AxisDimension3D.X)
            {
                width = m_dimensions.m_fX;
            }
            else if (axis.m_dimension == AxisDimension3D.Y)
            {
                width = m_dimensions.m_fY;
            }
            else
            {
                width = m_dimensions.m_fZ;
            }

            double hw = width / 2;

            double newMin = 0;
            double newMax = 0;

            if (axis.m_scaleType == ScaleType.Linear)
            {
                // rf is the share of the axis from p to its upper end, and the new range keeps p
                // at the same relative place. Example: width 100 and p = 25 give rf = 0.25. With
                // range 0..10 (cp = 7.5) and factor 2 forward, newRange is 5 and the new range is
                // 3.75..8.75.
                double rw = hw - p;
                double rf = rw / width;

                double currentRange = axis.m_dMaximum - axis.m_dMinimum;
                double newRange = bForward ? 
                    currentRange / f :
                    currentRange * f;

                double cp = axis.GetChartValueFromCoord(p, width);

                // On a reversed axis the two offsets are applied in mirrored directions around cp.
                if (axis.m_bReversed)
                {
                    newMin = cp + newRange * (1 - rf);
                    newMax = cp - newRange * rf;
                }
                else
                {
                    newMin = cp - newRange * (1 - rf);
                    newMax = cp + newRange * rf;
                }

                //temporarily suspend the RangeChanged event
                lock (m_chart.m_threadLock)
                {
                    m_chart.m_iUpdateLocks++;
                }

                axis.SetRange(newMin, newMax);

                //reactivate the range changed event
                lock (m_chart.m_threadLock)
                {
                    m_chart.m_iUpdateLocks--;
                }
            }
            else
            {
                // Non-linear axes zoom in coordinate space: a window of width times 1/f (forward)
                // or f keeps p at the same relative position, and its ends are then converted to
                // values. Example: width 100, p = 25 and f = 2 forward give the window
                // -12.5..37.5.
                double p1 = hw - p;
                double rf = p1 / width;

                double newWidth = bForward ? 1 / f : f;//relative range
                double fw = width * newWidth;//new width in relative coordinates

                double n = p - (1d - rf) * fw;
                double x = n + fw;

                newMin = axis.GetChartValueFromCoord(n, width);
                newMax = axis.GetChartValueFromCoord(x, width);

                //temporarily suspend the RangeChanged event
                lock (m_chart.m_threadLock)
                {
                    m_chart.m_iUpdateLocks++;
                }

                // A reversed axis gets the converted ends swapped.
                if (!axis.m_bReversed)
                {
                    axis.SetRange(newMin, newMax);
                }
                else
                {
                    axis.SetRange(newMax, newMin);
                }

                //reactivate the range changed event
                lock (m_chart.m_threadLock)
                {
                    m_chart.m_iUpdateLocks--;
                }
            }
        }

        #endregion

        #region --- Deserialization ---

        /// <summary>
        /// Handles the deserialization.
        /// </summary>
        protected override void HandleDeserialization()
        {
            // For backward compatibility: previous Chart serialization versions doesn't have serialized point and line series and surface meshes and grids and waterfalls
            // Setup deserialized object.
            if(m_listWaterfallSeries3D == null)
            {
                // Lists absent from an older stream are recreated empty before the base handler
                // and SetSubNodeOwners run. SetSubNodeOwners iterates m_listMeshModels and reads
                // its Count without a null check.
                m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
            }
            if (m_listBarSeries3D == null)
            {
                m_listBarSeries3D = new List<BarSeries3D>();
            }
            if (m_listSurfaceGridSeries3D == null)
            {
                m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
            }
            if (m_listSurfaceMeshSeries3D == null)
            {
                m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
            }
            if (m_listMeshModels == null)
            {
                m_listMeshModels = new List<MeshModel>();
            }
            // The NonSerialized wall lists are always null after deserialization and are recreated
            // empty here.
            if (m_listWalls == null)
            {
                m_listWalls = new List<WallBase>();
            }
            if (m_listWallsToDraw == null)
            {
                m_listWallsToDraw = new List<WallBase>();
            }

            base.HandleDeserialization();
            // Relinks every child to this view once the base view has been restored.
            SetSubNodeOwners(this);
        }
        #endregion

        /// <summary>
        /// Sets parent node (m_graph3D) and dirty camera, fit walls and set delegates for fonts (changed event)
        /// </summary>
        /// <param name="ownerNode">Reference to owner node</param>
        /// <returns></returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Links every child to this view. It returns true if any child reports a change or if
            // the mesh model or rectangle count differs from its cached value. The six axes are
            // called without null checks; walls and the legend box are skipped when null.
            bool bRes = base.SetSubNodeOwners(ownerNode);

            bRes |= m_XAxisPrimary3D.SetSubNodeOwners(this);
            bRes |= m_XAxisSecondary3D.SetSubNodeOwners(this);
            bRes |= m_YAxisPrimary3D.SetSubNodeOwners(this);
            bRes |= m_YAxisSecondary3D.SetSubNodeOwners(this);
            bRes |= m_ZAxisPrimary3D.SetSubNodeOwners(this);
            bRes |= m_ZAxisSecondary3D.SetSubNodeOwners(this);
            if (m_wallBottom != null)
            {
                bRes |= m_wallBottom.SetSubNodeOwners(this);
            }
            if (m_wallTop != null)
            {
                bRes |= m_wallTop.SetSubNodeOwners(this);
            }
            if (m_wallLeft != null)
            {
                bRes |= m_wallLeft.SetSubNodeOwners(this);
            }
            if (m_wallRight != null)
            {
                bRes |= m_wallRight.SetSubNodeOwners(this);
            }
            if (m_wallFront != null)
            {
                bRes |= m_wallFront.SetSubNodeOwners(this);
            }
            if (m_wallBack != null)
            {
                bRes |= m_wallBack.SetSubNodeOwners(this);
            }

            // Get all 3D series.
            List<SeriesBase3D> listSeries;
            listSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in listSeries)
            {
                bRes |= series.SetSubNodeOwners(this);
            }
            // This count cache is shared with RefreshSeriesCount, which sees no change for mesh
            // models once this method has stored the new count.
            if (m_iPrevMeshModelCount != m_listMeshModels.Count)
            {
                bRes = true;
                m_iPrevMeshModelCount = m_listMeshModels.Count;
            }

            foreach (MeshModel mesh in m_listMeshModels)
            {
                bRes |= mesh.SetSubNodeOwners(this);
            }

            if (m_iPrevRectangleCount != m_listRectangles.Count)
            {
                bRes = true;
                m_iPrevRectangleCount = m_listRectangles.Count;
            }
            foreach (Rectangle3D item in m_listRectangles)
            {
                bRes |= item.SetSubNodeOwners(this);
            }

            foreach (Annotation3D item in m_listAnnotations)
            {
                bRes |= item.SetSubNodeOwners(this);
            }

            foreach (Polygon3D Poly in m_listPolygons)
            {
                bRes |= Poly.SetSubNodeOwners(this);
            }

            if (m_legendBox3D != null)
            {
                bRes |= m_legendBox3D.SetSubNodeOwners(this);
            }

            // A changed series count frees shadow quads (legend visible) and calls DirtyCamera,
            // then caches the new count. It does not affect the returned value.
            int tempCount = listSeries.Count;
            if (tempCount != m_listPreviousSeriesCount)
            {
                if (m_legendBox3D != null)
                {
                    if (m_legendBox3D.m_bVisible)
                    {
                        RefreshChart();
                    }
                }
                DirtyCamera();
                m_listPreviousSeriesCount = tempCount;
            }
            return bRes;
        }

        internal bool RefreshSeriesCount()
        {
            // Compares nine cached counts with the current list sizes: bar, point-line, surface
            // grid, surface mesh, waterfall, annotation, mesh model, rectangle and light. It
            // updates every cache that differs and returns true if at least one did. All lists are
            // checked, so every cache is current afterwards. Polygons are not tracked.
            bool bRes = false;
            if (m_iPrevBarCount != m_listBarSeries3D.Count)
            {
                bRes = true;
                m_iPrevBarCount = m_listBarSeries3D.Count;
            }

            if (m_iPrevPointLineCount != m_listPointLineSeries3D.Count)
            {
                bRes = true;
                m_iPrevPointLineCount = m_listPointLineSeries3D.Count;
            }

            if (m_iPrevSurfaceGridCount != m_listSurfaceGridSeries3D.Count)
            {
                bRes = true;
                m_iPrevSurfaceGridCount = m_listSurfaceGridSeries3D.Count;
            }

            if (m_iPrevSurfaceMeshCount != m_listSurfaceMeshSeries3D.Count)
            {
                bRes = true;
                m_iPrevSurfaceMeshCount = m_listSurfaceMeshSeries3D.Count;
            }
            if (m_iPrevWaterfallCount != m_listWaterfallSeries3D.Count)
            {
                bRes = true;
                m_iPrevWaterfallCount = m_listWaterfallSeries3D.Count;
            }
            if (m_iPrevAnnotationCount != m_listAnnotations.Count)
            {
                bRes = true;
                m_iPrevAnnotationCount = m_listAnnotations.Count;
            }
            if (m_iPrevMeshModelCount != m_listMeshModels.Count)
            {
                bRes = true;
                m_iPrevMeshModelCount = m_listMeshModels.Count;
            }
            if (m_iPrevRectangleCount != m_listRectangles.Count)
            {
                bRes = true;
                m_iPrevRectangleCount = m_listRectangles.Count;
            }

            // m_listLights is not declared in this class; like the other lists, it is read here
            // without a null check.
            if (m_iPrevLightCount != m_listLights.Count)
            {
                bRes = true;
                m_iPrevLightCount = m_listLights.Count;
            }

            return bRes;
        }

        internal override void InitAxesPanning(int x, int y, MouseButtonAction3D action)
        {
            base.InitAxesPanning(x, y, action);

            // The switch reads the mode just set by the base call. Camera Pan also snapshots the X
            // and Z ranges, although Pan moves the camera target instead of axis ranges.
            switch (m_bPanning)
            {
                case MouseButtonAction3D.Pan:
                case MouseButtonAction3D.PanPrimaryXZ:
                    m_rangePanningStartAMin = m_XAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_XAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                    break;
                case MouseButtonAction3D.PanPrimaryXY:
                    m_rangePanningStartAMin = m_XAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_XAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_YAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_YAxisPrimary3D.m_dMaximum;
                    break;
                case MouseButtonAction3D.PanPrimaryYZ:
                    m_rangePanningStartAMin = m_YAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_YAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                    break;
            }
        }

        /// <summary>
        /// Camera Pan moves the target by difference from its start position. The primary-plane
        /// modes set absolute ranges from the start ranges stored by InitAxesPanning. PanPrimaryXZ
        /// converts the pointer position to axis values; PanPrimaryXY and PanPrimaryYZ add the
        /// difference components directly to the value ranges.
        /// </summary>
        internal override void Pan(Vector3 difference, int x, int y)
        {
            double valA, valB;
            double delta;
            switch (m_bPanning)
            {
                case MouseButtonAction3D.Pan:
                    Vector3 result = m_vPanStartCamTarget + difference;
                    m_camera.m_target.m_fX = result.X;
                    m_camera.m_target.m_fY = result.Y;
                    m_camera.m_target.Z = result.Z;
                    break;
                case MouseButtonAction3D.PanPrimaryXZ:
                    m_XAxisPrimary3D.GetAxisValuesFromChartCoord(x, y, m_rangePanningStartAMin, m_rangePanningStartAMax, out valA, out valB);
                    // valA minus valB is the value shift for this pointer position, and both
                    // limits move by it, so the range width stays the same.
                    delta = valA - valB;
                    m_XAxisPrimary3D.SetRange(m_rangePanningStartAMin + delta, m_rangePanningStartAMax + delta);
                    m_ZAxisPrimary3D.GetAxisValuesFromChartCoord(x, y, m_rangePanningStartBMin, m_rangePanningStartBMax, out valA, out valB);
                    delta = valA - valB;
                    m_ZAxisPrimary3D.SetRange(m_rangePanningStartBMin + delta, m_rangePanningStartBMax + delta);
                    break;
                case MouseButtonAction3D.PanPrimaryXY:
                    // Example: a start range of 0..10 and difference.X = 2 give an X range of
                    // 2..12; Y moves by difference.Y in the same way.
                    m_XAxisPrimary3D.SetRange(m_rangePanningStartAMin + difference.X, m_rangePanningStartAMax + difference.X);
                    m_YAxisPrimary3D.SetRange(m_rangePanningStartBMin + difference.Y, m_rangePanningStartBMax + difference.Y);
                    break;
                case MouseButtonAction3D.PanPrimaryYZ:
                    m_YAxisPrimary3D.SetRange(m_rangePanningStartAMin + difference.Y, m_rangePanningStartAMax + difference.Y);
                    m_ZAxisPrimary3D.SetRange(m_rangePanningStartBMin + difference.Z, m_rangePanningStartBMax + difference.Z);
                    break;
            }
        }

        /// <summary>
        /// Returns the name of this view
        /// </summary>
        public override string ToString()
        {
            // Returns a fixed name produced by A.TI.B.
            return A.TI.B(42295);
        }

        #region --- Properties: Axes 3D ---

        /// <summary>
        /// Gets or sets the XAxisPrimary3D
        /// </summary>
        /// <value>The x axis primary3 D.</value>
        [Category("Axes 3D")]
        [Description("X Axis for 3D, primary")]
        public virtual AxisX3D XAxisPrimary3D
        {
            get
            {
                return m_XAxisPrimary3D;
            }
            set
            {
                // Replaces the axis, building a default one for null, then notifies with this view
                // as both relayer and source. None of the type-specific branches of
                // ChildPropertyChanged match that, so only the legend count check and the base
                // handler react. The other axis setters work the same way.
                SetXAxisPrimary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the XAxisSecondary3D.
        /// </summary>
        /// <value>The x axis secondary3 D.</value>
        [Category("Axes 3D")]
        [Description("X Axis for 3D, secondary")]
        public virtual AxisX3D XAxisSecondary3D
        {
            get
            {
                return m_XAxisSecondary3D;
            }
            set
            {
                SetXAxisSecondary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the YAxisPrimary3D.
        /// </summary>
        /// <value>The y axis primary3 D.</value>
        [Category("Axes 3D")]
        [Description("Y Axis for 3D, primary")]
        public virtual AxisY3D YAxisPrimary3D
        {
            get
            {
                return m_YAxisPrimary3D;
            }
            set
            {
                SetYAxisPrimary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the YAxisSecondary3D.
        /// </summary>
        /// <value>The y axis secondary3 D.</value>
        [Category("Axes 3D")]
        [Description("Y Axis for 3D, secondary")]
        public virtual AxisY3D YAxisSecondary3D
        {
            get
            {
                return m_YAxisSecondary3D;
            }
            set
            {
                SetYAxisSecondary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the ZAxisPrimary3D.
        /// </summary>
        /// <value>The z axis primary3 D.</value>
        [Category("Axes 3D")]
        [Description("Z Axis for 3D, primary")]
        public virtual AxisZ3D ZAxisPrimary3D
        {
            get
            {
                return m_ZAxisPrimary3D;
            }
            set
            {
                SetZAxisPrimary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the ZAxisSecondary3D.
        /// </summary>
        /// <value>The z axis secondary3 D.</value>
        [Category("Axes 3D")]
        [Description("Z Axis for 3D, secondary")]
        public virtual AxisZ3D ZAxisSecondary3D
        {
            get
            {
                return m_ZAxisSecondary3D;
            }
            set
            {
                SetZAxisSecondary3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }
        #endregion

        #region --- New properties added for LightningChart Ultimate V5.0 ---

        [Category("Walls")]
        [Description("Left wall on 3D view")]
        public WallYZ WallOnLeft
        {
            get
            {
                return m_wallLeft;
            }
            set
            {
                // Assigning a wall relabels it as the left wall and sets its normal. Null removes
                // the left face from GetWalls, hit testing, dirtying and owner linking; the other
                // wall properties behave the same for their faces.
                SetWallYZLeft(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Category("Walls")]
        [Description("Right wall on 3D view")]
        public WallYZ WallOnRight
        {
            get
            {
                return m_wallRight;
            }
            set
            {
                SetWallYZRight(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Category("Walls")]
        [Description("Back wall on 3D view")]
        public WallXY WallOnBack
        {
            get
            {
                return m_wallBack;
            }
            set
            {
                SetWallXYBack(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Category("Walls")]
        [Description("Front wall on 3D view")]
        public WallXY WallOnFront
        {
            get
            {
                return m_wallFront;
            }
            set
            {
                SetWallXYFront(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Category("Walls")]
        [Description("Top wall (ceiling) on 3D view")]
        public WallXZ WallOnTop
        {
            get
            {
                return m_wallTop;
            }
            set
            {
                SetWallXZTop(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Category("Walls")]
        [Description("Bottom wall (floor) on 3D view")]
        public WallXZ WallOnBottom
        {
            get
            {
                return m_wallBottom;
            }
            set
            {
                SetWallXZBottom(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Use per-pixel lighting mode (Phong shading).
        /// </summary>
        [DefaultValue(false)]
        [Description("Use per-pixel lighting mode (Phong shading).")]
        public bool UsePerPixelLighting
        {
            get
            {
                return m_bUsePerPixelLighting;
            }
            set
            {
                // Only stored and announced; no series or wall data is dirtied by this setter.
                m_bUsePerPixelLighting = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Use flat shading (per pixel lighting overrides this).
        /// <para/>Default: false
        /// </summary>
        [DefaultValue(false)]
        [Description("Use per-pixel lighting mode.")]
        public bool UseFlatShading
        {
            get
            {
                return m_bUseFlatShading;
            }
            set
            {
                // Only stored and announced, like UsePerPixelLighting; nothing in this class
                // compares the two flags.
                m_bUseFlatShading = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Clip series / mesh model contents on axis range limits.
        /// <para/>Default: false
        /// </summary>
        [DefaultValue(false)]
        [Description("Clip series and Meshmodel inside space limited axis ranges.")]
        public bool ClipContents
        {
            get
            {
                return m_bClipDrawingOnAxesRange;
            }
            set
            {
                // Only point-line series are dirtied here; the other kinds get just the view-level
                // notification.
                m_bClipDrawingOnAxesRange = value;
                Dirty_PointLineSeries3D();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the SurfaceMeshSeries3D list.
        /// </summary>
        /// <value>The surface mesh series3 D.</value>
        [Category("ChartSeries3D")]
        [Description("Surface mesh series list")]
        public List<SurfaceMeshSeries3D> SurfaceMeshSeries3D
        {
            get
            {
                return m_listSurfaceMeshSeries3D;
            }
            set
            {
                // Replacing the list makes this view the owner of every item. Null is swapped for
                // an empty list, because many loops here iterate the list unchecked. The other
                // list setters follow the same rule.
                m_listSurfaceMeshSeries3D = value;
                if (m_listSurfaceMeshSeries3D != null)
                {
                    foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the SurfaceGridSeries3D list.
        /// </summary>
        /// <value>The surface grid series3 D.</value>
        [Category("ChartSeries3D")]
        [Description("Surface grid series list")]
        public List<SurfaceGridSeries3D> SurfaceGridSeries3D
        {
            get
            {
                return m_listSurfaceGridSeries3D;
            }
            set
            {
                m_listSurfaceGridSeries3D = value;
                if (m_listSurfaceGridSeries3D != null)
                {
                    foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }

        }

        /// <summary>
        /// Gets or sets the WaterfallSeries3D list.
        /// </summary>
        /// <value>The waterfall series3 D.</value>
        [Description("Waterfall series list")]
        [Category("ChartSeries3D")]
        public List<WaterfallSeries3D> WaterfallSeries3D
        {
            get
            {
                return m_listWaterfallSeries3D;
            }
            set
            {
                m_listWaterfallSeries3D = value;
                if (m_listWaterfallSeries3D != null)
                {
                    foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the point line series series3 D.
        /// </summary>
        /// <value>The point line series series3 D.</value>
        [Description("Point line series list")]
        [Category("ChartSeries3D")]
        public List<PointLineSeries3D> PointLineSeries3D
        {
            get
            {
                return m_listPointLineSeries3D;
            }
            set
            {
                m_listPointLineSeries3D = value;
                if (m_listPointLineSeries3D != null)
                {
                    foreach (PointLineSeries3D item in m_listPointLineSeries3D)
                    {
                        item.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listPointLineSeries3D = new List<PointLineSeries3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the BarSeries3D list.
        /// </summary>
        /// <value>The bar series3 D.</value>
        [Description("Bar series list")]
        [Category("ChartSeries3D")]
        public List<BarSeries3D> BarSeries3D
        {
            get
            {
                return m_listBarSeries3D;
            }
            set
            {
                m_listBarSeries3D = value;
                if (m_listBarSeries3D != null)
                {
                    foreach (BarSeries3D item in m_listBarSeries3D)
                    {
                        item.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listBarSeries3D = new List<BarSeries3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the MeshModel list.
        /// </summary>
        /// <value>The mesh models.</value>
        [Category("ChartSeries3D")]
        [Description("Mesh model list")]
        public List<MeshModel> MeshModels
        {
            get
            {
                return m_listMeshModels;
            }
            set
            {
                m_listMeshModels = value;
                if (m_listMeshModels != null)
                {
                    foreach (MeshModel item in m_listMeshModels)
                    {
                        item.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listMeshModels = new List<MeshModel>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the Rectangle3D list.
        /// </summary>
        /// <value>The rectangles.</value>
        [Category("ChartSeries3D")]
        [Description("Rectangle3D list")]
        public List<Rectangle3D> Rectangles
        {
            get
            {
                return m_listRectangles;
            }
            set
            {
                m_listRectangles = value;
                if (m_listRectangles != null)
                {
                    foreach (Rectangle3D rectangle in m_listRectangles)
                    {
                        rectangle.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listRectangles = new List<Rectangle3D>();
                }
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets annotation items.
        /// </summary>
        [Description("List of annotations.")]
        public List<Annotation3D> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            set
            {
                m_listAnnotations = value;
                if (m_listAnnotations != null)
                {
                    foreach (Annotation3D annotation in m_listAnnotations)
                    {
                        annotation.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listAnnotations = new List<Annotation3D>();
                }
                // Notifies with 0 as source instead of this view. With this view as relayer, no
                // type-specific branch matches either way, so only the legend count check and the
                // base handler run.
                ChildPropertyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Gets or Sets the Polygon3D list.
        /// </summary>
        [Description("List of polygons.")]
        public List<Polygon3D> Polygons
        {
            get
            {
                return m_listPolygons;
            }
            set
            {
                m_listPolygons = value;
                if (m_listPolygons != null)
                {
                    foreach (Polygon3D item in m_listPolygons)
                    {
                        item.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listPolygons = new List<Polygon3D>();
                }
                ChildPropertyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the bar view options.
        /// </summary>
        /// <value>The bar view options.</value>
        [Description("Bar view options")]
        [Category("ChartSeries3D")]
        public BarViewOptions3D BarViewOptions
        {
            get
            {
                return m_barViewOptions;
            }
            set
            {
                // DirtyCamera dirties all series and annotation draw data before the view-level
                // notification.
                SetBarViewOptions3D(value);
                DirtyCamera();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the LegendBox3D object.
        /// </summary>
        [Description("Legend box")]
        [Category("LegendBox3D")]
        public LegendBox3D LegendBox
        {
            get
            {
                return m_legendBox3D;
            }
            set
            {
                // A null legend box is accepted and kept as null; every legend access in this
                // class checks for that.
                SetLegendBox3D(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion
    }// End Of View3D

}// End Of Namespace
