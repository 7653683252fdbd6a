namespace Arction.Wpf.Charting.Views.ViewPolar
{
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Views.ViewRound;

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Zoom, pan options for Polar view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Zoom, pan options for Polar view.")]
    public class ZoomPanOptionsPolar : ZoomPanOptionsRound
    {
        /// <summary>
        /// Defines the action when scrolling with the mouse wheel device on the amplitude axis.
        /// </summary>
        internal AxisWheelAction m_axisMouseWheelAction = AxisWheelAction.Pan;

        /// <summary>
        /// Defines the action when scrolling with the mouse wheel device on the polar axis
        /// </summary>
        internal PolarAxisRotateAction m_axisRotateAction = PolarAxisRotateAction.Rotate;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomPanOptionsPolar()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        [Description("Constructor.")]
        public ZoomPanOptionsPolar(ViewRoundBase owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Device wheel action on amplitude axis.
        /// </summary>
        [Description("Device wheel action on amplitude axis.")]
        [DefaultValue(AxisWheelAction.Pan)]
        public AxisWheelAction AxisWheelAction
        {
            // Reads the internal field directly, so code in the same assembly can bypass this
            // property.
            get
            {
                return this.m_axisMouseWheelAction;
            }
            set
            {
                // Plain store with no change notification or validation, so a new value only takes
                // effect when wheel input is next handled. The initializer on the field must stay
                // equal to the DefaultValue attribute, or designers and serialization treat the
                // default as a changed value.
                this.m_axisMouseWheelAction = value;
            }
        }

        /// <summary>
        /// Device wheel action on circumference.
        /// </summary>
        [Description("Device wheel action on circumference.")]
        [DefaultValue(PolarAxisRotateAction.Rotate)]
        public PolarAxisRotateAction WheelRotateAction
        {
            get
            {
                return this.m_axisRotateAction;
            }
            set
            {
                // Also a plain store with no notification. Keep the field initializer (Rotate) and
                // the DefaultValue attribute in step so an unchanged setting is not written out
                // when the chart is saved.
                this.m_axisRotateAction = value;
            }
        }
    }
}
