namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Event argument for <see cref="AxisRoundBase.AngleChanged"/>-event.
    /// </summary>
    public sealed class AngleChangedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Axis that generated the event.
        /// </summary>
        public AxisRoundBase Axis;

        /// <summary>
        /// New angle of the axis in degrees.
        /// </summary>
        public double Angle = double.NaN;
    }
}
