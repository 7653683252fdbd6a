// Written for this build from its callers (the chart's intensity drawing and the chart manager): the grid
// series' pixel rendering draw data of the two sweep pages, the effect values of its custom mode, and the
// geometry release.
namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensityGridSeries
    {
        internal Arction.RenderingEngine.DrawData m_pixelRenderingDrawData
        {
            get { return GFB; }
        }

        internal Arction.RenderingEngine.DrawData m_pixelRenderingDrawDataZ1
        {
            get { return HFB; }
        }

        /// <summary>The bounding box and texture matrix the effect takes in custom pixel rendering; this build
        /// sets none (the defaults).</summary>
        [System.NonSerialized]
        internal SharpDX.Color4 m_boundingBoxForPixelRenderingCustomMode;
        [System.NonSerialized]
        internal SharpDX.Matrix m_boundingBoxForPixelRenderingCustomModeTexMatrix = SharpDX.Matrix.Identity;

        /// <summary>The series' geometry is made again with the next frame.</summary>
        internal void Internal_InvalidateGeometry()
        {
            QEC(false);
        }
    }
}
