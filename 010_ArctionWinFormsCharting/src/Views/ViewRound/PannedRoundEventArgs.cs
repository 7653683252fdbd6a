/*
 * Argument type carrying a PointUnitCircle after-change value; adds no members beyond its base.
 */
namespace Arction.WinForms.Charting.Views.ViewRound
{
    public class PannedRoundEventArgs : AfterPropChangeEventArgs<PointUnitCircle>
    {
        public PannedRoundEventArgs()
            : base()
        {

        }
    }
}
