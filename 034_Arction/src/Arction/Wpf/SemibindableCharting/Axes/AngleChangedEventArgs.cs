/*
 * Carries a round axis and an angle in public fields for an angle-change event.
 */
namespace Arction.Wpf.SemibindableCharting.Axes
{
    public sealed class AngleChangedEventArgs : ChartEventArgs
    {
        public AxisRoundBase Axis;
        /// <summary>
        /// NaN marks an angle not yet set.
        /// </summary>
        public double Angle = double.NaN;

        #region Constructor

        public AngleChangedEventArgs()
        {
        }

       #endregion
    }
}
