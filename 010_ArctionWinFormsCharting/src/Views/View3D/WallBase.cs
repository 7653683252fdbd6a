/*
 * Builds and maintains one wall of a 3D chart: a thick slab placed just outside the view's
 * dimension box on one of six sides. The slab is drawn as a solid box whose inner face carries
 * alternating grid strips, with major and minor grid line draw data taken from the wall's two
 * axes. UpdateGraphicsData drives the rebuild: it sizes and centres the slab from the view's
 * dimensions and neighbouring walls, asks the virtual CreateDataArray for grid line vertices,
 * hands them to MakeWallDrawData for the face geometry, and turns them into line draw data through
 * O.m_rd. m_bGraphicsDataDirty is the shared flag: setters, material changes, validation, memory
 * release and deserialization raise it, and only a rebuild that reaches its end clears it.
 * IsWallBehindCamera lets a wall hide itself and decides which neighbours the floor, ceiling,
 * front and back slabs stretch over. Mouse hit tests use the bounding box left by the last rebuild
 * and a camera ray stored before the test.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;

using SharpDX;

using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Views.View3D
{
    using global::Arction.Licensing;
    using global::Arction.RenderingDefinitions;
    using global::Arction.RenderingEngine;
    using global::Arction.RenderingEngine11;
    using global::Arction.RenderingEngine9;

    [Serializable]
    [Description("Wall base class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class WallBase : MouseItemBase
    {
        #region private fields

        /// <summary>
        /// Renderer draw data for the slab and its four grid line sets, kept as object and cast to
        /// Arction.RenderingEngine.DrawData when disposed; none of them is serialized, so
        /// UpdateGraphicsData builds them again after a load.
        /// </summary>
        [NonSerialized]
        internal object m_wallDrawData = null;
        [NonSerialized]
        internal object m_majorGridXDrawData = null;
        [NonSerialized]
        internal object m_minorGridXDrawData = null;
        [NonSerialized]
        internal object m_majorGridYDrawData = null;
        [NonSerialized]
        internal object m_minorGridYDrawData = null;
        /// <summary>
        /// World-space box of the slab, set by MakeWallDrawData and reset to the default empty box
        /// at the start of every rebuild; IsMouseOver treats a zero-size box as never hit.
        /// </summary>
        [NonSerialized]
        internal BoundingBox m_boundingBox;
        /// <summary>
        /// Which of the six sides the wall is on; unlike the direction vector it is serialized, so
        /// OnDeserialized can derive m_vWallDirection from it.
        /// </summary>
        internal WallType m_wallType;
        /// <summary>
        /// Slab centre in world coordinates, recomputed by UpdateGraphicsData; HSD reads it
        /// together with m_pnBoxSize, so both describe the last completed sizing.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_vWallCenter = new Vector3();
        // size of wall in points
        internal PointDouble3D m_pnBoxSize;
        /// <summary>
        /// Amount handed to v3d.PerturbateVertices for major grid lines; minor lines get the
        /// smaller constant below, so the two line sets are offset by different amounts.
        /// </summary>
        protected const float m_cfMajorGridShiftTowardsCamera = 0.5f;
        protected const float m_cfMinorGridShiftTowardsCamera = 0.25f;
        /// <summary>
        /// Starts at float.MaxValue; the parameterless constructor and OnDeserialized set it again
        /// because deserialization does not run field initializers.
        /// </summary>
        [NonSerialized]
        internal float m_fCameraDistance = float.MaxValue;
        /// <summary>
        /// Raised by setters, material changes, Validate, DereferenceMemory and deserialization;
        /// cleared only when UpdateGraphicsData reaches its last step, so an early return or a
        /// caught exception leaves it set.
        /// </summary>
        [NonSerialized]
        internal bool m_bGraphicsDataDirty = true;
        /// <summary>
        /// Shifts the index parity DecodeWallColor tests along the first dimension (the next field
        /// does the same for the second), so that dimension's strip colours move by one interval.
        /// </summary>
        [NonSerialized]
        internal bool m_bOffsetStripsX = false;
        [NonSerialized]
        internal bool m_bOffsetStripsY = false;
        /// <summary>
        /// Unit vector pointing out of the chart box through this wall, +Y until
        /// UpdateTypeDependentFields or OnDeserialized replaces it from m_wallType;
        /// IsWallBehindCamera takes its dot product with the camera vector.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_vWallDirection = new Vector3(0.0f, 1.0f, 0.0f);

        /// <summary>The wall's direction (unit vector towards its side of the box) under the view's name.</summary>
        internal ref Vector3 XBB
        {
            // Returns a reference, so a caller can read or overwrite the stored vector in place
            // without a copy.
            get { return ref m_vWallDirection; }
        }

        /// <summary>The eight corners of the wall's box (its centre and size in world coordinates) are added to the list, for the view's camera fit.</summary>
        internal void HSD(ref List<Vector3> corners)
        {
            // Half extents: m_pnBoxSize is a double point narrowed to float here, and it holds the
            // size from the last UpdateGraphicsData, extensions over neighbouring walls included.
            float halfX = (float)m_pnBoxSize.X / 2f;
            float halfY = (float)m_pnBoxSize.Y / 2f;
            float halfZ = (float)m_pnBoxSize.Z / 2f;
            // Bit 0 of i picks the X side, bit 1 the Y side and bit 2 the Z side; for example i =
            // 5 (binary 101) gives centre + (halfX, -halfY, halfZ). Each call appends all eight,
            // so the list grows by eight per wall.
            for (int i = 0; i < 8; i++)
            {
                corners.Add(new Vector3(m_vWallCenter.X + ((i & 1) == 0 ? -halfX : halfX), m_vWallCenter.Y + ((i & 2) == 0 ? -halfY : halfY), m_vWallCenter.Z + ((i & 4) == 0 ? -halfZ : halfZ)));
            }
        }

        /// <summary>The axes along the wall's two dimensions, under the 3D axes' names.</summary>
        internal Axis3DBase JWD()
        {
            return GetAxisXReferenceByWall();
        }

        /// <summary>
        /// Returns the axis along the wall's second dimension, the same one GetAxisYReferenceByWall
        /// gives.
        /// </summary>
        internal Axis3DBase KWD()
        {
            return GetAxisYReferenceByWall();
        }

        /// <summary>
        /// When false, IsWallBehindCamera always reports false, so the wall is never treated as
        /// hidden and, while it is visible, neighbouring floor, ceiling, front and back slabs
        /// always extend over it.
        /// </summary>
        internal bool m_bAutoHide = true;
        /// <summary>
        /// Slab thickness in world units, default 2; the Thickness setter keeps it at 1 or more.
        /// UpdateGraphicsData uses it as the slab's depth across the wall and as the extension
        /// neighbours add while this wall is shown.
        /// </summary>
        internal float m_fThickness = 2;
        /// <summary>
        /// Owned by the wall: Dispose releases it, and SetMaterial replaces a null with a fresh
        /// default. Its diffuse colour paints the solid faces and the unstriped cells of the inner
        /// face.
        /// </summary>
        internal Material3D m_material;
        /// <summary>The grid geometry must be built again (written for this build from its uses).</summary>
        [NonSerialized]
        internal bool IsPendingGridGeometryUpdate = true;

        /// <summary>The grid geometry must be built again, under the name the YZ wall uses.</summary>
        internal bool m_bDirty
        {
            get { return IsPendingGridGeometryUpdate; }
            set { IsPendingGridGeometryUpdate = value; }
        }

        /// <summary>Whether the wall draws the grid strips of the dimension (written for this build from its uses).</summary>
        [NonSerialized]
        internal bool m_gridStripsDim1;
        [NonSerialized]
        internal bool m_gridStripsDim2;

        /// <summary>
        /// Alias of m_gridStripsDim1; reads and writes go to the same field, so a change through
        /// either name is seen through the other.
        /// </summary>
        internal bool m_gridStripBufferDim1
        {
            get { return m_gridStripsDim1; }
            set { m_gridStripsDim1 = value; }
        }

        /// <summary>
        /// Alias of m_gridStripsDim2, with the same field behind both names.
        /// </summary>
        internal bool m_gridStripBufferDim2
        {
            get { return m_gridStripsDim2; }
            set { m_gridStripsDim2 = value; }
        }

        /// <summary>
        /// The wall's grid lines from its axes' ticks: the tick indices and the line end points of the major and
        /// minor vertical and horizontal lines (written for this build from the overrides; the base wall has none).
        /// </summary>
        internal virtual void CalculateGridGeometry(out int[] verticesMajorTickIndices, out int[] verticesMinorTickIndices, out Vector3[] verticesMajorVerticals, out Vector3[] verticesMajorHorizontals, out Vector3[] verticesMinorVerticals, out Vector3[] verticesMinorHorizontals)
        {
            // WallXY and WallXZ override this and WallYZ its CalculateWallGrids, the only caller, so no wall reaches the base.
            verticesMajorTickIndices = null;
            verticesMinorTickIndices = null;
            verticesMajorVerticals = null;
            verticesMajorHorizontals = null;
            verticesMinorVerticals = null;
            verticesMinorHorizontals = null;
        }

        /// <summary>The wall's major (grid 1) and minor (grid 2) grid lines, vertical and horizontal.</summary>
        internal virtual void CalculateWallGrids(out Vector3[] lineVerticalBufferGrid1, out Vector3[] lineVerticalBufferGrid2, out Vector3[] lineHorizontalBufferGrid1, out Vector3[] lineHorizontalBufferGrid2)
        {
            int[] majorIndices;
            int[] minorIndices;
            // The tick index arrays are computed but dropped here. Major verticals and horizontals
            // become grid 1 and minor ones grid 2, so the out parameters are passed in a different
            // order than this method declares them.
            CalculateGridGeometry(out majorIndices, out minorIndices, out lineVerticalBufferGrid1, out lineHorizontalBufferGrid1, out lineVerticalBufferGrid2, out lineHorizontalBufferGrid2);
        }

        /// <summary>
        /// Whether the wall draws grid strips between the ticks of the axis along the dimension: the strips setting
        /// takes both dimensions or the one of this axis, and the axis has at least two ticks.
        /// </summary>
        internal bool CreateGridStrips(Axis3DBase axis, int tickCount, WallGridStrip dimension)
        {
            // A missing axis or fewer than two ticks gives no strips, since a strip needs a line
            // on each side.
            if (axis == null || tickCount < 2)
            {
                return false;
            }
            // Maps the dimension to the setting that enables it alone: with m_wallGridStrips =
            // YAxis and dimension Dim1, own is XAxis, so the result is false; with True both
            // dimensions return true.
            WallGridStrips own = dimension == WallGridStrip.Dim1 ? WallGridStrips.XAxis : WallGridStrips.YAxis;
            return m_wallGridStrips == WallGridStrips.True || m_wallGridStrips == own;
        }

        /// <summary>
        /// Which dimensions get alternating strips: True for both, XAxis or YAxis for one;
        /// MakeWallDrawData and RetainGridStrips test the same values.
        /// </summary>
        internal WallGridStrips m_wallGridStrips = WallGridStrips.True;
        /// <summary>
        /// Strip colours for the first and second dimension; the area builders blend the two half
        /// and half for cells where strips of both dimensions cross.
        /// </summary>
        internal global::System.Drawing.Color m_colorWallGridDim1 = DefaultColors.WallGridStrip1;
        internal global::System.Drawing.Color m_colorWallGridDim2 = DefaultColors.WallGridStrip2;
        /// <summary>
        /// Ray of the mouse event being handled, written by PerformMouseOver and read by the
        /// parameterless IsMouseOver override.
        /// </summary>
        [NonSerialized]
        private SharpDX.Ray m_cameraRay;

        #endregion


        #region public fields





        #endregion public fields

        #region constructors & destructors

        /// <summary>
        /// Sets only the owner and wall type; the material and direction come from Construct, which
        /// this constructor does not call.
        /// </summary>
        public WallBase(IChartNode owner, WallType type)
            : base(owner)
        {
            this.m_wallType = type;
        }
        public WallBase()
        {
            // have to set max value at this point because serialization does not init fields & ctors but simiply copies memory. 
            m_fCameraDistance = float.MaxValue;
        }
        /// <summary>
        /// Gives the wall its default material, turns mouse interaction off and sets the direction
        /// vector from the type. The rebuild and the strip colour code read m_material, so this has
        /// to run before the first UpdateGraphicsData.
        /// </summary>
        protected virtual void Construct()
        {
            CreateMaterialsToDefaults();
            m_bMouseInteraction = false;
            UpdateTypeDependentFields();
        }

        /// <summary>
        /// Does nothing while M is null, leaving the current direction; otherwise the direction
        /// comes from m_wallType through GetWallDirectionVector.
        /// </summary>
        private void UpdateTypeDependentFields()
        {
            if (this.M != null)
            {
                Arction.WinForms.Charting.Views.View3D.View3D v3d = (Arction.WinForms.Charting.Views.View3D.View3D)this.M;
                float fdimx = v3d.m_dimensions.m_fX;
                float fdimy = v3d.m_dimensions.m_fY;
                float fdimz = v3d.m_dimensions.m_fZ;
                this.m_vWallDirection = GetWallDirectionVector(m_wallType);

            }
        }

        /// <summary>
        /// Creates a new material owned by this wall and gives it the default wall diffuse colour.
        /// </summary>
        private void CreateMaterialsToDefaults()
        {
            this.m_material = new Material3D(this);
            this.m_material.SetDiffuseColor(DefaultColors.Walls);
        }

        /// <summary>
        /// The material is disposed only on an explicit dispose, but the reference is cleared in
        /// both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true && this.m_material != null)
            {
                this.m_material.Dispose();
            }
            this.m_material = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// A null material is not kept: the default material is created instead, so m_material is
        /// non-null afterwards. A supplied material is validated against this wall.
        /// </summary>
        private void SetMaterial(Material3D material)
        {
            this.m_material = material;
            if (m_material != null)
            {
                m_material.Validate(this);
            }
            else
            {
                CreateMaterialsToDefaults();
            }
        }

        public WallType GetWallType()
        {
            return m_wallType;
        }


        /// <summary>
        /// Releases all five draw data objects and nulls the fields so no later call disposes them
        /// twice; raising the dirty flag makes the next UpdateGraphicsData rebuild them.
        /// </summary>
        internal void DereferenceMemory()
        {
            (m_majorGridXDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
            (m_majorGridYDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
            (m_minorGridXDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
            (m_minorGridYDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
            (m_wallDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();

            m_majorGridXDrawData = null;
            m_majorGridYDrawData = null;
            m_minorGridXDrawData = null;
            m_minorGridYDrawData = null;
            m_wallDrawData = null;
            this.m_bGraphicsDataDirty = true;
        }

        /// <summary>
        /// Rebuilds the wall's geometry and grid draw data from scratch. Old draw data is always
        /// disposed first, so an invisible wall, or one without O, ends up drawing nothing and
        /// keeps its dirty flag. Any exception is caught, which leaves the flag set so the next
        /// pass tries again.
        /// </summary>
        internal void UpdateGraphicsData()
        {
                try
                {
                    // The box is reset before the early returns, so a hidden wall has an empty box
                    // and IsMouseOver never reports a hit on it.
                    this.m_boundingBox = new BoundingBox();
                    (m_majorGridXDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
                    (m_majorGridYDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
                    (m_minorGridXDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
                    (m_minorGridYDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();
                    (m_wallDrawData as Arction.RenderingEngine.DrawData).DisposeIfNotNull();


                    m_majorGridXDrawData = null;
                    m_majorGridYDrawData = null;
                    m_minorGridXDrawData = null;
                    m_minorGridYDrawData = null;
                    m_wallDrawData = null;
                    if (m_bVisible == false)
                    {
                        return;
                    }

                    if (this.O == null)
                        return;

                    // The View3D cast from M supplies the dimension box; the slabs are placed
                    // outside it.
                    Arction.WinForms.Charting.Views.View3D.View3D v3d = (Arction.WinForms.Charting.Views.View3D.View3D)this.M;

                    float fdimx = v3d.m_dimensions.m_fX;
                    float fdimy = v3d.m_dimensions.m_fY;
                    float fdimz = v3d.m_dimensions.m_fZ;

                    // Each case puts the slab just outside the dimension box on its side, with the
                    // thickness along the wall's normal. Example: X = 100, Y = 80, Z = 60 and
                    // thickness 2 give a Front slab of 100 × 80 × 2 centred at Z = -30 - 1 = -31.
                    float fWidth = 1.0f, fHeight = 1.0f, fDepth = 1.0f;
                    if (m_bVisible)
                    {

                        switch (m_wallType)
                        {
                            case WallType.Front:
                                {
                                    fWidth = fdimx;
                                    fHeight = fdimy;
                                    fDepth = m_fThickness;
                                    this.m_vWallCenter = new Vector3(0.0f, 0.0f, -fdimz / 2 - fDepth / 2);
                                }
                                break;
                            case WallType.Back:
                                {
                                    fWidth = fdimx;
                                    fHeight = fdimy;
                                    fDepth = m_fThickness;
                                    this.m_vWallCenter = new Vector3(0.0f, 0.0f, fdimz / 2 + fDepth / 2);
                                }
                                break;
                            case WallType.Left:
                                {
                                    fWidth = m_fThickness;
                                    fHeight = fdimy;
                                    fDepth = fdimz;
                                    this.m_vWallCenter = new Vector3(-fdimx / 2 - fWidth / 2, 0.0f, 0.0f);
                                }
                                break;
                            case WallType.Right:
                                {
                                    fWidth = m_fThickness;
                                    fHeight = fdimy;
                                    fDepth = fdimz;
                                    this.m_vWallCenter = new Vector3(fdimx / 2 + fWidth / 2, 0.0f, 0.0f);
                                }
                                break;
                            case WallType.Top:
                                {
                                    fWidth = fdimx;
                                    fHeight = m_fThickness;
                                    fDepth = fdimz;
                                    this.m_vWallCenter = new Vector3(0.0f, fdimy / 2 + fHeight / 2, 0.0f);
                                }
                                break;
                            case WallType.Bottom:
                                {
                                    fWidth = fdimx;
                                    fHeight = m_fThickness;
                                    fDepth = fdimz;
                                    this.m_vWallCenter = new Vector3(0.0f, -fdimy / 2 - fHeight / 2, 0.0f);
                                }
                                break;
                        }

                        // Floor and ceiling slabs grow in Z and X by the thickness of each
                        // neighbouring wall that is visible and not behind the camera, so their
                        // edges cover the corners. Example: Z from -30 to 30 with a shown front
                        // wall of thickness 2 gives borders -32 and 30, depth 62 and centre Z -1.
                        if (m_wallType == WallType.Bottom || m_wallType == WallType.Top)
                        {
                            float fZMinBorder = -fDepth / 2;
                            float fZMaxBorder = fDepth / 2;
                            float fXMinBorder = -fWidth / 2;
                            float fXMaxBorder = fWidth / 2;


                            if (v3d.m_wallFront != null && v3d.m_wallFront.m_bVisible && !v3d.m_wallFront.IsWallBehindCamera(v3d.m_camera.VW))
                                fZMinBorder = fZMinBorder - v3d.m_wallFront.m_fThickness;
                            if (v3d.m_wallBack != null && v3d.m_wallBack.m_bVisible && !v3d.m_wallBack.IsWallBehindCamera(v3d.m_camera.VW))
                                fZMaxBorder = fZMaxBorder + v3d.m_wallBack.m_fThickness;


                            fDepth = fZMaxBorder - fZMinBorder;
                            this.m_vWallCenter.Z = (fZMaxBorder + fZMinBorder) / 2;

                            if (v3d.m_wallLeft != null && v3d.m_wallLeft.m_bVisible && !v3d.m_wallLeft.IsWallBehindCamera(v3d.m_camera.VW))
                                fXMinBorder = fXMinBorder - v3d.m_wallLeft.m_fThickness;
                            if (v3d.m_wallRight != null && v3d.m_wallRight.m_bVisible && !v3d.m_wallRight.IsWallBehindCamera(v3d.m_camera.VW))
                                fXMaxBorder = fXMaxBorder + v3d.m_wallRight.m_fThickness;


                            fWidth = fXMaxBorder - fXMinBorder;
                            this.m_vWallCenter.X = (fXMaxBorder + fXMinBorder) / 2;

                        }
                        // Front and back slabs grow only in X, over shown left and right walls;
                        // side slabs are not widened, so at each vertical edge the front or back
                        // slab covers the end of the side slab.
                        if (m_wallType == WallType.Front || m_wallType == WallType.Back)
                        {
                            float fXMinBorder = -fWidth / 2;
                            float fXMaxBorder = fWidth / 2;

                            if (v3d.m_wallLeft != null && v3d.m_wallLeft.m_bVisible && !v3d.m_wallLeft.IsWallBehindCamera(v3d.m_camera.VW))
                                fXMinBorder = fXMinBorder - v3d.m_wallLeft.m_fThickness;
                            if (v3d.m_wallRight != null && v3d.m_wallRight.m_bVisible && !v3d.m_wallRight.IsWallBehindCamera(v3d.m_camera.VW))
                                fXMaxBorder = fXMaxBorder + v3d.m_wallRight.m_fThickness;


                            fWidth = fXMaxBorder - fXMinBorder;
                            this.m_vWallCenter.X = (fXMaxBorder + fXMinBorder) / 2;

                        }
                        // Final size after any extension; HSD reads it together with
                        // m_vWallCenter.
                        this.m_pnBoxSize = new PointDouble3D(fWidth, fHeight, fDepth);

                        int[] aCatDimIndexMajX;
                        int[] aCatDimIndexMajY;
                        Vector3[] aVertMajX;
                        Vector3[] aVertMinX;
                        Vector3[] aVertMajY;
                        Vector3[] aVertMinY;

                        // The virtual fills the tick index and line vertex arrays; the base
                        // version returns all nulls, which leaves a plain slab with no grid lines
                        // and an inner face of one cell.
                        this.CreateDataArray(out aCatDimIndexMajX, out aCatDimIndexMajY, out aVertMajX, out aVertMinX, out aVertMajY, out aVertMinY);

                        // The major line vertices also mark the strip boundaries of the inner
                        // face, so they are passed here, before the shift below replaces them.
                        m_wallDrawData = MakeWallDrawData(fWidth, fHeight, fDepth, this.m_vWallCenter, this.m_material.UV.Diffuse, aVertMajX, aVertMajY);


                        // First and second axis of the wall: X and Y for a WallXY, X and Z for a
                        // WallXZ, Y and Z for a WallYZ; a null axis is skipped below.
                        Axis3DBase axis_x = GetAxisXReferenceByWall();
                        Axis3DBase axis_y = GetAxisYReferenceByWall();

                        // Major lines need the axis, its major grid and the vertices all present;
                        // with custom ticks the filtered vertex list and one colour per vertex
                        // replace the grid's single colour.
                        if (axis_x != null && axis_x.m_bVisible)
                        {
                            if (axis_x.m_majorGrid != null && axis_x.m_majorGrid.m_bVisible)
                            {
                                if (aVertMajX != null)
                                {
                                    // The vertices are replaced by the result of
                                    // v3d.PerturbateVertices with the major constant, after
                                    // MakeWallDrawData has already used the unchanged ones.
                                    aVertMajX = v3d.PerturbateVertices(aVertMajX, m_cfMajorGridShiftTowardsCamera);
                                    if (axis_x.m_bCustomTicksEnabled == true)
                                    {

                                        // The filtered vertex list and the colour array follow the
                                        // same tick rules, giving two vertices and two colours for
                                        // each kept tick.
                                        m_majorGridXDrawData = O.m_rd.MakeLineDrawData3D(PopulateArrayByCustomTickStyle(axis_x, aVertMajX, aCatDimIndexMajX), true, 1, 0, axis_x.m_majorGrid.m_enumPattern, axis_x.m_majorGrid.m_iPatternScale, LineAntialias.On, PopulateArrayByCustomTickStyle(axis_x), (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                    }
                                    else
                                    {
                                        m_majorGridXDrawData = O.m_rd.MakeLineDrawData3D(aVertMajX, true, 1, 0, axis_x.m_majorGrid.m_enumPattern, axis_x.m_majorGrid.m_iPatternScale, LineAntialias.On, axis_x.m_majorGrid.m_color, (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                    }
                                }
                            }
                            // Minor lines are built only while the major grid is visible too.
                            if (axis_x.m_minorGrid != null && axis_x.m_minorGrid.m_bVisible && axis_x.m_majorGrid != null && axis_x.m_majorGrid.m_bVisible)
                            {
                                if (aVertMinX != null)
                                {
                                    aVertMinX = v3d.PerturbateVertices(aVertMinX, m_cfMinorGridShiftTowardsCamera);
                                    m_minorGridXDrawData = O.m_rd.MakeLineDrawData3D(aVertMinX, true, 1, 0, axis_x.m_minorGrid.m_enumPattern, axis_x.m_minorGrid.m_iPatternScale, LineAntialias.On, axis_x.m_minorGrid.m_color, (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                }
                            }

                        }

                        // Same sequence for the second axis.
                        if (axis_y != null && axis_y.m_bVisible)
                        {
                            if (axis_y.m_majorGrid != null && axis_y.m_majorGrid.m_bVisible)
                            {
                                if (aVertMajY != null)
                                {
                                    aVertMajY = v3d.PerturbateVertices(aVertMajY, m_cfMajorGridShiftTowardsCamera);

                                    if (axis_y.m_bCustomTicksEnabled == true)
                                    {
                                        m_majorGridYDrawData = O.m_rd.MakeLineDrawData3D(PopulateArrayByCustomTickStyle(axis_y, aVertMajY, aCatDimIndexMajY), true, 1, 0, axis_y.m_majorGrid.m_enumPattern, axis_y.m_majorGrid.m_iPatternScale, LineAntialias.On, PopulateArrayByCustomTickStyle(axis_y), (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                    }
                                    else
                                    {
                                        m_majorGridYDrawData = O.m_rd.MakeLineDrawData3D(aVertMajY, true, 1, 0, axis_y.m_majorGrid.m_enumPattern, axis_y.m_majorGrid.m_iPatternScale, LineAntialias.On, axis_y.m_majorGrid.m_color, (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                    }
                                }
                            }
                            if (axis_y.m_minorGrid != null && axis_y.m_minorGrid.m_bVisible && axis_y.m_majorGrid != null && axis_y.m_majorGrid.m_bVisible)
                            {
                                if (aVertMinY != null)
                                {
                                    aVertMinY = v3d.PerturbateVertices(aVertMinY, m_cfMinorGridShiftTowardsCamera);

                                    m_minorGridYDrawData = O.m_rd.MakeLineDrawData3D(aVertMinY, true, 1, 0, axis_y.m_minorGrid.m_enumPattern, axis_y.m_minorGrid.m_iPatternScale, LineAntialias.On, axis_y.m_minorGrid.m_color, (global::Arction.RenderingDefinitions.LineJointMitering)1);
                                }
                            }

                        }

                    }

                    // Reached only when the wall was visible, O was set and no exception was
                    // thrown.
                    m_bGraphicsDataDirty = false;
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }

        }
        /// <summary>
        /// Appends the eight corners of the box from the last rebuild; if that rebuild returned
        /// early the box is the empty default and all eight corners coincide at the origin.
        /// </summary>
        internal void PopukateBoundingBoxPoints<T>(ref T points) where T : IList<Vector3>
        {
            foreach (Vector3 point in this.m_boundingBox.GetCorners())
            {
                points.Add(point);
            }
        }

        /// <summary>
        /// Keeps the line vertices of custom ticks that are visible, styled Label or Grid, and
        /// inside the axis range. aCatDimIndex maps each vertex pair, in order, to a tick in
        /// m_ticksCustom, and iCat walks aVert two vertices at a time.
        /// </summary>
        internal Vector3[] PopulateArrayByCustomTickStyle(Axis3DBase axis, Vector3[] aVert, int[] aCatDimIndex)
        {
            int with_tick_values_size = aCatDimIndex.Length;
            Vector3[] with_tick_values = new Vector3[with_tick_values_size * 2];

            if (axis.m_bCustomTicksEnabled == true)
            {
                int ind = 0;//for tick_values indexing
                int iCat = 0;//for aVert indexing
                for (int i = 0; i < with_tick_values_size; i++)
                {
                    int index = aCatDimIndex[i];
                    if (axis.m_ticksCustom[index].m_bVisible == true)
                    {
                        // A Label or Grid tick outside the range neither copies nor advances iCat,
                        // a visible tick of another style skips its pair, and an invisible tick
                        // does neither.
                        if (axis.m_ticksCustom[index].m_style == CustomTickStyle.Label || axis.m_ticksCustom[index].m_style == CustomTickStyle.Grid)
                        {
                            double value = axis.m_ticksCustom[index].m_dValue;

                            if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                            {
                                with_tick_values[ind++] = aVert[iCat++];
                                with_tick_values[ind++] = aVert[iCat++];
                            }

                        }
                        else
                        {
                            iCat += 2;
                        }
                    }

                }


                // Shrinks to the copied count; four indices of which three pass give an eight-slot
                // array resized to six vertices.
                if (ind != (with_tick_values_size * 2))
                    Array.Resize(ref with_tick_values, ind);
            }

            return with_tick_values;
        }
        /// <summary>
        /// One colour per kept line end: each custom tick that is visible, Label or Grid styled and
        /// in range adds its colour twice, once for each vertex of its line. Ticks are taken in
        /// list order.
        /// </summary>
        internal global::System.Drawing.Color[] PopulateArrayByCustomTickStyle(Axis3DBase axis)
        {
            int aDim_size = axis.m_ticksCustom.Count;
            global::System.Drawing.Color[] colors = new global::System.Drawing.Color[aDim_size * 2];
            if (axis.m_bCustomTicksEnabled == true)
            {
                int ind = 0;
                for (int i = 0; i < aDim_size; i++)
                {

                    if (axis.m_ticksCustom[i].m_bVisible == true)
                    {
                        if (axis.m_ticksCustom[i].m_style == CustomTickStyle.Label || axis.m_ticksCustom[i].m_style == CustomTickStyle.Grid)
                        {
                            double value = axis.m_ticksCustom[i].m_dValue;

                            if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                            {
                                colors[ind++] = axis.m_ticksCustom[i].m_color.ToWinFormsColor();
                                colors[ind] = colors[ind - 1];
                                ind++;
                            }

                        }

                    }

                }

                // Trims unused slots, as the vertex overload does.
                if (ind != (aDim_size * 2))
                    Array.Resize(ref colors, ind);
            }

            return colors;
        }

        /// <summary>
        /// Chooses the wall's first axis from its grid axis setting, Primary or Secondary; any
        /// other setting, or a wall of none of the three types, gives null.
        /// </summary>
        internal Axis3DBase GetAxisXReferenceByWall()
        {
            View3D v3d = (Arction.WinForms.Charting.Views.View3D.View3D)this.M;

            if (this is WallXY)
            {
                WallXY wall = this as WallXY;

                if (wall.m_xGridAxis == GridAxis.Primary)
                {
                    return v3d.m_XAxisPrimary3D;
                }
                else if (wall.m_xGridAxis == GridAxis.Secondary)
                {
                    return v3d.m_XAxisSecondary3D;
                }

            }
            else if (this is WallXZ)
            {
                if (this is WallXZ)
                {
                    WallXZ wall = this as WallXZ;
                    if (wall.m_xGridAxis == GridAxis.Primary)
                    {
                        return v3d.m_XAxisPrimary3D;
                    }
                    else if (wall.m_xGridAxis == GridAxis.Secondary)
                    {
                        return v3d.m_XAxisSecondary3D;
                    }

                }

            }
            else if (this is WallYZ)
            {
                WallYZ wall = this as WallYZ;
                if (wall.m_yGridAxis == GridAxis.Primary)
                {
                    return v3d.m_YAxisPrimary3D;
                }
                else if (wall.m_yGridAxis == GridAxis.Secondary)
                {
                    return v3d.m_YAxisSecondary3D;
                }

            }


            return null;
        }

        /// <summary>
        /// Second axis: Y for a WallXY and Z for a WallXZ or WallYZ, again picked by Primary or
        /// Secondary and null otherwise.
        /// </summary>
        internal Axis3DBase GetAxisYReferenceByWall()
        {
            View3D v3d = (Arction.WinForms.Charting.Views.View3D.View3D)this.M;

            if (this is WallXY)
            {
                WallXY wall = this as WallXY;

                if (wall.m_yGridAxis == GridAxis.Primary)
                {
                    return v3d.m_YAxisPrimary3D;
                }
                else if (wall.m_yGridAxis == GridAxis.Secondary)
                {
                    return v3d.m_YAxisSecondary3D;
                }

            }
            else if (this is WallXZ)
            {
                if (this is WallXZ)
                {
                    WallXZ wall = this as WallXZ;
                    if (wall.m_zGridAxis == GridAxis.Primary)
                    {
                        return v3d.m_ZAxisPrimary3D;
                    }
                    else if (wall.m_zGridAxis == GridAxis.Secondary)
                    {
                        return v3d.m_ZAxisSecondary3D;
                    }
                }

            }
            else if (this is WallYZ)
            {
                WallYZ wall = this as WallYZ;
                if (wall.m_zGridAxis == GridAxis.Primary)
                {
                    return v3d.m_ZAxisPrimary3D;
                }
                else if (wall.m_zGridAxis == GridAxis.Secondary)
                {
                    return v3d.m_ZAxisSecondary3D;
                }

            }


            return null;
        }

        /// <summary>
        /// Turns line vertex pairs into one coordinate per line by taking each pair's first vertex,
        /// along X, Y or Z by axis type. Example: six vertices give three values from aVert[0],
        /// aVert[2] and aVert[4].
        /// </summary>
        private float[] GetData(Vector3[] aVert, Axis3DBase axis)
        {
            if (aVert == null)
                return null;
            int iActDataSize = aVert.Length / 2;
            float[] aactData = new float[iActDataSize];
            // X values keep vertex order unless the axis is reversed; Y and Z values go the other
            // way, reversed unless the axis is reversed.
            if (axis is AxisX3D)//x axis
            {
                if (axis.m_bReversed == true)
                {
                    int iInd = 0;
                    for (int i = iActDataSize - 1; i >= 0; i--)
                    {
                        aactData[iInd] = aVert[i * 2].X;
                        iInd++;
                    }
                }
                else
                {
                    for (int i = 0; i < iActDataSize; i++)
                    {
                        aactData[i] = aVert[i * 2].X;
                    }
                }
            }
            else if (axis is AxisY3D)//y axis
            {
                if (axis.m_bReversed == true)
                {
                    for (int i = 0; i < iActDataSize; i++)
                    {
                        aactData[i] = aVert[i * 2].Y;
                    }
                }
                else
                {
                    int iInd = 0;
                    for (int i = iActDataSize - 1; i >= 0; i--)
                    {
                        aactData[iInd] = aVert[i * 2].Y;
                        iInd++;
                    }

                }
            }
            else if (axis is AxisZ3D)//z axis
            {
                if (axis.m_bReversed == true)
                {
                    for (int i = 0; i < iActDataSize; i++)
                    {
                        aactData[i] = aVert[i * 2].Z;
                    }
                }
                else
                {
                    int iInd = 0;
                    for (int i = iActDataSize - 1; i >= 0; i--)
                    {
                        aactData[iInd] = aVert[i * 2].Z;
                        iInd++;
                    }

                }
            }
            return aactData;
        }
        /// <summary>
        /// Builds the slab as triangles: five faces in the single material colour, and a sixth, the
        /// face toward the chart's interior, split into cells at the grid line positions so it can
        /// be striped. Both lists go to O.m_rd in one call.
        /// </summary>
        private object MakeWallDrawData(float fSizeX, float fSizeY, float fSizeZ, Vector3 vCenter, global::System.Drawing.Color color, Vector3[] aVertMajX, Vector3[] aVertMajY)
        {
            // For each of the six types exactly one flag is true, marking the face that lies on
            // the dimension box boundary; for a Back wall that is its -Z face.
            bool bExcludeBack = m_wallType == WallType.Back;
            bool bExcludeFront = m_wallType == WallType.Front;
            bool bExcludeRight = m_wallType == WallType.Right;
            bool bExcludeLeft = m_wallType == WallType.Left;
            bool bExcludeBottom = m_wallType == WallType.Bottom;
            bool bExcludeTop = m_wallType == WallType.Top;


            Axis3DBase axis_x = GetAxisXReferenceByWall();
            Axis3DBase axis_y = GetAxisYReferenceByWall();

            int iActDataSizeX = 0;
            int iActDataSizeY = 0;
            float[] aactDataX = GetData(aVertMajX, axis_x);
            float[] aactDataY = GetData(aVertMajY, axis_y);

            // Strip boundaries count only when the strips setting covers that dimension; otherwise
            // the size stays 0 and the face has one interval across.
            if (aactDataX != null)
            {
                if (this.m_wallGridStrips == WallGridStrips.True || this.m_wallGridStrips == WallGridStrips.XAxis)
                {
                    iActDataSizeX = aactDataX.Length;
                }
            }
            if (aactDataY != null)
            {
                if (this.m_wallGridStrips == WallGridStrips.True || this.m_wallGridStrips == WallGridStrips.YAxis)
                {
                    iActDataSizeY = aactDataY.Length;
                }
            }

            // n boundaries give n + 1 intervals: slab edge to the first line, line to line, and
            // last line to the far edge; with no boundaries one interval spans the whole face.
            int iImagXNum = iActDataSizeX + 1;
            int iImagYNum = iActDataSizeY + 1;
            betweenPoints[] aszX = new betweenPoints[iImagXNum];
            betweenPoints[] aszY = new betweenPoints[iImagYNum];
            // 30 vertices: five solid faces, two triangles each, three vertices per triangle.
            PointFloat3DNormal[] vertSimp = new PointFloat3DNormal[5 * 2 * 3];
            PointFloat3DNormal[] vertices = null;
            // Corners a, b, c, d lie on the -Z face and e, f, h, g on the +Z face; a and e are at
            // -X +Y, b and f at +X +Y, c and h at +X -Y, d and g at -X -Y.
            Vector3 va = new Vector3(vCenter.X - fSizeX / 2, vCenter.Y + fSizeY / 2, vCenter.Z - fSizeZ / 2);
            Vector3 vb = new Vector3(vCenter.X + fSizeX / 2, vCenter.Y + fSizeY / 2, vCenter.Z - fSizeZ / 2);
            Vector3 vc = new Vector3(vCenter.X + fSizeX / 2, vCenter.Y - fSizeY / 2, vCenter.Z - fSizeZ / 2);
            Vector3 vd = new Vector3(vCenter.X - fSizeX / 2, vCenter.Y - fSizeY / 2, vCenter.Z - fSizeZ / 2);
            Vector3 ve = new Vector3(vCenter.X - fSizeX / 2, vCenter.Y + fSizeY / 2, vCenter.Z + fSizeZ / 2);
            Vector3 vf = new Vector3(vCenter.X + fSizeX / 2, vCenter.Y + fSizeY / 2, vCenter.Z + fSizeZ / 2);
            Vector3 vh = new Vector3(vCenter.X + fSizeX / 2, vCenter.Y - fSizeY / 2, vCenter.Z + fSizeZ / 2);
            Vector3 vg = new Vector3(vCenter.X - fSizeX / 2, vCenter.Y - fSizeY / 2, vCenter.Z + fSizeZ / 2);
            Vector3 v3;
            Vector3 v2;
            Vector3 v1;
            Vector3 v0;
            // The hit-test box is the full slab, not only the striped face.
            this.m_boundingBox = new BoundingBox(new Vector3(vCenter.X - fSizeX / 2, vCenter.Y - fSizeY / 2, vCenter.Z - fSizeZ / 2), new Vector3(vCenter.X + fSizeX / 2, vCenter.Y + fSizeY / 2, vCenter.Z + fSizeZ / 2));

            int iSimplVert = 0;

            int iBottomColor = color.ToArgb();

            // The -Z face is solid for every wall but Back, whose -Z face meets the dimension box
            // and gets the strips instead.
            if (bExcludeBack == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = va.X;
                vertSimp[iSimplVert].Y = va.Y;
                vertSimp[iSimplVert++].Z = va.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vb.X;
                vertSimp[iSimplVert].Y = vb.Y;
                vertSimp[iSimplVert++].Z = vb.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vd.X;
                vertSimp[iSimplVert].Y = vd.Y;
                vertSimp[iSimplVert++].Z = vd.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vb.X;
                vertSimp[iSimplVert].Y = vb.Y;
                vertSimp[iSimplVert++].Z = vb.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vc.X;
                vertSimp[iSimplVert].Y = vc.Y;
                vertSimp[iSimplVert++].Z = vc.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vd.X;
                vertSimp[iSimplVert].Y = vd.Y;
                vertSimp[iSimplVert++].Z = vd.Z;
            }
            else
            {
                // Example: a face from X = -50 to 50 with lines at -20 and 10 gives [-50, -20],
                // [-20, 10] and [10, 50]; the Y intervals run from the top edge (va) down to the
                // bottom (vd).
                v3 = va;
                v2 = vb;
                v1 = vc;
                v0 = vd;
                aszX[0].Begin = v3.X;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v2.X;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v3.X;
                aszX[iImagXNum - 1].End = v1.X;

                aszY[0].Begin = v3.Y;
                aszY[0].End = iActDataSizeY > 0 ? aactDataY[0] : v0.Y;

                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataY[i - 1];
                    aszY[i].End = aactDataY[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataY[iActDataSizeY - 1] : v3.Y;
                aszY[iImagYNum - 1].End = v0.Y;

                vertices = MakeAreaIntervalXY(aszX, aszY, v3.Z, false, false);
            }
            // The +Z face is the striped one for a Front wall, whose +Z face meets the dimension
            // box.
            if (bExcludeFront == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vf.X;
                vertSimp[iSimplVert].Y = vf.Y;
                vertSimp[iSimplVert++].Z = vf.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = ve.X;
                vertSimp[iSimplVert].Y = ve.Y;
                vertSimp[iSimplVert++].Z = ve.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vh.X;
                vertSimp[iSimplVert].Y = vh.Y;
                vertSimp[iSimplVert++].Z = vh.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = ve.X;
                vertSimp[iSimplVert].Y = ve.Y;
                vertSimp[iSimplVert++].Z = ve.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vg.X;
                vertSimp[iSimplVert].Y = vg.Y;
                vertSimp[iSimplVert++].Z = vg.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vh.X;
                vertSimp[iSimplVert].Y = vh.Y;
                vertSimp[iSimplVert++].Z = vh.Z;
            }
            else
            {
                v1 = vf;
                v0 = ve;
                v2 = vh;
                v3 = vg;

                aszX[0].Begin = v3.X;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v2.X;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v3.X;
                aszX[iImagXNum - 1].End = v1.X;

                // The Y boundaries are used in reverse order because these intervals run from the
                // bottom edge (vg) up to the top (ve), the opposite of the Back face.
                float[] aactDataYReversed = new float[iActDataSizeY];
                int j = 0;
                for (int i = iActDataSizeY - 1; i >= 0; i--)
                {
                    aactDataYReversed[j++] = aactDataY[i];
                }

                aszY[0].Begin = v3.Y;
                aszY[0].End = iActDataSizeY > 0 ? aactDataYReversed[0] : v0.Y;
                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataYReversed[i - 1];
                    aszY[i].End = aactDataYReversed[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataYReversed[iActDataSizeY - 1] : v3.Y;
                aszY[iImagYNum - 1].End = v0.Y;

                // bInverse true flips the strip parity along the second dimension in
                // DecodeWallColor, provided it has more than one interval.
                vertices = MakeAreaIntervalXY(aszX, aszY, v3.Z, false, true);
            }
            // The -X face is solid unless this is a Right wall.
            if (bExcludeRight == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = ve.X;
                vertSimp[iSimplVert].Y = ve.Y;
                vertSimp[iSimplVert++].Z = ve.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = va.X;
                vertSimp[iSimplVert].Y = va.Y;
                vertSimp[iSimplVert++].Z = va.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vg.X;
                vertSimp[iSimplVert].Y = vg.Y;
                vertSimp[iSimplVert++].Z = vg.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = va.X;
                vertSimp[iSimplVert].Y = va.Y;
                vertSimp[iSimplVert++].Z = va.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vd.X;
                vertSimp[iSimplVert].Y = vd.Y;
                vertSimp[iSimplVert++].Z = vd.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vg.X;
                vertSimp[iSimplVert].Y = vg.Y;
                vertSimp[iSimplVert++].Z = vg.Z;
            }
            else
            {
                // GetAxisXReferenceByWall gives a Y axis for a WallYZ, so here the first data
                // array is read as Y positions and the second, reversed, as Z positions.
                v3 = va;
                v2 = ve;
                v0 = vd;
                v1 = vg;

                aszX[0].Begin = v3.Y;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v2.Y;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v3.Y;
                aszX[iImagXNum - 1].End = v1.Y;

                float[] aactDataYReversed = new float[iActDataSizeY];
                int j = 0;
                for (int i = iActDataSizeY - 1; i >= 0; i--)
                {
                    aactDataYReversed[j++] = aactDataY[i];
                }

                aszY[0].Begin = v3.Z;
                aszY[0].End = iActDataSizeY > 0 ? aactDataYReversed[0] : v2.Z;
                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataYReversed[i - 1];
                    aszY[i].End = aactDataYReversed[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataYReversed[iActDataSizeY - 1] : v3.Z;
                aszY[iImagYNum - 1].End = v2.Z;

                vertices = MakeAreaIntervalYZ(aszX, aszY, v3.X, false, true);
            }
            // The +X face is solid unless this is a Left wall; its Z boundaries keep the data
            // order.
            if (bExcludeLeft == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vb.X;
                vertSimp[iSimplVert].Y = vb.Y;
                vertSimp[iSimplVert++].Z = vb.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vf.X;
                vertSimp[iSimplVert].Y = vf.Y;
                vertSimp[iSimplVert++].Z = vf.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vc.X;
                vertSimp[iSimplVert].Y = vc.Y;
                vertSimp[iSimplVert++].Z = vc.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vf.X;
                vertSimp[iSimplVert].Y = vf.Y;
                vertSimp[iSimplVert++].Z = vf.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vh.X;
                vertSimp[iSimplVert].Y = vh.Y;
                vertSimp[iSimplVert++].Z = vh.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vc.X;
                vertSimp[iSimplVert].Y = vc.Y;
                vertSimp[iSimplVert++].Z = vc.Z;
            }
            else
            {
                v1 = vb;
                v0 = vf;
                v2 = vc;
                v3 = vh;

                aszX[0].Begin = v0.Y;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v3.Y;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v0.Y;
                aszX[iImagXNum - 1].End = v3.Y;

                aszY[0].Begin = v3.Z;
                aszY[0].End = iActDataSizeY > 0 ? aactDataY[0] : v1.Z;
                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataY[i - 1];
                    aszY[i].End = aactDataY[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataY[iActDataSizeY - 1] : v3.Z;
                aszY[iImagYNum - 1].End = v1.Z;

                vertices = MakeAreaIntervalYZ(aszX, aszY, v3.X, false, false);
            }

            // The +Y face is solid unless this is a Bottom wall, whose upper face gets X and Z
            // strips.
            if (bExcludeBottom == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = ve.X;
                vertSimp[iSimplVert].Y = ve.Y;
                vertSimp[iSimplVert++].Z = ve.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vf.X;
                vertSimp[iSimplVert].Y = vf.Y;
                vertSimp[iSimplVert++].Z = vf.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = va.X;
                vertSimp[iSimplVert].Y = va.Y;
                vertSimp[iSimplVert++].Z = va.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vf.X;
                vertSimp[iSimplVert].Y = vf.Y;
                vertSimp[iSimplVert++].Z = vf.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vb.X;
                vertSimp[iSimplVert].Y = vb.Y;
                vertSimp[iSimplVert++].Z = vb.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = va.X;
                vertSimp[iSimplVert].Y = va.Y;
                vertSimp[iSimplVert++].Z = va.Z;
            }
            else
            {
                v3 = ve;
                v2 = vf;
                v1 = vb;
                v0 = va;

                aszX[0].Begin = v3.X;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v1.X;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v3.X;
                aszX[iImagXNum - 1].End = v1.X;

                aszY[0].Begin = v3.Z;
                aszY[0].End = iActDataSizeY > 0 ? aactDataY[0] : v0.Z;
                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataY[i - 1];
                    aszY[i].End = aactDataY[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataY[iActDataSizeY - 1] : v3.Z;
                aszY[iImagYNum - 1].End = v0.Z;

                vertices = MakeAreaIntervalXZ(aszX, aszY, v3.Y, false, false);
            }

            // The -Y face is solid unless this is a Top wall; its Z boundaries are reversed and
            // bInverse is set, as for the Front face.
            if (bExcludeTop == false)
            {
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vd.X;
                vertSimp[iSimplVert].Y = vd.Y;
                vertSimp[iSimplVert++].Z = vd.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vc.X;
                vertSimp[iSimplVert].Y = vc.Y;
                vertSimp[iSimplVert++].Z = vc.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vg.X;
                vertSimp[iSimplVert].Y = vg.Y;
                vertSimp[iSimplVert++].Z = vg.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vc.X;
                vertSimp[iSimplVert].Y = vc.Y;
                vertSimp[iSimplVert++].Z = vc.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vh.X;
                vertSimp[iSimplVert].Y = vh.Y;
                vertSimp[iSimplVert++].Z = vh.Z;
                vertSimp[iSimplVert].Color = iBottomColor;
                vertSimp[iSimplVert].X = vg.X;
                vertSimp[iSimplVert].Y = vg.Y;
                vertSimp[iSimplVert++].Z = vg.Z;
            }
            else
            {
                v2 = vd;
                v3 = vc;
                v1 = vh;
                v0 = vg;

                aszX[0].Begin = v2.X;
                aszX[0].End = iActDataSizeX > 0 ? aactDataX[0] : v3.X;
                for (int i = 1; i < iImagXNum - 1; i++)
                {
                    aszX[i].Begin = aactDataX[i - 1];
                    aszX[i].End = aactDataX[i];
                }
                aszX[iImagXNum - 1].Begin = iActDataSizeX > 0 ? aactDataX[iActDataSizeX - 1] : v2.X;
                aszX[iImagXNum - 1].End = v3.X;

                float[] aactDataYReversed = new float[iActDataSizeY];
                int j = 0;
                for (int i = iActDataSizeY - 1; i >= 0; i--)
                {
                    aactDataYReversed[j++] = aactDataY[i];
                }

                aszY[0].Begin = v2.Z;
                aszY[0].End = iActDataSizeY > 0 ? aactDataYReversed[0] : v1.Z;
                for (int i = 1; i < iImagYNum - 1; i++)
                {
                    aszY[i].Begin = aactDataYReversed[i - 1];
                    aszY[i].End = aactDataYReversed[i];
                }
                aszY[iImagYNum - 1].Begin = iActDataSizeY > 0 ? aactDataYReversed[iActDataSizeY - 1] : v2.Z;
                aszY[iImagYNum - 1].End = v1.Z;

                vertices = MakeAreaIntervalXZ(aszX, aszY, v3.Y, false, true);
            }



            // vertices holds the striped face from whichever branch matched the wall type.
            return O.m_rd.MakeWallDrawDataFromTriangleList(vertSimp, vertices);

        }
        // This function returns for each interval their component colors
        private PointFloat3DNormal[] MakeAreaIntervalXY(betweenPoints[] aX, betweenPoints[] aY, float Z, bool bRotate, bool bInverse)
        {
            // One cell per interval pair and six vertices per cell: 3 × 4 intervals give 72
            // vertices.
            int iSizeX = aX.Length;
            int iSizeY = aY.Length;

            // Create region centered at bottom of interval with color depending on its value
            int InitColR = ConversionRoutines.F(m_material.DiffuseColor);
            // Four colours: the material colour where neither dimension has a strip, each strip
            // colour alone, and a 50 gradient of the two where strips cross; DecodeWallColor picks
            // one per cell.
            int InitColB = m_colorWallGridDim1.ToArgb();
            int ToColB = m_colorWallGridDim2.ToArgb();
            int ToColR = ExtensionsClass.CalculateGradient(m_colorWallGridDim1, m_colorWallGridDim2, 50).ToArgb();

            int colB = 0;
            PointFloat3DNormal[] v = new PointFloat3DNormal[iSizeX * iSizeY * 6];
            int cv = 0;


            // Generate intervals
            int idimx = (bRotate == true && iSizeX > 1) ? 1 : 0;
            // Parity flips only when requested and there is more than one interval, so a
            // single-cell face with no offset flags always gets the material colour.
            int idimy = (bInverse == true && iSizeY > 1) ? 1 : 0;

            // Only the Z normal component is written: +1 for a Front wall and -1 otherwise,
            // pointing from the face into the chart box.
            float normcomp = -1;
            if (m_wallType == WallType.Front)
                normcomp = 1f;
            for (int i = 0; i < iSizeX; i++)
            {
                for (int j = 0; j < iSizeY; j++)
                {

                    // i indexes the first-dimension interval and j the second.
                    colB = DecodeWallColor(InitColR, ToColB, ToColR, InitColB, idimx, idimy, i, j);
                    // vt0 to vt3 are the cell corners at (Begin, Begin), (End, Begin), (Begin,
                    // End) and (End, End).
                    Vector3 vt0 = new Vector3(aX[i].Begin, aY[j].Begin, Z);
                    Vector3 vt1 = new Vector3(aX[i].End, aY[j].Begin, Z);
                    Vector3 vt2 = new Vector3(aX[i].Begin, aY[j].End, Z);
                    Vector3 vt3 = new Vector3(aX[i].End, aY[j].End, Z);

                    // Two triangles per cell, (vt0, vt1, vt2) then (vt1, vt3, vt2), sharing the
                    // diagonal from vt1 to vt2.
                    v[cv].X = vt0.X;
                    v[cv].Y = vt0.Y;
                    v[cv].Z = vt0.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt3.X;
                    v[cv].Y = vt3.Y;
                    v[cv].Z = vt3.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NZ = normcomp;
                    v[cv++].Color = colB;
                }

            }

            return v;
        }

        // This function returns for each interval their component colors
        private PointFloat3DNormal[] MakeAreaIntervalYZ(betweenPoints[] aY, betweenPoints[] aZ, float X, bool bRotate, bool bInverse)
        {
            // Same scheme as MakeAreaIntervalXY on a face of constant X, with Y and Z intervals.
            int iSizeY = aY.Length;
            int iSizeZ = aZ.Length;

            // Create region centered at bottom of interval with color depending on its value
            int InitColR = ConversionRoutines.F(m_material.DiffuseColor);
            int InitColB = m_colorWallGridDim1.ToArgb();
            int ToColB = m_colorWallGridDim2.ToArgb();
            int ToColR = ExtensionsClass.CalculateGradient(m_colorWallGridDim1, m_colorWallGridDim2, 50).ToArgb();

            int colB = 0;
            PointFloat3DNormal[] v = new PointFloat3DNormal[iSizeY * iSizeZ * 6];
            int cv = 0;


            // Generate intervals
            int idimy = (bRotate == true && iSizeY > 1) ? 1 : 0;
            int idimz = (bInverse == true && iSizeZ > 1) ? 1 : 0;

            // The X normal is +1 for a Left wall and -1 otherwise, again toward the chart box.
            float normcomp = -1;
            if (m_wallType == WallType.Left)
                normcomp = 1f;
            for (int i = 0; i < iSizeY; i++)
            {
                for (int j = 0; j < iSizeZ; j++)
                {

                    // i walks the Y intervals and j the Z intervals when choosing the colour.
                    colB = DecodeWallColor(InitColR, ToColB, ToColR, InitColB, idimy, idimz, i, j);
                    Vector3 vt0 = new Vector3(X, aY[i].Begin, aZ[j].Begin);
                    Vector3 vt1 = new Vector3(X, aY[i].End, aZ[j].Begin);
                    Vector3 vt2 = new Vector3(X, aY[i].Begin, aZ[j].End);
                    Vector3 vt3 = new Vector3(X, aY[i].End, aZ[j].End);

                    // Triangle order matches the XY builder, (vt0, vt1, vt2) then (vt1, vt3, vt2).
                    v[cv].X = vt0.X;
                    v[cv].Y = vt0.Y;
                    v[cv].Z = vt0.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt3.X;
                    v[cv].Y = vt3.Y;
                    v[cv].Z = vt3.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NX = normcomp;
                    v[cv++].Color = colB;
                }

            }

            return v;
        }

        // This function returns for each interval their component colors
        private PointFloat3DNormal[] MakeAreaIntervalXZ(betweenPoints[] aX, betweenPoints[] aZ, float Y, bool bRotate, bool bInverse)
        {
            // Face of constant Y with X and Z intervals, as used for floor and ceiling walls.
            int iSizeX = aX.Length;
            int iSizeZ = aZ.Length;

            // Create region centered at bottom of interval with color depending on its value
            int InitColR = ConversionRoutines.F(m_material.DiffuseColor);
            int InitColB = m_colorWallGridDim1.ToArgb();
            int ToColB = m_colorWallGridDim2.ToArgb();
            int ToColR = ExtensionsClass.CalculateGradient(m_colorWallGridDim1, m_colorWallGridDim2, 50).ToArgb();

            int colB = 0;
            PointFloat3DNormal[] v = new PointFloat3DNormal[iSizeX * iSizeZ * 6];
            int cv = 0;


            // Generate intervals
            int idimx = (bRotate == true && iSizeX > 1) ? 1 : 0;
            int idimz = (bInverse == true && iSizeZ > 1) ? 1 : 0;

            // The default +1 suits a Bottom wall, whose face looks up into the box; a Top wall
            // gets -1.
            float normcomp = 1f;
            if (m_wallType == WallType.Top)
                normcomp = -1f;
            for (int i = 0; i < iSizeX; i++)
            {
                for (int j = 0; j < iSizeZ; j++)
                {
                    // Colour choice and the two triangles follow the same pattern as the other two
                    // builders.
                    colB = DecodeWallColor(InitColR, ToColB, ToColR, InitColB, idimx, idimz, i, j);
                    Vector3 vt0 = new Vector3(aX[i].Begin, Y, aZ[j].Begin);
                    Vector3 vt1 = new Vector3(aX[i].End, Y, aZ[j].Begin);
                    Vector3 vt2 = new Vector3(aX[i].Begin, Y, aZ[j].End);
                    Vector3 vt3 = new Vector3(aX[i].End, Y, aZ[j].End);

                    v[cv].X = vt0.X;
                    v[cv].Y = vt0.Y;
                    v[cv].Z = vt0.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;

                    v[cv].X = vt1.X;
                    v[cv].Y = vt1.Y;
                    v[cv].Z = vt1.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt3.X;
                    v[cv].Y = vt3.Y;
                    v[cv].Z = vt3.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;
                    v[cv].X = vt2.X;
                    v[cv].Y = vt2.Y;
                    v[cv].Z = vt2.Z;
                    v[cv].NY = normcomp;
                    v[cv++].Color = colB;
                }

            }

            return v;
        }

        /// <summary>
        /// Picks a cell colour from the parities of i and j: a cell counts as striped in a
        /// dimension when its index parity differs from idimx or idimy. Both striped gives the
        /// blend, only the first the first strip colour, only the second the second, and neither
        /// the material colour. Example with no offsets or inversion: i = 1, j = 2 gives the first
        /// strip colour.
        /// </summary>
        private int DecodeWallColor(int InitColR, int ToColB, int ToColR, int InitColB, int idimx, int idimy, int i, int j)
        {
            int colB = 0;
            // Each offset flag adds one to its index before the parity test, moving that
            // dimension's strips by one interval.
            if (this.m_bOffsetStripsX == true && this.m_bOffsetStripsY == false)
            {
                if ((i + 1) % 2 != idimx && j % 2 != idimy)
                    colB = ToColR;
                else if ((i + 1) % 2 != idimx)
                    colB = InitColB;
                else if (j % 2 != idimy)
                    colB = ToColB;
                else
                    colB = InitColR;
            }
            else if (this.m_bOffsetStripsX == false && this.m_bOffsetStripsY == true)
            {
                if (i % 2 != idimx && (j + 1) % 2 != idimy)
                    colB = ToColR;
                else if (i % 2 != idimx)
                    colB = InitColB;
                else if ((j + 1) % 2 != idimy)
                    colB = ToColB;
                else
                    colB = InitColR;
            }
            else if (this.m_bOffsetStripsX == true && this.m_bOffsetStripsY == true)
            {
                if ((i + 1) % 2 != idimx && (j + 1) % 2 != idimy)
                    colB = ToColR;
                else if ((i + 1) % 2 != idimx)
                    colB = InitColB;
                else if ((j + 1) % 2 != idimy)
                    colB = ToColB;
                else
                    colB = InitColR;
            }
            else if (i % 2 != idimx && j % 2 != idimy)
                colB = ToColR;
            else if (i % 2 != idimx)
                colB = InitColB;
            else if (j % 2 != idimy)
                colB = ToColB;
            else
                colB = InitColR;
            return colB;
        }

        /// <summary>
        /// Tests the major tick positions for whether the reference tick sits away from an even
        /// multiple of the tick spacing. With no ticks it returns the value cached on the axis,
        /// with one it reuses aObj.T as the spacing, and with two or more it measures the spacing
        /// and caches its results on the axis.
        /// </summary>
        internal bool RetainGridStrips(Axis3DBase aObj, int iSize, WallGridStrips wallGridStripsTestInverse)
        {
            bool retValue = false;
            double Ts = 0;
            if (iSize < 1)
                return aObj.IsTsAlignedToVisibleAxis;

            // One tick: the result is true unless the tick value lies within a tenth of the
            // spacing (half for a non-linear scale) of an even multiple of it. The fold step makes
            // TsError at least Ts, so the final threshold only rejects the zeroed case. Here the
            // result itself is cached in IsTsAlignedToVisibleAxis.
            if (iSize < 2)
            {
                Ts = aObj.T;
                double TsDouble = Ts * 2;
                double TsError = Math.Abs(aObj.m_ticksMajorRenderingArray[0] % TsDouble);
                if (Ts < Math.Abs(TsDouble - TsError))
                    TsError = Math.Abs(TsDouble - TsError);
                if (aObj.m_scaleType == ScaleType.Linear)
                {
                    if (Math.Abs(TsDouble - TsError) < (Ts / 10))
                        TsError = 0;

                    if (Ts / 4 < TsError)
                        retValue = true;
                }
                else
                {
                    if (Math.Abs(TsDouble - TsError) < (Ts / 2))
                        TsError = 0;

                    if (Ts / 2 < TsError)
                        retValue = true;
                }

                aObj.IsTsAlignedToVisibleAxis = retValue;

                return retValue;

            }
            // Two or more ticks are measured only when the strips setting covers this dimension;
            // otherwise the result is false and T is set to 0.
            if (this.m_wallGridStrips == WallGridStrips.True || this.m_wallGridStrips == wallGridStripsTestInverse)
            {
                double[] aSrc = aObj.m_ticksMajorRenderingArray;
                bool bInvert_inner = false;
                double minValue = 0;
                bool bAxisReverse = aObj.m_bReversed;
                bool bIsXAxis = aObj is AxisX3D;
                // The reference tick sits at one end of the array, chosen by axis type and
                // reversal: the first for an X axis and the last for Y and Z, swapped when
                // reversed. A reference of exactly 0 is replaced by its neighbour, and the result
                // then stays false.
                if (aObj.m_scaleType == ScaleType.Linear)
                {
                    if (bIsXAxis)
                    {
                        if (bAxisReverse == true)
                        {
                            minValue = aSrc[iSize - 1];
                            if (minValue == 0)
                            {
                                minValue = aSrc[iSize - 2];
                                bInvert_inner = true;
                            }
                        }
                        else
                        {
                            minValue = aSrc[0];
                            if (minValue == 0)
                            {
                                minValue = aSrc[1];
                                bInvert_inner = true;
                            }
                        }
                    }
                    else
                    {
                        if (bAxisReverse == true)
                        {
                            minValue = aSrc[0];
                            if (minValue == 0)
                            {
                                minValue = aSrc[1];
                                bInvert_inner = true;
                            }
                        }
                        else
                        {
                            minValue = aSrc[iSize - 1];
                            if (minValue == 0)
                            {
                                minValue = aSrc[iSize - 2];
                                bInvert_inner = true;
                            }
                        }
                    }

                    // Example: ticks 10, 20, 30 on an X axis give Ts = 10 and 10 % 20 = 10, with
                    // no fold or zeroing, and 2.5 < 10 gives true. Ticks 20, 30, 40 give 20 % 20 =
                    // 0, folded to 20, which is within the tolerance of 20, so it is zeroed and
                    // the result is false.
                    Ts = aSrc[1] - aSrc[0];
                    double TsDouble = Ts * 2;
                    double TsError = Math.Abs(minValue % TsDouble);
                    if (Ts < Math.Abs(TsDouble - TsError))
                        TsError = Math.Abs(TsDouble - TsError);
                    if (Math.Abs(TsDouble - TsError) < (Ts / 10))
                        TsError = 0;

                    if (Ts / 4 < TsError)
                        retValue = bInvert_inner == false ? true : false;
                }
                else
                {
                    // Non-linear scales compare exponents: the two ticks at the reference end
                    // become logarithms in m_dLogBase, Ts is their difference and the first is
                    // tested. Example: base 10 with ticks 10 and 100 gives 1 and 2, Ts = 1 and an
                    // error of 1, so true.
                    double onFrom1 = 0;
                    double onFrom2 = 0;
                    if (bIsXAxis)
                    {
                        if (bAxisReverse == true)
                        {
                            onFrom1 = aSrc[iSize - 2];
                            onFrom2 = aSrc[iSize - 1];
                        }
                        else
                        {
                            onFrom1 = aSrc[0];
                            onFrom2 = aSrc[1];
                        }
                    }
                    else
                    {
                        if (bAxisReverse == true)
                        {
                            onFrom1 = aSrc[0];
                            onFrom2 = aSrc[1];
                        }
                        else
                        {
                            onFrom1 = aSrc[iSize - 2];
                            onFrom2 = aSrc[iSize - 1];
                        }
                    }
                    double ts2 = Math.Log(onFrom2, aObj.m_dLogBase);
                    double ts1 = Math.Log(onFrom1, aObj.m_dLogBase);
                    minValue = ts1;
                    Ts = ts2 - ts1;
                    double TsDouble = Ts * 2;
                    double TsError = Math.Abs(minValue % TsDouble);
                    if (Ts < Math.Abs(TsDouble - TsError))
                        TsError = Math.Abs(TsDouble - TsError);
                    if (Math.Abs(TsDouble - TsError) < (Ts / 2))
                        TsError = 0;

                    if (Ts / 2 < TsError)
                        retValue = true;

                }
            }

            // The axis keeps the negated result and the spacing, which later no-tick and one-tick
            // calls read back.
            aObj.IsTsAlignedToVisibleAxis = !retValue;
            aObj.T = Ts;

            return retValue;
        }

        #endregion

        #region mouse interactive methods
        /// <summary>
        /// Stores the ray so the parameterless IsMouseOver override tests against the ray of the
        /// current mouse event. Call this before that override.
        /// </summary>
        /// <summary>A mouse event with the mouse's world ray (the wall's mouse-over test), under the 3D view's name.</summary>
        internal override bool HandleMouseEvent(MouseEventArgs e, MouseEventType eType, SharpDX.Ray camray, MouseCoordinateSpace space)
        {
            return PerformMouseOver(e, eType, camray, Dirty.None);
        }

        /// <summary>
        /// The ray is stored before the base call so that any IsMouseOver test made during that
        /// call uses this event's ray.
        /// </summary>
        internal bool PerformMouseOver(MouseEventArgs e, MouseEventType eType, SharpDX.Ray camray, Dirty updateMask)
        {
            this.m_cameraRay = camray;
            return base.PerformMouseOver(e, eType, updateMask, true, false, false);
        }

        /// <summary>
        /// No hit unless M is a View3D and O and its m_rd exist; device-independent coordinates are
        /// converted to pixels first, and the stored ray does the actual test.
        /// </summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {

            if (this.M is View3D == false)
                return false;

            if (this.O == null || this.O.m_rd == null)
                return false;
            float distance = 0;

            if (useDIP)
            {
                MouseItemBase.ConvertDIPToPixels(ref x, ref y);
            }

            return IsMouseOver(x, y, this.m_cameraRay, out distance);
        }

        /// <summary>
        /// Hit test against the slab box from the last rebuild; a box of zero size, as after a
        /// hidden rebuild or before any rebuild, is never hit. fDistance is the distance from the
        /// ray origin to the point SharpDX reports.
        /// </summary>
        internal bool IsMouseOver(int x, int y, SharpDX.Ray ray, out float fDistance)
        {
            fDistance = float.MaxValue;
            if ((this.m_boundingBox.Maximum - this.m_boundingBox.Minimum).LengthSquared() == 0)
                return false;
            Vector3 vi = new Vector3();
            bool bInters = ray.Intersects(ref this.m_boundingBox, out vi);
            fDistance = Vector3.Distance(ray.Position, vi);
            return bInters;
        }

        /// <summary>
        /// Base version: no grid data. A wall type that does not override it gets a solid slab
        /// whose inner face is one cell, in the material colour unless an offset flag is set, and
        /// no grid lines.
        /// </summary>
        internal virtual void CreateDataArray(out int[] aCatDimIndexMojX, out int[] aCatDimIndexMajY, out Vector3[] aVertMajX, out Vector3[] aVertMinX, out Vector3[] aVertMajY, out Vector3[] aVertMinY)
        {
            aCatDimIndexMojX = null;
            aCatDimIndexMajY = null;
            aVertMajX = null;
            aVertMinX = null;
            aVertMajY = null;
            aVertMinY = null;

        }

        /// <summary>
        /// Records the list index of every visible custom tick whose value equals value exactly,
        /// starting at catIndex; several equal ticks each take a slot. The caller sizes
        /// aCatDimIndex, and catIndex comes back advanced past the written slots.
        /// </summary>
        protected void UpdateCustomTick(int[] aCatDimIndex, ref int catIndex, double value, List<CustomAxisTick> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                CustomAxisTick tick = list[i];
                if (tick.m_bVisible == true && tick.m_dValue == value)
                {
                    aCatDimIndex[catIndex++] = i;
                }
            }
        }


        /// <summary>
        /// Decides whether the camera sees the wall from outside the chart box. In perspective, the
        /// vector from the face centre on the dimension box to camDir is dotted with the outward
        /// direction; in orthographic modes the view direction (0, 0, -1) is dotted with the
        /// direction transformed by v3d.m_camera.TW. A positive product hides the wall.
        /// </summary>
        internal bool IsWallBehindCamera(Vector3 camDir)
        {
            if (!m_bAutoHide)
                return false;

            Vector3 vWallCenter = new Vector3();
            Vector3 vWallDir = m_vWallDirection;

            Vector3 vCamToWall = new Vector3();
            bool hide = false;

            // Without M the wall stays shown.
            if (this.M != null)
            {
                View3D v3d = (Arction.WinForms.Charting.Views.View3D.View3D)this.M;

                float fdimx = v3d.m_dimensions.m_fX;
                float fdimy = v3d.m_dimensions.m_fY;
                float fdimz = v3d.m_dimensions.m_fZ;


                if (v3d.Camera.m_eProjection == ProjectionType.Perspective)
                {

                    switch (m_wallType)
                    {
                        case WallType.Front:
                            {
                                vWallCenter = new Vector3(0, 0, -fdimz / 2);
                            }
                            break;
                        case WallType.Back:
                            {
                                vWallCenter = new Vector3(0, 0, fdimz / 2);
                            }
                            break;
                        case WallType.Left:
                            {
                                vWallCenter = new Vector3(-fdimx / 2, 0, 0);
                            }
                            break;
                        case WallType.Right:
                            {
                                vWallCenter = new Vector3(fdimx / 2, 0, 0);
                            }
                            break;
                        case WallType.Top:
                            {
                                vWallCenter = new Vector3(0, fdimy / 2, 0);
                            }
                            break;
                        case WallType.Bottom:
                            {
                                vWallCenter = new Vector3(0, -fdimy / 2, 0);
                            }
                            break;

                    }


                    // Example: a Front wall with Z size 60 has its face centre at (0, 0, -30);
                    // with camDir (0, 0, -200) the difference is (0, 0, -170), its dot product
                    // with (0, 0, -1) is 170 > 0, so the wall is hidden.
                    vCamToWall = camDir - vWallCenter;//Wall center to camera location vector

                }
                else if (v3d.Camera.m_eProjection == ProjectionType.Orthographic || v3d.Camera.m_eProjection == ProjectionType.OrthographicLegacy)
                {
                    vCamToWall = new Vector3(0, 0, -1);
                    vWallDir = Vector3.TransformNormal(vWallDir, v3d.m_camera.TW);
                }
                else
                {
                    // Any other projection type raises a ChartException.
                    throw new ChartException(this, MessageType.MissingImplementation, global::A.HM.C(41987), true);
                }

                hide = Vector3.Dot(vCamToWall, vWallDir) > 0;
            }
            return hide;
        }


        /// <summary>
        /// Outward unit vector per side: Front -Z, Back +Z, Left -X, Right +X, Top +Y, Bottom -Y,
        /// matching where UpdateGraphicsData places each slab. Any other value throws
        /// ArgumentException.
        /// </summary>
        private static Vector3 GetWallDirectionVector(WallType wallType)
        {
            Vector3 wallNormal;
            switch (wallType)
            {

                case WallType.Front:
                    {
                        wallNormal = new Vector3(0, 0, -1);
                    }
                    break;
                case WallType.Back:
                    {
                        wallNormal = new Vector3(0, 0, 1);
                    }
                    break;
                case WallType.Left:
                    {
                        wallNormal = new Vector3(-1, 0, 0);
                    }
                    break;
                case WallType.Right:
                    {
                        wallNormal = new Vector3(1, 0, 0);
                    }
                    break;
                case WallType.Top:
                    {
                        wallNormal = new Vector3(0, 1, 0);
                    }
                    break;
                case WallType.Bottom:
                    {
                        wallNormal = new Vector3(0, -1, 0);
                    }
                    break;


                default:
                    throw new System.ArgumentException(global::A.HM.C(42652));
            }
            return wallNormal;
        }

        #endregion

        #region events

        /// <summary>
        /// Marks the graphics dirty only when the reported child is the material; the notification
        /// then goes to the base with this wall as parent, whatever parent was passed in.
        /// </summary>
        internal override void SetReferenceToChild(object parent, object target, uint bitMask, string callerID)
        {
            if (target == m_material)
            {
                this.m_bGraphicsDataDirty = true;
            }
            base.SetReferenceToChild(this, target, bitMask, callerID);
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to SetReferenceToChild.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            SetReferenceToChild(sender, item, flags, name);
        }

        /// <summary>
        /// The base validation result raises the graphics flag; the material's own validation only
        /// adds to the returned value, because the flag is set before it runs.
        /// </summary>
        internal override bool Validate(A.JE stateData)
        {
            bool dirty = base.Validate(stateData);
            this.m_bGraphicsDataDirty = this.m_bGraphicsDataDirty || dirty;

            if (m_material != null)
            {
                dirty |= m_material.Validate(this);
            }
            return dirty;
        }

        #endregion

        /// <summary>
        /// Restores state that serialization skips: graphics marked for rebuild, camera distance
        /// back at float.MaxValue, and the direction derived again from the serialized m_wallType.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.m_bGraphicsDataDirty = true;
            m_fCameraDistance = float.MaxValue;
            m_vWallDirection = GetWallDirectionVector(m_wallType);

        }

        /// <summary>
        /// Returns an empty string for every wall.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Colour of strips along the first dimension; it is also blended into crossing cells.
        /// </summary>
        public global::System.Drawing.Color GetGridStripColor1()
        {
            return m_colorWallGridDim1;
        }

        public global::System.Drawing.Color GetGridStripColor2()
        {
            return m_colorWallGridDim2;
        }

        /// <summary>
        /// Marks the geometry for rebuild, then reports the wall itself as changed; since the
        /// target is not the material, SetReferenceToChild adds nothing more to the dirty flag.
        /// </summary>
        public void SetGridStripColor1(global::System.Drawing.Color color)
        {
            this.m_colorWallGridDim1 = color;
            this.m_bGraphicsDataDirty = true;
            this.SetReferenceToChild(this, this, 0u, string.Empty);
        }

        /// <summary>
        /// Same as SetGridStripColor1, for the second dimension.
        /// </summary>
        public void SetGridStripColor2(global::System.Drawing.Color color)
        {
            this.m_colorWallGridDim2 = color;
            this.m_bGraphicsDataDirty = true;
            this.SetReferenceToChild(this, this, 0u, string.Empty);
        }
        #region public properties


        /// <summary>
        /// Gets or sets value indicating whether wall is visible or not.
        /// </summary>
        [DefaultValue(true)]
        [Description("Is the wall visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            // Only reports the change; UpdateGraphicsData reads m_bVisible and, for a hidden wall,
            // disposes its draw data and stops.
            set
            {
                m_bVisible = value;
                this.SetReferenceToChild(this, this, 0u, string.Empty);
            }
        }
        [DefaultValue(true)]
        [Description("Hides the wall if it gets between the camera and chart contents.")]
        public bool AutoHide
        {
            get
            {
                return m_bAutoHide;
            }
            // Reports the change; the flag takes effect the next time IsWallBehindCamera is
            // evaluated, for this wall and for the neighbours that extend over it.
            set
            {
                m_bAutoHide = value;
                this.SetReferenceToChild(this, this, 0u, string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets wall thickness.
        /// </summary>
        [Description("Thickness of the wall.")]
        [DefaultValue(typeof(float), "2")]
        public float Thickness
        {
            get { return m_fThickness; }
            // Values under 1 become 1, so 0.5 is stored as 1; on the next rebuild both the slab
            // and the extensions neighbouring walls add for it grow with the new value.
            set
            {
                if (value < 1.0f)
                    value = 1.0f;
                this.m_bGraphicsDataDirty = true;
                this.m_fThickness = value;
                this.SetReferenceToChild(this, this, 0u, string.Empty);
            }
        }

        [Description("Wall material.")]
        public Material3D Material
        {
            get
            {
                return this.m_material;
            }
            // Goes through SetMaterial, so assigning null gives a fresh default material rather
            // than none.
            set
            {
                this.SetMaterial(value);
                this.SetReferenceToChild(this, this, 0u, string.Empty);
            }
        }

        /// <summary>
        /// One interval along one face axis in world coordinates; Begin and End follow the order
        /// the builder chose, so Begin can be greater than End, as in the top-down Y intervals.
        /// </summary>
        private struct betweenPoints
        {
            [Description("Begin data.")]
            public float Begin;
            [Description("End data.")]
            public float End;
        }
        #endregion public properties

    }
}
