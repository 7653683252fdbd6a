using System;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): how the mouse zooms and pans
    /// an XY view.
    /// </summary>
    [Serializable]
    public class ZoomPanOptions : ChartNode
    {
        /// <summary>
        /// Whether holding Alt zooms only the Y axes of the segment under the mouse.
        /// </summary>
        internal bool m_bAltEnabled = true;

        /// <summary>
        /// The aspect ratio kept while zooming, and the fills of the zoom-in and zoom-out rectangles.
        /// </summary>
        internal AspectRatioOptions m_aspectRatio = new AspectRatioOptions();
        internal Fill m_zoomRectFill = new Fill();
        internal Fill m_zoomOutRectFill = new Fill();
    }
}
