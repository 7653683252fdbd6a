namespace Arction.Wpf.Charting.Axes
{
    using System.Windows;
    /// <summary>
    /// Args passed in AngleChanged event
    /// </summary>
    public sealed class AngleChangedEventArgs
        : ChartEventArgs
    {
        /// <summary>
        /// New angle
        /// </summary>
        public double Angle;
        
        /// <summary>
        /// Axis for witch the angle changed.
        /// </summary>
        public AxisRoundBase Axis;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public AngleChangedEventArgs()
        {
            // NaN marks an angle that has not been assigned yet; Axis stays null until the raiser
            // sets it.
            Angle = double.NaN;
        }
    }
}
