namespace Arction.Wpf.Charting.Views.ViewRound
{
    /// <summary>
    /// Base of the round views (polar, Smith).
    /// </summary>
    public abstract class ViewRoundBase : View2D
    {
        internal ViewRoundBase()
        {
        }

        internal ViewRoundBase(LightningChart owner)
            : base(owner)
        {
        }
    }
}
