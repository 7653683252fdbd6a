// Written for this build from its callers (the Smith view's panning events): no file of the tree declares it.
using Arction.WinForms.Charting.Views.ViewRound;

namespace Arction.WinForms.Charting.Views.ViewSmith
{
    /// <summary>
    /// Event arguments before the Smith view pans: the old and the new zoom centre as Smith points.
    /// </summary>
    public class BeforePanningSmithEventArgs : BeforePropChangeEventArgs<PointSmith>
    {
    }
}
