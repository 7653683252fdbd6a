/*
 * Argument type carrying a float after-change value; adds no members beyond its base.
 */
namespace Arction.WinForms.Charting.Views.ViewRound
{
    public class ZoomedRoundEventArgs : AfterPropChangeEventArgs<float>
    {
        public ZoomedRoundEventArgs()
            : base()
        {

        }
    }
}
