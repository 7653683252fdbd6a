/*
 * Stores a growable buffer of 3D points and turns it into a polyline, a set of mesh shapes or a
 * cloud of colored pixels in a SharpDX Direct3D 9 view. AddPoints and Clear change the buffer
 * under the loggersSync lock, and property setters report changes through ChildPropertyChanged,
 * which calls InvalidateData to drop cached colors, meshes and graphics. MakeRenderBuffers then
 * rebuilds those caches from screen positions, and caches bounding boxes when mouse interaction is
 * on. Mouse picking tests line segments in screen space first and falls back to point boxes,
 * storing the hit index and kind in fields that IsMouseOver reads. CSV loading and saving handle
 * x, y, z, color and size factor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.LightningChartUltimate.Titles;
using System.Drawing.Design;
using Arction.LightningChartUltimate.Views.View3D;
using System.Windows.Forms;
using SharpDX;
using System.Collections.Generic;
using SharpDX.Direct3D9;

namespace Arction.LightningChartUltimate.Series3D
{
    #region PointLine
    /// <summary>
    /// 3D Point line series. Allows drawing a line with points, or just line, or just points.
    /// </summary>
    [System.Serializable]
    [Description("3D Point line series. Allows drawing a line with points, or just line, or just points.")]
    public class PointLineSeries3D : SeriesBase3D
    {
        #region Internal members
        //Point data
        internal PointsRenderOptimization3D m_pointOptimization;
        /// <summary>
        /// Number of valid entries at the front of m_aPoints; after growth in AddPoints the array
        /// can be longer than this, and every loop here stops at this count rather than the array
        /// length.
        /// </summary>
        internal int m_iPointsInArray;
        protected const int ciPointInitialSize = 0;
        /// <summary>
        /// When set, pixel-mode points take their colors from each SeriesPoint3D instead of the
        /// material diffuse color.
        /// </summary>
        internal bool m_bIndividualPointColors;
        /// <summary>
        /// When set, mesh-mode points each get their own cloned mesh scaled by the point's
        /// SizeFactor.
        /// </summary>
        internal bool m_bIndividualPointSizes;
        /// <summary>
        /// When set, the line is built with the per-point color array from UpdateInternalArrays.
        /// </summary>
        internal bool m_bMultiColorLine;

        //Point specific graphics object.
        [NonSerialized]
        internal Mesh m_pointBox;
        /// <summary>
        /// One world matrix per point in mesh mode, combining scale, rotation and the point's
        /// screen position.
        /// </summary>
        [NonSerialized]
        internal Matrix[] m_pointBoxWorldMat;
        /// <summary>
        /// Per-point mesh clones used only with individual sizes; the array length is kept equal to
        /// the point count so that index iP always matches point iP.
        /// </summary>
        [NonSerialized]
        internal A.EB m_lineGraphics;
        [NonSerialized]
        internal A.EB m_pointGraphics;
        [NonSerialized]
        internal Mesh[] m_cylinder;

        //Ray intersection
        [NonSerialized]
        private SharpDX.BoundingBox[] m_aBoundingBox;
        /// <summary>
        /// Per-segment boxes used for mouse lookups; entry iP spans from point iP to point iP + 1,
        /// so there is one entry fewer than there are points.
        /// </summary>
        [NonSerialized]
        private SharpDX.BoundingBox[] m_aLineBoundingBox;
        // kind of the last hit: line segment or point
        [NonSerialized]
        internal bool m_bLineHit;
        [NonSerialized]
        internal bool m_bPointHit;

        [NonSerialized]
        internal A.U m_gGraphicsLinePoints;
        [NonSerialized]
        internal A.U m_gGraphicsPoints;

        /// <summary>
        /// Colors copied from the first m_iPointsInArray points; it is rebuilt whenever its length
        /// differs from the point count and nulled by InvalidateData.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Color[] m_aColors;
        #endregion

        #region Members
        /// <summary>
        /// Style objects are owned by this series and relinked to it through SetSubNodeOwners
        /// whenever they are replaced or deserialized.
        /// </summary>
        internal Views.View3D.PointStyle3D m_pointStyle;
        internal LineStyle m_lineStyle;
        internal Titles.SeriesTitle3D m_title;
        internal bool m_bLineVisible = true;
        internal bool m_bPointsVisible = true;

        /// <summary>
        /// Lock for the point buffer and its count. It is not serialized, so OnDeserialized
        /// recreates it before AddPoints or Clear can use it.
        /// </summary>
        [NonSerialized]
        private object loggersSync = new object();

        /// <summary>
        /// Index stored by the last successful intersection test: the start point of the hit
        /// segment for a line hit, or the point index for a point hit; it starts at -1.
        /// </summary>
        [NonSerialized]
        internal int m_nLastHitIndex = -1;
        /// <summary>
        /// Starts as an empty array, not null, so AddPoints can compare and copy on the very first
        /// call.
        /// </summary>
        internal SeriesPoint3D[] m_aPoints = new SeriesPoint3D[0];
        #endregion

        #region Life cycle
        ///<summary>Constructs new instance of the series.</summary>
        public PointLineSeries3D()
            : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
            Construct();
        }

        ///<summary>Constructs new instance of the series attached to the specified view.</summary>
        public PointLineSeries3D(Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner, xAxis, yAxis, zAxis)
        {
            Construct();
        }

        ~PointLineSeries3D()
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Builds the default point style, line style and title after the base state is set up; the
        /// setters below call the matching Construct_ helper again when they are given null.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            Construct_pointStyle();
            Construct_lineStyle();
            Construct_title();
        }

        private void Construct_pointStyle()
        {
            m_pointStyle = new Views.View3D.PointStyle3D(this);
        }

        private void Construct_lineStyle()
        {
            m_lineStyle = new LineStyle(this);
        }

        private void Construct_title()
        {
            m_title = new Titles.SeriesTitle3D(this);
            // The default title is hidden, red, sans-serif at 12 points, with a black drop shadow
            // at alpha 200 offset by one pixel in x and y.
            m_title.m_bVisible = false;
            m_title.m_dAngle = 0;
            m_title.m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12.0f, System.Drawing.FontStyle.Regular);
            m_title.m_color = System.Drawing.Color.Red;
            m_title.m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
            m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_strTitleText = A.TI.B(19725);
        }

        /// <summary>
        /// Rebuilds m_aColors as one System.Drawing.Color per stored point, copying alpha, red,
        /// green and blue. Both the pixel path with individual colors and the multicolor line use
        /// this array.
        /// </summary>
        private void UpdateInternalArrays()
        {
            m_aColors = new System.Drawing.Color[this.m_iPointsInArray];
            for (int i = 0; i < this.m_iPointsInArray; i++)
            {
                // The ref local writes straight into the array slot, so no separate store back
                // into m_aColors is needed.
                ref System.Drawing.Color col = ref m_aColors[i];
                col = System.Drawing.Color.FromArgb(m_aPoints[i].Color.A, m_aPoints[i].Color.R, m_aPoints[i].Color.G, m_aPoints[i].Color.B);
            }
        }

        /// <summary>
        /// The series reports its title color as its own color.
        /// </summary>
        internal override System.Drawing.Color Internal_GetColor()
        {
            return m_title.m_color;
        }

        #region Properties
        /// <summary>
        /// A null style is replaced by a fresh default; a non-null one is relinked so that its
        /// change notifications reach this series.
        /// </summary>
        private void SetPointStyle(Views.View3D.PointStyle3D val)
        {
            m_pointStyle = val;
            if (m_pointStyle != null)
                m_pointStyle.SetSubNodeOwners(this);
            else
                Construct_pointStyle();
        }

        private void SetLineStyle(LineStyle val)
        {
            m_lineStyle = val;
            if (m_lineStyle != null)
                m_lineStyle.SetSubNodeOwners(this);
            else
                Construct_lineStyle();
        }

        private void SetTitle(Titles.SeriesTitle3D val)
        {
            m_title = val;
            if (m_title != null)
                m_title.SetSubNodeOwners(this);
            else
                Construct_title();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Post-deserialization operations.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Fields marked NonSerialized come back null after deserialization, so the lock is
            // recreated and the sub-nodes are relinked to this series.
            base.OnDeserialized(context);

            if (loggersSync == null)
                loggersSync = new object();

            //Reconstruct of all other components
            SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// Reflects only the most recent Internal_IntersectPoint call; a failed test leaves the
        /// previous index in place.
        /// </summary>
        public int LastMouseHitTestIndex
        {
            get { return m_nLastHitIndex; }
        }

        #region Methods


        /// <summary>
        /// Add points to the array.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="invalidateChart"></param>
        /// <returns></returns>
        public int AddPoints(SeriesPoint3D[] points, bool invalidateChart)
        {
            // The flags and the buffer are changed together under the lock, so a reader that takes
            // the same lock never sees a count larger than the filled part of the array.
            lock (loggersSync)
            {
                newDataAdded = true;
                m_bMinMaxCalculated = false;
                //Make sure that buffer size is big enough
                if (m_iPointsInArray + points.Length > m_aPoints.Length)
                {
                    // Grows to one and a half times the needed size using integer arithmetic. For
                    // example, 10 stored points plus 6 new ones need 16, and 6 * 16 / 4 gives a
                    // capacity of 24.
                    int iNewSize = (6 * (m_iPointsInArray + points.Length) / 4);

                    SeriesPoint3D[] aNewArray = null;
                    try
                    {
                        aNewArray = new SeriesPoint3D[iNewSize];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        //Attempt to collect
                        System.GC.Collect();
                        // After one failed allocation a full collection is forced and the
                        // allocation is tried once more before the error is reported.
                        try
                        {
                            aNewArray = new SeriesPoint3D[iNewSize];
                        }
                        catch (System.OutOfMemoryException ex)
                        {
                            if (m_eventSportal == null)
                                m_eventSportal = ChartNode.GetParentEventSportal(this);
                            if (m_eventSportal != null)
                                m_eventSportal.FireError(ErrorType.MemoryAllocationError, this, A.TI.B(38967), ex.StackTrace, false);
                            // On a second failure nothing is appended, an error carrying the stack
                            // trace is fired if an event portal can be found, and the unchanged
                            // count is returned.
                            return m_iPointsInArray;
                        }
                    }
                    // Only the valid entries are copied; the slots beyond the count stay at their
                    // default values.
                    System.Array.Copy(m_aPoints, aNewArray, m_iPointsInArray);

                    //Save new array => old array gonna release
                    m_aPoints = aNewArray;
                }
                //Copy new points into the buffer
                System.Array.Copy(points, 0, m_aPoints, m_iPointsInArray, points.Length);
                // The return value is the new total count, not the number of points added.
                m_iPointsInArray += points.Length;
            }
            // The notification is sent outside the lock. With invalidateChart false the points are
            // stored, but nothing marks the render buffers for rebuilding.
            if (invalidateChart)
                ChildPropertyChanged(this, this, 0, "");
            return m_iPointsInArray;
        }

        ///<summary>Clears points and labels from this series. </summary>
        public override void Clear()
        {
            // Replacing the buffer with an empty array also drops the capacity, so the next
            // AddPoints allocates again from zero.
            lock (loggersSync)
            {
                newDataAdded = true;
                m_aPoints = new SeriesPoint3D[0];
                m_iPointsInArray = 0;
            }
            //Invalidates chart if needed.
            ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Rebuilds every render cache from the current points. Old meshes, matrices, line graphics
        /// and bounding boxes are released first, so hidden or failed builds leave nothing stale
        /// behind. Clearing newDataAdded marks the data as consumed.
        /// </summary>
        internal void MakeRenderBuffers()
        {
            if (m_pointBox != null && !m_pointBox.IsDisposed)
            {
                m_pointBox.Dispose();
                m_pointBox = null;
            }
            m_pointBoxWorldMat = null;
            m_lineGraphics = null;

            newDataAdded = false;

            m_aBoundingBox = null;
            m_aLineBoundingBox = null;

            // When neither line nor points are visible, the caches are left cleared and no screen
            // conversion is done.
            if (!m_bLineVisible && !m_bPointsVisible)
                return;

            //Update internal Series3D pointLine render buffer.

            //Make sure root and the device is available.
            if (m_eventSportal == null)
                m_eventSportal = ChartNode.GetParentEventSportal(board);
            if (m_eventSportal == null)
                return;

            View3D m_pView = board as View3D;

            // The cycle lookup tables are built on demand before DataToScreen, which needs all
            // three of them.
            if (m_cyclesX == null || m_cyclesY == null || m_cyclesZ == null)
                PrepareCycleLUTs();

            // Converts the first m_iPointsInArray data points to screen-space positions; this one
            // array feeds the mesh translations, the pixel graphics, the line graphics and the
            // segment boxes.
            SharpDX.Vector3[] points = m_pView.DataToScreen(m_aPoints, m_cyclesX, m_cyclesY, m_cyclesZ, m_iPointsInArray);

            //Create new graphics object
            if (m_bPointsVisible)
            {
                #region Points
                // Only the None setting draws real meshes; any other optimization value takes the
                // pixel branch below.
                if (m_pointOptimization == PointsRenderOptimization3D.None)
                {
                    //########## Points are plotted using meshes.

                    //####### Create the mesh representing the point.
                    if (m_pointStyle.m_shape == PointShape3D.Cube)
                    {
                        // The cube uses the full width, height and depth of the point style.
                        m_pointBox = Mesh.CreateBox(m_eventSportal.m_rd.SD, m_pointStyle.m_size.m_fWidth, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_size.m_fDepth);
                    }
                    else if (m_pointStyle.m_shape == PointShape3D.Cylinder)
                    {
                        // The cylinder uses width / 2 as both end radii, the height as its length,
                        // the detail level as its slice count, and a single stack.
                        m_pointBox = Mesh.CreateCylinder(m_eventSportal.m_rd.SD, m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_iDetailLevel, 1);
                    }
                    else if (m_pointStyle.m_shape == PointShape3D.Cone)
                    {
                        // The cone is a cylinder whose first radius is zero.
                        m_pointBox = Mesh.CreateCylinder(m_eventSportal.m_rd.SD, 0, m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_iDetailLevel, 1);
                    }
                    else if (m_pointStyle.m_shape == PointShape3D.Sphere)
                    {
                        m_pointBox = Mesh.CreateSphere(m_eventSportal.m_rd.SD, m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_iDetailLevel, m_pointStyle.m_iDetailLevel);
                    }
                    else if (m_pointStyle.m_shape == PointShape3D.Torus)
                    {
                        m_pointBox = Mesh.CreateTorus(m_eventSportal.m_rd.SD, m_pointStyle.m_size.m_fWidth / 4, m_pointStyle.m_size.m_fWidth / 2, m_pointStyle.m_iDetailLevel, m_pointStyle.m_iDetailLevel);
                    }
                    else if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
                    {
                        // The ellipsoid starts as a sphere of radius 0.5, which is diameter 1, so
                        // the scaling below makes its diameters equal the style's width, height
                        // and depth.
                        m_pointBox = Mesh.CreateSphere(m_eventSportal.m_rd.SD, 0.5f, m_pointStyle.m_iDetailLevel, m_pointStyle.m_iDetailLevel);
                    }
                    
                    //####### Calculate the world matrices of the points.
                    var matRot = Matrix.RotationX((float)(Math.PI * m_pointStyle.m_rotation.m_fX / 180)) * Matrix.RotationY((float)(Math.PI * m_pointStyle.m_rotation.m_fY / 180)) * Matrix.RotationZ((float)(Math.PI * m_pointStyle.m_rotation.m_fZ / 180));

                    // Rotation angles are converted from degrees to radians, so 90 becomes PI / 2.
                    // With SharpDX row vectors, X rotation is applied first, then Y, then Z.
                    if (m_pointBoxWorldMat == null || m_pointBoxWorldMat.Length < m_iPointsInArray)
                        m_pointBoxWorldMat = new Matrix[m_iPointsInArray];

                    // The identity default means that shapes other than the ellipsoid are not
                    // scaled by this factor.
                    Matrix ellipsoidScaleFactor = Matrix.Identity;
                    if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
                    {
                        ellipsoidScaleFactor = Matrix.Scaling(m_pointStyle.m_size.m_fWidth, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_size.m_fDepth);
                    }

                    if (m_bIndividualPointSizes)
                    {
                        //One shape for each point -> scale individually
                        if (m_cylinder == null || m_cylinder.Length != m_iPointsInArray)
                        {
                            // When the point count changes, the old per-point meshes are disposed
                            // before the array is replaced, so no mesh is leaked. Clones are then
                            // created lazily, only for empty slots.
                            DisposeBoxMeshes();
                            m_cylinder = new Mesh[m_iPointsInArray];
                        }

                        for (int iP = 0; iP < m_iPointsInArray; iP++)
                        {
                            if (m_cylinder[iP] == null)
                                m_cylinder[iP] = m_pointBox.Clone(m_eventSportal.m_rd.SD, MeshFlags.Managed, VertexFormat.Normal | VertexFormat.Position);
                            m_cylinder[iP].ComputeNormals();

                            Matrix vec;
                            if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
                            {
                                // A scalar times a matrix scales every element, including M44. For
                                // example, a SizeFactor of 2 would make M44 equal 2, which is why
                                // it is reset to 1.
                                vec = m_aPoints[iP].SizeFactor * ellipsoidScaleFactor;
                                vec.M44 = 1;
                            }
                            else
                            {
                                vec = Matrix.Scaling(m_aPoints[iP].SizeFactor);
                            }

                            A.YH.IB(m_cylinder[iP], vec);

                            // Row-vector order applies the per-point scale first, then the
                            // rotation, then the move to the point's screen position.
                            m_pointBoxWorldMat[iP] = vec * matRot * Matrix.Translation(points[iP]);
                        }
                    }
                    else
                    {
                        // Point shape has no individual sizing:

                        if (m_pointStyle.m_shape == PointShape3D.Ellipsoid)
                        {
                            for (int iP = 0; iP < m_iPointsInArray; iP++)
                            {
                                // Without individual sizes, every ellipsoid gets the same style
                                // scale inside its world matrix.
                                m_pointBoxWorldMat[iP] = ellipsoidScaleFactor * matRot * Matrix.Translation(points[iP]);
                            }
                            A.YH.IB(m_pointBox, ellipsoidScaleFactor);
                        }
                        else
                        {
                            for (int iP = 0; iP < m_iPointsInArray; iP++)
                                m_pointBoxWorldMat[iP] = matRot * Matrix.Translation(points[iP]);
                        }
                    }

                    // Point boxes are cached only in mesh mode with mouse interaction on;
                    // Internal_IntersectPoint skips the point test when this array is null.
                    if (m_bMouseInteraction)
                    {
                        // Cache bounding boxes of points for selecting points with mouse when the source data is modified.
                        m_aBoundingBox = new SharpDX.BoundingBox[m_iPointsInArray];
                        for (int iP = 0; iP < m_iPointsInArray; iP++)
                        {
                            SharpDX.Vector3 singlePointMin;
                            SharpDX.Vector3 singlePointMax;

                            // The box is centered on the origin and uses the style size; its two
                            // corners are then carried into place by each point's world matrix.
                            singlePointMin.X = -m_pointStyle.m_size.m_fWidth / 2;
                            singlePointMin.Y = -m_pointStyle.m_size.m_fHeight / 2;
                            singlePointMin.Z = -m_pointStyle.m_size.m_fDepth / 2;

                            singlePointMax.X = m_pointStyle.m_size.m_fWidth / 2;
                            singlePointMax.Y = m_pointStyle.m_size.m_fHeight / 2;
                            singlePointMax.Z = m_pointStyle.m_size.m_fDepth / 2;

                            m_aBoundingBox[iP].Maximum = SharpDX.Vector3.TransformCoordinate(singlePointMax, m_pointBoxWorldMat[iP]);
                            m_aBoundingBox[iP].Minimum = SharpDX.Vector3.TransformCoordinate(singlePointMin, m_pointBoxWorldMat[iP]);
                        }
                    }
                }
                else
                {
                    // Points are plotted as pixels, either with individual colors or with the series material color.

                    if (m_bIndividualPointColors)
                    {
                        // Each point has its own color. 
                        //Make sure that internal colors array is initialized and its size is equal to points array.
                        if (m_aColors == null || m_aColors.Length != m_iPointsInArray)
                            UpdateInternalArrays();


                        // Each screen position is paired with the color at the same index in
                        // m_aColors.
                        m_pointGraphics = m_eventSportal.m_rd.EG(points, m_aColors);
                    }
                    else
                    {
                        System.Drawing.Color color;
                        // The whole points are drawn with the color specified in series material. 
                        SharpDX.Color4 col4 = m_material.m_material.Diffuse;
                        // Diffuse components in the range 0..1 are scaled to 0..255 and truncated,
                        // so 0.5 becomes 127.
                        color = System.Drawing.Color.FromArgb(
                            (int)(col4.Alpha * 255),
                            (int)(col4.Red * 255),
                            (int)(col4.Green * 255),
                            (int)(col4.Blue * 255));

                        m_pointGraphics = m_eventSportal.m_rd.EG(points, color);
                    }
                }

                #endregion Points
            }

            // Lines
            if (m_bLineVisible)
            {
                #region Lines
                //Make sure that hi-res mode doesn't affect the line width.
                float lineWidth = m_lineStyle.m_fWidth;

                // The width is forced to 1 while the line graphics are built and restored
                // afterwards. Without the restore the style would keep the width of 1 after the
                // first build.
                if (m_eventSportal.m_bHighResModeSet)
                {
                    m_lineStyle.m_fWidth = 1.0f;
                }
                    // With a multicolor line, each vertex takes the color of its point from the
                    // shared m_aColors array.
                    if (m_bMultiColorLine)
                    {
                        //Make sure that internal colors array is initialized and its size is equal to points array.
                        if (m_aColors == null || m_aColors.Length != m_iPointsInArray)
                            UpdateInternalArrays();
                        m_lineGraphics = m_eventSportal.m_rd.DG(points, false, m_lineStyle, m_aColors);
                    }
                    else
                    {
                        m_lineGraphics = m_eventSportal.m_rd.DG(points, false, m_lineStyle);
                    }

                    //Restore line width settings.
                    if (m_eventSportal.m_bHighResModeSet)
                    {
                        m_lineStyle.m_fWidth = lineWidth;
                    }

                #endregion Lines

                #region BoundingBoxes

                //Cache bounding boxes of segments for finding points with mouseover when the source data is modified.
                if (m_bMouseInteraction)
                {
                    // A line with N points has N - 1 segments; with zero or one point no segment
                    // array is created and it stays null.
                    int nCount = points.Length - 1;
                    if (0 < nCount)
                    {
                        m_aLineBoundingBox = new SharpDX.BoundingBox[nCount];

                        // Loop.
                        for (int iP = 0; iP < nCount; iP++)
                        {
                            // The segment's endpoint positions are stored as they are in the box's
                            // Minimum and Maximum.
                            m_aLineBoundingBox[iP].Minimum = points[iP];
                            m_aLineBoundingBox[iP].Maximum = points[iP + 1];
                        }
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Disposes and nulls each per-point mesh but keeps the array itself, so MakeRenderBuffers
        /// can refill the same slots.
        /// </summary>
        private void DisposeBoxMeshes()
        {
            if (m_cylinder != null)
            {
                for (int x = m_cylinder.Length, i = 0; i < x; i++)
                    if (m_cylinder[i] != null && !m_cylinder[i].IsDisposed)
                    {
                        m_cylinder[i].Dispose();
                        m_cylinder[i] = null;
                    }
            }
        }

        /// <summary>
        /// Dropping these references makes the next render build new graphics objects.
        /// </summary>
        internal override void InvalidateRenderBuffers()
        {
            base.InvalidateRenderBuffers();

            m_seriesGraphics = null;
            m_gGraphicsPoints = null;
            m_gGraphicsLinePoints = null;
        }

        /// <summary>
        /// Marks the data as new, drops the color cache and disposes all meshes, so the next
        /// MakeRenderBuffers starts from scratch. Every property setter reaches this method,
        /// directly or through ChildPropertyChanged.
        /// </summary>
        internal override void InvalidateData()
        {
            newDataAdded = true;
            m_bMinMaxCalculated = false;
            m_aColors = null;

            InvalidateRenderBuffers();
            DisposeBoxMeshes();

            if (m_pointBox != null && !m_pointBox.IsDisposed)
            {
                m_pointBox.Dispose();
                m_pointBox = null;
            }
        }

        /// <summary>
        /// Frees all internal resources of the series.
        /// </summary>
        public override void Dispose()
        {
            // Releases the same resources as InvalidateData, then lets the base class free its
            // own.
            InvalidateRenderBuffers();
            DisposeBoxMeshes();

            if (m_pointBox != null && !m_pointBox.IsDisposed)
            {
                m_pointBox.Dispose();
                m_pointBox = null;
            }

            base.Dispose();
        }

        #region Ray intersection
        /// <summary>
        /// Only delegates to the base class.
        /// </summary>
        internal override bool CheckForMouseEvent(System.Windows.Forms.MouseEventArgs mouseArgs, MouseEventType eventType, Ray ray, A.FC hitData)
        {
            bool bFound = base.CheckForMouseEvent(mouseArgs, eventType, ray, hitData);

            return bFound;
        }

        /// <summary>
        /// Check if given mouse coordinates hit a point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="index"></param>
        /// <param name="overLine"></param>
        /// <param name="overPoint"></param>
        /// <returns></returns>
        public bool IsMouseOver(int x, int y, out int index, out bool overLine, out bool overPoint)
        {
            // The out values are reset first, so callers get -1 and false on every path that finds
            // nothing. At most one of overLine and overPoint is set, and a line hit takes
            // priority.
            index = -1;
            overLine = false;
            overPoint = false;

            if (m_eventSportal == null)
                return false;

            //Calculate ray for picking the point
            Ray ray = m_eventSportal.CalculateRay(new SharpDX.Vector2(x, y));

            //Returns also distance but that is now not used. So just a blank container for result.
            float dummyDistance;

            //Try to find the intersection
            bool found = Internal_IntersectPoint((int)x, (int)y, ray, out dummyDistance);

            if (found)
            {
                index = m_nLastHitIndex;
                if (m_bLineHit)
                    overLine = true;
                else if (m_bPointHit)
                    overPoint = true;
            }

            return found;
        }

        /// <summary>
        /// Tests line segments first; any line hit returns at once, so points are checked only when
        /// no segment was hit. The distance returned is measured from the ray origin, and the hit
        /// kind and index are stored in the m_b*Hit flags and m_nLastHitIndex.
        /// </summary>
        internal override bool Internal_IntersectPoint(int x, int y, Ray ray, out float distance)
        {
            distance = float.MaxValue;
            float distance2 = float.MaxValue;
            m_bPointHit = false;
            m_bLineHit = false;

            List<xRayIntesectResult3D> results = new List<xRayIntesectResult3D>();

            // Segments are tested only when line graphics were built, which requires the line to
            // be visible.
            if (m_lineGraphics != null)
            {
                SharpDX.Vector3 p, p1;
                SharpDX.Vector3 rayIntersectPositionOnLine;
                // Screen positions are recomputed from the data here rather than taken from a
                // cache, so they follow the current view.
                SharpDX.Vector3[] points = m_eventSportal.m_view3D.DataToScreen(m_aPoints, m_cyclesX, m_cyclesY, m_cyclesZ, m_iPointsInArray);

                // With fewer than two points this loop does not run and no line hit is possible.
                for (int iP = 0; iP < m_iPointsInArray - 1; iP++)
                {
                    p = new SharpDX.Vector3((float)points[iP].X, (float)points[iP].Y, (float)points[iP].Z);
                    p1 = new SharpDX.Vector3((float)points[iP + 1].X, (float)points[iP + 1].Y, (float)points[iP + 1].Z);

                    float lineDistance;
                    rayIntersectPositionOnLine = new SharpDX.Vector3(float.NaN, float.NaN, float.NaN);
                    if (Internal_IntersectLine(p, p1, ray.Position, x, y, out lineDistance, out rayIntersectPositionOnLine) == true)
                    {
                        xRayIntesectResult3D resultNormal;
                        resultNormal.iIndex = iP;
                        resultNormal.fDistanceFromCamera = lineDistance;
                        resultNormal.v3PointOnLine = rayIntersectPositionOnLine;
                        resultNormal.v3RayOrigin = ray.Position;

                        results.Add(resultNormal);
                        distance2 = lineDistance;
                    }
                }

            }

            // Several segments can be within reach of the cursor, so they are sorted and the one
            // whose hit point is nearest the ray origin wins.
            if (0 < results.Count)
            {
                results.Sort(xCompareDistanceAndPoint);
                distance = results[0].fDistanceFromCamera;
                m_nLastHitIndex = results[0].iIndex;
                m_bLineHit = true;
                return true;
            }

            distance2 = float.MaxValue;

            //Then we check for points
            if (m_aBoundingBox != null)
            {
                //Loop over the points and find one that collides with the ray, closest first
                int nCount = m_aBoundingBox.Length;
                SharpDX.Vector3 resultPoint;
                for (int iP = 0; iP < nCount; iP++)
                {
                    // Only boxes that the ray actually enters count; the distance is measured from
                    // the ray origin to the entry point.
                    if (ray.Intersects(ref m_aBoundingBox[iP], out resultPoint))
                    {
                        float resultDist = SharpDX.Vector3.Distance(ray.Position, resultPoint);
                        // The strict comparison keeps the lower index when two boxes are hit at
                        // exactly the same distance.
                        if (resultDist < distance2)
                        {
                            distance2 = resultDist;
                            m_nLastHitIndex = iP;
                            m_bPointHit = true;
                        }
                    }
                }
            }

            // distance2 still equals float.MaxValue only when no point box was hit.
            if (distance2 < float.MaxValue)
            {
                distance = distance2;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works in 2D screen pixels: both segment ends are projected with ScreenToXY, and the
        /// cursor must lie within half the line width of the segment. The same fraction along the
        /// segment is then applied in 3D to find the hit position and its distance from the ray
        /// origin.
        /// </summary>
        private bool Internal_IntersectLine(SharpDX.Vector3 lineStart, SharpDX.Vector3 lineEnd, SharpDX.Vector3 rayOrigin, float x, float y, out float distance, out SharpDX.Vector3 v3PositionOnLine)
        {
            distance = float.NaN;
            v3PositionOnLine = new SharpDX.Vector3();

            SharpDX.Vector2 v2A = m_eventSportal.m_view3D.ScreenToXY(lineStart);
            SharpDX.Vector2 v2B = m_eventSportal.m_view3D.ScreenToXY(lineEnd);

            PointFloat fpointA = new PointFloat(v2A.X, v2A.Y);
            PointFloat fPointB = new PointFloat(v2B.X, v2B.Y);
            PointFloat fPointCoursor = new PointFloat((float)x, (float)y);
            PointFloat fNearestPointOnLine = new PointFloat();
            float fracCoord;
            float dist = ChartTools.PointDistanceFromLine(fpointA, fPointB, fPointCoursor, out fNearestPointOnLine, out fracCoord);

            // A NaN distance from ChartTools counts as a miss. The tolerance is half the line
            // width; for example, a width of 4 accepts a cursor up to 2 pixels from the line.
            if (float.IsNaN(dist) == false && dist <= (m_lineStyle.m_fWidth / 2))
            {

                PointFloat fPositionCoords;
                //Check if it is between points
                if (ChartTools.SolvePointBetweenPoints(fpointA, fPointB, fracCoord, out fPositionCoords))
                {
                    PointFloatXYZ xyzA = new PointFloatXYZ(null, lineStart.X, lineStart.Y, lineStart.Z);
                    PointFloatXYZ xyzB = new PointFloatXYZ(null, lineEnd.X, lineEnd.Y, lineEnd.Z);

                    // The 2D fraction is reused for the 3D interpolation, so the hit point lies at
                    // the same relative position along the segment in space.
                    PointFloatXYZ v3Out = ChartTools.SolvePointBetweenPoints(xyzA, xyzB, fracCoord);

                    v3PositionOnLine = new SharpDX.Vector3(v3Out.X, v3Out.Y, v3Out.Z);
                    distance = SharpDX.Vector3.Distance(v3PositionOnLine, rayOrigin);
                    return true;
                }
            }

            return false;
        }

        #region xRayIntesectResult3D struct
        /// <summary>
        /// One candidate line hit: iIndex is the segment's start point, and the two vectors let the
        /// comparer rank candidates by distance.
        /// </summary>
        private struct xRayIntesectResult3D
        {
            public int iIndex;
            public float fDistanceFromCamera;
            public SharpDX.Vector3 v3PointOnLine;
            public SharpDX.Vector3 v3RayOrigin;
        }

        /// <summary>
        /// Orders candidates by the squared distance from the point on the line to the ray origin,
        /// nearest first. Squaring keeps the order and avoids a square root.
        /// </summary>
        private int xCompareDistanceAndPoint(xRayIntesectResult3D first, xRayIntesectResult3D second)
        {

            //check which point is closer
            float fDist1 = SharpDX.Vector3.DistanceSquared(first.v3PointOnLine, first.v3RayOrigin);
            float fDist2 = SharpDX.Vector3.DistanceSquared(second.v3PointOnLine, second.v3RayOrigin);

            if (fDist1 < fDist2)
                return -1;
            else if (fDist1 == fDist2)
                return 0;

            return 1;
        }
        #endregion

        #endregion

        internal override int GetDataCount()
        {
            return m_iPointsInArray;
        }
        /// <summary>
        /// An index at or beyond the count returns a point whose coordinates are all
        /// double.MinValue.
        /// </summary>
        internal override PointDouble3D GetPoint(int index)
        {
            PointDouble3D point = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
            if (m_aPoints != null && index < m_iPointsInArray)
            {
                point.X = m_aPoints[index].X;
                point.Y = m_aPoints[index].Y;
                point.Z = m_aPoints[index].Z;
            }
            return point;
        }

        #region Load and save
        /// <summary>
        /// Loads data points from CSV.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="separator">Separator.</param>
        /// <returns></returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false and leaves the current points untouched.
            if (System.IO.File.Exists(fileName) == false)
                return false;

            bool succeeded = true;

            List<SeriesPoint3D> pointsLoaded = new List<SeriesPoint3D>();

            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
                {
                    char separatorChar;
                    char decimalChar;
                    ChartTools.GetSeparatorCharacters(separator, out separatorChar, out decimalChar);

                    // Points
                    string line = sr.ReadLine();
                    // The first ReadLine call consumes the header row. An empty file therefore
                    // ends the loop at once, succeeds, and sets an empty points array.
                    line = sr.ReadLine();   // 1st line is always input text

                    while (line != null)
                    {
                        char[] charss = new char[1];
                        charss[0] = separatorChar;
                        string[] ppp = line.Split(charss);
                        int nItems = ppp.Length; // x, y, z, color, size factor
                        // Each row needs 3 to 5 fields in the order x, y, z, color, size factor.
                        // Any other field count stops reading and fails the whole load.
                        if (nItems < 3 || 5 < nItems)
                        {
                            succeeded = false;
                            break;
                        }
                        SeriesPoint3D p;
                        p = new SeriesPoint3D(0, 0, 0);
                        p.X = ParseDouble(ppp[0], decimalChar);
                        p.Y = ParseDouble(ppp[1], decimalChar);
                        p.Z = ParseDouble(ppp[2], decimalChar);
                        if (3 < nItems)
                        {
                            // The color is an integer ARGB value parsed with int.Parse, not with
                            // the decimal character used for the coordinates.
                            int val = int.Parse(ppp[3]);
                            p.Color = System.Drawing.Color.FromArgb(val);
                        }
                        if (4 < nItems)
                        {
                            // When the size factor is missing it stays at whatever value the
                            // SeriesPoint3D constructor gives it.
                            p.SizeFactor = ParseSingle(ppp[4], decimalChar);
                        }

                        pointsLoaded.Add(p);

                        line = sr.ReadLine();
                    }

                    sr.Close();
                }
            }
            catch
            {
                // Any exception while reading or parsing turns the result into false.
                succeeded = false;
            }

            // Points are replaced only after every row has parsed, so a failed load keeps the old
            // data. The Points setter sets the count and invalidates the data.
            if (succeeded)
                Points = pointsLoaded.ToArray();

            return succeeded;
        }

        /// <summary>
        /// Saves data points to CSV.
        /// </summary>
        /// <param name="fileName">Filename.</param>
        /// <param name="separator">Separator.</param>
        /// <returns></returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // An existing file is deleted and written anew. IO exceptions are not caught here and
            // reach the caller.
            if (System.IO.File.Exists(fileName))
                System.IO.File.Delete(fileName);

            bool succeeded = false;
            // Open the file.
            using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))
            {
                if (m_aPoints != null)
                {
                    SeriesPoint3D point;
                    char separatorChar;
                    char decimalChar;
                    // A header row with five column names joined by the separator is written
                    // before the data rows.
                    ChartTools.GetSeparatorCharacters(separator, out separatorChar, out decimalChar);

                    // Create points to be saved
                    sw.WriteLine(A.TI.B(39008) + separatorChar + A.TI.B(39011) + separatorChar + A.TI.B(14433) + separatorChar + A.TI.B(39042) + separatorChar + A.TI.B(39053));
                    // Only the valid entries are written, never the spare capacity beyond the
                    // count.
                    for (int iP = 0; iP < m_iPointsInArray; iP++)
                    {
                        point = (SeriesPoint3D)m_aPoints[iP];
                        string format = A.TI.B(39014) + separatorChar + A.TI.B(39021) + separatorChar + A.TI.B(39028) + separatorChar + A.TI.B(39035) + separatorChar + A.TI.B(39074);
                        // X, Y and Z use the chosen decimal character, the color is written as an
                        // integer, and the size factor always uses the invariant culture.
                        string result = string.Format(format, ChartTools.FloatToStr(point.X, decimalChar), ChartTools.FloatToStr(point.Y, decimalChar), ChartTools.FloatToStr(point.Z, decimalChar), ChartTools.ColorToInt(point.Color), point.SizeFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        sw.WriteLine(result);
                    }
                }

                // Reached only when the file was created and the writing finished without an
                // exception.
                succeeded = true;
            }

            return succeeded;
        }
        #endregion

        /// <summary>
        /// Routes change notices. Point style changes are matched by relayer and line style changes
        /// by source; both force a full rebuild. Any change with this series as source invalidates
        /// the data, and the call is always forwarded to the base class with this series as
        /// relayer.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (relayer == m_pointStyle)
            {
                InvalidateData();
                InvalidateRenderBuffers();
            }
            if (source == m_lineStyle)
            {
                InvalidateData();
                InvalidateRenderBuffers();
            }
            if (source == this)
                InvalidateData();


            if (source == m_material)
            {
                // For pixel points drawn in the material color, a material change recolors the
                // existing graphics in place instead of rebuilding them.
                if (m_pointOptimization == PointsRenderOptimization3D.Pixels && !m_bIndividualPointColors)
                {
                    //Modify point visual appearance
                    if (m_pointGraphics != null && m_pointGraphics.C != null && 0 < m_pointGraphics.C.Length)
                    {
                        SharpDX.Color4 col4 = m_material.m_material.Diffuse;
                        // The same 0..1 to 0..255 conversion as in MakeRenderBuffers, packed into
                        // one ARGB integer for every entry.
                        int argb = System.Drawing.Color.FromArgb((int)(col4.Alpha * 255), (int)(col4.Red * 255), (int)(col4.Green * 255), (int)(col4.Blue * 255)).ToArgb();
                        int len = m_pointGraphics.C.Length;
                        for (int i = 0; i < len; i++)
                        {
                            m_pointGraphics.C[i].color = argb;
                        }
                    }
                }

            }

            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Returns true if the base class or any of the three sub-nodes reports a changed owner.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);

            // The point style, line style and title owners are re-linked here.
            changed |= m_pointStyle.SetSubNodeOwners(this);
            changed |= m_lineStyle.SetSubNodeOwners(this);
            changed |= m_title.SetSubNodeOwners(this);

            return changed;
        }

        public override string ToString()
        {
            return A.TI.B(38949);
        }
        #endregion

        //Properties

        #region Properties
        ///<summary>
        /// Point style settings.
        ///</summary>
        [Description("Point style settings.")]
        public Views.View3D.PointStyle3D PointStyle
        {
            get { return m_pointStyle; }
            // The new style is relinked, or a default is built for null, before the data is
            // invalidated so that the rebuild uses it.
            set
            {
                SetPointStyle(value);
                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Is line visible or not.
        /// </summary>
        [Description("Is line visible or not.")]
        [DefaultValue(true)]
        public bool LineVisible
        {
            get
            {
                return m_bLineVisible;
            }
            // Toggling visibility invalidates all caches; MakeRenderBuffers then builds only the
            // visible parts.
            set
            {
                m_bLineVisible = value;
                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Are points visible or not.
        /// </summary>
        [Description("Are points visible or not.")]
        [DefaultValue(true)]
        public bool PointsVisible
        {
            get
            {
                return m_bPointsVisible;
            }
            set
            {
                m_bPointsVisible = value;
                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            // Besides relinking, this setter also clears the render buffers explicitly, because
            // the line graphics depend on the style's width.
            set
            {
                SetLineStyle(value);
                InvalidateData();
                InvalidateRenderBuffers();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public Titles.SeriesTitle3D Title
        {
            get { return m_title; }
            // The notification has this series as source, so ChildPropertyChanged still
            // invalidates the data even though this setter does not call InvalidateData itself.
            set
            {
                SetTitle(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Point rendering optimization.
        /// </summary>
        [Description("Point rendering optimization.")]
        [DefaultValue(PointsRenderOptimization3D.None)]
        public PointsRenderOptimization3D PointsOptimization
        {
            get
            {
                return m_pointOptimization;
            }
            set
            {
                // Switching between mesh and pixel drawing takes effect through the
                // ChildPropertyChanged call, which invalidates the data.
                m_pointOptimization = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Points array.
        /// </summary>
        [Description("Points array.")]
        public SeriesPoint3D[] Points
        {
            get { return m_aPoints; }
            // The assigned array becomes the buffer itself, so its full length becomes the count.
            // Later edits the caller makes to that array show up in the series after the next
            // rebuild.
            set
            {
                m_aPoints = value;
                m_iPointsInArray = m_aPoints.Length;
                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Point count stored in the Points array.
        /// </summary>
        [Description("Point count stored in the Points array.")]
        public int PointCount
        {
            // Can be smaller than Points.Length, because AddPoints grows the buffer beyond the
            // count it needs.
            get { return m_iPointsInArray; }
        }

        /// <summary>
        /// Each point can have different color.
        /// </summary>
        [Description("Each point can have different color.")]
        [DefaultValue(false)]
        public bool IndividualPointColors
        {
            get { return m_bIndividualPointColors; }
            set
            {
                // MakeRenderBuffers reads this flag only on the pixel path; mesh points are drawn
                // the same way regardless.
                m_bIndividualPointColors = value;

                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Each point can have different size.
        /// </summary>
        [Description("Each point can have different size.")]
        [DefaultValue(false)]
        public bool IndividualPointSizes
        {
            get { return m_bIndividualPointSizes; }
            set
            {
                // Read only on the mesh path, where each point gets its own cloned mesh scaled by
                // SizeFactor.
                m_bIndividualPointSizes = value;

                InvalidateData();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Draw lines with color gradients between points.
        /// </summary>
        [Description("Draw lines with color gradients between points.")]
        [DefaultValue(false)]
        public bool MultiColorLine
        {
            get { return m_bMultiColorLine; }
            set
            {
                // The colors come from the same m_aColors cache as individual pixel colors, which
                // InvalidateData drops so that it is rebuilt.
                m_bMultiColorLine = value;

                InvalidateData();

                ChildPropertyChanged(this, this, 0, "");
            }
        }
        #endregion
    }
    #endregion
}
