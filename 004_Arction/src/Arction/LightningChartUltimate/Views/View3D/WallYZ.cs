/*
 * Builds the line-segment vertex buffers for the grid on a wall that lies in a plane of constant X
 * in a 3D view. CalculateWallGrids picks one Y axis and one Z axis of the owning View3D, according
 * to YGridAxis and ZGridAxis. It turns each in-range major and minor tick into a two-point line
 * across the wall. Y ticks give the vertical buffers as lines running along Z, and Z ticks give
 * the horizontal buffers as lines running along Y. Their X position is set by whether the wall is
 * Left or Right. Property setters store settings in shared WallBase fields, set m_bDirty and call
 * ChildPropertyChanged, so the next calculation picks them up.
 */
using System;

using Arction.WinForms.Charting.Axes;
using SharpDX;
using Color = System.Drawing.Color;
using System.Drawing;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// A WallBase whose grid is built from the view's Y and Z axes.
    /// </summary>
    [Description("YZ plane wall.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public class WallYZ : WallBase
    {
        /// <summary>
        /// Picks which Y axis of the view, primary or secondary, supplies ticks for the lines that
        /// run along Z. Any other GridAxis value leaves that side empty.
        /// </summary>
        internal GridAxis m_yGridAxis = GridAxis.Primary;

        /// <summary>
        /// The same choice for the Z axis, whose ticks give lines running along Y.
        /// </summary>
        internal GridAxis m_zGridAxis = GridAxis.Primary;

        /// <summary>
        /// Both constructors call Construct after the base constructor, so setup does not depend on
        /// which one is used.
        /// </summary>
        public WallYZ(IChartNode owner, WallType type)
            : base(owner, type)
        {
            Construct();
        }

        /// <summary>
        /// Parameterless form that passes no owner or wall type to the base constructor.
        /// </summary>
        public WallYZ()
            : base()
        {
            Construct();
        }

        /// <summary>
        /// The finalizer calls Dispose.
        /// </summary>
        ~WallYZ()
        {
            Dispose();
        }

        /// <summary>
        /// Calculate wall grids.
        /// </summary>
        [Description("Calculate wall grids.")]
        internal override void CalculateWallGrids(out Vector3[] lineVerticalBufferGrid1, out Vector3[] lineVerticalBufferGrid2, out Vector3[] lineHorizontalBufferGrid1, out Vector3[] lineHorizontalBufferGrid2)
        {
            // An axis reference stays null unless its GridAxis field is Primary or Secondary. A
            // null axis leaves its two out buffers null and skips its strip buffer update.
            AxisY3D axisPrimary = null;
            AxisZ3D axisSecondary = null;

            // The owner must be a View3D, because the axes and m_dimensions are read from it and
            // the cast gives null for any other owner.
            View3D view = _owner as View3D;

            //Select the source axes.
            if (m_yGridAxis == GridAxis.Primary)
                axisPrimary = view.m_YAxisPrimary3D;
            else if (m_yGridAxis == GridAxis.Secondary)
                axisPrimary = view.m_YAxisSecondary3D;

            // The Z axis is selected independently of the Y axis.
            if (m_zGridAxis == GridAxis.Primary)
                axisSecondary = view.m_ZAxisPrimary3D;
            else if (m_zGridAxis == GridAxis.Secondary)
                axisSecondary = view.m_ZAxisSecondary3D;




            // Buffers 1 and 2 take Y major and minor lines, and 3 and 4 take Z major and minor
            // lines. Any not built stay null.
            Vector3[] axisLineBufferGrid1 = null;
            Vector3[] axisLineBufferGrid2 = null;
            Vector3[] axisLineBufferGrid3 = null;
            Vector3[] axisLineBufferGrid4 = null;

            // The wall's X position is minus half the X dimension for Left, plus half for Right,
            // and 0 for any other wall type. Example: m_fX = 120 puts Left at -60 and Right at 60.
            float fCurrentX = 0.0f;

            if (m_wallType == WallType.Left)
            {
                fCurrentX = -view.m_dimensions.m_fX / 2.0f;
            }
            else if (m_wallType == WallType.Right)
            {
                fCurrentX = view.m_dimensions.m_fX / 2.0f;
            }


            if (axisPrimary != null)
            {
                if (axisPrimary.m_majorTickValues != null)
                {
                    int len = axisPrimary.m_majorTickValues.Length;

                    // m_gridStripBufferDim1 is replaced only when Y major ticks exist. Otherwise
                    // the earlier buffer remains.
                    m_gridStripBufferDim1 = CreateGridStrips(axisPrimary, len, WallGridStrip.Dim1);

                    //Create array for the axis line buffer.
                    axisLineBufferGrid1 = new Vector3[len * 2];

                    //Create axis line points along the wall.
                    int lineBufferGridPointer = 0;
                    float fCurrentY = 0.0f;
                    // halfWidth is the full Y dimension passed to ValueToCoordinate. halfHeight is
                    // half the Z dimension, so each Y-tick line spans the wall's full depth.
                    float halfWidth = view.m_dimensions.m_fY;
                    float halfHeight = view.m_dimensions.m_fZ / 2.0f;
                    float negativeHalfHeight = -halfHeight;

                    // Each in-range tick appends two points, at minus then plus half Z, and the
                    // buffer is read as consecutive pairs.
                    for (int t = 0; t < len; t++)
                    {
                        //Calculate the axis tick position.
                        double loc = axisPrimary.m_majorTickValues[t];

                        // Ticks outside minimum..maximum (bounds included) are dropped without
                        // moving the pointer, and the resize trims the unused tail. Example: ticks
                        // -2, 0, 2, 4 on an axis from 0 to 4 allocate 8 slots, fill 6 and give
                        // three lines.
                        if (axisPrimary.m_dMinimum <= loc && loc <= axisPrimary.m_dMaximum)
                        {
                            fCurrentY = axisPrimary.ValueToCoordinate(loc, halfWidth);

                            axisLineBufferGrid1[lineBufferGridPointer++] = new Vector3(fCurrentX, fCurrentY, negativeHalfHeight);
                            axisLineBufferGrid1[lineBufferGridPointer++] = new Vector3(fCurrentX, fCurrentY, halfHeight);
                        }
                    }

                    //Resize to exact size.
                    if (axisLineBufferGrid1.Length >= lineBufferGridPointer)
                        Array.Resize(ref axisLineBufferGrid1, lineBufferGridPointer);



                    //If primary axis has minor ticks -> grid lines for them too.
                    if (axisPrimary.m_minorTickValues != null)
                    {
                        //Create array for the axis line buffer.
                        len = axisPrimary.m_minorTickValues.Length;
                        // Minor Y ticks go into their own buffer with the same extent and
                        // filtering. The buffer stays null when the axis has no minor ticks.
                        axisLineBufferGrid2 = new Vector3[len * 2];

                        //Create axis line points along the wall.
                        lineBufferGridPointer = 0;

                        for (int t = 0; t < len; t++)
                        {
                            //Calculate the axis tick position.
                            double loc = axisPrimary.m_minorTickValues[t];

                            // Minor ticks use the same inclusive range test as major ticks.
                            if (axisPrimary.m_dMinimum <= loc && loc <= axisPrimary.m_dMaximum)
                            {
                                fCurrentY = axisPrimary.ValueToCoordinate(loc, halfWidth);

                                axisLineBufferGrid2[lineBufferGridPointer++] = new Vector3(fCurrentX, fCurrentY, negativeHalfHeight);
                                axisLineBufferGrid2[lineBufferGridPointer++] = new Vector3(fCurrentX, fCurrentY, halfHeight);
                            }
                        }

                        //Resize to exact size.
                        if (axisLineBufferGrid2.Length >= lineBufferGridPointer)
                            Array.Resize(ref axisLineBufferGrid2, lineBufferGridPointer);
                    }
                }
            }

            // The Z half mirrors the Y half and runs even when the Y half produced nothing.
            if (axisSecondary != null)
            {
                if (axisSecondary.m_majorTickValues != null)
                {
                    int len = axisSecondary.m_majorTickValues.Length;

                    // m_gridStripBufferDim2 is rebuilt from the Z major tick count, and only when
                    // those ticks exist.
                    m_gridStripBufferDim2 = CreateGridStrips(axisSecondary, len, WallGridStrip.Dim2);

                    //Create array for the axis line buffer.
                    axisLineBufferGrid3 = new Vector3[len * 2];

                    //Create axis line points along the wall.
                    int lineBufferGridPointer = 0;
                    float fCurrentZ = 0.0f;
                    // halfWidth here is the full Z dimension used by ValueToCoordinate. halfHeight
                    // is half the Y dimension, so each Z-tick line runs from the top edge to the
                    // bottom edge.
                    float halfWidth = view.m_dimensions.m_fZ;
                    float halfHeight = view.m_dimensions.m_fY / 2.0f;
                    float negativeHalfHeight = -halfHeight;

                    for (int t = 0; t < len; t++)
                    {
                        //Calculate the axis tick position.
                        double loc = axisSecondary.m_majorTickValues[t];

                        if (axisSecondary.m_dMinimum <= loc && loc <= axisSecondary.m_dMaximum)
                        {
                            fCurrentZ = axisSecondary.ValueToCoordinate(loc, halfWidth);

                            // Points are written top then bottom, at the wall's X and the tick's
                            // Z.
                            axisLineBufferGrid3[lineBufferGridPointer++] = new Vector3(fCurrentX, halfHeight, fCurrentZ);
                            axisLineBufferGrid3[lineBufferGridPointer++] = new Vector3(fCurrentX, negativeHalfHeight, fCurrentZ);
                        }
                    }

                    //Resize to exact size.
                    if (axisLineBufferGrid3.Length >= lineBufferGridPointer)
                        Array.Resize(ref axisLineBufferGrid3, lineBufferGridPointer);



                    //If secondary axis has minor ticks -> grid lines for them too.
                    if (axisSecondary.m_minorTickValues != null)
                    {
                        // Minor Z ticks fill a separate buffer, filtered and trimmed like the
                        // major ones.
                        len = axisSecondary.m_minorTickValues.Length;

                        //Create array for the axis line buffer.
                        axisLineBufferGrid4 = new Vector3[len * 2];

                        //Create axis line points along the wall.
                        lineBufferGridPointer = 0;

                        for (int t = 0; t < len; t++)
                        {
                            //Calculate the axis tick position.
                            double loc = axisSecondary.m_minorTickValues[t];

                            // Minor ticks use the same inclusive range test against the Z axis
                            // bounds.
                            if (axisSecondary.m_dMinimum <= loc && loc <= axisSecondary.m_dMaximum)
                            {
                                fCurrentZ = axisSecondary.ValueToCoordinate(loc, halfWidth);

                                axisLineBufferGrid4[lineBufferGridPointer++] = new Vector3(fCurrentX, halfHeight, fCurrentZ);
                                axisLineBufferGrid4[lineBufferGridPointer++] = new Vector3(fCurrentX, negativeHalfHeight, fCurrentZ);
                            }
                        }

                        //Resize to exact size.
                        if (axisLineBufferGrid4.Length >= lineBufferGridPointer)
                            Array.Resize(ref axisLineBufferGrid4, lineBufferGridPointer);
                    }
                }
            }

            //Set out buffers.
            lineVerticalBufferGrid1 = axisLineBufferGrid1;
            lineVerticalBufferGrid2 = axisLineBufferGrid2;
            // Vertical outputs come from the Y axis and horizontal outputs from the Z axis. Each
            // is null when its axis, tick array or minor ticks were missing.
            lineHorizontalBufferGrid1 = axisLineBufferGrid3;
            lineHorizontalBufferGrid2 = axisLineBufferGrid4;
        }


        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #region Properties

        /// <summary>
        /// Source axis for Y grid.
        /// </summary>
        [Description("Source axis for Y grid.")]
        [DefaultValue(GridAxis.Primary)]
        public GridAxis YGridAxis
        {
            get
            {
                return m_yGridAxis;
            }
            set
            {
                // The setter sets m_bDirty and raises ChildPropertyChanged with this wall as
                // sender and changed object. The axis change takes effect at the next
                // CalculateWallGrids.
                m_yGridAxis = value;
                m_bDirty = true;

                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Source axis for Z grid.
        /// </summary>
        [Description("Source axis for Z grid.")]
        [DefaultValue(GridAxis.Primary)]
        public GridAxis ZGridAxis
        {
            get
            {
                return m_zGridAxis;
            }
            set
            {
                // Same handling as YGridAxis, for the Z source axis.
                m_zGridAxis = value;
                m_bDirty = true;

                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Grid color strips.
        /// </summary>
        [Description("Grid color strips.")]
        [DefaultValue(WallGridStripYZ.Both)]
        public WallGridStripYZ GridStrips
        {
            get
            {
                // WallGridStripYZ is converted by underlying number to and from the base field's
                // enum type.
                return (WallGridStripYZ)m_wallGridStrips;
            }
            set
            {
                m_wallGridStrips = (WallGridStrips)value;
                m_bDirty = true;

                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Grid strip color for Y dimension.
        /// </summary>
        [Description("Grid strip color for Y dimension.")]
        public Color GridStripColorY
        {
            get
            {
                // The Y strip colour is the base dimension-1 colour, paired with the strips built
                // from the Y axis.
                return m_colorWallGridDim1;
            }
            set
            {
                m_colorWallGridDim1 = value;
                m_bDirty = true;

                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Grid strip color for Z dimension.
        /// </summary>
        [Description("Grid strip color for Z dimension.")]
        public Color GridStripColorZ
        {
            get
            {
                return m_colorWallGridDim2;
            }
            set
            {
                // The Z strip colour is the base dimension-2 colour, paired with the strips built
                // from the Z axis.
                m_colorWallGridDim2 = value;
                m_bDirty = true;

                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion
    }
}
