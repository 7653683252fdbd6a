namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Event argument for <see cref="AxisBase.FormatValueLabel"/>-event.
    /// </summary>
    public class FormatValueLabelEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Axis that generated the event.
        /// </summary>
        public AxisBase Axis;

        /// <summary>
        /// The value for which the event was raised.
        /// </summary>
        public double Value;

        /// <summary>
        /// Initializes a new instance of <see cref="FormatValueLabelEventArgs"/>.
        /// </summary>
        public FormatValueLabelEventArgs()
        {
            // The axis is left null until the raiser fills it in, so handlers should not expect an
            // axis on a freshly built instance.
            Axis = null;
            // NaN means no value has been set yet; test it with double.IsNaN, because NaN never
            // equals itself.
            Value = double.NaN;
        }
    }
}
