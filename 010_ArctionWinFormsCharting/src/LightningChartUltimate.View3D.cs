// Written for this build from its callers (the 3D surface mesh series' data insertion; the 3D view base's projection
// and lighting set-up; the 3D rectangles' image and mouse position).
namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The chart is drawn again with the series' changed data.</summary>
        internal void ScheduleVRequestUpdateAllMembers()
        {
            Invalidate();
        }

        /// <summary>Frees an image (texture) on the renderer, under the 3D rectangles' name.</summary>
        internal void FreeImageData(ref int textureId)
        {
            this.DisposeTexture(ref textureId);
        }

        /// <summary>The mouse position on the chart (JE, KE), under the 3D rectangles' names.</summary>
        internal int CanvasContainerMouseCoordX
        {
            get { return JE; }
        }

        internal int CanvasContainerMouseCoordY
        {
            get { return KE; }
        }

        /// <summary>The chart's drawing area in pixels.</summary>
        internal int m_sizeViewScreenWidthScaled
        {
            get { return ClientSize.Width; }
        }

        internal int m_sizeViewScreenHeightScaled
        {
            get { return ClientSize.Height; }
        }

        /// <summary>The chart is being disposed of.</summary>
        internal bool m_bIsDisposing
        {
            get { return Disposing; }
        }

        /// <summary>Taken while a view suspends the chart's rendering (the count of suspensions).</summary>
        internal readonly object m_objRenderingLock = new object();
        internal int m_iRenderingSuspendCount;
    }
}
