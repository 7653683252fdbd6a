// Written from its callers (011's bar chart and X axis drawing): one interval between scale breaks of an X axis.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class ScaleBreakStep
    {
        /// <summary>Screen rectangle of the interval.</summary>
        internal RectangleRD GraphSegmentMinMax;

        /// <summary>Index of the interval among the axis' intervals.</summary>
        internal int m_iIntervalIndexForScaleBreakGraphics;
    }
}
