using System.Drawing;
using Arction.Wpf.BindableCharting.Axes;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the layout of an XY view's
    /// axes on the scene.
    /// </summary>
    internal static class XYGraphics
    {
        /// <summary>
        /// Lays the graph area out on the scene, puts each X axis' start at its left edge (moved by offset pixels)
        /// and each Y axis' start in its segment (minimumGap, 5 in the callers, isn't needed by this layout).
        /// </summary>
        internal static void UpdateAxisPositions(Views.ViewXY.ViewXY view, Graphics graphics, int sceneRight, int sceneBottom, int minimumGap, int offset)
        {
            view.SetGraphArea(sceneRight, sceneBottom);
            foreach (AxisX axis in view.m_listXAxes)
                axis.pixelsXAxisStartX = view.GraphAreaRect.Left + offset;
            for (int i = 0; i < view.m_listYAxes.Count; i++)
                view.m_listYAxes[i].screenYAxisStartSegment = view.m_axisLayout.m_YAxesLayout == YAxesLayout.Layered ? 0 : i;
        }
    }
}
