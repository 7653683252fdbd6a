/*
 * Same range payload as its base, but tied to a polar axis, which starts as null.
 */
namespace Arction.Wpf.SemibindableCharting.Axes
{
    public class RangeChangedPolarEventArgs : RangeChangedBaseEventArgs
    {
        public AxisPolarBase Axis;
        #region Constructor

        public RangeChangedPolarEventArgs() : base()
        {
            Axis = null;
        }

        #endregion
    }
}
