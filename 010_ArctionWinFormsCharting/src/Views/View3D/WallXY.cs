/*
 * Builds the grid line geometry for a 3D chart wall that lies in the XY plane, at the front or
 * back of the view box, and holds the settings that shape it. Each property setter stores its
 * value, sets IsPendingGridGeometryUpdate and then calls InvokeValueChangedIfNotInitializing, so a
 * new axis choice, strip mode or strip color is picked up by a later CalculateGridGeometry call.
 * That method takes the X and Y axes from the owning View3D and maps each in-range major and minor
 * tick value to a line segment across the wall at a fixed Z. It also builds grid strips for each
 * dimension and hands back trimmed vertex arrays and custom tick index arrays through its out
 * parameters.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    using System;
    using System.ComponentModel;

    using SharpDX;

    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.TypeConverters;

    /// <summary>
    /// The X dimension uses slot 1 (m_colorWallGridDim1, m_gridStripsDim1, WallGridStrip.Dim1) and
    /// the Y dimension uses slot 2, matching the arguments passed to CreateGridStrips.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XY plane wall.")]
    public class WallXY : WallBase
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
            // The geometry flag is set before the notify call, so whatever handles the change
            // already sees that the grid must be rebuilt for the new axis.
            set
            {
                m_xGridAxis = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        //GridAxis
        /// <summary>
        /// Source axis for Y grid
        /// </summary>
        [DefaultValue(GridAxis.Primary)]
        [Description("Source axis for Y grid.")]
        public GridAxis YGridAxis
        {
            get { return m_yGridAxis; }
            set
            {
                m_yGridAxis = value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        [Description("Grid color strips.")]
        [DefaultValue(typeof(WallGridStripXY), "Both")]
        public WallGridStripXY GridStrips
        {
            // The strip setting lives in the shared base field as WallGridStrips. Casting both ways
            // relies on the two enums using matching underlying values.
            get { return (WallGridStripXY)m_wallGridStrips; }
            // The value is converted back to the base enum before it is stored, and the geometry
            // is flagged because strip creation depends on this mode.
            set
            {
                m_wallGridStrips = (WallGridStrips)value;
                IsPendingGridGeometryUpdate = true;
                InvokeValueChangedIfNotInitializing(this, this, 0, "");
            }
        }

        /// <summary>
        /// This color is kept in the first-dimension slot of the base class. Setting it flags the
        /// grid geometry as well, even though only a color changes.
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
        /// This color is kept in the second-dimension slot that the Y strips use.
        /// </summary>
        [Description("Grid strip color for Y dimension.")]
        public System.Drawing.Color GridStripColorY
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
        /// These fields choose which X and Y axes of the owning View3D supply grid positions. Any
        /// value other than Primary or Secondary leaves that dimension without lines.
        /// </summary>
        internal GridAxis m_xGridAxis = GridAxis.Primary;
        internal GridAxis m_yGridAxis = GridAxis.Primary;
        #endregion

        #region Constructors/Disposer
        /// <summary>
        /// The owner is read back as a View3D in CalculateGridGeometry to reach its axes and
        /// dimensions. The wall type picks Front or Back, which sets the wall's Z position.
        /// </summary>
        public WallXY(IChartNode owner, WallType type)
            : base(owner, type)
        {
            Construct();
        }

        /// <summary>
        /// Both constructors finish with Construct(), so its setup runs whichever one is used.
        /// </summary>
        public WallXY()
        {
            Construct();
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // No cleanup of its own is done here; disposal is left entirely to WallBase.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Major X ticks become vertical segments in verticesMajorVerticals, and minor X ticks
        /// become vertical segments in verticesMajorHorizontals. Major Y ticks become horizontal
        /// segments in verticesMinorVerticals, and minor Y ticks become horizontal segments in
        /// verticesMinorHorizontals. Each segment is two consecutive vertices.
        /// </summary>
        internal override void CalculateGridGeometry(out int[] verticesMajorTickIndices, out int[] verticesMinorTickIndices, out Vector3[] verticesMajorVerticals, out Vector3[] verticesMajorHorizontals, out Vector3[] verticesMinorVerticals, out Vector3[] verticesMinorHorizontals)
        {
            // The tick index outputs stay null when their axis is missing or has no major values.
            verticesMajorTickIndices = null;
            verticesMinorTickIndices = null;

            // An axis stays null when its GridAxis setting is neither Primary nor Secondary, and
            // that skips its whole block below.
            AxisX3D axisX = null;
            AxisY3D axisY = null;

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

            if (m_yGridAxis == GridAxis.Primary)
            {
                axisY = vw.m_YAxisPrimary3D;
            }
            else if (m_yGridAxis == GridAxis.Secondary)
            {
                axisY = vw.m_YAxisSecondary3D;
            }

            // Each array is filled only by its own block, so any block that is skipped returns
            // null for that output.
            SharpDX.Vector3[] localVerticesMajorVerticals = null;
            SharpDX.Vector3[] localVerticesMajorHorizontals = null;
            SharpDX.Vector3[] localVerticesMinorVerticals = null;
            SharpDX.Vector3[] localVerticesMinorHorizontals = null;

            //CALCULATE FRONT/BACK WALL
            float fixedCoord = 0;
            
            //Get fixed coordinate value
            if (m_wallType == WallType.Front)
            {
                // Front walls sit at minus half the depth and Back walls at plus half; for
                // example, m_fZ = 100 puts them at -50 and 50. Any other wall type stays at 0.
                fixedCoord = -vw.m_dimensions.m_fZ / 2;
            }
            else if (m_wallType == WallType.Back)
            {
                fixedCoord = vw.m_dimensions.m_fZ / 2;
            }


            if (axisX != null)
            {
                if (axisX.VerticesMajor != null)
                {
                    // The size counts every major value, including values outside the axis range,
                    // so the strips, the tick indices and the vertex buffer (two slots per value)
                    // are sized before filtering.
                    int size = axisX.VerticesMajor.Length;
                    m_gridStripsDim1 = CreateGridStrips(axisX, size, WallGridStrip.Dim1);
                    verticesMajorTickIndices = new int[size];

                    //alloc and iterate
                    localVerticesMajorVerticals = new SharpDX.Vector3[size * 2];

                    // cnt1 counts the vertices written, which is two for each tick that is kept.
                    int cnt1 = 0;
                    float newx1;
                    // X values are mapped over the full width, while each line spans the full
                    // height; for example, m_fY = 60 gives segments from y = 30 down to y = -30.
                    float sizex = vw.m_dimensions.m_fX;
                    float sizey_2 = vw.m_dimensions.m_fY / 2;
                    float negy = -sizey_2;

                    // UpdateCustomTick advances this index by ref, and its final value becomes the
                    // length of verticesMajorTickIndices.
                    int myMajorVertexIndex = 0;
                    for (int i = 0; i < size; i++)
                    {
                        double ax = axisX.VerticesMajor[i];
                        // Only values inside the axis range produce lines. For example, with min
                        // 5, max 25 and major values 0, 10, 20 and 30, only 10 and 20 are kept.
                        if (axisX.m_dMinimum <= ax && ax <= axisX.m_dMaximum)
                        {
                            // The axis value becomes an X coordinate across the span sizex.
                            newx1 = axisX.MapValueY(ax, sizex);
                            localVerticesMajorVerticals[cnt1++] = new SharpDX.Vector3(newx1, sizey_2, fixedCoord);
                            localVerticesMajorVerticals[cnt1++] = new SharpDX.Vector3(newx1, negy, fixedCoord);

                            //Custom tick from axis
                            if (axisX.m_bCustomTicksEnabled)
                            {
                                //search for custom tick value from custom tick values
                                if (axisX.m_customTickValues != null)
                                {
                                    // The current tick value and the axis's custom values are
                                    // passed along only when custom ticks are enabled and a value
                                    // list exists.
                                    UpdateCustomTick(verticesMajorTickIndices, ref myMajorVertexIndex, ax, axisX.m_customTickValues);
                                }
                            }
                        }
                    }

                    //resize
                    if (localVerticesMajorVerticals.Length >= cnt1)
                    {
                        // This cuts the buffer down to the vertices actually written. In the
                        // example above, 8 slots become 4.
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
                        // Minor X ticks are handled only when major X values exist, because this
                        // block is nested inside that check. They build the same vertical segments
                        // as major ticks do.
                        int size2 = axisX.VerticesMinor.Length;
                        localVerticesMajorHorizontals = new SharpDX.Vector3[size2 * 2];
                        // cnt1 is reused from the major loop, so it must be reset here or the
                        // minor vertices would start at the wrong offset.
                        cnt1 = 0;
                        for (int i = 0; i < size2; i++)
                        {
                            double ax2 = axisX.VerticesMinor[i];
                            if (axisX.m_dMinimum <= ax2 && ax2 <= axisX.m_dMaximum)
                            {
                                newx1 = axisX.MapValueY(ax2, sizex);
                                localVerticesMajorHorizontals[cnt1++] = new SharpDX.Vector3(newx1, sizey_2, fixedCoord);
                                localVerticesMajorHorizontals[cnt1++] = new SharpDX.Vector3(newx1, negy, fixedCoord);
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

            if (axisY != null)
            {
                if (axisY.VerticesMajor != null)
                {
                    // This mirrors the X block with the roles swapped: each Y tick gives a
                    // horizontal segment from -X/2 to +X/2 at its mapped height.
                    int size = axisY.VerticesMajor.Length;
                    // The Y strips fill the second-dimension slot and are built from the
                    // unfiltered major count.
                    m_gridStripsDim2 = CreateGridStrips(axisY, size, WallGridStrip.Dim2);
                    verticesMinorTickIndices = new int[size];

                    //alloc and iterate
                    localVerticesMinorHorizontals = new SharpDX.Vector3[size * 2];

                    int cnt1 = 0;
                    float newx1;
                    float sizey = vw.m_dimensions.m_fY;
                    float sizex_2 = vw.m_dimensions.m_fX / 2;
                    float negx = -sizex_2;

                    int myMajorVertexIndex = 0;
                    for (int i = 0; i < size; i++)
                    {
                        double ay = axisY.VerticesMajor[i];
                        if (axisY.m_dMinimum <= ay && ay <= axisY.m_dMaximum)
                        {
                            // Y values are mapped over the full height m_fY; the result is used as
                            // the Y coordinate even though the variable keeps its X-style name.
                            newx1 = axisY.MapValueY(ay, sizey);
                            localVerticesMinorHorizontals[cnt1++] = new SharpDX.Vector3(negx, newx1, fixedCoord);
                            localVerticesMinorHorizontals[cnt1++] = new SharpDX.Vector3(sizex_2, newx1, fixedCoord);

                            //Custom tick from axis
                            if (axisY.m_bCustomTicksEnabled)
                            {
                                //search for custom tick value from custom tick values
                                if (axisY.m_customTickValues != null)
                                {
                                    // Custom Y ticks fill verticesMinorTickIndices, whose length
                                    // is later set by the final myMajorVertexIndex.
                                    UpdateCustomTick(verticesMinorTickIndices, ref myMajorVertexIndex, ay, axisY.m_customTickValues);
                                }
                            }
                        }
                    }

                    //resize
                    if (localVerticesMinorHorizontals.Length >= cnt1)
                    {
                        // The array is trimmed to the number of Y major vertices actually written.
                        System.Array.Resize(ref localVerticesMinorHorizontals, cnt1);
                    }

                    //update tickIndex
                    if (verticesMinorTickIndices.Length != myMajorVertexIndex)
                    {
                        //resize
                        System.Array.Resize(ref verticesMinorTickIndices, myMajorVertexIndex);
                    }

                    //ALLOC
                    if (axisY.VerticesMinor != null)
                    {
                        // Minor Y ticks are built only when major Y values exist, and the count in
                        // cnt1 restarts from zero.
                        int size2 = axisY.VerticesMinor.Length;
                        localVerticesMinorVerticals = new SharpDX.Vector3[size2 * 2];
                        cnt1 = 0;
                        for (int i = 0; i < size2; i++)
                        {
                            double ay2 = axisY.VerticesMinor[i];
                            if (axisY.m_dMinimum <= ay2 && ay2 <= axisY.m_dMaximum)
                            {
                                newx1 = axisY.MapValueY(ay2, sizey);
                                localVerticesMinorVerticals[cnt1++] = new SharpDX.Vector3(negx, newx1, fixedCoord);
                                localVerticesMinorVerticals[cnt1++] = new SharpDX.Vector3(sizex_2, newx1, fixedCoord);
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
            // Major Y lines, held in localVerticesMinorHorizontals, go out as
            // verticesMinorVerticals. Minor Y lines, held in localVerticesMinorVerticals, go out
            // as verticesMinorHorizontals.
            verticesMinorVerticals = localVerticesMinorHorizontals;
            verticesMinorHorizontals = localVerticesMinorVerticals;
        }

        /// <summary>
        /// This returns an empty string instead of the type name that the default object
        /// implementation gives.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
