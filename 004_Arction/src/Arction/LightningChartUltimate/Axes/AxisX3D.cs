/*
 * Represents the X axis of a 3D view as an Axis3DBase fixed to the X dimension, with a manual
 * location and an orientation plane added. Setting either property stores the value, then calls
 * ApplyChanges and then ChildPropertyChanged.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Axes
{
    #region AxisX3D

    [Serializable()]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("3D X axis.")]
    public class AxisX3D : Axis3DBase
    {
        internal AxisXLocation3D m_location;
        internal PlaneXAxis3D m_orientationPlane;

        /// <summary>
        /// Creates a primary X axis with no owner view.
        /// </summary>
        public AxisX3D()
            : base(null, true, AxisDimension3D.X)
        {
        }

        /// <summary>
        /// Binds the axis to the given 3D view and passes isPrimary to the base unchanged.
        /// </summary>
        public AxisX3D(Arction.LightningChartUltimate.Views.View3D.View3DBase owner, bool isPrimary)
            : base(owner, isPrimary, AxisDimension3D.X)
        {
        }

        protected override void HandleDeserialization()
        {
            base.HandleDeserialization();
        }

        #region Properties

        /// <summary>
        /// Manually set location. This selection is ignored when AutoLocation is used.
        /// </summary>
        [DefaultValue(AxisXLocation3D.BottomFront)]
        [Description("Manually set location. This selection is ignored when AutoLocation is used.")]
        public AxisXLocation3D Location
        {
            get { return m_location; }
            set
            {
                // The field is written before ApplyChanges so the update sees the new location.
                // The notification comes last, with this as both arguments, code 0 and an empty
                // name.
                m_location = value;
                ApplyChanges();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Orientation plane of the axis bar and ticks.
        /// </summary>
        [DefaultValue(PlaneXAxis3D.XY)]
        [Description("Orientation plane of the axis bar and ticks.")]
        public PlaneXAxis3D Orientation
        {
            get { return m_orientationPlane; }
            set
            {
                // Uses the same order as Location: store, apply, then notify.
                m_orientationPlane = value;
                ApplyChanges();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion
    }

    #endregion
}
