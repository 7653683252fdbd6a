/*
 * Builds the grid line geometry for a 3D chart wall that lies in the XZ plane, at the top or
 * bottom of the view box, and holds the settings that shape it. Each property setter stores its
 * value, sets IsPendingGridGeometryUpdate and then calls InvokeValueChangedIfNotInitializing, so a
 * new axis choice, strip mode or strip color reaches the next CalculateGridGeometry call. That
 * method takes the X and Z axes from the owning View3D and maps each in-range major and minor tick
 * value to a segment across the wall at a fixed Y. It also builds grid strips for both dimensions
 * and returns trimmed vertex arrays and custom tick index arrays through its out parameters.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    using System;
    using System.ComponentModel;

    using SharpDX;

    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.TypeConverters;
    
    /// <summary>
    /// The X dimension uses strip slot 1 and the Z dimension uses slot 2, so GridStripColorZ and
    /// the Z strips share the fields that the Y dimension uses on the XY wall.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XZ plane wall.")]
    public class WallXZ : WallBase
    {
        #region Public properties

        //GridAxis
        /// <summary>
        /// Source axis for X grid
        /// </summary>
        [DefaultValue(GridAxis.Primary)]
        [Description("Source axis for X grid.")]
        public GridAxis XGridAxis
        {
            get { return m_xGridAxis; }
            // The grid is flagged for rebuilding before the notify call, so the newly chosen X
            // axis is used the next time the geometry is calculated.
            set
            {
                m_xGridAxis = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        //GridAxis
        /// <summary>
        /// Source axis for Z grid
        /// </summary>
        [DefaultValue(GridAxis.Primary)]
        [Description("Source axis for Z grid.")]
        public GridAxis ZGridAxis
        {
            get { return m_zGridAxis; }
            // The Z axis choice follows the same order: store the value, flag the geometry, then
            // notify.
            set
            {
                m_zGridAxis = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        [Description("Grid color strips.")]
        [DefaultValue(typeof(WallGridStripXZ), "Both")]
        public WallGridStripXZ GridStrips
        {
            // The strip setting lives in the shared base field as WallGridStrips. Casting both ways
            // relies on WallGridStripXZ using matching underlying values.
            get { return (WallGridStripXZ)m_wallGridStrips; }
            // The value is stored in the shared base enum, and the geometry is flagged because
            // strip creation reads this mode.
            set
            {
                m_wallGridStrips = (WallGridStrips)value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        /// <summary>
        /// This color is kept in the first-dimension slot, and setting it also flags the grid
        /// geometry.
        /// </summary>
        [Description("Grid strip color for X dimension.")]
        public System.Drawing.Color GridStripColorX
        {
            set
            {
                m_colorWallGridDim1 = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
            get { return m_colorWallGridDim1; }
        }

        /// <summary>
        /// This color is kept in the second-dimension slot, which the Z strips use on this wall.
        /// </summary>
        [Description("Grid strip color for Z dimension.")]
        public System.Drawing.Color GridStripColorZ
        {
            set
            {
                m_colorWallGridDim2 = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
            get { return m_colorWallGridDim2; }
        }

        #endregion

        #region Fields
        /// <summary>
        /// These fields choose which X and Z axes of the owning View3D supply grid positions. Any
        /// value other than Primary or Secondary leaves that dimension without lines.
        /// </summary>
        internal GridAxis m_xGridAxis = GridAxis.Primary;
        internal GridAxis m_zGridAxis = GridAxis.Primary;
        #endregion

        #region Constructors/Disposer
        /// <summary>
        /// The owner is read back as a View3D during geometry calculation. The wall type picks Top
        /// or Bottom, which sets the wall's Y position.
        /// </summary>
        public WallXZ(IChartNode owner, WallType type)
            : base(owner, type)
        {
            Construct();
        }

        /// <summary>
        /// Both constructors end with Construct(), so its setup runs whichever one is used.
        /// </summary>
        public WallXZ()
        {
            Construct();
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // No extra cleanup is done; disposal is handled by WallBase.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Major X ticks go out as verticesMajorVerticals and minor X ticks as
        /// verticesMajorHorizontals; each is a segment running along Z. Major Z ticks go out as
        /// verticesMinorVerticals and minor Z ticks as verticesMinorHorizontals; each is a segment
        /// running along X.
        /// </summary>
        internal override void CalculateGridGeometry(out int[] verticesMajorTickIndices, out int[] verticesMinorTickIndices, out Vector3[] verticesMajorVerticals, out Vector3[] verticesMajorHorizontals, out Vector3[] verticesMinorVerticals, out Vector3[] verticesMinorHorizontals)
        {
            // The tick index outputs stay null when their axis is missing or has no major values.
            verticesMajorTickIndices = null;
            verticesMinorTickIndices = null;

            // An axis stays null when its setting is neither Primary nor Secondary, and that skips
            // the matching block below.
            AxisX3D axisX = null;
            AxisZ3D axisZ = null;

            View3D vw = m_owner as View3D;

            //Get axes
            if (m_xGridAxis == GridAxis.Primary)
            {
                axisX = vw.m_XAxisPrimary3D;
            }
            else if (m_xGridAxis == GridAxis.Secondary)
            {
                axisX = vw.m_XAxisSecondary3D;
            }

            if (m_zGridAxis == GridAxis.Primary)
            {
                axisZ = vw.m_ZAxisPrimary3D;
            }
            else if (m_zGridAxis == GridAxis.Secondary)
            {
                axisZ = vw.m_ZAxisSecondary3D;
            }

            // Any of these arrays left unfilled is returned as null.
            SharpDX.Vector3[] localVerticesMajorVerticals = null;
            SharpDX.Vector3[] localVerticesMajorHorizontals = null;
            SharpDX.Vector3[] localVerticesMinorVerticals = null;
            SharpDX.Vector3[] localVerticesMinorHorizontals = null;

            //CALCULATE TOP/BOTTOM WALL
            float fixedCoord = 0;

            //Get fixed coordinate value
            if (m_wallType == WallType.Top)
            {
                // Top sits at plus half the height and Bottom at minus half; for example, m_fY =
                // 80 puts them at 40 and -40. Any other wall type stays at 0.
                fixedCoord = vw.m_dimensions.m_fY / 2;
            }
            else if (m_wallType == WallType.Bottom)
            {
                fixedCoord = -vw.m_dimensions.m_fY / 2;
            }

            if (axisX != null)
            {
                if (axisX.VerticesMajor != null)
                {
                    //i = tick
                    int size = axisX.VerticesMajor.Length;
                    m_gridStripsDim1 = CreateGridStrips(axisX, size, WallGridStrip.Dim1);
                    verticesMajorTickIndices = new int[size];

                    //alloc and iterate
                    localVerticesMajorVerticals = new SharpDX.Vector3[size * 2];

                    // cnt1 counts the vertices written, which is two for each tick that is kept.
                    int cnt1 = 0;
                    float newx1;
                    float sizex = vw.m_dimensions.m_fX;
                    // Despite its name, sizey_2 holds half the depth here; for example, m_fZ = 50
                    // gives segments from z = -25 to z = 25.
                    float sizey_2 = vw.m_dimensions.m_fZ / 2;
                    float negy = -sizey_2;

                    // UpdateCustomTick moves this index forward by ref, and its final value
                    // decides the length of verticesMajorTickIndices.
                    int myMajorVertexIndex = 0;
                    for (int i = 0; i < size; i++)
                    {
                        double ax = axisX.VerticesMajor[i];
                        // Values outside the axis range are skipped. For example, with min 0, max
                        // 10 and values -5, 0, 5 and 15, only 0 and 5 remain.
                        if (axisX.m_dMinimum <= ax && ax <= axisX.m_dMaximum)
                        {
                            newx1 = axisX.MapValueY(ax, sizex);
                            localVerticesMajorVerticals[cnt1++] = new SharpDX.Vector3(newx1, fixedCoord, negy);
                            localVerticesMajorVerticals[cnt1++] = new SharpDX.Vector3(newx1, fixedCoord, sizey_2);

                            //Custom tick from axis
                            if (axisX.m_bCustomTicksEnabled)
                            {
                                //search for custom tick value from custom tick values
                                if (axisX.m_customTickValues != null)
                                {
                                    // This is reached only when custom ticks are enabled and the
                                    // axis has a custom value list.
                                    UpdateCustomTick(verticesMajorTickIndices, ref myMajorVertexIndex, ax, axisX.m_customTickValues);
                                }
                            }
                        }
                    }

                    //resize
                    if (localVerticesMajorVerticals.Length >= cnt1)
                    {
                        // The buffer is cut down to the written vertices; in the example above, 8
                        // slots become 4.
                        System.Array.Resize(ref localVerticesMajorVerticals, cnt1);
                    }

                    //update tickIndex
                    if (verticesMajorTickIndices.Length != myMajorVertexIndex)
                    {
                        //resize
                        System.Array.Resize(ref verticesMajorTickIndices, myMajorVertexIndex);
                    }

                    //ALLOC
                    if (axisX.VerticesMinor != null)
                    {
                        // Minor X ticks are processed only when major X values exist, because this
                        // block is nested inside that check.
                        int size2 = axisX.VerticesMinor.Length;
                        localVerticesMajorHorizontals = new SharpDX.Vector3[size2 * 2];
                        // cnt1 is reused from the major loop and must restart from zero here.
                        cnt1 = 0;
                        for (int i = 0; i < size2; i++)
                        {
                            double ax2 = axisX.VerticesMinor[i];
                            if (axisX.m_dMinimum <= ax2 && ax2 <= axisX.m_dMaximum)
                            {
                                newx1 = axisX.MapValueY(ax2, sizex);
                                localVerticesMajorHorizontals[cnt1++] = new SharpDX.Vector3(newx1, fixedCoord, negy);
                                localVerticesMajorHorizontals[cnt1++] = new SharpDX.Vector3(newx1, fixedCoord, sizey_2);
                            }
                        }

                        //resize
                        if (localVerticesMajorHorizontals.Length >= cnt1)
                        {
                            System.Array.Resize(ref localVerticesMajorHorizontals, cnt1);
                        }
                    }
                }
            }

            if (axisZ != null)
            {
                if (axisZ.VerticesMajor != null)
                {
                    //i = tick
                    int size = axisZ.VerticesMajor.Length;
                    // The Z strips go into the second-dimension slot and use the unfiltered major
                    // count.
                    m_gridStripsDim2 = CreateGridStrips(axisZ, size, WallGridStrip.Dim2);
                    verticesMinorTickIndices = new int[size];

                    //alloc and iterate
                    localVerticesMinorHorizontals = new SharpDX.Vector3[size * 2];

                    int cnt1 = 0;
                    float newx1;
                    float sizey = vw.m_dimensions.m_fZ;
                    float sizex_2 = vw.m_dimensions.m_fX / 2;
                    float negx = -sizex_2;

                    int myMajorVertexIndex = 0;
                    for (int i = 0; i < size; i++)
                    {
                        double ay = axisZ.VerticesMajor[i];
                        if (axisZ.m_dMinimum <= ay && ay <= axisZ.m_dMaximum)
                        {
                            // Z values are mapped over the full depth m_fZ, and the result is
                            // placed in the Z component of each vertex.
                            newx1 = axisZ.MapValueY(ay, sizey);
                            localVerticesMinorHorizontals[cnt1++] = new SharpDX.Vector3(negx, fixedCoord, newx1);
                            localVerticesMinorHorizontals[cnt1++] = new SharpDX.Vector3(sizex_2, fixedCoord, newx1);

                            //Custom tick from axis
                            if (axisZ.m_bCustomTicksEnabled)
                            {
                                //search for custom tick value from custom tick values
                                if (axisZ.m_customTickValues != null)
                                {
                                    // Custom Z ticks fill verticesMinorTickIndices, whose final
                                    // length is the resulting myMajorVertexIndex.
                                    UpdateCustomTick(verticesMinorTickIndices, ref myMajorVertexIndex, ay, axisZ.m_customTickValues);
                                }
                            }
                        }
                    }

                    //resize
                    if (localVerticesMinorHorizontals.Length >= cnt1)
                    {
                        // The array is trimmed to the number of major Z vertices actually written.
                        System.Array.Resize(ref localVerticesMinorHorizontals, cnt1);
                    }

                    //update tickIndex
                    if (verticesMinorTickIndices.Length != myMajorVertexIndex)
                    {
                        //resize
                        System.Array.Resize(ref verticesMinorTickIndices, myMajorVertexIndex);
                    }

                    //ALLOC
                    if (axisZ.VerticesMinor != null)
                    {
                        // Minor Z ticks are handled only when major Z values exist, with the count
                        // restarting at zero.
                        int size2 = axisZ.VerticesMinor.Length;
                        localVerticesMinorVerticals = new SharpDX.Vector3[size2 * 2];
                        cnt1 = 0;
                        for (int i = 0; i < size2; i++)
                        {
                            double ay2 = axisZ.VerticesMinor[i];
                            if (axisZ.m_dMinimum <= ay2 && ay2 <= axisZ.m_dMaximum)
                            {
                                newx1 = axisZ.MapValueY(ay2, sizey);
                                localVerticesMinorVerticals[cnt1++] = new SharpDX.Vector3(negx, fixedCoord, newx1);
                                localVerticesMinorVerticals[cnt1++] = new SharpDX.Vector3(sizex_2, fixedCoord, newx1);
                            }
                        }

                        //resize
                        if (localVerticesMinorVerticals.Length >= cnt1)
                        {
                            System.Array.Resize(ref localVerticesMinorVerticals, cnt1);
                        }
                    }
                }
            }

            verticesMajorVerticals = localVerticesMajorVerticals;
            verticesMajorHorizontals = localVerticesMajorHorizontals;
            // Major Z lines, held in localVerticesMinorHorizontals, go out as
            // verticesMinorVerticals. Minor Z lines go out as verticesMinorHorizontals.
            verticesMinorVerticals = localVerticesMinorHorizontals;
            verticesMinorHorizontals = localVerticesMinorVerticals;
        }

        /// <summary>
        /// This returns an empty string instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
