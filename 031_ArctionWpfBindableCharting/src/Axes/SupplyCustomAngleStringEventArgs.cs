namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Event argument for <see cref="AxisRound.SupplyCustomAngleString"/>.
    /// </summary>
    public class SupplyCustomAngleStringEventArgs : ChartEventArgs
    {
        /// <summary>
        /// The angle of the value at given value of amplitude axis.
        /// </summary>
        public double Angle;

        /// <summary>
        /// The manually defined angle value as string.
        /// </summary>
        public string AngleAsString;

        /// <summary>
        /// Label angle that can be specified.
        /// </summary>
        public double LabelAngle;

        /// <summary>
        /// Initializes a new instance of <see cref="SupplyCustomAngleStringEventArgs"/>.
        /// </summary>
        public SupplyCustomAngleStringEventArgs()
        {
            // Angle and LabelAngle both start as NaN, meaning no value has been given; NaN
            // compares unequal even to itself, so test with double.IsNaN.
            Angle = double.NaN;
            // Starts as an empty string rather than null, so the text can be read or replaced
            // without a null check.
            this.AngleAsString = "";
            LabelAngle = double.NaN;
        }
    }
}
