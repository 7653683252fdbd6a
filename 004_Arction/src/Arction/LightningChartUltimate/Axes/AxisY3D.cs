using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// 3D Y axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("3D Y axis.")]
    public class AxisY3D : Axis3DBase
    {
        /// <summary>
        /// No initializer, so a new axis starts at the enum's zero value until Location is set.
        /// </summary>
        internal AxisYLocation3D m_location;
        internal PlaneYAxis3D m_orientationPlane;

        #region Constructor & finalizers --------------------------------------------------------------------------------------


        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisY3D()
            : base(null, true, AxisDimension3D.Y)
        {

        }

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="isPrimary"></param>
        public AxisY3D(Arction.LightningChartUltimate.Views.View3D.View3DBase owner, bool isPrimary)
            : base(owner, isPrimary, AxisDimension3D.Y)
        {
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~AxisY3D()
        {
        }

        /// <summary>
        /// Manually set location of this axis. Axis location can be manually selected or
        /// it can be automatically determined by the current 3D cube orientation.
        /// This setting is ignored when AutoLocation is used.
        /// </summary>
        [DefaultValue(AxisYLocation3D.FrontLeft)]
        [Description("Manually set location. This selection is ignored when AutoLocation is used.")]
        public AxisYLocation3D Location
        {
            set
            {
                // The field is assigned before both notifications, so handlers that read Location
                // see the new value.
                m_location = value;
                // No comparison with the old value: assigning the current location still triggers
                // a refresh and a change notification.
                this.OnRefreshCmdChanged();
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_location;
            }
        }

        /// <summary>
        /// Orientation plane of the axis bar and axis ticks.
        /// </summary>
        [DefaultValue(PlaneYAxis3D.XY)]
        [Description("Orientation plane of the axis bar and ticks.")]
        public PlaneYAxis3D Orientation
        {
            set
            {
                // Same order as Location: store first, then refresh, then notify. Reassigning the
                // same plane still triggers both calls.
                m_orientationPlane = value;
                this.OnRefreshCmdChanged();
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_orientationPlane;
            }
        }
        #endregion

    }
}
