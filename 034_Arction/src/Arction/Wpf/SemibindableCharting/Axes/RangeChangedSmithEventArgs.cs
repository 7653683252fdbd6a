/*
 * Range-change payload for a Smith axis, carrying a new reference value rather than minimum and
 * maximum bounds.
 */
namespace Arction.Wpf.SemibindableCharting.Axes
{
    public class RangeChangedSmithEventArgs : ChartEventArgs
    {
        public bool CancelRendering;
        public AxisSmithBase Axis;
        public double NewReferenceValue;

        #region Constructor

        /// <summary>
        /// Only this assembly can construct it; CancelRendering keeps its default of false.
        /// </summary>
        internal RangeChangedSmithEventArgs(AxisSmithBase axis, double newReferenceValue)
        {
            Axis = axis;
            NewReferenceValue = newReferenceValue;
        }

        #endregion
    }
}
