// Written for this build from its callers (the 3D view overrides these and calls them here): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public abstract partial class View3DBase
    {
        /// <summary>Invalidates the view's axes; the 3D view overrides it with its six axes.</summary>
        internal virtual void m_resetAxisScales()
        {
        }

        /// <summary>A mouse press starts an operation; the 3D view keeps its left-button action for the press.</summary>
        internal virtual void BeginMouseOperation()
        {
        }

        /// <summary>The view's zoom, pan and rotation options; the 3D view overrides it.</summary>
        internal virtual ZoomPanOptions3DBase GetZoomPanOptions3D()
        {
            return null;
        }

        /// <summary>Frees the draw data of the view's series; the 3D view overrides it.</summary>
        internal virtual void FreeSeriesDrawData(bool force = false)
        {
        }

        /// <summary>Frees the series' embedded data; the 3D view overrides it.</summary>
        internal virtual void FreeEmbeddedSeriesData()
        {
        }

        /// <summary>The series the camera fit takes into account; the 3D view overrides it.</summary>
        internal virtual System.Collections.Generic.List<Series3D.SeriesBase3D> GetSeriesForAutoFit()
        {
            return new System.Collections.Generic.List<Series3D.SeriesBase3D>();
        }
    }
}
