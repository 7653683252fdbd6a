// Written from its callers (025's intensity grid series overrides these and calls them on its base): the intensity
// series' drawing preparation and freeing under the names of the 025 drawing, done by 012's steps.
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        /// <summary>Frees the draw data of both passes; they are built again at the next draw.</summary>
        internal virtual void UnallocateDrawYasBufferData(bool all = false)
        {
            XOB();
        }

        /// <summary>Builds the draw data of the pass (0 normal, else the second) for the X range shown.</summary>
        internal virtual void PrepareDataForDrawY(double viewMinXValue, double viewMaxXValue, int subpixelDevider, float subpixelX, float subpixelY)
        {
            if (JB == null)
                return;
            float graphSegmentTop;
            float graphSegmentHeight;
            JB.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
            EPB(viewMinXValue, viewMaxXValue, subpixelDevider, graphSegmentTop, graphSegmentHeight);
        }
    }
}
