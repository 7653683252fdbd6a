/*
 * Builds and maintains a solid prism for a 3D view: a polygon outline given in X and Z is extruded
 * between the axis values of YMin and YMax. The result is used both for drawing and for mouse hit
 * testing. Setting the points or the heights, or a change relayed by the material, drops the
 * cached mesh through ClearMesh. CreateMesh then converts the outline to local coordinates centred
 * on its bounding box, ear-cuts it into cap triangles and adds two side triangles per edge; a
 * translucent material also gets a depth-sorted copy. UpdateTransformationMatrix builds the model
 * matrix from the rotation and that centre and refreshes world-space vertex copies, which
 * DoMouseOverRayCastForAll and HandleMouseObjectStatusChange test against a pick ray.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.DirectX;
using Arction.LightningChartUltimate.Converters;
using Arction.LightningChartUltimate.Maps;
using Arction.LightningChartUltimate.TypeConverters;
using SharpDX;

namespace Arction.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// Rectangle in 3D.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    [Description("Rectangle in 3D.")]
    public class Polygon3D : MouseItemBase
    {
        /// <summary>
        /// Rotation in degrees about X, Y and Z; UpdateTransformationMatrix turns it into the
        /// rotation part of m_mModel.
        /// </summary>
        internal PointDoubleXYZ m_rotation;
        internal Axis3DBinding m_xAxisBinding;
        internal Axis3DBinding m_yAxisBinding;
        internal Axis3DBinding m_zAxisBinding;
        internal Material3D m_material;
        /// <summary>
        /// Outline in axis values; only X and Z are read, and SetDataPoints drops consecutive
        /// points with equal X and Z before storing it.
        /// </summary>
        internal Polygon3DPoint[] m_aPoints;
        [NonSerialized]
        internal Polygon3DPoint[] m_aLocalPoints;
        /// <summary>
        /// Bottom of the extrusion in Y axis values, 0 unless set; the top below defaults to 50.
        /// </summary>
        internal double m_dYMin;
        internal double m_dYMax = 50;
        internal bool m_bVisible = true;
        [NonSerialized]
        internal SharpDX.Matrix m_mModel = SharpDX.Matrix.Identity;
        [NonSerialized]
        internal bool m_bTransformationMatrixModelInitNeeded = true;
        [NonSerialized]
        internal Arction.LightningChartUltimate.Axes.Axis3DBase m_axisXBase;
        [NonSerialized]
        internal Arction.LightningChartUltimate.Axes.Axis3DBase m_axisYBase;
        [NonSerialized]
        internal Arction.LightningChartUltimate.Axes.Axis3DBase m_axisZBase;
        [NonSerialized]
        internal GraphicsMesh m_meshMap;
        [NonSerialized]
        internal GraphicsMesh m_meshMapTransparent;
        [NonSerialized]
        internal int m_iPolygonPointCount;
        [NonSerialized]
        internal Polygon3DPoint[] m_aConvertedPoints;
        /// <summary>
        /// Guards replacement of m_aPoints in SetDataPoints.
        /// </summary>
        internal object m_lockDataPoints = new object();
        [NonSerialized]
        internal List<PointDouble2D> m_vectorConvertedResult = new List<PointDouble2D>();
        [NonSerialized]
        internal PointFloatXYZ m_pointAverageCoordinates = new PointFloatXYZ();
        [NonSerialized]
        private View3D m_view3DOwner;
        /// <summary>
        /// World-space vertex copies used for ray picking: this one mirrors m_aMeshVerticesNormal
        /// and the next mirrors m_aMeshVertices. Both start at length 1 and are reallocated when
        /// the vertex count differs.
        /// </summary>
        [NonSerialized]
        private SharpDX.Vector3[] m_aVectorVerticesMouseOver = new SharpDX.Vector3[1];
        [NonSerialized]
        private SharpDX.Vector3[] m_aVectorVerticesMouseOver2 = new SharpDX.Vector3[1];
        /// <summary>
        /// Sort key for one triangle: the centre of its bounding box, the normal of its first
        /// vertex and the index of that first vertex in the unsorted array.
        /// </summary>
        private struct StructSortData
        {
            public SharpDX.Vector3 m_vertexPoint;
            public SharpDX.Vector3 m_vertexNormal;
            public int m_iIndexClosest;
        }
        [NonSerialized]
        private SharpDX.Vector3 m_vectorCameraPosition;
        [NonSerialized]
        private SharpDX.Vector4 m_vector4Temp;
        /// <summary>
        /// Construct polygon.
        /// </summary>
        public Polygon3D()
        {
            // Bindings are set before Construct because UpdateAxisBinding reads them.
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;
            Construct();
        }


        /// <summary>
        /// Construct polygon.
        /// </summary>
        /// <param name="owner">Owner View3D.</param>
        public Polygon3D(View3D owner)
            : base(owner)
        {
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;
            Construct();
        }

        /// <summary>
        /// Construct polygon.
        /// </summary>
        /// <param name="owner">Owner View3D.</param>
        /// <param name="xAxis">X axis binding.</param>
        /// <param name="yAxis">Y axis binding.</param>
        /// <param name="zAxis">Z axis binding.</param>
        public Polygon3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;
            Construct();
        }

        /// <summary>
        /// Runs from each constructor after the bindings are set: creates the default material and
        /// a zero rotation, then resolves the axis objects from the owner.
        /// </summary>
        protected virtual void Construct()
        {
            InitMaterial3D();
            InitRotation();
            UpdateAxisBinding();
        }

        private void InitMaterial3D()
        {
            m_material = new Material3D(this);
        }

        private void InitRotation()
        {
            m_rotation = new PointDoubleXYZ(this, 0d, 0d, 0d);
        }

        /// <summary>
        /// Deserialization leaves [NonSerialized] fields at their defaults and runs no field
        /// initializers or constructors, so the working buffers, identity matrix and rebuild flag
        /// are restored here. Meshes and axis objects stay null until the next CreateMesh.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnPolygonDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_mModel = SharpDX.Matrix.Identity;
            m_bTransformationMatrixModelInitNeeded = true;
            m_vectorConvertedResult = new List<PointDouble2D>();
            m_pointAverageCoordinates = new PointFloatXYZ();
            m_aVectorVerticesMouseOver = new SharpDX.Vector3[1];
            m_aVectorVerticesMouseOver2 = new SharpDX.Vector3[1];
            // The point count is not serialized, so it is recomputed from the restored points.
            m_iPolygonPointCount = m_aPoints != null ? m_aPoints.Length : 0;
        }

        /// <summary>
        /// A null rotation is replaced by a zero rotation; a given one is re-parented to this
        /// polygon.
        /// </summary>
        private void SetRotation(PointDoubleXYZ value)
        {
            m_rotation = value;
            if (m_rotation != null)
                m_rotation.SetSubNodeOwners(this);
            else
                InitRotation();
        }

        private void SetXAxisBinding(Axis3DBinding value)
        {
            m_xAxisBinding = value;
            // Without a View3D owner the axis is looked up later by UpdateAxisBinding.
            View3D view3D = Owner as View3D;
            if (view3D == null)
                return;
            if (m_xAxisBinding == Axis3DBinding.Primary)
                m_axisXBase = view3D.m_XAxisPrimary3D;
            else
                m_axisXBase = view3D.m_XAxisSecondary3D;
        }

        private void SetYAxisBinding(Axis3DBinding value)
        {
            m_yAxisBinding = value;
            View3D view3D = Owner as View3D;
            if (view3D == null)
                return;
            if (m_yAxisBinding == Axis3DBinding.Primary)
                m_axisYBase = view3D.m_YAxisPrimary3D;
            else
                m_axisYBase = view3D.m_YAxisSecondary3D;
        }

        private void SetZAxisBinding(Axis3DBinding value)
        {
            m_zAxisBinding = value;
            View3D view3D = Owner as View3D;
            if (view3D == null)
                return;
            if (m_zAxisBinding == Axis3DBinding.Primary)
                m_axisZBase = view3D.m_ZAxisPrimary3D;
            else
                m_axisZBase = view3D.m_ZAxisSecondary3D;
        }

        /// <summary>
        /// A null material is replaced by a new default one, so this setter does not leave
        /// m_material null.
        /// </summary>
        private void SetMaterial3D(Material3D value)
        {
            m_material = value;
            if (m_material != null)
                m_material.SetSubNodeOwners(this);
            else
                InitMaterial3D();
        }

        /// <summary>
        /// Replaces the outline under the lock, drops consecutive duplicate points, updates the
        /// count and discards the cached meshes so the next CreateMesh rebuilds them. A null array
        /// gives a count of 0.
        /// </summary>
        private void SetDataPoints(Polygon3DPoint[] value)
        {
            bool lockTaken = false;
            try
            {
                // lockTaken tells the finally block whether Monitor.Enter acquired the lock, so
                // Exit is not called for a lock that was not taken.
                System.Threading.Monitor.Enter(m_lockDataPoints, ref lockTaken);
                m_aPoints = value;
                // Duplicate removal runs before the count is taken, so m_iPolygonPointCount
                // matches the stored array length.
                RemoveCollinearPoints();
                if (m_aPoints != null)
                {
                    m_iPolygonPointCount = m_aPoints.Length;
                }
                else
                {
                    m_iPolygonPointCount = 0;
                }
                ClearMesh();
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(m_lockDataPoints);
            }
        }

        /// <summary>
        /// Keeps the first point, then each point whose X or Z differs from the last kept point; Y
        /// is ignored. Example with (X,Z): (0,0),(0,0),(1,0),(1,0),(0,0) becomes (0,0),(1,0),(0,0).
        /// Only neighbours are compared, so a last point equal to the first is kept.
        /// </summary>
        private void RemoveCollinearPoints()
        {
            if (m_aPoints != null && 0 < m_aPoints.Length)
            {
                int iSize = m_aPoints.Length;
                List<Polygon3DPoint> listKeep = new List<Polygon3DPoint>(iSize);
                listKeep.Add(m_aPoints[0]);
                double dXKeep = m_aPoints[0].X;
                double dZKeep = m_aPoints[0].Z;
                for (int i = 1; i < iSize; i++)
                {
                    if (dXKeep != m_aPoints[i].X || dZKeep != m_aPoints[i].Z)
                    {
                        dXKeep = m_aPoints[i].X;
                        dZKeep = m_aPoints[i].Z;
                        listKeep.Add(m_aPoints[i]);
                    }
                }
                m_aPoints = listKeep.ToArray();
            }
        }

        /// <summary>
        /// Remove all points.
        /// </summary>
        public void Clear()
        {
            // An empty array leaves a count of 0, so CreateMesh builds no mesh afterward.
            SetDataPoints(new Polygon3DPoint[0]);
        }

        /// <summary>
        /// Drops both meshes and the cap triangles and flags the model matrix for rebuild; called
        /// whenever points, heights or material change.
        /// </summary>
        internal void ClearMesh()
        {
            m_meshMap = null;
            m_meshMapTransparent = null;
            m_bTransformationMatrixModelInitNeeded = true;
            m_aConvertedPoints = null;
        }

        /// <summary>
        /// Builds the prism mesh in local coordinates centred on m_pointAverageCoordinates. Without
        /// a renderer device, or with fewer than three points, m_meshMap stays null.
        /// </summary>
        internal void CreateMesh()
        {
            View3D view3D = Owner as View3D;
            m_meshMap = null;
            if (view3D == null || view3D.m_renderer == null || view3D.m_renderer.m_rd == null)
                return;
            // Axis objects may be null after deserialization or when the owner was set late, so
            // they are resolved here before any GetValue call below.
            if (m_axisXBase == null || m_axisYBase == null || m_axisZBase == null)
                UpdateAxisBinding();
            if (m_aPoints == null || m_aPoints.Length < 3)
                return;
            {
                m_meshMap = new GraphicsMesh();
                const MeshFormat3D meshFormatMap = MeshFormat3D.Triangle_PositionNormalColor;
                m_meshMap.Format = meshFormatMap;

                // Fills m_aLocalPoints and m_pointAverageCoordinates, which everything below
                // reads; IsDirectionNormalsNeeded must follow because it ear-cuts m_aLocalPoints.
                DoVerticesConversion(view3D);
                // The flag from the ear cutting picks which of two vertex orders the side-wall
                // triangles use below.
                bool bKeepNormal = IsDirectionNormalsNeeded();

                // Two caps of cap-triangle vertices, plus six vertices per edge with the closing
                // edge counted. Example: if a 4-point square ear-cuts into 2 triangles (6
                // vertices), the size is 6*2 + 4*6 = 36.
                int iVertexArraySize = m_aConvertedPoints.Length*2 + m_iPolygonPointCount*6;
                PointDouble3D[] aPointDouble3D = new PointDouble3D[iVertexArraySize];
                int iPointIndex = 0;
                int iTopBottomTriangleCount = m_aConvertedPoints.Length/3;
                float fTempAverageY = m_pointAverageCoordinates.m_fY;
                // Y values are taken relative to the centre Y, so the mesh straddles zero and the
                // model matrix adds the centre back.
                float fTempBottomYPosition = m_axisYBase.GetValue(m_dYMin, view3D.m_dimensions.m_fY) - fTempAverageY;
                float fTempTopYPosition = m_axisYBase.GetValue(m_dYMax, view3D.m_dimensions.m_fY) - fTempAverageY;
                int i;
                // Each cap triangle is written twice: at the top in order 0,2,1 and at the bottom
                // in order 0,1,2, so the two caps have opposite winding.
                for (i = 0; i < iTopBottomTriangleCount; i++)
                {
                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3].X;
                    aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3].Z;
                    iPointIndex++;

                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3 + 2].X;
                    aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3 + 2].Z;
                    iPointIndex++;

                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3 + 1].X;
                    aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3 + 1].Z;
                    iPointIndex++;

                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3].X;
                    aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3].Z;
                    iPointIndex++;

                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3 + 1].X;
                    aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3 + 1].Z;
                    iPointIndex++;

                    aPointDouble3D[iPointIndex].X = m_aConvertedPoints[i*3 + 2].X;
                    aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aConvertedPoints[i*3 + 2].Z;
                    iPointIndex++;
                }

                // Side walls for edge i to i+1, two triangles spanning bottom and top. With
                // bKeepNormal they are (bottom i, top i, bottom i+1) and (top i, top i+1, bottom
                // i+1); otherwise each has its last two vertices swapped, which reverses its
                // winding.
                for (i = 0; i < m_iPolygonPointCount - 1; i++)
                {
                    aPointDouble3D[iPointIndex].X = m_aLocalPoints[i].X;
                    aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i].Z;
                    iPointIndex++;
                    if (bKeepNormal)
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                    }
                    else
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i].Z;
                        iPointIndex++;
                    }

                    aPointDouble3D[iPointIndex].X = m_aLocalPoints[i].X;
                    aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i].Z;
                    iPointIndex++;
                    if (bKeepNormal)
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                    }
                    else
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[i + 1].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[i + 1].Z;
                        iPointIndex++;
                    }
                }


                //Last edges
                if (m_aPoints[0].X != m_aPoints[m_iPolygonPointCount - 1].X ||
                    m_aPoints[0].Z != m_aPoints[m_iPolygonPointCount - 1].Z)
                {
                    // The closing edge from the last point back to the first is added only when
                    // their X or Z differ; when the outline already repeats its first point, these
                    // six vertices are skipped and the array is shortened below.
                    int iLast = m_iPolygonPointCount - 1;
                    aPointDouble3D[iPointIndex].X = m_aLocalPoints[iLast].X;
                    aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aLocalPoints[iLast].Z;
                    iPointIndex++;
                    if (bKeepNormal)
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[iLast].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[iLast].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                    }
                    else
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[iLast].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[iLast].Z;
                        iPointIndex++;
                    }


                    aPointDouble3D[iPointIndex].X = m_aLocalPoints[iLast].X;
                    aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                    aPointDouble3D[iPointIndex].Z = m_aLocalPoints[iLast].Z;
                    iPointIndex++;
                    if (bKeepNormal)
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                    }
                    else
                    {
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempBottomYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                        aPointDouble3D[iPointIndex].X = m_aLocalPoints[0].X;
                        aPointDouble3D[iPointIndex].Y = fTempTopYPosition;
                        aPointDouble3D[iPointIndex].Z = m_aLocalPoints[0].Z;
                        iPointIndex++;
                    }
                }

                // Example: a square given as 5 points with the last equal to the first counts 5
                // points, so 30 wall vertices were reserved but only 24 written; the array is cut
                // to the written count.
                if (iPointIndex != aPointDouble3D.Length)
                {
                    Array.Resize(ref aPointDouble3D, iPointIndex);
                }

                // One diffuse colour from the material goes into every vertex, so a colour change
                // needs a rebuild, which ChildPropertyChanged triggers through ClearMesh.
                int iDiffuseColor = ConversionRoutines.SafeUInt32ToUIntToArgb(m_material.DiffuseColor).ToArgb();
                m_meshMap.m_aMeshVertices = new MeshVertexShaderInput[iPointIndex];
                for (int k = 0; k < iPointIndex; k++)
                {
                    m_meshMap.m_aMeshVertices[k].Position.X = (float) aPointDouble3D[k].X;
                    m_meshMap.m_aMeshVertices[k].Position.Y = (float) aPointDouble3D[k].Y;
                    m_meshMap.m_aMeshVertices[k].Position.Z = (float) aPointDouble3D[k].Z;
                    m_meshMap.m_aMeshVertices[k].DiffuseColor = iDiffuseColor;
                }

                // Normals are computed only after all positions are final.
                MeshRoutines.ComputeNormals(m_meshMap.m_aMeshVertices, true);


                // The owner is cached on first use so the camera position can be read for the
                // transparency sort.
                if (m_view3DOwner == null)
                {
                    m_view3DOwner = Owner as View3D;
                }
                if (m_view3DOwner != null && m_view3DOwner.m_camera != null)
                {
                    m_vectorCameraPosition = m_view3DOwner.m_camera.CameraPosition;
                }


                // Translucent materials get a separate copy whose triangles are reordered by
                // depth; the opaque mesh keeps its build order.
                if (m_material.D3DMaterial.Diffuse.Alpha < 1.0f)
                {
                    m_meshMapTransparent = new GraphicsMesh();
                    m_meshMapTransparent.Format = m_meshMap.Format;
                    m_meshMapTransparent.m_aMeshVertices = new MeshVertexShaderInput[iPointIndex];
                    Array.Copy(m_meshMap.m_aMeshVertices, m_meshMapTransparent.m_aMeshVertices, iPointIndex);
                    SortTrianglesByDepthInMesh(ref m_meshMapTransparent.m_aMeshVertices, view3D);
                }

                // Reached only after a completed build; the early returns above leave the flag
                // set.
                m_bTransformationMatrixModelInitNeeded = false;
            }
        }

        /// <summary>
        /// Reorders whole triangles (vertex triplets) and replaces the caller's array with the
        /// sorted one. The vertex count is taken as a multiple of three, as CreateMesh produces.
        /// </summary>
        private void SortTrianglesByDepthInMesh(ref MeshVertexShaderInput[] pObject, View3D pView3D)
        {
            if (pObject == null || pObject.Length < 1)
                return;

            int iVertexCount = pObject.Length;

            StructSortData[] aStructSortData = new StructSortData[iVertexCount/3];
            float fMinX, fMaxX, fMinY, fMaxY, fMinZ, fMaxZ;
            SharpDX.Vector3 vertexTemp;
            int jj;
            for (int i = 0; i < iVertexCount; i += 3)
            {
                fMinX = float.MaxValue;
                fMaxX = float.MinValue;
                fMinY = float.MaxValue;
                fMaxY = float.MinValue;
                fMinZ = float.MaxValue;
                fMaxZ = float.MinValue;

                //Calculate minimum and maximum X, Y, and Z values
                for (jj = i; jj < i + 3; jj++)
                {
                    vertexTemp = pObject[jj].Position;
                    if (vertexTemp.X < fMinX)
                        fMinX = vertexTemp.X;
                    if (fMaxX < vertexTemp.X)
                        fMaxX = vertexTemp.X;
                    if (vertexTemp.Y < fMinY)
                        fMinY = vertexTemp.Y;
                    if (fMaxY < vertexTemp.Y)
                        fMaxY = vertexTemp.Y;
                    if (vertexTemp.Z < fMinZ)
                        fMinZ = vertexTemp.Z;
                    if (fMaxZ < vertexTemp.Z)
                        fMaxZ = vertexTemp.Z;
                }
                aStructSortData[i/3] = new StructSortData();
                // The triangle position for the distance test is the centre of its axis-aligned
                // bounding box, not its centroid. Example: vertices (0,0,0), (4,0,0) and (0,2,0)
                // give (2,1,0).
                aStructSortData[i/3].m_vertexPoint = new SharpDX.Vector3((fMinX + fMaxX)/2,
                    (fMinY + fMaxY)/2, (fMinZ + fMaxZ)/2);
                // The first vertex's normal stands for the whole triangle in the facing test.
                aStructSortData[i/3].m_vertexNormal = pObject[i].Normal;
                aStructSortData[i/3].m_iIndexClosest = i;
            }
            List<StructSortData> listTemp = new List<StructSortData>(aStructSortData);
            // List.Sort is not stable, so triangles the comparer rates equal can come out in any
            // order.
            listTemp.Sort(PolygonComparer);
            List<MeshVertexShaderInput> listTempOut = new List<MeshVertexShaderInput>(iVertexCount);
            int iSize = listTemp.Count;
            for (int ii = 0; ii < iSize; ii++)
            {
                // Each key's index points to the first vertex of its triangle, so the three
                // vertices move together and winding is kept.
                listTempOut.Add(pObject[listTemp[ii].m_iIndexClosest]);
                listTempOut.Add(pObject[listTemp[ii].m_iIndexClosest + 1]);
                listTempOut.Add(pObject[listTemp[ii].m_iIndexClosest + 2]);
            }
            pObject = listTempOut.ToArray();
        }

        /// <summary>
        /// Orders triangles for back-to-front drawing. A triangle whose normal has a negative dot
        /// product with the camera position vector goes before one whose dot product is zero or
        /// positive. Otherwise the one farther from the camera goes first. Example: centres 8 and 5
        /// units away put the 8-unit triangle earlier.
        /// </summary>
        private int PolygonComparer(StructSortData pFirst, StructSortData pSecond)
        {
            float dotResultFirst = SharpDX.Vector3.Dot(pFirst.m_vertexNormal, m_vectorCameraPosition);
            float dotResultSecond = SharpDX.Vector3.Dot(pSecond.m_vertexNormal, m_vectorCameraPosition);
            if (dotResultFirst < 0 && 0 <= dotResultSecond)
            {
                return -1;
            }
            if (dotResultSecond < 0 && 0 <= dotResultFirst)
            {
                return 1;
            }

            float lengthFirst = SharpDX.Vector3.Distance(pFirst.m_vertexPoint, m_vectorCameraPosition);
            float lengthSecond = SharpDX.Vector3.Distance(pSecond.m_vertexPoint, m_vectorCameraPosition);
            if (lengthFirst < lengthSecond)
            {
                return 1;
            }
            if (lengthFirst == lengthSecond)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Converts the outline's X and Z to local coordinates through the view and centres them on
        /// their bounding box. The centre, with the midpoint of YMin and YMax as Y, is recorded in
        /// m_pointAverageCoordinates. Does nothing for a null view or no points, which leaves the
        /// earlier local points in place.
        /// </summary>
        private void DoVerticesConversion(View3DBase pView3DBase)
        {
            int iInputPointCount = m_aPoints != null ? m_aPoints.Length : 0;
            if (pView3DBase == null || iInputPointCount < 1)
                return;

            // Y of each input stays at its default; only X and Z of the outline are converted
            // here, and the height comes from YMin and YMax.
            PointDouble3D[] aInputPoints = new PointDouble3D[iInputPointCount];
            int ii;
            for (ii = 0; ii < iInputPointCount; ii++)
            {
                aInputPoints[ii].X = m_aPoints[ii].X;
                aInputPoints[ii].Z = m_aPoints[ii].Z;
            }
            SharpDX.Vector3[] aVerticesVector =
                pView3DBase.ConvertModelCoordinatesToLocal(aInputPoints, m_axisXBase, m_axisYBase, m_axisZBase, iInputPointCount);


            float fMinX = float.MaxValue;
            float fMinZ = float.MaxValue;
            float fMaxX = float.MinValue;
            float fMaxZ = float.MinValue;

            for (int iIndex = 0; iIndex < iInputPointCount; iIndex++)
            {
                if (aVerticesVector[iIndex].X < fMinX)
                    fMinX = aVerticesVector[iIndex].X;
                if (fMaxX < aVerticesVector[iIndex].X)
                    fMaxX = aVerticesVector[iIndex].X;

                if (aVerticesVector[iIndex].Z < fMinZ)
                    fMinZ = aVerticesVector[iIndex].Z;
                if (fMaxZ < aVerticesVector[iIndex].Z)
                    fMaxZ = aVerticesVector[iIndex].Z;
            }

            //Calculate center of the object in 3D
            float fCenterX = (fMinX + fMaxX)/2;
            float fCenterZ = (fMinZ + fMaxZ)/2;

            // Example: converted X running from -2 to 6 gives a centre of 2, so the local X values
            // span -4 to 4.
            m_aLocalPoints = new Polygon3DPoint[iInputPointCount];
            for (int iIndex = 0; iIndex < iInputPointCount; iIndex++)
            {
                //Calculate translation to bring to center of 3D graphics manager
                m_aLocalPoints[iIndex].X = aVerticesVector[iIndex].X - fCenterX;
                m_aLocalPoints[iIndex].Z = aVerticesVector[iIndex].Z - fCenterZ;
            }

            // Centre Y is the midpoint of the converted YMin and YMax; CreateMesh subtracts it
            // from both, so the caps sit at equal distances above and below zero.
            float iCenterY = (m_axisYBase.GetValue(m_dYMin, pView3DBase.m_dimensions.m_fY) +
                        m_axisYBase.GetValue(m_dYMax, pView3DBase.m_dimensions.m_fY))/2;
            m_pointAverageCoordinates = new PointFloatXYZ(this, fCenterX, iCenterY, fCenterZ);
        }

        /// <summary>
        /// Rebuilds m_mModel from the rotation and the shape centre, then refreshes the world-space
        /// copies used for picking. Call it after CreateMesh, which sets the centre; with a null
        /// centre the previous matrix is kept.
        /// </summary>
        internal void UpdateTransformationMatrix(View3D pView3D)
        {
            if (m_pointAverageCoordinates != null)
            {
                // Rotation is stored in degrees and converted to radians; Y supplies yaw, X pitch
                // and Z roll.
                SharpDX.Matrix rotationTransform =
                    SharpDX.Matrix.RotationYawPitchRoll((float) (Math.PI*m_rotation.m_dY/180.0),
                        (float) (Math.PI*m_rotation.m_dX/180.0), (float) (Math.PI*m_rotation.m_dZ/180.0));
                SharpDX.Matrix scaleTransform = SharpDX.Matrix.Scaling(1.0f, 1.0f, 1.0f);
                // SharpDX multiplies row vectors on the left, so vertices are scaled, then rotated
                // about the local origin (the shape centre), then moved to the centre.
                m_mModel = scaleTransform * rotationTransform* SharpDX.Matrix.Translation(m_pointAverageCoordinates.m_fX, m_pointAverageCoordinates.m_fY,
                    m_pointAverageCoordinates.m_fZ);
            }
            // Without this call the picking copies would keep the old matrix.
            UpdateTransformedVertices();
        }

        /// <summary>
        /// Ear-cuts the local outline, read as 2D points with Z used as Y, into cap triangles
        /// stored in m_aConvertedPoints, and returns the direction flag that DoEarCutting reports.
        /// </summary>
        private bool IsDirectionNormalsNeeded()
        {
            PointDouble2D[] aVertices = new PointDouble2D[m_iPolygonPointCount];
            int ii;
            for (ii = 0; ii < m_iPolygonPointCount; ii++)
            {
                aVertices[ii].X = m_aLocalPoints[ii].X;
                aVertices[ii].Y = m_aLocalPoints[ii].Z;
            }
            m_vectorConvertedResult.Clear();
            bool bNormalDirection = false;
            MapConverter converter = new MapConverter(true);
            converter.DoEarCutting(aVertices, m_vectorConvertedResult, out bNormalDirection);
            int iPointCount = m_vectorConvertedResult.Count;
            m_aConvertedPoints = new Polygon3DPoint[iPointCount];
            for (int i = 0; i < iPointCount; i++)
            {
                // Ear-cut Y is mapped back to Z.
                m_aConvertedPoints[i].X = m_vectorConvertedResult[i].X;
                m_aConvertedPoints[i].Z = m_vectorConvertedResult[i].Y;
            }
            m_vectorConvertedResult.Clear(); //Do not store data unnecessarily
            return bNormalDirection;
        }

        /// <summary>
        /// Resolves each binding to the owner's primary or secondary axis object. Does nothing
        /// without an owner; the owner is expected to be a View3D.
        /// </summary>
        private void UpdateAxisBinding()
        {
            if (Owner != null)
            {
                View3D view3D = Owner as View3D;

                if (m_xAxisBinding == Axis3DBinding.Primary)
                    m_axisXBase = view3D.m_XAxisPrimary3D;
                else
                    m_axisXBase = view3D.m_XAxisSecondary3D;

                if (m_yAxisBinding == Axis3DBinding.Primary)
                    m_axisYBase = view3D.m_YAxisPrimary3D;
                else
                    m_axisYBase = view3D.m_YAxisSecondary3D;

                if (m_zAxisBinding == Axis3DBinding.Primary)
                    m_axisZBase = view3D.m_ZAxisPrimary3D;
                else
                    m_axisZBase = view3D.m_ZAxisSecondary3D;
            }
        }

        /// <summary>
        /// Transforms each mesh vertex by m_mModel into the picking buffer that matches the mesh's
        /// vertex format: the normal-format array when present, else the plain array. Does nothing
        /// before a mesh exists.
        /// </summary>
        internal void UpdateTransformedVertices()
        {
            if (m_meshMap == null)
                return;

            if (m_meshMap.m_aMeshVerticesNormal != null)
            {
                int iVertexCount = m_meshMap.m_aMeshVerticesNormal.Length;
                // The buffer is reused while the vertex count stays the same and reallocated when
                // it changes.
                if (iVertexCount != m_aVectorVerticesMouseOver.Length)
                {
                    m_aVectorVerticesMouseOver = new SharpDX.Vector3[iVertexCount];
                }
                MeshVertexPositionNormalShaderInput[] aVertices = m_meshMap.m_aMeshVerticesNormal;

                for (int ii = 0; ii < iVertexCount; ii++)
                {
                    // Vector3.Transform returns a Vector4; only X, Y and Z are kept, with no
                    // division by W, which stays 1 for this rotation and translation matrix.
                    m_vector4Temp = SharpDX.Vector3.Transform(aVertices[ii].Position, m_mModel);
                    m_aVectorVerticesMouseOver[ii].X = m_vector4Temp.X;
                    m_aVectorVerticesMouseOver[ii].Y = m_vector4Temp.Y;
                    m_aVectorVerticesMouseOver[ii].Z = m_vector4Temp.Z;
                }
            }
            else if (m_meshMap.m_aMeshVertices != null)
            {
                int iVertexCount = m_meshMap.m_aMeshVertices.Length;
                if (iVertexCount != m_aVectorVerticesMouseOver2.Length)
                {
                    m_aVectorVerticesMouseOver2 = new SharpDX.Vector3[iVertexCount];
                }
                MeshVertexShaderInput[] aVertices = m_meshMap.m_aMeshVertices;

                for (int ii = 0; ii < iVertexCount; ii++)
                {
                    m_vector4Temp = SharpDX.Vector3.Transform(aVertices[ii].Position, m_mModel);
                    m_aVectorVerticesMouseOver2[ii].X = m_vector4Temp.X;
                    m_aVectorVerticesMouseOver2[ii].Y = m_vector4Temp.Y;
                    m_aVectorVerticesMouseOver2[ii].Z = m_vector4Temp.Z;
                }
            }
        }

        /// <summary>
        /// Process relayed child property change.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Material colour and transparency are baked into the mesh, so a change relayed by the
            // material discards it. The change is then passed upward with this polygon as relayer.
            if (relayer is Material3D)
            {
                ClearMesh();
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Set subnode owner to ChartObject.
        /// </summary>
        /// <returns>True if changes performed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // A changed owner flags the model matrix for rebuild; the rotation is re-parented and
            // the axis objects are re-resolved against the new owner. The result is true if either
            // owner update reported a change.
            bool bRet = base.SetSubNodeOwners(ownerNode);
            if (bRet)
            {
                m_bTransformationMatrixModelInitNeeded = true;
            }
            bRet |= m_rotation.SetSubNodeOwners(this);
            UpdateAxisBinding();
            return bRet;
        }

        /// <summary>
        /// Tests the pick ray against each triangle of the world-space copy that matches the mesh
        /// format, and returns true with the nearest hit distance. With no mesh, mouse interaction
        /// off or no hit, it returns false with pDistance at float.MaxValue.
        /// </summary>
        internal bool DoMouseOverRayCastForAll(int iMouseX, int iMouseY, SharpDX.Ray objectRay, out float pDistance)
        {
            pDistance = float.MaxValue;
            if (m_meshMap == null)
                return false;
            if (!m_bMouseInteraction)
                return false;
            float fTempResult = 0.0f;
            float fMinimumDistance = float.MaxValue;
            if (m_meshMap.m_aMeshVerticesNormal != null)
            {
                // Triangles are consecutive triplets of the copy, which UpdateTransformedVertices
                // must have refreshed after the mesh or matrix changed.
                int iTriangleCount = m_aVectorVerticesMouseOver.Length/3;
                for (int ii = 0; ii < iTriangleCount; ii++)
                {
                    if (MeshRoutines.RayIntersectsTriangle(ref objectRay, ref m_aVectorVerticesMouseOver[ii*3],
                        ref m_aVectorVerticesMouseOver[ii*3 + 1], ref m_aVectorVerticesMouseOver[ii*3 + 2], out fTempResult))
                    {
                        pDistance = fTempResult;
                        if (fTempResult < fMinimumDistance)
                            fMinimumDistance = fTempResult;
                    }
                }
            }
            else if (m_meshMap.m_aMeshVertices != null)
            {
                int iTriangleCount = m_aVectorVerticesMouseOver2.Length/3;
                for (int ii = 0; ii < iTriangleCount; ii++)
                {
                    if (MeshRoutines.RayIntersectsTriangle(ref objectRay, ref m_aVectorVerticesMouseOver2[ii*3],
                        ref m_aVectorVerticesMouseOver2[ii*3 + 1], ref m_aVectorVerticesMouseOver2[ii*3 + 2], out fTempResult))
                    {
                        pDistance = fTempResult;
                        if (fTempResult < fMinimumDistance)
                            fMinimumDistance = fTempResult;
                    }
                }
            }
            // Any hit lowers the minimum below float.MaxValue, so this separates hit from miss.
            if (fMinimumDistance != float.MaxValue)
            {
                pDistance = fMinimumDistance;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mouse event.
        /// </summary>
        internal virtual bool HandleMouseObjectStatusChange(MouseEventArgs pArgs, MouseEventType eventType,
            SharpDX.Ray pickRay,
            IsNearType pTest)
        {
            // With interaction off the state is forced to Idle and no change is reported.
            if (!m_bMouseInteraction)
            {
                m_objectState = ObjectMouseState.Idle;
                return false;
            }

            if (Owner == null || ControlExtension == null || ControlExtension.m_rd == null)
                return false;

            m_mouseEventArguments = pArgs;
            m_mouseEventType = eventType;
            int iMouseX = ControlExtension.MouseX;
            int iMouseY = ControlExtension.MouseY;
            m_statusChanged = false;

            // On mouse down the last and current positions are the same point; on other events the
            // last position is the previous current one, giving the movement since the last call.
            if (eventType == MouseEventType.MouseDown)
            {
                m_iLastMouseX = iMouseX;
                m_iLastMouseY = iMouseY;
            }
            else
            {
                m_iLastMouseX = m_iMouseX;
                m_iLastMouseY = m_iMouseY;
            }
            m_iMouseX = iMouseX;
            m_iMouseY = iMouseY;
            m_objectStatePrevious = m_objectState;
            // Always and Never set the over flag without a ray test; Verifying casts the pick ray
            // against the mesh.
            if (pTest == IsNearType.Always)
            {
                m_bMouseOver = true;
            }
            if (pTest == IsNearType.Never)
            {
                m_bMouseOver = false;
            }
            if (pTest == IsNearType.Verifying)
            {
                float dummyDist = 0.0f;
                m_bMouseOver = DoMouseOverRayCastForAll(m_iMouseX, m_iMouseY, pickRay, out dummyDist);
            }

            if (m_bMouseOver)
            {
                HandleMouseOver();
            }
            else
            {
                HandleMouseNotOver();
            }
            // The change flag accumulates; the return value reports only this call's change
            // between the saved state and the one set by HandleMouseOver or HandleMouseNotOver.
            m_statusChanged |= (m_objectStatePrevious != m_objectState);
            return (m_objectStatePrevious != m_objectState);
        }

        /// <summary>
        /// Return string representation.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string rather than a description.
            return "";
        }

        [Description("Rotation of polygon.")]
        public PointDoubleXYZ Rotation
        {
            get { return m_rotation; }
            set
            {
                // The setter itself does not clear the mesh; rotation enters only through
                // m_mModel.
                SetRotation(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue(Axis3DBinding.Primary)]
        [Description("X axis binding.")]
        public Axis3DBinding XAxisBinding
        {
            get { return m_xAxisBinding; }
            set
            {
                // When the owner is a View3D the axis object is resolved at once; the setter does
                // not clear the mesh itself.
                SetXAxisBinding(value);
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Y axis binding.")]
        public Axis3DBinding YAxisBinding
        {
            get { return m_yAxisBinding; }
            set
            {
                SetYAxisBinding(value);
                ChildPropertyChanged(this, this, 4192u, "");
            }
        }

        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Z axis binding.")]
        public Axis3DBinding ZAxisBinding
        {
            get { return m_zAxisBinding; }
            set
            {
                SetZAxisBinding(value);
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        [Description("Material.")]
        public Material3D Material
        {
            get { return m_material; }
            set
            {
                // A null value gives a new default material through SetMaterial3D.
                SetMaterial3D(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("Series points.")]
        public Polygon3DPoint[] Points
        {
            get { return m_aPoints; }
            set
            {
                // Setting points clears the mesh through SetDataPoints; the getter returns the
                // stored array after duplicate removal, not necessarily the array passed in.
                SetDataPoints(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [DefaultValue(typeof(double), "0")]
        [Description("YMin.")]
        public double YMin
        {
            get { return m_dYMin; }
            set
            {
                // The heights enter the mesh vertex positions and the centre, so changing them
                // forces a rebuild.
                m_dYMin = value;
                ClearMesh();
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("YMax.")]
        [DefaultValue(typeof(double), "50")]
        public double YMax
        {
            get { return m_dYMax; }
            set
            {
                // Same as YMin: the top cap position and the centre Y depend on it, so the mesh is
                // dropped.
                m_dYMax = value;
                ClearMesh();
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("Visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                // Visibility does not touch the mesh, so toggling it needs no rebuild.
                m_bVisible = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
    }
}
