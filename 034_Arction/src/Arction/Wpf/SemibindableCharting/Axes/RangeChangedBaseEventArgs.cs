/*
 * Shared base for range-change payloads, holding the new minimum and maximum plus a flag to cancel
 * rendering.
 */
namespace Arction.Wpf.SemibindableCharting.Axes
{
    public abstract class RangeChangedBaseEventArgs : ChartEventArgs
    {
        public bool CancelRendering;
        public double NewMax;
        public double NewMin;
        
 		#region Constructor
 
        public RangeChangedBaseEventArgs()
        {
            // Rendering is not cancelled by default, and both bounds start as NaN until they are
            // filled in.
            CancelRendering = false;
            NewMax = double.NaN;
            NewMin = double.NaN;
        }

 		#endregion
    }
}
