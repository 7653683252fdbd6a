using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// 3D Z axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("3D Z axis.")]
    public class AxisZ3D : Axis3DBase
    {
        /// <summary>
        /// This initializer matches the DefaultValue attribute below, so a designer treats an
        /// untouched axis as unchanged and Reset returns it to BottomRight.
        /// </summary>
        internal AxisZLocation3D m_location = AxisZLocation3D.BottomRight;
        /// <summary>
        /// This initializer matches the DefaultValue of Orientation, so the default state and the
        /// designer default agree.
        /// </summary>
        internal PlaneZAxis3D m_orientationPlane = PlaneZAxis3D.YZ;

        #region Constructor & finalizers --------------------------------------------------------------------------------------


        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisZ3D()
            : base(null, true, AxisDimension3D.Z)
        {

        }

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="isPrimary"></param>
        public AxisZ3D(Arction.LightningChartUltimate.Views.View3D.View3DBase owner, bool isPrimary)
            : base(owner, isPrimary, AxisDimension3D.Z)
        {
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~AxisZ3D()
        {
        }
        #endregion

        /// <summary>
        /// Manually set location of this axis. Axis location can be manually selected or
        /// it can be automatically determined by the current 3D cube orientation.
        /// This setting is ignored when AutoLocation is used.
        /// </summary>
        [DefaultValue(AxisZLocation3D.BottomRight)]
        [Description("Manually set location. This selection is ignored when AutoLocation is used.")]
        public AxisZLocation3D Location
        {
            set
            {
                // The field is assigned before the notifications, so refresh handlers read the new
                // location.
                m_location = value;
                // There is no equality check, so setting the same value still refreshes and
                // notifies.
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
        [DefaultValue(PlaneZAxis3D.YZ)]
        [Description("Orientation plane of the axis bar and ticks.")]
        public PlaneZAxis3D Orientation
        {
            set
            {
                // Store first, then refresh, then notify. Equal values are not filtered.
                m_orientationPlane = value;
                this.OnRefreshCmdChanged();
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_orientationPlane;
            }
        }

    }
}
