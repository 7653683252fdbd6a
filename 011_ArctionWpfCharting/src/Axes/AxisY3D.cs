namespace Arction.Wpf.Charting.Axes
{
    using System.ComponentModel;
    using System;
    using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Views.View3D;

    /// <summary>
    /// Axis object used in 3D charting capabilities.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D Y axis.")]
    public class AxisY3D : Axis3DBase
    {
        /// <summary>
        /// Axis location.
        /// </summary>
        internal AxisYLocation3D m_location;

        /// <summary>
        /// Axis orientation plane.
        /// </summary>
        internal PlaneYAxis3D m_orientationPlane;
        
        /// <summary>
        /// Constructs without an owner.
        /// </summary>
        public AxisY3D()
            :
            base(null, true, AxisDimension3D.Y)
        {
            
        }
        
        /// <summary>
        /// Constructs with User defined owner.
        /// </summary>
        /// <param name="owner">Owner of this Axis object.</param>
        /// <param name="isPrimary"> Shoud this axis object belong to
        /// primary or secondary axis list of the owner.</param>
        public AxisY3D(View3DBase owner, bool isPrimary)
            :
            base(owner, isPrimary, AxisDimension3D.Y)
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
        [DefaultValue(typeof(AxisYLocation3D), "FrontLeft")]
        public AxisYLocation3D Location
        {
            get
            {
                // The field has no initializer, so until set this returns the enum's zero value.
                return m_location;
            }
            set
            {
                // No equality check, so assigning the current value still discards the cached draw
                // data and repeats the call below.
                m_location = value;
                // Cached geometry is freed before the call that follows, so anything drawn from it
                // uses the new location.
                FreeDrawData();
                yvwgj(this, this, 0, "");
            }
        }

        /// <summary>
        /// The orientation of the axis bar
        /// Y axis bar can be vertical(XY) or certical(ZY)
        /// </summary>
        [Description("Orientation plane of the axis bar and ticks.")]
        [DefaultValue(typeof(PlaneYAxis3D), "XY")]
        public PlaneYAxis3D Orientation
        {
            get
            {
                // Like the location field, this has no initializer and starts at the enum's zero
                // value.
                return m_orientationPlane;
            }
            set
            {
                // Same order as Location: store, drop cached draw data, then make the call below,
                // even when the value is unchanged.
                m_orientationPlane = value;
                FreeDrawData();
                yvwgj(this, this, 0, "");
            }
        }
    }
}
