/*
 * Adds the affected axis to the shared range payload; the base constructor first sets both bounds
 * to NaN.
 */
namespace Arction.Wpf.SemibindableCharting.Axes
{
    public class RangeChangedEventArgs : RangeChangedBaseEventArgs
    {
        public AxisBase Axis;

        #region Constructor

        public RangeChangedEventArgs() : base()
        {
            Axis = null;
        }

        #endregion
    }
}
