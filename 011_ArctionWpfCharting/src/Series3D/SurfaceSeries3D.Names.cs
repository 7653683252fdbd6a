// Written from their callers (025's View3D sorts the surfaces in waterfall mode first and resets their Y axis state;
// 012's surface series mark their data and geometry stale under these names).
using System;

namespace Arction.Wpf.Charting.Series3D
{
    public partial class SurfaceSeries3DBase
    {
        /// <summary>The surface is drawn as a waterfall (such surfaces are drawn before the others).</summary>
        internal bool m_bWaterfallMode;

        /// <summary>The hit test of the latest mouse event keeps the traced cell (YL, ZL) unchanged.</summary>
        [NonSerialized]
        internal bool KL;

        /// <summary>The surface's base colour as the rendering engine takes it (011's cjlnz).</summary>
        internal Arction.RenderingDefinitions.ColorRD cjlnz
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_baseColor.ToArgb()); }
        }

        /// <summary>The contour lines are coloured by the palette (the legend then shows the palette's colours).</summary>
        internal bool pwwtw()
        {
            return NPB();
        }

        /// <summary>The surface's geometry is built again on the next draw (the view's dimensions or walls changed).</summary>
        internal void NSD()
        {
            SD = true;
        }

        /// <summary>The Y axis was reversed or its range changed: the geometry is built again.</summary>
        internal void _ResetAxisYReversed()
        {
            SD = true;
            m_bMinMaxCalculated = false;
        }
    }

    public partial class SurfaceGridSeries3D
    {
        /// <summary>The data array was replaced (the grid's size and ranges are taken from it again).</summary>
        [NonSerialized]
        internal bool AJB;
    }

    public partial class SurfaceMeshSeries3D
    {
        /// <summary>The mesh's render data is stale (set when points are inserted).</summary>
        [NonSerialized]
        internal bool m_bRenderDataInvalidated;

        /// <summary>
        /// Marks the surface for rebuilding: the geometry (and with ResetLight the lighting) is built again on the
        /// next draw, and the owners are told.
        /// </summary>
        internal void ResetRendering(RenderRebuildingModeFlags flags)
        {
            SD = true;
            m_bRenderDataInvalidated = true;
            ChildPropertyChanged(this, this, 0u, "");
        }
    }
}
