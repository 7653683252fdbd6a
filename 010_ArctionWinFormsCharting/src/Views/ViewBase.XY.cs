namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Written for this build from the XY view, which overrides them: whether a zoom or pan is under way (YFC), the
    /// end of a wheel or touch pan (AGC) and the series data change of a frame (UFC); a view without zoom or pan
    /// state does nothing in them. The chart's view setters call DoOnCreateMethod and SetLC.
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

        /// <summary>A view set to the chart: nothing to prepare before it is attached (DoOnCreateMethod), then it
        /// is attached to the chart with its sub-nodes (SetLC).</summary>
        internal virtual void DoOnCreateMethod()
        {
        }

        /// <summary>Builds the view's visual model into the cache; true when the cache became dirty (the base view
        /// has no model of its own). PrepareForRenderThread: nothing to prepare in the base view.</summary>
        internal virtual bool ToModelVisualInternal(CacheModel cache)
        {
            return false;
        }

        internal virtual void PrepareForRenderThread()
        {
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }
    }
}
