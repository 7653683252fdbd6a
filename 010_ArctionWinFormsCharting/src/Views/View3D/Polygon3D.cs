/*
 * Builds a solid 3D polygon for a 3D view and lets the mouse hit-test it. The outline comes from X
 * and Z point pairs, and the shape is extruded along the Y axis between YMin and YMax. Setting
 * Points or another property frees the draw data and sets m_bNeedRebuild. InvalidateAnimated then
 * rebuilds it in a fixed order: CreateNormalizedModel centres the converted outline at the origin
 * and stores that centre as m_normalizedModelOffset, BakeTriangulatedShape triangulates the
 * centred outline, and the cap and side vertices go to the renderer. CalcModelMatrix turns
 * Rotation and the stored offset into the model matrix and refreshes the mouse points that hit
 * tests use.
 */
using A;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Maps;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingEngine;
using SharpDX;
using Arction.RenderingDefinitions;
using Matrix = SharpDX.Matrix;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Polygon in 3D.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Polygon in 3D.")]
    public partial class Polygon3D : HighlightingItemBase
    {
        /// <summary>
        /// Rotation of the polygon.
        /// </summary>
        internal PointDoubleXYZ m_rotation;

        /// <summary>
        /// Tells in which axis is item x-aligned.
        /// </summary>
        internal Axis3DBinding m_xAxisBinding;
        /// <summary>
        /// Tells in which axis is item y-aligned.
        /// </summary>
        internal Axis3DBinding m_yAxisBinding;
        /// <summary>
        /// Tells in which axis is item z-aligned.
        /// </summary>
        internal Axis3DBinding m_zAxisBinding;

        /// <summary>
        /// Material3D
        /// </summary>
        internal Material3D m_material;

        /// <summary>
        /// Series minimum Y
        /// </summary>
        internal double m_dYMin = 0.0;

        /// <summary>
        /// Series maximum Y
        /// </summary>
        internal double m_dYMax = 50.0;

        /// <summary>
        /// Polygon points.
        /// </summary>
        internal Polygon3DPoint[] m_aPoints;

        /// <summary>
        /// Reused scratch list for the 2D triangulation output; BakeTriangulatedShape clears it
        /// before and after each use.
        /// </summary>
        [NonSerialized]
        internal System.Collections.Generic.List<PointDouble2D> m_aTriangulatedPoints2D = new System.Collections.Generic.List<PointDouble2D>();

        /// <summary>
        /// Outline in the view's converted coordinates, minus the outline's X/Z bounding-box
        /// centre; only X and Z are written.
        /// </summary>
        [NonSerialized]
        internal Polygon3DPoint[] m_aNormalizedPoints;

        /// <summary>
        /// Centre that was subtracted from the outline: X and Z are the bounding-box midpoints, and
        /// Y is the midpoint of the converted YMin and YMax. CalcModelMatrix translates the model
        /// back by this amount.
        /// </summary>
        [NonSerialized]
        internal PointFloatXYZ m_normalizedModelOffset = new PointFloatXYZ();

        /// <summary>
        /// Axis objects chosen from the parent view by the bindings; they stay null until M is a
        /// View3D.
        /// </summary>
        [NonSerialized]
        internal Axis3DBase m_xAxisUsed;
        [NonSerialized]
        internal Axis3DBase m_yAxisUsed;
        [NonSerialized]
        internal Axis3DBase m_zAxisUsed;

        /// <summary>
        /// Renderer objects built by InvalidateAnimated; the fill is also the target of the mouse
        /// hit test.
        /// </summary>
        [NonSerialized]
        internal DrawData m_drawDataFill;
        [NonSerialized]
        internal DrawData m_drawDataLines;

        internal Axis3DBase AssignedXAxis
        {
            get { return m_xAxisUsed; }
        }

        internal Axis3DBase AssignedYAxis
        {
            get { return m_yAxisUsed; }
        }

        internal Axis3DBase AssignedZAxis
        {
            get { return m_zAxisUsed; }
        }

        /// <summary>The axes the polygon uses are looked up in its view (UpdateAxesUsed).</summary>
        internal void ResolveAxes(View3D view)
        {
            UpdateAxesUsed();
        }

        /// <summary>The draw data is freed and built again before the next frame (InvalidateDrawObjects).</summary>
        internal void FreeSeriesDrawData()
        {
            InvalidateDrawObjects();
        }

        /// <summary>
        /// Length of m_aPoints after consecutive duplicates are removed, or 0 when no points are
        /// set.
        /// </summary>
        [NonSerialized]
        internal int m_iPointCount;

        /// <summary>
        /// Flat list of triangle corners in centred coordinates, read in consecutive triples; set
        /// to null when the draw objects are invalidated.
        /// </summary>
        [NonSerialized]
        internal Polygon3DPoint[] m_aTriangulatedPoints3D;

        [NonSerialized]
        private View3D m_parent;

        [NonSerialized]
        private Vector3 m_camLookVector;

        /// <summary>
        /// Scale, rotation and translation built by CalcModelMatrix, passed by ref to the renderer
        /// when the mouse points are updated.
        /// </summary>
        [NonSerialized]
        internal Matrix m_currentModelMatrix = Matrix.Identity;

        /// <summary>
        /// Set to true by InvalidateDrawObjects and by a changed YEC registration; set to false
        /// only after InvalidateAnimated has made new draw data.
        /// </summary>
        [NonSerialized]
        internal bool m_bNeedRebuild = true;

        /// <summary>
        /// SetSource swaps the point array and its count under this lock, so the two are always
        /// replaced together.
        /// </summary>
        internal object m_lockDataPoints = new object();

        /// <summary>
        /// Start as empty arrays, not null, so HSD and the hit test can use them before the
        /// renderer first fills them.
        /// </summary>
        [NonSerialized]
        private Vector3[] m_mousePointsFill = new Vector3[0];
        [NonSerialized]
        private Vector3[] m_mousePointsLines = new Vector3[0];

        #region construction & destruction



        /// <summary>
        /// PRIVATE: The default constructor.
        /// </summary>
        public Polygon3D()
        {
            // Without an owner all three bindings default to the primary axes; Initialize resolves
            // the axes only if M is already set.
            this.m_xAxisBinding = Axis3DBinding.Primary;
            this.m_yAxisBinding = Axis3DBinding.Primary;
            this.m_zAxisBinding = Axis3DBinding.Primary;

            // Creates the material and a zero rotation before the axes are resolved, so neither is
            // null after construction.
            this.Initialize();
        }

        /// <summary>
        /// PRIVATE: The constructor used internally by LightningChart.
        /// </summary>
        /// <param name="owner">The parent of this item.</param>
        public Polygon3D(View3D owner)
            : base(owner)
        {
            this.m_xAxisBinding = Axis3DBinding.Primary;
            this.m_yAxisBinding = Axis3DBinding.Primary;
            this.m_zAxisBinding = Axis3DBinding.Primary;

            this.Initialize();
        }

        /// <summary>
        /// PRIVATE: The default constructor.
        /// </summary>
        /// <param name="owner">The parent of this item.</param>
        /// <param name="xAxis">Binds item to X axis.</param>
        /// <param name="yAxis">Binds item to Y axis.</param>
        /// <param name="zAxis">Binds item to Z axis.</param>
        public Polygon3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            // The bindings are stored before Initialize, because UpdateAxesUsed reads them to pick
            // primary or secondary axes.
            this.m_xAxisBinding = xAxis;
            this.m_yAxisBinding = yAxis;
            this.m_zAxisBinding = zAxis;

            this.Initialize();
        }

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        private void Initialize()
        {
            // Order matters only in that both sub-objects must exist before any property change
            // notification reaches this item.
            CreateEmptyMaterial();
            CreateDefaultRotation();

            UpdateAxesUsed();
        }

        #endregion

        #region destruction

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">If true, will also dispose members.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned sub-objects are disposed only on an explicit dispose, but the references are
            // cleared in both paths.
            if (disposing)
            {
                if (m_rotation != null)
                {
                    m_rotation.Dispose();
                }
                if (m_material != null)
                {
                    m_material.Dispose();
                }
                if (m_normalizedModelOffset != null)
                {
                    m_normalizedModelOffset.Dispose();
                }
            }
            m_rotation = null;
            m_material = null;
            m_normalizedModelOffset = null;

            base.Dispose(disposing);
        }


        #endregion


        /// <summary>
        /// Create Material3D instance.
        /// </summary>
        private void CreateEmptyMaterial()
        {
            m_material = new Material3D(this);
        }

        /// <summary>
        /// Create rotation instance.
        /// </summary>
        private void CreateDefaultRotation()
        {
            m_rotation = new PointDoubleXYZ(this, 0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Replaces the rotation object. The old one is disposed only if it is a different
        /// instance, so assigning the same object again leaves it usable.
        /// </summary>
        private void SetRotation(PointDoubleXYZ val)
        {
            if ((m_rotation != null) && !ReferenceEquals(m_rotation, val))
            {
                m_rotation.Dispose();
            }

            m_rotation = val;

            // Adjust value from outside, which can be null
            if (m_rotation != null)
            {
                // Registers the incoming object with this polygon as its owner, so its changes are
                // reported here.
                m_rotation.YEC(this);
            }
            else
            {
                // A null assignment falls back to a fresh zero rotation, so the Rotation getter
                // never returns null after a set.
                CreateDefaultRotation();
            }
        }

        /// <summary>
        /// PRIVATE: Sets the X binding.
        /// </summary>
        /// <param name="val">The new binding.</param>
        private void SetXBinding(Axis3DBinding val)
        {
            this.m_xAxisBinding = val;

            // Without a View3D owner only the binding is stored; the axis object is resolved later
            // by UpdateAxesUsed in YEC.
            View3D parent = M as View3D;
            if (parent == null)
                return;

            if (this.m_xAxisBinding == Axis3DBinding.Primary)
            {
                this.m_xAxisUsed = parent.m_XAxisPrimary3D;
            }
            else
            {
                this.m_xAxisUsed = parent.m_XAxisSecondary3D;
            }
        }

        /// <summary>
        /// PRIVATE: Sets the Y binding.
        /// </summary>
        /// <param name="val">The new binding.</param>
        private void SetYBinding(Axis3DBinding val)
        {
            this.m_yAxisBinding = val;

            // Same primary/secondary choice as SetXBinding, applied to the Y axis.
            View3D parent = M as View3D;
            if (parent == null)
                return;

            if (this.m_yAxisBinding == Axis3DBinding.Primary)
            {
                this.m_yAxisUsed = parent.m_YAxisPrimary3D;
            }
            else
            {
                this.m_yAxisUsed = parent.m_YAxisSecondary3D;
            }
        }

        /// <summary>
        /// PRIVATE: Sets the Z binding.
        /// </summary>
        /// <param name="val">The new binding.</param>
        private void SetZBinding(Axis3DBinding val)
        {
            this.m_zAxisBinding = val;

            // Same primary/secondary choice as SetXBinding, applied to the Z axis.
            View3D parent = M as View3D;
            if (parent == null)
                return;

            if (this.m_zAxisBinding == Axis3DBinding.Primary)
            {
                this.m_zAxisUsed = parent.m_ZAxisPrimary3D;
            }
            else
            {
                this.m_zAxisUsed = parent.m_ZAxisSecondary3D;
            }
        }

        /// <summary>
        /// PRIVATE: Sets material value.
        /// </summary>
        /// <param name="val">The new value.</param>
        private void SetMaterial(Material3D val)
        {
            // The same disposal and ownership rules as SetRotation: dispose only a replaced
            // instance, then register the new one or make an empty material for null.
            if ((m_material != null) && !ReferenceEquals(m_material, val))
            {
                m_material.Dispose();
            }

            m_material = val;

            // Adjust outside value, what can be null
            if (m_material != null)
            {
                m_material.YEC(this);
            }
            else
            {
                CreateEmptyMaterial();
            }
        }
        /// <summary>
        /// Sets source of the polygons drawn by this series.
        /// </summary>
        /// <param name="val">PolygonSource value</param>
        private void SetSource(Polygon3DPoint[] val)
        {
            // Duplicates are removed before the count is taken, so m_iPointCount always matches
            // the filtered array that the geometry code indexes.
            lock (m_lockDataPoints)
            {
                m_aPoints = val;
                RemoveConsecutiveDuplicates();

                //Update point amount
                if (m_aPoints != null)
                {
                    m_iPointCount = m_aPoints.Length;
                }
                else
                {
                    m_iPointCount = 0;
                }

                
                // Only frees the current draw data; the new geometry is built when
                // InvalidateAnimated next runs.
                InvalidateDrawObjects();
            }
        }

        /// <summary>
        ///  Clear all data points.
        /// </summary>
        public void Clear()
        {
            // Uses an empty array rather than null, so the count becomes 0 and InvalidateAnimated
            // stops before building any geometry.
            SetSource(new Polygon3DPoint[0]);
            WEC(this, this, 32u, "");
        }

        /// <summary>
        /// Removes consecutive points that have the same X and Z.
        /// </summary>
        private void RemoveConsecutiveDuplicates()
        {
            // A null array stays null, and an empty array is returned as is.
            if (m_aPoints != null)
            {
                if (m_aPoints.Length == 0)
                    return;

                var count = m_aPoints.Length;

                List<Polygon3DPoint> lstPoints = new List<Polygon3DPoint>(count);
                lstPoints.Add(m_aPoints[0]);

                // Each point is compared only with the last kept point, and Y is not compared. For
                // example, (0,0),(0,0),(1,0),(0,0) becomes (0,0),(1,0),(0,0): the repeated point
                // that is not adjacent is kept.
                double X = m_aPoints[0].X;
                double Z = m_aPoints[0].Z;

                for (int iPnt = 1; iPnt < count; iPnt++)
                {
                    if ((X != m_aPoints[iPnt].X) || (Z != m_aPoints[iPnt].Z))
                    {
                        X = m_aPoints[iPnt].X;
                        Z = m_aPoints[iPnt].Z;
                        lstPoints.Add(m_aPoints[iPnt]);
                    }
                }
                // The filtered array replaces the one the caller passed in, so the Points getter
                // returns a different instance than was set.
                m_aPoints = lstPoints.ToArray();
            }

        }

        /// <summary>
        /// Frees both draw objects and drops the triangulation, so the next rebuild starts from the
        /// current points.
        /// </summary>
        internal void InvalidateDrawObjects()
        {
            DrawData.DisposeAndNull(ref m_drawDataFill);
            DrawData.DisposeAndNull(ref m_drawDataLines);

            m_bNeedRebuild = true;

            m_aTriangulatedPoints3D = null;
        }

        internal void InvalidateAnimated()
        {
            // Stops without changing anything until the polygon has a View3D owner whose O has a
            // renderer.
            View3D owner = (M as View3D);
            if (owner == null || owner.O == null || owner.O.m_rd == null)
                return;
            // Axes may be missing if the polygon got its owner after its bindings were set, so
            // they are resolved here before any coordinate conversion.
            if (m_xAxisUsed == null || m_yAxisUsed == null || m_zAxisUsed == null)
            {
                UpdateAxesUsed();
            }

            DrawData.DisposeAndNull(ref m_drawDataFill);

            // At least three outline points, after duplicates are removed, are needed to form a
            // face; with fewer the fill stays freed and nothing is built.
            if (m_aPoints == null || m_aPoints.Length < 3)
                return;


            // Must run before BakeTriangulatedShape, which reads m_aNormalizedPoints and
            // m_iPointCount.
            CreateNormalizedModel(owner);

            //Bake triangulated shape (which has been modified with MapConverter) in normalized coordinates.
            bool isLineStrict = BakeTriangulatedShape();

            //Bake final triangulated points in normalized model coordinates.
            Arction.RenderingDefinitions.PointDouble3D[] linearTransfObject = new Arction.RenderingDefinitions.PointDouble3D[m_aTriangulatedPoints3D.Length * 2 + m_iPointCount * 6];
            
            // The array above has room for 2 vertices per triangulated point (3 corners give 6 cap
            // vertices) and 6 per point for the sides. For example, 4 outline points and 6
            // triangulated points give 12 + 24 = 36 slots. counter tracks how many slots are
            // filled.
            int counter = 0;
            int iMaxCount = m_aTriangulatedPoints3D.Length / 3;
            float offsetY = m_normalizedModelOffset.m_fY;
            
            // Heights are converted on the Y axis and made relative to the stored Y centre. For
            // example, if they convert to 10 and 30, the centre is 20, so yMin is -10 and yMax is
            // 10.
            float yMin = m_yAxisUsed.UHE(m_dYMin, owner.m_dimensions.m_fY) - offsetY;
            float yMax = m_yAxisUsed.UHE(m_dYMax, owner.m_dimensions.m_fY) - offsetY;

            // Each triangle is emitted twice: at yMax in the order 0,2,1 and at yMin in the order
            // 0,1,2. Reversing the order makes the top and bottom faces point in opposite
            // directions.
            for (int i = 0; i < iMaxCount; ++i)
            {
                //TOP
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 0].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 0].Z; ++counter;
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 2].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 2].Z; ++counter;
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 1].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 1].Z; ++counter;

                //BOTTOM
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 0].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 0].Z; ++counter;
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 1].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 1].Z; ++counter;
                linearTransfObject[counter].X = m_aTriangulatedPoints3D[i * 3 + 2].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aTriangulatedPoints3D[i * 3 + 2].Z; ++counter;
            }

            // Each outline edge from point i to point i+1 becomes a quad of two triangles between
            // yMin and yMax. The flag returned by the triangulation only swaps the vertex order,
            // which reverses the winding of both triangles.
            for (int iPoint = 0; iPoint < m_iPointCount - 1; ++iPoint)
            {
                linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;
                if (isLineStrict)
                {
                    // First Triangle of quad
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                }
                else
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;
                }
                linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;

                if (isLineStrict)
                {
                    // 2nd triangle
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                }
                else
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint + 1].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint + 1].Z; ++counter;
                }
            }

            // When the raw first and last points differ, a side is added from the last point back
            // to the first. When they match, the outline is already closed, so this side is
            // skipped.
            if (m_aPoints[0].X != m_aPoints[m_iPointCount - 1].X || m_aPoints[0].Z != m_aPoints[m_iPointCount - 1].Z)
            {
                int iPoint = m_iPointCount - 1;

                // Closing side between the last and the first point
                linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;

                // First Triangle of quad
                if (isLineStrict)
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                }
                else
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;
                }
                linearTransfObject[counter].X = m_aNormalizedPoints[iPoint].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[iPoint].Z; ++counter;

                // 2nd triangle
                if (isLineStrict)
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                }
                else
                {
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMin; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                    linearTransfObject[counter].X = m_aNormalizedPoints[0].X; linearTransfObject[counter].Y = yMax; linearTransfObject[counter].Z = m_aNormalizedPoints[0].Z; ++counter;
                }
            }


            // A skipped closing side leaves 6 slots unused. The array is trimmed so the renderer
            // gets only the vertices that were written.
            if (counter != linearTransfObject.Length)
            {
                Array.Resize(ref linearTransfObject, counter);
            }

            // The parent view is cached on first use; the camera vector read from it is stored in
            // m_camLookVector.
            if (m_parent == null)
            {
                m_parent = M as View3D;
            }

            if (m_parent != null && m_parent.m_camera != null)
            {
                m_camLookVector = m_parent.m_camera.VW;
            }

            // The colour is taken from the material's diffuse colour, and all the material's light
            // colours and specular power are copied into the renderer's own material struct.
            var color = ConversionRoutines.C(m_material.DiffuseColor).ToArgb();

            RenderingEngineBase.Material mtd = new RenderingEngineBase.Material();
            mtd.Ambient = m_material.AmbientColor;
            mtd.Diffuse = m_material.DiffuseColor;
            mtd.Emissive = m_material.EmissiveColor;
            mtd.Specular = m_material.SpecularColor;
            mtd.Power = m_material.SpecularPower;
            // A single call builds the fill and also returns the line draw data through the out
            // parameter.
            m_drawDataFill = O.m_rd.MakePolygon3DDrawData(linearTransfObject, color, mtd, out m_drawDataLines);

            m_bNeedRebuild = false;
        }

        /// <summary>
        /// Turns the outline into centred coordinates and stores the centre as the model offset. If
        /// there is no view or no points, it returns early and the previous results are kept.
        /// </summary>
        private void CreateNormalizedModel(View3DBase par)
        {
            int iMPAmount = (m_aPoints != null ? m_aPoints.Length : 0);
            if (par == null || iMPAmount < 1)
                return;
            // First normalize to axis but in x-z plane.
            //
            // This is done so that LightningChart's axes normalization could be used, but 
            // the normals are still needed to be projected to the normalized model. Thus double 
            // normalization is done...
            // 1. From axes coordinates to axes normalized coordinates (middlepoint of this is 0,0 and
            //    the model is from -1 to +1)
            // 2. From here, project the real polygon coords - normalize the axes.
            //
            // if there is 0,0; 0,50; 0,400 as points then those are normalized between -1..+1,
            // so that middlepoint is taken as above.
            //
            // NOTE: So this means that if you remove points, the shape changes, if you add something far away 
            // it messes the center etc..
            PointDouble3D[] polygon = new PointDouble3D[iMPAmount];

            // Only X and Z are copied, so each point enters the conversion with Y left at zero.
            for (int i = 0; i < iMPAmount; ++i)
            {
                polygon[i].X = m_aPoints[i].X;
                polygon[i].Z = m_aPoints[i].Z;
            }

            // Converts axis values into the view's coordinates using the three resolved axes, so
            // the bindings must be resolved first.
            Vector3[] coords = par.RUD(polygon, m_xAxisUsed, m_yAxisUsed, m_zAxisUsed, iMPAmount);

            // model normalize
            float xMin = float.MaxValue;
            float zMin = float.MaxValue;
            float xMax = float.MinValue;
            float zMax = float.MinValue;

            // Bounding box of the converted outline in the X-Z plane; the Y of the converted
            // points is ignored.
            for (int i = 0; i < iMPAmount; ++i)
            {
                if (coords[i].X < xMin) xMin = coords[i].X;
                if (xMax < coords[i].X) xMax = coords[i].X;

                if (coords[i].Z < zMin) zMin = coords[i].Z;
                if (zMax < coords[i].Z) zMax = coords[i].Z;
            }

            // For example, converted X values from -1 to 0.5 give a centre of -0.25, and a point
            // at 0.5 becomes 0.75 after centring.
            float modelX = (xMin + xMax) / 2;
            float modelZ = (zMin + zMax) / 2;

            m_aNormalizedPoints = new Polygon3DPoint[iMPAmount];

            for (int i = 0; i < iMPAmount; ++i)
            {
                m_aNormalizedPoints[i].X = coords[i].X - modelX;
                m_aNormalizedPoints[i].Z = coords[i].Z - modelZ;
            }

            float fCenterY = m_yAxisUsed.UHE((m_dYMin + m_dYMax) / 2, par.m_dimensions.m_fY);

            // The Y centre used is the average of the two converted heights; the value from the
            // line above is overwritten.
            fCenterY = (m_yAxisUsed.UHE(m_dYMin, par.m_dimensions.m_fY) + m_yAxisUsed.UHE(m_dYMax, par.m_dimensions.m_fY)) / 2;

            // The old offset object is disposed before it is replaced, because each offset is
            // created with this polygon as its owner.
            if (m_normalizedModelOffset != null)
            {
                m_normalizedModelOffset.Dispose();
            }

            m_normalizedModelOffset = new PointFloatXYZ(this, modelX, fCenterY, modelZ);
        }

        /// <summary>
        /// Rebuilds the centred model as a side effect, then adds the centre back so the returned
        /// corners are in view coordinates. Each point gives two corners, at the converted yMin and
        /// yMax, so 4 points add 8 vectors.
        /// </summary>
        internal void GetBounds<T>(ref T coords) where T : System.Collections.Generic.IList<Vector3>
        {
            View3D vp = (M as View3D);

            if(vp != null)
            {
                CreateNormalizedModel(vp);

                if (m_aNormalizedPoints != null)
                {
                    var yMin = m_yAxisUsed.UHE(m_dYMin, vp.m_dimensions.m_fY);
                    var yMax = m_yAxisUsed.UHE(m_dYMax, vp.m_dimensions.m_fY);

                    for (int i = 0; i < m_aNormalizedPoints.Length; ++i)
                    {
                        coords.Add(new Vector3((float)m_aNormalizedPoints[i].X + m_normalizedModelOffset.X, yMin, (float)m_aNormalizedPoints[i].Z + m_normalizedModelOffset.Z));
                        coords.Add(new Vector3((float)m_aNormalizedPoints[i].X + m_normalizedModelOffset.X, yMax, (float)m_aNormalizedPoints[i].Z + m_normalizedModelOffset.Z));
                    }
                }
            }
        }

        /// <summary>
        /// The matrix is updated only after a centred model exists; the mouse points are refreshed
        /// in either case.
        /// </summary>
        internal void CalcModelMatrix(View3D vp)
        {
            if (m_normalizedModelOffset != null)
            {
                // Angles are stored in degrees and converted to radians, for example 90 to π/2.
                // The Y angle is passed as yaw, X as pitch and Z as roll.
                Matrix rot = SharpDX.Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_dY / 180.0), (float)(Math.PI * m_rotation.m_dX / 180.0), (float)(Math.PI * m_rotation.m_dZ / 180.0));
                Matrix scale = SharpDX.Matrix.Scaling(1f, 1f, 1f);


                // With SharpDX's row-vector order this scales, then rotates about the origin, then
                // translates. Because the model is centred, the rotation pivots on the outline's
                // centre and Y midpoint.
                Matrix current = scale * rot * Matrix.Translation(m_normalizedModelOffset.m_fX, m_normalizedModelOffset.m_fY, m_normalizedModelOffset.m_fZ);


                m_currentModelMatrix = current;
            }

            // Since rotation changes will update the mouse points also, this is needed as rotation also needs
            // to be accounted there - and that's not done at rotation time but when the mouse points are accessed...
            UpdateMousePoints();
        }

        /// <summary>
        /// The outline's Z becomes the 2D Y for the triangulator, and the results are mapped back
        /// the same way. The flag that MapConverter reports decides the side winding in
        /// InvalidateAnimated.
        /// </summary>
        private bool BakeTriangulatedShape()
        {
            PointDouble2D[] pointsPOLYGON = new PointDouble2D[m_iPointCount];


            for(int i =0; i < m_iPointCount; ++i)
            {
                pointsPOLYGON[i].X = m_aNormalizedPoints[i].X;
                pointsPOLYGON[i].Y = m_aNormalizedPoints[i].Z;
            }

            m_aTriangulatedPoints2D.Clear();
            bool isLinesStrict = false;
            MapConverter analyzer = new MapConverter(true);
            analyzer.NB(pointsPOLYGON, m_aTriangulatedPoints2D, out isLinesStrict);

            int iCount = m_aTriangulatedPoints2D.Count;
            m_aTriangulatedPoints3D = new Polygon3DPoint[iCount];
            for (int i = 0; i < iCount; ++i)
            {
                m_aTriangulatedPoints3D[i].X = m_aTriangulatedPoints2D[i].X;
                m_aTriangulatedPoints3D[i].Z = m_aTriangulatedPoints2D[i].Y;
            }

            // The scratch list is emptied again so it does not keep the triangulation after the 3D
            // copy is made.
            m_aTriangulatedPoints2D.Clear();

            return isLinesStrict;
        }

        /// <summary>
        /// Calculates used axes from binding.
        /// </summary>
        private void UpdateAxesUsed()
        {
            //No effect for this item.
            if (M == null)
                return;

            View3D parent = M as View3D;
            if (this.m_xAxisBinding == Axis3DBinding.Primary)
            {
                this.m_xAxisUsed = parent.m_XAxisPrimary3D;
            }
            else
            {
                this.m_xAxisUsed = parent.m_XAxisSecondary3D;
            }

            if (this.m_yAxisBinding == Axis3DBinding.Primary)
            {
                this.m_yAxisUsed = parent.m_YAxisPrimary3D;
            }
            else
            {
                this.m_yAxisUsed = parent.m_YAxisSecondary3D;
            }

            if (this.m_zAxisBinding == Axis3DBinding.Primary)
            {
                this.m_zAxisUsed = parent.m_ZAxisPrimary3D;
            }
            else
            {
                this.m_zAxisUsed = parent.m_ZAxisSecondary3D;
            }
        }

        /// <summary>The polygon's points in world coordinates (its last built mouse points) are added to the list, for the view's camera fit.</summary>
        internal void HSD(ref System.Collections.Generic.List<Vector3> corners)
        {
            corners.AddRange(m_mousePointsFill);
        }

        /// <summary>
        /// Needs built fill draw data and a renderer; until both exist, the mouse point arrays keep
        /// their previous contents.
        /// </summary>
        internal void UpdateMousePoints()
        {
            if (m_drawDataFill == null || O == null || O.m_rd == null)
                return;

            O.m_rd.UpdatePolygon3DMousePoints(m_drawDataFill, ref m_currentModelMatrix, ref m_mousePointsFill, ref m_mousePointsLines);
        }

        #region Framework internal methods


        /// <summary>
        /// PRIVATE: Handles property changes from embedded framework object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="source">Source of the change.</param>
        /// <param name="propertyId">The property id of the property.</param>
        /// <param name="path">Property path.</param>
        internal override void WEC(object sender, object source, uint propertyId, string path)
        {
            // A material change alters the baked colour, so the draw objects are freed. The event
            // is then passed on with this polygon as the sender.
            if (sender is Material3D)
            {
                InvalidateDrawObjects();

            }

            base.WEC(this, source, propertyId, path);
        }

        /// <summary>
        /// PRIVATE: Registers this object to an owner.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        /// <returns>True if registered successfully</returns>
        internal override bool YEC(A.JE owner)
        {
            // Rotation is registered again with this owner, and a changed registration forces a
            // rebuild.
            bool modified = base.YEC(owner);      // NOTE: this must be called first
            if (this.m_rotation != null)
                modified |= m_rotation.YEC(this);

            if (modified)
            {
                m_bNeedRebuild = true;
            }
                

            // The owner may be new, so the axes are resolved from it again whether or not anything
            // else changed.
            UpdateAxesUsed();

            return modified;
        }


        #endregion


        #region mouse handling

        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // Returns false when there is no O, mouse interaction is off, or O.RB is null; the
            // depth from the hit test is not used here.
            if(O == null || m_bMouseInteraction == false || O.RB == null)
                return false;

            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);

            Ray ray = O.RB.VVD(new Vector2(x, y));
            float zFar = 0f;
            return IsMouseOverPolygon(x, y, ray, out zFar);
        }

        /// <summary>
        /// PRIVATE: Handles mouse move and button events.
        /// </summary>
        /// <param name="e">Event parameters.</param>
        /// <param name="mouseEventType">Mouse event type.</param>
        /// <param name="ray">The ray from mouse position.</param>
        /// <param name="actionType">Action type.</param>
        /// <returns>True if the mouse state changed.</returns>				
        /// <summary>A mouse event with the mouse's world ray (with a hit test), under the 3D view's name.</summary>
        internal override bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType mouseEventType, Ray ray, MouseCoordinateSpace space)
        {
            // Always forwards with A.MB.F, the action that runs the polygon hit test below.
            return HandleMouseEvent(e, mouseEventType, ray, A.MB.F);
        }

        internal virtual bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType mouseEventType, Ray ray, A.MB actionType)
        {

            // With mouse interaction off, the state is reset to Idle and no change is reported.
            if (!m_bMouseInteraction)
            {
                LO = ObjectMouseState.Idle;
                return false;
            }

            if (M == null || O == null || O.m_rd == null)
                return false;

            // Update mouse events to this instance and to the methods triggered here
            PO = e;
            m_mouseEventType = mouseEventType;

            var mouseX = O.JE;
            var mouseY = O.KE;

            NO = false;

            // On a button press the previous position is set to the press position, so the first
            // movement after it starts from zero.
            if (mouseEventType == MouseEventType.Down)
            {
                m_iLastMouseX = mouseX;
                m_iLastMouseY = mouseY;
            }
            else
            {
                m_iLastMouseX = m_iMouseX;
                m_iLastMouseY = m_iMouseY;
            }

            m_iMouseX = mouseX;
            m_iMouseY = mouseY;

            // MO keeps LO's value from before the handlers run, so the return value reports
            // whether they changed it.
            MO = LO;

            // A.MB.A forces the over state and A.MB.C clears it without a hit test; only A.MB.F
            // tests the ray against the polygon.
            if (actionType == A.MB.A)
            {
                ZO = true;
            }

            if (actionType == A.MB.C)
            {
                ZO = false;
            }

            if (actionType == A.MB.F)
            {
                float zFar = 0;
                ZO = IsMouseOverPolygon(m_iMouseX, m_iMouseY, ray, out zFar);
            }

            if (ZO)
            {
                HandleMouseOver();
            }
            else
            {
                HandleMouseNotOver();
            }

            NO |= (MO != LO);

            return (MO != LO);
        }

        /// <summary>
        /// No hit is possible until the fill has been built at least once. The test uses the mouse
        /// points last refreshed by UpdateMousePoints, so a rotation counts only after
        /// CalcModelMatrix has run.
        /// </summary>
        internal bool IsMouseOverPolygon(int x, int y, Ray ray, out float zFar)
        {
            zFar = float.MaxValue;
            if (m_drawDataFill == null)
                return false;

            if (m_bMouseInteraction == false)
                return false;

            return (ExtensionsClass.SB(O, false) && 
                O.m_rd != null &&
                O.m_rd.IsMouseOverDrawData(m_drawDataFill, x, y, ray,
                    m_mousePointsFill, m_mousePointsLines, out zFar, false)
                    );
        }

        #endregion

        #region wpf

        /// <summary>
        /// PRIVATE: Creates a string representation on this instance for debug purpose.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            return "";
        }

        #endregion

        #region public properties

        /// <summary>
        /// Rotation of polygon.
        /// </summary>
        [Description("Rotation of polygon.")]
        public PointDoubleXYZ Rotation
        {
            get
            {
                return this.m_rotation;
            }
            set
            {
                // A null value is replaced by a zero rotation, so reading the property afterwards
                // returns an object.
                this.SetRotation(value);
                WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// X axis binding.
        /// </summary>
        [Description("X axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding XAxisBinding
        {
            get
            {
                return this.m_xAxisBinding;
            }
            set
            {
                // Resolves the axis immediately if the owner is a View3D; the geometry is rebuilt
                // only after a later invalidation.
                this.SetXBinding(value);
                WEC(this, this, 96u, "");
            }
        }

        /// <summary>
        /// Y axis binding.
        /// </summary>
        [Description("Y axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get
            {
                return this.m_yAxisBinding;
            }
            set
            {
                this.SetYBinding(value);
                WEC(this, this, 4192u, "");
            }

        }

        /// <summary>
        /// Z axis binding.
        /// </summary>
        [Description("Z axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding ZAxisBinding
        {
            get
            {
                return this.m_zAxisBinding;
            }
            set
            {
                this.SetZBinding(value);
                WEC(this, this, 96u, "");
            }

        }

        /// <summary>
        /// Material.
        /// </summary>
        [Description("Material.")]
        public Material3D Material
        {
            get
            {
                return this.m_material;
            }
            set
            {
                // The draw data is freed because the fill colour and material are baked into it
                // when it is built.
                this.SetMaterial(value);
                this.InvalidateDrawObjects();
                WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Series points.
        /// </summary>
        [Description("Series points.")]
        public Polygon3DPoint[] Points
        {
            get
            {
                return this.m_aPoints;
            }
            set
            {
                // Removes consecutive duplicates and frees the draw data before the change
                // notification is sent.
                this.SetSource(value);
                WEC(this, this, 32u, "");
            }
        }

        /// <summary>
        /// YMin.
        /// </summary>
        [Description("YMin.")]
        [DefaultValue(typeof(double), "0")]
        public double YMin
        {
            get
            {
                return m_dYMin;
            }
            set
            {
                // No check is made against YMax; both heights are baked into the vertices, so the
                // draw data is freed.
                m_dYMin = value;
                InvalidateDrawObjects();
                WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// YMax.
        /// </summary>
        [Description("YMax.")]
        [DefaultValue(typeof(double), "50")]
        public double YMax
        {
            get
            {
                return this.m_dYMax;
            }
            set
            {
                // Same rebuild as YMin: the height is baked into the cap and side vertices.
                m_dYMax = value;
                InvalidateDrawObjects();
                WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Visible.
        /// </summary>
        [Description("Visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                // Only the flag changes; the draw data is kept.
                this.m_bVisible = value;
                WEC(this, this, 0u, "");
            }
        }

        #endregion


    }
}
