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
            // Only the XY view zooms or pans by a mouse drag of its own state (ZoomPanState); it overrides this.
            return false;
        }

        internal virtual void AGC()
        {
            // Only the XY and 3D views pan by wheel or touch (their overrides); the round views have no pan state to end.
        }

        internal virtual void UFC()
        {
            // The base view holds no series; the XY view (override) and the Smith view (ViewSmith.UFC) free theirs.
        }

        /// <summary>A view set to the chart: nothing to prepare before it is attached (DoOnCreateMethod), then it
        /// is attached to the chart with its sub-nodes (SetLC).</summary>
        internal virtual void DoOnCreateMethod()
        {
            // The view's constructor made it whole (InitViewBase); SetLC then attaches it to the chart.
        }

        /// <summary>Builds the view's visual model into the cache; true when the cache became dirty (the base view
        /// has no model of its own). PrepareForRenderThread: nothing to prepare in the base view.</summary>
        internal virtual bool ToModelVisualInternal(CacheModel cache)
        {
            // The base view has no parts of its own; the XY view's override asks its parts (UpdateModelViewCache).
            return false;
        }

        internal virtual void PrepareForRenderThread()
        {
            // The base view keeps no cached layout; the XY view's override drops its own.
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }
    }
}
