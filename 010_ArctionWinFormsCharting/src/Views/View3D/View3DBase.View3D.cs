// Written for this build from its callers (the 3D view overrides these and calls them here): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public abstract partial class View3DBase
    {
        /// <summary>Invalidates the view's axes; the 3D view overrides it with its six axes.</summary>
        internal virtual void m_resetAxisScales()
        {
            // Only the 3D view has axes (its override) and only it calls this; the pie view has none.
        }

        /// <summary>A mouse press starts an operation; the 3D view keeps its left-button action for the press.</summary>
        internal virtual void BeginMouseOperation()
        {
            // Only the 3D view's override calls this, and the base keeps no press state of its own (the drag's start is kept by MouseButtonActionPanZoomStarted).
        }

        /// <summary>The view's zoom, pan and rotation options (GetZoomPanOptions; the 3D view overrides it).</summary>
        internal virtual ZoomPanOptions3DBase GetZoomPanOptions3D()
        {
            return GetZoomPanOptions();
        }

        /// <summary>Frees the draw data of the view's series and annotations (the 3D view overrides it).</summary>
        internal virtual void FreeSeriesDrawData(bool force = false)
        {
            foreach (Series3D.SeriesBase3D series in GetSeriesList())
                series.FreeSeriesDrawData();
            FreeAnnotationsDrawData();
        }

        /// <summary>The view's step that frees the series' draw data (the chart's SFC) frees the 3D series' and
        /// annotations' (the pie view overrides it).</summary>
        internal override void SFC(bool force = false)
        {
            FreeSeriesDrawData(force);
        }

        /// <summary>Frees the series' embedded data; the 3D view overrides it.</summary>
        internal virtual void FreeEmbeddedSeriesData()
        {
            // Only the 3D view embeds data in its series (its override); nothing calls this on a pie view, whose slices embed none.
        }

        /// <summary>The series the camera fit takes into account: the view's series (the 3D view overrides it).</summary>
        internal virtual System.Collections.Generic.List<Series3D.SeriesBase3D> GetSeriesForAutoFit()
        {
            return GetSeriesList();
        }
    }
}
