/*
 * Builds a renderable prism from a polygon outline in the X–Z plane. The outline is extruded
 * between YMin and YMax into a top cap, a bottom cap and side walls, all as one triangle list.
 * Dependency-property callbacks copy new values into m_ fields, then either drop the cached
 * geometry through MarkCurrentDataArrayStateAsChanged or only notify the owning view.
 * EnsureThatPrimitiveDataIsValid rebuilds the vertices around the polygon's center, and
 * RecalculatePositions builds the rotation-and-translation matrix. UpdateTransformedVertices
 * applies that matrix to fill the world-space buffers that IsUnderMouse and AcceptMouse test
 * against the mouse ray.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using SharpDX;
using PointDouble3D = Arction.RenderingDefinitions.PointDouble3D;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Rectangle in 3D.
    /// </summary>
    [global::System.Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Rectangle in 3D.")]
    public partial class Polygon3D : MouseItemBase
    {
        /// <summary>
        /// Rotation in degrees about each axis; RecalculatePositions turns m_dY into yaw, m_dX into
        /// pitch and m_dZ into roll.
        /// </summary>
        internal PointDoubleXYZ m_rotation;
        /// <summary>
        /// Binding choices cached from the dependency properties; they decide whether m_axisX,
        /// m_axisY and m_axisZ point at the owner's primary or secondary axes.
        /// </summary>
        internal Axis3DBinding m_xAxisBinding = Axis3DBinding.Primary;
        internal Axis3DBinding m_yAxisBinding = Axis3DBinding.Primary;
        internal Axis3DBinding m_zAxisBinding = Axis3DBinding.Primary;
        /// <summary>
        /// Material whose DiffuseColor is copied into every vertex color, so any change to it needs
        /// a geometry rebuild.
        /// </summary>
        internal Material3D m_material;
        /// <summary>
        /// Outline points after FilterPoints has dropped consecutive X/Z duplicates; only X and Z
        /// are read, and the height comes from m_dYMin and m_dYMax.
        /// </summary>
        internal Polygon3DPoint[] m_aPoints;
        /// <summary>
        /// Outline converted to relative axis space and shifted so its X/Z bounding box is centered
        /// at the origin; filled by CalculatePositionSphere2D and read by FillTriangles and the
        /// wall loops.
        /// </summary>
        [NonSerialized]
        internal Polygon3DPoint[] m_aTriangulationPolygonPoints2D;
        /// <summary>
        /// Extrusion range in axis values; the defaults match the YMin and YMax dependency property
        /// defaults of 0 and 50.
        /// </summary>
        internal double m_dYMin = 0;
        internal double m_dYMax = 50;
        internal bool m_bVisible = true;
        /// <summary>
        /// Axes looked up on the owner View3D according to the binding fields; all three must be
        /// set before outline points can be converted to relative coordinates.
        /// </summary>
        [NonSerialized]
        internal Axis3DBase m_axisX;
        [NonSerialized]
        internal Axis3DBase m_axisY;
        [NonSerialized]
        internal Axis3DBase m_axisZ;
        /// <summary>
        /// Geometry rebuilt by EnsureThatPrimitiveDataIsValid, where null means a rebuild is due.
        /// The solid copy is only built while the material's diffuse alpha is below 255.
        /// </summary>
        [NonSerialized]
        internal PrimitiveData m_primitiveData;
        [NonSerialized]
        internal PrimitiveData m_primitiveDataSolid;
        /// <summary>
        /// Object-to-view transform: rotation about the polygon's center followed by translation to
        /// m_offsetCenter3D.
        /// </summary>
        [NonSerialized]
        internal Matrix m_matrix = Matrix.Identity;
        /// <summary>
        /// Raised whenever the vertex data is out of date and cleared at the end of a complete
        /// rebuild.
        /// </summary>
        [NonSerialized]
        internal bool m_bNeedsToUpdatePositions = true;
        internal object m_lockDataPoints = new object(); // Lock for data arrays, which might have cross-thread access.
        /// <summary>
        /// Length of m_aPoints after filtering, or zero when it is null; the vertex count and the
        /// wall loops depend on it.
        /// </summary>
        [NonSerialized]
        internal int m_iPointCount;
        /// <summary>
        /// Scratch list handed to the triangulator; FillTriangles clears it before and after each
        /// use.
        /// </summary>
        [NonSerialized]
        internal System.Collections.Generic.List<PointDouble2D> m_aTriangles = new System.Collections.Generic.List<PointDouble2D>();

        /// <summary>
        /// Triangulated cap vertices, read as three per triangle, with X and Z in the recentered
        /// relative space; null marks the outline as not yet triangulated.
        /// </summary>
        [NonSerialized]
        internal Polygon3DPoint[] m_aTriangles2D;

        /// <summary>
        /// Center of the prism in relative space: the bounding-box middle in X and Z, and the
        /// midpoint of the YMin and YMax heights in Y.
        /// </summary>
        [NonSerialized]
        internal PointFloatXYZ m_offsetCenter3D = new PointFloatXYZ();
        /// <summary>
        /// World-space positions for hit testing. They start with length 1, so until
        /// UpdateTransformedVertices resizes them, the ray test checks 1 / 3 = 0 triangles.
        /// </summary>
        [NonSerialized]
        private SharpDX.Vector3[] m_inputVertexBuffer = new SharpDX.Vector3[1];
        [NonSerialized]
        private SharpDX.Vector3[] m_inputVertexBufferSolid = new SharpDX.Vector3[1];
        /// <summary>
        /// Owner view, looked up once and then used to read the camera look-at point after each
        /// rebuild.
        /// </summary>
        [NonSerialized]
        private View3D m_viewForCulling;
        [NonSerialized]
        private SharpDX.Vector3 m_relativePositionForCulling;
        /// <summary>
        /// Scratch field holding each Vector3.Transform result; the matrix is a rotation plus
        /// translation, so only X, Y and Z are copied and W is dropped.
        /// </summary>
        [NonSerialized]
        private Vector4 homogeneousVertex;

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon3D()
        {
            // With no owner, the axis lookup inside Construct returns early, so the axes are
            // resolved later when SetSubNodeOwners runs.
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon3D(View3D owner)
            :
            base(owner)
        {
            // The fields already hold these values, so if the binding callbacks run they return
            // early; Construct then looks the axes up.
            this.SetCurrentValue(XAxisBindingProperty, m_xAxisBinding);
            this.SetCurrentValue(YAxisBindingProperty, m_yAxisBinding);
            this.SetCurrentValue(ZAxisBindingProperty, m_zAxisBinding);
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            :
            base(owner)
        {
            // Fields are written before SetCurrentValue, so the binding callbacks see equal values
            // and skip their work; Construct then resolves all three axes at once.
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;
            this.SetCurrentValue(XAxisBindingProperty, m_xAxisBinding);
            this.SetCurrentValue(YAxisBindingProperty, m_yAxisBinding);
            this.SetCurrentValue(ZAxisBindingProperty, m_zAxisBinding);
            Construct();
        }

        #region Callback actions for dependency properties

        /// <summary>
        /// Every callback here follows one pattern: cast the object, return when the new value
        /// equals the cached field, otherwise store it and notify the owner with a flag value. The
        /// equality check also ends the loop when this class pushes its own field back through
        /// SetCurrentValue.
        /// </summary>
        internal static void RotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            PointDoubleXYZ newPoints = (PointDoubleXYZ)e.NewValue;

            if (t.m_rotation == newPoints)
                return;

            // Rotation only changes the transform matrix, so the vertex data is kept.
            t.SetRotation(newPoints);
            t.NotifyViewOfChanges(0u);
        }

        internal static void XAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            Axis3DBinding newPoints = (Axis3DBinding)e.NewValue;

            if (t.m_xAxisBinding == newPoints)
                return;

            // Points m_axisX at the newly bound axis; the flag value passed on is left for the
            // view to act on.
            t.SetXAxisBinding(newPoints);
            t.NotifyViewOfChanges(96u);
        }

        internal static void YAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            Axis3DBinding newPoints = (Axis3DBinding)e.NewValue;

            if (t.m_yAxisBinding == newPoints)
                return;

            // Same pattern for Y; YMin and YMax are converted through this axis when the geometry
            // is built.
            t.SetYAxisBinding(newPoints);
            t.NotifyViewOfChanges(4192u);
        }

        internal static void ZAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            Axis3DBinding newPoints = (Axis3DBinding)e.NewValue;

            if (t.m_zAxisBinding == newPoints)
                return;

            t.SetZAxisBinding(newPoints);
            t.NotifyViewOfChanges(96u);
        }

        internal static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            Material3D newPoints = (Material3D)e.NewValue;

            if (t.m_material == newPoints)
                return;

            // DiffuseColor is copied into every vertex, so the geometry is dropped and rebuilt.
            t.SetMaterial(newPoints);
            t.MarkCurrentDataArrayStateAsChanged();
            t.NotifyViewOfChanges(0u);
        }

        internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            Polygon3DPoint[] newPoints = (Polygon3DPoint[])e.NewValue;

            if (t.m_aPoints == newPoints)
                return;

            // SetPoints filters the array and invalidates the geometry inside the data lock.
            t.SetPoints(newPoints);
            t.NotifyViewOfChanges(32u);
        }

        internal static void YMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            double value = (double)e.NewValue;

            if (t.m_dYMin == value)
                return;

            // The YMin height is written into the vertex positions, so a new value forces a
            // rebuild.
            t.m_dYMin = value;
            t.MarkCurrentDataArrayStateAsChanged();
            t.NotifyViewOfChanges(0u);
        }

        internal static void YMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            double value = (double)e.NewValue;

            if (t.m_dYMax == value)
                return;

            // Same as YMin: the other cap's height is written into the vertices.
            t.m_dYMax = value;
            t.MarkCurrentDataArrayStateAsChanged();
            t.NotifyViewOfChanges(0u);
        }

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Polygon3D t = (Polygon3D)d;
            bool value = (bool)e.NewValue;

            if (t.m_bVisible == value)
                return;

            // Visibility needs no geometry change, only a notice to the view.
            t.m_bVisible = value;
            t.NotifyViewOfChanges(0u);
        }

        #endregion

        /// <summary>
        /// Construction routines
        /// </summary>
        protected virtual void Construct()
        {
            // Material and rotation objects are created first so neither property starts out null;
            // the axis lookup needs only the bindings and the owner.
            CreateProperMaterialObject();
            CreateProperRotation();
            EnsureProperInitializationForSeriesAndAxesBindings();
        }

        private void CreateProperMaterialObject()
        {
            // Creates a material owned by this polygon and pushes it into MaterialProperty;
            // MaterialChanged then finds the same object in m_material and returns.
            m_material = new Material3D(this);
            this.SetCurrentValue(MaterialProperty, m_material);
        }

        private void CreateProperRotation()
        {
            // Zero rotation on all three axes gives an identity rotation in RecalculatePositions.
            m_rotation = new PointDoubleXYZ(this, 0, 0, 0);
            this.SetCurrentValue(RotationProperty, m_rotation);
        }

        #region Property interface stuff

        private void SetRotation(PointDoubleXYZ value)
        {
            // A null rotation is replaced by a fresh zero rotation, so m_rotation stays non-null
            // for RecalculatePositions and SetSubNodeOwners.
            m_rotation = value;

            if (m_rotation != null)
            {
                // Adopts the new object so that its changes are relayed to this polygon.
                m_rotation.SetSubNodeOwners(this);
            }
            else
            {
                CreateProperRotation();
            }
        }

        private void SetXAxisBinding(Axis3DBinding value)
        {
            // Without a View3D owner, only the binding is stored and the axis is resolved later.
            // Primary selects the primary axis, and any other value selects the secondary one.
            m_xAxisBinding = value;
            View3D view3D = this.m_owner as View3D;
            if (view3D == null)
                return;
            if (m_xAxisBinding == Axis3DBinding.Primary)
                m_axisX = view3D.m_XAxisPrimary3D;
            else
                m_axisX = view3D.m_XAxisSecondary3D;
        }

        private void SetYAxisBinding(Axis3DBinding value)
        {
            m_yAxisBinding = value;
            View3D view3D = this.m_owner as View3D;
            if (view3D == null)
                return;
            if (m_yAxisBinding == Axis3DBinding.Primary)
                m_axisY = view3D.m_YAxisPrimary3D;
            else
                m_axisY = view3D.m_YAxisSecondary3D;
        }

        private void SetZAxisBinding(Axis3DBinding value)
        {
            m_zAxisBinding = value;
            View3D view3D = this.m_owner as View3D;
            if (view3D == null)
                return;
            if (m_zAxisBinding == Axis3DBinding.Primary)
                m_axisZ = view3D.m_ZAxisPrimary3D;
            else
                m_axisZ = view3D.m_ZAxisSecondary3D;
        }

        private void SetMaterial(Material3D value)
        {
            // Null is replaced with a new default material, which keeps m_material non-null for
            // the vertex color and transparency reads.
            m_material = value;

            if (m_material != null)
            {
                m_material.SetSubNodeOwners(this);
            }
            else
            {
                CreateProperMaterialObject();
            }
        }

        private void SetPoints(Polygon3DPoint[] aValues)
        {
            // Protect data arrays from cross-thread access.
            lock (m_lockDataPoints)
            {
                // Assignment, filtering, counting and invalidation all happen in one locked block,
                // so the array and m_iPointCount change together for any code that takes the same
                // lock.
                m_aPoints = aValues;
                FilterPoints();
                if (m_aPoints != null)
                    m_iPointCount = m_aPoints.Length;
                else
                    m_iPointCount = 0;

                MarkCurrentDataArrayStateAsChanged();
            }
        }

        /// <summary>
        /// Clear chart.
        /// </summary>
        public void Clear()
        {
            // Swaps in an empty array and pushes it into PointsProperty. PointsChanged then finds
            // the same array in m_aPoints and returns, so the notice is sent here directly.
            SetPoints(new Polygon3DPoint[0]);            
            this.SetCurrentValue(PointsProperty, m_aPoints);
            NotifyViewOfChanges(32u);
        }

        /// <summary>
        /// Filters out same points, so triangulation works faster and renders well as well.
        /// </summary>
        private void FilterPoints()
        {
            // Only neighbors are compared, by X and Z, and Y is ignored. For example, (0,0),
            // (0,0), (1,0), (0,0) becomes (0,0), (1,0), (0,0), because the last point differs from
            // its own neighbor. Null and empty arrays are left as they are.
            if (m_aPoints != null && m_aPoints.Length > 0)
            {
                int pointCount = m_aPoints.Length;
                System.Collections.Generic.List<Polygon3DPoint> list = new System.Collections.Generic.List<Polygon3DPoint>(pointCount);
                list.Add(m_aPoints[0]);
                double tempX = m_aPoints[0].X;
                double tempZ = m_aPoints[0].Z;
                for (int i = 1; i < pointCount; i++)
                {
                    if (tempX != m_aPoints[i].X || tempZ != m_aPoints[i].Z)
                    {
                        tempX = m_aPoints[i].X;
                        tempZ = m_aPoints[i].Z;
                        list.Add(m_aPoints[i]);
                    }
                }

                m_aPoints = list.ToArray();
                // Publishing the filtered array re-enters PointsChanged, which returns because
                // m_aPoints already holds it.
                this.SetCurrentValue(PointsProperty, m_aPoints);
            }
        }
        
        #endregion

        #region m_bNeedsToUpdatePositions handling

        /// <summary>
        /// Changes to points, heights or material all come through here; the next
        /// EnsureThatPrimitiveDataIsValid call rebuilds both buffers and the triangulation.
        /// </summary>
        internal void MarkCurrentDataArrayStateAsChanged()
        {
            // Release resources (if any). They will be created back at EnsurePrimitives.
            m_primitiveData = null;
            m_primitiveDataSolid = null;

            // Mark data set as changed.
            m_bNeedsToUpdatePositions = true;

            // Mark as untriangulated.
            m_aTriangles2D = null;
        }

        internal void EnsureThatPrimitiveDataIsValid()
        {
            // Rebuilds the triangle list in steps: recenter the outline, triangulate it, write
            // both caps and the side walls, then set colors and flat normals. m_primitiveData is
            // left null when there is no render device or when fewer than three filtered points
            // remain.
            View3D view3D = this.m_owner as View3D;
            // Ensure we have recent data
            m_primitiveData = null;

            if (view3D == null || view3D.m_graphics == null || view3D.m_graphics.m_rd == null)
                return;

            // The axes can be missing when the owner was set after construction, so they are
            // looked up again before any conversion.
            if (m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                EnsureProperInitializationForSeriesAndAxesBindings();
            }
            if (m_aPoints == null || m_aPoints.Length < 3)
                return;


            m_primitiveData = new PrimitiveData();
            m_primitiveData.PrimitiveType = PrimitiveType.TriangleList;

            CalculatePositionSphere2D(view3D);

            bool bE = FillTriangles();

            const int iTopAndBottomTriangleGeometryCount = 2;
            // Each cap repeats the triangulated vertices, and each outline edge takes two
            // triangles, or six vertices. A four-point open outline triangulated into two
            // triangles gives 6 * 2 + 4 * 6 = 36: 12 cap vertices, three edges of 6 and a closing
            // edge of 6. When the first and last points match, the closing edge is skipped and the
            // array is trimmed afterwards.
            int iVertexCount = (m_aTriangles2D.Length * iTopAndBottomTriangleGeometryCount) + (m_iPointCount * 6);

            PointDouble3D[] aPoints = new PointDouble3D[iVertexCount];
            int iVertexIndex = 0;

            // Create top and bottom.
            int iTriangleCount = m_aTriangles2D.Length / 3;
            
           
            // Both heights are shifted by the prism's center Y so the vertices sit around the
            // origin; the matrix translation moves them back. dHold holds the relative YMin height
            // and dYMin holds the relative YMax height.
            float vYOffset = m_offsetCenter3D.m_fY;
            float dHold = m_axisY.ConvertToRelative(m_dYMin, view3D.m_dimensions.m_fY) - vYOffset;
            float dYMin = m_axisY.ConvertToRelative(m_dYMax, view3D.m_dimensions.m_fY) - vYOffset;

            // Each pass writes two triangles. The first lies at the YMax height with vertex order
            // 0, 2, 1, and the second at the YMin height with order 0, 1, 2, so the two caps are
            // wound in opposite directions.
            for (int iTempIndex = 0; iTempIndex < iTriangleCount; iTempIndex++)
            {
                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3].X;
                aPoints[iVertexIndex].Y = dYMin;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3].Z;
                iVertexIndex++;

                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3 + 2].X;
                aPoints[iVertexIndex].Y = dYMin;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3 + 2].Z;
                iVertexIndex++;

                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3 + 1].X;
                aPoints[iVertexIndex].Y = dYMin;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3 + 1].Z;
                iVertexIndex++;

                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3].X;
                aPoints[iVertexIndex].Y = dHold;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3].Z;
                iVertexIndex++;

                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3 + 1].X;
                aPoints[iVertexIndex].Y = dHold;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3 + 1].Z;
                iVertexIndex++;

                aPoints[iVertexIndex].X = m_aTriangles2D[iTempIndex * 3 + 2].X;
                aPoints[iVertexIndex].Y = dHold;
                aPoints[iVertexIndex].Z = m_aTriangles2D[iTempIndex * 3 + 2].Z;
                iVertexIndex++;
            }

            // Create rectangles out of measurement points on top of one another
            for (int iTempIndex = 0; iTempIndex < m_iPointCount - 1; iTempIndex++)
            {
                aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex].X;
                aPoints[iVertexIndex].Y = dHold;
                aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex].Z;
                iVertexIndex++;

                if (bE)
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;
                }
                else
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex].Z;
                    iVertexIndex++;
                }

                aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex].X;
                aPoints[iVertexIndex].Y = dYMin;
                aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex].Z;
                iVertexIndex++;

                if (bE)
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;
                }
                else
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[iTempIndex + 1].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[iTempIndex + 1].Z;
                    iVertexIndex++;
                }
            }

            // Depending on end and start of the polygon, it may be that we need to connect those edges as well...
            if (m_aPoints[0].X != m_aPoints[m_iPointCount - 1].X || m_aPoints[0].Z != m_aPoints[m_iPointCount - 1].Z)
            {
                // The wall loop stops at the last point, so an outline whose end differs from its
                // start in X or Z gets one more quad, from the last point back to point 0.
                int index = m_iPointCount - 1;
                aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[index].X;
                aPoints[iVertexIndex].Y = dHold;
                aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[index].Z;
                iVertexIndex++;

                if (bE)
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[index].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[index].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;
                }
                else
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[index].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[index].Z;
                    iVertexIndex++;
                }

                aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[index].X;
                aPoints[iVertexIndex].Y = dYMin;
                aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[index].Z;
                iVertexIndex++;

                if (bE)
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;
                }
                else
                {
                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dHold;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;

                    aPoints[iVertexIndex].X = m_aTriangulationPolygonPoints2D[0].X;
                    aPoints[iVertexIndex].Y = dYMin;
                    aPoints[iVertexIndex].Z = m_aTriangulationPolygonPoints2D[0].Z;
                    iVertexIndex++;
                }
            }


            if (iVertexIndex != aPoints.Length)
            {
                // Trims the slack left when the closing edge was skipped, so the buffer holds only
                // the vertices that were written.
                System.Array.Resize(ref aPoints, iVertexIndex);
            }

            // The material's diffuse color is converted once and written into every vertex.
            int diffuseColor = ConversionRoutines.ArcColor2DxColor(m_material.DiffuseColor).ToArgb();

            // Create public buffer for user access
            m_primitiveData.VertexBuffer = new PrimitiveVertexBuffer[iVertexIndex];

            for (int i = 0; i < iVertexIndex; i++)
            {
                m_primitiveData.VertexBuffer[i].position.X = (float)aPoints[i].X;
                m_primitiveData.VertexBuffer[i].position.Y = (float)aPoints[i].Y;
                m_primitiveData.VertexBuffer[i].position.Z = (float)aPoints[i].Z;
                m_primitiveData.VertexBuffer[i].color = diffuseColor;
            }

            // Each triangle's vertices get the triangle's normal.
            for (int i = 0; i + 2 < iVertexIndex; i += 3)
            {
                SharpDX.Vector3 p0 = m_primitiveData.VertexBuffer[i].position;
                // The cross product of the two edge vectors from p0 gives one normal per triangle.
                // A degenerate triangle has a zero cross product, so normalizing is skipped and it
                // keeps the zero normal.
                SharpDX.Vector3 normal = SharpDX.Vector3.Cross(m_primitiveData.VertexBuffer[i + 1].position - p0, m_primitiveData.VertexBuffer[i + 2].position - p0);
                if (normal.LengthSquared() > 0f)
                    normal.Normalize();
                m_primitiveData.VertexBuffer[i].normal = normal;
                m_primitiveData.VertexBuffer[i + 1].normal = normal;
                m_primitiveData.VertexBuffer[i + 2].normal = normal;
            }

            HelpMethodsForPrimitives.SortTriangles(m_primitiveData.VertexBuffer, true);

            // The look-at point is refreshed on every rebuild, while the view itself is looked up
            // only once.
            if (m_viewForCulling == null)
            {
                m_viewForCulling = this.m_owner as View3D;
            }

            if (m_viewForCulling != null && m_viewForCulling.m_camera != null)
            {
                m_relativePositionForCulling = m_viewForCulling.m_camera.m_relativeLookAt;
            }

            // Create solid buffer for user access
            if (m_material.m_d3dMaterial.Diffuse.A < 255)
            {
                // Only a partly transparent material gets this second buffer: a full copy of the
                // vertices that is passed to InvertPrimitiveDataArray.
                m_primitiveDataSolid = new PrimitiveData();

                m_primitiveDataSolid.PrimitiveType = m_primitiveData.PrimitiveType;
                m_primitiveDataSolid.VertexBuffer = new PrimitiveVertexBuffer[iVertexIndex];

                System.Array.Copy(m_primitiveData.VertexBuffer, m_primitiveDataSolid.VertexBuffer, iVertexIndex);
                HelpMethodsForPrimitives.InvertPrimitiveDataArray(m_primitiveDataSolid.VertexBuffer);
            }

            // Cleared only after a complete rebuild; the early returns above leave the flag
            // raised.
            m_bNeedsToUpdatePositions = false;
        }

        private void SortTriangles(ref PrimitiveVertexBuffer[] aVertexBuffer, View3D View3D)
        {
            if (aVertexBuffer == null || aVertexBuffer.Length < 1)
                return;

            int iVertexCount = aVertexBuffer.Length;

            TriangleGeometry[] triangles = new TriangleGeometry[iVertexCount / 3];


            for (int i = 0; i < iVertexCount; i += 3)
            {
                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;
                float minZ = float.MaxValue;
                float maxZ = float.MinValue;

                for (int f = i; f < i + 3; f++)
                {
                    SharpDX.Vector3 temp = aVertexBuffer[f].position;

                    // Calculate the position which can be used to calculate occlution culling
                    if (temp.X < minX) minX = temp.X;
                    if (maxX < temp.X) maxX = temp.X;
                    if (temp.Y < minY) minY = temp.Y;
                    if (maxY < temp.Y) maxY = temp.Y;
                    if (temp.Z < minZ) minZ = temp.Z;
                    if (maxZ < temp.Z) maxZ = temp.Z;
                }
                triangles[i / 3] = new TriangleGeometry();
                triangles[i / 3].Position = new SharpDX.Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, (minZ + maxZ) / 2f);
                triangles[i / 3].Normal = aVertexBuffer[i].normal;
                triangles[i / 3].Index = i;
            }

            System.Collections.Generic.List<TriangleGeometry> list = new System.Collections.Generic.List<TriangleGeometry>(triangles);

            list.Sort(SortTriangleGeometry);

            System.Collections.Generic.List<PrimitiveVertexBuffer> newBuffers = new System.Collections.Generic.List<PrimitiveVertexBuffer>(iVertexCount);
            for (int i = 0; i < list.Count; i++)
            {
                newBuffers.Add(aVertexBuffer[list[i].Index]);
                newBuffers.Add(aVertexBuffer[list[i].Index + 1]);
                newBuffers.Add(aVertexBuffer[list[i].Index + 2]);
            }

            aVertexBuffer = newBuffers.ToArray();
        }

        private int SortTriangleGeometry(TriangleGeometry first, TriangleGeometry second)
        {
            float dDotA = SharpDX.Vector3.Dot(first.Normal, m_relativePositionForCulling);
            float dDotB = SharpDX.Vector3.Dot(second.Normal, m_relativePositionForCulling);

            if (dDotA < 0 && dDotB >= 0)
                return -1;
            if (dDotB < 0 && dDotA >= 0)
                return 1;

            float dLengthA = SharpDX.Vector3.Distance(first.Position, m_relativePositionForCulling);
            float dLengthB = SharpDX.Vector3.Distance(second.Position, m_relativePositionForCulling);

            if (dLengthA < dLengthB)
                return 1;
            if (dLengthA == dLengthB)
                return 0;

            return -1;
        }

        /// <summary>
        /// fills triangles vector with triangles that form polygon 
        /// </summary>
        /// <returns>Returns true if rectangles will intersect, returns false if not</returns>
        bool FillTriangles()
		{
			// Outline X and Z go into the 2D X and Y slots for the triangulator, and the results
			// are mapped back the other way. The cap loop reads the result as three vertices per
			// triangle.
			PointDouble2D[] aSource = new PointDouble2D[m_iPointCount];

			for (int i = 0; i < m_iPointCount; i++)
			{
                aSource[i].X = m_aTriangulationPolygonPoints2D[i].X;
                aSource[i].Y = m_aTriangulationPolygonPoints2D[i].Z;
			}

			m_aTriangles.Clear();
            bool bE = false;
			MapConverter mapConverter = new MapConverter(true);
            // Fills m_aTriangles and sets bE; the flag is returned unchanged and selects the wall
            // winding.
            mapConverter.Triangulate(aSource, m_aTriangles, out bE);

            int iTriangleCount = m_aTriangles.Count;
            m_aTriangles2D = new Polygon3DPoint[iTriangleCount];

            for (int i = 0; i < iTriangleCount; i++)
            {
                m_aTriangles2D[i].X = m_aTriangles[i].X;
                m_aTriangles2D[i].Z = m_aTriangles[i].Y;
            }

            // Clearing the shared list afterwards keeps it from holding a second copy of the
            // triangle data between rebuilds.
            m_aTriangles.Clear();

            return bE;
		}

        private void EnsureProperInitializationForSeriesAndAxesBindings()
        {
            // Each axis is chosen from the owner according to its binding: Primary selects the
            // primary axis, and any other value the secondary one. With no owner, all three axes
            // keep their current values.
            if (this.m_owner == null)
                return;

            View3D view3D = this.m_owner as View3D;
            
            if (m_xAxisBinding == Axis3DBinding.Primary)
                m_axisX = view3D.m_XAxisPrimary3D;
            else
                m_axisX = view3D.m_XAxisSecondary3D;

            if (m_yAxisBinding == Axis3DBinding.Primary)
                m_axisY = view3D.m_YAxisPrimary3D;
            else
                m_axisY = view3D.m_YAxisSecondary3D;

            if (m_zAxisBinding == Axis3DBinding.Primary)
                m_axisZ = view3D.m_ZAxisPrimary3D;
            else
                m_axisZ = view3D.m_ZAxisSecondary3D;
        }

        #endregion

        #region Primitive related updates

        internal void RecalculatePositions(View3D view3D)
        {
            if (m_offsetCenter3D != null)
            {
                // Degrees become radians before the rotation is built; for example, 90 degrees in
                // m_dY gives a yaw of π/2. In SharpDX's row-vector order, rotation before
                // translation turns the centered vertices about the origin, which is the prism's
                // center, and then moves them to m_offsetCenter3D.
                Matrix matrix = Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_dY / 180), (float)(Math.PI * m_rotation.m_dX / 180), (float)(Math.PI * m_rotation.m_dZ / 180));
                Matrix scaleMatrix = Matrix.Scaling(1f, 1f, 1f);
                m_matrix = scaleMatrix * matrix * Matrix.Translation(m_offsetCenter3D.m_fX, m_offsetCenter3D.m_fY, m_offsetCenter3D.m_fZ);
            }
            // The new matrix is applied to the current buffers right away, so hit testing uses the
            // new transform.
            UpdateTransformedVertices();
        }

        private void CalculatePositionSphere2D(View3DBase view3D)
		{
            // Only X and Z of each point are converted, and Y stays zero because the heights come
            // from YMin and YMax. The bounding-box center is then subtracted from every point. For
            // example, relative X from -2 to 6 gives a center of 2, and the points move to span -4
            // to 4.
            int iPointCount = m_aPoints != null ? m_aPoints.Length : 0;

            // With no view or no points, the previous recentered outline and center offset are
            // kept.
            if (view3D == null || iPointCount < 1)
                return;

            PointDouble3D[] aPointsPolygon = new PointDouble3D[iPointCount];

            for (int i = 0; i < iPointCount; i++)
            {
                aPointsPolygon[i].X = m_aPoints[i].X;                
                aPointsPolygon[i].Z = m_aPoints[i].Z;
            }

            SharpDX.Vector3[] aConvertedPositions = view3D.ConvertToRelative(aPointsPolygon, m_axisX, m_axisY, m_axisZ, iPointCount);

            float dMinDimensionX = float.MaxValue;
            float dMinDimensionZ = float.MaxValue;

            float dMaxDimensionX = float.MinValue;
            float dMaxDimensionZ = float.MinValue;
            for (int i = 0; i < iPointCount; i++)
            {
                if (aConvertedPositions[i].X < dMinDimensionX)
                    dMinDimensionX = aConvertedPositions[i].X;
                if (dMaxDimensionX < aConvertedPositions[i].X)
                    dMaxDimensionX = aConvertedPositions[i].X;

                if (aConvertedPositions[i].Z < dMinDimensionZ)
                    dMinDimensionZ = aConvertedPositions[i].Z;
                if (dMaxDimensionZ < aConvertedPositions[i].Z)
                    dMaxDimensionZ = aConvertedPositions[i].Z;
            }

            float average_X = (dMaxDimensionX + dMinDimensionX) / 2f;
            float average_Z = (dMaxDimensionZ + dMinDimensionZ) / 2f;

            // Recenter.
            m_aTriangulationPolygonPoints2D = new Polygon3DPoint[iPointCount];
            for (int i = 0; i < iPointCount; i++)
            {
                m_aTriangulationPolygonPoints2D[i].X = aConvertedPositions[i].X - average_X;
                m_aTriangulationPolygonPoints2D[i].Z = aConvertedPositions[i].Z - average_Z;
            }

            float dMiddleY = m_axisY.ConvertToRelative((m_dYMin + m_dYMax) / 2.0, view3D.m_dimensions.m_fY);
            dMiddleY = (m_axisY.ConvertToRelative(m_dYMin, view3D.m_dimensions.m_fY) + m_axisY.ConvertToRelative(m_dYMax, view3D.m_dimensions.m_fY)) / 2.0f;

			// Stores the center that offsets the cap heights in EnsureThatPrimitiveDataIsValid and
			// drives the translation in RecalculatePositions.
			m_offsetCenter3D = new PointFloatXYZ(this, average_X, dMiddleY, average_Z);
		}

        #endregion

        internal void UpdateTransformedVertices()
        {
            // Applies m_matrix to whichever vertex buffer the primitive data carries, preferring
            // the extended one, and writes the result into the matching hit-test array. The arrays
            // are reallocated only when the vertex count changes.
            if (m_primitiveData == null)
                return;

            if (m_primitiveData.VertexBufferExtended != null)
            {
                int iCount = m_primitiveData.VertexBufferExtended.Length;
                if (iCount != m_inputVertexBuffer.Length)
                    m_inputVertexBuffer = new SharpDX.Vector3[iCount];

                PrimitiveVertexBufferExtended[] aSource = m_primitiveData.VertexBufferExtended;
                for (int i = 0; i < iCount; i++)
                {
                    homogeneousVertex = SharpDX.Vector3.Transform(aSource[i].position, m_matrix);
                    m_inputVertexBuffer[i].X = homogeneousVertex.X;
                    m_inputVertexBuffer[i].Y = homogeneousVertex.Y;
                    m_inputVertexBuffer[i].Z = homogeneousVertex.Z;
                }
                return;
            }

            if (m_primitiveData.VertexBuffer != null)
            {
                int iCount = m_primitiveData.VertexBuffer.Length;
                if (iCount != m_inputVertexBufferSolid.Length)
                    m_inputVertexBufferSolid = new SharpDX.Vector3[iCount];

                PrimitiveVertexBuffer[] aSource = m_primitiveData.VertexBuffer;
                for (int i = 0; i < iCount; i++)
                {
                    homogeneousVertex = SharpDX.Vector3.Transform(aSource[i].position, m_matrix);
                    m_inputVertexBufferSolid[i].X = homogeneousVertex.X;
                    m_inputVertexBufferSolid[i].Y = homogeneousVertex.Y;
                    m_inputVertexBufferSolid[i].Z = homogeneousVertex.Z;
                }
            }
        }

        /// <summary>
        /// Child property has changed.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Material changes alter the vertex colors written at build time, so the geometry is
            // dropped before the change is relayed with this polygon as the relayer.
            if (relayer is Material3D)
            {
                MarkCurrentDataArrayStateAsChanged();
            }

            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Set owner node for this object.
        /// </summary>
        /// <param name="ownerNode"></param>
        /// <returns></returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // A new owner brings new axes and positions, so the flag is raised, the rotation
            // adopts this polygon, and the axes are resolved from the new owner. The result is
            // true if either ownership step reports a change.
            bool result = base.SetSubNodeOwners(ownerNode);

            if (result)
            {
                m_bNeedsToUpdatePositions = true;
            }

            result |= m_rotation.SetSubNodeOwners(this);

            EnsureProperInitializationForSeriesAndAxesBindings();

            return result;
        }

        internal bool IsUnderMouse(int iMouseX, int iMouseY, SharpDX.Ray ray, out float distanceToTriangle)
        {
            // Tests the world-space buffer filled by UpdateTransformedVertices, three entries per
            // triangle, and reports the nearest hit. With no hit, it returns false and
            // distanceToTriangle stays at float.MaxValue; one or two leftover entries are dropped
            // by the integer division.
            distanceToTriangle = float.MaxValue;

            if (m_primitiveData == null)
                return false;

            if (!this.m_bMouseInteraction)
                return false;

            SharpDX.Vector3[] buffer = null;
            int bufferLength = 0;

            float localDestToTriangle = 0;
            float minDistance = float.MaxValue;
            // Chooses the buffer that matches the one UpdateTransformedVertices filled; if neither
            // source buffer exists, the length stays 0 and no triangle is tested.
            if (m_primitiveData.VertexBufferExtended != null)
            {
                bufferLength = m_inputVertexBuffer.Length;
                buffer = m_inputVertexBuffer;
            }
            else if (m_primitiveData.VertexBuffer != null)
            {
                bufferLength = m_inputVertexBufferSolid.Length;
                buffer = m_inputVertexBufferSolid;
            }

            for (int i = bufferLength / 3, f = 0; f < i; f++) // We need to do this for (i/3) because ray intersection works with triangles, not with points.
            {
                if (HelpMethodsForPrimitives.RayTriangleIntersection(ref ray, ref buffer[(f * 3)], ref buffer[(f * 3) + 1], ref buffer[(f * 3) + 2], out localDestToTriangle))
                {
                    distanceToTriangle = localDestToTriangle;
                    if (localDestToTriangle < minDistance)
                    {
                        minDistance = localDestToTriangle;
                    }
                }
            }

            // Any hit lowers minDistance below float.MaxValue, so this branch runs only when the
            // ray met at least one triangle.
            if (minDistance != float.MaxValue)
            {
                distanceToTriangle = minDistance;
                return true;
            }

            return false;
        }

        internal virtual bool AcceptMouse(System.Windows.Input.MouseEventArgs e, MouseEventType mouseEventType, SharpDX.Ray ray, EnclosureV2 enclosure)
        {
            // Updates the mouse position and hover state. It returns true only when
            // HandleMouseOver or HandleMouseNotOver left m_eState different from before, so a move
            // that changes nothing returns false.
            if (!this.m_bMouseInteraction)
            {
                m_eState = ObjectMouseState.Idle;
                return false;
            }

            if (this.m_owner == null || this.m_graphics == null || this.m_graphics.m_rd == null)
                return false;

            this.m_mouseEventArguments = e;
            this.m_mouseEventType = mouseEventType;

            int mouseX = this.m_graphics.m_iCurrentMouseX;
            int mouseY = this.m_graphics.m_iCurrentMouseY;

            m_bNeedsToUpdateGraphics = false;

            // On mouse down, the last position is set equal to the current one, so any movement
            // delta starts at zero; on other events it becomes the previous position.
            if (mouseEventType == MouseEventType.MouseDown)
            {
                this.m_iLastMouseX = mouseX;
                this.m_iLastMouseY = mouseY;
            }
            else
            {
                this.m_iLastMouseX = this.m_iMouseX;
                this.m_iLastMouseY = this.m_iMouseY;
            }

            this.m_iMouseX = mouseX;
            this.m_iMouseY = mouseY;

            m_ePreviousState = m_eState; // Save the old state to detect changes.

            // Inside and Outside from the caller decide hover directly; only Unknown pays for the
            // ray test against every triangle.
            if (enclosure == EnclosureV2.Inside)
            {
                m_bMouseOver = true;
            }
            if (enclosure == EnclosureV2.Outside)
            {
                m_bMouseOver = false;
            }
            if (enclosure == EnclosureV2.Unknown)
            {
                float f = 0;
                m_bMouseOver = IsUnderMouse(m_iMouseX, m_iMouseY, ray, out f);
            }

            if (m_bMouseOver)
            {
                HandleMouseOver();
            }
            else
            {
                HandleMouseNotOver();
            }


            // The graphics flag was reset above, so a state change during this call is the only
            // thing that raises it here.
            this.m_bNeedsToUpdateGraphics |= (m_ePreviousState != m_eState);
            return (m_ePreviousState != m_eState); // If nothing has changed during mouse handling, return false.
        }       

        /// <summary>
        /// Create a string representation of data series.
        /// </summary>
        /// <returns>The created string.</returns>
        public override string ToString()
        {
            return ""; // It is not useful to overide this method, but to prevent System.Reflection to show type of this object or something else, do explicitly this method.
        }

        #region Dependency properties, properties and methods

        #region Dependency properties

        /// <summary>
        /// Rotation. This is a dependency property.
        /// </summary>
        [Description("Gets or sets rotation of polygon. This is a dependency property.")]
        public PointDoubleXYZ Rotation
        {
            // Metadata default is null; the constructors replace it with a zero rotation through
            // SetCurrentValue.
            get { return (PointDoubleXYZ)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        /// <summary>
        /// Rotation dependency property.
        /// </summary>
        public static readonly DependencyProperty RotationProperty = DependencyProperty.Register("Rotation", typeof(PointDoubleXYZ), typeof(Polygon3D), new PropertyMetadata(null, new PropertyChangedCallback(RotationChanged)));

        /// <summary>
        /// X axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Gets or sets X axis binding. This is a dependency property.")]
        public Axis3DBinding XAxisBinding
        {
            // Changing this rebinds m_axisX at once when the owner is a View3D, and otherwise
            // waits until an owner is set.
            get { return (Axis3DBinding)GetValue(XAxisBindingProperty); }
            set { SetValue(XAxisBindingProperty, value); }
        }

        /// <summary>
        /// X axis binding dependency property.
        /// </summary>
        public static readonly DependencyProperty XAxisBindingProperty = DependencyProperty.Register("XAxisBinding", typeof(Axis3DBinding), typeof(Polygon3D), new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(XAxisBindingChanged)));

        /// <summary>
        /// Y axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Gets or sets Y axis binding. This is a dependency property.")]
        public Axis3DBinding YAxisBinding
        {
            get { return (Axis3DBinding)GetValue(YAxisBindingProperty); }
            set { SetValue(YAxisBindingProperty, value); }
        }

        /// <summary>
        /// Y axis binding dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxisBindingProperty = DependencyProperty.Register("YAxisBinding", typeof(Axis3DBinding), typeof(Polygon3D), new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(YAxisBindingChanged)));

        /// <summary>
        /// Z axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Gets or sets Z axis binding. This is a dependency property.")]
        public Axis3DBinding ZAxisBinding
        {
            get { return (Axis3DBinding)GetValue(ZAxisBindingProperty); }
            set { SetValue(ZAxisBindingProperty, value); }
        }

        /// <summary>
        /// Z axis binding dependency property.
        /// </summary>
        public static readonly DependencyProperty ZAxisBindingProperty = DependencyProperty.Register("ZAxisBinding", typeof(Axis3DBinding), typeof(Polygon3D), new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(ZAxisBindingChanged)));

        /// <summary>
        /// Material. This is a dependency property.
        /// </summary>
        [Description("Gets or sets material. This is a dependency property.")]
        public Material3D Material
        {
            // Metadata default is null; Construct replaces it with a new material, and SetMaterial
            // turns any later null into a fresh one.
            get { return (Material3D)GetValue(MaterialProperty); }
            set { SetValue(MaterialProperty, value); }
        }

        /// <summary>
        /// Material dependency property.
        /// </summary>
        public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register("Material", typeof(Material3D), typeof(Polygon3D), new PropertyMetadata(null, new PropertyChangedCallback(MaterialChanged)));

        /// <summary>
        /// Series points. This is a dependency property.
        /// </summary>
        [Description("Gets or sets series points. This is a dependency property.")]
        public Polygon3DPoint[] Points
        {
            // Setting this runs SetPoints, so reading it back returns the filtered array, which
            // can be shorter than the one assigned.
            get { return (Polygon3DPoint[])GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Series points dependency property.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(Polygon3DPoint[]), typeof(Polygon3D), new PropertyMetadata(null, new PropertyChangedCallback(PointsChanged)));

        /// <summary>
        /// YMin. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Gets or sets YMin. This is a dependency property.")]
        public double YMin
        {
            // No check ties YMin to YMax; both values are converted on their own and placed at the
            // two caps.
            get { return (double)GetValue(YMinProperty); }
            set { SetValue(YMinProperty, value); }
        }

        /// <summary>
        /// YMin dependency property.
        /// </summary>
        public static readonly DependencyProperty YMinProperty = DependencyProperty.Register("YMin", typeof(double), typeof(Polygon3D), new PropertyMetadata((double)0, new PropertyChangedCallback(YMinChanged)));

        /// <summary>
        /// YMax. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "50")]
        [Description("Gets or sets YMax. This is a dependency property.")]
        public double YMax
        {
            get { return (double)GetValue(YMaxProperty); }
            set { SetValue(YMaxProperty, value); }
        }

        /// <summary>
        /// YMax dependency property.
        /// </summary>
        public static readonly DependencyProperty YMaxProperty = DependencyProperty.Register("YMax", typeof(double), typeof(Polygon3D), new PropertyMetadata((double)50, new PropertyChangedCallback(YMaxChanged)));

        /// <summary>
        /// Visible. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets if polygon is visible. This is a dependency property.")]
        public bool Visible
        {
            // Stored in m_bVisible; the geometry is not rebuilt when it changes.
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(Polygon3D), new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

        #endregion

        #endregion

        /// <summary>
        /// Create instance.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable clones start from the parameterless constructor, which has no owner, so
            // their axes are resolved once an owner is set.
            return new Polygon3D();
        }

        private struct TriangleGeometry
        {
            public SharpDX.Vector3 Position;
            public SharpDX.Vector3 Normal;
            public int Index;
        }

    }
}
