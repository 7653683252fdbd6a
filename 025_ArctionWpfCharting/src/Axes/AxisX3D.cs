using System;
using System.Windows;
using System.ComponentModel;


using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;

namespace Arction.Wpf.Charting.Axes
{
    //! 3D X-axis.
    [Serializable]
    [Description("3D X-axis.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class AxisX3D : Axis3DBase
    {
        #region Internal variables
        /// <summary>
        /// Current X axis location for manual mode.
        /// </summary>
        internal AxisXLocation3D m_location;

        /// <summary>
        /// Orientation of axis bar and related ticks
        /// </summary>
        internal PlaneXAxis3D m_orientationPlane;
        #endregion

        #region Constructors
        /// <summary>
        /// With no owner given, the axis is built as a primary X axis. It has no view until it is
        /// added to one.
        /// </summary>
        public AxisX3D() : base(null, true, AxisDimension3D.X)
        {
            //Base is called with null owner(this can happen if Axis is not yet added to Chart (like with WinForms Toolbox).
        }

        /// <summary>
        /// Constructs new <see cref="AxisX3D"/>.
        /// </summary>
        /// <param name="owner">The owner <see cref="View3DBase"/>.</param>
        /// <param name="isPrimary">Is the axis primary or secondary axis.</param> 
        public AxisX3D(View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.X)
        {
        }

        #endregion

        #region IAxis interface implementation (handling property changes etc.)
        protected override void HandleDeserialization()
        {
            // Deserialization is left entirely to the base class. Removing this call would skip
            // its restore step.
            base.HandleDeserialization();
        }
        #endregion

        #region Properties
        //! \copydoc AxisX3D::m_location
        [DefaultValue(AxisXLocation3D.BottomFront)]
        [Description("Manually set location. This selection is ignored when AutoLocation is used.")]
        public AxisXLocation3D Location
        {
            get
            {
                return m_location;
            }
            set
            {
                m_location = value;
                // The field is written before GEC and SDC run, so both calls see the new location.
                // Nothing compares it with the old value, so assigning the same location still
                // triggers both calls.
                GEC(); SDC(this, this);
            }
        }

        /// <summary>
        /// Gets or sets the orientation plane of the axis bar and ticks.
        /// </summary>
        [Description("Orientation plane of the axis bar and ticks.")]
        [DefaultValue(PlaneXAxis3D.XY)]
        public PlaneXAxis3D Orientation
        {
            get
            {
                return m_orientationPlane;
            }
            set
            {
                m_orientationPlane = value;
                // The plane is stored before GEC and SDC run, so they see the new value.
                // Reassigning the current plane still triggers both calls.
                GEC(); SDC(this, this);
            }
        }
        #endregion
    }
}
