namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Written for this build from the XY view, which overrides them: whether a zoom or pan is under way (YFC), the
    /// end of a wheel or touch pan (AGC) and the series data change of a frame (UFC); a view without zoom or pan
    /// state does nothing in them.
    /// </summary>
    public abstract partial class ViewBase
    {
        internal virtual bool YFC()
        {
            return false;
        }

        internal virtual void AGC()
        {
        }

        internal virtual void UFC()
        {
        }
    }
}
