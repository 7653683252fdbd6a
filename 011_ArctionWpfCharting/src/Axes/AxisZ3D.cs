namespace Arction.Wpf.Charting.Axes
{
    using System.ComponentModel;
    using System;
    using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Views.View3D;

    /// <summary>
    /// 3D axis Z
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D Z axis.")]
    public class AxisZ3D : Axis3DBase
    {
        /// <summary>
        /// Axis location.
        /// </summary>
        internal AxisZLocation3D m_location = AxisZLocation3D.BottomRight;

        /// <summary>
        /// Axis orientation plane.
        /// </summary>
        internal PlaneZAxis3D m_orientationPlane = PlaneZAxis3D.YZ;
        
        /// <summary>
        /// Constructs without an owner.
        /// </summary>
        public AxisZ3D()
            :
            base(null, true, AxisDimension3D.Z)
        {
            
        }
        
        /// <summary>
        /// Constructs with User defined owner.
        /// </summary>
        /// <param name="owner">Owner of this Axis object.</param>
        /// <param name="isPrimary"> Shoud this axis object belong to
        /// primary or secondary axis list of the owner.</param>
        public AxisZ3D(View3DBase owner, bool isPrimary)
            :
            base(owner, isPrimary, AxisDimension3D.Z)
        {
           
        }

        /// <summary>
        /// Disposes memory used by Axis3D object.
        /// </summary>
        /// <param name="disposing">Indicates if the managed resources should
        /// also be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Relative location in view 3d
        /// </summary>
        [Description("Manually set location. This selection is ignored when "
+
                     "AutoLocation is used.")]
        [DefaultValue(typeof(AxisZLocation3D), "BottomRight")]
        public AxisZLocation3D Location
        {
            get
            {
                // Starts as BottomRight from the field initializer, matching the declared
                // DefaultValue.
                return m_location;
            }
            set
            {
                // Assigning the same value still frees the draw data and repeats the call below;
                // nothing compares against the old value.
                m_location = value;
                // Freed before the following call so a redraw rebuilds the axis at the new
                // location instead of reusing old geometry.
                FreeDrawData();
                yvwgj(this, this, 0, "");
            }
        }

        /// <summary>
        /// The orientation of the axis bar
        /// </summary>
        [Description("Orientation plane of the axis bar and ticks.")]
        [DefaultValue(typeof(PlaneZAxis3D), "YZ")]
        public PlaneZAxis3D Orientation
        {
            get
            {
                // Starts as YZ from the field initializer, matching the declared DefaultValue.
                return m_orientationPlane;
            }
            set
            {
                // Store, free cached draw data, then make the call below; the order matches
                // Location.
                m_orientationPlane = value;
                FreeDrawData();
                yvwgj(this, this, 0, "");
            }
        }
    }
}
