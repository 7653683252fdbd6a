/*
 * Defines the Y axis of a 3D view, built on the shared 3D axis base with the Y dimension. It has
 * two dependency properties, Location and Orientation. A static change callback mirrors each one
 * into an internal field. The callback ignores a value equal to the field; otherwise it stores the
 * value, asks for the cutting plane to be recalculated and then calls Changed(0). The
 * parameterless constructor passes a null owner and marks the axis as primary, and
 * CreateInstanceCore also uses it when WPF clones the Freezable.
 */
#region

using System;
using System.ComponentModel;
using System.Windows;

#endregion


namespace Arction.WPF.LightningChartUltimate.Axes
{
   


    #region AxisY3D
    /// <summary>
    /// 3D Y axis.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]    
    [Description("3D Y axis.")]
    public class AxisY3D : Axis3DBase
    {
        #region Dependency properties

        #region Location

        /// <summary>
        /// Struct for indicating the Location dependency property.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = 
            DependencyProperty.Register(
            "Location",
            typeof(AxisYLocation3D),
            typeof(AxisY3D),
            new PropertyMetadata(AxisYLocation3D.FrontLeft, LocationChanged));

        /// <summary>
		/// Gets or sets set location manually. This selection is ignored when AutoLocation is used. This is a dependency property.
		/// </summary>
		[DefaultValue(AxisYLocation3D.FrontLeft)]
		[Description("Gets or sets set location manually. This selection is ignored when AutoLocation is used. This is a dependency property.")]
		public AxisYLocation3D Location
		{
			get
            {
                return (AxisYLocation3D)GetValue(LocationProperty);
            }

			set
            {
                SetValue(LocationProperty, value);
            }
		}
        #endregion

        #region Orientation

        /// <summary>
        /// Struct for indicating the Orientation dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = 
            DependencyProperty.Register(
            "Orientation",
            typeof(PlaneYAxis3D),
            typeof(AxisY3D),
            new PropertyMetadata(PlaneYAxis3D.XY, OrientationChanged));

        /// <summary>
        /// Gets or sets orientation plane of the axis bar and ticks. This is a dependency property.
        /// </summary>
        [Description("Gets or sets orientation plane of the axis bar and ticks. This is a dependency property.")]
        [DefaultValue(PlaneYAxis3D.XY)]
        public PlaneYAxis3D Orientation
        {
            get
            {
                return (PlaneYAxis3D)GetValue(OrientationProperty);
            }

            set
            {
                 SetValue(OrientationProperty, value);
            }
        }
        #endregion

        #endregion Dependency properties

        #region Constructors

        /// <summary>
        /// AxisY3D
        /// </summary>
        public AxisY3D() : base(null, true, AxisDimension3D.Y)
        {

        }
        /// <summary>
        /// AxisY3D
        /// </summary>
        /// <param name="owner">Axis owner View3D</param>
        /// <param name="isPrimary">True if positioned at primary X axis side</param>
        public AxisY3D(Views.View3D.View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.Y)
        {    
        }
        #endregion Constructors

        #region Internal variables

        /// <summary>
        /// Internal copies of Location and Orientation. Within this class only LocationChanged and
        /// OrientationChanged write them, which keeps them in step with the dependency properties.
        /// </summary>
        internal AxisYLocation3D m_location;
        internal PlaneYAxis3D m_orientationPlane;

        #endregion

        #region Property change forwarders

        /// <summary>
        /// WPF calls this whenever the effective value of Location changes. The field is stored
        /// before CuttingPlaneRecalc and Changed(0) run, so anything those calls read from
        /// m_location already holds the new location.
        /// </summary>
        internal static void LocationChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            AxisY3D This = (AxisY3D)d;
            var value = (AxisYLocation3D)e.NewValue;
            // The value equals the cached field, so there is nothing to recompute and no change
            // notification.
            if (This.m_location == value)
            {
                return;
            }
        
            This.m_location = value;
            This.CuttingPlaneRecalc();
            This.Changed(0);
            return;            
        }



        /// <summary>
        /// Same pattern as LocationChanged, applied to the orientation plane: compare with the
        /// field, store, recalculate the cutting plane, then notify with flag 0.
        /// </summary>
        internal static void OrientationChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            AxisY3D This = (AxisY3D)d;
            var value = (PlaneYAxis3D)e.NewValue;
            if (This.m_orientationPlane == value)
            {
                return;
            }

            This.m_orientationPlane = value;
            This.CuttingPlaneRecalc();
            This.Changed(0);
            return;
        }


        #endregion Property change forwarders

        #region Freezable

        /// <summary>
        /// Freezable factory used by WPF cloning. The copy starts from the parameterless
        /// constructor, so it has no owner and is marked primary.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AxisY3D();
        }

        #endregion

        #region Finalizer

        ~AxisY3D()
        {
        }

        #endregion
    }
    #endregion AxisY3D
}
