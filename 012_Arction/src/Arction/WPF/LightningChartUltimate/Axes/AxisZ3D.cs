/*
 * Specializes the 3D axis base for the Z dimension. It adds Location and Orientation dependency
 * properties and mirrors them into m_location and m_orientationPlane. Each change handler ignores
 * a value equal to its field, stores the new value, calls HandleAxisLocationChange and then
 * NotifyChanged(0). This order means placement is recomputed before the chart hears of the change.
 * The parameterless constructor creates a primary axis with no owner, and Freezable cloning also
 * uses it.
 */
using System;
using System.ComponentModel;
using System.Xaml;
using System.Windows.Media;
using System.Windows;
using draw = System.Drawing;
using media = System.Windows.Media.Media3D;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views.View3D;

namespace Arction.WPF.LightningChartUltimate.Axes
{
    /// <summary>
    /// 3D Z axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D Z axis.")]
    public class AxisZ3D : Axis3DBase
    {
        #region Private fields

        /// <summary>
        /// Field mirror read by rendering code; its default matches the registered default
        /// BottomRight, so the first equal assignment is a no-op.
        /// </summary>
        internal AxisZLocation3D m_location = AxisZLocation3D.BottomRight;
        
        // Plane of the axis bar orientation
        internal PlaneZAxis3D m_orientationPlane = PlaneZAxis3D.YZ;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates instance of the <see cref="AxisZ3D"/>.
        /// </summary>
        public AxisZ3D()
            : base(null, true, AxisDimension3D.Z)
        {
        }

        /// <summary>
        /// Creates instance of the <see cref="AxisZ3D"/> with the given argument.
        /// </summary>
        /// <param name="isPrimary">Specifies if the axis should be primary axis.</param>
        public AxisZ3D(View3DBase owner, bool isPrimary)
            : base(owner, isPrimary, AxisDimension3D.Z)
        {
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// The metadata default matches the field default, so the two start in step without a
        /// change callback firing.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register(A.DK.B(3320), typeof(AxisZLocation3D), typeof(AxisZ3D),
            new PropertyMetadata(AxisZLocation3D.BottomRight, LocationChanged));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(A.DK.B(3337), typeof(PlaneZAxis3D), typeof(AxisZ3D),
            new PropertyMetadata(PlaneZAxis3D.YZ, OrientationChanged));

        #endregion

        #region Property changed handlers

        internal static void LocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisZ3D owner = (AxisZ3D)d;
            AxisZLocation3D newValue = (AxisZLocation3D)e.NewValue;

            // Repeated sets of the same location return here without recomputing placement or
            // triggering a redraw.
            if (owner.m_location == newValue)
                return;

            owner.m_location = newValue;
            // Recomputing placement before NotifyChanged means any redraw it triggers uses the new
            // location.
            owner.HandleAxisLocationChange();
            owner.NotifyChanged(0);
        }

        internal static void OrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisZ3D owner = (AxisZ3D)d;
            PlaneZAxis3D newValue = (PlaneZAxis3D)e.NewValue;

            if (owner.m_orientationPlane == newValue)
                return;

            owner.m_orientationPlane = newValue;
            // Orientation goes through the same placement routine as Location, because the bar's
            // plane also changes where the axis and its ticks are laid out.
            owner.HandleAxisLocationChange();
            owner.NotifyChanged(0);
        }

        #endregion

        #region Property accessors

        [Description("Gets or sets set location manually. This selection is ignored when AutoLocation is used. This is a dependency property.")]
        [DefaultValue(AxisZLocation3D.BottomRight)]
        public AxisZLocation3D Location
        {
            get
            {
                return (AxisZLocation3D)GetValue(LocationProperty);
            }
            set
            {
                SetValue(LocationProperty, value);
            }
        }

        [Description("Gets or sets orientation plane of the axis bar and ticks. This is a dependency property.")]
        [DefaultValue(PlaneZAxis3D.YZ)]
        public PlaneZAxis3D Orientation
        {
            get
            {
                return (PlaneZAxis3D)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// The clone starts as a primary Z axis with no owner view; WPF then copies the property
        /// values onto it.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new AxisZ3D();
        }

        ~AxisZ3D()
        {
        }
    }
}
